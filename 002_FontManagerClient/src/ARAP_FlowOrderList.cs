/*
 * Refreshes the order list and news list on a BackgroundWorker, saves user info, and then sends
 * both lists to the main window's display. The flow follows the same pattern as the log-in flow:
 * MT_RunFlow sets the dispatcher's running flow and starts the worker. The worker stops at the
 * first failing step and leaves its code in strErrorCode. The completion handler branches on that
 * code and then returns the dispatcher to Idle and processes the queue. Both report flags are
 * false, so no outcome shows a message box; failures are only logged.
 */
using System;
using System.Windows;
using System.ComponentModel;
using System.Threading;

namespace FontManagerClient
{
    class ARAP_FlowOrderList
    {        
        /// <summary>
        /// Set in strErrorCode only when all three worker steps succeed.
        /// </summary>
        public static readonly string ERRORCODE_OK = "FLOW_OrderList_0";
        BackgroundWorker bgwWorker;
        private bool booNeedReportWhenOk { get; set; }
        private bool booNeedReportWhenFailed { get; set; }
        private string strErrorCode = string.Empty;
        private bool booRaiseAnotherFlow;

        public void MT_RunFlow()
        {
            ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, $"FlowOL: Start\r\n");

            ARAP_FlowSequentialDispatcher.fnCurrentRunning = ARAP_FlowSequentialDispatcher.FlowName.OrderList;

            // Both false, so neither result method shows a message box.
            booNeedReportWhenOk = false;
            booNeedReportWhenFailed = false;

