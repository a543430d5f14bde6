/*
 * Imports a member's font data from a previous installation's folders into the current program
 * state, in a fixed order of calls. IM_LoadAppConfig reads AppConfig.txt for the last server info
 * and member value, then builds every data path from them. IM_ImportStart asks the server for the
 * last device key, which is needed to decrypt the old files. IM_LoadDataUsage decrypts
 * DataUsage.txt (JSON) or, failing that, FontList.txt (XML) into arDataUsage. IM_ImportDataUsage
 * then copies the loaded fonts into a new user group and re-encrypts each old downloaded font with
 * the current device key.
 */
using FontManagerClient.FENVINO_WebClient;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web.Script.Serialization;
using System.Xml;

namespace FontManagerClient
{
    /// <summary>
    /// 功能：匯入讀取
    /// m: method
    /// mm: main method
    /// mmChecked: main method called checked mehtod
    /// 
    /// add date: 2018/10/11
    /// update date: 2019/03/12
    /// </summary>
    public class ARAP_Import
    {
        #region [錯誤訊息]

        /// <summary>
        /// Most methods return one of these codes, with IM_0 meaning success, but some parse
        /// failures return codes from ARAP_AppConfig or ARAP_DataUsage instead, so callers should
        /// treat any value other than ERRORCODE_OK as failure.
        /// </summary>
        public static readonly string ERRORCODE_OK = "IM_0";
        public static readonly string ERRORCODE_FAILED_NetworkConnection = "IM_1";
        public static readonly string ERRORCODE_FAILED_NetworkParseData = "IM_2";
        public static readonly string ERRORCODE_FAILED_ParseData = "IM_3";
        public static readonly string ERRORCODE_FAILED_WriteFile = "IM_4";
        public static readonly string ERRORCODE_FAILED_FileNotFound = "IM_5";
        public static readonly string ERRORCODE_FAILED_ReadFile = "IM_6";

        #endregion

        #region [公用變數]

        // 本地
        public static string strAppDirPathN = "C:\\teltefen\\ifontcloud3";
        public static string strAppConfigFileName = "AppConfig.txt";
        /// <summary>
        /// Empty until IM1_InitPath runs, like every other *PathN field here except strAppDirPathN;
        /// reading these paths before IM_LoadAppConfig succeeds yields empty strings.
        /// </summary>
        public static string strDataDirPathN = string.Empty;
        public static string strDataDirName = "Data";
        public static string strServerDirPathN = string.Empty;
        public static string strServerDirName = string.Empty;
        public static string strDownloadDirPathN = string.Empty;
        public static string strDownloadDirName = "teltefen_df";
        public static string strUserDataDirPathN = string.Empty;
        public static string strUserDataDirName = "UserData";
        public static string strUserDirPathN = string.Empty;
        public static string strUserDirName = string.Empty;
        public static string strFontListFileName = "FontList.txt";
        public static string strDataUsageFileName = "DataUsage.txt";
        //--------
        public static string strLastMemberEm = string.Empty;

        /// <summary>
        /// Set only by a successful IM_ImportStart; both loaders and the file re-encryption use it
        /// as the second decryption key, so it must be filled before IM_LoadDataUsage runs.
        /// </summary>
        public static string strLastDeviceKey = string.Empty;

        /// <summary>
        /// Config key names are compared in lower case, so "currentserverinfofile=..." matches as
        /// well, but surrounding spaces are not trimmed and prevent a match.
        /// </summary>
        private static readonly string APPCONFIG_NAME_CurrentServerInfoFile = "CurrentServerInfoFile";
        /// <summary>
        /// Holds the server folder name read from the config; IM1_InitPath inserts it between the
        /// Data folder and the download and user-data folders.
        /// </summary>
        public static string strLastServerInfo = string.Empty;

        private static readonly string APPCONFIG_NAME_CurrentMemberEm = "CurrentMemberEm";

        //---------

        public static string strImportedGroupId = string.Empty;

        /// <summary>
        /// Filled from a window resource in IM1_ImportLoadedFontCollection and used as the display
        /// name of the group that receives the imported loaded fonts.
        /// </summary>
        public static string strImportedGroupName = string.Empty;

        private static List<string> strListLastLoadedFont = new List<string>();

        #endregion


        #region [常數]

        //----------

        public static readonly string CONSTANT_PGMODE_None = "None";
        public static readonly string CONSTANT_PGMODE_Member = "Member";
        public static readonly string CONSTANT_PGMODE_ReadOnly = "ReadOnly";
        public static readonly string CONSTANT_PGMODE_Editable = "Editable";

        /// <summary>
        /// Compared as exact strings with the LoadingStatus and Favorite node texts of
        /// FontList.txt, so only the text "1" counts as loaded or favorite.
        /// </summary>
        public static readonly string CONSTANT_LOADINGSTATUS_Loaded = "1";
        public static readonly string CONSTANT_LOADINGSTATUS_NotLoaded = "0";

