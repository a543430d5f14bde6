/*
 * Loads and unloads a batch of fonts on a background worker, and hands the fonts it cannot handle
 * locally to the download dispatcher's shared job queue. A caller sets booSave and both id lists,
 * then calls MT_RunFlow. DoWork prunes queued jobs for those ids, optionally saves and syncs the
 * loaded-font list, unloads the remove list, loads the add list, and broadcasts a font change.
 * ProgressChanged shows or hides the wait icon and updates the total download bar.
 * RunWorkerCompleted chooses the OK or failed path from strErrorCode, and the OK path starts the
 * dispatcher when any font was queued.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;

namespace FontManagerClient
{
    /// <summary>
    /// One instance owns one BackgroundWorker created in the constructor, so calling MT_RunFlow
    /// again while the worker is still busy makes RunWorkerAsync throw; the counters and
    /// strErrorCode are per-instance and are reset or overwritten on each run.
    /// </summary>
    public class ARAP_FlowLoadFont
    {
        //ERROR CODE=============================================================
        public static readonly string ERRORCODE_OK = "FLOW_LoadFont_0";

        //PROGRESS=============================================================
        public static readonly int PROGRESS_Start = 0;
        /// <summary>
        /// ProgressChanged acts only on PROGRESS_Start and PROGRESS_Done; Running and Broadcast are
        /// reported but ignored there.
        /// </summary>
        public static readonly int PROGRESS_Running = 10;
        public static readonly int PROGRESS_Broadcast = 99;
        public static readonly int PROGRESS_Done = 100;

        //大容器：用來抓Flow的裡面容器
        private BackgroundWorker bgwWorker;

        //m_ReportWhenOK：代表用來決定Flow結束後，會不會跳MessageBox跟使用者報告執行結果的變數
        private bool booNeedReportWhenOk { get; set; }

        //m_ReportWhenFailed：代表用來決定Flow結束後，會不會跳MessageBox跟使用者報告執行結果的變數
        private bool booNeedReportWhenFailed { get; set; }

        //m_ErrorCode：代表用來決定Flow結束後，是Success還是Failed的變數
        private string strErrorCode { get; set; }

        //m_RaiseAnotherFlow：如果裡面會再發動另一個Flow，要做的事
        private bool booRaiseAnotherFlow { get; set; }

        /// <summary>
        /// When true, DoWork writes and syncs the loaded-font list before touching any font, and
        /// the flag is passed on with every download job it queues.
        /// </summary>
        public bool booSave { get; set; }

        /// <summary>
        /// Must be non-null before MT_RunFlow, because DoWork reads its Count unconditionally.
        /// </summary>
        public List<string> strListFontId_Add { get; set; }

        /// <summary>
        /// Must be non-null before MT_RunFlow; these unloads run before any load from the add list.
        /// </summary>
        public List<string> strListFontId_Remove { get; set; }

        private int intSuccess { get; set; }

        /// <summary>
        /// Counts fonts queued because the file was missing or because the font is a trial;
        /// together with intLoadFailure it decides whether MT_Result_Ok starts the dispatcher.
        /// </summary>
        private int intNeedDownload { get; set; }

        /// <summary>
        /// Counts fonts queued again after a load or unload error other than NeedDownload.
        /// </summary>
        private int intLoadFailure { get; set; }

        /// <summary>
        /// Counts fonts that loaded or unloaded but whose record or UI refresh failed; such fonts
        /// are not queued.
        /// </summary>
        private int intSaveFailure { get; set; }

        public ARAP_FlowLoadFont()
        {
            // Starts empty, so completion takes the failed path unless DoWork reaches its final
            // assignment of ERRORCODE_OK.
            strErrorCode = string.Empty;
            booRaiseAnotherFlow = false;

            booNeedReportWhenOk = false;
            booNeedReportWhenFailed = false;

            // WorkerReportsProgress must be true, or every ReportProgress call in DoWork throws
            // InvalidOperationException.
            bgwWorker = new BackgroundWorker();
            bgwWorker.WorkerReportsProgress = true;
            bgwWorker.WorkerSupportsCancellation = false;
            bgwWorker.DoWork += new DoWorkEventHandler(BGW_Worker_DoWork);
            bgwWorker.ProgressChanged += new ProgressChangedEventHandler(EV_BgwWorker_ProgressChanged);
            bgwWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(EV_BgwWorker_RunWorkerCompleted);
        }

        //Step1. MT_RunFlow
        public void MT_RunFlow()
        {
            ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, string.Format("FlowLF: Start, Launching BGW\r\n"));

            // Returns at once; the work continues in DoWork and the two event handlers.
            bgwWorker.RunWorkerAsync();
        }

        //Step2. 背景執行緒要做的事(重點)
        private void BGW_Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Applies the app culture to the worker thread, so formatting and resource lookups
            // here match it rather than the thread's default.
            Thread.CurrentThread.CurrentUICulture = ARAP_Parameter.ciAppCulture;
            Thread.CurrentThread.CurrentCulture = ARAP_Parameter.ciAppCulture;

            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, string.Format("BgwLF: Start\r\n"));
            // PROGRESS_Start makes ProgressChanged show the wait icon.
            bgwWorker.ReportProgress(PROGRESS_Start);

            // Stays empty for every unload; the add loop overwrites it only for fonts that have an
            // auth entry.
            string strAuthMode = string.Empty;

            // Reset on every run because the same instance can be run again.
            intSuccess = 0;
            intNeedDownload = 0;
            intLoadFailure = 0;
            intSaveFailure = 0;

            //清除這次不需要再載入的舊任務.
            for (int intJobIndex = ARAP_FlowDownloadFontDispatcher.dqiListDownloadJobQueue.Count - 1; intJobIndex >= 0; intJobIndex--)
            {
                // Walks the shared queue backwards so RemoveAt does not shift entries not yet
                // visited; a job whose id is in either list is dropped only while it is still
                // Queuing, so Running and finished jobs remain in the totals the progress bar
                // shows.
                if (strListFontId_Add.Contains(ARAP_FlowDownloadFontDispatcher.dqiListDownloadJobQueue[intJobIndex].strFontId) ||
                    strListFontId_Remove.Contains(ARAP_FlowDownloadFontDispatcher.dqiListDownloadJobQueue[intJobIndex].strFontId))
                {
                    if (ARAP_FlowDownloadFontDispatcher.dqiListDownloadJobQueue[intJobIndex].fdsStatus == ARAP_FlowDownloadFontDispatcher.FontDownloadStatus.Queuing)
                    {
                        // *清空queue不好，因為queue有特別意義，只能將waiting的job移除.
                        ARAP_FlowDownloadFontDispatcher.dqiListDownloadJobQueue.RemoveAt(intJobIndex);
                    }
                }
            }

            //先把檔案都存好再說, 避免使用者載入到一半奔潰 *這樣會有效能問題，改先存檔再下載，反正最後還是會做一次存檔
            if (booSave)
            {
                //清除DU
                if (strListFontId_Remove.Count > 0)
                {
                    // Except acts as a set difference and also drops duplicates, e.g. loaded
                    // [A,B,B] minus remove [B] gives [A].
                    ARAP_DataUsage.arDataUsage.loaded_font = ARAP_DataUsage.arDataUsage.loaded_font.Except(strListFontId_Remove).ToList<string>();
                }

                if (strListFontId_Add.Count > 0)
                {
                    // Union keeps the order and skips ids already present, e.g. [A] united with
                    // add [C,A] gives [A,C].
                    ARAP_DataUsage.arDataUsage.loaded_font = ARAP_DataUsage.arDataUsage.loaded_font.Union(strListFontId_Add).ToList<string>();
                }

                // A save or sync failure returns with that code still in strErrorCode, so no font
                // is touched and completion takes the failed path, which also hides the wait icon.
                strErrorCode = ARAP_DataUsage.DU_Save();
                if (strErrorCode != ARAP_DataUsage.ERRORCODE_OK)
                {
                    return;
                }

                // The member sync runs only after the local save succeeded, and uses the manual
                // API mode value.
                strErrorCode = ARAP_DataUsage.DU_SubmitMemberSync(FENVINO_WebClient.FENVINO_MemberSync_Save.API_REQUEST_VALUE_ApiMode_Manual);
                if (strErrorCode != ARAP_DataUsage.ERRORCODE_OK)
                {
                    return;
                }
            }
        
            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, string.Format("BgwLF: Running\r\n"));
            bgwWorker.ReportProgress(PROGRESS_Running);

            for (int intRemoveIndex = 0; intRemoveIndex < strListFontId_Remove.Count; intRemoveIndex++)
            {
                string strRemoveId = strListFontId_Remove[intRemoveIndex];

                ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, string.Format("BgwLF: Font {0}: Start\r\n", strRemoveId));

                // Each unload is tried locally first; NeedDownload and any other error both
                // requeue the font as an Unload job, but they add to different counters.
                strErrorCode = ARAP_FontLoader.LD_LoadFont(strRemoveId, ARAP_FontLoader.LoadAction.Unload, strAuthMode);
                if (strErrorCode == ARAP_FontLoader.ERRORCODE_FAILED_NeedDownload)
                {
                    ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, string.Format("BgwLF: Font {0}: File not found. Send to FDC queue\r\n", strRemoveId));
                    ARAP_FlowDownloadFontDispatcher.FDC_AddJobIntoQueue(strRemoveId, ARAP_FontLoader.LoadAction.Unload, booSave);
                    intNeedDownload += 1;
                }
                else if (strErrorCode != ARAP_FontLoader.ERRORCODE_OK)
                {
                    ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.WARNI, string.Format("BgwLF: Font {0}: Can not load/unload font. Send to FDC queue. Err={1}\r\n", strRemoveId, strErrorCode));
                    ARAP_FlowDownloadFontDispatcher.FDC_AddJobIntoQueue(strRemoveId, ARAP_FontLoader.LoadAction.Unload, booSave);
                    intLoadFailure += 1;
                }
                else
                {
                    //字體檔已經安裝好，儲存使用紀錄.
                    strErrorCode = ARAP_FontList.FL_UpdateLastUsingDate(strRemoveId);
                    // The three record steps run in order and stop at the first failure, so a font
                    // adds to intSaveFailure at most once and adds to intSuccess only when all
                    // three return OK.
                    if (strErrorCode != ARAP_FontList.ERRORCODE_OK)
                    {
                        intSaveFailure += 1;
                        ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.WARNI, string.Format("BgwLF: Font {0}: Failed. Can not save data\r\n", strRemoveId));
                    }
                    else
                    {
                        // Takes no id, yet it runs once for every font that gets this far.
                        strErrorCode = ARAP_FontList.FL_RefreshStatusFilterNum();
                        if (strErrorCode != ARAP_FontList.ERRORCODE_OK)
                        {
                            intSaveFailure += 1;
                            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.WARNI, string.Format("BgwLF: Font {0}: Failed. Can not refresh MidFFL\r\n", strRemoveId));
                        }
                        else
                        {
                            strErrorCode = ARAP_FontList.FL_RefreshLoadingStatus(strRemoveId);
                            if (strErrorCode != ARAP_FontList.ERRORCODE_OK)
                            {
                                intSaveFailure += 1;
                                ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.WARNI, string.Format("BgwLF: Font {0}: Failed. Can not refresh ui\r\n", strRemoveId));
                            }
                            else
                            {
                                intSuccess += 1;
                            }
                        }
                    }
                }
            }
            
            for (int intAddIndex = 0; intAddIndex < strListFontId_Add.Count; intAddIndex++)
            {
                string strFontId = strListFontId_Add[intAddIndex];

                ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, string.Format("BgwLF: Font {0}: Start\r\n", strFontId));

                // A font with no auth entry (index -1) goes straight to LD_LoadFont without
                // strAuthMode being updated.
                int intAuthIndex = ARAP_DataAuth.arDataAuth.font_auth.FindIndex(x => x.font_id == strFontId);
                if (intAuthIndex >= 0)
                {
                    strAuthMode = ARAP_DataAuth.arDataAuth.font_auth[intAuthIndex].auth_mode.ToLower();
                    
                    // Trial fonts are never loaded here; they always go to the queue as Load jobs
                    // and count as needing download.
                    if (strAuthMode == ARAP_DataAuth.CONSTANT_AUTHMODE_Trial)
                    {
                        ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, string.Format("BgwLF: Font {0}: Font trial. Send to FDC queue\r\n", strFontId));
                        ARAP_FlowDownloadFontDispatcher.FDC_AddJobIntoQueue(strFontId, ARAP_FontLoader.LoadAction.Load, booSave);
                        intNeedDownload += 1;
                        continue;
                    }
                    else if ((strAuthMode == ARAP_DataAuth.CONSTANT_AUTHMODE_TrialExpired) ||
                        (strAuthMode == ARAP_DataAuth.CONSTANT_AUTHMODE_None))
                    {
                        // An expired trial or a font with no auth is neither loaded nor queued,
                        // and it changes no counter.
                        ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, string.Format("BgwLF: Font {0}: The font is not in auth. Skip\r\n", strFontId));
                        continue;
                    }
                }

                // Other modes reach the loader with their auth mode, and the result is handled in
                // the same way as in the unload loop.
                strErrorCode = ARAP_FontLoader.LD_LoadFont(strFontId, ARAP_FontLoader.LoadAction.Load, strAuthMode);
                if (strErrorCode == ARAP_FontLoader.ERRORCODE_FAILED_NeedDownload)
                {
                    ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, string.Format("BgwLF: Font {0}: File not found. Send to FDC queue\r\n", strFontId));
                    ARAP_FlowDownloadFontDispatcher.FDC_AddJobIntoQueue(strFontId, ARAP_FontLoader.LoadAction.Load, booSave);
                    intNeedDownload += 1;
                }
                else if (strErrorCode != ARAP_FontLoader.ERRORCODE_OK)
                {
                    ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.WARNI, string.Format("BgwLF: Font {0}: Can not load/unload font. Send to FDC queue. Err={1}\r\n", strFontId, strErrorCode));
                    ARAP_FlowDownloadFontDispatcher.FDC_AddJobIntoQueue(strFontId, ARAP_FontLoader.LoadAction.Load, booSave);
                    intLoadFailure += 1;
                }
                else
                {
                    //字體檔已經安裝好，儲存使用紀錄.
                    strErrorCode = ARAP_FontList.FL_UpdateLastUsingDate(strFontId);
                    if (strErrorCode != ARAP_FontList.ERRORCODE_OK)
                    {
                        intSaveFailure += 1;
                        ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.WARNI, string.Format("BgwLF: Font {0}: Failed. Can not save data\r\n", strFontId));
                    }
                    else
                    {
                        strErrorCode = ARAP_FontList.FL_RefreshStatusFilterNum();
                        if (strErrorCode != ARAP_FontList.ERRORCODE_OK)
                        {
                            intSaveFailure += 1;
                            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.WARNI, string.Format("BgwLF: Font {0}: Failed. Can not refresh MidFFL\r\n", strFontId));
                        }
                        else
                        {
                            strErrorCode = ARAP_FontList.FL_RefreshLoadingStatus(strFontId);
                            if (strErrorCode != ARAP_FontList.ERRORCODE_OK)
                            {
                                intSaveFailure += 1;
                                ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.WARNI, string.Format("BgwLF: Font {0}: Failed. Can not refresh ui\r\n", strFontId));
                            }
                            else
                            {
                                intSuccess += 1;
                            }
                        }
                    }
                }
            }
        
            // The broadcast runs once after all fonts have been processed, not once per font. If
            // it fails, the flow ends without PROGRESS_Done, so the queue summary below never
            // runs and the completion handler hides the wait icon.
            strErrorCode = ARAP_FontLoader.LD_BroadcastFontChangedMessage();
            if (strErrorCode != ARAP_FontLoader.ERRORCODE_OK)
            {
                ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.WARNI, string.Format("BgwLF: Broadcast: Failed. Code={0}\r\n", strErrorCode));
                return;
            }

            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, string.Format("BgwLF: Broadcast\r\n"));
            bgwWorker.ReportProgress(PROGRESS_Broadcast);

            // Codes left by per-font failures are overwritten by the broadcast result, so the flow
            // counts as OK whenever the broadcast succeeds, however many fonts were queued or
            // failed to save.
            strErrorCode = ERRORCODE_OK;

            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, string.Format("BgwLF: Done\r\n"));
            bgwWorker.ReportProgress(PROGRESS_Done);
        }

        //Step3. 背景執行緒狀態更新事件(重點)
        private void EV_BgwWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // BackgroundWorker raises this through the context captured by RunWorkerAsync, so the
            // UI access here runs on the UI thread when the flow is started from that thread.
            if (e.ProgressPercentage == PROGRESS_Start)
            {
                App.wdMainWindow.UI_MainWindow_TopArea_WaitIcon_Border.Visibility = Visibility.Visible;
            }
            else if (e.ProgressPercentage == PROGRESS_Done)
            {
                App.wdMainWindow.UI_MainWindow_TopArea_WaitIcon_Border.Visibility = Visibility.Collapsed;

                // The bar shows only while some job is still Queuing or Running. When none are,
                // the whole queue is cleared so the next batch counts from zero.
                if (ARAP_FlowDownloadFontDispatcher.dqiListDownloadJobQueue.Where(x => (x.fdsStatus == ARAP_FlowDownloadFontDispatcher.FontDownloadStatus.Queuing || x.fdsStatus == ARAP_FlowDownloadFontDispatcher.FontDownloadStatus.Running)).Count() > 0)
                {
                    // Jobs that are Done, Canceled or Error count as finished; e.g. 3 finished of
                    // 4 jobs gives 75.0, which is rounded and clamped to 0..100 before it becomes
                    // the bar value.
                    int intTotalFinish = ARAP_FlowDownloadFontDispatcher.dqiListDownloadJobQueue.Where(x => (x.fdsStatus == ARAP_FlowDownloadFontDispatcher.FontDownloadStatus.Done || x.fdsStatus == ARAP_FlowDownloadFontDispatcher.FontDownloadStatus.Canceled || x.fdsStatus == ARAP_FlowDownloadFontDispatcher.FontDownloadStatus.Error)).Count();
                    int intTotalCount = ARAP_FlowDownloadFontDispatcher.dqiListDownloadJobQueue.Count;
                    // The resource string is formatted with the finished count as {0} and the
                    // total as {1}.
                    string strDownloadProgress = App.Current.FindResource("UI_MainWindow_BodyArea_FontPage_TotalProgressBar_Str") as string;
                    App.wdMainWindow.UI_MainWindow_BodyArea_FontPage_TotalProgressBar.Tag = string.Format(strDownloadProgress, intTotalFinish, intTotalCount);
                    if (intTotalCount > 0)
                    {
                        double dblTotalPercentage = (double)intTotalFinish / (double)intTotalCount * (double)100;
                        int intTotalPercentage = Math.Max(0, (Math.Min(100, (int)Math.Round(dblTotalPercentage))));

                        App.wdMainWindow.UI_MainWindow_BodyArea_FontPage_TotalProgressBar.Value = intTotalPercentage;
                    }
                    App.wdMainWindow.UI_MainWindow_BodyArea_FontPage_TotalProgressBar.Visibility = Visibility.Visible;
                }
                else
                {
                    // clear queue.
                    ARAP_FlowDownloadFontDispatcher.dqiListDownloadJobQueue.Clear();
                }
            }
        }

        //Step4. 背景執行緒完成時顯示的事情(重點)
        private void EV_BgwWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "BgwEvent: FlowLF Completing\r\n");

            // strErrorCode equals OK only when DoWork ran to its end; any early return leaves the
            // failing code in place.
            if (strErrorCode.Equals(ERRORCODE_OK) == true)
            {
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, string.Format("FlowLF: OK\r\n"));

                string strErrorMessage = App.Current.FindResource("UI_Message_FlowLoadFont_Ok") as string;
                MT_Result_Ok(strErrorMessage);
            }
            else
            {
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, string.Format("FlowLF: Failed. Something wrong. Code={0}\r\n", strErrorCode));
                App.wdMainWindow.UI_MainWindow_TopArea_WaitIcon_Border.Visibility = Visibility.Collapsed;

                string strErrorMessage = App.Current.FindResource("UI_Message_FlowLoadFont_Failed") as string;
                MT_Result_Failed(strErrorMessage);
            }

            // Refreshes the main window's status filter counts on both paths.
            App.wdMainWindow.UI_RefreshStatusFilterNum();

            // When another flow was raised, the trailing blank line is left out of the event log.
            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "BgwEvent: FlowLF Done\r\n" + (booRaiseAnotherFlow ? string.Empty : "\r\n"));
        }

        //根據結果來做不同的事情
        private void MT_Result_Ok(string strErrorMsg)
        {
            // The message appears only when booNeedReportWhenOk is set, and the constructor sets
            // it false; all timers are paused while the modal box is open and resumed after it
            // closes.
            if (booNeedReportWhenOk == true)
            {
                if (strErrorMsg != string.Empty)
                {
                    ARAP_Timer.DT_PauseAllTimer();

                    ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, string.Format("FlowLF: Open Msg\r\n"));
                    MessageBox.Show(Application.Current.MainWindow, strErrorMsg, ARAP_Parameter.MSGBOX_Title, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, string.Format("FlowLF: Close Msg\r\n"));

                    ARAP_Timer.DT_ResumeAllTimer();
                }
            }

            // Queued jobs are dispatched only after a successful run; e.g. 2 missing files and 1
            // load error log Download:2, Redownload:1 and start the dispatcher once.
            if (intNeedDownload > 0 || intLoadFailure > 0)
            {
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, string.Format("FlowLF: Pass jobs to FDC. Download:{0}, Redownload:{1})\r\n", intNeedDownload.ToString(), intLoadFailure.ToString()));
                booRaiseAnotherFlow = true;
                App.wdMainWindow.UI_MainWindow_BodyArea_FontPage_TotalProgressBar.Visibility = Visibility.Visible;
                ARAP_FlowDownloadFontDispatcher.FDC_DispatchDownloadJob();
            }
        }

        //根據結果來做不同的事情
        private void MT_Result_Failed(string strErrorMsg)
        {
            // Shows the message under the same condition as MT_Result_Ok, with a warning icon;
            // jobs queued before the failure are not dispatched from here.
            if (booNeedReportWhenOk == true)
            {
                if (strErrorMsg != string.Empty)
                {
                    ARAP_Timer.DT_PauseAllTimer();

                    ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, string.Format("FlowLF: Open Msg\r\n"));
                    MessageBox.Show(Application.Current.MainWindow, strErrorMsg, ARAP_Parameter.MSGBOX_Title, MessageBoxButton.OK, MessageBoxImage.Warning);
                    ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, string.Format("FlowLF: Close Msg\r\n"));

                    ARAP_Timer.DT_ResumeAllTimer();
                }
            }
        }
    }
}
