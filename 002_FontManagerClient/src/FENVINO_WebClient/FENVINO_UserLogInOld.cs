/*
 * Logs a member in against the server's new-install info endpoint and stores the identity the
 * server sends back. FENVINO_UserLogIn_Start encrypts and Base64-encodes the password, then runs
 * four private steps in a fixed order. They post a form-encoded request, parse the JSON reply
 * through an XML tree, decrypt the result field, and split it into a member id and device key that
 * go into shared static settings. Each step returns zero or a negative ERRORCODE value, and the
 * first negative value is returned at once, so later steps never run. Three static flags can swap
 * fixed sample values in for the request parameters, the raw response or the decrypted data.
 */
using System;
using System.Text;
using System.Xml;
using System.Windows;

namespace FontManagerClient.FENVINO_WebClient {
    /// <summary>
    /// Holds no instance state; each call works only through the static constants below and the
    /// static settings classes it reads and writes.
    /// </summary>
    public class FENVINO_UserLogInOld {
        /// <summary>
        /// Relative endpoint path handed to ARAP_WebApi.WA_WebApiPost together with the form body.
        /// </summary>
        private static readonly string API_ADDR                             = "api/newInstall/info";

        /// <summary>
        /// Test switches, all off here. Parameters replaces the posted email and password,
        /// JsonResponse skips building and sending the request, and Data skips decryption. Being
        /// static readonly, they can only be changed in this declaration.
        /// </summary>
        private static readonly bool FLAG_SampleData_Parameters             = false;
        private static readonly bool FLAG_SampleData_JsonResponse           = false;
        private static readonly bool FLAG_SampleData_Data                   = false;

        /// <summary>
        /// Zero is success and every failure is negative, so callers test with &lt; ERRORCODE_OK,
        /// as FENVINO_UserLogIn_Start does after each step.
        /// </summary>
        public static readonly int ERRORCODE_OK                             = 0;
        public static readonly int ERRORCODE_Failed_ConnectServer           = -1;
        public static readonly int ERRORCODE_Failed_JsonToXml               = -2;
        public static readonly int ERRORCODE_Failed_GetResult               = -3;
        public static readonly int ERRORCODE_Failed_Decrypt                 = -4;
        public static readonly int ERRORCODE_Failed_ParseData               = -5;
        public static readonly int ERRORCODE_Failed_ServerRejected          = -6;
        public static readonly int ERRORCODE_Failed_LogInRejected           = -7;

        /// <summary>
        /// Form field names of the POST body, in the order FENVINO1_UserLogIn_ConnectServer joins
        /// them.
        /// </summary>
        private static readonly string API_REQUEST_NAME_ClientDate          = "client_date";
        private static readonly string API_REQUEST_NAME_MemberEm            = "member_em";
        private static readonly string API_REQUEST_NAME_MemberPw            = "member_pw";
        private static readonly string API_REQUEST_NAME_DeviceId            = "device_id";
        private static readonly string API_REQUEST_NAME_DeviceName          = "device_name";
        private static readonly string API_REQUEST_NAME_DeviceOsVersion     = "os_version";
        private static readonly string API_REQUEST_NAME_LanguageCode        = "language_code";
        private static readonly string API_REQUEST_NAME_ClientApVer         = "client_ap_ver";

        /// <summary>
        /// Element names read under the first child of the XML converted from the JSON reply; if
        /// any of the three is absent, parsing ends with ERRORCODE_Failed_GetResult.
        /// </summary>
        private static readonly string API_RESPONSE_NAME_ErrorCode          = "error_code";
        private static readonly string API_RESPONSE_NAME_ErrorMsg           = "error_msg";
        private static readonly string API_RESPONSE_NAME_Result             = "result";

        /// <summary>
        /// Fixed values used only when the matching FLAG_SampleData switch is on; the sample JSON
        /// carries the same three fields the parser reads.
        /// </summary>
        private static readonly string API_SAMPLE_ParameterMemberEm         = "sample.member@mail.example";
        private static readonly string API_SAMPLE_ParameterMemberPw         = "PASSWORD_PLACEHOLDER";
        private static readonly string API_SAMPLE_JsonResponse              = "{\"error_code\":\"0\",\"error_msg\":\"\",\"result\":\"B/lj9sUwrjnFObDsm8/z4g==\"}";
        private static readonly string API_SAMPLE_Data                      = "066,70341869";