        public static readonly string CONSTANT_FAVORITE_Yes = "1";
        public static readonly string CONSTANT_FAVORITE_No = "0";

        #endregion

        #region [字型清單檔]

        // font item 屬性 1
        public static readonly string FONTLIST_ATTR_1_FontId = "FontId";

        // font item 子項目
        public static readonly string FONTLIST_NODE_3_LoadingStatus = "LoadingStatus";
        public static readonly string FONTLIST_NODE_3_Favorite = "Favorite";
        public static readonly string FONTLIST_NODE_3_LastUsingDate = "LastUsingDate";
        public static readonly string FONTLIST_NODE_3_FileName = "FileName";

        #endregion

        #region [使用者群組]

        // 群組item 屬性 1
        public static readonly string USERGROUPLIST_ATTR_1_GroupId = "GroupId";

        // 群組item 子項目 2
        public static readonly string USERGROUPLIST_NODE_2_Name = "Name";
        public static readonly string USERGROUPLIST_NODE_2_ModifiedDate = "ModifiedDate";
        public static readonly string USERGROUPLIST_NODE_2_OwnerMemberId = "OwnerMemberId";
        public static readonly string USERGROUPLIST_NODE_2_OwnerDeviceId = "OwnerDeviceId";
        public static readonly string USERGROUPLIST_NODE_2_ShareCode = "ShareCode";
        public static readonly string USERGROUPLIST_NODE_2_EditMode = "EditMode";
        public static readonly string USERGROUPLIST_NODE_2_PortableGroupSn = "PortableGroupSn";
        public static readonly string USERGROUPLIST_NODE_2_PortableGroupMode = "PortableGroupMode";

        #endregion

        #region [匯入重設]	

        /// <summary>
        /// 匯入重設
        /// </summary>
        /// 
        /// <returns name="strErrCode">錯誤訊息代碼</returns>

        public static string IM_ResetFlag()
        {
            // Runs only the network reset request; the result code is passed through unchanged.
            string strErrCode = string.Empty;

            //網路來源
            strErrCode = IM1_ImportResetFromNetwork();
            if (strErrCode != ERRORCODE_OK)
            {

            }

            // IM_0 on success, IM_1 if the server could not be reached, IM_2 for any other request
            // failure.
            return strErrCode;

        }

        #endregion 匯入重設

        #region [匯入載入應用程式設定]	

        /// <summary>
        /// 匯入載入應用程式設定
        /// </summary>
        /// 
        /// <returns name="strErrCode">錯誤訊息代碼</returns>

        public static string IM_LoadAppConfig()
        {
            // The config must load first because IM1_InitPath builds every path from the two
            // values it reads.
            string strErrCode = string.Empty;

            //檔案來源
            strErrCode = IM1_LoadAppConfigFromFile();
            if (strErrCode != ERRORCODE_OK)
            {
                // On a config failure the paths are not rebuilt, so they keep their previous
                // values (empty on first use).
                return strErrCode;
            }

            // 初始化路徑
            strErrCode = IM1_InitPath();
            if (strErrCode != ERRORCODE_OK)
            {

            }

            // IM1_InitPath always returns IM_0, so once the config loads this method succeeds.
            return strErrCode;

        }

        #endregion

        #region [匯入連線]	

        /// <summary>
        /// 匯入連線
        /// </summary>
        /// 
        /// <returns name="strErrCode">錯誤訊息代碼</returns>

        public static string IM_ImportStart()
        {
            // Must succeed before IM_LoadDataUsage, since it stores strLastDeviceKey, which is
            // needed to decrypt the old files.
            string strErrCode = string.Empty;

            //網路來源
            strErrCode = IM1_ImportStartFromNetwork();
            if (strErrCode != ERRORCODE_OK)
            {

            }

            // IM_0 on success, IM_1 for a connection failure, IM_2 for any other failure.
            return strErrCode;

        }

        #endregion

        #region [匯入字型清單/字型使用 1.讀取]

        /// <summary>
        /// 匯入 字型清單/字型使用 1.讀取
        /// </summary>
        /// 
        /// <returns name="strErrCode">錯誤訊息代碼</returns>

