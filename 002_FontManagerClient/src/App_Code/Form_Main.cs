/*
 * Reacts to the end of a background job. It reads the result flag `AR_AsyncWork.f_Finished` and
 * the flow mode `AR_AsyncWork.enumFlowMode`, both kept as static state. On failure the process
 * ends. Otherwise the flow mode decides which page is redrawn, which of the check-update or
 * check-license timers is rearmed, and whether the shared `Lock_BgThreadRunning` flag is cleared.
 * Every path that does not exit then resets the flow mode to NONE, restores the cursor and stops
 * the message-box listener timer. The form also has two test buttons that start message-box
 * workers through `doWork`, a recursive layout-highlighting helper and the `Dispose` override.
 */
using System;
using System.Drawing;
using System.Threading;
using System.ServiceModel;
using System.Windows.Forms;

using System.ServiceModel.Web;

using FontManagerClient.App_Code.Engine;
using FontManagerClient.App_Code.Module;

namespace FontManagerClient.App_Code
{
	namespace UI
	{
		/// <summary>
		/// Form_Main 的摘要描述。
		/// </summary>
		public partial class Form_Main : Form, IMessageFilter
		{
            /// <summary>
            /// `Environment.Exit` does not return, so the common tail after the switch is reached
            /// only by the non-exiting branches: every mode except FAILED and CLOSING.
            /// </summary>
            private void EV_MsgBoxTimer_WorkerStopped()
            {
                // A FAILED result overrides the flow mode entirely: no branch runs, and the
                // process exits with code 0 after logging.
                if (AR_AsyncWork.f_Finished == AR_AsyncWork.workerResult.FAILED)
                {
                    AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, 0, "Main: worker error, program terminated");
                    // The tray icon is hidden before exiting so it is removed while the process is
                    // still running.
                    MainForm_NotifyIcon.Visible = false;
                    Environment.Exit(0);
                }
                else
                {
                    // This is only a starting value of 1 ms. Each branch that arms a timer
                    // overwrites it before assigning it to an `Interval`.
                    int intDefaultTimerInterval = 1;

                    // Modes with no case here, such as NONE, skip straight to the common tail.
                    switch (AR_AsyncWork.enumFlowMode)
                    {
                        case AR_AsyncWork.flowMode.INIT:
                            //pass
                            break;
                        case AR_AsyncWork.flowMode.CHECK_UPDATE:
                            // Only the value 1 counts as an update; any other value shows the
                            // not-available note.
                            if (AR_Parameter.f_HasUpdate == 1)
                            {
                                this.PageA_Content2_AppVer_NoteLabel.Text = AR_Parameter.PM_GetStringFromResource("strNewVersionAvailable");
                            }
                            else
                            {
                                this.PageA_Content2_AppVer_NoteLabel.Text= AR_Parameter.PM_GetStringFromResource("strNewVersionNotAvailable");
                            }

                            // The next check time comes from `AR_Math`. The guard below keeps a
                            // near-zero wait from firing the timer almost at once.
                            intDefaultTimerInterval = AR_Math.MA_MillisecondsUntilNextCheckForUpdates();
                            //使其不會小於10秒
                            if (intDefaultTimerInterval < 10 * 1000)
                            {
                                // For example, 4,000 ms left becomes 64,000 ms, so the check runs
                                // about a minute after the target instead of in 4 seconds.
                                intDefaultTimerInterval += 60 * 1000;    //1分鐘
                            }

                            MainForm_CheckUpdateTimer.Interval = intDefaultTimerInterval;

                            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "Main: Set timer: Update in " + MainForm_CheckUpdateTimer.Interval + " ms");
                            // The expected tick is stored as UTC now plus the interval just set,
                            // for `Form_Debug` to read.
                            Form_Debug.dtNextTimerTick_CheckUpdate = DateTime.Now.ToUniversalTime().AddMilliseconds(MainForm_CheckUpdateTimer.Interval);
                            MainForm_CheckUpdateTimer.Enabled = true;
                            break;
                        case AR_AsyncWork.flowMode.START_UPDATER:
                            // The updater mode hands off to another background worker. This
                            // handler still runs its tail and resets the flow mode to NONE right
                            // away.
                            FormMain_BGWorker_ProgramCloseByUpdate.RunWorkerAsync();
                            break;
                        case AR_AsyncWork.flowMode.CHECK_LICENSE:
                            // The displayed data is refreshed first. The license timer is then
                            // rearmed: to the next minute while a trial is in use, so the
                            // countdown text stays current, otherwise to the next day.
                            UI_RefreshDisplayedData();
                            //continue listen
                            if (AR_Parameter.f_HasUsingTrial)
                            {
                                intDefaultTimerInterval = AR_Math.MA_MillisecondsUntilNextMinute();//convert to milliseconds
                            }
                            else
                            {
                                intDefaultTimerInterval = AR_Math.MA_MillisecondsUntilNextDay();//convert to milliseconds
                            }
                            //使其不會小於10秒
                            if (intDefaultTimerInterval < 10 * 1000)
                            {
                                intDefaultTimerInterval += 60 * 1000;    //1分鐘
                            }

                            MainForm_CheckLicenseTimer.Interval = intDefaultTimerInterval;//設定下次check license timer interval

                            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "Main: Set timer: License in " + MainForm_CheckLicenseTimer.Interval + " ms");
                            Form_Debug.dtNextTimerTick_CheckLicense = DateTime.Now.ToUniversalTime().AddMilliseconds(MainForm_CheckLicenseTimer.Interval);
                            MainForm_CheckLicenseTimer.Enabled = true;
                            // The cursor is set to Default here and again in the common tail; only
                            // this branch logs the CheckLicense-specific cursor message.
                            this.Cursor = Cursors.Default;
                            if (AR_Parameter.f_AppShowCursorDetail)
                            {
                                AR_Logger.LG_AddLog("Set Cursor = default by WorkerStopped(CheckLicense)\r\n");
                            }

