/*
 * Runs the log-in sequence on a BackgroundWorker and then updates the main window with the
 * outcome. MT_RunFlow marks the dispatcher as running LogIn, stores the credentials on the
 * instance and starts the worker. BGW_Worker_DoWork loads the app config, logs in, sets the user
 * directory, and saves the app config, device info and user info. It stops at the first step that
 * returns anything other than that step's OK code, and leaves that code in strErrorCode. The
 * completion handler maps strErrorCode to a localized message and calls MT_Result_Ok or
 * MT_Result_Failed. It then sets the dispatcher to Idle and lets it process its queue, where
 * success has already added an AppStart flow.
 */
using System;
using System.Windows;
using System.ComponentModel;
using System.Threading;

namespace FontManagerClient
{
    class ARAP_FlowLogIn
    {        
        /// <summary>
        /// Written to strErrorCode only after every worker step has passed; the completion handler
        /// compares against it to choose the success branch.
        /// </summary>
        public static readonly string ERRORCODE_OK = "FLOW_LogIn_0";    
        public string strMemberEm { get; set; }
        public string strMemberPwEnaB64 { get; set; }
        public string strDeviceNickName { get; set; }
        BackgroundWorker bgwWorker;
        /// <summary>
        /// Together with booNeedReportWhenFailed, this decides whether the result methods show a
        /// message box; MT_RunFlow makes success silent and failures visible.
        /// </summary>
        private bool booNeedReportWhenOk { get; set; }
        private bool booNeedReportWhenFailed { get; set; }
        /// <summary>
        /// Set by the worker thread and read by the completion handler; it can hold an error code
        /// from ARAP_UserInfo, ARAP_Path, ARAP_AppConfig or ARAP_DeviceInfo, or this class's own OK
        /// code.
        /// </summary>
        private string strErrorCode = string.Empty;
        /// <summary>
        /// Set only by MT_Result_Ok when it queues AppStart; it decides whether the final event log
        /// line ends with an extra blank line.
        /// </summary>
        private bool booRaiseAnotherFlow;

        public void MT_RunFlow(string strMemberEmI
                              , string strMemberPwEnaB64I
                              , string strDeviceNickNameI)
        {
            ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, $"FlowLI: Start\r\n");

            // Set before the worker starts, so the dispatcher sees LogIn as the running flow until
            // the completion handler sets Idle.
            ARAP_FlowSequentialDispatcher.fnCurrentRunning = ARAP_FlowSequentialDispatcher.FlowName.LogIn;

            strMemberEm = strMemberEmI;
            strMemberPwEnaB64 = strMemberPwEnaB64I;
            strDeviceNickName = strDeviceNickNameI;

            // Success shows no box, because MT_Result_Ok only shows one when this is true;
            // failures show their localized message.
            booNeedReportWhenOk = false;
            booNeedReportWhenFailed = true;

