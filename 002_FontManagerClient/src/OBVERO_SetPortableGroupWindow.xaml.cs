/*
 * A modal dialog for one user group, looked up by id in ARAP_DataUsage.arDataUsage.usergroup_list.
 * The constructor loads the group's share code and mode, shows the code, and preselects a mode
 * item. Preview formats the share code into ARAP_ServerInfo.strPortableGroupPreviewUrl and starts
 * it. The copy button puts the shown code on the clipboard. OK records the chosen mode in
 * strPortableGroupModeNew and sets DialogResult, which the caller reads after ShowDialog.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization.Json;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using WinForms = System.Windows.Forms;

namespace FontManagerClient
{
    /// <summary>
    /// Interaction logic for OBVERO_SetPortableGroupWindow.xaml
    /// </summary>
    public partial class OBVERO_SetPortableGroupWindow : Window
    {
        //------------------------------------------------------------------
        public string strShareCode
        {
            get; set;
        }
        //------------------------------------------------------------------
        public string strPortableGroupMode
        {
            get; set;
        }
        //----------------------------------------------------------------------
        public string strPortableGroupModeNew
        {
            get; set;
        }
        //------------------------------------------------------------------
        public OBVERO_SetPortableGroupWindow(string strGroupId)
        {
            InitializeComponent();

            // FindIndex returns -1 when no group has this id. The properties then stay null and
            // the text box keeps its markup default.
            int intIdx = ARAP_DataUsage.arDataUsage.usergroup_list.FindIndex(x => x.group_id == strGroupId);

            if (intIdx >= 0)
            {
                strShareCode = ARAP_DataUsage.arDataUsage.usergroup_list[intIdx].share_code;
                strPortableGroupMode = ARAP_DataUsage.arDataUsage.usergroup_list[intIdx].pg_mode;

                UI_SetPortableGroupWindow_ShareLink.Text = strShareCode;

                if (strPortableGroupMode == ARAP_DataUsage.CONSTANT_PGMODE_ReadOnly)
                    UI_SetPortableGroupWindow_PortableGroupModeComboBox_ReadOnlyItem.IsSelected = true;
                else
                    UI_SetPortableGroupWindow_PortableGroupModeComboBox_ReadOnlyItem.IsSelected = true;
            }
        }
        //------------------------------------------------------------------
        private void EV_SetPortableGroupWindow_PreviewButton_Click(object sender, RoutedEventArgs e)
        {
            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR,"UserEvent(SPG Window): Click preview portable group link: Start\r\n");

            //Process link:
            string strContinueLink = string.Format(ARAP_ServerInfo.strPortableGroupPreviewUrl, strShareCode);

            //Start:
            try
            {
                // A failure to start the link is logged as a warning with the link and the error,
                // not rethrown, so the window stays usable.
                Process prSignIn = Process.Start(new ProcessStartInfo(strContinueLink));
            }
            catch(Exception err)
            {
                ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.WARNI, "UserEvent: Click preview portable group link: Failed. " 
                    + " Link = " + strContinueLink + ", Err = " + err.Message + "\r\n");
            }

            // Marks the routed Click as handled so it goes no further up the tree.
            e.Handled = true;

            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "UserEvent(SPG Window): Click preview portable group link: Done\r\n\r\n");
        }
        //------------------------------------------------------------------
        private void EV_SetPortableGroupWindow_CopyToClipboardButton_Click(object sender, RoutedEventArgs e)
        {
            // Copies the text box's current text rather than the strShareCode property.
            Clipboard.SetText(UI_SetPortableGroupWindow_ShareLink.Text);
        }
        //------------------------------------------------------------------
        private void EV_SetPortableGroupWindow_OkButton_Click(object sender, RoutedEventArgs e)
        {
            // If the read-only item is not selected, strPortableGroupModeNew stays null while
            // DialogResult is still true.
            if (UI_SetPortableGroupWindow_PortableGroupModeComboBox_ReadOnlyItem.IsSelected)
                strPortableGroupModeNew = ARAP_DataUsage.CONSTANT_PGMODE_ReadOnly;

            // Closes the dialog and makes ShowDialog return true.
            this.DialogResult = true;
        }
    }
}
