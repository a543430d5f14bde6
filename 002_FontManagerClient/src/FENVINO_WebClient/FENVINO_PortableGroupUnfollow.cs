/*
 * Asks the web API to stop following the portable group whose serial is in
 * strInputPortableGroupSn. FENVINO_SendRequest posts the member, device, time and version values
 * with pg_sn and parses the JSON envelope. When error_code is "0", it copies the envelope's result
 * into strResult. Here the result is neither decrypted nor parsed further. The first failing
 * step's code is returned and later steps are skipped.
 */
using System;
using System.Data.Common;
using System.IO.Compression;
using System.Web.Script.Serialization;
namespace FontManagerClient.FENVINO_WebClient
{
    /// <summary>
    /// Class used to stop following portable group (webapi)
    /// </summary>
    public class FENVINO_PortableGroupUnfollow
    {
        //=========================
        // FIELDS
        //=========================
        public string strInputPortableGroupSn = string.Empty;

        //Constants
        public static readonly string API_ADDR = @"api/portablegroup/unfollow";

        /// <summary>
        /// FENVINO_SendRequest can return OK, ConnectServer, GetResult or ServerRejected from this
        /// set.
        /// </summary>
        public static readonly string ERRORCODE_OK = @"WEB_PGU_0";
        public static readonly string ERRORCODE_Failed_ConnectServer = @"WEB_PGU_1";
        public static readonly string ERRORCODE_Failed_ContentType = @"WEB_PGU_2";
        public static readonly string ERRORCODE_Failed_GetResult = @"WEB_PGU_3";
        public static readonly string ERRORCODE_Failed_Decrypt = @"WEB_PGU_4";
        public static readonly string ERRORCODE_Failed_ParseData = @"WEB_PGU_5";
        public static readonly string ERRORCODE_Failed_ServerRejected = @"WEB_PGU_6";

        //Constants
        private static readonly string API_REQUEST_NAME_MemberId = @"member_id";
        private static readonly string API_REQUEST_NAME_MemberPwEnaB64 = @"member_pw";
        private static readonly string API_REQUEST_NAME_DeviceId = @"device_id";
        private static readonly string API_REQUEST_NAME_ClientDate = @"client_date";
        private static readonly string API_REQUEST_NAME_ClientApVer = @"client_ap_ver";
        /// <summary>
        /// pg_sn takes the place of the share_code key used by the follow call, and its value is
        /// appended as it stands.
        /// </summary>
        private static readonly string API_REQUEST_NAME_PortableGroupSn = @"pg_sn";

        /// <summary>
        /// Compared as an exact string, so a reply of "00" counts as a rejection.
        /// </summary>
        private static readonly string API_RESPONSE_VALUE_SafeErrorCode = @"0";

        public string strContentType
        {
            get;
            set;
        }

        /// <summary>
        /// Holds the raw response body. The connect step clears it first, so after a failed call it
        /// is empty rather than holding the previous body.
        /// </summary>
        public string strResponse
        {
            get;
            set;
        }

        public AR_ApiResponse arResponse
        {
            get;
            set;
        }

        /// <summary>
        /// Holds the envelope's result text exactly as received, which may be null; it is set only
        /// after a successful parse.
        /// </summary>
        public string strResult
        {
            get;
            set;
        }

        //=========================
        // METHODS
        //=========================
        public string FENVINO_SendRequest()
        {
            // The Done log line is written only when both steps return OK; any failure code is
            // passed back unchanged.
            string strRes = string.Empty;

            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("WEB: PG Unfollow: Start\r\n"));

            //Connect to server
            strRes = FENVINO1_PortableGroup_Unfollow_ConnectServer();
            if (strRes != ERRORCODE_OK)
                return strRes;

            //Parse response
            strRes = FENVINO1_PortableGroup_Unfollow_ParseResponse();
            if (strRes != ERRORCODE_OK)
                return strRes;

