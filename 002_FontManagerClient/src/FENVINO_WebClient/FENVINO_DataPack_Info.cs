/*
 * Fetches the current font data pack description for the member's device and decrypts it into an
 * AR_ApiResult, which has the shape of ARAP_DataPack.ARAP_DataPack_RootItem. FENVINO_SendRequest
 * calls connect, outer parse, decrypt and inner parse in that order and returns the first code
 * other than ERRORCODE_OK. The steps pass data through the public properties. Setting booReset
 * before the call sends no data pack version, and the outer reply is accepted only when both
 * result and version are present.
 */
using System;
using System.Text;
using System.Web.Script.Serialization;

namespace FontManagerClient.FENVINO_WebClient
{
    /// <summary>
    /// Asks the server for the current font data information. It works like FENVINO_DataPack_Auth
    /// but sends extra fields and decrypts with two shared keys, not a device key.
    /// </summary>
    public class FENVINO_DataPack_Info
    {

        private static readonly string API_ADDR = "api/datapack/info";

        /// <summary>
        /// The Web_DP_ prefix keeps these codes distinct from the auth request's Web_DA_ codes when
        /// both reach the same caller.
        /// </summary>
        public static readonly string ERRORCODE_OK = "Web_DP_0";
        public static readonly string ERRORCODE_Failed_ConnectServer = "Web_DP_1";
        public static readonly string ERRORCODE_Failed_ContentType = "Web_DP_2";
        public static readonly string ERRORCODE_Failed_GetResult = "Web_DP_3";
        public static readonly string ERRORCODE_Failed_Decrypt = "Web_DP_4";
        public static readonly string ERRORCODE_Failed_ParseData = "Web_DP_5";
        public static readonly string ERRORCODE_Failed_ServerRejected = "Web_DP_6";
        public static readonly string ERRORCODE_Failed_ServerNoData = "Web_DP_7";

        private static readonly string API_REQUEST_NAME_MemberId    = "member_id";
        private static readonly string API_REQUEST_NAME_MemberPwEnaB64 = "member_pw";
        private static readonly string API_REQUEST_NAME_DeviceId    = "device_id";
        private static readonly string API_REQUEST_NAME_ClientDate  = "client_date";
        private static readonly string API_REQUEST_NAME_ClientApVer = "client_ap_ver";
        private static readonly string API_REQUEST_NAME_DeviceOs    = "device_os";
        /// <summary>
        /// These two fields go beyond the auth request: the OS version, and the data pack version
        /// the client currently holds.
        /// </summary>
        private static readonly string API_REQUEST_NAME_DeviceOsVersion    = "os_version";
        private static readonly string API_REQUEST_NAME_DataPackVersion     = "datapack_version";
        /// <summary>
        /// Only the exact text "0" counts as success; a null or any other value is a rejection.
        /// </summary>
        private static readonly string API_RESPONSE_VALUE_ErrorCode_Ok = "0";

        /// <summary>
        /// Unlike the auth reply this has no date13 field, and version must be non-empty for the
        /// reply to be accepted.
        /// </summary>
        public class AR_ApiResponse
        {
            public string error_code { get; set; }
            public string error_msg { get; set; }
            public string version { get; set; }
            public string result { get; set; }
        }
        /// <summary>
        /// Adds no members, so the decrypted JSON is read straight into the ARAP_DataPack_RootItem
        /// shape.
        /// </summary>
        public class AR_ApiResult : ARAP_DataPack.ARAP_DataPack_RootItem
        {
        }

        /// <summary>
        /// When true, datapack_version is sent empty instead of the stored
        /// ARAP_DataPack.strDataPackVersion.
        /// </summary>
        public bool     booReset { get; set; }
        public string  strContentType { get; set; }
        public string  strResponse { get; set; }
        /// <summary>
        /// Not reset at the start of a request, so after a failed connect it keeps the reply from
        /// an earlier call.
        /// </summary>
        public AR_ApiResponse   arResponse { get; set; }

        /// <summary>
        /// Decrypted JSON text; arResult below is its parsed form, and it is null after a failed
        /// ParseData.
        /// </summary>
        public string  strResult { get; set; }
        public AR_ApiResult     arResult { get; set; }
        
