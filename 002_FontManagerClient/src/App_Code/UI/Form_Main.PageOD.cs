/*
 * Builds two runtime-created parts of the main form and runs the self-test behind one of them.
 * UI_PageOD_Open reads one order record from the XML order list and resolves its font ids against
 * the font list. It then fills PageOD_Content_Panel with labels and creates the shared OK button
 * once, and that button's click hides the page again. UI_MsgBoxST_Open builds a masked dialog and
 * sets f_SelfTestStatus to STEP1. The OK and Cancel handlers only read that status to decide
 * whether to start, cancel, save or close. The background DoWork runs three tests, reports
 * progress for each, and writes a report file that ends with the concatenated log files.
 */
using System;
using System.IO;
using System.ServiceModel;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Text;
using System.ServiceModel.Description;
using System.ServiceModel.Web;
using System.Runtime.Serialization.Json;

using Shell32;
using Microsoft.Win32;

using FontManagerClient.App_Code.Module;
using FontManagerClient.App_Code.Engine;
using FontManagerClient.App_Code.Lib;
namespace FontManagerClient.App_Code.UI
{
    public partial class Form_Main : Form, IMessageFilter
    {
        /******************************* UI - PageOD *******************************/

        #region UI_PageOD_Open
        private void UI_PageOD_Open(int intIndex)
        {

            // Get item summary
            string strItem = AR_OrderList.xdOrderListDoc.ChildNodes[0].ChildNodes[intIndex].SelectSingleNode(AR_OrderList.ORDERLIST_NODE_NAME).InnerText;
            // Every field comes from the same record, the intIndex-th child of the document's
            // first node. SelectSingleNode returns null when a child element is missing, so
            // reading InnerText then throws a NullReferenceException; the record must contain
            // every element named below.
            string strOrderNumber = AR_OrderList.xdOrderListDoc.ChildNodes[0].ChildNodes[intIndex].SelectSingleNode(AR_OrderList.ORDERLIST_NODE_ORDERNO).InnerText;
            string strStartDate = AR_OrderList.xdOrderListDoc.ChildNodes[0].ChildNodes[intIndex].SelectSingleNode(AR_OrderList.ORDERLIST_NODE_STARTDATE).InnerText;
            string strEndDate = AR_OrderList.xdOrderListDoc.ChildNodes[0].ChildNodes[intIndex].SelectSingleNode(AR_OrderList.ORDERLIST_NODE_ENDDATE).InnerText;
            string strAuthMon = AR_OrderList.xdOrderListDoc.ChildNodes[0].ChildNodes[intIndex].SelectSingleNode(AR_OrderList.ORDERLIST_NODE_AUTHMONTH).InnerText;
            string strAuthNum = AR_OrderList.xdOrderListDoc.ChildNodes[0].ChildNodes[intIndex].SelectSingleNode(AR_OrderList.ORDERLIST_NODE_AUTHDEVICENUM).InnerText;
            string strUnusedNum = AR_OrderList.xdOrderListDoc.ChildNodes[0].ChildNodes[intIndex].SelectSingleNode(AR_OrderList.ORDERLIST_NODE_UNUSEDDEVICENUM).InnerText;
            // The flag is true when the attribute value upper-cased equals "Y", so "y" and "Y"
            // both count. A missing attribute makes the indexer return null and the Value access
            // throw.
            bool f_IsActivated = (AR_OrderList.xdOrderListDoc.ChildNodes[0].ChildNodes[intIndex].Attributes[AR_OrderList.ORDERLIST_ATTR_ISACTIVATED].Value.ToUpper() == "Y") ? (true) : (false);
            bool f_CanBeActivated = (AR_OrderList.xdOrderListDoc.ChildNodes[0].ChildNodes[intIndex].Attributes[AR_OrderList.ORDERLIST_ATTR_CANBEACTIVATED].Value.ToUpper() == "Y") ? (true) : (false);
            string strItemGroupFont = string.Empty;

            // Each font id in the record's id list is matched against the whole font list by its
            // id attribute, a nested linear search. The matching font names are joined into one
            // multi-line string for the font label.
            for (int i = 0; i < AR_OrderList.xdOrderListDoc.ChildNodes[0].ChildNodes[intIndex].SelectSingleNode(AR_OrderList.ORDERLIST_NODE_FONTIDLIST).ChildNodes.Count; i++)
            {
                string strFontID = AR_OrderList.xdOrderListDoc.ChildNodes[0].ChildNodes[intIndex].SelectSingleNode(AR_OrderList.ORDERLIST_NODE_FONTIDLIST).ChildNodes[i].InnerText;
                string strFontName = string.Empty;
                // The inner scan stops at the first font whose id attribute equals the wanted id,
                // so when ids are duplicated the earlier font name wins.
                for (int j = 0; j < AR_FontList.xdFontListDoc.ChildNodes[0].ChildNodes.Count; j++)
                {
                    if (strFontID.Equals(AR_FontList.xdFontListDoc.ChildNodes[0].ChildNodes[j].Attributes[AR_FontList.FONTLIST_ATTR_FONTID].Value))
                    {
                        strFontName = AR_FontList.xdFontListDoc.ChildNodes[0].ChildNodes[j].SelectSingleNode(AR_FontList.FONTLIST_NODE_FONTNAME).InnerText;
                        break;
                    }
                }
                // An id with no matching font, or whose font has an empty name, is logged as a
                // warning and left out of the joined text, so the page still opens.
                if (String.IsNullOrEmpty(strFontName))
                {
                    AR_Logger.LG_AddLog(AR_Logger.LogLevel.WARNI, 0, "UI1: font id \"" + strFontID + "\" not found in item group " + intIndex + ".");
                }
                else
                {
                    // The separator depends on the loop index, not on how many names were already
                    // added. With ids A, B and C where only B and C resolve, the result is
                    // "\nB\nC", which starts with a line break.
                    string my_space = i == 0 ? ("") : ("\n");
                    strItemGroupFont += my_space + strFontName;
                }
            }

            // Init PageOD_Content_Panel
            PageOD_Content_Panel.Controls.Clear();
            // The content panel is emptied first so that opening the page again does not stack a
            // second set of labels. Its height leaves a strip of int_PageOD_Content_Panel_Bottom
            // pixels free at the bottom, which is where the OK button sits on the outer
            // PageOD_Panel.
            PageOD_Content_Panel.Location = new Point(0, 0);
            PageOD_Content_Panel.Size = new Size((PageOD_Panel.Width), (PageOD_Panel.Height - Form_Main_PageOD_Layout.int_PageOD_Content_Panel_Bottom));

            #region Content - Title & Message
            // Title : name
            Label PageOD_Content_Title_Label = new Label();
            // The title sits at fixed layout coordinates. The summary labels below use their own
            // left and top offsets instead of following the title's bottom.
            PageOD_Content_Title_Label.Name = Form_Main_PageOD_Layout.strName_PageOD_Content_Title_Label;
            PageOD_Content_Title_Label.Text = strItem;
            PageOD_Content_Title_Label.UseCompatibleTextRendering = true;
            PageOD_Content_Title_Label.Font = AR_Parameter.ftPageOD_Title;
            PageOD_Content_Title_Label.ForeColor = AR_Parameter.colorBlack;
            PageOD_Content_Title_Label.TextAlign = ContentAlignment.MiddleLeft;
            PageOD_Content_Title_Label.Width = PageOD_Content_Panel.Width;
            // AutoSize makes the label take the size of its text, overriding the width set just
            // before. Each following label is placed at the previous one's Bottom, so that value
            // must be the real text height.
            PageOD_Content_Title_Label.AutoSize = true;
            PageOD_Content_Title_Label.Location = new Point(Form_Main_PageOD_Layout.int_PageOD_Content_Title_Label_Left, Form_Main_PageOD_Layout.int_PageOD_Content_Title_Label_Top);
            PageOD_Content_Panel.Controls.Add(PageOD_Content_Title_Label);

            // Title : OrderNumber
            Label PageOD_Content_OrderNumber_Label = new Label();
            PageOD_Content_OrderNumber_Label.Name = Form_Main_PageOD_Layout.strName_PageOD_Content_OrderNumber_Label;
            // The resource key is passed together with the order number. The text it produces
            // depends on the resource string.
            PageOD_Content_OrderNumber_Label.Text = AR_Parameter.PM_GetStringFromResource("PageOD_Content_OrderNumberLabel",strOrderNumber);
            PageOD_Content_OrderNumber_Label.UseCompatibleTextRendering = true;
            PageOD_Content_OrderNumber_Label.Font = AR_Parameter.ftPageO_Content_Item_SummaryLabel;
            PageOD_Content_OrderNumber_Label.ForeColor = AR_Parameter.colorBlack;
            PageOD_Content_OrderNumber_Label.TextAlign = ContentAlignment.MiddleLeft;
            PageOD_Content_OrderNumber_Label.Width = PageOD_Content_Panel.Width;
            PageOD_Content_OrderNumber_Label.AutoSize = true;
            PageOD_Content_OrderNumber_Label.Location = new Point(Form_Main_PageOD_Layout.int_PageOD_Content_Message_Label_Left, Form_Main_PageOD_Layout.int_PageOD_Content_Message_Label_Top);
            PageOD_Content_Panel.Controls.Add(PageOD_Content_OrderNumber_Label);

            // Title : AuthInterval
            Label PageOD_Content_AuthInterval_Label = new Label();
            PageOD_Content_AuthInterval_Label.Name = Form_Main_PageOD_Layout.strName_PageOD_Content_AuthInterval_Label;
            // One resource string receives three values: the authorised months, the start date and
            // the end date, in that order.
            PageOD_Content_AuthInterval_Label.Text = AR_Parameter.PM_GetStringFromResource("PageOD_Content_AuthTimeLabel", strAuthMon, strStartDate, strEndDate);
            PageOD_Content_AuthInterval_Label.UseCompatibleTextRendering = true;
            PageOD_Content_AuthInterval_Label.Font = AR_Parameter.ftPageO_Content_Item_SummaryLabel;
            PageOD_Content_AuthInterval_Label.ForeColor = AR_Parameter.colorBlack;
            PageOD_Content_AuthInterval_Label.TextAlign = ContentAlignment.MiddleLeft;
            PageOD_Content_AuthInterval_Label.Width = PageOD_Content_Panel.Width;
            PageOD_Content_AuthInterval_Label.AutoSize = true;
            // Stacking starts here: each summary label's top is the Bottom of the label above it.
            // Moving or removing one label changes the position of every label after it.
            PageOD_Content_AuthInterval_Label.Location = new Point(Form_Main_PageOD_Layout.int_PageOD_Content_Message_Label_Left, PageOD_Content_OrderNumber_Label.Bottom);
            PageOD_Content_Panel.Controls.Add(PageOD_Content_AuthInterval_Label);

            // Title : AuthNum 
            Label PageOD_Content_AuthNum_Label = new Label();
            PageOD_Content_AuthNum_Label.Name = Form_Main_PageOD_Layout.strName_PageOD_Content_AuthNum_Label;
            // Both the authorised device count and the unused count go into one resource string,
            // in that order.
            PageOD_Content_AuthNum_Label.Text = AR_Parameter.PM_GetStringFromResource("PageOD_Content_AuthDeviceLabel", strAuthNum, strUnusedNum);
            PageOD_Content_AuthNum_Label.UseCompatibleTextRendering = true;
            PageOD_Content_AuthNum_Label.Font = AR_Parameter.ftPageO_Content_Item_SummaryLabel;
            PageOD_Content_AuthNum_Label.ForeColor = AR_Parameter.colorBlack;
            PageOD_Content_AuthNum_Label.TextAlign = ContentAlignment.MiddleLeft;
            PageOD_Content_AuthNum_Label.Width = PageOD_Content_Panel.Width;
            PageOD_Content_AuthNum_Label.AutoSize = true;
            PageOD_Content_AuthNum_Label.Location = new Point(Form_Main_PageOD_Layout.int_PageOD_Content_Message_Label_Left, PageOD_Content_AuthInterval_Label.Bottom);
            PageOD_Content_Panel.Controls.Add(PageOD_Content_AuthNum_Label);

            // Title : ItemGroupFont
            Label PageOD_Content_ItemGroupFont_Label = new Label();
            PageOD_Content_ItemGroupFont_Label.Name = Form_Main_PageOD_Layout.strName_PageOD_Content_ItemGroupFont_Label;
            // This label shows only the heading text. The font names themselves go into the second
            // label, which is placed beside it.
            PageOD_Content_ItemGroupFont_Label.Text = AR_Parameter.PM_GetStringFromResource("PageOD_Content_ItemGroupFontLabel");
            PageOD_Content_ItemGroupFont_Label.UseCompatibleTextRendering = true;
            PageOD_Content_ItemGroupFont_Label.Font = AR_Parameter.ftPageO_Content_Item_SummaryLabel;
            PageOD_Content_ItemGroupFont_Label.ForeColor = AR_Parameter.colorBlack;
            PageOD_Content_ItemGroupFont_Label.TextAlign = ContentAlignment.MiddleLeft;
            PageOD_Content_ItemGroupFont_Label.Width = PageOD_Content_Panel.Width;
            PageOD_Content_ItemGroupFont_Label.AutoSize = true;
            PageOD_Content_ItemGroupFont_Label.Location = new Point(Form_Main_PageOD_Layout.int_PageOD_Content_Message_Label_Left, PageOD_Content_AuthNum_Label.Bottom);
            PageOD_Content_Panel.Controls.Add(PageOD_Content_ItemGroupFont_Label);
            // Title : ItemGroupFont
            Label PageOD_Content_ItemGroupFont_Label2 = new Label();
            // This label is given the same Name as the heading label, so a Controls.Find on that
            // name returns both.
            PageOD_Content_ItemGroupFont_Label2.Name = Form_Main_PageOD_Layout.strName_PageOD_Content_ItemGroupFont_Label;
            PageOD_Content_ItemGroupFont_Label2.Text = strItemGroupFont;
            PageOD_Content_ItemGroupFont_Label2.UseCompatibleTextRendering = true;
            PageOD_Content_ItemGroupFont_Label2.Font = AR_Parameter.ftPageO_Content_Item_SummaryLabel;
            PageOD_Content_ItemGroupFont_Label2.ForeColor = AR_Parameter.colorBlack;
            PageOD_Content_ItemGroupFont_Label2.TextAlign = ContentAlignment.MiddleLeft;
            PageOD_Content_ItemGroupFont_Label2.Width = PageOD_Content_Panel.Width;
            PageOD_Content_ItemGroupFont_Label2.AutoSize = true;
            // The label starts at the heading's Right edge and shares its top. The
            // newline-separated font names therefore form a column beside the heading, one name
            // per line.
            PageOD_Content_ItemGroupFont_Label2.Location = new Point(PageOD_Content_ItemGroupFont_Label.Right, PageOD_Content_AuthNum_Label.Bottom);
            PageOD_Content_Panel.Controls.Add(PageOD_Content_ItemGroupFont_Label2);

            #endregion

            #region PageOD_Ok_Button

            // The search is recursive over the whole form. If a button with this name already
            // exists from an earlier open, only its text is refreshed. That keeps a second button
            // and a second Click subscription from being added, since either would pile up on
            // every open.
            Control[] btnList1 = this.Controls.Find(Form_Main_PageOD_Layout.strName_PageOD_Ok_Button, true);
            if (btnList1 != null && btnList1.Length > 0)
            {
                btnList1[0].Text = AR_Parameter.PM_GetStringFromResource("PageOD_OkButton");
            }
            else
            {
                Button PageOD_Ok_Button = new Button();
                PageOD_Ok_Button.Name = Form_Main_PageOD_Layout.strName_PageOD_Ok_Button;
                PageOD_Ok_Button.Text = AR_Parameter.PM_GetStringFromResource("PageOD_OkButton");
                PageOD_Ok_Button.UseCompatibleTextRendering = true;
                PageOD_Ok_Button.Font = AR_Parameter.ftPageOD_Button;
                PageOD_Ok_Button.FlatStyle = FlatStyle.Flat;
                PageOD_Ok_Button.ForeColor = AR_Parameter.colorWhite;
                PageOD_Ok_Button.BackColor = AR_Parameter.colorBlue;
                PageOD_Ok_Button.Width = Form_Main_PageOD_Layout.int_PageOD_Ok_Button_Width;
                PageOD_Ok_Button.Height = Form_Main_PageOD_Layout.int_PageOD_Ok_Button_Height;
                // The button goes in the bottom-right corner of PageOD_Panel, inset by the layout
                // margins. For example, a 600×400 panel, a 100×30 button and margins of 20 give a
                // location of (480, 350).
                PageOD_Ok_Button.Location = new Point((PageOD_Panel.Width - PageOD_Ok_Button.Width - Form_Main_PageOD_Layout.int_PageOD_Ok_Button_Right), (PageOD_Panel.Height - PageOD_Ok_Button.Height - Form_Main_PageOD_Layout.int_PageOD_Ok_Button_Bottom));
                // The button is anchored bottom-right, so it keeps the same corner offset when the
                // panel is resized.
                PageOD_Ok_Button.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
                // The handler is attached only on this creation branch. Together with the Find
                // above, this means one click runs UI_PageOD_Close exactly once.
                PageOD_Ok_Button.Click += new System.EventHandler(EV_PageOD_OkButton_Click);
                PageOD_Panel.Controls.Add(PageOD_Ok_Button);
            }

            #endregion
        }
        #endregion

