/*
 * Applies a batch of favorite-font additions and removals on a background worker and mirrors them
 * into the font list UI. When booSave is set, favorite_font in the shared usage data is updated
 * with set operations, saved locally and submitted as a setting-mode member sync. The worker then
 * refreshes each affected font's favorite status. For ids whose refresh fails, the change is
 * reverted in favorite_font and saved and synced again. Progress reports show and hide the top
 * wait icon, and the completion handler logs the outcome without touching the dispatcher.
 */
using FontManagerClient.FENVINO_WebClient;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Windows;
using System.ComponentModel;
using System.Timers;
using Newtonsoft.Json;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Drawing;
using System.IO;
using Path = System.IO.Path;
using File = System.IO.File;
using Shell32;
using System.Threading;
using System.Windows.Controls;

namespace FontManagerClient
{
    public class ARAP_FlowSetFavorite
    {
        private bool booNeedReportWhenOk { get; set; } = false;
        private bool booNeedReportWhenFailed { get; set; } = false;
        private string strErrorCode { get; set; } = string.Empty;
        private bool booRaiseAnotherFlow { get; set; } = false;

        public static readonly string ERRORCODE_OK = "FLOW_SetFavorite_0";
        /// <summary>
        /// When false, the worker skips the first list update, save and sync, and only refreshes
        /// the UI for the listed ids.
        /// </summary>
        public bool booSave { get; set; } = false;

        /// <summary>
        /// Ids to add to and remove from favorite_font. Callers fill them before MT_RunFlow, and
        /// they are read on the worker thread.
        /// </summary>
        public List<string> strListFontId_Add { get; set; } = new List<string>();
        public List<string> strListFontId_Remove { get; set; } = new List<string>();

        public ARAP_FlowSetFavorite()
        {
            strErrorCode = string.Empty;

            booRaiseAnotherFlow = false;

            booNeedReportWhenOk = false;
            booNeedReportWhenFailed = false;

            // Built once per instance, so MT_RunFlow cannot be called again while the worker is
            // busy: RunWorkerAsync throws InvalidOperationException in that case.
            bgwWorker = new BackgroundWorker();
            bgwWorker.WorkerReportsProgress = true;
            bgwWorker.WorkerSupportsCancellation = false;
            bgwWorker.DoWork += new DoWorkEventHandler(BGW_Worker_DoWork);
            bgwWorker.ProgressChanged += new ProgressChangedEventHandler(EV_BgwWorker_ProgressChanged);
            bgwWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(EV_BgwWorker_RunWorkerCompleted);
        }

        private BackgroundWorker bgwWorker;

        /// <summary>
        /// Percent values passed to ReportProgress. Only Start and Done are reported and handled.
        /// </summary>
        public static readonly int PROGRESS_Start = 0;
        public static readonly int PROGRESS_Running = 50;
        public static readonly int PROGRESS_Done = 100;

        public void MT_RunFlow()
        {
            ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, string.Format("FlowFAV: Start, Launching BGW\r\n"));
            bgwWorker.RunWorkerAsync();
        }

