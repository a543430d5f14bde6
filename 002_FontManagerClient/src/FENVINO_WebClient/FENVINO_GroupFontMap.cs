/*
 * Fetches the server's group-to-font assignment and turns it into a "T"/"F" matrix over the shared
 * groups and fonts already loaded locally. Start runs four stages in order, and each stage's
 * output string is the next stage's input: it posts member and device details, unwraps the JSON
 * envelope, Base64-decodes and decrypts the result, then deserializes the payload. The first stage
 * that returns a negative code stops the chain, and that code is returned unchanged. Only the last
 * stage writes state: three lists on ARAP_GroupList, whose rows and columns come from
 * ARAP_FontList.xdFontList and ARAP_GroupList.xdSharedGroupList.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Web.Script.Serialization;

namespace FontManagerClient.FENVINO_WebClient
{
	public class FENVINO_GroupFontMap
	{
		public static readonly string API_ADDR = "api/group/font";

		public static readonly int ERRORCODE_OK = 0;
		public static readonly int ERRORCODE_Failed_ConnectServer = -1;
		public static readonly int ERRORCODE_Failed_JsonToXml = -2;
		public static readonly int ERRORCODE_Failed_GetResult = -3;
		public static readonly int ERRORCODE_Failed_Decrypt = -4;
		public static readonly int ERRORCODE_Failed_ParseData = -5;
		public static readonly int ERRORCODE_Failed_ServerRejected = -6;       //校验数据失败

		private static readonly string API_REQUEST_NAME_ClientDate = "client_date";
		private static readonly string API_REQUEST_NAME_MemberId = "member_id";
		private static readonly string API_REQUEST_NAME_MemberPwEnaB64 = "member_pw";
		private static readonly string API_REQUEST_NAME_DeviceId = "device_id";
		private static readonly string API_REQUEST_NAME_DeviceOsVersion = "os_version";
		private static readonly string API_REQUEST_NAME_LanguageCode = "language_code";
		private static readonly string API_REQUEST_NAME_ClientApVer = "client_ap_ver";
		private static readonly string API_REQUEST_NAME_GroupId = "group_id";

		private static readonly string API_RESPONSE_NAME_ErrorCode = "error_code";
		private static readonly string API_RESPONSE_NAME_ErrorMsg = "error_msg";
		private static readonly string API_RESPONSE_NAME_Result = "result";
		/// <summary>
		/// Equals compares the error code as an exact string, so only "0" passes; "00" or " 0"
		/// counts as a server rejection.
		/// </summary>
		private static readonly string API_RESPONSE_VALUE_SafeErrorCode = "0";

		private static readonly string API_DATA_NAME_Version = "version";
		private static readonly string API_DATA_NAME_FontIdList = "font_id_list";
		private static readonly string API_DATA_NAME_FontId = "font_id";

		/// <summary>
		/// ParseData deserializes into this type with JavaScriptSerializer, which binds by member
		/// name. The decrypted JSON therefore needs a GroupFontData array whose objects use the
		/// keys group_id and font_id_list.
		/// </summary>
		public class ArApiReturnType
		{
			public List<ArApiGroupData> GroupFontData;
		}

		public class ArApiGroupData
		{
			public string group_id;
			public List<string> font_id_list;
		}

		/// <summary>
		/// Returns ERRORCODE_OK only when all four stages succeed. Otherwise it returns the failing
		/// stage's negative code and skips the later stages, so a failure before ParseData leaves
		/// ARAP_GroupList untouched.
		/// </summary>
		public Int32 FENVINO_GroupFontMap_Start()
		{
			int re = 0;
			ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, "WEB: Get SGFM\r\n");


			string strJsonResponse = string.Empty;
			re = FENVINO1_GroupFontMap_ConnectServer(out strJsonResponse);
			if (re < 0) return re;

			string strResult = string.Empty;
			re = FENVINO1_GroupFontMap_ParseResponse(out strResult, strJsonResponse);
			if (re < 0) return re;

			string strData = string.Empty;
			re = FENVINO1_GroupFontMap_DecryptData(out strData, strResult);
			if (re < 0) return re;

			re = FENVINO1_GroupFontMap_ParseData(strData);
			if (re < 0) return re;

			return ERRORCODE_OK;
		}

		private Int32 FENVINO1_GroupFontMap_ConnectServer(out string strJsonResponse)
		{
			strJsonResponse = string.Empty;

			string strMemberId = ARAP_UserInfo.strMemberId;
			string strMemberPwEnaB64 = ARAP_UserInfo.strMemberPwEnaB64;
			string strDeviceId = ARAP_CurrentDevice.strDeviceId;

			string strClientDate;
			DateTime aClientDate = DateTime.Now;
			aClientDate = aClientDate.ToUniversalTime();
			// The client time is sent in UTC as 14 digits, year first, with a 24-hour clock, so
			// 14:05:09 UTC ends in 140509.
			strClientDate = aClientDate.ToString("yyyyMMddHHmmss");
			string strClientApVer = ARAP_VersionInfo.strAppVersion;
			string strOsVersion = ARAP_CurrentDevice.strDeviceOsVersion;
			string strLanCode = ARAP_UserConfig.strLanguageCode;
			string strQuery = API_REQUEST_NAME_MemberId 		+ @"=" + strMemberId
							  + @"&" +
							  API_REQUEST_NAME_MemberPwEnaB64	+ @"=" + strMemberPwEnaB64
							  + @"&" +
							  API_REQUEST_NAME_DeviceId 		+ @"=" + strDeviceId
							  + @"&" +
							  API_REQUEST_NAME_ClientDate 		+ @"=" + strClientDate
							  + @"&" +
							  API_REQUEST_NAME_ClientApVer		+ @"=" + strClientApVer
							  + @"&" +
							  API_REQUEST_NAME_DeviceOsVersion 	+ @"=" + strOsVersion
							  + @"&" +
							  API_REQUEST_NAME_LanguageCode		+ @"=" + strLanCode;

			ARAP_WebApi aWebApi = new ARAP_WebApi();
			// A non-OK result from the post and an empty body both map to
			// ERRORCODE_Failed_ConnectServer, so an empty reply never reaches the JSON converter.
			if (aWebApi.WA_WebApiPost(out strJsonResponse, API_ADDR, strQuery) != ARAP_WebApi.ERRORCODE_OK || string.IsNullOrEmpty(strJsonResponse))
			{
				return ERRORCODE_Failed_ConnectServer;
			}
			return ERRORCODE_OK;
		}

		private Int32 FENVINO1_GroupFontMap_ParseResponse(out string strResult, string strJsonResponse)
		{
			strResult = string.Empty;
			XmlDocument xdResponse = ARAP_Json.JS_JsonStrToXmlTree(strJsonResponse);
			if (xdResponse == null || xdResponse.ChildNodes.Count == 0)
			{
				return ERRORCODE_Failed_JsonToXml;
			}
			string strErrorCode = string.Empty;
			string strErrorMessage = string.Empty;
			// SelectSingleNode returns null for a missing key, so reading InnerText throws. The
			// catch reports a missing error_code, error_msg or result as
			// ERRORCODE_Failed_GetResult.
			try
			{
				strErrorCode = xdResponse.ChildNodes[0].SelectSingleNode(API_RESPONSE_NAME_ErrorCode).InnerText;
				strErrorMessage = xdResponse.ChildNodes[0].SelectSingleNode(API_RESPONSE_NAME_ErrorMsg).InnerText;
				strResult = xdResponse.ChildNodes[0].SelectSingleNode(API_RESPONSE_NAME_Result).InnerText;
			}
			catch
			{
				return ERRORCODE_Failed_GetResult;
			}
			// The code is checked only after all three fields have been read. A non-zero code is
			// logged and returned as ERRORCODE_Failed_ServerRejected, and Start then never uses
			// strResult.
			if (!strErrorCode.Equals(API_RESPONSE_VALUE_SafeErrorCode))
			{
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI, string.Format("WEB: Server ErrorCode {0}\r\n", strErrorCode));


                return ERRORCODE_Failed_ServerRejected;
			}
			return ERRORCODE_OK;
		}

		private Int32 FENVINO1_GroupFontMap_DecryptData(out string strData, string strDataEncB64)
		{
			strData = string.Empty;
			// Malformed Base64 makes Convert.FromBase64String throw a FormatException rather than
			// return a code. Decryption takes ARAP_Parameter.strTeltefenKey together with the
			// device key.
			byte[] btDataEnc = Convert.FromBase64String(strDataEncB64);
			byte[] btData = ARAP_Encryptor.EN_DecryptBytes(btDataEnc, ARAP_Parameter.strTeltefenKey, ARAP_DeviceInfo.strDeviceKey);
			strData = System.Text.Encoding.UTF8.GetString(btData);
			if (string.IsNullOrEmpty(strData))
			{
				return ERRORCODE_Failed_Decrypt;
			}
			return ERRORCODE_OK;
		}

		private Int32 FENVINO1_GroupFontMap_ParseData(string strJsonData)
		{
			JavaScriptSerializer jsonParser = new JavaScriptSerializer();
			ArApiReturnType returnData = jsonParser.Deserialize<ArApiReturnType>(strJsonData);

			// A missing or empty GroupFontData array is reported as ERRORCODE_Failed_JsonToXml,
			// and the shared lists are not rebuilt.
			if (returnData.GroupFontData == null || returnData.GroupFontData.Count == 0)
			{
				return ERRORCODE_Failed_JsonToXml;
			}

			// The matrix size comes from the children of the first node in each loaded document.
			// Both documents must already hold a root element, because ChildNodes[0] is read
			// without a check.
			int iSharedFontNum = ARAP_FontList.xdFontList.ChildNodes[0].ChildNodes.Count;
			int iSharedGroupNum = ARAP_GroupList.xdSharedGroupList.ChildNodes[0].ChildNodes.Count;

			// Set sharedFontId list
			ARAP_GroupList.strListSharedFontIdNew = new List<string>();
			// IDs are taken in document order, so the j-th font item's ID becomes column j and the
			// i-th group item's ID becomes row i.
			for (int iFontIndex = 0; iFontIndex < iSharedFontNum; iFontIndex++)
			{
				ARAP_GroupList.strListSharedFontIdNew.Add(ARAP_FontList.xdFontList.ChildNodes[0].ChildNodes[iFontIndex].Attributes[ARAP_FontList.FONTLIST_ATTR_1_FontId].Value);
			}
			// Set sharedGroupId list
			ARAP_GroupList.strListSharedGroupIdNew = new List<string>();
			for (int iGroupIndex = 0; iGroupIndex < iSharedGroupNum; iGroupIndex++)
			{
				ARAP_GroupList.strListSharedGroupIdNew.Add(ARAP_GroupList.xdSharedGroupList.ChildNodes[0].ChildNodes[iGroupIndex].Attributes[ARAP_GroupList.SHAREDGROUPLIST_ATTR_1_GroupId].Value);
			}

			// Set map info to list (TF)
			ARAP_GroupList.strListListSharedGroupFontMapNew = new List<List<string>>();
			// Every cell starts as "F", so groups or fonts absent from the reply stay false. For
			// example, 2 groups by 3 fonts gives two rows of three "F".
			for (int iGroupIndex = 0; iGroupIndex < iSharedGroupNum; iGroupIndex++)
			{
				ARAP_GroupList.strListListSharedGroupFontMapNew.Add(new List<string>());
				for (int iFontIndex = 0; iFontIndex < iSharedFontNum; iFontIndex++)
				{
					ARAP_GroupList.strListListSharedGroupFontMapNew[iGroupIndex].Add("F");    // default is F
				}
			}
			// Set map info for every sharedGroupId, loop from GroupFontData
			for (int iProjectIndex = 0; iProjectIndex < returnData.GroupFontData.Count; iProjectIndex++)
			{
				// Reply entries whose group_id is not a shared group are skipped, and so are font
				// IDs outside the shared font list. Example: with shared groups [g1, g2] and fonts
				// [f1, f2, f3], an entry g2 with [f3, f9] sets row 1 to F, F, T and f9 is ignored.
				string strGroupId = returnData.GroupFontData[iProjectIndex].group_id;    		// sharedGroupId (current)
				// IndexOf returns the first match, so when an ID is duplicated only its first row,
				// or its first column in the lookup below, is ever marked "T".
				int iGroupIndex = ARAP_GroupList.strListSharedGroupIdNew.IndexOf(strGroupId);
				if (iGroupIndex >= 0) // group==sharedGroup
				{
					for (int iFontIndex = 0; iFontIndex < returnData.GroupFontData[iProjectIndex].font_id_list.Count; iFontIndex++)
					{
						string strFontId = returnData.GroupFontData[iProjectIndex].font_id_list[iFontIndex];
						int iSharedFontIndex = ARAP_GroupList.strListSharedFontIdNew.IndexOf(strFontId);
						if (iSharedFontIndex >= 0) // font==sharedFont
						{
							// match
							ARAP_GroupList.strListListSharedGroupFontMapNew[iGroupIndex][iSharedFontIndex] = "T";
						}
					}
				}
			}

			return ERRORCODE_OK;
		}
	}
}
