/*
 * Runs one font load or unload job on a BackgroundWorker. The worker asks the web API for a
 * download URL, streams the font file to a new uniquely named path in the download directory,
 * records that name in the font list, loads or unloads the font, refreshes list state, broadcasts
 * the change and saves usage and user data, reporting a fixed progress value after each stage.
 * ProgressChanged copies each value into the displayed font row, its family row and the
 * dispatcher's job queue, and redraws the overall progress bar. RunWorkerCompleted takes the
 * dispatcher's shared lock flag, sends the cancel state or strErrorCode to one of three result
 * handlers, and asks the dispatcher for the next job. When no job is left running or queued, it
 * closes the batch: it may queue a member sync and a re-download timer, then clears the queue.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Windows;


namespace FontManagerClient
{
	public class ARAP_FlowDownloadFont
	{

		#region Constants

		// Error Codes
		public static readonly string ERRORCODE_OK = "FLOW_DownloadFont_0";
		/// <summary>
		/// Failure codes that DoWork leaves in strErrorCode. RunWorkerCompleted gives dedicated
		/// messages to ConnectServer, ParseResponse and SavingFile, and shows every other code
		/// through one generic message with the code filled in.
		/// </summary>
		public static readonly string ERRORCODE_Failed_EmptyDownloadLink = "FLOW_DownloadFont_11";
		public static readonly string ERRORCODE_Failed_ConnectServer = "FLOW_DownloadFont_12";
		public static readonly string ERRORCODE_Failed_ParseResponse = "FLOW_DownloadFont_13";
		public static readonly string ERRORCODE_Failed_SavingFile = "FLOW_DownloadFont_14";
		public static readonly string ERRORCODE_Failed_GetFileSize = "FLOW_DownloadFont_15";
		public static readonly string ERRORCODE_Failed_InvalidFileUrl = "FLOW_DownloadFont_16";
		public static readonly string ERRORCODE_Failed_SetFileName = "FLOW_DownloadFont_21";
		public static readonly string ERRORCODE_Failed_LoadFont = "FLOW_DownloadFont_22";
		public static readonly string ERRORCODE_Failed_Broadcast = "FLOW_DownloadFont_23";
		public static readonly string ERRORCODE_Failed_SaveFontList = "FLOW_DownloadFont_24";
		public static readonly string ERRORCODE_Failed_SaveDataUsage = "FLOW_DownloadFont_26";
		public static readonly string ERRORCODE_Failed_RefreshUi = "FLOW_DownloadFont_25";
		public static readonly string ERRORCODE_Failed_SaveUserInfo = "FLOW_DownloadFont_27";

		// Progress, must be less than 100 (integer)
		public static readonly int PROGRESS_Waiting = -1;   // Waiting in queue
		/// <summary>
		/// Progress from 1 to 93 is the download phase, and byte counts are scaled linearly between
		/// those two values. Each value from 94 to 100 marks one fixed step after the download.
		/// PROGRESS_Ready is never reported through the worker; the result handlers write it into
		/// the displayed row's intProgress once the job has ended.
		/// </summary>
		public static readonly int PROGRESS_Start = 0;   // Job starts, preparing
		public static readonly int PROGRESS_DownloadReady = 1;   // Got download URL, start downloading file
		public static readonly int PROGRESS_DownloadFinished = 93;   // Download file ok
		public static readonly int PROGRESS_SetFileName = 94;   // Got file name, write it to FontList
		public static readonly int PROGRESS_LoadFont = 95;   // Load font
		public static readonly int PROGRESS_Apply = 96;   // Update FontList
		public static readonly int PROGRESS_RefreshUi = 97;   // Refresh UI => FontList could change here if some error occurs.
		public static readonly int PROGRESS_Broadcast = 98;   // Inform other instances
		public static readonly int PROGRESS_Save = 99;   // Save FontList => FontList will not change after this
		public static readonly int PROGRESS_Done = 100;  // End of job
		public static readonly int PROGRESS_Ready = 101;  // No operation temporarily
		#endregion

		#region Fields
		// Need report
		private bool booNeedReportWhenOk { get; set; }
		private bool booNeedReportWhenFailed { get; set; }
		// Set to true if this member download is triggered by a new group quota which length is changed during the updating process.
		private bool booRaiseAnotherFlow { get; set; }

		// For BGW
		private BackgroundWorker bgwWorker;

		// Return value from this flow
		private string strErrorCode { get; set; }

		// Flow parameter
		public string strFontId { get; set; }

		// Flow parameter, optional
		public string strAuthMode { get; set; }

		// Flow parameter, optional
		public string strFileFormat { get; set; }

		// Flow parameter, optional
		public ARAP_FontLoader.LoadAction laAction { get; set; }

		// Flow parameter be default = true
		public bool booRaiseMemberSyncSave { get; set; }

		// Mission ID: Duplicated from strFontId
		private string strMissionId { get; set; }
		#endregion

		#region Init related
		// Constructor
		public ARAP_FlowDownloadFont()
		{
			// The flow starts with no error code and all three report flags false; DoWork replaces
			// strErrorCode on every path except cancellation.
			strErrorCode = string.Empty;
			booRaiseAnotherFlow = false;
			booNeedReportWhenOk = false;
			booNeedReportWhenFailed = false;

			// BGW
			bgwWorker = new BackgroundWorker();
			// Progress and cancellation must be enabled here, because DoWork calls ReportProgress
			// and polls CancellationPending. BackgroundWorker raises ProgressChanged and
			// RunWorkerCompleted on the synchronization context that called RunWorkerAsync, so the
			// two handlers can touch WPF controls when the flow is started from the UI thread.
			bgwWorker.WorkerReportsProgress = true;
			bgwWorker.WorkerSupportsCancellation = true;
			bgwWorker.DoWork += new DoWorkEventHandler( BGW_Worker_DoWork );
			bgwWorker.ProgressChanged += new ProgressChangedEventHandler( EV_BgwWorker_ProgressChanged );
			bgwWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler( EV_BgwWorker_RunWorkerCompleted );
		}
		#endregion

		#region Main Functions
		/// <summary>
		/// Entry point. Set strFontId, laAction and any optional parameters before calling, because
		/// the worker reads them directly. strMissionId is copied from strFontId here and tags all
		/// later log lines. Calling this again while the worker is still busy makes RunWorkerAsync
		/// throw InvalidOperationException.
		/// </summary>
		public void MT_RunFlow()
		{
			strMissionId = strFontId;
			ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, string.Format("FlowFD {0}: Start, Launching BGW\r\n", strMissionId));
			ARAP_Logger.LG_AddDownloadLog(strMissionId, ARAP_Logger.LogLevel.INFOR, "FlowFD: FontID = " + strFontId + "\r\n");
			bgwWorker.RunWorkerAsync();
		}
		#endregion

		#region BGW Step 1:Worker
		// Step 1. Worker
		// Query API and wait for download URL
		private void BGW_Worker_DoWork(object sender, DoWorkEventArgs e)
		{
			// Update CurCulture because this is a non-UI thread
			// This should be done during BGW_Worker_DoWork in ALL BGW.
			System.Threading.Thread.CurrentThread.CurrentUICulture = ARAP_Parameter.ciAppCulture;
			// Worker threads do not inherit the app culture, so both cultures are set before any
			// formatting or resource work happens on this thread.
			System.Threading.Thread.CurrentThread.CurrentCulture = ARAP_Parameter.ciAppCulture;

			ARAP_Logger.LG_AddDownloadLogN(strMissionId, ARAP_Logger.LogLevel.INFOR, 1, "bgwDF: Start.\r\n");
			// A cancel requested before the API call is honoured at once, with no request sent.
			// Exits 0 through 3 are the only places where cancellation is checked outside the
			// download loop.
			bgwWorker.ReportProgress(PROGRESS_Start);
			if (bgwWorker.CancellationPending == true)
			{
				ARAP_Logger.LG_AddDownloadLogN(strMissionId, ARAP_Logger.LogLevel.INFOR, 1, "bgwDF: Canceled at exit 0.\r\n");
				e.Cancel = true;
				return;
			}
			// API call
			FENVINO_WebClient.FENVINO_GetFont gfClient = new FENVINO_WebClient.FENVINO_GetFont
			{
				strFontId = strFontId,
				strFileFormat = strFileFormat,
				strAuthMode = strAuthMode
			};
			// The request call returns a status code; the download URL itself comes back in
			// gfClient.strResult.
			string strClientResult = gfClient.FENVINO_SendRequest();

			// The checks run in a fixed order. A connection failure is checked first. An empty URL
			// fails next, even when the status is OK. Any other non-OK status becomes
			// ParseResponse. These exits return without setting e.Cancel, so RunWorkerCompleted
			// treats them as failures, not cancellations.
			if (strClientResult.Equals(FENVINO_WebClient.FENVINO_GetFont.ERRORCODE_Failed_ConnectServer))
			{
				ARAP_Logger.LG_AddDownloadLogN(strMissionId, ARAP_Logger.LogLevel.WARNI, 1, "bgwDF: Get File URL: Failed. Unable to connect server.\r\n");
				strErrorCode = ERRORCODE_Failed_ConnectServer;
				return;
			}
			else if (string.IsNullOrEmpty(gfClient.strResult))
			{
				ARAP_Logger.LG_AddDownloadLogN(strMissionId, ARAP_Logger.LogLevel.WARNI, 1, "bgwDF: Get File URL: Failed. Unable to get link address.\r\n");
				strErrorCode = ERRORCODE_Failed_EmptyDownloadLink;
				return;
			}
			else if (!strClientResult.Equals(FENVINO_WebClient.FENVINO_GetFont.ERRORCODE_OK))
			{
				ARAP_Logger.LG_AddDownloadLogN(strMissionId, ARAP_Logger.LogLevel.WARNI, 1, "bgwDF: Get File URL: Failed. err = " + strClientResult + "\r\n");
				strErrorCode = ERRORCODE_Failed_ParseResponse;
				return;
			}
			else
			{
				string strDownloadLinkV4 = gfClient.strResult; // Download URL: gfClient.strResult
				// The response's date13 value is stored on ARAP_UserInfo before the download
				// starts, so it is kept even if a later step fails.
				ARAP_UserInfo.strDate13 = gfClient.arResponse.date13;
				ARAP_Logger.LG_AddDownloadLogN(strMissionId, ARAP_Logger.LogLevel.INFOR, 1, "bgwDF: Get File URL: Done.\r\n");
				bgwWorker.ReportProgress(PROGRESS_DownloadReady);
				if (bgwWorker.CancellationPending == true)
				{
					ARAP_Logger.LG_AddDownloadLogN(strMissionId, ARAP_Logger.LogLevel.INFOR, 1, "bgwDF: Canceled at exit 1.\r\n");
					e.Cancel = true;
					return;
				}

				// Start downloading

				string strFontFileName = string.Empty;
				string strFontFilePath = string.Empty;

				// Get random file name
				do
				{
					// The name is rebuilt until no file with that path exists. Next(0, 99999)
					// yields 0 to 99998, which is padded to five digits; for example, 42 becomes
					// "00042".
					System.Random rndGen = new System.Random();
					strFontFileName = string.Format(ARAP_FontList.FONT_CIPHERFILENAME_V4_Template, strFontId, ARAP_CurrentDevice.strDeviceId, rndGen.Next(0, 99999).ToString("00000")); // Max 99999, update ARAP_FontList.FONT_CIPHERFILENAME_V4_Template if the length limitation is changed
					strFontFilePath = ARAP_Path.strFontDownloadDirPathN + "\\" + strFontFileName;
				} while (File.Exists(strFontFilePath));
				// Bytes are written under the _tmp name, so the final name only ever holds a
				// complete file.
				string strFontFilePathTemp = strFontFilePath + "_tmp";

				// Get size
				ARAP_Downloader ardDownloader = new ARAP_Downloader();
				// Try to get file size
				int intErrorCodeGetFileSize = ardDownloader.DL_GetFileSize(strDownloadLinkV4);
				// A negative result from DL_GetFileSize stops the flow. A zero or unknown size
				// still continues; it only turns off byte-based progress.
				if (intErrorCodeGetFileSize < 0)
				{
					ARAP_Logger.LG_AddDownloadLogN(strMissionId, ARAP_Logger.LogLevel.WARNI, 1, "bgwDF: Download font file: Failed. Unable to get file size.\r\n");
					strErrorCode = ERRORCODE_Failed_GetFileSize;
					return;
				}

				try
				{
					// The read buffer is as large as the reported file size, so a known size is
					// usually read in very few chunks. When the size is 0 or less, a 400000-byte
					// buffer is used instead.
					long lngLocalBytesTotal = ardDownloader.lngTotalSize;
					long lngLocalBytesReceived = 0;

					// Set buffer size to the file size, set to 400K if unable to get file size.
					long lngLocalBufferSize = ((lngLocalBytesTotal <= 0) ? 400000 : lngLocalBytesTotal);

					// Double check url, start download url checking
					Uri uri;
					try
					{
						// Any Uri constructor failure is caught, and the flow ends with
						// InvalidFileUrl before any connection is opened.
						uri = new Uri(strDownloadLinkV4);
					}
					catch
					{
						ARAP_Logger.LG_AddDownloadLogN(strMissionId, ARAP_Logger.LogLevel.ERROR, 1, "bgwDF: Failed to download file. Not A legal URL\r\n");
						strErrorCode = ERRORCODE_Failed_InvalidFileUrl;
						return;
					}

					int bytesSize = 0;
					// The file is fetched with a WebClient read stream, separate from the size
					// query. The nested using blocks dispose the client and both streams on every
					// exit, including a cancel return from inside the loop.
					using (WebClient wcForTest = new WebClient()) // client
					{
						using (Stream streamForTest = wcForTest.OpenRead(uri)) // url download stream
						{
							using (
								Stream streamFonts = new FileStream(strFontFilePathTemp, FileMode.Create, FileAccess.Write,
									FileShare.None))
							{
								lngLocalBytesReceived = 0; // reset for later

								int bytesRead = 0;

								byte[] buffer = new byte[lngLocalBufferSize];

								while ((bytesRead = streamForTest.Read(buffer, 0, buffer.Length)) > 0)
								{
									// Cancellation is checked before each chunk is written, so a
									// cancel stops the download within one buffer read.
									if (bgwWorker.CancellationPending == true)
									{
										ARAP_Logger.LG_AddDownloadLogN(strMissionId, ARAP_Logger.LogLevel.INFOR, 1, "bgwDF: Download font file: Canceled during download.\r\n");
										e.Cancel = true;
										return;
									}
									streamFonts.Write(buffer, 0, bytesRead);
									bytesSize += bytesRead;
									// bytes downloaded - percentage
									if (ardDownloader.lngTotalSize > 0)
									{
										// Progress is only computed when the total size is known;
										// otherwise the row stays at PROGRESS_DownloadReady until
										// the download ends.
										lngLocalBytesReceived += bytesRead;
										// Maps received bytes onto 1 to 93. For example, 100000 of
										// 200000 bytes gives 1 + 0.5 × 92 = 47.
										double dobLocalDownloadPercentage = PROGRESS_DownloadReady + ((double)lngLocalBytesReceived / ardDownloader.lngTotalSize) * (PROGRESS_DownloadFinished - PROGRESS_DownloadReady);
										ARAP_Logger.LG_AddDownloadLogN(strMissionId, ARAP_Logger.LogLevel.INFOR, 1, "bgwDF: Download font file: Progress = " + string.Format("{0,6:F3}", dobLocalDownloadPercentage) + "\r\n");
										// The int cast truncates, so 47.9 is reported as 47. The
										// same value can be reported many times, and
										// ProgressChanged simply rewrites it.
										bgwWorker.ReportProgress((int)dobLocalDownloadPercentage);
									}
								}
								streamFonts.Close();
							}
							streamForTest.Close();
						}
					}
					// File.Delete does nothing when the file is absent. It clears the target so
					// that File.Move, which fails if the destination exists, can rename the
					// finished _tmp file.
					File.Delete(strFontFilePath);
					File.Move(strFontFilePathTemp, strFontFilePath);
				}
				catch (Exception ex2)
				{
					ARAP_Logger.LG_AddDownloadLogN(strMissionId, ARAP_Logger.LogLevel.WARNI, 1, "bgwDF: Download font file: Failed. ex = " + ex2.Message + "\r\n");
					// Any exception from the stream, file or rename steps is reported as
					// ParseResponse, so the user sees the parse-failure message for write and
					// network errors too.
					strErrorCode = ERRORCODE_Failed_ParseResponse;
					return;
				}
				ARAP_Logger.LG_AddDownloadLogN(strMissionId, ARAP_Logger.LogLevel.INFOR, 1, "bgwDF: Download font file: Done.\r\n");
				bgwWorker.ReportProgress(PROGRESS_DownloadFinished);
				if (bgwWorker.CancellationPending == true)
				{
					ARAP_Logger.LG_AddDownloadLogN(strMissionId, ARAP_Logger.LogLevel.INFOR, 1, "bgwDF: Canceled at exit 2.\r\n");
					e.Cancel = true;
					return;
				}

				// Write file path to memory
				strErrorCode = ARAP_FontList.FL_SetCipherFontFileName(strFontId, strFontFileName);
				// strErrorCode briefly holds the font list's own code. On failure it is
				// overwritten with the flow's code, so RunWorkerCompleted only ever compares flow
				// codes.
				if (!strErrorCode.Equals(ARAP_FontList.ERRORCODE_OK))
				{
					ARAP_Logger.LG_AddDownloadLogN(strMissionId, ARAP_Logger.LogLevel.WARNI, 1, "bgwDF: Save file name: Failed. Unable to get set file name.\r\n");
					strErrorCode = ERRORCODE_Failed_SetFileName;
					return;
				}
				ARAP_Logger.LG_AddDownloadLogN(strMissionId, ARAP_Logger.LogLevel.INFOR, 1, "bgwDF: Save file name: Done.\r\n");
				bgwWorker.ReportProgress(PROGRESS_SetFileName);
				if (bgwWorker.CancellationPending == true)
				{
					ARAP_Logger.LG_AddDownloadLogN(strMissionId, ARAP_Logger.LogLevel.INFOR, 1, "bgwDF: Canceled at exit 3.\r\n");
					e.Cancel = true;
					return;
				}

				// Load or unload font
				strErrorCode = ARAP_FontLoader.LD_LoadFont(strFontId, laAction, strAuthMode);
				// After a failed load, the font list has already stored the new cipher file name;
				// nothing in this flow undoes that.
				if (!strErrorCode.Equals(ARAP_FontLoader.ERRORCODE_OK))
				{
					var strLocalLog =
						string.Format(
							"bgwDF: Load font: Failed. Unable to load font. ({0})\r\n",
							strErrorCode
						);
					ARAP_Logger.LG_AddDownloadLogN(strMissionId, ARAP_Logger.LogLevel.WARNI, 1, strLocalLog);
					strErrorCode = ERRORCODE_Failed_LoadFont;
					return;
				}
				else
				{
					// loaded_font mirrors what the loader reported, with no duplicates: a font is
					// added after a successful Load and removed after a successful Unload. The
					// result handlers reverse this on cancel or failure.
					if (laAction == ARAP_FontLoader.LoadAction.Load && !ARAP_DataUsage.arDataUsage.loaded_font.Contains(strFontId))
					{ // Append loaded list for DU.loaded_font if framework reported loaded.
						ARAP_DataUsage.arDataUsage.loaded_font.Add(strFontId);
					}
					else if (laAction == ARAP_FontLoader.LoadAction.Unload && ARAP_DataUsage.arDataUsage.loaded_font.Contains(strFontId))
					{ // Remove list for DU.loaded_font if framework reported unloaded.
						ARAP_DataUsage.arDataUsage.loaded_font.Remove(strFontId);
					}

				}
				ARAP_Logger.LG_AddDownloadLogN(strMissionId, ARAP_Logger.LogLevel.INFOR, 1, "bgwDF: Load font: Done.\r\n");
				// This point is past the last cancellation check. From here the flow either
				// finishes or fails, but a cancel request has no further effect, because the font
				// is already loaded or unloaded.
				bgwWorker.ReportProgress(PROGRESS_LoadFont);

				// Update last using date
				strErrorCode = ARAP_FontList.FL_UpdateLastUsingDate(strFontId);
				if (!strErrorCode.Equals(ARAP_FontList.ERRORCODE_OK))
				{
					ARAP_Logger.LG_AddDownloadLogN(strMissionId, ARAP_Logger.LogLevel.WARNI, 1, "bgwDF: Updating data: Failed. Unable to save font list.\r\n");
					strErrorCode = ERRORCODE_Failed_SaveFontList;
					return;
				}

				// From here, FontList should not change
				ARAP_Logger.LG_AddDownloadLogN(strMissionId, ARAP_Logger.LogLevel.INFOR, 1, "bgwDF: Updating data: Start.\r\n");
				// From this step on, the font list is treated as fixed, in line with
				// PROGRESS_Apply and PROGRESS_Save.
				bgwWorker.ReportProgress(PROGRESS_Apply);

				// Refresh UI
				strErrorCode = ARAP_FontList.FL_RefreshStatusFilterNum();
				// Both refresh calls must succeed. Either failure ends the flow with RefreshUi.
				if (!strErrorCode.Equals(ARAP_FontList.ERRORCODE_OK))
				{
					ARAP_Logger.LG_AddDownloadLogN(strMissionId, ARAP_Logger.LogLevel.WARNI, 1, "bgwDF: Refreshing UI: Failed. Unable to get refresh MidFFL.\r\n");
					strErrorCode = ERRORCODE_Failed_RefreshUi;
					return;
				}
				strErrorCode = ARAP_FontList.FL_RefreshLoadingStatus(strFontId);
				if (!strErrorCode.Equals(ARAP_FontList.ERRORCODE_OK))
				{
					ARAP_Logger.LG_AddDownloadLogN(strMissionId, ARAP_Logger.LogLevel.WARNI, 1, "bgwDF: Refreshing UI: Failed. Unable to get refresh UI.\r\n");
					strErrorCode = ERRORCODE_Failed_RefreshUi;
					return;
				}
				ARAP_Logger.LG_AddDownloadLogN(strMissionId, ARAP_Logger.LogLevel.INFOR, 1, "bgwDF: Saving: Done.\r\n");
				bgwWorker.ReportProgress(PROGRESS_RefreshUi);

				// Borad cast message to other instance
				strErrorCode = ARAP_FontLoader.LD_BroadcastFontChangedMessage();
				// Other running instances are told about the font change only after the local list
				// has been updated.
				if (!strErrorCode.Equals(ARAP_FontLoader.ERRORCODE_OK))
				{
					ARAP_Logger.LG_AddDownloadLogN(strMissionId, ARAP_Logger.LogLevel.WARNI, 1, string.Format("bgwDF: Broadcast: Failed. Code={0}\r\n", strErrorCode));
					strErrorCode = ERRORCODE_Failed_Broadcast;
					return;
				}
				ARAP_Logger.LG_AddDownloadLogN(strMissionId, ARAP_Logger.LogLevel.INFOR, 1, "bgwDF: Broadcast: Done\r\n");
				bgwWorker.ReportProgress(PROGRESS_Broadcast);

				// Save FileList
				strErrorCode = ARAP_DataUsage.DU_Save();
				// DU_Save writes the loaded_font change made earlier in this flow. A failure here
				// ends the flow before the user info is saved.
				if (!strErrorCode.Equals(ARAP_DataUsage.ERRORCODE_OK))
				{
					ARAP_Logger.LG_AddDownloadLogN(strMissionId, ARAP_Logger.LogLevel.WARNI, 1, string.Format("bgwDF: Save file DU: Failed. Code={0}\r\n", strErrorCode));
					strErrorCode = ERRORCODE_Failed_SaveDataUsage;
					return;
				}
				// The user-info save runs second, and its failure is reported as SaveUserInfo.
				// These two log calls use strFontId, which MT_RunFlow copied into strMissionId, so
				// they go to the same mission log.
				strErrorCode = ARAP_UserInfo.UI_Save(ARAP_UserInfo.strMemberEm);
				if (!strErrorCode.Equals(ARAP_UserInfo.ERRORCODE_OK))
				{
					ARAP_Logger.LG_AddDownloadLogN(strFontId, ARAP_Logger.LogLevel.WARNI, 1, string.Format("bgwDF: Save file UI: Failed. Code={0}\r\n", strErrorCode));
					strErrorCode = ERRORCODE_Failed_SaveUserInfo;
					return;
				}
				ARAP_Logger.LG_AddDownloadLogN(strFontId, ARAP_Logger.LogLevel.INFOR, 1, "bgwDF: Save file: Done.\r\n");
				ARAP_Logger.LG_AddDownloadLogN(strMissionId, ARAP_Logger.LogLevel.INFOR, 1, "bgwDF: Save file: Done.\r\n");
				bgwWorker.ReportProgress(PROGRESS_Save);

				// Everything done.
				ARAP_Logger.LG_AddDownloadLogN(strMissionId, ARAP_Logger.LogLevel.INFOR, 1, "bgwDF: Done.\r\n");
				bgwWorker.ReportProgress(PROGRESS_Done);
				// ERRORCODE_OK is only set here, after every step has passed, so any earlier
				// return leaves a failure code behind.
				strErrorCode = ERRORCODE_OK;
				return;
			}

		}
		#endregion

		#region BGW Step 2:ProgressChanged
		// Step 2. EV_BgwWorker_ProgressChanged
		private void EV_BgwWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			// The value is clamped to 0..100 before it reaches the UI, so any reported value
			// outside that range shows as an edge value.
			int intPrgressPercentage = Math.Max(0, Math.Min(100, e.ProgressPercentage));

			int intMidFontListTableIndex = -1;
			// The font's own row in the displayed list gets both the Running status and the
			// progress number. A negative index means the row is not displayed, and the row is
			// skipped.
			ARAP_FontList.FL_FindIndexInDFL(out intMidFontListTableIndex, strFontId);
			if (intMidFontListTableIndex >= 0)
			{
				ARAP_FontList.dListDisplayedFont[intMidFontListTableIndex].strLoadedButtonStatus = ARAP_FontList.BUTTONSTATUS_Running;

				ARAP_FontList.dListDisplayedFont[intMidFontListTableIndex].intProgress = intPrgressPercentage;
			}

			int intFamilyMidFontListTableIndex = -1;
			// The family row only gets the Running status. Its progress bar is left alone, since
			// it sums several member fonts.
			ARAP_FontList.FL_FindFamilyInDFL(out intFamilyMidFontListTableIndex, strFontId);

			if (intFamilyMidFontListTableIndex >= 0)
			{
				// Force change status
				ARAP_FontList.dListDisplayedFont[intFamilyMidFontListTableIndex].strLoadedButtonStatus =
					ARAP_FontList.BUTTONSTATUS_Running;
				// Don't change Progress bar here!
			}

			// Update WFL progress
			int intWaitToLoadMidListTableIndex = -1;
			// The dispatcher's queue entry for this font mirrors the same clamped progress.
			ARAP_FlowDownloadFontDispatcher.FDC_FindIndexInWFL(out intWaitToLoadMidListTableIndex, strFontId);
			if (intWaitToLoadMidListTableIndex >= 0)
			{
				ARAP_FlowDownloadFontDispatcher.dqiListDownloadJobQueue[intWaitToLoadMidListTableIndex].intProgress = intPrgressPercentage;
			}

			// Update FPTP UI
			int intTotalCountDone = ARAP_FlowDownloadFontDispatcher.dqiListDownloadJobQueue.Count(
				x =>
					x.fdsStatus == ARAP_FlowDownloadFontDispatcher.FontDownloadStatus.Done ||
					x.fdsStatus == ARAP_FlowDownloadFontDispatcher.FontDownloadStatus.Canceled ||
					x.fdsStatus == ARAP_FlowDownloadFontDispatcher.FontDownloadStatus.Error);
			// Done, Canceled and Error all count as finished, so failed jobs still move the
			// overall bar forward.
			int intTotalCount = ARAP_FlowDownloadFontDispatcher.dqiListDownloadJobQueue.Count;
			var strLocalTooltopTemplate =
				Application.Current.FindResource("UI_MainWindow_BodyArea_FontPage_TotalProgressBar_Str") as
					string;
			// The tooltip text is a resource format string filled with the finished count and the
			// total count.
			App.wdMainWindow.UI_MainWindow_BodyArea_FontPage_TotalProgressBar.Tag = string.Format(strLocalTooltopTemplate, intTotalCountDone, intTotalCount);
			if (intTotalCount > 0)
			{
				// For example, 1 finished of 3 gives 33.33, which rounds to 33. Division by zero
				// is avoided because an empty queue skips this block.
				double dobLocalValue = (double)intTotalCountDone / intTotalCount * 100;
				int intlocalRounding = Math.Max(0, Math.Min(100, (int)Math.Round(dobLocalValue)));
				App.wdMainWindow.UI_MainWindow_BodyArea_FontPage_TotalProgressBar.Value = intlocalRounding;
			}


		}
		#endregion

		#region BGW Step 3:Completed
		// Step 3. EV_BgwWorker_RunWorkerCompleted => Update UI
		private void EV_BgwWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			// Runs once per job, after DoWork has returned by any path.
			ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, string.Format("BgwEvent: FlowFD {0}: Completing\r\n", strMissionId));

			// Wait until lock is free
			while (true == ARAP_FlowDownloadFontDispatcher.booLock)
			{
				// Polls every 100 ms until no other flow holds the dispatcher's lock flag. While
				// it waits, the thread running this handler is blocked.
				System.Threading.Thread.Sleep(1000 / 10); // wait 100 ms.
			}
			// Taking the flag keeps other flows from changing the job queue while this job's
			// result is written. It is released before the next job is dispatched.
			ARAP_FlowDownloadFontDispatcher.booLock = true;

			// A cancel is checked before the error code, because a canceled run leaves
			// strErrorCode at whatever the last finished step stored.
			if (e.Cancelled)
			{
				ARAP_Logger.LG_AddDownloadLog(strMissionId, ARAP_Logger.LogLevel.INFOR, "FlowFD: Canceled\r\n");
				ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, string.Format("FlowFD {0}: Canceled\r\n", strMissionId));
				var strLocalErrorMsg = Application.Current.FindResource("UI_Message_FlowFontDownload_Canceled") as string;
				MT_Result_Canceled(strLocalErrorMsg);
			}
			else
			{
				// Each branch logs to both the download log and the flow log, then picks a
				// localized message for the result handler.
				if (strErrorCode.Equals(ERRORCODE_OK))
				{
					ARAP_Logger.LG_AddDownloadLog(strMissionId, ARAP_Logger.LogLevel.INFOR, "FlowFD: OK\r\n");
					ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, string.Format("FlowFD {0}: OK\r\n", strMissionId));
					var strLocalErrorMsg = Application.Current.FindResource("UI_Message_FlowFontDownload_Ok") as string;
					MT_Result_Ok(strLocalErrorMsg);
				}
				else if (strErrorCode.Equals(ERRORCODE_Failed_ConnectServer))
				{
					ARAP_Logger.LG_AddDownloadLog(strMissionId, ARAP_Logger.LogLevel.WARNI, "FlowFD: Failed. Connection\r\n");
					ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, string.Format("FlowFD {0}: Failed. Connection\r\n", strMissionId));
					var strLocalErrorMsg = Application.Current.FindResource("UI_Message_FlowFontDownload_Failed_Network") as string;
					MT_Result_Failed(strLocalErrorMsg);
				}
				else if (strErrorCode.Equals(ERRORCODE_Failed_ParseResponse))
				{
					ARAP_Logger.LG_AddDownloadLog(strMissionId, ARAP_Logger.LogLevel.WARNI, "FlowFD: Failed. Data\r\n");
					ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, string.Format("FlowFD {0}: Failed. Data\r\n", strMissionId));
					var strLocalErrorMsg = Application.Current.FindResource("UI_Message_FlowFontDownload_Failed_Parse") as string;
					MT_Result_Failed(strLocalErrorMsg);
				}
				else if (strErrorCode.Equals(ERRORCODE_Failed_SavingFile))
				{
					ARAP_Logger.LG_AddDownloadLog(strMissionId, ARAP_Logger.LogLevel.WARNI, "FlowFD: Failed. Write file\r\n");
					ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, string.Format("FlowFD {0}: Failed. Write file\r\n", strMissionId));
					var strLocalErrorMsg = Application.Current.FindResource("UI_Message_FlowFontDownload_Failed_Save") as string;
					MT_Result_Failed(strLocalErrorMsg);
				}
				else
				{
					ARAP_Logger.LG_AddDownloadLog(strMissionId, ARAP_Logger.LogLevel.WARNI, string.Format("FlowFD: Failed. Something wrong. Code={0}\r\n", strErrorCode));
					ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, string.Format("FlowFD {0}: Failed. Something wrong. Code={1}\r\n", strMissionId, strErrorCode));
					var strLocalErrorMsg = string.Format(Application.Current.FindResource("UI_Message_FlowFontDownload_Failed_Other") as string, strErrorCode);
					MT_Result_Failed(strLocalErrorMsg);
				}
			}

			// Release lock before doing another jobs.
			ARAP_FlowDownloadFontDispatcher.booLock = false;

			// Do job
			ARAP_FlowDownloadFontDispatcher.FDC_DispatchDownloadJob();

			// Check if we need to raise another FlowDF
			// 0. Set flag for "all works are done" to false.
			var booLocalAllJobsDone = false;

			// 1. Get counter for "Running" items
			int intLocalCountQequesting = ARAP_FlowDownloadFontDispatcher.dqiListDownloadJobQueue.Count(
				x =>
					x.fdsStatus == ARAP_FlowDownloadFontDispatcher.FontDownloadStatus.Running);

			// 2. Get counter for "Queuing" items
			int intLocalCountQueuing = ARAP_FlowDownloadFontDispatcher.dqiListDownloadJobQueue.Count(
				x =>
					x.fdsStatus == ARAP_FlowDownloadFontDispatcher.FontDownloadStatus.Queuing);

			// Counted after dispatch and after the result handler has set this job's own final
			// status, so this job does not count as Running. The block below only runs in the
			// handler of the last job to finish.
			int intLocalCountError = ARAP_FlowDownloadFontDispatcher.dqiListDownloadJobQueue.Count(
				x =>
					x.fdsStatus == ARAP_FlowDownloadFontDispatcher.FontDownloadStatus.Error);

			// 3. Check counter
			if (intLocalCountQueuing == 0 && intLocalCountQequesting == 0)
			{
				// No requesting /queuing, full completed, so
				// the last one is responsible to raise another member sync.
				if (intLocalCountError > 0)
				{
					// Any error! Set wishlist to the error items
					// and raise another FlowMSS.

					// 3.1 Set wish font.
					ARAP_DataUsage.arDataUsage.wish_font =
						ARAP_FlowDownloadFontDispatcher.dqiListDownloadJobQueue.Where(x => x.laAction == ARAP_FontLoader.LoadAction.Load && x.fdsStatus == ARAP_FlowDownloadFontDispatcher.FontDownloadStatus.Error)
							.Select(x => x.strFontId).ToList();

					// 3.2 Remove Load failed fonts from loaded_font
					ARAP_DataUsage.arDataUsage.loaded_font.RemoveAll(x => ARAP_DataUsage.arDataUsage.wish_font.Contains(x));

					// 3.3 Log
					ARAP_Logger.LG_AddEventLogN(ARAP_Logger.LogLevel.INFOR, 1, string.Format("FlowFD {0}: Last download detected. Set wish_list = {1}\r\n", strMissionId, string.Join(",", ARAP_DataUsage.arDataUsage.wish_font)));

					// 3.4 Save to setting file
					ARAP_DataUsage.DU_Save();

					// 3.5 Raise another FlowMSS
					ARAP_Logger.LG_AddEventLogN(ARAP_Logger.LogLevel.INFOR, 1, string.Format("FlowFD {0}: Raise FlowMSS\r\n", strMissionId));
					// Only when some job ended in Error: wish_font holds the failed Load fonts
					// only (failed Unloads are left out), those fonts are removed from
					// loaded_font, the data is saved, and a MemberSyncSave flow in automatic mode
					// is queued and started.
					ARAP_FlowSequentialDispatcher.flowQueue.Add(
						new ARAP_FlowSequentialDispatcher.FlowQueueItem(
							ARAP_FlowSequentialDispatcher.FlowName.MemberSyncSave
							, new object[] { FontManagerClient.FENVINO_WebClient.FENVINO_MemberSync_Save.API_REQUEST_VALUE_ApiMode_Auto }
						)
					);
					// The sequential dispatcher is told to process its queue at once, so the
					// queued sync does not wait for another trigger.
					ARAP_FlowSequentialDispatcher.FW_ProcessFlowQueue();
				}

				// Force clean current items - Set TotalProgressBar as "Done" even it is "fail"
				var intTotalCountDone = ARAP_FlowDownloadFontDispatcher.dqiListDownloadJobQueue.Count(
				x =>
					x.fdsStatus == ARAP_FlowDownloadFontDispatcher.FontDownloadStatus.Done ||
					x.fdsStatus == ARAP_FlowDownloadFontDispatcher.FontDownloadStatus.Canceled ||
					x.fdsStatus == ARAP_FlowDownloadFontDispatcher.FontDownloadStatus.Error);
				// The bar is redrawn one last time before the queue is cleared, so the finished
				// count is still available, for example 5 of 5 gives 100.
				int intTotalCount = ARAP_FlowDownloadFontDispatcher.dqiListDownloadJobQueue.Count;
				var strLocalTooltopTemplate =
					Application.Current.FindResource("UI_MainWindow_BodyArea_FontPage_TotalProgressBar_Str") as
						string;
				App.wdMainWindow.UI_MainWindow_BodyArea_FontPage_TotalProgressBar.Tag = string.Format(strLocalTooltopTemplate, intTotalCountDone, intTotalCount);
				if (intTotalCount > 0)
				{
					double dobLocalValue = (double)intTotalCountDone / intTotalCount * 100;
					int intlocalRounding = Math.Max(0, Math.Min(100, (int)Math.Round(dobLocalValue)));
					App.wdMainWindow.UI_MainWindow_BodyArea_FontPage_TotalProgressBar.Value = intlocalRounding;
				}

				// Hide TotalProgressBar with empty the queue
				App.wdMainWindow.UI_MainWindow_BodyArea_FontPage_TotalProgressBar.Visibility =
					Visibility.Hidden;

				// Empty the Queuing or done items / slots.
				ARAP_FlowDownloadFontDispatcher.dqiListDownloadJobQueue.Clear();

				// ReDownload
				if (ARAP_LibNameId13.strListNeedReDownload.Count > 0)
				{
					// Fonts waiting for a re-download start a timer, using its first interval,
					// only after the batch is closed and the queue is empty.
					ARAP_Timer.dTimerSlowReDownload.DT_Start(ARAP_Timer.tsSlowReDownload_First);
				}
			}
			else // Still have other units in queuing
			{
				// do nothing, just leave
				booLocalAllJobsDone = true;
			}
			// The extra line break is only added after the batch-closing path; when other jobs
			// remain, the flag is true and no extra break is written.
			ARAP_Logger.LG_AddDownloadLog(strMissionId, ARAP_Logger.LogLevel.INFOR, "FlowFD: Done\r\n");
			ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, string.Format("BgwEvent: FlowFD {0}: Done\r\n{1}", strMissionId, (booLocalAllJobsDone ? string.Empty : "\r\n")));
		}
		#endregion

		#region UI Update

		/// <summary>
		/// Handles result of canceled processes for an individual download request processor.
		/// </summary>
		/// <param name="strErrorMsg"></param>
		private void MT_Result_Canceled(string strErrorMsg)
		{
			// 1. Update Framework: 
			try
			{
				// Reverses the loaded_font change that DoWork may have made: a Load that did not
				// finish removes the font, and an Unload that did not finish puts it back. Each
				// numbered step has its own try, so a failure in one step does not skip the
				// others.
				if (laAction == ARAP_FontLoader.LoadAction.Load && ARAP_DataUsage.arDataUsage.loaded_font.Contains(strFontId))
				{ // Remove loaded_font if failed to load
					ARAP_DataUsage.arDataUsage.loaded_font.Remove(strFontId);
				}
				else if (laAction == ARAP_FontLoader.LoadAction.Unload && !ARAP_DataUsage.arDataUsage.loaded_font.Contains(strFontId))
				{ // Append loaded_font if failed to unload
					ARAP_DataUsage.arDataUsage.loaded_font.Add(strFontId);
				}
			}
			catch
			{
				ARAP_Logger.LG_AddDownloadLog(strMissionId, ARAP_Logger.LogLevel.WARNI, "FlowFD: Updating FL failed.\r\n");
			}

			// 2.Update WFL Queue
			try
			{
				int intLocalRefineId = -1;

				// FDC_FindIndexInWFL returns false when the font has no queue entry, and the
				// update is then skipped.
				if (ARAP_FlowDownloadFontDispatcher.FDC_FindIndexInWFL(out intLocalRefineId, strFontId))
				{
					ARAP_FlowDownloadFontDispatcher.dqiListDownloadJobQueue[intLocalRefineId].fdsStatus =
						ARAP_FlowDownloadFontDispatcher.FontDownloadStatus.Canceled;
					ARAP_FlowDownloadFontDispatcher.dqiListDownloadJobQueue[intLocalRefineId].strProgress =
						ARAP_FlowDownloadFontDispatcher.DOWNLOADSTATUS_Canceled;
				}
			}
			catch
			{
				ARAP_Logger.LG_AddDownloadLog(strMissionId, ARAP_Logger.LogLevel.WARNI, "FlowFD: Updating WFL failed.\r\n");
			}

			// 3.Update DFL:Font list in UI
			try
			{
				int intLocalRefineId = -1;
				if (ARAP_FontList.FL_FindIndexInDFL(out intLocalRefineId, strFontId))
				{
					// The button goes back to its state before the action: Empty for a canceled
					// Load and Full for a canceled Unload. PROGRESS_Ready replaces the running
					// progress value.
					ARAP_FontList.dListDisplayedFont[intLocalRefineId].strLoadedButtonStatus = (laAction == ARAP_FontLoader.LoadAction.Load) ? ARAP_FontList.BUTTONSTATUS_Empty : ARAP_FontList.BUTTONSTATUS_Full;
					ARAP_FontList.dListDisplayedFont[intLocalRefineId].intProgress = PROGRESS_Ready;
				}
			}
			catch
			{
				ARAP_Logger.LG_AddDownloadLog(strMissionId, ARAP_Logger.LogLevel.WARNI, "FlowFD: Updating UI failed.\r\n");
			}

			// 4. Refresh status filter
			App.wdMainWindow.UI_RefreshStatusFilterNum();

		}

		/// <summary>
		/// Handles result of successfully processd individual download request processor.
		/// </summary>
		/// <param name="strErrorMsg"></param>
		private void MT_Result_Ok(string strErrorMsg)
		{

			// 1.Update WFL Queue
			try
			{
				int intLocalRefineId = -1;

				// Marking the entry Done lets the counts in RunWorkerCompleted treat this job as
				// finished.
				if (ARAP_FlowDownloadFontDispatcher.FDC_FindIndexInWFL(out intLocalRefineId, strFontId))
				{
					ARAP_FlowDownloadFontDispatcher.dqiListDownloadJobQueue[intLocalRefineId].fdsStatus =
						ARAP_FlowDownloadFontDispatcher.FontDownloadStatus.Done;
					ARAP_FlowDownloadFontDispatcher.dqiListDownloadJobQueue[intLocalRefineId].strProgress =
						ARAP_FlowDownloadFontDispatcher.DOWNLOADSTATUS_Done;
				}
			}
			catch
			{
				ARAP_Logger.LG_AddDownloadLog(strMissionId, ARAP_Logger.LogLevel.WARNI, "FlowFD: Updating WFL failed.\r\n");
			}

			// 2.Update DFL:Font list in UI
			try
			{
				int intLocalRefineId = -1;
				if (ARAP_FontList.FL_FindIndexInDFL(out intLocalRefineId, strFontId))
				{
					// On success the button shows the new state, Full after a Load and Empty after
					// an Unload. This is the opposite mapping from the cancel and failure
					// handlers.
					ARAP_FontList.dListDisplayedFont[intLocalRefineId].strLoadedButtonStatus = (laAction == ARAP_FontLoader.LoadAction.Load) ? ARAP_FontList.BUTTONSTATUS_Full : ARAP_FontList.BUTTONSTATUS_Empty;
					ARAP_FontList.dListDisplayedFont[intLocalRefineId].intProgress = PROGRESS_Ready;
				}
			}
			catch
			{
				ARAP_Logger.LG_AddDownloadLog(strMissionId, ARAP_Logger.LogLevel.WARNI, "FlowFD: Updating UI failed.\r\n");
			}


			// 3. Refresh status filter
			App.wdMainWindow.UI_RefreshStatusFilterNum();

			// Trial handling only applies after a Load, and only to fonts whose auth entry has the
			// trial mode. The auth mode is lowercased before it is compared.
			if (laAction == ARAP_FontLoader.LoadAction.Load)
			{
				try
				{
					// 4. Refresh trial UI and data if the font is trial font
					var intLocalFontAuthIndex = ARAP_DataAuth.arDataAuth.font_auth.FindIndex(x => x.font_id == strFontId);
					if (intLocalFontAuthIndex >= 0 &&
						ARAP_DataAuth.arDataAuth.font_auth[intLocalFontAuthIndex].auth_mode.ToLower() == ARAP_DataAuth.CONSTANT_AUTHMODE_Trial)
					{
						// Set UI
						var strLocalTrialText = ARAP_DataAuth.CONSTANT_AUTHMODE_TrialUsing;
						// The countdown ends the trial limit from now, plus 500 ms.
						var dtTrialCountDownEnd = DateTime.Now.Add(ARAP_Timer.tsFontTrial_TrialLimit).AddMilliseconds(500);

						// Set data
						ARAP_FontList.FL_TrialStart(strFontId, dtTrialCountDownEnd);
						// The trial start and the auth UI text are set before both stores are
						// saved, so the saved data includes the new end time.
						ARAP_FontList.FL_UpdateAuthUI(strFontId, strLocalTrialText, dtTrialCountDownEnd);
						ARAP_DataUsage.DU_Save();
						ARAP_DataAuth.DA_Save();

						// Start trial timer if it isn't running
						if (ARAP_Timer.dTimerFontTrial.booIsActivated == false)
						{
							// The shared trial timer is only started when it is not already
							// running, so several trial loads share one timer.
							ARAP_Timer.dTimerFontTrial.DT_Start(ARAP_Timer.tsFontTrial);
						}
					}
				}
				catch
				{
					ARAP_Logger.LG_AddDownloadLog(strMissionId, ARAP_Logger.LogLevel.WARNI, string.Format("FlowFD: Font {0}: Failed to start trial timer\r\n", strFontId));
				}
			}

			// Updates the family row's combined progress only after a successful job.
			ARAP_FlowDownloadFontDispatcher.FDC_UpdateFamilyProgress(strFontId);

		}

		/// <summary>
		/// Handles result of failed ("error") processd individual download request processor.
		/// </summary>
		/// <param name="strErrorMsg"></param>
		private void MT_Result_Failed(string strErrorMsg)
		{
			// 1. Update Framework: 
			try
			{
				// Same rollback as for a cancel: an unfinished Load removes the font from
				// loaded_font, and an unfinished Unload adds it back.
				if (laAction == ARAP_FontLoader.LoadAction.Load && ARAP_DataUsage.arDataUsage.loaded_font.Contains(strFontId))
				{ // Remove loaded_font if failed to load
					ARAP_DataUsage.arDataUsage.loaded_font.Remove(strFontId);
				}
				else if (laAction == ARAP_FontLoader.LoadAction.Unload && !ARAP_DataUsage.arDataUsage.loaded_font.Contains(strFontId))
				{ // Append loaded_font if failed to unload
					ARAP_DataUsage.arDataUsage.loaded_font.Add(strFontId);
				}
			}
			catch
			{
				ARAP_Logger.LG_AddDownloadLog(strMissionId, ARAP_Logger.LogLevel.WARNI, "FlowFD: Updating FL failed.\r\n");
			}

			// 2.Update WFL Queue
			try
			{
				int intLocalRefineId = -1;

				if (ARAP_FlowDownloadFontDispatcher.FDC_FindIndexInWFL(out intLocalRefineId, strFontId))
				{
					// Marking the entry Error is what lets the last job's handler collect this
					// font into wish_font and start a member sync.
					ARAP_FlowDownloadFontDispatcher.dqiListDownloadJobQueue[intLocalRefineId].fdsStatus =
						ARAP_FlowDownloadFontDispatcher.FontDownloadStatus.Error;
					ARAP_FlowDownloadFontDispatcher.dqiListDownloadJobQueue[intLocalRefineId].strProgress =
						ARAP_FlowDownloadFontDispatcher.DOWNLOADSTATUS_Error;
				}
			}
			catch
			{
				ARAP_Logger.LG_AddDownloadLog(strMissionId, ARAP_Logger.LogLevel.WARNI, "FlowFD: Updating WFL failed.\r\n");
			}

			// 3.Update DFL:Font list in UI
			try
			{
				int intLocalRefineId = -1;
				if (ARAP_FontList.FL_FindIndexInDFL(out intLocalRefineId, strFontId))
				{
					// The button goes back to its state before the action, and the row leaves the
					// running progress display.
					ARAP_FontList.dListDisplayedFont[intLocalRefineId].strLoadedButtonStatus = (laAction == ARAP_FontLoader.LoadAction.Load) ? ARAP_FontList.BUTTONSTATUS_Empty : ARAP_FontList.BUTTONSTATUS_Full;
					ARAP_FontList.dListDisplayedFont[intLocalRefineId].intProgress = PROGRESS_Ready;
				}
			}
			catch
			{
				ARAP_Logger.LG_AddDownloadLog(strMissionId, ARAP_Logger.LogLevel.WARNI, "FlowFD: Updating UI failed.\r\n");
			}

			// 4. Refresh status filter
			App.wdMainWindow.UI_RefreshStatusFilterNum();
		}


		#endregion
	}
}
