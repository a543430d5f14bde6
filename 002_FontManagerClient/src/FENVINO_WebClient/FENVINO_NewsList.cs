/*
 * Fetches the news list from the web API in four steps that FENVINO_SendRequest runs in order,
 * stopping at the first step that returns anything other than ERRORCODE_OK and passing that code
 * back. The connect step posts form data built from shared user, device and config values and
 * stores the raw body in strResponse. The envelope step deserializes that body into arResponse and
 * checks error_code and result. The decrypt step turns the Base64 result into plain JSON text in
 * strResult, and the last step deserializes strResult into arResult. Each step reads the property
 * the step before it wrote, so the private steps only work in this order on one instance.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace FontManagerClient.FENVINO_WebClient
{
    /// <summary>
    /// 使用者操作 News List API 的邏輯
    /// </summary>
    public class FENVINO_NewsList
    {
        #region static readonly values
        /// <summary>API Url (End Point) 網路位置</summary>
        public static readonly string API_ADDR = "api/news/list";

        /// <summary>狀態碼 OK</summary>
        public static readonly string ERRORCODE_OK = "WEB_NL_0";
        /// <summary>狀態碼 連線伺服器失敗</summary>
        public static readonly string ERRORCODE_Failed_ConnectServer = "WEB_NL_1";
        /// <summary>狀態碼 官網回傳的 HTTP ContentType 不正確</summary>
        public static readonly string ERRORCODE_Failed_ContentType = "WEB_NL_2";
        /// <summary>狀態碼 無法解析回傳結果</summary>
        public static readonly string ERRORCODE_Failed_GetResult = "WEB_NL_3";
        /// <summary>狀態碼 解密失敗</summary>
        public static readonly string ERRORCODE_Failed_Decrypt = "WEB_NL_4";
        /// <summary>狀態碼 回傳結果的格式正確，但是內容不是 JSON </summary>
        public static readonly string ERRORCODE_Failed_ParseData = "WEB_NL_5";
        /// <summary>狀態碼 伺服器拒絕要求</summary>
        public static readonly string ERRORCODE_Failed_ServerRejected = "WEB_NL_6";
        /// <summary>狀態碼 伺服器端無資料</summary>
        public static readonly string ERRORCODE_Failed_ServerNoData = "WEB_NL_7";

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

        /// <summary>[RES] 正確回應代碼，標準為0</summary>
        private static readonly string API_RESPONSE_VALUE_ErrorCode_Ok = "0";
        #endregion

        #region Instance Properties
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
            /// <summary>正確回應代碼，標準為0</summary>
            public string error_code { get; set; }
            /// <summary>錯誤代碼為非0時，回應相關錯誤訊息</summary>
            public string error_msg { get; set; }
            /// <summary>該api版本</summary>
            public string version { get; set; }
            /// <summary>與搭配API回應結果有關</summary>
            public string result { get; set; }
        }
        /// <summary>
        /// [回傳資料值欄位] 官網回傳的 API 解析結果
        /// </summary>
        public AR_ApiResponse arResponse { get; set; }

        /// <summary>
        /// [回傳資料值欄位] 官網回傳的 News 內容（原生值）
        /// </summary>
        public string strResult { get; set; }
        /// <summary>
        /// [回傳資料值欄位] 官網回傳的 News 內容（類別格式）
        /// </summary>
        public class AR_ApiResult
        {
            /// <summary>NEWS LIST</summary>
            public List<AR_ApiResultItem> news_list { get; set; }
        }
        /// <summary>
        /// [回傳資料值欄位] 官網回傳的 News 單項內容（原生值）
        /// </summary>
        public class AR_ApiResultItem
        {
            /// <summary>消息ID</summary>
            public string news_id { get; set; }
            /// <summary>前台語系</summary>
            public string language { get; set; }
            /// <summary>程式重要性</summary>
            public string level { get; set; }
            /// <summary>官網會提供起迄</summary>
            public string start_date { get; set; }
            /// <summary>官網會提供起迄</summary>
            public string end_date { get; set; }
            /// <summary>
            /// Kept as the raw string from the decrypted JSON; no date parsing happens in this
            /// class.
            /// </summary>
            public string news_date { get; set; }
            /// <summary>
            /// Title and content are stored as received; nothing here trims, checks or escapes
            /// them.
            /// </summary>
            public string title { get; set; }
            public string content { get; set; }
            /// <summary>null為無附圖；否則為該附圖url</summary>
            public string pic_filepath { get; set; }
            /// <summary>顯示連結，無連結則無此array</summary>
            public List<AR_ApiResultLinkItem> links_list { get; set; }
        }
        /// <summary>
        /// [回傳資料值欄位] 官網回傳的 News 顯示連結內容（原生值）
        /// </summary>
        public class AR_ApiResultLinkItem
        {
            /// <summary>按鈕名</summary>
            public string name { get; set; }
            /// <summary>網址</summary>
            public string link { get; set; }
        }

        /// <summary>
        /// [回傳資料值欄位] 官網回傳的 News 內容（類別格式）
        /// </summary>
        public AR_ApiResult arResult { get; set; }
        #endregion

        #region API 存取程序
        /// <summary>
        /// 連線到官網並送出 API 要求
        /// </summary>
        /// <returns></returns>
        public string FENVINO_SendRequest()
        {
            string strSendResult = string.Empty;
            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("WEB: NL Get: Start\r\n"));

            // 與官網 API Server 連線，送出 API 要求
            strSendResult = FENVINO1_NewsList_ConnectServer();
            // String != compares values, so any code other than WEB_NL_0 ends the run here, with
            // strResponse left empty by the connect step.
            if (strSendResult != ERRORCODE_OK)
            {
                return strSendResult;
            }

            // 對結果做 JSON 解析 (不需要做解密)
            strSendResult = FENVINO1_NewsList_ParseResponse();
            // Stops on an unreadable body, a server error_code other than "0", or an OK envelope
            // without data; if deserializing threw, arResponse still holds its earlier value.
            if (strSendResult != ERRORCODE_OK)
            {
                return strSendResult;
            }

            // 取出加密的字串，先做 BASE64 解碼，再做解密
            string strDataEncB64 = arResponse.result;

            // 解密
            strSendResult = FENVINO1_NewsList_DecryptData(strDataEncB64);
            // On failure strResult is empty, because the decrypt step clears it before trying.
            if (strSendResult != ERRORCODE_OK)
            {
                return strSendResult;
            }

            // 類別初始化
            strSendResult = FENVINO1_NewsList_ParseData();
            // arResult is null on any failure of this step, so a caller can test it after a non-OK
            // code.
            if (strSendResult != ERRORCODE_OK)
            {
                return strSendResult;
            }

            // Reached only when all four steps succeeded; arResult then holds the parsed list.
            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("WEB: NL Get: Done\r\n"));
            return ERRORCODE_OK;
        }
        /// <summary>
        /// 開始連線到官網伺服器，送出 NewsList 要求
        /// </summary>
        /// <returns></returns>
        private string FENVINO1_NewsList_ConnectServer()
        {
            // Only the response text is cleared up front; strContentType keeps the value from an
            // earlier call until a post succeeds.
            strResponse = string.Empty;
            // 準備相關 parameter，開始與 API server 互動
            string strReqMemberId = ARAP_UserInfo.strMemberId;
            // Every value is read from shared static state at call time, so changes to the user,
            // device or language settings take effect on the next request.
            string strReqMemberPwEnaB64 = ARAP_UserInfo.strMemberPwEnaB64;
            string strReqDeviceId = ARAP_CurrentDevice.strDeviceId;
            // Current time in UTC as 14 digits, year first, 24-hour clock; for 14:05:09 UTC the
            // last six digits are 140509.
            string strReqClientDate = DateTime.Now.ToUniversalTime().ToString("yyyyMMddHHmmss");
            string strReqClientApVer = ARAP_VersionInfo.strAppFileVersion;
            string strReqDeviceOs = ARAP_CurrentDevice.strDeviceOs;
            string strReqDeviceOsVersion = ARAP_CurrentDevice.strDeviceOsVersion;
            // The form body below joins name=value pairs with '&' and no URL encoding; a null
            // value becomes an empty field because string concatenation treats null as empty.
            string strReqLanguageCode = ARAP_UserConfig.strLanguageCode;

            // criteria : API_REQUEST_NAME_MemberId=&API_REQUEST_NAME_MemberPwEnaB64=&API_REQUEST_NAME_DeviceId=
            string strPostData = API_REQUEST_NAME_MemberId + "=" + strReqMemberId +
                "&" + API_REQUEST_NAME_MemberPwEnaB64 + "=" + strReqMemberPwEnaB64 +
                "&" + API_REQUEST_NAME_DeviceId + "=" + strReqDeviceId +
                "&" + API_REQUEST_NAME_ClientDate + "=" + strReqClientDate +
                "&" + API_REQUEST_NAME_ClientApVer + "=" + strReqClientApVer +
                "&" + API_REQUEST_NAME_DeviceOs + "=" + strReqDeviceOs +
                "&" + API_REQUEST_NAME_DeviceOsVersion + "=" + strReqDeviceOsVersion +
                "&" + API_REQUEST_NAME_LanguageCode + "=" + strReqLanguageCode;

            // Out targets for the post; they are copied to the properties only when the post
            // succeeds.
            string strResultContent = string.Empty;
            string strResultType = string.Empty;

            // 不論在 Debug 版或 Release 版都使用 Release 的官網 API
            ARAP_WebApi tmpWebApi = new ARAP_WebApi();
            // The full URL is the configured domain plus '/' plus API_ADDR, and API_ADDR is also
            // passed on its own as the third argument. An OK code with a null or empty body still
            // counts as a failed connection.
            if(tmpWebApi.WA_WebApiPost(out strResultContent, out strResultType, API_ADDR, (ARAP_ServerInfo.strWebApiDomain + "/" + API_ADDR), strPostData) !=
                ARAP_WebApi.ERRORCODE_OK || string.IsNullOrEmpty(strResultContent))
            {
                return ERRORCODE_Failed_ConnectServer;
            }

            // Stored only after success, so strResponse is non-empty whenever the envelope step
            // runs from FENVINO_SendRequest.
            strResponse = strResultContent;
            strContentType = strResultType;

            return ERRORCODE_OK;
        }
        /// <summary>
        /// 解釋合法要求所收到的內容
        /// </summary>
        private string FENVINO1_NewsList_ParseResponse()
        {
            try
            {
                var serializer = new System.Web.Script.Serialization.JavaScriptSerializer();
                // Raising MaxJsonLength to Int32.MaxValue keeps a long response from being
                // rejected by the serializer's default length limit.
                serializer.MaxJsonLength = Int32.MaxValue;
                // JSON fields missing from the body stay null in arResponse.
                arResponse = serializer.Deserialize<AR_ApiResponse>(strResponse);
            }
            catch (Exception ex)
            {
                // Malformed JSON or a field type mismatch lands here and maps to
                // ERRORCODE_Failed_GetResult.
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1, string.Format("WEB: Parse response failed. Err={0}\r\n", ex.Message));
                return ERRORCODE_Failed_GetResult;
            }

            // String != compares by value; a missing error_code is null and so counts as a
            // rejection, the same as any code other than "0".
            if (arResponse.error_code != API_RESPONSE_VALUE_ErrorCode_Ok)
            {
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1, string.Format("WEB: Server ErrorCode {0}\r\n", arResponse.error_code));
                return ERRORCODE_Failed_ServerRejected;
            }

            // 若 arResponse.result 為 null 或空值，表示沒有 News 可以更新
            if (string.IsNullOrEmpty(arResponse.result))
            {
                // An OK envelope with no result is reported as ERRORCODE_Failed_ServerNoData, a
                // non-OK code, so FENVINO_SendRequest stops before decrypting and strResult and
                // arResult keep their earlier values.
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.INFOR, 1, string.Format("WEB: No need to update.  Ignore.\r\n"));
                return ERRORCODE_Failed_ServerNoData;
            }

            // Here arResponse is non-null and its result is a non-empty string.
            return ERRORCODE_OK;
        }
        /// <summary>
        /// 解密收到的 NewsList 內容
        /// </summary>
        /// <param name="strDataEncB64"></param>
        /// <returns></returns>
        private string FENVINO1_NewsList_DecryptData(string strDataEncB64)
        {
            try
            {
                // Cleared first so any failure below leaves strResult empty rather than holding an
                // earlier run's text.
                strResult = string.Empty;
                // An empty input returns OK with strResult empty; from FENVINO_SendRequest this
                // branch is not reached, because the envelope step already stops on an empty
                // result.
                if(!string.IsNullOrEmpty(strDataEncB64))
                {
                    // Three steps in one expression: Base64 decode, decrypt with the two key
                    // values, then decode the bytes as UTF-8. Invalid Base64 or a decryption error
                    // throws and is caught below.
                    string strTmp = System.Text.Encoding.UTF8.GetString(ARAP_Encryptor.EN_DecryptBytes(System.Convert.FromBase64String(strDataEncB64),
                       ARAP_Parameter.strTeltefenKey, ARAP_DeviceInfo.strDeviceKey));
                    // Decrypted bytes that decode to an empty string are treated as a failure too.
                    if(!string.IsNullOrEmpty(strTmp))
                    {
                        // 原生值 Json format
                        strResult = strTmp;
                    }
                    else
                    {
                        // Returned without logging; FENVINO_SendRequest passes it straight back.
                        return ERRORCODE_Failed_Decrypt;
                    }
                }
                else
                {
                    // NewsList is empty. Return OK.
                    return ERRORCODE_OK;
                }
            }
            catch
            {
                // Every exception, including a malformed Base64 string, maps to
                // ERRORCODE_Failed_Decrypt.
                return ERRORCODE_Failed_Decrypt;
            }

            return ERRORCODE_OK;
        }
        /// <summary>
        /// 解析 NewsList 原生 JSON 內容
        /// </summary>
        /// <returns></returns>
        private string FENVINO1_NewsList_ParseData()
        {
            // News List array 清除舊資料
            arResult = null;

            // 解析 NewsList Json 內容
            try
            {
                var serializer = new System.Web.Script.Serialization.JavaScriptSerializer();
                serializer.MaxJsonLength = Int32.MaxValue;
                // The text is expected to be a JSON object with a news_list array; a body without
                // that key still deserializes, leaving news_list null.
                arResult = serializer.Deserialize<AR_ApiResult>(strResult);
                // The JSON literal null deserializes to null without throwing, so this check
                // catches it instead of the catch block.
                if (arResult == null)
                {
                    ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1, string.Format("WEB: Parse data failed\r\n"));
                    return ERRORCODE_Failed_ParseData;
                }
            }
            catch (Exception ex)
            {
                // Invalid JSON or a value of the wrong type for a field ends up here.
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1, string.Format("WEB: Parse format failed. Err={0}\r\n", ex.Message));
                return ERRORCODE_Failed_ParseData;
            }

            // OK only means the object exists; news_list and each item's links_list can still be
            // null.
            return ERRORCODE_OK;
        }
        #endregion
    }
}
