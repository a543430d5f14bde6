/*
 * Submits one portable group's changes to the network on a background worker, saves local data
 * usage, and then updates or rolls back the share window to match the outcome. MT_RunFlow marks
 * PortableGroupSubmit as current, stores the group id, a report flag and a snapshot of the group's
 * original values, then starts the worker built in the constructor. The completed handler routes
 * the code to a result handler. Success copies the group's share code into the share window, a
 * network failure restores the snapshot into the in-memory group list and the toggle, and other
 * failures invert the toggle. On every outcome, it re-enables the share window's toggle and close
 * buttons before returning the dispatcher to Idle.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Management;
using System.Threading;
using System.Windows;
using System.Windows.Documents;

namespace FontManagerClient
{
    public class ARAP_FlowPortableGroupSubmit
    {
        /// <summary>
        /// Only this value takes the success branch. The worker writes it only after both the
        /// submit and DU_Save succeed.
        /// </summary>
        public static readonly string ERRORCODE_OK = "FLOW_PortableGroupSubmit_0";

        // Results.
        private bool booNeedReportWhenOk { get; set; }
        private bool booNeedReportWhenFailed { get; set; }
        private string strErrorCode { get; set; }
        /// <summary>
        /// Never set to true in this class, so the Done log entry always ends with an extra blank
        /// line.
        /// </summary>
        private bool booRaiseAnotherFlow { get; set; }

        // Parameter from API layer.
        private string strGroupId { get; set; }
        /// <summary>
        /// Holds the group's values from before the edit. Only the network-failure handler reads
        /// it, copying its fields back into the group list. When null, only the UI is reset.
        /// </summary>
        private ARAP_DataUsage.ARAP_DataUsage_UserGroupItem arOriginalData { get; set; }

        /// <summary>
        /// Created once per instance. RunWorkerAsync throws InvalidOperationException while the
        /// worker is busy, so one instance submits one group at a time.
        /// </summary>
        BackgroundWorker bgwWorker;

        public ARAP_FlowPortableGroupSubmit()
        {
            this.strErrorCode = string.Empty;

            // For FW layer.
            this.booRaiseAnotherFlow = false;

            // For flow result.
            this.booNeedReportWhenOk = false;
            // booNeedReportWhenFailed stays false, so the failure handlers never open a message
            // box; they only roll back data and UI.
            this.booNeedReportWhenFailed = false;

            // Prepare BGW.
            bgwWorker = new BackgroundWorker();
            bgwWorker.WorkerReportsProgress = false;
            bgwWorker.WorkerSupportsCancellation = false;
            bgwWorker.DoWork += new DoWorkEventHandler(this.BGW_Worker_DoWork);
            bgwWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.EV_BgwWorker_RunWorkerCompleted);
        }

        /// <summary>
        /// Call this on the UI thread so the completed handler can touch the share window.
        /// strGroupId selects the entry in ARAP_DataUsage.arDataUsage.usergroup_list that the
        /// result handlers read or restore.
        /// </summary>
        public void MT_RunFlow(
            string strGroupId,
            bool booReport,
            ARAP_DataUsage.ARAP_DataUsage_UserGroupItem arOriginalData)
        {
            // FLOW BLOCK START.
            // Set this flow to current.
            ARAP_FlowSequentialDispatcher.fnCurrentRunning = ARAP_FlowSequentialDispatcher.FlowName.PortableGroupSubmit;

            ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, $"FlowPGS: Start, Launching BGW{Environment.NewLine}");
            // FLOW BLOCK END.

            this.strGroupId = strGroupId;
            this.booNeedReportWhenOk = booReport;
            this.arOriginalData = arOriginalData;

            bgwWorker.RunWorkerAsync();
        }

        private void BGW_Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // DoWork runs on a thread-pool thread, so the app culture is applied before any
            // culture-dependent work.
            Thread.CurrentThread.CurrentUICulture = ARAP_Parameter.ciAppCulture;
            Thread.CurrentThread.CurrentCulture = ARAP_Parameter.ciAppCulture;

            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, "BgwPGS: Start\r\n");

            // The submission must succeed before the local save is attempted. On failure, the
            // early return keeps the group-list code for the completed handler.
            strErrorCode = ARAP_GroupList.GL_SubmitPortableGroupWithNetwork(strGroupId);
            if (strErrorCode != ARAP_GroupList.ERRORCODE_OK)
            {
                return;
            }

            // A save failure leaves an ARAP_DataUsage code, which reaches the Other branch unless
            // it equals one of the ARAP_GroupList constants.
            strErrorCode = ARAP_DataUsage.DU_Save();
            if (strErrorCode != ARAP_DataUsage.ERRORCODE_OK)
            {
                return;
            }

            // Without this replacement, a full success would not match the handler's first branch.
            strErrorCode = ERRORCODE_OK;

            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, "BgwPGS: Done\r\n");
        }
        private void EV_BgwWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "BgwEvent: FlowPGS Completing\r\n");

            if (strErrorCode.Equals(ERRORCODE_OK))
            {
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, $"FlowPGS: OK{Environment.NewLine}");

                string strErrorMsg = Application.Current.FindResource("UI_Message_FlowPortableGroupSubmit_Ok") as string;
                MT_Result_Ok(strErrorMsg);
            }
            else if (strErrorCode.Equals(ARAP_GroupList.ERRORCODE_FAILED_NetworkConnection))
            {
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, $"FlowPGS: Failed. Connection{Environment.NewLine}");

                string strErrorMsg = Application.Current.FindResource("UI_Message_FlowPortableGroupSubmit_Failed_Network") as string;
                // Network failures get their own handler, which restores the snapshot rather than
                // just inverting the toggle.
                MT_Result_Failed_Network(strErrorMsg);
            }
            else if (strErrorCode.Equals(ARAP_GroupList.ERRORCODE_FAILED_ParseData))
            {
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, $"FlowPGS: Failed. Data{Environment.NewLine}");

                string strErrorMsg = Application.Current.FindResource("UI_Message_FlowPortableGroupSubmit_Failed_Parse") as string;
                MT_Result_Failed(strErrorMsg);
            }
            else if (strErrorCode.Equals(ARAP_GroupList.ERRORCODE_FAILED_WriteFile))
            {
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, $"FlowPGS: Failed. Write file{Environment.NewLine}");

                string strErrorMsg = Application.Current.FindResource("UI_Message_FlowPortableGroupSubmit_Failed_Save") as string;
                MT_Result_Failed(strErrorMsg);
            }
            else if (strErrorCode.Equals(ARAP_GroupList.ERRORCODE_FAILED_ServerRejected))
            {
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, $"FlowPGS: Failed. Server rejected{Environment.NewLine}");

                string strErrorMsg = Application.Current.FindResource("UI_Message_FlowPortableGroupSubmit_Failed_ServerRejected") as string;
                MT_Result_Failed(strErrorMsg);
            }
            else
            {
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, $"FlowPGS: Failed. Something wrong. Code={strErrorCode}{Environment.NewLine}");

                // The Other resource is passed to string.Format with the raw code as its only
                // argument.
                string strErrorMsg = string.Format(Application.Current.FindResource("UI_Message_FlowPortableGroupSubmit_Failed_Other") as string, strErrorCode);
                MT_Result_Failed(strErrorMsg);
            }

            // This runs after whichever result handler was chosen, so the buttons are enabled
            // again on every outcome. It is skipped when no share window is open.
            if (App.wdPgShareWindow != null)
            {
                App.wdPgShareWindow.UI_PgShareWindow_PgModeToggleButton.IsEnabled = true;
                App.wdPgShareWindow.UI_PgShareWindow_CloseButton.IsEnabled = true;
            }

            // FLOW BLOCK START.
            // Clear current flow, and raise next flow in queue.
            ARAP_FlowSequentialDispatcher.fnCurrentRunning = ARAP_FlowSequentialDispatcher.FlowName.Idle;
            // The result handlers finish before the flow is set to Idle and the queue is
            // processed.
            ARAP_FlowSequentialDispatcher.FW_ProcessFlowQueue();

            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "BgwEvent: FlowPGS Done\r\n" + ((this.booRaiseAnotherFlow == true) ? String.Empty : "\r\n"));
            // FLOW BLOCK END.
        }

        private void MT_Result_Ok(string strErrorMsg)
        {
            // Update share code.
            try
            {
                // The catch keeps a UI exception from aborting the completed handler, which still
                // has to re-enable the buttons and reset the dispatcher.
                if (App.wdPgShareWindow != null)
                {
                    // FindIndex returns -1 when no group has this id. In that case the code box
                    // keeps its text, but the save hint is still hidden.
                    int intIndex = ARAP_DataUsage.arDataUsage.usergroup_list.FindIndex(x => x.group_id == strGroupId);

                    if (intIndex >= 0)
                    {
                        string strShareCode = ARAP_DataUsage.arDataUsage.usergroup_list[intIndex].share_code;

                        // A null or empty share code leaves the existing text in the code box.
                        if (!String.IsNullOrEmpty(strShareCode))
                        {
                            App.wdPgShareWindow.UI_PgShareWindow_CodeTextBox.Text = strShareCode;
                        }
                    }

                    App.wdPgShareWindow.UI_PgShareWindow_PgModeSaveHint.Visibility = Visibility.Collapsed;
                }
            }
            catch
            {
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, $"FlowPGS: Update code failed{Environment.NewLine}");
            }
        }
        private void MT_Result_Failed_Network(string strErrorMsg)
        {
            // This block is skipped on every run, since booNeedReportWhenFailed is never set true
            // in this class.
            if (booNeedReportWhenFailed && (strErrorMsg != String.Empty))
            {
                ARAP_Timer.DT_PauseAllTimer();

                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, "FlowPGS: Open Msg\r\n");
                MessageBox.Show(Application.Current.MainWindow, strErrorMsg, ARAP_Parameter.MSGBOX_Title, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, "FlowPGS: Close Msg\r\n");

                ARAP_Timer.DT_ResumeAllTimer();
            }

            // Restore the original data and UI when failed.
            try
            {
                // Restoration happens only if the group is still in the list. The try/catch lets
                // the completed handler continue if this fails.
                int intIndex = ARAP_DataUsage.arDataUsage.usergroup_list.FindIndex(x => x.group_id == strGroupId);
                if (intIndex >= 0)
                {
                    // 改回內存中的原則
                    if (arOriginalData != null)
                    {
                        ARAP_DataUsage.arDataUsage.usergroup_list[intIndex].name = arOriginalData.name;
                        ARAP_DataUsage.arDataUsage.usergroup_list[intIndex].pg_mode = arOriginalData.pg_mode;
                        ARAP_DataUsage.arDataUsage.usergroup_list[intIndex].edit_mode = arOriginalData.edit_mode;
                        // A new list is made so the group entry and the snapshot do not share one
                        // list object.
                        ARAP_DataUsage.arDataUsage.usergroup_list[intIndex].pg_font = new List<string>(arOriginalData.pg_font);
                    }

                    if (App.wdPgShareWindow != null)
                    {
                        // The toggle is set from the restored data, not inverted. Example: if the
                        // group's pg_mode equals CONSTANT_PGMODE_ReadOnly, the toggle ends
                        // checked; any other mode leaves it unchecked.
                        App.wdPgShareWindow.UI_PgShareWindow_PgModeToggleButton.IsChecked = (ARAP_DataUsage.arDataUsage.usergroup_list[intIndex].pg_mode == ARAP_DataUsage.CONSTANT_PGMODE_ReadOnly) ? true : false;

                        // The hint text comes from the main window's resources and uses the
                        // network-failed wording.
                        App.wdPgShareWindow.UI_PgShareWindow_PgModeSaveHint.Text = App.wdMainWindow.FindResource("UI_PgShareWindow_PgModeSaveHint_NetworkFailedStr") as string;
                        App.wdPgShareWindow.UI_PgShareWindow_PgModeSaveHint.Visibility = Visibility.Visible;
                    }
                }
            }
            catch
            {
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, $"FlowPGS: Reset UI failed{Environment.NewLine}");
            }
        }
        private void MT_Result_Failed(string strErrorMsg)
        {
            // This block is skipped on every run, since booNeedReportWhenFailed stays false.
            if (booNeedReportWhenFailed && (strErrorMsg != String.Empty))
            {
                ARAP_Timer.DT_PauseAllTimer();

                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, "FlowPGS: Open Msg\r\n");
                MessageBox.Show(Application.Current.MainWindow, strErrorMsg, ARAP_Parameter.MSGBOX_Title, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, "FlowPGS: Close Msg\r\n");

                ARAP_Timer.DT_ResumeAllTimer();
            }

            // Flip the toggle back when failed.
            try
            {
                if (App.wdPgShareWindow != null)
                {
                    // Inverts the current state: true becomes false, while false or null becomes
                    // true. The in-memory group data is not rolled back on this path, only the
                    // toggle and the hint.
                    App.wdPgShareWindow.UI_PgShareWindow_PgModeToggleButton.IsChecked = (App.wdPgShareWindow.UI_PgShareWindow_PgModeToggleButton.IsChecked == true) ? false : true;

                    // This failure path shows the generic failed hint, unlike the network-failed
                    // hint set by MT_Result_Failed_Network.
                    App.wdPgShareWindow.UI_PgShareWindow_PgModeSaveHint.Text = App.wdMainWindow.FindResource("UI_PgShareWindow_PgModeSaveHint_FailedStr") as string;
                    App.wdPgShareWindow.UI_PgShareWindow_PgModeSaveHint.Visibility = Visibility.Visible;
                }
            }
            catch
            {
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, $"FlowPGS: Reset UI Failed{Environment.NewLine}");
            }
        }
    }
}
