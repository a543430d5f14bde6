/*
 * Drives the self-test dialog and the closing sequences of the main form, and sets up fonts,
 * language and scaling. The self-test background worker reports progress, which the
 * ProgressChanged handler routes into UI_MsgBoxST_SetTestItemProgress; the Completed handler
 * re-enables the dialog buttons, and UI_MsgBoxST_Close later tears the dialog down and sets
 * f_SelfTestStatus back to 0. The two close workers unload fonts and clear the secret cache off
 * the UI thread, show a closing mask through their progress report, and end the process or launch
 * the updater when done. The dialog code finds its controls by name with Controls.Find, so those
 * names must match the layout classes.
 */
using FontManagerClient.App_Code.Engine;
using FontManagerClient.App_Code.Module;
using FontManagerClient.Properties;
using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Security.Principal;
using System.Threading;
using System.Windows.Forms;

namespace FontManagerClient.App_Code.UI
{
    public partial class Form_Main : Form, IMessageFilter
    {
        #region Events
        /// <summary>
        /// Runs on the UI thread, so labels and buttons can be touched here; percentage 0 is the
        /// worker's first report, and any other percentage must carry an
        /// AR_SelfTest.ProgressReportArgs in UserState.
        /// </summary>
        private void FormMain_BGWorker_SelfTest_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Percentage 0 puts the dialog into the running state before any test item has been
            // reported.
            if (e.ProgressPercentage == 0)
            {
                // f_SelfTestStatus goes to 2 here, to 3 when the worker completes, and back to 0
                // when the dialog is closed.
                f_SelfTestStatus = 2;

                Button controlButtonOk;
                Button controlButtonCancel;
                // Controls.Find(...)[0] throws when no control with that name exists; the catch
                // only logs, so a missing button leaves the rest of this step to run.
                try
                {
                    // Both buttons are hidden and disabled while the tests run, so the dialog
                    // can't be dismissed or cancelled mid-run.
                    controlButtonOk = (Button)this.Controls.Find(Form_Main_MsgBoxST_Layout.strName_MsgBoxST_Ok_Button, true)[0];
                    controlButtonOk.Visible = false;
                    controlButtonOk.Enabled = false;

                    controlButtonCancel = (Button)this.Controls.Find(Form_Main_MsgBoxST_Layout.strName_MsgBoxST_Cancel_Button, true)[0];
                    controlButtonCancel.Visible = false;
                    controlButtonCancel.Enabled = false;
                }
                catch
                {
                    AR_Logger.LG_AddLog(AR_Logger.LogLevel.WARNI, 0, "UI: Buttons not found in MessageBox(ST)");
                }

                // Resets all three test item labels to empty text by passing the TASK_START
                // milestone.
                UI_MsgBoxST_SetTestItemProgress(AR_SelfTest.SELFTEST_TEST_1, AR_SelfTest.SELFTEST_MILESTONE_TASK_START, string.Empty);
                UI_MsgBoxST_SetTestItemProgress(AR_SelfTest.SELFTEST_TEST_2, AR_SelfTest.SELFTEST_MILESTONE_TASK_START, string.Empty);
                UI_MsgBoxST_SetTestItemProgress(AR_SelfTest.SELFTEST_TEST_3, AR_SelfTest.SELFTEST_MILESTONE_TASK_START, string.Empty);
            }
            else
            {
                // The cast fails if a non-zero report is sent without a ProgressReportArgs.
                AR_SelfTest.ProgressReportArgs arProgress = (AR_SelfTest.ProgressReportArgs)e.UserState;
                UI_MsgBoxST_SetTestItemProgress(arProgress.intTask, arProgress.intTestState, arProgress.strTestResult);
            }
        }
        /// <summary>
        /// Unlike the progress handler, these lookups are not wrapped in try/catch, so the dialog's
        /// buttons must exist by the time the worker finishes.
        /// </summary>
        private void FormMain_BGWorker_SelfTest_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            f_SelfTestStatus = 3;

            Button controlButtonOk = (Button)this.Controls.Find(Form_Main_MsgBoxST_Layout.strName_MsgBoxST_Ok_Button, true)[0];
            // Both buttons switch to their second-state captions from resources once the tests are
            // over.
            controlButtonOk.Text = AR_Parameter.PM_GetStringFromResource("strText_D_MsgBoxST_Ok_Button_State2");
            controlButtonOk.Enabled = true;
            controlButtonOk.Visible = true;
            controlButtonOk.Focus();

