/*
 * Shows ARAP_VersionInfo.strReleaseNote in an update prompt and reports the user's OK through
 * DialogResult. It re-applies the language on load and logs open and close.
 */
using System;
using System.Windows;

namespace FontManagerClient
{
    /// <summary>
    /// Interaction logic for OBVERO_UpdateWindow.xaml
    /// </summary>
    public partial class OBVERO_UpdateWindow : Window
    {
        public OBVERO_UpdateWindow()
        {
            InitializeComponent();

            UI_UpdateWindow_ReleaseNoteValueTextBox.Text = ARAP_VersionInfo.strReleaseNote;
        }

        // UI Event
        private void EV_UpdateWindow_ConfirmationRow_OkButton_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult to true closes a window opened with ShowDialog and makes that
            // call return true.
            DialogResult = true;
        }

        // Window Event
        private void EV_UpdateWindow_Loaded(object sender, RoutedEventArgs e)
        {
            ARAP_UserConfig.UC_ChangeLanguage(ARAP_Parameter.ciAppCulture.Name);

            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "UserEvent: Open update window: Done\r\n\r\n");
        }

        private void EV_UpdateWindow_Closed(object sender, EventArgs e)
        {
            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "UserEvent: Close update window: Start\r\n");
        }
    }
}
