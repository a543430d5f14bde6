/*
 * Switches the main WPF window into its signed-in layout, and handles group selection, filter
 * resets, the member info text and the tutorial's previous/next buttons. UI_ShowMainLayout first
 * applies the language and clears the search, status and font filters, then selects the MyFont
 * group. It asks the filter, font, order, news and group helpers to render, then copies config,
 * server and user values into the settings and member pages before revealing the main layout.
 * UI0_ShowFunctionalGroup and UI0_ShowUserGroup follow one pattern: close the navigation pages,
 * clear filters, select one group, restyle and redraw the font list.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace FontManagerClient
{
	public partial class MainWindow : Window
	{
		public void UI_ShowMainLayout()
		{
			ARAP_UserConfig.UC_ChangeLanguage(ARAP_UserConfig.strLanguageCode);
			UI_ResetSearchFilter();
			UI_ResetStatusFilter();
			UI_ResetFontFilter();
			// The font list starts on the MyFont group, and passing an empty id to the group list
			// clears any user-group selection.
			UI_SingleSelectFunctionGroup(ARAP_FontList.FunctionGroupFilter.MyFont);
			ARAP_GroupList.GL_SingleSelectUserGroup("");
			ARAP_FontFilter.FR_Load();
			ARAP_FontFilter.FR_SendToDisplay();
			// The filter style is applied here and again after the theme toggle is set further
			// down.
			ARAP_FontFilter.FR_SetDayNightStyle();
			ARAP_FontList.FL_SendToDisplay();
			ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, "GUI: Draw Fonts: Done\r\n");
			ARAP_OrderList.OL_SendToDisplay();
			ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, "GUI: Draw Orders: Done\r\n");
			ARAP_NewsList.NL_SendToDisplay();
			ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, "GUI: Draw News: Done\r\n");
			ARAP_DataUsage.DU_DisplayUserGroup();
			ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, "GUI: Draw Groups: Done\r\n");
			// Maps the stored language to the combo index: zh-TW is 0, zh-CN is 1 and EN is 2; any
			// other code leaves the index unchanged.
			if (ARAP_UserConfig.strLanguageCode == ARAP_Parameter.LANGUAGE_ZHTW)
			{
				UI_MainWindow_BodyArea_SettingPage_SettingList_LanguageSettingItem_ValueComboBox.SelectedIndex = 0;
			}
			if (ARAP_UserConfig.strLanguageCode == ARAP_Parameter.LANGUAGE_ZHCN)
			{
				UI_MainWindow_BodyArea_SettingPage_SettingList_LanguageSettingItem_ValueComboBox.SelectedIndex = 1;
			}
			if (ARAP_UserConfig.strLanguageCode == ARAP_Parameter.LANGUAGE_EN)
			{
				UI_MainWindow_BodyArea_SettingPage_SettingList_LanguageSettingItem_ValueComboBox.SelectedIndex = 2;
			}
			// The start-up toggle only reflects whether the shortcut file exists in the start-up
			// folder; nothing is created or deleted here.
			string path = ARAP_Path.strStartUpDirPathN + "\\" + ARAP_Path.strShortCutFileName;
			UI_MainWindow_BodyArea_SettingPage_SettingList_StartUpSettingItem_SwitchToggleButton.IsChecked = File.Exists(path);
			// If the conversion returns 7, the switch is checked and the box shows "7"; if it
			// returns 0, the switch is off and the box shows "0".
			int num = ARAP_Math.MA_NotifyDayStringToInt(ARAP_DataUsage.arDataUsage.notify_day);
			UI_MainWindow_BodyArea_SettingPage_SettingList_NotifySettingItem_SwitchToggleButton.IsChecked = num > 0;
			UI_MainWindow_BodyArea_SettingPage_SettingList_NotifySettingItem_DetailValueTextBox.Text = num.ToString();
			// The import item stays visible until the user info records the imported value.
			UI_MainWindow_BodyArea_SettingPage_SettingList_ImportSettingItem_Border.Visibility = ((ARAP_UserInfo.strImportFromVer3 != ARAP_UserInfo.USERINFO_VALUE_ImportFromVer3_Imported) ? Visibility.Visible : Visibility.Collapsed);
			UI_MainWindow_BodyArea_OrderPage_PageControlBlock_AutoActivateButton.IsChecked = false;
			UI_MainWindow_BodyArea_MemberPage_InfoList_ContactItem_ValueTextBlock_Draw();
			UI_MainWindow_BodyArea_MemberPage_InfoList_DeviceNicknameItem_ValueTextBlock.Text = ARAP_UserInfo.strDeviceNickName;
			UI_MainWindow_BodyArea_MemberPage_InfoList_AccountItem_ValueTextBlock.Text = ARAP_UserInfo.strMemberEm;
			// The theme switch is on only when night_mode equals the "on" constant exactly.
			UI_MainWindow_BodyArea_SettingPage_SettingList_ThemeSettingItem_SwitchToggleButton.IsChecked = ARAP_DataUsage.arDataUsage.night_mode.Equals(ARAP_DataUsage.CONSTANT_NightMode_On);
			UI_FontPage_SetDayNightStyle();
			ARAP_FontFilter.FR_SetDayNightStyle();
			UI_MainWindow_LeftArea_FontSampleTextBlock_SampleTextComboBox.IsReadOnly = ARAP_ServerInfo.booSampleStringReadOnly;
			// The other layouts are collapsed before the main layout is shown, so only one layout
			// is visible at a time.
			UI_MainWindow_LogInLayout.Visibility = Visibility.Collapsed;
			UI_MainWindow_HelloLayout.Visibility = Visibility.Collapsed;
			UI_MainWindow_GoodbyeLayout.Visibility = Visibility.Collapsed;
			UI_MainWindow_MainLayout.Visibility = Visibility.Visible;
			UI_CloseAllNaviPages();
			// Because UI_CloseAllNaviPages has just unchecked the toggles, the new-data Tag is set
			// whenever the hint flag is on, unless that call failed.
			if (ARAP_UserConfig.intNewsListHint == ARAP_UserConfig.USERCONFIG_VALUE_NewsListHint_Yes && UI_MainWindow_BodyArea_NaviBlock_PageControlBlock_NewsPageToggleButton.IsChecked == false)
			{
				UI_MainWindow_BodyArea_NaviBlock_PageControlBlock_NewsPageToggleButton.Tag = ARAP_Parameter.NaviBlock_NewData;
			}
			if (ARAP_UserConfig.intOrderListHint == ARAP_UserConfig.USERCONFIG_VALUE_OrderListHint_Yes && UI_MainWindow_BodyArea_NaviBlock_PageControlBlock_OrderPageToggleButton.IsChecked == false)
			{
				UI_MainWindow_BodyArea_NaviBlock_PageControlBlock_OrderPageToggleButton.Tag = ARAP_Parameter.NaviBlock_NewData;
			}
			// Resizing is turned on only once the main layout is visible.
			ResizeMode = ResizeMode.CanResize;
		}

		/// <summary>
		/// Reads the tutorial step from the popup's Tag. Prev fades in when the step is above the
		/// minimum, and Next fades in when it is below the maximum. With a range of 0 to 5, step 0
		/// hides Prev and shows Next, step 5 does the reverse, and step 2 shows both.
		/// </summary>
		private void UI_ShowOrHidePrevNextButtons()
		{
			int num;
			try
			{
				// An unboxing cast needs a boxed int; a null Tag or any other type throws, and the
				// step falls back to the minimum, which hides Prev.
				num = (int)UI_MainWindow_TutorialPage_Popup.Tag;
			}
			catch
			{
				num = intTutorialStepIndex_Min;
			}
			if (num > intTutorialStepIndex_Min)
			{
				// Each fade starts from the button's current opacity, so replacing a running
				// animation continues from where it is instead of jumping.
				DoubleAnimation doubleAnimation = new DoubleAnimation();
				doubleAnimation.Duration = new Duration(TimeSpan.FromMilliseconds(MAINWINDOW_Action_TutorialPage_Button_ShowDurationMs));
				doubleAnimation.From = UI_MainWindow_TutorialPage_PrevButton.Opacity;
				doubleAnimation.To = MAINWINDOW_Action_TutorialPage_Button_ShowOpacity;
				// The cursor changes with the fade so a visible button shows as clickable and a
				// hidden one does not.
				UI_MainWindow_TutorialPage_PrevButton.Cursor = Cursors.Hand;
				UI_MainWindow_TutorialPage_PrevButton.BeginAnimation(UIElement.OpacityProperty, doubleAnimation);
			}
			else
			{
				DoubleAnimation doubleAnimation2 = new DoubleAnimation();
				doubleAnimation2.Duration = new Duration(TimeSpan.FromMilliseconds(MAINWINDOW_Action_TutorialPage_Button_HideDurationMs));
				doubleAnimation2.From = UI_MainWindow_TutorialPage_PrevButton.Opacity;
				doubleAnimation2.To = MAINWINDOW_Action_TutorialPage_Button_HideOpacity;
				UI_MainWindow_TutorialPage_PrevButton.Cursor = Cursors.Arrow;
				UI_MainWindow_TutorialPage_PrevButton.BeginAnimation(UIElement.OpacityProperty, doubleAnimation2);
			}
			if (num < intTutorialStepIndex_Max)
			{
				DoubleAnimation doubleAnimation3 = new DoubleAnimation();
				doubleAnimation3.Duration = new Duration(TimeSpan.FromMilliseconds(MAINWINDOW_Action_TutorialPage_Button_ShowDurationMs));
				doubleAnimation3.From = UI_MainWindow_TutorialPage_NextButton.Opacity;
				doubleAnimation3.To = MAINWINDOW_Action_TutorialPage_Button_ShowOpacity;
				UI_MainWindow_TutorialPage_NextButton.Cursor = Cursors.Hand;
				UI_MainWindow_TutorialPage_NextButton.BeginAnimation(UIElement.OpacityProperty, doubleAnimation3);
			}
			else
			{
				DoubleAnimation doubleAnimation4 = new DoubleAnimation();
				doubleAnimation4.Duration = new Duration(TimeSpan.FromMilliseconds(MAINWINDOW_Action_TutorialPage_Button_HideDurationMs));
				doubleAnimation4.From = UI_MainWindow_TutorialPage_NextButton.Opacity;
				doubleAnimation4.To = MAINWINDOW_Action_TutorialPage_Button_HideOpacity;
				UI_MainWindow_TutorialPage_NextButton.Cursor = Cursors.Arrow;
				UI_MainWindow_TutorialPage_NextButton.BeginAnimation(UIElement.OpacityProperty, doubleAnimation4);
			}
		}

		/// <summary>
		/// Fades both buttons out regardless of the step; unlike the method above, it leaves the
		/// cursors as they are.
		/// </summary>
		private void UI_HidePrevNextButtons()
		{
			DoubleAnimation doubleAnimation = new DoubleAnimation();
			doubleAnimation.Duration = new Duration(TimeSpan.FromMilliseconds(MAINWINDOW_Action_TutorialPage_Button_HideDurationMs));
			doubleAnimation.From = UI_MainWindow_TutorialPage_PrevButton.Opacity;
			doubleAnimation.To = MAINWINDOW_Action_TutorialPage_Button_HideOpacity;
			UI_MainWindow_TutorialPage_PrevButton.BeginAnimation(UIElement.OpacityProperty, doubleAnimation);
			DoubleAnimation doubleAnimation2 = new DoubleAnimation();
			doubleAnimation2.Duration = new Duration(TimeSpan.FromMilliseconds(MAINWINDOW_Action_TutorialPage_Button_HideDurationMs));
			doubleAnimation2.From = UI_MainWindow_TutorialPage_NextButton.Opacity;
			doubleAnimation2.To = MAINWINDOW_Action_TutorialPage_Button_HideOpacity;
			UI_MainWindow_TutorialPage_NextButton.BeginAnimation(UIElement.OpacityProperty, doubleAnimation2);
		}

		/// <summary>
		/// Checks only the toggle that matches the given group; FunctionGroupFilter.None unchecks
		/// all three. If a toggle assignment throws, the stored filter is not updated and only a
		/// warning is logged.
		/// </summary>
		public void UI_SingleSelectFunctionGroup(ARAP_FontList.FunctionGroupFilter emFuncGroup)
		{
			try
			{
				UI_MainWindow_LeftArea_FuncGroupList_MyFontGroupToggleButton.IsChecked = emFuncGroup == ARAP_FontList.FunctionGroupFilter.MyFont;
				UI_MainWindow_LeftArea_FuncGroupList_TrialGroupToggleButton.IsChecked = emFuncGroup == ARAP_FontList.FunctionGroupFilter.Trial;
				UI_MainWindow_LeftArea_FuncGroupList_FavoriteGroupToggleButton.IsChecked = emFuncGroup == ARAP_FontList.FunctionGroupFilter.Favorite;
				// The font list reads this field when it filters, so it must match the checked
				// toggle.
				ARAP_FontList.emFunctionGroup = emFuncGroup;
			}
			catch (Exception ex)
			{
				ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI, "EV: Set functional group filters: Failed. Error = " + ex.Message + "\r\n");
			}
		}

		/// <summary>
		/// Calls go through App.wdMainWindow rather than this instance. When booResetSearch is
		/// false, the keyword and filters are kept and only the group changes.
		/// </summary>
		public void UI0_ShowFunctionalGroup(ARAP_FontList.FunctionGroupFilter emFuncGroup, bool booResetSearch)
		{
			App.wdMainWindow.UI_CloseAllNaviPages();
			if (booResetSearch)
			{
				App.wdMainWindow.UI_ResetSearchFilter();
				App.wdMainWindow.UI_ResetStatusFilter();
				App.wdMainWindow.UI_ResetFontFilter();
			}
			App.wdMainWindow.UI_SingleSelectFunctionGroup(emFuncGroup);
			// Selecting a function group also clears any user-group selection, so the two kinds of
			// group are never both selected.
			ARAP_GroupList.GL_SingleSelectUserGroup("");
			App.wdMainWindow.UI_FontPage_SetDayNightStyle();
			ARAP_FontList.FL_SendToDisplay();
		}

		/// <summary>
		/// Always clears the search, status and font filters; setting the function group to None
		/// unchecks the three function toggles, so only the user group stays selected.
		/// </summary>
		public void UI0_ShowUserGroup(string strGroupId)
		{
			App.wdMainWindow.UI_CloseAllNaviPages();
			App.wdMainWindow.UI_ResetSearchFilter();
			App.wdMainWindow.UI_ResetStatusFilter();
			App.wdMainWindow.UI_ResetFontFilter();
			App.wdMainWindow.UI_SingleSelectFunctionGroup(ARAP_FontList.FunctionGroupFilter.None);
			ARAP_GroupList.GL_SingleSelectUserGroup(strGroupId);
			App.wdMainWindow.UI_FontPage_SetDayNightStyle();
			ARAP_FontList.FL_SendToDisplay();
		}

		/// <summary>
		/// Only shows the bar; nothing in this method hides it again.
		/// </summary>
		public void UI_ShowDownloadProgressBar()
		{
			UI_MainWindow_BodyArea_FontPage_TotalProgressBar.Visibility = Visibility.Visible;
		}

		public void UI_ResetSearchFilter()
		{
			UI_MainWindow_TopArea_SearchTextBox.Text = string.Empty;
			// The day brush is used only when night_mode equals the "off" constant; any other
			// value gets the night brush.
			UI_MainWindow_TopArea_SearchTextBox.Background = ((ARAP_DataUsage.arDataUsage.night_mode == ARAP_DataUsage.CONSTANT_NightMode_Off) ? (Application.Current.FindResource("UI_SearchBar_KeywordTextBox_BackgroundBrush_DayMode") as VisualBrush) : (Application.Current.FindResource("UI_SearchBar_KeywordTextBox_BackgroundBrush_NightMode") as VisualBrush));
			// Clearing keyboard focus takes the caret out of the search box after its text is
			// emptied.
			Keyboard.ClearFocus();
			// The stored keyword is cleared as well as the text box, so the next FL_SendToDisplay
			// is not filtered by the old keyword.
			ARAP_FontList.strSearchKeyword = string.Empty;
		}

		/// <summary>
		/// Besides the contact text, this also sets the version text and the history-link
		/// visibility.
		/// </summary>
		public void UI_MainWindow_BodyArea_MemberPage_InfoList_ContactItem_ValueTextBlock_Draw()
		{
			// The suffix reports a new version when the file version is below the newer version
			// number; FindResource returns an object that is concatenated as text.
			UI_MainWindow_BodyArea_MemberPage_InfoList_VersionItem_ValueTextBlock.Text = ((ARAP_VersionInfo.intAppFileVersion < ARAP_VersionInfo.intAppFileVersionNew) ? (ARAP_VersionInfo.strAppProductVersion + FindResource("UI_MainWindow_BodyArea_MemberPage_InfoList_VersionItem_ValueTextBlock_SuffixStr_NewVersionFound")) : (ARAP_VersionInfo.strAppProductVersion + FindResource("UI_MainWindow_BodyArea_MemberPage_InfoList_VersionItem_ValueTextBlock_SuffixStr_AlreadyTheNewest")));
			// The history link is collapsed when the server sent no link.
			UI_MainWindow_BodyArea_MemberPage_InfoList_VersionItem_HistoryLinkTextBlock.Visibility = (string.IsNullOrEmpty(ARAP_ServerInfo.strVersionHistoryLink) ? Visibility.Collapsed : Visibility.Visible);
			// Each contact list is indexed from 0 to 3, so it needs at least four entries; the
			// text is laid out as "0 | 1", then 2 and 3 on their own lines. Any language other
			// than zh-TW or zh-CN uses the English list.
			if (ARAP_UserConfig.strLanguageCode == ARAP_Parameter.LANGUAGE_ZHTW)
			{
				UI_MainWindow_BodyArea_MemberPage_InfoList_ContactItem_ValueTextBlock.Text = ARAP_ServerInfo.arListContactInfoZhTw[0].strValue + " | " + ARAP_ServerInfo.arListContactInfoZhTw[1].strValue + "\r\n" + ARAP_ServerInfo.arListContactInfoZhTw[2].strValue + "\r\n" + ARAP_ServerInfo.arListContactInfoZhTw[3].strValue;
			}
			else if (ARAP_UserConfig.strLanguageCode == ARAP_Parameter.LANGUAGE_ZHCN)
			{
				UI_MainWindow_BodyArea_MemberPage_InfoList_ContactItem_ValueTextBlock.Text = ARAP_ServerInfo.arListContactInfoZhCn[0].strValue + " | " + ARAP_ServerInfo.arListContactInfoZhCn[1].strValue + "\r\n" + ARAP_ServerInfo.arListContactInfoZhCn[2].strValue + "\r\n" + ARAP_ServerInfo.arListContactInfoZhCn[3].strValue;
			}
			else
			{
				UI_MainWindow_BodyArea_MemberPage_InfoList_ContactItem_ValueTextBlock.Text = ARAP_ServerInfo.arListContactInfoEn[0].strValue + " | " + ARAP_ServerInfo.arListContactInfoEn[1].strValue + "\r\n" + ARAP_ServerInfo.arListContactInfoEn[2].strValue + "\r\n" + ARAP_ServerInfo.arListContactInfoEn[3].strValue;
			}
		}

		/// <summary>
		/// Unchecks all four navigation toggles; a failure is logged as a warning and is not
		/// rethrown to callers.
		/// </summary>
		public void UI_CloseAllNaviPages()
		{
			try
			{
				UI_MainWindow_BodyArea_NaviBlock_PageControlBlock_SettingPageToggleButton.IsChecked = false;
				UI_MainWindow_BodyArea_NaviBlock_PageControlBlock_OrderPageToggleButton.IsChecked = false;
				UI_MainWindow_BodyArea_NaviBlock_PageControlBlock_NewsPageToggleButton.IsChecked = false;
				UI_MainWindow_BodyArea_NaviBlock_PageControlBlock_MemberPageToggleButton.IsChecked = false;
			}
			catch (Exception ex)
			{
				ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI, "GUI: Close navigation pages: Failed. Error = " + ex.Message + "\r\n");
			}
		}
	}
}