            // A fresh worker is built on each run, and its handlers are bound to this instance so
            // they share strErrorCode and the credential properties.
            bgwWorker = new BackgroundWorker();
            bgwWorker.WorkerReportsProgress = false;
            bgwWorker.WorkerSupportsCancellation = false;
            bgwWorker.DoWork += this.BGW_Worker_DoWork;
            bgwWorker.RunWorkerCompleted += this.EV_BgwWorker_RunWorkerCompleted;

            ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, $"FlowLI: Launching BGW\r\n");
            bgwWorker.RunWorkerAsync();
        }

        private void BGW_Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Gives the worker thread the app's culture, so culture-sensitive work in the steps
            // below matches the UI thread.
            Thread.CurrentThread.CurrentUICulture = ARAP_Parameter.ciAppCulture;
            Thread.CurrentThread.CurrentCulture = ARAP_Parameter.ciAppCulture;
            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, $"BgwLI: Start\r\n");


            // The app config is loaded before the server call, ahead of the AC_Save below.
            ARAP_Import.IM_LoadAppConfig();

            // Each step returns early on a non-OK code and leaves that code for the completion
            // handler. For example, a LogInRejected code from UI_UserLogIn skips every save and
            // selects the "wrong id or password" branch.
            strErrorCode = ARAP_UserInfo.UI_UserLogIn(strMemberEm, strMemberPwEnaB64, strDeviceNickName);
            if(strErrorCode != ARAP_UserInfo.ERRORCODE_OK)
            {
                return;
            }

            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, $"BgwLI: Logged in\r\n");

            // Uses the e-mail held on ARAP_UserInfo, not this instance's strMemberEm, and the same
            // value is passed to UI_Save below.
            strErrorCode = ARAP_Path.PA_SetCurrentUserDir(ARAP_UserInfo.strMemberEm);
            if (strErrorCode != ARAP_Path.ERRORCODE_OK)
            {
                return;
            }
            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, $"BgwLI: Path updated\r\n");

            // The three saves run in a fixed order: app config, device info, user info. Any write
            // failure stops the rest and lands in the shared write-file branch.
            strErrorCode = ARAP_AppConfig.AC_Save();
            if (strErrorCode != ARAP_AppConfig.ERRORCODE_OK)
            {
                return;
            }
            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, $"BgwLI: AC saved\r\n");

            strErrorCode = ARAP_DeviceInfo.DI_Save();
            if (strErrorCode != ARAP_DeviceInfo.ERRORCODE_OK)
            {
                return;
            }
            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, $"BgwLI: DI saved\r\n");

            strErrorCode = ARAP_UserInfo.UI_Save(ARAP_UserInfo.strMemberEm);
            if (strErrorCode != ARAP_UserInfo.ERRORCODE_OK)
            {
                return;
            }
            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, $"BgwLI: UI saved\r\n");


            // Reached only when every step above passed, which replaces the last step's own OK
            // code with the flow's OK code.
            strErrorCode = ERRORCODE_OK;
            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, $"BgwLI: Done\r\n");
        }

        private void EV_BgwWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, $"BgwEvent: FlowLI Completing\r\n");

            // A server-supplied error text is shown in its own modal window with its link,
            // whatever the result code is, and before the result branches run.
            if (!string.IsNullOrEmpty(ARAP_UserInfo.strServerMsgError))
            {
                App.wdMessageWindow = new OBVERO_MessageOkLinkWindow(ARAP_UserInfo.strServerMsgError
                                                                    , ARAP_UserInfo.strServerMsgLink
                                                                    , App.wdMainWindow.FindResource("UI_MessageOkLinkWindow_LinkButton_TransferStr") as string
                                                                    , string.Empty);
                App.wdMessageWindow.Owner = App.wdMainWindow;
                App.wdMessageWindow.ShowDialog();
            }

            // Each branch logs, picks a localized resource string and hands it to MT_Result_Ok or
            // MT_Result_Failed; any code not listed falls to the last branch.
            if (strErrorCode.Equals(ERRORCODE_OK))
            {
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, $"FlowLI: OK\r\n");
                string strMsg = Application.Current.FindResource("UI_Message_FlowLogIn_Ok") as string;
                MT_Result_Ok(strMsg);
            }
            else if (strErrorCode.Equals(ARAP_UserInfo.ERRORCODE_FAILED_NetworkConnection))
            {
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, $"FlowLI: Failed. Cannot connect server\r\n");
                string strMsg = Application.Current.FindResource("UI_Message_FlowLogIn_Failed_Network") as string;
                MT_Result_Failed(strMsg);
            }
            else if (strErrorCode.Equals(ARAP_UserInfo.ERRORCODE_FAILED_LogInRejected))
            {
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, $"FlowLI: Failed. Wrong id or password\r\n");
                string strMsg = Application.Current.FindResource("UI_Message_FlowLogIn_Failed_LogInRejected") as string;
                MT_Result_Failed(strMsg);
            }
            else if (strErrorCode.Equals(ARAP_UserInfo.ERRORCODE_FAILED_ServerRejected))
            {
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, $"FlowLI: Failed. Server rejected\r\n");
                string strMsg = Application.Current.FindResource("UI_Message_FlowLogIn_Failed_ServerRejected") as string;
                MT_Result_Failed(strMsg);
            }
            else if (strErrorCode.Equals(ARAP_UserInfo.ERRORCODE_FAILED_ParseData))
            {
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, $"FlowLI: Failed. Cannot parse response\r\n");
                string strMsg = Application.Current.FindResource("UI_Message_FlowLogIn_Failed_Parse") as string;
                MT_Result_Failed(strMsg);
            }
            else if (strErrorCode.Equals(ARAP_AppConfig.ERRORCODE_FAILED_WriteFile)
                    || strErrorCode.Equals(ARAP_DeviceInfo.ERRORCODE_FAILED_WriteFile)
                    || strErrorCode.Equals(ARAP_UserInfo.ERRORCODE_FAILED_WriteFile)
                    || strErrorCode.Equals(ARAP_UserConfig.ERRORCODE_FAILED_WriteFile))
            {
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, $"FlowLI: Failed. Cannot save file\r\n");
                string strMsg = Application.Current.FindResource("UI_Message_FlowLogIn_Failed_Write") as string;
                MT_Result_Failed(strMsg);
            }
            else if (strErrorCode.Equals(ARAP_Path.ERRORCODE_FAILED_CreateDir))
            {
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, $"FlowLI: Failed. Cannot create directories\r\n");
                string strMsg = Application.Current.FindResource("UI_Message_FlowLogIn_Failed_CreateDir") as string;
                MT_Result_Failed(strMsg);
            }
            else if (strErrorCode.Equals(ARAP_UserInfo.ERRORCODE_FAILED_LogInRejected_AccountStatus))
            {
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, $"FlowLI: Failed. Account not verified.\r\n");
                string strMsg = Application.Current.FindResource("UI_Message_FlowLogIn_Failed_LogInRejected_AccountStatus") as string;
                MT_Result_Failed(strMsg);
            }
            else if (strErrorCode.Equals(ARAP_UserInfo.ERRORCODE_Failed_LogInRejectedWithErrorMsg))
            {
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, $"FlowLI: Failed. Special message.\r\n");
                // Passing an empty message makes MT_Result_Failed skip its message box, but it
                // still re-enables the OK button and clears the password.
                string strMsg = string.Empty;
                MT_Result_Failed(strMsg);
            }
            else
            {
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, $"FlowLI: Failed. Something wrong. Code={strErrorCode}\r\n");
                // The resource string is used as a format string with strErrorCode as its
                // argument, so the user sees the raw code.
                string strMsg = string.Format(Application.Current.FindResource("UI_Message_FlowLogIn_Failed_Other") as string
                                             , strErrorCode);
                MT_Result_Failed(strMsg);
            }


            // Idle is set before FW_ProcessFlowQueue, so LogIn is no longer marked as running when
            // the dispatcher takes the next queued item, such as the AppStart added by
            // MT_Result_Ok.
            ARAP_FlowSequentialDispatcher.fnCurrentRunning = ARAP_FlowSequentialDispatcher.FlowName.Idle;
            ARAP_FlowSequentialDispatcher.FW_ProcessFlowQueue();


            // The extra line break is added only when no follow-up flow was queued.
            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, $"BgwEvent: FlowLI Done\r\n" + (booRaiseAnotherFlow ? string.Empty : "\r\n"));
        }

        private void MT_Result_Ok(string strErrorMsg)
        {
            if (booNeedReportWhenOk && strErrorMsg != string.Empty)
            {
                // Timers are paused while the modal box is open and resumed once it closes.
                ARAP_Timer.DT_PauseAllTimer();
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, $"FlowLI: Open Msg\r\n");
                MessageBox.Show(Application.Current.MainWindow, strErrorMsg
                                        , ARAP_Parameter.MSGBOX_Title
                                        , MessageBoxButton.OK
                                        , MessageBoxImage.Asterisk);
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, $"FlowLI: Close Msg\r\n");
                ARAP_Timer.DT_ResumeAllTimer();
            }


            // Records the fresh log-in in shared parameters for code that runs later.
            ARAP_Parameter.booJustLoggedIn = true;

            App.wdMainWindow.UI_ResetLogInLayout();

            App.wdMainWindow.UI_MainWindow_BodyArea_MemberPage_InfoList_ContactItem_ValueTextBlock_Draw();

            // The member page shows the nickname and e-mail held on ARAP_UserInfo, not the values
            // passed to MT_RunFlow.
            App.wdMainWindow.UI_MainWindow_BodyArea_MemberPage_InfoList_DeviceNicknameItem_ValueTextBlock.Text = ARAP_UserInfo.strDeviceNickName;
            App.wdMainWindow.UI_MainWindow_BodyArea_MemberPage_InfoList_AccountItem_ValueTextBlock.Text = ARAP_UserInfo.strMemberEm;

            string strStatus = ARAP_FlowSequentialDispatcher.FW_GetStatus();
            ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, $"FlowLI: Raise FlowST,\t{strStatus}");
            booRaiseAnotherFlow = true;
            // AppStart is only queued here; it runs when the completion handler calls
            // FW_ProcessFlowQueue after setting Idle.
            ARAP_FlowSequentialDispatcher.flowQueue.Add(new ARAP_FlowSequentialDispatcher.FlowQueueItem(ARAP_FlowSequentialDispatcher.FlowName.AppStart));
        }

        private void MT_Result_Failed(string strErrorMsg)
        {
            if (booNeedReportWhenFailed && strErrorMsg != string.Empty)
            {
                ARAP_Timer.DT_PauseAllTimer();
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, $"FlowLI: Open Msg\r\n");
                MessageBox.Show(Application.Current.MainWindow, strErrorMsg
                                        , ARAP_Parameter.MSGBOX_Title
                                        , MessageBoxButton.OK
                                        , MessageBoxImage.Exclamation);
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, $"FlowLI: Close Msg\r\n");
                ARAP_Timer.DT_ResumeAllTimer();
            }


            // The login form is made usable again with an empty password field, so the user can
            // retry.
            App.wdMainWindow.UI_LogInLayout_BodyArea_OkButton.IsEnabled = true;
            App.wdMainWindow.UI_LogInLayout_BodyArea_Password_ValueTextBox.Password = string.Empty;
        }
    }
}
