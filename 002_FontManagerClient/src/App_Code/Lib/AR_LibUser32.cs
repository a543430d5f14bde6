/*
 * Holds User32 message-sending constants and the PostMessage declaration.
 */
using System;
using System.Runtime.InteropServices;

namespace FontManagerClient.App_Code.Lib
{
    partial class AR_LibUser32
    {
        //Constant
        //SendMessageTimeoutFlags
        public static readonly int SMTO_NORMAL = 0x0000;
        /// <summary>
        /// SMTO values are bit flags for the fuFlags argument of SendMessageTimeout and may be
        /// combined with OR.
        /// </summary>
        public static readonly int SMTO_BLOCK = 0x0001;
        public static readonly int SMTO_ABORTIFHUNG = 0x0002;
        public static readonly int SMTO_NOTIMEOUTIFNOTHUNG = 0x0008;
        public static readonly int SMTO_ERRORONEXIT = 0x0020;

        /// <summary>
        /// Queues the message and returns at once, without waiting for the window to process it.
        /// </summary>
        [DllImport("User32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr PostMessage(IntPtr hWnd, int Msg, IntPtr wParam, IntPtr lParam);

    }
}
