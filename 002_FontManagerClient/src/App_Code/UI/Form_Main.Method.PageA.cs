/*
 * Draws the news-detail page and the about page, and handles their clicks. UI_PageND_Open reads
 * one news item from the shared XML news document. It puts each hyperlink's text on its own line
 * after the body and records a Link range for it in that combined text. It then rebuilds the
 * content panel with a title label and a LinkLabel, and creates the OK button once, refreshing
 * only its text afterwards. UI_PageA_Draw stacks contact rows by passing a running Y position
 * through the per-row helper, which also resizes the panels below.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using FontManagerClient.App_Code.Engine;
using FontManagerClient.App_Code.Module;
using FontManagerClient.App_Code.UI;

namespace FontManagerClient.App_Code.UI
{
    partial class Form_Main
    {
        /// <summary>
        /// Opens the news item at intNewsIndex among the children of the document's first node. The
        /// title, content and hyperlinks are all read from that same item node.
        /// </summary>
        private void UI_PageND_Open(int intNewsIndex)
        {
            string strNewsTitle = AR_NewsList.xdNewsListDoc.ChildNodes[0].ChildNodes[intNewsIndex].SelectSingleNode(AR_NewsList.NEWSLIST_NODE_NEWS_TITLE).InnerText;
            string strNewsContent = AR_NewsList.xdNewsListDoc.ChildNodes[0].ChildNodes[intNewsIndex].SelectSingleNode(AR_NewsList.NEWSLIST_NODE_NEWS_CONTENT).InnerText;

            // With zero hyperlinks the content is shown unchanged and no Link objects are made.
            // Otherwise a link block is appended after an extra line break.
            int intNewsHyperlinkCount = AR_NewsList.xdNewsListDoc.ChildNodes[0].ChildNodes[intNewsIndex].SelectSingleNode(AR_NewsList.NEWSLIST_NODE_NEWS_HYPERLINKLIST).ChildNodes.Count;
            List<LinkLabel.Link> listNewsHyperlink = new List<LinkLabel.Link>();
            if (intNewsHyperlinkCount > 0)
            {
                strNewsContent += "\r\n";
                // Marks the end of the text built so far. Each new link starts two characters
                // later, just after the \r\n written in front of it.
                int intNewsHyperlinkStartPositionOld = strNewsContent.Length;
                for (int i = 0; i < intNewsHyperlinkCount; i++)
                {
                    string strNewsHyperlinkText = AR_NewsList.xdNewsListDoc.ChildNodes[0].ChildNodes[intNewsIndex].SelectSingleNode(AR_NewsList.NEWSLIST_NODE_NEWS_HYPERLINKLIST).ChildNodes[i].InnerText;
                    string strNewsHyperlinkAddress = AR_NewsList.xdNewsListDoc.ChildNodes[0].ChildNodes[intNewsIndex].SelectSingleNode(AR_NewsList.NEWSLIST_NODE_NEWS_HYPERLINKLIST).ChildNodes[i].Attributes[AR_NewsList.NEWSLIST_ATTR_NEWS_HYPERLINKLIST_LINK_ADDRESS].Value;
                    // Example: with content "Hi" plus "\r\n", the old position is 4. The link text
                    // is appended after another "\r\n", so it starts at 4 + 2 = 6. Start and length
                    // are given to the constructor: Mono's Link cannot take them one by one before it
                    // belongs to a label.
                    LinkLabel.Link link1 = new LinkLabel.Link(intNewsHyperlinkStartPositionOld + 2, strNewsHyperlinkText.Length, strNewsHyperlinkAddress);
                    listNewsHyperlink.Add(link1);
                    //Replace line with separate-line hyperlink text
                    strNewsContent += "\r\n" + strNewsHyperlinkText;
                    // Moving the marker to the new end keeps the next offset right. For example,
                    // "Hi\r\n" plus link "Site" gives "Hi\r\n\r\nSite" of length 10, so a second
                    // link would start at 12.
                    intNewsHyperlinkStartPositionOld = strNewsContent.Length;
                }
            }
            //Draw News page
            PageND_Content_Panel.Controls.Clear();
            PageND_Content_Panel.Location = new Point(0, 0);
            // The panel spans the full page width and stops int_PageND_Content_Panel_Bottom short
            // of the bottom, leaving room for the OK button placed on PageND_Panel.
            PageND_Content_Panel.Size = new Size(PageND_Panel.Width, PageND_Panel.Height - Form_Main_PageND_Layout.int_PageND_Content_Panel_Bottom);
            Label label1 = new Label();
            label1.Name = Form_Main_PageND_Layout.strName_PageND_Content_TitleLabel; //name
            label1.Text = strNewsTitle; //show
            label1.UseCompatibleTextRendering = true;
            label1.Font = AR_Parameter.ftPageND_Title; //font
            label1.ForeColor = AR_Parameter.colorBlack; //color
            label1.TextAlign = ContentAlignment.MiddleLeft;
            label1.Width = PageND_Content_Panel.Width;
            label1.AutoSize = true;
            label1.Location = new Point(Form_Main_PageND_Layout.int_PageND_Content_TitleLabel_Left, Form_Main_PageND_Layout.int_PageND_Content_TitleLabel_Top);
            PageND_Content_Panel.Controls.Add(label1);

            LinkLabel label2 = new LinkLabel();
            label2.Name = Form_Main_PageND_Layout.strName_PageND_Content_MessageLinkLabel; //name
            // Each Link's start and length index into strNewsContent, so the label must show
            // exactly the string the offsets were computed from.
            label2.Text = strNewsContent; //show
            for (int i = 0; i < listNewsHyperlink.Count; i++)
            {
                label2.Links.Add(listNewsHyperlink[i]);
            }
            label2.UseCompatibleTextRendering = true;
            label2.Font = AR_Parameter.ftPageND_Message; //font
            label2.ForeColor = AR_Parameter.colorBlack; //color
            label2.TextAlign = ContentAlignment.TopLeft;
            // A height of 0 in MaximumSize means no height limit. The width cap makes the
            // auto-sized label wrap long text inside the panel.
            label2.MaximumSize = new Size(PageND_Content_Panel.Width - Form_Main_PageND_Layout.int_PageND_Content_MessageLinkLabel_Left, 0);
            label2.AutoSize = true;
            label2.Location = new Point(Form_Main_PageND_Layout.int_PageND_Content_MessageLinkLabel_Left, Form_Main_PageND_Layout.int_PageND_Content_MessageLinkLabel_Top);
            label2.LinkBehavior = LinkBehavior.AlwaysUnderline;
            label2.LinkClicked += EV_PageND_Content_MessageLinkLabel_LinkClicked; //clicked
            PageND_Content_Panel.Controls.Add(label2);

            // The recursive search by name finds the OK button if an earlier call already created
            // it. In that case only its text is reloaded from resources, and the method returns
            // before a second button and a second Click handler are added.
            Control[] controls = this.Controls.Find(Form_Main_PageND_Layout.strName_PageND_OkButton, true);
            if (controls!=null && controls.Length>0)
            {
                controls[0].Text = AR_Parameter.PM_GetStringFromResource("PageND_OkButton"); //show
                return;
            }

            Button button1 = new Button();
            button1.Name = Form_Main_PageND_Layout.strName_PageND_OkButton; //name
            button1.Text = AR_Parameter.PM_GetStringFromResource("PageND_OkButton"); //show
            button1.UseCompatibleTextRendering = true;
            button1.Font = AR_Parameter.ftPageND_Button; //font
            button1.FlatStyle = FlatStyle.Flat; //style
            button1.ForeColor = AR_Parameter.colorWhite; //color
            button1.BackColor = AR_Parameter.colorBlue;
            button1.Width = Form_Main_PageND_Layout.int_PageND_OkButton_Width; //size
            button1.Height = Form_Main_PageND_Layout.int_PageND_OkButton_Height; //size
            // The button is placed from the panel's right and bottom edges. For example, with a
            // panel 400 wide, a button 80 wide and a right margin of 10, X is 310. The
            // Right|Bottom anchor keeps those margins when the panel resizes.
            button1.Location = new Point(PageND_Panel.Width - button1.Width - Form_Main_PageND_Layout.int_PageND_OkButton_Right, PageND_Panel.Height - button1.Height - Form_Main_PageND_Layout.int_PageND_OkButton_Bottom); //position
            button1.Anchor = AnchorStyles.Right | AnchorStyles.Bottom;
            button1.Click += EV_PageND_OkButton_Click; //clicked
            PageND_Panel.Controls.Add(button1);
        }

        void EV_PageND_OkButton_Click(Object sender, EventArgs e)
        {
            UI_PageND_Close();
        }

        void EV_PageND_Content_MessageLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Uri uriLink;
            // LinkData is the address stored when the Link was built. The "as string" cast gives
            // null for non-string data, and TryCreate then fails. Only absolute http or https URIs
            // are launched; anything else is ignored without a message.
            if (Uri.TryCreate(e.Link.LinkData as string, UriKind.Absolute, out uriLink)
                && (uriLink.Scheme == Uri.UriSchemeHttp || uriLink.Scheme == Uri.UriSchemeHttps))
            {
                Process.Start(uriLink.AbsoluteUri);
            }
        }
        
        /// <summary>
        /// Hides the page and drops the generated title and message controls. The OK button stays
        /// on PageND_Panel and is reused by the next open.
        /// </summary>
        private void UI_PageND_Close()
        {
            PageND_Panel.Visible = false;
            PageND_Content_Panel.Controls.Clear();
        }
        //-----End PageND Function-----

        //-----Start PageA Function-----
        /* [************************************************
        * Function:        UI_PageA_Draw()
        * Description:     繪製關於本程式內容       
        **************************************************] */
        private void UI_PageA_Draw()
        {
            // Clearing first means each redraw rebuilds the rows from listContactInfo instead of
            // adding to old ones. With an empty list no rows are drawn and the panel sizes are
            // left as they were.
            PageA_Content3_Panel.Controls.Clear();
            int intContactInfoCount = AR_ServerConfig.listContactInfo.Count;
            if (intContactInfoCount > 0)
            {
                int intPositionY = Form_Main_PageA_Layout.int_PageA_Content3_Top;
                for (int i = 0; i < intContactInfoCount; i++)
                {
                    // Each call returns the Y of the next row, so rows stack in list order.
                    intPositionY = UI1_PageA_Content3_Item_Draw(i, intPositionY);
                }
            }
            PageA_Content_Panel.Refresh();
        }

        /// <summary>
        /// Draws one contact row at intPositionY and returns the Y for the next row. An entry with
        /// both name and value empty adds no controls and advances by the empty-row step, so it
        /// acts as a spacer. An entry with only one of them empty is still drawn.
        /// </summary>
        private int UI1_PageA_Content3_Item_Draw(int index, int intPositionY)
        {
            string strName = AR_ServerConfig.listContactInfo[index].strName;
            string strValue = AR_ServerConfig.listContactInfo[index].strValue;
            if (string.IsNullOrEmpty(strName) && string.IsNullOrEmpty(strValue))
            {
                intPositionY += Form_Main_PageA_Layout.int_PageA_Content3_EmptyRowStep;
                return intPositionY;
            }

            Label label1 = new Label();
            // Adding the index keeps control names unique across rows.
            label1.Name = Form_Main_PageA_Layout.strName_PageA_Content3_Item_Name_Label + index.ToString(); //name
            label1.Text = strName; //show
            label1.UseCompatibleTextRendering = true;
            label1.Font = AR_Parameter.ftPageA_Content; //font
            // Fixed width with right alignment lines the names up against the value column that
            // starts at its own left offset.
            label1.AutoSize = false;
            label1.Width = Form_Main_PageA_Layout.int_PageA_Content3_Name_Label_Width;
            label1.TextAlign = ContentAlignment.MiddleRight;
            label1.Location = new Point(Form_Main_PageA_Layout.int_PageA_Content3_Name_Label_Left, intPositionY); //position
            PageA_Content3_Panel.Controls.Add(label1);

            Label label2 = new Label();
            label2.Name = Form_Main_PageA_Layout.strName_PageA_Content3_Item_Value_Label + index.ToString(); //name
            label2.Text = strValue; //show
            label2.UseCompatibleTextRendering = true;
            label2.Font = AR_Parameter.ftPageA_Content; //font
            label2.AutoSize = true;
            label2.TextAlign = ContentAlignment.MiddleLeft;
            label2.Location = new Point(Form_Main_PageA_Layout.int_PageA_Content3_Value_Label_Left, intPositionY); //position
            PageA_Content3_Panel.Controls.Add(label2);

            // The panel's height tracks the last drawn row, and the following panel is moved to
            // start at its new bottom. Spacer rows return early and do not resize either panel.
            PageA_Content3_Panel.Height = label2.Bottom + Form_Main_PageA_Layout.int_PageA_Content3_Bottom; //size
            PageA_Content4_Panel.Top = PageA_Content3_Panel.Bottom; //position

            intPositionY += Form_Main_PageA_Layout.int_PageA_Content3_RowStep;
            return intPositionY;
        }

        //-----End PageA Function-----

        void EV_PageA_Content1_CheckUpdateButton_Click(object sender, EventArgs e)
        {
            AR_Logger.LG_AddLog("\r\n");
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "---------------Event Start: CheckUpdateButton clicked---------------");
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "Main: Call worker to check update");
            // The flag is set before the worker is started, so it is already true when
            // WK_CheckUpdate runs.
            AR_AsyncWork.f_CheckUpdateByManual = true;
            doWork(new System.Threading.ThreadStart(AR_AsyncWork.WK_CheckUpdate));
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "---------------Event Stop---------------");
        }

        void EV_PageA_Content2_Paint(object sender, PaintEventArgs e)
        {
            Panel panel = (Panel)sender;
            // Only the bottom edge uses a solid style; left, top and right use None, which leaves
            // a single line under the panel.
            ControlPaint.DrawBorder(e.Graphics, panel.ClientRectangle, Color.Black, 1, ButtonBorderStyle.None, Color.Black, 1, ButtonBorderStyle.None, Color.Black, 1, ButtonBorderStyle.None, Color.Black, 1, ButtonBorderStyle.Solid);
        }

        void EV_PageA_Content1_Manual_LinkButton_Click(object sender, EventArgs e)
        {
            Process.Start(AR_Path.strUserManualUrl);
        }
    }
}
