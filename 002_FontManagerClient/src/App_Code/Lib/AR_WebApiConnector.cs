/*
 * Wraps the client's calls to its web service. Each public WA_ method that reaches the network
 * builds a form-encoded parameter string from AR_UserInfo, AR_UserConfig and AR_Parameter, then
 * posts it through WA1_WebApiConnectorPost. It converts the JSON reply to XML with AR_Json and
 * checks the error code with WA1_VerifyResponse. It then reads the result node, for most calls
 * decodes and decrypts it, and for list calls reshapes it with a WA1_Arrange method into the
 * element names of the Module list classes. The data itself is never returned: it is written to a
 * matching AR_Parameter.strWebApiResult_ field, and the int only reports 0 for success, 1 for
 * debug test data, or a negative RETURNCODE_ value. Callers read that field only after checking
 * the return value, and since all state is static, a later call of the same method overwrites it.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Net;
using System.Xml;
using System.Threading;
using System.Management;
using FontManagerClient.App_Code.Engine;

namespace FontManagerClient.App_Code.Lib
{
    /// <summary>
    /// Every field and method here is static, so the class is used without an instance. The public
    /// constructor at the end does nothing, and no member reads instance state.
    /// </summary>
    class AR_WebApiConnector
    {
        /// <summary>
        /// Endpoint paths are relative: WA1_WebApiConnectorPost and WA1_WebApiConnectorGet prefix
        /// them with AR_Path.strWebApiDomainN and a slash. This one is used by WA_GetFontList,
        /// whose decrypted reply must hold both a font list and a tag list.
        /// </summary>
        public static readonly string APIADDR_GETFONTLIST = "api/font/list";

        /// <summary>
        /// Used by WA_GetGroupList. Its decrypted reply must contain a group_list node, and the
        /// groups are re-sorted by sequence before they are stored.
        /// </summary>
        public static readonly string APIADDR_GETGROUPLIST = "api/group/list";

        /// <summary>
        /// Used by WA_GetGroupDetail, which needs both a font_id_list node and a version node in
        /// the decrypted reply.
        /// </summary>
        public static readonly string APIADDR_GETGROUPDETAIL = "api/group/font";

        /// <summary>
        /// Used by WA_GetOrderList. Together with WA_NewInstallation, it is one of the two calls
        /// that send only an eight-digit UTC date instead of a full timestamp.
        /// </summary>
        public static readonly string APIADDR_GETORDERLIST = "api/order/list";

        /// <summary>
        /// Used by WA_NewInstallation. Its reply is decrypted with the two fixed AR_Parameter keys
        /// instead of the per-device key, and it is stored as plain decrypted text.
        /// </summary>
        public static readonly string APIADDR_NEWINSTALLATION = "api/newInstall/info";

        /// <summary>
        /// Used by WA_CheckUpdate. The reply carries seven version and note fields as plain text,
        /// and none of them is decrypted.
        /// </summary>
        public static readonly string APIADDR_CHECKUPDATE = "api/update/info";

        /// <summary>
        /// Used by WA_ActivateItems. The result node is stored as received, with no Base64 decoding
        /// or decryption.
        /// </summary>
        public static readonly string APIADDR_ACTIVATEITEMS = "api/items/activate";

        /// <summary>
        /// Used by WA_GetFont. The decrypted result text is stored unchanged in
        /// AR_Parameter.strWebApiResult_GetFont.
        /// </summary>
        public static readonly string APIADDR_GETFONT = "api/font/url";

        /// <summary>
        /// Used by WA_DeleteTmpFontFile. The file name is sent in the file_name field and the plain
        /// result text is stored.
        /// </summary>
        public static readonly string APIADDR_DELETETMPFONTFILE = "api/font/delete";

        /// <summary>
        /// Used by WA_GetNewsList, which sends no password field.
        /// </summary>
        public static readonly string APIADDR_GETNEWSLIST = "api/news/list";

        /// <summary>
        /// Used by WA_SearchCodePoint, which sends the code point as a decimal number.
        /// </summary>
        public static readonly string APIADDR_SEARCHCODEPOINT = "api/font/code";

        public static readonly string APIADDR_UPDATEPACK = "api/update/pack";

        /// <summary>
        /// Form field names. This field carries the UTC time: 14 digits, year through second, in
        /// most calls, but only the eight-digit date in WA_NewInstallation and WA_GetOrderList.
        /// </summary>
        public static readonly string PARAM_CLIENTDATE = "client_date";

        /// <summary>
        /// Carries AR_Parameter.strAppVersion. It is the last field of each parameter string built
        /// here, so it has no trailing '&amp;'.
        /// </summary>
        public static readonly string PARAM_CLIENTAPVER = "client_ap_ver";

        /// <summary>
        /// Sent only by WA_NewInstallation, taken from AR_UserInfo.strDeviceName.
        /// </summary>
        public static readonly string PARAM_DEVICENAME = "device_name";

        /// <summary>
        /// Sent only by WA_CheckUpdate, WA_GetFont and WA_GetFontList, taken from
        /// AR_UserInfo.strDeviceOs.
        /// </summary>
        public static readonly string PARAM_DEVICEOS = "device_os";

        /// <summary>
        /// Included in each parameter string built here, taken from AR_UserInfo.strDeviceOsVersion.
        /// </summary>
        public static readonly string PARAM_DEVICEOSVERSION = "os_version";

        /// <summary>
        /// Sent by each call except WA_NewInstallation, which identifies the member through the
        /// member_em field instead.
        /// </summary>
        public static readonly string PARAM_MEMBERID = "member_id";

        /// <summary>
        /// Sent only by WA_NewInstallation. Apart from the password, it is the only value passed
        /// through Uri.EscapeDataString.
        /// </summary>
        public static readonly string PARAM_MEMBEREM = "member_em";

        /// <summary>
        /// Carries the encrypted password as Base64 text, escaped because Base64 may contain '+',
        /// '/' and '='. The group list, group detail, news list and code point calls send no
        /// password.
        /// </summary>
        public static readonly string PARAM_MEMBERPW = "member_pw";

        /// <summary>
        /// Taken from AR_UserInfo.strDeviceId and sent by each call.
        /// </summary>
        public static readonly string PARAM_DEVICEID = "device_id";

        /// <summary>
        /// Sent only by WA_GetFont, next to the file format and auth mode fields, all three coming
        /// straight from the caller.
        /// </summary>
        public static readonly string PARAM_FONTID = "font_id";

        public static readonly string PARAM_FONTFILEFORMAT = "font_file_format";

        /// <summary>
        /// Sent only by WA_DeleteTmpFontFile.
        /// </summary>
        public static readonly string PARAM_FILENAME = "file_name";

        /// <summary>
        /// Sent only by WA_GetFont.
        /// </summary>
        public static readonly string PARAM_AUTHMODE = "auth_mode";

        /// <summary>
        /// Sent only by WA_GetGroupDetail.
        /// </summary>
        public static readonly string PARAM_GROUPID = "group_id";

        /// <summary>
        /// Sent only by WA_ActivateItems, carrying the caller's activation string.
        /// </summary>
        public static readonly string PARAM_ACTIVATIONSTR = "activation_str";

        public static readonly string PARAM_LANGUAGE = "language";

        /// <summary>
        /// Carries AR_UserConfig.strLanguage in each call.
        /// </summary>
        public static readonly string PARAM_LANGUAGECODE = "language_code";

        /// <summary>
        /// Sent only by WA_SearchCodePoint, as the decimal form of the caller's hexadecimal input.
        /// </summary>
        public static readonly string PARAM_CODEPOINT = "code";

        /// <summary>
        /// Response node names, looked up with SelectSingleNode under the first child node of the
        /// XML converted from the reply. error_code and error_msg must both be present in every
        /// reply, successful or not, or WA1_VerifyResponse fails.
        /// </summary>
        public static readonly string RESPONSE_ERRORCODE = "error_code";

        public static readonly string RESPONSE_ERRORMSG = "error_msg";

        /// <summary>
        /// The payload node. WA_ActivateItems and WA_DeleteTmpFontFile read it as plain text; the
        /// other calls that read it expect Base64 text of encrypted bytes.
        /// </summary>
        public static readonly string RESPONSE_RESULT = "result";

        /// <summary>
        /// This node and the five after it, up to the release note, are read only by
        /// WA_CheckUpdate. All seven must be present or the whole reply is rejected.
        /// </summary>
        public static readonly string RESPONSE_APPVERSION = "app_version";

        public static readonly string RESPONSE_ORDERLISTVERSION = "order_list_version";

        public static readonly string RESPONSE_FONTLISTVERSION = "font_list_version";

        public static readonly string RESPONSE_GROUPLISTVERSION = "group_list_version";

        public static readonly string RESPONSE_NEWSLISTVERSION = "news_list_version";

        public static readonly string RESPONSE_SEARCHLAYOUTVERSION = "search_layout_version";

        public static readonly string RESPONSE_RELEASENOTE = "release_note";

        /// <summary>
        /// This node and the list nodes below it, down to the version node, are looked up in the
        /// decrypted payload after it is converted to a second XML tree, not in the outer reply.
        /// </summary>
        public static readonly string RESPONSE_ORDERLIST = "order_list";

        public static readonly string RESPONSE_NEWSLIST = "news_list";

        public static readonly string RESPONSE_FONTLIST = "font_list";

        /// <summary>
        /// Read by WA_GetFontList from the same payload as font_list. If it is missing, the call
        /// fails even when the font list parsed.
        /// </summary>
        public static readonly string RESPONSE_TAGLIST = "tag_list";

        public static readonly string RESPONSE_GROUPLIST = "group_list";

        /// <summary>
        /// Shared by WA_GetGroupDetail and WA_SearchCodePoint. The first keeps the ids as XML
        /// elements; the second joins the children's text with commas.
        /// </summary>
        public static readonly string RESPONSE_FONTIDLIST = "font_id_list";

        /// <summary>
        /// The group detail version, copied onto the output root as an attribute by
        /// WA1_ArrangeGroupDetail.
        /// </summary>
        public static readonly string RESPONSE_VERSION = "version";

        /// <summary>
        /// Server error codes, compared as exact strings against the error_code text. "0" is the
        /// only code treated as success, so a value with a leading zero or surrounding spaces does
        /// not match it.
        /// </summary>
        private static readonly string ERRORCODE_ACCEPTED = "0";
        /// <summary>
        /// WA1_VerifyResponse maps this code and the DB_QUERY and DB_RESULT codes below to
        /// RETURNCODE_FAILED_DB_CONNECTION.
        /// </summary>
        private static readonly string ERRORCODE_0_DB_CONNECTION = "3";
        /// <summary>
        /// Mapped to RETURNCODE_FAILED_DATA_ERROR, along with both DB_NULL codes, the input error
        /// code and the C_ENCRYPT_FAILED and C_GETDATA_FAILED codes.
        /// </summary>
        private static readonly string ERRORCODE_0_INPUT_EMPTY = "1";
        /// <summary>
        /// The only code mapped to RETURNCODE_FAILED_TIME_SYNC.
        /// </summary>
        private static readonly string ERRORCODE_0_TIME_SYNC = "2";

        private static readonly string ERRORCODE_1_DB_QUERY = "19";
        private static readonly string ERRORCODE_1_DB_NULL = "17";
        private static readonly string ERRORCODE_1_DB_RESULT = "19";
        
        /// <summary>
        /// This code, ERRORCODE_WRONG_ID_PW_NEW, ERRORCODE_WRONG_ID and ERRORCODE_C_DEVICE_NOTFOUND
        /// all map to RETURNCODE_FAILED_MEMBER_AUTHENTICATE.
        /// </summary>
        private static readonly string ERRORCODE_B_WRONG_ID_PW = "18";
        private static readonly string ERRORCODE_B_INPUT_ERROR = "32";
        
        private static readonly string ERRORCODE_2_DB_QUERY = "35";
        private static readonly string ERRORCODE_2_DB_NULL = "33";
        private static readonly string ERRORCODE_2_DB_RESULT = "35";

        /// <summary>
        /// Device and authorization codes: 65 and 66 get their own return codes, 67 counts as a
        /// member authentication failure, 68 and 72 count as data errors, 69 maps to auth rejected,
        /// and 70 and 71 both map to auth failed.
        /// </summary>
        private static readonly string ERRORCODE_C_DEVICE_DISABLED = "65";
        private static readonly string ERRORCODE_C_DEVICE_OCCUPIED = "66";
        private static readonly string ERRORCODE_C_DEVICE_NOTFOUND = "67";
        private static readonly string ERRORCODE_C_ENCRYPT_FAILED = "68";
        private static readonly string ERRORCODE_C_AUTH_REJECTED = "69";
        private static readonly string ERRORCODE_C_AUTH_FAILED = "70";
        private static readonly string ERRORCODE_C_AUTH_NOTFOUND = "71";
        private static readonly string ERRORCODE_C_GETDATA_FAILED = "72";
        private static readonly string ERRORCODE_WRONG_ID_PW_NEW = "122";
        private static readonly string ERRORCODE_WRONG_ID = "121";
        /// <summary>
        /// Mapped to RETURNCODE_FAILED_DEVICE_LOGOUT.
        /// </summary>
        private static readonly string ERRORCODE_REJECTED_BY_SERVER = "126";

        /// <summary>
        /// Returned before any network access when test data is used. It is positive, so callers
        /// that only test for a negative value treat it as success, while a test for exactly
        /// RETURNCODE_OK does not.
        /// </summary>
        public static readonly int RETURNCODE_TESTDATA = 1;

        /// <summary>
        /// WA1_VerifyResponse also returns this for an accepted reply, and each WA_ method
        /// continues only when that check is not negative.
        /// </summary>
        public static readonly int RETURNCODE_OK = 0;

        /// <summary>
        /// Returned by WA1_VerifyResponse for any nonzero error code that is not listed in its
        /// mapping.
        /// </summary>
        public static readonly int RETURNCODE_FAILED = -1;

        /// <summary>
        /// Returned when WA1_WebApiConnectorPost gives back an empty string. That covers failures
        /// while sending, failures while receiving, HTTP error statuses and a reply with an empty
        /// body.
        /// </summary>
        public static readonly int RETURNCODE_FAILED_CONNECTION = -2;

        /// <summary>
        /// Returned when the converted reply is null or has no child nodes.
        /// </summary>
        public static readonly int RETURNCODE_FAILED_JSONTOXML = -31;

        /// <summary>
        /// Returned when error_code or error_msg is missing from the reply.
        /// </summary>
        public static readonly int RETURNCODE_FAILED_GETERRORMSG = -32;

        public static readonly int RETURNCODE_FAILED_DB_CONNECTION = -33;

        /// <summary>
        /// Also returned directly by WA_SearchCodePoint, without logging, when the code point is
        /// null or empty.
        /// </summary>
        public static readonly int RETURNCODE_FAILED_DATA_ERROR = -34;

        public static readonly int RETURNCODE_FAILED_TIME_SYNC = -35;

        /// <summary>
        /// This value and the two after it use three-digit magnitudes, while the other failure
        /// codes use one or two digits.
        /// </summary>
        public static readonly int RETURNCODE_FAILED_MEMBER_AUTHENTICATE = -361;

        public static readonly int RETURNCODE_FAILED_DEVICE_DISABLED = -362;

        public static readonly int RETURNCODE_FAILED_DEVICE_OCCUPIED = -363;

        public static readonly int RETURNCODE_FAILED_DEVICE_LOGOUT = -64;

        public static readonly int RETURNCODE_FAILED_AUTH_REJECTED = -65;

        public static readonly int RETURNCODE_FAILED_AUTH_FAILED = -66;

        /// <summary>
        /// Returned by the decrypting calls when Base64 decoding, decryption or UTF-8 decoding
        /// throws, or when the decoded text is empty.
        /// </summary>
        public static readonly int RETURNCODE_FAILED_DECRYPTION = -4;

        /// <summary>
        /// Returned when an expected result node is missing or empty, or when a WA1_Arrange method
        /// returns an empty string or throws.
        /// </summary>
        public static readonly int RETURNCODE_FAILED_PARSING = -5;

        /*********************************************************************
         * AR_WebApiConnector.WA_ActivateItems
         * Connect to engine service to activate items.
         * 
         * @param   strItemGroupActivationStr
         *          Activation strings of items to be activated.
         * @param   strMemberPwNew
         *          New password to be used if there is a need to set a new password.
         * @return  int
         *          Relative integer value of api call result.
         *********************************************************************/
        public static int WA_ActivateItems(string strItemGroupActivationStr, string strMemberPwNew)
        {
            // Each exit of this method logs through AR_Logger, and network and parsing problems
            // come back as return codes rather than exceptions. The password encryption below
            // needs a non-null password string, because UTF8.GetBytes throws on null.
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "WA: Activate item: Start");

            //Skip server action for deployment speed test if f_AppSkipAll is set to true.
            if (AR_Parameter.f_AppSkipAll || AR_Parameter.f_AppUseTestData_ActivateItems > 0)
            {
                // Either the global skip flag or this call's own flag, when positive,
                // short-circuits the call. The prepared debug value is stored as the result and
                // nothing is sent or encrypted.
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "WA: Activate item: Use test data");

                AR_Parameter.strWebApiResult_ActivateItems = UI.Form_Debug.strActivateItems_TestResultVal_Ok;
                // Returning 1 instead of 0 lets a caller tell test data apart from a real server
                // reply.
                return RETURNCODE_TESTDATA;
            }

            /*********************************************************************
             * Encrypt the member password.
             *********************************************************************/
            string strCryPw = string.IsNullOrEmpty(strMemberPwNew) ? Module.AR_UserInfo.strMemberPw : strMemberPwNew;

            // Uses the new password when one is given and the stored one otherwise. The text is
            // encoded as UTF-8 and encrypted with the two AR_Parameter keys. A new password is
            // only sent here; this method does not write it back to AR_UserInfo.
            byte[] bCryPassword = AR_Encryptor.EN_EncryptBytes(
                System.Text.Encoding.UTF8.GetBytes(strCryPw),
                AR_Parameter.strTeltefenKey,
                AR_Parameter.strTeltefenKey2);
            /*********************************************************************
             * Complete param string.
             *********************************************************************/
            DateTime Timezone = DateTime.Now;
            // Converted to UTC first, so the text does not depend on the local time zone: 14
            // digits, year, month, day, hour, minute and second.
            string strClientDate = Timezone.ToUniversalTime().ToString("yyyyMMddHHmmss");
            string strMemberId = Module.AR_UserInfo.strMemberId;
            // The Base64 text can contain '+', '/' and '='. Escaped below, a value ending in
            // "+a==" is sent as "%2Ba%3D%3D", so form decoding does not read the '+' as a space or
            // split on the '='.
            string strMemberPw = Convert.ToBase64String(bCryPassword);
            string strDeviceId = Module.AR_UserInfo.strDeviceId;
            string strDeviceOsVersion = Module.AR_UserInfo.strDeviceOsVersion;
            string strLanguageCode = Module.AR_UserConfig.strLanguage;
            string strClientApVer = AR_Parameter.strAppVersion;
            // Values other than the password are joined without URL encoding. A value containing
            // '&', '=' or '+' changes how the form body is split or read.
            string strParam =
            PARAM_CLIENTDATE + "=" + strClientDate + "&" +
            PARAM_MEMBERID + "=" + strMemberId + "&" +
            PARAM_MEMBERPW + "=" + Uri.EscapeDataString(strMemberPw) + "&" +
            PARAM_DEVICEID + "=" + strDeviceId + "&" +
            PARAM_ACTIVATIONSTR + "=" + strItemGroupActivationStr + "&" +
            PARAM_DEVICEOSVERSION + "=" + strDeviceOsVersion + "&" +
            PARAM_LANGUAGECODE + "=" + strLanguageCode + "&" +
            PARAM_CLIENTAPVER + "=" + strClientApVer;
            /*********************************************************************
             * Call.
             *********************************************************************/
            string strRawData = WA1_WebApiConnectorPost(APIADDR_ACTIVATEITEMS, strParam);
            // An empty reply means WA1_WebApiConnectorPost failed, where any exception was already
            // logged, or that the server sent an empty body.
            if (string.IsNullOrEmpty(strRawData))
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "WA: Activate item: Failed when connecting.");
                return RETURNCODE_FAILED_CONNECTION;
            }
            /*********************************************************************
             * Verify response data.
             *********************************************************************/
            XmlDocument xdResponseXML = AR_Json.JS_JsonStrToXmlTree(strRawData);
            // A negative code from the check is passed through unchanged, so every WA_ method
            // reports server errors with the same RETURNCODE_ values.
            int r = WA1_VerifyResponse(xdResponseXML);
            if (r < 0)
            {
                return r;
            }
            /*********************************************************************
             * Extract result data.
             *********************************************************************/
            string strResultExtracted = string.Empty;
            try
            {
                // The result is read as plain text. A missing result node makes SelectSingleNode
                // return null and the InnerText access throw, and the catch turns that into a
                // parsing failure.
                strResultExtracted = xdResponseXML.ChildNodes[0].SelectSingleNode(AR_WebApiConnector.RESPONSE_RESULT).InnerText;

                // A present but empty result node is also treated as a parsing failure.
                if (string.IsNullOrEmpty(strResultExtracted))
                {
                    AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "WA: Activate item: Failed when parsing data.");
                    return RETURNCODE_FAILED_PARSING;
                }
            }
            catch
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "WA: Activate item: Exceptions when parsing data.");
                return RETURNCODE_FAILED_PARSING;
            }
            /*********************************************************************
             * Deploy to global variable.
             *********************************************************************/
            AR_Parameter.strWebApiResult_ActivateItems = strResultExtracted;

            // The result field was written only after every check passed. This method does not
            // clear the field at the start, so after any failed call it still holds whatever an
            // earlier call stored.
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "WA: Activate item: Done");
            return RETURNCODE_OK;
        }
        /*********************************************************************
         * AR_WebApiConnector.WA_DeleteTmpFontFile
         * Connect to engine service to delete tmp font file.
         * 
         * @param   strFileName
         *          File name to be deleted.
         * @return  int
         *          Relative integer value of api call result.
         *********************************************************************/
        public static int WA_DeleteTmpFontFile(string strFileName)
        {
            // Follows the same steps as WA_ActivateItems, except that the stored password is
            // always used and the caller's file name is sent in the file_name field. The result
            // field is not cleared at the start, so a failure leaves the previous value in place.
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "WA: Delete tmp file: Start");

            //Skip server action for deployment speed test if f_AppSkipAll is set to true.
            if (AR_Parameter.f_AppSkipAll || AR_Parameter.f_AppUseTestData_DeleteTmpFontFile > 0)
            {
                // Either the global skip flag or this call's own positive flag stores the debug
                // value and skips the request.
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "WA: Delete tmp file: Use test data");

                AR_Parameter.strWebApiResult_DeleteTmpFontFile = UI.Form_Debug.strDeleteTmpFontFile_TestResultVal_Ok;

                return RETURNCODE_TESTDATA;
            }

            /*********************************************************************
             * Encrypt the member password.
             *********************************************************************/
            string strCryPw = Module.AR_UserInfo.strMemberPw;

            // This call takes no replacement password, so it always sends the password held in
            // AR_UserInfo.
            byte[] bCryPassword = AR_Encryptor.EN_EncryptBytes(
                System.Text.Encoding.UTF8.GetBytes(strCryPw),
                AR_Parameter.strTeltefenKey,
                AR_Parameter.strTeltefenKey2);
            /*********************************************************************
             * Complete param string.
             *********************************************************************/
            DateTime Timezone = DateTime.Now;
            // UTC time as 14 digits, year through second.
            string strClientDate = Timezone.ToUniversalTime().ToString("yyyyMMddHHmmss");
            string strMemberId = Module.AR_UserInfo.strMemberId;
            string strMemberPw = Convert.ToBase64String(bCryPassword);
            string strDeviceId = Module.AR_UserInfo.strDeviceId;
            string strDeviceOsVersion = Module.AR_UserInfo.strDeviceOsVersion;
            string strLanguageCode = Module.AR_UserConfig.strLanguage;
            string strClientApVer = AR_Parameter.strAppVersion;
            // The file name goes in between the device id and OS version fields exactly as the
            // caller passed it.
            string strParam =
            PARAM_CLIENTDATE + "=" + strClientDate + "&" +
            PARAM_MEMBERID + "=" + strMemberId + "&" +
            PARAM_MEMBERPW + "=" + Uri.EscapeDataString(strMemberPw) + "&" +
            PARAM_DEVICEID + "=" + strDeviceId + "&" +
            PARAM_FILENAME + "=" + strFileName + "&" +
            PARAM_DEVICEOSVERSION + "=" + strDeviceOsVersion + "&" +
            PARAM_LANGUAGECODE + "=" + strLanguageCode + "&" +
            PARAM_CLIENTAPVER + "=" + strClientApVer;
            /*********************************************************************
             * Call.
             *********************************************************************/
            string strRawData = WA1_WebApiConnectorPost(APIADDR_DELETETMPFONTFILE, strParam);
            // An empty reply covers both a transport failure, already logged by the post helper,
            // and an empty body.
            if (string.IsNullOrEmpty(strRawData))
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "WA: Delete tmp file: Failed when connecting.");
                return RETURNCODE_FAILED_CONNECTION;
            }
            /*********************************************************************
             * Verify response data.
             *********************************************************************/
            XmlDocument xdResponseXML = AR_Json.JS_JsonStrToXmlTree(strRawData);
            // Server errors surface as the negative code returned by WA1_VerifyResponse.
            int r = WA1_VerifyResponse(xdResponseXML);
            if (r < 0)
            {
                return r;
            }
            string strResultExtracted = string.Empty;
            try
            {
                // Plain text with no decryption. A missing node throws on InnerText and the catch
                // reports a parsing failure.
                strResultExtracted = xdResponseXML.ChildNodes[0].SelectSingleNode(AR_WebApiConnector.RESPONSE_RESULT).InnerText;

                if (string.IsNullOrEmpty(strResultExtracted))
                {
                    AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "WA: Delete tmp file: Failed when parsing data.");
                    return RETURNCODE_FAILED_PARSING;
                }
            }
            catch
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "WA: Delete tmp file: Exceptions when parsing data.");
                return RETURNCODE_FAILED_PARSING;
            }
            /*********************************************************************
             * Deploy to global variable.
             *********************************************************************/
            AR_Parameter.strWebApiResult_DeleteTmpFontFile = strResultExtracted;

            // Reached only after the result field was written with the server's text.
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "WA: Delete tmp file: Done");
            return RETURNCODE_OK;
        }

        /*********************************************************************
         * AR_WebApiConnector.WA_CheckUpdate
         * Connect to engine service to get check update data.
         * 
         * @param   strMemberPwNew
         *          New password to be used if there is a need to set a new password.
         * @return  int
         *          Relative integer value of api call result.
         *********************************************************************/
        public static int WA_CheckUpdate(string strMemberPwNew)
        {
            // Reads seven plain-text fields from the outer reply instead of a single encrypted
            // result. The stored AR_Parameter values are replaced only when all seven were read.
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "WA: Check update: Start");

            //Skip server action for deployment speed test if f_AppSkipAll is set to true.
            if (AR_Parameter.f_AppSkipAll || AR_Parameter.f_AppUseTestData_CheckUpdate > 0)
            {
                // All seven debug values replace the stored ones together, and no request is made.
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "WA: Check update: Use test data");

                AR_Parameter.strWebApiResult_CU_AppVer = UI.Form_Debug.strCheckUpdate_TestResultVal_APV;
                AR_Parameter.strWebApiResult_CU_OrderListVer = UI.Form_Debug.strCheckUpdate_TestResultVal_OLV;
                AR_Parameter.strWebApiResult_CU_FontListVer = UI.Form_Debug.strCheckUpdate_TestResultVal_FLV;
                AR_Parameter.strWebApiResult_CU_GroupListVer = UI.Form_Debug.strCheckUpdate_TestResultVal_GLV;
                AR_Parameter.strWebApiResult_CU_NewsListVer = UI.Form_Debug.strCheckUpdate_TestResultVal_NLV;
                AR_Parameter.strWebApiResult_CU_SearchLayoutVer = UI.Form_Debug.strCheckUpdate_TestResultVal_SLV;
                AR_Parameter.strWebApiResult_CU_ReleaseNote = UI.Form_Debug.strCheckUpdate_TestResultVal_RLN;

                return RETURNCODE_TESTDATA;
            }

            /*********************************************************************
             * Encrypt the member password.
             *********************************************************************/
            string strCryPw = string.IsNullOrEmpty(strMemberPwNew) ? Module.AR_UserInfo.strMemberPw : strMemberPwNew;

            // Uses the new password when one is given and the stored one otherwise. It is
            // encrypted with the two AR_Parameter keys and not written back to AR_UserInfo.
            byte[] bCryPassword = AR_Encryptor.EN_EncryptBytes(
                System.Text.Encoding.UTF8.GetBytes(strCryPw),
                AR_Parameter.strTeltefenKey,
                AR_Parameter.strTeltefenKey2);
            /*********************************************************************
             * Complete param string.
             *********************************************************************/
            DateTime Timezone = DateTime.Now;
            // UTC time as 14 digits, year through second.
            string strClientDate = Timezone.ToUniversalTime().ToString("yyyyMMddHHmmss");
            string strMemberId = Module.AR_UserInfo.strMemberId;
            string strMemberPw = Convert.ToBase64String(bCryPassword);
            string strDeviceId = Module.AR_UserInfo.strDeviceId;
            // The device OS is sent only by this call, WA_GetFont and WA_GetFontList.
            string strDeviceOs = Module.AR_UserInfo.strDeviceOs;
            string strDeviceOsVersion = Module.AR_UserInfo.strDeviceOsVersion;
            string strLanguageCode = Module.AR_UserConfig.strLanguage;
            string strClientApVer = AR_Parameter.strAppVersion;
            string strParam =
            PARAM_CLIENTDATE + "=" + strClientDate + "&" +
            PARAM_MEMBERID + "=" + strMemberId + "&" +
            PARAM_MEMBERPW + "=" + Uri.EscapeDataString(strMemberPw) + "&" +
            PARAM_DEVICEID + "=" + strDeviceId + "&" +
            PARAM_DEVICEOS + "=" + strDeviceOs + "&" +
            PARAM_DEVICEOSVERSION + "=" + strDeviceOsVersion + "&" +
            PARAM_LANGUAGECODE + "=" + strLanguageCode + "&" +
            PARAM_CLIENTAPVER + "=" + strClientApVer;
            /*********************************************************************
             * Call.
             *********************************************************************/
            string strRawData = WA1_WebApiConnectorPost(APIADDR_CHECKUPDATE, strParam);
            // An empty string from the post helper means the request or response failed, or the
            // body was empty.
            if (string.IsNullOrEmpty(strRawData))
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "WA: Check update: Failed when connecting.");
                return RETURNCODE_FAILED_CONNECTION;
            }
            /*********************************************************************
             * Verify response data.
             *********************************************************************/
            XmlDocument xdResponseXML = AR_Json.JS_JsonStrToXmlTree(strRawData);
            // Negative codes from the error-code check are returned unchanged to the caller.
            int r = WA1_VerifyResponse(xdResponseXML);
            if (r < 0)
            {
                return r;
            }

            /*********************************************************************
             * Extract return data.
             *********************************************************************/
            string strAppVer = string.Empty,
            strOrderListVer = string.Empty,
            strFontListVer = string.Empty,
            strGroupListVer = string.Empty,
            strNewsListVer = string.Empty,
            strSearchLayoutVer = string.Empty,
            strReleaseNote = string.Empty;
            try
            {
                // Each node is read straight from the reply without decryption. A missing node
                // makes InnerText throw inside the try, so the reply is rejected if even one of
                // the seven is absent.
                strAppVer = xdResponseXML.ChildNodes[0].SelectSingleNode(RESPONSE_APPVERSION).InnerText;

                strOrderListVer = xdResponseXML.ChildNodes[0].SelectSingleNode(RESPONSE_ORDERLISTVERSION).InnerText;

                strFontListVer = xdResponseXML.ChildNodes[0].SelectSingleNode(RESPONSE_FONTLISTVERSION).InnerText;

                strGroupListVer = xdResponseXML.ChildNodes[0].SelectSingleNode(RESPONSE_GROUPLISTVERSION).InnerText;

                strNewsListVer = xdResponseXML.ChildNodes[0].SelectSingleNode(RESPONSE_NEWSLISTVERSION).InnerText;

                strSearchLayoutVer = xdResponseXML.ChildNodes[0].SelectSingleNode(RESPONSE_SEARCHLAYOUTVERSION).InnerText;

                strReleaseNote = xdResponseXML.ChildNodes[0].SelectSingleNode(RESPONSE_RELEASENOTE).InnerText;
            }
            catch
            {
                // Returning here happens before any assignment below, so all seven AR_Parameter
                // fields keep their previous values, never a mix of old and new.
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "WA: Check update: Failed when parsing data.");
                return RETURNCODE_FAILED_PARSING;
            }
            /*********************************************************************
             * Deploy to global variable.
             *********************************************************************/
            AR_Parameter.strWebApiResult_CU_AppVer = strAppVer;
            AR_Parameter.strWebApiResult_CU_OrderListVer = strOrderListVer;
            AR_Parameter.strWebApiResult_CU_FontListVer = strFontListVer;
            AR_Parameter.strWebApiResult_CU_GroupListVer = strGroupListVer;
            AR_Parameter.strWebApiResult_CU_NewsListVer = strNewsListVer;
            AR_Parameter.strWebApiResult_CU_SearchLayoutVer = strSearchLayoutVer;
            AR_Parameter.strWebApiResult_CU_ReleaseNote = strReleaseNote;

            // Reached only after all seven AR_Parameter fields were replaced.
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "WA: Check update: Done");
            return RETURNCODE_OK;
        }
        /*********************************************************************
         * AR_WebApiConnector.WA_GetFont
         * Connect to engine service to get font file data.
         * 
         * @param   strFontId
         *          Font id to be fetched.
         * @param   strFontFileFormat
         *          Font file format.
         * @param   strAuthMode
         *          Member authentification mode to access font.
         * @param   strMemberPwNew
         *          New password to be used if there is a need to set a new password.
         * @return  int
         *          Relative integer value of api call result.
         *********************************************************************/
        public static int WA_GetFont(string strFontId, string strFontFileFormat, string strAuthMode, string strMemberPwNew)
        {
            // Sends the caller's font id, file format and auth mode, then decrypts the reply with
            // the per-device key. The decrypted text is stored unchanged as the result.
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "WA: Get font: Start");

            // Cleared before anything else, so after any failure the field reads as empty rather
            // than holding a previous font's result.
            AR_Parameter.strWebApiResult_GetFont = string.Empty;
            //Skip server action for deployment speed test if f_AppSkipAll is set to true.
            if (AR_Parameter.f_AppSkipAll || AR_Parameter.f_AppUseTestData_GetFont > 0)
            {
                // Either flag stores the debug value and skips the request.
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "WA: Get font: Use test data");

                AR_Parameter.strWebApiResult_GetFont = UI.Form_Debug.strGetFont_TestResultVal_Url;

                // Positive 1 marks test data; no password is encrypted and nothing is sent.
                return RETURNCODE_TESTDATA;
            }

            /*********************************************************************
             * Encrypt the member password.
             *********************************************************************/
            string strCryPw = string.IsNullOrEmpty(strMemberPwNew) ? Module.AR_UserInfo.strMemberPw : strMemberPwNew;

            // Uses the new password when given, otherwise the stored one, encrypted with the two
            // AR_Parameter keys.
            byte[] bCryPassword = AR_Encryptor.EN_EncryptBytes(
                System.Text.Encoding.UTF8.GetBytes(strCryPw),
                AR_Parameter.strTeltefenKey,
                AR_Parameter.strTeltefenKey2);
            /*********************************************************************
             * Complete param string.
             *********************************************************************/
            DateTime Timezone = DateTime.Now;
            // UTC time as 14 digits, year through second.
            string strClientDate = Timezone.ToUniversalTime().ToString("yyyyMMddHHmmss");
            string strMemberId = Module.AR_UserInfo.strMemberId;
            string strMemberPw = Convert.ToBase64String(bCryPassword);
            string strDeviceId = Module.AR_UserInfo.strDeviceId;
            string strDeviceOs = Module.AR_UserInfo.strDeviceOs;
            string strDeviceOsVersion = Module.AR_UserInfo.strDeviceOsVersion;
            string strLanguageCode = Module.AR_UserConfig.strLanguage;
            string strClientApVer = AR_Parameter.strAppVersion;
            // The font id, file format and auth mode come from the caller and are inserted as
            // given.
            string strParam =
           PARAM_CLIENTDATE + "=" + strClientDate + "&" +
           PARAM_MEMBERID + "=" + strMemberId + "&" +
           PARAM_MEMBERPW + "=" + Uri.EscapeDataString(strMemberPw) + "&" +
           PARAM_DEVICEID + "=" + strDeviceId + "&" +
           PARAM_FONTID + "=" + strFontId + "&" +
           PARAM_FONTFILEFORMAT + "=" + strFontFileFormat + "&" +
           PARAM_AUTHMODE + "=" + strAuthMode + "&" +
           PARAM_DEVICEOS + "=" + strDeviceOs + "&" +
           PARAM_DEVICEOSVERSION + "=" + strDeviceOsVersion + "&" +
           PARAM_LANGUAGECODE + "=" + strLanguageCode + "&" +
           PARAM_CLIENTAPVER + "=" + strClientApVer;
            /*********************************************************************
             * Call.
             *********************************************************************/
            string strRawData = WA1_WebApiConnectorPost(APIADDR_GETFONT, strParam);
            // An empty reply means the post helper failed or the body was empty.
            if (string.IsNullOrEmpty(strRawData))
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "WA: Get font: Failed when connecting.");
                return RETURNCODE_FAILED_CONNECTION;
            }
            /*********************************************************************
             * Verify response data.
             *********************************************************************/
            XmlDocument xdResponseXML = AR_Json.JS_JsonStrToXmlTree(strRawData);
            // A negative result from the error-code check is returned unchanged.
            int r = WA1_VerifyResponse(xdResponseXML);
            if (r < 0)
            {
                return r;
            }
            /*********************************************************************
             * Extract result data.
             *********************************************************************/
            string strResultExtracted = string.Empty;
            try
            {
                // The result is Base64 text of encrypted bytes. It is decoded, decrypted with
                // strTeltefenKey and the per-device AR_UserInfo.strDeviceKey, then read as UTF-8.
                string strResultBase64 = xdResponseXML.ChildNodes[0].SelectSingleNode(AR_WebApiConnector.RESPONSE_RESULT).InnerText;
                // Text that is not valid Base64 throws FormatException here. The catch below
                // reports it as a decryption failure, not a parsing failure.
                byte[] bResultRawBytes = System.Convert.FromBase64String(strResultBase64);
                byte[] bResultDecryptedBytes = AR_Encryptor.EN_DecryptBytes(
                    bResultRawBytes,
                    AR_Parameter.strTeltefenKey,
                    Module.AR_UserInfo.strDeviceKey);
                strResultExtracted = System.Text.Encoding.UTF8.GetString(bResultDecryptedBytes);

                // Decryption that yields no text is also reported as a decryption failure.
                if (string.IsNullOrEmpty(strResultExtracted))
                {
                    AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "WA: Get font: Failed when decrypting.");
                    return RETURNCODE_FAILED_DECRYPTION;
                }
            }
            catch
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "WA: Get font: Exceptions when decrypting.");
                return RETURNCODE_FAILED_DECRYPTION;
            }
            /*********************************************************************
             * Deploy to global variable.
             *********************************************************************/
            AR_Parameter.strWebApiResult_GetFont = strResultExtracted;

            // Reaching here means the decrypted text is now in
            // AR_Parameter.strWebApiResult_GetFont.
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "WA: Get font: Done");
            return RETURNCODE_OK;
        }
        /*********************************************************************
         * AR_WebApiConnector.WA_NewInstallation
         * Connect to engine service to get new installation data.
         * 
         * @return  int
         *          Relative integer value of api call result.
         *********************************************************************/
        public static int WA_NewInstallation()
        {
            // Identifies the account by member_em and sends the device name, then decrypts the
            // reply with the two fixed AR_Parameter keys. The decrypted text is stored without
            // reshaping.
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "WA: New installation: Start");

            // Cleared first, so after any failure the field is empty.
            AR_Parameter.strWebApiResult_NewInstallation = string.Empty;
            //Skip server action for deployment speed test if f_AppSkipAll is set to true.
            if (AR_Parameter.f_AppSkipAll || AR_Parameter.f_AppUseTestData_NewInstallation > 0)
            {
                // Either flag stores the debug value and returns 1 without contacting the server.
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "WA: New installation: Use test data");

                AR_Parameter.strWebApiResult_NewInstallation = UI.Form_Debug.strNewInstallation_TestResultCSV_UserInfo;

                return RETURNCODE_TESTDATA;
            }

            /*********************************************************************
             * Encrypt the member password.
             *********************************************************************/
            string strCryPw = Module.AR_UserInfo.strMemberPw;

            // This call takes no replacement password and always encrypts the stored one.
            // AR_UserInfo.strMemberEm must also be set, because it is escaped below and
            // Uri.EscapeDataString throws on null.
            byte[] bCryPassword = AR_Encryptor.EN_EncryptBytes(
                System.Text.Encoding.UTF8.GetBytes(strCryPw),
                AR_Parameter.strTeltefenKey,
                AR_Parameter.strTeltefenKey2);
            /*********************************************************************
             * Complete param string.
             *********************************************************************/
            DateTime Timezone = DateTime.Now;
            // Only the eight-digit UTC date is sent here, not the time of day.
            string strClientDate = Timezone.ToUniversalTime().ToString("yyyyMMdd");
            // Escaped in the parameter string below, unlike the member id that the other calls
            // send.
            string strMemberEm = Module.AR_UserInfo.strMemberEm;
            string strMemberPw = Convert.ToBase64String(bCryPassword);
            string strDeviceId = Module.AR_UserInfo.strDeviceId;
            // The device name is sent only by this call.
            string strDeviceName = Module.AR_UserInfo.strDeviceName;
            string strDeviceOsVersion = Module.AR_UserInfo.strDeviceOsVersion;
            string strLanguageCode = Module.AR_UserConfig.strLanguage;
            string strClientApVer = AR_Parameter.strAppVersion;
            string strParam =
            PARAM_CLIENTDATE + "=" + strClientDate + "&" +
            PARAM_MEMBEREM + "=" + Uri.EscapeDataString(strMemberEm) + "&" +
            PARAM_MEMBERPW + "=" + Uri.EscapeDataString(strMemberPw) + "&" +
            PARAM_DEVICEID + "=" + strDeviceId + "&" +
            PARAM_DEVICENAME + "=" + strDeviceName + "&" +
            PARAM_DEVICEOSVERSION + "=" + strDeviceOsVersion + "&" +
            PARAM_LANGUAGECODE + "=" + strLanguageCode + "&" +
            PARAM_CLIENTAPVER + "=" + strClientApVer;
            /*********************************************************************
             * Call.
             *********************************************************************/
            string strRawData = WA1_WebApiConnectorPost(APIADDR_NEWINSTALLATION, strParam);
            // An empty string means the post helper failed or the body was empty.
            if (string.IsNullOrEmpty(strRawData))
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "WA: New installation: Failed when connecting.");
                return RETURNCODE_FAILED_CONNECTION;
            }
            /*********************************************************************
             * Verify response data.
             *********************************************************************/
            XmlDocument xdResponseXML = AR_Json.JS_JsonStrToXmlTree(strRawData);
            // Server error codes come back as negative values and are returned unchanged.
            int r = WA1_VerifyResponse(xdResponseXML);
            if (r < 0)
            {
                return r;
            }
            /*********************************************************************
             * Extract result data.
             *********************************************************************/
            string strResultExtracted = string.Empty;
            try
            {
                // Decrypted with strTeltefenKey and strTeltefenKey2, the same pair used to encrypt
                // passwords, rather than with AR_UserInfo.strDeviceKey as the other decrypting
                // calls use.
                string strResultBase64 = xdResponseXML.ChildNodes[0].SelectSingleNode(AR_WebApiConnector.RESPONSE_RESULT).InnerText;
                // Invalid Base64 throws here and ends in RETURNCODE_FAILED_DECRYPTION.
                byte[] bResultRawBytes = System.Convert.FromBase64String(strResultBase64);
                byte[] bResultDecryptedBytes = AR_Encryptor.EN_DecryptBytes(
                    bResultRawBytes,
                    AR_Parameter.strTeltefenKey,
                    AR_Parameter.strTeltefenKey2);
                strResultExtracted = System.Text.Encoding.UTF8.GetString(bResultDecryptedBytes);

                // An empty decrypted text counts as a decryption failure.
                if (string.IsNullOrEmpty(strResultExtracted))
                {
                    AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "WA: New installation: Failed when decrypting.");
                    return RETURNCODE_FAILED_DECRYPTION;
                }
            }
            catch
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "WA: New installation: Exceptions when decrypting.");
                return RETURNCODE_FAILED_DECRYPTION;
            }
            /*********************************************************************
             * Deploy to global variable.
             *********************************************************************/
            AR_Parameter.strWebApiResult_NewInstallation = strResultExtracted;

            // The stored value is the decrypted text itself; unlike the list calls, no XML
            // reshaping is applied.
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "WA: New installation: Done");
            return RETURNCODE_OK;
        }

        /*********************************************************************
         * AR_WebApiConnector.WA_GetOrderList
         * Connect to engine service to get order list.
         * 
         * @param   strMemberPwNew
         *          New password to be used if there is a need to set a new password.
         * @return  int
         *          Relative integer value of api call result.
         *********************************************************************/
        public static int WA_GetOrderList(string strMemberPwNew)
        {
            // Decrypts the result with the per-device key, converts the decrypted JSON to a second
            // XML tree, and rebuilds its order_list with WA1_ArrangeOrderList.
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "WA: Get order list: Start");
            
            // Cleared first, so after any failure the field is empty.
            AR_Parameter.strWebApiResult_OL_OrderList = string.Empty;
            //Skip server action for deployment speed test if f_AppSkipAll is set to true.
            if (AR_Parameter.f_AppSkipAll || AR_Parameter.f_AppUseTestData_GetOrderList == 1)
            {
                // Test data is used only when this call's flag equals exactly 1, or when the
                // global skip flag is set. Other positive values do not trigger it here, unlike
                // the other calls, which accept any value above 0.
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "WA: Get order list: Use test data");

                AR_Parameter.strWebApiResult_OL_OrderList = UI.Form_Debug.strGetOrderList_TestResultXML;

                // Returns 1 without encrypting or sending anything.
                return RETURNCODE_TESTDATA;
            }

            /*********************************************************************
             * Encrypt the member password.
             *********************************************************************/
            string strCryPw = string.IsNullOrEmpty(strMemberPwNew) ? Module.AR_UserInfo.strMemberPw : strMemberPwNew;

            // Uses the new password when given, otherwise the stored one. It is encrypted with the
            // two AR_Parameter keys and not saved.
            byte[] bCryPassword = AR_Encryptor.EN_EncryptBytes(
                System.Text.Encoding.UTF8.GetBytes(strCryPw),
                AR_Parameter.strTeltefenKey,
                AR_Parameter.strTeltefenKey2);
            /*********************************************************************
             * Complete param string.
             *********************************************************************/
            DateTime Timezone = DateTime.Now;
            // Only the eight-digit UTC date is sent, as in WA_NewInstallation.
            string strClientDate = Timezone.ToUniversalTime().ToString("yyyyMMdd");
            string strMemberId = Module.AR_UserInfo.strMemberId;
            string strMemberPw = Convert.ToBase64String(bCryPassword);
            string strDeviceId = Module.AR_UserInfo.strDeviceId;
            string strDeviceOsVersion = Module.AR_UserInfo.strDeviceOsVersion;
            string strLanguageCode = Module.AR_UserConfig.strLanguage;
            string strClientApVer = AR_Parameter.strAppVersion;
            string strParam =
            PARAM_CLIENTDATE + "=" + strClientDate + "&" +
            PARAM_MEMBERID + "=" + strMemberId + "&" +
            PARAM_MEMBERPW + "=" + Uri.EscapeDataString(strMemberPw) + "&" +
            PARAM_DEVICEID + "=" + strDeviceId + "&" +
            PARAM_DEVICEOSVERSION + "=" + strDeviceOsVersion + "&" +
            PARAM_LANGUAGECODE + "=" + strLanguageCode + "&" +
            PARAM_CLIENTAPVER + "=" + strClientApVer;
            /*********************************************************************
             * Call.
             *********************************************************************/
            string strRawData = WA1_WebApiConnectorPost(APIADDR_GETORDERLIST, strParam);
            // An empty string means the post helper failed or the body was empty.
            if (string.IsNullOrEmpty(strRawData))
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "WA: Get order list: Failed when connecting.");
                return RETURNCODE_FAILED_CONNECTION;
            }
            /*********************************************************************
             * Verify response data.
             *********************************************************************/
            XmlDocument xdResponseXML = AR_Json.JS_JsonStrToXmlTree(strRawData);
            // Negative codes from the error-code check are returned as they are.
            int r = WA1_VerifyResponse(xdResponseXML);
            if (r < 0)
            {
                return r;
            }
            /*********************************************************************
             * Extract result data.
             *********************************************************************/
            string strResultExtracted = string.Empty;
            try
            {
                // Base64 decoding and decryption with strTeltefenKey and AR_UserInfo.strDeviceKey.
                // Any exception inside this try is reported as a decryption failure.
                string strResultBase64 = xdResponseXML.ChildNodes[0].SelectSingleNode(AR_WebApiConnector.RESPONSE_RESULT).InnerText;
                byte[] bResultRawBytes = System.Convert.FromBase64String(strResultBase64);
                byte[] bResultDecryptedBytes = AR_Encryptor.EN_DecryptBytes(
                    bResultRawBytes,
                    AR_Parameter.strTeltefenKey,
                    Module.AR_UserInfo.strDeviceKey);
                strResultExtracted = System.Text.Encoding.UTF8.GetString(bResultDecryptedBytes);

                // Decrypted text that is empty also fails as decryption.
                if (string.IsNullOrEmpty(strResultExtracted))
                {
                    AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "WA: Get order list: Failed when decrypting.");
                    return RETURNCODE_FAILED_DECRYPTION;
                }
            }
            catch
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "WA: Get order list: Exceptions when decrypting.");
                return RETURNCODE_FAILED_DECRYPTION;
            }
            string strDataExtracted = string.Empty;

            try
            {
                // The decrypted text is itself JSON. Its converted tree must have a first child
                // containing order_list, or the null handling below ends in a parsing failure.
                XmlDocument xdWebData = AR_Json.JS_JsonStrToXmlTree(strResultExtracted);
                // A missing order_list node gives null, which the arrange method returns as an
                // empty string. An order_list with no entries still produces a root element and
                // counts as success.
                strDataExtracted = WA1_ArrangeOrderList(xdWebData.ChildNodes[0].SelectSingleNode(RESPONSE_ORDERLIST));
                if (string.IsNullOrEmpty(strDataExtracted))
                {
                    AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "WA: Get order list: Failed when parsing data.");
                    return RETURNCODE_FAILED_PARSING;
                }
            }
            catch
            {
                // Parsing is reported separately from decryption, so a caller can tell a bad key
                // from an unexpected payload layout.
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "WA: Get order list: Exceptions when parsing data.");
                return RETURNCODE_FAILED_PARSING;
            }

            /*********************************************************************
             * Deploy to global variable.
             *********************************************************************/
            AR_Parameter.strWebApiResult_OL_OrderList = strDataExtracted;

            // Reached only after the rebuilt order list was stored.
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "WA: Get order list: Done");
            return RETURNCODE_OK;
        }

        /*********************************************************************
         * AR_WebApiConnector.WA_GetGroupList
         * Connect to engine service to get group list.
         * 
         * @return  int
         *          Relative integer value of api call result.
         *********************************************************************/
        public static int WA_GetGroupList()
        {
            // Sends no password. Decrypts the result with the per-device key and stores the
            // groups, sorted by sequence, as XML.
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "WA: Get group list: Start");

            // Cleared first, so after any failure the field is empty.
            AR_Parameter.strWebApiResult_GL_GroupList = string.Empty;
            //Skip server action for deployment speed test if f_AppSkipAll is set to true.
            if (AR_Parameter.f_AppSkipAll || AR_Parameter.f_AppUseTestData_GetGroupList > 0)
            {
                // Either flag stores the debug XML and returns 1 without a request.
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "WA: Get group list: Use test data");

                AR_Parameter.strWebApiResult_GL_GroupList = UI.Form_Debug.strGetGroupList_TestResultXml_GroupList;

                return RETURNCODE_TESTDATA;
            }

            /*********************************************************************
             * Complete param string.
             *********************************************************************/
            DateTime Timezone = DateTime.Now;
            // UTC time as 14 digits, year through second.
            string strClientDate = Timezone.ToUniversalTime().ToString("yyyyMMddHHmmss");
            string strMemberId = Module.AR_UserInfo.strMemberId;
            string strDeviceId = Module.AR_UserInfo.strDeviceId;
            string strDeviceOsVersion = Module.AR_UserInfo.strDeviceOsVersion;
            string strLanguageCode = Module.AR_UserConfig.strLanguage;
            string strClientApVer = AR_Parameter.strAppVersion;
            // Only member id, device id, OS version, language and app version are sent, with no
            // password field.
            string strParam =
            PARAM_CLIENTDATE + "=" + strClientDate + "&" +
            PARAM_MEMBERID + "=" + strMemberId + "&" +
            PARAM_DEVICEID + "=" + strDeviceId + "&" +
            PARAM_DEVICEOSVERSION + "=" + strDeviceOsVersion + "&" +
            PARAM_LANGUAGECODE + "=" + strLanguageCode + "&" +
            PARAM_CLIENTAPVER + "=" + strClientApVer;
            /*********************************************************************
             * Call.
             *********************************************************************/
            string strRawData = WA1_WebApiConnectorPost(APIADDR_GETGROUPLIST, strParam);
            // An empty reply means the post helper failed or returned an empty body.
            if (string.IsNullOrEmpty(strRawData))
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "WA: Get group list: Failed when connecting.");
                return RETURNCODE_FAILED_CONNECTION;
            }
            /*********************************************************************
             * Verify response data.
             *********************************************************************/
            XmlDocument xdResponseXML = AR_Json.JS_JsonStrToXmlTree(strRawData);
            // A negative code from the error-code check is returned unchanged.
            int r = WA1_VerifyResponse(xdResponseXML);
            if (r < 0)
            {
                return r;
            }

            /*********************************************************************
             * Extract result data.
             *********************************************************************/
            string strResultExtracted = string.Empty;
            try
            {
                // Decoded from Base64 and decrypted with strTeltefenKey and
                // AR_UserInfo.strDeviceKey. Any exception here counts as a decryption failure.
                string strResultBase64 = xdResponseXML.ChildNodes[0].SelectSingleNode(AR_WebApiConnector.RESPONSE_RESULT).InnerText;
                byte[] bResultRawBytes = System.Convert.FromBase64String(strResultBase64);
                byte[] bResultDecryptedBytes = AR_Encryptor.EN_DecryptBytes(
                    bResultRawBytes,
                    AR_Parameter.strTeltefenKey,
                    Module.AR_UserInfo.strDeviceKey);
                strResultExtracted = System.Text.Encoding.UTF8.GetString(bResultDecryptedBytes);

                if (string.IsNullOrEmpty(strResultExtracted))
                {
                    AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "WA: Get group list: Failed when decrypting.");
                    return RETURNCODE_FAILED_DECRYPTION;
                }
            }
            catch
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "WA: Get group list: Exceptions when decrypting.");
                return RETURNCODE_FAILED_DECRYPTION;
            }
            string strDataExtracted = string.Empty;

            try
            {
                // The decrypted payload is JSON and is converted to its own XML tree.
                XmlDocument xdWebData = AR_Json.JS_JsonStrToXmlTree(strResultExtracted);
                // The groups come back sorted by their sequence attribute, see
                // WA1_ArrangeGroupList. A missing group_list node yields an empty string.
                strDataExtracted = WA1_ArrangeGroupList(xdWebData.ChildNodes[0].SelectSingleNode(RESPONSE_GROUPLIST));
                if (string.IsNullOrEmpty(strDataExtracted))
                {
                    AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "WA: Get news list: Failed when parsing data.");
                    return RETURNCODE_FAILED_PARSING;
                }
            }
            catch
            {
                // Any exception during conversion or arranging becomes a parsing failure.
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "WA: Get group list: Exceptions when parsing data.");
                return RETURNCODE_FAILED_PARSING;
            }

            /*********************************************************************
             * Deploy to global variable.
             *********************************************************************/
            AR_Parameter.strWebApiResult_GL_GroupList = strDataExtracted;

            // Reached only after the sorted group list was stored.
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "WA: Get group list: Done");
            return RETURNCODE_OK;
        }

        /*********************************************************************
         * AR_WebApiConnector.WA_GetGroupDetail
         * Connect to engine service to get group detail.
         * 
         * @param   strGroupId
         *          Group id to be queried.
         * @return  int
         *          Relative integer value of api call result.
         *********************************************************************/

        public static int WA_GetGroupDetail(string strGroupId)
        {
            // Sends the caller's group id without a password, decrypts the reply with the
            // per-device key, and stores the font ids as XML tagged with the group version.
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "WA: Get group detail: Start");

            // Cleared first, so after any failure the field is empty.
            AR_Parameter.strWebApiResult_GD_GroupDetail = string.Empty;
            //Skip server action for deployment speed test if f_AppSkipAll is set to true.
            if (AR_Parameter.f_AppSkipAll || AR_Parameter.f_AppUseTestData_GetGroupDetail > 0)
            {
                // Either flag stores the debug XML and returns 1.
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "WA: Get group detail: Use test data");

                AR_Parameter.strWebApiResult_GD_GroupDetail = UI.Form_Debug.strGetGroupDetail_TestResultXml_GroupDetail;

                return RETURNCODE_TESTDATA;
            }

            /*********************************************************************
             * Complete param string.
             *********************************************************************/
            DateTime Timezone = DateTime.Now;
            // UTC time as 14 digits, year through second.
            string strClientDate = Timezone.ToUniversalTime().ToString("yyyyMMddHHmmss");
            string strMemberId = Module.AR_UserInfo.strMemberId;
            string strDeviceId = Module.AR_UserInfo.strDeviceId;
            string strDeviceOsVersion = Module.AR_UserInfo.strDeviceOsVersion;
            string strLanguageCode = Module.AR_UserConfig.strLanguage;
            string strClientApVer = AR_Parameter.strAppVersion;
            // The group id is inserted as given, between the device id and OS version fields.
            string strParam =
            PARAM_CLIENTDATE + "=" + strClientDate + "&" +
            PARAM_MEMBERID + "=" + strMemberId + "&" +
            PARAM_DEVICEID + "=" + strDeviceId + "&" +
            PARAM_GROUPID + "=" + strGroupId + "&" +
            PARAM_DEVICEOSVERSION + "=" + strDeviceOsVersion + "&" +
            PARAM_LANGUAGECODE + "=" + strLanguageCode + "&" +
            PARAM_CLIENTAPVER + "=" + strClientApVer;

            /*********************************************************************
             * Call.
             *********************************************************************/
            string strRawData = WA1_WebApiConnectorPost(APIADDR_GETGROUPDETAIL, strParam);
            // An empty reply means a transport failure or an empty body.
            if (string.IsNullOrEmpty(strRawData))
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "WA: Get group detail: Failed when connecting.");
                return RETURNCODE_FAILED_CONNECTION;
            }
            /*********************************************************************
             * Verify response data.
             *********************************************************************/
            XmlDocument xdResponseXML = AR_Json.JS_JsonStrToXmlTree(strRawData);
            // Server error codes are returned as the negative values from WA1_VerifyResponse.
            int r = WA1_VerifyResponse(xdResponseXML);
            if (r < 0)
            {
                return r;
            }
            /*********************************************************************
             * Extract result data.
             *********************************************************************/
            string strResultExtracted = string.Empty;
            try
            {
                // Decoded and decrypted with strTeltefenKey and AR_UserInfo.strDeviceKey. Invalid
                // Base64 or failed decryption ends in RETURNCODE_FAILED_DECRYPTION.
                string strResultBase64 = xdResponseXML.ChildNodes[0].SelectSingleNode(AR_WebApiConnector.RESPONSE_RESULT).InnerText;
                byte[] bResultRawBytes = System.Convert.FromBase64String(strResultBase64);
                byte[] bResultDecryptedBytes = AR_Encryptor.EN_DecryptBytes(
                    bResultRawBytes,
                    AR_Parameter.strTeltefenKey,
                    Module.AR_UserInfo.strDeviceKey);
                strResultExtracted = System.Text.Encoding.UTF8.GetString(bResultDecryptedBytes);

                if (string.IsNullOrEmpty(strResultExtracted))
                {
                    AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "WA: Get group detail: Failed when decrypting.");
                    return RETURNCODE_FAILED_DECRYPTION;
                }
            }
            catch
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "WA: Get group detail: Exceptions when decrypting.");
                return RETURNCODE_FAILED_DECRYPTION;
            }

            string strDataExtracted = string.Empty;
            try
            {
                // The decrypted payload is JSON, converted to a second XML tree.
                XmlDocument xdWebData = AR_Json.JS_JsonStrToXmlTree(strResultExtracted);
                // Both font_id_list and version must be present. A missing version node throws on
                // InnerText and a missing list gives an empty string, and both end as
                // RETURNCODE_FAILED_PARSING.
                strDataExtracted = WA1_ArrangeGroupDetail(xdWebData.ChildNodes[0].SelectSingleNode(RESPONSE_FONTIDLIST), xdWebData.ChildNodes[0].SelectSingleNode(RESPONSE_VERSION).InnerText);
                if (string.IsNullOrEmpty(strDataExtracted))
                {
                    AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "WA: Get group detail: Failed when parsing data.");
                    return RETURNCODE_FAILED_PARSING;
                }
            }
            catch
            {
                // Any exception from the conversion or the version lookup is reported here.
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "WA: Get group detail: Exceptions when parsing data.");
                return RETURNCODE_FAILED_PARSING;
            }

            /*********************************************************************
             * Deploy to global variable.
             *********************************************************************/
            AR_Parameter.strWebApiResult_GD_GroupDetail = strDataExtracted;

            // Reached only after the font id list was stored.
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "WA: Get group detail: Done");
            return RETURNCODE_OK;
        }

        /*********************************************************************
         * AR_WebApiConnector.WA_GetFontList
         * Connect to engine service to get font list and tag list.
         * 
         * @param   strMemberPwNew
         *          New password to be used if there is a need to set a new password.
         * @return  int
         *          Relative integer value of api call result.
         *********************************************************************/
        public static int WA_GetFontList(string strMemberPwNew)
        {
            // Decrypts the reply with the per-device key, then rebuilds two separate lists, fonts
            // and tags, from the same payload. Both are stored only if both parsed.
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "WA: Get font list: Start");

            // Both fields are cleared first, so after a failure neither holds data from an earlier
            // call.
            AR_Parameter.strWebApiResult_FL_FontList = string.Empty;
            AR_Parameter.strWebApiResult_FL_TagList = string.Empty;
            //Skip server action for deployment speed test if f_AppSkipAll is set to true.
            if (AR_Parameter.f_AppSkipAll || AR_Parameter.f_AppUseTestData_GetFontList > 0)
            {
                // Either flag stores both debug XML strings and returns 1.
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "WA: Get font list: Use test data");

                AR_Parameter.strWebApiResult_FL_FontList = UI.Form_Debug.strGetFontList_TestResultXml_FontList;
                AR_Parameter.strWebApiResult_FL_TagList = UI.Form_Debug.strGetFontList_TestResultXmlTagList;

                return RETURNCODE_TESTDATA;
            }

            /*********************************************************************
             * Encrypt the member password.
             *********************************************************************/
            string strCryPw = string.IsNullOrEmpty(strMemberPwNew) ? Module.AR_UserInfo.strMemberPw : strMemberPwNew;

            // Uses the new password when given, otherwise the stored one. It is encrypted with the
            // two AR_Parameter keys and not saved.
            byte[] bCryPassword = AR_Encryptor.EN_EncryptBytes(
                System.Text.Encoding.UTF8.GetBytes(strCryPw),
                AR_Parameter.strTeltefenKey,
                AR_Parameter.strTeltefenKey2);
            /*********************************************************************
             * Complete param string.
             *********************************************************************/
            DateTime Timezone = DateTime.Now;
            // UTC time as 14 digits, year through second.
            string strClientDate = Timezone.ToUniversalTime().ToString("yyyyMMddHHmmss");
            string strMemberId = Module.AR_UserInfo.strMemberId;
            string strMemberPw = Convert.ToBase64String(bCryPassword);
            string strDeviceId = Module.AR_UserInfo.strDeviceId;
            string strDeviceOs = Module.AR_UserInfo.strDeviceOs;
            string strDeviceOsVersion = Module.AR_UserInfo.strDeviceOsVersion;
            string strLanguageCode = Module.AR_UserConfig.strLanguage;
            string strClientApVer = AR_Parameter.strAppVersion;
            string strParam =
            PARAM_CLIENTDATE + "=" + strClientDate + "&" +
            PARAM_MEMBERID + "=" + strMemberId + "&" +
            PARAM_MEMBERPW + "=" + Uri.EscapeDataString(strMemberPw) + "&" +
            PARAM_DEVICEID + "=" + strDeviceId + "&" +
            PARAM_DEVICEOS + "=" + strDeviceOs + "&" +
            PARAM_DEVICEOSVERSION + "=" + strDeviceOsVersion + "&" +
            PARAM_LANGUAGECODE + "=" + strLanguageCode + "&" +
            PARAM_CLIENTAPVER + "=" + strClientApVer;
            /*********************************************************************
             * Call.
             *********************************************************************/
            string strRawData = WA1_WebApiConnectorPost(APIADDR_GETFONTLIST, strParam);
            // An empty reply means a transport failure or an empty body.
            if (string.IsNullOrEmpty(strRawData))
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "WA: Get font list: Failed when connecting.");
                return RETURNCODE_FAILED_CONNECTION;
            }
            /*********************************************************************
             * Verify response data.
             *********************************************************************/
            XmlDocument xdResponseXML = AR_Json.JS_JsonStrToXmlTree(strRawData);
            // Negative codes from the error-code check are returned unchanged.
            int r = WA1_VerifyResponse(xdResponseXML);
            if (r < 0)
            {
                return r;
            }
            /*********************************************************************
             * Extract result data.
             *********************************************************************/
            string strResultExtracted = string.Empty;
            try
            {
                // Decoded from Base64 and decrypted with strTeltefenKey and
                // AR_UserInfo.strDeviceKey. Any exception counts as a decryption failure.
                string strResultBase64 = xdResponseXML.ChildNodes[0].SelectSingleNode(AR_WebApiConnector.RESPONSE_RESULT).InnerText;
                byte[] bResultRawBytes = System.Convert.FromBase64String(strResultBase64);
                byte[] bResultDecryptedBytes = AR_Encryptor.EN_DecryptBytes(
                    bResultRawBytes,
                    AR_Parameter.strTeltefenKey,
                    Module.AR_UserInfo.strDeviceKey);
                strResultExtracted = System.Text.Encoding.UTF8.GetString(bResultDecryptedBytes);

                if (string.IsNullOrEmpty(strResultExtracted))
                {
                    AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "WA: Get font list: Failed when decrypting.");
                    return RETURNCODE_FAILED_DECRYPTION;
                }
            }
            catch
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "WA: Get font list: Exceptions when decrypting.");
                return RETURNCODE_FAILED_DECRYPTION;
            }
            string strDataExtracted = string.Empty;
            string strTagExtracted = string.Empty;

            try
            {
                // The decrypted payload is JSON, converted to a second XML tree that holds both
                // lists.
                XmlDocument xdWebData = AR_Json.JS_JsonStrToXmlTree(strResultExtracted);
                // A missing font_list node gives an empty string and stops the call before the tag
                // list is read.
                strDataExtracted = WA1_ArrangeFontList(xdWebData.ChildNodes[0].SelectSingleNode(RESPONSE_FONTLIST));
                if (string.IsNullOrEmpty(strDataExtracted))
                {
                    AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "WA: Get font list: Failed when parsing data.");
                    return RETURNCODE_FAILED_PARSING;
                }
                // The tag list is required too. If the fonts parsed but tag_list is missing, the
                // method fails and neither field is written.
                strTagExtracted = WA1_ArrangeTagList(xdWebData.ChildNodes[0].SelectSingleNode(RESPONSE_TAGLIST));
                if (string.IsNullOrEmpty(strTagExtracted))
                {
                    AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "WA: Get font list: Failed when parsing data.");
                    return RETURNCODE_FAILED_PARSING;
                }
            }
            catch
            {
                // Any exception during conversion or either arrange step becomes a parsing
                // failure.
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "WA: Get font list: Exceptions when parsing data.");
                return RETURNCODE_FAILED_PARSING;
            }

            /*********************************************************************
             * Deploy to global variable.
             *********************************************************************/
            AR_Parameter.strWebApiResult_FL_FontList = strDataExtracted;
            AR_Parameter.strWebApiResult_FL_TagList = strTagExtracted;

            // Reached only after both list fields were written.
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "WA: Get font list: Done");
            return RETURNCODE_OK;
        }

        /***************************************************************************************
         * AR_WebApiConnector.WA_GetNewsList
         * Connect to engine service to get news list.
         * 
         * @return  int
         *          Relative integer value of api call result.
         ***************************************************************************************/
        public static int WA_GetNewsList()
        {
            // Sends no password, decrypts the reply with the per-device key, and stores the news
            // items as XML with every item marked unread.
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "WA: Get news list: Start");

            // Cleared first, so after any failure the field is empty.
            AR_Parameter.strWebApiResult_NL_NewsList = string.Empty;
            //Skip server action for deployment speed test if f_AppSkipAll is set to true.
            if (AR_Parameter.f_AppSkipAll || AR_Parameter.f_AppUseTestData_GetNewsList > 0)
            {
                // Either flag stores the debug XML and returns 1.
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "WA: Get news list: Use test data");

                AR_Parameter.strWebApiResult_NL_NewsList = UI.Form_Debug.strGetNewsList_TestResultXml_NewsList;

                return RETURNCODE_TESTDATA;
            }

            /*********************************************************************
             * Complete param string.
             *********************************************************************/
            DateTime Timezone = DateTime.Now;
            // UTC time as 14 digits, year through second.
            string strClientDate = Timezone.ToUniversalTime().ToString("yyyyMMddHHmmss");
            string strMemberId = Module.AR_UserInfo.strMemberId;
            string strDeviceId = Module.AR_UserInfo.strDeviceId;
            string strDeviceOsVersion = Module.AR_UserInfo.strDeviceOsVersion;
            string strLanguageCode = Module.AR_UserConfig.strLanguage;
            string strClientApVer = AR_Parameter.strAppVersion;
            // Only member id, device id, OS version, language and app version are sent.
            string strParam =
            PARAM_CLIENTDATE + "=" + strClientDate + "&" +
            PARAM_MEMBERID + "=" + strMemberId + "&" +
            PARAM_DEVICEID + "=" + strDeviceId + "&" +
            PARAM_DEVICEOSVERSION + "=" + strDeviceOsVersion + "&" +
            PARAM_LANGUAGECODE + "=" + strLanguageCode + "&" +
            PARAM_CLIENTAPVER + "=" + strClientApVer;
            /*********************************************************************
             * Call.
             *********************************************************************/
            string strRawData = WA1_WebApiConnectorPost(APIADDR_GETNEWSLIST, strParam);
            // An empty reply means a transport failure or an empty body.
            if (string.IsNullOrEmpty(strRawData))
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "WA: Get news list: Failed when connecting.");
                return RETURNCODE_FAILED_CONNECTION;
            }
            /*********************************************************************
             * Verify response data.
             *********************************************************************/
            XmlDocument xdResponseXML = AR_Json.JS_JsonStrToXmlTree(strRawData);
            // A negative code from the error-code check is returned unchanged.
            int r = WA1_VerifyResponse(xdResponseXML);
            if (r < 0)
            {
                return r;
            }
            /*********************************************************************
             * Extract result data.
             *********************************************************************/
            string strResultExtracted = string.Empty;
            try
            {
                // Decoded and decrypted with strTeltefenKey and AR_UserInfo.strDeviceKey. Any
                // exception is reported as a decryption failure.
                string strResultBase64 = xdResponseXML.ChildNodes[0].SelectSingleNode(AR_WebApiConnector.RESPONSE_RESULT).InnerText;
                byte[] bResultRawBytes = System.Convert.FromBase64String(strResultBase64);
                byte[] bResultDecryptedBytes = AR_Encryptor.EN_DecryptBytes(
                    bResultRawBytes,
                    AR_Parameter.strTeltefenKey,
                    Module.AR_UserInfo.strDeviceKey);
                strResultExtracted = System.Text.Encoding.UTF8.GetString(bResultDecryptedBytes);

                if (string.IsNullOrEmpty(strResultExtracted))
                {
                    AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "WA: Get news list: Failed when decrypting");
                    return RETURNCODE_FAILED_DECRYPTION;
                }
            }
            catch
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "WA: Get news list: Exceptions when decrypting.");
                return RETURNCODE_FAILED_DECRYPTION;
            }
            string strDataExtracted = string.Empty;

            try
            {
                // The decrypted payload is JSON, converted to a second XML tree.
                XmlDocument xdWebData = AR_Json.JS_JsonStrToXmlTree(strResultExtracted);
                // A missing news_list node gives an empty string and so a parsing failure. An
                // empty news_list still yields a root element and succeeds.
                strDataExtracted = WA1_ArrangeNewsList(xdWebData.ChildNodes[0].SelectSingleNode(RESPONSE_NEWSLIST));
                if (string.IsNullOrEmpty(strDataExtracted))
                {
                    AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "WA: Get news list: Failed when parsing data.");
                    return RETURNCODE_FAILED_PARSING;
                }
            }
            catch
            {
                // Exceptions from conversion or arranging are reported as parsing failures.
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "WA: Get news list: Exceptions when parsing data.");
                return RETURNCODE_FAILED_PARSING;
            }
            /*********************************************************************
             * Deploy to global variable.
             *********************************************************************/
            AR_Parameter.strWebApiResult_NL_NewsList = strDataExtracted;

            // Reached only after the rebuilt news list was stored.
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "WA: Get news list: Done");
            return RETURNCODE_OK;
        }

        /***************************************************************************************
         * AR_WebApiConnector.WA_SearchCodePoint
         * Connect to engine service to search code point.
         * 
         * @param   strCodePoint
         *          Code point.
         * @return  int
         *          Relative integer value of api call result.
         ***************************************************************************************/
        public static int WA_SearchCodePoint(string strCodePoint)
        {
            // Converts the caller's hexadecimal code point to decimal, asks the server which fonts
            // contain it, and stores the matching font ids as one comma-separated string.
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "WA: Search code point: Start");

            // Cleared first, so after any failure the field is empty.
            AR_Parameter.strWebApiResult_SR_SearchCodePoint = string.Empty;
            //Skip server action for deployment speed test if f_AppSkipAll is set to true.
            if (AR_Parameter.f_AppSkipAll || AR_Parameter.f_AppUseTestData_SearchCodePoint > 0)
            {
                // Either flag stores the debug value and returns 1.
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "WA: Search code point: Use test data");

                AR_Parameter.strWebApiResult_SR_SearchCodePoint = UI.Form_Debug.strSearchCodePoint_TestResultCSV_SearchResult;

                return RETURNCODE_TESTDATA;
            }

            // The empty check comes after the test-data branch, so in test mode an empty code
            // point still returns test data.
            if (string.IsNullOrEmpty(strCodePoint))
            {
                return RETURNCODE_FAILED_DATA_ERROR;
            }

            /*********************************************************************
             * Complete param string.
             *********************************************************************/
            DateTime Timezone = DateTime.Now;
            // UTC time as 14 digits, year through second.
            string strClientDate = Timezone.ToUniversalTime().ToString("yyyyMMddHHmmss");
            string strMemberId = Module.AR_UserInfo.strMemberId;
            string strDeviceId = Module.AR_UserInfo.strDeviceId;
            string strDeviceOsVersion = Module.AR_UserInfo.strDeviceOsVersion;
            string strLanguageCode = Module.AR_UserConfig.strLanguage;
            string strClientApVer = AR_Parameter.strAppVersion;
            // The input is parsed as hexadecimal and sent in decimal: "4E00" gives 19968 and "41"
            // gives 65. Text that is not valid hexadecimal makes Convert.ToInt32 throw
            // FormatException, which no try in this method catches. An eight-digit value with the
            // top bit set, such as "FFFFFFFF", is read as negative, here -1.
            int iCodePoint = Convert.ToInt32(strCodePoint, 16);
            string strInputCodePoint = iCodePoint.ToString();

            string strParam =
            PARAM_CLIENTDATE + "=" + strClientDate + "&" +
            PARAM_MEMBERID + "=" + strMemberId + "&" +
            PARAM_DEVICEID + "=" + strDeviceId + "&" +
            PARAM_CODEPOINT + "=" + strInputCodePoint + "&" +
            PARAM_DEVICEOSVERSION + "=" + strDeviceOsVersion + "&" +
            PARAM_LANGUAGECODE + "=" + strLanguageCode + "&" +
            PARAM_CLIENTAPVER + "=" + strClientApVer;
            /*********************************************************************
             * Call.
             *********************************************************************/
            string strRawData = WA1_WebApiConnectorPost(APIADDR_SEARCHCODEPOINT, strParam);
            // An empty reply means a transport failure or an empty body.
            if (string.IsNullOrEmpty(strRawData))
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "WA: Search code point: Failed when connecting.");
                return RETURNCODE_FAILED_CONNECTION;
            }
            /*********************************************************************
             * Verify response data.
             *********************************************************************/
            XmlDocument xdResponseXML = AR_Json.JS_JsonStrToXmlTree(strRawData);
            // Server error codes come back as negative values and are returned unchanged.
            int r = WA1_VerifyResponse(xdResponseXML);
            if (r < 0)
            {
                return r;
            }
            /*********************************************************************
             * Extract result data.
             *********************************************************************/
            string strResultExtracted = string.Empty;
            try
            {
                // Decoded and decrypted with strTeltefenKey and AR_UserInfo.strDeviceKey. Any
                // exception counts as a decryption failure.
                string strResultBase64 = xdResponseXML.ChildNodes[0].SelectSingleNode(AR_WebApiConnector.RESPONSE_RESULT).InnerText;
                byte[] bResultRawBytes = System.Convert.FromBase64String(strResultBase64);
                byte[] bResultDecryptedBytes = AR_Encryptor.EN_DecryptBytes(
                    bResultRawBytes,
                    AR_Parameter.strTeltefenKey,
                    Module.AR_UserInfo.strDeviceKey);
                strResultExtracted = System.Text.Encoding.UTF8.GetString(bResultDecryptedBytes);

                if (string.IsNullOrEmpty(strResultExtracted))
                {
                    AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "WA: Search code point: Failed when decrypting.");
                    return RETURNCODE_FAILED_DECRYPTION;
                }
            }
            catch
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "WA: Search code point: Exceptions when decrypting.");
                return RETURNCODE_FAILED_DECRYPTION;
            }

            string strDataExtracted = string.Empty;

            try
            {
                // The decrypted payload is JSON, converted to a second XML tree.
                XmlDocument xdWebData = AR_Json.JS_JsonStrToXmlTree(strResultExtracted);
                // The font ids come back as one comma-separated string, not XML. See
                // WA1_ArrangeSearchCodePointResult for how an empty list is handled.
                strDataExtracted = WA1_ArrangeSearchCodePointResult(xdWebData.ChildNodes[0].SelectSingleNode(RESPONSE_FONTIDLIST));
                if (string.IsNullOrEmpty(strDataExtracted))
                {
                    AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "WA: Search code point: Failed when parsing data.");
                    return RETURNCODE_FAILED_PARSING;
                }
            }
            catch
            {
                // Exceptions from conversion or joining are reported as parsing failures.
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "WA: Search code point: Exceptions when parsing data.");
                return RETURNCODE_FAILED_PARSING;
            }
            /*********************************************************************
             * Deploy to global variable.
             *********************************************************************/
            AR_Parameter.strWebApiResult_SR_SearchCodePoint = strDataExtracted;

            // Reached only after the joined font id string was stored.
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "WA: Search code point: Done");
            return RETURNCODE_OK;
        }

        /***************************************************************************************
         * AR_WebApiConnector.WA1_WebApiConnectorPost
         * Sub 1:
         * private
         * Connect to engine service.
         * 
         * @param   strApiName
         *          API name to be accessed.
         * @param   strParam
         *          Parameter to be passed.
         * @return  string
         *          Data returned, string.Empty if failed.
         ***************************************************************************************/
        private static string WA1_WebApiConnectorPost(string strApiName, string strParam)
        {
            // With APIADDR_GETFONTLIST this gives strWebApiDomainN followed by "/api/font/list". A
            // domain value that already ends in a slash produces a double slash.
            String strUri = AR_Path.strWebApiDomainN + "/" + strApiName;
            /*********************************************************************
             * Initialize.
             *********************************************************************/
            byte[] data = System.Text.Encoding.UTF8.GetBytes(strParam);

            // The body is the UTF-8 bytes of the parameter string. ContentLength comes from the
            // byte count, not the character count, so a value holding one three-byte character
            // adds three.
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(strUri);
            request.Method = "POST";
            // 10000 milliseconds, 10 seconds. It applies to both GetRequestStream and GetResponse,
            // and a timeout throws into the matching catch, which returns an empty string.
            request.Timeout = 10000;
            request.ContentLength = data.Length;
            // Matches the name=value&name=value layout that every WA_ method builds.
            request.ContentType = "application/x-www-form-urlencoded";
            request.UserAgent = ".NET Framework Client";
            // This header is sent on each request, by both the POST and the GET helper.
            request.Headers.Add("Client-Key", "teltefen");

            try
            {
                // Sending and receiving have separate catches with different log messages, and
                // both return string.Empty, which callers turn into RETURNCODE_FAILED_CONNECTION.
                using (Stream requestStream = request.GetRequestStream())
                {
                    requestStream.Write(data, 0, data.Length);
                    requestStream.Close();
                }
            }
            catch (Exception err)
            {
                // Logged as a warning one indent deeper than the calling method's messages.
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.WARNI, AR_Logger.intSpaceLib + 1, "WA: Network connection failed when sending request. " + err.Message);
                return string.Empty;
            }
            /*********************************************************************
             * Get response.
             *********************************************************************/
            try
            {
                string strResponse = string.Empty;
                // GetResponse throws WebException for HTTP error statuses as well as for network
                // errors, so only a successful status reaches ReadToEnd.
                using (WebResponse response = request.GetResponse())
                {
                    using (Stream responseStream = response.GetResponseStream())
                    {
                        // StreamReader reads UTF-8 unless the body begins with a byte order mark
                        // for another encoding.
                        using (StreamReader reader = new StreamReader(responseStream))
                        {
                            strResponse = reader.ReadToEnd();
                            reader.Close();
                        }
                        responseStream.Close();
                    }
                    response.Close();
                }
                // A successful exchange with an empty body also returns an empty string, which
                // callers cannot tell apart from a failure.
                return strResponse;
            }

            catch (Exception err)
            {
                // Logged as a warning, after which the caller sees an empty string.
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.WARNI, AR_Logger.intSpaceLib + 1, "WA: Network connection failed when getting response. " + err.Message);
                return string.Empty;
            }
        }

        /***************************************************************************************
         * AR_WebApiConnector.WA1_VerifyResponse
         * Sub 1:
         * private
         * Analyze response data and verify.
         * 
         * @param   xdResponseXml
         *          Xml document of web api response data.
         * @return  int
         *          RETURNCODE_OK if accepted, negative values indicating different fail reason.
         *          See AR_WebApiConnector::RETURNCODE_*.
         ***************************************************************************************/
        private static int WA1_VerifyResponse(System.Xml.XmlDocument xdResponseXML)
        {
            // A null document, or one with no child nodes, means the JSON conversion produced
            // nothing usable. This check runs before any node access.
            if (xdResponseXML == null || xdResponseXML.ChildNodes.Count == 0)
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib + 1, "WA: Verify response: Failed when parsing Json to Xml");
                return RETURNCODE_FAILED_JSONTOXML;
            }
            /*********************************************************************
             * Extract error data.
             *********************************************************************/
            string strErrorCode = string.Empty;
            string strErrorMsg = string.Empty;
            try
            {
                // Both nodes are required even in a successful reply. If either is missing,
                // SelectSingleNode returns null and InnerText throws.
                strErrorCode = xdResponseXML.ChildNodes[0].SelectSingleNode(AR_WebApiConnector.RESPONSE_ERRORCODE).InnerText;
                strErrorMsg = xdResponseXML.ChildNodes[0].SelectSingleNode(AR_WebApiConnector.RESPONSE_ERRORMSG).InnerText;
            }
            catch
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib + 1, "WA: Verify response: Failed when retrieving error code and error message.");
                return RETURNCODE_FAILED_GETERRORMSG;
            }
            /*********************************************************************
             * Error message processing.
             *********************************************************************/
            if (ERRORCODE_ACCEPTED.Equals(strErrorCode))
            {
                // Only when the reply is accepted is the UTC date of this contact recorded, as
                // eight digits, in AR_UserInfo.strLastConnectionDate. Failed replies leave it
                // unchanged.
                DateTime Timezone = DateTime.Now;
                Module.AR_UserInfo.strLastConnectionDate = (Timezone).ToUniversalTime().ToString("yyyyMMdd");
            }
            else
            {
                // The server's message and code are logged before mapping, with the code in
                // parentheses after the message.
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib + 1, "WA: Verify response: Failed, " + strErrorMsg + "(" + strErrorCode + ")");

                // Server codes are folded into client return codes. For example, "66" returns
                // RETURNCODE_FAILED_DEVICE_OCCUPIED (-363), "126" returns
                // RETURNCODE_FAILED_DEVICE_LOGOUT (-64), and an unlisted code such as "99" falls
                // through to RETURNCODE_FAILED (-1).
                if (ERRORCODE_0_DB_CONNECTION.Equals(strErrorCode)
                    || ERRORCODE_1_DB_QUERY.Equals(strErrorCode)
                    || ERRORCODE_1_DB_RESULT.Equals(strErrorCode)
                    || ERRORCODE_2_DB_QUERY.Equals(strErrorCode)
                    || ERRORCODE_2_DB_RESULT.Equals(strErrorCode)
                    )
                {
                    return RETURNCODE_FAILED_DB_CONNECTION;
                }
                else if (ERRORCODE_0_INPUT_EMPTY.Equals(strErrorCode)
                    || ERRORCODE_1_DB_NULL.Equals(strErrorCode)
                    || ERRORCODE_B_INPUT_ERROR.Equals(strErrorCode)
                    || ERRORCODE_2_DB_NULL.Equals(strErrorCode)
                    || ERRORCODE_C_ENCRYPT_FAILED.Equals(strErrorCode)
                    || ERRORCODE_C_GETDATA_FAILED.Equals(strErrorCode)
                    )
                {
                    return RETURNCODE_FAILED_DATA_ERROR;
                }
                else if (ERRORCODE_0_TIME_SYNC.Equals(strErrorCode))
                {
                    return RETURNCODE_FAILED_TIME_SYNC;
                }
                else if (ERRORCODE_B_WRONG_ID_PW.Equals(strErrorCode) || ERRORCODE_WRONG_ID_PW_NEW.Equals(strErrorCode)
                    || ERRORCODE_WRONG_ID.Equals(strErrorCode)
                    || ERRORCODE_C_DEVICE_NOTFOUND.Equals(strErrorCode)
                    )
                {
                    return RETURNCODE_FAILED_MEMBER_AUTHENTICATE;
                }
                else if (ERRORCODE_C_DEVICE_DISABLED.Equals(strErrorCode))
                {
                    return RETURNCODE_FAILED_DEVICE_DISABLED;
                }
                else if (ERRORCODE_C_DEVICE_OCCUPIED.Equals(strErrorCode))
                {
                    return RETURNCODE_FAILED_DEVICE_OCCUPIED;
                }
                else if (ERRORCODE_REJECTED_BY_SERVER.Equals(strErrorCode))
                {
                    return RETURNCODE_FAILED_DEVICE_LOGOUT;
                }
                else if (ERRORCODE_C_AUTH_REJECTED.Equals(strErrorCode))
                {
                    return RETURNCODE_FAILED_AUTH_REJECTED;
                }
                else if (ERRORCODE_C_AUTH_FAILED.Equals(strErrorCode) || ERRORCODE_C_AUTH_NOTFOUND.Equals(strErrorCode))
                {
                    return RETURNCODE_FAILED_AUTH_FAILED;
                }
                else
                {
                    return RETURNCODE_FAILED;
                }
            }
            // Reached only for code "0"; every other code has already returned above.
            return RETURNCODE_OK;
        }

        /***************************************************************************************
         * AR_WebApiConnector.WA1_WebApiConnectorGet
         * Sub 1:
         * private
         * Connect to engine service.
         * 
         * @param   strApiName
         *          API name to be accessed.
         * @param   strParam
         *          Parameter to be passed.
         * @return  string
         *          Data returned, or an error text beginning with "ERROR: " if failed.
         ***************************************************************************************/
        private static string WA1_WebApiConnectorGet(string strApiName, string strParam)
        {
            // Parameters go in the query string after '?', exactly as the caller passed them.
            string strUri = AR_Path.strWebApiDomainN + "/" + strApiName + "?" + strParam;

            // No Timeout is set, so the HttpWebRequest default of 100 seconds applies, compared
            // with 10 seconds in the POST helper.
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(strUri);
            request.Method = "GET";
            // Sends the same header as the POST helper.
            request.Headers.Add("Client-Key", "teltefen");

            string strResponse = string.Empty;

            try
            {
                using (WebResponse response = request.GetResponse())
                {
                    using (Stream responseStream = response.GetResponseStream())
                    {
                        using (StreamReader reader = new StreamReader(responseStream))
                        {
                            strResponse = reader.ReadToEnd();
                            reader.Close();
                        }
                        responseStream.Close();
                    }
                    response.Close();
                }
            }
            catch (Exception err)
            {
                // Failures are reported in the returned text, prefixed with "ERROR: ", rather than
                // as an empty string. A caller has to test for that prefix instead of for an empty
                // result.
                strResponse = "ERROR: " + err.Message;
            }
            return strResponse;
        }
        /***************************************************************************************
         * AR_WebApiConnector.WA1_ArrangeGroupList
         * Sub 2:
         * private
         * Arrange group list and store.
         * 
         * @param   xnDataRoot
         *          Target root to be stored.
         * @return  string
         *          Arranged xml string, string.Empty if there is no data root.
         ***************************************************************************************/
        static string WA1_ArrangeGroupList(XmlNode xnDataRoot)
        {
            // A missing list node gives string.Empty, which the caller treats as a parsing
            // failure. A list node with no entries still yields a root element string.
            if (xnDataRoot == null)
            {
                return string.Empty;
            }
            XmlDocument doc = new XmlDocument();

            // The output uses the Module.AR_GroupList element and attribute names, while the input
            // is read through its RAWGROUPLIST node names.
            XmlElement grouplist = doc.CreateElement(Module.AR_GroupList.GROUPLIST_NODE_GROUPLIST);
            doc.AppendChild(grouplist);

            // Each raw entry becomes one group element carrying nine attributes.
            for (int i = 0; i < xnDataRoot.ChildNodes.Count; i++)
            {
                string strData = string.Empty;
                XmlElement group = doc.CreateElement(Module.AR_GroupList.GROUPLIST_NODE_GROUP);

                // Every field uses the same pattern. A missing child makes SelectSingleNode return
                // null and InnerText throw; the catch resets strData to empty, and the finally
                // writes the attribute either way. The reset matters because strData is reused:
                // without it, the previous field's value would be written.
                try
                {
                    strData = xnDataRoot.ChildNodes[i].SelectSingleNode(Module.AR_GroupList.RAWGROUPLIST_NODE_GROUPID).InnerText;
                }
                catch
                {
                    strData = string.Empty;
                }
                finally
                {
                    group.SetAttribute(Module.AR_GroupList.GROUPLIST_ATTR_GROUP_GROUPID, strData);
                }
                try
                {
                    strData = xnDataRoot.ChildNodes[i].SelectSingleNode(Module.AR_GroupList.RAWGROUPLIST_NODE_SEQUENCE).InnerText;
                }
                catch
                {
                    strData = string.Empty;
                }
                finally
                {
                    group.SetAttribute(Module.AR_GroupList.GROUPLIST_ATTR_GROUP_SEQUENCE, strData);
                }
                try
                {
                    strData = xnDataRoot.ChildNodes[i].SelectSingleNode(Module.AR_GroupList.RAWGROUPLIST_NODE_NAMEENG).InnerText;
                }
                catch
                {
                    strData = string.Empty;
                }
                finally
                {
                    group.SetAttribute(Module.AR_GroupList.GROUPLIST_ATTR_GROUP_NAMEENG, strData);
                }
                try
                {
                    strData = xnDataRoot.ChildNodes[i].SelectSingleNode(Module.AR_GroupList.RAWGROUPLIST_NODE_NAMECHT).InnerText;
                }
                catch
                {
                    strData = string.Empty;
                }
                finally
                {
                    group.SetAttribute(Module.AR_GroupList.GROUPLIST_ATTR_GROUP_NAMECHT, strData);
                }
                try
                {
                    strData = xnDataRoot.ChildNodes[i].SelectSingleNode(Module.AR_GroupList.RAWGROUPLIST_NODE_NAMECHS).InnerText;
                }
                catch
                {
                    strData = string.Empty;
                }
                finally
                {
                    group.SetAttribute(Module.AR_GroupList.GROUPLIST_ATTR_GROUP_NAMECHS, strData);
                }
                try
                {
                    strData = xnDataRoot.ChildNodes[i].SelectSingleNode(Module.AR_GroupList.RAWGROUPLIST_NODE_NAMEJPN).InnerText;
                }
                catch
                {
                    strData = string.Empty;
                }
                finally
                {
                    group.SetAttribute(Module.AR_GroupList.GROUPLIST_ATTR_GROUP_NAMEJPN, strData);
                }
                try
                {
                    strData = xnDataRoot.ChildNodes[i].SelectSingleNode(Module.AR_GroupList.RAWGROUPLIST_NODE_GROUPVERSION).InnerText;
                }
                catch
                {
                    strData = string.Empty;
                }
                finally
                {
                    group.SetAttribute(Module.AR_GroupList.GROUPLIST_ATTR_GROUP_VERSION, strData);
                }
                try
                {
                    strData = xnDataRoot.ChildNodes[i].SelectSingleNode(Module.AR_GroupList.RAWGROUPLIST_NODE_VISIBLE).InnerText;
                }
                catch
                {
                    strData = string.Empty;
                }
                finally
                {
                    group.SetAttribute(Module.AR_GroupList.GROUPLIST_ATTR_GROUP_VISIBLE, strData);
                }
                try
                {
                    strData = xnDataRoot.ChildNodes[i].SelectSingleNode(Module.AR_GroupList.RAWGROUPLIST_NODE_SELECTABLE).InnerText;
                }
                catch
                {
                    strData = string.Empty;
                }
                finally
                {
                    group.SetAttribute(Module.AR_GroupList.GROUPLIST_ATTR_GROUP_SELECTABLE, strData);
                }

                // Insertion sort. The new group goes before the first existing group for which
                // MA_CompareSequence(new, existing) returns zero or less, otherwise at the end. If
                // (new, A) compares positive and (new, B) compares zero, the new group lands
                // between A and B, so among equal sequences the later entry comes first.
                int index = -1;
                for (int j = 0; j < grouplist.ChildNodes.Count; j++)
                {
                    // This relies on every group already having a sequence attribute, which the
                    // finally above always sets, even to an empty string.
                    if (AR_Math.MA_CompareSequence(group.Attributes[Module.AR_GroupList.GROUPLIST_ATTR_GROUP_SEQUENCE].Value, grouplist.ChildNodes[j].Attributes[Module.AR_GroupList.GROUPLIST_ATTR_GROUP_SEQUENCE].Value) <= 0)
                    {
                        index = j;
                        break;
                    }
                }
                if (index >= 0)
                {
                    grouplist.InsertBefore(group, grouplist.ChildNodes[index]);
                }
                else
                {
                    grouplist.AppendChild(group);
                }
            }
            // The root element's markup is returned as a string; the temporary XmlDocument is then
            // discarded.
            return grouplist.OuterXml;
        }
        /***************************************************************************************
         * AR_WebApiConnector.WA1_ArrangeGroupDetail
         * Sub 3:
         * private
         * Arrange group detail and store.
         * 
         * @param   xnDataRoot
         *          Target root to be stored.
         * @param   strGroupVersion
         *          Group version.
         * @return  string
         *          Arranged xml string, string.Empty if there is no data root.
         ***************************************************************************************/
        static string WA1_ArrangeGroupDetail(XmlNode xnDataRoot, string strGroupVersion)
        {
            // A missing list node gives string.Empty and so a parsing failure in the caller. An
            // empty list still yields the root with its version attribute.
            if (xnDataRoot == null)
            {
                return string.Empty;
            }
            XmlDocument doc = new XmlDocument();

            // The root carries the group version as an attribute and holds one child element per
            // font id, in server order.
            XmlElement grouplist = doc.CreateElement(Module.AR_GroupList.GROUPFONTLIST_NODE_FONTIDLIST);
            doc.AppendChild(grouplist);

            grouplist.SetAttribute(Module.AR_GroupList.GROUPFONTLIST_ATTR_GROUPVERSION, strGroupVersion);

            for (int i = 0; i < xnDataRoot.ChildNodes.Count; i++)
            {
                string strData = string.Empty;
                // Each child holds one font id as its text. A missing id gives an empty element
                // rather than skipping the entry, so the child count always equals the input
                // count.
                XmlElement group = doc.CreateElement(Module.AR_GroupList.GROUPFONTLIST_NODE_FONTID);

                try
                {
                    strData = xnDataRoot.ChildNodes[i].SelectSingleNode(Module.AR_GroupList.RAWGROUPFONTLIST_NODE_FONTID).InnerText;
                }
                catch
                {
                    strData = string.Empty;
                }
                finally
                {
                    group.InnerText = strData;
                }
                grouplist.AppendChild(group);
            }
            // Returned as the root element's markup.
            return grouplist.OuterXml;
        }
        /***************************************************************************************
         * AR_WebApiConnector.WA1_ArrangeNewsList
         * Sub 4:
         * private
         * Arrange news list and store.
         * 
         * @param   xnDataRoot
         *          Target root to be stored.
         * @return  string
         *          Arranged xml string, string.Empty if there is no data root.
         ***************************************************************************************/
        static string WA1_ArrangeNewsList(XmlNode xnDataRoot)
        {
            // A missing list node gives string.Empty, which the caller reports as a parsing
            // failure.
            if (xnDataRoot == null)
            {
                return string.Empty;
            }
            XmlDocument doc = new XmlDocument();

            // The output uses Module.AR_NewsList names, while the input is read through its
            // RAWNEWSLIST names.
            XmlElement newslist = doc.CreateElement(Module.AR_NewsList.NEWSLIST_NODE_NEWSLIST);
            doc.AppendChild(newslist);

            // Each raw entry becomes one news element with four attributes and six child elements,
            // the last one being the hyperlink list.
            for (int i = 0; i < xnDataRoot.ChildNodes.Count; i++)
            {
                string strData = string.Empty;
                XmlElement news = doc.CreateElement(Module.AR_NewsList.NEWSLIST_NODE_NEWS);

                // Id, language and level become attributes. A missing field gives an empty value
                // because the catch resets strData and the finally always writes.
                try
                {
                    strData = xnDataRoot.ChildNodes[i].SelectSingleNode(Module.AR_NewsList.RAWNEWSLIST_NODE_NEWSLIST_ITEM_NEWSID).InnerText;
                }
                catch
                {
                    strData = string.Empty;
                }
                finally
                {
                    news.SetAttribute(Module.AR_NewsList.NEWSLIST_ATTR_NEWS_NEWSID, strData);
                }

                try
                {
                    strData = xnDataRoot.ChildNodes[i].SelectSingleNode(Module.AR_NewsList.RAWNEWSLIST_NODE_NEWSLIST_ITEM_LANGUAGE).InnerText;
                }
                catch
                {
                    strData = string.Empty;
                }
                finally
                {
                    news.SetAttribute(Module.AR_NewsList.NEWSLIST_ATTR_NEWS_LANGUAGE, strData);
                }

                try
                {
                    strData = xnDataRoot.ChildNodes[i].SelectSingleNode(Module.AR_NewsList.RAWNEWSLIST_NODE_NEWSLIST_ITEM_LEVEL).InnerText;
                }
                catch
                {
                    strData = string.Empty;
                }
                finally
                {
                    news.SetAttribute(Module.AR_NewsList.NEWSLIST_ATTR_NEWS_LEVEL, strData);
                }

                // Every news item is stored as unread, whatever the server reply contains.
                news.SetAttribute(Module.AR_NewsList.NEWSLIST_ATTR_NEWS_UNREAD, Module.AR_NewsList.NEWSLIST_DATA_NEWS_UNREAD_YES);

                XmlElement node;

                // Dates, title and content become child elements in this fixed order: start date,
                // end date, news date, title, content. Each is written even when the raw field is
                // missing.
                try
                {
                    strData = xnDataRoot.ChildNodes[i].SelectSingleNode(Module.AR_NewsList.RAWNEWSLIST_NODE_NEWSLIST_ITEM_STARTDATE).InnerText;
                }
                catch
                {
                    strData = string.Empty;
                }
                finally
                {
                    node = doc.CreateElement(Module.AR_NewsList.NEWSLIST_NODE_NEWS_STARTDATE);
                    node.InnerText = strData;
                    news.AppendChild(node);
                }

                try
                {
                    strData = xnDataRoot.ChildNodes[i].SelectSingleNode(Module.AR_NewsList.RAWNEWSLIST_NODE_NEWSLIST_ITEM_ENDDATE).InnerText;
                }
                catch
                {
                    strData = string.Empty;
                }
                finally
                {
                    node = doc.CreateElement(Module.AR_NewsList.NEWSLIST_NODE_NEWS_ENDDATE);
                    node.InnerText = strData;
                    news.AppendChild(node);
                }

                try
                {
                    strData = xnDataRoot.ChildNodes[i].SelectSingleNode(Module.AR_NewsList.RAWNEWSLIST_NODE_NEWSLIST_ITEM_NEWSDATE).InnerText;
                }
                catch
                {
                    strData = string.Empty;
                }
                finally
                {
                    node = doc.CreateElement(Module.AR_NewsList.NEWSLIST_NODE_NEWS_NEWSDATE);
                    node.InnerText = strData;
                    news.AppendChild(node);
                }

                try
                {
                    strData = xnDataRoot.ChildNodes[i].SelectSingleNode(Module.AR_NewsList.RAWNEWSLIST_NODE_NEWSLIST_ITEM_TITLE).InnerText;
                }
                catch
                {
                    strData = string.Empty;
                }
                finally
                {
                    node = doc.CreateElement(Module.AR_NewsList.NEWSLIST_NODE_NEWS_TITLE);
                    node.InnerText = strData;
                    news.AppendChild(node);
                }

                try
                {
                    strData = xnDataRoot.ChildNodes[i].SelectSingleNode(Module.AR_NewsList.RAWNEWSLIST_NODE_NEWSLIST_ITEM_CONTENT).InnerText;
                }
                catch
                {
                    strData = string.Empty;
                }
                finally
                {
                    node = doc.CreateElement(Module.AR_NewsList.NEWSLIST_NODE_NEWS_CONTENT);
                    node.InnerText = strData;
                    news.AppendChild(node);
                }

                // The hyperlink list element is added even when there are no links, so it is
                // always present on each item.
                XmlElement hyperlinklist = doc.CreateElement(Module.AR_NewsList.NEWSLIST_NODE_NEWS_HYPERLINKLIST);
                news.AppendChild(hyperlinklist);

                XmlElement hyperlink;

                // A news item without a links list gets no links.
                XmlNode xnLinksList = xnDataRoot.ChildNodes[i].SelectSingleNode(Module.AR_NewsList.RAWNEWSLIST_NODE_NEWSLIST_ITEM_LINKSLIST);
                for (int j = 0; (xnLinksList != null) && (j < xnLinksList.ChildNodes.Count); j++)
                {
                    // Each link element takes the name as its text and the address as an
                    // attribute.
                    hyperlink = doc.CreateElement(Module.AR_NewsList.NEWSLIST_NODE_NEWS_HYPERLINKLIST_LINK);

                    try
                    {
                        // The links list is looked up again from the item for each field. A link
                        // missing its name or address gets an empty value instead of being
                        // dropped.
                        strData = xnDataRoot.ChildNodes[i].SelectSingleNode(Module.AR_NewsList.RAWNEWSLIST_NODE_NEWSLIST_ITEM_LINKSLIST).ChildNodes[j].SelectSingleNode(Module.AR_NewsList.RAWNEWSLIST_NODE_NEWSLIST_ITEM_LINKSLIST_ITEM_NAME).InnerText;
                    }
                    catch
                    {
                        strData = string.Empty;
                    }
                    finally
                    {
                        hyperlink.InnerText = strData;
                    }


                    try
                    {
                        strData = xnDataRoot.ChildNodes[i].SelectSingleNode(Module.AR_NewsList.RAWNEWSLIST_NODE_NEWSLIST_ITEM_LINKSLIST).ChildNodes[j].SelectSingleNode(Module.AR_NewsList.RAWNEWSLIST_NODE_NEWSLIST_ITEM_LINKSLIST_ITEM_LINK).InnerText;
                    }
                    catch
                    {
                        strData = string.Empty;
                    }
                    finally
                    {
                        hyperlink.SetAttribute(Module.AR_NewsList.NEWSLIST_ATTR_NEWS_HYPERLINKLIST_LINK_ADDRESS, strData);
                    }

                    // Links keep the server's order.
                    hyperlinklist.AppendChild(hyperlink);
                }

                newslist.AppendChild(news);
            }

            // The list root gets version "0" and an overall unread flag of NO. These are fixed
            // values, not taken from the reply, while each item was marked unread YES above.
            newslist.SetAttribute(Module.AR_NewsList.NEWSLIST_ATTR_VERSION, "0");
            newslist.SetAttribute(Module.AR_NewsList.NEWSLIST_ATTR_UNREAD, Module.AR_NewsList.NEWSLIST_DATA_NEWS_UNREAD_NO);

            // Returned as the root element's markup.
            return newslist.OuterXml;
        }

        /***************************************************************************************
         * AR_WebApiConnector.WA1_ArrangeFontList
         * Sub 5:
         * private
         * Arrange font list and store.
         * 
         * @param   xnDataRoot
         *          Target root to be stored.
         * @return  string
         *          Arranged xml string, string.Empty if there is no data root.
         ***************************************************************************************/
        static string WA1_ArrangeFontList(XmlNode xnDataRoot)
        {
            // A missing list node gives string.Empty, which stops WA_GetFontList before the tag
            // list is read.
            if (xnDataRoot == null)
            {
                return string.Empty;
            }
            XmlDocument doc = new XmlDocument();

            // The output uses Module.AR_FontList names, while the input is read through its
            // RAWFONTLIST names.
            XmlElement fontlist = doc.CreateElement(Module.AR_FontList.FONTLIST_NODE_FONTLIST);
            doc.AppendChild(fontlist);

            // Each raw entry becomes one font info element with three attributes and ten child
            // elements, all present even when the raw fields are missing.
            for (int i = 0; i < xnDataRoot.ChildNodes.Count; i++)
            {
                string strData = string.Empty;
                XmlElement fontinfo = doc.CreateElement(Module.AR_FontList.FONTLIST_NODE_FONTINFO);

                // Font id, serial and visible become attributes. Each missing value becomes empty
                // through the catch and is written by the finally.
                try
                {
                    strData = xnDataRoot.ChildNodes[i].SelectSingleNode(Module.AR_FontList.RAWFONTLIST_NODE_FONTID).InnerText;
                }
                catch
                {
                    strData = string.Empty;
                }
                finally
                {
                    fontinfo.SetAttribute(Module.AR_FontList.FONTLIST_ATTR_FONTID, strData);
                }

                try
                {
                    strData = xnDataRoot.ChildNodes[i].SelectSingleNode(Module.AR_FontList.RAWFONTLIST_NODE_SERIAL).InnerText;
                }
                catch
                {
                    strData = string.Empty;
                }
                finally
                {
                    fontinfo.SetAttribute(Module.AR_FontList.FONTLIST_ATTR_SERIAL, strData);
                }

                try
                {
                    strData = xnDataRoot.ChildNodes[i].SelectSingleNode(Module.AR_FontList.RAWFONTLIST_NODE_VISIBLE).InnerText;
                }
                catch
                {
                    strData = string.Empty;
                }
                finally
                {
                    fontinfo.SetAttribute(Module.AR_FontList.FONTLIST_ATTR_VISIBLE, strData);
                }

                XmlElement element;

                // The remaining fields become child elements in a fixed order, starting with the
                // font name.
                try
                {
                    strData = xnDataRoot.ChildNodes[i].SelectSingleNode(Module.AR_FontList.RAWFONTLIST_NODE_FONTNAME).InnerText;
                }
                catch
                {
                    strData = string.Empty;
                }
                finally
                {
                    element = doc.CreateElement(Module.AR_FontList.FONTLIST_NODE_FONTNAME);
                    element.InnerText = strData;
                    fontinfo.AppendChild(element);
                }

                // The raw search name is stored under the NICKNAME element name.
                try
                {
                    strData = xnDataRoot.ChildNodes[i].SelectSingleNode(Module.AR_FontList.RAWFONTLIST_NODE_SEARCHNAME).InnerText;
                }
                catch
                {
                    strData = string.Empty;
                }
                finally
                {
                    element = doc.CreateElement(Module.AR_FontList.FONTLIST_NODE_NICKNAME);
                    element.InnerText = strData;
                    fontinfo.AppendChild(element);
                }

                try
                {
                    strData = xnDataRoot.ChildNodes[i].SelectSingleNode(Module.AR_FontList.RAWFONTLIST_NODE_AUTHMODE).InnerText;
                }
                catch
                {
                    strData = string.Empty;
                }
                finally
                {
                    element = doc.CreateElement(Module.AR_FontList.FONTLIST_NODE_AUTHMODE);
                    element.InnerText = strData;
                    fontinfo.AppendChild(element);
                }

                try
                {
                    strData = xnDataRoot.ChildNodes[i].SelectSingleNode(Module.AR_FontList.RAWFONTLIST_NODE_EXPIREDTIME).InnerText;
                }
                catch
                {
                    strData = string.Empty;
                }
                finally
                {
                    element = doc.CreateElement(Module.AR_FontList.FONTLIST_NODE_EXPIREDTIME);
                    element.InnerText = strData;
                    fontinfo.AppendChild(element);
                }
                try
                {
                    strData = xnDataRoot.ChildNodes[i].SelectSingleNode(Module.AR_FontList.RAWFONTLIST_NODE_FILEVERSION).InnerText;
                }
                catch
                {
                    strData = string.Empty;
                }
                finally
                {
                    element = doc.CreateElement(Module.AR_FontList.FONTLIST_NODE_FILEVERSION);
                    element.InnerText = strData;
                    fontinfo.AppendChild(element);
                }
                try
                {
                    strData = xnDataRoot.ChildNodes[i].SelectSingleNode(Module.AR_FontList.RAWFONTLIST_NODE_FILEFORMAT).InnerText;
                }
                catch
                {
                    strData = string.Empty;
                }
                finally
                {
                    element = doc.CreateElement(Module.AR_FontList.FONTLIST_NODE_FILEFORMAT);
                    element.InnerText = strData;
                    fontinfo.AppendChild(element);
                }

                try
                {
                    strData = xnDataRoot.ChildNodes[i].SelectSingleNode(Module.AR_FontList.RAWFONTLIST_NODE_FILECONTENT).InnerText;
                }
                catch
                {
                    strData = string.Empty;
                }
                finally
                {
                    element = doc.CreateElement(Module.AR_FontList.FONTLIST_NODE_FILECONTENT);
                    element.InnerText = strData;
                    fontinfo.AppendChild(element);
                }

                try
                {
                    strData = xnDataRoot.ChildNodes[i].SelectSingleNode(Module.AR_FontList.RAWFONTLIST_NODE_FILESIZE).InnerText;
                }
                catch
                {
                    strData = string.Empty;
                }
                finally
                {
                    element = doc.CreateElement(Module.AR_FontList.FONTLIST_NODE_FILESIZE);
                    element.InnerText = strData;
                    fontinfo.AppendChild(element);
                }
                try
                {
                    strData = xnDataRoot.ChildNodes[i].SelectSingleNode(Module.AR_FontList.RAWFONTLIST_NODE_PREVIEWSTRINGID).InnerText;
                }
                catch
                {
                    strData = string.Empty;
                }
                finally
                {
                    element = doc.CreateElement(Module.AR_FontList.FONTLIST_NODE_PREVIEWSTRINGID);
                    element.InnerText = strData;
                    fontinfo.AppendChild(element);
                }
                try
                {
                    strData = xnDataRoot.ChildNodes[i].SelectSingleNode(Module.AR_FontList.RAWFONTLIST_NODE_TAGID).InnerText;
                }
                catch
                {
                    strData = string.Empty;
                }
                finally
                {
                    element = doc.CreateElement(Module.AR_FontList.FONTLIST_NODE_TAGID);
                    element.InnerText = strData;
                    fontinfo.AppendChild(element);
                }

                // Fonts keep the server's order; unlike groups, they are not sorted.
                fontlist.AppendChild(fontinfo);
            }
            // Returned as the root element's markup.
            return fontlist.OuterXml;
        }
        /// <summary>
        /// Turns tag_list entries into tag elements, with the id as an attribute and the name as
        /// the element text. A null node gives string.Empty, and a missing id or name gives an
        /// empty value instead of dropping the tag.
        /// </summary>
        static string WA1_ArrangeTagList(XmlNode xnDataRoot)
        {
            if (xnDataRoot == null)
            {
                return string.Empty;
            }
            XmlDocument doc = new XmlDocument();

            XmlElement taglist = doc.CreateElement(Module.AR_FontList.TAGLIST_NODE_TAGLIST);
            doc.AppendChild(taglist);

            for (int i = 0; i < xnDataRoot.ChildNodes.Count; i++)
            {
                string strData = string.Empty;
                XmlElement taginfo = doc.CreateElement(Module.AR_FontList.TAGLIST_NODE_TAG);

                try
                {
                    strData = xnDataRoot.ChildNodes[i].SelectSingleNode(Module.AR_FontList.RAWTAGLIST_NODE_TAGID).InnerText;
                }
                catch
                {
                    strData = string.Empty;
                }
                finally
                {
                    taginfo.SetAttribute(Module.AR_FontList.TAGLIST_ATTR_TAGID, strData);
                }

                try
                {
                    strData = xnDataRoot.ChildNodes[i].SelectSingleNode(Module.AR_FontList.RAWTAGLIST_NODE_NAME).InnerText;
                }
                catch
                {
                    strData = string.Empty;
                }
                finally
                {
                    taginfo.InnerText = strData;
                }

                taglist.AppendChild(taginfo);
            }
            // Returned as the root element's markup, in server order.
            return taglist.OuterXml;
        }

        /***************************************************************************************
         * AR_WebApiConnector.WA1_ArrangeOrderList
         * Sub 6:
         * private
         * Arrange order list and store.
         * 
         * @param   xnDataRoot
         *          Target root to be stored.
         * @return  string
         *          Arranged xml string, string.Empty if there is no data root.
         ***************************************************************************************/
        static string WA1_ArrangeOrderList(XmlNode xnDataRoot)
        {
            // A missing list node gives string.Empty, which the caller reports as a parsing
            // failure.
            if (xnDataRoot == null)
            {
                return string.Empty;
            }
            XmlDocument doc = new XmlDocument();

            // The output uses Module.AR_OrderList names, while the input is read through its
            // RAWORDERLIST names.
            XmlElement itemgrouplist = doc.CreateElement(Module.AR_OrderList.ORDERLIST_NODE_ORDERLIST);
            doc.AppendChild(itemgrouplist);

            // Each raw entry becomes one item group element with two attributes, nine child
            // elements and a nested font id list.
            for (int i = 0; i < xnDataRoot.ChildNodes.Count; i++)
            {
                string strData = string.Empty;
                XmlElement itemgroup = doc.CreateElement(Module.AR_OrderList.ORDERLIST_NODE_ITEMGROUP);

                // The is-activated and can-be-activated flags become attributes. Missing values
                // are written as empty strings.
                try
                {
                    strData = xnDataRoot.ChildNodes[i].SelectSingleNode(Module.AR_OrderList.RAWORDERLIST_NODE_ISACTIVATED).InnerText;
                }
                catch
                {
                    strData = string.Empty;
                }
                finally
                {
                    itemgroup.SetAttribute(Module.AR_OrderList.ORDERLIST_ATTR_ISACTIVATED, strData);
                }

                try
                {
                    strData = xnDataRoot.ChildNodes[i].SelectSingleNode(Module.AR_OrderList.RAWORDERLIST_NODE_CANBEACTIVATED).InnerText;
                }
                catch
                {
                    strData = string.Empty;
                }
                finally
                {
                    itemgroup.SetAttribute(Module.AR_OrderList.ORDERLIST_ATTR_CANBEACTIVATED, strData);
                }

                XmlElement element;

                // The rest of the fields become child elements in a fixed order, each written even
                // when the raw field is missing.
                try
                {
                    strData = xnDataRoot.ChildNodes[i].SelectSingleNode(Module.AR_OrderList.RAWORDERLIST_NODE_NAME).InnerText;
                }
                catch
                {
                    strData = string.Empty;
                }
                finally
                {
                    element = doc.CreateElement(Module.AR_OrderList.ORDERLIST_NODE_NAME);
                    element.InnerText = strData;
                    itemgroup.AppendChild(element);
                }

                try
                {
                    strData = xnDataRoot.ChildNodes[i].SelectSingleNode(Module.AR_OrderList.RAWORDERLIST_NODE_ORDERNO).InnerText;
                }
                catch
                {
                    strData = string.Empty;
                }
                finally
                {
                    element = doc.CreateElement(Module.AR_OrderList.ORDERLIST_NODE_ORDERNO);
                    element.InnerText = strData;
                    itemgroup.AppendChild(element);
                }

                // The raw activation string node is stored under the ORDERLIST_NODE_ACTIVATIONSTR
                // element name.
                try
                {
                    strData = xnDataRoot.ChildNodes[i].SelectSingleNode(Module.AR_OrderList.RAWORDERLIST_NODE_ACTIVATIONSTRING).InnerText;
                }
                catch
                {
                    strData = string.Empty;
                }
                finally
                {
                    element = doc.CreateElement(Module.AR_OrderList.ORDERLIST_NODE_ACTIVATIONSTR);
                    element.InnerText = strData;
                    itemgroup.AppendChild(element);
                }

                try
                {
                    strData = xnDataRoot.ChildNodes[i].SelectSingleNode(Module.AR_OrderList.RAWORDERLIST_NODE_STARTDATE).InnerText;
                }
                catch
                {
                    strData = string.Empty;
                }
                finally
                {
                    element = doc.CreateElement(Module.AR_OrderList.ORDERLIST_NODE_STARTDATE);
                    element.InnerText = strData;
                    itemgroup.AppendChild(element);
                }

                try
                {
                    strData = xnDataRoot.ChildNodes[i].SelectSingleNode(Module.AR_OrderList.RAWORDERLIST_NODE_ENDDATE).InnerText;
                }
                catch
                {
                    strData = string.Empty;
                }
                finally
                {
                    element = doc.CreateElement(Module.AR_OrderList.ORDERLIST_NODE_ENDDATE);
                    element.InnerText = strData;
                    itemgroup.AppendChild(element);
                }

                try
                {
                    strData = xnDataRoot.ChildNodes[i].SelectSingleNode(Module.AR_OrderList.RAWORDERLIST_NODE_AUTHMONTH).InnerText;
                }
                catch
                {
                    strData = string.Empty;
                }
                finally
                {
                    element = doc.CreateElement(Module.AR_OrderList.ORDERLIST_NODE_AUTHMONTH);
                    element.InnerText = strData;
                    itemgroup.AppendChild(element);
                }

                try
                {
                    strData = xnDataRoot.ChildNodes[i].SelectSingleNode(Module.AR_OrderList.RAWORDERLIST_NODE_AUTHDEVICENUM).InnerText;
                }
                catch
                {
                    strData = string.Empty;
                }
                finally
                {
                    element = doc.CreateElement(Module.AR_OrderList.ORDERLIST_NODE_AUTHDEVICENUM);
                    element.InnerText = strData;
                    itemgroup.AppendChild(element);
                }

                try
                {
                    strData = xnDataRoot.ChildNodes[i].SelectSingleNode(Module.AR_OrderList.RAWORDERLIST_NODE_UNUSEDDEVICENUM).InnerText;
                }
                catch
                {
                    strData = string.Empty;
                }
                finally
                {
                    element = doc.CreateElement(Module.AR_OrderList.ORDERLIST_NODE_UNUSEDDEVICENUM);
                    element.InnerText = strData;
                    itemgroup.AppendChild(element);
                }
                try
                {
                    strData = xnDataRoot.ChildNodes[i].SelectSingleNode(Module.AR_OrderList.RAWORDERLIST_NODE_AUTHMODE).InnerText;
                }
                catch
                {
                    strData = string.Empty;
                }
                finally
                {
                    element = doc.CreateElement(Module.AR_OrderList.ORDERLIST_NODE_AUTHMODE);
                    element.InnerText = strData;
                    itemgroup.AppendChild(element);
                }
                // Each entry must have a font id list node. The loop condition calls
                // SelectSingleNode outside any try, so a missing node throws out of this method
                // and WA_GetOrderList reports a parsing failure for the whole list.
                XmlElement fontid_list = doc.CreateElement(Module.AR_OrderList.ORDERLIST_NODE_FONTIDLIST);
                itemgroup.AppendChild(fontid_list);

                for (int j = 0; j < xnDataRoot.ChildNodes[i].SelectSingleNode(Module.AR_OrderList.RAWORDERLIST_NODE_FONTIDLIST).ChildNodes.Count; j++)
                {
                    element = doc.CreateElement(Module.AR_OrderList.ORDERLIST_NODE_FONTID);

                    try
                    {
                        // Each child's own text is taken directly as a font id, with no further
                        // node lookup.
                        strData = xnDataRoot.ChildNodes[i].SelectSingleNode(Module.AR_OrderList.RAWORDERLIST_NODE_FONTIDLIST).ChildNodes[j].InnerText;
                    }
                    catch
                    {
                        strData = string.Empty;
                    }
                    finally
                    {
                        element.InnerText = strData;
                    }

                    fontid_list.AppendChild(element);
                }

                // Item groups keep the server's order.
                itemgrouplist.AppendChild(itemgroup);
            }
            return itemgrouplist.OuterXml;
        }

        /// <summary>
        /// Joins the text of every child of font_id_list with commas. Children 12, 34 and 56 give
        /// "12,34,56", and a single child 12 gives "12". A null node gives string.Empty.
        /// </summary>
        static string WA1_ArrangeSearchCodePointResult(XmlNode xnDataRoot)
        {
            if (xnDataRoot == null)
            {
                return string.Empty;
            }

            // The first child is read without a try, so an empty list throws here and the caller
            // returns RETURNCODE_FAILED_PARSING. If the only child has empty text, the result is
            // empty, which the caller also treats as a failure.
            string strResult = xnDataRoot.ChildNodes[0].InnerText;

            for (int i = 1; i < xnDataRoot.ChildNodes.Count; i++)
            {
                string strData = string.Empty;

                try
                {
                    strData = xnDataRoot.ChildNodes[i].InnerText;
                }
                catch
                {
                    strData = string.Empty;
                }
                finally
                {
                    // A comma is added before every later item even when its text is empty, so
                    // children 12, an empty one and 56 give "12,,56".
                    strResult = strResult + "," + strData;
                }
            }
            return strResult;
        }

        /// <summary>
        /// Nothing to set up, since every member is static.
        /// </summary>
        public AR_WebApiConnector()
        {
        }

    }
}
