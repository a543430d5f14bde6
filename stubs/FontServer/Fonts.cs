// Stand-in for the product's web server (not the real one): the font files and preview images it serves, made when it
// starts from the free fonts of Debian's fonts-dejavu-core package: WOFF2 by woff2_compress (Debian's woff2 package),
// kept in a cache folder under the temp folder; previews drawn with System.Drawing in the same fonts. Nothing binary is committed.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace FontServer
{
    static class Fonts
    {
        public static string strFontDirN = "/usr/share/fonts/truetype/dejavu";

        /// font_id -> the bytes the client downloads before encryption (WOFF2 or the TTF itself, as file_format says)
        static Dictionary<string, byte[]> dictFontBytes = new Dictionary<string, byte[]>();
        /// "fontPreview/<font_id>.png" and "fontPreviewOpposite/<font_id>.png" -> PNG bytes
        static Dictionary<string, byte[]> dictPreviews = new Dictionary<string, byte[]>();

        public static void Load(List<Dictionary<string, string>> fonts)
        {
            string strCacheDirN = Path.Combine(Path.GetTempPath(), "FontServer-woff2");
            Directory.CreateDirectory(strCacheDirN);
            foreach (Dictionary<string, string> font in fonts)
            {
                string strTtfN = Path.Combine(strFontDirN, font["ttf"]);
                if (font["file_format"] == "woff2")
                {
                    string strCopyN = Path.Combine(strCacheDirN, font["ttf"]);
                    string strWoff2N = Path.ChangeExtension(strCopyN, ".woff2");
                    if (!File.Exists(strWoff2N))
                    {
                        File.Copy(strTtfN, strCopyN, true);
                        Process p = Process.Start(new ProcessStartInfo("woff2_compress", "\"" + strCopyN + "\"") { UseShellExecute = false, RedirectStandardOutput = true });
                        p.StandardOutput.ReadToEnd();
                        p.WaitForExit();
                        if (p.ExitCode != 0 || !File.Exists(strWoff2N)) throw new Exception("woff2_compress failed for " + strTtfN);
                    }
                    dictFontBytes[font["font_id"]] = File.ReadAllBytes(strWoff2N);
                }
                else
                {
                    dictFontBytes[font["font_id"]] = File.ReadAllBytes(strTtfN);
                }
                dictPreviews["fontPreview/" + font["font_id"] + ".png"] = Preview(font, Color.Black);
                dictPreviews["fontPreviewOpposite/" + font["font_id"] + ".png"] = Preview(font, Color.White);
            }
        }

        public static byte[] FontBytes(string strFontId)
        {
            return dictFontBytes[strFontId];
        }

        /// Size of the download: DES in CBC mode with PKCS7 padding adds 1 to 8 bytes.
        public static int EncryptedSize(string strFontId)
        {
            int intLength = dictFontBytes[strFontId].Length;
            return intLength + 8 - intLength % 8;
        }

        public static byte[] PreviewImage(string strPath)
        {
            byte[] bytes;
            return dictPreviews.TryGetValue(strPath, out bytes) ? bytes : null;
        }

        /// The font's name drawn in the font itself, on a transparent background. The font is taken from the system's
        /// fonts (fontconfig knows the package's fonts) by family and the style its name ends with: libgdiplus draws
        /// only empty boxes for a font added from a file.
        static byte[] Preview(Dictionary<string, string> font, Color color)
        {
            string strStyle = font["font_name"].Substring(font["family"].Length);
            FontStyle style = (strStyle.Contains("Bold") ? FontStyle.Bold : FontStyle.Regular) | (strStyle.Contains("Italic") || strStyle.Contains("Oblique") ? FontStyle.Italic : FontStyle.Regular);
            using (Font ft = new Font(new FontFamily(font["family"]), 28, style, GraphicsUnit.Pixel))
            using (Bitmap bmp = new Bitmap(480, 48))
            using (Graphics g = Graphics.FromImage(bmp))
            using (Brush brush = new SolidBrush(color))
            using (MemoryStream ms = new MemoryStream())
            {
                g.Clear(Color.Transparent);
                g.DrawString(font["font_name"], ft, brush, 4, 6);
                bmp.Save(ms, ImageFormat.Png);
                return ms.ToArray();
            }
        }
    }
}
