/*
 * Runs the import-start call: posts the member's credentials, device id, a UTC timestamp, the app
 * version and strLastMemberEm as a form body. It then checks the JSON reply's error_code,
 * Base64-decodes and decrypts the reply's result field, and parses the decrypted text as JSON into
 * arResult. FENVINO_SendRequest drives four private steps in a fixed order; each returns a Web_IM_
 * code, and any code other than ERRORCODE_OK stops the chain. Data passes through instance
 * properties, strResponse to arResponse to strResult to arResult, so each step relies on the one
 * before it having filled its input.
 */
using System;

namespace FontManagerClient.FENVINO_WebClient
{
    public class FENVINO_Import_Start
    {
        /// <summary>
        /// Relative path; it is appended after ARAP_ServerInfo.strWebApiDomain and a slash to form
        /// the URL, and is also passed on its own to WA_WebApiPost.
        /// </summary>
        private static readonly string API_ADDR = "api/import/start";

        /// <summary>
        /// Codes returned by FENVINO_SendRequest; Web_IM_0 is the only success value, and callers
        /// compare against these strings exactly.
        /// </summary>
        public static readonly string ERRORCODE_OK = "Web_IM_0";
        public static readonly string ERRORCODE_Failed_ConnectServer = "Web_IM_1";
        public static readonly string ERRORCODE_Failed_ContentType = "Web_IM_2";
        public static readonly string ERRORCODE_Failed_GetResult = "Web_IM_3";
        public static readonly string ERRORCODE_Failed_Decrypt = "Web_IM_4";
        public static readonly string ERRORCODE_Failed_ParseData = "Web_IM_5";
        public static readonly string ERRORCODE_Failed_ServerRejected = "Web_IM_6";
        public static readonly string ERRORCODE_Failed_LogInRejected = "Web_IM_7";
        public static readonly string ERRORCODE_Failed_LogInRejectedWithErrorMsg = "Web_IM_8";

        private static readonly string API_REQUEST_NAME_MemberId = "member_id";
        private static readonly string API_REQUEST_NAME_MemberPw = "member_pw";
        private static readonly string API_REQUEST_NAME_DeviceId = "device_id";

        private static readonly string API_REQUEST_NAME_ClientDate = "client_date";

        private static readonly string API_REQUEST_NAME_ClientApVer = "client_ap_ver";

        private static readonly string API_REQUEST_NAME_LastMemberEm = "last_member_em";

        /// <summary>
        /// Sent as last_member_em and read once per request, so it must be set before
        /// FENVINO_SendRequest; a null value becomes an empty field, because string concatenation
        /// treats null as empty.
        /// </summary>
        public string strLastMemberEm { get; set; }

        public string strContentType { get; set; }

        public string strResponse { get; set; }

        /// <summary>
        /// Server error_code values, matched by exact string equality, so "0" succeeds while "00"
        /// falls to the generic rejection.
        /// </summary>
        private static readonly string API_RESPONSE_VALUE_ErrorCode_Ok = "0";
        private static readonly string API_RESPONSE_VALUE_ErrorCode_LogInRejected1 = "116";
        private static readonly string API_RESPONSE_VALUE_ErrorCode_LogInRejected2 = "118";
        private static readonly string API_RESPONSE_VALUE_ErrorCode_LogInRejectedWithErrorMsg = "126";

        public AR_ApiResponse arResponse { get; set; }

        public AR_ApiErrorMsg arErrorMsg { get; set; }

        /// <summary>
        /// Runs connect, envelope check, decrypt and data parse in that order and returns the first
        /// failure code as it is, skipping the later steps; after a failure the properties hold
        /// whatever the failing step left. The Done log line is written only on full success.
        /// </summary>
        public string FENVINO_SendRequest()
        {
            string strErrorCode = string.Empty;

            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("WEB: Import Start: Start\r\n"));

            strErrorCode = FENVINO1_Import_Start_ConnectServer();
            if (strErrorCode != ERRORCODE_OK)
            {
                return strErrorCode;
            }

            strErrorCode = FENVINO1_Import_Start_ParseResponse();
            if (strErrorCode != ERRORCODE_OK)
            {
                return strErrorCode;
            }

