using System;
using System.Windows;
using System.ComponentModel;
using System.Threading;

namespace FontManagerClient
{
    /// <summary>
    /// Runs the sign-in steps on a BackgroundWorker, then updates the main window and queues the
    /// next flow on the UI thread. Registers itself as the dispatcher's current flow until
    /// completion sets it back to Idle.
    /// </summary>
    class SYNODEX_FlowLogIn
    {        
        /// <summary>
        /// Set as strErrorCode only after every step in DoWork succeeds, so any earlier return
        /// leaves the failing step's own code in place.
        /// </summary>
        public static readonly string ERRORCODE_OK = "FLOW_LogIn_0";    
        public string strMemberEm { get; set; }
        public string strMemberPwEnaB64 { get; set; }
        public string strDeviceNickName { get; set; }
        BackgroundWorker bgwWorker;
        private bool booNeedReportWhenOk { get; set; }
        private bool booNeedReportWhenFailed { get; set; }
        private string strErrorCode = string.Empty;
        /// <summary>
        /// Set only on success, when another flow is queued. It decides whether the final event log
        /// line adds an extra blank line to close the group.
        /// </summary>
        private bool booRaiseAnotherFlow;

        public void MT_RunFlow(string strMemberEmI
                              , string strMemberPwEnaB64I
                              , string strDeviceNickNameI)
        {
            SYNODEX_Logger.LG_AddFlowLog(SYNODEX_Logger.LogLevel.INFOR, $"FlowLI: Start\r\n");

            // Must be set before the worker starts. The completion handler resets it to Idle
            // before draining the queue.
            SYNODEX_FlowSequentialDispatcher.fnCurrentRunning = SYNODEX_FlowSequentialDispatcher.FlowName.LogIn;

            strMemberEm = strMemberEmI;
            strMemberPwEnaB64 = strMemberPwEnaB64I;
            strDeviceNickName = strDeviceNickNameI;

            // Sign-in reports failures to the user but stays silent on success.
            booNeedReportWhenOk = false;
            booNeedReportWhenFailed = true;

            bgwWorker = new BackgroundWorker();
            bgwWorker.WorkerReportsProgress = false;
            bgwWorker.WorkerSupportsCancellation = false;
            bgwWorker.DoWork += this.BGW_Worker_DoWork;
            bgwWorker.RunWorkerCompleted += this.EV_BgwWorker_RunWorkerCompleted;

            SYNODEX_Logger.LG_AddFlowLog(SYNODEX_Logger.LogLevel.INFOR, $"FlowLI: Launching BGW\r\n");
            bgwWorker.RunWorkerAsync();
        }

        private void BGW_Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // A worker thread does not take the app culture, so it is set here for the formatting
            // and resources used inside the steps.
            Thread.CurrentThread.CurrentUICulture = SYNODEX_Parameter.ciAppCulture;
            Thread.CurrentThread.CurrentCulture = SYNODEX_Parameter.ciAppCulture;
            SYNODEX_Logger.LG_AddBgwLog(SYNODEX_Logger.LogLevel.INFOR, $"BgwLI: Start\r\n");


            // The app config is loaded before sign-in, and AC_Save later writes it back under the
            // new user.
            SYNODEX_Import.IM_LoadAppConfig();

            // Each step returns a module-specific code. The first code that is not OK stops the
            // chain, and the completion handler maps that code to a message.
            strErrorCode = SYNODEX_UserInfo.UI_UserLogIn(strMemberEm, strMemberPwEnaB64, strDeviceNickName);
            if(strErrorCode != SYNODEX_UserInfo.ERRORCODE_OK)
            {
                return;
            }

            SYNODEX_Logger.LG_AddBgwLog(SYNODEX_Logger.LogLevel.INFOR, $"BgwLI: Logged in\r\n");

