using System;
using System.Drawing;
using System.Windows.Forms;
using FontManagerClient.App_Code.Engine;
using FontManagerClient.App_Code.Module;

namespace FontManagerClient.App_Code.UI
{
    public partial class Form_Main : Form, IMessageFilter
    {
        /// <summary>
        /// 繪製最新消息清單：只列出目前介面語系、且現在位於起訖日期之間的消息(與 UI_PageO_Draw 相同的日期規則)，
        /// 並依未讀數量顯示上方列的未讀標記。控制項名稱以 XML 中的索引結尾，點選時據此開啟 PageND。
        /// </summary>
        private void UI_PageN_Draw()
        {
            // Every call starts from an empty list and rebuilds all items from the XML, so the
            // click handler can redraw after marking a news read.
            PageN_Content_Panel.Controls.Clear();
            int intDisplayedNewsNum = 0;
            int intUnreadNewsNum = 0;
            // An empty document draws only the empty-list item. The first child is taken as the
            // root that holds one node per news.
            if (AR_NewsList.xdNewsListDoc.ChildNodes.Count > 0)
            {
                for (int i = 0; i < AR_NewsList.xdNewsListDoc.ChildNodes[0].ChildNodes.Count; i++)
                {
                    System.Xml.XmlNode xnNews = AR_NewsList.xdNewsListDoc.ChildNodes[0].ChildNodes[i];
                    // The language match is exact. News in other languages are neither drawn nor
                    // counted as unread.
                    if (!AR_UserConfig.strLanguage.Equals(xnNews.Attributes[AR_NewsList.NEWSLIST_ATTR_NEWS_LANGUAGE].Value))
                        continue;

                    DateTime dtStartDate = AR_Math.MA_ConvertStringToDateTime(xnNews.SelectSingleNode(AR_NewsList.NEWSLIST_NODE_NEWS_STARTDATE).InnerText);
                    DateTime dtEndDate = AR_Math.MA_ConvertStringToDateTime(xnNews.SelectSingleNode(AR_NewsList.NEWSLIST_NODE_NEWS_ENDDATE).InnerText);
                    // Both bounds are strict, so a news is hidden at exactly its start or end
                    // time. A start or end equal to AR_Parameter.dtDefault also hides it, even
                    // when now lies in the range.
                    if (DateTime.Now > dtStartDate && !dtStartDate.Equals(AR_Parameter.dtDefault) && DateTime.Now < dtEndDate && !dtEndDate.Equals(AR_Parameter.dtDefault))
                    {
                        // Any value other than the YES constant counts as read.
                        bool f_Unread = AR_NewsList.NEWSLIST_DATA_NEWS_UNREAD_YES.Equals(xnNews.Attributes[AR_NewsList.NEWSLIST_ATTR_NEWS_UNREAD].Value);
                        if (f_Unread)
                            intUnreadNewsNum++;
                        // The XML index i names the controls so that a click finds the node again.
                        // The displayed count gives the row, so skipped news leave no gap.
                        UI1_PageN_Content_Item_Draw(i, intDisplayedNewsNum, f_Unread);
                        intDisplayedNewsNum++;
                    }
                }
            }

            if (intDisplayedNewsNum == 0)
            {
                UI1_PageN_Content_Empty_Draw();
            }
            // The top-bar badge follows only the news drawn above, not the root's unread
            // attribute.
            Header_TopBar_PageNButtonPanel_UnreadPanel.Visible = (intUnreadNewsNum > 0);
            PageN_Content_Panel.Refresh();
        }

