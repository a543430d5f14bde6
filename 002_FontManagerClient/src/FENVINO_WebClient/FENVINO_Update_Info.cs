/*
 * Asks the server for update and version information: posts the member's credentials, device id,
 * OS, OS version, language code, a UTC timestamp and the app version, then checks the JSON reply
 * and deserializes it into arResponse. FENVINO_SendRequest runs the connect step and then the
 * parse step, stopping on the first Web_CU_ code other than ERRORCODE_OK. When both succeed, it
 * decodes the optional error_msg field, which itself holds JSON text, into arErrorMsg. Data passes
 * between the steps through strResponse, strContentType and arResponse, and every version field in
 * the reply is kept as a string.
 */
using System;

namespace FontManagerClient.FENVINO_WebClient
{
    public class FENVINO_Update_Info
    {
        public static readonly string API_ADDR = "api/update/info";

        /// <summary>
        /// Result codes of FENVINO_SendRequest; Server500 and the database-unavailable, log-out and
        /// rejection codes let callers tell a refusal by the server apart from a transport failure.
        /// </summary>
        public static readonly string ERRORCODE_OK = "Web_CU_0";
        public static readonly string ERRORCODE_Failed_ConnectServer = "Web_CU_1";
        public static readonly string ERRORCODE_Failed_ContentType = "Web_CU_2";
        public static readonly string ERRORCODE_Failed_GetResult = "Web_CU_3";
        public static readonly string ERRORCODE_Failed_Decrypt = "Web_CU_4";
        public static readonly string ERRORCODE_Failed_ParseData = "Web_CU_5";
        public static readonly string ERRORCODE_Failed_ServerRejected = "Web_CU_6";
        public static readonly string ERRORCODE_Failed_Server500 = "Web_CU_7";
        public static readonly string ERRORCODE_Failed_ServerDatabaseUnavailable = "Web_CU_8";
        public static readonly string ERRORCODE_Failed_SpecialErrorMsg = "Web_CU_9";
        public static readonly string ERRORCODE_Failed_LogOutNow = "WEB_CU_10";

        private static readonly string API_REQUEST_NAME_ClientDate = "client_date";
        private static readonly string API_REQUEST_NAME_MemberId = "member_id";
        private static readonly string API_REQUEST_NAME_MemberPw = "member_pw";
        private static readonly string API_REQUEST_NAME_DeviceId = "device_id";

        private static readonly string API_REQUEST_NAME_DeviceOs = "device_os";
        private static readonly string API_REQUEST_NAME_DeviceOsVersion = "os_version";
        private static readonly string API_REQUEST_NAME_LanguageCode = "language_code";

        private static readonly string API_REQUEST_NAME_ClientApVer = "client_ap_ver";

        public string strContentType { get; set; }

        public string strResponse { get; set; }

        /// <summary>
        /// "180" and "162" get their own result codes; any other value besides "0" is a plain
        /// rejection.
        /// </summary>
        private static readonly string API_RESPONSE_VALUE_ErrorCode_Ok = "0";
        private static readonly string API_RESPONSE_VALUE_ErrorCode_DatabaseUnavailable = "180";
        private static readonly string API_RESPONSE_VALUE_ErrorCode_LogOutNow = "162";

        public AR_ApiResponse arResponse { get; set; }

        public AR_ApiErrorMsg arErrorMsg { get; set; }

        /// <summary>
        /// Runs connect, then parse, and a failure in either returns its code directly. error_msg
        /// is decoded only after a full success, and that step's result code is not checked:
        /// malformed error_msg text leaves arErrorMsg null while the call still returns Web_CU_0.
        /// When error_msg is empty, arErrorMsg is not touched and keeps any value from an earlier
        /// call on this object.
        /// </summary>
        public string FENVINO_SendRequest()
        {
            string strErrorCode = string.Empty;

            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("WEB: CU Get: Start\r\n"));

