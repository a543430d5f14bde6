/*
 * A modal dialog that is pre-filled with a share code and asks whether to follow or copy it. On OK
 * it copies the text box into strShareCode and the combo box choice into emImportMode, then sets
 * DialogResult. The caller reads both properties after ShowDialog returns true.
 */
using FontManagerClient;
using System.Runtime.Serialization.Json;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using WinForms = System.Windows.Forms;

namespace FontManagerClient
{
    /// <summary>
    /// Interaction logic for OBVERO_ImportPortableGroupWindow.xaml
    /// </summary>
    public partial class OBVERO_ImportPortableGroupWindow : Window
    {
        //----------------------------------------------------------------------
        public enum ImportMode
        {
            /// <summary>
            /// First member, so its value is 0 and it is the default of emImportMode.
            /// </summary>
            Follow,
            Copy
        }
        //----------------------------------------------------------------------
        public string strShareCode
        {
            get; set;
        }
        //----------------------------------------------------------------------
        public ImportMode emImportMode
        {
            get; set;
        }
        //----------------------------------------------------------------------
        public OBVERO_ImportPortableGroupWindow(string strCode)
        {
            InitializeComponent();

            // Pre-fills the box with the code the caller passed and gives it keyboard focus.
            UI_ImportPortableGroupWindow_ImportLink.Text = strCode;
            UI_ImportPortableGroupWindow_ImportLink.Focus();
        }
        //------------------------------------------------------------------
        private void EV_ImportPortableGroupWindow_OkButton_Click(object sender, RoutedEventArgs e)
        {  
            strShareCode = UI_ImportPortableGroupWindow_ImportLink.Text;

            // If neither item is selected, emImportMode keeps its earlier value, which is Follow
            // unless the caller changed it.
            if(UI_ImportPortableGroupWindow_ActionComboBox_FollowItem.IsSelected)
            {
                emImportMode = ImportMode.Follow;
            }
            else if (UI_ImportPortableGroupWindow_ActionComboBox_CopyItem.IsSelected)
            {
                emImportMode = ImportMode.Copy;
            }

            // Setting DialogResult on a window opened with ShowDialog closes it and makes
            // ShowDialog return true.
            this.DialogResult = true;
        }
    }
}
