/*
 * Keeps the user's settings (language, auto-activation, tutorial flag, analysis consent and two
 * list hints) in public static fields and stores them as Name=Value lines in the current user's
 * config file through ARAP_FileIO. Public UC_ methods wrap private UC1_ helpers and report results
 * as UC_ code strings; several of them return at the first step whose code is not ERRORCODE_OK.
 * Loading parses the file, fills any missing or unparsable optional value with its default and
 * then writes the file back. Resetting first moves the old file into a BK_ backup folder, then
 * restores defaults and saves. Changing language swaps WPF resource dictionaries and string
 * entries and sets the thread culture, and clearing cache deletes downloaded and decrypted font
 * files except those the usage and auth data say to keep.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using static FontManagerClient.ARAP_ServerInfo;

namespace FontManagerClient
{
    /// <summary>
    /// Every member is static, so one configuration is shared by the whole process and each call
    /// reads or changes that single copy.
    /// </summary>
    public class ARAP_UserConfig
    {
        // Error Code
        public static readonly string ERRORCODE_OK = "UC_0";
        /// <summary>
        /// Methods return one of these strings and callers compare against ERRORCODE_OK instead of
        /// catching exceptions; ERRORCODE_FAILED_InputData and ERRORCODE_FAILED_ClearFile carry the
        /// same text, so the returned string alone cannot tell those two apart.
        /// </summary>
        public static readonly string ERRORCODE_FAILED_EmptyInputParameter = "UC_1";
        public static readonly string ERRORCODE_FAILED_FileNotFound = "UC_2";
        public static readonly string ERRORCODE_FAILED_WriteFile = "UC_3";
        public static readonly string ERRORCODE_FAILED_ReadFile = "UC_4";
        public static readonly string ERRORCODE_FAILED_ParseData = "UC_5";
        public static readonly string ERRORCODE_FAILED_InputData = "UC_8";
        public static readonly string ERRORCODE_FAILED_OutputData = "UC_9";
        public static readonly string ERRORCODE_FAILED_ListAllFile = "UC_6";
        public static readonly string ERRORCODE_FAILED_DeleteFile = "UC_7";
        public static readonly string ERRORCODE_FAILED_ClearFile = "UC_8";

        // UserConfig Name
        private static readonly string USERCONFIG_NAME_LanguageCode = "LanguageCode";
        /// <summary>
        /// Key names as written before the '=' in the file; loading compares them
        /// case-insensitively, saving writes them with exactly this casing.
        /// </summary>
        private static readonly string USERCONFIG_NAME_AutoActivateItems = "AutoActivateItems";
        private static readonly string USERCONFIG_NAME_Notify = "Notify";
        private static readonly string USERCONFIG_NAME_NotifyDays = "NotifyDays";
        private static readonly string USERCONFIG_NAME_ShowTutorial = "ShowTutorial";
        private static readonly string USERCONFIG_NAME_NightMode = "NightMode";
        private static readonly string USERCONFIG_NAME_AllowAnalysis = "AllowAnalysis";
        private static readonly string USERCONFIG_NAME_NewsListHint = "NewsListHint";
        private static readonly string USERCONFIG_NAME_OrderListHint = "OrderListHint";

        // UserConfig Value
        //   Default value 
        private static readonly string USERCONFIG_VALUE_LanguageCode_Default = ARAP_Parameter.LANGUAGE_ZHTW;
        /// <summary>
        /// Fallbacks used when a key is missing or its value does not parse; the language default
        /// only seeds strLanguageCode before anything is loaded, because resetting takes the
        /// language from the current app culture instead.
        /// </summary>
        private static readonly bool USERCONFIG_VALUE_AutoActivateItems_Default = false;
        private static readonly bool USERCONFIG_VALUE_Notify_Default = true; // In json
        private static readonly bool USERCONFIG_VALUE_ShowTutorial_Default = true;
        private static readonly bool USERCONFIG_VALUE_NightMode_Default = false; // In json
        public static readonly int USERCONFIG_VALUE_NotifyDays_Default = 30; // In json
        public static readonly int USERCONFIG_VALUE_NotifyDays_Min = 1;
        /// <summary>
        /// Kept as text so the empty default stays distinct from both True and False; loading
        /// treats an empty value as missing and marks the file for rewriting.
        /// </summary>
        public static readonly string USERCONFIG_VALUE_AllowAnalysis_Default = string.Empty;
        public static readonly string USERCONFIG_VALUE_AllowAnalysis_True = "True";
        public static readonly string USERCONFIG_VALUE_AllowAnalysis_False = "False";
        /// <summary>
        /// The default equals the No value 0; loading accepts any integer here, not only the three
        /// named values.
        /// </summary>
        public static readonly int USERCONFIG_VALUE_NewsListHint_Default = 0;
        public static readonly int USERCONFIG_VALUE_NewsListHint_Yes = 1;
        public static readonly int USERCONFIG_VALUE_NewsListHint_No = 0;
        public static readonly int USERCONFIG_VALUE_NewsListHint_DontCare = -1;
        public static readonly int USERCONFIG_VALUE_OrderListHint_Default = 0;
        public static readonly int USERCONFIG_VALUE_OrderListHint_Yes = 1;
        public static readonly int USERCONFIG_VALUE_OrderListHint_No = 0;
        public static readonly int USERCONFIG_VALUE_OrderListHint_DontCare = -1;

        // UserConfig Data
        public static string strLanguageCode = USERCONFIG_VALUE_LanguageCode_Default;
        /// <summary>
        /// Current settings: UC1_LoadDataFromFile and UC1_InitByDefault overwrite them, the setters
        /// change single ones, and UC1_SaveDataToFile writes exactly these six.
        /// </summary>
        public static bool booAutoActivateItems = USERCONFIG_VALUE_AutoActivateItems_Default;
        public static bool booShowTutorial = USERCONFIG_VALUE_ShowTutorial_Default;
        public static string strAllowAnalysis = USERCONFIG_VALUE_AllowAnalysis_Default;
        public static int intNewsListHint = USERCONFIG_VALUE_NewsListHint_Default;
        public static int intOrderListHint = USERCONFIG_VALUE_OrderListHint_Default;


        // Load
        public static string UC_Load(string strCurrentMemberEm)
        {
            // Load and write-back use the same member; the first non-OK code is returned, and the
            // in-memory settings are only replaced when loading succeeds.
            string strErrorCode = string.Empty;
            bool booNeedSaving = false;

            // A missing file gives ERRORCODE_FAILED_FileNotFound and nothing is written; this
            // method never creates the file, UC_Reset is the path in this class that writes a
            // fresh one.
            strErrorCode = UC1_LoadDataFromFile(out booNeedSaving, strCurrentMemberEm);
            if (strErrorCode != ERRORCODE_OK) { return strErrorCode; }

            if (booNeedSaving) // Template 也要被寫出來, 亂碼也要~
            {
                // The flag is set when any optional key was missing or unparsable, so the file
                // gains the current values; an empty AllowAnalysis also sets it, so until consent
                // is answered every load rewrites the file.
                strErrorCode = UC1_SaveDataToFile(strCurrentMemberEm);
                if (strErrorCode != ERRORCODE_OK) { return strErrorCode; }
            }

            
            return ERRORCODE_OK;
        }

        // Reset
        public static string UC_Reset(string strAppStartTime, string strCurrentMemberEm)
        {
            string strErrorCode = string.Empty;

            // The old file is moved aside before saving, so the save creates a fresh file while
            // the damaged one survives in the BK_ folder; if the move fails, nothing is reset.
            strErrorCode = UC1_ClearDamagedFile(strAppStartTime);
            if (strErrorCode != ERRORCODE_OK) { return strErrorCode; }

            // All six static settings are replaced before the save writes them out.
            strErrorCode = UC1_InitByDefault();
            if (strErrorCode != ERRORCODE_OK) { return strErrorCode; }

            strErrorCode = UC1_SaveDataToFile(strCurrentMemberEm);
            if (strErrorCode != ERRORCODE_OK) { return strErrorCode; }

            
            return ERRORCODE_OK;
        }

        // Clear Damaged File
        //    Usage: 1. After config file was reset.
        public static string UC_ClearDamagedFile(string strAppStartTime)
        {
            string strErrorCode = string.Empty;

            // Same move as the first step of UC_Reset, without touching the in-memory settings.
            strErrorCode = UC1_ClearDamagedFile(strAppStartTime);
            if (strErrorCode != ERRORCODE_OK) { return strErrorCode; }
            
            return ERRORCODE_OK;
        }

        // Save
        public static string UC_Save(string strCurrentMemberEm)
        {
            string strErrorCode = string.Empty;

            // Writes the static values exactly as they currently are, with no check of their
            // content first.
            strErrorCode = UC1_SaveDataToFile(strCurrentMemberEm);
            if (strErrorCode != ERRORCODE_OK) { return strErrorCode; }
            
            return ERRORCODE_OK;
        }

        // Change language
        public static string UC_ChangeLanguage(string strLanguageCode)
        {
            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, "UC: Change Language Resource: Start" + ARAP_Parameter.strNewLine);

            string strErrorCode = string.Empty;

            // Resources are swapped before the culture changes; the culture step builds a
            // CultureInfo from the same code, so a code that the resource step maps to English by
            // default must still be a valid culture name.
            strErrorCode = UC1_ChangeLanguageResource(strLanguageCode);
            if (strErrorCode != ERRORCODE_OK) { return strErrorCode; }

            strErrorCode = UC1_ChangeCulture(strLanguageCode);
            if (strErrorCode != ERRORCODE_OK) { return strErrorCode; }

            // Neither strLanguageCode nor the file is updated here; keeping the choice needs the
            // field set and UC_Save called separately.
            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, "UC: Change Language Resource: Done. Language = " + strLanguageCode + ARAP_Parameter.strNewLine);
            return ERRORCODE_OK;
        }

        // Set AutoActivateItems
        public static string UC_SetAutoActivateItems(bool booTargetValue)
        {
            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, "UC: Set AutoActivate: Start" + ARAP_Parameter.strNewLine);

            string strErrorCode = string.Empty;

            string strTargetValue = booTargetValue ? "Enabled" : "Disabled";
            // The field is changed before saving so the save writes the new value; the save uses
            // the member in ARAP_AppConfig.strCurrentMemberEm and needs it to be non-empty.
            booAutoActivateItems = booTargetValue;

            strErrorCode = UC1_SaveDataToFile(ARAP_AppConfig.strCurrentMemberEm);

            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, "UC: Set AutoActivate: Done. Auto=" + strTargetValue + ARAP_Parameter.strNewLine);

            return ERRORCODE_OK;
        }

        /// <summary>
        /// Records the consent answer as the text True or False, reports the answer as an analytics
        /// click event either way, then saves for the member in ARAP_AppConfig.
        /// </summary>
        public static string UC_AskAndSetAllowAnalysis(bool booIsAgree)
        {
            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, "UC: Set AllowAnalysis: Start" + ARAP_Parameter.strNewLine);

            string strErrorCode = string.Empty;
            
            if (booIsAgree)
            {
                strAllowAnalysis = USERCONFIG_VALUE_AllowAnalysis_True;
                // The event is sent before the save, so it goes out even when the save later
                // fails.
                ARAP_WebAnalysis.GA_AnalysisEvent("click", "Agree", "同意");
            }
            else
            {
                strAllowAnalysis = USERCONFIG_VALUE_AllowAnalysis_False;
                ARAP_WebAnalysis.GA_AnalysisEvent("click", "Agree", "不同意");
            }

            strErrorCode = UC1_SaveDataToFile(ARAP_AppConfig.strCurrentMemberEm);

            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, "UC: Set AllowAnalysis: Done" + ARAP_Parameter.strNewLine);

            return ERRORCODE_OK;
        }

        // Clear cache
        public static string UC_ClearCache(int intCacheDay)
        {
            string strErrorCode = string.Empty;

            // Full paths to keep: encrypted files under strFontDownloadDirPathN and decrypted
            // files under strSecretDirPathN, added in pairs per font item.
            List<string> strListEncFilePath = new List<string>();
            List<string> strListDecFilePath = new List<string>();

            // Step 1. Logging
            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("UC: Clear cache: Start" + ARAP_Parameter.strNewLine));

            // Step 2. Collect all file of current user apps (excluded core and temp)
            strErrorCode = UC1_GetCacheList(out strListEncFilePath, out strListDecFilePath, intCacheDay);
            
            // Step 3. Clear path of current user running data (excluded core and temp)
            strErrorCode = UC1_ClearCacheFile(ARAP_Path.strFontDownloadDirPathN, strListEncFilePath);
            // Each folder is cleared against its own list; every top-level file whose path is not
            // listed is deleted, so an empty list empties that folder.
            strErrorCode = UC1_ClearCacheFile(ARAP_Path.strSecretDirPathN, strListDecFilePath);

            // Step 4. Logging
            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("UC: Clear cache: Done" + ARAP_Parameter.strNewLine));
            
            return ERRORCODE_OK;
        }

        /// <summary>
        /// Passes an empty protection list, so every file directly inside strSecretDirPathN is
        /// deleted, including those of loaded fonts; subfolders and strFontDownloadDirPathN are
        /// left alone.
        /// </summary>
        public static string UC_ClearCacheWhenClosing()
        {
            string strErrorCode = string.Empty;

            // Step 1. Logging
            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("UC: Clear cache when closing: Start" + ARAP_Parameter.strNewLine));

            // Step 2. Clear path of current user running data
            strErrorCode = UC1_ClearCacheFile(ARAP_Path.strSecretDirPathN, new List<string>() { });

            // Step 3. Logging
            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("UC: Clear cache when closing: Done" + ARAP_Parameter.strNewLine));

            return ERRORCODE_OK;
        }

        #region Internal Function

        // Clear Damaged File
        //    Usage: 1. After config file was reset.
        private static string UC1_ClearDamagedFile(string strAppStartTime)
        {
            string strErrorCode = string.Empty;
            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("UC: Clear file: Start" + ARAP_Parameter.strNewLine));

            // The folder name is BK_ followed by the given start time text, so calls with the same
            // start time share one backup folder.
            string strSaveFolderName = "BK_" + strAppStartTime;
            string strBackupFolderPath = ARAP_Path.strCurrentUserDirPathN + "\\" + strSaveFolderName;

            try
            {
                // Move the damaged file
                string strSourcePath = ARAP_Path.strCurrentUserDirPathN + "\\" + ARAP_Path.strUserConfigFileName;
                string strDestinationPath = strBackupFolderPath + "\\" +  ARAP_Path.strUserConfigFileName;

                // A missing source is not an error: the method logs Done and returns OK without
                // creating the backup folder.
                if (File.Exists(strSourcePath))
                {
                    if (!Directory.Exists(strBackupFolderPath))
                        Directory.CreateDirectory(strBackupFolderPath);

                    // File.Move does not overwrite, so if this backup folder already holds a
                    // config file the move throws an IOException and the method returns
                    // ERRORCODE_FAILED_ClearFile.
                    File.Move(strSourcePath, strDestinationPath);
                }
            }
            catch (FileNotFoundException)
            {
                // A file or folder that disappears between the existence check and the move counts
                // as success, as there is then nothing left to move aside.
                strErrorCode = ERRORCODE_OK;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("UC: Clear file: File not found" + ARAP_Parameter.strNewLine));
                return strErrorCode;
            }
            catch (DirectoryNotFoundException)
            {
                strErrorCode = ERRORCODE_OK;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("UC: Clear file: Path not found" + ARAP_Parameter.strNewLine));
                return strErrorCode;
            }
            catch (IOException ex)
            {
                strErrorCode = ERRORCODE_FAILED_ClearFile;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("UC: Clear file: Unable to overwrite. Err={0}, Msg={1}" + ARAP_Parameter.strNewLine, strErrorCode, ex.Message));
                return strErrorCode;
            }
            catch (Exception ex)
            {
                strErrorCode = ERRORCODE_FAILED_ClearFile;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format("UC: Clear file: Failed. Err={0}, Msg={1}" + ARAP_Parameter.strNewLine, strErrorCode, ex.Message));
                return strErrorCode;
            }

            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("UC: Clear file: Done" + ARAP_Parameter.strNewLine));
            return ERRORCODE_OK;
        }

        // InitByDefault
        private static string UC1_InitByDefault()
        {
            // The language comes from the culture the app is running in, not from
            // USERCONFIG_VALUE_LanguageCode_Default, so a reset keeps the active UI language.
            strLanguageCode = ARAP_Parameter.ciAppCulture.Name;
            booAutoActivateItems = USERCONFIG_VALUE_AutoActivateItems_Default;
            booShowTutorial = USERCONFIG_VALUE_ShowTutorial_Default;
            strAllowAnalysis = USERCONFIG_VALUE_AllowAnalysis_Default;
            intNewsListHint = USERCONFIG_VALUE_NewsListHint_Default;
            intOrderListHint = USERCONFIG_VALUE_OrderListHint_Default;

            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("UC: Init: Done" + ARAP_Parameter.strNewLine));
            return ERRORCODE_OK;
        }

        // Load data
        private static string UC1_LoadDataFromFile(out bool booNeedSaving, string strCurrentMemberEm)
        {
            // As an out parameter it must be set before any return; every error return before the
            // value checks leaves it false.
            booNeedSaving = false;
            string strErrorCode = string.Empty;

            // Step 1. Logging
            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, "UC: Load: Start" + ARAP_Parameter.strNewLine);

            // Step 2. Check input parameters
            if (string.IsNullOrEmpty(strCurrentMemberEm))
            {
                // Only emptiness of the member is checked; the file itself is located by
                // ARAP_Path.strCurrentUserDirPathN, not by this string.
                strErrorCode = ERRORCODE_FAILED_EmptyInputParameter;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format("UC: Load: Failed. No user. Err={0}" + ARAP_Parameter.strNewLine, strErrorCode));
                return strErrorCode;
            }

            // Step 3. Load data from file
            List<string> strListUserConfigString = new List<string>();

            strErrorCode = ARAP_FileIO.FI_Load(out strListUserConfigString, ARAP_Path.strCurrentUserDirPathN, ARAP_Path.strUserConfigFileName);
            // A missing folder and a missing file both map to FileNotFound, so callers can tell
            // "no file yet" apart from a read failure.
            if (strErrorCode == ARAP_FileIO.ERRORCODE_FAILED_DirectoryNotFound || strErrorCode == ARAP_FileIO.ERRORCODE_FAILED_FileNotFound)
            {
                strErrorCode = ERRORCODE_FAILED_FileNotFound;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI, string.Format("UC: Load: Failed. File not found. Err={0}" + ARAP_Parameter.strNewLine, strErrorCode));
                return strErrorCode;
            }
            // An empty file counts as a read failure rather than as a file where every key takes
            // its default.
            if (strErrorCode != ARAP_FileIO.ERRORCODE_OK || strListUserConfigString.Count == 0)
            {
                strErrorCode = ERRORCODE_FAILED_ReadFile;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format("UC: Load: Failed. Read file. Err={0}" + ARAP_Parameter.strNewLine, strErrorCode));
                return strErrorCode;
            }

            // Step 4. Parse data
            string strLanguageCode2 = string.Empty;

            // Each raw value stays empty unless its key appears; holding them in locals means
            // nothing reaches the static fields until every check has passed.
            string strAutoActivateItems = string.Empty;

            string strNotify = string.Empty;
            string strNotifyDays = string.Empty;
            string strShowTutorial = string.Empty;
            string strNightMode = string.Empty;

            string strAllowAnalysis2 = string.Empty;

            string strNewsListHint = string.Empty;
            string strOrderListHint = string.Empty;

            try
            {
                for (int i = 0; i < strListUserConfigString.Count; i++)
                {
                    // Splitting into at most two parts keeps any further '=' in the value:
                    // AllowAnalysis=a=b gives name allowanalysis and value a=b. A line without '='
                    // yields one part and is skipped.
                    string[] strTemp = strListUserConfigString[i].Split(new char[] { '=' }, 2);

                    if (strTemp.Length >= 2)
                    {
                        // Only the name is lowercased, so keys match in any casing while values
                        // keep theirs; neither part is trimmed, so a space beside the key stops it
                        // matching. A repeated key overwrites the earlier value and unknown keys
                        // are ignored.
                        string strTempName = strTemp[0].ToLower();
                        string strTempValue = strTemp[1];

                        if (strTempName.Equals(USERCONFIG_NAME_LanguageCode.ToLower()))
                        {
                            strLanguageCode2 = strTempValue;
                        }
                        else if (strTempName.Equals(USERCONFIG_NAME_AutoActivateItems.ToLower()))
                        {
                            strAutoActivateItems = strTempValue;
                        }
                        else if (strTempName.Equals(USERCONFIG_NAME_Notify.ToLower()))
                        {
                            strNotify = strTempValue;
                        }
                        else if (strTempName.Equals(USERCONFIG_NAME_NotifyDays.ToLower()))
                        {
                            strNotifyDays = strTempValue;
                        }
                        else if (strTempName.Equals(USERCONFIG_NAME_ShowTutorial.ToLower()))
                        {
                            strShowTutorial = strTempValue;
                        }
                        else if (strTempName.Equals(USERCONFIG_NAME_NightMode.ToLower()))
                        {
                            strNightMode = strTempValue;
                        }
                        else if (strTempName.Equals(USERCONFIG_NAME_AllowAnalysis.ToLower()))
                        {
                            strAllowAnalysis2 = strTempValue;
                        }
                        else if (strTempName.Equals(USERCONFIG_NAME_NewsListHint.ToLower()))
                        {
                            strNewsListHint = strTempValue;
                        }
                        else if (strTempName.Equals(USERCONFIG_NAME_OrderListHint.ToLower()))
                        {
                            strOrderListHint = strTempValue;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                strErrorCode = ERRORCODE_FAILED_ParseData;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format("UC: Load: Failed. Parse data. Err={0}, Msg={1}" + ARAP_Parameter.strNewLine, strErrorCode, ex.Message));
                return strErrorCode;
            }

            // Step 5. Check data
            if (string.IsNullOrEmpty(strLanguageCode2))
            {
                // LanguageCode is the one required key: without it the load fails and no default
                // is filled in, unlike every other key.
                strErrorCode = ERRORCODE_FAILED_ParseData;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format("UC: Load: Failed. check data. Err={0}" + ARAP_Parameter.strNewLine, strErrorCode));
                return strErrorCode;
            }

            // Each TryParse failure, including a key that was absent and so still empty, falls
            // back to the default and marks the file for rewriting; bool.TryParse accepts any
            // casing, so AutoActivateItems=true loads as true and is saved back as True.
            bool booTempAutoActivateItems = false;
            bool booTempNotify = false;
            int intTempNotifyDays = 0;
            bool booTempShowTutorial = false;
            bool booTempNightMode = false;
            int booTempNewsListHint = 0;
            int booTempOrderListHint = 0;

            if (!bool.TryParse(strAutoActivateItems, out booTempAutoActivateItems))
            {
                booTempAutoActivateItems = USERCONFIG_VALUE_AutoActivateItems_Default;
                booNeedSaving = true;
            }
            if (!bool.TryParse(strNotify, out booTempNotify))
            {
                booTempNotify = USERCONFIG_VALUE_Notify_Default;
                booNeedSaving = true;
            }
            if (!int.TryParse(strNotifyDays, out intTempNotifyDays))
            {
                intTempNotifyDays = USERCONFIG_VALUE_NotifyDays_Default;
                booNeedSaving = true;
            }
            if (!bool.TryParse(strShowTutorial, out booTempShowTutorial))
            {
                booTempShowTutorial = USERCONFIG_VALUE_ShowTutorial_Default;
                booNeedSaving = true;
            }
            if (!bool.TryParse(strNightMode, out booTempNightMode))
            {
                booTempNightMode = USERCONFIG_VALUE_NightMode_Default;
                booNeedSaving = true;
            }
            // AllowAnalysis is checked only for emptiness; any non-empty text is kept as it
            // stands.
            if (string.IsNullOrEmpty(strAllowAnalysis2))
            {
                strAllowAnalysis2 = string.Empty;
                booNeedSaving = true;
            }
            // Any integer is accepted for the hints, not only Yes, No and DontCare; NewsListHint=5
            // loads as 5, while NewsListHint=x becomes 0 and triggers a rewrite.
            if (!int.TryParse(strNewsListHint, out booTempNewsListHint))
            {
                booTempNewsListHint = USERCONFIG_VALUE_NewsListHint_Default;
                booNeedSaving = true;
            }
            if (!int.TryParse(strOrderListHint, out booTempOrderListHint))
            {
                booTempOrderListHint = USERCONFIG_VALUE_OrderListHint_Default;
                booNeedSaving = true;
            }


            // Step 6. Apply to system
            try
            {
                // Only these six fields are applied; the language code is taken as read, without
                // checking it is one of the known codes.
                strLanguageCode = strLanguageCode2;
                booAutoActivateItems = booTempAutoActivateItems;
                booShowTutorial = booTempShowTutorial;
                strAllowAnalysis = strAllowAnalysis2;
                intNewsListHint = booTempNewsListHint;
                intOrderListHint = booTempOrderListHint;
            }
            catch (Exception ex)
            {
                strErrorCode = ERRORCODE_FAILED_InputData;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format("UC: Load: Failed. Input data. Err={0}, Msg={1}" + ARAP_Parameter.strNewLine, strErrorCode, ex.Message));
                return strErrorCode;
            }

            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("UC: UserLanguage = {0}" + ARAP_Parameter.strNewLine, strLanguageCode));
            return ERRORCODE_OK;
        }

        // Save data
        private static string UC1_SaveDataToFile(string strCurrentMemberEm)
        {
            string strErrorCode = string.Empty;

            // Step 1. Logging
            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, "UC: Save: Start" + ARAP_Parameter.strNewLine);

            // Step 2. Check input parameters
            if (string.IsNullOrEmpty(strCurrentMemberEm))
            {
                // The member is only checked for emptiness; the target path comes from ARAP_Path.
                strErrorCode = ERRORCODE_FAILED_EmptyInputParameter;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format("UC: Save: Failed. No user. Err={0}" + ARAP_Parameter.strNewLine, strErrorCode));
                return strErrorCode;
            }

            // Step 3. Prepare data
            List<string> strListUserConfigString = new List<string>();
            try
            {
                // Six lines are built in a fixed order as Name=Value; bool and int values use
                // ToString, which the loader parses back. If strLanguageCode is empty the line
                // becomes LanguageCode= and the next load fails with ERRORCODE_FAILED_ParseData.
                string strLanguageCodeString = USERCONFIG_NAME_LanguageCode + "=" + strLanguageCode;

                string strAutoActivateItemsString = USERCONFIG_NAME_AutoActivateItems + "=" + booAutoActivateItems.ToString();

                string strShowTutorialString = USERCONFIG_NAME_ShowTutorial + "=" + booShowTutorial.ToString();

                // A null strAllowAnalysis throws here and is reported as
                // ERRORCODE_FAILED_OutputData, so no file is written.
                string strAllowAnalysisString = USERCONFIG_NAME_AllowAnalysis + "=" + strAllowAnalysis.ToString();

                string strNewsListHintString = USERCONFIG_NAME_NewsListHint + "=" + intNewsListHint.ToString();
                string strOrderListHintString = USERCONFIG_NAME_OrderListHint + "=" + intOrderListHint.ToString();

                strListUserConfigString.Add(strLanguageCodeString);
                strListUserConfigString.Add(strAutoActivateItemsString);

                strListUserConfigString.Add(strShowTutorialString);
                strListUserConfigString.Add(strAllowAnalysisString);
                strListUserConfigString.Add(strNewsListHintString);
                strListUserConfigString.Add(strOrderListHintString);
            }
            catch (Exception ex)
            {
                strErrorCode = ERRORCODE_FAILED_OutputData;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format("UC: Save: Failed. Output data. Err={0}, Msg={1}" + ARAP_Parameter.strNewLine, strErrorCode, ex.Message));
                return strErrorCode;
            }

            // Step 4. Save data to file
            strErrorCode = ARAP_FileIO.FI_Save(strListUserConfigString, ARAP_Path.strCurrentUserDirPathN, ARAP_Path.strUserConfigFileName);
            // Any ARAP_FileIO error is reported as ERRORCODE_FAILED_WriteFile; the detailed code
            // returned by FI_Save is not passed on.
            if (strErrorCode != ARAP_FileIO.ERRORCODE_OK)
            {
                strErrorCode = ERRORCODE_FAILED_WriteFile;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format("UC: Save: Failed. Write file. Err={0}" + ARAP_Parameter.strNewLine, strErrorCode));
                return strErrorCode;
            }

            // Step 5. Logging
            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, "UC: Save: Done" + ARAP_Parameter.strNewLine);

            return ERRORCODE_OK;
        }

        // Change Language
        private static string UC1_ChangeLanguageResource(string strLanguageCode)
        {
            string strErrorCode = string.Empty;
            string strResourcePath = string.Empty;
            List<AppendixInfo> arListResourceAppendix = new List<AppendixInfo>();

            // Clear old Appendix
            for (int i = 0; i < arListResourceAppendixCurrent.Count; i++)
            {
                // Removes the string entries added by the previous switch, listed in
                // arListResourceAppendixCurrent, so that adding the new list's keys does not
                // collide with existing ones.
                Application.Current.Resources.Remove(arListResourceAppendixCurrent[i].strName);
            }

            // Check Target Language
            if (strLanguageCode == ARAP_Parameter.LANGUAGE_ZHTW)
            {
                // Exact, case-sensitive match on the code; any other value, including an empty
                // one, falls through to the English resources and entries.
                strResourcePath = ARAP_Path.PATH_ResourceFile_LanguageZhTw;
                arListResourceAppendix = ARAP_ServerInfo.arListResourceAppendixZhTw;
            }
            else if (strLanguageCode == ARAP_Parameter.LANGUAGE_ZHCN)
            {
                strResourcePath = ARAP_Path.PATH_ResourceFile_LanguageZhCn;
                arListResourceAppendix = ARAP_ServerInfo.arListResourceAppendixZhCn;
            }
            else // Default: LanguageEn
            {
                strResourcePath = ARAP_Path.PATH_ResourceFile_LanguageEn;
                arListResourceAppendix = ARAP_ServerInfo.arListResourceAppendixEn;
            }

            // Load resource
            ResourceDictionary rdLanguage = Application.LoadComponent(new Uri(strResourcePath, UriKind.RelativeOrAbsolute)) as ResourceDictionary;
            // The new dictionary is appended without removing earlier language dictionaries; WPF
            // searches merged dictionaries from the last added, so the newest language wins for
            // keys they share.
            Application.Current.Resources.MergedDictionaries.Add(rdLanguage);

            int intTemp1Min = 1;
            int intTemp1Max = 1;
            int intDefaultMin = 1;
            int intDefaultMax = 1;
            // The tutorial step range comes from the language resources as text; a value that is
            // not numeric text leaves 1, e.g. a Max of abc gives intTutorialStepIndex_Max 1.
            string strTemp1Min = Application.Current.FindResource("UI_MainWindow_TutorialPage_StepImage_Parameter_Min") as string;
            string strTemp1Max = Application.Current.FindResource("UI_MainWindow_TutorialPage_StepImage_Parameter_Max") as string;
            MainWindow.intTutorialStepIndex_Min = int.TryParse(strTemp1Min, out intTemp1Min) ? intTemp1Min : intDefaultMin;
            MainWindow.intTutorialStepIndex_Max = int.TryParse(strTemp1Max, out intTemp1Min) ? intTemp1Min : intDefaultMax;

            // Looked up after the merge so the icon comes from the newly loaded dictionary;
            // App.booTestUi picks the test image key instead of the normal one.
            App.wdMainWindow.UI_MainWindow_TitleArea_AppTitleIcon.Source = (App.booTestUi ? Application.Current.FindResource("UI_MainWindow_TitleArea_AppTitleIcon_TestImg") : Application.Current.FindResource("UI_MainWindow_TitleArea_AppTitleIcon_Img")) as System.Windows.Media.ImageSource;

            // Add new Appendix
            for (int i = 0; i < arListResourceAppendix.Count; i++)
            {
                // Only entries of type str are added; entries of any other type are skipped.
                if (arListResourceAppendix[i].strType == "str")
                {
                    Application.Current.Resources.Add(arListResourceAppendix[i].strName, arListResourceAppendix[i].strValue);
                }
            }

            // Remembering this list is what lets the next call remove exactly these keys before
            // adding new ones.
            arListResourceAppendixCurrent = arListResourceAppendix;

            // Done
            return ERRORCODE_OK;
        }

        // ChangeCulture
        private static string UC1_ChangeCulture(string strLanguageCode)
        {
            // new CultureInfo throws for a name it does not recognise, and nothing in this method
            // catches that exception.
            ARAP_Parameter.ciAppCulture = new CultureInfo(strLanguageCode);

            // Dates for the chosen culture are forced onto the Gregorian calendar.
            ARAP_Parameter.ciAppCulture.DateTimeFormat.Calendar = new GregorianCalendar();

            // Only the calling thread's cultures change; other threads keep their own.
            Thread.CurrentThread.CurrentUICulture = ARAP_Parameter.ciAppCulture;
            Thread.CurrentThread.CurrentCulture = ARAP_Parameter.ciAppCulture;

            return ERRORCODE_OK;
        }

        // ClearCacheFile
        private static string UC1_ClearCacheFile(string strDirPathN, List<string> strListProtectedFilePath)
        {
            string[] strListAllFilePath;

            // Get all file
            try
            {
                // Only files directly in the folder are listed, so subfolders and their contents
                // stay; a missing or unreadable folder returns ERRORCODE_FAILED_ListAllFile
                // without deleting anything.
                strListAllFilePath = Directory.GetFiles(strDirPathN);
                if (strListAllFilePath == null)
                {
                    ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI, "UC: Clear cache file: Not found" + ARAP_Parameter.strNewLine);
                    return ERRORCODE_FAILED_ListAllFile;
                }
            }
            catch
            {
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI, "UC: Clear cache file: Retrieve directory failed" + ARAP_Parameter.strNewLine);
                return ERRORCODE_FAILED_ListAllFile;
            }

            // Do clean
            for (int i = 0; i < strListAllFilePath.Length; i++)
            {
                try
                {
                    // Protection is an exact, case-sensitive string match, so protected paths must
                    // be spelled the way Directory.GetFiles returns them: the same directory
                    // string, a backslash, then the file name. A failed delete is logged and the
                    // loop continues, and the method still returns OK.
                    if (!strListProtectedFilePath.Contains(strListAllFilePath[i]))
                    {
                        File.Delete(strListAllFilePath[i]);
                    }
                }
                catch
                {
                    ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI, "UC: Clear cache file: Delete file failed" + ARAP_Parameter.strNewLine);
                }
            }

            return ERRORCODE_OK;
        }

        // GetCacheList
        private static string UC1_GetCacheList(out List<string> strListEncFilePath, out List<string> strListDecFilePath, int intCacheDay)
        {
            string strErrorCode = string.Empty;

            strListDecFilePath = new List<string>();
            strListEncFilePath = new List<string>();

            // Each top-level folder under strUserDataDirPathN is read as one set of usage and auth
            // data, and its usage file adds paths to the shared lists, so a file kept for any
            // folder is kept overall.
            foreach (string strTempDirPath in Directory.GetDirectories(ARAP_Path.strUserDataDirPathN, "*", SearchOption.TopDirectoryOnly))
            {
                string strTempUsageFilePath = strTempDirPath + "\\" + ARAP_Path.strDataUsageFileName;
                string strTempAuthFilePath = strTempDirPath + "\\" + ARAP_Path.strDataAuthFileName;
                ARAP_DataUsage.ARAP_DataUsage_RootItem arDataUsageTemp_RootItem = new ARAP_DataUsage.ARAP_DataUsage_RootItem();
                ARAP_DataUsage.DU_Load(out arDataUsageTemp_RootItem, strTempUsageFilePath);

                ARAP_DataAuth.ARAP_DataAuth_RootItem arDataAuthTemp_RootItem = new ARAP_DataAuth.ARAP_DataAuth_RootItem();
                ARAP_DataAuth.DA_Load(out arDataAuthTemp_RootItem, strTempAuthFilePath);

                foreach (ARAP_DataUsage.ARAP_DataUsage_FileItem arTempFileItem in arDataUsageTemp_RootItem.file_list)
                {
                    string strTempFontId = arTempFileItem.font_id;
                    string strTempEncFileName = arTempFileItem.enc_file_name;
                    string strTempDecFileName = arTempFileItem.dec_file_name;
                    string strTempLailyUsingDate = arTempFileItem.last_using_date;

                    // 使用中則不比對
                    if (arDataUsageTemp_RootItem.loaded_font.Contains(strTempFontId)) // 使用中
                    {
                        // A loaded font is protected before any other check, whatever its auth
                        // entry or last-use date.
                        strListEncFilePath.Add(ARAP_Path.strFontDownloadDirPathN + "\\" + strTempEncFileName);
                        strListDecFilePath.Add(ARAP_Path.strSecretDirPathN + "\\" + strTempDecFileName);
                        continue;
                    }

                    if (string.IsNullOrEmpty(strTempEncFileName)) { continue; } // 是空的，就不比對。（下載中字體 enc 是空的）

                    // The trial check looks the font up in ARAP_DataAuth.arDataAuth, not in
                    // arDataAuthTemp_RootItem that was just loaded for this directory. A font
                    // missing from that table is skipped without being protected, so its files
                    // stay unlisted and get deleted.
                    int intTempAuthFontIndex = ARAP_DataAuth.arDataAuth.font_auth.FindIndex(x => x.font_id == strTempFontId);
                    if (intTempAuthFontIndex < 0) { continue; } // 比對失敗就不比

                    // 試用不受日期影響
                    if (ARAP_DataAuth.arDataAuth.font_auth[intTempAuthFontIndex].auth_mode == ARAP_DataAuth.CONSTANT_AUTHMODE_TrialUsing) // 試用中不刪
                    {
                        strListEncFilePath.Add(ARAP_Path.strFontDownloadDirPathN + "\\" + strTempEncFileName);
                        strListDecFilePath.Add(ARAP_Path.strSecretDirPathN + "\\" + strTempDecFileName);
                        continue;
                    }

                    // 檢查日期，不過期不刪
                    if (ARAP_Math.MA_CompareTime(strTempLailyUsingDate, DateTime.Now.AddDays(-intCacheDay)) > 0)
                    {
                        // Reached only for fonts that are not loaded, have an encrypted name,
                        // appear in the auth table and are not on trial; with intCacheDay 30 the
                        // last-use date is compared with the moment 30 days before now, and a
                        // positive result keeps both files.
                        strListEncFilePath.Add(ARAP_Path.strFontDownloadDirPathN + "\\" + strTempEncFileName);
                        strListDecFilePath.Add(ARAP_Path.strSecretDirPathN + "\\" + strTempDecFileName);
                        continue;
                    }

                }
            }

            // The same font can be listed by several folders or more than once; Distinct drops
            // repeated paths, which only shortens the lists, as Contains would match either way.
            strListEncFilePath = strListEncFilePath.Distinct().ToList();
            strListDecFilePath = strListDecFilePath.Distinct().ToList();

            return ERRORCODE_OK;
        }

        #endregion


    }
}