            Button controlButtonCancel = (Button)this.Controls.Find(Form_Main_MsgBoxST_Layout.strName_MsgBoxST_Cancel_Button, true)[0];
            controlButtonCancel.Text = AR_Parameter.PM_GetStringFromResource("strText_D_MsgBoxST_Cancel_Button_State2");
            controlButtonCancel.Width = Form_Main_MsgBoxST_Layout.int_MsgBoxST_Cancel_Button_Width_State2;
            // Puts the Cancel button to the left of the OK button with the layout gaps. With
            // parent width 600, Cancel width 120, relative gap 10, OK width 100 and OK right
            // anchor 20, Left = 600 - 120 - 10 - 100 - 20 = 350.
            controlButtonCancel.Left = controlButtonCancel.Parent.Width
                                     - controlButtonCancel.Width
                                     - Form_Main_MsgBoxST_Layout.int_MsgBoxST_Cancel_Button_RelativelyRight
                                     - controlButtonOk.Width
                                     - Form_Main_MsgBoxST_Layout.int_MsgBoxST_Ok_Button_AnchorRight;
            controlButtonCancel.Enabled = true;
            controlButtonCancel.Visible = true;
            
            // Enter now triggers OK and Escape is no longer bound to a button.
            this.CancelButton = null;
            this.AcceptButton = controlButtonOk;
        }
        /// <summary>
        /// Maps a test milestone onto the label whose name is the value-label prefix followed by
        /// intTask, e.g. task 2 uses prefix + "2". A milestone that matches none of the three
        /// branches changes nothing.
        /// </summary>
        private void UI_MsgBoxST_SetTestItemProgress(int intTask, int intTestState, string strTestResult)
        {
            try
            {
                Label controlLabelTestItemValue = (Label)this.Controls.Find(Form_Main_MsgBoxST_Layout.strName_MsgBoxST_Content_TestItem_Value_Label + intTask.ToString(), true)[0];
                // The error label is looked up on every call, so a missing error label also makes
                // the whole update fall into the catch.
                Label controlLabelErrorMsg = (Label)this.Controls.Find(Form_Main_MsgBoxST_Layout.strName_MsgBoxST_Content_ErrorMsg_Label, true)[0];

                if (intTestState == AR_SelfTest.SELFTEST_MILESTONE_TASK_START)
                {
                    controlLabelTestItemValue.Text = string.Empty;
                }
                else if (intTestState == AR_SelfTest.SELFTEST_MILESTONE_TASK_RUNNING)
                {
                    controlLabelTestItemValue.Text = AR_Parameter.PM_GetStringFromResource("strText_D_MsgBoxST_TestItem_Value_Running");
                }
                else if (intTestState == AR_SelfTest.SELFTEST_MILESTONE_TASK_DONE)
                {
                    // A null or empty result on DONE means the test passed; any other text is
                    // treated as the failure message.
                    if (string.IsNullOrEmpty(strTestResult))
                    {
                        controlLabelTestItemValue.Text = AR_Parameter.PM_GetStringFromResource("strText_D_MsgBoxST_TestItem_Value_Done");
                    }
                    else
                    {
                        controlLabelTestItemValue.Text = AR_Parameter.PM_GetStringFromResource("strText_D_MsgBoxST_TestItem_Value_Failed");
                        // Failure turns the item label red and copies the message into the shared
                        // error label; a later failure overwrites that message.
                        controlLabelTestItemValue.ForeColor = AR_Parameter.colorRed;

                        controlLabelErrorMsg.Text = strTestResult;
                        controlLabelErrorMsg.ForeColor = AR_Parameter.colorRed;
                    }
                }
            }
            catch
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.WARNI, 0, "UI: Test item not found in MessageBox(ST)");
            }

            // Pumps the message queue so the label changes are painted right away.
            Application.DoEvents();
        }

        /// <summary>
        /// Centers the self-test panel inside its parent with integer division: a 500-wide panel in
        /// an 800-wide parent gets Left = (800 - 500) / 2 = 150.
        /// </summary>
        private void UI_MsgBoxST_Resize()
        {
            try
            {
                Panel panelMsgBoxMask = (Panel)this.Controls.Find(Form_Main_MsgBoxST_Layout.strName_MsgBoxST_Panel, true)[0];
                panelMsgBoxMask.Left = (panelMsgBoxMask.Parent.Width - panelMsgBoxMask.Width) / 2;
                panelMsgBoxMask.Top = (panelMsgBoxMask.Parent.Height - panelMsgBoxMask.Height) / 2;
            }
            catch
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.WARNI, 0, "UI: MessageBox not found in MessageBox(ST)");
            }
        }
        /// <summary>
        /// Undoes the dialog: removes the mask panel, restores the frame colors, re-enables page
        /// switching and drops the Accept/Cancel bindings.
        /// </summary>
        private void UI_MsgBoxST_Close()
        {
            try
            {
                // The search is not recursive, so the mask panel is found only as a direct child
                // of the form.
                Panel panelMaskFrame = (Panel)this.Controls.Find(Form_Main_MsgBoxST_Layout.strName_MsgBoxST_Mask_Panel, false)[0];
                // Clears the mask's child controls before removing the mask from the form.
                panelMaskFrame.Controls.Clear();
                panelMaskFrame.Parent.Controls.Remove(panelMaskFrame);

                // Status returns to 0 only when the mask was found and removed; if lookup fails it
                // keeps its previous value.
                f_SelfTestStatus = 0;
            }
            catch
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.WARNI, 0, "UI: MessageBox not found in MessageBox(ST)");
            }

            // These steps run even when the mask was not found, so the frame and page flags are
            // always reset.
            this.Frame_CornorSEPanel.BackColor = AR_Parameter.colorBG;
            this.Frame_CornorSWPanel.BackColor = AR_Parameter.colorBG;
            this.Frame_BorderWa2Panel.BackColor = AR_Parameter.colorBG;
            this.Frame_BorderSaPanel.BackColor = AR_Parameter.colorBG;
            this.Frame_BorderEa2Panel.BackColor = AR_Parameter.colorBG;

            // These flags are set to false while a mask is shown (see UI_MsgBoxCL_Open) and set
            // back to true here.
            AR_Parameter.f_ActivateSearchPage = true;
            AR_Parameter.f_ActivateNewsListPage = true;
            AR_Parameter.f_ActivateAboutPage = true;
            AR_Parameter.f_ActivateConfigPage = true;
            AR_Parameter.f_ActivateOrderListPage = true;

            this.AcceptButton = null;
            this.CancelButton = null;
            
            // Moves focus off the removed dialog onto the header title.
            this.Header_TitleLabel.Focus();
        }
        /// <summary>
        /// Deletes the temporary self-test report if one exists; any I/O error is only logged.
        /// </summary>
        private void UI_MsgBoxST_CleanSelfTestTmpFile()
        {
            try
            {
                if (File.Exists(AR_Path.strSelfTestFilePath))
                {
                    File.Delete(AR_Path.strSelfTestFilePath);
                }
            }
            catch
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.WARNI, 0, "FM: Delete Report failed.");
            }
        }
        /// <summary>
        /// Lets the user pick where to save the report and copies the temporary report file there.
        /// </summary>
        private void UI_MsgBoxST_SaveSelfTestZipFile()
        {
            System.Windows.Forms.SaveFileDialog sfdSelfTestReport = new System.Windows.Forms.SaveFileDialog();

            sfdSelfTestReport.Filter = "Diagnosis Report|*.enc";
            // Suggests a name from the local test start time formatted as yyyy-MM-dd-HH-mm-ss plus
            // the time zone difference in parentheses after "UTC".
            sfdSelfTestReport.FileName = "iFontCloud Diagnosis Report " + arSelfTest.dtTestStartTimeLocal.ToString(@"yyyy-MM-dd-HH-mm-ss") + " (UTC" + arSelfTest.strTimeZoneDiff + ").enc";

            DialogResult drSelfTestReport = sfdSelfTestReport.ShowDialog();
            // Nothing is copied if the dialog is cancelled or returns an empty file name.
            if (drSelfTestReport == DialogResult.OK && !string.IsNullOrEmpty(sfdSelfTestReport.FileName))
            {
                try
                {
                    // Overwrite is true because the save dialog has already asked the user about
                    // replacing an existing file.
                    File.Copy(AR_Path.strSelfTestFilePath, sfdSelfTestReport.FileName, true);
                }
                catch
                {
                    AR_Logger.LG_AddLog(AR_Logger.LogLevel.WARNI, 0, "FM: Compress Report failed.");
                }
            }
        }

        /// <summary>
        /// Builds a full-size mask with a centered logo and message, used while the program is
        /// closing; it reuses the PC layout names and sizes.
        /// </summary>
        private void UI_MsgBoxCL_Open(string strMessage)
        {
            // The mask starts hidden and is shown only after all children are added and
            // positioned, so a half-built mask is never drawn.
            Panel panelMaskFrame = new Panel
            {
                Name = Form_Main_MsgBoxPC_Layout.strName_MsgBoxPC_Mask_Panel,
                BackColor = AR_Parameter.colorDarkGrey,
                Visible = false
            };
            // The mask must be added to the form before its size is computed from this.Width and
            // this.Height.
            this.Controls.Add(panelMaskFrame);
            // Covers the client area inside the west and east borders and below the north border
            // and header; the anchors keep it sized with the form.
            panelMaskFrame.Left = Form_Main.intBorderWa_Width;
            panelMaskFrame.Top = Form_Main.intBorderNa_Height + Form_Main.intHeader_Height;
            panelMaskFrame.Width = this.Width - Form_Main.intBorderWa_Width - Form_Main.intBorderEa_Width;
            panelMaskFrame.Height = this.Height - Form_Main.intBorderNa_Height - Form_Main.intHeader_Height - Form_Main.intBorderSa_Height;
            panelMaskFrame.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            // Brings the mask above the page controls so they can't be clicked through.
            panelMaskFrame.BringToFront();

            Panel panelMessage = new Panel
            {
                Name = Form_Main_MsgBoxPC_Layout.strName_MsgBoxPC_Panel
            };
            panelMaskFrame.Controls.Add(panelMessage);
            // Parent sizes are read after each Add, so every child must be added before it is
            // positioned.
            panelMessage.Width = panelMessage.Parent.Width;
            panelMessage.Height = Form_Main_MsgBoxPC_Layout.int_MsgBoxPC_Panel_Height;
            panelMessage.Left = 0;
            panelMessage.Top = (panelMessage.Parent.Height - panelMessage.Height) / 2;

            Panel panelMessageIcon = new Panel
            {
                Name = Form_Main_MsgBoxPC_Layout.strName_MsgBoxPC_Icon_Panel,
                BackgroundImage = Resources.logo2,
                BackgroundImageLayout = ImageLayout.Zoom
            };
            panelMessage.Controls.Add(panelMessageIcon);
            panelMessageIcon.Width = Form_Main_MsgBoxPC_Layout.int_MsgBoxPC_Icon_Panel_Width;
            panelMessageIcon.Height = Form_Main_MsgBoxPC_Layout.int_MsgBoxPC_Icon_Panel_Height;
            panelMessageIcon.Left = (panelMessageIcon.Parent.Width - panelMessageIcon.Width) / 2;
            // The icon is centered in the message panel and shifted by the layout's vertical bias.
            panelMessageIcon.Top = (panelMessageIcon.Parent.Height - panelMessageIcon.Height) / 2 + Form_Main_MsgBoxPC_Layout.int_MsgBoxPC_Icon_Panel_VerticalAlignBias;

            Label labelMessageTitle = new Label
            {
                Name = Form_Main_MsgBoxPC_Layout.strName_MsgBoxPC_Title_Label,
                ForeColor = AR_Parameter.colorWhite,
                TextAlign = ContentAlignment.MiddleCenter,
                UseCompatibleTextRendering = true,
                Font = AR_Parameter.ftMsgBox_Title_Closing,
                Visible = true,
                Text = strMessage
            };
            panelMessage.Controls.Add(labelMessageTitle);
            // AutoSize is set before centering so Width and Height already fit the message text.
            labelMessageTitle.AutoSize = true;
            labelMessageTitle.Left = (labelMessageTitle.Parent.Width - labelMessageTitle.Width) / 2;
            labelMessageTitle.Top = (labelMessageTitle.Parent.Height - labelMessageTitle.Height) / 2 + Form_Main_MsgBoxPC_Layout.int_MsgBoxPC_Title_Label_VerticalAlignBias;

            // Frame edges are set to the mask color so the mask appears to cover the form to its
            // border.
            this.Frame_CornorSEPanel.BackColor = AR_Parameter.colorDarkGrey;
            this.Frame_CornorSWPanel.BackColor = AR_Parameter.colorDarkGrey;
            this.Frame_BorderWa2Panel.BackColor = AR_Parameter.colorDarkGrey;
            this.Frame_BorderSaPanel.BackColor = AR_Parameter.colorDarkGrey;
            this.Frame_BorderEa2Panel.BackColor = AR_Parameter.colorDarkGrey;

            // Page switching is disabled while the mask is shown.
            AR_Parameter.f_ActivateSearchPage = false;
            AR_Parameter.f_ActivateNewsListPage = false;
            AR_Parameter.f_ActivateAboutPage = false;
            AR_Parameter.f_ActivateConfigPage = false;
            AR_Parameter.f_ActivateOrderListPage = false;

            panelMaskFrame.Visible = true;
            panelMessage.Visible = true;
        }

        /// <summary>
        /// Runs on a worker thread; the ReportProgress(0) call makes the UI thread open the closing
        /// mask before the slow unloading starts.
        /// </summary>
        private void FormMain_BGWorker_ProgramClose_DoWork(object sender, DoWorkEventArgs e)
        {
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker, "---------------Worker Start---------------");

            FormMain_BGWorker_ProgramClose.ReportProgress(0);

            // A negative result means unloading failed; it is only logged and the cache cleanup
            // above still runs.
            int intResult = AR_AsyncWork.AW_UnloadFontsWhenClosing();
            AR_AsyncWork.AW_CleanSecretCache();

            if (intResult < 0)
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.WARNI, AR_Logger.intSpaceWorker, "BGW: Unloading failed, program terminated.");
            }

            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker, "BGW: Unloading done");
        }
        /// <summary>
        /// Only the percentage 0 report is handled, and it opens the mask with the resource text
        /// "strMsgClosing".
        /// </summary>
        private void FormMain_BGWorker_ProgramClose_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (e.ProgressPercentage == 0)
            {
                UI_MsgBoxCL_Open(AR_Parameter.PM_GetStringFromResource("strMsgClosing"));
            }
        }
        /// <summary>
        /// Runs on the UI thread after the worker ends, writes the closing log lines and exits the
        /// process with the current exit code.
        /// </summary>
        private void FormMain_BGWorker_ProgramClose_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "---------------Event Stop---------------");
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "====================[log end]====================");

            Environment.Exit(Environment.ExitCode);
        }

        /// <summary>
        /// Does the same unloading as the normal close worker; only the message shown and the
        /// completion step differ.
        /// </summary>
        private void FormMain_BGWorker_ProgramCloseByUpdate_DoWork(object sender, DoWorkEventArgs e)
        {
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker, "---------------Worker Start---------------");

            FormMain_BGWorker_ProgramCloseByUpdate.ReportProgress(0);

            int intResult = AR_AsyncWork.AW_UnloadFontsWhenClosing();
            AR_AsyncWork.AW_CleanSecretCache();

            if (intResult < 0)
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.WARNI, AR_Logger.intSpaceWorker, "BGW: Unloading failed, program terminated.");
            }

            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceWorker, "BGW: Unloading done");
        }
        /// <summary>
        /// Opens the closing mask with the update-specific resource message.
        /// </summary>
        private void FormMain_BGWorker_ProgramCloseByUpdate_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (e.ProgressPercentage == 0)
            {
                UI_MsgBoxCL_Open(AR_Parameter.PM_GetStringFromResource("strMsgClosingByUpdate"));
            }
        }
        /// <summary>
        /// Resets both list version counters to 0 and saves the user info before starting the
        /// updater.
        /// </summary>
        private void FormMain_BGWorker_ProgramCloseByUpdate_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            AR_UserInfo.intOrderListVersion = 0;
            AR_UserInfo.intFontListVersion = 0;

            AR_AsyncWork.AW_SaveUserInfo();
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "Main: Start Updater");
            // The process exits only when UI_StartUpdater returns 0; otherwise the error is logged
            // and the form keeps running.
            int intResult = UI_StartUpdater();

            if (intResult == 0)
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "Main: Close program");
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "====================[log end]====================");

                // Hides the tray icon before Environment.Exit so it doesn't stay behind in the
                // notification area.
                MainForm_NotifyIcon.Visible = false;

                Environment.Exit(Environment.ExitCode);
            }
            else
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, 0, "Main: Updater error");
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Assigns the shared fonts from AR_Parameter to the form's named controls.
        /// </summary>
        private void UI_SetUiFont()
        {
            Header_TitleLabel.Font = AR_Parameter.ftHeader_Title;

            MsgBox_MsgTitleLabel.Font = AR_Parameter.ftMsgBox_Title_LogIn;
            MsgBox_MsgContent_ContentLinkLabel.Font = AR_Parameter.ftMsgBox_Content_Login;
            MsgBox_MemberEm_NameLabel.Font = AR_Parameter.ftMsgBox_Content_Login;
            MsgBox_MemberPw_NameLabel.Font = AR_Parameter.ftMsgBox_Content_Login;
            MsgBox_ForgetPwLinkLabel.Font = AR_Parameter.ftMsgBox_Content_Login_ForgetPw;
            MsgBox_UseSystemProxyCheckBox.Font = AR_Parameter.ftMsgBox_Content_Login;
            MsgBox_CancelButton.Font = AR_Parameter.ftMsgBox_Button;
            MsgBox_OkButton.Font = AR_Parameter.ftMsgBox_Button;

            PageF_Header_PathLabel.Font = AR_Parameter.ftPageF_Header;
            PageF_Header_ProgressLabel.Font = AR_Parameter.ftPageF_Header;

            PageF_Footer_DisplayRangeLabel.Font = AR_Parameter.ftPageF_Footer;
            PageF_Footer_PageBar_LastPageButtonLabel.Font = AR_Parameter.ftPageF_Footer;
            PageF_Footer_PageBar_NextPageButtonLabel.Font = AR_Parameter.ftPageF_Footer;
            PageF_Footer_ApplyButton.Font = AR_Parameter.ftPageF_Footer_Button;
            PageF_Footer_LoadAllButton.Font = AR_Parameter.ftPageF_Footer_Button;
            PageF_Footer_UnloadAllButton.Font = AR_Parameter.ftPageF_Footer_Button;

            PageN_TitleLabel.Font = AR_Parameter.ftPageN_Title;

            PageA_TitleLabel.Font = AR_Parameter.ftPageA_Title;
            PageA_Content1_Manual_NameLabel.Font = AR_Parameter.ftPageA_Content;
            PageA_Content1_Manual_ValueLabel.Font = AR_Parameter.ftPageA_Content;
            PageA_Content1_Manual_LinkButton.Font = AR_Parameter.ftPageA_Content_Button;

            PageA_Content2_CheckUpdateButton.Font = AR_Parameter.ftPageA_Content_Button;
            PageA_Content2_AppVer_NameLabel.Font = AR_Parameter.ftPageA_Content;
            PageA_Content2_AppVer_ValueLabel.Font = AR_Parameter.ftPageA_Content;
            PageA_Content2_AppVer_NoteLabel.Font = AR_Parameter.ftPageA_Content;
            PageA_Content2_MemberEm_NameLabel.Font = AR_Parameter.ftPageA_Content;
            PageA_Content2_MemberEm_ValueLabel.Font = AR_Parameter.ftPageA_Content;

            PageA_Content4_CopyRight_NameLabel.Font = AR_Parameter.ftPageA_Content;
            PageA_Content4_CopyRight_ValueLabel.Font = AR_Parameter.ftPageA_Content;

            PageC_TitleLabel.Font = AR_Parameter.ftPageC_Title;
            PageC_Content_CleanCache_Value2DaysTextBox.Font = AR_Parameter.ftPageC_Content;
            PageC_Content_ExpirationNotify_ValueDaysTextBox.Font = AR_Parameter.ftPageC_Content;

            PageC_Content_Language_NameLabel.Font = AR_Parameter.ftPageC_Content;
            PageC_Content_Language_ValueComboBox.Font = AR_Parameter.ftPageC_Content;
            PageC_Content_StartUp_NameLabel.Font = AR_Parameter.ftPageC_Content;
            PageC_Content_StartUp_ValueButton.Font = AR_Parameter.ftPageC_Button;
            PageC_Content_CleanCache_NameLabel.Font = AR_Parameter.ftPageC_Content;
            PageC_Content_CleanCache_Value2Detail1Label.Font = AR_Parameter.ftPageC_Content;
            PageC_Content_CleanCache_Value2Detail2Label.Font = AR_Parameter.ftPageC_Content;
            PageC_Content_CleanCache_Value1Button.Font = AR_Parameter.ftPageC_Button;
            PageC_Content_CleanCache_Value2Button.Font = AR_Parameter.ftPageC_Button;
            PageC_Content_ExpirationNotify_NameLabel.Font = AR_Parameter.ftPageC_Content;
            PageC_Content_ExpirationNotify_ValueDetail1Label.Font = AR_Parameter.ftPageC_Content;
            PageC_Content_ExpirationNotify_ValueDetail2Label.Font = AR_Parameter.ftPageC_Content;
            PageC_Content_ExpirationNotify_ValueButton.Font = AR_Parameter.ftPageC_Button;
            PageC_Content_UpdateNotify_NameLabel.Font = AR_Parameter.ftPageC_Content;
            PageC_Content_UpdateNotify_ValueButton.Font = AR_Parameter.ftPageC_Button;
            PageC_Content_SelfTest_NameLabel.Font = AR_Parameter.ftPageC_Content;
            PageC_Content_SelfTest_ValueButton.Font = AR_Parameter.ftPageC_Button;
            PageC_Content_UseSystemProxy_NameLabel.Font = AR_Parameter.ftPageC_Content;
            PageC_Content_UseSystemProxy_ValueButton.Font = AR_Parameter.ftPageC_Button;

            PageO_TitleLabel.Font = AR_Parameter.ftPageO_Content_Item_TitleLabel;
        }
        /// <summary>
        /// Switches the UI language: loads the contact info for the language, sets the UI culture,
        /// then re-applies localized resources to the form, tray icon, context menu and tooltips.
        /// </summary>
        private void UI_SetUiLanguage(string strLanguage)
        {
            // 載入通訊錄資訊
            AR_AsyncWork.AW_LoadContactInfo(strLanguage);

            // 切換語系
            AR_Parameter.ciAppCulture = new CultureInfo(strLanguage);
            // ApplyResources without a culture uses the current UI culture, so this must be set
            // before the calls below.
            Thread.CurrentThread.CurrentUICulture = AR_Parameter.ciAppCulture;

            // A new ComponentResourceManager is created on each call and kept in crmMain.
            crmMain = new ComponentResourceManager(this.GetType());
            crmMain.ApplyResources(this, this.Name);

            crmMain.ApplyResources(this.MainForm_NotifyIcon, "notifyIcon_Main");

            crmMain.ApplyResources(this.MainForm_ContextMenuStrip, this.MainForm_ContextMenuStrip.Name);
            // Each menu item is applied on its own, because applying resources to the strip does
            // not reach its items.
            for (int intCount = 0; intCount < this.MainForm_ContextMenuStrip.Items.Count; intCount++)
            {
                crmMain.ApplyResources(this.MainForm_ContextMenuStrip.Items[intCount], this.MainForm_ContextMenuStrip.Items[intCount].Name);
            }

            // 設定各組成元素說明
            UI1_SetUiLanguageRecursively(this, MainForm_ToolTip);

            UI1_SetMessageBoxControls();
            
            // Redraws page A after the language change.
            UI_PageA_Draw();
        }
        /// <summary>
        /// Sets debug button visibility, measures DPI scale, rescales and centers the form, and
        /// hides the message box.
        /// </summary>
        private void UI_InitForm()
        {
            button_Debug_ShowMessageBox1.Visible = AR_Parameter.f_AppShowHiddenButton;
            button_Debug_ShowMessageBox2.Visible = AR_Parameter.f_AppShowHiddenButton;

            Graphics appGraphics = this.CreateGraphics();
            // Scale is measured against 96 DPI: a 144 DPI screen gives 144 / 96 = 1.5.
            AR_Parameter.floatDpiScale = appGraphics.DpiX / 96.0f;
            AR_Parameter.sizefDpiScale = new SizeF(AR_Parameter.floatDpiScale, AR_Parameter.floatDpiScale);

            UI1_Rescale(AR_Parameter.floatDpiScale);
            UI1_SetFormToScreenCenter();

            UI1_HideMessage();
        }
        #endregion
    }
}
