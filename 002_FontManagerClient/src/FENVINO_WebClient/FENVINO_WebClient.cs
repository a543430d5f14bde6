/*
 * Two classes each send a logged-in member's identity and device details to a server endpoint as a
 * form string, turn the JSON reply into an XML tree, and check its error_code. Each public Start
 * method runs its steps in a fixed order: connect, then parse, and for the update check a final
 * store step. It stops at the first negative code and returns it, or returns 0 when every step
 * succeeds. The update check copies the reported versions, offline-day limit and check interval
 * into static fields of other classes, while the logout class only checks the reply. Both read
 * their request values from shared static state (user info, current device, version info, user
 * config), which must be filled before Start is called.
 */
using System.Collections.Generic;
using System;
using System.Runtime;
using System.Xml;
using System.Security.Cryptography;
using System.Web;

namespace FontManagerClient.FENVINO_WebClient
{
    // CheckUpdate
    public class FENVINO_CheckUpdate
    {
        // Const
        public static readonly string API_ADDR = @"api/update/info";

        /// <summary>
        /// Success is 0 and every failure is negative, so Start tests each step with "&lt; 0"
        /// rather than against particular codes. Codes -7 and -8 are declared only in this class
        /// and not in the logout class.
        /// </summary>
        public static readonly int ERRORCODE_OK = 0;

        public static readonly int ERRORCODE_Failed_ConnectServer = -1;     // 伺服器連線失敗
        public static readonly int ERRORCODE_Failed_JsonToXml = -2;  // JsonTree 轉 XmlTree 失敗
        public static readonly int ERRORCODE_Failed_GetResult = -3;  // 讀取 XmlTree 結果欄位失敗
        public static readonly int ERRORCODE_Failed_Decrypt = -4;           // 解密失敗
        public static readonly int ERRORCODE_Failed_ParseData = -5;         // 解析資料失敗
        public static readonly int ERRORCODE_Failed_ServerRejected = -6; // 連線成功，但伺服器拒絕 
        public static readonly int ERRORCODE_Failed_Server500 = -7; // 響應：500（內部伺服器錯誤）
        public static readonly int ERRORCODE_Failed_ServerDatabaseUnavailable = -8;        // 連線成功，但伺服器資料庫無法使用

        // Request names
        private static readonly string API_REQUEST_NAME_ClientDate = "client_date";
        /// <summary>
        /// These are the keys of the form body. The order in which they are joined is set by the
        /// string built in the connect method, not by the order declared here.
        /// </summary>
        private static readonly string API_REQUEST_NAME_MemberId = "member_id";
        private static readonly string API_REQUEST_NAME_MemberPwEnaB64 = "member_pw";
        private static readonly string API_REQUEST_NAME_DeviceId = "device_id";
        private static readonly string API_REQUEST_NAME_DeviceOs = "device_os";
        private static readonly string API_REQUEST_NAME_DeviceOsVersion = "os_version";
        private static readonly string API_REQUEST_NAME_LanguageCode = "language_code";
        private static readonly string API_REQUEST_NAME_ClientApVer = "client_ap_ver";

        // Response names
        private static readonly string API_RESPONSE_NAME_ErrorCode = "error_code";
        /// <summary>
        /// These are child element names read under the root node of the converted reply. Every one
        /// except updater_version must be present, or parsing returns -3.
        /// </summary>
        private static readonly string API_RESPONSE_NAME_ErrorMsg = "error_msg";
        private static readonly string API_RESPONSE_NAME_AppVersion = "app_version";
        private static readonly string API_RESPONSE_NAME_UpdaterVersion = "updater_version";
        private static readonly string API_RESPONSE_NAME_ReleaseNote = "release_note";
        private static readonly string API_RESPONSE_NAME_OrderListVersion = "order_list_version";
        private static readonly string API_RESPONSE_NAME_FontListVersion = "font_list_version";
        private static readonly string API_RESPONSE_NAME_GroupListVersion = "group_list_version";
        private static readonly string API_RESPONSE_NAME_NewsListVersion = "news_list_version";
        private static readonly string API_RESPONSE_NAME_SearchLayoutVersion = "search_layout_version";
        private static readonly string API_RESPONSE_NAME_MaxOfflineDays = "offline_days";
        private static readonly string API_RESPONSE_NAME_CheckUpdateInterval = "update_seconds";

