/*
 * Runs the application's start-up sequence. MT_RunFlow marks the AppStart flow as running, shows
 * the hello layout and starts a BackgroundWorker. Its DoWork handler loads environment,
 * configuration, server, user, device and account data in a fixed order, then loads each font the
 * user has in use. Each step writes a result code into strErrorCode and returns early on failure,
 * so the first failing step decides the outcome. Progress values go back to the UI thread, where
 * one reserved value opens a Yes/No box that the worker polls for. When the worker ends, the
 * completion handler maps the code to one outcome (main layout, log-out, device reset plus
 * log-out, or shutdown), then marks the dispatcher idle and lets it run any flows queued
 * meanwhile.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Media.Effects;


namespace FontManagerClient
{
    /// <summary>
    /// Holds the per-run state of one start-up pass: a new BackgroundWorker is created on each
    /// MT_RunFlow call, and the instance fields carry results and message-box state between the
    /// worker thread and the UI-thread event handlers.
    /// </summary>
    class ARAP_FlowAppStart
    {
        /// <summary>
        /// Result codes written into strErrorCode by BGW_Worker_DoWork.
        /// EV_BgwWorker_RunWorkerCompleted compares against them by string value, so two constants
        /// with equal text are handled as the same outcome there.
        /// </summary>
        public static readonly string ERRORCODE_OK = "FLOW_AppStart_0";
        public static readonly string ERRORCODE_FAILED_EnvironmentInfo = "FLOW_AppStart_1";
        public static readonly string ERRORCODE_FAILED_UnableToDoHash = "FLOW_AppStart_1A";
        /// <summary>
        /// Codes ending in Fix mark a step whose own repair or reset attempt also failed. In the
        /// completion handler every Fix code leads to MT_Result_Failed_CloseApp.
        /// </summary>
        public static readonly string ERRORCODE_FAILED_AppConfig_Fix = "FLOW_AppStart_2Fix";
        public static readonly string ERRORCODE_FAILED_SetSystemProxy = "FLOW_AppStart_2-1";
        public static readonly string ERRORCODE_FAILED_PathInit = "FLOW_AppStart_2-2";
        public static readonly string ERRORCODE_FAILED_ServerInfo = "FLOW_AppStart_4";
        public static readonly string ERRORCODE_FAILED_UserInfo = "FLOW_AppStart_5";
        public static readonly string ERRORCODE_FAILED_UserInfo_Fix = "FLOW_AppStart_5Fix";
        public static readonly string ERRORCODE_FAILED_DeviceInfo = "FLOW_AppStart_6";
        public static readonly string ERRORCODE_FAILED_DeviceInfo_Fix = "FLOW_AppStart_6Fix";
        /// <summary>
        /// The three CheckDeviceInfo codes are the only ones routed to
        /// MT_Result_Failed_ChangeDeviceId, which clears stored account files and queues a log-out.
        /// </summary>
        public static readonly string ERRORCODE_FAILED_CheckDeviceInfo_WindowsIdChanged = "FLOW_AppStart_6A";
        public static readonly string ERRORCODE_FAILED_CheckDeviceInfo_DeviceNameChanged = "FLOW_AppStart_6B";
        public static readonly string ERRORCODE_FAILED_CheckDeviceInfo_DeviceIdChanged = "FLOW_AppStart_6C";
        public static readonly string ERRORCODE_FAILED_UserConfig = "FLOW_AppStart_7";
        public static readonly string ERRORCODE_FAILED_UserConfig_Fix = "FLOW_AppStart_7Fix";
        public static readonly string ERRORCODE_FAILED_NewsList = "FLOW_AppStart_8";
        public static readonly string ERRORCODE_FAILED_NewsList_Fix = "FLOW_AppStart_8Fix";
        public static readonly string ERRORCODE_FAILED_OrderList = "FLOW_AppStart_9";
        public static readonly string ERRORCODE_FAILED_OrderList_Fix = "FLOW_AppStart_9Fix";
        public static readonly string ERRORCODE_FAILED_DataPack = "FLOW_AppStart_10";
        public static readonly string ERRORCODE_FAILED_DataPack_Fix = "FLOW_AppStart_10Fix";
        public static readonly string ERRORCODE_FAILED_DataAuth = "FLOW_AppStart_10";
        public static readonly string ERRORCODE_FAILED_DataAuth_Fix = "FLOW_AppStart_10Fix";
        public static readonly string ERRORCODE_FAILED_FontList = "FLOW_AppStart_11";
        public static readonly string ERRORCODE_FAILED_FontList_Fix = "FLOW_AppStart_11Fix";
        public static readonly string ERRORCODE_FAILED_SharedGroupList = "FLOW_AppStart_12";
        public static readonly string ERRORCODE_FAILED_SharedGroupList_Fix = "FLOW_AppStart_12Fix";
        public static readonly string ERRORCODE_FAILED_UserGroupList = "FLOW_AppStart_13";
        public static readonly string ERRORCODE_FAILED_UserGroupList_Fix = "FLOW_AppStart_13Fix";
        public static readonly string ERRORCODE_FAILED_GroupFontMap = "FLOW_AppStart_14";
        public static readonly string ERRORCODE_FAILED_GroupFontMap_Fix = "FLOW_AppStart_14Fix";
        /// <summary>
        /// Set when the user declines the library installer prompt. strErrorMsg is left empty in
        /// that case, so the close path shuts down without showing a message.
        /// </summary>
        public static readonly string ERRORCODE_FAILED_TestCppDll = "FLOW_AppStart_16";

        /// <summary>
        /// Percent values passed to ReportProgress after each step. They rise in step order, so the
        /// hello-layout bar only moves forward on a successful run.
        /// </summary>
        public static readonly int PROGRESS_Start = 0;
        public static readonly int PROGRESS_EnvironmentInfo = 1;
        public static readonly int PROGRESS_AppConfig = 2;
        public static readonly int PROGRESS_SetProxy = 3;
        public static readonly int PROGRESS_PathInit = 4;
        public static readonly int PROGRESS_ClearTmpFiles = 5;
        public static readonly int PROGRESS_ServerInfo = 10;
        public static readonly int PROGRESS_LoadUserInfo = 15;
        public static readonly int PROGRESS_LoadDeviceInfo = 20;
        public static readonly int PROGRESS_LoadUserConfig = 25;
        public static readonly int PROGRESS_LoadNewsList = 30;
        public static readonly int PROGRESS_LoadOrderList = 35;

        public static readonly int PROGRESS_LoadDataPack = 45;
        public static readonly int PROGRESS_LoadDataAuth = 50;
        public static readonly int PROGRESS_LoadDataUsage = 55;

        /// <summary>
        /// Reserved signal value rather than a displayed percentage: EV_BgwWorker_ProgressChanged
        /// opens the installer question when it sees 59. It sits just below the font range of 60 to
        /// 90 that the per-font progress is computed into, so font progress can never collide with
        /// it.
        /// </summary>
        public static readonly int PROGRESS_ShowMsgBox_AskCppDllInstaller = 59;

        /// <summary>
        /// Font loading is spread linearly between these two bounds. The loop itself reports from
        /// 60 up to just under 90, and PROGRESS_LoadFontDone is reported once after the loop.
        /// </summary>
        public static readonly int PROGRESS_LoadFontStart = 60;
        public static readonly int PROGRESS_LoadFontDone = 90;
        public static readonly int PROGRESS_Broadcast = 95;

        public static readonly int PROGRESS_Complete = 100;


        /// <summary>
        /// Written by the worker thread and read by EV_BgwWorker_RunWorkerCompleted on the UI
        /// thread after the worker has finished. It holds the outcome of the last step run: a step
        /// code on early return, or ERRORCODE_OK at the end.
        /// </summary>
        private string strErrorCode = string.Empty;
        /// <summary>
        /// Localized text looked up from application resources for the failing step. It is left
        /// empty for cases that should end without a message box, and the failure handlers skip
        /// their message box when it is empty.
        /// </summary>
        private string strErrorMsg = string.Empty;


        /// <summary>
        /// Set in MT_RunFlow before the worker starts. With false, MT_Result_Ok skips its success
        /// message box. With true, the failure handlers show strErrorMsg before acting.
        /// </summary>
        private bool booNeedReportWhenOk { get; set; }
        private bool booNeedReportWhenFailed { get; set; }
        /// <summary>
        /// Recreated on each MT_RunFlow call, with progress reporting on and cancellation off, so a
        /// running start-up cannot be stopped through the worker.
        /// </summary>
        private BackgroundWorker bgwWorker;


        /// <summary>
        /// Set whenever this flow adds another flow to the dispatcher queue. At completion it
        /// decides whether the raw status log line ends with a blank line; nothing in this class
        /// sets it back to false.
        /// </summary>
        private bool booRaiseAnotherFlow;


        /// <summary>
        /// Handshake with the UI thread for the installer question. The worker sets it to true
        /// before reporting PROGRESS_ShowMsgBox_AskCppDllInstaller so its polling loop waits. The
        /// progress handler clears it after the dialog closes.
        /// </summary>
        private bool booMsgBoxOpen { get; set; }
        /// <summary>
        /// Null means the user has not been asked yet, or must be asked again after an install
        /// attempt. True means install, and false means give up.
        /// </summary>
        private bool? nbooMsgBoxResult_AskCppDllInstaller { get; set; }




        /// <summary>
        /// Entry point for the start-up flow. BackgroundWorker raises ProgressChanged and
        /// RunWorkerCompleted on the synchronization context of the thread that calls
        /// RunWorkerAsync. The UI updates and dialogs in those handlers therefore rely on this
        /// method being called from the UI thread.
        /// </summary>
        public void MT_RunFlow()
        {
            ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, string.Format("FlowST: Start\r\n"));

            //function
            ARAP_FlowSequentialDispatcher.fnCurrentRunning = ARAP_FlowSequentialDispatcher.FlowName.AppStart;

            //reset view
            App.wdMainWindow.MainWindow_NotifyIcon.Visible = true;

            // Switches to the hello layout first, because EV_BgwWorker_ProgressChanged writes into
            // that layout's progress label and bar.
            App.wdMainWindow.UI_ShowHelloLayout();
            ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, string.Format("FlowST: Show HelloLayout\r\n"));

            //parameter
            booNeedReportWhenOk = false;
            booNeedReportWhenFailed = true;

            //bg worker
            bgwWorker = new BackgroundWorker();
            bgwWorker.WorkerReportsProgress = true;
            bgwWorker.WorkerSupportsCancellation = false;
            bgwWorker.DoWork += BGW_Worker_DoWork;
            bgwWorker.ProgressChanged += EV_BgwWorker_ProgressChanged;
            bgwWorker.RunWorkerCompleted += EV_BgwWorker_RunWorkerCompleted;

            ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, string.Format("FlowST: Launching BGW\r\n"));
            // Returns at once. The rest of the flow runs in BGW_Worker_DoWork, then in
            // EV_BgwWorker_RunWorkerCompleted, which hands control back to the flow dispatcher.
            bgwWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Runs on a pool thread. Each step returns early with strErrorCode and strErrorMsg set, so
        /// a return anywhere ends the run and the completion handler decides what follows. Steps
        /// run in dependency order: configuration before proxy and paths, server info before user
        /// and device data, and account data before font loading, which reads the auth and usage
        /// lists.
        /// </summary>
        private void BGW_Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // A pool thread does not pick up the application's culture on its own. Both cultures
            // are set so culture-dependent work on this thread matches the UI thread.
            Thread.CurrentThread.CurrentUICulture = ARAP_Parameter.ciAppCulture;
            Thread.CurrentThread.CurrentCulture = ARAP_Parameter.ciAppCulture;


            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, string.Format("BgwST: Start\r\n"));
            bgwWorker.ReportProgress(PROGRESS_Start);


            // One 14-digit timestamp is taken per run and passed to every reset and load call
            // below, so they all receive the same value.
            var strTimeStamp = string.Empty;
            var timeStamp = DateTime.Now;
            strTimeStamp = timeStamp.ToString("yyyyMMddHHmmss");




            //environment info
            strErrorCode = ARAP_CurrentDevice.DV_GetEnvironmentInfo();
            // A hashing failure gets its own code and message, distinct from other environment
            // failures. Both are fatal and lead to shutdown.
            if (strErrorCode == ARAP_CurrentDevice.ERRORCODE_FAILED_UnableToDoHash)
            {
                strErrorMsg = Application.Current.FindResource("UI_Message_FlowStart_Failed_UnableToDoHash") as string;
                strErrorCode = ERRORCODE_FAILED_UnableToDoHash;
                return;
            }
            else if (strErrorCode != ARAP_CurrentDevice.ERRORCODE_OK)
            {
                strErrorMsg = Application.Current.FindResource("UI_Message_FlowStart_Failed_EnvironmentInfo") as string;
                strErrorCode = ERRORCODE_FAILED_EnvironmentInfo;
                return;
            }
            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, string.Format("BgwST: Get environment info: OK\r\n"));
            bgwWorker.ReportProgress(PROGRESS_EnvironmentInfo);


            //load app config
            strErrorCode = ARAP_AppConfig.AC_Load();
            // A config that cannot be loaded is replaced by a reset. The run stops only when the
            // reset also fails.
            if (strErrorCode != ARAP_AppConfig.ERRORCODE_OK)
            {
                strErrorCode = ARAP_AppConfig.AC_Reset();
                if (strErrorCode != ARAP_AppConfig.ERRORCODE_OK)
                {
                    strErrorMsg = Application.Current.FindResource("UI_Message_FlowStart_Failed_AppConfig") as string;
                    strErrorCode = ERRORCODE_FAILED_AppConfig_Fix;
                    return;
                }
            }
            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, string.Format("BgwST: Load app config: OK\r\n"));
            bgwWorker.ReportProgress(PROGRESS_AppConfig);


            //setup proxy config
            strErrorCode = ARAP_WebApi.WA_SetSystemProxy(ARAP_AppConfig.booUseSystemProxy);
            if (strErrorCode != ARAP_WebApi.ERRORCODE_OK)
            {
                strErrorMsg = Application.Current.FindResource("UI_Message_FlowStart_Failed_SetSystemProxy") as string;
                strErrorCode = ERRORCODE_FAILED_SetSystemProxy;
                return;
            }
            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, string.Format("BgwST: Set proxy: OK\r\n"));
            bgwWorker.ReportProgress(PROGRESS_SetProxy);


            //init path
            strErrorCode = ARAP_Path.PA_InitPath_ForCurrentServer();
            if (strErrorCode != ARAP_Path.ERRORCODE_OK)
            {
                strErrorMsg = Application.Current.FindResource("UI_Message_FlowStart_Failed_PathInit") as string;
                strErrorCode = ERRORCODE_FAILED_PathInit;
                return;
            }

            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, string.Format("BgwST: Initialize path: OK\r\n"));
            bgwWorker.ReportProgress(PROGRESS_PathInit);

            // Neither this call nor the log clearing below is checked. The run goes on whatever
            // they do.
            ARAP_ShortCut.SC_FixAutoStartUpShortcut();

            //clear unused tmp file
            ARAP_Logger.LG_ClearWebFontLog();
            ARAP_Logger.LG_ClearDownloadLog();
            ARAP_Logger.LG_ClearAnalysisLog();
            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, string.Format("BgwST: Clear tmp files: OK\r\n"));
            bgwWorker.ReportProgress(PROGRESS_ClearTmpFiles);


            //load server info
            strErrorCode = ARAP_ServerInfo.SI_Load();
            if (strErrorCode != ARAP_ServerInfo.ERRORCODE_OK)
            {
                strErrorMsg = Application.Current.FindResource("UI_Message_FlowStart_Failed_ServerInfo") as string;
                strErrorCode = ERRORCODE_FAILED_ServerInfo;
                return;
            }

            // The appendix is optional: any failure is ignored, and the code it leaves in
            // strErrorCode is overwritten by the next step.
            strErrorCode = ARAP_ServerInfo.SI_LoadAppendix();
            if (strErrorCode == ARAP_ServerInfo.ERRORCODE_OK)
            {
                ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, string.Format("BgwST: Load server info appendix: OK\r\n"));
            }

            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, string.Format("BgwST: Load server info: OK\r\n"));
            bgwWorker.ReportProgress(PROGRESS_ServerInfo);


            //load user info
            strErrorCode = ARAP_UserInfo.UI_Load(ARAP_AppConfig.strCurrentMemberEm);
            if (strErrorCode == ARAP_UserInfo.ERRORCODE_FAILED_FileNotFound)
            {
                //show hello layout
                //let user log in
                //ignore current operation

                strErrorMsg = string.Empty;
                // A missing user info file reuses the DeviceInfo code with an empty message. The
                // completion handler therefore takes the re-login path and queues a log-out
                // without showing a message box.
                strErrorCode = ERRORCODE_FAILED_DeviceInfo;
                return;
            }
            else if (strErrorCode != ARAP_UserInfo.ERRORCODE_OK)
            {
                //unable to analysis user info file
                strErrorCode = ARAP_UserInfo.UI_Reset(strTimeStamp);
                if (strErrorCode == ARAP_UserInfo.ERRORCODE_OK)
                {
                    strErrorMsg = Application.Current.FindResource("UI_Message_FlowStart_Failed_UserInfo_ReLogIn") as string;
                    strErrorCode = ERRORCODE_FAILED_UserInfo;
                    return;
                }
                else
                {
                    strErrorMsg = Application.Current.FindResource("UI_Message_FlowStart_Failed_UserInfo") as string;
                    strErrorCode = ERRORCODE_FAILED_UserInfo_Fix;
                    return;
                }
            }

            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, string.Format("BgwST: Load user info: OK\r\n"));
            bgwWorker.ReportProgress(PROGRESS_LoadUserInfo);


            //load device info
            strErrorCode = ARAP_DeviceInfo.DI_Load();
            // Same split as for user info: a missing file leads to a silent re-login. The three
            // changed-identity results lead to the device-id reset path, other failures lead to a
            // reset, and a failed reset leads to shutdown.
            if (strErrorCode == ARAP_DeviceInfo.ERRORCODE_FAILED_FileNotFound)
            {
                //show hello layout
                //let user log in
                //ignore current operation

                strErrorMsg = string.Empty;
                strErrorCode = ERRORCODE_FAILED_DeviceInfo;
                return;
            }
            else if (strErrorCode == ARAP_DeviceInfo.ERRORCODE_FAILED_WindowsIdChanged)
            {
                strErrorMsg = Application.Current.FindResource("UI_Message_FlowStart_Failed_WindowsIdChanged") as string;
                strErrorCode = ERRORCODE_FAILED_CheckDeviceInfo_WindowsIdChanged;
                return;
            }
            else if (strErrorCode == ARAP_DeviceInfo.ERRORCODE_FAILED_DeviceNameChanged)
            {
                strErrorMsg = Application.Current.FindResource("UI_Message_FlowStart_Failed_DeviceNameChanged") as string;
                strErrorCode = ERRORCODE_FAILED_CheckDeviceInfo_DeviceNameChanged;
                return;
            }
            else if (strErrorCode == ARAP_DeviceInfo.ERRORCODE_FAILED_DeviceIdChanged)
            {
                strErrorMsg = Application.Current.FindResource("UI_Message_FlowStart_Failed_DeviceIdChanged") as string;
                strErrorCode = ERRORCODE_FAILED_CheckDeviceInfo_DeviceIdChanged;
                return;
            }
            else if (strErrorCode != ARAP_DeviceInfo.ERRORCODE_OK)
            {
                //unable to analysis device info file
                strErrorCode = ARAP_DeviceInfo.DI_Reset(strTimeStamp);
                if (strErrorCode == ARAP_DeviceInfo.ERRORCODE_OK)
                {
                    strErrorMsg = Application.Current.FindResource("UI_Message_FlowStart_Failed_DeviceInfo_ReLogIn") as string;
                    strErrorCode = ERRORCODE_FAILED_DeviceInfo;
                    return;
                }
                else
                {
                    strErrorMsg = Application.Current.FindResource("UI_Message_FlowStart_Failed_DeviceInfo") as string;
                    strErrorCode = ERRORCODE_FAILED_DeviceInfo_Fix;
                    return;
                }
            }

            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, string.Format("BgwST: Load device info: OK\r\n"));
            bgwWorker.ReportProgress(PROGRESS_LoadDeviceInfo);



            //user config

            //load user config
            strErrorCode = ARAP_UserConfig.UC_Load(ARAP_AppConfig.strCurrentMemberEm);
            // Unlike user and device info, a bad user config does not force a log-in. It is reset
            // in place, and the run continues unless the reset fails.
            if (strErrorCode != ARAP_UserConfig.ERRORCODE_OK)
            {
                //by-pass, cannot do anything else
                strErrorCode = ARAP_UserConfig.UC_Reset(strTimeStamp, ARAP_AppConfig.strCurrentMemberEm);
                if (strErrorCode != ARAP_UserConfig.ERRORCODE_OK)
                {
                    strErrorMsg = Application.Current.FindResource("UI_Message_FlowStart_Failed_UserConfig") as string;
                    strErrorCode = ERRORCODE_FAILED_UserConfig_Fix;
                    return;
                }
            }

            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, string.Format("BgwST: Load user config: OK\r\n"));
            bgwWorker.ReportProgress(PROGRESS_LoadUserConfig);

            //news list
            strErrorCode = ARAP_NewsList.NL_Load(strTimeStamp);
            if (strErrorCode != ARAP_NewsList.ERRORCODE_OK)
            {
                strErrorMsg = Application.Current.FindResource("UI_Message_FlowStart_Failed_NewsList") as string;
                strErrorCode = ERRORCODE_FAILED_NewsList_Fix;
                return;
            }
           
            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, string.Format("BgwST: Load news list: OK\r\n"));
            bgwWorker.ReportProgress(PROGRESS_LoadNewsList);

            //order list
            strErrorCode = ARAP_OrderList.OL_Load(strTimeStamp);
            if (strErrorCode != ARAP_OrderList.ERRORCODE_OK)
            {
                strErrorMsg = Application.Current.FindResource("UI_Message_FlowStart_Failed_OrderList") as string;
                strErrorCode = ERRORCODE_FAILED_OrderList_Fix;
                return;
            }

            // A failure of EL_Update is reported with the order-list message and code, so it ends
            // the run the same way as a failed OL_Load.
            strErrorCode = ARAP_NewsList.EL_Update();
            if (strErrorCode != ARAP_NewsList.ERRORCODE_OK)
            {
                strErrorMsg = Application.Current.FindResource("UI_Message_FlowStart_Failed_OrderList") as string;
                strErrorCode = ERRORCODE_FAILED_OrderList_Fix;
                return;
            }
            
            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, string.Format("BgwST: Load order list: OK\r\n"));
            bgwWorker.ReportProgress(PROGRESS_LoadOrderList);

            //data pack
            strErrorCode = ARAP_DataPack.DP_Load(strTimeStamp);
            if (strErrorCode != ARAP_DataPack.ERRORCODE_OK)
            {
                strErrorMsg = Application.Current.FindResource("UI_Message_FlowStart_Failed_DataPack") as string;
                strErrorCode = ERRORCODE_FAILED_DataPack_Fix;
                return;
            }

            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, string.Format("BgwST: Load font data: OK\r\n"));
            bgwWorker.ReportProgress(PROGRESS_LoadDataPack);

            //data auth
            strErrorCode = ARAP_DataAuth.DA_Load(strTimeStamp);
            if (strErrorCode != ARAP_DataAuth.ERRORCODE_OK)
            {
                strErrorMsg = Application.Current.FindResource("UI_Message_FlowStart_Failed_DataAuth") as string;
                strErrorCode = ERRORCODE_FAILED_DataAuth_Fix;
                return;
            }

            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, string.Format("BgwST: Load auth data: OK\r\n"));
            bgwWorker.ReportProgress(PROGRESS_LoadDataAuth);

            //data usage
            strErrorCode = ARAP_DataUsage.DU_Load(strTimeStamp);
            if (strErrorCode != ARAP_DataUsage.ERRORCODE_OK)
            {
                strErrorMsg = Application.Current.FindResource("UI_Message_FlowStart_Failed_DataUsage") as string;
                // A usage failure shows its own message but uses the DataPack Fix code, which
                // leads to shutdown.
                strErrorCode = ERRORCODE_FAILED_DataPack_Fix;
                return;
            }

            // Clears the change flags and the changed-group list once usage data is loaded, so
            // tracking starts from a clean state for this session.
            ARAP_DataUsage.booFavoriteFontChanged = false;
            ARAP_DataUsage.booLoadedFontChanged = false;
            ARAP_DataUsage.strListChangedPortableGroupId = new List<string>();
            
            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, string.Format("BgwST: Load usage data: OK\r\n"));
            bgwWorker.ReportProgress(PROGRESS_LoadDataUsage);

            // Resets the handshake before the loop, so a fresh run always tests the library first
            // and asks the user at most once per failed test.
            booMsgBoxOpen = false;
            nbooMsgBoxResult_AskCppDllInstaller = null;

            // Polls every 500 ms. Each pass while no dialog is open re-tests the library and
            // breaks on success. Otherwise it asks (result null), tries download and install
            // (true), or ends the run (false). Each install attempt, failed or finished, sets the
            // result back to null, so the next pass tests again and asks again if still failing.
            while (true)
            {
                if (booMsgBoxOpen == false)
                {
                    var intResultCode_TestDll = ARAP_LibNameId13.NI_TestCppDll();

                    if (intResultCode_TestDll == ARAP_LibNameId13.ERRORCODE_OK)
                    {
                        break;
                    }

                    if (nbooMsgBoxResult_AskCppDllInstaller == null)
                    {
                        // Set here as well as in the progress handler. ReportProgress only posts
                        // the request, and the loop must not re-test or re-ask before the UI
                        // thread has shown the dialog.
                        booMsgBoxOpen = true;
                        ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI, string.Format("BgwST: TestDll: Unable to run dll, err = {0}\r\n", intResultCode_TestDll));
                        bgwWorker.ReportProgress(PROGRESS_ShowMsgBox_AskCppDllInstaller);
                    }
                    else if (nbooMsgBoxResult_AskCppDllInstaller == true)
                    {
                        try
                        {
                            //newest installer url
                            var strNewInstallerUrl = string.Empty;
                            // The installer is saved in the application directory under a fixed
                            // file name, so each attempt writes to the same path.
                            var strOutputFilePath = ARAP_Path.strAppDirPathN + @"\" + ARAP_Path.strLibInstallerFileName;


                            strErrorCode = ARAP_VersionInfo.VI_GetInstallerUrl(out strNewInstallerUrl);
                            if (strErrorCode != ARAP_VersionInfo.ERRORCODE_OK)
                            {
                                ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.WARNI, string.Format("BgwST: TestDll: Failed to get new installer url\r\n"));
                                nbooMsgBoxResult_AskCppDllInstaller = null;
                                // continue skips the Sleep at the bottom, so the next pass
                                // re-tests the library at once. With the result null, a
                                // still-failing test asks the user again.
                                continue;
                            }

                            //download installer
                            var dlInstallerDownloader = new ARAP_Downloader();
                            strErrorCode = dlInstallerDownloader.DL_GetFile(strNewInstallerUrl, strOutputFilePath, 0, false);


                            if (strErrorCode != ARAP_Downloader.ERRORCODE_OK)
                            {
                                ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.WARNI, string.Format("BgwST: TestDll: Failed to download new installer\r\n"));
                                nbooMsgBoxResult_AskCppDllInstaller = null;
                                continue;
                            }

                            //run installer
                            if (File.Exists(strOutputFilePath))
                            {
                                // Blocks the worker until the installer exits, polling every 500
                                // ms. The library is tested again only after the installer process
                                // is gone.
                                using (var procInstaller = Process.Start(strOutputFilePath))
                                {
                                    while (procInstaller.HasExited == false)
                                    {
                                        procInstaller.Refresh();
                                        ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("BgwST: TestDll: Waiting for Installer running\r\n"));
                                        Thread.Sleep(500);
                                    }

                                    nbooMsgBoxResult_AskCppDllInstaller = null;
                                    continue;
                                }
                            }

                            // Reached only when the download reported OK but no file exists at the
                            // output path.
                            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI, string.Format("BgwST: TestDll: Failed to run installer\r\n"));
                            nbooMsgBoxResult_AskCppDllInstaller = null;
                            continue;
                        }
                        catch (Exception exception)
                        {
                            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.WARNI, string.Format("BgwST: TestDll: Exception occurs when changing installer. Err = {0}\r\n", exception.Message));
                            nbooMsgBoxResult_AskCppDllInstaller = null;
                            continue;
                        }
                    }
                    else
                    {
                        // An empty message makes MT_Result_Failed_CloseApp skip its message box,
                        // so declining the installer shuts the app down without a further prompt.
                        strErrorMsg = string.Empty;
                        strErrorCode = ERRORCODE_FAILED_TestCppDll;
                        return;
                    }
                }

                Thread.Sleep(500);
            }


            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, string.Format("BgwST: Load font: {0} font(s) need to be loaded\r\n", ARAP_DataUsage.arDataUsage.loaded_font.Count));
            bgwWorker.ReportProgress(PROGRESS_LoadFontStart);

            var progressRangeMin = PROGRESS_LoadFontStart;
            var progressRangeMax = PROGRESS_LoadFontDone;

            // Clears the re-download list before the loop. MT_Result_Ok later checks
            // strListNeedReDownload to decide whether to start the slow re-download timer.
            ARAP_LibNameId13.NI_ResetReDownloadList();

            // With an empty loaded_font list the loop does not run, so no division by the zero
            // count happens below.
            for (var indexLT = 0; indexLT < ARAP_DataUsage.arDataUsage.loaded_font.Count; indexLT += 1)
            {
                var strFontId = ARAP_DataUsage.arDataUsage.loaded_font[indexLT];
                var strFontAuthMode = string.Empty;

                // A font with no auth entry is loaded with an empty auth mode. A font that has one
                // is loaded with its auth_mode lower-cased.
                var intFontAuthIndex = ARAP_DataAuth.arDataAuth.font_auth.FindIndex(x => x.font_id == strFontId);
                if (intFontAuthIndex >= 0)
                {
                    strFontAuthMode = ARAP_DataAuth.arDataAuth.font_auth[intFontAuthIndex].auth_mode.ToLower();
                }

                strErrorCode = ARAP_FontLoader.LD_LoadFont(strFontId, ARAP_FontLoader.LoadAction.Load, strFontAuthMode);
                if (strErrorCode == ARAP_FontLoader.ERRORCODE_OK)
                {
                    ARAP_Logger.LG_AddBgwLogN(ARAP_Logger.LogLevel.INFOR, 1, string.Format("BgwST: Load font: id={0}: OK\r\n", strFontId));
                }
                else if (strErrorCode == ARAP_FontLoader.ERRORCODE_FAILED_NeedDownload)
                {
                    ARAP_Logger.LG_AddBgwLogN(ARAP_Logger.LogLevel.WARNI, 1, string.Format("BgwST: Load font: id={0}: File not found. Send to FDC queue\r\n", strFontId));
                    // Fonts that cannot be loaded are not fatal. Both a missing file and any other
                    // error queue a load job for the download dispatcher, and MT_Result_Ok
                    // dispatches that queue when it is not empty.
                    ARAP_FlowDownloadFontDispatcher.FDC_AddJobIntoQueue(strFontId, ARAP_FontLoader.LoadAction.Load, false);
                }
                else
                {
                    ARAP_Logger.LG_AddBgwLogN(ARAP_Logger.LogLevel.ERROR, 1, string.Format("BgwST: Load font: id={0}: Can not load/unload font. Send to FDC queue. Code={1}\r\n", strFontId, strErrorCode));
                    ARAP_FlowDownloadFontDispatcher.FDC_AddJobIntoQueue(strFontId, ARAP_FontLoader.LoadAction.Load, false);
                }

                // Maps the position into the 60-90 range using the index before this font. For 4
                // fonts the values are 0/4*30+60 = 60, then 67 (67.5 truncated), 75 and 82. The
                // value 90 itself comes only from the report after the loop.
                var intProgress = (int)((double)indexLT / (double)ARAP_DataUsage.arDataUsage.loaded_font.Count * (progressRangeMax - progressRangeMin) + progressRangeMin);
                bgwWorker.ReportProgress(intProgress);
            }

            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, string.Format("BgwST: Load font: Done\r\n"));
            bgwWorker.ReportProgress(PROGRESS_LoadFontDone);



            // The broadcast result is not checked; strErrorCode is overwritten with ERRORCODE_OK
            // just below.
            strErrorCode = ARAP_FontLoader.LD_BroadcastFontChangedMessage();
            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, string.Format("BgwST: Broadcast: Done\r\n"));
            bgwWorker.ReportProgress(PROGRESS_Broadcast);


            // Only a run that reaches this line gets ERRORCODE_OK and the main-layout path in the
            // completion handler.
            strErrorCode = ERRORCODE_OK;
            ARAP_Logger.LG_AddBgwLog(ARAP_Logger.LogLevel.INFOR, string.Format("BgwST: Done\r\n"));
            bgwWorker.ReportProgress(PROGRESS_Complete);
        }


        /// <summary>
        /// Runs on the UI thread. Out-of-range values are clamped to 0-100. Exactly 59 is treated
        /// as the installer-question signal and is never shown on the progress bar.
        /// </summary>
        private void EV_BgwWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            var intPercentage = Math.Max(0, Math.Min(100, e.ProgressPercentage));

            if (intPercentage == PROGRESS_ShowMsgBox_AskCppDllInstaller)
            {
                booMsgBoxOpen = true;
                // Modal, so this handler blocks the UI thread until the user answers, while the
                // worker keeps polling booMsgBoxOpen.
                var dlgResult = MessageBox.Show(Application.Current.FindResource("UI_Message_FlowStart_Failed_TestCppDll") as string, 
                    ARAP_Parameter.MSGBOX_Title, MessageBoxButton.YesNo, MessageBoxImage.Exclamation);
                // Yes maps to true and any other result to false. Only after this is booMsgBoxOpen
                // cleared, so the worker sees the answer on its next pass.
                nbooMsgBoxResult_AskCppDllInstaller = dlgResult.Equals(MessageBoxResult.Yes) ? true : false;
                booMsgBoxOpen = false;
            }
            else
            {
                App.wdMainWindow.UI_HelloLayout_LeftArea_ProgressNum.Content = intPercentage.ToString();
                App.wdMainWindow.UI_HelloLayout_LeftArea_ProgressBar.Value = intPercentage;
            }

        }

        /// <summary>
        /// Runs on the UI thread once DoWork has returned and picks exactly one outcome handler
        /// from strErrorCode. Any code not listed, including ERRORCODE_FAILED_UserConfig and
        /// similar non-Fix codes, falls to the final else and closes the app.
        /// </summary>
        private void EV_BgwWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, string.Format("BgwEvent: FlowST Completing\r\n"));
            // strErrorCode starts as an empty string, so Equals is safe here even if DoWork
            // returned before assigning it.
            if (strErrorCode.Equals(ERRORCODE_OK))
            {
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, string.Format("FlowST: OK\r\n"));
                var strShowMessage = Application.Current.FindResource("UI_Message_FlowStart_Ok") as string;
                MT_Result_Ok(strShowMessage);
            }
            //fatal error
            else if (strErrorCode.Equals(ERRORCODE_FAILED_UnableToDoHash) ||
                     strErrorCode.Equals(ERRORCODE_FAILED_EnvironmentInfo) ||
                     strErrorCode.Equals(ERRORCODE_FAILED_SetSystemProxy) ||
                     strErrorCode.Equals(ERRORCODE_FAILED_PathInit) ||
                     strErrorCode.Equals(ERRORCODE_FAILED_ServerInfo))
            {
                MT_Result_Failed_CloseApp(strErrorMsg);
            }
            else if (strErrorCode.Equals(ERRORCODE_FAILED_CheckDeviceInfo_WindowsIdChanged) ||
                     strErrorCode.Equals(ERRORCODE_FAILED_CheckDeviceInfo_DeviceNameChanged) ||
                     strErrorCode.Equals(ERRORCODE_FAILED_CheckDeviceInfo_DeviceIdChanged))
            {
                MT_Result_Failed_ChangeDeviceId(strErrorMsg);
            }
            //fix before login
            else if (strErrorCode.Equals(ERRORCODE_FAILED_AppConfig_Fix) ||
                     strErrorCode.Equals(ERRORCODE_FAILED_UserInfo_Fix) ||
                     strErrorCode.Equals(ERRORCODE_FAILED_DeviceInfo_Fix))
            {
                MT_Result_Failed_CloseApp(strErrorMsg);
            }
            //file not found
            else if (strErrorCode.Equals(ERRORCODE_FAILED_UserInfo) ||
                     strErrorCode.Equals(ERRORCODE_FAILED_DeviceInfo))
            {
                MT_Result_Failed_ReLogIn(strErrorMsg);
            }
            //fix after login
            else if (strErrorCode.Equals(ERRORCODE_FAILED_UserConfig_Fix) ||
                     strErrorCode.Equals(ERRORCODE_FAILED_NewsList_Fix) ||
                     strErrorCode.Equals(ERRORCODE_FAILED_OrderList_Fix) ||
                     strErrorCode.Equals(ERRORCODE_FAILED_FontList_Fix) ||
                     strErrorCode.Equals(ERRORCODE_FAILED_SharedGroupList_Fix) ||
                     strErrorCode.Equals(ERRORCODE_FAILED_UserGroupList_Fix) ||
                     strErrorCode.Equals(ERRORCODE_FAILED_GroupFontMap_Fix) ||
                     strErrorCode.Equals(ERRORCODE_FAILED_TestCppDll))
            {
                MT_Result_Failed_CloseApp(strErrorMsg);
            }
            else
            {
                MT_Result_Failed_CloseApp(strErrorMsg);
            }

            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, string.Format("BgwEvent: FlowST Done\r\n"));
            // booRaiseAnotherFlow was set by whichever outcome handler queued a follow-up flow. In
            // that case no blank line is added, so the log reads on into the next flow's entries.
            ARAP_Logger.LG_AddRawLog(ARAP_Parameter.PM_GetAppStatus() + ((booRaiseAnotherFlow) ? (string.Empty) : ("\r\n")));

            // Must follow the outcome handler: flows it queued (log-out, check update, imports)
            // run only once the dispatcher is idle and told to process its queue.
            ARAP_FlowSequentialDispatcher.fnCurrentRunning = ARAP_FlowSequentialDispatcher.FlowName.Idle;
            // MT_Result_Ok is async void but awaits only in its last statement, so every flow it
            // queues is already in the queue when this call runs.
            ARAP_FlowSequentialDispatcher.FW_ProcessFlowQueue();
        }


        /// <summary>
        /// Runs on the UI thread after a successful start. It shows the main layout, handles
        /// URL-launch imports and first-run questions, hands queued font downloads to the download
        /// dispatcher, starts timers and queues follow-up flows. The parameter carries the success
        /// text, despite its name.
        /// </summary>
        private async void MT_Result_Ok(string strErrorMsg)
        {
            if (booNeedReportWhenOk && strErrorMsg != string.Empty)
            {
                // Every modal message in this flow is wrapped in pause/resume of all timers, so
                // timer callbacks do not fire while the dialog is open.
                ARAP_Timer.DT_PauseAllTimer();
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, string.Format("FlowST: Open Msg\r\n"));
                System.Windows.MessageBox.Show(Application.Current.MainWindow, strErrorMsg, 
                    ARAP_Parameter.MSGBOX_Title, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, string.Format("FlowST: Close Msg\r\n"));
                ARAP_Timer.DT_ResumeAllTimer();
            }

            //test
            if (App.booTestUi)
            {
                App.wdMainWindow.UI_MainWindow_TitleArea.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(0xFF, 246, 125, 122));
            }

            if (!string.IsNullOrEmpty(App.strTestEcDomain))
            {
                // When a test domain was given, the portable group preview URL is rebuilt from it
                // plus the fixed query path.
                ARAP_ServerInfo.strPortableGroupPreviewUrl = App.strTestEcDomain + "/" + ARAP_ServerInfo.SERVERINFO_PortableGroupPreviewPageQueryAddr;
            }


            App.wdMainWindow.UI_ShowMainLayout();
            ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, string.Format("FlowST: Draw UI: Done\r\n"));

            // Checks the URL-scheme registration. If it is missing, it is written and checked
            // again, and the log records the result of that second check.
            var booNeedSetRegistry = ARAP_Registry.RE_CheckRegistryForUrlScheme();
            if (!booNeedSetRegistry)
            {
                booNeedSetRegistry = ARAP_Registry.RE_WriteRegistryForUrlScheme();
                booNeedSetRegistry = ARAP_Registry.RE_CheckRegistryForUrlScheme();
            }
            ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, string.Format("FlowST: Check reg: {0}\r\n", (booNeedSetRegistry) ? ("OK") : ("Failed")));

            // Only a launch through a URL with the import action and a non-empty share code opens
            // the import window. Other actions are parsed and logged, then ignored.
            if (!string.IsNullOrEmpty(App.strStartParameterByUrl))
            {
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, string.Format("FlowST: Start with URL: {0}\r\n", App.strStartParameterByUrl));

                var strStartAction = string.Empty;
                var arCollection = new NameValueCollection();
                ARAP_Math.MA_ParseStartParameterUrl(out strStartAction, out arCollection);
                var strShareCode = arCollection[ARAP_Parameter.APPARGS_IpcParameter_ShareCode];

                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, string.Format("FlowST: Parse URL: action={0}, code={1}\r\n", strStartAction, strShareCode));
                if (strStartAction.ToLower() == ARAP_Parameter.APPARGS_IpcAction_Import &&
                    !string.IsNullOrEmpty(strShareCode))
                {
                    ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, string.Format("FlowST: Open IPG Window\r\n"));
                    // The share code is passed both to the constructor and through the
                    // initializer. After the dialog, the window's own strShareCode is read back
                    // and must still be non-empty to proceed.
                    App.wdPgImportWindow = new OBVERO_ImportPortableGroupWindow(strShareCode) { strShareCode = strShareCode };
                    App.wdPgImportWindow.Owner = App.wdMainWindow;
                    var bResultIpg = App.wdPgImportWindow.ShowDialog();
                    ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, string.Format("FlowST: Close IPG Window\r\n"));


                    if (bResultIpg == true &&
                        !string.IsNullOrEmpty(App.wdPgImportWindow.strShareCode))
                    {
                        // Follow and Copy each queue their own flow carrying the share code. They
                        // run after this flow completes, because the dispatcher is still marked
                        // busy with AppStart.
                        if (App.wdPgImportWindow.emImportMode == OBVERO_ImportPortableGroupWindow.ImportMode.Follow)
                        {
                            var strQueueState = ARAP_FlowSequentialDispatcher.FW_GetStatus();
                            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "FlowST: Raise FlowPGF,\t" + strQueueState);
                            booRaiseAnotherFlow = true;
                            ARAP_FlowSequentialDispatcher.flowQueue.Add(new ARAP_FlowSequentialDispatcher.FlowQueueItem(
                                ARAP_FlowSequentialDispatcher.FlowName.PortableGroupFollow, new object[] { App.wdPgImportWindow.strShareCode }));
                        }
                        else if (App.wdPgImportWindow.emImportMode == OBVERO_ImportPortableGroupWindow.ImportMode.Copy)
                        {
                            var strQueueState = ARAP_FlowSequentialDispatcher.FW_GetStatus();
                            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "FlowST: Raise FlowPGP,\t" + strQueueState);
                            booRaiseAnotherFlow = true;
                            ARAP_FlowSequentialDispatcher.flowQueue.Add(new ARAP_FlowSequentialDispatcher.FlowQueueItem(
                                ARAP_FlowSequentialDispatcher.FlowName.PortableGroupCopy, new object[] { App.wdPgImportWindow.strShareCode }));
                        }
                        else
                        {
                            ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, string.Format("FlowST: Unknown Import portable group mode\r\n"));
                        }
                    }
                    else
                    {
                        ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, string.Format("FlowST: Import canceled by user\r\n"));
                    }
                }
            }

            // The consent question appears only when the server provides an analysis URL and the
            // user config holds no previous answer. The answer is stored through
            // UC_AskAndSetAllowAnalysis.
            if (!string.IsNullOrEmpty(ARAP_ServerInfo.strAnalysisUrl) && 
                string.IsNullOrEmpty(ARAP_UserConfig.strAllowAnalysis))
            {
                ARAP_Timer.DT_PauseAllTimer();
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, string.Format("FlowST: Open Msg\r\n"));
                var strMessage = Application.Current.FindResource("UI_Message_FlowStart_Confirm_UserAgreement") as string;
                var resultMessageBoxResult = System.Windows.MessageBox.Show(Application.Current.MainWindow, strMessage, ARAP_Parameter.MSGBOX_Title,
                    System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question);
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, string.Format("FlowST: Close Msg\r\n"));
                ARAP_Timer.DT_ResumeAllTimer();

                ARAP_UserConfig.UC_AskAndSetAllowAnalysis((resultMessageBoxResult == System.Windows.MessageBoxResult.Yes) ? true : false);
            }

            // Offered only right after a log-in and only when an earlier device key exists.
            // booJustLoggedIn is cleared further down, so a later start without a new log-in skips
            // this offer.
            if (ARAP_Parameter.booJustLoggedIn && !string.IsNullOrEmpty(ARAP_Import.strLastDeviceKey))
            {
                var strMessage = Application.Current.FindResource("UI_MessageYesNoWindow_MessageTextBlock_Str") as string;
                var bResult = new OBVERO_MessageYesNoWindow() 
                {
                    strMsg = string.Format(strMessage, ARAP_Import.strLastMemberEm).Replace(@"\r\n", "\r\n"),
                    strYesButtonStr = Application.Current.FindResource("UI_MessageYesNoWindow_YesButton_Str") as string,
                    strNoButtonStr = Application.Current.FindResource("UI_MessageYesNoWindow_NoButton_Str") as string,
                    Owner = App.wdMainWindow
                }.ShowDialog();


                if (bResult == true)
                {
                    ARAP_Logger.LG_AddEventLogN(ARAP_Logger.LogLevel.INFOR, 1, string.Format("FlowST: Raise FlowIM\r\n"));
                    booRaiseAnotherFlow = true;
                    ARAP_FlowSequentialDispatcher.flowQueue.Add(new ARAP_FlowSequentialDispatcher.FlowQueueItem(
                        ARAP_FlowSequentialDispatcher.FlowName.Import, new object[] { }));
                    ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "FlowST: Click manual import button: Done\r\n\r\n");
                }
                else
                {
                    ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "FlowST: Click manual import button: Canceled\r\n\r\n");
                }
            }

            //show tutorial
            if (ARAP_UserConfig.booShowTutorial)
            {
                App.wdMainWindow.UI_MainWindow_TutorialPage_Popup.Tag = MainWindow.intTutorialStepIndex_Min;
                App.wdMainWindow.UI_MainWindow_TutorialPage_Popup.IsOpen = true;
            }

            //download
            if (ARAP_FlowDownloadFontDispatcher.dqiListDownloadJobQueue.Count > 0)
            {
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, 
                    string.Format("FlowST: Restoring missing or deprecated files. Pass {0} job to FDC\r\n", ARAP_FlowDownloadFontDispatcher.dqiListDownloadJobQueue.Count.ToString()));
                booRaiseAnotherFlow = true;
                App.wdMainWindow.UI_ShowDownloadProgressBar();
                ARAP_FlowDownloadFontDispatcher.FDC_DispatchDownloadJob();
            }
            else if (ARAP_LibNameId13.strListNeedReDownload.Count > 0)
            {
                ARAP_Timer.dTimerSlowReDownload.DT_Start(ARAP_Timer.tsSlowReDownload_First);
            }


            ARAP_Timer.DT_StartAllTimer();


            // Resets the cool-down start to its minimum value at each successful start.
            ARAP_VersionInfo.dtServerMsgCoolDownStart = DateTime.MinValue;


            if (ARAP_DataAuth.arDataAuth.font_auth.Count > 0)
            {
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, string.Format("FlowST: Continue trial fonts\r\n"));
                // Starts the trial timer at most once: the loop stops at the first font in
                // trial-using mode, and the activation check also prevents a restart if the timer
                // is already running.
                for (var index = 0; index < ARAP_DataAuth.arDataAuth.font_auth.Count; index += 1)
                {
                    if (ARAP_DataAuth.arDataAuth.font_auth[index].auth_mode.ToLower() == ARAP_DataAuth.CONSTANT_AUTHMODE_TrialUsing &&
                        !ARAP_Timer.dTimerFontTrial.booIsActivated)
                    {
                        ARAP_Timer.dTimerFontTrial.DT_Start(ARAP_Timer.tsFontTrial_First);
                        break;
                    }
                }
            }


            // A background start only schedules the update check with its background first delay
            // and clears the flag, so later starts behave normally. A normal start queues an
            // immediate CheckUpdate flow and starts the periodic timer.
            if (App.booStartInBackground)
            {
                ARAP_Timer.dTimerCheckUpdate.DT_Start(ARAP_Timer.tsCheckUpdate_First_Background);
                App.booStartInBackground = false;
            }
            else
            {
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, string.Format("FlowST: Raise FlowCU\r\n"));
                booRaiseAnotherFlow = true;
                ARAP_FlowSequentialDispatcher.flowQueue.Add(new ARAP_FlowSequentialDispatcher.FlowQueueItem(
                    ARAP_FlowSequentialDispatcher.FlowName.CheckUpdate, new object[] { ARAP_FlowCheckUpdate.NextDisplayPage.CurrentPage, false }));
                ARAP_Timer.dTimerCheckUpdate.DT_Start(ARAP_Timer.tsCheckUpdate);
            }


            // Set before the WebSocket check below, which requires booLoggedIn to be true.
            ARAP_Parameter.booJustLoggedIn = false;
            ARAP_Parameter.booLoggedIn = true;

            if (App.booWebSocket && 
                App.wdMainWindow.booWindowReady && 
                ARAP_Parameter.booLoggedIn)
            {
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, string.Format("FlowST: Open WebSocket open\r\n"));
                // The only await in this method. Everything above has already run synchronously
                // before the completion handler calls FW_ProcessFlowQueue.
                await ARAP_Parameter.arWebSocketClientv2.WS_Async_Connect();
            }
        }

        /// <summary>
        /// Used for a missing or reset user or device file. It drops every queued flow and queues a
        /// single LogOut that carries the message, so the log-out flow receives the text to show;
        /// an empty message means nothing to show.
        /// </summary>
        private void MT_Result_Failed_ReLogIn(string strErrorMsg)
        {
            // Not awaited, so the log-out below is queued before the caller processes the queue.
            if (App.booWebSocket)
            {
                _ = ARAP_Parameter.arWebSocketClientv2.WS_Async_Disconnect();
            }


            ARAP_Parameter.booLoggedIn = false;
            ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, string.Format("FlowST: Clear all queuing flow\r\n"));
            // Clearing first means flows queued before or during start-up do not run against a
            // logged-out session.
            ARAP_FlowSequentialDispatcher.flowQueue.Clear();

            ARAP_FlowSequentialDispatcher.flowQueue.Add(new ARAP_FlowSequentialDispatcher.FlowQueueItem(
                ARAP_FlowSequentialDispatcher.FlowName.LogOut, new object[] { strErrorMsg }));

            var strQueueState = ARAP_FlowSequentialDispatcher.FW_GetStatus();
            ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, string.Format("FlowST: Raise FlowLO,\t{0}", strQueueState));
            booRaiseAnotherFlow = true;
        }


        /// <summary>
        /// Shows the message only when reporting is on and there is text, then ends the
        /// application. Fatal start-up errors, failed repairs and a declined library install all
        /// end here.
        /// </summary>
        private void MT_Result_Failed_CloseApp(string strErrorMsg)
        {
            if (booNeedReportWhenFailed && strErrorMsg != string.Empty)
            {
                ARAP_Timer.DT_PauseAllTimer();
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, string.Format("FlowST: Open Msg\r\n"));
                System.Windows.MessageBox.Show(Application.Current.MainWindow, strErrorMsg, 
                    ARAP_Parameter.MSGBOX_Title, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, string.Format("FlowST: Close Msg\r\n"));
                ARAP_Timer.DT_ResumeAllTimer();
            }
            ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, string.Format("FlowST: Close App\r\n"));
            System.Windows.Application.Current.Shutdown();
        }


        /// <summary>
        /// Handles a changed Windows id, device name or device id. It shows the message, then
        /// clears or re-keys every stored account file using one shared timestamp, and queues a
        /// log-out. The user then logs in again under the new identity.
        /// </summary>
        private void MT_Result_Failed_ChangeDeviceId(string strErrorMsg)
        {
            if (booNeedReportWhenFailed && strErrorMsg != string.Empty)
            {
                ARAP_Timer.DT_PauseAllTimer();
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, string.Format("FlowAppStart: Open Msg\r\n"));
                System.Windows.MessageBox.Show(Application.Current.MainWindow, strErrorMsg, 
                    ARAP_Parameter.MSGBOX_Title, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
                ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, string.Format("FlowAppStart: Close Msg\r\n"));
                ARAP_Timer.DT_ResumeAllTimer();
            }

            //fix user info file
            var strTimeStamp = DateTime.Now.ToString("yyyyMMddHHmmss");

            // All seven calls get the same timestamp string, so files handled in this pass carry
            // one common time value.
            ARAP_NewsList.NL_ClearDamagedFile(strTimeStamp);
            ARAP_OrderList.OL_ClearDamagedFile(strTimeStamp);
            ARAP_DataPack.DP_ChangeDeviceId(strTimeStamp);
            ARAP_DataUsage.DU_ChangeDeviceId(strTimeStamp);
            ARAP_DeviceInfo.DI_ClearDamagedFile(strTimeStamp);
            ARAP_UserConfig.UC_ClearDamagedFile(strTimeStamp);
            ARAP_UserInfo.UI_ClearDamagedFile(strTimeStamp);



            // Not awaited, so the log-out below is queued before the caller processes the queue.
            if (App.booWebSocket)
            {
                _ = ARAP_Parameter.arWebSocketClientv2.WS_Async_Disconnect();
            }


            ARAP_Parameter.booLoggedIn = false;
            ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, string.Format("FlowST: Clear all queuing flow\r\n"));
            ARAP_FlowSequentialDispatcher.flowQueue.Clear();

            // The message was already shown above, so the log-out is queued with an empty message
            // rather than repeating it.
            ARAP_FlowSequentialDispatcher.flowQueue.Add(new ARAP_FlowSequentialDispatcher.FlowQueueItem(
                ARAP_FlowSequentialDispatcher.FlowName.LogOut, new object[] { string.Empty }));

            var strQueueState = ARAP_FlowSequentialDispatcher.FW_GetStatus();
            ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, string.Format("FlowST: Raise FlowLO,\t{0}", strQueueState));
            booRaiseAnotherFlow = true;
        }
    }
}
