using System;
using System.Text;

namespace FontManagerClient.FENVINO_WebClient
{
    /// <summary>
    /// 使用者操作 GetFont API 的邏輯
    /// </summary>
    public class FENVINO_GetFont
    {
        #region static readonly values
        /// <summary>API Url (End Point) 網路位置</summary>
        private static readonly string API_ADDR = "api/font/url";

        /// <summary>狀態碼 OK</summary>
        public static readonly string ERRORCODE_OK = "WEB_GF_0";
        /// <summary>狀態碼 連線伺服器失敗</summary>
        public static readonly string ERRORCODE_Failed_ConnectServer = "WEB_GF_1";
        /// <summary>狀態碼 官網回傳的 HTTP ContentType 不正確</summary>
        public static readonly string ERRORCODE_Failed_ContentType = "WEB_GF_2";
        /// <summary>狀態碼 無法解析回傳結果</summary>
        public static readonly string ERRORCODE_Failed_GetResult = "WEB_GF_3";
        /// <summary>狀態碼 解密失敗</summary>
        public static readonly string ERRORCODE_Failed_Decrypt = "WEB_GF_4";
        /// <summary>狀態碼 回傳結果的格式正確，但是內容不是 JSON </summary>
        public static readonly string ERRORCODE_Failed_ParseData = "WEB_GF_5";
        /// <summary>狀態碼 伺服器拒絕要求</summary>
        public static readonly string ERRORCODE_Failed_ServerRejected = "WEB_GF_6";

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
        /// [REQ] 請求的字體ID
        /// </summary>
        private static readonly string API_REQUEST_NAME_FontId = "font_id";
        /// <summary>
        /// [REQ] 請求的字體格式（otf、ttf，未來會再支援woff）
        /// </summary>
        private static readonly string API_REQUEST_NAME_FontFileFormat = "font_file_format";
        /// <summary>
        /// [REQ] 下載方式（http/https）
        /// </summary>
        private static readonly string API_REQUEST_NAME_AuthMode = "auth_mode";
        /// <summary>
        /// [REQ] 目前 OS
        /// </summary>
        private static readonly string API_REQUEST_NAME_DeviceOs = "device_os";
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
        #endregion

        #region Instance Properties
        /// <summary>
        /// [輸入欄位] 要請求的字體 ID
        /// </summary>
        public string strFontId { get; set; }
        /// <summary>
        /// [輸入欄位] 請求的字體格式（otf、ttf，未來會再支援woff）
        /// </summary>
        public string strFileFormat { get; set; }
        /// <summary>
        /// [輸入欄位] 下載方式（http/https）
        /// </summary>
        public string strAuthMode { get; set; }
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
            /// <summary>回應時間 20290225235959</summary>
            public string date13 { get; set; }
            /// <summary>與搭配API回應結果有關</summary>
            public string result { get; set; }
        }
        /// <summary>
        /// [回傳資料值欄位] 官網回傳的 API 解析結果
        /// </summary>
        public AR_ApiResponse arResponse { get; set; }

        /// <summary>
        /// [回傳資料值欄位] 官網回傳的 資料 內容（原生值）
        /// </summary>
        public string strResult { get; set; }
        #endregion

        #region API 存取程序
        /// <summary>
        /// 連線到官網並送出 API 要求
        /// </summary>
        /// <returns></returns>
        public string FENVINO_SendRequest()
        {
            // Unlike the list calls, an empty result with error_code 0 is not rejected here; it
            // passes through decryption with strResult left empty and still returns OK.
            string strSendResult = string.Empty;
            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("WEB: GetFont {0}: Start\r\n", this.strFontId));

            // 與官網 API Server 連線，送出 API 要求
            strSendResult = FENVINO1_GetFont_ConnectServer();
            if (strSendResult != ERRORCODE_OK)
            {
                return strSendResult;
            }

            // 對結果做 JSON 解析 (不需要做解密)
            strSendResult = FENVINO1_GetFont_ParseResponse();
            if (strSendResult != ERRORCODE_OK)
            {
                return strSendResult;
            }

            // 取出加密的字串，先做 BASE64 解碼，再做解密
            string strDataEncB64 = arResponse.result;

