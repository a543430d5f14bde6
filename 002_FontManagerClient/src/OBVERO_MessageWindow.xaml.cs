/*
 * Shows a message with an optional link button. It logs when it opens, sends the link to
 * Process.Start when the button is clicked, and closes on OK. On close it stamps the
 * server-message cool-down start time, logs the time the cool-down ends, and clears the
 * application-wide App.wdMessageWindow reference.
 */
using System;
using System.Runtime.Serialization.Json;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using WinForms = System.Windows.Forms;
using System.Security.Principal;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Diagnostics;

namespace FontManagerClient
{
    /// <summary>
    /// Interaction logic for OBVERO_MessageWindow.xaml
    /// </summary>
    public partial class OBVERO_MessageWindow : Window
    {
        //------------------------------------------------------------------
        public string strLink
        {
            get; set;
        }
        //------------------------------------------------------------------
        public string strErrorMsg
        {
            get; set;
        }
        //------------------------------------------------------------------
        public OBVERO_MessageWindow(string strErrorMsg, string strLink)
        {
            this.InitializeComponent();

            //Initialize Data:
            this.strErrorMsg = strErrorMsg;
            this.strLink = strLink;

            //Initialize UI:
            UI_MessageWindow_MessageTextBlock.Text = strErrorMsg;

            // The link button is collapsed for a null or empty link, so its click handler runs
            // only when a link is present.
            UI_MessageWindow_LinkButton.Visibility = string.IsNullOrEmpty(strLink) ? Visibility.Collapsed : Visibility.Visible;

            //Adjust block width:
            if (strErrorMsg.Length > 100)
                this.Width = 600;
        }
        //------------------------------------------------------------------
        private void EV_MessageWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs on the window's Loaded event, so the entry marks when the window is actually
            // shown.
            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "AutoEvent: Open message window\r\n");

            // Brings the window to the foreground and gives it focus.
            this.Activate();
        }
        //------------------------------------------------------------------
        private void EV_MessageWindow_LinkButton_Click(object sender, RoutedEventArgs e)
        {
            //Open link.
            Process prUpdate = Process.Start(new ProcessStartInfo(strLink));
        }
        //------------------------------------------------------------------
        private void EV_MessageWindow_OkButton_Click(object sender, RoutedEventArgs e)
        {
            // Closing raises Closed, which runs the cool-down bookkeeping below.
            Close();
        }
        //------------------------------------------------------------------
        private void EV_MessageWindow_Closed(object sender, EventArgs e)
        {
            // The cool-down end is this start time plus intServerMsgCoolDownMinute. Example:
            // closing at 10:00:00 with 30 minutes logs "Set CD until 10:30:00".
            ARAP_VersionInfo.dtServerMsgCoolDownStart = DateTime.Now;

            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "UserEvent: Close message window. "
                + "Set CD until " + ARAP_VersionInfo.dtServerMsgCoolDownStart.AddMinutes(ARAP_VersionInfo.intServerMsgCoolDownMinute).ToString("HH:mm:ss") + "\r\n");

            // Clears the shared reference to this window once it has closed.
            App.wdMessageWindow = null;

        }
    }
}
