/*
 * Installs or removes an auto-start shortcut in the startup folder, and repoints an existing one
 * at the current executable. To install, it builds the .lnk in the app directory through Shell32,
 * copies it into the startup folder, polls until the copy appears, then deletes the app-directory
 * copy. Removal deletes the startup copy and polls until it is gone. On OS major version 6 and
 * above, both the copy and the delete are done by a helper process started with elevation; below
 * that they use File.Copy and File.Delete directly. Each step returns one of the three status
 * codes below, the public methods stop at the first code that is not OK, and exceptions are logged
 * and turned into SC_1 rather than rethrown.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace FontManagerClient
{
    public class ARAP_ShortCut
    {
        /// <summary>
        /// Callers test results with != against these fields, which for strings compares content,
        /// so the code text is what matters.
        /// </summary>
        public static readonly string ERRORMSG_OK = "SC_0";
        public static readonly string ERRORMSG_FAILED_Exception = "SC_1";
        public static readonly string ERRORMSG_FAILED_ValidationReportError = "SC_2";

        /// <summary>
        /// True installs and false removes. Order matters on install: the copy reads the
        /// app-directory file, so it must exist first. The app-directory file is deleted only after
        /// validation passes, so a failed copy or validation leaves it in place.
        /// </summary>
        public static string SC_SetAutoStartUp(bool booDirection)
        {
            string strRes = string.Empty;

            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, "SC: Set ShortCut: Start\r\n");

            if (booDirection == true)
            {
                // to setup
                try
                {
                    // The shortcut relaunches the app with the background-run argument and takes
                    // its icon from the image directory.
                    string strShortCutArguments = ARAP_Parameter.APPARGS_RunInBackground;
                    string strShortCutIconFilePath = ARAP_Path.strImageDirPathN + "\\" + ARAP_Path.strIconFileName;
                    strRes = SC1_CreateShortCutFileInAppDir(strShortCutArguments, strShortCutIconFilePath);
                    if (strRes != ERRORMSG_OK)
                    {
                        return strRes;
                    }

                    strRes = SC1_CopyShortCutFileToStartUpDir();
                    if (strRes != ERRORMSG_OK)
                    {
                        return strRes;
                    }

                    // Success is judged by the file showing up in the startup folder, not by the
                    // helper's exit code.
                    strRes = SC1_ValidateSettingResult(booDirection);
                    if (strRes != ERRORMSG_OK)
                    {
                        return strRes;
                    }

                    strRes = SC1_DeleteShortCutFileInAppDir();
                    if (strRes != ERRORMSG_OK)
                    {
                        return strRes;
                    }
                }
                catch (Exception ex)
                {
                    ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, "SC: Set ShortCut: error = " + ex.Message + "\r\n");
                    return ERRORMSG_FAILED_Exception;
                }
            }
            else
            {
                // to remove
                try
                {
                    // Removal needs no app-directory file, so it goes straight to deleting the
                    // startup copy and confirming it is gone.
                    strRes = SC1_DeleteShortCutFileInStartUpDir();
                    if (strRes != ERRORMSG_OK)
                    {
                        return strRes;
                    }

                    strRes = SC1_ValidateSettingResult(booDirection);
                    if (strRes != ERRORMSG_OK)
                    {
                        return strRes;
                    }
                }
                catch (Exception ex)
                {
                    ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, "SC: Set ShortCut: error = " + ex.Message + "\r\n");
                    return ERRORMSG_FAILED_Exception;
                }
            }

            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, "SC: Set ShortCut: Done\r\n");
            return ERRORMSG_OK;
        } // SC_SetAutoStartUp()

        /// <summary>
        /// Leaves the shortcut's arguments, icon and other fields as they are and rewrites only the
        /// target. If there is no shortcut it returns OK without changes. Exceptions are logged at
        /// warning level rather than error, but still return SC_1.
        /// </summary>
        public static string SC_FixAutoStartUpShortcut()
        {
            string strRes = string.Empty;

            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, "SC: Fix Shortcut: Start\r\n");

            try
            {
                string strGotShortcutDirPath = ARAP_Path.strStartUpDirPathN;
                string strGotShortcutFileName = ARAP_Path.strShortCutFileName;
                string strGotShortcutFilePath = strGotShortcutDirPath + "\\" + strGotShortcutFileName;

                if (File.Exists(strGotShortcutFilePath) == true)
                {
                    // Shell32 reaches a file through its parent folder, so the directory and the
                    // bare file name are passed separately.
                    var objFolder = ARAP_LibShell32.GetShell32NameSpace(strGotShortcutDirPath);
                    var objFolderItem = objFolder.ParseName(Path.GetFileName(strGotShortcutFileName));
                    var objShortcut = (Shell32.ShellLinkObject)objFolderItem.GetLink;
                    var strObjShortcutTarget = objShortcut.Path;
                    ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("SC: Fix Shortcut: lnk target = {0}\r\n", strObjShortcutTarget));

                    string strNewTarget = ARAP_Path.strAppDirPathN + "\\" + ARAP_Path.strAppFileName;
                    // The comparison is ordinal and case-sensitive, so a target that differs only
                    // in letter case is still rewritten and saved.
                    if (strObjShortcutTarget != strNewTarget)
                    {
                        ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("SC: Fix Shortcut: lnk new target = {0}\r\n", strNewTarget));
                        objShortcut.Path = strNewTarget;
                        objShortcut.Save(strGotShortcutFilePath);
                    }
                }
                else
                {
                    ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, "SC: Fix Shortcut: No shortcut file.\r\n");
                }
            }
            catch(Exception ex)
            {
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI, string.Format("SC: Fix ShortCut: Exception = {0}\r\n", ex.Message));
                return ERRORMSG_FAILED_Exception;
            }

            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, "SC: Fix Shortcut: Done\r\n");
            return ERRORMSG_OK;
        } // SC_FixAutoStartUpShortcut()

        /// <summary>
        /// Writes target, arguments, icon, show command and working directory into a .lnk in the
        /// app directory. The working directory is the app directory, so relative paths resolve
        /// there when the shortcut starts the app.
        /// </summary>
        private static string SC1_CreateShortCutFileInAppDir(string strShortCutArguments, string strShortCutIconFilePath)
        {
            try
            {
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, "SC: Create Shortcut in AppDir: Start\r\n");

                string strTargetDirPath = ARAP_Path.strAppDirPathN;
                string strTargetFileName = ARAP_Path.strAppFileName;
                string strTargetFile = strTargetDirPath + "\\" + strTargetFileName;

                string strShortCutDirPath = ARAP_Path.strAppDirPathN;
                string strShortCutFileName = ARAP_Path.strShortCutFileName;
                string strShortCutFile = strShortCutDirPath + "\\" + strShortCutFileName;

                string strWorkingDirPath = ARAP_Path.strAppDirPathN;

                // If a leftover shortcut already exists it is reused, and Save overwrites its
                // contents.
                if (System.IO.File.Exists(strShortCutFile) == false)
                {
                    // need to create an empty file first, or ParseName will fail
                    System.IO.File.Create(strShortCutFile).Close();
                }

                // Shell32
                var objFolder = ARAP_LibShell32.GetShell32NameSpace(strShortCutDirPath);
                // Path.GetFileName strips any directory part from the configured name, so only the
                // bare file name is looked up in the folder.
                var objFolderItem = objFolder.ParseName(Path.GetFileName(strShortCutFileName));
                var objShortcut = (Shell32.ShellLinkObject)objFolderItem.GetLink;
                objShortcut.Description = "Teltefen Cloud Font";
                objShortcut.Path = strTargetFile;
                objShortcut.Arguments = strShortCutArguments;
                objShortcut.SetIconLocation(strShortCutIconFilePath, 0);
                objShortcut.ShowCommand = 2;
                objShortcut.WorkingDirectory = strWorkingDirPath;
                objShortcut.Save(strShortCutFile);

                // wait the result appear
                int intWaitCount = 0;
                // The check runs before each 100 ms sleep, so the loop gives up after 51 sleeps,
                // about 5.1 seconds. A file already present returns at once without sleeping.
                while (System.IO.File.Exists(strShortCutFile) == false)
                {
                    // 5 seconds = 50 times * 0.1 second
                    if (intWaitCount > 50)
                    {
                        ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, "SC: Create shortcut: Exception\r\n");
                        return ERRORMSG_FAILED_Exception;
                    }
                    Thread.Sleep(100);
                    intWaitCount = intWaitCount + 1;
                }
            }
            catch (Exception ex)
            {
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format("SC: Create Shortcut in AppDir: Failed. ex = {0}\r\n", ex.Message));
                return ERRORMSG_FAILED_Exception;
            }

            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, "SC: Create Shortcut in AppDir: Done\r\n");
            return ERRORMSG_OK;
        } // SC1_CreateShortCutFileInAppDir()

        private static string SC1_DeleteShortCutFileInAppDir()
        {
            try
            {
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, "SC: Delete Shortcut in AppDir: Start\r\n");
                System.IO.File.Delete(ARAP_Path.strAppDirPathN + "\\" + ARAP_Path.strShortCutFileName);
            }
            catch (Exception ex)
            {
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format("SC: Delete Shortcut in AppDir: Failed. ex = {0}\r\n", ex.Message));
                return ERRORMSG_FAILED_Exception;
            }

            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, "SC: Delete Shortcut in AppDir: Done\r\n");
            return ERRORMSG_OK;
        } // SC1_DeleteShortCutFileInAppDir()

        /// <summary>
        /// The source is always the app-directory shortcut made by SC1_CreateShortCutFileInAppDir.
        /// The branch is chosen only by the OS major version.
        /// </summary>
        private static string SC1_CopyShortCutFileToStartUpDir()
        {
            // The helper gets only the shortcut's file name and runs with the app's startup path
            // as its working directory. The wait loop polls every 500 ms with no timeout, so this
            // call blocks until the helper exits.
            if (Environment.OSVersion.Version.Major >= 6) // Windows Vista
            {
                try
                {
                    ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, "SC: Copy Shortcut: Starting SupportProcess\r\n");

                    ProcessStartInfo psi = new ProcessStartInfo();
                    psi.WindowStyle = ProcessWindowStyle.Hidden;
                    // A Verb such as runas only takes effect when UseShellExecute is true. The
                    // runas verb is what requests elevation.
                    psi.UseShellExecute = true;
                    psi.WorkingDirectory = System.Windows.Forms.Application.StartupPath;
                    psi.FileName = ARAP_Path.strAccessSupporterFileName;
                    psi.Arguments = "/CopyShortCutToAllUserStartUp \"" + ARAP_Path.strShortCutFileName + "\"";
                    psi.Verb = "runas";

                    // If elevation is declined or the helper is not found, Process.Start throws.
                    // The catch logs that at info level and returns SC_1.
                    System.Diagnostics.Process AccessSupportProcess = System.Diagnostics.Process.Start(psi);
                    using (AccessSupportProcess)
                    {
                        while (AccessSupportProcess.HasExited == false)
                        {
                            AccessSupportProcess.Refresh();

                            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, "SC: Copy Shortcut: Waiting for SupportProcess\r\n");
                            Thread.Sleep(500);
                        }
                    }
                }
                catch (Exception ex)
                {
                    ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("SC: Copy Shortcut: Failed to launch SupportProcess (with UAC): {0}\r\n", ex.Message));
                    return ERRORMSG_FAILED_Exception;
                }
            }
            else
            {
                try
                {
                    ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, "SC: Copy Shortcut: Start\r\n");

                    string strSourceFile = ARAP_Path.strAppDirPathN + "\\" + ARAP_Path.strShortCutFileName;
                    string strDestinateFile = ARAP_Path.strStartUpDirPathN + "\\" + ARAP_Path.strShortCutFileName;

                    // Overwrite is true, so an older shortcut with the same name is replaced
                    // instead of causing an exception.
                    File.Copy(strSourceFile, strDestinateFile, true);
                }
                catch (Exception ex)
                {
                    ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("SC: Copy Shortcut: Failed: {0}\r\n", ex.Message));
                    return ERRORMSG_FAILED_Exception;
                }
            }

            return ERRORMSG_OK;
        } // SC1_CopyShortCutFileToStartUpDir()

        /// <summary>
        /// Mirrors the copy step: an elevated helper with the delete switch on major version 6 and
        /// above, a direct delete otherwise. The wait loop blocks until the helper exits.
        /// </summary>
        private static string SC1_DeleteShortCutFileInStartUpDir()
        {
            if (Environment.OSVersion.Version.Major >= 6) // Windows Vista
            {
                try
                {
                    ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, "SC: Delete Shortcut: Starting SupportProcess\r\n");

                    ProcessStartInfo psi = new ProcessStartInfo();
                    psi.WindowStyle = ProcessWindowStyle.Hidden;
                    psi.UseShellExecute = true;
                    psi.WorkingDirectory = System.Windows.Forms.Application.StartupPath;
                    psi.FileName = ARAP_Path.strAccessSupporterFileName;
                    psi.Arguments = "/DeleteShortCutFromAllUserStartUp \"" + ARAP_Path.strShortCutFileName + "\"";
                    psi.Verb = "runas";

                    System.Diagnostics.Process AccessSupportProcess = System.Diagnostics.Process.Start(psi);
                    using (AccessSupportProcess)
                    {
                        while (AccessSupportProcess.HasExited == false)
                        {
                            AccessSupportProcess.Refresh();

                            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, "SC: Delete Shortcut: Waiting for SupportProcess\r\n");
                            Thread.Sleep(500);
                        }
                    }
                }
                catch (Exception ex)
                {
                    ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("SC: Delete Shortcut: Failed to launch SupportProcess (with UAC): {0}\r\n", ex.Message));
                    return ERRORMSG_FAILED_Exception;
                }
            }
            else
            {
                try
                {
                    ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, "SC: Delete Shortcut: Start\r\n");

                    // File.Delete does not throw when the file is missing, so removing a shortcut
                    // that was never installed still returns OK.
                    System.IO.File.Delete(ARAP_Path.strStartUpDirPathN + "\\" + ARAP_Path.strShortCutFileName);
                }
                catch (Exception ex)
                {
                    ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format("SC: Delete Shortcut: Failed: {0}\r\n", ex.Message));
                    return ERRORMSG_FAILED_Exception;
                }

            }

            return ERRORMSG_OK;
        } // SC1_DeleteShortCutFileInStartUpDir()

        /// <summary>
        /// True waits for the startup shortcut to exist and false waits for it to be absent. Both
        /// poll every 100 ms and return SC_2 after 51 sleeps, about 5.1 seconds. A state that
        /// already holds returns OK with no delay.
        /// </summary>
        private static string SC1_ValidateSettingResult(bool booExists)
        {
            string strChkFile;
            if (booExists == true)
            {
                // check a file exists
                strChkFile = ARAP_Path.strStartUpDirPathN + "\\" + ARAP_Path.strShortCutFileName;

                int intWaitCount = 0;
                while (File.Exists(strChkFile) == false)
                {
                    if (intWaitCount > 50)
                    {
                        ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, "SC: Validation: Failed. \r\n");
                        return ERRORMSG_FAILED_ValidationReportError;
                    }
                    intWaitCount = intWaitCount + 1;
                    Thread.Sleep(100);
                }

                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, "SC: Validation: Ok. Shortcut exists.\r\n");
            }
            else
            {
                // check a file not exists
                strChkFile = ARAP_Path.strStartUpDirPathN + "\\" + ARAP_Path.strShortCutFileName;

                int intWaitCount = 0;
                while (File.Exists(strChkFile) == true)
                {
                    if (intWaitCount > 50)
                    {
                        ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, "SC: Validation: Failed. \r\n");
                        return ERRORMSG_FAILED_ValidationReportError;
                    }
                    intWaitCount = intWaitCount + 1;
                    Thread.Sleep(100);
                }

                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, "SC: Validation: Ok. Shortcut not exists.\r\n");
            }

            return ERRORMSG_OK;
        } // SC1_ValidateSettingResult()

    } // class ARAP_ShortCut
} // namespace FontManagerClient
