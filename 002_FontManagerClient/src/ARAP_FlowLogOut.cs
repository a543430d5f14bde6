/*
 * Runs the log-out flow. MT_RunFlow marks LogOut as the running flow, stops the timers, shows the
 * goodbye layout and starts a new BackgroundWorker on each call. The worker unloads every loaded
 * font, broadcasts the font change, logs the user out and then saves the app config and device
 * info, reporting progress that EV_BgwWorker_ProgressChanged shows in the goodbye layout. Only a
 * failed save ends the worker early. The final strErrorCode chooses between MT_Result_Ok and
 * MT_Result_Failed, and both switch to the log-in layout; the completion handler then closes
 * balloons and secondary windows and returns control to the sequential dispatcher.
 */
using System;
using System.Windows;
using System.ComponentModel;
using System.Threading;

namespace FontManagerClient
{
    class ARAP_FlowLogOut
    {
        /// <summary>
        /// A non-empty strMsg turns on both report flags in MT_RunFlow and replaces the success
        /// text in MT_Result_Ok. A null or empty value keeps both result dialogs silent.
        /// </summary>
        public string strMsg { get; set; } // Report result if not empty, i.e. needed when idle timeout, always finish with thin layout. No mater if it's ok or failed
        bool booNeedReportWhenOk { get; set; }
        bool booNeedReportWhenFailed { get; set; }

        #region Public method
        /// <summary>
        /// Must run on the UI thread because it touches WPF controls of the main window before the
        /// worker starts. A new worker and new handler wiring are created on every call.
        /// </summary>
        public void MT_RunFlow(string strMsgI) // public because sometimes Main thread run FlowLO to clear loaded fonts
        {
            // 1. Pre-flow
            ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, string.Format("FlowLO: Start\r\n"));

            // 1.1. Do not accept fnLogIn while FlowLO is executed. It cannot be de/activated neither.
            ARAP_FlowSequentialDispatcher.fnCurrentRunning = ARAP_FlowSequentialDispatcher.FlowName.LogOut;

            // 1.2. Stop all timers to prevent unexpected triggering
            ARAP_Timer.DT_StopAllTimer();
            ARAP_Timer.DT_StopTimer(ARAP_Timer.dTimerSlowReDownload);
            ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, string.Format("FlowLO: Stop Timers\r\n"));

            // 1.3. Show NotifyIcon, then show GoodbyeLayout
            App.wdMainWindow.MainWindow_NotifyIcon.Visible = true;
            string strStatus = App.wdMainWindow.FindResource("UI_GoodbyeLayout_LeftArea_ProgressJob_LogOutStr") as string;
            App.wdMainWindow.UI_ShowGoodbyeLayout(strStatus);
            ARAP_Logger.LG_AddEventLogN(ARAP_Logger.LogLevel.INFOR, 1, "FlowLO: Show GoodbyeLayout\r\n");

            // 1.4. Setup params
            strMsg = strMsgI;
            // Both flags follow strMsg. For example, MT_RunFlow("") or MT_RunFlow(null) leaves
            // both false, so neither result shows a box, while any non-empty text makes both true.
            booNeedReportWhenOk = !string.IsNullOrEmpty(strMsg) ? true : false;
            booNeedReportWhenFailed = !string.IsNullOrEmpty(strMsg) ? true : false;

