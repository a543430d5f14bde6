/*
 * Asks the server to close one portable group, identified by strInputPortableGroupSn, and hands
 * back the reply's result field. FENVINO_SendRequest first calls the connect step. That step
 * builds a URL-style form body from the logged-in member, the device, the UTC time, the app
 * version and the group serial, then posts it. Next comes the parse step, which deserializes the
 * stored body and requires error_code "0". Only after both steps succeed is arResponse.result
 * copied into strResult; any earlier failure returns its status code and leaves strResult
 * untouched.
 */
using System;
using System.Web.Script.Serialization;

namespace FontManagerClient.FENVINO_WebClient
{
    /// <summary>
    /// Client for closing one portable group. Call FENVINO_SendRequest after setting
    /// strInputPortableGroupSn; on success strResult holds the server's result field as received,
    /// with no decryption step.
    /// </summary>
    public class FENVINO_PortableGroupClose
    {
        #region ::: Public Member :::

        /// <summary>
        /// Used both as the API name for the web helper and, appended after the domain and a slash,
        /// as the request URL.
        /// </summary>
        public static readonly string API_ADDR = @"api/portablegroup/close";

        /// <summary>
        /// Status codes returned by FENVINO_SendRequest. Only ERRORCODE_OK means success; ContentType,
        /// Decrypt and ParseData are declared but never returned by this class.
        /// </summary>
        public static readonly string ERRORCODE_OK                   = "WEB_PGC_0";
        public static readonly string ERRORCODE_Failed_ConnectServer = "WEB_PGC_1";
        public static readonly string ERRORCODE_Failed_ContentType   = "WEB_PGC_2";
        public static readonly string ERRORCODE_Failed_GetResult      = "WEB_PGC_3";
        public static readonly string ERRORCODE_Failed_Decrypt        = "WEB_PGC_4";
        public static readonly string ERRORCODE_Failed_ParseData      = "WEB_PGC_5";
        public static readonly string ERRORCODE_Failed_ServerRejected = "WEB_PGC_6";

        #endregion




        #region ::: Inner Member :::

        private static readonly string API_REQUEST_NAME_MemberId             = @"member_id";
        private static readonly string API_REQUEST_NAME_MemberPwEnaB64       = @"member_pw";
        private static readonly string API_REQUEST_NAME_DeviceId             = @"device_id";
        private static readonly string API_REQUEST_NAME_ClientDate           = @"client_date";
        private static readonly string API_REQUEST_NAME_ClientApVer          = @"client_ap_ver";
        /// <summary>
        /// Form field name for the group serial. It is the last pair in the body, so no separator
        /// follows it.
        /// </summary>
        private static readonly string API_REQUEST_NAME_PortableGroupSn      = @"pg_sn";

        /// <summary>
        /// Success marker compared ordinally; any other value, including null, is reported as
        /// ERRORCODE_Failed_ServerRejected.
        /// </summary>
        private static readonly string API_RESPONSE_VALUE_SafeErrorCode = @"0";

        #endregion




        #region ::: Input/Output Param :::

        /// <summary>
        /// Sent exactly as stored, without URL encoding. The empty default still produces a pg_sn
        /// field with no value rather than omitting it.
        /// </summary>
        public string strInputPortableGroupSn = string.Empty;

        public string strContentType { get; set; }
        public string strResponse { get; set; }

        public AR_ApiResponse arResponse { get; set; }
        /// <summary>
        /// Set only on full success, so a failed call keeps whatever an earlier call on this
        /// instance stored here.
        /// </summary>
        public string strResult { get; set; } 

        #endregion




        #region ::: Api :::

        public string FENVINO_SendRequest()
        {
            string strErrCode = string.Empty;

            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format(@"WEB: PG Close: Start" + "\r\n"));

            strErrCode = FENVINO1_PortableGroup_Close_ConnectServer();
            if (strErrCode != ERRORCODE_OK)
                return strErrCode;

