/*
 * Chooses the background images for the search-page panels of the main form. One helper loads an
 * image file onto a panel and falls back to a gray color if loading fails. The other maps a
 * control name and a small state number to an embedded resource image. That lookup first combines
 * the current UI language, read from AR_UserConfig.strLanguage, with the state number into one
 * integer: the tens digit is the language and the ones digit is the state. It then walks an
 * if-else chain keyed on name fields of Form_Main_PageS_Layout, and each branch switches on the
 * whole integer, or only on its ones digit for controls whose image does not depend on language.
 * Any combination the switches do not list returns Resources.blank_gray.
 */
using FontManagerClient.App_Code.Engine;
using FontManagerClient.App_Code.UI;
using FontManagerClient.App_Code.Module;
using System.Windows.Forms;
using FontManagerClient.Properties;
using FontManagerClient.App_Code.Lib;
using System.Drawing;

namespace FontManagerClient.App_Code.Lib
{
    /// <summary>
    /// Holds only static helpers and no fields, so it keeps no state between calls. Each result
    /// depends only on the arguments, the file or resource read and, for the resource lookup, the
    /// language value in AR_UserConfig at the moment of the call.
    /// </summary>
    class AR_UiImageLoader
    {
        /// <summary>
        /// Loads the image at strImagePath from disk and assigns it as the panel's background. Any
        /// exception from the load or the assignment, such as a missing file or a file that is not
        /// a readable image, is swallowed. In that case a warning is logged through AR_Logger and
        /// the panel's BackColor is set to gray instead. Nothing is returned, so a caller can only
        /// tell which outcome happened by looking at the panel.
        /// </summary>
        public static void IL_SetImageToPanel(Panel p, string strImagePath)
        {
            try
            {
                // Image.FromFile reads and decodes the whole file and throws for a missing path or
                // an unsupported format. The throw happens before BackgroundImage is assigned, so
                // on failure the panel keeps whatever background image it already had.
                p.BackgroundImage = System.Drawing.Image.FromFile(strImagePath);
            }
            catch
            {
                // Logs at WARNI level with the library indent value intSpaceLib. The message
                // carries neither the path nor the exception, so the file that failed is not
                // recorded here.
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.WARNI, AR_Logger.intSpaceLib, "IL: Can not change background image.");
                // Gray back color is the visible fallback. BackgroundImage is not cleared, so any
                // image set earlier stays in place.
                p.BackColor = Color.Gray;
            }
        }