        #region EV_PageOD_OkButton_Click
        /// <summary>
        /// The OK button's only action is to close the page.
        /// </summary>
        private void EV_PageOD_OkButton_Click(Object sender, System.EventArgs e)
        {
            // UI - Close
            UI_PageOD_Close();
        }
        #endregion


        #region UI_PageOD_Close
        /// <summary>
        /// The page is closed by hiding it rather than removing it. Only the content labels are
        /// cleared; the OK button lives on PageOD_Panel, not the content panel, so it survives and
        /// is found and reused on the next open.
        /// </summary>
        private void UI_PageOD_Close()
        {
            PageOD_Panel.Visible = false;
            PageOD_Content_Panel.Controls.Clear();
        }
        #endregion

        /******************************* UI - MsgBoxST *******************************/
        #region UI_MsgBoxST_Open
        private void UI_MsgBoxST_Open()
        {
            // The status is reset before anything is built, so the first OK click in this dialog
            // starts the self-test whatever state an earlier run left.
            f_SelfTestStatus = (int)SELFTEST_STEP.STEP1;
            // UI-MaskPanel
            Panel MsgBoxST_Mask_Panel = new Panel();
            // The mask panel is created fresh on every open and stays hidden until all of its
            // children are built, so the dialog appears in one step.
            MsgBoxST_Mask_Panel.Name = Form_Main_MsgBoxST_Layout.strName_MsgBoxST_Mask_Panel;
            MsgBoxST_Mask_Panel.BackColor = AR_Parameter.colorDarkGrey;
            MsgBoxST_Mask_Panel.Visible = false;
            this.Controls.Add(MsgBoxST_Mask_Panel);
            // The mask covers the form's client area inside the frame borders and below the
            // header. For example, an 800×600 form with 4-pixel side borders, a 4-pixel top
            // border, a 40-pixel header and a 4-pixel bottom border gives a mask of 792×552 at (4,
            // 44).
            MsgBoxST_Mask_Panel.Left = (Form_Main.intBorderWa_Width);
            MsgBoxST_Mask_Panel.Top = (Form_Main.intBorderNa_Height) + (Form_Main.intHeader_Height);
            MsgBoxST_Mask_Panel.Width = (this.Width) - (Form_Main.intBorderWa_Width) - (Form_Main.intBorderEa_Width);
            MsgBoxST_Mask_Panel.Height = (this.Height) - (Form_Main.intBorderNa_Height) - (Form_Main.intHeader_Height) - (Form_Main.intBorderSa_Height);
            MsgBoxST_Mask_Panel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            // The mask is raised to the top of the form's z-order so that it covers every page
            // panel beneath it.
            MsgBoxST_Mask_Panel.BringToFront();

            // UI-MaskPanel-Panel
            Panel MsgBoxST_Panel = new Panel();
            MsgBoxST_Panel.Name = Form_Main_MsgBoxST_Layout.strName_MsgBoxST_Panel;
            MsgBoxST_Panel.BackColor = AR_Parameter.colorWhite;
            // The panel is added to the mask before it is positioned, because the centring below
            // reads Parent.Width and Parent.Height.
            MsgBoxST_Mask_Panel.Controls.Add(MsgBoxST_Panel);
            MsgBoxST_Panel.Width = Form_Main_MsgBoxST_Layout.int_MsgBoxST_Panel_Width;
            MsgBoxST_Panel.Height = Form_Main_MsgBoxST_Layout.int_MsgBoxST_Panel_Height;
            // The panel is centred in the mask. For example, a 792-wide mask and a 400-wide panel
            // give a left edge of (792 - 400) / 2 = 196.
            MsgBoxST_Panel.Left = (MsgBoxST_Panel.Parent.Width - MsgBoxST_Panel.Width) / 2;
            MsgBoxST_Panel.Top = (MsgBoxST_Panel.Parent.Height - MsgBoxST_Panel.Height) / 2;

            // UI-MaskPanel-Panel-TitleLabel
            Label MsgBoxST_Title_Label = new Label();
            MsgBoxST_Title_Label.Name = Form_Main_MsgBoxST_Layout.strName_MsgBoxST_Title_Label;
            MsgBoxST_Title_Label.Text = AR_Parameter.PM_GetStringFromResource("strText_D_MsgBoxST_Title_Label");
            MsgBoxST_Title_Label.Font = AR_Parameter.ftMsgBox_Title_Message;
            MsgBoxST_Title_Label.AutoSize = true;
            MsgBoxST_Panel.Controls.Add(MsgBoxST_Title_Label);
            MsgBoxST_Title_Label.Left = Form_Main_MsgBoxST_Layout.int_MsgBoxST_Title_Label_Left;
            MsgBoxST_Title_Label.Top = Form_Main_MsgBoxST_Layout.int_MsgBoxST_Title_Label_Top;

            // UI-MaskPanel-Panel-OkButton
            Button MsgBoxST_Ok_Button = new Button();
            MsgBoxST_Ok_Button.Name = Form_Main_MsgBoxST_Layout.strName_MsgBoxST_Ok_Button;
            MsgBoxST_Ok_Button.Text = AR_Parameter.PM_GetStringFromResource("strText_D_MsgBoxST_Ok_Button_State1");
            MsgBoxST_Ok_Button.Click += new System.EventHandler(EV_MsgBoxST_Ok_Button_Click);
            MsgBoxST_Ok_Button.FlatStyle = FlatStyle.Flat;
            MsgBoxST_Ok_Button.BackColor = AR_Parameter.colorBlue;
            MsgBoxST_Ok_Button.ForeColor = AR_Parameter.colorWhite;
            MsgBoxST_Ok_Button.Enabled = true;
            MsgBoxST_Panel.Controls.Add(MsgBoxST_Ok_Button);
            MsgBoxST_Ok_Button.Width = Form_Main_MsgBoxST_Layout.int_MsgBoxST_Ok_Button_Width;
            MsgBoxST_Ok_Button.Height = Form_Main_MsgBoxST_Layout.int_MsgBoxST_Ok_Button_Height;
            // The OK button is placed in the dialog's bottom-right corner from its parent's size,
            // so it has to be added to the panel first.
            MsgBoxST_Ok_Button.Left = MsgBoxST_Ok_Button.Parent.Width - MsgBoxST_Ok_Button.Width - Form_Main_MsgBoxST_Layout.int_MsgBoxST_Ok_Button_AnchorRight;
            MsgBoxST_Ok_Button.Top = MsgBoxST_Ok_Button.Parent.Height - MsgBoxST_Ok_Button.Height - Form_Main_MsgBoxST_Layout.int_MsgBoxST_Ok_Button_AnchorBottom;
            MsgBoxST_Ok_Button.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            MsgBoxST_Ok_Button.Focus();

            // UI-MaskPanel-Panel-CancelButton
            Button MsgBoxST_Cancel_Button = new Button();
            MsgBoxST_Cancel_Button.Name = Form_Main_MsgBoxST_Layout.strName_MsgBoxST_Cancel_Button;
            MsgBoxST_Cancel_Button.Text = AR_Parameter.PM_GetStringFromResource("strText_D_MsgBoxST_Cancel_Button_State1");
            MsgBoxST_Cancel_Button.Click += new System.EventHandler(EV_MsgBoxST_Cancel_Button_Click);
            MsgBoxST_Cancel_Button.FlatStyle = FlatStyle.Flat;
            MsgBoxST_Cancel_Button.Enabled = true;
            MsgBoxST_Panel.Controls.Add(MsgBoxST_Cancel_Button);
            MsgBoxST_Cancel_Button.Width = Form_Main_MsgBoxST_Layout.int_MsgBoxST_Cancel_Button_Width_State1;
            MsgBoxST_Cancel_Button.Height = Form_Main_MsgBoxST_Layout.int_MsgBoxST_Cancel_Button_Height;
            // The Cancel button sits to the left of OK: parent width minus its own width, minus
            // the gap between the two, minus OK's width and OK's right margin. For example, with a
            // panel width of 400, widths of 80 and 80, a gap of 10 and a margin of 20, the left
            // edge is 400 - 80 - 10 - 80 - 20 = 210.
            MsgBoxST_Cancel_Button.Left = MsgBoxST_Cancel_Button.Parent.Width - MsgBoxST_Cancel_Button.Width - Form_Main_MsgBoxST_Layout.int_MsgBoxST_Cancel_Button_RelativelyRight - MsgBoxST_Ok_Button.Width - Form_Main_MsgBoxST_Layout.int_MsgBoxST_Ok_Button_AnchorRight;
            MsgBoxST_Cancel_Button.Top = MsgBoxST_Cancel_Button.Parent.Height - MsgBoxST_Cancel_Button.Height - Form_Main_MsgBoxST_Layout.int_MsgBoxST_Cancel_Button_AnchorBottom;
            MsgBoxST_Cancel_Button.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

            // UI-MaskPanel-Panel-ContentPanel
            Panel MsgBoxST_Content_Panel = new Panel();
            MsgBoxST_Content_Panel.Name = Form_Main_MsgBoxST_Layout.strName_MsgBoxST_Content_Panel;
            MsgBoxST_Panel.Controls.Add(MsgBoxST_Content_Panel);
            MsgBoxST_Content_Panel.Left = Form_Main_MsgBoxST_Layout.int_MsgBoxST_Content_Panel_Left;
            // The content area starts just below the title label. The title is AutoSize, so its
            // Bottom already reflects the height of the title text.
            MsgBoxST_Content_Panel.Top = MsgBoxST_Title_Label.Bottom + Form_Main_MsgBoxST_Layout.int_MsgBoxST_Content_Panel_RelativelyTop;
            MsgBoxST_Content_Panel.Width = MsgBoxST_Content_Panel.Parent.Width - MsgBoxST_Content_Panel.Left - Form_Main_MsgBoxST_Layout.int_MsgBoxST_Content_Panel_AnchorRight; // Anchor Right
            // The height fills the space between the title and the button row, leaving the OK
            // button's height, its bottom margin and an extra gap below.
            MsgBoxST_Content_Panel.Height = MsgBoxST_Content_Panel.Parent.Height - MsgBoxST_Content_Panel.Top - Form_Main_MsgBoxST_Layout.int_MsgBoxST_Ok_Button_AnchorBottom - MsgBoxST_Ok_Button.Height - Form_Main_MsgBoxST_Layout.int_MsgBoxST_Content_Panel_RelativelyBottom;
            MsgBoxST_Content_Panel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

            // UI-MaskPanel-Panel-ContentPanel-DescriptionLabel--
            Label MsgBoxST_Content_Description_Label = new Label();
            MsgBoxST_Content_Description_Label.Name = Form_Main_MsgBoxST_Layout.strName_MsgBoxST_Content_Description_Label;
            MsgBoxST_Content_Description_Label.Text = AR_Parameter.PM_GetStringFromResource("strText_D_MsgBoxST_Content_Description_Label");
            MsgBoxST_Content_Description_Label.Font = AR_Parameter.ftMsgBox_Content_Message;
            MsgBoxST_Content_Panel.Controls.Add(MsgBoxST_Content_Description_Label);
            MsgBoxST_Content_Description_Label.Left = Form_Main_MsgBoxST_Layout.int_MsgBoxST_Content_Description_Label_Left;
            MsgBoxST_Content_Description_Label.Top = Form_Main_MsgBoxST_Layout.int_MsgBoxST_Content_Description_Label_Top;
            MsgBoxST_Content_Description_Label.AutoSize = true;
            // A maximum height of 0 means no height limit. With AutoSize on, the description wraps
            // at the content panel's width and grows downward.
            MsgBoxST_Content_Description_Label.MaximumSize = new Size(MsgBoxST_Content_Description_Label.Parent.Size.Width, 0);

            // UI-MaskPanel-Panel-ContentPanel-ItemTableLayoutPanel-
            int colCount = 1;
            TableLayoutPanel MsgBoxST_Content_TestItem_TableLayoutPanel = new TableLayoutPanel();
            MsgBoxST_Content_TestItem_TableLayoutPanel.Name = Form_Main_MsgBoxST_Layout.strName_MsgBoxST_Content_TestItem_TableLayoutPanel;
            MsgBoxST_Content_TestItem_TableLayoutPanel.ColumnCount = 2;
            MsgBoxST_Content_TestItem_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, colCount));
            MsgBoxST_Content_TestItem_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, Form_Main_MsgBoxST_Layout.int_MsgBoxST_Content_Item_TableLayoutPanel_Column2Width));
            // The three resource keys define the table rows. Adding a key adds a row, and the
            // table height below follows automatically.
            string[] strName = { "strText_D_MsgBoxST_Content_TestItem_Name1_Label", "strText_D_MsgBoxST_Content_TestItem_Name2_Label", "strText_D_MsgBoxST_Content_TestItem_Name3_Label" };
            int rowCount = strName.Length;
            for (int i = 0; i < rowCount; i++)
            {
                MsgBoxST_Content_TestItem_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, Form_Main_MsgBoxST_Layout.int_MsgBoxST_Content_Item_TableLayoutPanel_RowHeight));
                Label MsgBoxST_Content_TestItem_Name_Label = new Label();
                // Name labels get suffixes 0, 1 and 2, the row index.
                MsgBoxST_Content_TestItem_Name_Label.Name = Form_Main_MsgBoxST_Layout.strName_MsgBoxST_Content_TestItem_Name_Label + i.ToString();
                MsgBoxST_Content_TestItem_Name_Label.Text = AR_Parameter.PM_GetStringFromResource(strName[i]);
                MsgBoxST_Content_TestItem_Name_Label.Font = AR_Parameter.ftMsgBox_Content_Message;
                MsgBoxST_Content_TestItem_TableLayoutPanel.Controls.Add(MsgBoxST_Content_TestItem_Name_Label, 0, i);
                MsgBoxST_Content_TestItem_Name_Label.AutoSize = true;
                Label MsgBoxST_Content_TestItem_Value_Label = new Label();
                // Value labels get suffixes 1, 2 and 3, the row index plus one. Code that finds a
                // value label by name must use these 1-based suffixes. The labels start empty and
                // are meant to be filled as the tests report progress.
                MsgBoxST_Content_TestItem_Value_Label.Name = Form_Main_MsgBoxST_Layout.strName_MsgBoxST_Content_TestItem_Value_Label + (i + 1).ToString();
                MsgBoxST_Content_TestItem_Value_Label.Text = string.Empty;
                MsgBoxST_Content_TestItem_Value_Label.Font = AR_Parameter.ftMsgBox_Content_Message;
                MsgBoxST_Content_TestItem_TableLayoutPanel.Controls.Add(MsgBoxST_Content_TestItem_Value_Label, 1, i);
                MsgBoxST_Content_TestItem_Value_Label.AutoSize = true;
            }
            MsgBoxST_Content_Panel.Controls.Add(MsgBoxST_Content_TestItem_TableLayoutPanel);
            MsgBoxST_Content_TestItem_TableLayoutPanel.Left = Form_Main_MsgBoxST_Layout.int_MsgBoxST_Content_Item_TableLayoutPanel_Left;
            MsgBoxST_Content_TestItem_TableLayoutPanel.Top = MsgBoxST_Content_Description_Label.Bottom + Form_Main_MsgBoxST_Layout.int_MsgBoxST_Content_Item_TableLayoutPanel_RelativelyTop;
            MsgBoxST_Content_TestItem_TableLayoutPanel.Width = MsgBoxST_Content_TestItem_TableLayoutPanel.Parent.Width;
            // The table is exactly as tall as its rows. For example, three rows of 30 pixels give
            // 90.
            MsgBoxST_Content_TestItem_TableLayoutPanel.Height = Form_Main_MsgBoxST_Layout.int_MsgBoxST_Content_Item_TableLayoutPanel_RowHeight * MsgBoxST_Content_TestItem_TableLayoutPanel.RowStyles.Count;

            // UI-MaskPanel-Panel-ContentPanel-ErrorMsgLabel-
            Label MsgBoxST_Content_ErrorMsg_Label = new Label();
            MsgBoxST_Content_ErrorMsg_Label.Name = Form_Main_MsgBoxST_Layout.strName_MsgBoxST_Content_ErrorMsg_Label;
            MsgBoxST_Content_ErrorMsg_Label.Text = string.Empty;
            MsgBoxST_Content_ErrorMsg_Label.Font = AR_Parameter.ftMsgBox_Content_Message;
            MsgBoxST_Content_Panel.Controls.Add(MsgBoxST_Content_ErrorMsg_Label);
            MsgBoxST_Content_ErrorMsg_Label.Left = 0;
            // The error label sits 20 pixels below the table, and its maximum width makes long
            // messages wrap.
            MsgBoxST_Content_ErrorMsg_Label.Top = MsgBoxST_Content_TestItem_TableLayoutPanel.Bottom + 20;
            MsgBoxST_Content_ErrorMsg_Label.AutoSize = true;
            MsgBoxST_Content_ErrorMsg_Label.MaximumSize = new Size(MsgBoxST_Content_ErrorMsg_Label.Parent.Width, 0);

            // UI-MaskPanel-Frame ###
            Frame_CornorSEPanel.BackColor = AR_Parameter.colorDarkGrey;
            Frame_CornorSWPanel.BackColor = AR_Parameter.colorDarkGrey;

            Frame_BorderWa2Panel.BackColor = AR_Parameter.colorDarkGrey;
            Frame_BorderSaPanel.BackColor = AR_Parameter.colorDarkGrey;
            Frame_BorderEa2Panel.BackColor = AR_Parameter.colorDarkGrey;

            // AR_Parameter ###
            AR_Parameter.f_ActivateSearchPage = false;
            AR_Parameter.f_ActivateNewsListPage = false;
            AR_Parameter.f_ActivateAboutPage = false;
            AR_Parameter.f_ActivateConfigPage = false;
            AR_Parameter.f_ActivateOrderListPage = false;

            // Show MsgBoxST
            MsgBoxST_Mask_Panel.Visible = true;

            // Set GlobalButton
            AcceptButton = MsgBoxST_Ok_Button;
            CancelButton = MsgBoxST_Cancel_Button;

            //focus
            MsgBoxST_Ok_Button.Focus();
        }
        #endregion



        #region EV_MsgBoxST_Cancel_Button_Click
        /// <summary>
        /// In STEP3, after the test has finished, Cancel saves the self-test zip file instead of
        /// closing. In every other status it closes the dialog.
        /// </summary>
        private void EV_MsgBoxST_Cancel_Button_Click(Object sender, System.EventArgs e)
        {
            if (f_SelfTestStatus == (int)SELFTEST_STEP.STEP3)
            {
                UI_MsgBoxST_SaveSelfTestZipFile();   // save log
            }
            else
            {
                UI_MsgBoxST_Close();
            }
        }
        #endregion

        #region EV_MsgBoxST_Ok_Button_Click
        /// <summary>
        /// OK behaves differently depending on f_SelfTestStatus. This handler only reads the
        /// status; it does not move it to the next step.
        /// </summary>
        private void EV_MsgBoxST_Ok_Button_Click(Object sender, System.EventArgs e)
        {
            switch (f_SelfTestStatus)
            {
                case (int)SELFTEST_STEP.STEP1:
                    // start SelfTest
                    FormMain_BGWorker_SelfTest.RunWorkerAsync();
                    break;
                case (int)SELFTEST_STEP.STEP2:          // give up SelfTest
                    // General - give up checking
                    FormMain_BGWorker_SelfTest.CancelAsync();
                    break;
                case (int)SELFTEST_STEP.STEP3:
                    // remove tmp file
                    UI_MsgBoxST_CleanSelfTestTmpFile();
                    // UI - Close
                    UI_MsgBoxST_Close();
                    break;
                case (int)SELFTEST_STEP.NULL:
                default:
                    // Any other status, including NULL, is only logged, and the dialog stays open.
                    AR_Logger.LG_AddLog(AR_Logger.LogLevel.WARNI, 0, "FM: Unrecognize SelfTest Status");
                    break;
            }
        }
        #endregion

        #region FormMain_BGWorker_SelfTest_DoWork
        /// <summary>
        /// Runs on the BackgroundWorker thread, so it does not touch controls. Each test is
        /// bracketed by a RUNNING and a DONE progress report that the UI side turns into label
        /// updates.
        /// </summary>
        private void FormMain_BGWorker_SelfTest_DoWork(object sender, DoWorkEventArgs e)
        {
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker, "---------------Worker Start---------------");
            string[] strTestResult = new string[3];
            string[] strErrorMessage = new string[3];
            // The value 1 is passed as the progress percentage on every report; the useful data
            // travels in the ProgressReportArgs user state.
            int taskStatus = 1;
            // A new AR_SelfTest is created for each run, so its start time and time-zone text
            // belong to this run.
            arSelfTest = new AR_SelfTest();

            // The first report carries no user state and only signals that the worker has started.
            FormMain_BGWorker_SelfTest.ReportProgress(0);

            #region test 1
            FormMain_BGWorker_SelfTest.ReportProgress(taskStatus, new AR_SelfTest.ProgressReportArgs(AR_SelfTest.SELFTEST_TEST_1, AR_SelfTest.SELFTEST_MILESTONE_TASK_RUNNING, string.Empty));
            // The return value is the test's result text and the out parameter its error message.
            // An empty or null result is reported as "Ok" in the file below.
            strTestResult[0] = arSelfTest.ST_Test1(out strErrorMessage[0]);
            FormMain_BGWorker_SelfTest.ReportProgress(taskStatus, new AR_SelfTest.ProgressReportArgs(AR_SelfTest.SELFTEST_TEST_1, AR_SelfTest.SELFTEST_MILESTONE_TASK_DONE, strTestResult[0]));
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker, "BGW: Test1 complete");
            #endregion

            #region test 2
            FormMain_BGWorker_SelfTest.ReportProgress(taskStatus, new AR_SelfTest.ProgressReportArgs(AR_SelfTest.SELFTEST_TEST_2, AR_SelfTest.SELFTEST_MILESTONE_TASK_RUNNING, string.Empty));
            strTestResult[1] = arSelfTest.ST_Test2(out strErrorMessage[1]);
            FormMain_BGWorker_SelfTest.ReportProgress(taskStatus, new AR_SelfTest.ProgressReportArgs(AR_SelfTest.SELFTEST_TEST_2, AR_SelfTest.SELFTEST_MILESTONE_TASK_DONE, strTestResult[1]));
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker, "BGW: Test2 complete");
            #endregion

            #region test 3
            FormMain_BGWorker_SelfTest.ReportProgress(taskStatus, new AR_SelfTest.ProgressReportArgs(AR_SelfTest.SELFTEST_TEST_3, AR_SelfTest.SELFTEST_MILESTONE_TASK_RUNNING, string.Empty));
            strTestResult[2] = arSelfTest.ST_Test3(out strErrorMessage[2]);
            FormMain_BGWorker_SelfTest.ReportProgress(taskStatus, new AR_SelfTest.ProgressReportArgs(AR_SelfTest.SELFTEST_TEST_3, AR_SelfTest.SELFTEST_MILESTONE_TASK_DONE, strTestResult[2]));
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker, "BGW: Test3 complete");
            #endregion
            

            #region diagnosis output

            try
            {
                // The timestamp is the local start time with millisecond precision, followed by
                // the time-zone offset text that AR_SelfTest supplies.
                string strTestStartTimeWithOffset = (arSelfTest.dtTestStartTimeLocal.ToString("yyyy.MM.dd HH:mm:ss.fff")) + " (UTC" + (arSelfTest.strTimeZoneDiff) + ")";
                // The header is written with WriteAllText below, which replaces any earlier
                // report. Every following step appends to the same path.
                string strLogContent = "<<<<< iFontCloud Font Manager Diagnosis Report >>>>>\r\nTime: " + strTestStartTimeWithOffset + "\r\n--------\r\n";

                // self test file
                File.WriteAllText(
                    AR_Path.strSelfTestFilePath,
                    strLogContent,
                    System.Text.Encoding.UTF8
                    );

                // One block is written per test, in order 1 to 3, each with its pass or fail word
                // and the detail text.
                for (int i = 0; i < 3; i++)
                {
                    // A test counts as passed only when its result string is null or empty; any
                    // text at all marks it "Failed".
                    string strResultMessage = string.IsNullOrEmpty(strTestResult[i]) ? ("Ok") : ("Failed");
                    // If a test left its error message null, GetBytes throws
                    // ArgumentNullException. The catch below then ends the rest of the report.
                    byte[] errInByte = System.Text.Encoding.UTF8.GetBytes(strErrorMessage[i]);
                    // The error text is encrypted with the two keys held in AR_Parameter. The
                    // report shows it only as a hex string of the encrypted bytes.
                    byte[] errByte = Lib.AR_Encryptor.EN_EncryptBytes(errInByte, AR_Parameter.strTeltefenKey, AR_Parameter.strTeltefenKey2);
                    string strDetailResult = Engine.AR_Math.MA_ByteArrayToHexString(errByte);
                    string strLogItem = "Test " + (i + 1).ToString()
                        + "\r\n\tResult: " + strResultMessage
                        + "\r\n\tDetail: " + strDetailResult
                        + "\r\n--------\r\n";

                    File.AppendAllText(AR_Path.strSelfTestFilePath, strLogItem, System.Text.Encoding.UTF8);
                }

                // A blank line separates the test blocks from the log files that follow.
                File.AppendAllText(
                        AR_Path.strSelfTestFilePath,
                        "\r\n",
                        System.Text.Encoding.UTF8
                        );

                AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker, "BGW: Diagnosis output");

                // log file
                string[] logFiles = Directory.GetFiles(AR_Path.strLogDirPathN);
                // The paths are sorted as strings. Their order is chronological only when the log
                // file names sort that way.
                Array.Sort(logFiles);   // make sure it is sorted by date
                for (int i = 0; i < logFiles.Length; i++)
                {
                    string logFShortName = logFiles[i];
                    // The short name is the text after the last backslash. For example,
                    // "dir\\a.log" gives "a.log", and a path with no backslash is used as it is.
                    int idx = logFiles[i].LastIndexOf("\\");
                    if (idx >= 0)
                    {
                        logFShortName = logFiles[i].Substring(idx + 1);
                    }
                    // Each log file is read whole into memory and appended under a header line
                    // with its short name. An I/O error on any file jumps to the catch, leaving
                    // the report partial.
                    string logContent = File.ReadAllText(logFiles[i], System.Text.Encoding.UTF8);

                    File.AppendAllText(
                        AR_Path.strSelfTestFilePath,
                        "<<<<< " + logFShortName + " >>>>>\r\n" + logContent + "\r\n\r\n",
                        System.Text.Encoding.UTF8
                        );
                }
            }
            catch
            {
                // Every exception from the report steps is swallowed here, so the worker still
                // finishes normally and the file holds whatever was written before the failure.
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.WARNI, AR_Logger.intSpaceWorker, "BGW: Diagnosis failed");
            }

            // This line is logged on every run, including runs that hit the catch above.
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker, "BGW: Diagnosis done");

            #endregion
        }
        #endregion
    }
}
