/*
 * Refreshes the order list and news data in the background and then shows the result on the main
 * window. MT_RunFlow marks the sequential dispatcher as busy with this flow and starts the worker.
 * BGW_Worker_DoWork runs four update and save steps in order and leaves in strErrorCode either the
 * first failing step's code or ERRORCODE_OK. EV_BgwWorker_RunWorkerCompleted reads that shared
 * code on the main thread, picks a message resource for it and hands it to MT_Result_Ok or
 * MT_Result_Failed. Only after that does it set the dispatcher back to Idle and let it start the
 * next queued flow.
 */
using System;
using System.Windows;
using System.ComponentModel;
using System.Threading;

namespace FontManagerClient
{
    class ARAP_FlowOrderAndNewsList
    {
        private BackgroundWorker bgwWorker;

        private bool booNeedReportWhenOk { get; set; }
        private bool booNeedReportWhenFailed { get; set; }

        private string strErrorMsg { get; set; }
        /// <summary>
        /// Written on the worker thread and read only in the completion handler, after the worker
        /// has finished. It starts empty and stays empty if the background work throws before its
        /// first assignment.
        /// </summary>
        private string strErrorCode { get; set; }
        /// <summary>
        /// Nothing in this class sets it to true. It is read only when building the last log entry,
        /// where false appends an extra line break.
        /// </summary>
        private bool booRaiseAnotherFlow { get; set; }

        /// <summary>
        /// Kept apart from the update modules' own OK codes, so the handler can tell a run where
        /// all four steps succeeded from one that stopped midway.
        /// </summary>
        public static readonly string ERRORCODE_OK = "FLOW_OrderAndNewsList_0";

        // ================================================================================
        public ARAP_FlowOrderAndNewsList()
        {
            // Member Variables
            strErrorMsg = String.Empty;
            strErrorCode = String.Empty;
            booRaiseAnotherFlow = false;

            // Flow Control Data
            booNeedReportWhenOk = false;
            booNeedReportWhenFailed = false;    // Improving user experience, else user will always receive error boxes at frequent interval when having no Internet connection.

            // Background Worker
            bgwWorker = new BackgroundWorker();
            bgwWorker.WorkerReportsProgress = false;
            bgwWorker.WorkerSupportsCancellation = false;
            bgwWorker.DoWork += this.BGW_Worker_DoWork;
            bgwWorker.RunWorkerCompleted += this.EV_BgwWorker_RunWorkerCompleted;
        }

        // ================================================================================
        public void MT_RunFlow()
        {
            // Set before the worker starts, so the dispatcher sees this flow as running until the
            // completion handler resets it to Idle.
            ARAP_FlowSequentialDispatcher.fnCurrentRunning = ARAP_FlowSequentialDispatcher.FlowName.OrderAndNewsList;
            ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, String.Format("FlowONL: Start. Launching BGW\r\n"));

            // Launching BGW, which later is being consumed in BGW_WORKER_DoWork.
            bgwWorker.RunWorkerAsync();
        }

