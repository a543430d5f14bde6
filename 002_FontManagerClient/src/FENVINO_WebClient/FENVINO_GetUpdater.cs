/*
 * Asks the web API for the updater address by posting the device OS, the OS version and the app
 * file version to api/update/winupdater, then reading the JSON reply. FENVINO_SendRequest is the
 * public entry point. It runs the connect step, which fills strResponse and strContentType, and
 * then the parse step, which reads strResponse into arResponse. It stops at the first step that
 * does not return ERRORCODE_OK. Failures come back as status strings rather than exceptions, and
 * on success the server's reply, including address, is left in arResponse.
 */
using System;
using System.Web.Script.Serialization;

namespace FontManagerClient.FENVINO_WebClient
{
    /// <summary>Get Updater address from cloud</summary>
    public class FENVINO_GetUpdater
    {
        // API specification
        private static readonly string API_ADDR = "api/update/winupdater";

        /// <summary>
        /// Status strings returned by FENVINO_SendRequest; callers compare the returned string with
        /// these fields by value, so each must stay distinct.
        /// </summary>
        public static readonly string ERRORCODE_OK = "WEB_GUR_0";
        public static readonly string ERRORCODE_Failed_ConnectServer = "WEB_GUR_1";
        public static readonly string ERRORCODE_Failed_ContentType = "WEB_GUR_2";
        public static readonly string ERRORCODE_Failed_GetResult = "WEB_GUR_3";
        public static readonly string ERRORCODE_Failed_Decrypt = "WEB_GUR_4";
        public static readonly string ERRORCODE_Failed_ParseData = "WEB_GUR_5";
        public static readonly string ERRORCODE_Failed_ServerRejected = "WEB_GUR_6";
        public static readonly string ERRORCODE_Failed_Server500 = "Web_GUR_7";
        public static readonly string ERRORCODE_Failed_ServerDatabaseUnavailable = "Web_GUR_8";

        private static readonly string API_REQUEST_NAME_DeviceOs = "device_os";
        private static readonly string API_REQUEST_NAME_DeviceOsVersion = "os_version";
        private static readonly string API_REQUEST_NAME_ClientApVer = "client_ap_ver";
        
        /// <summary>
        /// Values the server puts in error_code: "0" means success, and "180" gets its own status
        /// so callers can tell a database outage apart from other rejections.
        /// </summary>
        private static readonly string API_RESPONSE_VALUE_ErrorCode_Ok = "0";
        private static readonly string API_RESPONSE_VALUE_ErrorCode_DatabaseUnavailable = "180";

        /// <summary>
        /// strResponse and strContentType are written by the connect step only when it succeeds;
        /// arResponse is written by the parse step and is what callers read after ERRORCODE_OK.
        /// </summary>
        public string strContentType { get; set; }
        public string strResponse { get; set; }
        public AR_ApiResponse arResponse { get; set; }
        public class AR_ApiResponse
        {
            public string error_code { get; set; }
            public string error_msg { get; set; }
            public string address { get; set; }
        }

        /// <summary>
        /// Connect must run before parse because parse deserializes the strResponse that connect
        /// stored; any non-OK code is returned at once and the Done log is skipped.
        /// </summary>
        public string FENVINO_SendRequest()
        {
            string strReturnCode = string.Empty;

            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR
                , string.Format("WEB: Updater Get: Start\r\n"));

            strReturnCode = FENVINO1_GetUpdater_ConnectServer();
            if (strReturnCode != ERRORCODE_OK) { return strReturnCode; }

            strReturnCode = FENVINO1_GetUpdater_ParseResponse();
            if (strReturnCode != ERRORCODE_OK) { return strReturnCode; }

            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR
                , string.Format("WEB: Updater Get: Done\r\n"));
            return ERRORCODE_OK;
        }
        private string FENVINO1_GetUpdater_ConnectServer()
        {
            // Cleared first so a failed call does not leave an earlier reply in strResponse for
            // callers to read.
            strResponse = string.Empty;

            // API Request
            string strDeviceOs = ARAP_CurrentDevice.strDeviceOs;
            string strDeviceOsVersion = ARAP_CurrentDevice.strDeviceOsVersion;
            string strAppVer = ARAP_VersionInfo.strAppFileVersion;

            // Request Data 
            string strRequestData = API_REQUEST_NAME_DeviceOs + "=" + strDeviceOs + "&"
                + API_REQUEST_NAME_DeviceOsVersion + "=" + strDeviceOsVersion + "&"
                + API_REQUEST_NAME_ClientApVer + "=" + strAppVer;

            // API Processing
            string strResultText = string.Empty;
            string strResultCType = string.Empty;
            ARAP_WebApi objWebApi = new ARAP_WebApi();
            string strReturnCode = objWebApi.WA_WebApiPost(out strResultText, out strResultCType
                , API_ADDR, ARAP_ServerInfo.strWebApiDomain + "/" + API_ADDR
                , strRequestData);

            // Response check
            if (strReturnCode == ARAP_WebApi.ERRORCODE_FAILED_Server500)
            {
                // A server 500 is tested before the general failure branch so it maps to
                // ERRORCODE_Failed_Server500 instead of ERRORCODE_Failed_ConnectServer.
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1
                    , string.Format("WEB: Connecting. Err={0}\r\n", strReturnCode));
                return ERRORCODE_Failed_Server500;
            }
            else if (strReturnCode != ARAP_WebApi.ERRORCODE_OK
                || string.IsNullOrEmpty(strResultText))
            {
                // Any other non-OK transport code, or an OK with a null or empty body, counts as a
                // connection failure.
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1
                    , string.Format("WEB: Connecting. Err={0}\r\n", strReturnCode));
                return ERRORCODE_Failed_ConnectServer;
            }
            strResponse = strResultText;
            strContentType = strResultCType;

            return ERRORCODE_OK;
        }
        private string FENVINO1_GetUpdater_ParseResponse()
        {
            try
            {
                // MaxJsonLength is raised to Int32.MaxValue so a long reply is not refused by the
                // serializer's default size limit; malformed JSON throws and is turned into
                // ERRORCODE_Failed_GetResult below.
                JavaScriptSerializer javaScriptSerializer = new JavaScriptSerializer();
                javaScriptSerializer.MaxJsonLength = Int32.MaxValue;
                this.arResponse = javaScriptSerializer.Deserialize<AR_ApiResponse>(this.strResponse);
            }
            catch (Exception e)
            {
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1
                    , string.Format("WEB: Parse response failed. Err={0}\r\n", e.Message));
                return ERRORCODE_Failed_GetResult;
            }

            // A body that parses but has no error_code is treated as a rejection.
            if (API_RESPONSE_VALUE_ErrorCode_DatabaseUnavailable.Equals(arResponse.error_code))
            {
                // Code 180 is checked first because it is also not "0" and would otherwise fall
                // into the generic rejected branch.
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1
                    , string.Format("WEB: Server ErrorCode {0}\r\n", arResponse.error_code));
                return ERRORCODE_Failed_ServerDatabaseUnavailable;
            }
            else if (!API_RESPONSE_VALUE_ErrorCode_Ok.Equals(arResponse.error_code))
            {
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1
                    , string.Format("WEB: Server ErrorCode {0}\r\n", arResponse.error_code));
                return ERRORCODE_Failed_ServerRejected;
            }
            else
            {
                // pass
            }
            // Reached only when error_code is exactly "0"; the address field itself is not checked
            // here.
            return ERRORCODE_OK;
        }
    }
}
