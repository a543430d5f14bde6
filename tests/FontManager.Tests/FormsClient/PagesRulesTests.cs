using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using FontManagerClient;
using FontManagerClient.App_Code.Engine;
using FontManagerClient.App_Code.Lib;
using FontManagerClient.App_Code.Module;
using Xunit;

namespace FontManager.Tests.FormsClient
{
    // The rules beneath the groups, search, news and orders pages of the Windows Forms client, run on its own classes.
    [Collection("FormsClient")]
    public class PagesRulesTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance per fact, so each fact gets its own folder, removed in
        /// Dispose.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "pages-rules-" + Guid.NewGuid().ToString("N"));

        public PagesRulesTests()
        {
            Directory.CreateDirectory(dir);
            AR_Parameter.PM_SetUiLanguageBySystem();
            // Every file the client writes during these facts lands in the temporary folder.
            AR_Path.strLogDirPathN = dir;
            AR_Path.strGroupListFilePath = Path.Combine(dir, "GroupList.txt");
            AR_Path.strGroupFontMapFilePath = Path.Combine(dir, "GroupFont.txt");
            AR_Path.strOrderListFilePath = Path.Combine(dir, "orderlist_enc.txt");
        }

        public void Dispose() { Directory.Delete(dir, true); }

        /// <summary>
        /// Reaches non-public static members too. The inner exception is rethrown so asserts see
        /// the client's own exception, not the reflection wrapper.
        /// </summary>
        static object Call(Type t, string name, params object[] args)
        {
            try { return t.GetMethod(name, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Invoke(null, args); }
            catch (TargetInvocationException e) { throw e.InnerException; }
        }

        // Six fonts as the client keeps them: Sans (Trial, tag Sans-serif), Sans Bold (None, tags Sans-serif and Bold),
        // Serif (Buy, Serif), Serif Bold (None), Mono (Rent, Monospace), Mono Bold (None, hidden); groups 2001 (sans) and
        // 2002 (serif), the custom group 6000 and a user group 6001 holding Mono.
        static void LoadCatalogue()
        {
            // Columns: id, name, auth mode, tag ids, visible ("0" hides the font).
            var fonts = new[]
            {
                new[] { "1001", "DejaVu Sans", "Trial", "1", "1" },
                new[] { "1002", "DejaVu Sans Bold", "None", "1,4", "1" },
                new[] { "1003", "DejaVu Serif", "Buy", "2", "1" },
                new[] { "1004", "DejaVu Serif Bold", "None", "2,4", "1" },
                new[] { "1005", "DejaVu Sans Mono", "Rent", "3", "1" },
                new[] { "1006", "DejaVu Sans Mono Bold", "None", "3,4", "0" },
            };
            AR_FontList.xdFontListDoc.LoadXml("<FontList>" + string.Concat(fonts.Select(f =>
                "<FontInfo fontId=\"" + f[0] + "\" visible=\"" + f[4] + "\"><FontName>" + f[1] + "</FontName><NickName></NickName><AuthMode>" + f[2] +
                "</AuthMode><TagId>" + f[3] + "</TagId><IsLoaded>false</IsLoaded><IsSelected>0</IsSelected></FontInfo>")) + "</FontList>");
            AR_FontList.xnFontListRoot = AR_FontList.xdFontListDoc.ChildNodes[0];
            AR_FontList.xdTagListDoc.LoadXml("<TagList><Tag tagId=\"1\">Sans-serif</Tag><Tag tagId=\"2\">Serif</Tag><Tag tagId=\"3\">Monospace</Tag><Tag tagId=\"4\">Bold</Tag></TagList>");
            // "5" is the custom place; the user groups sit under it as 5,1 and 5,2. That is why
            // strCustomGroupL1Sequence is set to "5" below.
            AR_GroupList.xdGroupListDoc.LoadXml("<GroupList version=\"1\">" +
                Group("1000", "2", "All fonts", "全部字型") + Group("2001", "3", "Sans collection", "無襯線字型") + Group("2002", "4", "Serif collection", "襯線集") +
                Group("6000", "5", "Custom", "自訂") + Group("6001", "5,1", "Mine", "Mine") + Group("6002", "5,2", "Later", "Later") + "</GroupList>");
            // The header row names the font of each column. Server groups carry "1" in the second
            // column and user groups "0".
            AR_GroupList.listlistGroupFontMap = new List<List<string>>
            {
                new List<string> { AR_GroupList.GROUPFONTMAP_PARA_ZEROPOINT0, AR_GroupList.GROUPFONTMAP_PARA_ZEROPOINT1, "1001", "1002", "1003", "1004", "1005", "1006" },
                new List<string> { "1000", "1", "T", "T", "T", "T", "T", "T" },
                new List<string> { "2001", "1", "T", "T", "F", "F", "T", "T" },
                new List<string> { "2002", "1", "F", "F", "T", "T", "F", "F" },
                new List<string> { "6001", "0", "F", "F", "F", "F", "T", "F" },
                new List<string> { "6002", "0", "F", "F", "F", "F", "F", "F" },
            };
            AR_Parameter.strCustomGroupL1Sequence = "5";
        }

