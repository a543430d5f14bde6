using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;

namespace FontManagerClient
{
    // MainWindow.Handler.cs: the constructor, the event handlers that InitializeLayout wires, the
    // layout switches and the callbacks that flows, timers, the websocket and the tray icon call.
    public partial class MainWindow : Window
    {
        #region Tutorial constants
        // Step range; UC_ChangeLanguage reads them from the language dictionary.
        public static int intTutorialStepIndex_Min = 1;
        /// <summary>
        /// Stays 1 until the language sets it. Until then Next cannot leave step 1.
        /// </summary>
        public static int intTutorialStepIndex_Max = 1;
        /// <summary>
        /// Showing runs quicker than hiding. Opacity 1 is shown and 0 is hidden.
        /// </summary>
        private static readonly double MAINWINDOW_Action_TutorialPage_Button_ShowDurationMs = 200;
        private static readonly double MAINWINDOW_Action_TutorialPage_Button_HideDurationMs = 300;
        private static readonly double MAINWINDOW_Action_TutorialPage_Button_ShowOpacity = 1;
        private static readonly double MAINWINDOW_Action_TutorialPage_Button_HideOpacity = 0;
        #endregion

        // Tray icon: shown while a flow runs, clicked to bring the window back.
        public System.Windows.Forms.NotifyIcon MainWindow_NotifyIcon;

