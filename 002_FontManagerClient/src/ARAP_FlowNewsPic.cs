/*
 * Downloads one news picture on a BackgroundWorker and records where it was saved. MT_RunFlow
 * stores the source path, destination path and news id, then starts the worker. The worker
 * downloads the file, writes the destination path into the matching entry of
 * ARAP_NewsList.arNewsList and saves that list with NL_Save. On success, the completion handler
 * copies the same path into the matching item of dpNewsList_MixedThenSorted; on failure, no list
 * is touched. The constructor turns both reporting switches off, so as constructed this class
 * shows no message box.
 */
using System;
using System.IO;
using System.Windows;

namespace FontManagerClient
{
    class ARAP_FlowNewsPic : System.ComponentModel.INotifyPropertyChanged
    {
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        public static readonly String ERRORCODE_OK = "FLOW_NewsPic_0";

        private System.ComponentModel.BackgroundWorker bgwWorker;

        /// <summary>
        /// Both are false from the constructor, so the result methods skip their MessageBox branch,
        /// although the localized message is still looked up and passed in.
        /// </summary>
        private Boolean booNeedReportWhenOk { get; set; }
        private Boolean booNeedReportWhenFailed { get; set; }
        /// <summary>
        /// Set by the worker and read by the completion handler; it starts empty.
        /// </summary>
        private string strErrorCode { get; set; }
        private Boolean booRaiseAnotherFlow { get; set; }

        private string strSrcFilePath { get; set; }
        private string strDstFilePath { get; set; }
        private String strMissionId { get; set; }


        public ARAP_FlowNewsPic()
        {
            strErrorCode = String.Empty;
            booRaiseAnotherFlow = false;
            booNeedReportWhenOk = false;
            booNeedReportWhenFailed = false;

            bgwWorker = new System.ComponentModel.BackgroundWorker();

            bgwWorker.WorkerReportsProgress = false;
            bgwWorker.WorkerSupportsCancellation = false;
            bgwWorker.DoWork += BGW_Worker_DoWork;
            bgwWorker.RunWorkerCompleted += EV_BgwWorker_RunWorkerCompleted;
        }


        /// <summary>
        /// The news id is kept as strMissionId. It keys the download log and is used to find the
        /// news entry in both lists.
        /// </summary>
        public void MT_RunFlow(
            String strSrcFilePathX, String strDstFilePathX, String strNewsIdX)
        {
            ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, "FlowNP: Start. Launching BGW\r\n");
            this.strSrcFilePath = strSrcFilePathX;
            this.strDstFilePath = strDstFilePathX;
            this.strMissionId = strNewsIdX;
            bgwWorker.RunWorkerAsync();
        }

        private void BGW_Worker_DoWork(Object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            System.Threading.Thread.CurrentThread.CurrentUICulture = ARAP_Parameter.ciAppCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = ARAP_Parameter.ciAppCulture;

            ARAP_Logger.LG_AddDownloadLog(strMissionId, ARAP_Logger.LogLevel.INFOR, "BgwNP: Start\r\n");

            // A new downloader is created for every run.
            ARAP_Downloader arDownloader = new ARAP_Downloader();

            /* STEP 1. Download */
            strErrorCode = arDownloader.DL_GetFile(
                strSrcFilePath, strDstFilePath, -1, false);

            // On a download failure, the downloader's own code stays in strErrorCode and is
            // reported by the generic failure branch.
            if (!ARAP_Downloader.ERRORCODE_OK.Equals(strErrorCode))
            {
                ARAP_Logger.LG_AddDownloadLog(strMissionId, ARAP_Logger.LogLevel.INFOR, "BgwNP: Failed at stage 1. " + strErrorCode + "\r\n");
                return;
            }

            ARAP_Logger.LG_AddDownloadLog(strMissionId, ARAP_Logger.LogLevel.INFOR, "BgwNP: File downloaded complete\r\n");

            // 2025-02-20: Update related news into NL.
            int intFindIndex = ARAP_NewsList.arNewsList.news_list.FindIndex(
                x => x.news_id == strMissionId);

            if (intFindIndex >= 0)
            {
                ARAP_NewsList.arNewsList.news_list[intFindIndex].pic_dst_path = strDstFilePath;
            }

            // 2025-02-20: Save the file write before letting Main.
            strErrorCode = ARAP_NewsList.NL_Save();

            if (!ARAP_NewsList.ERRORCODE_OK.Equals(strErrorCode))
            {
                return;
            }

            // Replaces the NewsList OK code with this flow's own OK code, because the completion
            // handler compares only against ERRORCODE_OK of this class.
            strErrorCode = ERRORCODE_OK;
        }

