using System;
using System.Windows;
using System.ComponentModel;
using System.Threading;

namespace FontManagerClient
{
    /// <summary>
    /// Runs one member sync upload on a background worker and reports the result on the UI thread.
    /// Each instance is meant for a single run, since its error code and flags are set once in the
    /// constructor.
    /// </summary>
    public class ARAP_FlowMemberSyncSave
    {
        /// <summary>
        /// This is the flow's own success code, distinct from the data layer's code. It is set only
        /// after every background step has passed.
        /// </summary>
        public static readonly string ERRORCODE_OK = "FLOW_MemberSyncSave_0";

        private BackgroundWorker bgwWorker;

        private bool booNeedReportWhenOk { get; set; }
        private bool booNeedReportWhenFailed { get; set; }

        /// <summary>
        /// This starts empty. If the worker throws before assigning it, the completion handler
        /// finds no match and takes the "other" branch.
        /// </summary>
        private string strErrorCode { get; set; }
        private bool booRaiseAnotherFlow { get; set; }

        public string strApiMode { get; set; }

        // ================================================================================
        public ARAP_FlowMemberSyncSave()
        {
            // Member Variables
            strErrorCode = String.Empty;
            booRaiseAnotherFlow = false;

            // Flow Control Data
            booNeedReportWhenOk = false;
            // Failures pop a message box, but a lost network never does, because that path only
            // arms the retry timer.
            booNeedReportWhenFailed = true;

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
            // The dispatcher is marked busy before the worker starts. The completion handler must
            // set it back to Idle, or queued flows would never run.
            ARAP_FlowSequentialDispatcher.fnCurrentRunning = ARAP_FlowSequentialDispatcher.FlowName.MemberSyncSave;
            ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, String.Format("FlowMSS: Start, Launching BGW\r\n"));
            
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
            // Worker threads do not inherit the app culture, so both cultures are set here so that
            // formatting and resources match the UI thread.
            Thread.CurrentThread.CurrentCulture = ARAP_Parameter.ciAppCulture;
            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, "BgwMSS: Start\r\n");

            // Preparation
            strErrorCode = ARAP_DataUsage.DU_SubmitMemberSync(strApiMode);
            // On failure the data layer's code is kept as is, so the completion handler can tell
            // network, parse, write and rejection failures apart.
            if (strErrorCode != ARAP_DataUsage.ERRORCODE_OK) { return; }

