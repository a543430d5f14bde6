/*
 * Switches the main window between a day look and a night look. The single method reads the stored
 * night_mode setting and records the resulting mode in ARAP_Parameter.dmTheme. It then appends
 * that mode's image and color resource dictionaries to the application resources. Next it points
 * each named part of the window at the matching style, control template or data template by
 * resource key. The two branches touch the same elements in the same order and differ only in the
 * key suffix: DayMode/NightMode, or Day/Night for a few keys. Last, it picks a background for the
 * search text box from the setting and the box's current text.
 */
using System;
using System.Collections.Generic;
using System.Management;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.RegularExpressions;
using System.Web.Script.Serialization;
using System.Web.Security;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Windows.Media;
using System.Windows.Interop;
using System.Timers;

using System.IO.Compression;
using System.Windows.Documents;

namespace FontManagerClient
{
    /// <summary>
    /// MainWindow Functions
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Must run on the UI thread, because every target is a WPF element and WPF throws
        /// InvalidOperationException when a DependencyObject property is set from another thread.
        /// It assumes the XAML-generated element fields are already populated and that
        /// Application.Current is set. Each call re-reads night_mode, so code that wants a
        /// different mode changes that setting first and then calls this method again.
        /// </summary>
        public void UI_FontPage_SetDayNightStyle()
        {
            // Preset Styles & Layout
            ARAP_Parameter.dmTheme = (ARAP_DataUsage.arDataUsage.night_mode.Equals(ARAP_DataUsage.CONSTANT_NightMode_On)) ? ARAP_Parameter.DisplayMode.Night : ARAP_Parameter.DisplayMode.Day;

            // The mode was derived just above. Only a night_mode equal to CONSTANT_NightMode_On
            // gives Night, and every other value gives Day, including one that matches neither
            // constant. For example, a value equal to CONSTANT_NightMode_Off lands in this Day
            // branch. dmTheme lives on ARAP_Parameter rather than in a local, so code elsewhere
            // that reads it sees the mode chosen by the latest call.
            if (ARAP_Parameter.dmTheme == ARAP_Parameter.DisplayMode.Day)
            {
                // Load Day Mode Styles
                Application.Current.Resources.MergedDictionaries.Add(new ResourceDictionary { Source = new Uri("/FontManagerClient;component/OBVERO_Resource/OBVERO_ResourceImg_Day.xaml", UriKind.RelativeOrAbsolute) });
                // The image dictionary added on the line above and this color dictionary are
                // appended to Application.Current.Resources.MergedDictionaries, not swapped in.
                // Nothing in this method removes dictionaries added by an earlier call. WPF
                // searches merged dictionaries from the last added to the first, so when a key
                // exists in both the day and the night files, the set merged most recently wins.
                // Setting Source loads the file at once, so a wrong component path throws here,
                // before any element is touched.
                Application.Current.Resources.MergedDictionaries.Add(new ResourceDictionary { Source = new Uri("/FontManagerClient;component/OBVERO_Resource/OBVERO_ResourceColor_Day.xaml", UriKind.RelativeOrAbsolute) });
                // Left Area
                UI_MainWindow_LeftArea.Style = FindResource("UI_MainWindow_LeftArea_Style_DayMode") as Style;
                // FindResource searches upward from this window through element and window
                // resources, then the application resources, including the dictionaries just
                // merged. It throws ResourceReferenceKeyNotFoundException when the key is found
                // nowhere. The 'as Style' cast gives null, without an exception, when the key
                // exists but holds another type; assigning that null leaves the element without an
                // explicit style.
                UI_MainWindow_TopArea.Style = FindResource("UI_MainWindow_TopArea_Style_DayMode") as Style;
                // Restyling the left, top and body containers does not change named children that
                // carry their own locally set Style. For that reason each child below gets its own
                // assignment.
                UI_MainWindow_BodyArea.Style = FindResource("UI_MainWindow_BodyArea_Style_DayMode") as Style;

                // The search box's Style is set here, but its Background is assigned again at the
                // end of the method as a local value. Local values outrank style setters in WPF,
                // so any background this style defines is hidden once that final assignment runs,
                // even when it assigns null.
                UI_MainWindow_TopArea_SearchTextBox.Style = FindResource("UI_MainWindow_TopArea_SearchTextBox_Style_DayMode") as Style;
                // The number label and the unit label have separate keys, so each theme file must
                // define both. If either is missing, FindResource throws at this point.
                UI_MainWindow_TopArea_FontSampleSizeBlock_NumLabel.Style = FindResource("UI_MainWindow_TopArea_FontSampleSizeBlock_NumLabel_Style_DayMode") as Style;
                UI_MainWindow_TopArea_FontSampleSizeBlock_UnitLabel.Style = FindResource("UI_MainWindow_TopArea_FontSampleSizeBlock_UnitLabel_Style_DayMode") as Style;

                // LeftArea -> Func Group
                UI_MainWindow_LeftArea_FuncGroupList_Border.Style = FindResource("UI_MainWindow_LeftArea_FuncGroupList_Border_Style_DayMode") as Style;
                // Context menu items receive a ControlTemplate through Template instead of a
                // Style. A locally set Template outranks any Template setter a style could supply,
                // so these items use the theme template even if a style also targets them. The
                // Load All and Unload All items of both the My Font and Favorite groups share the
                // key UI_ContextMenuItem_Template_Day. One ControlTemplate instance can be shared
                // because WPF builds a separate visual tree from it for each control.
                UI_MainWindow_LeftArea_FuncGroupList_MyFontGroupToggleButton_ContextMenu_LoadAllMenuItem.Template = FindResource("UI_ContextMenuItem_Template_Day") as ControlTemplate;
                UI_MainWindow_LeftArea_FuncGroupList_MyFontGroupToggleButton_ContextMenu_UnloadAllMenuItem.Template = FindResource("UI_ContextMenuItem_Template_Day") as ControlTemplate;
                UI_MainWindow_LeftArea_FuncGroupList_MyFontGroupToggleButton.Style = FindResource("UI_MainWindow_LeftArea_FuncGroupList_MyFontGroupToggleButton_Style_DayMode") as Style;
                UI_MainWindow_LeftArea_FuncGroupList_FavoriteGroupToggleButton_ContextMenu_LoadAllMenuItem.Template = FindResource("UI_ContextMenuItem_Template_Day") as ControlTemplate;
                UI_MainWindow_LeftArea_FuncGroupList_FavoriteGroupToggleButton_ContextMenu_UnloadAllMenuItem.Template = FindResource("UI_ContextMenuItem_Template_Day") as ControlTemplate;
                UI_MainWindow_LeftArea_FuncGroupList_FavoriteGroupToggleButton.Style = FindResource("UI_MainWindow_LeftArea_FuncGroupList_FavoriteGroupToggleButton_Style_DayMode") as Style;
                // The Trial group button has no context menu items restyled here, unlike the My
                // Font and Favorite buttons above. Only its Style changes with the mode.
                UI_MainWindow_LeftArea_FuncGroupList_TrialGroupToggleButton.Style = FindResource("UI_MainWindow_LeftArea_FuncGroupList_TrialGroupToggleButton_Style_DayMode") as Style;
                // LeftArea -> User Group
                UI_MainWindow_LeftArea_UserGroupTitleToggleButton.Style = FindResource("UI_MainWindow_LeftArea_UserGroupTitleToggleButton_Style_DayMode") as Style;
                // -- UserGroupTitleToggleBtn -> User Group Add Btn
                UI_MainWindow_LeftArea_UserGroupAddGroupButton_ContextMenu.Template = FindResource("UI_ContextMenu_Template_Day") as ControlTemplate;
                // The menu frame on the line above and its two entries take different keys:
                // UI_ContextMenu_Template_Day for the frame and UI_ContextMenuItem_Template_Day
                // for the Add Group and Import Group entries. A theme file therefore has to define
                // both.
                UI_MainWindow_LeftArea_UserGroupAddGroupButton_ContextMenu_AddGroupMenuItem.Template = FindResource("UI_ContextMenuItem_Template_Day") as ControlTemplate;
                UI_MainWindow_LeftArea_UserGroupAddGroupButton_ContextMenu_ImportGroupMenuItem.Template = FindResource("UI_ContextMenuItem_Template_Day") as ControlTemplate;
                // The user group list below changes its ItemTemplate rather than its Style.
                // Assigning a new DataTemplate makes the list regenerate the visuals of its
                // existing items, so groups already shown are redrawn in the new mode without
                // their data being reloaded.
                UI_MainWindow_LeftArea_UserGroupAddGroupButton.Style = FindResource("UI_MainWindow_LeftArea_UserGroupAddGroupButton_Style_DayMode") as Style;
                // -- UserGroupTitleToggleBtn -> User Group List
                UI_MainWindow_LeftArea_UserGroupList.ItemTemplate = FindResource("UI_MainWindow_LeftArea_UserGroupList_DataTemplate_Day") as DataTemplate;
                // LeftArea -> Font Sample Text Block
                UI_MainWindow_LeftArea_FontSampleTextBlock_Border.Style = FindResource("UI_MainWindow_LeftArea_FontSampleTextBlock_Border_Style_DayMode") as Style;
                // -- Font Sample Text Block -> Sample Text Combo Box
                UI_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBox.Template = FindResource("UI_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBox_Template_Day") as ControlTemplate;
                // The Template assigned to this combo box on the line above is a local value. It
                // therefore takes precedence over any Template setter inside the style assigned
                // here, while the style can still supply the box's other properties.
                UI_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBox.Style = FindResource("UI_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBox_Style_DayMode") as Style;
                // ItemContainerStyle is applied to each ComboBoxItem the box generates, including
                // items created later. Each drop-down entry thus matches the mode without being
                // styled one at a time.
                UI_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBox.ItemContainerStyle = FindResource("UI_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBoxItem_Style_DayMode") as Style;

                // Body Area
                // -- Body Area -> Navi Block
                // ---- Navi Block -> Status Filter Block -- comp
                UI_MainWindow_BodyArea_NaviBlock_StatusFilterBlock_SeparateLine.Style = FindResource("UI_MainWindow_BodyArea_NaviBlock_StatusFilterBlock_SeparateLine_Style_DayMode") as Style;
                // The three status filters (all, loaded, not loaded) each have their own style
                // key, so their look in each mode is defined separately. Assigning Style does not
                // touch a locally set IsChecked, so the selected filter stays selected across the
                // switch.
                UI_MainWindow_BodyArea_NaviBlock_StatusFilterBlock_AllFontToggleButton.Style = FindResource("UI_MainWindow_BodyArea_NaviBlock_StatusFilterBlock_AllFontToggleButton_Style_DayMode") as Style;
                UI_MainWindow_BodyArea_NaviBlock_StatusFilterBlock_LoadedFontToggleButton.Style = FindResource("UI_MainWindow_BodyArea_NaviBlock_StatusFilterBlock_LoadedFontToggleButton_Style_DayMode") as Style;
                UI_MainWindow_BodyArea_NaviBlock_StatusFilterBlock_NotLoadedFontToggleButton.Style = FindResource("UI_MainWindow_BodyArea_NaviBlock_StatusFilterBlock_NotLoadedFontToggleButton_Style_DayMode") as Style;
                // Like the sample text box on the left, the sort combo box needs two keys: its
                // Style for the closed box and its ItemContainerStyle for the drop-down entries.
                // Unlike that box, it gets no Template here, so its template comes from the style
                // or the control's default.
                UI_MainWindow_BodyArea_NaviBlock_StatusFilterBlock_SortMethodComboBox.Style = FindResource("UI_MainWindow_BodyArea_NaviBlock_StatusFilterBlock_SortMethodComboBox_Style_DayMode") as Style;
                UI_MainWindow_BodyArea_NaviBlock_StatusFilterBlock_SortMethodComboBox.ItemContainerStyle = FindResource("UI_MainWindow_BodyArea_NaviBlock_StatusFilterBlock_SortMethodComboBoxItem_Style_DayMode") as Style;
                // -- Body Area -> Font Page
                UI_MainWindow_BodyArea_FontPage.Style = FindResource("UI_MainWindow_BodyArea_FontPage_Style_DayMode") as Style;
                // ---- Font Page -> Font Filter Bar
                UI_MainWindow_BodyArea_FontPage_FontFilterBar_Scroll.Style = FindResource("UI_MainWindow_BodyArea_FontPage_FontFilterBar_Scroll_Style_DayMode") as Style;
                // The filter bar is restyled at three levels: the outer scroll element above, this
                // Border around the Basic section title, and the title Label itself. Each level
                // has its own key.
                UI_MainWindow_BodyArea_FontPage_FontFilterBar_BasicSectionTitleLabel_Border.Style = FindResource("UI_MainWindow_BodyArea_FontPage_FontFilterBar_BasicSectionTitleLabel_Border_Style_DayMode") as Style;
                UI_MainWindow_BodyArea_FontPage_FontFilterBar_BasicSectionTitleLabel.Style = FindResource("UI_MainWindow_BodyArea_FontPage_FontFilterBar_BasicSectionTitleLabel_Style_DayMode") as Style;
                // ------ Font Filter Bar -> Basic Filter List
                UI_MainWindow_BodyArea_FontPage_FontFilterBar_BasicFilterList.Style = FindResource("UI_MainWindow_BodyArea_FontPage_FilterList_FilterItem_Style_DayMode") as Style;
                // The Basic, Tag and Advanced lists all take one shared Style key,
                // UI_MainWindow_BodyArea_FontPage_FilterList_FilterItem_Style_DayMode, applied to
                // each list itself. Only the Basic list gets a mode-specific ItemTemplate here,
                // under the FilterListP key as written. The Tag and Advanced lists keep whatever
                // ItemTemplate they already have in either mode.
                UI_MainWindow_BodyArea_FontPage_FontFilterBar_BasicFilterList.ItemTemplate = FindResource("UI_MainWindow_BodyArea_FontPage_FilterListP_FilterItem_DataTemplate_DayMode") as DataTemplate;
                // ------ Font Filter Bar -> Tag Filter List
                UI_MainWindow_BodyArea_FontPage_FontFilterBar_TagFilterList.Style = FindResource("UI_MainWindow_BodyArea_FontPage_FilterList_FilterItem_Style_DayMode") as Style;
                // ------ Font Filter Bar -> Advanced Filter List
                UI_MainWindow_BodyArea_FontPage_FontFilterBar_AdvancedFilterList.Style = FindResource("UI_MainWindow_BodyArea_FontPage_FilterList_FilterItem_Style_DayMode") as Style;
                // ------ Font Filter Bar -> Expand Toggle Button
                UI_MainWindow_BodyArea_FontPage_FontFilterBarExpandToggleButton.Style = FindResource("UI_MainWindow_BodyArea_FontPage_FontFilterBarExpandToggleButton_Style_DayMode") as Style;
                // ---- Font Page -> Font List Area
                UI_MainWindow_BodyArea_FontPage_FontListArea.Style = FindResource("UI_MainWindow_BodyArea_FontPage_FontListArea_Style_Day") as Style;
                // ------ Font Page -> Font List Area -> Total Progress Bar
                UI_MainWindow_BodyArea_FontPage_TotalProgressBar.Style = FindResource("UI_MainWindow_BodyArea_FontPage_TotalProgressBar_Style_DayMode") as Style;
                // ------ Font Page -> Font List Area -> Font List
                UI_MainWindow_BodyArea_FontPage_FontList.Style = FindResource("UI_MainWindow_BodyArea_FontPage_FontList_Style_DayMode") as Style;
                // The font list's Style and its per-item DataTemplate are both replaced, and
                // existing font entries are regenerated with the new template. The font list area
                // above uses the shorter suffix _Style_Day instead of _Style_DayMode, so keys must
                // be matched exactly as written here when editing a theme file.
                UI_MainWindow_BodyArea_FontPage_FontList.ItemTemplate = FindResource("UI_MainWindow_BodyArea_FontPage_FontList_Item_DataTemplate_DayMode") as DataTemplate;
                // -- Body Area -> Order Page
                UI_MainWindow_BodyArea_OrderPage.Style = FindResource("UI_MainWindow_BodyArea_OrderPage_Style_DayMode") as Style;
                // Each body page (Font, Order, News, Setting, Member) is restyled whether or not
                // it is currently shown. Switching pages after a mode change therefore shows the
                // new look without another call.
                UI_MainWindow_BodyArea_OrderPage_PageTitleLabel.Style = FindResource("UI_MainWindow_BodyArea_OrderPage_PageTitleLabel_Style_DayMode") as Style;
                // ---- Order Page -> Control Block
                UI_MainWindow_BodyArea_OrderPage_PageControlBlock_Border.Style = FindResource("UI_MainWindow_BodyArea_OrderPage_PageControlBlock_Border_Style_DayMode") as Style;
                // The refresh button, split line and website button of the control block are
                // styled separately from the block's Border above, each under its own key.
                UI_MainWindow_BodyArea_OrderPage_PageControlBlock_RefreshButton.Style = FindResource("UI_MainWindow_BodyArea_OrderPage_PageControlBlock_RefreshButton_Style_DayMode") as Style;
                UI_MainWindow_BodyArea_OrderPage_PageControlBlick_SplitLine.Style = FindResource("UI_MainWindow_BodyArea_OrderPage_PageControlBlick_SplitLine_Style_DayMode") as Style;
                UI_MainWindow_BodyArea_OrderPage_PageControlBlock_WebsiteButton.Style = FindResource("UI_MainWindow_BodyArea_OrderPage_PageControlBlock_WebsiteButton_Style_DayMode") as Style;
                // ---- Order Page -> OrderList
                UI_MainWindow_BodyArea_OrderPage_OrderList.Style = FindResource("UI_MainWindow_BodyArea_OrderPage_OrderList_Style_DayMode") as Style;
                // The order items use a DataTemplate keyed with the _Day suffix. Replacing it
                // redraws orders already listed without reloading them.
                UI_MainWindow_BodyArea_OrderPage_OrderList.ItemTemplate = FindResource("UI_MainWindow_BodyArea_OrderPage_OrderList_OrderItem_DataTemplate_Day") as DataTemplate;

                // -- Body Area -> News Page
                UI_MainWindow_BodyArea_NewsPage.Style = FindResource("UI_MainWindow_BodyArea_NewsPage_Style_DayMode") as Style;
                // ---- News Page -> Title Block
                UI_MainWindow_BodyArea_NewsPage_PageTitleBlock_PageTitleLabel.Style = FindResource("UI_MainWindow_BodyArea_NewsPage_PageTitleBlock_PageTitleLabel_Style_DayMode") as Style;
                // ---- News Page -> NewsList
                UI_MainWindow_BodyArea_NewsPage_NewsList.Style = FindResource("UI_MainWindow_BodyArea_NewsPage_NewsList_Style_DayMode") as Style;

                // -- Body Area -> Setting Page
                UI_MainWindow_BodyArea_SettingPage.Style = FindResource("UI_MainWindow_BodyArea_SettingPage_Style_DayMode") as Style;
                // The settings list is restyled row by row. For the language, import, theme,
                // startup, network, cache and notify rows, the Border, name text block and value
                // control each get their own key. The import, network and cache rows also have a
                // RunButton, and the notify row has a detail text box.
                UI_MainWindow_BodyArea_SettingPage_PageTitleBlock_PageTitleLabel.Style = FindResource("UI_MainWindow_BodyArea_SettingPage_PageTitleBlock_PageTitleLabel_Style_DayMode") as Style;
                UI_MainWindow_BodyArea_SettingPage_SettingList.Style = FindResource("UI_MainWindow_BodyArea_SettingPage_SettingList_Style_DayMode") as Style;
                UI_MainWindow_BodyArea_SettingPage_SettingList_LanguageSettingItem_Border.Style = FindResource("UI_MainWindow_BodyArea_SettingPage_SettingList_LanguageSettingItem_Border_Style_DayMode") as Style;
                UI_MainWindow_BodyArea_SettingPage_SettingList_LanguageSettingItem_NameTextBlock.Style = FindResource("UI_MainWindow_BodyArea_SettingPage_SettingList_LanguageSettingItem_NameTextBlock_Style_DayMode") as Style;
                UI_MainWindow_BodyArea_SettingPage_SettingList_LanguageSettingItem_ValueComboBox.Style = FindResource("UI_MainWindow_BodyArea_SettingPage_SettingList_LanguageSettingItem_ValueComboBox_Style_DayMode") as Style;
                // Changing Style and ItemContainerStyle leaves a locally selected item in place.
                // The chosen language therefore stays selected while only its appearance switches.
                UI_MainWindow_BodyArea_SettingPage_SettingList_LanguageSettingItem_ValueComboBox.ItemContainerStyle = FindResource("UI_MainWindow_BodyArea_SettingPage_SettingList_LanguageSettingItem_ValueComboBoxItem_Style_DayMode") as Style;
                UI_MainWindow_BodyArea_SettingPage_SettingList_ImportSettingItem_Border.Style = FindResource("UI_MainWindow_BodyArea_SettingPage_SettingList_ImportSettingItem_Border_Style_DayMode") as Style;
                UI_MainWindow_BodyArea_SettingPage_SettingList_ImportSettingItem_NameTextBlock.Style = FindResource("UI_MainWindow_BodyArea_SettingPage_SettingList_ImportSettingItem_NameTextBlock_Style_DayMode") as Style;
                UI_MainWindow_BodyArea_SettingPage_SettingList_ImportSettingItem_ValueTextBlock.Style = FindResource("UI_MainWindow_BodyArea_SettingPage_SettingList_ImportSettingItem_ValueTextBlock_Style_DayMode") as Style;
                UI_MainWindow_BodyArea_SettingPage_SettingList_ImportSettingItem_RunButton.Style = FindResource("UI_MainWindow_BodyArea_SettingPage_SettingList_ImportSettingItem_RunButton_Style_DayMode") as Style;
                UI_MainWindow_BodyArea_SettingPage_SettingList_ThemeSettingItem_Border.Style = FindResource("UI_MainWindow_BodyArea_SettingPage_SettingList_ThemeSettingItem_Border_Style_DayMode") as Style;
                UI_MainWindow_BodyArea_SettingPage_SettingList_ThemeSettingItem_NameTextBlock.Style = FindResource("UI_MainWindow_BodyArea_SettingPage_SettingList_ThemeSettingItem_NameTextBlock_Style_DayMode") as Style;
                UI_MainWindow_BodyArea_SettingPage_SettingList_ThemeSettingItem_ValueTextBlock.Style = FindResource("UI_MainWindow_BodyArea_SettingPage_SettingList_ThemeSettingItem_ValueTextBlock_Style_DayMode") as Style;
                UI_MainWindow_BodyArea_SettingPage_SettingList_StartUpSettingItem_Border.Style = FindResource("UI_MainWindow_BodyArea_SettingPage_SettingList_StartUpSettingItem_Border_Style_DayMode") as Style;
                UI_MainWindow_BodyArea_SettingPage_SettingList_StartUpSettingItem_NameTextBlock.Style = FindResource("UI_MainWindow_BodyArea_SettingPage_SettingList_StartUpSettingItem_NameTextBlock_Style_DayMode") as Style;
                UI_MainWindow_BodyArea_SettingPage_SettingList_StartUpSettingItem_ValueTextBlock.Style = FindResource("UI_MainWindow_BodyArea_SettingPage_SettingList_StartUpSettingItem_ValueTextBlock_Style_DayMode") as Style;
                UI_MainWindow_BodyArea_SettingPage_SettingList_NetworkSettingItem_Border.Style = FindResource("UI_MainWindow_BodyArea_SettingPage_SettingList_NetworkSettingItem_Border_Style_DayMode") as Style;
                UI_MainWindow_BodyArea_SettingPage_SettingList_NetworkSettingItem_NameTextBlock.Style = FindResource("UI_MainWindow_BodyArea_SettingPage_SettingList_NetworkSettingItem_NameTextBlock_Style_DayMode") as Style;
                UI_MainWindow_BodyArea_SettingPage_SettingList_NetworkSettingItem_ValueTextBlock.Style = FindResource("UI_MainWindow_BodyArea_SettingPage_SettingList_NetworkSettingItem_ValueTextBlock_Style_DayMode") as Style;
                UI_MainWindow_BodyArea_SettingPage_SettingList_NetworkSettingItem_RunButton.Style = FindResource("UI_MainWindow_BodyArea_SettingPage_SettingList_NetworkSettingItem_RunButton_Style_DayMode") as Style;
                UI_MainWindow_BodyArea_SettingPage_SettingList_CacheSettingItem_Border.Style = FindResource("UI_MainWindow_BodyArea_SettingPage_SettingList_CacheSettingItem_Border_Style_DayMode") as Style;
                UI_MainWindow_BodyArea_SettingPage_SettingList_CacheSettingItem_NameTextBlock.Style = FindResource("UI_MainWindow_BodyArea_SettingPage_SettingList_CacheSettingItem_NameTextBlock_Style_DayMode") as Style;
                UI_MainWindow_BodyArea_SettingPage_SettingList_CacheSettingItem_ValueTextBlock.Style = FindResource("UI_MainWindow_BodyArea_SettingPage_SettingList_CacheSettingItem_ValueTextBlock_Style_DayMode") as Style;
                UI_MainWindow_BodyArea_SettingPage_SettingList_CacheSettingItem_RunButton.Style = FindResource("UI_MainWindow_BodyArea_SettingPage_SettingList_CacheSettingItem_RunButton_Style_DayMode") as Style;
                UI_MainWindow_BodyArea_SettingPage_SettingList_NotifySettingItem_Border.Style = FindResource("UI_MainWindow_BodyArea_SettingPage_SettingList_NotifySettingItem_Border_Style_DayMode") as Style;
                UI_MainWindow_BodyArea_SettingPage_SettingList_NotifySettingItem_NameTextBlock.Style = FindResource("UI_MainWindow_BodyArea_SettingPage_SettingList_NotifySettingItem_NameTextBlock_Style_DayMode") as Style;
                UI_MainWindow_BodyArea_SettingPage_SettingList_NotifySettingItem_ValueTextBlock.Style = FindResource("UI_MainWindow_BodyArea_SettingPage_SettingList_NotifySettingItem_ValueTextBlock_Style_DayMode") as Style;
                // Restyling the notify detail box keeps its current Text, because a style setter
                // ranks below the value already held by the box.
                UI_MainWindow_BodyArea_SettingPage_SettingList_NotifySettingItem_DetailValueTextBox.Style = FindResource("UI_MainWindow_BodyArea_SettingPage_SettingList_NotifySettingItem_DetailValueTextBox_Style_DayMode") as Style;

                // -- Body Area -> Member Page
                UI_MainWindow_BodyArea_MemberPage.Style = FindResource("UI_MainWindow_BodyArea_MemberPage_Style_DayMode") as Style;
                UI_MainWindow_BodyArea_MemberPage_PageTitleBlock_PageTitleLabel.Style = FindResource("UI_MainWindow_BodyArea_MemberPage_PageTitleBlock_PageTitleLabel_Style_DayMode") as Style;
                UI_MainWindow_BodyArea_MemberPage_InfoList.Style = FindResource("UI_MainWindow_BodyArea_MemberPage_InfoList_Style_DayMode") as Style;
                UI_MainWindow_BodyArea_MemberPage_InfoList_DeviceNicknameItem_NameTextBlock.Style = FindResource("UI_MainWindow_BodyArea_MemberPage_InfoList_DeviceNicknameItem_NameTextBlock_Style_DayMode") as Style;
                UI_MainWindow_BodyArea_MemberPage_InfoList_AccountItem_NameTextBlock.Style = FindResource("UI_MainWindow_BodyArea_MemberPage_InfoList_AccountItem_NameTextBlock_Style_DayMode") as Style;
                UI_MainWindow_BodyArea_MemberPage_InfoList_ManualItem_NameTextBlock.Style = FindResource("UI_MainWindow_BodyArea_MemberPage_InfoList_ManualItem_NameTextBlock_Style_DayMode") as Style;
                UI_MainWindow_BodyArea_MemberPage_InfoList_VersionItem_NameTextBlock.Style = FindResource("UI_MainWindow_BodyArea_MemberPage_InfoList_VersionItem_NameTextBlock_Style_DayMode") as Style;
                UI_MainWindow_BodyArea_MemberPage_InfoList_ContactItem_NameTextBlock.Style = FindResource("UI_MainWindow_BodyArea_MemberPage_InfoList_ContactItem_NameTextBlock_Style_DayMode") as Style;
                UI_MainWindow_BodyArea_MemberPage_InfoList_FeedbackItem_NameTextBlock.Style = FindResource("UI_MainWindow_BodyArea_MemberPage_InfoList_FeedbackItem_NameTextBlock_Style_DayMode") as Style;
                UI_MainWindow_BodyArea_MemberPage_InfoList_CopyrightItem_NameTextBlock.Style = FindResource("UI_MainWindow_BodyArea_MemberPage_InfoList_CopyrightItem_NameTextBlock_Style_DayMode") as Style;
                UI_MainWindow_BodyArea_MemberPage_InfoList_DeviceNicknameItem_ValueTextBlock.Style = FindResource("UI_MainWindow_BodyArea_MemberPage_InfoList_DeviceNicknameItem_ValueTextBlock_Style_DayMode") as Style;
                UI_MainWindow_BodyArea_MemberPage_InfoList_AccountItem_ValueTextBlock.Style = FindResource("UI_MainWindow_BodyArea_MemberPage_InfoList_AccountItem_ValueTextBlock_Style_DayMode") as Style;
                UI_MainWindow_BodyArea_MemberPage_InfoList_ManualItem_ValueTextBlock.Style = FindResource("UI_MainWindow_BodyArea_MemberPage_InfoList_ManualItem_ValueTextBlock_Style_DayMode") as Style;
                UI_MainWindow_BodyArea_MemberPage_InfoList_VersionItem_ValueTextBlock.Style = FindResource("UI_MainWindow_BodyArea_MemberPage_InfoList_VersionItem_ValueTextBlock_Style_DayMode") as Style;
                UI_MainWindow_BodyArea_MemberPage_InfoList_ContactItem_ValueTextBlock.Style = FindResource("UI_MainWindow_BodyArea_MemberPage_InfoList_ContactItem_ValueTextBlock_Style_DayMode") as Style;
                UI_MainWindow_BodyArea_MemberPage_InfoList_FeedbackItem_ValueTextBlock.Style = FindResource("UI_MainWindow_BodyArea_MemberPage_InfoList_FeedbackItem_ValueTextBlock_Style_DayMode") as Style;
                UI_MainWindow_BodyArea_MemberPage_InfoList_CopyrightItem_ValueTextBlock.Style = FindResource("UI_MainWindow_BodyArea_MemberPage_InfoList_CopyrightItem_ValueTextBlock_Style_DayMode") as Style;
                UI_MainWindow_BodyArea_MemberPage_InfoList_FeedbackItem_MessageTextBox_Border.Style = FindResource("UI_MainWindow_BodyArea_MemberPage_InfoList_FeedbackItem_MessageTextBox_Border_Style_DayMode") as Style;
                // These are the last elements in the day branch. An element added to the window
                // that should follow the mode needs a matching line here and at the same spot in
                // the night branch.
                UI_MainWindow_BodyArea_MemberPage_InfoList_FeedbackItem_MessageTextBox.Style = FindResource("UI_MainWindow_BodyArea_MemberPage_InfoList_FeedbackItem_MessageTextBox_Style_DayMode") as Style;
            }
            else if (ARAP_Parameter.dmTheme == ARAP_Parameter.DisplayMode.Night)
            {
                // Load Night Mode Styles
                Application.Current.Resources.MergedDictionaries.Add(new ResourceDictionary { Source = new Uri("/FontManagerClient;component/OBVERO_Resource/OBVERO_ResourceImg_Night.xaml", UriKind.RelativeOrAbsolute) });
                // This is the same append-only merge as in the day branch, with the night image
                // and color files. After a day call followed by a night call, both sets stay
                // merged. Because the night set was added last, its keys are found first wherever
                // both define the same key.
                Application.Current.Resources.MergedDictionaries.Add(new ResourceDictionary { Source = new Uri("/FontManagerClient;component/OBVERO_Resource/OBVERO_ResourceColor_Night.xaml", UriKind.RelativeOrAbsolute) });
                // Left Area
                UI_MainWindow_LeftArea.Style = FindResource("UI_MainWindow_LeftArea_Style_NightMode") as Style;
                // Every key in this branch is its day counterpart with DayMode replaced by
                // NightMode, or Day by Night. A theme must define the full parallel set of keys.
                UI_MainWindow_TopArea.Style = FindResource("UI_MainWindow_TopArea_Style_NightMode") as Style;
                UI_MainWindow_BodyArea.Style = FindResource("UI_MainWindow_BodyArea_Style_NightMode") as Style;

                UI_MainWindow_TopArea_SearchTextBox.Style = FindResource("UI_MainWindow_TopArea_SearchTextBox_Style_NightMode") as Style;
                UI_MainWindow_TopArea_FontSampleSizeBlock_NumLabel.Style = FindResource("UI_MainWindow_TopArea_FontSampleSizeBlock_NumLabel_Style_NightMode") as Style;
                UI_MainWindow_TopArea_FontSampleSizeBlock_UnitLabel.Style = FindResource("UI_MainWindow_TopArea_FontSampleSizeBlock_UnitLabel_Style_NightMode") as Style;

                // LeftArea -> Func Group
                UI_MainWindow_LeftArea_FuncGroupList_Border.Style = FindResource("UI_MainWindow_LeftArea_FuncGroupList_Border_Style_NightMode") as Style;
                // If any FindResource in this branch throws, the elements already restyled above
                // it keep their night look while the rest keep their previous look. A single
                // missing key therefore leaves the window partly switched, and the search box step
                // at the end does not run.
                UI_MainWindow_LeftArea_FuncGroupList_MyFontGroupToggleButton_ContextMenu_LoadAllMenuItem.Template = FindResource("UI_ContextMenuItem_Template_Night") as ControlTemplate;
                UI_MainWindow_LeftArea_FuncGroupList_MyFontGroupToggleButton_ContextMenu_UnloadAllMenuItem.Template = FindResource("UI_ContextMenuItem_Template_Night") as ControlTemplate;
                UI_MainWindow_LeftArea_FuncGroupList_MyFontGroupToggleButton.Style = FindResource("UI_MainWindow_LeftArea_FuncGroupList_MyFontGroupToggleButton_Style_NightMode") as Style;
                UI_MainWindow_LeftArea_FuncGroupList_FavoriteGroupToggleButton_ContextMenu_LoadAllMenuItem.Template = FindResource("UI_ContextMenuItem_Template_Night") as ControlTemplate;
                UI_MainWindow_LeftArea_FuncGroupList_FavoriteGroupToggleButton_ContextMenu_UnloadAllMenuItem.Template = FindResource("UI_ContextMenuItem_Template_Night") as ControlTemplate;
                UI_MainWindow_LeftArea_FuncGroupList_FavoriteGroupToggleButton.Style = FindResource("UI_MainWindow_LeftArea_FuncGroupList_FavoriteGroupToggleButton_Style_NightMode") as Style;
                UI_MainWindow_LeftArea_FuncGroupList_TrialGroupToggleButton.Style = FindResource("UI_MainWindow_LeftArea_FuncGroupList_TrialGroupToggleButton_Style_NightMode") as Style;
                // LeftArea -> User Group
                UI_MainWindow_LeftArea_UserGroupTitleToggleButton.Style = FindResource("UI_MainWindow_LeftArea_UserGroupTitleToggleButton_Style_NightMode") as Style;
                // -- UserGroupTitleToggleBtn -> User Group Add Btn
                UI_MainWindow_LeftArea_UserGroupAddGroupButton_ContextMenu.Template = FindResource("UI_ContextMenu_Template_Night") as ControlTemplate;
                UI_MainWindow_LeftArea_UserGroupAddGroupButton_ContextMenu_AddGroupMenuItem.Template = FindResource("UI_ContextMenuItem_Template_Night") as ControlTemplate;
                UI_MainWindow_LeftArea_UserGroupAddGroupButton_ContextMenu_ImportGroupMenuItem.Template = FindResource("UI_ContextMenuItem_Template_Night") as ControlTemplate;
                // The night Add Group button style pairs with the night menu frame and item
                // templates set just above. Changing one of these three keys without the others
                // mixes modes within one menu.
                UI_MainWindow_LeftArea_UserGroupAddGroupButton.Style = FindResource("UI_MainWindow_LeftArea_UserGroupAddGroupButton_Style_NightMode") as Style;
                // -- UserGroupTitleToggleBtn -> User Group List
                UI_MainWindow_LeftArea_UserGroupList.ItemTemplate = FindResource("UI_MainWindow_LeftArea_UserGroupList_DataTemplate_Night") as DataTemplate;
                // LeftArea -> Font Sample Text Block
                UI_MainWindow_LeftArea_FontSampleTextBlock_Border.Style = FindResource("UI_MainWindow_LeftArea_FontSampleTextBlock_Border_Style_NightMode") as Style;
                // -- Font Sample Text Block -> Sample Text Combo Box
                UI_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBox.Template = FindResource("UI_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBox_Template_Night") as ControlTemplate;
                UI_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBox.Style = FindResource("UI_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBox_Style_NightMode") as Style;
                UI_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBox.ItemContainerStyle = FindResource("UI_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBoxItem_Style_NightMode") as Style;

                // Body Area
                // -- Body Area -> Navi Block
                // ---- Navi Block -> Status Filter Block -- comp
                UI_MainWindow_BodyArea_NaviBlock_StatusFilterBlock_SeparateLine.Style = FindResource("UI_MainWindow_BodyArea_NaviBlock_StatusFilterBlock_SeparateLine_Style_NightMode") as Style;
                // Assigning a new style re-evaluates its triggers against each toggle button's
                // current IsChecked. The checked filter shows its checked look in night colors
                // right away.
                UI_MainWindow_BodyArea_NaviBlock_StatusFilterBlock_AllFontToggleButton.Style = FindResource("UI_MainWindow_BodyArea_NaviBlock_StatusFilterBlock_AllFontToggleButton_Style_NightMode") as Style;
                UI_MainWindow_BodyArea_NaviBlock_StatusFilterBlock_LoadedFontToggleButton.Style = FindResource("UI_MainWindow_BodyArea_NaviBlock_StatusFilterBlock_LoadedFontToggleButton_Style_NightMode") as Style;
                UI_MainWindow_BodyArea_NaviBlock_StatusFilterBlock_NotLoadedFontToggleButton.Style = FindResource("UI_MainWindow_BodyArea_NaviBlock_StatusFilterBlock_NotLoadedFontToggleButton_Style_NightMode") as Style;
                UI_MainWindow_BodyArea_NaviBlock_StatusFilterBlock_SortMethodComboBox.Style = FindResource("UI_MainWindow_BodyArea_NaviBlock_StatusFilterBlock_SortMethodComboBox_Style_NightMode") as Style;
                UI_MainWindow_BodyArea_NaviBlock_StatusFilterBlock_SortMethodComboBox.ItemContainerStyle = FindResource("UI_MainWindow_BodyArea_NaviBlock_StatusFilterBlock_SortMethodComboBoxItem_Style_NightMode") as Style;
                // -- Body Area -> Font Page
                UI_MainWindow_BodyArea_FontPage.Style = FindResource("UI_MainWindow_BodyArea_FontPage_Style_NightMode") as Style;
                // ---- Font Page -> Font Filter Bar
                UI_MainWindow_BodyArea_FontPage_FontFilterBar_Scroll.Style = FindResource("UI_MainWindow_BodyArea_FontPage_FontFilterBar_Scroll_Style_NightMode") as Style;
                UI_MainWindow_BodyArea_FontPage_FontFilterBar_BasicSectionTitleLabel_Border.Style = FindResource("UI_MainWindow_BodyArea_FontPage_FontFilterBar_BasicSectionTitleLabel_Border_Style_NightMode") as Style;
                UI_MainWindow_BodyArea_FontPage_FontFilterBar_BasicSectionTitleLabel.Style = FindResource("UI_MainWindow_BodyArea_FontPage_FontFilterBar_BasicSectionTitleLabel_Style_NightMode") as Style;
                // ------ Font Filter Bar -> Basic Filter List
                UI_MainWindow_BodyArea_FontPage_FontFilterBar_BasicFilterList.Style = FindResource("UI_MainWindow_BodyArea_FontPage_FilterList_FilterItem_Style_NightMode") as Style;
                UI_MainWindow_BodyArea_FontPage_FontFilterBar_BasicFilterList.ItemTemplate = FindResource("UI_MainWindow_BodyArea_FontPage_FilterListP_FilterItem_DataTemplate_NightMode") as DataTemplate;
                // ------ Font Filter Bar -> Tag Filter List
                UI_MainWindow_BodyArea_FontPage_FontFilterBar_TagFilterList.Style = FindResource("UI_MainWindow_BodyArea_FontPage_FilterList_FilterItem_Style_NightMode") as Style;
                // ------ Font Filter Bar -> Advanced Filter List
                UI_MainWindow_BodyArea_FontPage_FontFilterBar_AdvancedFilterList.Style = FindResource("UI_MainWindow_BodyArea_FontPage_FilterList_FilterItem_Style_NightMode") as Style;
                // ------ Font Filter Bar -> Expand Toggle Button
                UI_MainWindow_BodyArea_FontPage_FontFilterBarExpandToggleButton.Style = FindResource("UI_MainWindow_BodyArea_FontPage_FontFilterBarExpandToggleButton_Style_NightMode") as Style;
                // ---- Font Page -> Font List Area
                UI_MainWindow_BodyArea_FontPage_FontListArea.Style = FindResource("UI_MainWindow_BodyArea_FontPage_FontListArea_Style_Night") as Style;
                // ------ Font Page -> Font List Area -> Total Progress Bar
                UI_MainWindow_BodyArea_FontPage_TotalProgressBar.Style = FindResource("UI_MainWindow_BodyArea_FontPage_TotalProgressBar_Style_NightMode") as Style;
                // ------ Font Page -> Font List Area -> Font List
                UI_MainWindow_BodyArea_FontPage_FontList.Style = FindResource("UI_MainWindow_BodyArea_FontPage_FontList_Style_NightMode") as Style;
                // Replacing ItemTemplate rebuilds each existing font row from the new template.
                // Any state held only in an old row's visuals, and not in its data item, is lost
                // on the switch.
                UI_MainWindow_BodyArea_FontPage_FontList.ItemTemplate = FindResource("UI_MainWindow_BodyArea_FontPage_FontList_Item_DataTemplate_NightMode") as DataTemplate;
                // -- Body Area -> Order Page
                UI_MainWindow_BodyArea_OrderPage.Style = FindResource("UI_MainWindow_BodyArea_OrderPage_Style_NightMode") as Style;
                UI_MainWindow_BodyArea_OrderPage_PageTitleLabel.Style = FindResource("UI_MainWindow_BodyArea_OrderPage_PageTitleLabel_Style_NightMode") as Style;
                // ---- Order Page -> Control Block
                UI_MainWindow_BodyArea_OrderPage_PageControlBlock_Border.Style = FindResource("UI_MainWindow_BodyArea_OrderPage_PageControlBlock_Border_Style_NightMode") as Style;
                UI_MainWindow_BodyArea_OrderPage_PageControlBlock_RefreshButton.Style = FindResource("UI_MainWindow_BodyArea_OrderPage_PageControlBlock_RefreshButton_Style_NightMode") as Style;
                UI_MainWindow_BodyArea_OrderPage_PageControlBlick_SplitLine.Style = FindResource("UI_MainWindow_BodyArea_OrderPage_PageControlBlick_SplitLine_Style_NightMode") as Style;
                UI_MainWindow_BodyArea_OrderPage_PageControlBlock_WebsiteButton.Style = FindResource("UI_MainWindow_BodyArea_OrderPage_PageControlBlock_WebsiteButton_Style_NightMode") as Style;
                // ---- Order Page -> OrderList
                UI_MainWindow_BodyArea_OrderPage_OrderList.Style = FindResource("UI_MainWindow_BodyArea_OrderPage_OrderList_Style_NightMode") as Style;
                UI_MainWindow_BodyArea_OrderPage_OrderList.ItemTemplate = FindResource("UI_MainWindow_BodyArea_OrderPage_OrderList_OrderItem_DataTemplate_Night") as DataTemplate;

                // -- Body Area -> News Page
                UI_MainWindow_BodyArea_NewsPage.Style = FindResource("UI_MainWindow_BodyArea_NewsPage_Style_NightMode") as Style;
                // ---- News Page -> Title Block
                UI_MainWindow_BodyArea_NewsPage_PageTitleBlock_PageTitleLabel.Style = FindResource("UI_MainWindow_BodyArea_NewsPage_PageTitleBlock_PageTitleLabel_Style_NightMode") as Style;
                // ---- News Page -> NewsList
                UI_MainWindow_BodyArea_NewsPage_NewsList.Style = FindResource("UI_MainWindow_BodyArea_NewsPage_NewsList_Style_NightMode") as Style;

                // -- Body Area -> Setting Page
                UI_MainWindow_BodyArea_SettingPage.Style = FindResource("UI_MainWindow_BodyArea_SettingPage_Style_NightMode") as Style;
                // This method sets no Text on any setting row, so a value text block that shows
                // the current mode is not updated by it.
                UI_MainWindow_BodyArea_SettingPage_PageTitleBlock_PageTitleLabel.Style = FindResource("UI_MainWindow_BodyArea_SettingPage_PageTitleBlock_PageTitleLabel_Style_NightMode") as Style;
                UI_MainWindow_BodyArea_SettingPage_SettingList.Style = FindResource("UI_MainWindow_BodyArea_SettingPage_SettingList_Style_NightMode") as Style;
                UI_MainWindow_BodyArea_SettingPage_SettingList_LanguageSettingItem_Border.Style = FindResource("UI_MainWindow_BodyArea_SettingPage_SettingList_LanguageSettingItem_Border_Style_NightMode") as Style;
                UI_MainWindow_BodyArea_SettingPage_SettingList_LanguageSettingItem_NameTextBlock.Style = FindResource("UI_MainWindow_BodyArea_SettingPage_SettingList_LanguageSettingItem_NameTextBlock_Style_NightMode") as Style;
                UI_MainWindow_BodyArea_SettingPage_SettingList_LanguageSettingItem_ValueComboBox.Style = FindResource("UI_MainWindow_BodyArea_SettingPage_SettingList_LanguageSettingItem_ValueComboBox_Style_NightMode") as Style;
                UI_MainWindow_BodyArea_SettingPage_SettingList_LanguageSettingItem_ValueComboBox.ItemContainerStyle = FindResource("UI_MainWindow_BodyArea_SettingPage_SettingList_LanguageSettingItem_ValueComboBoxItem_Style_NightMode") as Style;
                UI_MainWindow_BodyArea_SettingPage_SettingList_ImportSettingItem_Border.Style = FindResource("UI_MainWindow_BodyArea_SettingPage_SettingList_ImportSettingItem_Border_Style_NightMode") as Style;
                UI_MainWindow_BodyArea_SettingPage_SettingList_ImportSettingItem_NameTextBlock.Style = FindResource("UI_MainWindow_BodyArea_SettingPage_SettingList_ImportSettingItem_NameTextBlock_Style_NightMode") as Style;
                UI_MainWindow_BodyArea_SettingPage_SettingList_ImportSettingItem_ValueTextBlock.Style = FindResource("UI_MainWindow_BodyArea_SettingPage_SettingList_ImportSettingItem_ValueTextBlock_Style_NightMode") as Style;
                UI_MainWindow_BodyArea_SettingPage_SettingList_ImportSettingItem_RunButton.Style = FindResource("UI_MainWindow_BodyArea_SettingPage_SettingList_ImportSettingItem_RunButton_Style_NightMode") as Style;
                UI_MainWindow_BodyArea_SettingPage_SettingList_ThemeSettingItem_Border.Style = FindResource("UI_MainWindow_BodyArea_SettingPage_SettingList_ThemeSettingItem_Border_Style_NightMode") as Style;
                UI_MainWindow_BodyArea_SettingPage_SettingList_ThemeSettingItem_NameTextBlock.Style = FindResource("UI_MainWindow_BodyArea_SettingPage_SettingList_ThemeSettingItem_NameTextBlock_Style_NightMode") as Style;
                UI_MainWindow_BodyArea_SettingPage_SettingList_ThemeSettingItem_ValueTextBlock.Style = FindResource("UI_MainWindow_BodyArea_SettingPage_SettingList_ThemeSettingItem_ValueTextBlock_Style_NightMode") as Style;
                UI_MainWindow_BodyArea_SettingPage_SettingList_StartUpSettingItem_Border.Style = FindResource("UI_MainWindow_BodyArea_SettingPage_SettingList_StartUpSettingItem_Border_Style_NightMode") as Style;
                UI_MainWindow_BodyArea_SettingPage_SettingList_StartUpSettingItem_NameTextBlock.Style = FindResource("UI_MainWindow_BodyArea_SettingPage_SettingList_StartUpSettingItem_NameTextBlock_Style_NightMode") as Style;
                UI_MainWindow_BodyArea_SettingPage_SettingList_StartUpSettingItem_ValueTextBlock.Style = FindResource("UI_MainWindow_BodyArea_SettingPage_SettingList_StartUpSettingItem_ValueTextBlock_Style_NightMode") as Style;
                UI_MainWindow_BodyArea_SettingPage_SettingList_NetworkSettingItem_Border.Style = FindResource("UI_MainWindow_BodyArea_SettingPage_SettingList_NetworkSettingItem_Border_Style_NightMode") as Style;
                UI_MainWindow_BodyArea_SettingPage_SettingList_NetworkSettingItem_NameTextBlock.Style = FindResource("UI_MainWindow_BodyArea_SettingPage_SettingList_NetworkSettingItem_NameTextBlock_Style_NightMode") as Style;
                UI_MainWindow_BodyArea_SettingPage_SettingList_NetworkSettingItem_ValueTextBlock.Style = FindResource("UI_MainWindow_BodyArea_SettingPage_SettingList_NetworkSettingItem_ValueTextBlock_Style_NightMode") as Style;
                UI_MainWindow_BodyArea_SettingPage_SettingList_NetworkSettingItem_RunButton.Style = FindResource("UI_MainWindow_BodyArea_SettingPage_SettingList_NetworkSettingItem_RunButton_Style_NightMode") as Style;
                UI_MainWindow_BodyArea_SettingPage_SettingList_CacheSettingItem_Border.Style = FindResource("UI_MainWindow_BodyArea_SettingPage_SettingList_CacheSettingItem_Border_Style_NightMode") as Style;
                UI_MainWindow_BodyArea_SettingPage_SettingList_CacheSettingItem_NameTextBlock.Style = FindResource("UI_MainWindow_BodyArea_SettingPage_SettingList_CacheSettingItem_NameTextBlock_Style_NightMode") as Style;
                UI_MainWindow_BodyArea_SettingPage_SettingList_CacheSettingItem_ValueTextBlock.Style = FindResource("UI_MainWindow_BodyArea_SettingPage_SettingList_CacheSettingItem_ValueTextBlock_Style_NightMode") as Style;
                UI_MainWindow_BodyArea_SettingPage_SettingList_CacheSettingItem_RunButton.Style = FindResource("UI_MainWindow_BodyArea_SettingPage_SettingList_CacheSettingItem_RunButton_Style_NightMode") as Style;
                UI_MainWindow_BodyArea_SettingPage_SettingList_NotifySettingItem_Border.Style = FindResource("UI_MainWindow_BodyArea_SettingPage_SettingList_NotifySettingItem_Border_Style_NightMode") as Style;
                UI_MainWindow_BodyArea_SettingPage_SettingList_NotifySettingItem_NameTextBlock.Style = FindResource("UI_MainWindow_BodyArea_SettingPage_SettingList_NotifySettingItem_NameTextBlock_Style_NightMode") as Style;
                UI_MainWindow_BodyArea_SettingPage_SettingList_NotifySettingItem_ValueTextBlock.Style = FindResource("UI_MainWindow_BodyArea_SettingPage_SettingList_NotifySettingItem_ValueTextBlock_Style_NightMode") as Style;
                UI_MainWindow_BodyArea_SettingPage_SettingList_NotifySettingItem_DetailValueTextBox.Style = FindResource("UI_MainWindow_BodyArea_SettingPage_SettingList_NotifySettingItem_DetailValueTextBox_Style_NightMode") as Style;

                // -- Body Area -> Member Page
                UI_MainWindow_BodyArea_MemberPage.Style = FindResource("UI_MainWindow_BodyArea_MemberPage_Style_NightMode") as Style;
                UI_MainWindow_BodyArea_MemberPage_PageTitleBlock_PageTitleLabel.Style = FindResource("UI_MainWindow_BodyArea_MemberPage_PageTitleBlock_PageTitleLabel_Style_NightMode") as Style;
                UI_MainWindow_BodyArea_MemberPage_InfoList.Style = FindResource("UI_MainWindow_BodyArea_MemberPage_InfoList_Style_NightMode") as Style;
                UI_MainWindow_BodyArea_MemberPage_InfoList_DeviceNicknameItem_NameTextBlock.Style = FindResource("UI_MainWindow_BodyArea_MemberPage_InfoList_DeviceNicknameItem_NameTextBlock_Style_NightMode") as Style;
                UI_MainWindow_BodyArea_MemberPage_InfoList_AccountItem_NameTextBlock.Style = FindResource("UI_MainWindow_BodyArea_MemberPage_InfoList_AccountItem_NameTextBlock_Style_NightMode") as Style;
                UI_MainWindow_BodyArea_MemberPage_InfoList_ManualItem_NameTextBlock.Style = FindResource("UI_MainWindow_BodyArea_MemberPage_InfoList_ManualItem_NameTextBlock_Style_NightMode") as Style;
                UI_MainWindow_BodyArea_MemberPage_InfoList_VersionItem_NameTextBlock.Style = FindResource("UI_MainWindow_BodyArea_MemberPage_InfoList_VersionItem_NameTextBlock_Style_NightMode") as Style;
                UI_MainWindow_BodyArea_MemberPage_InfoList_ContactItem_NameTextBlock.Style = FindResource("UI_MainWindow_BodyArea_MemberPage_InfoList_ContactItem_NameTextBlock_Style_NightMode") as Style;
                UI_MainWindow_BodyArea_MemberPage_InfoList_FeedbackItem_NameTextBlock.Style = FindResource("UI_MainWindow_BodyArea_MemberPage_InfoList_FeedbackItem_NameTextBlock_Style_NightMode") as Style;
                UI_MainWindow_BodyArea_MemberPage_InfoList_CopyrightItem_NameTextBlock.Style = FindResource("UI_MainWindow_BodyArea_MemberPage_InfoList_CopyrightItem_NameTextBlock_Style_NightMode") as Style;
                UI_MainWindow_BodyArea_MemberPage_InfoList_DeviceNicknameItem_ValueTextBlock.Style = FindResource("UI_MainWindow_BodyArea_MemberPage_InfoList_DeviceNicknameItem_ValueTextBlock_Style_NightMode") as Style;
                UI_MainWindow_BodyArea_MemberPage_InfoList_AccountItem_ValueTextBlock.Style = FindResource("UI_MainWindow_BodyArea_MemberPage_InfoList_AccountItem_ValueTextBlock_Style_NightMode") as Style;
                UI_MainWindow_BodyArea_MemberPage_InfoList_ManualItem_ValueTextBlock.Style = FindResource("UI_MainWindow_BodyArea_MemberPage_InfoList_ManualItem_ValueTextBlock_Style_NightMode") as Style;
                UI_MainWindow_BodyArea_MemberPage_InfoList_VersionItem_ValueTextBlock.Style = FindResource("UI_MainWindow_BodyArea_MemberPage_InfoList_VersionItem_ValueTextBlock_Style_NightMode") as Style;
                UI_MainWindow_BodyArea_MemberPage_InfoList_ContactItem_ValueTextBlock.Style = FindResource("UI_MainWindow_BodyArea_MemberPage_InfoList_ContactItem_ValueTextBlock_Style_NightMode") as Style;
                UI_MainWindow_BodyArea_MemberPage_InfoList_FeedbackItem_ValueTextBlock.Style = FindResource("UI_MainWindow_BodyArea_MemberPage_InfoList_FeedbackItem_ValueTextBlock_Style_NightMode") as Style;
                UI_MainWindow_BodyArea_MemberPage_InfoList_CopyrightItem_ValueTextBlock.Style = FindResource("UI_MainWindow_BodyArea_MemberPage_InfoList_CopyrightItem_ValueTextBlock_Style_NightMode") as Style;
                UI_MainWindow_BodyArea_MemberPage_InfoList_FeedbackItem_MessageTextBox_Border.Style = FindResource("UI_MainWindow_BodyArea_MemberPage_InfoList_FeedbackItem_MessageTextBox_Border_Style_NightMode") as Style;
                UI_MainWindow_BodyArea_MemberPage_InfoList_FeedbackItem_MessageTextBox.Style = FindResource("UI_MainWindow_BodyArea_MemberPage_InfoList_FeedbackItem_MessageTextBox_Style_NightMode") as Style;
            }
            else
            {
                // Reached only when dmTheme is neither Day nor Night. It writes a WARNI-level
                // entry ending in CRLF through ARAP_Logger and restyles nothing. Because there is
                // no return, it still runs the search box step below.
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI, "GUI: Wrong Display Mode\r\n");
            }

