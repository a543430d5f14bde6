/*
 * Connects the font-list page's controls to Form_Main's UI_ methods. Hover handlers swap images or
 * highlight entries, the paint handler draws row separators, and click handlers work out which
 * row, page or button was hit before delegating. Handlers on controls nested inside a row climb
 * the Parent chain to the row panel, so a click anywhere in a row selects that row. Pager handlers
 * read or adjust AR_Pagination.intCurrentPage, and footer button handlers pass straight through to
 * the matching UI_ methods.
 */
using System;
using System.Drawing;
using System.Windows.Forms;


using FontManagerClient.App_Code.Engine;
using FontManagerClient.App_Code.Module;

namespace FontManagerClient.App_Code.UI
{
    public partial class Form_Main : Form
    {
        #region UI

        /// <summary>
        /// Enter and Leave only swap the refresh image between its _1 hover state and its _0 normal
        /// state; the refresh itself runs on MouseUp.
        /// </summary>
        private void EV_PageF_Header_RefreshButtonPanel_MouseEnter(object sender, EventArgs e)
        {
            PageF_Header_RefreshButtonPanel.BackgroundImage = global::FontManagerClient.Properties.Resources.FontListRefresh_1;
        }

        private void EV_PageF_Header_RefreshButtonPanel_MouseLeave(object sender, EventArgs e)
        {
            PageF_Header_RefreshButtonPanel.BackgroundImage = global::FontManagerClient.Properties.Resources.FontListRefresh_0;
        }

        private void EV_PageF_Header_RefreshButtonPanel_MouseUp(object sender, MouseEventArgs e)
        {
            UI_Refresh();
        }

        private void EV_PageF_Content_Item_Paint(object sender, PaintEventArgs e)
        {
            Panel pl = (Panel)sender;

            // Only the top and bottom edges get a 1-pixel solid black line, so rows stacked one
            // under another read as a list split by horizontal rules.
            ControlPaint.DrawBorder(e.Graphics, pl.ClientRectangle,
                                     Color.Black, 1, ButtonBorderStyle.None,      // left
                                     Color.Black, 1, ButtonBorderStyle.Solid,     // top 
                                     Color.Black, 1, ButtonBorderStyle.None,      // right
                                     Color.Black, 1, ButtonBorderStyle.Solid);    // bottom 
        }

        private void EV_PageF_Content_Item_MouseUp(object sender, MouseEventArgs e)
        {
            Control ct = (Control)sender;
            UI_PageF_Content_SelectItem((Panel)ct);
        }

        private void EV_PageF_Content_Item_Child_MouseUp(object sender, MouseEventArgs e)
        {
            Control ct = (Control)sender;
            // The signal panel, name label and detail label sit directly in the row panel. Their
            // Parent is therefore the row, and clicking them selects the same row as clicking its
            // background.
            UI_PageF_Content_SelectItem((Panel)ct.Parent);
        }

        private void EV_PageF_Content_Item_ChildChild_MouseUp(object sender, MouseEventArgs e)
        {
            Control ct = (Control)sender;
            // The preview picture sits in the preview box, which sits in the row, so two Parent
            // steps reach the row.
            UI_PageF_Content_SelectItem((Panel)ct.Parent.Parent);
        }

        private void EV_PageF_Content_Item_DetailButtonPanel_MouseUp(object sender, MouseEventArgs e)
        {
            Control ct = (Control)sender;
            // Unlike the row handlers, this passes the expand button panel itself, not its row.
            UI_PageF_Content_Item_ShowHideDetail((Panel)ct);
        }

        private void EV_PageF_Content_Item_MessageLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (AR_Parameter.f_ActivateOrderListPage)
            {
                UI_OpenPage(PageO_Panel);
            }
        }

        private void EV_PageF_Footer_PageBar_Content_Item_PageNumLabel_MouseEnter(object sender, EventArgs e)
        {
            Control ct = (Control)sender;
            UI_PageF_Footer_PageBar_Content_MouseEnterItem((Label)ct);
        }

        private void EV_PageF_Footer_PageBar_Content_Item_PageNumLabel_MouseLeave(object sender, EventArgs e)
        {
            Control ct = (Control)sender;
            UI_PageF_Footer_PageBar_Content_MouseLeaveItem((Label)ct);
        }

        private void EV_PageF_Footer_PageBar_Content_Item_PageNumLabel_MouseClick(object sender, MouseEventArgs e)
        {
            Control ct = (Control)sender;
            int intTgtPageNum = 0;
            // Page labels carry their page number as Text, so the parse succeeds for them; text
            // that isn't a number is ignored and the page does not change.
            bool f_Parse = int.TryParse(ct.Text, out intTgtPageNum);
            if (f_Parse) { UI_PageF_TurnToSpecifyPage(intTgtPageNum); }
        }

        private void EV_PageF_Footer_PageBar_LastPageButtonLabel_MouseUp(object sender, MouseEventArgs e)
        {
            // Moves one page back. The pager draw hides this label on page 1, so it can't be
            // clicked there.
            UI_PageF_TurnToSpecifyPage((AR_Pagination.intCurrentPage - 1));
        }

        private void EV_PageF_Footer_PageBar_NextPageButtonLabel_MouseUp(object sender, MouseEventArgs e)
        {
            UI_PageF_TurnToSpecifyPage((AR_Pagination.intCurrentPage + 1));
        }

        private void EV_PageF_Footer_ApplyButton_Click(object sender, EventArgs e)
        {
            UI_PageF_Footer_ApplyButton_Click();
        }

        private void EV_PageF_Footer_LoadAllButton_Click(object sender, EventArgs e)
        {
            UI_PageF_Footer_LoadAllButton_Click();
        }

        private void EV_PageF_Footer_UnloadAllButton_Click(object sender, EventArgs e)
        {
            UI_PageF_Footer_UnloadAllButton_Click();
        }

        private void EV_PageF_Footer_JoinGroupButton_Click(object sender, EventArgs e)
        {
            UI_PageF_Footer_JoinGroupButton_Click();
        }

        private void EV_PageF_Footer_LeaveGroupButton_Click(object sender, EventArgs e)
        {
            UI_PageF_Footer_LeaveGroupButton_Click();
        }

        private void EV_PageF_ContentD1_Item_MouseEnter(object sender, EventArgs e)
        {
            Control ct = (Control)sender;
            UI_PageF_ContentD1_Item_MouseEnter((Panel)ct);
        }

        private void EV_PageF_ContentD1_Item_Child_MouseEnter(object sender, EventArgs e)
        {
            Control ct = (Control)sender;
            // In WinForms, moving the pointer from the group panel onto its name label raises
            // MouseLeave on the panel; forwarding the label's MouseEnter to the parent puts the
            // hover state back.
            UI_PageF_ContentD1_Item_MouseEnter((Panel)ct.Parent);
        }

        private void EV_PageF_ContentD1_Item_MouseLeave(object sender, EventArgs e)
        {
            Control ct = (Control)sender;
            UI_PageF_ContentD1_Item_MouseLeave((Panel)ct);
        }

        #endregion UI
    }
}
