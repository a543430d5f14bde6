using System;

namespace FontManagerClient.FENVINO_WebClient
{
    /// <summary>
    /// 使用者操作 Activate Item Group API 的邏輯
    /// </summary>
    public class FENVINO_ActivateItemGroup
    {
        #region static readonly values
        /// <summary>API Url (End Point) 網路位置</summary>
        private static readonly string API_ADDR = "api/items/activate";

        /// <summary>狀態碼 OK</summary>
        public static readonly string ERRORCODE_OK = "WEB_AI_0";
        /// <summary>狀態碼 連線伺服器失敗</summary>
        public static readonly string ERRORCODE_Failed_ConnectServer = "WEB_AI_1";
        /// <summary>狀態碼 官網回傳的 HTTP ContentType 不正確</summary>
        public static readonly string ERRORCODE_Failed_ContentType = "WEB_AI_2";
        /// <summary>狀態碼 無法解析回傳結果</summary>
        public static readonly string ERRORCODE_Failed_GetResult = "WEB_AI_3";
        /// <summary>狀態碼 解密失敗</summary>
        public static readonly string ERRORCODE_Failed_Decrypt = "WEB_AI_4";
        /// <summary>狀態碼 回傳結果的格式正確，但是內容不是 JSON </summary>
        public static readonly string ERRORCODE_Failed_ParseData = "WEB_AI_5";
        /// <summary>狀態碼 伺服器拒絕啟動</summary>
        public static readonly string ERRORCODE_Failed_ServerRejected = "WEB_AI_6";
        /// <summary>狀態碼 未使用的數量為0，本啟動碼組無權限啟動</summary>
        public static readonly string ERRORCODE_Failed_UnusedNumIsZero = "WEB_AI_7";

        /// <summary>
        /// [REQ] 用戶端時間
        /// </summary>
        private static readonly string API_REQUEST_NAME_ClientDate = "client_date";
        /// <summary>
        /// [REQ] 用戶 ID
        /// </summary>
        private static readonly string API_REQUEST_NAME_MemberId = "member_id";
        /// <summary>
        /// [REQ] 用戶 密碼 (Base64)
        /// </summary>
        private static readonly string API_REQUEST_NAME_MemberPwEnaB64 = "member_pw";
        /// <summary>
        /// [REQ] 目前裝置 Guid ID
        /// </summary>
        private static readonly string API_REQUEST_NAME_DeviceId = "device_id";
        /// <summary>
        /// [REQ] 啟動碼
        /// </summary>
        private static readonly string API_REQUEST_NAME_ActivationString = "activation_str";
        /// <summary>
        /// [REQ] 目前 OS 版本
        /// </summary>
        private static readonly string API_REQUEST_NAME_DeviceOsVersion = "os_version";
        /// <summary>
        /// [REQ] 目前 OS 語系
        /// </summary>
        private static readonly string API_REQUEST_NAME_LanguageCode = "language_code";
        /// <summary>
        /// [REQ] 目前 Client 版本
        /// </summary>
        private static readonly string API_REQUEST_NAME_ClientApVer = "client_ap_ver";
        /// <summary>
        /// [RES] 成功
        /// </summary>
        private static readonly string API_RESPONSE_VALUE_SafeErrorCode = "0";
        /// <summary>
        /// [RES] 啟動碼 未使用的數量為0，本啟動碼組無權限啟動
        /// </summary>
        private static readonly string API_RESPONSE_VALUE_UnusedNumIsZero = "69";
        /// <summary>
        /// [RES] 啟動碼 未使用的數量為0，本啟動碼組無權限啟動 (舊版 Server 使用)
        /// </summary>
        private static readonly string API_RESPONSE_VALUE_UnusedNumIsZero_ServerBeforeVer1170 = "34";
        #endregion

        #region Instance Properties
        /// <summary>
        /// [輸入欄位] 輸入要啟動的啟動碼
        /// </summary>
        public string strActivationStr { get; set; }
        /// <summary>
        /// [回傳原生值欄位] 官網提供的檔案格式
        /// </summary>
        public string strContentType { get; set; }
        /// <summary>
        /// [回傳原生值欄位] 官網提供的回傳內容
        /// </summary>
        public string strResponse { get; set; }

        /// <summary>
        /// [回傳資料值欄位] 官網回傳的 API 解析結果
        /// </summary>
        public class AR_ApiResponse
        {
            /// <summary>Essential 錯誤代碼；成功=0</summary>
            public string error_code { get; set; }
            /// <summary>錯誤代碼為非0時，回應相關錯誤訊息</summary>
            public string error_msg { get; set; }
            /// <summary>與搭配API回應結果有關</summary>
            public string result { get; set; }
        }
        /// <summary>
        /// [回傳資料值欄位] 官網回傳的 API 解析結果
        /// </summary>
        public AR_ApiResponse arResponse { get; set; }
        #endregion

        #region API 存取程序
        /// <summary>
        /// 連線到官網並送出 API 要求
        /// </summary>
        /// <returns></returns>
        public string FENVINO_SendRequest()
        {
            // Each step returns its own status code, and the first code other than ERRORCODE_OK is
            // handed back unchanged, so callers compare against this class's WEB_AI_* values and
            // never against ARAP_WebApi codes.
            string strSendResult = string.Empty;
            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("WEB: Activate: Start\r\n"));

