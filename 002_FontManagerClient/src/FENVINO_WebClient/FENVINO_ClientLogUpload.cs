/*
 * Uploads a set of client log files to the server, along with account, device and version fields
 * and a contact value and message, then checks the JSON reply. FENVINO_SendRequest runs two steps
 * in a fixed order. The connect step posts the form and stores the raw body and content type on
 * the instance. The parse step reads that stored body into arResponse and accepts it only when
 * error_code is "0". The first step that does not return ERRORCODE_OK ends the call, and its code
 * is returned unchanged so the caller can tell which stage failed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Script.Serialization;

namespace FontManagerClient.FENVINO_WebClient
{
    public class FENVINO_ClientLogUpload
    {
        #region ::: Public Member :::

        /// <summary>
        /// Relative path used in two ways: as the API name passed to the web helper, and, after the
        /// configured domain and a slash, as the full request URL.
        /// </summary>
        public static readonly string API_ADDR = @"api/clientlog/upload";

        /// <summary>
        /// Status codes returned by FENVINO_SendRequest; only ERRORCODE_OK means success. Code 6 keeps
        /// the numbering used by the other clients.
        /// </summary>
        public static readonly string ERRORCODE_OK                   = "WEB_LU_0";
        public static readonly string ERRORCODE_Failed_ConnectServer = "WEB_LU_1";
        public static readonly string ERRORCODE_Failed_ContentType   = "WEB_LU_2";
        public static readonly string ERRORCODE_Failed_GetResult      = "WEB_LU_3";
        public static readonly string ERRORCODE_Failed_ServerRejected = "WEB_LU_6";

        #endregion




        #region ::: Inner Member :::

        /// <summary>
        /// Only this exact string counts as success. The comparison is ordinal and case-sensitive,
        /// so "00", " 0" or a null error_code all lead to ERRORCODE_Failed_ServerRejected.
        /// </summary>
        private static readonly string API_RESPONSE_VALUE_SafeErrorCode = @"0";

        #endregion




        #region ::: Input/Output Param :::

        /// <summary>
        /// Paths of the files to attach, in the order they are sent. This must be set before
        /// sending, because the connect step copies it with ToList, which throws on a null source.
        /// </summary>
        public List<string> strListFilePath { get; set; }
        public string strContactMethod { get; set; }
        public string strUploadDesc { get; set; }

        /// <summary>
        /// Filled from the reply by the connect step and kept for callers; this class does not
        /// check it.
        /// </summary>
        public string strContentType { get; set; }
        public string strResponse { get; set; }

        public AR_ApiResponse arResponse { get; set; }

        #endregion




        #region ::: Api :::

        public string FENVINO_SendRequest()
        {
            string strErrCode = string.Empty;

            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format(@"WEB: Log Upload: Start" + "\r\n"));

            strErrCode = FENVINO1_ClientLogUpload_ConnectServer();
            if (strErrCode != ERRORCODE_OK)
                return strErrCode;

            strErrCode = FENVINO1_ClientLogUpload_ParseResponse();
            if (strErrCode != ERRORCODE_OK)
                return strErrCode;

            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format(@"WEB: Log Upload: Done" + "\r\n"));

            return ERRORCODE_OK;
        }

        private string FENVINO1_ClientLogUpload_ConnectServer()
        {
            string strMemberId       = ARAP_UserInfo.strMemberId;
            string strMemberPwEncB64 = ARAP_UserInfo.strMemberPwEnaB64;
            string strDeviceId       = ARAP_CurrentDevice.strDeviceId;
            // Current time converted to UTC and written as 14 digits; for example, 14:05:09 UTC
            // gives a value ending in 140509.
            string strClientDate = DateTime.Now.ToUniversalTime().ToString(@"yyyyMMddHHmmss");
            string strClientApVer = ARAP_VersionInfo.strAppFileVersion;

            // Copied so the loop below indexes a fixed snapshot rather than the caller's live
            // list.
            List<string> listFilePath = this.strListFilePath.ToList();
            string strContactMethod = this.strContactMethod;
            string strUploadDesc = this.strUploadDesc;

            var param = new List<KeyValuePair<string, string>>();
            param.Add(new KeyValuePair<string, string>("member_id", strMemberId));
            param.Add(new KeyValuePair<string, string>("member_pw", strMemberPwEncB64));
            param.Add(new KeyValuePair<string, string>("device_id", strDeviceId));
            param.Add(new KeyValuePair<string, string>("client_date", strClientDate));
            param.Add(new KeyValuePair<string, string>("client_ap_ver", strClientApVer));
            param.Add(new KeyValuePair<string, string>("contact", strContactMethod));
            param.Add(new KeyValuePair<string, string>("message", strUploadDesc));

            var files = new List<KeyValuePair<string, string>>();
            for (int i = 0; i < listFilePath.Count; i++)
            {
                // Each file's field name comes from its index: with two paths, the first is sent
                // as logFile_0 and the second as logFile_1. An empty list posts the form fields
                // with no files.
                files.Add(new KeyValuePair<string, string>(@"logFile_" + i.ToString(), listFilePath[i]));
            }

            string strResponse = string.Empty;
            string strResContentType = string.Empty;

            var wa = new ARAP_WebApi();

            var iResult = wa.WA_WebApiPostFile(out strResponse, out strResContentType, API_ADDR, 
                                              ARAP_ServerInfo.strWebApiDomain + @"/" + API_ADDR, param, files);
            // An empty body also counts as a connection failure, so the parse step never runs on
            // nothing. The logged Err value is the web helper's own result code, not one of this
            // class's codes.
            if (iResult != ARAP_WebApi.ERRORCODE_OK || string.IsNullOrEmpty(strResponse))
            {
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1, string.Format(@"WEB: Connecting. Err={0}" + "\r\n", iResult));
                return ERRORCODE_Failed_ConnectServer;
            }

            // Stored only on success, because the parse step reads this.strResponse instead of
            // taking a parameter; the two steps must run in this order.
            this.strResponse = strResponse;
            this.strContentType = strResContentType;

            return ERRORCODE_OK;
        }

        private string FENVINO1_ClientLogUpload_ParseResponse()
        {
            try
            {
                var jsSerializer = new JavaScriptSerializer();
                // Raised to the largest int so a long reply is not rejected by the serializer's
                // default length limit.
                jsSerializer.MaxJsonLength = System.Int32.MaxValue;
                // Any malformed JSON throws here and is reported as ERRORCODE_Failed_GetResult,
                // with the exception message written to the warning log.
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
