/*
 * Runs the news-list flow. MT_RunFlow marks NewsList as the running flow and starts a worker that
 * the constructor builds once. The worker calls ARAP_NewsList.NL_Update and reduces its result to
 * one of this class's flow codes. The completion handler turns that code into MT_Result_Ok or
 * MT_Result_Failed, then sets the dispatcher to Idle and processes its queue. On success the list
 * is sent to display, a balloon is shown and the news hint may be raised.
 */
using System;
using System.Windows;
using System.ComponentModel;
using System.Threading;

namespace FontManagerClient {
	class ARAP_FlowNewsList {
		/// <summary>
		/// Only this one worker is used, so RunWorkerAsync throws InvalidOperationException if
		/// MT_RunFlow is called again before the completion handler has run.
		/// </summary>
		public ARAP_FlowNewsList() {
			strErrorMsg = string.Empty;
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
		public void MT_RunFlow() {
			// which call from Main thread; and should call immediately
			ARAP_FlowSequentialDispatcher.fnCurrentRunning = ARAP_FlowSequentialDispatcher.FlowName.NewsList;

			ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, string.Format("FlowNL: Start. Launching BGW\r\n"));
			bgwWorker.RunWorkerAsync();
		}
		#endregion

		#region Private method
		/// <summary>
		/// Maps NL_Update codes many-to-one: network goes to FAILED_Network, the parse, input and
		/// output codes go to FAILED_Data, write goes to FAILED_Write, and any other non-OK code
		/// goes to ERRORCODE_FAILED. For example, a write failure leaves FLOW_NewsList_4. Only the
		/// OK path reaches the Done log.
		/// </summary>
		private void BGW_Worker_DoWork(object sender, DoWorkEventArgs e) {
			// For word break and culture
			// WHY: Some events like state change can change the culture.
			Thread.CurrentThread.CurrentUICulture = ARAP_Parameter.ciAppCulture;
			Thread.CurrentThread.CurrentCulture = ARAP_Parameter.ciAppCulture;

			ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, string.Format("BgwNL: Start\r\n")); // LE: Lock Event
			// Error code
			strErrorCode = ARAP_NewsList.NL_Update();
			if (strErrorCode.Equals(ARAP_NewsList.ERRORCODE_FAILED_NetworkConnection)) {
				strErrorMsg = Application.Current.FindResource("UI_Message_FlowNewsList_Failed_Network") as string;
				strErrorCode = ERRORCODE_FAILED_Network;
				return;
			} else if (strErrorCode.Equals(ARAP_NewsList.ERRORCODE_FAILED_NetworkParseData)
				|| strErrorCode.Equals(ARAP_NewsList.ERRORCODE_FAILED_EmptyInputParameter)
				|| strErrorCode.Equals(ARAP_NewsList.ERRORCODE_FAILED_OutputData)) {
				strErrorMsg = Application.Current.FindResource("UI_Message_FlowNewsList_Failed_Parse") as string;
				strErrorCode = ERRORCODE_FAILED_Data;
				return;
			} else if (strErrorCode.Equals(ARAP_NewsList.ERRORCODE_FAILED_WriteFile)) {
				strErrorMsg = Application.Current.FindResource("UI_Message_FlowNewsList_Failed_Write") as string;
				strErrorCode = ERRORCODE_FAILED_Write;
				return;
			} else {
				// The OK code falls through this else without returning and reaches the success
				// assignment below.
				if (strErrorCode != ARAP_NewsList.ERRORCODE_OK) {
					strErrorMsg = Application.Current.FindResource("UI_Message_FlowNewsList_Failed_Other") as string;
					strErrorCode = ERRORCODE_FAILED; // RU
					return;
				}
			}

			ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, string.Format("BgwNL: Done\r\n"));
			strErrorCode = ERRORCODE_OK; // RU
		}

		private void EV_BgwWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
			ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "BgwEvent: FlowNL Completing\r\n");

			// Every failure code, whichever it is, uses the Failed_Other text with the flow code
			// as {0}.
			if (strErrorCode.Equals(ERRORCODE_OK)) {
				string strErrorMsg = Application.Current.FindResource("UI_Message_FlowNewsList_Ok") as string;
				MT_Result_Ok(strErrorMsg);
			} else {
				string strErrorMsg = string.Format(Application.Current.FindResource("UI_Message_FlowNewsList_Failed_Other") as string, strErrorCode);
				MT_Result_Failed(strErrorMsg);
			}

			// To resume
			ARAP_FlowSequentialDispatcher.fnCurrentRunning = ARAP_FlowSequentialDispatcher.FlowName.Idle;
			// The queue is processed only after the result method returns, which is after the user
			// closes a modal box if one was shown.
			ARAP_FlowSequentialDispatcher.FW_ProcessFlowQueue();

			ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "BgwEvent: FlowNL Done\r\n" + (!booRaiseAnotherFlow ? "\r\n" : string.Empty)); // LE: Release event
		}

		private void MT_Result_Ok(string strErrorMsg) {
			ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, string.Format("FlowNL: OK\r\n"));

			// Timers are paused only while the modal box is open, and nothing is shown unless
			// booNeedReportWhenOk is true.
			if (booNeedReportWhenOk && strErrorMsg != string.Empty) {
				// Generate and show
				ARAP_Timer.DT_PauseAllTimer();
				ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, "FlowNL: Open Msg\r\n");
				MessageBox.Show(Application.Current.MainWindow, strErrorMsg, ARAP_Parameter.MSGBOX_Title, MessageBoxButton.OK, MessageBoxImage.Information);
				ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, "FlowNL: Close Msg\r\n");
				ARAP_Timer.DT_ResumeAllTimer();
			}


			// News list hint
			if (App.wdMainWindow.UI_MainWindow_BodyArea_NaviBlock_PageControlBlock_NewsPageToggleButton.IsChecked == false &&
				ARAP_UserConfig.intNewsListHint != ARAP_UserConfig.USERCONFIG_VALUE_NewsListHint_DontCare) {
				ARAP_UserConfig.intNewsListHint = ARAP_UserConfig.USERCONFIG_VALUE_NewsListHint_Yes;
				ARAP_UserConfig.UC_Save( ARAP_UserInfo.strMemberEm);
				App.wdMainWindow.UI_MainWindow_BodyArea_NaviBlock_PageControlBlock_NewsPageToggleButton.Tag = ARAP_Parameter.NaviBlock_NewData;
			}
			// The list is displayed and the balloon shown on every success, whether or not a
			// message box appeared.
			ARAP_NewsList.NL_SendToDisplay();
			App.wdMainWindow.UI_ShowBalloon();
		}
		/// <summary>
		/// Logs the flow code first, then shows the warning box only when booNeedReportWhenFailed
		/// is true, with timers paused while it is open.
		/// </summary>
		private void MT_Result_Failed(string strErrorMsg) {
			ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, string.Format("FlowNL: Failed. Err={0}\r\n", strErrorCode));

			if (booNeedReportWhenFailed && strErrorMsg != string.Empty) {
				// Generate and show
				ARAP_Timer.DT_PauseAllTimer();
				ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, "FlowNL: Open Msg\r\n");
				MessageBox.Show(Application.Current.MainWindow, strErrorMsg, ARAP_Parameter.MSGBOX_Title, MessageBoxButton.OK, MessageBoxImage.Warning);
				ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, "FlowNL: Close Msg\r\n");
				ARAP_Timer.DT_ResumeAllTimer();
			}
		}
		#endregion

		#region Private variable
		string strErrorMsg { get; set; }
		string strErrorCode { get; set; }
		BackgroundWorker bgwWorker;
		bool booNeedReportWhenOk { get; set; }
		bool booNeedReportWhenFailed { get; set; }


		bool booRaiseAnotherFlow { get; set; }


		#endregion
		#region Constant variable
		public static readonly string ERRORCODE_OK = "FLOW_NewsList_0";
		/// <summary>
		/// Codes 2 to 4 name the kind of failure; ERRORCODE_FAILED covers any other non-OK update
		/// result.
		/// </summary>
		public static readonly string ERRORCODE_FAILED = "FLOW_NewsList_1"; // SR, RU for AutoPullNewsList
		public static readonly string ERRORCODE_FAILED_Network = "FLOW_NewsList_2";
		public static readonly string ERRORCODE_FAILED_Data = "FLOW_NewsList_3";
		public static readonly string ERRORCODE_FAILED_Write = "FLOW_NewsList_4";
		#endregion
	}
}
