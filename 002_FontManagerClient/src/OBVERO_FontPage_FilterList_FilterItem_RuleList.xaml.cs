/*
 * Handles a click on a filter rule toggle. It first leaves the clicked rule as the only possibly
 * checked rule in each basic filter that holds it. It then rebuilds the per-filter lists of
 * selected rule ids from the rules that are checked, and reloads the displayed font list so the
 * new selection takes effect.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace FontManagerClient
{
    public partial class OBVERO_FontPage_FilterListT_FilterItem_RuleList : ResourceDictionary
    {
        #region -----[Font list event]-----
        private void EV_FilterList_FilterItem_RuleList_RuleItem_Click(object sender, RoutedEventArgs e)
        {
            // The rule is taken from the toggle button's DataContext, so the sender must be a
            // ToggleButton bound to a DisplayRuleItem.
            ARAP_FontFilter.DisplayRuleItem MyRule = (sender as System.Windows.Controls.Primitives.ToggleButton).DataContext as ARAP_FontFilter.DisplayRuleItem;

            ARAP_Logger.LG_AddEventLog(
                ARAP_Logger.LogLevel.INFOR,
                $"UserEvent: Click filter rule: Start. RuleName = {MyRule.strRuleName} ({MyRule.strRuleId})\r\n"
            );

            // Send GA event.
            ARAP_WebAnalysis.GA_AnalysisEvent("click", "Filter", MyRule.strRuleFullName);


            // Mutex rule handling.
            for (int i = 0; i < ARAP_FontFilter.dpBasicFilterList.Count; i++)
            {
                // Only filters that hold the clicked rule are touched, so rules checked in other
                // filters stay checked and selections combine across filters.
                if (ARAP_FontFilter.dpBasicFilterList[i].dpRuleList.Contains(MyRule))
                {
                    for (int j = 0; j < ARAP_FontFilter.dpBasicFilterList[i].dpRuleList.Count; j++)
                    {
                        // The clicked rule is skipped and keeps its own state, so afterwards at
                        // most one rule in this filter is checked.
                        if (ARAP_FontFilter.dpBasicFilterList[i].dpRuleList[j] != MyRule)
                        {
                            ARAP_FontFilter.dpBasicFilterList[i].dpRuleList[j].booIsChecked = false;
                        }
                    }
                }
            }

            // Update the selected rule states.
            for (int i = 0; i < ARAP_FontFilter.dpBasicFilterList.Count; i++)
            {
                // List i mirrors filter i, so strListListSelectedFilterBasic needs at least as
                // many entries as dpBasicFilterList.
                ARAP_GroupList.strListListSelectedFilterBasic[i].Clear(); // Reset.

                for (int j = 0; j < ARAP_FontFilter.dpBasicFilterList[i].dpRuleList.Count; j++)
                {
                    if (ARAP_FontFilter.dpBasicFilterList[i].dpRuleList[j].booIsChecked)
                    {
                        // One rule can stand for several ids; e.g. "3,7,,9" adds "3", "7" and "9",
                        // because empty entries are dropped.
                        string[] Sections = ARAP_FontFilter.dpBasicFilterList[i].dpRuleList[j].strRuleId.Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
                        for (int k = 0; k < Sections.Count(); k++)
                        {
                            ARAP_GroupList.strListListSelectedFilterBasic[i].Add(Sections[k]);
                        }
                    }
                }
            }


            // Reload the displayed list (with filtering).
            ARAP_FontList.FL_SendToDisplay();


            ARAP_Logger.LG_AddEventLog(
                ARAP_Logger.LogLevel.INFOR,
                $"UserEvent: Click shared group: Done\r\n\r\n"
            );
        }
        #endregion
    }
}
