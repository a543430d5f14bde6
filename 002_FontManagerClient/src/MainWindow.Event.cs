
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;


namespace FontManagerClient
{
    // MainWindow.Event.cs: Event handler method related to events happened inside MainWindow.
    //   => Most of event handlers are just for invoking class-level function transparently.


    // Event Handlers => Microsoft Window

    public partial class MainWindow : Window
    {
        /// <summary>
        /// Grey-out the text content of keyword search TextBox if it's empty;
        /// Give it light color when the text box is not focused and there is 
        /// text content inside.
        /// </summary>
        private void EV_MainWindow_TopArea_SearchTextBox_Loaded(object sender, RoutedEventArgs e)
        {
            TextBox reference = (TextBox)sender;

            // Null and empty text are treated alike, so a box with no text bound yet still shows
            // the hint.
            if (string.IsNullOrEmpty(reference.Text))
            {
                // The hint brush is chosen from the night-mode setting at load time; any value
                // other than the "off" constant falls through to the night brush.
                reference.Background = (ARAP_DataUsage.arDataUsage.night_mode == ARAP_DataUsage.CONSTANT_NightMode_Off) ?
                                        Application.Current.FindResource("UI_SearchBar_KeywordTextBox_BackgroundBrush_DayMode") as VisualBrush :
                                        Application.Current.FindResource("UI_SearchBar_KeywordTextBox_BackgroundBrush_NightMode") as VisualBrush;
            }
            else
            {
                // With text already present the hint brush must be cleared, or the hint image
                // would be painted behind the typed keyword.
                reference.Background = null;
            }
        }
        /// <summary>
        /// Set the color to light when the search text box
        /// is focused.
        /// </summary>
        private void EV_MainWindow_TopArea_SearchTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            ((TextBox)sender).Background = null;
        }
        /// <summary>
        /// Set the grey-out color when the text box is no longer
        /// focused and the text content in the search text box
        /// is still empty.
        /// </summary>
        private void EV_MainWindow_TopArea_SearchTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // The cast assumes this handler is attached only to a TextBox; any other sender throws
            // InvalidCastException.
            TextBox reference = (TextBox)sender;

            // Only an empty box gets the hint back; a box left holding a keyword keeps the cleared
            // background set on focus.
            if (string.IsNullOrEmpty(reference.Text))
            {
                // Same day/night brush choice as on load. The brush is read again on each focus
                // loss, so a night-mode change made while the window is open shows up here.
                reference.Background = (ARAP_DataUsage.arDataUsage.night_mode == ARAP_DataUsage.CONSTANT_NightMode_Off) ?
                                        Application.Current.FindResource("UI_SearchBar_KeywordTextBox_BackgroundBrush_DayMode") as VisualBrush :
                                        Application.Current.FindResource("UI_SearchBar_KeywordTextBox_BackgroundBrush_NightMode") as VisualBrush;
            }
        }

        /// <summary>
        /// Drop down the sort method option list when users click
        /// on the ComboBox button.
        /// </summary>
        private void EV_MainWindow_BodyArea_NaviBlock_StatusFilterBlock_SortMethodComboBox_MouseUp(object sender, MouseButtonEventArgs e)
        {
            ((ComboBox)sender).IsDropDownOpen = true;
        }

        /// <summary>
        /// Update the context menu items each time it's clicked.
        /// </summary>
        private void EV_MainWindow_LeftArea_UserGroupAddGroupButton_ContextMenu_Opened(object sender, RoutedEventArgs e)
        {
            // Headers are re-read from the window's resources on every open, so the menu shows the
            // current language's text without being rebuilt elsewhere.
            UI_MainWindow_LeftArea_UserGroupAddGroupButton_ContextMenu_AddGroupMenuItem.Header = App.wdMainWindow.FindResource
                                                                                                    ("UI_MainWindow_LeftArea_UserGroupAddGroupButton_ContextMenu_AddGroupMenuItem_Str") as string;
            UI_MainWindow_LeftArea_UserGroupAddGroupButton_ContextMenu_ImportGroupMenuItem.Header = App.wdMainWindow.FindResource
                                                                                                    ("UI_MainWindow_LeftArea_UserGroupAddGroupButton_ContextMenu_ImportGroupMenuItem_Str") as string;
        }
    }
}