            // The user directory is set from the email stored by UI_UserLogIn rather than the
            // typed value, so the saves below go to the signed-in member's folder.
            strErrorCode = SYNODEX_Path.PA_SetCurrentUserDir(SYNODEX_UserInfo.strMemberEm);
            if (strErrorCode != SYNODEX_Path.ERRORCODE_OK)
            {
                return;
            }
            SYNODEX_Logger.LG_AddBgwLog(SYNODEX_Logger.LogLevel.INFOR, $"BgwLI: Path updated\r\n");

            strErrorCode = SYNODEX_AppConfig.AC_Save();
            if (strErrorCode != SYNODEX_AppConfig.ERRORCODE_OK)
            {
                return;
            }
            SYNODEX_Logger.LG_AddBgwLog(SYNODEX_Logger.LogLevel.INFOR, $"BgwLI: AC saved\r\n");

            strErrorCode = SYNODEX_DeviceInfo.DI_Save();
            if (strErrorCode != SYNODEX_DeviceInfo.ERRORCODE_OK)
            {
                return;
            }
            SYNODEX_Logger.LG_AddBgwLog(SYNODEX_Logger.LogLevel.INFOR, $"BgwLI: DI saved\r\n");

            strErrorCode = SYNODEX_UserInfo.UI_Save(SYNODEX_UserInfo.strMemberEm);
            if (strErrorCode != SYNODEX_UserInfo.ERRORCODE_OK)
            {
                return;
            }
            SYNODEX_Logger.LG_AddBgwLog(SYNODEX_Logger.LogLevel.INFOR, $"BgwLI: UI saved\r\n");


            // Reached only when all five steps succeed.
            strErrorCode = ERRORCODE_OK;
            SYNODEX_Logger.LG_AddBgwLog(SYNODEX_Logger.LogLevel.INFOR, $"BgwLI: Done\r\n");
        }

        /// <summary>
        /// Runs on the UI thread, so windows and controls can be touched here. Any server message
        /// is shown first, then the result.
        /// </summary>
        private void EV_BgwWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            SYNODEX_Logger.LG_AddEventLog(SYNODEX_Logger.LogLevel.INFOR, $"BgwEvent: FlowLI Completing\r\n");

            // A server message is shown whatever the outcome, before the success or failure
            // handling.
            if (!string.IsNullOrEmpty(SYNODEX_UserInfo.strServerMsgError))
            {
                App.wdMessageWindow = new OBVERO_MessageOkLinkWindow(SYNODEX_UserInfo.strServerMsgError
                                                                    , SYNODEX_UserInfo.strServerMsgLink
                                                                    , App.wdMainWindow.FindResource("UI_MessageOkLinkWindow_LinkButton_TransferStr") as string
                                                                    , string.Empty);
                App.wdMessageWindow.Owner = App.wdMainWindow;
                App.wdMessageWindow.ShowDialog();
            }

