/*
 * Builds and switches the main form's side navigation from the group list XML document.
 * UI_Side_Draw with an empty argument clears and rebuilds everything: selectable level-one groups
 * become rows in the top list, non-selectable ones become drop-down entries that each own a
 * scrollable classification box, and nested groups become rows inside the box named by their first
 * sequence element. With a sequence argument it only shows that box, hides the others and retitles
 * the control row. Controls are found again later by name, so every builder names its panel and
 * label with a fixed prefix plus a group id or sequence. Mouse events on a row panel and on its
 * label both go to the same panel-based handlers.
 */
using System;
using System.Drawing;
using System.IO.Pipes;
using System.Management;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using FontManagerClient.App_Code.Engine;
using FontManagerClient.App_Code.Module;
using FontManagerClient.Properties;
namespace FontManagerClient.App_Code.UI { public partial class Form_Main : Form, IMessageFilter {
// Interaction: changes visibilities of all components
private void UI_Side_Draw(string strSetGroupUiIndex) { // sequence = null: init     sequence != null: change
    // Every call, whether it rebuilds or switches, greys out and disables the footer page's
    // join-group button; nothing in this method enables it again.
    PageF_Footer_JoinGroupButton.BackColor = AR_Parameter.colorLightGrey;
    PageF_Footer_JoinGroupButton.Enabled = false;
    #region [Create]
    // A null or empty argument means a full rebuild. The argument is then reused as the sequence
    // of the box to open, and the loop below fills it in from the first drop-down group it meets.
    if (string.IsNullOrEmpty(strSetGroupUiIndex)) {
        // Clearing these containers lets the builders below compute each row's Top from the
        // current child count, so rows stack again from zero. The footer list height starts at
        // zero here and is read again at the layout step below to place the second footer panel.
        Side_Content1_Panel.Controls.Clear();
        Side_Content2_Panel.Controls.Clear();
        Side_ContentD_Panel.Controls.Clear();
        PageF_ContentD1_Panel.Controls.Clear();
        PageF_ContentD1_Panel.Height = 0;
        string strSelectedGroupName = string.Empty;
        // Left panel
        for (int intParentCounter = 0; intParentCounter < AR_GroupList.xdGroupListDoc.ChildNodes[0].ChildNodes.Count; intParentCounter++) {
            XmlNode xnGroupItem = AR_GroupList.xdGroupListDoc.ChildNodes[0].ChildNodes[intParentCounter];
            string strGroupName = string.Empty;
            // Picks the display-name attribute for the configured language; English and any
            // unmatched language both read the English attribute.
            if (AR_Parameter.LANGUAGE_ZHTW.Equals(AR_UserConfig.strLanguage)) {
                strGroupName = xnGroupItem.Attributes[AR_GroupList.GROUPLIST_ATTR_GROUP_NAMECHT].Value;
            } else if (AR_Parameter.LANGUAGE_ZHCN.Equals(AR_UserConfig.strLanguage)) {
                strGroupName = xnGroupItem.Attributes[AR_GroupList.GROUPLIST_ATTR_GROUP_NAMECHS].Value;
            } else if (AR_Parameter.LANGUAGE_JP.Equals(AR_UserConfig.strLanguage)) {
                strGroupName = xnGroupItem.Attributes[AR_GroupList.GROUPLIST_ATTR_GROUP_NAMEJPN].Value;
            } else if (AR_Parameter.LANGUAGE_EN.Equals(AR_UserConfig.strLanguage)) {
                strGroupName = xnGroupItem.Attributes[AR_GroupList.GROUPLIST_ATTR_GROUP_NAMEENG].Value;
            } else {
                strGroupName = xnGroupItem.Attributes[AR_GroupList.GROUPLIST_ATTR_GROUP_NAMEENG].Value;
            }
            string strGroupId = xnGroupItem.Attributes[AR_GroupList.GROUPLIST_ATTR_GROUP_GROUPID].Value;
            string strSequence = xnGroupItem.Attributes[AR_GroupList.GROUPLIST_ATTR_GROUP_SEQUENCE].Value;
            // A flag counts as set only when its attribute reads Y in either case; any other value
            // gives false.
            bool f_Selectable = ("Y".Equals(xnGroupItem.Attributes[AR_GroupList.GROUPLIST_ATTR_GROUP_SELECTABLE].Value.ToUpper())) ? true : false;
            bool f_Visible = ("Y".Equals(xnGroupItem.Attributes[AR_GroupList.GROUPLIST_ATTR_GROUP_VISIBLE].Value.ToUpper())) ? true : false;
            // A sequence with one element marks a level-one entry, and more elements mark a nested
            // group. For example, a sequence of 3,5 puts the row into the box made for sequence 3.
            string[] strSequenceItems = strSequence.Split(',');
            // Hidden groups are skipped completely, so they get no row, box or stored id.
            if (f_Visible) {
                if (strSequenceItems.Length == 1) {
                    // A selectable level-one group becomes a row in the top list; a non-selectable
                    // one becomes a drop-down entry with its own classification box.
                    if (f_Selectable) {
                        UI1_Side_Content1_Item_Draw(strGroupName, strGroupId);
                    } else {
                        UI1_Side_ContentD_Item_Draw(strGroupName, strSequence);
                        // The group whose id equals the configured custom group id has its
                        // sequence stored in shared state. Later code, in this method and in the
                        // editing row builder, finds the custom box by this stored sequence, so
                        // the list must contain that group.
                        if (AR_Parameter.intCustomGroupId.ToString().Equals(strGroupId)) {
                            AR_Parameter.strCustomGroupL1Sequence = strSequence;
                            // The entry and its label were just created by
                            // UI1_Side_ContentD_Item_Draw under these names, so both lookups find
                            // them, and both get the same hint.
                            Panel p = (Panel)(Side_ContentD_Panel.Controls[AR_Parameter.strName_Side_ContentD_Item_Panel + AR_Parameter.strCustomGroupL1Sequence]);
                            MainForm_ToolTip.SetToolTip(p, AR_Parameter.PM_GetStringFromResource("Side_ContentD_CustomItem_Hint"));
                            Label l = (Label)(p.Controls[AR_Parameter.strName_Side_ContentD_Item_NameLabel + AR_Parameter.strCustomGroupL1Sequence]);
                            MainForm_ToolTip.SetToolTip(l, AR_Parameter.PM_GetStringFromResource("Side_ContentD_CustomItem_Hint"));
                        }
                        // right main group
                        UI1_Side_Content2_ClassifyBox_Draw(strSequence);
                        // Only the first drop-down group passes this test, because the assignment
                        // makes the argument non-empty. That group's box is opened after the
                        // build, and its name labels the control row.
                        if (string.IsNullOrEmpty(strSetGroupUiIndex)) {
                            strSetGroupUiIndex = strSequence;
                            strSelectedGroupName = strGroupName;
                        }
                    }
                } else {
                    // Creates the row inside the box named by the first sequence element and
                    // passes the group id, so the row can be found again by name.
                    UI1_Side_Content2_ClassifyBox_Item_Draw(strGroupName, strGroupId, strSequenceItems[0]);
                }
            }
        }
        // first item on group panel
        UI1_Side_Content1_ControlItem_Draw(strSelectedGroupName);
        // Mirrors every row of the custom group box into the footer page list and reads each row's
        // id back from its panel name. For example, a panel named with the item prefix followed by
        // 12 yields the id 12, which also names its label.
        for (int intCounter = 0; intCounter < Side_Content2_Panel.Controls[AR_Parameter.strName_Side_Content2_ClassifyBox_Panel + AR_Parameter.strCustomGroupL1Sequence].Controls.Count; intCounter++) {
            Panel p = (Panel)(Side_Content2_Panel.Controls[AR_Parameter.strName_Side_Content2_ClassifyBox_Panel + AR_Parameter.strCustomGroupL1Sequence].Controls[intCounter]);
            string strGroupId = p.Name.Substring(AR_Parameter.strName_Side_Content2_ClassifyBox_Item_Panel.Length);
            string strGroupName = p.Controls[AR_Parameter.strName_Side_Content2_ClassifyBox_Item_NameLabel + strGroupId].Text;
            UI1_PageF_ContentD1_Item_Draw(strGroupName, strGroupId);
        }
        // The second footer panel is stacked directly under the first, and both it and the outer
        // panel take the first panel's width.
        PageF_ContentD1_Panel.Left = 0;
        PageF_ContentD1_Panel.Top = 0;
        PageF_ContentD2_Panel.Left = 0;
        PageF_ContentD2_Panel.Top = PageF_ContentD1_Panel.Height;
        PageF_ContentD2_Panel.Width = PageF_ContentD1_Panel.Width;
        PageF_ContentD_Panel.Width = PageF_ContentD1_Panel.Width;
        // open first group
        for (int intCounter=0; intCounter<Side_Content2_Panel.Controls.Count; intCounter++) {
            Side_Content2_Panel.Controls[intCounter].Visible = false;
        }
        Side_Content2_Panel.Controls[AR_Parameter.strName_Side_Content2_ClassifyBox_Panel + strSetGroupUiIndex].Visible = true;
        UI2_ResizeSide();
        UI2_ResizeBody();
        // selected mark on the first item
        if (Side_Panel.Controls.Count > 0) {
            // The blue marker is created only here and is afterwards just moved between parents.
            // It goes into the first row of the top list, centred vertically: with a row height of
            // 40 and a marker height of 20, its Top is (40 - 20) / 2 = 10.
            Panel p_SelectedIconPanel = new Panel();
            p_SelectedIconPanel.Name = AR_Parameter.strName_Side_SelectedIconPanel;
            p_SelectedIconPanel.Width = intSide_SelectedIconPanel_Width;
            p_SelectedIconPanel.Height = intSide_SelectedIconPanel_Height;
            p_SelectedIconPanel.Top = (intSide_Content1_Item_Panel_Height - intSide_SelectedIconPanel_Height) / 2;
            p_SelectedIconPanel.Left = intSide_SelectedIconPanel_Left;
            p_SelectedIconPanel.BackColor = AR_Parameter.colorBlue;
            Side_Content1_Panel.Controls[0].Controls.Add(p_SelectedIconPanel);
            p_SelectedIconPanel.BringToFront();
        }
        // The search scope starts as the id of the first child node in the document, whether or
        // not that group is visible.
        AR_Parameter.strSearchGroupId = AR_GroupList.xdGroupListDoc.ChildNodes[0].ChildNodes[0].Attributes[AR_GroupList.GROUPLIST_ATTR_GROUP_GROUPID].Value;
    } else { // sequence != null: change
        // 取得 id, name
        AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 2, "Switch box to " + strSetGroupUiIndex);
        // Switch mode shows the box for the given sequence and hides every other box. Each
        // drop-down entry's name ends with its sequence, so stripping the entry prefix gives the
        // name of the box to hide.
        Side_Content2_Panel.Controls[AR_Parameter.strName_Side_Content2_ClassifyBox_Panel + strSetGroupUiIndex].Show();
        for (int intCounter = 0; intCounter < Side_ContentD_Panel.Controls.Count; intCounter++) {
            string strSequenceItemTemp = Side_ContentD_Panel.Controls[intCounter].Name.Substring(AR_Parameter.strName_Side_ContentD_Item_Panel.Length);
            if (!strSetGroupUiIndex.Equals(strSequenceItemTemp)) {
                Side_Content2_Panel.Controls[AR_Parameter.strName_Side_Content2_ClassifyBox_Panel + strSequenceItemTemp].Hide();
            }
        }
        // The chosen entry's label text is copied onto the control row, so that row names the
        // classification now open.
        Panel itemPanel = (Panel)(Side_ContentD_Panel.Controls[AR_Parameter.strName_Side_ContentD_Item_Panel + strSetGroupUiIndex]);
        Label itemName = (Label)(itemPanel.Controls[AR_Parameter.strName_Side_ContentD_Item_NameLabel + strSetGroupUiIndex]);

        // 改變控制項上的名稱
        Panel controlItemPanel = (Panel)(Side_Content1_Panel.Controls[AR_Parameter.strName_Side_Content1_ControlItem_Panel]);
        Label controlItemLabel = (Label)(controlItemPanel.Controls[AR_Parameter.strName_Side_Content1_ControlItem_NameLabel]);
        controlItemLabel.Text = itemName.Text;
        // Find searches all descendants and takes the first match, so the marker made during the
        // full build must still exist. Adding it to the control row moves it there, because a
        // Windows Forms control has only one parent at a time.
        Panel p_SelectedIconPanel = (Panel)(Side_Panel.Controls.Find(AR_Parameter.strName_Side_SelectedIconPanel, true)[0]);
        controlItemPanel.Controls.Add(p_SelectedIconPanel);
    }

