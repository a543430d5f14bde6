/*
 * Runs the client-log upload on a BackgroundWorker and reports the outcome afterwards. MT_RunFlow
 * stores the file count, contact method and description in private properties and starts the
 * worker. The worker compresses, uploads and deletes the compressed files in that order, and stops
 * at the first step that does not return ARAP_ClientLogUpload.ERRORCODE_OK. The code left in
 * strErrorCode is the only result the completion handler sees; it maps that code to a localized
 * message and calls MT_Result_Ok or MT_Result_Failed. Both result methods set the next allowed
 * upload time and close the feedback window if it is open.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace FontManagerClient
{
    class ARAP_FlowClientLogUpload : System.ComponentModel.INotifyPropertyChanged
    {
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public static readonly String ERRORCODE_OK = "FLOW_ClientLogUpload_0";

        /// <summary>
        /// Created once in the constructor and reused. BackgroundWorker.RunWorkerAsync throws
        /// InvalidOperationException while the worker is busy, so MT_RunFlow must not be called
        /// again before the previous run completes.
        /// </summary>
        private System.ComponentModel.BackgroundWorker bgwWorker;

        /// <summary>
        /// The constructor sets both switches true, so a non-empty message is shown in a MessageBox
        /// on either outcome.
        /// </summary>
        private Boolean booNeedReportWhenOk { get; set; }
        private Boolean booNeedReportWhenFailed { get; set; }
        /// <summary>
        /// Written on the worker thread and read in the completion handler; it keeps the code of
        /// the last step that ran.
        /// </summary>
        private string strErrorCode { get; set; }
        /// <summary>
        /// Only decides whether the final event-log line gets an extra blank line; while false, a
        /// second \r\n is appended.
        /// </summary>
        private Boolean booRaiseAnotherFlow { get; set; }

        private int intFileNum { get; set; }
        private String strContactMethod { get; set; }
        private String strUploadDesc { get; set; }


        public ARAP_FlowClientLogUpload()
        {
            strErrorCode = String.Empty;
            booRaiseAnotherFlow = false;
            booNeedReportWhenOk = true;
            booNeedReportWhenFailed = true;

            bgwWorker = new System.ComponentModel.BackgroundWorker();

            bgwWorker.WorkerReportsProgress = false;
            bgwWorker.WorkerSupportsCancellation = false;
            bgwWorker.DoWork += BGW_Worker_DoWork;
            bgwWorker.RunWorkerCompleted += EV_BgwWorker_RunWorkerCompleted;
        }


        /// <summary>
        /// The arguments must be stored before RunWorkerAsync, because DoWork reads them from these
        /// properties and not from its event arguments.
        /// </summary>
        public void MT_RunFlow(int intFileNumX, String strContactMethodX, String strUploadDescX)
        {
            ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, String.Format("FlowLU: Start. Launching BGW\r\n"));
            this.intFileNum = intFileNumX;
            this.strContactMethod = strContactMethodX;
            this.strUploadDesc = strUploadDescX;
            bgwWorker.RunWorkerAsync();
        }

        private void BGW_Worker_DoWork(Object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // Sets both cultures of the worker thread to ciAppCulture, so formatting and resource
            // work on this thread follow the app language.
            System.Threading.Thread.CurrentThread.CurrentUICulture = ARAP_Parameter.ciAppCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = ARAP_Parameter.ciAppCulture;

            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, "BgwLU: Start\r\n");

            /* STEP 1. Compress log file(s) */
            List<String> arrCompressedFilePath = new List<String>();

            // The out argument replaces the list created above. The same paths are then passed
            // unchanged to the upload and delete steps.
            strErrorCode = ARAP_ClientLogUpload.CO_CompressLogFile(
                out arrCompressedFilePath, intFileNum);

            // An early return leaves the failing step's code in strErrorCode for the completion
            // handler and skips the later steps, so the compressed files stay on disk after a
            // failed upload.
            if (!ARAP_ClientLogUpload.ERRORCODE_OK.Equals(strErrorCode))
            {
                return;
            }

            /* STEP 2. Upload log file(s) */
            strErrorCode = ARAP_ClientLogUpload.CO_UploadClientLogWithNetwork(
                arrCompressedFilePath, strContactMethod, strUploadDesc);

            if (!ARAP_ClientLogUpload.ERRORCODE_OK.Equals(strErrorCode))
            {
                return;
            }

            /* STEP 3. Delete compressed file(s) */
            strErrorCode = ARAP_ClientLogUpload.CO_DeleteCompressedLogFile(
                arrCompressedFilePath);

            if (!ARAP_ClientLogUpload.ERRORCODE_OK.Equals(strErrorCode))
            {
                return;
            }

            strErrorCode = ARAP_ClientLogUpload.ERRORCODE_OK;

            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, "BgwLU: Done\r\n");
        }

        /// <summary>
        /// BackgroundWorker raises this event through the synchronization context captured by
        /// RunWorkerAsync, so a run started from the UI thread may touch windows here. Three known
        /// failure codes get their own messages. Any other code falls to the last branch, whose
        /// resource string receives the code as {0}.
        /// </summary>
        private void EV_BgwWorker_RunWorkerCompleted(Object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR,
                "BgwEvent: FlowLU Completing\r\n");

            if (strErrorCode.Equals(ARAP_ClientLogUpload.ERRORCODE_OK))
            {
                /* Success */
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, String.Format("FlowLU: OK\r\n"));
                String strLOCERR = Application.Current.FindResource("UI_Message_FlowClientLogUpload_Ok") as String;
                MT_Result_Ok(strLOCERR);
            }
            else if (strErrorCode.Equals(ARAP_ClientLogUpload.ERRORCODE_FAILED_NetworkConnection))
            {
                /* Communication failed */
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, String.Format("FlowLU: Failed. Connection\r\n"));
                String strLOCERR = Application.Current.FindResource("UI_Message_FlowClientLogUpload_Failed_Network") as String;
                MT_Result_Failed(strLOCERR);
            }
            else if (strErrorCode.Equals(ARAP_ClientLogUpload.ERRORCODE_FAILED_ServerRejected))
            {
                /* Server rejected o.o */
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, String.Format("FlowLU: Failed. Server\r\n"));
                String strLOCERR = Application.Current.FindResource("UI_Message_FlowClientLogUpload_Failed_ServerRejected") as String;
                MT_Result_Failed(strLOCERR);
            }
            else if (strErrorCode.Equals(ARAP_ClientLogUpload.ERRORCODE_FAILED_ParseData))
            {
                /* Server response parsing failed */
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, String.Format("FlowLU: Failed. Data\r\n"));
                String strLOCERR = Application.Current.FindResource("UI_Message_FlowClientLogUpload_Failed_Parse") as String;
                MT_Result_Failed(strLOCERR);
            }
            else
            {
                /* Something wrong. */
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, String.Format("FlowLU: Failed. Something wrong. Code={0}\r\n", strErrorCode));
                String strLOCERR = String.Format(Application.Current.FindResource("UI_Message_FlowClientLogUpload_Failed_Other") as String, strErrorCode);
                MT_Result_Failed(strLOCERR);
            }

            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR,
                "BgwEvent: FlowLU Done\r\n" + (booRaiseAnotherFlow ? String.Empty : "\r\n"));
        }


        /// <summary>
        /// Clears the feedback text box even when no dialog is shown. The MessageBox is modal, so
        /// the timers stay paused until the user closes it. Its owner is the feedback window while
        /// that window is open, otherwise the main window.
        /// </summary>
        private void MT_Result_Ok(String strErrorMsg)
        {
            App.wdMainWindow.UI_MainWindow_BodyArea_MemberPage_InfoList_FeedbackItem_MessageTextBox.Text = String.Empty;

            if (booNeedReportWhenOk && (!String.Empty.Equals(strErrorMsg)))
            {
                /* Pause Timers before opening MessageBox */
                ARAP_Timer.DT_PauseAllTimer();
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, "FlowLU: Open Msg\r\n");
                if (App.wdFeedbackWindow != null)
                {
                    MessageBox.Show(App.wdFeedbackWindow, strErrorMsg, ARAP_Parameter.MSGBOX_Title, MessageBoxButton.OK, MessageBoxImage.Information);
                }
                else
                {
                    MessageBox.Show(App.wdMainWindow, strErrorMsg, ARAP_Parameter.MSGBOX_Title, MessageBoxButton.OK, MessageBoxImage.Information);
                }

                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, "FlowLU: Close Msg\r\n");
                ARAP_Timer.DT_ResumeAllTimer();
            }

            // The next upload is blocked for tsUploadLogCooling_Ok from now, before the feedback
            // window is closed.
            ARAP_ClientLogUpload.dtNextUpload = DateTime.Now.Add(ARAP_Timer.tsUploadLogCooling_Ok);

            if (App.wdFeedbackWindow != null)
            {
                App.wdFeedbackWindow.Close();
            }
        }

        /// <summary>
        /// Follows the same order as MT_Result_Ok, but uses a warning icon, leaves the text box
        /// alone and waits tsUploadLogCooling_Retry before the next upload.
        /// </summary>
        private void MT_Result_Failed(String strErrorMsg)
        {
            if (booNeedReportWhenFailed && (!String.Empty.Equals(strErrorMsg)))
            {
                /* Pause Timers before opening MessageBox */
                ARAP_Timer.DT_PauseAllTimer();
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, "FlowLU: Open Msg\r\n");
                if (App.wdFeedbackWindow != null)
                {
                    MessageBox.Show(App.wdFeedbackWindow, strErrorMsg, ARAP_Parameter.MSGBOX_Title, MessageBoxButton.OK, MessageBoxImage.Warning);
                }
                else
                {
                    MessageBox.Show(App.wdMainWindow, strErrorMsg, ARAP_Parameter.MSGBOX_Title, MessageBoxButton.OK, MessageBoxImage.Warning);
                }
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, "FlowLU: Close Msg\r\n");
                ARAP_Timer.DT_ResumeAllTimer();
            }

            ARAP_ClientLogUpload.dtNextUpload = DateTime.Now.Add(ARAP_Timer.tsUploadLogCooling_Retry);

            if (App.wdFeedbackWindow != null)
            {
                App.wdFeedbackWindow.Close();
            }
        }
    }
}