        /// <summary>
        /// Returns ERRORCODE_OK once the static user and device state is written, otherwise the
        /// first failing step's code. The device nickname is not sent to the server; it is only
        /// stored at the end.
        /// </summary>
        public int FENVINO_UserLogIn_Start (
                                string strInputMemberEm,
                                string strInputMemberPw,
                                string strInputDeviceNickName) {
            int intResult = 0;

            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, "WEB: Log in (2.3)\r\n");

            // The UTF-8 bytes are encrypted with both ARAP_Parameter keys and then Base64-encoded,
            // giving text that can go into the form body and be stored.
            var bytesPassword       = Encoding.UTF8.GetBytes(strInputMemberPw);
            var bytesPasswordEnc    = ARAP_Encryptor.EN_EncryptBytes(bytesPassword, ARAP_Parameter.strTeltefenKey, ARAP_Parameter.strTeltefenKey2);

            string strMemberPwEnB64 = Convert.ToBase64String(bytesPasswordEnc);

            //----------------------------------
            // Connect Server.
            //----------------------------------
            string strJsonResponse = string.Empty;
            intResult = FENVINO1_UserLogIn_ConnectServer(out strJsonResponse, strInputMemberEm, strMemberPwEnB64, strInputDeviceNickName);
            if (intResult < ERRORCODE_OK) {
                return intResult;
            }

            //----------------------------------
            // Parse response.
            //----------------------------------
            string strDataEnB64 = string.Empty;
            intResult = FENVINO1_UserLogIn_ParseResponse(out strDataEnB64, strJsonResponse);
            if (intResult < ERRORCODE_OK) {
                return intResult;
            }

            //--------------------------------------------------
            // Decrypt data 'strDataEnB64' after API_RESPONSE_NAME_Result.
            //--------------------------------------------------
            string strDecryptedData = string.Empty;
            intResult = FENVINO1_UserLogIn_ParseData(out strDecryptedData, strDataEnB64);
            if (intResult < ERRORCODE_OK) {
                return intResult;
            }

            //--------------------------------------------------
            // Update UserInfo, DeviceInfo.
            // Set Member Email, Device Nickname.
            //--------------------------------------------------
            intResult = FENVINO1_UserLogIn_UpdateData(strDecryptedData, strInputMemberEm, strMemberPwEnB64, strInputDeviceNickName);

