using FontManagerClient.FENVINO_WebClient;
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace FontManagerClient {
    /// <summary>
    /// Background licence check. It syncs usage when asked, updates device data, saves, and logs
    /// the user out when any step fails.
    /// </summary>
    class SYNODEX_FlowCheckLicense {

        public static readonly String ERRORCODE_OK = "FLOW_CheckLicense_0";
        private String strErrorCode = String.Empty;

        private BackgroundWorker bgwWorker;

        private Boolean booNeedReportWhenOk { get; set; }
        private Boolean booNeedReportWhenFailed { get; set; }
        private Boolean booRaiseAnotherFlow;

        public void MT_RunFlow() {
            SYNODEX_Logger.LG_AddFlowLog(SYNODEX_Logger.LogLevel.INFOR, String.Format("FlowCL: Start\r\n"));
            SYNODEX_FlowSequentialDispatcher.fnCurrentRunning = SYNODEX_FlowSequentialDispatcher.FlowName.CheckLicense;

            booNeedReportWhenOk = false;
            // A failure is always reported. Success is reported only when booNeedReportWhenOk is
            // set, and this flow sets it to false.
            booNeedReportWhenFailed = true;

            // Prepare worker
            this.bgwWorker = new BackgroundWorker();
            bgwWorker.WorkerReportsProgress = false;
            bgwWorker.WorkerSupportsCancellation = false;
            bgwWorker.DoWork += new DoWorkEventHandler(this.BGW_Worker_DoWork);
            bgwWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.EV_BgwWorker_RunWorkerCompleted);

            // Start worker
            SYNODEX_Logger.LG_AddFlowLog(SYNODEX_Logger.LogLevel.INFOR, String.Format("FlowCL: Launching BGW\r\n"));
            bgwWorker.RunWorkerAsync();
        }

        private void BGW_Worker_DoWork(object sender, DoWorkEventArgs e) {

            // A worker thread does not take the app culture, so it is set here before any
            // formatting or loading of resources.
            Thread.CurrentThread.CurrentUICulture = SYNODEX_Parameter.ciAppCulture;
            Thread.CurrentThread.CurrentCulture = SYNODEX_Parameter.ciAppCulture;

            SYNODEX_Logger.LG_AddBgwLog(SYNODEX_Logger.LogLevel.INFOR, "BgwCL: Start. Getting information\r\n");

            Int32 intDiffOffsetSec = 0;
            strErrorCode = SYNODEX_FontList.FL_CheckLicense(out intDiffOffsetSec);
            // A special OK code asks for a member sync first. The sync's own result code then
            // replaces the licence code.
            if (strErrorCode == SYNODEX_FontList.ERRORCODE_OK_RaiseMemberSyncSave) {
                SYNODEX_Logger.LG_AddBgwLog(SYNODEX_Logger.LogLevel.INFOR, "BgwCL: Submit MSS, auto\r\n");
                strErrorCode = SYNODEX_DataUsage.DU_SubmitMemberSync(FENVINO_MemberSync_Save.API_REQUEST_VALUE_ApiMode_Auto);
                if (strErrorCode != SYNODEX_DataUsage.ERRORCODE_OK) {
                    // Each step returns early and leaves its own failing code in strErrorCode.
                    // ERRORCODE_OK is set only after every step succeeds.
                    return;
                }
            } else if (strErrorCode != SYNODEX_FontList.ERRORCODE_OK) {
                return;
            }
            SYNODEX_Logger.LG_AddBgwLog(SYNODEX_Logger.LogLevel.INFOR, "BgwCL: License checked\r\n");

            // Update OWD
            strErrorCode = SYNODEX_DeviceInfo.DI_UpdateOnewayTime();
            if (strErrorCode != SYNODEX_DeviceInfo.ERRORCODE_OK) {
                return;
            }
            SYNODEX_Logger.LG_AddBgwLog(SYNODEX_Logger.LogLevel.INFOR, "BgwCL: OWD updated\r\n");

            // Save to file
            strErrorCode = SYNODEX_DataUsage.DU_Save();
            if (strErrorCode != SYNODEX_DataUsage.ERRORCODE_OK) {
                return;
            }
            SYNODEX_Logger.LG_AddBgwLog(SYNODEX_Logger.LogLevel.INFOR, "BgwCL: DU saved\r\n");

            // Save DI data to local
            strErrorCode = SYNODEX_DeviceInfo.DI_Save();
            if (strErrorCode != SYNODEX_DeviceInfo.ERRORCODE_OK) {
                return;
            }
            SYNODEX_Logger.LG_AddBgwLog(SYNODEX_Logger.LogLevel.INFOR, "BgwCL: DI saved\r\n");

            strErrorCode = ERRORCODE_OK;
            SYNODEX_Logger.LG_AddBgwLog(SYNODEX_Logger.LogLevel.INFOR, "BgwCL: Done\r\n");
        }

        private void EV_BgwWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {

            SYNODEX_Logger.LG_AddEventLog(SYNODEX_Logger.LogLevel.INFOR, "BgwEvent: FlowCL Completing\r\n");

            // This counts every queued entry, not only the ones Queuing. Entries that are done or
            // running also trigger a dispatch and show the progress bar.
            Int32 intDownloadQueuingCount = SYNODEX_FlowDownloadFontDispatcher.dqiListDownloadJobQueue.Count();
            if (intDownloadQueuingCount > 0) {
                SYNODEX_Logger.LG_AddFlowLog(SYNODEX_Logger.LogLevel.INFOR, String.Format("FlowCL: FDC count = {0}\r\n", intDownloadQueuingCount.ToString()));
                booRaiseAnotherFlow = true;
                App.wdMainWindow.UI_MainWindow_BodyArea_FontPage_TotalProgressBar.Visibility = Visibility.Visible;
                SYNODEX_FlowDownloadFontDispatcher.FDC_DispatchDownloadJob();
            }

            // Report if licensem isn't OK
            if (strErrorCode.Equals(SYNODEX_FlowCheckLicense.ERRORCODE_OK)) {
                SYNODEX_Logger.LG_AddFlowLog(SYNODEX_Logger.LogLevel.INFOR, String.Format("FlowCL: OK\r\n"));

                String strMsg = App.Current.FindResource("UI_Message_FlowCheckLicense_Ok") as String;

                MT_Result_Ok(strMsg);
            } else {
                SYNODEX_Logger.LG_AddFlowLog(SYNODEX_Logger.LogLevel.WARNI, String.Format("FlowCL: Failed. Something wrong. Code={0}\r\n", strErrorCode));

                String strMsg = String.Format(App.Current.FindResource("UI_Message_FlowCheckLicense_Failed_Other") as String, strErrorCode);

                MT_Result_Failed_ReLogIn(strMsg);
            }

            // The flow is marked Idle before the flow queue is processed. Otherwise the next flow
            // would see this one still running.
            SYNODEX_FlowSequentialDispatcher.fnCurrentRunning = SYNODEX_FlowSequentialDispatcher.FlowName.Idle;
            SYNODEX_FlowSequentialDispatcher.FW_ProcessFlowQueue();
            SYNODEX_Logger.LG_AddEventLog(SYNODEX_Logger.LogLevel.INFOR, "BgwEvent: FlowCL Done\r\n" + (booRaiseAnotherFlow ? String.Empty : "\r\n"));
        }

        private void MT_Result_Ok(String strErrorMsg) {
            if (booNeedReportWhenOk && strErrorMsg != String.Empty) {
                // Timers are paused while the modal box is open, so timed flows do not start
                // underneath it.
                SYNODEX_Timer.DT_PauseAllTimer();
                SYNODEX_Logger.LG_AddFlowLog(SYNODEX_Logger.LogLevel.INFOR, "FlowCL: Open Msg\r\n");
                MessageBox.Show(App.Current.MainWindow, strErrorMsg, SYNODEX_Parameter.MSGBOX_Title, MessageBoxButton.OK, MessageBoxImage.Information);
                SYNODEX_Logger.LG_AddFlowLog(SYNODEX_Logger.LogLevel.INFOR, "FlowCL: Close Msg\r\n");
                SYNODEX_Timer.DT_ResumeAllTimer();
            }
            SYNODEX_FontList.FL_SendToDisplay();
        }

        /// <summary>
        /// async void: the caller does not wait for it. The code after the await runs later, after
        /// the completion handler has gone on to process the flow queue.
        /// </summary>
        private async void MT_Result_Failed_ReLogIn(String strErrorMsg) {
            if (App.booWebSocket) {
                await SYNODEX_Parameter.arWebSocketClientv2.WS_Async_Disconnect();
            }
            SYNODEX_Parameter.booLoggedIn = false;
            App.wdMainWindow.UI_MainWindow_BodyArea_NaviBlock_PageControlBlock_MemberPageToggleButton.IsChecked = false;

            SYNODEX_Logger.LG_AddFlowLog(SYNODEX_Logger.LogLevel.INFOR, String.Format("FlowCL: Clear all queuing flow\r\n"));
            // Drops every pending flow so that LogOut, carrying the error message, is the only one
            // left.
            SYNODEX_FlowSequentialDispatcher.flowQueue.Clear();
            SYNODEX_FlowSequentialDispatcher.flowQueue.Add(new SYNODEX_FlowSequentialDispatcher.FlowQueueItem(SYNODEX_FlowSequentialDispatcher.FlowName.LogOut, strErrorMsg));
            String strStatus = SYNODEX_FlowSequentialDispatcher.FW_GetStatus();
            SYNODEX_Logger.LG_AddFlowLog(SYNODEX_Logger.LogLevel.INFOR, String.Format("FlowCL: Raise FlowLO,\t{0}", strStatus));
            booRaiseAnotherFlow = true;
        }

    }
}
