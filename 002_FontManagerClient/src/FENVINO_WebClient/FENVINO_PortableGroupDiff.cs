/*
 * Sends the client's list of known portable groups with their versions to the server and receives
 * an encrypted list of group entries, each carrying an action field. FENVINO_SendRequest runs four
 * steps in order, and each step reads what the previous one stored on the instance. First it posts
 * the form and keeps the raw body. Then it deserializes the body into arResponse and requires
 * error_code "0". Next it Base64-decodes and decrypts arResponse.result into strResult as UTF-8
 * JSON. Finally it deserializes strResult into arResult. The first step that does not return
 * ERRORCODE_OK stops the chain, and its code is returned.
 */
using System;
using System.Collections.Generic;
using System.Web.Script.Serialization;

namespace FontManagerClient.FENVINO_WebClient
{
    public class FENVINO_PortableGroupDiff
    {
        #region ::: Public Member :::

        /// <summary>
        /// Used as the API name for the web helper and, after the domain and a slash, as the
        /// request URL.
        /// </summary>
        public static readonly string API_ADDR = @"api/portablegroup/diff";

        /// <summary>
        /// Status codes returned by FENVINO_SendRequest. Only ERRORCODE_OK means success; ContentType
        /// is declared but never returned.
        /// </summary>
        public static readonly string ERRORCODE_OK                   = "WEB_PGD_0";
        public static readonly string ERRORCODE_Failed_ConnectServer = "WEB_PGD_1";
        public static readonly string ERRORCODE_Failed_ContentType   = "WEB_PGD_2";
        public static readonly string ERRORCODE_Failed_GetResult      = "WEB_PGD_3";
        public static readonly string ERRORCODE_Failed_Decrypt        = "WEB_PGD_4";
        public static readonly string ERRORCODE_Failed_ParseData      = "WEB_PGD_5";
        public static readonly string ERRORCODE_Failed_ServerRejected = "WEB_PGD_6";

        #endregion




        #region ::: Inner Member :::

        private static readonly string API_REQUEST_NAME_MemberId             = @"member_id";
        private static readonly string API_REQUEST_NAME_MemberPwEnaB64     = @"member_pw";
        private static readonly string API_REQUEST_NAME_DeviceId             = @"device_id";
        private static readonly string API_REQUEST_NAME_ClientDate           = @"client_date";
        private static readonly string API_REQUEST_NAME_ClientApVer = @"client_ap_ver";
        /// <summary>
        /// Field that carries strInputListClientSnVer, the one request value supplied by the caller
        /// rather than read from shared user, device or version state.
        /// </summary>
        private static readonly string API_REQUEST_NAME_ClientSnVer = @"client_sn_ver";

        /// <summary>
        /// Compared ordinally with the reply's error_code; anything else, including null, is
        /// reported as a rejection.
        /// </summary>
        private static readonly string API_RESPONSE_VALUE_SafeErrorCode = @"0";

        /// <summary>
        /// Public lowercase action keywords for callers. Matching them with string equality is
        /// case-sensitive, so "New" would not equal API_DATA_CLIENTACTION_VALUE_NEW.
        /// </summary>
        public static readonly string API_DATA_CLIENTACTION_VALUE_NEW    = @"new";
        public static readonly string API_DATA_CLIENTACTION_VALUE_PASS   = @"pass";
        public static readonly string API_DATA_CLIENTACTION_VALUE_UPDATE = @"update";
        public static readonly string API_DATA_CLIENTACTION_VALUE_DELETE = @"delete";
        public static readonly string API_DATA_CLIENTACTION_VALUE_CLOSE  = @"close";
        #endregion




        #region ::: Input/Output Param :::

        /// <summary>
        /// Caller-supplied text sent as client_sn_ver. The class does not build it from
        /// InputClientSnVerItem, so it must already be in the form the server reads. The empty
        /// default sends an empty field.
        /// </summary>
        public string strInputListClientSnVer = string.Empty;

        public string strContentType { get; set; }
        public string strResponse { get; set; }

        public AR_ApiResponse arResponse { get; set; }
        public string strResult { get; set; } 

        /// <summary>
        /// Decoded reply. It is null until ParseData succeeds and is reset to null at the start of
        /// each ParseData call.
        /// </summary>
        public AR_ApiResult arResult { get; set; }

        #endregion




        #region ::: Api :::

        public string FENVINO_SendRequest()
        {
            string strErrCode = string.Empty;

            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format(@"WEB: PG Diff: Start" + "\r\n"));

