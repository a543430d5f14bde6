using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web.Script.Serialization;
using FontManagerClient.FENVINO_WebClient;

namespace FontManagerClient
{
    /// <summary>
    /// The user's usage data: night mode, notify days, favourite and loaded fonts, downloaded
    /// files and the user groups (portable groups included). It is kept in the user folder as one
    /// line of Base64 of the encrypted JSON (the layout ARAP_Import reads from the older version)
    /// and synced with api/membersync.
    /// </summary>
    public class ARAP_DataUsage
    {
        public static readonly string ERRORCODE_OK = "DU_0";
        public static readonly string ERRORCODE_FAILED_FileNotFound = "DU_2";
        public static readonly string ERRORCODE_FAILED_ReadFile = "DU_3";
        public static readonly string ERRORCODE_FAILED_WriteFile = "DU_4";
        public static readonly string ERRORCODE_FAILED_NetworkConnection = "DU_5";
        public static readonly string ERRORCODE_FAILED_ParseData = "DU_6";
        public static readonly string ERRORCODE_FAILED_ClearFile = "DU_9";
        public static readonly string ERRORCODE_FAILED_ServerRejected = "DU_10";
        public static readonly string ERRORCODE_FAILED_DataNotFound = "DU_12";

        public static readonly string CONSTANT_NightMode_On = "1";
        public static readonly string CONSTANT_NightMode_Off = "0";
        public static readonly int CONSTANT_NotifyDay_Default = 7;

        public static readonly string CONSTANT_PGMODE_None = "None";
        public static readonly string CONSTANT_PGMODE_Member = "Member";
        public static readonly string CONSTANT_PGMODE_ReadOnly = "ReadOnly";

        // Edit modes of a group: a local group is NotPortable; the others come from the server
        // (ed_mode) for shared groups.
        public static readonly string CONSTANT_EDMODE_NotPortable = "NotPortable";
        public static readonly string CONSTANT_EDMODE_Owner = "Owner";
        public static readonly string CONSTANT_EDMODE_MemberEditable = "MemberEditable";
        public static readonly string CONSTANT_EDMODE_FollowerEditable = "FollowerEditable";
        public static readonly string CONSTANT_EDMODE_FollowerReadOnly = "FollowerReadOnly";
        public static readonly string CONSTANT_EDMODE_NeedRefresh = "NeedRefresh";

        // Font id lists travel to and from api/membersync as one comma-separated value.
        private static readonly char CONSTANT_FontIdSeparator = ',';

        /// <summary>
        /// The live data every method reads and changes; DU_Load replaces the instance rather than
        /// filling it.
        /// </summary>
        public static ARAP_DataUsage_RootItem arDataUsage { get; set; } = new ARAP_DataUsage_RootItem();
        /// <summary>
        /// The member settings the server returned in the last DU_GetMemberSetting.
        /// </summary>
        public static ARAP_DataUsage_RootItem arDataUsageNew { get; set; } = new ARAP_DataUsage_RootItem();

        /// <summary>
        /// Set when a list changed after it was last sent to the server; the member-sync flow runs
        /// again while either is set.
        /// </summary>
        public static bool booFavoriteFontChanged { get; set; }
        public static bool booLoadedFontChanged { get; set; }
        public static List<string> strListChangedPortableGroupId { get; set; } = new List<string>();

        #region Data structures

        public class ARAP_DataUsage_RootItem
        {
            public string night_mode { get; set; }
            public string notify_day { get; set; }
            public List<string> favorite_font { get; set; }
            public List<string> loaded_font { get; set; }
            /// <summary>
            /// Fonts whose load failed in the last round of downloads; they are kept off
            /// loaded_font until a member sync brings them back.
            /// </summary>
            public List<string> wish_font { get; set; }
            public List<ARAP_DataUsage_FileItem> file_list { get; set; }
            public List<ARAP_DataUsage_UserGroupItem> usergroup_list { get; set; }
            public string modified_date { get; set; }

