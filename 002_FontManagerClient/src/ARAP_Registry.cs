/*
 * Checks and writes the HKEY_CLASSES_ROOT keys that register the iFontCloud URL scheme, so that
 * links of that scheme start this application with the link as its argument.
 * RE_CheckRegistryForUrlScheme reads six expected values through RE1_IsExistRegistry and reports
 * success only when all of them match. RE_WriteRegistryForUrlScheme writes the same six values, on
 * Windows Vista and later by launching a helper executable with the runas verb and waiting for it
 * to exit, and on earlier systems directly through RE1_WriteRegistry.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using Microsoft.Win32;
using System.Threading;

namespace FontManagerClient
{
    //--------------------------------------------------------------------------------
    /// <summary>
    /// <para>[檔案功能] Registry。</para>
    /// </summary>
    public class ARAP_Registry
    {
        // ---------- External Method ----------

        public static bool RE_CheckRegistryForUrlScheme()
        {
            // The same full path is embedded in the expected icon and command values, so moving
            // the executable makes the check fail until the keys are written again.
            string strAPFullPath = ARAP_Path.strAppDirPathN + @"\" + ARAP_Path.strAppFileName;

            // An empty value name addresses a key's default value; the root key must hold the
            // protocol description and an empty URL Protocol value.
            bool booResult1 = RE1_IsExistRegistry(Registry.ClassesRoot, "iFontCloud", "", "URL:iFontCloud Protocol");
            bool booResult2 = RE1_IsExistRegistry(Registry.ClassesRoot, "iFontCloud", "URL Protocol", "");
            // Values are compared exactly, quotes included: the icon is the quoted path followed
            // by ,0 and the command is the quoted path followed by a quoted %1, where the shell
            // puts the launched URL.
            bool booResult3 = RE1_IsExistRegistry(Registry.ClassesRoot, @"iFontCloud\DefaultIcon", "", "\"" + strAPFullPath + "\",0");
            bool booResult4 = RE1_IsExistRegistry(Registry.ClassesRoot, @"iFontCloud\shell", "", "");
            bool booResult5 = RE1_IsExistRegistry(Registry.ClassesRoot, @"iFontCloud\shell\open", "", "");
            bool booResult6 = RE1_IsExistRegistry(Registry.ClassesRoot, @"iFontCloud\shell\open\command", "", "\"" + strAPFullPath + "\" \"%1\"");

            // All six checks run before they are combined, each opening and closing its own key;
            // any single mismatch makes the result false.
            bool booResult = booResult1 && booResult2 && booResult3 && booResult4 && booResult5 && booResult6;

            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, "RG: Waiting for SupportProcess reply\r\n");
            return booResult;
        }

        public static bool RE_WriteRegistryForUrlScheme()
        {
            string strAPFullPath = ARAP_Path.strAppDirPathN + @"\" + ARAP_Path.strAppFileName;

            // OSVersion major 6 is Windows Vista; from there the writing is handed to a separate
            // elevated process.
            if (Environment.OSVersion.Version.Major >= 6)
            {
                // ----- Vista or Later -------------------------
                ProcessStartInfo processInfo = new ProcessStartInfo();
                processInfo.WindowStyle = ProcessWindowStyle.Hidden;
                processInfo.UseShellExecute = true; // Must be useshellexecute to activate uac
                processInfo.WorkingDirectory = Application.StartupPath;
                processInfo.FileName = ARAP_Path.strAccessSupporterFileName;
                // The executable path is quoted so a path with spaces reaches the helper as one
                // argument.
                processInfo.Arguments = @"/WriteRegistryForUrlScheme " + "\"" + strAPFullPath + "\"";
                // The runas verb with shell execute asks for elevation; if the user declines,
                // Process.Start throws and the catch returns false.
                processInfo.Verb = "runas";

                try
                {
                    ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, "RE: Starting SupportProcess to write Registry\r\n");
                    using (Process app = Process.Start(processInfo))
                    {
                        // Polls every 500 ms until the helper exits, logging each round, so this
                        // call blocks the calling thread; the exit code is not read, so true here
                        // means only that the helper ran to its end.
                        while (app.HasExited == false)
                        {
                            app.Refresh();
                            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, "RG: Waiting for SupportProcess to write Registry\r\n");
                            Thread.Sleep(500);
                        }
                    }
                }
                catch (Exception ex)
                {
                    ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR,
                                             "RG: Failed to launch SupportProcess to write Registry (with UAC): " + ex.Message + "\r\n");
                    return false;
                }
            }
            else
            {
                // ----- Before Windows Vista -------------------

                try
                {
                    // Before Vista the keys are written straight from this process.
                    // RE1_WriteRegistry catches its own errors and returns false, and any false
                    // result makes this method return false.
                    bool booWritten = RE1_WriteRegistry(Registry.ClassesRoot, "iFontCloud", "", "URL:iFontCloud Protocol");
                    booWritten &= RE1_WriteRegistry(Registry.ClassesRoot, "iFontCloud", "URL Protocol", "");
                    booWritten &= RE1_WriteRegistry(Registry.ClassesRoot, @"iFontCloud\DefaultIcon", "", "\"" + strAPFullPath + "\",0");
                    booWritten &= RE1_WriteRegistry(Registry.ClassesRoot, @"iFontCloud\shell", "", "");
                    booWritten &= RE1_WriteRegistry(Registry.ClassesRoot, @"iFontCloud\shell\open", "", "");
                    booWritten &= RE1_WriteRegistry(Registry.ClassesRoot, @"iFontCloud\shell\open\command", "", "\"" + strAPFullPath + "\" \"%1\"");
                    if (booWritten == false)
                    {
                        ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, "RG: Failed to write Registry (without UAC)\r\n");
                        return false;
                    }
                }
                catch
                {
                    ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, "RG: Failed to write Registry (without UAC)\r\n");
                    return false;
                }
            }

            return true;
        }

        // ---------- Internal Method, Mandatory ----------

        private static bool RE1_IsExistRegistry(RegistryKey rkRoot, string strSubKey, string strKeyName, string strKeyValue)
        {
            bool booResult;
            RegistryKey rkSub = null;

            try
            {
                // Opened read-only; a missing key returns false, and the finally block runs with
                // nothing to close.
                rkSub = rkRoot.OpenSubKey(strSubKey, false);
                if (rkSub == null)
                {
                    return false;
                }

                object objGetValue = rkSub.GetValue(strKeyName);
                if (objGetValue == null)
                {
                    booResult = false;
                }
                else if (objGetValue.ToString() == strKeyValue)
                {
                    booResult = true;
                }
                else
                {
                    booResult = false;
                }
            }
            catch
            {
                // Any error while reading, such as denied access, counts as not present.
                booResult = false;
            }
            finally
            {
                if (rkSub != null)
                {
                    rkSub.Close();
                }
            }

            return booResult;
        }

        private static bool RE1_WriteRegistry(RegistryKey rkRoot, string strSubKey, string strKeyName, string strKeyValue)
        {
            bool booResult;
            RegistryKey rkSub = null;

            try
            {
                // Opened writable; when missing, the key and any missing parent keys are created
                // by CreateSubKey.
                rkSub = rkRoot.OpenSubKey(strSubKey, true);
                if (rkSub == null)
                {
                    rkSub = rkRoot.CreateSubKey(strSubKey);
                }

                // A string argument is stored as a string value, and an empty strKeyName sets the
                // default value; any exception, such as denied access, yields false.
                rkSub.SetValue(strKeyName, strKeyValue);

                booResult = true;
            }
            catch
            {
                booResult = false;
            }
            finally
            {
                // The key is closed in finally on both the success and the failure path.
                if (rkSub != null)
                {
                    rkSub.Close();
                }
            }

            return booResult;
        }
    }
}
