/*
 * Handles the buttons and sample text of one font entry in a family expander of the font list. The
 * sync button loads or unloads the font file. A file that is missing locally is handed to the
 * download queue. Otherwise the change is broadcast, recorded in ARAP_FontList and shown in the
 * UI. The favorite button sets and then shows the favorite state. The sample text handlers find
 * the font's entry in ARAP_FontList.dfifmListFamily from the TextBlock's Tag, apply that font to
 * the sample, and write the font file path back into the entry.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace FontManagerClient {
    public partial class OBVERO_FontPageT_FontListD_Item_FamilyExpander_Content_Item : ResourceDictionary {
        /// <summary>
        /// The steps run in a fixed order: load the file, broadcast the font change, update the
        /// in-memory status, update the UI. The handler stops at the first failure and shows the
        /// same message for every step. Steps that already finished are not undone, so a failed
        /// broadcast leaves the font loaded but its status unchanged.
        /// </summary>
        private void EV_FontPageT_FontListD_Item_FamilyExpander_Content_Item_SyncButton_MouseLeftButtonUp(Object sender, MouseButtonEventArgs e)
        {
            String strResult = String.Empty;
            // The button's Tag holds the font's index string, which every ARAP_FontLoader and
            // ARAP_FontList call below uses.
            OBVERO_TwoPicToggleButton targetButton = (OBVERO_TwoPicToggleButton)sender;
            String strIndex = (String)targetButton.Tag;
            // CheckedStatus 0 selects Load and any other value selects Unload. For example, status
            // 1 unloads the font.
            Int32 intCheckedStatus = targetButton.CheckedStatus;

            // Load or unload font.
            ARAP_FontLoader.LoadAction actActionDestination = (ARAP_FontLoader.LoadAction)(intCheckedStatus == 0 ? ARAP_FontLoader.LoadAction.Load : ARAP_FontLoader.LoadAction.Unload);
            // Returns ERRORCODE_OK, ERRORCODE_FAILED_NeedDownload, or another error code that ends
            // the handler with a message.
            strResult = ARAP_FontLoader.LD_LoadFont(strIndex, actActionDestination);
            // A missing font file is queued for download with the same action and is not an error;
            // the download job broadcasts and updates the status once the file is there.
            if (strResult == ARAP_FontLoader.ERRORCODE_FAILED_NeedDownload) {
                // Returns before the broadcast and status steps, so none of those run here.
                ARAP_FontDownloadCenter.FDC_AddJobIntoQueueNew(strIndex, actActionDestination);
                return;
            }
            else if (strResult != ARAP_FontLoader.ERRORCODE_OK) {
                MessageBox.Show(Application.Current.FindResource("UI_Message_WindowEvent_Failed_UnableToLoadFontFile") as String, App.MSGBOX_Title, MessageBoxButton.OK, MessageBoxImage.Asterisk);

                return;
            }

            // Remind applications font changed.
            strResult = ARAP_FontLoader.LD_BroadcastFontChangedMessage();
            // Tells running applications that the set of installed fonts has changed, so they see
            // the newly loaded or unloaded font.
            if (strResult != ARAP_FontLoader.ERRORCODE_OK) {
                MessageBox.Show(Application.Current.FindResource("UI_Message_WindowEvent_Failed_UnableToLoadFontFile") as String, App.MSGBOX_Title, MessageBoxButton.OK, MessageBoxImage.Asterisk);

                return;
            }

            // Update in-memory data structure.
            strResult = ARAP_FontList.FL_SetLoadingStatus(strIndex, actActionDestination);
            // The in-memory status is written before the UI is updated, so the UI step reflects
            // the stored state.
            if (strResult != ARAP_FontList.ERRORCODE_OK) {
                MessageBox.Show(Application.Current.FindResource("UI_Message_WindowEvent_Failed_UnableToLoadFontFile") as String, App.MSGBOX_Title, MessageBoxButton.OK, MessageBoxImage.Asterisk);

                return;
            }

            // Update UI.
            strResult = ARAP_FontList.FL_UpdateLoadingStatusUI(strIndex, actActionDestination);
            if (strResult != ARAP_FontList.ERRORCODE_OK) {
                MessageBox.Show(Application.Current.FindResource("UI_Message_WindowEvent_Failed_UnableToLoadFontFile") as String, App.MSGBOX_Title, MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
        }

        /// <summary>
        /// Same pattern as the sync button: store the favorite flag, then update the UI. The
        /// handler stops at the first failure with one shared message.
        /// </summary>
        private void EV_FontPageT_FontListD_Item_FamilyExpander_Content_Item_FavoriteButton_MouseLeftButtonUp(Object sender, MouseButtonEventArgs e)
        {
            String strResult = String.Empty;
            OBVERO_TwoPicToggleButton targetButton = (OBVERO_TwoPicToggleButton)sender;
            String strIndex = (String)targetButton.Tag;
            Int32 intCheckedStatus = targetButton.CheckedStatus;

            // CheckedStatus 0 sets the font as a favorite and any other value clears it.
            Boolean booIsFavorited = (intCheckedStatus == 0);

            // Set favorited status.
            strResult = ARAP_FontList.FL_SetFavorite(strIndex, booIsFavorited);
            // If storing the flag fails, the UI is not touched and keeps its previous look.
            if (strResult != ARAP_FontList.ERRORCODE_OK)
            {
                MessageBox.Show(Application.Current.FindResource("UI_Message_WindowEvent_Failed_UnableToSetFavorite") as String, App.MSGBOX_Title, MessageBoxButton.OK, MessageBoxImage.Asterisk);

                return;
            }

            // Update UI.
            strResult = ARAP_FontList.FL_UpdateFavoriteUI(strIndex, booIsFavorited);
            if (strResult != ARAP_FontList.ERRORCODE_OK)
            {
                MessageBox.Show(Application.Current.FindResource("UI_Message_WindowEvent_Failed_UnableToSetFavorite") as String, App.MSGBOX_Title, MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
        }

        /// <summary>
        /// Attaches the TargetUpdated handler and applies the font to the sample text once, when
        /// the TextBlock enters the tree.
        /// </summary>
        private void EV_FontPageT_FontListD_Item_FamilyExpander_Content_Item_SampleRow_SampleBar_SampleText_Loaded(object sender, RoutedEventArgs e) {
            TextBlock textBlock = (TextBlock)sender;
            // Removing the handler before adding it keeps exactly one subscription even if Loaded
            // fires more than once. Removing a handler that is not attached does nothing.
            textBlock.TargetUpdated -= EV_FontPageT_FontListD_Item_FamilyExpander_Content_Item_SampleRow_SampleBar_SampleText_TargetUpdated;
            textBlock.TargetUpdated += EV_FontPageT_FontListD_Item_FamilyExpander_Content_Item_SampleRow_SampleBar_SampleText_TargetUpdated;
            // The Tag holds the font's index string in the list, which FL_FindIndexInDFL turns
            // into a family position and a font position.
            String strIndexInDFL = (String)textBlock.Tag;

            Int32 intIndex_DFL_1;
            Int32 intIndex_DFL_2;
            Boolean booFound = ARAP_FontList.FL_FindIndexInDFL(out intIndex_DFL_1, out intIndex_DFL_2, strIndexInDFL);
            // If the font is not found, the handler returns and the sample is left as it was.
            if (booFound == false || intIndex_DFL_1 < 0)
            {
                return;
            }

            // Both values are read from the list entry at family intIndex_DFL_1, font
            // intIndex_DFL_2, and passed to the sample update.
            String strWebFontName = ARAP_FontList.dfifmListFamily[intIndex_DFL_1].dfiftListFamilyFont[intIndex_DFL_2].strWebFontName;
            String strSampleId = ARAP_FontList.dfifmListFamily[intIndex_DFL_1].dfiftListFamilyFont[intIndex_DFL_2].strSampleId;
            String strFontFilePath = String.Empty;
            // FL_UpdateFontSample_Font applies the font to the TextBlock and returns, through
            // strFontFilePath, the file path it used.
            ARAP_FontList.FL_UpdateFontSample_Font(out strFontFilePath, strIndexInDFL, strWebFontName, strSampleId, textBlock);
            // The path is stored back on the list entry so later code can find the font file for
            // this font.
            ARAP_FontList.dfifmListFamily[intIndex_DFL_1].dfiftListFamilyFont[intIndex_DFL_2].strFontFilePath = strFontFilePath;
        }

        /// <summary>
        /// Runs the same lookup and sample update as the Loaded handler whenever a binding updates
        /// the TextBlock, which can bring a new Tag. WPF raises TargetUpdated only for bindings
        /// that set NotifyOnTargetUpdated.
        /// </summary>
        private void EV_FontPageT_FontListD_Item_FamilyExpander_Content_Item_SampleRow_SampleBar_SampleText_TargetUpdated(object sender, DataTransferEventArgs e)
        {
            TextBlock textBlock = (TextBlock)sender;
            String strIndexInDFL = (String)textBlock.Tag;

            Int32 intIndex_DFL_1;
            Int32 intIndex_DFL_2;
            Boolean booFound = ARAP_FontList.FL_FindIndexInDFL(out intIndex_DFL_1, out intIndex_DFL_2, strIndexInDFL);
            if (booFound == false || intIndex_DFL_1 < 0)
            {
                return;
            }

            String strWebFontName = ARAP_FontList.dfifmListFamily[intIndex_DFL_1].dfiftListFamilyFont[intIndex_DFL_2].strWebFontName;
            String strSampleId = ARAP_FontList.dfifmListFamily[intIndex_DFL_1].dfiftListFamilyFont[intIndex_DFL_2].strSampleId;
            String strFontFilePath = String.Empty;
            ARAP_FontList.FL_UpdateFontSample_Font(out strFontFilePath, strIndexInDFL, strWebFontName, strSampleId, textBlock);
            ARAP_FontList.dfifmListFamily[intIndex_DFL_1].dfiftListFamilyFont[intIndex_DFL_2].strFontFilePath = strFontFilePath;
        }

        private void EV_FontPageT_FontListD_Item_FamilyExpander_Content_Item_SampleRow_SampleBar_SampleText_Unloaded(object sender, RoutedEventArgs e) {
            TextBlock textBlock = (TextBlock)sender;

            // Detaching stops updates to a TextBlock that has left the tree; the Loaded
            // handler attaches it again when the item loads again.
            textBlock.TargetUpdated -= EV_FontPageT_FontListD_Item_FamilyExpander_Content_Item_SampleRow_SampleBar_SampleText_TargetUpdated;
        }

        /// <summary>
        /// Only writes a timestamp to the console and a verbose log entry. It does not set
        /// e.Handled, so the wheel event still goes on to scroll.
        /// </summary>
        private void EV_FontPageT_FontListD_Item_FamilyExpander_Content_Item_Root_MouseWheel(object sender, MouseWheelEventArgs e) {
            // The time is formatted as hours, minutes and seconds with milliseconds.
            Console.WriteLine("haha " + DateTime.Now.ToString("HHmmss.fff"));
            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.VERBO, "Mouse wheeled\r\n");
        }
    }
}
