/*
 * Shares a portable group with the server by posting its serial, name, font and mode along with
 * the member, device, time and version fields. It reads back an encrypted reply holding the
 * group's serial, code, mode and modification date. FENVINO_SendRequest chains four steps that
 * pass data through instance properties. The post stores the raw body in strResponse; the response
 * step fills arResponse and requires error_code "0". The decrypt step turns arResponse.result into
 * UTF-8 JSON in strResult, and the data step fills arResult from it. The first status that is not
 * OK ends the call and is returned unchanged.
 */
using System;
using System.Web.Script.Serialization;

namespace FontManagerClient.FENVINO_WebClient
{
    /// <summary>
    /// Client that shares, or submits, a portable group. Set the four strInput fields before
    /// calling FENVINO_SendRequest; on success arResult holds the decrypted server reply.
    /// </summary>
    public class FENVINO_PortableGroupSubmit
    {
        #region ::: Public Member :::

        /// <summary>
        /// The path ends in share. It is used both as the API name for the web helper and, after
        /// the domain and a slash, as the request URL.
        /// </summary>
        public static readonly string API_ADDR = @"api/portablegroup/share";

        /// <summary>
        /// Status codes returned by FENVINO_SendRequest. Only ERRORCODE_OK means success; ContentType
        /// is declared but never returned.
        /// </summary>
        public static readonly string ERRORCODE_OK                   = "WEB_PGS_0";
        public static readonly string ERRORCODE_Failed_ConnectServer = "WEB_PGS_1";
        public static readonly string ERRORCODE_Failed_ContentType   = "WEB_PGS_2";
        public static readonly string ERRORCODE_Failed_GetResult      = "WEB_PGS_3";
        public static readonly string ERRORCODE_Failed_Decrypt        = "WEB_PGS_4";
        public static readonly string ERRORCODE_Failed_ParseData      = "WEB_PGS_5";
        public static readonly string ERRORCODE_Failed_ServerRejected = "WEB_PGS_6";

        #endregion




        #region ::: Inner Member :::

        private static readonly string API_REQUEST_NAME_MemberId             = @"member_id";
        private static readonly string API_REQUEST_NAME_MemberPwEnaB64       = @"member_pw";
        private static readonly string API_REQUEST_NAME_DeviceId             = @"device_id";
        private static readonly string API_REQUEST_NAME_ClientDate           = @"client_date";
        private static readonly string API_REQUEST_NAME_ClientApVer          = @"client_ap_ver";
        private static readonly string API_REQUEST_NAME_PortableGroupSn      = @"pg_sn";
        private static readonly string API_REQUEST_NAME_PortableGroupName    = @"pg_name";
        private static readonly string API_REQUEST_NAME_PortableGroupFont    = @"pg_font";
        /// <summary>
        /// Field names for the group inputs. In the body they follow the build sequence in the
        /// connect step, with pg_mode placed last.
        /// </summary>
        private static readonly string API_REQUEST_NAME_PortableGroupMode    = @"pg_mode";

        /// <summary>
        /// Compared ordinally with the reply's error_code; any other value, including null, ends
        /// the call as ERRORCODE_Failed_ServerRejected.
        /// </summary>
        private static readonly string API_RESPONSE_VALUE_SafeErrorCode = @"0";

        #endregion




        #region ::: Input/Output Param :::

        /// <summary>
        /// All four inputs default to empty strings, so an unset one is still sent as an empty
        /// field rather than left out.
        /// </summary>
        public string strInputPortableGroupSn = string.Empty;
        public string strInputPortableGroupName = string.Empty;
        public string strInputPortableGroupFont = string.Empty;
        public string strInputPortableGroupMode = string.Empty;

        public string strContentType { get; set; }
        public string strResponse { get; set; }

        public AR_ApiResponse arResponse { get; set; }
        public string strResult { get; set; } 

        /// <summary>
        /// Holds the decrypted reply. It is null until ParseData succeeds and is reset at the start
        /// of each ParseData call.
        /// </summary>
        public AR_ApiResult arResult { get; set; }

