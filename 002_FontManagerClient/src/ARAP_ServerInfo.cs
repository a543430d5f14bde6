using System;
using System.Collections.Generic;
using System.Text;

namespace FontManagerClient
{
    public class ARAP_ServerInfo
    {
        /// <summary>
        /// Only SI_FindCandidateServerName uses this name, to put the default file at the front of
        /// the candidate list; the comparison is exact and case-sensitive.
        /// </summary>
        private static readonly string SERVERINFO_FileNameDefault = "ServerInfo_0.txt";

        public static readonly string SERVERINFO_UpdatePackApiAddr = "api/update/win";
        /// <summary>
        /// Callers still fill the {0} placeholder with String.Format; the loader uses this suffix
        /// only when the file gives no PortableGroupPreviewUrl.
        /// </summary>
        public static readonly string SERVERINFO_PortableGroupPreviewPageQueryAddr = "index/portable_fontList.jsp#!?share_code={0}";

        /// <summary>
        /// Codes returned by the loaders; a suffix such as "-1" or "-2-1" marks a finer failure
        /// inside the step with the shorter code.
        /// </summary>
        public static readonly string ERRORCODE_OK = "SI_0";
        public static readonly string ERRORCODE_FAILED_FileNotFound = "SI_1";
        public static readonly string ERRORCODE_FAILED_ReadFile = "SI_2";
        public static readonly string ERRORCODE_FAILED_ParseData = "SI_3";
        public static readonly string ERRORCODE_FAILED_ParseServerData = "SI_3-1";
        public static readonly string ERRORCODE_FAILED_ParseContactData = "SI_3-2";
        public static readonly string ERRORCODE_FAILED_ParseContactData1 = "SI_3-2-1";
        public static readonly string ERRORCODE_FAILED_IncompleteData = "SI_4";
        public static readonly string ERRORCODE_FAILED_InputData = "SI_5";
        public static readonly string ERRORCODE_FAILED_ParseAppendixData = "SI_6";
        public static readonly string ERRORCODE_FAILED_ParseAppendixData1 = "SI_6-1";
        public static readonly string ERRORCODE_FAILED_InputAppendixData = "SI_7";

        private static readonly string SERVERINFO_NAME_DisplayName = "DisplayName";
        private static readonly string SERVERINFO_NAME_WebApiDomain = "WebApiDomain";
        private static readonly string SERVERINFO_NAME_WebSocketDomain = "WebSocketDomain";
        private static readonly string SERVERINFO_NAME_TokenDomain = "TokenDomain";
        private static readonly string SERVERINFO_NAME_WebFontDomain = "WebFontDomain";
        private static readonly string SERVERINFO_NAME_EcSiteDomain = "EcSiteDomain";

        private static readonly string SERVERINFO_NAME_RegisterMemberLink = "RegisterMemberLink";
        private static readonly string SERVERINFO_NAME_ResetPasswordLink = "ResetPasswordLink";
        private static readonly string SERVERINFO_NAME_UserManualLink = "UserManualLink";
        private static readonly string SERVERINFO_NAME_VersionHistoryLink = "VersionHistoryLink";
        private static readonly string SERVERINFO_NAME_PurchaseLink = "PurchaseLink";
        private static readonly string SERVERINFO_NAME_OrderManagementLink = "OrderManagementLink";

        private static readonly string SERVERINFO_NAME_FontSampleDomainB = "FontSampleDomainB";
        private static readonly string SERVERINFO_NAME_FontSampleDomainW = "FontSampleDomainW";
        private static readonly string SERVERINFO_NAME_QueryOrderContentUrl = "QueryOrderContentUrl";
        private static readonly string SERVERINFO_NAME_PortableGroupPreviewUrl = "PortableGroupPreviewUrl";
        private static readonly string SERVERINFO_NAME_AnalysisUrl = "AnalysisUrl";

        private static readonly string SERVERINFO_NAME_SampleStrReadOnly = "SampleStrReadOnly";

        private static readonly string SERVERINFO_VALUE_SampleStrReadOnly_False = "false";

        /// <summary>
        /// SI_FindCandidateServerName skips a line equal to this tag; in SI1_LoadDataFromFile such
        /// a line is skipped anyway, because it has no '='.
        /// </summary>
        private static readonly string SERVERINFO_TAG_Anotation = "----";

