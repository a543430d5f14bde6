/*
 * Runs the application's main borderless window. The constructor loads resources, language, font
 * and the tray icon, and registers the form as an application message filter that passes each
 * message to the mouse-wheel helper. The Shown handler picks a visible or hidden start, performs
 * the first layout, resets menus and pages and hands control to the launcher at the user-info
 * milestone. Closing is turned into hiding to the tray except on Windows shutdown or Task Manager.
 * Two timers poll for update and license checks, deferring to the next minute while the async
 * worker runs or the form is not ready. Corner panels draw rounded arcs and drive manual resizing
 * through f_FormResizing, which is set on mouse down, read on move and cleared on mouse up.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.Security.Permissions;
using System.Threading;
using System.Windows.Forms;
using FontManagerClient.App_Code.Engine;
using FontManagerClient.App_Code.Module;

namespace FontManagerClient.App_Code.UI {
    public partial class Form_Main : Form, IMessageFilter {
        #region PROPERTY
        /// <summary>
        /// Win32 window-class style bit that gives a window a drop shadow; GCL_STYLE is the index
        /// used with the class-long API to read or write that style word.
        /// </summary>
        private const int CS_DropSHADOW = 0x20000;
        private const int GCL_STYLE = -26;
        /// <summary>
        /// Reference point set when a corner is pressed: the mouse position offset by the current
        /// form size. Subtracting the live mouse position from it yields the new width or height
        /// directly.
        /// </summary>
        public Point ptMouseDownTmp = new Point(0, 0);
        /// <summary>
        /// Screen coordinates of the form edges opposite the dragged corner. Once a dimension
        /// reaches its minimum, Left or Top is derived from this anchor so the opposite edge stays
        /// where it was.
        /// </summary>
        public Point ptFormResizingAnchor = new Point(0, 0);
        /// <summary>
        /// Two-pixel black pen shared by the corner arc and top border paint handlers.
        /// </summary>
        public Pen blackPen = new Pen(Color.Black, 2);
        /// <summary>
        /// Stays false until the Shown handler has done the first layout, so Resize events raised
        /// earlier skip UI_ResizeForm.
        /// </summary>
        public bool f_FormInitialized;
        /// <summary>
        /// True only between a left-button press on a corner panel and the matching mouse up; the
        /// corner MouseMove handlers resize only while it is set.
        /// </summary>
        public bool f_FormDragging;
        public bool f_FormResizing;
        public bool f_FormSplitterDragging;
        /// <summary>
        /// Both timer handlers start a check only when this is true; otherwise they reschedule.
        /// </summary>
        public bool f_FormReady;
        public Form_Launcher formLauncher;
        public ComponentResourceManager crmMain;
        private int f_SelfTestStatus;
        private AR_SelfTest arSelfTest;
        public string strErrorMsg = string.Empty;

        private IContainer components;
        private Button button_Debug_ShowMessageBox1;
        private Button button_Debug_ShowMessageBox2;
        private System.Windows.Forms.Timer MainForm_CheckLicenseTimer;
        private System.Windows.Forms.Timer MainForm_CheckUpdateTimer;
        private System.Windows.Forms.Timer MainForm_MessageBoxListenerTimer;
        private ToolTip MainForm_ToolTip;
        private NotifyIcon MainForm_NotifyIcon;
        private ContextMenuStrip MainForm_ContextMenuStrip;
        private ToolStripMenuItem MainForm_ContextMenuStrip_OpenToolStripMenuItem;
        private ToolStripMenuItem MainForm_ContextMenuStrip_ByeToolStripMenuItem;
        private Panel Frame_CornorNWPanel;
        private Panel Frame_CornorNEPanel;
        private Panel Frame_CornorSWPanel;
        private Panel Frame_CornorSEPanel;
        private Panel Frame_BorderNaPanel;
        private Panel Frame_BorderSaPanel;
        private Panel Frame_BorderSbPanel;
        private Panel Frame_BorderWa1Panel;
        private Panel Frame_BorderWa2Panel;
        private Panel Frame_BorderEa1Panel;
        private Panel Frame_BorderEa2Panel;
        private Panel Frame_SplitterPanel;
        private ProgressBar MainForm_ProgressBar;
        private Panel MsgBox_MaskPanel;
        private Panel MsgBox_Panel;
        private Panel MsgBox_CloseButton;
        private Label MsgBox_MsgTitleLabel;
        private Panel MsgBox_MsgIconPanel;
        private Panel MsgBox_MsgContent_Panel;
        private Label MsgBox_MemberPw_NameLabel;
        private TextBox MsgBox_MemberPw_ValueTextBox;
        private Label MsgBox_MemberEm_NameLabel;
        private TextBox MsgBox_MemberEm_ValueTextBox;
        private Label MsgBox_ForgetPwLinkLabel;
        private CheckBox MsgBox_UseSystemProxyCheckBox;
        private Button MsgBox_OkButton;
        private Button MsgBox_CancelButton;
        private LinkLabel MsgBox_MsgContent_ContentLinkLabel;
        private Panel Side_Panel;
        private Panel Side_Content1_Panel;
        private Panel Side_Content2_Panel;
        private Panel Side_Menu_Panel;
        private Panel Side_Menu_DeleteButtonPanel;
        private Label Side_Menu_DeleteButtonPanel_NameLabel;
        private Panel Side_Menu_RenameButtonPanel;
        private Label Side_Menu_RenameButtonPanel_NameLabel;
        private Panel Side_ContentD_Panel;
        private Panel Header_Panel;
        private Label Header_TitleLabel;
        private Panel Header_SystemBar_Panel;
        private Panel Header_SystemBar_MinimizeButtonPanel;
        private Panel Header_SystemBar_CloseButtonPanel;
        private Panel Header_SystemBar_MaximizeButtonPanel;
        private Panel Header_TopBar_Panel;
        private Panel Header_TopBar_SearchButtonPanel;
        private Panel Header_TopBar_PageNButtonPanel;
        private Panel Header_TopBar_PageAButtonPanel;
        private Panel Header_TopBar_PageCButtonPanel;
        private Panel Header_TopBar_PageOButtonPanel;
        private Panel PageF_Panel;
        private Panel PageF_Header_Panel;
        private Label PageF_Header_PathLabel;
        private Panel PageF_Header_RefreshButtonPanel;
        private Label PageF_Header_ProgressLabel;
        private Panel PageF_Content_Panel;
        private Panel PageF_Footer_Panel;
        private Button PageF_Footer_LoadAllButton;
        private Button PageF_Footer_UnloadAllButton;
        private Button PageF_Footer_JoinGroupButton;
        private Button PageF_Footer_LeaveGroupButton;
        private Label PageF_Footer_DisplayRangeLabel;
        private Panel PageF_Footer_PageBar_Panel;
        private Label PageF_Footer_PageBar_NextPageButtonLabel;
        private Panel PageF_Footer_PageBar_Content;
        private Label PageF_Footer_PageBar_LastPageButtonLabel;
        private Button PageF_Footer_ApplyButton;
        private Panel PageF_ContentD_Panel;
        private Panel PageF_ContentD1_Panel;
        private Panel PageF_ContentD2_Panel;
        private Button PageF_ContentD2_EditGroupOkButton;
        private TextBox PageF_ContentD2_EditGroupTextBox;
        private Panel PageS_Panel;
        private Label PageS_TitleLabel;
        private Panel PageS_Content_Panel;
        private Panel PageSS_Panel;
        private TextBox PageSS_KeyWordTextBox;
        private Button PageSS_SearchButton;
        private LinkLabel PageSS_AdvSearchLinkLabel;
        private CheckBox PageSS_FuzzySearchCheckBox;
        private Panel PageN_Panel;
        private Label PageN_TitleLabel;
        private Panel PageN_Content_Panel;
        private Panel PageA_Panel;
        private Label PageA_TitleLabel;
        private Panel PageA_Content_Panel;
        private Panel PageA_Content1_Panel;
        private Label PageA_Content1_Manual_NameLabel;
        private Label PageA_Content1_Manual_ValueLabel;
        private Button PageA_Content1_Manual_LinkButton;
        private Panel PageA_Content2_Panel;
        private Label PageA_Content2_AppVer_NameLabel;
        private Label PageA_Content2_AppVer_ValueLabel;
        private Label PageA_Content2_AppVer_NoteLabel;
        private Button PageA_Content2_CheckUpdateButton;
        private Label PageA_Content2_MemberEm_NameLabel;
        private Label PageA_Content2_MemberEm_ValueLabel;
        private Panel PageA_Content3_Panel;
        private Panel PageA_Content4_Panel;
        private Label PageA_Content4_CopyRight_NameLabel;
        private Label PageA_Content4_CopyRight_ValueLabel;
        private Panel PageC_Panel;
        private Label PageC_TitleLabel;
        private Panel PageC_Content_Panel;
        private Label PageC_Content_Language_NameLabel;
        private ComboBox PageC_Content_Language_ValueComboBox;
        private Label PageC_Content_StartUp_NameLabel;
        private Button PageC_Content_StartUp_ValueButton;
        private Label PageC_Content_CleanCache_NameLabel;
        private Button PageC_Content_CleanCache_Value1Button;
        private Button PageC_Content_CleanCache_Value2Button;
        private TextBox PageC_Content_CleanCache_Value2DaysTextBox;
        private Label PageC_Content_CleanCache_Value2Detail1Label;
        private Label PageC_Content_CleanCache_Value2Detail2Label;
        private Label PageC_Content_ExpirationNotify_NameLabel;
        private Button PageC_Content_ExpirationNotify_ValueButton;
        private TextBox PageC_Content_ExpirationNotify_ValueDaysTextBox;
        private Label PageC_Content_ExpirationNotify_ValueDetail1Label;
        private Label PageC_Content_ExpirationNotify_ValueDetail2Label;
        private Label PageC_Content_UpdateNotify_NameLabel;
        private Button PageC_Content_UpdateNotify_ValueButton;
        private Label PageC_Content_UseSystemProxy_NameLabel;
        private Button PageC_Content_UseSystemProxy_ValueButton;
        private Label PageC_Content_ShowFullFonts_NameLabel;
        private Button PageC_Content_ShowFullFonts_ValueButton;
        private Label PageC_Content_ShowFullFonts_ValueDetailLabel;
        private Panel PageO_Panel;
        private Label PageO_TitleLabel;
        private Panel PageO_RefreshButtonPanel;
        private Panel PageO_Content_Panel;
        private Panel PageND_Panel;
        private Panel PageND_Content_Panel;
        private Panel PageOD_Panel;
        private Panel PageOD_Content_Panel;
        private Panel Header_TopBar_PageNButtonPanel_UnreadPanel;
        private Button PageC_Content_SelfTest_ValueButton;
        private BackgroundWorker FormMain_BGWorker_SelfTest;
        private Label PageC_Content_SelfTest_NameLabel;
        private BackgroundWorker FormMain_BGWorker_ProgramClose;
        private BackgroundWorker FormMain_BGWorker_ProgramCloseByUpdate;
        #endregion PROPERTY

        #region KERNEL
        /// <summary>
        /// Clears the shared flags before InitializeComponent, so any Resize fired while designer
        /// code sets sizes bypasses layout.
        /// </summary>
        public Form_Main() {
            // LOG
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "Main: Constructing");

            // share values
            f_FormInitialized = false;
            f_FormReady = false;

            InitializeComponent();
            // Resource manager bound to this form type, kept for looking up the form's localized
            // resources.
            crmMain = new ComponentResourceManager(typeof(Form_Main));
            // Control.MouseWheel is hidden from the designer, so the language combo box's wheel
            // handler is attached here in code instead.
            this.PageC_Content_Language_ValueComboBox.MouseWheel += EV_PageC_Content_Language_ValueComboBox_MouseWheel;
            this.Icon = Properties.Resources.icon3;
            this.MainForm_NotifyIcon.Icon = Properties.Resources.icon3;

            // From here on PreFilterMessage sees each message taken from this thread's queue
            // before it is dispatched to a control.
            Application.AddMessageFilter(this);

            // Applies the saved UI language before the font, so font setup runs against the
            // localized text.
            UI_SetUiLanguage(AR_UserConfig.strLanguage);
            UI_SetUiFont();

            // Makes the tray icon visible at construction, so the app can still be reached when
            // Shown starts it hidden.
            this.MainForm_NotifyIcon.Visible = true;

            // LOG
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "Main: Constructed");
        }

        /// <summary>
        /// Returning true consumes the message so no control receives it. Returning false lets
        /// normal dispatch continue; the wheel helper makes that decision.
        /// </summary>
        public bool PreFilterMessage(ref Message m) {
            return AR_MouseWheel.MW_ScrollbyMouseWheel(ref m);
        }
        #endregion KERNEL

        #region UI
        /// <summary>
        /// Applies the stored system-proxy setting to the config page first, then builds the form;
        /// the full layout waits for Shown.
        /// </summary>
        private void Form_Main_Load(object sender, EventArgs e) {
            // LOG
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "Main: Loading");

            UI_PageC_SetSystemProxy(AR_UserConfig.booUseSystemProxy);
            UI_InitForm();
        }

        /// <summary>
        /// Ignores resizes until Shown has set f_FormInitialized, so layout never runs on a
        /// half-built form.
        /// </summary>
        private void Form_Main_Resize(object sender, EventArgs e) {
            if (f_FormInitialized) {
                UI_ResizeForm();
            }
        }

        /// <summary>
        /// For a background start the window is made fully transparent and hidden; otherwise it is
        /// shown opaque. f_MainFormShowed records the state either way.
        /// </summary>
        private void Form_Main_Shown(object sender, EventArgs e) {
            if (AR_Parameter.f_StartUpInBackground) {
                this.Opacity = 0;
                this.Hide();
                AR_Parameter.f_MainFormShowed = false;
            } else {
                this.Opacity = 1;
                this.Show();
                AR_Parameter.f_MainFormShowed = true;
            }

            // The first layout is called explicitly here, because every Resize before this point
            // was skipped. Setting the flag afterward enables later resizes.
            UI_ResizeForm();
            f_FormInitialized = true;

            if (AR_Parameter.f_AppShowDebugForm) {
                // Places the debug window directly below the main window: same left edge, top at
                // the main window's bottom edge.
                var formDebug = new Form_Debug(this.Left, this.Top + this.Height);
                formDebug.Show();
            }

            // init UI
            UI1_CloseAllMenu(null);
            UI1_HideAllPage(null);

            // Group join and leave start greyed out and disabled.
            this.PageF_Footer_JoinGroupButton.BackColor = AR_Parameter.colorLightGrey;
            this.PageF_Footer_JoinGroupButton.Enabled = false;
            this.PageF_Footer_LeaveGroupButton.BackColor = AR_Parameter.colorLightGrey;
            this.PageF_Footer_LeaveGroupButton.Enabled = false;

            // The launcher receives the current opacity, so it follows the hidden or visible start
            // chosen above.
            this.formLauncher = new Form_Launcher(this.Opacity);

            // LOG
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "Main: Start Launcher from " + ((int)AR_AsyncWork.initMileStone.STEP_LOAD_USERINFO).ToString());

            // Starts the launcher at the user-info milestone, passing the enum value as an int.
            UI_CallLauncher((int)AR_AsyncWork.initMileStone.STEP_LOAD_USERINFO);

            // LOG
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "---------------Event Stop---------------");

            // for keydown event
            this.Header_TitleLabel.Focus();
        }

        /// <summary>
        /// Every close reason except Windows shutdown and Task Manager is cancelled, including the
        /// user clicking close and ApplicationExitCall. The window is hidden instead and the
        /// process keeps running in the tray.
        /// </summary>
        private void Form_Main_FormClosing(object sender, FormClosingEventArgs e) {
            if (e.CloseReason != CloseReason.WindowsShutDown && e.CloseReason != CloseReason.TaskManagerClosing) {
                e.Cancel = true;
                this.Hide();
                AR_Parameter.f_MainFormShowed = false;

                #region tray info
                // A failure showing the balloon is swallowed, so the window still ends up hidden.
                try {
                    this.MainForm_NotifyIcon.ShowBalloonTip(AR_Parameter.intBalloonTimeOut, AR_Parameter.PM_GetStringFromResource("strBalloonTipTitle"), AR_Parameter.PM_GetStringFromResource("strBalloonTipText"), ToolTipIcon.Info);
                } catch {

                }

                #endregion tray info
            }
        }

        /// <summary>
        /// Keyboard shortcuts. Ctrl+F works only when the search page is enabled and the full
        /// search page PageS is not already visible. The first press opens the quick search panel
        /// PageSS with an empty keyword and the saved fuzzy setting. Pressing Ctrl+F again while
        /// PageSS is open switches to PageS.
        /// </summary>
        private void Form_Main_KeyDown(object sender, KeyEventArgs e) {
            if (e.Control && e.KeyCode == Keys.F) {
                if ((AR_Parameter.f_ActivateSearchPage && !this.PageS_Panel.Visible)) {
                    if (!this.PageSS_Panel.Visible) {
                        UI_OpenPage(this.PageSS_Panel);
                        this.PageSS_FuzzySearchCheckBox.Checked = AR_Search.f_fuzzy;
                        this.PageSS_KeyWordTextBox.Text = string.Empty;
                        this.PageSS_KeyWordTextBox.Focus();
                    } else {
                        UI_OpenPage(this.PageS_Panel);
                        try {
                            // Find searches all nested controls; if the fuzzy button is absent,
                            // indexing [0] throws and the catch logs a warning. Image state 2
                            // marks fuzzy on and state 0 marks it off.
                            var fuzzyButtonPanel = (Panel)this.PageS_Content_Panel.Controls.Find(Form_Main_PageS_Layout.strName_PageS_Content2_FuzzyButton_Panel, true)[0];
                            fuzzyButtonPanel.BackgroundImage = AR_Search.f_fuzzy == true ? UI_PageS_AlterButtonImage(fuzzyButtonPanel.Name, 2) : UI_PageS_AlterButtonImage(fuzzyButtonPanel.Name, 0);
                        } catch {
                            AR_Logger.LG_AddLog(AR_Logger.LogLevel.WARNI, 0, "UI: PageS FuzzyButton not found");
                        }

                        var keywordTextBox = (TextBox)this.Controls.Find(Form_Main_PageS_Layout.strName_PageS_Content2_Keyword_Input_TextBox, true)[0];
                        // An empty keyword box is given hint text in the hint color, so the field
                        // never appears blank.
                        if (string.IsNullOrEmpty(keywordTextBox.Text)) {
                            keywordTextBox.Text = AR_Parameter.PM_GetStringFromResource("PageS_Content2_Keyword_InputTextBox_Hint");
                            keywordTextBox.ForeColor = AR_Parameter.colorTextBoxHint;
                        }
                        keywordTextBox.Focus();
                    }
                }
            } else if (e.KeyCode == Keys.Escape) {
                // The Escape checks are independent ifs, so one press can act on several pages. A
                // detail page (ND or OD) closes back to its list first. With only the list
                // showing, Escape closes all pages. Example: with PageND open, the first Escape
                // closes the detail and the second closes PageN.
                if (this.PageSS_Panel.Visible || this.PageS_Panel.Visible) {
                    UI_CloseAllPage();
                }
                if (this.PageND_Panel.Visible) {
                    UI_PageND_Close();
                } else if (this.PageN_Panel.Visible) {
                    UI_CloseAllPage();
                }
                if (this.PageOD_Panel.Visible) {
                    UI_PageOD_Close();
                } else if (this.PageO_Panel.Visible) {
                    UI_CloseAllPage();
                }
            } else if (e.KeyCode == Keys.Return) {
                // Return only dismisses the news or order detail pages; it does nothing on list
                // pages.
                if (this.PageND_Panel.Visible) {
                    UI_PageND_Close();
                }
                if (this.PageOD_Panel.Visible) {
                    UI_PageOD_Close();
                }
            } else if (e.Control && e.KeyCode == Keys.D1) {
                if (AR_Parameter.f_ActivateNewsListPage) {
                    UI_OpenPage(this.PageN_Panel);
                }
            } else if (e.Control && e.KeyCode == Keys.D2) {
                if (AR_Parameter.f_ActivateAboutPage) {
                    UI_OpenPage(this.PageA_Panel);
                }
            } else if (e.Control && e.KeyCode == Keys.D3) {
                if (AR_Parameter.f_ActivateConfigPage) {
                    UI_OpenPage(this.PageC_Panel);
                }
            } else if (e.Control && e.KeyCode == Keys.D4) {
                if (AR_Parameter.f_ActivateOrderListPage) {
                    UI_OpenPage(this.PageO_Panel);
                }
            } else if (e.KeyCode == Keys.F5) {
                UI_Refresh();
            }
        }

        /// <summary>
        /// Clicking the balloon tip shown on hide restores the window.
        /// </summary>
        private void MainForm_NotifyIcon_BalloonTipClicked(object sender, EventArgs e) {
            UI_BringWindowToFront();
        }

        private void MainForm_NotifyIcon_MouseDoubleClick(object sender, MouseEventArgs e) {
            UI_BringWindowToFront();
        }

        /// <summary>
        /// Only the left button restores the window; other buttons do not.
        /// </summary>
        private void MainForm_NotifyIcon_MouseClick(object sender, MouseEventArgs e) {
            if (e.Button == MouseButtons.Left) {
                UI_BringWindowToFront();
            }
        }

        private void MainForm_ContextMenuStrip_OpenToolStripMenuItem_Click(object sender, EventArgs e) {
            UI_BringWindowToFront();
        }

        /// <summary>
        /// The tray menu's exit item calls UI_CloseProgram, the path that ends the program, since
        /// closing the window only hides it.
        /// </summary>
        private void MainForm_ContextMenuStrip_ByeToolStripMenuItem_Click(object sender, EventArgs e) {
            UI_CloseProgram();
        }

        #endregion UI

        #region TIMER
        /// <summary>
        /// The timer is disabled first, so no second tick can arrive while this handler decides.
        /// When the worker is idle and the form is ready, an automatic (not manual) update check
        /// starts and the timer is not re-armed here. Otherwise the timer is rescheduled to the
        /// next whole minute.
        /// </summary>
        private void MainForm_CheckUpdateTimer_Tick(object sender, EventArgs e) {
            // LOG
            AR_Logger.LG_AddLog("\r\n");
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "---------------Event Start: CheckUpdateTimer ticked---------------");

            this.MainForm_CheckUpdateTimer.Enabled = false;

            if (!AR_AsyncWork.f_Finished.Equals(AR_AsyncWork.workerResult.RUNNING) && f_FormReady) {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "Main: Call worker to check update");

                AR_AsyncWork.f_CheckUpdateByManual = false;
                doWork(AR_AsyncWork.WK_CheckUpdate);
            } else {
                int interval_new = AR_Math.MA_MillisecondsUntilNextMinute();
                // Boundaries under 10 s away are pushed one minute further. Example: 4,000 ms to
                // the next minute gives 64,000 ms, while 25,000 ms is kept as is.
                if (interval_new < 10000) {
                    interval_new = interval_new + 60000;
                }
                this.MainForm_CheckUpdateTimer.Interval = interval_new;

                AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "Main: Set timer: Update in " + this.MainForm_CheckUpdateTimer.Interval + " ms");

                // Stores the expected next tick in UTC so the debug window can display it.
                Form_Debug.dtNextTimerTick_CheckUpdate = DateTime.Now.ToUniversalTime().AddMilliseconds(this.MainForm_CheckUpdateTimer.Interval);

                this.MainForm_CheckUpdateTimer.Enabled = true;
            }

            // LOG
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "---------------Event Stop---------------");
        }

        /// <summary>
        /// Same gating and rescheduling as the update timer: one license check when the worker is
        /// idle and the form ready, otherwise re-arm for the next minute boundary.
        /// </summary>
        private void MainForm_CheckLicenseTimer_Tick(object sender, EventArgs e) {
            // LOG
            AR_Logger.LG_AddLog("\r\n");
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "---------------Event Start: CheckLicenseTimer ticked---------------");

            this.MainForm_CheckLicenseTimer.Enabled = false;

            if (!AR_AsyncWork.f_Finished.Equals(AR_AsyncWork.workerResult.RUNNING) && f_FormReady) {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "Main: Call worker to check license");

                doWork(AR_AsyncWork.WK_CheckLicense);
            } else {
                int interval_new = AR_Math.MA_MillisecondsUntilNextMinute();
                // Keeps at least 10 s between ticks; a boundary closer than that moves to the
                // following minute.
                if (interval_new < 10000) {
                    interval_new = interval_new + 60000;
                }
                this.MainForm_CheckLicenseTimer.Interval = interval_new;

                AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "Main: Set timer: License in " + this.MainForm_CheckLicenseTimer.Interval + " ms");

                Form_Debug.dtNextTimerTick_CheckLicense = DateTime.Now.ToUniversalTime().AddMilliseconds(this.MainForm_CheckLicenseTimer.Interval);

                this.MainForm_CheckLicenseTimer.Enabled = true;
            }

            // LOG
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "---------------Event Stop---------------");
        }
        #endregion TIMER

        #region FRAME
        /// <summary>
        /// Draws a quarter circle of radius intCornor_Radius inside a square of twice that side.
        /// GDI+ angles run clockwise from the positive x axis, so 180 to 270 traces the left-to-top
        /// arc.
        /// </summary>
        private void Frame_CornorNW_Panel_Paint(object sender, PaintEventArgs e) {
            int intLength = intCornor_Radius * 2;
            e.Graphics.DrawArc(blackPen, 0, 0, intLength, intLength, 180, 90);
        }

        private void Frame_CornorNE_Panel_Paint(object sender, PaintEventArgs e) {
            int intLength = intCornor_Radius * 2;
            // The bounding square is shifted left by radius+2, so the 270 to 360 (top-to-right)
            // quarter falls inside the panel.
            e.Graphics.DrawArc(blackPen, -intCornor_Radius - 2, 0, intLength, intLength, 270, 90);
        }

        private void Frame_CornorSW_Panel_Paint(object sender, PaintEventArgs e) {
            int intLength = intCornor_Radius * 2;
            // Shifted up by radius+2; 90 to 180 draws the bottom-to-left quarter.
            e.Graphics.DrawArc(blackPen, 0, -intCornor_Radius - 2, intLength, intLength, 90, 90);
        }

        private void Frame_CornorSE_Panel_Paint(object sender, PaintEventArgs e) {
            int intLength = intCornor_Radius * 2;
            // Shifted left and up by radius+2; 0 to 90 draws the right-to-bottom quarter.
            e.Graphics.DrawArc(blackPen, -intCornor_Radius - 2, -intCornor_Radius - 2, intLength, intLength, 0, 90);
        }

        /// <summary>
        /// Dragging the NW corner keeps the SE corner fixed, so the anchor is the right and bottom
        /// edges. The reference is mouse plus size. Example: width 800, press at x=100 gives
        /// reference 900; moving to x=80 gives width 820.
        /// </summary>
        private void Frame_CornorNW_Panel_MouseDown(object sender, MouseEventArgs e) {
            if (e.Button == MouseButtons.Left) {
                // Anchor:
                ptFormResizingAnchor.X = this.Left + this.Width;
                ptFormResizingAnchor.Y = this.Top + this.Height;

                // SE pos:
                ptMouseDownTmp.X = Control.MousePosition.X + this.Width;
                ptMouseDownTmp.Y = Control.MousePosition.Y + this.Height;

                f_FormResizing = true;
            }
        }

        /// <summary>
        /// Dragging NE keeps the SW corner fixed. X uses mouse minus width because width grows as
        /// the mouse moves right, while Y uses mouse plus height because height grows as the mouse
        /// moves up.
        /// </summary>
        private void Frame_CornorNE_Panel_MouseDown(object sender, MouseEventArgs e) {
            if (e.Button == MouseButtons.Left) {
                // Anchor:
                ptFormResizingAnchor.X = this.Left;
                ptFormResizingAnchor.Y = this.Top + this.Height;

                // SW pos:
                ptMouseDownTmp.X = Control.MousePosition.X - this.Width;
                ptMouseDownTmp.Y = Control.MousePosition.Y + this.Height;

                f_FormResizing = true;
            }
        }

        /// <summary>
        /// Dragging SW keeps the NE corner fixed: width grows leftward and height grows downward.
        /// </summary>
        private void Frame_CornorSW_Panel_MouseDown(object sender, MouseEventArgs e) {
            if (e.Button == MouseButtons.Left) {
                // Anchor:
                ptFormResizingAnchor.X = this.Left + this.Width;
                ptFormResizingAnchor.Y = this.Top;

                // NE pos:
                ptMouseDownTmp.X = Control.MousePosition.X + this.Width;
                ptMouseDownTmp.Y = Control.MousePosition.Y - this.Height;

                f_FormResizing = true;
            }
        }

        /// <summary>
        /// Dragging SE changes only size, never Left or Top, so no anchor is recorded.
        /// </summary>
        private void Frame_CornorSE_Panel_MouseDown(object sender, MouseEventArgs e) {
            if (e.Button == MouseButtons.Left) {
                // NW pos:
                ptMouseDownTmp.X = Control.MousePosition.X - this.Width;
                ptMouseDownTmp.Y = Control.MousePosition.Y - this.Height;

                f_FormResizing = true;
            }
        }

        /// <summary>
        /// WinForms captures the mouse for the pressed panel, so moves keep arriving here while
        /// dragging outside it. Left and Top follow the mouse until a dimension is at or below its
        /// minimum. At that point they are pinned to anchor minus minimum, so the right and bottom
        /// edges do not drift.
        /// </summary>
        private void Frame_CornorNW_Panel_MouseMove(object sender, MouseEventArgs e) {
            if (f_FormResizing) {
                // Size:
                this.Width = ptMouseDownTmp.X - Control.MousePosition.X;
                this.Height = ptMouseDownTmp.Y - Control.MousePosition.Y;

                // Pos:
                if (this.Width > intForm_WidthMin) {
                    this.Left = Control.MousePosition.X;
                } else {
                    this.Left = ptFormResizingAnchor.X - intForm_WidthMin;
                }
                if (this.Height > intForm_HeightMin) {
                    this.Top = Control.MousePosition.Y;
                } else {
                    this.Top = ptFormResizingAnchor.Y - intForm_HeightMin;
                }
            }
        }

        /// <summary>
        /// Width grows to the right, so Left never changes; only Top follows the mouse or is pinned
        /// by the bottom anchor at the minimum height.
        /// </summary>
        private void Frame_CornorNE_Panel_MouseMove(object sender, MouseEventArgs e) {
            if (f_FormResizing) {
                // Size:
                this.Width = Control.MousePosition.X - ptMouseDownTmp.X;
                this.Height = ptMouseDownTmp.Y - Control.MousePosition.Y;

                // Pos:
                if (this.Height > intForm_HeightMin) {
                    this.Top = Control.MousePosition.Y;
                } else {
                    this.Top = ptFormResizingAnchor.Y - intForm_HeightMin;
                }
            }
        }

        /// <summary>
        /// Height grows downward, so Top never changes; only Left follows the mouse or is pinned by
        /// the right anchor at the minimum width.
        /// </summary>
        private void Frame_CornorSW_Panel_MouseMove(object sender, MouseEventArgs e) {
            if (f_FormResizing) {
                // Size:
                this.Width = ptMouseDownTmp.X - Control.MousePosition.X;
                this.Height = Control.MousePosition.Y - ptMouseDownTmp.Y;

                // Pos:
                if (this.Width > intForm_WidthMin) {
                    this.Left = Control.MousePosition.X;
                } else {
                    this.Left = ptFormResizingAnchor.X - intForm_WidthMin;
                }
            }
        }

        /// <summary>
        /// The top-left corner stays put, so only width and height are set from the mouse offset.
        /// </summary>
        private void Frame_CornorSE_Panel_MouseMove(object sender, MouseEventArgs e) {
            if (f_FormResizing) {
                // Size:
                this.Width = Control.MousePosition.X - ptMouseDownTmp.X;
                this.Height = Control.MousePosition.Y - ptMouseDownTmp.Y;
            }
        }

        /// <summary>
        /// Ends the resize, so later moves over any corner panel no longer change the form.
        /// </summary>
        private void Frame_CornorNW_Panel_MouseUp(object sender, MouseEventArgs e) {
            f_FormResizing = false;
        }

        private void Frame_CornorNE_Panel_MouseUp(object sender, MouseEventArgs e) {
            f_FormResizing = false;
        }

        private void Frame_CornorSW_Panel_MouseUp(object sender, MouseEventArgs e) {
            f_FormResizing = false;
        }

        private void Frame_CornorSE_Panel_MouseUp(object sender, MouseEventArgs e) {
            f_FormResizing = false;
        }
        #endregion FRAME

        #region BORDER

        /// <summary>
        /// Draws the top border as a line along y = 0 across the panel's full current width.
        /// </summary>
        private void Frame_BorderNa_Panel_Paint(object sender, PaintEventArgs e) {
            e.Graphics.DrawLine(blackPen, new Point(0, 0), new Point(this.Frame_BorderNaPanel.Width, 0));
        }
        #endregion BORDER
    }
}
