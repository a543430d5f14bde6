/*
 * Lays out the main form's child panels from its current size and its fixed border, header, side
 * and splitter measurements. UI2_ResizeMsgBox sizes the mask to the area below the header inside
 * the borders, then either stretches the message panel across it less padding or centres it, by
 * message mode. The mask has to be sized first because the panel's size and position are computed
 * from it. UI2_ResizeSide stacks the two side content panels, stretches their items, right-aligns
 * the control item's icons, gives every group list entry the same width and then hides that list.
 * UI2_ResizeBody places most pages to the right of the side panel and splitter, and places the
 * detail and search pages across the full width between the inner borders.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace FontManagerClient.App_Code.UI
{
    public partial class Form_Main : Form
    {
        /* ================================ 2. Method ================================ */
        private void UI2_ResizeMsgBox()
        {
            // Example: a form 800 by 600 with 4 px borders and a 40 px header gives a mask at left
            // 4, top 44, sized 792 by 552.
            MsgBox_MaskPanel.Left = intBorderWa_Width;
            MsgBox_MaskPanel.Top = intBorderNa_Height + intHeader_Height;
            MsgBox_MaskPanel.Width = this.Width - intBorderWa_Width - intBorderEa_Width;
            MsgBox_MaskPanel.Height = this.Height - intBorderNa_Height - intHeader_Height - intBorderSa_Height;
            // The mask is resized every time, but the panel is only positioned while a message is
            // showing.
            if (AR_MessageBox.f_messageBoxShowed)
            {
                switch (AR_MessageBox.enumMode)
                {
                    case AR_MessageBox.MsgBoxMode.MODE_MESSAGE_BIG:
                    case AR_MessageBox.MsgBoxMode.MODE_UPDATE:
                        // Big and update modes fill the mask less padding on each side; with the
                        // mask 792 by 552 and padding 20, the panel becomes 752 by 512 at top 20,
                        // left 20.
                        MsgBox_Panel.Top = intMsgBoxMb_Padding;
                        MsgBox_Panel.Left = intMsgBoxMb_Padding;
                        MsgBox_Panel.Height = MsgBox_MaskPanel.Height - intMsgBoxMb_Padding * 2;
                        MsgBox_Panel.Width = MsgBox_MaskPanel.Width - intMsgBoxMb_Padding * 2;
                        break;
                    case AR_MessageBox.MsgBoxMode.MODE_LOGIN:
                    case AR_MessageBox.MsgBoxMode.MODE_RELOGIN:
                    case AR_MessageBox.MsgBoxMode.MODE_MESSAGE:
                    case AR_MessageBox.MsgBoxMode.MODE_NEWS:
                    case AR_MessageBox.MsgBoxMode.MODE_RUNNING:
                    default:
                        // Other modes keep their own size and are centred; integer division rounds
                        // down, so a 552 high mask with a 201 high panel gives top 175, and a
                        // panel larger than the mask gets a negative offset.
                        MsgBox_Panel.Top = (MsgBox_MaskPanel.Height - MsgBox_Panel.Height) / 2;
                        MsgBox_Panel.Left = (MsgBox_MaskPanel.Width - MsgBox_Panel.Width) / 2;
                        break;
                }

            }
        }

        private void UI2_ResizeSide()
        {
            /* 1. Adjust Font Group List */
            Side_Content1_Panel.Width = Side_Panel.Width;
            // Content1 sits at a fixed top and its height is not changed here; Content2 is then
            // fitted to the space beneath whatever height Content1 has.
            Side_Content1_Panel.Left = 0;
            Side_Content1_Panel.Top = intSide_Content_Panel_Top;

            /* 2. Adjust Detail of Group Item */
            Side_Content2_Panel.Width = Side_Panel.Width;
            // Example: Side_Panel 500 high with Content1's bottom at 300 gives Content2 a height
            // of 200 starting at 300.
            Side_Content2_Panel.Height = Side_Panel.Height - Side_Content1_Panel.Bottom;
            Side_Content2_Panel.Left = 0;
            Side_Content2_Panel.Top = Side_Content1_Panel.Bottom;

            /* 3. Adjust all Group Item */
            for (int i = 0; i < Side_Content1_Panel.Controls.Count; i++)
            {
                // Each group item is stretched to the full side width so the icons placed next can
                // be anchored to the right edge.
                Side_Content1_Panel.Controls[i].Width = Side_Content1_Panel.Width;
            }

            /* 4. Adjust position of ControlItemPanel */
            if (Side_Content1_Panel.Controls.Count > 0)
            {
                // Whenever Content1 has any child, the named control item panel is looked up and
                // its children are used without a null check, so it has to be present.
                Panel panelControlItem = (Panel)Side_Content1_Panel.Controls[AR_Parameter.strName_Side_Content1_ControlItem_Panel];
                // Right-aligns the drop-down icon: for a 250 wide item, a 16 wide icon and an
                // anchor gap of 8, its left is 250 - 16 - 8 = 226.
                panelControlItem.Controls[AR_Parameter.strName_Side_Content1_ControlItem_DropDownIconPanel].Left = panelControlItem.Width - panelControlItem.Controls[AR_Parameter.strName_Side_Content1_ControlItem_DropDownIconPanel].Width - intSide_Content1_ControlItem_DropDownIconPanel_AnchorRight;
                // The add-group button sits to the icon's left with its own gap: continuing the
                // example with a 24 wide button and gap 6, its left is 226 - 24 - 6 = 196.
                panelControlItem.Controls[AR_Parameter.strName_Side_Content1_ControlItem_AddGroupButtonPanel].Left = panelControlItem.Width - panelControlItem.Controls[AR_Parameter.strName_Side_Content1_ControlItem_DropDownIconPanel].Width - intSide_Content1_ControlItem_DropDownIconPanel_AnchorRight - panelControlItem.Controls[AR_Parameter.strName_Side_Content1_ControlItem_AddGroupButtonPanel].Width - intSide_Content1_ControlItem_AddGroupButtonPanel_RelativeRight;
            }

            /* Adjust size of items in Side_Content2_Panel */
            for (int i = 0; i < Side_Content2_Panel.Controls.Count; i++)
            {
                // Each child of Content2 takes the panel's full size, and its own children are
                // narrowed by the right anchor so they stop short of the edge.
                Side_Content2_Panel.Controls[i].Size = Side_Content2_Panel.Size;
                for (int j = 0; j < Side_Content2_Panel.Controls[i].Controls.Count; j++)
                {
                    Side_Content2_Panel.Controls[i].Controls[j].Width = Side_Content2_Panel.Width - intSide_Content2_ClassifyBox_Item_AnchorRight;
                }
            }

            /* Draw Editing Item :: Adjust all width */
            Control[] con = Side_Content2_Panel.Controls.Find(AR_Parameter.strName_Side_Content2_ClassifyBox_EditingItem_Panel, true);
            // Find searched nested controls as well; the editing row may not exist, in which case
            // there is nothing to adjust.
            if (con.Length > 0)
            {
                TextBox txtbox1 = (TextBox)con[0].Controls[AR_Parameter.strName_Side_Content2_ClassifyBox_EditingItem_GroupNameTextBox];
                Button btn1 = (Button)con[0].Controls[AR_Parameter.strName_Side_Content2_ClassifyBox_EditingItem_OkButton];
                // The text box takes the row width minus the level indent, the name label offset
                // and the OK button width, and the button is placed right after it so both stay on
                // one line.
                txtbox1.Width = txtbox1.Parent.Width - intSide_Content1_Item_NameLabal_LevelSpacing - intSide_Content1_Item_NameLabal_Left - intSide_Content2_ClassifyBox_EditingItem_OkButton_Width;
                btn1.Left = txtbox1.Right;
            }

            /* Setting Group List :: Width in Panel */
            int intMaxWidth = 0;
            // Two passes: the first finds the widest entry, the second gives all entries that
            // width, so the list lines up; an empty list leaves the panel width at 0.
            for (int i = 0; i < Side_ContentD_Panel.Controls.Count; i++)
            {
                if (Side_ContentD_Panel.Controls[i].Width > intMaxWidth)
                {
                    intMaxWidth = Side_ContentD_Panel.Controls[i].Width;
                }
            }

            for (int i = 0; i < Side_ContentD_Panel.Controls.Count; i++)
            {
                Side_ContentD_Panel.Controls[i].Width = intMaxWidth;
            }
            // The list panel matches its widest entry and is then hidden at the end of every side
            // resize.
            Side_ContentD_Panel.Width = intMaxWidth;

            /* Setting Group List :: Visible */
            Side_ContentD_Panel.Hide();
        }

        private void UI2_ResizeBody()
        {
            //  The width of main largest page is the difference between the width of 
            //  Form_Main and frame borders, Side_Panel and Splitter.
            int intW = this.Width - Frame_BorderWa2Panel.Width - Side_Panel.Width - Frame_SplitterPanel.Width - Frame_BorderEa2Panel.Width;

            //  The height of main largest page is the difference between the height of 
            //  Form_Main and frame borders, Header_Panel.
            int intH = this.Height - Frame_BorderNaPanel.Height - Header_Panel.Height - Frame_BorderSaPanel.Height - Frame_BorderSbPanel.Height;

            //  The left of main largest page is the summary of cornor panel, Side_Panel and Splitter, 
            //  it's the same as the left of Header_Panel.
            int intL = Frame_BorderWa2Panel.Width + Side_Panel.Width + Frame_SplitterPanel.Width;

            //  The top of main largest page is the bottom of Header_Panel.
            int intT = Frame_BorderNaPanel.Height + Header_Panel.Height;

            /* PageF: Font Install Page*/
            PageF_Panel.Left = intL;
            // PageF, PageN, PageA, PageC and PageO share one rectangle; with a 1000 wide form,
            // borders of 4, a 200 wide side panel and a 4 wide splitter, they sit at left 208 and
            // are 788 wide.
            PageF_Panel.Top = intT;
            PageF_Panel.Width = intW;
            PageF_Panel.Height = intH;

            /* PageS: Frame */
            PageSS_Panel.Left = this.Width - Frame_BorderEa2Panel.Width - PageSS_Panel.Width;
            // PageSS keeps its own size; only its position follows the form, right-aligned against
            // the east inner border and level with the other pages' tops.
            PageSS_Panel.Top = intT;

            /* PageS: Content Left Panel */
            PageS_Panel.Left = Frame_BorderWa1Panel.Width;
            // PageS, PageND and PageOD span the full width between the Wa1 and Ea1 borders, so
            // unlike the main pages they also cover the side panel's area.
            PageS_Panel.Top = Frame_BorderNaPanel.Height + Header_Panel.Height;
            PageS_Panel.Width = this.Width - Frame_BorderWa1Panel.Width - Frame_BorderEa1Panel.Width;
            PageS_Panel.Height = intH;

            /* PageN: News List */
            PageN_Panel.Left = intL;
            PageN_Panel.Top = intT;
            PageN_Panel.Width = intW;
            PageN_Panel.Height = intH;

            /* PageND: News Detail */
            PageND_Panel.Left = Frame_BorderWa1Panel.Width;
            PageND_Panel.Top = Frame_BorderNaPanel.Height + Header_Panel.Height;
            PageND_Panel.Width = this.Width - Frame_BorderWa1Panel.Width - Frame_BorderEa1Panel.Width;
            PageND_Panel.Height = intH;
            // The message label is searched through all nested controls; when it does not exist
            // nothing is capped.
            if (this.Controls.Find(Form_Main_PageND_Layout.strName_PageND_Content_MessageLinkLabel, true).Length != 0)
            {
                LinkLabel MsgContent = (LinkLabel)this.Controls.Find(Form_Main_PageND_Layout.strName_PageND_Content_MessageLinkLabel, true)[0];
                // A maximum width with height 0 limits only the width, so long text wraps inside
                // the content panel; a 600 wide panel with margins 20 and 20 allows 560.
                MsgContent.MaximumSize = new Size(PageND_Content_Panel.Width - Form_Main_PageND_Layout.int_PageND_Content_MessageLinkLabel_Left - Form_Main_PageND_Layout.int_PageND_Content_MessageLinkLabel_Right, 0);
            }

            /* PageA: User Order List */
            PageA_Panel.Left = intL;
            PageA_Panel.Top = intT;
            PageA_Panel.Width = intW;
            PageA_Panel.Height = intH;

            /* PageC */
            PageC_Panel.Left = intL;
            PageC_Panel.Top = intT;
            PageC_Panel.Width = intW;
            PageC_Panel.Height = intH;

            /* PageO */
            PageO_Panel.Left = intL;
            PageO_Panel.Top = intT;
            PageO_Panel.Width = intW;
            PageO_Panel.Height = intH;

            /* PageOD */
            PageOD_Panel.Left = Frame_BorderWa1Panel.Width;
            PageOD_Panel.Top = Frame_BorderNaPanel.Height + Header_Panel.Height;
            PageOD_Panel.Width = this.Width - Frame_BorderWa1Panel.Width - Frame_BorderEa1Panel.Width;
            PageOD_Panel.Height = intH;
            // Same wrapping cap as for the news detail label, applied to the order detail message
            // when that label exists.
            if (this.Controls.Find(Form_Main_PageOD_Layout.strName_PageOD_Content_Message_Label, true).Length != 0)
            {
                Label MsgContent = (Label)this.Controls.Find(Form_Main_PageOD_Layout.strName_PageOD_Content_Message_Label, true)[0];
                MsgContent.MaximumSize = new Size(PageOD_Content_Panel.Width - Form_Main_PageOD_Layout.int_PageOD_Content_Message_Label_Left - Form_Main_PageOD_Layout.int_PageOD_Content_Message_Label_Right, 0);
            }

            /* Resize Side Content Draw Up */
            PageF_ContentD_Panel.Height = PageF_ContentD1_Panel.Height + PageF_ContentD2_Panel.Height;
            // The drop-up panel is as tall as its two parts together and is placed so its bottom
            // meets the top of the join group button, by summing the offsets of the border,
            // header, footer and button.
            PageF_ContentD_Panel.Top = intBorderNa_Height + Header_Panel.Height + PageF_Footer_Panel.Top + PageF_Footer_JoinGroupButton.Top - PageF_ContentD_Panel.Height;
            // The horizontal position adds intBorderEa_Width, the side width and the splitter
            // width to the button's left offset in the footer.
            PageF_ContentD_Panel.Left = intBorderEa_Width + intSide_Width + intSplitter_Width + PageF_Footer_JoinGroupButton.Left;
        }
    }
}
