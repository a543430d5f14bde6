/*
 * Asks a web service whether newer app and list versions exist, and records the answer in shared
 * static state. FENVINO_CheckUpdate_Start runs three private steps in a fixed order: post the
 * request, parse the reply, then store the values. Each step returns ERRORCODE_OK or a negative
 * code, and the first negative code stops the chain. The request is built from the static user,
 * device and config classes. Results are written into static fields of ARAP_Parameter and the list
 * classes, where other code can read them.
 */
using System;
using FontManagerClient.SYNODEX_APP;
using FontManagerClient.SYNODEX_Library;
using FontManagerClient.SYNODEX_DATA;

namespace FontManagerClient.FENVINO_WebClient
{
    /// <summary>
    /// Holds no instance state, so each call to FENVINO_CheckUpdate_Start is independent apart from
    /// the shared static classes it reads and writes.
    /// </summary>
    public class FENVINO_CheckUpdateOld
    {
        /// <summary>
        /// Relative API path passed to ARAP_WebApi.WA_WebApiPost; the base address is resolved
        /// there.
        /// </summary>
        private static readonly string API_ADDR = "api/update/info";

        /// <summary>
        /// Result codes returned by FENVINO_CheckUpdate_Start. 0 means success and every failure
        /// is negative, so callers can test for a result below zero.
        /// </summary>
        public static readonly int ERRORCODE_OK = 0;
        /// <summary>
        /// Returned when the post reports anything other than OK, or when the reply body is null or
        /// empty.
        /// </summary>
        public static readonly int ERRORCODE_Failed_ConnectServer = -1;
        /// <summary>
        /// Returned when the JSON reply yields no XML document or a document with no child nodes.
        /// </summary>
        public static readonly int ERRORCODE_Failed_JsonToXml = -2;
        /// <summary>
        /// Returned when any one of the expected reply fields is absent.
        /// </summary>
        public static readonly int ERRORCODE_Failed_GetResult = -3;
        public static readonly int ERRORCODE_Failed_Decrypt = -4;
        public static readonly int ERRORCODE_Failed_ParseData = -5;
        /// <summary>
        /// Returned when the reply parses fully but its error_code is not the success value.
        /// </summary>
        public static readonly int ERRORCODE_Failed_ServerRejected = -6;

        /// <summary>
        /// Keys of the request body, written in this order as key=value pairs.
        /// </summary>
        private static readonly string API_REQUEST_NAME_ClientDate = "client_date";
        private static readonly string API_REQUEST_NAME_MemberId = "member_id";
        private static readonly string API_REQUEST_NAME_MemberPwEnaB64 = "member_pw";
        private static readonly string API_REQUEST_NAME_DeviceId = "device_id";
        private static readonly string API_REQUEST_NAME_DeviceOs = "device_os";
        private static readonly string API_REQUEST_NAME_DeviceOsVersion = "os_version";
        private static readonly string API_REQUEST_NAME_LanguageCode = "language_code";
        private static readonly string API_REQUEST_NAME_ClientApVer = "client_ap_ver";

        /// <summary>
        /// Element names looked up directly under the root element of the reply, after it has been
        /// converted from JSON to XML.
        /// </summary>
        private static readonly string API_RESPONSE_NAME_ErrorCode = "error_code";
        private static readonly string API_RESPONSE_NAME_ErrorMsg = "error_msg";
        private static readonly string API_RESPONSE_NAME_AppVersion = "app_version";
        private static readonly string API_RESPONSE_NAME_ReleaseNote = "release_note";
        private static readonly string API_RESPONSE_NAME_OrderListVersion = "order_list_version";
        private static readonly string API_RESPONSE_NAME_FontListVersion = "font_list_version";
        private static readonly string API_RESPONSE_NAME_GroupListVersion = "group_list_version";
        private static readonly string API_RESPONSE_NAME_NewsListVersion = "news_list_version";
        private static readonly string API_RESPONSE_NAME_SearchLayoutVersion = "search_layout_version";

        /// <summary>
        /// Compared with exact string equality, so only the text "0" counts as success; "00" or "
        /// 0" would be rejected.
        /// </summary>
        private static readonly string API_RESPONSE_VALUE_SafeErrorCode = "0";

        public int FENVINO_CheckUpdate_Start()
        {
            // Holds each step's result; a negative value is returned to the caller unchanged.
            int intReturnState = 0;

            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, "WEB: Get CU (2.3)\r\n");