            // Reached only after error_code was "0"; the result field may be empty or null, which
            // the decrypt step accepts.
            string strResultEnaB64 = arResponse.result;

            strErrorCode = FENVINO1_Import_Start_DecryptData(strResultEnaB64);
            if (strErrorCode != ERRORCODE_OK)
            {
                return strErrorCode;
            }

            strErrorCode = FENVINO1_Import_Start_ParseData();
            if (strErrorCode != ERRORCODE_OK)
            {
                return strErrorCode;
            }

            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("WEB: Import Start: Done\r\n"));

            return ERRORCODE_OK;
        }

        /// <summary>
        /// Builds the form body and posts it. Any transport error from ARAP_WebApi, or an empty
        /// body even with ARAP_WebApi.ERRORCODE_OK, becomes Web_IM_1; strResponse is cleared first,
        /// so it stays empty after that failure.
        /// </summary>
        private string FENVINO1_Import_Start_ConnectServer()
        {
            strResponse = string.Empty;

            string strMemberId = ARAP_UserInfo.strMemberId;
            string strMemberPwEnaB64 = ARAP_UserInfo.strMemberPwEnaB64;
            string strDeviceId = ARAP_CurrentDevice.strDeviceId;
            string strClientDate;
            string strClientApVer;
            string strLastMemberEmB64;

            // 현재 시간 (UTC)
            System.DateTime curUTC = DateTime.Now;
            curUTC = curUTC.ToUniversalTime();
            // Fourteen digits on a 24-hour clock; for example, at UTC+9 a local time of 09:30:05
            // becomes 00:30:05 UTC, so the string ends in 003005.
            strClientDate = curUTC.ToString("yyyyMMddHHmmss");

            strClientApVer = ARAP_VersionInfo.strAppFileVersion;
            strLastMemberEmB64 = strLastMemberEm;

            string strPostData;
            // Pairs are written as name=value and joined by & in this fixed order, with each value
            // inserted as it is.
            strPostData =
                API_REQUEST_NAME_MemberId + "=" + strMemberId + "&" +
                API_REQUEST_NAME_MemberPw + "=" + strMemberPwEnaB64 + "&" +
                API_REQUEST_NAME_DeviceId + "=" + strDeviceId + "&" +

                API_REQUEST_NAME_ClientDate + "=" + strClientDate + "&" +

                API_REQUEST_NAME_ClientApVer + "=" + strClientApVer + "&" +

                API_REQUEST_NAME_LastMemberEm + "=" + strLastMemberEmB64;

            string strResult = string.Empty;
            string strContentType = string.Empty;
            ARAP_WebApi aWebApi = new ARAP_WebApi();
            string strErrorCode = aWebApi.WA_WebApiPost(out strResult, out strContentType, API_ADDR,
                ARAP_ServerInfo.strWebApiDomain + "/" + API_ADDR, strPostData);

            if ((strErrorCode != ARAP_WebApi.ERRORCODE_OK) || string.IsNullOrEmpty(strResult))
            {
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1, string.Format("WEB: Connecting. Err={0}\r\n", strErrorCode));
                return ERRORCODE_Failed_ConnectServer;
            }

            strResponse = strResult;
            this.strContentType = strContentType;

            return ERRORCODE_OK;
        }

        /// <summary>
        /// Deserializes strResponse into arResponse, and malformed JSON gives Web_IM_3. Codes are
        /// then tested from the most specific to the least: "126" gives Web_IM_8, and "116" or
        /// "118" give Web_IM_7.
        /// </summary>
        private string FENVINO1_Import_Start_ParseResponse()
        {
            try
            {
                var serializer = new System.Web.Script.Serialization.JavaScriptSerializer();
                // Lifts the serializer's default length cap, so a large reply is not rejected for
                // its size alone.
                serializer.MaxJsonLength = Int32.MaxValue;
                arResponse = serializer.Deserialize<AR_ApiResponse>(strResponse);
            }
            catch (Exception e)
            {
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1, string.Format("WEB: Parse response failed. Err={0}\r\n", e.Message));
                return ERRORCODE_Failed_GetResult;
            }

            if (API_RESPONSE_VALUE_ErrorCode_LogInRejectedWithErrorMsg.Equals(arResponse.error_code))
            {
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1, string.Format("WEB: Server ErrorCode {0}\r\n", arResponse.error_code));
                return ERRORCODE_Failed_LogInRejectedWithErrorMsg;
            }

            // This must stay ahead of the generic non-"0" test below, which would otherwise report
            // 116 and 118 as Web_IM_6.
            if (API_RESPONSE_VALUE_ErrorCode_LogInRejected1.Equals(arResponse.error_code) ||
                API_RESPONSE_VALUE_ErrorCode_LogInRejected2.Equals(arResponse.error_code))
            {
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1, string.Format("WEB: Server ErrorCode {0}\r\n", arResponse.error_code));
                return ERRORCODE_Failed_LogInRejected;
            }

            // Any other non-"0" value, such as "500", becomes ServerRejected, as does a response
            // with no error_code.
            if (!API_RESPONSE_VALUE_ErrorCode_Ok.Equals(arResponse.error_code))
            {
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1, string.Format("WEB: Server ErrorCode {0}\r\n", arResponse.error_code));
                return ERRORCODE_Failed_ServerRejected;
            }

            return ERRORCODE_OK;
        }

        /// <summary>
        /// Decodes the Base64 text to bytes, decrypts them with the two ARAP_Parameter keys and
        /// reads the output as UTF-8 into strResult. Bad Base64, an exception from the decryptor or
        /// an empty plaintext each give Web_IM_4. Empty or null input is not an error: strResult
        /// stays empty, ERRORCODE_OK is returned, and the parse step then handles the empty text.
        /// </summary>
        private string FENVINO1_Import_Start_DecryptData(string strDataEnaB64)
        {
            // Cleared first, so a failed call never leaves an earlier call's plaintext in
            // strResult.
            strResult = string.Empty;

            try
            {
                if (!String.IsNullOrEmpty(strDataEnaB64))
                {
                    string strResultTemp = System.Text.Encoding.UTF8.GetString(
                        ARAP_Encryptor.EN_DecryptBytes(
                            System.Convert.FromBase64String(strDataEnaB64),
                            ARAP_Parameter.strTeltefenKey,
                            ARAP_Parameter.strTeltefenKey2));

                    if (string.IsNullOrEmpty(strResultTemp))
                    {
                        return ERRORCODE_Failed_Decrypt;
                    }

                    strResult = strResultTemp;
                }
                else
                {
                    return ERRORCODE_OK;
                }
            }
            catch (Exception)
            {
                return ERRORCODE_Failed_Decrypt;
            }

            return ERRORCODE_OK;
        }

        public string strResult { get; set; }

        public AR_ApiResult arResult { get; set; }

        /// <summary>
        /// Parses the decrypted text in strResult into arResult, where only last_device_key is
        /// mapped. A serializer exception, or a null result such as plaintext reading null, gives
        /// Web_IM_5.
        /// </summary>
        private string FENVINO1_Import_Start_ParseData()
        {
            arResult = null;

            try
            {
                var serializer = new System.Web.Script.Serialization.JavaScriptSerializer();
                serializer.MaxJsonLength = Int32.MaxValue;
                arResult = serializer.Deserialize<AR_ApiResult>(strResult);
            }
            catch (Exception e)
            {
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1, string.Format("WEB: Parse format failed. Err={0}\r\n", e.Message));
                return ERRORCODE_Failed_ParseData;
            }

            if (arResult == null)
            {
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1, string.Format("WEB: Parse data failed\r\n"));
                return ERRORCODE_Failed_ParseData;
            }

            return ERRORCODE_OK;
        }

        #region AR_ApiResponse

        /// <summary>
        /// Outer JSON reply; its result field carries the Base64 ciphertext that the decrypt step
        /// turns into the text parsed as AR_ApiResult.
        /// </summary>
        public class AR_ApiResponse
        {
            public string error_code { get; set; }
            public string error_msg { get; set; }
            public string result { get; set; }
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

        #region AR_ApiResult

        public class AR_ApiResult
        {
            public string last_device_key { get; set; }
        }

        #endregion
    }
}
