/*
 * Fetches the order list for the member held in the shared user info through a four-step chain:
 * post the request, check the response envelope, decrypt the Base64 result, then deserialize the
 * JSON. FENVINO_SendRequest calls the steps in that order and returns the first code that isn't
 * ERRORCODE_OK, using WEB_OL_ codes distinct from the other API classes. The steps hand data
 * forward through instance properties (strResponse, arResponse, strResult, arResult), so each
 * depends on the one before it having succeeded on the same instance. The result type adds no
 * members to ARAP_OrderList.ARAP_OrderList_RootItem, so the deserialized shape is whatever that
 * class declares.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace FontManagerClient.FENVINO_WebClient
{
    /// <summary>
    /// 使用者操作 Order List API 的邏輯
    /// </summary>
    public class FENVINO_OrderList
    {
        #region static readonly values
        /// <summary>API Url (End Point) 網路位置</summary>
        private static readonly string API_ADDR = "api/order/list";

        /// <summary>狀態碼 OK</summary>
        public static readonly string ERRORCODE_OK = "WEB_OL_0";
        /// <summary>狀態碼 連線伺服器失敗</summary>
        public static readonly string ERRORCODE_Failed_ConnectServer = "WEB_OL_1";
        /// <summary>狀態碼 官網回傳的 HTTP ContentType 不正確</summary>
        public static readonly string ERRORCODE_Failed_ContentType = "WEB_OL_2";
        /// <summary>狀態碼 無法解析回傳結果</summary>
        public static readonly string ERRORCODE_Failed_GetResult = "WEB_OL_3";
        /// <summary>狀態碼 解密失敗</summary>
        public static readonly string ERRORCODE_Failed_Decrypt = "WEB_OL_4";
        /// <summary>狀態碼 回傳結果的格式正確，但是內容不是 JSON </summary>
        public static readonly string ERRORCODE_Failed_ParseData = "WEB_OL_5";
        /// <summary>狀態碼 伺服器拒絕要求</summary>
        public static readonly string ERRORCODE_Failed_ServerRejected = "WEB_OL_6";
        /// <summary>狀態碼 伺服器端無資料</summary>
        public static readonly string ERRORCODE_Failed_ServerNoData = "WEB_OL_7";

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
        /// [REQ] 用戶端時間
        /// </summary>
        private static readonly string API_REQUEST_NAME_ClientDate = "client_date";
        /// <summary>
        /// [REQ] 目前 Client 版本
        /// </summary>
        private static readonly string API_REQUEST_NAME_ClientApVer = "client_ap_ver";
        /// <summary>
        /// [REQ] 目前 OS 版本
        /// </summary>
        private static readonly string API_REQUEST_NAME_DeviceOsVersion = "os_version";
        /// <summary>
        /// [REQ] 目前 OS 語系
        /// </summary>
        private static readonly string API_REQUEST_NAME_LanguageCode = "language_code";

        // Response name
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
        /// [回傳資料值欄位] 官網回傳的 OrderList 內容（原生值）
        /// </summary>
        public string strResult { get; set; }
        /// <summary>
        /// [回傳資料值欄位] 官網回傳的 OrderList 內容（類別格式）
        /// </summary>
        public class AR_ApiResult : ARAP_OrderList.ARAP_OrderList_RootItem
        {

        }
        /// <summary>
        /// [回傳資料值欄位] 官網回傳的 OrderList 內容（類別格式）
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
            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("WEB: OL Get: Start\r\n"));

            // 與官網 API Server 連線，送出 API 要求
            strSendResult = FENVINO1_OrderList_ConnectServer();
            // A non-OK code from the connect step has already been logged together with the post's
            // own result code.
            if (strSendResult != ERRORCODE_OK)
            {
                return strSendResult;
            }

            // 對結果做 JSON 解析 (不需要做解密)
            strSendResult = FENVINO1_OrderList_ParseResponse();
            // Stops on an unreadable body, a server error_code other than "0", or an OK envelope
            // without data; each case returns a different code.
            if (strSendResult != ERRORCODE_OK)
            {
                return strSendResult;
            }

            // 取出加密的字串，先做 BASE64 解碼，再做解密
            string strDataEncB64 = arResponse.result;

            // 解密
            strSendResult = FENVINO1_OrderList_DecryptData(strDataEncB64);
            // A failed decrypt leaves strResult empty and arResult unchanged from any earlier run.
            if (strSendResult != ERRORCODE_OK)
            {
                return strSendResult;
            }

            // 類別初始化
            strSendResult = FENVINO1_OrderList_ParseData();
            // On failure arResult is null, because the parse step clears it before deserializing.
            if (strSendResult != ERRORCODE_OK)
            {
                return strSendResult;
            }

            // Reached only when every step returned OK.
            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("WEB: OL Get: Done\r\n"));
            return ERRORCODE_OK;
        }
        /// <summary>
        /// 開始連線到官網伺服器，送出 OrderList 要求
        /// </summary>
        /// <returns></returns>
        private string FENVINO1_OrderList_ConnectServer()
        {
            // Only strResponse is reset; strContentType is overwritten only after a successful
            // post.
            strResponse = string.Empty;
            // 準備相關 parameter，開始與 API server 互動
            string strReqMemberId = ARAP_UserInfo.strMemberId;
            string strReqMemberPwEnaB64 = ARAP_UserInfo.strMemberPwEnaB64;
            string strReqDeviceId = ARAP_CurrentDevice.strDeviceId;
            // UTC time as 14 digits, year first, 24-hour clock; 09:30:00 UTC ends in 093000.
            string strReqClientDate = DateTime.Now.ToUniversalTime().ToString("yyyyMMddHHmmss");
            string strReqClientApVer = ARAP_VersionInfo.strAppFileVersion;
            string strReqDeviceOsVersion = ARAP_CurrentDevice.strDeviceOsVersion;
            // Unlike the news request this one sends no device_os field. Every value except the
            // password is URL-encoded below, so characters such as '&' or '=' inside a value
            // cannot split the form fields; a null value yields null from UrlEncode and becomes an
            // empty field.
            string strReqLanguageCode = ARAP_UserConfig.strLanguageCode;

            // criteria : API_REQUEST_NAME_MemberId=&API_REQUEST_NAME_MemberPwEnaB64=&API_REQUEST_NAME_DeviceId=
            string strPostData = API_REQUEST_NAME_MemberId + "=" + System.Net.WebUtility.UrlEncode(strReqMemberId) +
                "&" + API_REQUEST_NAME_MemberPwEnaB64 + "=" + strReqMemberPwEnaB64 +
                "&" + API_REQUEST_NAME_DeviceId + "=" + System.Net.WebUtility.UrlEncode(strReqDeviceId) +
                "&" + API_REQUEST_NAME_ClientDate + "=" + System.Net.WebUtility.UrlEncode(strReqClientDate) +
                "&" + API_REQUEST_NAME_ClientApVer + "=" + System.Net.WebUtility.UrlEncode(strReqClientApVer) +
                "&" + API_REQUEST_NAME_DeviceOsVersion + "=" + System.Net.WebUtility.UrlEncode(strReqDeviceOsVersion) +
                "&" + API_REQUEST_NAME_LanguageCode + "=" + System.Net.WebUtility.UrlEncode(strReqLanguageCode);

            // Filled by the post call and copied to the properties only on success.
            string strResultContent = string.Empty;
            string strResultType = string.Empty;

            // 不論在 Debug 版或 Release 版都使用 Release 的官網 API
            ARAP_WebApi tmpWebApi = new ARAP_WebApi();
            // The post's own code is kept in a variable so it can be written to the log on
            // failure.
            string strProcResult = tmpWebApi.WA_WebApiPost(out strResultContent, out strResultType, API_ADDR, ARAP_ServerInfo.strWebApiDomain + "/" + API_ADDR, strPostData);
            // A successful post with a null or empty body still counts as a connection failure.
            if (strProcResult != ARAP_WebApi.ERRORCODE_OK || string.IsNullOrEmpty(strResultContent))
            {
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1, string.Format("WEB: Connecting. Err={0}\r\n", strProcResult));
                return ERRORCODE_Failed_ConnectServer;
            }

            // strResponse is non-empty from here on.
            strResponse = strResultContent;
            strContentType = strResultType;

            return ERRORCODE_OK;
        }
        /// <summary>
        /// 解釋合法要求所收到的內容
        /// </summary>
        private string FENVINO1_OrderList_ParseResponse()
        {
            try
            {
                var serializer = new System.Web.Script.Serialization.JavaScriptSerializer();
                // MaxJsonLength at Int32.MaxValue keeps a large order list from hitting the
                // serializer's default length limit.
                serializer.MaxJsonLength = Int32.MaxValue;
                // Missing JSON fields stay null; if this call throws, arResponse keeps its earlier
                // value.
                arResponse = serializer.Deserialize<AR_ApiResponse>(strResponse);
            }
            catch (Exception ex)
            {
                // Covers malformed JSON and type mismatches, mapped to ERRORCODE_Failed_GetResult.
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1, string.Format("WEB: Parse response failed. Err={0}\r\n", ex.Message));
                return ERRORCODE_Failed_GetResult;
            }

            // A missing error_code leaves it null, which is treated as a rejection.
            if (!API_RESPONSE_VALUE_ErrorCode_Ok.Equals(arResponse.error_code))
            {
                // The server's code is logged as received; a missing field shows as an empty value
                // in the message.
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1, string.Format("WEB: Server ErrorCode {0}\r\n", arResponse.error_code));
                return ERRORCODE_Failed_ServerRejected;
            }

            // 若 arResponse.result 為 null 或空值，表示沒有 OrderList 可以更新
            if (string.IsNullOrEmpty(arResponse.result))
            {
                // Having no result is not treated as success: ERRORCODE_Failed_ServerNoData makes
                // FENVINO_SendRequest stop, leaving strResult and arResult as they were.
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.INFOR, 1, string.Format("WEB: No need to update.  Ignore.\r\n"));
                return ERRORCODE_Failed_ServerNoData;
            }

            return ERRORCODE_OK;
        }
        /// <summary>
        /// 解密收到的 OrderList 內容
        /// </summary>
        /// <param name="strDataEncB64"></param>
        /// <returns></returns>
        private string FENVINO1_OrderList_DecryptData(string strDataEncB64)
        {
            try
            {
                // Reset first so a failed decrypt never leaves an earlier run's plaintext behind.
                strResult = string.Empty;
                // Empty input returns OK with strResult empty; FENVINO_SendRequest never passes an
                // empty value here because the envelope check stops first.
                if(!string.IsNullOrEmpty(strDataEncB64))
                {
                    // Base64 decode, decrypt with the two key values, then UTF-8 decode; a
                    // malformed Base64 string throws FormatException and is caught below.
                    string strTmp = System.Text.Encoding.UTF8.GetString(ARAP_Encryptor.EN_DecryptBytes(System.Convert.FromBase64String(strDataEncB64),
                       ARAP_Parameter.strTeltefenKey, ARAP_DeviceInfo.strDeviceKey));
                    // An empty plaintext counts as a decrypt failure.
                    if(!string.IsNullOrEmpty(strTmp))
                    {
                        // 原生值 Json format
                        strResult = strTmp;
                    }
                    else
                    {
                        return ERRORCODE_Failed_Decrypt;
                    }
                }
                else
                {
                    // OrderList is empty. Return OK.
                    return ERRORCODE_OK;
                }
            }
            catch
            {
                // Any exception maps to ERRORCODE_Failed_Decrypt, without logging.
                return ERRORCODE_Failed_Decrypt;
            }

            return ERRORCODE_OK;
        }
        /// <summary>
        /// 解析 OrderList 原生 JSON 內容
        /// </summary>
        /// <returns></returns>
        private string FENVINO1_OrderList_ParseData()
        {
            // OrderList 清除舊資料
            arResult = null;

            // arResult was set to null just before this, so every failure path leaves it null.
            try
            {
                var serializer = new System.Web.Script.Serialization.JavaScriptSerializer();
                serializer.MaxJsonLength = Int32.MaxValue;
                // Fills the members declared by the root item type; the JSON literal null yields
                // null without an exception.
                arResult = serializer.Deserialize<AR_ApiResult>(strResult);
            }
            catch (Exception ex)
            {
                // Malformed JSON or a field type mismatch ends up here.
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1, string.Format("WEB: Parse format failed. Err={0}\r\n", ex.Message));
                return ERRORCODE_Failed_ParseData;
            }

            // Catches a body that was the JSON literal null, giving the same code as a parse
            // exception.
            if (arResult == null)
            {
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1, string.Format("WEB: Parse data failed\r\n"));
                return ERRORCODE_Failed_ParseData;
            }
            // OK means only that a root object was created; its members may still be null if the
            // JSON left them out.
            return ERRORCODE_OK;
        }
        #endregion
    }
}
