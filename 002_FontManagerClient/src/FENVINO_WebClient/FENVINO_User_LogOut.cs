/*
 * Sends a logout request for the member and device held in ARAP_UserInfo and ARAP_CurrentDevice: a
 * UTC timestamp, member id, stored password value, device id and app version go out as a form
 * body. The JSON reply is accepted only when its error_code is "0". FENVINO_SendRequest calls the
 * connect step and then the parse step, returning the first WEB_LO_ code other than ERRORCODE_OK.
 * The raw reply passes between the two steps in strResponse, and the parsed reply ends up in
 * arResponse.
 */
using System;

namespace FontManagerClient.FENVINO_WebClient
{
    public class FENVINO_User_LogOut
    {
        private static readonly string API_ADDR = "api/member/logout";

        /// <summary>
        /// Only WEB_LO_0, WEB_LO_1, WEB_LO_3 and WEB_LO_6 are returned by this class; callers
        /// compare these strings exactly.
        /// </summary>
        public static readonly string ERRORCODE_OK = "WEB_LO_0";
        public static readonly string ERRORCODE_Failed_ConnectServer = "WEB_LO_1";
        public static readonly string ERRORCODE_Failed_ContentType = "WEB_LO_2";
        public static readonly string ERRORCODE_Failed_GetResult = "WEB_LO_3";
        public static readonly string ERRORCODE_Failed_Decrypt = "WEB_LO_4";
        public static readonly string ERRORCODE_Failed_ParseData = "WEB_LO_5";
        public static readonly string ERRORCODE_Failed_ServerRejected = "WEB_LO_6";
        private static readonly string API_REQUEST_NAME_ClientDate = "client_date";
        private static readonly string API_REQUEST_NAME_MemberId = "member_id";
        private static readonly string API_REQUEST_NAME_MemberPwEnaB64 = "member_pw";
        private static readonly string API_REQUEST_NAME_DeviceId = "device_id";
        private static readonly string API_REQUEST_NAME_ClientApVer = "client_ap_ver";

        public string strContentType { get; set; }
        public string strResponse { get; set; }
        public string strInputShareCode = string.Empty;

        private static readonly string API_RESPONSE_VALUE_SafeErrorCode = "0";

        public AR_ApiResponse arResponse { get; set; }

        /// <summary>
        /// The Done log line is written only when both steps succeed; a failure returns at once
        /// with the code of the step that failed.
        /// </summary>
        public string FENVINO_SendRequest()
        {
            string strErrorCode = string.Empty;

            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("WEB: LogOut: Start\r\n"));

            // Connect
            strErrorCode = FENVINO1_UserLogOut_ConnectServer();
            if (strErrorCode != ERRORCODE_OK)
            {
                return strErrorCode;
            }

            strErrorCode = FENVINO1_UserLogOut_ParseResponse();
            if (strErrorCode != ERRORCODE_OK)
            {
                return strErrorCode;
            }

            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("WEB: LogOut: Done\r\n"));

            return ERRORCODE_OK;
        }

        /// <summary>
        /// Clears strResponse, builds the form body and posts it. A transport error or an empty
        /// reply gives WEB_LO_1 without any log entry, and strResponse then stays empty.
        /// </summary>
        private string FENVINO1_UserLogOut_ConnectServer()
        {
            strResponse = string.Empty;

            string strMemberId = ARAP_UserInfo.strMemberId;
            string strMemberPwEnaB64 = ARAP_UserInfo.strMemberPwEnaB64;
            string strDeviceId = ARAP_CurrentDevice.strDeviceId;
            string strClientDate;
            string strClientApVer;

            // 현재 시간 (UTC)
            System.DateTime curUTC = DateTime.Now;
            curUTC = curUTC.ToUniversalTime();
            strClientDate = curUTC.ToString("yyyyMMddHHmmss");

            strClientApVer = ARAP_VersionInfo.strAppFileVersion;

            string strPostData;

            // client_date comes first here; pairs are joined with & in this order, values go in as
            // they are, and a null value becomes an empty field.
            strPostData =
                API_REQUEST_NAME_ClientDate + "=" + strClientDate + "&" +
                API_REQUEST_NAME_MemberId + "=" + strMemberId + "&" +
                API_REQUEST_NAME_MemberPwEnaB64 + "=" + strMemberPwEnaB64 + "&" +
                API_REQUEST_NAME_DeviceId + "=" + strDeviceId + "&" +
                API_REQUEST_NAME_ClientApVer + "=" + strClientApVer;

            string strResult = string.Empty;
            string strContentType = string.Empty;
            ARAP_WebApi aWebApi = new ARAP_WebApi();
            string strErrorCode = aWebApi.WA_WebApiPost(out strResult, out strContentType, API_ADDR,
                ARAP_ServerInfo.strWebApiDomain + "/" + API_ADDR, strPostData);

            if ((strErrorCode != ARAP_WebApi.ERRORCODE_OK) || string.IsNullOrEmpty(strResult))
            {
                return ERRORCODE_Failed_ConnectServer;
            }

            strResponse = strResult;
            this.strContentType = strContentType;

            return ERRORCODE_OK;
        }

        /// <summary>
        /// Deserializes strResponse into arResponse, and malformed JSON gives WEB_LO_3; error_msg
        /// and result are mapped but not examined.
        /// </summary>
        private string FENVINO1_UserLogOut_ParseResponse()
        {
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

            // Only "0" counts as success; a null error_code is a rejection.
            if (!API_RESPONSE_VALUE_SafeErrorCode.Equals(arResponse.error_code))
            {
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1, string.Format("WEB: Server ErrorCode {0}\r\n", arResponse.error_code));
                return ERRORCODE_Failed_ServerRejected;
            }

            return ERRORCODE_OK;
        }

        #region AR_ApiResponse

        /// <summary>
        /// Reply envelope; only error_code decides the outcome of the logout call.
        /// </summary>
        public class AR_ApiResponse
        {
            public string error_code { get; set; }
            public string error_msg { get; set; }
            public string result { get; set; }
        }

        #endregion
    }
}
