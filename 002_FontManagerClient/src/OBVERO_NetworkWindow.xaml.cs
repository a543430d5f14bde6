/*
 * A dialog for choosing the server address and whether to use the system proxy. The constructor
 * fills the address box from strDisplayServerName and enables the box and its label only when
 * isServerInfoEnabled is true. Each edit of the address looks the typed name up among the known
 * candidate servers and remembers the match. OK either switches to the matched candidate's server
 * info file, clearing the override domain, or keeps the typed text as the override domain. It then
 * applies the proxy choice, rebuilds the paths for the chosen server, saves the app config and
 * closes the window.
 */
using System.Windows.Controls;
using System.Windows;
using static FontManagerClient.ARAP_UserConfig;
using static FontManagerClient.ARAP_AppConfig;
using static FontManagerClient.ARAP_Path;
using static FontManagerClient.ARAP_ServerInfo;
using static FontManagerClient.ARAP_Parameter;
using static FontManagerClient.ARAP_Logger;
using static FontManagerClient.ARAP_WebApi;
namespace FontManagerClient {
    public partial class OBVERO_NetworkWindow : Window {
        /// <summary>
        /// Filled by the TextChanged handler; any negative value means the typed text matched no
        /// candidate server.
        /// </summary>
        private int intSelectedItemIndex = -1;

        #region OBVERO_NetworkWindow

        public OBVERO_NetworkWindow(bool isServerInfoEnabled) {
            InitializeComponent();

            this.UI_NetworkWindow_DomainSettingItem_ValueTextBox.Text = ARAP_AppConfig.strDisplayServerName;
            this.UI_NetworkWindow_DomainSettingItem_ValueTextBox.IsEnabled = isServerInfoEnabled;
            this.UI_NetworkWindow_DomainSettingItem_NameLabel.IsEnabled = isServerInfoEnabled;
            this.UI_NetworkWindow_ProxySettingItemToggleButton.IsChecked = ARAP_AppConfig.booUseSystemProxy;
        }

        #endregion

        #region UI

        private void EV_NetworkWindow_Loaded(object sender, RoutedEventArgs e) {
            // Applies the app's current culture name to the window's texts each time it loads.
            UC_ChangeLanguage(ARAP_Parameter.ciAppCulture.Name);
            LG_AddEventLog(LogLevel.INFOR, "UserEvent: Open network configuraion window: Done" + "\r\n\r\n");
        }

        private void EV_NetworkWindow_Closed(object sender, System.EventArgs e) {
            LG_AddEventLog(LogLevel.INFOR, "UserEvent: Close network configuraion window: Start" + "\r\n");
        }

        private void EV_NetworkWindow_ConfirmationRow_OkButton_Click(object sender, RoutedEventArgs e) {
            string strServerInfoSelected = this.UI_NetworkWindow_DomainSettingItem_ValueTextBox.Text;
            // The nullable IsChecked is cast directly, which throws if the toggle reports null.
            bool booProxySelected = (bool)this.UI_NetworkWindow_ProxySettingItemToggleButton.IsChecked;
            LG_AddEventLog(LogLevel.INFOR, "UserEvent: Save network configuraions: Start" + "\r\n");

            // A matched candidate sets strCurrentServerInfoFile and empties the override;
            // unmatched text becomes the override domain and leaves the current file unchanged.
            if (intSelectedItemIndex >= 0) {
                strOverrideServerDomain = string.Empty;
                strCurrentServerInfoFile = siListCandidateServer[intSelectedItemIndex].strFileName;
            } else {
                strOverrideServerDomain = strServerInfoSelected;
            }
            
            LG_AddEventLogN(LogLevel.INFOR, 1, "EV: Set server address: OK" + "\r\n");

            booUseSystemProxy = booProxySelected;
            // A failure to set the proxy is only logged, and the rest of the save continues.
            string strRC = WA_SetSystemProxy(booUseSystemProxy);
            if (strRC != ARAP_WebApi.ERRORCODE_OK) {
                LG_AddEventLogN(LogLevel.ERROR, 1, "EV: Set proxy: Failed. " + strRC + "\r\n");
            }
            LG_AddEventLogN(LogLevel.INFOR, 1, "EV: Set proxy: OK" + "\r\n");

            // Runs after the server file or override has been set, so the paths are built for the
            // newly chosen server before AC_Save stores the settings.
            PA_InitPath_ForCurrentServer();
            LG_AddEventLogN(LogLevel.INFOR, 1, "EV: Set directories: OK" + "\r\n");

            AC_Save();
            LG_AddEventLog(LogLevel.INFOR, "UserEvent: Save network configuraions: Done" + "\r\n\r\n");

            this.Close();
        }

        private void EV_NetworkWindow_DomainSettingItem_ValueTextBox_TextChanged(object sender, TextChangedEventArgs e) {
            string strServerInfoSelected = this.UI_NetworkWindow_DomainSettingItem_ValueTextBox.Text;
            intSelectedItemIndex = SI_FindServerIndexByServerName(strServerInfoSelected);
        }

        #endregion
    }
}