        #region Constructor
        public MainWindow()
        {
            // The element tree first, then names and events on those same elements.
            InitializeComponent();
            InitializeLayout();
            // Borderless: the title area drags and the edge thumbs resize.
            WindowStyle = WindowStyle.None;
            // MinWidth and MinHeight also stop the edge thumbs.
            Width = 1200; Height = 760; MinWidth = 960; MinHeight = 600;

            // Each navigation page shows while its toggle is checked; with none checked the font
            // page underneath shows.
            BooleanToVisibilityConverter bvc = new BooleanToVisibilityConverter();
            // BooleanToVisibilityConverter gives Collapsed for false and for null, so a page shows
            // only while its toggle is true.
            BindPage(UI_MainWindow_BodyArea_SettingPage, UI_MainWindow_BodyArea_NaviBlock_PageControlBlock_SettingPageToggleButton, bvc);
            BindPage(UI_MainWindow_BodyArea_NewsPage, UI_MainWindow_BodyArea_NaviBlock_PageControlBlock_NewsPageToggleButton, bvc);
            BindPage(UI_MainWindow_BodyArea_OrderPage, UI_MainWindow_BodyArea_NaviBlock_PageControlBlock_OrderPageToggleButton, bvc);
            BindPage(UI_MainWindow_BodyArea_MemberPage, UI_MainWindow_BodyArea_NaviBlock_PageControlBlock_MemberPageToggleButton, bvc);
            // Hidden until the tutorial popup opens. A click on it closes the popup.
            UI_MainWindow_TopMaskRectangle.Visibility = Visibility.Collapsed;

            // Language box in the order UI_ShowMainLayout selects (each language in its own
            // writing); sort box in the order of ARAP_FontList.SortMethod, texts from the language.
            foreach (string strLanguageName in new[] { "繁體中文", "简体中文", "English" })
            {
                // Keep this order. The language handler maps index 0, 1, 2 to zh-TW, zh-CN, en.
                UI_MainWindow_BodyArea_SettingPage_SettingList_LanguageSettingItem_ValueComboBox.Items.Add(strLanguageName);
            }
            // Three items, one per SortMethod value. The handler casts the selected index straight
            // to that enum, so the count and order must match it.
            for (int i = 0; i < 3; i++)
            {
                ComboBoxItem cbiSort = new ComboBoxItem();
                // A resource reference, so a language change renews the text without rebuilding
                // the items.
                cbiSort.SetResourceReference(ContentProperty, "UI_MainWindow_BodyArea_NaviBlock_StatusFilterBlock_SortMethodComboBox_Item" + i + "_Str");
                UI_MainWindow_BodyArea_NaviBlock_StatusFilterBlock_SortMethodComboBox.Items.Add(cbiSort);
            }
            // Setting SelectedIndex raises SelectionChanged. That handler does not redraw before
            // booWindowReady.
            UI_MainWindow_BodyArea_NaviBlock_StatusFilterBlock_SortMethodComboBox.SelectedIndex = (int)ARAP_FontList.emSortMethod;

            // The font rows take their sample text and size from these two by name (ElementName).
            NameScope.SetNameScope(this, new NameScope());
            RegisterName(UI_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBox.Name, UI_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBox);
            RegisterName(UI_MainWindow_TopArea_FontSampleSizeBlock_Slider.Name, UI_MainWindow_TopArea_FontSampleSizeBlock_Slider);
            UI_MainWindow_TopArea_FontSampleSizeBlock_Slider.Minimum = 12;
            UI_MainWindow_TopArea_FontSampleSizeBlock_Slider.Maximum = 96;
            UI_MainWindow_TopArea_FontSampleSizeBlock_Slider.Value = 36;
            // With the default TickFrequency of 1, snapping keeps sizes whole, from 12 to 96. The
            // label then shows values such as 36, not 36.4.
            UI_MainWindow_TopArea_FontSampleSizeBlock_Slider.IsSnapToTickEnabled = true;
            UI_MainWindow_TopArea_FontSampleSizeBlock_Slider.Width = 120;
            // Follows the slider value through the binding.
            UI_MainWindow_TopArea_FontSampleSizeBlock_NumLabel.SetBinding(ContentProperty, new Binding("Value") { Source = UI_MainWindow_TopArea_FontSampleSizeBlock_Slider });

            // Hidden at start. The flows show it.
            MainWindow_NotifyIcon = new System.Windows.Forms.NotifyIcon
            {
                Icon = System.Drawing.SystemIcons.Application,
                Text = ARAP_Parameter.MSGBOX_Title,
                Visible = false
            };
            // Any button on the icon restores the window.
            MainWindow_NotifyIcon.MouseClick += (s, e) => GUI_ShowNormalWindow_ScreenCenter();

            // Load/unload-all menus of the function groups take the font rows' menu texts.
            UI_MainWindow_LeftArea_FuncGroupList_MyFontGroupToggleButton_ContextMenu_LoadAllMenuItem.SetResourceReference(HeaderedItemsControl.HeaderProperty, "UI_FontList_Item_ContextMenu_LoadMenuItem_Str");
            UI_MainWindow_LeftArea_FuncGroupList_MyFontGroupToggleButton_ContextMenu_UnloadAllMenuItem.SetResourceReference(HeaderedItemsControl.HeaderProperty, "UI_FontList_Item_ContextMenu_UnloadMenuItem_Str");
            UI_MainWindow_LeftArea_FuncGroupList_FavoriteGroupToggleButton_ContextMenu_LoadAllMenuItem.SetResourceReference(HeaderedItemsControl.HeaderProperty, "UI_FontList_Item_ContextMenu_LoadMenuItem_Str");
            UI_MainWindow_LeftArea_FuncGroupList_FavoriteGroupToggleButton_ContextMenu_UnloadAllMenuItem.SetResourceReference(HeaderedItemsControl.HeaderProperty, "UI_FontList_Item_ContextMenu_UnloadMenuItem_Str");

            // Titles, item names and values, links and buttons take their texts from the language (key: name + "_Str").
            UI_MainWindow_TopArea_FontSampleSizeBlock_UnitLabel.SetResourceReference(ContentProperty, "UI_MainWindow_TopArea_FontSampleSizeBlock_UnitLabel_Str");
            UI_MainWindow_LeftArea_FuncGroupList_MyFontGroupToggleButton.SetResourceReference(ContentProperty, "UI_MainWindow_LeftArea_FuncGroupList_MyFontGroupToggleButton_Str");
            UI_MainWindow_LeftArea_FuncGroupList_FavoriteGroupToggleButton.SetResourceReference(ContentProperty, "UI_MainWindow_LeftArea_FuncGroupList_FavoriteGroupToggleButton_Str");
            UI_MainWindow_LeftArea_FuncGroupList_TrialGroupToggleButton.SetResourceReference(ContentProperty, "UI_MainWindow_LeftArea_FuncGroupList_TrialGroupToggleButton_Str");
            UI_MainWindow_LeftArea_UserGroupTitleToggleButton.SetResourceReference(ContentProperty, "UI_MainWindow_LeftArea_UserGroupTitleToggleButton_Str");
            UI_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBoxItem0.SetResourceReference(ContentProperty, "UI_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBoxItem0_Str");
            UI_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBoxItem1.SetResourceReference(ContentProperty, "UI_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBoxItem1_Str");
            UI_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBoxItem2.SetResourceReference(ContentProperty, "UI_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBoxItem2_Str");
            UI_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBoxItem3.SetResourceReference(ContentProperty, "UI_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBoxItem3_Str");
            UI_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBoxItem4.SetResourceReference(ContentProperty, "UI_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBoxItem4_Str");
            UI_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBoxItem5.SetResourceReference(ContentProperty, "UI_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBoxItem5_Str");
            UI_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBoxItem6.SetResourceReference(ContentProperty, "UI_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBoxItem6_Str");
            UI_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBoxItem7.SetResourceReference(ContentProperty, "UI_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBoxItem7_Str");
            UI_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBoxItem8.SetResourceReference(ContentProperty, "UI_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBoxItem8_Str");
            UI_MainWindow_BodyArea_NaviBlock_PageControlBlock_TutorialPageToggleButton.SetResourceReference(ContentProperty, "UI_MainWindow_BodyArea_NaviBlock_PageControlBlock_TutorialPageToggleButton_Str");
            UI_MainWindow_BodyArea_NaviBlock_PageControlBlock_SettingPageToggleButton.SetResourceReference(ContentProperty, "UI_MainWindow_BodyArea_NaviBlock_PageControlBlock_SettingPageToggleButton_Str");
            UI_MainWindow_BodyArea_NaviBlock_PageControlBlock_NewsPageToggleButton.SetResourceReference(ContentProperty, "UI_MainWindow_BodyArea_NaviBlock_PageControlBlock_NewsPageToggleButton_Str");
            UI_MainWindow_BodyArea_NaviBlock_PageControlBlock_OrderPageToggleButton.SetResourceReference(ContentProperty, "UI_MainWindow_BodyArea_NaviBlock_PageControlBlock_OrderPageToggleButton_Str");
            UI_MainWindow_BodyArea_NaviBlock_PageControlBlock_MemberPageToggleButton.SetResourceReference(ContentProperty, "UI_MainWindow_BodyArea_NaviBlock_PageControlBlock_MemberPageToggleButton_Str");
            UI_MainWindow_BodyArea_SettingPage_PageTitleBlock_PageTitleLabel.SetResourceReference(ContentProperty, "UI_MainWindow_BodyArea_SettingPage_PageTitleBlock_PageTitleLabel_Str");
            UI_MainWindow_BodyArea_SettingPage_SettingList_LanguageSettingItem_NameTextBlock.SetResourceReference(TextBlock.TextProperty, "UI_MainWindow_BodyArea_SettingPage_SettingList_LanguageSettingItem_NameTextBlock_Str");
            UI_MainWindow_BodyArea_SettingPage_SettingList_ImportSettingItem_NameTextBlock.SetResourceReference(TextBlock.TextProperty, "UI_MainWindow_BodyArea_SettingPage_SettingList_ImportSettingItem_NameTextBlock_Str");
            UI_MainWindow_BodyArea_SettingPage_SettingList_ImportSettingItem_ValueTextBlock.SetResourceReference(TextBlock.TextProperty, "UI_MainWindow_BodyArea_SettingPage_SettingList_ImportSettingItem_ValueTextBlock_Str");
            UI_MainWindow_BodyArea_SettingPage_SettingList_ImportSettingItem_RunButton.SetResourceReference(ContentProperty, "UI_MainWindow_BodyArea_SettingPage_SettingList_ImportSettingItem_RunButton_Str");
            UI_MainWindow_BodyArea_SettingPage_SettingList_ThemeSettingItem_NameTextBlock.SetResourceReference(TextBlock.TextProperty, "UI_MainWindow_BodyArea_SettingPage_SettingList_ThemeSettingItem_NameTextBlock_Str");
            UI_MainWindow_BodyArea_SettingPage_SettingList_ThemeSettingItem_ValueTextBlock.SetResourceReference(TextBlock.TextProperty, "UI_MainWindow_BodyArea_SettingPage_SettingList_ThemeSettingItem_ValueTextBlock_Str");
            UI_MainWindow_BodyArea_SettingPage_SettingList_StartUpSettingItem_NameTextBlock.SetResourceReference(TextBlock.TextProperty, "UI_MainWindow_BodyArea_SettingPage_SettingList_StartUpSettingItem_NameTextBlock_Str");
            UI_MainWindow_BodyArea_SettingPage_SettingList_StartUpSettingItem_ValueTextBlock.SetResourceReference(TextBlock.TextProperty, "UI_MainWindow_BodyArea_SettingPage_SettingList_StartUpSettingItem_ValueTextBlock_Str");
            UI_MainWindow_BodyArea_SettingPage_SettingList_NetworkSettingItem_NameTextBlock.SetResourceReference(TextBlock.TextProperty, "UI_MainWindow_BodyArea_SettingPage_SettingList_NetworkSettingItem_NameTextBlock_Str");
            UI_MainWindow_BodyArea_SettingPage_SettingList_NetworkSettingItem_ValueTextBlock.SetResourceReference(TextBlock.TextProperty, "UI_MainWindow_BodyArea_SettingPage_SettingList_NetworkSettingItem_ValueTextBlock_Str");
            UI_MainWindow_BodyArea_SettingPage_SettingList_NetworkSettingItem_RunButton.SetResourceReference(ContentProperty, "UI_MainWindow_BodyArea_SettingPage_SettingList_NetworkSettingItem_RunButton_Str");
            UI_MainWindow_BodyArea_SettingPage_SettingList_CacheSettingItem_NameTextBlock.SetResourceReference(TextBlock.TextProperty, "UI_MainWindow_BodyArea_SettingPage_SettingList_CacheSettingItem_NameTextBlock_Str");
            UI_MainWindow_BodyArea_SettingPage_SettingList_CacheSettingItem_ValueTextBlock.SetResourceReference(TextBlock.TextProperty, "UI_MainWindow_BodyArea_SettingPage_SettingList_CacheSettingItem_ValueTextBlock_Str");
            UI_MainWindow_BodyArea_SettingPage_SettingList_CacheSettingItem_RunButton.SetResourceReference(ContentProperty, "UI_MainWindow_BodyArea_SettingPage_SettingList_CacheSettingItem_RunButton_Str");
            UI_MainWindow_BodyArea_SettingPage_SettingList_NotifySettingItem_NameTextBlock.SetResourceReference(TextBlock.TextProperty, "UI_MainWindow_BodyArea_SettingPage_SettingList_NotifySettingItem_NameTextBlock_Str");
            UI_MainWindow_BodyArea_SettingPage_SettingList_NotifySettingItem_ValueTextBlock.SetResourceReference(TextBlock.TextProperty, "UI_MainWindow_BodyArea_SettingPage_SettingList_NotifySettingItem_ValueTextBlock_Str");
            UI_MainWindow_BodyArea_SettingPage_SettingList_AnalysisSettingItem.SetResourceReference(ContentProperty, "UI_MainWindow_BodyArea_SettingPage_SettingList_AnalysisSettingItem_Str");
            UI_MainWindow_BodyArea_NewsPage_PageTitleBlock_PageTitleLabel.SetResourceReference(ContentProperty, "UI_MainWindow_BodyArea_NewsPage_PageTitleBlock_PageTitleLabel_Str");
            UI_MainWindow_BodyArea_OrderPage_PageTitleLabel.SetResourceReference(ContentProperty, "UI_MainWindow_BodyArea_OrderPage_PageTitleLabel_Str");
            UI_MainWindow_BodyArea_OrderPage_PageControlBlock_RefreshButton.SetResourceReference(ContentProperty, "UI_MainWindow_BodyArea_OrderPage_PageControlBlock_RefreshButton_Str");
            UI_MainWindow_BodyArea_OrderPage_PageControlBlock_WebsiteButton.SetResourceReference(ContentProperty, "UI_MainWindow_BodyArea_OrderPage_PageControlBlock_WebsiteButton_Str");
            UI_MainWindow_BodyArea_OrderPage_PageControlBlock_AutoActivateButton.SetResourceReference(ContentProperty, "UI_MainWindow_BodyArea_OrderPage_PageControlBlock_AutoActivateButton_Str");
            UI_MainWindow_BodyArea_MemberPage_PageTitleBlock_PageTitleLabel.SetResourceReference(ContentProperty, "UI_MainWindow_BodyArea_MemberPage_PageTitleBlock_PageTitleLabel_Str");
            UI_MainWindow_BodyArea_MemberPage_InfoList_DeviceNicknameItem_NameTextBlock.SetResourceReference(TextBlock.TextProperty, "UI_MainWindow_BodyArea_MemberPage_InfoList_DeviceNicknameItem_NameTextBlock_Str");
            UI_MainWindow_BodyArea_MemberPage_InfoList_AccountItem_NameTextBlock.SetResourceReference(TextBlock.TextProperty, "UI_MainWindow_BodyArea_MemberPage_InfoList_AccountItem_NameTextBlock_Str");
            UI_MainWindow_BodyArea_MemberPage_InfoList_LogOutButton.SetResourceReference(ContentProperty, "UI_MainWindow_BodyArea_MemberPage_InfoList_LogOutButton_Str");
            UI_MainWindow_BodyArea_MemberPage_InfoList_ManualItem_NameTextBlock.SetResourceReference(TextBlock.TextProperty, "UI_MainWindow_BodyArea_MemberPage_InfoList_ManualItem_NameTextBlock_Str");
            UI_MainWindow_BodyArea_MemberPage_InfoList_ManualItem_ValueTextBlock.SetResourceReference(TextBlock.TextProperty, "UI_MainWindow_BodyArea_MemberPage_InfoList_ManualItem_ValueTextBlock_Str");
            UI_MainWindow_BodyArea_MemberPage_InfoList_VersionItem_NameTextBlock.SetResourceReference(TextBlock.TextProperty, "UI_MainWindow_BodyArea_MemberPage_InfoList_VersionItem_NameTextBlock_Str");
            UI_MainWindow_BodyArea_MemberPage_InfoList_VersionItem_CheckLinkTextBlock.SetResourceReference(TextBlock.TextProperty, "UI_MainWindow_BodyArea_MemberPage_InfoList_VersionItem_CheckLinkTextBlock_Str");
            UI_MainWindow_BodyArea_MemberPage_InfoList_VersionItem_HistoryLinkTextBlock.SetResourceReference(TextBlock.TextProperty, "UI_MainWindow_BodyArea_MemberPage_InfoList_VersionItem_HistoryLinkTextBlock_Str");
            UI_MainWindow_BodyArea_MemberPage_InfoList_ContactItem_NameTextBlock.SetResourceReference(TextBlock.TextProperty, "UI_MainWindow_BodyArea_MemberPage_InfoList_ContactItem_NameTextBlock_Str");
            UI_MainWindow_BodyArea_MemberPage_InfoList_FeedbackItem_NameTextBlock.SetResourceReference(TextBlock.TextProperty, "UI_MainWindow_BodyArea_MemberPage_InfoList_FeedbackItem_NameTextBlock_Str");
            UI_MainWindow_BodyArea_MemberPage_InfoList_FeedbackItem_ValueTextBlock.SetResourceReference(TextBlock.TextProperty, "UI_MainWindow_BodyArea_MemberPage_InfoList_FeedbackItem_ValueTextBlock_Str");
            UI_MainWindow_BodyArea_MemberPage_InfoList_FeedbackItem_RunButton.SetResourceReference(ContentProperty, "UI_MainWindow_BodyArea_MemberPage_InfoList_FeedbackItem_RunButton_Str");
            UI_MainWindow_BodyArea_MemberPage_InfoList_CopyrightItem_NameTextBlock.SetResourceReference(TextBlock.TextProperty, "UI_MainWindow_BodyArea_MemberPage_InfoList_CopyrightItem_NameTextBlock_Str");
            UI_MainWindow_BodyArea_MemberPage_InfoList_CopyrightItem_ValueTextBlock.SetResourceReference(TextBlock.TextProperty, "UI_MainWindow_BodyArea_MemberPage_InfoList_CopyrightItem_ValueTextBlock_Str");
            UI_MainWindow_BodyArea_FontPage_FontFilterBar_BasicSectionTitleLabel.SetResourceReference(ContentProperty, "UI_MainWindow_BodyArea_FontPage_FontFilterBar_BasicSectionTitleLabel_Str");
            UI_MainWindow_BodyArea_FontPage_FontFilterBar_FeelingSectionTitleToggleButton.SetResourceReference(ContentProperty, "UI_MainWindow_BodyArea_FontPage_FontFilterBar_FeelingSectionTitleToggleButton_Str");
            UI_MainWindow_BodyArea_FontPage_FontFilterBar_AdvancedSectionTitleToggleButton.SetResourceReference(ContentProperty, "UI_MainWindow_BodyArea_FontPage_FontFilterBar_AdvancedSectionTitleToggleButton_Str");
            UI_LogInLayout_TopArea_FunctionBlock_NetworkButton.SetResourceReference(ContentProperty, "UI_LogInLayout_TopArea_FunctionBlock_NetworkButton_Str");
            UI_LogInLayout_TopArea_FunctionBlock_TutorialButton.SetResourceReference(ContentProperty, "UI_LogInLayout_TopArea_FunctionBlock_TutorialButton_Str");
            UI_LogInLayout_BodyArea_PageTitleLabel.SetResourceReference(ContentProperty, "UI_LogInLayout_BodyArea_PageTitleLabel_Str");
            UI_LogInLayout_BodyArea_Email_NameLabel.SetResourceReference(ContentProperty, "UI_LogInLayout_BodyArea_Email_NameLabel_Str");
            UI_LogInLayout_BodyArea_Password_NameLabel.SetResourceReference(ContentProperty, "UI_LogInLayout_BodyArea_Password_NameLabel_Str");
            UI_LogInLayout_BodyArea_DeviceNickName_NameLabel.SetResourceReference(ContentProperty, "UI_LogInLayout_BodyArea_DeviceNickName_NameLabel_Str");
            UI_LogInLayout_BodyArea_ForgetPasswordLink.SetResourceReference(TextBlock.TextProperty, "UI_LogInLayout_BodyArea_ForgetPasswordLink_Str");
            UI_LogInLayout_BodyArea_RegisterLink.SetResourceReference(TextBlock.TextProperty, "UI_LogInLayout_BodyArea_RegisterLink_Str");
            UI_LogInLayout_BodyArea_OkButton.SetResourceReference(ContentProperty, "UI_LogInLayout_BodyArea_OkButton_Str");
            UI_LogInLayout_BodyArea_CopyrightText.SetResourceReference(ContentProperty, "UI_LogInLayout_BodyArea_CopyrightText_Str");
            UI_HelloLayout_LeftArea_ProgressUnit.SetResourceReference(ContentProperty, "UI_HelloLayout_LeftArea_ProgressUnit_Str");
            UI_HelloLayout_LeftArea_ProgressJob.SetResourceReference(ContentProperty, "UI_HelloLayout_LeftArea_ProgressJob_Str");
            UI_GoodbyeLayout_LeftArea_ProgressUnit.SetResourceReference(ContentProperty, "UI_GoodbyeLayout_LeftArea_ProgressUnit_Str");
            UI_MainWindow_TopArea_SystemBlock_MinimizeButton.SetResourceReference(ContentProperty, "UI_MainWindow_TopArea_SystemBlock_MinimizeButton_Str");
            UI_MainWindow_TopArea_SystemBlock_MaximizeButton.SetResourceReference(ContentProperty, "UI_MainWindow_TopArea_SystemBlock_MaximizeButton_Str");
            UI_MainWindow_TopArea_SystemBlock_CloseButton.SetResourceReference(ContentProperty, "UI_MainWindow_TopArea_SystemBlock_CloseButton_Str");
            UI_MainWindow_LeftArea_UserGroupAddGroupButton.SetResourceReference(ContentProperty, "UI_MainWindow_LeftArea_UserGroupAddGroupButton_Str");
            UI_MainWindow_BodyArea_FontPage_FontFilterBarExpandToggleButton.SetResourceReference(ContentProperty, "UI_MainWindow_BodyArea_FontPage_FontFilterBarExpandToggleButton_Str");
            UI_MainWindow_BodyArea_NaviBlock_StatusFilterBlock_AllFontToggleButton.SetResourceReference(ContentProperty, "UI_MainWindow_BodyArea_NaviBlock_StatusFilterBlock_AllFontToggleButton_Str");
            UI_MainWindow_BodyArea_NaviBlock_StatusFilterBlock_LoadedFontToggleButton.SetResourceReference(ContentProperty, "UI_MainWindow_BodyArea_NaviBlock_StatusFilterBlock_LoadedFontToggleButton_Str");
            UI_MainWindow_BodyArea_NaviBlock_StatusFilterBlock_NotLoadedFontToggleButton.SetResourceReference(ContentProperty, "UI_MainWindow_BodyArea_NaviBlock_StatusFilterBlock_NotLoadedFontToggleButton_Str");
            // The log-in layout's system buttons take the main layout's texts.
            UI_LogInLayout_TopArea_SystemBlock_MinimizeButton.SetResourceReference(ContentProperty, "UI_MainWindow_TopArea_SystemBlock_MinimizeButton_Str");
            UI_LogInLayout_TopArea_SystemBlock_MaximizeButton.SetResourceReference(ContentProperty, "UI_MainWindow_TopArea_SystemBlock_MaximizeButton_Str");
            UI_LogInLayout_TopArea_SystemBlock_CloseButton.SetResourceReference(ContentProperty, "UI_MainWindow_TopArea_SystemBlock_CloseButton_Str");
            // Each setting switch says whether it is on.
            foreach (ToggleButton tbSwitch in new[] { UI_MainWindow_BodyArea_SettingPage_SettingList_ThemeSettingItem_SwitchToggleButton,
                UI_MainWindow_BodyArea_SettingPage_SettingList_StartUpSettingItem_SwitchToggleButton, UI_MainWindow_BodyArea_SettingPage_SettingList_NotifySettingItem_SwitchToggleButton })
            {
                // The starting text is Off. Later Checked and Unchecked events switch it.
                tbSwitch.SetResourceReference(ContentProperty, "UI_MainWindow_BodyArea_SettingPage_SettingList_SwitchToggleButton_Off_Str");
                tbSwitch.Checked += (s, e) => ((ToggleButton)s).SetResourceReference(ContentProperty, "UI_MainWindow_BodyArea_SettingPage_SettingList_SwitchToggleButton_On_Str");
                tbSwitch.Unchecked += (s, e) => ((ToggleButton)s).SetResourceReference(ContentProperty, "UI_MainWindow_BodyArea_SettingPage_SettingList_SwitchToggleButton_Off_Str");
            }

            // User groups: a click shows the group, a font drop adds to it, the menu shares or removes it.
            UI_MainWindow_LeftArea_UserGroupList.PreviewMouseLeftButtonUp += EV_MainWindow_LeftArea_UserGroupList_PreviewMouseButton;
            UI_MainWindow_LeftArea_UserGroupList.PreviewMouseRightButtonDown += EV_MainWindow_LeftArea_UserGroupList_PreviewMouseButton;
            UI_MainWindow_LeftArea_UserGroupList.AllowDrop = true;
            UI_MainWindow_LeftArea_UserGroupList.Drop += EV_MainWindow_LeftArea_UserGroupList_Drop;
            UI_MainWindow_LeftArea_UserGroupList.ContextMenu = new ContextMenu();
            // Keep the order share, close, unfollow. The opening handler enables these items by
            // index 0, 1 and 2.
            UI_MainWindow_LeftArea_UserGroupList.ContextMenu.Items.Add(NewMenuItem("UI_MainWindow_LeftArea_UserGroupList_ContextMenu_ShareMenuItem_Str", EV_MainWindow_LeftArea_UserGroupList_ContextMenu_ShareMenuItem_Click));
            UI_MainWindow_LeftArea_UserGroupList.ContextMenu.Items.Add(NewMenuItem("UI_MainWindow_LeftArea_UserGroupList_ContextMenu_CloseMenuItem_Str", (s, e) => UI_RemoveSelectedUserGroup(false)));
            UI_MainWindow_LeftArea_UserGroupList.ContextMenu.Items.Add(NewMenuItem("UI_MainWindow_LeftArea_UserGroupList_ContextMenu_UnfollowMenuItem_Str", (s, e) => UI_RemoveSelectedUserGroup(true)));
            UI_MainWindow_LeftArea_UserGroupList.ContextMenuOpening += EV_MainWindow_LeftArea_UserGroupList_ContextMenuOpening;

            UI_MainWindow_BodyArea_SettingPage_SettingList_AnalysisSettingItem.Click += EV_MainWindow_BodyArea_SettingPage_SettingList_AnalysisSettingItem_Click;

            // The download window opens from the download progress bar; the debug window with Ctrl+Alt+D.
            UI_MainWindow_BodyArea_FontPage_TotalProgressBar.MouseLeftButtonUp += (s, e) =>
            {
                // At most one download window: a new one opens only while the count of open ones
                // is 0.
                if (OBVERO_DownloadWindow.intWindowNum == 0) { ARAP_Parameter.wdDownloadWindow = new OBVERO_DownloadWindow(); ARAP_Parameter.wdDownloadWindow.Show(); }
            };
            PreviewKeyDown += (s, e) =>
            {
                // Exact modifier match: Ctrl+Alt+Shift+D does not open the window. At most one
                // debug window.
                if (e.Key == Key.D && Keyboard.Modifiers == (ModifierKeys.Control | ModifierKeys.Alt) && OBVERO_DebugWindow.intWindowNum == 0)
                {
                    ARAP_Parameter.wdDebugWindow = new OBVERO_DebugWindow();
                    ARAP_Parameter.wdDebugWindow.Show();
                }
            };

            // Timers are only created here. The flows start them.
            DT_CreateTimers();
            // A copy of the app-wide flag. The update-hint timer reads this copy.
            booStopAppUpdateNotify = App.booStopAppUpdateNotify;
        }

