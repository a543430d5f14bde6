/*
 * Fetches the group list the server returns for the member and device in the request, and loads it
 * into ARAP_GroupList.xdUserGroupListNew in the local XML layout. Start runs four stages in order,
 * each taking the previous stage's output string: it posts member and device details, reads
 * error_code and result from the JSON envelope, Base64-decodes and decrypts result, and rebuilds
 * the list. The first negative stage code is returned at once and the later stages are skipped.
 */
using System;
using System.Xml;

namespace FontManagerClient.FENVINO_WebClient
{
	public class FENVINO_UserGroupList
	{
		private static readonly string	API_ADDR		= "api/group/userlist";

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
		/// Success is the exact string "0"; any other error_code, even "00", is treated as a
		/// rejection.
		/// </summary>
		private static readonly string API_RESPONSE_VALUE_SafeErrorCode	= "0";

		private static readonly string API_DATA_NAME_GroupId		= "group_id";
		private static readonly string API_DATA_NAME_Date			= "date";
		private static readonly string API_DATA_NAME_Name			= "name";

		/// <summary>
		/// Returns ERRORCODE_OK only after the user group document has been reloaded; otherwise it
		/// returns the failing stage's negative code.
		/// </summary>
		public Int32 FENVINO_UserGroupList_Start()
		{
			int re = 0;
			ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, "WEB: GetUGL\r\n");


			string strJsonResponse = string.Empty;
			re = FENVINO1_UserGroupList_ConnectServer(out strJsonResponse);
			if(re < 0)  return re;

			string strResult = string.Empty;
			re = FENVINO1_UserGroupList_ParseResponse(out strResult, strJsonResponse);
			if(re < 0)  return re;

			string strData = string.Empty;
			re = FENVINO1_UserGroupList_DecryptData(out strData, strResult);
			if(re < 0)  return re;

			re = FENVINO1_UserGroupList_ParseData(strData);
			if(re < 0)  return re;

			return ERRORCODE_OK;
		}

		private Int32 FENVINO1_UserGroupList_ConnectServer(out string strJsonResponse)
		{
			strJsonResponse = string.Empty;

			string strMemberId = ARAP_UserInfo.strMemberId;
			string strMemberPwEnaB64 = ARAP_UserInfo.strMemberPwEnaB64;
			string strDeviceId = ARAP_CurrentDevice.strDeviceId;

			string strClientDate;
			DateTime aClientDate = DateTime.Now;
			aClientDate = aClientDate.ToUniversalTime();
			// The client time is sent as UTC in yyyyMMddHHmmss form, fourteen digits on a 24-hour
			// clock.
			strClientDate = aClientDate.ToString("yyyyMMddHHmmss");
			string strClientApVer = ARAP_VersionInfo.strAppVersion;
			string strOsVersion = ARAP_CurrentDevice.strDeviceOsVersion;
			string strLanCode = ARAP_UserConfig.strLanguageCode;
			// The seven name=value pairs are joined with & in this fixed order, and the values are
			// inserted as they are, without URL escaping.
			string strQuery = API_REQUEST_NAME_MemberId			+ @"=" + strMemberId
							  + @"&" +
							  API_REQUEST_NAME_MemberPwEnaB64	+ @"=" + strMemberPwEnaB64
							  + @"&" +
							  API_REQUEST_NAME_DeviceId			+ @"=" + strDeviceId
							  + @"&" +
							  API_REQUEST_NAME_ClientDate		+ @"=" + strClientDate
							  + @"&" +
							  API_REQUEST_NAME_ClientApVer		+ @"=" + strClientApVer
							  + @"&" +
							  API_REQUEST_NAME_DeviceOsVersion	+ @"=" + strOsVersion
							  + @"&" +
							  API_REQUEST_NAME_LanguageCode		+ @"=" + strLanCode;

			ARAP_WebApi aWebApi = new ARAP_WebApi();
			// A post failure and an empty response body both yield ERRORCODE_Failed_ConnectServer.
			if(aWebApi.WA_WebApiPost(out strJsonResponse, API_ADDR, strQuery) != ARAP_WebApi.ERRORCODE_OK || string.IsNullOrEmpty(strJsonResponse))
			{
				return ERRORCODE_Failed_ConnectServer;
			}
			return ERRORCODE_OK;
		}

