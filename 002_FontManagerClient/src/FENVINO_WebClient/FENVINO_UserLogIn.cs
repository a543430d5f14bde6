/*
 * Logs a user in against the server's new-install endpoint and, on success, stores the returned
 * member ID and client key in shared static settings. FENVINO_UserLogIn_Start runs four private
 * stages in a fixed order: post the form, read the JSON reply, decrypt its result field, and split
 * the decrypted text. Each stage's out value is the next stage's input. The first negative code
 * ends the run. Only the last stage writes to ARAP_UserInfo, ARAP_DeviceInfo and ARAP_AppConfig,
 * so a failed login leaves those values as they were.
 */
using System;
using System.Linq;
using System.Text;
using FontManagerClient.SYNODEX_FileMethod;
using FontManagerClient.SYNODEX_Functions;
using FontManagerClient.SYNODEX_Structures;
using System.Xml;

namespace FontManagerClient.FENVINO_WebClient
{
    /// <summary>
    /// Holds no instance state; every value it shares with the rest of the program goes through
    /// static ARAP_* members.
    /// </summary>
    public class FENVINO_UserLogIn
    {
        // Web API
        //--------------------------------------------------------------------------------------------------------
        private static readonly String API_ADDR = "api/newInstall/info";

        // Flags for Sample Data
        //--------------------------------------------------------------------------------------------------------
        private static readonly Boolean FLAG_SampleData_Parameters = false;
        /// <summary>
        /// Each flag swaps one stage's real work for the matching API_SAMPLE_* value. With all
        /// three false as shown, every stage does live work.
        /// </summary>
        private static readonly Boolean FLAG_SampleData_JsonResponse = false;
        private static readonly Boolean FLAG_SampleData_Data = false;

        // ErrorCodes
        //--------------------------------------------------------------------------------------------------------
        public static readonly int  ERRORCODE_OK                               = 0;
        /// <summary>
        /// All failure codes are below zero because FENVINO_UserLogIn_Start stops at the first
        /// result under zero; ERRORCODE_OK is the only value that lets the next stage run.
        /// </summary>
        public static readonly int  ERRORCODE_Failed_ConnectServer             = -1;
        public static readonly int  ERRORCODE_Failed_JsonToXml                 = -2;
        public static readonly int  ERRORCODE_Failed_GetResult                 = -3;
        public static readonly int  ERRORCODE_Failed_Decrypt                   = -4;
        public static readonly int  ERRORCODE_Failed_ParseData                 = -5;
        public static readonly int  ERRORCODE_Failed_ServerRejected            = -6;
        public static readonly int  ERRORCODE_Failed_LogInRejected             = -7;

        // Web API Param/Response Names
        //--------------------------------------------------------------------------------------------------------
        private static readonly String API_REQUEST_NAME_ClientDate             = "client_date";
        private static readonly String API_REQUEST_NAME_MemberEm               = "member_em";
        private static readonly String API_REQUEST_NAME_MemberPw               = "member_pw";
        private static readonly String API_REQUEST_NAME_DeviceId               = "device_id";
        private static readonly String API_REQUEST_NAME_DeviceName             = "device_name";
        private static readonly String API_REQUEST_NAME_DeviceNickName         = "nick_name";
        private static readonly String API_REQUEST_NAME_DeviceOsVersion        = "os_version";
        private static readonly String API_REQUEST_NAME_LanguageCode           = "language_code";
        private static readonly String API_REQUEST_NAME_ClientApVer            = "client_ap_ver";



        private static readonly String API_RESPONSE_NAME_ErrorCode             = "error_code";
        private static readonly String API_RESPONSE_NAME_ErrorMsg              = "error_msg";
        private static readonly String API_RESPONSE_NAME_Result                = "result";
        /// <summary>
        /// Compared as an exact string, so a server value such as "00" or " 0" counts as a failure.
        /// </summary>
        private static readonly String API_RESPONSE_VALUE_SafeErrorCode        = "0";

        // Sample Data
        //--------------------------------------------------------------------------------------------------------
        private static readonly String API_SAMPLE_ParameterMemberEm            = "sample.user@mail.example";
        private static readonly String API_SAMPLE_ParameterMemberPw            = "SAMPLE_PASSWORD";
        private static readonly String API_SAMPLE_ParameterDeviceNickName      = "MyPC";
        private static readonly String API_SAMPLE_JsonResponse                 = "{\"error_code\":\"0\",\"error_msg\":\"\",\"result\":\"B/lj9sUwrjnFObDsm8/z4g==\"}";
        private static readonly String API_SAMPLE_Data                         = "066,70341869";


