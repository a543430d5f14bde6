/*
 * Downloads one font and applies it on a BackgroundWorker, then reflects the outcome in the shared
 * font list, the download queue and the main window. A caller sets strFontId, strFileFormat,
 * strAuthMode and laAction, then calls MT_RunFlow, which wires three handlers and starts the
 * worker. BGW_Worker_DoWork runs its steps in a fixed order and stops at the first failure,
 * leaving a string code in BgwArgs: fetch a link, read the size, stream to a temporary file and
 * move it into place, record the cipher file name, load, broadcast, update status and UI data, and
 * save. Progress reports update the font row, its family row, the job entry and the total bar. The
 * completion handler logs the result, updates job and button states under the booLock flag, starts
 * the next queued job and hides the total bar once nothing is queued or running.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;//BackgroundWorker
using System.Resources; //ResourceManager

using System.Net;
using System.IO;
using System.Windows;//MessageBox

namespace FontManagerClient
{
   public class ARAP_FontDownloader
   {
       #region Public and Private Types

       //String Status
       private static readonly String ERRORCODE_OK = "DL_00";
       /// <summary>
       /// Result codes carried in BgwArgs.strErrorCode. Only ConnectServer, ParseResponse and
       /// SavingFile get their own message in the completion handler; every other non-OK code uses
       /// the generic message with the code formatted in.
       /// </summary>
       private static readonly String ERRORCODE_Failed_EmptyDownloadLink = "DL_11";
       private static readonly String ERRORCODE_Failed_ConnectServer = "DL_12";
       private static readonly String ERRORCODE_Failed_ParseResponse = "DL_13";
       private static readonly String ERRORCODE_Failed_SavingFile = "DL_14";
       private static readonly String ERRORCODE_Failed_GetFileSize = "DL_15";
       private static readonly String ERRORCODE_Failed_SetFileName = "DL_21";
       private static readonly String ERRORCODE_Failed_LoadFont = "DL_22";
       private static readonly String ERRORCODE_Failed_Broadcast = "DL_23";
       private static readonly String ERRORCODE_Failed_SaveFontList = "DL_24";
       private static readonly String ERRORCODE_Failed_RefreshUi = "DL_25";

       //Integer Progress
       private static readonly int PROGRESS_Start = 0;
       /// <summary>
       /// Progress scale for one job: 0 at start, 1 once the link is ready, 1 to 97 spread over the
       /// bytes downloaded, then 98 applying, 99 saving and 100 done.
       /// </summary>
       private static readonly int PROGRESS_DownloadReady = 1;
       private static readonly int PROGRESS_DownloadFinished = 97;
       private static readonly int PROGRESS_Applying = 98;
       private static readonly int PROGRESS_Saving = 99;
       private static readonly int PROGRESS_Done = 100;

       /// <summary>
       /// The same instance travels from RunWorkerAsync through every ReportProgress call to
       /// e.Result and is mutated in place, so the completion handler reads the code written by the
       /// exit that was taken.
       /// </summary>
       private class BgwArgs
       {
           public String strErrorCode { get; set; }
       }

       /// <summary>
       /// Reduces the result code to success or failure for the button and family updates.
       /// </summary>
       private enum NextStep
       {
           Pass,
           Failed
       }
       #endregion

       #region Public and Private Variables
       public int indexInWFL;
       /// <summary>
       /// Log key for this job. MT_RunFlow overwrites it with strFontId, so download log entries
       /// are grouped per font id.
       /// </summary>
       public String strMissionId = String.Empty; 
       public String strFontId;
       public String strFileFormat;
       public String strAuthMode;
       /// <summary>
       /// Install by default. The same action is passed to font loading and to both status updates,
       /// and it decides which button state success produces.
       /// </summary>
       public ARAP_FontLoader.LoadAction laAction = ARAP_FontLoader.LoadAction.Install;        

       /// <summary>
       /// Created anew by each MT_RunFlow call; DoWork reports progress and checks cancellation
       /// through this field rather than through the sender.
       /// </summary>
       private BackgroundWorker bgwWorker;
       #endregion

       #region Public Methods

       public void MT_RunFlow ()
       {
           // Needs strFontId already set, since the mission key, file name and all lookups derive
           // from it.
           strMissionId = strFontId;

            //log
            ARAP_Logger.LG_AddFlowLog(
                ARAP_Logger.LogLevel.INFOR,
                1,
                "FlowFD: Start. Mission = " + strMissionId + "\r\n"
            );
            ARAP_Logger.LG_AddDownloadLog(
                strMissionId,
                ARAP_Logger.LogLevel.INFOR,
                0,
                "FlowFD: FontID = " + strFontId + "\r\n"
            );

            //BGW
            bgwWorker = new BackgroundWorker();
            // Cancellation is supported, but DoWork notices it only at its four checkpoints and
            // between chunks of the download.
            bgwWorker.WorkerReportsProgress = true;
            bgwWorker.WorkerSupportsCancellation = true;
            bgwWorker.DoWork += new DoWorkEventHandler(BGW_Worker_DoWork);
            bgwWorker.ProgressChanged += new ProgressChangedEventHandler(bgwDownloadFont_ProgressChanged);
            bgwWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgwDownloadFont_RunWorkerCompleted);
            ARAP_Logger.LG_AddDownloadLog(
                strMissionId,
                ARAP_Logger.LogLevel.INFOR,
                0,
                "FlowFD: Launching BGW\r\n"
            );
            // RunWorkerAsync returns at once. ProgressChanged and RunWorkerCompleted are raised
            // through the context captured here, so calling MT_RunFlow on the WPF UI thread lets
            // those handlers touch window controls directly.
            bgwWorker.RunWorkerAsync(
                new BgwArgs() { strErrorCode = String.Empty }
            );
       }

        private void BGW_Worker_DoWork(object sender, DoWorkEventArgs e)
        {          
            //args
            BgwArgs inArgs = (BgwArgs)e.Argument;
            int intFlowErrCode = 0;

            //result
            string strFlowResult = string.Empty;

            ARAP_Logger.LG_AddDownloadLog(
                strMissionId,
                ARAP_Logger.LogLevel.INFOR, 
                1, 
                "BGW: Start.\r\n"
            );
            bgwWorker.ReportProgress(
                PROGRESS_Start,
                inArgs
            );

            //CancellationPending Check
            if (bgwWorker.CancellationPending)
            {
                // First checkpoint, before any network call.
                ARAP_Logger.LG_AddDownloadLog(
                    strMissionId, 
                    ARAP_Logger.LogLevel.INFOR, 
                    1, 
                    "BGW: Canceled at exit 1.\r\n"
                );
                // Setting e.Cancel without e.Result makes the completion handler see Cancelled and
                // only move on to the next job.
                e.Cancel = true;
                return;
            }

            //->Web: File Info
            ARAP_Logger.LG_AddDownloadLog(
                strMissionId,
                ARAP_Logger.LogLevel.INFOR, 
                1, 
                "BGW: Getting File URL: Start.\r\n"
            );
            FENVINO_WebClient.FENVINO_GetFont GetFontObj = new FENVINO_WebClient.FENVINO_GetFont();
            // Fills strFlowResult with the download link and returns a status code. The three
            // checks below run in order, so a connection failure wins even if a link came back,
            // and an empty link is reported before a negative code: an empty link with any other
            // negative code yields EmptyDownloadLink, not ParseResponse.
            intFlowErrCode = GetFontObj.FENVINO_GetFont_Start(
                out strFlowResult, 
                strFontId,
                strFileFormat, 
                strAuthMode
            );
            if (intFlowErrCode.Equals(FENVINO_WebClient.FENVINO_GetFont.ERRORCODE_Failed_ConnectServer))
            {
                ARAP_Logger.LG_AddDownloadLog(
                    strMissionId, 
                    ARAP_Logger.LogLevel.WARNI, 
                    1, 
                    "BGW: Getting File URL: Failed. Unable to connect server.\r\n"
                );

                inArgs.strErrorCode = ERRORCODE_Failed_ConnectServer;
                e.Result = inArgs;
                return;
            }
            if (String.IsNullOrEmpty(strFlowResult))
            {
                ARAP_Logger.LG_AddDownloadLog(
                    strMissionId, 
                    ARAP_Logger.LogLevel.WARNI, 
                    1, 
                    "BGW: Getting File URL: Failed. Unable to get link address.\r\n"
                );

                inArgs.strErrorCode = ERRORCODE_Failed_EmptyDownloadLink;
                e.Result = inArgs;
                return;
            }
            // Any remaining negative code is treated as an unreadable response.
            if (intFlowErrCode < 0)
            {
                ARAP_Logger.LG_AddDownloadLog(
                    strMissionId, 
                    ARAP_Logger.LogLevel.WARNI, 
                    1, 
                    "BGW: Getting File URL: Failed. err = " + intFlowErrCode + "\r\n"
                );

                inArgs.strErrorCode = ERRORCODE_Failed_ParseResponse;
                e.Result = inArgs;
                return;
            }
            ARAP_Logger.LG_AddDownloadLog(
                strMissionId, 
                ARAP_Logger.LogLevel.INFOR, 
                1, 
                "BGW: Getting File URL: Done.\r\n"
            );
            bgwWorker.ReportProgress(
                PROGRESS_DownloadReady,
                inArgs
            );

            //CancellationPending Chekc
            if (bgwWorker.CancellationPending)
            {
                // Second checkpoint: the link is known but nothing has been written yet.
                ARAP_Logger.LG_AddDownloadLog(
                    strMissionId, 
                    ARAP_Logger.LogLevel.INFOR, 
                    1, 
                    "BGW: Canceled at exit 2.\r\n"
                );
                e.Cancel = true;
                return;
            }

            //Download
            ARAP_Logger.LG_AddDownloadLog(strMissionId, 
                ARAP_Logger.LogLevel.INFOR, 
                1, 
                "BGW: Downloading font file: Start.\r\n"
            );           
            //download font to FontDownloadDirPathN
            String strDownloadLink = strFlowResult;
            // The target name combines the font id and this device's id through a format string
            // held in ARAP_FontList; the same name is recorded later by FL_SetCipherFileName.
            String strFileNameWithCipher = String.Format(
                ARAP_FontList.FONT_CIPHERFILENAME_v3_2,
                strFontId,
                ARAP_Device.strDeviceId
            );
            String strSaveTo = ARAP_Path.strFontDownloadDirPathN + "\\" + strFileNameWithCipher;
            String strSaveTo_TMP = strSaveTo + "_tmp"; //avoid msg:The process cannot access the file '*.ttf' because it is being used by another process

            ARAP_Downloader dlDownloader = new ARAP_Downloader();
            //Check File Size
            intFlowErrCode = dlDownloader.DL_GetFileSize(strDownloadLink);
            if (intFlowErrCode < 0)
            {
                ARAP_Logger.LG_AddDownloadLog(
                    strMissionId, 
                    ARAP_Logger.LogLevel.WARNI, 
                    1, 
                    "BGW: Downloading font file: Failed. Unable to get file size.\r\n"
                );

                inArgs.strErrorCode = ERRORCODE_Failed_GetFileSize;
                e.Result = inArgs;
                return;
            }         
            try
            {
                //Download
                long lngTotal = dlDownloader.lngTotalSize;
                long lngDownloaded = 0;
                // The buffer holds the whole expected file, or 400000 bytes when the size is zero
                // or negative. Read may still return fewer bytes, so the loop continues until Read
                // returns 0.
                long lngToDownload = (lngTotal <= 0) ? 400000 : lngTotal;
                Uri uriNewFile = new Uri(strDownloadLink);
                int intRead = 0;
                using (WebClient webclient = new WebClient())
                {
                    using (Stream downloadStream = webclient.OpenRead(uriNewFile))
                    {
                        // FileMode.Create truncates any leftover _tmp file from an earlier
                        // attempt; FileShare.None blocks other opens while it is being written.
                        using (Stream sr = new FileStream(strSaveTo_TMP, FileMode.Create, FileAccess.Write, FileShare.None))
                        {
                            lngDownloaded = 0;
                            int intReadBytes = 0;
                            byte[] bytArr = new byte[lngToDownload];
                            while ((intReadBytes = downloadStream.Read(bytArr, 0, bytArr.Length)) > 0)
                            {
                                //At this point, you have read chunk of bytes (equal to bytes.Length) 
                                //from your source in to bytes array. Now you can do whatever you want with it.

                                //CancellationPending Check
                                if (bgwWorker.CancellationPending)
                                {
                                    ARAP_Logger.LG_AddDownloadLog(
                                        strMissionId, 
                                        ARAP_Logger.LogLevel.INFOR, 
                                        1, 
                                        "BGW: Downloading font file: Canceled during download.\r\n"
                                    );
                                    // Returning inside the using blocks closes both streams. The
                                    // partial _tmp file is not deleted here, and strSaveTo is left
                                    // as it was.
                                    e.Cancel = true;
                                    return;
                                }

                                sr.Write(bytArr, 0, intReadBytes); //copy down data to somewhere
                                intRead += intReadBytes;
                                // Progress is reported per chunk only when the size is known.
                                // Example: size 200000 with 100000 bytes read gives 1 + 0.5 × 96 =
                                // 49.
                                if (dlDownloader.lngTotalSize > 0)
                                {
                                    lngDownloaded += intReadBytes;
                                    Double dblPs = PROGRESS_DownloadReady + ((Double)lngDownloaded / (Double)dlDownloader.lngTotalSize * (PROGRESS_DownloadFinished - PROGRESS_DownloadReady));
                                    bgwWorker.ReportProgress(
                                        (int)dblPs,
                                        inArgs
                                    );
                                    ARAP_Logger.LG_AddDownloadLog(
                                        strMissionId, 
                                        ARAP_Logger.LogLevel.INFOR, 
                                        1, 
                                        "BGW: Downloading font file: Progress = " + String.Format("{0,6:F3}", dblPs) + "\r\n"
                                    );
                                }                        
                            }
                            sr.Close();
                        }
                        downloadStream.Close();
                    }
                }
                // The existing font file is replaced only after the download completes.
                // File.Delete does not throw when the file is absent, and File.Move would fail if
                // the target still existed.
                File.Delete(strSaveTo);
                File.Move(strSaveTo_TMP, strSaveTo);
            }
            catch (Exception ex)
            {
                ARAP_Logger.LG_AddDownloadLog(
                    strMissionId, 
                    ARAP_Logger.LogLevel.WARNI, 
                    1, 
                    "BGW: Downloading font file: Failed. ex = " + ex.Message + "\r\n"
                );

                // Any exception from opening, reading, writing, deleting or moving is reported
                // with the ParseResponse code, so it gets the parse message.
                inArgs.strErrorCode = ERRORCODE_Failed_ParseResponse;
                e.Result = inArgs;
                return;
            }
            ARAP_Logger.LG_AddDownloadLog(
                strMissionId, 
                ARAP_Logger.LogLevel.INFOR, 
                1, 
                "BGW: Downloading font file: Done.\r\n"
            );

            bgwWorker.ReportProgress(
                PROGRESS_DownloadFinished,
                inArgs
            );

            //CancellationPending Check
            if (bgwWorker.CancellationPending)
            {
                // Third checkpoint: the file is already in place but not yet recorded or loaded.
                ARAP_Logger.LG_AddDownloadLog(
                    strMissionId, 
                    ARAP_Logger.LogLevel.INFOR, 
                    1, 
                    "BGW: Canceled at exit 3.\r\n"
                );

                e.Cancel = true;
                return;
            }

            //Update Font List // Decrypt file name
            ARAP_Logger.LG_AddDownloadLog(
                strMissionId, 
                ARAP_Logger.LogLevel.INFOR, 
                1, 
                "BGW: Decrypting file: Start.\r\n"
            );
            // Records the downloaded file name against the font id before LD_LoadFont, which
            // receives only the font id.
            if (ARAP_FontList.FL_SetCipherFileName(strFontId, strFileNameWithCipher) != ARAP_FontList.ERRORCODE_OK)
            {
                ARAP_Logger.LG_AddDownloadLog(
                    strMissionId, 
                    ARAP_Logger.LogLevel.WARNI, 
                    1, "BGW: Decrypting file: Failed. Unable to get set file name.\r\n"
                );

                inArgs.strErrorCode = ERRORCODE_Failed_SetFileName;
                e.Result = inArgs;
                return;
            }
            ARAP_Logger.LG_AddDownloadLog(
                strMissionId, 
                ARAP_Logger.LogLevel.INFOR, 
                1, 
                "BGW: Decrypting file: Done.\r\n"
            );

            bgwWorker.ReportProgress(
                PROGRESS_Applying,
                inArgs
            );

            //CancellationPending Check
            if (bgwWorker.CancellationPending)
            {
                // Fourth and last checkpoint; after this, cancellation is no longer checked.
                ARAP_Logger.LG_AddDownloadLog(
                    strMissionId, 
                    ARAP_Logger.LogLevel.INFOR, 
                    1, 
                    "BGW: Canceled at exit 4.\r\n"
                );

                e.Cancel = true;
                return;
            }

            //Load Font
            ARAP_Logger.LG_AddDownloadLog(strMissionId, 
                ARAP_Logger.LogLevel.INFOR, 
                1, 
                "BGW: Loading font: Start.\r\n"
            );
            // Installs or removes according to laAction; the same action is later written into the
            // font list status.
            if (ARAP_FontLoader.LD_LoadFont(strFontId, laAction) != ARAP_FontLoader.ERRORCODE_OK)
            {
                ARAP_Logger.LG_AddDownloadLog(
                    strMissionId, 
                    ARAP_Logger.LogLevel.WARNI, 
                    1, 
                    "BGW: Loading font: Failed. Unable to load font.\r\n"
                );

                inArgs.strErrorCode = ERRORCODE_Failed_LoadFont;
                e.Result = inArgs;
                return;
            }
            ARAP_Logger.LG_AddDownloadLog(
                strMissionId, 
                ARAP_Logger.LogLevel.INFOR, 
                1, 
                "BGW: Loading font: Done.\r\n"
            );

            //Broadcast
            ARAP_Logger.LG_AddDownloadLog(
                strMissionId, 
                ARAP_Logger.LogLevel.INFOR, 
                1, 
                "BGW: Sending broadcast: Start.\r\n"
            );
            if (ARAP_FontLoader.LD_BroadcastFontChangedMessage() != ARAP_FontLoader.ERRORCODE_OK)
            {
                ARAP_Logger.LG_AddDownloadLog(
                    strMissionId, 
                    ARAP_Logger.LogLevel.WARNI, 
                    1, 
                    "BGW: Sending broadcast: Failed. Unable to send broadcast.\r\n"
                );

                inArgs.strErrorCode = ERRORCODE_Failed_Broadcast;
                e.Result = inArgs;
                return;
            }
            ARAP_Logger.LG_AddDownloadLog(
                strMissionId, 
                ARAP_Logger.LogLevel.INFOR, 
                1, 
                "BGW: Sending broadcast: Done.\r\n"
            );

            //Update Data            
            ARAP_Logger.LG_AddDownloadLog(
                strMissionId, 
                ARAP_Logger.LogLevel.INFOR, 
                1, 
                "BGW: Updating data: Start.\r\n"
            );
            // A failure of FL_SetLoadingStatus is reported with the SaveFontList code.
            if (ARAP_FontList.FL_SetLoadingStatus(strFontId, laAction) != ARAP_FontList.ERRORCODE_OK)
            {
                ARAP_Logger.LG_AddDownloadLog(
                    strMissionId, 
                    ARAP_Logger.LogLevel.WARNI, 
                    1, 
                    "BGW: Updating data: Failed. Unable to save font ist.\r\n"
                );

                inArgs.strErrorCode = ERRORCODE_Failed_SaveFontList;
                e.Result = inArgs;
                return;
            }

            //Update UI
            ARAP_Logger.LG_AddDownloadLog(
                strMissionId, 
                ARAP_Logger.LogLevel.INFOR, 
                1, 
                "BGW: Refreshing UI: Start.\r\n"
            );
            if (ARAP_FontList.FL_UpdateLoadingStatusUI(strFontId, laAction) != ARAP_FontList.ERRORCODE_OK)
            {
                ARAP_Logger.LG_AddDownloadLog(
                    strMissionId, 
                    ARAP_Logger.LogLevel.WARNI, 
                    1, 
                    "BGW: Refreshing UI: Failed. Unable to get refresh UI.\r\n"
                );

                inArgs.strErrorCode = ERRORCODE_Failed_RefreshUi;
                e.Result = inArgs;
                return;
            }
            ARAP_Logger.LG_AddDownloadLog(
                strMissionId, 
                ARAP_Logger.LogLevel.INFOR, 
                1, 
                "BGW: Refreshing UI: Done.\r\n"
            );
            
            // 99 is reported before FL_SaveData; the save's return value does not change the
            // result code.
            bgwWorker.ReportProgress(
                PROGRESS_Saving,
                inArgs
            );

            //Save File
            ARAP_FontList.FL_SaveData();
            bgwWorker.ReportProgress(
                PROGRESS_Done,
                inArgs
            );              
            // OK is written only when every step above passed.
            inArgs.strErrorCode = ERRORCODE_OK;
            e.Result = inArgs;
        }
        #endregion

        #region Private Methods        
        private void bgwDownloadFont_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Clamped to 0..100 before it reaches the rows.
            int intProgress = Math.Max(0, Math.Min(100,e.ProgressPercentage));
            BgwArgs rcvArgs = (BgwArgs)e.UserState;

            //UiFontList - Font
            int intInUiFL = -1;
            // Each lookup yields -1 when its item is not present, so the font row, family row and
            // job entry are each updated only if found.
            ARAP_FontList.FL_FindIndexInUiFL(out intInUiFL, strFontId);
            if (intInUiFL >= 0)
            {
                ARAP_FontList.dUiFontList[intInUiFL].strLoadedButtonStatus = ARAP_FontList.BUTTONSTATUS_Running;
                ARAP_FontList.dUiFontList[intInUiFL].intProgress = intProgress;
            }

            //UiFontList - Family
            int intFamilyInUiFL = -1;
            // The family row only switches to Running here; its percentage is recomputed in the
            // completion handler.
            ARAP_FontList.FL_FindFamilyInUiFL(out intFamilyInUiFL, strFontId);
            if (intFamilyInUiFL >= 0)
            {
                ARAP_FontList.dUiFontList[intFamilyInUiFL].strLoadedButtonStatus = ARAP_FontList.BUTTONSTATUS_Running;
            }

            //Download Queue
            int intInDQi = -1;
            ARAP_FontDownloadCenter.FDC_FindIndexInWFL(out intInDQi, strFontId);
            if (intInDQi >= 0)
            {
                ARAP_FontDownloadCenter.dqiListDownloadJobQueue[intInDQi].intProgress = intProgress;
            }

            //Total
            ARAP_FontDownloadCenter.FDC_GetStatus();
            // Finished means canceled, failed or done. Example: 3 finished in a queue of 4 shows
            // 75 on the bar. With an empty queue the text still updates but the bar keeps its old
            // value.
            int intProgressed = ARAP_FontDownloadCenter.intWorkCanceled+ ARAP_FontDownloadCenter.intWorkError + ARAP_FontDownloadCenter.intWorkDone;
            int intTotalProgress = ARAP_FontDownloadCenter.dqiListDownloadJobQueue.Count;
            String strTotalProgress_TextBlock = App.wdMainWindow.FindResource("UI_MainWindow_TopArea_TotalProgress_TextBlock_Str_ProgressingMode") as String;
            App.wdMainWindow.UI_MainWindow_TopArea_TotalProgress_TextBlock.Text = string.Format(strTotalProgress_TextBlock, intProgressed, intTotalProgress);
            if (intTotalProgress > 0)
            {
                Double dblProgress = ((Double)intProgressed / (Double)(intTotalProgress) * 100);
                int intProgress_Rounded = Math.Max(0, Math.Min(100, (int)Math.Round(dblProgress)));
                App.wdMainWindow.UI_MainWindow_TopArea_TotalProgress_ProgressBar.Value = intProgress_Rounded;
            }
        }

        //bgwDownloadFont_RunWorkerCompleted
        private void bgwDownloadFont_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
           
            //CancellationPending Chekc
            if (e.Cancelled)
            {
                //queue next
                ARAP_FontDownloadCenter.FDC_CallNextDownloadJob();
                // Cancelled jobs stop here, with no result handling, locking, row updates or total
                // updates.
                return;
            }

            //args            
            BgwArgs inArgs = (e.Error != null) ? new BgwArgs() { strErrorCode = e.Error.Message } : (BgwArgs)e.Result;

            //var
            NextStep nsNextStep = NextStep.Pass;

            //interpret result (download font)
            ARAP_Logger.LG_AddFlowLog(
                ARAP_Logger.LogLevel.INFOR, 
                0, 
                "FlowFD: Completing BGW\r\n"
            );
            // When DoWork threw, the exception message becomes the code. It lands in the generic
            // non-OK branch unless it happens to equal one of the codes.
            String strMessage = String.Empty;
            if (inArgs.strErrorCode.Equals(ERRORCODE_Failed_ConnectServer))
            {
                ARAP_Logger.LG_AddDownloadLog(
                    strMissionId, 
                    ARAP_Logger.LogLevel.WARNI, 
                    1,
                    "FlowFD: Result = Failed. Connection\r\n"
                );
                nsNextStep = NextStep.Failed;
                strMessage = App.wdMainWindow.FindResource("UI_Message_FontDownload_Failed_Network") as string;
            }
            else if (inArgs.strErrorCode.Equals(ERRORCODE_Failed_ParseResponse))
            {
                ARAP_Logger.LG_AddDownloadLog(
                    strMissionId, 
                    ARAP_Logger.LogLevel.WARNI, 
                    1,
                    "FlowFD: Result = Failed. Data\r\n"
                );
                nsNextStep = NextStep.Failed;
                strMessage = App.wdMainWindow.FindResource("UI_Message_FontDownload_Failed_Parse") as string;
            }
            else if (inArgs.strErrorCode.Equals(ERRORCODE_Failed_SavingFile))
            {
                ARAP_Logger.LG_AddDownloadLog(
                    strMissionId, 
                    ARAP_Logger.LogLevel.WARNI, 
                    1,
                    "FlowFD: Result = Failed. Write file\r\n"
                );
                nsNextStep = NextStep.Failed;
                strMessage = App.wdMainWindow.FindResource("UI_Message_FontDownload_Failed_Save") as string;
            }
            else if (inArgs.strErrorCode != ERRORCODE_OK)
            {
                ARAP_Logger.LG_AddDownloadLog(
                    strMissionId, 
                    ARAP_Logger.LogLevel.WARNI, 
                    1,
                    "FlowFD: Result = Failed. Something wrong. err=" + inArgs.strErrorCode + "\r\n"
                );
                nsNextStep = NextStep.Failed;
                // The resolved message is used only in the failure log entry further down.
                strMessage = String.Format (App.wdMainWindow.FindResource("UI_Message_FontDownload_Failed_Other") as string, inArgs.strErrorCode);
            }
            else
            {
                ARAP_Logger.LG_AddDownloadLog(
                    strMissionId, 
                    ARAP_Logger.LogLevel.INFOR, 
                    0, 
                    "FlowFD: Result = OK\r\n"
                );
                nsNextStep = NextStep.Pass;
            } 


            //Lock
            while (ARAP_FontDownloadCenter.booLock == true)
            {
                // Polls the flag in 100 ms steps, then claims it. The flag stays set across the
                // queue and font list edits below and is cleared before the next job is called.
                System.Threading.Thread.Sleep(100);
            }
            ARAP_FontDownloadCenter.booLock = true;

            //Update WaitingForDownloadList
            try
            {
                int intInWFL = -1;
                ARAP_FontDownloadCenter.FDC_FindIndexInWFL(out intInWFL, strFontId);
                if (intInWFL >= 0)
                {
                    // The entry is marked Done whatever the result; failure shows only in the logs
                    // and the button state.
                    ARAP_FontDownloadCenter.dqiListDownloadJobQueue[intInWFL].fdsStatus = ARAP_FontDownloadCenter.FontDownloadStatus.Done;
                    ARAP_FontDownloadCenter.dqiListDownloadJobQueue[intInWFL].strProgress = ARAP_FontDownloadCenter.DOWNLOADSTATUS_Done;
                }                
            }
            catch
            {
                ARAP_Logger.LG_AddFlowLog(
                    ARAP_Logger.LogLevel.WARNI, 
                    0, 
                    "FlowFD: Updating WFL failed.\r\n"
                );
            }           

            //Update Main UI
            try
            {
                int intInUiFL = -1;
                ARAP_FontList.FL_FindIndexInUiFL(out intInUiFL, strFontId);
                if (intInUiFL >= 0)
                {
                    // The font button is set from the requested action when the task succeeded,
                    // and to the opposite state when it failed.
                    ARAP_FontList.dUiFontList[intInUiFL].strLoadedButtonStatus = ((laAction == ARAP_FontLoader.LoadAction.Install) == (nsNextStep == NextStep.Pass)) ? ARAP_FontList.BUTTONSTATUS_Full : ARAP_FontList.BUTTONSTATUS_Empty;
                    // Row progress is set to 100 on both success and failure.
                    ARAP_FontList.dUiFontList[intInUiFL].intProgress = PROGRESS_Done;                  
                }
            }
            catch
            {
                ARAP_Logger.LG_AddFlowLog(
                    ARAP_Logger.LogLevel.WARNI, 
                    0, 
                    "FlowFD: Updating UI failed.\r\n"
                );
            }

            if (nsNextStep == NextStep.Failed)
            {
                ARAP_Logger.LG_AddFlowLog(
                    ARAP_Logger.LogLevel.WARNI, 
                    0,
                    "FlowFD: Failed. Mission = " + strMissionId + ": " + strMessage + "("+ inArgs.strErrorCode + ")\r\n"
                );
            }
            else
            {
                //check siblings (after updating WFL)
                int intFamilyInDFL = -1;
                // listSi collects every font id of the family that FL_FindIndexInDFL reports for
                // this font, and stays empty when no family is found.
                int intSiblingInDFL = -1;
                List<String> listSi = new List<string>();
                //    find siblings if family found
                if (ARAP_FontList.FL_FindIndexInDFL(out intFamilyInDFL, out intSiblingInDFL, strFontId))
                {
                    if (intFamilyInDFL >= 0)
                    {
                        for (int sibI = 0; sibI < ARAP_FontList.dListFamily[intFamilyInDFL].dListFontInFamily.Count; sibI++)
                        {
                            listSi.Add(ARAP_FontList.dListFamily[intFamilyInDFL].dListFontInFamily[sibI].strFontId);
                        }
                    }
                }
                //    get aggregated progres
                int intPQueu = 0;
                int intPRun = 0;
                int intPNoLoad = 0;
                int intPLoaded = 0;
                // Fills four counts for the listed family members; these counts decide the family
                // button below.
                ARAP_FontDownloadCenter.FDC_GetFamilyProgress(out intPQueu, out intPRun, out intPNoLoad, out intPLoaded, listSi);
                //Update Main UI
                try
                {
                    int intF = -1;
                    ARAP_FontList.FL_FindFamilyInUiFL(out intF, strFontId);
                    if (intF >= 0)
                    {
                        // Priority is any running member, then any queued member, then the loaded
                        // count. Example: 4 members with 1 not loaded, 1 loaded and 2 running give
                        // Running at round(2/4 × 100) = 50.
                        if (intPRun > 0)
                        {
                            //running font exist
                            ARAP_FontList.dUiFontList[intF].strLoadedButtonStatus = ARAP_FontList.BUTTONSTATUS_Running;  
                            //re-calculate progress if any members queuing or running
                            if (listSi.Count > 0)                            
                            {
                                Double dblProgress = (((Double)intPNoLoad + (Double)intPLoaded) / (Double)(listSi.Count) * 100);
                                ARAP_FontList.dUiFontList[intF].intProgress = Math.Max(0, Math.Min(100, (int)Math.Round(dblProgress))); ;
                            }
                        }
                        else if (intPQueu > 0)
                        {
                            //Queuing font exist
                            ARAP_FontList.dUiFontList[intF].strLoadedButtonStatus = ARAP_FontList.BUTTONSTATUS_Queuing;
                        }
                        else
                        {
                            //Queuing/Running font not exist
                            if (intPLoaded == 0)
                            {
                                //no loaded font
                                ARAP_FontList.dUiFontList[intF].strLoadedButtonStatus = ARAP_FontList.BUTTONSTATUS_Full;
                            }
                            else if (intPNoLoad == 0)
                            {
                                //all loaded font 
                                ARAP_FontList.dUiFontList[intF].strLoadedButtonStatus = ARAP_FontList.BUTTONSTATUS_Empty;
                            }
                            else
                            {
                                //some loaded font
                                ARAP_FontList.dUiFontList[intF].strLoadedButtonStatus = ARAP_FontList.BUTTONSTATUS_Half;
                            }
                        }
                    }
                }
                catch
                {
                    ARAP_Logger.LG_AddFlowLog(
                        ARAP_Logger.LogLevel.WARNI, 
                        0, 
                        "FlowFD: Updating siblings UI failed.\r\n"
                    );
                }

            }

            //Unlock
            ARAP_FontDownloadCenter.booLock = false;

            // Called after the flag is released, on success and failure alike.
            ARAP_FontDownloadCenter.FDC_CallNextDownloadJob();

            //if no running job, check deleter, and inform when done
            ARAP_FontDownloadCenter.FDC_GetStatus();
            // When nothing is queued or running, the totals are drawn one last time, the text and
            // bar are hidden and the queue is cleared, so the next batch counts from zero.
            if (ARAP_FontDownloadCenter.intWorkQueuing == 0 && ARAP_FontDownloadCenter.intWorkRunning == 0)
            {
                //Total
                int intProgressed = ARAP_FontDownloadCenter.intWorkCanceled + ARAP_FontDownloadCenter.intWorkError + ARAP_FontDownloadCenter.intWorkDone;
                int intTotalProgress = ARAP_FontDownloadCenter.dqiListDownloadJobQueue.Count;
                String strTotalProgress_TextBlock = App.wdMainWindow.FindResource("UI_MainWindow_TopArea_TotalProgress_TextBlock_Str_ProgressingMode") as String;
                App.wdMainWindow.UI_MainWindow_TopArea_TotalProgress_TextBlock.Text = string.Format(strTotalProgress_TextBlock, intProgressed, intTotalProgress);
                if (intTotalProgress > 0)
                {
                    Double dblProgress = ((Double)intProgressed / (Double)(intTotalProgress) * 100);
                    int intProgress_Rounded = Math.Max(0, Math.Min(100, (int)Math.Round(dblProgress)));
                    App.wdMainWindow.UI_MainWindow_TopArea_TotalProgress_ProgressBar.Value = intProgress_Rounded;
                }
                App.wdMainWindow.UI_MainWindow_TopArea_TotalProgress_TextBlock.Visibility = Visibility.Hidden;
                App.wdMainWindow.UI_MainWindow_TopArea_TotalProgress_ProgressBar.Visibility = Visibility.Hidden;
                ARAP_FontDownloadCenter.dqiListDownloadJobQueue.Clear();
            }

            //finish
            ARAP_Logger.LG_AddDownloadLog(
                strMissionId, 
                ARAP_Logger.LogLevel.INFOR, 
                0, 
                "FlowFD: Done\r\n"
            );
            ARAP_Logger.LG_AddFlowLog(
                ARAP_Logger.LogLevel.INFOR, 
                0, 
                "FlowFD: Done. Mission = " + strMissionId + ": Done\r\n\r\n"
            );
        }
        #endregion
    }
}