        static string Group(string id, string seq, string eng, string cht)
        {
            return "<Group group_id=\"" + id + "\" sequence=\"" + seq + "\" name_eng=\"" + eng + "\" name_cht=\"" + cht + "\" name_chs=\"" + cht +
                "\" name_jpn=\"\" version=\"1\" visible=\"Y\" selectable=\"Y\" />";
        }

        static string[] Search(string keyword, bool fuzzy, bool advanced = false, bool showFull = true)
        {
            AR_Parameter.strSearchKeyword = keyword;
            // The code point is cleared, so only the keyword filters. The filter returns 0 on
            // success.
            AR_Parameter.strSearchCodePoint = string.Empty;
            AR_Search.f_fuzzy = fuzzy;
            AR_UserConfig.booShowFullFonts = showFull;
            Assert.Equal(0, AR_FontList.FL_SetFilteredFontList(advanced ? AR_FontList.FontListFilterOption.ADV_SEARCH : AR_FontList.FontListFilterOption.SEARCH));
            return AR_FontList.ltFilteredFontList.Select(f => f.strFontId).ToArray();
        }

        [Fact]
        public void AR_Search_keyword_matches_names_ignoring_case_fuzzy_adds_tags_then_groups_and_no_match_lists_nothing()
        {
            LoadCatalogue();
            // Names only, either case; the fonts with rights first, the others (visible ones) after them.
            Assert.Equal(new[] { "1003", "1004" }, Search("SERIF", false));
            Assert.Equal(new[] { "1003" }, Search("serif", false, showFull: false));
            // Without fuzzy, tags are not searched.
            Assert.Equal(new string[0], Search("Monospace", false));
            // Fuzzy: a tag's own name finds its fonts, whatever the case typed.
            Assert.Equal(new[] { "1005" }, Search("Monospace", true));
            Assert.Equal(new[] { "1005" }, Search("monospace", true));
            // Fuzzy: a group's name in any language finds its members.
            Assert.Equal(new[] { "1005" }, Search("mine", true));
            // 2002's Chinese name finds its two members.
            Assert.Equal(new[] { "1003", "1004" }, Search("襯線集", true));
            // Ranks: a name match (1) before a tag match (2 : "Sans-serif") before a group match; rights first in each.
            Assert.Equal(new[] { "1003", "1001", "1004", "1002" }, Search("Serif", true));
            Assert.Equal(new string[0], Search("Garamond", true));
            // An empty result still counts one page.
            Assert.Equal(1, AR_Pagination.intTotalPages);
        }

