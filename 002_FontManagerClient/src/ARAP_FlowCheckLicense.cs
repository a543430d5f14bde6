/*
 * Runs the license check as a background flow and acts on its result when the worker completes.
 * MT_RunFlow marks CheckLicense as the running sequential flow and starts a BackgroundWorker. The
 * worker runs, in this order, the license check, an optional member-sync submit, the one-way time
 * update, the DU save and the DI save, and stops at the first step that does not return OK. The
 * completion handler dispatches any queued font downloads. It then either sends the font list to
 * display or clears the flow queue and queues a LogOut flow, and finally sets the dispatcher Idle
 * and processes its queue. strErrorCode carries the outcome from the worker to the handler.
 */
using FontManagerClient.FENVINO_WebClient;
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace FontManagerClient {
    class ARAP_FlowCheckLicense {

        /// <summary>
        /// The completion handler treats only this value as success, and the worker sets it only
        /// after every step has returned OK.
        /// </summary>
        public static readonly String ERRORCODE_OK = "FLOW_CheckLicense_0";
        /// <summary>
        /// Written by the worker and read by the completion handler. After an early return it still
        /// holds the failing step's code, which is formatted into the failure message.
        /// </summary>
        private String strErrorCode = String.Empty;

        private BackgroundWorker bgwWorker;

        /// <summary>
        /// These flags gate whether MT_Result_Ok shows a message box. MT_RunFlow sets them on each
        /// run, with reporting on success turned off.
        /// </summary>
        private Boolean booNeedReportWhenOk { get; set; }
        private Boolean booNeedReportWhenFailed { get; set; }
        /// <summary>
        /// Set when the handler dispatches downloads or queues LogOut. Here it only decides whether
        /// the final event log line gets an extra blank line.
        /// </summary>
        private Boolean booRaiseAnotherFlow;

        public void MT_RunFlow() {
            ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, String.Format("FlowCL: Start\r\n"));
            // The flow is marked as running before the worker starts, so the sequential dispatcher
            // sees it as busy until the completion handler sets Idle.
            ARAP_FlowSequentialDispatcher.fnCurrentRunning = ARAP_FlowSequentialDispatcher.FlowName.CheckLicense;

            booNeedReportWhenOk = false;
            booNeedReportWhenFailed = true;

            // Prepare worker
            this.bgwWorker = new BackgroundWorker();
            // Progress reporting and cancellation are off, so the flow always runs until DoWork
            // returns. Both handlers are attached before RunWorkerAsync is called.
            bgwWorker.WorkerReportsProgress = false;
            bgwWorker.WorkerSupportsCancellation = false;
            bgwWorker.DoWork += new DoWorkEventHandler(this.BGW_Worker_DoWork);
            bgwWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.EV_BgwWorker_RunWorkerCompleted);

            // Start worker
            ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, String.Format("FlowCL: Launching BGW\r\n"));
            bgwWorker.RunWorkerAsync();
        }

        private void BGW_Worker_DoWork(object sender, DoWorkEventArgs e) {

            // The worker runs on a separate thread that does not pick up the application culture,
            // so it is set here for code running on this thread.
            Thread.CurrentThread.CurrentUICulture = ARAP_Parameter.ciAppCulture;
            Thread.CurrentThread.CurrentCulture = ARAP_Parameter.ciAppCulture;

            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, "BgwCL: Start. Getting information\r\n");

            Int32 intDiffOffsetSec = 0;
            strErrorCode = ARAP_FontList.FL_CheckLicense(out intDiffOffsetSec);
            // This separate OK code asks for a member-sync save first. The flow continues only if
            // that submit returns OK, and its code replaces the license code in strErrorCode.
            if (strErrorCode == ARAP_FontList.ERRORCODE_OK_RaiseMemberSyncSave) {
                ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, "BgwCL: Submit MSS, auto\r\n");
                strErrorCode = ARAP_DataUsage.DU_SubmitMemberSync(FENVINO_MemberSync_Save.API_REQUEST_VALUE_ApiMode_Auto);
                if (strErrorCode != ARAP_DataUsage.ERRORCODE_OK) {
                    return;
                }
            } else if (strErrorCode != ARAP_FontList.ERRORCODE_OK) {
                return;
            }
            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, "BgwCL: License checked\r\n");

            // Update OWD
            strErrorCode = ARAP_DeviceInfo.DI_UpdateOnewayTime();
            if (strErrorCode != ARAP_DeviceInfo.ERRORCODE_OK) {
                return;
            }
            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, "BgwCL: OWD updated\r\n");

            // Save to file
            strErrorCode = ARAP_DataUsage.DU_Save();
            if (strErrorCode != ARAP_DataUsage.ERRORCODE_OK) {
                return;
            }
            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, "BgwCL: DU saved\r\n");

            // Save DI data to local
            strErrorCode = ARAP_DeviceInfo.DI_Save();
            if (strErrorCode != ARAP_DeviceInfo.ERRORCODE_OK) {
                return;
            }
            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, "BgwCL: DI saved\r\n");

            strErrorCode = ERRORCODE_OK;
            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, "BgwCL: Done\r\n");
        }

        private void EV_BgwWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {

            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "BgwEvent: FlowCL Completing\r\n");

            // Downloads queued while the check was running are dispatched whether or not the check
            // succeeded. The total progress bar is made visible first.
            Int32 intDownloadQueuingCount = ARAP_FlowDownloadFontDispatcher.dqiListDownloadJobQueue.Count();
            if (intDownloadQueuingCount > 0) {
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, String.Format("FlowCL: FDC count = {0}\r\n", intDownloadQueuingCount.ToString()));
                booRaiseAnotherFlow = true;
                App.wdMainWindow.UI_MainWindow_BodyArea_FontPage_TotalProgressBar.Visibility = Visibility.Visible;
                ARAP_FlowDownloadFontDispatcher.FDC_DispatchDownloadJob();
            }

            // Report if licensem isn't OK
            if (strErrorCode.Equals(ARAP_FlowCheckLicense.ERRORCODE_OK)) {
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, String.Format("FlowCL: OK\r\n"));

                String strMsg = App.Current.FindResource("UI_Message_FlowCheckLicense_Ok") as String;

                MT_Result_Ok(strMsg);
            } else {
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, String.Format("FlowCL: Failed. Something wrong. Code={0}\r\n", strErrorCode));

                String strMsg = String.Format(App.Current.FindResource("UI_Message_FlowCheckLicense_Failed_Other") as String, strErrorCode);

                MT_Result_Failed_ReLogIn(strMsg);
            }

            ARAP_FlowSequentialDispatcher.fnCurrentRunning = ARAP_FlowSequentialDispatcher.FlowName.Idle;
            ARAP_FlowSequentialDispatcher.FW_ProcessFlowQueue();
            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "BgwEvent: FlowCL Done\r\n" + (booRaiseAnotherFlow ? String.Empty : "\r\n"));
        }

        private void MT_Result_Ok(String strErrorMsg) {
            // The message appears only when success reporting is on and the message differs from
            // the empty string, and all timers are paused while the modal box is open. The font
            // list is sent to display in either case.
            if (booNeedReportWhenOk && strErrorMsg != String.Empty) {
                ARAP_Timer.DT_PauseAllTimer();
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, "FlowCL: Open Msg\r\n");
                MessageBox.Show(App.Current.MainWindow, strErrorMsg, ARAP_Parameter.MSGBOX_Title, MessageBoxButton.OK, MessageBoxImage.Information);
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, "FlowCL: Close Msg\r\n");
                ARAP_Timer.DT_ResumeAllTimer();
            }
            ARAP_FontList.FL_SendToDisplay();
        }

        /// <summary>
        /// Because this method is async void, the caller continues once the disconnect await is
        /// pending. In that case the login flag, queue clear and LogOut enqueue run only after the
        /// disconnect completes, which can be after the caller has already set Idle and processed
        /// the queue.
        /// </summary>
        private async void MT_Result_Failed_ReLogIn(String strErrorMsg) {
            if (App.booWebSocket) {
                await ARAP_Parameter.arWebSocketClientv2.WS_Async_Disconnect();
            }
            ARAP_Parameter.booLoggedIn = false;
            App.wdMainWindow.UI_MainWindow_BodyArea_NaviBlock_PageControlBlock_MemberPageToggleButton.IsChecked = false;

            ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, String.Format("FlowCL: Clear all queuing flow\r\n"));
            // Pending flows are discarded so that LogOut, carrying the failure message, is the
            // only flow left in the queue.
            ARAP_FlowSequentialDispatcher.flowQueue.Clear();
            ARAP_FlowSequentialDispatcher.flowQueue.Add(new ARAP_FlowSequentialDispatcher.FlowQueueItem(ARAP_FlowSequentialDispatcher.FlowName.LogOut, strErrorMsg));
            String strStatus = ARAP_FlowSequentialDispatcher.FW_GetStatus();
            ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, String.Format("FlowCL: Raise FlowLO,\t{0}", strStatus));
            booRaiseAnotherFlow = true;
        }

    }
}
