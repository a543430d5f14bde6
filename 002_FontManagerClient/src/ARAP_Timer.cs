/*
 * Extends the WPF DispatcherTimer with a countdown that can be paused and resumed, and holds the
 * app's interval constants and shared timer instances. Each wrapped timer records when it should
 * fire and whether it has been logically started. The bulk methods use those flags, so pause,
 * resume and stop affect only timers already started with DT_Start. The bulk methods dereference
 * the static timer fields directly, so those fields must be assigned before the methods run; only
 * DT_StopTimer guards against null. The portable-group and member-sync timers are touched only
 * when the matching App flags are true.
 */
using System;
using System.Windows.Threading;

namespace FontManagerClient
{
    public class ARAP_Timer
    {
        /// <summary>
        /// dtETA is the expected fire time that DT_Pause measures against. booIsActivated stays
        /// true while paused and is cleared only by DT_Stop.
        /// </summary>
        public class ARAP_DispatcherTimer : DispatcherTimer
        {
            public DateTime dtETA;
            public string strTimerName;
            public bool booIsActivated;
            public bool booWriteLog = true;

            /// <summary>
            /// The name appears only in log lines. The timer stays inactive, so pause, resume and
            /// stop do nothing until DT_Start.
            /// </summary>
            public ARAP_DispatcherTimer(string strInputName)
            {
                strTimerName = strInputName;
                booIsActivated = false;
            }

            /// <summary>
            /// Sets both Interval and the expected fire time, so it can be called again to begin a
            /// fresh countdown. DispatcherTimer repeats, so ticks continue at this interval until
            /// it is changed.
            /// </summary>
            public void DT_Start(TimeSpan tsInterval)
            {
                // prepare
                Interval = tsInterval;
                dtETA = DateTime.Now.Add(tsInterval);
                booIsActivated = true;
                // real start
                this.Start();
                // write log
                if (booWriteLog == true)
                {
                    string strText = strTimerName + ": Start. CountDown = " + Interval.TotalSeconds.ToString("0.0") + " seconds\r\n";
                    ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, strText);
                }
            }

            public void DT_Pause()
            {
                // if active
                if (booIsActivated == true)
                {
                    // do prepare
                    TimeSpan tsLeft = dtETA.Subtract(DateTime.Now);
                    // Keeps only the time left as the new Interval. Example: a 10-minute countdown
                    // paused after 4 minutes stores 6 minutes. If the fire time has already
                    // passed, 1 second is stored so the resumed timer fires soon.
                    Interval = tsLeft.TotalSeconds >= 0 ? tsLeft : new TimeSpan(0, 0, 1);
                    // real stop
                    this.Stop();
                    // write log
                    if (booWriteLog == true)
                    {
                        string strText = strTimerName + ": Pause. CountDown = " + Interval.TotalSeconds.ToString("0.0") + " seconds\r\n";
                        ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, strText);
                    }
                }
            }

