/*
 * Logs a member in and turns the server's reply into a member id and device key.
 * FENVINO_SendRequest posts the e-mail, the password value as given, and device and client details
 * to the login endpoint under ARAP_ServerInfo.strWebApiDomain. It then maps the reply's error_code
 * onto this class's Web_LI_ codes and parses any error_msg into arErrorMsg. Next it Base64-decodes
 * and decrypts the result field, and finally reads the plain text, either as JSON or as a comma
 * pair, into arResult. Data moves between steps through properties: strResponse feeds parsing,
 * arResponse.result feeds decryption, and the strResult property carries the decrypted text to the
 * last step.
 */
using System;
using System.Text;

namespace FontManagerClient.FENVINO_WebClient
{
    /*
     * 
     * 登錄
     * 
     * parament:
     *      member_em
     *      member_pw_en_b64
     *      device_nick_name
     * 
     * result:
     *      client connecting result (ERRORCODE_Failed_ConnectServer)
     *      
     *
     */

    public class FENVINO_User_LogIn
    {

        /// <summary>
        /// Relative path. It is joined to the WebApi domain with a slash, and also passed on its
        /// own to WA_WebApiPost.
        /// </summary>
        public static readonly string API_ADDR = "api/member/login";

        private static readonly string API_REQUEST_NAME_MemberEm = "member_em";
        private static readonly string API_REQUEST_NAME_MemberPw = "member_pw";
        private static readonly string API_REQUEST_NAME_DeviceId = "device_id";
        private static readonly string API_REQUEST_NAME_ClientDate = "client_date";
        private static readonly string API_REQUEST_NAME_ClientApVer = "client_ap_ver";
        private static readonly string API_REQUEST_NAME_DeviceName = "device_name";
        private static readonly string API_REQUEST_NAME_DeviceNickName = "nick_name";
        private static readonly string API_REQUEST_NAME_DeviceOsVersion = "os_version";
        private static readonly string API_REQUEST_NAME_LanguageCode = "language_code";
        private static readonly string API_REQUEST_NAME_LastMemberEm = "last_member_em";

        /// <summary>
        /// Server error_code values, kept as text and compared with Equals. So "0" matches only the
        /// exact string "0", and a missing code matches none of them.
        /// </summary>
        private static readonly string API_RESPONSE_VALUE_ErrorCode_Ok = "0";
        private static readonly string API_RESPONSE_VALUE_ErrorCode_LogInRejected1 = "116";
        private static readonly string API_RESPONSE_VALUE_ErrorCode_LogInRejected2 = "118";
        private static readonly string API_RESPONSE_VALUE_ErrorCode_LogInRejected_AccountStatus = "119";
        private static readonly string API_RESPONSE_VALUE_ErrorCode_LogInRejectedWithErrorMsg = "126";



        public string strMemberEm { get; set; }
        /// <summary>
        /// Put into the body exactly as given, while the e-mail and nickname are escaped.
        /// </summary>
        public string strMemberPwEnaB64 { get; set; }
        public string strDeviceNickName { get; set; }



        public string strContentType { get; set; }

        public string strResponse { get; set; }


        public AR_ApiResponse arResponse { get; set; }
        /// <summary>
        /// Filled when the reply has a non-empty error_msg that parses. This happens before the
        /// error_code result is checked, so the message is available together with a rejection code
        /// such as Web_LI_8.
        /// </summary>
        public AR_ApiErrorMsg arErrorMsg { get; set; }        
        /// <summary>
        /// Decrypted text of the result field. The decrypt step writes it and the parse-data step
        /// reads it.
        /// </summary>
        public string strResult { get; set; }     
        /// <summary>
        /// Member id and device key on success. It is reset to null at the start of both the
        /// error-message step and the parse-data step.
        /// </summary>
        public AR_ApiResult arResult { get; set; }







        public static readonly string ERRORCODE_OK = "Web_LI_0";

        public static readonly string ERRORCODE_Failed_ConnectServer = "Web_LI_1";

        public static readonly string ERRORCODE_Failed_ContentType = "Web_LI_2";

        public static readonly string ERRORCODE_Failed_GetResult = "Web_LI_3";

        public static readonly string ERRORCODE_Failed_Decrypt = "Web_LI_4";
        public static readonly string ERRORCODE_Failed_ParseData = "Web_LI_5";
        public static readonly string ERRORCODE_Failed_ServerRejected = "Web_LI_6";

