using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace FontManagerClient
{
    public partial class OBVERO_FontPageT_FontListN_Item_FamilyExpander_Content_Item : ResourceDictionary
    {
        void EV_FontPageT_FontListN_Item_FamilyExpander_Content_Item_SyncButton_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            string strErrorMessage = String.Empty;

            // 0a: Prepare a Reference for the Two-Pic Button
            OBVERO_TwoPicToggleButton refToggleButton = (OBVERO_TwoPicToggleButton)sender;
            string a1_strFontId = (string)refToggleButton.Tag;
            // CheckedStatus 0 is taken as not loaded, so the click loads; any other value unloads.
            int iCheckedStatus = refToggleButton.CheckedStatus;

            // 0b: Generate Load Action
            ARAP_FontLoader.LoadAction laTargetLoadAction = (iCheckedStatus == 0) ?
                ARAP_FontLoader.LoadAction.LOAD : ARAP_FontLoader.LoadAction.UNLOAD;

            // 1: Trigger Library: Load/ Unload Font
            strErrorMessage = ARAP_FontLoader.LD_LoadFont(a1_strFontId, laTargetLoadAction);

            if (strErrorMessage == ARAP_FontLoader.ERRORCODE_FAILED_NeedDownload)
            {
                // A missing font is queued for download; the download job loads it, broadcasts and
                // sets its status once the file is there.
                ARAP_FontDownloadCenter.FDC_AddJobIntoQueueNew(a1_strFontId, laTargetLoadAction);
                return;
            }
            else if (strErrorMessage != ARAP_FontLoader.ERRORCODE_OK)
            {
                MessageBox.Show(Application.Current.FindResource("UI_Message_WindowEvent_Failed_UnableToLoadFontFile") as String,
                    App.MSGBOX_Title, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                // Each step below stops at its first error and leaves earlier steps applied.
                return;
            }

            // 2a: Trigger Broadcasting to others
            strErrorMessage = ARAP_FontLoader.LD_BroadcastFontChangedMessage();
            if (strErrorMessage != ARAP_FontLoader.ERRORCODE_OK)
            {
                MessageBox.Show(Application.Current.FindResource("UI_Message_WindowEvent_Failed_UnableToLoadFontFile") as String,
                    App.MSGBOX_Title, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }

            // 2b: Set Loading Status (through function call)
            strErrorMessage = ARAP_FontList.FL_SetLoadingStatus(a1_strFontId, laTargetLoadAction);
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

        void EV_FontPageT_FontListN_Item_FamilyExpander_Content_Item_FavoriteButton_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            string strErrorMessage = String.Empty;

            // 0a: Prepare a Reference for the Two-Pic Button
            OBVERO_TwoPicToggleButton refToggleButton = (OBVERO_TwoPicToggleButton)sender;
            string a1_strFontId = (string)refToggleButton.Tag;
            int iCheckedStatus = refToggleButton.CheckedStatus;

            // 0b: Generate Target Favorite Status
            bool booTargetStatus = (iCheckedStatus == 0);

            // 1: Trigger Library: Set Favorite Status of the font
            strErrorMessage = ARAP_FontList.FL_SetFavorite(a1_strFontId, booTargetStatus);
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

        void EV_FontPageT_FontListN_Item_FamilyExpander_Content_Item_SampleRow_SampleBar_SampleText_Loaded(object sender, RoutedEventArgs e)
        {
            TextBlock a1_tb = (TextBlock)sender;
            string a1_fontId = (string)a1_tb.Tag;
            // Unloaded detaches the update handler, so it is attached again here (once).
            a1_tb.TargetUpdated -= EV_FontPageT_FontListN_Item_FamilyExpander_Content_Item_SampleRow_SampleBar_SampleText_TargetUpdated;
            a1_tb.TargetUpdated += EV_FontPageT_FontListN_Item_FamilyExpander_Content_Item_SampleRow_SampleBar_SampleText_TargetUpdated;

            // 1: Get Target (FontFamily/ FontId) In DFM
            int iDfiftFamilyIndex = -1, iDfiftFontIndex = -1;
            // The Tag is a font id, not an index, so the position is looked up afresh and stays
            // right after the list is reordered.
            bool success = ARAP_FontList.FL_FindIndexInDFL(out iDfiftFamilyIndex, out iDfiftFontIndex, a1_fontId);
            // An unknown font id leaves the sample unpainted.
            if(!success || iDfiftFamilyIndex < 0) 
                return;

            // 2. Get Target Font's Web Font Name
            string a1_strWebFontName = ARAP_FontList.dfifmListFamily[iDfiftFamilyIndex].dfiftListFamilyFont[iDfiftFontIndex].strWebFontName;

            string a1_strSampleId = ARAP_FontList.dfifmListFamily[iDfiftFamilyIndex].dfiftListFamilyFont[iDfiftFontIndex].strSampleId;

            // 3: Target the Local Folder, Load and Paint Background
            string strFontFilePath = String.Empty;
            // Paints the sample for this single font instead of the family's first font.
            ARAP_FontList.FL_UpdateFontSample_Font(out strFontFilePath, a1_fontId, a1_strWebFontName, a1_strSampleId, a1_tb);

            // 4. Store Font File Path such that the Syncing button can get Font's Location
            ARAP_FontList.dfifmListFamily[iDfiftFamilyIndex].dfiftListFamilyFont[iDfiftFontIndex].strFontFilePath = strFontFilePath;
        }

        void EV_FontPageT_FontListN_Item_FamilyExpander_Content_Item_SampleRow_SampleBar_SampleText_TargetUpdated(object sender, DataTransferEventArgs e)
        {
            TextBlock a1_tb = (TextBlock)sender;
            string a1_fontId = (string)a1_tb.Tag;

            // 1: Get Target (FontFamily/ FontId) In DFM
            int iDfiftFamilyIndex = -1, iDfiftFontIndex = -1;
            bool success = ARAP_FontList.FL_FindIndexInDFL(out iDfiftFamilyIndex, out iDfiftFontIndex, a1_fontId);
            if (!success || iDfiftFamilyIndex < 0)
                return;

            // 2. Get Target Font's Web Font Name
            string a1_strWebFontName = ARAP_FontList.dfifmListFamily[iDfiftFamilyIndex].dfiftListFamilyFont[iDfiftFontIndex].strWebFontName;

            string a1_strSampleId = ARAP_FontList.dfifmListFamily[iDfiftFamilyIndex].dfiftListFamilyFont[iDfiftFontIndex].strSampleId;

            // 3: Target the Local Folder, Load and Paint Background
            string strFontFilePath = String.Empty;
            ARAP_FontList.FL_UpdateFontSample_Font(out strFontFilePath, a1_fontId, a1_strWebFontName, a1_strSampleId, a1_tb);

            // 4. Store Font File Path such that the Syncing button can get Font's Location
            ARAP_FontList.dfifmListFamily[iDfiftFamilyIndex].dfiftListFamilyFont[iDfiftFontIndex].strFontFilePath = strFontFilePath;
        }

        void EV_FontPageT_FontListN_Item_FamilyExpander_Content_Item_SampleRow_SampleBar_SampleText_Unloaded(object sender, RoutedEventArgs e)
        {
            TextBlock a1_tb = (TextBlock)sender;
            // Detaches the update handler so an unloaded TextBlock stops repainting.
            a1_tb.TargetUpdated -= EV_FontPageT_FontListN_Item_FamilyExpander_Content_Item_SampleRow_SampleBar_SampleText_TargetUpdated;
        }

        void EV_FontPageT_FontListN_Item_FamilyExpander_Content_Item_Root_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            Console.WriteLine("haha " + DateTime.Now.ToString("HHmmss.fff"));
            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.VERBO, "Mouse wheeled" + ARAP_Logger.NewLine);
        }
    }
}
