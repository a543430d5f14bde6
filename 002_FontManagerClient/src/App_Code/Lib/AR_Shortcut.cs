using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using FontManagerClient.App_Code.Engine;

namespace FontManagerClient.App_Code.Lib
{
    /// <summary>
    /// Builds a shortcut to this program in the application folder and copies or deletes it in the
    /// all-users Startup folder; each public method returns 0 on success and a negative code on
    /// failure.
    /// </summary>
    class AR_ShortCut
    {
        // 獲得 Shell32 的名稱空間
        private static Shell32.Folder GetShell32NameSpace(object folder)
        {
            // Late-binds Shell.Application through its ProgID, so no compile-time COM reference to
            // the shell object is needed.
            Type shellAppType = Type.GetTypeFromProgID("Shell.Application");
            Object shell = Activator.CreateInstance(shellAppType);
            Shell32.Folder folderItem = (Shell32.Folder)shellAppType.InvokeMember("NameSpace",
                                                        BindingFlags.InvokeMethod, null, shell, new Object[] { folder });
            return folderItem;
        }

        public static int SC_CreateShortCut(string strShortCutArguments, string strShortCutIconFilePath)
        {
            try
            {
                // 源檔名 (程式執行位址)
                string strAppDirPathN = AR_Path.strAppDirPathN;
                string strAppFileName = AR_Path.strAppFileName;
                string strAppFilePath = strAppDirPathN + "\\" + strAppFileName;

                // 捷徑檔名
                string strShortCutDirPathN = AR_Path.strAppDirPathN;
                string strShortCutFileName = AR_Path.strStartUpShortCutFileName;
                string strShortCutFilePath = strShortCutDirPathN + "\\" + strShortCutFileName;

                // 捷徑工作目錄
                string strShortCutWorkDirPathN = AR_Path.strAppDirPathN;

                // 如果捷徑檔案不存在則新增
                if (!File.Exists(strShortCutFilePath))
                    File.Create(strShortCutFilePath).Close();

                //設定Shortcut文件各個屬性參數
                Shell32.Folder oWD = GetShell32NameSpace(strShortCutDirPathN);
                // ParseName only finds an item that already exists, which is why the empty file is
                // created first; on a missing file oFI is null and GetLink throws into the catch.
                Shell32.FolderItem oFI = oWD.ParseName(Path.GetFileName(strShortCutFileName));

                // Create Shorcut
                Shell32.ShellLinkObject oLink = (Shell32.ShellLinkObject)oFI.GetLink;
                oLink.Description = "Teltefen Cloud Font";
                oLink.Path = strAppFilePath;
                oLink.Arguments = strShortCutArguments;

                oLink.SetIconLocation(strShortCutIconFilePath, 0);    //圖示位址 由0索引 可在oLink.IconLocation 檢視
                oLink.ShowCommand = 2;                      //視窗顯示方式 1:一般 2:縮小視窗 3:放大視窗
                oLink.WorkingDirectory = strShortCutWorkDirPathN; //捷徑工作路徑
                // Save turns the empty placeholder into a real shell link at the same path.
                oLink.Save(strShortCutFilePath);            //捷徑存放位置
            }
            catch (Exception ex)
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib,
                                    "Shortcut: Create short cut: Exception, "
                                    + ex.Message);
                // Callers learn only of failure here; the message itself goes to the log.
                return -1;
            }