        [Fact]
        public void AR_Search_advanced_options_or_within_a_row_and_across_rows_and_an_empty_row_limits_nothing()
        {
            LoadCatalogue();
            // Each SearchGroup is a row. An option's value lists group ids separated by commas.
            AR_Search.xdSearchLayoutDoc.LoadXml("<SearchUi language=\"en\" version=\"1\">" +
                "<SearchGroup uiName=\"g1\"><Option uiName=\"o1\" tip=\"\" value=\"2001\" selected=\"Y\" /><Option uiName=\"o2\" tip=\"\" value=\"6001,2002\" selected=\"N\" /></SearchGroup>" +
                "<SearchGroup uiName=\"g2\"><Option uiName=\"o3\" tip=\"\" value=\"6001\" selected=\"N\" /></SearchGroup></SearchUi>");
            // One list per row holding the selected ids; a row with nothing selected gives an
            // empty list.
            Assert.Equal(new[] { new[] { "2001" }, new string[0] }, AR_Search.SR_GetSearchRangeFromUi().Select(l => l.ToArray()).ToArray());
            // Row 1 is only 2001: 1001, 1002, 1005 and 1006, with 1006 hidden. Rights first gives
            // 1001 (Trial), 1005 (Rent), then 1002 (None).
            Assert.Equal(new[] { "1001", "1005", "1002" }, Search("", false, advanced: true));

            AR_Search.xdSearchLayoutDoc.SelectSingleNode("//Option[@uiName='o2']").Attributes["selected"].Value = "Y";
            AR_Search.xdSearchLayoutDoc.SelectSingleNode("//Option[@uiName='o3']").Attributes["selected"].Value = "Y";
            // o2's value is split into its two ids.
            Assert.Equal(new[] { new[] { "2001", "6001", "2002" }, new[] { "6001" } }, AR_Search.SR_GetSearchRangeFromUi().Select(l => l.ToArray()).ToArray());
            // (2001 or 6001 or 2002) and 6001, then the keyword on top.
            Assert.Equal(new[] { "1005" }, Search("", false, advanced: true));
            Assert.Equal(new string[0], Search("serif", false, advanced: true));
        }

        [Fact]
        public void AR_Pagination_counts_pages_and_keeps_the_page_window_inside_them()
        {
            // These statics are shared with other facts, so they are restored in finally.
            var saved = Tuple.Create(AR_Pagination.intFontsPerPage, AR_Pagination.intPageNumNegative, AR_Pagination.intPageNumPositive);
            try
            {
                AR_Pagination.intFontsPerPage = 10;
                AR_Pagination.intPageNumNegative = 2;
                AR_Pagination.intPageNumPositive = 2;
                Action<int> fonts = n =>
                {
                    AR_FontList.ltFilteredFontList.Clear();
                    for (int i = 0; i < n; i++) AR_FontList.ltFilteredFontList.Add(new AR_FontList.FilteredFontListItem { strFontId = i.ToString(), intFontIndexInFL = i });
                    AR_Pagination.PG_SetPagination();
                };
                Func<int, int[]> page = p =>
                {
                    AR_Pagination.PG_SetDisplayedPagination(p);
                    return new[] { AR_Pagination.intPageNumMin, AR_Pagination.intPageNumMax, AR_Pagination.intCurrentPageFontIndexMin, AR_Pagination.intCurrentPageFontIndexMax };
                };

                fonts(0);
                Assert.Equal(1, AR_Pagination.intTotalPages);
                // An empty list has one page, and its index range 0..-1 holds nothing.
                Assert.Equal(new[] { 1, 1, 0, -1 }, page(1));
                fonts(10);
                Assert.Equal(1, AR_Pagination.intTotalPages);
                fonts(95);
                // 95 fonts at 10 per page rounds up to 10 pages.
                Assert.Equal(10, AR_Pagination.intTotalPages);
                // The window spans 2+1+2 = 5 pages. It cannot start below 1, so page 1 gets 1..5,
                // and its fonts are 0..9.
                Assert.Equal(new[] { 1, 5, 0, 9 }, page(1));        // window moved right
                // Page 6: 6-2..6+2 = 4..8, and fonts (6-1)*10 = 50 through 59.
                Assert.Equal(new[] { 4, 8, 50, 59 }, page(6));      // centred
                // 8..12 is moved back to 6..10. The last index is 94, not 99.
                Assert.Equal(new[] { 6, 10, 90, 94 }, page(10));    // moved left; last page cut to the list
                fonts(45);
                Assert.Equal(new[] { 1, 5, 20, 29 }, page(3));      // five pages fit the five-page window
                Assert.Equal(new[] { 1, 5, 0, 9 }, page(1));        // all five, from the first page too
                fonts(25);
                // 25 fonts make 3 pages; page 2 holds fonts 10..19.
                Assert.Equal(new[] { 1, 3, 10, 19 }, page(2));
            }
            finally
            {
                AR_Pagination.intFontsPerPage = saved.Item1;
                AR_Pagination.intPageNumNegative = saved.Item2;
                AR_Pagination.intPageNumPositive = saved.Item3;
            }
        }

        static string[] GroupRow(string id)
        {
            return AR_GroupList.listlistGroupFontMap.First(r => r[0] == id).ToArray();
        }