        private void UI1_PageN_Content_Item_Draw(int intIndex, int intDisplayedNewsNum, bool f_Unread)
        {
            System.Xml.XmlNode xnNews = AR_NewsList.xdNewsListDoc.ChildNodes[0].ChildNodes[intIndex];

            Panel pnItem = new Panel();
            pnItem.Name = Form_Main_PageN_Layout.strName_PageN_Content_Item_Panel + intIndex.ToString();
            pnItem.Height = Form_Main_PageN_Layout.int_PageN_Content_Item_Height;
            pnItem.Width = this.PageN_Content_Panel.Width - Form_Main_PageN_Layout.int_PageN_Content_Item_Left;
            // Rows are stacked by count. With an item height of 80, the third drawn item sits at
            // Top 160.
            pnItem.Location = new Point(Form_Main_PageN_Layout.int_PageN_Content_Item_Left, Form_Main_PageN_Layout.int_PageN_Content_Item_Height * intDisplayedNewsNum);
            pnItem.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            pnItem.BackColor = AR_Parameter.colorWhite;
            pnItem.Cursor = Cursors.Hand;
            pnItem.MouseEnter += new EventHandler(this.EV_PageN_Content_Item_MouseEnter);
            pnItem.MouseLeave += new EventHandler(this.EV_PageN_Content_Item_MouseLeave);
            pnItem.MouseUp += new MouseEventHandler(this.EV_PageN_Content_Item_MouseUp);

            Label lbDate = new Label();
            lbDate.Name = Form_Main_PageN_Layout.strName_PageN_Content_Item_DateLabel + intIndex.ToString();
            lbDate.Text = xnNews.SelectSingleNode(AR_NewsList.NEWSLIST_NODE_NEWS_NEWSDATE).InnerText;
            lbDate.UseCompatibleTextRendering = true;
            lbDate.Font = AR_Parameter.ftPageN_Content_Item_DateLabel;
            lbDate.ForeColor = AR_Parameter.colorMediumGrey;
            lbDate.AutoSize = true;
            lbDate.Location = new Point(Form_Main_PageN_Layout.int_PageN_Content_Item_DateLabel_Left, Form_Main_PageN_Layout.int_PageN_Content_Item_Padding);
            pnItem.Controls.Add(lbDate);

            Label lbTitle = new Label();
            lbTitle.Name = Form_Main_PageN_Layout.strName_PageN_Content_Item_TitleLabel + intIndex.ToString();
            lbTitle.Text = xnNews.SelectSingleNode(AR_NewsList.NEWSLIST_NODE_NEWS_TITLE).InnerText;
            lbTitle.UseCompatibleTextRendering = true;
            lbTitle.Font = AR_Parameter.ftPageN_Content_Item_TitleLabel;
            lbTitle.ForeColor = AR_Parameter.colorBlack;
            lbTitle.AutoSize = true;
            // Font, Text and AutoSize are set before Bottom is read, so the title sits under the
            // date's actual height.
            lbTitle.Location = new Point(Form_Main_PageN_Layout.int_PageN_Content_Item_TitleLabel_Left, lbDate.Bottom + Form_Main_PageN_Layout.int_PageN_Content_Item_LinePadding);
            pnItem.Controls.Add(lbTitle);

            // Unread news carry a note after the title; it disappears once the news is opened.
            if (f_Unread)
            {
                Label lbNote = new Label();
                lbNote.Name = Form_Main_PageN_Layout.strName_PageN_Content_Item_NoteLabel + intIndex.ToString();
                lbNote.Text = AR_Parameter.PM_GetStringFromResource("PageN_Content_Item_NoteLabel_Unread");
                lbNote.UseCompatibleTextRendering = true;
                lbNote.Font = AR_Parameter.ftPageN_Content_Item_NoteLabel;
                lbNote.ForeColor = AR_Parameter.colorRed;
                lbNote.AutoSize = true;
                // Placed from lbTitle.Right, so the title must already be sized.
                lbNote.Location = new Point(lbTitle.Right + Form_Main_PageN_Layout.int_PageN_Content_Item_LinePadding, lbTitle.Top);
                lbNote.MouseEnter += new EventHandler(this.EV_PageN_Content_Item_Child_MouseEnter);
                lbNote.MouseLeave += new EventHandler(this.EV_PageN_Content_Item_Child_MouseLeave);
                lbNote.MouseUp += new MouseEventHandler(this.EV_PageN_Content_Item_Child_MouseUp);
                pnItem.Controls.Add(lbNote);
            }

            // The summary is the first line of the content, cut with an ellipsis at the panel edge.
            string strContent = xnNews.SelectSingleNode(AR_NewsList.NEWSLIST_NODE_NEWS_CONTENT).InnerText;
            Label lbSummary = new Label();
            lbSummary.Name = Form_Main_PageN_Layout.strName_PageN_Content_Item_SummaryLabel + intIndex.ToString();
            // Split always returns at least one element, so [0] exists. Empty content gives an
            // empty summary. Both CRLF and LF end the first line.
            lbSummary.Text = strContent.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None)[0];
            lbSummary.UseCompatibleTextRendering = true;
            lbSummary.Font = AR_Parameter.ftPageN_Content_Item_SummaryLabel;
            lbSummary.ForeColor = AR_Parameter.colorDarkGrey;
            lbSummary.AutoEllipsis = true;
            // Width comes from pnItem.Width, which must be set first. The right anchor keeps the
            // label stretched with the panel, and AutoEllipsis cuts the text at that width.
            lbSummary.Width = pnItem.Width - Form_Main_PageN_Layout.int_PageN_Content_Item_SummaryLabel_Left - Form_Main_PageN_Layout.int_PageN_Content_Item_Padding;
            // AutoSize is off, so the height is set to one line's preferred height.
            lbSummary.Height = lbSummary.PreferredHeight;
            lbSummary.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            lbSummary.Location = new Point(Form_Main_PageN_Layout.int_PageN_Content_Item_SummaryLabel_Left, lbTitle.Bottom + Form_Main_PageN_Layout.int_PageN_Content_Item_LinePadding);
            pnItem.Controls.Add(lbSummary);

