/*
 * Declares GDI entry points for adding and removing font resources and for querying device
 * capabilities such as screen DPI.
 */
using System;
using System.Runtime.InteropServices;

namespace FontManagerClient
{
    class ARAP_LibGdi32
    {
        public enum DeviceCap
        {
            /// <summary>
            /// Indexes passed to GetDeviceCaps; each one returns logical pixels per inch along one
            /// axis.
            /// </summary>
            LOGPIXELSX = 88,
            LOGPIXELSY = 90,
        }

        // AddFontResourceEx flag: the font is for this process only.
        public const uint FR_PRIVATE = 0x10;

        [DllImport("gdi32.dll")]
        public static extern int AddFontResource(string Arg1);

        [DllImport("gdi32.dll")]
        public static extern int RemoveFontResource(string lpFileName);

        [DllImport("gdi32.dll")]
        public static extern int AddFontResourceEx(string name, uint fl, IntPtr res);

        [DllImport("gdi32.dll")]
        public static extern int RemoveFontResourceEx(string name, uint fl, IntPtr res);

        /// <summary>
        /// Loads fonts from a memory image. pNumFonts receives how many fonts were installed, and
        /// the returned handle is zero on failure.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern IntPtr AddFontMemResourceEx(IntPtr pFileView, uint cjSize, IntPtr pvResrved, [In] ref uint pNumFonts);

        [DllImport("gdi32.dll")]
        public static extern int GetDeviceCaps(IntPtr hdc, int nIndex);
    }
}
