/*
 * Runs the activation of one order item's group on a background worker, then turns the resulting
 * code into user feedback and follow-up flow scheduling. MT_RunFlow marks the Activate flow as
 * current in ARAP_FlowSequentialDispatcher, stores its parameters and starts a fresh worker. The
 * worker calls ARAP_OrderList.OL_ActivateItemGroup and leaves a code in strErrorCode. The
 * completed handler maps that code to a localized message, runs the OK or failed handler, then
 * sets the dispatcher back to Idle and processes its queue. On success, a CheckUpdate flow is
 * queued before that queue is processed.
 */
using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.Linq;
using System.Management;
using System.Threading;
using System.Windows;

namespace FontManagerClient
{
    internal class ARAP_FlowActivateItemGroup
    {
        /// <summary>
        /// Kept distinct from ARAP_OrderList.ERRORCODE_OK. The worker swaps the order-list OK code
        /// for this one, and only this value takes the success branch of the completed handler.
        /// </summary>
        public static readonly string ERRORCODE_OK = "FLOW_ActiavteItemGroup_0";

        // Results.
        private string strErrorCode = string.Empty;
        /// <summary>
        /// MT_RunFlow sets this false, so a successful run never opens a message box even though a
        /// success text is looked up.
        /// </summary>
        private bool booNeedReportWhenOk { get; set; }
        /// <summary>
        /// MT_RunFlow sets this true, so every failure branch opens a modal message box with its
        /// localized text.
        /// </summary>
        private bool booNeedReportWhenFailed { get; set; }

        // Parameter from API layer.
        public ARAP_OrderList.DisplayOrderItem dOrderItem { get; set; }
        public string strOrderStatusOld { get; set; }

        /// <summary>
        /// A new worker is created on each MT_RunFlow call, so each worker gets its handlers
        /// attached exactly once.
        /// </summary>
        private BackgroundWorker bgwWorker;

        /// <summary>
        /// Set to true only in MT_Result_Ok when a CheckUpdate flow is queued. Here it only decides
        /// whether the Done log entry ends with an extra blank line.
        /// </summary>
        private bool booRaiseAnotherFlow;

        public ARAP_FlowActivateItemGroup()
        {
        }

        /// <summary>
        /// Call this on the UI thread. RunWorkerCompleted is raised on the thread that called
        /// RunWorkerAsync, and the completed handler touches WPF windows and message boxes.
        /// </summary>
        public void MT_RunFlow(ARAP_OrderList.DisplayOrderItem dOrderItemN, string strOrderStatusOldN)
        {
            // FLOW BLOCK START.
            ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, $"FlowAI: Start{Environment.NewLine}");

            // Set this flow to current.
            ARAP_FlowSequentialDispatcher.fnCurrentRunning = ARAP_FlowSequentialDispatcher.FlowName.Activate;
            // FLOW BLOCK END.

            // Save parameter.
            dOrderItem = dOrderItemN;
            strOrderStatusOld = strOrderStatusOldN;

            // Prepare flow result param.
            booNeedReportWhenOk = false;
            booNeedReportWhenFailed = true;

