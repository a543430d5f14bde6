/*
 * Copies a shared group, given by a share code, into the user's group data over the network, saves
 * it, then refreshes the group and font views. MT_RunFlow marks the dispatcher busy, stores the
 * code in strShareCode and starts the worker. BGW_Worker_DoWork copies and then saves, leaving in
 * strErrorCode either the first failing step's code or ERRORCODE_OK. The completion handler reads
 * that code on the main thread, picks a message resource, calls MT_Result_Ok or MT_Result_Failed,
 * then resets the dispatcher to Idle and processes its queue. Both report flags are false, so by
 * default no message box appears.
 */
using System;
using System.Windows;
using System.ComponentModel;
using System.Threading;

namespace FontManagerClient
{
    public class ARAP_FlowPortableGroupCopy
    {
        /// <summary>
        /// Set by the worker only after both the copy and the save return OK.
        /// </summary>
        public static readonly string ERRORCODE_OK = "FLOW_PortableGroupCopy_0";

        private BackgroundWorker bgwWorker;

        private bool booNeedReportWhenOk { get; set; }
        private bool booNeedReportWhenFailed { get; set; }

        /// <summary>
        /// Written on the worker thread and read by the completion handler. It stays empty if the
        /// work throws before the first step returns.
        /// </summary>
        private string strErrorCode { get; set; }
        /// <summary>
        /// Never set to true in this class. It only decides whether the final log entry gets an
        /// extra line break.
        /// </summary>
        private bool booRaiseAnotherFlow { get; set; }

        /// <summary>
        /// Assigned in MT_RunFlow before RunWorkerAsync, so the worker thread reads the value for
        /// this run.
        /// </summary>
        private string strShareCode { get; set; }

        // ================================================================================
        public ARAP_FlowPortableGroupCopy()
        {
            // Member Variables
            strErrorCode = String.Empty;
            booRaiseAnotherFlow = false;

            // Flow Control Data
            booNeedReportWhenOk = false;
            // With both flags false, MT_Result_Failed does nothing visible and MT_Result_Ok only
            // refreshes the views.
            booNeedReportWhenFailed = false;

            // Background Worker
            bgwWorker = new BackgroundWorker();
            bgwWorker.WorkerReportsProgress = false;
            bgwWorker.WorkerSupportsCancellation = false;
            bgwWorker.DoWork += this.BGW_Worker_DoWork;
            // RunWorkerCompleted is raised through the synchronization context captured by
            // RunWorkerAsync. The UI work in the handler therefore relies on the flow being
            // started from the UI thread.
            bgwWorker.RunWorkerCompleted += this.EV_BgwWorker_RunWorkerCompleted;
        }

        // ================================================================================
        public void MT_RunFlow(string strShareCodeInput)
        {
            // Marks the dispatcher busy before any work starts; only the completion handler sets
            // it back to Idle.
            ARAP_FlowSequentialDispatcher.fnCurrentRunning = ARAP_FlowSequentialDispatcher.FlowName.PortableGroupCopy;
            ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, String.Format("FlowPGI: Start, Launching BGW\r\n"));
            
            // Set extra parameter
            strShareCode = strShareCodeInput;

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
            // Pool threads do not carry the main thread's culture, so it is set here for the copy
            // and save calls.
            Thread.CurrentThread.CurrentCulture = ARAP_Parameter.ciAppCulture;
            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, "BgwPGC: Start\r\n");

            // Preparation
            strErrorCode = ARAP_GroupList.GL_CopyPortableGroupWithNetwork(strShareCode);
            // When the copy fails, the save is skipped and the GroupList code is kept for the
            // handler.
            if (strErrorCode != ARAP_GroupList.ERRORCODE_OK) { return; }

            // Save
            strErrorCode = ARAP_DataUsage.DU_Save();
            // A save failure leaves an ARAP_DataUsage code. The handler tests only GroupList
            // codes, so unless the two codes are equal, the failure goes to the Other template
            // with the code filled in.
            if (strErrorCode != ARAP_DataUsage.ERRORCODE_OK) { return; }

