/*
 * Downloads the list of shared groups and stores it in ARAP_GroupList.xdSharedGroupListNew as a
 * newly built XML document. Start chains four stages, each taking the previous stage's output
 * string: it posts member and device details, pulls error_code and result out of the JSON
 * envelope, Base64-decodes and decrypts result, and maps the decrypted list into the local element
 * layout. A negative code from any stage ends the chain and is returned. The stored document is
 * replaced only when the last stage runs.
 */
using System;
using System.Xml;

namespace FontManagerClient.FENVINO_WebClient
{
	public class FENVINO_SharedGroupList
	{
		private static readonly string	API_ADDR		= "api/group/list";

		/// <summary>
		/// Zero means success and every failure is negative, which is what Start tests with re &lt;
		/// 0.
		/// </summary>
		public static readonly int ERRORCODE_OK						= 0;
		public static readonly int ERRORCODE_Failed_ConnectServer	= -1;
		public static readonly int ERRORCODE_Failed_JsonToXml		= -2;
		public static readonly int ERRORCODE_Failed_GetResult		= -3;
		public static readonly int ERRORCODE_Failed_Decrypt			= -4;
		public static readonly int ERRORCODE_Failed_ParseData		= -5;
		public static readonly int ERRORCODE_Failed_ServerRejected	= -6;       //校验数据失败

		private static readonly string	API_REQUEST_NAME_ClientDate			= "client_date";
		private static readonly string	API_REQUEST_NAME_MemberId			= "member_id";
		private static readonly string	API_REQUEST_NAME_MemberPwEnaB64		= "member_pw";
		private static readonly string	API_REQUEST_NAME_DeviceId			= "device_id";
		private static readonly string	API_REQUEST_NAME_DeviceOsVersion	= "os_version";
		private static readonly string	API_REQUEST_NAME_LanguageCode		= "language_code";
		private static readonly string	API_REQUEST_NAME_ClientApVer		= "client_ap_ver";

		private static readonly string API_RESPONSE_NAME_ErrorCode		= "error_code";
		private static readonly string API_RESPONSE_NAME_ErrorMsg		= "error_msg";
		private static readonly string API_RESPONSE_NAME_Result			= "result";
		/// <summary>
		/// Equals compares the code as an exact string, so any other text, including "00", is taken
		/// as a rejection.
		/// </summary>
		private static readonly string API_RESPONSE_VALUE_SafeErrorCode	= "0";

		private static readonly string API_DATA_NAME_GroupId		= "group_id";
		private static readonly string API_DATA_NAME_Date			= "date";
		private static readonly string API_DATA_NAME_NameEng		= "name_eng";
		private static readonly string API_DATA_NAME_NameCht		= "name_cht";
		private static readonly string API_DATA_NAME_NameChs		= "name_chs";
		private static readonly string API_DATA_NAME_NameJpn		= "name_jpn";

		/// <summary>
		/// Returns the first negative stage code, or ERRORCODE_OK once the new shared group
		/// document has been stored.
		/// </summary>
		public Int32 FENVINO_SharedGroupList_Start()
		{
			int re = 0;
			ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, "WEB: GetSGL\r\n");




			string strJsonResponse = string.Empty;
			re = FENVINO1_SharedGroupList_ConnectServer(out strJsonResponse);
			if(re < 0)  return re;

			string strResult = string.Empty;
			re = FENVINO1_SharedGroupList_ParseResponse(out strResult, strJsonResponse);
			if(re < 0)  return re;

			string strData = string.Empty;
			re = FENVINO1_SharedGroupList_DecryptData(out strData, strResult);
			if(re < 0)  return re;

			re = FENVINO1_SharedGroupList_ParseData(strData);
			if(re < 0)  return re;

			return ERRORCODE_OK;
		}