            // Moving onto a child label raises MouseLeave on the panel. The labels therefore
            // repaint and click through their parent to keep one highlight and one click target.
            // lbNote is wired in its own branch because it exists only for unread news.
            foreach (Label lb in new Label[] { lbDate, lbTitle, lbSummary })
            {
                lb.MouseEnter += new EventHandler(this.EV_PageN_Content_Item_Child_MouseEnter);
                lb.MouseLeave += new EventHandler(this.EV_PageN_Content_Item_Child_MouseLeave);
                lb.MouseUp += new MouseEventHandler(this.EV_PageN_Content_Item_Child_MouseUp);
            }

            PageN_Content_Panel.Controls.Add(pnItem);
        }

        private void UI1_PageN_Content_Empty_Draw()
        {
            Panel pnItem = new Panel();
            // The bare prefix name with no index: it has no click handlers, so it is never opened.
            pnItem.Name = Form_Main_PageN_Layout.strName_PageN_Content_Item_Panel;
            pnItem.Width = this.PageN_Content_Panel.Width - Form_Main_PageN_Layout.int_PageN_Content_Item_Left;
            pnItem.Location = new Point(Form_Main_PageN_Layout.int_PageN_Content_Item_Left, 0);
            pnItem.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);

            Label lbItem = new Label();
            lbItem.Name = Form_Main_PageN_Layout.strName_PageN_Content_Item_SummaryLabel;
            lbItem.Text = AR_Parameter.PM_GetStringFromResource("PageN_Content_Item_EmptyLabel");
            lbItem.UseCompatibleTextRendering = true;
            lbItem.Font = AR_Parameter.ftPageN_Content_Item_SummaryLabel;
            lbItem.Width = pnItem.Width;
            lbItem.TextAlign = ContentAlignment.MiddleLeft;
            lbItem.Location = new Point(Form_Main_PageN_Layout.int_PageN_Content_Item_SummaryLabel_Left, Form_Main_PageN_Layout.int_PageN_Content_Item_Padding);
            pnItem.Controls.Add(lbItem);
            // The height is taken after the label is placed, so it covers the label plus padding
            // above and below.
            pnItem.Height = lbItem.Bottom + Form_Main_PageN_Layout.int_PageN_Content_Item_Padding;