                            // The CHECK_LICENSE, refresh, delete, apply and search branches clear
                            // `Lock_BgThreadRunning`. The INIT, CHECK_UPDATE and START_UPDATER
                            // branches leave it unchanged.
                            AR_Parameter.Lock_BgThreadRunning = false;
                            break;
                        case AR_AsyncWork.flowMode.ACTIVATE_ITEM_GROUP:
                            UI_RefreshDisplayedData();

                            AR_Parameter.Lock_BgThreadRunning = false;
                            break;
                        case AR_AsyncWork.flowMode.REFRESH:
                            UI_RefreshDisplayedData();

                            AR_Parameter.Lock_BgThreadRunning = false;
                            break;
                        case AR_AsyncWork.flowMode.GROUP_DELETE:
                            UI1_UpdateUiAfterDeleteGroup();

                            AR_Parameter.Lock_BgThreadRunning = false;
                            break;
                        case AR_AsyncWork.flowMode.APPLY_CHANGE:
                            // Row count of the current page. For example, min 20 and max 29 give
                            // 10 rows. i is the row position and also the suffix of the label
                            // names; the row's font is at the page's first index plus i.
                            for (int i = 0; i < (AR_Pagination.intCurrentPageFontIndexMax - AR_Pagination.intCurrentPageFontIndexMin + 1); i++)
                            {
                                // This maps a row on the current filtered page to its position in
                                // the full font list. That position indexes the children of the
                                // XML document's root node.
                                int intFontIndexInFL = AR_FontList.ltFilteredFontList[AR_Pagination.intCurrentPageFontIndexMin + i].intFontIndexInFL;

                                //更換trial using倒數文字
                                if ((AR_FontList.FontAuthMode.TRIAL_USING).Equals(AR_FontList.xdFontListDoc.ChildNodes[0].ChildNodes[intFontIndexInFL].SelectSingleNode(AR_FontList.FONTLIST_NODE_AUTHMODE).InnerText))
                                {
                                    // `Controls.Find` searches nested controls. The first match is
                                    // taken as the detail label for row i, named by the shared
                                    // prefix plus i.
                                    Label tmpLabel = (Label)this.Controls.Find(Form_Main_PageF_Layout.strName_PageF_Content_Item_FontDetail_Label + i, true)[0];
                                    // The expiry text is read by fixed positions: characters 0–3
                                    // are the year, then two characters each for month, day, hour,
                                    // minute and second. A shorter or non-numeric value makes
                                    // `Substring` or `int.Parse` throw.
                                    string strFontExpireDateTime = AR_FontList.xdFontListDoc.ChildNodes[0].ChildNodes[intFontIndexInFL].SelectSingleNode(AR_FontList.FONTLIST_NODE_EXPIREDTIME).InnerText;
                                    int intExpiredTimeYear = int.Parse(strFontExpireDateTime.Substring(0, 4));
                                    int intExpiredTimeMonth = int.Parse(strFontExpireDateTime.Substring(4, 2));
                                    int intExpiredTimeDay = int.Parse(strFontExpireDateTime.Substring(6, 2));
                                    int intExpiredTimeHour = int.Parse(strFontExpireDateTime.Substring(8, 2));
                                    int intExpiredTimeMinute = int.Parse(strFontExpireDateTime.Substring(10, 2));
                                    int intExpiredTimeSecond = int.Parse(strFontExpireDateTime.Substring(12, 2));

                                    DateTime dtTrialUsingEndTime = new DateTime(intExpiredTimeYear, intExpiredTimeMonth, intExpiredTimeDay, intExpiredTimeHour, intExpiredTimeMinute, intExpiredTimeSecond);

                                    // The parsed expiry is compared with the current UTC time, so
                                    // the stored value is treated as UTC.
                                    DateTime dtNowDateTime = DateTime.Now.ToUniversalTime();

                                    TimeSpan dtTimeSpan = dtTrialUsingEndTime.Subtract(dtNowDateTime);
                                    // `TimeSpan.Minutes` is the minutes part only, from 0 to 59.
                                    // For example, 1 hour 5 minutes remaining passes "5" to the
                                    // resource text.
                                    tmpLabel.Text = AR_Parameter.PM_GetStringFromResource("strMsgFontAuthMode_TrialUsing", dtTimeSpan.Minutes.ToString());
                                }
                            }

