/*
 * Keeps the client's news list and its list of expiring orders. Both lists are loaded from an
 * encrypted per-user file, news is refreshed from a web request and expiring entries from
 * ARAP_OrderList, and both are written back to the same file. Fresh server or order data is merged
 * with the stored copy by key, so per-item flags such as unread and hint state survive a refresh.
 * NL_Load or NL_ClearDamagedFile sets up the raw lists, and NL_Update and EL_Update refresh and
 * save them. NL_SendToDisplay turns the raw lists into observable display and balloon items,
 * filters them by date and fills the sorted list bound to the main window. Most operations report
 * through the string codes declared here, with ERRORCODE_OK meaning success.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Web.Script.Serialization;
using System.Windows;
using FontManagerClient.FENVINO_WebClient;

namespace FontManagerClient
{
    public class ARAP_NewsList
    {
        /// <summary>
        /// Marks which source a display item came from. NL1_RefreshDataByCurrentDate rewrites the
        /// date text only of Expiring items.
        /// </summary>
        public enum NewsType { News = 0, Expiring = 1 };

        // error code
        public static readonly string ERRORCODE_OK                                  = "NL_0";

        /// <summary>
        /// Failure codes returned by the operations in this class. The public operations pass any
        /// non-OK code up unchanged. The suffixes are not in declaration order (WriteFile is NL_4),
        /// so compare against the fields, not against their position.
        /// </summary>
        public static readonly string ERRORCODE_FAILED_EmptyInputParameter          = "NL_1";
        public static readonly string ERRORCODE_FAILED_FileNotFound                 = "NL_2";
        public static readonly string ERRORCODE_FAILED_ReadFile                     = "NL_3";
        public static readonly string ERRORCODE_FAILED_NetworkConnection            = "NL_5";
        public static readonly string ERRORCODE_FAILED_ParseVersionData             = "NL_6";
        public static readonly string ERRORCODE_FAILED_ParseData                    = "NL_7";
        public static readonly string ERRORCODE_FAILED_NetworkParseData             = "NL_8";
        public static readonly string ERRORCODE_FAILED_OutputData                   = "NL_9";
        public static readonly string ERRORCODE_FAILED_WriteFile                    = "NL_4";
        public static readonly string ERRORCODE_FAILED_ClearFile                    = "NL_10";
 
        // data parameter
        public static readonly string NEWSLIST_STRING_Unread_Yes                    = "1";
        /// <summary>
        /// Stored unread flags are text. Only the exact string "1" reads as unread in the display
        /// conversion, so any other value, including null or empty, shows the item as read.
        /// </summary>
        public static readonly string NEWSLIST_STRING_Unread_No                     = "0";
        /// <summary>
        /// Used only when reading the unread field throws, which happens when the list entry itself
        /// is null.
        /// </summary>
        public static readonly bool NEWSLIST_VALUE_Unread_Yes                       = true;

        /// <summary>
        /// Hint states are kept as text in show_hint and read with int.Parse. The news conversion
        /// maps an empty or unparsable value to ShowHint_Yes and passes any parsed number to the
        /// balloon item unchanged.
        /// </summary>
        public static readonly int NEWSLIST_VALUE_ShowHint_No                       = 0;
        public static readonly int NEWSLIST_VALUE_ShowHint_Yes                      = 1;
        public static readonly int NEWSLIST_VALUE_ShowHint_YesAndDone               = 2;

        /// <summary>
        /// Level given to a news item whose level text fails to parse, and the fixed level of every
        /// expiring display item.
        /// </summary>
        public static readonly int NEWSLIST_VALUE_Level_1                           = 1;



        /// <summary>
        /// Same text encoding as the news flags, applied to expiring entries: only "1" reads as
        /// unread.
        /// </summary>
        public static readonly string EXPIRINGLIST_STRING_Unread_Yes                = "1";
        public static readonly string EXPIRINGLIST_STRING_Unread_No                 = "0";
        public static readonly bool EXPIRINGLIST_VALUE_Unread_Yes                   = true;

        /// <summary>
        /// For expiring entries, any show_hint text that int.Parse rejects becomes ShowHint_Yes,
        /// including the empty string that EL1_LoadDataFromOrderList writes.
        /// </summary>
        public static readonly int EXPIRINGLIST_VALUE_ShowHint_No                   = 0;
        public static readonly int EXPIRINGLIST_VALUE_ShowHint_Yes                  = 1;
        public static readonly int EXPIRINGLIST_VALUE_ShowHint_YesAndDone           = 2;

        /// <summary>
        /// Mute flag kept as text, and only "1" mutes. A muted expiring entry still appears in the
        /// news list but gets no balloon item.
        /// </summary>
        public static readonly string EXPIRINGLIST_STRING_Mute_Yes                  = "1";
        public static readonly string EXPIRINGLIST_STRING_Mute_No                   = "0";
        /// <summary>
        /// Used only when reading is_mute throws because the entry is null.
        /// </summary>
        public static readonly bool EXPIRINGLIST_VALUE_Mute_No                      = false;

        // newslist version
        public static string strNewsListVersion                                     = string.Empty;
        /// <summary>
        /// strNewsListVersion is written as the first line of the saved file. strNewsListVersionNew
        /// holds the version from the latest server response and replaces it in NL1_MergeData.
        /// </summary>
        public static string strNewsListVersionNew                                  = string.Empty;

        // pic file name
        public static readonly string NEWSITEMPIC_Expiring                          = "TitlePic_Expiring";
        /// <summary>
        /// Title picture keys. Expiring display items use NEWSITEMPIC_Expiring as both source and
        /// destination picture path, in place of a file named by the server.
        /// </summary>
        public static readonly string NEWSITEMPIC_News                              = "TitlePic_News";
        public static readonly string NEWSITEMPIC_Loading                           = "TitlePic_Loading";

        // data structure for parsing
        public class ARAP_NewsList_RootItem
        {
            /// <summary>
            /// Root object of the news JSON kept in the file. Its property names are the JSON keys
            /// JavaScriptSerializer reads and writes, so renaming one changes the stored format.
            /// The constructor starts with an empty list so a fresh root is never null inside.
            /// </summary>
            public List<ARAP_NewsList_NewsItem> news_list { get; set; }

            public ARAP_NewsList_RootItem()
            {
                news_list = new List<ARAP_NewsList_NewsItem>();
            }
        }

        /// <summary>
        /// One news entry. news_id through pic_src_path and links_list come from the server on each
        /// refresh. unread, show_hint and pic_dst_path are local state that NL1_MergeData copies
        /// forward. Dates stay as text and are parsed with ARAP_Math.MA_StringToDatetime only at
        /// display time.
        /// </summary>
        public class ARAP_NewsList_NewsItem
        {
            public string news_id { get; set; }
            public string language { get; set; }
            public string level { get; set; }
            public string start_date { get; set; }
            public string end_date { get; set; }
            public string news_date { get; set; }
            public string title { get; set; }
            public string content { get; set; }
            public string pic_src_path { get; set; }
            public string pic_dst_path { get; set; }
            public List<ARAP_NewsList_NewsLinkItem> links_list { get; set; }
            public string unread { get; set; }
            public string show_hint { get; set; }
        }

        /// <summary>
        /// One link under a news item, shown as a DisplayNewsItemContentItem whose text is name and
        /// whose URL is link.
        /// </summary>
        public class ARAP_NewsList_NewsLinkItem
        {
            public string name { get; set; }
            public string link { get; set; }
            public string pic_src_Path { get; set; }
            public string pic_dst_Path { get; set; }
        }

        // news list (parsed from json file)
        public static ARAP_NewsList_RootItem    arNewsList                          { get; set; } = null;
        /// <summary>
        /// arNewsList is the current list used for display and saving. arNewsListNew is scratch
        /// built by NL1_LoadDataFromNetwork and made current by NL1_MergeData. Both stay null until
        /// a load, init, network or clear step assigns them.
        /// </summary>
        public static ARAP_NewsList_RootItem    arNewsListNew                       { get; set; } = null;

        // data structure for parsing
        public class ARAP_ExpiringList_RootItem
        {
            /// <summary>
            /// Root of the expiring JSON, the third line of the file. The constructor gives an
            /// empty list so a reset root can be saved and displayed at once.
            /// </summary>
            public List<ARAP_ExpiringList_ExpiringItem> expiring_list { get; set; }

            public ARAP_ExpiringList_RootItem()
            {
                expiring_list = new List<ARAP_ExpiringList_ExpiringItem>();
            }
        }

        /// <summary>
        /// One expiring-order entry, keyed by activation_str. EL1_LoadDataFromOrderList fills only
        /// activation_str and end_date. unread, is_mute and the two balloon dates are local state
        /// carried over by EL1_MergeData. An empty start_date or balloon date is derived from the
        /// order when the display is built.
        /// </summary>
        public class ARAP_ExpiringList_ExpiringItem
        {
            public string order_id { get; set; }
            public string activation_str { get; set; }
            public string start_date { get; set; }
            public string end_date { get; set; }
            public string balloon_start_date { get; set; }
            public string balloon_end_date { get; set; }
            public string unread { get; set; }
            public string is_mute { get; set; }
            public string show_hint { get; set; }
        }

        // expiring list (parsed from json file)
        public static ARAP_ExpiringList_RootItem    arExpiringList                      { get; set; } = null;    
        /// <summary>
        /// arExpiringList is current; arExpiringListNew is rebuilt from the order list by
        /// EL1_LoadDataFromOrderList and becomes current in EL1_MergeData.
        /// </summary>
        public static ARAP_ExpiringList_RootItem    arExpiringListNew                   { get; set; } = null;    


        // data structure for display - news list
        public class DisplayNewsItem : INotifyPropertyChanged
        {
            /// <summary>
            /// Position in arNewsList or arExpiringList that the item was built from. Balloon items
            /// carry the same index, which lets EL1_ConvertToDisplayedList remove the balloon of a
            /// replaced renewal.
            /// </summary>
            public int      indexInOriginalList                                         { get; set; }

            public string strNewsId                                                     { get; set; }
            public string strRenewRootOrderId                                           { get; set; }
            /// <summary>
            /// Set only for expiring items. They decide which of several renewals sharing one root
            /// order id stays in the list.
            /// </summary>
            public int intRenewVersion                                                  { get; set; }

            /// <summary>
            /// Display window. NL1_FilterThenMixThenSort keeps the item only while the current time
            /// lies between these two, both ends inclusive.
            /// </summary>
            public DateTime dtStartDate                                                 { get; set; }
            public DateTime dtEndDate                                                   { get; set; }

            public NewsType emNewsType                                                  { get; set; }
            public int intNewsLevel                                                     { get; set; }
            public string strNewsDate                                                   { get; set; }
            public string strNewsType                                                   { get; set; }
            public bool booUnread                                                       { get; set; }
            public bool booIsMute                                                       { get; set; }

            public string strTitle                                                      { get; set; }
            public string strTitleToolTip                                               { get; set; }
            /// <summary>
            /// Only this property raises PropertyChanged, so the UI picks up a picture path
            /// assigned after binding. Changes to the other properties after binding are not
            /// announced.
            /// </summary>
            private string _strTitlePicDstFilePath;
            public string strTitlePicDstFilePath
            {
                get                                                                     { return _strTitlePicDstFilePath; }
                set 
                {
                    _strTitlePicDstFilePath = value;
                    // The event has no handler until something binds, so the check avoids invoking
                    // a null delegate.
                    if (PropertyChanged != null)
                        PropertyChanged(this, new PropertyChangedEventArgs("strTitlePicDstFilePath"));
                }
            }
            public string strTitlePicSrcFilePath                                        { get; set; }
            public string strTitleLink                                                  { get; set; }
            public string strNote                                                       { get; set; }

            public string strBriefContent                                               { get; set; }
            public string strContent                                                    { get; set; }
            /// <summary>
            /// One entry per link of the news item, in links_list order.
            /// </summary>
            public ObservableCollection<DisplayNewsItemContentItem> dpNewsContentList   { get; set; }

            public event PropertyChangedEventHandler PropertyChanged;
        }

        public class DisplayNewsItemContentItem
        {
            /// <summary>
            /// Position of the link in the source item's links_list.
            /// </summary>
            public int      indexInNewsContentList                                      { get; set; }

            public string strSrcPath                                                    { get; set; }
            public string strDstPath                                                    { get; set; }
            public string strText                                                       { get; set; }
            public string strLink                                                       { get; set; }
        }

        /// <summary>
        /// Display collections are cleared and refilled in place, never replaced, so any
        /// ItemsSource bound to them stays valid. The _News pair is filled by
        /// NL1_ConvertToDisplayedList and the _Expiring pair by EL1_ConvertToDisplayedList; balloon
        /// items sit beside the display items they match.
        /// </summary>
        public static ObservableCollection<DisplayNewsItem>     dpNewsList_News         = new ObservableCollection<DisplayNewsItem>();
        public static ObservableCollection<ARAP_Balloon.DisplayBalloonItem> dpBalloonList_News = new ObservableCollection<ARAP_Balloon.DisplayBalloonItem>();

        /// <summary>
        /// dpNewsList_MixedThenSorted, declared next, combines the date-filtered items from both
        /// lists and is the collection bound to the main window's news list.
        /// </summary>
        public static ObservableCollection<DisplayNewsItem>     dpNewsList_Expiring     = new ObservableCollection<DisplayNewsItem>();
        public static ObservableCollection<ARAP_Balloon.DisplayBalloonItem> dpBalloonList_Expiring = new ObservableCollection<ARAP_Balloon.DisplayBalloonItem>();

        // filled by merging two types of news list
        public static ObservableCollection<DisplayNewsItem>     dpNewsList_MixedThenSorted = new ObservableCollection<DisplayNewsItem>();



        //##################################################################################################################

        #region Private Functions - Load

        private static string NL1_ClearDamagedFile(string strAppStartTime)
        {
            // Moves the stored news file into a folder named BK_ followed by strAppStartTime,
            // under the user's directory, so a file that failed to load is set aside and the next
            // save starts fresh. A missing file is not an error: nothing is moved and ERRORCODE_OK
            // is returned.
            string strErrCode = string.Empty;
            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("NL: Clear file: Start\r\n"));

            // make folder name
            string strBackupFolderName = @"BK_" + strAppStartTime;

            // The folder name depends only on strAppStartTime, so repeated calls within one run
            // reuse the same folder. If a moved file already sits there, File.Move throws
            // IOException and the ClearFile code is returned.
            string strBackupDirPath = ARAP_Path.strCurrentUserDirPathN + @"\" + strBackupFolderName;

            // move file to backup folder
            try
            {
                // Only the news file is moved; nothing else in the user directory is touched.
                string strOldFilePath = ARAP_Path.strCurrentUserDirPathN + @"\" + ARAP_Path.strNewsListFileName;
                string strNewFilePath = strBackupDirPath + @"\" + ARAP_Path.strNewsListFileName;

                // check target file is existed
                if (File.Exists(strOldFilePath))
                {
                    // make dir
                    Directory.CreateDirectory(strBackupDirPath);

                    // move file
                    File.Move(strOldFilePath, strNewFilePath);
                }
            }
            catch (FileNotFoundException)
            {
                // Both not-found cases mean there is nothing to back up, so they count as success.
                // They must be caught before IOException because both derive from it.
                strErrCode = ERRORCODE_OK;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("NL: Clear file: File not found\r\n"));
                return strErrCode;
            }
            catch (DirectoryNotFoundException)
            {
                strErrCode = ERRORCODE_OK;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("NL: Clear file: Path not found\r\n"));
                return strErrCode;
            }
            catch (IOException ex1)
            {
                strErrCode = ERRORCODE_FAILED_ClearFile;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("NL: Clear file: Unable to overwrite. Err={0}, Msg={1}\r\n", strErrCode, ex1.Message));
                return strErrCode;
            }
            catch (Exception ex2)
            {
                strErrCode = ERRORCODE_FAILED_ClearFile;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format("NL: Clear file: Failed. Err = {0}, Msg = {1}\r\n", strErrCode, ex2.Message));
                return strErrCode;
            }

            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("NL: Clear file: Done\r\n"));
            return ERRORCODE_OK;
        }

        /// <summary>
        /// Resets both raw lists to empty roots and clears the stored version, so a following
        /// NL1_MergeData finds a non-null arNewsList and no stale version. arNewsListNew and
        /// strNewsListVersionNew are not touched.
        /// </summary>
        private static string NL1_Init()
        {
            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("NL: Init: Start\r\n"));
            arNewsList = new ARAP_NewsList_RootItem();
            arExpiringList = new ARAP_ExpiringList_RootItem();
            strNewsListVersion = string.Empty;
            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("NL: Init: Done\r\n"));
            return ERRORCODE_OK;
        }

        private static string NL1_LoadDataFromFile(out bool booNeedSaving, string strCurrentMemberEm)
        {
            string strErrCode = string.Empty;
            // Starts false and is raised only by the expiring-list recovery below.
            booNeedSaving = false;
            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("NL: Load: Start\r\n"));
            List<string> lstData = new List<string>();

            // check parameter
            if (string.IsNullOrEmpty(strCurrentMemberEm))
            {
                strErrCode = ERRORCODE_FAILED_EmptyInputParameter;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format("NL: Load: Failed. No user. Err={0}\r\n", strErrCode));
                return strErrCode;
            }

            // load the file
            strErrCode = ARAP_FileIO.FI_Load(out lstData, ARAP_Path.strCurrentUserDirPathN, ARAP_Path.strNewsListFileName);

            // File-system not-found codes map to FileNotFound. Any other failure, or a file with
            // no lines, maps to ReadFile, and NL_Load takes the rebuild path for either.
            if (strErrCode == ARAP_FileIO.ERRORCODE_FAILED_DirectoryNotFound || strErrCode == ARAP_FileIO.ERRORCODE_FAILED_FileNotFound)
            {
                strErrCode = ERRORCODE_FAILED_FileNotFound;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI, string.Format("NL: Load: Failed. File not found. Err={0}\r\n", strErrCode));
                return strErrCode;
            }
            if (strErrCode != ARAP_FileIO.ERRORCODE_OK || lstData.Count == 0)
            {
                strErrCode = ERRORCODE_FAILED_ReadFile;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format("NL: Load: Failed. Read file. Err={0}\r\n", strErrCode));
                return strErrCode;
            }

            // parse data0
            try
            {
                // The Count check above guarantees an entry at index 0. The catch keeps the
                // version empty should the read still fail.
                strNewsListVersion = lstData[0];
            }
            catch (Exception)
            {
                strNewsListVersion = string.Empty;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format("NL: Load: Failed. Parse data0. Set empty data\r\n"));
            }

            // parse data1
            try
            {
                // A file with only one line throws on this index and ends the load with a failure
                // code, as do bad Base64, a failed decryption and invalid JSON.
                string strB64CipheredNewsList = lstData[1];
                byte[] bytBackNews = ARAP_Encryptor.EN_DecryptBytes(Convert.FromBase64String(strB64CipheredNewsList),ARAP_Parameter.strTeltefenKey,ARAP_DeviceInfo.strDeviceKey);

                // The [newline] markers in the decrypted text are turned back into CRLF before
                // parsing. The expiring text below gets no such replacement.
                string strNewsList = System.Text.Encoding.UTF8.GetString(bytBackNews).Replace("[newline]", "\r\n");
                if (string.IsNullOrEmpty(strNewsList))
                {
                    // An empty decrypted text returns ARAP_OrderList's ParseData code rather than
                    // this class's; NL_Load treats any non-OK value the same way.
                    strErrCode = ARAP_OrderList.ERRORCODE_FAILED_ParseData;
                    ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format("NL: Load: Failed. Parse data1. Err={0}\r\n", strErrCode));
                    return strErrCode;
                }

                // MaxJsonLength is raised to Int32.MaxValue so the serializer's default length
                // limit cannot reject a large list.
                JavaScriptSerializer jss = new JavaScriptSerializer() { MaxJsonLength = Int32.MaxValue };
                ARAP_NewsList_RootItem arRootItem = jss.Deserialize<ARAP_NewsList_RootItem>(strNewsList);

                // Assigned only after a successful parse, so on failure arNewsList keeps whatever
                // it held before.
                arNewsList = arRootItem;
            }
            catch (Exception ex2)
            {
                strErrCode = ERRORCODE_FAILED_ParseVersionData;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format("NL: Load: Failed. Parse data2. Err={0}, Msg={1}\r\n", strErrCode, ex2.Message));
                return strErrCode;
            }

            // parse data2
            try
            {
                // A missing third line lands in the catch and resets the expiring list instead of
                // failing the load.
                string strB64CipheredExpiringList = lstData[2];
                byte[] bytBackExpiringList = ARAP_Encryptor.EN_DecryptBytes(Convert.FromBase64String(strB64CipheredExpiringList), ARAP_Parameter.strTeltefenKey, ARAP_DeviceInfo.strDeviceKey);
                string strExpiringList = System.Text.Encoding.UTF8.GetString(bytBackExpiringList);

                JavaScriptSerializer jss = new JavaScriptSerializer() { MaxJsonLength = Int32.MaxValue };
                ARAP_ExpiringList_RootItem arRootItem = jss.Deserialize<ARAP_ExpiringList_RootItem>(strExpiringList);

                arExpiringList = arRootItem;
            }
            catch (Exception ex2)
            {
                arExpiringList = new ARAP_ExpiringList_RootItem();
                // Asks NL_Load to rewrite the file, so the next load finds a valid third line.
                booNeedSaving = true;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format("NL: Load: Failed. Parse data2. Set empty data\r\n", strErrCode, ex2.Message));
            }

            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("NL: Load: Done\r\n"));

            return ERRORCODE_OK;
        }

        #endregion

        #region Private Functions - Save

        /// <summary>
        /// Writes the file in the three-line layout NL1_LoadDataFromFile expects: the version text,
        /// then the news list, then the expiring list. Each list is serialized to JSON, UTF-8
        /// encoded, encrypted with the same two keys and Base64-encoded so it fits on one line. Any
        /// exception while building the lines returns OutputData before anything is written.
        /// </summary>
        private static string NL1_SaveDataToFile(string strCurrentMemberEm)
        {
            string strErrCode = string.Empty;
            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, "NL: Save: Start\r\n");
            List<string> lstData = new List<string>();

            // check param
            if (string.IsNullOrEmpty(strCurrentMemberEm))
            {
                strErrCode = ERRORCODE_FAILED_EmptyInputParameter;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format("NL: Save: Failed. No user. Err={0}\r\n", strErrCode));
                return strErrCode;
            }

             try
            {
                JavaScriptSerializer jss = new JavaScriptSerializer() { MaxJsonLength = Int32.MaxValue };

                // build data
                lstData.Add(strNewsListVersion);

                // The order of the Add calls fixes the line positions; the loader reads index 1 as
                // news and index 2 as expiring.
                string strNewsList = jss.Serialize(arNewsList);
                string strB64CipheredNewsList = Convert.ToBase64String(ARAP_Encryptor.EN_EncryptBytes(System.Text.Encoding.UTF8.GetBytes(strNewsList), ARAP_Parameter.strTeltefenKey, ARAP_DeviceInfo.strDeviceKey));
                lstData.Add(strB64CipheredNewsList);

                string strExpiringList = jss.Serialize(arExpiringList);
                string strB64CipheredExpiringList = Convert.ToBase64String(ARAP_Encryptor.EN_EncryptBytes(System.Text.Encoding.UTF8.GetBytes(strExpiringList), ARAP_Parameter.strTeltefenKey, ARAP_DeviceInfo.strDeviceKey));
                lstData.Add(strB64CipheredExpiringList);

            }
            catch (Exception ex1)
            {
                strErrCode = ERRORCODE_FAILED_OutputData;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format("NL: Save: Failed. Output data. Err={0}, Msg={1}\r\n", strErrCode, ex1.Message));
                return strErrCode;
            }

            // save data to file
            strErrCode = ARAP_FileIO.FI_Save(lstData, ARAP_Path.strCurrentUserDirPathN, ARAP_Path.strNewsListFileName);
            // Only the FileIO success code counts; every other FileIO result becomes WriteFile.
            if (strErrCode != ARAP_FileIO.ERRORCODE_OK)
            {
                strErrCode = ERRORCODE_FAILED_WriteFile;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format("NL: Save: Failed. Write file. Err={0}\r\n", strErrCode));
                return strErrCode;
            }

            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, "NL: Save: Done\r\n");
            return ERRORCODE_OK;
        }
        #endregion

        #region Private Functions - Network

        /// <summary>
        /// Sends one request through FENVINO_NewsList and copies its result into a fresh
        /// arNewsListNew, leaving arNewsList untouched until NL1_MergeData. A failed server
        /// connection returns NetworkConnection and any other non-OK result returns
        /// NetworkParseData. In both cases arNewsListNew and strNewsListVersionNew are left
        /// unchanged.
        /// </summary>
        private static string NL1_LoadDataFromNetwork()
        {
            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("NL: Network: Start\r\n"));
            FENVINO_NewsList clNewsList = new FENVINO_NewsList();
            string strErrCode = clNewsList.FENVINO_SendRequest();
            if (strErrCode.Equals(FENVINO_NewsList.ERRORCODE_Failed_ConnectServer))
            {
                strErrCode = ERRORCODE_FAILED_NetworkConnection;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format("NL: Network: Failed. Connection. Err={0}\r\n", strErrCode));
                return strErrCode;
            }
            if (strErrCode != FENVINO_NewsList.ERRORCODE_OK)
            {
                strErrCode = ERRORCODE_FAILED_NetworkParseData;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format("NL: Network: Failed. Parse. Err={0}\r\n", strErrCode));
                return strErrCode;
            }

            // The server's pic_filepath becomes pic_src_path. unread, show_hint and pic_dst_path
            // start empty because they are local state that NL1_MergeData refills from the stored
            // item with the same news_id. An item new to the client keeps them empty, which the
            // display reads as read with hint Yes.
            strNewsListVersionNew = clNewsList.arResponse.version;
            arNewsListNew = new ARAP_NewsList_RootItem();
            for (int i = 0; i < clNewsList.arResult.news_list.Count; i++)
            {
                ARAP_NewsList_NewsItem arNewsItem = new ARAP_NewsList_NewsItem()
                {
                     news_id = clNewsList.arResult.news_list[i].news_id
                    ,language = clNewsList.arResult.news_list[i].language
                    ,level = clNewsList.arResult.news_list[i].level
                    ,unread = string.Empty
                    ,show_hint = string.Empty
                    ,start_date = clNewsList.arResult.news_list[i].start_date
                    ,end_date = clNewsList.arResult.news_list[i].end_date
                    ,news_date = clNewsList.arResult.news_list[i].news_date
                    ,title = clNewsList.arResult.news_list[i].title
                    ,content = clNewsList.arResult.news_list[i].content 
                    ,pic_src_path = clNewsList.arResult.news_list[i].pic_filepath 
                    ,pic_dst_path = string.Empty
                    ,links_list = new List<ARAP_NewsList_NewsLinkItem>()
                };
                // Link picture paths are not taken from the server and start empty. A news item
                // without a links list gets no links.
                for (int x = 0; (clNewsList.arResult.news_list[i].links_list != null) && (x < clNewsList.arResult.news_list[i].links_list.Count); x++)
                {
                    arNewsItem.links_list.Add(new ARAP_NewsList_NewsLinkItem()
                    {
                        name = clNewsList.arResult.news_list[i].links_list[x].name
                        ,link = clNewsList.arResult.news_list[i].links_list[x].link
                        ,pic_src_Path = string.Empty
                        ,pic_dst_Path = string.Empty
                    });
                }
                arNewsListNew.news_list.Add(arNewsItem);
            }

            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("NL: Network: Done\r\n"));
            return ERRORCODE_OK;
        }

        /// <summary>
        /// Carries local state from arNewsList into arNewsListNew by matching news_id, then makes
        /// the new list current. Items the server no longer returns are dropped, since the old list
        /// is replaced as a whole. It must follow a successful NL1_LoadDataFromNetwork, because
        /// arNewsListNew is read without a null check.
        /// </summary>
        private static string NL1_MergeData()
        {
            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("NL: Merge: Start\r\n"));
            if(arNewsList != null)
            {
                for (int i = 0; i < arNewsListNew.news_list.Count; i++)
                {
                    // check local file
                    string strNewsIdNew = arNewsListNew.news_list[i].news_id;
                    // FindIndex returns the first match, so if the stored list holds two items
                    // with the same news_id only the first one's state is copied. Example: a
                    // server item "7" whose stored twin has unread "0" keeps "0" after the
                    // refresh.
                    int intIndexOldItem = arNewsList.news_list.FindIndex(x => x.news_id == strNewsIdNew);
                    if (intIndexOldItem >= 0)
                    {
                        // copy infomation to new news list
                        arNewsListNew.news_list[i].unread = arNewsList.news_list[intIndexOldItem].unread;
                        arNewsListNew.news_list[i].show_hint = arNewsList.news_list[intIndexOldItem].show_hint;
                        arNewsListNew.news_list[i].pic_dst_path = arNewsList.news_list[intIndexOldItem].pic_dst_path;
                    }
                }
            }
            // Version and list are switched together, so the next save writes a version line that
            // belongs to the list after it.
            strNewsListVersion = strNewsListVersionNew;
            arNewsList = arNewsListNew;
            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("NL: Merge: Done\r\n"));
            return ERRORCODE_OK;
        }

        #endregion

        //##################################################################################################################

        #region Private Functions - Display

        private static string EL1_LoadDataFromOrderList()
        {
            // Rebuilds arExpiringListNew with one entry per order in ARAP_OrderList, copying only
            // activation_str and end_date; every other field starts empty. If the order list is
            // null, the new list stays empty, and EL1_MergeData then makes that empty list
            // current.
            arExpiringListNew = new ARAP_ExpiringList_RootItem();
            if (ARAP_OrderList.arOrderList != null)
            {
                for (int i = 0; i < ARAP_OrderList.arOrderList.order_list.Count; i++)
                {
                    arExpiringListNew.expiring_list.Add(new ARAP_ExpiringList_ExpiringItem()
                    {
                         order_id = string.Empty
                        ,activation_str = ARAP_OrderList.arOrderList.order_list[i].activation_str
                        ,start_date = string.Empty
                        ,end_date = ARAP_OrderList.arOrderList.order_list[i].end_date
                        ,balloon_start_date = string.Empty
                        ,balloon_end_date = string.Empty
                        ,unread = string.Empty
                        ,show_hint = string.Empty
                        ,is_mute = string.Empty
                    });
                }
            }
            
            return ERRORCODE_OK;
        }

        /// <summary>
        /// Copies unread, is_mute and both balloon dates from the stored entry with the same
        /// activation_str, then makes the new list current. show_hint and start_date are not
        /// copied, so they stay empty, and end_date keeps the order's value. Orders that vanished
        /// from the order list lose their entries.
        /// </summary>
        private static string EL1_MergeData()
        {
            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("EL: Merge: Start\r\n"));
            if (arExpiringList != null)
            {
                for (int i = 0; i < arExpiringListNew.expiring_list.Count; i++)
                {
                    // check local file
                    string strActivationStrNew = arExpiringListNew.expiring_list[i].activation_str;
                    // Matching is on activation_str alone; the first stored entry with that key
                    // supplies the flags.
                    int intIndexOldItem = arExpiringList.expiring_list.FindIndex(x => x.activation_str == strActivationStrNew);
                    if (intIndexOldItem >= 0)
                    {
                        // copy infomation to new expiring list
                        arExpiringListNew.expiring_list[i].unread = arExpiringList.expiring_list[intIndexOldItem].unread;
                        arExpiringListNew.expiring_list[i].is_mute = arExpiringList.expiring_list[intIndexOldItem].is_mute;
                        arExpiringListNew.expiring_list[i].balloon_start_date = arExpiringList.expiring_list[intIndexOldItem].balloon_start_date;
                        arExpiringListNew.expiring_list[i].balloon_end_date = arExpiringList.expiring_list[intIndexOldItem].balloon_end_date;
                    }
                }
            }
            arExpiringList = arExpiringListNew;
            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("EL: Merge: Done\r\n"));
            return ERRORCODE_OK;
        }

        /// <summary>
        /// Builds one DisplayNewsItem and one News balloon item for each stored news item whose
        /// language equals ARAP_UserConfig.strLanguageCode and whose start and end dates parse.
        /// Other items are skipped. Missing text fields fall back to empty strings and an
        /// unparsable level to level 1. Results go into local lists first and reach the shared
        /// collections only at the end.
        /// </summary>
        private static string NL1_ConvertToDisplayedList()
        {
            List<DisplayNewsItem> lstNewsList = new List<DisplayNewsItem>();
            List<ARAP_Balloon.DisplayBalloonItem> lstBalloonList = new List<ARAP_Balloon.DisplayBalloonItem>();
            for (int i = 0; i < arNewsList.news_list.Count; i++)
            {
                // parse parameter
                string strNewsId;
                // These plain property reads can only throw when the list entry is null; the catch
                // then skips the entry or defaults the field.
                try
                {
                    strNewsId = arNewsList.news_list[i].news_id;
                }
                catch { continue; }

                string strLanguage;
                try
                {
                    strLanguage = arNewsList.news_list[i].language;
                }
                catch { continue; }
                // Exact string comparison: an item tagged with another language, or with none, is
                // not shown.
                if (strLanguage != ARAP_UserConfig.strLanguageCode) continue;

                int intNewsLevel;
                try
                {
                    intNewsLevel = int.Parse(arNewsList.news_list[i].level);
                }
                catch { intNewsLevel = NEWSLIST_VALUE_Level_1; }

                DateTime dtStartDate;
                try
                {
                    // An unparsable start or end date skips the item, because its date window
                    // drives both filtering and the balloon schedule.
                    dtStartDate = ARAP_Math.MA_StringToDatetime(arNewsList.news_list[i].start_date);
                }
                catch { continue; }

                DateTime dtEndDate;
                try
                {
                    dtEndDate = ARAP_Math.MA_StringToDatetime(arNewsList.news_list[i].end_date);
                }
                catch { continue; }

                string strNewsDate;
                try
                {
                    strNewsDate = arNewsList.news_list[i].news_date;
                }
                catch { strNewsDate = string.Empty; }

                string strTitle;
                try
                {
                    strTitle = arNewsList.news_list[i].title;
                }
                catch { strTitle = string.Empty; }

                string strContent;
                try
                {
                    strContent = arNewsList.news_list[i].content;
                }
                catch { strContent = string.Empty; }

                string strTitlePicSrcFilePath;
                try
                {
                    strTitlePicSrcFilePath = arNewsList.news_list[i].pic_src_path;
                }
                catch { strTitlePicSrcFilePath = string.Empty; }

                string strTitlePicDstFilePath;
                try
                {
                    strTitlePicDstFilePath = arNewsList.news_list[i].pic_dst_path;
                }
                catch { strTitlePicDstFilePath = string.Empty; }

                ObservableCollection<DisplayNewsItemContentItem> dpNewsContentList = new ObservableCollection<DisplayNewsItemContentItem>();
                // Each link becomes one content entry holding its index, both picture paths, the
                // URL and the name as display text.
                for (int x = 0; x < arNewsList.news_list[i].links_list.Count; x++)
                {
                    string strSrcPath;
                    try
                    {
                        strSrcPath = arNewsList.news_list[i].links_list[x].pic_src_Path;
                    }
                    catch { strSrcPath = string.Empty; }

                    string strDstPath;
                    try
                    {
                        strDstPath = arNewsList.news_list[i].links_list[x].pic_dst_Path;
                    }
                    catch { strDstPath = string.Empty; }

                    string strUrlLink;
                    try
                    {
                        strUrlLink = arNewsList.news_list[i].links_list[x].link;
                    }
                    catch { strUrlLink = string.Empty; }

                    string strUrlText;
                    try
                    {
                        strUrlText = arNewsList.news_list[i].links_list[x].name;
                    }
                    catch { strUrlText = string.Empty; }

                    DisplayNewsItemContentItem dpItem = new DisplayNewsItemContentItem()
                    {
                        indexInNewsContentList = x
                        , strSrcPath = strSrcPath
                        , strDstPath = strDstPath
                        , strLink = strUrlLink
                        , strText = strUrlText
                    };
                    dpNewsContentList.Add(dpItem);
                }

                bool booUnread;
                try
                {
                    booUnread = (arNewsList.news_list[i].unread == NEWSLIST_STRING_Unread_Yes);
                }
                catch { booUnread = NEWSLIST_VALUE_Unread_Yes; }

                int intShowHint;
                try
                {
                    // An empty show_hint, as on an item that has never been merged, means
                    // ShowHint_Yes. Text that int.Parse rejects also falls back to ShowHint_Yes.
                    if (string.IsNullOrEmpty(arNewsList.news_list[i].show_hint))
                        intShowHint = NEWSLIST_VALUE_ShowHint_Yes;
                    else
                        intShowHint = int.Parse(arNewsList.news_list[i].show_hint);
                }
                catch { intShowHint = NEWSLIST_VALUE_ShowHint_Yes; }

                // strBriefContent reuses the title, and strTitleLink and strNote stay empty.
                // strNewsType is the localized label looked up in the application resources
                // through Application.Current.
                DisplayNewsItem dpNewsItem = new DisplayNewsItem()
                {
                    indexInOriginalList = i
                    ,strNewsId = strNewsId
                    ,dtStartDate = dtStartDate
                    ,dtEndDate = dtEndDate
                    ,emNewsType = NewsType.News
                    ,intNewsLevel = intNewsLevel
                    ,strNewsDate = strNewsDate
                    ,strNewsType = Application.Current.FindResource("UI_Data_NewsType_Str_NewsValue") as string
                    ,booUnread = booUnread
                    ,strTitle = strTitle
                    ,strTitleToolTip = strTitle
                    ,strTitlePicSrcFilePath = strTitlePicSrcFilePath
                    ,strTitlePicDstFilePath = strTitlePicDstFilePath
                    ,strTitleLink = string.Empty
                    ,strNote = string.Empty
                    ,strBriefContent = strTitle
                    ,strContent = strContent
                    ,dpNewsContentList = dpNewsContentList
                };
                lstNewsList.Add(dpNewsItem);

                // News balloons auto-hide after ARAP_Timer.tsShowBalloon_AutoHide, rounded to
                // whole milliseconds, so a span of 5000.4 ms gives 5000. Each one shares
                // indexInOriginalList and the date window with its display item.
                ARAP_Balloon.DisplayBalloonItem dpBalloonItem = new ARAP_Balloon.DisplayBalloonItem()
                {
                    indexInOriginalList = i
                    ,dtStartDate = dtStartDate
                    ,dtEndDate = dtEndDate
                    ,intShowMilliSecond = (int)Math.Round(ARAP_Timer.tsShowBalloon_AutoHide.TotalMilliseconds)
                    ,intShowHint = intShowHint
                    ,booNowDisplaying = false
                    ,emBalloonType = ARAP_Balloon.BalloonType.News
                    ,strTitle = strTitle
                    ,strContent = strContent
                    ,strArrParam = new string[0]
                };
                lstBalloonList.Add(dpBalloonItem);
            }

            // fill into dpList
            dpNewsList_News.Clear();
            // Clearing and refilling in place keeps the existing collection bound, and each Add
            // raises a collection change.
            for (int i = 0; i < lstNewsList.Count; i++)
            {
                dpNewsList_News.Add(lstNewsList[i]);
            }
            // fill into dpList
            dpBalloonList_News.Clear();
            for (int i = 0; i < lstBalloonList.Count; i++)
            {
                dpBalloonList_News.Add(lstBalloonList[i]);
            }

            return ERRORCODE_OK;
        }

        /// <summary>
        /// Builds display and balloon items for expiring entries whose activation_str still matches
        /// an activated order in ARAP_OrderList. Dates come from the stored entry when present and
        /// otherwise from the order. The shown window ends at the order's end date and starts the
        /// notify-day count of days before it, and the balloon window defaults to the shown window.
        /// Among entries sharing a non-empty renew_order, only the one with the highest
        /// renew_version is kept.
        /// </summary>
        private static string EL1_ConvertToDisplayedList()
        {
            // One time snapshot serves every days-left value in this pass, so all items are
            // measured against the same instant.
            DateTime 現在時刻 = DateTime.Now;

            List<DisplayNewsItem> lstNewsList = new List<DisplayNewsItem>();
            List<ARAP_Balloon.DisplayBalloonItem> lstBalloonList = new List<ARAP_Balloon.DisplayBalloonItem>();
            for (int i = 0; i < arExpiringList.expiring_list.Count; i++)
            {
                // check real-exist order in orderlist
                int intIndexInOrderList;
                try
                {
                    // A null order list or a null entry throws here and skips the item. No match
                    // gives -1, and the check below skips the item then too.
                    intIndexInOrderList = ARAP_OrderList.arOrderList.order_list.FindIndex(x => x.activation_str == ARAP_NewsList.arExpiringList.expiring_list[i].activation_str);
                }
                catch { continue; }
                if (intIndexInOrderList >= 0)
                {
                    string strIsActivated;
                    try
                    {
                        // is_activated is upper-cased before the comparison, and an empty or null
                        // value counts as not activated.
                        strIsActivated = ARAP_OrderList.arOrderList.order_list[intIndexInOrderList].is_activated.ToUpper();
                    }
                    catch { strIsActivated = string.Empty; }
                    if (!string.IsNullOrEmpty(strIsActivated) && strIsActivated != ARAP_OrderList.ORDERLIST_VALUE_IsActivated_No)
                    {
                        DateTime dtStartDateInOrderList;
                        try
                        {
                            // An unparsable order date skips the item. The end date is needed for
                            // the default windows below.
                            dtStartDateInOrderList = ARAP_Math.MA_StringToDatetime(ARAP_OrderList.arOrderList.order_list[intIndexInOrderList].start_date);
                        }
                        catch { continue; }

                        DateTime dtEndDateInOrderList;
                        try
                        {
                            dtEndDateInOrderList = ARAP_Math.MA_StringToDatetime(ARAP_OrderList.arOrderList.order_list[intIndexInOrderList].end_date);
                        }
                        catch { continue; }

                        string strRenewRootOrderId;
                        try
                        {
                            strRenewRootOrderId = ARAP_OrderList.arOrderList.order_list[intIndexInOrderList].renew_order;
                        }
                        catch { strRenewRootOrderId = string.Empty; }

                        int intRenewVersion;
                        try
                        {
                            // A missing or non-numeric renew_version counts as 0.
                            intRenewVersion = int.Parse(ARAP_OrderList.arOrderList.order_list[intIndexInOrderList].renew_version);
                        }
                        catch { intRenewVersion = 0; }

                        string strPackageName;
                        try
                        {
                            // The package name follows the UI language: traditional Chinese,
                            // simplified Chinese and Japanese have their own fields, and every
                            // other language uses the English one.
                            if (ARAP_UserConfig.strLanguageCode == ARAP_Parameter.LANGUAGE_ZHTW)
                                strPackageName = ARAP_OrderList.arOrderList.order_list[intIndexInOrderList].package_name_cht;
                            else if (ARAP_UserConfig.strLanguageCode == ARAP_Parameter.LANGUAGE_ZHCN)
                                strPackageName = ARAP_OrderList.arOrderList.order_list[intIndexInOrderList].package_name_chs;
                            else if (ARAP_UserConfig.strLanguageCode == ARAP_Parameter.LANGUAGE_JP)
                                strPackageName = ARAP_OrderList.arOrderList.order_list[intIndexInOrderList].package_name_jpn;
                            else
                                strPackageName = ARAP_OrderList.arOrderList.order_list[intIndexInOrderList].package_name_eng;
                        }
                        catch { strPackageName = string.Empty; }

                        string strBriefContent;
                        try
                        {
                            strBriefContent = string.Format(Application.Current.FindResource("UI_Data_BriefContent_Str_ExpiringValue") as string, strPackageName);
                        }
                        catch { strBriefContent = string.Empty; }

                        string strOrderNo;
                        try
                        {
                            strOrderNo = ARAP_OrderList.arOrderList.order_list[intIndexInOrderList].order_no;
                        }
                        catch { strOrderNo = string.Empty; }

                        int intNotifyDay;
                        try
                        {
                            // If the conversion throws, the notify day is 0, which makes the
                            // default start equal the order's end date.
                            intNotifyDay = ARAP_Math.MA_NotifyDayStringToInt(ARAP_DataUsage.arDataUsage.notify_day);
                        }
                        catch { intNotifyDay = 0; }

                        DateTime dtStartDateInNewsList;
                        try
                        {
                            string strStartDateInNewsList = arExpiringList.expiring_list[i].start_date;
                            // Example: with the order ending at time E and a notify day of 7, an
                            // entry with an empty start_date is shown from E minus 7 days to E.
                            // EL1_MergeData never fills start_date, so this default is the usual
                            // path.
                            dtStartDateInNewsList = string.IsNullOrEmpty(strStartDateInNewsList) ? dtEndDateInOrderList.AddDays(-intNotifyDay) : ARAP_Math.MA_StringToDatetime(strStartDateInNewsList);
                        }
                        catch { dtStartDateInNewsList = dtEndDateInOrderList.AddDays(-intNotifyDay); }
                        DateTime dtEndDateInNewsList;
                        try
                        {
                            string strEndDateInNewsList = arExpiringList.expiring_list[i].end_date;
                            dtEndDateInNewsList = string.IsNullOrEmpty(strEndDateInNewsList) ? dtEndDateInOrderList : ARAP_Math.MA_StringToDatetime(strEndDateInNewsList);
                        }
                        catch { dtEndDateInNewsList = dtEndDateInOrderList; }

                        DateTime dtBalloonStartDateInList;
                        try
                        {
                            string strStartDateForBalloon = arExpiringList.expiring_list[i].balloon_start_date;
                            // Balloon dates fall back to the shown window. EL1_MergeData keeps
                            // stored balloon dates, so a saved value overrides the default.
                            dtBalloonStartDateInList = string.IsNullOrEmpty(strStartDateForBalloon) ? dtStartDateInNewsList : ARAP_Math.MA_StringToDatetime(strStartDateForBalloon);
                        }
                        catch { dtBalloonStartDateInList = dtStartDateInNewsList; }
                        DateTime dtBalloonEndDateInList;
                        try
                        {
                            string strEndDateForBalloon = arExpiringList.expiring_list[i].balloon_end_date;
                            dtBalloonEndDateInList = string.IsNullOrEmpty(strEndDateForBalloon) ? dtEndDateInNewsList : ARAP_Math.MA_StringToDatetime(strEndDateForBalloon);
                        }
                        catch { dtBalloonEndDateInList = dtEndDateInNewsList; }

                        bool booUnread;
                        try
                        {
                            booUnread = (arExpiringList.expiring_list[i].unread == EXPIRINGLIST_STRING_Unread_Yes);
                        }
                        catch { booUnread = EXPIRINGLIST_VALUE_Unread_Yes; }

                        int intShowHint;
                        try
                        {
                            // When show_hint is empty, as EL1_LoadDataFromOrderList leaves it,
                            // int.Parse throws and the value becomes ShowHint_Yes.
                            intShowHint = int.Parse(arExpiringList.expiring_list[i].show_hint);
                        }
                        catch { intShowHint = EXPIRINGLIST_VALUE_ShowHint_Yes; }

                        bool booIsMute;
                        try
                        {
                            booIsMute = (arExpiringList.expiring_list[i].is_mute == EXPIRINGLIST_STRING_Mute_Yes);
                        }
                        catch { booIsMute = EXPIRINGLIST_VALUE_Mute_No; }

                        // Days left is the floor of the remaining time in days: 2.7 days gives
                        // "2", and 0.3 days after the end gives "-1". NL1_RefreshDataByCurrentDate
                        // later recomputes this text with a minimum of 0.
                        string strNewsDate = string.Format(Application.Current.FindResource("UI_Data_NewsDate_Str_ExpiringValue") as string, Math.Floor(dtEndDateInNewsList.Subtract(現在時刻).TotalDays).ToString());
                        // The content resource holds literal backslash-r-backslash-n sequences.
                        // They are replaced with real line breaks before the package name, order
                        // number and end time are formatted in.
                        string strContent = string.Format((Application.Current.FindResource("UI_Data_NewsContent_Str_ExpiringValue") as string).Replace("\\r\\n","\r\n"), strPackageName, strOrderNo, dtEndDateInNewsList.ToString("yyyy-MM-dd HH:mm"));

                        bool booNeedAdd = false;
                        // Renewal grouping. An item with a non-empty strRenewRootOrderId replaces
                        // an earlier kept item of the same root only if its version is strictly
                        // higher, and the earlier item's balloon is removed by its
                        // indexInOriginalList. Example: versions 1 then 2 of one root keep only 2;
                        // versions 2 then 1 also keep only 2; equal versions keep the first. An
                        // empty root id never matches, so such items are always added.
                        int intFoundIndexInDisplayNewsItem = lstNewsList.FindIndex(x => x.strRenewRootOrderId == strRenewRootOrderId && !string.IsNullOrEmpty(strRenewRootOrderId));
                        if (intFoundIndexInDisplayNewsItem >= 0)
                        {
                            if (intRenewVersion > lstNewsList[intFoundIndexInDisplayNewsItem].intRenewVersion)
                            {
                                int intFoundIndexInOriginalList = lstNewsList[intFoundIndexInDisplayNewsItem].indexInOriginalList;
                                lstBalloonList.RemoveAll(x => x.indexInOriginalList == intFoundIndexInOriginalList);
                                lstNewsList.RemoveAt(intFoundIndexInDisplayNewsItem);
                                booNeedAdd = true;
                            }
                        }
                        else
                        {
                            booNeedAdd = true;
                        }
                        if (booNeedAdd)
                        {
                            // Expiring display items get an empty strNewsId and the fixed
                            // NEWSITEMPIC_Expiring key as picture. Their title, tooltip and type
                            // label come from the application resources.
                            DisplayNewsItem dpNewsItem = new DisplayNewsItem()
                            {
                                indexInOriginalList = i
                                ,strNewsId = string.Empty
                                ,strRenewRootOrderId = strRenewRootOrderId
                                ,intRenewVersion = intRenewVersion
                                ,dtStartDate = dtStartDateInNewsList
                                ,dtEndDate = dtEndDateInNewsList
                                ,emNewsType = NewsType.Expiring
                                ,intNewsLevel = NEWSLIST_VALUE_Level_1
                                ,strNewsDate = strNewsDate
                                ,strNewsType = Application.Current.FindResource("UI_Data_NewsType_Str_ExpiringValue") as string
                                ,booUnread = booUnread
                                ,booIsMute = booIsMute
                                ,strTitle = Application.Current.FindResource("UI_Data_NewsTitle_Str_ExpiringValue") as string
                                ,strTitleToolTip = Application.Current.FindResource("UI_Data_NewsTitle_TipStr_ExpiringValue") as string
                                ,strTitlePicSrcFilePath = NEWSITEMPIC_Expiring
                                ,strTitlePicDstFilePath = NEWSITEMPIC_Expiring
                                ,strTitleLink = string.Empty
                                ,strNote = string.Empty
                                ,strBriefContent = strBriefContent
                                ,strContent = strContent
                                ,dpNewsContentList = new ObservableCollection<DisplayNewsItemContentItem>()
                            };
                            lstNewsList.Add(dpNewsItem);

                            // Muted entries are listed but get no balloon. Expiring balloons use
                            // -1 for intShowMilliSecond instead of the auto-hide time news
                            // balloons get. They carry empty content and pass the package name as
                            // their only parameter.
                            if (!booIsMute)
                            {
                                ARAP_Balloon.DisplayBalloonItem dpBalloonItem = new ARAP_Balloon.DisplayBalloonItem()
                                {
                                    indexInOriginalList = i
                                    ,dtStartDate = dtBalloonStartDateInList
                                    ,dtEndDate = dtBalloonEndDateInList
                                    ,intShowMilliSecond = -1
                                    ,intShowHint = intShowHint
                                    ,booNowDisplaying = false
                                    ,emBalloonType = ARAP_Balloon.BalloonType.Expiring
                                    ,strTitle = Application.Current.FindResource("UI_Data_BalloonTitle_Str_ExpiringValue") as string
                                    ,strContent = string.Empty
                                    ,strArrParam = new string[] { strPackageName }
                                };
                                lstBalloonList.Add(dpBalloonItem);
                            }
                        }
                    }
                }
            }

            // fill into dpList
            dpNewsList_Expiring.Clear();
            // Refilled in place like the news collections, so an existing binding stays valid.
            for (int i = 0; i < lstNewsList.Count; i++)
            {
                dpNewsList_Expiring.Add(lstNewsList[i]);
            }
            // fill into dpList
            dpBalloonList_Expiring.Clear();
            for (int i = 0; i < lstBalloonList.Count; i++)
            {
                dpBalloonList_Expiring.Add(lstBalloonList[i]);
            }

            return ERRORCODE_OK;
        }

        #endregion

        #region Private Functions - End User

        /// <summary>
        /// Takes the items from both display lists whose window contains the current time, start
        /// and end inclusive. Expiring items are added only when notify_day converts to a positive
        /// number. dpNewsList_MixedThenSorted is then filled in descending order of strNewsDate.
        /// </summary>
        private static string NL1_FilterThenMixThenSort()
        {
            DateTime 現在時刻 = DateTime.Now;

            // filter
            List<DisplayNewsItem> lstNewsList = new List<DisplayNewsItem>();
            for (int i = 0; i < dpNewsList_News.Count; i++)
            {
                TimeSpan tsFromStart = 現在時刻.Subtract(dpNewsList_News[i].dtStartDate);
                TimeSpan tsFromEnd = dpNewsList_News[i].dtEndDate.Subtract(現在時刻);
                if (tsFromStart.TotalSeconds >= 0 && tsFromEnd.TotalSeconds >= 0)
                {
                    lstNewsList.Add(dpNewsList_News[i]);
                }
            }
            // With a notify day of 0 or less, no expiring item is shown, even one inside its
            // window.
            if (ARAP_Math.MA_NotifyDayStringToInt(ARAP_DataUsage.arDataUsage.notify_day) > 0)
            {
                for (int i = 0; i < dpNewsList_Expiring.Count; i++)
                {
                    TimeSpan tsFromStart = 現在時刻.Subtract(dpNewsList_Expiring[i].dtStartDate);
                    TimeSpan tsFromEnd = dpNewsList_Expiring[i].dtEndDate.Subtract(現在時刻);
                    if (tsFromStart.TotalSeconds >= 0 && tsFromEnd.TotalSeconds >= 0)
                    {
                        lstNewsList.Add(dpNewsList_Expiring[i]);
                    }
                }
            }

            // mix and sort
            List<DisplayNewsItem> dpNewsList_MixSorted = lstNewsList.OrderByDescending(x => x.strNewsDate).ToList();
            // The sort above compares strNewsDate as text with the default string comparer, not as
            // dates. For expiring items that text is the formatted days-left string, so their
            // place follows how it compares with the news dates. OrderByDescending is stable, so
            // equal texts keep news items ahead of expiring ones.
            dpNewsList_MixedThenSorted.Clear();
            for (int i = 0; i < dpNewsList_MixSorted.Count; i++)
            {
                dpNewsList_MixedThenSorted.Add(dpNewsList_MixSorted[i]);
            }

            return ERRORCODE_OK;
        }
        #endregion

        #region Private Functions - Regularly run

        /// <summary>
        /// Rewrites the days-left text of each expiring item in the mixed list from the current
        /// time, clamped at 0: 1.9 days gives "1", and an end in the past gives "0". The sort order
        /// is not recomputed. News items are left alone, and an exception on one item is swallowed
        /// so the rest are still updated.
        /// </summary>
        private static string NL1_RefreshDataByCurrentDate()
        {
            DateTime 現在時刻 = DateTime.Now;
            for (int i = 0; i < dpNewsList_MixedThenSorted.Count; i++)
            {
                try
                {
                    if (dpNewsList_MixedThenSorted[i].emNewsType == NewsType.Expiring)
                    {
                        int intLeftDays = Math.Max(0, (int)Math.Floor(dpNewsList_MixedThenSorted[i].dtEndDate.Subtract(現在時刻).TotalDays));
                        dpNewsList_MixedThenSorted[i].strNewsDate = string.Format(Application.Current.FindResource("UI_Data_NewsDate_Str_ExpiringValue") as string, intLeftDays.ToString());
                    }
                }
                catch { }
            }

            return ERRORCODE_OK;
        }
        #endregion

        //##################################################################################################################

        #region Public Functions - Operation

        public static string NL_Load(string strAppStartTime)
        {
            // Loads the stored lists. If that fails for any reason, the file is moved to the
            // backup folder, the lists are reset and rebuilt from the server, and the result is
            // saved. The expiring list is not refreshed here, so after a rebuild it stays empty
            // until EL_Update runs. A failing step returns its code at once, leaving memory in
            // whatever state that step reached.
            string strErrCode = string.Empty;

            bool booNeedSaving;

            strErrCode = NL1_LoadDataFromFile(out booNeedSaving, ARAP_UserInfo.strMemberEm);
            // Any load failure takes the rebuild path, a missing file included, which is how a
            // first run creates the file.
            if (strErrCode != ERRORCODE_OK)
            {
                strErrCode = NL1_ClearDamagedFile(strAppStartTime);
                if (strErrCode != ERRORCODE_OK)
                {
                    return strErrCode;
                }

                strErrCode = NL1_Init();
                if (strErrCode != ERRORCODE_OK)
                {
                    return strErrCode;
                }

                // If the server cannot be reached after the reset, both lists stay empty in memory
                // and nothing is saved.
                strErrCode = NL1_LoadDataFromNetwork();
                if (strErrCode != ERRORCODE_OK)
                {
                    return strErrCode;
                }

                strErrCode = NL1_MergeData();
                if (strErrCode != ERRORCODE_OK)
                {
                    return strErrCode;
                }

                // Set so that the freshly rebuilt list gets written. It is also set by the loader
                // when only the expiring line had to be reset.
                booNeedSaving = true;
            }

            if (booNeedSaving)
            {
                strErrCode = NL1_SaveDataToFile(ARAP_UserInfo.strMemberEm);
                if (strErrCode != ERRORCODE_OK)
                {
                    return strErrCode;
                }
            }

            return ERRORCODE_OK;
        }

        /// <summary>
        /// Backs up the stored file and resets both lists and the version in memory, without
        /// contacting the server. If the backup fails, the in-memory lists are left as they were.
        /// </summary>
        public static string NL_ClearDamagedFile(string strAppStartTime)
        {
            string strErrCode = string.Empty;

            strErrCode = NL1_ClearDamagedFile(strAppStartTime);
            if (strErrCode != ERRORCODE_OK)
            {
                return strErrCode;
            }

            arNewsList = new ARAP_NewsList_RootItem();
            strNewsListVersion = string.Empty;

            arExpiringList = new ARAP_ExpiringList_RootItem();

            return ERRORCODE_OK;
        }

        #endregion

        #region Public Functions - Regularly run

        /// <summary>
        /// Refreshes news from the server, merges the local flags and saves. A network failure
        /// returns before the merge, so arNewsList and the file keep their previous contents.
        /// </summary>
        public static string NL_Update()
        {
            string strErrCode = string.Empty;

            strErrCode = NL1_LoadDataFromNetwork();
            if (strErrCode != ERRORCODE_OK)
            {
                return strErrCode;
            }

            strErrCode = NL1_MergeData();
            if (strErrCode != ERRORCODE_OK)
            {
                return strErrCode;
            }

            strErrCode = NL1_SaveDataToFile(ARAP_UserInfo.strMemberEm);
            if (strErrCode != ERRORCODE_OK)
            {
                return strErrCode;
            }

            return ERRORCODE_OK;
        }

        /// <summary>
        /// Rebuilds the expiring list from whatever ARAP_OrderList.arOrderList holds at call time,
        /// merges the stored flags and saves. The file holds both lists, so this save also rewrites
        /// the news part from the current arNewsList.
        /// </summary>
        public static string EL_Update()
        {
            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, "EL: Update: Start\r\n");
            string strErrCode = string.Empty;

            strErrCode = EL1_LoadDataFromOrderList();
            if (strErrCode != ERRORCODE_OK)
            {
                return strErrCode;
            }

            strErrCode = EL1_MergeData();
            if (strErrCode != ERRORCODE_OK)
            {
                return strErrCode;
            }

            strErrCode = NL1_SaveDataToFile(ARAP_UserInfo.strMemberEm);
            if (strErrCode != ERRORCODE_OK)
            {
                return strErrCode;
            }

            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, "EL: Update: Done\r\n");
            return ERRORCODE_OK;
        }

        /// <summary>
        /// Writes both in-memory lists and the version to the file without refreshing anything.
        /// </summary>
        public static string NL_Save()
        {
            string strErrCode = string.Empty;

            strErrCode = NL1_SaveDataToFile(ARAP_UserInfo.strMemberEm);
            if (strErrCode != ERRORCODE_OK)
            {
                return strErrCode;
            }

            return ERRORCODE_OK;
        }

        /// <summary>
        /// Rebuilds the display in a fixed order: each raw list becomes display items, the two are
        /// filtered and merged, then the expiring days-left text is refreshed. The steps' return
        /// codes are ignored. Both raw lists are read without null checks, so a load or clear must
        /// have set them first. The main window's list is bound only while its ItemsSource is
        /// unset, since later calls refill the same collection.
        /// </summary>
        public static string NL_SendToDisplay()
        {
            NL1_ConvertToDisplayedList();
            EL1_ConvertToDisplayedList();
            NL1_FilterThenMixThenSort();
            NL1_RefreshDataByCurrentDate();
            if (App.wdMainWindow != null && App.wdMainWindow.UI_MainWindow_BodyArea_NewsPage_NewsList.ItemsSource == null)
            {
                App.wdMainWindow.UI_MainWindow_BodyArea_NewsPage_NewsList.ItemsSource = dpNewsList_MixedThenSorted;
            }
            return ERRORCODE_OK;
        }

        #endregion

        #region Public Functions - assist

        /// <summary>
        /// Searches the mixed display list for the first item whose strNewsId equals strNewsIdX. It
        /// returns true with that position, or false with -1 when nothing matches. The index refers
        /// to dpNewsList_MixedThenSorted and holds only until the next NL_SendToDisplay refills it.
        /// Expiring items have an empty strNewsId, so an empty argument matches the first expiring
        /// item.
        /// </summary>
        public static bool NL_FindIndexInDNL(out int indexNewsInDNL, string strNewsIdX)
        {
            bool booSuccess = false;
            indexNewsInDNL = -1;

            try
            {
                for (int i = 0; i < dpNewsList_MixedThenSorted.Count; i++)
                {
                    if (dpNewsList_MixedThenSorted[i].strNewsId == strNewsIdX)
                    {
                        indexNewsInDNL = i;
                        booSuccess = true;
                        break;
                    }
                }
            }
            catch { booSuccess = false; }
            return booSuccess;
        }

        #endregion
    }
}