        public static readonly string ERRORCODE_Failed_LogInRejected = "Web_LI_7";
        public static readonly string ERRORCODE_Failed_LogInRejected_AccountStatus = "Web_LI_9";
        public static readonly string ERRORCODE_Failed_LogInRejectedWithErrorMsg = "Web_LI_8";


        // 結果
        public string FENVINO_SendRequest()
        {

            // This local hides the strResult property. It holds only Web_LI_ step codes, while the
            // property holds decrypted text.
            string strResult = string.Empty;


            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, $"WEB: LogIn: Start\r\n");

            // 連線
            strResult = FENVINO1_User_LogIn_ConnectServer();
            if (strResult != ERRORCODE_OK)
            {
                return strResult;
            }


            // 解析回傳值
            strResult = FENVINO1_User_LogIn_ParseResponse();
            // Runs before strResult is checked, so arErrorMsg is filled even when ParseResponse
            // returned a rejection code. The return code of ParseErrorMsg is ignored. The null
            // check covers the case where deserialization threw and left arResponse unset.
            if (arResponse != null && !string.IsNullOrEmpty(arResponse.error_msg)) FENVINO1_User_LogIn_ParseErrorMsg();
            if (strResult != ERRORCODE_OK)
            {
                return strResult;
            }


            // 解密
            string strDataEnaB64 = this.arResponse.result;
            strResult = FENVINO1_User_LogIn_DecryptData(strDataEnaB64);
            if (strResult != ERRORCODE_OK)
            {
                return strResult;
            }


            // 解譯 strResult
            strResult = FENVINO1_User_LogIn_ParseData();
            if (strResult != ERRORCODE_OK)
            {
                return strResult;
            }



            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, $"WEB: LogIn: Done\r\n");


