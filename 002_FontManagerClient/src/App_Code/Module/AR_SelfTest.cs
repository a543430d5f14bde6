/*
 * Runs three diagnostic checks, each through an ST_TestN wrapper that returns an empty string on
 * success or a localized failure message and passes back a text report through its out parameter.
 * Test 1 registers a sample font and checks that the enumerated font count rises and then returns
 * to its starting value. Test 2 creates and deletes a probe file in each application directory.
 * Test 3 lists the names of running processes. Each step is logged through AR_Logger, and
 * ProgressReportArgs packages a task number, a state and a result text for progress reporting.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

using FontManagerClient.App_Code.Engine;
using FontManagerClient.App_Code.Lib;

namespace FontManagerClient.App_Code.Module
{
    public class AR_SelfTest
    {
        //User parameters
        public static readonly int SELFTEST_MILESTONE_TASK_START = 0;
        public static readonly int SELFTEST_MILESTONE_TASK_RUNNING = 1;
        public static readonly int SELFTEST_MILESTONE_TASK_DONE = 2;
        /// <summary>
        /// The test numbers 1 to 3 correspond to ST_Test1 through ST_Test3.
        /// </summary>
        public static readonly int SELFTEST_TEST_1 = 1;
        public static readonly int SELFTEST_TEST_2 = 2;
        public static readonly int SELFTEST_TEST_3 = 3;

        //Temporary data
        public DateTime dtTestStartTimeLocal;
        /// <summary>
        /// The local offset from UTC in hours, with one decimal and an explicit sign, e.g. "+8.0",
        /// "-3.5" or "+0.0".
        /// </summary>
        public string strTimeZoneDiff;

        /// <summary>
        /// The offset is computed once, at construction, so it reflects the zone rules in force at
        /// the start time.
        /// </summary>
        public AR_SelfTest()
        {
            this.dtTestStartTimeLocal = DateTime.Now;
            DateTime dtTestStartTimeUTC = this.dtTestStartTimeLocal.ToUniversalTime();
            TimeSpan tsTimeZoneDiff = this.dtTestStartTimeLocal.Subtract(dtTestStartTimeUTC);
            this.strTimeZoneDiff = tsTimeZoneDiff.TotalHours.ToString("F1");
            // F1 already prints a minus sign for negative offsets, so only non-negative values
            // need the plus added.
            if (!this.strTimeZoneDiff.StartsWith("-"))
            {
                this.strTimeZoneDiff = "+" + this.strTimeZoneDiff;
            }
        }

        /// <summary>
        /// An empty result means the test passed; the report is filled either way.
        /// </summary>
        public string ST_Test1(out string strReport)
        {
            string strFailMessage = AR_Parameter.PM_GetStringFromResource("strText_D_MsgBoxST_Content_ErrorMsg_Label1_Failed");
            int intTestResult = ST1_TestFontLoading(out strReport);
            string strErrorMessage = (intTestResult == 0) ? string.Empty : strFailMessage;
            return strErrorMessage;
        }

        public string ST_Test2(out string strReport)
        {
            string strFailMessage = AR_Parameter.PM_GetStringFromResource("strText_D_MsgBoxST_Content_ErrorMsg_Label2_Failed");
            int intTestResult = ST1_TestFilePath(out strReport, 30);
            string strErrorMessage = (intTestResult == 0) ? string.Empty : strFailMessage;
            return strErrorMessage;
        }

        public string ST_Test3(out string strReport)
        {
            string strFailMessage = AR_Parameter.PM_GetStringFromResource("strText_D_MsgBoxST_Content_ErrorMsg_Label3_Failed");
            int intTestResult = ST1_TestGetAllProcess(out strReport);
            string strErrorMessage = (intTestResult == 0) ? string.Empty : strFailMessage;
            return strErrorMessage;
        }

        //ST: Test if font installation works

        private int ST1_TestFontLoading(out string strReport)
        {
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "ST: Test1: Start");
            // The broadcast handle sends the font-change notice to every top-level window.
            IntPtr hwndBroadcast = new IntPtr(AR_Lib.HWND_BROADCAST);

            //Check fonts
            List<string> strListFontNamePreLoading = AR_TotalFont.TF_GetTotalFonts();
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "ST: Test1: Step 1, TotalFonts=" + strListFontNamePreLoading.Count);

            //Adding Font
            int intAddFontRes = AR_LibGdi32.AddFontResource(AR_Path.strTestFontLoadingFileName);
            // AddFontResource returns the number of fonts added, so 0 means nothing was registered
            // and no notice is sent.
            if (intAddFontRes != 0)
            {
                // For a broadcast, the 100 ms timeout applies to each window.
                AR_LibUser32.SendMessageTimeout(hwndBroadcast, AR_Lib.WM_FONTCHANGE, (IntPtr)0, (IntPtr)0, AR_LibUser32.SMTO_NORMAL, 100, (IntPtr)0);
                Marshal.GetLastWin32Error();
            }

            //Check fonts
            List<string> strListFontNamePreLoaded = AR_TotalFont.TF_GetTotalFonts();
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "ST: Test1: Step 2, TotalFonts=" + strListFontNamePreLoaded.Count);

            //Remove Fonts
            int intRemoveFontRes = AR_LibGdi32.RemoveFontResource(AR_Path.strTestFontLoadingFileName);
            if (intRemoveFontRes != 0)
            {
                AR_LibUser32.SendMessageTimeout(hwndBroadcast, AR_Lib.WM_FONTCHANGE, (IntPtr)0, (IntPtr)0, AR_LibUser32.SMTO_NORMAL, 100, (IntPtr)0);
                Marshal.GetLastWin32Error();
            }

            //Check fonts
            List<string> strListFontNamePostLoaded = AR_TotalFont.TF_GetTotalFonts();
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "ST: Test1: Step 3, TotalFonts=" + strListFontNamePostLoaded.Count);

            //Build report
            string strReportTemp = string.Empty;
            // The report lists the fonts present before loading, one per line.
            for (int intCount = 0; intCount < strListFontNamePreLoading.Count; intCount++)
            {
                strReportTemp += strListFontNamePreLoading[intCount] + "\r\n";
            }
            strReport = strReportTemp;

            //End test
            if (strListFontNamePreLoading.Count < strListFontNamePreLoaded.Count && strListFontNamePostLoaded.Count < strListFontNamePreLoaded.Count
                && strListFontNamePreLoading.Count == strListFontNamePostLoaded.Count && intAddFontRes > 0 && intRemoveFontRes > 0)
            {
                // The test passes only when loading raised the count, removing brought it back to
                // exactly the starting count, and both GDI calls returned positive values. Counts
                // of 120, 121, 120 pass; 120, 120, 120 fail.
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "ST: Test1: Done");
                return 0;
            }
            else
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "ST: Test1: Failed");
                return 1;
            }
        }

        /// <summary>
        /// Returns 0 when every directory accepts creating and deleting the probe file, otherwise
        /// 1; the first directory that fails stops the check. intDeleteFileRetryNum limits the
        /// failed delete attempts per directory.
        /// </summary>
        private int ST1_TestFilePath(out string strReport, int intDeleteFileRetryNum)
        {
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "ST: Test2: Start");
            int intState = 0;
            strReport = string.Empty;

            //Create UpdatePack dir if not exist
            if (!Directory.Exists(AR_Path.strUpdatePackExtractDirPathN))
            {
                // Only the update-pack directory is created here; every other directory must
                // already exist, or its create step fails.
                try
                {
                    Directory.CreateDirectory(AR_Path.strUpdatePackExtractDirPathN);
                }
                catch
                {
                    intState++;
                    return intState;
                }
            }

            //Put the paths that need to check into a list
            List<string> strListPathTemp = new List<string>();
            strListPathTemp.Add(AR_Path.strAppDirPathN);
            strListPathTemp.Add(AR_Path.strUpdatePackExtractDirPathN);
            strListPathTemp.Add(AR_Path.strDownloadDirPathN);
            strListPathTemp.Add(AR_Path.strLogDirPathN);
            strListPathTemp.Add(AR_Path.strIconDirPathN);
            strListPathTemp.Add(AR_Path.strImageDirPathN);
            strListPathTemp.Add(AR_Path.strUserDataDirPathN);
            strListPathTemp.Add(AR_Path.strSecretDirPathN);
            string strReportTemp = string.Empty;
            // The report lists every path except the last one added, strSecretDirPathN.
            for (int intCount = 0; intCount < strListPathTemp.Count - 1; intCount++)
            {
                strReportTemp += strListPathTemp[intCount] + "\r\n";
            }
            strReport = strReportTemp;

            //Check paths
            for (int intCount = 0; intCount < strListPathTemp.Count; intCount++)
            {
                string strFileNameTemp = strListPathTemp[intCount] + "\\" + AR_Path.strTestDirectoryAccessFileName;

                //Test write accessibility
                try
                {
                    // File.Create overwrites an existing probe file, so a leftover file from an
                    // earlier run does not fail the test.
                    FileStream objFileStreamTemp = File.Create(strFileNameTemp);
                    objFileStreamTemp.Close();
                }
                catch
                {
                    intState++;
                    break;
                }

                //Test delete accessibility, fail when file exist in the path
                int intDeleteFileRetryCount = 0;
                // Only deletes that throw count toward the limit, and every pass pauses 100 ms;
                // with 30 retries, a file that stays locked fails the test after about 3 seconds.
                while (File.Exists(strFileNameTemp) && intDeleteFileRetryCount < intDeleteFileRetryNum)
                {
                    try
                    {
                        File.Delete(strFileNameTemp);
                    }
                    catch
                    {
                        AR_Logger.LG_AddLog(AR_Logger.LogLevel.WARNI, AR_Logger.intSpaceWorker, "ST: Delete test file failed in " + strFileNameTemp + " " + intDeleteFileRetryCount + "\r\n");
                        intDeleteFileRetryCount++;
                    }
                    Thread.Sleep(100);
                }

                //Leave loop
                if (intDeleteFileRetryCount == intDeleteFileRetryNum)
                {
                    // Reaching the limit means the probe file could not be removed, which counts
                    // as a failure for this directory.
                    intState++;
                    break;
                }
            }

            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "ST: Test2: Done");
            return intState;
        }

        /// <summary>
        /// Always returns 0, so test 3 never reports failure. If enumeration throws, the error is
        /// logged and the report keeps the names gathered before the exception.
        /// </summary>
        private int ST1_TestGetAllProcess(out string strReport)
        {
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "ST: Test3: Start");

            string strReportTemp = string.Empty;
            try
            {
                Process[] allProcess = Process.GetProcesses();
                for (int intCount = 0; intCount < allProcess.Length; intCount++)
                {
                    strReportTemp = strReportTemp + allProcess[intCount].ProcessName + "\r\n";
                }
            }
            catch
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.WARNI, AR_Logger.intSpaceWorker, "ST: get process failed");
            }

            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "ST: Test3: Done");
            strReport = strReportTemp;
            return 0;
        }

        /// <summary>
        /// Carries a task number, a state and a result text in one object for progress updates.
        /// </summary>
        public class ProgressReportArgs
        {
            public int intTask;
            public int intTestState;
            public string strTestResult;

            public ProgressReportArgs(int intTaskNew, int intTestStateNew, string strTestResultNew)
            {
                this.intTask = intTaskNew;
                this.intTestState = intTestStateNew;
                this.strTestResult = strTestResultNew;
            }
        }

    }
}