        // Candidate Server Info [ { string strFileName, string strServerName } ... ]
        public static List<ServerInfoFile> siListCandidateServer = new List<ServerInfoFile>();

        //
        // serverInfo_?.txt file content
        //
        public static string strDisplayName = string.Empty;
        /// <summary>
        /// These fields change only in SI1_LoadDataFromFile, and only after the whole file has
        /// parsed and passed the WebApiDomain check, so a failed load leaves the values from the
        /// last good load.
        /// </summary>
        public static string strWebApiDomain = string.Empty;
        public static string strWebSocketDomain = string.Empty;
        public static string strTokenDomain = string.Empty;
        public static string strWebFontDomain = string.Empty;
        public static string strEcSiteDomain = string.Empty;

        public static string strRegisterMemberLink = string.Empty;
        public static string strResetPasswordLink = string.Empty;
        public static string strUserManualLink = string.Empty;
        public static string strVersionHistoryLink = string.Empty;
        public static string strPurchaseLink = string.Empty;
        public static string strOrderManagementLink = string.Empty;

        public static string strFontSampleDomainB = string.Empty;
        public static string strFontSampleDomainW = string.Empty;
        public static string strQueryOrderContentUrl = string.Empty;
        public static string strPortableGroupPreviewUrl = string.Empty;
        public static string strAnalysisUrl = string.Empty;

        /// <summary>
        /// Stays true unless the SampleStrReadOnly value in the file is "false" in any letter case.
        /// </summary>
        public static bool booSampleStringReadOnly = true;

        // Contact Info File content
        public static List<ContactInfo> arListContactInfoEn = new List<ContactInfo>();
        /// <summary>
        /// A successful load replaces these lists with new objects rather than clearing them, so a
        /// caller holding the old list keeps the old entries.
        /// </summary>
        public static List<ContactInfo> arListContactInfoZhTw = new List<ContactInfo>();
        public static List<ContactInfo> arListContactInfoZhCn = new List<ContactInfo>();

        // Appendix Data (optional)
        public static List<AppendixInfo> arListResourceAppendixEn = new List<AppendixInfo>();
        public static List<AppendixInfo> arListResourceAppendixZhTw = new List<AppendixInfo>();
        public static List<AppendixInfo> arListResourceAppendixZhCn = new List<AppendixInfo>();
        public static List<AppendixInfo> arListResourceAppendixCurrent = new List<AppendixInfo>();

        /// <summary>
        /// One candidate server: the file name it was read from and the DisplayName value found
        /// inside that file.
        /// </summary>
        public class ServerInfoFile
        {
            public string strFileName;
            public string strServerName;
        }

        /// <summary>
        /// One contact line, split at its first tab; a line without a tab gives empty strings for
        /// both fields.
        /// </summary>
        public class ContactInfo
        {
            public string strName;
            public string strValue;
        }

        /// <summary>
        /// One appendix line, split into type, name and value at its first two tabs.
        /// </summary>
        public class AppendixInfo
        {
            public string strType;
            public string strName;
            public string strValue;
        }

        /// <summary>
        /// Loads the file named by ARAP_AppConfig.strCurrentServerInfoFile into the statics. It
        /// returns SI_0 or the first failure code.
        /// </summary>
        public static string SI_Load()
        {
            string strRes = string.Empty;

            // Gives back the code of SI1_LoadDataFromFile unchanged, so callers see its finer
            // codes such as SI_3-1 or SI_4.
            strRes = SI1_LoadDataFromFile();
            if (strRes != ERRORCODE_OK)
            {
                return strRes;
            }

            return ERRORCODE_OK;
        }

        /// <summary>
        /// Loads the optional appendix file through SI1_LoadAppendixFromFile; a missing file or
        /// directory still gives ERRORCODE_OK and leaves the appendix lists as they were.
        /// </summary>
        public static string SI_LoadAppendix()
        {
            string strRes = string.Empty;

            strRes = SI1_LoadAppendixFromFile();
            if (strRes != ERRORCODE_OK)
            {
                return strRes;
            }

            return ERRORCODE_OK;
        }