            // UpdateData is the only step that writes shared state, so any failure in the earlier
            // steps leaves the stored user and device unchanged.
            return intResult;
        }
        /// <summary>
        /// Builds the form body and posts it. Returns ERRORCODE_Failed_ConnectServer when the post
        /// reports anything other than ARAP_WebApi.ERRORCODE_OK or yields null or empty text.
        /// </summary>
        private int FENVINO1_UserLogIn_ConnectServer (
                                        out string	strJsonResponse,
                                        string      strInputMemberEm,
                                        string      strInputMemberPwEnaB64,
                                        string      strInputDeviceNickName) {
            // With this flag on, no request is built or sent, and the sample JSON goes straight to
            // the parser.
            if (FLAG_SampleData_JsonResponse) {
                strJsonResponse = API_SAMPLE_JsonResponse;
                return ERRORCODE_OK;
            }

            //--------------------------------------------------
            // Prepare API data.
            //--------------------------------------------------
            // Sample parameters.
            if (FLAG_SampleData_Parameters) {
                // Only the request is affected: FENVINO_UserLogIn_Start still stores the caller's own
                // email and encrypted password.
                strInputMemberEm    = API_SAMPLE_ParameterMemberEm;

                string strMemberPw  = API_SAMPLE_ParameterMemberPw;
                var bytesPassword   = Encoding.UTF8.GetBytes(strMemberPw);
                var bytesPasswordEnc = ARAP_Encryptor.EN_EncryptBytes(bytesPassword, ARAP_Parameter.strTeltefenKey, ARAP_Parameter.strTeltefenKey2);

                strInputMemberPwEnaB64 = Convert.ToBase64String(bytesPasswordEnc);
            }

            strJsonResponse = string.Empty;

            // The client date is sent as UTC in yyyyMMddHHmmss form, 14 digits; for example, a
            // local time of 14:05:09 at UTC+8 ends in 060509.
            DateTime dtServerTime_ClientDate = DateTime.Now;
            dtServerTime_ClientDate = dtServerTime_ClientDate.ToUniversalTime();
            string strServerTime_ClientDate = dtServerTime_ClientDate.ToString("yyyyMMddHHmmss");

            string strValue_ClientDate      = strServerTime_ClientDate;
            // Only the email and device name are percent-escaped, with null turned into an empty
            // string, so a@b+c becomes a%40b%2Bc. The other values are inserted as they stand.
            string strValue_MemberEm        = Uri.EscapeDataString(strInputMemberEm ?? string.Empty);
            string strValue_MemberPw        = strInputMemberPwEnaB64;
            string strValue_DeviceId        = ARAP_Device.strDeviceId;
            string strValue_DeviceName      = Uri.EscapeDataString(ARAP_Device.strDeviceName ?? string.Empty);
            string strValue_DeviceOsVersion = ARAP_Device.strDeviceOsVersion;
            string strValue_LanguageCode    = ARAP_UserConfig.strLanguageCode;
            string strValue_ClientApVer     = ARAP_Parameter.strAppVersion;

            // Pairs are joined as name=value with '&' between them and no separator at either end.
            string strApiRequest = API_REQUEST_NAME_ClientDate  + "=" + strValue_ClientDate     + "&"
                                 + API_REQUEST_NAME_MemberEm    + "=" + strValue_MemberEm       + "&"
                                 + API_REQUEST_NAME_MemberPw    + "=" + strValue_MemberPw       + "&"
                                 + API_REQUEST_NAME_DeviceId    + "=" + strValue_DeviceId       + "&"
                                 + API_REQUEST_NAME_DeviceName  + "=" + strValue_DeviceName     + "&"
                                 + API_REQUEST_NAME_DeviceOsVersion + "=" + strValue_DeviceOsVersion + "&"
                                 + API_REQUEST_NAME_LanguageCode + "=" + strValue_LanguageCode  + "&"
                                 + API_REQUEST_NAME_ClientApVer + "=" + strValue_ClientApVer    ;

            //--------------------------------------------------
            // Invoke API
            //--------------------------------------------------
            ARAP_WebApi clsWebApi = new ARAP_WebApi();
            // An empty reply counts as a connection failure even when the post itself reports
            // success.
            if (clsWebApi.WA_WebApiPost(out strJsonResponse, API_ADDR, strApiRequest) != ARAP_WebApi.ERRORCODE_OK ||
                string.IsNullOrEmpty(strJsonResponse)) {
                return ERRORCODE_Failed_ConnectServer;
            }

            return ERRORCODE_OK;
        }
        /// <summary>
        /// Converts the JSON text to XML and reads three fields from the document's first child.
        /// The result text is set even when the server code means failure, but the caller returns
        /// before using it then.
        /// </summary>
        private int FENVINO1_UserLogIn_ParseResponse (
                                        out string  strDataEnaB64,
                                        string      strJsonResponse) {
            strDataEnaB64 = string.Empty;

            // Transform JSON to XML.
            XmlDocument xmlResponse = ARAP_Json.JS_JsonStrToXmlTree(strJsonResponse);
            // A null document or one with no children means the JSON could not be turned into a
            // tree.
            if (xmlResponse == null ||
                xmlResponse.ChildNodes.Count == 0) {
                return ERRORCODE_Failed_JsonToXml;
            }

            string strResponseErrorCode     = string.Empty;
            string strResponseErrorMessage  = string.Empty;
            try {
                // SelectSingleNode gives null for a missing element, so reading InnerText throws,
                // and the catch maps any missing field to ERRORCODE_Failed_GetResult.
                strResponseErrorCode    = xmlResponse.ChildNodes[0].SelectSingleNode(API_RESPONSE_NAME_ErrorCode).InnerText;
                strResponseErrorMessage = xmlResponse.ChildNodes[0].SelectSingleNode(API_RESPONSE_NAME_ErrorMsg).InnerText;
                strDataEnaB64           = xmlResponse.ChildNodes[0].SelectSingleNode(API_RESPONSE_NAME_Result).InnerText;
            } catch {
                return ERRORCODE_Failed_GetResult;
            }

            // The code is compared as text. "18" is tested first so it gets its own result; "0" is
            // the only success, and anything else, including an empty string, becomes
            // ERRORCODE_Failed_ServerRejected.
            if (strResponseErrorCode == "18") {
                // "18": 管理端不允許會員登入。
                return ERRORCODE_Failed_LogInRejected;
            }
            if (strResponseErrorCode != "0") {
                return ERRORCODE_Failed_ServerRejected;
            }

            return ERRORCODE_OK;
        }
        /// <summary>
        /// Reverses the encoding used for the password: it Base64-decodes the result, decrypts it
        /// with the same two keys and reads the bytes as UTF-8. An empty decrypted string returns
        /// ERRORCODE_Failed_Decrypt.
        /// </summary>
        private int FENVINO1_UserLogIn_ParseData (
                                        out string      strData,
                                        string      strDataEnaB64) {
            strData = string.Empty;

            // With this flag on, the received text is ignored and the sample CSV is used without
            // decryption.
            if (FLAG_SampleData_Data) {
                strData = API_SAMPLE_Data;
                return ERRORCODE_OK;
            }

            // Decrypt result.
            byte[] bytesDataEnc = Convert.FromBase64String(strDataEnaB64);
            byte[] bytesData    = ARAP_Encryptor.EN_DecryptBytes(bytesDataEnc, ARAP_Parameter.strTeltefenKey, ARAP_Parameter.strTeltefenKey2);

            strData             = Encoding.UTF8.GetString(bytesData);
            if (string.IsNullOrEmpty(strData)) {
                return ERRORCODE_Failed_Decrypt;
            }

            return ERRORCODE_OK;
        }
        