            strErrCode = FENVINO1_PortableGroup_Close_ParseResponse();
            if (strErrCode != ERRORCODE_OK)
                return strErrCode;

            // The server's result string is kept exactly as received; this client has no Base64 or
            // decrypt stage.
            this.strResult = this.arResponse.result;

            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format(@"WEB: PG Close: Done" + "\r\n"));

            return ERRORCODE_OK;
        }


        private string FENVINO1_PortableGroup_Close_ConnectServer()
        {
            // Cleared first so that a failed post leaves an empty body instead of the reply from
            // an earlier call on the same instance.
            this.strResponse = string.Empty;

            string strMemberId       = ARAP_UserInfo.strMemberId;
            string strMemberPwEncB64 = ARAP_UserInfo.strMemberPwEnaB64;
            string strDeviceId       = ARAP_CurrentDevice.strDeviceId;
            string strClientDate = DateTime.Now.ToUniversalTime().ToString(@"yyyyMMddHHmmss");
            string strClientApVer = ARAP_VersionInfo.strAppFileVersion;

            string strInputPortableGroupSn = this.strInputPortableGroupSn;

            // Pairs are joined as name=value with & between them, in a fixed order. The body
            // starts member_id=ID&member_pw= and ends with pg_sn=SERIAL.
            string strApiRequestContent = "";
            strApiRequestContent += $@"{API_REQUEST_NAME_MemberId}" + "=" + strMemberId + "&";
            strApiRequestContent += $@"{API_REQUEST_NAME_MemberPwEnaB64}" + "=" + strMemberPwEncB64 + "&";
            strApiRequestContent += $@"{API_REQUEST_NAME_DeviceId}" + "=" + strDeviceId + "&";
            strApiRequestContent += $@"{API_REQUEST_NAME_ClientDate}" + "=" + strClientDate + "&";
            strApiRequestContent += $@"{API_REQUEST_NAME_ClientApVer}" + "=" + strClientApVer + "&";

            strApiRequestContent += $@"{API_REQUEST_NAME_PortableGroupSn}" + "=" + strInputPortableGroupSn;

            string strResponse = string.Empty;
            string strResContentType = string.Empty;

            var wa = new ARAP_WebApi();

            var strErrCode = wa.WA_WebApiPost(out strResponse, out strResContentType, API_ADDR, 
                                              ARAP_ServerInfo.strWebApiDomain + @"/" + API_ADDR, strApiRequestContent);
            // Any helper error, or an empty body, maps to ERRORCODE_Failed_ConnectServer. Unlike
            // the parse step, this path writes no warning log.
            if (strErrCode != ARAP_WebApi.ERRORCODE_OK || string.IsNullOrEmpty(strResponse))
            {
                return ERRORCODE_Failed_ConnectServer;
            }

            this.strResponse = strResponse;
            this.strContentType = strResContentType;

            return ERRORCODE_OK;
        }

        private string FENVINO1_PortableGroup_Close_ParseResponse()
        {
            try
            {
                var jsSerializer = new JavaScriptSerializer();
                // Raised to the largest int so that a long reply is not refused by the
                // serializer's default length limit.
                jsSerializer.MaxJsonLength = System.Int32.MaxValue;
                this.arResponse = jsSerializer.Deserialize<AR_ApiResponse>(this.strResponse);
            }
            catch (Exception ex)
            {
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1, string.Format(@"WEB: Parse response failed. Err={0}" + "\r\n", ex.Message));
                return ERRORCODE_Failed_GetResult;
            }

            // If the JSON lacks error_code, it is treated as a rejection; a body that deserializes
            // to null throws a NullReferenceException here, outside the try block.
            if (API_RESPONSE_VALUE_SafeErrorCode.Equals(this.arResponse.error_code) == false)
            {
                // string.Format prints a null error_code as an empty value, so the warning then
                // ends right after "ErrorCode".
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1, string.Format(@"WEB: Server ErrorCode {0}" + "\r\n", this.arResponse.error_code));
                return ERRORCODE_Failed_ServerRejected;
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

        #endregion
    }
}
