/*
 * Asks the server which fonts the signed-in member's device may use and turns the encrypted reply
 * into a list of font authorizations. FENVINO_SendRequest runs four private steps in a fixed
 * order: connect, parse the outer reply, decrypt its result field, then parse the decrypted JSON.
 * It stops at the first step that returns anything but ERRORCODE_OK and passes that code back
 * unchanged. The steps hand data to one another only through the public properties, each reading
 * what the step before it stored, so arResult is meaningful only after an OK return.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web.Script.Serialization;

namespace FontManagerClient.FENVINO_WebClient
{
    public class FENVINO_DataPack_Auth
    {
        /// <summary>
        /// Relative path, used on its own and also joined to the web API domain with a slash to
        /// form the full address.
        /// </summary>
        private static readonly string API_ADDR = "api/datapack/auth";

        /// <summary>
        /// Status codes returned by FENVINO_SendRequest; callers compare them as exact strings, and
        /// each one names the step that stopped the request.
        /// </summary>
        public static readonly string ERRORCODE_OK = "Web_DA_0";
        public static readonly string ERRORCODE_Failed_ConnectServer = "Web_DA_1";
        public static readonly string ERRORCODE_Failed_ContentType = "Web_DA_2";
        public static readonly string ERRORCODE_Failed_GetResult = "Web_DA_3";
        public static readonly string ERRORCODE_Failed_Decrypt = "Web_DA_4";
        public static readonly string ERRORCODE_Failed_ParseData = "Web_DA_5";
        public static readonly string ERRORCODE_Failed_ServerRejected = "Web_DA_6";
        public static readonly string ERRORCODE_Failed_ServerNoData = "Web_DA_7";

        private static readonly string API_REQUEST_NAME_MemberId    = "member_id";
        private static readonly string API_REQUEST_NAME_MemberPwEnaB64 = "member_pw";
        private static readonly string API_REQUEST_NAME_DeviceId    = "device_id";
        private static readonly string API_REQUEST_NAME_ClientDate  = "client_date";
        private static readonly string API_REQUEST_NAME_ClientApVer = "client_ap_ver";
        private static readonly string API_REQUEST_NAME_DeviceOs    = "device_os";
        /// <summary>
        /// Success is the exact text "0"; any other error_code, null included, is treated as a
        /// rejection.
        /// </summary>
        private static readonly string API_RESPONSE_VALUE_ErrorCode_Ok = "0";

        /// <summary>
        /// Outer JSON reply; result carries the payload as Base64 of encrypted bytes, which
        /// DecryptData turns back into JSON for AR_ApiResult.
        /// </summary>
        public class AR_ApiResponse
        {
            public string error_code { get; set; }
            public string error_msg { get; set; }
            public string version { get; set; }
            public string date13 { get; set; }
            public string result { get; set; }
        }
        /// <summary>
        /// One entry of the decrypted payload; every field stays text as the server sent it.
        /// </summary>
        public class AR_ApiResultItem
        {
            public string font_id { get; set; }
            public string auth_mode { get; set; }
            public string expired_time { get; set; }
        }
        public class AR_ApiResult
        {
            public List<AR_ApiResultItem> font_auth { get; set; }
        }

        /// <summary>
        /// Raw reply body and its content type, emptied at the start of ConnectServer and filled
        /// only when the post succeeds.
        /// </summary>
        public string  strContentType { get; set; }
        public string  strResponse { get; set; }
        /// <summary>
        /// Not cleared at the start of a request, so after a failed connect it still holds the
        /// reply from an earlier call.
        /// </summary>
        public AR_ApiResponse arResponse { get; set; }

        /// <summary>
        /// Decrypted JSON text; arResult below holds its parsed form, and each is reset by the step
        /// that fills it.
        /// </summary>
        public string  strResult { get; set; }
        public AR_ApiResult arResult { get; set; }
        
        public string FENVINO_SendRequest()
        {
            string strRet = string.Empty;

            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("WEB: DA Get: Start\r\n"));

            // Each step returns one of this class's codes, so a non-OK value can go back to the
            // caller as it is.
            strRet = FENVINO1_DataPackAuth_ConnectServer();
            if( strRet != ERRORCODE_OK )
            {
                return strRet;
            }

            strRet = FENVINO1_DataPackAuth_ParseResponse();
            if( strRet != ERRORCODE_OK )
            {
                return strRet;
            }

            // ParseResponse has already returned ServerNoData for an empty result, so this value
            // is non-empty here.
            string   strDataEncB64 = (arResponse.result);

            strRet = FENVINO1_DataPackAuth_DecryptData(strDataEncB64);
            if( strRet != ERRORCODE_OK )
            {
                return strRet;
            }

            strRet = FENVINO1_DataPackAuth_ParseData();
            if( strRet != ERRORCODE_OK )
            {
                return strRet;
            }

            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("WEB: DA Get: Done\r\n"));

            return ERRORCODE_OK;
        }

        private string FENVINO1_DataPackAuth_ConnectServer( )
        {
            // Request to TeltefenServer and get response

            strResponse = string.Empty;

            // These values come from shared static state; a null one ends up as an empty field in
            // the body rather than failing here.
            string  strMemberId        = ARAP_UserInfo.strMemberId;
            string  strPassWord        = ARAP_UserInfo.strMemberPwEnaB64;
            string  strDeviceId     = ARAP_CurrentDevice.strDeviceId;

            // Current time converted to UTC and written as a 14-digit stamp, year first, down to
            // seconds.
            string  strClientDate   = DateTime.Now.ToUniversalTime().ToString( "yyyyMMddHHmmss" );
            string  strClientApVer  = ARAP_VersionInfo.strAppFileVersion;
            string  strDeviceOs     = ARAP_CurrentDevice.strDeviceOs;
            // Each value is URL encoded before joining, so '&', '=' or '+' inside a value keep
            // their meaning in the form body. The password was escaped when it was entered.
            string  strApiPostBody  = API_REQUEST_NAME_MemberId     + "=" + Uri.EscapeDataString(strMemberId ?? string.Empty)    + "&" +
                                      API_REQUEST_NAME_MemberPwEnaB64 + "=" + strPassWord                                        + "&" +
                                      API_REQUEST_NAME_DeviceId     + "=" + Uri.EscapeDataString(strDeviceId ?? string.Empty)    + "&" +
                                      API_REQUEST_NAME_ClientDate   + "=" + Uri.EscapeDataString(strClientDate ?? string.Empty)  + "&" +
                                      API_REQUEST_NAME_ClientApVer  + "=" + Uri.EscapeDataString(strClientApVer ?? string.Empty) + "&" +
                                      API_REQUEST_NAME_DeviceOs     + "=" + Uri.EscapeDataString(strDeviceOs ?? string.Empty);

            string  strContent = string.Empty;
            string  strContentTypeTmp = string.Empty;
            ARAP_WebApi    apGWeb = new ARAP_WebApi();
            // The out values are copied to the properties only after the checks below pass, so a
            // failure leaves strResponse empty.
            string  strRet = apGWeb.WA_WebApiPost( out strContent, out strContentTypeTmp,
                                                                        API_ADDR, ARAP_ServerInfo.strWebApiDomain+"/"+API_ADDR,
                                                                        strApiPostBody );
            // An empty body counts as a connection failure too, so the later steps never parse
            // empty text.
            if( (strRet != ARAP_WebApi.ERRORCODE_OK) || string.IsNullOrEmpty(strContent) )
            {
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1, string.Format("WEB: Connecting. Err={0}\r\n", strRet) );
                return ERRORCODE_Failed_ConnectServer;
            }

            strResponse    = strContent;
            strContentType = strContentTypeTmp;

            return ERRORCODE_OK;
        }

        private string FENVINO1_DataPackAuth_ParseResponse()
        {
            try
            {
                JavaScriptSerializer   arJSser = new JavaScriptSerializer();
                // Lifts the serializer's default length limit so that a large encrypted result is
                // not rejected.
                arJSser.MaxJsonLength = Int32.MaxValue;
                arResponse = arJSser.Deserialize<AR_ApiResponse>( strResponse );
            }
            catch( Exception e )
            {
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1, string.Format("WEB: Parse response failed. Err={0}\r\n", e.Message) );
                return ERRORCODE_Failed_GetResult;
            }

            // Plain string comparison, so values such as "00" or " 0" count as rejections.
            if( (arResponse.error_code != API_RESPONSE_VALUE_ErrorCode_Ok) )
            {
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1, string.Format("WEB: Server ErrorCode {0}\r\n", arResponse.error_code) );
                return ERRORCODE_Failed_ServerRejected;
            }

            // An OK reply without a result is logged as no update needed, yet it still returns a
            // failure code; a caller that treats this case as benign must test for
            // ERRORCODE_Failed_ServerNoData.
            if( string.IsNullOrEmpty(arResponse.result) )
            {
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.INFOR, 1, string.Format("WEB: No need to update.  Ignore.\r\n") );
                return ERRORCODE_Failed_ServerNoData;
            }

            return ERRORCODE_OK;
        }

        private string FENVINO1_DataPackAuth_DecryptData( string strDataEncB64 )
        {
            try
            {
                // Cleared first so that a failed decrypt leaves no text from a previous call.
                strResult = string.Empty;
                if( !string.IsNullOrEmpty( strDataEncB64 ) )
                {
                    // Base64 decoding, decryption with the shared key and this device's key, and
                    // UTF-8 decoding happen in one expression; an exception from any of them lands
                    // in the catch and becomes ERRORCODE_Failed_Decrypt.
                    string  strDataTmp = Encoding.UTF8.GetString( ARAP_Encryptor.EN_DecryptBytes(Convert.FromBase64String(strDataEncB64),(ARAP_Parameter.strTeltefenKey),(ARAP_DeviceInfo.strDeviceKey)) );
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
                    // Empty input counts as success with an empty strResult; FENVINO_SendRequest
                    // does not reach this branch, because ParseResponse rejects an empty result
                    // first.
                    return ERRORCODE_OK;
                }
            }
            catch
            {
                return ERRORCODE_Failed_Decrypt;
            }

            return ERRORCODE_OK;
        }

        private string FENVINO1_DataPackAuth_ParseData()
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

            // A null result is checked apart from thrown exceptions, so both cases give the same
            // ParseData code.
            if( arResult == null )
            {
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1, string.Format("WEB: Parse data failed\r\n") );
                return ERRORCODE_Failed_ParseData;
            }

            return ERRORCODE_OK;
        }

    }
}
