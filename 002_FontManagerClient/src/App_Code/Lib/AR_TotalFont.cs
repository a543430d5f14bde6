using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;

namespace FontManagerClient.App_Code.Lib
{
    /// <summary>
    /// Lists the font families installed in the system right now.
    /// </summary>
    class AR_TotalFont
    {
        // A new collection is read on every call, so fonts added or removed since the last call
        // are counted.
        public static List<string> TF_GetTotalFonts()
        {
            List<string> strListFontName = new List<string>();
            using (InstalledFontCollection ifc = new InstalledFontCollection())
            {
                foreach (FontFamily ff in ifc.Families)
                {
                    strListFontName.Add(ff.Name);
                }
            }
            return strListFontName;
        }
    }
}
