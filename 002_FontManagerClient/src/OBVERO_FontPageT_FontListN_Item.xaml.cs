/*
 * Handles the events of one font family row in the font list. The header's context menu removes
 * every font of the family from the selected user group. The header's load and favorite toggles
 * apply one target state to every font in the family. The sample text is painted with the family's
 * first font. Each handler reads a family index carried on the sender (a `Tag` or
 * `EventParameter`) and uses it to index the shared `ARAP_FontList.dfifmListFamily` list, so that
 * index must still be valid when the event fires. The sample handlers write the resolved font file
 * path back into the family record for the sync button to read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

using System.Windows.Controls.Primitives;


namespace FontManagerClient
{
    public partial class OBVERO_FontPageT_FontListN_Item : ResourceDictionary
    {
        /// <summary>
        /// Runs each time the header menu opens, so the Remove entry reflects the group selection
        /// at that moment. The cast assumes item 0 is a `MenuItem`; any other first item throws
        /// here.
        /// </summary>
        void EV_FontPageT_FontListN_Item_FamilyExpander_Header_ContextMenu_Opened(object sender, RoutedEventArgs e)
        {
            // To enable/ disable "Remove from Collection"
            ContextMenu a1_cm = (ContextMenu)sender;
            MenuItem a1_menuItem = (MenuItem)a1_cm.Items[0]; // The 0-th item is the Remove Menu Control
            // Enabled only when at least one user group is selected, because the Click handler
            // always reads element 0 of this list and has no target group otherwise.
            bool canExecute = ARAP_GroupList.strListSelectedUserGroupId.Count != 0;
            a1_menuItem.IsEnabled = canExecute;
        }

        /// <summary>
        /// Collects the ids of all fonts in the family, changes their mapping in the first selected
        /// group, then redraws the list. Any exception in these steps is caught and shown to the
        /// user as a message box.
        /// </summary>
        void EV_FontPageT_FontListN_Item_FamilyExpander_Header_ContextMenu_RemoveMenuItem_Click(object sender, RoutedEventArgs e)
        {
            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "Event: [User] Remove font from group: Start" + ARAP_Logger.NewLine);
            try
            {              
                // Get Parameter
                MenuItem a1_mi = (MenuItem)sender;
                // `Tag` must hold a boxed int. Any other type fails the unboxing and goes to the
                // catch below.
                int iDfiftFamilyIndex = (int)(a1_mi.Tag);

                // Get. No. of Fonts in Family
                int iDfiftFontIndexMax = ARAP_FontList.dfifmListFamily[iDfiftFamilyIndex].dfiftListFamilyFont.Count;

                // Get. Font Id List From that Family
                string[] astrFontIds = new string[iDfiftFontIndexMax];
                // One id per font, in family order. A family with no fonts passes an empty array
                // on.
                for (int i = 0; i < astrFontIds.Length; i++)
                {
                    astrFontIds[i] = ARAP_FontList.dfifmListFamily[iDfiftFamilyIndex].dfiftListFamilyFont[i].strFontId;
                }

                // Only the first selected group is changed, even when several are selected.
                // `false` is the value this removal path passes.
                ARAP_GroupList.GF_ModifyGroupFontMappingInUserGroup(
                    ARAP_GroupList.strListSelectedUserGroupId[0], astrFontIds, false
                );

                // Redraws the list so the changed group mapping becomes visible.
                ARAP_FontList.FL_SendToDisplay();
            }
            catch(Exception ex)
            {
                // Reached on any failure above, such as a bad `Tag` or an index out of range. The
                // exception is not rethrown.
                ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.WARNI, "UI: Remove font from group: Failed" + ARAP_Logger.NewLine);

                MessageBox.Show(Application.Current.FindResource("UI_Message_WindowEvent_Failed_UnableToRemoveFromCollection") as String,
                    App.MSGBOX_Title, MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
            // Logged after both the success path and the failure path.
            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "UI: Remove font from group: Done" + ARAP_Logger.NewLine);
        }

        /// <summary>
        /// A `Full` button status means unload, and any other status means load. For each font the
        /// steps are: load or unload, broadcast, store the status, refresh the UI. The first hard
        /// failure shows a message and returns, and fonts already handled keep their new state.
        /// Example: in a 4-font family where font 2 needs downloading, font 2 is queued and fonts 3
        /// and 4 are still handled right away.
        /// </summary>
        void EV_FontPageT_FontListN_Item_FamilyExpander_Header_SampleRow_ControlBar_LoadingToggleButton_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "Event: [User] Click family sync button: Start" + ARAP_Logger.NewLine);
            string strErrorMessage = String.Empty;

            // 0a: Prepare a Reference for the Multi-Pic Button
            OBVERO_MultiPicToggleButton refToggleButton = (OBVERO_MultiPicToggleButton)sender;
            // `EventParameter` is text. `int.Parse` throws on a non-numeric value, and nothing
            // here catches it.
            int iDfiftFamilyIndex = int.Parse(refToggleButton.EventParameter);

            // 0b: Generate Load Action
            ARAP_FontLoader.LoadAction laTargetLoadAction = (refToggleButton.ButtonStatus == ARAP_FontList.BUTTONSTATUS_Full) ?
                ARAP_FontLoader.LoadAction.UNLOAD : ARAP_FontLoader.LoadAction.LOAD;

            // Do Actions on the Whole Family
            for (int i = 0; i < ARAP_FontList.dfifmListFamily[iDfiftFamilyIndex].dfiftListFamilyFont.Count; i++)
            {
                // Re-read on each pass from the shared list by family and font index.
                string a1_strFontId = ARAP_FontList.dfifmListFamily[iDfiftFamilyIndex].dfiftListFamilyFont[i].strFontId;

                // 1: Trigger Library: Load/ Unload Font
                strErrorMessage = ARAP_FontLoader.LD_LoadFont(a1_strFontId, laTargetLoadAction);

                // A font not yet on disk is queued for download and the loop goes on with the next
                // font; the download job broadcasts and sets this one's status once the file is there.
                if (strErrorMessage == ARAP_FontLoader.ERRORCODE_FAILED_NeedDownload)
                {
                    // Queued with the same action, so the download job applies the same load or
                    // unload once the file is there.
                    ARAP_FontDownloadCenter.FDC_AddJobIntoQueueNew(a1_strFontId, laTargetLoadAction);
                    continue;
                }
                else if (strErrorMessage != ARAP_FontLoader.ERRORCODE_OK)
                {
                    MessageBox.Show(Application.Current.FindResource("UI_Message_WindowEvent_Failed_UnableToLoadFontFile") as String,
                        App.MSGBOX_Title, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    // Returning here skips the Done log entry.
                    return;
                }

                // 2a: Trigger Broadcasting to others
                strErrorMessage = ARAP_FontLoader.LD_BroadcastFontChangedMessage();
                // The broadcast is sent once per font, so a family of n fonts sends n messages.
                if (strErrorMessage != ARAP_FontLoader.ERRORCODE_OK)
                {
                    MessageBox.Show(Application.Current.FindResource("UI_Message_WindowEvent_Failed_UnableToLoadFontFile") as String,
                        App.MSGBOX_Title, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }

                // 2b: Set Loading Status (through function call)
                strErrorMessage = ARAP_FontList.FL_SetLoadingStatus(a1_strFontId, laTargetLoadAction);
                // The stored status is set before the UI is refreshed for the same font.
                if (strErrorMessage != ARAP_FontList.ERRORCODE_OK)
                {
                    MessageBox.Show(Application.Current.FindResource("UI_Message_WindowEvent_Failed_UnableToLoadFontFile") as String,
                        App.MSGBOX_Title, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }

                // 3: Update UI of Loading Status (through function call)
                strErrorMessage = ARAP_FontList.FL_UpdateLoadingStatusUI(a1_strFontId, laTargetLoadAction);
                if (strErrorMessage != ARAP_FontList.ERRORCODE_OK)
                {
                    MessageBox.Show(Application.Current.FindResource("UI_Message_WindowEvent_Failed_UnableToLoadFontFile") as String,
                        App.MSGBOX_Title, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }
            }

            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "Event: [User] Click family sync button: Done" + ARAP_Logger.NewLine);
        }

        /// <summary>
        /// The target is "favorite" for any status other than `Full`, so a partly marked family
        /// becomes all favorites. Only a `Full` family is cleared.
        /// </summary>
        void EV_FontPageT_FontListN_Item_FamilyExpander_Header_SampleRow_ControlBar_FavoriteToggleButton_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "Event: [User] Click family favorite button: Start" + ARAP_Logger.NewLine);
            string strErrorMessage = String.Empty;

            // 0a: Prepare a Reference for the Multi-Pic Button
            OBVERO_MultiPicToggleButton refToggleButton = (OBVERO_MultiPicToggleButton)sender;
            // Same parse rule as the load toggle: non-numeric text throws uncaught.
            int iDfiftFamilyIndex = int.Parse(refToggleButton.EventParameter);

            // 0b: Generate Target Favorite Status
            bool booTargetStatus = (refToggleButton.ButtonStatus != ARAP_FontList.BUTTONSTATUS_Full);
            
            for (int i = 0; i < ARAP_FontList.dfifmListFamily[iDfiftFamilyIndex].dfiftListFamilyFont.Count; i++)
            {
                string a1_strFontId = ARAP_FontList.dfifmListFamily[iDfiftFamilyIndex].dfiftListFamilyFont[i].strFontId;

                // 1: Trigger Library: Set Favorite Status of the font
                strErrorMessage = ARAP_FontList.FL_SetFavorite(a1_strFontId, booTargetStatus);
                // Stops at the first failing font, and earlier fonts stay changed.
                if (strErrorMessage != ARAP_FontList.ERRORCODE_OK)
                {
                    MessageBox.Show(Application.Current.FindResource("UI_Message_WindowEvent_Failed_UnableToSetFavorite") as String,
                        App.MSGBOX_Title, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }

                // 2: Update UI of Favorite Status (through function call)
                strErrorMessage = ARAP_FontList.FL_UpdateFavoriteUI(a1_strFontId, booTargetStatus);
                if (strErrorMessage != ARAP_FontList.ERRORCODE_OK)
                {
                    MessageBox.Show(Application.Current.FindResource("UI_Message_WindowEvent_Failed_UnableToSetFavorite") as String,
                        App.MSGBOX_Title, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }
            }

            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "Event: [User] Click family favorite button: Done" + ARAP_Logger.NewLine);
        }

        /// <summary>
        /// The family's first font stands for the whole family sample, so a family with no fonts
        /// fails at index 0.
        /// </summary>
        void EV_FontPageT_FontListN_Item_FamilyExpander_Header_SampleRow_SampleBar_SampleText_Loaded(object sender, RoutedEventArgs e)
        {
            // 1: Get Parameter needed from Container
            TextBlock a1_tb = (TextBlock)sender;
            // Unboxing: `Tag` must be a boxed int family index.
            int iDfiftFamilyIndex = (int)a1_tb.Tag;

            // 2. Get Target Font's Family Name
            string a1_strFontId = ARAP_FontList.dfifmListFamily[iDfiftFamilyIndex].dfiftListFamilyFont[0].strFontId;
            // The web font name comes from the first font's record, not from the family.
            string a1_strWebFontName = ARAP_FontList.dfifmListFamily[iDfiftFamilyIndex].dfiftListFamilyFont[0].strWebFontName;

            // The sample id is taken from the family record, not from a font record.
            string a1_strSampleId = ARAP_FontList.dfifmListFamily[iDfiftFamilyIndex].strSampleId;

            // 3: Target the Local Folder, Load and Paint Background
            string strFontFilePath = String.Empty;
            // Returns the resolved file path through `out` while painting the `TextBlock`.
            ARAP_FontList.FL_UpdateFontSample_Family(out strFontFilePath, a1_strFontId, a1_strWebFontName, a1_strSampleId, a1_tb);

            // 4. Store Font File Path such that the Syncing button can get Font's Location
            ARAP_FontList.dfifmListFamily[iDfiftFamilyIndex].strFontFilePath = strFontFilePath;
        }

        /// <summary>
        /// Repeats the Loaded steps whenever a bound value on the `TextBlock` changes. WPF raises
        /// `TargetUpdated` only for bindings that set `NotifyOnTargetUpdated`.
        /// </summary>
        void EV_FontPageT_FontListN_Item_FamilyExpander_Header_SampleRow_SampleBar_SampleText_TargetUpdated(object sender, DataTransferEventArgs e)
        {
            // 1: Get Parameter needed from Container
            TextBlock a1_tb = (TextBlock)sender;
            int iDfiftFamilyIndex = (int)a1_tb.Tag;

            // 2. Get Target Font's Family Name
            string a1_strFontId = ARAP_FontList.dfifmListFamily[iDfiftFamilyIndex].dfiftListFamilyFont[0].strFontId;
            string a1_strWebFontName = ARAP_FontList.dfifmListFamily[iDfiftFamilyIndex].dfiftListFamilyFont[0].strWebFontName;

            string a1_strSampleId = ARAP_FontList.dfifmListFamily[iDfiftFamilyIndex].strSampleId;

            // 3: Target the Local Folder, Load and Paint Background
            string strFontFilePath = String.Empty;
            ARAP_FontList.FL_UpdateFontSample_Family(out strFontFilePath, a1_strFontId, a1_strWebFontName, a1_strSampleId, a1_tb);

            // 4. Store Font File Path such that the Syncing button can get Font's Location
            ARAP_FontList.dfifmListFamily[iDfiftFamilyIndex].strFontFilePath = strFontFilePath;
        }

        /// <summary>
        /// Detaching stops an unloaded `TextBlock` from repainting on later binding updates.
        /// Removing a handler that is not attached does nothing.
        /// </summary>
        void EV_FontPageT_FontListN_Item_FamilyExpander_Header_SampleRow_SampleBar_SampleText_Unloaded(object sender, RoutedEventArgs e)
        {
            TextBlock a1_tb = (TextBlock)sender;
            a1_tb.TargetUpdated -= EV_FontPageT_FontListN_Item_FamilyExpander_Header_SampleRow_SampleBar_SampleText_TargetUpdated;
        }
    }
}