        public static string IM_LoadDataUsage()
        {
            // Relies on strUserDirPathN from IM_LoadAppConfig; with empty paths both existence
            // checks below run against relative paths.
            string strErrCode = string.Empty;
            // Path of the older XML font list, used only when no DataUsage.txt exists in the same
            // user folder.
            string strFilePath = strUserDirPathN + "\\" + strFontListFileName;

            // 1.from file 檔案來源
            if (File.Exists(strUserDirPathN + "\\" + strDataUsageFileName))
            {
                // DataUsage.txt takes priority: when it exists FontList.txt is never read, even if
                // loading DataUsage.txt fails.
                strErrCode = IM1_LoadDataUsageFromFile();
                if (strErrCode != ERRORCODE_OK)
                {

                }
            }
            else if (File.Exists(strFilePath))
            {
                // Fallback for user folders that only have the older XML list; it fills the same
                // arDataUsage shape, though without user groups.
                strErrCode = IM1_LoadFontListFromFile();
                if (strErrCode != ERRORCODE_OK)
                {

                }
            }
            else
            {
                // unable read file
                strErrCode = ERRORCODE_FAILED_ReadFile;
                // When neither file exists the result is IM_6 (read failure), not IM_5 (file not
                // found).
                return strErrCode;
            }

            // Whichever loader ran, its code is returned as is; on success arDataUsage holds the
            // decoded data.
            return strErrCode;

        }

        #endregion

        #region [匯入字型清單/字型使用 2.轉換]

        /// <summary>
        /// 匯入 字型清單/字型使用 2.轉換
        /// </summary>
        /// 
        /// <returns name="strErrCode">錯誤訊息代碼</returns>

        public static string IM_ImportDataUsage()
        {
            // Needs a prior successful IM_LoadDataUsage, because both steps read arDataUsage,
            // which is null until a loader has run.
            string strErrCode = string.Empty;

            //匯入 已載入字型集合
            strErrCode = IM1_ImportLoadedFontCollection();
            if (strErrCode != ERRORCODE_OK)
            {
                return strErrCode;
            }

            //匯入 已下載檔案
            strErrCode = IM1_ImportDownloadedFile();
            if (strErrCode != ERRORCODE_OK)
            {

            }

            //---------

            return strErrCode;

        }

        #endregion


        //-----功能-------------------------------------------


        #region [初始化路徑]		

        /// <summary>
        /// 初始化路徑
        /// </summary>
        /// 
        /// <returns name="strErrCode">錯誤訊息代碼</returns>

        private static string IM1_InitPath()
        {
            // 檔案來源

            //-----

            strDataDirPathN = strAppDirPathN + '\\' + strDataDirName;

            // Example: with server info "S1" and member value "M1", the server folder is
            // <app>\Data\S1, the user-data folder is <app>\Data\S1\UserData, and the user folder
            // is <app>\Data\S1\UserData\M1.
            strServerDirName = strLastServerInfo;
            strServerDirPathN = strDataDirPathN + '\\' + strServerDirName;

            strDownloadDirPathN = strServerDirPathN + '\\' + strDownloadDirName;

            strUserDataDirPathN = strServerDirPathN + '\\' + strUserDataDirName;

            // An empty member value leaves strUserDirPathN ending in a backslash, so the data
            // files are then looked up directly in UserData.
            strUserDirName = strLastMemberEm;
            strUserDirPathN = strUserDataDirPathN + '\\' + strUserDirName;

            // Only string joins are done here; folder existence is never checked, so this step
            // cannot fail.
            return ERRORCODE_OK;

        }

        #endregion

        #region [匯入應用程式設定]		

        /// <summary>
        /// 匯入應用程式設定
        /// </summary>
        /// 
        /// <returns name="strErrCode">錯誤訊息代碼</returns>

        private static string IM1_LoadAppConfigFromFile()
        {
            string strErrCode = string.Empty;

            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, "IM: Load AC: Start" + "\r\n");

            //========

            List<string> listContent = new List<string>();

            // FI_Load is expected to return the file as a list of lines; a missing folder and a
            // missing file are both reported as IM_5.
            strErrCode = ARAP_FileIO.FI_Load(out listContent, strAppDirPathN, strAppConfigFileName);
            if (strErrCode == ARAP_FileIO.ERRORCODE_FAILED_DirectoryNotFound ||
                strErrCode == ARAP_FileIO.ERRORCODE_FAILED_FileNotFound)
            {
                strErrCode = ERRORCODE_FAILED_FileNotFound;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI, "IM: Load AC: Failed. File not found. Err=" + strErrCode + "\r\n");

                return strErrCode;
            }
            else if (strErrCode != ARAP_FileIO.ERRORCODE_OK || listContent.Count == 0)
            {
                strErrCode = ERRORCODE_FAILED_ReadFile;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI, "IM: Load AC: Failed. Read file. Err=" + strErrCode + "\r\n");