		private Int32 FENVINO1_SharedGroupList_ConnectServer(out string strJsonResponse)
		{
			strJsonResponse = string.Empty;

			string strMemberId = ARAP_UserInfo.strMemberId;
			string strMemberPwEnaB64 = ARAP_UserInfo.strMemberPwEnaB64;
			string strDeviceId = ARAP_CurrentDevice.strDeviceId;

			string strClientDate;
			DateTime aClientDate = DateTime.Now;
			aClientDate = aClientDate.ToUniversalTime();
			// The client time is sent in UTC as yyyyMMddHHmmss: fourteen digits with a 24-hour
			// clock.
			strClientDate = aClientDate.ToString("yyyyMMddHHmmss");
			string strClientApVer = ARAP_VersionInfo.strAppVersion;
			string strOsVersion = ARAP_CurrentDevice.strDeviceOsVersion;
			string strLanCode = ARAP_UserConfig.strLanguageCode;
			// Every value except member_pw goes through Uri.EscapeDataString, and a null is first
			// replaced by an empty string because EscapeDataString throws on null. A member ID of
			// a b&c is sent as a%20b%26c, so it cannot break the & and = split.
			string strQuery = API_REQUEST_NAME_MemberId			+ @"=" + Uri.EscapeDataString(strMemberId ?? string.Empty)
							  + @"&" +
							  API_REQUEST_NAME_MemberPwEnaB64	+ @"=" + strMemberPwEnaB64
							  + @"&" +
							  API_REQUEST_NAME_DeviceId			+ @"=" + Uri.EscapeDataString(strDeviceId ?? string.Empty)
							  + @"&" +
							  API_REQUEST_NAME_ClientDate		+ @"=" + Uri.EscapeDataString(strClientDate ?? string.Empty)
							  + @"&" +
							  API_REQUEST_NAME_ClientApVer		+ @"=" + Uri.EscapeDataString(strClientApVer ?? string.Empty)
							  + @"&" +
							  API_REQUEST_NAME_DeviceOsVersion	+ @"=" + Uri.EscapeDataString(strOsVersion ?? string.Empty)
							  + @"&" +
							  API_REQUEST_NAME_LanguageCode		+ @"=" + Uri.EscapeDataString(strLanCode ?? string.Empty);

			ARAP_WebApi aWebApi = new ARAP_WebApi();
			// A failed post and an empty body both become ERRORCODE_Failed_ConnectServer.
			if(aWebApi.WA_WebApiPost(out strJsonResponse, API_ADDR, strQuery) != ARAP_WebApi.ERRORCODE_OK || string.IsNullOrEmpty(strJsonResponse))
			{
				return ERRORCODE_Failed_ConnectServer;
			}
			return ERRORCODE_OK;
		}

