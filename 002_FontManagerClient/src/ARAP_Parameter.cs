/*
 * Holds app-wide constants and shared static state: error codes, window titles, command-line
 * switches, language codes, theme, login flags, and shared window and socket objects. It also
 * holds static helpers that run at the process and UI level. PM_DuplicateProcessCheck detects
 * another running copy of the same executable, restores and foregrounds its main window, and sends
 * it a WM_COPYDATA "BringToTop" message; it returns PM_2 to say so.
 * PM_GetSystemLanguageAndSetDefaultAppLanguage maps the OS UI culture to a supported app language
 * and applies it to the current thread and user config. PM_GetAppStatus reads ciSysCulture and
 * ciAppCulture, so it needs that call to have run first. The remaining helpers compute DPI scaling
 * and the cursor offset when a maximized window is dragged back to normal size.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using System.Diagnostics;

using System.Globalization;
using System.Threading;

namespace FontManagerClient
{
    class ARAP_Parameter
    {
        // Error Codes with Description
        public static readonly String ERRORCODE_OK = "PM_0";
        /// <summary>
        /// PM_DuplicateProcessCheck returns PM_0, PM_2, PM_4 or PM_5 from this set.
        /// </summary>
        public static readonly String ERRORCODE_FAILED_GetVersionNumber = "PM_1";
        public static readonly String ERRORCODE_FAILED_DuplicateProcess = "PM_2";
        public static readonly String ERRORCODE_FAILED_Exception = "PM_3";
        public static readonly String ERRORCODE_FAILED_ExceptionWhenGettingProcesses = "PM_4";
        public static readonly String ERRORCODE_FAILED_ExceptionWhenRestoringAnotherInstance = "PM_5";
        // Error Codes with Description

        public static readonly string MainWindow_Title = "iFontCloud Font Management Tool";
        public static readonly string MSGBOX_Title = "iFontCloud";

        #region Parameters with Default Values

        public static readonly string NaviBlock_NewData = "NewData";

        public static readonly int PARAMETER_GroupNameLengthMax = 25;

        //小界面時，排序清單較寬則顯示為窄清單，需隱藏splitter來讓窄清單穩定顯示
        public static readonly int PARAMETER_FontNumWhenShowOrderListFirst = 4;
        #endregion

        #region App Arguments
        public static readonly string APPARGS_RunInBackground = "-min";
        public static readonly string APPARGS_UpdateSuccess = "-updateSuccess";
        public static readonly string APPARGS_StopAppUpdateNotify = "-stopAppUpdateNotify";
        public static readonly string APPARGS_LogLevel_Verbose = "-logLevel:Verbose";

        public static readonly string APPARGS_UrlSchemePrefix = "ifontcloud:";
        /// <summary>
        /// BringToTop is the payload that PM_DuplicateProcessCheck sends to the earlier instance
        /// over WM_COPYDATA.
        /// </summary>
        public static readonly string APPARGS_IpcAction_BringToTop = "BringToTop";
        public static readonly string APPARGS_IpcAction_Import = "Import";
        public static readonly string APPARGS_IpcParameter_ShareCode = "share_code";
        #endregion App Arguments

        public static readonly string strTeltefenKey = "__KEY1__";
        public static readonly string strTeltefenKey2 = "__KEY2__";
        public static readonly string strNameId13Key = "__KEY3__";
        public static readonly string strNameId13Iv = "__IV_1__";

        #region MultiLanguage-欲支援的語系
        public static readonly string strNEWLINE = "\r\n";
        /// <summary>
        /// This is an alias with the same "\r\n" value, so both spellings can be used
        /// interchangeably.
        /// </summary>
        public static readonly string strNewLine = strNEWLINE;

        public static readonly String LANGUAGE_EN = "en";
        public static readonly String LANGUAGE_ZHTW = "zh-TW";
        public static readonly String LANGUAGE_ZHCN = "zh-CN";
        /// <summary>
        /// The language mapping in PM_GetSystemLanguageAndSetDefaultAppLanguage only ever picks
        /// LANGUAGE_EN, LANGUAGE_ZHTW or LANGUAGE_ZHCN.
        /// </summary>
        public static readonly String LANGUAGE_JP = "jp";
        #endregion MultiLanguage-欲支援的語系

        public enum DisplayMode { Day, Night };
        public static DisplayMode dmTheme = DisplayMode.Day;

        public static CultureInfo ciSysCulture; 
        public static CultureInfo ciAppCulture;

        public static OBVERO_DebugWindow wdDebugWindow;
        public static OBVERO_DownloadWindow wdDownloadWindow;
        public static int intWebFontMissionOffset = 0;
        public static readonly int intWebFontMissionOffset_Max = 100000;

        public static bool booJustLoggedIn = false;
        public static bool booLoggedIn = false;
        /// <summary>
        /// This field is built by the static field initializer, so the socket object exists as soon
        /// as the class's static fields are initialized.
        /// </summary>
        public static ARAP_WebSocket_v2 arWebSocketClientv2 = new ARAP_WebSocket_v2();

        #region PM: Process Management - - -
        /// <summary>
        /// Lists the processes that share this process's name. At the first one whose Id differs,
        /// it brings that copy forward, sends it the IPC message and returns PM_2 at once, without
        /// looking at further matches. It returns PM_0 when only this process is running, PM_4 if
        /// listing processes throws, and PM_5 if the window or IPC steps throw.
        /// </summary>
        public static string PM_DuplicateProcessCheck()
        {
            Process current_process;
            Process[] process_by_name;

            try
            {
                current_process = Process.GetCurrentProcess();
                process_by_name = Process.GetProcessesByName(current_process.ProcessName);
            }
            catch(Exception e_GetProcess)
            {
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI, string.Format("PM: Exception occurred when checking Dup-Start: {0}\r\n", e_GetProcess.Message));
                return ERRORCODE_FAILED_ExceptionWhenGettingProcesses;
            }

            foreach (Process process_itr in process_by_name)
            {
                // The current process always appears in its own name lookup, so it is excluded by
                // comparing Ids.
                if (process_itr.Id != current_process.Id)
                {
                    IntPtr ptrCopyData = IntPtr.Zero;
                    try
                    {
                        //這個跟 main window title 字串與 ARAP_Parameter 要保持一致 
                        IntPtr WindowToFind = ARAP_LibUser32.FindWindow(null, MainWindow_Title);
                        // 9 is the Win32 SW_RESTORE command. It un-minimizes the found window
                        // before SetForegroundWindow raises it.
                        ARAP_LibUser32.ShowWindowAsync(WindowToFind, 9);
                        ARAP_LibUser32.SetForegroundWindow(WindowToFind);

                        // 打開 WM_COPYDATA 
                        string SendToOther = APPARGS_IpcAction_BringToTop;

                        ARAP_LibUser32.COPYDATASTRUCT cds;
                        cds.dwData = (IntPtr)100;
                        // Encoding.Unicode gives two bytes per character, so the ten-character
                        // "BringToTop" gives 20 bytes and cbData becomes 21.
                        cds.cbData = Encoding.Unicode.GetBytes(SendToOther).Length + 1;
                        cds.lpData = Marshal.StringToHGlobalUni(SendToOther);
                        // The struct is copied into an unmanaged block because WM_COPYDATA takes a
                        // pointer to it as lParam; the finally block releases it.
                        ptrCopyData = Marshal.AllocCoTaskMem(Marshal.SizeOf(cds));
                        Marshal.StructureToPtr(cds, ptrCopyData, false);
                        ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, "[Dup] PM: Send IPC to the former process: Start.\r\n");
                        // SendMessage waits until the target window has handled the message, so
                        // the block stays in use until this call returns and is only freed
                        // afterwards.
                        ARAP_LibUser32.SendMessage(WindowToFind, ARAP_LibUser32.WM_COPYDATA, IntPtr.Zero, ptrCopyData);
                    }
                    catch (Exception e_DupChkEx)
                    {
                        ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI, string.Format("[Dup] PM: Exception occurred when restoring another instance: {0}\r\n", e_DupChkEx.Message));
                        return ERRORCODE_FAILED_ExceptionWhenRestoringAnotherInstance;
                    }
                    finally
                    {
                        // This runs on both success and exception paths, including after the
                        // return inside the catch, so the struct block is freed exactly once.
                        if (ptrCopyData != IntPtr.Zero)
                        {
                            Marshal.FreeCoTaskMem(ptrCopyData);
                        }
                    }
                    ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, "[Dup] PM: Send IPC to the former process: Done.\r\n");
                    return ERRORCODE_FAILED_DuplicateProcess;
                }
            }
            return ERRORCODE_OK;
        }

        /// <summary>
        /// Lowercases the thread's UI culture name and matches it exactly. zh-tw, zh-hk, zh-mo, zh
        /// and zh-hant map to zh-TW. zh-cn, zh-sg and zh-hans map to zh-CN. Everything else maps to
        /// en. For example, "zh-HK" becomes "zh-hk" and then zh-TW, while "zh-Hant-TW" becomes
        /// "zh-hant-tw", matches no entry and falls to en.
        /// </summary>
        public static void PM_GetSystemLanguageAndSetDefaultAppLanguage()
        {
            string threadCurrentCulture = string.Empty;

            ciSysCulture = Thread.CurrentThread.CurrentUICulture;
            string sys_lang_code = ciSysCulture.Name.ToLower();
            if (sys_lang_code.Equals("zh-tw") == true
                || sys_lang_code.Equals("zh-hk") == true
                || sys_lang_code.Equals("zh-mo") == true
                || sys_lang_code.Equals("zh") == true           // 2023.08 修改成對岸安裝 iFontCloud 會出現中文化的介面
                || sys_lang_code.Equals("zh-hant") == true      // 2023.08 修改成對岸安裝 iFontCloud 會出現中文化的介面
            )
            {
                threadCurrentCulture = LANGUAGE_ZHTW;
            }
            else if (sys_lang_code.Equals("zh-cn") == true
                || sys_lang_code.Equals("zh-sg") == true
                || sys_lang_code.Equals("zh-hans") == true      // 2023.08 修改成對岸安裝 iFontCloud 會出現中文化的介面
                )
            {
                threadCurrentCulture = LANGUAGE_ZHCN;
            }
            else
            {
                threadCurrentCulture = LANGUAGE_EN;
            }
            ciAppCulture = new CultureInfo(threadCurrentCulture);
            // Pins this culture's calendar to Gregorian, so any date formatted through
            // ciAppCulture uses Gregorian years.
            ciAppCulture.DateTimeFormat.Calendar = new GregorianCalendar();
            // Both the UI culture and the formatting culture are changed on the calling thread
            // only; other threads keep their own settings.
            Thread.CurrentThread.CurrentUICulture = ciAppCulture;
            Thread.CurrentThread.CurrentCulture = ciAppCulture;
            ARAP_UserConfig.strLanguageCode = threadCurrentCulture;
        }
        #endregion PM: Process Management

        #region UI: User Interface- - -
        /// <summary>
        /// A Popup renders in its own native window, so the code finds the HwndSource hosting the
        /// popup's content, gives that window Win32 keyboard focus, and then focuses the TextBox.
        /// If the content is not yet connected to a presentation source, the lookup is null and
        /// nothing happens.
        /// </summary>
        public static void PM_FocusFix(Popup ppParent, TextBox tbxChild)
        {
            HwndSource hwndParent = (HwndSource)PresentationSource.FromVisual((System.Windows.Media.Visual)ppParent.Child);//屬於window的object
            if (hwndParent != null)
            {
                ARAP_LibUser32.SetFocus(hwndParent.Handle);
                tbxChild.Focus();
            }
         }

        /// <summary>
        /// Builds a multi-line diagnostic text with one tab-indented "Name = value" line per item.
        /// The output order differs from the order of the variables: device details, then user,
        /// versions, languages, offline limit, times and the five timers. The two stored times are
        /// converted to local time before formatting.
        /// </summary>
        public static string PM_GetAppStatus()
        {
            string strAppStatus1 = string.Format("\t\t\tSysLanguage     = {0}\r\n", ciSysCulture.Name);
            string strAppStatus2 = string.Format("\t\t\tAppLanguage     = {0}\r\n", ciAppCulture.Name);
            string strAppStatus3 = string.Format("\t\t\tUserLanguage    = {0}\r\n", ARAP_UserConfig.strLanguageCode);

            string strAppStatusA = string.Format("\t\t\tAppVersion      = {0}\r\n", ARAP_VersionInfo.strAppFileVersion);
            string strAppStatusB = string.Format("\t\t\tUpdaterVersion  = {0}\r\n", ARAP_VersionInfo.strUpdaterVersion);

            string strAppStatusC = string.Format("\t\t\tDataPackVersion = {0}\r\n", ARAP_DataPack.strDataPackVersion);
            string strAppStatusD = string.Format("\t\t\tDataAuthVersion = {0}\r\n", ARAP_DataAuth.strDataAuthVersion);

            string strAppStatus7 = string.Format("\t\t\tWindowsOs       = {0}\r\n", ARAP_CurrentDevice.strDeviceOsVersion);
            string strAppStatus8 = string.Format("\t\t\tWindowsId       = {0}\r\n", ARAP_CurrentDevice.strWindowsId);
            string strAppStatus9 = string.Format("\t\t\tDeviceName      = {0}\r\n", ARAP_CurrentDevice.strDeviceName);
            string strAppStatus10 = string.Format("\t\t\tDeviceId        = {0}\r\n", ARAP_CurrentDevice.strDeviceId);
            string strAppStatus11 = string.Format("\t\t\tUser            = {0}\r\n", ARAP_UserInfo.strMemberEm);
            string strAppStatus14 = string.Format("\t\t\tOfflineLimit    = {0}\r\n", ARAP_UserInfo.intMaxOfflineDays);
            string strAppStatus15 = string.Format("\t\t\tOneWayTime      = {0}\r\n", ARAP_DeviceInfo.dtOneWayClientTime.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss"));
            string strAppStatus16 = string.Format("\t\t\tLastConnectTime = {0}\r\n", ARAP_DeviceInfo.dtLastConnectClientTime.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss"));
            // A timer line shows its next due time, the seconds remaining (rounded and
            // right-aligned to width 6) and its period, but only when the timer exists and is due
            // in the future. Otherwise the line reads "Disabled". For example, a timer due in 90 s
            // with a 3600 s interval prints "(    90 sec later), period =   3600 sec".
            string strAppStatusTimerCL = (ARAP_Timer.dTimerCheckLicense != null && ARAP_Timer.dTimerCheckLicense.dtETA > DateTime.Now) ? string.Format("\t\t\tTimerCL:   next = {0} ({1,6} sec later), period = {2,6} sec\r\n", ARAP_Timer.dTimerCheckLicense.dtETA.ToString("yyyy-MM-dd HH:mm:ss"), (ARAP_Timer.dTimerCheckLicense.dtETA - DateTime.Now).TotalSeconds.ToString("0"), ARAP_Timer.dTimerCheckLicense.Interval.TotalSeconds.ToString("0")) : string.Format("\t\t\tTimerCL:   Disabled\r\n");
            string strAppStatusTimerCU = (ARAP_Timer.dTimerCheckUpdate != null && ARAP_Timer.dTimerCheckUpdate.dtETA > DateTime.Now) ? string.Format("\t\t\tTimerCU:   next = {0} ({1,6} sec later), period = {2,6} sec\r\n", ARAP_Timer.dTimerCheckUpdate.dtETA.ToString("yyyy-MM-dd HH:mm:ss"), (ARAP_Timer.dTimerCheckUpdate.dtETA - DateTime.Now).TotalSeconds.ToString("0"), ARAP_Timer.dTimerCheckUpdate.Interval.TotalSeconds.ToString("0")) : string.Format("\t\t\tTimerCU:   Disabled\r\n");
            string strAppStatusTimerSB = (ARAP_Timer.dTimerShowBalloon != null && ARAP_Timer.dTimerShowBalloon.dtETA > DateTime.Now) ? string.Format("\t\t\tTimerSB:   next = {0} ({1,6} sec later), period = {2,6} sec\r\n", ARAP_Timer.dTimerShowBalloon.dtETA.ToString("yyyy-MM-dd HH:mm:ss"), (ARAP_Timer.dTimerShowBalloon.dtETA - DateTime.Now).TotalSeconds.ToString("0"), ARAP_Timer.dTimerShowBalloon.Interval.TotalSeconds.ToString("0")) : string.Format("\t\t\tTimerSB:   Disabled\r\n");
            string strAppStatusTimerCC = (ARAP_Timer.dTimerClearCache != null && ARAP_Timer.dTimerClearCache.dtETA > DateTime.Now) ? string.Format("\t\t\tTimerCC:   next = {0} ({1,6} sec later), period = {2,6} sec\r\n", ARAP_Timer.dTimerClearCache.dtETA.ToString("yyyy-MM-dd HH:mm:ss"), (ARAP_Timer.dTimerClearCache.dtETA - DateTime.Now).TotalSeconds.ToString("0"), ARAP_Timer.dTimerClearCache.Interval.TotalSeconds.ToString("0")) : string.Format("\t\t\tTimerCC:   Disabled\r\n");
            string strAppStatusTimerUH = (ARAP_Timer.dTimerUpdateHint != null && ARAP_Timer.dTimerUpdateHint.dtETA > DateTime.Now) ? string.Format("\t\t\tTimerUH:   next = {0} ({1,6} sec later), period = {2,6} sec\r\n", ARAP_Timer.dTimerUpdateHint.dtETA.ToString("yyyy-MM-dd HH:mm:ss"), (ARAP_Timer.dTimerUpdateHint.dtETA - DateTime.Now).TotalSeconds.ToString("0"), ARAP_Timer.dTimerUpdateHint.Interval.TotalSeconds.ToString("0")) : string.Format("\t\t\tTimerUH:   Disabled\r\n");

            return strAppStatus7 + strAppStatus8 + strAppStatus9 + strAppStatus10 + strAppStatus11 + strAppStatusA + strAppStatusB + strAppStatusC + strAppStatusD + strAppStatus1 + strAppStatus2 + strAppStatus3 + strAppStatus14 + strAppStatus15 + strAppStatus16 + strAppStatusTimerCL + strAppStatusTimerCU + strAppStatusTimerSB + strAppStatusTimerCC + strAppStatusTimerUH;
        }

        #region Shared Parameters
        /// <summary>
        /// Reads the screen device context's horizontal logical DPI (LOGPIXELSX) and divides it by
        /// 96. For example, 144 DPI gives 1.5. Any exception yields 1.0.
        /// </summary>
        public static double PM_GetScalingFactorWin32()
        {
            double scalingFactor = 1.0;
            try
            {
                const Int32 LOGPIXELSX = 88;
                Int32 ScreenDpi = ARAP_LibGdi32.GetDeviceCaps(System.Drawing.Graphics.FromHwnd(IntPtr.Zero).GetHdc(), LOGPIXELSX);

                int defaultVertRes = 96;
                scalingFactor = (double)ScreenDpi / (double)defaultVertRes;
            }
            catch
            {
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI, string.Format("UI: Unable to get scaling factor\r\n"));
                scalingFactor = 1.0;
            }
            return scalingFactor;
        }

        public static double PM_GetScalingFactor()
        {
            double scalingFactor = 1.0;
            try
            {
                // M11 is the horizontal scale of the main window's device transform, for example
                // 1.25 at 120 DPI. If there is no main window or it is not yet shown, the chain
                // throws and the catch returns 1.0.
                scalingFactor = PresentationSource.FromVisual(System.Windows.Application.Current.MainWindow).CompositionTarget.TransformToDevice.M11;
            }
            catch
            {
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI, string.Format("UI: Unable to get scaling factor\r\n"));
                scalingFactor = 1.0;
            }
            return scalingFactor;
        }

        /// <summary>
        /// Converts the cursor's position across a maximized window into its offset within the
        /// restored normal-size window. Near the left edge the offset is kept, near the right edge
        /// the distance from the right edge is kept, and otherwise the window is centered on the
        /// cursor. With Max 1920 and Nml 800, a drag at 300 returns 300, a drag at 1700 returns
        /// 1700+800-1920=580, and a drag at 1000 returns 400.
        /// </summary>
        public static double PM_WindowMaximizeToNormal(double dblDragPosition_Max, double dblSize_Max, double dblSize_Nml)
        {
            double dblOffset_Nml = 0;

            if (dblDragPosition_Max <= (dblSize_Nml / 2))
            {
                dblOffset_Nml = dblDragPosition_Max;
            }
            else if (dblDragPosition_Max >= (dblSize_Max - dblSize_Nml / 2))
            {
                dblOffset_Nml = dblDragPosition_Max + dblSize_Nml - dblSize_Max;
            }
            else
            {
                dblOffset_Nml = dblSize_Nml / 2;
            }
            return dblOffset_Nml;
        }
        #endregion Shared Parameters

        #endregion UI Management UI
    }
}
