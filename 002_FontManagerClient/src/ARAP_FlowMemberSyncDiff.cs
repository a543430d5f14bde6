/*
 * Fetches the member's settings on a background thread, applies any changed settings to the local
 * data usage and refreshes the news list. The window and font state are then brought up to date on
 * the UI thread. The constructor builds one BackgroundWorker per instance, and MT_RunFlow claims
 * the dispatcher slot and starts it. BGW_Worker_DoWork compares modified dates, collects changed
 * favorite and loaded font ids into the list properties and saves, leaving a result code in
 * strErrorCode. The completion handler maps that code to a message, applies the changes through
 * MT_Result_Ok on success, then frees the dispatcher and processes its queue.
 */
using System;
using System.IO.Compression;
using System.Threading;

using System.Web.Script.Serialization;

using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

using System.Collections.Generic;
using System.ComponentModel;

namespace FontManagerClient
{
    public class ARAP_FlowMemberSyncDiff
    {
        /// <summary>
        /// This is the only code this flow owns; failure codes are passed through unchanged from
        /// the step that failed.
        /// </summary>
        public static readonly string ERRORCODE_OK = "FLOW_MemberSyncDiff_0";

        /// <summary>
        /// The worker is created once in the constructor, so an instance runs one flow at a time.
        /// RunWorkerAsync throws InvalidOperationException if MT_RunFlow is called again while the
        /// worker is busy.
        /// </summary>
        private BackgroundWorker bgwWorker;
        /// <summary>
        /// Both reporting flags are false from the constructor and are not changed in this class,
        /// so the result handlers show no message box.
        /// </summary>
        private bool booNeedReportWhenOk { get; set; }
        private bool booNeedReportWhenFailed { get; set; }
        private string strErrorCode { get; set; }
        private bool booRaiseAnotherFlow { get; set; }

        /// <summary>
        /// These flags are set only inside the modified-date branch of the worker, and MT_Result_Ok
        /// reads them to decide which parts of the window to refresh.
        /// </summary>
        private bool booNightModeChanged { get; set; }
        private bool booNotifyDayChanged { get; set; }
        private bool booFavoriteFontChanged { get; set; }
        private bool booLoadedFontChanged { get; set; }

        /// <summary>
        /// These font id lists are handed to the follow-up flows. MT_RunFlow resets the favorite
        /// lists, and the worker resets the loaded lists after the settings are fetched; all four
        /// stay empty when the modified dates match.
        /// </summary>
        private List<string> strListFavoriteFontAdd { get; set; }
        private List<string> strListFavoriteFontRemove { get; set; }
        private List<string> strListLoadedFontAdd { get; set; }
        private List<string> strListLoadedFontRemove { get; set; }

        public ARAP_FlowMemberSyncDiff()
        {
            strErrorCode = string.Empty;
            booRaiseAnotherFlow = false;

            booNeedReportWhenOk = false;
            booNeedReportWhenFailed = false;

            bgwWorker = new BackgroundWorker();
            bgwWorker.WorkerReportsProgress = false;
            bgwWorker.WorkerSupportsCancellation = false;
            bgwWorker.DoWork += new DoWorkEventHandler(BGW_Worker_DoWork);
            bgwWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(EV_BgwWorker_RunWorkerCompleted);
        }

        //flow control
        public void MT_RunFlow()
        {
            // The slot is claimed before the worker starts and released by the completion handler.
            ARAP_FlowSequentialDispatcher.fnCurrentRunning = ARAP_FlowSequentialDispatcher.FlowName.MemberSyncDiff;

            // Fresh lists are made on each run, so MT_Result_Ok sees no ids from an earlier run
            // when nothing changed.
            strListFavoriteFontAdd = new List<string>();
            strListFavoriteFontRemove = new List<string>();

            ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, string.Format("FlowMSD: Start, Launching BGW\r\n"));
            bgwWorker.RunWorkerAsync();
        }

