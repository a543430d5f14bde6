/*
 * Writes timestamped lines into a dated main log file, per-mission web-font and download log files
 * and dated analysis log files, and deletes whole sets of those files or main logs older than a
 * given number of days. Every public logging method builds a target path from an ARAP_Path
 * directory and file-name template, then hands it to LG1_AddRawLog or LG1_AddFormattedLog. Those
 * methods append a LogItem to the shared static queue under objLogLocker and at once call
 * LG2_WriteLogFromLogQueue. The writer drains the queue in order under the same lock, appending
 * each entry to its file and echoing main-log entries to the console. A failed write leaves its
 * entry at the head of the queue for the next logging call to retry, and a backlog beyond the
 * limit is dropped and replaced by a marker. LG_StartLogger resets the queue and sets the started
 * flag, which decides whether newly created files get the application status in their header.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace FontManagerClient
{
    //--------------------------------------------------------------------------------

    /// <summary>
    /// <para>[檔案功能] Logger。</para>
    /// </summary>
    public class ARAP_Logger
    {
        // ---------- External Method ----------
        /// <summary>
        /// [功能] 於記錄檔中加入啟始記號，並啟動 Logger。
        /// </summary>
        public static void LG_StartLogger()
        {
            // Replaces the queue with a new empty list, so entries still pending from earlier,
            // including ones held back by a failed write, are dropped rather than written.
            ARAP_Logger.liListLogQueue = new List<ARAP_Logger.LogItem>();

            // DateTime.Now already has local kind, so ToLocalTime returns it unchanged; the
            // eight-digit yyyyMMdd text fills the template's placeholder, so each calendar day
            // gets its own main log file and a process running past midnight moves on to a new
            // file.
            DateTime dtNowWithTimeZone0 = DateTime.Now; dtNowWithTimeZone0 = dtNowWithTimeZone0.ToLocalTime();
            string strDateYmd = dtNowWithTimeZone0.ToString("yyyyMMdd");
            string strLogFileName = string.Format(ARAP_Path.strLogFileName_Template, strDateYmd);

            // The start mark goes through the formatted path, so it carries the time, level and
            // thread prefix and one tab (offset 0).
            ARAP_Logger.LG1_AddFormattedLog(ARAP_Path.strLogDirPathN + @"\" + strLogFileName,
                                            LogLevel.INFOR, 0,
                                            ARAP_Logger.LOG_StartMark);

            // Set only after the start mark is queued and written, so if that mark creates the
            // day's file, its header holds just the time-zone line; files created later also get
            // the application status.
            ARAP_Logger.isLogStarted = true;
        }

        /// <summary>
        /// [功能] 於記錄檔中加入結束記號。
        /// </summary>
        public static void LG_SessionEndLogger()
        {
            // Same path building as LG_StartLogger; this method and LG_EndLogger differ only in
            // the mark they append.
            DateTime dtNowWithTimeZone0 = DateTime.Now; dtNowWithTimeZone0 = dtNowWithTimeZone0.ToLocalTime();
            string strDateYmd = dtNowWithTimeZone0.ToString("yyyyMMdd");
            string strLogFileName = string.Format(ARAP_Path.strLogFileName_Template, strDateYmd);

            ARAP_Logger.LG1_AddFormattedLog(ARAP_Path.strLogDirPathN + @"\" + strLogFileName,
                                            LogLevel.INFOR, 0,
                                            ARAP_Logger.LOG_SessionEndMark);
        }

        /// <summary>
        /// [功能] 於記錄檔中加入結束記號。
        /// </summary>
        public static void LG_EndLogger()
        {
            DateTime dtNowWithTimeZone0 = DateTime.Now; dtNowWithTimeZone0 = dtNowWithTimeZone0.ToLocalTime();
            string strDateYmd = dtNowWithTimeZone0.ToString("yyyyMMdd");
            string strLogFileName = string.Format(ARAP_Path.strLogFileName_Template, strDateYmd);

            ARAP_Logger.LG1_AddFormattedLog(ARAP_Path.strLogDirPathN + @"\" + strLogFileName,
                                            LogLevel.INFOR, 0,
                                            ARAP_Logger.LOG_EndMark);
        }

        /// <summary>
        /// Writes a plain INFOR line about closing a duplicated instance, then the duplicate end
        /// mark, both into the day's main log; unlike LG_StartLogger it touches neither the queue
        /// nor the started flag.
        /// </summary>
        public static void LG_DupEndLogger()
        {
            DateTime dtNowWithTimeZone0 = DateTime.Now; dtNowWithTimeZone0 = dtNowWithTimeZone0.ToLocalTime();
            string strDateYmd = dtNowWithTimeZone0.ToString("yyyyMMdd");
            string strLogFileName = string.Format(ARAP_Path.strLogFileName_Template, strDateYmd);
            string strLogFilePath = ARAP_Path.strLogDirPathN + @"\" + strLogFileName;

            ARAP_Logger.LG1_AddFormattedLog(strLogFilePath, LogLevel.INFOR, 0, "AP: Closing the duplicated instance\r\n");
            ARAP_Logger.LG1_AddFormattedLog(strLogFilePath, LogLevel.INFOR, 0, ARAP_Logger.LOG_DupEndMark);
        }

        /// <summary>
        /// [功能] 刪除所有字體流程排程相關記錄。
        /// </summary>
        public static void LG_ClearWebFontLog()
        {
            DateTime dtNowWithTimeZone0 = DateTime.Now; dtNowWithTimeZone0 = dtNowWithTimeZone0.ToLocalTime();
            string strDateYmd = dtNowWithTimeZone0.ToString("yyyyMMdd");
            string strLogFileName = string.Format(ARAP_Path.strLogFileName_Template, strDateYmd);
            string strLogFilePath = ARAP_Path.strLogDirPathN + @"\" + strLogFileName;

            // Start, per-file warnings and Done all go to the day's main log file rather than into
            // the directory being emptied.
            ARAP_Logger.LG1_AddFormattedLog(strLogFilePath, LogLevel.INFOR, PARAM_LoggerTab_Lib, @"LG: Clear WebFont Log: Start" + "\r\n");

            try
            {
                // Directory.GetFiles lists only files directly in the directory, not
                // subdirectories; a missing or unreadable directory throws here and lands in the
                // outer catch.
                string[] strListDirFileFontAll = Directory.GetFiles(ARAP_Path.strWebFontLogDirPathN);
                for (int i = 0; i < strListDirFileFontAll.Length; i++)
                {
                    try
                    {
                        File.Delete(strListDirFileFontAll[i]);
                    }
                    catch (Exception ex)
                    {
                        // A file that cannot be deleted is logged with the exception text and
                        // skipped, the loop goes on to the next file, and the run still ends with
                        // Done.
                        ARAP_Logger.LG1_AddFormattedLog(strLogFilePath, LogLevel.WARNI, PARAM_LoggerTab_Lib, @"LG: Clear WebFont Log: Skipped. ex = " + ex.Message + "\r\n");
                    }
                }
            }
            catch (Exception ex)
            {
                // Only a failure to list the directory ends the method early, without the Done
                // line.
                ARAP_Logger.LG1_AddFormattedLog(strLogFilePath, LogLevel.WARNI, PARAM_LoggerTab_Lib, @"LG: Clear WebFont Log: Failed. ex = " + ex.Message + "\r\n");
                return;
            }

            // Done is written even when some files were skipped; the Skipped warnings above are
            // the only record of them.
            ARAP_Logger.LG1_AddFormattedLog(strLogFilePath, LogLevel.INFOR, PARAM_LoggerTab_Lib, @"LG: Clear WebFont Log: Done" + "\r\n");
        }

        /// <summary>
        /// [功能] 刪除所有字體下載相關記錄。
        /// </summary>
        public static void LG_ClearDownloadLog()
        {
            DateTime dtNowWithTimeZone0 = DateTime.Now; dtNowWithTimeZone0 = dtNowWithTimeZone0.ToLocalTime();
            string strDateYmd = dtNowWithTimeZone0.ToString("yyyyMMdd");
            string strLogFileName = string.Format(ARAP_Path.strLogFileName_Template, strDateYmd);
            string strLogFilePath = ARAP_Path.strLogDirPathN + @"\" + strLogFileName;

            ARAP_Logger.LG1_AddFormattedLog(strLogFilePath, LogLevel.INFOR, PARAM_LoggerTab_Lib, @"LG: Clear Download Log: Start" + "\r\n");

            try
            {
                // Same delete-all pattern as LG_ClearWebFontLog, over the download log directory,
                // so every mission's download log is removed.
                string[] strListDirFileFontAll = Directory.GetFiles(ARAP_Path.strDownloadLogDirPathN);
                for (int i = 0; i < strListDirFileFontAll.Length; i++)
                {
                    try
                    {
                        File.Delete(strListDirFileFontAll[i]);
                    }
                    catch (Exception ex)
                    {
                        ARAP_Logger.LG1_AddFormattedLog(strLogFilePath, LogLevel.WARNI, PARAM_LoggerTab_Lib, @"LG: Clear Download Log: Skipped. ex = " + ex.Message + "\r\n");
                    }
                }
            }
            catch (Exception ex)
            {
                // As in the other clean-ups, a listing failure logs Failed and returns without
                // Done.
                ARAP_Logger.LG1_AddFormattedLog(strLogFilePath, LogLevel.WARNI, PARAM_LoggerTab_Lib, @"LG: Clear Download Log: Failed. ex = " + ex.Message + "\r\n");
                return;
            }

            ARAP_Logger.LG1_AddFormattedLog(strLogFilePath, LogLevel.INFOR, PARAM_LoggerTab_Lib, @"LG: Clear Download Log: Done" + "\r\n");
        }

        /// <summary>
        /// [功能] 刪除所有分析相關記錄。
        /// </summary>
        public static void LG_ClearAnalysisLog()
        {
            DateTime dtNowWithTimeZone0 = DateTime.Now; dtNowWithTimeZone0 = dtNowWithTimeZone0.ToLocalTime();
            string strDateYmd = dtNowWithTimeZone0.ToString("yyyyMMdd");
            string strLogFileName = string.Format(ARAP_Path.strLogFileName_Template, strDateYmd);
            string strLogFilePath = ARAP_Path.strLogDirPathN + @"\" + strLogFileName;

            ARAP_Logger.LG1_AddFormattedLog(strLogFilePath, LogLevel.INFOR, PARAM_LoggerTab_Lib, @"LG: Clear Analysis Log: Start" + "\r\n");

            try
            {
                // Deletes every file in the analysis log directory, today's dated analysis file
                // included, so the next LG_AddAnalysisLog call recreates it with a fresh header.
                string[] strListDirFileFontAll = Directory.GetFiles(ARAP_Path.strAnalysisLogDirPathN);
                for (int i = 0; i < strListDirFileFontAll.Length; i++)
                {
                    try
                    {
                        File.Delete(strListDirFileFontAll[i]);
                    }
                    catch (Exception ex)
                    {
                        ARAP_Logger.LG1_AddFormattedLog(strLogFilePath, LogLevel.WARNI, PARAM_LoggerTab_Lib, @"LG: Clear Analysis Log: Skipped. ex = " + ex.Message + "\r\n");
                    }
                }
            }
            catch (Exception ex)
            {
                ARAP_Logger.LG1_AddFormattedLog(strLogFilePath, LogLevel.WARNI, PARAM_LoggerTab_Lib, @"LG: Clear Analysis Log: Failed. ex = " + ex.Message + "\r\n");
                return;
            }

            ARAP_Logger.LG1_AddFormattedLog(strLogFilePath, LogLevel.INFOR, PARAM_LoggerTab_Lib, @"LG: Clear Analysis Log: Done" + "\r\n");
        }


        /// <summary>
        /// [功能] 刪除 N 天前的一般記錄，保留今天記錄，其餘清除。
        /// </summary>
        public static void LG_ClearMainLog(int intDays)
        {
            // One captured instant anchors both today's name and the earlier kept days, so all
            // names are computed from the same moment.
            DateTime dtNow = DateTime.Now;

            DateTime dtNowWithTimeZone0 = dtNow.ToLocalTime();
            string strDateYmd = dtNowWithTimeZone0.ToString("yyyyMMdd");
            string strLogFileName = string.Format(ARAP_Path.strLogFileName_Template, strDateYmd);
            string strLogFilePath = ARAP_Path.strLogDirPathN + @"\" + strLogFileName;

            ARAP_Logger.LG1_AddFormattedLog(strLogFilePath, LogLevel.INFOR, PARAM_LoggerTab_Lib,
                                            "LG: Clean Main Log: Start" + "\r\n");

            // -----

            List<string> liSkipFile = new List<string>();
            // Today's file is always kept, and the deletion messages below are written into it
            // while the loop runs.
            liSkipFile.Add(strLogFilePath);

            // Adds the name i days back for i = 1 to intDays-1, so intDays counts today: with
            // intDays = 3 the kept names are today, yesterday and the day before; intDays of 1, 0
            // or less keeps only today.
            for (int i = 1; i < intDays; i++)
            {
                dtNowWithTimeZone0 = dtNow.AddDays(-i);
                dtNowWithTimeZone0 = dtNowWithTimeZone0.ToLocalTime();

                liSkipFile.Add(ARAP_Path.strLogDirPathN + @"\" +
                               string.Format(ARAP_Path.strLogFileName_Template, dtNowWithTimeZone0.ToString("yyyyMMdd")));
            }

            // -----

            string[] strAppLogList;
            try
            {
                // Every file directly in the main log directory is a candidate, not only names
                // built from the template; anything not in the keep list is deleted.
                strAppLogList = Directory.GetFiles(ARAP_Path.strLogDirPathN);
                // An empty listing ends the run early with its own message.
                if (strAppLogList == null || strAppLogList.Length == 0)
                {
                    ARAP_Logger.LG1_AddFormattedLog(strLogFilePath, LogLevel.INFOR, PARAM_LoggerTab_Lib,
                                                    "LG: Clean Main Log: Empty, Done" + "\r\n");
                    return;
                }
            }
            catch
            {
                // A listing failure is logged without the exception text and ends the method.
                ARAP_Logger.LG1_AddFormattedLog(strLogFilePath, LogLevel.WARNI, PARAM_LoggerTab_Lib,
                                                "LG: Clean Main Log: Get directory data failed" + "\r\n");
                return;
            }

            for (int i = 0; i < strAppLogList.Length; i++)
            {
                try
                {
                    // List.Contains compares strings ordinally and case-sensitively, so a file
                    // survives only when the path from GetFiles matches a composed name character
                    // for character, directory text included.
                    if (liSkipFile.Contains(strAppLogList[i]) == false)
                    {
                        File.Delete(strAppLogList[i]);
                        // Each deletion is logged to today's file, which is in the keep list and
                        // so is never deleted while this loop writes to it.
                        ARAP_Logger.LG1_AddFormattedLog(strLogFilePath, LogLevel.INFOR, PARAM_LoggerTab_Lib,
                                                        string.Format("LG: Clean Main Log: Delete {0}\r\n", strAppLogList[i]));
                    }
                }
                catch
                {
                    // A failed delete is logged without the file name and the loop moves on to the
                    // next file.
                    ARAP_Logger.LG1_AddFormattedLog(strLogFilePath, LogLevel.WARNI, PARAM_LoggerTab_Lib,
                                                    "LG: Clean Main Log: Delete failed" + "\r\n");
                    continue;
                }
            }

            // Done is written after every listed file has been tried, whatever the individual
            // results.
            ARAP_Logger.LG1_AddFormattedLog(strLogFilePath, LogLevel.INFOR, PARAM_LoggerTab_Lib,
                                            "LG: Clean Main Log: Done" + "\r\n");
        }


        // ---------- 整合記錄檔 ----------

        /// <summary>
        /// [功能] 將傳出的字串記錄進記錄檔。
        /// </summary>
        /// <param name="strLogMsg">
        /// <para>[型別] String</para>
        /// <para>[說明] 傳出的字串。</para>
        /// </param>
        public static void LG_AddRawLog(string strLogMsg)
        {
            // Raw entries bypass the verbose filter and get no time, level, thread or tab prefix;
            // the text is written exactly as given, so the caller supplies its own line ending.
            DateTime dtNowWithTimeZone0 = DateTime.Now; dtNowWithTimeZone0 = dtNowWithTimeZone0.ToLocalTime();
            string strDateYmd = dtNowWithTimeZone0.ToString("yyyyMMdd");
            string strLogFileName = string.Format(ARAP_Path.strLogFileName_Template, strDateYmd);

            ARAP_Logger.LG1_AddRawLog(ARAP_Path.strLogDirPathN + @"\" + strLogFileName, strLogMsg);
        }

        /// <summary>
        /// [功能] 將傳出的字串記錄進記錄檔，並於字串開頭加入目前時間。
        /// </summary>
        /// <param name="strLogMsg">
        /// <para>[型別] String</para>
        /// <para>[說明] 傳出的字串。</para>
        /// </param>
        public static void LG_AddInitLog(LogLevel logLevel, string strLogMsg)
        {
            DateTime dtNowWithTimeZone0 = DateTime.Now; dtNowWithTimeZone0 = dtNowWithTimeZone0.ToLocalTime();
            string strDateYmd = dtNowWithTimeZone0.ToString("yyyyMMdd");
            string strLogFileName = string.Format(ARAP_Path.strLogFileName_Template, strDateYmd);

            // Init entries use tab offset 0, which becomes one tab after the prefix.
            ARAP_Logger.LG1_AddFormattedLog(ARAP_Path.strLogDirPathN + @"\" + strLogFileName,
                                            logLevel, PARAM_LoggerTab_Init, strLogMsg);
        }

        /// <summary>
        /// [功能] 將傳出的字串記錄進記錄檔，並於字串開頭加入目前時間。
        /// </summary>
        /// <param name="strLogMsg">
        /// <para>[型別] String</para>
        /// <para>[說明] 傳出的字串。</para>
        /// </param>
        public static void LG_AddEventLog(LogLevel logLevel, string strLogMsg)
        {
            DateTime dtNowWithTimeZone0 = DateTime.Now; dtNowWithTimeZone0 = dtNowWithTimeZone0.ToLocalTime();
            string strDateYmd = dtNowWithTimeZone0.ToString("yyyyMMdd");
            string strLogFileName = string.Format(ARAP_Path.strLogFileName_Template, strDateYmd);

            // Event entries also use offset 0, one tab.
            ARAP_Logger.LG1_AddFormattedLog(ARAP_Path.strLogDirPathN + @"\" + strLogFileName,
                                            logLevel, PARAM_LoggerTab_Event, strLogMsg);
        }

        /// <summary>
        /// [功能] 將傳出的字串記錄進記錄檔，並於字串開頭加入目前時間。
        /// </summary>
        /// <param name="strLogMsg">
        /// <para>[型別] String</para>
        /// <para>[說明] 傳出的字串。</para>
        /// </param>
        public static void LG_AddEventLogN(LogLevel logLevel, int intTab, string strLogMsg)
        {
            DateTime dtNowWithTimeZone0 = DateTime.Now; dtNowWithTimeZone0 = dtNowWithTimeZone0.ToLocalTime();
            string strDateYmd = dtNowWithTimeZone0.ToString("yyyyMMdd");
            string strLogFileName = string.Format(ARAP_Path.strLogFileName_Template, strDateYmd);

            // The caller's intTab is added to the Event offset of 0; intTab 2 gives 2, which
            // LG1_AddFormattedLog turns into three tabs, and a negative total leaves the tab loop
            // unrun, so one tab is the minimum.
            ARAP_Logger.LG1_AddFormattedLog(ARAP_Path.strLogDirPathN + @"\" + strLogFileName,
                                            logLevel, PARAM_LoggerTab_Event + intTab, strLogMsg);
        }

        /// <summary>
        /// [功能] 將傳出的字串記錄進記錄檔，並於字串開頭加入目前時間。
        /// </summary>
        /// <param name="strLogMsg">
        /// <para>[型別] String</para>
        /// <para>[說明] 傳出的字串。</para>
        /// </param>
        public static void LG_AddFlowLog(LogLevel logLevel, string strLogMsg)
        {
            DateTime dtNowWithTimeZone0 = DateTime.Now; dtNowWithTimeZone0 = dtNowWithTimeZone0.ToLocalTime();
            string strDateYmd = dtNowWithTimeZone0.ToString("yyyyMMdd");
            string strLogFileName = string.Format(ARAP_Path.strLogFileName_Template, strDateYmd);

            // Flow entries use offset 1, two tabs, one step deeper than event lines.
            ARAP_Logger.LG1_AddFormattedLog(ARAP_Path.strLogDirPathN + @"\" + strLogFileName,
                                            logLevel, PARAM_LoggerTab_Flow, strLogMsg);
        }

        /// <summary>
        /// [功能] 將傳出的字串記錄進記錄檔，並於字串開頭加入目前時間。
        /// </summary>
        /// <param name="strLogMsg">
        /// <para>[型別] String</para>
        /// <para>[說明] 傳出的字串。</para>
        /// </param>
        public static void LG_AddBgwLog(LogLevel logLevel, string strLogMsg)
        {
            DateTime dtNowWithTimeZone0 = DateTime.Now; dtNowWithTimeZone0 = dtNowWithTimeZone0.ToLocalTime();
            string strDateYmd = dtNowWithTimeZone0.ToString("yyyyMMdd");
            string strLogFileName = string.Format(ARAP_Path.strLogFileName_Template, strDateYmd);

            // Background-worker entries use offset 4, five tabs.
            ARAP_Logger.LG1_AddFormattedLog(ARAP_Path.strLogDirPathN + @"\" + strLogFileName,
                                            logLevel, PARAM_LoggerTab_BGW, strLogMsg);
        }

        /// <summary>
        /// [功能] 將傳出的字串記錄進記錄檔，並於字串開頭加入目前時間。
        /// </summary>
        /// <param name="strLogMsg">
        /// <para>[型別] String</para>
        /// <para>[說明] 傳出的字串。</para>
        /// </param>
        public static void LG_AddBgwLogN(LogLevel logLevel, int intTab, string strLogMsg)
        {
            DateTime dtNowWithTimeZone0 = DateTime.Now; dtNowWithTimeZone0 = dtNowWithTimeZone0.ToLocalTime();
            string strDateYmd = dtNowWithTimeZone0.ToString("yyyyMMdd");
            string strLogFileName = string.Format(ARAP_Path.strLogFileName_Template, strDateYmd);

            // Offset 4 plus intTab; intTab 1 gives 5, written as six tabs.
            ARAP_Logger.LG1_AddFormattedLog(ARAP_Path.strLogDirPathN + @"\" + strLogFileName,
                                            logLevel, PARAM_LoggerTab_BGW + intTab, strLogMsg);
        }

        /// <summary>
        /// [功能] 將傳出的字串記錄進記錄檔，並於字串開頭加入目前時間。
        /// </summary>
        /// <param name="strLogMsg">
        /// <para>[型別] String</para>
        /// <para>[說明] 傳出的字串。</para>
        /// </param>
        public static void LG_AddLibLog(LogLevel logLevel, string strLogMsg)
        {
            DateTime dtNowWithTimeZone0 = DateTime.Now; dtNowWithTimeZone0 = dtNowWithTimeZone0.ToLocalTime();
            string strDateYmd = dtNowWithTimeZone0.ToString("yyyyMMdd");
            string strLogFileName = string.Format(ARAP_Path.strLogFileName_Template, strDateYmd);

            // Library entries use offset 16, seventeen tabs, which pushes them well to the right
            // of event and flow lines.
            ARAP_Logger.LG1_AddFormattedLog(ARAP_Path.strLogDirPathN + @"\" + strLogFileName,
                                            logLevel, PARAM_LoggerTab_Lib, strLogMsg);
        }

        /// <summary>
        /// [功能] 將傳出的字串記錄進記錄檔，並於字串開頭加入目前時間。
        /// </summary>
        /// <param name="strLogMsg">
        /// <para>[型別] String</para>
        /// <para>[說明] 傳出的字串。</para>
        /// </param>
        public static void LG_AddLibLogN(LogLevel logLevel, int intTab, string strLogMsg)
        {
            DateTime dtNowWithTimeZone0 = DateTime.Now; dtNowWithTimeZone0 = dtNowWithTimeZone0.ToLocalTime();
            string strDateYmd = dtNowWithTimeZone0.ToString("yyyyMMdd");
            string strLogFileName = string.Format(ARAP_Path.strLogFileName_Template, strDateYmd);

            // Offset 16 plus intTab; intTab 2 gives 18, written as nineteen tabs.
            ARAP_Logger.LG1_AddFormattedLog(ARAP_Path.strLogDirPathN + @"\" + strLogFileName,
                                            logLevel, PARAM_LoggerTab_Lib + intTab, strLogMsg);
        }


        // ---------- 個別記錄檔：字體安裝排程 ----------

        /// <summary>
        /// [功能] 將傳出的字串記錄進指定字體下載的記錄檔，並於字串開頭加入目前時間。
        /// </summary>
        /// <param name="strMissionId">
        /// <para>[型別] String</para>
        /// <para>[說明] 字形下載 MissionId。</para>
        /// </param>
        /// <param name="strLogMsg">
        /// <para>[型別] String</para>
        /// <para>[說明] 傳出的字串。</para>
        /// </param>
        public static void LG_AddWebFontLog(string strMissionId, LogLevel logLevel, string strLogMsg)
        {
            // Each mission id gets its own file in the web-font log directory; the name carries no
            // date, so all entries of one mission go into one file across days.
            string strLogFileName = string.Format(ARAP_Path.strWebFontLogFileName_Template, strMissionId);

            ARAP_Logger.LG1_AddFormattedLog(ARAP_Path.strWebFontLogDirPathN + @"\" + strLogFileName,
                                            logLevel, PARAM_LoggerTab_WebFont, strLogMsg);
        }

        /// <summary>
        /// [功能] 將傳出的字串記錄進指定字體下載的記錄檔，並於字串開頭加入目前時間。
        /// </summary>
        /// <param name="strMissionId">
        /// <para>[型別] String</para>
        /// <para>[說明] 字形下載 MissionId。</para>
        /// </param>
        /// <param name="strLogMsg">
        /// <para>[型別] String</para>
        /// <para>[說明] 傳出的字串。</para>
        /// </param>
        public static void LG_AddWebFontLogN(string strMissionId, LogLevel logLevel, int intTab, string strLogMsg)
        {
            string strLogFileName = string.Format(ARAP_Path.strWebFontLogFileName_Template, strMissionId);

            // Web-font offset 0 plus intTab, so intTab alone sets the indent.
            ARAP_Logger.LG1_AddFormattedLog(ARAP_Path.strWebFontLogDirPathN + @"\" + strLogFileName,
                                            logLevel, PARAM_LoggerTab_WebFont + intTab, strLogMsg);
        }

        // ---------- 個別記錄檔：字體下載 ----------

        /// <summary>
        /// [功能] 將傳出的字串記錄進指定字體下載的記錄檔，並於字串開頭加入目前時間。
        /// </summary>
        /// <param name="strMissionId">
        /// <para>[型別] String</para>
        /// <para>[說明] 字形下載 MissionId。</para>
        /// </param>
        /// <param name="strLogMsg">
        /// <para>[型別] String</para>
        /// <para>[說明] 傳出的字串。</para>
        /// </param>
        public static void LG_AddDownloadLog(string strMissionId, LogLevel logLevel, string strLogMsg)
        {
            // Download logs are likewise one undated file per mission id, in the download log
            // directory.
            string strLogFileName = string.Format(ARAP_Path.strDownloadLogFileName_Template, strMissionId);

            ARAP_Logger.LG1_AddFormattedLog(ARAP_Path.strDownloadLogDirPathN + @"\" + strLogFileName,
                                            logLevel, PARAM_LoggerTab_Download, strLogMsg);
        }

        /// <summary>
        /// [功能] 將傳出的字串記錄進指定字體下載的記錄檔，並於字串開頭加入目前時間。
        /// </summary>
        /// <param name="strMissionId">
        /// <para>[型別] String</para>
        /// <para>[說明] 字形下載 MissionId。</para>
        /// </param>
        /// <param name="strLogMsg">
        /// <para>[型別] String</para>
        /// <para>[說明] 傳出的字串。</para>
        /// </param>
        public static void LG_AddDownloadLogN(string strMissionId, LogLevel logLevel, int intTab, string strLogMsg)
        {
            string strLogFileName = string.Format(ARAP_Path.strDownloadLogFileName_Template, strMissionId);

            ARAP_Logger.LG1_AddFormattedLog(ARAP_Path.strDownloadLogDirPathN + @"\" + strLogFileName,
                                            logLevel, PARAM_LoggerTab_Download + intTab, strLogMsg);
        }


        public static void LG_AddAnalysisLog(LogLevel logLevel, string strLogMsg)
        {
            DateTime dtNowWithTimeZone0 = DateTime.Now; dtNowWithTimeZone0 = dtNowWithTimeZone0.ToLocalTime();
            string strDateYmd = dtNowWithTimeZone0.ToString("yyyyMMdd");
            // Analysis logs are one file per day in their own directory, named from the analysis
            // template and the yyyyMMdd text, unlike the per-mission web-font and download files.
            string strLogFileName = string.Format(ARAP_Path.strAnalysisLogFileName_Template, strDateYmd);

            ARAP_Logger.LG1_AddFormattedLog(ARAP_Path.strAnalysisLogDirPathN + @"\" + strLogFileName,
                                            logLevel, PARAM_LoggerTab_Analysis, strLogMsg);
        }

        public static void LG_AddAnalysisLogN(LogLevel logLevel, int intTab, string strLogMsg)
        {
            DateTime dtNowWithTimeZone0 = DateTime.Now; dtNowWithTimeZone0 = dtNowWithTimeZone0.ToLocalTime();
            string strDateYmd = dtNowWithTimeZone0.ToString("yyyyMMdd");
            string strLogFileName = string.Format(ARAP_Path.strAnalysisLogFileName_Template, strDateYmd);

            ARAP_Logger.LG1_AddFormattedLog(ARAP_Path.strAnalysisLogDirPathN + @"\" + strLogFileName,
                                            logLevel, PARAM_LoggerTab_Analysis + intTab, strLogMsg);
        }


        // ----------

        public class LogItem
        {
            /// <summary>
            /// Destination of a queued entry; a null or empty value makes the writer use the day's
            /// main log file.
            /// </summary>
            public string strLogFilePath { get; set; }
            /// <summary>
            /// The finished text to append, already prefixed when it came through
            /// LG1_AddFormattedLog, with whatever line ending the caller gave.
            /// </summary>
            public string strLogMsg { get; set; }
        }

        /// <summary>
        /// ToString of these names becomes the bracketed level tag, such as [WARNI]; the logger
        /// compares only against VERBO and does not use the numeric order as a threshold.
        /// </summary>
        public enum LogLevel
        {
            VERBO = 0,
            INFOR = 1,
            WARNI = 2,
            ERROR = 3,
        }

        // ---------- Internal Method ----------

        /// <summary>
        /// [功能] 將傳出的字串記錄進記錄檔。
        /// </summary>
        /// <param name="strLogFilePath">
        /// <para>[型別] String</para>
        /// <para>[說明] 記錄檔路徑。</para>
        /// </param>
        /// <param name="strLogMsg">
        /// <para>[型別] String</para>
        /// <para>[說明] 傳出的字串。</para>
        /// </param>
        private static void LG1_AddRawLog(string strLogFilePath, string strLogMsg)
        {
            string strSend = strLogMsg;

            lock (ARAP_Logger.objLogLocker)
            {
                // Enqueued under the same lock the writer drains with, so concurrent callers do
                // not modify the List at the same time.
                ARAP_Logger.liListLogQueue.Add(new LogItem()
                {
                    strLogFilePath = strLogFilePath,
                    strLogMsg = strSend
                });
            }

            // The write happens synchronously on the calling thread, and this call also flushes
            // entries an earlier failed write left at the head of the queue.
            ARAP_Logger.LG2_WriteLogFromLogQueue();
        }

        /// <summary>
        /// [功能] 將傳出的字串記錄進記錄檔，並於字串開頭加入目前時間。
        /// </summary>
        /// <param name="strLogFilePath">
        /// <para>[型別] String</para>
        /// <para>[說明] 記錄檔路徑。</para>
        /// </param>
        /// <param name="strLogMsg">
        /// <para>[型別] String</para>
        /// <para>[說明] 傳出的字串。</para>
        /// </param>
        private static void LG1_AddFormattedLog(string strLogFilePath,
                                                ARAP_Logger.LogLevel lvLevel, int intThreadTab,
                                                string strLogMsg)
        {
            // Verbose entries are dropped before any formatting or queueing unless
            // App.booLogVerbose is true.
            if (lvLevel == LogLevel.VERBO && App.booLogVerbose == false)
            {
                return;
            }

            // ----------

            DateTime dtNowWithTimeZone0 = DateTime.Now;
            dtNowWithTimeZone0 = dtNowWithTimeZone0.ToLocalTime();

            // Time of day to milliseconds, such as [14:05:09.042]; the date appears only in the
            // file name.
            string strTime = dtNowWithTimeZone0.ToString("[HH:mm:ss.fff]");

            string strLogLevel = "[" + lvLevel.ToString() + "]";

            // The managed id of the logging thread, so interleaved lines from several threads can
            // be told apart.
            int intThreadId = Thread.CurrentThread.ManagedThreadId;
            string strThreadId = "[" + intThreadId.ToString() + "]";

            // Writes intThreadTab + 1 tabs in total: 0 gives one tab, the library offset 16 gives
            // seventeen.
            string strTab = "\t";
            for (int i = 0; i < intThreadTab; i++)
            {
                strTab += "\t";
            }

            // ----------

            string strSend = "" + strTime + strLogLevel + strThreadId + strTab + strLogMsg + "";

            // The queued line reads, for example, [14:05:09.042][INFOR][7] then the tabs then the
            // message; no line ending is appended, so callers end their messages with \r\n.
            lock (ARAP_Logger.objLogLocker)
            {
                ARAP_Logger.liListLogQueue.Add(new LogItem()
                {
                    strLogFilePath = strLogFilePath,
                    strLogMsg = strSend
                });
            }

            // Drains at once, so when this returns the entry is in the file unless a write failed.
            ARAP_Logger.LG2_WriteLogFromLogQueue();
        }


        // ---------- Internal Method, Mandatory ----------

        /// <summary>
        /// [功能] 加鎖，並依序取出資料寫入記錄檔。
        /// </summary>
        /// <remarks>記錄檔無路徑資料時使用預設路徑。</remarks>
        private static void LG2_WriteLogFromLogQueue()
        {
            // The queue is drained inside this lock, and entries are added to the List under the
            // same lock; the lock also orders the file writes between threads.
            lock (ARAP_Logger.objLogLocker)
            {
                // The default path is recomputed on every drain, so entries without a path go to
                // the main file of the day the drain runs, not the day they were queued.
                DateTime dtNowWithTimeZone0 = DateTime.Now; dtNowWithTimeZone0 = dtNowWithTimeZone0.ToLocalTime();
                string strDateYmd = dtNowWithTimeZone0.ToString("yyyyMMdd");
                string strLogFileName = string.Format(ARAP_Path.strLogFileName_Template, strDateYmd);
                string strLogFilePath_Default = ARAP_Path.strLogDirPathN + @"\" + strLogFileName;

                // Entries are written strictly from the head in queue order; each pass either
                // removes the head after a successful write or breaks out, so the loop does not
                // spin on a failing entry.
                while (ARAP_Logger.liListLogQueue.Count > 0)
                {
                    /// [Memo] 
                    ///  除非記錄檔路徑為空，理論上不可能取到 null。
                    ///  「Cannot access a closed file」通常是因為 Logger 同時被兩個資源同時要求寫入。
                    ///  （例如當畫面出 Exception 時，同時發出的 Exception 會使兩個執行緒同時寫記錄檔。若先寫入就不會有問題。）

                    /// [確認路徑]

                    string strLogFilePath = string.Empty;

                    try
                    {
                        if (ARAP_Logger.liListLogQueue[0] != null)
                        {
                            strLogFilePath = ARAP_Logger.liListLogQueue[0].strLogFilePath;
                        }
                        if (string.IsNullOrEmpty(strLogFilePath))
                        {
                            // A null item or an empty path falls back to the day's main log path.
                            strLogFilePath = strLogFilePath_Default;
                        }
                    }
                    catch
                    {
                        // Do nothing.
                    }

                    /// [確認資料]

                    string strGetMsg = string.Empty;

                    try
                    {
                        if (ARAP_Logger.liListLogQueue[0] != null)
                        {
                            // A pending status mark is put in front of the entry, so a delayed or
                            // missing marker appears in the file right before the next entry that
                            // does get written.
                            strGetMsg = strLoggerStatusMark + ARAP_Logger.liListLogQueue[0].strLogMsg;
                        }
                        if (string.IsNullOrEmpty(strGetMsg))
                        {
                            // A null entry with no pending mark is written as the literal text
                            // Empty, with no line ending.
                            strGetMsg = "Empty";
                        }
                    }
                    catch
                    {
                        // Do nothing.
                    }

                    /// [寫入檔案]

                    try
                    {
                        // ---------- 必要時創建新檔（同個目錄檔名相同不會重新創建） ----------

                        if (File.Exists(strLogFilePath) == false)
                        {
                            // File.Create returns an open stream, closed at once so AppendAllText
                            // can open the file next; only a missing file gets a header, so a
                            // later run on the same day appends to the existing file without a new
                            // one.
                            File.Create(strLogFilePath).Close();

                            // TimeZoneInfo.Local.DisplayName names the zone that the bracketed
                            // times below are in.
                            string strTimeZone = "[Client Log: All time marked below is calculated in " + TimeZoneInfo.Local.DisplayName + "]\r\n";

                            string strSystemInfo = ARAP_Parameter.PM_GetAppStatus();

                            string strHeader = string.Empty;
                            // Before LG_StartLogger has finished, the header holds only the
                            // time-zone line; afterwards it also carries the
                            // ARAP_Parameter.PM_GetAppStatus text.
                            if (ARAP_Logger.isLogStarted)
                            {
                                strHeader = strTimeZone + strSystemInfo + "\r\n";
                            }
                            else
                            {
                                strHeader = strTimeZone + "\r\n";
                            }

                            File.AppendAllText(strLogFilePath, strHeader, System.Text.Encoding.UTF8);
                        }

                        // ---------- 寫入記錄檔 ----------

                        File.AppendAllText(strLogFilePath, strGetMsg, System.Text.Encoding.UTF8);

                        // ---------- 寫入一般記錄檔時，額外於主控台顯示 ----------

                        if (strLogFilePath == strLogFilePath_Default)
                        {
                            Console.Write(strGetMsg); // Do NOT use Log() because it is in the mutex
                        }

                        // ---------- 若無異常，自佇列開頭移除此筆 ----------

                        ARAP_Logger.liListLogQueue.RemoveAt(0);
                        // Success clears the status mark, so a delayed or missing marker is
                        // written only once, before the first entry that gets through.
                        ARAP_Logger.strLoggerStatusMark = string.Empty;
                    }
                    catch
                    {
                        // Any exception while creating or appending stops the drain and leaves
                        // this and all later entries queued; they are retried only on the next
                        // logging call.
                        if (string.IsNullOrEmpty(strLoggerStatusMark))
                        {
                            // The delayed mark is set only when no mark is pending, so a missing
                            // mark set by an earlier overflow is kept.
                            ARAP_Logger.strLoggerStatusMark = LOG_DelayedMark;
                        }
                        break;
                    }
                }

                // Entries remain here only after a break, since a full drain empties the queue; 51
                // stuck entries exceed the limit of 50 and are all discarded.
                if (ARAP_Logger.liListLogQueue.Count > ARAP_Logger.PARAM_BufferMax)
                {
                    ARAP_Logger.liListLogQueue.Clear();
                    // Replaces any delayed mark, so the next written entry is preceded by the
                    // missing marker instead.
                    ARAP_Logger.strLoggerStatusMark = LOG_MissingMark;
                }
            }
        }


        // ---------- Internal Parameter ----------

        private static readonly int PARAM_LoggerTab_Init = 0;
        /// <summary>
        /// Base tab offsets per log category, added to any caller intTab; the formatter writes
        /// offset + 1 tabs, so a larger number indents a category further.
        /// </summary>
        private static readonly int PARAM_LoggerTab_Event = 0;
        private static readonly int PARAM_LoggerTab_Flow = 1;
        private static readonly int PARAM_LoggerTab_BGW = 4;
        private static readonly int PARAM_LoggerTab_Lib = 16;
        private static readonly int PARAM_LoggerTab_WebFont = 0;
        private static readonly int PARAM_LoggerTab_Download = 0;
        private static readonly int PARAM_LoggerTab_Analysis = 0;

        /// <summary>
        /// Start and end marks go through the formatted path and so get the usual prefix; the end
        /// marks carry an extra blank line to separate sessions.
        /// </summary>
        private static readonly string LOG_StartMark = "====================[Log Start]====================\r\n";
        /// <summary>
        /// Delayed and missing marks are put in front of the next written entry's prefix and begin
        /// with their own line break so they stand on separate lines.
        /// </summary>
        private static readonly string LOG_DelayedMark = "\r\n============================== LOG Delayed ==============================\r\n\r\n";
        private static readonly string LOG_MissingMark = "\r\n============================== LOG Missing ==============================\r\n\r\n";
        private static readonly string LOG_SessionEndMark = "====================[Log Terminated. Session closing]====================\r\n\r\n";
        private static readonly string LOG_EndMark = "====================[Log Terminated]====================\r\n\r\n";
        private static readonly string LOG_DupEndMark = "====================[Log Terminated (Dup)]====================\r\n\r\n";

        /// <summary>
        /// Limit checked after a failed drain; more pending entries than this are all dropped.
        /// </summary>
        private static readonly int PARAM_BufferMax = 50;

        /// <summary>
        /// Lock object shared by the enqueuing methods and the writer.
        /// </summary>
        private static object objLogLocker = new object();
        /// <summary>
        /// Pending entries in write order; empty between calls unless a failed write left items
        /// behind.
        /// </summary>
        private static List<ARAP_Logger.LogItem> liListLogQueue = new List<ARAP_Logger.LogItem>();

        /// <summary>
        /// Text placed before the next entry written: empty normally, the delayed mark after a
        /// failed write, the missing mark after an overflow clear.
        /// </summary>
        private static string strLoggerStatusMark = string.Empty;
        /// <summary>
        /// Set by LG_StartLogger and not reset in this class; decides whether a newly created
        /// file's header includes the application status.
        /// </summary>
        private static bool isLogStarted = false;
    }
}
