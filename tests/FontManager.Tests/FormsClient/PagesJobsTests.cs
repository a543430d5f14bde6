using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using FontManagerClient;
using FontManagerClient.App_Code.Engine;
using FontManagerClient.App_Code.Module;
using FontManagerClient.App_Code.UI;
using Xunit;

namespace FontManager.Tests.FormsClient
{
    // Groups, search, news, orders and about, each from the program's start against the stub server as a new user.
    [Collection("FormsClient")]
    [TestCaseOrderer("FontManager.Tests.FormsClient.FontsByNameOrderer", "FontManager.Tests")]
    public class PagesJobsTests : IClassFixture<PagesSession>
    {
        /// <summary>
        /// One session is shared by every fact of this class, and the orderer runs them in a fixed
        /// order. What one job leaves behind (groups, toggled settings, activated orders) is what
        /// the next one starts from.
        /// </summary>
        readonly PagesSession s;
        public PagesJobsTests(PagesSession session) { s = session; }

        /// <summary>
        /// Expected texts come from the client's own resources, so the asserts follow the UI
        /// language instead of fixed English.
        /// </summary>
        static string Str(string name, params string[] args) { return AR_Parameter.PM_GetStringFromResource(name, args); }

        /// <summary>
        /// Read on the UI thread, because the filtered list is rebuilt by the form.
        /// </summary>
        string[] Listed() { return s.Ui(() => AR_FontList.ltFilteredFontList.Select(f => f.strFontId).ToArray()); }

        Panel Panel(string name) { return (Panel)s.Find(name); }

        // The font's item on page F.
        Panel Item(string fontId)
        {
            return s.Ui(() =>
            {
                // Item panels are numbered from the top of the current page, not the whole list.
                // With 20 fonts per page on page 2, list index 23 gives panel 3. A font that is
                // not listed or not on this page finds no panel, and [0] throws.
                int pos = AR_FontList.ltFilteredFontList.FindIndex(f => f.strFontId == fontId) - (AR_Pagination.intCurrentPage - 1) * AR_Pagination.intFontsPerPage;
                return (Panel)s.Form.Controls.Find(Form_Main_PageF_Layout.strName_PageF_Content_Item_Panel + pos, true)[0];
            });
        }

        /// <summary>
        /// Texts of the content panel's grandchildren. This is where the empty-list messages
        /// appear.
        /// </summary>
        string PageFText() { return s.Ui(() => string.Join("|", s.Field<Panel>("PageF_Content_Panel").Controls.Cast<Control>().SelectMany(c => c.Controls.Cast<Control>()).Select(c => c.Text))); }

        /// <summary>
        /// Map row: [0] group id, [1] a flag column, then one T/F per font in the column order of
        /// the map's header row. Skip(2) leaves just the membership flags.
        /// </summary>
        static string[] GroupRow(string id) { return AR_GroupList.listlistGroupFontMap.First(r => r[0] == id).ToArray(); }