            // Each step returns a code for its own case. An unlisted code falls through to the
            // generic message, which shows the code itself.
            if (strErrorCode.Equals(ERRORCODE_OK))
            {
                SYNODEX_Logger.LG_AddFlowLog(SYNODEX_Logger.LogLevel.INFOR, $"FlowLI: OK\r\n");
                string strMsg = Application.Current.FindResource("UI_Message_FlowLogIn_Ok") as string;
                MT_Result_Ok(strMsg);
            }
            else if (strErrorCode.Equals(SYNODEX_UserInfo.ERRORCODE_FAILED_NetworkConnection))
            {
                SYNODEX_Logger.LG_AddFlowLog(SYNODEX_Logger.LogLevel.WARNI, $"FlowLI: Failed. Cannot connect server\r\n");
                string strMsg = Application.Current.FindResource("UI_Message_FlowLogIn_Failed_Network") as string;
                MT_Result_Failed(strMsg);
            }
            else if (strErrorCode.Equals(SYNODEX_UserInfo.ERRORCODE_FAILED_LogInRejected))
            {
                SYNODEX_Logger.LG_AddFlowLog(SYNODEX_Logger.LogLevel.WARNI, $"FlowLI: Failed. Wrong id or password\r\n");
                string strMsg = Application.Current.FindResource("UI_Message_FlowLogIn_Failed_LogInRejected") as string;
                MT_Result_Failed(strMsg);
            }
            else if (strErrorCode.Equals(SYNODEX_UserInfo.ERRORCODE_FAILED_ServerRejected))
            {
                SYNODEX_Logger.LG_AddFlowLog(SYNODEX_Logger.LogLevel.WARNI, $"FlowLI: Failed. Server rejected\r\n");
                string strMsg = Application.Current.FindResource("UI_Message_FlowLogIn_Failed_ServerRejected") as string;
                MT_Result_Failed(strMsg);
            }
            else if (strErrorCode.Equals(SYNODEX_UserInfo.ERRORCODE_FAILED_ParseData))
            {
                SYNODEX_Logger.LG_AddFlowLog(SYNODEX_Logger.LogLevel.WARNI, $"FlowLI: Failed. Cannot parse response\r\n");
                string strMsg = Application.Current.FindResource("UI_Message_FlowLogIn_Failed_Parse") as string;
                MT_Result_Failed(strMsg);
            }
            else if (strErrorCode.Equals(SYNODEX_AppConfig.ERRORCODE_FAILED_WriteFile)
                    || strErrorCode.Equals(SYNODEX_DeviceInfo.ERRORCODE_FAILED_WriteFile)
                    || strErrorCode.Equals(SYNODEX_UserInfo.ERRORCODE_FAILED_WriteFile)
                    || strErrorCode.Equals(SYNODEX_UserConfig.ERRORCODE_FAILED_WriteFile))
            {
                SYNODEX_Logger.LG_AddFlowLog(SYNODEX_Logger.LogLevel.WARNI, $"FlowLI: Failed. Cannot save file\r\n");
                string strMsg = Application.Current.FindResource("UI_Message_FlowLogIn_Failed_Write") as string;
                MT_Result_Failed(strMsg);
            }
            else if (strErrorCode.Equals(SYNODEX_Path.ERRORCODE_FAILED_CreateDir))
            {
                SYNODEX_Logger.LG_AddFlowLog(SYNODEX_Logger.LogLevel.WARNI, $"FlowLI: Failed. Cannot create directories\r\n");
                string strMsg = Application.Current.FindResource("UI_Message_FlowLogIn_Failed_CreateDir") as string;
                MT_Result_Failed(strMsg);
            }
            else if (strErrorCode.Equals(SYNODEX_UserInfo.ERRORCODE_FAILED_LogInRejected_AccountStatus))
            {
                SYNODEX_Logger.LG_AddFlowLog(SYNODEX_Logger.LogLevel.WARNI, $"FlowLI: Failed. Account not verified.\r\n");
                string strMsg = Application.Current.FindResource("UI_Message_FlowLogIn_Failed_LogInRejected_AccountStatus") as string;
                MT_Result_Failed(strMsg);
            }
            else if (strErrorCode.Equals(SYNODEX_UserInfo.ERRORCODE_Failed_LogInRejectedWithErrorMsg))
            {
                SYNODEX_Logger.LG_AddFlowLog(SYNODEX_Logger.LogLevel.WARNI, $"FlowLI: Failed. Special message.\r\n");
                string strMsg = string.Empty;
                MT_Result_Failed(strMsg);
            }
            else
            {
                SYNODEX_Logger.LG_AddFlowLog(SYNODEX_Logger.LogLevel.WARNI, $"FlowLI: Failed. Something wrong. Code={strErrorCode}\r\n");
                // The resource string is expected to hold a {0} placeholder for the error code.
                string strMsg = string.Format(Application.Current.FindResource("UI_Message_FlowLogIn_Failed_Other") as string
                                             , strErrorCode);
                MT_Result_Failed(strMsg);
            }


            // Idle must be set before the queue is processed, otherwise the dispatcher would see
            // this flow as still running. The AppStart flow queued on success starts from here.
            SYNODEX_FlowSequentialDispatcher.fnCurrentRunning = SYNODEX_FlowSequentialDispatcher.FlowName.Idle;
            SYNODEX_FlowSequentialDispatcher.FW_ProcessFlowQueue();


