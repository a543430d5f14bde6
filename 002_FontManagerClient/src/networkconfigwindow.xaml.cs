/*
 * Lets the user pick the server and the system proxy setting, then applies and saves them. The
 * constructor fills the fields from ARAP_AppConfig. Each edit of the server text box looks the
 * text up among the known candidate servers and keeps the matching index in intSelectedItemIndex.
 * OK uses that index to choose between a candidate's server info file and a custom domain, applies
 * the proxy, rebuilds the paths for the current server, saves the config and closes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Shapes;

namespace FontManagerClient
{
    /// <summary>
    /// Interaction logic for NetworkConfigWindow.xaml
    /// </summary>
    public partial class NetworkConfigWindow : Window
    {
        /// <summary>
        /// Index into ARAP_ServerInfo.siListCandidate for the server typed in the text box. It is
        /// -1 until the TextChanged handler finds a match, and any negative value means the text is
        /// used as a custom domain.
        /// </summary>
        private int intSelectedItemIndex = -1;

        #region Constructor.

        /// <summary>
        /// isServerInfoEnabled enables or disables only the server text box and its label; the
        /// proxy toggle stays editable either way.
        /// </summary>
        public NetworkConfigWindow(Boolean isServerInfoEnabled)
        {
            InitializeComponent();

            this.UI_NetworkConfigWindow_DomainSettingItem_ValueTextBox.Text = ARAP_AppConfig.strDisplayServerName;

            this.UI_NetworkConfigWindow_DomainSettingItem_ValueTextBox.IsEnabled = isServerInfoEnabled;
            this.UI_NetworkConfigWindow_DomainSettingItem_NameLabel.IsEnabled = isServerInfoEnabled;

            this.UI_NetworkConfigWindow_ProxySettingToggleButton.IsChecked = ARAP_AppConfig.booUseSystemProxy;
        }

        #endregion

        /// <summary>
        /// Logs the opening and applies the language resources again for the system culture.
        /// </summary>
        private void EV_NetworkConfigWindow_Loaded(object sender, RoutedEventArgs e)
        {
            ARAP_Logger.LG_AddRawLog("\r\n");
            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "UserEvent: Network configuraion window: Opened\r\n");

            // Refresh language.
            ARAP_UserConfig.UC_SetLanguage(ARAP_Parameter.ciSysCulture.Name);
        }

        private void EV_NetworkConfigWindow_Closed(object sender, EventArgs e)
        {
            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "UserEvent: Network configuraion window: Closed\r\n");
        }

        private void EV_NetworkConfigWindow_ConfirmationRow_OkButton_Click(object sender, RoutedEventArgs e)
        {
            String strServerNameInTextBox = this.UI_NetworkConfigWindow_DomainSettingItem_ValueTextBox.Text;
            Boolean booUseProxy = this.UI_NetworkConfigWindow_ProxySettingToggleButton.IsChecked.Value;

            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "UserEvent: Save network configuraions: Start\r\n");

            // Set server address.
            if (intSelectedItemIndex >= 0)
            {
                // When the text matches a known candidate, the override domain is cleared and the
                // current server info file is set to that candidate's file.
                ARAP_AppConfig.strOverrideServerDomain = String.Empty;

                ARAP_AppConfig.strCurrentServerInfoFile = ARAP_ServerInfo.siListCandidate[intSelectedItemIndex].strFileName;
            }
            else
            {
                // When the text matches no candidate, it is stored unchanged as the override
                // domain, even if it is empty.
                ARAP_AppConfig.strOverrideServerDomain = strServerNameInTextBox;
            }

            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "NCW: Set server address: OK\r\n");

            // Set proxy.
            ARAP_AppConfig.booUseSystemProxy = booUseProxy;
            // The result is compared with ERRORCODE_OK. A failure is only logged, and the steps
            // after it still run.
            String strProxyResult = ARAP_WebApi.WA_SetSystemProxy(ARAP_AppConfig.booUseSystemProxy);
            if (strProxyResult != ARAP_WebApi.ERRORCODE_OK)
            {
                ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.ERROR, "NCW: Set proxy: Failed. " + strProxyResult + "\r\n");
            }

            // Path setup runs after the server fields above are set, so it picks up the new
            // server. AC_Save comes after both, so the saved config holds the new values.
            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "NCW: Set proxy: OK\r\n");

            // Path.
            ARAP_Path.PA_InitPath_ForCurrentServer();

            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "NCW: Set directories: OK\r\n");

            // Save.
            ARAP_AppConfig.AC_Save();

            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "UserEvent: Save network configuraions: Done\r\n");

            // The window closes only after the config has been saved. Closing any other way
            // applies nothing.
            this.Close();
        }

        private void EV_NetworkConfigWindow_DomainSettingItem_ValueTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            String strServerNameInTextBox = this.UI_NetworkConfigWindow_DomainSettingItem_ValueTextBox.Text;

            // The index is worked out again on every text change, so OK always acts on the final
            // text. For example, if the typed name is found, OK switches to that candidate's file;
            // if it is not, OK sets it as the override domain.
            this.intSelectedItemIndex = ARAP_ServerInfo.SI_FindServerIndexByServerName(strServerNameInTextBox);
        }
    }
}
