/*
 * Search bar handlers for the top area. A keyword from typing or from the OK button is logged,
 * sent as an analytics event and copied into ARAP_FontList.strSearchKeyword. It is then pushed to
 * the font list through FL_SendToDisplay, and all navigation pages are closed. The cancel button
 * clears both the text box and the shared keyword and refreshes the list the same way. A
 * watermark, drawn as the main window's search box background, is removed on focus or when text is
 * present, and restored on focus loss only if the box is empty.
 */
using System;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Threading;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace FontManagerClient
{
    public partial class OBVERO_TopArea
    {
        /*-----------------------------------------------------------------------------------------------------------------*/
        /// <summary>
        ///     UI的事件 "搜索栏 关键字输入框 键盘改变 之后"
        /// </summary>
        private void EV_SearchBar_KeywordTextBox_PreviewKeyUp(object sender, KeyEventArgs e)
        {
        }
        /// <summary>
        /// Runs on every text change, so each keystroke logs, sends an analytics event and
        /// refreshes the font list. Empty text does not bring the watermark back here; only focus
        /// loss does that.
        /// </summary>
        internal void EV_SearchBar_KeywordTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // 检索关键词
            String strKeyword = ((TextBox)sender).Text;

            // 记录换行
            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "UserEvent: Search by texting: Start. Keyword = \"" + strKeyword + "\"" + "\r\n");

            // 网站分析
            ARAP_WebAnalysis.GA_AnalysisEvent("input", "Search", strKeyword);

            // 拷贝到全局参数
            ARAP_FontList.strSearchKeyword = strKeyword;

            if (String.IsNullOrEmpty(strKeyword) == false)
            {
                // 因为字型搜索框里有用户输入的文字，所以 关掉"浮水印" 的显示
                App.wdMainWindow.UI_MainWindow_TopArea_SearchTextBox.Background = null;
            }

            // 传送给字型表(那边会负责刷新)
            ARAP_FontList.FL_SendToDisplay();

            // 关掉所有导览页面
            App.wdMainWindow.UI_CloseAllNaviPages();

            // 记录换行
            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "UserEvent: Search by texting: Done" + "\r\n" + "\r\n");
        }
        private void EV_SearchBar_KeywordTextBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            /* 当关键字搜寻框 获得焦点时 */
            // 消去"浮水印"
            App.wdMainWindow.UI_MainWindow_TopArea_SearchTextBox.Background = null;
        }
        private void EV_SearchBar_KeywordTextBox_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            /* 当关键字搜寻框 失去焦点时 */
            if (String.IsNullOrEmpty(App.wdMainWindow.UI_MainWindow_TopArea_SearchTextBox.Text))
            {
                /* 当字型搜寻框里没有用户输入的文字时: 重新开启"浮水印" */
                App.wdMainWindow.UI_MainWindow_TopArea_SearchTextBox.Background =
                    (ARAP_DataUsage.arDataUsage.night_mode == ARAP_DataUsage.CONSTANT_NightMode_Off) ?
                    Application.Current.FindResource("UI_SearchBar_KeywordTextBox_BackgroundBrush_DayMode") as VisualBrush :
                    Application.Current.FindResource("UI_SearchBar_KeywordTextBox_BackgroundBrush_NightMode") as VisualBrush;
            }
            else
            {
                /* 当字型搜寻框里有用户输入的文字时: 关掉"浮水印" */
                App.wdMainWindow.UI_MainWindow_TopArea_SearchTextBox.Background = null;
            }
        }
        private void EV_SearchBar_CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // The button must sit directly in a Grid whose name scope holds
            // UI_SearchBar_KeywordTextBox; otherwise the cast or the later use of the result
            // fails.
            TextBox txtbxSearchKeyword = ((Grid)((Button)sender).Parent).FindName("UI_SearchBar_KeywordTextBox") as TextBox;

            // 记录换行
            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "UserEvent: Cancel search: Start" + "\r\n");

            // Clearing the box and the shared keyword together keeps
            // ARAP_FontList.strSearchKeyword in step with the text before FL_SendToDisplay runs.
            txtbxSearchKeyword.Text = String.Empty;

            /* set forcus */
            txtbxSearchKeyword.Focus();

            /* copy to global param */
            ARAP_FontList.strSearchKeyword = String.Empty;

            /* ui-update */
            ARAP_FontList.FL_SendToDisplay();

            // 关掉所有导览页面
            App.wdMainWindow.UI_CloseAllNaviPages();

            // 记录换行
            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "UserEvent: Cancel search: Done" + "\r\n" + "\r\n");
        }
        private void EV_SearchBar_OkButton_Click(object sender, RoutedEventArgs e)
        {
            // Unlike typing, this path never touches the watermark. It re-sends the current text,
            // so pressing OK with an unchanged keyword still logs, reports and refreshes.
            TextBox txtbxSearchKeyword = ((Grid)((Button)sender).Parent).FindName("UI_SearchBar_KeywordTextBox") as TextBox;

            // 检索关键词
            String strKeyword = txtbxSearchKeyword.Text;

            // 记录换行
            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "UserEvent: Search by button: Start. Keyword = \"" + strKeyword + "\"" + "\r\n");

            // 网站分析
            ARAP_WebAnalysis.GA_AnalysisEvent("input", "Search", strKeyword);

            // 拷贝到全局参数
            ARAP_FontList.strSearchKeyword = strKeyword;

            // 传送给字型表(那边会负责刷新)
            ARAP_FontList.FL_SendToDisplay();

            // 关掉所有导览页面
            App.wdMainWindow.UI_CloseAllNaviPages();

            // 记录换行
            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "UserEvent: Search by button: Done" + "\r\n" + "\r\n");
        }
        /*-----------------------------------------------------------------------------------------------------------------*/
    }
}