            // switch search button bg
            if (String.IsNullOrEmpty(App.wdMainWindow.UI_MainWindow_TopArea_SearchTextBox.Text))
            {
                // The search box gets a VisualBrush background only while its text is empty. The
                // brush comes from Application.Current.FindResource, which searches the
                // application resources, including the merged theme dictionaries, but not the
                // window's own resources. The box is reached through App.wdMainWindow. night_mode
                // equal to CONSTANT_NightMode_Off picks the DayMode brush, and any other value
                // picks the NightMode brush. Example: night_mode equal to CONSTANT_NightMode_On
                // with empty text gives UI_SearchBar_KeywordTextBox_BackgroundBrush_NightMode. A
                // key holding another type yields null through the cast.
                App.wdMainWindow.UI_MainWindow_TopArea_SearchTextBox.Background = ARAP_DataUsage.arDataUsage.night_mode == ARAP_DataUsage.CONSTANT_NightMode_Off ? Application.Current.FindResource("UI_SearchBar_KeywordTextBox_BackgroundBrush_DayMode") as VisualBrush : Application.Current.FindResource("UI_SearchBar_KeywordTextBox_BackgroundBrush_NightMode") as VisualBrush;
            }
            else
            {
                // Setting null stores it as the local value rather than clearing the property. No
                // background brush is drawn, and any Background from the search box style stays
                // hidden. The choice depends on Text at call time, so a box that becomes empty
                // later keeps a null background until Background is assigned again.
                App.wdMainWindow.UI_MainWindow_TopArea_SearchTextBox.Background = null;
            }
        }

    }
}