        [Fact]
        public void Job1_Groups_select_add_rename_join_leave_delete_and_the_edits_come_back_on_the_next_start()
        {
            // Select a group on the side panel: its usable fonts (page F lists trial and bought fonts).
            s.Call("UI_Side_Content1_Item_SelectGroup", Panel(AR_Parameter.strName_Side_Content1_Item_Panel + "2002"));
            Assert.Equal(new[] { "1003" }, Listed());
            Assert.Equal("Serif collection", s.Field<Label>("PageF_Header_PathLabel").Text);
            s.Call("UI_Side_Content1_Item_SelectGroup", Panel(AR_Parameter.strName_Side_Content1_Item_Panel + "1000"));
            Assert.Equal(new[] { "1001", "1003", "1005" }, Listed());

            // Choose the grouping method (the custom groups): its box opens, no group chosen yet.
            string custom = AR_Parameter.strCustomGroupL1Sequence;
            s.Call("UI_Side_ContentD_Item_SelectClassifiedMethod", Panel(AR_Parameter.strName_Side_ContentD_Item_Panel + custom));
            Assert.True(s.Ui(() => s.Find(AR_Parameter.strName_Side_Content2_ClassifyBox_Panel + custom).Visible));
            // With no custom group chosen, page F shows the fourth empty-list message.
            Assert.Contains(Str("strFliEmpty4"), PageFText());

            // Add a group on the side panel, then rename it.
            s.Call("UI_Side_Content1_AddGroupButtonPanel_Click");
            s.Call("UI_Side_Content2_ClassifyBox_EditingItem_EditFinish", "Headings");
            // The user starts with no groups of their own, so the first added group takes the id
            // one past the custom group's id, and the second (gid2) takes two past it.
            string gid = (AR_Parameter.intCustomGroupId + 1).ToString();
            Panel side = Panel(AR_Parameter.strName_Side_Content2_ClassifyBox_Item_Panel + gid);
            Assert.NotNull(side);
            // The group file is read straight after the call, so adding a group saves it without
            // waiting for the worker.
            Assert.Contains("\"Headings\"", File.ReadAllText(AR_Path.strGroupListFilePath));
            s.Call("UI_Side_Content2_ClassifyBox_Item_OpenMenu", side, 0, 0);
            Assert.True(s.Field<Panel>("Side_Menu_Panel").Visible);
            // The rename menu item takes the item's index among its siblings, computed on the UI
            // thread.
            s.Call("UI_Side_Menu_RenameGroupItem_MouseUp", s.Ui(() => side.Parent.Controls.IndexOf(side)));
            s.Call("UI_Side_Content2_ClassifyBox_EditingItem_EditFinish", "Titles");
            // The same panel object is relabelled, so the earlier reference still finds the new
            // name.
            Assert.Equal("Titles", s.Ui(() => side.Controls[AR_Parameter.strName_Side_Content2_ClassifyBox_Item_NameLabel + gid].Text));
            Assert.Contains("\"Titles\"", File.ReadAllText(AR_Path.strGroupListFilePath));

            // Join: two fonts of all fonts into it through page F's group strip.
            s.Call("UI_Side_Content1_Item_SelectGroup", Panel(AR_Parameter.strName_Side_Content1_Item_Panel + "1000"));
            s.Call("UI_PageF_Content_SelectItem", Item("1001"));
            s.Call("UI_PageF_Content_SelectItem", Item("1005"));
            s.Call("UI_PageF_Footer_JoinGroupButton_Click");
            Assert.True(s.Field<Panel>("PageF_ContentD_Panel").Visible);
            s.Call("UI_PageF_ContentD1_Item_JoinGroup", Panel(Form_Main_PageF_Layout.strName_PageF_ContentD1_Item_Panel + gid));
            // Flags in font column order: only the first font (1001) and the fifth (1005) are in
            // the new group.
            Assert.Equal(new[] { "T", "F", "F", "F", "T", "F" }, s.Ui(() => GroupRow(gid).Skip(2).ToArray()));

            // The group lists them; leave one.
            s.Call("UI_Side_Content2_ClassifyBox_Item_SelectGroup", side);
            Assert.Equal(new[] { "1001", "1005" }, Listed());
            s.Call("UI_PageF_Content_SelectItem", Item("1005"));
            s.Call("UI_PageF_Footer_LeaveGroupButton_Click");
            Assert.Equal(new[] { "1001" }, Listed());

            // Page F's strip adds a group holding the selected font; the side menu deletes it after asking.
            s.Call("UI_PageF_Content_SelectItem", Item("1001"));
            // The strip makes the new group from the fonts selected just before, here only 1001.
            s.Call("UI_PageF_ContentD2_EditGroup_EditFinish", "Scratch");
            string gid2 = (AR_Parameter.intCustomGroupId + 2).ToString();
            // Column [2] is the first font, 1001.
            Assert.Equal("T", s.Ui(() => GroupRow(gid2)[2]));
            Panel side2 = Panel(AR_Parameter.strName_Side_Content2_ClassifyBox_Item_Panel + gid2);
            s.Call("UI_Side_Content2_ClassifyBox_Item_OpenMenu", side2, 0, 0);
            s.Ui(() => typeof(Form_Main).GetMethod("UI_Side_Menu_DeleteGroupItem_MouseUp", FontsClient.ALL).Invoke(s.Form, null));
            Assert.Equal(Str("strMsgGeneral_ConfirmDeleteGroup", "Scratch"), s.ClickOk());
            // The delete runs on the worker. Only after it are the panel, the file entry and the
            // map row gone.
            s.WaitWorker();
            Assert.Null(s.Find(AR_Parameter.strName_Side_Content2_ClassifyBox_Item_Panel + gid2));
            Assert.DoesNotContain("\"Scratch\"", File.ReadAllText(AR_Path.strGroupListFilePath));
            Assert.DoesNotContain(AR_GroupList.listlistGroupFontMap, r => r[0] == gid2);

            // The next start reads them back from GroupList.txt and GroupFont.txt.
            s.Close();
            // The statics survive the close in this process. They are emptied so that what follows
            // can only come from GroupList.txt and GroupFont.txt.
            AR_GroupList.xdGroupListDoc = new XmlDocument();
            AR_GroupList.listlistGroupFontMap.Clear();
            s.Open();
            // The second start may stop on an update box. Either that box or a finished launcher
            // with no box ends the wait.
            FontsClient.Wait(() => (s.Box() != null && AR_MessageBox.enumMode == AR_MessageBox.MsgBoxMode.MODE_UPDATE) || (s.Launcher() == Form_Launcher.launchResult.FINISHED && s.Box() == null), 120, "the second start");
            if (s.Box() != null) s.Click("MsgBox_CancelButton_Click");
            FontsClient.Wait(() => s.Launcher() == Form_Launcher.launchResult.FINISHED && s.Box() == null, 120, "the launcher to finish");
            s.WaitWorker();
            Assert.Equal("Titles", s.Ui(() => s.Find(AR_Parameter.strName_Side_Content2_ClassifyBox_Item_Panel + gid).Controls[AR_Parameter.strName_Side_Content2_ClassifyBox_Item_NameLabel + gid].Text));
            // The 1005 flag is now F: leaving the group was saved too, not only joining it.
            Assert.Equal(new[] { "T", "F", "F", "F", "F", "F" }, s.Ui(() => GroupRow(gid).Skip(2).ToArray()));
            Assert.Null(s.Find(AR_Parameter.strName_Side_Content2_ClassifyBox_Item_Panel + gid2));
        }

