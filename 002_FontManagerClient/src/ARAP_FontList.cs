using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Controls;

namespace FontManagerClient
{
    /// <summary>
    /// The font page's list. The catalogue (ARAP_DataPack) is filtered by the function or user
    /// group, the loading status, the search keyword and the basic filters, grouped into families
    /// and sorted (arListFilteredFont); the rows shown (dListDisplayedFont) are the families, a
    /// family of one font being shown as that font, with the fonts of an expanded family below
    /// it. It also holds the licence and trial rules for loaded fonts.
    /// </summary>
    public class ARAP_FontList
    {
        public static readonly string ERRORCODE_OK = "FL_0";
        /// <summary>
        /// Returned by FL_CheckLicense when it took fonts off the loaded list.
        /// </summary>
        public static readonly string ERRORCODE_OK_RaiseMemberSyncSave = "FL_00";
        public static readonly string ERRORCODE_FAILED_WriteFile = "FL_4";
        public static readonly string ERRORCODE_FAILED_NetworkConnection = "FL_5";
        public static readonly string ERRORCODE_FAILED_ParseData = "FL_6";
        public static readonly string ERRORCODE_FAILED_DataNotFound = "FL_12";

        public static readonly string BUTTONSTATUS_Empty = "Empty";
        public static readonly string BUTTONSTATUS_Half = "Half";
        public static readonly string BUTTONSTATUS_Full = "Full";
        public static readonly string BUTTONSTATUS_Queuing = "Queuing";
        public static readonly string BUTTONSTATUS_Running = "Running";

        public static readonly int DISPLAYED_FONTITEM_TYPE_Family = 1;
        public static readonly int DISPLAYED_FONTITEM_TYPE_Font = 2;

        /// <summary>
        /// Downloaded font file: font id, device id, five random digits.
        /// </summary>
        public static readonly string FONT_CIPHERFILENAME_V4_Template = "{0}_{1}_{2}.v4";

        public enum FunctionGroupFilter { None, MyFont, Favorite, Trial }
        public enum SortMethod { ByUpdate, ByRecommend, ByName }
        public enum StatusFilter { All, Loaded, Unloaded }

        public static FunctionGroupFilter emFunctionGroup = FunctionGroupFilter.MyFont;
        public static SortMethod emSortMethod = SortMethod.ByUpdate;
        public static StatusFilter emStatusFilter = StatusFilter.All;
        public static string strSearchKeyword = string.Empty;

        /// <summary>
        /// Fonts of the list before the status filter: all, loaded, not loaded.
        /// </summary>
        public static int intStatusFilterNum_All = 0;
        public static int intStatusFilterNum_Loaded = 0;
        public static int intStatusFilterNum_Unloaded = 0;

        #region Data structures

        public class FilteredFontItem
        {
            public string strFontId { get; set; }
            public string strFontNameLocal { get; set; }
            public string strFontNameGlobal { get; set; }
            public string strSampleId { get; set; }
            public int intSerial { get; set; }
        }

        public class FilteredFamilyItem
        {
            public string strFamilyId { get; set; }
            public string strNameLocal { get; set; }
            public string strNameGlobal { get; set; }
            public int intUpdateOrder { get; set; }
            public int intRecommendOrder { get; set; }
            public List<FilteredFontItem> arListFontInFamily { get; set; } = new List<FilteredFontItem>();
        }

        public class SampleItem
        {
            public string strSampleId { get; set; }
            public string strSampleName { get; set; }
        }

        public class DisplayedFontListItem : INotifyPropertyChanged
        {
            public int intDFLItemType { get; set; }
            /// <summary>
            /// An index into arListFilteredFont. It is valid only for the list the row was built
            /// from.
            /// </summary>
            public int indexFamilyInFFL { get; set; }
            /// <summary>
            /// The font's place in its family; -1 on a family row.
            /// </summary>
            public int indexFontInFamily { get; set; }
            /// <summary>
            /// On a family row, the family's first font, whose sample stands for the family.
            /// </summary>
            public string strFontId { get; set; }
            public string strItemNameLocal { get; set; }
            public string strItemNameGlobal { get; set; }
            public string strWebFontName { get; set; }
            public string strSampleId { get; set; }

