/*
 * Code-behind for a WPF ResourceDictionary that handles the events of a font-family row in the
 * font list. It redraws the row's sample text, enables or disables the context menu's Remove item
 * from the selected group's edit mode, and starts load, unload, favorite and group-removal
 * actions. All of these act on static state shared with other parts of the program: the displayed
 * rows in ARAP_FontList.dListDisplayedFont, the family data in arListFilteredFont, the user and
 * auth data, and a shared delay timer. Expanding and collapsing must run in order: Unchecked only
 * marks the child rows and starts a timer, and the shrink itself is done later, either by the
 * timer's Tick or by a Checked event that arrives while ARAP_Timer.ExpandClosing is still true.
 */
#pragma warning disable CS0168

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Controls.Primitives;

namespace FontManagerClient
{
    public partial class OBVERO_FontPage_FontList_FamilyItem : ResourceDictionary
    {
        #region Event - TextBlock

        /* Event - Loaded...: 關於字體片段的初始化事件（數值指定） */
        private void EV_FontList_FamilyItem_SampleRow_SampleBar_SampleText_Loaded(object sender, RoutedEventArgs e)
        {
            // The sender is the sample TextBlock from the row template, and its DataContext is the
            // row item it shows.
            TextBlock tbxFontSampleText = sender as TextBlock;

            /* 確認觸發事件成立。 */
            ARAP_FontList.DisplayedFontListItem dItem = tbxFontSampleText.DataContext as ARAP_FontList.DisplayedFontListItem;
            // If the DataContext is not a DisplayedFontListItem, for example null while the
            // template is being built, the handler does nothing.
            if (dItem != null)
            {
                string strFilePath = string.Empty;
                // The font id, web font name and sample id are passed together with the TextBlock,
                // so FL_UpdateFontSample_Family can apply the sample to it. The web font file path
                // it used comes back through the out parameter.
                ARAP_FontList.FL_UpdateFontSample_Family(out strFilePath, dItem.strFontId, dItem.strWebFontName, dItem.strSampleId, tbxFontSampleText);
                // The path is kept on the bound item, so other code reading the row can see which
                // web font file backs its sample.
                dItem.strWebFontFilePath = strFilePath;
            }

            return;
        }

        /* Event - TargetUpdated...：關於字體片段的更新事件（數值邦定） */
        private void EV_FontList_FamilyItem_SampleRow_SampleBar_SampleText_TargetUpdated(object sender, DataTransferEventArgs e)
        {
            // Runs when a binding on the TextBlock pushes a new value into its target. The same
            // update as in Loaded is repeated here, so the sample matches the row's current font
            // and sample ids.
            TextBlock tbxFontSampleText = sender as TextBlock;

            /* 確認觸發事件成立。 */
            ARAP_FontList.DisplayedFontListItem dItem = tbxFontSampleText.DataContext as ARAP_FontList.DisplayedFontListItem;
            if (dItem != null)
            {
                string strFilePath = string.Empty;
                // Same call and out-path handling as in the Loaded handler. Keeping the two
                // identical keeps the first draw and later redraws consistent.
                ARAP_FontList.FL_UpdateFontSample_Family(out strFilePath, dItem.strFontId, dItem.strWebFontName, dItem.strSampleId, tbxFontSampleText);
                dItem.strWebFontFilePath = strFilePath;
            }

            return;
        }

        /* Event - Unloaded...：關於字體片段的托除事件（退訂字體邦定） */
        private void EV_FontList_FamilyItem_SampleRow_SampleBar_SampleText_Unloaded(object sender, RoutedEventArgs e)
        {
            // On Unloaded, the TargetUpdated handler is detached from this TextBlock, so binding
            // updates no longer reach FL_UpdateFontSample_Family after the row leaves the visual
            // tree.
            TextBlock tbxFontSampleText = sender as TextBlock;

            /* 退訂字體邦定。 */
            tbxFontSampleText.TargetUpdated -= EV_FontList_FamilyItem_SampleRow_SampleBar_SampleText_TargetUpdated;

            return;
        }

        #endregion

        #region Event - ContextMenu

