/*
 * Turns a font file path coming from a binding into a WPF FontFamily that can be used for display,
 * taking the first family the file contains. Every failure path (empty path, missing file, a file
 * with no families, or any exception) is logged as a warning and yields a new empty FontFamily, so
 * the binding always receives a FontFamily object. Only the forward direction is supported.
 */
using System;
using System.Collections.Generic;
using System.Windows.Data;
using System.Windows.Media;
using System.Globalization;

using System.IO;
using System.Windows.Interop;
using System.Windows.Media.Effects;

using System.Linq;

namespace FontManagerClient
{
    public class OBVERO_FontNameConverter : IValueConverter
    {
        //正向转换
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Convert.ToString turns a null value into an empty string, so a null binding value
            // takes the empty-path branch below.
            string envvv_FilePath_str = System.Convert.ToString(value);

            if (String.IsNullOrEmpty(envvv_FilePath_str))
            {
                return new FontFamily();
            }

            FontFamily ervv_Family_FontFamily = new FontFamily();
            try
            {
                if (File.Exists(envvv_FilePath_str))
                {
                    // A single file can hold several families, for example a font collection; only
                    // the first one is kept.
                    ICollection<FontFamily> ervv_Collection_ICollection = Fonts.GetFontFamilies(envvv_FilePath_str);
                    if (ervv_Collection_ICollection.Count > 0)
                    {
                        ervv_Family_FontFamily = ervv_Collection_ICollection.ToArray()[0];
                    }
                    else
                    {
                        ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI, "GUI: Converter failed. No available font in this file\r\n");
                        return new FontFamily();
                    }
                }
                else
                {
                    ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI, "GUI: Converter failed. File " + envvv_FilePath_str + " not found\r\n");
                    return new FontFamily();
                }

            }
            catch (Exception ex)
            {
                // Catches any error raised while reading the file, so a broken font file falls
                // back to an empty FontFamily instead of failing the binding.
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI, "GUI: Converter failed. ex = " + ex.Message + "\r\n");
                return new FontFamily();
            }

            return ervv_Family_FontFamily;
        }

        //方向转换
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The binding is one-way; a value cannot be turned back into a path.
            throw new NotSupportedException();
        }
    }
}
