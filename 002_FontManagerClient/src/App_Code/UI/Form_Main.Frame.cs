/*
 * Implements the main window's own frame. Edge panels draw border lines and resize the form by
 * mouse, and the header drags, maximizes, minimizes or hides the window to the tray. Header
 * buttons switch pages, and the rest are the buttons of an in-window message box. Resize, splitter
 * and header drags share the ptMouseDownTmp field, and each is gated by a flag that a left-button
 * MouseDown sets, MouseMove reads and MouseUp clears. Message box buttons either return a result
 * through AR_MessageBox and re-enable a listener timer, or, when
 * AR_AsyncWork.f_BgThreadCalledByLauncher is set, step a login/update state kept in
 * formLauncher.enumLauncherResult.
 */
using FontManagerClient.App_Code.Engine;
using FontManagerClient.App_Code.Module;
using FontManagerClient.App_Code.UI;
using FontManagerClient.Properties;
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;
namespace FontManagerClient.App_Code.UI
{
public partial class Form_Main : Form, IMessageFilter
{
/// <summary>
/// Draws a one-pixel line along the panel's bottom row; Height - 1 is used because a line at Height
/// would fall outside the panel's drawable area.
/// </summary>
private void Frame_BorderSa_Panel_Paint(object sender, PaintEventArgs e)
{
e.Graphics.DrawLine(blackPen, new Point(0, Frame_BorderSaPanel.Height - 1), new Point(Frame_BorderSaPanel.Width, Frame_BorderSaPanel.Height - 1));
}
/// <summary>
/// Draws a line down the panel's leftmost column.
/// </summary>
private void Frame_BorderWa1_Panel_Paint(object sender, PaintEventArgs e)
{
e.Graphics.DrawLine(blackPen, new Point(0, 0), new Point(0, Frame_BorderWa1Panel.Height));
}
private void Frame_BorderWa2_Panel_Paint(object sender, PaintEventArgs e)
{
e.Graphics.DrawLine(blackPen, new Point(0, 0), new Point(0, Frame_BorderWa2Panel.Height));
}
/// <summary>
/// Draws a line down the panel's rightmost column, at Width - 1 for the same reason as the bottom
/// line.
/// </summary>
private void Frame_BorderEa1_Panel_Paint(object sender, PaintEventArgs e)
{
e.Graphics.DrawLine(blackPen, new Point(Frame_BorderEa1Panel.Width - 1, 0), new Point(Frame_BorderEa1Panel.Width - 1, Frame_BorderEa1Panel.Height));
}
private void Frame_BorderEa2_Panel_Paint(object sender, PaintEventArgs e)
{
e.Graphics.DrawLine(blackPen, new Point(Frame_BorderEa2Panel.Width - 1, 0), new Point(Frame_BorderEa2Panel.Width - 1, Frame_BorderEa2Panel.Height));
}
/// <summary>
/// Starts a resize from the top: the anchor keeps the form's bottom edge, and ptMouseDownTmp.Y
/// holds mouse Y plus height, so the height during the drag is that sum minus the current mouse Y.
/// Example: Top 100, Height 400, press at Y 102 stores anchor 500 and 502; moving to Y 80 gives
/// Height 422.
/// </summary>
private void Frame_BorderNa_Panel_MouseDown(object sender, MouseEventArgs e)
{
if (e.Button == MouseButtons.Left)
{
ptFormResizingAnchor.Y = this.Top + this.Height;
ptMouseDownTmp.Y = MousePosition.Y + this.Height;
f_FormResizing = true;
}
}
/// <summary>
/// Starts a resize from the bottom edge; ptMouseDownTmp.Y is mouse Y minus height, so the move
/// handler takes the new height as the current mouse Y minus it. Example: Height 400, press at 498
/// stores 98, and moving to 550 gives Height 452.
/// </summary>
private void Frame_BorderSa_Panel_MouseDown(object sender, MouseEventArgs e)
{
if (e.Button == MouseButtons.Left)
{
ptFormResizingAnchor.Y = this.Top;
ptMouseDownTmp.Y = MousePosition.Y - this.Height;
f_FormResizing = true;
}
}
/// <summary>
/// Left-edge counterpart of the top-edge start: the anchor is the right edge and ptMouseDownTmp.X
/// is mouse X plus width; the Wa2 handler repeats this exactly.
/// </summary>
private void Frame_BorderWa1_Panel_MouseDown(object sender, MouseEventArgs e)
{
if (e.Button == MouseButtons.Left)
{
ptFormResizingAnchor.X = this.Left + this.Width;
ptMouseDownTmp.X = MousePosition.X + this.Width;
f_FormResizing = true;
}
}
private void Frame_BorderWa2_Panel_MouseDown(object sender, MouseEventArgs e)
{
if (e.Button == MouseButtons.Left)
{
ptFormResizingAnchor.X = this.Left + this.Width;
ptMouseDownTmp.X = MousePosition.X + this.Width;
f_FormResizing = true;
}
}
/// <summary>
/// Starts a resize from the right edge, storing mouse X minus width so the move handler can take
/// the width as mouse X minus it; the Ea2 handler repeats this.
/// </summary>
private void Frame_BorderEa1_Panel_MouseDown(object sender, MouseEventArgs e)
{
if (e.Button == MouseButtons.Left)
{
ptFormResizingAnchor.X = this.Left;
ptMouseDownTmp.X = MousePosition.X - this.Width;
f_FormResizing = true;
}
}
private void Frame_BorderEa2_Panel_MouseDown(object sender, MouseEventArgs e)
{
if (e.Button == MouseButtons.Left)
{
ptFormResizingAnchor.X = this.Left;
ptMouseDownTmp.X = MousePosition.X - this.Width;
f_FormResizing = true;
}
}
/// <summary>
/// Runs only between a top-edge MouseDown and a border MouseUp, since every border panel shares
/// f_FormResizing.
/// </summary>
private void Frame_BorderNa_Panel_MouseMove(object sender, MouseEventArgs e)
{
if (f_FormResizing)
{
this.Height = ptMouseDownTmp.Y - MousePosition.Y; //원래 조작하려던 폼 크기로 이벤트 반환.
// Example: with the anchor at 500 and a minimum height of 300, the else branch puts Top at 200, so
// the bottom edge stays where it was when pressed.
if (this.Height > intForm_HeightMin)
this.Top = MousePosition.Y; //폼의 최소 크기보다 크다면 실제 크기를 반영해 이벤트 전환. *폼의 세로크기는 ptMouseDownTmp가 아닌 ptFormResizingAnchor로 연산해야 함.
else
this.Top = ptFormResizingAnchor.Y - intForm_HeightMin; //프로그램 최소 크기로 일단 강제 조정. 리사이징 앵커를 연산해 이벤트 전환.
}
}
private void Frame_BorderSa_Panel_MouseMove(object sender, MouseEventArgs e)
{
if (f_FormResizing)
{
this.Height = MousePosition.Y - ptMouseDownTmp.Y; //원래 조작하려던 폼 크기로 이벤트 반환.
}
}
/// <summary>
/// Same scheme as the top edge on the X axis, keeping the right edge at ptFormResizingAnchor.X once
/// the width reaches intForm_WidthMin.
/// </summary>
private void Frame_BorderWa1_Panel_MouseMove(object sender, MouseEventArgs e)
{
if (f_FormResizing)
{
this.Width = ptMouseDownTmp.X - MousePosition.X; //원래 조작하려던 폼 크기로 이벤트 반환.
if (this.Width > intForm_WidthMin)
this.Left = MousePosition.X; //폼의 최소 크기보다 크다면 실제 크기를 반영해 이벤트 전환. *폼의 가로크기는 ptMouseDownTmp가 아닌 ptFormResizingAnchor로 연산해야 함.
else
this.Left = ptFormResizingAnchor.X - intForm_WidthMin; //프로그램 최소 크기로 일단 강제 조정. 리사이징 앵커를 연산해 이벤트 전환.
}
}
private void Frame_BorderWa2_Panel_MouseMove(object sender, MouseEventArgs e)
{
if (f_FormResizing)
{
this.Width = ptMouseDownTmp.X - MousePosition.X; //원래 조작하려던 폼 크기로 이벤트 반환.
if (this.Width > intForm_WidthMin)
this.Left = MousePosition.X; //폼의 최소 크기보다 크다면 실제 크기를 반영해 이벤트 전환. *폼의 가로크기는 ptMouseDownTmp가 아닌 ptFormResizingAnchor로 연산해야 함.
else
this.Left = ptFormResizingAnchor.X - intForm_WidthMin; //프로그램 최소 크기로 일단 강제 조정. 리사이징 앵커를 연산해 이벤트 전환.
}
}
/// <summary>
/// Only the width changes because the left edge stays put. Example: width 600, press at X 700
/// stores 100, and the mouse at 760 gives width 660.
/// </summary>
private void Frame_BorderEa1_Panel_MouseMove(object sender, MouseEventArgs e)
{
if (f_FormResizing)
{
this.Width = MousePosition.X - ptMouseDownTmp.X; //원래 조작하려던 폼 크기로 이벤트 반환.
}
}
private void Frame_BorderEa2_Panel_MouseMove(object sender, MouseEventArgs e)
{
if (f_FormResizing)
{
this.Width = MousePosition.X - ptMouseDownTmp.X; //원래 조작하려던 폼 크기로 이벤트 반환.
}
}
/// <summary>
/// Each border clears the shared flag on release; WinForms sends MouseUp to the control that got
/// the MouseDown, so the drag ends even when the button is released elsewhere.
/// </summary>
private void Frame_BorderNa_Panel_MouseUp(object sender, MouseEventArgs e)
{
f_FormResizing = false;
}
private void Frame_BorderSa_Panel_MouseUp(object sender, MouseEventArgs e)
{
f_FormResizing = false;
}
private void Frame_BorderWa1_Panel_MouseUp(object sender, MouseEventArgs e)
{
f_FormResizing = false;
}
private void Frame_BorderWa2_Panel_MouseUp(object sender, MouseEventArgs e)
{
f_FormResizing = false;
}
private void Frame_BorderEa1_Panel_MouseUp(object sender, MouseEventArgs e)
{
f_FormResizing = false;
}
private void Frame_BorderEa2_Panel_MouseUp(object sender, MouseEventArgs e)
{
f_FormResizing = false;
}
/// <summary>
/// Stores the press position relative to the form's left edge, less the border width and
/// intSide_Width, in the shared ptMouseDownTmp.X, then arms the splitter drag.
/// </summary>
private void Frame_Splitter_Panel_MouseDown(object sender, MouseEventArgs e)
{
if (e.Button == MouseButtons.Left)
{
ptMouseDownTmp.X = MousePosition.X - this.Left - intBorderWa_Width - intSide_Width;
f_FormSplitterDragging = true;
}
}
/// <summary>
/// UI_MoveSplitter runs on every mouse move while the flag is set; only this panel's MouseUp clears
/// it.
/// </summary>
private void Frame_Splitter_Panel_MouseMove(object sender, MouseEventArgs e)
{
if (f_FormSplitterDragging)
{
UI_MoveSplitter();
}
}
private void Frame_Splitter_Panel_MouseUp(object sender, MouseEventArgs e)
{
f_FormSplitterDragging = false;
}
private void Header_Panel_MouseDoubleClick(object sender, MouseEventArgs e)
{
EV_Header_MouseDoubleClick(sender, e);
}
/// <summary>
/// Used by the header double-click, the title label double-click and the maximize button; it
/// toggles between Maximized and Normal, then calls UI_ResizeForm after the state change.
/// </summary>
private void EV_Header_MouseDoubleClick(object sender, MouseEventArgs e)
{
this.WindowState = (this.WindowState == FormWindowState.Maximized) ? FormWindowState.Normal : FormWindowState.Maximized;
UI_ResizeForm();
}
private void Header_Panel_MouseDown(object sender, MouseEventArgs e)
{
// The header panel is its own reference point, so the offset is zero; the offset is added to the
// press coordinates before they are stored.
Point ptOffset = new Point(0,0);
EV_Header_MouseDown(e, ptOffset);
}
private void EV_Header_MouseDown(MouseEventArgs e, Point ptOffset)
{
int intTmpX; int intTmpY;
intTmpX = e.X + ptOffset.X;
intTmpY = e.Y + ptOffset.Y;
// Stores the press point inside the header so the move handler can keep that point under the
// cursor.
if (this.WindowState != FormWindowState.Maximized) //폼 최대하 시 드래그 무시.
if (e.Button == MouseButtons.Left)
{
ptMouseDownTmp.X = intTmpX;
ptMouseDownTmp.Y = intTmpY;
f_FormDragging = true;
}
}
private void Header_Panel_MouseMove(object sender, MouseEventArgs e)
{
EV_Header_MouseMove();
}
private void EV_Header_MouseMove()
{
// Example: a press at header X 50, a cursor moved to screen X 650 and a FrameBorderSize.Width of 4
// give Left = 596; Top is worked out the same way on Y.
if (f_FormDragging)
{
//리사이징 간 이벤트 전환 시 폼의 우측/하측 벗어나며 길이 틀어지는 문제를 방지하기 위해, 폼의 시작점만 이동시켜서 화면의 상대적 폼 길이 안정화.
this.Left = MousePosition.X - ptMouseDownTmp.X - SystemInformation.FrameBorderSize.Width; //크기 조절이 되는 외곽 경계선의 너비만큼 offset을 줌.
this.Top = MousePosition.Y - ptMouseDownTmp.Y - SystemInformation.FrameBorderSize.Height; //크기 조절이 되는 외곽 경계선의 너비만큼 offset을 줌.
}
}
private void Header_Panel_MouseUp(object sender, MouseEventArgs e)
{
EV_Header_MouseUp();
}
private void EV_Header_MouseUp()
{
f_FormDragging = false;
}
private void Header_TitleLabel_MouseDoubleClick(object sender, MouseEventArgs e)
{
EV_Header_MouseDoubleClick(sender, e);
}
/// <summary>
/// Releasing the mouse over the title calls UI_OpenPage with null as the page to open.
/// </summary>
private void Header_TitleLabel_MouseUp(object sender, MouseEventArgs e)
{
UI_OpenPage(null);
}
/// <summary>
/// Every header page button goes through here, so the top bar is reset and menus are closed on each
/// page switch.
/// </summary>
private void UI_OpenPage(Panel pnOpenPage)
{
UI1_ResetHeaderTopBar();
UI1_HideAllPage(pnOpenPage);
UI1_CloseAllMenu(null);
}
private void UI_CloseAllPage()
{
UI1_HideAllPage(null);
}
/// <summary>
/// MouseUp reaches the pressed panel even after the cursor leaves it, so the bounds check makes a
/// release outside the button act as a cancel; the maximize and close buttons check the same way.
/// </summary>
private void Header_SystemBar_MinimizeButtonPanel_MouseUp(object sender, MouseEventArgs e)
{
if (e.X >= 0 && e.X <= Header_SystemBar_MinimizeButtonPanel.Width && e.Y >= 0 && e.Y <= Header_SystemBar_MinimizeButtonPanel.Height)
{
if (this.WindowState != FormWindowState.Minimized)
{
this.WindowState = FormWindowState.Minimized;
}
}
}
/// <summary>
/// Maximize reuses the double-click toggle, so the same button restores the window when it is
/// already maximized.
/// </summary>
private void Header_SystemBar_MaximizeButtonPanel_MouseUp(object sender, MouseEventArgs e)
{
if (e.X >= 0 && e.X <= Header_SystemBar_MaximizeButtonPanel.Width && e.Y >= 0 && e.Y <= Header_SystemBar_MaximizeButtonPanel.Height)
{
EV_Header_MouseDoubleClick(sender, e);
}
}
private void Header_SystemBar_CloseButtonPanel_MouseUp(object sender, MouseEventArgs e)
{
if (e.X >= 0 && e.X <= Header_SystemBar_CloseButtonPanel.Width && e.Y >= 0 && e.Y <= Header_SystemBar_CloseButtonPanel.Height)
{
// Close only hides the form and records that in AR_Parameter.f_MainFormShowed; the process keeps
// running with its tray icon.
this.Hide(); AR_Parameter.f_MainFormShowed = false;
// A failure in the balloon tip is swallowed, so hiding still completes.
try { MainForm_NotifyIcon.ShowBalloonTip(AR_Parameter.intBalloonTimeOut, AR_Parameter.PM_GetStringFromResource("strBalloonTipTitle"), AR_Parameter.PM_GetStringFromResource("strBalloonTipText"), ToolTipIcon.Info); } catch { }
}
}
/// <summary>
/// Search opens only while AR_Parameter.f_ActivateSearchPage is set; each time, the fuzzy checkbox
/// is re-synced from AR_Search.f_fuzzy and the keyword box is cleared and focused.
/// </summary>
private void Header_TopBar_SearchButtonPanel_MouseUp(object sender, MouseEventArgs e)
{
if (AR_Parameter.f_ActivateSearchPage)
{
UI_OpenPage(PageSS_Panel);
PageSS_FuzzySearchCheckBox.Checked = AR_Search.f_fuzzy;
PageSS_KeyWordTextBox.Text = string.Empty;
PageSS_KeyWordTextBox.Focus();
}
}
private void Header_TopBar_PageNButtonPanel_MouseUp(object sender, MouseEventArgs e)
{
if (AR_Parameter.f_ActivateNewsListPage)
{
UI_OpenPage(PageN_Panel);
}
}
private void Header_TopBar_PageAButtonPanel_MouseUp(object sender, MouseEventArgs e)
{
if (AR_Parameter.f_ActivateAboutPage)
{
UI_OpenPage(PageA_Panel);
}
}
private void Header_TopBar_PageCButtonPanel_MouseUp(object sender, MouseEventArgs e)
{
if (AR_Parameter.f_ActivateConfigPage)
{
UI_OpenPage(PageC_Panel);
}
}
private void Header_TopBar_PageOButtonPanel_MouseUp(object sender, MouseEventArgs e)
{
if (AR_Parameter.f_ActivateOrderListPage)
{
UI_OpenPage(PageO_Panel);
}
}
/// <summary>
/// Hover images switch to the _1 variant only for an enabled page whose panel is not shown, so the
/// open page's button image is left alone; the news button also swaps its unread overlay.
/// </summary>
private void Header_TopBar_PageNButtonPanel_MouseEnter(object sender, EventArgs e)
{
if (AR_Parameter.f_ActivateNewsListPage && !this.PageN_Panel.Visible)
{
Header_TopBar_PageNButtonPanel.BackgroundImage = Resources.TopBar_NewsListPage_1;
this.Header_TopBar_PageNButtonPanel_UnreadPanel.BackgroundImage = Resources.TopBar_NewsListPage_Unread_1;
}
}
private void Header_TopBar_PageAButtonPanel_MouseEnter(object sender, EventArgs e)
{
if (AR_Parameter.f_ActivateAboutPage && !this.PageA_Panel.Visible)
Header_TopBar_PageAButtonPanel.BackgroundImage = Resources.TopBar_AboutPage_1;
}
private void Header_TopBar_PageCButtonPanel_MouseEnter(object sender, EventArgs e)
{
if (AR_Parameter.f_ActivateConfigPage && !this.PageC_Panel.Visible)
Header_TopBar_PageCButtonPanel.BackgroundImage = Resources.TopBar_ConfigPage_1;
}
private void Header_TopBar_PageOButtonPanel_MouseEnter(object sender, EventArgs e)
{
if (AR_Parameter.f_ActivateOrderListPage && !this.PageO_Panel.Visible)
Header_TopBar_PageOButtonPanel.BackgroundImage = Resources.TopBar_OrderListPage_1;
}
/// <summary>
/// Restores the _0 images under the same conditions as MouseEnter.
/// </summary>
private void Header_TopBar_PageNButtonPanel_MouseLeave(object sender, EventArgs e)
{
if (AR_Parameter.f_ActivateNewsListPage && !this.PageN_Panel.Visible)
{
Header_TopBar_PageNButtonPanel.BackgroundImage = Resources.TopBar_NewsListPage_0;
this.Header_TopBar_PageNButtonPanel_UnreadPanel.BackgroundImage = Resources.TopBar_NewsListPage_Unread_0;
}
}
private void Header_TopBar_PageAButtonPanel_MouseLeave(object sender, EventArgs e)
{
if (AR_Parameter.f_ActivateAboutPage && !this.PageA_Panel.Visible)
Header_TopBar_PageAButtonPanel.BackgroundImage = Resources.TopBar_AboutPage_0;
}
private void Header_TopBar_PageCButtonPanel_MouseLeave(object sender, EventArgs e)
{
if (AR_Parameter.f_ActivateConfigPage && !this.PageC_Panel.Visible)
Header_TopBar_PageCButtonPanel.BackgroundImage = Resources.TopBar_ConfigPage_0;
}
private void Header_TopBar_PageOButtonPanel_MouseLeave(object sender, EventArgs e)
{
if (AR_Parameter.f_ActivateOrderListPage && !this.PageO_Panel.Visible)
Header_TopBar_PageOButtonPanel.BackgroundImage = Resources.TopBar_OrderListPage_0;
}
/// <summary>
/// Mirrors the Cancel button, except that the launcher default path exits with code 1 instead of 0
/// and no stop line is logged.
/// </summary>
private void MsgBox_CloseButton_MouseUp(object sender, MouseEventArgs e)
{
AR_Logger.LG_AddLog("\r\n");
AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "---------------Event Start: CancelButton Clicked---------------");
UI1_HideMessage();
if (!AR_AsyncWork.f_BgThreadCalledByLauncher)
{
// When the message was not raised from the UI thread, the status and result are written into
// AR_MessageBox fields before the listener timer is enabled.
if (!AR_MessageBox.f_MessageFromUiThread)
{
AR_MessageBox.enumMessageStatus = AR_MessageBox.MsgBoxStatus.STATUS_DONE;
AR_MessageBox.enumMessageResult = AR_MessageBox.MsgBoxResult.RESULT_CANCEL;
}
this.MainForm_MessageBoxListenerTimer.Enabled = true;
}
else
{
// In launcher mode, only the UPDATE state continues, by rerunning the launcher from the
// last-connection-date milestone; every other state hides the tray icon and ends the process.
switch (formLauncher.enumLauncherResult)
{
case Form_Launcher.launchResult.UPDATE:
AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "Main: Restart launcher from " + ((int)AR_AsyncWork.initMileStone.STEP_CHECK_LASTCONNECTIONDATE).ToString());
UI_CallLauncher((int)AR_AsyncWork.initMileStone.STEP_CHECK_LASTCONNECTIONDATE);
break;
default:
// The tray icon is hidden before Environment.Exit so it does not linger in the notification area.
MainForm_NotifyIcon.Visible = false;
System.Environment.Exit(1);
break;
}
}
}
private void MsgBox_CloseButton_MouseEnter(object sender, EventArgs e)
{
MsgBox_CloseButton.BackgroundImage = Resources.MsgBox_Close_1;
}
private void MsgBox_CloseButton_MouseLeave(object sender, EventArgs e)
{
MsgBox_CloseButton.BackgroundImage = Resources.MsgBox_Close_0;
}
private void MsgBox_MsgContent_ContentLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
{
// LinkData is cast to string before Process.Start, so each link on this label must carry a string.
Process.Start((string)e.Link.LinkData);
}
private void MsgBox_ForgetPwLinkLabel_Click(object sender, EventArgs e)
{
Process.Start(AR_Path.strForgetPasswordUrl);
}
/// <summary>
/// Applies the checkbox through UI_PageC_SetSystemProxy, then colors the config page button from
/// AR_UserConfig.booUseSystemProxy: blue with white text when on, white with black text when off.
/// </summary>
private void MsgBox_UseSystemProxyCheckBox_CheckedChanged(object sender, EventArgs e)
{
UI_PageC_SetSystemProxy(MsgBox_UseSystemProxyCheckBox.Checked);
PageC_Content_UseSystemProxy_ValueButton.BackColor = AR_UserConfig.booUseSystemProxy ? AR_Parameter.colorBlue : AR_Parameter.colorWhite;
PageC_Content_UseSystemProxy_ValueButton.ForeColor = AR_UserConfig.booUseSystemProxy ? AR_Parameter.colorWhite : AR_Parameter.colorBlack;
// Moves focus to the button's parent.
PageC_Content_UseSystemProxy_ValueButton.Parent.Focus();
}
/// <summary>
/// Outside launcher mode this returns OK plus the entered email and password through AR_MessageBox;
/// in launcher mode it advances the login state held in formLauncher.enumLauncherResult.
/// </summary>
private void MsgBox_OkButton_Click(object sender, EventArgs e)
{
AR_Logger.LG_AddLog("\r\n");
AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "---------------Event Start: OkButton clicked---------------");
UI1_HideMessage();
if (!AR_AsyncWork.f_BgThreadCalledByLauncher)
{
if (!AR_MessageBox.f_MessageFromUiThread)
{
AR_MessageBox.enumMessageStatus = AR_MessageBox.MsgBoxStatus.STATUS_DONE;
AR_MessageBox.enumMessageResult = AR_MessageBox.MsgBoxResult.RESULT_OK;
AR_MessageBox.strMessageMemberEm = MsgBox_MemberEm_ValueTextBox.Text;
AR_MessageBox.strMessageMemberPw = MsgBox_MemberPw_ValueTextBox.Text;
}
this.MainForm_MessageBoxListenerTimer.Enabled = true;
} else switch (formLauncher.enumLauncherResult)
{
// Returns early, so the stop line at the end of the method is not written.
case Form_Launcher.launchResult.FINISHED:
AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "---------------Event Stop---------------");
return;
case Form_Launcher.launchResult.LOGINFAILED:
// 자동연결 실패시(저장 계정 문제 등) 연결 상태에 진입하지 않고, 로그인 창만 띄워둠. 아무 옵션도 실행되지 않기 때문에 실질적으로는 로그인 대기 상태임.
// 로그인 화면 애니메이션
formLauncher.enumLauncherResult = Form_Launcher.launchResult.LOGIN;
// Example cycle: LOGINFAILED sets LOGIN and shows the login box; pressing OK there calls UI_LogIn,
// and a negative result sets LOGINFAILED again and shows a warning, whose OK brings this box back.
UI1_ShowMessage(AR_MessageBox.MsgBoxMode.MODE_LOGIN,
AR_MessageBox.MsgBoxIcon.ICON_NONE,
AR_MessageBox.MsgBoxButtonSet.BUTTONSET_LOGIN,
AR_Parameter.PM_GetStringFromResource("strMsgLogIn_Title"),
Form_Main.strUiMessageLogIn,
true);
break;
case Form_Launcher.launchResult.RELOGINFAILED:
// 인증키 만료 시 로그인 창 띄우기. 재로그인 실패시에도 진입함.
// 로그인 화면 애니메이션
formLauncher.enumLauncherResult = Form_Launcher.launchResult.RELOGIN;
UI1_ShowMessage(AR_MessageBox.MsgBoxMode.MODE_RELOGIN,
AR_MessageBox.MsgBoxIcon.ICON_NONE,
AR_MessageBox.MsgBoxButtonSet.BUTTONSET_LOGIN,
AR_Parameter.PM_GetStringFromResource("strMsgReLogIn_Title"),
AR_Parameter.PM_GetStringFromResource("strMsgReLogIn_Content"),
true);
break;
case Form_Launcher.launchResult.RELOGIN:
case Form_Launcher.launchResult.LOGIN:
// A result of zero or more counts as success and restarts the launcher from the user-info
// milestone; a result below zero shows strErrorMsg as a warning.
int intLogInResult = UI_LogIn();
if (intLogInResult >= 0)
{
AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "Main: Restart launcher from " + ((int)AR_AsyncWork.initMileStone.STEP_LOAD_USERINFO).ToString());
UI_CallLauncher((int)AR_AsyncWork.initMileStone.STEP_LOAD_USERINFO);
}
else
{
if (formLauncher.enumLauncherResult == Form_Launcher.launchResult.LOGIN)
{
// LOGIN이 실패했을 시 재로그인으로 넘어가지 않고 자동연결 실패 상황처럼 로그인 화면 대기. 기존 저장계정에 잘못된 정보가 있어서 다시 기존 계정으로 접속을 시도하며 틀리는 것이 무한반복되다보면 ip균열제재에 걸릴 수 있으므로, 사소한 번거로움을 감수하고 이렇게 처리함.
formLauncher.enumLauncherResult = Form_Launcher.launchResult.LOGINFAILED;
}
else
{
formLauncher.enumLauncherResult = Form_Launcher.launchResult.RELOGINFAILED;
}
UI1_ShowMessage(AR_MessageBox.MsgBoxMode.MODE_MESSAGE,
AR_MessageBox.MsgBoxIcon.ICON_WARNING,
AR_MessageBox.MsgBoxButtonSet.BUTTONSET_OK,
string.Empty,
strErrorMsg,
true);
}
break;
case Form_Launcher.launchResult.UPDATE:
// UPDATE hands closing to FormMain_BGWorker_ProgramCloseByUpdate instead of exiting here.
FormMain_BGWorker_ProgramCloseByUpdate.RunWorkerAsync();
break;
// Expired and error states, and any state not listed above, hide the tray icon and exit with code
// 0.
case Form_Launcher.launchResult.ERROR_OWD_EXPIRED:
case Form_Launcher.launchResult.ERROR:
default:
MainForm_NotifyIcon.Visible = false;
System.Environment.Exit(0);
break;
}
AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "---------------Event Stop---------------");
}
/// <summary>
/// Outside launcher mode this returns RESULT_CANCEL the same way OK returns RESULT_OK, without
/// copying the login fields.
/// </summary>
private void MsgBox_CancelButton_Click(object sender, EventArgs e)
{
AR_Logger.LG_AddLog("\r\n");
AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "---------------Event Start: CancelButton Clicked---------------");
UI1_HideMessage();
if (!AR_AsyncWork.f_BgThreadCalledByLauncher)
{
if (!AR_MessageBox.f_MessageFromUiThread)
{
AR_MessageBox.enumMessageStatus = AR_MessageBox.MsgBoxStatus.STATUS_DONE;
AR_MessageBox.enumMessageResult = AR_MessageBox.MsgBoxResult.RESULT_CANCEL;
}
this.MainForm_MessageBoxListenerTimer.Enabled = true;
}
else
{
switch (formLauncher.enumLauncherResult)
{
// Cancel during UPDATE reruns the launcher from the last-connection-date milestone; any other
// state ends the process with code 0.
case Form_Launcher.launchResult.UPDATE:
AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "Main: Restart launcher from " + ((int)AR_AsyncWork.initMileStone.STEP_CHECK_LASTCONNECTIONDATE).ToString());
UI_CallLauncher((int)AR_AsyncWork.initMileStone.STEP_CHECK_LASTCONNECTIONDATE);
break;
default:
MainForm_NotifyIcon.Visible = false;
System.Environment.Exit(0);
break;
}
}
AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "---------------Event Stop---------------");
}
}
}
