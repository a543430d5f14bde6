/*
 * Starts and shuts down the client application. On startup it reads command-line flags and an
 * optional URL-scheme parameter into static fields, then sets the language and initializes paths
 * and the logger. It then runs the duplicate-process, app-version, updater-version and server-info
 * checks in that order; a fatal result shuts the app down and returns, usually after a localized
 * message. It then creates the auth, pack and usage data roots, a random CID and a main window
 * that starts hidden. When the Windows session ends, it removes the tray icon, closes balloons and
 * secondary windows, logs the reason, ends the logger and exits the process.
 */
using System;
using System.Linq;
using System.Windows;

namespace FontManagerClient
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        // Set false for starting the program from VS for debug purpose.
        private static readonly bool booDupCheck = true;
        // Set the server base domain for test. Normal situation: empty. Take care!
        public static readonly string strTestServerDomain = string.Empty;
        // Set the ec domain for test. Normal situation: empty. Take care!
        public static readonly string strTestEcDomain = string.Empty;
        // Set TRUE to use Test-UI.xaml
        public static readonly bool booTestUi = false;

        // 2024-08-11: Set true to show numeric text in status list
        public static readonly bool booShowStatusNum = true;

        // 2024-08-20: True if portable group is ready
        public static readonly bool booPortableGroup = true;
        // 2024-08-24: True if member sync is ready
        public static readonly bool booMemberSync = true;
        // 2024-08-25: True if websocket is ready
        public static readonly bool booWebSocket = true;
        // 2024-08-28: True if a suspended process is started by the app. Used by the CdmQueue.
        public static bool booStartInBackground = false;
        // 2024-09-20: Show a hint when updating is successfully done.
        public static bool booShowUpdateSuccessHint = false;
        // 2024-10-14: No background thread needed
        public static bool booStopAppUpdateNotify = false;
        // 2024-10-14: Verbose log
        public static bool booLogVerbose = false;
        // 2025-07-02: Trigger parameter by URL Scheme
        public static string strStartParameterByUrl = string.Empty;


        // 2024-10-20: Windows
        public static MainWindow wdMainWindow;
        /// <summary>
        /// The log-upload flow treats a non-null value as an open feedback window: it uses that
        /// window as the MessageBox owner and closes it when the upload finishes.
        /// </summary>
        public static OBVERO_FeedbackWindow wdFeedbackWindow;
        public static OBVERO_MessageOkLinkWindow wdMessageWindow;
        public static OBVERO_PgShareWindow wdPgShareWindow;
        public static OBVERO_ImportPortableGroupWindow wdPgImportWindow;

        // 2025-02-20: Get a random CID for individual uploading log file.
        public static string strRandomCid = string.Empty;


        #region Operation - Application_Startup
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            #region Local parameter
            string strLOCERR = string.Empty;
            string strTempDir = string.Empty;
            #endregion

            #region Get args
            // Each flag is true only if some argument equals the constant exactly, since
            // Enumerable.Contains compares whole strings.
            booStartInBackground = e.Args.Contains(ARAP_Parameter.APPARGS_RunInBackground);
            booShowUpdateSuccessHint = e.Args.Contains(ARAP_Parameter.APPARGS_UpdateSuccess);
            booStopAppUpdateNotify = e.Args.Contains(ARAP_Parameter.APPARGS_StopAppUpdateNotify);
            booLogVerbose = e.Args.Contains(ARAP_Parameter.APPARGS_LogLevel_Verbose);

            // 2025-07-02: Target: Trigger parameter by URL Scheme
            for (int i = 0; i < e.Args.Length; i++)
            {
                // If several arguments start with the prefix, the last one wins. The text after
                // the prefix is percent-decoded, so a remainder of "a%20b" is stored as "a b".
                if (e.Args[i].StartsWith(ARAP_Parameter.APPARGS_UrlSchemePrefix))
                {
                    strStartParameterByUrl = Uri.UnescapeDataString(
                        e.Args[i].Substring(ARAP_Parameter.APPARGS_UrlSchemePrefix.Length));
                }
            }

            // Runs before path init and logger start. The first log line below reports
            // ciSysCulture and ciAppCulture.
            ARAP_Parameter.PM_GetSystemLanguageAndSetDefaultAppLanguage();

            // Path init runs before the logger starts, so a failure here is shown to the user but
            // never logged. Shutdown does not end this method, which is why every Shutdown call
            // below is followed by a return.
            strLOCERR = ARAP_Path.PA_InitPath();
            if (!ARAP_Path.ERRORCODE_OK.Equals(strLOCERR))
            {
                MessageBox.Show(
                    Application.Current.FindResource("UI_Message_App_Error_PathInit") as String,
                    ARAP_Parameter.MSGBOX_Title, MessageBoxButton.OK, MessageBoxImage.Error);
                Application.Current.Shutdown();
                return;
            }

            ARAP_Logger.LG_StartLogger();
            ARAP_Logger.LG_AddInitLog(ARAP_Logger.LogLevel.INFOR,
                String.Format("AP: SystemLanguage = {0}, AppLanguage = {1}\r\n",
                    ARAP_Parameter.ciSysCulture.Name, ARAP_Parameter.ciAppCulture.Name));
            #endregion

            #region Duplicate process checking
            if (booDupCheck)
            {
                // Every non-OK result ends the logger with LG_DupEndLogger and shuts the app down.
                // The two exception codes show a message. ERRORCODE_FAILED_DuplicateProcess exits
                // with no message and no log line. Any other code is only logged as an error.
                strLOCERR = ARAP_Parameter.PM_DuplicateProcessCheck();
                if (!ARAP_Parameter.ERRORCODE_OK.Equals(strLOCERR))
                {
                    if (ARAP_Parameter.ERRORCODE_FAILED_ExceptionWhenGettingProcesses.Equals(strLOCERR))
                    {
                        MessageBox.Show(
                            Application.Current.FindResource("UI_Message_App_Error_DupCheck") as String,
                            ARAP_Parameter.MSGBOX_Title, MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                    else if (ARAP_Parameter.ERRORCODE_FAILED_ExceptionWhenRestoringAnotherInstance.Equals(strLOCERR))
                    {
                        MessageBox.Show(
                            Application.Current.FindResource("UI_Message_App_Error_DupSwitch") as String,
                            ARAP_Parameter.MSGBOX_Title, MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                    else if (!ARAP_Parameter.ERRORCODE_FAILED_DuplicateProcess.Equals(strLOCERR))
                    {
                        ARAP_Logger.LG_AddInitLog(ARAP_Logger.LogLevel.ERROR,
                            String.Format("AP: DupCheck: Err={0}\r\n", strLOCERR));
                    }
                    ARAP_Logger.LG_DupEndLogger();
                    Application.Current.Shutdown();
                    return;
                }
                else
                {
                    ARAP_Logger.LG_AddInitLog(ARAP_Logger.LogLevel.INFOR,
                        "AP: DupCheck: OK\r\n");
                }
            }
            #endregion

            #region Versions and path, Enter data class
            strLOCERR = ARAP_VersionInfo.VI_GetAppVersion();
            if (!ARAP_VersionInfo.ERRORCODE_OK.Equals(strLOCERR))
            {
                ARAP_Logger.LG_AddInitLog(ARAP_Logger.LogLevel.ERROR,
                    String.Format("AP: APP version: Failed, Err={0}. App Closing.\r\n", strLOCERR));
                MessageBox.Show(
                    Application.Current.FindResource("UI_Message_App_Error_VersionInfo") as String,
                    ARAP_Parameter.MSGBOX_Title, MessageBoxButton.OK, MessageBoxImage.Error);
                Application.Current.Shutdown();
                return;
            }
            else
            {
                ARAP_Logger.LG_AddInitLog(ARAP_Logger.LogLevel.INFOR,
                    String.Format("AP: APP version = {0}\r\n", ARAP_VersionInfo.strAppFileVersion));
            }

            strLOCERR = ARAP_VersionInfo.VI_GetUpdaterVersion();
            if (!ARAP_VersionInfo.ERRORCODE_OK.Equals(strLOCERR))
            {
                // No need to stop app.
                ARAP_VersionInfo.strUpdaterVersion = "0.0.0.0";
                ARAP_VersionInfo.intUpdaterVersion = 0;
            }
            ARAP_Logger.LG_AddInitLog(ARAP_Logger.LogLevel.INFOR,
                String.Format("AP: Updater version = {0}\r\n", ARAP_VersionInfo.strUpdaterVersion));

            // Only the not-found and not-unique codes stop the app; any other return value lets
            // startup continue.
            strLOCERR = ARAP_Path.PA_FindServerInfoFile();
            if (ARAP_Path.ERRORCODE_FAILED_NoSupportedServerInfoFile.Equals(strLOCERR))
            {
                ARAP_Logger.LG_AddInitLog(ARAP_Logger.LogLevel.ERROR,
                    "AP: SI file not found. App Closing.\r\n");
                MessageBox.Show(
                    Application.Current.FindResource("UI_Message_App_Error_ServerInfoNotFound") as String,
                    ARAP_Parameter.MSGBOX_Title, MessageBoxButton.OK, MessageBoxImage.Error);
                Application.Current.Shutdown();
                return;
            }
            else if (ARAP_Path.ERRORCODE_FAILED_ServerInfoFileDup.Equals(strLOCERR))
            {
                ARAP_Logger.LG_AddInitLog(ARAP_Logger.LogLevel.ERROR,
                    "AP: SI file not unique. App Closing.\r\n");
                MessageBox.Show(
                    Application.Current.FindResource("UI_Message_App_Error_ServerInfoAmbiguous") as String,
                    ARAP_Parameter.MSGBOX_Title, MessageBoxButton.OK, MessageBoxImage.Error);
                Application.Current.Shutdown();
                return;
            }

            /* Show a hint that the updating process is done. Program can run succussfully. */
            if (booShowUpdateSuccessHint)
            {
                // This message box is shown before the main window exists, so it has no owner
                // window.
                MessageBox.Show(
                    Application.Current.FindResource("UI_Message_App_Hint_UpdateComplete") as String,
                    ARAP_Parameter.MSGBOX_Title, MessageBoxButton.OK, MessageBoxImage.Information);
            }

            ARAP_DataAuth.arDataAuth = new ARAP_DataAuth.ARAP_DataAuth_RootItem();
            ARAP_DataPack.arDataPack = new ARAP_DataPack.ARAP_DataPack_RootItem();
            ARAP_DataUsage.arDataUsage = new ARAP_DataUsage.ARAP_DataUsage_RootItem();
            #endregion

            // An eight-character random string, generated once per start.
            strRandomCid = ARAP_Math.MA_RandomString(8);

            // The main window starts minimized and without a taskbar button, so the app comes up
            // out of sight; Show still creates and displays the window.
            wdMainWindow = new MainWindow();
            wdMainWindow.Title = ARAP_Parameter.MainWindow_Title;
            wdMainWindow.WindowState = System.Windows.WindowState.Minimized;
            wdMainWindow.ShowInTaskbar = false;
            wdMainWindow.Show();
        }
        #endregion

        #region Application - Session Ending
        /// <summary>
        /// The logger is ended after all window steps, and Environment.Exit then ends the process
        /// at once, so anything after it neither runs nor is logged.
        /// </summary>
        private void Application_SessionEnding(object sender, SessionEndingCancelEventArgs e)
        {
            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "AppEvent: SessionEnding: Start\r\n");

            // The tray icon is hidden before it is disposed, so it is removed from the
            // notification area while the session ends.
            wdMainWindow.MainWindow_NotifyIcon.Visible = false;
            wdMainWindow.MainWindow_NotifyIcon.Dispose();

            // Closes the first balloon and removes it, repeating until the list is empty, so
            // removal never skips an entry.
            while (ARAP_Balloon.bwListBalloonWindow.Count > 0)
            {
                ARAP_Balloon.bwListBalloonWindow[0].BW_CloseWindow();
                ARAP_Balloon.bwListBalloonWindow.RemoveAt(0);
            }

            if (wdMessageWindow != null)
            {
                wdMessageWindow.Close();
            }

            if (wdPgShareWindow != null)
            {
                wdPgShareWindow.Close();
            }

            if (wdPgImportWindow != null)
            {
                wdPgImportWindow.Close();
            }

            // 2024-09-18: Log info about Session Ending
            if (e.ReasonSessionEnding.Equals(ReasonSessionEnding.Shutdown))
            {
                ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "AppEvent: SessionEnding: Computer shutting down\r\n");
            }
            else if (e.ReasonSessionEnding.Equals(ReasonSessionEnding.Logoff))
            {
                ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "AppEvent: SessionEnding: Windows user logging off\r\n");
            }

            // Stop logger and write log to file.
            ARAP_Logger.LG_SessionEndLogger();

            // 2024-09-18: Quit this application immediately
            Environment.Exit(0);
        }
        #endregion
    }
}
