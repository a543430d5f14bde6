/*
 * Fetches one web font for a font-list row on a BackgroundWorker and then shows sample text in
 * that row. MT_RunFlow stores the request details, assigns a rolling six-digit mission id that
 * tags every log line, and starts the worker. The worker gets a request URL from ARAP_WebFont,
 * downloads the file to the destination path, and checks for cancellation between stages, leaving
 * the outcome in strErrorCode. The completion handler reads that code together with the worker's
 * cancel and error state. On success it records the file path on the TextBlock's data item and
 * sets the sample text, and every outcome removes this instance from
 * ARAP_FlowSequentialDispatcher.fwfListWebFontForFamily.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;

namespace FontManagerClient {
  class ARAP_FlowWebFontForFamily : INotifyPropertyChanged {
    public static readonly string ERRORCODE_OK = "FLOW_WebFontForFamily_0";

    /// <summary>
    /// Written on the worker thread and read by the completion handler. A failing stage returns
    /// without setting e.Cancel, so the handler sees that stage's non-OK code here.
    /// </summary>
    private string strErrorCode = string.Empty;
    private string strMissionId = string.Empty;

    public ARAP_FlowWebFontForFamily() {
    }

    public event PropertyChangedEventHandler PropertyChanged;

    private BackgroundWorker bgwWorker;

    public TextBlock tbkTargetControlItem {
      get; set;
    }
    public string strFontId {
      get; set;
    }
    public string strWebFontName {
      get; set;
    }
    public string strDstFilePath {
      get; set;
    }
    public string strSampleCache {
      get; set;
    }
    public string strSampleText {
      get; set;
    }

    public void MT_RunFlow( string strFontId0, string strWebFontName0,
                         string strDstFilePath0, string strSampleCache0, string strSampleText0, TextBlock tbkTarget )
    {
      // Shared static counter formatted with zero padding, so offset 42 gives "000042". The
      // counter resets to 0 only once it exceeds the maximum, so the maximum itself is still used
      // as an id.
      strMissionId = ARAP_Parameter.intWebFontMissionOffset.ToString( "D6" );
      ARAP_Parameter.intWebFontMissionOffset++;
      if( ARAP_Parameter.intWebFontMissionOffset > ARAP_Parameter.intWebFontMissionOffset_Max ) {
        ARAP_Parameter.intWebFontMissionOffset = 0;
      }

      ARAP_Logger.LG_AddWebFontLog( strMissionId, ARAP_Logger.LogLevel.INFOR, "FlowWFF: Start. Mission = " + strMissionId + "\r\n" );
      ARAP_Logger.LG_AddWebFontLog( strMissionId, ARAP_Logger.LogLevel.INFOR, "FlowWFF: WebFontName = " + strWebFontName0 + "\r\n" );
      ARAP_Logger.LG_AddWebFontLog( strMissionId, ARAP_Logger.LogLevel.INFOR, "FlowWFF: WebFontID = " + strFontId0 + "\r\n" );
      ARAP_Logger.LG_AddWebFontLog( strMissionId, ARAP_Logger.LogLevel.INFOR, "FlowWFF: Data = " + strSampleCache0 + "\r\n" );

      strFontId = strFontId0;
      strWebFontName = strWebFontName0;
      strDstFilePath = strDstFilePath0;
      strSampleCache = strSampleCache0;
      strSampleText = strSampleText0;
      tbkTargetControlItem = tbkTarget;

      // A new worker is created on each run, so MT_CancelFlow always targets the most recently
      // started run.
      bgwWorker = new BackgroundWorker();
      bgwWorker.WorkerReportsProgress = false;
      bgwWorker.WorkerSupportsCancellation = true;
      bgwWorker.DoWork += new DoWorkEventHandler( BGW_Worker_DoWork );
      bgwWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler( EV_BgwWorker_RunWorkerCompleted );

      ARAP_Logger.LG_AddWebFontLog( strMissionId, ARAP_Logger.LogLevel.INFOR, "FlowWFF: Launching BGW\r\n" );

      bgwWorker.RunWorkerAsync();
    }

    public void MT_CancelFlow() {
      try {
        // If MT_RunFlow has not been called yet, bgwWorker is null, and the exception is logged as
        // a warning instead of propagating.
        this.bgwWorker.CancelAsync();
      } catch( Exception ex ) {
        ARAP_Logger.LG_AddWebFontLog( strMissionId, ARAP_Logger.LogLevel.WARNI, "FlowWFF:  Canceling failed. ex=" + ex.Message + "\r\n" );
      }
    }

    private void BGW_Worker_DoWork( object sender, DoWorkEventArgs e ) {
      // The worker runs on a pool thread, which does not inherit the application's culture, so it
      // is set here before any work.
      Thread.CurrentThread.CurrentUICulture = ARAP_Parameter.ciAppCulture;
      Thread.CurrentThread.CurrentCulture = ARAP_Parameter.ciAppCulture;

      ARAP_Logger.LG_AddWebFontLogN( strMissionId, ARAP_Logger.LogLevel.INFOR, 1, "WFF: Start\r\n" );

      // Cancellation is only polled between stages. A cancel requested during the URL request or
      // the download takes effect at the next check.
      if( bgwWorker.CancellationPending == true ) {
        ARAP_Logger.LG_AddWebFontLogN( strMissionId, ARAP_Logger.LogLevel.INFOR, 1, "WFF: Canceling at stage 0\r\n" );
        e.Cancel = true;
        return;
      }

      //---------------------------------------------------------//
      // Make request URL and post to the server
      //---------------------------------------------------------//
      string strWebFontRequestUrl = string.Empty;
      // Fills strWebFontRequestUrl for the download stage. A non-OK code ends the work here.
      strErrorCode = ARAP_WebFont.WF_GetWebFont( out strWebFontRequestUrl, strWebFontName, strSampleCache, strMissionId );
      if( strErrorCode != ARAP_WebFont.ERRORCODE_OK ) {
        ARAP_Logger.LG_AddWebFontLogN( strMissionId, ARAP_Logger.LogLevel.INFOR, 1, "WFF: Failed at stage 1. " + strErrorCode + "\r\n" );
        return;
      }
      ARAP_Logger.LG_AddWebFontLogN( strMissionId, ARAP_Logger.LogLevel.INFOR, 1, "WFF: WebFont request sent\r\n" );

      if( bgwWorker.CancellationPending == true ) {
        ARAP_Logger.LG_AddWebFontLogN( strMissionId, ARAP_Logger.LogLevel.INFOR, 1, "WFF: Canceling at stage 1\r\n" );
        e.Cancel = true;
        return;
      }

      //---------------------------------------------------------//
      // Download the file
      //---------------------------------------------------------//
      ARAP_Downloader downloader = new ARAP_Downloader();
      strErrorCode = downloader.DL_GetFile( strWebFontRequestUrl, strDstFilePath, -1L, true );
      if( strErrorCode != ARAP_Downloader.ERRORCODE_OK ) {
        ARAP_Logger.LG_AddWebFontLogN( strMissionId, ARAP_Logger.LogLevel.INFOR, 1, "WFF: Failed at stage 2. " + strErrorCode + "\r\n" );
        return;
      }
      ARAP_Logger.LG_AddWebFontLogN( strMissionId, ARAP_Logger.LogLevel.INFOR, 1, "WFF: File downloaded complete\r\n" );

      if( bgwWorker.CancellationPending == true ) {
        ARAP_Logger.LG_AddWebFontLogN( strMissionId, ARAP_Logger.LogLevel.INFOR, 1, "WFF: Canceling at stage 2\r\n" );
        e.Cancel = true;
        return;
      }

      // Success is marked only after every stage and the final cancel check have passed. The
      // handler's success path depends on exactly this value.
      strErrorCode = ERRORCODE_OK;
    }
    //---------------------------------------------------------------//
    // Things to be done after asynchronous downloading finished
    //---------------------------------------------------------------//
    private void EV_BgwWorker_RunWorkerCompleted( object sender, RunWorkerCompletedEventArgs e ) {
      // Checked first, because a cancelled run can leave strErrorCode empty or set to an earlier
      // stage's code.
      if( e.Cancelled == true ) {
        ARAP_Logger.LG_AddWebFontLog( strMissionId, ARAP_Logger.LogLevel.INFOR, "FlowWFF: Canceled\r\n" );
        ARAP_FlowSequentialDispatcher.fwfListWebFontForFamily.Remove( this );
        return;
      }

      // e.Error carries any exception thrown inside BGW_Worker_DoWork. A stage failure shows up
      // only through strErrorCode.
      if( e.Error != null || strErrorCode != ERRORCODE_OK ) {
        ARAP_Logger.LG_AddWebFontLog( strMissionId, ARAP_Logger.LogLevel.WARNI, "FlowWFF: Failed. code=" + strErrorCode + ( e.Error != null ? ", ex=" + e.Error.Message : "" ) + "\r\n" );
        ARAP_FlowSequentialDispatcher.fwfListWebFontForFamily.Remove( this );
        return;
      }

      try {
        // RunWorkerCompleted is raised on the thread that started the worker, which lets the
        // TextBlock be touched here when MT_RunFlow was called from the UI thread. The path is
        // stored only when the DataContext is a DisplayedFontListItem and the path is non-empty,
        // but the text is set either way.
        ARAP_FontList.DisplayedFontListItem dfli = tbkTargetControlItem.DataContext as ARAP_FontList.DisplayedFontListItem;
        if( dfli != null && !string.IsNullOrEmpty( strDstFilePath ) ) {
          dfli.strWebFontFilePath = strDstFilePath;
        }
        tbkTargetControlItem.Text = strSampleText;
        ARAP_FlowSequentialDispatcher.fwfListWebFontForFamily.Remove( this );
      } catch( Exception ex ) {
	// Removing the instance here as well keeps it from staying in the dispatcher list when the UI
	// update throws.
	ARAP_FlowSequentialDispatcher.fwfListWebFontForFamily.Remove( this );
        ARAP_Logger.LG_AddWebFontLog( strMissionId, ARAP_Logger.LogLevel.WARNI, "FlowWFF: Failed. ex=" + ex.Message + "\r\n" );
	ARAP_Logger.LG_AddWebFontLog( strMissionId, ARAP_Logger.LogLevel.WARNI, "Mission = " + strMissionId + ", Font = " + strWebFontName + "\r\n" );
	return;
      }

      ARAP_Logger.LG_AddWebFontLog( strMissionId, ARAP_Logger.LogLevel.INFOR, "FlowWFF: Done. Family = " + strWebFontName + "\r\n" );
    }
  }
}
