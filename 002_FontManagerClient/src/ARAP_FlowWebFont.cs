/*
 * Runs one web-font fetch on a BackgroundWorker: MT_RunFlow tags the run with a mission id from a
 * shared static counter, stores its inputs in properties and starts the worker. The worker first
 * asks ARAP_WebFont for a download URL for the font name and sample data, then has ARAP_Downloader
 * save that URL to the destination path, checking for cancellation before and after each stage.
 * The completion handler reads the stored error code and, on success, records the downloaded path
 * on the target TextBlock's list item and shows the sample text. On every outcome the instance
 * removes itself from ARAP_FlowSequentialDispatcher.fwfListWebFont.
 */
using System;
using System.IO;
using System.Xml.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Shell;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Security.Principal;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Web.Script.Serialization;
using Microsoft.Win32;
using WpfColor = System.Windows.Media.Color;
using WpfImage = System.Windows.Controls.Image;
using WpfPoint = System.Windows.Point;
using WpfRectangle = System.Windows.Shapes.Rectangle;
using WpfFontFamily = System.Windows.Media.FontFamily;
using WpfImageSource = System.Windows.Media.ImageSource;

namespace FontManagerClient
{
    /// <summary>
    /// Inputs live in public properties because the worker and completion handler take no arguments
    /// of their own and read them after MT_RunFlow returns. Calling MT_RunFlow again replaces
    /// bgwWorker, so MT_CancelFlow then reaches only the newest worker.
    /// </summary>
    internal class ARAP_FlowWebFont : INotifyPropertyChanged
    {
        private BackgroundWorker bgwWorker;

        public event PropertyChangedEventHandler PropertyChanged;

        public TextBlock tbkTargetControlItem { get; set; }
        public string strFontId { get; set; }
        public string strWebFontName { get; set; }
        public string strDstFilePath { get; set; }
        public string strSampleCache { get; set; }
        public string strSampleText { get; set; }

        public string strMissionId { get; set; }

        /// <summary>
        /// Written on the worker thread and read by the completion handler; a failing stage leaves
        /// its own module's code here, and only a full run through stage 2 sets ERRORCODE_OK.
        /// </summary>
        private string strErrorCode = string.Empty;

        public static readonly string ERRORCODE_OK = "FLOW_WebFont_0";

        public void MT_RunFlow(string strFontId0, string strWebFontName0, string strDstFilePath0, string strSampleCache0, string strSampleText0, TextBlock tbkTarget)
        {
            // D6 zero-pads to six digits, so a counter of 42 yields "000042". The counter is read,
            // then advanced, and reset to 0 once it passes intWebFontMissionOffset_Max; with a max
            // of 5 the ids run 000000 to 000005 and then start again at 000000.
            strMissionId = ARAP_Parameter.intWebFontMissionOffset.ToString("D6");
            ARAP_Parameter.intWebFontMissionOffset++;
            if(ARAP_Parameter.intWebFontMissionOffset > ARAP_Parameter.intWebFontMissionOffset_Max)
            {
                ARAP_Parameter.intWebFontMissionOffset = 0;
            }

            ARAP_Logger.LG_AddWebFontLog(strMissionId, ARAP_Logger.LogLevel.INFOR, "FlowWF: Start. Mission = " + strMissionId + "\r\n");
            ARAP_Logger.LG_AddWebFontLog(strMissionId, ARAP_Logger.LogLevel.INFOR, "FlowWF: WebFontName = " + strWebFontName0 + "\r\n");
            ARAP_Logger.LG_AddWebFontLog(strMissionId, ARAP_Logger.LogLevel.INFOR, "FlowWF: WebFontID = " + strFontId0 + "\r\n");
            ARAP_Logger.LG_AddWebFontLog(strMissionId, ARAP_Logger.LogLevel.INFOR, "FlowWF: Data = " + strSampleCache0 + "\r\n");

            strFontId = strFontId0;
            strWebFontName = strWebFontName0;
            strDstFilePath = strDstFilePath0;
            strSampleCache = strSampleCache0;
            strSampleText = strSampleText0;
            tbkTargetControlItem = tbkTarget;

            // A fresh worker per run; cancellation support must stay on, or CancelAsync in
            // MT_CancelFlow throws InvalidOperationException.
            bgwWorker = new BackgroundWorker();
            bgwWorker.WorkerReportsProgress = false;
            bgwWorker.WorkerSupportsCancellation = true;
            bgwWorker.DoWork += BGW_Worker_DoWork;
            bgwWorker.RunWorkerCompleted += EV_BgwWorker_RunWorkerCompleted;

            ARAP_Logger.LG_AddWebFontLog(strMissionId, ARAP_Logger.LogLevel.INFOR, "FlowWF: Launching BGW\r\n");
            bgwWorker.RunWorkerAsync();
        }

        public void MT_CancelFlow()
        {
            try
            {
                // Before MT_RunFlow has run, bgwWorker is null and the exception is caught below
                // and logged. Cancellation is only a request: DoWork sees it at its next stage
                // check, not in the middle of a request or download.
                bgwWorker.CancelAsync();
            }
            catch (Exception exc)
            {
                ARAP_Logger.LG_AddWebFontLog(strMissionId, ARAP_Logger.LogLevel.WARNI, "FlowWF: Canceling failed. ex=" + exc.Message + "\r\n");
            }
        }

        private void BGW_Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Thread-pool threads do not carry the app's culture, so it is set here to make
            // formatting on this thread match the rest of the app.
            System.Threading.Thread.CurrentThread.CurrentUICulture = ARAP_Parameter.ciAppCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = ARAP_Parameter.ciAppCulture;

