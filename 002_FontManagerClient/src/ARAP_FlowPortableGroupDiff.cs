/*
 * Compares the locally stored portable groups with the network copy on a background worker. When
 * that succeeds, it saves local data usage and refreshes the user-group display if the comparison
 * reported changes. The constructor builds one worker and wires its handlers, so MT_RunFlow only
 * records the ignored-hint parameter, marks PortableGroupDiff as the current dispatcher flow and
 * starts the worker. The worker leaves a code in strErrorCode. The completed handler picks a
 * message, runs the OK or failed handler, then returns the dispatcher to Idle and processes its
 * queue.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Management;
using System.Threading;
using System.Web.UI;
using System.Windows;
using System.Windows.Documents;

namespace FontManagerClient
{
    public class ARAP_FlowPortableGroupDiff
    {
        /// <summary>
        /// Only this value takes the success branch. The worker writes it only after both the diff
        /// and DU_Save succeed.
        /// </summary>
        public static readonly string ERRORCODE_OK = "FLOW_PortableGroupDiff_0";

        // Results.
        private bool booNeedReportWhenOk { get; set; }
        /// <summary>
        /// Both report flags stay false, so neither result handler ever opens a message box;
        /// outcomes are only logged.
        /// </summary>
        private bool booNeedReportWhenFailed { get; set; }
        private string strErrorCode { get; set; }
        /// <summary>
        /// Never set to true in this class, so the Done log entry always ends with an extra blank
        /// line.
        /// </summary>
        private bool booRaiseAnotherFlow { get; set; }

        // Parameter from API layer.
        private string strIgnoredHintSn { get; set; }

        /// <summary>
        /// Filled on each run from the diff call's out parameter.
        /// </summary>
        private List<string> strListDeletedPortableGroupName { get; set; }

        /// <summary>
        /// Captured from the diff code before DU_Save overwrites strErrorCode; without this, the
        /// refresh decision would be lost.
        /// </summary>
        private bool booNeedRefresh { get; set; }


        /// <summary>
        /// Created once per instance. RunWorkerAsync throws InvalidOperationException while the
        /// worker is still busy, so one instance can run only one diff at a time.
        /// </summary>
        BackgroundWorker bgwWorker;

        public ARAP_FlowPortableGroupDiff()
        {
            this.strErrorCode = string.Empty;

            // For FW layer.
            this.booRaiseAnotherFlow = false;

            // For flow result.
            this.booNeedReportWhenOk = false;
            this.booNeedReportWhenFailed = false;

            // Prepare BGW.
            bgwWorker = new BackgroundWorker();
            bgwWorker.WorkerReportsProgress = false;
            bgwWorker.WorkerSupportsCancellation = false;
            bgwWorker.DoWork += new DoWorkEventHandler(this.BGW_Worker_DoWork);
            bgwWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.EV_BgwWorker_RunWorkerCompleted);
        }

        /// <summary>
        /// Call this on the UI thread, so the completed handler, which updates the main window,
        /// runs there too.
        /// </summary>
        public void MT_RunFlow(
            string strIgnoredHintSn)
        {
            // FLOW BLOCK START.
            // Set this flow to current.
            ARAP_FlowSequentialDispatcher.fnCurrentRunning = ARAP_FlowSequentialDispatcher.FlowName.PortableGroupDiff;

            ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, $"FlowPGD: Start, Launching BGW{Environment.NewLine}");
            // FLOW BLOCK END.

            this.strIgnoredHintSn = strIgnoredHintSn;

            bgwWorker.RunWorkerAsync();
        }
        private void BGW_Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // DoWork runs on a thread-pool thread, so the app culture is applied before any
            // culture-dependent work.
            Thread.CurrentThread.CurrentUICulture = ARAP_Parameter.ciAppCulture;
            Thread.CurrentThread.CurrentCulture = ARAP_Parameter.ciAppCulture;

            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, "BgwPGD: Start\r\n");

            List<string> strListDeletedPortableGroupNameC;
            // Both ERRORCODE_OK and ERRORCODE_OK_NeedRefresh count as success. Any other code is
            // left in strErrorCode for the completed handler.
            strErrorCode = ARAP_GroupList.GL_DiffPortableGroupWithNetwork(out strListDeletedPortableGroupNameC, strIgnoredHintSn);
            this.strListDeletedPortableGroupName = strListDeletedPortableGroupNameC;
            // Example: if the diff returns ERRORCODE_OK_NeedRefresh, booNeedRefresh becomes true.
            // If DU_Save then succeeds, the code becomes ERRORCODE_OK and MT_Result_Ok redraws the
            // groups.
            this.booNeedRefresh = (strErrorCode == ARAP_GroupList.ERRORCODE_OK_NeedRefresh);

            if ((strErrorCode != ARAP_GroupList.ERRORCODE_OK) && (strErrorCode != ARAP_GroupList.ERRORCODE_OK_NeedRefresh))
            {
                return;
            }

            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, "BgwPGD: Compared\r\n");

            // A save failure leaves an ARAP_DataUsage code. It matches a handler branch only if it
            // equals one of the ARAP_GroupList constants; otherwise it reaches the Other branch.
            strErrorCode = ARAP_DataUsage.DU_Save();
            if (strErrorCode != ARAP_DataUsage.ERRORCODE_OK)
            {
                return;
            }

            strErrorCode = ERRORCODE_OK;

            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, "BgwPGD: Done\r\n");
        }
        private void EV_BgwWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "BgwEvent: FlowPGD Completing\r\n");

            // Each failure code picks its own localized resource, but all of them end in
            // MT_Result_Failed, which only logs here.
            if (strErrorCode.Equals(ERRORCODE_OK))
            {
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, $"FlowPGD: OK{Environment.NewLine}");

                string strErrorMsg = Application.Current.FindResource("UI_Message_FlowPortableGroupDiff_Ok") as string;
                MT_Result_Ok(strErrorMsg);
            }
            else if (strErrorCode.Equals(ARAP_GroupList.ERRORCODE_FAILED_NetworkConnection))
            {
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, $"FlowPGD: Failed. Connection{Environment.NewLine}");

                string strErrorMsg = Application.Current.FindResource("UI_Message_FlowPortableGroupDiff_Failed_Network") as string;
                MT_Result_Failed(strErrorMsg);
            }
            else if (strErrorCode.Equals(ARAP_GroupList.ERRORCODE_FAILED_ParseData))
            {
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, $"FlowPGD: Failed. Data{Environment.NewLine}");

                string strErrorMsg = Application.Current.FindResource("UI_Message_FlowPortableGroupDiff_Failed_Parse") as string;
                MT_Result_Failed(strErrorMsg);
            }
            else if (strErrorCode.Equals(ARAP_GroupList.ERRORCODE_FAILED_WriteFile))
            {
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, $"FlowPGD: Failed. Write file{Environment.NewLine}");

                string strErrorMsg = Application.Current.FindResource("UI_Message_FlowPortableGroupDiff_Failed_Save") as string;
                MT_Result_Failed(strErrorMsg);
            }
            else if (strErrorCode.Equals(ARAP_GroupList.ERRORCODE_FAILED_ServerRejected))
            {
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, $"FlowPGD: Failed. Server rejected{Environment.NewLine}");

                string strErrorMsg = Application.Current.FindResource("UI_Message_FlowPortableGroupDiff_Failed_ServerRejected") as string;
                MT_Result_Failed(strErrorMsg);
            }
            else
            {
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, $"FlowPGD: Failed. Something wrong. Code={strErrorCode}{Environment.NewLine}");

                // The Other resource is passed to string.Format with the raw code as its only
                // argument.
                string strErrorMsg = string.Format(Application.Current.FindResource("UI_Message_FlowPortableGroupDiff_Failed_Other") as string, strErrorCode);
                MT_Result_Failed(strErrorMsg);
            }

            // FLOW BLOCK START.
            // Clear current flow, and raise next flow in queue.
            ARAP_FlowSequentialDispatcher.fnCurrentRunning = ARAP_FlowSequentialDispatcher.FlowName.Idle;
            // The result handlers finish before the flow is set to Idle and the queue is
            // processed.
            ARAP_FlowSequentialDispatcher.FW_ProcessFlowQueue();

            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "BgwEvent: FlowPGD Done\r\n" + ((this.booRaiseAnotherFlow == true) ? String.Empty : "\r\n"));
            // FLOW BLOCK END.
        }

        private void MT_Result_Ok(string strErrorMsg)
        {
            if (booNeedReportWhenOk && (strErrorMsg != String.Empty))
            {
                ARAP_Timer.DT_PauseAllTimer();

                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, "FlowPGD: Open Msg\r\n");
                MessageBox.Show(Application.Current.MainWindow, strErrorMsg, ARAP_Parameter.MSGBOX_Title, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, "FlowPGD: Close Msg\r\n");

                ARAP_Timer.DT_ResumeAllTimer();
            }

            // Reached only on full success. A NeedRefresh diff followed by a failed save leaves
            // booNeedRefresh true, but this block is skipped.
            if (this.booNeedRefresh)
            {
                ARAP_DataUsage.DU_DisplayUserGroup();

                // The user groups are redrawn first, then the main window is switched to the
                // MyFont functional group.
                App.wdMainWindow.UI0_ShowFunctionalGroup(ARAP_FontList.FunctionGroupFilter.MyFont, false);
            }
        }
        /// <summary>
        /// With booNeedReportWhenFailed false, this handler does nothing beyond what the completed
        /// handler already logged.
        /// </summary>
        private void MT_Result_Failed(string strErrorMsg)
        {
            if (booNeedReportWhenFailed && (strErrorMsg != String.Empty))
            {
                ARAP_Timer.DT_PauseAllTimer();

                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, "FlowPGD: Open Msg\r\n");
                MessageBox.Show(Application.Current.MainWindow, strErrorMsg, ARAP_Parameter.MSGBOX_Title, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, "FlowPGD: Close Msg\r\n");

                ARAP_Timer.DT_ResumeAllTimer();
            }
        }

    }
}