            PageN_Content_Panel.Controls.Add(pnItem);
        }

        private void EV_PageN_Content_Item_MouseEnter(object sender, EventArgs e)
        {
            ((Panel)sender).BackColor = AR_Parameter.colorLightGrey;
        }

        private void EV_PageN_Content_Item_Child_MouseEnter(object sender, EventArgs e)
        {
            ((Control)sender).Parent.BackColor = AR_Parameter.colorLightGrey;
        }

        private void EV_PageN_Content_Item_MouseLeave(object sender, EventArgs e)
        {
            ((Panel)sender).BackColor = AR_Parameter.colorWhite;
        }

        private void EV_PageN_Content_Item_Child_MouseLeave(object sender, EventArgs e)
        {
            ((Control)sender).Parent.BackColor = AR_Parameter.colorWhite;
        }

        private void EV_PageN_Content_Item_MouseUp(object sender, MouseEventArgs e)
        {
            UI_PageN_Content_Item_MouseUp((Panel)sender);
        }

        private void EV_PageN_Content_Item_Child_MouseUp(object sender, MouseEventArgs e)
        {
            // Every child label's parent is its item panel, so the cast holds.
            UI_PageN_Content_Item_MouseUp((Panel)((Control)sender).Parent);
        }

        /// <summary>
        /// Opens the news detail for the item and marks the news read: the unread flag and the
        /// list's unread count are saved, and the list is redrawn without the note.
        /// </summary>
        private void UI_PageN_Content_Item_MouseUp(Panel pn)
        {
            int intIndex;
            // The index is the part of the name after the prefix. The empty-list panel leaves
            // nothing to parse, so it opens nothing. The index is read before any redraw, because
            // the redraw replaces the panels.
            if (!int.TryParse(pn.Name.Substring(Form_Main_PageN_Layout.strName_PageN_Content_Item_Panel.Length), out intIndex))
                return;

            this.Cursor = Cursors.WaitCursor;
            System.Xml.XmlNode xnRoot = AR_NewsList.xdNewsListDoc.ChildNodes[0];
            // Already-read news skip the save and the redraw and open straight away.
            if (AR_NewsList.NEWSLIST_DATA_NEWS_UNREAD_YES.Equals(xnRoot.ChildNodes[intIndex].Attributes[AR_NewsList.NEWSLIST_ATTR_NEWS_UNREAD].Value))
            {
                xnRoot.ChildNodes[intIndex].Attributes[AR_NewsList.NEWSLIST_ATTR_NEWS_UNREAD].Value = AR_NewsList.NEWSLIST_DATA_NEWS_UNREAD_NO;
                if (xnRoot.Attributes[AR_NewsList.NEWSLIST_ATTR_UNREAD] != null)
                {
                    int intUnread;
                    // The root counter is lowered only when it parses and is above zero, so it
                    // never goes negative. A missing or unparsable value is left as it is.
                    if (int.TryParse(xnRoot.Attributes[AR_NewsList.NEWSLIST_ATTR_UNREAD].Value, out intUnread) && intUnread > 0)
                        xnRoot.Attributes[AR_NewsList.NEWSLIST_ATTR_UNREAD].Value = (intUnread - 1).ToString();
                }
                // Saved before the redraw, so the file and the list agree on the read state.
                AR_NewsList.NL_SaveNewsListToFile();
                UI_PageN_Draw();
            }
            // Opened after the redraw, so the list behind the detail no longer shows the note.
            UI_PageND_Open(intIndex);
            PageND_Panel.Visible = true;
            this.Cursor = Cursors.Default;
        }
    }
}
