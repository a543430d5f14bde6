/*
 * Fills and shows the main form's built-in message overlay: a mask panel over the client area
 * between the frame borders and header, with a dialog panel centred in it. UI1_ShowMessage stores
 * the mode and caller-thread flag on AR_MessageBox and sets the title, content and links. A switch
 * then lays out every dialog control for one of six layouts: login and relogin, running, big
 * message, news, update, or the default small message. A second switch picks the button captions
 * and overrides button visibility. The mask is then placed, the frame panels recoloured, the page
 * activation flags cleared, and the overlay shown with OK focused.
 */
using System;

using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections.Generic;

using FontManagerClient.App_Code.Module;

using SM = System.Management;

namespace FontManagerClient.App_Code.UI
{
    public partial class Form_Main : Form, IMessageFilter
    {
        /// <summary>
        /// Each call rebuilds the overlay from scratch, since the same controls serve every mode.
        /// Every branch of the mode switch sets Visible on each dialog control, so visibility from
        /// the previous dialog never carries over. Properties some branches never touch do carry
        /// over, such as the content panel's Anchor and the title's TextAlign. listLinkContent must
        /// not be null, because its Count is read directly; an empty list shows the content with no
        /// links. Every step sets control properties directly, so this runs on the UI thread, and
        /// f_RequestFromUiThread is only recorded here.
        /// </summary>
        private void UI1_ShowMessage(AR_MessageBox.MsgBoxMode enumMode, AR_MessageBox.MsgBoxIcon enumIcon, AR_MessageBox.MsgBoxButtonSet enumButtonSet, string strTitle, string strContent, List<LinkLabel.Link> listLinkContent, bool f_RequestFromUiThread)
        {
            // These static fields on AR_MessageBox keep the open dialog's state beyond this call:
            // that a dialog is showing, whether the request came from the UI thread, and which
            // mode it uses. They are written before any layout work.
            AR_MessageBox.f_messageBoxShowed = true;
            AR_MessageBox.f_MessageFromUiThread = f_RequestFromUiThread;
            AR_MessageBox.enumMode = enumMode;

            // Title and content text are assigned for every mode, even those that hide the title
            // or content panel below, so a hidden title still holds the caller's string.
            MsgBox_MsgTitleLabel.Text = strTitle;

            MsgBox_MsgContent_ContentLinkLabel.Text = strContent;
            // Links from the previous dialog are cleared first; otherwise they would pile up
            // across calls.
            MsgBox_MsgContent_ContentLinkLabel.Links.Clear();
            // Each link is re-created from its Start, Length and LinkData rather than adding the
            // caller's Link objects. Start and Length index into strContent, so Start 10 with
            // Length 5 marks characters 10 to 14 of the text just assigned.
            for (int i = 0; i < listLinkContent.Count; i++) MsgBox_MsgContent_ContentLinkLabel.Links.Add(listLinkContent[i].Start, listLinkContent[i].Length, listLinkContent[i].LinkData);
            // The handler is removed before it is added, so it stays attached exactly once however
            // often the dialog is shown, and a click raises one call rather than one per show.
            // Removing a handler that is not attached does nothing.
            MsgBox_MsgContent_ContentLinkLabel.LinkClicked -= new LinkLabelLinkClickedEventHandler(MsgBox_MsgContent_ContentLinkLabel_LinkClicked);
            MsgBox_MsgContent_ContentLinkLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(MsgBox_MsgContent_ContentLinkLabel_LinkClicked);

            // The mask is sized to the current window first, because the large, news and update
            // layouts size the dialog from it. Width = window width - west border - east border.
            // For example, a 1000 window with 5 pixel borders gives a 990 mask.
            MsgBox_MaskPanel.Width = this.Width - intBorderWa_Width - intBorderEa_Width;
            // Height also takes off the header, since the mask sits below it: a 700 high window
            // with 5 pixel north and south borders and a 40 pixel header gives a 650 high mask.
            MsgBox_MaskPanel.Height = this.Height - intBorderNa_Height - intHeader_Height - intBorderSa_Height;

            // The title sizes to its text in every mode but the busy one, which turns this off.
            MsgBox_MsgTitleLabel.AutoSize = true;

            // In C#, default is taken only when no case matches, whatever its position, so any
            // mode not named by a case gets the small message layout.
            switch (enumMode)
            {
                case AR_MessageBox.MsgBoxMode.MODE_LOGIN:
                case AR_MessageBox.MsgBoxMode.MODE_RELOGIN:
                    // Login and relogin use a fixed size and a dark grey panel; the content label
                    // and field labels below take the same dark grey background so they blend into
                    // it.
                    MsgBox_Panel.Width = intMsgBoxLi_Width;
                    MsgBox_Panel.Height = intMsgBoxLi_Height;
                    MsgBox_Panel.BackColor = AR_Parameter.colorDarkGrey;

                    // Both login modes hide the close button and the message icon.
                    MsgBox_CloseButton.Visible = false;

                    MsgBox_MsgIconPanel.Visible = false;

                    MsgBox_MsgTitleLabel.ForeColor = AR_Parameter.colorWhite;
                    // The title is placed at fixed coordinates and, with AutoSize on, sizes itself
                    // to its text in the login title font.
                    MsgBox_MsgTitleLabel.Left = intMsgBoxLi_TitleLeft;
                    MsgBox_MsgTitleLabel.Top = intMsgBoxLi_TitleTop;
                    // UseCompatibleTextRendering set to true draws the text with GDI+ rather than
                    // GDI text rendering.
                    MsgBox_MsgTitleLabel.UseCompatibleTextRendering = true;
                    MsgBox_MsgTitleLabel.Font = AR_Parameter.ftMsgBox_Title_LogIn;
                    MsgBox_MsgTitleLabel.Visible = true;

                    MsgBox_MsgContent_Panel.Width = MsgBox_Panel.Width;
                    MsgBox_MsgContent_Panel.Height = intMsgBoxLi_ContentBoxHeight;
                    MsgBox_MsgContent_Panel.Left = intMsgBoxLi_ContentBoxLeft;
                    MsgBox_MsgContent_Panel.Top = intMsgBoxLi_ContentBoxTop;
                    MsgBox_MsgContent_Panel.Visible = true;

                    // MaximumSize caps the content label at the content panel's width; the height
                    // of 0 sets no height limit.
                    MsgBox_MsgContent_ContentLinkLabel.MaximumSize = new Size(MsgBox_MsgContent_Panel.Width, 0);
                    MsgBox_MsgContent_ContentLinkLabel.BackColor = AR_Parameter.colorDarkGrey;
                    MsgBox_MsgContent_ContentLinkLabel.ForeColor = AR_Parameter.colorWhite;
                    MsgBox_MsgContent_ContentLinkLabel.Font = AR_Parameter.ftMsgBox_Content_Login;
                    MsgBox_MsgContent_ContentLinkLabel.Visible = true;

                    MsgBox_MemberEm_NameLabel.Left = intMsgBoxLi_MemberEmNameLeft;
                    MsgBox_MemberEm_NameLabel.Top = intMsgBoxLi_MemberEmNameTop;
                    MsgBox_MemberEm_NameLabel.BackColor = AR_Parameter.colorDarkGrey;
                    MsgBox_MemberEm_NameLabel.ForeColor = AR_Parameter.colorWhite;
                    MsgBox_MemberEm_NameLabel.UseCompatibleTextRendering = true;
                    MsgBox_MemberEm_NameLabel.Font = AR_Parameter.ftMsgBox_Content_Login;
                    MsgBox_MemberEm_NameLabel.Visible = true;

                    MsgBox_MemberEm_ValueTextBox.Width = MsgBox_Panel.Width;
                    MsgBox_MemberEm_ValueTextBox.Left = intMsgBoxLi_MemberEmValueLeft;
                    MsgBox_MemberEm_ValueTextBox.Top = intMsgBoxLi_MemberEmValueTop;
                    MsgBox_MemberEm_ValueTextBox.Visible = true;
                    // Relogin fills the email box from AR_UserInfo.strMemberEm and locks it, so
                    // only the password can be typed. Plain login makes the box editable but does
                    // not clear it, so whatever text it last held stays.
                    if (enumMode.Equals(AR_MessageBox.MsgBoxMode.MODE_RELOGIN))
                    {
                        MsgBox_MemberEm_ValueTextBox.Text = AR_UserInfo.strMemberEm;
                        MsgBox_MemberEm_ValueTextBox.ReadOnly = true;
                    }
                    else
                    {
                        MsgBox_MemberEm_ValueTextBox.ReadOnly = false;
                    }

                    MsgBox_MemberPw_NameLabel.Left = intMsgBoxLi_MemberPwNameLeft;
                    MsgBox_MemberPw_NameLabel.Top = intMsgBoxLi_MemberPwNameTop;
                    MsgBox_MemberPw_NameLabel.BackColor = AR_Parameter.colorDarkGrey;
                    MsgBox_MemberPw_NameLabel.ForeColor = AR_Parameter.colorWhite;
                    MsgBox_MemberPw_NameLabel.UseCompatibleTextRendering = true;
                    MsgBox_MemberPw_NameLabel.Font = AR_Parameter.ftMsgBox_Content_Login;
                    MsgBox_MemberPw_NameLabel.Visible = true;

                    MsgBox_MemberPw_ValueTextBox.Width = MsgBox_Panel.Width;
                    MsgBox_MemberPw_ValueTextBox.Left = intMsgBoxLi_MemberPwValueLeft;
                    MsgBox_MemberPw_ValueTextBox.Top = intMsgBoxLi_MemberPwValueTop;
                    MsgBox_MemberPw_ValueTextBox.Visible = true;
                    // The password box is emptied on every login or relogin show, unlike the email
                    // box.
                    MsgBox_MemberPw_ValueTextBox.Text = string.Empty;

                    MsgBox_ForgetPwLinkLabel.Left = intMsgBoxLi_ForgetPwLinkLeft;
                    MsgBox_ForgetPwLinkLabel.Top = intMsgBoxLi_ForgetPwLinkTop;
                    MsgBox_ForgetPwLinkLabel.ForeColor = AR_Parameter.colorLightGrey;
                    MsgBox_ForgetPwLinkLabel.UseCompatibleTextRendering = true;
                    MsgBox_ForgetPwLinkLabel.Font = AR_Parameter.ftMsgBox_Content_Login_ForgetPw;
                    MsgBox_ForgetPwLinkLabel.Visible = true;

                    // The proxy check box sits a fixed gap to the right of the forget-password
                    // link and reads the link's Right, which is Left plus Width, so these lines
                    // must stay after the link is placed and given its font. A link at Left 20
                    // that is 120 wide, with a 15 gap, puts the box at 155.
                    MsgBox_UseSystemProxyCheckBox.Left = MsgBox_ForgetPwLinkLabel.Right + intMsgBoxLi_UseSystemProxyRelativeLeft;
                    MsgBox_UseSystemProxyCheckBox.Top = intMsgBoxLi_UseSystemProxyTop;
                    MsgBox_UseSystemProxyCheckBox.ForeColor = AR_Parameter.colorLightGrey;
                    MsgBox_UseSystemProxyCheckBox.UseCompatibleTextRendering = true;
                    MsgBox_UseSystemProxyCheckBox.Font = AR_Parameter.ftMsgBox_Content_Login;
                    MsgBox_UseSystemProxyCheckBox.Visible = true;

                    // OK spans the panel's width and sits against the bottom: Top = panel height -
                    // bottom margin - button height, so a 400 high panel, a 20 margin and a 40
                    // high button give Top 340.
                    MsgBox_OkButton.Width = MsgBox_Panel.Width;
                    MsgBox_OkButton.Height = intMsgBoxLi_OkButtonHeight;
                    MsgBox_OkButton.Left = intMsgBoxLi_OkButtonLeft;
                    MsgBox_OkButton.Top = MsgBox_Panel.Height - intMsgBoxLi_OkButtonBottom - intMsgBoxLi_OkButtonHeight;
                    MsgBox_OkButton.UseCompatibleTextRendering = true;
                    MsgBox_OkButton.Font = AR_Parameter.ftMsgBox_Button;
                    MsgBox_OkButton.Visible = true;

                    // Cancel is hidden here, but the button set switch that follows sets Visible
                    // on both buttons for every set, so that switch decides what finally shows.
                    MsgBox_CancelButton.Visible = false;
                    break;
                // The small message layout uses a fixed size and a white panel, and shows the
                // close button and an icon chosen by enumIcon, with no visible title.
                default:
                    MsgBox_Panel.Width = intMsgBoxMs_Width;
                    MsgBox_Panel.Height = intMsgBoxMs_Height;
                    MsgBox_Panel.BackColor = AR_Parameter.colorWhite;

                    MsgBox_CloseButton.Visible = true;

                    MsgBox_MsgIconPanel.Width = intMsgBoxMs_IconWidth;
                    MsgBox_MsgIconPanel.Height = intMsgBoxMs_IconHeight;
                    MsgBox_MsgIconPanel.Left = intMsgBoxMs_IconLeft;
                    MsgBox_MsgIconPanel.Top = intMsgBoxMs_IconTop;
                    // ICON_INFO and any unlisted icon value both show the information image.
                    switch (enumIcon)
                    {
                        case AR_MessageBox.MsgBoxIcon.ICON_WARNING:
                            MsgBox_MsgIconPanel.BackgroundImage = Properties.Resources.MsgBox_Warning;
                            break;
                        case AR_MessageBox.MsgBoxIcon.ICON_ERROR:
                            MsgBox_MsgIconPanel.BackgroundImage = Properties.Resources.MsgBox_Error;
                            break;
                        case AR_MessageBox.MsgBoxIcon.ICON_QUESTION:
                            MsgBox_MsgIconPanel.BackgroundImage = Properties.Resources.MsgBox_Question;
                            break;
                        case AR_MessageBox.MsgBoxIcon.ICON_INFO:
                        default:
                            MsgBox_MsgIconPanel.BackgroundImage = Properties.Resources.MsgBox_Information;
                            break;
                    }
                    MsgBox_MsgIconPanel.Visible = true;

                    // The title was given strTitle above but is hidden in this layout; only the
                    // content text shows.
                    MsgBox_MsgTitleLabel.Visible = false;

                    // Content width is the panel width less the left and right margins: a 500 wide
                    // panel with margins of 80 and 20 gives 400.
                    MsgBox_MsgContent_Panel.Width = MsgBox_Panel.Width - intMsgBoxMs_ContentBoxLeft - intMsgBoxMs_ContentBoxRight;
                    MsgBox_MsgContent_Panel.Height = intMsgBoxMs_ContentBoxHeight;
                    MsgBox_MsgContent_Panel.Left = intMsgBoxMs_ContentBoxLeft;
                    MsgBox_MsgContent_Panel.Top = intMsgBoxMs_ContentBoxTop;
                    MsgBox_MsgContent_Panel.Visible = true;

                    MsgBox_MsgContent_ContentLinkLabel.BackColor = AR_Parameter.colorWhite;
                    MsgBox_MsgContent_ContentLinkLabel.ForeColor = AR_Parameter.colorBlack;
                    // MaximumSize copies the content panel's width, so it must come after that
                    // width is set, or the label would be capped at the previous dialog's width.
                    MsgBox_MsgContent_ContentLinkLabel.MaximumSize = new Size(MsgBox_MsgContent_Panel.Width, 0);
                    MsgBox_MsgContent_ContentLinkLabel.Font = AR_Parameter.ftMsgBox_Content_Message;
                    MsgBox_MsgContent_ContentLinkLabel.Visible = true;

                    MsgBox_MemberEm_NameLabel.Visible = false;

                    MsgBox_MemberEm_ValueTextBox.Visible = false;

                    MsgBox_MemberPw_NameLabel.Visible = false;

                    MsgBox_MemberPw_ValueTextBox.Visible = false;

                    MsgBox_ForgetPwLinkLabel.Visible = false;

                    MsgBox_UseSystemProxyCheckBox.Visible = false;

                    MsgBox_OkButton.Width = intMsgBoxMs_OkButtonWidth;
                    MsgBox_OkButton.Height = intMsgBoxMs_OkButtonHeight;
                    // OK is right aligned: Left = panel width - right margin - button width, so
                    // 500, 20 and 100 give 380.
                    MsgBox_OkButton.Left = MsgBox_Panel.Width - intMsgBoxMs_OkButtonRight - intMsgBoxMs_OkButtonWidth;
                    MsgBox_OkButton.Top = MsgBox_Panel.Height - intMsgBoxMs_OkButtonBottom - intMsgBoxMs_OkButtonHeight;
                    MsgBox_OkButton.UseCompatibleTextRendering = true;
                    MsgBox_OkButton.Font = AR_Parameter.ftMsgBox_Button;
                    MsgBox_OkButton.Visible = true;

                    MsgBox_CancelButton.Width = intMsgBoxMs_CancelButtonWidth;
                    MsgBox_CancelButton.Height = intMsgBoxMs_CancelButtonHeight;
                    // Cancel sits to the left of OK at OK.Left - gap - cancel width: with OK at
                    // 380, a 10 gap and a 100 wide Cancel, it lands at 270. OK's Left must be set
                    // first.
                    MsgBox_CancelButton.Left = MsgBox_OkButton.Left - intMsgBoxMs_CancelButtonRelativeRight - intMsgBoxMs_CancelButtonWidth;
                    // Cancel's Top uses OK's bottom margin, so the bottom edges of both buttons
                    // line up even if their heights differ.
                    MsgBox_CancelButton.Top = MsgBox_Panel.Height - intMsgBoxMs_OkButtonBottom - intMsgBoxMs_CancelButtonHeight;
                    MsgBox_CancelButton.UseCompatibleTextRendering = true;
                    MsgBox_CancelButton.Font = AR_Parameter.ftMsgBox_Button;
                    MsgBox_CancelButton.Visible = true;
                    break;
                case AR_MessageBox.MsgBoxMode.MODE_MESSAGE_BIG:
                    // Large, news and update modes size the panel from the mask panel, not from
                    // fixed values. Padding is taken from each side, hence the factor of two: an
                    // 800 wide mask with 50 padding gives a 700 wide panel. The mask is sized to
                    // the current window before this switch.
                    MsgBox_Panel.Width = MsgBox_MaskPanel.Width - intMsgBoxMb_Padding * 2;
                    MsgBox_Panel.Height = MsgBox_MaskPanel.Height - intMsgBoxMb_Padding * 2;
                    MsgBox_Panel.BackColor = AR_Parameter.colorWhite;

                    MsgBox_CloseButton.Visible = true;

                    // The icon takes the big-mode size and position; the image is chosen by the
                    // same rules as the small layout.
                    MsgBox_MsgIconPanel.Width = intMsgBoxMb_IconWidth;
                    MsgBox_MsgIconPanel.Height = intMsgBoxMb_IconHeight;
                    MsgBox_MsgIconPanel.Left = intMsgBoxMb_IconLeft;
                    MsgBox_MsgIconPanel.Top = intMsgBoxMb_IconTop;
                    switch (enumIcon)
                    {
                        case AR_MessageBox.MsgBoxIcon.ICON_WARNING:
                            MsgBox_MsgIconPanel.BackgroundImage = Properties.Resources.MsgBox_Warning;
                            break;
                        case AR_MessageBox.MsgBoxIcon.ICON_ERROR:
                            MsgBox_MsgIconPanel.BackgroundImage = Properties.Resources.MsgBox_Error;
                            break;
                        case AR_MessageBox.MsgBoxIcon.ICON_QUESTION:
                            MsgBox_MsgIconPanel.BackgroundImage = Properties.Resources.MsgBox_Question;
                            break;
                        case AR_MessageBox.MsgBoxIcon.ICON_INFO:
                        default:
                            MsgBox_MsgIconPanel.BackgroundImage = Properties.Resources.MsgBox_Information;
                            break;
                    }
                    MsgBox_MsgIconPanel.Visible = true;

                    MsgBox_MsgTitleLabel.Visible = false;

                    MsgBox_MsgContent_Panel.Width = MsgBox_Panel.Width - intMsgBoxMb_ContentBoxLeft - intMsgBoxMb_ContentBoxRight;
                    // Content fills the panel less its four margins, so a 500 high panel with a 60
                    // top and an 80 bottom margin gives a 360 high content panel.
                    MsgBox_MsgContent_Panel.Height = MsgBox_Panel.Height - intMsgBoxMb_ContentBoxTop - intMsgBoxMb_ContentBoxBottom;
                    MsgBox_MsgContent_Panel.Left = intMsgBoxMb_ContentBoxLeft;
                    MsgBox_MsgContent_Panel.Top = intMsgBoxMb_ContentBoxTop;
                    // Anchoring on all four sides makes the content panel stretch with
                    // MsgBox_Panel if the panel is resized later. No other branch resets Anchor,
                    // so it stays set once one of these three modes has run.
                    MsgBox_MsgContent_Panel.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
                    MsgBox_MsgContent_Panel.Visible = true;

                    MsgBox_MsgContent_ContentLinkLabel.BackColor = AR_Parameter.colorWhite;
                    MsgBox_MsgContent_ContentLinkLabel.ForeColor = AR_Parameter.colorBlack;
                    MsgBox_MsgContent_ContentLinkLabel.MaximumSize = new Size(MsgBox_MsgContent_Panel.Width, 0);
                    MsgBox_MsgContent_ContentLinkLabel.Font = AR_Parameter.ftMsgBox_Content_Message;
                    MsgBox_MsgContent_ContentLinkLabel.Visible = true;

                    MsgBox_MemberEm_NameLabel.Visible = false;

                    MsgBox_MemberEm_ValueTextBox.Visible = false;

                    MsgBox_MemberPw_NameLabel.Visible = false;

                    MsgBox_MemberPw_ValueTextBox.Visible = false;

                    MsgBox_ForgetPwLinkLabel.Visible = false;

                    MsgBox_UseSystemProxyCheckBox.Visible = false;

                    MsgBox_OkButton.Width = intMsgBoxMb_OkButtonWidth;
                    MsgBox_OkButton.Height = intMsgBoxMb_OkButtonHeight;
                    MsgBox_OkButton.Left = MsgBox_Panel.Width - intMsgBoxMb_OkButtonRight - intMsgBoxMb_OkButtonWidth;
                    MsgBox_OkButton.Top = MsgBox_Panel.Height - intMsgBoxMb_OkButtonBottom - intMsgBoxMb_OkButtonHeight;
                    MsgBox_OkButton.UseCompatibleTextRendering = true;
                    MsgBox_OkButton.Font = AR_Parameter.ftMsgBox_Button;
                    MsgBox_OkButton.Visible = true;

                    MsgBox_CancelButton.Width = intMsgBoxMb_CancelButtonWidth;
                    MsgBox_CancelButton.Height = intMsgBoxMb_CancelButtonHeight;
                    MsgBox_CancelButton.Left = MsgBox_OkButton.Left - intMsgBoxMb_CancelButtonRelativeRight - intMsgBoxMb_CancelButtonWidth;
                    // Unlike the small layout, Cancel here uses its own bottom margin.
                    MsgBox_CancelButton.Top = MsgBox_Panel.Height - intMsgBoxMb_CancelButtonBottom - intMsgBoxMb_CancelButtonHeight;
                    MsgBox_CancelButton.UseCompatibleTextRendering = true;
                    MsgBox_CancelButton.Font = AR_Parameter.ftMsgBox_Button;
                    MsgBox_CancelButton.Visible = true;
                    break;
                // News mode shows a title instead of an icon, and its layout shows only the OK
                // button.
                case AR_MessageBox.MsgBoxMode.MODE_NEWS:
                    MsgBox_Panel.Width = MsgBox_MaskPanel.Width - intMsgBoxNe_Padding * 2;
                    MsgBox_Panel.Height = MsgBox_MaskPanel.Height - intMsgBoxNe_Padding * 2;
                    MsgBox_Panel.BackColor = AR_Parameter.colorWhite;

                    MsgBox_CloseButton.Visible = true;

                    MsgBox_MsgIconPanel.Visible = false;

                    // The title sits at fixed coordinates and sizes itself to its text in the
                    // message title font.
                    MsgBox_MsgTitleLabel.Left = intMsgBoxNe_TitleLeft;
                    MsgBox_MsgTitleLabel.Top = intMsgBoxNe_TitleTop;
                    MsgBox_MsgTitleLabel.ForeColor = AR_Parameter.colorBlack;
                    MsgBox_MsgTitleLabel.UseCompatibleTextRendering = true;
                    MsgBox_MsgTitleLabel.Font = AR_Parameter.ftMsgBox_Title_Message;
                    MsgBox_MsgTitleLabel.Visible = true;

                    MsgBox_MsgContent_Panel.Width = MsgBox_Panel.Width - intMsgBoxNe_ContentBoxLeft - intMsgBoxNe_ContentBoxRight;
                    MsgBox_MsgContent_Panel.Height = MsgBox_Panel.Height - intMsgBoxNe_ContentBoxTop - intMsgBoxNe_ContentBoxBottom;
                    MsgBox_MsgContent_Panel.Left = intMsgBoxNe_ContentBoxLeft;
                    MsgBox_MsgContent_Panel.Top = intMsgBoxNe_ContentBoxTop;
                    MsgBox_MsgContent_Panel.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
                    MsgBox_MsgContent_Panel.Visible = true;

                    MsgBox_MsgContent_ContentLinkLabel.BackColor = AR_Parameter.colorWhite;
                    MsgBox_MsgContent_ContentLinkLabel.ForeColor = AR_Parameter.colorBlack;
                    MsgBox_MsgContent_ContentLinkLabel.MaximumSize = new Size(MsgBox_MsgContent_Panel.Width, 0);
                    MsgBox_MsgContent_ContentLinkLabel.Font = AR_Parameter.ftMsgBox_Content_Message;
                    MsgBox_MsgContent_ContentLinkLabel.Visible = true;

                    MsgBox_MemberEm_NameLabel.Visible = false;

                    MsgBox_MemberEm_ValueTextBox.Visible = false;

                    MsgBox_MemberPw_NameLabel.Visible = false;

                    MsgBox_MemberPw_ValueTextBox.Visible = false;

                    MsgBox_ForgetPwLinkLabel.Visible = false;

                    MsgBox_UseSystemProxyCheckBox.Visible = false;

                    MsgBox_OkButton.Width = intMsgBoxNe_OkButtonWidth;
                    MsgBox_OkButton.Height = intMsgBoxNe_OkButtonHeight;
                    MsgBox_OkButton.Left = MsgBox_Panel.Width - intMsgBoxNe_OkButtonRight - intMsgBoxNe_OkButtonWidth;
                    MsgBox_OkButton.Top = MsgBox_Panel.Height - intMsgBoxNe_OkButtonBottom - intMsgBoxNe_OkButtonHeight;
                    MsgBox_OkButton.UseCompatibleTextRendering = true;
                    MsgBox_OkButton.Font = AR_Parameter.ftMsgBox_Button;
                    MsgBox_OkButton.Visible = true;

                    MsgBox_CancelButton.Visible = false;
                    break;
                case AR_MessageBox.MsgBoxMode.MODE_UPDATE:
                    // Update mode shows a title in the update font and lays out both buttons.
                    MsgBox_Panel.Width = MsgBox_MaskPanel.Width - intMsgBoxUd_Padding * 2;
                    MsgBox_Panel.Height = MsgBox_MaskPanel.Height - intMsgBoxUd_Padding * 2;
                    MsgBox_Panel.BackColor = AR_Parameter.colorWhite;

                    MsgBox_CloseButton.Visible = true;

                    MsgBox_MsgIconPanel.Visible = false;

                    MsgBox_MsgTitleLabel.Left = intMsgBoxUd_TitleLeft;
                    MsgBox_MsgTitleLabel.Top = intMsgBoxUd_TitleTop;
                    MsgBox_MsgTitleLabel.ForeColor = AR_Parameter.colorBlack;
                    MsgBox_MsgTitleLabel.UseCompatibleTextRendering = true;
                    MsgBox_MsgTitleLabel.Font = AR_Parameter.ftMsgBox_Title_Update;
                    MsgBox_MsgTitleLabel.Visible = true;

                    MsgBox_MsgContent_Panel.Width = MsgBox_Panel.Width - intMsgBoxUd_ContentBoxLeft - intMsgBoxUd_ContentBoxRight;
                    MsgBox_MsgContent_Panel.Height = MsgBox_Panel.Height - intMsgBoxUd_ContentBoxTop - intMsgBoxUd_ContentBoxBottom;
                    MsgBox_MsgContent_Panel.Left = intMsgBoxUd_ContentBoxLeft;
                    MsgBox_MsgContent_Panel.Top = intMsgBoxUd_ContentBoxTop;
                    MsgBox_MsgContent_Panel.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
                    MsgBox_MsgContent_Panel.Visible = true;

                    // The label's width cap leaves intMsgBoxUd_ContentBoxScorllWidth free at the
                    // right of the content panel: a 600 wide panel with 20 reserved keeps the text
                    // within 580. The other layouts use the full width.
                    MsgBox_MsgContent_ContentLinkLabel.MaximumSize = new Size(MsgBox_MsgContent_Panel.Width - intMsgBoxUd_ContentBoxScorllWidth, 0);
                    MsgBox_MsgContent_ContentLinkLabel.BackColor = AR_Parameter.colorWhite;
                    MsgBox_MsgContent_ContentLinkLabel.ForeColor = AR_Parameter.colorBlack;
                    MsgBox_MsgContent_ContentLinkLabel.Font = AR_Parameter.ftMsgBox_Content_Update;
                    MsgBox_MsgContent_ContentLinkLabel.Visible = true;

                    MsgBox_MemberEm_NameLabel.Visible = false;

                    MsgBox_MemberEm_ValueTextBox.Visible = false;

                    MsgBox_MemberPw_NameLabel.Visible = false;

                    MsgBox_MemberPw_ValueTextBox.Visible = false;

                    MsgBox_ForgetPwLinkLabel.Visible = false;

                    MsgBox_UseSystemProxyCheckBox.Visible = false;

                    MsgBox_OkButton.Width = intMsgBoxUd_OkButtonWidth;
                    MsgBox_OkButton.Height = intMsgBoxUd_OkButtonHeight;
                    MsgBox_OkButton.Left = MsgBox_Panel.Width - intMsgBoxUd_OkButtonRight - intMsgBoxUd_OkButtonWidth;
                    MsgBox_OkButton.Top = MsgBox_Panel.Height - intMsgBoxUd_OkButtonBottom - intMsgBoxUd_OkButtonHeight;
                    MsgBox_OkButton.UseCompatibleTextRendering = true;
                    MsgBox_OkButton.Font = AR_Parameter.ftMsgBox_Button;
                    MsgBox_OkButton.Visible = true;

                    MsgBox_CancelButton.Width = intMsgBoxUd_CancelButtonWidth;
                    MsgBox_CancelButton.Height = intMsgBoxUd_CancelButtonHeight;
                    MsgBox_CancelButton.Left = MsgBox_OkButton.Left - intMsgBoxUd_CancelButtonRelativeRight - intMsgBoxUd_CancelButtonWidth;
                    MsgBox_CancelButton.Top = MsgBox_Panel.Height - intMsgBoxUd_CancelButtonBottom - intMsgBoxUd_CancelButtonHeight;
                    MsgBox_CancelButton.UseCompatibleTextRendering = true;
                    MsgBox_CancelButton.Font = AR_Parameter.ftMsgBox_Button;
                    MsgBox_CancelButton.Visible = true;
                    break;
                // Running mode is a fixed-size dark grey box that shows a centred logo and hides
                // the close button.
                case AR_MessageBox.MsgBoxMode.MODE_RUNNING:
                    MsgBox_Panel.Width = intMsgBoxRn_Width;
                    MsgBox_Panel.Height = intMsgBoxRn_Height;
                    MsgBox_Panel.BackColor = AR_Parameter.colorDarkGrey;

                    MsgBox_CloseButton.Visible = false;
                    
                    MsgBox_MsgIconPanel.Width = intMsgBoxRn_IconWidth;
                    MsgBox_MsgIconPanel.Height = intMsgBoxRn_IconHeight;
                    MsgBox_MsgIconPanel.Top = intMsgBoxRn_IconTop;
                    // The logo is centred with integer division: a 301 wide panel and a 100 wide
                    // icon give (301 - 100) / 2 = 100.
                    MsgBox_MsgIconPanel.Left = (MsgBox_Panel.Width - intMsgBoxRn_IconWidth) / 2;
                    MsgBox_MsgIconPanel.BackgroundImage = Properties.Resources.logo2;
                    MsgBox_MsgIconPanel.Visible = true;

                    // AutoSize is turned off so the title can take the full panel width and be
                    // centred by TextAlign. The next call turns it back on before the switch.
                    MsgBox_MsgTitleLabel.AutoSize = false;
                    // The title is set to the full panel width with TextAlign MiddleCenter, but
                    // this branch leaves it hidden. No other branch sets TextAlign, so
                    // MiddleCenter stays for later modes.
                    MsgBox_MsgTitleLabel.Width = MsgBox_Panel.Width;
                    MsgBox_MsgTitleLabel.Height = intMsgBoxRn_TitleHeight;
                    MsgBox_MsgTitleLabel.Left = intMsgBoxRn_TitleLeft;
                    MsgBox_MsgTitleLabel.Top = intMsgBoxRn_TitleTop;
                    MsgBox_MsgTitleLabel.ForeColor = AR_Parameter.colorWhite;
                    MsgBox_MsgTitleLabel.TextAlign = ContentAlignment.MiddleCenter;
                    MsgBox_MsgTitleLabel.UseCompatibleTextRendering = true;
                    MsgBox_MsgTitleLabel.Font = AR_Parameter.ftMsgBox_Title_Closing;
                    MsgBox_MsgTitleLabel.Visible = false;

                    // The content panel, label, login fields and both buttons are hidden; the
                    // button set switch shows the buttons again unless it is BUTTONSET_NONE.
                    MsgBox_MsgContent_Panel.Visible = false;

                    MsgBox_MsgContent_ContentLinkLabel.Visible = false;

                    MsgBox_MemberEm_NameLabel.Visible = false;

                    MsgBox_MemberEm_ValueTextBox.Visible = false;

                    MsgBox_MemberPw_ValueTextBox.Visible = false;

                    MsgBox_MemberPw_NameLabel.Visible = false;

                    MsgBox_ForgetPwLinkLabel.Visible = false;

                    MsgBox_UseSystemProxyCheckBox.Visible = false;

                    MsgBox_OkButton.Visible = false;

                    MsgBox_CancelButton.Visible = false;
                    break;
            }
            // OK colours are set after the mode switch, so every mode gets the same blue button
            // with white text.
            MsgBox_OkButton.FlatAppearance.BorderColor = AR_Parameter.colorBlue;
            MsgBox_OkButton.ForeColor = AR_Parameter.colorWhite;
            MsgBox_OkButton.BackColor = AR_Parameter.colorBlue;
            // Each button set writes the text and Visible of both buttons, overriding what the
            // mode branch chose. Captions are read by key through
            // AR_Parameter.PM_GetStringFromResource.
            switch (enumButtonSet)
            {
                case AR_MessageBox.MsgBoxButtonSet.BUTTONSET_NONE:
                    // BUTTONSET_NONE hides and blanks both buttons, whatever the mode showed.
                    MsgBox_OkButton.Text = string.Empty;
                    MsgBox_OkButton.Visible = false;
                    MsgBox_CancelButton.Text = string.Empty;
                    MsgBox_CancelButton.Visible = false;
                    break;
                case AR_MessageBox.MsgBoxButtonSet.BUTTONSET_OK:
                    MsgBox_OkButton.Text = AR_Parameter.PM_GetStringFromResource("strMsgButtonOk");
                    MsgBox_OkButton.Visible = true;
                    MsgBox_CancelButton.Text = string.Empty;
                    MsgBox_CancelButton.Visible = false;
                    break;
                // The login set differs from the OK set only in OK's caption; Cancel stays hidden.
                case AR_MessageBox.MsgBoxButtonSet.BUTTONSET_LOGIN:
                    MsgBox_OkButton.Text = AR_Parameter.PM_GetStringFromResource("strMsgButtonLogIn");
                    MsgBox_OkButton.Visible = true;
                    MsgBox_CancelButton.Text = string.Empty;
                    MsgBox_CancelButton.Visible = false;
                    break;
                case AR_MessageBox.MsgBoxButtonSet.BUTTONSET_RETRY:
                    MsgBox_OkButton.Text = AR_Parameter.PM_GetStringFromResource("strMsgButtonRetry");
                    MsgBox_OkButton.Visible = true;
                    MsgBox_CancelButton.Text = string.Empty;
                    MsgBox_CancelButton.Visible = false;
                    break;
                case AR_MessageBox.MsgBoxButtonSet.BUTTONSET_RETRY_CANCEL:
                    MsgBox_OkButton.Text = AR_Parameter.PM_GetStringFromResource("strMsgButtonRetry");
                    MsgBox_OkButton.Visible = true;
                    MsgBox_CancelButton.Text = AR_Parameter.PM_GetStringFromResource("strMsgButtonCancel");
                    MsgBox_CancelButton.Visible = true;
                    break;
                case AR_MessageBox.MsgBoxButtonSet.BUTTONSET_CONTINUE_CANCEL:
                    MsgBox_OkButton.Text = AR_Parameter.PM_GetStringFromResource("strMsgButtonContinue");
                    MsgBox_OkButton.Visible = true;
                    MsgBox_CancelButton.Text = AR_Parameter.PM_GetStringFromResource("strMsgButtonCancel");
                    MsgBox_CancelButton.Visible = true;
                    break;
                case AR_MessageBox.MsgBoxButtonSet.BUTTONSET_OK_LATER:
                    MsgBox_OkButton.Text = AR_Parameter.PM_GetStringFromResource("strMsgButtonOk");
                    MsgBox_OkButton.Visible = true;
                    MsgBox_CancelButton.Text = AR_Parameter.PM_GetStringFromResource("strMsgButtonLater");
                    MsgBox_CancelButton.Visible = true;
                    break;
                case AR_MessageBox.MsgBoxButtonSet.BUTTONSET_YES_NO:
                    MsgBox_OkButton.Text = AR_Parameter.PM_GetStringFromResource("strMsgButtonYes");
                    MsgBox_OkButton.Visible = true;
                    MsgBox_CancelButton.Text = AR_Parameter.PM_GetStringFromResource("strMsgButtonNo");
                    MsgBox_CancelButton.Visible = true;
                    break;
                // Any set not listed gets both OK and Cancel.
                default:
                    MsgBox_OkButton.Text = AR_Parameter.PM_GetStringFromResource("strMsgButtonOk");
                    MsgBox_OkButton.Visible = true;
                    MsgBox_CancelButton.Text = AR_Parameter.PM_GetStringFromResource("strMsgButtonCancel");
                    MsgBox_CancelButton.Visible = true;
                    break;
            }

            // The mask's corner is placed inside the west border and below the north border and
            // header, matching what was taken off its size at the start, so it covers exactly the
            // area inside the frame.
            MsgBox_MaskPanel.Left = intBorderWa_Width;
            MsgBox_MaskPanel.Top = intBorderNa_Height + intHeader_Height;
            // The dialog is centred inside the mask, using the mask's new size.
            MsgBox_Panel.Left = (MsgBox_MaskPanel.Width - MsgBox_Panel.Width) / 2;
            // A 300 high panel in a 650 high mask gets Top (650 - 300) / 2 = 175; integer division
            // drops any odd pixel.
            MsgBox_Panel.Top = (MsgBox_MaskPanel.Height - MsgBox_Panel.Height) / 2;

            // The lower frame corners and borders turn dark grey while the overlay is up; nothing
            // in this method sets them back.
            Frame_CornorSEPanel.BackColor = AR_Parameter.colorDarkGrey;
            Frame_CornorSWPanel.BackColor = AR_Parameter.colorDarkGrey;
            Frame_BorderWa2Panel.BackColor = AR_Parameter.colorDarkGrey;
            Frame_BorderSaPanel.BackColor = AR_Parameter.colorDarkGrey;
            Frame_BorderEa2Panel.BackColor = AR_Parameter.colorDarkGrey;

            // All five page activation flags are cleared each time a dialog opens.
            AR_Parameter.f_ActivateSearchPage = false;
            AR_Parameter.f_ActivateNewsListPage = false;
            AR_Parameter.f_ActivateAboutPage = false;
            AR_Parameter.f_ActivateConfigPage = false;
            AR_Parameter.f_ActivateOrderListPage = false;

            // The mask and dialog are made visible only after every size, position and text is
            // set, so the overlay first appears in its final layout.
            MsgBox_MaskPanel.Visible = true;
            MsgBox_Panel.Visible = true;
            // With these set, Enter clicks OK and Esc clicks Cancel, as for any form's
            // AcceptButton and CancelButton.
            this.AcceptButton = MsgBox_OkButton;
            this.CancelButton = MsgBox_CancelButton;
            // Focus comes last, after OK has been made visible; if BUTTONSET_NONE hid OK, Focus
            // does nothing.
            MsgBox_OkButton.Focus();
        }
    }
}
