/*
 * Holds the state the other Form_Main partials share. That is a readiness flag, plus references to
 * the header label, the about-page panels, the settings-page controls and the news-detail panels.
 * The page methods fill, recolour or clear these controls, so each reference must point to a live
 * control before those methods run.
 */
using System.Drawing.Text;
using System.Management;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Windows.Forms;
using FontManagerClient.App_Code.Engine;
using FontManagerClient.App_Code.Module;
using Shell32;

namespace FontManagerClient.App_Code.UI
{
    public partial class Form_Main : Form, IMessageFilter
    {
        #region "--- Variables ---"
        /// <summary>
        /// The language combo box handler does nothing while this is false, so selection changes
        /// are ignored until the form marks itself ready.
        /// </summary>
        public bool f_FormReady = false;

        private Label Header_TitleLabel;

        private Panel PageA_Content_Panel;
        private Panel PageA_Content3_Panel;
        private Panel PageA_Content4_Panel;

        private ComboBox PageC_Content_Language_ValueComboBox;
        private Button PageC_Content_StartUp_ValueButton;
        /// <summary>
        /// Value1 is the clean-now button. Value2 is the auto-clean toggle, whose days box and two
        /// detail labels are shown only while auto-clean is on.
        /// </summary>
        private Button PageC_Content_CleanCache_Value1Button;
        private Button PageC_Content_CleanCache_Value2Button;
        private TextBox PageC_Content_CleanCache_Value2DaysTextBox;
        private Label PageC_Content_CleanCache_Value2Detail1Label;
        private Label PageC_Content_CleanCache_Value2Detail2Label;
        private Button PageC_Content_ExpirationNotify_ValueButton;
        private TextBox PageC_Content_ExpirationNotify_ValueDaysTextBox;
        private Label PageC_Content_ExpirationNotify_ValueDetail1Label;
        private Label PageC_Content_ExpirationNotify_ValueDetail2Label;
        private Button PageC_Content_UpdateNotify_ValueButton;
        private Button PageC_Content_UseSystemProxy_ValueButton;

        /// <summary>
        /// PageND_Panel hosts the news detail page and keeps its OK button. PageND_Content_Panel
        /// inside it is cleared and refilled for every news item opened.
        /// </summary>
        private Panel PageND_Panel;
        private Panel PageND_Content_Panel;
        #endregion
    }
}