            return 0;
        }


        public static int SC_CopyShortCutToStartUp()
        {
            try
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib,
                                    "SC: Create ShortCut: Start");
                SC_CreateShortCut("-min", AR_Path.strIconFilePath);
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib,
                                    "SC: Copy ShortCut: Start");
                ProcessStartInfo oInfo;

                // 如果為 Vista/7
                if (Environment.OSVersion.Version.Major >= 6)
                {
                    oInfo = new ProcessStartInfo();
                    oInfo.WindowStyle = ProcessWindowStyle.Hidden;
                    oInfo.UseShellExecute = true;
                    oInfo.WorkingDirectory = Application.StartupPath;
                    oInfo.FileName = AR_Path.strSupporterFileName;
                    // The helper runs elevated and gets the shortcut's file name, not a full path;
                    // it is started in Application.StartupPath, where the shortcut was just
                    // created.
                    oInfo.Arguments = "/CopyShortCutToAllUserStartUp \"" + AR_Path.strStartUpShortCutFileName + "\"";
                    oInfo.Verb = "runas";
                    try
                    {
                        // The helper is waited for, however long the user takes at the elevation
                        // prompt, before the polling loop below checks its result.
                        Process oProcess = Process.Start(oInfo);
                        if (oProcess != null) oProcess.WaitForExit();
                    }
                    catch
                    {
                        AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib,
                                            "SC: Failed Writing to StartUp (with UAC)");
                        // A refused or cancelled elevation is logged and reported as success (0),
                        // so the caller goes on normally.
                        return 0;
                    }
                }
                else
                {
                    try
                    {
                        string tempFilePath = AR_Path.strAppDirPathN + "\\" + AR_Path.strStartUpShortCutFileName;
                        // Before Vista there is no UAC prompt, so the copy is done in-process and
                        // overwrites any existing Startup shortcut.
                        File.Copy(tempFilePath, AR_Path.strStartUpShortCutFilePath, true);
                    }
                    catch
                    {
                        AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib,
                                            "SC: Failed Writing to StartUp (without UAC)");
                        return -3;
                    }
                }

                AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib,
                                    "SC: Copy ShortCut: Done");

                // 檢查產生捷徑檔案
                int intWait = 0;
                // Polls for up to about 5 seconds (51 checks, 100 ms apart) for the Startup copy
                // to appear, because the elevated helper finishes on its own schedule.
                while (!File.Exists(AR_Path.strStartUpShortCutFilePath))
                {
                    if (intWait > 50)
                    {
                        AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib,
                                            "SC: Failed to get the generated ShortCut");
                        // -4 means the copy was started but never became visible within the wait.
                        return -4;
                    }
                    Thread.Sleep(100);
                    intWait++;
                }

                // 刪除 shortcut file
                File.Delete(AR_Path.strStartUpShortCutFileName);
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib,
                                    "SC: Create ShortCut: Done");
            }
            catch (Exception ex)
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib,
                                    "SC: Create ShortCut: error = " + ex.Message);
                return -5;
            }

            return 0;
        }

        /// <summary>
        /// Mirrors SC_CopyShortCutToStartUp: the Startup shortcut is removed through the elevated
        /// helper on Vista and later, or directly on older Windows.
        /// </summary>
        public static int SC_DeleteShortCutFromStartUp()
        {
            try
            {
                ProcessStartInfo oInfo;
                // 如果為 Vista/7
                if (Environment.OSVersion.Version.Major >= 6)
                {
                    oInfo = new ProcessStartInfo();
                    oInfo.WindowStyle = ProcessWindowStyle.Hidden;
                    oInfo.UseShellExecute = true;
                    oInfo.WorkingDirectory = Application.StartupPath;
                    oInfo.FileName = AR_Path.strSupporterFileName;
                    oInfo.Arguments = "/DeleteShortCutFromAllUserStartUp \"" + AR_Path.strStartUpShortCutFileName + "\"";
                    oInfo.Verb = "runas";
                    try
                    {
                        Process oProcess = Process.Start(oInfo);
                        if (oProcess != null) oProcess.WaitForExit();
                    }
                    catch
                    {
                        AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib,
                                            "SC: Failed Writing to StartUp (with UAC)");
                        // As with the copy, a refused elevation returns 0, not an error code.
                        return 0;
                    }
                }
                else
                {
                    try
                    {
                        File.Delete(AR_Path.strStartUpShortCutFilePath);
                    }
                    catch
                    {
                        AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib,
                                            "SC: Failed Writing to StartUp (without UAC)");
                        return -3;
                    }
                }

                AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib,
                                    "SC: Copy ShortCut: Done");

                // 檢查刪除產生公用捷徑
                int intWait = 0;
                // Waits up to about 5 seconds for the elevated helper to remove the Startup
                // shortcut; -4 here means it still exists.
                while (File.Exists(AR_Path.strStartUpShortCutFilePath))
                {
                    if (intWait > 50)
                    {
                        AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib,
                                            "SC: Failed to get the generated ShortCut");
                        return -4;
                    }
                    Thread.Sleep(100);
                    intWait++;
                }
            }
            catch (Exception ex)
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib,
                                    "SC: Delete ShortCut: error = " + ex.Message);
                return -1;
            }

            return 0;
        }
    }
}
