/*
 * Uploads member settings (favorite fonts, loaded fonts, night mode, notify day) to
 * api/membersync/save and reads back the server's modified date. Callers set the str* input
 * properties, including strApiMode from the manual, auto or setting constants, and then call
 * FENVINO_SendRequest. It runs connect, parse, decrypt and data parse in that order, passing data
 * through strResponse, arResponse, strResult and arResult, and returns the first non-OK status. On
 * ERRORCODE_OK, arResult carries the modified_date the server returned.
 */
using System;
using System.Web.Script.Serialization;

namespace FontManagerClient.FENVINO_WebClient
{
    /// <summary>Save Member Info to Server</summary>
    public class FENVINO_MemberSync_Save
    {
        /// <summary>
        /// Serves both as the route name for WA_WebApiPost and as the path appended to
        /// strWebApiDomain.
        /// </summary>
        public static readonly string API_ADDR = "api/membersync/save";

        /// <summary>
        /// Status strings returned by FENVINO_SendRequest; each step reports its own failure
        /// through one of these.
        /// </summary>
        public static readonly string ERRORCODE_OK = "WEB_MSS_0";
        public static readonly string ERRORCODE_Failed_ConnectServer = "WEB_MSS_1";
        public static readonly string ERRORCODE_Failed_ContentType = "WEB_MSS_2";
        public static readonly string ERRORCODE_Failed_GetResult = "WEB_MSS_3";
        public static readonly string ERRORCODE_Failed_Decrypt = "WEB_MSS_4";
        public static readonly string ERRORCODE_Failed_ParseData = "WEB_MSS_5";
        public static readonly string ERRORCODE_Failed_ServerRejected = "WEB_MSS_6";

        private static readonly string API_REQUEST_NAME_MemberId = "member_id";
        private static readonly string API_REQUEST_NAME_MemberPwEnaB64 = "member_pw";
        private static readonly string API_REQUEST_NAME_DeviceId = "device_id";
        private static readonly string API_REQUEST_NAME_ClientDate = "client_date";
        private static readonly string API_REQUEST_NAME_ClientApVer = "client_ap_ver";
        private static readonly string API_REQUEST_NAME_FavoriteFont = "favorite_font";
        private static readonly string API_REQUEST_NAME_LoadedFont = "loaded_font";
        private static readonly string API_REQUEST_NAME_NightMode = "night_mode";
        private static readonly string API_REQUEST_NAME_NotifyDay = "notify_day";

        /// <summary>
        /// api_mode is sent verbatim; the three public values let callers choose a mode without
        /// spelling the string themselves.
        /// </summary>
        private static readonly string API_REQUEST_NAME_ApiMode = "api_mode";
        public static readonly string API_REQUEST_VALUE_ApiMode_Manual = "manual";
        public static readonly string API_REQUEST_VALUE_ApiMode_Auto = "auto";
        public static readonly string API_REQUEST_VALUE_ApiMode_Setting = "setting";

        private static readonly string API_RESPONSE_VALUE_ErrorCode_Ok = "0";
        
        /// <summary>
        /// Inputs read once by the connect step; a null in any of them produces an empty value in
        /// the request body.
        /// </summary>
        public string strFavoriteFont { get; set; }
        public string strLoadedFont { get; set; }
        public string strNightMode { get; set; }
        public string strNotifyDay { get; set; }
        public string strApiMode { get; set; }

        public string strContentType { get; set; }
        public string strResponse { get; set; }
        public AR_ApiResponse arResponse { get; set; }
        public class AR_ApiResponse
        {
            public string error_code { get; set; } // 0
            public string error_msg { get; set; } // ok, otherwise
            public string result { get; set; }
        }

        /// <summary>
        /// Decrypted JSON text written by the decrypt step and consumed by the data parse step;
        /// empty when no result came back.
        /// </summary>
        public string strResult { get; set; } // JsonText
        public AR_ApiResult arResult { get; set; }
        public class AR_ApiResult
        {
            public string modified_date { get; set; }
        }

        /// <summary>
        /// Decrypt is fed arResponse.result and data parse reads strResult, so each step relies on
        /// the property written by the one before it.
        /// </summary>
        public string FENVINO_SendRequest()
        {
            string strReturnCode = string.Empty;

            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR
                , string.Format("WEB: MemberSync Save: Start\r\n"));

            strReturnCode = FENVINO1_MemberSync_Save_ConnectServer();
            if (strReturnCode != ERRORCODE_OK) { return strReturnCode; }

            strReturnCode = FENVINO1_MemberSync_Save_ParseResponse();
            if (strReturnCode != ERRORCODE_OK) { return strReturnCode; }

            string strDataEncB64 = this.arResponse.result;
            strReturnCode = FENVINO1_MemberSync_Save_DecryptData(strDataEncB64);
            if (strReturnCode != ERRORCODE_OK) { return strReturnCode; }