            // Check and set state
            strErrorCode = ERRORCODE_OK;
            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, "BgwMSS: Done\r\n");
        }

        // ================================================================================
        // Things that interact to the windows/UI after BGW_Worker_DoWork is done. 
        // It runs in the main thread.
        private void EV_BgwWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "BgwEvent: FlowMSS Completing\r\n");

            // Sub routine base on the state
            {
                // The branches go by string equality on codes from two sources: the flow's own OK
                // and the data layer's failures. Any new failure code falls into the last branch.
                if (strErrorCode.Equals(ERRORCODE_OK))
                {
                    ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, String.Format("FlowMSS: OK\r\n"));

                    // Report if needed
                    string strMsg = Application.Current.FindResource("UI_Message_FlowMemberSyncSave_Ok") as string;
                    MT_Result_Ok(strMsg);
                }
                else if (strErrorCode.Equals(ARAP_DataUsage.ERRORCODE_FAILED_NetworkConnection))
                {
                    ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, String.Format("FlowMSS: Failed. Connection\r\n"));

                    // Report if needed
                    string strMsg = Application.Current.FindResource("UI_Message_FlowMemberSyncSave_Failed_Network") as string;
                    // A lost network schedules a retry instead of showing a box. The message is
                    // passed in but not displayed.
                    MT_Result_Failed_NoNetwork(strMsg);
                }
                else if (strErrorCode.Equals(ARAP_DataUsage.ERRORCODE_FAILED_ParseData))
                {
                    ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, String.Format("FlowMSS: Failed. Data\r\n"));

                    // Report if needed
                    string strMsg = Application.Current.FindResource("UI_Message_FlowMemberSyncSave_Failed_Parse") as string;
                    MT_Result_Failed(strMsg);
                }
                else if (strErrorCode.Equals(ARAP_DataUsage.ERRORCODE_FAILED_WriteFile))
                {
                    ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, String.Format("FlowMSS: Failed. Write file\r\n"));

                    // Report if needed
                    string strMsg = Application.Current.FindResource("UI_Message_FlowMemberSyncSave_Failed_Save") as string;
                    MT_Result_Failed(strMsg);
                }
                else if (strErrorCode.Equals(ARAP_DataUsage.ERRORCODE_FAILED_ServerRejected))
                {
                    ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, String.Format("FlowMSS: Failed. Server rejected\r\n"));

                    // Report if needed
                    string strMsg = Application.Current.FindResource("UI_Message_FlowMemberSyncSave_Failed_ServerRejected") as string;
                    MT_Result_Failed_ServerRejected(strMsg);
                }
                else
                {
                    ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, String.Format("FlowMSS: Failed. Something wrong. Code={0}\r\n", strErrorCode));

                    // Report if needed
                    string strTemplate = Application.Current.FindResource("UI_Message_FlowMemberSyncSave_Failed_Other") as string;
                    // The "other" resource is a format template whose {0} takes the raw error
                    // code.
                    string strMsg = String.Format(strTemplate, strErrorCode);
                    MT_Result_Failed(strMsg);
                }
            }

            // Clean up and prepare to exit - Reset running flow
            if (!booRaiseAnotherFlow)
            {
                ARAP_FlowSequentialDispatcher.fnCurrentRunning = ARAP_FlowSequentialDispatcher.FlowName.Idle;
                ARAP_FlowSequentialDispatcher.FW_ProcessFlowQueue();
            }
            // When another sync was raised, the blank separator line is left out so both runs stay
            // grouped in the log.
            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "BgwEvent: FlowMSS Done\r\n" + (booRaiseAnotherFlow ? String.Empty : "\r\n"));

            return;
        }

        // --------------------------------------------------------------------------------
        private void MT_Result_Ok(string strErrorMsg)
        {
            // If show message box
            if (booNeedReportWhenOk && strErrorMsg != String.Empty)
            {
                // Popup message
                ARAP_Timer.DT_PauseAllTimer();
                // Timers are paused around the modal box so that no tick starts a flow while the
                // dialog blocks the UI thread.
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, "FlowMSS: Open Msg\r\n");
                MessageBox.Show(Application.Current.MainWindow, strErrorMsg, ARAP_Parameter.MSGBOX_Title, MessageBoxButton.OK, MessageBoxImage.Information);
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, "FlowMSS: Close Msg\r\n");
                ARAP_Timer.DT_ResumeAllTimer();
            }

            // Determine if infinitively run MemberSaveSync until all Favorite and Loaded font lists are transmitted.
            if (ARAP_DataUsage.booFavoriteFontChanged || ARAP_DataUsage.booLoadedFontChanged)
            {
                // Favorite or Loaded font list had been changed, and did not success send to server before, or it just changed now, too. 
                // Enqueue HTTP POST MemberSyncSave immediately, in parallel way
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, "FlowMSS: Raise FlowMSS, parallel\r\n");
                booRaiseAnotherFlow = true;

                // A new instance is used because a BackgroundWorker cannot be restarted while its
                // completed handler is still running. The follow-up run always uses the manual API
                // mode.
                var flowMSK = new ARAP_FlowMemberSyncSave();
                flowMSK.strApiMode = FENVINO_WebClient.FENVINO_MemberSync_Save.API_REQUEST_VALUE_ApiMode_Manual;
                // This sets the dispatcher to MemberSyncSave again. The completion handler then
                // leaves it set, and the follow-up run resets it to Idle when it completes.
                flowMSK.MT_RunFlow();
            }
        }

        // --------------------------------------------------------------------------------
        private void MT_Result_Failed(string strErrorMsg)
        {
            // If show message box
            if (booNeedReportWhenFailed && strErrorMsg != String.Empty)
            {
                // Popup message
                ARAP_Timer.DT_PauseAllTimer();
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, "FlowMSS: Open Msg\r\n");
                MessageBox.Show(Application.Current.MainWindow, strErrorMsg, ARAP_Parameter.MSGBOX_Title, MessageBoxButton.OK, MessageBoxImage.Warning);
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, "FlowMSS: Close Msg\r\n");
                ARAP_Timer.DT_ResumeAllTimer();
            }
        }

        // --------------------------------------------------------------------------------
        private void MT_Result_Failed_NoNetwork(string strErrorMsg)
        {
            // Stop existing timer immediately.
            ARAP_Timer.DT_StopTimer(ARAP_Timer.dTimerMemberSyncSave);

            // dTimerMemberSyncSave create timer, register tick event and start timer for retry.
            ARAP_Timer.dTimerMemberSyncSave = new ARAP_Timer.ARAP_DispatcherTimer("TimerMSS");
            // Each new timer gets the main window's tick handler, which starts the next retry.
            ARAP_Timer.dTimerMemberSyncSave.Tick += App.wdMainWindow.EV_TimerMemberSyncSave_Tick;
            ARAP_Timer.dTimerMemberSyncSave.DT_Start(ARAP_Timer.tsMemberSyncSave_Retry);
            string strNextEta = ARAP_Timer.dTimerMemberSyncSave.dtETA.ToString("yyyy-MM-dd HH:mm:ss");
            ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, String.Format("FlowMSS: Next Tick = {0}\r\n", strNextEta));
        }

        // --------------------------------------------------------------------------------
        private void MT_Result_Failed_ServerRejected(string strErrorMsg)
        {
            // If show message box
            if (booNeedReportWhenFailed && strErrorMsg != String.Empty)
            {
                // Popup message
                ARAP_Timer.DT_PauseAllTimer();
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, "FlowMSS: Open Msg\r\n");
                MessageBox.Show(Application.Current.MainWindow, strErrorMsg, ARAP_Parameter.MSGBOX_Title, MessageBoxButton.OK, MessageBoxImage.Warning);
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, "FlowMSS: Close Msg\r\n");
                ARAP_Timer.DT_ResumeAllTimer();
            }
        }
    }
}
