/*
 * Hides and resets the in-form message box overlay, forwards font-list filtering and selection
 * clearing to the background work engine, and picks the membership label and login message text
 * for the configured language. Hiding clears the shared shown flag and blanks and hides each
 * message control. It sets the mask and frame border colours by whether the form is ready, sets
 * the page activation flags back to true and drops the form's default Accept and Cancel buttons.
 */
using System;
using System.Windows.Forms;

namespace FontManagerClient.App_Code.UI
{
    public partial class Form_Main : Form
    {
        /* ================================ 1. Methods ================================ */
        private void UI1_HideMessage()
        {
            // Clearing the shared flag first marks the message box as free again; doWork refuses
            // to start a worker while this flag is true.
            AR_MessageBox.f_messageBoxShowed = false;
            this.MsgBox_Panel.Visible = false;

            // Text is blanked as well as hidden so no title, content or button caption from this
            // message is left on the controls.
            this.MsgBox_MsgTitleLabel.Text = string.Empty;
            this.MsgBox_MsgTitleLabel.Visible = false;
            this.MsgBox_MsgContent_ContentLinkLabel.Text = string.Empty;
            this.MsgBox_MsgContent_ContentLinkLabel.Visible = false;
            this.MsgBox_OkButton.Text = string.Empty;
            this.MsgBox_OkButton.Visible = false;
            this.MsgBox_CancelButton.Text = string.Empty;
            this.MsgBox_CancelButton.Visible = false;
            this.MsgBox_MemberEm_ValueTextBox.Visible = false;
            this.MsgBox_MemberPw_ValueTextBox.Visible = false;

            // While the form is not ready the mask stays visible, covering the page area even with
            // no message showing.
            this.MsgBox_MaskPanel.Visible = !f_FormReady;

            // Before the form is ready the corner and border panels take the dark grey that goes
            // with the visible mask; once ready they return to the background colour.
            this.Frame_CornorSEPanel.BackColor = (f_FormReady) ? AR_Parameter.colorBG : AR_Parameter.colorDarkGrey;
            this.Frame_CornorSWPanel.BackColor = (f_FormReady) ? AR_Parameter.colorBG : AR_Parameter.colorDarkGrey;
            this.Frame_BorderWa2Panel.BackColor = (f_FormReady) ? AR_Parameter.colorBG : AR_Parameter.colorDarkGrey;
            this.Frame_BorderSaPanel.BackColor = (f_FormReady) ? AR_Parameter.colorBG : AR_Parameter.colorDarkGrey;
            this.Frame_BorderEa2Panel.BackColor = (f_FormReady) ? AR_Parameter.colorBG : AR_Parameter.colorDarkGrey;

            // Every page activation flag is set back to true whenever the message box closes.
            AR_Parameter.f_ActivateSearchPage = true;
            AR_Parameter.f_ActivateNewsListPage = true;
            AR_Parameter.f_ActivateAboutPage = true;
            AR_Parameter.f_ActivateConfigPage = true;
            AR_Parameter.f_ActivateOrderListPage = true;

            // With both cleared, Enter and Escape no longer trigger any message box button after
            // it closes.
            this.AcceptButton = null;
            this.CancelButton = null;

            // Moves focus away from the message controls that were just hidden.
            this.Header_TitleLabel.Focus();
        }

        private int UI1_SetFilteredFontList(Module.AR_FontList.FontListFilterOption enumFontListOption)
        {
            // The engine's int result is passed straight back to the caller unchanged.
            return Engine.AR_AsyncWork.AW_SetFilteredFontList(enumFontListOption);
        }

        private void UI1_ClearFontListSelection()
        {
            Engine.AR_AsyncWork.AW_ClearFontListSelection();
        }

        private void UI1_SetMessageBoxControls()
        {
            // Equals is called on the constant, so a null strLanguage gives false here and ends in
            // the English fallback instead of throwing; any unrecognised value gets the English
            // strings too.
            if (AR_Parameter.LANGUAGE_EN.Equals(Module.AR_UserConfig.strLanguage))
            {
                MsgBox_MemberEm_NameLabel.Text = Module.AR_ServerConfig.strUiMembershipEng;
                strUiMessageLogIn = Module.AR_ServerConfig.strUiMessageLogInEng;
            }
            else if (AR_Parameter.LANGUAGE_ZHTW.Equals(Module.AR_UserConfig.strLanguage))
            {
                MsgBox_MemberEm_NameLabel.Text = Module.AR_ServerConfig.strUiMembershipCht;
                strUiMessageLogIn = Module.AR_ServerConfig.strUiMessageLogInCht;
            }
            else if (AR_Parameter.LANGUAGE_ZHCN.Equals(Module.AR_UserConfig.strLanguage))
            {
                MsgBox_MemberEm_NameLabel.Text = Module.AR_ServerConfig.strUiMembershipChs;
                strUiMessageLogIn = Module.AR_ServerConfig.strUiMessageLogInChs;
            }
            else
            {
                MsgBox_MemberEm_NameLabel.Text = Module.AR_ServerConfig.strUiMembershipEng;
                strUiMessageLogIn = Module.AR_ServerConfig.strUiMessageLogInEng;
            }
        }
    }
}
