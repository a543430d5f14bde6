/*
 * Shows one user group's share code in a WPF window and lets the user open a preview link, copy
 * the code, and switch the group's portable mode between read-only and member. The caller must set
 * strGroupId before the window loads, because every handler finds the group by that id in the
 * static ARAP_DataUsage.arDataUsage.usergroup_list. Loading fills the other three properties and
 * the controls from the matching entry. Toggling the mode changes that entry in place, then queues
 * a PortableGroupSubmit flow on ARAP_FlowSequentialDispatcher and starts the queue.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace FontManagerClient
{
    public partial class OBVERO_PgShareWindow : Window
    {
        /// <summary>
        /// Must be set by the caller before the window is shown; the other three properties are
        /// overwritten from the matching group on load.
        /// </summary>
        public string strGroupId { get; set; }
        public string strShareCode { get; set; }
        public string strPgMode { get; set; }
        public string strEdMode { get; set; }

        public OBVERO_PgShareWindow()
        {
            InitializeComponent();
        }

        private void EV_PgShareWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // FindIndex returns -1 when no group_id equals strGroupId, which the next check treats
            // as a failed initialization.
            int groupIndex = ARAP_DataUsage.arDataUsage.usergroup_list.FindIndex(
                x => x.group_id == strGroupId);
            if (groupIndex < 0) {
                ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.WARNI, "UserEvent: Collection Sharing Window: Initialize Failed. ID not found\r\n");
                // Returning here leaves the text box and toggle at their XAML state and
                // strShareCode unset.
                return;
            }

            // Initialize string data
            strShareCode = ARAP_DataUsage.arDataUsage.usergroup_list[groupIndex].share_code;
            strPgMode = ARAP_DataUsage.arDataUsage.usergroup_list[groupIndex].pg_mode;
            strEdMode = ARAP_DataUsage.arDataUsage.usergroup_list[groupIndex].edit_mode;

            // Initialize Components
            UI_PgShareWindow_CodeTextBox.Text = strShareCode;

            // Only the owner mode and the two editable edit modes may change the portable mode;
            // any other edit_mode value, including null, disables the toggle.
            UI_PgShareWindow_PgModeToggleButton.IsEnabled =
                (strEdMode == ARAP_DataUsage.CONSTANT_EDMODE_Owner) ||
                (strEdMode == ARAP_DataUsage.CONSTANT_EDMODE_MemberEditable) ||
                (strEdMode == ARAP_DataUsage.CONSTANT_EDMODE_FollowerEditable);
            // A disabled toggle is collapsed rather than shown greyed out.
            UI_PgShareWindow_PgModeToggleButton.Visibility = UI_PgShareWindow_PgModeToggleButton.IsEnabled ? Visibility.Visible : Visibility.Collapsed;
            // Checked means read-only; any other pg_mode value shows the toggle unchecked.
            UI_PgShareWindow_PgModeToggleButton.IsChecked = (strPgMode == ARAP_DataUsage.CONSTANT_PGMODE_ReadOnly);

            // Done
            return;
        }

        private void EV_PgShareWindow_PreviewButton_Click(object sender, RoutedEventArgs e)
        {
            // Write log
            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "UserEvent(SPG Window): Click preview portable group link: Start\r\n");

            // Open preview URL
            string strLink = string.Format(ARAP_ServerInfo.strPortableGroupPreviewUrl, strShareCode);
            try {
                // Any exception from opening the link is logged and not rethrown, so the window
                // stays open and the Done log entry is still written.
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(strLink));
            }
            catch (Exception ex) {
                ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.WARNI,
                    string.Format("UserEvent: Click preview portable group link: Failed.  Link = {0}, Err = {1}\r\n", strLink, ex.Message));
            }

            // Handle and write log
            e.Handled = true;
            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "UserEvent(SPG Window): Click preview portable group link: Done\r\n\r\n");
        }

        private void EV_PgShareWindow_CopyToClipboardButton_Click(object sender, RoutedEventArgs e)
        {
            // Copies the text box content, which after a successful load is the group's
            // share_code.
            Clipboard.SetText(UI_PgShareWindow_CodeTextBox.Text);
            // The message text is looked up in the main window's resources.
            string strMsgBoxContent = App.wdMainWindow.FindResource("UI_PgShareWindow_CopyToClipboardButton_MsgStr") as string;
            MessageBox.Show(Application.Current.MainWindow, strMsgBoxContent,
                    ARAP_Parameter.MSGBOX_Title, MessageBoxButton.OK, MessageBoxImage.Information);
            return;
        }

        private void EV_PgShareWindow_CloseButton_Click(object sender, RoutedEventArgs e)
        {
            // Close window itself
            this.Close();
        }

        private void EV_PgShareWindow_PgModeToggleButton_Click(object sender, RoutedEventArgs e)
        {
            // Mask buttons and show hint
            UI_PgShareWindow_PgModeToggleButton.IsEnabled = false;
            // The close button is disabled along with the toggle while the save hint is shown.
            UI_PgShareWindow_CloseButton.IsEnabled = false;
            UI_PgShareWindow_PgModeSaveHint.Text = App.wdMainWindow.FindResource("UI_PgShareWindow_PgModeSaveHint_SavingStr") as string;
            UI_PgShareWindow_PgModeSaveHint.Visibility = Visibility.Visible;

            // Implement change operation
            bool doneThis = false;
            int groupIndex = ARAP_DataUsage.arDataUsage.usergroup_list.FindIndex(
                        x => x.group_id == strGroupId);
            if (groupIndex < 0) {
                ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.WARNI, "UserEvent: Collection Sharing Window: Modify Failed. ID not found\r\n");
                // With no matching group, the controls masked above are restored and nothing is
                // queued.
                UI_PgShareWindow_PgModeToggleButton.IsEnabled = true;
                UI_PgShareWindow_CloseButton.IsEnabled = true;
                UI_PgShareWindow_PgModeSaveHint.Visibility = Visibility.Collapsed;
                return;
            }

            // Snapshot taken before the change: name, edit_mode, the old pg_mode and a new copy of
            // the pg_font list. It is passed to the flow while the list entry itself gets the new
            // mode.
            var groupModify = new ARAP_DataUsage.ARAP_DataUsage_UserGroupItem {
                name = ARAP_DataUsage.arDataUsage.usergroup_list[groupIndex].name,
                edit_mode = ARAP_DataUsage.arDataUsage.usergroup_list[groupIndex].edit_mode,
                pg_mode = ARAP_DataUsage.arDataUsage.usergroup_list[groupIndex].pg_mode,
                pg_font = new System.Collections.Generic.List<string>(
                    ARAP_DataUsage.arDataUsage.usergroup_list[groupIndex].pg_font)
            };
            // IsChecked false gives member mode; true or null gives read-only. For example,
            // unchecking a read-only group makes it member.
            ARAP_DataUsage.arDataUsage.usergroup_list[groupIndex].pg_mode =
                (UI_PgShareWindow_PgModeToggleButton.IsChecked == false)
                ? ARAP_DataUsage.CONSTANT_PGMODE_Member : ARAP_DataUsage.CONSTANT_PGMODE_ReadOnly;

            // Synchronize groups
            string flowStatus = ARAP_FlowSequentialDispatcher.FW_GetStatus();
            // The dispatcher status is logged before the new item is added to the queue.
            ARAP_Logger.LG_AddEventLogN(ARAP_Logger.LogLevel.INFOR, 1, string.Format("EV: Raise FlowPGS,\t{0}", flowStatus));
            // Because doneThis is true from here on, the final log entry ends without the extra
            // blank line.
            doneThis = true;
            ARAP_FlowSequentialDispatcher.flowQueue.Add(
                new ARAP_FlowSequentialDispatcher.FlowQueueItem(
                    ARAP_FlowSequentialDispatcher.FlowName.PortableGroupSubmit, 
                    new object[] { strGroupId, false, groupModify }));
            // Processes the queued items, including the PortableGroupSubmit item just added with
            // the group id, false and the pre-change snapshot.
            ARAP_FlowSequentialDispatcher.FW_ProcessFlowQueue();

            // Done
            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR,
                "UserEvent: Collection Sharing Window: Done\r\n" + (doneThis ? string.Empty : "\r\n"));
            return;
        }
    }
}