        private static MenuItem NewMenuItem(string strHeaderKey, RoutedEventHandler ehClick)
        {
            MenuItem miItem = new MenuItem();
            miItem.SetResourceReference(HeaderedItemsControl.HeaderProperty, strHeaderKey);
            miItem.Click += ehClick;
            return miItem;
        }

        private static void BindPage(FrameworkElement fePage, ToggleButton tbPage, IValueConverter bvc)
        {
            fePage.SetBinding(VisibilityProperty, new Binding("IsChecked") { Source = tbPage, Converter = bvc });
        }

        /// <summary>
        /// Creates the app timers with their Tick handlers; the flows start, pause and stop them.
        /// </summary>
        private void DT_CreateTimers()
        {
            // CheckLicense and MemberSyncDiff take no arguments, the same as a RaiseFlow call with
            // none.
            ARAP_Timer.dTimerCheckLicense = NewTimer("TimerCL", (s, e) => DT_RaiseFlow(s, ARAP_FlowSequentialDispatcher.FlowName.CheckLicense, new object[] { }, ARAP_Timer.tsCheckLicense));
            // The timer passes true, and so does the websocket poke. The check by hand on the
            // member page passes false.
            ARAP_Timer.dTimerCheckUpdate = NewTimer("TimerCU", (s, e) => DT_RaiseFlow(s, ARAP_FlowSequentialDispatcher.FlowName.CheckUpdate, new object[] { ARAP_FlowCheckUpdate.NextDisplayPage.CurrentPage, true }, ARAP_Timer.tsCheckUpdate));
            // The empty string is the same argument the websocket poke passes.
            ARAP_Timer.dTimerPortableGroupDiff = NewTimer("TimerPGD", (s, e) => DT_RaiseFlow(s, ARAP_FlowSequentialDispatcher.FlowName.PortableGroupDiff, new object[] { string.Empty }, ARAP_Timer.tsPortableGroupDiff));
            ARAP_Timer.dTimerMemberSyncDiff = NewTimer("TimerMSD", (s, e) => DT_RaiseFlow(s, ARAP_FlowSequentialDispatcher.FlowName.MemberSyncDiff, new object[] { }, ARAP_Timer.tsMemberSyncDiff));
            // Restarted before the balloons show. UI_ShowBalloon starts this timer only when it is
            // not activated, so it is never started twice.
            ARAP_Timer.dTimerShowBalloon = NewTimer("TimerSB", (s, e) => { ARAP_Timer.dTimerShowBalloon.DT_Start(ARAP_Timer.tsShowBalloon_ReShow); UI_ShowBalloon(); });
            ARAP_Timer.dTimerUpdateHint = NewTimer("TimerUH", (s, e) =>
            {
                // The newer version is offered as the update check does; "later" asks again a day on.
                ARAP_Timer.dTimerUpdateHint.DT_Stop();
                // With update notices turned off, the timer stays stopped.
                if (booStopAppUpdateNotify) return;
                if (new OBVERO_UpdateWindow() { Owner = this }.ShowDialog() == true)
                {
                    // Pending flows are dropped so that none runs before the close-and-update.
                    ARAP_FlowSequentialDispatcher.flowQueue.Clear();
                    RaiseFlow(ARAP_FlowSequentialDispatcher.FlowName.AppCloseAndUpdate);
                }
                else
                {
                    // "Later" waits the remind-later period before asking again.
                    ARAP_Timer.dTimerUpdateHint.DT_Start(ARAP_Timer.tsUpdateHint_RemindLater);
                }
            });
            ARAP_Timer.dTimerClearCache = NewTimer("TimerCC", (s, e) =>
            {
                // A running flow may be using the cache, so the clearing waits for idle.
                bool booIdle = ARAP_FlowSequentialDispatcher.fnCurrentRunning == ARAP_FlowSequentialDispatcher.FlowName.Idle;
                if (booIdle) ARAP_UserConfig.UC_ClearCache(ARAP_Timer.intPreserveDay_Auto);
                // Busy ticks retry after the shorter period. Idle ticks wait the full period.
                ARAP_Timer.dTimerClearCache.DT_Start(booIdle ? ARAP_Timer.tsClearCache : ARAP_Timer.tsClearCache_BusyRetry);
            });
            ARAP_Timer.dTimerFontTrial = NewTimer("TimerFT", (s, e) =>
            {
                // A one-shot timer: stopped before the flow, so it does not fire again while the
                // flow runs.
                ARAP_Timer.dTimerFontTrial.DT_Stop();
                new ARAP_FlowCheckTrial().MT_RunFlow();
            });
            ARAP_Timer.dTimerSlowReDownload = NewTimer("TimerSD", (s, e) =>
            {
                // A one-shot timer, like the trial one.
                ARAP_Timer.dTimerSlowReDownload.DT_Stop();
                new ARAP_FlowSlowDownloadFont().MT_RunFlow();
            });
        }

