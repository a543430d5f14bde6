/*
 * Declares user32 entry points for sending window messages, finding the window under a screen
 * point, and reading or writing window class data. The methods are public static externs, so
 * callers invoke them directly.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;

namespace FontManagerClient.App_Code.Lib
{
    partial class AR_LibUser32
    {
        [DllImport("user32.dll", SetLastError = true)]
        public static extern IntPtr SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern IntPtr SendMessageTimeout(IntPtr hWnd, int Msg, IntPtr wParam, IntPtr lParam, int fuFlags, int uTimeout, IntPtr lpdwResult);

        [DllImport("user32.dll")]
        public static extern IntPtr WindowFromPoint(Point pt);

        /// <summary>
        /// CharSet.Auto lets the runtime choose between the ANSI and Unicode variants of this entry
        /// point.
        /// </summary>
        [DllImport("user32.dll",CharSet=CharSet.Auto)]
        public static extern int SetClassLong(IntPtr hwnd, int nIndex, int dwNewLong);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern int GetClassLong(IntPtr hwnd, int nIndex);
    }
}
