/*
 * Holds the application's process-wide static state: fixed layout sizes, colors, control names and
 * file names, run-time flags and shared fonts, plus the string slots that other classes fill with
 * web API results. It also provides the localized string lookup, the UI font setup and the startup
 * sequence. Localized strings come from either of two resource managers, with escaped "\n" and
 * "\t" turned into real characters before string.Format fills in the arguments; any failure yields
 * an empty string and a log entry. PM_RegisterUiFont must run before PM_InitUiFont, because the
 * latter picks a family from the collection the former fills. PM_SetUiLanguageBySystem sets the UI
 * culture of the calling thread, and lookups on that thread follow it. PM_Init runs path setup,
 * the duplicate-instance check, logger start, version read and device query in that order,
 * returning at the first negative result.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Text;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using FontManagerClient.App_Code.UI;
using FontManagerClient.App_Code.Engine;
using FontManagerClient.App_Code.Module;
using FontManagerClient.App_Code.Lib;

namespace FontManagerClient
{
    /// <summary>
    /// Static members only, so every value here is shared by the whole process. Mutable fields are
    /// assigned from other classes as well as from the methods below.
    /// </summary>
    class AR_Parameter
    {
        /* 常數參數 */
        public static readonly DateTime dtDefault = new DateTime(2014, 1, 1, 0, 0, 0);
        public static readonly DateTime dtInf = new DateTime(2014, 1, 2, 0, 0, 0);

        /// <summary>
        /// Of these four codes, only the first three appear in strArrSupportLanguage or are chosen
        /// by PM_SetUiLanguageBySystem. LANGUAGE_JP is not used by either of them in this class.
        /// </summary>
        public static readonly string LANGUAGE_EN = "en";
        public static readonly string LANGUAGE_ZHTW = "zh-TW";
        public static readonly string LANGUAGE_ZHCN = "zh-CN";
        public static readonly string LANGUAGE_JP = "jp";

        public static readonly int intCustomGroupId = 6000;

        public static readonly string strWoff2FilePrefix = "w_";

        /* Send To Center */
        public static string strWebApiResult_ActivateItems = String.Empty;
        /// <summary>
        /// Each of these result strings starts as String.Empty and is never assigned inside this
        /// class. A reader should treat an empty value as nothing stored yet.
        /// </summary>
        public static string strWebApiResult_DeleteTmpFontFile = String.Empty;
        public static string strWebApiResult_CU_AppVer = String.Empty;
        public static string strWebApiResult_CU_OrderListVer = String.Empty;
        public static string strWebApiResult_CU_FontListVer = String.Empty;
        public static string strWebApiResult_CU_GroupListVer = String.Empty;
        public static string strWebApiResult_CU_NewsListVer = String.Empty;
        public static string strWebApiResult_CU_SearchLayoutVer = String.Empty;
        public static string strWebApiResult_CU_ReleaseNote = String.Empty;
        public static string strWebApiResult_GetFont = String.Empty;
        public static string strWebApiResult_NewInstallation = String.Empty;
        public static string strWebApiResult_FL_FontList = String.Empty;
        public static string strWebApiResult_FL_TagList = String.Empty;
        public static string strWebApiResult_GD_GroupDetail = String.Empty;

        public static string strWebApiResult_OL_OrderList = String.Empty;
        public static string strWebApiResult_GL_GroupList = String.Empty;
        public static string strWebApiResult_NL_NewsList = String.Empty;
        public static string strWebApiResult_SR_SearchCodePoint = String.Empty;

        /* UI Element */
        public static readonly string strName_Side_SelectedIconPanel           = "D_Side_SelectedIconPanel";
        
        /// <summary>
        /// Each value is the field name with its "strName_" part replaced by "D_". Keeping that
        /// pattern for new entries keeps the values as unique as the field names.
        /// </summary>
        public static readonly string strName_Side_Content1_Item_Panel         = "D_Side_Content1_Item_Panel";
        public static readonly string strName_Side_Content1_Item_NameLabel     = "D_Side_Content1_Item_NameLabel";

        public static readonly string strName_Side_Content1_ControlItem_Panel             = "D_Side_Content1_ControlItem_Panel";
        public static readonly string strName_Side_Content1_ControlItem_NameLabel         = "D_Side_Content1_ControlItem_NameLabel";
        public static readonly string strName_Side_Content1_ControlItem_DropDownIconPanel = "D_Side_Content1_ControlItem_DropDownIconPanel";
        public static readonly string strName_Side_Content1_ControlItem_AddGroupButtonPanel = "D_Side_Content1_ControlItem_AddGroupButtonPanel";

        public static readonly string strName_Side_Content2_ClassifyBox_Panel            = "D_Side_Content2_ClassifyBox_Panel";
        public static readonly string strName_Side_Content2_ClassifyBox_Item_Panel       = "D_Side_Content2_ClassifyBox_Item_Panel";
        public static readonly string strName_Side_Content2_ClassifyBox_Item_NameLabel   = "D_Side_Content2_ClassifyBox_Item_NameLabel";
        public static readonly string strName_Side_Content2_ClassifyBox_EditingItem_Panel = "D_Side_Content2_ClassifyBox_EditingItem_Panel";
        public static readonly string strName_Side_Content2_ClassifyBox_EditingItem_GroupNameTextBox = "D_Side_Content2_ClassifyBox_EditingItem_GroupNameTextBox";
        public static readonly string strName_Side_Content2_ClassifyBox_EditingItem_OkButton          = "D_Side_Content2_ClassifyBox_EditingItem_OkButton";

        public static readonly string strName_Side_ContentD_Item_Panel     = "D_Side_ContentD_Item_Panel";
        public static readonly string strName_Side_ContentD_Item_NameLabel = "D_Side_ContentD_Item_NameLabel";

        /// <summary>
        /// The three-argument FromArgb gives fully opaque colors. colorTextBox and colorWhite hold
        /// the same value, and colorTextBoxEditing (239) is a grey between colorBG (246) and
        /// colorLightGrey (204).
        /// </summary>
        public static readonly Color colorBlue = Color.FromArgb(26, 98, 174);
        public static readonly Color colorLightBlue = Color.FromArgb(51, 204, 255);
        public static readonly Color colorBlack = Color.FromArgb(0, 0, 0);
        public static readonly Color colorDarkGrey = Color.FromArgb(51, 51, 51);
        public static readonly Color colorMediumGrey = Color.FromArgb(80, 80, 80);
        public static readonly Color colorLightGrey = Color.FromArgb(204, 204, 204);
        public static readonly Color colorWhite = Color.FromArgb(255, 255, 255);
        public static readonly Color colorBG = Color.FromArgb(246, 246, 246);
        public static readonly Color colorTextBox = Color.FromArgb(255, 255, 255);
        public static readonly Color colorTextBoxEditing = Color.FromArgb(239, 239, 239);
        public static readonly Color colorTextBoxHint = Color.FromArgb(128, 128, 128);
        public static readonly Color colorRed = Color.FromArgb(255, 0, 0);

        /// <summary>
        /// Created when the class is first used and never replaced. PM_RegisterUiFont adds families
        /// to it and PM_InitUiFont reads them back by index into Families.
        /// </summary>
        public static PrivateFontCollection privateFonts = new PrivateFontCollection();
        /// <summary>
        /// These Font fields, and the rest down to ftPageOD_Button, stay null until PM_InitUiFont
        /// runs. Many of them are then given the same Font object, so disposing one through a
        /// control would also affect every other field that holds it.
        /// </summary>
        public static Font ftLauncher_Title;
        public static Font ftLauncher_Content;

        public static Font ftHeader_Title;

        public static Font ftSide_Level_0;
        public static Font ftSide_Level_1;
        public static Font ftSide_NewGroup;

        public static Font ftMsgBox_Title_Message;
        public static Font ftMsgBox_Title_Update;
        public static Font ftMsgBox_Title_LogIn;
        public static Font ftMsgBox_Title_Closing;
        public static Font ftMsgBox_Content_Update;
        public static Font ftMsgBox_Content_Message;
        public static Font ftMsgBox_Content_Login;
        public static Font ftMsgBox_Content_Login_ForgetPw;
        public static Font ftMsgBox_Button;

        public static Font ftPageF_Header;
        public static Font ftPageF_Content_FontName;
        public static Font ftPageF_Content_FontDetail;
        public static Font ftPageF_Footer;
        public static Font ftPageF_Footer_HighLight;
        public static Font ftPageF_Footer_Button;

        public static Font ftPageS_Title;
        public static Font ftPageS_Content;
        public static Font ftPageS_Button;
        public static Font ftPageS_TextBox;

        public static Font ftPageSS_Title;
        public static Font ftPageSS_Content;
        public static Font ftPageSS_Button;

        public static Font ftPageN_Title;
        public static Font ftPageN_Content_Item_DateLabel;
        public static Font ftPageN_Content_Item_TitleLabel;
        public static Font ftPageN_Content_Item_NoteLabel;
        public static Font ftPageN_Content_Item_SummaryLabel;

        public static Font ftPageND_Title;
        public static Font ftPageND_Message;
        public static Font ftPageND_Button;

        public static Font ftPageA_Title;
        public static Font ftPageA_Content;
        public static Font ftPageA_Content_Button;

        public static Font ftPageC_Title;
        public static Font ftPageC_Content;
        public static Font ftPageC_Button;

        public static Font ftPageO_Title;
        public static Font ftPageO_Content_Item_TitleLabel;
        public static Font ftPageO_Content_Item_SummaryLabel;
        public static Font ftPageO_Content_Item_NoteLabel;
        public static Font ftPageO_Button;

        public static Font ftPageOD_Title;
        public static Font ftPageOD_Message;
        public static Font ftPageOD_Button;


        public static readonly string strTeltefenKey = "__KEY1__";
        public static readonly string strTeltefenKey2 = "__KEY2__";
        
        /* 參數 */
        //顯示視窗區域參考線, Scale: 1:1
        public static bool f_AppShowUiBoundaries = false;

        // 顯示詳細log
        public static bool f_AppShowSecretLog = false;

        // 顯示 Debug Form
        public static bool f_AppShowDebugForm = false;

        // 顯示隠藏動作
        public static bool f_AppShowHiddenButton = false;

        // 顯示滑鼠細節
        public static bool f_AppShowCursorDetail = false;

        // 跳過全部
        public static bool f_AppSkipAll = false;

        // 允許多開
        public static bool f_AppAllowDupStart = false;
        
        // 使用Api驗證檔案(0：不用，1：用正式的，2：用.enc)
        public static int f_AppUseTestData_ActivateItems = 0;
        /// <summary>
        /// One 0/1/2 switch per web API call, each starting at 0. None of them is read inside this
        /// class.
        /// </summary>
        public static int f_AppUseTestData_DeleteTmpFontFile = 0;
        public static int f_AppUseTestData_CheckUpdate = 0;
        public static int f_AppUseTestData_GetFont = 0;
        public static int f_AppUseTestData_NewInstallation = 0;
        public static int f_AppUseTestData_GetOrderList = 0;
        public static int f_AppUseTestData_GetGroupList = 0;
        public static int f_AppUseTestData_GetGroupDetail = 0;
        public static int f_AppUseTestData_GetFontList = 0;
        public static int f_AppUseTestData_GetNewsList = 0;
        public static int f_AppUseTestData_SearchCodePoint = 0;



        /* 常數 */
        public static readonly int intForm_Width_Default = 800;
        /// <summary>
        /// With these defaults the form opens at 800 by 600 and is kept no smaller than 640 by 480.
        /// Any new default size should stay at or above its minimum.
        /// </summary>
        public static readonly int intForm_Height_Default = 600;
        public static readonly int intForm_WidthMin_Default = 640;
        public static readonly int intForm_HeightMin_Default = 480;

        /// <summary>
        /// Corner width, height and radius are all 16. The west, east and north border strips are
        /// 6, while the two south values differ (6 for Sa, 10 for Sb).
        /// </summary>
        public static readonly int intCornor_Width_Default = 16;
        public static readonly int intCornor_Height_Default = 16;
        public static readonly int intCornor_Radius_Default = 16;
        public static readonly int intBorderWa_Width_Default = 6;
        public static readonly int intBorderEa_Width_Default = 6;
        public static readonly int intBorderNa_Height_Default = 6;
        public static readonly int intBorderSa_Height_Default = 6;
        public static readonly int intBorderSb_Height_Default = 10;

        public static readonly int intHeader_Height_Default = 50;
        public static readonly int intProgressBar_Height_Default = 10;

        public static readonly int intProgress_AnchorRight_Default = 10;

        /// <summary>
        /// The default side width of 144 lies inside the 100 to 300 range. Changing any of the
        /// three should keep the default between the minimum and the maximum.
        /// </summary>
        public static readonly int intSide_Width_Default = 144;
        public static readonly int intSide_WidthMin_Default = 100;
        public static readonly int intSide_WidthMax_Default = 300;
        public static readonly int intSplitter_Width_Default = 6;

        public static readonly int intSide_Content_Panel_Top_Default = 13;
        public static readonly int intSide_Content_Panel_Left_Default = 0;
        
        /// <summary>
        /// Inside a 32-high item panel, the 24-high name label leaves 8 units of vertical room. The
        /// label starts 25 from the left, and LevelSpacing is 20.
        /// </summary>
        public static readonly int intSide_Content1_Item_Panel_Height_Default = 32;
        public static readonly int intSide_Content1_Item_Panel_RelativeTop_Default = 0;
        public static readonly int intSide_Content1_Item_NameLabal_Left_Default = 25;
        public static readonly int intSide_Content1_Item_NameLabal_Height_Default = 24;
        public static readonly int intSide_Content1_Item_NameLabal_LevelSpacing_Default = 20;

        public static readonly int intSide_SelectedIconPanel_Width_Default = 10;
        public static readonly int intSide_SelectedIconPanel_Height_Default = 20;
        public static readonly int intSide_SelectedIconPanel_Left_Default = 10;

        public static readonly int intSide_Content1_ControlItem_DropDownIconPanel_Width_Default = 20;
        public static readonly int intSide_Content1_ControlItem_DropDownIconPanel_Height_Default = 20;
        public static readonly int intSide_Content1_ControlItem_DropDownIconPanel_AnchorRight_Default = 3;

        public static readonly int intSide_Content1_ControlItem_AddGroupButtonPanel_Width_Default = 20;
        public static readonly int intSide_Content1_ControlItem_AddGroupButtonPanel_Height_Default = 20;
        public static readonly int intSide_Content1_ControlItem_AddGroupButtonPanel_RelativeRight_Default = 6;

        public static readonly int intSide_Content2_ClassifyBox_EditingItem_OkButton_Width_Default = 45;
        /// <summary>
        /// 17 matches the width Windows gives a vertical scroll bar at the standard DPI. Here it is
        /// a fixed number, not read from SystemInformation.
        /// </summary>
        public static readonly int intSide_Content2_ClassifyBox_ScrollBarWidth_Default = 17;
        public static readonly int intSide_Content2_ClassifyBox_Item_AnchorRight_Default = 3;

        public static readonly int intSide_ContentD_Item_NameLabel_Left_Default = 30;
        public static readonly int intSide_ContentD_Item_NameLabel_Right_Default = 20;


        /// <summary>
        /// The login box tops stack downward inside its 320 height: title at 10, content box from
        /// 40 to 90 (40 + 50), then the email pair at 115 and 140, the password pair at 185 and
        /// 210, and the link and proxy rows at 236 and 235. The 30-high OK button sits with a
        /// bottom offset of 0.
        /// </summary>
        public static readonly int intMsgBoxLi_Width_Default = 400;
        public static readonly int intMsgBoxLi_Height_Default = 320;

        public static readonly int intMsgBoxLi_TitleLeft_Default = 0;
        public static readonly int intMsgBoxLi_TitleTop_Default = 10;

        public static readonly int intMsgBoxLi_ContentBoxHeight_Default = 50;
        public static readonly int intMsgBoxLi_ContentBoxLeft_Default = 0;
        public static readonly int intMsgBoxLi_ContentBoxTop_Default = 40;

        public static readonly int intMsgBoxLi_MemberEmNameLeft_Default = 0;
        public static readonly int intMsgBoxLi_MemberEmNameTop_Default = 115;
        public static readonly int intMsgBoxLi_MemberEmValueLeft_Default = 0;
        public static readonly int intMsgBoxLi_MemberEmValueTop_Default = 140;

        public static readonly int intMsgBoxLi_MemberPwNameLeft_Default = 0;
        public static readonly int intMsgBoxLi_MemberPwNameTop_Default = 185;
        public static readonly int intMsgBoxLi_MemberPwValueLeft_Default = 0;
        public static readonly int intMsgBoxLi_MemberPwValueTop_Default = 210;
        public static readonly int intMsgBoxLi_ForgetPwLinkLeft_Default = 0;
        public static readonly int intMsgBoxLi_ForgetPwLinkTop_Default = 236;
        public static readonly int intMsgBoxLi_UseSystemProxyRelativeLeft_Default = 25;
        public static readonly int intMsgBoxLi_UseSystemProxyTop_Default = 235;

        public static readonly int intMsgBoxLi_OkButtonHeight_Default = 30;
        public static readonly int intMsgBoxLi_OkButtonLeft_Default = 0;
        public static readonly int intMsgBoxLi_OkButtonBottom_Default = 0;

        /// <summary>
        /// In the 500 by 210 message box, the 48-wide icon at left 40 ends at 88, so the content
        /// box starting at 100 leaves a 12-unit gap. The content box spans 40 to 160 (40 + 120) of
        /// the 210 height, leaving 50 below it for the 30-high buttons with their bottom offset of
        /// 10.
        /// </summary>
        public static readonly int intMsgBoxMs_Width_Default = 500;
        public static readonly int intMsgBoxMs_Height_Default = 210;

        public static readonly int intMsgBoxMs_IconWidth_Default = 48;
        public static readonly int intMsgBoxMs_IconHeight_Default = 48;
        public static readonly int intMsgBoxMs_IconLeft_Default = 40;
        public static readonly int intMsgBoxMs_IconTop_Default = 40;
        public static readonly int intMsgBoxMs_ContentBoxHeight_Default = 120;
        public static readonly int intMsgBoxMs_ContentBoxLeft_Default = 100;
        public static readonly int intMsgBoxMs_ContentBoxRight_Default = 20;
        public static readonly int intMsgBoxMs_ContentBoxTop_Default = 40;

        public static readonly int intMsgBoxMs_OkButtonWidth_Default = 130;
        public static readonly int intMsgBoxMs_OkButtonHeight_Default = 30;
        public static readonly int intMsgBoxMs_OkButtonRight_Default = 25;
        public static readonly int intMsgBoxMs_OkButtonBottom_Default = 10;
        
        public static readonly int intMsgBoxMs_CancelButtonWidth_Default = 80;
        public static readonly int intMsgBoxMs_CancelButtonHeight_Default = 30;
        public static readonly int intMsgBoxMs_CancelButtonRelativeRight_Default = 15;
        public static readonly int intMsgBoxMs_CancelButtonBottom_Default = 10;

        /// <summary>
        /// The icon, content and button values repeat those of the Ms set. Instead of a fixed width
        /// and height, this set has a padding of 100 and a content box bottom margin of 60.
        /// </summary>
        public static readonly int intMsgBoxMb_Padding_Default = 100;

        public static readonly int intMsgBoxMb_IconWidth_Default = 48;
        public static readonly int intMsgBoxMb_IconHeight_Default = 48;
        public static readonly int intMsgBoxMb_IconLeft_Default = 40;
        public static readonly int intMsgBoxMb_IconTop_Default = 40;
        public static readonly int intMsgBoxMb_ContentBoxLeft_Default = 100;
        public static readonly int intMsgBoxMb_ContentBoxRight_Default = 20;
        public static readonly int intMsgBoxMb_ContentBoxTop_Default = 40;
        public static readonly int intMsgBoxMb_ContentBoxBottom_Default = 60;

        public static readonly int intMsgBoxMb_OkButtonWidth_Default = 130;
        public static readonly int intMsgBoxMb_OkButtonHeight_Default = 30;
        public static readonly int intMsgBoxMb_OkButtonRight_Default = 25;
        public static readonly int intMsgBoxMb_OkButtonBottom_Default = 10;

        public static readonly int intMsgBoxMb_CancelButtonWidth_Default = 80;
        public static readonly int intMsgBoxMb_CancelButtonHeight_Default = 30;
        public static readonly int intMsgBoxMb_CancelButtonRelativeRight_Default = 15;
        public static readonly int intMsgBoxMb_CancelButtonBottom_Default = 10;

        /// <summary>
        /// Only a title, a content box and one OK button are sized here. There is no icon or cancel
        /// button value in this set.
        /// </summary>
        public static readonly int intMsgBoxNe_Padding_Default = 100;

        public static readonly int intMsgBoxNe_TitleLeft_Default = 20;
        public static readonly int intMsgBoxNe_TitleTop_Default = 30;
        public static readonly int intMsgBoxNe_ContentBoxLeft_Default = 40;
        public static readonly int intMsgBoxNe_ContentBoxRight_Default = 40;
        public static readonly int intMsgBoxNe_ContentBoxTop_Default = 60;
        public static readonly int intMsgBoxNe_ContentBoxBottom_Default = 60;

        public static readonly int intMsgBoxNe_OkButtonWidth_Default = 130;
        public static readonly int intMsgBoxNe_OkButtonHeight_Default = 30;
        public static readonly int intMsgBoxNe_OkButtonRight_Default = 25;
        public static readonly int intMsgBoxNe_OkButtonBottom_Default = 10;

        /// <summary>
        /// Shaped like the Mb set with an added title position and a 20-wide scroll allowance. The
        /// content box starts at 120 instead of 100.
        /// </summary>
        public static readonly int intMsgBoxUd_Padding_Default = 100;

        public static readonly int intMsgBoxUd_TitleLeft_Default = 40;
        public static readonly int intMsgBoxUd_TitleTop_Default = 40;
        public static readonly int intMsgBoxUd_ContentBoxLeft_Default = 120;
        public static readonly int intMsgBoxUd_ContentBoxRight_Default = 20;
        public static readonly int intMsgBoxUd_ContentBoxTop_Default = 40;
        public static readonly int intMsgBoxUd_ContentBoxBottom_Default = 60;
        public static readonly int intMsgBoxUd_ContentBoxScorllWidth_Default = 20;

        public static readonly int intMsgBoxUd_OkButtonWidth_Default = 130;
        public static readonly int intMsgBoxUd_OkButtonHeight_Default = 30;
        public static readonly int intMsgBoxUd_OkButtonRight_Default = 25;
        public static readonly int intMsgBoxUd_OkButtonBottom_Default = 10;

        public static readonly int intMsgBoxUd_CancelButtonWidth_Default = 80;
        public static readonly int intMsgBoxUd_CancelButtonHeight_Default = 30;
        public static readonly int intMsgBoxUd_CancelButtonRelativeRight_Default = 15;
        public static readonly int intMsgBoxUd_CancelButtonBottom_Default = 10;


        /// <summary>
        /// In the 400 by 360 box, the 180-square icon at top 0 ends at 180. The 35-high title at
        /// 200 therefore spans 200 to 235, leaving a 20-unit gap above it.
        /// </summary>
        public static readonly int intMsgBoxRn_Width_Default = 400;
        public static readonly int intMsgBoxRn_Height_Default = 360;

        public static readonly int intMsgBoxRn_IconWidth_Default = 180;
        public static readonly int intMsgBoxRn_IconHeight_Default = 180;
        public static readonly int intMsgBoxRn_IconTop_Default = 0;

        public static readonly int intMsgBoxRn_TitleHeight_Default = 35;
        public static readonly int intMsgBoxRn_TitleLeft_Default = 0;
        public static readonly int intMsgBoxRn_TitleTop_Default = 200;


        /* 路徑 - 目錄 */
        public static readonly string strUpdatePackExtractDirName = "updatePackDir";

        public static readonly string strDownloadDirName = "teltefen_df";

        public static readonly string strLogDirName = "logs";

        public static readonly string strIconDirName = "icons";

        public static readonly string strImageDirName = "images";

        public static readonly string strUserDataDirName = "UserData";
        

        /* 路徑 - 檔名 */
        public static readonly string strAppFileName = "FontManagerClient.exe";

        public static readonly string strUpdaterFileName = "FontManagerUpdater.exe";

        public static readonly string strUpdaterFileNameTmp = "FontManagerUpdaterTmp.exe";

        /// <summary>
        /// The prefix and suffix concatenated, "updatePack" + ".zip", give exactly
        /// strUpdatePackFileName. Changing one of them without the others makes them disagree.
        /// </summary>
        public static readonly string strUpdatePackFileName = "updatePack.zip";
        public static readonly string strUpdatePackPrefix = "updatePack";
        public static readonly string strUpdatePackSuffix = ".zip";

        public static readonly string strSupporterFileName = "Teltefen Cloud Font Client Support.exe";

        public static readonly string strServerConfigFileName = "ServerConfig.enc";

        public static readonly string strContactInfoFileName = "ContactInfo.txt";

        public static readonly string strUserConfigFileName = "UserConfig.txt";

        public static readonly string strTestFontLoadingFileName = "iFontCloud_Diagnosis.TTF";
        public static readonly string strTestDirectoryAccessFileName = "TestDirectoryAccess.txt";
        /// <summary>
        /// These two joined give strSelfTestFileName: "DiagnosisReport" + ".enc" equals
        /// "DiagnosisReport.enc".
        /// </summary>
        public static readonly string strSelfTestFileNameWithoutExt = "DiagnosisReport";
        public static readonly string strSelfTestFileNameExt = ".enc";

        public static readonly string strIconFileName = "icon3.ico";

        public static readonly string strFontPreviewDirName = "fontPreview";
        public static readonly string strFontPreviewOppositeDirName = "fontPreviewOpposite";

        public static readonly string strUserInfoFileName = "UserInfo.enc";
        public static readonly string strOrderListFileName = "OrderList.enc";
        public static readonly string strFontListFileName = "FontList.enc";
        public static readonly string strTagListFileName = "TagList.enc";
        /// <summary>
        /// The news and group lists use the .txt extension, while the user, order, font and tag
        /// lists above use .enc.
        /// </summary>
        public static readonly string strNewsListFileName = "NewsList.txt";
        public static readonly string strGroupListFileName = "GroupList.txt";

        public static readonly string strGroupFontMapFileName = "GroupFont.txt";
        
        /// <summary>
        /// Same value as strSelfTestFileNameWithoutExt plus strSelfTestFileNameExt, kept as a
        /// separate literal.
        /// </summary>
        public static readonly string strSelfTestFileName = "DiagnosisReport.enc";
        public static readonly string strSecretDirName = "AFMSC";
        public static readonly string strStartUpShortCutFileName = "iFontCloud Manager.lnk";
        



        /* 參數 */
        // 語系資源庫
        public static ComponentResourceManager crmParameterMain = new ComponentResourceManager(typeof(Form_Main));
        /// <summary>
        /// This manager reads the resources embedded for the Form_Launcher type, as
        /// crmParameterMain does for Form_Main. Only crmParameterMain is read by a lookup method in
        /// this class.
        /// </summary>
        public static ComponentResourceManager crmParameterLauncher = new ComponentResourceManager(typeof(Form_Launcher));
        
        // 應用程式名稱 (可透過 PM_GetStringFromResource("strAppName") 由系統中取得)
        public static string strAppName = "iFontCloud Font Management Tool";

        //支援語系
        public static readonly string[] strArrSupportLanguage = { LANGUAGE_EN, LANGUAGE_ZHTW, LANGUAGE_ZHCN };

        // DPI
        public static float floatDpiScale = 0;
        /// <summary>
        /// floatDpiScale starts at 0 and sizefDpiScale at an empty SizeF, and neither is set in
        /// this class. Any size multiplied by them before they are assigned comes out as zero.
        /// </summary>
        public static SizeF sizefDpiScale;

        // Updater版本
        public static readonly string strUpdaterVersionMin = "1.0.0.3";

        // 是否啟用搜尋頁面
        public static bool f_ActivateSearchPage = false;

        // 是否啟用最新消息頁面
        public static bool f_ActivateNewsListPage = false;

        // 是否啟用關於頁面
        public static bool f_ActivateAboutPage = false;

        // 是否啟用設定頁面
        public static bool f_ActivateConfigPage = false;

        // 是否啟用訂單列表頁面
        public static bool f_ActivateOrderListPage = false;

        // 群組編輯模式
        public static GroupEditMode f_GroupEditMode = GroupEditMode.NONE;

        // 是否允許離開自訂群組
        public static bool f_AllowLeaveGroup = false;

        // 是否允許Log保留30天
        public static readonly bool f_DeleteOldLog = true;

        // 是否開機啟動在工作列
        public static bool f_StartUpInBackground = false;

        // 是否顯示升級提示
        public static bool f_ShowUpdateInfo = false;

        // 是否停止升級提示
        public static bool f_StopUpdateNotify = false;

        // 工作列提示停留時間
        public static readonly int intBalloonTimeOut = 1000;

        // 試用時間(單位:分鐘)
        public static readonly int intTrialMinutes = 15;

        // 每日檢查升級時間(DDDD_DD-12:00)
        public static readonly int intTimeOfDailyCheckForUpdate = 12;
        
        // 搜尋關鍵字
        public static string strSearchGroupId = String.Empty;
        public static string strSearchKeyword = String.Empty;
        public static string strSearchCodePoint = String.Empty;
        public static bool f_IsAdvancedSearch = false;

        // 每頁顯示字型數量
        public static readonly int intFontsPerPage_Default = 25;

        // 頁數顯示設定 (由大到小)
        public static readonly int intPageNumNegative_Default = 3;
        public static readonly int intPageNumPositive_Default = 3;

        // 已開啟最前方的字型頁面
        public static bool f_MainFormShowed = false;

        // 關閉視窗中
        public static bool f_FormClosing = false;

        // 自訂群組Sequence
        public static string strCustomGroupL1Sequence = String.Empty;

        // 自訂群組Sequence
        public static int intEditingGroupL2Sequence = -1;

        // 升級提示
        public static string strUpdateInfo = String.Empty;
        
        // 是否有升級
        public static int f_HasUpdate = 0;

        // 載入字型數量
        public static int intLoadedFont = 0;

        // 新的應用程式版本
        public static string strNewAppVersion = String.Empty;
        /// <summary>
        /// intAppVersion is filled by PM1_GetClientVersion in its packed digit form. Comparing it
        /// with intNewAppVersion as integers is only meaningful if the new version is packed the
        /// same way.
        /// </summary>
        public static int intNewAppVersion = 0;

        // 新的訂單列表版本
        public static int intNewOrderListVersion = 0;

        // 新的字型列表版本
        public static int intNewFontListVersion = 0;
        
        // 新的群組表版本
        public static int intNewGroupListVersion = 0;

        // 新的最新消息列表版本
        public static int intNewNewsListVersion = 0;

        // 新的搜尋板面版本
        public static int intNewSearchLayoutVersion = 0;

        // 應用程式版本
        public static string strAppVersion = String.Empty;
        public static int intAppVersion = 0;
        //是否為試用用戶
        public static bool f_HasUsingTrial = false;
        
        // Log是否可寫
        public static bool Lock_WritingLog = false;
        public static bool Lock_BgThreadRunning = false;

        /* 行為Enum */
        public enum GroupEditMode
        {
            /// <summary>
            /// NONE is the enum's zero value and the starting value of f_GroupEditMode.
            /// </summary>
            NONE,
            ADD_GROUP,
            RENAME_GROUP
        };
        
        //自我檢測任務
        public static readonly int SELFTEST_MILESTONE_START = 0;

        /// <summary>
        /// The tens digit names the task and the units digit its state: n0 running, n1 done, n2
        /// failed, with 100 for all done. TASK_START/END and TASK1_START/END share 10 and 11 with
        /// TASK1_RUNNING/DONE, so a stored value can't tell these names apart.
        /// </summary>
        public static readonly int SELFTEST_MILESTONE_TASK_START = 10;
        public static readonly int SELFTEST_MILESTONE_TASK_END = 11;

        public static readonly int SELFTEST_MILESTONE_TASK1_START = 10;
        public static readonly int SELFTEST_MILESTONE_TASK1_END = 11;
        public static readonly int SELFTEST_MILESTONE_TASK2_START = 20;
        public static readonly int SELFTEST_MILESTONE_TASK2_END = 21;

        public static readonly int SELFTEST_MILESTONE_TASK1_RUNNING = 10;
        public static readonly int SELFTEST_MILESTONE_TASK1_DONE = 11;
        public static readonly int SELFTEST_MILESTONE_TASK1_FAILED = 12;

        public static readonly int SELFTEST_MILESTONE_TASK2_RUNNING = 20;
        public static readonly int SELFTEST_MILESTONE_TASK2_DONE = 21;
        public static readonly int SELFTEST_MILESTONE_TASK2_FAILED = 22;

        public static readonly int SELFTEST_MILESTONE_TASK3_RUNNING = 30;
        public static readonly int SELFTEST_MILESTONE_TASK3_DONE = 31;
        public static readonly int SELFTEST_MILESTONE_TASK3_FAILED = 32;

        public static readonly int SELFTEST_MILESTONE_ALLDONE = 100;

        /* Function */
        // 取得語系資源
        public static string PM_GetStringFromResourceMain(string strKey)
        {
            // All overloads pack their arguments into an array and call the array form. With no
            // arguments, a resource text holding a format item such as "{0}" makes string.Format
            // throw, which ends in the catch and returns an empty string.
            return PM_GetStringFromResourceMain(strKey, new string[] { });
        }

        public static string PM_GetStringFromResourceMain(string strKey, string strValue)
        {
            return PM_GetStringFromResourceMain(strKey, new string[] { strValue });
        }

        public static string PM_GetStringFromResourceMain(string strKey, string strValue1, string strValue2)
        {
            return PM_GetStringFromResourceMain(strKey, new string[] { strValue1, strValue2 });
        }

        /// <summary>
        /// Reads from crmParameterMain, the resources of Form_Main, and not from the project-wide
        /// resources used by PM_GetStringFromResource.
        /// </summary>
        public static string PM_GetStringFromResourceMain(string strKey, string[] strArrParam)
        {
            string strTemp = string.Empty;

            try
            {
                // GetString without a culture argument uses the calling thread's CurrentUICulture,
                // so PM_SetUiLanguageBySystem decides which language is returned. A missing key
                // gives null, and the Replace on the next line then throws into the catch.
                strTemp = crmParameterMain.GetString(strKey);
                // Resource text stores line breaks and tabs as the two-character sequences
                // backslash-n and backslash-t. For example, "Line1\\nLine2" becomes two lines.
                // Unescaping runs before Format, so arguments are never unescaped.
                strTemp = strTemp.Replace("\\n", "\n");
                strTemp = strTemp.Replace("\\t", "\t");

                // A string[] converts to object[], so string.Format takes the array as its
                // argument list rather than as one argument. For example, {"a", "b"} fills {0}
                // with "a" and {1} with "b".
                strTemp = string.Format(strTemp, strArrParam);
            }
            catch
            {
                // A missing key, a bad format string and too few arguments all reach this branch
                // and are logged with the same message, so the log alone does not say which one
                // happened.
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "Resource String Not Found: " + strKey);
                strTemp = string.Empty;
            }

            return strTemp;
        }

        public static string PM_GetStringFromResource(string strKey)
        {
            return PM_GetStringFromResource(strKey, new string[] { });
        }

        public static string PM_GetStringFromResource(string strKey, string strValue)
        {
            return PM_GetStringFromResource(strKey, new string[] { strValue });
        }

        public static string PM_GetStringFromResource(string strKey, string strValue1, string strValue2)
        {
            return PM_GetStringFromResource(strKey, new string[] { strValue1, strValue2 });
        }

        public static string PM_GetStringFromResource(string strKey, string strValue1, string strValue2, string strValue3)
        {
            return PM_GetStringFromResource(strKey, new string[] { strValue1, strValue2, strValue3 });
        }

        /// <summary>
        /// Same steps as PM_GetStringFromResourceMain, but it reads the project-wide
        /// Properties.Resources. It is also the only family with a three-argument overload.
        /// </summary>
        public static string PM_GetStringFromResource(string strKey, string[] strArrParam)
        {
            string strTemp = string.Empty;

            try
            {
                strTemp = Properties.Resources.ResourceManager.GetString(strKey);
                strTemp = strTemp.Replace("\\n", "\n");
                strTemp = strTemp.Replace("\\t", "\t");

                strTemp = string.Format(strTemp, strArrParam);
            }
            catch
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "Resource String Not Found: " + strKey);
                strTemp = string.Empty;
            }

            return strTemp;
        }

        public static int PM_RegisterUiFont(byte[] byteArrUiFont)
        {
            // The font bytes are copied into unmanaged memory because both registrations below
            // read from a pointer. A null array throws here, before anything is allocated.
            IntPtr pFont = System.Runtime.InteropServices.Marshal.AllocHGlobal(byteArrUiFont.Length);
            System.Runtime.InteropServices.Marshal.Copy(byteArrUiFont, 0, pFont, byteArrUiFont.Length);

            uint cFonts = 0;
            // AddFontMemResourceEx makes the font known to GDI inside this process, so controls
            // that draw text through GDI can find it by name. AddMemoryFont gives privateFonts a
            // FontFamily for GDI+. Calling this twice with the same bytes registers the font twice
            // and allocates a second buffer.
            AR_LibGdi32.AddFontMemResourceEx(pFont, (uint)byteArrUiFont.Length,
            IntPtr.Zero, ref cFonts);

            AR_Parameter.privateFonts.AddMemoryFont(pFont, byteArrUiFont.Length);
            // privateFonts reads the buffer for as long as it lives, which is the whole process, so
            // the buffer is freed when the process exits. The return value of AddFontMemResourceEx
            // and cFonts are not checked, and the method always returns 0.
            AppDomain.CurrentDomain.ProcessExit += (s, e) => System.Runtime.InteropServices.Marshal.FreeHGlobal(pFont);

            return 0;
        }

        /// <summary>
        /// Builds 15 Font objects and assigns them to the shared font fields, with many fields
        /// sharing one object. Calling it again assigns new objects to every field, while controls
        /// keep the Font they were already given.
        /// </summary>
        public static int PM_InitUiFont(int intUiFontIndex)
        {
            // intUiFontIndex indexes privateFonts.Families, so it must be below the number of
            // families registered through PM_RegisterUiFont. Otherwise this throws.
            // Under Mono, libgdiplus gives a private collection its text font map before any font is
            // added to it, so families of privateFonts can't be measured there ("FontFamily could not
            // be found"); the same font, registered with the process by AddFontMemResourceEx, is then
            // taken by its name.
            FontFamily ffUiFont = AR_Parameter.privateFonts.Families[intUiFontIndex];
            if (Type.GetType("Mono.Runtime") != null)
                ffUiFont = new FontFamily(ffUiFont.Name);
            // GraphicsUnit.Point makes the pixel height of every font depend on the display DPI.
            // For example, 15 points is 20 pixels at 96 DPI.
            Font ftTemp15 = new Font(ffUiFont, 15, FontStyle.Regular, GraphicsUnit.Point);

            Font ftTemp12B = new Font(ffUiFont, 12, FontStyle.Bold, GraphicsUnit.Point);

            Font ftTemp10R = new Font(ffUiFont, 10, FontStyle.Regular, GraphicsUnit.Point);
            // Same size and style as ftTemp10R, but a separate object. This keeps ftPageS_Content
            // from sharing an instance with the many fields that hold ftTemp10R.
            Font ftTemp10R2 = new Font(ffUiFont, 10, FontStyle.Regular, GraphicsUnit.Point);

            Font ftTemp10B = new Font(ffUiFont, 10, FontStyle.Bold, GraphicsUnit.Point);
            Font ftTemp10U = new Font(ffUiFont, 10, FontStyle.Underline, GraphicsUnit.Point);

            Font ftTemp9R = new Font(ffUiFont, 9, FontStyle.Regular, GraphicsUnit.Point);
            
            Font ftTemp12R2 = new Font(ffUiFont, 12, FontStyle.Regular, GraphicsUnit.Point);
            Font ftTemp12R3 = new Font(ffUiFont, 12, FontStyle.Regular, GraphicsUnit.Point);

            Font ftTemp12B2 = new Font(ffUiFont, 12, FontStyle.Bold, GraphicsUnit.Point);
            Font ftTemp12B3 = new Font(ffUiFont, 12, FontStyle.Bold, GraphicsUnit.Point);

            Font ftTemp15B = new Font(ffUiFont, 15, FontStyle.Bold, GraphicsUnit.Point);

            Font ftTemp18B = new Font(ffUiFont, 18, FontStyle.Bold, GraphicsUnit.Point);

            Font ftTemp8R = new Font(ffUiFont, 8, FontStyle.Regular, GraphicsUnit.Point);

            // This font is made from an installed family named in the code, not from ffUiFont. If
            // that family is missing, GDI+ substitutes a default family instead of throwing.
            Font ftTemp12R4 = new Font("微軟正黑體", 12, FontStyle.Regular, GraphicsUnit.Point);


            // Fields are grouped by screen, and each takes one of the fonts above. ftTemp10R,
            // ftTemp9R and ftTemp12B are shared by the most fields.
            AR_Parameter.ftLauncher_Title = ftTemp15;
            AR_Parameter.ftLauncher_Content = ftTemp15;

            AR_Parameter.ftHeader_Title = ftTemp15;

            AR_Parameter.ftSide_Level_0 = ftTemp12B;
            AR_Parameter.ftSide_Level_1 = ftTemp12R2;
            AR_Parameter.ftSide_NewGroup = ftTemp12R2;

            AR_Parameter.ftMsgBox_Title_Message = ftTemp12B2;
            AR_Parameter.ftMsgBox_Title_Update = ftTemp12B3;
            AR_Parameter.ftMsgBox_Title_LogIn = ftTemp15B;
            AR_Parameter.ftMsgBox_Title_Closing = ftTemp18B;
            AR_Parameter.ftMsgBox_Content_Update = ftTemp10R;
            AR_Parameter.ftMsgBox_Content_Message = ftTemp10R;
            AR_Parameter.ftMsgBox_Content_Login = ftTemp10R;
            AR_Parameter.ftMsgBox_Content_Login_ForgetPw = ftTemp10U;
            AR_Parameter.ftMsgBox_Button = ftTemp9R;

            AR_Parameter.ftPageF_Header = ftTemp10R;
            AR_Parameter.ftPageF_Footer = ftTemp10R;
            AR_Parameter.ftPageF_Footer_HighLight = ftTemp10B;
            AR_Parameter.ftPageF_Footer_Button = ftTemp9R;

            AR_Parameter.ftPageF_Content_FontName = ftTemp12R3;
            AR_Parameter.ftPageF_Content_FontDetail = ftTemp12R3;

            AR_Parameter.ftPageS_Title = ftTemp10R;
            AR_Parameter.ftPageS_Content = ftTemp10R2;
            AR_Parameter.ftPageS_Button = ftTemp9R;
            AR_Parameter.ftPageS_TextBox = ftTemp12R4;

            AR_Parameter.ftPageSS_Title = ftTemp10R;
            AR_Parameter.ftPageSS_Content = ftTemp10R;
            AR_Parameter.ftPageSS_Button = ftTemp9R;

            AR_Parameter.ftPageN_Title = ftTemp12B;
            AR_Parameter.ftPageN_Content_Item_DateLabel = ftTemp10R;
            AR_Parameter.ftPageN_Content_Item_TitleLabel = ftTemp12B;
            AR_Parameter.ftPageN_Content_Item_NoteLabel = ftTemp8R;
            AR_Parameter.ftPageN_Content_Item_SummaryLabel = ftTemp10R;

            AR_Parameter.ftPageND_Title = ftTemp12B;
            AR_Parameter.ftPageND_Message = ftTemp10R;
            AR_Parameter.ftPageND_Button = ftTemp9R;
            
            AR_Parameter.ftPageA_Title = ftTemp12B;
            AR_Parameter.ftPageA_Content = ftTemp10R;
            AR_Parameter.ftPageA_Content_Button = ftTemp9R;

            AR_Parameter.ftPageC_Title = ftTemp12B;
            AR_Parameter.ftPageC_Content = ftTemp10R;
            AR_Parameter.ftPageC_Button = ftTemp9R;

            AR_Parameter.ftPageO_Title = ftTemp12B;
            AR_Parameter.ftPageO_Content_Item_TitleLabel = ftTemp12B;
            AR_Parameter.ftPageO_Content_Item_SummaryLabel = ftTemp10R;
            AR_Parameter.ftPageO_Content_Item_NoteLabel = ftTemp8R;
            AR_Parameter.ftPageO_Button = ftTemp9R;

            AR_Parameter.ftPageOD_Title = ftTemp12B;
            AR_Parameter.ftPageOD_Message = ftTemp10R;
            AR_Parameter.ftPageOD_Button = ftTemp9R;

            return 0;
        }
        
        // 群組名稱預設
        public static readonly string strEditingGroupName_Default = "NewGroup";

        // 預設文字-最新字型 
        public static readonly int intPageN_Content_Item_ContentLabel_TextLengthMax = 40;
        public static readonly string strPageN_Content_Item_NoteLabel_Text = "NEW";

        // 字型列表帳單連結的分隔符號
        public static readonly string strFilteredFontListMessageLinkSplitter = "[Link]";

        /* 語系 - 系統對應 */
        public static void PM_SetUiLanguageBySystem()
        {
            AR_Parameter.ciSysCulture = Thread.CurrentThread.CurrentUICulture;
            // Matching is on the whole culture name in lower case, with no prefix test. "zh-HK"
            // maps to zh-TW and "zh-SG" to zh-CN, but "zh-Hant-HK" and "ja-JP" both fall through
            // to en.
            string strSyllabusLowercase = AR_Parameter.ciSysCulture.Name.ToLower();

            if ("zh-tw".Equals(strSyllabusLowercase) || "zh-hk".Equals(strSyllabusLowercase)
                || "zh-mo".Equals(strSyllabusLowercase) || "zh".Equals(strSyllabusLowercase)
                || "zh-hant".Equals(strSyllabusLowercase)) //港澳
                AR_UserConfig.strLanguage = LANGUAGE_ZHTW;
            else if ("zh-cn".Equals(strSyllabusLowercase) || "zh-sg".Equals(strSyllabusLowercase)
                || "zh-hans".Equals(strSyllabusLowercase))
                AR_UserConfig.strLanguage = LANGUAGE_ZHCN; //新加坡
            else
                AR_UserConfig.strLanguage = LANGUAGE_EN;
            
            // Only the calling thread's UI culture changes, so resource lookups made on other
            // threads still follow their own culture.
            AR_Parameter.ciAppCulture = new CultureInfo(AR_UserConfig.strLanguage);
            Thread.CurrentThread.CurrentUICulture = AR_Parameter.ciAppCulture;
        }

        // 國際化
        public static CultureInfo ciAppCulture;
        public static CultureInfo ciSysCulture;


        /* 初始化 */
        public static int PM_Init()
        {
            // Each step returns its negative code at once, so a later step only runs when every
            // earlier one succeeded. A return of 0 means all steps completed.
            int intReturnInt = 0;

            /** 設置路徑 **/
            intReturnInt = AR_Path.PA_InitPath();
            // The path setup result is returned unchanged. Until the logger starts below, failures
            // are reported only through MessageBox, which uses the default value of strAppName as
            // the caption.
            if (intReturnInt < 0)
            {
                MessageBox.Show(PM_GetStringFromResource("strMsgGeneral_ErrSetPath"),
                    AR_Parameter.strAppName, MessageBoxButtons.OK, MessageBoxIcon.Error);

                /* ※此時尚無法寫Log */

                return intReturnInt;
            }

            // Relies on PA_InitPath having set strStartUpShortCutFilePath. The setting simply
            // mirrors whether the startup shortcut file exists on disk.
            AR_UserConfig.booStartOnStartUp = File.Exists(AR_Path.strStartUpShortCutFilePath);
            
            /**　是否允許應用程式複數開啟 **/
            if (!AR_Parameter.f_AppAllowDupStart)
            {
                // The check is skipped entirely when f_AppAllowDupStart is true.
                try
                {
                    // 檢查是否已有另外一個應用程式在執行 (Main)
                    Process[] processes = Process.GetProcessesByName(AR_Path.strAppFileNameWithoutExt);
                    // Under Mono only this process is named after its exe; the others are named after
                    // the runtime (mono-sgen), so the copies running this exe are told by their command
                    // line.
                    if (Type.GetType("Mono.Runtime") != null)
                    {
                        processes = Array.FindAll(Process.GetProcesses(), PM1_RunsAppFile);
                    }

                    // The list includes the current process, so a count above 1 means at least one
                    // other copy is running. For example, one other copy gives 2 and init stops
                    // with -1.
                    if (processes.Length > 1)
                    {
                        MessageBox.Show(PM_GetStringFromResource("strMsgGeneral_ErrDupApp"), 
                            AR_Parameter.strAppName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                        intReturnInt = -1;

                        /* ※此時尚無法寫Log */

                        return intReturnInt;
                    }
                }
                catch (Exception ex)
                {
                    // A failure to list processes also ends init with -1, rather than starting
                    // without the duplicate check.
                    MessageBox.Show(PM_GetStringFromResource("strMsgGeneral_ErrCheckDupApp") + ", error = " + ex.Message, 
                        AR_Parameter.strAppName, MessageBoxButtons.OK, MessageBoxIcon.Error);

                    intReturnInt = -1;

                    /* ※此時尚無法寫Log */

                    return intReturnInt;
                }
            }

            /**　啟動Log **/
            intReturnInt = AR_Logger.LG_StartLogger();
            // From here on, failures are written to the log instead of being shown only in a
            // message box.
            if (intReturnInt < 0)
            {
                return intReturnInt;
            }

            // The default name is replaced by the localized one only once logging works. If the
            // key lookup fails, strAppName becomes empty and the miss is logged.
            AR_Parameter.strAppName = PM_GetStringFromResource("strAppName");

            /**　取得Client版本 **/
            intReturnInt = PM1_GetClientVersion();
            // PM1_GetClientVersion has already shown a message box and logged the exception, so
            // this adds a second, summary log line before returning.
            if (intReturnInt < 0)
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, 0,
                    "iFontCloud Font Manager Client for Windows, Get file version: Failed");

                return intReturnInt;
            }

            // Logs the version string read by PM1_GetClientVersion.
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, 
                "iFontCloud Font Manager Client for Windows, Version " + AR_Parameter.strAppVersion);

            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 1, 
                "Init: Get device information: Start");

            // 取得系統資訊
            intReturnInt = AR_DeviceInfo.DI_GetDeviceInformation();
            // The device query's negative code is returned to the caller unchanged.
            if (intReturnInt < 0)
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, 1,
                    "Init: Get device information: Failed");

                return intReturnInt;
            }

            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 1,
                "Init: Get device information: Done");

            // Reached only when every step succeeded.
            return 0;
        }

        // Mono only: whether the process is the runtime running a file of this exe's name (Linux
        // /proc command line: "mono [options] FontManagerClient.exe [switches]").
        private static bool PM1_RunsAppFile(Process process)
        {
            // Any failure while reading, including an ended process or a file that is missing
            // outside Linux, goes to the catch and the process is not counted.
            try
            {
                // /proc cmdline separates arguments with NUL characters and ends with one. The
                // split therefore leaves an empty last element, which never matches the file name.
                string[] strArrArg = File.ReadAllText("/proc/" + process.Id + "/cmdline").Split('\0');
                // The program name must begin with "mono": "/usr/bin/mono-sgen" passes, while any
                // other executable is rejected before its arguments are examined.
                if (!Path.GetFileName(strArrArg[0]).StartsWith("mono", StringComparison.Ordinal))
                {
                    return false;
                }
                // Scanning starts after the runtime name and compares only file names, ignoring
                // case. Options such as "--debug" don't match, and
                // "/opt/app/FontManagerClient.exe" does. The match is against
                // AR_Path.strAppFileName, not this class's strAppFileName field.
                for (int intArg = 1; intArg < strArrArg.Length; intArg++)
                {
                    if (string.Equals(Path.GetFileName(strArrArg[intArg]), AR_Path.strAppFileName, StringComparison.OrdinalIgnoreCase))
                    {
                        return true;
                    }
                }
            }
            catch (Exception)
            {
                // The process ended or can't be read: it is not counted.
            }
            // Reached for non-mono processes, for those with no matching argument, and after any
            // exception.
            return false;
        }

        //取得此應用程式版本
        public static int PM1_GetClientVersion()
        {
            /* 取得Client版本 */
            try
            {
                // The version comes from the file version resource of the running assembly's file.
                // A null FileVersion or an empty Location throws into the catch.
                AR_Parameter.strAppVersion = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion.ToString();

                string[] strArrVersion = AR_Parameter.strAppVersion.Split('.');
                string strAppVersionTemp = strArrVersion[0].PadLeft(2, '0') + strArrVersion[1].PadLeft(2, '0')
                    + strArrVersion[2].PadLeft(2, '0') + strArrVersion[3].PadLeft(3, '0');

                // Padding never shortens a part, so a part longer than its width makes the packed
                // number longer. A result above int.MaxValue makes int.Parse throw into the catch.
                AR_Parameter.intAppVersion = int.Parse(strAppVersionTemp);
            }
            catch (Exception ex)
            {
                // The message box is shown even though the logger is already running, so the user
                // sees the failure as well. The method then returns -1 to PM_Init.
                MessageBox.Show(PM_GetStringFromResource("strMsgGeneral_ErrCheckClientVer") + ", error = " + ex.Message, 
                    AR_Parameter.strAppName, MessageBoxButtons.OK, MessageBoxIcon.Error);

                AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, 0,
                    "Init: Parameter initialize: exception, " + ex.Message);

                return -1;
            }

            return 0;
        }

    }
}