        private static ARAP_Timer.ARAP_DispatcherTimer NewTimer(string strName, EventHandler ehTick)
        {
            ARAP_Timer.ARAP_DispatcherTimer dt = new ARAP_Timer.ARAP_DispatcherTimer(strName);
            dt.Tick += ehTick;
            return dt;
        }

        /// <summary>
        /// Queues a flow from a timer, starts the queue, and sets the timer to its next period.
        /// </summary>
        private static void DT_RaiseFlow(object sender, ARAP_FlowSequentialDispatcher.FlowName fnName, object[] arguments, TimeSpan tsNext)
        {
            ARAP_Timer.ARAP_DispatcherTimer dt = (ARAP_Timer.ARAP_DispatcherTimer)sender;
            // Rescheduled before the flow is queued, so the period counts from this tick. An
            // exception while queuing or processing still leaves the timer running.
            dt.DT_Start(tsNext);
            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "TimerEvent: Raise " + fnName.ToString() + ",\t" + ARAP_FlowSequentialDispatcher.FW_GetStatus());
            ARAP_FlowSequentialDispatcher.flowQueue.Add(new ARAP_FlowSequentialDispatcher.FlowQueueItem(fnName, arguments));
            ARAP_FlowSequentialDispatcher.FW_ProcessFlowQueue();
        }

        /// <summary>
        /// Retry timer of a member sync save that failed for the network: runs the save again.
        /// </summary>
        public void EV_TimerMemberSyncSave_Tick(object sender, EventArgs e)
        {
            // Stopped first, so each failed save gets one retry.
            ARAP_Timer.DT_StopTimer(ARAP_Timer.dTimerMemberSyncSave);
            // Auto mode, where adding a group passes Manual and the setting switches pass Setting.
            RaiseFlow(ARAP_FlowSequentialDispatcher.FlowName.MemberSyncSave, FENVINO_WebClient.FENVINO_MemberSync_Save.API_REQUEST_VALUE_ApiMode_Auto);
        }

