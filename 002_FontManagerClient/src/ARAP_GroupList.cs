using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Web.Script.Serialization;
using FontManagerClient.FENVINO_WebClient;

namespace FontManagerClient
{
    /// <summary>
    /// The left-hand group list, the selected group and filter rules, and the portable (shared)
    /// groups' exchanges with api/portablegroup. The groups themselves live in
    /// ARAP_DataUsage.arDataUsage.usergroup_list.
    /// </summary>
    public class ARAP_GroupList
    {
        /// <summary>
        /// Callers compare these codes as strings. GL_0 and GL_00 both mean success, but GL_00 also
        /// says the group list changed and the view should be rebuilt.
        /// </summary>
        public static readonly string ERRORCODE_OK = "GL_0";
        public static readonly string ERRORCODE_OK_NeedRefresh = "GL_00";
        public static readonly string ERRORCODE_FAILED_WriteFile = "GL_4";
        public static readonly string ERRORCODE_FAILED_NetworkConnection = "GL_5";
        public static readonly string ERRORCODE_FAILED_ParseData = "GL_6";
        public static readonly string ERRORCODE_FAILED_ServerRejected = "GL_10";
        public static readonly string ERRORCODE_FAILED_DataNotFound = "GL_12";

        // Font id lists travel to and from api/portablegroup as one comma-separated value.
        private static readonly char CONSTANT_FontIdSeparator = ',';

        /// <summary>
        /// One row of the bound group list. Only the name, selected, editing and drag-over
        /// properties raise PropertyChanged, so changing strGroupId, strPgMode or strEditMode after
        /// binding does not update the row.
        /// </summary>
        public class DisplayGroupItem : INotifyPropertyChanged
        {
            public string strGroupId { get; set; }
            public string strPgMode { get; set; }
            public string strEditMode { get; set; }

            private string _strGroupName;
            public string strGroupName { get { return _strGroupName; } set { _strGroupName = value; MT_Notify("strGroupName"); } }
            private bool _booSelected;
            public bool booSelected { get { return _booSelected; } set { _booSelected = value; MT_Notify("booSelected"); } }
            private bool _booEditing;
            public bool booEditing { get { return _booEditing; } set { _booEditing = value; MT_Notify("booEditing"); } }
            private bool _booDragOver;
            public bool booDragOver { get { return _booDragOver; } set { _booDragOver = value; MT_Notify("booDragOver"); } }

            public event PropertyChangedEventHandler PropertyChanged;
            private void MT_Notify(string strName)
            {
                // The null-conditional call lets the setters run before any view has subscribed.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(strName));
            }
        }

        /// <summary>
        /// Cleared and refilled in place, so the list bound to it keeps showing the new items.
        /// </summary>
        public static ObservableCollection<DisplayGroupItem> dpUserGroupList = new ObservableCollection<DisplayGroupItem>();
        /// <summary>
        /// Holds at most one id: the user group whose fonts are shown.
        /// </summary>
        public static List<string> strListSelectedUserGroupId = new List<string>();
        /// <summary>
        /// One list per basic filter of ARAP_FontFilter.dpBasicFilterList, in the same order, with
        /// the ids of its checked rules.
        /// </summary>
        public static List<List<string>> strListListSelectedFilterBasic = new List<List<string>>();

        /// <summary>
        /// Selects the group (an empty id clears the selection) and marks it in the list.
        /// </summary>
        public static void GL_SingleSelectUserGroup(string strGroupId)
        {
            // Clearing first keeps the list to at most one id. A null or empty id leaves it empty,
            // and then every row below is unselected.
            strListSelectedUserGroupId.Clear();
            if (!string.IsNullOrEmpty(strGroupId))
            {
                strListSelectedUserGroupId.Add(strGroupId);
            }
            foreach (DisplayGroupItem dItem in dpUserGroupList)
            {
                // Every row is reassigned, so the previously selected row is cleared in the same
                // pass.
                dItem.booSelected = strListSelectedUserGroupId.Contains(dItem.strGroupId);
            }
        }

        #region Portable groups

