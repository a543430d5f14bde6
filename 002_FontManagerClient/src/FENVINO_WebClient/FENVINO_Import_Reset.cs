/*
 * Sends an import-reset command to api/import/reset for the signed-in member and checks the
 * server's answer. FENVINO_SendRequest first calls the connect step. That step posts the member
 * id, the stored encrypted password string, the device id, a UTC timestamp and the app version,
 * and keeps the raw reply in strResponse. The parse step then turns that reply into arResponse and
 * maps error_code to a status. The first step that does not return ERRORCODE_OK ends the call with
 * its code. Login rejections get two separate statuses: one for codes 116 and 118, and another for
 * code 126.
 */
using System;
using System.Web.Script.Serialization;

namespace FontManagerClient.FENVINO_WebClient
{
    /// <summary>Import Reset Command</summary>
    public class FENVINO_Import_Reset
    {
        // API specification
        private static readonly string API_ADDR = "api/import/reset";

        /// <summary>
        /// Status strings returned by FENVINO_SendRequest; each value is distinct so callers can
        /// compare by value.
        /// </summary>
        public static readonly string ERRORCODE_OK = "Web_IMR_0";
        public static readonly string ERRORCODE_Failed_ConnectServer = "Web_IMR_1";
        public static readonly string ERRORCODE_Failed_ContentType = "Web_IMR_2";
        public static readonly string ERRORCODE_Failed_GetResult = "Web_IMR_3";
        public static readonly string ERRORCODE_Failed_Decrypt = "Web_IMR_4";
        public static readonly string ERRORCODE_Failed_ParseData = "Web_IMR_5";
        public static readonly string ERRORCODE_Failed_ServerRejected = "Web_IMR_6";
        public static readonly string ERRORCODE_Failed_LogInRejected = "Web_IMR_7";
        public static readonly string ERRORCODE_Failed_LogInRejectedWithErrorMsg = "Web_IMR_8";

        private static readonly string API_REQUEST_NAME_MemberId = "member_id";
        private static readonly string API_REQUEST_NAME_MemberPw = "member_pw";
        private static readonly string API_REQUEST_NAME_DeviceId = "device_id";
        private static readonly string API_REQUEST_NAME_ClientDate = "client_date";
        private static readonly string API_REQUEST_NAME_ClientApVer = "client_ap_ver";
        private static readonly string API_REQUEST_NAME_LastMemberEm = "last_member_em";

        /// <summary>
        /// Server error_code values: "0" is success, "116" and "118" map to
        /// ERRORCODE_Failed_LogInRejected, "126" maps to
        /// ERRORCODE_Failed_LogInRejectedWithErrorMsg, and anything else maps to
        /// ERRORCODE_Failed_ServerRejected.
        /// </summary>
        private static readonly string API_RESPONSE_VALUE_ErrorCode_Ok = "0";
        private static readonly string API_RESPONSE_VALUE_ErrorCode_LogInRejected1 = "116";
        private static readonly string API_RESPONSE_VALUE_ErrorCode_LogInRejected2 = "118";
        private static readonly string API_RESPONSE_VALUE_ErrorCode_LogInRejectedWithErrorMsg = "126";

        public string strLastMemberEm { get; set; }

        /// <summary>
        /// strResponse and strContentType are set by the connect step only on success; arResponse
        /// is set by the parse step.
        /// </summary>
        public string strContentType { get; set; }
        public string strResponse { get; set; }
        public AR_ApiResponse arResponse { get; set; }
        public class AR_ApiResponse
        {
            public string error_code { get; set; }
            public string error_msg { get; set; }
            public string result { get; set; }
        }

        /// <summary>
        /// Every field, including cooldown_minute, is typed as string, so any numeric conversion is
        /// left to whoever reads it.
        /// </summary>
        public AR_ApiErrorMsg arErrorMsg { get; set; }
        public class AR_ApiErrorMsg
        {
            public string msg_eng { get; set; }
            public string msg_cht { get; set; }
            public string msg_chs { get; set; }
            public string msg_jpn { get; set; }

            public string link { get; set; }
            public string cooldown_minute { get; set; }
        }

        public string strResult { get; set; }
        public AR_ApiResult arResult { get; set; }
        public class AR_ApiResult
        {
            public string last_device_key { get; set; }
        }

        /// <summary>
        /// Parse reads the strResponse left by connect, so the order is fixed; a non-OK code
        /// returns straight away without the Done log.
        /// </summary>
        public string FENVINO_SendRequest()
        {
            string strReturnCode = string.Empty;

            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR
                , string.Format("WEB: Import Reset: Start\r\n"));

            strReturnCode = FENVINO1_Import_Reset_ConnectServer();
            if (strReturnCode != ERRORCODE_OK) { return strReturnCode; }

            strReturnCode = FENVINO1_Import_Reset_ParseResponse();
            if (strReturnCode != ERRORCODE_OK) { return strReturnCode; }