        private void BGW_Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            System.Threading.Thread.CurrentThread.CurrentUICulture = ARAP_Parameter.ciAppCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = ARAP_Parameter.ciAppCulture;

            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, string.Format("BgwFAV: Start\r\n"));

            // Delivered to EV_BgwWorker_ProgressChanged, which shows the wait icon.
            bgwWorker.ReportProgress(ARAP_FlowSetFavorite.PROGRESS_Start);

            if (this.booSave)
            {
                if (this.strListFontId_Remove.Count > 0)
                {
                    // Except and Union return distinct items in first-seen order. For example,
                    // favorite_font [A,B,C] minus remove [B] gives [A,C], then union with add
                    // [C,D] gives [A,C,D]. Removal runs first, so an id in both lists ends up a
                    // favorite.
                    ARAP_DataUsage.arDataUsage.favorite_font = ARAP_DataUsage.arDataUsage.favorite_font.Except(this.strListFontId_Remove).ToList();
                }

                if (this.strListFontId_Add.Count > 0)
                {
                    ARAP_DataUsage.arDataUsage.favorite_font = ARAP_DataUsage.arDataUsage.favorite_font.Union(this.strListFontId_Add).ToList();
                }

                // Save local
                strErrorCode = ARAP_DataUsage.DU_Save();

                // On a failed save or sync the method returns early, so Done is not reported here;
                // the completion handler hides the wait icon, and strErrorCode keeps the failure
                // code for it.
                if (strErrorCode != ARAP_DataUsage.ERRORCODE_OK)
                {
                    return;
                }

                strErrorCode = ARAP_DataUsage.DU_SubmitMemberSync(FENVINO_MemberSync_Save.API_REQUEST_VALUE_ApiMode_Setting);

                if (strErrorCode != ARAP_DataUsage.ERRORCODE_OK)
                {
                    return;
                }
            }

            // Refresh favorite list
            List<string> strListFontIdAddFailed = new List<string>();

            // Ids from the remove list whose UI refresh fails are gathered into
            // strListFontIdAddFailed, to be put back into favorite_font below.
            for (int i=0; i<this.strListFontId_Remove.Count; i++)
            {
                strErrorCode = ARAP_FontList.FL_RefreshFavoriteStatus(this.strListFontId_Remove[i]);

                if (strErrorCode != ARAP_FontList.ERRORCODE_OK)
                {
                    ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.WARNI, string.Format("BgwFAV: Font {0}: Failed. Can not refresh ui\r\n", this.strListFontId_Remove[i]));
                    strListFontIdAddFailed.Add(this.strListFontId_Remove[i]);
                }
            }

            List<string> strListFontIdRemoveFailed = new List<string>();

            // Likewise, ids from the add list whose refresh fails go into
            // strListFontIdRemoveFailed, to be taken out again.
            for (int i = 0; i < this.strListFontId_Add.Count; i++)
            {
                strErrorCode = ARAP_FontList.FL_RefreshFavoriteStatus(this.strListFontId_Add[i]);

                if (strErrorCode != ARAP_FontList.ERRORCODE_OK)
                {
                    ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.WARNI, string.Format("BgwFAV: Font {0}: Failed. Can not refresh ui\r\n", this.strListFontId_Add[i]));
                    strListFontIdRemoveFailed.Add(this.strListFontId_Add[i]);
                }
            }

            // Reverts the change for fonts whose UI could not be refreshed, so favorite_font
            // matches what the list shows. For example, a failed refresh of removed id B puts B
            // back.
            if (strListFontIdAddFailed.Count > 0)
            {
                ARAP_DataUsage.arDataUsage.favorite_font = ARAP_DataUsage.arDataUsage.favorite_font.Union(strListFontIdAddFailed).ToList();
            }

            if (strListFontIdRemoveFailed.Count > 0)
            {
                ARAP_DataUsage.arDataUsage.favorite_font = ARAP_DataUsage.arDataUsage.favorite_font.Except(strListFontIdRemoveFailed).ToList();
            }

            // Persists the reversion the same way as the first change. This runs even when booSave
            // was false.
            if (strListFontIdAddFailed.Count > 0 || strListFontIdRemoveFailed.Count > 0)
            {
                // Save local
                strErrorCode = ARAP_DataUsage.DU_Save();

                if (strErrorCode != ARAP_DataUsage.ERRORCODE_OK)
                {
                    return;
                }

                strErrorCode = ARAP_DataUsage.DU_SubmitMemberSync(FENVINO_MemberSync_Save.API_REQUEST_VALUE_ApiMode_Setting);

                if (strErrorCode != ARAP_DataUsage.ERRORCODE_OK)
                {
                    return;
                }
            }

            // The completion handler compares against this same ARAP_FlowLoadFont constant, so
            // both must stay in step.
            strErrorCode = ARAP_FlowLoadFont.ERRORCODE_OK;
            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, string.Format("BgwFAV: Done\r\n"));

            bgwWorker.ReportProgress(ARAP_FlowSetFavorite.PROGRESS_Done);
        }

        private void EV_BgwWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Any other percentage, such as PROGRESS_Running, changes nothing.
            if (e.ProgressPercentage == ARAP_FlowSetFavorite.PROGRESS_Start)
            {
                App.wdMainWindow.UI_MainWindow_TopArea_WaitIcon_Border.Visibility = Visibility.Visible;
            }
            else if (e.ProgressPercentage == ARAP_FlowSetFavorite.PROGRESS_Done)
            {
                App.wdMainWindow.UI_MainWindow_TopArea_WaitIcon_Border.Visibility = Visibility.Collapsed;
            }
        }

        private void EV_BgwWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "BgwEvent: FlowFAV Completing\r\n");

            App.wdMainWindow.UI_MainWindow_TopArea_WaitIcon_Border.Visibility = Visibility.Collapsed;

            // Both result handlers are gated by booNeedReportWhenOk, which the constructor sets
            // false, so no message box is shown and the outcome is only logged.
            if (strErrorCode.Equals(ARAP_FlowLoadFont.ERRORCODE_OK))
            {
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, string.Format("FlowFAV: OK\r\n"));
                string strMsg = App.Current.FindResource("UI_Message_FlowSetFavorite_Ok") as string;
                MT_Result_Ok(strMsg);
            }
            else
            {
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, string.Format("FlowFAV: Failed. Something wrong. Code={0}\r\n", strErrorCode));
                string strMsg = App.Current.FindResource("UI_Message_FlowSetFavorite_Failed") as string;
                MT_Result_Failed(strMsg);
            }

            // booRaiseAnotherFlow is only ever set false in this class, so the log entry always
            // ends with an extra blank line.
            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "BgwEvent: FlowFAV Done\r\n" + (this.booRaiseAnotherFlow == true ? string.Empty : "\r\n"));
        }

        // Manipulate Flow result
        private void MT_Result_Ok(string strErrorMsg)
        {
            if (this.booNeedReportWhenOk == true && strErrorMsg != string.Empty)
            {
                ARAP_Timer.DT_PauseAllTimer();

                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, "FlowFAV: Open Msg\r\n");
                System.Windows.MessageBox.Show(Application.Current.MainWindow, strErrorMsg, ARAP_Parameter.MSGBOX_Title, System.Windows.MessageBoxButton.OK, MessageBoxImage.Information);
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, "FlowFAV: Close Msg\r\n");

                ARAP_Timer.DT_ResumeAllTimer();
            }            
        }

        private void MT_Result_Failed(string strErrorMsg)
        {
            if (this.booNeedReportWhenOk == true && strErrorMsg != string.Empty)
            {
                ARAP_Timer.DT_PauseAllTimer();

                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, "FlowLF: Open Msg\r\n");
                System.Windows.MessageBox.Show(Application.Current.MainWindow, strErrorMsg, ARAP_Parameter.MSGBOX_Title, System.Windows.MessageBoxButton.OK, MessageBoxImage.Warning);
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, "FlowLF: Close Msg\r\n");

                ARAP_Timer.DT_ResumeAllTimer();
            }
        }
    }
}
