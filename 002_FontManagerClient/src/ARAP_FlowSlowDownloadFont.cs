/*
 * Downloads a fresh encrypted file for one font in the background and swaps it in for the
 * installed one. MT_RunFlow starts a BackgroundWorker. BGW_Worker_DoWork looks the font up in
 * three shared data sets, asks the server for a link, streams the file to disk, unloads the old
 * font, records the new file name, loads the font, broadcasts the change, saves usage and user
 * data and deletes the old files. The outcome travels in strErrorCode to
 * EV_BgwWorker_RunWorkerCompleted, which reports it and restarts the re-download timer when fonts
 * remain.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using System.Windows;

namespace FontManagerClient
{
    /// <summary>
    /// One instance handles one font. Its BackgroundWorker is built once, so calling MT_RunFlow
    /// again while a run is still busy makes RunWorkerAsync throw InvalidOperationException.
    /// </summary>
    public class ARAP_FlowSlowDownloadFont
    {
        /// <summary>
        /// Outcome codes stored in strErrorCode and compared by string value in the completion
        /// handler. Codes 11 to 17 cover lookup and download, and 21 to 27 cover the install and
        /// save steps.
        /// </summary>
        public static readonly string  ERRORCODE_OK                         = "FLOW_SlowDownloadFont_0";
        public static readonly string  ERRORCODE_Failed_EmptyDownloadLink   = "FLOW_SlowDownloadFont_11";
        public static readonly string  ERRORCODE_Failed_ConnectServer       = "FLOW_SlowDownloadFont_12";
        public static readonly string  ERRORCODE_Failed_ParseResponse       = "FLOW_SlowDownloadFont_13";
        public static readonly string  ERRORCODE_Failed_SavingFile          = "FLOW_SlowDownloadFont_14";
        public static readonly string  ERRORCODE_Failed_GetFileSize         = "FLOW_SlowDownloadFont_15";
        public static readonly string  ERRORCODE_Failed_InvalidFileUrl      = "FLOW_SlowDownloadFont_16";
        public static readonly string  ERRORCODE_Failed_DataNotFound        = "FLOW_SlowDownloadFont_17";
        public static readonly string  ERRORCODE_Failed_SetFileName         = "FLOW_SlowDownloadFont_21";
        public static readonly string  ERRORCODE_Failed_LoadFont            = "FLOW_SlowDownloadFont_22";
        public static readonly string  ERRORCODE_Failed_Broadcast           = "FLOW_SlowDownloadFont_23";
        public static readonly string  ERRORCODE_Failed_SaveFontList        = "FLOW_SlowDownloadFont_24";
        public static readonly string  ERRORCODE_Failed_SaveDataUsage        = "FLOW_SlowDownloadFont_26";
        public static readonly string  ERRORCODE_Failed_SaveUserInfo        = "FLOW_SlowDownloadFont_27";
        
        /// <summary>
        /// Progress scale for the transfer, from 1 when reading starts to 93 when all bytes have
        /// arrived. Because the worker does not report progress, the figure is only written to the
        /// download log.
        /// </summary>
        public static readonly int PROGRESS_DownloadReady   = 1;
        public static readonly int PROGRESS_DownloadFinished = 93;
        

        /// <summary>
        /// These flags gate the message boxes in MT_Result_Ok and MT_Result_Failed. Both are
        /// private and set false in the constructor, so a box is shown only where they are switched
        /// on.
        /// </summary>
        private bool booNeedReportWhenOk { get; set; }
        private bool booNeedReportWhenFailed { get; set; }

        /// <summary>
        /// Written on the worker thread and read in the completion handler. It starts empty.
        /// Several steps first hold another class's code here and then replace it with this class's
        /// code before returning.
        /// </summary>
        private string strErrorCode { get; set; }
        /// <summary>
        /// Only decides whether a blank line ends the event log entry written when the flow
        /// completes.
        /// </summary>
        private bool booRaiseAnotherFlow { get; set; }

        private System.ComponentModel.BackgroundWorker bgwWorker;

        /// <summary>
        /// Set this before MT_RunFlow. Every lookup, request and log line uses it.
        /// </summary>
        public string strFontId { get; set; } 


        public ARAP_FlowSlowDownloadFont()
		{
            strErrorCode          = String.Empty;
            booRaiseAnotherFlow   = false;

            booNeedReportWhenOk       = false;
            booNeedReportWhenFailed   = false;

            // Cancellation is enabled and checked at the Exit regions and inside the read loop.
            // Progress events stay off.
            this.bgwWorker = new System.ComponentModel.BackgroundWorker();
            this.bgwWorker.WorkerReportsProgress       = false;
            this.bgwWorker.WorkerSupportsCancellation  = true;
            this.bgwWorker.DoWork                     += new System.ComponentModel.DoWorkEventHandler(this.BGW_Worker_DoWork);
            this.bgwWorker.RunWorkerCompleted         += new System.ComponentModel.RunWorkerCompletedEventHandler(this.EV_BgwWorker_RunWorkerCompleted);        
        }


        /// <summary>
        /// Returns right after queuing the work. The result arrives later through
        /// EV_BgwWorker_RunWorkerCompleted.
        /// </summary>
        public void MT_RunFlow()
        {
            ARAP_Logger.LG_AddDownloadLog(strFontId, ARAP_Logger.LogLevel.INFOR, 
                "FlowSFD: Start, Launching BGW\r\n");
            ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, String.Format(
                "FlowSFD: Mission {0}: Start. Launching BGW\r\n", strFontId));
            this.bgwWorker.RunWorkerAsync();   
        }


        /// <summary>
        /// Runs on a pool thread as a chain of steps. Each failure logs, sets its own code and
        /// returns, and the code becomes ERRORCODE_OK only after the last step succeeds.
        /// </summary>
        private void BGW_Worker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)  
        {
            // Pool threads do not carry the app's culture, so it is set here for formatting and
            // resource lookups on this thread.
            Thread.CurrentThread.CurrentUICulture = ARAP_Parameter.ciAppCulture;
            Thread.CurrentThread.CurrentCulture   = ARAP_Parameter.ciAppCulture;

            ARAP_Logger.LG_AddDownloadLogN(strFontId, ARAP_Logger.LogLevel.INFOR, 1, 
                "bgwSDF: Start.\r\n");
       #region Exit 0
            // A cancel requested before any work starts stops the flow with nothing changed.
            if (this.bgwWorker.CancellationPending)
            {
                ARAP_Logger.LG_AddDownloadLogN(strFontId, ARAP_Logger.LogLevel.INFOR, 1, 
                    "bgwSDF: Canceled at exit 0.\r\n");
                e.Cancel = true;
                return;
            }
       #endregion


            // The font must be present in all three shared lists. A miss in any one of them gives
            // DataNotFound before any network call.
            int intFontIndex = ARAP_DataPack.arDataPack.font_list.FindIndex(x => x.font_id == strFontId);
            if (intFontIndex < 0)
            {
                ARAP_Logger.LG_AddDownloadLogN(strFontId, ARAP_Logger.LogLevel.WARNI, 1,
                    "bgwSDF: Find font data: Failed 1.\r\n");
                this.strErrorCode = ERRORCODE_Failed_DataNotFound;
                return;
            }

            int intAuthIndex = ARAP_DataAuth.arDataAuth.font_auth.FindIndex(x => x.font_id == strFontId);
            if (intAuthIndex < 0)
            {
                ARAP_Logger.LG_AddDownloadLogN(strFontId, ARAP_Logger.LogLevel.WARNI, 1,
                    "bgwSDF: Find font data: Failed 2.\r\n");
                this.strErrorCode = ERRORCODE_Failed_DataNotFound;
                return;
            }

            int intUsageIndex = ARAP_DataUsage.arDataUsage.file_list.FindIndex(x => x.font_id == strFontId);
            if (intUsageIndex < 0)
            {
                ARAP_Logger.LG_AddDownloadLogN(strFontId, ARAP_Logger.LogLevel.WARNI, 1,
                    "bgwSDF: Find font data: Failed 2.\r\n");
                this.strErrorCode = ERRORCODE_Failed_DataNotFound;
                return;
            }

            // The old encrypted and decrypted paths are captured now, before later steps update
            // the records, so the final cleanup can delete those files.
            string fontFileFormat           = ARAP_DataPack.arDataPack.font_list[intFontIndex].file_format;
            string strAuthMode              = ARAP_DataAuth.arDataAuth.font_auth[intAuthIndex].auth_mode.ToLower();
            string strCurrentFileName       = ARAP_DataUsage.arDataUsage.file_list[intUsageIndex].enc_file_name;
            string strCurrentFilePath       = ARAP_Path.strFontDownloadDirPathN + "\\" + strCurrentFileName;
            string strCurrentFileNameDec    = ARAP_DataUsage.arDataUsage.file_list[intUsageIndex].dec_file_name;
            string strCurrentFilePathDec    = ARAP_Path.strSecretDirPathN + "\\" + strCurrentFileNameDec;
            ARAP_Logger.LG_AddDownloadLogN(strFontId, ARAP_Logger.LogLevel.INFOR, 1,
                "bgwSDF: Find font data: Done.\r\n");


            // Asks the server for the download link using the font id, file format and lower-cased
            // auth mode.
            FENVINO_WebClient.FENVINO_GetFont getFontWebClient = new FENVINO_WebClient.FENVINO_GetFont();
            getFontWebClient.strFontId      = strFontId;
            getFontWebClient.strFileFormat  = fontFileFormat;
            getFontWebClient.strAuthMode    = strAuthMode;
            string strConnection = getFontWebClient.FENVINO_SendRequest();
            // The checks run in a fixed order: connection failure, then empty link, then any other
            // non-OK code. A non-OK reply with an empty link therefore yields EmptyDownloadLink,
            // not ParseResponse.
            if (strConnection.Equals(FENVINO_WebClient.FENVINO_GetFont.ERRORCODE_Failed_ConnectServer))
            {
                ARAP_Logger.LG_AddDownloadLogN(strFontId, ARAP_Logger.LogLevel.WARNI, 1,
                    "bgwSDF: Get File URL: Failed. Unable to connect server.\r\n");
                this.strErrorCode = ERRORCODE_Failed_ConnectServer;
                return;  
            }               
            if (String.IsNullOrEmpty(getFontWebClient.strResult)) 
            {
                ARAP_Logger.LG_AddDownloadLogN(strFontId, ARAP_Logger.LogLevel.WARNI, 1,
                    "bgwSDF: Get File URL: Failed. Unable to get link address.\r\n");
                this.strErrorCode = ERRORCODE_Failed_EmptyDownloadLink;
                return;  
            }

            if (strConnection != FENVINO_WebClient.FENVINO_GetFont.ERRORCODE_OK)
            {
                ARAP_Logger.LG_AddDownloadLogN(strFontId, ARAP_Logger.LogLevel.WARNI, 1,
                    "bgwSDF: Get File URL: Failed. err = " + strConnection + "\r\n");
                this.strErrorCode = ERRORCODE_Failed_ParseResponse;
                return;  
            }

            string strFileDownloadUrl = getFontWebClient.strResult;
            // The server's date value is stored as soon as a link is received, even if the
            // download later fails.
            ARAP_UserInfo.strDate13 = getFontWebClient.arResponse.date13;

            ARAP_Logger.LG_AddDownloadLogN(strFontId, ARAP_Logger.LogLevel.INFOR, 1,
                "bgwSDF: Get File URL: Done.\r\n");


       #region Exit 1
            if (this.bgwWorker.CancellationPending)
            {
                ARAP_Logger.LG_AddDownloadLogN(strFontId, ARAP_Logger.LogLevel.INFOR, 1,
                    "bgwSDF: Canceled at exit 1.\r\n");
                e.Cancel = true;
                return;
            }
       #endregion

                       
            // Builds a new file name from the template, the font id, the device id and a random
            // five-digit number. The name is regenerated until no file with that name exists in
            // the download folder.
            string newCipherFontFileName    = ""; 
            string newCipherFontFilePath    = ""; 
            string newCipherFontFilePathTmp = "";
            do
            {
                Random rand                     = new Random();
                // Next(0, 99999) returns 0 to 99998, padded by "00000". For example, 42 becomes
                // "00042".
                newCipherFontFileName = String.Format(ARAP_FontList.FONT_CIPHERFILENAME_V4_Template, 
                    strFontId, ARAP_CurrentDevice.strDeviceId, rand.Next(0, 99999).ToString("00000"));
                newCipherFontFilePath                   = ARAP_Path.strFontDownloadDirPathN + "\\" + newCipherFontFileName;
                newCipherFontFilePathTmp                = newCipherFontFilePath + "_tmp";
            }
            while (System.IO.File.Exists(newCipherFontFilePath));
            ARAP_Downloader dm = new ARAP_Downloader();
            // A negative result from the size probe ends the flow. The size it stores in
            // lngTotalSize then sets the buffer size and the progress figures.
            if (dm.DL_GetFileSize(strFileDownloadUrl) < 0)
            {
                ARAP_Logger.LG_AddDownloadLogN(strFontId, ARAP_Logger.LogLevel.WARNI, 1,
                    "bgwSDF: Download font file: Failed. Unable to get file size.\r\n");
                this.strErrorCode = ERRORCODE_Failed_GetFileSize;
                return;         
            }
            try
            {
                long lngTotalSize = dm.lngTotalSize;
                long intBufferSize;
                // The buffer is the whole file size when that is known. For a file of 2,000,000
                // bytes one buffer holds 2,000,000 bytes. An unknown size of 0 or less falls back
                // to 400,000 bytes.
                if (lngTotalSize <= 0) intBufferSize = 400000;
                else intBufferSize = lngTotalSize;
                long intDownloadBytes = 0;

                Uri arUri;
                try
                {
                    arUri = new Uri(strFileDownloadUrl);
                }
                catch
                {
                    ARAP_Logger.LG_AddDownloadLogN(strFontId, ARAP_Logger.LogLevel.ERROR, 1,
                        "bgwSDF: Failed to download file. Not A legal URL\r\n");
                    this.strErrorCode = ERRORCODE_Failed_InvalidFileUrl;
                    return;
                }

                int intTotalCount = 0;
                // Data is written to a "_tmp" file first. The final name is only used once the
                // whole stream has been copied.
                using (System.Net.WebClient webClient = new WebClient())
                {
                    using (Stream readStream = webClient.OpenRead(arUri))
                    {
                        using (Stream writeStream = new FileStream(newCipherFontFilePathTmp, 
                            FileMode.Create, FileAccess.Write, FileShare.None))
                        {
                            intDownloadBytes = 0;
                            int intCount = 0;
                            Byte[] abyData = new Byte[intBufferSize];
                            // Read returns 0 at end of stream, which ends the loop. Cancellation
                            // is checked after each chunk arrives and before that chunk is
                            // written.
                            while ((intCount = readStream.Read(abyData, 0, abyData.Length)) > 0)
                            {                           
                                if (this.bgwWorker.CancellationPending)
                                {
                                    ARAP_Logger.LG_AddDownloadLogN(strFontId, ARAP_Logger.LogLevel.INFOR, 1,
                                        "bgwSDF: Download font file: Canceled during download.\r\n");  
                                    e.Cancel = true;
                                    return;
                                }
                                writeStream.Write(abyData, 0, intCount);
                                intTotalCount += intCount;
                                if (dm.lngTotalSize > 0)
                                {
                                    intDownloadBytes += intCount;
                                    // Maps the downloaded share onto the progress range 1 to 93.
                                    // For example, 500,000 of 2,000,000 bytes gives 1 + 0.25 × 92
                                    // = 24.0, which is logged as "24.000".
                                    double dblProgress = (PROGRESS_DownloadReady + 
                                        ((double)intDownloadBytes /
                                        (double)dm.lngTotalSize) *
                                        (PROGRESS_DownloadFinished -
                                        PROGRESS_DownloadReady));

                                    ARAP_Logger.LG_AddDownloadLogN(strFontId, ARAP_Logger.LogLevel.INFOR, 1,
                                        "bgwSDF: Download font file: Progress = " + String.Format("{0,6:F3}", dblProgress) + "\r\n");
                                }                        
                            }
                            writeStream.Close();
                        }
                        readStream.Close();
                    }
                }
                // File.Move throws if the target already exists, so any file with that name is
                // deleted first. File.Delete does nothing when the file is absent.
                File.Delete(newCipherFontFilePath);
                File.Move(newCipherFontFilePathTmp, newCipherFontFilePath);                
            }
            catch (Exception exxx)
            {
                // Any exception while opening, reading, writing or renaming is reported as
                // ParseResponse, so the user sees the parse message for these as well.
                ARAP_Logger.LG_AddDownloadLogN(strFontId, ARAP_Logger.LogLevel.WARNI, 1,
                    "bgwSDF: Download font file: Failed. ex = " + exxx.Message + "\r\n");
                this.strErrorCode = ERRORCODE_Failed_ParseResponse;
                return;
            }

            ARAP_Logger.LG_AddDownloadLogN(strFontId, ARAP_Logger.LogLevel.INFOR, 1,
                "bgwSDF: Download font file: Done.\r\n");

       #region Exit 2
            // This is the last cancel point before the installed font is touched.
            if (this.bgwWorker.CancellationPending)
            {
                ARAP_Logger.LG_AddDownloadLogN(strFontId, ARAP_Logger.LogLevel.INFOR, 1, 
                    "bgwSDF: Canceled at exit 2.\r\n");
                e.Cancel = true;
                return;
            }
       #endregion


       #region Unload current font
            // The old font is unloaded before the new name is recorded. If unloading fails, the
            // font list keeps the old name even though the new file is already on disk.
            this.strErrorCode   = ARAP_FontLoader.LD_LoadFont(
                strFontId, ARAP_FontLoader.LoadAction.Unload, strAuthMode);
            if (this.strErrorCode != ARAP_FontLoader.ERRORCODE_OK)
            {
                string errMsg = String.Format("bgwSDF: Unload old font: Failed. Unable to unload font. ({0})\r\n", this.strErrorCode);
                ARAP_Logger.LG_AddDownloadLogN(strFontId, ARAP_Logger.LogLevel.WARNI, 1,errMsg);
                this.strErrorCode   = ERRORCODE_Failed_LoadFont;
                return;
            }
            ARAP_Logger.LG_AddDownloadLogN(strFontId, ARAP_Logger.LogLevel.INFOR, 1, 
                "bgwSDF: Unload old font: Done.\r\n");
       #endregion

 
       #region Save new font list
            // The new name is stored only after the unload succeeds, and before the font is loaded
            // again.
            this.strErrorCode = ARAP_FontList.FL_SetCipherFontFileName(
                strFontId, newCipherFontFileName);
            if (this.strErrorCode != ARAP_FontList.ERRORCODE_OK)
            {
                ARAP_Logger.LG_AddDownloadLogN(strFontId, ARAP_Logger.LogLevel.WARNI, 1,
                    "bgwSDF: Save file name: Failed. Unable to get set file name.\r\n");
                this.strErrorCode = ERRORCODE_Failed_SetFileName;
                return;
            }
            ARAP_Logger.LG_AddDownloadLogN(strFontId, ARAP_Logger.LogLevel.INFOR, 1, 
                "bgwSDF: Save file name: Done.\r\n");
       #endregion


       #region Load new font
            //Load.    
            this.strErrorCode           = ARAP_FontLoader.LD_LoadFont(
                strFontId, ARAP_FontLoader.LoadAction.Load, strAuthMode);
            // A load failure returns after the new name has already been recorded in the font
            // list.
            if (this.strErrorCode != ARAP_FontLoader.ERRORCODE_OK)
            {
                string errMsg = String.Format("bgwSDF: Load new font: Failed. Unable to load font. ({0})\r\n", this.strErrorCode);
                ARAP_Logger.LG_AddDownloadLogN(strFontId, ARAP_Logger.LogLevel.WARNI, 1,errMsg);
                this.strErrorCode       = ERRORCODE_Failed_LoadFont;
                return;
            }

            ARAP_Logger.LG_AddDownloadLogN(strFontId, ARAP_Logger.LogLevel.INFOR, 1, 
                "bgwSDF: Load new font: Done.\r\n");
       #endregion


       #region Exit 3
            // A cancel here leaves the new font loaded and recorded. It skips the broadcast, the
            // saves and the removal of old files.
            if (this.bgwWorker.CancellationPending)
            {
                ARAP_Logger.LG_AddDownloadLogN(strFontId, ARAP_Logger.LogLevel.INFOR, 1,
                    "bgwSDF: Canceled at exit 3.\r\n");
                e.Cancel = true;
                return;
            }
       #endregion


       #region Broadcast. Notice other application that fonts are changed.
            // Tells other applications that the installed fonts changed. A failure here stops the
            // flow before the saves run.
            this.strErrorCode = ARAP_FontLoader.LD_BroadcastFontChangedMessage();
            if (this.strErrorCode != ARAP_FontLoader.ERRORCODE_OK)
            {
                ARAP_Logger.LG_AddDownloadLogN(strFontId, ARAP_Logger.LogLevel.WARNI, 1,
                    String.Format("bgwSDF: Broadcast: Failed. Code={0}\r\n", this.strErrorCode));
                this.strErrorCode = ERRORCODE_Failed_Broadcast;
                return;
            }
            ARAP_Logger.LG_AddDownloadLogN(strFontId, ARAP_Logger.LogLevel.INFOR, 1, 
                "bgwSDF: Broadcast: Done\r\n");
       #endregion


            // Usage data is saved before user info. If the second save fails, the first has
            // already been written.
            this.strErrorCode = ARAP_DataUsage.DU_Save();
            if (this.strErrorCode != ARAP_DataUsage.ERRORCODE_OK)
            {
                ARAP_Logger.LG_AddDownloadLogN(strFontId, ARAP_Logger.LogLevel.WARNI, 1,
                    String.Format("bgwSDF: Save file: Failed. Code={0}\r\n", this.strErrorCode));
                this.strErrorCode = ERRORCODE_Failed_SaveDataUsage;
                return;
            }
            ARAP_Logger.LG_AddDownloadLogN(strFontId, ARAP_Logger.LogLevel.INFOR, 1,
                "bgwSDF: Save file DU: Done.\r\n");

            this.strErrorCode = ARAP_UserInfo.UI_Save(ARAP_UserInfo.strMemberEm);
            if (this.strErrorCode != ARAP_UserInfo.ERRORCODE_OK)
            {
                ARAP_Logger.LG_AddDownloadLogN(strFontId, ARAP_Logger.LogLevel.WARNI, 1,
                    String.Format("bgwSDF: Save file UI: Failed. Code={0}\r\n", this.strErrorCode));
                this.strErrorCode = ERRORCODE_Failed_SaveUserInfo;
                return;
            }
            ARAP_Logger.LG_AddDownloadLogN(strFontId, ARAP_Logger.LogLevel.INFOR, 1,
                "bgwSDF: Save file: Done.\r\n");

            // Removing the old encrypted and decrypted files is best effort. Failures are only
            // logged and do not change the result.
            try
            {
                File.Delete(strCurrentFilePath);
            }
            catch
            {
                ARAP_Logger.LG_AddDownloadLogN(strFontId, ARAP_Logger.LogLevel.WARNI, 1,
                    "bgwSDF: Clear old file 1: Failed.\r\n");            
            }
            try
            {
                File.Delete(strCurrentFilePathDec);
            }
            catch
            {
                ARAP_Logger.LG_AddDownloadLogN(strFontId, ARAP_Logger.LogLevel.WARNI, 1,
                    "bgwSDF: Clear old file 2: Failed.\r\n");  
            }  
            ARAP_Logger.LG_AddDownloadLogN(strFontId, ARAP_Logger.LogLevel.INFOR, 1,
                "bgwSDF: Clear old file: Done.\r\n");
            
            ARAP_Logger.LG_AddDownloadLogN(strFontId, ARAP_Logger.LogLevel.INFOR, 1, 
                "bgwSDF: Done.\r\n");

            // Reached only when every step succeeded.
            this.strErrorCode = ERRORCODE_OK;
        
        }


        /// <summary>
        /// Runs on the thread that started the worker, which the FindResource and MessageBox calls
        /// need to be the UI thread. It turns strErrorCode into a log entry and a user message,
        /// then updates the re-download queue.
        /// </summary>
        private void EV_BgwWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)   
        {
            // A cancelled run returns here. The font stays in the re-download list and the timer
            // is not restarted.
            if (e.Cancelled)
            {
                ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, String.Format(
                    "BgwEvent: FlowSFD Completing. Mission = {0}. Canceled.\r\n", strFontId));
                return;
            }

            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, String.Format(
                "BgwEvent: FlowSFD Completing. Mission = {0}\r\n", strFontId));

            // Only the OK code and three failure codes have their own message. Any other code,
            // including DataNotFound, the load codes, the save codes, or an empty code if DoWork
            // threw, falls to the last branch.
            if (this.strErrorCode.Equals(ERRORCODE_OK))
            {
                ARAP_Logger.LG_AddDownloadLog(strFontId, ARAP_Logger.LogLevel.INFOR,
                    "FlowSFD: OK\r\n");
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, String.Format(
                    "FlowSFD: Mission {0}: OK\r\n", strFontId));
                string strMsg = Application.Current.FindResource("UI_Message_FlowSlowFontDownload_Ok") as string;
                this.MT_Result_Ok(strMsg);
            }
            else if (this.strErrorCode.Equals(ERRORCODE_Failed_ConnectServer))
            {
                ARAP_Logger.LG_AddDownloadLog(strFontId, ARAP_Logger.LogLevel.WARNI,
                    "FlowSFD: Failed. Connection\r\n");
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, String.Format(
                    "FlowSFD: Mission {0}: Failed. Connection\r\n", strFontId));
                string strMsg = Application.Current.FindResource("UI_Message_FlowSlowFontDownload_Failed_Network") as string;
                this.MT_Result_Failed(strMsg);
            }
            else if (this.strErrorCode.Equals(ERRORCODE_Failed_ParseResponse))
            {
                ARAP_Logger.LG_AddDownloadLog(strFontId, ARAP_Logger.LogLevel.WARNI,
                    "FlowSFD: Failed. Data\r\n");
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, String.Format(
                    "FlowSFD: Mission {0}: Failed. Data\r\n", strFontId));
                string strMsg = Application.Current.FindResource("UI_Message_FlowSlowFontDownload_Failed_Parse") as string;
                this.MT_Result_Failed(strMsg);
            }
            else if (this.strErrorCode.Equals(ERRORCODE_Failed_SavingFile))
            {
                ARAP_Logger.LG_AddDownloadLog(strFontId, ARAP_Logger.LogLevel.WARNI,
                    "FlowSFD: Failed. Write file\r\n");
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, String.Format(
                    "FlowSFD: Mission {0}: Failed. Write file\r\n", strFontId));
                string strMsg = Application.Current.FindResource("UI_Message_FlowSlowFontDownload_Failed_Save") as string;
                this.MT_Result_Failed(strMsg);
            }
            else
            {
                // The "Other" resource is used as a format string, with the code filled in as
                // argument {0}.
                ARAP_Logger.LG_AddDownloadLog(strFontId, ARAP_Logger.LogLevel.WARNI,
                    String.Format("FlowSFD: Failed. Something wrong. Code={0}\r\n", this.strErrorCode));
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, String.Format(
                    "FlowSFD: Mission {0}: Failed. Something wrong. Code={1}\r\n", strFontId, this.strErrorCode));
                string strMsg = String.Format(Application.Current.FindResource("UI_Message_FlowSlowFontDownload_Failed_Other") as string, this.strErrorCode);
                this.MT_Result_Failed(strMsg);
            }


            // The font leaves the re-download list whatever the outcome. The timer is restarted
            // only while other fonts are still waiting.
            ARAP_LibNameId13.strListNeedReDownload.Remove(strFontId);

            if (ARAP_LibNameId13.strListNeedReDownload.Count > 0)
            {
                ARAP_Timer.dTimerSlowReDownload.DT_Start(ARAP_Timer.tsSlowReDownload);
            }


            ARAP_Logger.LG_AddDownloadLog(strFontId, ARAP_Logger.LogLevel.INFOR,
                "FlowSFD: Done\r\n");
            // A blank line closes the log entry unless another flow is expected to follow.
            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "BgwEvent: FlowSFD Done. Mission = " + strFontId + "\r\n" +
                (this.booRaiseAnotherFlow == false ? "\r\n" : String.Empty));
        }






        /// <summary>
        /// Always logs success. The modal box appears only when booNeedReportWhenOk is set and the
        /// message is non-empty.
        /// </summary>
        private void MT_Result_Ok(string strErrorMsg)
        {
            ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, String.Format(
                "FlowSFD: OK\r\n"));
            if (this.booNeedReportWhenOk == true && strErrorMsg != String.Empty)
            {
                // All timers are paused while the modal box blocks this thread, and resumed after
                // it closes.
                ARAP_Timer.DT_PauseAllTimer();
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, String.Format(
                    "FlowSFD: Open Msg\r\n"));
                System.Windows.MessageBox.Show(Application.Current.MainWindow,
                    strErrorMsg, ARAP_Parameter.MSGBOX_Title,  
                    MessageBoxButton.OK, MessageBoxImage.Information);
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, String.Format(
                    "FlowSFD: Close Msg\r\n"));
                ARAP_Timer.DT_ResumeAllTimer();
            }
        }


        /// <summary>
        /// Logs the stored code. The box is shown under the same rules as MT_Result_Ok, but gated
        /// by booNeedReportWhenFailed and with a warning icon.
        /// </summary>
        private void MT_Result_Failed(string strErrorMsg)
        {
            ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, String.Format(
                "FlowSFD: Failed. Err={0}\r\n", this.strErrorCode));
            if (this.booNeedReportWhenFailed == true && strErrorMsg != String.Empty)
            {
                ARAP_Timer.DT_PauseAllTimer();
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, String.Format(
                    "FlowSFD: Open Msg\r\n"));
                System.Windows.MessageBox.Show(Application.Current.MainWindow,
                    strErrorMsg, ARAP_Parameter.MSGBOX_Title,  
                    MessageBoxButton.OK, MessageBoxImage.Exclamation);
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, String.Format(
                    "FlowSFD: Close Msg\r\n"));
                ARAP_Timer.DT_ResumeAllTimer();
            }
        }






    }
}
