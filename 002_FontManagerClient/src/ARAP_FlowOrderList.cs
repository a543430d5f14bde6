using System;
using System.Windows;
using System.ComponentModel;
using System.Threading;

namespace FontManagerClient
{
    /// <summary>
    /// Refreshes orders and news on a worker, saves user info, and marks new orders when the Orders
    /// page is not open. It reports nothing in either case, because both report flags are false.
    /// </summary>
    class SYNODEX_FlowOrderList
    {        
        public static readonly string ERRORCODE_OK = "FLOW_OrderList_0";
        BackgroundWorker bgwWorker;
        private bool booNeedReportWhenOk { get; set; }
        private bool booNeedReportWhenFailed { get; set; }
        private string strErrorCode = string.Empty;
        private bool booRaiseAnotherFlow;

        /// <summary>
        /// Claims the dispatcher slot as OrderList. The completion handler sets it back to Idle.
        /// </summary>
        public void MT_RunFlow()
        {
            SYNODEX_Logger.LG_AddFlowLog(SYNODEX_Logger.LogLevel.INFOR, $"FlowOL: Start\r\n");

            SYNODEX_FlowSequentialDispatcher.fnCurrentRunning = SYNODEX_FlowSequentialDispatcher.FlowName.OrderList;

            // A background refresh, so neither success nor failure opens a message box.
            booNeedReportWhenOk = false;
            booNeedReportWhenFailed = false;

            bgwWorker = new BackgroundWorker();
            bgwWorker.WorkerReportsProgress = false;
            bgwWorker.WorkerSupportsCancellation = false;
            bgwWorker.DoWork += this.BGW_Worker_DoWork;
            bgwWorker.RunWorkerCompleted += this.EV_BgwWorker_RunWorkerCompleted;

            SYNODEX_Logger.LG_AddFlowLog(SYNODEX_Logger.LogLevel.INFOR, $"FlowOL: Launching BGW\r\n");
            bgwWorker.RunWorkerAsync();
        }

        private void BGW_Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Worker threads do not take the app culture, so it is applied here.
            Thread.CurrentThread.CurrentUICulture = SYNODEX_Parameter.ciAppCulture;
            Thread.CurrentThread.CurrentCulture = SYNODEX_Parameter.ciAppCulture;
            SYNODEX_Logger.LG_AddBgwLog(SYNODEX_Logger.LogLevel.INFOR, $"BgwOL: Start\r\n");

            
            // Orders, then news, then the user-info save. The first failure stops the chain with
            // that step's code.
            strErrorCode = SYNODEX_OrderList.OL_Update();
            if (strErrorCode != SYNODEX_OrderList.ERRORCODE_OK)
            {
                return;
            }
            SYNODEX_Logger.LG_AddBgwLog(SYNODEX_Logger.LogLevel.INFOR, $"BgwOL: OL Updated\r\n");

            strErrorCode = SYNODEX_NewsList.EL_Update();
            if (strErrorCode != SYNODEX_NewsList.ERRORCODE_OK)
            {
                return;
            }
            SYNODEX_Logger.LG_AddBgwLog(SYNODEX_Logger.LogLevel.INFOR, $"BgwOL: EL Updated\r\n");

            strErrorCode = SYNODEX_UserInfo.UI_Save(SYNODEX_UserInfo.strMemberEm);
            if (strErrorCode != SYNODEX_UserInfo.ERRORCODE_OK)
            {
                return;
            }
            SYNODEX_Logger.LG_AddBgwLog(SYNODEX_Logger.LogLevel.INFOR, $"BgwOL: Saved\r\n");


            // Reached only when all three steps succeed.
            strErrorCode = ERRORCODE_OK;
            SYNODEX_Logger.LG_AddBgwLog(SYNODEX_Logger.LogLevel.INFOR, $"BgwOL: Done\r\n");
        }

        /// <summary>
        /// Runs on the UI thread. After reporting, it frees the dispatcher and starts any queued
        /// flow.
        /// </summary>
        private void EV_BgwWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            SYNODEX_Logger.LG_AddEventLog(SYNODEX_Logger.LogLevel.INFOR, $"BgwEvent: FlowOL Completing\r\n");

