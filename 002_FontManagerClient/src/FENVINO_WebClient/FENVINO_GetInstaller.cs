/*
 * Asks the server for the installer matching this OS and client version, and leaves the reply,
 * with its address field, in arResponse. FENVINO_SendRequest runs two steps, post then parse, and
 * returns the first code other than ERRORCODE_OK. Compared with the data pack requests, it sends
 * no member or device identity and does no decryption. It also maps two extra states, the web
 * layer's Server500 code and server error code "180", to return codes of their own.
 */
using System;
using System.Web.Script.Serialization;

namespace FontManagerClient.FENVINO_WebClient
{
    public class FENVINO_GetInstaller
    {
        /// <summary>
        /// Relative path, used on its own and joined to the web API domain with a slash.
        /// </summary>
        private static readonly string API_ADDR = "api/update/windllinstaller";

        /// <summary>
        /// Only ERRORCODE_OK means success; Server500 and ServerDatabaseUnavailable let a caller
        /// tell those cases apart from other failures.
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
        private static readonly string API_RESPONSE_VALUE_ErrorCode_Ok = "0";
        /// <summary>
        /// Server error_code "180" is singled out and reported as database unavailable.
        /// </summary>
        private static readonly string API_RESPONSE_VALUE_ErrorCode_DatabaseUnavailable = "180";

        /// <summary>
        /// address is not checked by this class, so an OK reply may carry any value there, empty
        /// included.
        /// </summary>
        public class AR_ApiResponse
        {
            public string error_code { get; set; }
            public string error_msg { get; set; }
            public string address { get; set; }
        }

        public string  strContentType { get; set; }
        public string  strResponse { get; set; }
        /// <summary>
        /// Not reset at the start of a request, so after a failed post it still holds the reply
        /// from an earlier call.
        /// </summary>
        public AR_ApiResponse   arResponse { get; set; }
        
        public string FENVINO_SendRequest()
        {
            string strRet = string.Empty;

            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("WEB: Installer Get: Start\r\n"));

            strRet = FENVINO1_GetInstaller_ConnectServer();
            if( strRet != ERRORCODE_OK )
            {
                return strRet;
            }

            strRet = FENVINO1_GetInstaller_ParseResponse();
            if( strRet != ERRORCODE_OK )
            {
                return strRet;
            }
            
            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("WEB: Installer Get: Done\r\n"));

            return ERRORCODE_OK;
        }

        private string FENVINO1_GetInstaller_ConnectServer( )
        {
            // Request to TeltefenServer and get response

            strResponse = string.Empty;
            
            // These values go into the body as they are, without URL encoding, and a null value
            // becomes an empty field.
            string  strDeviceOs         = ARAP_CurrentDevice.strDeviceOs;
            string  strDeviceOsVersion  = ARAP_CurrentDevice.strDeviceOsVersion;
            string  strClientApVer  = ARAP_VersionInfo.strAppFileVersion;
            string  strApiPostBody  = API_REQUEST_NAME_DeviceOs   + "=" + strDeviceOs         + "&" +
                                      API_REQUEST_NAME_DeviceOsVersion    + "=" + strDeviceOsVersion  + "&" +
                                      API_REQUEST_NAME_ClientApVer  + "=" + strClientApVer;

            string  strContent = string.Empty;
            string  strContentTypeTmp = string.Empty;
            ARAP_WebApi    apGWeb = new ARAP_WebApi();
            string  strRet = apGWeb.WA_WebApiPost( out strContent, out strContentTypeTmp,
                                                   API_ADDR, ARAP_ServerInfo.strWebApiDomain+"/"+API_ADDR,
                                                   strApiPostBody );
            // Tested before the general failure check, which would otherwise map a Server500
            // result to ERRORCODE_Failed_ConnectServer.
            if( strRet == ARAP_WebApi.ERRORCODE_FAILED_Server500 )
            {
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1, string.Format("WEB: Connecting. Err={0}\r\n", strRet) );
                return ERRORCODE_Failed_Server500;
            }
            // An empty body counts as a connection failure, even when the post itself reported OK.
            if( strRet != ARAP_WebApi.ERRORCODE_OK || string.IsNullOrEmpty(strContent) )
            {
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1, string.Format("WEB: Connecting. Err={0}\r\n", strRet) );
                return ERRORCODE_Failed_ConnectServer;
            }

            strResponse    = strContent;
            strContentType = strContentTypeTmp;

            return ERRORCODE_OK;
        }

        private string FENVINO1_GetInstaller_ParseResponse()
        {
            try
            {
                JavaScriptSerializer   arJSser = new JavaScriptSerializer();
                arJSser.MaxJsonLength = Int32.MaxValue;
                arResponse = arJSser.Deserialize<AR_ApiResponse>( strResponse );
            }
            catch( Exception e )
            {
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1, string.Format("WEB: Parse response failed. Err={0}\r\n", e.Message) );
                return ERRORCODE_Failed_GetResult;
            }
            // Guards the Equals calls below, which would throw on a null error_code; a null reply
            // also counts as a parse failure here, not as ServerRejected.
            if( arResponse == null || arResponse.error_code == null )
            {
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1, "WEB: Parse response failed. Err=no error_code\r\n" );
                return ERRORCODE_Failed_ParseData;
            }

            // This must come before the OK test: error_code "180" returns
            // ERRORCODE_Failed_ServerDatabaseUnavailable here, while "5" passes this test and
            // returns ERRORCODE_Failed_ServerRejected below.
            if( arResponse.error_code.Equals(API_RESPONSE_VALUE_ErrorCode_DatabaseUnavailable) )
            {
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1, string.Format("WEB: Server ErrorCode {0}\r\n", arResponse.error_code) );
                return ERRORCODE_Failed_ServerDatabaseUnavailable;
            }
            // Unlike the data pack requests, this calls Equals on error_code directly. A reply
            // with no error_code is returned above as a parse failure before reaching here.
            if( !arResponse.error_code.Equals(API_RESPONSE_VALUE_ErrorCode_Ok) )
            {
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1, string.Format("WEB: Server ErrorCode {0}\r\n", arResponse.error_code) );
                return ERRORCODE_Failed_ServerRejected;
            }

            return ERRORCODE_OK;
        }

    }
}
