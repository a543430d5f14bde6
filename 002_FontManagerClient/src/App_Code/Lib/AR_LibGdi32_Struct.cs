using System;
using System.Runtime.InteropServices;

namespace FontManagerClient.App_Code.Lib
{
    /// <summary>
    /// Structures and callbacks for the gdi32 calls in AR_LibGdi32 that take them
    /// (EnumFontFamiliesEx).
    /// </summary>
    class AR_LibGdi32_Struct
    {
        // LOGFONT passed by pointer (a class, so it marshals as LPStruct)
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public class LogFont
        {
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
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string lfFaceName = string.Empty;
        }

        // Called once per font found: ENUMLOGFONTEX*, NEWTEXTMETRICEX*, font type, lParam; non-zero goes on
        public delegate int EnumFontExDelegate(IntPtr lpelfe, IntPtr lpntme, int FontType, IntPtr lParam);
    }
}