        // ================================================================================
        // Things done that make sense as work done in a background thread. 
        // The code in this function runs asynchronously.
        // It must not interact with the windows/UI!
        private void BGW_Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Work
            Thread.CurrentThread.CurrentUICulture = ARAP_Parameter.ciAppCulture;
            // Pool threads do not carry the main thread's culture settings, so both are set here
            // for the parsing, formatting and resource lookups done by the calls below.
            Thread.CurrentThread.CurrentCulture = ARAP_Parameter.ciAppCulture;
            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, "BgwONL: Start\r\n");

            // Prepare
            strErrorCode = ARAP_OrderList.OL_Update();
            // Each step ends the run at its first failure and leaves that step's own code in
            // strErrorCode. For example, a network failure in OL_Update skips EL_Update, NL_Update
            // and UI_Save, and the handler then takes the Connection branch.
            if (strErrorCode != ARAP_OrderList.ERRORCODE_OK) { return; }
            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, "BgwONL: OL Updated\r\n");

            strErrorCode = ARAP_NewsList.EL_Update();
            if (strErrorCode != ARAP_NewsList.ERRORCODE_OK) { return; }
            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, "BgwONL: EL Updated\r\n");

            strErrorCode = ARAP_NewsList.NL_Update();
            if (strErrorCode != ARAP_NewsList.ERRORCODE_OK) { return; }
            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, "BgwONL: NL Updated\r\n");

            // Saves user info keyed by ARAP_UserInfo.strMemberEm. The handler's branches do not
            // test ARAP_UserInfo codes, so a failure here only lands in a named branch if its code
            // equals one of them; otherwise it reaches the Other template.
            strErrorCode = ARAP_UserInfo.UI_Save(ARAP_UserInfo.strMemberEm);
            if (strErrorCode != ARAP_UserInfo.ERRORCODE_OK) { return; }
            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, "BgwONL: Saved\r\n");

            // Check and set state
            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, "BgwONL: Done\r\n");
            // Assigned last, so it replaces a module's OK code only when all four steps have
            // returned OK.
            strErrorCode = ERRORCODE_OK;
        }

        // ================================================================================
        // Things that interact to the windows/UI after BGW_Worker_DoWork is done. 
        // It runs in the main thread.
        private void EV_BgwWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "BgwEvent: FlowONL Completing\r\n");

            {
                // Each branch tests the order list and news list codes together, grouped into
                // network, data and write failures. With booNeedReportWhenFailed false, no branch
                // here shows a message box.
                if (strErrorCode.Equals(ERRORCODE_OK))
                {
                    // Report if needed
                    string strMsg = Application.Current.FindResource("UI_Message_FlowOrderAndNewsList_Ok") as string;
                    MT_Result_Ok(strMsg);
                }
                else if (strErrorCode.Equals(ARAP_OrderList.ERRORCODE_FAILED_NetworkConnection) ||
                         strErrorCode.Equals(ARAP_NewsList.ERRORCODE_FAILED_NetworkConnection)
                )
                {
                    ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, String.Format("FlowONL: Failed. Connection\r\n"));

                    // Report if needed
                    string strMsg = Application.Current.FindResource("UI_Message_FlowOrderAndNewsList_Failed_Network") as string;
                    MT_Result_Failed(strMsg);
                }
                else if (strErrorCode.Equals(ARAP_OrderList.ERRORCODE_FAILED_ParseData) ||
                         strErrorCode.Equals(ARAP_NewsList.ERRORCODE_FAILED_NetworkParseData) ||
                         strErrorCode.Equals(ARAP_NewsList.ERRORCODE_FAILED_EmptyInputParameter) ||
                         strErrorCode.Equals(ARAP_NewsList.ERRORCODE_FAILED_OutputData)
                )
                {
                    ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, String.Format("FlowONL: Failed. Data\r\n"));

                    // Report if needed
                    string strMsg = Application.Current.FindResource("UI_Message_FlowOrderAndNewsList_Failed_Parse") as string;
                    MT_Result_Failed(strMsg);
                }
                else if (strErrorCode.Equals(ARAP_OrderList.ERRORCODE_FAILED_WriteFile) ||
                         strErrorCode.Equals(ARAP_NewsList.ERRORCODE_FAILED_WriteFile)
                )
                {
                    ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, String.Format("FlowONL: Failed. Write file\r\n"));

                    // Report if needed
                    string strMsg = Application.Current.FindResource("UI_Message_FlowOrderAndNewsList_Failed_Write") as string;
                    MT_Result_Failed(strMsg);
                }
                else
                {
                    // Report if needed
                    string strTemplate = Application.Current.FindResource("UI_Message_FlowNewsList_Failed_Other") as string;
                    // The template's {0} receives the raw code, so the text carries the code of
                    // whichever step failed.
                    string strMsg = String.Format(strTemplate, strErrorCode);
                    MT_Result_Failed(strMsg);
                }
            }

            // Reset running flow
            ARAP_FlowSequentialDispatcher.fnCurrentRunning = ARAP_FlowSequentialDispatcher.FlowName.Idle;
            // Runs after the MT_Result call, so the lists are displayed and picture flows are
            // started before the dispatcher is asked for the next queued flow.
            ARAP_FlowSequentialDispatcher.FW_ProcessFlowQueue();
            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "BgwEvent: FlowONL Done\r\n" + (booRaiseAnotherFlow ? String.Empty : "\r\n"));

            return;
        }

        // --------------------------------------------------------------------------------
        private void MT_Result_Ok(string strErrorMsg)
        {
            ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, String.Format("FlowONL: OK\r\n"));

            // If show message box
            if (booNeedReportWhenOk && strErrorMsg != String.Empty)
            {
                // Popup message
                ARAP_Timer.DT_PauseAllTimer();
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, "FlowONL: Open Msg\r\n");
                MessageBox.Show(Application.Current.MainWindow, strErrorMsg, ARAP_Parameter.MSGBOX_Title, MessageBoxButton.OK, MessageBoxImage.Information);
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, "FlowONL: Close Msg\r\n");
                ARAP_Timer.DT_ResumeAllTimer();
            }

            // Unpop up balloon tips and set the Order/News page button of "+"/"*"
            if(App.wdMainWindow.UI_MainWindow_BodyArea_NaviBlock_PageControlBlock_OrderPageToggleButton.IsChecked == false &&
               ARAP_UserConfig.intOrderListHint != ARAP_UserConfig.USERCONFIG_VALUE_OrderListHint_DontCare)
            {
                // Reached only when the Order page is not currently open and the user's hint
                // setting is not DontCare. The hint is then set to Yes, the user config is saved
                // at once, and the page button is tagged as having new data.
                ARAP_UserConfig.intOrderListHint = ARAP_UserConfig.USERCONFIG_VALUE_OrderListHint_Yes;
                ARAP_UserConfig.UC_Save(ARAP_UserInfo.strMemberEm);

                App.wdMainWindow.UI_MainWindow_BodyArea_NaviBlock_PageControlBlock_OrderPageToggleButton.Tag = ARAP_Parameter.NaviBlock_NewData;
            }
            // Same rule for the News page. When both pages qualify, UC_Save runs twice, once after
            // each hint change.
            if (App.wdMainWindow.UI_MainWindow_BodyArea_NaviBlock_PageControlBlock_NewsPageToggleButton.IsChecked == false &&
                ARAP_UserConfig.intNewsListHint != ARAP_UserConfig.USERCONFIG_VALUE_NewsListHint_DontCare)
            {
                ARAP_UserConfig.intNewsListHint = ARAP_UserConfig.USERCONFIG_VALUE_NewsListHint_Yes;
                ARAP_UserConfig.UC_Save(ARAP_UserInfo.strMemberEm);

                App.wdMainWindow.UI_MainWindow_BodyArea_NaviBlock_PageControlBlock_NewsPageToggleButton.Tag = ARAP_Parameter.NaviBlock_NewData;
            }

            // Display Order and News (dataset is ready)
            ARAP_OrderList.OL_SendToDisplay();
            ARAP_NewsList.NL_SendToDisplay();
            App.wdMainWindow.UI_ShowBalloon();

            // Download each news picture not yet on disk; its flow puts the file into the shown news item.
            for (int i = 0; i < ARAP_NewsList.arNewsList.news_list.Count; i++)
            {
                ARAP_NewsList.ARAP_NewsList_NewsItem arNewsItem = ARAP_NewsList.arNewsList.news_list[i];
                // A picture is fetched only when the item has a source path and no file exists yet
                // at pic_dst_path, so a later run downloads only what is still missing.
                if (!String.IsNullOrEmpty(arNewsItem.pic_src_path) && !System.IO.File.Exists(arNewsItem.pic_dst_path))
                {
                    // Creates one new flow instance for each missing picture, all started from
                    // this loop without waiting for each other. The destination passed is the news
                    // image directory joined with news_id.
                    new ARAP_FlowNewsPic().MT_RunFlow(arNewsItem.pic_src_path, ARAP_Path.strNewsImageDirPathN + "\\" + arNewsItem.news_id, arNewsItem.news_id);
                }
            }
        }

        // --------------------------------------------------------------------------------
        private void MT_Result_Failed(string strErrorMsg)
        {
            ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, String.Format("FlowONL: Failed. Err={0}\r\n", strErrorCode));

            // If show message box
            if (booNeedReportWhenFailed && strErrorMsg != String.Empty)
            {
                // Popup message
                ARAP_Timer.DT_PauseAllTimer();
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, "FlowONL: Open Msg\r\n");
                MessageBox.Show(Application.Current.MainWindow, strErrorMsg, ARAP_Parameter.MSGBOX_Title, MessageBoxButton.OK, MessageBoxImage.Warning);
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, "FlowONL: Close Msg\r\n");
                ARAP_Timer.DT_ResumeAllTimer();
            }

            // Display Order and News (display of OL or display of NULL due to errors)
            ARAP_OrderList.OL_SendToDisplay();
            ARAP_NewsList.NL_SendToDisplay();
            App.wdMainWindow.UI_ShowBalloon();
        }
    }
}
