/*
 * Handles the network setting item's run button. On mouse-up it opens the network configuration
 * window as a modal dialog, but only once the main window is ready and the user is logged in;
 * otherwise the click does nothing.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Effects;
using System.Windows.Media.Animation;

namespace FontManagerClient
{
    public partial class OBVERO_SettingPage_SettingList_NetworkSettingItem
    {
        /*-----------------------------------------------------------------------------------------------------------------*/
        /// <summary>
        ///     UI的事件 "用户在RunButton上Mouse左键放开"
        /// </summary>
        private void EV_SettingList_NetworkSettingItem_RunButton_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Both flags must be true. If either is false, no window opens and nothing is logged.
            if (/*窗口加载好了*/
                App.wdMainWindow.booWindowReady == true
                &&
                /*用户已经登入*/
                ARAP_Parameter.booLoggedIn == true
                )
            {
                ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "UserEvent: Open network configuraion window: Start" + "\r\n");

                OBVERO_NetworkWindow nwNetworkWindow = new OBVERO_NetworkWindow(false)
                {
                    Owner = App.wdMainWindow
                };
                // ShowDialog blocks until the dialog closes, so the closing log line is written
                // only after the user leaves the window. Setting Owner keeps the dialog tied to
                // the main window.
                nwNetworkWindow.ShowDialog();

                ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "UserEvent: Close network configuraion window: Done" + "\r\n" + "\r\n");
            }
        }
        /*-----------------------------------------------------------------------------------------------------------------*/
    }
}