        /// <summary>
        /// Splits the decrypted CSV, and only when both parts are non-empty writes member and
        /// device values into the static ARAP_UserInfo, ARAP_DeviceInfo and ARAP_AppConfig fields.
        /// </summary>
        private int FENVINO1_UserLogIn_UpdateData (
                                        string      strCsvData,
                                        string      strInputMemberEm,
                                        string      strInputMemberPwEnaB64,
                                        string      strInputDeviceNickName) {
            //--------------------------------------------------
            // Receive id, key.
            //--------------------------------------------------

            // strData like "<member id>,<device key>".
            // Split string into member id and device key.
            string[] strCsvDataArray;
            try {
                // The limit of 2 keeps any later commas inside the device key, so "12,ab,cd" gives
                // "12" and "ab,cd". With no comma the array has one element, and index 1 throws.
                // The catch turns that, or a null strCsvData, into ERRORCODE_Failed_ParseData.
                strCsvDataArray = strCsvData.Split(new char[]{','}, 2);

                if (string.IsNullOrEmpty(strCsvDataArray[0]) ||
                    string.IsNullOrEmpty(strCsvDataArray[1])) {
                    return ERRORCODE_Failed_ParseData;
                }
            } catch {
                return ERRORCODE_Failed_ParseData;
            }

            string strUserId    = strCsvDataArray[0];
            string strDeviceKey = strCsvDataArray[1];

            //--------------------------------------------------
            // Update UserInfo, DeviceInfo.
            //--------------------------------------------------

            // Set UserInfo.
            ARAP_UserInfo.strMemberEm           = strInputMemberEm;
            ARAP_UserInfo.strMemberId           = strUserId;
            // This is the encrypted Base64 text built in FENVINO_UserLogIn_Start, the same value that
            // was posted, not the plain password.
            ARAP_UserInfo.strMemberPwEnaB64     = strInputMemberPwEnaB64;
            ARAP_UserInfo.strDeviceNickName     = strInputDeviceNickName;
            // Set DeviceInfo.
            ARAP_DeviceInfo.strDeviceKey            = strDeviceKey;
            // Both timestamps take the current time in UTC at login, from two separate reads of
            // the clock.
            ARAP_DeviceInfo.dtOneWayClientTime      = DateTime.Now.ToUniversalTime();
            ARAP_DeviceInfo.dtLastConnectClientTime = DateTime.Now.ToUniversalTime();

            // Records which member is current in the app config as well as in ARAP_UserInfo.
            ARAP_AppConfig.strCurrentMemberEm       = strInputMemberEm;

            return ERRORCODE_OK;
        }
    }
}