        void Search()
        {
            // The search button handler is called with a null sender, and the search runs on the
            // worker, so wait for it.
            s.Ui(() => typeof(Form_Main).GetMethod("EV_PageSS_SearchButton_Click", FontsClient.ALL).Invoke(s.Form, new object[] { null, EventArgs.Empty }));
            s.WaitWorker();
        }

        void AdvancedSearch(string keyword, string character)
        {
            s.Ui(() =>
            {
                // Controls are set on the UI thread and found by their layout names anywhere in
                // the form.
                s.Form.Controls.Find(Form_Main_PageS_Layout.strName_PageS_Content2_Keyword_Input_TextBox, true)[0].Text = keyword;
                s.Form.Controls.Find(Form_Main_PageS_Layout.strName_PageS_Content2_CharCode_InputArea_TextBox, true)[0].Text = character;
            });
            s.Call("EV_PageS_Content5_GoButtonPanel_MouseUp", null, null);
        }

        [Fact]
        public void Job2_Search_simple_box_advanced_page_and_code_point_list_the_matching_fonts_or_say_none_match()
        {
            // Ctrl+F opens the simple box.
            s.Call("Form_Main_KeyDown", s.Form, new KeyEventArgs(Keys.Control | Keys.F));
            Assert.True(s.Field<Panel>("PageSS_Panel").Visible);
            // Uppercase keyword: the name match ignores case.
            s.Ui(() => s.Field<TextBox>("PageSS_KeyWordTextBox").Text = "SERIF");
            Search();
            Assert.Equal(new[] { "1003" }, Listed());
            Assert.Equal(Str("PageF_Header_PathLabel_Search", "SERIF"), s.Field<Label>("PageF_Header_PathLabel").Text);

            // Fuzzy: the tag "Monospace" finds the mono font.
            s.Call("Form_Main_KeyDown", s.Form, new KeyEventArgs(Keys.Control | Keys.F));
            s.Ui(() => { s.Field<CheckBox>("PageSS_FuzzySearchCheckBox").Checked = true; s.Field<TextBox>("PageSS_KeyWordTextBox").Text = "monospace"; });
            Search();
            Assert.Equal(new[] { "1005" }, Listed());
            // Fuzzy is switched off again, so the following searches match names only.
            s.Ui(() => { s.Field<CheckBox>("PageSS_FuzzySearchCheckBox").Checked = false; s.Field<TextBox>("PageSS_KeyWordTextBox").Text = "Garamond"; });
            Search();
            Assert.Empty(Listed());
            // A search with no match shows the second empty-list message, not the one for an
            // unchosen group.
            Assert.Contains(Str("strFliEmpty2"), PageFText());

            // A second Ctrl+F opens the advanced page S; "─" (U+2500) is in the mono fonts only, "→" (U+2192) in the sans ones.
            s.Call("Form_Main_KeyDown", s.Form, new KeyEventArgs(Keys.Control | Keys.F));
            s.Call("Form_Main_KeyDown", s.Form, new KeyEventArgs(Keys.Control | Keys.F));
            Assert.True(s.Field<Panel>("PageS_Panel").Visible);
            // "dejavu" matches every name, so only the character narrows the list.
            AdvancedSearch("dejavu", "─");
            s.WaitWorker();
            // The character is kept as its hex code point without prefix: "─" gives "2500".
            Assert.Equal("2500", AR_Parameter.strSearchCodePoint);
            Assert.Equal(new[] { "1005" }, Listed());
            AdvancedSearch("dejavu", "→");
            s.WaitWorker();
            Assert.Equal(new[] { "1001" }, Listed());
            // An option of the page narrows further: Serif (the server's group 1009, not in the side bar) lists the serif
            // font; with "→" (sans fonts only) nothing is left.
            Assert.Null(s.Find(AR_Parameter.strName_Side_Content1_Item_Panel + "1009"));
            Panel option = s.Ui(() => s.Field<Panel>("PageS_Content_Panel").Controls.Find(Form_Main_PageS_Layout.strName_PageS_Content4_Line1_SerifButton_Panel, true).Cast<Panel>().First());
            s.Call("EV_PageS_Content4_OptionButtonPanel_MouseUp", option, null);
            // The click flips the option's selected attribute in the search layout. The second
            // click below flips it back, so later searches are not narrowed.
            Assert.Equal("Y", AR_Search.xdSearchLayoutDoc.SelectSingleNode("//Option").Attributes[AR_Search.SEARCHLAYOUT_ATTR_OPTION_SELECTED].Value);
            // Empty keyword and character: only the option limits the list.
            AdvancedSearch("", "");
            s.WaitWorker();
            Assert.Equal(new[] { "1003" }, Listed());
            AdvancedSearch("", "→");
            s.WaitWorker();
            Assert.Empty(Listed());
            s.Call("EV_PageS_Content4_OptionButtonPanel_MouseUp", option, null);
            // No font has "一" (U+4E00): the server answers none, the client says the search failed and keeps the list.
            AdvancedSearch("", "一");
            Assert.Equal(Str("strMsgSearch_Error"), s.ClickOk());
            s.WaitWorker();
        }

