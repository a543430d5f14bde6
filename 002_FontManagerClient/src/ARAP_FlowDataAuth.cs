/*
 * Refreshes authorization data and rechecks the license on a background worker, while the order
 * and font-list pages are masked and the cursor shows wait. The worker runs DA_Update, then
 * FL_CheckLicense (with an automatic member sync when asked for), then DU_Save, stopping at the
 * first failure and leaving its code in strErrorCode. The completion handler maps that code to a
 * resource message, removes the masks, restores the cursor, sets the dispatcher idle and lets it
 * process its queue. Both report flags are cleared on start, so no message box appears; a success
 * only sends the font list to display.
 */
using FontManagerClient.FENVINO_WebClient;
using System;
using System.Net.Http;
using System.Windows;
using System.Windows.Input;
using System.ComponentModel;
using System.Timers;
using Newtonsoft.Json;
using System.Windows.Media.Animation;

namespace FontManagerClient
{
    internal class ARAP_FlowDataAuth
    {
        private bool booNeedReportWhenOk { get; set; } = false;
        private bool booNeedReportWhenFailed { get; set; } = false;
        private string strErrorCode { get; set; } = string.Empty;
        /// <summary>
        /// Only read for the closing log line, where false adds an extra blank line. Nothing in
        /// this class sets it.
        /// </summary>
        public bool booRaiseAnotherFlow = false;

        public static readonly string ERRORCODE_OK = "FLOW_DataAuth_0";

        public ARAP_FlowDataAuth()
        {
            
        }

        private BackgroundWorker bgwWorker;

        public void MT_RunFlow()
        {
            ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, string.Format("FlowDA: Start\r\n"));

            // Registers this run with the dispatcher. The completion handler resets it to Idle.
            ARAP_FlowSequentialDispatcher.fnCurrentRunning = ARAP_FlowSequentialDispatcher.FlowName.FontList;

            // The masks and wait cursor stay until the completion handler, which undoes them on
            // every outcome.
            App.wdMainWindow.UI_MainWindow_BodyArea_OrderPage_TopMask.Visibility = Visibility.Visible;
            App.wdMainWindow.UI_MainWindow_BodyArea_FontPage_FontList_TopMask.Visibility = Visibility.Visible;

            // Change Mouse cursor style to wait
            App.wdMainWindow.Cursor = Cursors.Wait;

            booNeedReportWhenOk = false;
            booNeedReportWhenFailed = false;

