/*
 * Event handlers behind a font list item template: they draw a row's sample text, decide whether
 * the context menu's Remove item is enabled, and turn menu clicks and row buttons into background
 * work. Each handler reads a DisplayedFontListItem from the sender's DataContext, or the shared
 * selection in ARAP_FontList and ARAP_GroupList, and drops font ids whose auth mode is missing,
 * None or TrialExpired. It then starts an ARAP_FlowLoadFont or ARAP_FlowSetFavorite flow, or
 * queues a PortableGroupSubmit flow on ARAP_FlowSequentialDispatcher. Removing fonts from a group
 * edits ARAP_DataUsage, saves it and reloads the displayed list before any submit is queued. Both
 * the Opened handler and the Remove click take the first entry of strListSelectedUserGroupId as
 * the target group.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Linq;
using System.Windows.Data;

namespace FontManagerClient
{
    public partial class OBVERO_FontPage_FontList_FontItem : ResourceDictionary
    {
        #region -----[Font item event]-----
        /// <summary>
        /// Draws the sample once the TextBlock is loaded; a DataContext that is not a
        /// DisplayedFontListItem leaves the TextBlock as it is.
        /// </summary>
        private void EV_FontList_FontItem_SampleRow_SampleBar_SampleText_Loaded(object sender, RoutedEventArgs e)
        {
            TextBlock MyFontSampleText = sender as TextBlock;

            // Get the source FontItem.
            ARAP_FontList.DisplayedFontListItem MyFontItem = MyFontSampleText.DataContext as ARAP_FontList.DisplayedFontListItem;
            // Font sample loading.
            if (MyFontItem != null)
            {
                string strWebFontFilePath = string.Empty;
                // Applies the sample using the item's font, web font and sample ids, and the path
                // returned through the out parameter always replaces strWebFontFilePath, even when
                // it comes back empty.
                ARAP_FontList.FL_UpdateFontSample_Font(out strWebFontFilePath, MyFontItem.strFontId, MyFontItem.strWebFontName, MyFontItem.strSampleId, MyFontSampleText);
                MyFontItem.strWebFontFilePath = strWebFontFilePath;
            }
        }

        /// <summary>
        /// Repeats the Loaded work whenever a binding on this TextBlock pushes a new value to it.
        /// WPF raises TargetUpdated only for bindings marked NotifyOnTargetUpdated, so the sample
        /// follows data changes after the first load.
        /// </summary>
        private void EV_FontList_FontItem_SampleRow_SampleBar_SampleText_TargetUpdated(object sender, DataTransferEventArgs e)
        {
            TextBlock MyFontSampleText = sender as TextBlock;

            // Get the source FontItem.
            ARAP_FontList.DisplayedFontListItem MyFontItem = MyFontSampleText.DataContext as ARAP_FontList.DisplayedFontListItem;
            // Font sample loading.
            if (MyFontItem != null)
            {
                string strWebFontFilePath = string.Empty;
                ARAP_FontList.FL_UpdateFontSample_Font(out strWebFontFilePath, MyFontItem.strFontId, MyFontItem.strWebFontName, MyFontItem.strSampleId, MyFontSampleText);
                MyFontItem.strWebFontFilePath = strWebFontFilePath;
            }
        }

        /// <summary>
        /// Only TargetUpdated is detached, so an unloaded TextBlock stops redrawing on binding
        /// updates, while its Loaded handler stays attached.
        /// </summary>
        private void EV_FontList_FontItem_SampleRow_SampleBar_SampleText_Unloaded(object sender, RoutedEventArgs e)
        {
            TextBlock MyFontSampleText = sender as TextBlock;

            // Detach the target update handler.
            MyFontSampleText.TargetUpdated -= EV_FontList_FontItem_SampleRow_SampleBar_SampleText_TargetUpdated;
        }
        #endregion


        #region -----[Context menu]-----
        private void EV_FontList_FontItem_ContextMenu_Opened(object sender, RoutedEventArgs e)
        {
            ARAP_Logger.LG_AddEventLog(
                ARAP_Logger.LogLevel.INFOR,
                "UserEvent: Open Font ContextMenu: Start\r\n"
            );


            // Give the default value in case the following process goes wrong.
            bool booGroupRemovable = true;

            try
            {
                if (ARAP_GroupList.strListSelectedUserGroupId.Count > 0)
                {
                    // Only the first selected group counts, which is the same group the Remove
                    // click acts on.
                    string strSelectedGroupId = ARAP_GroupList.strListSelectedUserGroupId[0];
                    int intGroupIndex;
                    string strGroupEditMode;

                    intGroupIndex = ARAP_DataUsage.arDataUsage.usergroup_list.FindIndex(x => x.group_id == strSelectedGroupId);

                    if (intGroupIndex >= 0)
                    {
                        strGroupEditMode = ARAP_DataUsage.arDataUsage.usergroup_list[intGroupIndex].edit_mode;

                        // FollowerReadOnly and NeedRefresh disable removal; any other edit mode,
                        // including an empty one, keeps it enabled.
                        if (strGroupEditMode == ARAP_DataUsage.CONSTANT_EDMODE_FollowerReadOnly || strGroupEditMode == ARAP_DataUsage.CONSTANT_EDMODE_NeedRefresh)
                        {
                            booGroupRemovable = false;
                        }
                    }
                }
                else
                {
                    // With no group selected the Remove click has no target group, so the item is
                    // disabled.
                    booGroupRemovable = false;
                }
            }
            catch
            {
                // A failure while reading the group data disables Remove instead of leaving it
                // enabled.
                booGroupRemovable = false;
                ARAP_Logger.LG_AddEventLogN(
                    ARAP_Logger.LogLevel.WARNI,
                    1,
                    "EV: Unknown group editable setting\r\n"
                );
            }


            // Set the context enable/disable states based on the item type.
            ContextMenu MyContextMenu = sender as ContextMenu;

            foreach (var intMyItem in MyContextMenu.Items)
            {
                try
                {
                    // The exact type test skips separators and every other item, including
                    // subclasses of MenuItem.
                    if (!intMyItem.GetType().Equals(typeof(MenuItem)))
                    {
                        continue;
                    }

                    MenuItem MyMenuItem = intMyItem as MenuItem;

                    // The item is found by its Name, so this string must match the name given to
                    // the menu item in the XAML.
                    if (MyMenuItem.Name == "UI_FontList_FontItem_ContextMenu_RemoveMenuItem")
                    {
                        MyMenuItem.IsEnabled = booGroupRemovable;
                    }
                }
                catch { continue; }
            }


            ARAP_Logger.LG_AddEventLog(
                ARAP_Logger.LogLevel.INFOR,
                "UserEvent: Open Font ContextMenu: Done\r\n\r\n"
            );
        }


        /// <summary>
        /// Loads every selected font that has usable auth through one ARAP_FlowLoadFont run whose
        /// remove list is empty.
        /// </summary>
        private void EV_FontList_FontItem_ContextMenu_LoadMenuItem_Click(object sender, RoutedEventArgs e)
        {
            bool booScheduled = false;

            ARAP_Logger.LG_AddEventLog(
                ARAP_Logger.LogLevel.INFOR,
                "UserEvent: Load selected fonts: Start\r\n"
            );

            // Send GA event.
            ARAP_WebAnalysis.GA_AnalysisEvent("download", "Font", "右鍵-下載");


            // Get a list of fonts been selected.
            var intListFontIdOfSelectedItems = ARAP_FontList.FL_GetFontIdOfSelectedItems().ToList();
            // These are the ids whose auth mode is empty, None or TrialExpired, which are the ids
            // to drop.
            var intListFontIdOfAuthedItem = ARAP_DataAuth.arDataAuth.font_auth
                .Where(x => string.IsNullOrEmpty(x.auth_mode) || x.auth_mode == ARAP_DataAuth.CONSTANT_AUTHMODE_None || x.auth_mode == ARAP_DataAuth.CONSTANT_AUTHMODE_TrialExpired)
                .Select(x => x.font_id)
                .ToList();
            // Gather the fonts from the selected items, remove those don't have valid auth.
            var intListFontIdAccept = intListFontIdOfSelectedItems.Except(intListFontIdOfAuthedItem).ToList();


            ARAP_Logger.LG_AddEventLogN(
                ARAP_Logger.LogLevel.INFOR,
                1,
                $"EV: Raise FlowLF, parallel\r\n"
            );

            // The flag is set before the flow starts, so the Done log never gets the extra blank
            // line.
            booScheduled = true;
            ARAP_FlowLoadFont LF_Flow = new ARAP_FlowLoadFont()
            {
                booSave = true,
                strListFontId_Add = intListFontIdAccept,
                strListFontId_Remove = new List<string>(),
            };
            // The flow runs even when the accepted list is empty.
            LF_Flow.MT_RunFlow();


            ARAP_Logger.LG_AddEventLog(
                ARAP_Logger.LogLevel.INFOR,
                "UserEvent: Load selected fonts: Done\r\n" + (booScheduled ? string.Empty : "\r\n")
            );
        }

        /// <summary>
        /// Mirrors the Load click with the same auth filter, but the accepted ids go to
        /// strListFontId_Remove and the add list is empty.
        /// </summary>
        private void EV_FontList_FontItem_ContextMenu_UnloadMenuItem_Click(object sender, RoutedEventArgs e)
        {
            bool booScheduled = false;

            ARAP_Logger.LG_AddEventLog(
                ARAP_Logger.LogLevel.INFOR,
                "UserEvent: Unload selected fonts: Start\r\n"
            );

            // Send GA event.
            ARAP_WebAnalysis.GA_AnalysisEvent("uninstall", "Font", "右鍵-卸載");


            // Get a list of fonts been selected.
            var intListFontIdOfSelectedItems = ARAP_FontList.FL_GetFontIdOfSelectedItems().ToList();
            var intListFontIdOfAuthedItem = ARAP_DataAuth.arDataAuth.font_auth
                .Where(x => string.IsNullOrEmpty(x.auth_mode) || x.auth_mode == ARAP_DataAuth.CONSTANT_AUTHMODE_None || x.auth_mode == ARAP_DataAuth.CONSTANT_AUTHMODE_TrialExpired)
                .Select(x => x.font_id)
                .ToList();
            // Gather the fonts from the selected items, remove those don't have valid auth.
            var intListFontIdAccept = intListFontIdOfSelectedItems.Except(intListFontIdOfAuthedItem).ToList();


            ARAP_Logger.LG_AddEventLogN(
                ARAP_Logger.LogLevel.INFOR,
                1,
                $"EV: Raise FlowLF, parallel\r\n"
            );

            booScheduled = true;
            ARAP_FlowLoadFont LF_Flow = new ARAP_FlowLoadFont()
            {
                booSave = true,
                strListFontId_Add = new List<string>(),
                strListFontId_Remove = intListFontIdAccept,
            };
            LF_Flow.MT_RunFlow();


            ARAP_Logger.LG_AddEventLog(
                ARAP_Logger.LogLevel.INFOR,
                "UserEvent: Unload selected fonts: Done\r\n" + (booScheduled ? string.Empty : "\r\n")
            );
        }

        /// <summary>
        /// Removes the selected font rows from the first selected user group, saves, and reloads
        /// the list. If the group's edit mode is set and is not NotPortable, it also queues a
        /// PortableGroupSubmit flow for that group.
        /// </summary>
        private void EV_FontList_FontItem_ContextMenu_RemoveMenuItem_Click(object sender, RoutedEventArgs e)
        {
            string strSelectedGroupId = string.Empty;

            bool booScheduled = false;

            ARAP_Logger.LG_AddEventLog(
                ARAP_Logger.LogLevel.INFOR,
                "UserEvent: Remove font from the user group: Start\r\n"
            );

            try
            {
                // This throws when no group is selected, and the catch then shows the warning
                // message without removing anything.
                strSelectedGroupId = ARAP_GroupList.strListSelectedUserGroupId[0];

                // Remove fonts from the selected user group.
                List<string> intListFontId = new List<string>();

                for (int i = 0; i < ARAP_FontList.dListDisplayedFont.Count; i++)
                {
                    if (ARAP_FontList.dListDisplayedFont[i].isSelected)
                    {
                        // Only rows of font type are collected; other selected row types are
                        // ignored.
                        if (ARAP_FontList.dListDisplayedFont[i].intDFLItemType == ARAP_FontList.DISPLAYED_FONTITEM_TYPE_Font)
                        {
                            intListFontId.Add(ARAP_FontList.dListDisplayedFont[i].strFontId);
                        }
                    }
                }

                OBVERO_FontPage_FontList.indexLastItem = -1; // Reset.
                // A non-OK result returns at once, so nothing is saved or reloaded and the Done
                // log line is not written.
                if (ARAP_DataUsage.DU_ModifyUserGroup(strSelectedGroupId, intListFontId, false) != ARAP_DataUsage.ERRORCODE_OK)
                {
                    return;
                }
                ARAP_DataUsage.DU_Save();

                // Reload the displayed list.
                ARAP_FontList.FL_SendToDisplay();


                // Upload the edited group if needed.


                int intGroupIndex;
                string strGroupEditMode;

                intGroupIndex = ARAP_DataUsage.arDataUsage.usergroup_list.FindIndex(x => x.group_id == strSelectedGroupId);

                // If the group id is no longer in usergroup_list, FindIndex returns -1 and this
                // index throws, which leads to the catch and its message box.
                strGroupEditMode = ARAP_DataUsage.arDataUsage.usergroup_list[intGroupIndex].edit_mode;

                // An empty edit mode or NotPortable ends here after the local save; any other mode
                // queues the submit.
                if (!string.IsNullOrEmpty(strGroupEditMode) && strGroupEditMode != ARAP_DataUsage.CONSTANT_EDMODE_NotPortable)
                {
                    var intFWStatus = ARAP_FlowSequentialDispatcher.FW_GetStatus();

                    ARAP_Logger.LG_AddEventLogN(
                        ARAP_Logger.LogLevel.INFOR,
                        1,
                        $"EV: Raise FlowPGS,\t{intFWStatus}"
                    );

                    booScheduled = true;
                    // The flow item carries the group id, false and null as its arguments.
                    // FW_ProcessFlowQueue is called after the item is added so that the queue is
                    // worked through.
                    ARAP_FlowSequentialDispatcher.flowQueue.Add(
                        new ARAP_FlowSequentialDispatcher.FlowQueueItem(
                            ARAP_FlowSequentialDispatcher.FlowName.PortableGroupSubmit,
                            new object[] { strSelectedGroupId, false, null }
                        )
                    );


                    ARAP_FlowSequentialDispatcher.FW_ProcessFlowQueue();
                }
            }
            catch
            {
                ARAP_Logger.LG_AddEventLogN(
                    ARAP_Logger.LogLevel.WARNI,
                    1,
                    $"EV: Remove fonts from the user group: Failed\r\n"
                );


                ARAP_Logger.LG_AddEventLogN(
                    ARAP_Logger.LogLevel.INFOR,
                    1,
                    "EV: Open Msg\r\n"
                );

                // The message text is looked up in application resources by key and shown over the
                // main window.
                string strContent = Application.Current.FindResource("UI_Message_EventFontPage_Error_UnableToRemoveFromCollection") as string;

                MessageBox.Show(
                    Application.Current.MainWindow,
                    strContent,
                    ARAP_Parameter.MSGBOX_Title,
                    MessageBoxButton.OK,
                    MessageBoxImage.Warning
                );


                ARAP_Logger.LG_AddEventLogN(
                    ARAP_Logger.LogLevel.INFOR,
                    1,
                    "EV: Close Msg\r\n"
                );
            }


            ARAP_Logger.LG_AddEventLog(
                ARAP_Logger.LogLevel.INFOR,
                "UserEvent: Remove font from the user group: Done\r\n" + (booScheduled ? string.Empty : "\r\n")
            );
        }
        #endregion


        #region -----[Loading button event]-----
        /// <summary>
        /// Toggles loading of one font row: a font that is partly loaded or not loaded is loaded,
        /// and a fully loaded font is unloaded. An Image with no DisplayedFontListItem returns
        /// before anything is logged.
        /// </summary>
        private void EV_FontList_FontItem_SampleRow_ControlBar_LoadingButton_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            bool booScheduled = false;

            string strInfo = string.Empty;

            ARAP_FontList.DisplayedFontListItem MyDFLItem = (sender as System.Windows.Controls.Image).DataContext as ARAP_FontList.DisplayedFontListItem;
            if (MyDFLItem == null)
            {
                return;
            }

            ARAP_Logger.LG_AddEventLog(
                ARAP_Logger.LogLevel.INFOR,
                "UserEvent: Click font loading button: Start\r\n"
            );


            List<string> intListFontId = new List<string>();

            ARAP_FontLoader.LoadAction intAction;


            // Gather the selected items.
            try
            {
                // Revert the load action from user seeing.
                var strAuthMode = MyDFLItem.strAuthMode;

                // Only usable auth puts the font id in the list; otherwise the list stays empty
                // and the flow below still runs with nothing to add or remove.
                if (!string.IsNullOrEmpty(strAuthMode) && strAuthMode != ARAP_DataAuth.CONSTANT_AUTHMODE_None && strAuthMode != ARAP_DataAuth.CONSTANT_AUTHMODE_TrialExpired)
                {
                    intListFontId = new List<string>()
                    {
                        MyDFLItem.strFontId
                    };
                }

                // Do noting if no valid auth.
            }
            catch
            {
                ARAP_Logger.LG_AddEventLog(
                    ARAP_Logger.LogLevel.INFOR,
                    "UserEvent: Click font loading button: Done. No valid auth\r\n"
                );
                return;
            }

            // Compares the loaded count with the total: e.g. 2 of 5 gives Load, 5 of 5 gives
            // Unload, and 0 of 0 also gives Unload.
            intAction = (MyDFLItem.intLoaded != MyDFLItem.intTotal) ? ARAP_FontLoader.LoadAction.Load : ARAP_FontLoader.LoadAction.Unload;
            if (intAction == ARAP_FontLoader.LoadAction.Load)
            {
                ARAP_WebAnalysis.GA_AnalysisEvent("download", "Font", "單套-下載-" + MyDFLItem.strItemNameLocal);
            }
            else
            {
                ARAP_WebAnalysis.GA_AnalysisEvent("uninstall", "Font", "單套-卸載-" + MyDFLItem.strItemNameLocal);
            }


            // Update the UI to be stall during processing,
            MyDFLItem.strLoadedButtonStatus = ARAP_FontList.BUTTONSTATUS_Queuing;
            // The queuing and waiting states are set before the flow starts, even when the id list
            // is empty.
            MyDFLItem.intProgress = ARAP_FlowDownloadFont.PROGRESS_Waiting;


            ARAP_Logger.LG_AddEventLogN(
                ARAP_Logger.LogLevel.INFOR,
                1,
                $"EV: Raise FlowLF, parallel\r\n"
            );

            booScheduled = true;
            // The single id list goes to the side that matches the action, and the other side gets
            // an empty list.
            ARAP_FlowLoadFont LF_Flow = new ARAP_FlowLoadFont()
            {
                booSave = true,
                strListFontId_Add = intAction == ARAP_FontLoader.LoadAction.Load ? intListFontId : new List<string>(),
                strListFontId_Remove = intAction == ARAP_FontLoader.LoadAction.Load ? new List<string>() : intListFontId,
            };
            LF_Flow.MT_RunFlow();


            ARAP_Logger.LG_AddEventLog(
                ARAP_Logger.LogLevel.INFOR,
                "UserEvent: Click font loading button: Done\r\n" + (booScheduled ? string.Empty : "\r\n")
            );
        }
        #endregion


        #region -----[Favorite button event]-----
        /// <summary>
        /// Follows the same pattern as the loading button, but it toggles favorite state and runs
        /// ARAP_FlowSetFavorite.
        /// </summary>
        private void EV_FontList_FontItem_SampleRow_ControlBar_FavoriteButton_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            bool booScheduled = false;

            string strInfo = string.Empty;

            ARAP_FontList.DisplayedFontListItem MyDFLItem = (sender as System.Windows.Controls.Image).DataContext as ARAP_FontList.DisplayedFontListItem;
            if (MyDFLItem == null)
            {
                return;
            }

            ARAP_Logger.LG_AddEventLog(
                ARAP_Logger.LogLevel.INFOR,
                "UserEvent: Click font favorite button: Start\r\n"
            );


            List<string> intListFontId = new List<string>();

            // Gather the selected items.
            try
            {
                // Revert the favorite action from user seeing.
                var strAuthMode = MyDFLItem.strAuthMode;

                if (!string.IsNullOrEmpty(strAuthMode) && strAuthMode != ARAP_DataAuth.CONSTANT_AUTHMODE_None && strAuthMode != ARAP_DataAuth.CONSTANT_AUTHMODE_TrialExpired)
                {
                    intListFontId = new List<string>()
                    {
                        MyDFLItem.strFontId
                    };
                }

                // Do noting if no valid auth.
            }
            catch
            {
                ARAP_Logger.LG_AddEventLog(
                    ARAP_Logger.LogLevel.INFOR,
                    "UserEvent: Click font favorite button: Done. No valid auth\r\n"
                );
                return;
            }

            // True means add to favorites: e.g. 3 of 5 marked favorite gives true and adds, while
            // 5 of 5 gives false and removes.
            bool booFavorite = MyDFLItem.intFavorite != MyDFLItem.intTotal;


            // Send GA event.
            ARAP_WebAnalysis.GA_AnalysisEvent("favorite", "Font", "單套-最愛-" + MyDFLItem.strItemNameLocal);


            // Update the UI to be stall during processing,
            int intIndex = -1;
            // The row is looked up again by font id in dListDisplayedFont; if it is not found, no
            // button status changes, but the flow still runs.
            ARAP_FontList.FL_FindIndexInDFL(out intIndex, MyDFLItem.strFontId);
            if (intIndex >= 0)
            {
                ARAP_FontList.dListDisplayedFont[intIndex].strFavoriteButtonStatus = ARAP_FontList.BUTTONSTATUS_Queuing;
            }


            ARAP_Logger.LG_AddEventLogN(
                ARAP_Logger.LogLevel.INFOR,
                1,
                $"EV: Raise FlowFAV, parallel\r\n"
            );

            booScheduled = true;
            ARAP_FlowSetFavorite FAV_Flow = new ARAP_FlowSetFavorite()
            {
                booSave = true,
                strListFontId_Add = booFavorite ? intListFontId : new List<string>(),
                strListFontId_Remove = booFavorite ? new List<string>() : intListFontId,
            };
            FAV_Flow.MT_RunFlow();


            ARAP_Logger.LG_AddEventLog(
                ARAP_Logger.LogLevel.INFOR,
                "UserEvent: Click font favorite button: Done\r\n" + (booScheduled ? string.Empty : "\r\n")
            );
        }
        #endregion
    }
}
