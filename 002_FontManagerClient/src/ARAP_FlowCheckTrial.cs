/*
 * Runs a license and trial check on a background worker, then decides on the UI thread what
 * happens next. MT_RunFlow wires up a fresh BackgroundWorker. BGW_Worker_DoWork checks the
 * license, submits an automatic member sync when asked to, saves usage data, and leaves a result
 * code in strErrorCode for the completion handler to read. On success the fonts are sent to
 * display. On any other code the login state is dropped and the dispatcher queue is replaced with
 * a LogOut flow. Afterwards the handler either starts the font-trial timer or queues a CheckUpdate
 * flow, then marks the dispatcher idle and asks it to process its queue.
 */
using FontManagerClient.FENVINO_WebClient;
using System;
using System.Net.Http;
using System.Windows;
using System.ComponentModel;
using System.Timers;
using Newtonsoft.Json;
using System.Windows.Media.Animation;

namespace FontManagerClient
{
    class ARAP_FlowCheckTrial
    {
        private bool booNeedReportWhenOk { get; set; } = false;
        private bool booNeedReportWhenFailed { get; set; } = false;
        private string strErrorCode { get; set; } = string.Empty;
        private bool booRaiseAnotherFlow = false;
        /// <summary>
        /// Written on the worker thread through the out argument of FL_CheckLicense and read
        /// afterwards by the completion handler.
        /// </summary>
        private int intTrialFont = 0;

        public static readonly string ERRORCODE_OK = "FLOW_CheckTrial_0";

        public ARAP_FlowCheckTrial()
        {
            
        }

        private BackgroundWorker bgwWorker;

        public void MT_RunFlow()
        {
            ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, string.Format("FlowCT: Start\r\n"));

            booNeedReportWhenOk = false;
            booNeedReportWhenFailed = true;

