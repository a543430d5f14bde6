/*
 * Declares user32 window and messaging functions, together with the message numbers and structures
 * passed to them.
 */
using System;
using System.Runtime.InteropServices;

namespace FontManagerClient
{
    public class ARAP_LibUser32
    {
        public const int SW_RESTORE = 9;
        public const int WM_COPYDATA = 0x4A;

        public const int WM_QUERYENDSESSION = 0x0011;
        public const int WM_ENDSESSION = 0x0016;
        public const int WM_FONTCHANGE = 0x001D;

        public const int SMTO_NORMAL = 0x0000; //default

        /// <summary>
        /// Field order matches the native COPYDATASTRUCT used with WM_COPYDATA: lpData points to
        /// cbData bytes, and dwData carries a value defined by the caller.
        /// </summary>
        public struct COPYDATASTRUCT
        {
            public IntPtr dwData;
            public int cbData;
            public IntPtr lpData;
        }

        /// <summary>
        /// Used as an hWnd, this value sends a message to every top-level window, such as
        /// WM_FONTCHANGE after the set of fonts changes.
        /// </summary>
        public static readonly IntPtr HWND_BROADCAST = new System.IntPtr(0xffff);

        [DllImport("user32.dll")]
        public static extern IntPtr SetFocus(IntPtr hWnd);
        [DllImport("user32.dll")]
        public static extern IntPtr FindWindow(String lpClassName, String lpWindowName);
        [DllImport("User32.dll")]
        public static extern bool ShowWindowAsync(IntPtr hWnd, int cmdShow);
        [DllImport("User32.dll")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern bool OpenIcon(IntPtr hwnd);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern IntPtr SendMessage(IntPtr hWnd, Int32 Msg,
                                        IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Unlike SendMessage, this returns once uTimeout milliseconds pass, even if a receiving
        /// window does not respond.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        public static extern IntPtr SendMessageTimeout(IntPtr hWnd, Int32 Msg,
                                        IntPtr wParam, IntPtr lParam,
                                        int fuFlags, int uTimeout, IntPtr lpdwResult);
    }
}
