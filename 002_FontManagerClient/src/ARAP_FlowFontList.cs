/*
 * Runs the font-list flow with the same start and finish pattern as the other flows: MT_RunFlow
 * marks it running, masks the order and font areas and starts a BackgroundWorker. DoWork only sets
 * the OK code. The completed handler then starts any pending font download jobs, maps the code to
 * a result, refreshes the font display on success, and finally unmasks the pages, sets the
 * dispatcher idle and processes its queue. Both report flags are set false in MT_RunFlow and
 * nowhere else, so no message box is shown in this flow.
 */
using System;
using System.Linq;
using System.Windows;

namespace FontManagerClient
{
    class ARAP_FlowFontList
    {
        /********/
        /*      */
        /* BGW  */
        /*      */
        /********/

        #region [Background-works]

        public static readonly string ERRORCODE_OK = "FLOW_FontList_0";
        /// <summary>
        /// Written by DoWork and read by the completed handler; it starts empty and DoWork sets it
        /// to ERRORCODE_OK.
        /// </summary>
        String strErrorCode = String.Empty;

        /// <summary>
        /// A new worker is created on each MT_RunFlow call, with its handlers attached once.
        /// </summary>
        System.ComponentModel.BackgroundWorker bgwWorker;                          // BGW 宣告

        #endregion

        /*********/
        /*       */
        /* MANU  */
        /*       */
        /*********/

        #region [Run-manually]

        /// <summary>
        /// For Code - Run this flow
        /// </summary>
        public void MT_RunFlow()
        {
            // The masks and the wait cursor set below are restored at the end of the completed
            // handler.
            ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, $"FlowFL: Start\r\n");

            /* Surely No update need to be post - no need to lock */
            ARAP_FlowSequentialDispatcher.fnCurrentRunning = ARAP_FlowSequentialDispatcher.FlowName.FontList;
            App.wdMainWindow.UI_MainWindow_BodyArea_OrderPage_TopMask.Visibility = System.Windows.Visibility.Visible;
            App.wdMainWindow.UI_MainWindow_BodyArea_FontPage_FontList_TopMask.Visibility = System.Windows.Visibility.Visible;
            App.wdMainWindow.Cursor = System.Windows.Input.Cursors.Wait;

            // Both report flags are forced off, so the message branches in the result methods show
            // no box in this flow.
            booNeedReportWhenOk = false;
            booNeedReportWhenFailed = false;

            /* BGW initialize */
            bgwWorker = new System.ComponentModel.BackgroundWorker();
            bgwWorker.WorkerReportsProgress = false;
            bgwWorker.WorkerSupportsCancellation = false;

            bgwWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(BGW_Worker_DoWork);
            bgwWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(EV_BgwWorker_RunWorkerCompleted);

            ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, $"FlowFL: Launching BGW\r\n");
            // RunWorkerAsync returns at once; the completed handler is raised back on the UI
            // thread, where the window can be updated.
            bgwWorker.RunWorkerAsync();    // Launch BGW
        }

        #endregion

        /********/
        /*      */
        /* BGW  */
        /*      */
        /********/

        #region [Background]

        private void BGW_Worker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            /* Setting CurrentUICulture and CurrentCulture */
            System.Threading.Thread.CurrentThread.CurrentUICulture = ARAP_Parameter.ciAppCulture;
            // The worker thread takes the app culture, as in the other flows.
            System.Threading.Thread.CurrentThread.CurrentCulture = ARAP_Parameter.ciAppCulture;

            /* BGW preparation */
            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, $"BgwFL: Start\r\n");

            // No fetch happens in this worker; the code is set to OK directly, so the completed
            // handler takes the success branch.
            strErrorCode = ERRORCODE_OK;

            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, $"BgwFL: Done\r\n");

            return;
        }

        /// <summary>
        /// Order: download dispatch, then result handling, then unmasking, then dispatcher idle and
        /// queue processing.
        /// </summary>
        private void EV_BgwWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, $"BgwEvent: FlowFL Completing\r\n");

            /* Schedule Download job if FDC is not empty */

            Int32 intFlowFDCCount = ARAP_FlowDownloadFontDispatcher.dqiListDownloadJobQueue.Count();

            // Download dispatch runs before and independently of the result branch: when
            // dqiListDownloadJobQueue holds any jobs, they are dispatched and the total progress
            // bar is shown whatever the result.
            if (intFlowFDCCount > 0)
            {
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, $"FlowFL: FDC count = {intFlowFDCCount.ToString()}\r\n");
                booRaiseAnotherFlow = true;
                App.wdMainWindow.UI_MainWindow_BodyArea_FontPage_TotalProgressBar.Visibility = System.Windows.Visibility.Visible;
                ARAP_FlowDownloadFontDispatcher.FDC_DispatchDownloadJob();
            }

            /* Result OK - will update info */
            if (strErrorCode.Equals(ERRORCODE_OK))
            {
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, $"FlowFL: OK\r\n");
                String strErrorMsg = Application.Current.FindResource("UI_Message_FlowFontList_Ok") as String;
                MT_Result_Ok(strErrorMsg);
            }
            /* Result failed - cannot connect to src */
            else if (strErrorCode.Equals(ARAP_FontList.ERRORCODE_FAILED_NetworkConnection))
            {
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, $"FlowFL: Failed. Connection\r\n");
                String strErrorMsg = Application.Current.FindResource("UI_Message_FlowFontList_Failed_Network") as String;
                MT_Result_Failed(strErrorMsg);
            }
            /* Result failed - cannot parse data w/ hard-code message */
            else if (strErrorCode.Equals(ARAP_FontList.ERRORCODE_FAILED_ParseData))
            {
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, $"FlowFL: Failed. Data\r\n");
                String strErrorMsg = Application.Current.FindResource("UI_Message_FlowFontList_Failed_Parse") as String;
                MT_Result_Failed(strErrorMsg);
            }
            /* Result failed - cannot write files w/ hard-code message */
            else if (strErrorCode.Equals(ARAP_FontList.ERRORCODE_FAILED_WriteFile))
            {
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, $"FlowFL: Failed. Write file\r\n");
                String strErrorMsg = Application.Current.FindResource("UI_Message_FlowFontList_Failed_Write") as String;
                MT_Result_Failed(strErrorMsg);
            }
            else
            {
                // An unmatched code formats the resource text with the code as its argument.
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, $"FlowFL: Failed. Something wrong. Code={ strErrorCode}\r\n");
                String strErrorMsg = String.Format(Application.Current.FindResource("UI_Message_FlowFontList_Failed_Other") as String, strErrorCode);
                MT_Result_Failed(strErrorMsg);
            }

            /* Page restore hint */
            {
                App.wdMainWindow.UI_MainWindow_BodyArea_OrderPage_TopMask.Visibility = System.Windows.Visibility.Hidden;
                App.wdMainWindow.UI_MainWindow_BodyArea_FontPage_FontList_TopMask.Visibility = System.Windows.Visibility.Hidden;
                App.wdMainWindow.Cursor = System.Windows.Input.Cursors.Arrow;
            }

            /* BGW done */
            {
                /* Release BGW occupation */
                ARAP_FlowSequentialDispatcher.fnCurrentRunning = ARAP_FlowSequentialDispatcher.FlowName.Idle;
                // Idle is set before FW_ProcessFlowQueue, so the queue is processed with no flow
                // marked as running.
                ARAP_FlowSequentialDispatcher.FW_ProcessFlowQueue();

                // Without a follow-up flow, an extra blank line closes this flow's log block.
                ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, $"BgwEvent: FlowFL Done\r\n" + (booRaiseAnotherFlow ? String.Empty : "\r\n"));
            }
        }

        #endregion

        /*************/
        /*           */
        /* RESULT OK */
        /*           */
        /*************/

        #region [Result-Ok]
        public Boolean booRaiseAnotherFlow;
        /// <summary>
        /// Only MT_RunFlow writes these two flags, and always with false.
        /// </summary>
        private Boolean booNeedReportWhenOk { get; set; }
        private Boolean booNeedReportWhenFailed { get; set; }

        private void MT_Result_Ok(String strErrorMsg)
        {
            /* Notice font list update if intended */
            if (booNeedReportWhenOk && strErrorMsg != String.Empty)
            {
                ARAP_Timer.DT_PauseAllTimer();
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, $"FlowFL: Open Msg\r\n");
                MessageBox.Show(Application.Current.MainWindow, strErrorMsg, ARAP_Parameter.MSGBOX_Title, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, $"FlowFL: Close Msg\r\n");
                ARAP_Timer.DT_ResumeAllTimer();
            }

            // The font display is refreshed on every success, after the optional box.
            ARAP_FontList.FL_SendToDisplay();
        }

        /// <summary>
        /// Failures only report, when requested; no log-out or retry is queued here.
        /// </summary>
        private void MT_Result_Failed(String strErrorMsg)
        {
            if (booNeedReportWhenFailed && strErrorMsg != String.Empty)
            {
                ARAP_Timer.DT_PauseAllTimer();
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, $"FlowFL: Open Msg\r\n");
                MessageBox.Show(Application.Current.MainWindow, strErrorMsg, ARAP_Parameter.MSGBOX_Title, MessageBoxButton.OK, MessageBoxImage.Warning);
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, $"FlowFL: Close Msg\r\n");
                ARAP_Timer.DT_ResumeAllTimer();
            }
        }
        #endregion
    }
}
