/*
 * Runs the client's background work: each WK_ method is the body of a worker thread, and each AW_
 * method is a step those bodies chain together. A WK_ method resets the shared status with
 * MT_WorkerStarted, calls AW_ helpers in order, and on most of its paths ends with
 * MT_WorkerFinished, MT_WorkerFailed or MT_WorkerCanceled, which set f_Finished and longProgress.
 * The AW_ helpers mostly wrap the list, config, user-info and web API modules and return an int
 * where a negative value means failure. The WK_ bodies chain them with "if (intTemp >= 0)" guards,
 * so the first failure skips the remaining steps. The static fields (longProgress, strProgress,
 * f_Finished, enumFlowMode, intFlowMileStone, strArrArgs) carry inputs in and progress and the
 * next requested flow out. Message boxes are raised from the worker thread itself, so a flow
 * blocks until the user answers.
 */
using FontManagerClient.App_Code.Lib;
using FontManagerClient.App_Code.Module;
using FontManagerClient.App_Code.UI;
using System;
using System.IO;
using System.Threading;
using System.Xml;

namespace FontManagerClient.App_Code.Engine
{
    /// <summary>
    /// Every member is static, so there is a single process-wide set of status fields; one worker
    /// should run at a time, or two flows would overwrite each other's progress, result and
    /// enumFlowMode.
    /// </summary>
    internal class AR_AsyncWork
    {
        // 定義工作完成結果(成功由0起算,0為成功,負數為失敗,正數為特殊成功)
        public static readonly int ERRORCODE_SUCCESS_WITH_UPDATE = 1;
        /// <summary>
        /// Callers test these codes with &gt;= 0 and &lt; 0, so success codes must stay zero or
        /// positive and failure codes negative. AW_CheckUpdate returns 1 when the server offers a
        /// newer app version and 0 otherwise, and WK_CheckUpdate compares against each value
        /// exactly.
        /// </summary>
        public static readonly int ERRORCODE_SUCCESS_WITHOUT_UPDATE = 0;
        /// <summary>
        /// AW_CheckUpdate returns this for any negative connector result it does not map to
        /// something more specific, and AW_LoadFontsWhenInit and AW_UnloadFontsWhenClosing return
        /// it when an exception is caught.
        /// </summary>
        public static readonly int ERRORCODE_FAILED = -1;
        /// <summary>
        /// Produced when the user declines the re-login prompt in AW_CheckUpdate or
        /// AW_ActivateItemGroup, and by AW_CalculateTasks when the large-load confirmation is
        /// canceled. WK_CheckUpdate skips its error box for this code.
        /// </summary>
        public static readonly int ERRORCODE_USERCANCELED = -2;
        /// <summary>
        /// AW_CheckUpdate returns this in place of showing a password prompt when authentication
        /// fails while f_BgThreadCalledByLauncher is set. WK_LoadFontWhenInit responds by moving
        /// intFlowMileStone back to STEP_RELOGIN.
        /// </summary>
        public static readonly int ERRORCODE_LAUNCHERERROR = -3;
        /// <summary>
        /// AW_CheckUpdate maps the connector's RETURNCODE_FAILED_DEVICE_LOGOUT to this code.
        /// WK_CheckUpdate and WK_Refresh respond by deleting the local user data through
        /// AW_ClientLogOut and switching enumFlowMode to CLOSING.
        /// </summary>
        public static readonly int ERRORCODE_SERVERREJECTED = -4;

        // 設為可呼叫其他ThreadApp照常運作的方式
        public static bool f_BgThreadCalledByLauncher = false;

        // 設定旗標
        public static bool f_WorkAbort = false;             // 工作中止旗標
        /// <summary>
        /// Survives between runs of WK_LoadFontWhenInit. Each completed step adds one, so a rerun
        /// after a failure skips finished steps and resumes at the failed one: if the font list
        /// step (6) fails, the value stays 6 and the next run starts there. STEP_RELOGIN (0) has no
        /// branch in that method, so with the value at 0 no step runs and the worker reports
        /// FINISHED. The value must be moved to 1 elsewhere before loading starts.
        /// </summary>
        public static int intFlowMileStone = 0;             // 初始化工作流程階段(對應initMileStone)
        /// <summary>
        /// Read only by WK_CheckUpdate in this class. When false, the check runs silently: versions
        /// are still stored, but no result box and no update dialog appear.
        /// </summary>
        public static bool f_CheckUpdateByManual = false;   // 由手動按下檢查按鈕而引發的檢查更新旗標
        /// <summary>
        /// Position of the chosen order group among the children of the order list root;
        /// WK_ActivateItemGroup reads it. An index with no matching child, such as -1, ends in that
        /// method's catch block and is reported as bad data.
        /// </summary>
        public static int intSelectedOrderIndex = -1;       // 所選擇的項目群組順位

        // 初始化工作線程
        public static Thread threadWorker = null;
        /// <summary>
        /// Names the flow the current or most recent worker ran. MT_WorkerStarted sets it, and some
        /// flows overwrite it on the way out with START_UPDATER or CLOSING to tell the caller what
        /// to do next.
        /// </summary>
        public enum flowMode
        {
            NONE = 0, 
            INIT = 1,
            CHECK_UPDATE,
            START_UPDATER,
            CHECK_LICENSE,
            ACTIVATE_ITEM_GROUP,
            REFRESH,
            APPLY_CHANGE,
            GROUP_DELETE,
            SEARCH,
            CLOSING,
            TEST1,
            TEST2
        }
        /// <summary>
        /// Written at worker start and possibly rewritten before the worker ends, so a caller
        /// should read it after the worker stops to learn the requested follow-up action.
        /// </summary>
        public static flowMode enumFlowMode;

        // 初始化工作流程階段
        public enum initMileStone
        {
            /// <summary>
            /// These values are compared with intFlowMileStone in WK_LoadFontWhenInit, so their
            /// numeric order is the order the init steps run. Inserting a step means renumbering
            /// the later ones and the matching branches.
            /// </summary>
            STEP_RELOGIN = 0,
            STEP_LOAD_USERINFO = 1,
            STEP_CHECK_ONEWAYDATE = 2,
            STEP_CHECK_UPDATE = 3,
            STEP_CHECK_LASTCONNECTIONDATE = 4,
            STEP_LOAD_ORDERLIST = 5,
            STEP_LOAD_FONTLIST = 6,
            STEP_LOAD_GROUPLIST = 7,
            STEP_LOAD_NEWSLIST = 8,
            STEP_CLEAN_CACHE = 9,
            STEP_LOAD_PREVIEWIMAGES = 10,
            /// <summary>
            /// The last step. Once it succeeds the counter becomes 12, which matches no branch, so
            /// a later call of WK_LoadFontWhenInit runs nothing and simply reports FINISHED.
            /// </summary>
            STEP_LOAD_FONTS = 11
        }

        // 啟動工作線程後等待回報狀態用變數
        public static long longProgress;
        /// <summary>
        /// f_Finished holds one of these. MT_WorkerStarted sets RUNNING, and MT_WorkerFinished,
        /// MT_WorkerFailed or MT_WorkerCanceled replace it when a flow ends.
        /// </summary>
        public enum workerResult
        {
            RUNNING = 0,
            FAILED = 1,
            FINISHED = 2,
            CANCELED = 3
        }
        /// <summary>
        /// Polled by the caller to know when the worker has ended. FINISHED means the flow ran to
        /// an end, not that its work succeeded: several flows show an error box and still finish
        /// with FINISHED.
        /// </summary>
        public static workerResult f_Finished;
        /// <summary>
        /// Text for the progress display. Its format depends on the flow: "... loading N%" during
        /// init, the closing resource text plus a percent while unloading, and resource strings
        /// during apply-changes.
        /// </summary>
        public static string strProgress;
        /// <summary>
        /// Arguments for workers that need input. WK_DeleteGroup reads index 0 as the group id and
        /// index 1 as the group name, so the caller must fill both before starting that thread.
        /// </summary>
        public static string[] strArrArgs;

        /// <summary>
        /// 工作線程開始功用函式
        /// </summary>
        /// <param name="enumFlowMode">工作線程工作內容</param>
        private static void MT_WorkerStarted(flowMode enumFlowMode)
        {
            // Resets all shared status so a poller sees RUNNING, 0% and an empty message.
            // f_WorkAbort is cleared here, so an abort only takes effect if it is requested after
            // this point.
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker, "---------------Worker Start---------------");
            // Applies the app's UI culture to the worker thread, so culture-dependent resource
            // lookups made from this thread follow the app setting.
            Thread.CurrentThread.CurrentUICulture = AR_Parameter.ciAppCulture;
            // The parameter shadows the static field of the same name, so the class-qualified form
            // is needed to store into the field.
            AR_AsyncWork.enumFlowMode = enumFlowMode;
            f_Finished = workerResult.RUNNING;
            longProgress = 0;
            strProgress = string.Empty;
            f_WorkAbort = false;
        }