            private string _strWebFontFilePath = string.Empty;
            public string strWebFontFilePath { get { return _strWebFontFilePath; } set { _strWebFontFilePath = value; MT_Notify("strWebFontFilePath"); } }
            private string _strAuthMode = string.Empty;
            public string strAuthMode { get { return _strAuthMode; } set { _strAuthMode = value; MT_Notify("strAuthMode"); } }
            /// <summary>
            /// DateTime.MinValue means no trial end has been set.
            /// </summary>
            private DateTime _dtTrialEnd = DateTime.MinValue;
            public DateTime dtTrialEnd { get { return _dtTrialEnd; } set { _dtTrialEnd = value; MT_Notify("dtTrialEnd"); } }
            private int _intTotal;
            public int intTotal { get { return _intTotal; } set { _intTotal = value; MT_Notify("intTotal"); } }
            private int _intLoaded;
            public int intLoaded { get { return _intLoaded; } set { _intLoaded = value; MT_Notify("intLoaded"); } }
            private int _intFavorite;
            public int intFavorite { get { return _intFavorite; } set { _intFavorite = value; MT_Notify("intFavorite"); } }
            private int _intProgress;
            public int intProgress { get { return _intProgress; } set { _intProgress = value; MT_Notify("intProgress"); } }
            /// <summary>
            /// Starts Empty. FL1_RefreshRow recomputes it unless a job is queuing or running.
            /// </summary>
            private string _strLoadedButtonStatus = BUTTONSTATUS_Empty;
            public string strLoadedButtonStatus { get { return _strLoadedButtonStatus; } set { _strLoadedButtonStatus = value; MT_Notify("strLoadedButtonStatus"); } }
            private string _strFavoriteButtonStatus = BUTTONSTATUS_Empty;
            public string strFavoriteButtonStatus { get { return _strFavoriteButtonStatus; } set { _strFavoriteButtonStatus = value; MT_Notify("strFavoriteButtonStatus"); } }
            private bool _isSelected;
            public bool isSelected { get { return _isSelected; } set { _isSelected = value; MT_Notify("isSelected"); } }
            private bool _isExpanded;
            public bool isExpanded { get { return _isExpanded; } set { _isExpanded = value; MT_Notify("isExpanded"); } }
            private int _intAnimation;
            /// <summary>
            /// 0 still, 1 coming in, 2 going out.
            /// </summary>
            public int intAnimation { get { return _intAnimation; } set { _intAnimation = value; MT_Notify("intAnimation"); } }