            // 與官網 API Server 連線，送出 API 要求
            strSendResult = FENVINO1_ActivateItemGroup_ConnectServer();
            // A failed connection leaves strResponse empty, so parsing is skipped rather than run
            // on an empty body.
            if (strSendResult != ERRORCODE_OK)
            {
                return strSendResult;
            }

            // 對結果做 JSON 解析 (不需要做解密)
            strSendResult = FENVINO1_ActivateItemGroup_ParseResponse();
            // Activation has no encrypted result to decode; success is decided only by error_code
            // in the envelope.
            if (strSendResult != ERRORCODE_OK)
            {
                return strSendResult;
            }

            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("WEB: Activate: Done\r\n"));
            return ERRORCODE_OK;
        }
        /// <summary>
        /// 開始連線到官網伺服器，送出啟動碼要求
        /// </summary>
        /// <returns></returns>
        private string FENVINO1_ActivateItemGroup_ConnectServer()
        {
            // Cleared first so that a failed post never leaves the previous call's body in
            // strResponse for the next parse.
            strResponse = string.Empty;
            // 準備相關 parameter，開始與 API server 互動
            string strReqMemberId = ARAP_UserInfo.strMemberId;
            string strReqMemberPwEnaB64 = ARAP_UserInfo.strMemberPwEnaB64;
            string strReqDeviceId = ARAP_CurrentDevice.strDeviceId;
            // UTC in the form yyyyMMddHHmmss, for example 20240102030405, so the value does not
            // depend on the local time zone.
            string strReqClientDate = DateTime.Now.ToUniversalTime().ToString("yyyyMMddHHmmss");
            string strReqClientApVer = ARAP_VersionInfo.strAppFileVersion;
            // The activation code is inserted into the form body as given, with no URL encoding,
            // so a code containing '&' or '=' would split into extra fields.
            string strReqActivationString = this.strActivationStr;
            string strReqDeviceOsVersion = ARAP_CurrentDevice.strDeviceOsVersion;
            string strReqLanguageCode = ARAP_UserConfig.strLanguageCode;

            // criteria : API_REQUEST_NAME_MemberId=&API_REQUEST_NAME_MemberPwEnaB64=&API_REQUEST_NAME_DeviceId=
            string strPostData = API_REQUEST_NAME_MemberId + "=" + strReqMemberId +
                "&" + API_REQUEST_NAME_MemberPwEnaB64 + "=" + strReqMemberPwEnaB64 +
                "&" + API_REQUEST_NAME_DeviceId + "=" + strReqDeviceId +
                "&" + API_REQUEST_NAME_ClientDate + "=" + strReqClientDate +
                "&" + API_REQUEST_NAME_ClientApVer + "=" + strReqClientApVer +
                "&" + API_REQUEST_NAME_ActivationString + "=" + strReqActivationString +
                "&" + API_REQUEST_NAME_DeviceOsVersion + "=" + strReqDeviceOsVersion +
                "&" + API_REQUEST_NAME_LanguageCode + "=" + strReqLanguageCode;

            string strResultContent = string.Empty;
            string strResultType = string.Empty;

            // 不論在 Debug 版或 Release 版都使用 Release 的官網 API
            ARAP_WebApi tmpWebApi = new ARAP_WebApi();
            // An empty body counts as a connection failure even when the post itself reports OK,
            // because the parser needs a JSON envelope.
            if (tmpWebApi.WA_WebApiPost(out strResultContent, out strResultType, API_ADDR, ARAP_ServerInfo.strWebApiDomain + "/" + API_ADDR, strPostData) !=
                ARAP_WebApi.ERRORCODE_OK || string.IsNullOrEmpty(strResultContent))
            {
                return ERRORCODE_Failed_ConnectServer;
            }

            // strResponse and strContentType are set only on success; strContentType is stored but
            // never checked here.
            strResponse = strResultContent;
            strContentType = strResultType;

            return ERRORCODE_OK;
        }
        /// <summary>
        /// 解析剛剛送出啟動碼要求後的結果
        /// </summary>
        /// <returns></returns>
        private string FENVINO1_ActivateItemGroup_ParseResponse()
        {
            // A body that is not JSON, or does not fit AR_ApiResponse, ends up in the catch and
            // returns WEB_AI_3.
            try
            {
                var serializer = new System.Web.Script.Serialization.JavaScriptSerializer();
                serializer.MaxJsonLength = Int32.MaxValue;
                // Deserializing the literal "null" yields a null arResponse, and a response
                // without error_code leaves it null; either way the Equals calls below throw
                // outside this try.
                arResponse = serializer.Deserialize<AR_ApiResponse>(strResponse);
            }
            catch (Exception ex)
            {
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1, string.Format("WEB: Parse response failed. Err={0}\r\n", ex.Message));
                return ERRORCODE_Failed_GetResult;
            }

            // 數量不足
            if (API_RESPONSE_VALUE_UnusedNumIsZero.Equals(arResponse.error_code) ||
                API_RESPONSE_VALUE_UnusedNumIsZero_ServerBeforeVer1170.Equals(arResponse.error_code))
            {
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1, string.Format("WEB: No auth num\r\n"));
                return ERRORCODE_Failed_UnusedNumIsZero;
            }

            // 系統拒絕啟動
            if (!API_RESPONSE_VALUE_SafeErrorCode.Equals(arResponse.error_code))
            {
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1, string.Format("WEB: Server ErrorCode {0}\r\n", arResponse.error_code));
                return ERRORCODE_Failed_ServerRejected;
            }

            return ERRORCODE_OK;
        }
        #endregion
    }
}
