/*
 * Turns starting with Windows on or off by adding or removing the app's shortcut in the startup
 * folder. Enabling builds the shortcut in the app directory through Shell32, copies it into the
 * startup folder, polls until it appears there, then deletes the app-directory copy. Disabling
 * deletes the startup shortcut and polls until it is gone. Every step returns one of the `SC_`
 * codes, and the first code other than OK stops the sequence and is passed back to the caller. On
 * NT 6 and later the startup folder is written by a hidden helper process run elevated; earlier
 * systems use direct file calls.
 */
using System;
using System.IO;

using System.Threading;

using System.Windows.Controls;

// 1. Create Shortcut
using System.Diagnostics;
using Shell32;


namespace FontManagerClient.SYNODEX_Lib
{
    public class SYNODEX_ShortCut
    {
        #region Error Code
        /// <summary>
        /// Callers compare these codes with `==` or `!=`, which for strings compares the text, so
        /// each code must stay distinct.
        /// </summary>
        public static readonly String ERRORMSG_OK = "SC_0";
        public static readonly String ERRORMSG_FAILED_Exception = "SC_1";
        public static readonly String ERRORMSG_FAILED_ValidationReportError = "SC_2";
        #endregion

        #region Public Function for Others
        /// <summary>
        /// `true` enables and `false` disables. On the older-system path the copy reads the
        /// app-directory shortcut, so that file is deleted only after validation has seen the
        /// startup copy. Any earlier failure returns before step 4 and leaves the app-directory
        /// file in place.
        /// </summary>
        public static String SC_SetAutoStartUp(Boolean booDirection)
        {
            String errorMessage = String.Empty;
            if(booDirection)
            {
                try
                {
                    // 1: Create Shortcut in AppPath
                    String strArguments = SYNODEX_Parameter.APPARGS_RunInBackground;
                    // The icon is an image file in the app's image directory; index 0 of it is
                    // used below.
                    String strIconFilePath = SYNODEX_Path.strImageDirPathN + @"\" + SYNODEX_Path.strIconFileName;
                    errorMessage = SC1_CreateShortCutFileInAppDir(strArguments, strIconFilePath);
                    if(errorMessage != ERRORMSG_OK)
                        return errorMessage;

                    // 2: Copy Out
                    errorMessage = SC1_CopyShortCutFileToStartUpDir();
                    if (errorMessage != ERRORMSG_OK)
                        return errorMessage;

                    // 3: Validation
                    errorMessage = SC1_ValidateSettingResult(booDirection);
                    if (errorMessage != ERRORMSG_OK)
                        return errorMessage;

                    // 4: Delete 
                    errorMessage = SC1_DeleteShortCutFileInAppDir();
                    if (errorMessage != ERRORMSG_OK)
                        return errorMessage;
                }
                catch (Exception ex)
                {
                    // Catches anything the step methods let escape. Most of them already turn
                    // their own exceptions into codes.
                    SYNODEX_Logger.LG_AddLibLog(SYNODEX_Logger.LogLevel.ERROR, "SC: ShortCut: error = " + ex.Message + SYNODEX_Logger.NewLine);
                    return ERRORMSG_FAILED_Exception;
                }
            }
            else
            {
                try
                {
                    // 1: Delete in StartUp
                    errorMessage = SC1_DeleteShortCutFileInStartUpDir();
                    if (errorMessage != ERRORMSG_OK)
                        return errorMessage;

                    // 2: Validation
                    errorMessage = SC1_ValidateSettingResult(booDirection);
                    if (errorMessage != ERRORMSG_OK)
                        return errorMessage;
                }
                catch (Exception ex)
                {
                    SYNODEX_Logger.LG_AddLibLog(SYNODEX_Logger.LogLevel.ERROR, "SC: ShortCut: error = " + ex.Message + SYNODEX_Logger.NewLine);
                    return ERRORMSG_FAILED_Exception;
                }        
            }

            // Reached only when every step for the chosen direction returned OK.
            return ERRORMSG_OK;
        }
        #endregion