        [Fact]
        public void AR_GroupList_edits_rename_join_leave_and_delete_are_saved_and_read_back()
        {
            LoadCatalogue();
            // A rename writes the same name into all four language attributes.
            AR_AsyncWork.AW_RenameGroup("6001", "Favourites");
            XmlElement renamed = (XmlElement)AR_GroupList.xdGroupListDoc.SelectSingleNode("//Group[@group_id='6001']");
            Assert.Equal(new[] { "Favourites", "Favourites", "Favourites", "Favourites" },
                new[] { "name_eng", "name_cht", "name_chs", "name_jpn" }.Select(a => renamed.GetAttribute(a)).ToArray());

            // The selected fonts join (or leave) the group and lose their selection.
            foreach (string id in new[] { "1001", "1003" })
                AR_FontList.xdFontListDoc.SelectSingleNode("//FontInfo[@fontId='" + id + "']/IsSelected").InnerText = AR_FontList.FONTLIST_DATA_ISSELECTED_SELECTED.ToString();
            // 1001 and 1003 are the first and third font columns.
            AR_AsyncWork.AW_JoinOrLeaveGroup("6002", true);
            Assert.Equal(new[] { "6002", "0", "T", "F", "T", "F", "F", "F" }, GroupRow("6002"));
            Assert.All(AR_FontList.xdFontListDoc.SelectNodes("//IsSelected").Cast<XmlNode>(), n => Assert.Equal("0", n.InnerText));
            AR_FontList.xdFontListDoc.SelectSingleNode("//FontInfo[@fontId='1005']/IsSelected").InnerText = "1";
            AR_AsyncWork.AW_JoinOrLeaveGroup("6001", false);
            Assert.Equal(new[] { "6001", "0", "F", "F", "F", "F", "F", "F" }, GroupRow("6001"));

            // Deleting 6001 (5,1) moves the later custom group up to 5,1 and drops its map row; both files are written.
            Assert.Equal(0, AR_AsyncWork.AW_DeleteGroup("6001"));
            Assert.Null(AR_GroupList.xdGroupListDoc.SelectSingleNode("//Group[@group_id='6001']"));
            Assert.Equal("5,1", ((XmlElement)AR_GroupList.xdGroupListDoc.SelectSingleNode("//Group[@group_id='6002']")).GetAttribute("sequence"));
            Assert.Equal("4", ((XmlElement)AR_GroupList.xdGroupListDoc.SelectSingleNode("//Group[@group_id='2002']")).GetAttribute("sequence"));
            Assert.DoesNotContain(AR_GroupList.listlistGroupFontMap, r => r[0] == "6001");

            // What the next start reads back.
            AR_GroupList.xdGroupListDoc = new XmlDocument();
            AR_GroupList.listlistGroupFontMap = new List<List<string>>();
            Assert.Equal(0, AR_GroupList.GL_GetGroupListFromFile());
            Assert.Equal(0, AR_GroupList.GL_GetGroupFontMapFromFile());
            Assert.Equal(new[] { "1000", "2001", "2002", "6000", "6002" },
                AR_GroupList.xdGroupListDoc.SelectNodes("//Group").Cast<XmlElement>().Select(e => e.GetAttribute("group_id")).ToArray());
            Assert.Equal(new[] { "6002", "0", "T", "F", "T", "F", "F", "F" }, GroupRow("6002"));
            // The version is taken from the file's version attribute.
            Assert.Equal(1, AR_UserInfo.intGroupListVersion);
        }

        [Fact]
        public void AR_GroupList_merge_of_a_new_server_list_keeps_the_user_groups_under_the_new_custom_place()
        {
            LoadCatalogue();
            // The new server list drops 2001 and 2002 and moves the custom place to 7. User groups
            // follow it as 7,1 and 7,2 and keep their order.
            AR_Parameter.intNewGroupListVersion = 2;
            AR_GroupList.xdGroupListDocNew.LoadXml("<GroupList version=\"2\">" + Group("1000", "2", "All fonts", "全部字型") + Group("2003", "3", "New", "New") +
                Group("6000", "7", "Custom", "自訂") + "</GroupList>");
            Assert.Equal(0, AR_GroupList.GL_MergeGroupList());
            var groups = AR_GroupList.xdGroupListDoc.SelectNodes("//Group").Cast<XmlElement>().Select(e => e.GetAttribute("group_id") + "@" + e.GetAttribute("sequence") + ":" + e.GetAttribute("name_eng")).ToArray();
            Assert.Equal(new[] { "1000@2:All fonts", "2003@3:New", "6000@7:Custom", "6001@7,1:Mine", "6002@7,2:Later" }, groups);
            Assert.Equal(2, AR_UserInfo.intGroupListVersion);
        }

