/*
 * Reads the command-line arguments into static fields of AR_UpdaterFunctions, then runs one update
 * on a background thread once the form is shown. The steps run in a fixed order: fetch the
 * download link, download the pack, extract it, stop the running program, copy the extracted files
 * into the app directory, and restart the program. Each step first reports a fixed percentage,
 * which the progress handler turns into a bar value and a status text. The worker shares
 * strErrorCode and strErrorMsg with the completion handler, which shows an error, if any, and
 * closes the form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net;
using System.Windows.Forms;

namespace FontManagerUpdater
{
	public partial class Form_Main : Form
	{
		/// <summary>
		/// Created only in Form_Main_Shown, so it stays null if the API URL is missing.
		/// </summary>
		public BackgroundWorker bgwWorker;
		/// <summary>
		/// These values double as step identifiers: BGW_Worker_ProgressChanged matches them by
		/// equality, so if two steps shared a value, only the first matching status text would ever
		/// show.
		/// </summary>
		public static Int32 PROGRESS_Start = 0;
		public static Int32 PROGRESS_Step1 = 10;
		public static Int32 PROGRESS_Step2 = 20;
		public static Int32 PROGRESS_Step3 = 50;
		public static Int32 PROGRESS_Step4 = 70;
		public static Int32 PROGRESS_Step5 = 80;
		public static Int32 PROGRESS_Step6 = 90;
		public static Int32 PROGRESS_Finish = 100;

		/// <summary>
		/// Written on the worker thread and read in the completion handler; after a run it holds
		/// the code of the last step that ran.
		/// </summary>
		public String strErrorCode = String.Empty;
		public String strErrorMsg = String.Empty;

		public Form_Main(String[] strArgv)
		{
			InitializeComponent();

			// With a null default proxy, WebRequest-based calls connect directly instead of
			// through the system proxy.
			WebRequest.DefaultWebProxy = null;

			AR_UpdaterFunctions.strUpdatePackApiUrl = String.Empty;
			AR_UpdaterFunctions.strAppLanguage = String.Empty;

			// An empty argument array makes index 0 throw, which leaves the URL empty so
			// Form_Main_Shown reports the error and closes.
			try
			{
				AR_UpdaterFunctions.strUpdatePackApiUrl = strArgv[0];
			}
			catch
			{
				AR_UpdaterFunctions.strUpdatePackApiUrl = String.Empty;
			}

			AR_UpdaterFunctions.strListParsedApiArgs = new List<String>();
			// Arguments after the first are matched by prefix, ignoring case; the text after the
			// prefix becomes the value, and a later match overwrites an earlier one. Any other
			// argument is kept as-is for the query string.
			for(Int32 i = 1; i < strArgv.Length; i++)
			{
				if(strArgv[i].ToLower().StartsWith(AR_UpdaterFunctions.PARAM_ARGV_AppLanguagePrev.ToLower())) AR_UpdaterFunctions.strAppLanguage = strArgv[i].Substring(AR_UpdaterFunctions.PARAM_ARGV_AppLanguagePrev.Length);
				else if(strArgv[i].ToLower().StartsWith(AR_UpdaterFunctions.PARAM_ARGV_ClientApVerPrev.ToLower())) AR_UpdaterFunctions.strCliengApVer = strArgv[i].Substring(AR_UpdaterFunctions.PARAM_ARGV_ClientApVerPrev.Length);
				else AR_UpdaterFunctions.strListParsedApiArgs.Add(strArgv[i]);
			}

			// Without a version argument, the client file's version is used instead; if reading it
			// fails, the version is left empty.
			if(String.IsNullOrEmpty(AR_UpdaterFunctions.strCliengApVer))
			{
				try { AR_UpdaterFunctions.strCliengApVer = System.Diagnostics.FileVersionInfo.GetVersionInfo(AR_UpdaterFunctions.PARAM_FILE_ClientApFileName).FileVersion; }
				catch { AR_UpdaterFunctions.strCliengApVer = String.Empty; }
			}

			AR_UpdaterFunctions.strUpdatePackApiArgs = "client_ap_ver=" + AR_UpdaterFunctions.strCliengApVer;
			for(Int32 i = 0; i < AR_UpdaterFunctions.strListParsedApiArgs.Count; i++) AR_UpdaterFunctions.strUpdatePackApiArgs += "&" + AR_UpdaterFunctions.strListParsedApiArgs[i];

			// Both language fields are filled before UR_SetAppLanguage is called.
			AR_UpdaterFunctions.strSysLanguage = System.Threading.Thread.CurrentThread.CurrentUICulture.Name.ToLower();
			AR_UpdaterFunctions.UR_SetAppLanguage();
		}

		private void Form_Main_Shown(Object sender, EventArgs e)
		{
			if(String.IsNullOrEmpty(AR_UpdaterFunctions.strUpdatePackApiUrl))
			{
				strErrorMsg = AR_UpdaterFunctions.UR_GetStringFromResource("UpdateStep_Error0");
				MessageBox.Show(strErrorMsg, AR_UpdaterFunctions.PARAM_MsgBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
				this.Close();
				return;
			}

			// Cancellation is off, so once started the worker runs until the last step or the
			// first failure.
			bgwWorker = new BackgroundWorker();
			bgwWorker.WorkerReportsProgress = true;
			bgwWorker.WorkerSupportsCancellation = false;
			bgwWorker.DoWork += new DoWorkEventHandler(BGW_Worker_DoWork);
			bgwWorker.ProgressChanged += new ProgressChangedEventHandler(BGW_Worker_ProgressChanged);
			bgwWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(EV_bgwWorker_RunWorkerCompleted);
			bgwWorker.RunWorkerAsync();
		}

		/// <summary>
		/// Runs on a pool thread. Each step returns a code, and the first code other than
		/// ERRORCODE_OK stores a localized message and skips every later step.
		/// </summary>
		private void BGW_Worker_DoWork(Object sender, DoWorkEventArgs e)
		{
			bgwWorker.ReportProgress(PROGRESS_Start);

			String strDownLink = String.Empty;
			String strUpdatePackFilePath = AR_UpdaterFunctions.strAppDirN + "\\" + AR_UpdaterFunctions.PARAM_UpdatePackFileName;
			String strUpdatePackExtractDirPath = AR_UpdaterFunctions.strAppDirN + "\\" + AR_UpdaterFunctions.PARAM_UpdatePackExtractDirName;

			bgwWorker.ReportProgress(PROGRESS_Step1);
			strErrorCode = AR_UpdaterFunctions.UR_GetUpdatePackLinkFromNetwork(AR_UpdaterFunctions.strUpdatePackApiUrl, AR_UpdaterFunctions.strUpdatePackApiArgs, out strDownLink);
			if(strErrorCode != AR_UpdaterFunctions.ERRORCODE_OK)
			{
				strErrorMsg = AR_UpdaterFunctions.UR_GetStringFromResource("UpdateStep_Error1", strErrorCode);
				return;
			}

			// 업데이트 팩 다운로드
			bgwWorker.ReportProgress(PROGRESS_Step2);
			strErrorCode = AR_UpdaterFunctions.UR_DownloadFile(strDownLink, strUpdatePackFilePath);
			if(strErrorCode != AR_UpdaterFunctions.ERRORCODE_OK)
			{
				strErrorMsg = AR_UpdaterFunctions.UR_GetStringFromResource("UpdateStep_Error2", strErrorCode);
				return;
			}

			// 업데이트 팩 압축해제
			bgwWorker.ReportProgress(PROGRESS_Step3);
			strErrorCode = AR_UpdaterFunctions.UR_Decompress(strUpdatePackFilePath, strUpdatePackExtractDirPath);
			if(strErrorCode != AR_UpdaterFunctions.ERRORCODE_OK)
			{
				strErrorMsg = AR_UpdaterFunctions.UR_GetStringFromResource("UpdateStep_Error3", strErrorCode);
				return;
			}

			// 실행중인 프로그램 종료
			bgwWorker.ReportProgress(PROGRESS_Step4);
			// The program is stopped only after the pack has downloaded and extracted, so an
			// earlier failure leaves it running.
			strErrorCode = AR_UpdaterFunctions.UR_KillMainProcessByName(AR_UpdaterFunctions.PARAM_AppName);
			if(strErrorCode != AR_UpdaterFunctions.ERRORCODE_OK)
			{
				strErrorMsg = AR_UpdaterFunctions.UR_GetStringFromResource("UpdateStep_Error4", strErrorCode);
				return;
			}

			// 압축 푼 디렉토리의 파일 전부 복사하기
			bgwWorker.ReportProgress(PROGRESS_Step5);
			strErrorCode = AR_UpdaterFunctions.UR_CopyAllFilesInDirectory(strUpdatePackExtractDirPath, AR_UpdaterFunctions.strAppDirN);
			if(strErrorCode != AR_UpdaterFunctions.ERRORCODE_OK)
			{
				strErrorMsg = AR_UpdaterFunctions.UR_GetStringFromResource("UpdateStep_Error5", strErrorCode);
				return;
			}

			// 프로그램 다시시작
			bgwWorker.ReportProgress(PROGRESS_Step6);
			strErrorCode = AR_UpdaterFunctions.UR_RestartMainProcess();
			if(strErrorCode != AR_UpdaterFunctions.ERRORCODE_OK)
			{
				strErrorMsg = AR_UpdaterFunctions.UR_GetStringFromResource("UpdateStep_Error6", strErrorCode);
				return;
			}

			// 끝
			bgwWorker.ReportProgress(PROGRESS_Finish);
			// On success strErrorCode holds the last step's ERRORCODE_OK, so the completion
			// handler shows no message.
			strErrorMsg = String.Empty;
		}

		private void BGW_Worker_ProgressChanged(Object sender, ProgressChangedEventArgs e)
		{
			// ProgressBar.Value throws outside its range, so the percentage is clamped to 0–100
			// first.
			Int32 iProgress = Math.Max(0, Math.Min(100, e.ProgressPercentage));

			progressBar1.Value = iProgress;

			// PROGRESS_Start and PROGRESS_Finish match no branch, so the label keeps its previous
			// text.
			if(iProgress == PROGRESS_Step1) labelMsg.Text = AR_UpdaterFunctions.UR_GetStringFromResource("UpdateStep_Status1");
			else if(iProgress == PROGRESS_Step2) labelMsg.Text = AR_UpdaterFunctions.UR_GetStringFromResource("UpdateStep_Status2");
			else if(iProgress == PROGRESS_Step3) labelMsg.Text = AR_UpdaterFunctions.UR_GetStringFromResource("UpdateStep_Status3");
			else if(iProgress == PROGRESS_Step4) labelMsg.Text = AR_UpdaterFunctions.UR_GetStringFromResource("UpdateStep_Status4");
			else if(iProgress == PROGRESS_Step5) labelMsg.Text = AR_UpdaterFunctions.UR_GetStringFromResource("UpdateStep_Status5");
			else if(iProgress == PROGRESS_Step6) labelMsg.Text = AR_UpdaterFunctions.UR_GetStringFromResource("UpdateStep_Status6");
		}

		/// <summary>
		/// Runs on the UI thread after DoWork returns; the form closes whether the update succeeded
		/// or not.
		/// </summary>
		private void EV_bgwWorker_RunWorkerCompleted(Object sender, RunWorkerCompletedEventArgs e)
		{
			if(strErrorCode != AR_UpdaterFunctions.ERRORCODE_OK) MessageBox.Show(strErrorMsg, AR_UpdaterFunctions.PARAM_MsgBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);

			this.Close();
		}
	}
}
