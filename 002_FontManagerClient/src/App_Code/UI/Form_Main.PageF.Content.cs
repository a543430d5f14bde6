/*
 * Drives the font-list page (PageF) of the main form: it toggles an item's selection, shows or
 * hides an item's details, and handles the footer buttons for apply, select all, deselect all,
 * join group and leave group. It also covers the group drop-down (ContentD) with its new-group
 * text box, and the entry into the search page (PageS) with part of that page's drawing. Item
 * controls are linked by name: each child is named with a layout prefix plus the item's position
 * on the page, so the suffix of a clicked panel finds its siblings and, through the pagination
 * offset, its font-list entry. Selection state is kept in the shared XML font-list document, and
 * after each toggle a recount updates the header and footer. AR_Parameter.Lock_BgThreadRunning
 * blocks selection changes and decides whether the apply button starts the background worker or
 * sends it an abort signal.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using FontManagerClient.App_Code;
using FontManagerClient.App_Code.Engine;
using FontManagerClient.App_Code.Lib;
using FontManagerClient.App_Code.Module;
using FontManagerClient;

namespace FontManagerClient.App_Code.UI
{
    public partial class Form_Main : Form, IMessageFilter
    {
        /// <summary>
        /// Passes a child control's leave to its parent row panel, so leaving a label inside a
        /// group row clears the row's highlight the same way leaving the row itself does.
        /// </summary>
        void EV_PageF_ContentD1_Item_Child_MouseLeave(object sender, EventArgs e)
        {
            Control ctl = (Control)sender;
            UI_PageF_ContentD1_Item_MouseLeave((Panel)ctl.Parent);
        }

        /// <summary>
        /// Clicking the row panel itself joins the selected fonts to that row's group; the child
        /// handler below passes the click to the parent row instead.
        /// </summary>
        void EV_PageF_ContentD1_Item_MouseUp(object sender, MouseEventArgs e)
        {
            Control ctl = (Control)sender;
            UI_PageF_ContentD1_Item_JoinGroup((Panel)ctl);
        }

        void EV_PageF_ContentD1_Item_Child_MouseUp(object sender, MouseEventArgs e)
        {
            Control ctl = (Control)sender;
            UI_PageF_ContentD1_Item_JoinGroup((Panel)ctl.Parent);
        }

        /// <summary>
        /// An empty name is ignored, so the OK button does nothing until some text has been typed.
        /// </summary>
        void EV_PageF_ContentD2_EditGroupOkButton_Click(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(this.PageF_ContentD2_EditGroupTextBox.Text))
            {
                UI_PageF_ContentD2_EditGroup_EditFinish(this.PageF_ContentD2_EditGroupTextBox.Text);
            }
        }

        /// <summary>
        /// Escape (27) clears the box without creating a group; Enter (13) acts like the OK button
        /// and likewise needs non-empty text.
        /// </summary>
        void EV_PageF_ContentD2_EditGroupTextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            char chrKeyChar = e.KeyChar;
            if (chrKeyChar.Equals((char)27))
            {
                UI_PageF_ContentD2_EditGroup_EditClear();
            }
            else if (e.KeyChar.Equals((char)13) && !string.IsNullOrEmpty(this.PageF_ContentD2_EditGroupTextBox.Text))
            {
                UI_PageF_ContentD2_EditGroup_EditFinish(this.PageF_ContentD2_EditGroupTextBox.Text);
            }
        }

        void UI_PageF_TurnToSpecifyPage(int intPageNum)
        {
            UI_PageF_Draw(intPageNum, true);
        }

        /// <summary>
        /// Toggles the selection of one item on the current page. The item's name suffix is mapped
        /// to a filtered-list entry, and that entry's node in the XML document holds the state,
        /// which is flipped and written back. The item is then restyled: an unselected item is
        /// white with black text, _0 icons and the normal preview, and a selected item is blue with
        /// white text, _1 icons and the opposite preview. While the background lock is held nothing
        /// is toggled, and a warning is shown instead.
        /// </summary>
        void UI_PageF_Content_SelectItem(Panel D_PageF_Content_Item_Panel)
        {
            // These two calls run before the lock check, so menus close and group editing ends
            // even when the toggle is refused.
            UI1_CloseAllMenu(null);
            UI1_CancelEditingGroup();

            if (!AR_Parameter.Lock_BgThreadRunning)
            {
                // Example: with 20 fonts per page, on page 3 a suffix of "4" gives offset (3 - 1)
                // * 20 + 4 = 44 in the filtered list.
                string strItemPos = D_PageF_Content_Item_Panel.Name.Substring(Form_Main_PageF_Layout.strName_PageF_Content_Item_Panel.Length);
                int intFLOffset = (AR_Pagination.intCurrentPage - 1) * AR_Pagination.intFontsPerPage + int.Parse(strItemPos);

                string strFontId = AR_FontList.ltFilteredFontList[intFLOffset].strFontId;
                // Two different indexes are used: intFLOffset points into the filtered list, while
                // intFontIndexInFL is the position of the font's node among the XML root's
                // children. That second index is the one used for every read and write of the
                // selection state below.
                int intFLAbsolutePos = AR_FontList.ltFilteredFontList[intFLOffset].intFontIndexInFL;

                string strSigName = Form_Main_PageF_Layout.strName_PageF_Content_Item_Signal_Panel + strItemPos;
                string strFnLbName = Form_Main_PageF_Layout.strName_PageF_Content_Item_FontName_Label + strItemPos;
                string strFDLbName = Form_Main_PageF_Layout.strName_PageF_Content_Item_FontDetail_Label + strItemPos;
                string strDTBtName = Form_Main_PageF_Layout.strName_PageF_Content_Item_DetailExpandButton_Panel + strItemPos;
                string strPrevName = Form_Main_PageF_Layout.strName_PageF_Content_Item_FontPreviewBox_PreviewPic_Panel + strItemPos;


                // Find with true searches all descendants, and [0] throws if no control has the
                // name, so the layout must create every child of an item with the same position
                // suffix.
                Panel D_PageF_Content_Item_Signal_Panel = (Panel)D_PageF_Content_Item_Panel.Controls.Find(strSigName, true)[0];
                Label D_PageF_Content_Item_FontName_Label = (Label)D_PageF_Content_Item_Panel.Controls.Find(strFnLbName, true)[0];
                Label D_PageF_Content_Item_FontDetail_Label = (Label)D_PageF_Content_Item_Panel.Controls.Find(strFDLbName, true)[0];
                Panel D_PageF_Content_Item_DetailButtonPanel = (Panel)D_PageF_Content_Item_Panel.Controls.Find(strDTBtName, true)[0];
                Panel D_PageF_Content_Item_FontPreviewBox_PreviewPic_Panel = (Panel)D_PageF_Content_Item_Panel.Controls.Find(strPrevName, true)[0];


                // If the text is not a number, TryParse leaves 0, so the font falls to the default
                // branch and becomes selected.
                int intItemSelectStatus = 0;
                int.TryParse(AR_FontList.xdFontListDoc.ChildNodes[0].ChildNodes[intFLAbsolutePos].SelectSingleNode(AR_FontList.FONTLIST_NODE_ISSELECTED).InnerText, out intItemSelectStatus);

                switch (intItemSelectStatus)
                {
                    // Status 1 is treated as selected, so this branch deselects the item and
                    // styles it on the white background.
                    case 1:
                        #region load signal #
                        // The signal icon shows the font's loading state: blue for loaded (or a
                        // failed unload), green for a queued or in-progress change, light grey for
                        // unloaded (or a failed load). Unknown states fall back to green. The _0
                        // icons suit the white background and the _1 icons the blue one.
                        switch (AR_FontList.ltFilteredFontList[intFLOffset].enumLoadingStatus)
                        {
                            case AR_FontList.LoadingStatus.LOADED:
                            case AR_FontList.LoadingStatus.UNLOAD_FAILED:
                                D_PageF_Content_Item_Signal_Panel.BackgroundImage = Properties.Resources.Signal_Blue_0;
                                break;
                            case AR_FontList.LoadingStatus.LOAD_QUEUEING:
                            case AR_FontList.LoadingStatus.UNLOAD_QUEUEING:
                            case AR_FontList.LoadingStatus.LOAD_PROCESSING:
                            case AR_FontList.LoadingStatus.UNLOAD_PROCESSING:
                                D_PageF_Content_Item_Signal_Panel.BackgroundImage = Properties.Resources.Signal_Green_0;
                                break;
                            case AR_FontList.LoadingStatus.UNLOADED:
                            case AR_FontList.LoadingStatus.LOAD_FAILED:
                                D_PageF_Content_Item_Signal_Panel.BackgroundImage = Properties.Resources.Signal_LightGrey_0;
                                break;

                            default:
                                D_PageF_Content_Item_Signal_Panel.BackgroundImage = Properties.Resources.Signal_Green_0;
                                break;

                        }
                        #endregion load signal #

                        #region load background #
                        D_PageF_Content_Item_Panel.BackColor = AR_Parameter.colorWhite;
                        D_PageF_Content_Item_FontName_Label.ForeColor = AR_Parameter.colorBlack;
                        D_PageF_Content_Item_FontDetail_Label.ForeColor = AR_Parameter.colorBlack;

                        // The detail button keeps its plus or minus meaning, chosen from whether
                        // the detail label is visible, and only switches to the icon set that
                        // suits the new background.
                        if (D_PageF_Content_Item_FontDetail_Label.Visible)
                        {
                            D_PageF_Content_Item_DetailButtonPanel.BackgroundImage = Properties.Resources.FontListDetail_Minus_0;
                        }
                        else
                        {
                            D_PageF_Content_Item_DetailButtonPanel.BackgroundImage = Properties.Resources.FontListDetail_Plus_0;
                        }

                        // Previews are per-font PNG files named by font id, with one folder for
                        // the white background and an opposite folder for the blue one. Any
                        // failure, such as a missing or unreadable file, shows the unavailable
                        // placeholder, and in that case the preview's back color is left as it
                        // was.
                        try
                        {
                            D_PageF_Content_Item_FontPreviewBox_PreviewPic_Panel.BackgroundImage = Image.FromStream(System.IO.File.OpenRead(AR_Path.strFontPreviewPathN + "\\" + strFontId + ".png"));
                            D_PageF_Content_Item_FontPreviewBox_PreviewPic_Panel.BackColor = AR_Parameter.colorWhite;
                        }
                        catch
                        {
                            D_PageF_Content_Item_FontPreviewBox_PreviewPic_Panel.BackgroundImage = Properties.Resources.previewUnavailble;
                        }
                        #endregion load background #

                        // The new state is stored as the string form of the constant, the same
                        // text that is parsed above on the next toggle.
                        AR_FontList.xdFontListDoc.ChildNodes[0].ChildNodes[intFLAbsolutePos].SelectSingleNode(AR_FontList.FONTLIST_NODE_ISSELECTED).InnerText = AR_FontList.FONTLIST_DATA_ISSELECTED_EMPTY.ToString();
                        break;
                    // Every status other than 1, including the 0 left by a failed parse, selects
                    // the item.
                    default:
                        #region load signal #
                        switch (AR_FontList.ltFilteredFontList[intFLOffset].enumLoadingStatus)
                        {
                            case AR_FontList.LoadingStatus.LOADED:
                            case AR_FontList.LoadingStatus.UNLOAD_FAILED:
                                D_PageF_Content_Item_Signal_Panel.BackgroundImage = Properties.Resources.Signal_Blue_1;
                                break;
                            case AR_FontList.LoadingStatus.LOAD_QUEUEING:
                            case AR_FontList.LoadingStatus.UNLOAD_QUEUEING:
                            case AR_FontList.LoadingStatus.LOAD_PROCESSING:
                            case AR_FontList.LoadingStatus.UNLOAD_PROCESSING:
                                D_PageF_Content_Item_Signal_Panel.BackgroundImage = Properties.Resources.Signal_Green_1;
                                break;
                            case AR_FontList.LoadingStatus.UNLOADED:
                            case AR_FontList.LoadingStatus.LOAD_FAILED:
                                D_PageF_Content_Item_Signal_Panel.BackgroundImage = Properties.Resources.Signal_LightGrey_1;
                                break;

                            default:
                                D_PageF_Content_Item_Signal_Panel.BackgroundImage = Properties.Resources.Signal_Green_1;
                                break;

                        }
                        #endregion load signal #

                        #region load background #
                        D_PageF_Content_Item_Panel.BackColor = AR_Parameter.colorBlue;
                        D_PageF_Content_Item_FontName_Label.ForeColor = AR_Parameter.colorWhite;
                        D_PageF_Content_Item_FontDetail_Label.ForeColor = AR_Parameter.colorWhite;

                        if (D_PageF_Content_Item_FontDetail_Label.Visible)
                        {
                            D_PageF_Content_Item_DetailButtonPanel.BackgroundImage = Properties.Resources.FontListDetail_Minus_1;
                        }
                        else
                        {
                            D_PageF_Content_Item_DetailButtonPanel.BackgroundImage = Properties.Resources.FontListDetail_Plus_1;
                        }

                        try
                        {
                            D_PageF_Content_Item_FontPreviewBox_PreviewPic_Panel.BackgroundImage = Image.FromStream(System.IO.File.OpenRead(AR_Path.strFontPreviewOppositePathN + "\\" + strFontId + ".png"));
                            D_PageF_Content_Item_FontPreviewBox_PreviewPic_Panel.BackColor = AR_Parameter.colorBlue;
                        }
                        catch
                        {
                            D_PageF_Content_Item_FontPreviewBox_PreviewPic_Panel.BackgroundImage = Properties.Resources.previewUnavailble;
                        }
                        #endregion load background #

                        AR_FontList.xdFontListDoc.ChildNodes[0].ChildNodes[intFLAbsolutePos].SelectSingleNode(AR_FontList.FONTLIST_NODE_ISSELECTED).InnerText = AR_FontList.FONTLIST_DATA_ISSELECTED_SELECTED.ToString();
                        break;
                }

                // The recount drives the header label and the two group buttons, so they reflect
                // the state after this toggle.
                int intSelectedFontCount = AR_AsyncWork.AW_CalculateSelectedFonts();

                if (!this.PageF_Header_ProgressLabel.Visible)
                {
                    this.PageF_Header_ProgressLabel.Visible = true;
                }

                this.PageF_Header_ProgressLabel.Text = AR_Parameter.PM_GetStringFromResource("strFliFontNum", intSelectedFontCount.ToString());
                // The label's Left is set after its text changes, so its right edge stays
                // intProgress_AnchorRight from the panel's right edge; for example, a width of
                // 800, a label width of 120 and an anchor of 10 give Left = 670.
                this.PageF_Header_ProgressLabel.Left = this.PageF_Header_Panel.Width - this.PageF_Header_ProgressLabel.Width - Form_Main.intProgress_AnchorRight;

                this.PageF_Footer_JoinGroupButton.BackColor = intSelectedFontCount > 0 ? AR_Parameter.colorBG : AR_Parameter.colorLightGrey;
                this.PageF_Footer_JoinGroupButton.Enabled = intSelectedFontCount > 0;

                // Leaving a group needs both the configuration flag and at least one selected
                // font; joining needs only the selection.
                bool f_AllowLeftGroup = AR_Parameter.f_AllowLeaveGroup && (intSelectedFontCount > 0);
                this.PageF_Footer_LeaveGroupButton.BackColor = f_AllowLeftGroup ? AR_Parameter.colorBG : AR_Parameter.colorLightGrey;
                this.PageF_Footer_LeaveGroupButton.Enabled = f_AllowLeftGroup;
            }
            else
            {
                UI1_ShowMessage(AR_MessageBox.MsgBoxMode.MODE_MESSAGE, AR_MessageBox.MsgBoxIcon.ICON_WARNING, AR_MessageBox.MsgBoxButtonSet.BUTTONSET_OK, string.Empty, AR_Parameter.PM_GetStringFromResource("strMsgGeneral_ErrWorkerRunning"), true);
            }
        }

        /// <summary>
        /// Flips the visibility of the item's detail label and moves the expand button so it
        /// follows whatever is shown. For example, with the name label's Right at 300, a relative
        /// offset of 8 and a detail width of 150, the button goes to 458 when details are shown and
        /// back to 308 when hidden. These controls are searched from the whole form rather than
        /// from the item panel.
        /// </summary>
        void UI_PageF_Content_Item_ShowHideDetail(Panel D_PageF_Content_Item_DetailButtonPanel)
        {
            string strItemPos = D_PageF_Content_Item_DetailButtonPanel.Name.Substring(Form_Main_PageF_Layout.strName_PageF_Content_Item_DetailExpandButton_Panel.Length);
            Label D_PageF_Content_Item_FontDetail_Label = (Label)this.Controls.Find(Form_Main_PageF_Layout.strName_PageF_Content_Item_FontDetail_Label + strItemPos, true)[0];
            Label D_PageF_Content_Item_FontName_Label = (Label)this.Controls.Find(Form_Main_PageF_Layout.strName_PageF_Content_Item_FontName_Label + strItemPos, true)[0];

            D_PageF_Content_Item_FontDetail_Label.Visible = !D_PageF_Content_Item_FontDetail_Label.Visible;

            if (D_PageF_Content_Item_FontDetail_Label.Visible)
            {
                D_PageF_Content_Item_DetailButtonPanel.Left = D_PageF_Content_Item_FontName_Label.Right + Form_Main_PageF_Layout.int_PageF_Content_Item_FontDetail_Label_RelativeLeft + D_PageF_Content_Item_FontDetail_Label.Width;
                // Uses the _1 icons when the detail label's back color equals colorBlue, and the
                // _0 icons otherwise.
                if (D_PageF_Content_Item_FontDetail_Label.BackColor == AR_Parameter.colorBlue)
                {
                    D_PageF_Content_Item_DetailButtonPanel.BackgroundImage = Properties.Resources.FontListDetail_Minus_1;
                }
                else
                {
                    D_PageF_Content_Item_DetailButtonPanel.BackgroundImage = Properties.Resources.FontListDetail_Minus_0;
                }
            }
            else
            {
                D_PageF_Content_Item_DetailButtonPanel.Left = D_PageF_Content_Item_FontName_Label.Right + Form_Main_PageF_Layout.int_PageF_Content_Item_FontDetail_Label_RelativeLeft;
                if (D_PageF_Content_Item_FontDetail_Label.BackColor == AR_Parameter.colorBlue)
                {
                    D_PageF_Content_Item_DetailButtonPanel.BackgroundImage = Properties.Resources.FontListDetail_Plus_1;
                }
                else
                {
                    D_PageF_Content_Item_DetailButtonPanel.BackgroundImage = Properties.Resources.FontListDetail_Plus_0;
                }
            }
        }

        /// <summary>
        /// Hover styling for page-bar labels: black text in the highlight font on enter, light grey
        /// in the normal font on leave.
        /// </summary>
        void UI_PageF_Footer_PageBar_Content_MouseEnterItem(Label lb)
        {
            lb.ForeColor = AR_Parameter.colorBlack;
            lb.Font = AR_Parameter.ftPageF_Footer_HighLight;
        }

        void UI_PageF_Footer_PageBar_Content_MouseLeaveItem(Label lb)
        {
            lb.ForeColor = AR_Parameter.colorLightGrey;
            lb.Font = AR_Parameter.ftPageF_Footer;
        }

        /// <summary>
        /// The apply button doubles as a cancel button, and the lock decides which it does. When
        /// the lock is held, the method only raises the worker and downloader abort flags; it
        /// neither waits for the thread nor releases the lock here.
        /// </summary>
        void UI_PageF_Footer_ApplyButton_Click()
        {
            AR_Logger.LG_AddLog("\r\n");
            if (AR_Parameter.Lock_BgThreadRunning)
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "---------------Event Start: ApplyButton clicked (Abort)---------------");

                AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "Main: Abort Worker");

                AR_AsyncWork.f_WorkAbort = true;
                AR_Downloader.f_DownloadAbort = true;

                AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "Main: Abort signal has been sent");
            }
            else
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "---------------Event Start: ApplyButton clicked (Apply)---------------");

                // The lock is taken before counting. If there is nothing to apply it is released
                // at the end of the else branch; on the worker path this method leaves it set.
                AR_Parameter.Lock_BgThreadRunning = true;

                int intSelectedFonts;
                intSelectedFonts = AR_AsyncWork.AW_CalculateSelectedFonts();
                if (intSelectedFonts > 0)
                {
                    AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "Main: Call worker to apply changes");

                    // Resets the shared progress state and changes the button into its cancel form
                    // before the worker starts, so the header shows the connecting text at once.
                    AR_AsyncWork.longProgress = 0;
                    AR_AsyncWork.strProgress = AR_Parameter.PM_GetStringFromResource("strFliProgressConnecting");
                    this.PageF_Footer_ApplyButton.Text = AR_Parameter.PM_GetStringFromResource("strApplyButtonCancel");
                    this.PageF_Footer_ApplyButton.ForeColor = AR_Parameter.colorMediumGrey;
                    this.PageF_Header_ProgressLabel.Text = AR_AsyncWork.strProgress;
                    this.PageF_Header_ProgressLabel.Left = this.PageF_Header_Panel.Width - this.PageF_Header_ProgressLabel.Width - Form_Main.intProgress_AnchorRight;

                    // Clears any abort flag left by an earlier cancel, so the new run does not see
                    // it as a request to stop.
                    AR_AsyncWork.f_WorkAbort = false;
                    // WK_ApplyChanges is handed to doWork as a ThreadStart.
                    doWork((new ThreadStart(AR_AsyncWork.WK_ApplyChanges)));
                }
                else
                {
                    AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "Main: No change. Nothing to be applied");
                    UI1_ShowMessage(AR_MessageBox.MsgBoxMode.MODE_MESSAGE, AR_MessageBox.MsgBoxIcon.ICON_INFO, AR_MessageBox.MsgBoxButtonSet.BUTTONSET_OK, string.Empty, AR_Parameter.PM_GetStringFromResource("strFliProgressResultEmpty"), true);
                AR_Parameter.Lock_BgThreadRunning = false;
            }
            }

            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "---------------Event Stop---------------");
        // Focus is moved to the title label, which takes it off the button that was just clicked.
        this.Header_TitleLabel.Focus();
    }

        /// <summary>
        /// Selects every font through UI_FontListItem_SelectAllFonts(true) while showing the wait
        /// cursor; the unload-all handler below does the same with false.
        /// </summary>
        void UI_PageF_Footer_LoadAllButton_Click()
    {
        this.Cursor = Cursors.WaitCursor;
        if (AR_Parameter.f_AppShowCursorDetail)
        {
            AR_Logger.LG_AddLog("Set Cursor = wait by PageF_LoadAllButtonClick\r\n");
        }
        UI1_CloseAllMenu(null);
        UI1_CancelEditingGroup();
        UI_FontListItem_SelectAllFonts(true);
        this.Header_TitleLabel.Focus();
        this.Cursor = Cursors.Default;
        if (AR_Parameter.f_AppShowCursorDetail)
        {
            AR_Logger.LG_AddLog("Set Cursor = default by PageF_LoadAllButtonClick\r\n");
        }
    }

        void UI_PageF_Footer_UnloadAllButton_Click()
    {
        this.Cursor = Cursors.WaitCursor;
        if (AR_Parameter.f_AppShowCursorDetail)
        {
            AR_Logger.LG_AddLog("Set Cursor = wait by PageF_UnloadAllButtonClick\r\n");
        }
        UI1_CloseAllMenu(null);
        UI1_CancelEditingGroup();
        UI_FontListItem_SelectAllFonts(false);
        this.Header_TitleLabel.Focus();
        this.Cursor = Cursors.Default;
        if (AR_Parameter.f_AppShowCursorDetail)
        {
            AR_Logger.LG_AddLog("Set Cursor = default by PageF_UploadAllButtonClick\r\n");
        }
    }

        /// <summary>
        /// Shows or hides the group drop-down. Its height is set to the sum of its two parts each
        /// time, and the new-group box is cleared. Unlike the other handlers, it passes the
        /// drop-down panel to UI1_CloseAllMenu instead of null.
        /// </summary>
        void UI_PageF_Footer_JoinGroupButton_Click()
    {
        this.Cursor = Cursors.WaitCursor;
        if (AR_Parameter.f_AppShowCursorDetail)
        {
            AR_Logger.LG_AddLog("Set Cursor = wait by PageF_JoinGroupButtonClick\r\n");
        }
        UI1_CloseAllMenu(this.PageF_ContentD_Panel);
        UI1_CancelEditingGroup();
        this.PageF_ContentD_Panel.Height = this.PageF_ContentD1_Panel.Height + this.PageF_ContentD2_Panel.Height;
        this.PageF_ContentD_Panel.Visible = !this.PageF_ContentD_Panel.Visible;
        this.PageF_ContentD2_EditGroupTextBox.Text = string.Empty;

        this.Cursor = Cursors.Default;
        if (AR_Parameter.f_AppShowCursorDetail)
        {
            AR_Logger.LG_AddLog("Set Cursor = default by PageF_JoinGroupButtonClick\r\n");
        }
    }

        /// <summary>
        /// Removes the selected fonts from the group currently marked in the side panel, then
        /// returns the list to the first page, whereas joining refreshes the current page.
        /// </summary>
        void UI_PageF_Footer_LeaveGroupButton_Click()
    {
        this.Cursor = Cursors.WaitCursor;
        if (AR_Parameter.f_AppShowCursorDetail)
        {
            AR_Logger.LG_AddLog("Set Cursor = wait by PageF_LeaveGroupButtonClick\r\n");
        }
        UI1_CloseAllMenu(null);
        UI1_CancelEditingGroup();

        // The group name is the suffix of the name of the parent of the selected-icon panel, after
        // the classify-item prefix. Find(...)[0] throws if no side item currently holds that icon.
        string strSelectedGroupName = this.Side_Panel.Controls.Find(AR_Parameter.strName_Side_SelectedIconPanel, true)[0].Parent.Name.Substring(AR_Parameter.strName_Side_Content2_ClassifyBox_Item_Panel.Length);

        UI1_JoinOrLeaveGroup(strSelectedGroupName, false);

        UI_SetPageFRefreshToFirst();

        this.Cursor = Cursors.Default;
        if (AR_Parameter.f_AppShowCursorDetail)
        {
            AR_Logger.LG_AddLog("Set Cursor = default by PageF_LeaveGroupButtonClick\r\n");
        }
    }

        /// <summary>
        /// Row hover colors for the group drop-down: light grey while the pointer is over a row,
        /// white after it leaves.
        /// </summary>
        void UI_PageF_ContentD1_Item_MouseEnter(Panel pn)
    {
        pn.BackColor = AR_Parameter.colorLightGrey;
    }

        void UI_PageF_ContentD1_Item_MouseLeave(Panel pn)
    {
        pn.BackColor = AR_Parameter.colorWhite;
    }

        /// <summary>
        /// The group name is taken from the row panel's name suffix after the ContentD1 item
        /// prefix, then the selected fonts join that group and the current page is refreshed.
        /// </summary>
        void UI_PageF_ContentD1_Item_JoinGroup(Panel pn)
    {
        this.Cursor = Cursors.WaitCursor;
        if (AR_Parameter.f_AppShowCursorDetail)
        {
            AR_Logger.LG_AddLog("Set Cursor = wait by PageF_JoinGroup\r\n");
        }
        AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "Main: Click PageF-D: Group " + pn.Name.Substring(Form_Main_PageF_Layout.strName_PageF_ContentD1_Item_Panel.Length));

        UI1_CloseAllMenu(null);
        UI1_CancelEditingGroup();

        string strSelectedGroupName = pn.Name.Substring(Form_Main_PageF_Layout.strName_PageF_ContentD1_Item_Panel.Length);

        UI1_JoinOrLeaveGroup(strSelectedGroupName, true);

        UI_SetPageFRefreshToCurrent();

        this.Cursor = Cursors.Default;
        if (AR_Parameter.f_AppShowCursorDetail)
        {
            AR_Logger.LG_AddLog("Set Cursor = default by PageF_JoinGroup\r\n");
        }
    }

        void UI_PageF_ContentD2_EditGroup_EditClear()
    {
        AR_Logger.LG_AddLog("\r\n");
        AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "---------------Event Start: PageF-D: Edit Cleared---------------");
        this.PageF_ContentD2_EditGroupTextBox.Text = string.Empty;
    }

        /// <summary>
        /// Creates a group from the typed name and joins the selected fonts to it. UI1_AddGroup
        /// returns the name to use; a null or empty result counts as failure, which is logged, and
        /// the method returns without joining or refreshing.
        /// </summary>
        void UI_PageF_ContentD2_EditGroup_EditFinish(string strNewGroupName)
    {
        this.Cursor = Cursors.WaitCursor;
        if (AR_Parameter.f_AppShowCursorDetail)
        {
            AR_Logger.LG_AddLog("Set Cursor = wait by PageF_EditGroupEditFinish\r\n");
        }
        AR_Logger.LG_AddLog("\r\n");
        AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "---------------Event Start: PageF-D: Edit Finished---------------");
        AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "Main: Click PageF-D: Add group");

        UI1_CloseAllMenu(null);
        UI1_CancelEditingGroup();

        string strSelectedGroupName = UI1_AddGroup(strNewGroupName);

        if (string.IsNullOrEmpty(strSelectedGroupName))
        {
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, 1, "Add group failed");
            return;
        }

        UI1_JoinOrLeaveGroup(strSelectedGroupName, true);

        UI_SetPageFRefreshToCurrent();

        this.Cursor = Cursors.Default;
        if (AR_Parameter.f_AppShowCursorDetail)
        {
            AR_Logger.LG_AddLog("Set Cursor = default by PageF_EditGroupEditFinish\r\n");
        }
    }

        /// <summary>
        /// Opens the search page only when f_ActivateSearchPage is set. It then syncs the fuzzy
        /// button image (index 2 when fuzzy search is on, 0 when off) and puts the hint text, in
        /// the hint color, into an empty keyword box. A missing control is logged as a warning
        /// instead of throwing.
        /// </summary>
        void EV_PageSS_AdvSearchLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
        if (AR_Parameter.f_ActivateSearchPage)
        {
            UI_OpenPage(this.PageS_Panel);

            #region switch search style btn #
            try
            {
                Panel D_PageS_Content2_FuzzyButton_Panel = (Panel)this.PageS_Content_Panel.Controls.Find(Form_Main_PageS_Layout.strName_PageS_Content2_FuzzyButton_Panel, true)[0];
                D_PageS_Content2_FuzzyButton_Panel.BackgroundImage = AR_Search.f_fuzzy ? UI_PageS_AlterButtonImage(D_PageS_Content2_FuzzyButton_Panel.Name, 2) : UI_PageS_AlterButtonImage(D_PageS_Content2_FuzzyButton_Panel.Name, 0);
            }
            catch
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.WARNI, 0, "UI: PageS FuzzyButton not found");
            }

            try
            {
                TextBox tbKeywordTextBox = (TextBox)this.Controls.Find(Form_Main_PageS_Layout.strName_PageS_Content2_Keyword_Input_TextBox, true)[0];
                if (string.IsNullOrEmpty(tbKeywordTextBox.Text))
                {
                    tbKeywordTextBox.Text = AR_Parameter.PM_GetStringFromResource("PageS_Content2_Keyword_InputTextBox_Hint");
                    tbKeywordTextBox.ForeColor = AR_Parameter.colorTextBoxHint;
                }
                tbKeywordTextBox.Focus();
            }
            catch
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.WARNI, 0, "UI: PageS KeywordTextBox not found");
            }
            #endregion switch search style btn #
        }
    }

        /// <summary>
        /// In the quick search box, Escape (27) closes the page through UI_OpenPage(null), and
        /// Enter (13) runs a search only when the text is non-empty.
        /// </summary>
        void EV_PageSS_KeyWordTextBox_KeyPress(object sender, KeyPressEventArgs e)
    {
        char chrKeyChar = e.KeyChar;
        if (chrKeyChar.Equals((char)27))
        {
            UI_OpenPage(null);
        }
        else if (e.KeyChar.Equals((char)13) && !string.IsNullOrEmpty(this.PageSS_KeyWordTextBox.Text))
        {
            UI_PageS_Search(this.PageSS_KeyWordTextBox.Text, false);
        }
    }

        void EV_PageSS_SearchButton_Click(object sender, EventArgs e)
    {
        if (!string.IsNullOrEmpty(this.PageSS_KeyWordTextBox.Text))
        {
            UI_PageS_Search(this.PageSS_KeyWordTextBox.Text, false);
        }
    }

        /// <summary>
        /// Writes the shared AR_Search.f_fuzzy flag, the same flag that decides the fuzzy button
        /// image when the search page opens.
        /// </summary>
        void EV_PageSS_FuzzySearchCheckBox_CheckedChanged(object sender, EventArgs e)
    {
        AR_Search.f_fuzzy = this.PageSS_FuzzySearchCheckBox.Checked;
    }

        /// <summary>
        /// Rebuilds the search page from scratch for the current language: the layout is loaded,
        /// old controls are removed, and the sections are drawn in order. Each section draw takes
        /// the Y where it begins and returns the bottom of what it added, so the sections stack in
        /// order.
        /// </summary>
        void UI_PageS_Draw()
    {
        AR_Search.SR_LoadSearchLayout(AR_UserConfig.strLanguage);

        PageS_Content_Panel.Controls.Clear();

        PageS_Content_Panel.Location = new Point(0, 0);
        PageS_Content_Panel.Size = new Size(PageS_Panel.Width, PageS_Panel.Height);

        int intNextPositionY = 0;
        intNextPositionY = UI1_PageS_Content1_Draw(intNextPositionY);
        intNextPositionY = UI1_PageS_Content2_Draw(intNextPositionY);
        intNextPositionY = UI1_PageS_Content3_Draw(intNextPositionY);
        intNextPositionY = UI1_PageS_Content4_Draw(intNextPositionY);
        intNextPositionY = UI1_PageS_Content5_Draw(intNextPositionY);

        // The warning shows its text only when the new search-layout version is greater than
        // SEARCHLAYOUT_DATA_SEARCHUIVERSION; otherwise it is set to empty, so no text is left from
        // an earlier draw.
        try
        {
            Label PageS_Content5_WarningLabel = (Label)this.PageS_Content_Panel.Controls.Find(Form_Main_PageS_Layout.strName_PageS_Content5_Warning_Label, true)[0];
            PageS_Content5_WarningLabel.Text = (AR_Parameter.intNewSearchLayoutVersion > AR_Search.SEARCHLAYOUT_DATA_SEARCHUIVERSION) ? AR_Parameter.PM_GetStringFromResource("PageS_Content5_WarningLabel_OldSearchLayout") : string.Empty;
        }
        catch
        {
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.WARNI, 0, "UI: PageS_Content5_WarningLabel not found.");
        }
    }

        /// <summary>
        /// Adds the first search section as a full-width band anchored left, top and right, so it
        /// stretches with the page. Its title image comes from IL_SetSearchOptionImage with index
        /// 0, and the band's Bottom is returned as the start of the next section.
        /// </summary>
        int UI1_PageS_Content1_Draw(int intPositionY)
    {
        Panel PageS_Content1_Panel = new Panel();
        PageS_Content1_Panel.Name = Form_Main_PageS_Layout.strName_PageS_Content1_Panel;
        PageS_Content1_Panel.BackColor = Color.FromArgb(235, 231, 230);
        PageS_Content1_Panel.Width = PageS_Content_Panel.Width;
        PageS_Content1_Panel.Height = Form_Main_PageS_Layout.int_PageS_Content1_Panel_Height;
        PageS_Content1_Panel.Location = new Point(intPositionY, 0);
        PageS_Content1_Panel.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
        PageS_Content_Panel.Controls.Add(PageS_Content1_Panel);

        Panel PageS_Content1_Title_Panel = new Panel();
        PageS_Content1_Title_Panel.Name = Form_Main_PageS_Layout.strName_PageS_Content1_Title_Panel;
        PageS_Content1_Title_Panel.BackgroundImage = AR_UiImageLoader.IL_SetSearchOptionImage(PageS_Content1_Title_Panel.Name, 0);
        PageS_Content1_Title_Panel.BackgroundImageLayout = ImageLayout.Stretch;
        PageS_Content1_Title_Panel.Width = Form_Main_PageS_Layout.int_PageS_Content1_Title_Panel_Width;
        PageS_Content1_Title_Panel.Height = Form_Main_PageS_Layout.int_PageS_Content1_Panel_Height;
        PageS_Content1_Title_Panel.Location = new Point(0, 0);
        PageS_Content1_Panel.Controls.Add(PageS_Content1_Title_Panel);

        return PageS_Content1_Panel.Bottom;
    }
    }
}