            public ARAP_DataUsage_RootItem()
            {
                night_mode = CONSTANT_NightMode_Off;
                notify_day = CONSTANT_NotifyDay_Default.ToString();
                favorite_font = new List<string>();
                loaded_font = new List<string>();
                wish_font = new List<string>();
                file_list = new List<ARAP_DataUsage_FileItem>();
                usergroup_list = new List<ARAP_DataUsage_UserGroupItem>();
                modified_date = string.Empty;
            }
        }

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
            public string pg_mode { get; set; }
            public List<string> pg_font { get; set; }

            public ARAP_DataUsage_UserGroupItem()
            {
                pg_font = new List<string>();
            }
        }

        public class ARAP_DataUsage_FileItem
        {
            public string font_id { get; set; }
            public string enc_file_name { get; set; }
            public string dec_file_name { get; set; }
            public string last_using_date { get; set; }
        }

        #endregion

        #region Load and save

        /// <summary>
        /// Loads the file; a missing or damaged file is moved into BK_ + strAppStartTime and the
        /// user starts with empty usage data, which is saved at once.
        /// </summary>
        public static string DU_Load(string strAppStartTime)
        {
            ARAP_DataUsage_RootItem arLoaded;
            // Any failure, whether missing, unreadable, undecryptable or unparsable, falls through
            // to the reset below. A missing file has nothing to move, so it just gets a fresh
            // save.
            string strErrorCode = DU1_LoadDataFromFile(out arLoaded, ARAP_Path.strCurrentUserDirPathN + @"\" + ARAP_Path.strDataUsageFileName);
            if (strErrorCode == ERRORCODE_OK)
            {
                arDataUsage = arLoaded;
                return ERRORCODE_OK;
            }

            // The file is moved aside before the empty data is saved over it. If the move fails,
            // the method returns with arDataUsage untouched and nothing written.
            strErrorCode = DU1_ClearDamagedFile(strAppStartTime);
            if (strErrorCode != ERRORCODE_OK)
            {
                return strErrorCode;
            }
            arDataUsage = new ARAP_DataUsage_RootItem();
            return DU_Save();
        }

        /// <summary>
        /// Reads another user's usage file without touching the current data; the result is
        /// ignored and an unreadable file gives an empty root.
        /// </summary>
        public static string DU_Load(out ARAP_DataUsage_RootItem arDataUsageOut, string strFilePath)
        {
            DU1_LoadDataFromFile(out arDataUsageOut, strFilePath);
            return ERRORCODE_OK;
        }

        public static string DU_Save()
        {
            List<string> strListContent = new List<string>();
            try
            {
                string strJson = new JavaScriptSerializer { MaxJsonLength = Int32.MaxValue }.Serialize(arDataUsage);
                // The device key takes part in the encryption, which is why DU_ChangeDeviceId
                // moves the file aside after a device change.
                strListContent.Add(Convert.ToBase64String(ARAP_Encryptor.EN_EncryptBytes(System.Text.Encoding.UTF8.GetBytes(strJson),
                                                                                         ARAP_Parameter.strTeltefenKey, ARAP_DeviceInfo.strDeviceKey)));
            }
            catch (Exception ex)
            {
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format("DU: Save: Failed. Output data. Err={0}, Msg={1}\r\n", ERRORCODE_FAILED_ParseData, ex.Message));
                return ERRORCODE_FAILED_ParseData;
            }
            // The data is a single line; the loader reads only strListContent[0].
            if (ARAP_FileIO.FI_Save(strListContent, ARAP_Path.strCurrentUserDirPathN, ARAP_Path.strDataUsageFileName) != ARAP_FileIO.ERRORCODE_OK)
            {
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format("DU: Save: Failed. Write file. Err={0}\r\n", ERRORCODE_FAILED_WriteFile));
                return ERRORCODE_FAILED_WriteFile;
            }
            return ERRORCODE_OK;
        }

        /// <summary>
        /// After a change of device the file, encrypted with the old device key, is moved aside,
        /// and the downloaded files it lists, encrypted with that key too, are forgotten.
        /// </summary>
        public static string DU_ChangeDeviceId(string strAppStartTime)
        {
            DU1_ClearDamagedFile(strAppStartTime);
            // Only the in-memory list is cleared; nothing is saved here.
            arDataUsage.file_list.Clear();
            return ERRORCODE_OK;
        }

        private static string DU1_LoadDataFromFile(out ARAP_DataUsage_RootItem arDataUsageOut, string strFilePath)
        {
            // Set first so every early return leaves the caller a default root rather than null.
            arDataUsageOut = new ARAP_DataUsage_RootItem();
            List<string> strListContent;
            string strErrorCode = ARAP_FileIO.FI_Load(out strListContent, strFilePath);
            if (strErrorCode == ARAP_FileIO.ERRORCODE_FAILED_DirectoryNotFound || strErrorCode == ARAP_FileIO.ERRORCODE_FAILED_FileNotFound)
            {
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI, string.Format("DU: Load: Failed. File not found. Err={0}\r\n", ERRORCODE_FAILED_FileNotFound));
                return ERRORCODE_FAILED_FileNotFound;
            }
            // A file that exists but has no lines counts as a read failure, so DU_Load backs it up
            // and resets it.
            if (strErrorCode != ARAP_FileIO.ERRORCODE_OK || strListContent.Count == 0)
            {
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format("DU: Load: Failed. Read file. Err={0}\r\n", ERRORCODE_FAILED_ReadFile));
                return ERRORCODE_FAILED_ReadFile;
            }
            try
            {
                string strJson = System.Text.Encoding.UTF8.GetString(ARAP_Encryptor.EN_DecryptBytes(Convert.FromBase64String(strListContent[0]),
                                                                                                  ARAP_Parameter.strTeltefenKey, ARAP_DeviceInfo.strDeviceKey));
                if (string.IsNullOrEmpty(strJson))
                {
                    return ERRORCODE_FAILED_ParseData;
                }
                // JavaScriptSerializer builds the root with its constructor, so fields absent from
                // the JSON keep the defaults set there.
                arDataUsageOut = new JavaScriptSerializer { MaxJsonLength = Int32.MaxValue }.Deserialize<ARAP_DataUsage_RootItem>(strJson);
            }
            catch (Exception ex)
            {
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format("DU: Load: Failed. Parse data. Err={0}, Msg={1}\r\n", ERRORCODE_FAILED_ParseData, ex.Message));
                arDataUsageOut = new ARAP_DataUsage_RootItem();
                return ERRORCODE_FAILED_ParseData;
            }
            // Groups saved before portable groups existed have no mode; they are member groups.
            foreach (ARAP_DataUsage_UserGroupItem arGroup in arDataUsageOut.usergroup_list)
            {
                if (string.IsNullOrEmpty(arGroup.pg_mode))
                {
                    arGroup.pg_mode = CONSTANT_PGMODE_Member;
                }
            }
            return ERRORCODE_OK;
        }

        private static string DU1_ClearDamagedFile(string strAppStartTime)
        {
            try
            {
                string strFilePath = ARAP_Path.strCurrentUserDirPathN + @"\" + ARAP_Path.strDataUsageFileName;
                if (File.Exists(strFilePath))
                {
                    string strBackupDirPath = ARAP_Path.strCurrentUserDirPathN + @"\" + "BK_" + strAppStartTime;
                    Directory.CreateDirectory(strBackupDirPath);
                    // The backup folder is per app start, so a second move in the same run finds a
                    // file of that name already there. File.Move then throws, and the result is
                    // ClearFile.
                    File.Move(strFilePath, strBackupDirPath + @"\" + ARAP_Path.strDataUsageFileName);
                }
            }
            catch (Exception ex)
            {
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format("DU: Clear file: Failed. Err={0}, Msg={1}\r\n", ERRORCODE_FAILED_ClearFile, ex.Message));
                return ERRORCODE_FAILED_ClearFile;
            }
            return ERRORCODE_OK;
        }

        #endregion

        #region User groups

        /// <summary>
        /// Adds a local (not portable) group with a new id and returns that id.
        /// </summary>
        public static string DU_AddUserGroup(out string strGroupId, string strGroupName)
        {
            strGroupId = Guid.NewGuid().ToString("N");
            // modified_date is 14 digits in UTC, so equal-length strings compare in time order.
            arDataUsage.usergroup_list.Add(new ARAP_DataUsage_UserGroupItem()
            {
                group_id = strGroupId,
                name = strGroupName,
                modified_date = DateTime.Now.ToUniversalTime().ToString("yyyyMMddHHmmss"),
                owner_member = ARAP_UserInfo.strMemberId,
                owner_device = ARAP_CurrentDevice.strDeviceId,
                share_code = string.Empty,
                edit_mode = CONSTANT_EDMODE_NotPortable,
                pg_sn = string.Empty,
                pg_mode = CONSTANT_PGMODE_Member,
                pg_font = new List<string>()
            });
            return ERRORCODE_OK;
        }

        /// <summary>
        /// Adds the fonts to the group, or removes them when booAdd is false. A portable group
        /// that changes is noted so that it is submitted again.
        /// </summary>
        public static string DU_ModifyUserGroup(string strGroupId, List<string> strListFontId, bool booAdd)
        {
            int intIndex = arDataUsage.usergroup_list.FindIndex(x => x.group_id == strGroupId);
            if (intIndex < 0)
            {
                return ERRORCODE_FAILED_DataNotFound;
            }
            ARAP_DataUsage_UserGroupItem arGroup = arDataUsage.usergroup_list[intIndex];
            // Union and Except also drop duplicates already in pg_font, and Union appends new ids
            // after the existing order. For example, [a,b] plus [b,c] gives [a,b,c].
            arGroup.pg_font = booAdd ? arGroup.pg_font.Union(strListFontId).ToList() : arGroup.pg_font.Except(strListFontId).ToList();
            arGroup.modified_date = DateTime.Now.ToUniversalTime().ToString("yyyyMMddHHmmss");
            // Only groups with a pg_sn are portable. The Contains check keeps each id at most once
            // in the pending list.
            if (!string.IsNullOrEmpty(arGroup.pg_sn) && !strListChangedPortableGroupId.Contains(strGroupId))
            {
                strListChangedPortableGroupId.Add(strGroupId);
            }
            return ERRORCODE_OK;
        }

        public static string DU_RemoveUserGroup(string strGroupId)
        {
            if (arDataUsage.usergroup_list.RemoveAll(x => x.group_id == strGroupId) == 0)
            {
                return ERRORCODE_FAILED_DataNotFound;
            }
            // The id is taken off the pending list so a deleted group is not submitted again.
            strListChangedPortableGroupId.Remove(strGroupId);
            return ERRORCODE_OK;
        }

        /// <summary>
        /// Rebuilds the left-hand group list from the usage data, keeping the selected group
        /// selected.
        /// </summary>
        public static void DU_DisplayUserGroup()
        {
            ARAP_GroupList.dpUserGroupList.Clear();
            foreach (ARAP_DataUsage_UserGroupItem arGroup in arDataUsage.usergroup_list)
            {
                // Selection is matched by group id, so it survives the rebuild.
                ARAP_GroupList.dpUserGroupList.Add(new ARAP_GroupList.DisplayGroupItem()
                {
                    strGroupId = arGroup.group_id,
                    strGroupName = arGroup.name,
                    strPgMode = arGroup.pg_mode,
                    strEditMode = arGroup.edit_mode,
                    booSelected = ARAP_GroupList.strListSelectedUserGroupId.Contains(arGroup.group_id),
                    booEditing = false,
                    booDragOver = false
                });
            }
            // ItemsSource is assigned only once. Later calls refill the same dpUserGroupList
            // object in place, which is why it is cleared and not replaced.
            if (App.wdMainWindow != null && App.wdMainWindow.UI_MainWindow_LeftArea_UserGroupList.ItemsSource == null)
            {
                App.wdMainWindow.UI_MainWindow_LeftArea_UserGroupList.ItemsSource = ARAP_GroupList.dpUserGroupList;
            }
        }

        #endregion

        #region Member sync

        /// <summary>
        /// Sends the settings and font lists to api/membersync/save and keeps the server's
        /// modified date. A list changed while the request ran stays marked as changed.
        /// </summary>
        public static string DU_SubmitMemberSync(string strApiMode)
        {
            // Both strings are kept so they can be compared after the request. For example, if
            // "a,b" is sent and the user adds c meanwhile, the list now joins to "a,b,c" and the
            // flag stays true.
            string strFavoriteFont = string.Join(CONSTANT_FontIdSeparator.ToString(), arDataUsage.favorite_font);
            string strLoadedFont = string.Join(CONSTANT_FontIdSeparator.ToString(), arDataUsage.loaded_font);
            FENVINO_MemberSync_Save clMemberSyncSave = new FENVINO_MemberSync_Save()
            {
                strFavoriteFont = strFavoriteFont,
                strLoadedFont = strLoadedFont,
                strNightMode = arDataUsage.night_mode,
                strNotifyDay = arDataUsage.notify_day,
                strApiMode = strApiMode
            };
            string strErrorCode = DU1_MapNetworkCode(clMemberSyncSave.FENVINO_SendRequest(), FENVINO_MemberSync_Save.ERRORCODE_OK,
                                                     FENVINO_MemberSync_Save.ERRORCODE_Failed_ConnectServer, FENVINO_MemberSync_Save.ERRORCODE_Failed_ServerRejected);
            if (strErrorCode != ERRORCODE_OK)
            {
                return strErrorCode;
            }
            // The previous modified_date is kept when the server returns none.
            if (clMemberSyncSave.arResult != null && !string.IsNullOrEmpty(clMemberSyncSave.arResult.modified_date))
            {
                arDataUsage.modified_date = clMemberSyncSave.arResult.modified_date;
            }
            // The flags are overwritten rather than cleared, so a list edited while the request
            // ran stays marked and is sent again in the next round.
            booFavoriteFontChanged = strFavoriteFont != string.Join(CONSTANT_FontIdSeparator.ToString(), arDataUsage.favorite_font);
            booLoadedFontChanged = strLoadedFont != string.Join(CONSTANT_FontIdSeparator.ToString(), arDataUsage.loaded_font);
            return ERRORCODE_OK;
        }

        /// <summary>
        /// Fetches the member settings saved on the server into arDataUsageNew.
        /// </summary>
        public static string DU_GetMemberSetting()
        {
            FENVINO_MemberSync_Diff clMemberSyncDiff = new FENVINO_MemberSync_Diff() { strModifiedDate = arDataUsage.modified_date };
            string strErrorCode = DU1_MapNetworkCode(clMemberSyncDiff.FENVINO_SendRequest(), FENVINO_MemberSync_Diff.ERRORCODE_OK,
                                                     FENVINO_MemberSync_Diff.ERRORCODE_Failed_ConnectServer, FENVINO_MemberSync_Diff.ERRORCODE_Failed_ServerRejected);
            if (strErrorCode != ERRORCODE_OK)
            {
                return strErrorCode;
            }
            FENVINO_MemberSync_Diff.AR_ApiResult arResult = clMemberSyncDiff.arResult;
            // A missing night mode or notify day keeps the local value, so the matching DU_Update
            // call sees no change. A missing font list becomes an empty list, and
            // DU_UpdateFavoriteFont and DU_UpdateLoadedFont then treat every local font as
            // removed.
            arDataUsageNew = new ARAP_DataUsage_RootItem()
            {
                modified_date = arResult.modified_date ?? string.Empty,
                night_mode = string.IsNullOrEmpty(arResult.night_mode) ? arDataUsage.night_mode : arResult.night_mode,
                notify_day = string.IsNullOrEmpty(arResult.notify_day) ? arDataUsage.notify_day : arResult.notify_day,
                favorite_font = DU1_SplitFontId(arResult.favorite_font),
                loaded_font = DU1_SplitFontId(arResult.loaded_font)
            };
            return ERRORCODE_OK;
        }

        public static bool DU_UpdateNightMode()
        {
            // True means the local value was replaced by the server's.
            if (arDataUsage.night_mode == arDataUsageNew.night_mode)
            {
                return false;
            }
            arDataUsage.night_mode = arDataUsageNew.night_mode;
            return true;
        }

        public static bool DU_UpdateNotifyDay()
        {
            if (arDataUsage.notify_day == arDataUsageNew.notify_day)
            {
                return false;
            }
            arDataUsage.notify_day = arDataUsageNew.notify_day;
            return true;
        }

        /// <summary>
        /// Takes the server's favourite list and tells which fonts it adds and removes.
        /// </summary>
        public static bool DU_UpdateFavoriteFont(out List<string> strListAdd, out List<string> strListRemove)
        {
            // Both differences are taken before the assignment below, after which the two lists
            // are equal. Except is set-based, so a duplicated id is reported once. For example,
            // local [a,b] and server [b,c] give add [c] and remove [a].
            strListAdd = arDataUsageNew.favorite_font.Except(arDataUsage.favorite_font).ToList();
            strListRemove = arDataUsage.favorite_font.Except(arDataUsageNew.favorite_font).ToList();
            arDataUsage.favorite_font = arDataUsageNew.favorite_font.Distinct().ToList();
            return strListAdd.Count > 0 || strListRemove.Count > 0;
        }

        /// <summary>
        /// Takes the server's loaded list and tells which fonts it adds and removes; the load flow
        /// started with them loads and unloads the fonts.
        /// </summary>
        public static bool DU_UpdateLoadedFont(out List<string> strListAdd, out List<string> strListRemove)
        {
            strListAdd = arDataUsageNew.loaded_font.Except(arDataUsage.loaded_font).ToList();
            strListRemove = arDataUsage.loaded_font.Except(arDataUsageNew.loaded_font).ToList();
            arDataUsage.loaded_font = arDataUsageNew.loaded_font.Distinct().ToList();
            return strListAdd.Count > 0 || strListRemove.Count > 0;
        }

        private static List<string> DU1_SplitFontId(string strFontIdList)
        {
            if (string.IsNullOrEmpty(strFontIdList))
            {
                return new List<string>();
            }
            // For example, "a, b,,a" splits to "a", " b", "a", which trims and dedups to [a, b].
            return strFontIdList.Split(new char[] { CONSTANT_FontIdSeparator }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()).Distinct().ToList();
        }

        /// <summary>
        /// Any web code other than the three given is reported as ParseData.
        /// </summary>
        private static string DU1_MapNetworkCode(string strWebCode, string strWebOk, string strWebConnect, string strWebRejected)
        {
            if (strWebCode == strWebOk)
            {
                return ERRORCODE_OK;
            }
            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format("DU: Network: Failed. Err={0}\r\n", strWebCode));
            if (strWebCode == strWebConnect)
            {
                return ERRORCODE_FAILED_NetworkConnection;
            }
            if (strWebCode == strWebRejected)
            {
                return ERRORCODE_FAILED_ServerRejected;
            }
            return ERRORCODE_FAILED_ParseData;
        }

        #endregion
    }
}