        /* Event - ContextMenu_Opened：關於字體清單項目右鍵選單開啟時的應對事件 */
        private void EV_FontList_FamilyItem_ContextMenu_Opened(object sender, RoutedEventArgs e)
        {
            /* 記錄事件。 */
            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "UserEvent: Open Family ContextMenu: Start\r\n");
            /* 設定旗標。 */
            Boolean booGroupEditable = true;

            // The sender is the ContextMenu itself. Its Items are scanned below to find the Remove
            // entry.
            ContextMenu cMenu = sender as ContextMenu;
            // Any exception during the lookup, such as missing usage data, is caught. The menu
            // then opens with Remove disabled and a warning is logged.
            try
            {
                /* 確認群組可編輯性。 */
                if (ARAP_GroupList.strListSelectedUserGroupId.Count > 0)
                {
                    // Only the first selected group decides whether the group can be edited.
                    String strSelectedGroupId = ARAP_GroupList.strListSelectedUserGroupId[0];
                    Int32 intTarget;
                    // FindIndex returns -1 when the group is not in the usage data. In that case
                    // booGroupEditable stays true. Example: a group found with edit_mode
                    // FollowerReadOnly or NeedRefresh gets false, and a group that is not found
                    // keeps true.
                    intTarget = ARAP_DataUsage.arDataUsage.usergroup_list.FindIndex(x => x.group_id == strSelectedGroupId);
                    if (intTarget >= 0)
                    {
                        String strEditMode = ARAP_DataUsage.arDataUsage.usergroup_list[intTarget].edit_mode;
                        if (strEditMode == ARAP_DataUsage.CONSTANT_EDMODE_FollowerReadOnly || strEditMode == ARAP_DataUsage.CONSTANT_EDMODE_NeedRefresh)
                        {
                            booGroupEditable = false;
                        }
                    }
                }
                else
                {
                    // With no group selected, there is nothing to remove fonts from, so Remove is
                    // disabled.
                    booGroupEditable = false;
                }
            }
            catch
            {
                booGroupEditable = false;
                ARAP_Logger.LG_AddEventLogN(ARAP_Logger.LogLevel.WARNI, 1, "EV: Unknown group editable setting" + "\r\n");
            }

            // 若群組不可編輯：將Remove選項完全禁用。
            foreach (var menuItem in cMenu.Items)
            {
                try
                {
                    // An exact type comparison is used, so separators and any other item types are
                    // skipped and only plain MenuItem entries are checked.
                    if (menuItem.GetType().Equals(typeof(MenuItem)))
                    {
                        MenuItem mItem = menuItem as MenuItem;
                        // Entries are matched by their x:Name. Only the Remove entry is toggled,
                        // and Load and Unload stay as the XAML defines them.
                        switch (mItem.Name)
                        {
                            case "UI_FontList_FamilyItem_ContextMenu_RemoveMenuItem":
                                mItem.IsEnabled = booGroupEditable;
                                break;
                            default:
                                break;
                        }
                    }
                }
                catch
                {
                }
            }

            /* 記錄事件。 */
            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "UserEvent: Open Family ContextMenu: Done\r\n" + "\r\n");

