/*
 * Declares GDI entry points for registering and unregistering font files, building font handles,
 * querying device resolution and reading raw font table data. LOGFONT mirrors the native structure
 * field for field so it can be marshalled by reference into CreateFontIndirect, and its
 * constructor derives the fields from a managed System.Drawing.Font. Handles from CreateFont or
 * CreateFontIndirect are released with DeleteObject.
 */
using System;
using System.Runtime.InteropServices;

namespace FontManagerClient.App_Code.Lib
{
    partial class AR_LibGdi32
    {
        //Constant
        public static readonly int LOGPIXELSX = 88;
        /// <summary>
        /// Indices for GetDeviceCaps that return the device's logical pixels per inch, horizontally
        /// and vertically.
        /// </summary>
        public static readonly int LOGPIXELSY = 90;

        //Structure
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct LOGFONT
        {
            /// <summary>
            /// Field order and sizes must match the native Unicode LOGFONT: five ints, eight bytes,
            /// then the face name stored inline. Reordering the fields breaks marshalling.
            /// </summary>
            public int lfHeight;
            public int lfWidth;
            public int lfEscapement;
            public int lfOrientation;
            public int lfWeight;
            public byte lfItalic;
            public byte lfUnderline;
            public byte lfStrikeOut;
            public byte lfCharSet;
            public byte lfOutPrecision;
            public byte lfClipPrecision;
            public byte lfQuality;
            public byte lfPitchAndFamily;

            /// <summary>
            /// ByValTStr with the Unicode charset embeds the name as a fixed block of 32 UTF-16
            /// characters; longer names are truncated.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string lfFaceName;

            public LOGFONT(System.Drawing.Font font)
            {
                // Font.Height is the line spacing in pixels; a positive lfHeight asks GDI to match
                // the cell height rather than the character height.
                lfHeight = font.Height;
                lfWidth = 0;
                lfEscapement = 0;
                lfOrientation = 0;
                // The bit tests follow System.Drawing.FontStyle: 1 bold, 2 italic, 4 underline, 8
                // strikeout. Bold maps to weight 700 and anything else to 400; e.g. Bold|Italic
                // (3) gives weight 700 and lfItalic 1.
                lfWeight = ((int)font.Style & 1) == 1 ? 700 : 400;
                lfItalic = ((int)font.Style & 2) == 2 ? (byte)1 : (byte)0;
                lfUnderline = ((int)font.Style & 4) == 4 ? (byte)1 : (byte)0;
                lfStrikeOut = ((int)font.Style & 8) == 8 ? (byte)1 : (byte)0;
                // GdiCharSet carries the character set the Font was created with.
                lfCharSet = font.GdiCharSet;
                lfOutPrecision = AR_Lib.OUT_OUTLINE_PRECIS;
                lfClipPrecision = AR_Lib.CLIP_EMBEDDED;
                lfQuality = AR_Lib.ANTIALIASED_QUALITY;
                // Only the pitch bits are set; the family bits stay zero.
                lfPitchAndFamily = AR_Lib.VARIABLE_PITCH | 0;
                this.lfFaceName = font.FontFamily.Name;
            }
        }

        //Dll import
        [DllImport("gdi32.dll", CharSet = CharSet.Auto)]
        public static extern int GetDeviceCaps(IntPtr hdc, int nIndex);

        /// <summary>
        /// Returns the number of fonts added, or 0 on failure; SetLastError lets
        /// Marshal.GetLastWin32Error read the cause.
        /// </summary>
        [DllImport("gdi32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern int AddFontResource(string lpszFilename);

        /// <summary>
        /// Returns nonzero on success.
        /// </summary>
        [DllImport("gdi32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern int RemoveFontResource(string lpFileName);

        [DllImport("gdi32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr CreateFont(int nHeight, int nWidth, int nEscapement, int nOrientation, int fnWeight, uint fdwItalic, uint fdwUnderline, uint fdwStrikeOut, uint fdwCharSet, uint fdwOutputPrecision, uint fdwClipPrecision, uint fdwQuality, uint fdwPitchAndFamily, string lpszFace);

        [DllImport("gdi32.dll", CharSet = CharSet.Auto, EntryPoint = "CreateFontIndirect")]
        private static extern IntPtr CreateFontIndirectNative([In] ref LOGFONT lplf);

        /// <summary>
        /// Takes the struct by value and passes a reference to that copy to the native call, so
        /// callers need no ref argument.
        /// </summary>
        public static IntPtr CreateFontIndirect(LOGFONT lplf)
        {
            return CreateFontIndirectNative(ref lplf);
        }

        /// <summary>
        /// The two overloads differ only in the type of cbData. Both return the number of bytes
        /// copied, or the size of the data when the buffer is null.
        /// </summary>
        [DllImport("gdi32.dll", CharSet = CharSet.Auto)]
        public static extern uint GetFontData(IntPtr hdc, uint dwTable, uint dwOffset, IntPtr lpvBuffer, uint cbData);

        [DllImport("gdi32.dll", CharSet = CharSet.Auto)]
        public static extern uint GetFontData(IntPtr hdc, uint dwTable, uint dwOffset, IntPtr lpvBuffer, int cbData);

        /// <summary>
        /// Releases a font handle created by CreateFont or CreateFontIndirect.
        /// </summary>
        [DllImport("gdi32.dll", CharSet = CharSet.Auto)]
        public static extern bool DeleteObject(IntPtr hGdiObj);
    }
}
