/*
 * Sends HTTP requests to a web API and reports each outcome as a WA_ result code, with response
 * data passed back through out parameters. The public WA_ methods are entry points: GET and form
 * POST wrap their WA1_ worker in a retry sequence, while the file and analysis posts call theirs
 * once. The HttpWebRequest workers each force TLS 1.2, apply the 60-second timeout and the fixed
 * Accept and Client-Key headers, and turn any exception into a code after logging it.
 * WA_SetSystemProxy and the retry path change process-wide state, WebRequest.DefaultWebProxy and
 * ARAP_AppConfig.booUseSystemProxy. A proxy switch made during one call therefore also applies to
 * requests started elsewhere in the meantime.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.IO;
using System.Net.Http;
using System.IO.Compression;

namespace FontManagerClient
{
    public class ARAP_WebApi
    {
        /// <summary>
        /// Applied to HttpWebRequest.Timeout in milliseconds, so each attempt may wait 60 seconds.
        /// A GET or POST that goes through all three attempts can take about three minutes before
        /// it fails.
        /// </summary>
        public static readonly int      HTTP_SETTING_VALUE_TimeoutMillisecond       = 60000;

        public static readonly string   HTTP_METHOD_GET                             = "GET";
        public static readonly string   HTTP_METHOD_POST                            = "POST";
        public static readonly string   HTTP_METHOD_HEAD                            = "HEAD";

        /// <summary>
        /// Sent as Content-Type on GET and form POST. strParameters is sent as given, so the caller
        /// must pass it already URL-encoded.
        /// </summary>
        private static readonly string  HTTP_HEADER_VALUE_ContentType               = "application/x-www-form-urlencoded";

        private static readonly string HTTP_HEADER_VALUE_UserAgent = ".NET Framework Client";

        private static readonly string  HTTP_HEADER_VALUE_Accept_Windows            = "application/json;version=1";
        private static readonly string  HTTP_HEADER_VALUE_Accept_Mac                 = "application/json;version=2";

        private static readonly string  HTTP_HEADER_NAME_ClientKey                  = "Client-Key";
        private static readonly string  HTTP_HEADER_VALUE_ClientKey                 = "teltefen";

        /// <summary>
        /// Result codes: WA_0 success, WA_1 the request could not be sent, WA_2 no usable response,
        /// WA_3 the server answered 500, WA_4 the proxy could not be set.
        /// </summary>
        public static readonly string   ERRORCODE_OK                                = "WA_0";
        public static readonly string   ERRORCODE_FAILED_SendRequest                 = "WA_1";
        public static readonly string   ERRORCODE_FAILED_ReceiveResponse            = "WA_2";
        public static readonly string   ERRORCODE_FAILED_Server500                  = "WA_3";
        public static readonly string   ERRORCODE_FAILED_SetProxy                   = "WA_4";

        // ===============================================================================================================
        public static string WA_SetSystemProxy(bool Flag_UseSystemProxySetting)
        {
            string strLICO = string.Empty;
            try
            {
                if (Flag_UseSystemProxySetting)
                {
                    // Installs the operating system's proxy as the default for requests created
                    // afterwards and turns off the Expect: 100-continue handshake. The false
                    // branch does not restore that handshake, so it stays off for the rest of the
                    // process.
                    WebRequest.DefaultWebProxy = WebRequest.GetSystemWebProxy();
                    ServicePointManager.Expect100Continue = false;
                }
                else
                {
                    // A null default proxy makes requests created afterwards connect directly.
                    WebRequest.DefaultWebProxy = null;
                }

            }
            catch (Exception e)
            {
                string strRS = ERRORCODE_FAILED_SetProxy;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, $"WA: Set proxy: Failed. Err={strRS}, Msg={e.Message}\r\n");
                return strRS;
            }

            // The logged state comes from ARAP_AppConfig.booUseSystemProxy, not from the argument.
            // It matches what was applied only when the caller has set that flag first, as the
            // retry code below does.
            strLICO = (ARAP_AppConfig.booUseSystemProxy) ? "FollowSystem" : "Disabled";
            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, $"WA: Proxy = {strLICO}\r\n");
            return ERRORCODE_OK;
        }

        // ===============================================================================================================
        public string WA_WebApiGet
                             (out string strResponse, 
                              out string strContentType, 
                              string strLogName,
                              string strApiUrl, 
                              string strParameters,
                              string strAccessToken,
                              string strTokenType)

        {
            strResponse = string.Empty;
            strContentType = string.Empty;
            string strRS = string.Empty;

            // The proxy retry is limited to calls whose strLogName equals
            // FENVINO_User_LogIn.API_ADDR; every other caller goes straight to the final attempt.
            string[] arrayPT5 = {
                FontManagerClient.FENVINO_WebClient.FENVINO_User_LogIn.API_ADDR,
            };

            // With the proxy off and a matching strLogName, the attempts are direct, then via the
            // system proxy, then direct again: at most three requests. With the proxy already on
            // or another log name, only two requests are made. Any success returns at once, and
            // the caller receives the out values of the last attempt.
            strRS = WA1_WebApiGet(out strResponse, out strContentType, strLogName, strApiUrl, strParameters, strAccessToken, strTokenType);
            if (strRS == ERRORCODE_OK) { return ERRORCODE_OK; }

            // TLS      error --> useSystemProxy
            // Timeout  error --> useSystemProxy
            // Err_0    error --> useSystemProxy
            if ((ARAP_AppConfig.booUseSystemProxy == false)
             && (arrayPT5.Contains(strLogName)))
            {
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, $"WA: Retry. Set proxy on\r\n");
                // The flag is set before WA_SetSystemProxy so that its log line reports the new
                // state. If this attempt succeeds, the method returns with the system proxy left
                // on for all later requests.
                ARAP_AppConfig.booUseSystemProxy = true;
                WA_SetSystemProxy(ARAP_AppConfig.booUseSystemProxy);

                strRS = WA1_WebApiGet(out strResponse, out strContentType, strLogName, strApiUrl, strParameters, strAccessToken, strTokenType);
                if (strRS == ERRORCODE_OK) { return ERRORCODE_OK; }

                // After a failed proxy attempt, both the flag and the process-wide default proxy
                // go back to direct before the final try.
                ARAP_AppConfig.booUseSystemProxy = false;
                WA_SetSystemProxy(ARAP_AppConfig.booUseSystemProxy);
            }

            // ===
            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, $"WA: Retry. Set TLS\r\n");

            // Each WA1_ worker already sets TLS 1.2 on every call, so this attempt repeats the
            // request under the current proxy state.
            strRS = WA1_WebApiGet(out strResponse, out strContentType, strLogName, strApiUrl, strParameters, strAccessToken, strTokenType);
            if (strRS == ERRORCODE_OK) { return ERRORCODE_OK; }

            // ===
            return strRS;
        }



        public string WA_WebApiPost( out string strResponse, out string strContentType, string strLogName, string strApiUrl, string strParameters)
        {
            strResponse = string.Empty;
            strContentType = string.Empty;
            string strRS = string.Empty;

            string[] arrayPT5 = {
                FontManagerClient.FENVINO_WebClient.FENVINO_User_LogIn.API_ADDR,
            };

            // Same sequence as WA_WebApiGet with WA1_WebApiPost as the worker. Because every
            // attempt resends the body, the server may receive the same POST up to three times.
            strRS = WA1_WebApiPost(out strResponse, out strContentType, strLogName, strApiUrl, strParameters);
            if (strRS == ERRORCODE_OK) { return ERRORCODE_OK; }

            // TLS      error --> useSystemProxy
            // Timeout  error --> useSystemProxy
            // Err_0    error --> useSystemProxy
            if ((ARAP_AppConfig.booUseSystemProxy == false) 
             && (arrayPT5.Contains(strLogName)))
            {
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, $"WA: Retry. Set proxy on\r\n");
                ARAP_AppConfig.booUseSystemProxy = true;
                WA_SetSystemProxy(ARAP_AppConfig.booUseSystemProxy);

                strRS = WA1_WebApiPost(out strResponse, out strContentType, strLogName, strApiUrl, strParameters);
                if (strRS == ERRORCODE_OK) { return ERRORCODE_OK; }

                ARAP_AppConfig.booUseSystemProxy = false;
                WA_SetSystemProxy(ARAP_AppConfig.booUseSystemProxy);
            }

            // ===
            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, $"WA: Retry. Set TLS\r\n");

            strRS = WA1_WebApiPost(out strResponse, out strContentType, strLogName, strApiUrl, strParameters);
            if (strRS == ERRORCODE_OK) { return ERRORCODE_OK; }

            // ===
            return strRS;
        }

        /// <summary>
        /// Makes a single attempt with no proxy fallback.
        /// </summary>
        public string WA_WebApiPostFile( out string strResponse, out string strContentType, string strLogName, string strApiUrl, List<KeyValuePair<string, string>> kvpListParam, List<KeyValuePair<string, string>> kvpListFile)
        {
            strResponse = string.Empty;
            strContentType = string.Empty;
            string strRS = string.Empty;

            strRS = WA1_WebApiPostFile(out strResponse, out strContentType, strLogName, strApiUrl, kvpListParam, kvpListFile);
            return strRS;
        }

        /// <summary>
        /// Makes a single attempt. WA_0 means only that the server answered 200, and strResponse is
        /// always empty because the worker never reads the body.
        /// </summary>
        public string WA_WebApiPostAnalysis(out string strResponse, out string strContentType, string strLogName, string strApiUrl, string strParameters)
        {
            strResponse = string.Empty;
            strContentType = string.Empty;
            string strRS = string.Empty;

            strRS = WA1_WebApiPostAnalysis(out strResponse, out strContentType, strLogName, strApiUrl, strParameters);
            return strRS;
        }

        /// <summary>
        /// Sends one GET with a bearer token and returns the body as text; it makes no retries
        /// itself.
        /// </summary>
        private string WA1_WebApiGet(out string strResponse, out string strContentType, string strLogName, string strApiUrl, string strParameters, string strAccessToken , string strTokenType)
        {
            strResponse = string.Empty;
            strContentType = string.Empty;

            // Parameters are appended after "?" as given, so an empty strParameters leaves a bare
            // trailing "?". For example, a URL U with "a=1&b=2" gives U?a=1&b=2.
            strApiUrl = strApiUrl + "?" + strParameters;
            
            // This process-wide setting is reassigned before every request and limits all later
            // connections to TLS 1.2.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            
            var reqWeb = (HttpWebRequest)WebRequest.Create(strApiUrl);
            reqWeb.Method           = HTTP_METHOD_GET;
            reqWeb.Timeout          = ARAP_WebApi.HTTP_SETTING_VALUE_TimeoutMillisecond;
            reqWeb.ContentType      = HTTP_HEADER_VALUE_ContentType;
            reqWeb.UserAgent        = HTTP_HEADER_VALUE_UserAgent;

            reqWeb.Accept           = ARAP_WebApi.HTTP_HEADER_VALUE_Accept_Windows;
            reqWeb.Headers.Add(HTTP_HEADER_NAME_ClientKey, HTTP_HEADER_VALUE_ClientKey);
            // The token is always sent with the Bearer scheme; an empty token still produces the
            // header "Bearer ".
            reqWeb.Headers.Add("Authorization", "Bearer " + strAccessToken);

            try
            {
                // GetResponse throws a WebException for timeouts, connection failures and error
                // statuses, and the catch turns each of these into WA_2.
                using (var respWeb = reqWeb.GetResponse())
                {
                    var httpResponse = (HttpWebResponse)respWeb;

                    if (httpResponse.StatusCode == HttpStatusCode.InternalServerError)
                    {
                        ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI, $"WEBG: Response: HTTP500");
                        return ERRORCODE_FAILED_Server500;
                    }

                    // Both outs stay empty on every failure path, so callers see a content type
                    // only with WA_0.
                    strContentType = httpResponse.ContentType;

                    using (Stream respStream = respWeb.GetResponseStream())
                    {
                        using (var orderStream = new StreamReader(respStream))
                        {
                            // StreamReader decodes the body as UTF-8 with byte-order-mark
                            // detection, whatever charset the content type names.
                            strResponse = orderStream.ReadToEnd();
                            orderStream.Close();
                        }
                        respStream.Close();
                    }
                    respWeb.Close();
                }
            }
            catch (Exception e)
            {
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, $"WEBG: Response: failed {strLogName}, err = {e.Message}, {e.StackTrace}\r\n");
                strResponse = string.Empty;
                strContentType = string.Empty;
                return ERRORCODE_FAILED_ReceiveResponse;
            }

            return ERRORCODE_OK;
        }



        /// <summary>
        /// Sends one form-encoded POST, without an Authorization header, and returns the body as
        /// text.
        /// </summary>
        private string WA1_WebApiPost(out string strResponse, out string strContentType, string strLogName, string strApiUrl, string strParameters)
        {
            strResponse = string.Empty;
            strContentType = string.Empty;

            // ContentLength is set from the UTF-8 byte count, not the string length: "name=é" is 6
            // characters but 7 bytes. A null strParameters throws here, before any try, and
            // reaches the caller as an exception.
            byte[] byteOrderInfo = Encoding.UTF8.GetBytes(strParameters);
            
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

            var reqWeb = (HttpWebRequest)WebRequest.Create(strApiUrl);
            reqWeb.Method           = HTTP_METHOD_POST;
            reqWeb.Timeout          = ARAP_WebApi.HTTP_SETTING_VALUE_TimeoutMillisecond;
            reqWeb.ContentLength    = byteOrderInfo.Length;
            reqWeb.ContentType      = HTTP_HEADER_VALUE_ContentType;
            reqWeb.UserAgent        = HTTP_HEADER_VALUE_UserAgent;

            reqWeb.Accept = ARAP_WebApi.HTTP_HEADER_VALUE_Accept_Windows;
            reqWeb.Headers.Add(HTTP_HEADER_NAME_ClientKey, HTTP_HEADER_VALUE_ClientKey);
            try
            {
                // Sending runs in its own try, so failures while connecting or writing map to
                // WA_1, apart from response failures, which map to WA_2.
                using (var orderStream = reqWeb.GetRequestStream())
                {
                    orderStream.Write(byteOrderInfo, 0, byteOrderInfo.Length);
                    orderStream.Close();
                }
            }
            catch (Exception e)
            {
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, $"WEBP: Request: {strLogName} failed, err = {e.Message}, {e.StackTrace}\r\n");
                strResponse = string.Empty;
                return ERRORCODE_FAILED_SendRequest;
            }

            try
            {
                using (var respWeb = reqWeb.GetResponse())
                {
                    var httpResponse = (HttpWebResponse)respWeb;

                    if (httpResponse.StatusCode == HttpStatusCode.InternalServerError)
                    {
                        ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI, $"WEBP: Response: HTTP500");
                        return ERRORCODE_FAILED_Server500;
                    }

                    strContentType = httpResponse.ContentType;

                    using (Stream respStream = respWeb.GetResponseStream())
                    {
                        using (var orderStream = new StreamReader(respStream))
                        {
                            strResponse = orderStream.ReadToEnd();
                            orderStream.Close();
                        }
                        respStream.Close();
                    }
                    respWeb.Close();
                }
            }
            catch (Exception e)
            {
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, $"WEBP: Response: {strLogName} failed, err = {e.Message}, {e.StackTrace}:");
                strResponse = string.Empty;
                strContentType = string.Empty;
                return ERRORCODE_FAILED_ReceiveResponse;
            }

            return ERRORCODE_OK;
        }

        private string WA1_WebApiPostAnalysis(out string strResponse, out string strContentType, string strLogName, string strApiUrl, string strParameters)
        {
            strResponse = string.Empty;
            strContentType = string.Empty;

            byte[] byteOrderInfo = Encoding.UTF8.GetBytes(strParameters);

            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

            var reqWeb = (HttpWebRequest)WebRequest.Create(strApiUrl);
            reqWeb.Method = HTTP_METHOD_POST;
            reqWeb.Timeout = ARAP_WebApi.HTTP_SETTING_VALUE_TimeoutMillisecond;
            reqWeb.ContentLength = byteOrderInfo.Length;
            reqWeb.ContentType = HTTP_HEADER_VALUE_ContentType;
            // This worker's user agent is a fixed product string followed by
            // ARAP_VersionInfo.strAppFileVersion, instead of the shared constant.
            reqWeb.UserAgent = "iFontCloud Font Manager Win /" + ARAP_VersionInfo.strAppFileVersion;

            reqWeb.Accept = ARAP_WebApi.HTTP_HEADER_VALUE_Accept_Windows;
            reqWeb.Headers.Add(HTTP_HEADER_NAME_ClientKey, HTTP_HEADER_VALUE_ClientKey);
            try
            {
                using (var orderStream = reqWeb.GetRequestStream())
                {
                    orderStream.Write(byteOrderInfo, 0, byteOrderInfo.Length);
                    orderStream.Close();
                }
            }
            catch (Exception e)
            {
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, $"WEBP: Request: {strLogName} failed, err = {e.Message}, {e.StackTrace}\r\n");
                strResponse = string.Empty;
                return ERRORCODE_FAILED_SendRequest;
            }

            try
            {
                using (var respWeb = reqWeb.GetResponse())
                {
                    var httpResponse = (HttpWebResponse)respWeb;
                    // Only 200 counts as success; a status such as 204 is reported as WA_2.
                    // Returning inside the using still disposes the response.
                    if (httpResponse.StatusCode != HttpStatusCode.OK)
                    {
                        ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, $"WEBP: Response: {strLogName} failed, code = {httpResponse.StatusCode.ToString()}\r\n");
                        return ERRORCODE_FAILED_ReceiveResponse;
                    }

                    strContentType = httpResponse.ContentType;
                    respWeb.Close();
                }
            }
            catch (Exception e)
            {
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, $"WEBP: Response: {strLogName} failed, err = {e.Message}, {e.StackTrace}\r\n");
                strResponse = string.Empty;
                strContentType = string.Empty;
                return ERRORCODE_FAILED_ReceiveResponse;
            }

            return ERRORCODE_OK;
        }

        private string WA1_WebApiPostFile(
                    out string strResponse, 
                    out string strContentType, 
                    string strLogName, 
                    string strApiUrl, 
                    List<KeyValuePair<string, string>> kvpListParam,
                    List<KeyValuePair<string, string>> kvpListFile)
        {
            strResponse = string.Empty;
            strContentType = string.Empty;
          
            string NewLine = "\r\n";  
            // This fixed boundary is used for every request. The body parses correctly only while
            // no value or file content contains a line of two hyphens followed by this string.
            string Boundary = "---------ccccccc";
                       
            // Each part is introduced by CRLF, "--", Boundary, CRLF, so the body starts with a
            // CRLF before the first delimiter, and the closing delimiter adds "--" after the
            // boundary. For one parameter k=v the body is: CRLF --Boundary CRLF, the
            // Content-Disposition line, a blank line, v, then CRLF --Boundary-- CRLF.
            byte[] StartBoundaryCode = Encoding.UTF8.GetBytes(string.Format("{0}--{1}{0}", NewLine, Boundary));
            byte[] EndBoundaryCode = Encoding.UTF8.GetBytes(string.Format("{0}--{1}--{0}", NewLine, Boundary));
           
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

            var reqWeb = (HttpWebRequest)WebRequest.Create(strApiUrl);
            reqWeb.Method           = HTTP_METHOD_POST;
            reqWeb.Timeout          = ARAP_WebApi.HTTP_SETTING_VALUE_TimeoutMillisecond;
            // The boundary in this header must match the one written into the body, which is why
            // both come from the same local.
            reqWeb.ContentType      = string.Format("multipart/form-data; boundary={0}", Boundary);
            reqWeb.UserAgent        = HTTP_HEADER_VALUE_UserAgent;
            
            reqWeb.Accept = ARAP_WebApi.HTTP_HEADER_VALUE_Accept_Windows;
            reqWeb.Headers.Add(HTTP_HEADER_NAME_ClientKey, HTTP_HEADER_VALUE_ClientKey);
            
            try
            {
                // No ContentLength is set, so HttpWebRequest buffers the whole body, files
                // included, in memory before sending. A null list throws inside this try and is
                // reported as WA_1.
                using (var orderStream = reqWeb.GetRequestStream())
                {
                    // 參數
                    for (int i = 0; i < kvpListParam.Count; i++)
                    {
                        // Start Boundary
                        orderStream.Write(StartBoundaryCode, 0, StartBoundaryCode.Length);

                        // Key and value are written unescaped. The part header ends with two
                        // CRLFs, the blank line that separates it from the value.
                        string strItemKey   = kvpListParam[i].Key;
                        string strItemValue = kvpListParam[i].Value;

                        // Form Part Header
                        string strPartHeader = string.Format("Content-Disposition: form-data; name=\"{0}\"{1}{1}", strItemKey, NewLine);
            
                        byte[] ByteArrayPartHeader  = Encoding.UTF8.GetBytes(strPartHeader);
                        orderStream.Write(ByteArrayPartHeader, 0, ByteArrayPartHeader.Length);

                        // Form Part Value
                        byte[] ByteArrayValue = Encoding.UTF8.GetBytes(strItemValue);
                        orderStream.Write(ByteArrayValue, 0, ByteArrayValue.Length);
                    }

                    // 檔案
                    for (int i = 0; i < kvpListFile.Count; i++)
                    {
                        // Start Boundary
                        orderStream.Write(StartBoundaryCode, 0, StartBoundaryCode.Length);

                        string strItemKey = kvpListFile[i].Key;
                        string strItemValue = kvpListFile[i].Value;
                        // The part carries only the file's name without its directory, and its
                        // Content-Type is always text/plain, whatever the file holds.
                        string strFilename = Path.GetFileName(strItemValue);

                        // Form Part Header
                        string strPartHeader = string.Format("Content-Disposition: form-data; name=\"{0}\";filename=\"{1}\"{2}Content-Type: {3}{2}{2}", strItemKey , strFilename, NewLine, "text/plain");
                        byte[] ByteArrayPartHeader = Encoding.UTF8.GetBytes(strPartHeader);
                        orderStream.Write(ByteArrayPartHeader, 0, ByteArrayPartHeader.Length);

                        // Binary Data
                        FileStream fsSrc = new FileStream(strItemValue, FileMode.Open);
                        // The file is copied in 4096-byte chunks until Read returns 0: a
                        // 10,000-byte file takes reads of 4096, 4096 and 1808 bytes. A missing
                        // file throws inside the try and is reported as WA_1.
                        byte[] bufferData = new byte[4096];  
                        int byteRead = 0;  
           
                        while ((byteRead = fsSrc.Read(bufferData, 0, bufferData.Length)) != 0)  
                        {  
                            orderStream.Write(bufferData, 0, byteRead);  
                        }  
                        fsSrc.Close();
                    }
                    // The closing delimiter is written even when both lists are empty, giving a
                    // body with no parts.
                    orderStream.Write(EndBoundaryCode, 0, EndBoundaryCode.Length);
                    orderStream.Close();
                }
            }
            catch (Exception e)
            {
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, $"WEBP: Request: {strLogName} failed, err = {e.Message}, {e.StackTrace}\r\n");
                strResponse = string.Empty;
                return ERRORCODE_FAILED_SendRequest;
            }

            try
            {
                using (var respWeb = reqWeb.GetResponse())
                {
                    var httpResponse = (HttpWebResponse)respWeb;

                    if (httpResponse.StatusCode == HttpStatusCode.InternalServerError)
                    {
                        ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI, $"WEBP: Response: HTTP500");
                        return ERRORCODE_FAILED_Server500;
                    }

                    strContentType = httpResponse.ContentType;

                    using (Stream respStream = respWeb.GetResponseStream())
                    {
                        using (var orderStream = new StreamReader(respStream))
                        {
                            strResponse = orderStream.ReadToEnd();
                            orderStream.Close();
                        }
                        respStream.Close();
                    }
                    respWeb.Close();
                }
            }
            catch (Exception e)
            {
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, $"WEBP: Response: {strLogName} failed, err = {e.Message}, {e.StackTrace}\r\n");
                strResponse = string.Empty;
                strContentType = string.Empty;
                return ERRORCODE_FAILED_ReceiveResponse;
            }

            return ERRORCODE_OK;
        }


        /// <summary>
        /// Builds the same kind of multipart POST with HttpClient, whose content generates its own
        /// boundary, and has no content-type out parameter.
        /// </summary>
        private string WA1_WebApiPostFile2(
                    out string strResponse, 
                    string strLogName, 
                    string strApiUrl, 
                    List<KeyValuePair<string, string>> kvpListParam,
                    List<KeyValuePair<string, string>> kvpListFile)
        {
            strResponse = string.Empty;

            // ===
            MultipartFormDataContent parmsContent = new MultipartFormDataContent();

            // 參數
            for (int i = 0; i < kvpListParam.Count; i++)
            {
                string strItemKey   = kvpListParam[i].Key;
                string strItemValue = kvpListParam[i].Value;

                // Each parameter becomes a UTF-8 StringContent part under its key.
                parmsContent.Add(new StringContent(strItemValue, Encoding.UTF8), strItemKey);
            }

            // 檔案
            for (int i = 0; i < kvpListFile.Count; i++)
            {
                string strItemKey = kvpListFile[i].Key;
                string strItemValue = kvpListFile[i].Value;
                string strFileName = Path.GetFileName(strItemValue);

                // Binary Data
                FileStream fsSrc = new FileStream(strItemValue, FileMode.Open);

                // The file streams are opened here, before any try, so a missing file throws out
                // of this method instead of returning a code.
                parmsContent.Add(new StreamContent(fsSrc), strItemKey, strFileName);
            }
            
            // ===
            HttpRequestMessage reqWeb;
            try
            {
                // A malformed or relative strApiUrl makes new Uri throw, which maps to WA_1.
                reqWeb = new HttpRequestMessage(HttpMethod.Post, new Uri(strApiUrl));
                // These literals equal the class constants the other workers use.
                reqWeb.Headers.Add("User-Agent", ".NET Framework Client");
                reqWeb.Headers.Add("Accept", "application/json;version=1");
                reqWeb.Headers.Add("Client-Key", "teltefen");

                reqWeb.Content = parmsContent;
            }
            catch (Exception e)
            {
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, $"WEBP: Request: {strLogName} failed, err = {e.Message}, {e.StackTrace}\r\n");
                strResponse = string.Empty;
                return ERRORCODE_FAILED_SendRequest;
            }


            try
            {
                HttpClient clientWeb        = new HttpClient();
                // This client allows 10 seconds, not the class's 60-second setting.
                clientWeb.Timeout           = new TimeSpan(0, 0, 10);

                // .Result blocks the calling thread until sending and reading finish, and timeouts
                // or send errors are reported as WA_1. Any status code, including 4xx or 5xx,
                // returns WA_0 with its body in strResponse, since only exceptions lead to a
                // failure code.
                HttpResponseMessage respWeb = clientWeb.SendAsync(reqWeb).Result;
                strResponse                 = respWeb.Content.ReadAsStringAsync().Result;
            }
            catch (Exception e)
            {
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, $"WEBP: Request: {strLogName} failed, err = {e.Message}, {e.StackTrace}\r\n");
                strResponse = string.Empty;
                return ERRORCODE_FAILED_SendRequest;
            }

            // ===
            return ERRORCODE_OK;
        }


    }

}    