		private Int32 FENVINO1_UserGroupList_ParseResponse(out string strResult, string strJsonResponse)
		{
			strResult = string.Empty;
			XmlDocument xdResponse = ARAP_Json.JS_JsonStrToXmlTree(strJsonResponse);
			if(xdResponse == null || xdResponse.ChildNodes.Count == 0)
			{
				return ERRORCODE_Failed_JsonToXml;
			}
			string strErrorCode = string.Empty;
			string strErrorMessage = string.Empty;
			// If any of the three envelope keys is missing, InnerText is read on a null node and
			// throws, and the catch returns ERRORCODE_Failed_GetResult.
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
			// The code is checked only after result has been read. An envelope without result is
			// therefore reported as -3 even when the server rejected the call.
			if(!strErrorCode.Equals(API_RESPONSE_VALUE_SafeErrorCode))
			{
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI, string.Format("WEB: Server ErrorCode {0}\r\n", strErrorCode));


                return ERRORCODE_Failed_ServerRejected;
			}
			return ERRORCODE_OK;
		}

		private Int32 FENVINO1_UserGroupList_DecryptData(out string strData, string strDataEncB64)
		{
			strData = string.Empty;
			byte[] btDataEnc = Convert.FromBase64String(strDataEncB64);
			// Decryption uses ARAP_Parameter.strTeltefenKey and the device key, the same pair as
			// the other group requests. An empty UTF-8 result is reported as
			// ERRORCODE_Failed_Decrypt.
			byte[] btData = ARAP_Encryptor.EN_DecryptBytes(btDataEnc, ARAP_Parameter.strTeltefenKey, ARAP_DeviceInfo.strDeviceKey);
			strData = System.Text.Encoding.UTF8.GetString(btData);
			if(string.IsNullOrEmpty(strData))
			{
				return ERRORCODE_Failed_Decrypt;
			}
			return ERRORCODE_OK;
		}

		private Int32 FENVINO1_UserGroupList_ParseData(string strJsonData)
		{
			XmlDocument xdJsonData = ARAP_Json.JS_JsonStrToXmlTree(strJsonData);
			if(xdJsonData == null || xdJsonData.ChildNodes.Count == 0)
			{
				return ERRORCODE_Failed_JsonToXml;
			}
			// The list is the first child of the payload root, and each of its children is one
			// group entry.
			XmlNode xnUserGroupList = xdJsonData.ChildNodes[0].ChildNodes[0];

			XmlDocument xdUserGroupListNew = new XmlDocument();

			XmlElement xeUserGroupList = xdUserGroupListNew.CreateElement(ARAP_GroupList.USERGROUPLIST_NODE_0_UserGroupList);
			xeUserGroupList.SetAttribute(ARAP_GroupList.USERGROUPLIST_ATTR_0_Date, string.Empty);

			for(int i = 0; i < xnUserGroupList.ChildNodes.Count; i++)
			{
				string strGropuId		= string.Empty;
				string strDate			= string.Empty;
				string strName			= string.Empty;

				XmlElement xeGroupItem	= xdUserGroupListNew.CreateElement(ARAP_GroupList.USERGROUPLIST_NODE_1_GroupItem);
				// A missing group_id or date becomes an empty value in the catch, and the finally
				// sets the attribute either way, so every item carries both attributes. A missing
				// name still produces an empty name element, so each item always has exactly one.
				try
				{
					strGropuId	= xnUserGroupList.ChildNodes[i].SelectSingleNode(API_DATA_NAME_GroupId).InnerText;
				}
				catch
				{
					strGropuId	= string.Empty;
				}
				finally
				{
					xeGroupItem.SetAttribute(ARAP_GroupList.USERGROUPLIST_ATTR_1_GroupId, strGropuId);
				}
				try
				{
					strDate	= xnUserGroupList.ChildNodes[i].SelectSingleNode(API_DATA_NAME_Date).InnerText;
				}
				catch
				{
					strDate	= string.Empty;
				}
				finally
				{
					xeGroupItem.SetAttribute(ARAP_GroupList.USERGROUPLIST_ATTR_1_Date, strDate);
				}
				try
				{
					strName	= xnUserGroupList.ChildNodes[i].SelectSingleNode(API_DATA_NAME_Name).InnerText;
				}
				catch
				{
					strName	= string.Empty;
				}
				finally
				{
					XmlElement xeName = xdUserGroupListNew.CreateElement(ARAP_GroupList.USERGROUPLIST_NODE_2_Name);
					xeName.InnerText = strName;
					xeGroupItem.AppendChild(xeName);
				}
				xeUserGroupList.AppendChild(xeGroupItem);
			}
			xdUserGroupListNew.AppendChild(xeUserGroupList);

			// LoadXml replaces the content of the existing shared document in place.
			// ARAP_GroupList.xdUserGroupListNew must therefore already be an XmlDocument instance,
			// and every holder of that object sees the new list.
			ARAP_GroupList.xdUserGroupListNew.LoadXml(xdUserGroupListNew.OuterXml);

			return ERRORCODE_OK;
		}
	}
}
