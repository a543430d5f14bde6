/*
 * Unfollows a portable group in two stages: MT_RunFlow runs on the calling thread, and the
 * worker's DoWork does the lookup, network call, removal and save on a pool thread. strGroupId and
 * strGroupSn pass the input to the worker, and strErrorCode is the only channel back; each step
 * overwrites it, and the first non-OK value stops the chain. The completion handler turns that
 * code into one of the UI_Message_FlowPortableGroupUnfollow resources, then frees the sequential
 * dispatcher for the next queued flow.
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
  /// Unfollow flow: looks up the group's serial, tells the server, then removes it and saves
  /// locally; the result is reported and the displays refreshed on the UI thread.
  /// </summary>
  public class ARAP_FlowPortableGroupUnfollow
  {
    /// <summary>
    /// Built once in the constructor, so a second MT_RunFlow call on this instance before
    /// completion makes RunWorkerAsync throw.
    /// </summary>
    private BackgroundWorker bgwWorker;
    private bool booNeedReportWhenOk { get; set; }
    private bool booNeedReportWhenFailed { get; set; }
    private string strErrorCode { get; set; }
    private bool booRaiseAnotherFlow { get; set; }
    /// <summary>
    /// Local id, used for the lookup and for DU_RemoveUserGroup.
    /// </summary>
    private string strGroupId { get; set; }
    /// <summary>
    /// Serial copied from the matching local entry; only the network call uses it.
    /// </summary>
    private string strGroupSn { get; set; }
    public static readonly string ERRORCODE_OK = "FLOW_PortableGroupUnfollow_0";
    /// <summary>
    /// Returned when strGroupId has no local entry; with no branch of its own, it appears in the
    /// generic Other message, e.g. as {0}.
    /// </summary>
    public static readonly string ERRORCODE_Failed_Data = "FLOW_PortableGroupUnfollow_1";

    public ARAP_FlowPortableGroupUnfollow()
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
    /// Completion is raised on the calling thread's synchronization context and the handler opens
    /// WPF message boxes and redraws views, so this is called from the UI thread.
    /// </summary>
    public void MT_RunFlow(string strGroupIdInput)
    {
      // Marks this flow as running for the dispatcher until the completion handler resets it to
      // Idle.
      ARAP_FlowSequentialDispatcher.fnCurrentRunning = ARAP_FlowSequentialDispatcher.FlowName.PortableGroupUnfollow;
      ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, $"FlowPGU: Start, Launching BGW\r\n");
      strGroupId = strGroupIdInput;
      // BGW
      bgwWorker.RunWorkerAsync();
    }
    // BGW >>>
    private void BGW_Worker_DoWork(object sender, DoWorkEventArgs e)
    {
      // The app culture is applied to the pool thread before any work runs on it.
      System.Threading.Thread.CurrentThread.CurrentUICulture = ARAP_Parameter.ciAppCulture;
      System.Threading.Thread.CurrentThread.CurrentCulture = ARAP_Parameter.ciAppCulture;

      ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, "BgwPGU: Start\r\n");

      // Find sn first
      int intIndex = ARAP_DataUsage.arDataUsage.usergroup_list.FindIndex(item => item.group_id == strGroupId);
      // A miss (index -1) stops the work before the server is contacted; with duplicate ids, the
      // first entry's serial is used.
      if (intIndex >= 0) { strGroupSn = ARAP_DataUsage.arDataUsage.usergroup_list[intIndex].pg_sn; }
      else { ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, "BgwPGU: Group not found\r\n"); strErrorCode = ERRORCODE_Failed_Data; return; }

      // SP_GroupShare API 1.1
      // The server is told first, so a network failure leaves the group in the local list as the
      // server still lists it.
      strErrorCode = ARAP_GroupList.GL_UnfollowPortableGroupWithNetwork(strGroupSn);
      // Any code other than the group list OK ends the work, leaving that code for the handler.
      if (strErrorCode != ARAP_GroupList.ERRORCODE_OK) { return; }

      // arDataUsage remove UserGroup
      strErrorCode = ARAP_DataUsage.DU_RemoveUserGroup(strGroupId);
      // Removal and save run only after the server confirmed the unfollow; a failure here does not
      // undo the server call.
      if (strErrorCode != ARAP_DataUsage.ERRORCODE_OK) { return; }
      // Save
      strErrorCode = ARAP_DataUsage.DU_Save();
      if (strErrorCode != ARAP_DataUsage.ERRORCODE_OK) { return; }

      // Reached only when every step returned OK.
      strErrorCode = ERRORCODE_OK;
      ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, "BgwPGU: Done\r\n");
    }
    /// <summary>
    /// The branches test strErrorCode in order; a value none of them names falls through to the
    /// generic message.
    /// </summary>
    private void EV_BgwWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
      ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "BgwEvent: FlowPGU Completing\r\n");

      if (strErrorCode.Equals(ERRORCODE_OK) == true)
      {
        ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, $"FlowPGU: OK\r\n");
        string strMessage = Application.Current.FindResource("UI_Message_FlowPortableGroupUnfollow_Ok") as string;
        MT_Result_Ok(strMessage);
      }
      else if (strErrorCode.Equals(ARAP_GroupList.ERRORCODE_FAILED_NetworkConnection) == true)
      {
        ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, $"FlowPGU: Failed. Connection\r\n");
        string strMessage = Application.Current.FindResource("UI_Message_FlowPortableGroupUnfollow_Failed_Network") as string;
        MT_Result_Failed(strMessage);
      }
      else if (strErrorCode.Equals(ARAP_GroupList.ERRORCODE_FAILED_ParseData) == true)
      {
        ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, $"FlowPGU: Failed. Data\r\n");
        string strMessage = Application.Current.FindResource("UI_Message_FlowPortableGroupUnfollow_Failed_Parse") as string;
        MT_Result_Failed(strMessage);
      }
      else if (strErrorCode.Equals(ARAP_GroupList.ERRORCODE_FAILED_WriteFile) == true)
      {
        ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, $"FlowPGU: Failed. Write file\r\n");
        string strMessage = Application.Current.FindResource("UI_Message_FlowPortableGroupUnfollow_Failed_Save") as string;
        MT_Result_Failed(strMessage);
      }
      else if (strErrorCode.Equals(ARAP_GroupList.ERRORCODE_FAILED_ServerRejected) == true)
      {
        ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, $"FlowPGU: Failed. Server rejected\r\n");
        string strMessage = Application.Current.FindResource("UI_Message_FlowPortableGroupUnfollow_Failed_ServerRejected") as string;
        MT_Result_Failed(strMessage);
      }
      else
      {
        ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, $"FlowPGU: Failed. Something wrong. Code={strErrorCode}\r\n");
        string strFormat = Application.Current.FindResource("UI_Message_FlowPortableGroupUnfollow_Failed_Other") as string;
        // The code fills {0} in the Other resource, e.g. ERRORCODE_Failed_Data from a missing
        // group.
        string strMessage = string.Format(strFormat, strErrorCode);
        MT_Result_Failed(strMessage);
      }

      // This runs after the message handling, so the next queued flow cannot start while a result
      // box is still open.
      ARAP_FlowSequentialDispatcher.fnCurrentRunning = ARAP_FlowSequentialDispatcher.FlowName.Idle;
      ARAP_FlowSequentialDispatcher.FW_ProcessFlowQueue();

      ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "BgwEvent: FlowPGU Done\r\n" + (booRaiseAnotherFlow == true ? String.Empty : "\r\n"));
    }
    // Flow Action Result
    private void MT_Result_Ok(string strErrorMsg)
    {
      // Display Error Message when need
      if (booNeedReportWhenOk == true && strErrorMsg != String.Empty)
      {
        // Timers stay paused while the blocking message box is open.
        ARAP_Timer.DT_PauseAllTimer();
        ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, $"FlowPGU: Open Msg\r\n");
        MessageBox.Show(Application.Current.MainWindow, strErrorMsg, ARAP_Parameter.MSGBOX_Title, MessageBoxButton.OK, MessageBoxImage.Information);
        ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, $"FlowPGU: Close Msg\r\n");
        ARAP_Timer.DT_ResumeAllTimer();
      }

      // The group was removed locally, so the group view and font list are redrawn before the view
      // switches to MyFont.
      ARAP_DataUsage.DU_DisplayUserGroup();
      ARAP_FontList.FL_SendToDisplay();
      // In Backgroung without waiting
      App.wdMainWindow.UI0_ShowFunctionalGroup(ARAP_FontList.FunctionGroupFilter.MyFont, false);
    }
    /// <summary>
    /// On failure the displays are left as they are; only the optional warning box is shown.
    /// </summary>
    private void MT_Result_Failed(string strErrorMsg)
    {
      // Display Error Message when need
      if (booNeedReportWhenFailed == true && strErrorMsg != String.Empty)
      {
        ARAP_Timer.DT_PauseAllTimer();
        ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, $"FlowPGU: Open Msg\r\n");
        MessageBox.Show(Application.Current.MainWindow, strErrorMsg, ARAP_Parameter.MSGBOX_Title, MessageBoxButton.OK, MessageBoxImage.Warning);
        ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, $"FlowPGU: Close Msg\r\n");
        ARAP_Timer.DT_ResumeAllTimer();
      }
    }
    // BGW <<<
  }
}