        #endregion




        #region ::: Api :::

        public string FENVINO_SendRequest()
        {
            string strErrCode = string.Empty;

            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format(@"WEB: PG Submit: Start" + "\r\n"));

            strErrCode = FENVINO1_PortableGroup_Submit_ConnectServer();
            if (strErrCode != ERRORCODE_OK)
                return strErrCode;

            strErrCode = FENVINO1_PortableGroup_Submit_ParseResponse();
            if (strErrCode != ERRORCODE_OK)
                return strErrCode;

            // The encrypted payload is a Base64 string inside the outer JSON, so it is read only
            // after the error_code check has passed.
            var strDataEncB64 = this.arResponse.result;

            strErrCode = FENVINO1_PortableGroupSubmit_DecryptData(strDataEncB64);
            if (strErrCode != ERRORCODE_OK)
                return strErrCode;

            strErrCode = FENVINO1_PortableGroupSubmit_ParseData();
            if (strErrCode != ERRORCODE_OK)
                return strErrCode;

            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format(@"WEB: PG Submit: Done" + "\r\n"));

            return ERRORCODE_OK;
        }

        private string FENVINO1_PortableGroup_Submit_ConnectServer()
        {
            // Cleared so that a failed post does not leave an earlier reply on the instance.
            this.strResponse = string.Empty;

            string strMemberId       = ARAP_UserInfo.strMemberId;
            string strMemberPwEncB64 = ARAP_UserInfo.strMemberPwEnaB64;
            string strDeviceId       = ARAP_CurrentDevice.strDeviceId;
            // UTC time written as 14 digits; 14:05:09 UTC, for example, gives a value ending in
            // 140509.
            string strClientDate = DateTime.Now.ToUniversalTime().ToString(@"yyyyMMddHHmmss");
            string strClientApVer = ARAP_VersionInfo.strAppFileVersion;

            string strInputPortableGroupSn = this.strInputPortableGroupSn;
            string strInputPortableGroupName = this.strInputPortableGroupName;
            string strInputPortableGroupFont = this.strInputPortableGroupFont;
            string strInputPortableGroupMode = this.strInputPortableGroupMode;

            // Values other than the group name, including the font, go in raw without URL encoding,
            // so "&" or "=" inside them changes how the fields are split.
            string strApiRequestContent = "";
            strApiRequestContent += $@"{API_REQUEST_NAME_MemberId}" + "=" + strMemberId + "&";
            strApiRequestContent += $@"{API_REQUEST_NAME_MemberPwEnaB64}" + "=" + strMemberPwEncB64 + "&";
            strApiRequestContent += $@"{API_REQUEST_NAME_DeviceId}" + "=" + strDeviceId + "&";
            strApiRequestContent += $@"{API_REQUEST_NAME_ClientDate}" + "=" + strClientDate + "&";
            strApiRequestContent += $@"{API_REQUEST_NAME_ClientApVer}" + "=" + strClientApVer + "&";

            strApiRequestContent += $@"{API_REQUEST_NAME_PortableGroupSn}" + "=" + strInputPortableGroupSn + "&";
            // Uri.EscapeDataString gives %20 for a space and %26 for &, so "My Fonts" is sent as
            // My%20Fonts. A null name is replaced by an empty string first and becomes an empty
            // field.
            strApiRequestContent += $@"{API_REQUEST_NAME_PortableGroupName}" + "=" + Uri.EscapeDataString(strInputPortableGroupName ?? string.Empty) + "&";
            strApiRequestContent += $@"{API_REQUEST_NAME_PortableGroupFont}" + "=" + strInputPortableGroupFont + "&";
            // Last pair, so no trailing & is appended.
            strApiRequestContent += $@"{API_REQUEST_NAME_PortableGroupMode}" + "=" + strInputPortableGroupMode;

            string strResponse = string.Empty;
            string strResContentType = string.Empty;
            
            var wa = new ARAP_WebApi();

            var strErrCode = wa.WA_WebApiPost(out strResponse, out strResContentType, API_ADDR, 
                                              ARAP_ServerInfo.strWebApiDomain + @"/" + API_ADDR, strApiRequestContent);
            // A helper error or an empty body both map to ERRORCODE_Failed_ConnectServer, and this
            // path writes no warning.
            if (strErrCode != ARAP_WebApi.ERRORCODE_OK || string.IsNullOrEmpty(strResponse))
            {
                return ERRORCODE_Failed_ConnectServer;
            }

            this.strResponse = strResponse;
            this.strContentType = strResContentType;

            return ERRORCODE_OK;
        }

        private string FENVINO1_PortableGroup_Submit_ParseResponse()
        {
            try
            {
                var jsSerializer = new JavaScriptSerializer();
                // Raised to the largest int so a long reply is not rejected by the serializer's
                // default length limit.
                jsSerializer.MaxJsonLength = System.Int32.MaxValue;
                this.arResponse = jsSerializer.Deserialize<AR_ApiResponse>(this.strResponse);
            }
            catch (Exception ex)
            {
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1, string.Format(@"WEB: Parse response failed. Err={0}" + "\r\n", ex.Message));
                return ERRORCODE_Failed_GetResult;
            }

            // A missing error_code is treated as a rejection.
            if (API_RESPONSE_VALUE_SafeErrorCode.Equals(this.arResponse.error_code) == false)
            {
                // string.Format prints a null error_code as empty text, so the warning then shows
                // no code.
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1, string.Format(@"WEB: Server ErrorCode {0}" + "\r\n", this.arResponse.error_code));
                return ERRORCODE_Failed_ServerRejected;
            }

            return ERRORCODE_OK;
        }

        private string FENVINO1_PortableGroupSubmit_DecryptData(string strDataEncB64)
        {
            try
            {
                // Reset first so that a failed or empty payload never leaves text from an earlier
                // call in strResult.
                strResult = string.Empty;

                // A null or empty payload returns OK with strResult left empty, and ParseData then
                // decides whether that text yields an object.
                if (!string.IsNullOrEmpty(strDataEncB64))
                {
                    // Base64 text becomes bytes, the bytes are decrypted with strTeltefenKey and
                    // the device key, and the result is read as UTF-8. Bad Base64 or a decrypt
                    // error throws and is caught below.
                    string strDataJsonInnerText 
                        = System.Text.Encoding.UTF8.GetString(ARAP_Encryptor.EN_DecryptBytes(System.Convert.FromBase64String(strDataEncB64), 
                                                                                             ARAP_Parameter.strTeltefenKey, 
                                                                                             ARAP_DeviceInfo.strDeviceKey));
                    // A decrypt that produces no text counts as a failure instead of handing
                    // ParseData an empty string.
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
                // Every exception from decoding or decrypting becomes ERRORCODE_Failed_Decrypt,
                // and nothing is logged.
                return ERRORCODE_Failed_Decrypt;
            }

            return ERRORCODE_OK;
        }

        private string FENVINO1_PortableGroupSubmit_ParseData()
        {
            // Cleared first so that arResult is never left holding a previous call's data when
            // this parse fails.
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

            // Deserializing can succeed yet return null, for example for the JSON literal null;
            // that is reported as a parse failure as well.
            if (this.arResult == null)
            {
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1, string.Format(@"WEB: Parse data failed" + "\r\n"));
                return ERRORCODE_Failed_ParseData;
            }

            return ERRORCODE_OK;
        }

        #endregion




        #region ::: Input Param Entity :::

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
            /// Properties are matched to JSON names when the reply is deserialized. Any the server
            /// omits stay null without making ParseData fail.
            /// </summary>
            public string pg_sn { get; set; }
            public string pg_code { get; set; }
            public string ed_mode { get; set; }
            public string md_date { get; set; }
        }

        #endregion

    }




}