            public event PropertyChangedEventHandler PropertyChanged;
            private void MT_Notify(string strName)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(strName));
            }
        }

        #endregion

        /// <summary>
        /// Replaced whole by FL1_Filter once the new list is built, never edited in place.
        /// </summary>
        public static List<FilteredFamilyItem> arListFilteredFont = new List<FilteredFamilyItem>();
        /// <summary>
        /// Bound to the font list, so it is changed in place and never replaced.
        /// </summary>
        public static ObservableCollection<DisplayedFontListItem> dListDisplayedFont = new ObservableCollection<DisplayedFontListItem>();
        public static List<SampleItem> dsiListSampleData = new List<SampleItem>();
        /// <summary>
        /// Holds family ids rather than indexes, since indexes change whenever the list is
        /// refiltered or sorted.
        /// </summary>
        private static readonly HashSet<string> strSetExpandedFamilyId = new HashSet<string>();

        #region Licence and trial

        /// <summary>
        /// Applies the licences to the loaded fonts: a trial in use whose end has passed becomes
        /// trial(expired); a loaded font that is neither rented or shared within its dates nor in
        /// a trial in use is taken off the loaded list and queued for unloading, and the member
        /// sync is asked for. intTrialFont counts the trials still in use.
        /// </summary>
        public static string FL_CheckLicense(out int intTrialFont)
        {
            intTrialFont = 0;
            DateTime dtNow = DateTime.Now;
            bool booAuthChanged = false;

            foreach (ARAP_DataAuth.ARAP_DataAuth_AuthItem arAuth in ARAP_DataAuth.arDataAuth.font_auth)
            {
                // The stored mode is lowercased before comparing, so this matches only while the
                // constant is itself lower case. Only trials in use are checked; other modes are
                // left as they are.
                if (arAuth.auth_mode == null || arAuth.auth_mode.ToLower() != ARAP_DataAuth.CONSTANT_AUTHMODE_TrialUsing)
                {
                    continue;
                }
                if (ARAP_Math.MA_CheckAuthTime(arAuth.start_date, arAuth.end_date, dtNow))
                {
                    intTrialFont++;
                }
                else
                {
                    // A trial in use whose dates no longer hold is marked expired and is not
                    // counted in intTrialFont.
                    arAuth.auth_mode = ARAP_DataAuth.CONSTANT_AUTHMODE_TrialExpired;
                    booAuthChanged = true;
                    ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("FL: Trial expired. Font={0}\r\n", arAuth.font_id));
                }
            }
            if (booAuthChanged)
            {
                // Saved once after the loop, and only when a trial changed.
                ARAP_DataAuth.DA_Save();
            }

            bool booLoadedChanged = false;
            // ToList takes a copy because the loop removes from loaded_font, and removing from a
            // List while enumerating it throws InvalidOperationException.
            foreach (string strFontId in ARAP_DataUsage.arDataUsage.loaded_font.ToList())
            {
                if (FL1_IsLicensed(strFontId, dtNow))
                {
                    continue;
                }
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("FL: No licence. Unload font={0}\r\n", strFontId));
                ARAP_DataUsage.arDataUsage.loaded_font.Remove(strFontId);
                ARAP_FlowDownloadFontDispatcher.FDC_AddJobIntoQueue(strFontId, ARAP_FontLoader.LoadAction.Unload, false);
                booLoadedChanged = true;
            }
            // The RaiseMemberSyncSave code tells the caller that the loaded list changed. The
            // loaded list itself is not saved here.
            return booLoadedChanged ? ERRORCODE_OK_RaiseMemberSyncSave : ERRORCODE_OK;
        }

        /// <summary>
        /// Rented and shared fonts are licensed between their start and end dates, a trial only
        /// while in use; a font in trial not started, an expired trial or no licence is not.
        /// </summary>
        private static bool FL1_IsLicensed(string strFontId, DateTime dtNow)
        {
            // Find returns the first match, so only the first licence item of a font counts.
            ARAP_DataAuth.ARAP_DataAuth_AuthItem arAuth = ARAP_DataAuth.arDataAuth.font_auth.Find(x => x.font_id == strFontId);
            if (arAuth == null || arAuth.auth_mode == null)
            {
                return false;
            }
            string strAuthMode = arAuth.auth_mode.ToLower();
            // A trial not yet started and an expired trial fall through to false.
            if (strAuthMode == ARAP_DataAuth.CONSTANT_AUTHMODE_Rent ||
                strAuthMode == ARAP_DataAuth.CONSTANT_AUTHMODE_Family ||
                strAuthMode == ARAP_DataAuth.CONSTANT_AUTHMODE_TrialUsing)
            {
                return ARAP_Math.MA_CheckAuthTime(arAuth.start_date, arAuth.end_date, dtNow);
            }
            return false;
        }

        /// <summary>
        /// Starts the trial of a font on its first load: trial(using) from now to dtEnd. Only a
        /// font whose licence is a trial not yet started can start one.
        /// </summary>
        public static string FL_TrialStart(string strFontId, DateTime dtEnd)
        {
            ARAP_DataAuth.ARAP_DataAuth_AuthItem arAuth = ARAP_DataAuth.arDataAuth.font_auth.Find(x => x.font_id == strFontId);
            // Also returns DataNotFound when the font has a licence that is not a trial not yet
            // started, so a trial can never be started twice.
            if (arAuth == null || arAuth.auth_mode == null || arAuth.auth_mode.ToLower() != ARAP_DataAuth.CONSTANT_AUTHMODE_Trial)
            {
                return ERRORCODE_FAILED_DataNotFound;
            }
            // The change is made in memory only; this method does not save ARAP_DataAuth.
            arAuth.auth_mode = ARAP_DataAuth.CONSTANT_AUTHMODE_TrialUsing;
            arAuth.start_date = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            arAuth.end_date = dtEnd.ToString("yyyy-MM-dd HH:mm:ss");
            return ERRORCODE_OK;
        }

        public static string FL_UpdateAuthUI(string strFontId, string strAuthText, DateTime dtEnd)
        {
            // Family rows carry their first font's id, so a family row whose first font is
            // strFontId is updated as well.
            foreach (DisplayedFontListItem dItem in dListDisplayedFont.Where(x => x.strFontId == strFontId))
            {
                dItem.strAuthMode = strAuthText;
                dItem.dtTrialEnd = dtEnd;
            }
            return ERRORCODE_OK;
        }

        #endregion

        #region Usage

        public static string FL_SetCipherFontFileName(string strFontId, string strCipherFileName)
        {
            // The first entry for the font is reused; a new entry is added only when none exists.
            int intIndex = ARAP_DataUsage.arDataUsage.file_list.FindIndex(x => x.font_id == strFontId);
            if (intIndex >= 0)
            {
                ARAP_DataUsage.arDataUsage.file_list[intIndex].enc_file_name = strCipherFileName;
            }
            else
            {
                // The new entry's last use is fourteen digits, year to second, which is a
                // different format from the licence dates.
                ARAP_DataUsage.arDataUsage.file_list.Add(new ARAP_DataUsage.ARAP_DataUsage_FileItem()
                {
                    font_id = strFontId,
                    enc_file_name = strCipherFileName,
                    dec_file_name = string.Empty,
                    last_using_date = DateTime.Now.ToString("yyyyMMddHHmmss")
                });
            }
            return ERRORCODE_OK;
        }

        public static string FL_UpdateLastUsingDate(string strFontId)
        {
            int intIndex = ARAP_DataUsage.arDataUsage.file_list.FindIndex(x => x.font_id == strFontId);
            // A font with no file entry is left untouched and reported as not found.
            if (intIndex < 0)
            {
                return ERRORCODE_FAILED_DataNotFound;
            }
            ARAP_DataUsage.arDataUsage.file_list[intIndex].last_using_date = DateTime.Now.ToString("yyyyMMddHHmmss");
            return ERRORCODE_OK;
        }

        #endregion

        #region Filtering and display

        /// <summary>
        /// Filters, groups and sorts the catalogue, then rebuilds the rows (expanded families
        /// stay expanded, rows with a job under way keep its state) and shows the status counts.
        /// </summary>
        public static string FL_SendToDisplay()
        {
            // Order matters. The samples and arListFilteredFont must be rebuilt before the rows,
            // which index into arListFilteredFont.
            FL1_LoadSampleData();
            FL1_Filter(false);
            FL1_BuildDisplayedList();
            // ItemsSource is set once. Later calls change dListDisplayedFont in place, and the
            // bound list follows.
            if (App.wdMainWindow != null && App.wdMainWindow.UI_MainWindow_BodyArea_FontPage_FontList.ItemsSource == null)
            {
                App.wdMainWindow.UI_MainWindow_BodyArea_FontPage_FontList.ItemsSource = dListDisplayedFont;
            }
            App.wdMainWindow?.UI_RefreshStatusFilterNum();
            return ERRORCODE_OK;
        }

        private static void FL1_LoadSampleData()
        {
            dsiListSampleData = (ARAP_DataPack.arDataPack == null) ? new List<SampleItem>()
                : ARAP_DataPack.arDataPack.show_list.Select(x => new SampleItem() { strSampleId = x.show_id, strSampleName = x.show_content }).ToList();
        }

        /// <summary>
        /// Counts the listed fonts, loaded and not loaded, before the status filter; unless
        /// booCountOnly, also puts the families that pass it, sorted, in arListFilteredFont. The
        /// shared list is replaced only once the new one is whole.
        /// </summary>
        private static void FL1_Filter(bool booCountOnly)
        {
            List<FilteredFamilyItem> arListFiltered = new List<FilteredFamilyItem>();
            int intNumAll = 0, intNumLoaded = 0;
            Dictionary<string, FilteredFamilyItem> dictFamily = new Dictionary<string, FilteredFamilyItem>();
            // Without a data pack there are no fonts, so every count is zero and the list is
            // empty.
            foreach (ARAP_DataPack.ARAP_DataPack_FontItem arFont in ARAP_DataPack.arDataPack?.font_list ?? new List<ARAP_DataPack.ARAP_DataPack_FontItem>())
            {
                // Only "0" hides a font; any other value, null included, shows it.
                if (arFont.visible == "0" || !FL1_IsInGroup(arFont) || !FL1_MatchKeyword(arFont) || !FL1_MatchBasicFilter(arFont))
                {
                    continue;
                }
                bool booLoaded = ARAP_DataUsage.arDataUsage.loaded_font.Contains(arFont.font_id);
                intNumAll++;
                if (booLoaded) intNumLoaded++;
                // The counts are taken before this check, so they ignore the status filter.
                if (booCountOnly || (emStatusFilter == StatusFilter.Loaded && !booLoaded) || (emStatusFilter == StatusFilter.Unloaded && booLoaded))
                {
                    continue;
                }

                // A font with no family becomes a family of its own under "_" plus its id, e.g.
                // font 123 gives "_123".
                string strFamilyId = string.IsNullOrEmpty(arFont.family_font_id) ? "_" + arFont.font_id : arFont.family_font_id;
                FilteredFamilyItem arFamily;
                if (!dictFamily.TryGetValue(strFamilyId, out arFamily))
                {
                    // Where no family item is found, the family takes the font's names, and both
                    // orders become int.MaxValue.
                    ARAP_DataPack.ARAP_DataPack_FamilyFontItem arFamilyData = ARAP_DataPack.arDataPack.family_font_list.Find(x => x.family_font_id == arFont.family_font_id);
                    arFamily = new FilteredFamilyItem()
                    {
                        strFamilyId = strFamilyId,
                        strNameLocal = (arFamilyData != null) ? arFamilyData.name_local : arFont.font_name_local,
                        strNameGlobal = (arFamilyData != null) ? arFamilyData.name_global : arFont.font_name_global,
                        intUpdateOrder = FL1_ToInt((arFamilyData != null) ? arFamilyData.update_order : null),
                        intRecommendOrder = FL1_ToInt((arFamilyData != null) ? arFamilyData.recommend_order : null)
                    };
                    dictFamily.Add(strFamilyId, arFamily);
                    arListFiltered.Add(arFamily);
                }
                arFamily.arListFontInFamily.Add(new FilteredFontItem()
                {
                    strFontId = arFont.font_id,
                    strFontNameLocal = arFont.font_name_local,
                    strFontNameGlobal = arFont.font_name_global,
                    strSampleId = arFont.show_id,
                    intSerial = FL1_ToInt(arFont.serial)
                });
            }

            // The counts are written even when booCountOnly, which is all that mode does.
            intStatusFilterNum_All = intNumAll;
            intStatusFilterNum_Loaded = intNumLoaded;
            intStatusFilterNum_Unloaded = intNumAll - intNumLoaded;
            if (booCountOnly)
            {
                return;
            }

            foreach (FilteredFamilyItem arFamily in arListFiltered)
            {
                // Fonts in a family follow their serial. A font with no numeric serial goes last.
                arFamily.arListFontInFamily = arFamily.arListFontInFamily.OrderBy(x => x.intSerial).ToList();
            }
            // OrderBy keeps the catalogue order among equal keys.
            if (emSortMethod == SortMethod.ByUpdate)
                arListFilteredFont = arListFiltered.OrderBy(x => x.intUpdateOrder).ToList();
            else if (emSortMethod == SortMethod.ByRecommend)
                arListFilteredFont = arListFiltered.OrderBy(x => x.intRecommendOrder).ToList();
            else
                arListFilteredFont = arListFiltered.OrderBy(x => x.strNameLocal, StringComparer.CurrentCultureIgnoreCase).ToList();
        }

        /// <summary>
        /// A selected user group shows its fonts; otherwise the function group decides: my fonts
        /// are the rented and shared ones, trial the fonts with any trial licence, favourite the
        /// user's favourites, none the whole catalogue.
        /// </summary>
        private static bool FL1_IsInGroup(ARAP_DataPack.ARAP_DataPack_FontItem arFont)
        {
            // Only the first selected user group is used. While any group is selected, the
            // function group is ignored.
            if (ARAP_GroupList.strListSelectedUserGroupId.Count > 0)
            {
                ARAP_DataUsage.ARAP_DataUsage_UserGroupItem arGroup = ARAP_DataUsage.arDataUsage.usergroup_list.Find(x => x.group_id == ARAP_GroupList.strListSelectedUserGroupId[0]);
                // A group id with no match in the usage data shows no fonts.
                return arGroup != null && arGroup.pg_font.Contains(arFont.font_id);
            }
            if (emFunctionGroup == FunctionGroupFilter.Favorite)
            {
                return ARAP_DataUsage.arDataUsage.favorite_font.Contains(arFont.font_id);
            }
            if (emFunctionGroup == FunctionGroupFilter.MyFont || emFunctionGroup == FunctionGroupFilter.Trial)
            {
                ARAP_DataAuth.ARAP_DataAuth_AuthItem arAuth = ARAP_DataAuth.arDataAuth.font_auth.Find(x => x.font_id == arFont.font_id);
                string strAuthMode = (arAuth == null || arAuth.auth_mode == null) ? string.Empty : arAuth.auth_mode.ToLower();
                if (emFunctionGroup == FunctionGroupFilter.MyFont)
                {
                    return strAuthMode == ARAP_DataAuth.CONSTANT_AUTHMODE_Rent || strAuthMode == ARAP_DataAuth.CONSTANT_AUTHMODE_Family;
                }
                // Any mode starting with the trial constant passes, so the other trial states
                // count too while their constants share that prefix.
                return strAuthMode.StartsWith(ARAP_DataAuth.CONSTANT_AUTHMODE_Trial);
            }
            // FunctionGroupFilter.None shows the whole catalogue.
            return true;
        }

        private static bool FL1_MatchKeyword(ARAP_DataPack.ARAP_DataPack_FontItem arFont)
        {
            if (string.IsNullOrEmpty(strSearchKeyword))
            {
                return true;
            }
            // A case-insensitive substring match on the local, global and search names. A null
            // name never matches a non-empty keyword.
            string strKeyword = strSearchKeyword.ToLower();
            return (arFont.font_name_local ?? string.Empty).ToLower().Contains(strKeyword)
                || (arFont.font_name_global ?? string.Empty).ToLower().Contains(strKeyword)
                || (arFont.search_name ?? string.Empty).ToLower().Contains(strKeyword);
        }

        /// <summary>
        /// Within a filter the checked rules add up; across filters every one with a rule checked
        /// must match. A rule id matches a font in that group of the data pack or carrying that
        /// tag.
        /// </summary>
        private static bool FL1_MatchBasicFilter(ARAP_DataPack.ARAP_DataPack_FontItem arFont)
        {
            // Tags are split on commas, trimmed and stripped of blanks, e.g. " 1009, 1010,," gives
            // 1009 and 1010.
            List<string> strListTag = (arFont.tag_id_list ?? string.Empty).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()).ToList();
            foreach (List<string> strListSelected in ARAP_GroupList.strListListSelectedFilterBasic)
            {
                if (strListSelected.Count == 0)
                {
                    continue;
                }
                // arDataPack is not null here, because this is only reached from the loop over its
                // fonts.
                bool booMatch = strListSelected.Any(strId => strListTag.Contains(strId) ||
                    ARAP_DataPack.arDataPack.group_font_list.Any(g => g.group_id == strId && g.font_id_list != null && g.font_id_list.Contains(arFont.font_id)));
                if (!booMatch)
                {
                    return false;
                }
            }
            return true;
        }

        private static int FL1_ToInt(string strValue)
        {
            int intValue;
            // Missing or non-numeric values become int.MaxValue, so they sort after every numbered
            // item.
            return int.TryParse(strValue, out intValue) ? intValue : int.MaxValue;
        }

        private static void FL1_BuildDisplayedList()
        {
            // Queuing and running states are read before Clear. They are given back to the new
            // rows of the same type and font id, so a rebuild does not lose a job's progress.
            List<DisplayedFontListItem> dListBusy = dListDisplayedFont.Where(x => x.strLoadedButtonStatus == BUTTONSTATUS_Queuing || x.strLoadedButtonStatus == BUTTONSTATUS_Running).ToList();
            dListDisplayedFont.Clear();
            for (int i = 0; i < arListFilteredFont.Count; i++)
            {
                FilteredFamilyItem arFamily = arListFilteredFont[i];
                // A family of one font gets a font row and no family row.
                if (arFamily.arListFontInFamily.Count == 1)
                {
                    dListDisplayedFont.Add(FL1_NewFontRow(i, 0));
                    continue;
                }
                DisplayedFontListItem dFamily = FL1_NewFamilyRow(i);
                dListDisplayedFont.Add(dFamily);
                // Expansion is looked up by family id, not by index, so it survives resorting and
                // refiltering.
                if (strSetExpandedFamilyId.Contains(arFamily.strFamilyId))
                {
                    dFamily.isExpanded = true;
                    for (int j = 0; j < arFamily.arListFontInFamily.Count; j++)
                    {
                        dListDisplayedFont.Add(FL1_NewFontRow(i, j));
                    }
                }
            }
            foreach (DisplayedFontListItem dItem in dListDisplayedFont)
            {
                // A family row matches by its first font's id.
                DisplayedFontListItem dOld = dListBusy.Find(x => x.intDFLItemType == dItem.intDFLItemType && x.strFontId == dItem.strFontId);
                if (dOld != null)
                {
                    dItem.strLoadedButtonStatus = dOld.strLoadedButtonStatus;
                    dItem.intProgress = dOld.intProgress;
                }
            }
        }

        private static DisplayedFontListItem FL1_NewFontRow(int indexFamily, int indexFont)
        {
            FilteredFontItem arFont = arListFilteredFont[indexFamily].arListFontInFamily[indexFont];
            DisplayedFontListItem dItem = new DisplayedFontListItem()
            {
                intDFLItemType = DISPLAYED_FONTITEM_TYPE_Font,
                indexFamilyInFFL = indexFamily,
                indexFontInFamily = indexFont,
                strFontId = arFont.strFontId,
                strItemNameLocal = arFont.strFontNameLocal,
                strItemNameGlobal = arFont.strFontNameGlobal,
                strWebFontName = arFont.strFontNameGlobal,
                strSampleId = arFont.strSampleId,
                strAuthMode = FL1_GetAuthMode(arFont.strFontId)
            };
            FL1_RefreshRow(dItem);
            return dItem;
        }

        private static DisplayedFontListItem FL1_NewFamilyRow(int indexFamily)
        {
            FilteredFamilyItem arFamily = arListFilteredFont[indexFamily];
            DisplayedFontListItem dItem = new DisplayedFontListItem()
            {
                intDFLItemType = DISPLAYED_FONTITEM_TYPE_Family,
                indexFamilyInFFL = indexFamily,
                indexFontInFamily = -1,
                strFontId = arFamily.arListFontInFamily[0].strFontId,
                strItemNameLocal = arFamily.strNameLocal,
                strItemNameGlobal = arFamily.strNameGlobal,
                strWebFontName = arFamily.arListFontInFamily[0].strFontNameGlobal,
                strSampleId = arFamily.arListFontInFamily[0].strSampleId
            };
            FL1_RefreshRow(dItem);
            return dItem;
        }

        private static string FL1_GetAuthMode(string strFontId)
        {
            ARAP_DataAuth.ARAP_DataAuth_AuthItem arAuth = ARAP_DataAuth.arDataAuth.font_auth.Find(x => x.font_id == strFontId);
            return (arAuth == null || arAuth.auth_mode == null) ? ARAP_DataAuth.CONSTANT_AUTHMODE_None : arAuth.auth_mode.ToLower();
        }

        /// <summary>
        /// Counts the loaded and favourite fonts of the row (one font, or the family's) and sets
        /// its buttons: full when all are, empty when none, half between. Rows with a job under
        /// way keep their loading button.
        /// </summary>
        private static void FL1_RefreshRow(DisplayedFontListItem dItem)
        {
            List<string> strListFontId = (dItem.intDFLItemType == DISPLAYED_FONTITEM_TYPE_Family)
                ? arListFilteredFont[dItem.indexFamilyInFFL].arListFontInFamily.Select(x => x.strFontId).ToList()
                : new List<string>() { dItem.strFontId };
            dItem.intTotal = strListFontId.Count;
            dItem.intLoaded = strListFontId.Count(x => ARAP_DataUsage.arDataUsage.loaded_font.Contains(x));
            dItem.intFavorite = strListFontId.Count(x => ARAP_DataUsage.arDataUsage.favorite_font.Contains(x));
            // A row with a job under way keeps its loading state. FL1_RefreshRowsOf sets it to
            // Empty first so that it is recomputed.
            if (dItem.strLoadedButtonStatus != BUTTONSTATUS_Queuing && dItem.strLoadedButtonStatus != BUTTONSTATUS_Running)
            {
                dItem.strLoadedButtonStatus = FL1_ButtonStatus(dItem.intLoaded, dItem.intTotal);
            }
            dItem.strFavoriteButtonStatus = FL1_ButtonStatus(dItem.intFavorite, dItem.intTotal);
        }

        private static string FL1_ButtonStatus(int intCount, int intTotal)
        {
            // For example, 2 of 5 loaded gives Half, 5 of 5 gives Full, and a total of 0 gives
            // Empty.
            return (intCount == 0) ? BUTTONSTATUS_Empty : (intCount >= intTotal) ? BUTTONSTATUS_Full : BUTTONSTATUS_Half;
        }

        public static string FL_RefreshLoadingStatus(string strFontId)
        {
            FL1_RefreshRowsOf(strFontId);
            return ERRORCODE_OK;
        }

        public static string FL_RefreshFavoriteStatus(string strFontId)
        {
            FL1_RefreshRowsOf(strFontId);
            return ERRORCODE_OK;
        }

        private static void FL1_RefreshRowsOf(string strFontId)
        {
            int intIndex;
            if (FL_FindIndexInDFL(out intIndex, strFontId))
            {
                // Set to Empty first so FL1_RefreshRow recomputes it, even from Queuing or
                // Running.
                dListDisplayedFont[intIndex].strLoadedButtonStatus = BUTTONSTATUS_Empty;
                FL1_RefreshRow(dListDisplayedFont[intIndex]);
            }
            // The family row is refreshed too, so its counts include this font.
            if (FL_FindFamilyInDFL(out intIndex, strFontId))
            {
                dListDisplayedFont[intIndex].strLoadedButtonStatus = BUTTONSTATUS_Empty;
                FL1_RefreshRow(dListDisplayedFont[intIndex]);
            }
        }

        /// <summary>
        /// Counts again the loaded and not loaded fonts of the list as shown before the status
        /// filter. Worker threads call it while the list is shown, so it leaves the list and the
        /// status filter alone.
        /// </summary>
        public static string FL_RefreshStatusFilterNum()
        {
            FL1_Filter(true);
            return ERRORCODE_OK;
        }

        #endregion

        #region Rows and selection

        public static bool FL_FindIndexInDFL(out int intIndex, string strFontId)
        {
            // Returns the first font row of the font. intIndex is -1 when the font has no row,
            // e.g. when it sits inside a collapsed family.
            for (intIndex = 0; intIndex < dListDisplayedFont.Count; intIndex++)
            {
                if (dListDisplayedFont[intIndex].intDFLItemType == DISPLAYED_FONTITEM_TYPE_Font && dListDisplayedFont[intIndex].strFontId == strFontId)
                {
                    return true;
                }
            }
            intIndex = -1;
            return false;
        }

        /// <summary>
        /// Finds the family row of the family holding the font (a family of one font has none).
        /// </summary>
        public static bool FL_FindFamilyInDFL(out int intIndex, string strFontId)
        {
            int intFFLIndex, intSubFontIndex;
            // The family row is found by its index in arListFilteredFont, so a collapsed family is
            // still found.
            if (FL_FindIndexInFFL(out intFFLIndex, out intSubFontIndex, strFontId))
            {
                for (intIndex = 0; intIndex < dListDisplayedFont.Count; intIndex++)
                {
                    if (dListDisplayedFont[intIndex].intDFLItemType == DISPLAYED_FONTITEM_TYPE_Family && dListDisplayedFont[intIndex].indexFamilyInFFL == intFFLIndex)
                    {
                        return true;
                    }
                }
            }
            intIndex = -1;
            return false;
        }

        public static bool FL_FindIndexInFFL(out int intFFLIndex, out int intSubFontIndex, string strFontId)
        {
            for (intFFLIndex = 0; intFFLIndex < arListFilteredFont.Count; intFFLIndex++)
            {
                intSubFontIndex = arListFilteredFont[intFFLIndex].arListFontInFamily.FindIndex(x => x.strFontId == strFontId);
                if (intSubFontIndex >= 0)
                {
                    return true;
                }
            }
            intFFLIndex = -1;
            intSubFontIndex = -1;
            return false;
        }

        /// <summary>
        /// The fonts of the selected rows; a selected family row stands for all its fonts.
        /// </summary>
        public static List<string> FL_GetFontIdOfSelectedItems()
        {
            List<string> strListFontId = new List<string>();
            foreach (DisplayedFontListItem dItem in dListDisplayedFont.Where(x => x.isSelected))
            {
                if (dItem.intDFLItemType == DISPLAYED_FONTITEM_TYPE_Family)
                    strListFontId.AddRange(arListFilteredFont[dItem.indexFamilyInFFL].arListFontInFamily.Select(x => x.strFontId));
                else
                    strListFontId.Add(dItem.strFontId);
            }
            // Distinct drops a font listed twice when its family row and its own row are both
            // selected.
            return strListFontId.Distinct().ToList();
        }

        public static void FL_ExpandFamilyInDFL(int indexParent)
        {
            DisplayedFontListItem dFamily = dListDisplayedFont[indexParent];
            if (dFamily.intDFLItemType != DISPLAYED_FONTITEM_TYPE_Family || dFamily.isExpanded)
            {
                return;
            }
            // Recorded by family id so FL1_BuildDisplayedList keeps the family expanded.
            strSetExpandedFamilyId.Add(arListFilteredFont[dFamily.indexFamilyInFFL].strFamilyId);
            for (int j = 0; j < arListFilteredFont[dFamily.indexFamilyInFFL].arListFontInFamily.Count; j++)
            {
                DisplayedFontListItem dFont = FL1_NewFontRow(dFamily.indexFamilyInFFL, j);
                dFont.intAnimation = 1;
                // Children go directly under the parent in family order, e.g. a parent at 4 with
                // three fonts puts them at 5, 6 and 7.
                dListDisplayedFont.Insert(indexParent + 1 + j, dFont);
            }
            dFamily.isExpanded = true;
        }

        public static void FL_ShrinkFamilyInDFL(int indexParent)
        {
            DisplayedFontListItem dFamily = dListDisplayedFont[indexParent];
            if (dFamily.intDFLItemType != DISPLAYED_FONTITEM_TYPE_Family || !dFamily.isExpanded)
            {
                return;
            }
            strSetExpandedFamilyId.Remove(arListFilteredFont[dFamily.indexFamilyInFFL].strFamilyId);
            // Removed from the end so the indexes still to be removed do not shift. This relies on
            // the family's rows following the parent directly and matching its font count.
            for (int j = arListFilteredFont[dFamily.indexFamilyInFFL].arListFontInFamily.Count - 1; j >= 0; j--)
            {
                dListDisplayedFont.RemoveAt(indexParent + 1 + j);
            }
            dFamily.isExpanded = false;
        }

        #endregion

        #region Samples

        /// <summary>
        /// Shows the sample in the font's web font: a file already fetched for this text is used
        /// at once, otherwise a web font job fetches it and fills the text block when done.
        /// </summary>
        public static string FL_UpdateFontSample_Font(out string strWebFontFilePath, string strFontId, string strWebFontName, string strSampleId, TextBlock tbkTarget)
        {
            string strSampleText = FL1_GetSampleText(strSampleId, tbkTarget);
            strWebFontFilePath = FL1_GetSampleFilePath(strFontId, strSampleText);
            // The path depends on both the font and the text, so changed text leads to a new fetch
            // rather than reusing another text's file.
            if (File.Exists(strWebFontFilePath))
            {
                tbkTarget.Text = strSampleText;
                return ERRORCODE_OK;
            }
            ARAP_FlowWebFont fwfJob = new ARAP_FlowWebFont();
            // Added to the dispatcher list before starting, so the flow's Remove on completion
            // finds it.
            ARAP_FlowSequentialDispatcher.fwfListWebFont.Add(fwfJob);
            fwfJob.MT_RunFlow(strFontId, strWebFontName, strWebFontFilePath, FL1_GetSampleCache(strSampleText), strSampleText, tbkTarget);
            // Emptied when a job is started. The job writes the path on the row itself once the
            // file exists.
            strWebFontFilePath = string.Empty;
            return ERRORCODE_OK;
        }

        public static string FL_UpdateFontSample_Family(out string strWebFontFilePath, string strFontId, string strWebFontName, string strSampleId, TextBlock tbkTarget)
        {
            string strSampleText = FL1_GetSampleText(strSampleId, tbkTarget);
            strWebFontFilePath = FL1_GetSampleFilePath(strFontId, strSampleText);
            if (File.Exists(strWebFontFilePath))
            {
                tbkTarget.Text = strSampleText;
                return ERRORCODE_OK;
            }
            ARAP_FlowWebFontForFamily fwfJob = new ARAP_FlowWebFontForFamily();
            ARAP_FlowSequentialDispatcher.fwfListWebFontForFamily.Add(fwfJob);
            fwfJob.MT_RunFlow(strFontId, strWebFontName, strWebFontFilePath, FL1_GetSampleCache(strSampleText), strSampleText, tbkTarget);
            strWebFontFilePath = string.Empty;
            return ERRORCODE_OK;
        }

        /// <summary>
        /// The text the user typed into the block, or else the data pack's sample.
        /// </summary>
        private static string FL1_GetSampleText(string strSampleId, TextBlock tbkTarget)
        {
            // Text already in the block wins, so a sample once shown is kept on later calls.
            if (!string.IsNullOrEmpty(tbkTarget.Text))
            {
                return tbkTarget.Text;
            }
            SampleItem arSample = dsiListSampleData.Find(x => x.strSampleId == strSampleId);
            return (arSample != null) ? arSample.strSampleName : string.Empty;
        }

        private static string FL1_GetSampleCache(string strSampleText)
        {
            // Each character appears once, in order of first use, e.g. "hello" gives "helo".
            return new string(strSampleText.Distinct().ToArray());
        }

        private static string FL1_GetSampleFilePath(string strFontId, string strSampleText)
        {
            using (MD5 md5 = MD5.Create())
            {
                // The MD5 of the UTF-8 text as upper-case hex, cut to its first 16 of 32 digits.
                string strHash = BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(strSampleText))).Replace("-", string.Empty).Substring(0, 16);
                // For font 123 this gives the sample directory, then "123_", the 16 digits and
                // ".ttf".
                return ARAP_Path.strFontSampleDirPathN + @"\" + strFontId + "_" + strHash + ".ttf";
            }
        }

        #endregion
    }
}
