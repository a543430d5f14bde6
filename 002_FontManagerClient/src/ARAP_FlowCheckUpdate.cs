/*
 * Runs the check-update flow. MT_RunFlow masks the order and font-list areas, stores the caller's
 * options and starts a BackgroundWorker. Its DoWork refreshes version info, then the next-check
 * setting, then the device's connection time, one-way time and saved data, and stops at the first
 * step that does not return OK. The completed handler reads the resulting code on the UI thread.
 * It first shows or refreshes any server message under a cool-down, then offers an update and
 * queues data flows on success, or only reports, or queues a log-out. Finally it unmasks the pages
 * and hands control back to the sequential dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace FontManagerClient
{
    /// <summary>
    /// One instance carries one run: the report flags, target page and ignore-version option set in
    /// MT_RunFlow are read later by the result methods on the UI thread, after the worker has
    /// finished.
    /// </summary>
    class ARAP_FlowCheckUpdate
    {
        /********/
        /*      */
        /* BGW  */
        /*      */
        /********/

        #region [Background-works]

        public static readonly string ERRORCODE_OK = "FLOW_CheckUpdate_0";
        /// <summary>
        /// Written by DoWork on the worker thread and read by the completed handler; it holds
        /// ERRORCODE_OK only when every step succeeded, otherwise the code returned by the step
        /// that failed.
        /// </summary>
        String strErrorCode = String.Empty;

        /// <summary>
        /// A fresh worker is created and wired on each MT_RunFlow call, so its handlers are
        /// attached exactly once.
        /// </summary>
        System.ComponentModel.BackgroundWorker bgwWorker;                          // BGW 宣告

        #endregion

        /*********/
        /*       */
        /* MANU  */
        /*       */
        /*********/

        #region [Run-manually]

        /// <summary>
        /// For Code - Run this flow
        /// </summary>
        public void MT_RunFlow(Boolean booReportResultN, NextDisplayPage emNextDisplayPage, Boolean booIgnoreVersionN)
        {
            // Both report flags take booReportResultN, so one argument controls the boxes on
            // success and on failure; booIgnoreVersionN forces the three data flows to be queued
            // even when versions match.
            ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, $"FlowCU: Start\r\n");

            /* Surely No update need to be post - no need to lock */
            ARAP_FlowSequentialDispatcher.fnCurrentRunning = ARAP_FlowSequentialDispatcher.FlowName.CheckUpdate;
            // The masks and the wait cursor stay up until the completed handler hides them, after
            // the result has been dispatched.
            App.wdMainWindow.UI_MainWindow_BodyArea_OrderPage_TopMask.Visibility = System.Windows.Visibility.Visible;
            App.wdMainWindow.UI_MainWindow_BodyArea_FontPage_FontList_TopMask.Visibility = System.Windows.Visibility.Visible;
            App.wdMainWindow.Cursor = System.Windows.Input.Cursors.Wait;

            booNeedReportWhenOk = booReportResultN;
            booNeedReportWhenFailed = booReportResultN;
            emNextPage = emNextDisplayPage;
            booIgnoreVersion = booIgnoreVersionN;

            /* BGW initialize */
            bgwWorker = new System.ComponentModel.BackgroundWorker();
            // No progress or cancellation: once started, the worker runs every step to completion
            // or up to the first failed step.
            bgwWorker.WorkerReportsProgress = false;
            bgwWorker.WorkerSupportsCancellation = false;

            bgwWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(BGW_Worker_DoWork);
            bgwWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(EV_BgwWorker_RunWorkerCompleted);

            ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, $"FlowCU: Launching BGW\r\n");
            // RunWorkerAsync returns at once; DoWork runs on a pool thread and RunWorkerCompleted
            // is raised back on the UI thread, where the window and masks can be touched.
            bgwWorker.RunWorkerAsync();    // Launch BGW
        }

        #endregion

        /********/
        /*      */
        /* BGW  */
        /*      */
        /********/

        #region [Background]

        private void BGW_Worker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            /* Setting CurrentUICulture and CurrentCulture */
            System.Threading.Thread.CurrentThread.CurrentUICulture = ARAP_Parameter.ciAppCulture;
            // The pool thread is given ARAP_Parameter.ciAppCulture so formatting and resource
            // lookups made by the info modules on this thread use the app culture rather than the
            // thread's default.
            System.Threading.Thread.CurrentThread.CurrentCulture = ARAP_Parameter.ciAppCulture;

            /* BGW preparation */
            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, $"BgwCU: Start. Getting information\r\n");

            /****************/
            /*              */
            /* Get ver info */
            /*              */
            /****************/

            /* Get VersionInfo */
            {
                // On any non-OK code the method returns and that code stays in strErrorCode, so
                // later steps are skipped; a failure here leaves user and device info untouched.
                strErrorCode = ARAP_VersionInfo.VI_CheckUpdate();

                if (strErrorCode != ARAP_VersionInfo.ERRORCODE_OK)
                    return;
                else
                    ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, $"BgwCU: VI updated\r\n");
            }

            /* Get UserInfo */
            {
                // Runs only after version info succeeded, refreshing the next-check setting for
                // the member held in ARAP_UserInfo.strMemberEm.
                strErrorCode = ARAP_UserInfo.UI_UpdateNextCheckSetting(ARAP_UserInfo.strMemberEm);

                if (strErrorCode != ARAP_UserInfo.ERRORCODE_OK)
                    return;
                else
                    ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, $"BgwCU: NC updated\r\n");
            }

            /* Get DeviceInfo */
            {
                /* Update LastCT first for close future empty LastCT at next launch */
                strErrorCode = ARAP_DeviceInfo.DI_UpdateConnectionTime();

                // Each device step keeps the same early return: the one-way time is computed only
                // after the connection time was updated, and DI_Save runs only when both
                // succeeded.
                if (strErrorCode != ARAP_DeviceInfo.ERRORCODE_OK)
                    return;
                else
                    ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, $"BgwCU: LCT updated\r\n");

                /* Update OWD by LastCT */
                strErrorCode = ARAP_DeviceInfo.DI_UpdateOnewayTime();

                if (strErrorCode != ARAP_DeviceInfo.ERRORCODE_OK)
                    return;
                else
                    ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, $"BgwCU: OWD updated\r\n");

                strErrorCode = ARAP_DeviceInfo.DI_Save();

                if (strErrorCode != ARAP_DeviceInfo.ERRORCODE_OK)
                    return;
                else
                    ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, $"BgwCU: DI saved\r\n");
            }

            /* Return happy code */
            strErrorCode = ERRORCODE_OK;

            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, $"BgwCU: Done\r\n");

            return;
        }

        /// <summary>
        /// Order matters: server message first, then the result branch, which may queue flows, then
        /// unmasking, then the dispatcher is set idle. Flows queued by the result branch are
        /// therefore already in the queue when FW_ProcessFlowQueue runs.
        /// </summary>
        private void EV_BgwWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, $"BgwEvent: FlowCU Completing\r\n");

            /* Initialize BrowseVerInfo */
            if (App.wdMessageWindow != null)
            {
                // An open message window is reused: a non-empty server message replaces its text
                // and link and restarts the cool-down, while an empty one closes it.
                if (!String.IsNullOrEmpty(ARAP_VersionInfo.strServerMsgError))
                {
                    App.wdMessageWindow.strErrorMsg = ARAP_VersionInfo.strServerMsgError;
                    App.wdMessageWindow.strLink = ARAP_VersionInfo.strServerMsgLink;
                    App.wdMessageWindow.UI_MessageOkLinkWindow_MessageTextBlock.Text = ARAP_VersionInfo.strServerMsgError;
                    ARAP_VersionInfo.dtServerMsgCoolDownStart = DateTime.Now;
                    ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, $"FlowCU: Set ServerMsg CD until {ARAP_VersionInfo.dtServerMsgCoolDownStart.AddMinutes(ARAP_VersionInfo.intServerMsgCoolDownMinute).ToString("HH:mm:ss")}\r\n");
                }
                else
                    App.wdMessageWindow.Close();
            }
            else
            {
                // With no window open, a non-empty message is shown when the cool-down is zero,
                // when none has started (start is DateTime.MinValue), or when start plus cool-down
                // is past. Example: 30 minutes, start 10:00; at 10:20, 10:30 is not earlier than
                // now, so only a log line is written; at 10:31 the window opens and the start
                // moves to 10:31.
                if (!String.IsNullOrEmpty(ARAP_VersionInfo.strServerMsgError))
                {
                    // A zero cool-down shows the message on every completed run, while still
                    // recording the start time.
                    if (ARAP_VersionInfo.intServerMsgCoolDownMinute == 0)
                    {
                        ARAP_VersionInfo.dtServerMsgCoolDownStart = DateTime.Now;
                        ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, $"FlowCU: Set ServerMsg without cooling down\r\n");
                        App.wdMessageWindow = new OBVERO_MessageOkLinkWindow(ARAP_VersionInfo.strServerMsgError, ARAP_VersionInfo.strServerMsgLink, App.wdMainWindow.FindResource("UI_MessageOkLinkWindow_LinkButton_Str") as String, App.wdMainWindow.FindResource("UI_MessageOkLinkWindow_OkButton_Str") as String);
                        App.wdMessageWindow.Owner = App.wdMainWindow;
                        App.wdMessageWindow.Show();
                    }
                    else if (ARAP_VersionInfo.dtServerMsgCoolDownStart == DateTime.MinValue)
                    {
                        ARAP_VersionInfo.dtServerMsgCoolDownStart = DateTime.Now;
                        ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, $"FlowCU: Set ServerMsg cool down until {ARAP_VersionInfo.dtServerMsgCoolDownStart.AddMinutes(ARAP_VersionInfo.intServerMsgCoolDownMinute).ToString("HH:mm:ss")}\r\n");

                        App.wdMessageWindow = new OBVERO_MessageOkLinkWindow(ARAP_VersionInfo.strServerMsgError, ARAP_VersionInfo.strServerMsgLink, App.wdMainWindow.FindResource("UI_MessageOkLinkWindow_LinkButton_Str") as String, App.wdMainWindow.FindResource("UI_MessageOkLinkWindow_OkButton_Str") as String);
                        App.wdMessageWindow.Owner = App.wdMainWindow;
                        App.wdMessageWindow.Show();
                    }
                    else if (ARAP_VersionInfo.dtServerMsgCoolDownStart.AddMinutes(ARAP_VersionInfo.intServerMsgCoolDownMinute) < DateTime.Now)
                    {
                        ARAP_VersionInfo.dtServerMsgCoolDownStart = DateTime.Now;
                        ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, $"FlowCU: Set ServerMsg cool down until {ARAP_VersionInfo.dtServerMsgCoolDownStart.AddMinutes(ARAP_VersionInfo.intServerMsgCoolDownMinute).ToString("HH:mm:ss")}\r\n");

                        App.wdMessageWindow = new OBVERO_MessageOkLinkWindow(ARAP_VersionInfo.strServerMsgError, ARAP_VersionInfo.strServerMsgLink, App.wdMainWindow.FindResource("UI_MessageOkLinkWindow_LinkButton_Str") as String, App.wdMainWindow.FindResource("UI_MessageOkLinkWindow_OkButton_Str") as String);
                        App.wdMessageWindow.Owner = App.wdMainWindow;
                        App.wdMessageWindow.Show();
                    }
                    else
                        ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, $"FlowCU: ServerMsg cooling down until {ARAP_VersionInfo.dtServerMsgCoolDownStart.AddMinutes(ARAP_VersionInfo.intServerMsgCoolDownMinute).ToString("HH:mm:ss")}\r\n");
                }
            }

            /* Result OK - will update info */
            if (strErrorCode.Equals(ERRORCODE_OK))
            {
                // strErrorCode is compared against each module's codes in turn; a code matched by
                // no branch falls to the final else, which also queues a log-out.
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, $"FlowCU: OK\r\n");
                String strErrorMsg = Application.Current.FindResource("UI_Message_FlowCheckUpdate_Ok") as String;
                MT_Result_Ok(strErrorMsg);
            }
            /* Result failed - cannot connect to src */
            else if (strErrorCode.Equals(ARAP_VersionInfo.ERRORCODE_FAILED_NetworkConnection))
            {
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, $"FlowCU: Failed. Cannot reach server\r\n");

                // The offline gap is measured from the current UTC time to
                // ARAP_DeviceInfo.dtLastConnectClientTime. DoWork stops at the version step on
                // this code, so the connection time was not refreshed by this run.
                DateTime dtNow = DateTime.Now;
                dtNow = dtNow.ToUniversalTime();
                TimeSpan tsDiff = dtNow.Subtract(ARAP_DeviceInfo.dtLastConnectClientTime);

                // Example with intMaxOfflineDays 7: a gap of 3.50 days only reports the network
                // message, while 8.20 days forces the log-in page; exactly 7 days still counts as
                // within the limit.
                if (tsDiff.TotalDays <= ARAP_UserInfo.intMaxOfflineDays)
                {
                    ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, $"FlowCU: LCD = {tsDiff.TotalDays.ToString("0.00")} days. Ignored\r\n");
                    String strErrorMsg = Application.Current.FindResource("UI_Message_FlowCheckUpdate_Failed_Network") as String;
                    MT_Result_Failed_Ignore(strErrorMsg);
                }
                else
                {
                    ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, $"FlowCU: LCD = {tsDiff.TotalDays.ToString("0.00")} > {ARAP_UserInfo.intMaxOfflineDays.ToString()} days. Show log-in page.\r\n");
                    String strErrorMsg = Application.Current.FindResource("UI_Message_FlowCheckUpdate_Failed_Network") as String;
                    MT_Result_Failed_ReLogIn(strErrorMsg);
                }
            }
            /* Result failed - cannot parse data w/ hard-code message */
            else if (strErrorCode.Equals(ARAP_VersionInfo.ERRORCODE_FAILED_ParseData) ||
                strErrorCode.Equals(ARAP_UserInfo.ERRORCODE_FAILED_ParseData) ||
                strErrorCode.Equals(ARAP_DeviceInfo.ERRORCODE_FAILED_ParseData))
            {
                // Parse failures from any of the three modules lead to the same message and a
                // forced log-out.
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, $"FlowCU: Failed. Parsing data.\r\n");
                String strErrorMsg = Application.Current.FindResource("UI_Message_FlowCheckUpdate_Failed_Parse") as String;
                MT_Result_Failed_ReLogIn(strErrorMsg);
            }
            /* Result failed - cannot write files w/ hard-code message */
            else if (strErrorCode.Equals(ARAP_UserInfo.ERRORCODE_FAILED_WriteFile) ||
                strErrorCode.Equals(ARAP_DeviceInfo.ERRORCODE_FAILED_WriteFile))
            {
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, $"FlowCU: Failed. Writing file.\r\n");
                String strErrorMsg = Application.Current.FindResource("UI_Message_FlowCheckUpdate_Failed_Write") as String;
                MT_Result_Failed_ReLogIn(strErrorMsg);
            }
            /* Result failed - Server rejected and demand don't do other job w/o reply message */
            else if (strErrorCode.Equals(ARAP_VersionInfo.ERRORCODE_FAILED_LogOutNow) || strErrorCode.Equals(ARAP_VersionInfo.ERRORCODE_FAILED_ServerRejected))
            {
                // A log-out demand and a rejection by the server share the same message and
                // log-out path.
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, $"FlowCU: Failed. Server requires logging out now.\r\n");
                String strErrorMsg = Application.Current.FindResource("UI_Message_FlowCheckUpdate_Failed_ServerRejected") as String;
                // The resource text holds literal backslash-r and backslash-n sequences, which are
                // turned into real carriage returns and line feeds before display.
                strErrorMsg = strErrorMsg.Replace(@"\r", "\r").Replace(@"\n", "\n");
                MT_Result_Failed_ReLogIn(strErrorMsg);
            }
            else
            {
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, $"FlowCU: Failed. Something wrong. Code={ strErrorCode}\r\n");
                // The resource text is used as a format string with the unmatched code as its
                // argument, so the user sees which code occurred.
                String strErrorMsg = String.Format(Application.Current.FindResource("UI_Message_FlowCheckUpdate_Failed_Other") as String, strErrorCode);
                MT_Result_Failed_ReLogIn(strErrorMsg);
            }

            /* Page restore hint */
            {
                // The masks are hidden only after the result methods return, so they also cover
                // the time any modal box or update dialog from those methods is open.
                App.wdMainWindow.UI_MainWindow_BodyArea_OrderPage_TopMask.Visibility = System.Windows.Visibility.Hidden;
                App.wdMainWindow.UI_MainWindow_BodyArea_FontPage_FontList_TopMask.Visibility = System.Windows.Visibility.Hidden;
                App.wdMainWindow.Cursor = System.Windows.Input.Cursors.Arrow;
            }

            /* BGW done */
            {
                /* Release BGW occupation */
                ARAP_FlowSequentialDispatcher.fnCurrentRunning = ARAP_FlowSequentialDispatcher.FlowName.Idle;
                // fnCurrentRunning goes back to Idle before the queue is processed, so the queue
                // is handled with no flow marked as running.
                ARAP_FlowSequentialDispatcher.FW_ProcessFlowQueue();

                // booRaiseAnotherFlow only changes the log layout: without a follow-up flow, an
                // extra blank line closes this flow's block.
                ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, $"BgwEvent: FlowCU Done\r\n" + (booRaiseAnotherFlow ? String.Empty : "\r\n"));
            }
        }
        #endregion

        /*************/
        /*           */
        /* RESULT OK */
        /*           */
        /*************/

        #region [Result-Ok]
        private Boolean booRaiseAnotherFlow;
        /// <summary>
        /// Set per run by MT_RunFlow and read by the result methods; the two report flags always
        /// hold the same value in this class.
        /// </summary>
        private Boolean booNeedReportWhenOk { get; set; }
        private Boolean booNeedReportWhenFailed { get; set; }
        /// <summary>
        /// Target page chosen by the caller; only FontPage has an action in MT_Result_Ok, and other
        /// values leave the display as it is.
        /// </summary>
        private NextDisplayPage emNextPage { get; set; }
        private Boolean booIgnoreVersion { get; set; }

        public enum NextDisplayPage
        {
            CurrentPage = 0,
            FontPage = 1,
            OrderPage = 2,
            NewsPage = 3,
            SettingPage = 4
        }

        /// <summary>
        /// An installed app file version equal to or newer than the server's counts as current: the
        /// optional box says so and the update hint stops. If older, a confirmed update dialog
        /// queues AppCloseAndUpdate and returns early, skipping the contact redraw, hint timer,
        /// data flows and redirect; otherwise the hint timer starts.
        /// </summary>
        private void MT_Result_Ok(String strErrorMsg)
        {
            if (ARAP_VersionInfo.intAppFileVersion >= ARAP_VersionInfo.intAppFileVersionNew)
            {
                /* Notice infor if intended */
                if (booNeedReportWhenOk && strErrorMsg != String.Empty)
                {
                    String strNoUpdate = Application.Current.FindResource("UI_Message_FlowCheckUpdate_Ok_AlreadyTheNewest") as String;
                    // Timers are paused while the modal box blocks this thread and resumed after
                    // it closes.
                    ARAP_Timer.DT_PauseAllTimer();
                    ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, $"FlowCU: Open Msg\r\n");
                    MessageBox.Show(Application.Current.MainWindow, strNoUpdate, ARAP_Parameter.MSGBOX_Title, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, $"FlowCU: Close Msg\r\n");
                    ARAP_Timer.DT_ResumeAllTimer();
                }

                /* Change contact info */
                {
                    App.wdMainWindow.UI_MainWindow_BodyArea_MemberPage_InfoList_ContactItem_ValueTextBlock_Draw();
                }

                /* Stop update notice */
                {
                    // The hint timer is stopped only if it is active, since a current version
                    // needs no update hint.
                    if (ARAP_Timer.dTimerUpdateHint.booIsActivated)
                    {
                        ARAP_Timer.dTimerUpdateHint.DT_Stop();
                    }
                }
            }
            else
            {
                /* Notice update if intended */
                if (booNeedReportWhenOk && strErrorMsg != String.Empty)
                {
                    ARAP_Timer.DT_PauseAllTimer();
                    ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, $"FlowCU: Open Msg\r\n");
                    OBVERO_UpdateWindow wdUpdateWindow = new OBVERO_UpdateWindow();
                    wdUpdateWindow.Owner = App.wdMainWindow;
                    Boolean? booUpdateConfirm = wdUpdateWindow.ShowDialog();
                    ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, $"FlowCU: Close Msg\r\n");
                    ARAP_Timer.DT_ResumeAllTimer();
                    // ShowDialog returns bool?; only an explicit true starts the update, while
                    // false or null fall through to the normal path below.
                    if (booUpdateConfirm == true)
                    {
                        /* U want me to update then I will abort other flows */
                        ARAP_FlowSequentialDispatcher.flowQueue.Clear();
                        // The queue is cleared before AppCloseAndUpdate is added, so the update
                        // flow is the only queued item and none of the data flows below are added.
                        ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, $"FlowCU: Clear all queuing flow\r\n");

                        String strQueue = ARAP_FlowSequentialDispatcher.FW_GetStatus();
                        ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, $"FlowCU: Raise FlowEDAU,\t{strQueue}");
                        booRaiseAnotherFlow = true;
                        ARAP_FlowSequentialDispatcher.flowQueue.Add(new ARAP_FlowSequentialDispatcher.FlowQueueItem(ARAP_FlowSequentialDispatcher.FlowName.AppCloseAndUpdate));
                        return;
                    }
                }
                
                /* Change contact info */
                {
                    App.wdMainWindow.UI_MainWindow_BodyArea_MemberPage_InfoList_ContactItem_ValueTextBlock_Draw();
                }

                /* Update display of update notice */
                {
                    // The hint timer is started only if it is not running, so repeated checks do
                    // not restart its countdown.
                    if (ARAP_Timer.dTimerUpdateHint.booIsActivated == false)
                    {
                        // Random.Next(n) returns 0 to n-1, so a first-random span of 300 seconds
                        // fires the hint after 0 to 299 seconds; a span under one second gives 0.
                        // Adding to and subtracting from now yields a TimeSpan of exactly that
                        // many seconds.
                        int intFloorSeconds = (int)(Math.Floor(ARAP_Timer.tsUpdateHint_First_Random.TotalSeconds));
                        int intRandomSeconds = new Random().Next(intFloorSeconds);
                        DateTime dtNow = DateTime.Now;
                        DateTime dtTarget = dtNow.AddSeconds(intRandomSeconds);
                        TimeSpan tsWait = dtTarget.Subtract(dtNow);
                        ARAP_Timer.dTimerUpdateHint.DT_Start(tsWait);
                        ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, $"FlowCU: Set update hint after {intRandomSeconds.ToString()} seconds\r\n");
                    }
                }

            }

            /* Pass 3 subflow */
            {
                /* Pass FlowDataPack */
                if (ARAP_DataPack.strDataPackVersion != ARAP_DataPack.strDataPackVersionNew || String.IsNullOrEmpty(ARAP_DataPack.strDataPackVersion) || booIgnoreVersion)
                {
                    // Each data flow is queued when its stored version differs from the new one,
                    // is null or empty, or versions are ignored; DataPack is queued first, then
                    // DataAuth, then the order and news list flow.
                    String strQueue = ARAP_FlowSequentialDispatcher.FW_GetStatus();
                    ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, $"FlowCU: Raise FlowDP,\t{strQueue}");
                    booRaiseAnotherFlow = true;
                    ARAP_FlowSequentialDispatcher.flowQueue.Add(new ARAP_FlowSequentialDispatcher.FlowQueueItem(ARAP_FlowSequentialDispatcher.FlowName.DataPack, false));
                }

                /* Pass FlowDataAuth */
                if (ARAP_DataAuth.strDataAuthVersion != ARAP_DataAuth.strDataAuthVersionNew || String.IsNullOrEmpty(ARAP_DataAuth.strDataAuthVersion) || booIgnoreVersion)
                {
                    String strQueue = ARAP_FlowSequentialDispatcher.FW_GetStatus();
                    ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, $"FlowCU: Raise FlowDA,\t{strQueue}");
                    booRaiseAnotherFlow = true;
                    ARAP_FlowSequentialDispatcher.flowQueue.Add(new ARAP_FlowSequentialDispatcher.FlowQueueItem(ARAP_FlowSequentialDispatcher.FlowName.DataAuth));
                }

                /* Pass FlowOrderList */
                if (ARAP_OrderList.strOrderListVersion != ARAP_OrderList.strOrderListVersionNew ||
                    ARAP_NewsList.strNewsListVersion != ARAP_NewsList.strNewsListVersionNew ||
                    String.IsNullOrEmpty(ARAP_OrderList.strOrderListVersion) || String.IsNullOrEmpty(ARAP_NewsList.strNewsListVersion) || booIgnoreVersion)
                {
                    // One flow refreshes both lists, so a change in either the order or the news
                    // version, or an empty one, queues it.
                    String strQueue = ARAP_FlowSequentialDispatcher.FW_GetStatus();
                    ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, $"FlowCU: Raise FlowONL,\t{strQueue}");
                    booRaiseAnotherFlow = true;
                    ARAP_FlowSequentialDispatcher.flowQueue.Add(new ARAP_FlowSequentialDispatcher.FlowQueueItem(ARAP_FlowSequentialDispatcher.FlowName.OrderAndNewsList));
                }

            }

            // If hope to redirect to certain page
            switch (emNextPage)
            {
                // The font display is refreshed only for FontPage; every other page value has no
                // case here.
                case NextDisplayPage.FontPage:
                    ARAP_FontList.FL_SendToDisplay();
                    break;
            }
        }

        /// <summary>
        /// Failures tolerated within the offline limit only report, when requested; the login state
        /// and the flow queue are left as they are.
        /// </summary>
        private void MT_Result_Failed_Ignore(String strErrorMsg)
        {
            if (booNeedReportWhenFailed && strErrorMsg != String.Empty)
            {
                ARAP_Timer.DT_PauseAllTimer();
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, $"FlowCU: Open Msg\r\n");
                MessageBox.Show(Application.Current.MainWindow, strErrorMsg, ARAP_Parameter.MSGBOX_Title, MessageBoxButton.OK, MessageBoxImage.Warning);
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, $"FlowCU: Close Msg\r\n");
                ARAP_Timer.DT_ResumeAllTimer();
            }
        }

        /// <summary>
        /// The socket disconnect is started but not awaited, so the log-out is queued before the
        /// completed handler unmasks the pages and processes the queue.
        /// </summary>
        private void MT_Result_Failed_ReLogIn(String strErrorMsg)
        {
            /* Handle WebSocket */
            {
                // Runs only when the web socket is in use; the returned task is discarded.
                if (App.booWebSocket)
                {
                    _ = ARAP_Parameter.arWebSocketClientv2.WS_Async_Disconnect();
                }
            }

            // The logged-in state is cleared and the member page toggle unchecked at once, before
            // the queued log-out flow runs.
            ARAP_Parameter.booLoggedIn = false;
            App.wdMainWindow.UI_MainWindow_BodyArea_NaviBlock_PageControlBlock_MemberPageToggleButton.IsChecked = false;

            /* Queue flow own indep to queue manager */
            {
                ARAP_Logger.LG_AddEventLogN(ARAP_Logger.LogLevel.INFOR, 1, $"EV: Clear all queuing flow\r\n");
                // Queued flows are dropped first, so LogOut, carrying the message to show, is the
                // only item in the queue when it is added.
                ARAP_FlowSequentialDispatcher.flowQueue.Clear();

                ARAP_FlowSequentialDispatcher.flowQueue.Add(new ARAP_FlowSequentialDispatcher.FlowQueueItem(ARAP_FlowSequentialDispatcher.FlowName.LogOut, strErrorMsg));

                String strQueue = ARAP_FlowSequentialDispatcher.FW_GetStatus();
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, $"FlowCU: Raise FlowLO,\t{strQueue}");
                booRaiseAnotherFlow = true;
            }

        }

        #endregion
    }
}