        #region Private Function for SC_SetAutoStartUp
        /// <summary>
        /// Create a shortcut file of the App itself in the App directory.
        /// </summary>
        /// <param name="strShortCutArguments">Arguments passed to the App when started through the shortcut.</param>
        /// <param name="strShortCutIconFilePath">Path of the icon file of the shortcut.</param>
        /// <returns>ERRORMSG_OK on success, otherwise an error code.</returns>
        static String SC1_CreateShortCutFileInAppDir(String strShortCutArguments, String strShortCutIconFilePath)
        {
            // Any Shell32 or file error turns into the exception code after being logged.
            try
            {
                // 1. Prepare Variables
                String appDirShortPath = SYNODEX_Path.strAppDirPathN;
                String appFileName = SYNODEX_Path.strAppFileName;
                String appFilePath = appDirShortPath + @"\" + appFileName;

                String shortcutDirPath = SYNODEX_Path.strAppDirPathN;
                String shortcutFileName = SYNODEX_Path.strShortCutFileName;
                String shortcutFilePath = shortcutDirPath + @"\" + shortcutFileName;

                // 2. Create an Empty for ShortCut
                String workingPath = SYNODEX_Path.strAppDirPathN;
                // An empty file is created first because `ParseName` resolves only existing items
                // in the folder. Without the file, the lookup yields nothing and the `GetLink`
                // access throws into the catch.
                if(!File.Exists(shortcutFilePath))
                {
                    // `Close` releases the handle at once, so the shell can rewrite the file when
                    // saving.
                    File.Create(shortcutFilePath).Close();
                }

                // 3: Open Shortcut file in Shell32 API (This is a type of Folder with API)
                Folder workingFolder = SYNODEX_LibShell32.GetShell32NameSpace(shortcutDirPath);
                // `GetFileName` returns a bare file name unchanged. The link object edits the
                // shortcut created above.
                ShellLinkObject workingShellLink = (ShellLinkObject)(workingFolder.ParseName(Path.GetFileName(shortcutFileName)).GetLink);

                // 4: Manipulate File
                workingShellLink.Description = "Teltefen Cloud Font";

                // 4-1: Path - Path of the App
                workingShellLink.Path = appFilePath;

                // 4-2: Path - Arguments
                workingShellLink.Arguments = strShortCutArguments;

                // 4-3: Path - Icon
                workingShellLink.SetIconLocation(strShortCutIconFilePath, 0);

                // 4-4: Behavior
                workingShellLink.ShowCommand = 2; // Minimized (Valid for Explorer, and Program)

                // 4-5: Behavior - Starting in
                workingShellLink.WorkingDirectory = workingPath;

                // 5: Save manipulated result
                workingShellLink.Save(shortcutFilePath);

                // Polls every 100 ms with no upper limit until the saved shortcut can be seen on
                // disk.
                while(!File.Exists(shortcutFilePath))
                {
                    Thread.Sleep(100);
                }
            }
            catch (Exception ex)
            {
                SYNODEX_Logger.LG_AddLibLog(SYNODEX_Logger.LogLevel.ERROR, "SC: Create shortcut: Exception, " + ex.Message + SYNODEX_Logger.NewLine);
                return ERRORMSG_FAILED_Exception;
            }

            return ERRORMSG_OK;
        }

        /// <summary>
        /// On NT 6 and later, starts the helper hidden with the `runas` verb, which needs
        /// `UseShellExecute` and triggers the UAC prompt. It then waits for the helper to exit. The
        /// exit code is not read, so success is judged afterwards by validation. Declining the
        /// prompt makes `Process.Start` throw, which returns the exception code.
        /// </summary>
        static String SC1_CopyShortCutFileToStartUpDir()
        {
            // 1: Check if Windows 7 (System.Environment.OSVersion.Version.Major >= 6)
            //    Need a External Process (SYNODEX_Supporter.exe) for Win7+ because of "Protected" Directory (c:\progData\..)
            if (System.Environment.OSVersion.Version.Major >= 6)
            {
                // Only the shortcut's file name is passed to the helper; its working directory is
                // the running app's startup path.
                var processInfo = new ProcessStartInfo();

                // 1-1: Setting on Process
                processInfo.WindowStyle = ProcessWindowStyle.Hidden;
                processInfo.UseShellExecute = true;

                // 1-2: Setting on Exe
                processInfo.WorkingDirectory = System.Windows.Forms.Application.StartupPath; // Directory of SYNODEX_AdminApp.exe
                processInfo.FileName = SYNODEX_Path.strAppSupporterFileName; // SYNODEX_AdminApp.exe
                // The quotes keep a file name containing spaces as one argument.
                processInfo.Arguments = "/CopyShortCutToAllUserStartUp" + " " + "\"" + SYNODEX_Path.strShortCutFileName + "\""; 
                processInfo.Verb = @"runas"; // Require Admin

                // 2: Do Copy-To-StartUp in SYNODEX_Supporter.exe
                try
                {
                    // Run Elevated Process with UAC (Supporter.exe)
                    using (System.Diagnostics.Process supporterProcess = System.Diagnostics.Process.Start(processInfo))
                    {
                        // `Process.Start` with shell execute can return null when no new process
                        // is started; then nothing is waited for.
                        if (supporterProcess != null)
                            supporterProcess.WaitForExit();
                    }
                }
                catch
                {
                    SYNODEX_Logger.LG_AddLibLog(SYNODEX_Logger.LogLevel.INFOR, "SC: Failed Writing to StartUp (with UAC)" + SYNODEX_Logger.NewLine);
                    return ERRORMSG_FAILED_Exception;
                }
            }
            else // Does not need admin priviledge for saving
            {
                try
                {
                    // 1. Prepare Variables
                    String shortcutFilePathSource = SYNODEX_Path.strAppDirPathN + @"\" + SYNODEX_Path.strShortCutFileName;
                    // Overwrite is `true`, so an existing startup shortcut is replaced.
                    String shortcutFilePathTarget = SYNODEX_Path.strStartUpDirPathN + @"\" + SYNODEX_Path.strShortCutFileName;

                    // 2: Copy Out
                    File.Copy(shortcutFilePathSource, shortcutFilePathTarget, true);
                }
                catch
                {
                    SYNODEX_Logger.LG_AddLibLog(SYNODEX_Logger.LogLevel.ERROR, "SC: Failed Writing to StartUp (without UAC)" + SYNODEX_Logger.NewLine);
                    return ERRORMSG_FAILED_Exception;
                }
            }

            return ERRORMSG_OK;
        }