        /// <summary>
        /// Shares the group (or sends its change): the server returns its serial, share code,
        /// edit mode and date, which are kept in the group.
        /// </summary>
        public static string GL_SubmitPortableGroupWithNetwork(string strGroupId)
        {
            // The lookup runs before any network call, so an unknown id returns DataNotFound
            // without contacting the server.
            int intIndex = ARAP_DataUsage.arDataUsage.usergroup_list.FindIndex(x => x.group_id == strGroupId);
            if (intIndex < 0)
            {
                return ERRORCODE_FAILED_DataNotFound;
            }
            ARAP_DataUsage.ARAP_DataUsage_UserGroupItem arGroup = ARAP_DataUsage.arDataUsage.usergroup_list[intIndex];
            // A group that was never shared has no serial and sends an empty string. Font ids are
            // joined with the separator that GL1_PutPortableGroup splits on, so an id must not
            // contain a comma.
            FENVINO_PortableGroupSubmit clSubmit = new FENVINO_PortableGroupSubmit()
            {
                strInputPortableGroupSn = arGroup.pg_sn ?? string.Empty,
                strInputPortableGroupName = arGroup.name,
                strInputPortableGroupFont = string.Join(CONSTANT_FontIdSeparator.ToString(), arGroup.pg_font),
                strInputPortableGroupMode = arGroup.pg_mode
            };
            // Submit has no not-found case, so any code other than OK, connection or rejected
            // becomes ParseData.
            string strErrorCode = GL1_MapNetworkCode(clSubmit.FENVINO_SendRequest(), FENVINO_PortableGroupSubmit.ERRORCODE_OK,
                                                     FENVINO_PortableGroupSubmit.ERRORCODE_Failed_ConnectServer, FENVINO_PortableGroupSubmit.ERRORCODE_Failed_ServerRejected, null);
            if (strErrorCode != ERRORCODE_OK)
            {
                return strErrorCode;
            }
            // The request succeeded but gave no result, so the group is left exactly as it was.
            if (clSubmit.arResult == null)
            {
                return ERRORCODE_FAILED_ParseData;
            }
            // The server's serial and date replace the local ones. GL_DiffPortableGroupWithNetwork
            // sends these values back later, so they must come from the server.
            arGroup.pg_sn = clSubmit.arResult.pg_sn;
            arGroup.share_code = clSubmit.arResult.pg_code;
            arGroup.edit_mode = clSubmit.arResult.ed_mode;
            arGroup.modified_date = clSubmit.arResult.md_date;
            // The id leaves the changed list only on success, so any failed submit keeps it there.
            ARAP_DataUsage.strListChangedPortableGroupId.Remove(strGroupId);
            return ERRORCODE_OK;
        }

        /// <summary>
        /// Follows another member's group by its share code; the group is added to the list.
        /// </summary>
        public static string GL_FollowPortableGroupWithNetwork(string strShareCode)
        {
            // Follow and copy pass a not-found code, so an unknown share code returns DataNotFound
            // instead of ParseData.
            FENVINO_PortableGroupFollow clFollow = new FENVINO_PortableGroupFollow() { strInputShareCode = strShareCode };
            string strErrorCode = GL1_MapNetworkCode(clFollow.FENVINO_SendRequest(), FENVINO_PortableGroupFollow.ERRORCODE_OK,
                                                     FENVINO_PortableGroupFollow.ERRORCODE_Failed_ConnectServer, FENVINO_PortableGroupFollow.ERRORCODE_Failed_ServerRejected,
                                                     FENVINO_PortableGroupFollow.ERRORCODE_Failed_ShareCodeNotFound);
            if (strErrorCode != ERRORCODE_OK)
            {
                return strErrorCode;
            }
            if (clFollow.arResult == null)
            {
                return ERRORCODE_FAILED_ParseData;
            }
            FENVINO_PortableGroupFollow.AR_ApiResult arResult = clFollow.arResult;
            // GL1_PutPortableGroup matches on the serial, so following a group already in the list
            // updates it instead of adding a second one.
            GL1_PutPortableGroup(arResult.pg_sn, arResult.pg_code, arResult.pg_name, arResult.pg_font, arResult.pg_mode,
                                 arResult.ed_mode, arResult.own_mid, arResult.own_did, arResult.md_date);
            return ERRORCODE_OK;
        }

        /// <summary>
        /// Copies another member's group by its share code into a group of the user's own.
        /// </summary>
        public static string GL_CopyPortableGroupWithNetwork(string strShareCode)
        {
            FENVINO_PortableGroupCopy clCopy = new FENVINO_PortableGroupCopy() { strInputShareCode = strShareCode };
            string strErrorCode = GL1_MapNetworkCode(clCopy.FENVINO_SendRequest(), FENVINO_PortableGroupCopy.ERRORCODE_OK,
                                                     FENVINO_PortableGroupCopy.ERRORCODE_Failed_ConnectServer, FENVINO_PortableGroupCopy.ERRORCODE_Failed_ServerRejected,
                                                     FENVINO_PortableGroupCopy.ERRORCODE_Failed_ShareCodeNotFound);
            if (strErrorCode != ERRORCODE_OK)
            {
                return strErrorCode;
            }
            if (clCopy.arResult == null)
            {
                return ERRORCODE_FAILED_ParseData;
            }
            FENVINO_PortableGroupCopy.AR_ApiResult arResult = clCopy.arResult;
            // The copy takes whatever serial the server returns. If that serial is already in the
            // list, the existing group is overwritten.
            GL1_PutPortableGroup(arResult.pg_sn, arResult.pg_code, arResult.pg_name, arResult.pg_font, arResult.pg_mode,
                                 arResult.ed_mode, arResult.own_mid, arResult.own_did, arResult.md_date);
            return ERRORCODE_OK;
        }