        // Log in
        //--------------------------------------------------------------------------------------------------------
        public Int32 FENVINO_UserLogIn_Start(String strMemberEmI, String strMemberPwEnaB64I, String strDeviceNickNameI)
        {
            Int32 iRetI = 0;
            String strResultO = String.Empty;
            String strRawContentO = String.Empty;

            ARAP_Logger.LG_AddLibLog(
                ARAP_Logger.LogLevel.INFOR,
                String.Format("WEB: Log in{0}", Environment.NewLine));

            // ---------------------- [ 1 ] Connect server ----------------------
            iRetI = FENVINO1_UserLogIn_ConnectServer(
                out strResultO, 
                strMemberEmI, 
                strMemberPwEnaB64I, 
                strDeviceNickNameI);
            // A network or empty-body failure ends the login here with -1, before any parsing or
            // state change.
            if (iRetI < 0)
            {
                return iRetI;
            }

            // ---------------------- [ 2 ] Parse raw json response ---------------
            iRetI = FENVINO1_UserLogIn_ParseResponse(
                out strRawContentO,
                strResultO);
            if (iRetI < 0)
            {
                return iRetI;
            }

            // -------------------- [ 3 ] Decrypt ---------------------------------
            String strCsvDataO = String.Empty;
            // Takes the raw result text from stage 2 and gives back plain text expected as
            // "memberId,clientKey".
            iRetI = FENVINO1_UserLogIn_DecryptData(
                out strCsvDataO,
                strRawContentO);
            if (iRetI < 0)
            {
                return iRetI;
            }

            // -------------------- [ 4 ] Parse data -----------------------------
            iRetI = FENVINO1_UserLogIn_ParseData(
                strCsvDataO, 
                strMemberEmI,
                strMemberPwEnaB64I,
                strDeviceNickNameI);
            // The final stage's code is returned as is; only when it is ERRORCODE_OK have the
            // shared user and device settings been overwritten.
            return iRetI;
        }