            string strJsonResponse = string.Empty;

            intReturnState = FENVINO1_CheckUpdate_ConnectServer(out strJsonResponse);
            if(intReturnState < 0) { return intReturnState; }

            string strAppVersionNew = string.Empty;
            string strReleaseNoteNew = string.Empty;
            string strOrderListVersionNew = string.Empty;
            string strFontListVersionNew = string.Empty;
            string strGroupListVersionNew = string.Empty;
            string strNewsListVersionNew = string.Empty;
            string strSearchLayoutVersionNew = string.Empty;

            // Runs only after a non-empty reply has been received; all seven values come back as
            // empty strings unless parsing succeeds.
            intReturnState = FENVINO1_CheckUpdate_ParseResponse(out strAppVersionNew, out strReleaseNoteNew, out strOrderListVersionNew, out strFontListVersionNew, out strGroupListVersionNew, out strNewsListVersionNew, out strSearchLayoutVersionNew, strJsonResponse);
            if(intReturnState < 0) { return intReturnState; }

            // Runs only if the server accepted the request, so shared state is never overwritten
            // from a rejected or malformed reply.
            intReturnState = FENVINO1_CheckUpdate_UpdateData(strAppVersionNew, strReleaseNoteNew, strOrderListVersionNew, strFontListVersionNew, strGroupListVersionNew, strNewsListVersionNew, strSearchLayoutVersionNew);
            if(intReturnState < 0) { return intReturnState; }

            return ERRORCODE_OK;
        }

        private int FENVINO1_CheckUpdate_ConnectServer(out string strJsonResponse)
        {
            strJsonResponse = string.Empty;

            string strClientDate = string.Empty;
            string strMemberId = string.Empty;
            string strMemberPwEnaB64 = string.Empty;
            string strDeviceId = string.Empty;
            string strDeviceOs = string.Empty;
            string strDeviceOsVersion = string.Empty;
            string strLanguageCode = string.Empty;
            string strClientApVer = string.Empty;

            // The timestamp is sent in UTC as 14 digits, year through seconds, with no separators.
            DateTime dtNow = DateTime.Now;
            dtNow = dtNow.ToUniversalTime();
            strClientDate = dtNow.ToString("yyyyMMddHHmmss");
            strMemberId = ARAP_UserInfo.strMemberId;
            strMemberPwEnaB64 = ARAP_UserInfo.strMemberPwEnaB64;
            strDeviceId = ARAP_Device.strDeviceId;
            strDeviceOs = ARAP_Device.strDeviceOs;
            strDeviceOsVersion = ARAP_Device.strDeviceOsVersion;
            strLanguageCode = ARAP_UserConfig.strLanguageCode;
            strClientApVer = ARAP_Parameter.strAppVersion;

            // Values are inserted as they are, without escaping, joined by '&'.
            string strApiRequest = API_REQUEST_NAME_ClientDate + "=" + strClientDate + "&"
                                 + API_REQUEST_NAME_MemberId + "=" + strMemberId + "&"
                                 + API_REQUEST_NAME_MemberPwEnaB64 + "=" + strMemberPwEnaB64 + "&"
                                 + API_REQUEST_NAME_DeviceId + "=" + strDeviceId + "&"
                                 + API_REQUEST_NAME_DeviceOs + "=" + strDeviceOs + "&"
                                 + API_REQUEST_NAME_DeviceOsVersion + "=" + strDeviceOsVersion + "&"
                                 + API_REQUEST_NAME_LanguageCode + "=" + strLanguageCode + "&"
                                 + API_REQUEST_NAME_ClientApVer + "=" + strClientApVer;

            ARAP_WebApi objWebApi = new ARAP_WebApi();

            // Because || short-circuits, the response is checked for emptiness only after the post
            // has succeeded; both failures map to the same code.
            if (objWebApi.WA_WebApiPost(out strJsonResponse, API_ADDR, strApiRequest) != ARAP_WebApi.ERRORCODE_OK || string.IsNullOrEmpty(strJsonResponse))
            {
                return ERRORCODE_Failed_ConnectServer;
            }

            return ERRORCODE_OK;
        }