            strErrCode = FENVINO1_PortableGroup_Diff_ConnectServer();
            if (strErrCode != ERRORCODE_OK)
                return strErrCode;

            strErrCode = FENVINO1_PortableGroup_Diff_ParseResponse();
            if (strErrCode != ERRORCODE_OK)
                return strErrCode;

            // The encrypted payload arrives as a Base64 string inside the outer JSON reply, so it
            // is taken only after the error_code check has passed.
            var strDataEncB64 = this.arResponse.result;

            strErrCode = FENVINO1_PortableGroupDiff_DecryptData(strDataEncB64);
            if (strErrCode != ERRORCODE_OK)
                return strErrCode;

            strErrCode = FENVINO1_PortableGroupDiff_ParseData();
            if (strErrCode != ERRORCODE_OK)
                return strErrCode;

            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format(@"WEB: PG Diff: Done" + "\r\n"));

            return ERRORCODE_OK;
        }

        private string FENVINO1_PortableGroup_Diff_ConnectServer()
        {
            // Cleared so that a failed post does not leave an earlier reply for the parse step or
            // for callers to read.
            this.strResponse = string.Empty;

            string strMemberId       = ARAP_UserInfo.strMemberId;
            string strMemberPwEncB64 = ARAP_UserInfo.strMemberPwEnaB64;
            string strDeviceId       = ARAP_CurrentDevice.strDeviceId;
            // UTC time as 14 digits, e.g. 14:05:09 UTC ends in 140509. Since it holds only digits,
            // it is sent below without encoding.
            string strClientDate = DateTime.Now.ToUniversalTime().ToString(@"yyyyMMddHHmmss");
            string strClientApVer = ARAP_VersionInfo.strAppFileVersion;

            string strInputListClientSnVer = this.strInputListClientSnVer;

            // Values are URL-encoded before concatenation; the list value most likely contains
            // JSON characters that need escaping. The password was escaped when it was entered.
            string strApiRequestContent = "";
            // WebUtility.UrlEncode turns a space into + and reserved characters into %XX; for
            // example, a&b becomes a%26b, so such characters cannot split the body into extra
            // fields.
            strApiRequestContent += $@"{API_REQUEST_NAME_MemberId}" + "=" + System.Net.WebUtility.UrlEncode(strMemberId) + "&";
            strApiRequestContent += $@"{API_REQUEST_NAME_MemberPwEnaB64}" + "=" + strMemberPwEncB64 + "&";
            strApiRequestContent += $@"{API_REQUEST_NAME_DeviceId}" + "=" + System.Net.WebUtility.UrlEncode(strDeviceId) + "&";
            strApiRequestContent += $@"{API_REQUEST_NAME_ClientDate}" + "=" + strClientDate + "&";
            strApiRequestContent += $@"{API_REQUEST_NAME_ClientApVer}" + "=" + System.Net.WebUtility.UrlEncode(strClientApVer) + "&";

            // Last pair, so no trailing & follows. The caller's list text is encoded the same way
            // as the other values.
            strApiRequestContent += $@"{API_REQUEST_NAME_ClientSnVer}" + "=" + System.Net.WebUtility.UrlEncode(strInputListClientSnVer);

            string strResponse = string.Empty;
            string strResContentType = string.Empty;
            
            var wa = new ARAP_WebApi();

            var strErrCode = wa.WA_WebApiPost(out strResponse, out strResContentType, API_ADDR, 
                                              ARAP_ServerInfo.strWebApiDomain + @"/" + API_ADDR, strApiRequestContent);
            // A helper error or an empty body ends the call with ERRORCODE_Failed_ConnectServer,
            // and no warning is logged on this path.
            if (strErrCode != ARAP_WebApi.ERRORCODE_OK || string.IsNullOrEmpty(strResponse))
            {
                return ERRORCODE_Failed_ConnectServer;
            }

            this.strResponse = strResponse;
            this.strContentType = strResContentType;

            return ERRORCODE_OK;
        }

        private string FENVINO1_PortableGroup_Diff_ParseResponse()
        {
            try
            {
                var jsSerializer = new JavaScriptSerializer();
                // Raised to the largest int so a long reply is not refused by the serializer's
                // default length limit.
                jsSerializer.MaxJsonLength = System.Int32.MaxValue;
                this.arResponse = jsSerializer.Deserialize<AR_ApiResponse>(this.strResponse);
            }
            catch (Exception ex)
            {
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1, string.Format(@"WEB: Parse response failed. Err={0}" + "\r\n", ex.Message));
                return ERRORCODE_Failed_GetResult;
            }

            // A missing response or error_code is treated as a rejection and returns a status code.
            if (this.arResponse == null || string.Equals(this.arResponse.error_code, API_RESPONSE_VALUE_SafeErrorCode) == false)
            {
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1, string.Format(@"WEB: Server ErrorCode {0}" + "\r\n", this.arResponse?.error_code));
                return ERRORCODE_Failed_ServerRejected;
            }

            return ERRORCODE_OK;
        }

        private string FENVINO1_PortableGroupDiff_DecryptData(string strDataEncB64)
        {
            try
            {
                // Reset before decoding so that a failed or empty payload never leaves an earlier
                // call's text in strResult.
                strResult = string.Empty;

                // An empty or null payload is not a decrypt failure. The method returns OK with
                // strResult empty, and ParseData then reports a failure if deserializing that
                // empty text throws or yields no object.
                if (!string.IsNullOrEmpty(strDataEncB64))
                {
                    // Base64 text becomes bytes, the bytes are decrypted with strTeltefenKey and
                    // the device key, and the result is read as UTF-8. A malformed Base64 string
                    // or a decrypt error throws and is caught below.
                    string strDataJsonInnerText 
                        = System.Text.Encoding.UTF8.GetString(ARAP_Encryptor.EN_DecryptBytes(System.Convert.FromBase64String(strDataEncB64), 
                                                                                             ARAP_Parameter.strTeltefenKey, 
                                                                                             ARAP_DeviceInfo.strDeviceKey));
                    // Decryption that yields no text is treated as a failure rather than passed on
                    // to ParseData.
                    if (!string.IsNullOrEmpty(strDataJsonInnerText))
                    {
                        strResult = strDataJsonInnerText;
                    }
                    else
                    {
                        return ERRORCODE_Failed_Decrypt;
                    }
                }
                else
                {
                    return ERRORCODE_OK;
                }
            }
            catch
            {
                // The bare catch maps every exception from decoding or decrypting to
                // ERRORCODE_Failed_Decrypt, and it writes no log entry.
                return ERRORCODE_Failed_Decrypt;
            }

            return ERRORCODE_OK;
        }

        private string FENVINO1_PortableGroupDiff_ParseData()
        {
            // Cleared first so that a failed parse never leaves a previous call's result in
            // arResult.
            this.arResult = null;

            try
            {
                var jsSerializer = new JavaScriptSerializer();
                jsSerializer.MaxJsonLength = System.Int32.MaxValue;
                this.arResult = jsSerializer.Deserialize<AR_ApiResult>(this.strResult);
            }
            catch (Exception ex)
            {
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1, string.Format(@"WEB: Parse format failed. Err={0}" + "\r\n", ex.Message));
                return ERRORCODE_Failed_ParseData;
            }

            // Deserializing can finish without throwing yet give no object, for example when the
            // text is the JSON literal null; that case is reported as a parse failure too.
            if (this.arResult == null)
            {
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1, string.Format(@"WEB: Parse data failed" + "\r\n"));
                return ERRORCODE_Failed_ParseData;
            }

            return ERRORCODE_OK;
        }

        #endregion




        #region ::: Input Param Entity :::

        /// <summary>
        /// Item shape with a serial, a modification date and a mode, one per group the client
        /// holds. Serializing a list of these into strInputListClientSnVer is left to the caller.
        /// </summary>
        public class InputClientSnVerItem
        {
            public string pg_sn { get; set; }
            public string md_date { get; set; }
            public string ed_mode { get; set; }
        }

        #endregion




        #region ::: Result Entity :::

        public class AR_ApiResponse
        {
            public string error_code { get; set; }
            public string error_msg { get; set; }

            public string result { get; set; }
        }

        public class AR_ApiResult
        {
            /// <summary>
            /// Filled from a JSON property of this exact name. If the property is absent, the list
            /// stays null while arResult itself is not null, so ParseData still returns OK.
            /// </summary>
            public List<AR_ApiResultItem> portablegroup_difflist { get; set; }
        }
        public class AR_ApiResultItem
        {
            public string pg_sn { get; set; }
            public string pg_code { get; set; }
            public string pg_name { get; set; }
            public string pg_font { get; set; }
            public string pg_mode { get; set; }
            public string own_mid { get; set; }
            public string own_did { get; set; }
            public string md_date { get; set; }
            public string ed_mode { get; set; }
            /// <summary>
            /// Per-group keyword, compared with the API_DATA_CLIENTACTION_VALUE constants above.
            /// </summary>
            public string action { get; set; }
        }
        #endregion

    }




}
