/*
 * Turns user actions and font-list state into Google Analytics Measurement Protocol hit fields,
 * then runs one ARAP_FlowWebAnalysis per hit. Each public method first compares
 * ARAP_UserConfig.strAllowAnalysis with the allow value. When it matches, the method logs the hit,
 * fills a FlowArgs with the shared protocol version, tracking ID and hit type from the static
 * fields below, and calls MT_RunFlow. Event hits carry action, category, label and a fixed event
 * value, while page-view hits carry a path and a title. The font-page variant builds its path and
 * title from three static filters on ARAP_FontList instead of taking them as arguments.
 */
using System;

namespace FontManagerClient
{
    /// <summary>
    /// Builds Google Analytics Measurement Protocol hits and hands them to
    /// ARAP_FlowWebAnalysis. Each public method sends nothing unless the user config allows
    /// analysis.
    /// </summary>
    public class ARAP_WebAnalysis
    {
        #region "Enumeration"
        /// <summary>
        /// Tells the flow which hit it is building: EV for event hits and PV for page views. The
        /// explicit 0 and 1 fix the underlying numbers.
        /// </summary>
        public enum AnalysisMode
        {
            EV = 0,
            PV = 1,
        }
        #endregion

        #region "AnalysisEvent"
        /// <summary>
        /// Sends one event hit. strEA0, strEC0 and strEL0 go unchanged into the action, category
        /// and label fields, and only the label reaches the log. When analysis is not allowed,
        /// nothing is logged or sent.
        /// </summary>
        public static void GA_AnalysisEvent(string strEA0, string strEC0, string strEL0)
        {
            // Whether allow analysis by user
            if (ARAP_UserConfig.strAllowAnalysis == ARAP_UserConfig.USERCONFIG_VALUE_AllowAnalysis_True)
            {
                ARAP_Logger.LG_AddEventLogN(ARAP_Logger.LogLevel.INFOR, 1, "EV: Save analysis data: ev=" + strEL0 + Environment.NewLine);

                // Arguments of flow
                ARAP_FlowWebAnalysis.FlowArgs flowArgs = new ARAP_FlowWebAnalysis.FlowArgs()
                {
                    emMode = AnalysisMode.EV,
                    strV = GA_V,
                    strTID = GA_TID,
                    strT = GA_T_Event,
                    strEV = GA_EV,
                    strEA = strEA0,
                    strEC = strEC0,
                    strEL = strEL0
                };

                // Run the flow
                var flow = new ARAP_FlowWebAnalysis(flowArgs);
                // A new flow object is created on each call and not kept, so every hit runs with
                // its own FlowArgs.
                flow.MT_RunFlow();
            }
        }
        #endregion

        #region "AnalysisPageView"
        /// <summary>
        /// Sends a page-view hit with a path and title chosen by the caller. The path comes first
        /// in the parameter list and the title second, and only the title is logged.
        /// </summary>
        public static void GA_AnalysisPageView(string strDP0, string strDT0)
        {
            // Whether allow analysis by user
            if (ARAP_UserConfig.strAllowAnalysis == ARAP_UserConfig.USERCONFIG_VALUE_AllowAnalysis_True)
            {
                ARAP_Logger.LG_AddEventLogN(ARAP_Logger.LogLevel.INFOR, 1, "EV: Analysis data: pv=" + strDT0 + Environment.NewLine);

                // Arguments of flow
                ARAP_FlowWebAnalysis.FlowArgs flowArgs = new ARAP_FlowWebAnalysis.FlowArgs()
                {
                    emMode = AnalysisMode.PV,
                    strV = GA_V,
                    strTID = GA_TID,
                    strT = GA_T_PageView,
                    strDT = strDT0,
                    strDP = strDP0
                };

                // Run the flow
                var flow = new ARAP_FlowWebAnalysis(flowArgs);
                flow.MT_RunFlow();
            }
        }
        #endregion

