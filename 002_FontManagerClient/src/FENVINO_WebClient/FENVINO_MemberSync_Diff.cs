/*
 * Fetches member settings from api/membersync/diff, sending strModifiedDate with the request.
 * FENVINO_SendRequest runs four steps in a fixed order, each feeding the next through instance
 * properties. Connect fills strResponse; parse fills arResponse and checks error_code; decrypt
 * turns the Base64 result into text in strResult; and data parse turns that text into arResult.
 * The first step that returns anything other than ERRORCODE_OK stops the run, and its code is
 * returned. Callers set strModifiedDate before the call and read arResult after ERRORCODE_OK.
 */
using System;
using System.Web.Script.Serialization;

namespace FontManagerClient.FENVINO_WebClient
{
    /// <summary>Sync Member Info from Server</summary>
    public class FENVINO_MemberSync_Diff
    {
        /// <summary>
        /// Used both as the route name passed to WA_WebApiPost and as the path appended to
        /// strWebApiDomain.
        /// </summary>
        public static readonly string API_ADDR = "api/membersync/diff";

        /// <summary>
        /// Status strings returned by FENVINO_SendRequest; each step maps its own failure to one of
        /// these.
        /// </summary>
        public static readonly string ERRORCODE_OK = "WEB_MSD_0";
        public static readonly string ERRORCODE_Failed_ConnectServer = "WEB_MSD_1";
        public static readonly string ERRORCODE_Failed_ContentType = "WEB_MSD_2";
        public static readonly string ERRORCODE_Failed_GetResult = "WEB_MSD_3";
        public static readonly string ERRORCODE_Failed_Decrypt = "WEB_MSD_4";
        public static readonly string ERRORCODE_Failed_ParseData = "WEB_MSD_5";
        public static readonly string ERRORCODE_Failed_ServerRejected = "WEB_MSD_6";

        private static readonly string API_REQUEST_NAME_MemberId = "member_id";
        private static readonly string API_REQUEST_NAME_MemberPwEnaB64 = "member_pw";
        private static readonly string API_REQUEST_NAME_DeviceId = "device_id";
        private static readonly string API_REQUEST_NAME_ClientDate = "client_date";
        private static readonly string API_REQUEST_NAME_ClientApVer = "client_ap_ver";
        private static readonly string API_REQUEST_NAME_ModifiedDate = "modified_date";

        private static readonly string API_RESPONSE_VALUE_ErrorCode_Ok = "0";

        /// <summary>
        /// Input set by the caller and sent as modified_date; a null value is sent as an empty
        /// string.
        /// </summary>
        public string strModifiedDate { get; set; }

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
        /// Decrypted JSON text written by the decrypt step and read by the data parse step; it is
        /// empty when the server sent no result.
        /// </summary>
        public string strResult { get; set; } // JsonText
        public AR_ApiResult arResult { get; set; }
        public class AR_ApiResult
        {
            public string modified_date { get; set; }
            public string favorite_font { get; set; }
            public string loaded_font { get; set; }
            public string night_mode { get; set; }
            public string notify_day { get; set; }
        }

        /// <summary>
        /// Each step depends on the property the previous one wrote: decrypt takes
        /// arResponse.result, and data parse reads strResult, so the steps cannot be reordered.
        /// </summary>
        public string FENVINO_SendRequest()
        {
            string strReturnCode = string.Empty;

            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR
                , string.Format("WEB: MemberSync Diff: Start\r\n"));

            strReturnCode = FENVINO1_MemberSync_Diff_ConnectServer();
            if (strReturnCode != ERRORCODE_OK) { return strReturnCode; }

            strReturnCode = FENVINO1_MemberSync_Diff_ParseResponse();
            if (strReturnCode != ERRORCODE_OK) { return strReturnCode; }

            string strDataEncB64 = this.arResponse.result;
            strReturnCode = FENVINO1_MemberSync_Diff_DecryptData(strDataEncB64);
            if (strReturnCode != ERRORCODE_OK) { return strReturnCode; }

