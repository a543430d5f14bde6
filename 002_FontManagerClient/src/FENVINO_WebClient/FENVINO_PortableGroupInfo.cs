/*
 * Looks up a portable group by share code through the info endpoint and turns the reply into a
 * group record. FENVINO_SendRequest runs the same four steps in order: post, parse the JSON
 * envelope, decrypt its Base64 result, and parse that into arResult. Each step passes its output
 * to the next through a property. Request values are URL-escaped before sending, and any
 * non-success error_code is treated as a plain rejection. The first step that does not return
 * ERRORCODE_OK stops the chain, and its code is returned.
 */
using System;
using System.Data.Common;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Web.Script.Serialization;

namespace FontManagerClient.FENVINO_WebClient
{
    /// <summary>
    /// Class used to get portable group infomation from share code (webapi)
    /// </summary>
    public class FENVINO_PortableGroupInfo
    {
        //=========================
        // FIELDS
        //=========================
        public string strInputShareCode = string.Empty;

        //Constants
        public static readonly string API_ADDR = @"api/portablegroup/info";

        public static readonly string ERRORCODE_OK = @"WEB_PGI_0";
        public static readonly string ERRORCODE_Failed_ConnectServer = @"WEB_PGI_1";
        public static readonly string ERRORCODE_Failed_ContentType = @"WEB_PGI_2";
        public static readonly string ERRORCODE_Failed_GetResult = @"WEB_PGI_3";
        public static readonly string ERRORCODE_Failed_Decrypt = @"WEB_PGI_4";
        public static readonly string ERRORCODE_Failed_ParseData = @"WEB_PGI_5";
        /// <summary>
        /// Every error_code other than "0" maps to ServerRejected, because no server code is
        /// singled out in this class.
        /// </summary>
        public static readonly string ERRORCODE_Failed_ServerRejected = @"WEB_PGI_6";

        //Constants
        private static readonly string API_REQUEST_NAME_MemberId = @"member_id";
        /// <summary>
        /// These keys make up the form-style request body, in the order the connect step joins
        /// them.
        /// </summary>
        private static readonly string API_REQUEST_NAME_MemberPwEnaB64 = @"member_pw";
        private static readonly string API_REQUEST_NAME_DeviceId = @"device_id";
        private static readonly string API_REQUEST_NAME_ClientDate = @"client_date";
        private static readonly string API_REQUEST_NAME_ClientApVer = @"client_ap_ver";
        private static readonly string API_REQUEST_NAME_ShareCode = @"share_code";

        /// <summary>
        /// error_code is compared as an exact string, so "0" passes while values such as "00" or "
        /// 0" are rejections.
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

        public string strResult
        {
            get;
            set;
        }

        /// <summary>
        /// Holds the final group record. The parse step sets it to null first, so after that step
        /// it is non-null only when parsing succeeded.
        /// </summary>
        public AR_ApiResult arResult
        {
            get;
            set;
        }

        //=========================
        // METHODS
        //=========================
        public string FENVINO_SendRequest()
        {
            // The closing log line is written only when all four steps return OK; any failure code
            // is passed back unchanged.
            string strRes = string.Empty;

            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("WEB: PG Info: Start\r\n"));

            //Connect to server
            strRes = FENVINO1_PortableGroup_Info_ConnectServer();
            if (strRes != ERRORCODE_OK)
                return strRes;

            //Parse response
            strRes = FENVINO1_PortableGroup_Info_ParseResponse();
            if (strRes != ERRORCODE_OK)
                return strRes;

            // This is reached only after error_code was "0". result may still be null or empty,
            // which the decrypt step lets through as OK.
            string strDataEncB64 = this.arResponse.result;

            //Decrypt result
            strRes = FENVINO1_PortableGroupInfo_DecryptData(strDataEncB64);
            if (strRes != ERRORCODE_OK)
                return strRes;

