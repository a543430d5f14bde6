using System;
using System.IO;
using FontManagerClient.App_Code.Engine;

namespace FontManagerClient.App_Code.Lib
{
    /// <summary>
    /// Adds and removes font files for the current session through GDI, and tells top-level windows
    /// that the font list has changed.
    /// </summary>
    class AR_FontLoader
    {
        /// <summary>
        /// Broadcast timeout in milliseconds, so a window that never answers cannot hold up the
        /// caller for long.
        /// </summary>
        private static readonly int intTimeout = 100;

        public static int FO_LoadFont(string strFilePath)
        {
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib,
                                "LD: Load font: Start");
            try
            {
                // 函示庫 (暫時) 要求檔案必須存在
                if (!File.Exists(strFilePath))
                {
                    AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib,
                                        "LD: Load font: File not found");
                    // -1 means the file was missing, -2 an exception; a GDI result of 0 only logs
                    // a warning and still returns 0.
                    return -1;
                }

                AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib,
                                   "LD: Load font: Loading");
                // The return value is the number of fonts added from the file; 0 means none were
                // added.
                int intResult = AR_LibGdi32.AddFontResource(strFilePath);
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib + 1,
                                   "LD: Load font: Result = " + intResult);
                if (intResult == 0)
                {
                    AR_Logger.LG_AddLog(AR_Logger.LogLevel.WARNI, AR_Logger.intSpaceLib,
                                        "LD: Load font: Load failed");
                }
            }
            catch (Exception ex)
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib,
                                    "LD: Load font: Exception, " + ex.Message);
                return -2;
            }

            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib,
                                "LD: Load font: Done");
            return 0;
        }

        public static int FO_UnloadFont(string strFilePath)
        {
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib,
                                "FO: Unload font: Start");
            try
            {
                // 函示庫 (暫時) 要求檔案必須存在
                if (!File.Exists(strFilePath))
                {
                    AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib,
                                        "FO: Unload font: File not found");
                    return -1;
                }

                AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib,
                                   "FO: Unload font: Unloading");
                // Fonts are unloaded by the same path they were loaded with, so callers must pass
                // the identical file path.
                int intResult = AR_LibGdi32.RemoveFontResource(strFilePath);
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib + 1,
                                   "FO: Unload font: Result = " + intResult);
                if (intResult == 0)
                {
                    AR_Logger.LG_AddLog(AR_Logger.LogLevel.WARNI, AR_Logger.intSpaceLib,
                                        "FO: Unload font: Unload failed");
                }

                // Forces a collection after unloading, so objects no longer referenced are cleaned
                // up before the caller goes on.
                GC.Collect();
            }
            catch (Exception ex)
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib,
                                    "FO: Unload font: Exception, " + ex.Message);
                return -2;
            }

            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib,
                                "FO: Unload font: Done");
            return 0;
        }

        public static int FO_BroadcastFontChange()
        {
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib,
                                "FO: Broadcast: Sending message");

            // http://msdn.microsoft.com/zh-tw/library/system.intptr.aspx
            // 如果 Framework < 4.0 請使用內部類別定義
            // http://social.msdn.microsoft.com/Forums/zh-TW/csharpzhtw/thread/951d7216-09f8-41f7-8550-21b33078488c
            IntPtr HWND_BROADCAST = new IntPtr(0xffff);
            // Broadcasts WM_FONTCHANGE to all top-level windows so they refresh their font lists;
            // each window gets up to intTimeout ms to respond.
            IntPtr result = AR_LibUser32.SendMessageTimeout(
                HWND_BROADCAST, // 向系統中所有視窗傳訊息，且不分前景背景
                0x1D,           // WM_FONTCHANGE 要求所有 node 更新 Cache
                new IntPtr(0),  // 參數-1
                new IntPtr(0),  // 參數-2
                0,              // 覆寫模式 (bitwise or operation)
                intTimeout,     // 等待時間 (ms)
                new IntPtr(0));
            // Read right after the call so no other API call can overwrite the last-error value;
            // it is only logged.
            int errcode = System.Runtime.InteropServices.Marshal.GetLastWin32Error();

            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib + 1,
                               "FO: Broadcast: result = " + result);
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib + 1,
                               "FO: Broadcast: code = " + errcode);
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib,
                                "FO: Broadcast: Done");
            // Always returns 0; the broadcast result and error code go to the log only.
            return 0;
        }
    }
}