        [Fact]
        public void Job3_News_list_detail_link_unread_badge_and_the_notice_of_an_order_near_expiry()
        {
            // News arrives unread for a new user, so the badge shows from the first start.
            Assert.True(s.Field<Panel>("Header_TopBar_PageNButtonPanel_UnreadPanel").Visible);
            s.Call("Form_Main_KeyDown", s.Form, new KeyEventArgs(Keys.Control | Keys.D1));
            Assert.True(s.Field<Panel>("PageN_Panel").Visible);
            // Each panel's name ends with its news item's index in the document, not its place on
            // the page. That index maps the panel back to a news id.
            Func<string[]> shown = () => s.Ui(() => s.Field<Panel>("PageN_Content_Panel").Controls.Cast<Control>()
                .Select(p => AR_NewsList.xdNewsListDoc.ChildNodes[0].ChildNodes[int.Parse(p.Name.Substring(Form_Main_PageN_Layout.strName_PageN_Content_Item_Panel.Length))].Attributes[AR_NewsList.NEWSLIST_ATTR_NEWS_NEWSID].Value).ToArray());
            string[] ids = shown();
            Assert.NotEmpty(ids);
            // Only news in the UI language (English) is drawn.
            Assert.All(ids, id => Assert.Equal("en", ((XmlElement)AR_NewsList.xdNewsListDoc.SelectSingleNode("//News[@newsId='" + id + "']")).GetAttribute("language")));
            Assert.DoesNotContain(ids, id => id.StartsWith(AR_NewsList.NEWSLIST_DATA_NEWS_REMINDER_NEWSID_PREFIX));

            // With the notice of expiring orders turned on (settings page), a refresh adds one for the order that ends in 3 days.
            s.Call("EV_PageC_Content_ExpirationNotify_ValueButton_Click", null, EventArgs.Empty);
            Assert.True(AR_UserConfig.booExpirationNotify);
            s.Call("Form_Main_KeyDown", s.Form, new KeyEventArgs(Keys.Control | Keys.D1));
            // The refresh fetches the news and merges it, and the merge is what creates the
            // reminder.
            s.Call("UI_Refresh");
            Assert.StartsWith(Str("strMsgRefresh_Ok"), s.ClickOk(120));
            s.WaitWorker();
            ids = shown();
            // A reminder is made per language, but only the English one is drawn, so exactly one
            // shows.
            string notice = ids.Single(id => id.StartsWith(AR_NewsList.NEWSLIST_DATA_NEWS_REMINDER_NEWSID_PREFIX));
            Assert.Equal(NEWS_TITLE_PREFIX + AR_OrderList.xdOrderListDoc.SelectSingleNode("//ItemGroup[OrderNo='ORD-2026-0001']/Name").InnerText, AR_NewsList.xdNewsListDoc.SelectSingleNode("//News[@newsId='" + notice + "']/Title").InnerText);

            // Open it: the detail page shows it with its link, it is read and kept read.
            int index = AR_NewsList.xdNewsListDoc.ChildNodes[0].ChildNodes.Cast<XmlNode>().ToList().FindIndex(x => x.Attributes[AR_NewsList.NEWSLIST_ATTR_NEWS_NEWSID].Value == notice);
            s.Call("UI_PageN_Content_Item_MouseUp", Panel(Form_Main_PageN_Layout.strName_PageN_Content_Item_Panel + index));
            Assert.True(s.Field<Panel>("PageND_Panel").Visible);
            LinkLabel text = (LinkLabel)s.Find(Form_Main_PageND_Layout.strName_PageND_Content_MessageLinkLabel);
            LinkLabel.Link link = s.Ui(() => text.Links[0]);
            Assert.Equal(AR_NewsList.NEWSLIST_DATA_NEWS_REMINDER_LINKADDR[0], link.LinkData);
            Assert.Equal(AR_NewsList.NEWSLIST_DATA_NEWS_REMINDER_LINKTEXT[0], s.Ui(() => text.Text.Substring(link.Start, link.Length)));
            // Opening marks the notice read both in memory and in the news file.
            Assert.Equal("0", AR_NewsList.xdNewsListDoc.SelectSingleNode("//News[@newsId='" + notice + "']").Attributes[AR_NewsList.NEWSLIST_ATTR_NEWS_UNREAD].Value);
            Assert.Contains("newsId=\"" + notice + "\" language=\"en\" level=\"1\" unread=\"0\"", File.ReadAllText(AR_Path.strNewsListFilePath));
            s.Call("UI_PageND_Close");
            Assert.False(s.Field<Panel>("PageND_Panel").Visible);

            // Every news read: no badge.
            foreach (string id in shown().Where(id => AR_NewsList.xdNewsListDoc.SelectSingleNode("//News[@newsId='" + id + "']").Attributes["unread"].Value == "1").ToArray())
            {
                int i = AR_NewsList.xdNewsListDoc.ChildNodes[0].ChildNodes.Cast<XmlNode>().ToList().FindIndex(x => x.Attributes[AR_NewsList.NEWSLIST_ATTR_NEWS_NEWSID].Value == id);
                s.Call("UI_PageN_Content_Item_MouseUp", Panel(Form_Main_PageN_Layout.strName_PageN_Content_Item_Panel + i));
                // Escape closes the detail page before the next item is opened.
                s.Call("Form_Main_KeyDown", s.Form, new KeyEventArgs(Keys.Escape));
            }
            Assert.False(s.Field<Panel>("Header_TopBar_PageNButtonPanel_UnreadPanel").Visible);
            s.Call("EV_PageC_Content_ExpirationNotify_ValueButton_Click", null, EventArgs.Empty);
        }

