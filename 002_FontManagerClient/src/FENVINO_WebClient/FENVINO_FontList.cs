/*
 * Fetches the font catalogue from a web API and turns it into the program's local XML lists.
 * FENVINO_FontList_Start runs four private steps in a fixed order: POST the member and device
 * details, unwrap the JSON envelope and check its error code, Base64-decode and decrypt the result
 * payload, then rebuild five XML documents for fonts, tags, preview samples, weights and families.
 * Each step hands its output string to the next through an out parameter and reports failure as a
 * negative code, which ends the chain. The last step finishes by reloading the static documents
 * held in ARAP_FontList with the newly built lists.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using System.Text;

namespace FontManagerClient.FENVINO_WebClient
{
    /// <summary>
    /// Holds no instance state, so one instance can run FENVINO_FontList_Start repeatedly; each run
    /// reads the current user, device and config values and replaces the shared lists on success.
    /// </summary>
    public class FENVINO_FontList
    {
        /// <summary>
        /// Relative API path handed to ARAP_WebApi.WA_WebApiPost together with the form-encoded
        /// body.
        /// </summary>
        private static readonly string API_ADDR = "api/font/list";

        /// <summary>
        /// When true, the connect and response steps return ERRORCODE_OK with empty output and
        /// never contact the server; it is a compile-time false here, so the network path is the
        /// one that runs.
        /// </summary>
        private static readonly bool FLAG_TestData_OverwriteSampleData = false;

        /// <summary>
        /// Success is zero and every failure code is negative, which is why FENVINO_FontList_Start
        /// tests each step with iRet &lt; 0 rather than comparing against specific codes.
        /// </summary>
        public static readonly int ERRORCODE_OK = 0;
        public static readonly int ERRORCODE_Failed_ConnectServer = -1;
        public static readonly int ERRORCODE_Failed_JsonToXml = -2;
        public static readonly int ERRORCODE_Failed_GetResult = -3;
        public static readonly int ERRORCODE_Failed_Decrypt = -4;
        public static readonly int ERRORCODE_Failed_ParseData = -5;
        public static readonly int ERRORCODE_Failed_ServerRejected = -6;

        /*======================================================================*/

        private static readonly string API_REQUEST_NAME_ClientDate = "client_date";

        /// <summary>
        /// Form field names for the POST body; the order fields appear in the request is fixed by
        /// the String.Format call in FENVINO1_FontList_ConnectServer, not by the order declared
        /// here.
        /// </summary>
        private static readonly string API_REQUEST_NAME_MemberId = "member_id";
        private static readonly string API_REQUEST_NAME_MemberPwEnaB64 = "member_pw";
        private static readonly string API_REQUEST_NAME_DeviceId = "device_id";
        private static readonly string API_REQUEST_NAME_DeviceOs = "device_os";
        private static readonly string API_REQUEST_NAME_DeviceOsVersion = "os_version";
        private static readonly string API_REQUEST_NAME_LanguageCode = "language_code";
        private static readonly string API_REQUEST_NAME_ClientApVer = "client_ap_ver";

        /// <summary>
        /// Child names looked up under the first node of the converted response; all three must
        /// exist or the response step returns ERRORCODE_Failed_GetResult.
        /// </summary>
        private static readonly string API_RESPONSE_NAME_ErrorCode = "error_code";
        private static readonly string API_RESPONSE_NAME_ErrorMsg = "error_msg";
        private static readonly string API_RESPONSE_NAME_Result = "result";
        /// <summary>
        /// Compared with an exact string match, so a server code of "00" or " 0" counts as a
        /// rejection just like "1".
        /// </summary>
        private static readonly string API_RESPONSE_VALUE_SafeErrorCode = "0";

        /// <summary>
        /// Field names read from each entry under font_list; a missing field is not an error and
        /// becomes an empty element in the rebuilt font item.
        /// </summary>
        private static readonly string API_DATA_NAME_FontList = "font_list";
        private static readonly string API_DATA_NAME_FontList_FontId = "font_id";
        private static readonly string API_DATA_NAME_FontList_FontNameLocal = "font_name_local";
        private static readonly string API_DATA_NAME_FontList_FontNameGlobal = "font_name_global";
        private static readonly string API_DATA_NAME_FontList_SearchName = "search_name";
        private static readonly string API_DATA_NAME_FontList_Visible = "visible";
        private static readonly string API_DATA_NAME_FontList_Mark = "mark";
        private static readonly string API_DATA_NAME_FontList_Serial = "serial";
        private static readonly string API_DATA_NAME_FontList_WeightId = "weight_id";
        private static readonly string API_DATA_NAME_FontList_PreviewStringId = "preview_string_id";
        private static readonly string API_DATA_NAME_FontList_TagIdList = "tag_id_list";
        private static readonly string API_DATA_NAME_FontList_FamilyFontId = "family_font_id";
        private static readonly string API_DATA_NAME_FontList_FileVersion = "file_version";
        private static readonly string API_DATA_NAME_FontList_FileFormat = "file_format";
        private static readonly string API_DATA_NAME_FontList_FileSize = "file_size";
        private static readonly string API_DATA_NAME_FontList_FileContent = "file_content";
        private static readonly string API_DATA_NAME_FontList_AuthMode = "auth_mode";
        private static readonly string API_DATA_NAME_FontList_ExpiredTime = "expired_time";

        /// <summary>
        /// Tag entries carry only an id and a name; the id becomes an attribute and the name the
        /// element text.
        /// </summary>
        private static readonly string API_DATA_NAME_TagList = "tag_list";
        private static readonly string API_DATA_NAME_TagList_TagId = "tag_id";
        private static readonly string API_DATA_NAME_TagList_Name = "name";

        /// <summary>
        /// Family entries map to an item with id and mark attributes plus four child elements for
        /// names and ordering values.
        /// </summary>
        private static readonly string API_DATA_NAME_FamilyFontList = "family_font_list";
        private static readonly string API_DATA_NAME_FamilyFontList_FamilyFontId = "family_font_id";
        private static readonly string API_DATA_NAME_FamilyFontList_NameLocal = "name_local";
        private static readonly string API_DATA_NAME_FamilyFontList_NameGlobal = "name_global";
        private static readonly string API_DATA_NAME_FamilyFontList_UpdateOrder = "update_order";
        private static readonly string API_DATA_NAME_FamilyFontList_RecommendOrder = "recommend_order";
        private static readonly string API_DATA_NAME_FamilyFontList_Mark = "mark";

        /// <summary>
        /// Preview entries become sample items: the show id is stored as the sample id attribute
        /// and the show content as text.
        /// </summary>
        private static readonly string API_DATA_NAME_PreviewList = "preview_list";
        private static readonly string API_DATA_NAME_PreviewList_PreviewShowId = "preview_show_id";
        private static readonly string API_DATA_NAME_PreviewList_ShowContent = "show_content";

        /// <summary>
        /// Weight entries follow the same id-attribute, name-as-text shape as tags.
        /// </summary>
        private static readonly string API_DATA_NAME_WeightList = "weight_list";
        private static readonly string API_DATA_NAME_WeightList_WeightId = "weight_id";
        private static readonly string API_DATA_NAME_WeightList_Name = "name";
        
        /// <summary>
        /// Runs the four steps in order and returns the first negative code a step reports, or
        /// ERRORCODE_OK once the shared lists have been reloaded; the Done log line is written only
        /// on the success path.
        /// </summary>
        public int FENVINO_FontList_Start()
        {
            int iRet = 0;
            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, "WEB: GetFL: Start" + "\r\n");

            String strStdout = String.Empty;
            // Step one: send the request; strStdout receives the raw JSON body and is empty on
            // failure.
            iRet = FENVINO1_FontList_ConnectServer(out strStdout);
            if (iRet < 0)
            {
                return iRet;
            }

            String strResult = String.Empty;
            // Step two: check the server's error code and pull out the result field, which holds
            // the Base64 payload for the next step.
            iRet = FENVINO1_FontList_ParseResponse(out strResult, strStdout);
            if (iRet < 0)
            {
                return iRet;
            }

            String strData = String.Empty;
            // Step three: turn the Base64 payload into UTF-8 JSON text.
            iRet = FENVINO1_FontList_DecryptData(out strData, strResult);
            if (iRet < 0)
            {
                return iRet;
            }

            // Step four: rebuild the five XML lists from that JSON and publish them to
            // ARAP_FontList.
            iRet = FENVINO1_FontList_ParseData(strData);
            if (iRet < 0)
            {
                return iRet;
            }

            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, "WEB: GetFL: Done" + "\r\n");

            return ERRORCODE_OK;
        }

        /// <summary>
        /// Builds a form-encoded body from user, device, version and config values and posts it;
        /// returns ERRORCODE_Failed_ConnectServer when the API call fails or returns no body, so
        /// the next step never sees an empty string from a real request.
        /// </summary>
        private int FENVINO1_FontList_ConnectServer(out String strJsonResponse)
        {
            strJsonResponse = String.Empty;

            // Test switch: skip the network and report success with an empty response.
            if (FLAG_TestData_OverwriteSampleData)
            {
                return ERRORCODE_OK;
            }

            /*======================================================================*/
            String strMemberId = ARAP_UserInfo.strMemberId;
            String strMemberPwEnaB64 = ARAP_UserInfo.strMemberPwEnaB64;
            String strDeviceId = ARAP_CurrentDevice.strDeviceId;

            String strClientDate = null;
            // The timestamp is converted to UTC before formatting, so the value does not depend on
            // the machine's time zone.
            DateTime dt = DateTime.Now;
            dt = dt.ToUniversalTime();
            // Produces a 14-digit string: four-digit year followed by two digits each for month,
            // day, 24-hour hour, minute and second.
            strClientDate = dt.ToString("yyyyMMddHHmmss");

            String strClientApVer = ARAP_VersionInfo.strAppVersion;
            String strDeviceOs = ARAP_CurrentDevice.strDeviceOs;
            String strOsVersion = ARAP_CurrentDevice.strDeviceOsVersion;
            String strLangCode = ARAP_UserConfig.strLanguageCode;

            // Eight name=value pairs joined by '&'; the sixteen placeholders alternate field name
            // and value, so adding a field means appending two arguments and two placeholders
            // together.
            String strPostData =
                String.Format("{0}={1}&{2}={3}&{4}={5}&{6}={7}&{8}={9}&{10}={11}&{12}={13}&{14}={15}",
                API_REQUEST_NAME_MemberId, strMemberId,
                API_REQUEST_NAME_MemberPwEnaB64, strMemberPwEnaB64,
                API_REQUEST_NAME_DeviceId, strDeviceId,
                API_REQUEST_NAME_ClientDate, strClientDate,
                API_REQUEST_NAME_ClientApVer, strClientApVer,
                API_REQUEST_NAME_DeviceOs, strDeviceOs,
                API_REQUEST_NAME_DeviceOsVersion, strOsVersion,
                API_REQUEST_NAME_LanguageCode, strLangCode);

            ARAP_WebApi waWebAPI = new ARAP_WebApi();
            int iRet = waWebAPI.WA_WebApiPost(out strJsonResponse, API_ADDR, strPostData);
            // A zero return with an empty body is treated as a connection failure as well, because
            // an empty body would fail later in JSON conversion with a less specific code.
            if (iRet != ARAP_WebApi.ERRORCODE_OK
                || String.IsNullOrEmpty(strJsonResponse))
            {
                return ERRORCODE_Failed_ConnectServer;
            }

            return ERRORCODE_OK;
        }

        /// <summary>
        /// Converts the JSON envelope to XML, reads error_code, error_msg and result from the first
        /// child node, and succeeds only when the code equals "0"; strResult is set before the code
        /// check, but callers stop on the negative return.
        /// </summary>
        private int FENVINO1_FontList_ParseResponse(out String strResult, String strJsonResponse)
        {
            strResult = String.Empty;

            if (FLAG_TestData_OverwriteSampleData)
            {
                return ERRORCODE_OK;
            }

            // ARAP_Json.JS_JsonStrToXmlTree returns an XmlDocument; a null document or one without
            // children means the body could not be used, reported as ERRORCODE_Failed_JsonToXml.
            XmlDocument xdStdout = ARAP_Json.JS_JsonStrToXmlTree(strJsonResponse);
            if (xdStdout == null
                || xdStdout.ChildNodes.Count == 0)
            {
                return ERRORCODE_Failed_JsonToXml;
            }

            String strErrorCode = String.Empty;
            String strErrorMsg = String.Empty;

            try
            {
                // SelectSingleNode returns null for a missing child, so reading InnerText throws
                // and the catch turns any of the three missing fields into
                // ERRORCODE_Failed_GetResult; error_msg is read but only the code is logged.
                strErrorCode = xdStdout.ChildNodes[0].SelectSingleNode(API_RESPONSE_NAME_ErrorCode).InnerText;
                strErrorMsg = xdStdout.ChildNodes[0].SelectSingleNode(API_RESPONSE_NAME_ErrorMsg).InnerText;
                strResult = xdStdout.ChildNodes[0].SelectSingleNode(API_RESPONSE_NAME_Result).InnerText;
            }
            catch
            {
                return ERRORCODE_Failed_GetResult;
            }

            // A non-zero server code is logged at warning level with its value and mapped to
            // ERRORCODE_Failed_ServerRejected, so a caller sees one code for every server-side
            // refusal.
            if (!strErrorCode.Equals(API_RESPONSE_VALUE_SafeErrorCode))
            {
                String strMsgBuff = String.Format("WEB: Server ErrorCode {0}" + "\r\n", strErrorCode);
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI, strMsgBuff);
                return ERRORCODE_Failed_ServerRejected;
            }

            return ERRORCODE_OK;
        }

        /// <summary>
        /// Decodes the Base64 text, decrypts the bytes with two keys from ARAP_Parameter and
        /// ARAP_DeviceInfo, and reads them as UTF-8; an empty decoded string is reported as
        /// ERRORCODE_Failed_Decrypt.
        /// </summary>
        private int FENVINO1_FontList_DecryptData(out String strData, String strDataEncB64)
        {
            strData = String.Empty;

            // The device key is passed alongside the parameter key, so the payload decrypts only
            // with the key values this process holds.
            byte[] arData = ARAP_Encryptor.EN_DecryptBytes(Convert.FromBase64String(strDataEncB64),
                ARAP_Parameter.strTeltefenKey, ARAP_DeviceInfo.strDeviceKey);
            strData = Encoding.UTF8.GetString(arData);
            // Only the empty case is checked here; any non-empty text goes on to JSON parsing,
            // where malformed output is reported as ERRORCODE_Failed_JsonToXml.
            if (String.IsNullOrEmpty(strData))
            {
                return ERRORCODE_Failed_Decrypt;
            }

            return ERRORCODE_OK;
        }

        /// <summary>
        /// Converts the decrypted JSON to XML, then builds five separate documents in the layout
        /// ARAP_FontList expects, using its node and attribute name constants; the font list is
        /// sorted by id while the other four keep server order.
        /// </summary>
        private int FENVINO1_FontList_ParseData(String strJsonData)
        {
            XmlDocument xdJsonData = ARAP_Json.JS_JsonStrToXmlTree(strJsonData);
            if (xdJsonData == null
                || xdJsonData.ChildNodes.Count == 0)
            {
                return ERRORCODE_Failed_JsonToXml;
            }

            // Each list is looked up by name under the first child of the converted document;
            // every later loop reads ChildNodes of these nodes, so each of the five lists must be
            // present in the payload.
            XmlNode xnFontListJson = xdJsonData.ChildNodes[0].SelectSingleNode(API_DATA_NAME_FontList);
            XmlNode xnTagListJson = xdJsonData.ChildNodes[0].SelectSingleNode(API_DATA_NAME_TagList);
            XmlNode xnSampleListJson = xdJsonData.ChildNodes[0].SelectSingleNode(API_DATA_NAME_PreviewList);
            XmlNode xnWeightListJson = xdJsonData.ChildNodes[0].SelectSingleNode(API_DATA_NAME_WeightList);
            XmlNode xnFamilyListJson = xdJsonData.ChildNodes[0].SelectSingleNode(API_DATA_NAME_FamilyFontList);

            // Font items are built into a List first rather than appended straight to the root, so
            // they can be sorted before insertion.
            XmlDocument xdFontListXml = new XmlDocument();
            XmlElement xeRootXmlFontList = xdFontListXml.CreateElement(ARAP_FontList.FONTLIST_NODE_0_FontList);
            List<XmlElement> xeFontItem = new List<XmlElement>();

            // One font item is produced per child of font_list, so the list ends with exactly as
            // many items as the JSON array has entries.
            for (int nFontIndex = 0; nFontIndex < xnFontListJson.ChildNodes.Count; nFontIndex++)
            {
                String strJsonFontId = String.Empty;
                // Each field uses its own try so a missing child (null from SelectSingleNode, then
                // an exception on InnerText) leaves just that field empty instead of dropping the
                // whole font.
                try { strJsonFontId = xnFontListJson.ChildNodes[nFontIndex].SelectSingleNode(API_DATA_NAME_FontList_FontId).InnerText; } catch { }
                String strJsonFontNameLocal = String.Empty;
                try { strJsonFontNameLocal = xnFontListJson.ChildNodes[nFontIndex].SelectSingleNode(API_DATA_NAME_FontList_FontNameLocal).InnerText; } catch { }
                String strJsonFontNameGlobal = String.Empty;
                try { strJsonFontNameGlobal = xnFontListJson.ChildNodes[nFontIndex].SelectSingleNode(API_DATA_NAME_FontList_FontNameGlobal).InnerText; } catch { }
                String strJsonSearchName = String.Empty;
                try { strJsonSearchName = xnFontListJson.ChildNodes[nFontIndex].SelectSingleNode(API_DATA_NAME_FontList_SearchName).InnerText; } catch { }
                String strJsonVisible = String.Empty;
                try { strJsonVisible = xnFontListJson.ChildNodes[nFontIndex].SelectSingleNode(API_DATA_NAME_FontList_Visible).InnerText; } catch { }
                String strJsonMark = String.Empty;
                try { strJsonMark = xnFontListJson.ChildNodes[nFontIndex].SelectSingleNode(API_DATA_NAME_FontList_Mark).InnerText; } catch { }
                String strJsonSerial = String.Empty;
                try { strJsonSerial = xnFontListJson.ChildNodes[nFontIndex].SelectSingleNode(API_DATA_NAME_FontList_Serial).InnerText; } catch { }
                String strJsonWeightId = String.Empty;
                try { strJsonWeightId = xnFontListJson.ChildNodes[nFontIndex].SelectSingleNode(API_DATA_NAME_FontList_WeightId).InnerText; } catch { }
                String strJsonPreviewStringId = String.Empty;
                try { strJsonPreviewStringId = xnFontListJson.ChildNodes[nFontIndex].SelectSingleNode(API_DATA_NAME_FontList_PreviewStringId).InnerText; } catch { }
                String strJsonTagIdList = String.Empty;
                try { strJsonTagIdList = xnFontListJson.ChildNodes[nFontIndex].SelectSingleNode(API_DATA_NAME_FontList_TagIdList).InnerText; } catch { }
                String strJsonFamilyFontId = String.Empty;
                try { strJsonFamilyFontId = xnFontListJson.ChildNodes[nFontIndex].SelectSingleNode(API_DATA_NAME_FontList_FamilyFontId).InnerText; } catch { }
                String strJsonFileVersion = String.Empty;
                try { strJsonFileVersion = xnFontListJson.ChildNodes[nFontIndex].SelectSingleNode(API_DATA_NAME_FontList_FileVersion).InnerText; } catch { }
                String strJsonFileFormat = String.Empty;
                try { strJsonFileFormat = xnFontListJson.ChildNodes[nFontIndex].SelectSingleNode(API_DATA_NAME_FontList_FileFormat).InnerText; } catch { }
                String strJsonFileSize = String.Empty;
                try { strJsonFileSize = xnFontListJson.ChildNodes[nFontIndex].SelectSingleNode(API_DATA_NAME_FontList_FileSize).InnerText; } catch { }
                String strJsonFileContent = String.Empty;
                try { strJsonFileContent = xnFontListJson.ChildNodes[nFontIndex].SelectSingleNode(API_DATA_NAME_FontList_FileContent).InnerText; } catch { }
                String strJsonAuthMode = String.Empty;
                try { strJsonAuthMode = xnFontListJson.ChildNodes[nFontIndex].SelectSingleNode(API_DATA_NAME_FontList_AuthMode).InnerText; } catch { }
                String strJsonExpiredTime = String.Empty;
                try { strJsonExpiredTime = xnFontListJson.ChildNodes[nFontIndex].SelectSingleNode(API_DATA_NAME_FontList_ExpiredTime).InnerText; } catch { }

                // FontList -> FontItem
                XmlElement xeFontItemBuff = xdFontListXml.CreateElement(ARAP_FontList.FONTLIST_NODE_1_FontItem);
                // The font id is stored as an attribute, not a child element, because the sort
                // below reads it back through Attributes.
                xeFontItemBuff.SetAttribute(ARAP_FontList.FONTLIST_ATTR_1_FontId, strJsonFontId);

                // FontInfo groups the catalogue fields copied from the server; the container
                // itself carries no text.
                XmlElement xeFontInfo = xdFontListXml.CreateElement(ARAP_FontList.FONTLIST_NODE_2_FontInfo);
                xeFontInfo.InnerText = String.Empty;
                XmlElement xeFontNameLocal = xdFontListXml.CreateElement(ARAP_FontList.FONTLIST_NODE_3_FontNameLocal);
                xeFontNameLocal.InnerText = strJsonFontNameLocal;
                XmlElement xeFontNameGlobal = xdFontListXml.CreateElement(ARAP_FontList.FONTLIST_NODE_3_FontNameGlobal);
                xeFontNameGlobal.InnerText = strJsonFontNameGlobal;
                XmlElement xeSearchName = xdFontListXml.CreateElement(ARAP_FontList.FONTLIST_NODE_3_SearchName);
                xeSearchName.InnerText = strJsonSearchName;
                XmlElement xeVisible = xdFontListXml.CreateElement(ARAP_FontList.FONTLIST_NODE_3_Visible);
                xeVisible.InnerText = strJsonVisible;
                XmlElement xeMark = xdFontListXml.CreateElement(ARAP_FontList.FONTLIST_NODE_3_Mark);
                xeMark.InnerText = strJsonMark;
                XmlElement xeSerial = xdFontListXml.CreateElement(ARAP_FontList.FONTLIST_NODE_3_Serial);
                xeSerial.InnerText = strJsonSerial;
                XmlElement xeFamilyId = xdFontListXml.CreateElement(ARAP_FontList.FONTLIST_NODE_3_FamilyId);
                xeFamilyId.InnerText = strJsonFamilyFontId;
                XmlElement xeWeightId = xdFontListXml.CreateElement(ARAP_FontList.FONTLIST_NODE_3_WeightId);
                xeWeightId.InnerText = strJsonWeightId;
                XmlElement xeSampleId = xdFontListXml.CreateElement(ARAP_FontList.FONTLIST_NODE_3_SampleId);
                xeSampleId.InnerText = strJsonPreviewStringId;
                XmlElement xeTagIdList = xdFontListXml.CreateElement(ARAP_FontList.FONTLIST_NODE_3_TagIdList);
                xeTagIdList.InnerText = strJsonTagIdList;
                XmlElement xeFileVersion = xdFontListXml.CreateElement(ARAP_FontList.FONTLIST_NODE_3_FileVersion);
                xeFileVersion.InnerText = strJsonFileVersion;
                XmlElement xeFileFormat = xdFontListXml.CreateElement(ARAP_FontList.FONTLIST_NODE_3_FileFormat);
                xeFileFormat.InnerText = strJsonFileFormat;
                XmlElement xeFileSize = xdFontListXml.CreateElement(ARAP_FontList.FONTLIST_NODE_3_FileSize);
                xeFileSize.InnerText = strJsonFileSize;
                XmlElement xeFileContent = xdFontListXml.CreateElement(ARAP_FontList.FONTLIST_NODE_3_FileContent);
                xeFileContent.InnerText = strJsonFileContent;

                // FontAuth holds licence data: auth_mode becomes AuthMode, StartDate is always
                // created empty, and expired_time is stored as EndDate.
                XmlElement xeFontAuth = xdFontListXml.CreateElement(ARAP_FontList.FONTLIST_NODE_2_FontAuth);
                xeFontAuth.InnerText = String.Empty;
                XmlElement xeAuthMode = xdFontListXml.CreateElement(ARAP_FontList.FONTLIST_NODE_3_AuthMode);
                xeAuthMode.InnerText = strJsonAuthMode;
                XmlElement xeStartDate = xdFontListXml.CreateElement(ARAP_FontList.FONTLIST_NODE_3_StartDate);
                xeStartDate.InnerText = String.Empty;
                XmlElement xeEndDate = xdFontListXml.CreateElement(ARAP_FontList.FONTLIST_NODE_3_EndDate);
                xeEndDate.InnerText = strJsonExpiredTime;

                // FontUsage and all four of its children are created empty; these slots are not
                // filled from the server response, so the new list carries no usage state.
                XmlElement xeFontUsage = xdFontListXml.CreateElement(ARAP_FontList.FONTLIST_NODE_2_FontUsage);
                xeFontUsage.InnerText = String.Empty;
                XmlElement xeLoadingStatus = xdFontListXml.CreateElement(ARAP_FontList.FONTLIST_NODE_3_LoadingStatus);
                xeLoadingStatus.InnerText = String.Empty;
                XmlElement xeFavorite = xdFontListXml.CreateElement(ARAP_FontList.FONTLIST_NODE_3_Favorite);
                xeFavorite.InnerText = String.Empty;
                XmlElement xeLasUsingDate = xdFontListXml.CreateElement(ARAP_FontList.FONTLIST_NODE_3_LastUsingDate);
                xeLasUsingDate.InnerText = String.Empty;
                XmlElement xeFileName = xdFontListXml.CreateElement(ARAP_FontList.FONTLIST_NODE_3_FileName);
                xeFileName.InnerText = String.Empty;

                // Children are appended in a fixed order, giving every font item the same element
                // sequence under FontInfo, FontAuth and FontUsage.
                xeFontInfo.AppendChild(xeFontNameLocal);
                xeFontInfo.AppendChild(xeFontNameGlobal);
                xeFontInfo.AppendChild(xeSearchName);
                xeFontInfo.AppendChild(xeVisible);
                xeFontInfo.AppendChild(xeMark);
                xeFontInfo.AppendChild(xeSerial);
                xeFontInfo.AppendChild(xeFamilyId);
                xeFontInfo.AppendChild(xeWeightId);
                xeFontInfo.AppendChild(xeSampleId);
                xeFontInfo.AppendChild(xeTagIdList);
                xeFontInfo.AppendChild(xeFileVersion);
                xeFontInfo.AppendChild(xeFileFormat);
                xeFontInfo.AppendChild(xeFileSize);
                xeFontInfo.AppendChild(xeFileContent);

                xeFontAuth.AppendChild(xeAuthMode);
                xeFontAuth.AppendChild(xeStartDate);
                xeFontAuth.AppendChild(xeEndDate);

                xeFontUsage.AppendChild(xeLoadingStatus);
                xeFontUsage.AppendChild(xeFavorite);
                xeFontUsage.AppendChild(xeLasUsingDate);
                xeFontUsage.AppendChild(xeFileName);

                xeFontItemBuff.AppendChild(xeFontInfo);
                xeFontItemBuff.AppendChild(xeFontAuth);
                xeFontItemBuff.AppendChild(xeFontUsage);

                // Collected unsorted; the element belongs to xdFontListXml but is not yet attached
                // to any parent.
                xeFontItem.Add(xeFontItemBuff);
            }

            // sorting as ASC
            xeFontItem.Sort(delegate(XmlElement x, XmlElement y)
            {
                // Ids are compared as strings with String.CompareTo, so ordering is textual: for
                // ids "2", "10" and "9" the result is "10", "2", "9".
                return x.Attributes[ARAP_FontList.FONTLIST_ATTR_1_FontId].Value.CompareTo(y.Attributes[ARAP_FontList.FONTLIST_ATTR_1_FontId].Value);
            });

            // The loop bound reuses the JSON entry count, which equals xeFontItem.Count because
            // the build loop adds exactly one item per entry.
            for (int i = 0; i < xnFontListJson.ChildNodes.Count; i++)
            {
                xeRootXmlFontList.AppendChild(xeFontItem[i]);
            }

            // The font document gets its root only after all items are attached.
            xdFontListXml.AppendChild(xeRootXmlFontList);
            /*======================================================================*/

            XmlDocument xdTagListXml = new XmlDocument();
            XmlElement xeRootXmlTagList = xdTagListXml.CreateElement(ARAP_FontList.TAGLIST_NODE_0_TagList);

            // Tags are appended in the order the server sends them; a missing id or name yields an
            // empty attribute or empty text.
            for (int nTagIndex = 0; nTagIndex < xnTagListJson.ChildNodes.Count; nTagIndex++)
            {
                String strJsonTagId = String.Empty;
                try { strJsonTagId = xnTagListJson.ChildNodes[nTagIndex].SelectSingleNode(API_DATA_NAME_TagList_TagId).InnerText; } catch { }
                String strJsonTagName = String.Empty;
                try { strJsonTagName = xnTagListJson.ChildNodes[nTagIndex].SelectSingleNode(API_DATA_NAME_TagList_Name).InnerText; } catch { }

                // TagList -> TagItem
                XmlElement xeTagItemBuff = xdTagListXml.CreateElement(ARAP_FontList.TAGLIST_NODE_1_TagItem);
                xeTagItemBuff.SetAttribute(ARAP_FontList.TAGLIST_ATTR_1_TagId, strJsonTagId);
                // Setting InnerText after SetAttribute leaves the attribute in place; the tag name
                // becomes the only text content of the item.
                xeTagItemBuff.InnerText = strJsonTagName;

                xeRootXmlTagList.AppendChild(xeTagItemBuff);
            }

            xdTagListXml.AppendChild(xeRootXmlTagList);
            /*======================================================================*/

            XmlDocument xdSampleListXml = new XmlDocument();
            XmlElement xeRootXmlPreviewList = xdSampleListXml.CreateElement(ARAP_FontList.SAMPLELIST_NODE_0_SampleList);

            // Preview entries become SampleItem elements under the SampleList root, keeping server
            // order.
            for (int nSampleIndex = 0; nSampleIndex < xnSampleListJson.ChildNodes.Count; nSampleIndex++)
            {
                String strJsonSampleId = String.Empty;
                try { strJsonSampleId = xnSampleListJson.ChildNodes[nSampleIndex].SelectSingleNode(API_DATA_NAME_PreviewList_PreviewShowId).InnerText; } catch { }
                String strJsonShowContent = String.Empty;
                try { strJsonShowContent = xnSampleListJson.ChildNodes[nSampleIndex].SelectSingleNode(API_DATA_NAME_PreviewList_ShowContent).InnerText; } catch { }

                // ShowList -> ShowItem
                XmlElement xeSampleItemBuff = xdSampleListXml.CreateElement(ARAP_FontList.SAMPLELIST_NODE_1_SampleItem);
                xeSampleItemBuff.SetAttribute(ARAP_FontList.SAMPLELIST_ATTR_1_SampleId, strJsonSampleId);
                xeSampleItemBuff.InnerText = strJsonShowContent;

                xeRootXmlPreviewList.AppendChild(xeSampleItemBuff);
            }

            xdSampleListXml.AppendChild(xeRootXmlPreviewList);
            /*======================================================================*/

            XmlDocument xdWeightListXml = new XmlDocument();
            XmlElement xeRootXmlWeightList = xdWeightListXml.CreateElement(ARAP_FontList.WEIGHTLIST_NODE_0_WeightList);

            // Weights follow the same pattern as tags: id attribute, name as text, server order,
            // empty strings for missing fields.
            for (int nWeightIndex = 0; nWeightIndex < xnWeightListJson.ChildNodes.Count; nWeightIndex++)
            {
                String strJsonWeightId = String.Empty;
                try { strJsonWeightId = xnWeightListJson.ChildNodes[nWeightIndex].SelectSingleNode(API_DATA_NAME_WeightList_WeightId).InnerText; } catch { }
                String strJsonWeightName = String.Empty;
                try { strJsonWeightName = xnWeightListJson.ChildNodes[nWeightIndex].SelectSingleNode(API_DATA_NAME_WeightList_Name).InnerText; } catch { }

                // WeightList -> WeightItem
                XmlElement xeWeightItemBuff = xdWeightListXml.CreateElement(ARAP_FontList.WEIGHTLIST_NODE_1_WeightItem);
                xeWeightItemBuff.SetAttribute(ARAP_FontList.WEIGHTLIST_ATTR_1_WeightId, strJsonWeightId);
                xeWeightItemBuff.InnerText = strJsonWeightName;

                xeRootXmlWeightList.AppendChild(xeWeightItemBuff);
            }

            xdWeightListXml.AppendChild(xeRootXmlWeightList);
            /*======================================================================*/

            XmlDocument xdFamilyListXml = new XmlDocument();
            XmlElement xeRootXmlFamilyList = xdFamilyListXml.CreateElement(ARAP_FontList.FAMILYLIST_NODE_0_FamilyList);

            // Each family becomes one item with id and mark as attributes and local name, global
            // name, update order and recommend order as child elements.
            for (int nFamilyIndex = 0; nFamilyIndex < xnFamilyListJson.ChildNodes.Count; nFamilyIndex++)
            {
                String strJsonFamilyFontId = String.Empty;
                try { strJsonFamilyFontId = xnFamilyListJson.ChildNodes[nFamilyIndex].SelectSingleNode(API_DATA_NAME_FamilyFontList_FamilyFontId).InnerText; } catch { }
                String strJsonNameLocal = String.Empty;
                try { strJsonNameLocal = xnFamilyListJson.ChildNodes[nFamilyIndex].SelectSingleNode(API_DATA_NAME_FamilyFontList_NameLocal).InnerText; } catch { }
                String strJsonNameGlobal = String.Empty;
                try { strJsonNameGlobal = xnFamilyListJson.ChildNodes[nFamilyIndex].SelectSingleNode(API_DATA_NAME_FamilyFontList_NameGlobal).InnerText; } catch { }
                String strJsonUpdateOrder = String.Empty;
                try { strJsonUpdateOrder = xnFamilyListJson.ChildNodes[nFamilyIndex].SelectSingleNode(API_DATA_NAME_FamilyFontList_UpdateOrder).InnerText; } catch { }
                String strJsonRecommendOrder = String.Empty;
                try { strJsonRecommendOrder = xnFamilyListJson.ChildNodes[nFamilyIndex].SelectSingleNode(API_DATA_NAME_FamilyFontList_RecommendOrder).InnerText; } catch { }
                String strJsonMark = String.Empty;
                try { strJsonMark = xnFamilyListJson.ChildNodes[nFamilyIndex].SelectSingleNode(API_DATA_NAME_FamilyFontList_Mark).InnerText; } catch { }

                // FamilyList -> FamilyItem
                XmlElement xeFamilyItemBuff = xdFamilyListXml.CreateElement(ARAP_FontList.FAMILYLIST_NODE_1_FamilyItem);
                // Mark is read from the family entry itself here, separate from the per-font mark
                // copied into each font item.
                xeFamilyItemBuff.SetAttribute(ARAP_FontList.FAMILYLIST_ATTR_1_FamilyId, strJsonFamilyFontId);
                xeFamilyItemBuff.SetAttribute(ARAP_FontList.FAMILYLIST_ATTR_1_Mark, strJsonMark);
                xeFamilyItemBuff.InnerText = String.Empty;

                XmlElement xeNameLocal = xdFamilyListXml.CreateElement(ARAP_FontList.FAMILYLIST_NODE_2_NameLocal);
                xeNameLocal.InnerText = strJsonNameLocal;
                XmlElement xeNameGlobal = xdFamilyListXml.CreateElement(ARAP_FontList.FAMILYLIST_NODE_2_NameGlobal);
                xeNameGlobal.InnerText = strJsonNameGlobal;
                XmlElement xeUpdateOrder = xdFamilyListXml.CreateElement(ARAP_FontList.FAMILYLIST_NODE_2_UpdateOrder);
                xeUpdateOrder.InnerText = strJsonUpdateOrder;
                XmlElement xeRecommendOrder = xdFamilyListXml.CreateElement(ARAP_FontList.FAMILYLIST_NODE_2_RecommendOrder);
                xeRecommendOrder.InnerText = strJsonRecommendOrder;

                xeFamilyItemBuff.AppendChild(xeNameLocal);
                xeFamilyItemBuff.AppendChild(xeNameGlobal);
                xeFamilyItemBuff.AppendChild(xeUpdateOrder);
                xeFamilyItemBuff.AppendChild(xeRecommendOrder);

                xeRootXmlFamilyList.AppendChild(xeFamilyItemBuff);
            }

            // This completes the last of the five standalone documents; the loads that follow copy
            // each into its shared ARAP_FontList document through OuterXml and LoadXml, so the
            // shared ones change only after all five were built without an exception.
            xdFamilyListXml.AppendChild(xeRootXmlFamilyList);
            /*======================================================================*/

            ARAP_FontList.xdFontListNew.LoadXml(xdFontListXml.OuterXml);
            ARAP_FontList.xdTagListNew.LoadXml(xdTagListXml.OuterXml);
            ARAP_FontList.xdSampleListNew.LoadXml(xdSampleListXml.OuterXml);
            ARAP_FontList.xdWeightListNew.LoadXml(xdWeightListXml.OuterXml);
            ARAP_FontList.xdFamilyListNew.LoadXml(xdFamilyListXml.OuterXml);

            // Reached only after all five shared documents were reloaded; FENVINO_FontList_Start
            // then logs completion and returns this value.
            return ERRORCODE_OK;
        }
    }
}
