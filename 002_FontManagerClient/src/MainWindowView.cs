/*
 * Builds the whole window tree in code: InitializeComponent creates each control kept in the
 * fields below, nests it, places it by Grid row or column, DockPanel side or ZIndex, and sets the
 * root Border as the window Content. The root Grid stacks the main layout, the log-in layout, the
 * hello and goodbye layouts, the tutorial Popup, a transparent mask and eight resize Thumbs, so
 * later children draw above earlier ones. The fields stay null until InitializeComponent runs.
 * Nothing here sets Visibility, text, styles or event handlers, so every layout is created at once
 * and overlaps the others.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Shapes;

namespace FontManagerClient
{
    public partial class MainWindow : Window
    {
        #region 窗体控件

        #region 主窗体结构
        /// <summary>
        /// Root of the tree and the window Content; its only child is the UI_MainWindow Grid.
        /// </summary>
        internal Border UI_MainWindow_Border;
        /// <summary>
        /// Grid with no rows or columns, so each layout added to it fills the whole window. Child
        /// order gives draw order: main, log-in, hello, goodbye, popup, mask, then the thumbs.
        /// </summary>
        internal Grid UI_MainWindow;
        /// <summary>
        /// Two-by-two grid, with row 0 and column 0 Auto and the rest star. Title area sits at
        /// (0,0), top area at (0,1), left area at (1,0) and body area at (1,1), so the Auto column
        /// is as wide as the wider of the title and left areas.
        /// </summary>
        internal Grid UI_MainWindow_MainLayout;
        internal Grid UI_MainWindow_TitleArea;
        internal Image UI_MainWindow_TitleArea_AppTitleIcon;
        /// <summary>
        /// Five columns: column 0 is star and holds the search box, and columns 1 to 4 are Auto and
        /// hold the sample-size block, the wait icon border, the function block and the system
        /// block. The search box gets whatever width the other four leave.
        /// </summary>
        internal Grid UI_MainWindow_TopArea;
        internal TextBox UI_MainWindow_TopArea_SearchTextBox;
        internal StackPanel UI_MainWindow_TopArea_FontSampleSizeBlock;
        internal Image UI_MainWindow_TopArea_FontSampleSizeBlock_Icon;
        /// <summary>
        /// Second of four children in a horizontal StackPanel: icon, slider, number label, unit
        /// label.
        /// </summary>
        internal Slider UI_MainWindow_TopArea_FontSampleSizeBlock_Slider;
        internal Label UI_MainWindow_TopArea_FontSampleSizeBlock_NumLabel;
        internal Label UI_MainWindow_TopArea_FontSampleSizeBlock_UnitLabel;
        internal Border UI_MainWindow_TopArea_WaitIcon_Border;
        internal Image UI_MainWindow_TopArea_WaitIcon;
        internal StackPanel UI_MainWindow_TopArea_FunctionBlock;
        /// <summary>
        /// Only child of the function block, placed in TopArea column 3.
        /// </summary>
        internal Image UI_MainWindow_TopArea_FunctionBlock_WebSocketStatusImage;
        /// <summary>
        /// Minimize, maximize and close buttons, left to right, in TopArea column 4.
        /// </summary>
        internal StackPanel UI_MainWindow_TopArea_SystemBlock;
        internal Button UI_MainWindow_TopArea_SystemBlock_MinimizeButton;
        internal Button UI_MainWindow_TopArea_SystemBlock_MaximizeButton;
        internal Button UI_MainWindow_TopArea_SystemBlock_CloseButton;
        /// <summary>
        /// Four rows: Auto, Auto, star, Auto. The group list is in row 0, the user-group title and
        /// add button share row 1, the scrolling user-group list takes the spare height in row 2,
        /// and the sample-text block stays at the bottom in row 3.
        /// </summary>
        internal Grid UI_MainWindow_LeftArea;
        internal Border UI_MainWindow_LeftArea_FuncGroupList_Border;
        internal StackPanel UI_MainWindow_LeftArea_FuncGroupList;
        /// <summary>
        /// Its ContextMenu holds a load-all item and then an unload-all item; the Favorite toggle
        /// gets the same pair, and the Trial toggle has no menu.
        /// </summary>
        internal ToggleButton UI_MainWindow_LeftArea_FuncGroupList_MyFontGroupToggleButton;
        internal ContextMenu UI_MainWindow_LeftArea_FuncGroupList_MyFontGroupToggleButton_ContextMenu;
        internal MenuItem UI_MainWindow_LeftArea_FuncGroupList_MyFontGroupToggleButton_ContextMenu_LoadAllMenuItem;
        internal MenuItem UI_MainWindow_LeftArea_FuncGroupList_MyFontGroupToggleButton_ContextMenu_UnloadAllMenuItem;
        internal ToggleButton UI_MainWindow_LeftArea_FuncGroupList_FavoriteGroupToggleButton;
        internal ContextMenu UI_MainWindow_LeftArea_FuncGroupList_FavoriteGroupToggleButton_ContextMenu;
        internal MenuItem UI_MainWindow_LeftArea_FuncGroupList_FavoriteGroupToggleButton_ContextMenu_LoadAllMenuItem;
        internal MenuItem UI_MainWindow_LeftArea_FuncGroupList_FavoriteGroupToggleButton_ContextMenu_UnloadAllMenuItem;
        internal ToggleButton UI_MainWindow_LeftArea_FuncGroupList_TrialGroupToggleButton;
        internal ToggleButton UI_MainWindow_LeftArea_UserGroupTitleToggleButton;
        /// <summary>
        /// Shares row 1 with the title toggle and is added after it, so it draws above the toggle
        /// at the right end where they overlap.
        /// </summary>
        internal Button UI_MainWindow_LeftArea_UserGroupAddGroupButton;
        /// <summary>
        /// Holds the add item and then the import item; it is assigned as the button's ContextMenu.
        /// </summary>
        internal ContextMenu UI_MainWindow_LeftArea_UserGroupAddGroupButton_ContextMenu;
        internal MenuItem UI_MainWindow_LeftArea_UserGroupAddGroupButton_ContextMenu_AddGroupMenuItem;
        internal MenuItem UI_MainWindow_LeftArea_UserGroupAddGroupButton_ContextMenu_ImportGroupMenuItem;
        internal ScrollViewer UI_MainWindow_LeftArea_UserGroupList_Scroll;
        internal ItemsControl UI_MainWindow_LeftArea_UserGroupList;
        internal Border UI_MainWindow_LeftArea_FontSampleTextBlock_Border;
        internal Grid UI_MainWindow_LeftArea_FontSampleTextBlock;
        /// <summary>
        /// Items 0 to 8 are added in index order, so ItemN sits at index N of Items and at
        /// SelectedIndex N when chosen.
        /// </summary>
        internal ComboBox UI_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBox;
        internal ComboBoxItem UI_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBoxItem0;
        internal ComboBoxItem UI_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBoxItem1;
        internal ComboBoxItem UI_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBoxItem2;
        internal ComboBoxItem UI_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBoxItem3;
        internal ComboBoxItem UI_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBoxItem4;
        internal ComboBoxItem UI_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBoxItem5;
        internal ComboBoxItem UI_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBoxItem6;
        internal ComboBoxItem UI_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBoxItem7;
        internal ComboBoxItem UI_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBoxItem8;
        /// <summary>
        /// Row 0 is Auto for the two navigation blocks and row 1 is star for the pages.
        /// </summary>
        internal Grid UI_MainWindow_BodyArea;
        /// <summary>
        /// Left-aligned in row 0, while the page-control block is right-aligned in the same row; on
        /// a narrow window the two can overlap.
        /// </summary>
        internal StackPanel UI_MainWindow_BodyArea_NaviBlock_StatusFilterBlock;
        /// <summary>
        /// The three filter toggles come first, then the separator line and the sort combo box,
        /// which gets no items here.
        /// </summary>
        internal ToggleButton UI_MainWindow_BodyArea_NaviBlock_StatusFilterBlock_AllFontToggleButton;
        internal ToggleButton UI_MainWindow_BodyArea_NaviBlock_StatusFilterBlock_LoadedFontToggleButton;
        internal ToggleButton UI_MainWindow_BodyArea_NaviBlock_StatusFilterBlock_NotLoadedFontToggleButton;
        internal Line UI_MainWindow_BodyArea_NaviBlock_StatusFilterBlock_SeparateLine;
        internal ComboBox UI_MainWindow_BodyArea_NaviBlock_StatusFilterBlock_SortMethodComboBox;
        internal StackPanel UI_MainWindow_BodyArea_NaviBlock_PageControlBlock;
        /// <summary>
        /// First of five page toggles: tutorial, setting, news, order, member. Only the last four
        /// have a page in BodyArea; the tutorial content is the Popup.
        /// </summary>
        internal ToggleButton UI_MainWindow_BodyArea_NaviBlock_PageControlBlock_TutorialPageToggleButton;
        internal ToggleButton UI_MainWindow_BodyArea_NaviBlock_PageControlBlock_SettingPageToggleButton;
        internal ToggleButton UI_MainWindow_BodyArea_NaviBlock_PageControlBlock_NewsPageToggleButton;
        internal ToggleButton UI_MainWindow_BodyArea_NaviBlock_PageControlBlock_OrderPageToggleButton;
        internal ToggleButton UI_MainWindow_BodyArea_NaviBlock_PageControlBlock_MemberPageToggleButton;
        /// <summary>
        /// The setting, news, order, member and font pages all go into BodyArea row 1 in that
        /// order. The font page is added last but lies below the rest (ZIndex -1), so a shown page
        /// covers it.
        /// </summary>
        internal Grid UI_MainWindow_BodyArea_SettingPage;
        internal DockPanel UI_MainWindow_BodyArea_SettingPage_PageTitleBlock;
        internal Label UI_MainWindow_BodyArea_SettingPage_PageTitleBlock_PageTitleLabel;
        internal ScrollViewer UI_MainWindow_BodyArea_SettingPage_SettingList_Scroll;
        /// <summary>
        /// Items are added directly: language, import, theme, startup, network, cache and notify
        /// borders, then the analysis button, eight entries in all.
        /// </summary>
        internal ItemsControl UI_MainWindow_BodyArea_SettingPage_SettingList;
        internal Border UI_MainWindow_BodyArea_SettingPage_SettingList_LanguageSettingItem_Border;
        /// <summary>
        /// Each setting Grid has no columns, so its name, value and control share one cell and are
        /// set apart only by alignment (the control is right-aligned) and any margins that styles
        /// add.
        /// </summary>
        internal Grid UI_MainWindow_BodyArea_SettingPage_SettingList_LanguageSettingItem;
        internal TextBlock UI_MainWindow_BodyArea_SettingPage_SettingList_LanguageSettingItem_NameTextBlock;
        /// <summary>
        /// Right-aligned in the language item; it gets no items here.
        /// </summary>
        internal ComboBox UI_MainWindow_BodyArea_SettingPage_SettingList_LanguageSettingItem_ValueComboBox;
        internal Border UI_MainWindow_BodyArea_SettingPage_SettingList_ImportSettingItem_Border;
        internal Grid UI_MainWindow_BodyArea_SettingPage_SettingList_ImportSettingItem;
        internal TextBlock UI_MainWindow_BodyArea_SettingPage_SettingList_ImportSettingItem_NameTextBlock;
        internal TextBlock UI_MainWindow_BodyArea_SettingPage_SettingList_ImportSettingItem_ValueTextBlock;
        internal Button UI_MainWindow_BodyArea_SettingPage_SettingList_ImportSettingItem_RunButton;
        internal Border UI_MainWindow_BodyArea_SettingPage_SettingList_ThemeSettingItem_Border;
        internal Grid UI_MainWindow_BodyArea_SettingPage_SettingList_ThemeSettingItem;
        internal TextBlock UI_MainWindow_BodyArea_SettingPage_SettingList_ThemeSettingItem_NameTextBlock;
        internal TextBlock UI_MainWindow_BodyArea_SettingPage_SettingList_ThemeSettingItem_ValueTextBlock;
        internal ToggleButton UI_MainWindow_BodyArea_SettingPage_SettingList_ThemeSettingItem_SwitchToggleButton;
        internal Border UI_MainWindow_BodyArea_SettingPage_SettingList_StartUpSettingItem_Border;
        internal Grid UI_MainWindow_BodyArea_SettingPage_SettingList_StartUpSettingItem;
        internal TextBlock UI_MainWindow_BodyArea_SettingPage_SettingList_StartUpSettingItem_NameTextBlock;
        internal TextBlock UI_MainWindow_BodyArea_SettingPage_SettingList_StartUpSettingItem_ValueTextBlock;
        internal ToggleButton UI_MainWindow_BodyArea_SettingPage_SettingList_StartUpSettingItem_SwitchToggleButton;
        internal Border UI_MainWindow_BodyArea_SettingPage_SettingList_NetworkSettingItem_Border;
        internal Grid UI_MainWindow_BodyArea_SettingPage_SettingList_NetworkSettingItem;
        internal TextBlock UI_MainWindow_BodyArea_SettingPage_SettingList_NetworkSettingItem_NameTextBlock;
        internal TextBlock UI_MainWindow_BodyArea_SettingPage_SettingList_NetworkSettingItem_ValueTextBlock;
        internal Button UI_MainWindow_BodyArea_SettingPage_SettingList_NetworkSettingItem_RunButton;
        internal Border UI_MainWindow_BodyArea_SettingPage_SettingList_CacheSettingItem_Border;
        internal Grid UI_MainWindow_BodyArea_SettingPage_SettingList_CacheSettingItem;
        internal TextBlock UI_MainWindow_BodyArea_SettingPage_SettingList_CacheSettingItem_NameTextBlock;
        internal TextBlock UI_MainWindow_BodyArea_SettingPage_SettingList_CacheSettingItem_ValueTextBlock;
        internal Button UI_MainWindow_BodyArea_SettingPage_SettingList_CacheSettingItem_RunButton;
        internal Border UI_MainWindow_BodyArea_SettingPage_SettingList_NotifySettingItem_Border;
        internal Grid UI_MainWindow_BodyArea_SettingPage_SettingList_NotifySettingItem;
        internal TextBlock UI_MainWindow_BodyArea_SettingPage_SettingList_NotifySettingItem_NameTextBlock;
        internal TextBlock UI_MainWindow_BodyArea_SettingPage_SettingList_NotifySettingItem_ValueTextBlock;
        internal ToggleButton UI_MainWindow_BodyArea_SettingPage_SettingList_NotifySettingItem_SwitchToggleButton;
        /// <summary>
        /// Fourth child of the notify Grid with default Stretch alignment, so it spans the item's
        /// cell and draws above the name, value and switch unless it is sized elsewhere.
        /// </summary>
        internal TextBox UI_MainWindow_BodyArea_SettingPage_SettingList_NotifySettingItem_DetailValueTextBox;
        /// <summary>
        /// Added to the list as a bare Button, with no Border and Grid around it as the other
        /// settings have.
        /// </summary>
        internal Button UI_MainWindow_BodyArea_SettingPage_SettingList_AnalysisSettingItem;
        internal Grid UI_MainWindow_BodyArea_NewsPage;
        internal DockPanel UI_MainWindow_BodyArea_NewsPage_PageTitleBlock;
        internal Label UI_MainWindow_BodyArea_NewsPage_PageTitleBlock_PageTitleLabel;
        /// <summary>
        /// Fixed at 16 by 16 with a gray background and docked right. It is added before the title
        /// label, so the label, as the DockPanel's last child, fills the rest of the bar.
        /// </summary>
        internal OBVERO_TwoPicToggleButton UI_MainWindow_BodyArea_NewsPage_PageTitleBlock_ViewModeButton;
        internal ScrollViewer UI_MainWindow_BodyArea_NewsPage_NewsList_Scroll;
        internal ItemsControl UI_MainWindow_BodyArea_NewsPage_NewsList;
        /// <summary>
        /// Row 0 holds the title label and the right-aligned control border; row 1 holds the list
        /// scroll and then the top mask, which is added later and draws above the list.
        /// </summary>
        internal Grid UI_MainWindow_BodyArea_OrderPage;
        internal Label UI_MainWindow_BodyArea_OrderPage_PageTitleLabel;
        internal Border UI_MainWindow_BodyArea_OrderPage_PageControlBlock_Border;
        internal StackPanel UI_MainWindow_BodyArea_OrderPage_PageControlBlock;
        internal Button UI_MainWindow_BodyArea_OrderPage_PageControlBlock_RefreshButton;
        /// <summary>
        /// Divider between the refresh button and the website button in the control StackPanel.
        /// </summary>
        internal Line UI_MainWindow_BodyArea_OrderPage_PageControlBlick_SplitLine;
        internal Button UI_MainWindow_BodyArea_OrderPage_PageControlBlock_WebsiteButton;
        internal ToggleButton UI_MainWindow_BodyArea_OrderPage_PageControlBlock_AutoActivateButton;
        internal ScrollViewer UI_MainWindow_BodyArea_OrderPage_OrderList_Scroll;
        internal ItemsControl UI_MainWindow_BodyArea_OrderPage_OrderList;
        /// <summary>
        /// Border around the loading image, in the same row as the order list and drawn above it.
        /// </summary>
        internal Border UI_MainWindow_BodyArea_OrderPage_TopMask;
        internal Image UI_MainWindow_BodyArea_OrderPage_TopMask_LoadingImage;
        /// <summary>
        /// Three rows: Auto title block, Auto member image, star scrolling info list.
        /// </summary>
        internal Grid UI_MainWindow_BodyArea_MemberPage;
        internal DockPanel UI_MainWindow_BodyArea_MemberPage_PageTitleBlock;
        internal Label UI_MainWindow_BodyArea_MemberPage_PageTitleBlock_PageTitleLabel;
        internal Image UI_MainWindow_BodyArea_MemberPage_MemberImage;
        internal ScrollViewer UI_MainWindow_BodyArea_MemberPage_InfoList_Scroll;
        internal ItemsControl UI_MainWindow_BodyArea_MemberPage_InfoList;
        /// <summary>
        /// One row that holds nickname, account and the log-out button in a single Grid with no
        /// columns. The top margins of the name and value styles stack nickname over account.
        /// </summary>
        internal Border UI_MainWindow_BodyArea_MemberPage_InfoList_AccountRow_Border;
        internal Grid UI_MainWindow_BodyArea_MemberPage_InfoList_AccountRow;
        internal Grid UI_MainWindow_BodyArea_MemberPage_InfoList_DeviceNicknameItem;
        internal TextBlock UI_MainWindow_BodyArea_MemberPage_InfoList_DeviceNicknameItem_NameTextBlock;
        internal TextBlock UI_MainWindow_BodyArea_MemberPage_InfoList_DeviceNicknameItem_ValueTextBlock;
        /// <summary>
        /// Third TextBlock in the nickname Grid, with no alignment set here.
        /// </summary>
        internal TextBlock UI_MainWindow_BodyArea_MemberPage_InfoList_DeviceNicknameItem_EditTextBlock;
        internal Grid UI_MainWindow_BodyArea_MemberPage_InfoList_AccountItem;
        internal TextBlock UI_MainWindow_BodyArea_MemberPage_InfoList_AccountItem_NameTextBlock;
        internal TextBlock UI_MainWindow_BodyArea_MemberPage_InfoList_AccountItem_ValueTextBlock;
        /// <summary>
        /// Right-aligned third child of the account row, after the nickname and account grids.
        /// </summary>
        internal Button UI_MainWindow_BodyArea_MemberPage_InfoList_LogOutButton;
        internal Grid UI_MainWindow_BodyArea_MemberPage_InfoList_ManualItem;
        internal TextBlock UI_MainWindow_BodyArea_MemberPage_InfoList_ManualItem_NameTextBlock;
        internal TextBlock UI_MainWindow_BodyArea_MemberPage_InfoList_ManualItem_ValueTextBlock;
        internal Grid UI_MainWindow_BodyArea_MemberPage_InfoList_VersionItem;
        internal TextBlock UI_MainWindow_BodyArea_MemberPage_InfoList_VersionItem_NameTextBlock;
        internal TextBlock UI_MainWindow_BodyArea_MemberPage_InfoList_VersionItem_ValueTextBlock;
        /// <summary>
        /// Right-aligned with default vertical alignment, so it sits at the top right of the
        /// version item, while the history link below is pinned to the bottom right.
        /// </summary>
        internal TextBlock UI_MainWindow_BodyArea_MemberPage_InfoList_VersionItem_CheckLinkTextBlock;
        internal TextBlock UI_MainWindow_BodyArea_MemberPage_InfoList_VersionItem_HistoryLinkTextBlock;
        internal Grid UI_MainWindow_BodyArea_MemberPage_InfoList_ContactItem;
        internal TextBlock UI_MainWindow_BodyArea_MemberPage_InfoList_ContactItem_NameTextBlock;
        internal TextBlock UI_MainWindow_BodyArea_MemberPage_InfoList_ContactItem_ValueTextBlock;
        internal Grid UI_MainWindow_BodyArea_MemberPage_InfoList_FeedbackItem;
        internal TextBlock UI_MainWindow_BodyArea_MemberPage_InfoList_FeedbackItem_NameTextBlock;
        internal TextBlock UI_MainWindow_BodyArea_MemberPage_InfoList_FeedbackItem_ValueTextBlock;
        /// <summary>
        /// Wraps the message box; it and the right-aligned send button share the feedback Grid's
        /// single cell with the name and value.
        /// </summary>
        internal Border UI_MainWindow_BodyArea_MemberPage_InfoList_FeedbackItem_MessageTextBox_Border;
        internal TextBox UI_MainWindow_BodyArea_MemberPage_InfoList_FeedbackItem_MessageTextBox;
        internal Button UI_MainWindow_BodyArea_MemberPage_InfoList_FeedbackItem_RunButton;
        internal Grid UI_MainWindow_BodyArea_MemberPage_InfoList_CopyrightItem;
        internal TextBlock UI_MainWindow_BodyArea_MemberPage_InfoList_CopyrightItem_NameTextBlock;
        internal TextBlock UI_MainWindow_BodyArea_MemberPage_InfoList_CopyrightItem_ValueTextBlock;
        /// <summary>
        /// Filter scroll docked left, then the expand toggle docked left beside it, then the font
        /// list area, which as the last child fills what remains.
        /// </summary>
        internal DockPanel UI_MainWindow_BodyArea_FontPage;
        internal ScrollViewer UI_MainWindow_BodyArea_FontPage_FontFilterBar_Scroll;
        /// <summary>
        /// Children in order: basic title border, basic list, feeling title toggle, tag list,
        /// advanced title toggle, advanced list.
        /// </summary>
        internal StackPanel UI_MainWindow_BodyArea_FontPage_FontFilterBar;
        internal Border UI_MainWindow_BodyArea_FontPage_FontFilterBar_BasicSectionTitleLabel_Border;
        internal Label UI_MainWindow_BodyArea_FontPage_FontFilterBar_BasicSectionTitleLabel;
        internal ItemsControl UI_MainWindow_BodyArea_FontPage_FontFilterBar_BasicFilterList;
        internal ToggleButton UI_MainWindow_BodyArea_FontPage_FontFilterBar_FeelingSectionTitleToggleButton;
        internal ItemsControl UI_MainWindow_BodyArea_FontPage_FontFilterBar_TagFilterList;
        internal ToggleButton UI_MainWindow_BodyArea_FontPage_FontFilterBar_AdvancedSectionTitleToggleButton;
        internal ItemsControl UI_MainWindow_BodyArea_FontPage_FontFilterBar_AdvancedFilterList;
        internal ToggleButton UI_MainWindow_BodyArea_FontPage_FontFilterBarExpandToggleButton;
        /// <summary>
        /// Grid with no rows: the top-aligned progress bar, the list and the mask share one cell,
        /// and later children draw above earlier ones.
        /// </summary>
        internal Grid UI_MainWindow_BodyArea_FontPage_FontListArea;
        /// <summary>
        /// Added before the ListView, so where the two overlap the list draws over it.
        /// </summary>
        internal ProgressBar UI_MainWindow_BodyArea_FontPage_TotalProgressBar;
        internal ListView UI_MainWindow_BodyArea_FontPage_FontList;
        /// <summary>
        /// Added last in the list area, so it covers the ListView and progress bar.
        /// </summary>
        internal Border UI_MainWindow_BodyArea_FontPage_FontList_TopMask;
        internal Image UI_MainWindow_BodyArea_FontPage_FontList_TopMask_LoadingImage;
        #endregion

        #region 登录界面
        /// <summary>
        /// Row 0 is Auto for the top area and row 1 is star for the form.
        /// </summary>
        internal Grid UI_MainWindow_LogInLayout;
        /// <summary>
        /// Grid with no columns: the icon is left-aligned, the function block centered and the
        /// system block right-aligned in one cell.
        /// </summary>
        internal Grid UI_LogInLayout_TopArea;
        internal Image UI_LogInLayout_TopArea_AppTitleIcon;
        internal StackPanel UI_LogInLayout_TopArea_FunctionBlock;
        /// <summary>
        /// First of two buttons in the centered function block, with the tutorial button after it.
        /// </summary>
        internal Button UI_LogInLayout_TopArea_FunctionBlock_NetworkButton;
        internal Button UI_LogInLayout_TopArea_FunctionBlock_TutorialButton;
        internal StackPanel UI_LogInLayout_TopArea_SystemBlock;
        internal Button UI_LogInLayout_TopArea_SystemBlock_MinimizeButton;
        internal Button UI_LogInLayout_TopArea_SystemBlock_MaximizeButton;
        internal Button UI_LogInLayout_TopArea_SystemBlock_CloseButton;
        internal Grid UI_LogInLayout_BodyArea;
        internal Label UI_LogInLayout_BodyArea_PageTitleLabel;
        internal Label UI_LogInLayout_BodyArea_Email_NameLabel;
        internal TextBox UI_LogInLayout_BodyArea_Email_ValueTextBox;
        internal Label UI_LogInLayout_BodyArea_Password_NameLabel;
        internal PasswordBox UI_LogInLayout_BodyArea_Password_ValueTextBox;
        internal Label UI_LogInLayout_BodyArea_DeviceNickName_NameLabel;
        internal TextBox UI_LogInLayout_BodyArea_DeviceNickName_ValueTextBox;
        /// <summary>
        /// Forgot-password link, separator label and register link, left to right.
        /// </summary>
        internal StackPanel UI_LogInLayout_BodyArea_ExternalLink;
        internal TextBlock UI_LogInLayout_BodyArea_ForgetPasswordLink;
        internal Label UI_LogInLayout_BodyArea_TextSeparator;
        internal TextBlock UI_LogInLayout_BodyArea_RegisterLink;
        internal Button UI_LogInLayout_BodyArea_OkButton;
        internal Label UI_LogInLayout_BodyArea_CopyrightText;
        #endregion

        #region 加载界面
        /// <summary>
        /// Column 0 is Auto for the left area and column 1 is star for the picture.
        /// </summary>
        internal Grid UI_MainWindow_HelloLayout;
        /// <summary>
        /// Grid with no rows: the icon is top-aligned, the progress text centered, and the progress
        /// bar and job label are both bottom-aligned, so those two overlap unless margins set them
        /// apart.
        /// </summary>
        internal Grid UI_HelloLayout_LeftArea;
        internal Image UI_HelloLayout_LeftArea_AppTitleIcon;
        internal StackPanel UI_HelloLayout_LeftArea_ProgressText;
        /// <summary>
        /// Number and unit labels sit side by side in a horizontal StackPanel.
        /// </summary>
        internal Label UI_HelloLayout_LeftArea_ProgressNum;
        internal Label UI_HelloLayout_LeftArea_ProgressUnit;
        internal ProgressBar UI_HelloLayout_LeftArea_ProgressBar;
        internal Label UI_HelloLayout_LeftArea_ProgressJob;
        internal Image UI_HelloLayout_PicArea;
        #endregion

        #region 退出界面
        /// <summary>
        /// Built the same way as the hello layout: an Auto left area with icon, progress text, bar
        /// and job label, and a star picture column.
        /// </summary>
        internal Grid UI_MainWindow_GoodbyeLayout;
        internal Grid UI_GoodbyeLayout_LeftArea;
        internal Image UI_GoodbyeLayout_LeftArea_AppTitleIcon;
        internal StackPanel UI_GoodbyeLayout_LeftArea_ProgressText;
        internal Label UI_GoodbyeLayout_LeftArea_ProgressNum;
        internal Label UI_GoodbyeLayout_LeftArea_ProgressUnit;
        internal ProgressBar UI_GoodbyeLayout_LeftArea_ProgressBar;
        internal Label UI_GoodbyeLayout_LeftArea_ProgressJob;
        internal Image UI_GoodbyeLayout_PicArea;
        #endregion

        #region 教程窗体结构
        /// <summary>
        /// Child of the root Grid; its content appears only while IsOpen is true, and nothing here
        /// sets IsOpen, so it starts closed.
        /// </summary>
        internal Popup UI_MainWindow_TutorialPage_Popup;
        internal Border UI_MainWindow_TutorialPage_Border;
        internal Grid UI_MainWindow_TutorialPage;
        /// <summary>
        /// Shares one cell with the left-aligned previous button and the right-aligned next button,
        /// which are added after it and draw above the image.
        /// </summary>
        internal Image UI_MainWindow_TutorialPage_StepImage;
        internal Button UI_MainWindow_TutorialPage_PrevButton;
        /// <summary>
        /// Set as the previous button's Content; no Data geometry is given here.
        /// </summary>
        internal Path UI_MainWindow_TutorialPage_PrevButton_IconPath;
        internal Button UI_MainWindow_TutorialPage_NextButton;
        internal Path UI_MainWindow_TutorialPage_NextButton_IconPath;
        #endregion

        #region 通用布局
        /// <summary>
        /// Filled with Transparent rather than left null, so it takes hit tests. It stretches over
        /// every layout added before it and catches their mouse input while visible; the thumbs are
        /// added after it and stay above it.
        /// </summary>
        internal Rectangle UI_MainWindow_TopMaskRectangle;
        /// <summary>
        /// Edge thumbs are 4 wide or high and stretch along the other axis; each shows a resize
        /// cursor for its direction.
        /// </summary>
        internal Thumb UI_MainWindow_WestBorderThumb;
        internal Thumb UI_MainWindow_EastBorderThumb;
        internal Thumb UI_MainWindow_NorthBorderThumb;
        internal Thumb UI_MainWindow_SouthBorderThumb;
        /// <summary>
        /// Corner thumbs are 6 by 6 and are added after the edge thumbs, so they draw above them
        /// where an edge meets a corner.
        /// </summary>
        internal Thumb UI_MainWindow_NorthWestCornorThumb;
        internal Thumb UI_MainWindow_NorthEastCornorThumb;
        internal Thumb UI_MainWindow_SouthWestCornorThumb;
        internal Thumb UI_MainWindow_SouthEastCornorThumb;
        #endregion

        #endregion

        #region 布局快速结构化
        /// <summary>
        /// The order of Children.Add calls sets draw order within each Grid. In the root Grid,
        /// index 0 is the main layout, 1 to 3 are the log-in, hello and goodbye layouts, 4 is the
        /// popup, 5 is the mask and 6 to 13 are the thumbs, so the thumbs are hit first. A second
        /// call builds a fresh tree, replaces Content and reassigns every field.
        /// </summary>
        public void InitializeComponent()
        {
            // 窗体外框
            UI_MainWindow_Border = new Border();
            UI_MainWindow = new Grid();
            UI_MainWindow_Border.Child = UI_MainWindow;
            Content = UI_MainWindow_Border;

            // 主界面
            UI_MainWindow_MainLayout = new Grid();
            UI_MainWindow_MainLayout.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            UI_MainWindow_MainLayout.RowDefinitions.Add(new RowDefinition());
            UI_MainWindow_MainLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            UI_MainWindow_MainLayout.ColumnDefinitions.Add(new ColumnDefinition());
            UI_MainWindow.Children.Add(UI_MainWindow_MainLayout);

            // 标题区
            UI_MainWindow_TitleArea = new Grid();
            UI_MainWindow_TitleArea_AppTitleIcon = new Image();
            UI_MainWindow_TitleArea.Children.Add(UI_MainWindow_TitleArea_AppTitleIcon);
            Grid.SetRow(UI_MainWindow_TitleArea, 0);
            Grid.SetColumn(UI_MainWindow_TitleArea, 0);
            UI_MainWindow_MainLayout.Children.Add(UI_MainWindow_TitleArea);

            // 顶部区
            UI_MainWindow_TopArea = new Grid();
            UI_MainWindow_TopArea.ColumnDefinitions.Add(new ColumnDefinition());
            UI_MainWindow_TopArea.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            UI_MainWindow_TopArea.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            UI_MainWindow_TopArea.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            UI_MainWindow_TopArea.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            Grid.SetRow(UI_MainWindow_TopArea, 0);
            Grid.SetColumn(UI_MainWindow_TopArea, 1);
            UI_MainWindow_MainLayout.Children.Add(UI_MainWindow_TopArea);

            UI_MainWindow_TopArea_SearchTextBox = new TextBox();
            Grid.SetColumn(UI_MainWindow_TopArea_SearchTextBox, 0);
            UI_MainWindow_TopArea.Children.Add(UI_MainWindow_TopArea_SearchTextBox);

            UI_MainWindow_TopArea_FontSampleSizeBlock = new StackPanel { Orientation = Orientation.Horizontal };
            UI_MainWindow_TopArea_FontSampleSizeBlock_Icon = new Image();
            UI_MainWindow_TopArea_FontSampleSizeBlock_Slider = new Slider();
            UI_MainWindow_TopArea_FontSampleSizeBlock_NumLabel = new Label();
            UI_MainWindow_TopArea_FontSampleSizeBlock_UnitLabel = new Label();
            UI_MainWindow_TopArea_FontSampleSizeBlock.Children.Add(UI_MainWindow_TopArea_FontSampleSizeBlock_Icon);
            UI_MainWindow_TopArea_FontSampleSizeBlock.Children.Add(UI_MainWindow_TopArea_FontSampleSizeBlock_Slider);
            UI_MainWindow_TopArea_FontSampleSizeBlock.Children.Add(UI_MainWindow_TopArea_FontSampleSizeBlock_NumLabel);
            UI_MainWindow_TopArea_FontSampleSizeBlock.Children.Add(UI_MainWindow_TopArea_FontSampleSizeBlock_UnitLabel);
            Grid.SetColumn(UI_MainWindow_TopArea_FontSampleSizeBlock, 1);
            UI_MainWindow_TopArea.Children.Add(UI_MainWindow_TopArea_FontSampleSizeBlock);

            UI_MainWindow_TopArea_WaitIcon_Border = new Border();
            UI_MainWindow_TopArea_WaitIcon = new Image();
            UI_MainWindow_TopArea_WaitIcon_Border.Child = UI_MainWindow_TopArea_WaitIcon;
            Grid.SetColumn(UI_MainWindow_TopArea_WaitIcon_Border, 2);
            UI_MainWindow_TopArea.Children.Add(UI_MainWindow_TopArea_WaitIcon_Border);

            UI_MainWindow_TopArea_FunctionBlock = new StackPanel { Orientation = Orientation.Horizontal };
            UI_MainWindow_TopArea_FunctionBlock_WebSocketStatusImage = new Image();
            UI_MainWindow_TopArea_FunctionBlock.Children.Add(UI_MainWindow_TopArea_FunctionBlock_WebSocketStatusImage);
            Grid.SetColumn(UI_MainWindow_TopArea_FunctionBlock, 3);
            UI_MainWindow_TopArea.Children.Add(UI_MainWindow_TopArea_FunctionBlock);

            UI_MainWindow_TopArea_SystemBlock = new StackPanel { Orientation = Orientation.Horizontal };
            UI_MainWindow_TopArea_SystemBlock_MinimizeButton = new Button();
            UI_MainWindow_TopArea_SystemBlock_MaximizeButton = new Button();
            UI_MainWindow_TopArea_SystemBlock_CloseButton = new Button();
            UI_MainWindow_TopArea_SystemBlock.Children.Add(UI_MainWindow_TopArea_SystemBlock_MinimizeButton);
            UI_MainWindow_TopArea_SystemBlock.Children.Add(UI_MainWindow_TopArea_SystemBlock_MaximizeButton);
            UI_MainWindow_TopArea_SystemBlock.Children.Add(UI_MainWindow_TopArea_SystemBlock_CloseButton);
            Grid.SetColumn(UI_MainWindow_TopArea_SystemBlock, 4);
            UI_MainWindow_TopArea.Children.Add(UI_MainWindow_TopArea_SystemBlock);

            // 左侧区
            UI_MainWindow_LeftArea = new Grid();
            UI_MainWindow_LeftArea.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            UI_MainWindow_LeftArea.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            UI_MainWindow_LeftArea.RowDefinitions.Add(new RowDefinition());
            UI_MainWindow_LeftArea.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            Grid.SetRow(UI_MainWindow_LeftArea, 1);
            Grid.SetColumn(UI_MainWindow_LeftArea, 0);
            UI_MainWindow_MainLayout.Children.Add(UI_MainWindow_LeftArea);

            UI_MainWindow_LeftArea_FuncGroupList_Border = new Border();
            UI_MainWindow_LeftArea_FuncGroupList = new StackPanel();
            UI_MainWindow_LeftArea_FuncGroupList_Border.Child = UI_MainWindow_LeftArea_FuncGroupList;

            UI_MainWindow_LeftArea_FuncGroupList_MyFontGroupToggleButton = new ToggleButton();
            UI_MainWindow_LeftArea_FuncGroupList_MyFontGroupToggleButton_ContextMenu = new ContextMenu();
            UI_MainWindow_LeftArea_FuncGroupList_MyFontGroupToggleButton_ContextMenu_LoadAllMenuItem = new MenuItem();
            UI_MainWindow_LeftArea_FuncGroupList_MyFontGroupToggleButton_ContextMenu_UnloadAllMenuItem = new MenuItem();
            UI_MainWindow_LeftArea_FuncGroupList_MyFontGroupToggleButton_ContextMenu.Items.Add(UI_MainWindow_LeftArea_FuncGroupList_MyFontGroupToggleButton_ContextMenu_LoadAllMenuItem);
            UI_MainWindow_LeftArea_FuncGroupList_MyFontGroupToggleButton_ContextMenu.Items.Add(UI_MainWindow_LeftArea_FuncGroupList_MyFontGroupToggleButton_ContextMenu_UnloadAllMenuItem);
            UI_MainWindow_LeftArea_FuncGroupList_MyFontGroupToggleButton.ContextMenu = UI_MainWindow_LeftArea_FuncGroupList_MyFontGroupToggleButton_ContextMenu;
            UI_MainWindow_LeftArea_FuncGroupList.Children.Add(UI_MainWindow_LeftArea_FuncGroupList_MyFontGroupToggleButton);

            UI_MainWindow_LeftArea_FuncGroupList_FavoriteGroupToggleButton = new ToggleButton();
            UI_MainWindow_LeftArea_FuncGroupList_FavoriteGroupToggleButton_ContextMenu = new ContextMenu();
            UI_MainWindow_LeftArea_FuncGroupList_FavoriteGroupToggleButton_ContextMenu_LoadAllMenuItem = new MenuItem();
            UI_MainWindow_LeftArea_FuncGroupList_FavoriteGroupToggleButton_ContextMenu_UnloadAllMenuItem = new MenuItem();
            UI_MainWindow_LeftArea_FuncGroupList_FavoriteGroupToggleButton_ContextMenu.Items.Add(UI_MainWindow_LeftArea_FuncGroupList_FavoriteGroupToggleButton_ContextMenu_LoadAllMenuItem);
            UI_MainWindow_LeftArea_FuncGroupList_FavoriteGroupToggleButton_ContextMenu.Items.Add(UI_MainWindow_LeftArea_FuncGroupList_FavoriteGroupToggleButton_ContextMenu_UnloadAllMenuItem);
            UI_MainWindow_LeftArea_FuncGroupList_FavoriteGroupToggleButton.ContextMenu = UI_MainWindow_LeftArea_FuncGroupList_FavoriteGroupToggleButton_ContextMenu;
            UI_MainWindow_LeftArea_FuncGroupList.Children.Add(UI_MainWindow_LeftArea_FuncGroupList_FavoriteGroupToggleButton);

            UI_MainWindow_LeftArea_FuncGroupList_TrialGroupToggleButton = new ToggleButton();
            UI_MainWindow_LeftArea_FuncGroupList.Children.Add(UI_MainWindow_LeftArea_FuncGroupList_TrialGroupToggleButton);

            Grid.SetRow(UI_MainWindow_LeftArea_FuncGroupList_Border, 0);
            UI_MainWindow_LeftArea.Children.Add(UI_MainWindow_LeftArea_FuncGroupList_Border);

            UI_MainWindow_LeftArea_UserGroupTitleToggleButton = new ToggleButton();
            Grid.SetRow(UI_MainWindow_LeftArea_UserGroupTitleToggleButton, 1);
            UI_MainWindow_LeftArea.Children.Add(UI_MainWindow_LeftArea_UserGroupTitleToggleButton);

            UI_MainWindow_LeftArea_UserGroupAddGroupButton = new Button { HorizontalAlignment = HorizontalAlignment.Right };
            UI_MainWindow_LeftArea_UserGroupAddGroupButton_ContextMenu = new ContextMenu();
            UI_MainWindow_LeftArea_UserGroupAddGroupButton_ContextMenu_AddGroupMenuItem = new MenuItem();
            UI_MainWindow_LeftArea_UserGroupAddGroupButton_ContextMenu_ImportGroupMenuItem = new MenuItem();
            UI_MainWindow_LeftArea_UserGroupAddGroupButton_ContextMenu.Items.Add(UI_MainWindow_LeftArea_UserGroupAddGroupButton_ContextMenu_AddGroupMenuItem);
            UI_MainWindow_LeftArea_UserGroupAddGroupButton_ContextMenu.Items.Add(UI_MainWindow_LeftArea_UserGroupAddGroupButton_ContextMenu_ImportGroupMenuItem);
            UI_MainWindow_LeftArea_UserGroupAddGroupButton.ContextMenu = UI_MainWindow_LeftArea_UserGroupAddGroupButton_ContextMenu;
            Grid.SetRow(UI_MainWindow_LeftArea_UserGroupAddGroupButton, 1);
            UI_MainWindow_LeftArea.Children.Add(UI_MainWindow_LeftArea_UserGroupAddGroupButton);

            UI_MainWindow_LeftArea_UserGroupList_Scroll = new ScrollViewer { VerticalScrollBarVisibility = ScrollBarVisibility.Auto };
            UI_MainWindow_LeftArea_UserGroupList = new ItemsControl();
            UI_MainWindow_LeftArea_UserGroupList_Scroll.Content = UI_MainWindow_LeftArea_UserGroupList;
            Grid.SetRow(UI_MainWindow_LeftArea_UserGroupList_Scroll, 2);
            UI_MainWindow_LeftArea.Children.Add(UI_MainWindow_LeftArea_UserGroupList_Scroll);

            UI_MainWindow_LeftArea_FontSampleTextBlock_Border = new Border();
            UI_MainWindow_LeftArea_FontSampleTextBlock = new Grid();
            UI_MainWindow_LeftArea_FontSampleTextBlock_Border.Child = UI_MainWindow_LeftArea_FontSampleTextBlock;
            UI_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBox = new ComboBox();
            UI_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBoxItem0 = new ComboBoxItem();
            UI_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBoxItem1 = new ComboBoxItem();
            UI_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBoxItem2 = new ComboBoxItem();
            UI_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBoxItem3 = new ComboBoxItem();
            UI_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBoxItem4 = new ComboBoxItem();
            UI_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBoxItem5 = new ComboBoxItem();
            UI_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBoxItem6 = new ComboBoxItem();
            UI_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBoxItem7 = new ComboBoxItem();
            UI_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBoxItem8 = new ComboBoxItem();
            UI_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBox.Items.Add(UI_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBoxItem0);
            UI_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBox.Items.Add(UI_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBoxItem1);
            UI_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBox.Items.Add(UI_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBoxItem2);
            UI_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBox.Items.Add(UI_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBoxItem3);
            UI_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBox.Items.Add(UI_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBoxItem4);
            UI_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBox.Items.Add(UI_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBoxItem5);
            UI_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBox.Items.Add(UI_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBoxItem6);
            UI_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBox.Items.Add(UI_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBoxItem7);
            UI_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBox.Items.Add(UI_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBoxItem8);
            UI_MainWindow_LeftArea_FontSampleTextBlock.Children.Add(UI_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBox);
            Grid.SetRow(UI_MainWindow_LeftArea_FontSampleTextBlock_Border, 3);
            UI_MainWindow_LeftArea.Children.Add(UI_MainWindow_LeftArea_FontSampleTextBlock_Border);

            // 主体区
            UI_MainWindow_BodyArea = new Grid();
            UI_MainWindow_BodyArea.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            UI_MainWindow_BodyArea.RowDefinitions.Add(new RowDefinition());
            Grid.SetRow(UI_MainWindow_BodyArea, 1);
            Grid.SetColumn(UI_MainWindow_BodyArea, 1);
            UI_MainWindow_MainLayout.Children.Add(UI_MainWindow_BodyArea);

            UI_MainWindow_BodyArea_NaviBlock_StatusFilterBlock = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Left };
            UI_MainWindow_BodyArea_NaviBlock_StatusFilterBlock_AllFontToggleButton = new ToggleButton();
            UI_MainWindow_BodyArea_NaviBlock_StatusFilterBlock_LoadedFontToggleButton = new ToggleButton();
            UI_MainWindow_BodyArea_NaviBlock_StatusFilterBlock_NotLoadedFontToggleButton = new ToggleButton();
            UI_MainWindow_BodyArea_NaviBlock_StatusFilterBlock_SeparateLine = new Line();
            UI_MainWindow_BodyArea_NaviBlock_StatusFilterBlock_SortMethodComboBox = new ComboBox();
            UI_MainWindow_BodyArea_NaviBlock_StatusFilterBlock.Children.Add(UI_MainWindow_BodyArea_NaviBlock_StatusFilterBlock_AllFontToggleButton);
            UI_MainWindow_BodyArea_NaviBlock_StatusFilterBlock.Children.Add(UI_MainWindow_BodyArea_NaviBlock_StatusFilterBlock_LoadedFontToggleButton);
            UI_MainWindow_BodyArea_NaviBlock_StatusFilterBlock.Children.Add(UI_MainWindow_BodyArea_NaviBlock_StatusFilterBlock_NotLoadedFontToggleButton);
            UI_MainWindow_BodyArea_NaviBlock_StatusFilterBlock.Children.Add(UI_MainWindow_BodyArea_NaviBlock_StatusFilterBlock_SeparateLine);
            UI_MainWindow_BodyArea_NaviBlock_StatusFilterBlock.Children.Add(UI_MainWindow_BodyArea_NaviBlock_StatusFilterBlock_SortMethodComboBox);
            Grid.SetRow(UI_MainWindow_BodyArea_NaviBlock_StatusFilterBlock, 0);
            UI_MainWindow_BodyArea.Children.Add(UI_MainWindow_BodyArea_NaviBlock_StatusFilterBlock);

            UI_MainWindow_BodyArea_NaviBlock_PageControlBlock = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            UI_MainWindow_BodyArea_NaviBlock_PageControlBlock_TutorialPageToggleButton = new ToggleButton();
            UI_MainWindow_BodyArea_NaviBlock_PageControlBlock_SettingPageToggleButton = new ToggleButton();
            UI_MainWindow_BodyArea_NaviBlock_PageControlBlock_NewsPageToggleButton = new ToggleButton();
            UI_MainWindow_BodyArea_NaviBlock_PageControlBlock_OrderPageToggleButton = new ToggleButton();
            UI_MainWindow_BodyArea_NaviBlock_PageControlBlock_MemberPageToggleButton = new ToggleButton();
            UI_MainWindow_BodyArea_NaviBlock_PageControlBlock.Children.Add(UI_MainWindow_BodyArea_NaviBlock_PageControlBlock_TutorialPageToggleButton);
            UI_MainWindow_BodyArea_NaviBlock_PageControlBlock.Children.Add(UI_MainWindow_BodyArea_NaviBlock_PageControlBlock_SettingPageToggleButton);
            UI_MainWindow_BodyArea_NaviBlock_PageControlBlock.Children.Add(UI_MainWindow_BodyArea_NaviBlock_PageControlBlock_NewsPageToggleButton);
            UI_MainWindow_BodyArea_NaviBlock_PageControlBlock.Children.Add(UI_MainWindow_BodyArea_NaviBlock_PageControlBlock_OrderPageToggleButton);
            UI_MainWindow_BodyArea_NaviBlock_PageControlBlock.Children.Add(UI_MainWindow_BodyArea_NaviBlock_PageControlBlock_MemberPageToggleButton);
            Grid.SetRow(UI_MainWindow_BodyArea_NaviBlock_PageControlBlock, 0);
            UI_MainWindow_BodyArea.Children.Add(UI_MainWindow_BodyArea_NaviBlock_PageControlBlock);

            // 设置页
            UI_MainWindow_BodyArea_SettingPage = new Grid();
            UI_MainWindow_BodyArea_SettingPage.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            UI_MainWindow_BodyArea_SettingPage.RowDefinitions.Add(new RowDefinition());
            UI_MainWindow_BodyArea_SettingPage_PageTitleBlock = new DockPanel();
            UI_MainWindow_BodyArea_SettingPage_PageTitleBlock_PageTitleLabel = new Label();
            UI_MainWindow_BodyArea_SettingPage_PageTitleBlock.Children.Add(UI_MainWindow_BodyArea_SettingPage_PageTitleBlock_PageTitleLabel);
            Grid.SetRow(UI_MainWindow_BodyArea_SettingPage_PageTitleBlock, 0);
            UI_MainWindow_BodyArea_SettingPage.Children.Add(UI_MainWindow_BodyArea_SettingPage_PageTitleBlock);
            UI_MainWindow_BodyArea_SettingPage_SettingList_Scroll = new ScrollViewer { VerticalScrollBarVisibility = ScrollBarVisibility.Auto };
            UI_MainWindow_BodyArea_SettingPage_SettingList = new ItemsControl();
            UI_MainWindow_BodyArea_SettingPage_SettingList_Scroll.Content = UI_MainWindow_BodyArea_SettingPage_SettingList;
            Grid.SetRow(UI_MainWindow_BodyArea_SettingPage_SettingList_Scroll, 1);
            UI_MainWindow_BodyArea_SettingPage.Children.Add(UI_MainWindow_BodyArea_SettingPage_SettingList_Scroll);

            UI_MainWindow_BodyArea_SettingPage_SettingList_LanguageSettingItem_Border = new Border();
            UI_MainWindow_BodyArea_SettingPage_SettingList_LanguageSettingItem = new Grid();
            UI_MainWindow_BodyArea_SettingPage_SettingList_LanguageSettingItem_NameTextBlock = new TextBlock();
            UI_MainWindow_BodyArea_SettingPage_SettingList_LanguageSettingItem_ValueComboBox = new ComboBox { HorizontalAlignment = HorizontalAlignment.Right };
            UI_MainWindow_BodyArea_SettingPage_SettingList_LanguageSettingItem.Children.Add(UI_MainWindow_BodyArea_SettingPage_SettingList_LanguageSettingItem_NameTextBlock);
            UI_MainWindow_BodyArea_SettingPage_SettingList_LanguageSettingItem.Children.Add(UI_MainWindow_BodyArea_SettingPage_SettingList_LanguageSettingItem_ValueComboBox);
            UI_MainWindow_BodyArea_SettingPage_SettingList_LanguageSettingItem_Border.Child = UI_MainWindow_BodyArea_SettingPage_SettingList_LanguageSettingItem;
            UI_MainWindow_BodyArea_SettingPage_SettingList.Items.Add(UI_MainWindow_BodyArea_SettingPage_SettingList_LanguageSettingItem_Border);

            UI_MainWindow_BodyArea_SettingPage_SettingList_ImportSettingItem_Border = new Border();
            UI_MainWindow_BodyArea_SettingPage_SettingList_ImportSettingItem = new Grid();
            UI_MainWindow_BodyArea_SettingPage_SettingList_ImportSettingItem_NameTextBlock = new TextBlock();
            UI_MainWindow_BodyArea_SettingPage_SettingList_ImportSettingItem_ValueTextBlock = new TextBlock();
            UI_MainWindow_BodyArea_SettingPage_SettingList_ImportSettingItem_RunButton = new Button { HorizontalAlignment = HorizontalAlignment.Right };
            UI_MainWindow_BodyArea_SettingPage_SettingList_ImportSettingItem.Children.Add(UI_MainWindow_BodyArea_SettingPage_SettingList_ImportSettingItem_NameTextBlock);
            UI_MainWindow_BodyArea_SettingPage_SettingList_ImportSettingItem.Children.Add(UI_MainWindow_BodyArea_SettingPage_SettingList_ImportSettingItem_ValueTextBlock);
            UI_MainWindow_BodyArea_SettingPage_SettingList_ImportSettingItem.Children.Add(UI_MainWindow_BodyArea_SettingPage_SettingList_ImportSettingItem_RunButton);
            UI_MainWindow_BodyArea_SettingPage_SettingList_ImportSettingItem_Border.Child = UI_MainWindow_BodyArea_SettingPage_SettingList_ImportSettingItem;
            UI_MainWindow_BodyArea_SettingPage_SettingList.Items.Add(UI_MainWindow_BodyArea_SettingPage_SettingList_ImportSettingItem_Border);

            UI_MainWindow_BodyArea_SettingPage_SettingList_ThemeSettingItem_Border = new Border();
            UI_MainWindow_BodyArea_SettingPage_SettingList_ThemeSettingItem = new Grid();
            UI_MainWindow_BodyArea_SettingPage_SettingList_ThemeSettingItem_NameTextBlock = new TextBlock();
            UI_MainWindow_BodyArea_SettingPage_SettingList_ThemeSettingItem_ValueTextBlock = new TextBlock();
            UI_MainWindow_BodyArea_SettingPage_SettingList_ThemeSettingItem_SwitchToggleButton = new ToggleButton { HorizontalAlignment = HorizontalAlignment.Right };
            UI_MainWindow_BodyArea_SettingPage_SettingList_ThemeSettingItem.Children.Add(UI_MainWindow_BodyArea_SettingPage_SettingList_ThemeSettingItem_NameTextBlock);
            UI_MainWindow_BodyArea_SettingPage_SettingList_ThemeSettingItem.Children.Add(UI_MainWindow_BodyArea_SettingPage_SettingList_ThemeSettingItem_ValueTextBlock);
            UI_MainWindow_BodyArea_SettingPage_SettingList_ThemeSettingItem.Children.Add(UI_MainWindow_BodyArea_SettingPage_SettingList_ThemeSettingItem_SwitchToggleButton);
            UI_MainWindow_BodyArea_SettingPage_SettingList_ThemeSettingItem_Border.Child = UI_MainWindow_BodyArea_SettingPage_SettingList_ThemeSettingItem;
            UI_MainWindow_BodyArea_SettingPage_SettingList.Items.Add(UI_MainWindow_BodyArea_SettingPage_SettingList_ThemeSettingItem_Border);

            UI_MainWindow_BodyArea_SettingPage_SettingList_StartUpSettingItem_Border = new Border();
            UI_MainWindow_BodyArea_SettingPage_SettingList_StartUpSettingItem = new Grid();
            UI_MainWindow_BodyArea_SettingPage_SettingList_StartUpSettingItem_NameTextBlock = new TextBlock();
            UI_MainWindow_BodyArea_SettingPage_SettingList_StartUpSettingItem_ValueTextBlock = new TextBlock();
            UI_MainWindow_BodyArea_SettingPage_SettingList_StartUpSettingItem_SwitchToggleButton = new ToggleButton { HorizontalAlignment = HorizontalAlignment.Right };
            UI_MainWindow_BodyArea_SettingPage_SettingList_StartUpSettingItem.Children.Add(UI_MainWindow_BodyArea_SettingPage_SettingList_StartUpSettingItem_NameTextBlock);
            UI_MainWindow_BodyArea_SettingPage_SettingList_StartUpSettingItem.Children.Add(UI_MainWindow_BodyArea_SettingPage_SettingList_StartUpSettingItem_ValueTextBlock);
            UI_MainWindow_BodyArea_SettingPage_SettingList_StartUpSettingItem.Children.Add(UI_MainWindow_BodyArea_SettingPage_SettingList_StartUpSettingItem_SwitchToggleButton);
            UI_MainWindow_BodyArea_SettingPage_SettingList_StartUpSettingItem_Border.Child = UI_MainWindow_BodyArea_SettingPage_SettingList_StartUpSettingItem;
            UI_MainWindow_BodyArea_SettingPage_SettingList.Items.Add(UI_MainWindow_BodyArea_SettingPage_SettingList_StartUpSettingItem_Border);

            UI_MainWindow_BodyArea_SettingPage_SettingList_NetworkSettingItem_Border = new Border();
            UI_MainWindow_BodyArea_SettingPage_SettingList_NetworkSettingItem = new Grid();
            UI_MainWindow_BodyArea_SettingPage_SettingList_NetworkSettingItem_NameTextBlock = new TextBlock();
            UI_MainWindow_BodyArea_SettingPage_SettingList_NetworkSettingItem_ValueTextBlock = new TextBlock();
            UI_MainWindow_BodyArea_SettingPage_SettingList_NetworkSettingItem_RunButton = new Button { HorizontalAlignment = HorizontalAlignment.Right };
            UI_MainWindow_BodyArea_SettingPage_SettingList_NetworkSettingItem.Children.Add(UI_MainWindow_BodyArea_SettingPage_SettingList_NetworkSettingItem_NameTextBlock);
            UI_MainWindow_BodyArea_SettingPage_SettingList_NetworkSettingItem.Children.Add(UI_MainWindow_BodyArea_SettingPage_SettingList_NetworkSettingItem_ValueTextBlock);
            UI_MainWindow_BodyArea_SettingPage_SettingList_NetworkSettingItem.Children.Add(UI_MainWindow_BodyArea_SettingPage_SettingList_NetworkSettingItem_RunButton);
            UI_MainWindow_BodyArea_SettingPage_SettingList_NetworkSettingItem_Border.Child = UI_MainWindow_BodyArea_SettingPage_SettingList_NetworkSettingItem;
            UI_MainWindow_BodyArea_SettingPage_SettingList.Items.Add(UI_MainWindow_BodyArea_SettingPage_SettingList_NetworkSettingItem_Border);

            UI_MainWindow_BodyArea_SettingPage_SettingList_CacheSettingItem_Border = new Border();
            UI_MainWindow_BodyArea_SettingPage_SettingList_CacheSettingItem = new Grid();
            UI_MainWindow_BodyArea_SettingPage_SettingList_CacheSettingItem_NameTextBlock = new TextBlock();
            UI_MainWindow_BodyArea_SettingPage_SettingList_CacheSettingItem_ValueTextBlock = new TextBlock();
            UI_MainWindow_BodyArea_SettingPage_SettingList_CacheSettingItem_RunButton = new Button { HorizontalAlignment = HorizontalAlignment.Right };
            UI_MainWindow_BodyArea_SettingPage_SettingList_CacheSettingItem.Children.Add(UI_MainWindow_BodyArea_SettingPage_SettingList_CacheSettingItem_NameTextBlock);
            UI_MainWindow_BodyArea_SettingPage_SettingList_CacheSettingItem.Children.Add(UI_MainWindow_BodyArea_SettingPage_SettingList_CacheSettingItem_ValueTextBlock);
            UI_MainWindow_BodyArea_SettingPage_SettingList_CacheSettingItem.Children.Add(UI_MainWindow_BodyArea_SettingPage_SettingList_CacheSettingItem_RunButton);
            UI_MainWindow_BodyArea_SettingPage_SettingList_CacheSettingItem_Border.Child = UI_MainWindow_BodyArea_SettingPage_SettingList_CacheSettingItem;
            UI_MainWindow_BodyArea_SettingPage_SettingList.Items.Add(UI_MainWindow_BodyArea_SettingPage_SettingList_CacheSettingItem_Border);

            UI_MainWindow_BodyArea_SettingPage_SettingList_NotifySettingItem_Border = new Border();
            UI_MainWindow_BodyArea_SettingPage_SettingList_NotifySettingItem = new Grid();
            UI_MainWindow_BodyArea_SettingPage_SettingList_NotifySettingItem_NameTextBlock = new TextBlock();
            UI_MainWindow_BodyArea_SettingPage_SettingList_NotifySettingItem_ValueTextBlock = new TextBlock();
            UI_MainWindow_BodyArea_SettingPage_SettingList_NotifySettingItem_SwitchToggleButton = new ToggleButton { HorizontalAlignment = HorizontalAlignment.Right };
            UI_MainWindow_BodyArea_SettingPage_SettingList_NotifySettingItem_DetailValueTextBox = new TextBox();
            UI_MainWindow_BodyArea_SettingPage_SettingList_NotifySettingItem.Children.Add(UI_MainWindow_BodyArea_SettingPage_SettingList_NotifySettingItem_NameTextBlock);
            UI_MainWindow_BodyArea_SettingPage_SettingList_NotifySettingItem.Children.Add(UI_MainWindow_BodyArea_SettingPage_SettingList_NotifySettingItem_ValueTextBlock);
            UI_MainWindow_BodyArea_SettingPage_SettingList_NotifySettingItem.Children.Add(UI_MainWindow_BodyArea_SettingPage_SettingList_NotifySettingItem_SwitchToggleButton);
            UI_MainWindow_BodyArea_SettingPage_SettingList_NotifySettingItem.Children.Add(UI_MainWindow_BodyArea_SettingPage_SettingList_NotifySettingItem_DetailValueTextBox);
            UI_MainWindow_BodyArea_SettingPage_SettingList_NotifySettingItem_Border.Child = UI_MainWindow_BodyArea_SettingPage_SettingList_NotifySettingItem;
            UI_MainWindow_BodyArea_SettingPage_SettingList.Items.Add(UI_MainWindow_BodyArea_SettingPage_SettingList_NotifySettingItem_Border);

            UI_MainWindow_BodyArea_SettingPage_SettingList_AnalysisSettingItem = new Button();
            UI_MainWindow_BodyArea_SettingPage_SettingList.Items.Add(UI_MainWindow_BodyArea_SettingPage_SettingList_AnalysisSettingItem);

            Grid.SetRow(UI_MainWindow_BodyArea_SettingPage, 1);
            UI_MainWindow_BodyArea.Children.Add(UI_MainWindow_BodyArea_SettingPage);

            // 资讯页
            UI_MainWindow_BodyArea_NewsPage = new Grid();
            UI_MainWindow_BodyArea_NewsPage.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            UI_MainWindow_BodyArea_NewsPage.RowDefinitions.Add(new RowDefinition());
            UI_MainWindow_BodyArea_NewsPage_PageTitleBlock = new DockPanel();
            UI_MainWindow_BodyArea_NewsPage_PageTitleBlock_ViewModeButton = new OBVERO_TwoPicToggleButton { Width = 16, Height = 16, Background = System.Windows.Media.Brushes.Gray };
            DockPanel.SetDock(UI_MainWindow_BodyArea_NewsPage_PageTitleBlock_ViewModeButton, Dock.Right);
            UI_MainWindow_BodyArea_NewsPage_PageTitleBlock.Children.Add(UI_MainWindow_BodyArea_NewsPage_PageTitleBlock_ViewModeButton);
            UI_MainWindow_BodyArea_NewsPage_PageTitleBlock_PageTitleLabel = new Label();
            UI_MainWindow_BodyArea_NewsPage_PageTitleBlock.Children.Add(UI_MainWindow_BodyArea_NewsPage_PageTitleBlock_PageTitleLabel);
            Grid.SetRow(UI_MainWindow_BodyArea_NewsPage_PageTitleBlock, 0);
            UI_MainWindow_BodyArea_NewsPage.Children.Add(UI_MainWindow_BodyArea_NewsPage_PageTitleBlock);
            UI_MainWindow_BodyArea_NewsPage_NewsList_Scroll = new ScrollViewer { VerticalScrollBarVisibility = ScrollBarVisibility.Auto };
            UI_MainWindow_BodyArea_NewsPage_NewsList = new ItemsControl();
            UI_MainWindow_BodyArea_NewsPage_NewsList_Scroll.Content = UI_MainWindow_BodyArea_NewsPage_NewsList;
            Grid.SetRow(UI_MainWindow_BodyArea_NewsPage_NewsList_Scroll, 1);
            UI_MainWindow_BodyArea_NewsPage.Children.Add(UI_MainWindow_BodyArea_NewsPage_NewsList_Scroll);
            Grid.SetRow(UI_MainWindow_BodyArea_NewsPage, 1);
            UI_MainWindow_BodyArea.Children.Add(UI_MainWindow_BodyArea_NewsPage);

            // 订单页
            UI_MainWindow_BodyArea_OrderPage = new Grid();
            UI_MainWindow_BodyArea_OrderPage.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            UI_MainWindow_BodyArea_OrderPage.RowDefinitions.Add(new RowDefinition());
            UI_MainWindow_BodyArea_OrderPage_PageTitleLabel = new Label();
            Grid.SetRow(UI_MainWindow_BodyArea_OrderPage_PageTitleLabel, 0);
            UI_MainWindow_BodyArea_OrderPage.Children.Add(UI_MainWindow_BodyArea_OrderPage_PageTitleLabel);
            UI_MainWindow_BodyArea_OrderPage_PageControlBlock_Border = new Border { HorizontalAlignment = HorizontalAlignment.Right };
            UI_MainWindow_BodyArea_OrderPage_PageControlBlock = new StackPanel { Orientation = Orientation.Horizontal };
            UI_MainWindow_BodyArea_OrderPage_PageControlBlock_RefreshButton = new Button();
            UI_MainWindow_BodyArea_OrderPage_PageControlBlick_SplitLine = new Line();
            UI_MainWindow_BodyArea_OrderPage_PageControlBlock_WebsiteButton = new Button();
            UI_MainWindow_BodyArea_OrderPage_PageControlBlock_AutoActivateButton = new ToggleButton();
            UI_MainWindow_BodyArea_OrderPage_PageControlBlock.Children.Add(UI_MainWindow_BodyArea_OrderPage_PageControlBlock_RefreshButton);
            UI_MainWindow_BodyArea_OrderPage_PageControlBlock.Children.Add(UI_MainWindow_BodyArea_OrderPage_PageControlBlick_SplitLine);
            UI_MainWindow_BodyArea_OrderPage_PageControlBlock.Children.Add(UI_MainWindow_BodyArea_OrderPage_PageControlBlock_WebsiteButton);
            UI_MainWindow_BodyArea_OrderPage_PageControlBlock.Children.Add(UI_MainWindow_BodyArea_OrderPage_PageControlBlock_AutoActivateButton);
            UI_MainWindow_BodyArea_OrderPage_PageControlBlock_Border.Child = UI_MainWindow_BodyArea_OrderPage_PageControlBlock;
            Grid.SetRow(UI_MainWindow_BodyArea_OrderPage_PageControlBlock_Border, 0);
            UI_MainWindow_BodyArea_OrderPage.Children.Add(UI_MainWindow_BodyArea_OrderPage_PageControlBlock_Border);
            UI_MainWindow_BodyArea_OrderPage_OrderList_Scroll = new ScrollViewer { VerticalScrollBarVisibility = ScrollBarVisibility.Auto };
            UI_MainWindow_BodyArea_OrderPage_OrderList = new ItemsControl();
            UI_MainWindow_BodyArea_OrderPage_OrderList_Scroll.Content = UI_MainWindow_BodyArea_OrderPage_OrderList;
            Grid.SetRow(UI_MainWindow_BodyArea_OrderPage_OrderList_Scroll, 1);
            UI_MainWindow_BodyArea_OrderPage.Children.Add(UI_MainWindow_BodyArea_OrderPage_OrderList_Scroll);
            UI_MainWindow_BodyArea_OrderPage_TopMask = new Border();
            UI_MainWindow_BodyArea_OrderPage_TopMask_LoadingImage = new Image();
            UI_MainWindow_BodyArea_OrderPage_TopMask.Child = UI_MainWindow_BodyArea_OrderPage_TopMask_LoadingImage;
            Grid.SetRow(UI_MainWindow_BodyArea_OrderPage_TopMask, 1);
            UI_MainWindow_BodyArea_OrderPage.Children.Add(UI_MainWindow_BodyArea_OrderPage_TopMask);
            Grid.SetRow(UI_MainWindow_BodyArea_OrderPage, 1);
            UI_MainWindow_BodyArea.Children.Add(UI_MainWindow_BodyArea_OrderPage);

            // 会员页
            UI_MainWindow_BodyArea_MemberPage = new Grid();
            UI_MainWindow_BodyArea_MemberPage.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            UI_MainWindow_BodyArea_MemberPage.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            UI_MainWindow_BodyArea_MemberPage.RowDefinitions.Add(new RowDefinition());
            UI_MainWindow_BodyArea_MemberPage_PageTitleBlock = new DockPanel();
            UI_MainWindow_BodyArea_MemberPage_PageTitleBlock_PageTitleLabel = new Label();
            UI_MainWindow_BodyArea_MemberPage_PageTitleBlock.Children.Add(UI_MainWindow_BodyArea_MemberPage_PageTitleBlock_PageTitleLabel);
            Grid.SetRow(UI_MainWindow_BodyArea_MemberPage_PageTitleBlock, 0);
            UI_MainWindow_BodyArea_MemberPage.Children.Add(UI_MainWindow_BodyArea_MemberPage_PageTitleBlock);
            UI_MainWindow_BodyArea_MemberPage_MemberImage = new Image();
            Grid.SetRow(UI_MainWindow_BodyArea_MemberPage_MemberImage, 1);
            UI_MainWindow_BodyArea_MemberPage.Children.Add(UI_MainWindow_BodyArea_MemberPage_MemberImage);
            UI_MainWindow_BodyArea_MemberPage_InfoList_Scroll = new ScrollViewer { VerticalScrollBarVisibility = ScrollBarVisibility.Auto };
            UI_MainWindow_BodyArea_MemberPage_InfoList = new ItemsControl();
            UI_MainWindow_BodyArea_MemberPage_InfoList_Scroll.Content = UI_MainWindow_BodyArea_MemberPage_InfoList;
            Grid.SetRow(UI_MainWindow_BodyArea_MemberPage_InfoList_Scroll, 2);
            UI_MainWindow_BodyArea_MemberPage.Children.Add(UI_MainWindow_BodyArea_MemberPage_InfoList_Scroll);

            UI_MainWindow_BodyArea_MemberPage_InfoList_AccountRow_Border = new Border();
            UI_MainWindow_BodyArea_MemberPage_InfoList_AccountRow = new Grid();
            UI_MainWindow_BodyArea_MemberPage_InfoList_AccountRow_Border.Child = UI_MainWindow_BodyArea_MemberPage_InfoList_AccountRow;
            UI_MainWindow_BodyArea_MemberPage_InfoList_DeviceNicknameItem = new Grid();
            UI_MainWindow_BodyArea_MemberPage_InfoList_DeviceNicknameItem_NameTextBlock = new TextBlock();
            UI_MainWindow_BodyArea_MemberPage_InfoList_DeviceNicknameItem_ValueTextBlock = new TextBlock();
            UI_MainWindow_BodyArea_MemberPage_InfoList_DeviceNicknameItem_EditTextBlock = new TextBlock();
            UI_MainWindow_BodyArea_MemberPage_InfoList_DeviceNicknameItem.Children.Add(UI_MainWindow_BodyArea_MemberPage_InfoList_DeviceNicknameItem_NameTextBlock);
            UI_MainWindow_BodyArea_MemberPage_InfoList_DeviceNicknameItem.Children.Add(UI_MainWindow_BodyArea_MemberPage_InfoList_DeviceNicknameItem_ValueTextBlock);
            UI_MainWindow_BodyArea_MemberPage_InfoList_DeviceNicknameItem.Children.Add(UI_MainWindow_BodyArea_MemberPage_InfoList_DeviceNicknameItem_EditTextBlock);
            UI_MainWindow_BodyArea_MemberPage_InfoList_AccountRow.Children.Add(UI_MainWindow_BodyArea_MemberPage_InfoList_DeviceNicknameItem);
            UI_MainWindow_BodyArea_MemberPage_InfoList_AccountItem = new Grid();
            UI_MainWindow_BodyArea_MemberPage_InfoList_AccountItem_NameTextBlock = new TextBlock();
            UI_MainWindow_BodyArea_MemberPage_InfoList_AccountItem_ValueTextBlock = new TextBlock();
            UI_MainWindow_BodyArea_MemberPage_InfoList_AccountItem.Children.Add(UI_MainWindow_BodyArea_MemberPage_InfoList_AccountItem_NameTextBlock);
            UI_MainWindow_BodyArea_MemberPage_InfoList_AccountItem.Children.Add(UI_MainWindow_BodyArea_MemberPage_InfoList_AccountItem_ValueTextBlock);
            UI_MainWindow_BodyArea_MemberPage_InfoList_AccountRow.Children.Add(UI_MainWindow_BodyArea_MemberPage_InfoList_AccountItem);
            UI_MainWindow_BodyArea_MemberPage_InfoList_LogOutButton = new Button { HorizontalAlignment = HorizontalAlignment.Right };
            UI_MainWindow_BodyArea_MemberPage_InfoList_AccountRow.Children.Add(UI_MainWindow_BodyArea_MemberPage_InfoList_LogOutButton);
            UI_MainWindow_BodyArea_MemberPage_InfoList.Items.Add(UI_MainWindow_BodyArea_MemberPage_InfoList_AccountRow_Border);

            UI_MainWindow_BodyArea_MemberPage_InfoList_ManualItem = new Grid();
            UI_MainWindow_BodyArea_MemberPage_InfoList_ManualItem_NameTextBlock = new TextBlock();
            UI_MainWindow_BodyArea_MemberPage_InfoList_ManualItem_ValueTextBlock = new TextBlock();
            UI_MainWindow_BodyArea_MemberPage_InfoList_ManualItem.Children.Add(UI_MainWindow_BodyArea_MemberPage_InfoList_ManualItem_NameTextBlock);
            UI_MainWindow_BodyArea_MemberPage_InfoList_ManualItem.Children.Add(UI_MainWindow_BodyArea_MemberPage_InfoList_ManualItem_ValueTextBlock);
            UI_MainWindow_BodyArea_MemberPage_InfoList.Items.Add(UI_MainWindow_BodyArea_MemberPage_InfoList_ManualItem);

            UI_MainWindow_BodyArea_MemberPage_InfoList_VersionItem = new Grid();
            UI_MainWindow_BodyArea_MemberPage_InfoList_VersionItem_NameTextBlock = new TextBlock();
            UI_MainWindow_BodyArea_MemberPage_InfoList_VersionItem_ValueTextBlock = new TextBlock();
            UI_MainWindow_BodyArea_MemberPage_InfoList_VersionItem_CheckLinkTextBlock = new TextBlock { HorizontalAlignment = HorizontalAlignment.Right };
            UI_MainWindow_BodyArea_MemberPage_InfoList_VersionItem_HistoryLinkTextBlock = new TextBlock { HorizontalAlignment = HorizontalAlignment.Right, VerticalAlignment = VerticalAlignment.Bottom };
            UI_MainWindow_BodyArea_MemberPage_InfoList_VersionItem.Children.Add(UI_MainWindow_BodyArea_MemberPage_InfoList_VersionItem_NameTextBlock);
            UI_MainWindow_BodyArea_MemberPage_InfoList_VersionItem.Children.Add(UI_MainWindow_BodyArea_MemberPage_InfoList_VersionItem_ValueTextBlock);
            UI_MainWindow_BodyArea_MemberPage_InfoList_VersionItem.Children.Add(UI_MainWindow_BodyArea_MemberPage_InfoList_VersionItem_CheckLinkTextBlock);
            UI_MainWindow_BodyArea_MemberPage_InfoList_VersionItem.Children.Add(UI_MainWindow_BodyArea_MemberPage_InfoList_VersionItem_HistoryLinkTextBlock);
            UI_MainWindow_BodyArea_MemberPage_InfoList.Items.Add(UI_MainWindow_BodyArea_MemberPage_InfoList_VersionItem);

            UI_MainWindow_BodyArea_MemberPage_InfoList_ContactItem = new Grid();
            UI_MainWindow_BodyArea_MemberPage_InfoList_ContactItem_NameTextBlock = new TextBlock();
            UI_MainWindow_BodyArea_MemberPage_InfoList_ContactItem_ValueTextBlock = new TextBlock();
            UI_MainWindow_BodyArea_MemberPage_InfoList_ContactItem.Children.Add(UI_MainWindow_BodyArea_MemberPage_InfoList_ContactItem_NameTextBlock);
            UI_MainWindow_BodyArea_MemberPage_InfoList_ContactItem.Children.Add(UI_MainWindow_BodyArea_MemberPage_InfoList_ContactItem_ValueTextBlock);
            UI_MainWindow_BodyArea_MemberPage_InfoList.Items.Add(UI_MainWindow_BodyArea_MemberPage_InfoList_ContactItem);

            UI_MainWindow_BodyArea_MemberPage_InfoList_FeedbackItem = new Grid();
            UI_MainWindow_BodyArea_MemberPage_InfoList_FeedbackItem_NameTextBlock = new TextBlock();
            UI_MainWindow_BodyArea_MemberPage_InfoList_FeedbackItem_ValueTextBlock = new TextBlock();
            UI_MainWindow_BodyArea_MemberPage_InfoList_FeedbackItem_MessageTextBox_Border = new Border();
            UI_MainWindow_BodyArea_MemberPage_InfoList_FeedbackItem_MessageTextBox = new TextBox();
            UI_MainWindow_BodyArea_MemberPage_InfoList_FeedbackItem_MessageTextBox_Border.Child = UI_MainWindow_BodyArea_MemberPage_InfoList_FeedbackItem_MessageTextBox;
            UI_MainWindow_BodyArea_MemberPage_InfoList_FeedbackItem_RunButton = new Button { HorizontalAlignment = HorizontalAlignment.Right };
            UI_MainWindow_BodyArea_MemberPage_InfoList_FeedbackItem.Children.Add(UI_MainWindow_BodyArea_MemberPage_InfoList_FeedbackItem_NameTextBlock);
            UI_MainWindow_BodyArea_MemberPage_InfoList_FeedbackItem.Children.Add(UI_MainWindow_BodyArea_MemberPage_InfoList_FeedbackItem_ValueTextBlock);
            UI_MainWindow_BodyArea_MemberPage_InfoList_FeedbackItem.Children.Add(UI_MainWindow_BodyArea_MemberPage_InfoList_FeedbackItem_MessageTextBox_Border);
            UI_MainWindow_BodyArea_MemberPage_InfoList_FeedbackItem.Children.Add(UI_MainWindow_BodyArea_MemberPage_InfoList_FeedbackItem_RunButton);
            UI_MainWindow_BodyArea_MemberPage_InfoList.Items.Add(UI_MainWindow_BodyArea_MemberPage_InfoList_FeedbackItem);

            UI_MainWindow_BodyArea_MemberPage_InfoList_CopyrightItem = new Grid();
            UI_MainWindow_BodyArea_MemberPage_InfoList_CopyrightItem_NameTextBlock = new TextBlock();
            UI_MainWindow_BodyArea_MemberPage_InfoList_CopyrightItem_ValueTextBlock = new TextBlock();
            UI_MainWindow_BodyArea_MemberPage_InfoList_CopyrightItem.Children.Add(UI_MainWindow_BodyArea_MemberPage_InfoList_CopyrightItem_NameTextBlock);
            UI_MainWindow_BodyArea_MemberPage_InfoList_CopyrightItem.Children.Add(UI_MainWindow_BodyArea_MemberPage_InfoList_CopyrightItem_ValueTextBlock);
            UI_MainWindow_BodyArea_MemberPage_InfoList.Items.Add(UI_MainWindow_BodyArea_MemberPage_InfoList_CopyrightItem);

            Grid.SetRow(UI_MainWindow_BodyArea_MemberPage, 1);
            UI_MainWindow_BodyArea.Children.Add(UI_MainWindow_BodyArea_MemberPage);

            // 字体页
            UI_MainWindow_BodyArea_FontPage = new DockPanel();
            UI_MainWindow_BodyArea_FontPage_FontFilterBar_Scroll = new ScrollViewer { VerticalScrollBarVisibility = ScrollBarVisibility.Auto };
            UI_MainWindow_BodyArea_FontPage_FontFilterBar = new StackPanel();
            UI_MainWindow_BodyArea_FontPage_FontFilterBar_Scroll.Content = UI_MainWindow_BodyArea_FontPage_FontFilterBar;
            UI_MainWindow_BodyArea_FontPage_FontFilterBar_BasicSectionTitleLabel_Border = new Border();
            UI_MainWindow_BodyArea_FontPage_FontFilterBar_BasicSectionTitleLabel = new Label();
            UI_MainWindow_BodyArea_FontPage_FontFilterBar_BasicSectionTitleLabel_Border.Child = UI_MainWindow_BodyArea_FontPage_FontFilterBar_BasicSectionTitleLabel;
            UI_MainWindow_BodyArea_FontPage_FontFilterBar_BasicFilterList = new ItemsControl();
            UI_MainWindow_BodyArea_FontPage_FontFilterBar_FeelingSectionTitleToggleButton = new ToggleButton();
            UI_MainWindow_BodyArea_FontPage_FontFilterBar_TagFilterList = new ItemsControl();
            UI_MainWindow_BodyArea_FontPage_FontFilterBar_AdvancedSectionTitleToggleButton = new ToggleButton();
            UI_MainWindow_BodyArea_FontPage_FontFilterBar_AdvancedFilterList = new ItemsControl();
            UI_MainWindow_BodyArea_FontPage_FontFilterBar.Children.Add(UI_MainWindow_BodyArea_FontPage_FontFilterBar_BasicSectionTitleLabel_Border);
            UI_MainWindow_BodyArea_FontPage_FontFilterBar.Children.Add(UI_MainWindow_BodyArea_FontPage_FontFilterBar_BasicFilterList);
            UI_MainWindow_BodyArea_FontPage_FontFilterBar.Children.Add(UI_MainWindow_BodyArea_FontPage_FontFilterBar_FeelingSectionTitleToggleButton);
            UI_MainWindow_BodyArea_FontPage_FontFilterBar.Children.Add(UI_MainWindow_BodyArea_FontPage_FontFilterBar_TagFilterList);
            UI_MainWindow_BodyArea_FontPage_FontFilterBar.Children.Add(UI_MainWindow_BodyArea_FontPage_FontFilterBar_AdvancedSectionTitleToggleButton);
            UI_MainWindow_BodyArea_FontPage_FontFilterBar.Children.Add(UI_MainWindow_BodyArea_FontPage_FontFilterBar_AdvancedFilterList);
            DockPanel.SetDock(UI_MainWindow_BodyArea_FontPage_FontFilterBar_Scroll, Dock.Left);
            UI_MainWindow_BodyArea_FontPage.Children.Add(UI_MainWindow_BodyArea_FontPage_FontFilterBar_Scroll);

            UI_MainWindow_BodyArea_FontPage_FontFilterBarExpandToggleButton = new ToggleButton();
            DockPanel.SetDock(UI_MainWindow_BodyArea_FontPage_FontFilterBarExpandToggleButton, Dock.Left);
            UI_MainWindow_BodyArea_FontPage.Children.Add(UI_MainWindow_BodyArea_FontPage_FontFilterBarExpandToggleButton);

            UI_MainWindow_BodyArea_FontPage_FontListArea = new Grid();
            UI_MainWindow_BodyArea_FontPage_TotalProgressBar = new ProgressBar { VerticalAlignment = VerticalAlignment.Top };
            UI_MainWindow_BodyArea_FontPage_FontList = new ListView();
            UI_MainWindow_BodyArea_FontPage_FontList_TopMask = new Border();
            UI_MainWindow_BodyArea_FontPage_FontList_TopMask_LoadingImage = new Image();
            UI_MainWindow_BodyArea_FontPage_FontList_TopMask.Child = UI_MainWindow_BodyArea_FontPage_FontList_TopMask_LoadingImage;
            UI_MainWindow_BodyArea_FontPage_FontListArea.Children.Add(UI_MainWindow_BodyArea_FontPage_TotalProgressBar);
            UI_MainWindow_BodyArea_FontPage_FontListArea.Children.Add(UI_MainWindow_BodyArea_FontPage_FontList);
            UI_MainWindow_BodyArea_FontPage_FontListArea.Children.Add(UI_MainWindow_BodyArea_FontPage_FontList_TopMask);
            UI_MainWindow_BodyArea_FontPage.Children.Add(UI_MainWindow_BodyArea_FontPage_FontListArea);

            Grid.SetRow(UI_MainWindow_BodyArea_FontPage, 1);
            Panel.SetZIndex(UI_MainWindow_BodyArea_FontPage, -1);
            UI_MainWindow_BodyArea.Children.Add(UI_MainWindow_BodyArea_FontPage);

            // 登录界面
            UI_MainWindow_LogInLayout = new Grid();
            UI_MainWindow_LogInLayout.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            UI_MainWindow_LogInLayout.RowDefinitions.Add(new RowDefinition());
            UI_MainWindow.Children.Add(UI_MainWindow_LogInLayout);

            UI_LogInLayout_TopArea = new Grid();
            UI_LogInLayout_TopArea_AppTitleIcon = new Image { HorizontalAlignment = HorizontalAlignment.Left };
            UI_LogInLayout_TopArea.Children.Add(UI_LogInLayout_TopArea_AppTitleIcon);
            UI_LogInLayout_TopArea_FunctionBlock = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Center };
            UI_LogInLayout_TopArea_FunctionBlock_NetworkButton = new Button();
            UI_LogInLayout_TopArea_FunctionBlock_TutorialButton = new Button();
            UI_LogInLayout_TopArea_FunctionBlock.Children.Add(UI_LogInLayout_TopArea_FunctionBlock_NetworkButton);
            UI_LogInLayout_TopArea_FunctionBlock.Children.Add(UI_LogInLayout_TopArea_FunctionBlock_TutorialButton);
            UI_LogInLayout_TopArea.Children.Add(UI_LogInLayout_TopArea_FunctionBlock);
            UI_LogInLayout_TopArea_SystemBlock = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            UI_LogInLayout_TopArea_SystemBlock_MinimizeButton = new Button();
            UI_LogInLayout_TopArea_SystemBlock_MaximizeButton = new Button();
            UI_LogInLayout_TopArea_SystemBlock_CloseButton = new Button();
            UI_LogInLayout_TopArea_SystemBlock.Children.Add(UI_LogInLayout_TopArea_SystemBlock_MinimizeButton);
            UI_LogInLayout_TopArea_SystemBlock.Children.Add(UI_LogInLayout_TopArea_SystemBlock_MaximizeButton);
            UI_LogInLayout_TopArea_SystemBlock.Children.Add(UI_LogInLayout_TopArea_SystemBlock_CloseButton);
            UI_LogInLayout_TopArea.Children.Add(UI_LogInLayout_TopArea_SystemBlock);
            Grid.SetRow(UI_LogInLayout_TopArea, 0);
            UI_MainWindow_LogInLayout.Children.Add(UI_LogInLayout_TopArea);

            UI_LogInLayout_BodyArea = new Grid();
            for (int i = 0; i < 10; i++)
            {
                UI_LogInLayout_BodyArea.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }
            UI_LogInLayout_BodyArea_PageTitleLabel = new Label();
            UI_LogInLayout_BodyArea_Email_NameLabel = new Label();
            UI_LogInLayout_BodyArea_Email_ValueTextBox = new TextBox();
            UI_LogInLayout_BodyArea_Password_NameLabel = new Label();
            UI_LogInLayout_BodyArea_Password_ValueTextBox = new PasswordBox();
            UI_LogInLayout_BodyArea_DeviceNickName_NameLabel = new Label();
            UI_LogInLayout_BodyArea_DeviceNickName_ValueTextBox = new TextBox();
            UI_LogInLayout_BodyArea_ExternalLink = new StackPanel { Orientation = Orientation.Horizontal };
            UI_LogInLayout_BodyArea_ForgetPasswordLink = new TextBlock();
            UI_LogInLayout_BodyArea_TextSeparator = new Label();
            UI_LogInLayout_BodyArea_RegisterLink = new TextBlock();
            UI_LogInLayout_BodyArea_ExternalLink.Children.Add(UI_LogInLayout_BodyArea_ForgetPasswordLink);
            UI_LogInLayout_BodyArea_ExternalLink.Children.Add(UI_LogInLayout_BodyArea_TextSeparator);
            UI_LogInLayout_BodyArea_ExternalLink.Children.Add(UI_LogInLayout_BodyArea_RegisterLink);
            UI_LogInLayout_BodyArea_OkButton = new Button();
            UI_LogInLayout_BodyArea_CopyrightText = new Label();
            Grid.SetRow(UI_LogInLayout_BodyArea_PageTitleLabel, 0);
            Grid.SetRow(UI_LogInLayout_BodyArea_Email_NameLabel, 1);
            Grid.SetRow(UI_LogInLayout_BodyArea_Email_ValueTextBox, 2);
            Grid.SetRow(UI_LogInLayout_BodyArea_Password_NameLabel, 3);
            Grid.SetRow(UI_LogInLayout_BodyArea_Password_ValueTextBox, 4);
            Grid.SetRow(UI_LogInLayout_BodyArea_DeviceNickName_NameLabel, 5);
            Grid.SetRow(UI_LogInLayout_BodyArea_DeviceNickName_ValueTextBox, 6);
            Grid.SetRow(UI_LogInLayout_BodyArea_ExternalLink, 7);
            Grid.SetRow(UI_LogInLayout_BodyArea_OkButton, 8);
            Grid.SetRow(UI_LogInLayout_BodyArea_CopyrightText, 9);
            UI_LogInLayout_BodyArea.Children.Add(UI_LogInLayout_BodyArea_PageTitleLabel);
            UI_LogInLayout_BodyArea.Children.Add(UI_LogInLayout_BodyArea_Email_NameLabel);
            UI_LogInLayout_BodyArea.Children.Add(UI_LogInLayout_BodyArea_Email_ValueTextBox);
            UI_LogInLayout_BodyArea.Children.Add(UI_LogInLayout_BodyArea_Password_NameLabel);
            UI_LogInLayout_BodyArea.Children.Add(UI_LogInLayout_BodyArea_Password_ValueTextBox);
            UI_LogInLayout_BodyArea.Children.Add(UI_LogInLayout_BodyArea_DeviceNickName_NameLabel);
            UI_LogInLayout_BodyArea.Children.Add(UI_LogInLayout_BodyArea_DeviceNickName_ValueTextBox);
            UI_LogInLayout_BodyArea.Children.Add(UI_LogInLayout_BodyArea_ExternalLink);
            UI_LogInLayout_BodyArea.Children.Add(UI_LogInLayout_BodyArea_OkButton);
            UI_LogInLayout_BodyArea.Children.Add(UI_LogInLayout_BodyArea_CopyrightText);
            Grid.SetRow(UI_LogInLayout_BodyArea, 1);
            UI_MainWindow_LogInLayout.Children.Add(UI_LogInLayout_BodyArea);

            // 加载界面
            UI_MainWindow_HelloLayout = new Grid();
            UI_MainWindow_HelloLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            UI_MainWindow_HelloLayout.ColumnDefinitions.Add(new ColumnDefinition());
            UI_HelloLayout_LeftArea = new Grid();
            UI_HelloLayout_LeftArea_AppTitleIcon = new Image { VerticalAlignment = VerticalAlignment.Top };
            UI_HelloLayout_LeftArea_ProgressText = new StackPanel { Orientation = Orientation.Horizontal, VerticalAlignment = VerticalAlignment.Center };
            UI_HelloLayout_LeftArea_ProgressNum = new Label();
            UI_HelloLayout_LeftArea_ProgressUnit = new Label();
            UI_HelloLayout_LeftArea_ProgressText.Children.Add(UI_HelloLayout_LeftArea_ProgressNum);
            UI_HelloLayout_LeftArea_ProgressText.Children.Add(UI_HelloLayout_LeftArea_ProgressUnit);
            UI_HelloLayout_LeftArea_ProgressBar = new ProgressBar { VerticalAlignment = VerticalAlignment.Bottom };
            UI_HelloLayout_LeftArea_ProgressJob = new Label { VerticalAlignment = VerticalAlignment.Bottom };
            UI_HelloLayout_LeftArea.Children.Add(UI_HelloLayout_LeftArea_AppTitleIcon);
            UI_HelloLayout_LeftArea.Children.Add(UI_HelloLayout_LeftArea_ProgressText);
            UI_HelloLayout_LeftArea.Children.Add(UI_HelloLayout_LeftArea_ProgressBar);
            UI_HelloLayout_LeftArea.Children.Add(UI_HelloLayout_LeftArea_ProgressJob);
            Grid.SetColumn(UI_HelloLayout_LeftArea, 0);
            UI_MainWindow_HelloLayout.Children.Add(UI_HelloLayout_LeftArea);
            UI_HelloLayout_PicArea = new Image();
            Grid.SetColumn(UI_HelloLayout_PicArea, 1);
            UI_MainWindow_HelloLayout.Children.Add(UI_HelloLayout_PicArea);
            UI_MainWindow.Children.Add(UI_MainWindow_HelloLayout);

            // 退出界面
            UI_MainWindow_GoodbyeLayout = new Grid();
            UI_MainWindow_GoodbyeLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            UI_MainWindow_GoodbyeLayout.ColumnDefinitions.Add(new ColumnDefinition());
            UI_GoodbyeLayout_LeftArea = new Grid();
            UI_GoodbyeLayout_LeftArea_AppTitleIcon = new Image { VerticalAlignment = VerticalAlignment.Top };
            UI_GoodbyeLayout_LeftArea_ProgressText = new StackPanel { Orientation = Orientation.Horizontal, VerticalAlignment = VerticalAlignment.Center };
            UI_GoodbyeLayout_LeftArea_ProgressNum = new Label();
            UI_GoodbyeLayout_LeftArea_ProgressUnit = new Label();
            UI_GoodbyeLayout_LeftArea_ProgressText.Children.Add(UI_GoodbyeLayout_LeftArea_ProgressNum);
            UI_GoodbyeLayout_LeftArea_ProgressText.Children.Add(UI_GoodbyeLayout_LeftArea_ProgressUnit);
            UI_GoodbyeLayout_LeftArea_ProgressBar = new ProgressBar { VerticalAlignment = VerticalAlignment.Bottom };
            UI_GoodbyeLayout_LeftArea_ProgressJob = new Label { VerticalAlignment = VerticalAlignment.Bottom };
            UI_GoodbyeLayout_LeftArea.Children.Add(UI_GoodbyeLayout_LeftArea_AppTitleIcon);
            UI_GoodbyeLayout_LeftArea.Children.Add(UI_GoodbyeLayout_LeftArea_ProgressText);
            UI_GoodbyeLayout_LeftArea.Children.Add(UI_GoodbyeLayout_LeftArea_ProgressBar);
            UI_GoodbyeLayout_LeftArea.Children.Add(UI_GoodbyeLayout_LeftArea_ProgressJob);
            Grid.SetColumn(UI_GoodbyeLayout_LeftArea, 0);
            UI_MainWindow_GoodbyeLayout.Children.Add(UI_GoodbyeLayout_LeftArea);
            UI_GoodbyeLayout_PicArea = new Image();
            Grid.SetColumn(UI_GoodbyeLayout_PicArea, 1);
            UI_MainWindow_GoodbyeLayout.Children.Add(UI_GoodbyeLayout_PicArea);
            UI_MainWindow.Children.Add(UI_MainWindow_GoodbyeLayout);

            // 教程窗体
            UI_MainWindow_TutorialPage_Popup = new Popup();
            UI_MainWindow_TutorialPage_Border = new Border();
            UI_MainWindow_TutorialPage = new Grid();
            UI_MainWindow_TutorialPage_StepImage = new Image();
            UI_MainWindow_TutorialPage_PrevButton = new Button { HorizontalAlignment = HorizontalAlignment.Left };
            UI_MainWindow_TutorialPage_PrevButton_IconPath = new Path();
            UI_MainWindow_TutorialPage_PrevButton.Content = UI_MainWindow_TutorialPage_PrevButton_IconPath;
            UI_MainWindow_TutorialPage_NextButton = new Button { HorizontalAlignment = HorizontalAlignment.Right };
            UI_MainWindow_TutorialPage_NextButton_IconPath = new Path();
            UI_MainWindow_TutorialPage_NextButton.Content = UI_MainWindow_TutorialPage_NextButton_IconPath;
            UI_MainWindow_TutorialPage.Children.Add(UI_MainWindow_TutorialPage_StepImage);
            UI_MainWindow_TutorialPage.Children.Add(UI_MainWindow_TutorialPage_PrevButton);
            UI_MainWindow_TutorialPage.Children.Add(UI_MainWindow_TutorialPage_NextButton);
            UI_MainWindow_TutorialPage_Border.Child = UI_MainWindow_TutorialPage;
            UI_MainWindow_TutorialPage_Popup.Child = UI_MainWindow_TutorialPage_Border;
            UI_MainWindow.Children.Add(UI_MainWindow_TutorialPage_Popup);

            // 遮罩
            UI_MainWindow_TopMaskRectangle = new Rectangle { Fill = System.Windows.Media.Brushes.Transparent };
            UI_MainWindow.Children.Add(UI_MainWindow_TopMaskRectangle);

            // 窗体边框拖拽
            UI_MainWindow_WestBorderThumb = new Thumb { Width = 4, HorizontalAlignment = HorizontalAlignment.Left, Cursor = Cursors.SizeWE };
            UI_MainWindow_EastBorderThumb = new Thumb { Width = 4, HorizontalAlignment = HorizontalAlignment.Right, Cursor = Cursors.SizeWE };
            UI_MainWindow_NorthBorderThumb = new Thumb { Height = 4, VerticalAlignment = VerticalAlignment.Top, Cursor = Cursors.SizeNS };
            UI_MainWindow_SouthBorderThumb = new Thumb { Height = 4, VerticalAlignment = VerticalAlignment.Bottom, Cursor = Cursors.SizeNS };
            UI_MainWindow_NorthWestCornorThumb = new Thumb { Width = 6, Height = 6, HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Top, Cursor = Cursors.SizeNWSE };
            UI_MainWindow_NorthEastCornorThumb = new Thumb { Width = 6, Height = 6, HorizontalAlignment = HorizontalAlignment.Right, VerticalAlignment = VerticalAlignment.Top, Cursor = Cursors.SizeNESW };
            UI_MainWindow_SouthWestCornorThumb = new Thumb { Width = 6, Height = 6, HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Bottom, Cursor = Cursors.SizeNESW };
            UI_MainWindow_SouthEastCornorThumb = new Thumb { Width = 6, Height = 6, HorizontalAlignment = HorizontalAlignment.Right, VerticalAlignment = VerticalAlignment.Bottom, Cursor = Cursors.SizeNWSE };
            UI_MainWindow.Children.Add(UI_MainWindow_WestBorderThumb);
            UI_MainWindow.Children.Add(UI_MainWindow_EastBorderThumb);
            UI_MainWindow.Children.Add(UI_MainWindow_NorthBorderThumb);
            UI_MainWindow.Children.Add(UI_MainWindow_SouthBorderThumb);
            UI_MainWindow.Children.Add(UI_MainWindow_NorthWestCornorThumb);
            UI_MainWindow.Children.Add(UI_MainWindow_NorthEastCornorThumb);
            UI_MainWindow.Children.Add(UI_MainWindow_SouthWestCornorThumb);
            UI_MainWindow.Children.Add(UI_MainWindow_SouthEastCornorThumb);
        }
        #endregion
    }
}
