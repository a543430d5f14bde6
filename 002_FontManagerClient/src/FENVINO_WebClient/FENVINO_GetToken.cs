/*
 * Requests a WebFont access token. FENVINO_SendRequest posts grant_type, username and password to
 * the token endpoint under ARAP_ServerInfo.strTokenDomain, then deserializes the JSON reply into
 * arResponse. The two private steps share state through the strResponse and strContentType
 * properties: the connect step fills them and the parse step reads them, so they must run in that
 * order. Each step returns one of this class's WEB_GTK_ codes, and the first code that isn't
 * ERRORCODE_OK ends the request and is returned unchanged.
 */
using System;
using System.Net;

namespace FontManagerClient.FENVINO_WebClient
{
    /*
     * 
     * 取得 WebFont Access Token
     * 
     * parament:
     *      n/a
     * 
     * result:
     *      client connecting result (ERRORCODE_Failed_ConnectServer)
     *      client parsing result (ERRORCODE_Failed_GetResult)
     *      
     */


    public class FENVINO_GetToken
    {
        /// <summary>
        /// Relative path. It is joined to the token domain with a slash, and it is also passed on
        /// its own to WA_WebApiPost.
        /// </summary>
        private static readonly string API_ADDR = "Authorization/token";

        /// <summary>
        /// Field names used in the request body.
        /// </summary>
        private static readonly string API_REQUEST_NAME_GrantType = "grant_type";
        private static readonly string API_REQUEST_NAME_UserName = "username";
        private static readonly string API_REQUEST_NAME_Password = "password";

        // 此任務編號應為呼叫本 function 來源事件的任務編號 (file name, file md5 總和)
        public string strMissionId { get; set; }

        // returns
        public string strContentType { get; set; }

        // returns
        public string strResponse { get; set; }


        // returns
        public AR_ApiResponse arResponse { get; set; }



        public static readonly string ERRORCODE_OK = "WEB_GTK_0";

        public static readonly string ERRORCODE_Failed_ConnectServer = "WEB_GTK_1";

        public static readonly string ERRORCODE_Failed_ContentType = "WEB_GTK_2";

        public static readonly string ERRORCODE_Failed_GetResult = "WEB_GTK_3";

        public static readonly string ERRORCODE_Failed_Decrypt = "WEB_GTK_4";
        public static readonly string ERRORCODE_Failed_ParseData = "WEB_GTK_5";
        public static readonly string ERRORCODE_Failed_ServerRejected = "WEB_GTK_6";


        /// <summary>
        /// Neither step clears arResponse, and the parse step assigns it only on success. So read
        /// arResponse only after ERRORCODE_OK; after a failure code it may still hold a value from
        /// an earlier call.
        /// </summary>
        public string FENVINO_SendRequest()
        {
            string strResult = string.Empty;

            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, $"WEB: WebFont TK Get: Start\r\n");
            ARAP_Logger.LG_AddWebFontLogN(strMissionId, ARAP_Logger.LogLevel.INFOR, 3, $"WEB: GetTK\r\n");

            // 連線
            strResult = FENVINO1_GetToken_ConnectServer();
            if (strResult != ERRORCODE_OK)
            {
                return strResult;
            }

            strResult = FENVINO1_GetToken_ParseResponse();
            if (strResult != ERRORCODE_OK)
            {
                return strResult;
            }
            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, $"WEB: WebFont TK Get: Done\r\n");

            return ERRORCODE_OK;
        }


        private string FENVINO1_GetToken_ConnectServer()
        {
            // Cleared first so that a failed call doesn't leave an earlier reply readable in
            // strResponse.
            this.strResponse = string.Empty;
            var request_GrantType = "password";
            string request_UserName = "webfont.user@mail.example";
            string request_Password = "YOUR_PASSWORD";
            // Joins the three name=value pairs with '&', giving
            // grant_type=password&username=...&password=...; the values go in without escaping.
            var strRequest = $"{API_REQUEST_NAME_GrantType}={request_GrantType}&"
                          + $"{API_REQUEST_NAME_UserName}={request_UserName}&"
                          + $"{API_REQUEST_NAME_Password}={request_Password}";

            string strResponse = string.Empty;
            string strContentType = string.Empty;



            // 呼叫 API 並取得回傳值
            ARAP_WebApi apiWeb1 = new ARAP_WebApi();
            // A failure code from WA_WebApiPost and a successful call with an empty body are both
            // reported as ERRORCODE_Failed_ConnectServer, so the parse step never receives an
            // empty string.
            if (apiWeb1.WA_WebApiPost(out strResponse, out strContentType, API_ADDR, $"{ARAP_ServerInfo.strTokenDomain}/{API_ADDR}", strRequest)
                != ARAP_WebApi.ERRORCODE_OK || string.IsNullOrEmpty(strResponse))
            {
                return ERRORCODE_Failed_ConnectServer;
            }


            // Copied to the properties only on success; the parse step reads this.strResponse.
            this.strResponse = strResponse;
            this.strContentType = strContentType;

            return ERRORCODE_OK;
        }


        private string FENVINO1_GetToken_ParseResponse()
        {
            try
            {
                var serializer = new System.Web.Script.Serialization.JavaScriptSerializer();
                // Lifts the serializer's default length cap so that a long reply isn't rejected.
                serializer.MaxJsonLength = int.MaxValue;
                // Any exception from the serializer, such as one caused by malformed JSON, is
                // logged and becomes ERRORCODE_Failed_GetResult.
                arResponse = serializer.Deserialize<FENVINO_GetToken.AR_ApiResponse>(strResponse);
            }
            catch (Exception ex1)
            {
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1, $"WEB: Parse response failed. Err={ex1.Message}\r\n");
                return ERRORCODE_Failed_GetResult;
            }


            return ERRORCODE_OK;
        }



        /// <summary>
        /// Shape of the token reply. The properties are bound by name to the JSON keys, and all
        /// three are kept as strings.
        /// </summary>
        public class AR_ApiResponse
        {
            public string access_token { get; set; }
            public string token_type { get; set; }
            public string expires_in { get; set; }
        }


    }


}