            SYNODEX_Logger.LG_AddEventLog(SYNODEX_Logger.LogLevel.INFOR, $"BgwEvent: FlowLI Done\r\n" + (booRaiseAnotherFlow ? string.Empty : "\r\n"));
        }

        /// <summary>
        /// Besides the optional message, it marks a fresh sign-in, fills in the member page, and
        /// queues AppStart.
        /// </summary>
        private void MT_Result_Ok(string strErrorMsg)
        {
            if (booNeedReportWhenOk && strErrorMsg != string.Empty)
            {
                // Timers are paused while the modal box is open so that no timed flow starts
                // behind it.
                SYNODEX_Timer.DT_PauseAllTimer();
                SYNODEX_Logger.LG_AddFlowLog(SYNODEX_Logger.LogLevel.INFOR, $"FlowLI: Open Msg\r\n");
                MessageBox.Show(Application.Current.MainWindow, strErrorMsg
                                        , SYNODEX_Parameter.MSGBOX_Title
                                        , MessageBoxButton.OK
                                        , MessageBoxImage.Asterisk);
                SYNODEX_Logger.LG_AddFlowLog(SYNODEX_Logger.LogLevel.INFOR, $"FlowLI: Close Msg\r\n");
                SYNODEX_Timer.DT_ResumeAllTimer();
            }


            SYNODEX_Parameter.booJustLoggedIn = true;

            App.wdMainWindow.UI_ResetLogInLayout();

            App.wdMainWindow.UI_MainWindow_BodyArea_MemberPage_InfoList_ContactItem_ValueTextBlock_Draw();

            App.wdMainWindow.UI_MainWindow_BodyArea_MemberPage_InfoList_DeviceNicknameItem_ValueTextBlock.Text = SYNODEX_UserInfo.strDeviceNickName;
            App.wdMainWindow.UI_MainWindow_BodyArea_MemberPage_InfoList_AccountItem_ValueTextBlock.Text = SYNODEX_UserInfo.strMemberEm;

            string strStatus = SYNODEX_FlowSequentialDispatcher.FW_GetStatus();
            SYNODEX_Logger.LG_AddFlowLog(SYNODEX_Logger.LogLevel.INFOR, $"FlowLI: Raise FlowST,\t{strStatus}");
            // Read by the final log line, which leaves out its blank separator because the queued
            // flow continues the log.
            booRaiseAnotherFlow = true;
            SYNODEX_FlowSequentialDispatcher.flowQueue.Add(new SYNODEX_FlowSequentialDispatcher.FlowQueueItem(SYNODEX_FlowSequentialDispatcher.FlowName.AppStart));
        }

        /// <summary>
        /// Re-enables OK and clears the password box so the user can retry. This also runs when no
        /// message is shown.
        /// </summary>
        private void MT_Result_Failed(string strErrorMsg)
        {
            if (booNeedReportWhenFailed && strErrorMsg != string.Empty)
            {
                SYNODEX_Timer.DT_PauseAllTimer();
                SYNODEX_Logger.LG_AddFlowLog(SYNODEX_Logger.LogLevel.INFOR, $"FlowLI: Open Msg\r\n");
                MessageBox.Show(Application.Current.MainWindow, strErrorMsg
                                        , SYNODEX_Parameter.MSGBOX_Title
                                        , MessageBoxButton.OK
                                        , MessageBoxImage.Exclamation);
                SYNODEX_Logger.LG_AddFlowLog(SYNODEX_Logger.LogLevel.INFOR, $"FlowLI: Close Msg\r\n");
                SYNODEX_Timer.DT_ResumeAllTimer();
            }


            App.wdMainWindow.UI_LogInLayout_BodyArea_OkButton.IsEnabled = true;
            App.wdMainWindow.UI_LogInLayout_BodyArea_Password_ValueTextBox.Password = string.Empty;
        }
    }
}
