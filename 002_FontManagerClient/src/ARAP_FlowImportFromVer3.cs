/*
 * Imports a member's earlier data into the current format on a background thread and reports the
 * outcome on the UI thread. MT_RunFlow marks the import flow as running with the sequential
 * dispatcher, covers the order and font list pages with masks, and starts a BackgroundWorker.
 * BGW_Worker_DoWork runs the import steps in a fixed order and stops at the first failure, leaving
 * a result code in strErrorCode. EV_BgwWorker_RunWorkerCompleted maps that code to a message and
 * one of the MT_Result handlers. It then removes the masks, sets the dispatcher back to Idle and
 * lets it start the next queued flow.
 */
using System;
using System.IO.Compression;
using System.Web.Script.Serialization;

using System.Threading;
using System.ComponentModel;

using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;


namespace FontManagerClient
{
    internal class ARAP_FlowImportFromVer3
    {
        /// <summary>
        /// The flow's own result codes. The completion handler also compares strErrorCode with
        /// codes from ARAP_Import, so those codes have to stay distinct from these ones.
        /// </summary>
        public static readonly string ERRORCODE_OK = "FLOW_ImportFromVer3_0";
        /// <summary>
        /// When a step in BGW_Worker_DoWork fails, one of these codes replaces the step's own code,
        /// so the completion handler can tell which step stopped the flow. IM_Imported is the only
        /// step code with its own branch there; the other step codes set by the worker fall through
        /// to the reset path.
        /// </summary>
        public static readonly string ERRORCODE_IM_Imported = "FLOW_ImportFromVer3_1";
        public static readonly string ERRORCODE_IM_LoadAppConfig = "FLOW_ImportFromVer3_2";
        public static readonly string ERRORCODE_IM_GetLastDeviceKey = "FLOW_ImportFromVer3_3";
        public static readonly string ERRORCODE_IM_LoadDataUsage = "FLOW_ImportFromVer3_4";
        public static readonly string ERRORCODE_IM_ImportDataUsage = "FLOW_ImportFromVer3_5";
        public static readonly string ERRORCODE_IM_SubmitPortableGroup = "FLOW_ImportFromVer3_6";
        public static readonly string ERRORCODE_IM_SaveDataUsage = "FLOW_ImportFromVer3_7";

        /// <summary>
        /// A new worker is created on each MT_RunFlow call, so each run gets its own worker and its
        /// own event hookups.
        /// </summary>
        private BackgroundWorker bgwWorker;
        /// <summary>
        /// MT_RunFlow sets both reporting flags to true, so the MT_Result handlers show a message
        /// box whenever the message they receive is not empty.
        /// </summary>
        private bool booNeedReportWhenOk { get; set; }
        private bool booNeedReportWhenFailed { get; set; }
        /// <summary>
        /// This flag is read only when logging the end of the flow; when it is false, an extra line
        /// break is added after the final log entry.
        /// </summary>
        public bool booRaiseAnotherFlow;

        private string strErrorMsg = string.Empty;
        /// <summary>
        /// BGW_Worker_DoWork writes this on the worker thread, and the completion handler reads it
        /// after DoWork returns. It ends as ERRORCODE_OK only if every step succeeded.
        /// </summary>
        private string strErrorCode = string.Empty;

        //flow control

        public void MT_RunFlow()
        {
            ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, string.Format("FlowIM: Start\r\n"));
            // This claims the dispatcher slot for this flow; the completion handler sets it back
            // to Idle and then asks the dispatcher to run its queue.
            ARAP_FlowSequentialDispatcher.fnCurrentRunning = ARAP_FlowSequentialDispatcher.FlowName.Import;

            // The masks and the wait cursor stay in place until the completion handler collapses
            // them, whatever the result.
            App.wdMainWindow.UI_MainWindow_BodyArea_OrderPage_TopMask.Visibility = Visibility.Visible;
            App.wdMainWindow.UI_MainWindow_BodyArea_FontPage_FontList_TopMask.Visibility = Visibility.Visible;
            App.wdMainWindow.Cursor = Cursors.Wait;

            booNeedReportWhenOk = true;
            booNeedReportWhenFailed = true;

