using System;
using FontManagerClient.FENVINO_WebClient;

namespace FontManagerClient
{
    /// <summary>
    /// Web fonts for the samples: a token from the token server (Authorization/token), kept until
    /// it expires, then the address of a font file cut to the sample text (Resource/api/file).
    /// </summary>
    public class ARAP_WebFont
    {
        /// <summary>
        /// WF_GetWebFont returns these codes both for its own failures and for failures in getting
        /// the token.
        /// </summary>
        public static readonly string ERRORCODE_OK = "WF_0";
        public static readonly string ERRORCODE_FAILED_NetworkConnection = "WF_5";
        public static readonly string ERRORCODE_FAILED_ParseData = "WF_6";

        /// <summary>
        /// The cached token and its expiry are shared by all callers. They are read and written
        /// only under objTokenLock.
        /// </summary>
        private static string strAccessToken = string.Empty;
        private static string strTokenType = string.Empty;
        private static DateTime dtTokenExpire = DateTime.MinValue;
        private static readonly object objTokenLock = new object();

        /// <summary>
        /// Returns the address of the web font holding the characters of strSampleCache.
        /// </summary>
        public static string WF_GetWebFont(out string strUrl, string strWebFontName, string strSampleCache, string strMissionId)
        {
            strUrl = string.Empty;

            string strToken, strType;
            // A token failure is returned as it stands, and no font request is made.
            string strErrorCode = WF1_GetToken(out strToken, out strType, strMissionId);
            if (strErrorCode != ERRORCODE_OK)
            {
                return strErrorCode;
            }

            FENVINO_GetWebFont clGetWebFont = new FENVINO_GetWebFont()
            {
                strMissionId = strMissionId,
                strAccessToken = strToken,
                strTokenType = strType,
                strWebFontName = strWebFontName,
                strWebFontText = strSampleCache
            };
            strErrorCode = clGetWebFont.FENVINO_SendRequest();
            if (strErrorCode == FENVINO_GetWebFont.ERRORCODE_Failed_ConnectServer)
            {
                // A refused token is fetched anew next time.
                lock (objTokenLock) { dtTokenExpire = DateTime.MinValue; }
                return ERRORCODE_FAILED_NetworkConnection;
            }
            // A reply without a url object counts as ParseData, the same as a non-OK code.
            if (strErrorCode != FENVINO_GetWebFont.ERRORCODE_OK || clGetWebFont.arResponse == null || clGetWebFont.arResponse.url == null)
            {
                return ERRORCODE_FAILED_ParseData;
            }
            // ttf is preferred, and woff is used only when ttf is null or empty. If both are
            // empty, strUrl stays empty and ParseData is returned.
            strUrl = string.IsNullOrEmpty(clGetWebFont.arResponse.url.ttf) ? clGetWebFont.arResponse.url.woff : clGetWebFont.arResponse.url.ttf;
            return string.IsNullOrEmpty(strUrl) ? ERRORCODE_FAILED_ParseData : ERRORCODE_OK;
        }

        private static string WF1_GetToken(out string strToken, out string strType, string strMissionId)
        {
            lock (objTokenLock)
            {
                // The request runs while the lock is held, so concurrent callers wait and then
                // reuse the new token instead of each fetching one.
                if (string.IsNullOrEmpty(strAccessToken) || DateTime.Now >= dtTokenExpire)
                {
                    FENVINO_GetToken clGetToken = new FENVINO_GetToken() { strMissionId = strMissionId };
                    string strErrorCode = clGetToken.FENVINO_SendRequest();
                    if (strErrorCode == FENVINO_GetToken.ERRORCODE_Failed_ConnectServer)
                    {
                        // A failed fetch leaves the cached token and expiry as they were.
                        strToken = strType = string.Empty;
                        return ERRORCODE_FAILED_NetworkConnection;
                    }
                    if (strErrorCode != FENVINO_GetToken.ERRORCODE_OK || clGetToken.arResponse == null || string.IsNullOrEmpty(clGetToken.arResponse.access_token))
                    {
                        strToken = strType = string.Empty;
                        return ERRORCODE_FAILED_ParseData;
                    }
                    int intExpiresIn;
                    // An expires_in that does not parse becomes 0, which puts the expiry 60 s in
                    // the past, so the next call fetches again. With expires_in "3600" the token
                    // is reused for 3540 s.
                    if (!int.TryParse(clGetToken.arResponse.expires_in, out intExpiresIn))
                    {
                        intExpiresIn = 0;
                    }
                    strAccessToken = clGetToken.arResponse.access_token;
                    strTokenType = clGetToken.arResponse.token_type;
                    // The token is renewed a minute before the server lets it lapse.
                    dtTokenExpire = DateTime.Now.AddSeconds(intExpiresIn - 60);
                }
                strToken = strAccessToken;
                strType = strTokenType;
            }
            return ERRORCODE_OK;
        }
    }
}
