/*
 * Keeps a static queue of font download jobs and starts them, at most three running at a time.
 * Callers add a job with FDC_AddJobIntoQueue, which keeps at most one entry per font id and does
 * not start anything. They then call FDC_DispatchDownloadJob, which switches waiting entries to
 * Running and starts an ARAP_FlowDownloadFont flow for each. The static booLock flag stops a
 * second dispatch call from entering the loop while another is inside it. The entries' statuses
 * also feed FDC_UpdateFamilyProgress, which combines a family's entries with the loaded-font list
 * into the button status and progress of the displayed family row.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

namespace FontManagerClient {
    public class ARAP_FlowDownloadFontDispatcher {

        #region Settings

        /// <summary>
        /// One entry per font id. Only strProgress and intProgress raise PropertyChanged, so
        /// changes to fdsStatus or any other property are not announced to listeners.
        /// </summary>
        public class DownloadJobQueueItem : INotifyPropertyChanged {
            public event PropertyChangedEventHandler PropertyChanged;
            public String strFontId { get; set; }
            public String strFileFormat { get; set; }
            public String strAuthMode { get; set; }
            public FontDownloadStatus fdsStatus { get; set; }
            public ARAP_FontLoader.LoadAction laAction { get; set; }
            public Boolean booSyncToServer { get; set; }

            private String _strProgress { get; set; }
            public String strProgress {
                get { return _strProgress; }
                set {
                    _strProgress = value;
                    if (PropertyChanged != null) {
                        PropertyChanged(this, new PropertyChangedEventArgs("strProgress"));
                    }
                }
            }
            private Int32 _intProgress { get; set; }
            public Int32 intProgress {
                get { return _intProgress; }
                set {
                    _intProgress = value;
                    if (PropertyChanged != null) {
                        PropertyChanged(this, new PropertyChangedEventArgs("intProgress"));
                    }
                }
            }
        }

        /// <summary>
        /// Texts placed in strProgress for display. The dispatcher compares fdsStatus, not these
        /// strings.
        /// </summary>
        public static readonly String DOWNLOADSTATUS_Queuing = "Queuing";
        public static readonly String DOWNLOADSTATUS_Running = "Running";
        public static readonly String DOWNLOADSTATUS_Error = "Error";
        public static readonly String DOWNLOADSTATUS_Canceled = "Canceled";
        public static readonly String DOWNLOADSTATUS_Done = "Done";

        /// <summary>
        /// intProgress holds -1 while an entry waits, and the dispatcher sets it to 0 when the job
        /// starts.
        /// </summary>
        public static readonly Int32 PROGRESS_Queuing = -1;
        public static readonly Int32 PROGRESS_Ready = 0;

        /// <summary>
        /// This parameter limits the number of parallel file loading threads.
        /// </summary>
        private static readonly Int32 intMaxParallelDownloadThreadNum = 3;

        /// <summary>
        /// This list stores the status of files on the way to be downloaded.
        /// </summary>
        public static ObservableCollection<DownloadJobQueueItem> dqiListDownloadJobQueue = new ObservableCollection<DownloadJobQueueItem>();

        /// <summary>
        /// This member is locking queue dispatcher, avoids queue dispatching to be called by another thread simutanuously.
        /// </summary>
        public static Boolean booLock = false;

        private static	int	intFirstWaitingIndex = 0;

        /// <summary>
        /// Dispatch selects only Queuing entries and counts Running ones. Family progress treats
        /// Done, Error and Canceled alike, as finished.
        /// </summary>
        public enum FontDownloadStatus {
            Queuing,
            Running,
            Done,
            Error,
            Canceled,
        }

        #endregion


        #region Download functions

        /// <summary>
        /// Linear scan that returns the first entry whose font id matches. When nothing matches,
        /// for example on an empty queue, indexInWFL is -1 and the result is false.
        /// </summary>
        public static Boolean FDC_FindIndexInWFL(out Int32 indexInWFL, String strFontId0) {
            indexInWFL = -1;
            Boolean booFound = false;
            for (Int32 intWFLIndex=0; intWFLIndex<dqiListDownloadJobQueue.Count; intWFLIndex++) {
                if (dqiListDownloadJobQueue[intWFLIndex].strFontId == strFontId0) {
                    indexInWFL = intWFLIndex;
                    booFound = true;
                    break;
                }
            }
            return booFound;
        }

        /// <summary>
        /// File format and auth mode are copied from the data pack and auth lists when the job is
        /// queued, and stay empty if the font id is not found there. The auth mode is lower-cased.
        /// </summary>
        public static void FDC_AddJobIntoQueue(String strFontId, ARAP_FontLoader.LoadAction ldAction, Boolean booSyncToServer) {
            String strFileFormat = String.Empty;
            Int32 intDescripFileFoundIndex = ARAP_DataPack.arDataPack.font_list.FindIndex(delegate (ARAP_DataPack.ARAP_DataPack_FontItem x) { return x.font_id == strFontId; });
            if (intDescripFileFoundIndex >= 0) {
                strFileFormat = ARAP_DataPack.arDataPack.font_list[intDescripFileFoundIndex].file_format;
            }
            String strAuthMode = String.Empty;
            Int32 intAuthFoundIndex = ARAP_DataAuth.arDataAuth.font_auth.FindIndex(delegate (ARAP_DataAuth.ARAP_DataAuth_AuthItem x) { return x.font_id == strFontId; });
            if (intAuthFoundIndex >= 0) {
                strAuthMode = ARAP_DataAuth.arDataAuth.font_auth[intAuthFoundIndex].auth_mode.ToLower();
            }
            Int32 intFWLIndex = -1;
            ARAP_FlowDownloadFontDispatcher.FDC_FindIndexInWFL(out intFWLIndex, strFontId);
            // A new font id is appended as Queuing. For an id already in the queue, a
            // still-waiting entry with a different action is removed and the new request is not
            // added, so the two requests cancel out. Any other existing entry is left as it is,
            // whatever its status, so adding a font whose entry is already Done has no effect.
            if (intFWLIndex < 0) {
                DownloadJobQueueItem dqiNew = new DownloadJobQueueItem() {
                    strFontId = strFontId,
                    strFileFormat = strFileFormat,
                    strAuthMode = strAuthMode,
                    fdsStatus = FontDownloadStatus.Queuing,
                    strProgress = DOWNLOADSTATUS_Queuing,
                    intProgress = PROGRESS_Queuing,
                    laAction = ldAction,
                    booSyncToServer = booSyncToServer
                };
                ARAP_FlowDownloadFontDispatcher.dqiListDownloadJobQueue.Add(dqiNew);
                // The dispatcher status is only logged here; starting the job is left to
                // FDC_DispatchDownloadJob.
                String strStatus = ARAP_FlowSequentialDispatcher.FW_GetStatus();
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, String.Format("DownloadCenter: Raise FlowFD {0},\t{1}", dqiNew.strFontId, strStatus));

            } else if (ARAP_FlowDownloadFontDispatcher.dqiListDownloadJobQueue[intFWLIndex].fdsStatus == FontDownloadStatus.Queuing
                && ARAP_FlowDownloadFontDispatcher.dqiListDownloadJobQueue[intFWLIndex].laAction != ldAction) {
                // If this request differs from the queued one, drop the queued one
                ARAP_FlowDownloadFontDispatcher.dqiListDownloadJobQueue.RemoveAt(intFWLIndex);
            }
        }

        /// <summary>
        /// Replaces the collection with a new instance instead of clearing it, so code holding the
        /// previous instance keeps its items.
        /// </summary>
        public static void FDC_Reset() {
            ARAP_FlowDownloadFontDispatcher.dqiListDownloadJobQueue = new ObservableCollection<DownloadJobQueueItem>();
        }

        public static void FDC_DispatchDownloadJob() {
            // A call made while another dispatch holds booLock returns at once without waiting,
            // leaving the job starting to the dispatch already in progress.
            if (ARAP_FlowDownloadFontDispatcher.booLock) {
                return;
            }
            while (ARAP_FlowDownloadFontDispatcher.booLock) {
                Thread.Sleep(100);
            }
            ARAP_FlowDownloadFontDispatcher.booLock = true;
            // Each pass marks the first Queuing entry in list order as Running before starting its
            // flow, so the Running count grows by one per pass. The loop ends when three jobs are
            // running or none are waiting. For example, with 1 running and 5 queued, two jobs
            // start and the loop stops at 3 running with 3 still queued.
            while (true) {
                Int32 intRunningCount = ARAP_FlowDownloadFontDispatcher.dqiListDownloadJobQueue.Count(x => x.fdsStatus == FontDownloadStatus.Running);
                Int32 intQueuingCount = ARAP_FlowDownloadFontDispatcher.dqiListDownloadJobQueue.Count(x => x.fdsStatus == FontDownloadStatus.Queuing);
                String strLogTrace = String.Format("FDC Status: Running={0}, Queuing={1}\r\n", intRunningCount, intQueuingCount);
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, strLogTrace);
                if (intRunningCount >= ARAP_FlowDownloadFontDispatcher.intMaxParallelDownloadThreadNum
                    || intQueuingCount == 0) {
                    break;
                }
                DownloadJobQueueItem dqiJobRun = ARAP_FlowDownloadFontDispatcher.dqiListDownloadJobQueue.First(x => x.fdsStatus == FontDownloadStatus.Queuing);
                dqiJobRun.fdsStatus = FontDownloadStatus.Running;
                dqiJobRun.strProgress = DOWNLOADSTATUS_Running;
                dqiJobRun.intProgress = PROGRESS_Ready;
                // The flow takes its settings from the entry, with booSyncToServer passed on as
                // booRaiseMemberSyncSave.
                ARAP_FlowDownloadFont arflDownloadProcess = new ARAP_FlowDownloadFont() {
                    strFontId = dqiJobRun.strFontId,
                    strAuthMode = dqiJobRun.strAuthMode,
                    strFileFormat = dqiJobRun.strFileFormat,
                    laAction = dqiJobRun.laAction,
                    booRaiseMemberSyncSave = dqiJobRun.booSyncToServer,
                };
                arflDownloadProcess.MT_RunFlow();
            }
            ARAP_FlowDownloadFontDispatcher.booLock = false;
        }

        #endregion


        #region Utility

        /// <summary>
        /// Recomputes the button status and progress of the family that contains strFontId. Nothing
        /// changes if the font is not in the filtered list or the family is not displayed.
        /// </summary>
        public static void FDC_UpdateFamilyProgress(String strFontId) {
            Int32 intDownloadQueuingCount = 0;
            Int32 intDownloadRunningCount = 0;
            Int32 intActivatedCount = 0;
            Int32 intNotYetCount = 0;

            Int32 intFFLIndex = -1;
            Int32 intSubFontIndex = -1;
            if (ARAP_FontList.FL_FindIndexInFFL(out intFFLIndex, out intSubFontIndex, strFontId)) {
                Int32 intSubFamilyMemberCount = ARAP_FontList.arListFilteredFont[intFFLIndex].arListFontInFamily.Count;
                for (Int32 i = 0; i < intSubFamilyMemberCount; i++) {
                    String strSubFontId = ARAP_FontList.arListFilteredFont[intFFLIndex].arListFontInFamily[i].strFontId;
                    Int32 intWFLIndex = -1;
                    if (ARAP_FlowDownloadFontDispatcher.FDC_FindIndexInWFL(out intWFLIndex, strSubFontId)) {
                        // A member with a finished entry (Done, Error or Canceled) or with no
                        // entry counts as activated if its id is in loaded_font, and as not yet
                        // loaded otherwise.
                        FontDownloadStatus fdsStatus = ARAP_FlowDownloadFontDispatcher.dqiListDownloadJobQueue[intWFLIndex].fdsStatus;
                        if (fdsStatus == FontDownloadStatus.Queuing) {
                            intDownloadQueuingCount++;
                        } else if (fdsStatus == FontDownloadStatus.Running) {
                            intDownloadRunningCount++;
                        } else {
                            if (ARAP_DataUsage.arDataUsage.loaded_font.Contains(strSubFontId)) {
                                intActivatedCount++;
                            } else {
                                intNotYetCount++;
                            }
                        }
                    } else {
                        if (ARAP_DataUsage.arDataUsage.loaded_font.Contains(strSubFontId)) {
                            intActivatedCount++;
                        } else {
                            intNotYetCount++;
                        }
                    }
                }

                Int32 intDFLIndex = -1;
                if (ARAP_FontList.FL_FindFamilyInDFL(out intDFLIndex, strFontId)) {
                    // Statuses are chosen in this order: Running if any member is running, then
                    // Queuing if any is waiting, then Full when no member is missing, Empty when
                    // none is activated, and Half otherwise. A family with no members has nothing
                    // missing and shows Full.
                    if (intDownloadRunningCount > 0) {
                        ARAP_FontList.dListDisplayedFont[intDFLIndex].strLoadedButtonStatus = ARAP_FontList.BUTTONSTATUS_Running;
                        if (intSubFamilyMemberCount > 0) {
                            // Progress is finished members over all members, and it is updated
                            // only while something is running. For example, 4 members with 1
                            // running, 1 queued and 2 finished give 2 / 4 * 100 = 50. The
                            // member-count check avoids dividing by zero, and the result is
                            // clamped to 0–100.
                            Double doubleProgress = ((Double)intActivatedCount + intNotYetCount) / intSubFamilyMemberCount * 100;
                            ARAP_FontList.dListDisplayedFont[intDFLIndex].intProgress = Math.Max(0, Math.Min(100, (Int32)Math.Round(doubleProgress)));
                        }
                    } else {
                        if (intDownloadQueuingCount > 0) {
                            ARAP_FontList.dListDisplayedFont[intDFLIndex].strLoadedButtonStatus = ARAP_FontList.BUTTONSTATUS_Queuing;
                        } else {
                            if (intNotYetCount == 0) {
                                ARAP_FontList.dListDisplayedFont[intDFLIndex].strLoadedButtonStatus = ARAP_FontList.BUTTONSTATUS_Full;
                            } else {
                                if (intActivatedCount == 0) {
                                    ARAP_FontList.dListDisplayedFont[intDFLIndex].strLoadedButtonStatus = ARAP_FontList.BUTTONSTATUS_Empty;
                                } else {
                                    ARAP_FontList.dListDisplayedFont[intDFLIndex].strLoadedButtonStatus = ARAP_FontList.BUTTONSTATUS_Half;
                                }
                            }
                        }
                    }
                }
            }
        }

        #endregion

    }

}
