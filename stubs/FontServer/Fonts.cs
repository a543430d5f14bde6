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
            // WOFF2 files are made once into a cache shared by every server on the machine: each server compresses in its
            // own folder (all fonts at once) and moves the results in, so a server never reads another's half-written file.
            string strCacheDirN = Path.Combine(Path.GetTempPath(), "FontServer-woff2");
            string strWorkDirN = Path.Combine(strCacheDirN, "work-" + Process.GetCurrentProcess().Id);
            Directory.CreateDirectory(strWorkDirN);
            Dictionary<string, Process> running = new Dictionary<string, Process>();
            foreach (Dictionary<string, string> font in fonts)
            {
                string strWoff2N = Path.Combine(strCacheDirN, Path.ChangeExtension(font["ttf"], ".woff2"));
                if (font["file_format"] != "woff2" || File.Exists(strWoff2N) || running.ContainsKey(strWoff2N)) continue;
                string strCopyN = Path.Combine(strWorkDirN, font["ttf"]);
                File.Copy(Path.Combine(strFontDirN, font["ttf"]), strCopyN, true);
                running[strWoff2N] = Process.Start(new ProcessStartInfo("woff2_compress", "\"" + strCopyN + "\"") { UseShellExecute = false });
            }
            foreach (KeyValuePair<string, Process> pair in running)
            {
                pair.Value.WaitForExit();
                string strMadeN = Path.Combine(strWorkDirN, Path.GetFileName(pair.Key));
                if (pair.Value.ExitCode != 0 || !File.Exists(strMadeN)) throw new Exception("woff2_compress failed for " + strMadeN);
                try { File.Move(strMadeN, pair.Key); } catch (IOException) { if (!File.Exists(pair.Key)) throw; }
            }
            Directory.Delete(strWorkDirN, true);

            foreach (Dictionary<string, string> font in fonts)
            {
                dictFontBytes[font["font_id"]] = font["file_format"] == "woff2"
                    ? File.ReadAllBytes(Path.Combine(strCacheDirN, Path.ChangeExtension(font["ttf"], ".woff2")))
                    : File.ReadAllBytes(Path.Combine(strFontDirN, font["ttf"]));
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