        #region "AnalysisPageView by font page info"
        /// <summary>
        /// Sends a page-view hit that describes the font list as it is currently filtered and
        /// sorted. It reads ARAP_FontList.emFunctionGroup, emStatusFilter and emSortMethod when
        /// called, so it should be called after those filters are set.
        /// </summary>
        public static void GA_AnalysisPageView_FontPageInfo()
        {
            // Whether allow analysis by user
            if (ARAP_UserConfig.strAllowAnalysis == ARAP_UserConfig.USERCONFIG_VALUE_AllowAnalysis_True)
            {
                #region "DT and DP page path"
                string strDP_FunctionValue = string.Empty;
                string strDT_FunctionValue = string.Empty;
                // Each of the three switches maps one ARAP_FontList setting to a path segment and
                // a title segment. A value with no matching case gives empty strings for both, but
                // its slot in the path and title stays.
                switch(ARAP_FontList.emFunctionGroup)
                {
                    case ARAP_FontList.FunctionGroupFilter.MyFont:
                        strDP_FunctionValue = GA_DP_Value_MyFont;
                        strDT_FunctionValue = GA_DT_Value_MyFont;
                        break;
                    case ARAP_FontList.FunctionGroupFilter.Favorite:
                        strDP_FunctionValue = GA_DP_Value_Favorite;
                        strDT_FunctionValue = GA_DT_Value_Favorite;
                        break;
                    case ARAP_FontList.FunctionGroupFilter.Trial:
                        strDP_FunctionValue = GA_DP_Value_Trial;
                        strDT_FunctionValue = GA_DT_Value_Trial;
                        break;
                    default:
                        strDP_FunctionValue = string.Empty;
                        strDT_FunctionValue = string.Empty;
                        break;
                }

                string strDP_StatusValue = string.Empty;
                string strDT_StatusValue = string.Empty;
                switch (ARAP_FontList.emStatusFilter)
                {
                    case ARAP_FontList.StatusFilter.All:
                        strDP_StatusValue = GA_DP_Value_all;
                        strDT_StatusValue = GA_DT_Value_all;
                        break;
                    case ARAP_FontList.StatusFilter.Loaded:
                        strDP_StatusValue = GA_DP_Value_Loaded;
                        strDT_StatusValue = GA_DT_Value_Loaded;
                        break;
                    case ARAP_FontList.StatusFilter.Unloaded:
                        strDP_StatusValue = GA_DP_Value_Unloaded;
                        strDT_StatusValue = GA_DT_Value_Unloaded;
                        break;
                    default:
                        strDP_StatusValue = string.Empty;
                        strDT_StatusValue = string.Empty;
                        break;
                }

                string strDP_SortValue = string.Empty;
                string strDT_SortValue = string.Empty;
                // ByUpdate pairs the path segment from GA_DP_Value_SortByUpdate with the title
                // from GA_DT_Value_SortByLatest; the two constant names differ, but they describe
                // the same choice.
                switch (ARAP_FontList.emSortMethod)
                {
                    case ARAP_FontList.SortMethod.ByUpdate:
                        strDP_SortValue = GA_DP_Value_SortByUpdate;
                        strDT_SortValue = GA_DT_Value_SortByLatest;
                        break;
                    case ARAP_FontList.SortMethod.ByRecommend:
                        strDP_SortValue = GA_DP_Value_SortByRecommend;
                        strDT_SortValue = GA_DT_Value_SortByRecommend;
                        break;
                    case ARAP_FontList.SortMethod.ByName:
                        strDP_SortValue = GA_DP_Value_SortByName;
                        strDT_SortValue = GA_DT_Value_SortByName;
                        break;
                    default:
                        strDP_SortValue = string.Empty;
                        strDT_SortValue = string.Empty;
                        break;
                }

                // Example: MyFont, Loaded and ByName give the path /fonts/download/name. If the
                // function group matches no case, the path becomes //download/name, because the
                // empty segment keeps its slashes.
                string strDP0 = string.Format("/{0}/{1}/{2}", strDP_FunctionValue, strDP_StatusValue, strDP_SortValue);
                // The title joins the three matching title constants with hyphens, in the same
                // order as the path: function, then status, then sort.
                string strDT0 = string.Format("{0}-{1}-{2}", strDT_FunctionValue, strDT_StatusValue, strDT_SortValue);
                #endregion

                #region "Analysis"
                // The log entry is written before the flow is created and run, so it records the
                // hit that was about to be sent.
                ARAP_Logger.LG_AddEventLogN(ARAP_Logger.LogLevel.INFOR, 1, "EV: Save analysis data: pv=" + strDT0 + Environment.NewLine);

                // Arguments of flow
                ARAP_FlowWebAnalysis.FlowArgs flowArgs = new ARAP_FlowWebAnalysis.FlowArgs()
                {
                    emMode = AnalysisMode.PV,
                    strV = GA_V,
                    strTID = GA_TID,
                    strT = GA_T_PageView,
                    strDT = strDT0,
                    strDP = strDP0
                };

                // Run the flow
                var flow = new ARAP_FlowWebAnalysis(flowArgs);
                flow.MT_RunFlow();
                #endregion
            }
        }
        #endregion

        #region "DT, DP, EL Constant data & description displayed in Google Analytics"
        // Protocol Version
        public static readonly string GA_V = "1";

        // Tracking ID (Account)
        public static readonly string GA_TID = "UA-000000000-0";

        // Hit type
        public static readonly string GA_T_Event = "event";
        /// <summary>
        /// Hit type values for the strT field: the event value is used only by GA_AnalysisEvent,
        /// and the pageview value by both page-view methods.
        /// </summary>
        public static readonly string GA_T_PageView = "pageview";

        // Event Value
        public static readonly string GA_EV = "1";

        // Document Path value
        public static readonly string GA_DP_Value_MyFont = "fonts";
        /// <summary>
        /// Path segments that GA_AnalysisPageView_FontPageInfo joins with slashes. They are
        /// separate from the titles below, so a path can change without changing the matching
        /// title.
        /// </summary>
        public static readonly string GA_DP_Value_Favorite = "favorite";
        public static readonly string GA_DP_Value_Trial = "trial";
        public static readonly string GA_DP_Value_UserGroup = "group";
        public static readonly string GA_DP_Value_all = "all";
        public static readonly string GA_DP_Value_Loaded = "download";
        public static readonly string GA_DP_Value_Unloaded = "undownload";
        public static readonly string GA_DP_Value_SortByUpdate = "latest";
        public static readonly string GA_DP_Value_SortByRecommend = "hito";
        public static readonly string GA_DP_Value_SortByName = "name";

        // Document title value
        public static readonly string GA_DT_Value_MyFont = "我的字體";
        /// <summary>
        /// Title segments that match the path segments above and are joined with hyphens. Changing
        /// one changes the page title sent, but not the page path.
        /// </summary>
        public static readonly string GA_DT_Value_Favorite = "最愛字體";
        public static readonly string GA_DT_Value_Trial = "試用字體";
        public static readonly string GA_DT_Value_UserGroup = "自訂群組";
        public static readonly string GA_DT_Value_all = "全部";
        public static readonly string GA_DT_Value_Loaded = "已下載";
        public static readonly string GA_DT_Value_Unloaded = "未下載";
        public static readonly string GA_DT_Value_SortByLatest = "依上架日期";
        public static readonly string GA_DT_Value_SortByRecommend = "特別推薦";
        public static readonly string GA_DT_Value_SortByName = "依字體名稱";
        #endregion
    }
}
