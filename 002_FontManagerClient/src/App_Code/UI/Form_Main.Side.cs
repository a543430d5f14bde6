/*
 * Drives the main form's side panel. It handles hover highlighting, choosing a group or a grouping
 * method, the right-click menu, and adding, renaming and deleting custom groups. EV_ handlers cast
 * the sender to its item panel, or take the parent panel when the sender is a child control, and
 * pass it to UI_ methods. Those methods log the event, close menus and cancel any open edit before
 * they act. Edit state lives in AR_Parameter: f_GroupEditMode says whether an add or a rename is
 * open, and intEditingGroupL2Sequence is the index of the targeted item inside the custom group
 * box.
 */
using System;
using System.Collections.Generic;
using System.Management;
using System.Threading;
using System.Windows.Forms;
using System.Xml;

using FontManagerClient.App_Code.Engine;
using FontManagerClient.App_Code.Module;

namespace FontManagerClient.App_Code.UI
{
    public partial class Form_Main : Form, IMessageFilter
    {
        #region EV_Side

        private void EV_Side_Content2_ClassifyBox_EditingItem_GroupNameTextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar.Equals('\u001B'))
            {
                UI_Side_Content2_ClassifyBox_EditingItem_EditCancel();
                return;
            }

            if (e.KeyChar.Equals('\r'))
            {
                // The name is read by looking up the named text box in the sender's parent panel,
                // not by reading the sender itself.
                Panel pn = (Panel)((TextBox)sender).Parent;
                string strNewGroupName = ((TextBox)pn.Controls[AR_Parameter.strName_Side_Content2_ClassifyBox_EditingItem_GroupNameTextBox]).Text;
                if (!string.IsNullOrEmpty(strNewGroupName))
                {
                    UI_Side_Content2_ClassifyBox_EditingItem_EditFinish(strNewGroupName);
                    return;
                }
            }
        }
        /// <summary>
        /// Handlers without "Child" are wired to the item panel itself, so the sender is the panel.
        /// </summary>
        private void EV_Side_Menu_DeleteGroupItem_MouseEnter(object sender, EventArgs e)
        {
            Control sd = (Control)sender;
            UI_Side_Menu_DeleteGroupItem_MouseEnter((Panel)sd);
        }
        /// <summary>
        /// Child handlers take sd.Parent, so hovering over a label inside a menu item still
        /// highlights the whole item panel.
        /// </summary>
        private void EV_Side_Menu_DeleteGroupItem_Child_MouseEnter(object sender, EventArgs e)
        {
            Control sd = (Control)sender;
            UI_Side_Menu_DeleteGroupItem_MouseEnter((Panel)sd.Parent);
        }
        private void EV_Side_Menu_DeleteGroupItem_MouseLeave(object sender, EventArgs e)
        {
            Control sd = (Control)sender;
            UI_Side_Menu_DeleteGroupItem_MouseLeave((Panel)sd);
        }
        private void EV_Side_Menu_DeleteGroupItem_Child_MouseLeave(object sender, EventArgs e)
        {
            Control sd = (Control)sender;
            UI_Side_Menu_DeleteGroupItem_MouseLeave((Panel)sd.Parent);
        }
        /// <summary>
        /// Both delete MouseUp handlers ignore the sender. The target group comes from
        /// intEditingGroupL2Sequence, which was recorded when the right-click menu opened.
        /// </summary>
        private void EV_Side_Menu_DeleteGroupItem_MouseUp(object sender, MouseEventArgs e)
        {
            UI_Side_Menu_DeleteGroupItem_MouseUp();
            
        }
        private void EV_Side_Menu_DeleteGroupItem_Child_MouseUp(object sender, MouseEventArgs e)
        {
            UI_Side_Menu_DeleteGroupItem_MouseUp();
        }
        private void EV_Side_Menu_RenameGroupItem_MouseEnter(object sender, EventArgs e)
        {
            Control sd = (Control)sender;
            UI_Side_Menu_RenameGroupItem_MouseEnter((Panel)sd);
        }
        private void EV_Side_Menu_RenameGroupItem_Child_MouseEnter(object sender, EventArgs e)
        {
            Control sd = (Control)sender;
            UI_Side_Menu_RenameGroupItem_MouseEnter((Panel)sd.Parent);
        }
        private void EV_Side_Menu_RenameGroupItem_MouseLeave(object sender, EventArgs e)
        {
            Control sd = (Control)sender;
            UI_Side_Menu_RenameGroupItem_MouseLeave((Panel)sd);
        }
        private void EV_Side_Menu_RenameGroupItem_Child_MouseLeave(object sender, EventArgs e)
        {
            Control sd = (Control)sender;
            UI_Side_Menu_RenameGroupItem_MouseLeave((Panel)sd.Parent);
        }
        private void EV_Side_Menu_RenameGroupItem_MouseUp(object sender, MouseEventArgs e)
        {
            // The index passed here was stored by UI_Side_Content2_ClassifyBox_Item_OpenMenu when
            // the menu was opened on an item.
            UI_Side_Menu_RenameGroupItem_MouseUp(AR_Parameter.intEditingGroupL2Sequence);
        }
        private void EV_Side_Menu_RenameGroupItem_Child_MouseUp(object sender, MouseEventArgs e)
        {
            UI_Side_Menu_RenameGroupItem_MouseUp(AR_Parameter.intEditingGroupL2Sequence);
        }
        #endregion

        #region UI_Side

        #region mouse
        private void UI_Side_Content1_Item_MouseEnter(Panel pn)
        {
            pn.BackColor = AR_Parameter.colorLightGrey;
        }
        private void UI_Side_Content1_Item_MouseLeave(Panel pn)
        {
            pn.BackColor = AR_Parameter.colorBG;
        }
        /// <summary>
        /// Selects a top-level side item. It closes any open page, cancels an edit in progress,
        /// selects the group by the id in the panel's name, shows that item's label in the header
        /// path, and moves the selected-icon marker onto the item.
        /// </summary>
        private void UI_Side_Content1_Item_SelectGroup(Panel pn)
        {
            AR_Logger.LG_AddLog("\r\n");
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "---------------Event Start: Side-1 MouseUp---------------");
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "Main: Select Side-1. Switch FFL to selected group.");
            UI_OpenPage(null);
            UI1_CancelEditingGroup();

            // The group id is whatever follows the fixed panel-name prefix. For example, a panel
            // named prefix + "7" yields "7". The same id is then used to find the item's name
            // label.
            string strGroupId = pn.Name.Substring(AR_Parameter.strName_Side_Content1_Item_Panel.Length);
            UI1_SelectGroup(strGroupId, false);

            PageF_Header_PathLabel.Text = pn.Controls[AR_Parameter.strName_Side_Content1_Item_NameLabel + strGroupId].Text;

            // Set to -1 because this item is not in the custom group box, so no custom-box index
            // is active.
            AR_Parameter.intEditingGroupL2Sequence = -1;
            // Controls.Find searches all descendants of Side_Panel. Adding the marker panel to pn
            // moves it out of its previous item, because a WinForms control has only one parent.
            Panel pn_CurSel = (Panel)Side_Panel.Controls.Find(AR_Parameter.strName_Side_SelectedIconPanel, true)[0];
            pn.Controls.Add(pn_CurSel);
        }
        /// <summary>
        /// Toggles the grouping-method drop-down and places it beside the side panel. Left is
        /// border width + side width + splitter width. Top is border height + header height +
        /// content top + the caller's intShowPositionY.
        /// </summary>
        private void UI_Side_Content1_DropDownButtonPanel_Click(int intShowPositionY)
        {
            AR_Logger.LG_AddLog("\r\n");
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "---------------Event Start: Side-DropDownButton MouseUp---------------");
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "Main: Show/Hide Side-D");
            UI1_CloseAllMenu(Side_ContentD_Panel);
            UI1_CancelEditingGroup();

            Side_ContentD_Panel.Left = Form_Main.intBorderWa_Width + Form_Main.intSide_Width + Form_Main.intSplitter_Width;
            Side_ContentD_Panel.Top = Form_Main.intBorderNa_Height + Form_Main.intHeader_Height + Form_Main.intSide_Content_Panel_Top + intShowPositionY;
            // Toggling means a second click on the button hides the drop-down again.
            Side_ContentD_Panel.Visible = !Side_ContentD_Panel.Visible;
            Side_ContentD_Panel.Focus();
        }
        /// <summary>
        /// Starts adding a custom group by opening the name editor. If an add is already open it
        /// returns without opening a second editor. An open rename is cancelled first, so only one
        /// edit mode is active at a time.
        /// </summary>
        private void UI_Side_Content1_AddGroupButtonPanel_Click()
        {
            AR_Logger.LG_AddLog("\r\n");
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "---------------Event Start: Side-AddGroupButton MouseUp---------------");
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "Main: Click Side-D AddGroup: Show Side-2-B-EditItem, mode=add");
            UI1_CloseAllMenu(null);
            if (AR_Parameter.f_GroupEditMode.Equals(AR_Parameter.GroupEditMode.ADD_GROUP))
            {
                return;
            }
            if (AR_Parameter.f_GroupEditMode.Equals(AR_Parameter.GroupEditMode.RENAME_GROUP))
            {
                UI1_CancelEditingGroup();
            }
            AR_Parameter.f_GroupEditMode = AR_Parameter.GroupEditMode.ADD_GROUP;

            // The editor's position is the current number of controls in the custom box. For
            // example, with three items the editor goes at index 3, after the last one.
            int intGroupSequence = Side_Content2_Panel.Controls[AR_Parameter.strName_Side_Content2_ClassifyBox_Panel + AR_Parameter.strCustomGroupL1Sequence].Controls.Count;

            UI1_StartEditingGroup(intGroupSequence, AR_Parameter.strEditingGroupName_Default);
        }

        private void UI_Side_ContentD_Item_MouseEnter(Panel pn)
        {
            pn.BackColor = AR_Parameter.colorLightGrey;
        }
        private void UI_Side_ContentD_Item_MouseLeave(Panel pn)
        {
            pn.BackColor = AR_Parameter.colorBG;
        }
        /// <summary>
        /// Switches the side box to the grouping method named after the drop-down item's panel
        /// prefix, and shows that item's label in the header path.
        /// </summary>
        private void UI_Side_ContentD_Item_SelectClassifiedMethod(Panel pn)
        {
            AR_Logger.LG_AddLog("\r\n");
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "---------------Event Start: Side-Item MouseUp---------------");
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "Main: Click Side-D: Switch Side-2-B");
            UI1_CloseAllMenu(null);
            UI1_CancelEditingGroup();

            string strGroupId = pn.Name.Substring(AR_Parameter.strName_Side_ContentD_Item_Panel.Length);
            UI1_SelectGroupingMethod(strGroupId);
            PageF_Header_PathLabel.Text = pn.Controls[AR_Parameter.strName_Side_ContentD_Item_NameLabel + strGroupId].Text;
        }

        private void UI_Side_Content2_ClassifyBox_Item_MouseEnter(Panel pn)
        {
            pn.BackColor = AR_Parameter.colorLightGrey;
        }
        private void UI_Side_Content2_ClassifyBox_Item_MouseLeave(Panel pn)
        {
            pn.BackColor = AR_Parameter.colorBG;
        }
        /// <summary>
        /// Selects an item in the side classify box. The visibility of the custom group box is
        /// passed to UI1_SelectGroup as its second argument.
        /// </summary>
        private void UI_Side_Content2_ClassifyBox_Item_SelectGroup(Panel pn)
        {
            AR_Logger.LG_AddLog("\r\n");
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "---------------Event Start: Side-2 MouseUp---------------");
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "Main: Click(Left) Side-2: Switch FFL to selected group");
            UI_OpenPage(null);
            UI1_CancelEditingGroup();

            string strGroupId = pn.Name.Substring(AR_Parameter.strName_Side_Content2_ClassifyBox_Item_Panel.Length);
            UI1_SelectGroup(strGroupId, Side_Content2_Panel.Controls[AR_Parameter.strName_Side_Content2_ClassifyBox_Panel + AR_Parameter.strCustomGroupL1Sequence].Visible);

            // The header shows the control item's label, then " > ", then this item's label. For
            // example, "A" and "B" give "A > B".
            PageF_Header_PathLabel.Text = Side_Content1_Panel.Controls[AR_Parameter.strName_Side_Content1_ControlItem_Panel].Controls[AR_Parameter.strName_Side_Content1_ControlItem_NameLabel].Text
                + " > "
                + pn.Controls[AR_Parameter.strName_Side_Content2_ClassifyBox_Item_NameLabel + strGroupId].Text;

            // The item's index within its parent is kept so a later rename or delete can find the
            // same panel through Controls[index].
            AR_Parameter.intEditingGroupL2Sequence = pn.Parent.Controls.IndexOf(pn);
            // A failed lookup or move of the selected-icon marker is only logged as a warning
            // here; the selection above has already been applied.
            try
            {
                Panel pn_CurSel = (Panel)Side_Panel.Controls.Find(AR_Parameter.strName_Side_SelectedIconPanel, true)[0];
                pn.Controls.Add(pn_CurSel);
            }
            catch
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.WARNI, 0, "UI: SelectedIcon not found");
            }
        }
        /// <summary>
        /// Handles a right-click on a classify-box item. The item index is always recorded. The
        /// menu is shown only while the custom group box is visible.
        /// </summary>
        private void UI_Side_Content2_ClassifyBox_Item_OpenMenu(Panel pn, int x, int y)
        {
            AR_Logger.LG_AddLog("\r\n");
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "---------------Event Start: Side-2 MouseUp---------------");
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "Main: Click(Right) Side-2: Show Side-R");
            UI1_CloseAllMenu(null);
            UI1_CancelEditingGroup();

            AR_Parameter.intEditingGroupL2Sequence = pn.Parent.Controls.IndexOf(pn);

            if (Side_Content2_Panel.Controls[AR_Parameter.strName_Side_Content2_ClassifyBox_Panel + AR_Parameter.strCustomGroupL1Sequence].Visible)
            {
                // Menu coordinates add the side panel, content panel and item offsets to the click
                // point. For example, 0 + 10 + 40 + a click at x=5 gives Left 55.
                int intPosX = Side_Panel.Left + Side_Content2_Panel.Left + pn.Left + x;
                int intPosY = Side_Panel.Top + Side_Content2_Panel.Top + pn.Top + y;

                Side_Menu_Panel.Visible = true;
                Side_Menu_Panel.Left = intPosX;
                Side_Menu_Panel.Top = intPosY;
            }
        }

        /// <summary>
        /// Cancels the edit through the same close-menus-then-cancel sequence used before other
        /// side actions.
        /// </summary>
        private void UI_Side_Content2_ClassifyBox_EditingItem_EditCancel()
        {
            AR_Logger.LG_AddLog("\r\n");
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "---------------Event Start: Edit Canceled---------------");

            UI1_CloseAllMenu(null);
            UI1_CancelEditingGroup();
        }
        /// <summary>
        /// Finishes an add or rename. The editor panel is removed first, then the mode decides the
        /// action. The mode is reset to NONE afterwards in every case, so with mode NONE only the
        /// editor is removed.
        /// </summary>
        private void UI_Side_Content2_ClassifyBox_EditingItem_EditFinish(string strNewGroupName)
        {
            AR_Logger.LG_AddLog("\r\n");
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "---------------Event Start: Edit Finished---------------");

            UI1_CloseAllMenu(null);
            UI1_DelGroupNameEditPanel();

            if (AR_Parameter.f_GroupEditMode.Equals(AR_Parameter.GroupEditMode.ADD_GROUP))
            {
                UI1_AddGroup(strNewGroupName);
            }
            else if (AR_Parameter.f_GroupEditMode.Equals(AR_Parameter.GroupEditMode.RENAME_GROUP))
            {
                // The renamed item is found by the index stored when the rename started, not by
                // the editor's position.
                Panel pn_Item = (Panel)Side_Content2_Panel.Controls[AR_Parameter.strName_Side_Content2_ClassifyBox_Panel + AR_Parameter.strCustomGroupL1Sequence].Controls[AR_Parameter.intEditingGroupL2Sequence];
                string strGroupId = pn_Item.Name.Substring(AR_Parameter.strName_Side_Content2_ClassifyBox_Item_Panel.Length);
                UI1_RenameGroup(strGroupId, strNewGroupName);
            }

            AR_Parameter.f_GroupEditMode = AR_Parameter.GroupEditMode.NONE;
        }

        private void UI_Side_Menu_DeleteGroupItem_MouseEnter(Panel pn)
        {
            pn.BackColor = AR_Parameter.colorLightGrey;
        }
        private void UI_Side_Menu_DeleteGroupItem_MouseLeave(Panel pn)
        {
            pn.BackColor = AR_Parameter.colorBG;
        }
        /// <summary>
        /// Deletes the group at intEditingGroupL2Sequence on a background worker. It passes the
        /// group id and the item's name label text. If Lock_BgThreadRunning is already set, it
        /// shows a worker-running warning and starts nothing.
        /// </summary>
        private void UI_Side_Menu_DeleteGroupItem_MouseUp()
        {
            AR_Logger.LG_AddLog("\r\n");
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "---------------Event Start: Side-M-delete MouseUp---------------");
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "Main: Click Side-M-d: Delete group");
            UI1_CloseAllMenu(null);
            AR_Parameter.f_GroupEditMode = AR_Parameter.GroupEditMode.NONE;

            Panel pn_Item = (Panel)Side_Content2_Panel.Controls[AR_Parameter.strName_Side_Content2_ClassifyBox_Panel + AR_Parameter.strCustomGroupL1Sequence].Controls[AR_Parameter.intEditingGroupL2Sequence];
            string strGroupId = pn_Item.Name.Substring(AR_Parameter.strName_Side_Content2_ClassifyBox_Item_Panel.Length);
            string strSequence = pn_Item.Controls[AR_Parameter.strName_Side_Content2_ClassifyBox_Item_NameLabel + strGroupId].Text;
            if (!AR_Parameter.Lock_BgThreadRunning)
            {
                // The flag is set before doWork starts the worker; this method never clears it.
                AR_Parameter.Lock_BgThreadRunning = true;
                AR_Logger.LG_AddLog("\r\n");
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "---------------Event Start: Delete Group Button clicked---------------");
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "Main: Call worker to delete group");
                ThreadStart task = new ThreadStart(AR_AsyncWork.WK_DeleteGroup);
                doWork(task, new string[] { strGroupId, strSequence });

                AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "---------------Event Stop---------------");
                return;
            }
            UI1_ShowMessage(AR_MessageBox.MsgBoxMode.MODE_MESSAGE, AR_MessageBox.MsgBoxIcon.ICON_WARNING, AR_MessageBox.MsgBoxButtonSet.BUTTONSET_OK, string.Empty, AR_Parameter.PM_GetStringFromResource("strMsgGeneral_ErrWorkerRunning"), true);
        }

        private void UI_Side_Menu_RenameGroupItem_MouseEnter(Panel pn)
        {
            pn.BackColor = AR_Parameter.colorLightGrey;
        }
        private void UI_Side_Menu_RenameGroupItem_MouseLeave(Panel pn)
        {
            // Restores colorWhite, whereas the delete menu item and the other side items restore
            // colorBG.
            pn.BackColor = AR_Parameter.colorWhite;
        }
        /// <summary>
        /// Opens the name editor in rename mode on the item at intGroupSequence. The item's current
        /// label text goes where the add path passes strEditingGroupName_Default.
        /// </summary>
        private void UI_Side_Menu_RenameGroupItem_MouseUp(int intGroupSequence)
        {
            AR_Logger.LG_AddLog("\r\n");
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "---------------Event Start: Side-M-rename MouseUp---------------");
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "Main: Click Side-M: Rename group");
            UI1_CloseAllMenu(null);
            AR_Parameter.f_GroupEditMode = AR_Parameter.GroupEditMode.RENAME_GROUP;

            Panel pn_Item = (Panel)Side_Content2_Panel.Controls[AR_Parameter.strName_Side_Content2_ClassifyBox_Panel + AR_Parameter.strCustomGroupL1Sequence].Controls[intGroupSequence];
            string strGroupId = pn_Item.Name.Substring(AR_Parameter.strName_Side_Content2_ClassifyBox_Item_Panel.Length);
            string strGroupSequence = pn_Item.Controls[AR_Parameter.strName_Side_Content2_ClassifyBox_Item_NameLabel + strGroupId].Text;
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 1, "Show Side-2-c-e on group id=" + strGroupId);
            UI1_StartEditingGroup(intGroupSequence, strGroupSequence);
        }

        /// <summary>
        /// Removes and disposes the first editor panel found anywhere under Side_Content2_Panel.
        /// Nothing happens if no editor exists, so calling it twice is harmless.
        /// </summary>
        private void UI1_DelGroupNameEditPanel()
        {
            string strName_Side_Content2_ClassifyBox_EditingItem_Panel = AR_Parameter.strName_Side_Content2_ClassifyBox_EditingItem_Panel;
            Control[] cl_Find_ClassifyBoxItem = Side_Content2_Panel.Controls.Find(strName_Side_Content2_ClassifyBox_EditingItem_Panel, true);
            if (cl_Find_ClassifyBoxItem.Length > 0)
            {
                Panel pn_Item = (Panel)cl_Find_ClassifyBoxItem[0];
                pn_Item.Parent.Controls.Remove(pn_Item);
                pn_Item.Dispose();
            }
        }
        /// <summary>
        /// Creates a custom group and returns its id as a string, or string.Empty when no free id
        /// exists. It writes the group list XML and the group-font map, saves each, then draws the
        /// new item in the page list and in the side box.
        /// </summary>
        private string UI1_AddGroup(string strNewGroupName)
        {
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 1, "Add group: name=" + strNewGroupName);
            //Get group MIN id not existed
            int intNewGroupId = -1;
            int intMax = 0;
            // If the maximum cannot be parsed, intMax stays 0, the search never runs, and the
            // method returns string.Empty.
            int.TryParse(AR_GroupList.GROUPLIST_DATA_GROUP_ID_CUSTOM_MAX, out intMax);
            // Picks the smallest id from intCustomGroupId up to intMax (exclusive) that no group
            // node uses. For example, starting at 100 with 100, 101 and 103 taken, it picks 102.
            // Matching is textual against i.ToString().
            for (int i = AR_Parameter.intCustomGroupId; i < intMax; i++)
            {
                bool f_IdExist = false;
                for (int j = 0; j < AR_GroupList.xdGroupListDoc.ChildNodes[0].ChildNodes.Count; j++)
                {
                    string strGroupId = AR_GroupList.xdGroupListDoc.ChildNodes[0].ChildNodes[j].Attributes[AR_GroupList.GROUPLIST_ATTR_GROUP_GROUPID].Value;
                    if (i.ToString().Equals(strGroupId))
                    {
                        f_IdExist = true;
                        break;
                    }
                }

                if (!f_IdExist)
                {
                    intNewGroupId = i;
                    break;
                }
            }
            if (intNewGroupId < 0)
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, 1, "No available Custom Group ID left.");
                return string.Empty;
            }
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 1, "Add group: id=" + intNewGroupId.ToString() + ", name=" + strNewGroupName);
            //Get sequence MAX
            int intGroupSequence = 0;
            // Each sequence attribute has the form "L1,L2". Only entries with exactly two parts, a
            // numeric second part and the custom L1 value count. The new group gets the highest L2
            // plus one: custom entries at 1 and 4 give 5, and no custom entries give 1.
            for (int i = 0; i < AR_GroupList.xdGroupListDoc.ChildNodes[0].ChildNodes.Count; i++)
            {
                string strGroupSequence = AR_GroupList.xdGroupListDoc.ChildNodes[0].ChildNodes[i].Attributes[AR_GroupList.GROUPLIST_ATTR_GROUP_SEQUENCE].Value;
                string[] strSequenceDepth = strGroupSequence.Split(new char[] { ',' });
                if (strSequenceDepth.Length == 2)
                {
                    int intGroupSequence_Tmp = -1;
                    if (int.TryParse(strSequenceDepth[1], out intGroupSequence_Tmp))
                    {
                        if (strSequenceDepth[0].Equals(AR_Parameter.strCustomGroupL1Sequence))
                        {
                            if (intGroupSequence_Tmp > intGroupSequence)
                            {
                                intGroupSequence = intGroupSequence_Tmp;
                            }
                        }
                    }
                }
            }
            intGroupSequence++;
            // The same name goes into all four language attributes. Version, visible and
            // selectable take the GROUPLIST_DATA_*_NEW values, and the node is appended under the
            // document's first child before saving.
            XmlElement xeGroup = AR_GroupList.xdGroupListDoc.CreateElement(AR_GroupList.GROUPLIST_NODE_GROUP);
            xeGroup.SetAttribute(AR_GroupList.GROUPLIST_ATTR_GROUP_GROUPID, intNewGroupId.ToString());
            xeGroup.SetAttribute(AR_GroupList.GROUPLIST_ATTR_GROUP_SEQUENCE, AR_Parameter.strCustomGroupL1Sequence + "," + intGroupSequence.ToString());
            xeGroup.SetAttribute(AR_GroupList.GROUPLIST_ATTR_GROUP_NAMEENG, strNewGroupName);
            xeGroup.SetAttribute(AR_GroupList.GROUPLIST_ATTR_GROUP_NAMECHT, strNewGroupName);
            xeGroup.SetAttribute(AR_GroupList.GROUPLIST_ATTR_GROUP_NAMECHS, strNewGroupName);
            xeGroup.SetAttribute(AR_GroupList.GROUPLIST_ATTR_GROUP_NAMEJPN, strNewGroupName);
            xeGroup.SetAttribute(AR_GroupList.GROUPLIST_ATTR_GROUP_VERSION, AR_GroupList.GROUPLIST_DATA_VERSION_NEW);
            xeGroup.SetAttribute(AR_GroupList.GROUPLIST_ATTR_GROUP_VISIBLE, AR_GroupList.GROUPLIST_DATA_VISIBLE_NEW);
            xeGroup.SetAttribute(AR_GroupList.GROUPLIST_ATTR_GROUP_SELECTABLE, AR_GroupList.GROUPLIST_DATA_SELECTABLE_NEW);
            AR_GroupList.xdGroupListDoc.ChildNodes[0].AppendChild(xeGroup);
            AR_AsyncWork.AW_SaveGroupList();

            // The new map row is the id, "0", then one FALSE value per remaining column, so its
            // length matches row 0. For example, if row 0 has 10 entries, 8 FALSE values are
            // added. Row 0 must already exist.
            List<string> liGroupFontMap = new List<string>();
            liGroupFontMap.Add(intNewGroupId.ToString());
            liGroupFontMap.Add("0");

            for (int i = 0; i < AR_GroupList.listlistGroupFontMap[0].Count - 2; i++)
            {
                liGroupFontMap.Add(AR_GroupList.GROUPFONTMAP_DATA_FALSE);
            }
            AR_GroupList.listlistGroupFontMap.Add(liGroupFontMap);
            AR_AsyncWork.AW_SaveGroupFontMap();

            //PageF_ContentD1
            string strNewGroupId = intNewGroupId.ToString();
            // The item is drawn in both places, and the side box scrolls so the new item is
            // visible.
            UI1_PageF_ContentD1_Item_Draw(strNewGroupName, strNewGroupId);

            //Side_Content2B
            Panel pn_NewItem = UI1_Side_Content2_ClassifyBox_Item_Draw(strNewGroupName, strNewGroupId, AR_Parameter.strCustomGroupL1Sequence);
            ((Panel)pn_NewItem.Parent).ScrollControlIntoView(pn_NewItem);

            return strNewGroupId;
        }
        /// <summary>
        /// Renames a group in the stored data, saves the list, then updates the side label, the
        /// page list label and, if this item is the current selection, the header path.
        /// </summary>
        private void UI1_RenameGroup(string strGroupId, string strNewGroupName)
        {
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 1, "Rename group: id=" + strGroupId + ", name=" + strNewGroupName);
            AR_AsyncWork.AW_RenameGroup(strGroupId, strNewGroupName);
            AR_AsyncWork.AW_SaveGroupList();

            //refresh side-content2
            Panel pn_Item = (Panel)Side_Content2_Panel.Controls[AR_Parameter.strName_Side_Content2_ClassifyBox_Panel + AR_Parameter.strCustomGroupL1Sequence].Controls[AR_Parameter.intEditingGroupL2Sequence];
            Label lb_ItemName = (Label)pn_Item.Controls[AR_Parameter.strName_Side_Content2_ClassifyBox_Item_NameLabel + strGroupId];
            lb_ItemName.Text = strNewGroupName;

            //refresh PageF-ContentD1
            Label lb_Header_Path = (Label)PageF_ContentD1_Panel.Controls[Form_Main_PageF_Layout.strName_PageF_ContentD1_Item_Panel + strGroupId].Controls[Form_Main_PageF_Layout.strName_PageF_ContentD1_Item_Name_Label + strGroupId];
            lb_Header_Path.Text = strNewGroupName;

            //refresh CurSel
            Panel pn_CurSel = (Panel)Side_Panel.Controls.Find(AR_Parameter.strName_Side_SelectedIconPanel, true)[0];
            // The header is rewritten only when the selected-icon marker sits inside the renamed
            // item, meaning that item is the current selection.
            if (pn_Item.Controls.Contains(pn_CurSel))
            {
                PageF_Header_PathLabel.Text = Side_Content1_Panel.Controls[AR_Parameter.strName_Side_Content1_ControlItem_Panel].Controls[AR_Parameter.strName_Side_Content1_ControlItem_NameLabel].Text
                + " > "
                + strNewGroupName;
            }
        }
        /// <summary>
        /// Adds the current selection to the group when f_JoinOrLeave is true, or removes it when
        /// false, and saves the group-font map.
        /// </summary>
        private void UI1_JoinOrLeaveGroup(string strGroupId, bool f_JoinOrLeave)
        {
            if (f_JoinOrLeave)
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 1, "Join group: id=" + strGroupId);
            }
            else
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 1, "Leave group: id=" + strGroupId);
            }
            //Join or leave group
            AR_AsyncWork.AW_JoinOrLeaveGroup(strGroupId, f_JoinOrLeave);
            AR_AsyncWork.AW_SaveGroupFontMap();

            // The font list selection is cleared only when no background worker is marked as
            // running.
            if (!AR_Parameter.Lock_BgThreadRunning)
            {
                UI1_ClearFontListSelection();
            }

            // Both footer buttons are greyed and disabled after every join or leave, whatever the
            // current selection.
            PageF_Footer_JoinGroupButton.BackColor = AR_Parameter.colorLightGrey;
            PageF_Footer_JoinGroupButton.Enabled = false;
            PageF_Footer_LeaveGroupButton.BackColor = AR_Parameter.colorLightGrey;
            PageF_Footer_LeaveGroupButton.Enabled = false;
        }
        #endregion
        #endregion

    }
}