                return strErrCode;
            }

            // 開始解析
            string strLocalMemberEm = string.Empty;
            string strLocalServerInfoFile = string.Empty;

            try
            {
                for (int i = 0; i < listContent.Count; i++)
                {
                    // The split is limited to two parts so the value keeps any later '=' signs;
                    // for example "CurrentMemberEm=a=b" gives the value "a=b". Lines with no '='
                    // are skipped.
                    string[] arrData = listContent[i].Split(new char[] { '=' }, 2);

                    if (arrData.Length >= 2)
                    {
                        string strName = arrData[0].ToLower();
                        string strValue = arrData[1];

                        // Keys may repeat; each later match overwrites the earlier one, so the
                        // last line for a key wins. Unknown keys are ignored.
                        if (strName.Equals(APPCONFIG_NAME_CurrentServerInfoFile.ToLower()))
                        {
                            strLocalServerInfoFile = strValue;
                        }
                        else if (strName.Equals(APPCONFIG_NAME_CurrentMemberEm.ToLower()))
                        {
                            strLocalMemberEm = strValue;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // This failure returns ARAP_AppConfig's parse code rather than an IM_ code.
                strErrCode = ARAP_AppConfig.ERRORCODE_FAILED_ParseData;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, "IM: Load AC: Failed. Parse data. Err=" + strErrCode + ", Msg=" + ex.Message + "\r\n");

                return strErrCode;
            }

            try
            {
                // The fields are assigned only after the whole file has parsed, so a parse failure
                // leaves the previous values unchanged. A key absent from the file still sets its
                // field to empty.
                strLastServerInfo = strLocalServerInfoFile;
                strLastMemberEm = strLocalMemberEm;
            }
            catch (Exception ex)
            {
                strErrCode = ARAP_AppConfig.ERRORCODE_FAILED_InputData;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, "IM: Load AC: Failed. Input data. Err=" + strErrCode + ", Msg=" + ex.Message + "\r\n");

                return strErrCode;
            }

            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, "IM: Load AC: Done" + "\r\n");

            return ERRORCODE_OK;

        }

        #endregion

        #region [匯入連線]		

        /// <summary>
        /// 匯入連線
        /// </summary>
        /// 
        /// <returns name="strErrCode">錯誤訊息代碼</returns>

        private static string IM1_ImportStartFromNetwork()
        {
            string strErrCode = string.Empty;

            //========

            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("IM: Network: Start" + "\r\n"));

            // 開始和伺服器連線
            FENVINO_Import_Start objFENVINO_Import_Start = new FENVINO_Import_Start();

            // The request carries the member value read from the config, so IM_LoadAppConfig must
            // run first.
            objFENVINO_Import_Start.strLastMemberEm = strLastMemberEm;

            strErrCode = objFENVINO_Import_Start.FENVINO_SendRequest();

            // A connection failure maps to IM_1; every other non-OK request code maps to IM_2
            // below.
            if (strErrCode.Equals(FENVINO_Import_Start.ERRORCODE_Failed_ConnectServer))
            {
                strErrCode = ERRORCODE_FAILED_NetworkConnection;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format("IM: Network: Failed. Connection. Err={0}" + "\r\n",
                                                                       strErrCode));
                return strErrCode;
            }
            else if (strErrCode != FENVINO_Import_Start.ERRORCODE_OK)
            {
                strErrCode = ERRORCODE_FAILED_NetworkParseData;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format("IM: Network: Failed. Parse. Err={0}" + "\r\n",
                                                                       strErrCode));
                return strErrCode;
            }

            // 取得伺服器回應
            strLastDeviceKey = objFENVINO_Import_Start.arResult.last_device_key;

            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("IM: Network: Done" + "\r\n"));

            return ERRORCODE_OK;

        }

        #endregion

        #region [匯入重設]		

        /// <summary>
        /// 匯入重設
        /// </summary>
        /// 
        /// <returns name="strErrCode">錯誤訊息代碼</returns>

        private static string IM1_ImportResetFromNetwork()
        {
            string strErrCode = string.Empty;

            //========

            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("IM: Network: Start" + "\r\n"));

            // 開始和伺服器連線
            FENVINO_Import_Reset objFENVINO_Import_Reset = new FENVINO_Import_Reset();

            // The reset request carries the same member value as IM1_ImportStartFromNetwork, but
            // nothing from its result is stored.
            objFENVINO_Import_Reset.strLastMemberEm = strLastMemberEm;

            strErrCode = objFENVINO_Import_Reset.FENVINO_SendRequest();

            // Error mapping matches IM1_ImportStartFromNetwork: IM_1 for a connection failure,
            // IM_2 for anything else.
            if (strErrCode.Equals(FENVINO_Import_Reset.ERRORCODE_Failed_ConnectServer))
            {
                strErrCode = ERRORCODE_FAILED_NetworkConnection;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format("IM: Network: Failed. Connection. Err={0}" + "\r\n",
                                                                       strErrCode));
                return strErrCode;
            }
            else if (strErrCode != FENVINO_Import_Reset.ERRORCODE_OK)
            {
                strErrCode = ERRORCODE_FAILED_NetworkParseData;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format("IM: Network: Failed. Parse. Err={0}" + "\r\n",
                                                                       strErrCode));
                return strErrCode;
            }

            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("IM: Network: Done" + "\r\n"));

            return ERRORCODE_OK;

        }

        #endregion

        #region [匯入字型清單]		

        /// <summary>
        /// 匯入字型清單
        /// </summary>
        /// 
        /// <returns name="strErrCode">錯誤訊息代碼</returns>

        private static string IM1_LoadFontListFromFile()
        {
            // arDataUsage is replaced before reading, so after any failure below it holds an empty
            // root (or a partly filled one) and no data from an earlier load.
            string strErrCode = string.Empty;

            //Start-----
            arDataUsage = new ARAP_DataUsage_RootItem();

            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("IM: Load FontList: Start" + "\r\n"));

            //--------

            // 從資料夾內讀取字型檔
            List<string> listContent = new List<string>();

            // Reads FontList.txt from the user folder built by IM1_InitPath.
            strErrCode = ARAP_FileIO.FI_Load(out listContent, strUserDirPathN, strFontListFileName);
            if (strErrCode == ARAP_FileIO.ERRORCODE_FAILED_DirectoryNotFound ||
                strErrCode == ARAP_FileIO.ERRORCODE_FAILED_FileNotFound)
            {
                strErrCode = ERRORCODE_FAILED_FileNotFound;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format("IM: Load FontList: Failed. File not found. Err={0}" + "\r\n",
                                                                       strErrCode));
                return strErrCode;
            }
            else if (strErrCode != ARAP_FileIO.ERRORCODE_OK || listContent.Count == 0)
            {
                strErrCode = ERRORCODE_FAILED_ReadFile;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format("IM: Load FontList: Failed. Read file. Err={0}" + "\r\n",
                                                                       strErrCode));
                return strErrCode;
            }


            // 開始解析
            XmlDocument objXmlDoc = new XmlDocument();

            try
            {
                // The encrypted payload is the file's second line, a Base64 string; a file with
                // only one line throws here and ends up in the catch below.
                string strFontListEncodeString = listContent[1];

                // Decrypts with both the parameter key and strLastDeviceKey; a wrong or empty
                // device key makes decryption or UTF-8 parsing fail, which is reported as a parse
                // error.
                string strDecFontListXmlString
                    = System.Text.Encoding.UTF8.GetString(ARAP_Encryptor.EN_DecryptBytes(Convert.FromBase64String(strFontListEncodeString),
                                                                                        ARAP_Parameter.strTeltefenKey, strLastDeviceKey));

                // The decrypted text is split on CRLF with empty lines dropped, and the second
                // remaining line is taken as the XML font list.
                string strFontList = strDecFontListXmlString.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries)[1];

                if (string.IsNullOrEmpty(strDecFontListXmlString))
                {
                    strErrCode = ERRORCODE_FAILED_ParseData;
                    ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format("IM: Load FontList: Failed. Parse data. Err={0}" + "\r\n",
                                                                           strErrCode));
                    return strErrCode;
                }

                objXmlDoc.LoadXml(strFontList);

            }
            catch (Exception ex)
            {
                // Decryption and XML errors here return ARAP_DataUsage's parse code, not this
                // class's IM_3.
                strErrCode = ARAP_DataUsage.ERRORCODE_FAILED_ParseData;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format("DU: Import UFL: Failed. Parse XML. Err={0}, Msg={1}" + "\r\n",
                                                                       strErrCode, ex.Message));
                return strErrCode;
            }

            try
            {
                arDataUsage.file_list.Clear();

                // Each child of the document's first node is treated as one font entry; its id is
                // an attribute and its other fields are child elements.
                for (int i = 0; i < objXmlDoc.ChildNodes[0].ChildNodes.Count; i++)
                {
                    XmlNode CurrentNode = objXmlDoc.ChildNodes[0].ChildNodes[i];

                    string strFontId = string.Empty;
                    // Each field is read inside its own try, so a missing attribute or element
                    // leaves that field empty and does not drop the entry.
                    try
                    {
                        strFontId = CurrentNode.Attributes[FONTLIST_ATTR_1_FontId].Value;
                    }
                    catch
                    {

                    }

                    string strLoadingStatus = string.Empty;
                    try
                    {
                        strLoadingStatus = CurrentNode.SelectSingleNode(FONTLIST_NODE_3_LoadingStatus).InnerText;
                    }
                    catch
                    {

                    }

                    string strFavorite = string.Empty;
                    try
                    {
                        strFavorite = CurrentNode.SelectSingleNode(FONTLIST_NODE_3_Favorite).InnerText;
                    }
                    catch
                    {

                    }

                    string strFileName = string.Empty;
                    try
                    {
                        strFileName = CurrentNode.SelectSingleNode(FONTLIST_NODE_3_FileName).InnerText;
                    }
                    catch
                    {

                    }

                    string strLastUsingDate = string.Empty;
                    try
                    {
                        strLastUsingDate = CurrentNode.SelectSingleNode(FONTLIST_NODE_3_LastUsingDate).InnerText;
                    }
                    catch
                    {

                    }

                    //---

                    if (strLoadingStatus == CONSTANT_LOADINGSTATUS_Loaded)
                    {
                        // Ids are added as read, so an id listed twice in the XML appears twice in
                        // loaded_font, and an entry with no FontId adds an empty string.
                        arDataUsage.loaded_font.Add(strFontId);
                    }

                    if (strFavorite == CONSTANT_FAVORITE_Yes)
                    {
                        arDataUsage.favorite_font.Add(strFontId);
                    }

                    //--------

                    if (!string.IsNullOrEmpty(strLastUsingDate) && !string.IsNullOrEmpty(strFileName))
                    {
                        ARAP_DataUsage_FileItem objDUFileItem = new ARAP_DataUsage_FileItem();

                        objDUFileItem.font_id = strFontId;
                        objDUFileItem.enc_file_name = strFileName;
                        // The stored name is the encrypted name on disk; the decrypted name is
                        // derived from it by ARAP_Math.MA_ReverseString.
                        objDUFileItem.dec_file_name = ARAP_Math.MA_ReverseString(strFileName);
                        objDUFileItem.last_using_date = strLastUsingDate;

                        arDataUsage.file_list.Add(objDUFileItem);
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure inside the loop leaves arDataUsage partly filled with the entries read
                // so far.
                strErrCode = ERRORCODE_FAILED_ParseData;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format("IM: Load FontList: Failed. Parse data1. Err={0}, Msg={1}" + "\r\n",
                                                                       strErrCode, ex.Message));
                return strErrCode;
            }

            //Final-----

            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("IM: Load FontList: Done" + "\r\n"));

            return ERRORCODE_OK;

        }

        #endregion

        #region [匯入字型使用資料]		

        /// <summary>
        /// 匯入字型使用資料
        /// </summary>
        /// 
        /// <returns name="strErrCode">錯誤訊息代碼</returns>

        private static string IM1_LoadDataUsageFromFile()
        {
            // Same reset as in the FontList loader, so a failed load leaves an empty root; a
            // successful one replaces it with the deserialized object.
            string strErrCode = string.Empty;

            //Start-----
            arDataUsage = new ARAP_DataUsage_RootItem();

            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("IM: Load DataUsage: Start" + "\r\n"));

            //------------

            // 從資料夾內讀取字型檔
            List<string> listContent = new List<string>();

            // Reads DataUsage.txt from the same user folder that holds FontList.txt.
            strErrCode = ARAP_FileIO.FI_Load(out listContent, strUserDirPathN, strDataUsageFileName);
            if (strErrCode == ARAP_FileIO.ERRORCODE_FAILED_DirectoryNotFound ||
                strErrCode == ARAP_FileIO.ERRORCODE_FAILED_FileNotFound)
            {
                strErrCode = ERRORCODE_FAILED_FileNotFound;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format("IM: Load DataUsage: Failed. File not found. Err={0}" + "\r\n",
                                                                       strErrCode));
                return strErrCode;
            }
            else if (strErrCode != ARAP_FileIO.ERRORCODE_OK || listContent.Count == 0)
            {
                strErrCode = ERRORCODE_FAILED_ReadFile;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format("IM: Load DataUsage: Failed. Read File. Err={0}" + "\r\n",
                                                                       strErrCode));
                return strErrCode;
            }


            // 開始解析

            try
            {
                // Unlike FontList.txt, the encrypted payload here is the first line, which after
                // decryption is a JSON document.
                string strDataUsageEncodeString = listContent[0];

                string strDecDataUsageJsonString
                    = System.Text.Encoding.UTF8.GetString(ARAP_Encryptor.EN_DecryptBytes(Convert.FromBase64String(strDataUsageEncodeString),
                                                                                        ARAP_Parameter.strTeltefenKey, strLastDeviceKey));

                // An empty decrypted string is rejected here so an empty document is never
                // deserialized.
                if (string.IsNullOrEmpty(strDecDataUsageJsonString))
                {
                    strErrCode = ERRORCODE_FAILED_ParseData;
                    ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format("IM: Load DataUsage: Failed. Parse data. Err={0}" + "\r\n",
                                                                           strErrCode));
                    return strErrCode;
                }

                // MaxJsonLength is raised to Int32.MaxValue to lift the serializer's default size
                // limit, which large font and group lists could exceed; JSON keys map to the
                // snake_case property names of ARAP_DataUsage_RootItem.
                arDataUsage = new JavaScriptSerializer { MaxJsonLength = Int32.MaxValue }.Deserialize<ARAP_DataUsage_RootItem>(strDecDataUsageJsonString);

            }
            catch (Exception ex)
            {
                strErrCode = ERRORCODE_FAILED_ParseData;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format("IM: Load DataUsage: Failed. Parse data. Err={0}, Msg={1}" + "\r\n",
                                                                       strErrCode, ex.Message));
                return strErrCode;
            }

            // add pg_mode
            for (int i = 0; i < arDataUsage.usergroup_list.Count; i++)
            {
                // Groups saved without a pg_mode are given "Member" here, so every group leaves
                // this loader with a non-empty mode.
                if (string.IsNullOrEmpty(arDataUsage.usergroup_list[i].pg_mode))
                {
                    arDataUsage.usergroup_list[i].pg_mode = CONSTANT_PGMODE_Member;
                }
            }

            //Final-----

            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("IM: Load DataUsage: Done" + "\r\n"));

            return ERRORCODE_OK;

        }

        #endregion

        #region [匯入 已載入字型集合]		

        /// <summary>
        /// 匯入 已載入字型集合
        /// </summary>
        /// 
        /// <returns name="strErrCode">錯誤訊息代碼</returns>

        private static string IM1_ImportLoadedFontCollection()
        {
            // 初始化 已匯入群組的 id 名稱
            strImportedGroupId = string.Empty;
            // The group name comes from a WPF resource on the main window, so the name follows the
            // UI's language resources and the main window must already exist.
            strImportedGroupName = (App.wdMainWindow.FindResource("UI_MainWindow_LeftArea_UserGroupList_UserGroupItem_ImportedStr")) as string;

            // DU_AddUserGroup creates the group in ARAP_DataUsage's live data and returns its new
            // id, which is then looked up below.
            ARAP_DataUsage.DU_AddUserGroup(out strImportedGroupId, strImportedGroupName);

            // The search is in ARAP_DataUsage.arDataUsage (the live data), not in this class's
            // arDataUsage, which holds the imported data.
            int intIndex = ARAP_DataUsage.arDataUsage.usergroup_list.FindIndex(x => x.group_id.Equals(strImportedGroupId));
            if (intIndex >= 0)
            {
                // ToList creates a new list, so later changes to the imported loaded_font do not
                // affect the group's pg_font.
                ARAP_DataUsage.arDataUsage.usergroup_list[intIndex].pg_font = arDataUsage.loaded_font.ToList<string>();

                // The change flag is raised only when the group was found; if it was not, the
                // loaded fonts are not imported and the method still returns IM_0.
                ARAP_DataUsage.booLoadedFontChanged = true;
            }

            //---

            return ERRORCODE_OK;

        }

        #endregion

        #region [匯入 已下載檔案]		

        /// <summary>
        /// 匯入 已下載檔案
        /// </summary>
        /// 
        /// <returns name="strErrCode">錯誤訊息代碼</returns>

        private static string IM1_ImportDownloadedFile()
        {
            // Iterates the imported file list; entries whose file is missing from the old download
            // folder are skipped without error.
            foreach (ARAP_DataUsage_FileItem arItemFile in arDataUsage.file_list)
            {
                // download file
                string strFilePath = strDownloadDirPathN + "\\" + arItemFile.enc_file_name;

                if (File.Exists(strFilePath))
                {
                    string strFontId = arItemFile.font_id;
                    byte[] arFileContent = File.ReadAllBytes(strFilePath);

                    // The old file is decrypted with the old device key and encrypted again with
                    // the current device key, so the copy can be read only on this device.
                    byte[] arFileContent2 = ARAP_Encryptor.EN_DecryptBytes(arFileContent, ARAP_Parameter.strTeltefenKey, strLastDeviceKey);

                    byte[] arFileContent3 = ARAP_Encryptor.EN_EncryptBytes(arFileContent2, ARAP_Parameter.strTeltefenKey, ARAP_DeviceInfo.strDeviceKey);

                    // The file name is filled from the V4 template with the font id, the current
                    // device id and a five-digit random number; for example Next returns 42, which
                    // becomes "00042". The range 0 to 99998 keeps it at five digits.
                    Random rd = new Random();
                    string strCipherFileName = string.Format(ARAP_FontList.FONT_CIPHERFILENAME_V4_Template,
                                                             strFontId, ARAP_CurrentDevice.strDeviceId, rd.Next(0, 99999).ToString("00000"));

                    // The copy goes into the current download folder from ARAP_Path, not into
                    // strDownloadDirPathN, so the old file is left in place. A write failure
                    // throws and stops the remaining files.
                    File.WriteAllBytes(ARAP_Path.strFontDownloadDirPathN + "\\" + strCipherFileName, arFileContent3);

                    //---

                    // data usage file item
                    int intIndex = ARAP_DataUsage.arDataUsage.file_list.FindIndex(x => x.font_id.Equals(strFontId));

                    if (intIndex >= 0)
                    {
                        ARAP_DataUsage.arDataUsage.file_list[intIndex].enc_file_name = strCipherFileName;
                    }
                    else
                    {
                        // New records get an empty decrypted name and the current local time as
                        // the last-use date, written as 14 digits (year, month, day, hour, minute,
                        // second).
                        ARAP_DataUsage.ARAP_DataUsage_FileItem arItem =
                            new ARAP_DataUsage.ARAP_DataUsage_FileItem()
                            {
                                font_id = strFontId,
                                enc_file_name = strCipherFileName,
                                dec_file_name = string.Empty,
                                last_using_date = DateTime.Now.ToString("yyyyMMddHHmmss")
                            };

                        ARAP_DataUsage.arDataUsage.file_list.Add(arItem);
                    }
                }
            }

            // Always IM_0: missing files are skipped and I/O errors throw instead of returning a
            // code.
            return ERRORCODE_OK;

        }

        #endregion


        #region Properties

        /// <summary>
        /// Holds the imported data, separate from ARAP_DataUsage.arDataUsage; it is null until
        /// IM_LoadDataUsage runs one of the loaders, and each load replaces it.
        /// </summary>
        public static ARAP_DataUsage_RootItem arDataUsage { get; set; }

        #endregion

        /// <summary>
        /// The imported usage data in the shape of the JSON in DataUsage.txt; the FontList loader
        /// fills the same shape but leaves usergroup_list empty.
        /// </summary>
        public class ARAP_DataUsage_RootItem
        {
            public string night_mode { get; set; }

            public string notify_day { get; set; }

            /// <summary>
            /// Font ids marked as favorites; the FontList loader adds those whose Favorite text is
            /// "1".
            /// </summary>
            public List<string> favorite_font { get; set; }

            /// <summary>
            /// Font ids marked as loaded; IM1_ImportLoadedFontCollection copies this list into the
            /// imported group's pg_font.
            /// </summary>
            public List<string> loaded_font { get; set; }

            public List<ARAP_DataUsage_FileItem> file_list { get; set; }

            public List<ARAP_DataUsage_UserGroupItem> usergroup_list { get; set; }

            public string modified_date { get; set; }

            /// <summary>
            /// JavaScriptSerializer builds the object with this parameterless constructor before
            /// setting the fields found in the JSON, so keys missing from the JSON keep these
            /// defaults and the lists are never null because of a missing key.
            /// </summary>
            public ARAP_DataUsage_RootItem()
            {
                night_mode = ARAP_DataUsage.CONSTANT_NightMode_Off;
                // notify_day is kept as a string, so the default from ARAP_DataUsage is turned
                // into text here.
                notify_day = ARAP_DataUsage.CONSTANT_NotifyDay_Default.ToString();
                favorite_font = new List<string>();
                loaded_font = new List<string>();
                file_list = new List<ARAP_DataUsage_FileItem>();
                usergroup_list = new List<ARAP_DataUsage_UserGroupItem>();
                modified_date = string.Empty;
            }

        }

        /// <summary>
        /// 紀錄使用者群組資訊
        /// gm: group item
        /// </summary>
        public class ARAP_DataUsage_UserGroupItem
        {
            public string group_id { get; set; }

            public string name { get; set; }

            public string modified_date { get; set; }

            public string owner_member { get; set; }

            public string owner_device { get; set; }

            public string share_code { get; set; }

            public string edit_mode { get; set; }

            public string pg_sn { get; set; }

            /// <summary>
            /// Empty values are set to "Member" by IM1_LoadDataUsageFromFile after deserialization.
            /// </summary>
            public string pg_mode { get; set; }


            /// <summary>
            /// Font ids belonging to the group; for the imported group, a copy of the loaded fonts.
            /// </summary>
            public List<string> pg_font { get; set; }


        }

        /// <summary>
        /// 紀錄字型檔資訊
        /// </summary>
        public class ARAP_DataUsage_FileItem
        {
            public string font_id { get; set; }

            /// <summary>
            /// Name of the encrypted font file in the download folder; the import joins it to
            /// strDownloadDirPathN to find the old file.
            /// </summary>
            public string enc_file_name { get; set; }

            /// <summary>
            /// Name derived from the encrypted name when read from FontList.txt; records added
            /// during file import leave it empty.
            /// </summary>
            public string dec_file_name { get; set; }

            /// <summary>
            /// Last-use date as text; FontList entries without one get no file record at all.
            /// </summary>
            public string last_using_date { get; set; }
        }

    }
}