        public static string SI_FindCandidateServerName(string strServerInfoFileName)
        {
            // Reads only the DisplayName from one file and records it as a candidate; the other
            // settings, the contact lines and the static fields are not touched.
            string strRes = string.Empty;
            List<string> arListServerInfoFileContent = new List<string>();
            string strParseServerDataName = string.Empty;

            // 載入指定的 ServerInfo file
            strRes = ARAP_FileIO.FI_Load(out arListServerInfoFileContent, ARAP_Path.strServerInfoDirPathN, strServerInfoFileName);
            // A missing directory and a missing file are both reported as SI_1, while any other
            // read failure or an empty file gives SI_2.
            if ((strRes == ARAP_FileIO.ERRORCODE_FAILED_DirectoryNotFound) || (strRes == ARAP_FileIO.ERRORCODE_FAILED_FileNotFound))
            {
                strRes = ERRORCODE_FAILED_FileNotFound;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, String.Format("SI: Find all ServerName: Failed. File not found. Err={0}\r\n", strRes));
                return strRes;
            }
            else if ((strRes != ARAP_FileIO.ERRORCODE_OK) || (arListServerInfoFileContent.Count == 0))
            {
                strRes = ERRORCODE_FAILED_ReadFile;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, String.Format("SI: Find all ServerName: Failed. Not readable. Err={0}\r\n", strRes));
                return strRes;
            }