            // 解密
            strSendResult = FENVINO1_GetFont_DecryptData(strDataEncB64);
            if (strSendResult != ERRORCODE_OK)
            {
                return strSendResult;
            }

            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("WEB: GetFont {0}: Done\r\n", this.strFontId));
            return ERRORCODE_OK;
        }
        /// <summary>
        /// 開始連線到官網伺服器，送出字體要求
        /// </summary>
        /// <returns></returns>
        private string FENVINO1_GetFont_ConnectServer()
        {
            // Cleared before the post so that a failure does not leave the previous body in place.
            strResponse = string.Empty;
            // 準備相關 parameter，開始與 API server 互動
            string strReqMemberId = ARAP_UserInfo.strMemberId;
            string strReqMemberPwEnaB64 = ARAP_UserInfo.strMemberPwEnaB64;
            string strReqDeviceId = ARAP_CurrentDevice.strDeviceId;
            // UTC in the form yyyyMMddHHmmss, for example 20240102030405.
            string strReqClientDate = DateTime.Now.ToUniversalTime().ToString("yyyyMMddHHmmss");
            string strReqClientApVer = ARAP_VersionInfo.strAppFileVersion;
            // Font id, format and auth mode are sent as the caller set them, form-encoded but
            // with no validation; a null value becomes an empty field.
            string strReqFontId = this.strFontId;
            string strReqFontFileFormat = this.strFileFormat;
            string strReqAuthMode = this.strAuthMode;
            string strReqDeviceOs = ARAP_CurrentDevice.strDeviceOs;
            string strReqDeviceOsVersion = ARAP_CurrentDevice.strDeviceOsVersion;
            string strReqLanguageCode = ARAP_UserConfig.strLanguageCode;

            // criteria : API_REQUEST_NAME_MemberId=&API_REQUEST_NAME_MemberPwEnaB64=&API_REQUEST_NAME_DeviceId=
            string strPostData = API_REQUEST_NAME_MemberId + "=" + Uri.EscapeDataString(strReqMemberId ?? string.Empty) +
                "&" + API_REQUEST_NAME_MemberPwEnaB64 + "=" + strReqMemberPwEnaB64 +
                "&" + API_REQUEST_NAME_DeviceId + "=" + Uri.EscapeDataString(strReqDeviceId ?? string.Empty) +
                "&" + API_REQUEST_NAME_ClientDate + "=" + Uri.EscapeDataString(strReqClientDate ?? string.Empty) +
                "&" + API_REQUEST_NAME_ClientApVer + "=" + Uri.EscapeDataString(strReqClientApVer ?? string.Empty) +
                "&" + API_REQUEST_NAME_FontId + "=" + Uri.EscapeDataString(strReqFontId ?? string.Empty) +
                "&" + API_REQUEST_NAME_FontFileFormat + "=" + Uri.EscapeDataString(strReqFontFileFormat ?? string.Empty) +
                "&" + API_REQUEST_NAME_AuthMode + "=" + Uri.EscapeDataString(strReqAuthMode ?? string.Empty) +
                "&" + API_REQUEST_NAME_DeviceOs + "=" + Uri.EscapeDataString(strReqDeviceOs ?? string.Empty) +
                "&" + API_REQUEST_NAME_DeviceOsVersion + "=" + Uri.EscapeDataString(strReqDeviceOsVersion ?? string.Empty) +
                "&" + API_REQUEST_NAME_LanguageCode + "=" + Uri.EscapeDataString(strReqLanguageCode ?? string.Empty);

            string strResultContent = string.Empty;
            string strResultType = string.Empty;
            // 不論在 Debug 版或 Release 版都使用 Release 的官網 API
            ARAP_WebApi tmpWebApi = new ARAP_WebApi();
            // An empty body is treated the same as a connection failure; the ARAP_WebApi status is
            // not logged here.
            if(tmpWebApi.WA_WebApiPost(out strResultContent, out strResultType, API_ADDR, ARAP_ServerInfo.strWebApiDomain + "/" + API_ADDR, strPostData) !=
                ARAP_WebApi.ERRORCODE_OK || string.IsNullOrEmpty(strResultContent))
            {
                return ERRORCODE_Failed_ConnectServer;
            }

            strResponse = strResultContent;
            strContentType = strResultType;

            return ERRORCODE_OK;
        }
        /// <summary>
        /// 解釋合法要求所收到的內容
        /// </summary>
        private string FENVINO1_GetFont_ParseResponse()
        {
            try
            {
                var serializer = new System.Web.Script.Serialization.JavaScriptSerializer();
                serializer.MaxJsonLength = Int32.MaxValue;
                // A missing error_code is a rejection in the check below; a "null" body leads to a
                // NullReferenceException there, which is outside this try.
                arResponse = serializer.Deserialize<AR_ApiResponse>(strResponse);
            }
            catch (Exception ex)
            {
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1, string.Format("WEB: Parse response failed. Err={0}\r\n", ex.Message));
                return ERRORCODE_Failed_GetResult;
            }

            if (!API_RESPONSE_VALUE_SafeErrorCode.Equals(arResponse.error_code))
            {
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1, string.Format("WEB: Server ErrorCode {0}\r\n", arResponse.error_code));
                return ERRORCODE_Failed_ServerRejected;
            }
            return ERRORCODE_OK;
        }
        /// <summary>
        /// 解密收到的字體回傳內容
        /// </summary>
        /// <param name="strDataEncB64"></param>
        /// <returns></returns>
        private string FENVINO1_GetFont_DecryptData(string strDataEncB64)
        {
            // Whatever the path, strResult is always reset first, so after an OK return it is
            // either empty or holds the decrypted text.
            try
            {
                strResult = string.Empty;
                if (!string.IsNullOrEmpty(strDataEncB64))
                {
                    // The decrypted bytes are read as UTF-8 text. Only emptiness is checked, so
                    // any non-empty text is accepted as the link.
                    string strTmp = System.Text.Encoding.UTF8.GetString(ARAP_Encryptor.EN_DecryptBytes(System.Convert.FromBase64String(strDataEncB64),
                        ARAP_Parameter.strTeltefenKey, ARAP_DeviceInfo.strDeviceKey));

                    // 檢查格式
                    if (!string.IsNullOrEmpty(strTmp))
                    {
                        // 正常狀態下，此應為一個 HTTPURL
                        strResult = strTmp;
                    }
                    else
                    {
                        // 異常
                        return ERRORCODE_Failed_Decrypt;
                    }
                }
                else
                {
                    // Encrypted data is empty. Return OK.
                    return ERRORCODE_OK;
                }
            }
            catch
            {
                // Both Base64 format errors and decrypt exceptions arrive here and map to
                // WEB_GF_4.
                return ERRORCODE_Failed_Decrypt;
            }

            return ERRORCODE_OK;
        }
        #endregion
    }
}