            this.strResult = this.arResponse.result;

            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("WEB: PG Unfollow: Done\r\n"));
            return ERRORCODE_OK;
        }

        /// <summary>
        /// Builds the request from the shared user, device and version values plus the group
        /// serial, posts it through ARAP_WebApi, and on success stores the body and content type.
        /// </summary>
        private string FENVINO1_PortableGroup_Unfollow_ConnectServer()
        {
            this.strResponse = string.Empty;
            string strRes = string.Empty;

            string strMemberId = ARAP_UserInfo.strMemberId;
            string strMemberPwEnaB64 = ARAP_UserInfo.strMemberPwEnaB64;
            string strDeviceId = ARAP_CurrentDevice.strDeviceId;
            string strClientDate = string.Empty;
            string strClientApVer = string.Empty;
            string strPortableGroupSn = this.strInputPortableGroupSn;
            string strRequestText = string.Empty;
            string strResponseContent = string.Empty;
            string strResponseContentType = string.Empty;

            // Local time is converted to UTC and written as fourteen digits (year, month, day,
            // hour, minute and second) without separators.
            DateTime utcDate = DateTime.Now;
            utcDate = utcDate.ToUniversalTime();
            strClientDate = utcDate.ToString("yyyyMMddHHmmss");
            strClientApVer = ARAP_VersionInfo.strAppFileVersion;

            // Pairs are joined as key=value with '&'; for a serial of 42 the body ends with
            // "&pg_sn=42".
            strRequestText = API_REQUEST_NAME_MemberId + "=" + strMemberId + "&" + API_REQUEST_NAME_MemberPwEnaB64 + "=" + strMemberPwEnaB64 +
                "&" + API_REQUEST_NAME_DeviceId + "=" + strDeviceId +
                "&" + API_REQUEST_NAME_ClientDate + "=" + strClientDate +
                "&" + API_REQUEST_NAME_ClientApVer + "=" + strClientApVer +
                "&" + API_REQUEST_NAME_PortableGroupSn + "=" + strPortableGroupSn;

            //WebClient
            ARAP_WebApi arapWebApi = new ARAP_WebApi();

            //Http-Request
            {
                string strApiAddr = API_ADDR;
                string strRequestUri = ARAP_ServerInfo.strWebApiDomain + @"/" + strApiAddr;

                strRes = arapWebApi.WA_WebApiPost(out strResponseContent, out strResponseContentType, strApiAddr, strRequestUri, strRequestText);

                // An empty body counts as a connection failure even when the POST reported OK, so
                // the parse step never starts from empty text.
                if (ARAP_WebApi.ERRORCODE_OK != strRes || string.IsNullOrEmpty(strResponseContent))
                {
                    return ERRORCODE_Failed_ConnectServer;
                }

            }//Http-Request

            this.strResponse = strResponseContent;
            this.strContentType = strResponseContentType;

            return ERRORCODE_OK;
        }

        private string FENVINO1_PortableGroup_Unfollow_ParseResponse()
        {
            try
            {
                JavaScriptSerializer arJsSer = new JavaScriptSerializer();
                // Lifts the serializer's default length limit so that a long response body does
                // not make Deserialize throw.
                arJsSer.MaxJsonLength = Int32.MaxValue;

                this.arResponse = arJsSer.Deserialize<AR_ApiResponse>(this.strResponse);
                
            }
            catch (Exception ex)
            {
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1, string.Format("WEB: Parse response failed. Err={0}\r\n", ex.Message));
                return ERRORCODE_Failed_GetResult;
            }

            // A missing error_code leaves it null and is a rejection; only "0" passes.
            if (!API_RESPONSE_VALUE_SafeErrorCode.Equals(this.arResponse.error_code))
            {
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1, string.Format("WEB: Server ErrorCode {0}\r\n", this.arResponse.error_code));
                return ERRORCODE_Failed_ServerRejected;
            }
            return ERRORCODE_OK;
        }

        //Response Structure
        public class AR_ApiResponse
        {
            //business logic response
            public string error_code { get; set; }
            public string error_msg { get; set; }
            public string result { get; set; }
        }
    }
}
