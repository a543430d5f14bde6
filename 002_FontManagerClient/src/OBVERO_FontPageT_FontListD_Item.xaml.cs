/*
 * Code-behind for a font-family row in the font list, where each row's index into
 * ARAP_FontList.dfifmListFamily is read from its control's Tag or EventParameter. The context-menu
 * handler removes every font of the family from the first selected user group and then redraws the
 * list. The sync and favorite toggle handlers apply one action to each member font in turn,
 * updating the model and then the UI. They stop at the first failure, so fonts handled before it
 * keep their new state. The sample-text handlers render the family's preview from its first font
 * and store the resulting font file path back on the family.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace FontManagerClient
{
    public partial class OBVERO_FontPageT_FontListD_Item : ResourceDictionary
    {
        /// <summary>
        /// Runs each time the header's context menu opens, so the menu's first item (treated as the
        /// remove entry) is greyed out whenever no user group is selected.
        /// </summary>
        private void EV_FontPageT_FontListD_Item_FamilyExpander_Header_ContextMenu_Opened(
            object sender, RoutedEventArgs e)
        {
            ContextMenu cmContextMenu = (ContextMenu)sender;
            MenuItem miendify = (MenuItem)(cmContextMenu.Items[0]);
            bool bEnableRemoveMenuItem = !(ARAP_GroupList.strListSelectedUserGroupId.Count == 0);
            miendify.IsEnabled = bEnableRemoveMenuItem;
        }

        private void EV_FontPageT_FontListD_Item_FamilyExpander_Header_ContextMenu_RemoveMenuItem_Click(
            object sender,
            RoutedEventArgs e)
        {
            // The Done entry at the end is logged even when the catch branch has shown the failure
            // message.
            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "Event: [User] Remove font from group: Start\r\n");

            try
            {
                MenuItem miRemove = (MenuItem)sender;
                // The menu item's Tag must hold a boxed int family index, or the cast throws and
                // the catch reports the failure.
                int iIndex = (int)miRemove.Tag;
                int iFontCount = ARAP_FontList.dfifmListFamily[iIndex].dfiftListFamilyFont.Count;
                string[] strFontsId = new string[iFontCount];
                for (int i = 0; i < strFontsId.Length; i++)
                {
                    strFontsId[i] = ARAP_FontList.dfifmListFamily[iIndex].dfiftListFamilyFont[i].strFontId;
                }

                // Only the first selected group is changed, even if more than one is selected. An
                // empty selection throws here and falls into the catch.
                ARAP_GroupList.GF_ModifyGroupFontMappingInUserGroup(
                    ARAP_GroupList.strListSelectedUserGroupId[0], strFontsId, false);

                // Redraws the list so the removed family no longer appears under the current
                // group.
                ARAP_FontList.FL_SendToDisplay();
            }
            catch
            {
                ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.WARNI, "UI: Remove font from group: Failed\r\n");
                MessageBox.Show(
                    Application.Current.FindResource("UI_Message_WindowEvent_Failed_UnableToRemoveFromCollection") as string,
                    App.MSGBOX_Title,
                    MessageBoxButton.OK,
                    MessageBoxImage.Asterisk);
            }

            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "UI: Remove font from group: Done\r\n");

            return;
        }

        /// <summary>
        /// Loads or unloads every font of the family in turn. Each font goes through load, system
        /// broadcast, status in the model, and status in the UI, in that order.
        /// </summary>
        private void EV_FontPageT_FontListD_Item_FamilyExpander_Header_SampleRow_ControlBar_LoadingToggleButton_MouseLeftButtonUp(
            object sender, MouseButtonEventArgs e)
        {
            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "Event: [User] Click family sync button: Start\r\n");

            string strResultCode = string.Empty;

            OBVERO_MultiPicToggleButton tbtButton = (OBVERO_MultiPicToggleButton)sender;
            // EventParameter holds the family index as text. A non-numeric value makes int.Parse
            // throw, and this handler has no catch.
            int iIndex = int.Parse(tbtButton.EventParameter);

            // Any status other than Full loads, so a partly loaded family is loaded completely.
            // Only a fully loaded family is unloaded.
            ARAP_FontLoader.LoadAction laAction =
                tbtButton.ButtonStatus != ARAP_FontList.BUTTONSTATUS_Full ?
                ARAP_FontLoader.LoadAction.Load : ARAP_FontLoader.LoadAction.Unload;

            int iFamilyMemberNum = ARAP_FontList.dfifmListFamily[iIndex].dfiftListFamilyFont.Count;
            for (int i = 0; i < iFamilyMemberNum; i++)
            {
                string strFontId = ARAP_FontList.dfifmListFamily[iIndex].dfiftListFamilyFont[i].strFontId;

                strResultCode =
                    ARAP_FontLoader.LD_LoadFont(strFontId, laAction);
                // A font not yet on disk is queued for download with the same action instead of
                // being treated as an error; the download job broadcasts and sets its status once
                // the file is there.
                if (strResultCode == ARAP_FontLoader.ERRORCODE_FAILED_NeedDownload)
                {
                    ARAP_FontDownloadCenter.FDC_AddJobIntoQueueNew(strFontId, laAction);
                    continue;
                }
                else if (strResultCode != ARAP_FontLoader.ERRORCODE_OK)
                {
                    // Returning here leaves fonts earlier in the loop already changed, and skips
                    // the Done log entry.
                    MessageBox.Show(
                        Application.Current.FindResource("UI_Message_WindowEvent_Failed_UnableToLoadFontFile") as string,
                        App.MSGBOX_Title,
                        MessageBoxButton.OK,
                        MessageBoxImage.Asterisk);
                    return;
                }

                // The font-change broadcast is sent once per font, not once after the whole
                // family.
                strResultCode =
                    ARAP_FontLoader.LD_BroadcastFontChangedMessage();
                if (strResultCode != ARAP_FontLoader.ERRORCODE_OK)
                {
                    MessageBox.Show(
                        Application.Current.FindResource("UI_Message_WindowEvent_Failed_UnableToLoadFontFile") as string,
                        App.MSGBOX_Title,
                        MessageBoxButton.OK,
                        MessageBoxImage.Asterisk);
                    return;
                }

                // The model status is set before the UI is refreshed, and a failure at either step
                // ends the loop for the remaining fonts.
                strResultCode =
                    ARAP_FontList.FL_SetLoadingStatus(strFontId, laAction);
                if (strResultCode != ARAP_FontList.ERRORCODE_OK)
                {
                    MessageBox.Show(
                        Application.Current.FindResource("UI_Message_WindowEvent_Failed_UnableToLoadFontFile") as string,
                        App.MSGBOX_Title,
                        MessageBoxButton.OK,
                        MessageBoxImage.Asterisk);
                    return;
                }

                strResultCode = ARAP_FontList.FL_UpdateLoadingStatusUI(strFontId, laAction);
                if (strResultCode != ARAP_FontList.ERRORCODE_OK)
                {
                    MessageBox.Show(
                        Application.Current.FindResource("UI_Message_WindowEvent_Failed_UnableToLoadFontFile") as string,
                        App.MSGBOX_Title,
                        MessageBoxButton.OK,
                        MessageBoxImage.Asterisk);
                    return;
                }
            }

            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "Event: [User] Click family sync button: Done\r\n");
        }

        /// <summary>
        /// Sets or clears the favorite flag on every font of the family, updating the model first
        /// and then the UI for each font.
        /// </summary>
        private void EV_FontPageT_FontListD_Item_FamilyExpander_Header_SampleRow_ControlBar_FavoriteToggleButton_MouseLeftButtonUp(
            object sender, MouseButtonEventArgs e)
        {
            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "Event: [User] Click family favorite button: Start\r\n");

            string strResultCode = string.Empty;

            OBVERO_MultiPicToggleButton tbtButton = (OBVERO_MultiPicToggleButton)sender;
            int iIndex = int.Parse(tbtButton.EventParameter);

            // Mirrors the sync button: any status other than Full marks all fonts as favorite, and
            // Full clears them all.
            bool bSetFavorite = tbtButton.ButtonStatus != ARAP_FontList.BUTTONSTATUS_Full ? true : false;

            int iFamilyMemberNum = ARAP_FontList.dfifmListFamily[iIndex].dfiftListFamilyFont.Count;
            for (int i = 0; i < iFamilyMemberNum; i++)
            {
                string strFontId = ARAP_FontList.dfifmListFamily[iIndex].dfiftListFamilyFont[i].strFontId;

                strResultCode = ARAP_FontList.FL_SetFavorite(strFontId, bSetFavorite);
                if (strResultCode != ARAP_FontList.ERRORCODE_OK)
                {
                    // As with sync, fonts already processed stay changed when this early return is
                    // taken.
                    MessageBox.Show(
                        Application.Current.FindResource("UI_Message_WindowEvent_Failed_UnableToSetFavorite") as string,
                        App.MSGBOX_Title,
                        MessageBoxButton.OK,
                        MessageBoxImage.Asterisk);
                    return;
                }

                strResultCode = ARAP_FontList.FL_UpdateFavoriteUI(strFontId, bSetFavorite);
                if (strResultCode != ARAP_FontList.ERRORCODE_OK)
                {
                    MessageBox.Show(
                        Application.Current.FindResource("UI_Message_WindowEvent_Failed_UnableToSetFavorite") as string,
                        App.MSGBOX_Title,
                        MessageBoxButton.OK,
                        MessageBoxImage.Asterisk);
                    return;
                }
            }

            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "Event: [User] Click family favorite button: Done\r\n");
        }

        /// <summary>
        /// The preview uses the first font of the family, so a family with no fonts makes the
        /// indexer throw.
        /// </summary>
        private void EV_FontPageT_FontListD_Item_FamilyExpander_Header_SampleRow_SampleBar_SampleText_Loaded(
            object sender,
            RoutedEventArgs e)
        {
            TextBlock tbText = (TextBlock)sender;
            int iIndex = (int)tbText.Tag;
            string strFontId = ARAP_FontList.dfifmListFamily[iIndex].dfiftListFamilyFont[0].strFontId;
            string strWebFontName = ARAP_FontList.dfifmListFamily[iIndex].dfiftListFamilyFont[0].strWebFontName;
            string strSampleId = ARAP_FontList.dfifmListFamily[iIndex].strSampleId;
            string strFontFilePath = string.Empty;
            ARAP_FontList.FL_UpdateFontSample_Family(out strFontFilePath, strFontId, strWebFontName, strSampleId, tbText);
            // The path written by FL_UpdateFontSample_Family is stored on the family entry, which
            // replaces any earlier value.
            ARAP_FontList.dfifmListFamily[iIndex].strFontFilePath = strFontFilePath;
        }

        /// <summary>
        /// Repeats the Loaded rendering whenever a binding pushes new data into the sample
        /// TextBlock, so the preview follows the current text.
        /// </summary>
        private void EV_FontPageT_FontListD_Item_FamilyExpander_Header_SampleRow_SampleBar_SampleText_TargetUpdated(
            object sender,
            DataTransferEventArgs e)
        {
            TextBlock tbText = (TextBlock)sender;
            int iIndex = (int)tbText.Tag;
            string strFontId = ARAP_FontList.dfifmListFamily[iIndex].dfiftListFamilyFont[0].strFontId;
            string strWebFontName = ARAP_FontList.dfifmListFamily[iIndex].dfiftListFamilyFont[0].strWebFontName;
            string strSampleId = ARAP_FontList.dfifmListFamily[iIndex].strSampleId;
            string strFontFilePath = string.Empty;
            ARAP_FontList.FL_UpdateFontSample_Family(out strFontFilePath, strFontId, strWebFontName, strSampleId, tbText);
            ARAP_FontList.dfifmListFamily[iIndex].strFontFilePath = strFontFilePath;
        }

        private void EV_FontPageT_FontListD_Item_FamilyExpander_Header_SampleRow_SampleBar_SampleText_Unloaded(
            object sender,
            RoutedEventArgs e)
        {
            TextBlock tbTemp = (TextBlock)sender;
            // Detaching the handler keeps a TextBlock that has been unloaded from re-rendering its
            // sample on later binding updates.
            tbTemp.TargetUpdated -= new EventHandler<DataTransferEventArgs>(
                EV_FontPageT_FontListD_Item_FamilyExpander_Header_SampleRow_SampleBar_SampleText_TargetUpdated);
        }
    }
}