            bgwWorker = new BackgroundWorker();
            bgwWorker.WorkerReportsProgress = false;
            bgwWorker.WorkerSupportsCancellation = false;
            bgwWorker.DoWork += new DoWorkEventHandler(BGW_Worker_DoWork);
            bgwWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(EV_BgwWorker_RunWorkerCompleted);

            ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, string.Format("FlowDA: Launching BGW\r\n"));
            bgwWorker.RunWorkerAsync();
        }

        private void BGW_Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            System.Threading.Thread.CurrentThread.CurrentUICulture = ARAP_Parameter.ciAppCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = ARAP_Parameter.ciAppCulture;

            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, "BgwDA: Start\r\n");

            // Each step below runs only if the previous one returned its OK code. An early return
            // leaves the failing code for the completion handler; for example, a network failure
            // from DA_Update skips the license check entirely.
            strErrorCode = ARAP_DataAuth.DA_Update();

            if (strErrorCode != ARAP_DataAuth.ERRORCODE_OK) return;
            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, "BgwDA: Auth data updated\r\n");

            // Kept local here, since this flow does not use the trial-font count.
            int intTrialFont = 0;
            strErrorCode = ARAP_FontList.FL_CheckLicense(out intTrialFont);

            // A sync request from the license check counts as passed once the automatic submission
            // returns OK.
            if (strErrorCode == ARAP_FontList.ERRORCODE_OK_RaiseMemberSyncSave)
            {
                ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, "BgwDA: Submit MSS, auto\r\n");
                strErrorCode = ARAP_DataUsage.DU_SubmitMemberSync(FENVINO_MemberSync_Save.API_REQUEST_VALUE_ApiMode_Auto);

                if (strErrorCode != ARAP_DataUsage.ERRORCODE_OK)
                {
                    return;
                }
            }
            else if (strErrorCode != ARAP_FontList.ERRORCODE_OK) return;

            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, "BgwDA: License checked\r\n");

            strErrorCode = ARAP_DataUsage.DU_Save();

            if (strErrorCode != ARAP_DataUsage.ERRORCODE_OK) return;
            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, "BgwDA: DU saved\r\n");

            strErrorCode = ARAP_FlowDataAuth.ERRORCODE_OK;
            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, "BgwDA: Done\r\n");
        }

        private void EV_BgwWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "BgwEvent: FlowDA Completing\r\n");

            if (strErrorCode.Equals(ARAP_FlowDataAuth.ERRORCODE_OK))
            {
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, string.Format("FlowDA: OK\r\n"));
                string strMsg = App.Current.FindResource("UI_Message_FlowDataAuth_Ok") as string;
                MT_Result_Ok(strMsg);
            }
            else if (strErrorCode.Equals(ARAP_DataAuth.ERRORCODE_FAILED_NetworkConnection))
            {
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, string.Format("FlowDA: Failed. Connection\r\n"));
                string strMsg = App.Current.FindResource("UI_Message_FlowDataAuth_Failed_Network") as string;
                MT_Result_Failed(strMsg);
            }
            else if (strErrorCode.Equals(ARAP_DataAuth.ERRORCODE_FAILED_ParseData))
            {
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, string.Format("FlowDA: Failed. Data\r\n"));
                string strMsg = App.Current.FindResource("UI_Message_FlowDataAuth_Failed_Parse") as string;
                MT_Result_Failed(strMsg);
            }
            else if (strErrorCode.Equals(ARAP_DataAuth.ERRORCODE_FAILED_WriteFile))
            {
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, string.Format("FlowDA: Failed. Write file\r\n"));
                string strMsg = App.Current.FindResource("UI_Message_FlowDataAuth_Failed_Write") as string;
                MT_Result_Failed(strMsg);
            }
            else
            {
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, string.Format("FlowDA: Failed. Something wrong. Code={0}\r\n", strErrorCode));
                string strMsg = string.Format(App.Current.FindResource("UI_Message_FlowDataAuth_Failed_Other") as string, strErrorCode);
                MT_Result_Failed(strMsg);
            }

            // Change main page mask
            App.wdMainWindow.UI_MainWindow_BodyArea_OrderPage_TopMask.Visibility = Visibility.Collapsed;
            App.wdMainWindow.UI_MainWindow_BodyArea_FontPage_FontList_TopMask.Visibility = Visibility.Collapsed;

            // Restores the arrow cursor that MT_RunFlow set to Wait.
            App.wdMainWindow.Cursor = Cursors.Arrow;

            // Reset to Idle before FW_ProcessFlowQueue so the dispatcher can start the next queued
            // flow.
            ARAP_FlowSequentialDispatcher.fnCurrentRunning = ARAP_FlowSequentialDispatcher.FlowName.Idle;
            ARAP_FlowSequentialDispatcher.FW_ProcessFlowQueue();

            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "BgwEvent: FlowDA Done\r\n" + (booRaiseAnotherFlow == true ? string.Empty : "\r\n"));
        }

        private void MT_Result_Ok(string strErrorMsg)
        {
            // Needs both the flag and a non-empty message. Timers are paused while the modal box
            // is open and resumed after it closes.
            if (this.booNeedReportWhenOk == true && strErrorMsg != string.Empty)
            {
                ARAP_Timer.DT_PauseAllTimer();

                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, "FlowDP: Open Msg\r\n");
                System.Windows.MessageBox.Show(Application.Current.MainWindow, strErrorMsg, ARAP_Parameter.MSGBOX_Title, System.Windows.MessageBoxButton.OK, MessageBoxImage.Information);
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, "FlowDP: Close Msg\r\n");

                ARAP_Timer.DT_ResumeAllTimer();
            }

            // Display font
            ARAP_FontList.FL_SendToDisplay();
        }

        private void MT_Result_Failed(string strErrorMsg)
        {
            // booNeedReportWhenFailed is false from MT_RunFlow, so this block is skipped and
            // failures are only logged.
            if (this.booNeedReportWhenFailed == true && strErrorMsg != string.Empty)
            {
                ARAP_Timer.DT_PauseAllTimer();

                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, "FlowDP: Open Msg\r\n");
                System.Windows.MessageBox.Show(Application.Current.MainWindow, strErrorMsg, ARAP_Parameter.MSGBOX_Title, System.Windows.MessageBoxButton.OK, MessageBoxImage.Warning);
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, "FlowDP: Close Msg\r\n");

                ARAP_Timer.DT_ResumeAllTimer();
            }
        }
    }
}
