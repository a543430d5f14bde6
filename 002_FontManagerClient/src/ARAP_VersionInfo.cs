using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using FontManagerClient.FENVINO_WebClient;

namespace FontManagerClient
{
    /// <summary>
    /// Versions of the app and the updater on this machine, the versions the server offers
    /// (api/update/info) and the server's notice with its cool-down. Every method returns one of
    /// the codes below.
    /// </summary>
    public class ARAP_VersionInfo
    {
        /// <summary>
        /// Callers compare the returned string with these fields, so the text of each code is what
        /// matters. The numbers do not follow field order: VI_4 comes after VI_6.
        /// </summary>
        public static readonly string ERRORCODE_OK = "VI_0";
        public static readonly string ERRORCODE_FAILED_FileNotFound = "VI_1";
        public static readonly string ERRORCODE_FAILED_ReadFile = "VI_2";
        public static readonly string ERRORCODE_FAILED_NetworkConnection = "VI_5";
        public static readonly string ERRORCODE_FAILED_ParseData = "VI_6";
        public static readonly string ERRORCODE_FAILED_WriteFile = "VI_4";
        public static readonly string ERRORCODE_FAILED_ServerRejected = "VI_10";
        public static readonly string ERRORCODE_FAILED_LogOutNow = "VI_12";

        // Argument names the updater reads from its command line (language=..., client=...).
        public static readonly string IPC_PARAM_ClientApVer = "client";
        public static readonly string IPC_PARAM_Language = "language";

        public static string strAppFileVersion = "0.0.0.0";
        public static string strAppProductVersion = "0.0.0.0";
        public static int intAppFileVersion = 0;
        /// <summary>
        /// VI_CheckUpdate fills this from the server's app_version. It stays 0 until a check gets
        /// that far.
        /// </summary>
        public static int intAppFileVersionNew = 0;

        public static string strUpdaterVersion = "0.0.0.0";
        public static int intUpdaterVersion = 0;
        public static int intUpdaterVersionNew = 0;

        public static string strReleaseNote = string.Empty;

        public static string strServerMsgError = string.Empty;
        public static string strServerMsgLink = string.Empty;
        public static int intServerMsgCoolDownMinute = 0;
        public static DateTime dtServerMsgCoolDownStart = DateTime.MinValue;

        /// <summary>
        /// Reads the file and product version of this program's own file.
        /// </summary>
        public static string VI_GetAppVersion()
        {
            try
            {
                FileVersionInfo fviApp = FileVersionInfo.GetVersionInfo(typeof(ARAP_VersionInfo).Assembly.Location);
                // The fields are set one by one. If a later step throws, the fields already
                // assigned keep their new values and the method still returns ReadFile.
                strAppFileVersion = fviApp.FileVersion;
                strAppProductVersion = fviApp.ProductVersion;
                // Only the file version becomes a number. The product version is kept as text
                // only.
                intAppFileVersion = ARAP_Math.MA_VersionStringToInt(strAppFileVersion);
            }
            catch (Exception ex)
            {
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format("VI: App version: Failed. Msg={0}\r\n", ex.Message));
                return ERRORCODE_FAILED_ReadFile;
            }
            return ERRORCODE_OK;
        }

