using System;
using System.Drawing;
using System.Windows.Forms;
using FontManagerClient.App_Code.Lib;

namespace FontManagerClient.App_Code.UI
{
    /// <summary>
    /// Sends mouse-wheel messages to the window under the cursor instead of the focused one.
    /// </summary>
    class AR_MouseWheel
    {
        /// <summary>
        /// Returns true when the message was handed on (the caller then drops it); a wheel
        /// message already aimed at the window under the cursor, a point outside this
        /// application's windows, and every other message return false.
        /// </summary>
        public static bool MW_ScrollbyMouseWheel(ref Message m)
        {
            if (m.Msg != AR_Lib.WM_MOUSEWHEEL)
                return false;

            // lParam holds the cursor position in screen coordinates, x low word, y high word.
            long longParam = m.LParam.ToInt64();
            Point pt = new Point((short)(longParam & 0xffff), (short)((longParam >> 16) & 0xffff));
            IntPtr hWnd = AR_LibUser32.WindowFromPoint(pt);
            if (hWnd == IntPtr.Zero || hWnd == m.HWnd || Control.FromHandle(hWnd) == null)
                return false;

            AR_LibUser32.SendMessage(hWnd, m.Msg, m.WParam, m.LParam);
            return true;
        }
    }
}
