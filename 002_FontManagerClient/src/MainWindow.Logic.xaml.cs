/*
 * Wires the window's named elements to their event handlers in one pass, section by section: main
 * frame, top and left areas, body navigation, the setting, news, order, member and font pages, the
 * login, hello and goodbye layouts, the tutorial popup, the top mask and the resize thumbs.
 * InitializeLayout fetches each element through CreateNamed and subscribes handlers that live in
 * other parts of this partial class. CreateNamed looks the element up by field name with
 * reflection, reuses what that field already holds or builds a new one, and then stamps the name
 * on it. CreateBorderThumb layers the two shared resize handlers on top of CreateNamed for the
 * edge and corner thumbs. Every subscription made here is additive, so InitializeLayout is meant
 * to run once, before the window is shown.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Shapes;

namespace FontManagerClient
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// 创建窗口的具名元素并挂接事件
        /// </summary>
        private void InitializeLayout()
        {
            // 窗口事件
            Loaded += EV_MainWindow_Loaded;
            // The window-level handlers are attached after InitializeComponent built the elements.
            // Loaded fires only after the window is shown, so its handler can rely on every field
            // below being assigned.
            Closing += EV_MainWindow_Closing;
            // LocationChanged and StateChanged are raised for changes made from code through Left,
            // Top or WindowState as well as for user moves and minimize, maximize or restore.
            // Their handlers therefore also run for changes the window makes to itself, for
            // example from the maximize button handlers wired further down.
            LocationChanged += EV_MainWindow_LocationChanged;
            // StateChanged is raised only after WindowState has already taken its new value, so
            // its handler reads the new state, not the one being left.
            StateChanged += EV_MainWindow_StateChanged;

            // 主框架
            UI_MainWindow_Border = CreateNamed<Border>("UI_MainWindow_Border");
            // Each element of the tree InitializeComponent built is given its name here. Setting
            // Name in code does not register it in the window's name scope, so FindName will not
            // locate these elements.
            UI_MainWindow = CreateNamed<Grid>("UI_MainWindow");
            // MainLayout and the title area are looked up and named in the same way as every other
            // element. Only the title area receives handlers in this section.
            UI_MainWindow_MainLayout = CreateNamed<Grid>("UI_MainWindow_MainLayout");
            UI_MainWindow_TitleArea = CreateNamed<Grid>("UI_MainWindow_TitleArea");
            // The title area gets the press, move, release and leave set. The top area and the
            // login, hello and goodbye layouts get the same four, so each of those surfaces
            // supports the same press-move-release gesture. MouseLeave is part of the set because
            // a pointer that leaves the element with the button still held raises no
            // MouseLeftButtonUp there, unless the mouse is captured. The leave handler is then the
            // only sign that the pointer is gone.
            UI_MainWindow_TitleArea.MouseLeftButtonDown += EV_MainWindow_TitleArea_MouseLeftButtonDown;
            UI_MainWindow_TitleArea.MouseLeftButtonUp += EV_MainWindow_TitleArea_MouseLeftButtonUp;
            UI_MainWindow_TitleArea.MouseLeave += EV_MainWindow_TitleArea_MouseLeave;
            UI_MainWindow_TitleArea.MouseMove += EV_MainWindow_TitleArea_MouseMove;
            // A right press on the title area goes to its own handler. It is separate from the
            // left-button set above and arrives whether or not a left press is in progress.
            UI_MainWindow_TitleArea.MouseRightButtonDown += EV_MainWindow_TitleArea_MouseRightButtonDown;
            UI_MainWindow_TitleArea_AppTitleIcon = CreateNamed<Image>("UI_MainWindow_TitleArea_AppTitleIcon");

            // 顶部区域
            UI_MainWindow_TopArea = CreateNamed<Grid>("UI_MainWindow_TopArea");
            // The top area's press handler carries an EV_MainLayout prefix, while its other three
            // carry EV_MainWindow. All four still serve this one Grid. These are bubbling events,
            // so presses on child elements reach the top area too, except where a child marks them
            // handled. Button does this for a left press, so clicking the minimize, maximize or
            // close button does not start the top area's gesture.
            UI_MainWindow_TopArea.MouseLeftButtonDown += EV_MainLayout_TopArea_MouseLeftButtonDown;
            UI_MainWindow_TopArea.MouseLeftButtonUp += EV_MainWindow_TopArea_MouseLeftButtonUp;
            UI_MainWindow_TopArea.MouseLeave += EV_MainWindow_TopArea_MouseLeave;
            UI_MainWindow_TopArea.MouseMove += EV_MainWindow_TopArea_MouseMove;
            UI_MainWindow_TopArea_SearchTextBox = CreateNamed<TextBox>("UI_MainWindow_TopArea_SearchTextBox");
            // Typing searches through the search bar's own handler (OBVERO_TopArea).
            UI_MainWindow_TopArea_SearchTextBox.TextChanged += new OBVERO_TopArea().EV_SearchBar_KeywordTextBox_TextChanged;
            // Loaded, GotFocus and LostFocus on the search box are handled by the window itself,
            // apart from the TextChanged handler above. Assigning Text from code also raises
            // TextChanged. Any text those window handlers write into the box therefore reaches the
            // search handler as well, for example a cleared or restored value.
            UI_MainWindow_TopArea_SearchTextBox.Loaded += EV_MainWindow_TopArea_SearchTextBox_Loaded;
            UI_MainWindow_TopArea_SearchTextBox.GotFocus += EV_MainWindow_TopArea_SearchTextBox_GotFocus;
            UI_MainWindow_TopArea_SearchTextBox.LostFocus += EV_MainWindow_TopArea_SearchTextBox_LostFocus;
            // The sample size block, its icon, slider, number label and unit label are only named
            // in this method. No slider event is subscribed here.
            UI_MainWindow_TopArea_FontSampleSizeBlock = CreateNamed<StackPanel>("UI_MainWindow_TopArea_FontSampleSizeBlock");
            UI_MainWindow_TopArea_FontSampleSizeBlock_Icon = CreateNamed<Image>("UI_MainWindow_TopArea_FontSampleSizeBlock_Icon");
            UI_MainWindow_TopArea_FontSampleSizeBlock_Slider = CreateNamed<Slider>("UI_MainWindow_TopArea_FontSampleSizeBlock_Slider");
            UI_MainWindow_TopArea_FontSampleSizeBlock_NumLabel = CreateNamed<Label>("UI_MainWindow_TopArea_FontSampleSizeBlock_NumLabel");
            UI_MainWindow_TopArea_FontSampleSizeBlock_UnitLabel = CreateNamed<Label>("UI_MainWindow_TopArea_FontSampleSizeBlock_UnitLabel");
            // The wait icon and its border are only looked up and named. Anything that shows or
            // hides them works through these fields.
            UI_MainWindow_TopArea_WaitIcon_Border = CreateNamed<Border>("UI_MainWindow_TopArea_WaitIcon_Border");
            UI_MainWindow_TopArea_WaitIcon = CreateNamed<Image>("UI_MainWindow_TopArea_WaitIcon");
            UI_MainWindow_TopArea_FunctionBlock = CreateNamed<StackPanel>("UI_MainWindow_TopArea_FunctionBlock");
            // The status image in the function block is only named here. Code that changes its
            // picture uses this field.
            UI_MainWindow_TopArea_FunctionBlock_WebSocketStatusImage = CreateNamed<Image>("UI_MainWindow_TopArea_FunctionBlock_WebSocketStatusImage");
            UI_MainWindow_TopArea_SystemBlock = CreateNamed<StackPanel>("UI_MainWindow_TopArea_SystemBlock");
            UI_MainWindow_TopArea_SystemBlock_MinimizeButton = CreateNamed<Button>("UI_MainWindow_TopArea_SystemBlock_MinimizeButton");
            // Click on these system buttons is raised by a left release over the button and also
            // by Space or Enter while the button has focus. Keyboard users reach minimize,
            // maximize and close through the same handlers. The login layout has its own three
            // system buttons with separate handlers further down.
            UI_MainWindow_TopArea_SystemBlock_MinimizeButton.Click += EV_MainWindow_TopArea_SystemBlock_MinimizeButton_Click;
            UI_MainWindow_TopArea_SystemBlock_MaximizeButton = CreateNamed<Button>("UI_MainWindow_TopArea_SystemBlock_MaximizeButton");
            UI_MainWindow_TopArea_SystemBlock_MaximizeButton.Click += EV_MainWindow_TopArea_SystemBlock_MaximizeButton_Click;
            UI_MainWindow_TopArea_SystemBlock_CloseButton = CreateNamed<Button>("UI_MainWindow_TopArea_SystemBlock_CloseButton");
            UI_MainWindow_TopArea_SystemBlock_CloseButton.Click += EV_MainWindow_TopArea_SystemBlock_CloseButton_Click;

            // 左侧区域
            UI_MainWindow_LeftArea = CreateNamed<Grid>("UI_MainWindow_LeftArea");
            UI_MainWindow_LeftArea_FuncGroupList_Border = CreateNamed<Border>("UI_MainWindow_LeftArea_FuncGroupList_Border");
            UI_MainWindow_LeftArea_FuncGroupList = CreateNamed<StackPanel>("UI_MainWindow_LeftArea_FuncGroupList");
            // The My Font, Favorite and Trial toggle buttons share one Click, one
            // ContextMenuOpening and one Checked handler, so each shared handler can tell the
            // three apart only through its sender. ToggleButton flips IsChecked before it raises
            // Click, so the Click handler sees the new value.
            UI_MainWindow_LeftArea_FuncGroupList_MyFontGroupToggleButton = CreateNamed<ToggleButton>("UI_MainWindow_LeftArea_FuncGroupList_MyFontGroupToggleButton");
            UI_MainWindow_LeftArea_FuncGroupList_MyFontGroupToggleButton.Click += EV_MainWindow_LeftArea_FuncGroupList_FuncGroupToggleButton_Click;
            // ContextMenuOpening is raised on the toggle before its menu appears. A handler that
            // marks the event handled stops the menu from opening, which makes it the place to
            // veto or adjust the menu for the toggle under the pointer.
            UI_MainWindow_LeftArea_FuncGroupList_MyFontGroupToggleButton.ContextMenuOpening += EV_MainWindow_LeftArea_FuncGroupList_FuncGroupToggleButton_ContextMenuOpening;
            // Checked is also raised when IsChecked is set to true from code, while Click comes
            // only from user activation. A selection made in code therefore reaches the Checked
            // handler alone. A value set before this subscription raised Checked with no handler
            // attached.
            UI_MainWindow_LeftArea_FuncGroupList_MyFontGroupToggleButton.Checked += EV_MainWindow_LeftArea_FuncGroupList_FuncGroupToggleButton_Checked;
            // A ContextMenu opens in its own popup rather than as a visual child of the toggle.
            // The menu named here is reached through this field or through the toggle's
            // ContextMenu property, not by walking the toggle's children.
            UI_MainWindow_LeftArea_FuncGroupList_MyFontGroupToggleButton_ContextMenu = CreateNamed<ContextMenu>("UI_MainWindow_LeftArea_FuncGroupList_MyFontGroupToggleButton_ContextMenu");
            UI_MainWindow_LeftArea_FuncGroupList_MyFontGroupToggleButton_ContextMenu_LoadAllMenuItem = CreateNamed<MenuItem>("UI_MainWindow_LeftArea_FuncGroupList_MyFontGroupToggleButton_ContextMenu_LoadAllMenuItem");
            // Unlike the shared toggle handlers, each group's load-all and unload-all items have
            // their own Click handlers. The group acted on is fixed by which handler runs, not by
            // the sender.
            UI_MainWindow_LeftArea_FuncGroupList_MyFontGroupToggleButton_ContextMenu_LoadAllMenuItem.Click += EV_MainWindow_LeftArea_FuncGroupList_MyFontGroupToggleButton_ContextMenu_LoadAllMenuItem_Click;
            UI_MainWindow_LeftArea_FuncGroupList_MyFontGroupToggleButton_ContextMenu_UnloadAllMenuItem = CreateNamed<MenuItem>("UI_MainWindow_LeftArea_FuncGroupList_MyFontGroupToggleButton_ContextMenu_UnloadAllMenuItem");
            UI_MainWindow_LeftArea_FuncGroupList_MyFontGroupToggleButton_ContextMenu_UnloadAllMenuItem.Click += EV_MainWindow_LeftArea_FuncGroupList_MyFontGroupToggleButton_ContextMenu_UnloadAllMenuItem_Click;
            // The Favorite group repeats the My Font pattern: the same three shared toggle
            // handlers, plus its own menu with separate load-all and unload-all handlers.
            UI_MainWindow_LeftArea_FuncGroupList_FavoriteGroupToggleButton = CreateNamed<ToggleButton>("UI_MainWindow_LeftArea_FuncGroupList_FavoriteGroupToggleButton");
            UI_MainWindow_LeftArea_FuncGroupList_FavoriteGroupToggleButton.Click += EV_MainWindow_LeftArea_FuncGroupList_FuncGroupToggleButton_Click;
            UI_MainWindow_LeftArea_FuncGroupList_FavoriteGroupToggleButton.ContextMenuOpening += EV_MainWindow_LeftArea_FuncGroupList_FuncGroupToggleButton_ContextMenuOpening;
            UI_MainWindow_LeftArea_FuncGroupList_FavoriteGroupToggleButton.Checked += EV_MainWindow_LeftArea_FuncGroupList_FuncGroupToggleButton_Checked;
            UI_MainWindow_LeftArea_FuncGroupList_FavoriteGroupToggleButton_ContextMenu = CreateNamed<ContextMenu>("UI_MainWindow_LeftArea_FuncGroupList_FavoriteGroupToggleButton_ContextMenu");
            UI_MainWindow_LeftArea_FuncGroupList_FavoriteGroupToggleButton_ContextMenu_LoadAllMenuItem = CreateNamed<MenuItem>("UI_MainWindow_LeftArea_FuncGroupList_FavoriteGroupToggleButton_ContextMenu_LoadAllMenuItem");
            UI_MainWindow_LeftArea_FuncGroupList_FavoriteGroupToggleButton_ContextMenu_LoadAllMenuItem.Click += EV_MainWindow_LeftArea_FuncGroupList_FavoriteGroupToggleButton_ContextMenu_LoadAllMenuItem_Click;
            UI_MainWindow_LeftArea_FuncGroupList_FavoriteGroupToggleButton_ContextMenu_UnloadAllMenuItem = CreateNamed<MenuItem>("UI_MainWindow_LeftArea_FuncGroupList_FavoriteGroupToggleButton_ContextMenu_UnloadAllMenuItem");
            UI_MainWindow_LeftArea_FuncGroupList_FavoriteGroupToggleButton_ContextMenu_UnloadAllMenuItem.Click += EV_MainWindow_LeftArea_FuncGroupList_FavoriteGroupToggleButton_ContextMenu_UnloadAllMenuItem_Click;
            // The Trial toggle gets the same three shared handlers. No menu or menu items are
            // named or wired for it in this method, yet ContextMenuOpening is still subscribed on
            // it.
            UI_MainWindow_LeftArea_FuncGroupList_TrialGroupToggleButton = CreateNamed<ToggleButton>("UI_MainWindow_LeftArea_FuncGroupList_TrialGroupToggleButton");
            UI_MainWindow_LeftArea_FuncGroupList_TrialGroupToggleButton.Click += EV_MainWindow_LeftArea_FuncGroupList_FuncGroupToggleButton_Click;
            UI_MainWindow_LeftArea_FuncGroupList_TrialGroupToggleButton.ContextMenuOpening += EV_MainWindow_LeftArea_FuncGroupList_FuncGroupToggleButton_ContextMenuOpening;
            UI_MainWindow_LeftArea_FuncGroupList_TrialGroupToggleButton.Checked += EV_MainWindow_LeftArea_FuncGroupList_FuncGroupToggleButton_Checked;
            // The user group title toggle is only named here, with no event subscribed, so
            // checking or unchecking it runs nothing from this method.
            UI_MainWindow_LeftArea_UserGroupTitleToggleButton = CreateNamed<ToggleButton>("UI_MainWindow_LeftArea_UserGroupTitleToggleButton");
            UI_MainWindow_LeftArea_UserGroupAddGroupButton = CreateNamed<Button>("UI_MainWindow_LeftArea_UserGroupAddGroupButton");
            // The add-group button's Click handler is named without the EV_ prefix used for the
            // other handlers. The method name has to match this subscription exactly.
            UI_MainWindow_LeftArea_UserGroupAddGroupButton.Click += UI_MainWindow_LeftArea_UserGroupAddGroupButton_Click;
            UI_MainWindow_LeftArea_UserGroupAddGroupButton_ContextMenu = CreateNamed<ContextMenu>("UI_MainWindow_LeftArea_UserGroupAddGroupButton_ContextMenu");
            // Opened is raised after the menu is already on screen, too late to cancel it, unlike
            // the ContextMenuOpening used on the group toggles. It is the place to adjust items
            // just after the menu opens.
            UI_MainWindow_LeftArea_UserGroupAddGroupButton_ContextMenu.Opened += EV_MainWindow_LeftArea_UserGroupAddGroupButton_ContextMenu_Opened;
            UI_MainWindow_LeftArea_UserGroupAddGroupButton_ContextMenu_AddGroupMenuItem = CreateNamed<MenuItem>("UI_MainWindow_LeftArea_UserGroupAddGroupButton_ContextMenu_AddGroupMenuItem");
            // Adding a group and importing a group are separate menu items with separate Click
            // handlers, so each action has its own entry point.
            UI_MainWindow_LeftArea_UserGroupAddGroupButton_ContextMenu_AddGroupMenuItem.Click += EV_MainWindow_LeftArea_UserGroupAddGroupButton_ContextMenu_AddGroupMenuItem_Click;
            UI_MainWindow_LeftArea_UserGroupAddGroupButton_ContextMenu_ImportGroupMenuItem = CreateNamed<MenuItem>("UI_MainWindow_LeftArea_UserGroupAddGroupButton_ContextMenu_ImportGroupMenuItem");
            UI_MainWindow_LeftArea_UserGroupAddGroupButton_ContextMenu_ImportGroupMenuItem.Click += EV_MainWindow_LeftArea_UserGroupAddGroupButton_ContextMenu_ImportGroupMenuItem_Click;
            // The user group list is an ItemsControl inside its own ScrollViewer. Its rows come
            // from whatever fills its Items or ItemsSource, not from this method.
            UI_MainWindow_LeftArea_UserGroupList_Scroll = CreateNamed<ScrollViewer>("UI_MainWindow_LeftArea_UserGroupList_Scroll");
            UI_MainWindow_LeftArea_UserGroupList = CreateNamed<ItemsControl>("UI_MainWindow_LeftArea_UserGroupList");
            UI_MainWindow_LeftArea_FontSampleTextBlock_Border = CreateNamed<Border>("UI_MainWindow_LeftArea_FontSampleTextBlock_Border");
            UI_MainWindow_LeftArea_FontSampleTextBlock = CreateNamed<Grid>("UI_MainWindow_LeftArea_FontSampleTextBlock");
            UI_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBox = CreateNamed<ComboBox>("UI_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBox");
            // SelectionChanged is also raised when SelectedIndex or SelectedItem is set from code
            // after this point. A selection made before this line runs raised it with no handler
            // attached.
            UI_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBox.SelectionChanged += EV_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBox_SelectionChanged;
            // PreviewKeyUp tunnels down from the window toward the focused element, so it reaches
            // this handler even when the focused inner part of the combo box later marks the key
            // release handled.
            UI_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBox.PreviewKeyUp += EV_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBox_PreviewKeyUp;
            // Nine sample items are named, from Item0 to Item8. The digit is only part of each
            // name: an item's SelectedIndex comes from its place in the combo box's Items, not
            // from the number in its field name.
            UI_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBoxItem0 = CreateNamed<ComboBoxItem>("UI_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBoxItem0");
            UI_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBoxItem1 = CreateNamed<ComboBoxItem>("UI_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBoxItem1");
            UI_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBoxItem2 = CreateNamed<ComboBoxItem>("UI_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBoxItem2");
            UI_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBoxItem3 = CreateNamed<ComboBoxItem>("UI_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBoxItem3");
            UI_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBoxItem4 = CreateNamed<ComboBoxItem>("UI_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBoxItem4");
            UI_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBoxItem5 = CreateNamed<ComboBoxItem>("UI_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBoxItem5");
            UI_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBoxItem6 = CreateNamed<ComboBoxItem>("UI_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBoxItem6");
            UI_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBoxItem7 = CreateNamed<ComboBoxItem>("UI_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBoxItem7");
            UI_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBoxItem8 = CreateNamed<ComboBoxItem>("UI_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBoxItem8");

            // 主体区域 导航
            UI_MainWindow_BodyArea = CreateNamed<Grid>("UI_MainWindow_BodyArea");
            // The navigation strip's status filter block and its three toggles are looked up here.
            // The sort combo box is fetched below.
            UI_MainWindow_BodyArea_NaviBlock_StatusFilterBlock = CreateNamed<StackPanel>("UI_MainWindow_BodyArea_NaviBlock_StatusFilterBlock");
            UI_MainWindow_BodyArea_NaviBlock_StatusFilterBlock_AllFontToggleButton = CreateNamed<ToggleButton>("UI_MainWindow_BodyArea_NaviBlock_StatusFilterBlock_AllFontToggleButton");
            // All, Loaded and NotLoaded share one Click handler and have no Checked handler.
            // Setting their IsChecked from code runs nothing here; only a user click does, and by
            // then IsChecked already holds the new value.
            UI_MainWindow_BodyArea_NaviBlock_StatusFilterBlock_AllFontToggleButton.Click += EV_MainWindow_BodyArea_NaviBlock_StatusFilterBlock_StatusFilterToggleButton_Click;
            UI_MainWindow_BodyArea_NaviBlock_StatusFilterBlock_LoadedFontToggleButton = CreateNamed<ToggleButton>("UI_MainWindow_BodyArea_NaviBlock_StatusFilterBlock_LoadedFontToggleButton");
            UI_MainWindow_BodyArea_NaviBlock_StatusFilterBlock_LoadedFontToggleButton.Click += EV_MainWindow_BodyArea_NaviBlock_StatusFilterBlock_StatusFilterToggleButton_Click;
            UI_MainWindow_BodyArea_NaviBlock_StatusFilterBlock_NotLoadedFontToggleButton = CreateNamed<ToggleButton>("UI_MainWindow_BodyArea_NaviBlock_StatusFilterBlock_NotLoadedFontToggleButton");
            UI_MainWindow_BodyArea_NaviBlock_StatusFilterBlock_NotLoadedFontToggleButton.Click += EV_MainWindow_BodyArea_NaviBlock_StatusFilterBlock_StatusFilterToggleButton_Click;
            UI_MainWindow_BodyArea_NaviBlock_StatusFilterBlock_SeparateLine = CreateNamed<Line>("UI_MainWindow_BodyArea_NaviBlock_StatusFilterBlock_SeparateLine");
            UI_MainWindow_BodyArea_NaviBlock_StatusFilterBlock_SortMethodComboBox = CreateNamed<ComboBox>("UI_MainWindow_BodyArea_NaviBlock_StatusFilterBlock_SortMethodComboBox");
            // The sort combo box has a SelectionChanged handler and also a MouseUp handler.
            // MouseUp fires for any mouse button released over the box, apart from a change of
            // selection.
            UI_MainWindow_BodyArea_NaviBlock_StatusFilterBlock_SortMethodComboBox.SelectionChanged += EV_MainWindow_BodyArea_NaviBlock_StatusFilterBlock_SortMethodComboBox_SelectionChanged;
            UI_MainWindow_BodyArea_NaviBlock_StatusFilterBlock_SortMethodComboBox.MouseUp += EV_MainWindow_BodyArea_NaviBlock_StatusFilterBlock_SortMethodComboBox_MouseUp;
            UI_MainWindow_BodyArea_NaviBlock_PageControlBlock = CreateNamed<StackPanel>("UI_MainWindow_BodyArea_NaviBlock_PageControlBlock");
            // Each page toggle has only a Checked handler. Checking one, by click or from code,
            // runs that page's handler. Unchecking raises nothing here, so pressing the toggle
            // that is already checked leaves it unchecked without calling any handler.
            UI_MainWindow_BodyArea_NaviBlock_PageControlBlock_TutorialPageToggleButton = CreateNamed<ToggleButton>("UI_MainWindow_BodyArea_NaviBlock_PageControlBlock_TutorialPageToggleButton");
            UI_MainWindow_BodyArea_NaviBlock_PageControlBlock_TutorialPageToggleButton.Checked += EV_MainWindow_BodyArea_NaviBlock_PageControlBlock_TutorialPageToggleButton_Checked;
            UI_MainWindow_BodyArea_NaviBlock_PageControlBlock_SettingPageToggleButton = CreateNamed<ToggleButton>("UI_MainWindow_BodyArea_NaviBlock_PageControlBlock_SettingPageToggleButton");
            UI_MainWindow_BodyArea_NaviBlock_PageControlBlock_SettingPageToggleButton.Checked += EV_MainWindow_BodyArea_NaviBlock_PageControlBlock_SettingPageToggleButton_Checked;
            UI_MainWindow_BodyArea_NaviBlock_PageControlBlock_NewsPageToggleButton = CreateNamed<ToggleButton>("UI_MainWindow_BodyArea_NaviBlock_PageControlBlock_NewsPageToggleButton");
            UI_MainWindow_BodyArea_NaviBlock_PageControlBlock_NewsPageToggleButton.Checked += EV_MainWindow_BodyArea_NaviBlock_PageControlBlock_NewsPageToggleButton_Checked;
            UI_MainWindow_BodyArea_NaviBlock_PageControlBlock_OrderPageToggleButton = CreateNamed<ToggleButton>("UI_MainWindow_BodyArea_NaviBlock_PageControlBlock_OrderPageToggleButton");
            UI_MainWindow_BodyArea_NaviBlock_PageControlBlock_OrderPageToggleButton.Checked += EV_MainWindow_BodyArea_NaviBlock_PageControlBlock_OrderPageToggleButton_Checked;
            UI_MainWindow_BodyArea_NaviBlock_PageControlBlock_MemberPageToggleButton = CreateNamed<ToggleButton>("UI_MainWindow_BodyArea_NaviBlock_PageControlBlock_MemberPageToggleButton");
            UI_MainWindow_BodyArea_NaviBlock_PageControlBlock_MemberPageToggleButton.Checked += EV_MainWindow_BodyArea_NaviBlock_PageControlBlock_MemberPageToggleButton_Checked;

            // 设置页
            UI_MainWindow_BodyArea_SettingPage = CreateNamed<Grid>("UI_MainWindow_BodyArea_SettingPage");
            UI_MainWindow_BodyArea_SettingPage_PageTitleBlock = CreateNamed<DockPanel>("UI_MainWindow_BodyArea_SettingPage_PageTitleBlock");
            UI_MainWindow_BodyArea_SettingPage_PageTitleBlock_PageTitleLabel = CreateNamed<Label>("UI_MainWindow_BodyArea_SettingPage_PageTitleBlock_PageTitleLabel");
            UI_MainWindow_BodyArea_SettingPage_SettingList_Scroll = CreateNamed<ScrollViewer>("UI_MainWindow_BodyArea_SettingPage_SettingList_Scroll");
            UI_MainWindow_BodyArea_SettingPage_SettingList = CreateNamed<ItemsControl>("UI_MainWindow_BodyArea_SettingPage_SettingList");
            UI_MainWindow_BodyArea_SettingPage_SettingList_LanguageSettingItem_Border = CreateNamed<Border>("UI_MainWindow_BodyArea_SettingPage_SettingList_LanguageSettingItem_Border");
            UI_MainWindow_BodyArea_SettingPage_SettingList_LanguageSettingItem = CreateNamed<Grid>("UI_MainWindow_BodyArea_SettingPage_SettingList_LanguageSettingItem");
            UI_MainWindow_BodyArea_SettingPage_SettingList_LanguageSettingItem_NameTextBlock = CreateNamed<TextBlock>("UI_MainWindow_BodyArea_SettingPage_SettingList_LanguageSettingItem_NameTextBlock");
            UI_MainWindow_BodyArea_SettingPage_SettingList_LanguageSettingItem_ValueComboBox = CreateNamed<ComboBox>("UI_MainWindow_BodyArea_SettingPage_SettingList_LanguageSettingItem_ValueComboBox");
            // The language combo box reacts to SelectionChanged, so assigning its selection from
            // code, for example to show the stored choice, also runs this handler.
            UI_MainWindow_BodyArea_SettingPage_SettingList_LanguageSettingItem_ValueComboBox.SelectionChanged += EV_MainWindow_BodyArea_SettingPage_SettingList_LanguageSettingItem_SelectionChanged;
            UI_MainWindow_BodyArea_SettingPage_SettingList_ImportSettingItem_Border = CreateNamed<Border>("UI_MainWindow_BodyArea_SettingPage_SettingList_ImportSettingItem_Border");
            UI_MainWindow_BodyArea_SettingPage_SettingList_ImportSettingItem = CreateNamed<Grid>("UI_MainWindow_BodyArea_SettingPage_SettingList_ImportSettingItem");
            UI_MainWindow_BodyArea_SettingPage_SettingList_ImportSettingItem_NameTextBlock = CreateNamed<TextBlock>("UI_MainWindow_BodyArea_SettingPage_SettingList_ImportSettingItem_NameTextBlock");
            UI_MainWindow_BodyArea_SettingPage_SettingList_ImportSettingItem_ValueTextBlock = CreateNamed<TextBlock>("UI_MainWindow_BodyArea_SettingPage_SettingList_ImportSettingItem_ValueTextBlock");
            UI_MainWindow_BodyArea_SettingPage_SettingList_ImportSettingItem_RunButton = CreateNamed<Button>("UI_MainWindow_BodyArea_SettingPage_SettingList_ImportSettingItem_RunButton");
            // The setting rows' run buttons and switch toggles use PreviewMouseUp rather than
            // Click. The event tunnels down from the window and is raised for any mouse button,
            // before the control handles the release itself. Space or Enter raise Click but not
            // this event, so keyboard activation does not reach these handlers.
            UI_MainWindow_BodyArea_SettingPage_SettingList_ImportSettingItem_RunButton.PreviewMouseUp += EV_MainWindow_BodyArea_SettingPage_SettingList_ImportSettingItem_RunButton_PreviewMouseUp;
            UI_MainWindow_BodyArea_SettingPage_SettingList_ThemeSettingItem_Border = CreateNamed<Border>("UI_MainWindow_BodyArea_SettingPage_SettingList_ThemeSettingItem_Border");
            UI_MainWindow_BodyArea_SettingPage_SettingList_ThemeSettingItem = CreateNamed<Grid>("UI_MainWindow_BodyArea_SettingPage_SettingList_ThemeSettingItem");
            UI_MainWindow_BodyArea_SettingPage_SettingList_ThemeSettingItem_NameTextBlock = CreateNamed<TextBlock>("UI_MainWindow_BodyArea_SettingPage_SettingList_ThemeSettingItem_NameTextBlock");
            UI_MainWindow_BodyArea_SettingPage_SettingList_ThemeSettingItem_ValueTextBlock = CreateNamed<TextBlock>("UI_MainWindow_BodyArea_SettingPage_SettingList_ThemeSettingItem_ValueTextBlock");
            UI_MainWindow_BodyArea_SettingPage_SettingList_ThemeSettingItem_SwitchToggleButton = CreateNamed<ToggleButton>("UI_MainWindow_BodyArea_SettingPage_SettingList_ThemeSettingItem_SwitchToggleButton");
            // On the switch toggles, PreviewMouseUp runs before the toggle handles the release
            // that flips IsChecked. The handler reads the state from before the click: a switch
            // showing off reads false here, even though this same click then turns it on.
            UI_MainWindow_BodyArea_SettingPage_SettingList_ThemeSettingItem_SwitchToggleButton.PreviewMouseUp += EV_MainWindow_BodyArea_SettingPage_SettingList_ThemeSettingItem_SwitchToggleButton_PreviewMouseUp;
            UI_MainWindow_BodyArea_SettingPage_SettingList_StartUpSettingItem_Border = CreateNamed<Border>("UI_MainWindow_BodyArea_SettingPage_SettingList_StartUpSettingItem_Border");
            UI_MainWindow_BodyArea_SettingPage_SettingList_StartUpSettingItem = CreateNamed<Grid>("UI_MainWindow_BodyArea_SettingPage_SettingList_StartUpSettingItem");
            UI_MainWindow_BodyArea_SettingPage_SettingList_StartUpSettingItem_NameTextBlock = CreateNamed<TextBlock>("UI_MainWindow_BodyArea_SettingPage_SettingList_StartUpSettingItem_NameTextBlock");
            UI_MainWindow_BodyArea_SettingPage_SettingList_StartUpSettingItem_ValueTextBlock = CreateNamed<TextBlock>("UI_MainWindow_BodyArea_SettingPage_SettingList_StartUpSettingItem_ValueTextBlock");
            UI_MainWindow_BodyArea_SettingPage_SettingList_StartUpSettingItem_SwitchToggleButton = CreateNamed<ToggleButton>("UI_MainWindow_BodyArea_SettingPage_SettingList_StartUpSettingItem_SwitchToggleButton");
            // The start-up switch follows the same PreviewMouseUp pattern as the theme switch,
            // including reading IsChecked as it was before the click.
            UI_MainWindow_BodyArea_SettingPage_SettingList_StartUpSettingItem_SwitchToggleButton.PreviewMouseUp += EV_MainWindow_BodyArea_SettingPage_SettingList_StartUpSettingItem_SwitchToggleButton_PreviewMouseUp;
            UI_MainWindow_BodyArea_SettingPage_SettingList_NetworkSettingItem_Border = CreateNamed<Border>("UI_MainWindow_BodyArea_SettingPage_SettingList_NetworkSettingItem_Border");
            UI_MainWindow_BodyArea_SettingPage_SettingList_NetworkSettingItem = CreateNamed<Grid>("UI_MainWindow_BodyArea_SettingPage_SettingList_NetworkSettingItem");
            UI_MainWindow_BodyArea_SettingPage_SettingList_NetworkSettingItem_NameTextBlock = CreateNamed<TextBlock>("UI_MainWindow_BodyArea_SettingPage_SettingList_NetworkSettingItem_NameTextBlock");
            UI_MainWindow_BodyArea_SettingPage_SettingList_NetworkSettingItem_ValueTextBlock = CreateNamed<TextBlock>("UI_MainWindow_BodyArea_SettingPage_SettingList_NetworkSettingItem_ValueTextBlock");
            UI_MainWindow_BodyArea_SettingPage_SettingList_NetworkSettingItem_RunButton = CreateNamed<Button>("UI_MainWindow_BodyArea_SettingPage_SettingList_NetworkSettingItem_RunButton");
            // The network row's run button uses the same PreviewMouseUp hook, so a right or middle
            // release over it also runs the handler.
            UI_MainWindow_BodyArea_SettingPage_SettingList_NetworkSettingItem_RunButton.PreviewMouseUp += EV_MainWindow_BodyArea_SettingPage_SettingList_NetworkSettingItem_RunButton_PreviewMouseUp;
            UI_MainWindow_BodyArea_SettingPage_SettingList_CacheSettingItem_Border = CreateNamed<Border>("UI_MainWindow_BodyArea_SettingPage_SettingList_CacheSettingItem_Border");
            UI_MainWindow_BodyArea_SettingPage_SettingList_CacheSettingItem = CreateNamed<Grid>("UI_MainWindow_BodyArea_SettingPage_SettingList_CacheSettingItem");
            UI_MainWindow_BodyArea_SettingPage_SettingList_CacheSettingItem_NameTextBlock = CreateNamed<TextBlock>("UI_MainWindow_BodyArea_SettingPage_SettingList_CacheSettingItem_NameTextBlock");
            UI_MainWindow_BodyArea_SettingPage_SettingList_CacheSettingItem_ValueTextBlock = CreateNamed<TextBlock>("UI_MainWindow_BodyArea_SettingPage_SettingList_CacheSettingItem_ValueTextBlock");
            UI_MainWindow_BodyArea_SettingPage_SettingList_CacheSettingItem_RunButton = CreateNamed<Button>("UI_MainWindow_BodyArea_SettingPage_SettingList_CacheSettingItem_RunButton");
            // The cache row's run button uses the same PreviewMouseUp hook as the import and
            // network rows.
            UI_MainWindow_BodyArea_SettingPage_SettingList_CacheSettingItem_RunButton.PreviewMouseUp += EV_MainWindow_BodyArea_SettingPage_SettingList_CacheSettingItem_RunButton_PreviewMouseUp;
            UI_MainWindow_BodyArea_SettingPage_SettingList_NotifySettingItem_Border = CreateNamed<Border>("UI_MainWindow_BodyArea_SettingPage_SettingList_NotifySettingItem_Border");
            UI_MainWindow_BodyArea_SettingPage_SettingList_NotifySettingItem = CreateNamed<Grid>("UI_MainWindow_BodyArea_SettingPage_SettingList_NotifySettingItem");
            UI_MainWindow_BodyArea_SettingPage_SettingList_NotifySettingItem_NameTextBlock = CreateNamed<TextBlock>("UI_MainWindow_BodyArea_SettingPage_SettingList_NotifySettingItem_NameTextBlock");
            UI_MainWindow_BodyArea_SettingPage_SettingList_NotifySettingItem_ValueTextBlock = CreateNamed<TextBlock>("UI_MainWindow_BodyArea_SettingPage_SettingList_NotifySettingItem_ValueTextBlock");
            UI_MainWindow_BodyArea_SettingPage_SettingList_NotifySettingItem_SwitchToggleButton = CreateNamed<ToggleButton>("UI_MainWindow_BodyArea_SettingPage_SettingList_NotifySettingItem_SwitchToggleButton");
            // The notify switch follows the same pattern. The detail text box named next gets no
            // handler here, so edits in it trigger nothing from this method.
            UI_MainWindow_BodyArea_SettingPage_SettingList_NotifySettingItem_SwitchToggleButton.PreviewMouseUp += EV_MainWindow_BodyArea_SettingPage_SettingList_NotifySettingItem_SwitchToggleButton_PreviewMouseUp;
            UI_MainWindow_BodyArea_SettingPage_SettingList_NotifySettingItem_DetailValueTextBox = CreateNamed<TextBox>("UI_MainWindow_BodyArea_SettingPage_SettingList_NotifySettingItem_DetailValueTextBox");
            // The analysis item is fetched as a Button, not as a Border and Grid row like the
            // others. No event is subscribed on it here.
            UI_MainWindow_BodyArea_SettingPage_SettingList_AnalysisSettingItem = CreateNamed<Button>("UI_MainWindow_BodyArea_SettingPage_SettingList_AnalysisSettingItem");

            // 资讯页
            UI_MainWindow_BodyArea_NewsPage = CreateNamed<Grid>("UI_MainWindow_BodyArea_NewsPage");
            UI_MainWindow_BodyArea_NewsPage_PageTitleBlock = CreateNamed<DockPanel>("UI_MainWindow_BodyArea_NewsPage_PageTitleBlock");
            UI_MainWindow_BodyArea_NewsPage_PageTitleBlock_PageTitleLabel = CreateNamed<Label>("UI_MainWindow_BodyArea_NewsPage_PageTitleBlock_PageTitleLabel");
            // CreateNamed requires a public parameterless constructor and a FrameworkElement base,
            // so OBVERO_TwoPicToggleButton must keep both for this line to compile. Its MouseUp
            // switches the news list between the text and picture item templates.
            UI_MainWindow_BodyArea_NewsPage_PageTitleBlock_ViewModeButton = CreateNamed<OBVERO_TwoPicToggleButton>("UI_MainWindow_BodyArea_NewsPage_PageTitleBlock_ViewModeButton");
            // MouseUp is raised for a release of any mouse button over the view mode button, so
            // right and middle releases reach the same handler as a left one.
            UI_MainWindow_BodyArea_NewsPage_PageTitleBlock_ViewModeButton.MouseUp += EV_MainWindow_BodyArea_NewsPage_PageTitleBlock_ViewModeButton_MouseUp;
            UI_MainWindow_BodyArea_NewsPage_NewsList_Scroll = CreateNamed<ScrollViewer>("UI_MainWindow_BodyArea_NewsPage_NewsList_Scroll");
            // The news list is an ItemsControl. Its items come from its Items or ItemsSource, and
            // the item template it uses is what the view mode handler switches.
            UI_MainWindow_BodyArea_NewsPage_NewsList = CreateNamed<ItemsControl>("UI_MainWindow_BodyArea_NewsPage_NewsList");

            // 订单页
            UI_MainWindow_BodyArea_OrderPage = CreateNamed<Grid>("UI_MainWindow_BodyArea_OrderPage");
            UI_MainWindow_BodyArea_OrderPage_PageTitleLabel = CreateNamed<Label>("UI_MainWindow_BodyArea_OrderPage_PageTitleLabel");
            UI_MainWindow_BodyArea_OrderPage_PageControlBlock_Border = CreateNamed<Border>("UI_MainWindow_BodyArea_OrderPage_PageControlBlock_Border");
            UI_MainWindow_BodyArea_OrderPage_PageControlBlock = CreateNamed<StackPanel>("UI_MainWindow_BodyArea_OrderPage_PageControlBlock");
            UI_MainWindow_BodyArea_OrderPage_PageControlBlock_RefreshButton = CreateNamed<Button>("UI_MainWindow_BodyArea_OrderPage_PageControlBlock_RefreshButton");
            // Click on Button comes from a left release or from the keyboard, never from the right
            // button. The separate MouseRightButtonUp subscription gives a right release its own
            // action on the same refresh button.
            UI_MainWindow_BodyArea_OrderPage_PageControlBlock_RefreshButton.Click += EV_MainWindow_BodyArea_OrderPage_PageTitleBlock_RefreshButton_Click;
            UI_MainWindow_BodyArea_OrderPage_PageControlBlock_RefreshButton.MouseRightButtonUp += EV_MainWindow_BodyArea_OrderPage_PageTitleBlock_RefreshButton_MouseRightButtonUp;
            UI_MainWindow_BodyArea_OrderPage_PageControlBlick_SplitLine = CreateNamed<Line>("UI_MainWindow_BodyArea_OrderPage_PageControlBlick_SplitLine");
            UI_MainWindow_BodyArea_OrderPage_PageControlBlock_WebsiteButton = CreateNamed<Button>("UI_MainWindow_BodyArea_OrderPage_PageControlBlock_WebsiteButton");
            // The website button has only a Click handler, so it responds to a left click or to
            // the keyboard when focused.
            UI_MainWindow_BodyArea_OrderPage_PageControlBlock_WebsiteButton.Click += EV_MainWindow_BodyArea_OrderPage_PageTitleBlock_WebsiteButton_Click;
            UI_MainWindow_BodyArea_OrderPage_PageControlBlock_AutoActivateButton = CreateNamed<ToggleButton>("UI_MainWindow_BodyArea_OrderPage_PageControlBlock_AutoActivateButton");
            // Auto-activate is the one toggle here with both Checked and Unchecked handlers, so
            // its state is acted on in both directions, including when IsChecked is set from code.
            // Assigning true to a toggle that is already checked raises neither event.
            UI_MainWindow_BodyArea_OrderPage_PageControlBlock_AutoActivateButton.Checked += EV_MainWindow_BodyArea_OrderPage_PageTitleBlock_AutoActivateButton_Checked;
            UI_MainWindow_BodyArea_OrderPage_PageControlBlock_AutoActivateButton.Unchecked += EV_MainWindow_BodyArea_OrderPage_PageTitleBlock_AutoActivateButton_Unchecked;
            UI_MainWindow_BodyArea_OrderPage_OrderList_Scroll = CreateNamed<ScrollViewer>("UI_MainWindow_BodyArea_OrderPage_OrderList_Scroll");
            UI_MainWindow_BodyArea_OrderPage_OrderList = CreateNamed<ItemsControl>("UI_MainWindow_BodyArea_OrderPage_OrderList");
            // The order page's top mask and its loading image are only named. Showing or hiding
            // them around a refresh is done through these fields.
            UI_MainWindow_BodyArea_OrderPage_TopMask = CreateNamed<Border>("UI_MainWindow_BodyArea_OrderPage_TopMask");
            UI_MainWindow_BodyArea_OrderPage_TopMask_LoadingImage = CreateNamed<Image>("UI_MainWindow_BodyArea_OrderPage_TopMask_LoadingImage");

            // 会员页
            UI_MainWindow_BodyArea_MemberPage = CreateNamed<Grid>("UI_MainWindow_BodyArea_MemberPage");
            UI_MainWindow_BodyArea_MemberPage_PageTitleBlock = CreateNamed<DockPanel>("UI_MainWindow_BodyArea_MemberPage_PageTitleBlock");
            UI_MainWindow_BodyArea_MemberPage_PageTitleBlock_PageTitleLabel = CreateNamed<Label>("UI_MainWindow_BodyArea_MemberPage_PageTitleBlock_PageTitleLabel");
            UI_MainWindow_BodyArea_MemberPage_MemberImage = CreateNamed<Image>("UI_MainWindow_BodyArea_MemberPage_MemberImage");
            UI_MainWindow_BodyArea_MemberPage_InfoList_Scroll = CreateNamed<ScrollViewer>("UI_MainWindow_BodyArea_MemberPage_InfoList_Scroll");
            UI_MainWindow_BodyArea_MemberPage_InfoList = CreateNamed<ItemsControl>("UI_MainWindow_BodyArea_MemberPage_InfoList");
            UI_MainWindow_BodyArea_MemberPage_InfoList_AccountRow_Border = CreateNamed<Border>("UI_MainWindow_BodyArea_MemberPage_InfoList_AccountRow_Border");
            UI_MainWindow_BodyArea_MemberPage_InfoList_AccountRow = CreateNamed<Grid>("UI_MainWindow_BodyArea_MemberPage_InfoList_AccountRow");
            // The device nickname row has name, value and edit text blocks. None of them gets an
            // event in this method.
            UI_MainWindow_BodyArea_MemberPage_InfoList_DeviceNicknameItem = CreateNamed<Grid>("UI_MainWindow_BodyArea_MemberPage_InfoList_DeviceNicknameItem");
            UI_MainWindow_BodyArea_MemberPage_InfoList_DeviceNicknameItem_NameTextBlock = CreateNamed<TextBlock>("UI_MainWindow_BodyArea_MemberPage_InfoList_DeviceNicknameItem_NameTextBlock");
            UI_MainWindow_BodyArea_MemberPage_InfoList_DeviceNicknameItem_ValueTextBlock = CreateNamed<TextBlock>("UI_MainWindow_BodyArea_MemberPage_InfoList_DeviceNicknameItem_ValueTextBlock");
            UI_MainWindow_BodyArea_MemberPage_InfoList_DeviceNicknameItem_EditTextBlock = CreateNamed<TextBlock>("UI_MainWindow_BodyArea_MemberPage_InfoList_DeviceNicknameItem_EditTextBlock");
            UI_MainWindow_BodyArea_MemberPage_InfoList_AccountItem = CreateNamed<Grid>("UI_MainWindow_BodyArea_MemberPage_InfoList_AccountItem");
            UI_MainWindow_BodyArea_MemberPage_InfoList_AccountItem_NameTextBlock = CreateNamed<TextBlock>("UI_MainWindow_BodyArea_MemberPage_InfoList_AccountItem_NameTextBlock");
            UI_MainWindow_BodyArea_MemberPage_InfoList_AccountItem_ValueTextBlock = CreateNamed<TextBlock>("UI_MainWindow_BodyArea_MemberPage_InfoList_AccountItem_ValueTextBlock");
            UI_MainWindow_BodyArea_MemberPage_InfoList_LogOutButton = CreateNamed<Button>("UI_MainWindow_BodyArea_MemberPage_InfoList_LogOutButton");
            // Log out is an ordinary Click, so it can also be triggered from the keyboard when the
            // button has focus.
            UI_MainWindow_BodyArea_MemberPage_InfoList_LogOutButton.Click += EV_MainWindow_BodyArea_MemberPage_InfoList_LogOutButton_Click;
            UI_MainWindow_BodyArea_MemberPage_InfoList_ManualItem = CreateNamed<Grid>("UI_MainWindow_BodyArea_MemberPage_InfoList_ManualItem");
            UI_MainWindow_BodyArea_MemberPage_InfoList_ManualItem_NameTextBlock = CreateNamed<TextBlock>("UI_MainWindow_BodyArea_MemberPage_InfoList_ManualItem_NameTextBlock");
            UI_MainWindow_BodyArea_MemberPage_InfoList_ManualItem_ValueTextBlock = CreateNamed<TextBlock>("UI_MainWindow_BodyArea_MemberPage_InfoList_ManualItem_ValueTextBlock");
            // A TextBlock has no Click event, so this link-like text uses MouseUp. It fires for a
            // release of any mouse button over the text block, wherever the press began.
            UI_MainWindow_BodyArea_MemberPage_InfoList_ManualItem_ValueTextBlock.MouseUp += EV_MainWindow_BodyArea_MemberPage_InfoList_ManualItem_ValueTextBlock_MouseUp;
            UI_MainWindow_BodyArea_MemberPage_InfoList_VersionItem = CreateNamed<Grid>("UI_MainWindow_BodyArea_MemberPage_InfoList_VersionItem");
            UI_MainWindow_BodyArea_MemberPage_InfoList_VersionItem_NameTextBlock = CreateNamed<TextBlock>("UI_MainWindow_BodyArea_MemberPage_InfoList_VersionItem_NameTextBlock");
            UI_MainWindow_BodyArea_MemberPage_InfoList_VersionItem_ValueTextBlock = CreateNamed<TextBlock>("UI_MainWindow_BodyArea_MemberPage_InfoList_VersionItem_ValueTextBlock");
            UI_MainWindow_BodyArea_MemberPage_InfoList_VersionItem_CheckLinkTextBlock = CreateNamed<TextBlock>("UI_MainWindow_BodyArea_MemberPage_InfoList_VersionItem_CheckLinkTextBlock");
            // The version row's check and history links use the same MouseUp pattern as the manual
            // link, each with its own handler.
            UI_MainWindow_BodyArea_MemberPage_InfoList_VersionItem_CheckLinkTextBlock.MouseUp += EV_MainWindow_BodyArea_MemberPage_InfoList_VersionItem_CheckLinkTextBlock_MouseUp;
            UI_MainWindow_BodyArea_MemberPage_InfoList_VersionItem_HistoryLinkTextBlock = CreateNamed<TextBlock>("UI_MainWindow_BodyArea_MemberPage_InfoList_VersionItem_HistoryLinkTextBlock");
            UI_MainWindow_BodyArea_MemberPage_InfoList_VersionItem_HistoryLinkTextBlock.MouseUp += EV_MainWindow_BodyArea_MemberPage_InfoList_VersionItem_HistoryLinkTextBlock_MouseUp;
            UI_MainWindow_BodyArea_MemberPage_InfoList_ContactItem = CreateNamed<Grid>("UI_MainWindow_BodyArea_MemberPage_InfoList_ContactItem");
            UI_MainWindow_BodyArea_MemberPage_InfoList_ContactItem_NameTextBlock = CreateNamed<TextBlock>("UI_MainWindow_BodyArea_MemberPage_InfoList_ContactItem_NameTextBlock");
            UI_MainWindow_BodyArea_MemberPage_InfoList_ContactItem_ValueTextBlock = CreateNamed<TextBlock>("UI_MainWindow_BodyArea_MemberPage_InfoList_ContactItem_ValueTextBlock");
            UI_MainWindow_BodyArea_MemberPage_InfoList_FeedbackItem = CreateNamed<Grid>("UI_MainWindow_BodyArea_MemberPage_InfoList_FeedbackItem");
            UI_MainWindow_BodyArea_MemberPage_InfoList_FeedbackItem_NameTextBlock = CreateNamed<TextBlock>("UI_MainWindow_BodyArea_MemberPage_InfoList_FeedbackItem_NameTextBlock");
            UI_MainWindow_BodyArea_MemberPage_InfoList_FeedbackItem_ValueTextBlock = CreateNamed<TextBlock>("UI_MainWindow_BodyArea_MemberPage_InfoList_FeedbackItem_ValueTextBlock");
            UI_MainWindow_BodyArea_MemberPage_InfoList_FeedbackItem_MessageTextBox_Border = CreateNamed<Border>("UI_MainWindow_BodyArea_MemberPage_InfoList_FeedbackItem_MessageTextBox_Border");
            // The feedback message box has no handler here. Its text is read only when something,
            // such as the run button's Click handler, reads it.
            UI_MainWindow_BodyArea_MemberPage_InfoList_FeedbackItem_MessageTextBox = CreateNamed<TextBox>("UI_MainWindow_BodyArea_MemberPage_InfoList_FeedbackItem_MessageTextBox");
            UI_MainWindow_BodyArea_MemberPage_InfoList_FeedbackItem_RunButton = CreateNamed<Button>("UI_MainWindow_BodyArea_MemberPage_InfoList_FeedbackItem_RunButton");
            // Sending feedback runs on Click, so it responds to a left click or the keyboard, not
            // to a right release.
            UI_MainWindow_BodyArea_MemberPage_InfoList_FeedbackItem_RunButton.Click += EV_MainWindow_BodyArea_MemberPage_InfoList_FeedbackItem_RunButton_Click;
            UI_MainWindow_BodyArea_MemberPage_InfoList_CopyrightItem = CreateNamed<Grid>("UI_MainWindow_BodyArea_MemberPage_InfoList_CopyrightItem");
            UI_MainWindow_BodyArea_MemberPage_InfoList_CopyrightItem_NameTextBlock = CreateNamed<TextBlock>("UI_MainWindow_BodyArea_MemberPage_InfoList_CopyrightItem_NameTextBlock");
            UI_MainWindow_BodyArea_MemberPage_InfoList_CopyrightItem_ValueTextBlock = CreateNamed<TextBlock>("UI_MainWindow_BodyArea_MemberPage_InfoList_CopyrightItem_ValueTextBlock");

            // 字体页
            UI_MainWindow_BodyArea_FontPage = CreateNamed<DockPanel>("UI_MainWindow_BodyArea_FontPage");
            UI_MainWindow_BodyArea_FontPage_FontFilterBar_Scroll = CreateNamed<ScrollViewer>("UI_MainWindow_BodyArea_FontPage_FontFilterBar_Scroll");
            UI_MainWindow_BodyArea_FontPage_FontFilterBar = CreateNamed<StackPanel>("UI_MainWindow_BodyArea_FontPage_FontFilterBar");
            UI_MainWindow_BodyArea_FontPage_FontFilterBar_BasicSectionTitleLabel_Border = CreateNamed<Border>("UI_MainWindow_BodyArea_FontPage_FontFilterBar_BasicSectionTitleLabel_Border");
            UI_MainWindow_BodyArea_FontPage_FontFilterBar_BasicSectionTitleLabel = CreateNamed<Label>("UI_MainWindow_BodyArea_FontPage_FontFilterBar_BasicSectionTitleLabel");
            UI_MainWindow_BodyArea_FontPage_FontFilterBar_BasicFilterList = CreateNamed<ItemsControl>("UI_MainWindow_BodyArea_FontPage_FontFilterBar_BasicFilterList");
            // The feeling and advanced section toggles, and the filter bar's expand toggle below
            // them, are named without handlers here, so toggling them runs no code from this
            // method.
            UI_MainWindow_BodyArea_FontPage_FontFilterBar_FeelingSectionTitleToggleButton = CreateNamed<ToggleButton>("UI_MainWindow_BodyArea_FontPage_FontFilterBar_FeelingSectionTitleToggleButton");
            UI_MainWindow_BodyArea_FontPage_FontFilterBar_TagFilterList = CreateNamed<ItemsControl>("UI_MainWindow_BodyArea_FontPage_FontFilterBar_TagFilterList");
            UI_MainWindow_BodyArea_FontPage_FontFilterBar_AdvancedSectionTitleToggleButton = CreateNamed<ToggleButton>("UI_MainWindow_BodyArea_FontPage_FontFilterBar_AdvancedSectionTitleToggleButton");
            UI_MainWindow_BodyArea_FontPage_FontFilterBar_AdvancedFilterList = CreateNamed<ItemsControl>("UI_MainWindow_BodyArea_FontPage_FontFilterBar_AdvancedFilterList");
            UI_MainWindow_BodyArea_FontPage_FontFilterBarExpandToggleButton = CreateNamed<ToggleButton>("UI_MainWindow_BodyArea_FontPage_FontFilterBarExpandToggleButton");
            UI_MainWindow_BodyArea_FontPage_FontListArea = CreateNamed<Grid>("UI_MainWindow_BodyArea_FontPage_FontListArea");
            UI_MainWindow_BodyArea_FontPage_TotalProgressBar = CreateNamed<ProgressBar>("UI_MainWindow_BodyArea_FontPage_TotalProgressBar");
            // The font list is the one ListView in the window. The other lists are ItemsControls,
            // which have no selection of their own.
            UI_MainWindow_BodyArea_FontPage_FontList = CreateNamed<ListView>("UI_MainWindow_BodyArea_FontPage_FontList");
            UI_MainWindow_BodyArea_FontPage_FontList_TopMask = CreateNamed<Border>("UI_MainWindow_BodyArea_FontPage_FontList_TopMask");
            // The font list's top mask and its loading image are only named, like the order page's
            // mask.
            UI_MainWindow_BodyArea_FontPage_FontList_TopMask_LoadingImage = CreateNamed<Image>("UI_MainWindow_BodyArea_FontPage_FontList_TopMask_LoadingImage");

            // 登录布局
            UI_MainWindow_LogInLayout = CreateNamed<Grid>("UI_MainWindow_LogInLayout");
            // The login layout gets the same press, move, release and leave set as the title area,
            // so the gesture also works while the login screen is shown.
            UI_MainWindow_LogInLayout.MouseLeftButtonDown += EV_MainWindow_LogInLayout_MouseLeftButtonDown;
            UI_MainWindow_LogInLayout.MouseLeftButtonUp += EV_MainWindow_LogInLayout_MouseLeftButtonUp;
            UI_MainWindow_LogInLayout.MouseLeave += EV_MainWindow_LogInLayout_MouseLeave;
            UI_MainWindow_LogInLayout.MouseMove += EV_MainWindow_LogInLayout_MouseMove;
            UI_LogInLayout_TopArea = CreateNamed<Grid>("UI_LogInLayout_TopArea");
            UI_LogInLayout_TopArea_AppTitleIcon = CreateNamed<Image>("UI_LogInLayout_TopArea_AppTitleIcon");
            UI_LogInLayout_TopArea_FunctionBlock = CreateNamed<StackPanel>("UI_LogInLayout_TopArea_FunctionBlock");
            UI_LogInLayout_TopArea_FunctionBlock_NetworkButton = CreateNamed<Button>("UI_LogInLayout_TopArea_FunctionBlock_NetworkButton");
            // The network and tutorial buttons on the login screen have their own Click handlers,
            // separate from anything on the main layout.
            UI_LogInLayout_TopArea_FunctionBlock_NetworkButton.Click += EV_MainWindow_LogInLayout_TopArea_FunctionBlock_NetworkButton_Click;
            UI_LogInLayout_TopArea_FunctionBlock_TutorialButton = CreateNamed<Button>("UI_LogInLayout_TopArea_FunctionBlock_TutorialButton");
            UI_LogInLayout_TopArea_FunctionBlock_TutorialButton.Click += EV_MainWindow_LogInTopArea_FunctionBlock_TutorialButton_Click;
            UI_LogInLayout_TopArea_SystemBlock = CreateNamed<StackPanel>("UI_LogInLayout_TopArea_SystemBlock");
            UI_LogInLayout_TopArea_SystemBlock_MinimizeButton = CreateNamed<Button>("UI_LogInLayout_TopArea_SystemBlock_MinimizeButton");
            // The login screen's minimize, maximize and close buttons have separate handlers from
            // the main top area's system buttons, even though both sets stand for the same window
            // actions.
            UI_LogInLayout_TopArea_SystemBlock_MinimizeButton.Click += EV_MainWindow_LogInTopArea_SystemBlock_MinimizeButton_Click;
            UI_LogInLayout_TopArea_SystemBlock_MaximizeButton = CreateNamed<Button>("UI_LogInLayout_TopArea_SystemBlock_MaximizeButton");
            UI_LogInLayout_TopArea_SystemBlock_MaximizeButton.Click += EV_MainWindow_LogInTopArea_SystemBlock_MaximizeButton_Click;
            UI_LogInLayout_TopArea_SystemBlock_CloseButton = CreateNamed<Button>("UI_LogInLayout_TopArea_SystemBlock_CloseButton");
            UI_LogInLayout_TopArea_SystemBlock_CloseButton.Click += EV_MainWindow_LogInTopArea_SystemBlock_CloseButton_Click;
            UI_LogInLayout_BodyArea = CreateNamed<Grid>("UI_LogInLayout_BodyArea");
            UI_LogInLayout_BodyArea_PageTitleLabel = CreateNamed<Label>("UI_LogInLayout_BodyArea_PageTitleLabel");
            UI_LogInLayout_BodyArea_Email_NameLabel = CreateNamed<Label>("UI_LogInLayout_BodyArea_Email_NameLabel");
            UI_LogInLayout_BodyArea_Email_ValueTextBox = CreateNamed<TextBox>("UI_LogInLayout_BodyArea_Email_ValueTextBox");
            // The email box reacts on key release, once for each key let go, after the text box
            // has already taken the character in.
            UI_LogInLayout_BodyArea_Email_ValueTextBox.PreviewKeyUp += EV_MainWindow_LogInBodyArea_Email_ValueTextBox_PreviewKeyUp;
            UI_LogInLayout_BodyArea_Password_NameLabel = CreateNamed<Label>("UI_LogInLayout_BodyArea_Password_NameLabel");
            UI_LogInLayout_BodyArea_Password_ValueTextBox = CreateNamed<PasswordBox>("UI_LogInLayout_BodyArea_Password_ValueTextBox");
            // The password box reacts on key press instead. PreviewKeyDown arrives before the
            // PasswordBox processes the key and repeats while a key is held, so a handler here can
            // act on a key such as Enter before the box sees it.
            UI_LogInLayout_BodyArea_Password_ValueTextBox.PreviewKeyDown += EV_MainWindow_LogInBodyArea_Password_ValueTextBox_PreviewKeyDown;
            UI_LogInLayout_BodyArea_DeviceNickName_NameLabel = CreateNamed<Label>("UI_LogInLayout_BodyArea_DeviceNickName_NameLabel");
            // The device nickname box is only named, so its text is read only when the login
            // handlers read it.
            UI_LogInLayout_BodyArea_DeviceNickName_ValueTextBox = CreateNamed<TextBox>("UI_LogInLayout_BodyArea_DeviceNickName_ValueTextBox");
            UI_LogInLayout_BodyArea_ExternalLink = CreateNamed<StackPanel>("UI_LogInLayout_BodyArea_ExternalLink");
            UI_LogInLayout_BodyArea_ForgetPasswordLink = CreateNamed<TextBlock>("UI_LogInLayout_BodyArea_ForgetPasswordLink");
            // These two text links react to MouseDown, meaning on the press of any mouse button
            // rather than on release as the member page's links do.
            UI_LogInLayout_BodyArea_ForgetPasswordLink.MouseDown += EV_MainWindow_LogInBodyArea_ForgetPasswordLink_MouseDown;
            UI_LogInLayout_BodyArea_TextSeparator = CreateNamed<Label>("UI_LogInLayout_BodyArea_TextSeparator");
            UI_LogInLayout_BodyArea_RegisterLink = CreateNamed<TextBlock>("UI_LogInLayout_BodyArea_RegisterLink");
            UI_LogInLayout_BodyArea_RegisterLink.MouseDown += EV_MainWindow_LogInBodyArea_RegisterLink_MouseDown;
            UI_LogInLayout_BodyArea_OkButton = CreateNamed<Button>("UI_LogInLayout_BodyArea_OkButton");
            // The OK button runs the login on Click, so the mouse and the keyboard both reach it.
            UI_LogInLayout_BodyArea_OkButton.Click += EV_MainWindow_LogInBodyArea_OkButton_Click;
            UI_LogInLayout_BodyArea_CopyrightText = CreateNamed<Label>("UI_LogInLayout_BodyArea_CopyrightText");

            // 欢迎布局
            UI_MainWindow_HelloLayout = CreateNamed<Grid>("UI_MainWindow_HelloLayout");
            // The hello layout repeats the four-event gesture set, so it works during start-up as
            // well.
            UI_MainWindow_HelloLayout.MouseLeftButtonDown += EV_MainWindow_HelloLayout_MouseLeftButtonDown;
            UI_MainWindow_HelloLayout.MouseLeftButtonUp += EV_MainWindow_HelloLayout_MouseLeftButtonUp;
            UI_MainWindow_HelloLayout.MouseLeave += EV_MainWindow_HelloLayout_MouseLeave;
            UI_MainWindow_HelloLayout.MouseMove += EV_MainWindow_HelloLayout_MouseMove;
            UI_HelloLayout_LeftArea = CreateNamed<Grid>("UI_HelloLayout_LeftArea");
            UI_HelloLayout_LeftArea_AppTitleIcon = CreateNamed<Image>("UI_HelloLayout_LeftArea_AppTitleIcon");
            // The hello layout's progress text, number, unit, bar and job label are only named.
            // Progress reporting writes to them through these fields.
            UI_HelloLayout_LeftArea_ProgressText = CreateNamed<StackPanel>("UI_HelloLayout_LeftArea_ProgressText");
            UI_HelloLayout_LeftArea_ProgressNum = CreateNamed<Label>("UI_HelloLayout_LeftArea_ProgressNum");
            UI_HelloLayout_LeftArea_ProgressUnit = CreateNamed<Label>("UI_HelloLayout_LeftArea_ProgressUnit");
            UI_HelloLayout_LeftArea_ProgressBar = CreateNamed<ProgressBar>("UI_HelloLayout_LeftArea_ProgressBar");
            UI_HelloLayout_LeftArea_ProgressJob = CreateNamed<Label>("UI_HelloLayout_LeftArea_ProgressJob");
            UI_HelloLayout_PicArea = CreateNamed<Image>("UI_HelloLayout_PicArea");

            // 告别布局
            UI_MainWindow_GoodbyeLayout = CreateNamed<Grid>("UI_MainWindow_GoodbyeLayout");
            // The goodbye layout mirrors the hello layout: the same gesture set, and the same
            // named progress elements with no handlers.
            UI_MainWindow_GoodbyeLayout.MouseLeftButtonDown += EV_MainWindow_GoodbyeLayout_MouseLeftButtonDown;
            UI_MainWindow_GoodbyeLayout.MouseLeftButtonUp += EV_MainWindow_GoodbyeLayout_MouseLeftButtonUp;
            UI_MainWindow_GoodbyeLayout.MouseLeave += EV_MainWindow_GoodbyeLayout_MouseLeave;
            UI_MainWindow_GoodbyeLayout.MouseMove += EV_MainWindow_GoodbyeLayout_MouseMove;
            UI_GoodbyeLayout_LeftArea = CreateNamed<Grid>("UI_GoodbyeLayout_LeftArea");
            UI_GoodbyeLayout_LeftArea_AppTitleIcon = CreateNamed<Image>("UI_GoodbyeLayout_LeftArea_AppTitleIcon");
            UI_GoodbyeLayout_LeftArea_ProgressText = CreateNamed<StackPanel>("UI_GoodbyeLayout_LeftArea_ProgressText");
            UI_GoodbyeLayout_LeftArea_ProgressNum = CreateNamed<Label>("UI_GoodbyeLayout_LeftArea_ProgressNum");
            UI_GoodbyeLayout_LeftArea_ProgressUnit = CreateNamed<Label>("UI_GoodbyeLayout_LeftArea_ProgressUnit");
            UI_GoodbyeLayout_LeftArea_ProgressBar = CreateNamed<ProgressBar>("UI_GoodbyeLayout_LeftArea_ProgressBar");
            UI_GoodbyeLayout_LeftArea_ProgressJob = CreateNamed<Label>("UI_GoodbyeLayout_LeftArea_ProgressJob");
            UI_GoodbyeLayout_PicArea = CreateNamed<Image>("UI_GoodbyeLayout_PicArea");

            // 教程弹窗
            UI_MainWindow_TutorialPage_Popup = CreateNamed<Popup>("UI_MainWindow_TutorialPage_Popup");
            // Opened is raised once the popup is on screen. Closed is raised when IsOpen becomes
            // false, whether set from code or closed by the popup itself when StaysOpen is false
            // and the user clicks outside it.
            UI_MainWindow_TutorialPage_Popup.Opened += EV_MainWindow_TutorialPage_Popup_Opened;
            UI_MainWindow_TutorialPage_Popup.Closed += EV_MainWindow_TutorialPage_Popup_Closed;
            UI_MainWindow_TutorialPage_Border = CreateNamed<Border>("UI_MainWindow_TutorialPage_Border");
            // MouseEnter and MouseLeave on the popup's border form a pair. The pointer leaving the
            // popup raises MouseLeave just as leaving an in-window element does.
            UI_MainWindow_TutorialPage_Border.MouseEnter += EV_MainWindow_TutorialPage_Border_MouseEnter;
            UI_MainWindow_TutorialPage_Border.MouseLeave += EV_MainWindow_TutorialPage_Border_MouseLeave;
            UI_MainWindow_TutorialPage = CreateNamed<Grid>("UI_MainWindow_TutorialPage");
            UI_MainWindow_TutorialPage_StepImage = CreateNamed<Image>("UI_MainWindow_TutorialPage_StepImage");
            UI_MainWindow_TutorialPage_PrevButton = CreateNamed<Button>("UI_MainWindow_TutorialPage_PrevButton");
            // Previous and next each have their own Click handler. Their icon paths are only
            // named, so anything that changes an arrow's look, for example at the first or last
            // step, goes through those fields.
            UI_MainWindow_TutorialPage_PrevButton.Click += EV_MainWindow_TutorialPage_PrevButton_Click;
            UI_MainWindow_TutorialPage_PrevButton_IconPath = CreateNamed<Path>("UI_MainWindow_TutorialPage_PrevButton_IconPath");
            UI_MainWindow_TutorialPage_NextButton = CreateNamed<Button>("UI_MainWindow_TutorialPage_NextButton");
            UI_MainWindow_TutorialPage_NextButton.Click += EV_MainWindow_TutorialPage_NextButton_Click;
            UI_MainWindow_TutorialPage_NextButton_IconPath = CreateNamed<Path>("UI_MainWindow_TutorialPage_NextButton_IconPath");

            // 顶层遮罩
            UI_MainWindow_TopMaskRectangle = CreateNamed<Rectangle>("UI_MainWindow_TopMaskRectangle");
            // A Rectangle is hit-tested only where it paints. With no Fill, only its stroke takes
            // the pointer, so this MouseUp handler depends on the mask having a Fill, even a
            // transparent one.
            UI_MainWindow_TopMaskRectangle.MouseUp += EV_MainWindow_TopMaskRectangle_MouseUp;

            // 窗口伸缩
            UI_MainWindow_WestBorderThumb = CreateBorderThumb("UI_MainWindow_WestBorderThumb");
            UI_MainWindow_EastBorderThumb = CreateBorderThumb("UI_MainWindow_EastBorderThumb");
            UI_MainWindow_NorthBorderThumb = CreateBorderThumb("UI_MainWindow_NorthBorderThumb");
            UI_MainWindow_SouthBorderThumb = CreateBorderThumb("UI_MainWindow_SouthBorderThumb");
            UI_MainWindow_NorthWestCornorThumb = CreateBorderThumb("UI_MainWindow_NorthWestCornorThumb");
            UI_MainWindow_NorthEastCornorThumb = CreateBorderThumb("UI_MainWindow_NorthEastCornorThumb");
            UI_MainWindow_SouthWestCornorThumb = CreateBorderThumb("UI_MainWindow_SouthWestCornorThumb");
            UI_MainWindow_SouthEastCornorThumb = CreateBorderThumb("UI_MainWindow_SouthEastCornorThumb");
        }

        /// <summary>
        /// 创建边框伸缩用的 Thumb
        /// </summary>
        private Thumb CreateBorderThumb(string name)
        {
            // Each thumb is fetched and named like every other element before its two handlers are
            // attached.
            Thumb thumb = CreateNamed<Thumb>(name);
            // PreviewMouseDown is raised for any mouse button and tunnels from the window down to
            // the thumb, so it arrives before the thumb handles the press. All eight thumbs share
            // this handler, and the sender is what says which edge or corner was pressed.
            thumb.PreviewMouseDown += EV_MainWindow_BorderThumb_PreviewMouseDown;
            // Thumb captures the mouse on a left press, so PreviewMouseMove keeps arriving while
            // the pointer has left the thumb, until the button is released. That lets a handler
            // follow a resize past the edge of the thumb itself.
            thumb.PreviewMouseMove += EV_MainWindow_BorderThumb_PreviewMouseMove;
            // The thumb is returned so InitializeLayout can store it in its field. The
            // subscriptions stay on the same instance.
            return thumb;
        }

        /// <summary>
        /// 创建带名称的元素
        /// </summary>
        private T CreateNamed<T>(string name) where T : FrameworkElement, new()
        {
            // InitializeComponent has built the tree: the element already in the field of that
            // name is named (and so gets its events here); only a missing one is created.
            T element = GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)?.GetValue(this) as T ?? new T();
            // The lookup covers instance fields that are private or internal, which is how x:Name
            // fields are generated. A public field would not be found. If the field holds an
            // element of another type, the as-cast yields null. In either case a new T is built,
            // and it belongs to no parent and no name scope. Example: for
            // "UI_MainWindow_BodyArea_FontPage_FontList", a field holding a ListView returns that
            // same ListView, which is named again with the same string.
            element.Name = name;
            // The caller assigns the result to the field of the same name. For a reused element
            // this writes the same reference back. For a newly built one, the field from then on
            // points at that new, detached element.
            return element;
        }
    }
}