        static string RawOrder(string activated, string can, string no, string str, DateTime start, DateTime end, params string[] fonts)
        {
            // A server order as JSON. With no fonts, font_id_list is an empty array.
            return "{\"is_activated\":\"" + activated + "\",\"can_be_activated\":\"" + can + "\",\"name\":\"Order " + no + "\",\"order_no\":\"" + no +
                "\",\"activation_str\":\"" + str + "\",\"start_date\":\"" + start.ToString("yyyy-MM-dd HH:mm:ss") + "\",\"end_date\":\"" + end.ToString("yyyy-MM-dd HH:mm:ss") +
                "\",\"auth_month\":\"1\",\"auth_device_num\":\"2\",\"unused_device_num\":\"1\",\"auth_mode\":\"Rent\",\"font_id_list\":[" +
                string.Join(",", fonts.Select(f => "{\"font_id\":\"" + f + "\"}")) + "]}";
        }

        [Fact]
        public void AR_OrderList_keeps_each_orders_activation_state_from_the_server_through_its_encrypted_file()
        {
            DateTime now = DateTime.Now;
            XmlDocument raw = AR_Json.JS_JsonStrToXmlTree("{\"order_list\":[" +
                RawOrder("Y", "N", "A-1", "AS1", now.AddDays(-1), now.AddDays(30), "1001", "1002") + "," +
                RawOrder("N", "Y", "A-2", "AS2,AS0", now.AddDays(-1), now.AddDays(30), "1003") + "," +
                RawOrder("N", "N", "A-3", "AS3", now.AddDays(-40), now.AddDays(-1)) + "]}");
            // Private static converter from the server's order_list node to the client's order
            // list XML.
            string xml = (string)Call(typeof(AR_WebApiConnector), "WA1_ArrangeOrderList", raw.ChildNodes[0].SelectSingleNode("order_list"));
            AR_OrderList.xdOrderListDoc.LoadXml(xml);

            // The device key encrypts the order file. Reading it back needs the same key.
            AR_UserInfo.strDeviceKey = "k3y!dev1";
            Assert.Equal(0, AR_OrderList.OL_SaveOrderListToFile());
            // The file does not hold order numbers in plain text.
            Assert.DoesNotContain("A-2", File.ReadAllText(AR_Path.strOrderListFilePath));
            AR_OrderList.xdOrderListDoc = new XmlDocument();
            Assert.Equal(0, AR_OrderList.OL_GetOrderListFromFile());

            var orders = AR_OrderList.xdOrderListDoc.ChildNodes[0].ChildNodes.Cast<XmlElement>().Select(e =>
                e.SelectSingleNode(AR_OrderList.ORDERLIST_NODE_ORDERNO).InnerText + ":" + e.GetAttribute(AR_OrderList.ORDERLIST_ATTR_ISACTIVATED) + e.GetAttribute(AR_OrderList.ORDERLIST_ATTR_CANBEACTIVATED) +
                ":" + e.SelectSingleNode(AR_OrderList.ORDERLIST_NODE_ACTIVATIONSTR).InnerText + ":" + e.SelectSingleNode(AR_OrderList.ORDERLIST_NODE_FONTIDLIST).ChildNodes.Count).ToArray();
            // Activation flags and the full activation string are kept as sent. The ended order
            // with no fonts is kept too.
            Assert.Equal(new[] { "A-1:YN:AS1:2", "A-2:NY:AS2,AS0:1", "A-3:NN:AS3:0" }, orders);

            // Read with another device's key, its first block is no longer the list.
            AR_UserInfo.strDeviceKey = "other!k1";
            // Another key reads back something that is not the list, and the read returns -2.
            Assert.Equal(-2, AR_OrderList.OL_GetOrderListFromFile());
        }