        // Response values
        private static readonly string API_RESPONSE_VALUE_SafeErrorCode = "0";
        /// <summary>
        /// Both values are compared as text against error_code. "180" is tested before the general
        /// not-"0" test, so it gives -8 instead of -6.
        /// </summary>
        private static readonly string API_RESPONSE_VALUE_DatabaseUnavailableErrorCode = "180";

        /// <summary>
        /// Each step runs only after the previous one returned 0. For example, a 500 status makes
        /// connect return -7, which is logged and returned without parsing. A reply with error_code
        /// "5" passes connect, but parse returns -6, so the store step never runs and the stored
        /// versions keep their earlier values.
        /// </summary>
        public int FENVINO_CheckUpdate_Start()
        {
            int iErrCode = 0;

            string strJsonResponse = string.Empty;
            string strAppVersionNew = string.Empty;
            string strUpdaterVersionNew = string.Empty;
            string strReleaseNoteNew = string.Empty;
            string strOrderListVersionNew = string.Empty;
            string strFontListVersionNew = string.Empty;
            string strGroupListVersionNew = string.Empty;
            string strNewsListVersionNew = string.Empty;
            string strMaxOfflineDaysNew = string.Empty;
            string strCheckUpdateIntervalNew = string.Empty;

            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, "WEB: GetCU: Start\r\n");

            // The reply text exists only as this out value, and it is the sole input to the parse
            // step.
            iErrCode = FENVINO1_CheckUpdate_ConnectServer(out strJsonResponse);

            if (iErrCode < 0)
            {
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, "WEB: GetCU: ErrCode = " + iErrCode.ToString() + "\r\n");
                return iErrCode;
            }

            // Parse hands back nine strings through out parameters. They are passed on only when
            // it returns a non-negative code.
            iErrCode = FENVINO1_CheckUpdate_ParseResponse(out strAppVersionNew, out strUpdaterVersionNew, out strReleaseNoteNew, out strOrderListVersionNew, out strFontListVersionNew, out strGroupListVersionNew, out strNewsListVersionNew, out strMaxOfflineDaysNew, out strCheckUpdateIntervalNew, strJsonResponse);

            if (iErrCode < 0)
            {
                return iErrCode;
            }

            // The store step writes shared static fields, so it is reached only when both the
            // connect and parse steps returned 0.
            iErrCode = FENVINO1_CheckUpdate_UpdateData(strAppVersionNew, strUpdaterVersionNew, strReleaseNoteNew, strOrderListVersionNew, strFontListVersionNew, strGroupListVersionNew, strNewsListVersionNew, strMaxOfflineDaysNew,strCheckUpdateIntervalNew);