        /// <summary>
        /// Must equal the client's English reminder title prefix.
        /// </summary>
        const string NEWS_TITLE_PREFIX = "Reminder about a subscription: ";

        /// <summary>
        /// Returns null when the order has no panel (not listed). Buttons are bracketed so they can
        /// be told apart from label texts.
        /// </summary>
        string OrderLine(string orderNo)
        {
            return s.Ui(() =>
            {
                int i = AR_OrderList.xdOrderListDoc.ChildNodes[0].ChildNodes.Cast<XmlNode>().ToList().FindIndex(x => x.SelectSingleNode(AR_OrderList.ORDERLIST_NODE_ORDERNO).InnerText == orderNo);
                Control item = s.Form.Controls.Find(Form_Main_PageO_Layout.strName_PageO_Content_Item_Panel + i, true).FirstOrDefault();
                return item == null ? null : string.Join("|", item.Controls.Cast<Control>().Select(c => (c is Button ? "[" + c.Text + "]" : c.Text)));
            });
        }

        [Fact]
        public void Job4_Orders_list_detail_and_activation_of_a_recorded_order_or_refusal()
        {
            // The test records an order of two unpaid fonts on the server.
            string reply = s.Server.Post("/test/order", "font_ids=1002,1004&name=Bold%20pack&auth_mode=Rent&auth_month=1&device_num=2");
            // The reply is JSON. Split on quotes, the tokens run "order_no", ":", value, so
            // Skip(2) lands on the order number.
            string orderNo = reply.Split('"').SkipWhile(x => x != "order_no").Skip(2).First();

            s.Call("Form_Main_KeyDown", s.Form, new KeyEventArgs(Keys.Control | Keys.D4));
            Assert.True(s.Field<Panel>("PageO_Panel").Visible);
            // The order used up on another device (ending in 3 days) is listed without an activate button; the expired one is not.
            Assert.Equal("Mono bundle, 12 months|" + Str("PageO_Content_Item_SummaryLabel", "2", "0"), OrderLine("ORD-2026-0001"));
            Assert.Null(OrderLine("ORD-2025-0002"));
            // A recorded order is not listed until a refresh.
            Assert.Null(OrderLine(orderNo));

            // Refresh brings the recorded order, with its activate button.
            s.Call("UI_PageO_RefreshButtonPanel_MouseUp");
            Assert.StartsWith(Str("strMsgRefresh_Ok"), s.ClickOk(120));
            s.WaitWorker();
            Assert.Contains("[" + Str("PageO_Content_Item_ActivateButton") + "]", OrderLine(orderNo));

            // Its detail page.
            int index = AR_OrderList.xdOrderListDoc.ChildNodes[0].ChildNodes.Cast<XmlNode>().ToList().FindIndex(x => x.SelectSingleNode(AR_OrderList.ORDERLIST_NODE_ORDERNO).InnerText == orderNo);
            s.Call("UI_PageO_Content_Item_MouseUp", Panel(Form_Main_PageO_Layout.strName_PageO_Content_Item_Panel + index));
            Assert.True(s.Field<Panel>("PageOD_Panel").Visible);
            // Each control of the detail panel plus its direct children.
            string detail = s.Ui(() => string.Join("|", s.Field<Panel>("PageOD_Panel").Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(c.Controls.Cast<Control>())).Select(c => c.Text)));
            Assert.Contains("Bold pack", detail);
            Assert.Contains("DejaVu Sans Bold", detail);
            s.Call("Form_Main_KeyDown", s.Form, new KeyEventArgs(Keys.Escape));
            Assert.False(s.Field<Panel>("PageOD_Panel").Visible);