        /// <summary>
        /// IL_SetSearchOptionImage
        /// 
        /// index@0
        /// 1. Fuzzy Button(Button)
        ///     設定是否強制關鍵字必須出現
        /// 2. Keyword SearchButton__Panel(PictureBox)
        ///     是否搜尋關鍵字
        /// 3. Title2 Panel(PictureBox)
        ///     標題
        /// 4. Content1 Title Panel(PictureBox)
        ///     標題
        /// 5. Content2 Title Panel(PictureBox)
        ///     標題
        /// 
        /// index@1
        /// 1. Content4 Line1~4 Title Panel(PictureBox)
        ///     標題
        /// 2. Content4 Line1 SerifButton Panel(PictureBox)
        ///     有襯線
        /// 3. Content4 Line1 SansSerifButton Panel(PictureBox)
        ///     無襯線
        /// 4. Content4 Line1 RoundButton Panel(PictureBox)
        ///     圓體
        /// 5. Content4 Line1 CaligraphyButton Panel(PictureBox)
        ///     楷書體
        /// 6. Content4 Line1 DecorativeButton Panel(PictureBox)
        ///     裝飾性字體
        /// 7. Content4 Line2 TraditionalChineseButton Panel(PictureBox)
        ///     繁體(中文)
        /// 8. Content4 Line2 SimplifiedChineseButton Panel(PictureBox)
        ///     簡體(中文)
        /// 9. Content4 Line2 JapaneseButton Panel(PictureBox)
        ///     日文
        /// 10. Content4 Line2 KoreanButton Panel(PictureBox)
        ///     韓文
        /// 11. Content4 Line2 LatinButton Panel(PictureBox)
        ///     拉丁文
        /// 12. Content4 Line2 ComplexScriptButton Panel(PictureBox)
        ///     複雜書寫系統
        /// 13. Content4 Line3 ThinButton Panel(PictureBox)
        ///     細體
        /// 14. Content4 Line3 RegularButton Panel(PictureBox)
        ///     一般
        /// 15. Content4 Line3 BoldButton Panel(PictureBox)
        ///     粗體
        /// 16. Content4 Line3 BlackButton Panel(PictureBox)
        ///     特粗體
        /// 17. Content4 Line4 PosterButton Panel(PictureBox)
        ///     陳級
        /// 18. Content4 Line4 DisplayButton Panel(PictureBox)
        ///     特級
        /// 19. Content4 Line4 TextButton Panel(PictureBox)
        ///     內容級
        /// 20. Content5 HomeButton Panel(PictureBox)
        ///     回到最上方
        /// 21. Content5 GoButton Panel(PictureBox)
        ///     進入相關設定
        /// </summary>
        public static System.Drawing.Image IL_SetSearchOptionImage(string strControlName, int intType)
        { 
            // Despite its prefix, strIndex is an int. It starts as the caller's state number and
            // receives a per-language offset of 10, 20, 30 or 40 below, giving a two-digit code:
            // tens digit for the language, ones digit for the state. The switches only recognise
            // states 0 and 2, so intType is expected to stay between 0 and 9. A value of 10 or
            // more lands in the next language's tens, e.g. intType 10 under English becomes 20 and
            // picks a Traditional Chinese image.
            var strIndex = intType;
            // Language is read from the shared AR_UserConfig.strLanguage on every call, so the
            // result follows whatever value that setting holds at call time. The constant is the
            // receiver of Equals, so a null strLanguage just fails each test and falls to the
            // final else.
            if (AR_Parameter.LANGUAGE_EN.Equals(AR_UserConfig.strLanguage))
            {
                // English maps to the 10s. For example, intType 2 becomes 12, which the button
                // branches below map to their en2 image.
                strIndex += 10;
            } else if (AR_Parameter.LANGUAGE_ZHTW.Equals(AR_UserConfig.strLanguage))
            {
                // Traditional Chinese maps to the 20s. For example, intType 0 becomes 20, which
                // selects the zhtw title image or the zhtw0 button image.
                strIndex += 20;
            } else if (AR_Parameter.LANGUAGE_ZHCN.Equals(AR_UserConfig.strLanguage))
            {
                // Simplified Chinese maps to the 30s. For example, intType 2 becomes 32, which
                // selects the zhcn2 button images.
                strIndex += 30;
            } else
            {
                // Any other language value, including null or an unrecognised code, maps to the
                // 40s. No switch below lists a case in the 40s, so language-specific panels get
                // blank_gray. Branches that switch on strIndex % 10 still return their images:
                // intType 2 gives 42, and 42 % 10 = 2 selects the state-2 image.
                strIndex += 40;
            }


            // The chain compares strControlName with name fields of Form_Main_PageS_Layout using
            // ordinal string equality, and the first match wins. If two of those fields ever held
            // the same text, only the earlier branch could be reached. Title branches like this
            // one list only the round tens, so only state 0 yields a title image.
            if (strControlName == Form_Main_PageS_Layout.strName_PageS_Content1_Title_Panel)
            { //Content1_Panel_Title
                // Example: English with intType 0 gives 10 and returns the English title. English
                // with intType 2 gives 12, which matches no case and returns blank_gray.
                switch (strIndex)
                {
                    case 10:
                        return Resources.PageS_Content1_TitlePanel_en;
                    case 20:
                        return Resources.PageS_Content1_TitlePanel_zhtw;
                    case 30:
                        return Resources.PageS_Content1_TitlePanel_zhcn;
                    default:
                        return Resources.blank_gray;
                }
            }
            else if(strControlName == Form_Main_PageS_Layout.strName_PageS_Content2_Title_Panel)
            { //Content2_Panel_Title
                // Same title pattern as Content1: 10, 20 and 30 pick the en, zhtw and zhcn images.
                // Every other code, including all of the 40s and any nonzero state, returns
                // blank_gray.
                switch (strIndex)
                {
                    case 10:
                        return Resources.PageS_Content2_TitlePanel_en;
                    case 20:
                        return Resources.PageS_Content2_TitlePanel_zhtw;
                    case 30:
                        return Resources.PageS_Content2_TitlePanel_zhcn;
                    default:
                        return Resources.blank_gray;
                }
            }
            else if (strControlName == Form_Main_PageS_Layout.strName_PageS_Content2_Keyword_SearchButton_Panel)
            { //Content2_Keyword_SearchButton_Panel
                // This button's image does not depend on language, so only the ones digit is used
                // and the language offset added above is discarded by % 10. With intType 0 or 2 it
                // returns an image under every language, including the fallback 40s, e.g. 40 % 10
                // = 0 gives SearchButtonPanel_0.
                switch(strIndex % 10) {
                    case 0:
                        return Resources.PageS_Content2_Keyword_SearchButtonPanel_0;
                    case 2:
                        return Resources.PageS_Content2_Keyword_SearchButtonPanel_2;
                    default:
                        return Resources.blank_gray;
                }
            }
            else if (strControlName == Form_Main_PageS_Layout.strName_PageS_Content2_FuzzyButton_Panel)
            { //Content2_FuzzyButton_Panel
                // Language-specific two-state button. The six cases are the three known language
                // tens combined with states 0 and 2, e.g. 22 (Traditional Chinese, state 2)
                // returns zhtw2. State 1, or any code in the 40s, lands in default.
                switch (strIndex)
                {
                    case 10:
                        return Resources.PageS_Content2_FuzzyButtonPanel_en0;
                    case 12:
                        return Resources.PageS_Content2_FuzzyButtonPanel_en2;
                    case 20:
                        return Resources.PageS_Content2_FuzzyButtonPanel_zhtw0;
                    case 22:
                        return Resources.PageS_Content2_FuzzyButtonPanel_zhtw2;
                    case 30:
                        return Resources.PageS_Content2_FuzzyButtonPanel_zhcn0;
                    case 32:
                        return Resources.PageS_Content2_FuzzyButtonPanel_zhcn2;
                    default:
                        return Resources.blank_gray;
                }
            }
            else if (strControlName == Form_Main_PageS_Layout.strName_PageS_Content2_Title2_Panel)
            {   //Content2_Panel_Title2
                // Follows the title pattern: only 10, 20 and 30 return an image, like the Content1
                // and Content2 titles.
                switch (strIndex)
                {
                    case 10:
                        return Resources.PageS_Content2_Title2Panel_en;
                    case 20:
                        return Resources.PageS_Content2_Title2Panel_zhtw;
                    case 30:
                        return Resources.PageS_Content2_Title2Panel_zhcn;
                    default:
                        return Resources.blank_gray;
                }
            }
            else if (strControlName == Form_Main_PageS_Layout.strName_PageS_Content4_Line1_Title_Panel)
            { //Title1_Panel
                // Heading of the first Content4 row. It uses the title pattern, so it returns an
                // image only for state 0 under the three known languages.
                switch (strIndex)
                {
                    case 10:
                        return Resources.PageS_Content4_1_TitlePanel_en;
                    case 20:
                        return Resources.PageS_Content4_1_TitlePanel_zhtw;
                    case 30:
                        return Resources.PageS_Content4_1_TitlePanel_zhcn;
                    default:
                        return Resources.blank_gray;
                }
            }
            else if (strControlName == Form_Main_PageS_Layout.strName_PageS_Content4_Line1_SerifButton_Panel)
            { //SerifButton_Panel
                // Starts the first row of Content4 buttons. This branch and the four after it
                // share one table shape: the tens digit picks en, zhtw or zhcn, and a ones digit
                // of 0 or 2 picks the state image. For example, 30 returns SerifButtonPanel_zhcn0.
                switch (strIndex)
                {
                    case 10:
                        return Resources.PageS_Content4_1_SerifButtonPanel_en0;
                    case 12:
                        return Resources.PageS_Content4_1_SerifButtonPanel_en2;
                    case 20:
                        return Resources.PageS_Content4_1_SerifButtonPanel_zhtw0;
                    case 22:
                        return Resources.PageS_Content4_1_SerifButtonPanel_zhtw2;
                    case 30:
                        return Resources.PageS_Content4_1_SerifButtonPanel_zhcn0;
                    case 32:
                        return Resources.PageS_Content4_1_SerifButtonPanel_zhcn2;
                    default:
                        return Resources.blank_gray;
                }
            }
            else if (strControlName == Form_Main_PageS_Layout.strName_PageS_Content4_Line1_SansSerifButton_Panel)
            { //SansSerifButton_Panel
                // Same six-case table. Simplified Chinese with intType 2 gives 32 and returns
                // SansSerifButtonPanel_zhcn2.
                switch (strIndex)
                {
                    case 10:
                        return Resources.PageS_Content4_1_SansSerifButtonPanel_en0;
                    case 12:
                        return Resources.PageS_Content4_1_SansSerifButtonPanel_en2;
                    case 20:
                        return Resources.PageS_Content4_1_SansSerifButtonPanel_zhtw0;
                    case 22:
                        return Resources.PageS_Content4_1_SansSerifButtonPanel_zhtw2;
                    case 30:
                        return Resources.PageS_Content4_1_SansSerifButtonPanel_zhcn0;
                    case 32:
                        return Resources.PageS_Content4_1_SansSerifButtonPanel_zhcn2;
                    default:
                        return Resources.blank_gray;
                }
            }
            else if (strControlName == Form_Main_PageS_Layout.strName_PageS_Content4_Line1_RoundButton_Panel)
            { //RoundButton_Panel
                switch (strIndex)
                {
                    case 10:
                        return Resources.PageS_Content4_1_RoundButtonPanel_en0;
                    case 12:
                        return Resources.PageS_Content4_1_RoundButtonPanel_en2;
                    case 20:
                        return Resources.PageS_Content4_1_RoundButtonPanel_zhtw0;
                    case 22:
                        return Resources.PageS_Content4_1_RoundButtonPanel_zhtw2;
                    case 30:
                        return Resources.PageS_Content4_1_RoundButtonPanel_zhcn0;
                    case 32:
                        return Resources.PageS_Content4_1_RoundButtonPanel_zhcn2;
                    default:
                        return Resources.blank_gray;
                }
            }
            else if (strControlName == Form_Main_PageS_Layout.strName_PageS_Content4_Line1_CaligraphyButton_Panel)
            { //CaligraphyButton_Panel
                // Same six-case mapping. A code of 11, 21 or 31 (state 1) is not listed and gets
                // blank_gray, like every other unlisted code.
                switch (strIndex)
                {
                    case 10:
                        return Resources.PageS_Content4_1_CaligraphyButtonPanel_en0;
                    case 12:
                        return Resources.PageS_Content4_1_CaligraphyButtonPanel_en2;
                    case 20:
                        return Resources.PageS_Content4_1_CaligraphyButtonPanel_zhtw0;
                    case 22:
                        return Resources.PageS_Content4_1_CaligraphyButtonPanel_zhtw2;
                    case 30:
                        return Resources.PageS_Content4_1_CaligraphyButtonPanel_zhcn0;
                    case 32:
                        return Resources.PageS_Content4_1_CaligraphyButtonPanel_zhcn2;
                    default:
                        return Resources.blank_gray;
                }
            }
            else if (strControlName == Form_Main_PageS_Layout.strName_PageS_Content4_Line1_DecorativeButton_Panel)
            { //DecorativeButton_Panel
                // Last branch of the first-row set. Its table matches the previous four exactly,
                // so a change to the state or language scheme has to be made in all five.
                switch (strIndex)
                {
                    case 10:
                        return Resources.PageS_Content4_1_DecorativeButtonPanel_en0;
                    case 12:
                        return Resources.PageS_Content4_1_DecorativeButtonPanel_en2;
                    case 20:
                        return Resources.PageS_Content4_1_DecorativeButtonPanel_zhtw0;
                    case 22:
                        return Resources.PageS_Content4_1_DecorativeButtonPanel_zhtw2;
                    case 30:
                        return Resources.PageS_Content4_1_DecorativeButtonPanel_zhcn0;
                    case 32:
                        return Resources.PageS_Content4_1_DecorativeButtonPanel_zhcn2;
                    default:
                        return Resources.blank_gray;
                }
            }
            else if (strControlName == Form_Main_PageS_Layout.strName_PageS_Content4_Line2_Title_Panel)
            { //Title2_Panel
                // Heading of the second Content4 row. It uses the title pattern and returns an
                // image for state 0 only.
                switch (strIndex)
                {
                    case 10:
                        return Resources.PageS_Content4_2_TitlePanel_en;
                    case 20:
                        return Resources.PageS_Content4_2_TitlePanel_zhtw;
                    case 30:
                        return Resources.PageS_Content4_2_TitlePanel_zhcn;
                    default:
                        return Resources.blank_gray;
                }
            }
            else if (strControlName == Form_Main_PageS_Layout.strName_PageS_Content4_Line2_TraditionalChineseButton_Panel)
            { //TraditionalChineseButton_Panel
                // Starts the second-row buttons. This branch and the five that follow reuse the
                // two-state table. A further language would therefore need its two cases in each
                // of these switches as well as an offset branch above.
                switch (strIndex)
                {
                    case 10:
                        return Resources.PageS_Content4_2_TraditionalChineseButtonPanel_en0;
                    case 12:
                        return Resources.PageS_Content4_2_TraditionalChineseButtonPanel_en2;
                    case 20:
                        return Resources.PageS_Content4_2_TraditionalChineseButtonPanel_zhtw0;
                    case 22:
                        return Resources.PageS_Content4_2_TraditionalChineseButtonPanel_zhtw2;
                    case 30:
                        return Resources.PageS_Content4_2_TraditionalChineseButtonPanel_zhcn0;
                    case 32:
                        return Resources.PageS_Content4_2_TraditionalChineseButtonPanel_zhcn2;
                    default:
                        return Resources.blank_gray;
                }
            }
            else if (strControlName == Form_Main_PageS_Layout.strName_PageS_Content4_Line2_SimplifiedChineseButton_Panel)
            { //SimplifiedChineseButton_Panel
                switch (strIndex)
                {
                    case 10:
                        return Resources.PageS_Content4_2_SimplifiedChineseButtonPanel_en0;
                    case 12:
                        return Resources.PageS_Content4_2_SimplifiedChineseButtonPanel_en2;
                    case 20:
                        return Resources.PageS_Content4_2_SimplifiedChineseButtonPanel_zhtw0;
                    case 22:
                        return Resources.PageS_Content4_2_SimplifiedChineseButtonPanel_zhtw2;
                    case 30:
                        return Resources.PageS_Content4_2_SimplifiedChineseButtonPanel_zhcn0;
                    case 32:
                        return Resources.PageS_Content4_2_SimplifiedChineseButtonPanel_zhcn2;
                    default:
                        return Resources.blank_gray;
                }
            }
            else if (strControlName == Form_Main_PageS_Layout.strName_PageS_Content4_Line2_JapaneseButton_Panel)
            { //JapaneseButton_Panel
                switch (strIndex)
                {
                    case 10:
                        return Resources.PageS_Content4_2_JapaneseButtonPanel_en0;
                    case 12:
                        return Resources.PageS_Content4_2_JapaneseButtonPanel_en2;
                    case 20:
                        return Resources.PageS_Content4_2_JapaneseButtonPanel_zhtw0;
                    case 22:
                        return Resources.PageS_Content4_2_JapaneseButtonPanel_zhtw2;
                    case 30:
                        return Resources.PageS_Content4_2_JapaneseButtonPanel_zhcn0;
                    case 32:
                        return Resources.PageS_Content4_2_JapaneseButtonPanel_zhcn2;
                    default:
                        return Resources.blank_gray;
                }
            }
            else if (strControlName == Form_Main_PageS_Layout.strName_PageS_Content4_Line2_KoreanButton_Panel)
            { //KoreanButton_Panel
                switch (strIndex)
                {
                    case 10:
                        return Resources.PageS_Content4_2_KoreanButtonPanel_en0;
                    case 12:
                        return Resources.PageS_Content4_2_KoreanButtonPanel_en2;
                    case 20:
                        return Resources.PageS_Content4_2_KoreanButtonPanel_zhtw0;
                    case 22:
                        return Resources.PageS_Content4_2_KoreanButtonPanel_zhtw2;
                    case 30:
                        return Resources.PageS_Content4_2_KoreanButtonPanel_zhcn0;
                    case 32:
                        return Resources.PageS_Content4_2_KoreanButtonPanel_zhcn2;
                    default:
                        return Resources.blank_gray;
                }
            }
            else if (strControlName == Form_Main_PageS_Layout.strName_PageS_Content4_Line2_LatinButton_Panel)
            { //LatinButton_Panel
                // Same two-state table. English with intType 0 gives 10 and returns
                // LatinButtonPanel_en0.
                switch (strIndex)
                {
                    case 10:
                        return Resources.PageS_Content4_2_LatinButtonPanel_en0;
                    case 12:
                        return Resources.PageS_Content4_2_LatinButtonPanel_en2;
                    case 20:
                        return Resources.PageS_Content4_2_LatinButtonPanel_zhtw0;
                    case 22:
                        return Resources.PageS_Content4_2_LatinButtonPanel_zhtw2;
                    case 30:
                        return Resources.PageS_Content4_2_LatinButtonPanel_zhcn0;
                    case 32:
                        return Resources.PageS_Content4_2_LatinButtonPanel_zhcn2;
                    default:
                        return Resources.blank_gray;
                }
            }
            else if (strControlName == Form_Main_PageS_Layout.strName_PageS_Content4_Line2_ComplexScriptButton_Panel)
            { //ComplexScriptButton_Panel
                switch (strIndex)
                {
                    case 10:
                        return Resources.PageS_Content4_2_ComplexScriptButtonPanel_en0;
                    case 12:
                        return Resources.PageS_Content4_2_ComplexScriptButtonPanel_en2;
                    case 20:
                        return Resources.PageS_Content4_2_ComplexScriptButtonPanel_zhtw0;
                    case 22:
                        return Resources.PageS_Content4_2_ComplexScriptButtonPanel_zhtw2;
                    case 30:
                        return Resources.PageS_Content4_2_ComplexScriptButtonPanel_zhcn0;
                    case 32:
                        return Resources.PageS_Content4_2_ComplexScriptButtonPanel_zhcn2;
                    default:
                        return Resources.blank_gray;
                }
            }
            else if (strControlName == Form_Main_PageS_Layout.strName_PageS_Content4_Line3_Title_Panel)
            { //Title3_Panel
                // Heading of the third Content4 row. It uses the title pattern, so state 2 returns
                // blank_gray here.
                switch (strIndex)
                {
                    case 10:
                        return Resources.PageS_Content4_3_TitlePanel_en;
                    case 20:
                        return Resources.PageS_Content4_3_TitlePanel_zhtw;
                    case 30:
                        return Resources.PageS_Content4_3_TitlePanel_zhcn;
                    default:
                        return Resources.blank_gray;
                }
            }
            else if (strControlName == Form_Main_PageS_Layout.strName_PageS_Content4_Line3_ThinButton_Panel)
            { //ThinButton_Panel
                // Starts the third-row buttons, each with the same six-case two-state table as the
                // rows above.
                switch (strIndex)
                {
                    case 10:
                        return Resources.PageS_Content4_3_ThinButtonPanel_en0;
                    case 12:
                        return Resources.PageS_Content4_3_ThinButtonPanel_en2;
                    case 20:
                        return Resources.PageS_Content4_3_ThinButtonPanel_zhtw0;
                    case 22:
                        return Resources.PageS_Content4_3_ThinButtonPanel_zhtw2;
                    case 30:
                        return Resources.PageS_Content4_3_ThinButtonPanel_zhcn0;
                    case 32:
                        return Resources.PageS_Content4_3_ThinButtonPanel_zhcn2;
                    default:
                        return Resources.blank_gray;
                }
            }
            else if (strControlName == Form_Main_PageS_Layout.strName_PageS_Content4_Line3_RegularButton_Panel)
            { //RegularButton_Panel
                switch (strIndex)
                { 
                    case 10:
                        return Resources.PageS_Content4_3_RegularButtonPanel_en0;
                    case 12:
                        return Resources.PageS_Content4_3_RegularButtonPanel_en2;
                    case 20:
                        return Resources.PageS_Content4_3_RegularButtonPanel_zhtw0;
                    case 22:
                        return Resources.PageS_Content4_3_RegularButtonPanel_zhtw2;
                    case 30:
                        return Resources.PageS_Content4_3_RegularButtonPanel_zhcn0;
                    case 32:
                        return Resources.PageS_Content4_3_RegularButtonPanel_zhcn2;
                    default:
                        return Resources.blank_gray;
                }
            }
            else if (strControlName == Form_Main_PageS_Layout.strName_PageS_Content4_Line3_BoldButton_Panel)
            { //BoldButton_Panel
                switch (strIndex)
                {
                    case 10:
                        return Resources.PageS_Content4_3_BoldButtonPanel_en0;
                    case 12:
                        return Resources.PageS_Content4_3_BoldButtonPanel_en2;
                    case 20:
                        return Resources.PageS_Content4_3_BoldButtonPanel_zhtw0;
                    case 22:
                        return Resources.PageS_Content4_3_BoldButtonPanel_zhtw2;
                    case 30:
                        return Resources.PageS_Content4_3_BoldButtonPanel_zhcn0;
                    case 32:
                        return Resources.PageS_Content4_3_BoldButtonPanel_zhcn2;
                    default:
                        return Resources.blank_gray;
                }
            }
            else if (strControlName == Form_Main_PageS_Layout.strName_PageS_Content4_Line3_BlackButton_Panel)
            { //BlackButton_Panel
                // Last branch of the third-row set. Under the fallback language the code is 40 or
                // 42, neither of which is listed, so it returns blank_gray.
                switch (strIndex)
                {
                    case 10:
                        return Resources.PageS_Content4_3_BlackButtonPanel_en0;
                    case 12:
                        return Resources.PageS_Content4_3_BlackButtonPanel_en2;
                    case 20:
                        return Resources.PageS_Content4_3_BlackButtonPanel_zhtw0;
                    case 22:
                        return Resources.PageS_Content4_3_BlackButtonPanel_zhtw2;
                    case 30:
                        return Resources.PageS_Content4_3_BlackButtonPanel_zhcn0;
                    case 32:
                        return Resources.PageS_Content4_3_BlackButtonPanel_zhcn2;
                    default:
                        return Resources.blank_gray;
                }
            }
            else if (strControlName == Form_Main_PageS_Layout.strName_PageS_Content4_Line4_Title_Panel)
            { //Title4_Panel
                // Heading of the fourth Content4 row. It uses the title pattern.
                switch (strIndex)
                {
                    case 10:
                        return Resources.PageS_Content4_4_TitlePanel_en;
                    case 20:
                        return Resources.PageS_Content4_4_TitlePanel_zhtw;
                    case 30:
                        return Resources.PageS_Content4_4_TitlePanel_zhcn;
                    default:
                        return Resources.blank_gray;
                }
            }
            else if (strControlName == Form_Main_PageS_Layout.strName_PageS_Content4_Line4_PosterButton_Panel)
            { //POSTER_GRADE_Panel
                // Starts the fourth-row buttons with the same six cases. For example, 12 returns
                // PosterButtonPanel_en2.
                switch (strIndex)
                {
                    case 10:
                        return Resources.PageS_Content4_4_PosterButtonPanel_en0;
                    case 12:
                        return Resources.PageS_Content4_4_PosterButtonPanel_en2;
                    case 20:
                        return Resources.PageS_Content4_4_PosterButtonPanel_zhtw0;
                    case 22:
                        return Resources.PageS_Content4_4_PosterButtonPanel_zhtw2;
                    case 30:
                        return Resources.PageS_Content4_4_PosterButtonPanel_zhcn0;
                    case 32:
                        return Resources.PageS_Content4_4_PosterButtonPanel_zhcn2;
                    default:
                        return Resources.blank_gray;
                }
            }
            else if (strControlName == Form_Main_PageS_Layout.strName_PageS_Content4_Line4_DisplayButton_Panel)
            { //DISPLAY_GRADE_Panel
                switch (strIndex)
                {
                    case 10:
                        return Resources.PageS_Content4_4_DisplayButtonPanel_en0;
                    case 12:
                        return Resources.PageS_Content4_4_DisplayButtonPanel_en2;
                    case 20:
                        return Resources.PageS_Content4_4_DisplayButtonPanel_zhtw0;
                    case 22:
                        return Resources.PageS_Content4_4_DisplayButtonPanel_zhtw2;
                    case 30:
                        return Resources.PageS_Content4_4_DisplayButtonPanel_zhcn0;
                    case 32:
                        return Resources.PageS_Content4_4_DisplayButtonPanel_zhcn2;
                    default:
                        return Resources.blank_gray;
                }
            }
            else if (strControlName == Form_Main_PageS_Layout.strName_PageS_Content4_Line4_TextButton_Panel)
            { //TEXT_GRADE_Panel
                // Last branch of the fourth-row set. Its six cases mirror the two branches before
                // it.
                switch (strIndex)
                {
                    case 10:
                        return Resources.PageS_Content4_4_TextButtonPanel_en0;
                    case 12:
                        return Resources.PageS_Content4_4_TextButtonPanel_en2;
                    case 20:
                        return Resources.PageS_Content4_4_TextButtonPanel_zhtw0;
                    case 22:
                        return Resources.PageS_Content4_4_TextButtonPanel_zhtw2;
                    case 30:
                        return Resources.PageS_Content4_4_TextButtonPanel_zhcn0;
                    case 32:
                        return Resources.PageS_Content4_4_TextButtonPanel_zhcn2;
                    default:
                        return Resources.blank_gray;
                }
            }
            else if (strControlName == Form_Main_PageS_Layout.strName_PageS_Content5_GoButton_Panel)
            { //Go_Panel
                // Like the keyword search button, this button ignores language and keys only on
                // the state digit. It has two images that every language shares.
                switch (strIndex % 10)
                {
                    case 0:
                        return Resources.PageS_Content5_GoButtonPanel_0;
                    case 2:
                        return Resources.PageS_Content5_GoButtonPanel_2;
                    default:
                        return Resources.blank_gray;
                }
            }
            else if (strControlName == Form_Main_PageS_Layout.strName_PageS_Content5_ResetButton_Panel)
            { //Reset_Panel
                // Also independent of language. Simplified Chinese with intType 0 gives 30, and 30
                // % 10 = 0 returns ResetButtonPanel_0.
                switch (strIndex % 10)
                {
                    case 0:
                        return Resources.PageS_Content5_ResetButtonPanel_0;
                    case 2:
                        return Resources.PageS_Content5_ResetButtonPanel_2;
                    default:
                        return Resources.blank_gray;
                }
            }
            else if (strControlName == Form_Main_PageS_Layout.strName_PageS_Content5_HomeButton_Panel)
            { //Home_Panel
                // State digit only. Under the 40s fallback, 40 % 10 = 0 still returns
                // HomeButtonPanel_0.
                switch (strIndex % 10)
                {
                    case 0:
                        return Resources.PageS_Content5_HomeButtonPanel_0;
                    case 2:
                        return Resources.PageS_Content5_HomeButtonPanel_2;
                    default:
                        return Resources.blank_gray;
                }
            }
            // Reached only when strControlName matches none of the name fields above, e.g. a null
            // or empty name, unless one of those fields holds that same value. The caller receives
            // blank_gray rather than an exception.
            return Resources.blank_gray;
        }
        
    }
}
