/*
 * Holds two rendering routines of the main window: one sets every filtered font as selected or
 * cleared based on its loaded flag, and one recomputes all layout sizes for a DPI scale and places
 * the window frame. The selection routine first writes each font's new state into the shared
 * font-list XML document. It then repaints only the items whose filtered index falls inside the
 * current page's range, finding each control by a name prefix plus its slot on the page. It does
 * nothing but show a warning while the background-thread lock flag is set. The rescale routine
 * fills this form's layout fields from the AR_Parameter defaults, hands the same factor to each
 * page and message-box layout class, and then sizes and places the corner, border, header, side,
 * splitter and mask panels. The header label alignment in the selection routine reads
 * intProgress_AnchorRight, which the rescale routine sets.
 */
using FontManagerClient.App_Code.Engine;
using FontManagerClient.App_Code.Module;
using FontManagerClient.Properties;
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace FontManagerClient.App_Code.UI {
    public partial class Form_Main : Form, IMessageFilter {
        /// <summary>
        /// Sets each filtered font as selected exactly when its loaded flag differs from
        /// f_LoadingStatus. With true, fonts whose ISLOADED text does not parse as true become
        /// selected and loaded ones are cleared; with false, loaded fonts become selected and the
        /// rest are cleared. Fonts whose ISSELECTED text equals the disabled value are skipped and
        /// keep their state. The XML changes for every eligible font, but controls are repainted
        /// only for fonts on the displayed page, and the selected count in the header is recomputed
        /// at the end.
        /// </summary>
        private void UI_FontListItem_SelectAllFonts(bool f_LoadingStatus) {
            //只有字体还在加载中，加载字体的BgThread还忙碌时，点击会导致错误
            //因此需要判断
            if (!AR_Parameter.Lock_BgThreadRunning) {
                //声明与初始化
                int i, intFilteredDataIndexOffset;
                string strFontId, strPageIndex, strPanelName, strLabelName_FontName, strLabelName_FontDetail, strPictureName_FontFavorite, strPanelName_FontPreviewBox;
                Panel panelPagef, panelFavorite, panelDetailExpandButton, panelFontPreviewBox;
                Label labelFontName, labelFontDetail;
                // booleanSelectionOld starts false and is overwritten by TryParse for each
                // eligible font, so no value carries over between fonts.
                Boolean booleanSelectionOld = false, booleanSelection;

                //循环选择所有字体
                for (i = 0; i < AR_FontList.ltFilteredFontList.Count; i++) {
                    //不可以选中“失联的字体”
                    if (AR_FontList.xdFontListDoc.ChildNodes[0].ChildNodes[AR_FontList.ltFilteredFontList[i].intFontIndexInFL].SelectSingleNode(AR_FontList.FONTLIST_NODE_ISSELECTED).InnerText != AR_FontList.FONTLIST_DATA_ISSELECTED_DISABLED.ToString()) {
                        // Despite its name, booleanSelectionOld receives the ISLOADED flag here,
                        // not the earlier selection. bool.TryParse leaves it false when the text
                        // is not a boolean, so a missing or malformed loaded flag counts as not
                        // loaded.
                        bool.TryParse(AR_FontList.xdFontListDoc.ChildNodes[0].ChildNodes[AR_FontList.ltFilteredFontList[i].intFontIndexInFL].SelectSingleNode(AR_FontList.FONTLIST_NODE_ISLOADED).InnerText, out booleanSelectionOld);
                        // Selection is true exactly when the loaded flag differs from
                        // f_LoadingStatus. Example: f_LoadingStatus false and a loaded font give
                        // !true.Equals(false), which is !false, so the font is selected; an
                        // unloaded font gives !false.Equals(false), which is false, so it is
                        // cleared.
                        booleanSelection = !booleanSelectionOld.Equals(f_LoadingStatus);
                        strFontId = AR_FontList.ltFilteredFontList[i].strFontId;//此变量用于获取字体预览图

                        //改变该字体在XmlDoc中的值
                        AR_FontList.xdFontListDoc.ChildNodes[0].ChildNodes[AR_FontList.ltFilteredFontList[i].intFontIndexInFL].SelectSingleNode(AR_FontList.FONTLIST_NODE_ISSELECTED).InnerText = (booleanSelection == true) ? AR_FontList.FONTLIST_DATA_ISSELECTED_SELECTED.ToString() : AR_FontList.FONTLIST_DATA_ISSELECTED_EMPTY.ToString();

                        //只有搜索/筛选器滑动后，处于目前显示页的字体才需要改变其界面的值
                        //第i个字体，在i字体夹内nn字体组内xx字体，是否显示？
                        if (i >= AR_Pagination.intCurrentPageFontIndexMin && i <= AR_Pagination.intCurrentPageFontIndexMax) {
                            //变换i为pageif，以便于查找Name和创建变量
                            intFilteredDataIndexOffset = i - AR_Pagination.intCurrentPageFontIndexMin;
                            //加上变量结尾
                            strPageIndex = intFilteredDataIndexOffset.ToString();
                            // Inside this range the offset i minus the page's minimum index is the
                            // item's slot on the page, counted from 0. Example: minimum 40 and i
                            // 43 give slot 3, so the item panel is the one named by the item-panel
                            // prefix followed by "3". Controls.Find searches nested controls and
                            // [0] takes the first match, so the page must already hold a panel for
                            // every slot in the range.
                            panelPagef = (Panel)PageF_Content_Panel.Controls.Find(Form_Main_PageF_Layout.strName_PageF_Content_Item_Panel + strPageIndex, true)[0];
                            strPanelName = Form_Main_PageF_Layout.strName_PageF_Content_Item_Signal_Panel + strPageIndex;
                            strLabelName_FontName = Form_Main_PageF_Layout.strName_PageF_Content_Item_FontName_Label + strPageIndex;
                            strLabelName_FontDetail = Form_Main_PageF_Layout.strName_PageF_Content_Item_FontDetail_Label + strPageIndex;
                            // This name belongs to the detail expand button panel and is looked up
                            // into panelDetailExpandButton below.
                            strPictureName_FontFavorite = Form_Main_PageF_Layout.strName_PageF_Content_Item_DetailExpandButton_Panel + strPageIndex;
                            strPanelName_FontPreviewBox = Form_Main_PageF_Layout.strName_PageF_Content_Item_FontPreviewBox_PreviewPic_Panel + strPageIndex;
                            // Searching inside panelPagef rather than the whole content panel
                            // limits each match to this item's own child controls.
                            panelFavorite = (Panel)panelPagef.Controls.Find(strPanelName, true)[0];
                            labelFontName = (Label)panelPagef.Controls.Find(strLabelName_FontName, true)[0];
                            labelFontDetail = (Label)panelPagef.Controls.Find(strLabelName_FontDetail, true)[0];
                            panelDetailExpandButton = (Panel)panelPagef.Controls.Find(strPictureName_FontFavorite, true)[0];
                            panelFontPreviewBox = (Panel)panelPagef.Controls.Find(strPanelName_FontPreviewBox, true)[0];

                            //改变界面
                            panelPagef.BackColor = (booleanSelection == true) ? AR_Parameter.colorBlue : AR_Parameter.colorWhite;
                            // The signal icon colour follows the font's loading status, while the
                            // _1 or _0 variant follows the new selection. LOADED and UNLOAD_FAILED
                            // show blue, UNLOADED and LOAD_FAILED show light grey, and any other
                            // status falls to the default branch and shows green. The default
                            // label's place between the cases does not affect matching in C#.
                            switch (AR_FontList.ltFilteredFontList[i].enumLoadingStatus) {
                                case AR_FontList.LoadingStatus.LOADED:
                                case AR_FontList.LoadingStatus.UNLOAD_FAILED:
                                    if (booleanSelection == true) {
                                        panelFavorite.BackgroundImage = Resources.Signal_Blue_1;
                                    } else {
                                        panelFavorite.BackgroundImage = Resources.Signal_Blue_0;
                                    }
                                    break;
                                // Reached by every LoadingStatus value not named in the blue or
                                // light grey groups.
                                default:
                                    if (booleanSelection == true) {
                                        panelFavorite.BackgroundImage = Resources.Signal_Green_1;
                                    } else {
                                        panelFavorite.BackgroundImage = Resources.Signal_Green_0;
                                    }
                                    break;
                                case AR_FontList.LoadingStatus.UNLOADED:
                                case AR_FontList.LoadingStatus.LOAD_FAILED:
                                    if (booleanSelection == true) {
                                        panelFavorite.BackgroundImage = Resources.Signal_LightGrey_1;
                                    } else {
                                        panelFavorite.BackgroundImage = Resources.Signal_LightGrey_0;
                                    }
                                    break;
                            }

                            // Selected rows get white text on the blue row background set above;
                            // cleared rows go back to black text on white.
                            labelFontName.ForeColor = (booleanSelection == true) ? AR_Parameter.colorWhite : AR_Parameter.colorBlack;
                            labelFontDetail.ForeColor = (booleanSelection == true) ? AR_Parameter.colorWhite : AR_Parameter.colorBlack;
                            // The expand button keeps its current meaning: minus while the detail
                            // label is visible and plus while it is hidden. Only its selected or
                            // unselected image variant changes, so the row's expanded state is
                            // read here, never toggled.
                            if (labelFontDetail.Visible == true) {
                                if (booleanSelection == true) {
                                    panelDetailExpandButton.BackgroundImage = Resources.FontListDetail_Minus_1;
                                } else {
                                    panelDetailExpandButton.BackgroundImage = Resources.FontListDetail_Minus_0;
                                }
                            } else {
                                if (booleanSelection == true) {
                                    panelDetailExpandButton.BackgroundImage = Resources.FontListDetail_Plus_1;
                                } else {
                                    panelDetailExpandButton.BackgroundImage = Resources.FontListDetail_Plus_0;
                                }
                            }
                            // The preview PNG, named by the font id, comes from the
                            // opposite-colour folder for selected rows and from the normal folder
                            // otherwise. Any exception from opening or decoding the file lands in
                            // the catch and shows the unavailable image. The BackColor assignment
                            // after the load is then skipped, so the preview box keeps its
                            // previous background colour.
                            try {
                                if (booleanSelection == true) {
                                    panelFontPreviewBox.BackgroundImage = Image.FromStream(System.IO.File.OpenRead(AR_Path.strFontPreviewOppositePathN + "\\" + strFontId + ".png"));
                                } else {
                                    panelFontPreviewBox.BackgroundImage = Image.FromStream(System.IO.File.OpenRead(AR_Path.strFontPreviewPathN + "\\" + strFontId + ".png"));
                                }
                                // Runs only after the image loaded without an exception, matching
                                // the preview box to the row's blue or white background.
                                panelFontPreviewBox.BackColor = (booleanSelection == true) ? AR_Parameter.colorBlue : AR_Parameter.colorWhite;
                            } catch {
                                // Covers a missing file, a missing folder or an unreadable image
                                // alike, since the catch takes any exception.
                                panelFontPreviewBox.BackgroundImage = Resources.previewUnavailble;
                            }
                        }
                    }
                }

                //AW_CalculateSelectedFonts()，计算所有已被选中的字体的数量
                int intCalculateSelectedFonts = AR_AsyncWork.AW_CalculateSelectedFonts();
                // Counted after the whole loop, so the number includes every XML change, fonts
                // outside the current page too; the count is inserted into the strFliFontNum
                // resource string.
                PageF_Header_ProgressLabel.Text = AR_Parameter.PM_GetStringFromResource("strFliFontNum", intCalculateSelectedFonts.ToString());
                // Keeps the label right-aligned after its text changes: Left is the header width
                // minus the label's width minus the scaled right margin. Example: header 800,
                // label 120 and margin 20 give Left 660.
                PageF_Header_ProgressLabel.Left = PageF_Header_Panel.Width - PageF_Header_ProgressLabel.Width - intProgress_AnchorRight;
            } else {
                // Runs while the background-thread flag is set; neither the XML nor any control is
                // changed, and only an OK warning with an empty title is shown.
                UI1_ShowMessage(AR_MessageBox.MsgBoxMode.MODE_MESSAGE, AR_MessageBox.MsgBoxIcon.ICON_WARNING, AR_MessageBox.MsgBoxButtonSet.BUTTONSET_OK, string.Empty, AR_Parameter.PM_GetStringFromResource("strMsgGeneral_ErrWorkerRunning"), true);
            }
        }
        /// <summary>
        /// 根据DPI缩放值，重载所有布局尺寸参数
        /// </summary>
        /// <param name="floatDpiScale">浮点数，DPI缩放值</param>
        private void UI1_Rescale(float floatDpiScale) {
            //声明与初始化
            //主窗口Layout
            intForm_Width = (int)(AR_Parameter.intForm_Width_Default * floatDpiScale);
            // Each size is its default times the scale, cast to int, which drops the fraction
            // instead of rounding. Example: a default of 25 gives 31.25 and so 31 at scale 1.25,
            // and 37.5 and so 37 at scale 1.5. This and the lines around it follow the same rule.
            intForm_Height = (int)(AR_Parameter.intForm_Height_Default * floatDpiScale);
            intForm_WidthMin = (int)(AR_Parameter.intForm_WidthMin_Default * floatDpiScale);
            intForm_HeightMin = (int)(AR_Parameter.intForm_HeightMin_Default * floatDpiScale);
            intCornor_Width = (int)(AR_Parameter.intCornor_Width_Default * floatDpiScale);
            intCornor_Height = (int)(AR_Parameter.intCornor_Height_Default * floatDpiScale);
            // The corner radius is scaled like every other size, so at scale 1.5 a default radius
            // of 5 becomes 7, not 8.
            intCornor_Radius = (int)(AR_Parameter.intCornor_Radius_Default * floatDpiScale);
            intBorderWa_Width = (int)(AR_Parameter.intBorderWa_Width_Default * floatDpiScale);
            intBorderEa_Width = (int)(AR_Parameter.intBorderEa_Width_Default * floatDpiScale);
            intBorderNa_Height = (int)(AR_Parameter.intBorderNa_Height_Default * floatDpiScale);
            intBorderSa_Height = (int)(AR_Parameter.intBorderSa_Height_Default * floatDpiScale);
            intBorderSb_Height = (int)(AR_Parameter.intBorderSb_Height_Default * floatDpiScale);
            intHeader_Height = (int)(AR_Parameter.intHeader_Height_Default * floatDpiScale);
            intProgressBar_Height = (int)(AR_Parameter.intProgressBar_Height_Default * floatDpiScale);
            // UI_FontListItem_SelectAllFonts reads this value to right-align the header count
            // label, so that label's position depends on this rescale having run.
            intProgress_AnchorRight = (int)(AR_Parameter.intProgress_AnchorRight_Default * floatDpiScale);
            // The side width and its minimum and maximum share one factor, and truncation keeps
            // their order: for any positive scale, a default that is not larger than another stays
            // not larger after scaling.
            intSide_Width = (int)(AR_Parameter.intSide_Width_Default * floatDpiScale);
            intSide_WidthMin = (int)(AR_Parameter.intSide_WidthMin_Default * floatDpiScale);
            intSide_WidthMax = (int)(AR_Parameter.intSide_WidthMax_Default * floatDpiScale);
            intSplitter_Width = (int)(AR_Parameter.intSplitter_Width_Default * floatDpiScale);
            intSide_Content_Panel_Top = (int)(AR_Parameter.intSide_Content_Panel_Top_Default * floatDpiScale);
            intSide_Content_Panel_Left = (int)(AR_Parameter.intSide_Content_Panel_Left_Default * floatDpiScale);
            intSide_Content1_Item_Panel_Height = (int)(AR_Parameter.intSide_Content1_Item_Panel_Height_Default * floatDpiScale);
            intSide_Content1_Item_Panel_RelativeTop = (int)(AR_Parameter.intSide_Content1_Item_Panel_RelativeTop_Default * floatDpiScale);
            intSide_Content1_Item_NameLabal_Left = (int)(AR_Parameter.intSide_Content1_Item_NameLabal_Left_Default * floatDpiScale);
            intSide_Content1_Item_NameLabal_Height = (int)(AR_Parameter.intSide_Content1_Item_NameLabal_Height_Default * floatDpiScale);
            intSide_Content1_Item_NameLabal_LevelSpacing = (int)(AR_Parameter.intSide_Content1_Item_NameLabal_LevelSpacing_Default * floatDpiScale);
            intSide_SelectedIconPanel_Width = (int)(AR_Parameter.intSide_SelectedIconPanel_Width_Default * floatDpiScale);
            intSide_SelectedIconPanel_Height = (int)(AR_Parameter.intSide_SelectedIconPanel_Height_Default * floatDpiScale);
            intSide_SelectedIconPanel_Left = (int)(AR_Parameter.intSide_SelectedIconPanel_Left_Default * floatDpiScale);
            intSide_Content1_ControlItem_DropDownIconPanel_Width = (int)(AR_Parameter.intSide_Content1_ControlItem_DropDownIconPanel_Width_Default * floatDpiScale);
            intSide_Content1_ControlItem_DropDownIconPanel_Height = (int)(AR_Parameter.intSide_Content1_ControlItem_DropDownIconPanel_Height_Default * floatDpiScale);
            intSide_Content1_ControlItem_DropDownIconPanel_AnchorRight = (int)(AR_Parameter.intSide_Content1_ControlItem_DropDownIconPanel_AnchorRight_Default * floatDpiScale);
            intSide_Content1_ControlItem_AddGroupButtonPanel_Width = (int)(AR_Parameter.intSide_Content1_ControlItem_AddGroupButtonPanel_Width_Default * floatDpiScale);
            intSide_Content1_ControlItem_AddGroupButtonPanel_Height = (int)(AR_Parameter.intSide_Content1_ControlItem_AddGroupButtonPanel_Height_Default * floatDpiScale);
            intSide_Content1_ControlItem_AddGroupButtonPanel_RelativeRight = (int)(AR_Parameter.intSide_Content1_ControlItem_AddGroupButtonPanel_RelativeRight_Default * floatDpiScale);
            intSide_Content2_ClassifyBox_Item_AnchorRight = (int)(AR_Parameter.intSide_Content2_ClassifyBox_Item_AnchorRight_Default * floatDpiScale);
            intSide_Content2_ClassifyBox_EditingItem_OkButton_Width = (int)(AR_Parameter.intSide_Content2_ClassifyBox_EditingItem_OkButton_Width_Default * floatDpiScale);
            // Content-area sizes end here; the fields that follow belong to the message boxes.
            intSide_Content2_ClassifyBox_ScrollBarWidth = (int)(AR_Parameter.intSide_Content2_ClassifyBox_ScrollBarWidth_Default * floatDpiScale);
            //消息窗口Layout
            intMsgBoxLi_Width = (int)(AR_Parameter.intMsgBoxLi_Width_Default * floatDpiScale);
            // The message-box sizes are grouped by box prefix (Li, Ms, Mb, Ne, Ud, Rn), each with
            // its own padding, icon, content box, title and button offsets, and all use the same
            // truncating rule.
            intMsgBoxLi_Height = (int)(AR_Parameter.intMsgBoxLi_Height_Default * floatDpiScale);
            intMsgBoxLi_TitleLeft = (int)(AR_Parameter.intMsgBoxLi_TitleLeft_Default * floatDpiScale);
            intMsgBoxLi_TitleTop = (int)(AR_Parameter.intMsgBoxLi_TitleTop_Default * floatDpiScale);
            intMsgBoxLi_ContentBoxHeight = (int)(AR_Parameter.intMsgBoxLi_ContentBoxHeight_Default * floatDpiScale);
            intMsgBoxLi_ContentBoxLeft = (int)(AR_Parameter.intMsgBoxLi_ContentBoxLeft_Default * floatDpiScale);
            intMsgBoxLi_ContentBoxTop = (int)(AR_Parameter.intMsgBoxLi_ContentBoxTop_Default * floatDpiScale);
            intMsgBoxLi_MemberEmNameLeft = (int)(AR_Parameter.intMsgBoxLi_MemberEmNameLeft_Default * floatDpiScale);
            intMsgBoxLi_MemberEmNameTop = (int)(AR_Parameter.intMsgBoxLi_MemberEmNameTop_Default * floatDpiScale);
            intMsgBoxLi_MemberEmValueLeft = (int)(AR_Parameter.intMsgBoxLi_MemberEmValueLeft_Default * floatDpiScale);
            intMsgBoxLi_MemberEmValueTop = (int)(AR_Parameter.intMsgBoxLi_MemberEmValueTop_Default * floatDpiScale);
            intMsgBoxLi_MemberPwNameLeft = (int)(AR_Parameter.intMsgBoxLi_MemberPwNameLeft_Default * floatDpiScale);
            intMsgBoxLi_MemberPwNameTop = (int)(AR_Parameter.intMsgBoxLi_MemberPwNameTop_Default * floatDpiScale);
            intMsgBoxLi_MemberPwValueLeft = (int)(AR_Parameter.intMsgBoxLi_MemberPwValueLeft_Default * floatDpiScale);
            intMsgBoxLi_MemberPwValueTop = (int)(AR_Parameter.intMsgBoxLi_MemberPwValueTop_Default * floatDpiScale);
            intMsgBoxLi_ForgetPwLinkLeft = (int)(AR_Parameter.intMsgBoxLi_ForgetPwLinkLeft_Default * floatDpiScale);
            intMsgBoxLi_ForgetPwLinkTop = (int)(AR_Parameter.intMsgBoxLi_ForgetPwLinkTop_Default * floatDpiScale);
            intMsgBoxLi_UseSystemProxyRelativeLeft = (int)(AR_Parameter.intMsgBoxLi_UseSystemProxyRelativeLeft_Default * floatDpiScale);
            intMsgBoxLi_UseSystemProxyTop = (int)(AR_Parameter.intMsgBoxLi_UseSystemProxyTop_Default * floatDpiScale);
            intMsgBoxLi_OkButtonHeight = (int)(AR_Parameter.intMsgBoxLi_OkButtonHeight_Default * floatDpiScale);
            intMsgBoxLi_OkButtonLeft = (int)(AR_Parameter.intMsgBoxLi_OkButtonLeft_Default * floatDpiScale);
            intMsgBoxLi_OkButtonBottom = (int)(AR_Parameter.intMsgBoxLi_OkButtonBottom_Default * floatDpiScale);
            intMsgBoxMs_Width = (int)(AR_Parameter.intMsgBoxMs_Width_Default * floatDpiScale);
            intMsgBoxMs_Height = (int)(AR_Parameter.intMsgBoxMs_Height_Default * floatDpiScale);
            intMsgBoxMs_IconWidth = (int)(AR_Parameter.intMsgBoxMs_IconWidth_Default * floatDpiScale);
            intMsgBoxMs_IconHeight = (int)(AR_Parameter.intMsgBoxMs_IconHeight_Default * floatDpiScale);
            intMsgBoxMs_IconLeft = (int)(AR_Parameter.intMsgBoxMs_IconLeft_Default * floatDpiScale);
            intMsgBoxMs_IconTop = (int)(AR_Parameter.intMsgBoxMs_IconTop_Default * floatDpiScale);
            intMsgBoxMs_ContentBoxHeight = (int)(AR_Parameter.intMsgBoxMs_ContentBoxHeight_Default * floatDpiScale);
            intMsgBoxMs_ContentBoxLeft = (int)(AR_Parameter.intMsgBoxMs_ContentBoxLeft_Default * floatDpiScale);
            intMsgBoxMs_ContentBoxRight = (int)(AR_Parameter.intMsgBoxMs_ContentBoxRight_Default * floatDpiScale);
            intMsgBoxMs_ContentBoxTop = (int)(AR_Parameter.intMsgBoxMs_ContentBoxTop_Default * floatDpiScale);
            intMsgBoxMs_OkButtonWidth = (int)(AR_Parameter.intMsgBoxMs_OkButtonWidth_Default * floatDpiScale);
            intMsgBoxMs_OkButtonHeight = (int)(AR_Parameter.intMsgBoxMs_OkButtonHeight_Default * floatDpiScale);
            intMsgBoxMs_OkButtonRight = (int)(AR_Parameter.intMsgBoxMs_OkButtonRight_Default * floatDpiScale);
            intMsgBoxMs_OkButtonBottom = (int)(AR_Parameter.intMsgBoxMs_OkButtonBottom_Default * floatDpiScale);
            intMsgBoxMs_CancelButtonWidth = (int)(AR_Parameter.intMsgBoxMs_CancelButtonWidth_Default * floatDpiScale);
            intMsgBoxMs_CancelButtonHeight = (int)(AR_Parameter.intMsgBoxMs_CancelButtonHeight_Default * floatDpiScale);
            intMsgBoxMs_CancelButtonRelativeRight = (int)(AR_Parameter.intMsgBoxMs_CancelButtonRelativeRight_Default * floatDpiScale);
            intMsgBoxMs_CancelButtonBottom = (int)(AR_Parameter.intMsgBoxMs_CancelButtonBottom_Default * floatDpiScale);
            // Mb and the later groups use one padding value each, scaled once and shared by that
            // box's layout.
            intMsgBoxMb_Padding = (int)(AR_Parameter.intMsgBoxMb_Padding_Default * floatDpiScale);
            intMsgBoxMb_IconWidth = (int)(AR_Parameter.intMsgBoxMb_IconWidth_Default * floatDpiScale);
            intMsgBoxMb_IconHeight = (int)(AR_Parameter.intMsgBoxMb_IconHeight_Default * floatDpiScale);
            intMsgBoxMb_IconLeft = (int)(AR_Parameter.intMsgBoxMb_IconLeft_Default * floatDpiScale);
            intMsgBoxMb_IconTop = (int)(AR_Parameter.intMsgBoxMb_IconTop_Default * floatDpiScale);
            intMsgBoxMb_ContentBoxLeft = (int)(AR_Parameter.intMsgBoxMb_ContentBoxLeft_Default * floatDpiScale);
            intMsgBoxMb_ContentBoxRight = (int)(AR_Parameter.intMsgBoxMb_ContentBoxRight_Default * floatDpiScale);
            intMsgBoxMb_ContentBoxTop = (int)(AR_Parameter.intMsgBoxMb_ContentBoxTop_Default * floatDpiScale);
            intMsgBoxMb_ContentBoxBottom = (int)(AR_Parameter.intMsgBoxMb_ContentBoxBottom_Default * floatDpiScale);
            intMsgBoxMb_OkButtonWidth = (int)(AR_Parameter.intMsgBoxMb_OkButtonWidth_Default * floatDpiScale);
            intMsgBoxMb_OkButtonHeight = (int)(AR_Parameter.intMsgBoxMb_OkButtonHeight_Default * floatDpiScale);
            intMsgBoxMb_OkButtonRight = (int)(AR_Parameter.intMsgBoxMb_OkButtonRight_Default * floatDpiScale);
            intMsgBoxMb_OkButtonBottom = (int)(AR_Parameter.intMsgBoxMb_OkButtonBottom_Default * floatDpiScale);
            intMsgBoxMb_CancelButtonWidth = (int)(AR_Parameter.intMsgBoxMb_CancelButtonWidth_Default * floatDpiScale);
            intMsgBoxMb_CancelButtonHeight = (int)(AR_Parameter.intMsgBoxMb_CancelButtonHeight_Default * floatDpiScale);
            intMsgBoxMb_CancelButtonRelativeRight = (int)(AR_Parameter.intMsgBoxMb_CancelButtonRelativeRight_Default * floatDpiScale);
            intMsgBoxMb_CancelButtonBottom = (int)(AR_Parameter.intMsgBoxMb_CancelButtonBottom_Default * floatDpiScale);
            intMsgBoxNe_Padding = (int)(AR_Parameter.intMsgBoxNe_Padding_Default * floatDpiScale);
            intMsgBoxNe_TitleLeft = (int)(AR_Parameter.intMsgBoxNe_TitleLeft_Default * floatDpiScale);
            intMsgBoxNe_TitleTop = (int)(AR_Parameter.intMsgBoxNe_TitleTop_Default * floatDpiScale);
            intMsgBoxNe_ContentBoxLeft = (int)(AR_Parameter.intMsgBoxNe_ContentBoxLeft_Default * floatDpiScale);
            intMsgBoxNe_ContentBoxRight = (int)(AR_Parameter.intMsgBoxNe_ContentBoxRight_Default * floatDpiScale);
            intMsgBoxNe_ContentBoxTop = (int)(AR_Parameter.intMsgBoxNe_ContentBoxTop_Default * floatDpiScale);
            intMsgBoxNe_ContentBoxBottom = (int)(AR_Parameter.intMsgBoxNe_ContentBoxBottom_Default * floatDpiScale);
            intMsgBoxNe_OkButtonWidth = (int)(AR_Parameter.intMsgBoxNe_OkButtonWidth_Default * floatDpiScale);
            intMsgBoxNe_OkButtonHeight = (int)(AR_Parameter.intMsgBoxNe_OkButtonHeight_Default * floatDpiScale);
            intMsgBoxNe_OkButtonRight = (int)(AR_Parameter.intMsgBoxNe_OkButtonRight_Default * floatDpiScale);
            intMsgBoxNe_OkButtonBottom = (int)(AR_Parameter.intMsgBoxNe_OkButtonBottom_Default * floatDpiScale);
            intMsgBoxUd_Padding = (int)(AR_Parameter.intMsgBoxUd_Padding_Default * floatDpiScale);
            intMsgBoxUd_TitleLeft = (int)(AR_Parameter.intMsgBoxUd_TitleLeft_Default * floatDpiScale);
            intMsgBoxUd_TitleTop = (int)(AR_Parameter.intMsgBoxUd_TitleTop_Default * floatDpiScale);
            intMsgBoxUd_ContentBoxLeft = (int)(AR_Parameter.intMsgBoxUd_ContentBoxLeft_Default * floatDpiScale);
            intMsgBoxUd_ContentBoxRight = (int)(AR_Parameter.intMsgBoxUd_ContentBoxRight_Default * floatDpiScale);
            intMsgBoxUd_ContentBoxTop = (int)(AR_Parameter.intMsgBoxUd_ContentBoxTop_Default * floatDpiScale);
            intMsgBoxUd_ContentBoxBottom = (int)(AR_Parameter.intMsgBoxUd_ContentBoxBottom_Default * floatDpiScale);
            intMsgBoxUd_ContentBoxScorllWidth = (int)(AR_Parameter.intMsgBoxUd_ContentBoxScorllWidth_Default * floatDpiScale);
            intMsgBoxUd_OkButtonWidth = (int)(AR_Parameter.intMsgBoxUd_OkButtonWidth_Default * floatDpiScale);
            intMsgBoxUd_OkButtonHeight = (int)(AR_Parameter.intMsgBoxUd_OkButtonHeight_Default * floatDpiScale);
            intMsgBoxUd_OkButtonRight = (int)(AR_Parameter.intMsgBoxUd_OkButtonRight_Default * floatDpiScale);
            intMsgBoxUd_OkButtonBottom = (int)(AR_Parameter.intMsgBoxUd_OkButtonBottom_Default * floatDpiScale);
            intMsgBoxUd_CancelButtonWidth = (int)(AR_Parameter.intMsgBoxUd_CancelButtonWidth_Default * floatDpiScale);
            intMsgBoxUd_CancelButtonHeight = (int)(AR_Parameter.intMsgBoxUd_CancelButtonHeight_Default * floatDpiScale);
            intMsgBoxUd_CancelButtonRelativeRight = (int)(AR_Parameter.intMsgBoxUd_CancelButtonRelativeRight_Default * floatDpiScale);
            intMsgBoxUd_CancelButtonBottom = (int)(AR_Parameter.intMsgBoxUd_CancelButtonBottom_Default * floatDpiScale);
            // The Rn group sets only size, icon and title values; it has no button offsets here.
            intMsgBoxRn_Width = (int)(AR_Parameter.intMsgBoxRn_Width_Default * floatDpiScale);
            intMsgBoxRn_Height = (int)(AR_Parameter.intMsgBoxRn_Height_Default * floatDpiScale);
            intMsgBoxRn_IconWidth = (int)(AR_Parameter.intMsgBoxRn_IconWidth_Default * floatDpiScale);
            intMsgBoxRn_IconHeight = (int)(AR_Parameter.intMsgBoxRn_IconHeight_Default * floatDpiScale);
            intMsgBoxRn_IconTop = (int)(AR_Parameter.intMsgBoxRn_IconTop_Default * floatDpiScale);
            intMsgBoxRn_TitleHeight = (int)(AR_Parameter.intMsgBoxRn_TitleHeight_Default * floatDpiScale);
            intMsgBoxRn_TitleLeft = (int)(AR_Parameter.intMsgBoxRn_TitleLeft_Default * floatDpiScale);
            intMsgBoxRn_TitleTop = (int)(AR_Parameter.intMsgBoxRn_TitleTop_Default * floatDpiScale);

            //将用pt表示的C#界面元素尺寸，转换为用默认的字体DPI-96表示的尺寸
            //消息框
            Form_Main_MsgBoxPC_Layout.UI_Rescale(floatDpiScale);
            Form_Main_MsgBoxST_Layout.UI_Rescale(floatDpiScale);
            //页面
            Form_Main_PageA_Layout.UI_Rescale(floatDpiScale);
            // The page layout classes keep their own size fields and receive the same factor, so a
            // new page layout class needs its own UI_Rescale call here to follow the DPI.
            Form_Main_PageF_Layout.UI_Rescale(floatDpiScale);
            Form_Main_PageN_Layout.UI_Rescale(floatDpiScale);
            Form_Main_PageND_Layout.UI_Rescale(floatDpiScale);
            Form_Main_PageO_Layout.UI_Rescale(floatDpiScale);
            Form_Main_PageOD_Layout.UI_Rescale(floatDpiScale);
            Form_Main_PageS_Layout.UI_Rescale(floatDpiScale);

            //主窗口尺寸更改
            this.Size = new Size(intForm_Width, intForm_Height);
            // Size is assigned before any panel is placed because the positions below read
            // this.Width and this.Height, the size the form reports after this assignment, rather
            // than intForm_Width and intForm_Height.
            this.MinimumSize = new Size(intForm_WidthMin, intForm_HeightMin);
            Frame_CornorNWPanel.Size = new Size(intCornor_Width, intCornor_Height);
            Frame_CornorNWPanel.Location = new Point(0, 0);
            Frame_CornorNEPanel.Size = new Size(intCornor_Width, intCornor_Height);
            // Right-hand corners sit at the form width minus the corner width. Example: width 1000
            // and corner 12 put the NE corner at x 988.
            Frame_CornorNEPanel.Location = new Point(this.Width - intCornor_Width, 0);
            Frame_CornorSWPanel.Size = new Size(intCornor_Width, intCornor_Height);
            // Lower corners sit one corner height above the bottom edge, at the form height minus
            // the corner height.
            Frame_CornorSWPanel.Location = new Point(0, this.Height - intCornor_Height);
            Frame_CornorSEPanel.Size = new Size(intCornor_Width, intCornor_Height);
            Frame_CornorSEPanel.Location = new Point(this.Width - intCornor_Width, this.Height - intCornor_Height);
            // The top border fills the gap between the two upper corners: the width minus two
            // corner widths, starting one corner width from the left. Example: 1000 - 12 - 12
            // gives 976 wide at x 12.
            Frame_BorderNaPanel.Size = new Size(this.Width - intCornor_Width - intCornor_Width, intBorderNa_Height);
            Frame_BorderNaPanel.Location = new Point(intCornor_Width, 0);
            Frame_BorderSaPanel.Size = new Size(this.Width - intCornor_Width - intCornor_Width, intBorderSa_Height);
            // The Sa strip hugs the bottom edge by its own height, while the Sb strip starts one
            // corner height above the bottom, at the left corner's width.
            Frame_BorderSaPanel.Location = new Point(intCornor_Width, this.Height - intBorderSa_Height);
            Frame_BorderSbPanel.Size = new Size(this.Width - intCornor_Width - intCornor_Width, intBorderSb_Height);
            Frame_BorderSbPanel.Location = new Point(Frame_CornorSWPanel.Width, this.Height - intCornor_Height);
            // The west border is split at the header's bottom edge. Part 1 runs from below the NW
            // corner down to there, with height Na plus header minus corner. Part 2 runs from
            // there to one corner height above the bottom, where the SW corner sits. Example: Na
            // 4, header 40, corner 12 and height 600 give part 1 height 32 at y 12 and part 2
            // height 544 at y 44, ending at 588.
            Frame_BorderWa1Panel.Size = new Size(intBorderWa_Width, intBorderNa_Height + intHeader_Height - intCornor_Height);
            Frame_BorderWa1Panel.Location = new Point(0, intCornor_Height);
            Frame_BorderWa2Panel.Size = new Size(intBorderWa_Width, this.Height - intBorderNa_Height - intHeader_Height - intCornor_Height);
            // Frame_BorderNaPanel.Height was just set to intBorderNa_Height, so this y equals the
            // one used for the east border below.
            Frame_BorderWa2Panel.Location = new Point(0, Frame_BorderNaPanel.Height + intHeader_Height);
            // The east border mirrors the west one in two parts, at x equal to the form width
            // minus the east border width.
            Frame_BorderEa1Panel.Size = new Size(intBorderEa_Width, intBorderNa_Height + intHeader_Height - intCornor_Height);
            Frame_BorderEa1Panel.Location = new Point(this.Width - intBorderEa_Width, intCornor_Height);
            Frame_BorderEa2Panel.Size = new Size(intBorderEa_Width, this.Height - intBorderNa_Height - intHeader_Height - intCornor_Height);
            Frame_BorderEa2Panel.Location = new Point(this.Width - intBorderEa_Width, intBorderNa_Height + intHeader_Height);
            // Header width is built from intForm_Width rather than this.Width, so it spans the gap
            // between the side borders only when the form took the requested width.
            Header_Panel.Size = new Size(intForm_Width - intBorderWa_Width - intBorderEa_Width, intHeader_Height);
            Header_Panel.Location = new Point(intBorderWa_Width, intBorderNa_Height);
            // The progress bar spans the full form width, side borders included, and sits at the
            // header's bottom edge, the same y as the side panel, splitter and mask.
            MainForm_ProgressBar.Size = new Size(this.Width, intProgressBar_Height);
            MainForm_ProgressBar.Location = new Point(0, intBorderNa_Height + intHeader_Height);
            // The side panel takes the height left after the top border, the header and both
            // bottom strips. Example: height 600, Na 4, header 40, Sa 4 and Sb 2 leave 550.
            Side_Panel.Size = new Size(intSide_Width, this.Height - intBorderNa_Height - intHeader_Height - intBorderSa_Height - intBorderSb_Height);
            Side_Panel.Location = new Point(intBorderEa_Width, intBorderNa_Height + intHeader_Height);
            Frame_SplitterPanel.Size = new Size(intSplitter_Width, this.Height - intBorderNa_Height - intHeader_Height - intBorderSa_Height - intBorderSb_Height);
            // The splitter starts just after the west border and the side panel, so any change to
            // intSide_Width moves it.
            Frame_SplitterPanel.Location = new Point(intBorderWa_Width + intSide_Width, intBorderNa_Height + intHeader_Height);
            // The mask covers the area between the side borders from the header's bottom edge
            // down; its height subtracts the Sa strip but not the Sb strip.
            MsgBox_MaskPanel.Size = new Size(this.Width - intBorderWa_Width - intBorderEa_Width, this.Height - intBorderNa_Height - intHeader_Height - intBorderSa_Height);
            MsgBox_MaskPanel.Location = new Point(intBorderWa_Width, intBorderNa_Height + intHeader_Height);
        }
    }
}