        /// <summary>
        /// The params array is what the flow receives. No arguments give an empty array, and null
        /// passed among others stays one element.
        /// </summary>
        private static void RaiseFlow(ARAP_FlowSequentialDispatcher.FlowName fnName, params object[] arguments)
        {
            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "UserEvent: Raise " + fnName.ToString() + ",\t" + ARAP_FlowSequentialDispatcher.FW_GetStatus());
            ARAP_FlowSequentialDispatcher.flowQueue.Add(new ARAP_FlowSequentialDispatcher.FlowQueueItem(fnName, arguments));
            ARAP_FlowSequentialDispatcher.FW_ProcessFlowQueue();
        }
        #endregion

        #region Window events
        private void EV_MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // The other instance's "BringToTop" arrives as WM_COPYDATA on this window.
            HwndSource.FromHwnd(new WindowInteropHelper(this).Handle).AddHook(MainWindow_WndProc);
            // Until this is set, sort box changes, including the SelectedIndex set in the
            // constructor, store the method without redrawing.
            booWindowReady = true;

            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "AutoEvent: MainWindow loaded: Raise FlowST\r\n");
            // Set before AppStart is queued, so the flows can reach this window.
            ARAP_FlowSequentialDispatcher.mwCurrentWindow = this;
            RaiseFlow(ARAP_FlowSequentialDispatcher.FlowName.AppStart);
        }

        private IntPtr MainWindow_WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == ARAP_LibUser32.WM_COPYDATA)
            {
                ARAP_LibUser32.COPYDATASTRUCT cds = (ARAP_LibUser32.COPYDATASTRUCT)Marshal.PtrToStructure(lParam, typeof(ARAP_LibUser32.COPYDATASTRUCT));
                // Only cbData bytes are copied across: the UTF-16 text, its length in characters being cbData / 2.
                string strAction = Marshal.PtrToStringUni(cds.lpData, cds.cbData / 2);
                if (strAction == ARAP_Parameter.APPARGS_IpcAction_BringToTop)
                {
                    ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "AutoEvent: IPC BringToTop\r\n");
                    GUI_ShowNormalWindow_ScreenCenter();
                    handled = true;
                }
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// Closing the window ends the app through the close flow (goodbye layout, save, exit).
        /// </summary>
        private void EV_MainWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Every close request, including Alt+F4 and the system menu, is cancelled and turned
            // into the AppClose flow. An AppClose already waiting in the queue is not added a
            // second time.
            e.Cancel = true;
            if (!ARAP_FlowSequentialDispatcher.flowQueue.Any(x => x.name == ARAP_FlowSequentialDispatcher.FlowName.AppClose))
            {
                RaiseFlow(ARAP_FlowSequentialDispatcher.FlowName.AppClose);
            }
        }

        private void EV_MainWindow_LocationChanged(object sender, EventArgs e)
        {
            // Balloons follow the work area, the tutorial popup follows the window.
            if (UI_MainWindow_TutorialPage_Popup.IsOpen)
            {
                // A WPF Popup does not follow its owner window when the window moves. Changing the
                // offset forces it to place itself again, and the second step brings the offset
                // back to what it was.
                UI_MainWindow_TutorialPage_Popup.HorizontalOffset += 0.1;
                UI_MainWindow_TutorialPage_Popup.HorizontalOffset -= 0.1;
            }
        }

        private void EV_MainWindow_StateChanged(object sender, EventArgs e)
        {
            // A minimized window leaves the taskbar; the tray icon brings it back.
            ShowInTaskbar = WindowState != WindowState.Minimized;
        }

        /// <summary>
        /// Restores the window in the middle of the work area and brings it to the front.
        /// </summary>
        public void GUI_ShowNormalWindow_ScreenCenter()
        {
            // Restored first, so Width and Height are the size from before the custom maximize
            // when centring. booWindowMaximized tracks that maximize, not WindowState.
            if (booWindowMaximized) UI_RestoreWindow();
            ShowInTaskbar = true;
            WindowState = WindowState.Normal;
            Rect rcWork = SystemParameters.WorkArea;
            // A window larger than the work area is pinned to its left or top edge. Example: work
            // area 1366x728 and window 1200x760 give Left 83 and Top 0.
            Left = rcWork.Left + Math.Max(0, (rcWork.Width - Width) / 2);
            Top = rcWork.Top + Math.Max(0, (rcWork.Height - Height) / 2);
            Activate();
        }
        #endregion

        #region Window move, size, system buttons
        private void UI_DragStart(object sender, MouseButtonEventArgs e)
        {
            // A double click on the title or top area toggles the custom maximize and starts no
            // drag. The other layouts' double clicks only start a drag.
            if (e.ClickCount == 2 && (sender == UI_MainWindow_TitleArea || sender == UI_MainWindow_TopArea))
            {
                if (booWindowMaximized) UI_RestoreWindow(); else UI_MaximizeWindow();
                return;
            }
            if (booWindowMaximized) return;
            ptDpiMouseDownInWindow = e.GetPosition(this);
            ptDpiMouseDownInScreen = new Point(Left + ptDpiMouseDownInWindow.X, Top + ptDpiMouseDownInWindow.Y);
            // The capture keeps move events coming when a fast drag leaves the element.
            booWindowDragging = true;
            ((UIElement)sender).CaptureMouse();
        }

        private void UI_DragMove(object sender, MouseEventArgs e)
        {
            if (!booWindowDragging || e.LeftButton != MouseButtonState.Pressed) return;
            Point ptNow = e.GetPosition(this);
            // The window moves by how far the cursor has drifted from the press point. Once it has
            // moved, the point is back under the cursor. Example: press at (100,20), cursor now at
            // (130,25), the window shifts +30,+5 and GetPosition is (100,20) again.
            Left += ptNow.X - ptDpiMouseDownInWindow.X;
            Top += ptNow.Y - ptDpiMouseDownInWindow.Y;
        }

        private void UI_DragEnd(object sender)
        {
            booWindowDragging = false;
            ((UIElement)sender).ReleaseMouseCapture();
        }

        private void UI_MaximizeWindow()
        {
            // Saved before the window covers the work area. UI_RestoreWindow puts these values
            // back.
            dblWindowDefaultLeft = Left; dblWindowDefaultTop = Top;
            dblWindowDefaultWidth = Width; dblWindowDefaultHeight = Height;
            Rect rcWork = SystemParameters.WorkArea;
            // The work area leaves the taskbar out. WindowState stays Normal.
            Left = rcWork.Left; Top = rcWork.Top; Width = rcWork.Width; Height = rcWork.Height;
            booWindowMaximized = true;
        }

        private void UI_RestoreWindow()
        {
            Left = dblWindowDefaultLeft; Top = dblWindowDefaultTop;
            Width = dblWindowDefaultWidth; Height = dblWindowDefaultHeight;
            booWindowMaximized = false;
        }

        private void EV_MainWindow_TitleArea_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) { UI_DragStart(sender, e); }
        private void EV_MainWindow_TitleArea_MouseLeftButtonUp(object sender, MouseButtonEventArgs e) { UI_DragEnd(sender); }
        /// <summary>
        /// Leaving with the button up ends a drag whose release was missed. With the button still
        /// held, the drag goes on.
        /// </summary>
        private void EV_MainWindow_TitleArea_MouseLeave(object sender, MouseEventArgs e) { if (e.LeftButton != MouseButtonState.Pressed) UI_DragEnd(sender); }
        private void EV_MainWindow_TitleArea_MouseMove(object sender, MouseEventArgs e) { UI_DragMove(sender, e); }
        private void EV_MainWindow_TitleArea_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The borderless window has no system menu button, so a right click shows it.
            SystemCommands.ShowSystemMenu(this, PointToScreen(e.GetPosition(this)));
        }
        private void EV_MainLayout_TopArea_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) { UI_DragStart(sender, e); }
        private void EV_MainWindow_TopArea_MouseLeftButtonUp(object sender, MouseButtonEventArgs e) { UI_DragEnd(sender); }
        private void EV_MainWindow_TopArea_MouseLeave(object sender, MouseEventArgs e) { if (e.LeftButton != MouseButtonState.Pressed) UI_DragEnd(sender); }
        private void EV_MainWindow_TopArea_MouseMove(object sender, MouseEventArgs e) { UI_DragMove(sender, e); }
        private void EV_MainWindow_LogInLayout_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) { UI_DragStart(sender, e); }
        private void EV_MainWindow_LogInLayout_MouseLeftButtonUp(object sender, MouseButtonEventArgs e) { UI_DragEnd(sender); }
        private void EV_MainWindow_LogInLayout_MouseLeave(object sender, MouseEventArgs e) { if (e.LeftButton != MouseButtonState.Pressed) UI_DragEnd(sender); }
        private void EV_MainWindow_LogInLayout_MouseMove(object sender, MouseEventArgs e) { UI_DragMove(sender, e); }
        private void EV_MainWindow_HelloLayout_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) { UI_DragStart(sender, e); }
        private void EV_MainWindow_HelloLayout_MouseLeftButtonUp(object sender, MouseButtonEventArgs e) { UI_DragEnd(sender); }
        private void EV_MainWindow_HelloLayout_MouseLeave(object sender, MouseEventArgs e) { if (e.LeftButton != MouseButtonState.Pressed) UI_DragEnd(sender); }
        private void EV_MainWindow_HelloLayout_MouseMove(object sender, MouseEventArgs e) { UI_DragMove(sender, e); }
        private void EV_MainWindow_GoodbyeLayout_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) { UI_DragStart(sender, e); }
        private void EV_MainWindow_GoodbyeLayout_MouseLeftButtonUp(object sender, MouseButtonEventArgs e) { UI_DragEnd(sender); }
        private void EV_MainWindow_GoodbyeLayout_MouseLeave(object sender, MouseEventArgs e) { if (e.LeftButton != MouseButtonState.Pressed) UI_DragEnd(sender); }
        private void EV_MainWindow_GoodbyeLayout_MouseMove(object sender, MouseEventArgs e) { UI_DragMove(sender, e); }

        /// <summary>
        /// Edge and corner thumbs: the press records the point, each move resizes from that side.
        /// </summary>
        private void EV_MainWindow_BorderThumb_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Geometry at the press. Every move computes from these values, not from the previous
            // move, so rounding does not add up.
            ptDpiMouseDownInScreen = PointToScreenDip(e.GetPosition(this));
            dblWindowNormalLeft = Left; dblWindowNormalTop = Top;
            dblWindowNormalWidth = ActualWidth; dblWindowNormalHeight = ActualHeight;
        }

        private void EV_MainWindow_BorderThumb_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            // The hello, log-in and goodbye layouts set NoResize, so the thumbs do nothing there.
            // A window maximized by UI_MaximizeWindow does not resize either.
            if (e.LeftButton != MouseButtonState.Pressed || booWindowMaximized || ResizeMode != ResizeMode.CanResize) return;
            // Side names are found by substring. A corner thumb whose name holds two of them, such
            // as "NorthWest", resizes along both axes.
            string strName = ((FrameworkElement)sender).Name;
            Point ptNow = PointToScreenDip(e.GetPosition(this));
            double dx = ptNow.X - ptDpiMouseDownInScreen.X, dy = ptNow.Y - ptDpiMouseDownInScreen.Y;
            // The left edge moves and the right edge stays put. Once the width would go under
            // MinWidth nothing changes, so the right edge does not creep. Example: Left 100 and
            // Width 1000 with dx +50 give Left 150 and Width 950; dx +100 gives 900, which is
            // under 960, so the window keeps its last values.
            if (strName.Contains("West") && dblWindowNormalWidth - dx >= MinWidth) { Left = dblWindowNormalLeft + dx; Width = dblWindowNormalWidth - dx; }
            // The right edge has no left edge to keep in place, so the width is simply clamped to
            // MinWidth.
            if (strName.Contains("East")) Width = Math.Max(MinWidth, dblWindowNormalWidth + dx);
            // Same rule as the west edge, with the bottom edge kept in place.
            if (strName.Contains("North") && dblWindowNormalHeight - dy >= MinHeight) { Top = dblWindowNormalTop + dy; Height = dblWindowNormalHeight - dy; }
            if (strName.Contains("South")) Height = Math.Max(MinHeight, dblWindowNormalHeight + dy);
        }

        private Point PointToScreenDip(Point ptInWindow)
        {
            // Left and Top are in DIPs, so window origin plus offset stays in the same units as
            // Width and Height. PointToScreen would give device pixels.
            return new Point(Left + ptInWindow.X, Top + ptInWindow.Y);
        }

        private void EV_MainWindow_TopArea_SystemBlock_MinimizeButton_Click(object sender, RoutedEventArgs e) { WindowState = WindowState.Minimized; }
        private void EV_MainWindow_TopArea_SystemBlock_MaximizeButton_Click(object sender, RoutedEventArgs e) { if (booWindowMaximized) UI_RestoreWindow(); else UI_MaximizeWindow(); }
        private void EV_MainWindow_TopArea_SystemBlock_CloseButton_Click(object sender, RoutedEventArgs e) { Close(); }
        private void EV_MainWindow_LogInTopArea_SystemBlock_MinimizeButton_Click(object sender, RoutedEventArgs e) { WindowState = WindowState.Minimized; }
        private void EV_MainWindow_LogInTopArea_SystemBlock_MaximizeButton_Click(object sender, RoutedEventArgs e) { if (booWindowMaximized) UI_RestoreWindow(); else UI_MaximizeWindow(); }
        private void EV_MainWindow_LogInTopArea_SystemBlock_CloseButton_Click(object sender, RoutedEventArgs e) { Close(); }
        #endregion

        #region Layouts
        public void UI_ShowHelloLayout()
        {
            UI_MainWindow_HelloLayout.Visibility = Visibility.Visible;
            UI_MainWindow_LogInLayout.Visibility = Visibility.Collapsed;
            UI_MainWindow_GoodbyeLayout.Visibility = Visibility.Collapsed;
            UI_MainWindow_MainLayout.Visibility = Visibility.Collapsed;
            // The progress starts at 0 on every showing.
            UI_HelloLayout_LeftArea_ProgressNum.Content = "0";
            UI_HelloLayout_LeftArea_ProgressBar.Value = 0;
            // NoResize also stops the edge thumbs.
            ResizeMode = ResizeMode.NoResize;
            // A start in the background (auto start) keeps the window in the tray.
            if (!App.booStartInBackground && WindowState == WindowState.Minimized) GUI_ShowNormalWindow_ScreenCenter();
        }

        public void UI_ShowLogInLayout()
        {
            // The password is cleared each time. The e-mail is filled from the last member.
            UI_ResetLogInLayout();
            UI_LogInLayout_BodyArea_Email_ValueTextBox.Text = ARAP_UserInfo.strMemberEm;
            UI_MainWindow_LogInLayout.Visibility = Visibility.Visible;
            UI_MainWindow_HelloLayout.Visibility = Visibility.Collapsed;
            UI_MainWindow_GoodbyeLayout.Visibility = Visibility.Collapsed;
            UI_MainWindow_MainLayout.Visibility = Visibility.Collapsed;
            ResizeMode = ResizeMode.NoResize;
            // Unlike the hello layout, this always comes back from minimized, even after a
            // background start.
            if (WindowState == WindowState.Minimized) GUI_ShowNormalWindow_ScreenCenter();
        }

        public void UI_ResetLogInLayout()
        {
            UI_LogInLayout_BodyArea_Password_ValueTextBox.Clear();
            UI_LogInLayout_BodyArea_OkButton.IsEnabled = true;
        }

        public void UI_ShowGoodbyeLayout(string strJob)
        {
            UI_GoodbyeLayout_LeftArea_ProgressJob.Content = strJob;
            UI_GoodbyeLayout_LeftArea_ProgressNum.Content = "0";
            UI_GoodbyeLayout_LeftArea_ProgressBar.Value = 0;
            UI_MainWindow_GoodbyeLayout.Visibility = Visibility.Visible;
            UI_MainWindow_LogInLayout.Visibility = Visibility.Collapsed;
            UI_MainWindow_HelloLayout.Visibility = Visibility.Collapsed;
            UI_MainWindow_MainLayout.Visibility = Visibility.Collapsed;
            // The popup stays open on its own, so it is closed with the layouts.
            UI_MainWindow_TutorialPage_Popup.IsOpen = false;
            ResizeMode = ResizeMode.NoResize;
        }

        /// <summary>
        /// Shows the balloons of the news and expiring lists that are due and not on screen yet
        /// (the expiring list uses the same hint values).
        /// </summary>
        public void UI_ShowBalloon()
        {
            DateTime dtNow = DateTime.Now;
            // A snapshot of both lists, so new balloon windows can be added while looping.
            foreach (ARAP_Balloon.DisplayBalloonItem biItem in ARAP_NewsList.dpBalloonList_News.Concat(ARAP_NewsList.dpBalloonList_Expiring).ToList())
            {
                // Only items still to be hinted (show_hint "yes", not "no" or "yes and done") inside their dates.
                if (biItem.booNowDisplaying || biItem.intShowHint != ARAP_NewsList.NEWSLIST_VALUE_ShowHint_Yes || dtNow < biItem.dtStartDate || dtNow > biItem.dtEndDate) continue;
                OBVERO_BalloonWindow bwBalloon = new OBVERO_BalloonWindow(biItem);
                // Listed before Show, so the balloon can be found while it opens.
                ARAP_Balloon.bwListBalloonWindow.Add(bwBalloon);
                bwBalloon.Show();
            }
            // Balloons still due are shown again an hour later (the timer restarts itself on each tick).
            if (!ARAP_Timer.dTimerShowBalloon.booIsActivated) ARAP_Timer.dTimerShowBalloon.DT_Start(ARAP_Timer.tsShowBalloon_ReShow);
        }

        /// <summary>
        /// Shows the counts FL_RefreshStatusFilterNum took on the three status buttons, each after its name.
        /// </summary>
        public void UI_RefreshStatusFilterNum()
        {
            // Assigning Content replaces the resource reference set in the constructor. From then
            // on the text changes only when this runs again.
            if (!App.booShowStatusNum) return;
            // Example: the resource text followed by " (42)".
            UI_MainWindow_BodyArea_NaviBlock_StatusFilterBlock_AllFontToggleButton.Content = string.Format("{0} ({1})", FindResource("UI_MainWindow_BodyArea_NaviBlock_StatusFilterBlock_AllFontToggleButton_Str"), ARAP_FontList.intStatusFilterNum_All);
            UI_MainWindow_BodyArea_NaviBlock_StatusFilterBlock_LoadedFontToggleButton.Content = string.Format("{0} ({1})", FindResource("UI_MainWindow_BodyArea_NaviBlock_StatusFilterBlock_LoadedFontToggleButton_Str"), ARAP_FontList.intStatusFilterNum_Loaded);
            UI_MainWindow_BodyArea_NaviBlock_StatusFilterBlock_NotLoadedFontToggleButton.Content = string.Format("{0} ({1})", FindResource("UI_MainWindow_BodyArea_NaviBlock_StatusFilterBlock_NotLoadedFontToggleButton_Str"), ARAP_FontList.intStatusFilterNum_Unloaded);
        }

        public void UI_ResetStatusFilter()
        {
            // The buttons and the filter are set together, so the font list and the buttons agree.
            UI_MainWindow_BodyArea_NaviBlock_StatusFilterBlock_AllFontToggleButton.IsChecked = true;
            UI_MainWindow_BodyArea_NaviBlock_StatusFilterBlock_LoadedFontToggleButton.IsChecked = false;
            UI_MainWindow_BodyArea_NaviBlock_StatusFilterBlock_NotLoadedFontToggleButton.IsChecked = false;
            ARAP_FontList.emStatusFilter = ARAP_FontList.StatusFilter.All;
        }

        public void UI_ResetFontFilter()
        {
            ARAP_FontFilter.FR_Load();
            ARAP_FontFilter.FR_SendToDisplay();
        }
        #endregion

        #region Left area
        private void EV_MainWindow_LeftArea_FuncGroupList_FuncGroupToggleButton_Click(object sender, RoutedEventArgs e)
        {
            // A second click on the shown group keeps it checked.
            ((ToggleButton)sender).IsChecked = true;
            ARAP_FontList.FunctionGroupFilter emGroup =
                sender == UI_MainWindow_LeftArea_FuncGroupList_FavoriteGroupToggleButton ? ARAP_FontList.FunctionGroupFilter.Favorite :
                sender == UI_MainWindow_LeftArea_FuncGroupList_TrialGroupToggleButton ? ARAP_FontList.FunctionGroupFilter.Trial :
                ARAP_FontList.FunctionGroupFilter.MyFont;
            UI0_ShowFunctionalGroup(emGroup, true);
        }

        private void EV_MainWindow_LeftArea_FuncGroupList_FuncGroupToggleButton_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // The load/unload menu acts on the group shown, so it opens only on the checked one.
            if (((ToggleButton)sender).IsChecked != true) e.Handled = true;
        }

        private void EV_MainWindow_LeftArea_FuncGroupList_FuncGroupToggleButton_Checked(object sender, RoutedEventArgs e)
        {
            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "UserEvent: Function group: " + ((FrameworkElement)sender).Name + "\r\n");
        }

        /// <summary>
        /// Loads or unloads the fonts of a group, keeping only fonts with a valid licence.
        /// </summary>
        private static void UI_LoadFontsOfGroup(IEnumerable<string> strListFontId, bool booLoad)
        {
            // A licence counts when auth_mode is non-empty and, lowercased, neither none nor
            // trial-expired.
            List<string> strListAuthorized = ARAP_DataAuth.arDataAuth.font_auth.Where(x => !string.IsNullOrEmpty(x.auth_mode) &&
                                                                                        x.auth_mode.ToLower() != ARAP_DataAuth.CONSTANT_AUTHMODE_None &&
                                                                                        x.auth_mode.ToLower() != ARAP_DataAuth.CONSTANT_AUTHMODE_TrialExpired
                                                                                  ).Select(x => x.font_id).ToList();
            // Intersect drops ids without a licence and repeated ids, and keeps the input order.
            // Example: [a,b,a,c] against [a,c] gives [a,c].
            List<string> strListPassingFontId = strListFontId.Intersect(strListAuthorized).ToList();
            new ARAP_FlowLoadFont()
            {
                booSave = true,
                strListFontId_Add = booLoad ? strListPassingFontId : new List<string>(),
                strListFontId_Remove = booLoad ? new List<string>() : strListPassingFontId
            }.MT_RunFlow();
        }

        private void EV_MainWindow_LeftArea_FuncGroupList_MyFontGroupToggleButton_ContextMenu_LoadAllMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Every id in font_auth is passed. UI_LoadFontsOfGroup keeps only those with a
            // licence.
            UI_LoadFontsOfGroup(ARAP_DataAuth.arDataAuth.font_auth.Select(x => x.font_id), true);
        }

        private void EV_MainWindow_LeftArea_FuncGroupList_MyFontGroupToggleButton_ContextMenu_UnloadAllMenuItem_Click(object sender, RoutedEventArgs e)
        {
            UI_LoadFontsOfGroup(ARAP_DataAuth.arDataAuth.font_auth.Select(x => x.font_id), false);
        }

        private void EV_MainWindow_LeftArea_FuncGroupList_FavoriteGroupToggleButton_ContextMenu_LoadAllMenuItem_Click(object sender, RoutedEventArgs e)
        {
            UI_LoadFontsOfGroup(ARAP_DataUsage.arDataUsage.favorite_font, true);
        }

        private void EV_MainWindow_LeftArea_FuncGroupList_FavoriteGroupToggleButton_ContextMenu_UnloadAllMenuItem_Click(object sender, RoutedEventArgs e)
        {
            UI_LoadFontsOfGroup(ARAP_DataUsage.arDataUsage.favorite_font, false);
        }

        private void UI_MainWindow_LeftArea_UserGroupAddGroupButton_Click(object sender, RoutedEventArgs e)
        {
            // The add button opens its menu (new group / import a shared group) on a left click.
            UI_MainWindow_LeftArea_UserGroupAddGroupButton_ContextMenu.PlacementTarget = UI_MainWindow_LeftArea_UserGroupAddGroupButton;
            UI_MainWindow_LeftArea_UserGroupAddGroupButton_ContextMenu.Placement = PlacementMode.Bottom;
            UI_MainWindow_LeftArea_UserGroupAddGroupButton_ContextMenu.IsOpen = true;
        }

        private void EV_MainWindow_LeftArea_UserGroupAddGroupButton_ContextMenu_AddGroupMenuItem_Click(object sender, RoutedEventArgs e)
        {
            string strGroupId;
            // An empty id means no group was added. The new group is named with the menu item's
            // text in the current language.
            ARAP_DataUsage.DU_AddUserGroup(out strGroupId, FindResource("UI_MainWindow_LeftArea_UserGroupAddGroupButton_ContextMenu_AddGroupMenuItem_Str") as string);
            if (!string.IsNullOrEmpty(strGroupId))
            {
                ARAP_DataUsage.DU_DisplayUserGroup();
                UI0_ShowUserGroup(strGroupId);
                // Manual mode, unlike the Auto retry and the Setting switches.
                RaiseFlow(ARAP_FlowSequentialDispatcher.FlowName.MemberSyncSave, FENVINO_WebClient.FENVINO_MemberSync_Save.API_REQUEST_VALUE_ApiMode_Manual);
            }
        }

        private void EV_MainWindow_LeftArea_UserGroupAddGroupButton_ContextMenu_ImportGroupMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Held in App while the dialog is open and cleared afterwards.
            App.wdPgImportWindow = new OBVERO_ImportPortableGroupWindow(string.Empty) { Owner = this };
            if (App.wdPgImportWindow.ShowDialog() == true && !string.IsNullOrEmpty(App.wdPgImportWindow.strShareCode))
            {
                // Follow keeps a link to the shared group. Otherwise the group is copied.
                RaiseFlow(App.wdPgImportWindow.emImportMode == OBVERO_ImportPortableGroupWindow.ImportMode.Follow ?
                          ARAP_FlowSequentialDispatcher.FlowName.PortableGroupFollow : ARAP_FlowSequentialDispatcher.FlowName.PortableGroupCopy,
                          App.wdPgImportWindow.strShareCode);
            }
            App.wdPgImportWindow = null;
        }

        private static ARAP_GroupList.DisplayGroupItem UI_GroupItemOf(object oSource)
        {
            // Null when the source is not a FrameworkElement (a text Run, for one) or has no group
            // as its DataContext.
            return (oSource as FrameworkElement)?.DataContext as ARAP_GroupList.DisplayGroupItem;
        }

        private void EV_MainWindow_LeftArea_UserGroupList_PreviewMouseButton(object sender, MouseButtonEventArgs e)
        {
            ARAP_GroupList.DisplayGroupItem dGroup = UI_GroupItemOf(e.OriginalSource);
            // A group already selected is not shown again on every click.
            if (dGroup != null && !dGroup.booSelected) UI0_ShowUserGroup(dGroup.strGroupId);
        }

        private void EV_MainWindow_LeftArea_UserGroupList_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // The menu acts on the group shown: share and delete own groups, unfollow followed ones.
            ARAP_DataUsage.ARAP_DataUsage_UserGroupItem arGroup = ARAP_GroupList.strListSelectedUserGroupId.Count == 0 ? null :
                ARAP_DataUsage.arDataUsage.usergroup_list.Find(x => x.group_id == ARAP_GroupList.strListSelectedUserGroupId[0]);
            // No group shown: the menu does not open at all.
            if (arGroup == null) { e.Handled = true; return; }
            // Followed groups, editable or read-only, can only be unfollowed. Own groups can be
            // shared or closed.
            bool booFollower = arGroup.edit_mode == ARAP_DataUsage.CONSTANT_EDMODE_FollowerEditable || arGroup.edit_mode == ARAP_DataUsage.CONSTANT_EDMODE_FollowerReadOnly;
            ((MenuItem)UI_MainWindow_LeftArea_UserGroupList.ContextMenu.Items[0]).IsEnabled = !booFollower;
            ((MenuItem)UI_MainWindow_LeftArea_UserGroupList.ContextMenu.Items[1]).IsEnabled = !booFollower;
            ((MenuItem)UI_MainWindow_LeftArea_UserGroupList.ContextMenu.Items[2]).IsEnabled = booFollower;
        }

        /// <summary>
        /// Opens the share window of the group shown; a group not shared yet is submitted first
        /// and the flow puts the new share code into the window.
        /// </summary>
        private void EV_MainWindow_LeftArea_UserGroupList_ContextMenu_ShareMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // The menu opens only with a selected group, so index 0 exists here.
            string strGroupId = ARAP_GroupList.strListSelectedUserGroupId[0];
            ARAP_DataUsage.ARAP_DataUsage_UserGroupItem arGroup = ARAP_DataUsage.arDataUsage.usergroup_list.Find(x => x.group_id == strGroupId);
            App.wdPgShareWindow = new OBVERO_PgShareWindow() { strGroupId = strGroupId, Owner = this };
            // The submit is queued before the modal window opens. The flow reaches the window
            // through App.wdPgShareWindow.
            if (arGroup != null && string.IsNullOrEmpty(arGroup.share_code))
            {
                RaiseFlow(ARAP_FlowSequentialDispatcher.FlowName.PortableGroupSubmit, strGroupId, false, null);
            }
            App.wdPgShareWindow.ShowDialog();
            // Cleared after the dialog closes, so flows no longer write into it.
            App.wdPgShareWindow = null;
        }

        private void UI_RemoveSelectedUserGroup(bool booUnfollow)
        {
            RaiseFlow(booUnfollow ? ARAP_FlowSequentialDispatcher.FlowName.PortableGroupUnfollow : ARAP_FlowSequentialDispatcher.FlowName.PortableGroupClose,
                      ARAP_GroupList.strListSelectedUserGroupId[0]);
        }

        /// <summary>
        /// Fonts dragged from the font list (ids separated by tabs) are added to the group under
        /// the mouse; a portable group is submitted again, as the removal from a group does.
        /// </summary>
        private void EV_MainWindow_LeftArea_UserGroupList_Drop(object sender, DragEventArgs e)
        {
            ARAP_GroupList.DisplayGroupItem dGroup = UI_GroupItemOf(e.OriginalSource);
            // Ids arrive as one string separated by tabs. Empty data is ignored.
            string strData = e.Data.GetData(typeof(string)) as string;
            if (dGroup == null || string.IsNullOrEmpty(strData)) return;
            ARAP_DataUsage.ARAP_DataUsage_UserGroupItem arGroup = ARAP_DataUsage.arDataUsage.usergroup_list.Find(x => x.group_id == dGroup.strGroupId);
            // Read-only follower groups and groups that need a refresh take no drops. Editable
            // follower groups do.
            if (arGroup == null || arGroup.edit_mode == ARAP_DataUsage.CONSTANT_EDMODE_FollowerReadOnly || arGroup.edit_mode == ARAP_DataUsage.CONSTANT_EDMODE_NeedRefresh) return;
            // A failed change leaves everything unsaved and undisplayed.
            if (ARAP_DataUsage.DU_ModifyUserGroup(dGroup.strGroupId, strData.Split('\t').ToList(), true) != ARAP_DataUsage.ERRORCODE_OK) return;
            // Saved before the redraw, so the list shows the stored group.
            ARAP_DataUsage.DU_Save();
            ARAP_FontList.FL_SendToDisplay();
            // Groups with no edit mode or NotPortable stay local. Only shared ones are submitted.
            if (!string.IsNullOrEmpty(arGroup.edit_mode) && arGroup.edit_mode != ARAP_DataUsage.CONSTANT_EDMODE_NotPortable)
            {
                RaiseFlow(ARAP_FlowSequentialDispatcher.FlowName.PortableGroupSubmit, dGroup.strGroupId, false, null);
            }
        }

        private void EV_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The sample text is redrawn after the box takes the chosen item's text.
            Dispatcher.BeginInvoke(new Action(() => ARAP_FontList.FL_SendToDisplay()));
        }

        private void EV_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBox_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            // Enter applies sample text typed into the box.
            if (e.Key == Key.Enter) ARAP_FontList.FL_SendToDisplay();
        }
        #endregion

        #region Navigation block
        private void EV_MainWindow_BodyArea_NaviBlock_StatusFilterBlock_StatusFilterToggleButton_Click(object sender, RoutedEventArgs e)
        {
            // The three buttons work as one radio group. The clicked one stays checked even when
            // it was already checked.
            UI_MainWindow_BodyArea_NaviBlock_StatusFilterBlock_AllFontToggleButton.IsChecked = sender == UI_MainWindow_BodyArea_NaviBlock_StatusFilterBlock_AllFontToggleButton;
            UI_MainWindow_BodyArea_NaviBlock_StatusFilterBlock_LoadedFontToggleButton.IsChecked = sender == UI_MainWindow_BodyArea_NaviBlock_StatusFilterBlock_LoadedFontToggleButton;
            UI_MainWindow_BodyArea_NaviBlock_StatusFilterBlock_NotLoadedFontToggleButton.IsChecked = sender == UI_MainWindow_BodyArea_NaviBlock_StatusFilterBlock_NotLoadedFontToggleButton;
            ARAP_FontList.emStatusFilter =
                sender == UI_MainWindow_BodyArea_NaviBlock_StatusFilterBlock_LoadedFontToggleButton ? ARAP_FontList.StatusFilter.Loaded :
                sender == UI_MainWindow_BodyArea_NaviBlock_StatusFilterBlock_NotLoadedFontToggleButton ? ARAP_FontList.StatusFilter.Unloaded :
                ARAP_FontList.StatusFilter.All;
            // Closing the navigation pages brings the font list back into view.
            UI_CloseAllNaviPages();
            ARAP_FontList.FL_SendToDisplay();
        }

        private void EV_MainWindow_BodyArea_NaviBlock_StatusFilterBlock_SortMethodComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int intIndex = ((ComboBox)sender).SelectedIndex;
            // -1 while the box has no selection.
            if (intIndex < 0) return;
            // Items in the order of the enum: by update, by recommendation, by name.
            ARAP_FontList.emSortMethod = (ARAP_FontList.SortMethod)intIndex;
            // While logged out, or before the window loads, the method is kept and drawn later.
            if (booWindowReady && ARAP_Parameter.booLoggedIn) ARAP_FontList.FL_SendToDisplay();
        }

        private void UI_SelectNaviPage(ToggleButton tbPage)
        {
            foreach (ToggleButton tb in new[] { UI_MainWindow_BodyArea_NaviBlock_PageControlBlock_SettingPageToggleButton,
                                                UI_MainWindow_BodyArea_NaviBlock_PageControlBlock_NewsPageToggleButton,
                                                UI_MainWindow_BodyArea_NaviBlock_PageControlBlock_OrderPageToggleButton,
                                                UI_MainWindow_BodyArea_NaviBlock_PageControlBlock_MemberPageToggleButton })
            {
                // Only the others are unchecked. Their bound pages collapse, and the sender's page
                // stays.
                if (tb != tbPage) tb.IsChecked = false;
            }
        }

        private void EV_MainWindow_BodyArea_NaviBlock_PageControlBlock_TutorialPageToggleButton_Checked(object sender, RoutedEventArgs e)
        {
            // The popup's Tag holds the step index as an int. Each opening starts from the first
            // step.
            UI_MainWindow_TutorialPage_Popup.Tag = intTutorialStepIndex_Min;
            UI_MainWindow_TutorialPage_Popup.IsOpen = true;
        }

        private void EV_MainWindow_BodyArea_NaviBlock_PageControlBlock_SettingPageToggleButton_Checked(object sender, RoutedEventArgs e)
        {
            UI_SelectNaviPage((ToggleButton)sender);
        }

        private void EV_MainWindow_BodyArea_NaviBlock_PageControlBlock_NewsPageToggleButton_Checked(object sender, RoutedEventArgs e)
        {
            UI_SelectNaviPage((ToggleButton)sender);
            // Opening the page reads the news: the "new data" mark goes.
            ((ToggleButton)sender).Tag = null;
            // Saved only when the hint changes, not on every opening.
            if (ARAP_UserConfig.intNewsListHint == ARAP_UserConfig.USERCONFIG_VALUE_NewsListHint_Yes)
            {
                ARAP_UserConfig.intNewsListHint = ARAP_UserConfig.USERCONFIG_VALUE_NewsListHint_No;
                ARAP_UserConfig.UC_Save(ARAP_UserInfo.strMemberEm);
            }
        }

        private void EV_MainWindow_BodyArea_NaviBlock_PageControlBlock_OrderPageToggleButton_Checked(object sender, RoutedEventArgs e)
        {
            UI_SelectNaviPage((ToggleButton)sender);
            ((ToggleButton)sender).Tag = null;
            // Saved only when the hint changes.
            if (ARAP_UserConfig.intOrderListHint == ARAP_UserConfig.USERCONFIG_VALUE_OrderListHint_Yes)
            {
                ARAP_UserConfig.intOrderListHint = ARAP_UserConfig.USERCONFIG_VALUE_OrderListHint_No;
                ARAP_UserConfig.UC_Save(ARAP_UserInfo.strMemberEm);
            }
        }

        private void EV_MainWindow_BodyArea_NaviBlock_PageControlBlock_MemberPageToggleButton_Checked(object sender, RoutedEventArgs e)
        {
            UI_SelectNaviPage((ToggleButton)sender);
            // The contact text is drawn on each opening.
            UI_MainWindow_BodyArea_MemberPage_InfoList_ContactItem_ValueTextBlock_Draw();
        }
        #endregion

        #region Setting page
        private void EV_MainWindow_BodyArea_SettingPage_SettingList_LanguageSettingItem_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Index order of the box: zh-TW, zh-CN, en (see UI_ShowMainLayout).
            string[] strArrLanguage = { ARAP_Parameter.LANGUAGE_ZHTW, ARAP_Parameter.LANGUAGE_ZHCN, ARAP_Parameter.LANGUAGE_EN };
            int intIndex = ((ComboBox)sender).SelectedIndex;
            // An index out of range, or the language already in use, changes nothing and saves
            // nothing.
            if (intIndex < 0 || intIndex >= strArrLanguage.Length || strArrLanguage[intIndex] == ARAP_UserConfig.strLanguageCode) return;
            ARAP_UserConfig.strLanguageCode = strArrLanguage[intIndex];
            ARAP_UserConfig.UC_Save(ARAP_UserInfo.strMemberEm);
            // Resource texts update by themselves. The lists below build their texts from the
            // language, so they are drawn again.
            ARAP_UserConfig.UC_ChangeLanguage(ARAP_UserConfig.strLanguageCode);
            ARAP_FontFilter.FR_SendToDisplay();
            ARAP_FontList.FL_SendToDisplay();
            ARAP_NewsList.NL_SendToDisplay();
            ARAP_OrderList.OL_SendToDisplay();
            UI_MainWindow_BodyArea_MemberPage_InfoList_ContactItem_ValueTextBlock_Draw();
        }

        /// <summary>
        /// PreviewMouseUp fires for any button, the right one included.
        /// </summary>
        private void EV_MainWindow_BodyArea_SettingPage_SettingList_ImportSettingItem_RunButton_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            RaiseFlow(ARAP_FlowSequentialDispatcher.FlowName.Import);
        }

        private void EV_MainWindow_BodyArea_SettingPage_SettingList_ThemeSettingItem_SwitchToggleButton_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // IsChecked still holds the state before the click.
            bool booNightNew = ((ToggleButton)sender).IsChecked != true;
            ARAP_DataUsage.arDataUsage.night_mode = booNightNew ? ARAP_DataUsage.CONSTANT_NightMode_On : ARAP_DataUsage.CONSTANT_NightMode_Off;
            ARAP_DataUsage.DU_Save();
            UI_FontPage_SetDayNightStyle();
            ARAP_FontFilter.FR_SetDayNightStyle();
            // The server copy of the setting follows the local save.
            RaiseFlow(ARAP_FlowSequentialDispatcher.FlowName.MemberSyncSave, FENVINO_WebClient.FENVINO_MemberSync_Save.API_REQUEST_VALUE_ApiMode_Setting);
        }

        private void EV_MainWindow_BodyArea_SettingPage_SettingList_StartUpSettingItem_SwitchToggleButton_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            bool booStartUpNew = ((ToggleButton)sender).IsChecked != true;
            // Switching only goes ahead when setting the shortcut returns OK.
            if (ARAP_ShortCut.SC_SetAutoStartUp(booStartUpNew) != ARAP_ShortCut.ERRORMSG_OK)
            {
                // The switch keeps showing whether the shortcut is really there.
                e.Handled = true;
            }
        }

        private void EV_MainWindow_BodyArea_SettingPage_SettingList_NetworkSettingItem_RunButton_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Logged in, the server can't be changed; only the proxy settings.
            new OBVERO_NetworkWindow(false) { Owner = this }.ShowDialog();
        }

        private void EV_MainWindow_BodyArea_SettingPage_SettingList_CacheSettingItem_RunButton_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            ARAP_UserConfig.UC_ClearCache(ARAP_Timer.intPreserveDay_Manual);
        }

        private void EV_MainWindow_BodyArea_SettingPage_SettingList_NotifySettingItem_SwitchToggleButton_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Switching on takes the days typed in the box (default when empty or not above 0).
            bool booNotifyNew = ((ToggleButton)sender).IsChecked != true;
            int intDay;
            // Example: "abc" or "0" takes the default, and "7" takes 7.
            if (!int.TryParse(UI_MainWindow_BodyArea_SettingPage_SettingList_NotifySettingItem_DetailValueTextBox.Text, out intDay) || intDay <= 0)
            {
                intDay = ARAP_Math.MA_NotifyDayStringToInt(ARAP_DataUsage.CONSTANT_NotifyDay_Default.ToString());
            }
            // Switched off, the stored value is "0", while the box keeps the days for the next
            // switch on.
            ARAP_DataUsage.arDataUsage.notify_day = (booNotifyNew ? intDay : 0).ToString();
            UI_MainWindow_BodyArea_SettingPage_SettingList_NotifySettingItem_DetailValueTextBox.Text = intDay.ToString();
            ARAP_DataUsage.DU_Save();
            RaiseFlow(ARAP_FlowSequentialDispatcher.FlowName.MemberSyncSave, FENVINO_WebClient.FENVINO_MemberSync_Save.API_REQUEST_VALUE_ApiMode_Setting);
        }
        private void EV_MainWindow_BodyArea_SettingPage_SettingList_AnalysisSettingItem_Click(object sender, RoutedEventArgs e)
        {
            // The analysis consent is asked again as at the start, and kept the same way.
            MessageBoxResult mbrAnswer = MessageBox.Show(this, FindResource("UI_Message_FlowStart_Confirm_UserAgreement") as string,
                ARAP_Parameter.MSGBOX_Title, MessageBoxButton.YesNo, MessageBoxImage.Question);
            ARAP_UserConfig.UC_AskAndSetAllowAnalysis(mbrAnswer == MessageBoxResult.Yes);
        }
        #endregion

        #region News page
        private void EV_MainWindow_BodyArea_NewsPage_PageTitleBlock_ViewModeButton_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // The button's own MouseUp, added first, has flipped CheckedStatus: 1 lists the news as pictures, 0 as text.
            UI_MainWindow_BodyArea_NewsPage_NewsList.SetResourceReference(ItemsControl.ItemTemplateProperty,
                ((OBVERO_TwoPicToggleButton)sender).CheckedStatus == 1 ? "OBVERO_NewsPagePicMode_NewsItem" : "UI_NewsPage_NewsListT_NewsItem_DataTemplate");
        }
        #endregion

        #region Order page
        private void EV_MainWindow_BodyArea_OrderPage_PageTitleBlock_RefreshButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseFlow(ARAP_FlowSequentialDispatcher.FlowName.OrderList);
        }

        private void EV_MainWindow_BodyArea_OrderPage_PageTitleBlock_RefreshButton_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Right click refreshes the order list and the news list together.
            RaiseFlow(ARAP_FlowSequentialDispatcher.FlowName.OrderAndNewsList);
        }

        private void EV_MainWindow_BodyArea_OrderPage_PageTitleBlock_WebsiteButton_Click(object sender, RoutedEventArgs e)
        {
            UI_OpenLink(ARAP_ServerInfo.strOrderManagementLink);
        }

        private void EV_MainWindow_BodyArea_OrderPage_PageTitleBlock_AutoActivateButton_Checked(object sender, RoutedEventArgs e)
        {
            ARAP_UserConfig.UC_SetAutoActivateItems(true);
        }

        private void EV_MainWindow_BodyArea_OrderPage_PageTitleBlock_AutoActivateButton_Unchecked(object sender, RoutedEventArgs e)
        {
            ARAP_UserConfig.UC_SetAutoActivateItems(false);
        }
        #endregion

        #region Member page
        private void EV_MainWindow_BodyArea_MemberPage_InfoList_LogOutButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseFlow(ARAP_FlowSequentialDispatcher.FlowName.LogOut, string.Empty);
        }

        private void EV_MainWindow_BodyArea_MemberPage_InfoList_ManualItem_ValueTextBlock_MouseUp(object sender, MouseButtonEventArgs e)
        {
            UI_OpenLink(ARAP_ServerInfo.strUserManualLink);
        }

        private void EV_MainWindow_BodyArea_MemberPage_InfoList_VersionItem_CheckLinkTextBlock_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // A check by hand reports its result, also "already the newest".
            RaiseFlow(ARAP_FlowSequentialDispatcher.FlowName.CheckUpdate, ARAP_FlowCheckUpdate.NextDisplayPage.CurrentPage, false);
        }

        private void EV_MainWindow_BodyArea_MemberPage_InfoList_VersionItem_HistoryLinkTextBlock_MouseUp(object sender, MouseButtonEventArgs e)
        {
            UI_OpenLink(ARAP_ServerInfo.strVersionHistoryLink);
        }

        private void EV_MainWindow_BodyArea_MemberPage_InfoList_FeedbackItem_RunButton_Click(object sender, RoutedEventArgs e)
        {
            // One feedback window at a time. Closed clears the slot.
            if (App.wdFeedbackWindow != null) { App.wdFeedbackWindow.Activate(); return; }
            // The message typed on the member page goes into the feedback window.
            App.wdFeedbackWindow = new OBVERO_FeedbackWindow(UI_MainWindow_BodyArea_MemberPage_InfoList_FeedbackItem_MessageTextBox.Text) { Owner = this };
            App.wdFeedbackWindow.Closed += (s, a) => App.wdFeedbackWindow = null;
            App.wdFeedbackWindow.ShowDialog();
        }

        private static void UI_OpenLink(string strLink)
        {
            // An empty link is ignored.
            if (string.IsNullOrEmpty(strLink)) return;
            Process.Start(new ProcessStartInfo(strLink));
        }
        #endregion

        #region Log-in layout
        private void EV_MainWindow_LogInLayout_TopArea_FunctionBlock_NetworkButton_Click(object sender, RoutedEventArgs e)
        {
            // Before log-in the server can be chosen too.
            new OBVERO_NetworkWindow(true) { Owner = this }.ShowDialog();
        }

        private void EV_MainWindow_LogInTopArea_FunctionBlock_TutorialButton_Click(object sender, RoutedEventArgs e)
        {
            UI_MainWindow_TutorialPage_Popup.Tag = intTutorialStepIndex_Min;
            UI_MainWindow_TutorialPage_Popup.IsOpen = true;
        }

        private void EV_MainWindow_LogInBodyArea_Email_ValueTextBox_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            // Enter moves on to the password.
            if (e.Key == Key.Enter) UI_LogInLayout_BodyArea_Password_ValueTextBox.Focus();
        }

        private void EV_MainWindow_LogInBodyArea_Password_ValueTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                // Handled, so the PasswordBox does not act on the same Enter.
                e.Handled = true;
                // The same path as a click on the OK button.
                EV_MainWindow_LogInBodyArea_OkButton_Click(UI_LogInLayout_BodyArea_OkButton, new RoutedEventArgs());
            }
        }

        private void EV_MainWindow_LogInBodyArea_ForgetPasswordLink_MouseDown(object sender, MouseButtonEventArgs e)
        {
            UI_OpenLink(ARAP_ServerInfo.strResetPasswordLink);
        }

        private void EV_MainWindow_LogInBodyArea_RegisterLink_MouseDown(object sender, MouseButtonEventArgs e)
        {
            UI_OpenLink(ARAP_ServerInfo.strRegisterMemberLink);
        }

        /// <summary>
        /// Queues the log-in with the e-mail, the password (ciphered with the client key, base64,
        /// escaped for the form body) and the device nickname.
        /// </summary>
        private void EV_MainWindow_LogInBodyArea_OkButton_Click(object sender, RoutedEventArgs e)
        {
            // The e-mail is trimmed and the password is not. If either is empty, nothing is
            // queued.
            string strEm = UI_LogInLayout_BodyArea_Email_ValueTextBox.Text.Trim();
            string strPw = UI_LogInLayout_BodyArea_Password_ValueTextBox.Password;
            if (string.IsNullOrEmpty(strEm) || string.IsNullOrEmpty(strPw)) return;
            // UTF-8 bytes, then ciphered, then base64, then escaped. Escaping turns the base64
            // '+', '/' and '=' into %2B, %2F and %3D, so they survive form decoding: "ab+/="
            // becomes "ab%2B%2F%3D".
            string strPwEnaB64 = Uri.EscapeDataString(Convert.ToBase64String(
                ARAP_Encryptor.EN_EncryptBytes(Encoding.UTF8.GetBytes(strPw), ARAP_Parameter.strTeltefenKey, ARAP_Parameter.strTeltefenKey2)));
            // Stays disabled until UI_ResetLogInLayout enables it again.
            UI_LogInLayout_BodyArea_OkButton.IsEnabled = false;
            RaiseFlow(ARAP_FlowSequentialDispatcher.FlowName.LogIn, strEm, strPwEnaB64, UI_LogInLayout_BodyArea_DeviceNickName_ValueTextBox.Text.Trim());
        }
        #endregion

        #region Tutorial popup and top mask
        private void UI_ShowTutorialStep()
        {
            // A Tag that is not an int counts as the first step. A missing step image shows
            // nothing instead of throwing.
            int intStep = (UI_MainWindow_TutorialPage_Popup.Tag is int) ? (int)UI_MainWindow_TutorialPage_Popup.Tag : intTutorialStepIndex_Min;
            UI_MainWindow_TutorialPage_StepImage.Source = TryFindResource("UI_MainWindow_TutorialPage_StepImage_Img" + intStep) as ImageSource;
            UI_ShowOrHidePrevNextButtons();
        }

        private void EV_MainWindow_TutorialPage_Popup_Opened(object sender, EventArgs e)
        {
            // The mask catches clicks outside the popup.
            UI_MainWindow_TopMaskRectangle.Visibility = Visibility.Visible;
            UI_ShowTutorialStep();
        }

        private void EV_MainWindow_TutorialPage_Popup_Closed(object sender, EventArgs e)
        {
            UI_MainWindow_TopMaskRectangle.Visibility = Visibility.Collapsed;
            // Unchecked, so the next click raises Checked and opens the tutorial again.
            UI_MainWindow_BodyArea_NaviBlock_PageControlBlock_TutorialPageToggleButton.IsChecked = false;
            // Seen once, the tutorial no longer opens by itself.
            if (ARAP_UserConfig.booShowTutorial && ARAP_Parameter.booLoggedIn)
            {
                ARAP_UserConfig.booShowTutorial = false;
                ARAP_UserConfig.UC_Save(ARAP_UserInfo.strMemberEm);
            }
        }

        private void EV_MainWindow_TutorialPage_Border_MouseEnter(object sender, MouseEventArgs e) { UI_ShowOrHidePrevNextButtons(); }
        private void EV_MainWindow_TutorialPage_Border_MouseLeave(object sender, MouseEventArgs e) { UI_HidePrevNextButtons(); }

        private void EV_MainWindow_TutorialPage_PrevButton_Click(object sender, RoutedEventArgs e)
        {
            int intStep = (UI_MainWindow_TutorialPage_Popup.Tag is int) ? (int)UI_MainWindow_TutorialPage_Popup.Tag : intTutorialStepIndex_Min;
            // Kept at or above the first step. Example: Min 1, step 1, Prev stays 1.
            UI_MainWindow_TutorialPage_Popup.Tag = Math.Max(intTutorialStepIndex_Min, intStep - 1);
            UI_ShowTutorialStep();
        }

        private void EV_MainWindow_TutorialPage_NextButton_Click(object sender, RoutedEventArgs e)
        {
            int intStep = (UI_MainWindow_TutorialPage_Popup.Tag is int) ? (int)UI_MainWindow_TutorialPage_Popup.Tag : intTutorialStepIndex_Min;
            // Kept at or below the last step. Example: Max 5, step 5, Next stays 5. While Max is
            // 1, Next stays on step 1.
            UI_MainWindow_TutorialPage_Popup.Tag = Math.Min(intTutorialStepIndex_Max, intStep + 1);
            UI_ShowTutorialStep();
        }

        private void EV_MainWindow_TopMaskRectangle_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // A click outside the tutorial ends it.
            UI_MainWindow_TutorialPage_Popup.IsOpen = false;
        }
        #endregion

        #region Websocket callbacks (called from the socket's thread)
        public void UI_DispatcherOnline()
        {
            // Posted to the UI thread without blocking the socket's thread.
            Dispatcher.BeginInvoke(new Action(() => UI_MainWindow_TopArea_FunctionBlock_WebSocketStatusImage.Opacity = 1));
        }

        public void UI_DispatcherOffline()
        {
            Dispatcher.BeginInvoke(new Action(() => UI_MainWindow_TopArea_FunctionBlock_WebSocketStatusImage.Opacity = 0.3));
        }

        public void UI_DispatcherLogOut(string strMsg)
        {
            // A null message is passed on as empty, the same as the log-out button.
            Dispatcher.BeginInvoke(new Action(() => RaiseFlow(ARAP_FlowSequentialDispatcher.FlowName.LogOut, strMsg ?? string.Empty)));
        }

        public void UI_DispatcherPokeCheckUpdate()
        {
            // The same arguments as the timer-driven check.
            Dispatcher.BeginInvoke(new Action(() => RaiseFlow(ARAP_FlowSequentialDispatcher.FlowName.CheckUpdate, ARAP_FlowCheckUpdate.NextDisplayPage.CurrentPage, true)));
        }

        public void UI_DispatcherPokeMemberSync()
        {
            Dispatcher.BeginInvoke(new Action(() => RaiseFlow(ARAP_FlowSequentialDispatcher.FlowName.MemberSyncDiff)));
        }

        public void UI_DispatcherPokePortableGroup()
        {
            Dispatcher.BeginInvoke(new Action(() => RaiseFlow(ARAP_FlowSequentialDispatcher.FlowName.PortableGroupDiff, string.Empty)));
        }

        public void UI_DispatcherPokeFontData()
        {
            // The websocket pokes the data pack flow with false.
            Dispatcher.BeginInvoke(new Action(() => RaiseFlow(ARAP_FlowSequentialDispatcher.FlowName.DataPack, false)));
        }

        public void UI_DispatcherMessage(string strMsg)
        {
            // The box is owned by this window, so it stays in front of it.
            Dispatcher.BeginInvoke(new Action(() =>
                MessageBox.Show(this, strMsg, ARAP_Parameter.MSGBOX_Title, MessageBoxButton.OK, MessageBoxImage.Information)));
        }

        public void UI_DispatcherCommand(string strCommand)
        {
            // No command is defined for this client version: it is only logged.
            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, "WS: Command not handled: " + strCommand + "\r\n");
        }
        #endregion
    }
}