        /// <summary>
        /// Reads the file version of the updater beside the app. A missing updater is an error the
        /// caller treats as version 0.
        /// </summary>
        public static string VI_GetUpdaterVersion()
        {
            string strUpdaterFilePath = ARAP_Path.strAppDirPathN + @"\" + ARAP_Path.strUpdaterFileName;
            // A missing file returns before any field is touched. strUpdaterVersion and
            // intUpdaterVersion keep what they held: the defaults on the first call, or the old
            // updater's values after an earlier read.
            if (!File.Exists(strUpdaterFilePath))
            {
                return ERRORCODE_FAILED_FileNotFound;
            }
            try
            {
                strUpdaterVersion = FileVersionInfo.GetVersionInfo(strUpdaterFilePath).FileVersion;
                intUpdaterVersion = ARAP_Math.MA_VersionStringToInt(strUpdaterVersion);
            }
            catch (Exception ex)
            {
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format("VI: Updater version: Failed. Msg={0}\r\n", ex.Message));
                return ERRORCODE_FAILED_ReadFile;
            }
            return ERRORCODE_OK;
        }

        /// <summary>
        /// Asks api/update/info for the versions on the server. The app and updater versions,
        /// release note, list versions, offline limit, check interval and the server's notice are
        /// taken from the reply; the callers compare them with the local ones.
        /// </summary>
        public static string VI_CheckUpdate()
        {
            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, "VI: Check update: Start\r\n");

            FENVINO_Update_Info clUpdateInfo = new FENVINO_Update_Info();
            string strErrorCode = clUpdateInfo.FENVINO_SendRequest();

            // This runs before the result is checked, so every reply replaces or clears the
            // notice, failed replies included.
            VI1_SetServerMsg(clUpdateInfo.arErrorMsg);

            // These three codes mean the server could not be reached or could not serve the
            // request. Callers see all three as one network failure.
            if (strErrorCode == FENVINO_Update_Info.ERRORCODE_Failed_ConnectServer ||
                strErrorCode == FENVINO_Update_Info.ERRORCODE_Failed_Server500 ||
                strErrorCode == FENVINO_Update_Info.ERRORCODE_Failed_ServerDatabaseUnavailable)
            {
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format("VI: Check update: Failed. Connection. Err={0}\r\n", strErrorCode));
                return ERRORCODE_FAILED_NetworkConnection;
            }
            // LogOutNow has its own code so callers can tell it apart from a plain rejection.
            if (strErrorCode == FENVINO_Update_Info.ERRORCODE_Failed_LogOutNow)
            {
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI, string.Format("VI: Check update: Log out now. Err={0}\r\n", strErrorCode));
                return ERRORCODE_FAILED_LogOutNow;
            }
            if (strErrorCode == FENVINO_Update_Info.ERRORCODE_Failed_ServerRejected)
            {
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format("VI: Check update: Failed. Server rejected. Err={0}\r\n", strErrorCode));
                return ERRORCODE_FAILED_ServerRejected;
            }
            // Any other non-OK code from the request is reported as a parse failure.
            if (strErrorCode != FENVINO_Update_Info.ERRORCODE_OK)
            {
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format("VI: Check update: Failed. Parse. Err={0}\r\n", strErrorCode));
                return ERRORCODE_FAILED_ParseData;
            }

            try
            {
                // A null arResponse throws here and is reported as ParseData. Fields assigned
                // before the throw stay updated.
                FENVINO_Update_Info.AR_ApiResponse arResponse = clUpdateInfo.arResponse;
                // The versions become integers so callers can compare them with intAppFileVersion
                // and intUpdaterVersion.
                intAppFileVersionNew = ARAP_Math.MA_VersionStringToInt(arResponse.app_version);
                intUpdaterVersionNew = ARAP_Math.MA_VersionStringToInt(arResponse.updater_version);
                strReleaseNote = arResponse.release_note ?? string.Empty;

                // The list versions are stored as text, with no check or conversion.
                ARAP_DataPack.strDataPackVersionNew = arResponse.datapack_version;
                ARAP_OrderList.strOrderListVersionNew = arResponse.order_list_version;
                ARAP_NewsList.strNewsListVersionNew = arResponse.news_list_version;

                int intValue;
                // An offline_days value that does not parse keeps the previous limit. Zero and
                // negative numbers are taken as given.
                if (int.TryParse(arResponse.offline_days, out intValue))
                {
                    ARAP_UserInfo.intMaxOfflineDaysNew = intValue;
                }
                // The check interval changes only for a positive whole number, e.g. "300". Values
                // like "0", "-5" or "abc" keep the current interval.
                if (int.TryParse(arResponse.update_seconds, out intValue) && intValue > 0)
                {
                    ARAP_Timer.intCheckUpdateSeconds = intValue;
                }
            }
            catch (Exception ex)
            {
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format("VI: Check update: Failed. Parse data. Msg={0}\r\n", ex.Message));
                return ERRORCODE_FAILED_ParseData;
            }

            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, "VI: Check update: Done\r\n");
            return ERRORCODE_OK;
        }

        /// <summary>
        /// The notice in the user's language (English for any other), its link and cool-down; a
        /// reply without one clears them.
        /// </summary>
        private static void VI1_SetServerMsg(FENVINO_Update_Info.AR_ApiErrorMsg arErrorMsg)
        {
            if (arErrorMsg == null)
            {
                strServerMsgError = string.Empty;
                strServerMsgLink = string.Empty;
                intServerMsgCoolDownMinute = 0;
                return;
            }
            // Each language reads its own field with no fallback, so a missing translation leaves
            // strServerMsgError null instead of using the English text.
            if (ARAP_UserConfig.strLanguageCode == ARAP_Parameter.LANGUAGE_ZHTW) strServerMsgError = arErrorMsg.msg_cht;
            else if (ARAP_UserConfig.strLanguageCode == ARAP_Parameter.LANGUAGE_ZHCN) strServerMsgError = arErrorMsg.msg_chs;
            else if (ARAP_UserConfig.strLanguageCode == ARAP_Parameter.LANGUAGE_JP) strServerMsgError = arErrorMsg.msg_jpn;
            else strServerMsgError = arErrorMsg.msg_eng;
            strServerMsgLink = arErrorMsg.link;
            int intCoolDownMinute;
            // A missing or non-numeric cooldown_minute counts as 0. dtServerMsgCoolDownStart is
            // not touched here.
            if (!int.TryParse(arErrorMsg.cooldown_minute, out intCoolDownMinute))
                intCoolDownMinute = 0;
            intServerMsgCoolDownMinute = intCoolDownMinute;
        }

        /// <summary>
        /// Only a failed connection counts as a network error. Every other failure is ParseData,
        /// including an OK reply with an empty address. strUrl stays empty unless OK is returned.
        /// </summary>
        public static string VI_GetUpdaterUrl(out string strUrl)
        {
            strUrl = string.Empty;
            FENVINO_GetUpdater clGetUpdater = new FENVINO_GetUpdater();
            string strErrorCode = clGetUpdater.FENVINO_SendRequest();
            if (strErrorCode == FENVINO_GetUpdater.ERRORCODE_Failed_ConnectServer)
            {
                return ERRORCODE_FAILED_NetworkConnection;
            }
            if (strErrorCode != FENVINO_GetUpdater.ERRORCODE_OK || string.IsNullOrEmpty(clGetUpdater.arResponse.address))
            {
                return ERRORCODE_FAILED_ParseData;
            }
            strUrl = clGetUpdater.arResponse.address;
            return ERRORCODE_OK;
        }

        /// <summary>
        /// Same rules as VI_GetUpdaterUrl, applied to the installer address.
        /// </summary>
        public static string VI_GetInstallerUrl(out string strUrl)
        {
            strUrl = string.Empty;
            FENVINO_GetInstaller clGetInstaller = new FENVINO_GetInstaller();
            string strErrorCode = clGetInstaller.FENVINO_SendRequest();
            if (strErrorCode == FENVINO_GetInstaller.ERRORCODE_Failed_ConnectServer)
            {
                return ERRORCODE_FAILED_NetworkConnection;
            }
            if (strErrorCode != FENVINO_GetInstaller.ERRORCODE_OK || string.IsNullOrEmpty(clGetInstaller.arResponse.address))
            {
                return ERRORCODE_FAILED_ParseData;
            }
            strUrl = clGetInstaller.arResponse.address;
            return ERRORCODE_OK;
        }

        /// <summary>
        /// Unpacks the downloaded updater zip over the files beside the app, removes the zip and
        /// reads the new updater's version.
        /// </summary>
        public static string VI_ChangeUpdater()
        {
            string strZipFilePath = ARAP_Path.strAppDirPathN + @"\" + ARAP_Path.strUpdaterZipFileName;
            try
            {
                using (ZipArchive zaUpdater = ZipFile.OpenRead(strZipFilePath))
                {
                    foreach (ZipArchiveEntry zaeItem in zaUpdater.Entries)
                    {
                        // Entries with an empty Name are folder entries and are skipped.
                        if (string.IsNullOrEmpty(zaeItem.Name))
                        {
                            continue;
                        }
                        // Only the file name is used, so folders inside the zip are flattened into
                        // the app folder and a later entry with the same name overwrites an
                        // earlier one. Existing files are replaced.
                        zaeItem.ExtractToFile(ARAP_Path.strAppDirPathN + @"\" + zaeItem.Name, true);
                    }
                }
                // The zip is deleted only after every entry has been extracted. If extraction
                // fails partway, the zip stays and files already written are not rolled back.
                File.Delete(strZipFilePath);
            }
            catch (Exception ex)
            {
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format("VI: Change updater: Failed. Msg={0}\r\n", ex.Message));
                return ERRORCODE_FAILED_WriteFile;
            }
            // The result of the unpack is not returned by itself: a zip without the updater file
            // gives FileNotFound here.
            return VI_GetUpdaterVersion();
        }
    }
}