        public string FENVINO_SendRequest()
        {
            string strRet = string.Empty;

            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("WEB: DP Get: Start\r\n"));

            // The order matters, because each step reads a property that the step before it
            // stored.
            strRet = FENVINO1_DataPackInfo_ConnectServer();
            if( strRet != ERRORCODE_OK )
            {
                return strRet;
            }

            strRet = FENVINO1_DataPackInfo_ParseResponse();
            if( strRet != ERRORCODE_OK )
            {
                return strRet;
            }

            // Non-empty at this point, since ParseResponse returned ServerNoData for an empty
            // result.
            string   strDataEncB64 = (arResponse.result);

            strRet = FENVINO1_DataPackInfo_DecryptData(strDataEncB64);
            if( strRet != ERRORCODE_OK )
            {
                return strRet;
            }

            strRet = FENVINO1_DataPackInfo_ParseData();
            if( strRet != ERRORCODE_OK )
            {
                return strRet;
            }

            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("WEB: DP Get: Done\r\n"));

            return ERRORCODE_OK;
        }

        private string FENVINO1_DataPackInfo_ConnectServer( )
        {
            // Request to TeltefenServer and get response

            strResponse = string.Empty;

            // Values come from shared static state; a null one becomes an empty field through the
            // ?? fallbacks or string concatenation.
            string  strMemberId        = ARAP_UserInfo.strMemberId;
            string  strPassWord        = ARAP_UserInfo.strMemberPwEnaB64;
            string  strDeviceId     = ARAP_CurrentDevice.strDeviceId;

            // Current time in UTC as a 14-digit stamp, year first, down to seconds.
            string  strClientDate   = DateTime.Now.ToUniversalTime().ToString( "yyyyMMddHHmmss" );
            string  strClientApVer  = ARAP_VersionInfo.strAppFileVersion;
            string  strDeviceOs     = ARAP_CurrentDevice.strDeviceOs;
            string  strDeviceOsVersion  = ARAP_CurrentDevice.strDeviceOsVersion;
            // With booReset false, the stored version is sent. With booReset true, the body
            // carries datapack_version= with nothing after it.
            string  strDataPackVersion  = (booReset) ? string.Empty : ARAP_DataPack.strDataPackVersion;
            // The values are URL encoded, so an '&', '=' or '+' inside a value keeps the
            // field layout. The password was escaped when it was entered.
            string  strApiPostBody  =   API_REQUEST_NAME_MemberId       + "=" + Uri.EscapeDataString(strMemberId ?? string.Empty)         + "&" +
                                        API_REQUEST_NAME_MemberPwEnaB64 + "=" + strPassWord                                               + "&" +
                                        API_REQUEST_NAME_DeviceId       + "=" + Uri.EscapeDataString(strDeviceId ?? string.Empty)         + "&" +
                                        API_REQUEST_NAME_ClientDate     + "=" + Uri.EscapeDataString(strClientDate ?? string.Empty)       + "&" +
                                        API_REQUEST_NAME_ClientApVer    + "=" + Uri.EscapeDataString(strClientApVer ?? string.Empty)      + "&" +
                                        API_REQUEST_NAME_DeviceOs       + "=" + Uri.EscapeDataString(strDeviceOs ?? string.Empty)         + "&" +
                                        API_REQUEST_NAME_DeviceOsVersion    + "=" + Uri.EscapeDataString(strDeviceOsVersion ?? string.Empty)  + "&" +
                                        API_REQUEST_NAME_DataPackVersion    + "=" + Uri.EscapeDataString(strDataPackVersion ?? string.Empty);

            string  strContent = string.Empty;
            string  strContentTypeTmp = string.Empty;
            ARAP_WebApi    apGWeb = new ARAP_WebApi();
            // The out values are copied to the properties only after the checks below pass, so a
            // failure leaves strResponse empty.
            string  strRet = apGWeb.WA_WebApiPost( out strContent, out strContentTypeTmp,
                                                                        API_ADDR, ARAP_ServerInfo.strWebApiDomain+"/"+API_ADDR,
                                                                        strApiPostBody );
            // An empty body is also treated as a connection failure.
            if( (strRet != ARAP_WebApi.ERRORCODE_OK) || string.IsNullOrEmpty(strContent) )
            {
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1, string.Format("WEB: Connecting. Err={0}\r\n", strRet) );
                return ERRORCODE_Failed_ConnectServer;
            }

            strResponse    = strContent;
            strContentType = strContentTypeTmp;

            return ERRORCODE_OK;
        }

        private string FENVINO1_DataPackInfo_ParseResponse()
        {
            try
            {
                JavaScriptSerializer   arJSser = new JavaScriptSerializer();
                // Lifts the serializer's default length limit so that a large encrypted payload
                // can be read.
                arJSser.MaxJsonLength = Int32.MaxValue;
                arResponse = arJSser.Deserialize<AR_ApiResponse>( strResponse );
            }
            catch( Exception e )
            {
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1, string.Format("WEB: Parse response failed. Err={0}\r\n", e.Message) );
                return ERRORCODE_Failed_GetResult;
            }

            if( (arResponse.error_code != API_RESPONSE_VALUE_ErrorCode_Ok) )
            {
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1, string.Format("WEB: Server ErrorCode {0}\r\n", arResponse.error_code) );
                return ERRORCODE_Failed_ServerRejected;
            }

            // An empty result or an empty version yields ERRORCODE_Failed_ServerNoData, logged at
            // info level as no update needed rather than as a warning.
            if( string.IsNullOrEmpty(arResponse.result) || string.IsNullOrEmpty(arResponse.version) )
            {
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.INFOR, 1, string.Format("WEB: No need to update.  Ignore.\r\n") );
                return ERRORCODE_Failed_ServerNoData;
            }

            return ERRORCODE_OK;
        }

        private string FENVINO1_DataPackInfo_DecryptData( string strDataEncB64 )
        {
            try
            {
                // Cleared first so that a failed decrypt leaves no text from a previous call.
                strResult = string.Empty;
                if( !string.IsNullOrEmpty( strDataEncB64 ) )
                {
                    // Both keys come from application-wide parameters, so nothing device-specific
                    // goes into this decryption; an exception from Base64 decoding, decryption or
                    // UTF-8 decoding becomes ERRORCODE_Failed_Decrypt.
                    string  strDataTmp = Encoding.UTF8.GetString( ARAP_Encryptor.EN_DecryptBytes(Convert.FromBase64String(strDataEncB64),ARAP_Parameter.strTeltefenKey,ARAP_Parameter.strTeltefenKey2));
                    // A decryption that yields an empty string is also treated as a failure.
                    if( !string.IsNullOrEmpty(strDataTmp) )
                    {
                        strResult = strDataTmp;
                    }
                    else
                    {
                        return ERRORCODE_Failed_Decrypt;
                    }
                }
                else
                {
                    // FENVINO_SendRequest does not reach this branch, because ParseResponse
                    // already rejects an empty result.
                    return ERRORCODE_OK;
                }
            }
            catch
            {
                return ERRORCODE_Failed_Decrypt;
            }

            return ERRORCODE_OK;
        }

        private string FENVINO1_DataPackInfo_ParseData()
        {
            // Cleared so that arResult is null whenever this step fails.
            arResult = null;

            try
            {
                JavaScriptSerializer   arJSser = new JavaScriptSerializer();
                arJSser.MaxJsonLength = Int32.MaxValue;
                arResult = arJSser.Deserialize<AR_ApiResult>( strResult );
            }
            catch( Exception e )
            {
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1, string.Format("WEB: Parse format failed. Err={0}\r\n", e.Message) );
                return ERRORCODE_Failed_ParseData;
            }

            // A null result is checked apart from thrown exceptions and gives the same ParseData
            // code.
            if( arResult == null )
            {
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1, string.Format("WEB: Parse data failed\r\n") );
                return ERRORCODE_Failed_ParseData;
            }

            return ERRORCODE_OK;
        }

    }
}
