/*
 * Builds the font-search filter layout as XML in one of three languages and runs keyword, tag,
 * group, code-point and filter-range searches against the font and group lists.
 * SR_LoadSearchLayout picks a language builder. Each builder resets the scratch document
 * xdSearchLayoutDocNew, fills it through SR2_AddSearchOption and returns its serialized text,
 * which is then parsed into the shared xdSearchLayoutDoc. SR_GetSearchRangeFromUi later reads the
 * selected flags in that shared document and returns the chosen option values for each filter
 * group. Apart from a failed code-point lookup, the SR_Search* methods return one int per font in
 * AR_FontList.xdFontListDoc, in that document's order, so results from several searches line up
 * index by index.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace FontManagerClient.App_Code.Module
{
    /// <summary>
    /// Holds only static state, so there is one search layout per process, and every method reads
    /// or writes the same documents.
    /// </summary>
    class AR_Search
    {
        #region Search UI
        /// <summary>
        /// The layout tree is a SearchUi root, SearchGroup children under it, and Option elements
        /// under each group; these names and attributes are written by the builders and read back
        /// by SR_GetSearchRangeFromUi.
        /// </summary>
        public static readonly String SEARCHLAYOUT_NODE_SEARCHUI = "SearchUi";
        public static readonly String SEARCHLAYOUT_ATTR_LANGUAGE = "language";
        public static readonly String SEARCHLAYOUT_ATTR_SEARCHUIVERSION = "version";
        /// <summary>
        /// Written onto the root as the string "1" by every builder.
        /// </summary>
        public static readonly int    SEARCHLAYOUT_DATA_SEARCHUIVERSION = 1;

        public static readonly String SEARCHLAYOUT_NODE_SEARCHGROUP = "SearchGroup";      
        /// <summary>
        /// Groups and options both use the attribute name "uiName" for their control name.
        /// </summary>
        public static readonly String SEARCHLAYOUT_ATTR_CONTROLNAME = "uiName";

        public static readonly String SEARCHLAYOUT_NODE_OPTION = "Option";
        public static readonly String SEARCHLAYOUT_ATTR_OPTION_CONTROLNAME = "uiName";
        public static readonly String SEARCHLAYOUT_ATTR_OPTION_TIP = "tip";
        public static readonly String SEARCHLAYOUT_ATTR_OPTION_VALUE = "value";
        public static readonly String SEARCHLAYOUT_ATTR_OPTION_SELECTED = "selected";
        /// <summary>
        /// SR_GetSearchRangeFromUi counts an option as chosen only when its flag is exactly "Y";
        /// "N", lowercase "y" or any other text counts as not chosen.
        /// </summary>
        public static readonly String SEARCHLAYOUT_DATA_OPTION_SELECTED_YES = "Y";        
        public static readonly String SEARCHLAYOUT_DATA_OPTION_SELECTED_NO = "N";

        /// <summary>
        /// The live layout that SR_GetSearchRangeFromUi reads; its selected attributes are the
        /// selection state. Its first child is taken to be the SearchUi root, which holds because
        /// the builders write no XML declaration.
        /// </summary>
        public static XmlDocument xdSearchLayoutDoc = new XmlDocument();
        /// <summary>
        /// Scratch document that the builders fill. SR2_AddSearchOption creates its elements from
        /// this document, so it must be the same document the current builder is appending to.
        /// </summary>
        private static XmlDocument xdSearchLayoutDocNew = new XmlDocument();

        /// <summary>
        /// Returns 0 when the built layout parses and -1 when it falls back to an empty root.
        /// Language matching is an exact, case-sensitive comparison against the AR_Parameter
        /// constants.
        /// </summary>
        public static int SR_LoadSearchLayout(String strLanguage) {

            String strSearchLayoutStringNew = String.Empty;
            int intReturn = 0;

            if (strLanguage.Equals(AR_Parameter.LANGUAGE_EN))
            {
                strSearchLayoutStringNew = SR1_InitSearchLayoutEn();
            }
            else if (strLanguage.Equals(AR_Parameter.LANGUAGE_ZHTW))
            {
                strSearchLayoutStringNew = SR1_InitSearchLayoutZhTw();
            }
            else if (strLanguage.Equals(AR_Parameter.LANGUAGE_ZHCN))
            {
                strSearchLayoutStringNew = SR1_InitSearchLayoutZhCn();
            }
            else
            {
                // Any language not matched above gets the English layout.
                strSearchLayoutStringNew = SR1_InitSearchLayoutEn();
            }


            // LoadXml replaces the whole previous content, so reloading, for example to switch
            // language, resets every option back to "N".
            try
            {
                xdSearchLayoutDoc.LoadXml(strSearchLayoutStringNew);
            }                
            catch
            {
                // An empty SearchUi root keeps ChildNodes[0] valid, so SR_GetSearchRangeFromUi
                // still runs afterwards and returns an empty list instead of failing.
                strSearchLayoutStringNew = "<"+SEARCHLAYOUT_NODE_SEARCHUI+"></"+SEARCHLAYOUT_NODE_SEARCHUI+">";
                xdSearchLayoutDoc.LoadXml(strSearchLayoutStringNew);
                intReturn = -1;
            }

            return intReturn;
        }

        /// <summary>
        /// Traditional Chinese layout with four groups: style, script, weight and usage. The option
        /// values are the same ids as in the other two builders; only the tip texts differ.
        /// </summary>
        private static String SR1_InitSearchLayoutZhTw()
        {
            // A fresh document is needed on each call because an XmlDocument can hold only one
            // root element, so a second SearchUi root would not be accepted.
            xdSearchLayoutDocNew = new XmlDocument();

            XmlElement xeRoot = xdSearchLayoutDocNew.CreateElement(SEARCHLAYOUT_NODE_SEARCHUI);
            xeRoot.SetAttribute(SEARCHLAYOUT_ATTR_LANGUAGE, AR_Parameter.LANGUAGE_ZHTW);
            xeRoot.SetAttribute(SEARCHLAYOUT_ATTR_SEARCHUIVERSION, SEARCHLAYOUT_DATA_SEARCHUIVERSION.ToString());
            xdSearchLayoutDocNew.AppendChild(xeRoot);

            // Each group carries the control name of its title panel, and each option carries the
            // control name of its button panel, which ties the XML to the form's controls.
            XmlElement xeGroup = xdSearchLayoutDocNew.CreateElement(SEARCHLAYOUT_NODE_SEARCHGROUP);
            xeGroup.SetAttribute(SEARCHLAYOUT_ATTR_CONTROLNAME, UI.Form_Main_PageS_Layout.strName_PageS_Content4_Line1_Title_Panel);
            xeRoot.AppendChild(xeGroup);

            // The value strings are group ids that SR_SearchInTheGivenRange matches against the
            // first entry of each row in AR_GroupList.listlistGroupFontMap.
            SR2_AddSearchOption(xeGroup, UI.Form_Main_PageS_Layout.strName_PageS_Content4_Line1_SerifButton_Panel, "明/宋體", "1009");
            SR2_AddSearchOption(xeGroup, UI.Form_Main_PageS_Layout.strName_PageS_Content4_Line1_SansSerifButton_Panel, "黑體", "1010");
            SR2_AddSearchOption(xeGroup, UI.Form_Main_PageS_Layout.strName_PageS_Content4_Line1_RoundButton_Panel , "圓體", "1011");
            SR2_AddSearchOption(xeGroup, UI.Form_Main_PageS_Layout.strName_PageS_Content4_Line1_CaligraphyButton_Panel, "書法", "1014");
            SR2_AddSearchOption(xeGroup, UI.Form_Main_PageS_Layout.strName_PageS_Content4_Line1_DecorativeButton_Panel , "裝飾", "1017");

            xeGroup = xdSearchLayoutDocNew.CreateElement(SEARCHLAYOUT_NODE_SEARCHGROUP);
            xeGroup.SetAttribute(SEARCHLAYOUT_ATTR_CONTROLNAME, UI.Form_Main_PageS_Layout.strName_PageS_Content4_Line2_Title_Panel);
            xeRoot.AppendChild(xeGroup);

            SR2_AddSearchOption(xeGroup, UI.Form_Main_PageS_Layout.strName_PageS_Content4_Line2_TraditionalChineseButton_Panel, "繁體中文", "1002");
            SR2_AddSearchOption(xeGroup, UI.Form_Main_PageS_Layout.strName_PageS_Content4_Line2_SimplifiedChineseButton_Panel, "簡體中文", "1003");
            SR2_AddSearchOption(xeGroup, UI.Form_Main_PageS_Layout.strName_PageS_Content4_Line2_JapaneseButton_Panel, "日文", "1005");
            SR2_AddSearchOption(xeGroup, UI.Form_Main_PageS_Layout.strName_PageS_Content4_Line2_KoreanButton_Panel, "韓文", "1006");
            SR2_AddSearchOption(xeGroup, UI.Form_Main_PageS_Layout.strName_PageS_Content4_Line2_LatinButton_Panel, "英歐文", "1004");
            SR2_AddSearchOption(xeGroup, UI.Form_Main_PageS_Layout.strName_PageS_Content4_Line2_ComplexScriptButton_Panel, "複雜語系", "1007");

            xeGroup = xdSearchLayoutDocNew.CreateElement(SEARCHLAYOUT_NODE_SEARCHGROUP);
            xeGroup.SetAttribute(SEARCHLAYOUT_ATTR_CONTROLNAME, UI.Form_Main_PageS_Layout.strName_PageS_Content4_Line3_Title_Panel);
            xeRoot.AppendChild(xeGroup);

            // A single weight option stands for several ids separated by commas, for example
            // "1028,1029,1030"; SR_GetSearchRangeFromUi splits them into separate entries.
            SR2_AddSearchOption(xeGroup, UI.Form_Main_PageS_Layout.strName_PageS_Content4_Line3_ThinButton_Panel, "極細", "1028,1029,1030");
            SR2_AddSearchOption(xeGroup, UI.Form_Main_PageS_Layout.strName_PageS_Content4_Line3_RegularButton_Panel, "標準", "1031,1032,1033");
            SR2_AddSearchOption(xeGroup, UI.Form_Main_PageS_Layout.strName_PageS_Content4_Line3_BoldButton_Panel, "中粗", "1034,1035,1036");
            SR2_AddSearchOption(xeGroup, UI.Form_Main_PageS_Layout.strName_PageS_Content4_Line3_BlackButton_Panel, "極粗", "1037,1038,1039,1040");

            xeGroup = xdSearchLayoutDocNew.CreateElement(SEARCHLAYOUT_NODE_SEARCHGROUP);
            xeGroup.SetAttribute(SEARCHLAYOUT_ATTR_CONTROLNAME, UI.Form_Main_PageS_Layout.strName_PageS_Content4_Line4_Title_Panel);
            xeRoot.AppendChild(xeGroup);


            // The usage tips here are full phrases rather than one-word labels, while the values
            // 1024 to 1026 match the English Banner, Display and Text options.
            SR2_AddSearchOption(xeGroup, UI.Form_Main_PageS_Layout.strName_PageS_Content4_Line4_PosterButton_Panel, "使用在廣告招牌、有視覺距離的情境", "1024");
            SR2_AddSearchOption(xeGroup, UI.Form_Main_PageS_Layout.strName_PageS_Content4_Line4_DisplayButton_Panel, "使用在標題排版", "1025");
            SR2_AddSearchOption(xeGroup, UI.Form_Main_PageS_Layout.strName_PageS_Content4_Line4_TextButton_Panel, "使用在內文排版", "1026");

            return xdSearchLayoutDocNew.OuterXml;
        }

        /// <summary>
        /// Simplified Chinese layout with the same groups and values as the other builders.
        /// </summary>
        private static String SR1_InitSearchLayoutZhCn()
        {
            xdSearchLayoutDocNew = new XmlDocument();

            XmlElement xeRoot = xdSearchLayoutDocNew.CreateElement(SEARCHLAYOUT_NODE_SEARCHUI);
            xeRoot.SetAttribute(SEARCHLAYOUT_ATTR_LANGUAGE, AR_Parameter.LANGUAGE_ZHCN);
            xeRoot.SetAttribute(SEARCHLAYOUT_ATTR_SEARCHUIVERSION, SEARCHLAYOUT_DATA_SEARCHUIVERSION.ToString());
            xdSearchLayoutDocNew.AppendChild(xeRoot);

            XmlElement xeGroup = xdSearchLayoutDocNew.CreateElement(SEARCHLAYOUT_NODE_SEARCHGROUP);
            xeGroup.SetAttribute(SEARCHLAYOUT_ATTR_CONTROLNAME, UI.Form_Main_PageS_Layout.strName_PageS_Content4_Line1_Title_Panel);
            xeRoot.AppendChild(xeGroup);

            SR2_AddSearchOption(xeGroup, UI.Form_Main_PageS_Layout.strName_PageS_Content4_Line1_SerifButton_Panel, "明/宋体", "1009");
            SR2_AddSearchOption(xeGroup, UI.Form_Main_PageS_Layout.strName_PageS_Content4_Line1_SansSerifButton_Panel, "黑体", "1010");
            SR2_AddSearchOption(xeGroup, UI.Form_Main_PageS_Layout.strName_PageS_Content4_Line1_RoundButton_Panel, "圆体", "1011");
            SR2_AddSearchOption(xeGroup, UI.Form_Main_PageS_Layout.strName_PageS_Content4_Line1_CaligraphyButton_Panel, "书法", "1014");
            SR2_AddSearchOption(xeGroup, UI.Form_Main_PageS_Layout.strName_PageS_Content4_Line1_DecorativeButton_Panel, "装饰", "1017");

            xeGroup = xdSearchLayoutDocNew.CreateElement(SEARCHLAYOUT_NODE_SEARCHGROUP);
            xeGroup.SetAttribute(SEARCHLAYOUT_ATTR_CONTROLNAME, UI.Form_Main_PageS_Layout.strName_PageS_Content4_Line2_Title_Panel);
            xeRoot.AppendChild(xeGroup);

            // Here Simplified Chinese comes before Traditional Chinese. Because
            // SR_GetSearchRangeFromUi keeps document order, the value list for this group comes
            // out in a different order than in the other languages, though it holds the same
            // values.
            SR2_AddSearchOption(xeGroup, UI.Form_Main_PageS_Layout.strName_PageS_Content4_Line2_SimplifiedChineseButton_Panel, "简体中文", "1003");
            SR2_AddSearchOption(xeGroup, UI.Form_Main_PageS_Layout.strName_PageS_Content4_Line2_TraditionalChineseButton_Panel, "繁体中文", "1002");
            SR2_AddSearchOption(xeGroup, UI.Form_Main_PageS_Layout.strName_PageS_Content4_Line2_JapaneseButton_Panel, "日文", "1005");
            SR2_AddSearchOption(xeGroup, UI.Form_Main_PageS_Layout.strName_PageS_Content4_Line2_KoreanButton_Panel, "韩文", "1006");
            SR2_AddSearchOption(xeGroup, UI.Form_Main_PageS_Layout.strName_PageS_Content4_Line2_LatinButton_Panel, "英欧文", "1004");
            SR2_AddSearchOption(xeGroup, UI.Form_Main_PageS_Layout.strName_PageS_Content4_Line2_ComplexScriptButton_Panel, "复杂语系", "1007");

            xeGroup = xdSearchLayoutDocNew.CreateElement(SEARCHLAYOUT_NODE_SEARCHGROUP);
            xeGroup.SetAttribute(SEARCHLAYOUT_ATTR_CONTROLNAME, UI.Form_Main_PageS_Layout.strName_PageS_Content4_Line3_Title_Panel);
            xeRoot.AppendChild(xeGroup);

            SR2_AddSearchOption(xeGroup, UI.Form_Main_PageS_Layout.strName_PageS_Content4_Line3_ThinButton_Panel, "极细", "1028,1029,1030");
            SR2_AddSearchOption(xeGroup, UI.Form_Main_PageS_Layout.strName_PageS_Content4_Line3_RegularButton_Panel, "标准", "1031,1032,1033");
            SR2_AddSearchOption(xeGroup, UI.Form_Main_PageS_Layout.strName_PageS_Content4_Line3_BoldButton_Panel, "中粗", "1034,1035,1036");
            SR2_AddSearchOption(xeGroup, UI.Form_Main_PageS_Layout.strName_PageS_Content4_Line3_BlackButton_Panel, "极粗", "1037,1038,1039,1040");

            xeGroup = xdSearchLayoutDocNew.CreateElement(SEARCHLAYOUT_NODE_SEARCHGROUP);
            xeGroup.SetAttribute(SEARCHLAYOUT_ATTR_CONTROLNAME, UI.Form_Main_PageS_Layout.strName_PageS_Content4_Line4_Title_Panel);
            xeRoot.AppendChild(xeGroup);


            SR2_AddSearchOption(xeGroup, UI.Form_Main_PageS_Layout.strName_PageS_Content4_Line4_PosterButton_Panel, "使用在广告招牌、有视觉距离的情境", "1024");
            SR2_AddSearchOption(xeGroup, UI.Form_Main_PageS_Layout.strName_PageS_Content4_Line4_DisplayButton_Panel, "使用在标题排版", "1025");
            SR2_AddSearchOption(xeGroup, UI.Form_Main_PageS_Layout.strName_PageS_Content4_Line4_TextButton_Panel, "使用在内文排版", "1026");

            return xdSearchLayoutDocNew.OuterXml;
        }

        /// <summary>
        /// English layout; SR_LoadSearchLayout also uses it as the fallback for unknown languages.
        /// </summary>
        private static String SR1_InitSearchLayoutEn()
        {
            xdSearchLayoutDocNew = new XmlDocument();

            XmlElement xeRoot = xdSearchLayoutDocNew.CreateElement(SEARCHLAYOUT_NODE_SEARCHUI);
            xeRoot.SetAttribute(SEARCHLAYOUT_ATTR_LANGUAGE, AR_Parameter.LANGUAGE_EN);
            xeRoot.SetAttribute(SEARCHLAYOUT_ATTR_SEARCHUIVERSION, SEARCHLAYOUT_DATA_SEARCHUIVERSION.ToString());
            xdSearchLayoutDocNew.AppendChild(xeRoot);

            XmlElement xeGroup = xdSearchLayoutDocNew.CreateElement(SEARCHLAYOUT_NODE_SEARCHGROUP);
            xeGroup.SetAttribute(SEARCHLAYOUT_ATTR_CONTROLNAME, UI.Form_Main_PageS_Layout.strName_PageS_Content4_Line1_Title_Panel);
            xeRoot.AppendChild(xeGroup);

            SR2_AddSearchOption(xeGroup, UI.Form_Main_PageS_Layout.strName_PageS_Content4_Line1_SerifButton_Panel, "Serif", "1009");
            SR2_AddSearchOption(xeGroup, UI.Form_Main_PageS_Layout.strName_PageS_Content4_Line1_SansSerifButton_Panel, "Sans Serif", "1010");
            SR2_AddSearchOption(xeGroup, UI.Form_Main_PageS_Layout.strName_PageS_Content4_Line1_RoundButton_Panel, "Round", "1011");
            SR2_AddSearchOption(xeGroup, UI.Form_Main_PageS_Layout.strName_PageS_Content4_Line1_CaligraphyButton_Panel, "Caligraphy", "1014");
            SR2_AddSearchOption(xeGroup, UI.Form_Main_PageS_Layout.strName_PageS_Content4_Line1_DecorativeButton_Panel, "Decorative", "1017");

            xeGroup = xdSearchLayoutDocNew.CreateElement(SEARCHLAYOUT_NODE_SEARCHGROUP);
            xeGroup.SetAttribute(SEARCHLAYOUT_ATTR_CONTROLNAME, UI.Form_Main_PageS_Layout.strName_PageS_Content4_Line2_Title_Panel);
            xeRoot.AppendChild(xeGroup);

            SR2_AddSearchOption(xeGroup, UI.Form_Main_PageS_Layout.strName_PageS_Content4_Line2_TraditionalChineseButton_Panel, "Traditional Chinese", "1002");
            SR2_AddSearchOption(xeGroup, UI.Form_Main_PageS_Layout.strName_PageS_Content4_Line2_SimplifiedChineseButton_Panel, "Simplified Chinese", "1003");
            SR2_AddSearchOption(xeGroup, UI.Form_Main_PageS_Layout.strName_PageS_Content4_Line2_JapaneseButton_Panel, "Japanese", "1005");
            SR2_AddSearchOption(xeGroup, UI.Form_Main_PageS_Layout.strName_PageS_Content4_Line2_KoreanButton_Panel, "Korean", "1006");
            SR2_AddSearchOption(xeGroup, UI.Form_Main_PageS_Layout.strName_PageS_Content4_Line2_LatinButton_Panel, "Latin", "1004");
            SR2_AddSearchOption(xeGroup, UI.Form_Main_PageS_Layout.strName_PageS_Content4_Line2_ComplexScriptButton_Panel, "Complex Script", "1007");

            xeGroup = xdSearchLayoutDocNew.CreateElement(SEARCHLAYOUT_NODE_SEARCHGROUP);
            xeGroup.SetAttribute(SEARCHLAYOUT_ATTR_CONTROLNAME, UI.Form_Main_PageS_Layout.strName_PageS_Content4_Line3_Title_Panel);
            xeRoot.AppendChild(xeGroup);

            SR2_AddSearchOption(xeGroup, UI.Form_Main_PageS_Layout.strName_PageS_Content4_Line3_ThinButton_Panel, "Thin", "1028,1029,1030");
            SR2_AddSearchOption(xeGroup, UI.Form_Main_PageS_Layout.strName_PageS_Content4_Line3_RegularButton_Panel, "Regular", "1031,1032,1033");
            SR2_AddSearchOption(xeGroup, UI.Form_Main_PageS_Layout.strName_PageS_Content4_Line3_BoldButton_Panel, "Bold", "1034,1035,1036");
            SR2_AddSearchOption(xeGroup, UI.Form_Main_PageS_Layout.strName_PageS_Content4_Line3_BlackButton_Panel, "Black", "1037,1038,1039,1040");

            xeGroup = xdSearchLayoutDocNew.CreateElement(SEARCHLAYOUT_NODE_SEARCHGROUP);
            xeGroup.SetAttribute(SEARCHLAYOUT_ATTR_CONTROLNAME, UI.Form_Main_PageS_Layout.strName_PageS_Content4_Line4_Title_Panel);
            xeRoot.AppendChild(xeGroup);

            // Unlike the two Chinese builders, this builder labels the usage options with single
            // words.
            SR2_AddSearchOption(xeGroup, UI.Form_Main_PageS_Layout.strName_PageS_Content4_Line4_PosterButton_Panel, "Banner", "1024");
            SR2_AddSearchOption(xeGroup, UI.Form_Main_PageS_Layout.strName_PageS_Content4_Line4_DisplayButton_Panel, "Display", "1025");
            SR2_AddSearchOption(xeGroup, UI.Form_Main_PageS_Layout.strName_PageS_Content4_Line4_TextButton_Panel, "Text", "1026");
            return xdSearchLayoutDocNew.OuterXml;
        }

        /// <summary>
        /// Always returns 0. xeParent must already belong to xdSearchLayoutDocNew, because the new
        /// element is created by that document; appending it under a node from another document is
        /// rejected by XmlDocument.
        /// </summary>
        private static int SR2_AddSearchOption(XmlElement xeParent, String strControlName, String strTip, String strOptionValue)
        {
            XmlElement xeOption = xdSearchLayoutDocNew.CreateElement(SEARCHLAYOUT_NODE_OPTION);
            xeOption.SetAttribute(SEARCHLAYOUT_ATTR_OPTION_CONTROLNAME, strControlName);
            xeOption.SetAttribute(SEARCHLAYOUT_ATTR_OPTION_TIP, strTip);
            xeOption.SetAttribute(SEARCHLAYOUT_ATTR_OPTION_VALUE, strOptionValue);
            // Every option starts unselected, so a freshly loaded layout yields an empty list for
            // every group until something sets a flag to "Y".
            xeOption.SetAttribute(SEARCHLAYOUT_ATTR_OPTION_SELECTED, SEARCHLAYOUT_DATA_OPTION_SELECTED_NO);
            xeParent.AppendChild(xeOption);

            return 0;
        }

        /// <summary>
        /// Returns one list per SearchGroup in document order, each holding the values of its
        /// chosen options. Example: with Serif selected in group 1 and Thin and Regular selected in
        /// group 3, the result is [["1009"], [], ["1028","1029","1030","1031","1032","1033"], []].
        /// </summary>
        public static List<List<String>> SR_GetSearchRangeFromUi()
        {
            List<List<String>> listlistSearchRangeGroup = new List<List<string>>();
            // ChildNodes[0] is the SearchUi root, and its children are the groups.
            for (int i = 0; i < xdSearchLayoutDoc.ChildNodes[0].ChildNodes.Count; i++)
            {
                List<String> listSearchRangeOptionInSingleGroup = new List<string>();
                for (int j = 0; j < xdSearchLayoutDoc.ChildNodes[0].ChildNodes[i].ChildNodes.Count; j++)
                {
                    String strSelected = xdSearchLayoutDoc.ChildNodes[0].ChildNodes[i].ChildNodes[j].Attributes[SEARCHLAYOUT_ATTR_OPTION_SELECTED].Value;
                    if (strSelected == SEARCHLAYOUT_DATA_OPTION_SELECTED_YES)
                    {
                        String strOptionValueString = xdSearchLayoutDoc.ChildNodes[0].ChildNodes[i].ChildNodes[j].Attributes[SEARCHLAYOUT_ATTR_OPTION_VALUE].Value;
                        // A multi-id value such as "1034,1035,1036" becomes three entries; the
                        // split pieces are kept exactly as written, with no trimming.
                        String [] strOptionValuesArray = strOptionValueString.Split(',');
                        int k;
                        for (k = 0; k < strOptionValuesArray.Length; k++)
                        {
                            // Drops repeats within one group, so overlapping options add each id
                            // only once, and ids keep the order in which they were first seen.
                            if(!listSearchRangeOptionInSingleGroup.Contains(strOptionValuesArray[k]))
                            {
                                listSearchRangeOptionInSingleGroup.Add(strOptionValuesArray[k]);
                            }
                        }
                    }
                }
                // A group with nothing chosen still adds an empty list, which keeps the list index
                // equal to the group's position; SR_SearchInTheGivenRange skips empty lists.
                listlistSearchRangeGroup.Add(listSearchRangeOptionInSingleGroup);
            }
            return listlistSearchRangeGroup;            
        }
        #endregion

        public static bool f_fuzzy = false;

        /// <summary>
        /// Case-insensitive substring match on each font's name node, using ToLower on both sides.
        /// An empty keyword is contained in every string, so every font gets intPriority.
        /// </summary>
        public static int[] SR_SearchFontName(String strSearchKeyWord,int intPriority) {
            int[] intSearchResult = new int[AR_FontList.xdFontListDoc.ChildNodes[0].ChildNodes.Count];

            int i;
            for (i = 0; i < AR_FontList.xdFontListDoc.ChildNodes[0].ChildNodes.Count; i++)
            {
                String strFontName = AR_FontList.xdFontListDoc.ChildNodes[0].ChildNodes[i].SelectSingleNode(AR_FontList.FONTLIST_NODE_FONTNAME).InnerText;
                // A match stores intPriority and a miss stores -1, the same convention every
                // search method here uses for fonts.
                intSearchResult[i] = strFontName.ToLower().Contains(strSearchKeyWord.ToLower()) ? intPriority : -1;
            }

            return intSearchResult;
        }

        /// <summary>
        /// Same matching as SR_SearchFontName, but applied to each font's nickname node.
        /// </summary>
        public static int[] SR_SearchFontNickName(String strSearchKeyWord,int intPriority) {
            int[] intSearchResult = new int[AR_FontList.xdFontListDoc.ChildNodes[0].ChildNodes.Count];

            int i;
            for (i = 0; i < AR_FontList.xdFontListDoc.ChildNodes[0].ChildNodes.Count; i++)
            {
                String strFontNickName = AR_FontList.xdFontListDoc.ChildNodes[0].ChildNodes[i].SelectSingleNode(AR_FontList.FONTLIST_NODE_NICKNAME).InnerText;
                intSearchResult[i] = strFontNickName.ToLower().Contains(strSearchKeyWord.ToLower()) ? intPriority : -1;
            }

            return intSearchResult;
        }

        /// <summary>
        /// First collects the ids of the tags whose text contains the keyword, ignoring case. It then
        /// marks each font that owns any of those ids in its comma-separated tag list. No matching
        /// tag means every font gets -1.
        /// </summary>
        public static int[] SR_SearchTag(String strSearchKeyWord, int intPriority)
        {
            // Holds the id attribute of every tag whose inner text contains the keyword; the loop
            // below scans all tags.
            List<String> strTagIdReverseList = new List<String>();
            int j;
            for (j = 0; j < AR_FontList.xdTagListDoc.ChildNodes[0].ChildNodes.Count; j++) {
                if (AR_FontList.xdTagListDoc.ChildNodes[0].ChildNodes[j].InnerText.ToLower().Contains(strSearchKeyWord.ToLower())){
                    strTagIdReverseList.Add(AR_FontList.xdTagListDoc.ChildNodes[0].ChildNodes[j].Attributes[AR_FontList.TAGLIST_ATTR_TAGID].Value);
                }
            }

            int[] intSearchResult = new int[AR_FontList.xdFontListDoc.ChildNodes[0].ChildNodes.Count];
            int intResult;
            int i;
            for (i = 0; i < AR_FontList.xdFontListDoc.ChildNodes[0].ChildNodes.Count; i++)
            {
                String strTagIdList = AR_FontList.xdFontListDoc.ChildNodes[0].ChildNodes[i].SelectSingleNode(AR_FontList.FONTLIST_NODE_TAGID).InnerText;
                // The font's tag ids are split on commas and compared as exact strings, so an id
                // written with surrounding spaces would not equal the tag id.
                String[] strTagIdOwnedArray = strTagIdList.Split(',');
                bool f_tag = false;
                int j2,k;
                // Both loops stop at the first id shared between the matching tags and the font's
                // own tags, because one shared id is enough to mark the font.
                for (j2 = 0; j2 < strTagIdReverseList.Count; j2++) {
                    for (k = 0; k < strTagIdOwnedArray.Length; k++) {
                        if (strTagIdReverseList[j2].Equals(strTagIdOwnedArray[k])) {
                            f_tag = true;
                            break;
                        }
                    }
                    if (f_tag) {
                        break;
                    }
                }

                intSearchResult[i] = f_tag ? intPriority : -1;
            }

            return intSearchResult;
        }

        /// <summary>
        /// Marks fonts that belong to any group whose English, Traditional Chinese, Simplified
        /// Chinese or Japanese name contains the keyword, ignoring case. Group membership comes
        /// from AR_GroupList.listlistGroupFontMap: its row 0 lists font ids from column 2 onward,
        /// and each later row starts with a group id in column 0.
        /// </summary>
        public static int[] SR_SearchGroupName(String strSearchKeyWord, int intPriority)
        {
            // Builds a row shaped like the map's rows. The two leading "0" entries fill the
            // columns that do not hold fonts, and every font column starts as
            // GROUPFONTMAP_DATA_FALSE.
            List<String> strListFontGroupOwnedArray = new List<String>();
            strListFontGroupOwnedArray.Add("0");
            strListFontGroupOwnedArray.Add("0");
            int i;
            for (i = 2; i < AR_GroupList.listlistGroupFontMap[0].Count; i++)
            {
                strListFontGroupOwnedArray.Add(AR_GroupList.GROUPFONTMAP_DATA_FALSE);
            }
            List<String> strListGroupFlunkedList = new List<string>();
            for (i = 0; i < AR_GroupList.xdGroupListDoc.ChildNodes[0].ChildNodes.Count; i++)
            {
                String strGroupNameEng = AR_GroupList.xdGroupListDoc.ChildNodes[0].ChildNodes[i].Attributes[AR_GroupList.GROUPLIST_ATTR_GROUP_NAMEENG].Value;
                String strGroupNameCht = AR_GroupList.xdGroupListDoc.ChildNodes[0].ChildNodes[i].Attributes[AR_GroupList.GROUPLIST_ATTR_GROUP_NAMECHT].Value;
                String strGroupNameChs = AR_GroupList.xdGroupListDoc.ChildNodes[0].ChildNodes[i].Attributes[AR_GroupList.GROUPLIST_ATTR_GROUP_NAMECHS].Value;
                String strGroupNameJpn = AR_GroupList.xdGroupListDoc.ChildNodes[0].ChildNodes[i].Attributes[AR_GroupList.GROUPLIST_ATTR_GROUP_NAMEJPN].Value;
                // A keyword found in any one of the four names is enough; the id of every such
                // group is collected.
                if (strGroupNameEng.ToLower().Contains(strSearchKeyWord.ToLower()) ||
                    strGroupNameCht.ToLower().Contains(strSearchKeyWord.ToLower()) ||
                    strGroupNameChs.ToLower().Contains(strSearchKeyWord.ToLower()) ||
                    strGroupNameJpn.ToLower().Contains(strSearchKeyWord.ToLower()))
                {
                    String strGroupId = AR_GroupList.xdGroupListDoc.ChildNodes[0].ChildNodes[i].Attributes[AR_GroupList.GROUPLIST_ATTR_GROUP_GROUPID].Value;
                    strListGroupFlunkedList.Add(strGroupId);
                }
            }

            int j,k;
            for (j = 0; j < strListGroupFlunkedList.Count; j++)
            {
                // Starts at row 1 to skip the font-id header row. There is no break here, so every
                // row whose first entry equals the group id is merged in through MA_GroupOr.
                for (k = 1; k < AR_GroupList.listlistGroupFontMap.Count; k++)
                {
                    if (strListGroupFlunkedList[j].Equals(AR_GroupList.listlistGroupFontMap[k][0]))
                    {
                        strListFontGroupOwnedArray = Engine.AR_Math.MA_GroupOr(strListFontGroupOwnedArray, AR_GroupList.listlistGroupFontMap[k]);
                    }
                }
            }

            List<String> strListFontFlunkedList = new List<string>();
            // Columns whose entry is GROUPFONTMAP_DATA_TRUE are mapped back to font ids through
            // header row 0.
            for (i = 2; i < AR_GroupList.listlistGroupFontMap[0].Count; i++)
            {
                if (strListFontGroupOwnedArray[i] == AR_GroupList.GROUPFONTMAP_DATA_TRUE)
                {
                    strListFontFlunkedList.Add(AR_GroupList.listlistGroupFontMap[0][i]);
                }
            }

            // The result follows the font list rather than the map, so a font whose id is missing
            // from the map header gets -1.
            int[] intSearchResult = new int[AR_FontList.xdFontListDoc.ChildNodes[0].ChildNodes.Count];

            for (i = 0; i < AR_FontList.xdFontListDoc.ChildNodes[0].ChildNodes.Count; i++)
            {
                String strFontId = AR_FontList.xdFontListDoc.ChildNodes[0].ChildNodes[i].Attributes[AR_FontList.FONTLIST_ATTR_FONTID].Value;
                bool f_flunked = false;

                // Linear scan of the matched font ids; the font id attribute is compared to each
                // entry as an exact string.
                for (j = 0; j < strListFontFlunkedList.Count; j++)
                {
                    if (strFontId == strListFontFlunkedList[j])
                    {
                        f_flunked = true;
                        break;
                    }
                }

                intSearchResult[i] = f_flunked ? intPriority : -1;
            }

            return intSearchResult;
        }

        /// <summary>
        /// Asks the web API which fonts cover the given code points and marks those fonts.
        /// </summary>
        public static int[] SR_SearchCodePoint(String strSearchCodePoint, int intPriority) {
            int[] intSearchResult = new int[AR_FontList.xdFontListDoc.ChildNodes[0].ChildNodes.Count];
            int i;
            for (i = 0; i < AR_FontList.xdFontListDoc.ChildNodes[0].ChildNodes.Count; i++)
            {
                intSearchResult[i] = 0;
            }

            // A null or empty query gives every font intPriority, so this filter then narrows
            // nothing and skips the web call.
            if (String.IsNullOrEmpty(strSearchCodePoint)) {
                for (i = 0; i < AR_FontList.xdFontListDoc.ChildNodes[0].ChildNodes.Count; i++)
                {
                    intSearchResult[i] = intPriority;
                }
                return intSearchResult;
            }

            // The returned int is only a status code; the id list is read afterwards from
            // AR_Parameter.strWebApiResult_SR_SearchCodePoint, so this call must come before that
            // read.
            int intSearchCpResult = Lib.AR_WebApiConnector.WA_SearchCodePoint(strSearchCodePoint);

            String strSearchCp = AR_Parameter.strWebApiResult_SR_SearchCodePoint;
            // On a negative status the method returns a one-element array holding that status
            // instead of a per-font array.
            if (intSearchCpResult < 0)
            {
                //---- error ----
                intSearchResult = new int[1];
                intSearchResult[0] = intSearchCpResult;
                return intSearchResult;
            }
            // The response is split on commas, and each piece is compared with font ids as an
            // exact string.
            String[] strSearchCpUnicodeRangeArray = strSearchCp.Split(',');

            for (i = 0; i < AR_FontList.xdFontListDoc.ChildNodes[0].ChildNodes.Count; i++)
            {
                String strFontId = AR_FontList.xdFontListDoc.ChildNodes[0].ChildNodes[i].Attributes[AR_FontList.FONTLIST_ATTR_FONTID].Value;
                bool f_flunked = false;

                int j;
                for (j = 0; j < strSearchCpUnicodeRangeArray.Length; j++)
                {
                    if (strFontId == strSearchCpUnicodeRangeArray[j])
                    {
                        f_flunked = true;
                        break;
                    }
                }

                intSearchResult[i] = f_flunked ? intPriority : -1;
            }

            return intSearchResult;
        }

        /// <summary>
        /// Combines the per-group selections from SR_GetSearchRangeFromUi: within one group the
        /// chosen map rows are merged with MA_GroupOr, and each non-empty group's result is folded
        /// into the running row with MA_GroupAnd. Fonts whose column ends as GROUPFONTMAP_DATA_TRUE
        /// get intPriority.
        /// </summary>
        public static int[] SR_SearchInTheGivenRange(List<List<String>> strListListGivenGroupRange, int intPriority)
        {
            // Every font column starts as GROUPFONTMAP_DATA_TRUE, so with no non-empty group the
            // result marks every font listed in the map header.
            List<String> strListFontGroupOwnedArray = new List<String>();
            strListFontGroupOwnedArray.Add("0");
            strListFontGroupOwnedArray.Add("0");
            int i;
            for (i = 2; i < AR_GroupList.listlistGroupFontMap[0].Count; i++)
            {
                strListFontGroupOwnedArray.Add(AR_GroupList.GROUPFONTMAP_DATA_TRUE);
            }

            for (i = 0; i < strListListGivenGroupRange.Count; i++)
            {
                // Each group starts from an all-GROUPFONTMAP_DATA_FALSE row, and only the chosen
                // ids' rows are merged into it.
                List<String> strListFontGroupOwnedArrayInSingleArea = new List<String>();
                strListFontGroupOwnedArrayInSingleArea.Add("0");
                strListFontGroupOwnedArrayInSingleArea.Add("0");
                int j;
                for (j = 2; j < AR_GroupList.listlistGroupFontMap[0].Count; j++)
                {
                    strListFontGroupOwnedArrayInSingleArea.Add(AR_GroupList.GROUPFONTMAP_DATA_FALSE);
                }

                for (j = 0; j < strListListGivenGroupRange[i].Count; j++)
                {
                    String strListTarget = strListListGivenGroupRange[i][j];
                    int k;
                    for (k = 1; k < AR_GroupList.listlistGroupFontMap.Count; k++)
                    {
                        if (strListTarget == AR_GroupList.listlistGroupFontMap[k][0])
                        {
                            strListFontGroupOwnedArrayInSingleArea = Engine.AR_Math.MA_GroupOr(strListFontGroupOwnedArrayInSingleArea, AR_GroupList.listlistGroupFontMap[k]);
                            // Only the first row whose column 0 equals the target is used, unlike
                            // SR_SearchGroupName, which merges every matching row. A target with
                            // no row contributes nothing.
                            break;
                        }
                    }
                }

                // Empty groups are skipped. Example: for [["1009","1010"], [],
                // ["1031","1032","1033"], []], only the first and third groups' rows are folded in
                // through MA_GroupAnd, and the two empty groups leave the running row unchanged.
                if(strListListGivenGroupRange[i].Count>0)
                    strListFontGroupOwnedArray = Engine.AR_Math.MA_GroupAnd(strListFontGroupOwnedArray, strListFontGroupOwnedArrayInSingleArea);
            }



            // Starts at column 2, past the two placeholder columns, and turns each
            // GROUPFONTMAP_DATA_TRUE column into its font id from header row 0.
            List<String> strListFontFlunkedList = new List<string>();
            for (i = 2; i < AR_GroupList.listlistGroupFontMap[0].Count; i++)
            {
                if (strListFontGroupOwnedArray[i] == AR_GroupList.GROUPFONTMAP_DATA_TRUE)
                {
                    strListFontFlunkedList.Add(AR_GroupList.listlistGroupFontMap[0][i]);
                }
            }

            // The output is aligned to AR_FontList.xdFontListDoc, so it lines up index by index
            // with the other search methods' arrays.
            int[] intSearchResult = new int[AR_FontList.xdFontListDoc.ChildNodes[0].ChildNodes.Count];
            for (i = 0; i < AR_FontList.xdFontListDoc.ChildNodes[0].ChildNodes.Count; i++)
            {
                String strFontId = AR_FontList.xdFontListDoc.ChildNodes[0].ChildNodes[i].Attributes[AR_FontList.FONTLIST_ATTR_FONTID].Value;
                bool f_flunked = false;

                int j;
                for (j = 0; j < strListFontFlunkedList.Count; j++)
                {
                    if (strFontId == strListFontFlunkedList[j])
                    {
                        f_flunked = true;
                        break;
                    }
                }

                // A font not in the matched list, including one absent from the map, gets -1.
                intSearchResult[i] = f_flunked ? intPriority : -1;
            }

            return intSearchResult;
        }
    }
}