            // 2. BGW for running the flow, the task running inside the flow.
            bgwWorker = new BackgroundWorker();
            bgwWorker.WorkerReportsProgress = true;
            bgwWorker.WorkerSupportsCancellation = false; // always finish
            bgwWorker.DoWork += BGW_Worker_DoWork;
            bgwWorker.ProgressChanged += EV_BgwWorker_ProgressChanged;
            bgwWorker.RunWorkerCompleted += EV_BgwWorker_RunWorkerCompleted;
            ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, string.Format("FlowLO: Launching BGW\r\n"));
            bgwWorker.RunWorkerAsync();
            // -> BGW_Worker
        }
        #endregion

        #region Private method
        /// <summary>
        /// Runs on a thread-pool thread and reaches the UI only through ReportProgress. Each step
        /// overwrites strErrorCode, so only the last code written reaches the completion handler.
        /// </summary>
        private void BGW_Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // For word break and culture
            // WHY: Some events like state change can change the culture.
            Thread.CurrentThread.CurrentUICulture = ARAP_Parameter.ciAppCulture;
            Thread.CurrentThread.CurrentCulture = ARAP_Parameter.ciAppCulture;

            // Start
            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, string.Format("BgwLO: Start\r\n"));
            bgwWorker.ReportProgress(PROGRESS_Start);

            // 1. Unload fonts
            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, string.Format("BgwLO: Unload using fonts: {0} font(s) need to be unloaded\r\n", ARAP_DataUsage.arDataUsage.loaded_font.Count.ToString()));
            bgwWorker.ReportProgress(PROGRESS_UnloadFontStart);
            // To report progress per file unloading
            double dblReportProgressBase = PROGRESS_UnloadFontStart;
            double dblReportProgressScale = PROGRESS_UnloadFontDone - PROGRESS_UnloadFontStart;
            for (int _count = 0; _count < ARAP_DataUsage.arDataUsage.loaded_font.Count; _count++)
            {
                string strFontName = ARAP_DataUsage.arDataUsage.loaded_font[_count];

                // Unload MUST be done before removing loaded data, because fonts and font groups are cross checked
                strErrorCode = ARAP_FontLoader.LD_LoadFont(strFontName, ARAP_FontLoader.LoadAction.Unload, ARAP_DataAuth.CONSTANT_AUTHMODE_None);
                if (strErrorCode == ARAP_FontLoader.ERRORCODE_OK)
                {
                    ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, string.Format("BgwLO: Unload font {0}: OK\r\n", strFontName));
                }
                else if (strErrorCode == ARAP_FontLoader.ERRORCODE_FAILED_NeedDownload)
                {
                    // Call for downloading
                    ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.WARNI, string.Format("BgwLO: Unload font {0}: File not found. Send to FDC queue\r\n", strFontName));
                    // When a font's file is missing, the font is queued for the download
                    // dispatcher with the Unload action, and the loop continues with the next font
                    // instead of stopping.
                    ARAP_FlowDownloadFontDispatcher.FDC_AddJobIntoQueue(strFontName, ARAP_FontLoader.LoadAction.Unload, false);
                }
                else
                {
                    // This font maybe was not loaded, or The font was not registered
                    ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.ERROR, string.Format("BgwLO: Unload font {0}: Can not load/unload font. Code={1}\r\n", strFontName, strErrorCode));
                }
                // Fonts are spread over 1..90 using the index before it increments. With 4 fonts
                // the passes report 1, 23, 45 and 67 (1 + 0.75*89 = 67.75, truncated), and the
                // step to 90 comes from the report after the loop. With no loaded fonts the loop
                // body never runs, so the division is never reached.
                int intPercentageCompleted = (int) ((double) _count / (double) ARAP_DataUsage.arDataUsage.loaded_font.Count * (dblReportProgressScale) + dblReportProgressBase);
                bgwWorker.ReportProgress(intPercentageCompleted);
            }
            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, string.Format("BgwLO: Unload using fonts: Done\r\n"));
            bgwWorker.ReportProgress(PROGRESS_UnloadFontDone);

            // 2. Broadcast \\ The fonts are unloaded
            strErrorCode = ARAP_FontLoader.LD_BroadcastFontChangedMessage();
            // A failed broadcast is only logged, and the next step overwrites its code.
            if (strErrorCode != ARAP_FontLoader.ERRORCODE_OK)
            {
                ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.WARNI, string.Format("BgwLO: Broadcast: Failed. Code={0}\r\n", strErrorCode));
                // Do not stop flow
            }
            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, string.Format("BgwLO: Broadcast: Done\r\n"));
            bgwWorker.ReportProgress(PROGRESS_Broadcast);

            // 3. Log out \\ To clear the flag of "LoggedIn"
            strErrorCode = ARAP_UserInfo.UI_UserLogOut();
            // A failed server-side log out is also only logged. AC_Save always overwrites its
            // code, so it never decides the flow result.
            if (strErrorCode != ARAP_UserInfo.ERRORCODE_OK)
            {
                ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.WARNI, string.Format("BgwLO: Server-side log out: Failed\r\n"));
                // Do not stop flow
            }
            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, string.Format("BgwLO: Server-side log out: Done\r\n"));
            bgwWorker.ReportProgress(PROGRESS_LogOut);

            // 4.1. AC >> File system
            strErrorCode = ARAP_AppConfig.AC_Save();
            if (strErrorCode != ARAP_AppConfig.ERRORCODE_OK)
            {
                // Returning here skips the DI save and leaves the AppConfig failure code in
                // strErrorCode for the completion handler. The progress bar stays at the last
                // value reported.
                return;
            }
            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, string.Format("BgwLO: AC saved\r\n"));
            bgwWorker.ReportProgress(PROGRESS_AcSaved);

            // 4.3. DI >> File system
            strErrorCode = ARAP_DeviceInfo.DI_Save();
            if (strErrorCode != ARAP_DeviceInfo.ERRORCODE_OK)
            {
                // Same early exit for the device info save, leaving its failure code as the
                // result.
                return;
            }
            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, string.Format("BgwLO: DI saved\r\n"));
            bgwWorker.ReportProgress(PROGRESS_DiSaved);

            // Result
            strErrorCode = ARAP_FlowLogOut.ERRORCODE_OK;

            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, string.Format("BgwLO: Done\r\n"));
            bgwWorker.ReportProgress(PROGRESS_Complete);
            // <- EV_BgwWorker_RunWorkerCompleted
        }

        /// <summary>
        /// Raised on the UI thread. Clamping keeps both the label and the bar within 0..100, so a
        /// report of 105 would show 100.
        /// </summary>
        private void EV_BgwWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            //Ensure in [0%, 100%]
            int intProgressValue = Math.Max(0, Math.Min(100, e.ProgressPercentage));

            App.wdMainWindow.UI_GoodbyeLayout_LeftArea_ProgressNum.Content = intProgressValue.ToString();
            App.wdMainWindow.UI_GoodbyeLayout_LeftArea_ProgressBar.Value = intProgressValue;
        }

        /// <summary>
        /// Runs after DoWork on the context captured at RunWorkerAsync. Every branch calls a result
        /// method that shows the log-in layout, so the layout switch happens whatever the code is.
        /// </summary>
        private void EV_BgwWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, string.Format("BgwEvent: FlowLO Completing\r\n"));

            if (strErrorCode.Equals(ERRORCODE_OK))
            {
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, string.Format("FlowLO: OK\r\n"));
                string strErrorMsg = Application.Current.FindResource("UI_Message_FlowLogOut_Ok") as string;
                MT_Result_Ok(strErrorMsg);
            }
            else if (strErrorCode.Equals(ARAP_UserInfo.ERRORCODE_FAILED_NetworkConnection))
            {
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, string.Format("FlowLO: Failed. Cannot connect server\r\n"));
                string strErrorMsg = Application.Current.FindResource("UI_Message_FlowLogOut_Failed_Network") as string;
                MT_Result_Failed(strErrorMsg);
            }
            else if (strErrorCode.Equals(ARAP_UserInfo.ERRORCODE_FAILED_LogInRejected))
            {
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, string.Format("FlowLO: Failed. Wrong id or password\r\n"));
                string strErrorMsg = Application.Current.FindResource("UI_Message_FlowLogOut_Failed_LogInRejected") as string;
                MT_Result_Failed(strErrorMsg);
            }
            else if (strErrorCode.Equals(ARAP_UserInfo.ERRORCODE_FAILED_ServerRejected))
            {
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, string.Format("FlowLO: Failed. Server rejected\r\n"));
                string strErrorMsg = Application.Current.FindResource("UI_Message_FlowLogOut_Failed_ServerRejected") as string;
                MT_Result_Failed(strErrorMsg);
            }
            else if (strErrorCode.Equals(ARAP_UserInfo.ERRORCODE_FAILED_ParseData))
            {
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, string.Format("FlowLO: Failed. Cannot parse response\r\n"));
                string strErrorMsg = Application.Current.FindResource("UI_Message_FlowLogOut_Failed_Parse") as string;
                MT_Result_Failed(strErrorMsg);
            }
            else if (strErrorCode.Equals(ARAP_UserInfo.ERRORCODE_FAILED_WriteFile))
            {
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, string.Format("FlowLO: Failed. Cannot save file\r\n"));
                string strErrorMsg = Application.Current.FindResource("UI_Message_FlowLogOut_Failed_Write") as string;
                MT_Result_Failed(strErrorMsg);
            }
            else
            {
                // Codes that match no branch end here, with the code inserted as {0} into the
                // Failed_Other text. A code left by an early AppConfig or DeviceInfo return is
                // checked against the branches above in the same way.
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, string.Format("FlowLO: Failed. Something wrong. Code={0}\r\n", strErrorCode));
                string strErrorMsg = string.Format(Application.Current.FindResource("UI_Message_FlowLogOut_Failed_Other") as string, strErrorCode);
                MT_Result_Failed(strErrorMsg);
            }

            // Close balloons and previous on-screen windows
            while (ARAP_Balloon.bwListBalloonWindow.Count > 0)
            {
                ARAP_Balloon.bwListBalloonWindow[0].BW_CloseWindow();
                ARAP_Balloon.bwListBalloonWindow.RemoveAt(0);
            }
            if (App.wdMessageWindow != null) App.wdMessageWindow.Close();
            if (App.wdPgShareWindow != null) App.wdPgShareWindow.Close();
            if (App.wdPgImportWindow != null) App.wdPgImportWindow.Close();
            // Resetting to Idle is the last state change before FW_ProcessFlowQueue, and it
            // happens after all log-out windows are closed.
            ARAP_FlowSequentialDispatcher.fnCurrentRunning = ARAP_FlowSequentialDispatcher.FlowName.Idle; // To resume the queue control
            ARAP_FlowSequentialDispatcher.FW_ProcessFlowQueue();

            // Whether a blank line is appended depends on booRaiseAnotherFlow, which starts false.
            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "BgwEvent: FlowLO Done\r\n" + (!booRaiseAnotherFlow ? "\r\n" : string.Empty));
        }

        /// <summary>
        /// Shows the box only when it is enabled and the text is not empty. A non-empty strMsg
        /// replaces the resource text. Timers are not paused here because MT_RunFlow already
        /// stopped them.
        /// </summary>
        private void MT_Result_Ok(string strErrorMsg)
        {
            if (booNeedReportWhenOk && strErrorMsg != string.Empty)
            {
                if (!string.IsNullOrEmpty(strMsg)) strErrorMsg = strMsg;
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, "FlowLO: Open Msg\r\n");
                MessageBox.Show(Application.Current.MainWindow, strErrorMsg, ARAP_Parameter.MSGBOX_Title, MessageBoxButton.OK, MessageBoxImage.Information);
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, "FlowLO: Close Msg\r\n");
            }

            App.wdMainWindow.UI_ShowLogInLayout();
            ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, string.Format("FlowLO: Show LogInLayout\r\n"));
            App.wdMainWindow.UI_LogInLayout_BodyArea_Email_ValueTextBox.Focus();
        }
        /// <summary>
        /// A failure keeps the resource text even when strMsg is set, and it still returns to the
        /// log-in layout.
        /// </summary>
        private void MT_Result_Failed(string strErrorMsg)
        {
            if (booNeedReportWhenFailed && strErrorMsg != string.Empty)
            {
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, "FlowLO: Open Msg\r\n");
                MessageBox.Show(Application.Current.MainWindow, strErrorMsg, ARAP_Parameter.MSGBOX_Title, MessageBoxButton.OK, MessageBoxImage.Warning);
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, "FlowLO: Close Msg\r\n");
            }

            App.wdMainWindow.UI_ShowLogInLayout();
            ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, string.Format("FlowLO: Show LogInLayout\r\n"));
            App.wdMainWindow.UI_LogInLayout_BodyArea_Email_ValueTextBox.Focus();
        }
        #endregion

        #region Private variable
        /// <summary>
        /// Starts empty and is overwritten by each worker step. Because RunWorkerCompleted runs
        /// after DoWork returns, the handler sees the last value written.
        /// </summary>
        private string strErrorCode = string.Empty;
        private BackgroundWorker bgwWorker;
        private bool booRaiseAnotherFlow { get; set; }
        #endregion
        #region Constant variable
        public static readonly string ERRORCODE_OK = "FLOW_LogOut_0";
        /// <summary>
        /// Progress checkpoints in percent, rising in the order the worker steps run. The font loop
        /// fills the range between PROGRESS_UnloadFontStart and PROGRESS_UnloadFontDone.
        /// </summary>
        public static readonly int PROGRESS_Start = 0;
        public static readonly int PROGRESS_UnloadFontStart = 1;
        public static readonly int PROGRESS_UnloadFontDone = 90;
        public static readonly int PROGRESS_Broadcast = 91;
        public static readonly int PROGRESS_LogOut = 93;
        public static readonly int PROGRESS_AcSaved = 95;
        public static readonly int PROGRESS_DiSaved = 97;
        public static readonly int PROGRESS_Complete = 100;
        #endregion
    }
}