            if (iErrCode < 0)
            {
                return iErrCode;
            }

            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, "WEB: GetCU: Done\r\n");
            return ERRORCODE_OK;
        }

        /// <summary>
        /// Builds "name=value" pairs joined with '&amp;' from the static user, device, version and
        /// config values, and posts them to API_ADDR. It returns -7 for a server 500, -1 for any
        /// other failure, or 0.
        /// </summary>
        private int FENVINO1_CheckUpdate_ConnectServer(out string strJsonResponse)
        {
            strJsonResponse = string.Empty;

            //------------------
            // 會員 Post 資料 : 設定時間
            //------------------
            string strMemberId = ARAP_UserInfo.strMemberId;
            string strMemberPwEnaB64 = ARAP_UserInfo.strMemberPwEnaB64;
            string strDeviceId = ARAP_CurrentDevice.strDeviceId;
            string strClientDate;
            string strClientAppVer;
            string strDeviceOs;
            string strDeviceOsVersion;
            string strLanguageCode;
            string strPostData;
            DateTime now = DateTime.Now;
            // The time is converted to UTC before formatting. The format gives 14 digits, year
            // first, with a 24-hour hour field.
            now = now.ToUniversalTime();
            strClientDate = now.ToString("yyyyMMddHHmmss");    // 傳送現在時間
            strClientAppVer = ARAP_VersionInfo.strAppVersion;
            strDeviceOs = ARAP_CurrentDevice.strDeviceOs;
            strDeviceOsVersion = ARAP_CurrentDevice.strDeviceOsVersion;
            strLanguageCode = ARAP_UserConfig.strLanguageCode;
            // The field order is member id, password, device id, date, app version, OS, OS
            // version, then language code. The logout request uses a different order and fewer
            // fields.
            strPostData = FENVINO_CheckUpdate.API_REQUEST_NAME_MemberId + "=" + strMemberId + "&"
            + FENVINO_CheckUpdate.API_REQUEST_NAME_MemberPwEnaB64 + "=" + strMemberPwEnaB64 + "&"
            + FENVINO_CheckUpdate.API_REQUEST_NAME_DeviceId + "=" + strDeviceId + "&"
            + FENVINO_CheckUpdate.API_REQUEST_NAME_ClientDate + "=" + strClientDate + "&"
            + FENVINO_CheckUpdate.API_REQUEST_NAME_ClientApVer + "=" + strClientAppVer + "&"
            + FENVINO_CheckUpdate.API_REQUEST_NAME_DeviceOs + "=" + strDeviceOs + "&"
            + FENVINO_CheckUpdate.API_REQUEST_NAME_DeviceOsVersion + "=" + strDeviceOsVersion + "&"
            + FENVINO_CheckUpdate.API_REQUEST_NAME_LanguageCode + "=" + strLanguageCode;


            //------------------
            // 連線伺服器 : Post JSON 格式
            //------------------
            ARAP_WebApi cWebApi = new ARAP_WebApi();

            // WA_WebApiPost reports its outcome as a string, which is compared with the string
            // constants on ARAP_WebApi rather than with this class's int codes.
            string strResult = cWebApi.WA_WebApiPost(out strJsonResponse, API_ADDR, strPostData);

            // A 500 status is checked first so it gets its own code, -7. Any other non-OK status,
            // or an OK status with a null or empty body, becomes -1.
            if (strResult == ARAP_WebApi.ERRORCODE_FAILED_Server500)
            {
                return ERRORCODE_Failed_Server500;
            }
            else if (strResult != ARAP_WebApi.ERRORCODE_OK || string.IsNullOrEmpty(strJsonResponse))
            {
                return ERRORCODE_Failed_ConnectServer;
            }
            else
            {
                return ERRORCODE_OK;
            }
        }

        /// <summary>
        /// Converts the reply, reads the required fields and the optional updater version, then
        /// judges error_code. Every out value starts as empty so all of them are assigned on every
        /// return path.
        /// </summary>
        private int FENVINO1_CheckUpdate_ParseResponse(out string strAppVersionNew, out string strUpdaterVersionNew, out string strReleaseNoteNew, out string strOrderListVersionNew, out string strFontListVersionNew, out string strGroupListVersionNew, out string strNewsListVersionNew, out string strMaxOfflineDaysNew, out string strCheckUpdateIntervalNew, string strJsonResponse)
        {
            strAppVersionNew = string.Empty;
            strUpdaterVersionNew = string.Empty;
            strReleaseNoteNew = string.Empty;
            strOrderListVersionNew = string.Empty;
            strFontListVersionNew = string.Empty;
            strGroupListVersionNew = string.Empty;
            strNewsListVersionNew = string.Empty;
            strMaxOfflineDaysNew = string.Empty;
            strCheckUpdateIntervalNew = string.Empty;

            // A null document, or one with no child nodes, means the JSON could not be turned into
            // XML. All later reads go through ChildNodes[0], the first node of the tree.
            XmlDocument xmlDoc = ARAP_Json.JS_JsonStrToXmlTree(strJsonResponse);
            if (xmlDoc == null || xmlDoc.ChildNodes.Count == 0)
            {
                return ERRORCODE_Failed_JsonToXml;
            }

            string strErrorCode = string.Empty;
            string strErrorMsg = string.Empty;
            try
            {
                // SelectSingleNode returns null for a missing element, and reading InnerText on
                // null throws. The catch therefore turns any missing required field into -3, and
                // values already read before the failure are simply not used by the caller.
                strErrorCode = xmlDoc.ChildNodes[0].SelectSingleNode(FENVINO_CheckUpdate.API_RESPONSE_NAME_ErrorCode).InnerText;
                strErrorMsg = xmlDoc.ChildNodes[0].SelectSingleNode(FENVINO_CheckUpdate.API_RESPONSE_NAME_ErrorMsg).InnerText;
                strAppVersionNew = xmlDoc.ChildNodes[0].SelectSingleNode(FENVINO_CheckUpdate.API_RESPONSE_NAME_AppVersion).InnerText;
                strReleaseNoteNew = xmlDoc.ChildNodes[0].SelectSingleNode(FENVINO_CheckUpdate.API_RESPONSE_NAME_ReleaseNote).InnerText;
                strOrderListVersionNew = xmlDoc.ChildNodes[0].SelectSingleNode(FENVINO_CheckUpdate.API_RESPONSE_NAME_OrderListVersion).InnerText;
            
                strFontListVersionNew = xmlDoc.ChildNodes[0].SelectSingleNode(FENVINO_CheckUpdate.API_RESPONSE_NAME_FontListVersion).InnerText;
                strGroupListVersionNew = xmlDoc.ChildNodes[0].SelectSingleNode(FENVINO_CheckUpdate.API_RESPONSE_NAME_GroupListVersion).InnerText;
                strNewsListVersionNew = xmlDoc.ChildNodes[0].SelectSingleNode(FENVINO_CheckUpdate.API_RESPONSE_NAME_NewsListVersion).InnerText;
                strMaxOfflineDaysNew = xmlDoc.ChildNodes[0].SelectSingleNode(FENVINO_CheckUpdate.API_RESPONSE_NAME_MaxOfflineDays).InnerText;
                strCheckUpdateIntervalNew = xmlDoc.ChildNodes[0].SelectSingleNode(FENVINO_CheckUpdate.API_RESPONSE_NAME_CheckUpdateInterval).InnerText;
            }
            catch
            {
                return ERRORCODE_Failed_GetResult;
            }

            try
            {
                strUpdaterVersionNew = xmlDoc.ChildNodes[0].SelectSingleNode(FENVINO_CheckUpdate.API_RESPONSE_NAME_UpdaterVersion).InnerText;
            }
            catch
            {
                strUpdaterVersionNew = "0.0.0.0";
            }

            // error_code is judged only after all fields are read. A rejected reply that also
            // lacks a required field therefore reports -3, not -6 or -8.
            if (strErrorCode.Equals(FENVINO_CheckUpdate.API_RESPONSE_VALUE_DatabaseUnavailableErrorCode) == true)
            {
                //連線失敗
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI, string.Format("WEB: Server ErrorCode {0}\r\n", strErrorCode));
                return ERRORCODE_Failed_ServerDatabaseUnavailable;
            }

            if (strErrorCode.Equals(FENVINO_CheckUpdate.API_RESPONSE_VALUE_SafeErrorCode) == false)
            {
                //連線失敗
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI, string.Format("WEB: Server ErrorCode {0}\r\n", strErrorCode));
                return ERRORCODE_Failed_ServerRejected;
            }


            return ERRORCODE_OK;
        }


        /// <summary>
        /// Writes the parsed values into static fields of other classes, where later code reads
        /// them.
        /// </summary>
        private int FENVINO1_CheckUpdate_UpdateData(string strAppVersionNew, string strUpdaterVersionNew, string strReleaseNoteNew, string strOrderListVersionNew, string strFontListVersionNew, string strGroupListVersionNew, string strNewsListVersionNew, string strMaxOfflineDaysNew, string strCheckUpdateIntervalNew)
        {
            // 更新 : AppVersionNew , ReleaseNote
            ARAP_VersionInfo.intAppVersionNew = ARAP_Math.MA_VersionStringToInt(strAppVersionNew);
            ARAP_VersionInfo.intUpdaterVersionNew = ARAP_Math.MA_VersionStringToInt(strUpdaterVersionNew);
            ARAP_VersionInfo.strReleaseNote = strReleaseNoteNew;
             
            // List : strOrderListVersion , strFontListVersion , strGroupListVersion
            int.TryParse(strOrderListVersionNew, out ARAP_OrderList.intOrderListVersionNew);
            int.TryParse(strFontListVersionNew, out ARAP_FontList.intFontListVersionNew);
            int.TryParse(strGroupListVersionNew, out ARAP_GroupList.intGroupListVersionNew);
            int.TryParse(strNewsListVersionNew, out ARAP_NewsList.intNewsListVersionNew);
            int.TryParse(strMaxOfflineDaysNew, out ARAP_UserInfo.intMaxOfflineDaysNew);
            int.TryParse(strCheckUpdateIntervalNew, out ARAP_Timer.intCheckUpdateInterval_New);
            // Every path through this method returns 0, so the caller's negative check cannot stop
            // at this step.
            return ERRORCODE_OK;
        }


    }



    // UserLogOut
    public class FENVINO_UserLogOut
    {
        // Const
        private static readonly string API_ADDR = @"api/logout/info";

        /// <summary>
        /// The codes match the update-check class from 0 to -6. There is no 500 code here, so a 500
        /// status from the server gives -1 in this class.
        /// </summary>
        public static readonly int ERRORCODE_OK = 0;

        public static readonly int ERRORCODE_Failed_ConnectServer = -1;         // 伺服器連線失敗
        public static readonly int ERRORCODE_Failed_JsonToXml = -2;             // JsonTree 轉 XmlTree 失敗
        public static readonly int ERRORCODE_Failed_GetResult = -3;             // 讀取 XmlTree 結果欄位失敗
        public static readonly int ERRORCODE_Failed_Decrypt = -4;               // 解密失敗
        public static readonly int ERRORCODE_Failed_ParseData = -5;             // 解析資料失敗
        public static readonly int ERRORCODE_Failed_ServerRejected = -6;        // 連線成功，但伺服器拒絕

        // Request names
        private static readonly string API_REQUEST_NAME_ClientDate = "client_date";
        /// <summary>
        /// The logout request sends only identity, date and app version, without the OS or language
        /// fields the update check includes.
        /// </summary>
        private static readonly string API_REQUEST_NAME_MemberId = "member_id";
        private static readonly string API_REQUEST_NAME_MemberPwEnaB64 = "member_pw";
        private static readonly string API_REQUEST_NAME_DeviceId = "device_id";
        private static readonly string API_REQUEST_NAME_ClientApVer = "client_ap_ver";

        // Response names
        private static readonly string API_RESPONSE_NAME_ErrorCode = "error_code";
        private static readonly string API_RESPONSE_NAME_ErrorMsg = "error_msg";
        /// <summary>
        /// result is read as a required field alongside error_code and error_msg, so a reply
        /// without it gives -3.
        /// </summary>
        private static readonly string API_RESPONSE_NAME_Result = "result";

        // Response values
        private static readonly string API_RESPONSE_VALUE_SafeErrorCode = "0";

        /// <summary>
        /// Runs connect, then parse, and returns the first negative code or 0. It writes no shared
        /// fields; its effects are the request itself and one log line.
        /// </summary>
        public int FENVINO_UserLogOut_Start()
        {
            int iErrCode = 0;

            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, "WEB: LogOut\r\n");

            string strJsonResponse = string.Empty;
            iErrCode = FENVINO1_UserLogOut_ConnectServer(out strJsonResponse);

            if (iErrCode < 0)
            {
                return iErrCode;
            }


            string strResult = string.Empty;
            iErrCode = FENVINO1_UserLogOut_ParseResponse(out strResult, strJsonResponse);

            if (iErrCode < 0)
            {
                return iErrCode;
            }

            return ERRORCODE_OK;
        }


        /// <summary>
        /// Builds the logout form string from the static user, device and version values and posts
        /// it to API_ADDR. It returns -1 on any failure and 0 otherwise.
        /// </summary>
        private int FENVINO1_UserLogOut_ConnectServer(out string strJsonResponse)
        {
            strJsonResponse = string.Empty;

            //------------------
            // 會員 Post 資料 : 設定時間
            //------------------
            string strMemberId = ARAP_UserInfo.strMemberId;
            string strMemberPwEnaB64 = ARAP_UserInfo.strMemberPwEnaB64;
            string strDeviceId = ARAP_CurrentDevice.strDeviceId;

            string strClientDate;
            string strClientAppVer;
            string strPostData;
            DateTime now = DateTime.Now;
            now = now.ToUniversalTime();
            // The time is taken in UTC and uses the same 14-digit format as the update-check
            // request.
            strClientDate = now.ToString("yyyyMMddHHmmss");    // 傳送現在時間
            strClientAppVer = ARAP_VersionInfo.strAppVersion;
            // Here the date comes first, followed by member id, password, device id and app
            // version.
            strPostData = FENVINO_UserLogOut.API_REQUEST_NAME_ClientDate + "=" + strClientDate +
                          "&" + FENVINO_UserLogOut.API_REQUEST_NAME_MemberId + "=" + strMemberId +
                          "&" + FENVINO_UserLogOut.API_REQUEST_NAME_MemberPwEnaB64 + "=" + strMemberPwEnaB64 +
                          "&" + FENVINO_UserLogOut.API_REQUEST_NAME_DeviceId + "=" + strDeviceId +
                          "&" + FENVINO_UserLogOut.API_REQUEST_NAME_ClientApVer + "=" + strClientAppVer;


            //------------------
            // 連線伺服器 : Post JSON 格式
            //------------------
            ARAP_WebApi cWebApi = new ARAP_WebApi();

            // Unlike the update check, every non-OK status, including a 500, and any empty body
            // both map to -1.
            if (cWebApi.WA_WebApiPost(out strJsonResponse, API_ADDR, strPostData) != ARAP_WebApi.ERRORCODE_OK || string.IsNullOrEmpty(strJsonResponse))
            {
                return ERRORCODE_Failed_ConnectServer;
            }
            else
            {
                return ERRORCODE_OK;
            }
        }

        /// <summary>
        /// Converts the reply, reads its three required fields and then checks error_code.
        /// strResult is cleared first so it is assigned on every return path.
        /// </summary>
        private int FENVINO1_UserLogOut_ParseResponse(out string strResult, string strJsonResponse)
        {
            strResult = string.Empty;

            // A null document, or one with no child nodes, gives -2 before any field is read.
            XmlDocument xmlDoc = ARAP_Json.JS_JsonStrToXmlTree(strJsonResponse);
            if (xmlDoc == null || xmlDoc.ChildNodes.Count == 0)
            {
                return ERRORCODE_Failed_JsonToXml;
            }

            string strErrorCode = string.Empty;
            string strErrorMsg = string.Empty;
            try
            {
                // A missing element leaves SelectSingleNode returning null, so reading InnerText
                // throws and the catch returns -3.
                strErrorCode = xmlDoc.ChildNodes[0].SelectSingleNode(API_RESPONSE_NAME_ErrorCode).InnerText;
                strErrorMsg = xmlDoc.ChildNodes[0].SelectSingleNode(API_RESPONSE_NAME_ErrorMsg).InnerText;
                strResult = xmlDoc.ChildNodes[0].SelectSingleNode(API_RESPONSE_NAME_Result).InnerText;
            }
            catch
            {
                return ERRORCODE_Failed_GetResult;
            }

            // Any error_code other than "0", including "180", gives -6 here because this class has
            // no separate database-unavailable case.
            if (strErrorCode.Equals(API_RESPONSE_VALUE_SafeErrorCode) == false)
            {
                //連線失敗
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI, string.Format("WEB: Server ErrorCode {0}\r\n", strErrorCode));
                return ERRORCODE_Failed_ServerRejected;
            }
            return ERRORCODE_OK;
        }

    }

}