            // Activate: the order becomes active and its fonts authorised.
            Button activate = (Button)s.Find(Form_Main_PageO_Layout.strName_PageO_Content_Item_Activate_Button + index);
            s.Call("UI_PageO_Content_Item_ActivateButton_MouseUp", activate);
            Assert.Equal(Str("strMsgActivateItemGroup_Ok"), s.ClickOk(120));
            s.WaitWorker();
            XmlNode order = AR_OrderList.xdOrderListDoc.SelectSingleNode("//ItemGroup[OrderNo='" + orderNo + "']");
            Assert.Equal("Y", order.Attributes[AR_OrderList.ORDERLIST_ATTR_ISACTIVATED].Value);
            // The order's auth mode (Rent) is written onto each of its fonts.
            Assert.Equal("Rent", AR_FontList.xdFontListDoc.SelectSingleNode("//FontInfo[@fontId='1002']/AuthMode").InnerText);
            Assert.Equal("Rent", AR_FontList.xdFontListDoc.SelectSingleNode("//FontInfo[@fontId='1004']/AuthMode").InnerText);
            Assert.Contains("\"1002\":\"Rent\"", s.Server.State());
            // After activation the line may be gone. With null, DoesNotContain would throw, hence
            // the empty string.
            Assert.DoesNotContain("[" + Str("PageO_Content_Item_ActivateButton") + "]", OrderLine(orderNo) ?? "");