            /// <summary>
            /// Interval still holds the remaining time from the pause, so the resumed timer keeps
            /// repeating at that shorter interval until DT_Start sets a new one. Called on a timer
            /// that was not paused, it moves the fire time to now plus the current interval and
            /// starts it.
            /// </summary>
            public void DT_Resume()
            {
                // if active
                if (booIsActivated == true)
                {
                    // do prepare
                    dtETA = DateTime.Now.Add(Interval);
                    // real star
                    this.Start();
                    // write log
                    if (booWriteLog == true)
                    {
                        string strText = strTimerName + ": Resume. CountDown = " + Interval.TotalSeconds.ToString("0.0") + " seconds\r\n";
                        ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, strText);
                    }
                }
            }

            /// <summary>
            /// Clearing the flag makes later DT_Pause and DT_Resume calls do nothing until DT_Start
            /// runs again.
            /// </summary>
            public void DT_Stop()
            {
                // if active
                if (booIsActivated == true)
                {
                    // do prepare
                    booIsActivated = false;
                    // real stop
                    this.Stop();
                    // write log
                    if (booWriteLog == true)
                    {
                        string strText = strTimerName + ": Stop\r\n";
                        ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, strText);
                    }
                }
            }

        } // ARAP_DispatcherTimer

        // time value definition
        public static readonly TimeSpan tsCheckUpdate_First_Background = new TimeSpan(0, 0, 10);
        public static readonly TimeSpan tsCheckUpdate_Default = new TimeSpan(0, 10, 0);
        /// <summary>
        /// The mutable interval starts at 10 minutes and may be reassigned. Changing it does not
        /// update intCheckUpdateSeconds.
        /// </summary>
        public static       TimeSpan tsCheckUpdate            = tsCheckUpdate_Default;
        /// <summary>
        /// Computed once from the default: 10 minutes is 600 seconds, and Ceiling leaves 600.
        /// </summary>
        public static        int     intCheckUpdateSeconds    = (int)(Math.Ceiling(tsCheckUpdate_Default.TotalSeconds));

        public static readonly TimeSpan tsShowBalloon_AutoHide = new TimeSpan(0, 0, 10);
        public static readonly TimeSpan tsShowBalloon_ReShow   = new TimeSpan(1, 0, 0);
        public static readonly TimeSpan tsShowBalloon_RemindLater = new TimeSpan(24, 0, 0);

        public static readonly TimeSpan tsWebSocket_Heartbeat          = new TimeSpan(0, 0, 30);
        public static readonly TimeSpan tsWebSocket_ReconnectInterval1 = new TimeSpan(0, 0, 10);
        public static readonly TimeSpan tsWebSocket_ReconnectInterval2 = new TimeSpan(0, 1, 0);
        public static readonly TimeSpan tsWebSocket_ReconnectThreshold = new TimeSpan(0, 5, 0);

        public static readonly TimeSpan tsPortableGroupDiff_First = new TimeSpan(0, 1, 0);
        public static readonly TimeSpan tsPortableGroupDiff       = new TimeSpan(0, 10, 0);

        public static readonly TimeSpan tsMemberSyncDiff_First = new TimeSpan(0, 1, 5);
        public static readonly TimeSpan tsMemberSyncDiff       = new TimeSpan(0, 10, 0);
        public static readonly TimeSpan tsMemberSyncSave_Retry = new TimeSpan(0, 1, 0);

        public static readonly TimeSpan tsCheckLicense_First = new TimeSpan(0, 2, 30);
        public static readonly TimeSpan tsCheckLicense       = new TimeSpan(0, 30, 0);

        public static readonly TimeSpan tsSlowReDownload_First = new TimeSpan(0, 3, 0);
        public static readonly TimeSpan tsSlowReDownload       = new TimeSpan(0, 1, 0);

        // clear cache timer
        public static readonly TimeSpan tsClearCache_First     = new TimeSpan(0, 5, 0);
        public static readonly TimeSpan tsClearCache           = new TimeSpan(3, 0, 0);
        public static readonly TimeSpan tsClearCache_BusyRetry = new TimeSpan(0, 5, 0);
        public static readonly int      intPreserveDay_Auto    = 30;
        public static readonly int      intPreserveDay_Manual  = 0;
        public static readonly int      intPreserveDay_Log     = 7;

        // update hint
        public static readonly TimeSpan tsUpdateHint_First_Random = new TimeSpan(6, 0, 0);
        public static readonly TimeSpan tsUpdateHint_RemindLater  = new TimeSpan(24, 0, 0);
        
        // font trial
        public static readonly TimeSpan tsFontTrial_TrialLimit  = new TimeSpan(1, 0, 0);
        public static readonly TimeSpan tsFontTrial_First       = new TimeSpan(0, 0, 1);
        public static readonly TimeSpan tsFontTrial             = new TimeSpan(0, 0, 1);

        // upload log cooling
        public static readonly TimeSpan tsUploadLogCooling_Ok      = new TimeSpan(0, 0, 30);
        public static readonly TimeSpan tsUploadLogCooling_Retry   = new TimeSpan(0, 0, 5);
        public static readonly TimeSpan tsUploadLogCooling_Refresh = new TimeSpan(0, 0, 1);

        // delay save for controls
        public static readonly TimeSpan tsUserConfigSave_Delay = new TimeSpan(0, 0, 2);
        /// <summary>
        /// The five-argument constructor takes days, hours, minutes, seconds and milliseconds, so
        /// this is 300 ms.
        /// </summary>
        public static readonly TimeSpan tsExpandClose_Delay    = new TimeSpan(0, 0, 0, 0, 300);
        public static bool ExpandClosing = false;

        // timer instance
        public static ARAP_DispatcherTimer dTimerCheckLicense;
        public static ARAP_DispatcherTimer dTimerCheckUpdate;
        public static ARAP_DispatcherTimer dTimerUpdateHint;
        public static ARAP_DispatcherTimer dTimerShowBalloon;
        public static ARAP_DispatcherTimer dTimerDelaySave;
        public static ARAP_DispatcherTimer dTimerClearCache;
        public static ARAP_DispatcherTimer dTimerFontTrial;
        public static ARAP_DispatcherTimer dTimerPortableGroupDiff;
        public static ARAP_DispatcherTimer dTimerUploadLogCooling;
        public static ARAP_DispatcherTimer dTimerMemberSyncSave;
        public static ARAP_DispatcherTimer dTimerMemberSyncDiff;
        public static ARAP_DispatcherTimer dTimerSlowReDownload;
        public static ARAP_DispatcherTimer dTimerDelayExpandClose;

        // timer related method
        public static void DT_PauseAllTimer()
        {
            // Pauses only the long-running background timers. The delay-save, font-trial,
            // upload-log-cooling, member-sync-save and expand-close timers are not included, so
            // they keep running.
            dTimerCheckLicense.DT_Pause();
            dTimerCheckUpdate.DT_Pause();
            dTimerUpdateHint.DT_Pause();
            dTimerShowBalloon.DT_Pause();
            dTimerClearCache.DT_Pause();
            if (App.booPortableGroup == true)
            {
                dTimerPortableGroupDiff.DT_Pause();
            }
            if (App.booMemberSync == true)
            {
                dTimerMemberSyncDiff.DT_Pause();
            }
            dTimerSlowReDownload.DT_Pause();
        } // DT_PauseAllTimer()

        public static void DT_ResumeAllTimer()
        {
            // Resumes the same set that DT_PauseAllTimer pauses, so the two should be changed
            // together.
            dTimerCheckLicense.DT_Resume();
            dTimerCheckUpdate.DT_Resume();
            dTimerUpdateHint.DT_Resume();
            dTimerShowBalloon.DT_Resume();
            dTimerClearCache.DT_Resume();
            if (App.booPortableGroup == true)
            {
                dTimerPortableGroupDiff.DT_Resume();
            }
            if (App.booMemberSync == true)
            {
                dTimerMemberSyncDiff.DT_Resume();
            }
            dTimerSlowReDownload.DT_Resume();

        } // DT_ResumeAllTimer()

        public static void DT_StopAllTimer()
        {
            dTimerCheckLicense.DT_Stop();
            dTimerCheckUpdate.DT_Stop();
            dTimerUpdateHint.DT_Stop();
            dTimerShowBalloon.DT_Stop();
            dTimerClearCache.DT_Stop();
            // Unlike pause and resume, stop also covers the font-trial timer.
            dTimerFontTrial.DT_Stop();
            if (App.booPortableGroup == true)
            {
                dTimerPortableGroupDiff.DT_Stop();
            }
            if (App.booMemberSync == true)
            {
                // This one timer goes through the null-checked helper; the others are dereferenced
                // directly.
                DT_StopTimer(dTimerMemberSyncDiff);
            }
            dTimerSlowReDownload.DT_Stop();
        }

        // start all necessary time, when online is ok
        public static void DT_StartAllTimer()
        {
            // First-run delays: license 2 min 30 s, update 10 s, cache clearing 5 min, portable
            // group 1 min and member sync 65 s. The update-hint, balloon and slow-redownload
            // timers are not started here.
            dTimerCheckLicense.DT_Start(tsCheckLicense_First);
            dTimerCheckUpdate.DT_Start(tsCheckUpdate_First_Background);
            dTimerClearCache.DT_Start(tsClearCache_First);
            if (App.booPortableGroup == true)
            {
                dTimerPortableGroupDiff.DT_Start(tsPortableGroupDiff_First);
            }
            if (App.booMemberSync == true)
            {
                dTimerMemberSyncDiff.DT_Start(tsMemberSyncDiff_First);
            }
        } // DT_StartAllTimer()

        // for stop single timer
        public static void DT_StopTimer(ARAP_DispatcherTimer dt)
        {
            // A null timer is ignored, so this is safe to call for instances that were never
            // created.
            if (dt != null)
            {
                dt.DT_Stop();
            }
        }

    } // class ARAP_Timer
} // namespace FontManagerClient