        // 1. Connect server
        //--------------------------------------------------------------------------------------------------------
        private Int32 FENVINO1_UserLogIn_ConnectServer(
            out String strJsonResponse,
            String strMemberEmI, 
            String strMemberPwEnaB64I, 
            String strDeviceNickNameI)
        {
            // Use Sample Data for Response
            //---------------------------
            if (FLAG_SampleData_JsonResponse)
            {
                // Returns before the parameter substitution and before any network call, so stages
                // 2–4 run on the fixed sample reply.
                strJsonResponse = API_SAMPLE_JsonResponse;
                return ERRORCODE_OK;
            }

            // Use Sample Data for Parameters
            //---------------------------
            if (FLAG_SampleData_Parameters)
            {
                // Fake user inputs
                strMemberEmI = API_SAMPLE_ParameterMemberEm;
                String strMemberPw = API_SAMPLE_ParameterMemberPw;
                // The sample password is encrypted with the same two ARAP_Parameter keys that
                // stage 3 uses for decrypting, then Base64-encoded, so it has the same shape as
                // the caller's strMemberPwEnaB64I.
                strMemberPwEnaB64I = Convert.ToBase64String(ARAP_Encryptor.EN_EncryptBytes(
                    Encoding.UTF8.GetBytes(strMemberPw),
                    ARAP_Parameter.strTeltefenKey,
                    ARAP_Parameter.strTeltefenKey2));
                strDeviceNickNameI = API_SAMPLE_ParameterDeviceNickName;
            }

            // Prepare All Parameters
            //-----------------------
            strJsonResponse = String.Empty;
            // The out value is set to empty before the post, so it is defined on every path past
            // the sample branch.
            String strMemberEm = strMemberEmI;
            String strMemberPwEncryptedB64 = strMemberPwEnaB64I;
            String strDeviceId = ARAP_CurrentDevice.strDeviceId;
            // Sent in UTC as 14 digits: four-digit year, then month, day, 24-hour hour, minute and
            // second, each two digits.
            String strClientDate = DateTime.Now.ToUniversalTime().ToString("yyyyMMddHHmmss");
            String strClientApVer = ARAP_VersionInfo.strAppVersion;
            String strDeviceName = ARAP_CurrentDevice.strDeviceName;
            String strDeviceNickName = strDeviceNickNameI;
            String strDeviceOsVersion = ARAP_CurrentDevice.strDeviceOsVersion;
            String strLanguageCode = ARAP_UserConfig.strLanguageCode;

            // Builds an application/x-www-form-urlencoded body of name=value pairs joined by "&".
            // A null value becomes an empty string before Uri.EscapeDataString, so each field name
            // is always present even when its value is missing.
            String strParamPostData =
                API_REQUEST_NAME_ClientDate + "=" + Uri.EscapeDataString(strClientDate ?? string.Empty) + "&" +
                API_REQUEST_NAME_MemberEm + "=" + Uri.EscapeDataString(strMemberEm ?? string.Empty) + "&" +
                API_REQUEST_NAME_MemberPw + "=" + strMemberPwEncryptedB64 + "&" +
                API_REQUEST_NAME_DeviceId + "=" + Uri.EscapeDataString(strDeviceId ?? string.Empty) + "&" +
                API_REQUEST_NAME_DeviceName + "=" + Uri.EscapeDataString(strDeviceName ?? string.Empty) + "&" +
                API_REQUEST_NAME_DeviceNickName + "=" + Uri.EscapeDataString(strDeviceNickName ?? string.Empty) + "&" +
                API_REQUEST_NAME_DeviceOsVersion + "=" + Uri.EscapeDataString(strDeviceOsVersion ?? string.Empty) + "&" +
                API_REQUEST_NAME_LanguageCode + "=" + Uri.EscapeDataString(strLanguageCode ?? string.Empty) + "&" +
                API_REQUEST_NAME_ClientApVer + "=" + Uri.EscapeDataString(strClientApVer ?? string.Empty);

            // Send Query
            //-----------
            ARAP_WebApi web = new ARAP_WebApi();
            Int32 iRtnRes = web.WA_WebApiPost(out strJsonResponse, API_ADDR, strParamPostData);
            // A non-OK status from WA_WebApiPost and a null or empty body are both reported as
            // ERRORCODE_Failed_ConnectServer. The caller cannot tell them apart.
            if (iRtnRes != ARAP_WebApi.ERRORCODE_OK || String.IsNullOrEmpty(strJsonResponse))
            {
                return ERRORCODE_Failed_ConnectServer;
            }

            return ERRORCODE_OK;
        }

        // 2. Parse response
        //--------------------------------------------------------------------------------------------------------
        private Int32 FENVINO1_UserLogIn_ParseResponse(out String strResult, String strJsonResponse)
        {
            strResult = String.Empty;

            // Convert json response to xml
            XmlDocument xmlJson = ARAP_Json.JS_JsonStrToXmlTree(strJsonResponse);
            // A null document or one with no root node means the JSON could not be turned into an
            // XML tree.
            if (xmlJson == null || xmlJson.ChildNodes.Count == 0)
            {
                return ERRORCODE_Failed_JsonToXml;
            }

            // Read required items from xml tree
            String strErrorCode = String.Empty;
            String strErrorMsg = String.Empty;
            try
            {
                // All three keys must be children of the first root node. If any is missing,
                // SelectSingleNode gives null and reading InnerText throws; the catch turns that
                // into ERRORCODE_Failed_GetResult.
                strErrorCode = xmlJson.ChildNodes[0].SelectSingleNode(API_RESPONSE_NAME_ErrorCode).InnerText;
                strErrorMsg = xmlJson.ChildNodes[0].SelectSingleNode(API_RESPONSE_NAME_ErrorMsg).InnerText;
                strResult = xmlJson.ChildNodes[0].SelectSingleNode(API_RESPONSE_NAME_Result).InnerText;
            }
            catch
            {
                return ERRORCODE_Failed_GetResult;
            }

            // These two codes are checked before the general non-"0" test, so they map to
            // ERRORCODE_Failed_LogInRejected (-7) instead of ERRORCODE_Failed_ServerRejected (-6).
            if (strErrorCode == "116" || strErrorCode == "118")
            {
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI, String.Format("WEB: Server ErrorCode {0}{1}", strErrorCode, Environment.NewLine));
                return ERRORCODE_Failed_LogInRejected;
            }