            return;
        }

        /* Event - ContextMenu_LoadMenuItem_Click：關於字體清單項目右鍵訂閱選單項目點擊時的應對事件 */
        private void EV_FontList_FamilyItem_ContextMenu_LoadMenuItem_Click(object sender, RoutedEventArgs e)
        {
            /* 設定旗標。 */
            Boolean booRun = false;

            /* 記錄事件。 */
            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "UserEvent: Load selected fonts: Start\r\n");
            // Records an analytics event for the right-click download before the font list is
            // built.
            ARAP_WebAnalysis.GA_AnalysisEvent("download", "Font", "右鍵-下載");

            /* 顯示清單為信任字體之交集。 */
            List<String> strListPassingFontId = new List<String>();
            try
            {
                // Every selected row's font id is collected, not only this row's. The right-click
                // menu therefore acts on the whole selection.
                List<String> strListFontId_1 = ARAP_FontList.FL_GetFontIdOfSelectedItems().ToList();
                // Keeps the fonts whose auth_mode is non-empty and, after lowercasing, is neither
                // the None nor the TrialExpired constant.
                List<String> strListFontId_2 = ARAP_DataAuth.arDataAuth.font_auth.Where(x => !string.IsNullOrEmpty(x.auth_mode) &&
                                                                                             x.auth_mode.ToLower() != ARAP_DataAuth.CONSTANT_AUTHMODE_None &&
                                                                                             x.auth_mode.ToLower() != ARAP_DataAuth.CONSTANT_AUTHMODE_TrialExpired
                                                                                       ).Select(x => x.font_id).ToList();
                // Intersect keeps the selected ids that are authorised, with no duplicates.
                // Example: selected {A, B, C}, where A has another non-empty mode, B is
                // TrialExpired and C has no auth entry, gives {A}.
                strListPassingFontId = strListFontId_1.Intersect(strListFontId_2).ToList();
            }
            catch
            {
                // If building either list throws, the handler logs and returns without starting a
                // load flow.
                ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "UserEvent: Load selected fonts: Done. No valid auth" + "\r\n");
                return;
            }

            // The flow starts even when the intersection is empty. booSave is set, the passing ids
            // go to the add list, and the remove list is empty.
            ARAP_Logger.LG_AddEventLogN(ARAP_Logger.LogLevel.INFOR, 1, "EV: Raise FlowLF, parallel\r\n");
            booRun = true;
            new ARAP_FlowLoadFont()
            {
                booSave     = true,
                strListFontId_Add = strListPassingFontId,
                strListFontId_Remove = new List<String>()
            }.MT_RunFlow();

            /* 記錄事件。 */
            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "UserEvent: Load selected fonts: Done" + "\r\n" + (booRun ? string.Empty : "\r\n"));

            return;
        }

        /* Event - ContextMenu_UnloadMenuItem_Click：關於字體清單項目右鍵退訂選單項目點擊時的應對事件 */
        private void EV_FontList_FamilyItem_ContextMenu_UnloadMenuItem_Click(object sender, RoutedEventArgs e)
        {
            /* 設定旗標。 */
            Boolean booRun = false;

            /* 記錄事件。 */
            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "UserEvent: Unload selected fonts: Start\r\n");
            // Unload uses the same authorised-selection filter as Load. Only the analytics label
            // and the flow's list direction differ.
            ARAP_WebAnalysis.GA_AnalysisEvent("uninstall", "Font", "右鍵-卸載");

            /* 顯示清單為信任字體之交集。 */
            List<String> strListPassingFontId = new List<String>();
            try
            {
                // Same intersection of selected ids with authorised ids as in the Load handler, so
                // fonts without valid auth are never handed to the flow.
                List<String> strListFontId_1 = ARAP_FontList.FL_GetFontIdOfSelectedItems().ToList();
                List<String> strListFontId_2 = ARAP_DataAuth.arDataAuth.font_auth.Where(x => !string.IsNullOrEmpty(x.auth_mode) &&
                                                                                             x.auth_mode.ToLower() != ARAP_DataAuth.CONSTANT_AUTHMODE_None &&
                                                                                             x.auth_mode.ToLower() != ARAP_DataAuth.CONSTANT_AUTHMODE_TrialExpired
                                                                                       ).Select(x => x.font_id).ToList();
                strListPassingFontId = strListFontId_1.Intersect(strListFontId_2).ToList();
            }
            catch
            {
                ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "UserEvent: Unload selected fonts: Done. No valid auth" + "\r\n");
                return;
            }

            ARAP_Logger.LG_AddEventLogN(ARAP_Logger.LogLevel.INFOR, 1, "EV: Raise FlowLF, parallel\r\n");
            booRun = true;
            // The roles are swapped from Load: the passing ids go into strListFontId_Remove and
            // the add list is empty.
            new ARAP_FlowLoadFont()
            {
                booSave     = true,
                strListFontId_Add = new List<String>(),
                strListFontId_Remove = strListPassingFontId
            }.MT_RunFlow();
            
            /* 記錄事件。 */
            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "UserEvent: Unload selected fonts: Done" + "\r\n" + (booRun ? string.Empty : "\r\n"));

            return;
        }

        /* Event - ContextMenu_RemoveMenuItem_Click：關於字體清單項目右鍵移除選單項目點擊時的應對事件 */
        private void EV_FontList_FamilyItem_ContextMenu_RemoveMenuItem_Click(object sender, RoutedEventArgs e)
        {
            /* 設定旗標。 */
            Boolean booRun = false;

            /* 記錄事件。 */
            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "UserEvent: Remove family from the user group: Start\r\n");

            // The whole removal sits in one try. Any exception, including indexing [0] with no
            // group selected, ends in the catch, which shows a warning message box.
            try
            {
                /* 收集使用者勾選的選項。 */
                String strGroupId = ARAP_GroupList.strListSelectedUserGroupId[0];
                List<String> strListFontId = new List<String>();
                // Walks every displayed row. A selected font row adds its own id. A selected
                // family row adds every font of that family from arListFilteredFont, through
                // indexFamilyInFFL. If a family and one of its fonts are both selected, that id
                // appears twice.
                for (Int32 i = 0; i < ARAP_FontList.dListDisplayedFont.Count; i++)
                {
                    if (ARAP_FontList.dListDisplayedFont[i].isSelected)
                    {
                        if (ARAP_FontList.dListDisplayedFont[i].intDFLItemType == ARAP_FontList.DISPLAYED_FONTITEM_TYPE_Font)
                        {
                            /* 使用者勾選的是variant，那就登記該variant */
                            strListFontId.Add(ARAP_FontList.dListDisplayedFont[i].strFontId);
                        }
                        else if (ARAP_FontList.dListDisplayedFont[i].intDFLItemType == ARAP_FontList.DISPLAYED_FONTITEM_TYPE_Family)
                        {
                            /* 使用者勾選的是family，那就登記該family底下的所有font */
                            for (Int32 j = 0; j < ARAP_FontList.arListFilteredFont[ARAP_FontList.dListDisplayedFont[i].indexFamilyInFFL].arListFontInFamily.Count; j++)
                            {
                                strListFontId.Add(ARAP_FontList.arListFilteredFont[ARAP_FontList.dListDisplayedFont[i].indexFamilyInFFL].arListFontInFamily[j].strFontId);
                            }
                        }
                    }
                }

                // indexLastItem on the font list page is cleared to -1 before the group contents
                // change.
                OBVERO_FontPage_FontList.indexLastItem = -1;

                /* arDataUsage同步異動。 */
                String strResult_1 = ARAP_DataUsage.DU_ModifyUserGroup(strGroupId, strListFontId, false);
                // A result other than ERRORCODE_OK returns at once. Saving, redisplay, submission
                // and the closing Done log are all skipped.
                if (strResult_1 != ARAP_DataUsage.ERRORCODE_OK)
                {
                    return;
                }
                /* arDataUsage顆粒化存取。 */
                ARAP_DataUsage.DU_Save();

                /* 全資料集總監控與渲染。 */
                ARAP_FontList.FL_SendToDisplay();

                /* 群組可攜化提交（較顯示渲染慢）。 */
                Int32 indexTarget_Group;
                String strSelectedGroupEditMode;
                // If the group cannot be found, the index is -1, the next line throws, and the
                // catch shows the warning.
                indexTarget_Group = ARAP_DataUsage.arDataUsage.usergroup_list.FindIndex(x => x.group_id == strGroupId);
                strSelectedGroupEditMode = ARAP_DataUsage.arDataUsage.usergroup_list[indexTarget_Group].edit_mode;
                // Only groups with a non-empty edit mode other than NotPortable are submitted.
                // booRun is set only on this path, so the closing log adds an extra blank line
                // when no submission was queued.
                if (!string.IsNullOrEmpty(strSelectedGroupEditMode) && strSelectedGroupEditMode != ARAP_DataUsage.CONSTANT_EDMODE_NotPortable)
                {
                    String strStatusPGS = ARAP_FlowSequentialDispatcher.FW_GetStatus();
                    ARAP_Logger.LG_AddEventLogN(ARAP_Logger.LogLevel.INFOR, 1, String.Format("EV: Raise FlowPGS,\t{0}", strStatusPGS));
                    booRun = true;
                    // A PortableGroupSubmit item with arguments {group id, false, null} is
                    // appended to the shared sequential queue. FW_ProcessFlowQueue is then called
                    // to work on the queue.
                    ARAP_FlowSequentialDispatcher.flowQueue.Add(new ARAP_FlowSequentialDispatcher.FlowQueueItem(ARAP_FlowSequentialDispatcher.FlowName.PortableGroupSubmit,
                                                                                                                 new Object[] { strGroupId, false, null }
                                                                                                                 ));
                    ARAP_FlowSequentialDispatcher.FW_ProcessFlowQueue();
                }
            }
            catch
            {
                ARAP_Logger.LG_AddEventLogN(ARAP_Logger.LogLevel.WARNI, 1, "EV: Remove family from the user group: Failed\r\n");
                ARAP_Logger.LG_AddEventLogN(ARAP_Logger.LogLevel.INFOR, 1, "EV: Open Msg\r\n");
                // The warning text comes from application resources and is shown over the main
                // window with the shared message box title.
                String strMsg = App.Current.FindResource("UI_Message_EventFontPage_Error_UnableToRemoveFromCollection") as String;
                MessageBox.Show(App.Current.MainWindow, strMsg, ARAP_Parameter.MSGBOX_Title, MessageBoxButton.OK, MessageBoxImage.Warning);
                ARAP_Logger.LG_AddEventLogN(ARAP_Logger.LogLevel.INFOR, 1, "EV: Close Msg\r\n");
            }

            /* 記錄事件。 */
            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "UserEvent: Remove family from the user group: Done" + "\r\n" + (booRun ? string.Empty : "\r\n"));

            return;
        }

        #endregion

        #region Event - WarpPanel

        /* Event - FontList_FamilyItem_SampleRow_ControlBar_LoadedButton_MouseLeftButtonUp：點擊下載字體家族時的應對事件 */
        private void EV_FontList_FamilyItem_SampleRow_ControlBar_LoadedButton_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            /* 設定旗標。 */
            Boolean booRun = false;

            /* 確認事件觸發來源。 */
            if ((sender as Image).DataContext as ARAP_FontList.DisplayedFontListItem == null) { return; }
            // The sender is the row's load Image. Its DataContext was checked just above, so dItem
            // is not null here.
            ARAP_FontList.DisplayedFontListItem dItem = (sender as Image).DataContext as ARAP_FontList.DisplayedFontListItem;

            /* 記錄事件。 */
            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "UserEvent: Click family loading button: Start\r\n");

            /* 顯示清單為信任字體之交集。 */
            List<String> strListPassingFontId = new List<String>();
            try
            {
                // The ids come from the current selection, not from dItem alone. The family button
                // acts on every selected, authorised font.
                List<String> strListFontId_1 = ARAP_FontList.FL_GetFontIdOfSelectedItems().ToList();
                List<String> strListFontId_2 = ARAP_DataAuth.arDataAuth.font_auth.Where(x => !string.IsNullOrEmpty(x.auth_mode) &&
                                                                                             x.auth_mode.ToLower() != ARAP_DataAuth.CONSTANT_AUTHMODE_None &&
                                                                                             x.auth_mode.ToLower() != ARAP_DataAuth.CONSTANT_AUTHMODE_TrialExpired
                                                                                       ).Select(x => x.font_id).ToList();
                strListPassingFontId = strListFontId_1.Intersect(strListFontId_2).ToList();
            }
            catch
            {
                ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "UserEvent: Click family loading button: Done. No valid auth" + "\r\n");
                return;
            }

            /* 之後，執行動作。 */
            ARAP_FontLoader.LoadAction loadAction = dItem.intLoaded != dItem.intTotal ? ARAP_FontLoader.LoadAction.Load :
                                                                                        ARAP_FontLoader.LoadAction.Unload;
            // The action was chosen from the family's counts: Load while intLoaded differs from
            // intTotal, and Unload otherwise. Example: 3 of 5 loaded gives Load, 5 of 5 gives
            // Unload, and 0 of 0 also gives Unload.
            if (loadAction == ARAP_FontLoader.LoadAction.Load)
            {
                ARAP_WebAnalysis.GA_AnalysisEvent("download", "Font", "家族-下載-" + dItem.strItemNameLocal);
            }
            else
            {
                ARAP_WebAnalysis.GA_AnalysisEvent("uninstall", "Font", "家族-卸載-" + dItem.strItemNameLocal);
            }
            // The family row is marked queuing and waiting before the flow starts, so the button
            // shows progress at once.
            dItem.strLoadedButtonStatus = ARAP_FontList.BUTTONSTATUS_Queuing;
            dItem.intProgress = ARAP_FlowDownloadFont.PROGRESS_Waiting;
            // Each passing font that has a visible row gets the same queuing and waiting state.
            // Ids not found in the displayed list are skipped.
            for (Int32 i = 0; i < strListPassingFontId.Count; i++)
            {
                Int32 intTarget = -1;
                ARAP_FontList.FL_FindIndexInDFL(out intTarget, strListPassingFontId[i]);
                if (intTarget >= 0)
                {
                    ARAP_FontList.dListDisplayedFont[intTarget].strLoadedButtonStatus = ARAP_FontList.BUTTONSTATUS_Queuing;
                    ARAP_FontList.dListDisplayedFont[intTarget].intProgress = ARAP_FlowDownloadFont.PROGRESS_Waiting;
                }
            }

            /* 起動下載字體流程。 */
            ARAP_Logger.LG_AddEventLogN(ARAP_Logger.LogLevel.INFOR, 1, "EV: Raise FlowLF, parallel\r\n");
            booRun = true;
            // One flow is started. Depending on loadAction, the passing ids fill either its add
            // list or its remove list, and the other list is empty.
            new ARAP_FlowLoadFont()
            {
                booSave     = true,
                strListFontId_Add = (loadAction == ARAP_FontLoader.LoadAction.Load) ? strListPassingFontId : new List<String>(),
                strListFontId_Remove = (loadAction == ARAP_FontLoader.LoadAction.Load) ? new List<String>() : strListPassingFontId
            }.MT_RunFlow();

            /* 記錄事件。 */
            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "UserEvent: Click family loading button: Done" + "\r\n" + (booRun ? string.Empty : "\r\n"));

            return;
        }

        /* Event - FontList_FamilyItem_SampleRow_ControlBar_FavoriteButton_MouseLeftButtonUp：點擊最愛家族時的應對事件 */
        private void EV_FontList_FamilyItem_SampleRow_ControlBar_FavoriteButton_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            /* 設定旗標。 */
            Boolean booRun = false;

            /* 確認事件觸發來源。 */
            if ((sender as Image).DataContext as ARAP_FontList.DisplayedFontListItem == null) { return; }
            // The sender is the favorite Image. Its DataContext was checked just above.
            ARAP_FontList.DisplayedFontListItem dItem = (sender as Image).DataContext as ARAP_FontList.DisplayedFontListItem;

            /* 記錄事件。 */
            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "UserEvent: Click family favorite button: Start\r\n");

            /* 顯示清單為信任字體之交集。 */
            List<String> strListPassingFontId = new List<String>();
            try
            {
                // Favoriting uses the same authorised-selection intersection as loading. Only
                // fonts with valid auth are favorited or unfavorited.
                List<String> strListFontId_1 = ARAP_FontList.FL_GetFontIdOfSelectedItems().ToList();
                List<String> strListFontId_2 = ARAP_DataAuth.arDataAuth.font_auth.Where(x => !string.IsNullOrEmpty(x.auth_mode) &&
                                                                                             x.auth_mode.ToLower() != ARAP_DataAuth.CONSTANT_AUTHMODE_None &&
                                                                                             x.auth_mode.ToLower() != ARAP_DataAuth.CONSTANT_AUTHMODE_TrialExpired
                                                                                       ).Select(x => x.font_id).ToList();
                strListPassingFontId = strListFontId_1.Intersect(strListFontId_2).ToList();
            }
            catch
            {
                ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "UserEvent: Click family favorite button: Done. No valid auth" + "\r\n");
                return;
            }

            /* 之後，執行動作。 */
            Boolean reverse = dItem.intFavorite != dItem.intTotal;
            // reverse is true while not every font in the family is a favorite, which means add.
            // Example: 2 of 4 favorites adds the passing ids, and 4 of 4 removes them.
            ARAP_WebAnalysis.GA_AnalysisEvent("favorite", "Font", "家族-最愛-" + dItem.strItemNameLocal);
            // The family row, and below each passing font row that is on screen, is marked queuing
            // until the favorite flow updates it.
            dItem.strFavoriteButtonStatus = ARAP_FontList.BUTTONSTATUS_Queuing;
            for (Int32 i = 0; i < strListPassingFontId.Count; i++)
            {
                Int32 intTarget = -1;
                ARAP_FontList.FL_FindIndexInDFL(out intTarget, strListPassingFontId[i]);
                if (intTarget >= 0)
                {
                    ARAP_FontList.dListDisplayedFont[intTarget].strFavoriteButtonStatus = ARAP_FontList.BUTTONSTATUS_Queuing;
                }
            }

            /* 起動設定最愛字體流程。 */
            ARAP_Logger.LG_AddEventLogN(ARAP_Logger.LogLevel.INFOR, 1, "EV: Raise FlowFAV, parallel\r\n");
            booRun = true;
            // ARAP_FlowSetFavorite gets the passing ids in either its add list or its remove list,
            // according to reverse, with booSave set.
            new ARAP_FlowSetFavorite()
            {
                booSave     = true,
                strListFontId_Add = reverse ? strListPassingFontId : new List<String>(),
                strListFontId_Remove = reverse ? new List<String>() : strListPassingFontId
            }.MT_RunFlow();

            /* 記錄事件。 */
            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "UserEvent: Click family favorite button: Done" + "\r\n" + (booRun ? string.Empty : "\r\n"));

            return;
        }

        #endregion

        #region Event - ExpandButton

        /* Event - ExpandButton_Checked：關於字型清單項目展開按鈕欄位打開時（展開家族）的應對事件 */
        private void EV_FontList_FamilyItem_FamilyNameRow_ExpandButton_Checked(object sender, RoutedEventArgs e)
        {
            /* 記錄事件。 */
            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "UserEvent: Expand FontFamily: Start\r\n");

            // The try also covers the early return. A null DataContext therefore leaves without
            // writing the Done log.
            try
            {
                if ((sender as ToggleButton).DataContext as ARAP_FontList.DisplayedFontListItem == null) { return; }
                ARAP_FontList.DisplayedFontListItem dItem = (sender as ToggleButton).DataContext as ARAP_FontList.DisplayedFontListItem;
                // The family's position in the displayed list. The child font rows directly after
                // it are the ones the expand inserts or the shrink removes.
                Int32 indexParent = ARAP_FontList.dListDisplayedFont.IndexOf(dItem);

                /* 快速連點解鎖中的伸縮相關Timer進行解鎖。 */
                if (ARAP_Timer.dTimerDelayExpandClose != null) { ARAP_Timer.dTimerDelayExpandClose.DT_Stop(); }
                // A collapse may still be waiting on its delay timer. The timer is stopped above,
                // and the pending shrink is finished at once here on the family the timer's Tag
                // holds, so no family is shrunk after this expand has started. The shrink removes
                // rows, so this family's row is looked up again.
                if (ARAP_Timer.ExpandClosing)
                {
                    // The timer's Tag holds the displayed index of the family that was collapsing,
                    // set by the Unchecked handler.
                    ARAP_FontList.FL_ShrinkFamilyInDFL((Int32)ARAP_Timer.dTimerDelayExpandClose.Tag);
                    indexParent = ARAP_FontList.dListDisplayedFont.IndexOf(dItem);
                    // Clearing the flag stops a later Checked event from running the same pending
                    // shrink again.
                    ARAP_Timer.ExpandClosing = false;
                    /* 記錄事件。 */
                    ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "UserEvent: Shrink FontFamily: Done\r\n" + "\r\n");
                }

                /* 實際起動指定集合（家族類別）的伸展動畫 */
                ARAP_FontList.FL_ExpandFamilyInDFL(indexParent);
            }
            catch
            {
                /* 記錄事件。 */
                ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.WARNI, "UserEvent: Expand FontFamily: Err\r\n" + "\r\n");
            }

            /* 記錄事件。 */
            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "UserEvent: Expand FontFamily: Done\r\n" + "\r\n");

            // Done is logged even after the catch has logged Err.
            return;
        }

        /* Event - ExpandButton_Unchecked：關於字型清單項目展開按鈕欄位關閉時（收合家族）的應對事件 */
        private void EV_FontList_FamilyItem_FamilyNameRow_ExpandButton_Unchecked(object sender, RoutedEventArgs e)
        {
            /* 記錄事件。 */
            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "UserEvent: Shrink FontFamily: Start\r\n");

            try
            {
                if ((sender as ToggleButton).DataContext as ARAP_FontList.DisplayedFontListItem == null) { return; }
                ARAP_FontList.DisplayedFontListItem dItem = (sender as ToggleButton).DataContext as ARAP_FontList.DisplayedFontListItem;
                // The same row lookup as in Checked. This index is stored in the timer's Tag for
                // the delayed shrink.
                Int32 indexParent = ARAP_FontList.dListDisplayedFont.IndexOf(dItem);

                /* 快速連點解鎖中的伸縮相關Timer進行解鎖。 */
                if (ARAP_Timer.dTimerDelayExpandClose != null) { ARAP_Timer.dTimerDelayExpandClose.DT_Stop(); }

                /* 控制該集合底下的variant全部收合。 */
                Int32 indexFamilyInFFL = ARAP_FontList.dListDisplayedFont[indexParent].indexFamilyInFFL;
                // Counts down from the family's last font to its first, setting intAnimation to 2
                // on the rows right after the family. Example: a family at index 10 with 3 fonts
                // marks rows 13, 12 and 11. The font rows must directly follow their family in the
                // displayed list.
                for (Int32 i = ARAP_FontList.arListFilteredFont[indexFamilyInFFL].arListFontInFamily.Count - 1; i >= 0; i--)
                {
                    ARAP_FontList.dListDisplayedFont[indexParent + 1 + i].intAnimation = 2;
                }
                // The rows are not removed yet. ExpandClosing records that a shrink is pending
                // until the timer ticks or an expand finishes it early.
                ARAP_Timer.ExpandClosing = true;
                // A new timer replaces the shared one, which was stopped above, so only this
                // collapse's Tick can fire.
                ARAP_Timer.dTimerDelayExpandClose = new ARAP_Timer.ARAP_DispatcherTimer("TimerUI");
                ARAP_Timer.dTimerDelayExpandClose.Tick += EV_DTimerDelayExpandClose_Tick;
                // The family's index is kept on the timer for the Tick handler, and for a Checked
                // event that must finish the shrink early.
                ARAP_Timer.dTimerDelayExpandClose.Tag = indexParent;
                // Starts the countdown with tsExpandClose_Delay. Unchecked logs no Done entry,
                // because the Tick or Checked handler logs it when the shrink actually happens.
                ARAP_Timer.dTimerDelayExpandClose.DT_Start(ARAP_Timer.tsExpandClose_Delay);
            }
            catch
            {
                /* 記錄事件。 */
                ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.WARNI, "UserEvent: Shrink FontFamily: Err\r\n" + "\r\n");
            }

            return;
        }

        /// <summary>
        /// Finishes a collapse started by the Unchecked handler once the delay has passed.
        /// </summary>
        private void EV_DTimerDelayExpandClose_Tick(Object sender, EventArgs e)
        {
            try
            {
                Object obj = ARAP_Timer.dTimerDelayExpandClose.Tag;
                // If Tag is null, the shrink falls back to the family at index 0.
                Int32 indexParent = obj != null ? (Int32)obj : 0;
                // The timer is stopped before shrinking, so each collapse shrinks its family once.
                ARAP_Timer.dTimerDelayExpandClose.DT_Stop();

                /* 實際起動指定集合（家族類別）的收縮動畫 */
                ARAP_FontList.FL_ShrinkFamilyInDFL(indexParent);
                // The flag is cleared only after the shrink succeeds. If FL_ShrinkFamilyInDFL
                // throws, ExpandClosing stays true.
                ARAP_Timer.ExpandClosing = false;
            }
            catch
            {
                /* 記錄事件。 */
                ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.WARNI, "UserEvent: Shrink FontFamily: Err\r\n" + "\r\n");
            }

            /* 記錄事件。 */
            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "UserEvent: Shrink FontFamily: Done\r\n" + "\r\n");

            // Done is logged whether the shrink succeeded or the catch logged Err.
            return;
        }

        #endregion
    }
}