        [Fact]
        public void AR_NewsList_notices_orders_ending_within_the_notify_days_once_per_language_and_keeps_their_read_state()
        {
            var saved = Tuple.Create(AR_UserConfig.booExpirationNotify, AR_UserConfig.intExpirationNotifyDays);
            try
            {
                DateTime now = DateTime.Now;
                Func<DateTime, string> d = t => t.ToString("yyyy-MM-dd HH:mm:ss");
                Func<string, DateTime, string> order = (str, end) => "<ItemGroup isActivated=\"Y\" canBeActivated=\"N\"><Name>Order " + str + "</Name><OrderNo>" + str +
                    "</OrderNo><ActivationStr>" + str + "</ActivationStr><StartDate>" + d(now.AddDays(-30)) + "</StartDate><EndDate>" + d(end) + "</EndDate><FontIdList /></ItemGroup>";
                // Notify window of 7 days: B2,A9 ends in 3 (noticed), C1 in 8 (too far), D1 has
                // already ended.
                AR_OrderList.xdOrderListDoc.LoadXml("<OrderList>" + order("B2,A9", now.AddDays(3)) + order("C1", now.AddDays(8)) + order("D1", now.AddDays(-1)) + "</OrderList>");
                AR_UserConfig.intExpirationNotifyDays = 7;
                Func<string> fresh = () => "<NewsList><News newsId=\"n1\" language=\"en\" level=\"1\"><StartDate /><EndDate /><NewsDate>" + now.AddDays(-20).ToString("yyyy-MM-dd") +
                    "</NewsDate><Title>Hello</Title><Content /><HyperlinkList /></News></NewsList>";
                Action fetch = () =>
                {
                    AR_NewsList.xdNewsListDocNew.LoadXml(fresh());
                    // A fetch marks fresh news unread, and this does the same.
                    foreach (XmlElement n in AR_NewsList.xdNewsListDocNew.ChildNodes[0].ChildNodes) n.SetAttribute(AR_NewsList.NEWSLIST_ATTR_NEWS_UNREAD, "1");
                };

                AR_NewsList.xdNewsListDoc = new XmlDocument();
                AR_UserConfig.booExpirationNotify = false;
                fetch();
                AR_NewsList.NL_MergeNewsList();
                Assert.Equal(new[] { "n1" }, Ids());

                AR_UserConfig.booExpirationNotify = true;
                fetch();
                AR_NewsList.NL_MergeNewsList();
                // Only the order ending in 3 days; its smallest activation string names it; newest first.
                Assert.Equal(new[] { "CLIA9_en", "CLIA9_zh-TW", "CLIA9_zh-CN", "n1" }.OrderBy(x => x), Ids().OrderBy(x => x));
                // The notice dates 3-7 = -4 days are newer than n1's -20, so n1 comes last.
                Assert.Equal("n1", Ids().Last());
                XmlElement en = (XmlElement)AR_NewsList.xdNewsListDoc.SelectSingleNode("//News[@newsId='CLIA9_en']");
                Assert.Equal("Reminder about a subscription: Order B2,A9", en.SelectSingleNode("Title").InnerText);
                Assert.Equal(now.AddDays(3 - 7).ToString("yyyy-MM-dd"), en.SelectSingleNode("NewsDate").InnerText);
                // Three notices plus n1 are unread.
                Assert.Equal("4", AR_NewsList.xdNewsListDoc.ChildNodes[0].Attributes[AR_NewsList.NEWSLIST_ATTR_UNREAD].Value);

                // Read once, the notice stays read when the lists are fetched and merged again.
                en.SetAttribute(AR_NewsList.NEWSLIST_ATTR_NEWS_UNREAD, "0");
                fetch();
                AR_NewsList.NL_MergeNewsList();
                Assert.Equal("0", ((XmlElement)AR_NewsList.xdNewsListDoc.SelectSingleNode("//News[@newsId='CLIA9_en']")).GetAttribute("unread"));
                // After reading one notice, 3 stay unread and the merge keeps the read state.
                Assert.Equal("3", AR_NewsList.xdNewsListDoc.ChildNodes[0].Attributes[AR_NewsList.NEWSLIST_ATTR_UNREAD].Value);
            }
            finally
            {
                AR_UserConfig.booExpirationNotify = saved.Item1;
                AR_UserConfig.intExpirationNotifyDays = saved.Item2;
            }
        }

        static string[] Ids()
        {
            return AR_NewsList.xdNewsListDoc.ChildNodes[0].ChildNodes.Cast<XmlElement>().Select(e => e.GetAttribute(AR_NewsList.NEWSLIST_ATTR_NEWS_NEWSID)).ToArray();
        }
    }
}