            string strDataEncB64 = this.arResponse.result;

            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR
                , string.Format("WEB: Import Reset: Done\r\n"));
            return ERRORCODE_OK;
        }
        private string FENVINO1_Import_Reset_ConnectServer()
        {
            // Cleared up front so a failed request leaves no earlier reply behind.
            strResponse = string.Empty;

            // API Request
            string strMyMemberId = ARAP_UserInfo.strMemberId;
            string strMyMemberPwEnaB64 = ARAP_UserInfo.strMemberPwEnaB64;
            string strDeviceId = ARAP_CurrentDevice.strDeviceId;

            // The timestamp is converted to UTC before formatting: 09:25:00 local at UTC+8 on 21
            // Sep 2016 becomes 01:25:00 UTC and is sent as 20160921012500.
            DateTime dt = DateTime.Now;
            dt = dt.ToUniversalTime();
            string strClientDate = dt.ToString("yyyyMMddHHmmss"); // "20160921012500"
            string strClientApVer = ARAP_VersionInfo.strAppFileVersion;

            // Send the request to server
            string strRequestData = API_REQUEST_NAME_MemberId + "=" + strMyMemberId + "&"
                + API_REQUEST_NAME_MemberPw + "=" + strMyMemberPwEnaB64 + "&"
                + API_REQUEST_NAME_DeviceId + "=" + strDeviceId + "&"
                + API_REQUEST_NAME_ClientDate + "=" + strClientDate + "&"
                + API_REQUEST_NAME_ClientApVer + "=" + strClientApVer;

            // API Processing
            string strResultText = string.Empty;
            string strResultCType = string.Empty;
            // Fields are joined as name=value pairs with '&' in the order member_id, member_pw,
            // device_id, client_date, client_ap_ver, with values concatenated as they are. The
            // body is posted to strWebApiDomain followed by "/api/import/reset".
            ARAP_WebApi objWebApi = new ARAP_WebApi();
            string strReturnCode = objWebApi.WA_WebApiPost(out strResultText, out strResultCType
                , API_ADDR, ARAP_ServerInfo.strWebApiDomain + "/" + API_ADDR
                , strRequestData);

            // Response check
            if (strReturnCode != ARAP_WebApi.ERRORCODE_OK
                || string.IsNullOrEmpty(strResultText))
            {
                // A non-OK transport code, or an OK with a null or empty body, maps to
                // ERRORCODE_Failed_ConnectServer, and the transport code is logged.
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1
                    , string.Format("WEB: Connecting. Err={0}\r\n", strReturnCode));
                return ERRORCODE_Failed_ConnectServer;
            }
            strResponse = strResultText;
            strContentType = strResultCType;

            return ERRORCODE_OK;
        }
        private string FENVINO1_Import_Reset_ParseResponse()
        {
            try
            {
                // MaxJsonLength set to Int32.MaxValue so large replies are not refused by the
                // default limit.
                JavaScriptSerializer javaScriptSerializer = new JavaScriptSerializer();
                javaScriptSerializer.MaxJsonLength = Int32.MaxValue;
                this.arResponse = javaScriptSerializer.Deserialize<AR_ApiResponse>(this.strResponse);
            }
            catch (Exception e)
            {
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1
                    , string.Format("WEB: Parse response failed. Err={0}\r\n", e.Message));
                // Malformed JSON ends here with ERRORCODE_Failed_GetResult; the exception message
                // is only logged.
                return ERRORCODE_Failed_GetResult;
            }

            // Code 126 and then 116/118 are tested before the generic non-"0" check, so these
            // login statuses are not swallowed by ERRORCODE_Failed_ServerRejected.
            if (API_RESPONSE_VALUE_ErrorCode_LogInRejectedWithErrorMsg.Equals(arResponse.error_code))
            {
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1
                    , string.Format("WEB: Server ErrorCode {0}\r\n", arResponse.error_code));
                return ERRORCODE_Failed_LogInRejectedWithErrorMsg;
            }
            else if (API_RESPONSE_VALUE_ErrorCode_LogInRejected1.Equals(arResponse.error_code)
                || API_RESPONSE_VALUE_ErrorCode_LogInRejected2.Equals(arResponse.error_code)
            )
            {
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1
                    , string.Format("WEB: Server ErrorCode {0}\r\n", arResponse.error_code));
                return ERRORCODE_Failed_LogInRejected;
            }
            else if (!API_RESPONSE_VALUE_ErrorCode_Ok.Equals(arResponse.error_code))
            {
                // Any other value is a rejection, including a missing error_code that deserializes
                // to null. Calling Equals on the constant avoids calling a method on a null code.
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1
                    , string.Format("WEB: Server ErrorCode {0}\r\n", arResponse.error_code));
                return ERRORCODE_Failed_ServerRejected;
            }
            else
            {
                // pass
            }
            return ERRORCODE_OK;
        }
    }
}