            // Check and set state
            strErrorCode = ERRORCODE_OK;
            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, "BgwPGC: Done\r\n");
        }

        // ================================================================================
        // Things that interact to the windows/UI after BGW_Worker_DoWork is done. 
        // It runs in the main thread.
        private void EV_BgwWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "BgwEvent: FlowPGP Completing\r\n");

            // Sub routine base on the state
            {
                // Branches compare only against GroupList codes and this flow's OK code; any other
                // code falls through to the last branch.
                if (strErrorCode.Equals(ERRORCODE_OK))
                {
                    ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, String.Format("FlowPGP: OK\r\n"));

                    // Report if needed
                    string strMsg = Application.Current.FindResource("UI_Message_FlowPortableGroupCopy_Ok") as string;
                    MT_Result_Ok(strMsg);
                }
                else if (strErrorCode.Equals(ARAP_GroupList.ERRORCODE_FAILED_NetworkConnection))
                {
                    ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, String.Format("FlowPGP: Failed. Connection\r\n"));

                    // Report if needed
                    string strMsg = Application.Current.FindResource("UI_Message_FlowPortableGroupCopy_Failed_Network") as string;
                    // A network failure is handled like any other failure: no retry timer is
                    // started.
                    MT_Result_Failed(strMsg);
                }
                else if (strErrorCode.Equals(ARAP_GroupList.ERRORCODE_FAILED_ParseData))
                {
                    ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, String.Format("FlowPGP: Failed. Data\r\n"));

                    // Report if needed
                    string strMsg = Application.Current.FindResource("UI_Message_FlowPortableGroupCopy_Failed_Parse") as string;
                    MT_Result_Failed(strMsg);
                }
                else if (strErrorCode.Equals(ARAP_GroupList.ERRORCODE_FAILED_WriteFile))
                {
                    ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, String.Format("FlowPGP: Failed. Write file\r\n"));

                    // Report if needed
                    string strMsg = Application.Current.FindResource("UI_Message_FlowPortableGroupCopy_Failed_Save") as string;
                    MT_Result_Failed(strMsg);
                }
                else if (strErrorCode.Equals(ARAP_GroupList.ERRORCODE_FAILED_ServerRejected))
                {
                    ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, String.Format("FlowPGP: Failed. Server rejected\r\n"));

                    // Report if needed
                    string strMsg = Application.Current.FindResource("UI_Message_FlowPortableGroupCopy_Failed_ServerRejected") as string;
                    MT_Result_Failed(strMsg);
                }
                else
                {
                    ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, String.Format("FlowPGP: Failed. Something wrong. Code={0}\r\n", strErrorCode));

                    // Report if needed
                    string strTemplate = Application.Current.FindResource("UI_Message_FlowPortableGroupCopy_Failed_Other") as string;
                    // The template's {0} receives the raw code, for example a code from the
                    // ARAP_DataUsage save.
                    string strMsg = String.Format(strTemplate, strErrorCode);
                    MT_Result_Failed(strMsg);
                }
            }

            // Reset unconditionally after the result handling, so the dispatcher is asked for the
            // next queued flow only after the views have been refreshed.
            ARAP_FlowSequentialDispatcher.fnCurrentRunning = ARAP_FlowSequentialDispatcher.FlowName.Idle;
            ARAP_FlowSequentialDispatcher.FW_ProcessFlowQueue();
            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "BgwEvent: FlowPGP Done\r\n" + (booRaiseAnotherFlow ? String.Empty : "\r\n"));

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
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, "FlowPGP: Open Msg\r\n");
                MessageBox.Show(Application.Current.MainWindow, strErrorMsg, ARAP_Parameter.MSGBOX_Title, MessageBoxButton.OK, MessageBoxImage.Information);
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, "FlowPGP: Close Msg\r\n");
                ARAP_Timer.DT_ResumeAllTimer();
            }

            // Refresh UI by new data
            ARAP_DataUsage.DU_DisplayUserGroup();
            // Refreshes the group view first, then the font list, both from the data just copied
            // and saved.
            ARAP_FontList.FL_SendToDisplay();
        }

        // --------------------------------------------------------------------------------
        private void MT_Result_Failed(string strErrorMsg)
        {
            // If show message box
            if (booNeedReportWhenFailed && strErrorMsg != String.Empty)
            {
                // Popup message
                ARAP_Timer.DT_PauseAllTimer();
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, "FlowPGP: Open Msg\r\n");
                MessageBox.Show(Application.Current.MainWindow, strErrorMsg, ARAP_Parameter.MSGBOX_Title, MessageBoxButton.OK, MessageBoxImage.Warning);
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, "FlowPGP: Close Msg\r\n");
                ARAP_Timer.DT_ResumeAllTimer();
            }
        }
    }
}
