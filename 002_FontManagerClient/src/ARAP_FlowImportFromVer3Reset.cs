/*
 * Runs a reset of the import flag as a background flow. MT_RunFlow records ImportReset in
 * ARAP_FlowSequentialDispatcher, masks the order page and font list, shows a wait cursor and
 * starts a BackgroundWorker. On the worker thread, ARAP_Import.IM_ResetFlag is called, and its
 * result is reduced to this class's own OK or reset code in strErrorCode. The completed handler,
 * on the UI thread, logs that code and passes a resource message to the optional report methods.
 * It then clears the masks and lets the dispatcher process its queue.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Input;

namespace FontManagerClient
{
    class ARAP_FlowImportFromVer3Reset
    {
        //Static members
        public static readonly string ERRORCODE_OK = "FLOW_ImportFromVer3Reset_0";
        /// <summary>
        /// Replaces any failure code from IM_ResetFlag, so the completed handler receives this
        /// value instead of the original ARAP_Import code.
        /// </summary>
        public static readonly string ERRORCODE_IM_Reset = "FLOW_ImportFromVer3Reset_1";

        //Member variables
        private string strErrorMsg = string.Empty;
        /// <summary>
        /// Set on the worker thread and read on the UI thread only after DoWork has returned.
        /// </summary>
        private string strErrorCode = string.Empty;

        //BackgroundWorker
        private BackgroundWorker bgwWorker;

        //Interflow parameters
        public bool booRaiseAnotherFlow = false;
        /// <summary>
        /// Both flags are reset to false at the start of every run; while they are false, neither
        /// result method shows a message box.
        /// </summary>
        private bool booNeedReportWhenOk { get; set; }
        private bool booNeedReportWhenFailed { get; set; }

        //Method's access modifier is public
        public void MT_RunFlow()
        {
            //Add log to indicate flow start
            ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, string.Format("FlowIMR: Start\r\n"));

            //Switching status
            ARAP_FlowSequentialDispatcher.fnCurrentRunning = ARAP_FlowSequentialDispatcher.FlowName.ImportReset;
            // Blocks input to both areas during the reset; the completed handler hides these masks
            // and restores the arrow cursor.
            App.wdMainWindow.UI_MainWindow_BodyArea_OrderPage_TopMask.Visibility = Visibility.Visible;
            App.wdMainWindow.UI_MainWindow_BodyArea_FontPage_FontList_TopMask.Visibility = Visibility.Visible;
            App.wdMainWindow.Cursor = Cursors.Wait;

            booNeedReportWhenOk = false;
            booNeedReportWhenFailed = false;

            //Spawn a background worker and wait for its done
            bgwWorker = new BackgroundWorker();
            bgwWorker.WorkerReportsProgress = false;
            bgwWorker.WorkerSupportsCancellation = false;
            // A new worker with its own handlers on each run keeps a repeated MT_RunFlow from
            // stacking handlers on one instance.
            bgwWorker.DoWork += new DoWorkEventHandler(BGW_Worker_DoWork);
            bgwWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(EV_BgwWorker_RunWorkerCompleted);
            ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, string.Format("FlowIMR: Launching BGW\r\n"));
            // DoWork runs on a thread-pool thread, while RunWorkerCompleted comes back on the UI
            // thread that made this call, where window and dispatcher state can be changed.
            bgwWorker.RunWorkerAsync();
        }

        //Method's access modifier is private
        private void BGW_Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            //Bypass language of main thread to worker thread
            Thread.CurrentThread.CurrentUICulture = ARAP_Parameter.ciAppCulture;
            // Copies the app culture onto the worker thread, which does not inherit the UI
            // thread's culture, so resource text and formatting match the app language.
            Thread.CurrentThread.CurrentCulture = ARAP_Parameter.ciAppCulture;

            //Add log into background log
            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, "BgwIMR: Start\r\n");

            //Reset flag
            strErrorCode = ARAP_Import.IM_ResetFlag();
            // On failure this sets the message field and this class's reset code, then ends the
            // worker. The OK code below is reached only when IM_ResetFlag returns
            // ARAP_Import.ERRORCODE_OK.
            if (strErrorCode != ARAP_Import.ERRORCODE_OK) { strErrorMsg = Application.Current.FindResource("UI_Message_FlowImportFromVer3Reset_Failed_ResetFlag") as string; strErrorCode = ERRORCODE_IM_Reset; return; }
            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, string.Format("BgwIMR: DeviceKey3 loaded\r\n"));

            //Set BGW to Ok
            strErrorCode = ERRORCODE_OK;
            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, "BgwIMR: Done\r\n");
        }

        private void EV_BgwWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            //Add log into event log
            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "BgwEvent: FlowIMR Completing\r\n");

            //Process by Error code
            if (strErrorCode.Equals(ERRORCODE_OK))
            {
                // Unlike the data-pack flow, success here triggers no font list refresh;
                // MT_Result_Ok only decides whether to show a message.
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, string.Format("FlowIMR: OK\r\n"));
                //Display MsgBox OK
                string strErrorMsg = Application.Current.FindResource("UI_Message_FlowImportFromVer3Reset_Ok") as string;
                MT_Result_Ok(strErrorMsg);
            }
            else if (strErrorCode.Equals(ARAP_Import.ERRORCODE_FAILED_NetworkConnection))
            {
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, string.Format("FlowIMR: Failed. Connection\r\n"));
                //Display MsgBox Failed
                string strErrorMsg = Application.Current.FindResource("UI_Message_FlowImportFromVer3Reset_Failed_Network") as string;
                MT_Result_Failed(strErrorMsg);
            }
            else if (strErrorCode.Equals(ARAP_Import.ERRORCODE_FAILED_ParseData))
            {
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, string.Format("FlowIMR: Failed. Data\r\n"));
                //Display MsgBox Failed
                string strErrorMsg = Application.Current.FindResource("UI_Message_FlowImportFromVer3Reset_Failed_Parse") as string;
                MT_Result_Failed(strErrorMsg);
            }
            else if (strErrorCode.Equals(ARAP_Import.ERRORCODE_FAILED_WriteFile))
            {
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, string.Format("FlowIMR: Failed. Write file\r\n"));
                //Display MsgBox Failed
                string strErrorMsg = Application.Current.FindResource("UI_Message_FlowImportFromVer3Reset_Failed_Write") as string;
                MT_Result_Failed(strErrorMsg);
            }
            else
            {
                // Unmatched codes, including ERRORCODE_IM_Reset unless it equals an ARAP_Import
                // code, are logged with their value and placed at {0} in the resource text.
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, string.Format("FlowIMR: Failed. Something wrong. Code={0}\r\n", strErrorCode));
                //Display other error code
                string strErrorMsg = string.Format(Application.Current.FindResource("UI_Message_FlowImportFromVer3Reset_Failed_Other") as string, strErrorCode);
                MT_Result_Failed(strErrorMsg);
            }

            //Switching status
            App.wdMainWindow.UI_MainWindow_BodyArea_OrderPage_TopMask.Visibility = Visibility.Hidden;
            App.wdMainWindow.UI_MainWindow_BodyArea_FontPage_FontList_TopMask.Visibility = Visibility.Hidden;
            App.wdMainWindow.Cursor = Cursors.Arrow;
            // Marked Idle before FW_ProcessFlowQueue is called, so the queue is processed with no
            // flow recorded as running.
            ARAP_FlowSequentialDispatcher.fnCurrentRunning = ARAP_FlowSequentialDispatcher.FlowName.Idle;
            ARAP_FlowSequentialDispatcher.FW_ProcessFlowQueue();

            //Add log into event log
            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "BgwEvent: FlowIMR Done\r\n" + (booRaiseAnotherFlow ? string.Empty : "\r\n"));
        }

        private void MT_Result_Ok(string strErrorMsg)
        {
            // A message box appears only when reporting is enabled and the text is not empty; the
            // timers are paused for as long as the modal box stays open.
            if (booNeedReportWhenOk && strErrorMsg != string.Empty)
            {
                ARAP_Timer.DT_PauseAllTimer();
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, "FlowIMR: Open Msg\r\n");
                MessageBox.Show(Application.Current.MainWindow, strErrorMsg, ARAP_Parameter.MSGBOX_Title, MessageBoxButton.OK, MessageBoxImage.Information);
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, "FlowIMR: Close Msg\r\n");
                ARAP_Timer.DT_ResumeAllTimer();
            }
        }

        private void MT_Result_Failed(string strErrorMsg)
        {
            // Mirrors MT_Result_Ok with a warning icon; the timers are resumed once the box
            // closes.
            if (booNeedReportWhenFailed && strErrorMsg != string.Empty)
            {
                ARAP_Timer.DT_PauseAllTimer();
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, "FlowIMR: Open Msg\r\n");
                MessageBox.Show(Application.Current.MainWindow, strErrorMsg, ARAP_Parameter.MSGBOX_Title, MessageBoxButton.OK, MessageBoxImage.Warning);
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, "FlowIMR: Close Msg\r\n");
                ARAP_Timer.DT_ResumeAllTimer();
            }
        }
    }
}