            return ERRORCODE_OK;
        }





        private string FENVINO1_User_LogIn_ConnectServer()
        {           

            // The e-mail addresses and the nickname are typed by the user, so they are URL encoded;
            // the password was escaped when it was entered.
            var request_MemberEm = Uri.EscapeDataString(strMemberEm ?? string.Empty);
            var request_MemberPw = strMemberPwEnaB64;
            var request_DeviceId = ARAP_CurrentDevice.strDeviceId;
            // UTC time as 14 digits, year first, on a 24-hour clock; for example, 14:05:09 UTC
            // gives a value ending in 140509.
            var request_ClientDate = DateTime.Now.ToUniversalTime().ToString("yyyyMMddHHmmss");
            var request_ClientApVer = ARAP_VersionInfo.strAppFileVersion;
            var request_DeviceName = ARAP_CurrentDevice.strDeviceName;
            var request_DeviceNickName = Uri.EscapeDataString(strDeviceNickName ?? string.Empty);
            var request_DeviceOsVersion = ARAP_CurrentDevice.strDeviceOsVersion;
            var request_LanguageCode = ARAP_UserConfig.strLanguageCode;
            // The last logged-in e-mail comes from ARAP_Import; a null value is sent as an empty
            // value.
            var request_LastMemberEm = Uri.EscapeDataString(ARAP_Import.strLastMemberEm ?? string.Empty);

            // Ten name=value pairs joined by '&'. Values taken from ARAP_CurrentDevice,
            // ARAP_VersionInfo and ARAP_UserConfig go in without escaping.
            var strRequest = $"{API_REQUEST_NAME_MemberEm}={request_MemberEm}&"
                          + $"{API_REQUEST_NAME_MemberPw}={request_MemberPw}&"
                          + $"{API_REQUEST_NAME_DeviceId}={request_DeviceId}&"
                          + $"{API_REQUEST_NAME_ClientDate}={request_ClientDate}&"
                          + $"{API_REQUEST_NAME_ClientApVer}={request_ClientApVer}&"
                          + $"{API_REQUEST_NAME_DeviceName}={request_DeviceName}&"
                          + $"{API_REQUEST_NAME_DeviceNickName}={request_DeviceNickName}&"
                          + $"{API_REQUEST_NAME_DeviceOsVersion}={request_DeviceOsVersion}&"
                          + $"{API_REQUEST_NAME_LanguageCode}={request_LanguageCode}&"
                          + $"{API_REQUEST_NAME_LastMemberEm}={request_LastMemberEm}";



            // 呼叫 API 並取得回傳值
            string strResponse = string.Empty;
            string strContentType = string.Empty;
            ARAP_WebApi apiWeb1 = new ARAP_WebApi();
            // The WebApi code is kept in num1 so it can be written to the log below.
            var num1 = apiWeb1.WA_WebApiPost(out strResponse, out strContentType, API_ADDR,
                                     $"{ARAP_ServerInfo.strWebApiDomain}/{API_ADDR}", strRequest);




            // A WebApi error and a successful call with an empty body both give
            // ERRORCODE_Failed_ConnectServer.
            if (num1 != ARAP_WebApi.ERRORCODE_OK || string.IsNullOrEmpty(strResponse))
            {
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1, $"WEB: Connecting. Err={num1}\r\n");
                return ERRORCODE_Failed_ConnectServer;
            }


            // Stored only on success, for the parse step to read.
            this.strResponse = strResponse;
            this.strContentType = strContentType;

            return ERRORCODE_OK;
        }


        private string FENVINO1_User_LogIn_ParseResponse()
        {
            try
            {
                var serializer = new System.Web.Script.Serialization.JavaScriptSerializer();
                serializer.MaxJsonLength = int.MaxValue;
                arResponse = serializer.Deserialize<AR_ApiResponse>(strResponse);
            }
            catch (Exception ex1)
            {
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1, $"WEB: Parse response failed. Err={ex1.Message}\r\n");
                return ERRORCODE_Failed_GetResult;
            }


            // A missing error_code matches none of the codes below and is a rejection.
            if (API_RESPONSE_VALUE_ErrorCode_LogInRejectedWithErrorMsg.Equals(arResponse.error_code))
            {
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1, $"WEB: Server ErrorCode {arResponse.error_code}\r\n");
                return ERRORCODE_Failed_LogInRejectedWithErrorMsg;
            }
            // For example, "118" fails the 126 test, matches here and gives Web_LI_7; "119" gives
            // Web_LI_9 below.
            if (API_RESPONSE_VALUE_ErrorCode_LogInRejected1.Equals(arResponse.error_code)
             || API_RESPONSE_VALUE_ErrorCode_LogInRejected2.Equals(arResponse.error_code))
            {
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1, $"WEB: Server ErrorCode {arResponse.error_code}\r\n");
                return ERRORCODE_Failed_LogInRejected;
            }
            if (API_RESPONSE_VALUE_ErrorCode_LogInRejected_AccountStatus.Equals(arResponse.error_code))
            {
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1, $"WEB: Server ErrorCode {arResponse.error_code}\r\n");
                return ERRORCODE_Failed_LogInRejected_AccountStatus;
            }
            // Any other value, such as "200", ends here as ERRORCODE_Failed_ServerRejected; only
            // "0" gets past.
            if (!API_RESPONSE_VALUE_ErrorCode_Ok.Equals(arResponse.error_code))
            {
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1, $"WEB: Server ErrorCode {arResponse.error_code}\r\n");
                return ERRORCODE_Failed_ServerRejected;
            }


            return ERRORCODE_OK;
        }

        /// <summary>
        /// Deserializes error_msg as a second JSON document held as text inside the envelope's
        /// string field. Failures return ERRORCODE_Failed_ParseData, which FENVINO_SendRequest
        /// ignores.
        /// </summary>
        private string FENVINO1_User_LogIn_ParseErrorMsg()
        {
            arResult = null;

            try
            {
                var serializer = new System.Web.Script.Serialization.JavaScriptSerializer();
                serializer.MaxJsonLength = int.MaxValue;
                arErrorMsg = serializer.Deserialize<AR_ApiErrorMsg>(arResponse.error_msg);
            }
            catch (Exception ex1)
            {
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1, $"WEB: Parse format failed. Err={ex1.Message}\r\n");
                return ERRORCODE_Failed_ParseData;
            }


            // An error_msg of JSON null deserializes without an exception but gives null, which is
            // caught here.
            if (arErrorMsg == null)
            {
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1, $"WEB: Parse data failed\r\n");
                return ERRORCODE_Failed_ParseData;
            }

            return ERRORCODE_OK;
        }


        /// <summary>
        /// Base64-decodes the text of arResponse.result, decrypts the bytes with the two keys from
        /// ARAP_Parameter, and reads the result as UTF-8 into the strResult property.
        /// </summary>
        private string FENVINO1_User_LogIn_DecryptData(string strDataEnaB64)
        {
            // Cleared first so that a failed or empty decrypt leaves no earlier text for the
            // parse-data step.
            strResult = string.Empty;

            try
            {
                // Null or empty input is not an error at this step. strResult stays empty and OK
                // is returned, leaving the parse-data step to reject it.
                if (!string.IsNullOrEmpty(strDataEnaB64))
                {
                    string strData = Encoding.UTF8.GetString(ARAP_Encryptor.EN_DecryptBytes(Convert.FromBase64String(strDataEnaB64), ARAP_Parameter.strTeltefenKey, ARAP_Parameter.strTeltefenKey2));
                    // Decrypted bytes that produce empty text count as a decrypt failure.
                    if (string.IsNullOrEmpty(strData))
                    {
                        return ERRORCODE_Failed_Decrypt;
                    }
                    strResult = strData;
                }
                else
                {
                    return ERRORCODE_OK;
                }
            }
            catch
            {
                // Invalid Base64 or any exception from EN_DecryptBytes ends here, with nothing
                // logged.
                return ERRORCODE_Failed_Decrypt;
            }



            return ERRORCODE_OK;
        }


        /// <summary>
        /// Accepts two forms of decrypted text. One is a JSON object, recognised by a leading '{',
        /// which can fill all four AR_ApiResult fields. The other is the plain form
        /// member_id,device_key.
        /// </summary>
        private string FENVINO1_User_LogIn_ParseData()
        {
            arResult = null;

            try
            {
                // strResult is never null here, because the decrypt step sets it either to empty
                // or to the text. An empty string takes the comma branch and fails there.
                if (strResult.StartsWith("{"))
                {
                    var serializer = new System.Web.Script.Serialization.JavaScriptSerializer();
                    serializer.MaxJsonLength = int.MaxValue;
                    arResult = serializer.Deserialize<AR_ApiResult>(strResult);
                }
                else
                {
                    // Splits at the first comma only, so "123,ab,cd" gives member_id "123" and
                    // device_key "ab,cd".
                    string[] arrStr1 = strResult.Split(new char[] { ',' }, 2);
                    // Text with no comma, such as "123" or an empty string, is a format failure.
                    if (arrStr1.Length < 2)
                    {
                        ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1, $"WEB: Parse format failed\r\n");
                        return ERRORCODE_Failed_ParseData;
                    }
                    // Both parts must be non-empty, so ",ab" and "123," both fail.
                    if (string.IsNullOrEmpty(arrStr1[0])
                     || string.IsNullOrEmpty(arrStr1[1]))
                    {
                        ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1, $"WEB: Parse format failed\r\n");
                        return ERRORCODE_Failed_ParseData;
                    }
                    arResult = new FENVINO_User_LogIn.AR_ApiResult()
                    {
                        member_id = arrStr1[0],
                        device_key = arrStr1[1]
                    };

                }
            }
            catch (Exception ex1)
            {
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1, $"WEB: Parse format failed. Err={ex1.Message}\r\n");
                return ERRORCODE_Failed_ParseData;
            }

            // Only a null object fails here; a JSON body such as {} passes with every field null.
            if (arResult == null)
            {
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1, $"WEB: Parse data failed\r\n");
                return ERRORCODE_Failed_ParseData;
            }


            return ERRORCODE_OK;
        }



        /// <summary>
        /// Login envelope. error_code and result are read directly, while error_msg holds nested
        /// JSON text.
        /// </summary>
        public class AR_ApiResponse
        {
            public string error_code { get; set; }
            public string error_msg { get; set; }
            public string result { get; set; }
        }


        /// <summary>
        /// Error details: one text per language, plus link and cooldown_minute, all kept as
        /// strings.
        /// </summary>
        public class AR_ApiErrorMsg
        {
            public string msg_eng { get; set; }
            public string msg_cht { get; set; }
            public string msg_chs { get; set; }
            public string msg_jpn { get; set; }
            public string link { get; set; }
            public string cooldown_minute { get; set; }
        }


        /// <summary>
        /// member_mode and last_device_key can only be filled from the JSON form; the comma form
        /// sets just member_id and device_key.
        /// </summary>
        public class AR_ApiResult
        {
            public string member_id { get; set; }
            public string device_key { get; set; }
            public string member_mode { get; set; }
            public string last_device_key { get; set; }
        }




    }



}