        /// <summary>
        /// Asks the server to close a shared group. An empty serial means it was never shared, so
        /// OK is returned without a request. The local list is not touched here.
        /// </summary>
        public static string GL_ClosePortableGroupWithNetwork(string strGroupSn)
        {
            if (string.IsNullOrEmpty(strGroupSn))
            {
                return ERRORCODE_OK;
            }
            FENVINO_PortableGroupClose clClose = new FENVINO_PortableGroupClose() { strInputPortableGroupSn = strGroupSn };
            return GL1_MapNetworkCode(clClose.FENVINO_SendRequest(), FENVINO_PortableGroupClose.ERRORCODE_OK,
                                      FENVINO_PortableGroupClose.ERRORCODE_Failed_ConnectServer, FENVINO_PortableGroupClose.ERRORCODE_Failed_ServerRejected, null);
        }

        /// <summary>
        /// Same rule as closing: an empty serial returns OK without a request, and the local list
        /// is left alone.
        /// </summary>
        public static string GL_UnfollowPortableGroupWithNetwork(string strGroupSn)
        {
            if (string.IsNullOrEmpty(strGroupSn))
            {
                return ERRORCODE_OK;
            }
            FENVINO_PortableGroupUnfollow clUnfollow = new FENVINO_PortableGroupUnfollow() { strInputPortableGroupSn = strGroupSn };
            return GL1_MapNetworkCode(clUnfollow.FENVINO_SendRequest(), FENVINO_PortableGroupUnfollow.ERRORCODE_OK,
                                      FENVINO_PortableGroupUnfollow.ERRORCODE_Failed_ConnectServer, FENVINO_PortableGroupUnfollow.ERRORCODE_Failed_ServerRejected, null);
        }

        /// <summary>
        /// Sends the serial, date and edit mode of every portable group and applies the server's
        /// answer per group: new and update put the group, delete and close remove it (its name is
        /// returned, except for the group strIgnoredHintSn, whose removal the user started), pass
        /// leaves it. OK_NeedRefresh tells that the list changed.
        /// </summary>
        public static string GL_DiffPortableGroupWithNetwork(out List<string> strListDeletedPortableGroupName, string strIgnoredHintSn)
        {
            // Assigned before any return, so the out list is always non-null. It is empty whenever
            // the call fails.
            strListDeletedPortableGroupName = new List<string>();
            // Only groups with a serial take part in the diff, so local-only groups are never sent
            // and never removed by it.
            List<FENVINO_PortableGroupDiff.InputClientSnVerItem> arListSnVer = ARAP_DataUsage.arDataUsage.usergroup_list
                .Where(x => !string.IsNullOrEmpty(x.pg_sn))
                .Select(x => new FENVINO_PortableGroupDiff.InputClientSnVerItem() { pg_sn = x.pg_sn, md_date = x.modified_date, ed_mode = x.edit_mode })
                .ToList();
            // The payload is a JSON array of objects with pg_sn, md_date and ed_mode. When no
            // group is shared it is "[]".
            FENVINO_PortableGroupDiff clDiff = new FENVINO_PortableGroupDiff()
            {
                strInputListClientSnVer = new JavaScriptSerializer().Serialize(arListSnVer)
            };
            string strErrorCode = GL1_MapNetworkCode(clDiff.FENVINO_SendRequest(), FENVINO_PortableGroupDiff.ERRORCODE_OK,
                                                     FENVINO_PortableGroupDiff.ERRORCODE_Failed_ConnectServer, FENVINO_PortableGroupDiff.ERRORCODE_Failed_ServerRejected, null);
            if (strErrorCode != ERRORCODE_OK)
            {
                return strErrorCode;
            }
            // A missing result or diff list counts as no change and returns OK, not ParseData.
            if (clDiff.arResult == null || clDiff.arResult.portablegroup_difflist == null)
            {
                return ERRORCODE_OK;
            }

            // Actions other than new, update, delete and close, pass included, leave the list and
            // this flag unchanged.
            bool booChanged = false;
            foreach (FENVINO_PortableGroupDiff.AR_ApiResultItem arItem in clDiff.arResult.portablegroup_difflist)
            {
                if (arItem.action == FENVINO_PortableGroupDiff.API_DATA_CLIENTACTION_VALUE_NEW ||
                    arItem.action == FENVINO_PortableGroupDiff.API_DATA_CLIENTACTION_VALUE_UPDATE)
                {
                    GL1_PutPortableGroup(arItem.pg_sn, arItem.pg_code, arItem.pg_name, arItem.pg_font, arItem.pg_mode,
                                         arItem.ed_mode, arItem.own_mid, arItem.own_did, arItem.md_date);
                    booChanged = true;
                }
                else if (arItem.action == FENVINO_PortableGroupDiff.API_DATA_CLIENTACTION_VALUE_DELETE ||
                         arItem.action == FENVINO_PortableGroupDiff.API_DATA_CLIENTACTION_VALUE_CLOSE)
                {
                    // FindAll returns a separate list, so removing from usergroup_list inside the
                    // loop does not break the enumeration. Every group with the serial is removed,
                    // duplicates included.
                    foreach (ARAP_DataUsage.ARAP_DataUsage_UserGroupItem arGroup in ARAP_DataUsage.arDataUsage.usergroup_list.FindAll(x => x.pg_sn == arItem.pg_sn))
                    {
                        if (arItem.pg_sn != strIgnoredHintSn)
                        {
                            strListDeletedPortableGroupName.Add(arGroup.name);
                        }
                        ARAP_DataUsage.arDataUsage.usergroup_list.Remove(arGroup);
                        // Dropping the id keeps the selection from naming a group that no longer
                        // exists.
                        strListSelectedUserGroupId.Remove(arGroup.group_id);
                        booChanged = true;
                    }
                }
            }
            return booChanged ? ERRORCODE_OK_NeedRefresh : ERRORCODE_OK;
        }