		private Int32 FENVINO1_SharedGroupList_ParseResponse(out string strResult, string strJsonResponse)
		{
			strResult = string.Empty;
			// The envelope is read from the first child of the converted XML tree. A null or
			// childless tree means the JSON could not be converted.
			XmlDocument xdResponse = ARAP_Json.JS_JsonStrToXmlTree(strJsonResponse);
			if(xdResponse == null || xdResponse.ChildNodes.Count == 0)
			{
				return ERRORCODE_Failed_JsonToXml;
			}
			string strErrorCode = string.Empty;
			string strErrorMessage = string.Empty;
			// If error_code, error_msg or result is missing, SelectSingleNode returns null and the
			// InnerText access throws; the catch turns that into ERRORCODE_Failed_GetResult.
			try
			{
				strErrorCode		= xdResponse.ChildNodes[0].SelectSingleNode(API_RESPONSE_NAME_ErrorCode).InnerText;
				strErrorMessage		= xdResponse.ChildNodes[0].SelectSingleNode(API_RESPONSE_NAME_ErrorMsg).InnerText;
				strResult			= xdResponse.ChildNodes[0].SelectSingleNode(API_RESPONSE_NAME_Result).InnerText;
			}
			catch
			{
				return ERRORCODE_Failed_GetResult;
			}
			if(!strErrorCode.Equals(API_RESPONSE_VALUE_SafeErrorCode))
			{
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI, string.Format("WEB: Server ErrorCode {0}\r\n", strErrorCode));


                return ERRORCODE_Failed_ServerRejected;
			}
			return ERRORCODE_OK;
		}

		private Int32 FENVINO1_SharedGroupList_DecryptData(out string strData, string strDataEncB64)
		{
			strData = string.Empty;
			// Convert.FromBase64String throws a FormatException on malformed text, so that case
			// leaves Start as an exception rather than a return code.
			byte[] btDataEnc = Convert.FromBase64String(strDataEncB64);
			byte[] btData = ARAP_Encryptor.EN_DecryptBytes(btDataEnc, ARAP_Parameter.strTeltefenKey, ARAP_DeviceInfo.strDeviceKey);
			strData = System.Text.Encoding.UTF8.GetString(btData);
			// An empty decoded string is the only case reported as ERRORCODE_Failed_Decrypt.
			if(string.IsNullOrEmpty(strData))
			{
				return ERRORCODE_Failed_Decrypt;
			}
			return ERRORCODE_OK;
		}

		private Int32 FENVINO1_SharedGroupList_ParseData(string strJsonData)
		{
			XmlDocument xdJsonData = ARAP_Json.JS_JsonStrToXmlTree(strJsonData);
			if(xdJsonData == null || xdJsonData.ChildNodes.Count == 0)
			{
				return ERRORCODE_Failed_JsonToXml;
			}
			// The list is taken from the first child of the payload's root, and each of that
			// node's children is one group entry.
			XmlNode xnSharedGroupList = xdJsonData.ChildNodes[0].ChildNodes[0];

			XmlDocument xdSharedGroupListNew = new XmlDocument();

			// The new document has one root list element with an empty date attribute. Under it is
			// one group item per source entry, kept in source order.
			XmlElement xeSharedGroupList = xdSharedGroupListNew.CreateElement(ARAP_GroupList.SHAREDGROUPLIST_NODE_0_SharedGroupList);
			xeSharedGroupList.SetAttribute(ARAP_GroupList.SHAREDGROUPLIST_ATTR_0_Date, string.Empty);

			for(int i = 0; i < xnSharedGroupList.ChildNodes.Count; i++)
			{
				string strGropuId		= string.Empty;
				string strDate			= string.Empty;
				string strNameEng		= string.Empty;
				string strNameCht		= string.Empty;
				string strNameChs		= string.Empty;
				string strNameJpn		= string.Empty;

				XmlElement xeGroupItem	= xdSharedGroupListNew.CreateElement(ARAP_GroupList.SHAREDGROUPLIST_NODE_1_GroupItem);
				// Each field is read in its own try block, so a missing key empties only that
				// field. The finally blocks make sure every item still gets both attributes and
				// all four name elements. An entry with only group_id yields that ID, an empty
				// date and four empty name elements.
				try
				{
					strGropuId	= xnSharedGroupList.ChildNodes[i].SelectSingleNode(API_DATA_NAME_GroupId).InnerText;
				}
				catch
				{
					strGropuId	= string.Empty;
				}
				finally
				{
					xeGroupItem.SetAttribute(ARAP_GroupList.SHAREDGROUPLIST_ATTR_1_GroupId, strGropuId);
				}
				try
				{
					strDate	= xnSharedGroupList.ChildNodes[i].SelectSingleNode(API_DATA_NAME_Date).InnerText;
				}
				catch
				{
					strDate	= string.Empty;
				}
				finally
				{
					xeGroupItem.SetAttribute(ARAP_GroupList.SHAREDGROUPLIST_ATTR_1_Date, strDate);
				}
				try
				{
					strNameEng	= xnSharedGroupList.ChildNodes[i].SelectSingleNode(API_DATA_NAME_NameEng).InnerText;
				}
				catch
				{
					strNameEng	= string.Empty;
				}
				finally
				{
					// Names are stored as child element text rather than attributes, always in the
					// order name_eng, name_cht, name_chs, name_jpn.
					XmlElement xeName = xdSharedGroupListNew.CreateElement(ARAP_GroupList.SHAREDGROUPLIST_NODE_2_NameEng);
					xeName.InnerText = strNameEng;
					xeGroupItem.AppendChild(xeName);
				}
				try
				{
					strNameCht	= xnSharedGroupList.ChildNodes[i].SelectSingleNode(API_DATA_NAME_NameCht).InnerText;
				}
				catch
				{
					strNameCht	= string.Empty;
				}
				finally
				{
					XmlElement xeName = xdSharedGroupListNew.CreateElement(ARAP_GroupList.SHAREDGROUPLIST_NODE_2_NameCht);
					xeName.InnerText = strNameCht;
					xeGroupItem.AppendChild(xeName);
				}
				try
				{
					strNameChs	= xnSharedGroupList.ChildNodes[i].SelectSingleNode(API_DATA_NAME_NameChs).InnerText;
				}
				catch
				{
					strNameChs	= string.Empty;
				}
				finally
				{
					XmlElement xeName = xdSharedGroupListNew.CreateElement(ARAP_GroupList.SHAREDGROUPLIST_NODE_2_NameChs);
					xeName.InnerText = strNameChs;
					xeGroupItem.AppendChild(xeName);
				}
				try
				{
					strNameJpn	= xnSharedGroupList.ChildNodes[i].SelectSingleNode(API_DATA_NAME_NameJpn).InnerText;
				}
				catch
				{
					strNameJpn	= string.Empty;
				}
				finally
				{
					XmlElement xeName = xdSharedGroupListNew.CreateElement(ARAP_GroupList.SHAREDGROUPLIST_NODE_2_NameJpn);
					xeName.InnerText = strNameJpn;
					xeGroupItem.AppendChild(xeName);
				}
				xeSharedGroupList.AppendChild(xeGroupItem);
			}
			xdSharedGroupListNew.AppendChild(xeSharedGroupList);

			// A new XmlDocument is loaded from the built markup and replaces the previous shared
			// object rather than editing it. Anything still holding the old instance keeps the old
			// content.
			ARAP_GroupList.xdSharedGroupListNew = new XmlDocument();
			ARAP_GroupList.xdSharedGroupListNew.LoadXml(xdSharedGroupListNew.OuterXml);


			return ERRORCODE_OK;
		}
	}
}