            strReturnCode = FENVINO1_MemberSync_Save_ParseData();
            if (strReturnCode != ERRORCODE_OK) { return strReturnCode; }

            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR
                , string.Format("WEB: MemberSync Save: Done\r\n"));
            return ERRORCODE_OK;
        }

        private string FENVINO1_MemberSync_Save_ConnectServer()
        {
            // Cleared first so callers never see a previous reply after a failure.
            strResponse = string.Empty;

            // API Request
            string strMyMemberId = ARAP_UserInfo.strMemberId;
            string strMyMemberPwEnaB64 = ARAP_UserInfo.strMemberPwEnaB64;
            string strDeviceId = ARAP_CurrentDevice.strDeviceId;

            // The time is converted to UTC before formatting, so 09:25 local at UTC+8 is sent as
            // 01:25 UTC in yyyyMMddHHmmss form.
            DateTime dt = DateTime.Now;
            dt = dt.ToUniversalTime();
            string strClientDate = dt.ToString("yyyyMMddHHmmss"); // "20160921012500"
            string strClientApVer = ARAP_VersionInfo.strAppFileVersion;

            string strFavoriteFont = this.strFavoriteFont;
            string strLoadedFont = this.strLoadedFont;
            string strNightMode = this.strNightMode;
            string strNotifyDay = this.strNotifyDay;

            // Field order: member_id, member_pw, device_id, client_date, client_ap_ver,
            // favorite_font, loaded_font, night_mode, notify_day, api_mode. Id, device, version
            // and the two font fields pass through Uri.EscapeDataString, so a '&' or '=' inside a
            // font name cannot split the form fields. For example, "A&B" is sent as A%26B.
            string strApiMode = this.strApiMode;
            
            // Send the request to server
            string strRequestData = API_REQUEST_NAME_MemberId + "=" + Uri.EscapeDataString(strMyMemberId ?? string.Empty) + "&"
                + API_REQUEST_NAME_MemberPwEnaB64 + "=" + strMyMemberPwEnaB64 + "&"
                + API_REQUEST_NAME_DeviceId + "=" + Uri.EscapeDataString(strDeviceId ?? string.Empty) + "&"
                + API_REQUEST_NAME_ClientDate + "=" + strClientDate + "&"
                + API_REQUEST_NAME_ClientApVer + "=" + Uri.EscapeDataString(strClientApVer ?? string.Empty) + "&"
                + API_REQUEST_NAME_FavoriteFont + "=" + Uri.EscapeDataString(strFavoriteFont ?? string.Empty) + "&"
                + API_REQUEST_NAME_LoadedFont + "=" + Uri.EscapeDataString(strLoadedFont ?? string.Empty) + "&"
                + API_REQUEST_NAME_NightMode + "=" + strNightMode + "&"
                + API_REQUEST_NAME_NotifyDay + "=" + strNotifyDay + "&"
                + API_REQUEST_NAME_ApiMode + "=" + strApiMode;
            
            // API Processing
            string strResultText = string.Empty;
            string strResultCType = string.Empty;
            ARAP_WebApi objWebApi = new ARAP_WebApi();
            string strReturnCode = objWebApi.WA_WebApiPost(out strResultText, out strResultCType
                , API_ADDR, ARAP_ServerInfo.strWebApiDomain + "/" + API_ADDR
                , strRequestData);

            // Response check
            if (strReturnCode != ARAP_WebApi.ERRORCODE_OK
                || string.IsNullOrEmpty(strResultText))
            {
                // A non-OK transport code or a null or empty body gives
                // ERRORCODE_Failed_ConnectServer, with no log entry.
                return ERRORCODE_Failed_ConnectServer;
            }
            strResponse = strResultText;
            strContentType = strResultCType;

            return ERRORCODE_OK;
        }
        private string FENVINO1_MemberSync_Save_ParseResponse()
        {
            try
            {
                // The default JSON size limit is lifted, and malformed JSON is caught and reported
                // as ERRORCODE_Failed_GetResult.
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

            // Only an exact "0" passes, so a null or any other error_code returns
            // ERRORCODE_Failed_ServerRejected.
            if (!API_RESPONSE_VALUE_ErrorCode_Ok.Equals(arResponse.error_code))
            {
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
        /// <summary>
        /// Base64-decodes the result, decrypts it with ARAP_Parameter.strTeltefenKey and
        /// ARAP_DeviceInfo.strDeviceKey, and stores the UTF-8 text in strResult.
        /// </summary>
        private string FENVINO1_MemberSync_Save_DecryptData(string strDataEncB64)
        {
            try
            {
                // Reset first so an empty result or a failure cannot leave text from a previous
                // call behind.
                strResult = string.Empty;
                // A null or empty result returns OK with strResult left empty, and the data parse
                // step then handles that empty text.
                if (!string.IsNullOrEmpty(strDataEncB64))
                {
                    string strDecText = System.Text.Encoding.UTF8.GetString(
                        ARAP_Encryptor.EN_DecryptBytes(Convert.FromBase64String(strDataEncB64)
                        , ARAP_Parameter.strTeltefenKey
                        , ARAP_DeviceInfo.strDeviceKey));
                    // Decrypted bytes that give no text are a failure; bad Base64 or a decryptor
                    // exception reaches the catch and gives the same status.
                    if (!string.IsNullOrEmpty(strDecText))
                    {
                        this.strResult = strDecText;
                    }
                    else
                    {
                        return ERRORCODE_Failed_Decrypt;
                    }
                }
                else
                {
                    // pass
                    return ERRORCODE_OK;
                }
            }
            catch
            {
                return ERRORCODE_Failed_Decrypt;
            }
            return ERRORCODE_OK;
        }
        private string FENVINO1_MemberSync_Save_ParseData()
        {
            // Cleared before parsing so that on any failure arResult is null rather than a stale
            // object.
            arResult = null;

            try
            {
                JavaScriptSerializer javaScriptSerializer = new JavaScriptSerializer();
                javaScriptSerializer.MaxJsonLength = Int32.MaxValue;
                this.arResult = javaScriptSerializer.Deserialize<AR_ApiResult>(strResult);
            }
            catch (Exception e)
            {
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1
                    , string.Format("WEB: Parse format failed. Err={0}\r\n", e.Message));
                return ERRORCODE_Failed_ParseData;
            }
            // A successful deserialize can still yield null, for example for the JSON text null,
            // and that case is reported as a data parse failure too.
            if (arResult == null)
            {
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1
                    , string.Format("WEB: Parse data failed\r\n"));
                return ERRORCODE_Failed_ParseData;
            }

            return ERRORCODE_OK;
        }
    }
}