        /// <summary>
        /// Mirrors the copy step: the elevated helper on NT 6 and later, a direct delete otherwise.
        /// Success is again confirmed only by the validation poll.
        /// </summary>
        static String SC1_DeleteShortCutFileInStartUpDir()
        {
            // 1: Check if Windows 7 (System.Environment.OSVersion.Version.Major >= 6)
            //    Need a External Process (SYNODEX_Supporter.exe) for Win7+ because of "Protected" Directory (c:\progData\..)
            if (System.Environment.OSVersion.Version.Major >= 6)
            {
                var processInfo = new ProcessStartInfo();

                // 1-1: Setting on Process
                processInfo.WindowStyle = ProcessWindowStyle.Hidden;
                processInfo.UseShellExecute = true;

                // 1-2: Setting on Exe
                processInfo.WorkingDirectory = System.Windows.Forms.Application.StartupPath; // Directory of SYNODEX_AdminApp.exe
                processInfo.FileName = SYNODEX_Path.strAppSupporterFileName; // SYNODEX_AdminApp.exe
                // The helper receives the delete command plus the quoted shortcut file name.
                processInfo.Arguments = "/DeleteShortCutFromAllUserStartUp" + " " + "\"" + SYNODEX_Path.strShortCutFileName + "\"";
                processInfo.Verb = @"runas"; // Require Admin

                // 2: Do Delete-In-StartUp in SYNODEX_Supporter.exe
                try
                {
                    // Run Elevated Process with UAC (Supporter.exe)
                    using (System.Diagnostics.Process supporterProcess = System.Diagnostics.Process.Start(processInfo))
                    {
                        if (supporterProcess != null)
                            supporterProcess.WaitForExit();
                    }
                }
                catch
                {
                    SYNODEX_Logger.LG_AddLibLog(SYNODEX_Logger.LogLevel.INFOR, "SC: Failed Writing to StartUp (with UAC)" + SYNODEX_Logger.NewLine);
                    return ERRORMSG_FAILED_Exception;
                }
            }
            else // Does not need admin priviledge for saving
            {
                // `File.Delete` does not throw when the file is already absent, so removing a
                // shortcut that was never added succeeds here.
                try
                {
                    // 1. Prepare Variables
                    String shortcutFilePathSource = SYNODEX_Path.strStartUpDirPathN + @"\" + SYNODEX_Path.strShortCutFileName;

                    // 2: Delete
                    File.Delete(shortcutFilePathSource);
                }
                catch
                {
                    SYNODEX_Logger.LG_AddLibLog(SYNODEX_Logger.LogLevel.ERROR, "SC: Failed Writing to StartUp (without UAC)" + SYNODEX_Logger.NewLine);
                    return ERRORMSG_FAILED_Exception;
                }
            }

            return ERRORMSG_OK;
        }

        /// <summary>
        /// Failures are returned without a log entry.
        /// </summary>
        static String SC1_DeleteShortCutFileInAppDir()
        {
            try
            {
                // 1: Create Source/ Target Path String w.r.t to ApplicationPath
                String shortcutFilePathInAppPath = SYNODEX_Path.strAppDirPathN + @"\" + SYNODEX_Path.strShortCutFileName;

                // 2: Do DeletionFile
                File.Delete(shortcutFilePathInAppPath);
            }
            catch(Exception)
            {
                return ERRORMSG_FAILED_Exception;
            }

            return ERRORMSG_OK;
        }

        /// <summary>
        /// Waits until the file's presence in the startup folder matches `booDirection`. A match on
        /// the first check returns at once. Otherwise indexes 0 to 50 each sleep 100 ms, and at
        /// index 51 the method fails, roughly 5.1 seconds after the first check. This covers the
        /// elevated helper finishing its work after the wait returns.
        /// </summary>
        static String SC1_ValidateSettingResult(Boolean booDirection)
        {
            // 1: Wait for Saving (50 retry)
            int iWorkingIndex = 0;
            String shortcutFilePathInStartup = SYNODEX_Path.strStartUpDirPathN + @"\" + SYNODEX_Path.strShortCutFileName;

            while (File.Exists(shortcutFilePathInStartup) != booDirection)
            {
                // 2a: Stop and give Failed Message, if more than 5 seconds
                if(iWorkingIndex > 50)
                {
                    SYNODEX_Logger.LG_AddLibLog(SYNODEX_Logger.LogLevel.ERROR, "SC: Failed to validate the generated shortcut" + SYNODEX_Logger.NewLine);
                    return ERRORMSG_FAILED_ValidationReportError;
                }

                // 2b: Sleep for next
                Thread.Sleep(100);
                iWorkingIndex++;
            }

            return ERRORMSG_OK;
        }
        #endregion
    }
}
