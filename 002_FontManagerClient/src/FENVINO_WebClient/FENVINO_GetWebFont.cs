/*
 * Fetches web font data for a given text. FENVINO_SendRequest sends the escaped input text and
 * font name to the file endpoint under ARAP_ServerInfo.strWebFontDomain, authorized by the access
 * token and token type the caller supplies. It then deserializes the JSON reply into arResponse,
 * whose url member carries ttf and woff strings. The four input properties are read when the
 * connect step runs. That step fills strResponse and strContentType, which the parse step then
 * reads. The first step that doesn't return ERRORCODE_OK ends the request with its WEB_GWF_ code.
 */
using System;

namespace FontManagerClient.FENVINO_WebClient
{
    /*
     * 
     * Get WebFont Embed URL
     * 
     * parament:
     *      access token
     *      token type
     *      web font family name
     *      web font text
     * 
     * result:
     *      client connecting result (ERRORCODE_Failed_ConnectServer)
     *      client parsing result (ERRORCODE_Failed_GetResult)
     *      
     *
     */






    public class FENVINO_GetWebFont
    {
        /// <summary>
        /// Joined to the WebFont domain with a slash, and also passed on its own to WA_WebApiGet.
        /// </summary>
        private static readonly string API_ADDR = "Resource/api/file";

        
        private static readonly string API_REQUEST_NAME_InputText = "input_text";
        private static readonly string API_REQUEST_NAME_FontName = "font_name";


        // 此任務編號應為呼叫本 function 來源事件的任務編號 (file name, file md5 總和)
        public string strMissionId { get; set; }

        /// <summary>
        /// Forwarded unchanged to WA_WebApiGet with each request; this class never obtains or
        /// refreshes them.
        /// </summary>
        public string strAccessToken { get; set; }
        public string strTokenType { get; set; }

        public string strWebFontName { get; set; }
        public string strWebFontText { get; set; }

        // returns
        public string strContentType { get; set; }

        // returns
        public string strResponse { get; set; }

        // returns
        public AR_ApiResponse arResponse { get; set; }

        public static readonly string ERRORCODE_OK = "WEB_GWF_0";

        public static readonly string ERRORCODE_Failed_ConnectServer = "WEB_GWF_1";

        public static readonly string ERRORCODE_Failed_ContentType = "WEB_GWF_2";

        public static readonly string ERRORCODE_Failed_GetResult = "WEB_GWF_3";

        public static readonly string ERRORCODE_Failed_Decrypt = "WEB_GWF_4";
        public static readonly string ERRORCODE_Failed_ParseData = "WEB_GWF_5";
        public static readonly string ERRORCODE_Failed_ServerRejected = "WEB_GWF_6";


        public string FENVINO_SendRequest()
        {
            string strResult = string.Empty;

            // Logs only to the mission's WebFont log, together with the requested font name.
            ARAP_Logger.LG_AddWebFontLogN(strMissionId, ARAP_Logger.LogLevel.INFOR, 3, $"WEB: GetWF. {strWebFontName}\r\n");

            // 連線
            strResult = FENVINO1_GetWebFont_ConnectServer();
            if (strResult != ERRORCODE_OK)
            {
                return strResult;
            }

            strResult = FENVINO1_GetWebFont_ParseResponse();
            if (strResult != ERRORCODE_OK)
            {
                return strResult;
            }


            return ERRORCODE_OK;
        }


        private string FENVINO1_GetWebFont_ConnectServer()
        {
            var strAccessToken = this.strAccessToken;
            var strTokenType = this.strTokenType;

            // A null name or text is replaced by an empty string, because EscapeDataString throws
            // on null. Escaping keeps separators in the user's text from splitting the pairs: for
            // example, text "A&B" is sent as input_text=A%26B.
            var request_WebFontName = Uri.EscapeDataString(strWebFontName ?? string.Empty);
            var request_WebFontText = Uri.EscapeDataString(strWebFontText ?? string.Empty);
            // Values are URL-encoded before insertion. Example: text "Ab" and font name "X" give
            // "input_text=Ab&font_name=X".
            var strRequest = $"{API_REQUEST_NAME_InputText}={request_WebFontText}&"
                          + $"{API_REQUEST_NAME_FontName}={request_WebFontName}";


            // 呼叫 API 並取得回傳值
            string strResponse = string.Empty;
            string strContentType = string.Empty;
            ARAP_WebApi apiWeb1 = new ARAP_WebApi();
            // An error code from WA_WebApiGet and an empty body both become
            // ERRORCODE_Failed_ConnectServer, so the parse step only ever receives a non-empty
            // string.
            if (apiWeb1.WA_WebApiGet(out strResponse, out strContentType, API_ADDR,
                                     $"{ARAP_ServerInfo.strWebFontDomain}/{API_ADDR}", strRequest, strAccessToken, strTokenType)
                != ARAP_WebApi.ERRORCODE_OK || string.IsNullOrEmpty(strResponse))
            {
                return ERRORCODE_Failed_ConnectServer;
            }


            // Stored only on success. Unlike the token request, nothing clears these properties
            // first, so after a failure they keep whatever an earlier call left.
            this.strResponse = strResponse;
            this.strContentType = strContentType;

            return ERRORCODE_OK;
        }


        private string FENVINO1_GetWebFont_ParseResponse()
        {
            try
            {
                var serializer = new System.Web.Script.Serialization.JavaScriptSerializer();
                serializer.MaxJsonLength = int.MaxValue;
                // Malformed JSON throws and becomes ERRORCODE_Failed_GetResult. A well-formed body
                // without a url member still returns OK, with url left null.
                arResponse = serializer.Deserialize<AR_ApiResponse>(strResponse);
            }
            catch (Exception ex1)
            {
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1, $"WEB: Parse response failed. Err={ex1.Message}\r\n");
                return ERRORCODE_Failed_GetResult;
            }


            return ERRORCODE_OK;
        }



        /// <summary>
        /// Reply shape: a single url object under the top level.
        /// </summary>
        public class AR_ApiResponse
        {
            public AR_ApiResponseUrl url { get; set; }

        }
        /// <summary>
        /// The server's values for the two font formats, kept as plain strings.
        /// </summary>
        public class AR_ApiResponseUrl
        {
            public string ttf { get; set; }
            public string woff { get; set; }

        }
    }


}
