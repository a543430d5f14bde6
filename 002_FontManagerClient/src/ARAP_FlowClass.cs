/*
 * Runs the client's two shutdown flows on a BackgroundWorker. ARAP_FlowAppClose handles a normal
 * close, which may end in an update, and ARAP_FlowAppErrorClose handles a close after an error.
 * Each MT_RunFlow records itself in ARAP_FlowSequentialDispatcher.fnCurrentRunning, stops the
 * timers and starts a worker. The worker's DoWork unloads every font named in
 * ARAP_DataUsage.arDataUsage.loaded_font and broadcasts the font change. DoWork leaves its outcome
 * in the strErrorCode field, and the RunWorkerCompleted handler reads it once DoWork has returned.
 * The normal close may fetch a newer updater first and launch it before Environment.Exit, while
 * the error close shows a message and calls Application.Current.Shutdown.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Web.Script.Serialization;
using System.Windows;

namespace FontManagerClient
{
    /// <summary>
    /// Error-path shutdown that unloads loaded fonts, shows an error message and ends the
    /// application through Application.Current.Shutdown rather than Environment.Exit.
    /// </summary>
    class ARAP_FlowAppErrorClose
    {

        /// <summary>
        /// Held in a field so the completed handler is bound to this instance for the life of the
        /// flow.
        /// </summary>
        BackgroundWorker bgwWorker;

        /// <summary>
        /// Written by DoWork on the worker thread. Each font unload and the broadcast overwrite it
        /// in turn, so it holds the last step's code.
        /// </summary>
        string strErrorCode = string.Empty;
        public static readonly string ERRORCODE_OK = "FLOW_AppErrorClose_0";
        /// <summary>
        /// Gates MT_Result. MT_RunFlow sets it to true, so the error message is shown.
        /// </summary>
        bool booNeedReport { get; set; }


        /// <summary>
        /// Entry point of the error close. It returns right after starting the worker, and all
        /// later work happens in DoWork and the completed handler.
        /// </summary>
        public void MT_RunFlow()
        {
            ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR,
                string.Format("FlowEDER: Start\r\n"));
            ARAP_FlowSequentialDispatcher.fnCurrentRunning = ARAP_FlowSequentialDispatcher.FlowName.AppErrClose;

            // Timers are stopped before the worker starts so that no timer-driven flow runs while
            // fonts are being unloaded.
            ARAP_Timer.DT_StopAllTimer();
            ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR,
                string.Format("FlowEDER: Stop Timers\r\n"));

            booNeedReport = true;

            bgwWorker = new BackgroundWorker()
            {
                WorkerReportsProgress = false,
                WorkerSupportsCancellation = false,
            };

            bgwWorker.DoWork += BGW_Worker_DoWork;
            bgwWorker.RunWorkerCompleted += EV_BgwWorker_RunWorkerCompleted;

            ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR,
                string.Format("FlowEDER: Launching BGW\r\n"));
            // DoWork runs on a thread-pool thread. RunWorkerCompleted is raised through the
            // synchronization context captured here, which is the UI thread when this is called
            // from the UI.
            bgwWorker.RunWorkerAsync();
        }


        /// <summary>
        /// Unloads each loaded font, then broadcasts the change. A failed unload is logged and the
        /// loop moves on. A failed broadcast returns early and leaves the broadcast's failure code
        /// in strErrorCode.
        /// </summary>
        private void BGW_Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Gives the worker thread the app culture so that formatting and culture-dependent
            // lookups made here match the UI thread.
            System.Threading.Thread.CurrentThread.CurrentUICulture = ARAP_Parameter.ciAppCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = ARAP_Parameter.ciAppCulture;

            string strFunctionReturn = string.Empty;

            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR,
                "BgwEDER: Start\r\n");

            // With nothing loaded there is nothing to unload or broadcast, so the flow ends at
            // once.
            if (ARAP_DataUsage.arDataUsage.loaded_font.Count == 0)
            {
                strErrorCode = ARAP_FlowAppClose.ERRORCODE_OK;
                ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR,
                    "BgwEDER: Done. No data\r\n");
                return;
            }

            // Unload any loaded font, proceed next job if ERR
            for (int i = 0; i < ARAP_DataUsage.arDataUsage.loaded_font.Count; i++)
            {
                string strFontInfoName = ARAP_DataUsage.arDataUsage.loaded_font[i];

                // Unload needs no authorization, hence the None auth mode. A NeedDownload result
                // means the font file is missing, which is only logged on this path.
                strErrorCode = ARAP_FontLoader.LD_LoadFont(strFontInfoName, ARAP_FontLoader.LoadAction.Unload, ARAP_DataAuth.CONSTANT_AUTHMODE_None);

                if (strErrorCode == ARAP_FontLoader.ERRORCODE_OK)
                {
                    ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR,
                        string.Format("BgwEDER: Unload font {0}: OK\r\n",
                            strFontInfoName));
                }
                else if (strErrorCode == ARAP_FontLoader.ERRORCODE_FAILED_NeedDownload)
                {
                    ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR,
                        string.Format("BgwEDER: Unload font {0}: File not found. File not found.\r\n",
                            strFontInfoName));
                }
                else
                {
                    ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.ERROR,
                        string.Format("BgwEDER: Unload font {0}: Failed. Code={1}\r\n",
                            strFontInfoName, strErrorCode));
                    continue;
                }
            }
            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR,
                "BgwEDER: Unload using fonts: Done\r\n");


            // Sent once after the loop so that other applications refresh their font lists a
            // single time rather than once per font.
            strErrorCode = ARAP_FontLoader.LD_BroadcastFontChangedMessage();
            if (strErrorCode != ARAP_FontLoader.ERRORCODE_OK)
            {
                ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.WARNI,
                    string.Format("BgwEDER: Broadcast: Failed. Code={0}\r\n",
                        strErrorCode));
                // The early return skips the final OK assignment, so strErrorCode keeps the
                // broadcast's failure code.
                return;
            }
            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR,
                "BgwEDER: Broadcast: Done\r\n");

            // Done
            strErrorCode = ARAP_FlowAppClose.ERRORCODE_OK;
            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR,
                "BgwEDER: Done\r\n");
        }


        /// <summary>
        /// Runs after DoWork returns. It does not read strErrorCode: it always looks up the same
        /// localized message, passes it to MT_Result and then shuts the application down.
        /// </summary>
        private void EV_BgwWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR,
                "BgwEvent: FlowEDER Completing\r\n");

            // FindResource searches the application resources. The "as string" cast yields null
            // when the resource is not a string.
            string strResult = Application.Current.FindResource("UI_Message_FlowErrClose_Failed_OnewayDateConflict") as string;
            MT_Result(strResult);

            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR,
                "BgwEvent: FlowEDER Done\r\n");
            // The shutdown comes after MT_Result, whose modal message box blocks until the user
            // closes it.
            Application.Current.Shutdown();
        }

        /// <summary>
        /// Shows strErrorMsg as a modal error box only when reporting is enabled and the text is
        /// not the empty string.
        /// </summary>
        private void MT_Result(string strErrorMsg)
        {
            if (booNeedReport == true)
            {
                if (strErrorMsg != string.Empty)
                {
                    // Timers are paused only for the time the modal box is open and resumed after
                    // it closes, so they do not fire behind the dialog.
                    ARAP_Timer.DT_PauseAllTimer();

                    ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR,
                        "FlowEDER: Open Msg\r\n");
                    MessageBox.Show(Application.Current.MainWindow,
                        strErrorMsg,
                        ARAP_Parameter.MSGBOX_Title,
                        MessageBoxButton.OK, MessageBoxImage.Error);
                    ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR,
                        "FlowEDER: Close Msg\r\n");

                    ARAP_Timer.DT_ResumeAllTimer();
                }
            }

            return;
        }
    }

    /// <summary>
    /// Normal shutdown, with an optional update. The flow shows a goodbye layout with a progress
    /// bar and can download and install a newer updater. It unloads fonts, broadcasts the change,
    /// clears the cache and exits the process with code 0.
    /// </summary>
    class ARAP_FlowAppClose
    {
        /// <summary>
        /// Kept in a field because DoWork calls bgwWorker.ReportProgress on it.
        /// </summary>
        BackgroundWorker bgwWorker;
        bool booRaiseAnotherFlow;

        /// <summary>
        /// Written on the worker thread and read by EV_BgwWorker_RunWorkerCompleted. Only a value
        /// equal to ERRORCODE_OK leads to the updater launch.
        /// </summary>
        string strErrorCode = string.Empty;
        public static readonly string ERRORCODE_OK = "FLOW_AppClose_0";

        /// <summary>
        /// Percentages reported to the goodbye progress bar. Font unloading is spread over 2 to 98,
        /// and the unload-done and broadcast steps both report 98.
        /// </summary>
        public static readonly int PROGRESS_Start               = 0;
        public static readonly int PROGRESS_ConfirmUpdater      = 1;
        public static readonly int PROGRESS_UnloadFontStart     = 2;
        public static readonly int PROGRESS_UnloadFontDone      = 98;
        public static readonly int PROGRESS_Broadcast           = 98;
        public static readonly int PROGRESS_ClearCache          = 99;
        public static readonly int PROGRESS_Complete            = 100;

        /// <summary>
        /// Starts as the caller's request. DoWork clears it when any step of fetching the updater
        /// fails, so MT_Result_Ok does not launch an updater that failed to arrive.
        /// </summary>
        public bool booIsUpdate { get; set; }
        /// <summary>
        /// Both report flags are set to false in MT_RunFlow, so MT_Result_Ok and MT_Result_Failed
        /// show no message box on this path.
        /// </summary>
        bool booNeedReportWhenOk { get; set; }
        bool booNeedReportWhenFailed { get; set; }


        /// <summary>
        /// Entry point of the normal close. The booIsUpdateN argument selects which flow name is
        /// recorded and whether DoWork tries to fetch the updater.
        /// </summary>
        public void MT_RunFlow(bool booIsUpdateN)
        {
            ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR,
                string.Format("FlowED: Start\r\n"));
            ARAP_FlowSequentialDispatcher.fnCurrentRunning = (booIsUpdateN == true) 
                ? ARAP_FlowSequentialDispatcher.FlowName.AppCloseAndUpdate 
                : ARAP_FlowSequentialDispatcher.FlowName.AppClose;

            // Stops the shared timers first, then stops dTimerSlowReDownload on its own.
            ARAP_Timer.DT_StopAllTimer();
            // Special Timer
            ARAP_Timer.DT_StopTimer(ARAP_Timer.dTimerSlowReDownload);
            ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR,
                string.Format("FlowED: Stop Timers\r\n"));

            // The tray icon is hidden as the goodbye layout replaces the normal window content.
            App.wdMainWindow.MainWindow_NotifyIcon.Visible = false;
            string strResult = App.wdMainWindow.FindResource("UI_GoodbyeLayout_LeftArea_ProgressJob_GoodbyeStr") as string;
            App.wdMainWindow.UI_ShowGoodbyeLayout(strResult);
            ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR,
                string.Format("FlowED: Show GoodbyeLayout\r\n"));

            // Must be set before RunWorkerAsync because DoWork reads it.
            booIsUpdate = booIsUpdateN;

            booNeedReportWhenOk = false;
            booNeedReportWhenFailed = false;

            // Progress reporting is enabled so that ReportProgress calls reach
            // EV_BgwWorker_ProgressChanged.
            bgwWorker = new BackgroundWorker()
            {
                WorkerReportsProgress = true,
                WorkerSupportsCancellation = false,
            };

            bgwWorker.DoWork += BGW_Worker_DoWork;
            bgwWorker.ProgressChanged += EV_BgwWorker_ProgressChanged;
            bgwWorker.RunWorkerCompleted += EV_BgwWorker_RunWorkerCompleted;

            ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR,
                string.Format("FlowED: Launching BGW\r\n"));
            bgwWorker.RunWorkerAsync();
        }


        /// <summary>
        /// Runs in three phases. It first makes sure an up-to-date updater exists when an update is
        /// requested. It then unloads the fonts and finishes with the broadcast and the cache
        /// clear. Every updater failure jumps to UnloadFonts, so the close always goes on.
        /// </summary>
        private void BGW_Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Gives the worker thread the app culture so that formatting and culture-dependent
            // lookups made here match the UI thread.
            System.Threading.Thread.CurrentThread.CurrentUICulture = ARAP_Parameter.ciAppCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = ARAP_Parameter.ciAppCulture;

            string strFunctionReturn = string.Empty;

            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR,
                "BgwED: Start\r\n");

            // 0%
            bgwWorker.ReportProgress(PROGRESS_Start);

            // An updater is downloaded only when the file is missing from the app directory or
            // when its known version is lower than the newest version. Otherwise the existing
            // updater is used as it is.
            if (booIsUpdate == true)
            {
                if (!File.Exists(ARAP_Path.strAppDirPathN + @"\" + ARAP_Path.strUpdaterFileName) ||
                    (ARAP_VersionInfo.intUpdaterVersion < ARAP_VersionInfo.intUpdaterVersionNew))
                {
                    // Updater is not exist or NOT newest
                    // Dl updater

                    string strNewFileUrl = string.Empty;
                    string strZipFilePath = ARAP_Path.strAppDirPathN + @"\" + ARAP_Path.strUpdaterZipFileName;

                    // Fills strNewFileUrl through the out parameter. The URL is used only when the
                    // returned code is OK.
                    strErrorCode = ARAP_VersionInfo.VI_GetUpdaterUrl(out strNewFileUrl);

                    if (strErrorCode != ARAP_VersionInfo.ERRORCODE_OK)
                    {
                        ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.WARNI,
                        string.Format("BgwED: Failed to get new updater url\r\n"));
                        // Clearing booIsUpdate stops MT_Result_Ok from starting an updater after
                        // this failure.
                        booIsUpdate = false;
                        goto UnloadFonts;
                    }

                    ARAP_Downloader decNewUpdater = new ARAP_Downloader();
                    // Downloads the updater archive to strZipFilePath in the app directory.
                    // VI_ChangeUpdater then runs only if the download succeeded.
                    strErrorCode = decNewUpdater.DL_GetFile(strNewFileUrl, strZipFilePath, 0L, false);

                    if (strErrorCode != ARAP_Downloader.ERRORCODE_OK)
                    {
                        ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.WARNI,
                        string.Format("BgwED: Failed to download new updater\r\n"));
                        booIsUpdate = false;
                        goto UnloadFonts;
                    }

                    // chg updater
                    strErrorCode = ARAP_VersionInfo.VI_ChangeUpdater();
                    if (strErrorCode != ARAP_VersionInfo.ERRORCODE_OK)
                    {
                        ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.WARNI,
                        string.Format("BgwED: Failed to change updater\r\n"));
                        booIsUpdate = false;
                        goto UnloadFonts;
                    }
                }
            }

            // Without a new updater the app closes without updating, but the fonts are still unloaded.
            UnloadFonts:
            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR,
                string.Format("BgwED: AppVersion: {0}, UpdaterVersion: {1}\r\n",
                ARAP_VersionInfo.strAppFileVersion, ARAP_VersionInfo.strUpdaterVersion));

            // 1%
            bgwWorker.ReportProgress(PROGRESS_ConfirmUpdater);


            // Unload any loaded font, proceed next job if ERR
            if (ARAP_DataUsage.arDataUsage.loaded_font.Count == 0)
            {
                // An empty font list skips the broadcast and the cache clear and jumps the
                // progress bar straight to 100. strErrorCode becomes OK, so a pending update still
                // launches.
                strErrorCode = ERRORCODE_OK;
                ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR,
                    "BgwED: Done. No data\r\n");
                bgwWorker.ReportProgress(PROGRESS_Complete);
                return;
            }

            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR,
                string.Format("BgwED: Unload using fonts: {0} font(s) to be unloaded\r\n",
                    ARAP_DataUsage.arDataUsage.loaded_font.Count.ToString()));
            bgwWorker.ReportProgress(PROGRESS_UnloadFontStart);

            // The bounds are held as doubles so that the scaling below is done in floating point
            // before it is cut down to int.
            double dPctStart = PROGRESS_UnloadFontStart;
            double dPctEnd = PROGRESS_UnloadFontDone;
            for (int i = 0; i < ARAP_DataUsage.arDataUsage.loaded_font.Count; i++)
            {
                string strFontInfoName = ARAP_DataUsage.arDataUsage.loaded_font[i];

                // Unload needs no authorization, hence the None auth mode. Any result other than
                // OK or NeedDownload is logged and the loop goes on to the next font.
                strErrorCode = ARAP_FontLoader.LD_LoadFont(strFontInfoName, ARAP_FontLoader.LoadAction.Unload, ARAP_DataAuth.CONSTANT_AUTHMODE_None);

                if (strErrorCode == ARAP_FontLoader.ERRORCODE_OK)
                {
                    ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR,
                        string.Format("BgwED: Unload font {0}: OK\r\n",
                            strFontInfoName));
                }
                else if (strErrorCode == ARAP_FontLoader.ERRORCODE_FAILED_NeedDownload)
                {
                    ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR,
                        string.Format("BgwED: Unload font {0}: File not found. Send to FDC queue\r\n",
                            strFontInfoName));
                    // The font file is missing, so the unload is queued on the download-font
                    // dispatcher instead of being dropped.
                    ARAP_FlowDownloadFontDispatcher.FDC_AddJobIntoQueue(strFontInfoName,
                        ARAP_FontLoader.LoadAction.Unload,
                        false);
                }
                else
                {
                    ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.ERROR,
                        string.Format("BgwED: Unload font {0}: Failed. Code={1}\r\n",
                            strFontInfoName, strErrorCode));
                }

                // Report progrss
                int intPct = (int)(i / (double)ARAP_DataUsage.arDataUsage.loaded_font.Count * (dPctEnd - dPctStart) + dPctStart);
                // Maps the loop index onto 2 to 98 as i / count * 96 + 2, truncated. With 4 fonts,
                // i = 0, 1, 2, 3 reports 2, 26, 50 and 74, and 98 follows after the loop.
                bgwWorker.ReportProgress(intPct);

            }
            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR,
                "BgwED: Unload using fonts: Done\r\n");
            // 98%
            bgwWorker.ReportProgress(PROGRESS_UnloadFontDone);


            // Sent once after all unloads so that other applications refresh their font lists a
            // single time.
            strErrorCode = ARAP_FontLoader.LD_BroadcastFontChangedMessage();
            if (strErrorCode != ARAP_FontLoader.ERRORCODE_OK)
            {
                ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.WARNI,
                    string.Format("BgwED: Broadcast: Failed. Code={0}\r\n",
                        strErrorCode));
                // The early return leaves the broadcast's failure code in strErrorCode, so the
                // completed handler takes the failed path, skips the updater and still exits.
                return;
            }
            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR,
                "BgwED: Broadcast: Done\r\n");
            // 98%
            bgwWorker.ReportProgress(PROGRESS_Broadcast);


            // The cache-clear code is overwritten by the OK assignment below, so a failed cache
            // clear still ends the flow as OK.
            strErrorCode = ARAP_UserConfig.UC_ClearCacheWhenClosing();
            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR,
                "BgwED: Clear Cache: Done\r\n");
            bgwWorker.ReportProgress(PROGRESS_ClearCache);


            // Done
            strErrorCode = ARAP_FlowAppClose.ERRORCODE_OK;
            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR,
                "BgwED: Done\r\n");
            // 100%
            bgwWorker.ReportProgress(PROGRESS_Complete);
        }


        /// <summary>
        /// Raised on the UI thread. The value is clamped to 0 to 100 before it goes into the label
        /// and the progress bar.
        /// </summary>
        private void EV_BgwWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            int intValue = Math.Max(0, Math.Min(100, e.ProgressPercentage));
            App.wdMainWindow.UI_GoodbyeLayout_LeftArea_ProgressNum.Content = intValue.ToString();
            App.wdMainWindow.UI_GoodbyeLayout_LeftArea_ProgressBar.Value = intValue;
        }


        /// <summary>
        /// Runs after DoWork returns. It sends the flow to the OK or failed handler by
        /// strErrorCode, releases the tray icon and balloon windows, closes the logger and ends the
        /// process.
        /// </summary>
        private void EV_BgwWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR,
                "BgwEvent: FlowED Completing\r\n");

            // Only an exact match with ERRORCODE_OK counts as success. Any code from the
            // downloader, loader or broadcast goes to the failed branch.
            if (strErrorCode.Equals(ERRORCODE_OK))
            {
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR,
                    string.Format("FlowED: OK\r\n"));
                string strResult = string.Empty;

                MT_Result_Ok(strResult);
            }
            else
            {
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI,
                    string.Format("FlowED: Failed. Something wrong. Code={0}\r\n", strErrorCode));
                string strResult = string.Empty; 

                MT_Result_Failed(strResult);
            }



            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR,
                "BgwEvent: FlowED Done\r\n");

            // The icon is hidden before it is disposed, and both happen before Environment.Exit
            // ends the process.
            App.wdMainWindow.MainWindow_NotifyIcon.Visible = false;
            App.wdMainWindow.MainWindow_NotifyIcon.Dispose();


            // Closes and removes the first entry until the list is empty, so every open balloon
            // window is closed before exit.
            while (ARAP_Balloon.bwListBalloonWindow.Count > 0)
            {
                ARAP_Balloon.bwListBalloonWindow[0].BW_CloseWindow();
                ARAP_Balloon.bwListBalloonWindow.RemoveAt(0);
            }

            // The logger is ended just before exit, so nothing after this point is logged.
            ARAP_Logger.LG_EndLogger();
            Environment.Exit(0);
        }


        /// <summary>
        /// Besides the optional message, this launches the updater when booIsUpdate is still true.
        /// The launch happens before the completed handler goes on to Environment.Exit.
        /// </summary>
        private void MT_Result_Ok(string strErrorMsg)
        {
            if (booNeedReportWhenOk == true)
            {
                if (strErrorMsg != string.Empty)
                {
                    ARAP_Timer.DT_PauseAllTimer();

                    ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR,
                        "FlowED: Open Msg\r\n");
                    MessageBox.Show(Application.Current.MainWindow,
                        strErrorMsg,
                        ARAP_Parameter.MSGBOX_Title,
                        MessageBoxButton.OK, MessageBoxImage.Information);
                    ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR,
                        "FlowED: Close Msg\r\n");

                    ARAP_Timer.DT_ResumeAllTimer();
                }
            }


            // booIsUpdate is still true here only if an update was requested and no updater step
            // cleared it.
            if (booIsUpdate == true)
            {
                // Run updater
                string strUpdaterFilePath = ARAP_Path.strAppDirPathN + @"\" + ARAP_Path.strUpdaterFileName;

                string strDomainUrl = ARAP_ServerInfo.strWebApiDomain;
                if (!string.IsNullOrEmpty(App.strTestServerDomain))
                {   // If server run in Test mode -> get update from test domain instead of production.
                    // This mechanism are to prevent we test updater (fake updater) and mistakenly put it in production
                    strDomainUrl = App.strTestServerDomain;
                }
                // The update-pack API address is joined to the domain with "/", so the domain is
                // expected to carry no trailing slash.
                string strScriptFileUrl = strDomainUrl + "/" + ARAP_ServerInfo.SERVERINFO_UpdatePackApiAddr;
                string strClientVersion = ARAP_VersionInfo.IPC_PARAM_ClientApVer + "=" + ARAP_VersionInfo.strAppFileVersion;
                string strLanguage = ARAP_VersionInfo.IPC_PARAM_Language + "=" + ARAP_UserConfig.strLanguageCode;

                // Space-separated arguments for the updater: the script URL, then "param=client
                // version", then "param=language code".
                string args = string.Format("{0} {1} {2}", strScriptFileUrl, strClientVersion, strLanguage);
                try
                {
                    // Process.Start throws if the updater cannot be started, for example when the
                    // file is missing. The exception is caught and logged, and the app still
                    // exits.
                    System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(strUpdaterFilePath, args));
                }
                catch (Exception ex)
                {
                    ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR,
                        string.Format("FlowED: Unable to launch updater. Exception={0}\r\n", ex.Message));
                }
            }

            return;
        }
        /// <summary>
        /// Shows strErrorMsg as a warning only when booNeedReportWhenFailed is true and the text is
        /// not empty. It never starts the updater.
        /// </summary>
        private void MT_Result_Failed(string strErrorMsg)
        {
            if (booNeedReportWhenFailed == true)
            {
                if (strErrorMsg != string.Empty)
                {
                    ARAP_Timer.DT_PauseAllTimer();

                    ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR,
                        "FlowED: Open Msg\r\n");
                    MessageBox.Show(Application.Current.MainWindow,
                        strErrorMsg,
                        ARAP_Parameter.MSGBOX_Title,
                        MessageBoxButton.OK, MessageBoxImage.Warning);
                    ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR,
                        "FlowED: Close Msg\r\n");

                    ARAP_Timer.DT_ResumeAllTimer();
                }
            }


            return;
        }
    }
}
