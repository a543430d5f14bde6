/*
 * Handles switching groups and grouping methods in the main form, ending group-name editing,
 * cleaning up the UI after a background group delete, and drawing the central paged font list.
 * Selecting a group or grouping method first stores filter and permission state in AR_Parameter,
 * then calls UI1_SetFilteredFontList and UI_PageF_Draw(1, true) to rebuild page one. UI_PageF_Draw
 * works in two modes. Regenerate disposes every item control on the page and draws it again.
 * Update walks ltWorkingFontList and, for each font whose loading status changed, writes the new
 * status into the XML font document and the filtered list, then restyles only the on-screen item
 * found by its name. The delete cleanup reads AR_Parameter.intEditingGroupL2Sequence and
 * AR_AsyncWork.f_Finished, so it must run after the background delete has set them.
 */
using FontManagerClient.App_Code.Engine;
using FontManagerClient.App_Code.Module;
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace FontManagerClient.App_Code.UI
{
    public partial class Form_Main : Form, IMessageFilter
    {
        /* -------------------------
         * CHAP: Button control
         * ---------
         * 90. 選擇GroupingMethod / index = 1 or 2
         * ---------
         * 91. 選擇特定Group
         * 92. 開始為Group編輯名稱
         * 93. 取消或關閉Group的新增或編輯
         * ---------
         * 96. 刪除Group後，更新UI
         * --------- */
        /// <summary>
        /// 選擇Group，並將Group呈現於主頁面中Header的Path
        /// </summary>
        /// <param name="strGroupId"></param>
        /// <param name="boolAllowLeaveGroup"></param>
        private void UI1_SelectGroup(string strGroupId, bool boolAllowLeaveGroup)
        {
            //Logging
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 1, "Switch to group " + strGroupId);

            //Update cursor
            this.Cursor = Cursors.WaitCursor;
            // Cursor changes are logged only when the cursor-detail flag is on; the matching log
            // line for the reset is at the end of the method.
            if (AR_Parameter.f_AppShowCursorDetail) AR_Logger.LG_AddLog("Set Cursor = wait by ui_SelectGroup\r\n");

            //Hide all Page
            UI1_HideAllPage(null);

            //Close all opened menu
            UI1_CloseAllMenu(null);

            //Disable Page Footer Control button
            PageF_Footer_JoinGroupButton.BackColor = AR_Parameter.colorLightGrey;
            // Both footer buttons are greyed out before the redraw. UI_PageF_Draw later turns
            // Leave back on only when leaving is allowed and at least one font is selected. Join
            // is not re-enabled anywhere in this method.
            PageF_Footer_JoinGroupButton.Enabled = false;
            PageF_Footer_LeaveGroupButton.BackColor = AR_Parameter.colorLightGrey;
            PageF_Footer_LeaveGroupButton.Enabled = false;

            //Unselect all selected font
            if (!AR_Parameter.Lock_BgThreadRunning) UI1_ClearFontListSelection();

            //Set Search Option
            AR_Parameter.strSearchGroupId = strGroupId;

            //Set Logics
            AR_Parameter.f_AllowLeaveGroup = boolAllowLeaveGroup;

            //Generating Font Lists
            if (strGroupId.Equals(AR_GroupList.GROUPLIST_DATA_GROUP_ID_ALLFONT))
            {
                // strSearchGroupId and f_AllowLeaveGroup are already set at this point, so they
                // are in place when the filter runs and when UI_PageF_Draw decides on the Leave
                // button. The all-fonts id uses the ALL_AVAILABLE filter and any other id uses
                // GROUP. Both branches then rebuild page 1.
                UI1_SetFilteredFontList(AR_FontList.FontListFilterOption.ALL_AVAILABLE);
                UI_PageF_Draw(1, true);
            }
            else
            {
                UI1_SetFilteredFontList(AR_FontList.FontListFilterOption.GROUP);
                UI_PageF_Draw(1, true);
            }

            //Update cursor
            this.Cursor = Cursors.Default;
            if (AR_Parameter.f_AppShowCursorDetail) AR_Logger.LG_AddLog("Set Cursor = default by ui_SelectGroup\r\n");
        }

        /// <summary>
        /// 開始為Group編輯名稱
        /// </summary>
        /// <param name="intGroupSequence2"></param>
        /// <param name="strNewGroupName_Default"></param>
        private void UI1_StartEditingGroup(int intGroupSequence2, string strNewGroupName_Default)
        {
            // Only forwards the slot sequence and the default name to the side-panel drawer, which
            // builds the inline name editor for that slot.
            UI1_Side_Content2_ClassifyBox_EditingItem_Draw(intGroupSequence2, strNewGroupName_Default);
        }

        /// <summary>
        /// 取消或關閉Group的新增或編輯
        /// </summary>
        private void UI1_CancelEditingGroup()
        {
            // Only ADD_GROUP and RENAME_GROUP have a name-edit panel on screen to remove. In any
            // other mode the method just resets the mode to NONE.
            if (AR_Parameter.f_GroupEditMode.Equals(AR_Parameter.GroupEditMode.ADD_GROUP) ||
                AR_Parameter.f_GroupEditMode.Equals(AR_Parameter.GroupEditMode.RENAME_GROUP))
            {
                UI1_DelGroupNameEditPanel();
            }

            // The mode is reset after the panel removal, so UI1_DelGroupNameEditPanel still sees
            // the old edit mode while it runs.
            AR_Parameter.f_GroupEditMode = AR_Parameter.GroupEditMode.NONE;
            // Application.DoEvents pumps pending window messages, so the removed editor is
            // repainted away before the caller continues.
            Application.DoEvents();
        }

        /// <summary>
        /// 選擇其他的GroupingMethod
        /// </summary>
        /// <param name="strGroupUiIndex"></param>
        private void UI1_SelectGroupingMethod(string strGroupUiIndex)
        {
            // Redraws the side panel for the chosen grouping-method index. Unless a background
            // thread holds the lock, it clears the font selection, then switches to the
            // GROUP_WELCOME filter and rebuilds page 1, so the content area shows the welcome or
            // empty state instead of the previous group's fonts.
            UI_Side_Draw(strGroupUiIndex);
            if (!AR_Parameter.Lock_BgThreadRunning) UI1_ClearFontListSelection();
            UI1_SetFilteredFontList(AR_FontList.FontListFilterOption.GROUP_WELCOME);
            UI_PageF_Draw(1, true);
        }

        /// <summary>
        /// 當AR_PS_KillingDominoDel底下的刪除工作完成後(不管結果是什麼)，都會呼叫此Function
        /// 此function的設計是為了避免AR_PS_KillingDominoDel刪除時間耗時過久，導致拖慢UI
        /// 所以AR_PS_KillingDominoDel會在Background執行，執行完畢後才呼叫此Function
        /// 此Function會確認Group已成功刪除，再Update左邊GroupList的UI和右邊Pagination相關的UI
        /// Note : 刪除成功後，右邊的Pagination實際上是綁在左邊GroupList的"全部字型"的GroupUI上
        /// </summary>
        private void UI1_UpdateUiAfterDeleteGroup()
        {
            // Runs only when the async delete reported FINISHED. With any other result the side
            // list, the pagination and the group rows are left exactly as they were.
            if (AR_AsyncWork.f_Finished.Equals(AR_AsyncWork.workerResult.FINISHED))
            {
                //準備資料，以便刪除UI
                Panel pnImChosenToBeTheFxxxingSacrifice = ((Panel)Side_Content2_Panel
                    .Controls[AR_Parameter.strName_Side_Content2_ClassifyBox_Panel + AR_Parameter.strCustomGroupL1Sequence].Controls
                    [AR_Parameter.intEditingGroupL2Sequence]);
                // The group id is recovered by cutting the item-panel name prefix off the panel's
                // Name. For a panel named prefix + id, Substring(prefix.Length) returns just the
                // id, which is used below to find the matching row in PageF_ContentD1_Panel.
                string strImChosenToBeTheFxxxingSacrifice = pnImChosenToBeTheFxxxingSacrifice.Name.Substring(
                    AR_Parameter.strName_Side_Content2_ClassifyBox_Item_Panel.Length);

                //Unselect all selected font
                if (!AR_Parameter.Lock_BgThreadRunning) UI1_ClearFontListSelection();

                //Disable Page Footer Control button
                PageF_Footer_JoinGroupButton.BackColor = AR_Parameter.colorLightGrey;
                // Join is greyed out because the selection was just cleared. Leave is not touched
                // here, but it is updated only if the redraw branch below runs.
                PageF_Footer_JoinGroupButton.Enabled = false;

                //修改Side_Content2_ClassifyBox的layout，用來消除被刪除group的UI       
                for (int G = AR_Parameter.intEditingGroupL2Sequence; G < pnImChosenToBeTheFxxxingSacrifice.Parent.Controls.Count; G++)
                {
                    //由於刪除UI會造成後面元件的"index"消失，因此要先消除第"intEditingGroupL2Sequence"個元件後
                    //將原本的第"intEditingGroupL2Sequence + 1"個元件up至新的第"intEditingGroupL2Sequence"個元件，
                    //依次對後面的Control調整位置即可，如此便可刪除UI
                    pnImChosenToBeTheFxxxingSacrifice.Parent.Controls[G].Top = pnImChosenToBeTheFxxxingSacrifice.Parent.Controls[G].Top - pnImChosenToBeTheFxxxingSacrifice.Height;
                }

                //如果刪除的Group剛好是目前選見的Group，便要更新右邊的TabControl1(因此使用者應該目前選的群組被刪除了，因此要回去歡迎頁面)
                Panel pnSelectedGroup = (Panel)Side_Panel.Controls.Find(AR_Parameter.strName_Side_SelectedIconPanel, true)[0];
                // The selected-icon panel is found by a recursive search of Side_Panel, and the
                // code assumes at least one match. The shift loop above starts at the deleted
                // panel's own index, so it moves that panel too, along with every panel after it,
                // up by one panel height. That is harmless because the deleted panel is removed
                // right after.
                if (pnImChosenToBeTheFxxxingSacrifice.Controls.Contains(pnSelectedGroup))
                {
                    //刪除指向右邊Group清單的Control，並將此Control移動到左邊主選單，並且更新MenuItem的字串
                    Panel pnO_AllFont = (Panel)Side_Content1_Panel.
                        Controls[AR_Parameter.strName_Side_Content1_ControlItem_Panel];
                    // In WinForms, adding a control to another Controls collection takes it out of
                    // its old parent. This moves the selection marker onto the all-fonts item
                    // before the deleted panel is disposed, which keeps the marker from being
                    // disposed along with its parent.
                    pnO_AllFont.Controls.Add(pnSelectedGroup);
                    // The header path label takes its text from the all-fonts item's name label,
                    // so the header matches the item that now carries the marker.
                    PageF_Header_PathLabel.Text =
                        pnO_AllFont.Controls[AR_Parameter.strName_Side_Content1_ControlItem_NameLabel].Text;

                    //Update Pagination
                    AR_Parameter.f_AllowLeaveGroup = false;
                    // Leaving is turned off before the redraw, so the Leave button stays disabled
                    // on the welcome page. The page is rebuilt from page 1 with the welcome
                    // filter.
                    UI1_SetFilteredFontList(AR_FontList.FontListFilterOption.GROUP_WELCOME);
                    UI_PageF_Draw(1, true);
                }

                //消除左邊Group清單
                pnImChosenToBeTheFxxxingSacrifice.Parent.Controls.Remove(pnImChosenToBeTheFxxxingSacrifice);
                // The panel is detached from its parent before it is disposed. The panels below it
                // were already shifted up by its height, so the list has no gap.
                pnImChosenToBeTheFxxxingSacrifice.Dispose();

                //修改Page_ContentD1的layout。用來消除被刪除group的UI
                Panel pnSaddMen = (Panel)PageF_ContentD1_Panel.Controls
                    [Form_Main_PageF_Layout.strName_PageF_ContentD1_Item_Panel + strImChosenToBeTheFxxxingSacrifice];

                // Same shift as for the side list, starting at the row's own index in
                // PageF_ContentD1_Panel, so the row and every row after it move up by the row's
                // height before the row is removed.
                for (int G = PageF_ContentD1_Panel.Controls.IndexOf(pnSaddMen); G < PageF_ContentD1_Panel.Controls.Count; G++)
                {
                    //由於刪除UI會造成後面元件的"index"消失，因此要先消除第"intEditingGroupL2Sequence"個元件後
                    //將原本的第"intEditingGroupL2Sequence + 1"個元件up至新的第"intEditingGroupL2Sequence"個元件，
                    //依次對後面的Control調整位置即可，如此便可刪除UI
                    PageF_ContentD1_Panel.Controls[G].Top = PageF_ContentD1_Panel.Controls[G].Top - pnSaddMen.Height;
                }

                //更改Page_ContentD_Panel的layout。用來設定Page_ContentD的大小
                PageF_ContentD1_Panel.Height = PageF_ContentD1_Panel.Height - pnSaddMen.Height;
                // D2 is placed directly under the shrunk D1, and the outer panel is resized to
                // hold both. Example: D1 300, removed row 30, D2 50 gives D1 270, D2.Top 270 and
                // an outer height of 320.
                PageF_ContentD2_Panel.Top = PageF_ContentD1_Panel.Height;
                PageF_ContentD_Panel.Height = PageF_ContentD1_Panel.Height + PageF_ContentD2_Panel.Height;

                // Places the outer panel so its bottom edge sits at border height + header height
                // + footer top + Join button top, the top of the Join button. Shrinking it by one
                // row's height therefore moves its top down by that amount.
                PageF_ContentD_Panel.Top = Form_Main.intBorderNa_Height +
                    Header_Panel.Height + PageF_Footer_Panel.Top + PageF_Footer_JoinGroupButton.Top - PageF_ContentD_Panel.Height;

                //消除右邊Group清單中位於某個特定group中的字型清單
                pnSaddMen.Parent.Controls.Remove(pnSaddMen);
                // The row is disposed only after its height was used for the layout math above,
                // since the size calculations need it first.
                pnSaddMen.Dispose();
            }
        }

        /* -------------------------
         * CHAP: Draw UI
         * ---------
         * 100. 中央Pagniation
         * --------- */
        /// <summary>
        /// 渲染Page(內容+Header+Footer)
        /// 有regenerate/update兩個功能
        /// 此function要盡量減少渲染出來的時間
        /// </summary>
        /// <param name="intPage"></param>
        /// <param name="f_regenerate"></param>
        private void UI_PageF_Draw(int intPage, bool f_regenerate)
        {
            //計算此字型清單中，已被選定的有多少個Font
            int intGroupSelectedFontNum = AR_AsyncWork.AW_CalculateSelectedFonts();
            // Computed in both modes. Leave is enabled only when the current group allows leaving
            // and the selected-font count is above zero, for example true with 3 selected and
            // false with 0 selected.
            bool boolFooterButtonEnable =
                AR_Parameter.f_AllowLeaveGroup && intGroupSelectedFontNum > 0;

            //Update Button Enable by 字型清單內所有Font的狀態
            //Update "Leave Group" button
            PageF_Footer_LeaveGroupButton.BackColor =
                boolFooterButtonEnable ? AR_Parameter.colorBG : AR_Parameter.colorLightGrey;
            PageF_Footer_LeaveGroupButton.Enabled = boolFooterButtonEnable;

            // Regenerate (true) rebuilds every item on the page and must be used after a new list
            // is built or the page changes. Update (false) only restyles items whose loading
            // status changed, and it relies on the item controls that regenerate created.
            if (f_regenerate)
            {
                ///normal渲染(如果產生新的清單，必須以此情況去render，不然會出問題
                ///標切換Page也必須以此情況去render
                ///Purpose : 重新渲染出字型清單中，index為某特定數量-某特定數量的字型資料/
                ///另外還會作三樣事情:
                ///(1). 更新中間Pagination的Bar
                ///(2). 更新Header的"已選用的字型個數"數字
                ///(3). 更新右下方的"檢視範圍為 "的文字

                ///Clear all items in Page_Content_Panel
                for (int c = PageF_Content_Panel.Controls.Count - 1; c >= 0; c--)
                    PageF_Content_Panel.Controls[c].Dispose();
                // Disposing a control also removes it from its parent's collection, so the loop
                // runs from the last index down to keep the indexes it has not reached yet valid.
                // Clear afterwards leaves the panel empty in any case.
                PageF_Content_Panel.Controls.Clear();

                //Draw Pagination(並進行設定整體PageLayout的部份)
                AR_Pagination.PG_SetDisplayedPagination(intPage);
                // The displayed page must be set first, because the page bar and the index range
                // read below come from AR_Pagination after this call.
                UI1_PageF_Footer_PageBar_Draw();

                //Update Page footer label
                int intOperationRangeMin = AR_Pagination.intCurrentPageFontIndexMin + 1;
                // Zero-based indexes become one-based for display; for example, indexes 20 and 39
                // show as 21 and 40. An empty page has a maximum index of -1, which gives 0 here
                // and hides the label in the else branch.
                int intOperationRangeMax = AR_Pagination.intCurrentPageFontIndexMax + 1;

                if (intOperationRangeMax > 0)
                {
                    // The resource string gets three values: the total filtered count, then the
                    // first and last shown positions.
                    PageF_Footer_DisplayRangeLabel.Text = AR_Parameter.PM_GetStringFromResource(
                        "strFliDisplayRange",
                        AR_FontList.ltFilteredFontList.Count.ToString(),
                        intOperationRangeMin.ToString(),
                        intOperationRangeMax.ToString()
                        );

                    PageF_Footer_DisplayRangeLabel.Visible = true;
                }
                else
                {
                    PageF_Footer_DisplayRangeLabel.Visible = false;
                }

                //update Page header label
                //此處資料與上方Footer部份相同，但分開計算會使得計算存取時間變長，因此可以不用重新算

                PageF_Header_ProgressLabel.Text = AR_Parameter.PM_GetStringFromResource("strFliFontNum",
                    intGroupSelectedFontNum.ToString());
                // Keeps the progress label right-aligned in the header, intProgress_AnchorRight
                // pixels from the right edge, after its text has changed.
                PageF_Header_ProgressLabel.Left = PageF_Header_Panel.Width - PageF_Header_ProgressLabel.Width -
                    Form_Main.intProgress_AnchorRight;

                //重新渲染字型清單(將字型清單中，intFontIndexFrom到intFontIndexTo的字型載入到主頁面中)
                if (AR_Pagination.intCurrentPageFontIndexMax >= 0)
                {
                    // Draws (max - min + 1) items. fi is both the offset inside the page and the
                    // slot number passed to the item drawer, and the update branch later rebuilds
                    // control names from that slot number.
                    for (int fi = 0; fi <= (AR_Pagination.intCurrentPageFontIndexMax
                        - AR_Pagination.intCurrentPageFontIndexMin); fi++)
                    {
                        int intFontsPerPage = AR_Pagination.intFontsPerPage;
                        // The page's first index comes from intFontsPerPage * (intPage - 1), not
                        // from intCurrentPageFontIndexMin. For example, page 3 at 20 fonts per
                        // page starts at filtered index 40.
                        int intCurrentIndex = intFontsPerPage * (intPage - 1);
                        AR_FontList.FilteredFontListItem thisFontItem = AR_FontList.ltFilteredFontList[intCurrentIndex + fi];
                        string strFontId = thisFontItem.strFontId;
                        // The IsSelected text is read from the font's node in the XML document,
                        // under the root's children at intFontIndexInFL. If the text is not an
                        // integer, TryParse leaves the value at 0.
                        string strFontIsSelectedValue = AR_FontList.xdFontListDoc.ChildNodes[0].
                            ChildNodes[thisFontItem.intFontIndexInFL].SelectSingleNode(AR_FontList.FONTLIST_NODE_ISSELECTED).InnerText;
                        int intFontIsSelectedValue = 0;
                        int.TryParse(strFontIsSelectedValue, out intFontIsSelectedValue);
                        AR_FontList.LoadingStatus eLoadingStatus = thisFontItem.enumLoadingStatus;
                        // Preview images are checked one font at a time, only for fonts on the
                        // visible page, before each item is drawn.
                        AR_AsyncWork.AW_CheckPreviewImagesOfSingleFont(strFontId);

                        UI1_PageF_Content_Item_Draw(fi, strFontId,
                            intFontIsSelectedValue, eLoadingStatus);
                    }
                }
                else
                {
                    // An empty page shows a message chosen by filter: ALL_AVAILABLE uses
                    // strFliEmpty1, SEARCH and ADV_SEARCH use strFliEmpty2, GROUP_WELCOME uses
                    // strFliEmpty4, and any other filter, such as GROUP, uses strFliEmpty3.
                    if (AR_FontList.enumFontListFilterOption.Equals(AR_FontList.FontListFilterOption.ALL_AVAILABLE))
                    {
                        UI1_PageF_Content_Empty_Draw(AR_Parameter.PM_GetStringFromResource("strFliEmpty1"));
                    }
                    else if (AR_FontList.enumFontListFilterOption.Equals(AR_FontList.FontListFilterOption.SEARCH) ||
                             AR_FontList.enumFontListFilterOption.Equals(AR_FontList.FontListFilterOption.ADV_SEARCH))
                    {
                        UI1_PageF_Content_Empty_Draw(AR_Parameter.PM_GetStringFromResource("strFliEmpty2"));
                    }
                    else if (AR_FontList.enumFontListFilterOption.Equals(AR_FontList.FontListFilterOption.GROUP_WELCOME))
                    {
                        UI1_PageF_Content_Empty_Draw(AR_Parameter.PM_GetStringFromResource("strFliEmpty4"));
                    }
                    else
                    {
                        UI1_PageF_Content_Empty_Draw(AR_Parameter.PM_GetStringFromResource("strFliEmpty3"));
                    }

                }
            }
            else
            {
                ///update渲染
                ///Purpose : UpdateUI

                for (int j = 0; j < AR_FontList.ltWorkingFontList.Count; j++)
                {
                    // Only entries whose real-time status differs from the recorded status are
                    // processed. The recorded status is overwritten right away, so the next update
                    // pass skips the entry unless its status changes again.
                    if (!AR_FontList.ltWorkingFontList[j].enumRealTimeLoadingStatus.Equals(AR_FontList.ltWorkingFontList[j].enumLoadingStatus))
                    {
                        ///作用1(控制UI): 將fontList中有狀態改變者(例如原先為載入中，但目前已改為已載入)，更新Signal圖
                        ///不管這個特定Font的Status如何，都要改Server端Font List中特定Font的Status，只是要不要改UI不同而已，
                        ///但當UI有更動時，Server Font List也一定會更動，不然就是使用舊的Front List
                        AR_FontList.ltWorkingFontList[j].enumLoadingStatus =
                            AR_FontList.ltWorkingFontList[j].enumRealTimeLoadingStatus;

                        string strFontId = AR_FontList.ltWorkingFontList[j].strFontId;
                        AR_FontList.LoadingStatus eLoadingStatus = AR_FontList.ltWorkingFontList[j].enumRealTimeLoadingStatus;
                        XmlNode xnThisFont = AR_FontList.xdFontListDoc.ChildNodes[0].
                            ChildNodes[AR_FontList.ltWorkingFontList[j].intFontIndexInFL];

                        // XML write-back by final state. LOAD_FAILED sets IsSelected empty and
                        // IsLoaded false. UNLOAD_FAILED sets empty and true. LOAD_DONE sets
                        // not-selected and true. UNLOAD_DONE sets not-selected and false. Queueing
                        // and processing states leave the XML unchanged.
                        switch (eLoadingStatus)
                        {
                            case AR_FontList.LoadingStatus.LOAD_FAILED:
                                xnThisFont.SelectSingleNode(AR_FontList.FONTLIST_NODE_ISSELECTED).InnerText =
                                    AR_FontList.FONTLIST_DATA_ISSELECTED_EMPTY.ToString();
                                xnThisFont.SelectSingleNode(AR_FontList.FONTLIST_NODE_ISLOADED).InnerText = "false";
                                break;
                            case AR_FontList.LoadingStatus.UNLOAD_FAILED:
                                xnThisFont.SelectSingleNode(AR_FontList.FONTLIST_NODE_ISSELECTED).InnerText =
                                    AR_FontList.FONTLIST_DATA_ISSELECTED_EMPTY.ToString();
                                xnThisFont.SelectSingleNode(AR_FontList.FONTLIST_NODE_ISLOADED).InnerText = "true";
                                break;
                            case AR_FontList.LoadingStatus.LOAD_DONE:
                                xnThisFont.SelectSingleNode(AR_FontList.FONTLIST_NODE_ISSELECTED).InnerText =
                                    AR_FontList.FONTLIST_DATA_ISSELECTED_NOTSELECTED.ToString();
                                xnThisFont.SelectSingleNode(AR_FontList.FONTLIST_NODE_ISLOADED).InnerText = "true";
                                break;
                            case AR_FontList.LoadingStatus.UNLOAD_DONE:
                                xnThisFont.SelectSingleNode(AR_FontList.FONTLIST_NODE_ISSELECTED).InnerText =
                                    AR_FontList.FONTLIST_DATA_ISSELECTED_NOTSELECTED.ToString();
                                xnThisFont.SelectSingleNode(AR_FontList.FONTLIST_NODE_ISLOADED).InnerText = "false";
                                break;
                            case AR_FontList.LoadingStatus.LOAD_QUEUEING:
                                break;
                            case AR_FontList.LoadingStatus.UNLOAD_QUEUEING:
                                break;
                            case AR_FontList.LoadingStatus.LOAD_PROCESSING:
                                break;
                            case AR_FontList.LoadingStatus.UNLOAD_PROCESSING:
                                break;
                        }

                        ///作用2(控制UI) : 將特定fontId的Font的狀態改為enumRealTimeLoadingStatus中指定的狀態
                        ///先找出目前顯示的Pagination的Items中，與此fontId符合的Item在Pagination的Index為何 
                        int intFLActualIndex = -1;
                        // Linear search of the filtered list by font id, stopping at the first
                        // match. It stays -1 when the current filter does not include the font, in
                        // which case only the XML above was updated.
                        for (int k = 0; k < AR_FontList.ltFilteredFontList.Count; k++)
                        {
                            if (strFontId.Equals(AR_FontList.ltFilteredFontList[k].strFontId))
                            {
                                intFLActualIndex = k;
                                break;
                            }
                        }

                        //如果此特定font沒有被pagination裝到，就不需要Update此font UI
                        if (intFLActualIndex >= 0)
                        {
                            ///能做到這裡的都是確定有Pagination的font
                            //修改fontId所對應的msFontList的status
                            switch (eLoadingStatus)
                            {
                                // Finished states map to lasting states in the filtered list:
                                // LOAD_DONE becomes LOADED and UNLOAD_DONE becomes UNLOADED, while
                                // failures are copied as they are. In-progress states keep the
                                // entry's earlier status.
                                case AR_FontList.LoadingStatus.LOAD_FAILED:
                                    //是能夠直接讓enumLoadingStatus = FontListItemLoadStatus.LOAD_FAILED(不需要再依照
                                    //enumLoadingStatus去做更動，因為FontListItemLoadStatus.LOAD_FAILED的denc就是一個live state)
                                    AR_FontList.ltFilteredFontList[intFLActualIndex].enumLoadingStatus =
                                        AR_FontList.LoadingStatus.LOAD_FAILED;
                                    break;
                                case AR_FontList.LoadingStatus.UNLOAD_FAILED:
                                    AR_FontList.ltFilteredFontList[intFLActualIndex].enumLoadingStatus =
                                        AR_FontList.LoadingStatus.UNLOAD_FAILED;
                                    break;
                                case AR_FontList.LoadingStatus.LOAD_DONE:
                                    AR_FontList.ltFilteredFontList[intFLActualIndex].enumLoadingStatus =
                                        AR_FontList.LoadingStatus.LOADED;
                                    break;
                                case AR_FontList.LoadingStatus.UNLOAD_DONE:
                                    AR_FontList.ltFilteredFontList[intFLActualIndex].enumLoadingStatus =
                                        AR_FontList.LoadingStatus.UNLOADED;
                                    break;
                                case AR_FontList.LoadingStatus.LOAD_QUEUEING:
                                    break;
                                case AR_FontList.LoadingStatus.UNLOAD_QUEUEING:
                                    break;
                                case AR_FontList.LoadingStatus.LOAD_PROCESSING:
                                    break;
                                case AR_FontList.LoadingStatus.UNLOAD_PROCESSING:
                                    break;
                            }

                            //Await UI-Update
                            //先找出目前顯示的Pagination的Items中，與此fontId符合的Item在Pagination的Index為何
                            int intFontsPerPage = AR_Pagination.intFontsPerPage;
                            // A second search covers only the current page's slice, starting at
                            // intFontsPerPage * (intPage - 1). It gives the on-screen slot number,
                            // or -1 when the font is on another page.
                            int intCurrenUiIndex = intFontsPerPage * (intPage - 1);
                            int intFLUiIndex = -1;
                            for (int k = 0; k <= (AR_Pagination.intCurrentPageFontIndexMax - AR_Pagination.intCurrentPageFontIndexMin); k++)
                            {
                                if (strFontId == AR_FontList.ltFilteredFontList[intCurrenUiIndex + k].strFontId)
                                {
                                    intFLUiIndex = k;
                                    break;
                                }
                            }

                            // Control names are a layout prefix plus the slot number, matching
                            // what the regenerate branch drew for each slot. Each lookup is
                            // recursive and takes the first match, assuming the item exists.
                            if (intFLUiIndex >= 0)
                            {
                                ///能做到這裡的都是確定有在Pagination也有Show在UI上的font，Update其UI
                                //update UI directly
                                string strPn_Side_Content2_FontListItem = Form_Main_PageF_Layout.strName_PageF_Content_Item_Panel + intFLUiIndex;
                                string strPn_Side_Content2_FontListItem_Signal = Form_Main_PageF_Layout.strName_PageF_Content_Item_Signal_Panel + intFLUiIndex;
                                string strLa_PageF_Content_Item_FontName_Label = Form_Main_PageF_Layout.strName_PageF_Content_Item_FontName_Label + intFLUiIndex;
                                string strLa_PageF_Content_Item_FontDetail_Label = Form_Main_PageF_Layout.strName_PageF_Content_Item_FontDetail_Label + intFLUiIndex;
                                string strLa_PageF_Content_Item_DetailExpandButton_ExpandedPanel =
                                    Form_Main_PageF_Layout.strName_PageF_Content_Item_DetailExpandButton_Panel + intFLUiIndex;
                                string strLa_PageF_Content_Item_Spacer_PreviewPic_Pic =
                                    Form_Main_PageF_Layout.strName_PageF_Content_Item_FontPreviewBox_PreviewPic_Panel + intFLUiIndex;
                                Panel pnSide_Content2_FontListItem =
                                    (Panel)PageF_Content_Panel.Controls.Find(strPn_Side_Content2_FontListItem, true)[0];
                                Panel pnSide_Content2_FontListItem_Signal =
                                    (Panel)PageF_Content_Panel.Controls.Find(strPn_Side_Content2_FontListItem_Signal, true)[0];
                                Label laSide_Content2_FontListItem_FontName =
                                    (Label)PageF_Content_Panel.Controls.Find(strLa_PageF_Content_Item_FontName_Label, true)[0];
                                Label laSide_Content2_FontListItem_FontDetail =
                                    (Label)PageF_Content_Panel.Controls.Find(strLa_PageF_Content_Item_FontDetail_Label, true)[0];
                                Panel paSide_Content2_FontListItem_SpacerB_Expand_OuterPanel =
                                    (Panel)PageF_Content_Panel.Controls.Find(strLa_PageF_Content_Item_DetailExpandButton_ExpandedPanel, true)[0];
                                Panel paSide_Content2_FontListItem_SpacerB_PreviewPic_Pic =
                                    (Panel)PageF_Content_Panel.Controls.Find(strLa_PageF_Content_Item_Spacer_PreviewPic_Pic, true)[0];

                                // Switches on the real-time status, not on the mapped filtered
                                // status. Queueing and processing states only swap the signal
                                // image. Done and failed states also reset the colours, refresh
                                // the expand icon and reload the preview.
                                switch (AR_FontList.ltWorkingFontList[j].enumRealTimeLoadingStatus)
                                {
                                    case AR_FontList.LoadingStatus.UNLOAD_QUEUEING:
                                        pnSide_Content2_FontListItem_Signal.BackgroundImage =
                                    FontManagerClient.Properties.Resources.Signal_Blue_1;
                                        break;
                                    case AR_FontList.LoadingStatus.LOAD_PROCESSING:
                                        pnSide_Content2_FontListItem_Signal.BackgroundImage =
                                            FontManagerClient.Properties.Resources.Signal_Green_1;
                                        break;
                                    case AR_FontList.LoadingStatus.UNLOAD_PROCESSING:
                                        pnSide_Content2_FontListItem_Signal.BackgroundImage =
                                            FontManagerClient.Properties.Resources.Signal_Green_1;
                                        break;
                                    // The final signal follows whether the font ends up loaded:
                                    // LOAD_DONE and UNLOAD_FAILED show Signal_Blue_0, while
                                    // UNLOAD_DONE and LOAD_FAILED show Signal_LightGrey_0. This
                                    // matches the IsLoaded values written to the XML above.
                                    case AR_FontList.LoadingStatus.LOAD_DONE:
                                        ///更改文字顏色為提醒狀態
                                        pnSide_Content2_FontListItem.BackColor = AR_Parameter.colorWhite;
                                        pnSide_Content2_FontListItem_Signal.BackgroundImage =
                                            FontManagerClient.Properties.Resources.Signal_Blue_0;
                                        laSide_Content2_FontListItem_FontName.ForeColor = AR_Parameter.colorBlack;
                                        laSide_Content2_FontListItem_FontDetail.ForeColor = AR_Parameter.colorBlack;
                                        // The expand icon follows the detail label: minus while
                                        // the detail is visible, plus while it is hidden.
                                        if (laSide_Content2_FontListItem_FontDetail.Visible)
                                            paSide_Content2_FontListItem_SpacerB_Expand_OuterPanel.BackgroundImage =
                                                FontManagerClient.Properties.Resources.FontListDetail_Minus_0;
                                        else
                                            paSide_Content2_FontListItem_SpacerB_Expand_OuterPanel.BackgroundImage =
                                                FontManagerClient.Properties.Resources.FontListDetail_Plus_0;
                                        // The preview is loaded from
                                        // strFontPreviewPathN\<fontId>.png. Any exception, such as
                                        // a missing file or an unreadable image, falls back to the
                                        // previewUnavailble resource, and in that case the
                                        // background colour is left unchanged.
                                        try
                                        {
                                            paSide_Content2_FontListItem_SpacerB_PreviewPic_Pic.BackgroundImage =
                                                Image.FromStream(System.IO.File.OpenRead(AR_Path.strFontPreviewPathN + "\\" + strFontId + ".png"));
                                            paSide_Content2_FontListItem_SpacerB_PreviewPic_Pic.BackColor = AR_Parameter.colorWhite;
                                        }
                                        catch
                                        {
                                            paSide_Content2_FontListItem_SpacerB_PreviewPic_Pic.BackgroundImage =
                                                FontManagerClient.Properties.Resources.previewUnavailble;
                                        }
                                        break;
                                    // Same restyling as LOAD_DONE except for the signal, which
                                    // turns grey because the font ends up unloaded.
                                    case AR_FontList.LoadingStatus.UNLOAD_DONE:
                                        ///更改文字顏色為提醒狀態
                                        pnSide_Content2_FontListItem.BackColor = AR_Parameter.colorWhite;
                                        pnSide_Content2_FontListItem_Signal.BackgroundImage =
                                            FontManagerClient.Properties.Resources.Signal_LightGrey_0;
                                        laSide_Content2_FontListItem_FontName.ForeColor = AR_Parameter.colorBlack;
                                        laSide_Content2_FontListItem_FontDetail.ForeColor = AR_Parameter.colorBlack;
                                        if (laSide_Content2_FontListItem_FontDetail.Visible)
                                            paSide_Content2_FontListItem_SpacerB_Expand_OuterPanel.BackgroundImage =
                                                FontManagerClient.Properties.Resources.FontListDetail_Minus_0;
                                        else
                                            paSide_Content2_FontListItem_SpacerB_Expand_OuterPanel.BackgroundImage =
                                                FontManagerClient.Properties.Resources.FontListDetail_Plus_0;
                                        try
                                        {
                                            paSide_Content2_FontListItem_SpacerB_PreviewPic_Pic.BackgroundImage =
                                                Image.FromStream(System.IO.File.OpenRead(AR_Path.strFontPreviewPathN + "\\" + strFontId + ".png"));
                                            paSide_Content2_FontListItem_SpacerB_PreviewPic_Pic.BackColor = AR_Parameter.colorWhite;
                                        }
                                        catch
                                        {
                                            paSide_Content2_FontListItem_SpacerB_PreviewPic_Pic.BackgroundImage =
                                                FontManagerClient.Properties.Resources.previewUnavailble;
                                        }
                                        break;
                                    // A failed load leaves the font unloaded, so it gets the same
                                    // grey signal as UNLOAD_DONE.
                                    case AR_FontList.LoadingStatus.LOAD_FAILED:
                                        ///更改文字顏色為提醒狀態
                                        pnSide_Content2_FontListItem.BackColor = AR_Parameter.colorWhite;
                                        pnSide_Content2_FontListItem_Signal.BackgroundImage =
                                            FontManagerClient.Properties.Resources.Signal_LightGrey_0;
                                        laSide_Content2_FontListItem_FontName.ForeColor = AR_Parameter.colorBlack;
                                        laSide_Content2_FontListItem_FontDetail.ForeColor = AR_Parameter.colorBlack;
                                        if (laSide_Content2_FontListItem_FontDetail.Visible)
                                            paSide_Content2_FontListItem_SpacerB_Expand_OuterPanel.BackgroundImage =
                                                FontManagerClient.Properties.Resources.FontListDetail_Minus_0;
                                        else
                                            paSide_Content2_FontListItem_SpacerB_Expand_OuterPanel.BackgroundImage =
                                                FontManagerClient.Properties.Resources.FontListDetail_Plus_0;
                                        try
                                        {
                                            paSide_Content2_FontListItem_SpacerB_PreviewPic_Pic.BackgroundImage =
                                                Image.FromStream(System.IO.File.OpenRead(AR_Path.strFontPreviewPathN + "\\" + strFontId + ".png"));
                                            paSide_Content2_FontListItem_SpacerB_PreviewPic_Pic.BackColor = AR_Parameter.colorWhite;
                                        }
                                        catch
                                        {
                                            paSide_Content2_FontListItem_SpacerB_PreviewPic_Pic.BackgroundImage =
                                                FontManagerClient.Properties.Resources.previewUnavailble;
                                        }
                                        break;
                                    // A failed unload leaves the font loaded, so it gets the same
                                    // blue signal as LOAD_DONE.
                                    case AR_FontList.LoadingStatus.UNLOAD_FAILED:
                                        ///更改文字顏色為提醒狀態
                                        pnSide_Content2_FontListItem.BackColor = AR_Parameter.colorWhite;
                                        pnSide_Content2_FontListItem_Signal.BackgroundImage =
                                            FontManagerClient.Properties.Resources.Signal_Blue_0;
                                        laSide_Content2_FontListItem_FontName.ForeColor = AR_Parameter.colorBlack;
                                        laSide_Content2_FontListItem_FontDetail.ForeColor = AR_Parameter.colorBlack;
                                        if (laSide_Content2_FontListItem_FontDetail.Visible)
                                            paSide_Content2_FontListItem_SpacerB_Expand_OuterPanel.BackgroundImage =
                                                FontManagerClient.Properties.Resources.FontListDetail_Minus_0;
                                        else
                                            paSide_Content2_FontListItem_SpacerB_Expand_OuterPanel.BackgroundImage =
                                                FontManagerClient.Properties.Resources.FontListDetail_Plus_0;
                                        try
                                        {
                                            paSide_Content2_FontListItem_SpacerB_PreviewPic_Pic.BackgroundImage =
                                                Image.FromStream(System.IO.File.OpenRead(AR_Path.strFontPreviewPathN + "\\" + strFontId + ".png"));
                                            paSide_Content2_FontListItem_SpacerB_PreviewPic_Pic.BackColor = AR_Parameter.colorWhite;
                                        }
                                        catch
                                        {
                                            paSide_Content2_FontListItem_SpacerB_PreviewPic_Pic.BackgroundImage =
                                                FontManagerClient.Properties.Resources.previewUnavailble;
                                        }
                                        break;
                                    // LOAD_QUEUEING falls through with LOADED, UNLOADED and any
                                    // other value to Signal_LightGrey_1, unlike UNLOAD_QUEUEING,
                                    // which shows Signal_Blue_1 above.
                                    case AR_FontList.LoadingStatus.LOAD_QUEUEING:
                                    case AR_FontList.LoadingStatus.LOADED:
                                    case AR_FontList.LoadingStatus.UNLOADED:
                                    default:
                                        pnSide_Content2_FontListItem_Signal.BackgroundImage =
                                            FontManagerClient.Properties.Resources.Signal_LightGrey_1;
                                        break;
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