            strErrorCode = FENVINO1_Update_Info_ConnectServer();
            if (strErrorCode != ERRORCODE_OK)
            {
                return strErrorCode;
            }

            strErrorCode = FENVINO1_Update_Info_ParseResponse();
            if (strErrorCode != ERRORCODE_OK)
            {
                return strErrorCode;
            }

            if (arResponse != null &&
                !string.IsNullOrEmpty(arResponse.error_msg))
            {
                FENVINO1_Update_Info_ParseErrorMsg();
            }

            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("WEB: CU Get: Done\r\n"));

            return ERRORCODE_OK;
        }

        /// <summary>
        /// Builds the form body and posts it. Server500 is tested first, because the broader test
        /// after it would also match it and report it as Web_CU_1. strResponse and strContentType
        /// are written only on success, so a failure leaves their earlier values in place.
        /// </summary>
        private string FENVINO1_Update_Info_ConnectServer()
        {
            string strMemberId = ARAP_UserInfo.strMemberId;
            string strMemberPwEnaB64 = ARAP_UserInfo.strMemberPwEnaB64;
            string strDeviceId = ARAP_CurrentDevice.strDeviceId;
            string strClientDate;
            string strClientApVer;
            string strDeviceOs;
            string strDeviceOsVersion;
            string strLanguageCode;

            // 현재 시간 (UTC)
            System.DateTime curUTC = DateTime.Now;
            curUTC = curUTC.ToUniversalTime();
            strClientDate = curUTC.ToString("yyyyMMddHHmmss");

            strClientApVer = ARAP_VersionInfo.strAppFileVersion;
            strDeviceOs = ARAP_CurrentDevice.strDeviceOs;
            strDeviceOsVersion = ARAP_CurrentDevice.strDeviceOsVersion;
            strLanguageCode = ARAP_UserConfig.strLanguageCode;

            string strPostData;
            // Pairs are written as name=value and joined by & in this order; values go in
            // unescaped, and a null value becomes an empty field.
            strPostData =
                API_REQUEST_NAME_MemberId + "=" + strMemberId + "&" +
                API_REQUEST_NAME_MemberPw + "=" + strMemberPwEnaB64 + "&" +
                API_REQUEST_NAME_DeviceId + "=" + strDeviceId + "&" +

                API_REQUEST_NAME_ClientDate + "=" + strClientDate + "&" +
                API_REQUEST_NAME_ClientApVer + "=" + strClientApVer + "&" +
                API_REQUEST_NAME_DeviceOs + "=" + strDeviceOs + "&" +
                API_REQUEST_NAME_DeviceOsVersion + "=" + strDeviceOsVersion + "&" +
                API_REQUEST_NAME_LanguageCode + "=" + strLanguageCode;

            string strResult = string.Empty;
            string strContentType = string.Empty;
            ARAP_WebApi aWebApi = new ARAP_WebApi();
            string strErrorCode = aWebApi.WA_WebApiPost(out strResult, out strContentType, API_ADDR,
                ARAP_ServerInfo.strWebApiDomain + "/" + API_ADDR, strPostData);

            if (strErrorCode == ARAP_WebApi.ERRORCODE_FAILED_Server500)
            {
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1, string.Format("WEB: Connecting. Err={0}\r\n", strErrorCode));
                return ERRORCODE_Failed_Server500;
            }

            if (strErrorCode != ARAP_WebApi.ERRORCODE_OK || string.IsNullOrEmpty(strResult))
            {
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1, string.Format("WEB: Connecting. Err={0}\r\n", strErrorCode));
                return ERRORCODE_Failed_ConnectServer;
            }

            strResponse = strResult;
            this.strContentType = strContentType;

            return ERRORCODE_OK;
        }

        /// <summary>
        /// Rejects any reply whose content type lacks "json", compared in lower case:
        /// "application/json; charset=utf-8" passes, while "text/html" gives Web_CU_2. A serializer
        /// exception after that gives Web_CU_3.
        /// </summary>
        private string FENVINO1_Update_Info_ParseResponse()
        {
            if (!strContentType.ToLower().Contains("json"))
            {
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1, string.Format("WEB: Response format incorrect\r\n"));
                return ERRORCODE_Failed_ContentType;
            }

            try
            {
                var serializer = new System.Web.Script.Serialization.JavaScriptSerializer();
                serializer.MaxJsonLength = Int32.MaxValue;
                arResponse = serializer.Deserialize<AR_ApiResponse>(strResponse);

            }
            catch (Exception e)
            {
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1, string.Format("WEB: Parse response failed. Err={0}\r\n", e.Message));
                return ERRORCODE_Failed_GetResult;
            }

            // The specific codes 180 and 162 are tested before the generic non-"0" test, which
            // would otherwise map both of them to Web_CU_6.
            if (API_RESPONSE_VALUE_ErrorCode_DatabaseUnavailable.Equals(arResponse.error_code))
            {
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1, string.Format("WEB: Server ErrorCode {0}\r\n", arResponse.error_code));
                return ERRORCODE_Failed_ServerDatabaseUnavailable;
            }

            if (API_RESPONSE_VALUE_ErrorCode_LogOutNow.Equals(arResponse.error_code))
            {
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1, string.Format("WEB: Server requires log out now\r\n"));
                return ERRORCODE_Failed_LogOutNow;
            }

            if (!API_RESPONSE_VALUE_ErrorCode_Ok.Equals(arResponse.error_code))
            {
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1, string.Format("WEB: Server ErrorCode {0}\r\n", arResponse.error_code));

                return ERRORCODE_Failed_ServerRejected;
            }

            if (string.IsNullOrEmpty(arResponse.updater_version))
            {
                arResponse.updater_version = "0.0.0.0";
            }

            return ERRORCODE_OK;
        }

        /// <summary>
        /// Parses the JSON text inside error_msg into arErrorMsg, whose msg_ fields, link and
        /// cooldown_minute are all strings. arErrorMsg is cleared first, so any failure leaves it
        /// null, and both a serializer exception and a JSON null give Web_CU_5.
        /// </summary>
        private string FENVINO1_Update_Info_ParseErrorMsg()
        {
            arErrorMsg = null;

            try
            {
                var serializer = new System.Web.Script.Serialization.JavaScriptSerializer();
                serializer.MaxJsonLength = Int32.MaxValue;
                arErrorMsg = serializer.Deserialize<AR_ApiErrorMsg>(arResponse.error_msg);

            }
            catch (Exception e)
            {
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1, string.Format("WEB: Parse format failed. Err={0}\r\n", e.Message));
                return ERRORCODE_Failed_ParseData;
            }

            if (arErrorMsg == null)
            {
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1, string.Format("WEB: Parse data failed\r\n"));
                return ERRORCODE_Failed_ParseData;
            }

            return ERRORCODE_OK;
        }

        #region AR_ApiResponse

        /// <summary>
        /// Property names must match the reply's JSON keys, because the serializer binds by name;
        /// renaming one leaves it null without any error.
        /// </summary>
        public class AR_ApiResponse
        {
            public string error_code { get; set; }
            public string error_msg { get; set; }
            public string app_version { get; set; }
            public string updater_version { get; set; }
            public string release_note { get; set; }
            public string order_list_version { get; set; }
            public string font_list_version { get; set; }
            public string group_list_version { get; set; }
            public string news_list_version { get; set; }
            public string search_layout_verion { get; set; }
            public string offline_days { get; set; }
            public string update_seconds { get; set; }

            public string datapack_version { get; set; }
        }

        public class AR_ApiErrorMsg
        {
            public string msg_eng { get; set; }
            public string msg_cht { get; set; }
            public string msg_chs { get; set; }
            public string msg_jpn { get; set; }
            public string link { get; set; }
            public string cooldown_minute { get; set; }
        };

        #endregion
    }
}
