/*
 * Closes an owned portable group on a background worker: MT_RunFlow marks the dispatcher busy and
 * starts the worker, which finds the group's pg_sn in ARAP_DataUsage, sends the close request,
 * removes the group locally and saves. Each step writes strErrorCode, and the first code other
 * than OK ends the work, so that field carries the outcome to the completion handler. The handler
 * maps the code to a message resource, shows it only when the matching report flag is set, redraws
 * the displays on success, then sets the dispatcher to Idle and has it process its queue.
 */
using System;
using System.ComponentModel;
using System.IO.Compression;
using System.Net.Http;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace FontManagerClient
{
  /// <summary>
  /// Close flow for an owned group: same order as unfollow, with the server close request sent
  /// before the local removal is saved.
  /// </summary>
  public class ARAP_FlowPortableGroupClose
  {
    /// <summary>
    /// One worker per instance; BackgroundWorker.RunWorkerAsync throws while the worker is still
    /// busy, so MT_RunFlow must not run again on this instance before completion.
    /// </summary>
    private BackgroundWorker bgwWorker;
    /// <summary>
    /// Together with booNeedReportWhenFailed, this gates the message boxes in MT_Result_Ok and
    /// MT_Result_Failed; the constructor sets both false.
    /// </summary>
    private bool booNeedReportWhenOk { get; set; }
    private bool booNeedReportWhenFailed { get; set; }
    private string strErrorCode { get; set; }
    private bool booRaiseAnotherFlow { get; set; }
    private string strGroupId { get; set; }
    /// <summary>
    /// The close request is keyed by this serial, while the local removal uses strGroupId.
    /// </summary>
    private string strGroupSn { get; set; }
    /// <summary>
    /// ERRORCODE_Failed_Data marks a group id missing from the local list; no completion branch
    /// names it, so it is reported through the generic Other message.
    /// </summary>
    public static readonly string ERRORCODE_OK = "FLOW_PortableGroupClose_0";
    public static readonly string ERRORCODE_Failed_Data = "FLOW_PortableGroupClose_1";

    public ARAP_FlowPortableGroupClose()
    {
      // BGW
      strErrorCode = String.Empty;
      booRaiseAnotherFlow = false;
      booNeedReportWhenOk = false;
      booNeedReportWhenFailed = false;
      bgwWorker = new BackgroundWorker();
      bgwWorker.WorkerReportsProgress = false;
      bgwWorker.WorkerSupportsCancellation = false;
      bgwWorker.DoWork += new DoWorkEventHandler(BGW_Worker_DoWork);
      bgwWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(EV_BgwWorker_RunWorkerCompleted);
    }

    /// <summary>
    /// BackgroundWorker raises RunWorkerCompleted on the calling thread's synchronization context,
    /// and the handler uses WPF windows, so this is called from the UI thread; strGroupId is set
    /// before the worker starts.
    /// </summary>
    public void MT_RunFlow(string strGroupIdInput)
    {
      ARAP_FlowSequentialDispatcher.fnCurrentRunning = ARAP_FlowSequentialDispatcher.FlowName.PortableGroupClose;
      ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, $"FlowPGC: Start, Launching BGW\r\n");
      strGroupId = strGroupIdInput;
      // BGW
      bgwWorker.RunWorkerAsync();
    }
    // BGW >>>
    private void BGW_Worker_DoWork(object sender, DoWorkEventArgs e)
    {
      // The worker runs on a pool thread, so the app culture is applied here for the work below.
      System.Threading.Thread.CurrentThread.CurrentUICulture = ARAP_Parameter.ciAppCulture;
      System.Threading.Thread.CurrentThread.CurrentCulture = ARAP_Parameter.ciAppCulture;

      ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, "BgwPGC: Start\r\n");

      // Find sn first
      int intIndex = ARAP_DataUsage.arDataUsage.usergroup_list.FindIndex(item => item.group_id == strGroupId);
      // FindIndex returns -1 when no entry has this group_id; with duplicates, the first entry's
      // pg_sn is used, and a miss ends the work before any network call.
      if (intIndex >= 0) { strGroupSn = ARAP_DataUsage.arDataUsage.usergroup_list[intIndex].pg_sn; }
      else { ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, "BgwPGC: Group not found\r\n"); strErrorCode = ERRORCODE_Failed_Data; return; }

      // SP_GroupShare API 1.1
      // The server close comes first; if it fails, the group stays in the local list, so a retry
      // finds it.
      strErrorCode = ARAP_GroupList.GL_ClosePortableGroupWithNetwork(strGroupSn);
      if (strErrorCode != ARAP_GroupList.ERRORCODE_OK) { return; }

      // arDataUsage remove UserGroup
      strErrorCode = ARAP_DataUsage.DU_RemoveUserGroup(strGroupId);
      // Runs only after the server accepted the close; if this or the save fails, the server close
      // is not undone.
      if (strErrorCode != ARAP_DataUsage.ERRORCODE_OK) { return; }
      // Save
      strErrorCode = ARAP_DataUsage.DU_Save();
      if (strErrorCode != ARAP_DataUsage.ERRORCODE_OK) { return; }

      strErrorCode = ERRORCODE_OK;
      ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, "BgwPGC: Done\r\n");
    }
    /// <summary>
    /// The branches compare strErrorCode in order and the first match picks the resource, e.g.
    /// ARAP_GroupList.ERRORCODE_FAILED_NetworkConnection gives
    /// UI_Message_FlowPortableGroupClose_Failed_Network.
    /// </summary>
    private void EV_BgwWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
      ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "BgwEvent: FlowPGC Completing\r\n");

      if (strErrorCode.Equals(ERRORCODE_OK) == true)
      {
        ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, $"FlowPGC: OK\r\n");
        string strMessage = Application.Current.FindResource("UI_Message_FlowPortableGroupClose_Ok") as string;
        MT_Result_Ok(strMessage);
      }
      else if (strErrorCode.Equals(ARAP_GroupList.ERRORCODE_FAILED_NetworkConnection) == true)
      {
        ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, $"FlowPGC: Failed. Connection\r\n");
        string strMessage = Application.Current.FindResource("UI_Message_FlowPortableGroupClose_Failed_Network") as string;
        MT_Result_Failed(strMessage);
      }
      else if (strErrorCode.Equals(ARAP_GroupList.ERRORCODE_FAILED_ParseData) == true)
      {
        ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, $"FlowPGC: Failed. Data\r\n");
        string strMessage = Application.Current.FindResource("UI_Message_FlowPortableGroupClose_Failed_Parse") as string;
        MT_Result_Failed(strMessage);
      }
      else if (strErrorCode.Equals(ARAP_GroupList.ERRORCODE_FAILED_WriteFile) == true)
      {
        ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, $"FlowPGC: Failed. Write file\r\n");
        string strMessage = Application.Current.FindResource("UI_Message_FlowPortableGroupClose_Failed_Save") as string;
        MT_Result_Failed(strMessage);
      }
      else if (strErrorCode.Equals(ARAP_GroupList.ERRORCODE_FAILED_ServerRejected) == true)
      {
        ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, $"FlowPGC: Failed. Server rejected\r\n");
        string strMessage = Application.Current.FindResource("UI_Message_FlowPortableGroupClose_Failed_ServerRejected") as string;
        MT_Result_Failed(strMessage);
      }
      else
      {
        ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, $"FlowPGC: Failed. Something wrong. Code={strErrorCode}\r\n");
        // The resource is a format string whose {0} receives the unmatched code, e.g.
        // ERRORCODE_Failed_Data from a missing group.
        string strFormat = Application.Current.FindResource("UI_Message_FlowPortableGroupClose_Failed_Other") as string;
        string strMessage = string.Format(strFormat, strErrorCode);
        MT_Result_Failed(strMessage);
      }

      // Idle is set before the queue is processed, so the dispatcher sees no running flow; this
      // comes after any modal box has closed.
      ARAP_FlowSequentialDispatcher.fnCurrentRunning = ARAP_FlowSequentialDispatcher.FlowName.Idle;
      ARAP_FlowSequentialDispatcher.FW_ProcessFlowQueue();

      ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "BgwEvent: FlowPGC Done\r\n" + (booRaiseAnotherFlow == true ? String.Empty : "\r\n"));
    }
    // Flow Action Result
    private void MT_Result_Ok(string strErrorMsg)
    {
      // Display Error Message when need
      if (booNeedReportWhenOk == true && strErrorMsg != String.Empty)
      {
        // MessageBox.Show blocks until the box is closed, so the timers stay paused for that whole
        // time.
        ARAP_Timer.DT_PauseAllTimer();
        ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, $"FlowPGC: Open Msg\r\n");
        MessageBox.Show(Application.Current.MainWindow, strErrorMsg, ARAP_Parameter.MSGBOX_Title, MessageBoxButton.OK, MessageBoxImage.Information);
        ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, $"FlowPGC: Close Msg\r\n");
        ARAP_Timer.DT_ResumeAllTimer();
      }

      // The local group list changed, so the user group view and font list are redrawn.
      ARAP_DataUsage.DU_DisplayUserGroup();
      ARAP_FontList.FL_SendToDisplay();
      // In Backgroung without waiting
      App.wdMainWindow.UI0_ShowFunctionalGroup(ARAP_FontList.FunctionGroupFilter.MyFont, false);
    }
    private void MT_Result_Failed(string strErrorMsg)
    {
      // Display Error Message when need
      if (booNeedReportWhenFailed == true && strErrorMsg != String.Empty)
      {
        ARAP_Timer.DT_PauseAllTimer();
        ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, $"FlowPGC: Open Msg\r\n");
        MessageBox.Show(Application.Current.MainWindow, strErrorMsg, ARAP_Parameter.MSGBOX_Title, MessageBoxButton.OK, MessageBoxImage.Warning);
        ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, $"FlowPGC: Close Msg\r\n");
        ARAP_Timer.DT_ResumeAllTimer();
      }
    }
    // BGW <<<
  }
}