            // A new worker is built on each call, but every run of one instance shares
            // strErrorCode and intTrialFont.
            bgwWorker = new BackgroundWorker();
            bgwWorker.WorkerReportsProgress = false;
            bgwWorker.WorkerSupportsCancellation = false;
            bgwWorker.DoWork += new DoWorkEventHandler(BGW_Worker_DoWork);
            bgwWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(EV_BgwWorker_RunWorkerCompleted);

            ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, string.Format("FlowCT: Launching BGW\r\n"));
            bgwWorker.RunWorkerAsync();
        }

        private void BGW_Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Applies the app culture to the worker thread so formatting and resource lookups in
            // the calls below follow it.
            System.Threading.Thread.CurrentThread.CurrentUICulture = ARAP_Parameter.ciAppCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = ARAP_Parameter.ciAppCulture;

            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, "BgwCT: Start. Getting information\r\n");

            strErrorCode = ARAP_FontList.FL_CheckLicense(out intTrialFont);

            // A license result that asks for a member sync counts as success once the automatic
            // sync submission returns OK. Any other non-OK result ends the work with that code
            // left in strErrorCode.
            if (strErrorCode == ARAP_FontList.ERRORCODE_OK_RaiseMemberSyncSave)
            {
                ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, "BgwCT: Submit MSS, auto\r\n");
                strErrorCode = ARAP_DataUsage.DU_SubmitMemberSync(FENVINO_MemberSync_Save.API_REQUEST_VALUE_ApiMode_Auto);

                if (strErrorCode != ARAP_DataUsage.ERRORCODE_OK)
                {
                    return;
                }
            }
            else if (strErrorCode != ARAP_FontList.ERRORCODE_OK) return;

            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, "BgwCT: Trial checked\r\n");

            strErrorCode = ARAP_DataUsage.DU_Save();

            if (strErrorCode != ARAP_DataUsage.ERRORCODE_OK) return;
            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, "BgwCT: DU saved\r\n");

            // The completion handler compares against this same constant, so both places must
            // change together.
            strErrorCode = ARAP_FlowCheckLicense.ERRORCODE_OK;
            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, "BgwCT: Done\r\n");
        }

        private void EV_BgwWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "BgwEvent: FlowCT Completing\r\n");

            if (strErrorCode.Equals(ARAP_FlowCheckLicense.ERRORCODE_OK))
            {
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, string.Format("FlowCT: OK\r\n"));
                string strMsg = App.Current.FindResource("UI_Message_FlowCheckTrial_Ok") as string;
                MT_Result_Ok(strMsg);
            }
            else
            {
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, string.Format("FlowCT: Failed. Something wrong. Code={0}\r\n", strErrorCode));
                string strMsg = string.Format(App.Current.FindResource("UI_Message_FlowCheckTrial_Failed_Other") as string, strErrorCode);
                MT_Result_Failed_ReLogIn(strMsg);
            }

            // Runs whatever the outcome above. For example, intTrialFont 2 starts the trial timer
            // with tsFontTrial, while 0 queues CheckUpdate for the current page.
            if (intTrialFont > 0)
            {
                ARAP_Timer.dTimerFontTrial.DT_Start(ARAP_Timer.tsFontTrial);
            }
            else
            {
                // Raise Flow CU
                ARAP_Logger.LG_AddEventLogN(ARAP_Logger.LogLevel.INFOR, 1, "FlowCT: Raise FlowCU\r\n");
                booRaiseAnotherFlow = true;

                bool booChangeDisplayToCurrentPage = true;
                ARAP_FlowSequentialDispatcher.flowQueue.Add(new ARAP_FlowSequentialDispatcher.FlowQueueItem(ARAP_FlowSequentialDispatcher.FlowName.CheckUpdate,
                new object[] { ARAP_FlowCheckUpdate.NextDisplayPage.CurrentPage, booChangeDisplayToCurrentPage }));
            }

            // Marking the dispatcher idle before processing lets it start the next queued flow,
            // including a CheckUpdate just added.
            ARAP_FlowSequentialDispatcher.fnCurrentRunning = ARAP_FlowSequentialDispatcher.FlowName.Idle;
            ARAP_FlowSequentialDispatcher.FW_ProcessFlowQueue();

            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "BgwEvent: FlowCT Done\r\n" + (booRaiseAnotherFlow == true ? string.Empty : "\r\n"));
        }

        private void MT_Result_Ok(string strErrorMsg)
        {
            if (this.booNeedReportWhenOk == true && strErrorMsg != string.Empty)
            {
                ARAP_Timer.DT_PauseAllTimer();

                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, "FlowCT: Open Msg\r\n");
                System.Windows.MessageBox.Show(Application.Current.MainWindow, strErrorMsg, ARAP_Parameter.MSGBOX_Title, System.Windows.MessageBoxButton.OK, MessageBoxImage.Information);
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, "FlowCT: Close Msg\r\n");

                ARAP_Timer.DT_ResumeAllTimer();
            }

            // Display font
            ARAP_FontList.FL_SendToDisplay();
        }

        /// <summary>
        /// Being async void, this method returns to the completion handler at the first await that
        /// has not finished. The handler's later steps can then run before the queue below is
        /// cleared.
        /// </summary>
        private async void MT_Result_Failed_ReLogIn(string strErrorMsg)
        {
            if (App.booWebSocket == true)
            {
                await ARAP_Parameter.arWebSocketClientv2.WS_Async_Disconnect();
            }

            ARAP_Parameter.booLoggedIn = false;
            App.wdMainWindow.UI_MainWindow_BodyArea_NaviBlock_PageControlBlock_MemberPageToggleButton.IsChecked = false;

            ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, string.Format("FlowCT: Clear all queuing flow\r\n"));
            // Clearing first drops any flows still waiting, so LogOut, carrying the message, is
            // left as the only queued item.
            ARAP_FlowSequentialDispatcher.flowQueue.Clear();
            ARAP_FlowSequentialDispatcher.flowQueue.Add(new ARAP_FlowSequentialDispatcher.FlowQueueItem(ARAP_FlowSequentialDispatcher.FlowName.LogOut,
                new object[] { strErrorMsg }));
            string strMsg = ARAP_FlowSequentialDispatcher.FW_GetStatus();
            ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, string.Format("FlowCT: Raise FlowLO,\t{0}", strMsg));

            booRaiseAnotherFlow = true;
        }
    }
}
