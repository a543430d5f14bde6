/*
 * Runs background work on a worker thread and polls shared message box and worker state with a
 * timer on the UI thread. doWork stores the arguments in AR_AsyncWork, starts a new thread and
 * enables the listener timer, but refuses while a message box is showing. Each tick turns the
 * timer off and dispatches on the message box status. The running, asynchronous asking and timeout
 * handlers turn it back on, while the asking handler leaves it off once the message is up. The
 * running handler shows download progress for the apply change flow, and an unknown status logs an
 * error, hides the tray icon and exits.
 */
using System;
using System.Windows.Forms;
using System.Threading;

using FontManagerClient.App_Code.Engine;
using FontManagerClient.App_Code.Module;
using FontManagerClient.App_Code.Lib;
using FontManagerClient.App_Code.UI;
using System.Drawing.Drawing2D;

namespace FontManagerClient.App_Code.UI
{
    public partial class Form_Main : Form
    {
        /* ================================ 1. Methods ================================ */
        public void doWork(ThreadStart ts)
        {
            // An empty array rather than null is passed, so this overload never leaves the shared
            // argument field null.
            doWork(ts, new string[] { });
        }
        public void doWork(ThreadStart ts, string[] strArrArgs)
        {
            // The wait cursor is set before the check, so the refusal branch has to put it back.
            this.Cursor = Cursors.WaitCursor;
            if (AR_Parameter.f_AppShowCursorDetail)
            {
                AR_Logger.LG_AddLog("Set Cursor = wait by doWork\r\n");
            }
            if (!AR_MessageBox.f_messageBoxShowed)
            {
                // Arguments and the launcher flag are assigned before Start so the new thread can
                // read them; each call replaces the stored thread reference.
                AR_AsyncWork.strArrArgs = strArrArgs;
                AR_AsyncWork.f_BgThreadCalledByLauncher = false;
                AR_AsyncWork.threadWorker = new Thread(ts);
                AR_AsyncWork.threadWorker.Start();
                // Polling starts only after the worker is running, so the first tick already has a
                // thread to check.
                this.MainForm_MessageBoxListenerTimer.Enabled = true;
            }
            else
            {
                // No thread is started here; the cursor is restored and a warning logged instead.
                this.Cursor = Cursors.Default;
                if (AR_Parameter.f_AppShowCursorDetail)
                {
                    AR_Logger.LG_AddLog("Set Cursor = default by doWork error\r\n");
                }
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.WARNI, AR_Logger.intSpaceLib, "UI: Threading failed. MessageBox has being occupied.");
            }
        }

