using System;

using FontManagerClient.App_Code.Lib;
using System.Runtime.InteropServices;

namespace FontManagerClient.App_Code.Lib;

internal partial class AR_LibGdi32
{
    /// <summary>
    /// If you don't use font resource as a file, but as binary(=embed the resource in the portable executable or use it as download)
    ///     Since you can't introduce the font to the private fonts through AddFontResource,
    ///     It is not recognized by others and have applied only to the function calls belong to the application.
    /// </summary>
    [DllImport("gdi32.dll")]
    public static extern nint AddFontMemResourceEx(nint pbFont, uint cbFont, nint pdv, [In] ref uint pcFonts);

    /// <summary>
    /// Rounded rectangle region for window shape control
    /// </summary>
    [DllImport("gdi32.dll")]
    public static extern IntPtr CreateRoundRectRgn(int nLeftRect, int nTopRect, int nRightRect, int nBottomRect, int nWidthEllipse, int nHeightEllipse);

    /// <summary>
    /// CharSet.Unicode makes the face names in LogFont marshal as wide strings. The callback
    /// delegate has to stay reachable until this call returns, or the garbage collector may collect
    /// it while GDI is still calling it.
    /// </summary>
    [DllImport("gdi32.dll", CharSet = CharSet.Unicode)]
    public static extern int EnumFontFamiliesEx(IntPtr hDC, [In, MarshalAs(UnmanagedType.LPStruct)] AR_LibGdi32_Struct.LogFont logFont, AR_LibGdi32_Struct.EnumFontExDelegate enumFontFamiliesCallBack, IntPtr lParam, uint dwFlags);
}