            bgwWorker = new BackgroundWorker();
            bgwWorker.WorkerReportsProgress = false;
            bgwWorker.WorkerSupportsCancellation = false;
            bgwWorker.DoWork += new DoWorkEventHandler(BGW_Worker_DoWork);
            bgwWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(EV_BgwWorker_RunWorkerCompleted);
            ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, string.Format("FlowIM: Launching BGW\r\n"));
            // This call returns at once; the steps run on a pool thread, and the completion
            // handler runs on the UI thread once they finish.
            bgwWorker.RunWorkerAsync();
        }

        //thread control

        private void BGW_Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // A pool thread does not pick up a culture set on another thread, so the app culture
            // is set here for the formatting and resource lookups done by the steps.
            System.Threading.Thread.CurrentThread.CurrentUICulture = ARAP_Parameter.ciAppCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = ARAP_Parameter.ciAppCulture;

            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, "BgwIM: Start\r\n");

            #region get3- DataUsage

            //read set1- key
            strErrorCode = ARAP_Import.IM_ImportStart();
            // On a failure the import code is replaced by this flow's code. The ARAP_Import
            // network, parse and write branches in the completion handler are reached only if a
            // later step returns one of those codes.
            if (strErrorCode != ARAP_Import.ERRORCODE_OK)
            {
                //IM_ImportStart have already print error log
                strErrorMsg = Application.Current.FindResource("UI_Message_FlowImportFromVer3_Failed_GetLastDeviceKey") as string;
                strErrorCode = ERRORCODE_IM_GetLastDeviceKey;
                // Returning here means no later step runs, and the completion handler sends this
                // code to the reset path.
                return;
            }
            

            //check if it has imported            
            if (string.IsNullOrEmpty(ARAP_Import.strLastDeviceKey))
            {
                // An empty device key after a successful start is treated as data already
                // imported. The user info is marked imported and saved, and the UI_Save result is
                // not checked, so the flow reports Imported even if that save fails.
                ARAP_UserInfo.strImportFromVer3 = ARAP_UserInfo.USERINFO_VALUE_ImportFromVer3_Imported;
                ARAP_UserInfo.UI_Save(ARAP_UserInfo.strMemberEm);

                strErrorMsg = Application.Current.FindResource("UI_Message_FlowImportFromVer3_Failed_GetLastDeviceKey") as string;
                // For this code the completion handler shows its own Failed_Imported message and
                // does not start the reset flow.
                strErrorCode = ERRORCODE_IM_Imported;
                return;
            }
            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, "BgwIM: DeviceKey3 loaded\r\n");

            //read set2- datausage
            strErrorCode = ARAP_Import.IM_LoadDataUsage();
            if (strErrorCode != ARAP_Import.ERRORCODE_OK)
            {
                //IM_LoadDataUsage have already print error log
                strErrorMsg = Application.Current.FindResource("UI_Message_FlowImportFromVer3_Failed_LoadDataUsage") as string;
                strErrorCode = ERRORCODE_IM_LoadDataUsage;
                return;
            }
            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, "BgwIM: DataUsage3 loaded\r\n");
            #endregion

            #region convert3- copy FontFile and convert to FontFile4
            strErrorCode = ARAP_Import.IM_ImportDataUsage();
            if (strErrorCode != ARAP_Import.ERRORCODE_OK)
            {
                //IM_ImportDataUsage have already print error log
                strErrorMsg = Application.Current.FindResource("UI_Message_FlowImportFromVer3_Failed_ImportDataUsage") as string;
                strErrorCode = ERRORCODE_IM_ImportDataUsage;
                return;
            }
            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, "BgwIM: FontFile3 transcoded\r\n");
            #endregion

            #region set6- group

            //get member's portable group from server and share it
            strErrorCode = ARAP_GroupList.GL_SubmitPortableGroupWithNetwork(ARAP_Import.strImportedGroupId);
            // This step's code comes from ARAP_GroupList, so it is compared with that class's OK
            // code before being replaced.
            if (strErrorCode != ARAP_GroupList.ERRORCODE_OK)
            {
                //GL_SubmitPortableGroupWithNetwork have already print error log
                strErrorMsg = Application.Current.FindResource("UI_Message_FlowImportFromVer3_Failed_SharePortableGrouup") as string;
                strErrorCode = ERRORCODE_IM_SubmitPortableGroup;
                return;
            }

            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, "BgwIM: DataUsage4 synchronized\r\n");
            #endregion

            #region save4

            // Data usage is saved before the user info is marked imported, so a failed save here
            // leaves strImportFromVer3 unchanged.
            strErrorCode = ARAP_DataUsage.DU_Save();
            if (strErrorCode != ARAP_DataUsage.ERRORCODE_OK)
            {
                //DU_Save have already print error log
                strErrorMsg = Application.Current.FindResource("UI_Message_FlowImportFromVer3_Failed_SaveDataUsage") as string;
                strErrorCode = ERRORCODE_IM_SaveDataUsage;
                return;
            }
            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, "BgwIM: DataUsage4 saved\r\n");

            // A failed UI_Save here and a failed DU_Save above both report
            // ERRORCODE_IM_SaveDataUsage, so the logged code does not tell them apart.
            // strImportFromVer3 stays set in memory even when this save fails.
            ARAP_UserInfo.strImportFromVer3 = ARAP_UserInfo.USERINFO_VALUE_ImportFromVer3_Imported;
            strErrorCode = ARAP_UserInfo.UI_Save(ARAP_UserInfo.strMemberEm);
            if (strErrorCode != ARAP_UserInfo.ERRORCODE_OK)
            {
                //UI_Save have already print error log
                strErrorMsg = Application.Current.FindResource("UI_Message_FlowImportFromVer3_Failed_SaveDataUsage") as string;
                strErrorCode = ERRORCODE_IM_SaveDataUsage;
                return;
            }
            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, "BgwIM: UserInfo4 saved\r\n");
            #endregion

            // This is set only after every step has passed; any earlier return leaves a failure
            // code in place.
            strErrorCode = ERRORCODE_OK;
            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, "BgwIM: Done\r\n");
        }

        private void EV_BgwWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "BgwEvent: FlowIM Completing\r\n");
            // The branches are tested in order. Any code that matches none of them reaches the
            // reset branch, and that includes every step code from BGW_Worker_DoWork other than OK
            // and Imported.
            if (strErrorCode.Equals(ERRORCODE_OK))
            {
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, string.Format("FlowIM: OK\r\n"));
                string strResourceKey = Application.Current.FindResource("UI_Message_FlowImportFromVer3_Ok") as string;
                MT_Result_Ok(strResourceKey);
            }
            else if (strErrorCode.Equals(ERRORCODE_IM_Imported))
            {
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, string.Format("FlowIM: Failed. The member had imported from another computer\r\n"));
                string strResourceKey = Application.Current.FindResource("UI_Message_FlowImportFromVer3_Failed_Imported") as string;
                MT_Result_Failed_Imported(strResourceKey);
            }
            else if (strErrorCode.Equals(ARAP_Import.ERRORCODE_FAILED_NetworkConnection))
            {
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, string.Format("FlowIM: Failed. Connection\r\n"));
                string strResourceKey = Application.Current.FindResource("UI_Message_FlowImportFromVer3_Failed_Network") as string;
                MT_Result_Failed(strResourceKey);
            }
            else if (strErrorCode.Equals(ARAP_Import.ERRORCODE_FAILED_ParseData))
            {
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, string.Format("FlowIM: Failed. Data\r\n"));
                string strResourceKey = Application.Current.FindResource("UI_Message_FlowImportFromVer3_Failed_Parse") as string;
                MT_Result_Failed(strResourceKey);
            }
            else if (strErrorCode.Equals(ARAP_Import.ERRORCODE_FAILED_WriteFile))
            {
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, string.Format("FlowIM: Failed. Write file\r\n"));
                string strResourceKey = Application.Current.FindResource("UI_Message_FlowImportFromVer3_Failed_Write") as string;
                MT_Result_Failed(strResourceKey);
            }
            else
            {
                // The resource text is used as a format string with the code as {0}; for example,
                // a failed data usage load shows FLOW_ImportFromVer3_4 in the message.
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, string.Format("FlowIM: Failed. Something wrong. Code={0}\r\n", strErrorCode));
                string strResourceKey = Application.Current.FindResource("UI_Message_FlowImportFromVer3_Failed_Other") as string;
                string strResourceValue = string.Format(strResourceKey, strErrorCode);
                // Unlike the other result handlers, this one also starts the reset flow.
                MT_Result_Failed_Reset(strResourceValue);
            }

            // This runs after the result handler returns, and the message box inside that handler
            // is modal, so the masks stay visible until the user closes it.
            App.wdMainWindow.UI_MainWindow_BodyArea_OrderPage_TopMask.Visibility = Visibility.Collapsed;
            App.wdMainWindow.UI_MainWindow_BodyArea_FontPage_FontList_TopMask.Visibility = Visibility.Collapsed;
            App.wdMainWindow.Cursor = Cursors.Arrow;
            ARAP_FlowSequentialDispatcher.fnCurrentRunning = ARAP_FlowSequentialDispatcher.FlowName.Idle;
            // The dispatcher is freed only after the result handler, and any reset flow it
            // started, have returned, so the next queued flow begins after that.
            ARAP_FlowSequentialDispatcher.FW_ProcessFlowQueue();
            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "BgwEvent: FlowIM Done\r\n" + (booRaiseAnotherFlow ? string.Empty : "\r\n"));
        }

        /// <summary>
        /// Shows the success box, then adds the imported group to the left menu and refreshes the
        /// font list. It also hides the import setting item once the member is marked imported.
        /// </summary>
        private void MT_Result_Ok(string strErrorMsg)
        {
            if (booNeedReportWhenOk && strErrorMsg != string.Empty)
            {
                // The timers are paused while the modal box blocks the UI thread and resumed once
                // it is closed.
                ARAP_Timer.DT_PauseAllTimer();
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, "FlowIM: Open Msg\r\n");
                MessageBox.Show(Application.Current.MainWindow, strErrorMsg, ARAP_Parameter.MSGBOX_Title, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, "FlowIM: Close Msg\r\n");
                ARAP_Timer.DT_ResumeAllTimer();
            }

            //set left menu
            for (int i = 0; i < ARAP_GroupList.dpUserGroupList.Count; i++)
            {
                // Every existing group is deselected before the imported group is appended.
                ARAP_GroupList.dpUserGroupList[i].booSelected = false;
            }

            // The new item is built from the group id and name that the import steps recorded,
            // with the CONSTANT_PGMODE_Member and CONSTANT_EDMODE_Owner modes.
            ARAP_GroupList.DisplayGroupItem daDefaultGroup = new ARAP_GroupList.DisplayGroupItem()
            {
                strGroupId = ARAP_Import.strImportedGroupId,
                strGroupName = ARAP_Import.strImportedGroupName,
                strPgMode = ARAP_DataUsage.CONSTANT_PGMODE_Member,
                strEditMode = ARAP_DataUsage.CONSTANT_EDMODE_Owner,
                booSelected = false,
                booEditing = false,
                booDragOver = false
            };
            ARAP_GroupList.dpUserGroupList.Add(daDefaultGroup);

            ARAP_FontList.FL_SendToDisplay();

            // The import setting item is collapsed only when strImportFromVer3 holds the imported
            // value, which the worker set before saving.
            App.wdMainWindow.UI_MainWindow_BodyArea_SettingPage_SettingList_ImportSettingItem_Border.Visibility = (ARAP_UserInfo.strImportFromVer3 == ARAP_UserInfo.USERINFO_VALUE_ImportFromVer3_Imported ? Visibility.Collapsed : Visibility.Visible);
        }

        /// <summary>
        /// This handler reports a failure without changing any window state.
        /// </summary>
        private void MT_Result_Failed(string strErrorMsg)
        {
            if (booNeedReportWhenFailed && strErrorMsg != string.Empty)
            {
                ARAP_Timer.DT_PauseAllTimer();
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, "FlowIM: Open Msg\r\n");
                MessageBox.Show(Application.Current.MainWindow, strErrorMsg, ARAP_Parameter.MSGBOX_Title, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, "FlowIM: Close Msg\r\n");
                ARAP_Timer.DT_ResumeAllTimer();
            }
        }

        /// <summary>
        /// This handler also refreshes the import setting item, because the worker marked the
        /// member imported before returning this code.
        /// </summary>
        private void MT_Result_Failed_Imported(string strErrorMsg)
        {
            if (booNeedReportWhenFailed && strErrorMsg != string.Empty)
            {
                ARAP_Timer.DT_PauseAllTimer();
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, "FlowIM: Open Msg\r\n");
                MessageBox.Show(Application.Current.MainWindow, strErrorMsg, ARAP_Parameter.MSGBOX_Title, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, "FlowIM: Close Msg\r\n");
                ARAP_Timer.DT_ResumeAllTimer();
            }

            App.wdMainWindow.UI_MainWindow_BodyArea_SettingPage_SettingList_ImportSettingItem_Border.Visibility = (ARAP_UserInfo.strImportFromVer3 == ARAP_UserInfo.USERINFO_VALUE_ImportFromVer3_Imported ? Visibility.Collapsed : Visibility.Visible);
        }

        /// <summary>
        /// Used for every unmatched code. After the message, a new ARAP_FlowImportFromVer3Reset is
        /// started directly rather than queued, while this flow still holds the dispatcher slot.
        /// </summary>
        private void MT_Result_Failed_Reset(string strErrorMsg)
        {
            if (booNeedReportWhenFailed && strErrorMsg != string.Empty)
            {
                ARAP_Timer.DT_PauseAllTimer();
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, "FlowIM: Open Msg\r\n");
                MessageBox.Show(Application.Current.MainWindow, strErrorMsg, ARAP_Parameter.MSGBOX_Title, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, "FlowIM: Close Msg\r\n");
                ARAP_Timer.DT_ResumeAllTimer();
            }


            //raise FlowIMR if something wrong
            ARAP_Logger.LG_AddEventLogN(ARAP_Logger.LogLevel.INFOR, 1, "FlowIM: Raise FlowIMR, parallel\r\n");
            ARAP_FlowImportFromVer3Reset arFlowIMR = new ARAP_FlowImportFromVer3Reset();
            arFlowIMR.MT_RunFlow();
        }

    }
}