        private void MainForm_MsgBoxTimer_Tick(object sender, EventArgs e)
        {
            // Disabling on entry stops further ticks from running this handler again while it is
            // busy, including during the Application.DoEvents call in the running handler.
            this.MainForm_MessageBoxListenerTimer.Enabled = false;

            // Get Status from AR_MessageBox
            // STATUS_EMPTY, STATUS_ASKING, STATUS_ASKING_ASYNC, STATUS_TIMEOUT
            switch (AR_MessageBox.enumMessageStatus)
            {
                // Do Message Listening by StatusTimer - When MessageBox Empty
                case AR_MessageBox.MsgBoxStatus.STATUS_EMPTY:
                    // A null thread counts as running, so the stopped handler runs only once a
                    // thread exists and has finished.
                    if (AR_AsyncWork.threadWorker == null || AR_AsyncWork.threadWorker.IsAlive)
                    {
                        EV_MsgBoxTimer_WorkerRunning();
                    }
                    else
                    {
                        EV_MsgBoxTimer_WorkerStopped();
                    }
                    break;

                // Do Message Listening by StatusTimer - When MessageBox Occupied
                case AR_MessageBox.MsgBoxStatus.STATUS_ASKING:
                    EV_MsgBoxTimer_WorkerAsking();
                    break;

                // Do Message Listening by StatusTimer - When MessageBox Running Async
                case AR_MessageBox.MsgBoxStatus.STATUS_ASKING_ASYNC:
                    EV_MsgBoxTimer_WorkerAskingAsync();
                    break;

                // Do Message Listening by StatusTimer - When MessageBox Timeout
                case AR_MessageBox.MsgBoxStatus.STATUS_TIMEOUT:
                    EV_MsgBoxTimer_WorkerTimeOut();
                    break;

                default:
                    AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, 0, "Main: MessageBox status error");
                    this.MainForm_NotifyIcon.Visible = false;
                    // Exit code 1 ends the whole process; the tray icon is hidden first so it does
                    // not remain in the notification area.
                    Environment.Exit(1);
                    break;
            }
        }
        private void EV_MsgBoxTimer_WorkerRunning()
        {
            String strDownloadSize;
            String strTotalSize;

            // Only the apply change flow updates the screen; every other flow just falls through
            // to re-enabling the timer.
            AR_AsyncWork.flowMode enumMode = AR_AsyncWork.enumFlowMode;
            switch (enumMode)
            {
                case AR_AsyncWork.flowMode.APPLY_CHANGE:
                    this.Cursor = Cursors.Default;
                    if (AR_Parameter.f_AppShowCursorDetail)
                    {
                        AR_Logger.LG_AddLog("Set Cursor = default by WorkerRunning\r\n");
                    }
                    // With nothing downloaded yet, the progress is 0 and the text shows the
                    // connecting string instead of sizes.
                    if (AR_Downloader.longDownloadSize == 0)
                    {
                        AR_AsyncWork.longProgress = 0;
                        AR_AsyncWork.strProgress = AR_Parameter.PM_GetStringFromResource("strFliProgressConnecting");
                    }
                    else
                    {
                        strDownloadSize = AR_Math.MA_TransFileSizeToReadableStr(AR_Downloader.longDownloadSize);
                        strTotalSize = AR_Math.MA_TransFileSizeToReadableStr(AR_Downloader.longTotalSize);
                        // Percentage by integer division, clamped to 0 to 100: 3,500,000 of
                        // 10,000,000 bytes gives 35.
                        AR_AsyncWork.longProgress = Math.Max(0, Math.Min(100, (AR_Downloader.longDownloadSize * 100) / AR_Downloader.longTotalSize));
                        AR_AsyncWork.strProgress = AR_Parameter.PM_GetStringFromResource("strFliProgressLoading", AR_AsyncWork.AW_CalculateSelectedFonts().ToString()) + strDownloadSize + " / " + strTotalSize;
                    }

                    this.PageF_Footer_ApplyButton.ForeColor = AR_Parameter.colorBlack;
                    this.PageF_Header_ProgressLabel.Text = AR_AsyncWork.strProgress;
                    // The label is right-aligned inside the header using its width after the new
                    // text has been set.
                    this.PageF_Header_ProgressLabel.Left = this.PageF_Header_Panel.Width - this.PageF_Header_ProgressLabel.Width - intProgress_AnchorRight;
                    this.PageF_Header_ProgressLabel.Visible = true;
                    // The clamp above keeps this cast within 0 to 100.
                    this.MainForm_ProgressBar.Value = (int)AR_AsyncWork.longProgress;
                    this.MainForm_ProgressBar.Visible = true;

                    UI_SetPageFUpdate();

                    // Lets pending window messages run so the new text and progress paint while
                    // the timer is still off.
                    Application.DoEvents();
                    break;
            }
            // Polling resumes for every flow mode after the running handler finishes.
            this.MainForm_MessageBoxListenerTimer.Enabled = true;
        }

        private void EV_MsgBoxTimer_WorkerAsking()
        {
            this.Cursor = Cursors.Default;
            if (AR_Parameter.f_AppShowCursorDetail)
            {
                AR_Logger.LG_AddLog("Set Cursor = default by WorkerAsking\r\n");
            }
            // The shown flag keeps the same question from being displayed again on later ticks.
            if (!AR_MessageBox.f_messageBoxShowed)
            {
                UI1_ShowMessage(
                    AR_MessageBox.enumMode,
                    AR_MessageBox.enumIcon,
                    AR_MessageBox.enumButtonSet,
                    AR_MessageBox.strMessageTitle,
                    AR_MessageBox.strMessageText,
                    false
                );
            }
            // Unlike the other handlers, polling stays off once a synchronous question is on
            // screen.
            this.MainForm_MessageBoxListenerTimer.Enabled = false;
        }

        private void EV_MsgBoxTimer_WorkerAskingAsync()
        {
            this.Cursor = Cursors.Default;
            if (AR_Parameter.f_AppShowCursorDetail)
            {
                AR_Logger.LG_AddLog("Set Cursor = default by WorkerAskingAsync\r\n");
            }
            if (!AR_MessageBox.f_messageBoxShowed)
            {
                UI1_ShowMessage(
                    AR_MessageBox.enumMode,
                    AR_MessageBox.enumIcon,
                    AR_MessageBox.enumButtonSet,
                    AR_MessageBox.strMessageTitle,
                    AR_MessageBox.strMessageText,
                    false
                );
            }
            // For an asynchronous question polling continues while the message is showing.
            this.MainForm_MessageBoxListenerTimer.Enabled = true;
        }

        private void EV_MsgBoxTimer_WorkerTimeOut()
        {
            // Only a message that is actually showing is hidden; status and result are then reset
            // so the next tick takes the empty path and checks the worker again.
            if (AR_MessageBox.f_messageBoxShowed)
            {
                UI1_HideMessage();
            }
            AR_MessageBox.enumMessageStatus = AR_MessageBox.MsgBoxStatus.STATUS_EMPTY;
            AR_MessageBox.enumMessageResult = AR_MessageBox.MsgBoxResult.RESULT_NONE;
            this.MainForm_MessageBoxListenerTimer.Enabled = true;
        }
    }
}
