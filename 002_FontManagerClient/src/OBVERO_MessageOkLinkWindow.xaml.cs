/*
 * Shows a message window with an optional link button and an optional OK button. Closing it
 * records when the server-message cooldown starts and clears App.wdMessageWindow.
 */
using System;
using System.Windows;

namespace FontManagerClient
{
    /// <summary>
    /// Interaction logic for OBVERO_MessageOkLinkWindow.xaml
    /// </summary>
    public partial class OBVERO_MessageOkLinkWindow : Window
    {
        public string strLink { get; set; }
        public string strErrorMsg { get; set; }

        public OBVERO_MessageOkLinkWindow(string strErrorMsg, string strLink, string strLinkButton, string strOkButton)
        {
            InitializeComponent();

            this.strErrorMsg = strErrorMsg;
            this.strLink = strLink;
            UI_MessageOkLinkWindow_MessageTextBlock.Text = strErrorMsg;
            UI_MessageOkLinkWindow_LinkButton.Content = strLinkButton;
            // The link button shows only when both the link and its label are non-empty.
            UI_MessageOkLinkWindow_LinkButton.Visibility = (!string.IsNullOrEmpty(strLink) && !string.IsNullOrEmpty(strLinkButton)) ? Visibility.Visible : Visibility.Collapsed;
            UI_MessageOkLinkWindow_OkButton.Content = strOkButton;
            // With an empty OK label, the OK button is collapsed and only the window's own close
            // remains.
            UI_MessageOkLinkWindow_OkButton.Visibility = (!string.IsNullOrEmpty(strOkButton)) ? Visibility.Visible : Visibility.Collapsed;
            // Messages longer than 100 characters widen the window to 600.
            if (strErrorMsg.Length > 100) { this.Width = 600; }
        }

        // Window Event
        private void EV_MessageOkLinkWindow_Loaded(object sender, RoutedEventArgs e)
        {
            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "AutoEvent: Open message window\r\n");

            Activate();
        }

        // UI Event
        private void EV_MessageOkLinkWindow_LinkButton_Click(object sender, RoutedEventArgs e)
        {
            // The stored link is passed to Process.Start to be opened.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(strLink));
        }

        private void EV_MessageOkLinkWindow_OkButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void EV_MessageOkLinkWindow_Closed(object sender, EventArgs e)
        {
            // The cooldown start is stamped at close. For example, closing at 10:00:00 with
            // intServerMsgCoolDownMinute 30 logs "until 10:30:00".
            ARAP_VersionInfo.dtServerMsgCoolDownStart = DateTime.Now;
            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "UserEvent: Close message window. Set CD until " + ARAP_VersionInfo.dtServerMsgCoolDownStart.AddMinutes(Convert.ToDouble(ARAP_VersionInfo.intServerMsgCoolDownMinute)).ToString("HH:mm:ss") + "\r\n");
            // Clears the application-level reference to this window once it is closed.
            App.wdMessageWindow = null;
        }
    }
}