            // Parse data
            try
            {
                // Decrypt server data
                // serverInfo_0.txt   server data
                byte[] bufferServerData = ARAP_Encryptor.EN_DecryptBytes(Convert.FromBase64String(arListServerInfoFileContent[1]), ARAP_Parameter.strTeltefenKey, ARAP_Parameter.strTeltefenKey2);
                // A file with only one line makes the index [1] above throw; the catch below turns
                // that, a bad Base64 string or a decryption failure into SI_3.
                string strServerData = Encoding.UTF8.GetString(bufferServerData);

                // Parse server data
                // serverInfo_0.txt   server data
                if (string.IsNullOrEmpty(strServerData))
                {
                    strRes = ERRORCODE_FAILED_ParseData;
                    ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, String.Format("SI: Find all ServerName: Failed. Parsing. Err={0}\r\n", strRes));
                    return strRes;
                }
                // Lines are split on CRLF only, so a decrypted text that uses bare LF becomes one
                // long line and only its first '=' counts.
                string[] arServerData = strServerData.Split(new string[] { "\r\n" }, StringSplitOptions.None);
                for (int i = 0; i < arServerData.Length; i++)
                {
                    // The tag line is skipped before splitting, though it has no '=' and would be
                    // ignored in any case.
                    if (!arServerData[i].Equals(SERVERINFO_TAG_Anotation))
                    {
                        // The split stops at the first '=', so a value may itself hold '='; for
                        // example "DisplayName=A=B" gives the name "A=B".
                        string[] arServerDataItem = arServerData[i].Split(new char[] { '=' }, 2, StringSplitOptions.None);
                        if (arServerDataItem.Length >= 2)
                        {
                            string strServerDataItemName = arServerDataItem[0].ToLower();
                            string strServerDataItemValue = arServerDataItem[1];
                            // Names are matched without regard to case, and if DisplayName appears
                            // more than once the last value wins.
                            if (strServerDataItemName.Equals(SERVERINFO_NAME_DisplayName.ToLower()))
                            {
                                strParseServerDataName = strServerDataItemValue;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception during decoding, decryption or parsing becomes SI_3 with the
                // exception message logged.
                strRes = ERRORCODE_FAILED_ParseData;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, String.Format("SI: Find all ServerName: Failed. Parsing. Err={0}, Msg={1}\r\n", strRes, ex.Message));
                return strRes;
            }

            if (!string.IsNullOrEmpty(strParseServerDataName))
            {
                // A file with no DisplayName, or an empty one, gives ERRORCODE_OK but adds nothing
                // to the list.
                if (strServerInfoFileName == SERVERINFO_FileNameDefault)  // SERVERINFO_FileNameDefault = "ServerInfo_0.txt"
                {
                    // The default file always goes to index 0, ahead of any files added earlier,
                    // so it is listed first whatever order the files are scanned in.
                    siListCandidateServer.Insert(0, new ServerInfoFile { strFileName = strServerInfoFileName, strServerName = strParseServerDataName });
                }
                else
                {
                    // There is no check for an entry already in the list, so calling this twice
                    // for the same file adds two entries.
                    siListCandidateServer.Add(new ServerInfoFile { strFileName = strServerInfoFileName, strServerName = strParseServerDataName });
                }
            }

            return ERRORCODE_OK;
        }

        /// <summary>
        /// Returns the index of the first candidate whose file name matches without regard to case,
        /// or -1 when none does; for example "serverinfo_0.txt" finds an entry stored as
        /// "ServerInfo_0.txt".
        /// </summary>
        public static int SI_FindServerIndexByFileName(string strInputFileName)
        {
            int intIndex = -1;

            for (int i = 0; i < siListCandidateServer.Count; i += 1)
            {
                if (siListCandidateServer[i].strFileName.ToLower() == strInputFileName.ToLower())
                {
                    intIndex = i;
                    break;
                }
            }

            return intIndex;
        }

        public static int SI_FindServerIndexByServerName(string strInputServerName)
        {
            int intIndex = -1;

            for (int i = 0; i < siListCandidateServer.Count; i += 1)
            {
                // Unlike the file-name lookup, this comparison is exact and case-sensitive, and
                // the first match wins if two files share a display name.
                if (siListCandidateServer[i].strServerName == strInputServerName)
                {
                    intIndex = i;
                    break;
                }
            }

            return intIndex;
        }

        /// <summary>
        /// Parses the whole current ServerInfo file into locals and copies them to the static
        /// fields only at the end, so any early return keeps the previous configuration.
        /// </summary>
        private static string SI1_LoadDataFromFile()
        {
            string strRes = string.Empty;
            List<string> arListServerInfoFileContent = new List<string>();

            // Each setting starts empty, so a name missing from the file leaves its static field
            // as an empty string after a successful load.
            string strParseServerDataName = string.Empty;
            string strParseServerDataWebApiDomain = string.Empty;
            string strParseServerDataWebSocketDomain = string.Empty;
            string strParseServerDataTokenDomain = string.Empty;
            string strParseServerDataWebFontDomain = string.Empty;
            string strParseServerDataEcSiteDomain = string.Empty;

            string strParseServerDataRegisterMemberLink = string.Empty;
            string strParseServerDataResetPasswordLink = string.Empty;
            string strParseServerDataUserManualLink = string.Empty;
            string strParseServerDataVersionHistoryLink = string.Empty;
            string strParseServerDataPurchaseLink = string.Empty;
            string strParseServerDataOrderManagementLink = string.Empty;

            string strParseServerDataFontSampleDomainB = string.Empty;
            string strParseServerDataFontSampleDomainW = string.Empty;
            string strParseServerDataQueryOrderContentUrl = string.Empty;
            string strParseServerDataPortableGroupPreviewUrl = string.Empty;
            string strParseServerDataAnalysisUrl = string.Empty;

            string strParseServerDataSampleStringReadOnly = string.Empty;
            // Locals are used until the end, so a failure in the contact step cannot leave half of
            // the statics updated.
            bool booParseServerDataSampleStringReadOnly = true;

            List<ContactInfo> arListOutContactInfoEn = new List<ContactInfo>();
            List<ContactInfo> arListOutContactInfoZhTw = new List<ContactInfo>();
            List<ContactInfo> arListOutContactInfoZhCn = new List<ContactInfo>();


            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, "SI: Load: Start\r\n");

            // 載入 ServerInfo file
            strRes = ARAP_FileIO.FI_Load(out arListServerInfoFileContent, ARAP_Path.strServerInfoDirPathN, ARAP_AppConfig.strCurrentServerInfoFile);
            // Error mapping matches SI_FindCandidateServerName: missing directory or file gives
            // SI_1, and any other read error or an empty file gives SI_2.
            if ((strRes == ARAP_FileIO.ERRORCODE_FAILED_DirectoryNotFound) || (strRes == ARAP_FileIO.ERRORCODE_FAILED_FileNotFound))
            {
                strRes = ERRORCODE_FAILED_FileNotFound;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, String.Format("SI: Load: Failed. File not found. Err={0}\r\n", strRes));
                return strRes;
            }
            else if ((strRes != ARAP_FileIO.ERRORCODE_OK) || (arListServerInfoFileContent.Count == 0))
            {
                strRes = ERRORCODE_FAILED_ReadFile;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, String.Format("SI: Load: Failed. Read file. Err={0}\r\n", strRes));
                return strRes;
            }

            // Parse data
            try
            {
                // Decrypt server data
                // serverInfo_0.txt   server data
                byte[] bufferServerData = ARAP_Encryptor.EN_DecryptBytes(Convert.FromBase64String(arListServerInfoFileContent[1]), ARAP_Parameter.strTeltefenKey, ARAP_Parameter.strTeltefenKey2);
                // An exception from the [1] index, Base64 decoding or decryption is caught below
                // and reported as SI_3-1.
                string strServerData = Encoding.UTF8.GetString(bufferServerData);

                // Parse server data
                // serverInfo_0.txt   server data
                if (string.IsNullOrEmpty(strServerData))
                {
                    strRes = ERRORCODE_FAILED_ParseServerData;
                    ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, String.Format("SI: Load: Failed. Parse data1. Err={0}\r\n", strRes));
                    return strRes;
                }
                // Each CRLF line is one "name=value" pair; lines with no '=' are ignored.
                string[] arServerData = strServerData.Split(new string[] { "\r\n" }, StringSplitOptions.None);
                for (int i = 0; i < arServerData.Length; i++)
                {
                    // Splitting into at most two parts keeps any further '=' inside the value.
                    string[] arServerDataItem = arServerData[i].Split(new char[] { '=' }, 2, StringSplitOptions.None);
                    if (arServerDataItem.Length >= 2)
                    {
                        // The name is lowercased and compared with each lowercased constant, so
                        // "webapidomain" and "WebApiDomain" both match, unknown names are ignored,
                        // and a repeated name keeps its last value.
                        string strServerDataItemName = arServerDataItem[0].ToLower();
                        string strServerDataItemValue = arServerDataItem[1];
                        if (strServerDataItemName.Equals(SERVERINFO_NAME_DisplayName.ToLower()))
                        {
                            strParseServerDataName = strServerDataItemValue;
                        }
                        else if (strServerDataItemName.Equals(SERVERINFO_NAME_WebApiDomain.ToLower()))
                        {
                            strParseServerDataWebApiDomain = strServerDataItemValue;
                        }
                        else if (strServerDataItemName.Equals(SERVERINFO_NAME_WebSocketDomain.ToLower()))
                        {
                            strParseServerDataWebSocketDomain = strServerDataItemValue;
                        }
                        else if (strServerDataItemName.Equals(SERVERINFO_NAME_TokenDomain.ToLower()))
                        {
                            strParseServerDataTokenDomain = strServerDataItemValue;
                        }
                        else if (strServerDataItemName.Equals(SERVERINFO_NAME_WebFontDomain.ToLower()))
                        {
                            strParseServerDataWebFontDomain = strServerDataItemValue;
                        }
                        else if (strServerDataItemName.Equals(SERVERINFO_NAME_EcSiteDomain.ToLower()))
                        {
                            strParseServerDataEcSiteDomain = strServerDataItemValue;
                        }
                        else if (strServerDataItemName.Equals(SERVERINFO_NAME_RegisterMemberLink.ToLower()))
                        {
                            strParseServerDataRegisterMemberLink = strServerDataItemValue;
                        }
                        else if (strServerDataItemName.Equals(SERVERINFO_NAME_ResetPasswordLink.ToLower()))
                        {
                            strParseServerDataResetPasswordLink = strServerDataItemValue;
                        }
                        else if (strServerDataItemName.Equals(SERVERINFO_NAME_UserManualLink.ToLower()))
                        {
                            strParseServerDataUserManualLink = strServerDataItemValue;
                        }
                        else if (strServerDataItemName.Equals(SERVERINFO_NAME_VersionHistoryLink.ToLower()))
                        {
                            strParseServerDataVersionHistoryLink = strServerDataItemValue;
                        }
                        else if (strServerDataItemName.Equals(SERVERINFO_NAME_PurchaseLink.ToLower()))
                        {
                            strParseServerDataPurchaseLink = strServerDataItemValue;
                        }
                        else if (strServerDataItemName.Equals(SERVERINFO_NAME_OrderManagementLink.ToLower()))
                        {
                            strParseServerDataOrderManagementLink = strServerDataItemValue;
                        }
                        else if (strServerDataItemName.Equals(SERVERINFO_NAME_FontSampleDomainB.ToLower()))
                        {
                            strParseServerDataFontSampleDomainB = strServerDataItemValue;
                        }
                        else if (strServerDataItemName.Equals(SERVERINFO_NAME_FontSampleDomainW.ToLower()))
                        {
                            strParseServerDataFontSampleDomainW = strServerDataItemValue;
                        }
                        else if (strServerDataItemName.Equals(SERVERINFO_NAME_QueryOrderContentUrl.ToLower()))
                        {
                            strParseServerDataQueryOrderContentUrl = strServerDataItemValue;
                        }
                        else if (strServerDataItemName.Equals(SERVERINFO_NAME_PortableGroupPreviewUrl.ToLower()))
                        {
                            strParseServerDataPortableGroupPreviewUrl = strServerDataItemValue;
                        }
                        else if (strServerDataItemName.Equals(SERVERINFO_NAME_AnalysisUrl.ToLower()))
                        {
                            strParseServerDataAnalysisUrl = strServerDataItemValue;
                        }
                        else if (strServerDataItemName.Equals(SERVERINFO_NAME_SampleStrReadOnly.ToLower()))
                        {
                            strParseServerDataSampleStringReadOnly = strServerDataItemValue;
                        }
                    }
                }
                // A missing or empty value gives true; for example "False" gives false, while "no"
                // or "0" gives true.
                booParseServerDataSampleStringReadOnly = !(strParseServerDataSampleStringReadOnly.ToLower()).Equals(SERVERINFO_VALUE_SampleStrReadOnly_False.ToLower());  // SERVERINFO_VALUE_SampleStrReadOnly_False = "false"

                // With no EcSiteDomain, the value is built from RegisterMemberLink; if that link
                // is empty or not an absolute URI, the Uri constructor throws and the catch below
                // returns SI_3-1.
                if (String.IsNullOrEmpty(strParseServerDataEcSiteDomain))
                {
                    Uri ecWebUri = new Uri(strParseServerDataRegisterMemberLink);
                    strParseServerDataEcSiteDomain = String.Format("{0}://{1}", ecWebUri.Scheme, ecWebUri.Host);
                }
                if (String.IsNullOrEmpty(strParseServerDataPortableGroupPreviewUrl))
                {
                    // The fallback joins EcSiteDomain, which may itself have just been derived
                    // above, with the page suffix, and keeps its {0} placeholder.
                    strParseServerDataPortableGroupPreviewUrl = String.Format("{0}/{1}", strParseServerDataEcSiteDomain, SERVERINFO_PortableGroupPreviewPageQueryAddr);
                }
            }
            catch (Exception ex)
            {
                strRes = ERRORCODE_FAILED_ParseServerData;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, String.Format("SI: Load: Failed. Parse data1. Err={0}, Msg={1}\r\n", strRes, ex.Message));
                return strRes;
            }

            // Parse contact data
            try
            {
                // Decrypt contact data
                // serverInfo_0.txt   conatct data 1,2,3
                SI1_LoadContactInfo(out arListOutContactInfoEn, arListServerInfoFileContent[2]);
                // SI1_LoadContactInfo catches its own errors, so this catch fires mainly when the
                // file has fewer than five lines and an index throws before the call; the result
                // is SI_3-2.
                SI1_LoadContactInfo(out arListOutContactInfoZhTw, arListServerInfoFileContent[3]);
                SI1_LoadContactInfo(out arListOutContactInfoZhCn, arListServerInfoFileContent[4]);
            }
            catch (Exception ex)
            {
                strRes = ERRORCODE_FAILED_ParseContactData;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, String.Format("SI: Load: Failed. Parse data2. Err={0}, Msg={1}\r\n", strRes, ex.Message));
                return strRes;
            }

            // WebApiDomain is the only required setting, and this check runs after all parsing, so
            // a file with no such name gives SI_4 even when everything else is present.
            if (string.IsNullOrEmpty(strParseServerDataWebApiDomain))
            {
                strRes = ERRORCODE_FAILED_IncompleteData;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, String.Format("SI: Load: Failed. Missing needed data. Err={0}\r\n", strRes));
                return strRes;
            }

            // Set to static resource
            try
            {
                // This is the first point where statics change; the earlier steps either returned
                // or built complete locals.
                strDisplayName = strParseServerDataName;
                strWebApiDomain = strParseServerDataWebApiDomain;
                strWebSocketDomain = strParseServerDataWebSocketDomain;
                strTokenDomain = strParseServerDataTokenDomain;
                strWebFontDomain = strParseServerDataWebFontDomain;
                strEcSiteDomain = strParseServerDataEcSiteDomain;

                strRegisterMemberLink = strParseServerDataRegisterMemberLink;
                strResetPasswordLink = strParseServerDataResetPasswordLink;
                strUserManualLink = strParseServerDataUserManualLink;
                strVersionHistoryLink = strParseServerDataVersionHistoryLink;
                strPurchaseLink = strParseServerDataPurchaseLink;
                strOrderManagementLink = strParseServerDataOrderManagementLink;

                strFontSampleDomainB = strParseServerDataFontSampleDomainB;
                strFontSampleDomainW = strParseServerDataFontSampleDomainW;
                strQueryOrderContentUrl = strParseServerDataQueryOrderContentUrl;
                strPortableGroupPreviewUrl = strParseServerDataPortableGroupPreviewUrl;
                strAnalysisUrl = strParseServerDataAnalysisUrl;

                booSampleStringReadOnly = booParseServerDataSampleStringReadOnly;

                // The contact lists are replaced as whole objects, each made fresh by
                // SI1_LoadContactInfo.
                arListContactInfoEn = arListOutContactInfoEn;
                arListContactInfoZhTw = arListOutContactInfoZhTw;
                arListContactInfoZhCn = arListOutContactInfoZhCn;
            }
            catch (Exception ex)
            {
                strRes = ERRORCODE_FAILED_InputData;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, String.Format("SI: Load: Failed. Input data. Err={0}, Msg={1}\r\n", strRes, ex.Message));
                return strRes;
            }

            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, String.Format("SI: Load: Done. Server = {0}\r\n", strDisplayName));
            return ERRORCODE_OK;
        }

        /// <summary>
        /// Loads the appendix file into three per-language lists and, like the main loader, assigns
        /// the statics only after every line index has been read.
        /// </summary>
        private static string SI1_LoadAppendixFromFile()
        {
            string strRes = string.Empty;
            List<string> arListServerInfoAppendix = new List<string>();

            List<AppendixInfo> arListParseRAppendixEn = new List<AppendixInfo>();
            List<AppendixInfo> arListParseRAppendixZhTw = new List<AppendixInfo>();
            List<AppendixInfo> arListParseRAppendixZhCn = new List<AppendixInfo>();

            // 載入 ServerInfoAppendix file
            strRes = ARAP_FileIO.FI_Load(out arListServerInfoAppendix, ARAP_Path.strServerInfoDirPathN, ARAP_Path.strServerInfoAppendixFileName);
            // The appendix is optional, so a missing directory or file is a success and the
            // existing lists stay as they are.
            if ((strRes == ARAP_FileIO.ERRORCODE_FAILED_DirectoryNotFound) || (strRes == ARAP_FileIO.ERRORCODE_FAILED_FileNotFound))
            {
                // do not report error, Appendix is optional
                return ERRORCODE_OK;
            }
            else if ((strRes != ARAP_FileIO.ERRORCODE_OK) || (arListServerInfoAppendix.Count == 0))
            {
                // Report error
                strRes = ERRORCODE_FAILED_ReadFile;
                // A file that exists but cannot be read, or is empty, is logged only as a warning
                // yet still returns SI_2.
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI, String.Format("SI: Load Appendix: Failed. Read file. Err={0}\r\n", strRes));
                return strRes;
            }

            try
            {
                // SI1_LoadServerInfoAppendix handles its own exceptions, so this catch mainly
                // reports SI_6 when the file has fewer than four lines and an index throws.
                SI1_LoadServerInfoAppendix(out arListParseRAppendixEn, arListServerInfoAppendix[1]);
                SI1_LoadServerInfoAppendix(out arListParseRAppendixZhTw, arListServerInfoAppendix[2]);
                SI1_LoadServerInfoAppendix(out arListParseRAppendixZhCn, arListServerInfoAppendix[3]);
            }
            catch (Exception ex)
            {
                strRes = ERRORCODE_FAILED_ParseAppendixData;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, String.Format("SI: Load Appendix: Failed. Parse data. Err={0}, Msg={1}\r\n", strRes, ex.Message));
                return strRes;
            }

            // Set to static resource
            try
            {
                // The three language lists are replaced together; arListResourceAppendixCurrent is
                // not set in this method.
                arListResourceAppendixEn = arListParseRAppendixEn;
                arListResourceAppendixZhTw = arListParseRAppendixZhTw;
                arListResourceAppendixZhCn = arListParseRAppendixZhCn;
            }
            catch (Exception ex)
            {
                strRes = ERRORCODE_FAILED_InputAppendixData;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, String.Format("SI: Load Appendix: Failed. Input data. Err={0}, Msg={1}\r\n", strRes, ex.Message));
                return strRes;
            }

            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, String.Format("SI: Load Appendix: Done\r\n"));
            return ERRORCODE_OK;
        }

        /// <summary>
        /// Decrypts one Base64 contact block into a new list with one entry per CRLF line, and
        /// returns SI_3-2-1 instead of throwing when decoding or decryption fails.
        /// </summary>
        private static string SI1_LoadContactInfo(out List<ContactInfo> arListContactInfo, string strContactInfoI)
        {
            arListContactInfo = new List<ContactInfo>();

            try
            {
                byte[] bufferContactData = ARAP_Encryptor.EN_DecryptBytes(Convert.FromBase64String(strContactInfoI), ARAP_Parameter.strTeltefenKey, ARAP_Parameter.strTeltefenKey2);
                // A trailing CRLF in the decrypted text yields a last empty line, and that line
                // becomes an entry with empty name and value.
                string[] strContactData = Encoding.UTF8.GetString(bufferContactData).Split(new string[] { "\r\n" }, StringSplitOptions.None);
                for (int i = 0; i < strContactData.Length; i++)
                {
                    string strTmpItemName = string.Empty;
                    string strTmpItemValue = string.Empty;

                    // The line is split at its first tab only; for example "Phone\tA\tB" gives the
                    // name "Phone" and the value "A\tB".
                    string[] arTmpItem = strContactData[i].Split(new char[] { '\t' }, 2, StringSplitOptions.None);
                    if (arTmpItem.Length == 2)
                    {
                        strTmpItemName = arTmpItem[0];
                        strTmpItemValue = arTmpItem[1];
                    }
                    // Lines without a tab are still added, so the entry count always equals the
                    // line count and positions in the list follow the lines.
                    arListContactInfo.Add(new ContactInfo { strName = strTmpItemName, strValue = strTmpItemValue });
                }
            }
            catch
            {
                // Contact Info is optional
                return ERRORCODE_FAILED_ParseContactData1;
            }

            return ERRORCODE_OK;
        }

        /// <summary>
        /// Decrypts one Base64 appendix block into a new list of type, name and value triples;
        /// failures are logged and returned as SI_6-1, never thrown.
        /// </summary>
        private static string SI1_LoadServerInfoAppendix(out List<AppendixInfo> arListAppendix, string strServerInfoAppendixEncB64)
        {
            string strRes = string.Empty;
            arListAppendix = new List<AppendixInfo>();

            try
            {
                byte[] bufferServerInfoAppendix = ARAP_Encryptor.EN_DecryptBytes(Convert.FromBase64String(strServerInfoAppendixEncB64), ARAP_Parameter.strTeltefenKey, ARAP_Parameter.strTeltefenKey2);
                string strServerInfoAppendix = Encoding.UTF8.GetString(bufferServerInfoAppendix);

                // An empty decrypted text counts as a failure here, while the contact parser would
                // accept it and return a single empty entry.
                if (string.IsNullOrEmpty(strServerInfoAppendix))
                {
                    strRes = ERRORCODE_FAILED_ParseAppendixData1;
                    ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, String.Format("SI: Appendix: Failed. err={0}\r\n", strRes));
                    return strRes;
                }

                string[] arServerInfoAppendix = strServerInfoAppendix.Split(new string[] { "\r\n" }, StringSplitOptions.None);
                for (int i = 0; i < arServerInfoAppendix.Length; i++)
                {
                    // Splitting into at most three parts lets the value keep any further tabs.
                    string[] arItemI = arServerInfoAppendix[i].Split(new char[] { '\t' }, 3, StringSplitOptions.None);
                    // Lines with fewer than two tabs, blank ones included, are dropped, so unlike
                    // contact entries the list positions do not follow the line numbers.
                    if (arItemI.Length >= 3)
                    {
                        string strItemResType = arItemI[0];
                        string strItemName = arItemI[1];
                        string strItemValue = arItemI[2];

                        arListAppendix.Add(new AppendixInfo { strType = strItemResType, strName = strItemName, strValue = strItemValue });
                    }
                }
            }
            catch (Exception ex)
            {
                strRes = ERRORCODE_FAILED_ParseAppendixData1;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, String.Format("SI: Appendix: Failed. err={0}, Msg={1}\r\n", strRes, ex.Message));
                return strRes;
            }

            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, String.Format("SI: Appendix detected\r\n"));
            return ERRORCODE_OK;
        }
    }
}