            bgwWorker = new BackgroundWorker();
            bgwWorker.WorkerReportsProgress = false;
            bgwWorker.WorkerSupportsCancellation = false;
            bgwWorker.DoWork += this.BGW_Worker_DoWork;
            bgwWorker.RunWorkerCompleted += this.EV_BgwWorker_RunWorkerCompleted;

            ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, $"FlowOL: Launching BGW\r\n");
            bgwWorker.RunWorkerAsync();
        }

        private void BGW_Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            Thread.CurrentThread.CurrentUICulture = ARAP_Parameter.ciAppCulture;
            Thread.CurrentThread.CurrentCulture = ARAP_Parameter.ciAppCulture;
            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, $"BgwOL: Start\r\n");

            
            // The order list is updated first, then the news list, then user info is saved; the
            // first non-OK code stops the chain and stays in strErrorCode.
            strErrorCode = ARAP_OrderList.OL_Update();
            if (strErrorCode != ARAP_OrderList.ERRORCODE_OK)
            {
                return;
            }
            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, $"BgwOL: OL Updated\r\n");

            strErrorCode = ARAP_NewsList.EL_Update();
            if (strErrorCode != ARAP_NewsList.ERRORCODE_OK)
            {
                return;
            }
            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, $"BgwOL: EL Updated\r\n");

            // Saves under the e-mail held on ARAP_UserInfo.
            strErrorCode = ARAP_UserInfo.UI_Save(ARAP_UserInfo.strMemberEm);
            if (strErrorCode != ARAP_UserInfo.ERRORCODE_OK)
            {
                return;
            }
            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, $"BgwOL: Saved\r\n");


            strErrorCode = ERRORCODE_OK;
            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, $"BgwOL: Done\r\n");
        }

        private void EV_BgwWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, $"BgwEvent: FlowOL Completing\r\n");

            // Only ARAP_OrderList codes have their own branches, so a failing news update or
            // user-info save lands in the last branch.
            if (strErrorCode.Equals(ERRORCODE_OK))
            {
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, $"FlowOL: OK\r\n");
                string strMsg = Application.Current.FindResource("UI_Message_FlowOrderList_Ok") as string;
                MT_Result_Ok(strMsg);
            }
            else if (strErrorCode.Equals(ARAP_OrderList.ERRORCODE_FAILED_NetworkConnection))
            {
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, $"FlowOL: Failed. Connection\r\n");
                string strMsg = Application.Current.FindResource("UI_Message_FlowOrderList_Failed_Network") as string;
                MT_Result_Failed(strMsg);
            }
            else if (strErrorCode.Equals(ARAP_OrderList.ERRORCODE_FAILED_ParseData))
            {
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, $"FlowOL: Failed. Data\r\n");
                string strMsg = Application.Current.FindResource("UI_Message_FlowOrderList_Failed_Parse") as string;
                MT_Result_Failed(strMsg);
            }
            else if (strErrorCode.Equals(ARAP_OrderList.ERRORCODE_FAILED_WriteFile))
            {
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, $"FlowOL: Failed. Write file\r\n");
                string strMsg = Application.Current.FindResource("UI_Message_FlowOrderList_Failed_Write") as string;
                MT_Result_Failed(strMsg);
            }
            else
            {
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, $"FlowOL: Failed. Something wrong. Code={strErrorCode}\r\n");
                // The resource string is formatted with the raw code as its argument; with
                // reporting off, the text is built but not shown.
                string strMsg = string.Format(Application.Current.FindResource("UI_Message_FlowOrderList_Failed_Other") as string
                                             , strErrorCode);
                MT_Result_Failed(strMsg);
            }


            // The dispatcher is marked Idle before it processes its queue, so the next queued flow
            // can start.
            ARAP_FlowSequentialDispatcher.fnCurrentRunning = ARAP_FlowSequentialDispatcher.FlowName.Idle;
            ARAP_FlowSequentialDispatcher.FW_ProcessFlowQueue();


            // This class never sets booRaiseAnotherFlow, so the blank line is always appended.
            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, $"BgwEvent: FlowOL Done\r\n" + (booRaiseAnotherFlow ? string.Empty : "\r\n"));
        }

        private void MT_Result_Ok(string strErrorMsg)
        {
            if (booNeedReportWhenOk && strErrorMsg != string.Empty)
            {
                ARAP_Timer.DT_PauseAllTimer();
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, $"FlowOL: Open Msg\r\n");
                MessageBox.Show(Application.Current.MainWindow, strErrorMsg
                                        , ARAP_Parameter.MSGBOX_Title
                                        , MessageBoxButton.OK
                                        , MessageBoxImage.Asterisk);
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, $"FlowOL: Close Msg\r\n");
                ARAP_Timer.DT_ResumeAllTimer();
            }

            // `!` applies to the nullable IsChecked, so the test passes only when it is exactly
            // false; false gives true == true, while null gives null == true, which is false. The
            // order page must therefore be unchecked, and the hint must not be DontCare.
            if (!App.wdMainWindow.UI_MainWindow_BodyArea_NaviBlock_PageControlBlock_OrderPageToggleButton.IsChecked == true
                && ARAP_UserConfig.intOrderListHint != ARAP_UserConfig.USERCONFIG_VALUE_OrderListHint_DontCare)
            {
                // Marks the order page as having new data, saves that choice to the user config,
                // and tags the toggle button so it can show the new-data state.
                ARAP_UserConfig.intOrderListHint = ARAP_UserConfig.USERCONFIG_VALUE_OrderListHint_Yes;
                ARAP_UserConfig.UC_Save(ARAP_UserInfo.strMemberEm);

                App.wdMainWindow.UI_MainWindow_BodyArea_NaviBlock_PageControlBlock_OrderPageToggleButton.Tag = ARAP_Parameter.NaviBlock_NewData;
            }

            // Both lists are sent to the display on every success, whether or not the hint was set
            // above.
            ARAP_OrderList.OL_SendToDisplay();
            ARAP_NewsList.NL_SendToDisplay();
            App.wdMainWindow.UI_ShowBalloon();
        }

        /// <summary>
        /// Reporting is off for this flow, so on failure this method does nothing visible.
        /// </summary>
        private void MT_Result_Failed(string strErrorMsg)
        {
            if (booNeedReportWhenFailed && strErrorMsg != string.Empty)
            {
                ARAP_Timer.DT_PauseAllTimer();
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, $"FlowOL: Open Msg\r\n");
                MessageBox.Show(Application.Current.MainWindow, strErrorMsg
                                        , ARAP_Parameter.MSGBOX_Title
                                        , MessageBoxButton.OK
                                        , MessageBoxImage.Exclamation);
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, $"FlowOL: Close Msg\r\n");
                ARAP_Timer.DT_ResumeAllTimer();
            }
        }
    }
}