            if (strErrorCode.Equals(ERRORCODE_OK))
            {
                SYNODEX_Logger.LG_AddFlowLog(SYNODEX_Logger.LogLevel.INFOR, $"FlowOL: OK\r\n");
                string strMsg = Application.Current.FindResource("UI_Message_FlowOrderList_Ok") as string;
                MT_Result_Ok(strMsg);
            }
            else if (strErrorCode.Equals(SYNODEX_OrderList.ERRORCODE_FAILED_NetworkConnection))
            {
                SYNODEX_Logger.LG_AddFlowLog(SYNODEX_Logger.LogLevel.WARNI, $"FlowOL: Failed. Connection\r\n");
                string strMsg = Application.Current.FindResource("UI_Message_FlowOrderList_Failed_Network") as string;
                MT_Result_Failed(strMsg);
            }
            else if (strErrorCode.Equals(SYNODEX_OrderList.ERRORCODE_FAILED_ParseData))
            {
                SYNODEX_Logger.LG_AddFlowLog(SYNODEX_Logger.LogLevel.WARNI, $"FlowOL: Failed. Data\r\n");
                string strMsg = Application.Current.FindResource("UI_Message_FlowOrderList_Failed_Parse") as string;
                MT_Result_Failed(strMsg);
            }
            else if (strErrorCode.Equals(SYNODEX_OrderList.ERRORCODE_FAILED_WriteFile))
            {
                SYNODEX_Logger.LG_AddFlowLog(SYNODEX_Logger.LogLevel.WARNI, $"FlowOL: Failed. Write file\r\n");
                string strMsg = Application.Current.FindResource("UI_Message_FlowOrderList_Failed_Write") as string;
                MT_Result_Failed(strMsg);
            }
            else
            {
                SYNODEX_Logger.LG_AddFlowLog(SYNODEX_Logger.LogLevel.WARNI, $"FlowOL: Failed. Something wrong. Code={strErrorCode}\r\n");
                // The resource string is expected to contain {0} for the error code.
                string strMsg = string.Format(Application.Current.FindResource("UI_Message_FlowOrderList_Failed_Other") as string
                                             , strErrorCode);
                MT_Result_Failed(strMsg);
            }


            // Idle must be set before FW_ProcessFlowQueue, or the queue would still treat this
            // flow as running.
            SYNODEX_FlowSequentialDispatcher.fnCurrentRunning = SYNODEX_FlowSequentialDispatcher.FlowName.Idle;
            SYNODEX_FlowSequentialDispatcher.FW_ProcessFlowQueue();


            // booRaiseAnotherFlow is never set in this class, so the blank separator line is
            // always added.
            SYNODEX_Logger.LG_AddEventLog(SYNODEX_Logger.LogLevel.INFOR, $"BgwEvent: FlowOL Done\r\n" + (booRaiseAnotherFlow ? string.Empty : "\r\n"));
        }

        private void MT_Result_Ok(string strErrorMsg)
        {
            if (booNeedReportWhenOk && strErrorMsg != string.Empty)
            {
                SYNODEX_Timer.DT_PauseAllTimer();
                SYNODEX_Logger.LG_AddFlowLog(SYNODEX_Logger.LogLevel.INFOR, $"FlowOL: Open Msg\r\n");
                MessageBox.Show(Application.Current.MainWindow, strErrorMsg
                                        , SYNODEX_Parameter.MSGBOX_Title
                                        , MessageBoxButton.OK
                                        , MessageBoxImage.Asterisk);
                SYNODEX_Logger.LG_AddFlowLog(SYNODEX_Logger.LogLevel.INFOR, $"FlowOL: Close Msg\r\n");
                SYNODEX_Timer.DT_ResumeAllTimer();
            }

            // Because of the "== true" comparison, an unchecked or indeterminate (null) toggle
            // both count as "page not open". DontCare means the user chose not to be flagged.
            if (!App.wdMainWindow.UI_MainWindow_BodyArea_NaviBlock_PageControlBlock_OrderPageToggleButton.IsChecked == true
                && SYNODEX_UserConfig.intOrderListHint != SYNODEX_UserConfig.USERCONFIG_VALUE_OrderListHint_DontCare)
            {
                // Saved at once so the new-order flag survives a restart.
                SYNODEX_UserConfig.intOrderListHint = SYNODEX_UserConfig.USERCONFIG_VALUE_OrderListHint_Yes;
                SYNODEX_UserConfig.UC_Save(SYNODEX_UserInfo.strMemberEm);

                // The Tag value lets the toggle's style show the new-data mark.
                App.wdMainWindow.UI_MainWindow_BodyArea_NaviBlock_PageControlBlock_OrderPageToggleButton.Tag = SYNODEX_Parameter.NaviBlock_NewData;
            }

            // Sent to display after the hint is set, so the balloon below reflects the refreshed
            // lists.
            SYNODEX_OrderList.OL_SendToDisplay();
            SYNODEX_NewsList.NL_SendToDisplay();
            App.wdMainWindow.UI_ShowBalloon();
        }

        /// <summary>
        /// With booNeedReportWhenFailed false, a failure changes nothing in the UI. The earlier
        /// lists stay on screen.
        /// </summary>
        private void MT_Result_Failed(string strErrorMsg)
        {
            if (booNeedReportWhenFailed && strErrorMsg != string.Empty)
            {
                SYNODEX_Timer.DT_PauseAllTimer();
                SYNODEX_Logger.LG_AddFlowLog(SYNODEX_Logger.LogLevel.INFOR, $"FlowOL: Open Msg\r\n");
                MessageBox.Show(Application.Current.MainWindow, strErrorMsg
                                        , SYNODEX_Parameter.MSGBOX_Title
                                        , MessageBoxButton.OK
                                        , MessageBoxImage.Exclamation);
                SYNODEX_Logger.LG_AddFlowLog(SYNODEX_Logger.LogLevel.INFOR, $"FlowOL: Close Msg\r\n");
                SYNODEX_Timer.DT_ResumeAllTimer();
            }
        }
    }
}