            // The worker has no progress or cancellation support, so once started the activation
            // call always runs to its end.
            bgwWorker = new BackgroundWorker();
            bgwWorker.WorkerReportsProgress = false;
            bgwWorker.WorkerSupportsCancellation = false;
            bgwWorker.DoWork += new DoWorkEventHandler(this.BGW_Worker_DoWork);
            bgwWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.EV_BgwWorker_RunWorkerCompleted);
            ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, $"FlowAI: Launching BGW{Environment.NewLine}");
            // Returns at once; the result reaches the rest of the class only through
            // EV_BgwWorker_RunWorkerCompleted.
            bgwWorker.RunWorkerAsync();
        }
        private void BGW_Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // DoWork runs on a thread-pool thread, so the app culture is applied here for any
            // culture-dependent work inside the order-list call.
            Thread.CurrentThread.CurrentUICulture = ARAP_Parameter.ciAppCulture;
            Thread.CurrentThread.CurrentCulture = ARAP_Parameter.ciAppCulture;

            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, "BgwAI: Start\r\n");

            // On a failure code, the early return leaves that order-list code in strErrorCode, and
            // the completed handler matches it against the ARAP_OrderList error constants.
            strErrorCode = ARAP_OrderList.OL_ActivateItemGroup(dOrderItem.strActivationStr);
            if (strErrorCode != ARAP_OrderList.ERRORCODE_OK)
            {
                return;
            }
            // Without this replacement, a successful activation would fall through to the Other
            // failure branch, because the handler tests this class's ERRORCODE_OK.
            strErrorCode = ERRORCODE_OK;
        }
        private void EV_BgwWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "BgwEvent: FlowAI Completing\r\n");

            // Example: if OL_ActivateItemGroup returns ERRORCODE_FAILED_WriteFile, the write-file
            // message is shown. A code matching no branch lands in the last one, where it is both
            // logged and formatted into the message.
            if (strErrorCode.Equals(ERRORCODE_OK))
            {
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, $"FlowAI: OK{Environment.NewLine}");

                string strErrorMsg = Application.Current.FindResource("UI_Message_FlowActivateItemGroup_OK") as string;
                MT_Result_Ok(strErrorMsg);
            }
            else if (strErrorCode.Equals(ARAP_OrderList.ERRORCODE_FAILED_NetworkConnection))
            {
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, $"FlowAI: Failed. Connection{Environment.NewLine}");

                string strErrorMsg = Application.Current.FindResource("UI_Message_FlowActivateItemGroup_Failed_Network") as string;
                MT_Result_Failed(strErrorMsg);
            }
            else if (strErrorCode.Equals(ARAP_OrderList.ERRORCODE_FAILED_ParseData))
            {
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, $"FlowAI: Failed. Data{Environment.NewLine}");

                string strErrorMsg = Application.Current.FindResource("UI_Message_FlowActivateItemGroup_Failed_Parse") as string;
                MT_Result_Failed(strErrorMsg);
            }
            else if (strErrorCode.Equals(ARAP_OrderList.ERRORCODE_FAILED_WriteFile))
            {
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, $"FlowAI: Failed. Write file{Environment.NewLine}");

                string strErrorMsg = Application.Current.FindResource("UI_Message_FlowActivateItemGroup_Failed_Write") as string;
                MT_Result_Failed(strErrorMsg);
            }
            else if (strErrorCode.Equals(ARAP_OrderList.ERRORCODE_FAILED_UnusedNumIsZero))
            {
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, $"FlowAI: Failed. All unused auth are exhausted{Environment.NewLine}");

                string strErrorMsg = Application.Current.FindResource("UI_Message_FlowActivateItemGroup_Failed_UnusedNumIsZero") as string;
                MT_Result_Failed(strErrorMsg);
            }
            else
            {
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, $"FlowAI: Failed. Something wrong. Code={strErrorCode}{Environment.NewLine}");

                // The Other resource is passed to string.Format with the raw error code as its
                // only argument.
                string strErrorMsg = string.Format(Application.Current.FindResource("UI_Message_FlowActivateItemGroup_Failed_Other") as string, strErrorCode);
                MT_Result_Failed(strErrorMsg);
            }

            // FLOW BLOCK START.
            // Clear current flow, and raise next flow in queue.
            ARAP_FlowSequentialDispatcher.fnCurrentRunning = ARAP_FlowSequentialDispatcher.FlowName.Idle;
            // The result handlers have already run by this point, so a CheckUpdate queued by
            // MT_Result_Ok is in flowQueue. Idle is set just before this, marking this flow as
            // finished.
            ARAP_FlowSequentialDispatcher.FW_ProcessFlowQueue();

            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "BgwEvent: FlowAI Done\r\n" + ((this.booRaiseAnotherFlow == true) ? String.Empty : "\r\n"));
            // FLOW BLOCK END.
        }

        private void MT_Result_Ok(string strErrorMsg)
        {
            // Both conditions must hold. With booNeedReportWhenOk false, this block is skipped on
            // every run.
            if (booNeedReportWhenOk && (strErrorMsg != String.Empty))
            {
                // The app's timers are paused while the modal box blocks the UI thread and are
                // resumed after it closes.
                ARAP_Timer.DT_PauseAllTimer();

                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, "FlowAI: Open Msg\r\n");
                MessageBox.Show(Application.Current.MainWindow, strErrorMsg, ARAP_Parameter.MSGBOX_Title, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, "FlowAI: Close Msg\r\n");

                ARAP_Timer.DT_ResumeAllTimer();
            }

            // FL & OL need full refresh.
            ARAP_DataAuth.strDataAuthVersion = string.Empty;
            // Both versions are cleared before CheckUpdate is queued below, so that flow starts
            // with them reset.
            ARAP_OrderList.strOrderListVersion = string.Empty;
            ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, $"FlowAI: Reset FL and OL versions\r\n");

            // Show auth success UI.
            App.wdMainWindow.UI_MainWindow_TutorialPage_Popup.Tag = 2;
            // Tag is assigned before IsOpen, so the popup already carries its value when it opens.
            App.wdMainWindow.UI_MainWindow_TutorialPage_Popup.IsOpen = true;

            // FLOW BLOCK START.
            // Part A. Launch FLow CU to fetch new data.
            string strFlowState = ARAP_FlowSequentialDispatcher.FW_GetStatus();
            // The CheckUpdate flow is only queued here. It starts when the completed handler calls
            // FW_ProcessFlowQueue after resetting to Idle.
            ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, $"FlowAI: Raise FlowCU,\t{strFlowState}");
            booRaiseAnotherFlow = true;
            ARAP_FlowSequentialDispatcher.flowQueue.Add(new ARAP_FlowSequentialDispatcher.FlowQueueItem(
                ARAP_FlowSequentialDispatcher.FlowName.CheckUpdate,
                new object[] { ARAP_FlowCheckUpdate.NextDisplayPage.CurrentPage, true }
            ));
            // FLOW BLOCK END.
        }
        /// <summary>
        /// Apart from the optional message box, a failed activation changes no data or UI state.
        /// </summary>
        private void MT_Result_Failed(string strErrorMsg)
        {
            if (booNeedReportWhenFailed && (strErrorMsg != String.Empty))
            {
                ARAP_Timer.DT_PauseAllTimer();

                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, "FlowAI: Open Msg\r\n");
                MessageBox.Show(Application.Current.MainWindow, strErrorMsg, ARAP_Parameter.MSGBOX_Title, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, "FlowAI: Close Msg\r\n");

                ARAP_Timer.DT_ResumeAllTimer();
            }
        }

    }
}