                            //查看使用選單是否有「試用中」字眼
                            for (int i = 0; i < AR_FontList.xdFontListDoc.ChildNodes[0].ChildNodes.Count; i++)
                            {
                                // This scan covers every font in the list, not just the current
                                // page. The first trial font found rearms the license timer for
                                // the next minute, and the `break` stops the scan. If no font is
                                // in trial, the timer keeps its previous settings.
                                string tmp_strLicenseStatus = AR_FontList.xdFontListDoc.ChildNodes[0].ChildNodes[i].SelectSingleNode(AR_FontList.FONTLIST_NODE_AUTHMODE).InnerText;
                                if ((AR_FontList.FontAuthMode.TRIAL_USING).Equals(tmp_strLicenseStatus))
                                {
                                    intDefaultTimerInterval = AR_Math.MA_MillisecondsUntilNextMinute();
                                    //使其不會小於10秒
                                    if (intDefaultTimerInterval < 10 * 1000)
                                    {
                                        intDefaultTimerInterval += 60 * 1000;    //1分鐘
                                    }

                                    MainForm_CheckLicenseTimer.Interval = intDefaultTimerInterval;

                                    AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "Main: Set timer: License in " + MainForm_CheckLicenseTimer.Interval + " ms");
                                    Form_Debug.dtNextTimerTick_CheckLicense = DateTime.Now.ToUniversalTime().AddMilliseconds(MainForm_CheckLicenseTimer.Interval);
                                    MainForm_CheckLicenseTimer.Enabled = true;

                                    break;
                                }
                            }

                            PageF_Header_ProgressLabel.Text = AR_Parameter.PM_GetStringFromResource("strFliProgressDone");
                            // The label is right-aligned by hand. For example, a panel 800 wide, a
                            // label 120 wide and a right margin of 20 give Left = 660.
                            PageF_Header_ProgressLabel.Left = PageF_Header_Panel.Width - PageF_Header_ProgressLabel.Width - Form_Main.intProgress_AnchorRight;
                            // The bar is filled to 100 and then hidden, leaving the "done" text as
                            // the only progress indication.
                            MainForm_ProgressBar.Value = 100;
                            MainForm_ProgressBar.Visible = false;

                            // The page update runs first, then the calling thread pauses 300 ms,
                            // then the selected fonts are recalculated.
                            UI_SetPageFUpdate();
                            System.Threading.Thread.Sleep(300);
                            AR_AsyncWork.AW_CalculateSelectedFonts();