        //thread control
        private void BGW_Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // This gives the pool thread the app culture for the work below.
            System.Threading.Thread.CurrentThread.CurrentUICulture = ARAP_Parameter.ciAppCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = ARAP_Parameter.ciAppCulture;

            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, "BgwMSD: Start\r\n");

            #region handle member/setting

            // A failure here ends the work with the step's own code, which the completion handler
            // matches against the ARAP_DataUsage codes.
            strErrorCode = ARAP_DataUsage.DU_GetMemberSetting();
            if (strErrorCode != ARAP_DataUsage.ERRORCODE_OK)
            {
                return;
            }

            strListLoadedFontAdd = new List<string>();
            strListLoadedFontRemove = new List<string>();

            // Changes are applied only when the fetched data has a different modified date. Equal
            // dates skip the whole block, including the save, and leave the font lists empty.
            if (ARAP_DataUsage.arDataUsage.modified_date != ARAP_DataUsage.arDataUsageNew.modified_date)
            {
                booNightModeChanged = ARAP_DataUsage.DU_UpdateNightMode();
                booNotifyDayChanged = ARAP_DataUsage.DU_UpdateNotifyDay();

                List<string> tempFontIdListAdd = new List<string>();
                List<string> tempFontIdListRemove = new List<string>();
                // The out lists hold the ids to add and to remove; they are copied into the
                // properties that MT_Result_Ok reads on the UI thread.
                booFavoriteFontChanged = ARAP_DataUsage.DU_UpdateFavoriteFont(out tempFontIdListAdd, out tempFontIdListRemove);
                strListFavoriteFontAdd = tempFontIdListAdd;
                strListFavoriteFontRemove = tempFontIdListRemove;

                List<string> tempFontIdListAddLoaded = new List<string>();
                List<string> tempFontIdListRemoveLoaded = new List<string>();
                booFavoriteFontChanged = ARAP_DataUsage.DU_UpdateLoadedFont(out tempFontIdListAddLoaded, out tempFontIdListRemoveLoaded);
                strListLoadedFontAdd = tempFontIdListAddLoaded;
                strListLoadedFontRemove = tempFontIdListRemoveLoaded;

                // Copying the date makes the next comparison equal, so the same changes are not
                // applied again. This happens before DU_Save, so the saved data carries the new
                // date.
                ARAP_DataUsage.arDataUsage.modified_date = ARAP_DataUsage.arDataUsageNew.modified_date;

                strErrorCode = ARAP_DataUsage.DU_Save();
                if (strErrorCode != ARAP_DataUsage.ERRORCODE_OK)
                {
                    return;
                }
            }
            #endregion

            #region update news
            // The news is updated whether or not any settings changed, and a failure here keeps
            // the news list's own code.
            strErrorCode = ARAP_NewsList.EL_Update();
            if (strErrorCode != ARAP_NewsList.ERRORCODE_OK)
            {
                //EL_Update have already print error log
                return;
            }
            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, "BgwMSD: EL Updated\r\n");
            #endregion

            strErrorCode = ERRORCODE_OK;
            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, "BgwMSD: Done\r\n");
        }

        private void EV_BgwWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "BgwEvent: FlowMSD Completing\r\n");
            // Any code that matches none of the listed ones reaches the last branch, which formats
            // it into the message as {0}.
            if (strErrorCode.Equals(ERRORCODE_OK))
            {
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, string.Format("FlowMSD: OK\r\n"));
                string strResourceKey = Application.Current.FindResource("UI_Message_FlowMemberSyncDiff_Ok") as string;
                MT_Result_Ok(strResourceKey);
            }
            else if (strErrorCode.Equals(ARAP_DataUsage.ERRORCODE_FAILED_NetworkConnection))
            {
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, string.Format("FlowMSD: Failed. Connection\r\n"));
                string strResourceKey = Application.Current.FindResource("UI_Message_FlowMemberSyncDiff_Failed_Network") as string;
                MT_Result_Failed(strResourceKey);
            }
            else if (strErrorCode.Equals(ARAP_DataUsage.ERRORCODE_FAILED_ParseData))
            {
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, string.Format("FlowMSD: Failed. Data\r\n"));
                string strResourceKey = Application.Current.FindResource("UI_Message_FlowMemberSyncDiff_Failed_Parse") as string;
                MT_Result_Failed(strResourceKey);
            }
            else if (strErrorCode.Equals(ARAP_DataUsage.ERRORCODE_FAILED_WriteFile))
            {
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, string.Format("FlowMSD: Failed. Write file\r\n"));
                string strResourceKey = Application.Current.FindResource("UI_Message_FlowMemberSyncDiff_Failed_Save") as string;
                MT_Result_Failed(strResourceKey);
            }
            else if (strErrorCode.Equals(ARAP_DataUsage.ERRORCODE_FAILED_ServerRejected))
            {
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, string.Format("FlowMSD: Failed. Server rejected\r\n"));
                string strResourceKey = Application.Current.FindResource("UI_Message_FlowMemberSyncDiff_Failed_ServerRejected") as string;
                MT_Result_Failed(strResourceKey);
            }
            else
            {
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, string.Format("FlowMSD: Failed. Something wrong. Code={0}\r\n", strErrorCode));
                string strResourceKey = Application.Current.FindResource("UI_Message_FlowMemberSyncDiff_Failed_Other") as string;
                string strResourceValue = string.Format(strResourceKey, strErrorCode);
                MT_Result_Failed(strResourceValue);
            }
            // This runs after MT_Result_Ok has already started any follow-up flows, so those flows
            // start while this flow still holds the slot.
            ARAP_FlowSequentialDispatcher.fnCurrentRunning = ARAP_FlowSequentialDispatcher.FlowName.Idle;
            ARAP_FlowSequentialDispatcher.FW_ProcessFlowQueue();
            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "BgwEvent: FlowMSD Done\r\n" + (booRaiseAnotherFlow ? string.Empty : "\r\n"));
        }

        /// <summary>
        /// Applies the recorded changes to the window in this order: night mode, then notify day,
        /// then the favorite font and loaded font flows.
        /// </summary>
        private void MT_Result_Ok(string strErrorMsg)
        {
            if (booNeedReportWhenOk && strErrorMsg != string.Empty)
            {
                ARAP_Timer.DT_PauseAllTimer();
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, "FlowMSD: Open Msg\r\n");
                MessageBox.Show(Application.Current.MainWindow, strErrorMsg, ARAP_Parameter.MSGBOX_Title, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, "FlowMSD: Close Msg\r\n");
                ARAP_Timer.DT_ResumeAllTimer();
            }


            if (booNightModeChanged)
            {
                // The switch and both day/night style refreshes follow the saved night_mode value,
                // not the flag itself.
                bool booNightModeNew = ((ARAP_DataUsage.arDataUsage.night_mode == ARAP_DataUsage.CONSTANT_NightMode_On) ? true : false);
                App.wdMainWindow.UI_MainWindow_BodyArea_SettingPage_SettingList_ThemeSettingItem_SwitchToggleButton.IsChecked = booNightModeNew;

                App.wdMainWindow.UI_FontPage_SetDayNightStyle();

                ARAP_FontFilter.FR_SetDayNightStyle();
            }

            if (booNotifyDayChanged)
            {
                // The toggle is cleared first and set again only for a positive day count. For
                // example, 7 puts 7 in the text box and turns the switch on, while 0 leaves the
                // switch off and the text box unchanged.
                int intNotifyDay = ARAP_Math.MA_NotifyDayStringToInt(ARAP_DataUsage.arDataUsage.notify_day);

                App.wdMainWindow.UI_MainWindow_BodyArea_SettingPage_SettingList_NotifySettingItem_SwitchToggleButton.IsChecked = false;
                if (intNotifyDay > 0)
                {
                    App.wdMainWindow.UI_MainWindow_BodyArea_SettingPage_SettingList_NotifySettingItem_DetailValueTextBox.Text = intNotifyDay.ToString();
                    App.wdMainWindow.UI_MainWindow_BodyArea_SettingPage_SettingList_NotifySettingItem_SwitchToggleButton.IsChecked = true;
                }

                ARAP_NewsList.NL_SendToDisplay();
                App.wdMainWindow.UI_ShowBalloon();
                System.Windows.Input.Keyboard.ClearFocus();
            }

            // The follow-up flow is started directly with MT_RunFlow rather than through the
            // dispatcher queue.
            if (strListFavoriteFontAdd.Count > 0 || strListFavoriteFontRemove.Count > 0)
            {
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, "FlowMSD: Raise FlowFAV, parallel\r\n");
                ARAP_FlowSetFavorite arFlowSF = new ARAP_FlowSetFavorite()
                {
                    booSave = false,
                    strListFontId_Add = strListFavoriteFontAdd,
                    strListFontId_Remove = strListFavoriteFontRemove
                };
                arFlowSF.MT_RunFlow();
            }

            if (strListLoadedFontAdd.Count > 0 || strListLoadedFontRemove.Count > 0)
            {
                //for avoid this number block the FW_GetProcessOrder
                ARAP_DataUsage.arDataUsage.wish_font.Clear();

                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, "FlowMSD: Raise FlowLF, parallel\r\n");
                ARAP_FlowLoadFont arFlowLF = new ARAP_FlowLoadFont()
                {
                    booSave = false,
                    strListFontId_Add = strListLoadedFontAdd,
                    strListFontId_Remove = strListLoadedFontRemove
                };
                // The loaded font flow is started the same way, after the favorite font flow when
                // both sets of lists have changes.
                arFlowLF.MT_RunFlow();
            }
        }

        /// <summary>
        /// With booNeedReportWhenFailed false, this handler just returns, and the failure is
        /// recorded only in the completion handler's log entry.
        /// </summary>
        private void MT_Result_Failed(string strErrorMsg)
        {
            if (booNeedReportWhenFailed && strErrorMsg != string.Empty)
            {
                ARAP_Timer.DT_PauseAllTimer();
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, "FlowMSD: Open Msg\r\n");
                MessageBox.Show(Application.Current.MainWindow, strErrorMsg, ARAP_Parameter.MSGBOX_Title, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, "FlowMSD: Close Msg\r\n");
                ARAP_Timer.DT_ResumeAllTimer();
            }
        }
    }
}
