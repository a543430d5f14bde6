/*
 * Runs the group-list flow. MT_RunFlow is called on the main thread; it marks GroupList as the
 * dispatcher's running flow and starts a BackgroundWorker that the constructor builds once. The
 * worker body only resets strErrorCode to the OK code. The completion handler then maps that code
 * to a resource message and passes it to MT_Result_Ok or MT_Result_Failed. After that it sets the
 * dispatcher back to Idle and asks it to process its queue.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Threading;

namespace FontManagerClient {
	class ARAP_FlowGroupList {
		/// <summary>
		/// The worker is created and wired once here, and every MT_RunFlow call reuses it. Both
		/// report flags start false, so neither result method shows a message box while they stay
		/// false.
		/// </summary>
		public ARAP_FlowGroupList() {
			strErrorCode = string.Empty;
			booRaiseAnotherFlow = false;

			booNeedReportWhenOk = false;
			booNeedReportWhenFailed = false;

			// bgwWorker // For executing request
			bgwWorker = new BackgroundWorker();
			bgwWorker.WorkerReportsProgress = false;
			bgwWorker.WorkerSupportsCancellation = false; // always finish
			bgwWorker.DoWork += BGW_Worker_DoWork;
			bgwWorker.RunWorkerCompleted += EV_BgwWorker_RunWorkerCompleted;


		}

		#region Public method
		/// <summary>
		/// BackgroundWorker.RunWorkerAsync throws InvalidOperationException while the worker is
		/// busy, so a second call must wait until EV_BgwWorker_RunWorkerCompleted has run. The
		/// running flow is set before the worker starts and is reset to Idle only in that handler.
		/// </summary>
		public void MT_RunFlow() {
			// which call from Mainthread; and should call immediately
			ARAP_FlowSequentialDispatcher.fnCurrentRunning = ARAP_FlowSequentialDispatcher.FlowName.GroupList;

			ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, string.Format("FlowGL: Start. Launching BGW\r\n"));
			bgwWorker.RunWorkerAsync();
		}
		#endregion

		#region Private method
		/// <summary>
		/// Runs on a thread-pool thread. The value it leaves in strErrorCode is what the completion
		/// handler reads after this method returns.
		/// </summary>
		private void BGW_Worker_DoWork(object sender, DoWorkEventArgs e) {
			// For word break and culture
			// WHY: Some events like state change can change the culture.
			Thread.CurrentThread.CurrentUICulture = ARAP_Parameter.ciAppCulture;
			Thread.CurrentThread.CurrentCulture = ARAP_Parameter.ciAppCulture;

			ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, "BgwGL: Start\r\n"); // LE: Lock Event
			// Erase previous error
			strErrorCode = ERRORCODE_OK;

			ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, "BgwGL: Done\r\n");
		}

		/// <summary>
		/// Raised after BGW_Worker_DoWork returns, on the context captured by RunWorkerAsync, which
		/// is the UI thread when MT_RunFlow runs there. That is what lets this handler read
		/// Application resources and show message boxes.
		/// </summary>
		private void EV_BgwWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
			ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "BgwEvent: FlowGL Completing\r\n");

			// The error-code branches below can only be reached if strErrorCode holds one of the
			// ARAP_GroupList failure codes.
			if (strErrorCode.Equals(ERRORCODE_OK)) {
				ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, string.Format("FlowGL: OK\r\n"));
				string strErrorMsg = Application.Current.FindResource("UI_Message_FlowGroupList_Ok") as string;
				MT_Result_Ok(strErrorMsg);
			} else if (strErrorCode.Equals(ARAP_GroupList.ERRORCODE_FAILED_NetworkConnection)) {
				ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, string.Format("FlowGL: Failed. Connection\r\n"));
				string strErrorMsg = Application.Current.FindResource("UI_Message_FlowGroupList_Failed_Network") as string;
				MT_Result_Failed(strErrorMsg);
			} else if (strErrorCode.Equals(ARAP_GroupList.ERRORCODE_FAILED_ParseData)) {
				ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, string.Format("FlowGL: Failed. Data\r\n"));
				string strErrorMsg = Application.Current.FindResource("UI_Message_FlowGroupList_Failed_Parse") as string;
				MT_Result_Failed(strErrorMsg);
			} else if (strErrorCode.Equals(ARAP_GroupList.ERRORCODE_FAILED_WriteFile)) {
				ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, string.Format("FlowGL: Failed. Write file\r\n"));
				string strErrorMsg = Application.Current.FindResource("UI_Message_FlowGroupList_Failed_Write") as string;
				MT_Result_Failed(strErrorMsg);
			} else {
				// Any unmatched code is inserted as {0} into the Failed_Other resource text, so a
				// code "X" appears in place of that placeholder.
				ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, string.Format("FlowGL: Failed. Something wrong. Code={0}\r\n", strErrorCode));
				string strErrorMsg = string.Format(Application.Current.FindResource("UI_Message_FlowGroupList_Failed_Other") as string, strErrorCode);
				MT_Result_Failed(strErrorMsg);
			}

			// To resume
			ARAP_FlowSequentialDispatcher.fnCurrentRunning = ARAP_FlowSequentialDispatcher.FlowName.Idle;
			// This runs only after the result method returns, so a modal message box that has been
			// shown delays queue processing until the user closes it. Idle is set first, just
			// before FW_ProcessFlowQueue.
			ARAP_FlowSequentialDispatcher.FW_ProcessFlowQueue();

			ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "BgwEvent: FlowGL Done\r\n" + (!booRaiseAnotherFlow ? "\r\n" : string.Empty)); // LE: Release event
		}

		/// <summary>
		/// The message is shown only when booNeedReportWhenOk is true and the text is not empty.
		/// All timers are paused while the modal box is open and resumed when it closes.
		/// </summary>
		private void MT_Result_Ok(string strErrorMsg) {
			if (booNeedReportWhenOk && strErrorMsg != string.Empty) {
				// Generate and show
				ARAP_Timer.DT_PauseAllTimer();
				ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, "FlowGL: Open Msg\r\n");
				MessageBox.Show(Application.Current.MainWindow, strErrorMsg, ARAP_Parameter.MSGBOX_Title, MessageBoxButton.OK, MessageBoxImage.Information);
				ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, "FlowGL: Close Msg\r\n");
				ARAP_Timer.DT_ResumeAllTimer();
			}
		}
		/// <summary>
		/// Follows the same pattern as MT_Result_Ok, gated by booNeedReportWhenFailed and shown
		/// with a warning icon.
		/// </summary>
		private void MT_Result_Failed(string strErrorMsg) {
			if (booNeedReportWhenFailed && strErrorMsg != string.Empty) {
				// Generate and show
				ARAP_Timer.DT_PauseAllTimer();
				ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, "FlowGL: Open Msg\r\n");
				MessageBox.Show(Application.Current.MainWindow, strErrorMsg, ARAP_Parameter.MSGBOX_Title, MessageBoxButton.OK, MessageBoxImage.Warning);
				ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, "FlowGL: Close Msg\r\n");
				ARAP_Timer.DT_ResumeAllTimer();
			}
		}
		#endregion

		#region Private variable
		string strErrorCode { get; set; }
		BackgroundWorker bgwWorker;
		bool booNeedReportWhenOk { get; set; }
		bool booNeedReportWhenFailed { get; set; }


		bool booRaiseAnotherFlow { get; set; }


		#endregion
		#region Constant variable
		public static readonly string ERRORCODE_OK = "FLOW_GroupList_0";
		#endregion
	}
}