        /// <summary>
        /// 工作線程成功結束功用函式
        /// </summary>
        private static void MT_WorkerFinished()
        {
            // Forces progress to 100 whatever the flow reported last, so a poller that only
            // watches longProgress sees completion even after an early exit.
            f_Finished = workerResult.FINISHED;
            longProgress = 100;
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker, "---------------Worker Done---------------");
        }

        private static void MT_WorkerCanceled()
        {
            // Used by WK_DeleteGroup when the user declines and by WK_Search on both failure
            // paths; progress drops back to 0.
            f_Finished = workerResult.CANCELED;
            longProgress = 0;
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker, "---------------Worker Canceled---------------");
        }

        private static void MT_WorkerFailed()
        {
            // Used by WK_LoadFontWhenInit when any step fails and by WK_UnloadFontWhenClosing when
            // unloading throws; progress drops back to 0.
            f_Finished = workerResult.FAILED;
            longProgress = 0;
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker, "---------------Worker Failed---------------");
        }

        /// <summary>
        /// 測試訊息框(回傳結果)的工作線程動作
        /// </summary>
        public static void WK_TestMessageBox1()
        {
            // Debug flow. It logs part 1, waits on a yes/no box raised from the worker thread,
            // logs which result came back, then logs part 2, so the log shows the worker blocked
            // until the answer arrived.
            MT_WorkerStarted(flowMode.TEST1);
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker, "Flow: Working(part 1)");
            AR_MessageBox.MsgBoxResult msgBoxResult = AR_MessageBox.ActivateMessageBox(AR_MessageBox.MsgBoxMode.MODE_MESSAGE, AR_MessageBox.MsgBoxIcon.ICON_QUESTION, AR_MessageBox.MsgBoxButtonSet.BUTTONSET_YES_NO, AR_Parameter.PM_GetStringFromResource("strMsgDebug_Title"), AR_Parameter.PM_GetStringFromResource("strMsgDebug_ContentReturn"));
            if (msgBoxResult == AR_MessageBox.MsgBoxResult.RESULT_OK)
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 1, "MsgBoxResult = ok");
            }
            else if (msgBoxResult == AR_MessageBox.MsgBoxResult.RESULT_CANCEL)
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 1, "MsgBoxResult = cancel");
            }
            else
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 1, "MsgBoxResult = else");
            }
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker, "Flow: Working(part 2)");
            MT_WorkerFinished();
        }

        /// <summary>
        /// 測試訊息框(不回傳結果)的工作線程動作
        /// </summary>
        public static void WK_TestMessageBox2()
        {
            MT_WorkerStarted(flowMode.TEST2);
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker, "Flow: Working(part 1)");
            // Same shape as the first test, except the box's result is discarded, for boxes whose
            // answer does not matter.
            AR_MessageBox.ActivateMessageBox(AR_MessageBox.MsgBoxMode.MODE_MESSAGE, AR_MessageBox.MsgBoxIcon.ICON_ERROR, AR_MessageBox.MsgBoxButtonSet.BUTTONSET_YES_NO, AR_Parameter.PM_GetStringFromResource("strMsgDebug_Title"), AR_Parameter.PM_GetStringFromResource("strMsgDebug_ContentVoid"));
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker, "Flow: Working(part 2)");
            MT_WorkerFinished();
        }

        /// <summary>
        /// 檢查系統Update的工作線程動作
        /// </summary>
        public static void WK_CheckUpdate()
        {
            // AW_CheckUpdate runs identically whether the user or a timer triggered it. It always
            // stores the server's versions; only the manual path below turns its return code into
            // message boxes.
            MT_WorkerStarted(flowMode.CHECK_UPDATE);
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker, "Flow: Check update: Start");
            int intTemp = AW_CheckUpdate();
            if (f_CheckUpdateByManual)
            {
                // Only a manual check that found a newer app version offers the update dialog. OK
                // switches enumFlowMode to START_UPDATER, and any other answer leaves CHECK_UPDATE
                // in place.
                if (intTemp == ERRORCODE_SUCCESS_WITH_UPDATE)
                {
                    AR_MessageBox.MsgBoxResult msgBoxResult = AR_MessageBox.ActivateMessageBox(AR_MessageBox.MsgBoxMode.MODE_UPDATE, AR_MessageBox.MsgBoxIcon.ICON_NONE, AR_MessageBox.MsgBoxButtonSet.BUTTONSET_OK_LATER, AR_Parameter.PM_GetStringFromResource("strMsgUpdate_Title"), AR_Parameter.strUpdateInfo);
                    if (msgBoxResult.Equals(AR_MessageBox.MsgBoxResult.RESULT_OK))
                    {
                        enumFlowMode = flowMode.START_UPDATER;
                        AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker, "Flow: Check update: User select ok. Start Updater");
                    }
                }
                else if (intTemp == ERRORCODE_SUCCESS_WITHOUT_UPDATE)
                {
                    AR_MessageBox.ActivateMessageBox(AR_MessageBox.MsgBoxMode.MODE_MESSAGE, AR_MessageBox.MsgBoxIcon.ICON_INFO, AR_MessageBox.MsgBoxButtonSet.BUTTONSET_OK, string.Empty, AR_Parameter.PM_GetStringFromResource("strMsgUpdate_OkNoUpdate"));
                }
                else if (intTemp != ERRORCODE_USERCANCELED)
                {
                    // ERRORCODE_USERCANCELED is excluded one level up, so declining the re-login
                    // prompt ends quietly; every other negative code gets one of the two boxes
                    // here.
                    if (intTemp == ERRORCODE_SERVERREJECTED)
                    {
                        AR_MessageBox.ActivateMessageBox(AR_MessageBox.MsgBoxMode.MODE_MESSAGE, AR_MessageBox.MsgBoxIcon.ICON_INFO, AR_MessageBox.MsgBoxButtonSet.BUTTONSET_OK, string.Empty, AR_Parameter.PM_GetStringFromResource("strMsgRefresh_ServerRejected"));
                        // A server rejection deletes the local user data and config, then asks the
                        // caller to close by switching enumFlowMode.
                        AW_ClientLogOut();
                        enumFlowMode = flowMode.CLOSING;
                    }
                    else
                    {
                        AR_MessageBox.ActivateMessageBox(AR_MessageBox.MsgBoxMode.MODE_MESSAGE, AR_MessageBox.MsgBoxIcon.ICON_ERROR, AR_MessageBox.MsgBoxButtonSet.BUTTONSET_OK, string.Empty, AR_Parameter.PM_GetStringFromResource("strMsgUpdate_ErrCheck"));
                    }
                }
            }
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker, "Flow: Check update: Done");
            // The worker reports FINISHED even when the check failed; the outcome reaches the user
            // through the boxes and reaches the caller through enumFlowMode.
            MT_WorkerFinished();
        }

        /// <summary>
        /// 系統刷新的工作線程動作
        /// </summary>
        public static void WK_Refresh()
        {
            MT_WorkerStarted(flowMode.REFRESH);
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker, "Flow: Refresh: Start");
            // intTemp starts at 0, so the first guard always passes. The chain then stops at the
            // first negative result, and the later loads are skipped. Every loader gets true,
            // which forces a network fetch even when the stored versions already match.
            int intTemp = 0;
            if (intTemp >= 0)
            {
                // Runs first because it stores the server's list versions in AR_Parameter; the
                // loaders below compare those with the versions kept in AR_UserInfo.
                intTemp = AW_CheckUpdate();
            }
            if (intTemp >= 0)
            {
                intTemp = AW_LoadOrderList(true);
            }
            if (intTemp >= 0)
            {
                intTemp = AW_LoadFontList(true);
            }
            if (intTemp >= 0)
            {
                intTemp = AW_LoadGroupList(true);
            }
            if (intTemp >= 0)
            {
                intTemp = AW_LoadNewsList(true);
            }
            if (intTemp >= 0)
            {
                string strTemp = string.Empty;
                // Fonts named in listUnloadedFontName are reported only by count, appended after a
                // blank line to the success text. For example, three names add the detail text
                // formatted with "3". The list is then cleared, so a later report starts from
                // zero.
                if (AR_FontList.listUnloadedFontName.Count > 0)
                {
                    strTemp = "\n\n" + AR_Parameter.PM_GetStringFromResource("strMsgRefresh_UnloadDetail", AR_FontList.listUnloadedFontName.Count.ToString());
                    AR_FontList.listUnloadedFontName.Clear();
                }
                AR_MessageBox.ActivateMessageBox(AR_MessageBox.MsgBoxMode.MODE_MESSAGE, AR_MessageBox.MsgBoxIcon.ICON_INFO, AR_MessageBox.MsgBoxButtonSet.BUTTONSET_OK, string.Empty, AR_Parameter.PM_GetStringFromResource("strMsgRefresh_Ok")+strTemp);
            }
            else if (intTemp == ERRORCODE_SERVERREJECTED)
            {
                // Only AW_CheckUpdate can produce ERRORCODE_SERVERREJECTED in this chain. The
                // loaders return -8 or -9 on failure, and those land in the generic refresh error
                // branch below.
                AR_MessageBox.ActivateMessageBox(AR_MessageBox.MsgBoxMode.MODE_MESSAGE, AR_MessageBox.MsgBoxIcon.ICON_INFO, AR_MessageBox.MsgBoxButtonSet.BUTTONSET_OK, string.Empty, AR_Parameter.PM_GetStringFromResource("strMsgRefresh_ServerRejected"));
                AW_ClientLogOut();
                enumFlowMode = flowMode.CLOSING;
            }
            else
            {
                AR_MessageBox.ActivateMessageBox(AR_MessageBox.MsgBoxMode.MODE_MESSAGE, AR_MessageBox.MsgBoxIcon.ICON_ERROR, AR_MessageBox.MsgBoxButtonSet.BUTTONSET_OK, string.Empty, AR_Parameter.PM_GetStringFromResource("strMsgRefresh_Err"));
            }
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker, "Flow: Refresh: Done");
            MT_WorkerFinished();
        }

        /// <summary>
        /// 激活項目群組的工作線程動作
        /// </summary>
        public static void WK_ActivateItemGroup()
        {
            MT_WorkerStarted(flowMode.ACTIVATE_ITEM_GROUP);
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker, "Flow: Activate item group: Start");
            // The activation string is read from the order list already in memory, so an order
            // list must have been loaded before this flow starts.
            int intTemp = 0;

            // 先取得所選擇的項目群組的激活參數
            string strParam;
            try
            {
                // ChildNodes[0] is taken as the order list root and intSelectedOrderIndex picks
                // one order group under it. The group's activation-string node text is passed to
                // the server unchanged.
                XmlNode xmlNodeOrderGroup = AR_OrderList.xdOrderListDoc.ChildNodes[0].ChildNodes[intSelectedOrderIndex];
                strParam = xmlNodeOrderGroup.SelectSingleNode(AR_OrderList.ORDERLIST_NODE_ACTIVATIONSTR).InnerText;
            }
            catch
            {
                // On unreadable data the flow shows the error and still reports FINISHED; nothing
                // has been sent to the server at this point.
                AR_MessageBox.ActivateMessageBox(AR_MessageBox.MsgBoxMode.MODE_MESSAGE, AR_MessageBox.MsgBoxIcon.ICON_ERROR, AR_MessageBox.MsgBoxButtonSet.BUTTONSET_OK, string.Empty, AR_Parameter.PM_GetStringFromResource("strMsgActivateItemGroup_ErrData"));
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker, "Flow: Activate item group: Get param failed");
                MT_WorkerFinished();
                return;
            }

            // 激活後刷新Order Data
            intTemp = AW_ActivateItemGroup(strParam);

            // After a successful activation, the update check and the order and font lists are
            // reloaded from the network, so newly granted items appear. The group and news lists
            // are not reloaded.
            if (intTemp >= 0)
            {
                intTemp = AW_CheckUpdate();
            }

            if (intTemp >= 0)
            {
                intTemp = AW_LoadOrderList(true);
            }

            if (intTemp >= 0)
            {
                intTemp = AW_LoadFontList(true);
            }

            if (intTemp >= 0)
            {
                AR_MessageBox.ActivateMessageBox(AR_MessageBox.MsgBoxMode.MODE_MESSAGE, AR_MessageBox.MsgBoxIcon.ICON_INFO, AR_MessageBox.MsgBoxButtonSet.BUTTONSET_OK, string.Empty, AR_Parameter.PM_GetStringFromResource("strMsgActivateItemGroup_Ok"));
            }
            else
            {
                string strTempMsg = string.Empty;
                // intTemp may hold a connector code from the activation or a code from
                // AW_CheckUpdate or the loaders. Only the connector codes tested here get their
                // own text; any other negative value falls back to the bad-data message.
                if (intTemp == AR_WebApiConnector.RETURNCODE_FAILED_AUTH_REJECTED)
                {
                    strTempMsg = AR_Parameter.PM_GetStringFromResource("strMsgActivateItemGroup_ErrRejected");
                }
                else if (intTemp == AR_WebApiConnector.RETURNCODE_FAILED_CONNECTION || intTemp == AR_WebApiConnector.RETURNCODE_FAILED_DB_CONNECTION)
                {
                    strTempMsg = AR_Parameter.PM_GetStringFromResource("strMsgActivateItemGroup_ErrConn");
                }
                else
                {
                    strTempMsg = AR_Parameter.PM_GetStringFromResource("strMsgActivateItemGroup_ErrData");
                }
                AR_MessageBox.ActivateMessageBox(AR_MessageBox.MsgBoxMode.MODE_MESSAGE, AR_MessageBox.MsgBoxIcon.ICON_ERROR, AR_MessageBox.MsgBoxButtonSet.BUTTONSET_OK, string.Empty, strTempMsg);
            }
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker, "Flow: Activate item group: Done");
            MT_WorkerFinished();
        }

        /// <summary>
        /// 初始化時須讀取字型的工作線程動作
        /// </summary>
        public static void WK_LoadFontWhenInit()
        {
            // Works as a resumable sequence: each step runs only if nothing before it failed and
            // intFlowMileStone points at it, and a success advances the counter. A failed run
            // leaves the counter at the failed step, so the next run starts there without
            // repeating earlier work.
            MT_WorkerStarted(flowMode.INIT);
            int intTemp = 0;

            // 進度條  10% + 0% ~ 90%
            longProgress = 0;
            // Steps 1 to 10 report their own step number as the percent. The font step then moves
            // the bar from 10 to 100. intTemp is seeded with a positive value so the first guard
            // passes without counting as an error.
            strProgress = "... loading " + longProgress.ToString() + "%";

            // 0%: 啟動初始檢查中
            intTemp = 1;

            // 1%: 打包讀取User info file
            if (intTemp >= 0 && intFlowMileStone == (int)initMileStone.STEP_LOAD_USERINFO)
            {
                // A missing user info file makes AW_LoadUserInfo return -1, which stops the chain
                // at step 1 and ends the run as FAILED.
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker, "Flow: Loading: Load user info file: Start");
                longProgress = 1;
                strProgress = "... loading " + longProgress.ToString() + "%";
                intTemp = AW_LoadUserInfo();
                if (intTemp >= 0)
                {
                    intFlowMileStone++;
                }
            }

            // 2%: 打包onewayDate
            if (intTemp >= 0 && intFlowMileStone == (int)initMileStone.STEP_CHECK_ONEWAYDATE)
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker, "Flow: Loading: Check one-way time: Start");
                longProgress = 2;
                strProgress = "... loading " + longProgress.ToString() + "%";
                // A clock set back before the recorded date fails this step.
                // AW_CheckClientDate_OneWay shows its own error box before returning -6.
                intTemp = AW_CheckClientDate_OneWay();
                if (intTemp >= 0)
                {
                    intFlowMileStone++;
                }
            }

            // 3%: 打包檢查Version info
            if (intTemp >= 0 && intFlowMileStone == (int)initMileStone.STEP_CHECK_UPDATE)
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker, "Flow: Loading: Check update: Start");
                longProgress = 3;
                strProgress = "... loading " + longProgress.ToString() + "%";
                // The update result goes into intTemp2 and is then translated. Any result other
                // than an update or a launcher error, including a failed check, becomes 0, so
                // startup continues even when the server cannot be reached.
                int intTemp2 = AW_CheckUpdate();
                // A found update stops startup with -1 only when the main form is already showing
                // and update notices are enabled, so the caller can show the update box. With
                // f_StopUpdateNotify set or booUpdateNotify off, loading continues. Before the
                // main form shows, an update is ignored at this step.
                if (intTemp2 == ERRORCODE_SUCCESS_WITH_UPDATE && AR_Parameter.f_MainFormShowed)
                {
                    if (AR_Parameter.f_StopUpdateNotify || !AR_UserConfig.booUpdateNotify)
                    {
                        intTemp = 0;
                        AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker, "Flow: Loading: Check update: Update detected. Don't stop worker because StopUpdateNotify is set.");
                    }
                    else
                    {
                        // Because the value is negative, the milestone stays at STEP_CHECK_UPDATE,
                        // and the check runs again on the next call.
                        intTemp = -1;
                        AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker, "Flow: Loading: Check update: Update detected. Stop worker to show update message box.");
                    }
                }
                else if (intTemp2 == ERRORCODE_LAUNCHERERROR)
                {
                    intTemp = ERRORCODE_LAUNCHERERROR;
                    // Sends the sequence back to step 0 instead of leaving it at 3. Since step 0
                    // has no branch, re-login must be handled and the counter advanced outside
                    // this method before a rerun loads anything.
                    intFlowMileStone = (int)initMileStone.STEP_RELOGIN;
                    AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker, "Flow: Loading: Check update: Log in failed. Stop worker to show re-login message box.");
                }
                else
                {
                    intTemp = 0;
                }
                if (intTemp >= 0)
                {
                    intFlowMileStone++;
                }
            }

            // 4%: 打包檢查LastConnectionDate
            if (intTemp >= 0 && intFlowMileStone == (int)initMileStone.STEP_CHECK_LASTCONNECTIONDATE)
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker, "Flow: Loading: Check last connection time: Start");
                longProgress = 4;
                strProgress = "... loading " + longProgress.ToString() + "%";
                // Fails when the recorded last-connection date is more than 14 days old. Unlike
                // most failures of the update check, this one stops startup.
                intTemp = AW_CheckClientDate_LastConnection();
                if (intTemp >= 0)
                {
                    intFlowMileStone++;
                }
            }

            // 5%: 打包讀取Order.xml
            if (intTemp >= 0 && intFlowMileStone == (int)initMileStone.STEP_LOAD_ORDERLIST)
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker, "Flow: Loading: Load order list: Start");
                longProgress = 5;
                strProgress = "... loading " + longProgress.ToString() + "%";
                // From here the loaders get false, so they reuse local files unless the versions
                // fetched in step 3 are newer, a file is missing, or update info is to be shown.
                intTemp = AW_LoadOrderList(false);
                if (intTemp >= 0)
                {
                    intFlowMileStone++;
                }
            }

            // 6%: 打包讀取Fontlist.xml
            if (intTemp >= 0 && intFlowMileStone == (int)initMileStone.STEP_LOAD_FONTLIST)
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker, "Flow: Loading: Load font list: Start");
                longProgress = 6;
                strProgress = "... loading " + longProgress.ToString() + "%";
                intTemp = AW_LoadFontList(false);
                if (intTemp >= 0)
                {
                    intFlowMileStone++;
                }
            }

            // 7%: 打包讀取GroupList.xml
            if (intTemp >= 0 && intFlowMileStone == (int)initMileStone.STEP_LOAD_GROUPLIST)
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker, "Flow: Loading: Load group list: Start");
                longProgress = 7;
                strProgress = "... loading " + longProgress.ToString() + "%";
                intTemp = AW_LoadGroupList(false);
                if (intTemp >= 0)
                {
                    intFlowMileStone++;
                }
            }

            // 8%: 打包讀取NewsList.xml
            if (intTemp >= 0 && intFlowMileStone == (int)initMileStone.STEP_LOAD_NEWSLIST)
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker, "Flow: Loading: Load news list: Start");
                longProgress = 8;
                strProgress = "... loading " + longProgress.ToString() + "%";
                intTemp = AW_LoadNewsList(false);
                if (intTemp >= 0)
                {
                    intFlowMileStone++;
                }
            }

            // 9%: 打包清空Cache
            if (intTemp >= 0 && intFlowMileStone == (int)initMileStone.STEP_CLEAN_CACHE)
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker, "Flow: Loading: Clean cache file: Start");
                longProgress = 9;
                strProgress = "... loading " + longProgress.ToString() + "%";
                // With auto clean off, the step is skipped but still counted as done.
                // AW_CleanCache(false) deletes only files the font list does not know, plus
                // unloaded fonts whose last use is older than the configured number of days.
                intTemp = AR_UserConfig.booAutoCleanCache ? AW_CleanCache(false) : 0;
                if (intTemp >= 0)
                {
                    intFlowMileStone++;
                }
            }

            // 10%: 打包確保預覽圖存在
            if (intTemp >= 0 && intFlowMileStone == (int)initMileStone.STEP_LOAD_PREVIEWIMAGES)
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker, "Flow: Loading: Check preview image files: Start");
                longProgress = 10;
                strProgress = "... loading " + longProgress.ToString() + "%";
                // Checks preview images for the fonts in the current filtered list only; its
                // result is 0 whatever the checks find.
                intTemp = AW_CheckPreviewImagesOfFilteredFontList();
                if (intTemp >= 0)
                {
                    intFlowMileStone++;
                }
            }

            // 10% is a milestone here. no percentage outside.
            // 10% ~ 90%: 打包讀取字型(讀取字型只有使用者看得到進度條在跑)
            if (intTemp >= 0 && intFlowMileStone == (int)initMileStone.STEP_LOAD_FONTS)
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker, "Flow: Loading: Load fonts: Start");
                // 11% is shown only briefly, because AW_LoadFontsWhenInit rewrites longProgress as
                // 10 plus each font's share of the remaining 90.
                longProgress = 11;
                strProgress = "... loading " + longProgress.ToString() + "%";                
                intTemp = AW_LoadFontsWhenInit();
                if (intTemp >= 0)
                {
                    intFlowMileStone++;
                }
            }
            
            // Any negative result ends the run as FAILED with the counter left at the failing
            // step. If every step ran, the counter is now 12.
            if (intTemp < 0) // 前面任一階段的動作失敗，開登入對話框
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker, "Flow: Loading: Failed");
                MT_WorkerFailed();
            }
            else // 全時段都沒得問題
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker, "Flow: Loading: Done");
                MT_WorkerFinished();
            }
        }

        /// <summary>
        /// 正在使用時，檢查授權是否還在的工作線程動作
        /// </summary>
        public static void WK_CheckLicense()
        {
            MT_WorkerStarted(flowMode.CHECK_LICENSE);
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker, "Flow: Check license: Start");

            // 檢查One way date，不需要跟網路要就可以知道，所以先做比較快。
            if (AW_CheckClientDate_OneWay() < 0)
            {
                // The box offers retry and cancel, but its answer is not read. In every case,
                // fonts are unloaded, the secret cache is emptied and CLOSING is requested.
                AR_MessageBox.ActivateMessageBox(AR_MessageBox.MsgBoxMode.MODE_MESSAGE, AR_MessageBox.MsgBoxIcon.ICON_WARNING, AR_MessageBox.MsgBoxButtonSet.BUTTONSET_RETRY_CANCEL, AR_Parameter.strAppName, AR_Parameter.PM_GetStringFromResource("strMsgGeneral_ErrTimeMachine"));
                AW_UnloadFontsWhenClosing();
                AW_CleanSecretCache();
                enumFlowMode = flowMode.CLOSING;
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker, "Flow: Check license: Failed by OWD expired");
                return;
            }

            // 檢查LastConnectionDate
            bool f_UnloadWhenRenewLCD = true;
            // The flag declared above starts true and turns false once fonts have been unloaded
            // while waiting for a fresh connection date; false then triggers a reload after the
            // loop.
            AR_MessageBox.MsgBoxResult msgBoxResult;
            // Repeats until the last-connection check passes. Each retry calls
            // AW_PingServerByCheckingUpdate and tests the date again, and a cancel requests
            // CLOSING and leaves. Fonts are unloaded on any pass where intLoadedFont is nonzero.
            while (AW_CheckClientDate_LastConnection() < 0)
            {
                if (AR_Parameter.intLoadedFont != 0) { f_UnloadWhenRenewLCD = false; AW_UnloadFontsWhenClosing(); AW_CleanSecretCache(); }
                msgBoxResult = AR_MessageBox.ActivateMessageBox(AR_MessageBox.MsgBoxMode.MODE_MESSAGE, AR_MessageBox.MsgBoxIcon.ICON_WARNING, AR_MessageBox.MsgBoxButtonSet.BUTTONSET_RETRY_CANCEL, AR_Parameter.strAppName, AR_Parameter.PM_GetStringFromResource("strMsgGeneral_ErrTimeLostConnection"));
                if (msgBoxResult.Equals(AR_MessageBox.MsgBoxResult.RESULT_OK))
                {
                    AW_PingServerByCheckingUpdate();
                }
                else
                {
                    AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker, "Flow: Check license: Failed by LCD expired and user refused to renew.");
                    enumFlowMode = flowMode.CLOSING;
                    return;
                }
            }
            // Reloads the fonts flagged for startup once the connection date is valid again.
            // AW_LoadFontsWhenInit also rewrites longProgress and strProgress with its init-style
            // text.
            if (!f_UnloadWhenRenewLCD) { AW_LoadFontsWhenInit(); }

            // 依照現在的狀況，重新比對授權，更改使用數量，若有授權已更新停用，則同時Unload字型
            AW_CheckLicense();
            // AW_CheckLicense, called just above, unloads every loaded font whose license check
            // fails and records its name; the font list is then saved again here.
            AW_SaveFontList();

            // 在改變字型授權狀態後，更新該變數才會正確
            AR_Parameter.f_HasUsingTrial = false;
            // f_HasUsingTrial is recomputed from scratch. It is cleared, then set as soon as any
            // font node's auth mode equals TRIAL_USING, and the scan stops at the first match.
            for (int i = 0; i < AR_FontList.xdFontListDoc.ChildNodes[0].ChildNodes.Count; i++)
            {
                if (AR_FontList.FontAuthMode.TRIAL_USING.Equals(AR_FontList.xdFontListDoc.ChildNodes[0].ChildNodes[i].SelectSingleNode(AR_FontList.FONTLIST_NODE_AUTHMODE).InnerText))
                {
                    AR_Parameter.f_HasUsingTrial = true;
                    break;
                }
            }

            // 最後回報已有哪些字型授權不足被Unload了
            string strTempMsg = string.Empty;
            // Names recorded by AW_CheckLicense are reported only as a count, and the list is
            // cleared so the next check starts empty.
            if (AR_FontList.listUnloadedFontName.Count > 0)
            {
                strTempMsg = AR_Parameter.PM_GetStringFromResource("strMsgRefresh_UnloadDetail", AR_FontList.listUnloadedFontName.Count.ToString());
                AR_FontList.listUnloadedFontName.Clear();
                AR_MessageBox.ActivateMessageBox(AR_MessageBox.MsgBoxMode.MODE_MESSAGE, AR_MessageBox.MsgBoxIcon.ICON_INFO, AR_MessageBox.MsgBoxButtonSet.BUTTONSET_OK, string.Empty, strTempMsg);
            }

            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker, "Flow: Check license: Done");
            MT_WorkerFinished();
        }

        /// <summary>
        /// 結束程式前解除字型安裝的工作線程動作
        /// </summary>
        public static void WK_UnloadFontWhenClosing()
        {
            MT_WorkerStarted(flowMode.CLOSING);
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker, "Flow: Unloading: Start");

            // 如果有安裝字型才會進行Unload作業
            if (AR_Parameter.intLoadedFont != 0)
            {
                // The unload work and its closing box run only when intLoadedFont is nonzero;
                // otherwise the flow finishes at once with no box.
                longProgress = 0;
                strProgress = AR_Parameter.PM_GetStringFromResource("strMsgClosing") + longProgress.ToString() + "%";
                // Opens a closing box with no buttons before unloading. DeactivateMessageBox below
                // closes it once unloading has succeeded.
                AR_MessageBox.ActivateMessageBox(AR_MessageBox.MsgBoxMode.MODE_CLOSING, AR_MessageBox.MsgBoxIcon.ICON_NONE, AR_MessageBox.MsgBoxButtonSet.BUTTONSET_NONE, AR_Parameter.PM_GetStringFromResource("strMsgClosing"), string.Empty, -1);
                int intTemp = AW_UnloadFontsWhenClosing();
                if (intTemp < 0)
                {
                    // 理論上只有一種狀況，解除過程中有安全軟體把System font設為唯讀，或是不給新增檔案。
                    AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker, "Flow: Unloading: Failed, program terminated.");
                    // On failure the flow reports FAILED and skips cleaning the secret cache.
                    MT_WorkerFailed();
                    return;
                }
                // 清除Secret暫存
                AW_CleanSecretCache();
                AR_MessageBox.DeactivateMessageBox();
            }
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker, "Flow: Unloading: Done");
            MT_WorkerFinished();
        }

        /// <summary>
        /// 套用選中字型變更的工作線程動作
        /// </summary>
        public static void WK_ApplyChanges()
        {
            MT_WorkerStarted(flowMode.APPLY_CHANGE);
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker, "Flow: Apply changes: Start");
            int intTemp = 0;

            longProgress = 0;
            // The filtered list is rebuilt with the UI's current filter option before counting
            // tasks, so list items reflect the latest font data.
            strProgress = AR_Parameter.PM_GetStringFromResource("strFliProgressConnecting");

            // 需要把字型清單最新的狀況做一次複製，另外把複製表格裡的字型歸類出來，然後得到工作清單，然後下一步做為準備工作。
            AW_SetFilteredFontList(AR_FontList.enumFontListFilterOption);
            // AW_CalculateTasks rebuilds ltWorkingFontList from the selected fonts and returns the
            // number of tasks, or ERRORCODE_USERCANCELED when the user declines a large load.
            intTemp = AW_CalculateTasks();

            // 看看是不是需要什麼都不做直接跳出??
            if (intTemp == 0)
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker, "Flow: Apply changes: No font is selected");
                MT_WorkerFinished();
                return;
            }
            // 或是使用者取消??
            if (intTemp == ERRORCODE_USERCANCELED)
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker, "Flow: Apply changes: User canceled");
                MT_WorkerFinished();
                return;
            }
            // 或是遇到什麼錯誤令上頭的函式自己跳了錯誤訊息
            if (intTemp < 0)
            {
                // All three early exits report FINISHED; the flow's outcome is carried by the log
                // and by strProgress, not by f_Finished.
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker, "Flow: Apply changes: Failed");
                MT_WorkerFinished();
                return;
            }

            // 歸零下載率統計
            AR_Downloader.longTotalSize = 0;
            // Both download counters are zeroed so the downloader's rate display starts fresh.
            // AW_ApplyChanges then sets longTotalSize itself.
            AR_Downloader.longDownloadSize = 0;

            // 正式進行安裝解除的動作
            AW_ApplyChanges();

            longProgress = 100;
            // The final text shows the count returned by AW_CalculateSelectedFonts with 100%. The
            // success count from AW_ApplyChanges is not used here.
            strProgress = AR_Parameter.PM_GetStringFromResource("strFliProgressLoading", AW_CalculateSelectedFonts().ToString()) + longProgress.ToString() + "%";
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker, "Flow: Apply changes: Done");
            MT_WorkerFinished();
        }

        /// <summary>
        /// 刪除群組的工作線程動作(需要跑網址所以要做成工作線程)
        /// </summary>
        public static void WK_DeleteGroup()
        {
            MT_WorkerStarted(flowMode.GROUP_DELETE);
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker, "Flow: Delete Group: Start");
            string strGroupId = strArrArgs[0];      // 這個因為是做為刪除時的對象所以 0 和 1 都要拿
            string strGroupName = strArrArgs[1];
            // The group name from strArrArgs[1] is formatted into the confirmation text, while the
            // id in strArrArgs[0] selects what is deleted.
            AR_MessageBox.MsgBoxResult msgBoxResult = AR_MessageBox.ActivateMessageBox(AR_MessageBox.MsgBoxMode.MODE_MESSAGE, AR_MessageBox.MsgBoxIcon.ICON_QUESTION, AR_MessageBox.MsgBoxButtonSet.BUTTONSET_YES_NO, string.Empty, AR_Parameter.PM_GetStringFromResource("strMsgGeneral_ConfirmDeleteGroup", strGroupName));
            // Only RESULT_OK deletes. RESULT_CANCEL reports CANCELED, and any other result
            // finishes without deleting anything.
            if (msgBoxResult == AR_MessageBox.MsgBoxResult.RESULT_OK)
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker+1, "MsgBoxResult = ok");
                // The return value is not checked; AW_DeleteGroup returns 0 on every path.
                AW_DeleteGroup(strGroupId);
            }
            else if (msgBoxResult == AR_MessageBox.MsgBoxResult.RESULT_CANCEL)
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 1, "MsgBoxResult = cancel");
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker, "Flow: Delete Group: User canceled");
                MT_WorkerCanceled();
                return;
            }
            else
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 1, "MsgBoxResult = else");
            }
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker, "Flow: Delete Group: Done");
            MT_WorkerFinished();
        }

        /// <summary>
        /// 執行字型篩選動作(需要跑網址所以要做成工作線程)
        /// </summary>
        public static void WK_Search()
        {
            MT_WorkerStarted(flowMode.SEARCH);
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker, "Flow: Search: Start");
            int intTemp = 0;
            // The mode comes from f_IsAdvancedSearch. FL_SetFilteredFontList builds the filtered
            // list and may return the connector's connection-failure code.
            if (AR_Parameter.f_IsAdvancedSearch)
            {
                intTemp = AW_SetFilteredFontList(AR_FontList.FontListFilterOption.ADV_SEARCH);
            }
            else
            {
                intTemp = AW_SetFilteredFontList(AR_FontList.FontListFilterOption.SEARCH);
            }
            // A connection failure gets its own warning text. Both failure paths report CANCELED
            // rather than FAILED.
            if (intTemp == AR_WebApiConnector.RETURNCODE_FAILED_CONNECTION)
            {
                AR_MessageBox.ActivateMessageBox(AR_MessageBox.MsgBoxMode.MODE_MESSAGE, AR_MessageBox.MsgBoxIcon.ICON_WARNING, AR_MessageBox.MsgBoxButtonSet.BUTTONSET_OK, string.Empty, AR_Parameter.PM_GetStringFromResource("strMsgSearch_NetworkError"));
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker, "Flow: Search: Codepoint search needs network. but the connection is failure.");
                MT_WorkerCanceled();
                return;
            }
            else if (intTemp < 0)
            {
                AR_MessageBox.ActivateMessageBox(AR_MessageBox.MsgBoxMode.MODE_MESSAGE, AR_MessageBox.MsgBoxIcon.ICON_ERROR, AR_MessageBox.MsgBoxButtonSet.BUTTONSET_OK, string.Empty, AR_Parameter.PM_GetStringFromResource("strMsgSearch_Error"));
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker, "Flow: Search: Failure due to some error.");
                MT_WorkerCanceled();
                return;
            }
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker, "Flow: Search: Done");
            MT_WorkerFinished();
        }

        /// <summary>
        /// 初始化ServerConfig
        /// </summary>
        /// <returns></returns>
        public static int AW_InitServerConfig()
        {
            // Like the config and save wrappers that follow, this returns the module's own result
            // code unchanged, so callers see AR_ServerConfig's codes directly.
            return AR_ServerConfig.SV_InitServerConfigByDefaultValues();
        }

        /// <summary>
        /// 從檔案讀取ServerConfig
        /// </summary>
        /// <returns></returns>
        public static int AW_LoadServerConfig()
        {
            return AR_ServerConfig.SV_LoadServerConfigFromFile();
        }
        /// <summary>
        /// 將ServerConfig寫到檔案
        /// </summary>
        /// <returns></returns>
        public static int AW_SaveServerConfig()
        {
            return AR_ServerConfig.SV_SaveServerConfigToFile();
        }

        /// <summary>
        /// 讀取聯絡窗口資訊
        /// </summary>
        /// <param name="strLanguage">指定語言</param>
        /// <returns></returns>
        public static int AW_LoadContactInfo(string strLanguage)
        {
            return AR_ServerConfig.SV_LoadContactInfoFromFile(strLanguage);
        }

        /// <summary>
        /// 讀取UserInfo
        /// </summary>
        /// <returns></returns>
        public static int AW_LoadUserInfo()
        {
            int intTemp = 0;
            // A missing file is reported as -1 without reading anything; in WK_LoadFontWhenInit
            // this fails step 1.
            if (File.Exists(AR_Path.strUserInfoFilePath))
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 1, "Load user info: File exists.");
                intTemp = AR_UserInfo.US_LoadUserInfoFromFile();
            }
            else
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.WARNI, AR_Logger.intSpaceWorker + 1, "Load user info: File do not exists. We continue by new installation.");
                intTemp = -1;
            }
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 1, "Load user info: Done");
            return intTemp;
        }

        /// <summary>
        /// 將UserInfo寫到檔案
        /// </summary>
        /// <returns></returns>
        public static int AW_SaveUserInfo()
        {
            return AR_UserInfo.US_SaveUserInfoToFile();
        }

        /// <summary>
        /// 登出並清除使用者資料
        /// </summary>
        public static void AW_ClientLogOut()
        {
            // Three separate deletions, each in its own try block, so one failure such as a locked
            // file or a missing path does not stop the others. Failures are only logged. The
            // directory deletes pass true, so their contents go too.
            try
            {
                Directory.Delete(AR_Path.strUserDataDirPathN, true);
            }
            catch
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.WARNI, AR_Logger.intSpaceWorker, "AW: Client log out: delete " + AR_Path.strUserDataDirPathN + " failed");
            }

            try
            {
                File.Delete(AR_Path.strUserConfigFilePath);
            }
            catch
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.WARNI, AR_Logger.intSpaceWorker, "AW: Client log out: delete " + AR_Path.strUserConfigFilePath + " failed");
            }

            try
            {
                Directory.Delete(AR_Path.strDownloadDirPathN, true);
            }
            catch
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.WARNI, AR_Logger.intSpaceWorker, "AW: Client log out: delete " + AR_Path.strDownloadDirPathN + " failed");
            }
        }

        /// <summary>
        /// 將UserConfig初始化為預設值
        /// </summary>
        public static void AW_InitUserConfig()
        {
            AR_UserConfig.UC_InitUserConfigByDefaultValues();
        }

        /// <summary>
        /// 將UserConfig讀取自檔案
        /// </summary>
        /// <returns></returns>
        public static int AW_LoadUserConfig()
        {
            return AR_UserConfig.UC_LoadUserConfigFromFile();
        }

        /// <summary>
        /// 將UserConfig寫到檔案
        /// </summary>
        /// <returns></returns>
        public static int AW_SaveUserConfig()
        {
            return AR_UserConfig.UC_SaveUserConfigToFile();
        }

        /// <summary>
        /// 清理Secret暫存檔
        /// </summary>
        /// <returns></returns>
        public static int AW_CleanSecretCache()
        {
            // Directory.GetFiles is outside any try, so a missing secret directory throws to the
            // caller. Only top-level files are listed, per-file delete errors are swallowed, and
            // the result is 0 regardless.
            string[] strArrFileList = Directory.GetFiles(AR_Path.strSecretDirPathN);

            for (int i = 0; i < strArrFileList.Length; i++)
            {
                try
                {
                    // 刪除。(通常可刪除應該都是中斷運作上次前都沒成功Unload的字型)
                    File.Delete(strArrFileList[i]);
                }
                catch
                {
                }
            }

            return 0;
        }

        /// <summary>
        /// 清理下載暫存檔
        /// </summary>
        /// <param name="f_Manual">是否由手動觸發</param>
        /// <returns></returns>
        public static int AW_CleanCache(bool f_Manual)
        {
            // 取得檔名
            string[] strArrFileList = Directory.GetFiles(AR_Path.strDownloadDirPathN);
            // Bare file names are cut from the full paths by dropping the directory path plus one
            // separator. For example, with a directory path of length 4, "C:\d\f.ttf" becomes
            // "f.ttf".
            string[] strArrFileName = new string[strArrFileList.Length];
            for (int i = 0; i < strArrFileList.Length; i++)
            {
                strArrFileName[i] = strArrFileList[i].Substring(AR_Path.strDownloadDirPathN.Length+1);
            }

            for (int i = 0; i < strArrFileName.Length; i++)
            {
                // 找出檔名在字型檔清單裡的順位
                int intIndex = -1;
                // For each cached file, the font list is searched for the first node with the same
                // file name. That node's loaded flag is parsed, and empty or unparsable text
                // counts as not loaded.
                bool f_IsLoaded = false;
                for (int j = 0; j < AR_FontList.xdFontListDoc.ChildNodes[0].ChildNodes.Count; j++)
                {
                    string strTempDownloadName = AR_FontList.xdFontListDoc.ChildNodes[0].ChildNodes[j].SelectSingleNode(AR_FontList.FONTLIST_NODE_FILENAME).InnerText;
                    if (strArrFileName[i].Equals(strTempDownloadName))
                    {
                        intIndex = j;
                        string strTempIsLoaded = AR_FontList.xdFontListDoc.ChildNodes[0].ChildNodes[j].SelectSingleNode(AR_FontList.FONTLIST_NODE_ISLOADED).InnerText;
                        if (!string.IsNullOrEmpty(strTempIsLoaded))
                        {
                            Boolean.TryParse(strTempIsLoaded, out f_IsLoaded);
                        }
                        else
                        {
                            f_IsLoaded = false;
                        }
                        break;
                    }
                }
                // There are three outcomes. A listed, loaded font keeps its file. A listed,
                // unloaded font whose last use is older than intAutoCleanCacheDays, or of any age
                // when f_Manual is true, is deleted. A file the list does not know is always
                // deleted. A listed, unloaded font with an empty last-use time is kept, even in
                // manual mode.
                if (intIndex >= 0)
                {
                    if (!f_IsLoaded)
                    {
                        // 發現是列在檔名清單裡，但是並沒有被安裝的檔案
                        string strLastUsingTime = AR_FontList.xdFontListDoc.ChildNodes[0].ChildNodes[intIndex].SelectSingleNode(AR_FontList.FONTLIST_NODE_LASTUSINGTIME).InnerText;
                        if (!string.IsNullOrEmpty(strLastUsingTime))
                        {
                            DateTime tempLastUsingTime = AR_Math.MA_ConvertStringToDateTime(strLastUsingTime);
                            // Age is whole elapsed time in days. With intAutoCleanCacheDays at 30,
                            // a file last used 31 days ago (31 > 30) is deleted, and one used 29.5
                            // days ago is kept.
                            TimeSpan diffResult = DateTime.Now.ToLocalTime().Subtract(tempLastUsingTime);
                            if (diffResult.TotalDays > AR_UserConfig.intAutoCleanCacheDays || f_Manual)
                            {
                                // 而且更新時間已超過一定天數，或是manual模式，就刪掉
                                try
                                {
                                    File.Delete(AR_Path.strDownloadDirPathN + "\\" + strArrFileName[i]);
                                }
                                catch
                                {
                                    AR_Logger.LG_AddLog(AR_Logger.LogLevel.WARNI, AR_Logger.intSpaceLib, "Delete tmp file failed.");
                                }
                            }
                        }
                    }
                }
                else
                {
                    // 發現是下載暫存資料夾裡出現，但是檔名清單裡完全不知道怎麼安裝還原的檔案
                    try
                    {
                        File.Delete(strArrFileList[i]);
                    }
                    catch
                    {
                        AR_Logger.LG_AddLog(AR_Logger.LogLevel.WARNI, AR_Logger.intSpaceLib, "Delete tmp file failed.");
                    }
                    continue;
                }
            }
            // Returns 0 whatever was or was not deleted; failed deletions are only logged per
            // file.
            return 0;
        }

        /// <summary>
        /// 執行開機時啟動
        /// </summary>
        /// <param name="f_StartOnStartUp">開關旗標</param>
        /// <returns></returns>
        public static int AW_SetStartUp(bool f_StartOnStartUp)
        {
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 1, "Set start up: Start");
            int intTemp = 0;
            // Enabling copies the app shortcut into the startup folder and disabling deletes it;
            // the shortcut helper's return code is passed back unchanged.
            if (f_StartOnStartUp)
            {
                intTemp = AR_ShortCut.SC_CopyShortCutToStartUp();
            }
            else
            {
                intTemp = AR_ShortCut.SC_DeleteShortCutFromStartUp();
            }
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 1, "Set start up: Done");
            return intTemp;
        }

        /// <summary>
        /// 自動清理暫存檔(設定值)
        /// </summary>
        /// <param name="f_AutoCleanCache">開關</param>
        public static void AW_SetAutoCleanCache(bool f_AutoCleanCache)
        {
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 1, "Set clean cache: Start");
            // This setter and the others below set the value in memory first, then save the whole
            // user config, so the new value takes effect at once and persists. The save result is
            // not checked.
            AR_UserConfig.booAutoCleanCache = f_AutoCleanCache;
            AR_UserConfig.UC_SaveUserConfigToFile();
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 1, "Set clean cache: Done");
        }

        /// <summary>
        /// 套用系統Proxy設定
        /// </summary>
        /// <param name="f_UseSystemProxy">開關，true表示套用OS設定</param>
        public static void AW_SetSystemProxy(bool f_UseSystemProxy)
        {
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 1, "Set proxy: Start");
            // DefaultWebProxy applies to later web requests that do not set their own proxy, and
            // null means they connect directly. Expect100Continue is turned off only on the
            // system-proxy path, so request bodies are sent without waiting for a 100-Continue
            // reply.
            if (f_UseSystemProxy)
            {
                // True means to use OS proxy setting.
                System.Net.WebRequest.DefaultWebProxy = System.Net.WebRequest.GetSystemWebProxy();
                System.Net.ServicePointManager.Expect100Continue = false;
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 1, "Set proxy: Set network connection with OS proxy setting.");
            }
            else
            {
                // False doesn't use proxy server, connect directly.
                System.Net.WebRequest.DefaultWebProxy = null;
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 1, "Set proxy: Set network connection without any proxy.");
            }
            AR_UserConfig.booUseSystemProxy = f_UseSystemProxy;
            AR_UserConfig.UC_SaveUserConfigToFile();
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 1, "Set proxy: Done");
        }

        /// <summary>
        /// 設定是否在"我的字型"中顯示已安裝字型
        /// </summary>
        /// <param name="f_ShowFullFonts">開關</param>
        public static void AW_SetShowFullFonts(bool f_ShowFullFonts)
        {
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 1, "Set show full font: Start");
            AR_UserConfig.booShowFullFonts = f_ShowFullFonts;
            AR_UserConfig.UC_SaveUserConfigToFile();
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 1, "Set show full font: Done");
        }

        /// <summary>
        /// 開關是否提示授權即將到期
        /// </summary>
        /// <param name="f_ExpirationNotify">開關</param>
        public static void AW_SetExpirationNotify(bool f_ExpirationNotify)
        {
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 1, "Set expiration notify: Start");
            AR_UserConfig.booExpirationNotify = f_ExpirationNotify;
            AR_UserConfig.UC_SaveUserConfigToFile();
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 1, "Set expiration notify: Done");
        }

        /// <summary>
        /// 開關是否提示系統更新
        /// </summary>
        /// <param name="f_UpdateNotify">開關</param>
        public static void AW_SetUpdateNotify(bool f_UpdateNotify)
        {
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 1, "Set update notify: Start");
            AR_UserConfig.booUpdateNotify = f_UpdateNotify;
            AR_UserConfig.UC_SaveUserConfigToFile();
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 1, "Set update notify: Done");
        }

        /// <summary>
        /// 讀取項目群組清單
        /// </summary>
        /// <param name="boolMustBeUpdatedFromNetwork">是否強制更新。預設為false。</param>
        /// <returns></returns>
        public static int AW_LoadOrderList(bool boolMustBeUpdatedFromNetwork)
        {
            // Takes one of three paths. It fetches from the network and saves when any of the
            // listed conditions holds; otherwise it reads the file if no root is in memory;
            // otherwise it keeps the loaded list. Every failure, including an exception, returns
            // -8. For example, stored version 5 with server version 6 means a network fetch; both
            // at 5 with the file present, no forcing and no update info means the file or memory
            // path.
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 1, "Load order list: Start");
            try
            {
                int intTemp = 0;

                // get order list from network while
                // (1) new version available OR order data file is missing OR force to get from network OR show update info after refreshing/checking update.
                if (AR_Parameter.intNewOrderListVersion > AR_UserInfo.intOrderListVersion || !File.Exists(AR_Path.strOrderListFilePath) || boolMustBeUpdatedFromNetwork || AR_Parameter.f_ShowUpdateInfo)
                {
                    AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 1, "Load order list: Need to load from network");
                    // The version written to AR_UserInfo below is set only after the fetch and the
                    // save both succeed, so a failed fetch is retried the next time.
                    intTemp = AR_OrderList.OL_GetOrderListFromNetwork();
                    if (intTemp < 0)
                    {
                        AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceWorker + 1, "Load order list: Failed. Unable to get new order list from internet(" + intTemp + ")");
                        return -8;
                    }

                    intTemp = AR_OrderList.OL_SaveOrderListToFile();
                    if (intTemp < 0)
                    {
                        AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceWorker + 1, "Load order list: Failed. Unable to save new order list to file(" + intTemp + ")");
                        return -8;
                    }

                    // 把本次收到的CommonDataVersion寫進紀錄(此處不存檔，會隨後另存)
                    AR_UserInfo.intOrderListVersion = AR_Parameter.intNewOrderListVersion;
                }
                // load order list from update info file
                else if (AR_OrderList.xnOrderListRoot == null)
                {
                    // Reading the file only when no root is in memory means repeated calls without
                    // a new version do no file I/O.
                    AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 1, "Load order list: No need to load from network");

                    intTemp = AR_OrderList.OL_GetOrderListFromFile();
                    if (intTemp < 0)
                    {
                        AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceWorker + 1, "Load order list: Failed. Unable to get order list from file(" + intTemp + ")");
                        return -8;
                    }
                }
                else
                {
                    AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 1, "Load order list: No need to reload");
                }
            }
            catch (Exception e)
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceWorker + 1, "Load order list: Exception, " + e.Message);
                return -8;
            }

            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 1, "Load order list: Done");
            return 0;
        }

        /// <summary>
        /// 啟動項目群組
        /// </summary>
        /// <param name="strItemGroupActivationStr">項目群組的內容</param>
        /// <returns></returns>
        public static int AW_ActivateItemGroup(string strItemGroupActivationStr)
        {
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker+1, "AW: Activate item group: Start");
            int intTemp = 0;
            bool booPwIsChanged = false;
            // Activate first
            intTemp = AR_WebApiConnector.WA_ActivateItems(strItemGroupActivationStr, string.Empty);
            // The activation result text is read from AR_Parameter right after each call; this
            // local copy is not used further in this method.
            string whoops = AR_Parameter.strWebApiResult_ActivateItems;

            // Repeats while the server rejects the credentials. Each pass shows an error and then
            // a re-login box. A retry resends the activation with the password typed there, and
            // any other answer returns ERRORCODE_USERCANCELED. The first attempt sent an empty
            // password argument.
            while (intTemp == AR_WebApiConnector.RETURNCODE_FAILED_MEMBER_AUTHENTICATE)
            {
                AR_MessageBox.ActivateMessageBox(AR_MessageBox.MsgBoxMode.MODE_MESSAGE, AR_MessageBox.MsgBoxIcon.ICON_WARNING, AR_MessageBox.MsgBoxButtonSet.BUTTONSET_OK, string.Empty, AR_Parameter.PM_GetStringFromResource("strMsgLogIn_ErrIdPwWrong"));
                booPwIsChanged = true;
                AR_MessageBox.MsgBoxResult msgBoxResult = AR_MessageBox.ActivateMessageBox(AR_MessageBox.MsgBoxMode.MODE_RELOGIN, AR_MessageBox.MsgBoxIcon.ICON_NONE, AR_MessageBox.MsgBoxButtonSet.BUTTONSET_RETRY, AR_Parameter.PM_GetStringFromResource("strMsgReLogIn_Title"), AR_Parameter.PM_GetStringFromResource("strMsgReLogIn_ContentAI"));
                if (msgBoxResult.Equals(AR_MessageBox.MsgBoxResult.RESULT_OK))
                {
                    AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker+1, "AW: Activate item group: re-login");
                    // Activate again
                    intTemp = AR_WebApiConnector.WA_ActivateItems(strItemGroupActivationStr, AR_MessageBox.strMessageMemberPw);
                    whoops = AR_Parameter.strWebApiResult_ActivateItems;
                }
                else
                {
                    AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 1, "AW: Activate item group: Failed, re-login canceled");
                    intTemp = ERRORCODE_USERCANCELED;
                    return intTemp;
                }
            }

            // Device logout and any other negative code both return the raw connector code
            // unchanged; this separate branch only changes the log text.
            if (intTemp == AR_WebApiConnector.RETURNCODE_FAILED_DEVICE_LOGOUT)
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceWorker, "AW: Activate item group: Rejected.");
                return intTemp;
            }

            if (intTemp < 0)
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceWorker, "AW: Activate item group: Failed.");
                return intTemp;
            }

            // If the password was updated, the Config file must also be updated immediatly
            if (booPwIsChanged)
            {
                // The typed password is saved only after the server accepted it, so a wrong
                // retyped password is not written to the user info file by this method.
                AR_UserInfo.strMemberPw = AR_MessageBox.strMessageMemberPw;
                AR_UserInfo.US_SaveUserInfoToFile();
            }

            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker+1, "AW: Activate item group: Done");
            return 0;
        }

        /// <summary>
        /// 讀取新聞清單
        /// </summary>
        /// <param name="boolMustBeUpdatedFromNetwork">是否強制更新</param>
        /// <returns></returns>
        public static int AW_LoadNewsList(bool boolMustBeUpdatedFromNetwork)
        {
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 1, "Load news list: Start");
            try
            {
                // 如果新聞資料有新版本或是沒有檔案則重新取得
                int intTemp = 0;

                // Uses the same conditions as the order list. On the network path, the old file
                // (if present) is loaded first so NL_MergeNewsList can combine old and new entries
                // before saving. Without those conditions it rereads the file every time, with no
                // in-memory shortcut. Every failure returns -8.
                if (AR_Parameter.intNewNewsListVersion > AR_UserInfo.intNewsListVersion || !File.Exists(AR_Path.strNewsListFilePath) || boolMustBeUpdatedFromNetwork || AR_Parameter.f_ShowUpdateInfo)
                {
                    AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 1, "Load news list: Need to load from network");
                    AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 1, "Load news list: Get old news list: Start");

                    // 取得檔案中舊資料
                    if (File.Exists(AR_Path.strNewsListFilePath))
                    {
                        // Reading the old file is skipped when it does not exist, and the flow
                        // goes straight to the network fetch.
                        intTemp = AR_NewsList.NL_GetNewsListFromFile();
                        if (intTemp < 0)
                        {
                            AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceWorker + 1, "Load news list: Failed. Unable to load old news list from file.");
                            return -8;
                        }
                    }

                    AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 1, "Load news list: Get new news list: Start");
                    // 從網路連線取得新資料
                    intTemp = AR_NewsList.NL_GetNewsListFromNetwork();
                    if (intTemp < 0)
                    {
                        AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceWorker + 1, "Load news list: Failed. Unable to get new news list from internet(" + intTemp + ")");
                        return -8;
                    }

                    // 合併新舊資料
                    intTemp = AR_NewsList.NL_MergeNewsList();
                    if (intTemp < 0)
                    {
                        AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceWorker + 1, "Load news list: Failed. Unable merge old news list and new news list.");
                        return -8;
                    }

                    AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 1, "Load news list: Save news list: Start");

                    // 將合併完的資料存檔
                    intTemp = AR_NewsList.NL_SaveNewsListToFile();
                    if (intTemp < 0)
                    {
                        AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceWorker + 1, "Load news list: Failed. Unable to save merged news list to file.");
                        return -8;
                    }

                    // 把本次收到的CommonDataVersion寫進紀錄(此處不存檔，會隨後另存)
                    AR_UserInfo.intNewsListVersion = AR_Parameter.intNewNewsListVersion;
                }
                else
                {
                    AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 1, "Load news list: File");
                    // On this path the news list is reread from file on every call, even when it
                    // is already in memory.
                    intTemp = AR_NewsList.NL_GetNewsListFromFile();
                    if (intTemp < 0)
                    {
                        AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceWorker + 1, "Load news list: Failed. Unable to get news list from file(" + intTemp + ")");
                        return -8;
                    }
                }
            }
            catch (Exception e)
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceWorker + 1, "Load news list: Exception, " + e.Message);
                return -8;
            }
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 1, "Load news list: Done");
            return 0;
        }

        /// <summary>
        /// 儲存新聞清單
        /// </summary>
        /// <returns></returns>
        public static int AW_SaveNewsList()
        { 
            return AR_NewsList.NL_SaveNewsListToFile();
        }

        /// <summary>
        /// 讀取群組清單
        /// </summary>
        /// <param name="boolMustBeUpdatedFromNetwork"></param>
        /// <returns></returns>
        public static int AW_LoadGroupList(bool boolMustBeUpdatedFromNetwork)
        {
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 1, "Load group list: Start");
            try
            {
                // 如果群組資料有新版本或是沒有檔案則重新取得
                int intTemp = 0;

                // Unlike the order, font and news loaders, f_ShowUpdateInfo does not force a
                // network fetch here. Failures return -9.
                if (AR_Parameter.intNewGroupListVersion > AR_UserInfo.intGroupListVersion  || !File.Exists(AR_Path.strGroupListFilePath) || boolMustBeUpdatedFromNetwork)
                {
                    AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 1, "Load group list: Need to load from network");
                    AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 1, "Load group list: Get old group list: Start");

                    // 取得檔案中舊資料
                    if (File.Exists(AR_Path.strGroupListFilePath))
                    {
                        // As with news, the old list is read before fetching so GL_MergeGroupList
                        // has both sides to merge.
                        intTemp = AR_GroupList.GL_GetGroupListFromFile();
                        if (intTemp < 0)
                        {
                            AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceWorker + 1, "Load group list: Failed. Unable to load old group list from file.");
                            return -9;
                        }
                    }

                    AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 1, "Load group list: Get new group list: Start ");
                    // 從網路連線取得新資料
                    intTemp = AR_GroupList.GL_GetGroupListFromNetwork();
                    if (intTemp < 0)
                    {
                        AR_Logger.LG_AddLog(AR_Logger.LogLevel.WARNI, AR_Logger.intSpaceWorker + 1, "Load group list: Failed. Unable to load new group list from internet.");
                        return -9;
                    }

                    AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 1, "Load group list: Merge old group list and new group list: Start");
                    // 合併新舊資料
                    intTemp = AR_GroupList.GL_MergeGroupList();
                    if (intTemp < 0)
                    {
                        AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceWorker + 1, "Load group list: Failed. Unable merge old group list and new group list.");
                        return -9;
                    }

                    AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 1, "Load group list: Save group list: Start");
                    // 將合併完的資料存檔
                    intTemp = AR_GroupList.GL_SaveGroupListToFile();
                    if (intTemp < 0)
                    {
                        AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceWorker + 1, "Load group list: Failed. Unable to save merged group list to file.");
                        return -9;
                    }

                    // After the merged list is saved, the group id list and group-font map are
                    // rebuilt and the map is saved. User info is then saved immediately, whereas
                    // the order, font and news loaders leave saving to a later step.
                    AR_GroupList.GL_RefreshGroupIdListAndGroupFontMap();

                    AR_GroupList.GL_SaveGroupFontMapToFile();

                    // 存下UserInfo(此處存檔，以防熱刷新發生當機等錯誤重啟並無法送出版號)
                    AR_UserInfo.US_SaveUserInfoToFile();
                }
                // 如果沒有新版本就先取得暫存的舊資料
                else if (AR_GroupList.xdGroupListDoc.ChildNodes[0] == null)
                {
                    // ChildNodes[0] of the document is the loaded test: the node-list indexer
                    // yields null when no root has been read yet, and that triggers the file read.
                    AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 1, "Load group list: No need to load from network");

                    intTemp = AR_GroupList.GL_GetGroupListFromFile();
                    if (intTemp < 0)
                    {
                        AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceWorker + 1, "Load group list: Failed. Unable to load old group list from file.");
                        return -9;
                    }
                }
                else
                {
                    AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 1, "Load group list: No need to reload");
                }
            }
            catch(Exception e)
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceWorker + 1, "Load group list: Failed. Exception, " + e.Message);
                return -9;
            }
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 1, "Load group list: Done.");
            return 0;
        }

        /// <summary>
        /// 將群組清單寫到檔案中
        /// </summary>
        /// <returns></returns>
        public static int AW_SaveGroupList()
        {
            return AR_GroupList.GL_SaveGroupListToFile();
        }

        /// <summary>
        /// 將群組字型交叉表寫到檔案中
        /// </summary>
        /// <returns></returns>
        public static int AW_SaveGroupFontMap()
        {
            return AR_GroupList.GL_SaveGroupFontMapToFile();
        }

        /// <summary>
        /// 重新命名群組名稱
        /// </summary>
        /// <param name="strGroupId">群組代號</param>
        /// <param name="strNewGroupName">新名稱</param>
        public static void AW_RenameGroup(string strGroupId, string strNewGroupName)
        {
            // Finds the first group whose id attribute matches and writes the new name into all
            // four language name attributes. An unknown id changes nothing, and nothing is saved
            // here.
            for (int i = 0; i < AR_GroupList.xdGroupListDoc.ChildNodes[0].ChildNodes.Count; i++)
            {
                if (AR_GroupList.xdGroupListDoc.ChildNodes[0].ChildNodes[i].Attributes[AR_GroupList.GROUPLIST_ATTR_GROUP_GROUPID].Value.Equals(strGroupId))
                {
                    AR_GroupList.xdGroupListDoc.ChildNodes[0].ChildNodes[i].Attributes[AR_GroupList.GROUPLIST_ATTR_GROUP_NAMEENG].Value = strNewGroupName;
                    AR_GroupList.xdGroupListDoc.ChildNodes[0].ChildNodes[i].Attributes[AR_GroupList.GROUPLIST_ATTR_GROUP_NAMECHT].Value = strNewGroupName;
                    AR_GroupList.xdGroupListDoc.ChildNodes[0].ChildNodes[i].Attributes[AR_GroupList.GROUPLIST_ATTR_GROUP_NAMECHS].Value = strNewGroupName;
                    AR_GroupList.xdGroupListDoc.ChildNodes[0].ChildNodes[i].Attributes[AR_GroupList.GROUPLIST_ATTR_GROUP_NAMEJPN].Value = strNewGroupName;
                    break;
                }
            }
        }

        /// <summary>
        /// 將選中字型與指定群組做關連或脫離
        /// </summary>
        /// <param name="strGroupId">群組代號是什麼</param>
        /// <param name="f_JoinOrLeave">旗標：true為關連，false為脫離</param>
        public static void AW_JoinOrLeaveGroup(string strGroupId, bool f_JoinOrLeave)
        {
            // For each selected font, finds its column and the group's row in
            // listlistGroupFontMap, sets that cell to the true or false marker, and clears the
            // font's selection mark. Row 0 holds font ids from column 2 on, and column 0 of later
            // rows holds group ids, which is why the searches start at 2 and 1. Nothing is saved
            // here.
            for (int i = 0; i < AR_FontList.xdFontListDoc.ChildNodes[0].ChildNodes.Count; i++)
            {
                string strTemp = AR_FontList.xdFontListDoc.ChildNodes[0].ChildNodes[i].SelectSingleNode(AR_FontList.FONTLIST_NODE_ISSELECTED).InnerText;
                if (strTemp == AR_FontList.FONTLIST_DATA_ISSELECTED_SELECTED.ToString())
                {
                    // 取得Selected字型的fontId
                    string strFontId = AR_FontList.xdFontListDoc.ChildNodes[0].ChildNodes[i].Attributes[AR_FontList.FONTLIST_ATTR_FONTID].Value;

                    // 在GFM找到fontId欄位
                    int intFontIndex = -1;
                    // There is no break, so if an id appears twice, the last match wins.
                    for (int j = 2; j < AR_GroupList.listlistGroupFontMap[0].Count; j++)
                    {
                        if (AR_GroupList.listlistGroupFontMap[0][j].Equals(strFontId))
                        {
                            intFontIndex = j;
                        }
                    }

                    // 在GFM找到GroupId欄位
                    int intGroupIndex = -1;
                    for (int j = 1; j < AR_GroupList.listlistGroupFontMap.Count; j++)
                    {
                        if (AR_GroupList.listlistGroupFontMap[j][0].Equals(strGroupId))
                        {
                            intGroupIndex = j;
                        }
                    }


                    // 將此選中字型與群組連結或解除連結
                    try
                    {
                        // A font or group missing from the map leaves its index at -1, so this
                        // assignment throws. The catch logs both indexes and the loop carries on,
                        // and the font is deselected either way.
                        AR_GroupList.listlistGroupFontMap[intGroupIndex][intFontIndex] = f_JoinOrLeave ? AR_GroupList.GROUPFONTMAP_DATA_TRUE : AR_GroupList.GROUPFONTMAP_DATA_FALSE ;
                    }
                    catch
                    {
                        AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, 1, "AW: An error occured when modifying in GFM: f=" + intFontIndex.ToString() + ", g=" + intGroupIndex.ToString());
                    }

                    // 將該選的狀態清空
                    AR_FontList.xdFontListDoc.ChildNodes[0].ChildNodes[i].SelectSingleNode(AR_FontList.FONTLIST_NODE_ISSELECTED).InnerText = AR_FontList.FONTLIST_DATA_ISSELECTED_EMPTY.ToString();
                }
            }
        }

        /// <summary>
        /// 刪除群組
        /// </summary>
        /// <param name="strGroupId">群組代號</param>
        /// <returns></returns>
        public static int AW_DeleteGroup(string strGroupId)
        {
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 1, "Delete Group: Start, GroupId=" + strGroupId);

            // 刪除群組並將其後的群組順序往前移
            string strTemp2 = string.Empty;
            // Removes the first group node with the given id and keeps its sequence attribute, a
            // "prefix,number" pair, for renumbering.
            for (int i = 0; i < AR_GroupList.xdGroupListDoc.ChildNodes[0].ChildNodes.Count; i++)
            {
                if (AR_GroupList.xdGroupListDoc.ChildNodes[0].ChildNodes[i].Attributes[AR_GroupList.GROUPLIST_ATTR_GROUP_GROUPID].Value.Equals(strGroupId))
                {
                    strTemp2 = AR_GroupList.xdGroupListDoc.ChildNodes[0].ChildNodes[i].Attributes[AR_GroupList.GROUPLIST_ATTR_GROUP_SEQUENCE].Value;
                    AR_GroupList.xdGroupListDoc.ChildNodes[0].RemoveChild(AR_GroupList.xdGroupListDoc.ChildNodes[0].ChildNodes[i]);
                    break;
                }
            }

            // Every remaining group with the same prefix and a larger number moves down by one.
            // For example, deleting "A,2" from A,1 A,2 A,3 B,3 leaves A,1 A,2 B,3. If the id was
            // not found, strTemp2 stays empty and splits into one part, so only the error log
            // runs.
            string[] strArrGroupSequence = strTemp2.Split(new char[] { ',' });
            if (strArrGroupSequence.Length == 2)
            {
                int intDeletedSeq = 0;
                if (int.TryParse(strArrGroupSequence[1], out intDeletedSeq))
                {
                    for (int i = 0; i < AR_GroupList.xdGroupListDoc.ChildNodes[0].ChildNodes.Count; i++)
                    {
                        string strTemp1 = AR_GroupList.xdGroupListDoc.ChildNodes[0].ChildNodes[i].Attributes[AR_GroupList.GROUPLIST_ATTR_GROUP_SEQUENCE].Value;
                        string[] strArrTempSeq = strTemp1.Split(new char[] { ',' });
                        if (strArrTempSeq.Length == 2)
                        {
                            int intTempSeq = 0;
                            if (int.TryParse(strArrTempSeq[1],out intTempSeq) && strArrGroupSequence[0].Equals(strArrTempSeq[0]) && intDeletedSeq < intTempSeq)
                            {
                                intTempSeq--;
                                AR_GroupList.xdGroupListDoc.ChildNodes[0].ChildNodes[i].Attributes[AR_GroupList.GROUPLIST_ATTR_GROUP_SEQUENCE].Value = strArrTempSeq[0] + "," + intTempSeq;
                            }
                        }
                    }
                }
                else
                {
                    AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceWorker+1, "Delete Group: Can not parse the GroupSequence of the deleted target");
                }
            }
            else
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceWorker + 1, "Delete Group: Can not split the GroupSequence of the deleted target");
            }

            // Data Done
            AR_GroupList.GL_SaveGroupListToFile();

            // The group list was saved above even if renumbering failed. Next, the map row whose
            // first cell is the id is removed, starting at row 1 to skip the font-id header row,
            // and the map is saved.
            for (int i = 1; i < AR_GroupList.listlistGroupFontMap.Count; i++)
            {
                if (AR_GroupList.listlistGroupFontMap[i][0].Equals(strGroupId))
                {
                    AR_GroupList.listlistGroupFontMap.RemoveAt(i);
                    break;
                }
            }
            AR_GroupList.GL_SaveGroupFontMapToFile();
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 1, "Delete Group: Done");
            return 0;
        }

        /// <summary>
        /// 取得字型清單(有名單重刷功能，無MessageBox)
        /// </summary>
        /// <param name="boolMustBeUpdatedFromNetwork">是否強制更新(若取得清單時強制向網路要，需代參數成真)</param>
        /// <returns></returns>
        public static int AW_LoadFontList(bool boolMustBeUpdatedFromNetwork)
        {
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 1, "Load font list: Start");
            // The group-font map is reread from file on every call, whichever branch follows.
            AR_GroupList.GL_GetGroupFontMapFromFile();
            try
            {
                int intTemp = 0;

                // 如果字型清單資料有新版本或字型清單檔案或字型標籤清單檔案有遺失則需由網路取得新資料
                if (AR_Parameter.intNewFontListVersion > AR_UserInfo.intFontListVersion || !File.Exists(AR_Path.strFontListFilePath) || !File.Exists(AR_Path.strTagListFilePath) || boolMustBeUpdatedFromNetwork || AR_Parameter.f_ShowUpdateInfo)
                {
                    // A missing tag list file also forces a network fetch, because the tag list is
                    // only ever read from file alongside the font list.
                    AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 1, "Load font list: Need to load from network");
                    AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 1, "Load font list: Get old font list: Start");

                    // 取得檔案中舊資料
                    if (File.Exists(AR_Path.strFontListFilePath))
                    {
                        intTemp = AR_FontList.FL_GetFontListFromFile();
                        // The tag list is read only when the font list read returned exactly 0; a
                        // positive return neither reads tags nor counts as failure.
                        if (intTemp == 0)
                        {
                            AR_FontList.FL_GetTagListFromFile();
                        }
                        if (intTemp < 0)
                        {
                            AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceWorker + 1, "Load font list: Failed. Unable to load old font list from file.");
                            return -9;
                        }
                    }

                    AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 1, "Load font list: Get new font list: Start ");
                    // 從網路連線取得新資料
                    intTemp = AR_FontList.FL_GetFontListFromNetwork();
                    if (intTemp < 0)
                    {
                        AR_Logger.LG_AddLog(AR_Logger.LogLevel.WARNI, AR_Logger.intSpaceWorker + 1, "Load font list: Failed. Unable to load new font list from internet.");
                        return -9;
                    }

                    AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 1, "Load font list: Merge old font list and new font list: Start");
                    // 合併新舊資料
                    intTemp = AR_FontList.FL_MergeFontList();
                    if (intTemp < 0)
                    {
                        AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceWorker + 1, "Load font list: Failed. Unable merge old font list and new font list.");
                        return -9;
                    }

                    AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 1, "Load font list: Set FFL: Start");
                    // The merged list is filtered with ALL_AVAILABLE before saving, which replaces
                    // whatever filter the UI had set; failures return -9.
                    intTemp = AR_FontList.FL_SetFilteredFontList(AR_FontList.FontListFilterOption.ALL_AVAILABLE);
                    if (intTemp < 0)
                    {
                        AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceWorker + 1, "Load font list: Failed. Unable to set merged font list to variables.");
                        return -9;
                    }

                    AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 1, "Load font list: Save font list: Start");
                    // 將合併完的資料存檔
                    intTemp = AR_FontList.FL_SaveFontListToFile();
                    if (intTemp < 0)
                    {
                        AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceWorker + 1, "Load font list: Failed. Unable to save merged font list to file.");
                        return -9;
                    }

                    // 當前的Group資料要重新對應Font資料
                    AR_GroupList.GL_RefreshGroupDetailAndGroupFontMap();

                    // 把本次收到的CommonDataVersion寫進紀錄(此處不存檔，會隨後另存)
                    AR_UserInfo.intFontListVersion = AR_Parameter.intNewFontListVersion;
                }
                // 如果沒有新版本就先取得暫存的舊資料
                else if (AR_FontList.xdFontListDoc.ChildNodes[0] == null)
                {
                    // As in the group loader, a null first child of the document means nothing has
                    // been loaded, so the list and tags are read from file.
                    AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 1, "Load font list: No need to load from network");

                    intTemp = AR_FontList.FL_GetFontListFromFile();
                    if (intTemp == 0)
                    {
                        AR_FontList.FL_GetTagListFromFile();
                    }
                    if (intTemp < 0)
                    {
                        AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceWorker + 1, "Load font list: Failed. Unable to load old font list from file.");
                        return -9;
                    }
                }
                else
                {
                    AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 1, "Load font list: No need to reload");
                }
            }
            catch (Exception e)
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceWorker + 1, "Load font list: Failed. Exception, " + e.Message);
                return -9;
            }

            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 1, "Load font list: Done.");
            return 0;
        }

        /// <summary>
        /// 將字型清單寫到檔案
        /// </summary>
        /// <returns></returns>
        public static int AW_SaveFontList()
        {
            return AR_FontList.FL_SaveFontListToFile();
        }

        /// <summary>
        /// 回傳一份字型清單
        /// </summary>
        /// <param name="strFontId">字型代號</param>
        /// <returns></returns>
        public static XmlDocument AW_GetFontListNode(string strFontId)
        {
            return AR_FontList.FL_GetFontListNode(strFontId);
        }

        /// <summary>
        /// 重新取出字型篩選的清單並處理成清單
        /// </summary>
        /// <param name="enumFontListOption">字型篩選選項。</param>
        /// <returns></returns>
        public static int AW_SetFilteredFontList(AR_FontList.FontListFilterOption enumFontListOption)
        {
            return AR_FontList.FL_SetFilteredFontList(enumFontListOption);
        }

        /// <summary>
        /// 去檢查篩選清單中字型的預覽圖狀態
        /// </summary>
        /// <returns></returns>
        public static int AW_CheckPreviewImagesOfFilteredFontList()
        {
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 1, "Check preview file: Start");
            // Walks ltFilteredFontList in order and checks each font's preview images; the result
            // is 0 whatever the checks find.
            for (int i=0; i<AR_FontList.ltFilteredFontList.Count; i++)
            {
                AR_FontList.FL_CheckPreviewImages(AR_FontList.ltFilteredFontList[i].strFontId);
            }
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 1, "Check preview file: Done");
            return 0;
        }

        /// <summary>
        /// 去檢查單獨字型的預覽圖狀態
        /// </summary>
        /// <param name="strFontId">字型代號是？</param>
        public static void AW_CheckPreviewImagesOfSingleFont(string strFontId)
        {
            AR_FontList.FL_CheckPreviewImages(strFontId);
        }

        /// <summary>
        /// 清除選中狀態
        /// </summary>
        /// <returns></returns>
        public static int AW_ClearFontListSelection()
        {
            return AR_FontList.FL_ClearFontListSelection();
        }

        /// <summary>
        /// 計算有多少被選擇的字型
        /// </summary>
        /// <returns></returns>
        public static int AW_CalculateSelectedFonts()
        {
            return AR_FontList.FL_CalculateSelectedFonts();
        }

        /// <summary>
        /// 計算工作項目有多少
        /// </summary>
        /// <returns></returns>
        public static int AW_CalculateTasks()
        {
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 1, "Calculate tasks: Starts");
            // Clearing first makes every call rebuild the working list from scratch, so stale
            // tasks from a previous apply are not carried over.
            AR_FontList.ltWorkingFontList.Clear();
            int intTotalTask = 0;
            int intLoadTask = 0;
            int intUnloadTask = 0;

            for (int i = 0; i < AR_FontList.xdFontListDoc.ChildNodes[0].ChildNodes.Count; i++)
            {
                string strAlter = AR_FontList.xdFontListDoc.ChildNodes[0].ChildNodes[i].SelectSingleNode(AR_FontList.FONTLIST_NODE_ISSELECTED).InnerText;

                // 此處Selected為選中的狀態
                if (strAlter == AR_FontList.FONTLIST_DATA_ISSELECTED_SELECTED.ToString())
                {
                    // A selected font becomes an unload task if its loaded flag is true and a load
                    // task otherwise. Boolean.Parse throws on any text other than true or false,
                    // and nothing here catches that.
                    bool booIsLoaded = Boolean.Parse(AR_FontList.xdFontListDoc.ChildNodes[0].ChildNodes[i].SelectSingleNode(AR_FontList.FONTLIST_NODE_ISLOADED).InnerText);
                    if (booIsLoaded)
                    {
                        intUnloadTask++;
                    }
                    else
                    {
                        intLoadTask++;
                    }

                    AR_FontList.WorkingFontListItem itemTemp;
                    itemTemp = new AR_FontList.WorkingFontListItem();
                    itemTemp.strFontId = AR_FontList.xdFontListDoc.ChildNodes[0].ChildNodes[i].Attributes[AR_FontList.FONTLIST_ATTR_FONTID].Value;
                    if (booIsLoaded)
                    {
                        itemTemp.enumRealTimeLoadingStatus = AR_FontList.LoadingStatus.UNLOAD_QUEUEING;
                    }
                    else
                    {
                        itemTemp.enumRealTimeLoadingStatus = AR_FontList.LoadingStatus.LOAD_QUEUEING;
                    }
                    // intFontIndexInFL stores the node's position in the font list, so the list
                    // must not be reordered between this call and AW_ApplyChanges.
                    itemTemp.intFontIndexInFL = i;
                    AR_FontList.ltWorkingFontList.Add(itemTemp);
                }
            }
            intTotalTask = intLoadTask + intUnloadTask;
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 1, "Calculate tasks: Done, load=" + intLoadTask +", unload="+ intUnloadTask);

            // 察看清單中的動作量(若安裝數量過多還要再提示確認)
            if (intTotalTask == 0)
            {
                // With nothing selected, progress is set to finished right away and 0 is returned;
                // WK_ApplyChanges treats 0 as nothing to do.
                longProgress = 100;
                strProgress = AR_Parameter.PM_GetStringFromResource("strFliProgressResultEmpty");
            }
            // Only loads count toward the confirmation limit. For example, 21 loads and 5 unloads
            // ask with 26, 21 and 5, while 20 loads and 100 unloads do not ask. Only RESULT_CANCEL
            // aborts.
            if (intLoadTask > 20)
            {
                AR_MessageBox.MsgBoxResult msgBoxResult = AR_MessageBox.ActivateMessageBox(AR_MessageBox.MsgBoxMode.MODE_MESSAGE, AR_MessageBox.MsgBoxIcon.ICON_QUESTION, AR_MessageBox.MsgBoxButtonSet.BUTTONSET_YES_NO, string.Empty,  AR_Parameter.PM_GetStringFromResource("strMsgApplyChange_Confirm",intTotalTask.ToString(), intLoadTask.ToString(), intUnloadTask.ToString()));
                if (msgBoxResult == AR_MessageBox.MsgBoxResult.RESULT_CANCEL)
                {
                    AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 1, "Calculate tasks: User canceled");
                    return ERRORCODE_USERCANCELED;
                }
            }

            return intTotalTask;
        }

        /// <summary>
        /// 套用字型安裝或解除
        /// </summary>
        /// <returns></returns>
        public static int AW_ApplyChanges()
        {
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 1, "Apply changes: Calculate total file sizes: Start");
            AR_Downloader.longTotalSize = 0;
            // The first pass sums sizes only for fonts whose file is not already in the download
            // folder, giving the expected download total; empty, "0" or unparsable sizes count as
            // 0. For example, two fonts of 1000 and 2000 bytes, with the second already cached,
            // give a total of 1000. An abort stops the summing early.
            for (int i = 0; i < AR_FontList.ltWorkingFontList.Count; i++)
            {
                if (f_WorkAbort) break;
                int intTemp = AR_FontList.ltWorkingFontList[i].intFontIndexInFL;

                string strTempFileName = AR_FontList.xdFontListDoc.ChildNodes[0].ChildNodes[intTemp].SelectSingleNode(AR_FontList.FONTLIST_NODE_FILENAME).InnerText;
                string strTempFilePathName = AR_Path.strDownloadDirPathN + "\\" + strTempFileName;

                // check and calculate the total file size of the selected fonts.
                if (string.IsNullOrEmpty(strTempFileName) || !File.Exists(strTempFilePathName))
                {
                    string strTempFileSize = AR_FontList.xdFontListDoc.ChildNodes[0].ChildNodes[intTemp].SelectSingleNode(AR_FontList.FONTLIST_NODE_FILESIZE).InnerText;
                    // TryParse writes straight into the item's intFileSize; on failure, or for an
                    // empty or "0" size, the field is set to 0 so the sum stays valid.
                    if (string.IsNullOrEmpty(strTempFileSize) || "0".Equals(strTempFileSize) || !(Int32.TryParse(strTempFileSize, out AR_FontList.ltWorkingFontList[i].intFileSize)))
                    {
                        AR_FontList.ltWorkingFontList[i].intFileSize = 0;
                    }
                    AR_Downloader.longTotalSize += AR_FontList.ltWorkingFontList[i].intFileSize;
                }
            }
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 1, "Apply changes: Calculate total file sizes: Done");

            int intCounterSucc = 0;
            int intCounterFail = 0;
            string strFailName = string.Empty;

            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 1, "Apply changes: Load/Unload font files: Start");
            // The second pass processes tasks in list order. Once f_WorkAbort is set, each
            // remaining task starts at -1, so it is marked failed instead of being processed, and
            // it still appears in the failure summary.
            for (int i = 0; i < AR_FontList.ltWorkingFontList.Count; i++)
            {
                int intTemp1 = 0;
                if (f_WorkAbort) intTemp1 = -1;

                int intTemp2 = AR_FontList.ltWorkingFontList[i].intFontIndexInFL;
                bool booIsLoaded = Boolean.Parse(AR_FontList.xdFontListDoc.ChildNodes[0].ChildNodes[intTemp2].SelectSingleNode(AR_FontList.FONTLIST_NODE_ISLOADED).InnerText);

                // find the index of the list, cause loading occurs to the items in working font list
                // that will be going to be show. add this this little overhead to cope with UI display.
                for (int j = 0; j < AR_FontList.ltFilteredFontList.Count; j++)
                {
                    if (AR_FontList.ltWorkingFontList[i].strFontId.Equals(AR_FontList.ltFilteredFontList[j].strFontId))
                    {
                        if (booIsLoaded)
                        {
                            AR_FontList.ltFilteredFontList[j].enumLoadingStatus = AR_FontList.LoadingStatus.UNLOAD_PROCESSING;
                        }
                        else
                        {
                            AR_FontList.ltFilteredFontList[j].enumLoadingStatus = AR_FontList.LoadingStatus.LOAD_PROCESSING;
                        }
                        break;
                    }
                }
                // Both the working item and its filtered-list counterpart are marked PROCESSING
                // before the load or unload, so the UI can show which font is in progress.
                if (booIsLoaded)
                {
                    AR_FontList.ltWorkingFontList[i].enumRealTimeLoadingStatus = AR_FontList.LoadingStatus.UNLOAD_PROCESSING;
                }
                else
                {
                    AR_FontList.ltWorkingFontList[i].enumRealTimeLoadingStatus = AR_FontList.LoadingStatus.LOAD_PROCESSING;
                }

                if (intTemp1 == 0)
                {
                    // Loads follow one of two paths. A font in TRIAL mode is loaded and then
                    // switched to TRIAL_USING with an expiry time. Any other font must pass
                    // FL_CheckFontAuth first, or the task fails with -1. Unloads call FL_LoadFont
                    // with false and skip the license check.
                    if (!booIsLoaded)
                    {
                        // 檢查是否為試用履歷
                        if (AR_FontList.FontAuthMode.TRIAL.Equals(AR_FontList.xdFontListDoc.ChildNodes[0].ChildNodes[intTemp2].SelectSingleNode(AR_FontList.FONTLIST_NODE_AUTHMODE).InnerText))
                        {
                            // 篩選過是否可安裝
                            intTemp1 = AR_FontList.FL_LoadFont(intTemp2, true, true, true);

                            if (intTemp1 == 0)
                            {
                                // 如果成功安裝
                                // 還要補上試用過的紀錄
                                DateTime expiredTime = DateTime.Now.ToUniversalTime().AddMinutes(AR_Parameter.intTrialMinutes);
                                // The expiry is stored as a UTC "yyyyMMddHHmmss" string. For
                                // example, with 30 trial minutes, a trial started at 10:00 UTC
                                // stores an expiry of 10:30 UTC.
                                AR_FontList.xdFontListDoc.ChildNodes[0].ChildNodes[intTemp2].SelectSingleNode(AR_FontList.FONTLIST_NODE_EXPIREDTIME).InnerText = expiredTime.ToString("yyyyMMddHHmmss");
                                AR_FontList.xdFontListDoc.ChildNodes[0].ChildNodes[intTemp2].SelectSingleNode(AR_FontList.FONTLIST_NODE_AUTHMODE).InnerText = AR_FontList.FontAuthMode.TRIAL_USING;
                                AR_Logger.LG_AddLog("Font " + intTemp2 + " start trial " + AR_Parameter.intTrialMinutes + " mins\n");
                            }
                        }
                        // 不是試用
                        else
                        {
                            // 再次強行檢查確認授權
                            if (AR_FontList.FL_CheckFontAuth(intTemp2))
                            {
                                intTemp1 = AR_FontList.FL_LoadFont(intTemp2, true, true, true);
                            }
                            else
                            {
                                intTemp1 = -1;
                            }
                        }
                    }
                    else
                    {
                        intTemp1 = AR_FontList.FL_LoadFont(intTemp2, false, true, true);
                    }
                }

                string strTempAlter = !booIsLoaded ? "Load" : "Unload";

                // On success the font list is saved after each task, so an interruption keeps the
                // loaded state of the fonts already done on disk. Both the working item and the
                // matching filtered item get the DONE status.
                if (intTemp1 == 0)
                {
                    // 一筆成功就存一次 - 表單
                    AR_FontList.FL_SaveFontListToFile();
                    if (booIsLoaded)
                    {
                        AR_FontList.ltWorkingFontList[i].enumRealTimeLoadingStatus = AR_FontList.LoadingStatus.UNLOAD_DONE;
                    }
                    else
                    {
                        AR_FontList.ltWorkingFontList[i].enumRealTimeLoadingStatus = AR_FontList.LoadingStatus.LOAD_DONE;
                    }
                    for (int j = 0; j < AR_FontList.ltFilteredFontList.Count; j++)
                    {
                        if (AR_FontList.ltWorkingFontList[i].strFontId.Equals(AR_FontList.ltFilteredFontList[j].strFontId))
                        {
                            if (booIsLoaded)
                            {
                                AR_FontList.ltFilteredFontList[j].enumLoadingStatus = AR_FontList.LoadingStatus.UNLOAD_DONE;
                            }
                            else
                            {
                                AR_FontList.ltFilteredFontList[j].enumLoadingStatus = AR_FontList.LoadingStatus.LOAD_DONE;
                            }
                            break;
                        }
                    }
                    intCounterSucc++;
                    AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 2, "Apply changes: " + strTempAlter + " font file: Done");
                }
                else
                {
                    if (booIsLoaded)
                    {
                        AR_FontList.ltWorkingFontList[i].enumRealTimeLoadingStatus = AR_FontList.LoadingStatus.UNLOAD_FAILED;
                    }
                    else
                    {
                        AR_FontList.ltWorkingFontList[i].enumRealTimeLoadingStatus = AR_FontList.LoadingStatus.LOAD_FAILED;
                    }
                    int intTemp3 = AR_FontList.ltWorkingFontList[i].intFontIndexInFL;
                    // Failed font names are collected one per line, indented by two spaces, for
                    // the summary box.
                    strFailName = strFailName + "  " + AR_FontList.xdFontListDoc.ChildNodes[0].ChildNodes[intTemp3].SelectSingleNode(AR_FontList.FONTLIST_NODE_FONTNAME).InnerText + "\r\n";
                    for (int j = 0; j < AR_FontList.ltFilteredFontList.Count; j++)
                    {
                        if (AR_FontList.ltWorkingFontList[i].strFontId.Equals(AR_FontList.ltFilteredFontList[j].strFontId))
                        {
                            if (booIsLoaded)
                            {
                                AR_FontList.ltFilteredFontList[j].enumLoadingStatus = AR_FontList.LoadingStatus.UNLOAD_FAILED;
                            }
                            else
                            {
                                AR_FontList.ltFilteredFontList[j].enumLoadingStatus = AR_FontList.LoadingStatus.LOAD_FAILED;
                            }
                            break;
                        }
                    }
                    intCounterFail++;
                    AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 2, "Apply changes: " + strTempAlter + " font file: Failed");
                }
            }
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 1, "Apply changes: Load/Unload font files: Done");

            // The summary box appears only when at least one task failed; the method returns the
            // number of successes.
            if (intCounterFail > 0)
            {
                AR_MessageBox.ActivateMessageBox(AR_MessageBox.MsgBoxMode.MODE_MESSAGE_BIG, AR_MessageBox.MsgBoxIcon.ICON_INFO, AR_MessageBox.MsgBoxButtonSet.BUTTONSET_OK, string.Empty, AR_Parameter.PM_GetStringFromResource("strMsgApplyChange_Result",intCounterSucc.ToString(),intCounterFail.ToString(),strFailName));
            }
            return intCounterSucc;
        }

        /// <summary>
        /// 啟動時載入字型
        /// </summary>
        /// <returns></returns>
        public static int AW_LoadFontsWhenInit()
        {
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 1, "Load fonts: Start");
            try
            {
                // 看看目前有幾個字型被啟用
                int intTotalLoadedFonts = 0;

                // Counts the fonts flagged to load at startup through xnFontListRoot. The loop
                // below indexes xdFontListDoc.ChildNodes[0], so both must refer to the same list
                // for the count to match.
                for (int i = 0; i < AR_FontList.xnFontListRoot.ChildNodes.Count; i++)
                {
                    if (Boolean.Parse(AR_FontList.xnFontListRoot.ChildNodes[i].SelectSingleNode(AR_FontList.FONTLIST_NODE_ISLOADEDWHENINIT).InnerText))
                    {
                        intTotalLoadedFonts++;
                    }
                }

                // 逐字型啟用
                if (intTotalLoadedFonts > 0)
                {
                    int intCounter = 1;
                    for (int i = 0; i < AR_FontList.xdFontListDoc.ChildNodes[0].ChildNodes.Count; i++)
                    {
                        if (Boolean.Parse(AR_FontList.xdFontListDoc.ChildNodes[0].ChildNodes[i].SelectSingleNode(AR_FontList.FONTLIST_NODE_ISLOADEDWHENINIT).InnerText))
                        {
                            // Fonts failing FL_CheckFontAuth are skipped without advancing
                            // intCounter, so the bar may stop short of 100 inside the loop; it is
                            // set to 100 after the loop.
                            if (AR_FontList.FL_CheckFontAuth(i))
                            {
                                // 先取得字體ID好紀錄
                                string strFontId = AR_FontList.xdFontListDoc.ChildNodes[0].ChildNodes[i].Attributes[AR_FontList.FONTLIST_ATTR_FONTID].Value;
                                // After each font, progress maps the n-th of N fonts onto 10 to
                                // 100 with integer division. With 3 fonts, font 1 gives 10 + 90/3
                                // = 40, font 2 gives 70 and font 3 gives 100; the clamp keeps the
                                // value within 0 to 100.
                                AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 1, "Load font " + strFontId + " ("+ intCounter + "/"+ intTotalLoadedFonts + "): Start");

                                // 啟用字型
                                AR_FontList.FL_LoadFont(i, true, false, false);

                                // 更新進度條
                                longProgress = Math.Max(0, Math.Min(100, 10 + ((intCounter * 90) / intTotalLoadedFonts)));
                                strProgress = "... loading " + longProgress.ToString() + "%";

                                AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 1, "Load font " + strFontId + " (" + intCounter + "/" + intTotalLoadedFonts + "): Done");
                                intCounter++;
                            }
                        }
                    }
                    // The font-change broadcast runs once after all loads, and only when at least
                    // one font was flagged.
                    AR_FontLoader.FO_BroadcastFontChange();
                }

                // 進度條設為完成
                longProgress = 100;
                strProgress = "... loading " + longProgress.ToString() + "%";
                // There is a 50 ms pause after reporting 100%, then the list is saved. Any
                // exception, including a Boolean.Parse failure on a flag, returns
                // ERRORCODE_FAILED.
                Thread.Sleep(50);
                AR_FontList.FL_SaveFontListToFile();
            }
            catch(Exception e)
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceWorker + 1, "Load fonts: Exception, " + e.Message);
                return ERRORCODE_FAILED;
            }

            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 1, "Load fonts: Done");
            return 0;
        }
        
        /// <summary>
        /// 結束程式時卸載字型
        /// </summary>
        /// <returns></returns>
        public static int AW_UnloadFontsWhenClosing()
        {
            try
            {
                // 看看目前有幾個字型被啟用
                int intTotalLoadedFonts = 0;

                // A null root, meaning no list was ever loaded, gives a count of zero, and the
                // method goes straight to 100%.
                if (AR_FontList.xnFontListRoot != null)
                {
                    for (int i = 0; i < AR_FontList.xnFontListRoot.ChildNodes.Count; i++)
                    {
                        if (Boolean.Parse(AR_FontList.xnFontListRoot.ChildNodes[i].SelectSingleNode(AR_FontList.FONTLIST_NODE_ISLOADEDWHENINIT).InnerText))
                        {
                            intTotalLoadedFonts++;
                        }
                    }
                }

                // 逐字型卸載
                if (intTotalLoadedFonts > 0)
                {
                    int intCounter = 1;
                    // Fonts are chosen by their ISLOADEDWHENINIT flag, not their current loaded
                    // state, and FL_LoadFont with false as the second argument is the unload form.
                    for (int i = 0; i < AR_FontList.xnFontListRoot.ChildNodes.Count; i++)
                    {
                        if (Boolean.Parse(AR_FontList.xnFontListRoot.ChildNodes[i].SelectSingleNode(AR_FontList.FONTLIST_NODE_ISLOADEDWHENINIT).InnerText))
                        {
                            // 先取得字體ID好紀錄
                            string strFontId = AR_FontList.xnFontListRoot.ChildNodes[i].Attributes[AR_FontList.FONTLIST_ATTR_FONTID].Value;
                            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 1, "Unload fonts: " + strFontId + " (" + intCounter + "/" + intTotalLoadedFonts + ") Start");

                            // 卸載字型
                            AR_FontList.FL_LoadFont(i, false, false, false);

                            // Progress spans the full 0 to 100 here; for example, the 2nd of 4
                            // fonts gives 2*100/4 = 50.
                            longProgress = Math.Max(0, Math.Min(100, ((intCounter * 100) / intTotalLoadedFonts)));
                            strProgress = AR_Parameter.PM_GetStringFromResource("strMsgClosing") + longProgress.ToString() + "%";

                            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 1, "Unload fonts: " + strFontId + " (" + intCounter + "/" + intTotalLoadedFonts + ") Done");
                            intCounter++;
                        }
                    }
                    AR_FontLoader.FO_BroadcastFontChange();
                }

                // 進度條設為完成
                longProgress = 100;
                strProgress = AR_Parameter.PM_GetStringFromResource("strMsgClosing") + longProgress.ToString() + "%";
                Thread.Sleep(50);
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 1, "Unload fonts: Completed");
            }
            catch
            {
                // Any exception returns ERRORCODE_FAILED, which WK_UnloadFontWhenClosing reports
                // as FAILED.
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 1, "Unload fonts: Failed");
                return ERRORCODE_FAILED;
            }
            return 0;
        }

        /// <summary>
        /// 依照目前的使用情況，比對現有授權，若有授權已停用，則同時Unload字型
        /// </summary>
        /// <returns></returns>
        public static void AW_CheckLicense()
        {
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 1, "Check license: Start");

            // The unloaded-name list is cleared first, so afterwards it holds exactly the fonts
            // this pass unloaded.
            AR_FontList.listUnloadedFontName.Clear();
            for (int i = 0; i < AR_FontList.xdFontListDoc.ChildNodes[0].ChildNodes.Count; i++)
            {
                // 是否有安裝字型
                bool f_IsLoaded = false;
                // An unparsable loaded flag is logged and treated as not loaded, so such a font is
                // not unloaded here even if its license fails.
                if (!Boolean.TryParse(AR_FontList.xdFontListDoc.ChildNodes[0].ChildNodes[i].SelectSingleNode(AR_FontList.FONTLIST_NODE_ISLOADED).InnerText, out f_IsLoaded))
                {
                    AR_Logger.LG_AddLog(AR_Logger.LogLevel.WARNI, AR_Logger.intSpaceWorker + 1, "Check license: Failed to get loading status of " + AR_FontList.xdFontListDoc.ChildNodes[0].ChildNodes[i].Attributes[AR_FontList.FONTLIST_ATTR_FONTID].Value);
                }

                // 授權不足且已安裝時Unload字型
                if (!AR_FontList.FL_CheckFontAuth(i))
                {
                    if (f_IsLoaded)
                    {
                        AR_FontList.listUnloadedFontName.Add(AR_FontList.xnFontListRoot.ChildNodes[i].SelectSingleNode(AR_FontList.FONTLIST_NODE_FONTNAME).InnerText);
                        // Unloads with the last two flags true, as AW_ApplyChanges does for user
                        // unloads, while the closing path passes false for both.
                        AR_FontList.FL_LoadFont(i, false, true, true);
                    }
                }
            }
            AR_FontList.FL_SaveFontListToFile();

            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 1, "Check license: Done");
        }

        /// <summary>
        /// 以檢查更新的方式連線伺服器
        /// </summary>
        /// <returns></returns>
        public static int AW_PingServerByCheckingUpdate()
        {
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 1, "Ping server by checking update: Start");
            // Sends an update check with an empty password argument and returns the raw connector
            // code. Unlike AW_CheckUpdate, it stores no versions and handles no re-login.
            int intTemp = AR_WebApiConnector.WA_CheckUpdate(string.Empty);
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 1, "Ping server by checking update: Done");
            return intTemp;
        }

        /// <summary>
        /// 從網站檢查系統更新
        /// </summary>        
        public static int AW_CheckUpdate()
        {
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 1, "Check update: Start");
            int intTemp = 0;
            bool booPwIsChanged = false;
            // Check Update first
            intTemp = AR_WebApiConnector.WA_CheckUpdate(string.Empty);

            // 收下部分結果
            string strNewAppVersion = AR_Parameter.strWebApiResult_CU_AppVer;
            // The results are copied out of AR_Parameter's web API fields right after each call,
            // and they are written back to the version fields only once the check has succeeded.
            string strNewOrderListVersion = AR_Parameter.strWebApiResult_CU_OrderListVer;
            string strNewFontListVersion = AR_Parameter.strWebApiResult_CU_FontListVer;
            string strNewGroupListVersion = AR_Parameter.strWebApiResult_CU_GroupListVer;
            string strNewNewsListVersion = AR_Parameter.strWebApiResult_CU_NewsListVer;
            string strNewSearchLayoutVersion = AR_Parameter.strWebApiResult_CU_SearchLayoutVer;
            string strUpdateInfo = AR_Parameter.strWebApiResult_CU_ReleaseNote;

            // A re-login loop like the one in AW_ActivateItemGroup, except that a launcher-started
            // worker gets ERRORCODE_LAUNCHERERROR at once instead of a prompt.
            while (intTemp == AR_WebApiConnector.RETURNCODE_FAILED_MEMBER_AUTHENTICATE)
            {
                if (f_BgThreadCalledByLauncher)
                {
                    AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceWorker + 1, "Check update: Failed");
                    return ERRORCODE_LAUNCHERERROR;
                }

                AR_MessageBox.ActivateMessageBox(AR_MessageBox.MsgBoxMode.MODE_MESSAGE, AR_MessageBox.MsgBoxIcon.ICON_WARNING, AR_MessageBox.MsgBoxButtonSet.BUTTONSET_OK, string.Empty, AR_Parameter.PM_GetStringFromResource("strMsgLogIn_ErrIdPwWrong"));
                booPwIsChanged = true;
                AR_MessageBox.MsgBoxResult msgBoxResult = AR_MessageBox.ActivateMessageBox(AR_MessageBox.MsgBoxMode.MODE_RELOGIN, AR_MessageBox.MsgBoxIcon.ICON_NONE, AR_MessageBox.MsgBoxButtonSet.BUTTONSET_RETRY, AR_Parameter.PM_GetStringFromResource("strMsgReLogIn_Title"), AR_Parameter.PM_GetStringFromResource("strMsgReLogIn_Content"));
                if (msgBoxResult.Equals(AR_MessageBox.MsgBoxResult.RESULT_OK))
                {
                    AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 1, "Check update: re-login");
                    // Check update
                    intTemp = AR_WebApiConnector.WA_CheckUpdate(AR_MessageBox.strMessageMemberPw);

                    // 收下部分結果
                    strNewAppVersion = AR_Parameter.strWebApiResult_CU_AppVer;
                    strNewOrderListVersion = AR_Parameter.strWebApiResult_CU_OrderListVer;
                    strNewFontListVersion = AR_Parameter.strWebApiResult_CU_FontListVer;
                    strNewGroupListVersion = AR_Parameter.strWebApiResult_CU_GroupListVer;
                    strNewNewsListVersion = AR_Parameter.strWebApiResult_CU_NewsListVer;
                    strNewSearchLayoutVersion = AR_Parameter.strWebApiResult_CU_SearchLayoutVer;
                    strUpdateInfo = AR_Parameter.strWebApiResult_CU_ReleaseNote;
                }
                else
                {
                    AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 1, "Check update: Failed, re-login canceled");
                    intTemp = ERRORCODE_USERCANCELED;
                    return intTemp;
                }
            }

            // Connector codes are mapped to this class's codes: device logout becomes
            // ERRORCODE_SERVERREJECTED (-4), and any other negative becomes ERRORCODE_FAILED (-1).
            if (intTemp == AR_WebApiConnector.RETURNCODE_FAILED_DEVICE_LOGOUT)
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceWorker, "Check update: Rejected.");
                intTemp = ERRORCODE_SERVERREJECTED;
                return intTemp;
            }

            if (intTemp < 0)
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceWorker, "Check update: Failed.");
                intTemp = ERRORCODE_FAILED;
                return intTemp;
            }
            // If the password was updated, the Config file must also be updated immediatly
            if (booPwIsChanged)
            {
                AR_UserInfo.strMemberPw = AR_MessageBox.strMessageMemberPw;
                AR_UserInfo.US_SaveUserInfoToFile();
            }


            // Check server version of App
            AR_Parameter.strNewAppVersion = strNewAppVersion;
            // int.Parse throws on empty or non-numeric version text, and there is no catch here,
            // so such a response raises an exception in the caller.
            AR_Parameter.intNewOrderListVersion = int.Parse(strNewOrderListVersion);
            AR_Parameter.intNewFontListVersion = int.Parse(strNewFontListVersion);
            AR_Parameter.intNewGroupListVersion = int.Parse(strNewGroupListVersion);
            AR_Parameter.intNewNewsListVersion = int.Parse(strNewNewsListVersion);
            AR_Parameter.intNewSearchLayoutVersion = int.Parse(strNewSearchLayoutVersion);
            AR_Parameter.strUpdateInfo = strUpdateInfo;

            // App versions are compared as the integers produced by MA_Str2intForVersionNumber,
            // not as strings.
            AR_Parameter.intNewAppVersion = AR_Math.MA_Str2intForVersionNumber(AR_Parameter.strNewAppVersion);

            // Both the user config and user info are saved after every successful check, which
            // also writes any one-way date already updated in memory.
            AR_UserConfig.UC_SaveUserConfigToFile();
            AR_UserInfo.US_SaveUserInfoToFile();

            // Only a strictly greater server version sets f_HasUpdate to 1 and returns 1; an equal
            // or lower version sets 0 and returns 0.
            if (AR_Parameter.intAppVersion < AR_Parameter.intNewAppVersion)
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 1, "Check update: New update released!");
                AR_Parameter.f_HasUpdate = 1;
                intTemp = ERRORCODE_SUCCESS_WITH_UPDATE;
            }
            else
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 1, "Check update: No new update available!");
                AR_Parameter.f_HasUpdate = 0;
                intTemp = ERRORCODE_SUCCESS_WITHOUT_UPDATE;
            }

            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 1, "Check update: Done");
            return intTemp;
        }

        /// <summary>
        /// 在啟動時檢查OwDate
        /// </summary>
        /// <returns></returns>
        public static int AW_CheckClientDate_OneWay()
        {
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 1, "Check one-way date: Start");
            try
            {
                // 確認OneWayDate的值是已有的
                if (!string.IsNullOrEmpty(AR_UserInfo.strOneWayDate))
                {
                    // 把OneWayDate轉成DateTime，只認UTC時間
                    int intTempYear = Convert.ToInt16(AR_UserInfo.strOneWayDate.Substring(0, 4));
                    // The recorded value is read as yyyyMMdd: four digits of year, then two each
                    // of month and day. A shorter or non-numeric string, or an impossible date,
                    // throws and ends in the catch with -6. An empty value skips the check and
                    // passes.
                    int intTempMonth = Convert.ToInt16(AR_UserInfo.strOneWayDate.Substring(4, 2));
                    int intTempDay = Convert.ToInt16(AR_UserInfo.strOneWayDate.Substring(6, 2));
                    DateTime oneWayTime = new DateTime(intTempYear, intTempMonth, intTempDay);

                    // 抓取UTC時間
                    DateTime clientUTCTime = DateTime.Now.ToUniversalTime();

                    // The recorded date is midnight of the recorded day, so any time on the same
                    // UTC day or later gives a non-negative difference; only a clock set to an
                    // earlier day fails.
                    TimeSpan ts = clientUTCTime.Subtract(oneWayTime);

                    AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 1, "Check one-way date: OWDate = " + oneWayTime + ", diff = " + ts.TotalSeconds.ToString() + " seconds");

                    // 如果目前時間早於紀錄的OneWayDate，則判斷系統時間被嘗試往回調整，不給予登入。
                    if (ts.TotalDays < 0)
                    {
                        AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceWorker + 1, "Check one-way date: Failed");
                        // Unlike the last-connection check, this method shows its own error box
                        // before returning -6.
                        AR_MessageBox.ActivateMessageBoxError(AR_Parameter.PM_GetStringFromResource("strMsgGeneral_ErrTimeMachine"));
                        return -6;
                    }

                    // 更新OneWayDate
                    AR_UserInfo.strOneWayDate = clientUTCTime.ToString("yyyyMMdd");
                }
            }
            catch(Exception e)
            {
                // On success the recorded date was moved forward to today's UTC date in memory
                // only; it reaches the file when user info is next saved.
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceWorker + 1, "Check one-way date: Error = " + e.Message);
                return -6;
            }

            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 1, "Check one-way date: Done");
            return 0;
        }

        /// <summary>
        /// 檢查LCDate
        /// </summary>
        /// <returns></returns>
        public static int AW_CheckClientDate_LastConnection()
        {
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 1, "Check last connection date: Start");

            try
            {
                // 取出目前舊有的紀錄日期值，這部分時間資料交由本機取得。
                if (!string.IsNullOrEmpty(AR_UserInfo.strLastConnectionDate))
                {
                    // 把LastConnectionDate轉成DateTime，只認UTC時間
                    int intTempYear = Convert.ToInt16(AR_UserInfo.strLastConnectionDate.Substring(0, 4));
                    // The date is parsed like the one-way date, and this method never updates it.
                    // The check fails with -6 once more than 14 days have passed. For example, 14
                    // days and 23 hours after midnight of the recorded day is about 14.96 days and
                    // fails, while 13 days and 23 hours passes. An empty value passes.
                    int intTempMonth = Convert.ToInt16(AR_UserInfo.strLastConnectionDate.Substring(4, 2));
                    int intTempDay = Convert.ToInt16(AR_UserInfo.strLastConnectionDate.Substring(6, 2));
                    DateTime recordedTime = new DateTime(intTempYear, intTempMonth, intTempDay);

                    // 抓取UTC時間
                    DateTime clientUTCTime = DateTime.Now.ToUniversalTime();

                    // The stored date has no time zone and the current time is UTC; DateTime
                    // subtraction compares the raw values, so the result is a plain day count.
                    TimeSpan ts = clientUTCTime.Subtract(recordedTime);

                    AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 1, "Check last connection date: LCDate = " + recordedTime + ", diff = " + ts.TotalSeconds.ToString() + " seconds");

                    // 如果相差超過14天(可能大於)則判斷系統模擬器被嘗試校正時間，或者是網路連線中斷過久未發生授權比對，不給予登入。
                    if (ts.TotalDays > 14)
                    {
                        AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceWorker + 1, "Check last connection date: Failed");
                        return -6;
                    }
                }
            }
            catch (Exception e) // 可能紀錄值格式不符
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceWorker + 1, "Check last connection date: Error = " + e.Message);
                return -6;
            }

            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker + 1, "Check last connection date: Done");
            return 0;
        }
    }
}