        /// <summary>
        /// Updates the group with this serial, or adds it under a new id.
        /// </summary>
        private static void GL1_PutPortableGroup(string strSn, string strCode, string strName, string strFont, string strPgMode,
                                                 string strEdMode, string strOwnerMember, string strOwnerDevice, string strModifiedDate)
        {
            // Only the first group with the serial is updated.
            ARAP_DataUsage.ARAP_DataUsage_UserGroupItem arGroup = ARAP_DataUsage.arDataUsage.usergroup_list.Find(x => x.pg_sn == strSn);
            if (arGroup == null)
            {
                string strGroupId;
                // DU_AddUserGroup returns the new id through the out parameter. The group is then
                // found again by that id so the fields below fill it.
                ARAP_DataUsage.DU_AddUserGroup(out strGroupId, strName);
                arGroup = ARAP_DataUsage.arDataUsage.usergroup_list.Find(x => x.group_id == strGroupId);
            }
            arGroup.pg_sn = strSn;
            arGroup.share_code = strCode;
            arGroup.name = strName;
            // Empty entries and repeated ids are dropped, so "a,,b,a" becomes [a, b].
            arGroup.pg_font = string.IsNullOrEmpty(strFont) ? new List<string>()
                : strFont.Split(new char[] { CONSTANT_FontIdSeparator }, StringSplitOptions.RemoveEmptyEntries).Distinct().ToList();
            // A missing mode falls back to the member mode.
            arGroup.pg_mode = string.IsNullOrEmpty(strPgMode) ? ARAP_DataUsage.CONSTANT_PGMODE_Member : strPgMode;
            arGroup.edit_mode = strEdMode;
            arGroup.owner_member = strOwnerMember;
            arGroup.owner_device = strOwnerDevice;
            arGroup.modified_date = strModifiedDate;
        }

        /// <summary>
        /// Maps a web client code to a GL code. OK is checked first, and every other code is
        /// logged. A null strWebNotFound means the request has no not-found case. Any unmatched
        /// code becomes ParseData.
        /// </summary>
        private static string GL1_MapNetworkCode(string strWebCode, string strWebOk, string strWebConnect, string strWebRejected, string strWebNotFound)
        {
            if (strWebCode == strWebOk)
            {
                return ERRORCODE_OK;
            }
            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format("GL: Network: Failed. Err={0}\r\n", strWebCode));
            if (strWebCode == strWebConnect)
            {
                return ERRORCODE_FAILED_NetworkConnection;
            }
            if (strWebCode == strWebRejected)
            {
                return ERRORCODE_FAILED_ServerRejected;
            }
            // The null check stops a null web code from matching a null strWebNotFound and being
            // reported as DataNotFound.
            if (strWebNotFound != null && strWebCode == strWebNotFound)
            {
                return ERRORCODE_FAILED_DataNotFound;
            }
            return ERRORCODE_FAILED_ParseData;
        }

        #endregion
    }
}
