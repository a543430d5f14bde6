/*
 * Writes timestamped, level-tagged lines to a per-day UTF-8 file named DLF_ plus the local date as
 * yyyyMMdd, under AR_Path.strLogDirPathN. LG_StartLogger prunes the directory, creates the
 * in-memory queue and writes a start banner. The formatting overloads build one line each and all
 * pass it to LG_AddLog(string), which does the file work. That method serialises writers through
 * the shared AR_Parameter.Lock_WritingLog flag, creates the day's file with a UTC-offset title
 * when it is absent, appends the text, and copies it to strListLogQueue when the debug form is
 * enabled. File failures show a message box and return -1.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace FontManagerClient.App_Code.Engine
{
    class AR_Logger
    {
        /// <summary>
        /// Filled only while AR_Parameter.f_AppShowDebugForm is set; it is null until
        /// LG_StartLogger runs, so that call must come before any logging with the debug form
        /// enabled.
        /// </summary>
        public static List<string> strListLogQueue;

        /// <summary>
        /// Guards only the check-and-set of AR_Parameter.Lock_WritingLog; the file write itself
        /// runs outside this lock and is protected by the flag.
        /// </summary>
        private static readonly object objLockWriteLogGuard = new object();

        /// <summary>
        /// Every level name has five letters, so the tag has the same width on each line, e.g.
        /// [INFOR].
        /// </summary>
        public enum LogLevel { VERBO, INFOR, WARNI, ERROR };
        /// <summary>
        /// Indent depths passed as intLogSpacing; each unit adds four spaces, so 20 gives 80 spaces
        /// and 8 gives 32.
        /// </summary>
        public static readonly int intSpaceLib = 20;
        public static readonly int intSpaceWorker = 8;

        /// <summary>
        /// Keeps only the files named for today, yesterday and the day before, and deletes every
        /// other file in the log directory whatever its name or extension. Does nothing unless
        /// AR_Parameter.f_DeleteOldLog is set; any exception, such as a missing directory or a
        /// locked file, ends the pass silently and leaves the remaining files in place.
        /// </summary>
        public static void LG_DeleteOldLog()
        {
            try
            {
                if (AR_Parameter.f_DeleteOldLog)
                {
                    DateTime dtLogNow = DateTime.Now;
                    //Today
                    string strDateTemp = dtLogNow.ToString("yyyyMMdd");
                    string strLogDeviceIDTemp = "DLF_" + strDateTemp + ".log";
                    //One days before
                    DateTime dtLogYesterday = dtLogNow.AddDays(-1);
                    string strDateYesterday = dtLogYesterday.ToString("yyyyMMdd");
                    string strLogDeviceIDYesterday = "DLF_" + strDateYesterday + ".log";
                    //Two days before
                    DateTime dtLog2DaysBefore = dtLogNow.AddDays(-2);
                    string strDate2DaysBefore = dtLog2DaysBefore.ToString("yyyyMMdd");
                    string strLogDeviceID2DaysBefore = "DLF_" + strDate2DaysBefore + ".log";

                    //Delete all log except log of today and the two days before
                    string[] strFilesTemp = Directory.GetFiles(AR_Path.strLogDirPathN);
                    for (int intCount = 0; intCount < strFilesTemp.Length; intCount++)
                    {
                        // Takes the text after the last backslash or platform separator, so the
                        // comparison is made against the bare file name.
                        string strFileNameTemp = strFilesTemp[intCount].Substring(strFilesTemp[intCount].LastIndexOfAny(new[] { '\\', Path.DirectorySeparatorChar }) + 1);
                        // The names are compared exactly and case-sensitively, so a file whose
                        // name differs only in case is deleted.
                        if (!strLogDeviceIDTemp.Equals(strFileNameTemp) && !strLogDeviceIDYesterday.Equals(strFileNameTemp) && !strLogDeviceID2DaysBefore.Equals(strFileNameTemp))
                        {
                            File.Delete(strFilesTemp[intCount]);
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns 0 once the banner is written, or the negative code from the first write if the
        /// log file could not be reached; the banner's own result is not checked.
        /// </summary>
        public static int LG_StartLogger()
        {
            LG_DeleteOldLog();

            //Prepare log message queue
            strListLogQueue = new List<string>();

            //Start log
            int intWriteLogDone = LG_AddLog("\r\n");
            // The bare line ending separates this session from earlier ones in the same day's file
            // and also serves as a probe: if it fails, startup stops before the banner.
            if (intWriteLogDone < 0)
            {
                return intWriteLogDone;
            }
            LG_AddLog(LogLevel.INFOR, 0, "====================[log start]====================");
            return 0;
        }

        /// <summary>
        /// Writes a complete line that ends in \r\n.
        /// </summary>
        public static int LG_AddLog(LogLevel enumLogLevel, int intLogSpacing, string strLogMessage)
        {
            return LG_AddLog(enumLogLevel, intLogSpacing, strLogMessage, string.Empty, true);
        }

        /// <summary>
        /// Writes the same prefix as LG_AddLog but appends no line ending, so the next write lands
        /// on the same line.
        /// </summary>
        public static int LG_AddLogStart(LogLevel enumLogLevel, int intLogSpacing, string strLogMessage)
        {
            return LG_AddLog(enumLogLevel, intLogSpacing, strLogMessage, string.Empty, false);
        }

        /// <summary>
        /// The prefix is the local time, the level tag and four spaces per intLogSpacing. Example:
        /// INFOR, spacing 1 and message "ok" at 14:03:05 give "[14:03:05][INFOR]      ok\r\n", with
        /// two separator spaces plus four indent spaces. A negative spacing adds no indent.
        /// </summary>
        public static int LG_AddLog(LogLevel enumLogLevel, int intLogSpacing, string strLogMessagePublic, string strLogMessageSecret, bool f_NewLine)
        {
            DateTime dtLogNow = DateTime.Now.ToLocalTime();
            string strLogTime = dtLogNow.ToString("[HH:mm:ss]");
            string strLog = string.Empty;
            // The secret text replaces the public text only when AR_Parameter.f_AppShowSecretLog
            // is set and a non-empty secret is given; otherwise the public text is used, even when
            // it is empty.
            if (AR_Parameter.f_AppShowSecretLog && !string.IsNullOrEmpty(strLogMessageSecret))
            {
                strLog = strLogMessageSecret;
            }
            else
            {
                strLog = strLogMessagePublic;
            }
            string strLogTemp = string.Empty;
            for (int intCount = 0; intCount < intLogSpacing; intCount++)
            {
                strLogTemp += "    ";
            }
            if (f_NewLine)
            {
                strLog = strLogTime + "[" + enumLogLevel + "]  " + strLogTemp + strLog + "\r\n";
            }
            else
            {
                strLog = strLogTime + "[" + enumLogLevel + "]  " + strLogTemp + strLog;
            }
            return LG_AddLog(strLog);
        }

        /// <summary>
        /// Takes a flag-based lock by busy-spinning up to 1e9 times and returns -1 if the flag
        /// stays set. The check and the set happen together under a guard, and every exit path below must
        /// clear the flag.
        /// </summary>
        public static int LG_AddLog(string strLogMessage)
        {
            //Writing log lock - take
            int intLockWriteLogRetryNum = 0;
            int intLockWriteLogRetryMax = 1000000000;
            // Each pass re-enters the guard without sleeping, so waiting writers spin while the
            // holder finishes its file write.
            while (intLockWriteLogRetryNum < intLockWriteLogRetryMax)
            {
                lock (objLockWriteLogGuard)
                {
                    if (AR_Parameter.Lock_WritingLog == false)
                    {
                        AR_Parameter.Lock_WritingLog = true;
                        break;
                    }
                }
                intLockWriteLogRetryNum++;
            }
            // A successful take breaks out before the increment, so the counter reaches the
            // maximum only when every attempt found the flag set; in that case the flag belongs to
            // another writer and is left untouched.
            if (intLockWriteLogRetryNum == intLockWriteLogRetryMax)
            {
                return -1;
            }

            //Get log path
            DateTime dtNow = DateTime.Now;
            DateTime dtNowLocal = dtNow.ToLocalTime();
            string strFileDate = dtNowLocal.ToString("yyyyMMdd");
            string strFileDir = AR_Path.strLogDirPathN;
            string strFileName = "DLF_" + strFileDate + ".log";
            // The path is joined with a literal backslash.
            string strFile = strFileDir + "\\" + strFileName;
            FileStream objFileStreamTemp = null;
            // The combined path always contains the file name and so is never empty; the test in
            // effect rejects an empty log directory setting.
            if (string.IsNullOrEmpty(strFile) || string.IsNullOrEmpty(strFileDir))
            {
                MessageBox.Show("Unable to create log file. Paths are not correct.");
                AR_Parameter.Lock_WritingLog = false;
                return -1;
            }

            //Create new log file
            if (!File.Exists(strFile))
            {
                //Create log dir if not exist
                if (!Directory.Exists(strFileDir))
                {
                    try
                    {
                        Directory.CreateDirectory(strFileDir);
                    }
                    catch
                    {
                        MessageBox.Show("Unable to create log directory. Please check your permissions.");
                        AR_Parameter.Lock_WritingLog = false;
                        return -1;
                    }
                }
                //Create log file
                try
                {
                    // File.Create opens the file without sharing, so the handle has to be closed
                    // before the append step can open the file again.
                    objFileStreamTemp = File.Create(strFile);
                }
                catch
                {
                    MessageBox.Show("Unable to create log file.");
                    if (objFileStreamTemp != null)
                    {
                        objFileStreamTemp.Close();
                    }
                    AR_Parameter.Lock_WritingLog = false;
                    return -1;
                }
                //Write UTC title in new created log file
                DateTime dtUTCNow = DateTime.Now.ToUniversalTime();
                TimeSpan tsDiff = dtNow - dtUTCNow;
                string strLog_Title = string.Empty;
                // Offsets within 0.001 hours of a whole number print without a decimal part. Local
                // minus UTC of +8 hours gives "UTC+8", +5.5 hours gives "UTC+5.5", and zero gives
                // "UTC0" through the third format section.
                if (Math.Abs(tsDiff.TotalHours - (int)tsDiff.TotalHours) < 0.001)
                {
                    strLog_Title = "[Client Log: All time marked below is calculated in UTC" + tsDiff.TotalHours.ToString("+#;-#;0") + "]\r\n";
                }
                else
                {
                    strLog_Title = "[Client Log: All time marked below is calculated in UTC" + tsDiff.TotalHours.ToString("+#.#;-#.#;0") + "]\r\n";
                }
                try
                {
                    byte[] byteBuffer = System.Text.Encoding.UTF8.GetBytes(strLog_Title);
                    objFileStreamTemp.Write(byteBuffer, 0, byteBuffer.Length);
                }
                catch
                {
                    MessageBox.Show("Unable to write log file title. Please check your permissions.");
                    if (objFileStreamTemp != null)
                    {
                        objFileStreamTemp.Close();
                    }
                    AR_Parameter.Lock_WritingLog = false;
                    return -1;
                }
                // The title stream is closed here because File.AppendAllText opens the file
                // separately and would fail against the unshared handle.
                if (objFileStreamTemp != null)
                {
                    objFileStreamTemp.Close();
                }
            }

            //Write log
            try
            {
                // The text is appended exactly as given; line endings come only from the caller.
                File.AppendAllText(strFile, strLogMessage, Encoding.UTF8);
            }
            catch
            {
                MessageBox.Show("Unable to write log file. Please check your permissions.");
                if (objFileStreamTemp != null)
                {
                    objFileStreamTemp.Close();
                }
                AR_Parameter.Lock_WritingLog = false;
                return -1;
            }

            //Add to log queue if needed
            if (AR_Parameter.f_AppShowDebugForm)
            {
                // The queue receives the exact text that was written, with its prefix and line
                // ending.
                strListLogQueue.Add(strLogMessage);
            }

            //Writing log lock - release
            if (objFileStreamTemp != null)
            {
                objFileStreamTemp.Close();
            }
            // The flag is released last, so the next spinning writer gets in only after both the
            // file and the queue are updated.
            AR_Parameter.Lock_WritingLog = false;
            return 0;
        }
    }
}
