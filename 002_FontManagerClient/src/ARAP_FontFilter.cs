using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;

namespace FontManagerClient
{
    /// <summary>
    /// The basic filters of the font page: style, script, weight and use, in that order (the
    /// groups and ids of the older version's search layout). A rule's id is one or more tag ids
    /// joined by commas; a font passes a filter when it carries one of the checked rules' tags,
    /// and must pass every filter that has a rule checked.
    /// </summary>
    public class ARAP_FontFilter
    {
        public static readonly string ERRORCODE_OK = "FR_0";

        public class DisplayRuleItem : INotifyPropertyChanged
        {
            public string strRuleId { get; set; }
            public string strRuleName { get; set; }
            /// <summary>
            /// The filter's name and the rule's, as reported to the analysis.
            /// </summary>
            public string strRuleFullName { get; set; }

            private bool _booIsChecked;
            public bool booIsChecked
            {
                get { return _booIsChecked; }
                set { _booIsChecked = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("booIsChecked")); }
            }
            public event PropertyChangedEventHandler PropertyChanged;
        }

        public class DisplayFilterItem
        {
            public string strFilterName { get; set; }
            public ObservableCollection<DisplayRuleItem> dpRuleList { get; set; }
        }

        public static ObservableCollection<DisplayFilterItem> dpBasicFilterList = new ObservableCollection<DisplayFilterItem>();

        // Filter name (English) and rule ids of each basic filter.
        private static readonly string[][] FILTER_RULE_IDS = new string[][]
        {
            new string[] { "Style", "1009", "1010", "1011", "1014", "1017" },
            new string[] { "Script", "1002", "1003", "1005", "1006", "1004", "1007" },
            new string[] { "Weight", "1028,1029,1030", "1031,1032,1033", "1034,1035,1036", "1037,1038,1039,1040" },
            new string[] { "Use", "1024", "1025", "1026" },
        };

        /// <summary>
        /// Builds the filters with every rule unchecked; a rule is named after the data pack's tag
        /// of its first id. The selected ids in ARAP_GroupList get one empty list per filter.
        /// </summary>
        public static string FR_Load()
        {
            dpBasicFilterList.Clear();
            ARAP_GroupList.strListListSelectedFilterBasic = new List<List<string>>();
            foreach (string[] strArrFilter in FILTER_RULE_IDS)
            {
                DisplayFilterItem dFilter = new DisplayFilterItem()
                {
                    strFilterName = strArrFilter[0],
                    dpRuleList = new ObservableCollection<DisplayRuleItem>()
                };
                for (int i = 1; i < strArrFilter.Length; i++)
                {
                    string strFirstId = strArrFilter[i].Split(',')[0];
                    ARAP_DataPack.ARAP_DataPack_TagItem arTag = (ARAP_DataPack.arDataPack == null) ? null
                        : ARAP_DataPack.arDataPack.tag_list.Find(x => x.tag_id == strFirstId);
                    string strName = (arTag != null && !string.IsNullOrEmpty(arTag.name)) ? arTag.name : strArrFilter[i];
                    dFilter.dpRuleList.Add(new DisplayRuleItem()
                    {
                        strRuleId = strArrFilter[i],
                        strRuleName = strName,
                        strRuleFullName = strArrFilter[0] + "-" + strName,
                        booIsChecked = false
                    });
                }
                dpBasicFilterList.Add(dFilter);
                ARAP_GroupList.strListListSelectedFilterBasic.Add(new List<string>());
            }
            return ERRORCODE_OK;
        }

        public static string FR_SendToDisplay()
        {
            App.wdMainWindow.UI_MainWindow_BodyArea_FontPage_FontFilterBar_BasicFilterList.ItemsSource = dpBasicFilterList;
            return ERRORCODE_OK;
        }

        public static string FR_SetDayNightStyle()
        {
            bool booNight = ARAP_DataUsage.arDataUsage.night_mode == ARAP_DataUsage.CONSTANT_NightMode_On;
            App.wdMainWindow.UI_MainWindow_BodyArea_FontPage_FontFilterBar_BasicFilterList.ItemTemplate = Application.Current.TryFindResource(
                booNight ? "UI_MainWindow_BodyArea_FontPage_FilterListP_FilterItem_DataTemplate_NightMode"
                         : "UI_MainWindow_BodyArea_FontPage_FilterListP_FilterItem_DataTemplate_DayMode") as DataTemplate;
            return ERRORCODE_OK;
        }
    }
}