            //Parse data
            strRes = FENVINO1_PortableGroupInfo_ParseData();
            if (strRes != ERRORCODE_OK)
                return strRes;

            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("WEB: PG Info\r\n"));
            return ERRORCODE_OK;
        }

        /// <summary>
        /// Builds the request from the shared user, device and version values plus
        /// strInputShareCode, posts it through ARAP_WebApi, and on success stores the body and
        /// content type for the parse step.
        /// </summary>
        private string FENVINO1_PortableGroup_Info_ConnectServer()
        {
            this.strResponse = string.Empty;
            string strRes = string.Empty;

            string strMemberId = ARAP_UserInfo.strMemberId;
            string strMemberPwEnaB64 = ARAP_UserInfo.strMemberPwEnaB64;
            string strDeviceId = ARAP_CurrentDevice.strDeviceId;
            string strClientDate = string.Empty;
            string strClientApVer = string.Empty;
            string strShareCode = this.strInputShareCode;
            string strRequestText = string.Empty;
            string strResponseContent = string.Empty;
            string strResponseContentType = string.Empty;

            // Local time is converted to UTC and written as fourteen digits (year, month, day,
            // hour, minute and second) without separators.
            DateTime utcDate = DateTime.Now;
            utcDate = utcDate.ToUniversalTime();
            strClientDate = utcDate.ToString("yyyyMMddHHmmss");
            strClientApVer = ARAP_VersionInfo.strAppFileVersion;

            // Values are URL encoded before joining, so characters such as '&', '=' or '+' are
            // sent intact. The password was escaped when it was entered.
            strRequestText = API_REQUEST_NAME_MemberId + "=" + Uri.EscapeDataString(strMemberId ?? string.Empty) + "&" + API_REQUEST_NAME_MemberPwEnaB64 + "=" + strMemberPwEnaB64 +
                "&" + API_REQUEST_NAME_DeviceId + "=" + Uri.EscapeDataString(strDeviceId ?? string.Empty) +
                "&" + API_REQUEST_NAME_ClientDate + "=" + Uri.EscapeDataString(strClientDate ?? string.Empty) +
                "&" + API_REQUEST_NAME_ClientApVer + "=" + Uri.EscapeDataString(strClientApVer ?? string.Empty) +
                "&" + API_REQUEST_NAME_ShareCode + "=" + Uri.EscapeDataString(strShareCode ?? string.Empty);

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

        private string FENVINO1_PortableGroup_Info_ParseResponse()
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

            // A response that lacks error_code leaves it null, which is treated as a rejection.
            if (!API_RESPONSE_VALUE_SafeErrorCode.Equals(this.arResponse.error_code))
            {
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1, string.Format("WEB: Server ErrorCode {0}\r\n", this.arResponse.error_code));
                return ERRORCODE_Failed_ServerRejected;
            }
            return ERRORCODE_OK;
        }


        /// <summary>
        /// Decodes the Base64 text and passes the bytes, with ARAP_Parameter.strTeltefenKey and
        /// ARAP_DeviceInfo.strDeviceKey, to ARAP_Encryptor.EN_DecryptBytes. It then reads the
        /// output as UTF-8 into strResult.
        /// </summary>
        private string FENVINO1_PortableGroupInfo_DecryptData(string strDataEncB64)
        {
            try
            {
                this.strResult = string.Empty;
                // A null or empty result is not an error here: the step returns OK and leaves
                // strResult empty for the parse step.
                if (!string.IsNullOrEmpty(strDataEncB64))
                {
                    // Invalid Base64, or any exception from decryption, lands in the catch below
                    // and becomes ERRORCODE_Failed_Decrypt.
                    string strResTemp = Encoding.UTF8.GetString(ARAP_Encryptor.EN_DecryptBytes(Convert.FromBase64String(strDataEncB64), ARAP_Parameter.strTeltefenKey, ARAP_DeviceInfo.strDeviceKey));
                    if (!string.IsNullOrEmpty(strResTemp))
                    {
                        this.strResult = strResTemp;
                    }
                    else
                    {
                        return ERRORCODE_Failed_Decrypt;
                    }
                }
                else
                {
                    return ERRORCODE_OK;
                }
            }
            catch
            {
                return ERRORCODE_Failed_Decrypt;
            }

            return ERRORCODE_OK;
        }

        private string FENVINO1_PortableGroupInfo_ParseData()
        {
            this.arResult = null;
            try
            {
                JavaScriptSerializer arJsSer = new JavaScriptSerializer();
                arJsSer.MaxJsonLength = Int32.MaxValue;

                this.arResult = arJsSer.Deserialize<AR_ApiResult>(this.strResult);
            }
            catch (Exception ex)
            {
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1, string.Format("WEB: Parse format failed. Err={0}\r\n", ex.Message));
                return ERRORCODE_Failed_ParseData;
            }

            // Deserialize can return null without throwing, so this check is needed in addition to
            // the catch.
            if (this.arResult == null)
            {
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1, string.Format("WEB: Parse data failed\r\n"));
                return ERRORCODE_Failed_ParseData;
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

        //Result Encrypted
        public class AR_ApiResult
        {
            /// <summary>
            /// Property names match the JSON keys of the decrypted record, because
            /// JavaScriptSerializer binds by name. This record has a portable field but no pg_code
            /// or ed_mode.
            /// </summary>
            public string pg_sn { get; set; }
            public string pg_name { get; set; }
            public string pg_font { get; set; }
            public string pg_mode { get; set; }
            public string own_mid { get; set; }
            public string own_did { get; set; }
            public string md_date { get; set; }
            public string portable { get; set; }
        }
    }
}
