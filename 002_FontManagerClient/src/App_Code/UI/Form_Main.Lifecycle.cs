/*
 * Partial class of the main window that runs its lifecycle. It shows the launcher dialog and,
 * depending on how it ends, either fills the UI from user config and starts the license and update
 * timers, or shows a login, update or error message. It also redraws pages and the side list,
 * handles window resize and splitter drags, and blocks until the shared background thread ends. It
 * starts the external updater and performs the account login. Background work is gated by the
 * shared AR_Parameter.Lock_BgThreadRunning flag, and several steps read static state held in
 * AR_AsyncWork, AR_UserConfig and AR_Pagination.
 */
namespace FontManagerClient.App_Code.UI
{
    using FontManagerClient.App_Code.Engine;
    using FontManagerClient.App_Code.Lib;
    using FontManagerClient.App_Code.Module;
    using FontManagerClient.Properties;
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.IO;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using System.Windows.Forms;

    public partial class Form_Main : Form, IMessageFilter
    {
        /// <summary>
        /// Runs the launcher modally and acts on its result, then always returns 0. The milestone
        /// is stored before ShowDialog because the launcher runs while the dialog is open and this
        /// is the only value handed to it here. The switch runs only after the dialog closes.
        /// </summary>
        private int UI_CallLauncher(int intFlowMileStone)
        {
            AR_AsyncWork.intFlowMileStone = intFlowMileStone;
            this.formLauncher.ShowDialog();
            switch (this.formLauncher.enumLauncherResult)
            {
                // Only the success path builds the main UI and starts the periodic timers; every
                // other result leaves the form uninitialised and shows a message instead.
                case Form_Launcher.launchResult.FINISHED:
                    AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "Main: Set displayed Main UI");
                    UI_InitDisplayedData();
                    this.Header_TitleLabel.Focus();
                    AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "Main: Form is ready");
                    // 0x2710 is 10000 ms and 0xea60 is 60000 ms. A first tick closer than 10
                    // seconds is pushed one minute later. For example, a returned delay of 4000
                    // becomes 64000, while 25000 is kept.
                    int num = AR_Math.MA_MillisecondsUntilNextMinute();
                    if (num < 0x2710)
                    {
                        num += 0xea60;
                    }
                    this.MainForm_CheckLicenseTimer.Interval = num;
                    AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "Main: Set timer: License in " + this.MainForm_CheckLicenseTimer.Interval + " ms");
                    // The expected tick time is stored in UTC on the debug form so it can be
                    // compared with timer behaviour; it is computed from the interval just set,
                    // not read back from the timer.
                    Form_Debug.dtNextTimerTick_CheckLicense = DateTime.Now.ToUniversalTime().AddMilliseconds((double)this.MainForm_CheckLicenseTimer.Interval);
                    this.MainForm_CheckLicenseTimer.Start();
                    // Same 10-second floor and one-minute push as the license timer, applied to
                    // the delay until the next update check.
                    int num2 = AR_Math.MA_MillisecondsUntilNextCheckForUpdates();
                    if (num2 < 0x2710)
                    {
                        num2 += 0xea60;
                    }
                    this.MainForm_CheckUpdateTimer.Interval = num2;
                    AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "Main: Set timer: Update in " + this.MainForm_CheckUpdateTimer.Interval + " ms");
                    Form_Debug.dtNextTimerTick_CheckUpdate = DateTime.Now.ToUniversalTime().AddMilliseconds((double)this.MainForm_CheckUpdateTimer.Interval);
                    this.MainForm_CheckUpdateTimer.Start();
                    break;

                case Form_Launcher.launchResult.LOGIN:
                    UI1_ShowMessage(AR_MessageBox.MsgBoxMode.MODE_LOGIN, AR_MessageBox.MsgBoxIcon.ICON_NONE, AR_MessageBox.MsgBoxButtonSet.BUTTONSET_LOGIN, AR_Parameter.PM_GetStringFromResource("strMsgLogIn_Title"), strUiMessageLogIn, true);
                    break;

                case Form_Launcher.launchResult.RELOGIN:
                    UI1_ShowMessage(AR_MessageBox.MsgBoxMode.MODE_RELOGIN, AR_MessageBox.MsgBoxIcon.ICON_NONE, AR_MessageBox.MsgBoxButtonSet.BUTTONSET_RETRY, AR_Parameter.PM_GetStringFromResource("strMsgReLogIn_Title"), AR_Parameter.PM_GetStringFromResource("strMsgReLogIn_Content"), true);
                    break;

                case Form_Launcher.launchResult.UPDATE:
                    // The message body comes from AR_Parameter.strUpdateInfo rather than a
                    // resource string, so it must already be filled by the time the launcher
                    // reports UPDATE.
                    UI1_ShowMessage(AR_MessageBox.MsgBoxMode.MODE_UPDATE, AR_MessageBox.MsgBoxIcon.ICON_NONE, AR_MessageBox.MsgBoxButtonSet.BUTTONSET_OK_LATER, AR_Parameter.PM_GetStringFromResource("strMsgUpdate_Title"), AR_Parameter.strUpdateInfo, true);
                    break;

                case Form_Launcher.launchResult.ERROR_OWD_EXPIRED:
                    UI1_ShowMessage(AR_MessageBox.MsgBoxMode.MODE_MESSAGE, AR_MessageBox.MsgBoxIcon.ICON_ERROR, AR_MessageBox.MsgBoxButtonSet.BUTTONSET_OK, string.Empty, AR_Parameter.PM_GetStringFromResource("strMsgLogIn_ErrOWD"), true);
                    break;

                case Form_Launcher.launchResult.ERROR_LCD_EXPIRED:
                    UI1_ShowMessage(AR_MessageBox.MsgBoxMode.MODE_MESSAGE, AR_MessageBox.MsgBoxIcon.ICON_ERROR, AR_MessageBox.MsgBoxButtonSet.BUTTONSET_OK, string.Empty, AR_Parameter.PM_GetStringFromResource("strMsgLogIn_ErrLCD"), true);
                    break;

                // The four list-loading failures share one message, so the user cannot tell which
                // list failed; only the launcher result itself distinguishes them.
                case Form_Launcher.launchResult.ERROR_ORDERLIST:
                case Form_Launcher.launchResult.ERROR_FONTLIST:
                case Form_Launcher.launchResult.ERROR_GROUPLIST:
                case Form_Launcher.launchResult.ERROR_NEWSLIST:
                    UI1_ShowMessage(AR_MessageBox.MsgBoxMode.MODE_MESSAGE, AR_MessageBox.MsgBoxIcon.ICON_ERROR, AR_MessageBox.MsgBoxButtonSet.BUTTONSET_OK, string.Empty, AR_Parameter.PM_GetStringFromResource("strMsgLogIn_ErrLists"), true);
                    break;

                case Form_Launcher.launchResult.ERROR_CACHE:
                case Form_Launcher.launchResult.ERROR_PREVIEW:
                case Form_Launcher.launchResult.ERROR_LOAD_FONT:
                    UI1_ShowMessage(AR_MessageBox.MsgBoxMode.MODE_MESSAGE, AR_MessageBox.MsgBoxIcon.ICON_ERROR, AR_MessageBox.MsgBoxButtonSet.BUTTONSET_OK, string.Empty, AR_Parameter.PM_GetStringFromResource("strMsgLogIn_ErrFonts"), true);
                    break;

                // Any result not listed above, including values added to the enum later, falls
                // back to the generic login error.
                default:
                    UI1_ShowMessage(AR_MessageBox.MsgBoxMode.MODE_MESSAGE, AR_MessageBox.MsgBoxIcon.ICON_ERROR, AR_MessageBox.MsgBoxButtonSet.BUTTONSET_OK, string.Empty, AR_Parameter.PM_GetStringFromResource("strMsgLogIn_Err"), true);
                    break;
            }
            return 0;
        }

        /// <summary>
        /// First full population of the UI after a successful launch. It copies user config into
        /// the settings page, redraws all pages, clears the mask and marks the form ready.
        /// UI_RefreshDisplayedData repeats only the page-drawing part.
        /// </summary>
        private void UI_InitDisplayedData()
        {
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "Main: Initialize displayed data: Start");
            // Combo index mapping: 1 for the zh-TW constant, 2 for zh-CN, and 0 for anything else,
            // including a null or unknown language value. The item order in the combo box must
            // match these indices.
            if (AR_Parameter.LANGUAGE_ZHTW.Equals(AR_UserConfig.strLanguage))
            {
                this.PageC_Content_Language_ValueComboBox.SelectedIndex = 1;
            }
            else if (AR_Parameter.LANGUAGE_ZHCN.Equals(AR_UserConfig.strLanguage))
            {
                this.PageC_Content_Language_ValueComboBox.SelectedIndex = 2;
            }
            else
            {
                this.PageC_Content_Language_ValueComboBox.SelectedIndex = 0;
            }
            this.PageC_Content_CleanCache_Value2DaysTextBox.Text = AR_UserConfig.intAutoCleanCacheDays.ToString();
            // Each on/off option is shown as a button that is blue with white text when on and
            // white with black text when off. The related detail labels and day text boxes are
            // visible only while the option is on.
            this.PageC_Content_CleanCache_Value2Button.BackColor = AR_UserConfig.booAutoCleanCache ? AR_Parameter.colorBlue : AR_Parameter.colorWhite;
            this.PageC_Content_CleanCache_Value2Button.ForeColor = AR_UserConfig.booAutoCleanCache ? AR_Parameter.colorWhite : AR_Parameter.colorBlack;
            this.PageC_Content_CleanCache_Value2Detail1Label.Visible = AR_UserConfig.booAutoCleanCache;
            this.PageC_Content_CleanCache_Value2DaysTextBox.Visible = AR_UserConfig.booAutoCleanCache;
            this.PageC_Content_CleanCache_Value2Detail2Label.Visible = AR_UserConfig.booAutoCleanCache;
            this.PageC_Content_ExpirationNotify_ValueDaysTextBox.Text = AR_UserConfig.intExpirationNotifyDays.ToString();
            this.PageC_Content_ExpirationNotify_ValueButton.BackColor = AR_UserConfig.booExpirationNotify ? AR_Parameter.colorBlue : AR_Parameter.colorWhite;
            this.PageC_Content_ExpirationNotify_ValueButton.ForeColor = AR_UserConfig.booExpirationNotify ? AR_Parameter.colorWhite : AR_Parameter.colorBlack;
            this.PageC_Content_ExpirationNotify_ValueDetail1Label.Visible = AR_UserConfig.booExpirationNotify;
            this.PageC_Content_ExpirationNotify_ValueDaysTextBox.Visible = AR_UserConfig.booExpirationNotify;
            this.PageC_Content_ExpirationNotify_ValueDetail2Label.Visible = AR_UserConfig.booExpirationNotify;
            this.PageC_Content_UpdateNotify_ValueButton.BackColor = AR_UserConfig.booUpdateNotify ? AR_Parameter.colorBlue : AR_Parameter.colorWhite;
            this.PageC_Content_UpdateNotify_ValueButton.ForeColor = AR_UserConfig.booUpdateNotify ? AR_Parameter.colorWhite : AR_Parameter.colorBlack;
            this.PageC_Content_UseSystemProxy_ValueButton.BackColor = AR_UserConfig.booUseSystemProxy ? AR_Parameter.colorBlue : AR_Parameter.colorWhite;
            this.PageC_Content_UseSystemProxy_ValueButton.ForeColor = AR_UserConfig.booUseSystemProxy ? AR_Parameter.colorWhite : AR_Parameter.colorBlack;
            this.PageC_Content_ShowFullFonts_ValueButton.BackColor = AR_UserConfig.booShowFullFonts ? AR_Parameter.colorBlue : AR_Parameter.colorWhite;
            this.PageC_Content_ShowFullFonts_ValueButton.ForeColor = AR_UserConfig.booShowFullFonts ? AR_Parameter.colorWhite : AR_Parameter.colorBlack;
            this.PageC_Content_StartUp_ValueButton.BackColor = AR_UserConfig.booStartOnStartUp ? AR_Parameter.colorBlue : AR_Parameter.colorWhite;
            this.PageC_Content_StartUp_ValueButton.ForeColor = AR_UserConfig.booStartOnStartUp ? AR_Parameter.colorWhite : AR_Parameter.colorBlack;
            // UI parameters are initialised before any page is drawn, since the draw calls that
            // follow run after it.
            UI1_InitUiParameters();
            UI_PageO_Draw();
            UI_PageN_Draw();
            UI_Side_Draw(string.Empty);
            // Selection is cleared before the list is filtered to all available fonts, and page F
            // is then drawn from page 1 with the full-redraw flag set.
            UI1_ClearFontListSelection();
            UI1_SetFilteredFontList(AR_FontList.FontListFilterOption.ALL_AVAILABLE);
            UI_PageF_Draw(1, true);
            UI_PageS_Draw();
            // Reads the first side item's name and strips the item-panel prefix to get its suffix.
            // It then finds the matching name label by prefix plus suffix, e.g. prefix + "3" gives
            // "3" and the label named label-prefix + "3". This throws if the side panel has no
            // items or the label is missing.
            string str = this.Side_Content1_Panel.Controls[0].Name.Substring(AR_Parameter.strName_Side_Content1_Item_Panel.Length);
            this.PageF_Header_PathLabel.Text = this.Side_Content1_Panel.Controls[0].Controls[AR_Parameter.strName_Side_Content1_Item_NameLabel + str].Text;
            // Hiding the mask and recolouring the frame pieces to the background colour happen
            // only after all drawing is done. f_FormReady is set last so anything that checks it
            // sees a fully built form.
            this.MsgBox_MaskPanel.Visible = false;
            this.Frame_CornorSEPanel.BackColor = AR_Parameter.colorBG;
            this.Frame_CornorSWPanel.BackColor = AR_Parameter.colorBG;
            this.Frame_BorderWa2Panel.BackColor = AR_Parameter.colorBG;
            this.Frame_BorderSaPanel.BackColor = AR_Parameter.colorBG;
            this.Frame_BorderEa2Panel.BackColor = AR_Parameter.colorBG;
            this.f_FormReady = true;
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "Main: Initialize displayed data: Done");
            if (AR_Parameter.f_AppShowUiBoundaries)
            {
                debugMode(this);
            }
        }

        /// <summary>
        /// Redraws pages and the side list from current data without touching settings controls, UI
        /// parameters, the mask, frame colours or f_FormReady. It relies on UI_InitDisplayedData
        /// having run once.
        /// </summary>
        private void UI_RefreshDisplayedData()
        {
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "Main: Refresh displayed data: Start");
            UI_PageO_Draw();
            UI_PageN_Draw();
            UI_Side_Draw(string.Empty);
            UI1_ClearFontListSelection();
            UI1_SetFilteredFontList(AR_FontList.FontListFilterOption.ALL_AVAILABLE);
            UI_PageF_Draw(1, true);
            UI_PageS_Draw();
            // Same first-item lookup as during initialisation; it throws if the side panel is
            // empty after UI_Side_Draw.
            string str = this.Side_Content1_Panel.Controls[0].Name.Substring(AR_Parameter.strName_Side_Content1_Item_Panel.Length);
            this.PageF_Header_PathLabel.Text = this.Side_Content1_Panel.Controls[0].Controls[AR_Parameter.strName_Side_Content1_Item_NameLabel + str].Text;
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "Main: Refresh displayed data: Done");
            if (AR_Parameter.f_AppShowUiBoundaries)
            {
                debugMode(this);
            }
        }

        private void UI_ResetUiParameters()
        {
            UI1_InitUiParameters();
        }

        /// <summary>
        /// Brings the window above others without leaving it permanently on top. It is made fully
        /// transparent first so the restore and TopMost toggle are not seen. TopMost is held for
        /// 100 ms, blocking the calling thread, then cleared, and the window is made visible again.
        /// </summary>
        private void UI_BringWindowToFront()
        {
            base.Opacity = 0.0;
            if (base.WindowState == FormWindowState.Minimized)
            {
                base.WindowState = FormWindowState.Normal;
            }
            base.Show();
            base.TopMost = true;
            Thread.Sleep(100);
            base.TopMost = false;
            base.Opacity = 1.0;
        }

        /// <summary>
        /// Puts every top-bar page button, including the unread badge, back to its _0 image; no
        /// button is left in a selected look.
        /// </summary>
        private void UI1_ResetHeaderTopBar()
        {
            this.Header_TopBar_PageNButtonPanel.BackgroundImage = Resources.TopBar_NewsListPage_0;
            this.Header_TopBar_PageNButtonPanel_UnreadPanel.BackgroundImage = Resources.TopBar_NewsListPage_Unread_0;
            this.Header_TopBar_PageAButtonPanel.BackgroundImage = Resources.TopBar_AboutPage_0;
            this.Header_TopBar_PageCButtonPanel.BackgroundImage = Resources.TopBar_ConfigPage_0;
            this.Header_TopBar_PageOButtonPanel.BackgroundImage = Resources.TopBar_OrderListPage_0;
        }

        /// <summary>
        /// Re-applies the rounded window shape, then lays out content and the message box for the
        /// new size. The self-test box is resized only while f_SelfTestStatus is positive; Update
        /// then forces an immediate repaint.
        /// </summary>
        private void UI_ResizeForm()
        {
            AR_RoundCorner.RC_SetRoundCornerForm(this);
            UI1_ResizeContent();
            UI2_ResizeMsgBox();
            if (this.f_SelfTestStatus > 0)
            {
                this.UI_MsgBoxST_Resize();
            }
            base.Update();
        }

        /// <summary>
        /// Sets the side panel width from the current mouse position during a splitter drag.
        /// ptMouseDownTmp.X keeps the grab offset within the splitter so the splitter does not
        /// jump. For example, mouse X 500, form Left 100, left border 5 and offset 3 give 392,
        /// which is then clamped into the min..max range.
        /// </summary>
        private void UI_MoveSplitter()
        {
            intSide_Width = Control.MousePosition.X - base.Left - intBorderWa_Width - this.ptMouseDownTmp.X;
            if (intSide_Width < intSide_WidthMin)
            {
                intSide_Width = intSide_WidthMin;
            }
            else if (intSide_Width > intSide_WidthMax)
            {
                intSide_Width = intSide_WidthMax;
            }
            // The splitter is placed right after the side panel, then content is laid out to fill
            // the remaining width.
            this.Side_Panel.Width = intSide_Width;
            this.Frame_SplitterPanel.Left = intBorderWa_Width + intSide_Width;
            UI1_ResizeContent();
            base.Update();
        }

        /// <summary>
        /// Raises the shared closing flag and then waits until the worker thread is no longer
        /// alive, polling every 100 ms on the calling thread with no time limit. Only code that
        /// reads the flag can make the worker end sooner.
        /// </summary>
        private void UI_WaitForAllThreadStopByForce()
        {
            if (AR_AsyncWork.threadWorker != null)
            {
                AR_Parameter.f_FormClosing = true;
                while (AR_AsyncWork.threadWorker.IsAlive)
                {
                    Thread.Sleep(100);
                }
            }
        }

        /// <summary>
        /// Waits like the forcing variant but leaves the closing flag untouched, so the worker runs
        /// to its own end; nothing happens when no worker has been created.
        /// </summary>
        private void UI_WaitForAllThreadStop()
        {
            if (AR_AsyncWork.threadWorker != null)
            {
                while (AR_AsyncWork.threadWorker.IsAlive)
                {
                    Thread.Sleep(100);
                }
            }
        }

        /// <summary>
        /// Makes sure the updater on disk meets the minimum version, downloading a replacement if
        /// not, then launches it. Returns 0 once the process starts and -1 on any failure along the
        /// way.
        /// </summary>
        private int UI_StartUpdater()
        {
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 1, "Start updater: Start");
            string s = string.Empty;
            // num stays 0 when the updater file is missing or its version cannot be read, so any
            // positive minimum version forces a download.
            int num = 0;
            if (File.Exists(AR_Path.strUpdaterFilePath))
            {
                try
                {
                    s = FileVersionInfo.GetVersionInfo(AR_Path.strUpdaterFilePath).FileVersion.ToString();
                    num = AR_Math.MA_Str2intForVersionNumber(s);
                    AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 1, "Start updater: Current updater version = " + s);
                }
                catch (Exception exception)
                {
                    num = 0;
                    AR_Logger.LG_AddLog(AR_Logger.LogLevel.WARNI, 1, "Start updater: Failed to get updater version: " + exception.Message);
                }
            }
            int num2 = 0;
            try
            {
                num2 = AR_Math.MA_Str2intForVersionNumber(AR_Parameter.strUpdaterVersionMin);
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 1, "Start updater: Minimum support updater version = " + AR_Parameter.strUpdaterVersionMin);
            }
            catch (Exception exception2)
            {
                num = 0;
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.WARNI, 1, "Start updater: Failed to get updater minimum support version: " + exception2.Message);
            }
            // The new updater is downloaded to the temporary path first and only replaces the
            // existing file after the download produced a file. A failed download therefore leaves
            // the old updater in place.
            if (num < num2)
            {
                try
                {
                    if (File.Exists(AR_Path.strUpdaterFilePathTmp))
                    {
                        File.Delete(AR_Path.strUpdaterFilePathTmp);
                    }
                }
                catch (Exception exception3)
                {
                    AR_Logger.LG_AddLog(AR_Logger.LogLevel.WARNI, 1, "Start updater: Failed to delete old tmp updater: " + exception3.Message);
                    return -1;
                }
                // The size is fetched first and passed to the download call; success is judged
                // only by whether the temporary file exists afterwards.
                int size = AR_Downloader.DL_GetFileSize(AR_Path.strUpdaterUrl);
                AR_Downloader.DL_GetFile(AR_Path.strUpdaterUrl, AR_Path.strUpdaterFilePathTmp, size, false);
                if (File.Exists(AR_Path.strUpdaterFilePathTmp))
                {
                    AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 1, "Start updater: Download new updater ok");
                    try
                    {
                        // The old file is deleted before the move because File.Move fails when the
                        // destination already exists.
                        if (File.Exists(AR_Path.strUpdaterFilePath))
                        {
                            File.Delete(AR_Path.strUpdaterFilePath);
                        }
                        File.Move(AR_Path.strUpdaterFilePathTmp, AR_Path.strUpdaterFilePath);
                        AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 1, "Start updater: Updater ready");
                    }
                    catch (Exception exception4)
                    {
                        AR_Logger.LG_AddLog(AR_Logger.LogLevel.WARNI, 1, "Start updater: Failed to delete old updater and rename new updater: " + exception4.Message);
                        return -1;
                    }
                }
                else
                {
                    AR_MessageBox.ActivateMessageBoxError("strMsgUpdate_ErrGetUpdater");
                    AR_Logger.LG_AddLog(AR_Logger.LogLevel.WARNI, 0, "Start updater: Failed to download new updater");
                    return -1;
                }
            }
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "Start updater: Run updater");
            try
            {
                Process process = new Process();
                process.StartInfo.FileName = AR_Path.strUpdaterFilePath;
                // The updater receives three space-separated arguments: the update-pack web API
                // address, client= with the app version, and language= with the user's language.
                process.StartInfo.Arguments = AR_Path.strWebApiDomainN + "/" + AR_WebApiConnector.APIADDR_UPDATEPACK + " client=" + AR_Parameter.strAppVersion + " language=" + AR_UserConfig.strLanguage;
                process.Start();
            }
            catch (Exception exception5)
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, 0, "Start updater: Failed, exception = " + exception5.Message);
                return -1;
            }
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "Start updater: Updater running");
            return 0;
        }

        private void UI_CloseProgram()
        {
            AR_Logger.LG_AddLog("\r\n");
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "---------------Event Start: toolStrip_Bye clicked---------------");
            this.MainForm_NotifyIcon.Visible = false;
            if (AR_MessageBox.f_messageBoxShowed)
            {
                UI1_HideMessage();
                AR_MessageBox.enumMessageStatus = AR_MessageBox.MsgBoxStatus.STATUS_EMPTY;
                AR_MessageBox.enumMessageResult = AR_MessageBox.MsgBoxResult.RESULT_NONE;
            }
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "Main: Call worker UnloadFontWhenClosing");
            this.FormMain_BGWorker_ProgramClose.RunWorkerAsync();
        }

        /// <summary>
        /// Logs in with the email and password typed into the message box. Returns 0 after the
        /// server accepts the install and the user info is saved, or -1 with strErrorMsg set to a
        /// localised message.
        /// </summary>
        private int UI_LogIn()
        {
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 2, "Log in: Start");
            int num = 0;
            AR_MessageBox.strMessageMemberEm = this.MsgBox_MemberEm_ValueTextBox.Text;
            AR_MessageBox.strMessageMemberPw = this.MsgBox_MemberPw_ValueTextBox.Text;
            // In skip-all mode the typed values are replaced by fixed test credentials before the
            // empty check.
            if (AR_Parameter.f_AppSkipAll)
            {
                AR_MessageBox.strMessageMemberEm = "test@fontvendor.example";
                AR_MessageBox.strMessageMemberPw = "test";
            }
            if (!string.IsNullOrEmpty(AR_MessageBox.strMessageMemberEm) && !string.IsNullOrEmpty(AR_MessageBox.strMessageMemberPw))
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 2, "Log in: Send message to server");
                try
                {
                    // The credentials are copied into AR_UserInfo before the web call, which reads
                    // no arguments here, so they are in place when the request is made.
                    AR_UserInfo.strMemberEm = AR_MessageBox.strMessageMemberEm;
                    AR_UserInfo.strMemberPw = AR_MessageBox.strMessageMemberPw;
                    int num2 = AR_WebApiConnector.WA_NewInstallation();
                    string str = AR_Parameter.strWebApiResult_NewInstallation;
                    if (num2 >= 0)
                    {
                        AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 2, "Log in: Access granted");
                        // The result is expected as "memberId,deviceKey". A result with fewer than
                        // two comma-separated fields throws here and is caught below, where it is
                        // reported as a network error.
                        string[] strArray = str.Split(new char[] { ',' });
                        AR_UserInfo.strMemberId = strArray[0];
                        AR_UserInfo.strDeviceKey = strArray[1];
                        // Both the one-way date and the last connection date are set to today's
                        // UTC date in yyyyMMdd form, e.g. 20240105, and are persisted together
                        // with the new ids.
                        string str2 = DateTime.Now.ToUniversalTime().ToString("yyyyMMdd");
                        AR_UserInfo.strOneWayDate = str2;
                        AR_UserInfo.strLastConnectionDate = str2;
                        AR_AsyncWork.AW_SaveUserInfo();
                        return 0;
                    }
                    // Each known server failure code is mapped to a localised message;
                    // DEVICE_LOGOUT reuses the device-disabled text, and any unlisted code gets
                    // the database error text.
                    if (num2 == AR_WebApiConnector.RETURNCODE_FAILED_DB_CONNECTION)
                    {
                        strErrorMsg = AR_Parameter.PM_GetStringFromResource("strMsgGeneral_ErrNetwork");
                    }
                    else if (num2 == AR_WebApiConnector.RETURNCODE_FAILED_DATA_ERROR)
                    {
                        strErrorMsg = AR_Parameter.PM_GetStringFromResource("strMsgLogIn_ErrIdPwEmpty");
                    }
                    else if (num2 == AR_WebApiConnector.RETURNCODE_FAILED_TIME_SYNC)
                    {
                        strErrorMsg = AR_Parameter.PM_GetStringFromResource("strMsgGeneral_ErrTimeSync");
                    }
                    else if (num2 == AR_WebApiConnector.RETURNCODE_FAILED_MEMBER_AUTHENTICATE)
                    {
                        strErrorMsg = AR_Parameter.PM_GetStringFromResource("strMsgLogIn_ErrIdPwWrong");
                    }
                    else if (num2 == AR_WebApiConnector.RETURNCODE_FAILED_DEVICE_DISABLED)
                    {
                        strErrorMsg = AR_Parameter.PM_GetStringFromResource("strMsgLogIn_ErrDeviceDisabled");
                    }
                    else if (num2 == AR_WebApiConnector.RETURNCODE_FAILED_DEVICE_OCCUPIED)
                    {
                        strErrorMsg = AR_Parameter.PM_GetStringFromResource("strMsgLogIn_ErrDeviceOccupied");
                    }
                    else if (num2 == AR_WebApiConnector.RETURNCODE_FAILED_DEVICE_LOGOUT)
                    {
                        strErrorMsg = AR_Parameter.PM_GetStringFromResource("strMsgLogIn_ErrDeviceDisabled");
                    }
                    else
                    {
                        strErrorMsg = AR_Parameter.PM_GetStringFromResource("strMsgGeneral_ErrDatabase");
                    }
                    AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceWorker + 2, "Log in: " + strErrorMsg);
                    return -1;
                }
                catch (Exception exception)
                {
                    strErrorMsg = AR_Parameter.PM_GetStringFromResource("strMsgGeneral_ErrNetwork");
                    AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceWorker + 2, "Log in: Network error = " + exception.Message);
                    return -1;
                }
            }
            // Reached only when the email or password is empty, so no request is sent.
            strErrorMsg = AR_Parameter.PM_GetStringFromResource("strMsgLogIn_ErrIdPwEmpty");
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.WARNI, AR_Logger.intSpaceWorker + 2, "Log in: Email or password is empty. Rejected");
            num = -1;
            return num;
        }

        /// <summary>
        /// Starts a refresh on the background worker only when no background job holds the shared
        /// lock. The lock is set here before the work starts and is not cleared in this method. If
        /// it is already held, the user gets a warning instead.
        /// </summary>
        private void UI_Refresh()
        {
            if (!AR_Parameter.Lock_BgThreadRunning)
            {
                AR_Parameter.Lock_BgThreadRunning = true;
                AR_Logger.LG_AddLog("\r\n");
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "---------------Event Start: RefreshButton clicked---------------");
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "Main: Call worker to refresh");
                doWork(new ThreadStart(AR_AsyncWork.WK_Refresh));
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "---------------Event Stop---------------");
            }
            else
            {
                UI1_ShowMessage(AR_MessageBox.MsgBoxMode.MODE_MESSAGE, AR_MessageBox.MsgBoxIcon.ICON_WARNING, AR_MessageBox.MsgBoxButtonSet.BUTTONSET_OK, string.Empty, AR_Parameter.PM_GetStringFromResource("strMsgGeneral_ErrWorkerRunning"), true);
            }
        }

        /// <summary>
        /// Re-filters with the filter option stored in AR_FontList and redraws page F from page 1.
        /// </summary>
        private void UI_SetPageFRefreshToFirst()
        {
            UI1_SetFilteredFontList(AR_FontList.enumFontListFilterOption);
            UI_PageF_Draw(1, true);
        }

        /// <summary>
        /// Always re-filters by group, whatever the stored option is, and redraws the page recorded
        /// in AR_Pagination rather than resetting to the first page.
        /// </summary>
        private void UI_SetPageFRefreshToCurrent()
        {
            UI1_SetFilteredFontList(AR_FontList.FontListFilterOption.GROUP);
            UI_PageF_Draw(AR_Pagination.intCurrentPage, true);
        }

        /// <summary>
        /// Redraws the current page with the second argument false and without re-filtering, so the
        /// existing filtered list is kept.
        /// </summary>
        private void UI_SetPageFUpdate()
        {
            UI_PageF_Draw(AR_Pagination.intCurrentPage, false);
        }
    }
}
