/*
 * Runs a data-pack update as a background flow. MT_RunFlow marks the dispatcher busy, masks two
 * page areas, shows a wait cursor and starts a BackgroundWorker. The worker thread calls
 * ARAP_DataPack.DP_Update and leaves its outcome in strErrorCode, the only state handed from the
 * worker to the completion step. The completed handler maps that code to a log entry and an
 * optional message, and refreshes the font list on success. It then removes the masks and returns
 * control to ARAP_FlowSequentialDispatcher.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Input;

namespace FontManagerClient
{
    class ARAP_FlowDataPack
    {
        //Static members
        public static readonly string ERRORCODE_OK = "FLOW_DataPack_0";

        //Member variables
        private string strErrorCode = string.Empty;

        //BackgroundWorker
        private BackgroundWorker bgwWorker;

        //Interflow parameters
        public bool booRaiseAnotherFlow = false;
        /// <summary>
        /// Both report flags gate the message boxes in MT_Result_Ok and MT_Result_Failed;
        /// MT_RunFlow sets them to false at the start of each run.
        /// </summary>
        private bool booNeedReportWhenOk { get; set; }
        private bool booNeedReportWhenFailed { get; set; }
        /// <summary>
        /// Holds the MT_RunFlow argument so the worker thread can pass it on to DP_Update.
        /// </summary>
        private bool booReset { get; set; }

        //Method's access modifier is public
        public void MT_RunFlow(bool booReset)
        {
            //Add log to indicate flow start
            ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, string.Format("FlowDP: Start\r\n"));

            //Switching status
            ARAP_FlowSequentialDispatcher.fnCurrentRunning = ARAP_FlowSequentialDispatcher.FlowName.DataPack;
            // The masks and the wait cursor block input on the order page and the font list during
            // the update; the completed handler hides them again.
            App.wdMainWindow.UI_MainWindow_BodyArea_OrderPage_TopMask.Visibility = Visibility.Visible;
            App.wdMainWindow.UI_MainWindow_BodyArea_FontPage_FontList_TopMask.Visibility = Visibility.Visible;
            App.wdMainWindow.Cursor = Cursors.Wait;

            this.booReset = booReset;
            booNeedReportWhenOk = false;
            booNeedReportWhenFailed = false;

            //Spawn a background worker and wait for its done
            bgwWorker = new BackgroundWorker();
            bgwWorker.WorkerReportsProgress = false;
            bgwWorker.WorkerSupportsCancellation = false;
            // A fresh worker gets its own handlers on every run, so calling MT_RunFlow again does
            // not add duplicate handlers to an older instance.
            bgwWorker.DoWork += new DoWorkEventHandler(BGW_Worker_DoWork);
            bgwWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(EV_BgwWorker_RunWorkerCompleted);
            ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, string.Format("FlowDP: Launching BGW\r\n"));
            // Returns at once. DoWork runs on a thread-pool thread, and RunWorkerCompleted is
            // raised back on the calling UI thread, which is why all window changes are left to
            // the handler.
            bgwWorker.RunWorkerAsync();
        }

        //Method's access modifier is private
        private void BGW_Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            //Bypass language of main thread to worker thread
            Thread.CurrentThread.CurrentUICulture = ARAP_Parameter.ciAppCulture;
            // Thread-pool threads do not take on the UI thread's culture, so both cultures are set
            // here to keep formatting and resource lookups in the app language.
            Thread.CurrentThread.CurrentCulture = ARAP_Parameter.ciAppCulture;

            //Add log into background log
            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, "BgwDP: Start\r\n");

            //Connect to server to get data pack
            strErrorCode = ARAP_DataPack.DP_Update(booReset);
            // On failure the DataPack code is kept unchanged, so the handler can tell network,
            // parse and write errors apart.
            if (strErrorCode != ARAP_DataPack.ERRORCODE_OK) { return; }

            //Set BGW to Ok
            strErrorCode = ERRORCODE_OK;
            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, "BgwDP: Done\r\n");
        }

        private void EV_BgwWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            //Add log into event log
            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "BgwEvent: FlowDP Completing\r\n");

            //Process by Error code
            if (strErrorCode.Equals(ARAP_DataPack.ERRORCODE_FAILED_ServerNoData))
            {
                //Server has no data, do nothing
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, string.Format("FlowDP: Ignore\r\n"));
            }
            else if (strErrorCode.Equals(ERRORCODE_OK))
            {
                // Only this branch reaches MT_Result_Ok and its font list refresh; the
                // ServerNoData branch above only logs.
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, string.Format("FlowDP: OK\r\n"));
                //Display MsgBox OK
                string strErrorMsg = Application.Current.FindResource("UI_Message_FlowDataPack_Ok") as string;
                MT_Result_Ok(strErrorMsg);
            }
            else if (strErrorCode.Equals(ARAP_DataPack.ERRORCODE_FAILED_NetworkConnection))
            {
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, string.Format("FlowDP: Failed. Connection\r\n"));
                //Display MsgBox Failed
                string strErrorMsg = Application.Current.FindResource("UI_Message_FlowDataPack_Failed_Network") as string;
                MT_Result_Failed(strErrorMsg);
            }
            else if (strErrorCode.Equals(ARAP_DataPack.ERRORCODE_FAILED_ParseData))
            {
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, string.Format("FlowDP: Failed. Data\r\n"));
                //Display MsgBox Failed
                string strErrorMsg = Application.Current.FindResource("UI_Message_FlowDataPack_Failed_Parse") as string;
                MT_Result_Failed(strErrorMsg);
            }
            else if (strErrorCode.Equals(ARAP_DataPack.ERRORCODE_FAILED_WriteFile))
            {
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, string.Format("FlowDP: Failed. Write file\r\n"));
                //Display MsgBox Failed
                string strErrorMsg = Application.Current.FindResource("UI_Message_FlowDataPack_Failed_Write") as string;
                MT_Result_Failed(strErrorMsg);
            }
            else
            {
                // Any code not matched above is written into the log and placed at {0} in the
                // resource text.
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, string.Format("FlowDP: Failed. Something wrong. Code={0}\r\n", strErrorCode));
                //Display other error code
                string strErrorMsg = string.Format(Application.Current.FindResource("UI_Message_FlowDataPack_Failed_Other") as string, strErrorCode);
                MT_Result_Failed(strErrorMsg);
            }

            //Switching status
            App.wdMainWindow.UI_MainWindow_BodyArea_OrderPage_TopMask.Visibility = Visibility.Hidden;
            App.wdMainWindow.UI_MainWindow_BodyArea_FontPage_FontList_TopMask.Visibility = Visibility.Hidden;
            App.wdMainWindow.Cursor = Cursors.Arrow;
            // The flow is marked Idle before FW_ProcessFlowQueue runs, so the queue is processed
            // with this flow already recorded as finished.
            ARAP_FlowSequentialDispatcher.fnCurrentRunning = ARAP_FlowSequentialDispatcher.FlowName.Idle;
            ARAP_FlowSequentialDispatcher.FW_ProcessFlowQueue();

            //Add log into event log
            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "BgwEvent: FlowDP Done\r\n" + (booRaiseAnotherFlow ? string.Empty : "\r\n"));
        }

        private void MT_Result_Ok(string strErrorMsg)
        {
            // The message appears only when reporting is on and the text is not empty.
            // MessageBox.Show blocks until the box is closed, so all timers stay paused for that
            // time.
            if (booNeedReportWhenOk && strErrorMsg != string.Empty)
            { 
                ARAP_Timer.DT_PauseAllTimer();
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, "FlowDP: Open Msg\r\n");
                MessageBox.Show(Application.Current.MainWindow, strErrorMsg, ARAP_Parameter.MSGBOX_Title, MessageBoxButton.OK, MessageBoxImage.Information);
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, "FlowDP: Close Msg\r\n");
                ARAP_Timer.DT_ResumeAllTimer();
            }
            // Runs whether or not a message was shown, so the font list is sent to display after
            // every successful update.
            ARAP_FontList.FL_SendToDisplay();
        }

        private void MT_Result_Failed(string strErrorMsg)
        {
            // Same gating as MT_Result_Ok, but with a warning icon and no font list refresh.
            if (booNeedReportWhenFailed && strErrorMsg != string.Empty)
            {
                ARAP_Timer.DT_PauseAllTimer();
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, "FlowDP: Open Msg\r\n");
                MessageBox.Show(Application.Current.MainWindow, strErrorMsg, ARAP_Parameter.MSGBOX_Title, MessageBoxButton.OK, MessageBoxImage.Warning);
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, "FlowDP: Close Msg\r\n");
                ARAP_Timer.DT_ResumeAllTimer();
            }
        }
    }
}