        private void EV_BgwWorker_RunWorkerCompleted(Object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            ARAP_Logger.LG_AddDownloadLog(strMissionId, ARAP_Logger.LogLevel.INFOR,
                String.Format("BgwEvent: FlowNP Completing. Mission = {0}\r\n", strMissionId));

            // Only this flow's OK code counts as success. Every other code, including downloader
            // and save codes, is placed into the failure message as {0}.
            if (strErrorCode.Equals(ERRORCODE_OK))
            {
                /* Success */
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, String.Format("FlowNP: OK\r\n"));
                String strLOCERR = Application.Current.FindResource("UI_Message_FlowNewsPic_Ok") as String;
                MT_Result_Ok(strLOCERR);
            }
            else
            {
                /* Something wrong. */
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, String.Format("FlowNP: Failed. Something wrong. Code={0}\r\n", strErrorCode));
                String strLOCERR = String.Format(Application.Current.FindResource("UI_Message_FlowNewsPic_Failed_Other") as String, strErrorCode);
                MT_Result_Failed(strLOCERR);
            }

            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR,
                String.Format("BgwEvent: FlowNP Done. Mission = {0}\r\n", strMissionId));

            ARAP_Logger.LG_AddDownloadLog(strMissionId, ARAP_Logger.LogLevel.INFOR,
                String.Format("BgwEvent: FlowNP Done. Mission = {0}\r\n", strMissionId));
        }


        /// <summary>
        /// The display list is updated only here, after a successful run. NL_FindIndexInDNL reports
        /// through its return value whether the id was found, and the index is used only in that
        /// case.
        /// </summary>
        private void MT_Result_Ok(String strErrorMsg)
        {
            if (booNeedReportWhenOk && (!String.Empty.Equals(strErrorMsg)))
            {
                /* Pause Timers before opening MessageBox */
                ARAP_Timer.DT_PauseAllTimer();
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, "FlowNP: Open Msg\r\n");
                MessageBox.Show(Application.Current.MainWindow, strErrorMsg, ARAP_Parameter.MSGBOX_Title, MessageBoxButton.OK, MessageBoxImage.Information);
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, "FlowNP: Close Msg\r\n");
                ARAP_Timer.DT_ResumeAllTimer();
            }

            int intFindIndex = -1;

            if (ARAP_NewsList.NL_FindIndexInDNL(out intFindIndex, strMissionId))
            {
                ARAP_NewsList.dpNewsList_MixedThenSorted[intFindIndex].strTitlePicDstFilePath = strDstFilePath;
            }
        }

        /// <summary>
        /// Shows the message only when reporting is enabled; it changes no list and sets no upload
        /// time.
        /// </summary>
        private void MT_Result_Failed(String strErrorMsg)
        {
            if (booNeedReportWhenFailed && (!String.Empty.Equals(strErrorMsg)))
            {
                /* Pause Timers before opening MessageBox */
                ARAP_Timer.DT_PauseAllTimer();
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, "FlowNP: Open Msg\r\n");
                MessageBox.Show(Application.Current.MainWindow, strErrorMsg, ARAP_Parameter.MSGBOX_Title, MessageBoxButton.OK, MessageBoxImage.Warning);
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, "FlowNP: Close Msg\r\n");
                ARAP_Timer.DT_ResumeAllTimer();
            }
        }
    }
}
