/*
 * Follows a portable group by share code on a background worker: MT_RunFlow marks the dispatcher
 * busy and starts the worker, which sends the follow request through ARAP_GroupList and, on
 * success, saves with DU_Save. strErrorCode carries the first failing code, or this flow's OK
 * code, from the worker to the completion handler. The handler picks a message resource for that
 * code, shows it only when the matching report flag is set, redraws the group and font displays on
 * success, then returns the dispatcher to Idle and has it process its queue.
 */
using System;
using System.ComponentModel;
using System.Net.Http;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace FontManagerClient
{
  /// <summary>
  /// Unlike close and unfollow, this flow needs no local lookup: the share code goes straight to
  /// the server call, and there is no flow-specific failure code.
  /// </summary>
  public class ARAP_FlowPortableGroupFollow
  {
    private BackgroundWorker bgwWorker;
    private bool booNeedReportWhenOk { get; set; }
    private bool booNeedReportWhenFailed { get; set; }
    private string strErrorCode { get; set; }
    private bool booRaiseAnotherFlow { get; set; }
    /// <summary>
    /// Set by MT_RunFlow before the worker starts and read only by the worker, which passes it
    /// unchanged to the follow request.
    /// </summary>
    private string strShareCode { get; set; }
    public static readonly string ERRORCODE_OK = "FLOW_PortableGroupFollow_0";

    public ARAP_FlowPortableGroupFollow()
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
    /// RunWorkerAsync throws while this instance's worker is busy, and completion comes back on the
    /// caller's synchronization context, so this is called from the UI thread, once per run.
    /// </summary>
    public void MT_RunFlow(string strShareCodeInput)
    {
      ARAP_FlowSequentialDispatcher.fnCurrentRunning = ARAP_FlowSequentialDispatcher.FlowName.PortableGroupFollow;
      ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, $"FlowPGF: Start, Launching BGW\r\n");

      strShareCode = strShareCodeInput;

      // BGW
      bgwWorker.RunWorkerAsync();
    }
    // BGW >>>
    private void BGW_Worker_DoWork (object sender, DoWorkEventArgs e)
    {
      // The pool thread gets the app culture before any work runs on it.
      System.Threading.Thread.CurrentThread.CurrentUICulture = ARAP_Parameter.ciAppCulture;
      System.Threading.Thread.CurrentThread.CurrentCulture = ARAP_Parameter.ciAppCulture;

      ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, "BgwPGF: Start\r\n");

      // SP_ShareGroup API 1.1
      strErrorCode = ARAP_GroupList.GL_FollowPortableGroupWithNetwork(strShareCode);
      // Nothing is saved when the follow call fails; its group list code is returned as is.
      if (strErrorCode != ARAP_GroupList.ERRORCODE_OK) { return; }
      // Save
      strErrorCode = ARAP_DataUsage.DU_Save();
      // A save failure leaves the data usage code in strErrorCode; the handler reports it through
      // whichever branch it equals, or else through the generic message.
      if (strErrorCode != ARAP_DataUsage.ERRORCODE_OK) { return; }

      strErrorCode = ERRORCODE_OK;
      ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, "BgwPGF: Done\r\n");
    }
    /// <summary>
    /// Runs after DoWork returns; the first branch whose code equals strErrorCode chooses the
    /// resource.
    /// </summary>
    private void EV_BgwWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
      ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "BgwEvent: FlowPGF Completing\r\n");

      if (strErrorCode.Equals(ERRORCODE_OK) == true)
      {
        ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, $"FlowPGF: OK\r\n");
        string strMessage = Application.Current.FindResource("UI_Message_FlowPortableGroupFollow_Ok") as string;
        MT_Result_Ok(strMessage);
      }
      else if (strErrorCode.Equals(ARAP_GroupList.ERRORCODE_FAILED_NetworkConnection) == true)
      {
        ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, $"FlowPGF: Failed. Connection\r\n");
        string strMessage = Application.Current.FindResource("UI_Message_FlowPortableGroupFollow_Failed_Network") as string;
        MT_Result_Failed(strMessage);
      }
      else if (strErrorCode.Equals(ARAP_GroupList.ERRORCODE_FAILED_ParseData) == true)
      {
        ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, $"FlowPGF: Failed. Data\r\n");
        string strMessage = Application.Current.FindResource("UI_Message_FlowPortableGroupFollow_Failed_Parse") as string;
        MT_Result_Failed(strMessage);
      }
      else if (strErrorCode.Equals(ARAP_GroupList.ERRORCODE_FAILED_DataNotFound) == true)
      {
        // Only this flow checks DataNotFound, so a share code the server could not match gets the
        // code-not-found text.
        ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, $"FlowPGF: Failed. Data not found\r\n");
        string strMessage = Application.Current.FindResource("UI_Message_FlowPortableGroupFollow_Failed_CodeNotFound") as string;
        MT_Result_Failed(strMessage);
      }
      else if (strErrorCode.Equals(ARAP_GroupList.ERRORCODE_FAILED_WriteFile) == true)
      {
        ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, $"FlowPGF: Failed. Write file\r\n");
        string strMessage = Application.Current.FindResource("UI_Message_FlowPortableGroupFollow_Failed_Save") as string;
        MT_Result_Failed(strMessage);
      }
      else if (strErrorCode.Equals(ARAP_GroupList.ERRORCODE_FAILED_ServerRejected) == true)
      {
        ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, $"FlowPGF: Failed. Server rejected\r\n");
        string strMessage = Application.Current.FindResource("UI_Message_FlowPortableGroupFollow_Failed_ServerRejected") as string;
        MT_Result_Failed(strMessage);
      }
      else
      {
        ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, $"FlowPGF: Failed. Something wrong. Code={strErrorCode}\r\n");
        // The code is inserted as {0} into the Other resource, so an unexpected failure still
        // shows which code ended the flow.
        string strFormat = Application.Current.FindResource("UI_Message_FlowPortableGroupFollow_Failed_Other") as string;
        string strMessage = string.Format(strFormat, strErrorCode);
        MT_Result_Failed(strMessage);
      }

      // Resetting to Idle before processing the queue lets the dispatcher treat this flow as
      // finished.
      ARAP_FlowSequentialDispatcher.fnCurrentRunning = ARAP_FlowSequentialDispatcher.FlowName.Idle;
      ARAP_FlowSequentialDispatcher.FW_ProcessFlowQueue();

      ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "BgwEvent: FlowPGF Done\r\n" + (booRaiseAnotherFlow == true ? String.Empty : "\r\n"));
    }
    // Flow Action Result
    private void MT_Result_Ok(string strErrorMsg)
    {
      // Display Error Message when need
      if (booNeedReportWhenOk == true && strErrorMsg != String.Empty)
      {
        // The timers are paused while the modal box blocks and resumed once it closes.
        ARAP_Timer.DT_PauseAllTimer();
        ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, $"FlowPGF: Open Msg\r\n");
        MessageBox.Show(Application.Current.MainWindow, strErrorMsg, ARAP_Parameter.MSGBOX_Title, MessageBoxButton.OK, MessageBoxImage.Information);
        ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, $"FlowPGF: Close Msg\r\n");
        ARAP_Timer.DT_ResumeAllTimer();
      }

      // On success only the group and font displays are redrawn; unlike close and unfollow, the
      // view is not switched to the MyFont group.
      ARAP_DataUsage.DU_DisplayUserGroup();
      ARAP_FontList.FL_SendToDisplay();
    }
    /// <summary>
    /// Failure redraws nothing; the warning box appears only when booNeedReportWhenFailed is true
    /// and the message is non-empty.
    /// </summary>
    private void MT_Result_Failed(string strErrorMsg)
    {
      // Display Error Message when need
      if (booNeedReportWhenFailed == true && strErrorMsg != String.Empty)
      {
        ARAP_Timer.DT_PauseAllTimer();
        ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, $"FlowPGF: Open Msg\r\n");
        MessageBox.Show(Application.Current.MainWindow, strErrorMsg, ARAP_Parameter.MSGBOX_Title, MessageBoxButton.OK, MessageBoxImage.Warning);
        ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, $"FlowPGF: Close Msg\r\n");
        ARAP_Timer.DT_ResumeAllTimer();
      }
    }
    // BGW <<<
  }
}