            strReturnCode = FENVINO1_MemberSync_Diff_ParseData();
            if (strReturnCode != ERRORCODE_OK) { return strReturnCode; }

            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR
                , string.Format("WEB: MemberSync Diff: Done\r\n"));
            return ERRORCODE_OK;
        }
        
        private string FENVINO1_MemberSync_Diff_ConnectServer()
        {
            // Cleared first so a failed call never exposes an earlier reply.
            strResponse = string.Empty;

            // API Request
            string strMyMemberId = ARAP_UserInfo.strMemberId;
            string strMyMemberPwEnaB64 = ARAP_UserInfo.strMemberPwEnaB64;
            string strDeviceId = ARAP_CurrentDevice.strDeviceId;

            // UTC is used so the sent time does not depend on the client's zone; 09:25 local at
            // UTC+8 goes out as 01:25 UTC.
            DateTime dt = DateTime.Now;
            dt = dt.ToUniversalTime();
            string strClientDate = dt.ToString("yyyyMMddHHmmss"); // "20160921012500"
            string strClientApVer = ARAP_VersionInfo.strAppFileVersion;
            
            // Member id, device id, app version and modified date go through Uri.EscapeDataString,
            // and nulls become empty strings first because that method rejects null. For example,
            // "a b" is sent as a%20b. The password and client date are appended as they are.
            string strModifiedDate = this.strModifiedDate;

            // Send the request to server
            string strRequestData = API_REQUEST_NAME_MemberId + "=" + Uri.EscapeDataString(strMyMemberId ?? string.Empty) + "&"
                + API_REQUEST_NAME_MemberPwEnaB64 + "=" + strMyMemberPwEnaB64 + "&"
                + API_REQUEST_NAME_DeviceId + "=" + Uri.EscapeDataString(strDeviceId ?? string.Empty) + "&"
                + API_REQUEST_NAME_ClientDate + "=" + strClientDate + "&"
                + API_REQUEST_NAME_ClientApVer + "=" + Uri.EscapeDataString(strClientApVer ?? string.Empty) + "&"
                + API_REQUEST_NAME_ModifiedDate + "=" + Uri.EscapeDataString(strModifiedDate ?? string.Empty);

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
                // A non-OK transport code or an empty body returns ERRORCODE_Failed_ConnectServer;
                // this path writes no log entry.
                return ERRORCODE_Failed_ConnectServer;
            }
            strResponse = strResultText;
            strContentType = strResultCType;

            return ERRORCODE_OK;
        }
        private string FENVINO1_MemberSync_Diff_ParseResponse()
        {
            try
            {
                // The size limit is lifted so a large reply still deserializes, and malformed JSON
                // goes to the catch below.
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

            // Only an exact "0" passes; a missing error_code is null and therefore counts as a
            // server rejection.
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
        /// Decodes the Base64 text, decrypts the bytes with ARAP_Parameter.strTeltefenKey and
        /// ARAP_DeviceInfo.strDeviceKey, and reads them as UTF-8 into strResult.
        /// </summary>
        private string FENVINO1_MemberSync_Diff_DecryptData(string strDataEncB64)
        {
            try
            {
                // Reset before anything else so an empty or failed result never leaves text from
                // an earlier call for the data parse step.
                strResult = string.Empty;
                // An empty or null result is not an error here: the method returns OK with
                // strResult empty and leaves the data parse step to decide.
                if (!string.IsNullOrEmpty(strDataEncB64))
                {
                    string strDecText = System.Text.Encoding.UTF8.GetString(
                        ARAP_Encryptor.EN_DecryptBytes(Convert.FromBase64String(strDataEncB64)
                        , ARAP_Parameter.strTeltefenKey
                        , ARAP_DeviceInfo.strDeviceKey));
                    // Decryption that yields no text is a failure, and invalid Base64 or an
                    // exception from the decryptor is caught below and gives the same code.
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
        /// <summary>
        /// Deserializes strResult into arResult and treats both exceptions and a null outcome as
        /// ERRORCODE_Failed_ParseData.
        /// </summary>
        private string FENVINO1_MemberSync_Diff_ParseData()
        {
            // Reset to null first so a failed parse never leaves the previous object readable.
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
            // Deserializing can succeed yet return null, for example for the JSON text null, so
            // this is checked separately from the catch.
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
