/*
 * Keeps the signed-in user's record (email, member id, encoded password, device nickname,
 * offline-day limit, import state and Date13) in static fields shared by the whole process. It
 * stores that record on disk as a single encrypted Base64 line in the current user directory.
 * Loading decrypts the line, parses name=value pairs, checks the required fields, and writes the
 * file back when defaults had to be filled in. Login sends a network request, captures any
 * localized server message, maps the request's error codes to the UI_ codes, and on success fills
 * the user fields plus device and import state held in other static classes. Logout and the
 * check-setting update change the same fields. Every public method returns a string code that
 * equals ERRORCODE_OK on success, and ARAP_Path.strCurrentUserDirPathN must be set before loading,
 * saving or clearing, since all paths are built from it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace FontManagerClient
{
    #region *** ARAP UI: User Information ***
    public class ARAP_UserInfo
    {
        #region *** Variable ***
        #region *** Static readonly ***
        #region *** ErrorCode ***
        /// <summary>
        /// Codes are plain strings that callers compare with != or Equals, so callers must test
        /// against these fields; the numeric suffixes carry no order and do not follow declaration
        /// order.
        /// </summary>
        public static readonly string ERRORCODE_OK = "UI_0";
        public static readonly string ERRORCODE_FAILED_EmptyInputParameter = "UI_1";
        public static readonly string ERRORCODE_FAILED_FileNotFound = "UI_2";
        public static readonly string ERRORCODE_FAILED_ReadFile = "UI_4";
        public static readonly string ERRORCODE_FAILED_ParseData = "UI_5";
        public static readonly string ERRORCODE_FAILED_IncompleteData = "UI_9";
        public static readonly string ERRORCODE_FAILED_InputData = "UI_10";
        public static readonly string ERRORCODE_FAILED_OutputData = "UI_11";
        public static readonly string ERRORCODE_FAILED_WriteFile = "UI_3";
        public static readonly string ERRORCODE_FAILED_NetworkConnection = "UI_6";
        public static readonly string ERRORCODE_FAILED_LogInRejected = "UI_7";
        public static readonly string ERRORCODE_FAILED_LogInRejected_AccountStatus = "UI_14";
        public static readonly string ERRORCODE_FAILED_ServerRejected = "UI_8";
        public static readonly string ERRORCODE_FAILED_ClearFile = "UI_12";
        public static readonly string ERRORCODE_Failed_LogInRejectedWithErrorMsg = "UI_13";
        #endregion
        #region *** UserInfo ***
        /// <summary>
        /// Keys for the name=value lines in the saved record. Save writes these exact spellings,
        /// while Load lowercases both sides, so key casing in the file does not matter. The encoded
        /// password is stored under the key "MemberPw".
        /// </summary>
        private static readonly string USERINFO_NAME_MemberEm = "MemberEm";
        private static readonly string USERINFO_NAME_MemberId = "MemberId";
        private static readonly string USERINFO_NAME_MemberPwEnaB64 = "MemberPw";
        private static readonly string USERINFO_NAME_DeviceNickName = "DeviceNickName";
        private static readonly string USERINFO_NAME_MaxOfflineDays = "MaxOfflineDays";
        private static readonly string USERINFO_NAME_ImportFromVer3 = "ImportFromVer3";
        private static readonly string USERINFO_NAME_Date13 = "Date13";
        /// <summary>
        /// Offline-day limit used when the file has no parseable value; it is also the starting
        /// value of both intMaxOfflineDays and intMaxOfflineDaysNew.
        /// </summary>
        private static readonly int USERINFO_VALUE_MaxOfflineDays_Default = 16;
        /// <summary>
        /// Import-state values; login chooses between them based on whether the server returned a
        /// previous device key.
        /// </summary>
        public static readonly string USERINFO_VALUE_ImportFromVer3_Ready = "Ready";
        public static readonly string USERINFO_VALUE_ImportFromVer3_Imported = "Imported";
        #endregion
        #endregion
        #region *** Static Public ***
        /// <summary>
        /// Current user state, written by Load and login, partly cleared by logout, and serialized
        /// by Save. None of it is written to disk until a save runs.
        /// </summary>
        public static string strMemberEm = string.Empty;
        public static string strMemberId = string.Empty;
        public static string strMemberPwEnaB64 = string.Empty;
        public static string strDeviceNickName = string.Empty;
        public static int intMaxOfflineDays = USERINFO_VALUE_MaxOfflineDays_Default;
        public static string strImportFromVer3 = string.Empty;
        public static string strDate13 = string.Empty;

        /// <summary>
        /// Pending offline-day limit set outside this class; UI_UpdateNextCheckSetting copies it
        /// into intMaxOfflineDays only when it is positive and different.
        /// </summary>
        public static int intMaxOfflineDaysNew = USERINFO_VALUE_MaxOfflineDays_Default;        

        /// <summary>
        /// Server message fields filled by each login attempt; the cooldown starts at -1 and
        /// becomes 0 or the server's value after the first attempt.
        /// </summary>
        public static string strServerMsgError = string.Empty;
        public static string strServerMsgLink = string.Empty;
        public static int intServerMsgCoolDownMinute = -1;
        #endregion
        #endregion
        #region *** Static Public: Method ***
        /// <summary>
        /// An empty email returns FileNotFound here, before the loader's own EmptyInputParameter
        /// check is reached. If the loader filled in defaults, the file is rewritten, and a failed
        /// rewrite fails the whole load even though the fields are already in memory.
        /// </summary>
        public static string UI_Load(string strCurrentMemberEm)
        {
            string strErrorCode = string.Empty;
            bool booNeedSaving = false;            

            if (string.IsNullOrEmpty(strCurrentMemberEm)) return ERRORCODE_FAILED_FileNotFound;

            strErrorCode = UI1_LoadDataFromFile(out booNeedSaving, strCurrentMemberEm);
            if (strErrorCode != ERRORCODE_OK) return strErrorCode;

            if (booNeedSaving)
            {
                strErrorCode = UI1_SaveDataToFile(strCurrentMemberEm);
                if (strErrorCode != ERRORCODE_OK) return strErrorCode;
            }

            return ERRORCODE_OK;
        }
        /// <summary>
        /// Does exactly the same work as UI_ClearDamagedFile: it moves the current user's record
        /// out of the way so that a later load finds no file.
        /// </summary>
        public static string UI_Reset(string strAppStartTime)
        {
            string strErrorCode = string.Empty;            

            strErrorCode = UI1_ClearDamagedFile(strAppStartTime);
            if (strErrorCode != ERRORCODE_OK) return strErrorCode;            

            return ERRORCODE_OK;
        }
        public static string UI_ClearDamagedFile(string strAppStartTime)
        {
            string strErrorCode = string.Empty;

            strErrorCode = UI1_ClearDamagedFile(strAppStartTime);
            if (strErrorCode != ERRORCODE_OK) return strErrorCode;

            return ERRORCODE_OK;
        }
        /// <summary>
        /// Serializes whatever is currently in the static fields; the email argument is only
        /// checked for being non-empty.
        /// </summary>
        public static string UI_Save(string strCurrentMemberEm)
        {
            string strErrorCode = string.Empty;            

            strErrorCode = UI1_SaveDataToFile(strCurrentMemberEm);
            if (strErrorCode != ERRORCODE_OK) return strErrorCode;

            return ERRORCODE_OK;
        }

        /// <summary>
        /// Thin wrapper; the network helper also updates the server message fields and, on success,
        /// the user and device state.
        /// </summary>
        public static string UI_UserLogIn(string strMemberEmI, string strMemberPwEnaB64I, string strDeviceNickNameI)
        {
            string strErrorCode = string.Empty;

            strErrorCode = UI1_UserLogInWithNetwork(strMemberEmI, strMemberPwEnaB64I, strDeviceNickNameI);
            if (strErrorCode != ERRORCODE_OK) return strErrorCode;

            return ERRORCODE_OK;
        }

        /// <summary>
        /// Without a member id and password in memory, logout fails with ParseData and no request
        /// is sent.
        /// </summary>
        public static string UI_UserLogOut()
        {
            string strErrorCode = string.Empty;

            if (string.IsNullOrEmpty(strMemberId)) return ERRORCODE_FAILED_ParseData;
            if (string.IsNullOrEmpty(strMemberPwEnaB64)) return ERRORCODE_FAILED_ParseData;

            // Local state is cleared only after the server accepts the logout. On failure,
            // everything stays as it was.
            strErrorCode = UI1_UserLogOutWithNetwork();
            if (strErrorCode != ERRORCODE_OK) return strErrorCode;

            // Clears the active email, the credentials and the user directory path, so any later
            // load, save or clear needs a new login first. The device nickname, offline limit and
            // the file on disk are left untouched.
            ARAP_AppConfig.strCurrentMemberEm = string.Empty;

            strMemberEm = string.Empty;
            strMemberId = string.Empty;
            strMemberPwEnaB64 = string.Empty;

            ARAP_Path.strCurrentUserDirName = string.Empty;
            ARAP_Path.strCurrentUserDirPathN = string.Empty;

            return ERRORCODE_OK;
        }

        /// <summary>
        /// Applies pending server settings and saves at most once. For example, if
        /// intMaxOfflineDays is 16, intMaxOfflineDaysNew is 30 and the timer is unchanged, only the
        /// first flag becomes true and one save follows.
        /// </summary>
        public static string UI_UpdateNextCheckSetting(string strCurrentMemberEm)
        {
            string strErrorCode = string.Empty;            
            bool booNeedSavingMax = false;
            bool booNeedSavingCU = false;

            strErrorCode = UI1_UpdateMaxOfflineDays(out booNeedSavingMax);
            if (strErrorCode != ERRORCODE_OK) return strErrorCode;

            strErrorCode = UI1_UpdateNextCkeckInterval(out booNeedSavingCU);
            if (strErrorCode != ERRORCODE_OK) return strErrorCode;

            if (booNeedSavingMax | booNeedSavingCU)
            {
                strErrorCode = UI1_SaveDataToFile(strCurrentMemberEm);
                if (strErrorCode != ERRORCODE_OK) return strErrorCode;
            }

            return ERRORCODE_OK;
        }
        #endregion
        #region *** Static Internal: Method ***
        private static string UI1_ClearDamagedFile(string strAppStartTime)
        {
            string strErrorCode = string.Empty;

            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format(
                "UI: Clear file: Start" + ARAP_Parameter.strNEWLINE, new object[0]));

            string strFolderName = "BK_" + strAppStartTime;
            string strDamagedFolder = ARAP_Path.strCurrentUserDirPathN + @"\" + strFolderName;
            try
            {
                string strWrongFile = ARAP_Path.strCurrentUserDirPathN + @"\" + ARAP_Path.strUserInfoFileName;
                string strExistingFile = strDamagedFolder + @"\" + ARAP_Path.strUserInfoFileName;

                // When no record exists there is nothing to move, so the method falls through to
                // Done and returns OK.
                if (File.Exists(strWrongFile))
                {
                    // CreateDirectory does nothing if the folder already exists. File.Move,
                    // however, throws an IOException if a file with that name is already in the
                    // folder, for example after a second clear with the same start time; that case
                    // ends in ClearFile below.
                    Directory.CreateDirectory(strDamagedFolder);
                    File.Move(strWrongFile, strExistingFile);
                }
            }
            catch (FileNotFoundException)
            {
                strErrorCode = ERRORCODE_OK;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format(
                    "UI: Clear file: File not found" + ARAP_Parameter.strNEWLINE, new object[0]));
                return strErrorCode;
            }
            catch (DirectoryNotFoundException)
            {
                strErrorCode = ERRORCODE_OK;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format(
                    "UI: Clear file: Path not found" + ARAP_Parameter.strNEWLINE, new object[0]));
                return strErrorCode;
            }
            catch (IOException ex)
            {
                strErrorCode = ERRORCODE_FAILED_ClearFile;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format(
                    "UI: Clear file: Unable to overwrite. Err={0}, Msg={1}" + ARAP_Parameter.strNEWLINE, new object[] { strErrorCode, ex.Message }));
                return strErrorCode;
            }
            catch (Exception ex)
            {
                strErrorCode = ERRORCODE_FAILED_ClearFile;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format(
                    "DI: Clear file: Failed. Err={0}, Msg={1}" + ARAP_Parameter.strNEWLINE, new object[] { strErrorCode, ex.Message }));
                return strErrorCode;
            }

            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format(
                "UI: Clear file: Done" + ARAP_Parameter.strNEWLINE, new object[0]));

            return ERRORCODE_OK;
        }
        /// <summary>
        /// Parses into local copies first and publishes them to the static fields only after every
        /// check passes, so a failed load leaves the previous in-memory values as they were.
        /// </summary>
        private static string UI1_LoadDataFromFile(out bool booNeedSaving, string strCurrentMemberEm)
        {
            booNeedSaving = false;
            string strErrorCode = string.Empty;            

            string strMemberEmII = string.Empty;
            string strMemberIdII = string.Empty;
            string strMemberPwEnaB64II = string.Empty;            
            string strDeviceNickNameII = string.Empty;            
            string strMaxOfflineDaysII = string.Empty;
            string strImportFromVer3II = string.Empty;
            string strDate13II = string.Empty;


            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format(
                "UI: Load: Start" + ARAP_Parameter.strNEWLINE, new object[0]));

            if (string.IsNullOrEmpty(strCurrentMemberEm))
            {
                strErrorCode = ERRORCODE_FAILED_EmptyInputParameter;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format(
                    "UI: Load: Failed. No user. Err={0}" + ARAP_Parameter.strNEWLINE, new object[] { strErrorCode }));
                return strErrorCode;
            }

            // A missing directory or missing file maps to FileNotFound; any other read failure, or
            // a file with zero lines, maps to ReadFile.
            List<string> lines = new List<string>();

            strErrorCode = ARAP_FileIO.FI_Load(out lines, ARAP_Path.strCurrentUserDirPathN, ARAP_Path.strUserInfoFileName);
            if (strErrorCode == ARAP_FileIO.ERRORCODE_FAILED_DirectoryNotFound || strErrorCode == ARAP_FileIO.ERRORCODE_FAILED_FileNotFound)
            {
                strErrorCode = ERRORCODE_FAILED_FileNotFound;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format(
                    "UI: Load: Failed. File not found. Err={0}" + ARAP_Parameter.strNEWLINE, new object[] { strErrorCode }));
                return strErrorCode;
            }
            else if (strErrorCode != ARAP_FileIO.ERRORCODE_OK || lines.Count == 0)
            {
                strErrorCode = ERRORCODE_FAILED_ReadFile;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format(
                    "UI: Load: Failed. Read file. Err={0}" + ARAP_Parameter.strNEWLINE, new object[] { strErrorCode }));
                return strErrorCode;
            }

            try
            {
                // Only the first line is used: it is Base64-decoded, decrypted with two keys from
                // ARAP_Parameter, and read as UTF-8. Invalid Base64 or a decryption error throws
                // and is reported as ParseData by the catch below.
                var bytesDe = ARAP_Encryptor.EN_DecryptBytes(Convert.FromBase64String(lines[0]), ARAP_Parameter.strTeltefenKey, ARAP_Parameter.strTeltefenKey2);
                string strBufAll = System.Text.Encoding.UTF8.GetString(bytesDe);                
                if (string.IsNullOrEmpty(strBufAll))
                {
                    strErrorCode = ERRORCODE_FAILED_ParseData;
                    ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format(
                        "UI: Load: Failed. Parse data. Err={0}" + ARAP_Parameter.strNEWLINE, new object[] { strErrorCode }));
                    return strErrorCode;
                }

                // The separator must match the one Save joins with, or the whole text would arrive
                // as a single pair.
                string[] lineBytesDe = strBufAll.Split(new string[] { ARAP_Parameter.strNEWLINE }, StringSplitOptions.None);
                foreach (string strLineBytesDe in lineBytesDe)
                {
                    // Splitting at the first '=' only keeps values that contain '=' intact;
                    // "MemberPw=abc==" yields "MemberPw" and "abc==". Lines with no '=' and
                    // unknown keys are skipped, and a repeated key keeps its last value.
                    string[] strLineUnit = strLineBytesDe.Split(new char[] { '=' }, 2);
                    if (strLineUnit.Length >= 2)
                    {
                        string strBufName = strLineUnit[0].ToLower();
                        string strBufValue = strLineUnit[1];

                        if (strBufName.Equals(USERINFO_NAME_MemberEm.ToLower())) strMemberEmII = strBufValue;
                        else if (strBufName.Equals(USERINFO_NAME_MemberId.ToLower())) strMemberIdII = strBufValue;
                        else if (strBufName.Equals(USERINFO_NAME_MemberPwEnaB64.ToLower())) strMemberPwEnaB64II = strBufValue;
                        else if (strBufName.Equals(USERINFO_NAME_DeviceNickName.ToLower())) strDeviceNickNameII = strBufValue;
                        else if (strBufName.Equals(USERINFO_NAME_MaxOfflineDays.ToLower())) strMaxOfflineDaysII = strBufValue;
                        else if (strBufName.Equals(USERINFO_NAME_ImportFromVer3.ToLower())) strImportFromVer3II = strBufValue;
                        else if (strBufName.Equals(USERINFO_NAME_Date13.ToLower())) strDate13II = strBufValue;
                    }
                }
            }
            catch (Exception ex)
            {
                strErrorCode = ERRORCODE_FAILED_ParseData;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format(
                    "UI: Load: Failed. Parse data. Err={0}, Msg={1}" + ARAP_Parameter.strNEWLINE, new object[] { strErrorCode, ex.Message }));
                return strErrorCode;
            }

            // Email, member id and encoded password are the only required fields; the device
            // nickname and Date13 may be empty.
            if (string.IsNullOrEmpty(strMemberEmII) || string.IsNullOrEmpty(strMemberIdII) || string.IsNullOrEmpty(strMemberPwEnaB64II))
            {
                strErrorCode = ERRORCODE_FAILED_IncompleteData;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format(
                    "UI: Load: Failed. Missing needed data. Err={0}" + ARAP_Parameter.strNEWLINE, new object[] { strErrorCode }));
                return strErrorCode;
            }
            // A missing or non-integer limit falls back to 16 and forces a resave. Any parseable
            // integer, including 0 or a negative number, is accepted as written.
            int result;
            if (!int.TryParse(strMaxOfflineDaysII, out result))
            {
                result = USERINFO_VALUE_MaxOfflineDays_Default;
                booNeedSaving = true;
            }
            // A missing import state stays empty but still forces a resave, so the key is written
            // back into the file.
            if (string.IsNullOrEmpty(strImportFromVer3II))
            {
                strImportFromVer3II = string.Empty;
                booNeedSaving = true;
            }

            try
            {
                strMemberEm = strMemberEmII;
                strMemberId = strMemberIdII;
                strMemberPwEnaB64 = strMemberPwEnaB64II;
                strDeviceNickName = strDeviceNickNameII;
                intMaxOfflineDays = result;
                strImportFromVer3 = strImportFromVer3II;
                strDate13 = strDate13II;
            }
            catch (Exception ex)
            {
                strErrorCode = ERRORCODE_FAILED_InputData;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format(
                    "UI: Load: Failed. Input data. Err={0}, Msg={1}" + ARAP_Parameter.strNEWLINE, new object[] { strErrorCode, ex.Message }));
                return strErrorCode;
            }

            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format(
                "UI: User = {0}" + ARAP_Parameter.strNEWLINE, new object[] { strMemberEm }));
            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format(
                "UI: Set OfflineLimit = {0} days" + ARAP_Parameter.strNEWLINE, new object[] { intMaxOfflineDays }));

            return ERRORCODE_OK;
        }
        /// <summary>
        /// Writes seven name=value lines in a fixed order, joins them with strNEWLINE, encrypts
        /// them with the same two keys Load uses, and saves the Base64 result as a one-line file
        /// that overwrites the user's record.
        /// </summary>
        private static string UI1_SaveDataToFile(string strCurrentMemberEm)
        {
            string strErrorCode = string.Empty;            

            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format(
                "UI: Save: Start" + ARAP_Parameter.strNEWLINE, new object[0]));

            if (string.IsNullOrEmpty(strCurrentMemberEm))
            {
                strErrorCode = ERRORCODE_FAILED_EmptyInputParameter;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format(
                    "UI: Save: Failed. No user. Err={0}" + ARAP_Parameter.strNEWLINE, new object[] { strErrorCode }));
                return strErrorCode;
            }

            List<string> lines = new List<string>();

            try
            {
                string strBufAll1 = USERINFO_NAME_MemberEm + "=" + strMemberEm;
                string strBufAll2 = USERINFO_NAME_MemberId + "=" + strMemberId;
                string strBufAll3 = USERINFO_NAME_MemberPwEnaB64 + "=" + strMemberPwEnaB64;
                string strBufAll4 = USERINFO_NAME_DeviceNickName + "=" + strDeviceNickName;
                string strBufAll5 = USERINFO_NAME_MaxOfflineDays + "=" + intMaxOfflineDays.ToString();
                string strBufAll6 = USERINFO_NAME_ImportFromVer3 + "=" + strImportFromVer3;
                string strBufAll7 = USERINFO_NAME_Date13 + "=" + strDate13;

                // The last pair has no trailing separator, so Load's split returns exactly seven
                // entries.
                string strBufAll = strBufAll1 + ARAP_Parameter.strNEWLINE +
                                   strBufAll2 + ARAP_Parameter.strNEWLINE +
                                   strBufAll3 + ARAP_Parameter.strNEWLINE +
                                   strBufAll4 + ARAP_Parameter.strNEWLINE +
                                   strBufAll5 + ARAP_Parameter.strNEWLINE +
                                   strBufAll6 + ARAP_Parameter.strNEWLINE +
                                   strBufAll7;
                var bytesEn = ARAP_Encryptor.EN_EncryptBytes(Encoding.UTF8.GetBytes(strBufAll), ARAP_Parameter.strTeltefenKey, ARAP_Parameter.strTeltefenKey2);
                string strBufLine1 = Convert.ToBase64String(bytesEn);
                lines.Add(strBufLine1);
            }
            catch (Exception ex)
            {
                strErrorCode = ERRORCODE_FAILED_OutputData;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format(
                    "UI: Save: Failed. Output data. Err={0}, Msg={1}" + ARAP_Parameter.strNEWLINE, new object[] { strErrorCode, ex.Message }));
                return strErrorCode;
            }

            // Any FI_Save failure collapses into WriteFile; the original FileIO code is not
            // logged.
            strErrorCode = ARAP_FileIO.FI_Save(lines, ARAP_Path.strCurrentUserDirPathN, ARAP_Path.strUserInfoFileName);
            if (strErrorCode != ARAP_FileIO.ERRORCODE_OK)
            {
                strErrorCode = ERRORCODE_FAILED_WriteFile;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format(
                    "UI: Save: Failed. Write file. Err={0}" + ARAP_Parameter.strNEWLINE, new object[] { strErrorCode }));
                return strErrorCode;
            }

            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format(
                "UI: Save: Done" + ARAP_Parameter.strNEWLINE, new object[0]));

            return ERRORCODE_OK;
        }

        /// <summary>
        /// Sends the login request, then refreshes the server message fields whatever the outcome,
        /// and only afterwards maps the result. User, device and import state change only when the
        /// request reports OK.
        /// </summary>
        private static string UI1_UserLogInWithNetwork(string strMemberEmI, string strMemberPwEnaB64I, string strDeviceNickNameI)
        {
            string strErrorCode = string.Empty;            
            DateTime dtStart = DateTime.Now;

            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format(
                "UI: Log In: Start" + ARAP_Parameter.strNEWLINE, new object[0]));

            string strMemberEmII = strMemberEmI;
            string strMemberPwEnaB64II = strMemberPwEnaB64I;
            string strDeviceNickNameII = strDeviceNickNameI;

            FENVINO_WebClient.FENVINO_User_LogIn clUserLogIn = new FENVINO_WebClient.FENVINO_User_LogIn();

            clUserLogIn.strMemberEm = strMemberEmII;
            clUserLogIn.strMemberPwEnaB64 = strMemberPwEnaB64II;
            clUserLogIn.strDeviceNickName = strDeviceNickNameII;

            strErrorCode = clUserLogIn.FENVINO_SendRequest();
            
            // An error payload from the server fills the message fields used to show the user a
            // localized message, a link and a cooldown.
            if (clUserLogIn.arErrorMsg != null)
            {
                try
                {
                    // Chooses the message text by the configured language code; any code other
                    // than the three listed gets the English text.
                    if (ARAP_UserConfig.strLanguageCode == ARAP_Parameter.LANGUAGE_ZHTW) strServerMsgError = clUserLogIn.arErrorMsg.msg_cht;
                    else if (ARAP_UserConfig.strLanguageCode == ARAP_Parameter.LANGUAGE_ZHCN) strServerMsgError = clUserLogIn.arErrorMsg.msg_chs;
                    else if (ARAP_UserConfig.strLanguageCode == ARAP_Parameter.LANGUAGE_JP) strServerMsgError = clUserLogIn.arErrorMsg.msg_jpn;
                    else strServerMsgError = clUserLogIn.arErrorMsg.msg_eng;

                    strServerMsgLink = clUserLogIn.arErrorMsg.link;
                    int intCoolDownMinute;
                    // A missing or non-integer cooldown becomes 0 minutes.
                    if (!int.TryParse(clUserLogIn.arErrorMsg.cooldown_minute, out intCoolDownMinute))
                        intCoolDownMinute = 0;
                    intServerMsgCoolDownMinute = intCoolDownMinute;
                }
                catch
                {                    
                    strServerMsgError = string.Empty;
                    strServerMsgLink = string.Empty;
                    intServerMsgCoolDownMinute = 0;
                }
            }
            else 
            {
                // Without an error payload, a response error text is only logged, and the message
                // fields are reset so an older message is not shown again.
                if(clUserLogIn.arResponse!=null && !string.IsNullOrEmpty(clUserLogIn.arResponse.error_msg))
                    ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format(
                        "UI: Log In: Error = {0}" + ARAP_Parameter.strNEWLINE, new object[] {clUserLogIn.arResponse.error_msg}));

                strServerMsgError = string.Empty;
                strServerMsgLink = string.Empty;
                intServerMsgCoolDownMinute = 0;
            }

            // Each known request error maps to its UI_ counterpart; any other non-OK code is
            // reported as ParseData.
            if (strErrorCode.Equals(FENVINO_WebClient.FENVINO_User_LogIn.ERRORCODE_Failed_ConnectServer))
                return ERRORCODE_FAILED_NetworkConnection;
            else if (strErrorCode.Equals(FENVINO_WebClient.FENVINO_User_LogIn.ERRORCODE_Failed_LogInRejected))
                return ERRORCODE_FAILED_LogInRejected;
            else if (strErrorCode.Equals(FENVINO_WebClient.FENVINO_User_LogIn.ERRORCODE_Failed_LogInRejected_AccountStatus))
                return ERRORCODE_FAILED_LogInRejected_AccountStatus;
            else if (strErrorCode.Equals(FENVINO_WebClient.FENVINO_User_LogIn.ERRORCODE_Failed_LogInRejectedWithErrorMsg))
                return ERRORCODE_Failed_LogInRejectedWithErrorMsg;            
            else if (strErrorCode.Equals(FENVINO_WebClient.FENVINO_User_LogIn.ERRORCODE_Failed_ServerRejected))
                return ERRORCODE_FAILED_ServerRejected;
            else if (strErrorCode != FENVINO_WebClient.FENVINO_User_LogIn.ERRORCODE_OK)
                return ERRORCODE_FAILED_ParseData;

            // The member id comes from the server result, while the email, encoded password and
            // nickname are stored exactly as the caller passed them.
            strMemberEm = strMemberEmI;
            strMemberId = clUserLogIn.arResult.member_id;
            strMemberPwEnaB64 = strMemberPwEnaB64I;
            strDeviceNickName = strDeviceNickNameI;

            //最後登入資訊
            ARAP_DeviceInfo.strDeviceKey = clUserLogIn.arResult.device_key;
            
            // Records the current machine's identity as the last device that logged in, next to
            // the device key the server returned.
            ARAP_DeviceInfo.strLastWindowsId = ARAP_CurrentDevice.strWindowsId;

            ARAP_DeviceInfo.strLastDeviceName = ARAP_CurrentDevice.strDeviceName;
            ARAP_DeviceInfo.strLastDeviceId = ARAP_CurrentDevice.strDeviceId;

            // Both timestamps are taken in UTC from two separate DateTime.Now calls.
            ARAP_DeviceInfo.dtOneWayClientTime = System.DateTime.Now.ToUniversalTime();
            ARAP_DeviceInfo.dtLastConnectClientTime = System.DateTime.Now.ToUniversalTime();

            ARAP_AppConfig.strCurrentMemberEm = strMemberEmI;

            // An empty previous device key means there is nothing to import, so the state becomes
            // Imported; otherwise it becomes Ready. Login writes nothing to disk, so these fields
            // persist only after a later UI_Save.
            ARAP_Import.strLastDeviceKey = clUserLogIn.arResult.last_device_key;
            if(string.IsNullOrEmpty(ARAP_Import.strLastDeviceKey))
                strImportFromVer3 = USERINFO_VALUE_ImportFromVer3_Imported;
            else
                strImportFromVer3 = USERINFO_VALUE_ImportFromVer3_Ready;


            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format(
                "UI: Log In: Done" + ARAP_Parameter.strNEWLINE, new object[0]));
            

            return ERRORCODE_OK;
        }
        /// <summary>
        /// Sends the logout request with no fields set here. A connection failure and a server
        /// rejection keep their own codes; any other non-OK result becomes ParseData.
        /// </summary>
        private static string UI1_UserLogOutWithNetwork()
        {
            string strErrorCode = string.Empty;            

            FENVINO_WebClient.FENVINO_User_LogOut clUserLogOut = new FENVINO_WebClient.FENVINO_User_LogOut();

            strErrorCode = clUserLogOut.FENVINO_SendRequest();

            if (strErrorCode.Equals(FENVINO_WebClient.FENVINO_User_LogOut.ERRORCODE_Failed_ConnectServer))
                return ERRORCODE_FAILED_NetworkConnection;            
            else if (strErrorCode.Equals(FENVINO_WebClient.FENVINO_User_LogOut.ERRORCODE_Failed_ServerRejected))
                return ERRORCODE_FAILED_ServerRejected;
            else if (strErrorCode != FENVINO_WebClient.FENVINO_User_LogOut.ERRORCODE_OK)
                return ERRORCODE_FAILED_ParseData;

            return ERRORCODE_OK;
        }
        /// <summary>
        /// Applies intMaxOfflineDaysNew only when it is positive and differs from the current
        /// limit. A value of 0 or less leaves the limit unchanged and requests no save.
        /// </summary>
        private static string UI1_UpdateMaxOfflineDays(out bool booNeedSaving)
        {
            booNeedSaving = false;            

            if (intMaxOfflineDays != intMaxOfflineDaysNew && intMaxOfflineDaysNew > 0)
            {
                intMaxOfflineDays = intMaxOfflineDaysNew;
                booNeedSaving = true;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, "UI: Set OfflineLimit = " + intMaxOfflineDays.ToString() + " days" + ARAP_Parameter.strNEWLINE);
            }

            return ERRORCODE_OK;
        }
        /// <summary>
        /// Compares the running countdown with the configured seconds using a 0.1-second tolerance.
        /// For example, a tsCheckUpdate of 3600 s against intCheckUpdateSeconds of 1800 differs by
        /// 1800, so the timer restarts at 1800 s and a save is requested.
        /// </summary>
        private static string UI1_UpdateNextCkeckInterval(out bool booNeedSaving)
        {
            booNeedSaving = false;

            if ((Math.Abs(ARAP_Timer.tsCheckUpdate.TotalSeconds - ARAP_Timer.intCheckUpdateSeconds) > 0.1) 
                && ARAP_Timer.intCheckUpdateSeconds > 0)
            {
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, "UI: Set CountDown = " + ARAP_Timer.intCheckUpdateSeconds.ToString() +
                    " seconds. Restarting TimerCU." + ARAP_Parameter.strNEWLINE);

                // The timer is stopped, its interval replaced and then started again, so the
                // countdown begins anew from the new interval.
                ARAP_Timer.dTimerCheckUpdate.DT_Stop();
                ARAP_Timer.tsCheckUpdate = new TimeSpan(0, 0, ARAP_Timer.intCheckUpdateSeconds);
                ARAP_Timer.dTimerCheckUpdate.DT_Start(ARAP_Timer.tsCheckUpdate);
                booNeedSaving = true;
            }

            return ERRORCODE_OK;
        }
        #endregion
    }
    #endregion
}