            ARAP_Logger.LG_AddWebFontLogN(strMissionId, ARAP_Logger.LogLevel.INFOR, 1, "WF: Start\r\n");

            //-- Stage 0: Check if canceled
            if (bgwWorker.CancellationPending == true)
            {
                ARAP_Logger.LG_AddWebFontLogN(strMissionId, ARAP_Logger.LogLevel.INFOR, 1, "WF: Canceling at stage 0\r\n");
                e.Cancel = true;
                return;
            }

            //-- Stage 1: Request
            String strNewWebSrvUrl = String.Empty;
            // The out URL is what stage 2 downloads. On failure strErrorCode keeps the
            // ARAP_WebFont code, and returning without e.Cancel sends the completion handler down
            // its failure branch.
            strErrorCode = ARAP_WebFont.WF_GetWebFont(out strNewWebSrvUrl, strWebFontName, strSampleCache, strMissionId);
            if (strErrorCode != ARAP_WebFont.ERRORCODE_OK)
            {
                ARAP_Logger.LG_AddWebFontLogN(strMissionId, ARAP_Logger.LogLevel.INFOR, 1, "WF: Failed at stage 1. " + strErrorCode + "\r\n");
                return;
            }
            ARAP_Logger.LG_AddWebFontLogN(strMissionId, ARAP_Logger.LogLevel.INFOR, 1, "WF: WebFont request sent\r\n");

            //-- Stage 1: Check if canceled
            if (bgwWorker.CancellationPending == true)
            {
                ARAP_Logger.LG_AddWebFontLogN(strMissionId, ARAP_Logger.LogLevel.INFOR, 1, "WF: Canceling at stage 1\r\n");
                e.Cancel = true;
                return;
            }

            //-- Stage 2: Download
            ARAP_Downloader ardwDownloader = new ARAP_Downloader();
            // Saves the URL's content to strDstFilePath, the same path later recorded on the list
            // item on success.
            strErrorCode = ardwDownloader.DL_GetFile(strNewWebSrvUrl, strDstFilePath, -1, true);
            if (strErrorCode != ARAP_Downloader.ERRORCODE_OK)
            {
                ARAP_Logger.LG_AddWebFontLogN(strMissionId, ARAP_Logger.LogLevel.INFOR, 1, "WF: Failed at stage 2. " + strErrorCode + "\r\n");
                return;
            }
            ARAP_Logger.LG_AddWebFontLogN(strMissionId, ARAP_Logger.LogLevel.INFOR, 1, "WF: File downloaded complete\r\n");

            //-- Stage 2: Check if canceled
            if (bgwWorker.CancellationPending == true)
            {
                ARAP_Logger.LG_AddWebFontLogN(strMissionId, ARAP_Logger.LogLevel.INFOR, 1, "WF: Canceling at stage 2\r\n");
                e.Cancel = true;
                return;
            }

            // Reached only after both stages succeed without cancellation, so the handler treats
            // any earlier return as failure unless e.Cancel was set.
            strErrorCode = ERRORCODE_OK;
        }

        private void EV_BgwWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Cancelled is tested first because a cancelled run leaves strErrorCode at whatever it
            // held, which should not be reported as a failure.
            if (e.Cancelled == true)
            {
                ARAP_Logger.LG_AddWebFontLog(strMissionId, ARAP_Logger.LogLevel.INFOR, "FlowWF: Canceled\r\n");

                ARAP_FlowSequentialDispatcher.fwfListWebFont.Remove(this);
                return;
            }

            // e.Error is set when DoWork threw, in which case strErrorCode may still hold an
            // earlier value, so both are tested.
            if (e.Error != null || strErrorCode != ERRORCODE_OK)
            {
                ARAP_Logger.LG_AddWebFontLog(strMissionId, ARAP_Logger.LogLevel.WARNI, "FlowWF: Failed. code=" + strErrorCode + (e.Error != null ? ", ex=" + e.Error.Message : "") + "\r\n");
                ARAP_FlowSequentialDispatcher.fwfListWebFont.Remove(this);
                return;
            }

            //-- Done
            try
            {
                // When MT_RunFlow is called on the WPF UI thread, this handler runs back on that
                // thread, which lets it touch the TextBlock. The path is recorded only when the
                // DataContext is a DisplayedFontListItem and the path is non-empty; the sample
                // text is shown either way.
                ARAP_FontList.DisplayedFontListItem fdlItem = tbkTargetControlItem.DataContext as ARAP_FontList.DisplayedFontListItem;
                if (fdlItem != null && !String.IsNullOrEmpty(strDstFilePath))
                {
                    fdlItem.strWebFontFilePath = strDstFilePath;
                }
                tbkTargetControlItem.Text = strSampleText;

                ARAP_FlowSequentialDispatcher.fwfListWebFont.Remove(this);
            }
            catch (Exception exc)
            {
                // A null target or a failing setter lands here; removal is repeated so the
                // dispatcher list is cleared on this path too.
                ARAP_FlowSequentialDispatcher.fwfListWebFont.Remove(this);
                ARAP_Logger.LG_AddWebFontLog(strMissionId, ARAP_Logger.LogLevel.WARNI, "FlowWF: Failed. ex=" + exc.Message + "\r\n");
                ARAP_Logger.LG_AddWebFontLog(strMissionId, ARAP_Logger.LogLevel.WARNI, "Mission = " + strMissionId + ", Font = " + strWebFontName + "\r\n");
                return;
            }
            ARAP_Logger.LG_AddWebFontLog(strMissionId, ARAP_Logger.LogLevel.INFOR, "FlowWF: Done. Font = " + strWebFontName + "\r\n");
        }
    }
}