    // 是否出現"新增群組的按鈕"
    AR_Parameter.f_AllowLeaveGroup = false;
    // Runs after both branches. Leaving a group is disallowed again, and the add-group button is
    // visible only while the custom group's box is the one shown.
    Panel plsAddGroupButton = (Panel)(Side_Content1_Panel.Controls.Find(AR_Parameter.strName_Side_Content1_ControlItem_AddGroupButtonPanel, true)[0]);
    MainForm_ToolTip.SetToolTip(plsAddGroupButton, AR_Parameter.PM_GetStringFromResource("Side_Content1_ControlItem_AddGroupPanel_Hint"));
    Panel p_CustomGroup = (Panel)(Side_Content2_Panel.Controls[AR_Parameter.strName_Side_Content2_ClassifyBox_Panel + AR_Parameter.strCustomGroupL1Sequence]);
    plsAddGroupButton.Visible = p_CustomGroup.Visible;
    #endregion [Create]
}
#region Side
/// <summary>
/// Appends a row for a selectable group at the bottom of the top list. Rows stack by the list's
/// current child count: with a row height of 40, the third row gets Top 2 × 40 = 80. The panel and
/// label are named with a prefix plus the group id, and both get enter, leave and release handlers
/// so the whole row reacts. The list's height then grows to the new row's bottom.
/// </summary>
private void UI1_Side_Content1_Item_Draw(string strGroupName, string strGroupId) { // parent item
    // panel
    Panel itemPanel = new Panel();
    itemPanel.Width = Side_Panel.Width;
    itemPanel.Height = intSide_Content1_Item_Panel_Height;
    itemPanel.Left = intSide_Content_Panel_Left;
    itemPanel.Top = intSide_Content1_Item_Panel_Height * Side_Content1_Panel.Controls.Count;
    itemPanel.Name = AR_Parameter.strName_Side_Content1_Item_Panel + strGroupId;
    itemPanel.MouseEnter += new EventHandler(EV_Side_Content1_Item_MouseEnter);
    itemPanel.MouseLeave += new EventHandler(EV_Side_Content1_Item_MouseLeave);
    itemPanel.MouseUp += new MouseEventHandler(EV_Side_Content1_Item_MouseUp);
    // label
    Label itemName = new Label();
    itemName.Text = strGroupName;
    itemName.UseCompatibleTextRendering = true;
    itemName.Font = AR_Parameter.ftSide_Level_0;
    itemName.TextAlign = ContentAlignment.MiddleLeft;
    itemName.Height = intSide_Content1_Item_NameLabal_Height;
    itemName.Left = intSide_Content1_Item_NameLabal_Left;
    // Centres the label vertically in its row; every row builder in this file uses the same
    // formula.
    itemName.Top = (itemPanel.Height - itemName.Height)/2;
    itemName.Name = AR_Parameter.strName_Side_Content1_Item_NameLabel + strGroupId;
    itemName.MouseEnter += new EventHandler(EV_Side_Content1_Item_Child_MouseEnter);
    itemName.MouseLeave += new EventHandler(EV_Side_Content1_Item_Child_MouseLeave);
    itemName.MouseUp += new MouseEventHandler(EV_Side_Content1_Item_Child_MouseUp);
    itemPanel.Controls.Add(itemName);
    // Add To Panel
    Side_Content1_Panel.Controls.Add(itemPanel);
    // Set Height
    Side_Content1_Panel.Height = itemPanel.Bottom;
}
/// <summary>
/// Appends the control row, which shows the open classification's name, a drop-down arrow and an
/// add-group button. Its panel and label have fixed names with no id, so name lookups elsewhere
/// expect exactly one such row. Afterwards it widens the side panel if the label and both icons
/// would not fit, and moves the splitter to match.
/// </summary>
private void UI1_Side_Content1_ControlItem_Draw(string strGroupName) {
    // panel
    Panel itemPanel = new Panel();
    itemPanel.Width = Side_Panel.Width;
    itemPanel.Height = intSide_Content1_Item_Panel_Height;
    itemPanel.Left = intSide_Content_Panel_Left;
    itemPanel.Top = intSide_Content1_Item_Panel_Height * Side_Content1_Panel.Controls.Count;
    itemPanel.Name = AR_Parameter.strName_Side_Content1_ControlItem_Panel;
    // label
    Label itemName = new Label();
    itemName.Text = strGroupName;
    itemName.UseCompatibleTextRendering = true;
    itemName.Font = AR_Parameter.ftSide_Level_0;
    itemName.TextAlign = ContentAlignment.MiddleLeft;
    itemName.Height = intSide_Content1_Item_NameLabal_Height;
    itemName.Left = intSide_Content1_Item_NameLabal_Left;
    itemName.Top = (itemPanel.Height - itemName.Height) / 2;
    itemName.Name = AR_Parameter.strName_Side_Content1_ControlItem_NameLabel;
    itemPanel.Controls.Add(itemName);
    // Add To Panel
    Side_Content1_Panel.Controls.Add(itemPanel);
    // Set Height
    Side_Content1_Panel.Height = itemPanel.Bottom;
    // autozsized icon
    Panel dropDownIconPanel = new Panel();
    dropDownIconPanel.Name = AR_Parameter.strName_Side_Content1_ControlItem_DropDownIconPanel;
    dropDownIconPanel.Width = intSide_Content1_ControlItem_DropDownIconPanel_Width;
    dropDownIconPanel.Height = intSide_Content1_ControlItem_DropDownIconPanel_Height;
    // The arrow is placed from the row's right edge, not from the label, so its position depends
    // on the row width.
    dropDownIconPanel.Left = itemPanel.Width - intSide_Content1_ControlItem_DropDownIconPanel_AnchorRight;
    dropDownIconPanel.Top = (intSide_Content1_Item_Panel_Height - intSide_Content1_ControlItem_DropDownIconPanel_Height)/2;
    dropDownIconPanel.BackgroundImageLayout = ImageLayout.Stretch;
    dropDownIconPanel.BackgroundImage = FontManagerClient.Properties.Resources.GroupList_Arrow_Right;
    dropDownIconPanel.MouseUp += new MouseEventHandler(EV_Side_Content1_ControlItem_DropDownButtonPanel_MouseUp);
    itemPanel.Controls.Add(dropDownIconPanel);
    dropDownIconPanel.BringToFront();
    // fixed position icon
    Panel p_RightControlButtonPanel = new Panel();
    p_RightControlButtonPanel.Name = AR_Parameter.strName_Side_Content1_ControlItem_AddGroupButtonPanel;
    p_RightControlButtonPanel.Width = intSide_Content1_ControlItem_AddGroupButtonPanel_Width;
    p_RightControlButtonPanel.Height = intSide_Content1_ControlItem_AddGroupButtonPanel_Height;
    // The add button sits to the left of the arrow, offset by the arrow's width plus its own gap.
    p_RightControlButtonPanel.Left = itemPanel.Width - dropDownIconPanel.Width - intSide_Content1_ControlItem_AddGroupButtonPanel_RelativeRight;
    p_RightControlButtonPanel.Top = (intSide_Content1_Item_Panel_Height - intSide_Content1_ControlItem_AddGroupButtonPanel_Height) / 2;
    p_RightControlButtonPanel.BackgroundImageLayout = ImageLayout.Stretch;
    p_RightControlButtonPanel.BackgroundImage = FontManagerClient.Properties.Resources.GroupList_Add;
    p_RightControlButtonPanel.MouseUp += new MouseEventHandler(EV_Side_Content1_ControlItem_AddGroupButtonPanel_MouseUp);
    itemPanel.Controls.Add(p_RightControlButtonPanel);
    p_RightControlButtonPanel.BringToFront();
    // Change Width
    intSide_WidthMin = itemName.Right + intSide_Content1_ControlItem_DropDownIconPanel_Width + intSide_Content1_ControlItem_DropDownIconPanel_AnchorRight + intSide_Content1_ControlItem_AddGroupButtonPanel_Width + intSide_Content1_ControlItem_AddGroupButtonPanel_RelativeRight;
    if (intSide_Width < intSide_WidthMin) { // check width min
        intSide_Width = intSide_WidthMin;
    }
    Side_Panel.Width = intSide_Width;
    // The splitter follows the side panel's right edge, shifted by the border width.
    Frame_SplitterPanel.Left = intBorderWa_Width + intSide_Width;
}
/// <summary>
/// Appends a drop-down entry for a non-selectable level-one group; its names end with the group's
/// sequence instead of a group id. The panel width is derived from the label's width: with paddings
/// of 12 on each side and an 80-pixel label, it is 12 + 80 + 12 = 104. The drop-down list's height
/// then grows to include the entry.
/// </summary>
private void UI1_Side_ContentD_Item_Draw(string strGroupName, string strSequenceItem) { // first item
    // panel
    Panel p = new Panel();
    p.Name = AR_Parameter.strName_Side_ContentD_Item_Panel + strSequenceItem;
    p.Height = intSide_Content1_Item_Panel_Height;
    p.Left = 0;
    p.Top = intSide_Content1_Item_Panel_Height * Side_ContentD_Panel.Controls.Count;
    p.MouseEnter += new EventHandler(EV_Side_ContentD_Item_MouseEnter);
    p.MouseLeave += new EventHandler(EV_Side_ContentD_Item_MouseLeave);
    p.MouseUp += new MouseEventHandler(EV_Side_ContentD_Item_MouseUp);
    // label
    Label label = new Label();
    label.Name = AR_Parameter.strName_Side_ContentD_Item_NameLabel + strSequenceItem;
    label.Text = strGroupName;
    label.UseCompatibleTextRendering = true;
    label.Font = AR_Parameter.ftSide_Level_1;
    label.TextAlign = ContentAlignment.MiddleLeft;
    label.Height = intSide_Content1_Item_NameLabal_Height;
    // With AutoSize on, the label's size follows its text, which is why the panel width below is
    // read from the label.
    label.AutoSize = true;
    label.Left = intSide_ContentD_Item_NameLabel_Left;
    label.Top = (p.Height - label.Height) / 2;
    label.MouseEnter += new EventHandler(EV_Side_ContentD_Item_Child_MouseEnter);
    label.MouseLeave += new EventHandler(EV_Side_ContentD_Item_Child_MouseLeave);
    label.MouseUp += new MouseEventHandler(EV_Side_ContentD_Item_Child_MouseUp);
    p.Controls.Add(label);
    // Add To Panel
    p.Width = intSide_ContentD_Item_NameLabel_Left + label.Width + intSide_ContentD_Item_NameLabel_Right;
    Side_ContentD_Panel.Controls.Add(p);
    // Set Height
    Side_ContentD_Panel.Height = p.Bottom;
}
/// <summary>
/// Creates the scrollable box for one level-one sequence. Every box fills the whole content panel
/// at the same position, so visibility alone decides which one the user sees.
/// </summary>
private void UI1_Side_Content2_ClassifyBox_Draw(string strSequenceItem) { // classify content box
    // panel
    Panel p = new Panel();
    p.Name = AR_Parameter.strName_Side_Content2_ClassifyBox_Panel + strSequenceItem;
    p.Width = Side_Content2_Panel.Width;
    p.Height = Side_Content2_Panel.Height;
    p.Left = intSide_Content_Panel_Left;
    p.Top = 0;
    p.HorizontalScroll.Maximum = 0;
    p.AutoScroll = true;
    Side_Content2_Panel.Controls.Add(p);
}
/// <summary>
/// Adds a nested group row to an existing box and returns it. AutoScrollPosition is zero or
/// negative once the box is scrolled, and adding it keeps new rows in their unscrolled slot. With
/// three rows of height 40 and the box scrolled down by 50, Top is 3 × 40 − 50 = 70, which is still
/// the fourth slot in content coordinates.
/// </summary>
private Panel UI1_Side_Content2_ClassifyBox_Item_Draw(string strGroupName, string strGroupId, string strSequence) {
    // get box
    Panel p_Box = (Panel)(Side_Content2_Panel.Controls[AR_Parameter.strName_Side_Content2_ClassifyBox_Panel + strSequence]);
    // panel
    Panel itemPanel = new Panel();
    itemPanel.Name = AR_Parameter.strName_Side_Content2_ClassifyBox_Item_Panel + strGroupId;
    itemPanel.Width = Side_Content2_Panel.Width - intSide_Content2_ClassifyBox_Item_AnchorRight;
    itemPanel.Height = intSide_Content1_Item_Panel_Height;
    itemPanel.Left = intSide_Content_Panel_Left + p_Box.AutoScrollPosition.X;
    itemPanel.Top = intSide_Content1_Item_Panel_Height * p_Box.Controls.Count + p_Box.AutoScrollPosition.Y;
    itemPanel.MouseEnter += new EventHandler(EV_Side_Content2_ClassifyBox_Item_MouseEnter);
    itemPanel.MouseLeave += new EventHandler(EV_Side_Content2_ClassifyBox_Item_MouseLeave);
    itemPanel.MouseUp += new MouseEventHandler(EV_Side_Content2_ClassifyBox_Item_MouseUp);
    // label
    Label itemName = new Label();
    itemName.Name = AR_Parameter.strName_Side_Content2_ClassifyBox_Item_NameLabel + strGroupId;
    itemName.Text = strGroupName;
    itemName.UseCompatibleTextRendering = true;
    itemName.Font = AR_Parameter.ftSide_Level_1;
    itemName.TextAlign = ContentAlignment.MiddleLeft;
    // The label width comes from the maximum side width, so the name is not cut off when the side
    // panel widens. The label is indented one level further than top-list labels.
    itemName.Width = intSide_WidthMax - intSide_Content1_Item_NameLabal_Left ; 
    itemName.Height = intSide_Content1_Item_NameLabal_Height;
    itemName.Left = intSide_Content1_Item_NameLabal_Left + intSide_Content1_Item_NameLabal_LevelSpacing;
    itemName.Top = (itemPanel.Height - itemName.Height) / 2;
    itemName.MouseEnter += new EventHandler(EV_Side_Content2_ClassifyBox_Item_Child_MouseEnter);
    itemName.MouseLeave += new EventHandler(EV_Side_Content2_ClassifyBox_Item_Child_MouseLeave);
    itemName.MouseUp += new MouseEventHandler(EV_Side_Content2_ClassifyBox_Item_Child_MouseUp);
    itemPanel.Controls.Add(itemName);
    // Add
    p_Box.Controls.Add(itemPanel);
    return itemPanel;
}
/// <summary>
/// Builds an inline editor row, a text box prefilled with the default name plus an OK button,
/// inside the custom group's box at row index intGroupSequence2.
/// </summary>
private void UI1_Side_Content2_ClassifyBox_EditingItem_Draw(int intGroupSequence2, string strNewGroupName_Default) {
    // panel
    Panel itemPanel = new Panel();
    itemPanel.Name = AR_Parameter.strName_Side_Content2_ClassifyBox_EditingItem_Panel;
    // TextBox
    TextBox newGroupNameTextBox = new TextBox();
    newGroupNameTextBox.Name = AR_Parameter.strName_Side_Content2_ClassifyBox_EditingItem_GroupNameTextBox;
    newGroupNameTextBox.Text = strNewGroupName_Default;
    newGroupNameTextBox.Font = AR_Parameter.ftSide_NewGroup;
    // Button
    Button plsOkGroupName = new Button();
    plsOkGroupName.Name = AR_Parameter.strName_Side_Content2_ClassifyBox_EditingItem_OkButton;
    plsOkGroupName.Text = "OK";
    plsOkGroupName.TextAlign = ContentAlignment.MiddleCenter;
    plsOkGroupName.FlatStyle = FlatStyle.Flat;
    plsOkGroupName.Font = AR_Parameter.ftSide_NewGroup;
    plsOkGroupName.Click += new EventHandler(EV_Side_Content2_ClassifyBox_EditingItem_OkButton_Click);
    // Add
    itemPanel.Controls.Add(newGroupNameTextBox);
    itemPanel.Controls.Add(plsOkGroupName);
    // The row is added to the box before it is sized, because its width and left position use the
    // parent's width and scroll offset.
    Panel p_CustomGroup = (Panel)(Side_Content2_Panel.Controls[AR_Parameter.strName_Side_Content2_ClassifyBox_Panel + AR_Parameter.strCustomGroupL1Sequence]);
    p_CustomGroup.Controls.Add(itemPanel);
    // Set size and position
    itemPanel.Width = itemPanel.Parent.Width - intSide_Content2_ClassifyBox_Item_AnchorRight;
    itemPanel.Left = intSide_Content_Panel_Left + ((Panel)itemPanel.Parent).AutoScrollPosition.X;
    // The text box takes the width left over after the level indent, the label offset, the OK
    // button and room for a vertical scroll bar. The button is placed right after it and takes the
    // text box's height, and the row height copies that height too.
    newGroupNameTextBox.Width = itemPanel.Width - intSide_Content1_Item_NameLabal_LevelSpacing - intSide_Content1_Item_NameLabal_Left - intSide_Content2_ClassifyBox_EditingItem_OkButton_Width - intSide_Content2_ClassifyBox_ScrollBarWidth;
    newGroupNameTextBox.Left = intSide_Content1_Item_NameLabal_Left + intSide_Content1_Item_NameLabal_LevelSpacing;
    newGroupNameTextBox.Top = 0;
    newGroupNameTextBox.KeyPress += new KeyPressEventHandler(EV_Side_Content2_ClassifyBox_EditingItem_GroupNameTextBox_KeyPress);
    plsOkGroupName.Width = intSide_Content2_ClassifyBox_EditingItem_OkButton_Width;
    plsOkGroupName.Height = newGroupNameTextBox.Height;
    plsOkGroupName.Left = newGroupNameTextBox.Right;
    plsOkGroupName.Top = newGroupNameTextBox.Top;
    itemPanel.Height = newGroupNameTextBox.Height;
    // Top uses the requested row index and the box's scroll offset, as the nested row builder
    // does. BringToFront puts the editor above any row in that slot, and focus goes to the text
    // box so the user can type.
    itemPanel.Top = intSide_Content1_Item_Panel_Height * intGroupSequence2 + ((Panel)itemPanel.Parent).AutoScrollPosition.Y;
    itemPanel.BringToFront();
    newGroupNameTextBox.Focus();
}

//當滑鼠移進最上層的按鈕時，呼叫的函式
private void EV_Side_Content1_Item_MouseEnter(Object sender, EventArgs e) {
    // Panel handlers pass the row itself, and the matching label handlers pass the label's parent,
    // so the pointer over either part drives the same row logic.
    Control selectedButton = (Control)sender;
    UI_Side_Content1_Item_MouseEnter((Panel)selectedButton);
}
//當滑鼠移進最上層的文字時，呼叫的函式
private void EV_Side_Content1_Item_Child_MouseEnter(Object sender, EventArgs e) {
    Control selectedButton = (Control)sender;
    UI_Side_Content1_Item_MouseEnter((Panel)(selectedButton.Parent));
}
//當滑鼠離開按鈕的事件，呼叫的函式
private void EV_Side_Content1_Item_MouseLeave(object sender, EventArgs e) {
    Control selectedButton = (Control)sender;
    UI_Side_Content1_Item_MouseLeave((Panel)selectedButton);
}
//當滑鼠離開按鈕的事件，呼叫的函式
private void EV_Side_Content1_Item_Child_MouseLeave(object sender, EventArgs e) {
    Control selectedButton = (Control)sender;
    UI_Side_Content1_Item_MouseLeave((Panel)(selectedButton.Parent));
}
//當滑鼠移上子群組按鈕時觸發
private void EV_Side_Content1_Item_MouseUp(object sender, MouseEventArgs e) {
    // Selection happens on mouse release, whichever button is released.
    Control selectedButton = (Control)sender;
    UI_Side_Content1_Item_SelectGroup((Panel)selectedButton);
}
private void EV_Side_Content1_Item_Child_MouseUp(object sender, MouseEventArgs e) {
    Control selectedButton = (Control)sender;
    UI_Side_Content1_Item_SelectGroup((Panel)(selectedButton.Parent));
}
//MouseUp：展開收回函式
private void EV_Side_Content1_ControlItem_DropDownButtonPanel_MouseUp(object sender, MouseEventArgs e) {
    // The arrow's parent is the control row, and that row's Top is passed to the drop-down logic.
    Panel selectedButton = (Panel)sender;
    UI_Side_Content1_DropDownButtonPanel_Click((selectedButton.Parent).Top);
}
private void EV_Side_Content1_ControlItem_AddGroupButtonPanel_MouseUp(object sender, MouseEventArgs e) {
    UI_Side_Content1_AddGroupButtonPanel_Click();
}
private void EV_Side_ContentD_Item_MouseEnter(Object sender, EventArgs e) {
    Control selectedButton = (Control)sender;
    UI_Side_ContentD_Item_MouseEnter((Panel)(selectedButton));
}
private void EV_Side_ContentD_Item_Child_MouseEnter(Object sender, EventArgs e) {
    Control selectedButton = (Control)sender;
    UI_Side_ContentD_Item_MouseEnter((Panel)(selectedButton.Parent));
}

private void EV_Side_ContentD_Item_MouseLeave(Object sender, EventArgs e) {
    Control selectedButton = (Control)sender;
    UI_Side_ContentD_Item_MouseLeave((Panel)(selectedButton));
}

private void EV_Side_ContentD_Item_Child_MouseLeave(Object sender, EventArgs e) {
    Control selectedButton = (Control)sender;
    UI_Side_ContentD_Item_MouseLeave((Panel)(selectedButton.Parent));
}

/// <summary>
/// These handlers take EventArgs but are attached as mouse handlers, which C# allows because
/// MouseEventArgs derives from EventArgs. They react to any button.
/// </summary>
private void EV_Side_ContentD_Item_MouseUp(Object sender, EventArgs e) {
    Control selectedButton = (Control)sender;
    UI_Side_ContentD_Item_SelectClassifiedMethod((Panel)selectedButton);
}
private void EV_Side_ContentD_Item_Child_MouseUp(Object sender, EventArgs e) {
    Control selectedButton = (Control)sender;
    UI_Side_ContentD_Item_SelectClassifiedMethod((Panel)(selectedButton.Parent));
}

//當滑鼠移進最上層的按鈕時，呼叫的函式
private void EV_Side_Content2_ClassifyBox_Item_MouseEnter(Object sender, EventArgs e) {
    Control selectedButton = (Control)sender;
    UI_Side_Content2_ClassifyBox_Item_MouseEnter((Panel)selectedButton);
}
//當滑鼠移進最上層的文字時，呼叫的函式
private void EV_Side_Content2_ClassifyBox_Item_Child_MouseEnter(Object sender, EventArgs e) {
    Control selectedButton = (Control)sender;
    UI_Side_Content2_ClassifyBox_Item_MouseEnter((Panel)(selectedButton.Parent));
}
//當滑鼠離開按鈕的事件，呼叫的函式
private void EV_Side_Content2_ClassifyBox_Item_MouseLeave(object sender, EventArgs e) {
    Control selectedButton = (Control)sender;
    UI_Side_Content2_ClassifyBox_Item_MouseLeave((Panel)selectedButton);
}
//當滑鼠離開按鈕的事件，呼叫的函式
private void EV_Side_Content2_ClassifyBox_Item_Child_MouseLeave(object sender, EventArgs e) {
    Control selectedButton = (Control)sender;
    UI_Side_Content2_ClassifyBox_Item_MouseLeave((Panel)(selectedButton.Parent));
}
//當滑鼠移上子群組按鈕時觸發
private void EV_Side_Content2_ClassifyBox_Item_MouseUp(object sender, MouseEventArgs e) {
    Control selectedButton = (Control)sender;
    // Releasing the left button selects the group, and releasing the right button opens its menu
    // at the pointer position in row coordinates. Other buttons do nothing.
    if (e.Button.Equals(MouseButtons.Left)) {
        UI_Side_Content2_ClassifyBox_Item_SelectGroup((Panel)selectedButton);
    } else if(e.Button.Equals(MouseButtons.Right)) {
        UI_Side_Content2_ClassifyBox_Item_OpenMenu((Panel)selectedButton, e.X, e.Y);
    }
}
private void EV_Side_Content2_ClassifyBox_Item_Child_MouseUp(object sender, MouseEventArgs e) {
    Control selectedButton = (Control)sender;
    if (e.Button.Equals(MouseButtons.Left)) {
        UI_Side_Content2_ClassifyBox_Item_SelectGroup((Panel)(selectedButton.Parent));
    } else if (e.Button.Equals(MouseButtons.Right)) {
        // The pointer position is relative to the label, so the label's offset is added to express
        // it in row coordinates: a label at Left 20 clicked at X 5 gives 25.
        UI_Side_Content2_ClassifyBox_Item_OpenMenu((Panel)(selectedButton.Parent), selectedButton.Left+e.X, selectedButton.Top+e.Y);
    }
}

private void EV_Side_Content2_ClassifyBox_EditingItem_OkButton_Click(Object sender, EventArgs e) {
    // Reads the text from the editor row that holds the clicked button. An empty name is ignored,
    // and nothing else happens.
    Panel itemPanel = (Panel)((Button)sender).Parent;
    string strInsertGroupName = ((TextBox)itemPanel.Controls[AR_Parameter.strName_Side_Content2_ClassifyBox_EditingItem_GroupNameTextBox]).Text;
    if (!string.IsNullOrEmpty(strInsertGroupName)) {
        UI_Side_Content2_ClassifyBox_EditingItem_EditFinish(strInsertGroupName);
    }
}
#endregion
} }