            // One the server says can't be activated (the order is already used) is refused as the code says.
            s.Ui(() => AR_OrderList.xdOrderListDoc.SelectSingleNode("//ItemGroup[OrderNo='" + orderNo + "']").Attributes[AR_OrderList.ORDERLIST_ATTR_CANBEACTIVATED].Value = "Y");
            s.Ui(() => typeof(Form_Main).GetMethod("UI_PageO_Draw", FontsClient.ALL).Invoke(s.Form, null));
            // The redraw rebuilt the buttons, so the earlier reference is stale.
            activate = (Button)s.Find(Form_Main_PageO_Layout.strName_PageO_Content_Item_Activate_Button + index);
            s.Call("UI_PageO_Content_Item_ActivateButton_MouseUp", activate);
            Assert.Equal(Str("strMsgActivateItemGroup_ErrRejected"), s.ClickOk(120));
            s.WaitWorker();
        }

        [Fact]
        public void Job5_About_shows_the_contacts()
        {
            s.Call("Form_Main_KeyDown", s.Form, new KeyEventArgs(Keys.Control | Keys.D2));
            Assert.True(s.Field<Panel>("PageA_Panel").Visible);
            string contacts = s.Ui(() => string.Join("|", s.Field<Panel>("PageA_Content3_Panel").Controls.Cast<Control>().Select(c => c.Text)));
            // Labels and values alternate in the contacts panel, in this order.
            Assert.Equal("E-mail|support@fonts.example|Telephone|+1 555 0100|Office hours|Mon-Fri 9:00-18:00", contacts);
        }
    }
}