                            // The label text is set again after the recalculation, and its
                            // position is recomputed with the same right-anchored formula.
                            PageF_Header_ProgressLabel.Text = AR_Parameter.PM_GetStringFromResource("strFliProgressDone");
                            PageF_Header_ProgressLabel.Left = PageF_Header_Panel.Width - PageF_Header_ProgressLabel.Width - Form_Main.intProgress_AnchorRight;
                            PageF_Footer_ApplyButton.Text = AR_Parameter.PM_GetStringFromResource("strApplyButtonOk");
                            PageF_Footer_ApplyButton.ForeColor = AR_Parameter.colorBlack;
                            PageF_Footer_JoinGroupButton.BackColor = AR_Parameter.colorLightGrey;
                            // After applying, the join-group and leave-group buttons are greyed
                            // out and disabled.
                            PageF_Footer_JoinGroupButton.Enabled = false;
                            PageF_Footer_LeaveGroupButton.BackColor = AR_Parameter.colorLightGrey;
                            PageF_Footer_LeaveGroupButton.Enabled = false;

                            AR_Parameter.Lock_BgThreadRunning = false;
                            // `Application.DoEvents` processes pending window messages before the
                            // common tail runs.
                            Application.DoEvents();
                            break;
                        case AR_AsyncWork.flowMode.SEARCH:
                            UI_PageF_Draw(1,true);//因為AR_Pagination.intCurrentPageFontIndexMin有可能已經不再適用
                            // The path label shows the search keyword through a formatted resource
                            // string.
                            PageF_Header_PathLabel.Text = AR_Parameter.PM_GetStringFromResource("PageF_Header_PathLabel_Search", AR_Parameter.strSearchKeyword);

                            AR_Parameter.Lock_BgThreadRunning = false;
                            Application.DoEvents();
                            break;
                        case AR_AsyncWork.flowMode.CLOSING:
                            MainForm_NotifyIcon.Visible = false;
                            // A worker that finishes in CLOSING mode exits with code 1, while the
                            // FAILED path exits with code 0.
                            Environment.Exit(1);//1: Exit when worker done
                            break;
                    }
                }
                // Resetting to NONE means a later completion without a new mode runs no branch.
                AR_AsyncWork.enumFlowMode = AR_AsyncWork.flowMode.NONE;
                this.Cursor = Cursors.Default;

                if (AR_Parameter.f_AppShowCursorDetail)
                {
                    AR_Logger.LG_AddLog("Set Cursor = default by WorkerStopped\r\n");
                }

                // Every completion that does not exit stops the message-box listener timer.
                MainForm_MessageBoxListenerTimer.Enabled = false;
            }

            private void button_Show_MessageBox1_Click(object sender, EventArgs e)
            {
                // A blank line and a banner mark where this event starts in the log.
                AR_Logger.LG_AddLog("\r\n");
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "---------------Event Start: TestButton1 clicked---------------");

                AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "Main: Call worker TestMessageBox1");
                // The worker method is wrapped in a `ThreadStart` and passed to `doWork`.
                doWork(new ThreadStart(AR_AsyncWork.WK_TestMessageBox1));
            }

            private void button_Show_MessageBox2_Click(object sender, EventArgs e)
            {
                AR_Logger.LG_AddLog("\r\n");
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "---------------Event Start: TestButton2 clicked---------------");

                AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "Main: Call worker TestMessageBox2");
                // The only differences from the first test button are the banner text and the
                // worker method.
                doWork(new ThreadStart(AR_AsyncWork.WK_TestMessageBox2));
            }

            //debug
            static void debugMode(Control ct)
            {
                // The walk is recursive and depth-first over the whole control tree. Blue
                // backgrounds are turned LimeGreen, and panels and labels get single-line borders,
                // so the layout bounds become visible. Controls of other types keep their borders.
                if (ct.BackColor == AR_Parameter.colorBlue)
                {
                    ct.BackColor = Color.LimeGreen;
                }

                if (ct is Panel)
                {
                    ((Panel)ct).BorderStyle = BorderStyle.FixedSingle;
                }

                if (ct is Label)
                {
                    ((Label)ct).BorderStyle = BorderStyle.FixedSingle;
                }

                for (int i = 0; i < ct.Controls.Count; i++)
                {
                    // Each child is handled with the same rules before moving on to its next
                    // sibling.
                    debugMode(ct.Controls[i]);
                }
            }

            //改為protected，否則主程式按登出無法清空memory
            /// <summary>
            /// 清空所有使用的memory
            /// </summary>
            /// <param name="disposing">是否要清空</param>
            protected override void Dispose(bool disposing)
            {
                // Only an explicit dispose (disposing true) releases the designer's component
                // container. The base class `Dispose` is called in both cases.
                if (disposing)
                {
                    if (components != null)
                    {
                        components.Dispose();
                    }
                }
                base.Dispose(disposing);
            }
		}//class
	}//namespace
}//namespace