            // If server processed failed, return the reason to main program.
            if (strErrorCode != API_RESPONSE_VALUE_SafeErrorCode)
            {
                // Any other non-"0" code is logged as a warning, and strResult keeps the value
                // read from the reply even though the method fails.
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI, String.Format("WEB: Server ErrorCode {0}{1}", strErrorCode, Environment.NewLine));
                return ERRORCODE_Failed_ServerRejected;
            }

            return ERRORCODE_OK;
        }

        // 3. Decrypt response's [result] data
        //--------------------------------------------------------------------------------------------------------
        private Int32 FENVINO1_UserLogIn_DecryptData(out String strData, String strDataEnaB64)
        {
            strData = String.Empty;

            // Use Sample Data for parsed response
            //------------------------------------
            if (FLAG_SampleData_Data)
            {
                // Skips Base64 decoding and decryption entirely and hands fixed text straight to
                // stage 4.
                strData = API_SAMPLE_Data;
                return ERRORCODE_OK;
            }

            // Decode the base64 [result] and decrypt it to csv text
            Byte[] objDataByte = ARAP_Encryptor.EN_DecryptBytes(
                Convert.FromBase64String(strDataEnaB64),
                ARAP_Parameter.strTeltefenKey,
                ARAP_Parameter.strTeltefenKey2);
            // The decrypted bytes are read as UTF-8; empty text gives ERRORCODE_Failed_Decrypt. A
            // result field that is not valid Base64 makes Convert.FromBase64String throw a
            // FormatException, which this method does not catch.
            strData = Encoding.UTF8.GetString(objDataByte);

            if (String.IsNullOrEmpty(strData))
            {
                return ERRORCODE_Failed_Decrypt;
            }

            return ERRORCODE_OK;
        }

        // 4. Parse final data
        //--------------------------------------------------------------------------------------------------------
        private Int32 FENVINO1_UserLogIn_ParseData(
            String strCsvData,
            String strInputMemberEm,
            String strInputMemberPwEnaB64,
            String strInputDeviceNickName)
        {
            // Parse Member ID and Client Key
            //-------------------------------
            String strMemberId = String.Empty;
            String strClientKey = String.Empty;

            try
            {
                // The split is limited to two parts, so only the first comma separates; for
                // example "12,ab,cd" gives "12" and "ab,cd", and the key keeps its later commas.
                // Text with no comma yields one element, and reading arrDataSet[1] throws
                // IndexOutOfRangeException, which the catch maps to ERRORCODE_Failed_ParseData.
                String[] arrDataSet = strCsvData.Split(new Char[] { ',' }, 2);
                if (String.IsNullOrEmpty(arrDataSet[0]) || String.IsNullOrEmpty(arrDataSet[1]))
                {
                    return ERRORCODE_Failed_ParseData;
                }
                strMemberId = arrDataSet[0];
                strClientKey = arrDataSet[1];
            }
            catch
            {
                return ERRORCODE_Failed_ParseData;
            }

            // Store and save client key
            //--------------------------
            ARAP_UserInfo.strMemberEm = strInputMemberEm;
            // From here on nothing can fail, so the shared settings are written together only
            // after both parts are known to be non-empty. The caller's email, encrypted password
            // and nickname are stored as given, not as sent, which differs only when the sample
            // parameter flag is on.
            ARAP_UserInfo.strMemberId = strMemberId;
            ARAP_UserInfo.strMemberPwEnaB64 = strInputMemberPwEnaB64;
            ARAP_UserInfo.strDeviceNickName = strInputDeviceNickName;

            ARAP_DeviceInfo.strDeviceKey = strClientKey;
            ARAP_DeviceInfo.strLastWindowsId = ARAP_CurrentDevice.strWindowsId;
            ARAP_DeviceInfo.strLastDeviceName = ARAP_CurrentDevice.strDeviceName;
            ARAP_DeviceInfo.strLastDeviceId = ARAP_CurrentDevice.strDeviceId;
            // Two separate DateTime.Now calls are used, so the two stored times can differ by the
            // few ticks between them.
            ARAP_DeviceInfo.dtOneWayClientTime = DateTime.Now.ToUniversalTime();
            ARAP_DeviceInfo.dtLastConnectClientTime = DateTime.Now.ToUniversalTime();

            ARAP_AppConfig.strCurrentMemberEm = strInputMemberEm;

            return ERRORCODE_OK;
        }

    }
}