        private int FENVINO1_CheckUpdate_ParseResponse(out string strAppVersionNew , out string strReleaseNoteNew , out string strOrderListVersionNew , out string strFontListVersionNew , out string strGroupListVersionNew , out string strNewsListVersionNew , out string strSearchLayoutVersionNew , string strJsonResponse)
        {

            strAppVersionNew = string.Empty;
            strReleaseNoteNew = string.Empty;
            strOrderListVersionNew = string.Empty;
            strFontListVersionNew = string.Empty;
            strGroupListVersionNew = string.Empty;
            strNewsListVersionNew = string.Empty;
            strSearchLayoutVersionNew = string.Empty;

            // The whole reply is turned into an XmlDocument so that its fields can be read by
            // element name.
            System.Xml.XmlDocument xmlResponse = ARAP_Json.JS_JsonStrToXmlTree(strJsonResponse);

            if (xmlResponse == null || xmlResponse.ChildNodes.Count == 0)
            {
                return ERRORCODE_Failed_JsonToXml;
            }

            string strErrorCode = string.Empty;
            string strErrorDetail = string.Empty;

            try
            {
                // ChildNodes[0] is the root element. A missing field makes SelectSingleNode return
                // null, and the following .InnerText throws, which the catch below turns into
                // ERRORCODE_Failed_GetResult.
                strErrorCode = xmlResponse.ChildNodes[0].SelectSingleNode(API_RESPONSE_NAME_ErrorCode).InnerText;
                strErrorDetail = xmlResponse.ChildNodes[0].SelectSingleNode(API_RESPONSE_NAME_ErrorMsg).InnerText;
                strAppVersionNew = xmlResponse.ChildNodes[0].SelectSingleNode(API_RESPONSE_NAME_AppVersion).InnerText;
                strReleaseNoteNew = xmlResponse.ChildNodes[0].SelectSingleNode(API_RESPONSE_NAME_ReleaseNote).InnerText;
                strOrderListVersionNew = xmlResponse.ChildNodes[0].SelectSingleNode(API_RESPONSE_NAME_OrderListVersion).InnerText;
                strFontListVersionNew = xmlResponse.ChildNodes[0].SelectSingleNode(API_RESPONSE_NAME_FontListVersion).InnerText;
                strGroupListVersionNew = xmlResponse.ChildNodes[0].SelectSingleNode(API_RESPONSE_NAME_GroupListVersion).InnerText;
                strNewsListVersionNew = xmlResponse.ChildNodes[0].SelectSingleNode(API_RESPONSE_NAME_NewsListVersion).InnerText;
                strSearchLayoutVersionNew = xmlResponse.ChildNodes[0].SelectSingleNode(API_RESPONSE_NAME_SearchLayoutVersion).InnerText;

            }
            catch
            {
                return ERRORCODE_Failed_GetResult;
            }

            // This check runs only after every field has been read. A reply that has a nonzero
            // error_code but lacks any other field returns ERRORCODE_Failed_GetResult instead of
            // ERRORCODE_Failed_ServerRejected.
            if (!strErrorCode.Equals(API_RESPONSE_VALUE_SafeErrorCode))
            {
                return ERRORCODE_Failed_ServerRejected;
            }

            return ERRORCODE_OK;
        }

        private int FENVINO1_CheckUpdate_UpdateData(string strAppVersionNew, string strReleaseNoteNew, string strOrderListVersionNew, string strFontListVersionNew, string strGroupListVersionNew, string strNewsListVersionNew, string strSearchLayoutVersionNew)
        {
            // The app version string is converted to an integer so it can be compared with the
            // running version. The string format is whatever ARAP_Math.MA_VersionStringToInt
            // accepts.
            ARAP_Parameter.intAppVersionNew = ARAP_Math.MA_VersionStringToInt(strAppVersionNew);
            // The release note is stored as received, including an empty string.
            ARAP_Parameter.strReleaseNote = strReleaseNoteNew;
            // int.TryParse writes 0 into the target when the text is not an integer. For example,
            // "12" stores 12 and "abc" or "" stores 0, so the call never fails here.
            int.TryParse(strOrderListVersionNew, out ARAP_OrderList.intOrderListVersionNew);
            int.TryParse(strFontListVersionNew, out ARAP_FontList.intFontListVersionNew);
            int.TryParse(strGroupListVersionNew, out ARAP_GroupList.intGroupListVersionNew);
            int.TryParse(strNewsListVersionNew, out ARAP_NewsList.intNewsListVersionNew);
            // Nothing in this method reports an error, so it always returns ERRORCODE_OK.
            return ERRORCODE_OK;
        }
    }
}
