/*
 * Handles the settings page. Each toggle button asks a UI_PageC_Set helper for the opposite of its
 * AR_UserConfig flag, then recolours itself from the resulting flag and moves focus to its parent.
 * The two day-count text boxes share one pattern: only digits can be typed, Up and Down step the
 * value, Enter commits, and Escape restores the last saved value. Leaving the box validates that
 * the value is at least 1, then saves it or reverts it. Changing the language hides the form,
 * reapplies language and fonts, saves the config and redraws before showing the form again.
 */
using System;
using System.IO;
using System.Windows.Forms;
using FontManagerClient.App_Code.Engine;
using FontManagerClient.App_Code.Module;
using FontManagerClient.App_Code.UI;

namespace FontManagerClient.App_Code.UI
{
    partial class Form_Main
    {
        /// <summary>
        /// The combo box index is used directly into strArrSupportLanguage, so the items must be
        /// listed in the same order as that array.
        /// </summary>
        void EV_PageC_Content_Language_ValueComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (f_FormReady)
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "\r\n");
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "---------------Event Start: Setting Clicked: Start Up---------------");
                // The form stays hidden while its language, fonts, saved config and displayed data
                // are rebuilt. Show and DoEvents then let it repaint before focus moves.
                this.Hide();
                //Get language user want
                AR_UserConfig.strLanguage = AR_Parameter.strArrSupportLanguage[PageC_Content_Language_ValueComboBox.SelectedIndex];
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 1, "Main: Set UI Language to " + AR_UserConfig.strLanguage);
                //Refresh ui language
                UI_SetUiLanguage(AR_UserConfig.strLanguage);
                //Refresh ui font
                UI_SetUiFont();
                //Save Config
                UI_PageC_SaveUserConfig();
                UI_ResetUiParameters();
                //Redraw UI
                UI_RefreshDisplayedData();
                this.Show();
                Application.DoEvents();
                PageC_Content_Language_ValueComboBox.Parent.Focus();
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "---------------Event Stop---------------");
            }
        }

        void EV_PageC_Content_Language_ValueComboBox_VisibleChanged(object sender, EventArgs e)
        {
            // Whenever the combo box is shown or hidden, focus goes to the header title label
            // instead of the combo box.
            Header_TitleLabel.Focus();
        }

        /// <summary>
        /// The cast relies on the wheel arguments being HandledMouseEventArgs. Marking them handled
        /// stops the wheel from changing the selection, which would otherwise run the language
        /// switch above.
        /// </summary>
        void EV_PageC_Content_Language_ValueComboBox_MouseWheel(object sender, MouseEventArgs e)
        {
            ((HandledMouseEventArgs)e).Handled = true;//disable mouse wheel
        }

        void EV_PageC_Content_StartUp_ValueButton_Click(object sender, EventArgs e)
        {
            // The wait cursor covers the shortcut work and is set back to default at the end of
            // this handler.
            Cursor = Cursors.WaitCursor;
            if (AR_Parameter.f_AppShowCursorDetail)
            {
                AR_Logger.LG_AddLog("Set Cursor = wait by PageC_StartUpValueButtonClick\r\n");
            }
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "\r\n");
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "---------------Event Start: Setting Clicked: Start Up---------------");
            // The log line names the requested new state, which is the opposite of the current
            // flag.
            if (!AR_UserConfig.booStartOnStartUp)
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "Main: Set StartUp: Start program automatically when the system starts");
            }
            else
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "Main: Set StartUp: Start program by manual");
            }
            // A negative result means the shortcut change failed and a warning is shown. Either
            // way the flag is then taken from whether the shortcut file exists, so it matches the
            // disk rather than the request.
            int intStartUpResult = UI_PageC_SetStartUp(!AR_UserConfig.booStartOnStartUp);
            if (intStartUpResult < 0)
            {
                UI1_ShowMessage(AR_MessageBox.MsgBoxMode.MODE_MESSAGE, AR_MessageBox.MsgBoxIcon.ICON_WARNING, AR_MessageBox.MsgBoxButtonSet.BUTTONSET_OK, string.Empty, AR_Parameter.PM_GetStringFromResource("strMsgSetting_ErrWhenCreateShortCut"), true);
            }
            //Check Status
            AR_UserConfig.booStartOnStartUp = File.Exists(AR_Path.strStartUpShortCutFilePath);
            //Draw button
            PageC_Content_StartUp_ValueButton.BackColor = AR_UserConfig.booStartOnStartUp ? AR_Parameter.colorBlue : AR_Parameter.colorWhite;
            // A blue background with white text marks an enabled option, and a white background
            // with black text a disabled one. All the toggles on this page use the same scheme.
            PageC_Content_StartUp_ValueButton.ForeColor = AR_UserConfig.booStartOnStartUp ? AR_Parameter.colorWhite : AR_Parameter.colorBlack;
            PageC_Content_StartUp_ValueButton.Parent.Focus();

            Cursor = Cursors.Default;
            if (AR_Parameter.f_AppShowCursorDetail)
            {
                AR_Logger.LG_AddLog("Set Cursor = default by PageC_StartUpValueButtonClick\r\n");
            }
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "---------------Event Stop---------------");
        }

        void EV_PageC_Content_CleanCache_Value1Button_Click(object sender, EventArgs e)
        {
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "\r\n");
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "---------------Event Start: Setting Clicked: Clean Cache, Now---------------");
            UI_PageC_CleanCache(true);
            PageC_Content_CleanCache_Value1Button.Parent.Focus();
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "---------------Event Stop---------------");
        }

        void EV_PageC_Content_CleanCache_Value2Button_Click(object sender, EventArgs e)
        {
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "\r\n");
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "---------------Event Start: Setting Clicked: Auto Clean Cache---------------");
            // The toggle reads the flag again after the helper runs, so the colours and visibility
            // below follow the value actually set.
            UI_PageC_SetAutoCleanCache(!AR_UserConfig.booAutoCleanCache);
            PageC_Content_CleanCache_Value2Button.BackColor = AR_UserConfig.booAutoCleanCache ? AR_Parameter.colorBlue : AR_Parameter.colorWhite;
            PageC_Content_CleanCache_Value2Button.ForeColor = AR_UserConfig.booAutoCleanCache ? AR_Parameter.colorWhite : AR_Parameter.colorBlack;
            // The days box and its two labels are visible only while auto-clean is on, so the day
            // count can be edited only then.
            PageC_Content_CleanCache_Value2Detail1Label.Visible = AR_UserConfig.booAutoCleanCache ? true : false;
            PageC_Content_CleanCache_Value2DaysTextBox.Visible = AR_UserConfig.booAutoCleanCache ? true : false;
            PageC_Content_CleanCache_Value2Detail2Label.Visible = AR_UserConfig.booAutoCleanCache ? true : false;
            PageC_Content_CleanCache_Value2Button.Parent.Focus();
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "---------------Event Stop---------------");
        }

        void EV_PageC_Content_CleanCache_Value2DaysTextBox_Enter(object sender, EventArgs e)
        {
            // The editing colour marks the box while it has focus; Leave restores the normal
            // colour.
            PageC_Content_CleanCache_Value2DaysTextBox.BackColor = AR_Parameter.colorTextBoxEditing;
        }

        /// <summary>
        /// Up adds one. Down subtracts one but never below 1, so "5" becomes 4 and "1" stays 1.
        /// Text that does not parse is left alone. The new value is only shown here; Leave
        /// validates and saves it.
        /// </summary>
        void EV_PageC_Content_CleanCache_Value2DaysTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            int intDays = 0;

            if (e.KeyCode.Equals(Keys.Up))
            {
                string strDays = PageC_Content_CleanCache_Value2DaysTextBox.Text;
                if (int.TryParse(strDays, out intDays))
                {
                    PageC_Content_CleanCache_Value2DaysTextBox.Text = (intDays + 1).ToString();
                }
            }
            else if (e.KeyCode.Equals(Keys.Down))
            {
                string strDays = PageC_Content_CleanCache_Value2DaysTextBox.Text;
                if (int.TryParse(strDays, out intDays))
                {
                    if (intDays > 1)
                    {
                        PageC_Content_CleanCache_Value2DaysTextBox.Text = (intDays - 1).ToString();
                    }
                }
            }
        }

        /// <summary>
        /// Only digits and control characters such as backspace reach the box, so letters and a
        /// minus sign cannot be typed. Leave still parses the final text.
        /// </summary>
        void EV_PageC_Content_CleanCache_Value2DaysTextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (Char.IsDigit(e.KeyChar) || Char.IsControl(e.KeyChar))
            {
                e.Handled = false;
            }
            else
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Enter only moves focus away, which raises Leave and with it validation and saving.
        /// Escape first puts the last saved value back, so Leave saves that value unchanged.
        /// </summary>
        void EV_PageC_Content_CleanCache_Value2DaysTextBox_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode.Equals(Keys.Return))
            {
                //Cancel focus
                PageC_Content_CleanCache_Value2DaysTextBox.Parent.Focus();
            }
            else if (e.KeyCode.Equals(Keys.Escape))
            {
                //Cancel edit
                PageC_Content_CleanCache_Value2DaysTextBox.Text = AR_UserConfig.intAutoCleanCacheDaysOld.ToString();
                //Cancel focus
                PageC_Content_CleanCache_Value2DaysTextBox.Parent.Focus();
            }
        }

        /// <summary>
        /// Accepts only integers of at least 1 and writes both the current and the Old copy, the
        /// Old one being what Escape and failed edits return to. For example, "0" parses but fails
        /// the check. Empty text, or a number too large for an int, fails to parse. Each of these
        /// shows a warning and restores the Old value without saving.
        /// </summary>
        void EV_PageC_Content_CleanCache_Value2DaysTextBox_Leave(object sender, EventArgs e)
        {
            PageC_Content_CleanCache_Value2DaysTextBox.BackColor = AR_Parameter.colorTextBox;
            int intDays = 0;
            string strDays = PageC_Content_CleanCache_Value2DaysTextBox.Text;
            bool booParseResult = int.TryParse(strDays, out intDays);
            if (booParseResult && intDays >= 1)
            {
                //Set value to variable
                AR_UserConfig.intAutoCleanCacheDays = intDays;
                AR_UserConfig.intAutoCleanCacheDaysOld = intDays;
                //Save config
                UI_PageC_SaveUserConfig();
            }
            else
            {
                UI1_ShowMessage(AR_MessageBox.MsgBoxMode.MODE_MESSAGE, AR_MessageBox.MsgBoxIcon.ICON_WARNING, AR_MessageBox.MsgBoxButtonSet.BUTTONSET_OK, string.Empty, AR_Parameter.PM_GetStringFromResource("strMsgSetting_ErrFormat"), true);
                //Set textbox contect back
                PageC_Content_CleanCache_Value2DaysTextBox.Text = AR_UserConfig.intAutoCleanCacheDaysOld.ToString();
            }
        }

        /// <summary>
        /// Same pattern as the auto-clean toggle, driving booExpirationNotify and showing its days
        /// box and labels only while the option is on.
        /// </summary>
        void EV_PageC_Content_ExpirationNotify_ValueButton_Click(object sender, EventArgs e)
        {
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "\r\n");
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "---------------Event Start: Setting Clicked: Expiration Check Notify---------------");
            UI_PageC_SetExpirationNotify(!AR_UserConfig.booExpirationNotify);
            PageC_Content_ExpirationNotify_ValueButton.BackColor = AR_UserConfig.booExpirationNotify ? AR_Parameter.colorBlue : AR_Parameter.colorWhite;
            PageC_Content_ExpirationNotify_ValueButton.ForeColor = AR_UserConfig.booExpirationNotify ? AR_Parameter.colorWhite : AR_Parameter.colorBlack;
            PageC_Content_ExpirationNotify_ValueDetail1Label.Visible = AR_UserConfig.booExpirationNotify ? true : false;
            PageC_Content_ExpirationNotify_ValueDaysTextBox.Visible = AR_UserConfig.booExpirationNotify ? true : false;
            PageC_Content_ExpirationNotify_ValueDetail2Label.Visible = AR_UserConfig.booExpirationNotify ? true : false;
            PageC_Content_ExpirationNotify_ValueButton.Parent.Focus();
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "---------------Event Stop---------------");
        }

        /// <summary>
        /// The editing colour marks the box while it has focus; Leave restores the normal colour.
        /// </summary>
        void EV_PageC_Content_ExpirationNotify_ValueDaysTextBox_Enter(object sender, EventArgs e)
        {
            PageC_Content_ExpirationNotify_ValueDaysTextBox.BackColor = AR_Parameter.colorTextBoxEditing;
        }

        /// <summary>
        /// Steps the expiration-notice days like the cache-days box: Up adds one, Down stops at 1,
        /// and unparsable text is left unchanged until Leave.
        /// </summary>
        void EV_PageC_Content_ExpirationNotify_ValueDaysTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            int intDays = 0;

            if (e.KeyCode.Equals(Keys.Up))
            {
                string strDays = PageC_Content_ExpirationNotify_ValueDaysTextBox.Text;
                if (int.TryParse(strDays, out intDays))
                {
                    PageC_Content_ExpirationNotify_ValueDaysTextBox.Text = (intDays + 1).ToString();
                }
            }
            else if (e.KeyCode.Equals(Keys.Down))
            {
                string strDays = PageC_Content_ExpirationNotify_ValueDaysTextBox.Text;
                if (int.TryParse(strDays, out intDays))
                {
                    if (intDays > 1)
                    {
                        PageC_Content_ExpirationNotify_ValueDaysTextBox.Text = (intDays - 1).ToString();
                    }
                }
            }
        }

        /// <summary>
        /// Only digits and control characters are let through, the same filter as the cache-days
        /// box.
        /// </summary>
        void EV_PageC_Content_ExpirationNotify_ValueDaysTextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (Char.IsDigit(e.KeyChar) || Char.IsControl(e.KeyChar))
            {
                e.Handled = false;
            }
            else
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Enter commits through Leave. Escape restores intExpirationNotifyDaysOld before focus
        /// moves, so Leave re-saves that value.
        /// </summary>
        void EV_PageC_Content_ExpirationNotify_ValueDaysTextBox_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode.Equals(Keys.Return))
            {
                //Cancel focus
                PageC_Content_ExpirationNotify_ValueDaysTextBox.Parent.Focus();
            }
            else if (e.KeyCode.Equals(Keys.Escape))
            {
                //Cancel edit
                PageC_Content_ExpirationNotify_ValueDaysTextBox.Text = AR_UserConfig.intExpirationNotifyDaysOld.ToString();
                //Cancel focus
                PageC_Content_ExpirationNotify_ValueDaysTextBox.Parent.Focus();
            }
        }

        /// <summary>
        /// Validates and stores intExpirationNotifyDays and its Old copy only for integers of at
        /// least 1. Any other text gets a warning and is reverted to the Old value, and the config
        /// is not saved.
        /// </summary>
        void EV_PageC_Content_ExpirationNotify_ValueDaysTextBox_Leave(object sender, EventArgs e)
        {
            PageC_Content_ExpirationNotify_ValueDaysTextBox.BackColor = AR_Parameter.colorTextBox;
            int intDays = 0;
            string strDays = PageC_Content_ExpirationNotify_ValueDaysTextBox.Text;
            bool booParseResult = int.TryParse(strDays, out intDays);
            if (booParseResult && intDays >= 1)
            {
                //Set value to variable
                AR_UserConfig.intExpirationNotifyDays = intDays;
                AR_UserConfig.intExpirationNotifyDaysOld = intDays;
                //Save config
                UI_PageC_SaveUserConfig();
            }
            else
            {
                UI1_ShowMessage(AR_MessageBox.MsgBoxMode.MODE_MESSAGE, AR_MessageBox.MsgBoxIcon.ICON_WARNING, AR_MessageBox.MsgBoxButtonSet.BUTTONSET_OK, string.Empty, AR_Parameter.PM_GetStringFromResource("strMsgSetting_ErrFormat"), true);
                //Set textbox contect back
                PageC_Content_ExpirationNotify_ValueDaysTextBox.Text = AR_UserConfig.intExpirationNotifyDaysOld.ToString();
            }
        }

        /// <summary>
        /// Unlike the two day-count toggles, the proxy toggle has no dependent controls; only the
        /// button colours follow the flag.
        /// </summary>
        void EV_PageC_Content_UseSystemProxy_ValueButton_Click(object sender, EventArgs e)
        {
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "\r\n");
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "---------------Event Start: Setting Clicked: Proxy---------------");
            UI_PageC_SetSystemProxy(!AR_UserConfig.booUseSystemProxy);
            PageC_Content_UseSystemProxy_ValueButton.BackColor = AR_UserConfig.booUseSystemProxy ? AR_Parameter.colorBlue : AR_Parameter.colorWhite;
            PageC_Content_UseSystemProxy_ValueButton.ForeColor = AR_UserConfig.booUseSystemProxy ? AR_Parameter.colorWhite : AR_Parameter.colorBlack;
            PageC_Content_UseSystemProxy_ValueButton.Parent.Focus();
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "---------------Event Stop---------------");
        }

        /// <summary>
        /// Like the proxy toggle, the update-notify toggle only recolours its button from the flag
        /// after the helper runs.
        /// </summary>
        void EV_PageC_Content_UpdateNotify_ValueButton_Click(object sender, EventArgs e)
        {
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "\r\n");
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "---------------Event Start: Setting Clicked: Update Notify---------------");
            UI_PageC_SetUpdateNotify(!AR_UserConfig.booUpdateNotify);
            PageC_Content_UpdateNotify_ValueButton.BackColor = AR_UserConfig.booUpdateNotify ? AR_Parameter.colorBlue : AR_Parameter.colorWhite;
            PageC_Content_UpdateNotify_ValueButton.ForeColor = AR_UserConfig.booUpdateNotify ? AR_Parameter.colorWhite : AR_Parameter.colorBlack;
            PageC_Content_UpdateNotify_ValueButton.Parent.Focus();
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "---------------Event Stop---------------");
        }
    }
}
