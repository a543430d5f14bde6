/*##########################################################################*//*
*	File	: FENVINO_NewsListOld.cs
*
*	Desc.	: News List Class
*
*/
using System;
/*--------------------------------------------------------------------------*/
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using System.Windows.Documents;
using Microsoft.Win32;
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;
/*--------------------------------------------------------------------------*/
using FontManagerClient.ARAP_Common;
/*==========================================================================*/

namespace FontManagerClient.FENVINO_WebClient
{
/// <summary>
/// Fetches the news list from the web service and rebuilds ARAP_NewsList.xdNewsListNew from it; the
/// public entry point is FENVINO_NewsList_Start.
/// </summary>
public class FENVINO_NewsListOld
{
//
//==========================================================================
private static readonly string API_ADDR = "api/news/list";
//
private static readonly bool FLAG_TestData_OverwriteParameters = false;
private static readonly bool FLAG_TestData_OverwriteSampleData = false;
//
public static readonly int ERRORCODE_OK = 0;
/// <summary>
/// Every failure code is negative and ERRORCODE_OK is zero. FENVINO_NewsList_Start stops at the
/// first stage that returns a value below zero and passes that code back unchanged, so the caller
/// can tell which stage failed.
/// </summary>
public static readonly int ERRORCODE_Failed_ConnectServer = -1;
public static readonly int ERRORCODE_Failed_JsonToXml = -2;
public static readonly int ERRORCODE_Failed_GetResult = -3;
public static readonly int ERRORCODE_Failed_Decrypt = -4;
public static readonly int ERRORCODE_Failed_ParseData = -5;
//
//==========================================================================
// API
//
private static readonly string API_REQUEST_NAME_ClientDate = "client_date";
/// <summary>
/// These are the form field names sent in the POST body that FENVINO1_NewsList_ConnectServer
/// builds, each joined to its value with '=' and separated by '&amp;'.
/// </summary>
private static readonly string API_REQUEST_NAME_MemberId = "member_id";
private static readonly string API_REQUEST_NAME_MemberPwEnaB64 = "member_pw";
private static readonly string API_REQUEST_NAME_DeviceId = "device_id";
private static readonly string API_REQUEST_NAME_DeviceOs = "device_os";
private static readonly string API_REQUEST_NAME_DeviceOsVersion = "os_version";
private static readonly string API_REQUEST_NAME_LanguageCode = "language_code";
private static readonly string API_REQUEST_NAME_ClientApVer = "client_ap_ver";
//
private static readonly string API_RESPONSE_NAME_ErrorCode = "error_code";
/// <summary>
/// These are the member names read from the top-level JSON object once ARAP_Json has turned the
/// response into XML; they are looked up under the document's first child.
/// </summary>
private static readonly string API_RESPONSE_NAME_ErrorMsg = "error_msg";
private static readonly string API_RESPONSE_NAME_Result = "result";
//
private static readonly string API_DATA_NAME_NewsList_NewsId = "news_id";
private static readonly string API_DATA_NAME_NewsList_Language = "language";
private static readonly string API_DATA_NAME_NewsList_Level = "level";
private static readonly string API_DATA_NAME_NewsList_StartDate = "start_date";
private static readonly string API_DATA_NAME_NewsList_EndDate = "end_date";
private static readonly string API_DATA_NAME_NewsList_NewsDate = "news_date";
private static readonly string API_DATA_NAME_NewsList_Title = "title";
private static readonly string API_DATA_NAME_NewsList_Content = "content";
private static readonly string API_DATA_NAME_NewsList_LinkList = "links_list";
private static readonly string API_DATA_NAME_NewsList_LinkList_Name = "name";
private static readonly string API_DATA_NAME_NewsList_LinkList_Link = "link";
//
//==========================================================================
private static readonly string API_SAMPLE_Data = "";
//
//==========================================================================
public int FENVINO_NewsList_Start()
{
// The same variable holds the return code of each stage in turn.
int iResult = 0;
//
//==========================================================================
ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, "WEB: Get NL (2.3)" + "\r\n");
//
//==========================================================================
string strJsonResponse = string.Empty;
// The stages run strictly in order, each one's output feeding the next: raw JSON response, then
// the encoded result field, then decrypted JSON text, then the rebuilt list. Only the last stage
// writes ARAP_NewsList.xdNewsListNew, so a failure in any earlier stage leaves that document
// untouched.
iResult = FENVINO1_NewsList_ConnectServer(out strJsonResponse);
if (iResult < 0) { return iResult; }
//
string strDataEnaB64 = string.Empty;
iResult = FENVINO1_NewsList_ParseResponse(out strDataEnaB64, strJsonResponse);
if (iResult < 0) { return iResult; }
//
string strData = string.Empty;
iResult = FENVINO1_NewsList_ParseData(out strData, strDataEnaB64);
if (iResult < 0) { return iResult; }
//
iResult = FENVINO1_NewsList_UpdateData(strData);
if (iResult < 0) { return iResult; }
//
return ERRORCODE_OK;
}


/// <summary>
/// This posts a form-encoded request built from shared user, device, configuration and
/// application-version values to API_ADDR, and hands back the response body.
/// </summary>
private int FENVINO1_NewsList_ConnectServer(out string strJsonResponse)
{
// The out parameter is assigned first so it has a value on every return path, including the early
// test-data return.
strJsonResponse = string.Empty;
//
if (FLAG_TestData_OverwriteSampleData == true) { return ERRORCODE_OK; }
//
//==========================================================================
//
string strClientDate;
string strMemberId;
string strMemberPwEnaB64;
string strDeviceId;
string strDeviceOs;
string strDeviceOsVersion;
string strLanguageCode;
string strClientApVer;
//
DateTime time = DateTime.Now;
// The timestamp is converted to UTC before formatting. The format gives fourteen digits with the
// year first, a 24-hour clock and no separators, so it is sent without escaping.
time = time.ToUniversalTime();
strClientDate = time.ToString("yyyyMMddHHmmss");
//
strMemberId = ARAP_UserInfo.strMemberId;
strMemberPwEnaB64 = ARAP_UserInfo.strMemberPwEnaB64;
strDeviceId = ARAP_Device.strDeviceId;
strDeviceOs = ARAP_Device.strDeviceOs;
strDeviceOsVersion = ARAP_Device.strDeviceOsVersion;
strLanguageCode = ARAP_UserConfig.strLanguageCode;
strClientApVer = ARAP_Parameter.strAppVersion;
//
// The values are URL encoded; the password was escaped when it was entered.
string strReqArgs = API_REQUEST_NAME_ClientDate + "=" + strClientDate + "&" +
                    API_REQUEST_NAME_MemberId + "=" + Uri.EscapeDataString(strMemberId ?? string.Empty) + "&" +
                    API_REQUEST_NAME_MemberPwEnaB64 + "=" + strMemberPwEnaB64 + "&" +
                    API_REQUEST_NAME_DeviceId + "=" + Uri.EscapeDataString(strDeviceId ?? string.Empty) + "&" +
                    API_REQUEST_NAME_DeviceOs + "=" + Uri.EscapeDataString(strDeviceOs ?? string.Empty) + "&" +
                    API_REQUEST_NAME_DeviceOsVersion + "=" + Uri.EscapeDataString(strDeviceOsVersion ?? string.Empty) + "&" +
                    API_REQUEST_NAME_LanguageCode + "=" + Uri.EscapeDataString(strLanguageCode ?? string.Empty) + "&" +
                    API_REQUEST_NAME_ClientApVer + "=" + Uri.EscapeDataString(strClientApVer ?? string.Empty);
//
ARAP_WebApi clWebApi = new ARAP_WebApi();
int iErrorCode = clWebApi.WA_WebApiPost(out strJsonResponse, API_ADDR, strReqArgs);
// An empty body counts as a connection failure even when the web API reports success, so the
// parsing stage is never handed an empty string from here.
if ((iErrorCode != ARAP_WebApi.ERRORCODE_OK) || (string.IsNullOrEmpty(strJsonResponse) == true))
{
return ERRORCODE_Failed_ConnectServer;
}
//
return ERRORCODE_OK;
}


private int FENVINO1_NewsList_ParseResponse(out string strDataEnaB64, string strJsonResponse)
{
strDataEnaB64 = string.Empty;
//
if (FLAG_TestData_OverwriteSampleData == true) { return ERRORCODE_OK; }
//
//==========================================================================
//
XmlDocument xdResponse = ARAP_Json.JS_JsonStrToXmlTree(strJsonResponse);
// A null result or an empty document both mean the text could not be treated as JSON.
if ((xdResponse == null) || (xdResponse.ChildNodes.Count == 0))
{
return ERRORCODE_Failed_JsonToXml;
}
//
string strErrorCode = string.Empty;
string strErrorMsg = string.Empty;
//
try
{
// SelectSingleNode returns null when a member is absent, and reading InnerText on null throws; the
// catch turns any missing member into ERRORCODE_Failed_GetResult.
strErrorCode = xdResponse.ChildNodes[0].SelectSingleNode(API_RESPONSE_NAME_ErrorCode).InnerText;
strErrorMsg = xdResponse.ChildNodes[0].SelectSingleNode(API_RESPONSE_NAME_ErrorMsg).InnerText;
strDataEnaB64 = xdResponse.ChildNodes[0].SelectSingleNode(API_RESPONSE_NAME_Result).InnerText;
}
catch
{
return ERRORCODE_Failed_GetResult;
}
//
return ERRORCODE_OK;
}


/// <summary>
/// This Base64-decodes the result field, decrypts the bytes with the two key values from
/// ARAP_Parameter and ARAP_DeviceInfo, and reads the output as UTF-8 JSON text.
/// </summary>
private int FENVINO1_NewsList_ParseData(out string strData, string strDataEnaB64)
{
strData = string.Empty;
//
if (FLAG_TestData_OverwriteSampleData == true)
{
strData = API_SAMPLE_Data;
return ERRORCODE_OK;
}
//
//==========================================================================
//
byte[] arBytData = ARAP_Encryptor.EN_DecryptBytes(Convert.FromBase64String(strDataEnaB64), ARAP_Parameter.strTeltefenKey, ARAP_DeviceInfo.strDeviceKey);
strData = System.Text.Encoding.UTF8.GetString(arBytData);
//
if (string.IsNullOrEmpty(strData) == true)
{
// Empty decrypted text is reported as a decryption failure rather than being passed on to the
// update stage.
return ERRORCODE_Failed_Decrypt;
}
//
return ERRORCODE_OK;
}


/// <summary>
/// This rebuilds the news list: one NewsItem element per element of the array found under the
/// document's first child, all gathered under a single NewsList root that is then loaded into
/// ARAP_NewsList.xdNewsListNew, replacing whatever it held.
/// </summary>
private int FENVINO1_NewsList_UpdateData(string strJsonData)
{
XmlDocument xdData = ARAP_Json.JS_JsonStrToXmlTree(strJsonData);
if ((xdData == null) || (xdData.ChildNodes.Count == 0))
{
return ERRORCODE_Failed_JsonToXml;
}
//
/************
* JSON OBJ *
* JSON ARR --root
* JSON OBJ ---item
************/
//
XmlNode xnDataList = xdData.ChildNodes[0].ChildNodes[0];
//
XmlDocument xdTemp = new XmlDocument();
//
XmlElement xeNewsList = xdTemp.CreateElement(ARAP_NewsList.NEWSLIST_NODE_0_NewsList);
//
for (int i = 0; i < xnDataList.ChildNodes.Count; i++)
{
// strTemp1 carries each scalar field in turn, while strTemp2 and strTemp3 carry one link's URL and
// name.
string strTemp1 = string.Empty;
string strTemp2 = string.Empty;
string strTemp3 = string.Empty;
//
XmlElement xeNewsItem = xdTemp.CreateElement(ARAP_NewsList.NEWSLIST_NODE_1_NewsItem);
//
try { strTemp1 = xnDataList.ChildNodes[i].SelectSingleNode(API_DATA_NAME_NewsList_NewsId).InnerText; } catch { strTemp1 = string.Empty; } finally { xeNewsItem.SetAttribute(ARAP_NewsList.NEWSLIST_ATTR_1_NewsId, strTemp1); }
// Each field follows the same pattern: try reads it, catch substitutes an empty string when the
// member is missing, and finally writes the value. Because of this, every item gets every
// attribute even when the server omits a field.
try { strTemp1 = xnDataList.ChildNodes[i].SelectSingleNode(API_DATA_NAME_NewsList_Language).InnerText; } catch { strTemp1 = string.Empty; } finally { xeNewsItem.SetAttribute(ARAP_NewsList.NEWSLIST_ATTR_1_Language, strTemp1); }
try { strTemp1 = xnDataList.ChildNodes[i].SelectSingleNode(API_DATA_NAME_NewsList_Level).InnerText; } catch { strTemp1 = string.Empty; } finally { xeNewsItem.SetAttribute(ARAP_NewsList.NEWSLIST_ATTR_1_Level, strTemp1); }
//
try { strTemp1 = "0"; } catch { strTemp1 = string.Empty; } finally { xeNewsItem.SetAttribute(ARAP_NewsList.NEWSLIST_ATTR_1_Unread, strTemp1); }
//
try { strTemp1 = xnDataList.ChildNodes[i].SelectSingleNode(API_DATA_NAME_NewsList_StartDate).InnerText; } catch { strTemp1 = string.Empty; } finally { XmlElement xeChild = xdTemp.CreateElement(ARAP_NewsList.NEWSLIST_NODE_2_StartDate); xeChild.InnerText = strTemp1; xeNewsItem.AppendChild(xeChild); }
// Dates, title and content become child elements rather than attributes, appended in the fixed
// order StartDate, EndDate, NewsDate, Title, Content.
try { strTemp1 = xnDataList.ChildNodes[i].SelectSingleNode(API_DATA_NAME_NewsList_EndDate).InnerText; } catch { strTemp1 = string.Empty; } finally { XmlElement xeChild = xdTemp.CreateElement(ARAP_NewsList.NEWSLIST_NODE_2_EndDate); xeChild.InnerText = strTemp1; xeNewsItem.AppendChild(xeChild); }
try { strTemp1 = xnDataList.ChildNodes[i].SelectSingleNode(API_DATA_NAME_NewsList_NewsDate).InnerText; } catch { strTemp1 = string.Empty; } finally { XmlElement xeChild = xdTemp.CreateElement(ARAP_NewsList.NEWSLIST_NODE_2_NewsDate); xeChild.InnerText = strTemp1; xeNewsItem.AppendChild(xeChild); }
try { strTemp1 = xnDataList.ChildNodes[i].SelectSingleNode(API_DATA_NAME_NewsList_Title).InnerText; } catch { strTemp1 = string.Empty; } finally { XmlElement xeChild = xdTemp.CreateElement(ARAP_NewsList.NEWSLIST_NODE_2_Title); xeChild.InnerText = strTemp1; xeNewsItem.AppendChild(xeChild); }
try { strTemp1 = xnDataList.ChildNodes[i].SelectSingleNode(API_DATA_NAME_NewsList_Content).InnerText; } catch { strTemp1 = string.Empty; } finally { XmlElement xeChild = xdTemp.CreateElement(ARAP_NewsList.NEWSLIST_NODE_2_Content); xeChild.InnerText = strTemp1; xeNewsItem.AppendChild(xeChild); }
//
XmlElement xeDataList = xdTemp.CreateElement(ARAP_NewsList.NEWSLIST_NODE_2_DataList);
// xnLinkList is null when an item has no links_list. The loop condition checks for this, so the
// item still receives an empty DataList element.
XmlNode xnLinkList = xnDataList.ChildNodes[i].SelectSingleNode(API_DATA_NAME_NewsList_LinkList);
for (int j = 0; (xnLinkList != null) && (j < xnLinkList.ChildNodes.Count); j++)
{
try
{
// Both values are read inside one try block, so if either member is missing, the catch resets both
// to empty and the DataItem is still added with empty values.
strTemp2 = xnDataList.ChildNodes[i].SelectSingleNode(API_DATA_NAME_NewsList_LinkList).ChildNodes[j].SelectSingleNode(API_DATA_NAME_NewsList_LinkList_Link).InnerText;
strTemp3 = xnDataList.ChildNodes[i].SelectSingleNode(API_DATA_NAME_NewsList_LinkList).ChildNodes[j].SelectSingleNode(API_DATA_NAME_NewsList_LinkList_Name).InnerText;
}
catch
{
strTemp2 = string.Empty;
strTemp3 = string.Empty;
}
finally
{
// Each link becomes one DataItem with empty SrcPath and DstPath attributes, the URL in Link, and
// the name as its text. For example, {"name":"Guide","link":"u"} gives a DataItem with Link="u"
// and text Guide.
XmlElement xeChild = xdTemp.CreateElement(ARAP_NewsList.NEWSLIST_NODE_3_DataItem);
xeChild.SetAttribute(ARAP_NewsList.NEWSLIST_ATTR_3_SrcPath, string.Empty);
xeChild.SetAttribute(ARAP_NewsList.NEWSLIST_ATTR_3_DstPath, string.Empty);
xeChild.SetAttribute(ARAP_NewsList.NEWSLIST_ATTR_3_Link, strTemp2);
xeChild.InnerText = strTemp3;
xeDataList.AppendChild(xeChild);
}
}
// DataList is appended after the five text children, so it is always the last child of its
// NewsItem.
xeNewsItem.AppendChild(xeDataList);
//
xeNewsList.AppendChild(xeNewsItem);
}
// The root is attached only after every item is built. Loading its OuterXml then copies the
// finished tree into the shared document in one step.
xdTemp.AppendChild(xeNewsList);
//
ARAP_NewsList.xdNewsListNew.LoadXml(xdTemp.OuterXml);
//
return ERRORCODE_OK;
}
}

}
/*##########################################################################*/
