using FontManagerClient.Properties;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace FontManagerClient.App_Code.UI
{
    /// <summary>
    /// 主介面。
    /// </summary>
    public partial class Form_Main : System.Windows.Forms.Form, IMessageFilter
    {
        /// <summary>
        /// 設計工具設定。
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(global::FontManagerClient.App_Code.UI.Form_Main));
            this.Header_Panel = new System.Windows.Forms.Panel();
            this.Header_TopBar_Panel = new System.Windows.Forms.Panel();
            this.Header_TopBar_SearchButtonPanel = new System.Windows.Forms.Panel();
            this.Header_TopBar_PageOButtonPanel = new System.Windows.Forms.Panel();
            this.Header_TopBar_PageCButtonPanel = new System.Windows.Forms.Panel();
            this.Header_TopBar_PageNButtonPanel = new System.Windows.Forms.Panel();
            this.Header_TopBar_PageNButtonPanel_UnreadPanel = new System.Windows.Forms.Panel();
            this.Header_TopBar_PageAButtonPanel = new System.Windows.Forms.Panel();
            this.Header_TitleLabel = new System.Windows.Forms.Label();
            this.Header_SystemBar_Panel = new System.Windows.Forms.Panel();
            this.Header_SystemBar_CloseButtonPanel = new System.Windows.Forms.Panel();
            this.Header_SystemBar_MinimizeButtonPanel = new System.Windows.Forms.Panel();
            this.Header_SystemBar_MaximizeButtonPanel = new System.Windows.Forms.Panel();
            this.button_Debug_ShowMessageBox1 = new System.Windows.Forms.Button();
            this.button_Debug_ShowMessageBox2 = new System.Windows.Forms.Button();
            this.MsgBox_MemberPw_ValueTextBox = new System.Windows.Forms.TextBox();
            this.MainForm_MessageBoxListenerTimer = new System.Windows.Forms.Timer(this.components);
            this.MsgBox_OkButton = new System.Windows.Forms.Button();
            this.MsgBox_CancelButton = new System.Windows.Forms.Button();
            this.MsgBox_MsgTitleLabel = new System.Windows.Forms.Label();
            this.MsgBox_MaskPanel = new System.Windows.Forms.Panel();
            this.MsgBox_Panel = new System.Windows.Forms.Panel();
            this.MsgBox_MsgContent_Panel = new System.Windows.Forms.Panel();
            this.MsgBox_MsgContent_ContentLinkLabel = new System.Windows.Forms.LinkLabel();
            this.MsgBox_UseSystemProxyCheckBox = new System.Windows.Forms.CheckBox();
            this.MsgBox_ForgetPwLinkLabel = new System.Windows.Forms.Label();
            this.MsgBox_MsgIconPanel = new System.Windows.Forms.Panel();
            this.MsgBox_MemberPw_NameLabel = new System.Windows.Forms.Label();
            this.MsgBox_MemberEm_NameLabel = new System.Windows.Forms.Label();
            this.MsgBox_CloseButton = new System.Windows.Forms.Panel();
            this.MsgBox_MemberEm_ValueTextBox = new System.Windows.Forms.TextBox();
            this.Frame_BorderWa1Panel = new System.Windows.Forms.Panel();
            this.Frame_BorderEa1Panel = new System.Windows.Forms.Panel();
            this.Frame_CornorNWPanel = new System.Windows.Forms.Panel();
            this.Frame_CornorNEPanel = new System.Windows.Forms.Panel();
            this.Frame_BorderNaPanel = new System.Windows.Forms.Panel();
            this.Frame_CornorSWPanel = new System.Windows.Forms.Panel();
            this.Frame_BorderSaPanel = new System.Windows.Forms.Panel();
            this.Frame_CornorSEPanel = new System.Windows.Forms.Panel();
            this.Frame_BorderWa2Panel = new System.Windows.Forms.Panel();
            this.Side_Panel = new System.Windows.Forms.Panel();
            this.Side_Content2_Panel = new System.Windows.Forms.Panel();
            this.Side_Content1_Panel = new System.Windows.Forms.Panel();
            this.Frame_SplitterPanel = new System.Windows.Forms.Panel();
            this.Frame_BorderEa2Panel = new System.Windows.Forms.Panel();
            this.PageF_Panel = new System.Windows.Forms.Panel();
            this.PageF_Content_Panel = new System.Windows.Forms.Panel();
            this.PageF_Footer_Panel = new System.Windows.Forms.Panel();
            this.PageF_Footer_LeaveGroupButton = new System.Windows.Forms.Button();
            this.PageF_Footer_JoinGroupButton = new System.Windows.Forms.Button();
            this.PageF_Footer_PageBar_Panel = new System.Windows.Forms.Panel();
            this.PageF_Footer_PageBar_Content = new System.Windows.Forms.Panel();
            this.PageF_Footer_PageBar_LastPageButtonLabel = new System.Windows.Forms.Label();
            this.PageF_Footer_PageBar_NextPageButtonLabel = new System.Windows.Forms.Label();
            this.PageF_Footer_ApplyButton = new System.Windows.Forms.Button();
            this.PageF_Footer_LoadAllButton = new System.Windows.Forms.Button();
            this.PageF_Footer_UnloadAllButton = new System.Windows.Forms.Button();
            this.PageF_Footer_DisplayRangeLabel = new System.Windows.Forms.Label();
            this.PageF_Header_Panel = new System.Windows.Forms.Panel();
            this.PageF_Header_ProgressLabel = new System.Windows.Forms.Label();
            this.PageF_Header_RefreshButtonPanel = new System.Windows.Forms.Panel();
            this.PageF_Header_PathLabel = new System.Windows.Forms.Label();
            this.PageC_Content_SelfTest_ValueButton = new System.Windows.Forms.Button();
            this.PageN_Panel = new System.Windows.Forms.Panel();
            this.PageN_Content_Panel = new System.Windows.Forms.Panel();
            this.PageN_TitleLabel = new System.Windows.Forms.Label();
            this.PageA_Panel = new System.Windows.Forms.Panel();
            this.PageA_Content_Panel = new System.Windows.Forms.Panel();
            this.PageA_Content3_Panel = new System.Windows.Forms.Panel();
            this.PageA_Content4_Panel = new System.Windows.Forms.Panel();
            this.PageA_Content4_CopyRight_NameLabel = new System.Windows.Forms.Label();
            this.PageA_Content4_CopyRight_ValueLabel = new System.Windows.Forms.Label();
            this.PageA_Content2_Panel = new System.Windows.Forms.Panel();
            this.PageA_Content2_MemberEm_ValueLabel = new System.Windows.Forms.Label();
            this.PageA_Content2_AppVer_NoteLabel = new System.Windows.Forms.Label();
            this.PageA_Content2_MemberEm_NameLabel = new System.Windows.Forms.Label();
            this.PageA_Content2_AppVer_NameLabel = new System.Windows.Forms.Label();
            this.PageA_Content2_AppVer_ValueLabel = new System.Windows.Forms.Label();
            this.PageA_Content2_CheckUpdateButton = new System.Windows.Forms.Button();
            this.PageA_Content1_Panel = new System.Windows.Forms.Panel();
            this.PageA_Content1_Manual_LinkButton = new System.Windows.Forms.Button();
            this.PageA_Content1_Manual_NameLabel = new System.Windows.Forms.Label();
            this.PageA_Content1_Manual_ValueLabel = new System.Windows.Forms.Label();
            this.PageA_TitleLabel = new System.Windows.Forms.Label();
            this.PageC_Panel = new System.Windows.Forms.Panel();
            this.PageC_Content_Panel = new System.Windows.Forms.Panel();
            this.PageC_Content_SelfTest_NameLabel = new System.Windows.Forms.Label();
            this.PageC_Content_ShowFullFonts_ValueDetailLabel = new System.Windows.Forms.Label();
            this.PageC_Content_ShowFullFonts_ValueButton = new System.Windows.Forms.Button();
            this.PageC_Content_ShowFullFonts_NameLabel = new System.Windows.Forms.Label();
            this.PageC_Content_UseSystemProxy_ValueButton = new System.Windows.Forms.Button();
            this.PageC_Content_UseSystemProxy_NameLabel = new System.Windows.Forms.Label();
            this.PageC_Content_ExpirationNotify_ValueDetail2Label = new System.Windows.Forms.Label();
            this.PageC_Content_ExpirationNotify_ValueDaysTextBox = new System.Windows.Forms.TextBox();
            this.PageC_Content_ExpirationNotify_ValueDetail1Label = new System.Windows.Forms.Label();
            this.PageC_Content_ExpirationNotify_NameLabel = new System.Windows.Forms.Label();
            this.PageC_Content_ExpirationNotify_ValueButton = new System.Windows.Forms.Button();
            this.PageC_Content_UpdateNotify_ValueButton = new System.Windows.Forms.Button();
            this.PageC_Content_UpdateNotify_NameLabel = new System.Windows.Forms.Label();
            this.PageC_Content_CleanCache_Value2Detail1Label = new System.Windows.Forms.Label();
            this.PageC_Content_CleanCache_Value1Button = new System.Windows.Forms.Button();
            this.PageC_Content_CleanCache_Value2Button = new System.Windows.Forms.Button();
            this.PageC_Content_CleanCache_Value2DaysTextBox = new System.Windows.Forms.TextBox();
            this.PageC_Content_CleanCache_Value2Detail2Label = new System.Windows.Forms.Label();
            this.PageC_Content_StartUp_ValueButton = new System.Windows.Forms.Button();
            this.PageC_Content_CleanCache_NameLabel = new System.Windows.Forms.Label();
            this.PageC_Content_StartUp_NameLabel = new System.Windows.Forms.Label();
            this.PageC_Content_Language_ValueComboBox = new System.Windows.Forms.ComboBox();
            this.PageC_Content_Language_NameLabel = new System.Windows.Forms.Label();
            this.PageC_TitleLabel = new System.Windows.Forms.Label();
            this.PageO_Panel = new System.Windows.Forms.Panel();
            this.PageO_RefreshButtonPanel = new System.Windows.Forms.Panel();
            this.PageO_Content_Panel = new System.Windows.Forms.Panel();
            this.PageO_TitleLabel = new System.Windows.Forms.Label();
            this.MainForm_ToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.PageSS_AdvSearchLinkLabel = new System.Windows.Forms.LinkLabel();
            this.PageSS_FuzzySearchCheckBox = new System.Windows.Forms.CheckBox();
            this.MainForm_ProgressBar = new System.Windows.Forms.ProgressBar();
            this.MainForm_ContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.MainForm_ContextMenuStrip_OpenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.MainForm_ContextMenuStrip_ByeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.Frame_BorderSbPanel = new System.Windows.Forms.Panel();
            this.Side_ContentD_Panel = new System.Windows.Forms.Panel();
            this.Side_Menu_Panel = new System.Windows.Forms.Panel();
            this.Side_Menu_DeleteButtonPanel = new System.Windows.Forms.Panel();
            this.Side_Menu_DeleteButtonPanel_NameLabel = new System.Windows.Forms.Label();
            this.Side_Menu_RenameButtonPanel = new System.Windows.Forms.Panel();
            this.Side_Menu_RenameButtonPanel_NameLabel = new System.Windows.Forms.Label();
            this.PageF_ContentD1_Panel = new System.Windows.Forms.Panel();
            this.PageF_ContentD2_Panel = new System.Windows.Forms.Panel();
            this.PageF_ContentD2_EditGroupOkButton = new System.Windows.Forms.Button();
            this.PageF_ContentD2_EditGroupTextBox = new System.Windows.Forms.TextBox();
            this.PageF_ContentD_Panel = new System.Windows.Forms.Panel();
            this.PageS_Panel = new System.Windows.Forms.Panel();
            this.PageS_Content_Panel = new System.Windows.Forms.Panel();
            this.PageS_TitleLabel = new System.Windows.Forms.Label();
            this.PageSS_Panel = new System.Windows.Forms.Panel();
            this.PageSS_SearchButton = new System.Windows.Forms.Button();
            this.PageSS_KeyWordTextBox = new System.Windows.Forms.TextBox();
            this.PageND_Panel = new System.Windows.Forms.Panel();
            this.PageND_Content_Panel = new System.Windows.Forms.Panel();
            this.PageOD_Panel = new System.Windows.Forms.Panel();
            this.PageOD_Content_Panel = new System.Windows.Forms.Panel();
            this.MainForm_CheckLicenseTimer = new System.Windows.Forms.Timer(this.components);
            this.MainForm_NotifyIcon = new System.Windows.Forms.NotifyIcon(this.components);
            this.MainForm_CheckUpdateTimer = new System.Windows.Forms.Timer(this.components);
            this.FormMain_BGWorker_SelfTest = new System.ComponentModel.BackgroundWorker();
            this.FormMain_BGWorker_ProgramClose = new System.ComponentModel.BackgroundWorker();
            this.FormMain_BGWorker_ProgramCloseByUpdate = new System.ComponentModel.BackgroundWorker();
            this.Header_Panel.SuspendLayout();
            this.Header_TopBar_Panel.SuspendLayout();
            this.Header_TopBar_PageNButtonPanel.SuspendLayout();
            this.Header_SystemBar_Panel.SuspendLayout();
            this.MsgBox_MaskPanel.SuspendLayout();
            this.MsgBox_Panel.SuspendLayout();
            this.MsgBox_MsgContent_Panel.SuspendLayout();
            this.Side_Panel.SuspendLayout();
            this.PageF_Panel.SuspendLayout();
            this.PageF_Footer_Panel.SuspendLayout();
            this.PageF_Footer_PageBar_Panel.SuspendLayout();
            this.PageF_Header_Panel.SuspendLayout();
            this.PageN_Panel.SuspendLayout();
            this.PageA_Panel.SuspendLayout();
            this.PageA_Content_Panel.SuspendLayout();
            this.PageA_Content4_Panel.SuspendLayout();
            this.PageA_Content2_Panel.SuspendLayout();
            this.PageA_Content1_Panel.SuspendLayout();
            this.PageC_Panel.SuspendLayout();
            this.PageC_Content_Panel.SuspendLayout();
            this.PageO_Panel.SuspendLayout();
            this.MainForm_ContextMenuStrip.SuspendLayout();
            this.Side_Menu_Panel.SuspendLayout();
            this.Side_Menu_DeleteButtonPanel.SuspendLayout();
            this.Side_Menu_RenameButtonPanel.SuspendLayout();
            this.PageF_ContentD2_Panel.SuspendLayout();
            this.PageF_ContentD_Panel.SuspendLayout();
            this.PageS_Panel.SuspendLayout();
            this.PageSS_Panel.SuspendLayout();
            this.PageND_Panel.SuspendLayout();
            this.PageOD_Panel.SuspendLayout();
            this.SuspendLayout();
            // 
            // Header_Panel
            // 
            resources.ApplyResources(this.Header_Panel, "Header_Panel");
            this.Header_Panel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(26)))), ((int)(((byte)(98)))), ((int)(((byte)(174)))));
            this.Header_Panel.Controls.Add(this.Header_TopBar_Panel);
            this.Header_Panel.Controls.Add(this.Header_TitleLabel);
            this.Header_Panel.Controls.Add(this.Header_SystemBar_Panel);
            this.Header_Panel.Controls.Add(this.button_Debug_ShowMessageBox1);
            this.Header_Panel.Controls.Add(this.button_Debug_ShowMessageBox2);
            this.Header_Panel.Name = "Header_Panel";
            this.Header_Panel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Header_Panel_MouseMove);
            this.Header_Panel.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.Header_Panel_MouseDoubleClick);
            this.Header_Panel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Header_Panel_MouseDown);
            this.Header_Panel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Header_Panel_MouseUp);
            // 
            // Header_TopBar_Panel
            // 
            resources.ApplyResources(this.Header_TopBar_Panel, "Header_TopBar_Panel");
            this.Header_TopBar_Panel.Controls.Add(this.Header_TopBar_SearchButtonPanel);
            this.Header_TopBar_Panel.Controls.Add(this.Header_TopBar_PageOButtonPanel);
            this.Header_TopBar_Panel.Controls.Add(this.Header_TopBar_PageCButtonPanel);
            this.Header_TopBar_Panel.Controls.Add(this.Header_TopBar_PageNButtonPanel);
            this.Header_TopBar_Panel.Controls.Add(this.Header_TopBar_PageAButtonPanel);
            this.Header_TopBar_Panel.Name = "Header_TopBar_Panel";
            // 
            // Header_TopBar_SearchButtonPanel
            // 
            this.Header_TopBar_SearchButtonPanel.BackgroundImage = global::FontManagerClient.Properties.Resources.TopBar_SearchButton;
            resources.ApplyResources(this.Header_TopBar_SearchButtonPanel, "Header_TopBar_SearchButtonPanel");
            this.Header_TopBar_SearchButtonPanel.Name = "Header_TopBar_SearchButtonPanel";
            this.MainForm_ToolTip.SetToolTip(this.Header_TopBar_SearchButtonPanel, resources.GetString("Header_TopBar_SearchButtonPanel.ToolTip"));
            this.Header_TopBar_SearchButtonPanel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Header_TopBar_SearchButtonPanel_MouseUp);
            // 
            // Header_TopBar_PageOButtonPanel
            // 
            this.Header_TopBar_PageOButtonPanel.BackgroundImage = global::FontManagerClient.Properties.Resources.TopBar_OrderListPage_0;
            resources.ApplyResources(this.Header_TopBar_PageOButtonPanel, "Header_TopBar_PageOButtonPanel");
            this.Header_TopBar_PageOButtonPanel.Name = "Header_TopBar_PageOButtonPanel";
            this.MainForm_ToolTip.SetToolTip(this.Header_TopBar_PageOButtonPanel, resources.GetString("Header_TopBar_PageOButtonPanel.ToolTip"));
            this.Header_TopBar_PageOButtonPanel.MouseLeave += new System.EventHandler(this.Header_TopBar_PageOButtonPanel_MouseLeave);
            this.Header_TopBar_PageOButtonPanel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Header_TopBar_PageOButtonPanel_MouseUp);
            this.Header_TopBar_PageOButtonPanel.MouseEnter += new System.EventHandler(this.Header_TopBar_PageOButtonPanel_MouseEnter);
            // 
            // Header_TopBar_PageCButtonPanel
            // 
            this.Header_TopBar_PageCButtonPanel.BackgroundImage = global::FontManagerClient.Properties.Resources.TopBar_ConfigPage_0;
            resources.ApplyResources(this.Header_TopBar_PageCButtonPanel, "Header_TopBar_PageCButtonPanel");
            this.Header_TopBar_PageCButtonPanel.Name = "Header_TopBar_PageCButtonPanel";
            this.MainForm_ToolTip.SetToolTip(this.Header_TopBar_PageCButtonPanel, resources.GetString("Header_TopBar_PageCButtonPanel.ToolTip"));
            this.Header_TopBar_PageCButtonPanel.MouseLeave += new System.EventHandler(this.Header_TopBar_PageCButtonPanel_MouseLeave);
            this.Header_TopBar_PageCButtonPanel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Header_TopBar_PageCButtonPanel_MouseUp);
            this.Header_TopBar_PageCButtonPanel.MouseEnter += new System.EventHandler(this.Header_TopBar_PageCButtonPanel_MouseEnter);
            // 
            // Header_TopBar_PageNButtonPanel
            // 
            this.Header_TopBar_PageNButtonPanel.BackgroundImage = global::FontManagerClient.Properties.Resources.TopBar_NewsListPage_0;
            resources.ApplyResources(this.Header_TopBar_PageNButtonPanel, "Header_TopBar_PageNButtonPanel");
            this.Header_TopBar_PageNButtonPanel.Controls.Add(this.Header_TopBar_PageNButtonPanel_UnreadPanel);
            this.Header_TopBar_PageNButtonPanel.Name = "Header_TopBar_PageNButtonPanel";
            this.MainForm_ToolTip.SetToolTip(this.Header_TopBar_PageNButtonPanel, resources.GetString("Header_TopBar_PageNButtonPanel.ToolTip"));
            this.Header_TopBar_PageNButtonPanel.MouseLeave += new System.EventHandler(this.Header_TopBar_PageNButtonPanel_MouseLeave);
            this.Header_TopBar_PageNButtonPanel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Header_TopBar_PageNButtonPanel_MouseUp);
            this.Header_TopBar_PageNButtonPanel.MouseEnter += new System.EventHandler(this.Header_TopBar_PageNButtonPanel_MouseEnter);
            // 
            // Header_TopBar_PageNButtonPanel_UnreadPanel
            // 
            this.Header_TopBar_PageNButtonPanel_UnreadPanel.BackColor = System.Drawing.Color.Transparent;
            this.Header_TopBar_PageNButtonPanel_UnreadPanel.BackgroundImage = global::FontManagerClient.Properties.Resources.TopBar_NewsListPage_Unread_0;
            resources.ApplyResources(this.Header_TopBar_PageNButtonPanel_UnreadPanel, "Header_TopBar_PageNButtonPanel_UnreadPanel");
            this.Header_TopBar_PageNButtonPanel_UnreadPanel.Name = "Header_TopBar_PageNButtonPanel_UnreadPanel";
            // 
            // Header_TopBar_PageAButtonPanel
            // 
            this.Header_TopBar_PageAButtonPanel.BackgroundImage = global::FontManagerClient.Properties.Resources.TopBar_AboutPage_0;
            resources.ApplyResources(this.Header_TopBar_PageAButtonPanel, "Header_TopBar_PageAButtonPanel");
            this.Header_TopBar_PageAButtonPanel.Name = "Header_TopBar_PageAButtonPanel";
            this.MainForm_ToolTip.SetToolTip(this.Header_TopBar_PageAButtonPanel, resources.GetString("Header_TopBar_PageAButtonPanel.ToolTip"));
            this.Header_TopBar_PageAButtonPanel.MouseLeave += new System.EventHandler(this.Header_TopBar_PageAButtonPanel_MouseLeave);
            this.Header_TopBar_PageAButtonPanel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Header_TopBar_PageAButtonPanel_MouseUp);
            this.Header_TopBar_PageAButtonPanel.MouseEnter += new System.EventHandler(this.Header_TopBar_PageAButtonPanel_MouseEnter);
            // 
            // Header_TitleLabel
            // 
            resources.ApplyResources(this.Header_TitleLabel, "Header_TitleLabel");
            this.Header_TitleLabel.ForeColor = System.Drawing.Color.White;
            this.Header_TitleLabel.Name = "Header_TitleLabel";
            this.Header_TitleLabel.UseCompatibleTextRendering = true;
            this.Header_TitleLabel.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.Header_TitleLabel_MouseDoubleClick);
            this.Header_TitleLabel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Header_TitleLabel_MouseUp);
            // 
            // Header_SystemBar_Panel
            // 
            resources.ApplyResources(this.Header_SystemBar_Panel, "Header_SystemBar_Panel");
            this.Header_SystemBar_Panel.Controls.Add(this.Header_SystemBar_CloseButtonPanel);
            this.Header_SystemBar_Panel.Controls.Add(this.Header_SystemBar_MinimizeButtonPanel);
            this.Header_SystemBar_Panel.Controls.Add(this.Header_SystemBar_MaximizeButtonPanel);
            this.Header_SystemBar_Panel.Name = "Header_SystemBar_Panel";
            // 
            // Header_SystemBar_CloseButtonPanel
            // 
            this.Header_SystemBar_CloseButtonPanel.BackColor = System.Drawing.Color.White;
            this.Header_SystemBar_CloseButtonPanel.BackgroundImage = global::FontManagerClient.Properties.Resources.SystemBar_Close;
            resources.ApplyResources(this.Header_SystemBar_CloseButtonPanel, "Header_SystemBar_CloseButtonPanel");
            this.Header_SystemBar_CloseButtonPanel.Name = "Header_SystemBar_CloseButtonPanel";
            this.MainForm_ToolTip.SetToolTip(this.Header_SystemBar_CloseButtonPanel, resources.GetString("Header_SystemBar_CloseButtonPanel.ToolTip"));
            this.Header_SystemBar_CloseButtonPanel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Header_SystemBar_CloseButtonPanel_MouseUp);
            // 
            // Header_SystemBar_MinimizeButtonPanel
            // 
            this.Header_SystemBar_MinimizeButtonPanel.BackColor = System.Drawing.Color.White;
            this.Header_SystemBar_MinimizeButtonPanel.BackgroundImage = global::FontManagerClient.Properties.Resources.SystemBar_Min;
            resources.ApplyResources(this.Header_SystemBar_MinimizeButtonPanel, "Header_SystemBar_MinimizeButtonPanel");
            this.Header_SystemBar_MinimizeButtonPanel.Name = "Header_SystemBar_MinimizeButtonPanel";
            this.MainForm_ToolTip.SetToolTip(this.Header_SystemBar_MinimizeButtonPanel, resources.GetString("Header_SystemBar_MinimizeButtonPanel.ToolTip"));
            this.Header_SystemBar_MinimizeButtonPanel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Header_SystemBar_MinimizeButtonPanel_MouseUp);
            // 
            // Header_SystemBar_MaximizeButtonPanel
            // 
            this.Header_SystemBar_MaximizeButtonPanel.BackColor = System.Drawing.Color.White;
            this.Header_SystemBar_MaximizeButtonPanel.BackgroundImage = global::FontManagerClient.Properties.Resources.SystemBar_Max;
            resources.ApplyResources(this.Header_SystemBar_MaximizeButtonPanel, "Header_SystemBar_MaximizeButtonPanel");
            this.Header_SystemBar_MaximizeButtonPanel.Name = "Header_SystemBar_MaximizeButtonPanel";
            this.MainForm_ToolTip.SetToolTip(this.Header_SystemBar_MaximizeButtonPanel, resources.GetString("Header_SystemBar_MaximizeButtonPanel.ToolTip"));
            this.Header_SystemBar_MaximizeButtonPanel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Header_SystemBar_MaximizeButtonPanel_MouseUp);
            // 
            // button_Debug_ShowMessageBox1
            // 
            resources.ApplyResources(this.button_Debug_ShowMessageBox1, "button_Debug_ShowMessageBox1");
            this.button_Debug_ShowMessageBox1.Name = "button_Debug_ShowMessageBox1";
            this.button_Debug_ShowMessageBox1.UseVisualStyleBackColor = true;
            this.button_Debug_ShowMessageBox1.Click += new System.EventHandler(this.button_Show_MessageBox1_Click);
            // 
            // button_Debug_ShowMessageBox2
            // 
            resources.ApplyResources(this.button_Debug_ShowMessageBox2, "button_Debug_ShowMessageBox2");
            this.button_Debug_ShowMessageBox2.Name = "button_Debug_ShowMessageBox2";
            this.button_Debug_ShowMessageBox2.UseVisualStyleBackColor = true;
            this.button_Debug_ShowMessageBox2.Click += new System.EventHandler(this.button_Show_MessageBox2_Click);
            // 
            // MsgBox_MemberPw_ValueTextBox
            // 
            resources.ApplyResources(this.MsgBox_MemberPw_ValueTextBox, "MsgBox_MemberPw_ValueTextBox");
            this.MsgBox_MemberPw_ValueTextBox.Name = "MsgBox_MemberPw_ValueTextBox";
            // 
            // MainForm_MessageBoxListenerTimer
            // 
            this.MainForm_MessageBoxListenerTimer.Tick += new System.EventHandler(this.MainForm_MsgBoxTimer_Tick);
            // 
            // MsgBox_OkButton
            // 
            resources.ApplyResources(this.MsgBox_OkButton, "MsgBox_OkButton");
            this.MsgBox_OkButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.MsgBox_OkButton.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            this.MsgBox_OkButton.Name = "MsgBox_OkButton";
            this.MsgBox_OkButton.UseCompatibleTextRendering = true;
            this.MsgBox_OkButton.UseVisualStyleBackColor = true;
            this.MsgBox_OkButton.Click += new System.EventHandler(this.MsgBox_OkButton_Click);
            // 
            // MsgBox_CancelButton
            // 
            resources.ApplyResources(this.MsgBox_CancelButton, "MsgBox_CancelButton");
            this.MsgBox_CancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.MsgBox_CancelButton.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            this.MsgBox_CancelButton.Name = "MsgBox_CancelButton";
            this.MsgBox_CancelButton.UseCompatibleTextRendering = true;
            this.MsgBox_CancelButton.UseVisualStyleBackColor = true;
            this.MsgBox_CancelButton.Click += new System.EventHandler(this.MsgBox_CancelButton_Click);
            // 
            // MsgBox_MsgTitleLabel
            // 
            resources.ApplyResources(this.MsgBox_MsgTitleLabel, "MsgBox_MsgTitleLabel");
            this.MsgBox_MsgTitleLabel.Name = "MsgBox_MsgTitleLabel";
            // 
            // MsgBox_MaskPanel
            // 
            this.MsgBox_MaskPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.MsgBox_MaskPanel.Controls.Add(this.MsgBox_Panel);
            resources.ApplyResources(this.MsgBox_MaskPanel, "MsgBox_MaskPanel");
            this.MsgBox_MaskPanel.Name = "MsgBox_MaskPanel";
            // 
            // MsgBox_Panel
            // 
            resources.ApplyResources(this.MsgBox_Panel, "MsgBox_Panel");
            this.MsgBox_Panel.BackColor = System.Drawing.Color.White;
            this.MsgBox_Panel.Controls.Add(this.MsgBox_MsgContent_Panel);
            this.MsgBox_Panel.Controls.Add(this.MsgBox_OkButton);
            this.MsgBox_Panel.Controls.Add(this.MsgBox_CancelButton);
            this.MsgBox_Panel.Controls.Add(this.MsgBox_UseSystemProxyCheckBox);
            this.MsgBox_Panel.Controls.Add(this.MsgBox_ForgetPwLinkLabel);
            this.MsgBox_Panel.Controls.Add(this.MsgBox_MsgIconPanel);
            this.MsgBox_Panel.Controls.Add(this.MsgBox_MemberPw_NameLabel);
            this.MsgBox_Panel.Controls.Add(this.MsgBox_MemberEm_NameLabel);
            this.MsgBox_Panel.Controls.Add(this.MsgBox_CloseButton);
            this.MsgBox_Panel.Controls.Add(this.MsgBox_MemberEm_ValueTextBox);
            this.MsgBox_Panel.Controls.Add(this.MsgBox_MemberPw_ValueTextBox);
            this.MsgBox_Panel.Controls.Add(this.MsgBox_MsgTitleLabel);
            this.MsgBox_Panel.Name = "MsgBox_Panel";
            // 
            // MsgBox_MsgContent_Panel
            // 
            resources.ApplyResources(this.MsgBox_MsgContent_Panel, "MsgBox_MsgContent_Panel");
            this.MsgBox_MsgContent_Panel.Controls.Add(this.MsgBox_MsgContent_ContentLinkLabel);
            this.MsgBox_MsgContent_Panel.Name = "MsgBox_MsgContent_Panel";
            // 
            // MsgBox_MsgContent_ContentLinkLabel
            // 
            this.MsgBox_MsgContent_ContentLinkLabel.ActiveLinkColor = System.Drawing.Color.DimGray;
            resources.ApplyResources(this.MsgBox_MsgContent_ContentLinkLabel, "MsgBox_MsgContent_ContentLinkLabel");
            this.MsgBox_MsgContent_ContentLinkLabel.ForeColor = System.Drawing.Color.Black;
            this.MsgBox_MsgContent_ContentLinkLabel.LinkColor = System.Drawing.Color.DimGray;
            this.MsgBox_MsgContent_ContentLinkLabel.Name = "MsgBox_MsgContent_ContentLinkLabel";
            this.MsgBox_MsgContent_ContentLinkLabel.TabStop = true;
            this.MsgBox_MsgContent_ContentLinkLabel.UseCompatibleTextRendering = true;
            this.MsgBox_MsgContent_ContentLinkLabel.VisitedLinkColor = System.Drawing.Color.DimGray;
            // 
            // MsgBox_UseSystemProxyCheckBox
            // 
            resources.ApplyResources(this.MsgBox_UseSystemProxyCheckBox, "MsgBox_UseSystemProxyCheckBox");
            this.MsgBox_UseSystemProxyCheckBox.Name = "MsgBox_UseSystemProxyCheckBox";
            this.MsgBox_UseSystemProxyCheckBox.UseVisualStyleBackColor = true;
            this.MsgBox_UseSystemProxyCheckBox.CheckedChanged += new System.EventHandler(this.MsgBox_UseSystemProxyCheckBox_CheckedChanged);
            // 
            // MsgBox_ForgetPwLinkLabel
            // 
            resources.ApplyResources(this.MsgBox_ForgetPwLinkLabel, "MsgBox_ForgetPwLinkLabel");
            this.MsgBox_ForgetPwLinkLabel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.MsgBox_ForgetPwLinkLabel.Name = "MsgBox_ForgetPwLinkLabel";
            this.MsgBox_ForgetPwLinkLabel.Click += new System.EventHandler(this.MsgBox_ForgetPwLinkLabel_Click);
            // 
            // MsgBox_MsgIconPanel
            // 
            this.MsgBox_MsgIconPanel.BackgroundImage = global::FontManagerClient.Properties.Resources.MsgBox_Warning;
            resources.ApplyResources(this.MsgBox_MsgIconPanel, "MsgBox_MsgIconPanel");
            this.MsgBox_MsgIconPanel.Name = "MsgBox_MsgIconPanel";
            // 
            // MsgBox_MemberPw_NameLabel
            // 
            resources.ApplyResources(this.MsgBox_MemberPw_NameLabel, "MsgBox_MemberPw_NameLabel");
            this.MsgBox_MemberPw_NameLabel.Name = "MsgBox_MemberPw_NameLabel";
            // 
            // MsgBox_MemberEm_NameLabel
            // 
            resources.ApplyResources(this.MsgBox_MemberEm_NameLabel, "MsgBox_MemberEm_NameLabel");
            this.MsgBox_MemberEm_NameLabel.Name = "MsgBox_MemberEm_NameLabel";
            // 
            // MsgBox_CloseButton
            // 
            resources.ApplyResources(this.MsgBox_CloseButton, "MsgBox_CloseButton");
            this.MsgBox_CloseButton.BackgroundImage = global::FontManagerClient.Properties.Resources.MsgBox_Close_0;
            this.MsgBox_CloseButton.Name = "MsgBox_CloseButton";
            this.MsgBox_CloseButton.MouseLeave += new System.EventHandler(this.MsgBox_CloseButton_MouseLeave);
            this.MsgBox_CloseButton.MouseUp += new System.Windows.Forms.MouseEventHandler(this.MsgBox_CloseButton_MouseUp);
            this.MsgBox_CloseButton.MouseEnter += new System.EventHandler(this.MsgBox_CloseButton_MouseEnter);
            // 
            // MsgBox_MemberEm_ValueTextBox
            // 
            resources.ApplyResources(this.MsgBox_MemberEm_ValueTextBox, "MsgBox_MemberEm_ValueTextBox");
            this.MsgBox_MemberEm_ValueTextBox.Name = "MsgBox_MemberEm_ValueTextBox";
            // 
            // Frame_BorderWa1Panel
            // 
            this.Frame_BorderWa1Panel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(26)))), ((int)(((byte)(98)))), ((int)(((byte)(174)))));
            this.Frame_BorderWa1Panel.Cursor = System.Windows.Forms.Cursors.SizeWE;
            resources.ApplyResources(this.Frame_BorderWa1Panel, "Frame_BorderWa1Panel");
            this.Frame_BorderWa1Panel.Name = "Frame_BorderWa1Panel";
            this.Frame_BorderWa1Panel.Paint += new System.Windows.Forms.PaintEventHandler(this.Frame_BorderWa1_Panel_Paint);
            this.Frame_BorderWa1Panel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Frame_BorderWa1_Panel_MouseMove);
            this.Frame_BorderWa1Panel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Frame_BorderWa1_Panel_MouseDown);
            this.Frame_BorderWa1Panel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Frame_BorderWa1_Panel_MouseUp);
            // 
            // Frame_BorderEa1Panel
            // 
            resources.ApplyResources(this.Frame_BorderEa1Panel, "Frame_BorderEa1Panel");
            this.Frame_BorderEa1Panel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(26)))), ((int)(((byte)(98)))), ((int)(((byte)(174)))));
            this.Frame_BorderEa1Panel.Cursor = System.Windows.Forms.Cursors.SizeWE;
            this.Frame_BorderEa1Panel.Name = "Frame_BorderEa1Panel";
            this.Frame_BorderEa1Panel.Paint += new System.Windows.Forms.PaintEventHandler(this.Frame_BorderEa1_Panel_Paint);
            this.Frame_BorderEa1Panel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Frame_BorderEa1_Panel_MouseMove);
            this.Frame_BorderEa1Panel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Frame_BorderEa1_Panel_MouseDown);
            this.Frame_BorderEa1Panel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Frame_BorderEa1_Panel_MouseUp);
            // 
            // Frame_CornorNWPanel
            // 
            this.Frame_CornorNWPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(26)))), ((int)(((byte)(98)))), ((int)(((byte)(174)))));
            this.Frame_CornorNWPanel.Cursor = System.Windows.Forms.Cursors.SizeNWSE;
            resources.ApplyResources(this.Frame_CornorNWPanel, "Frame_CornorNWPanel");
            this.Frame_CornorNWPanel.Name = "Frame_CornorNWPanel";
            this.Frame_CornorNWPanel.Paint += new System.Windows.Forms.PaintEventHandler(this.Frame_CornorNW_Panel_Paint);
            this.Frame_CornorNWPanel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Frame_CornorNW_Panel_MouseMove);
            this.Frame_CornorNWPanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Frame_CornorNW_Panel_MouseDown);
            this.Frame_CornorNWPanel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Frame_CornorNW_Panel_MouseUp);
            // 
            // Frame_CornorNEPanel
            // 
            resources.ApplyResources(this.Frame_CornorNEPanel, "Frame_CornorNEPanel");
            this.Frame_CornorNEPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(26)))), ((int)(((byte)(98)))), ((int)(((byte)(174)))));
            this.Frame_CornorNEPanel.Cursor = System.Windows.Forms.Cursors.SizeNESW;
            this.Frame_CornorNEPanel.Name = "Frame_CornorNEPanel";
            this.Frame_CornorNEPanel.Paint += new System.Windows.Forms.PaintEventHandler(this.Frame_CornorNE_Panel_Paint);
            this.Frame_CornorNEPanel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Frame_CornorNE_Panel_MouseMove);
            this.Frame_CornorNEPanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Frame_CornorNE_Panel_MouseDown);
            this.Frame_CornorNEPanel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Frame_CornorNE_Panel_MouseUp);
            // 
            // Frame_BorderNaPanel
            // 
            resources.ApplyResources(this.Frame_BorderNaPanel, "Frame_BorderNaPanel");
            this.Frame_BorderNaPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(26)))), ((int)(((byte)(98)))), ((int)(((byte)(174)))));
            this.Frame_BorderNaPanel.Cursor = System.Windows.Forms.Cursors.SizeNS;
            this.Frame_BorderNaPanel.Name = "Frame_BorderNaPanel";
            this.Frame_BorderNaPanel.Paint += new System.Windows.Forms.PaintEventHandler(this.Frame_BorderNa_Panel_Paint);
            this.Frame_BorderNaPanel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Frame_BorderNa_Panel_MouseMove);
            this.Frame_BorderNaPanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Frame_BorderNa_Panel_MouseDown);
            this.Frame_BorderNaPanel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Frame_BorderNa_Panel_MouseUp);
            // 
            // Frame_CornorSWPanel
            // 
            resources.ApplyResources(this.Frame_CornorSWPanel, "Frame_CornorSWPanel");
            this.Frame_CornorSWPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(246)))), ((int)(((byte)(246)))), ((int)(((byte)(246)))));
            this.Frame_CornorSWPanel.Cursor = System.Windows.Forms.Cursors.SizeNESW;
            this.Frame_CornorSWPanel.Name = "Frame_CornorSWPanel";
            this.Frame_CornorSWPanel.Paint += new System.Windows.Forms.PaintEventHandler(this.Frame_CornorSW_Panel_Paint);
            this.Frame_CornorSWPanel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Frame_CornorSW_Panel_MouseMove);
            this.Frame_CornorSWPanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Frame_CornorSW_Panel_MouseDown);
            this.Frame_CornorSWPanel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Frame_CornorSW_Panel_MouseUp);
            // 
            // Frame_BorderSaPanel
            // 
            resources.ApplyResources(this.Frame_BorderSaPanel, "Frame_BorderSaPanel");
            this.Frame_BorderSaPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(246)))), ((int)(((byte)(246)))), ((int)(((byte)(246)))));
            this.Frame_BorderSaPanel.Cursor = System.Windows.Forms.Cursors.SizeNS;
            this.Frame_BorderSaPanel.Name = "Frame_BorderSaPanel";
            this.Frame_BorderSaPanel.Paint += new System.Windows.Forms.PaintEventHandler(this.Frame_BorderSa_Panel_Paint);
            this.Frame_BorderSaPanel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Frame_BorderSa_Panel_MouseMove);
            this.Frame_BorderSaPanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Frame_BorderSa_Panel_MouseDown);
            this.Frame_BorderSaPanel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Frame_BorderSa_Panel_MouseUp);
            // 
            // Frame_CornorSEPanel
            // 
            resources.ApplyResources(this.Frame_CornorSEPanel, "Frame_CornorSEPanel");
            this.Frame_CornorSEPanel.Cursor = System.Windows.Forms.Cursors.SizeNWSE;
            this.Frame_CornorSEPanel.Name = "Frame_CornorSEPanel";
            this.Frame_CornorSEPanel.Paint += new System.Windows.Forms.PaintEventHandler(this.Frame_CornorSE_Panel_Paint);
            this.Frame_CornorSEPanel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Frame_CornorSE_Panel_MouseMove);
            this.Frame_CornorSEPanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Frame_CornorSE_Panel_MouseDown);
            this.Frame_CornorSEPanel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Frame_CornorSE_Panel_MouseUp);
            // 
            // Frame_BorderWa2Panel
            // 
            resources.ApplyResources(this.Frame_BorderWa2Panel, "Frame_BorderWa2Panel");
            this.Frame_BorderWa2Panel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(246)))), ((int)(((byte)(246)))), ((int)(((byte)(246)))));
            this.Frame_BorderWa2Panel.Cursor = System.Windows.Forms.Cursors.SizeWE;
            this.Frame_BorderWa2Panel.Name = "Frame_BorderWa2Panel";
            this.Frame_BorderWa2Panel.Paint += new System.Windows.Forms.PaintEventHandler(this.Frame_BorderWa2_Panel_Paint);
            this.Frame_BorderWa2Panel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Frame_BorderWa2_Panel_MouseMove);
            this.Frame_BorderWa2Panel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Frame_BorderWa2_Panel_MouseDown);
            this.Frame_BorderWa2Panel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Frame_BorderWa2_Panel_MouseUp);
            // 
            // Side_Panel
            // 
            resources.ApplyResources(this.Side_Panel, "Side_Panel");
            this.Side_Panel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(246)))), ((int)(((byte)(246)))), ((int)(((byte)(246)))));
            this.Side_Panel.Controls.Add(this.Side_Content2_Panel);
            this.Side_Panel.Controls.Add(this.Side_Content1_Panel);
            this.Side_Panel.Name = "Side_Panel";
            // 
            // Side_Content2_Panel
            // 
            resources.ApplyResources(this.Side_Content2_Panel, "Side_Content2_Panel");
            this.Side_Content2_Panel.Name = "Side_Content2_Panel";
            // 
            // Side_Content1_Panel
            // 
            resources.ApplyResources(this.Side_Content1_Panel, "Side_Content1_Panel");
            this.Side_Content1_Panel.Name = "Side_Content1_Panel";
            // 
            // Frame_SplitterPanel
            // 
            resources.ApplyResources(this.Frame_SplitterPanel, "Frame_SplitterPanel");
            this.Frame_SplitterPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(246)))), ((int)(((byte)(246)))), ((int)(((byte)(246)))));
            this.Frame_SplitterPanel.Cursor = System.Windows.Forms.Cursors.SizeWE;
            this.Frame_SplitterPanel.Name = "Frame_SplitterPanel";
            this.Frame_SplitterPanel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Frame_Splitter_Panel_MouseMove);
            this.Frame_SplitterPanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Frame_Splitter_Panel_MouseDown);
            this.Frame_SplitterPanel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Frame_Splitter_Panel_MouseUp);
            // 
            // Frame_BorderEa2Panel
            // 
            resources.ApplyResources(this.Frame_BorderEa2Panel, "Frame_BorderEa2Panel");
            this.Frame_BorderEa2Panel.Cursor = System.Windows.Forms.Cursors.SizeWE;
            this.Frame_BorderEa2Panel.Name = "Frame_BorderEa2Panel";
            this.Frame_BorderEa2Panel.Paint += new System.Windows.Forms.PaintEventHandler(this.Frame_BorderEa2_Panel_Paint);
            this.Frame_BorderEa2Panel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Frame_BorderEa2_Panel_MouseMove);
            this.Frame_BorderEa2Panel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Frame_BorderEa2_Panel_MouseDown);
            this.Frame_BorderEa2Panel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Frame_BorderEa2_Panel_MouseUp);
            // 
            // PageF_Panel
            // 
            this.PageF_Panel.Controls.Add(this.PageF_Content_Panel);
            this.PageF_Panel.Controls.Add(this.PageF_Footer_Panel);
            this.PageF_Panel.Controls.Add(this.PageF_Header_Panel);
            resources.ApplyResources(this.PageF_Panel, "PageF_Panel");
            this.PageF_Panel.Name = "PageF_Panel";
            // 
            // PageF_Content_Panel
            // 
            resources.ApplyResources(this.PageF_Content_Panel, "PageF_Content_Panel");
            this.PageF_Content_Panel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.PageF_Content_Panel.Name = "PageF_Content_Panel";
            // 
            // PageF_Footer_Panel
            // 
            resources.ApplyResources(this.PageF_Footer_Panel, "PageF_Footer_Panel");
            this.PageF_Footer_Panel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(246)))), ((int)(((byte)(246)))), ((int)(((byte)(246)))));
            this.PageF_Footer_Panel.Controls.Add(this.PageF_Footer_LeaveGroupButton);
            this.PageF_Footer_Panel.Controls.Add(this.PageF_Footer_JoinGroupButton);
            this.PageF_Footer_Panel.Controls.Add(this.PageF_Footer_PageBar_Panel);
            this.PageF_Footer_Panel.Controls.Add(this.PageF_Footer_ApplyButton);
            this.PageF_Footer_Panel.Controls.Add(this.PageF_Footer_LoadAllButton);
            this.PageF_Footer_Panel.Controls.Add(this.PageF_Footer_UnloadAllButton);
            this.PageF_Footer_Panel.Controls.Add(this.PageF_Footer_DisplayRangeLabel);
            this.PageF_Footer_Panel.Name = "PageF_Footer_Panel";
            // 
            // PageF_Footer_LeaveGroupButton
            // 
            resources.ApplyResources(this.PageF_Footer_LeaveGroupButton, "PageF_Footer_LeaveGroupButton");
            this.PageF_Footer_LeaveGroupButton.Name = "PageF_Footer_LeaveGroupButton";
            this.PageF_Footer_LeaveGroupButton.UseCompatibleTextRendering = true;
            this.PageF_Footer_LeaveGroupButton.UseVisualStyleBackColor = true;
            this.PageF_Footer_LeaveGroupButton.Click += new System.EventHandler(this.EV_PageF_Footer_LeaveGroupButton_Click);
            // 
            // PageF_Footer_JoinGroupButton
            // 
            resources.ApplyResources(this.PageF_Footer_JoinGroupButton, "PageF_Footer_JoinGroupButton");
            this.PageF_Footer_JoinGroupButton.Name = "PageF_Footer_JoinGroupButton";
            this.PageF_Footer_JoinGroupButton.UseCompatibleTextRendering = true;
            this.PageF_Footer_JoinGroupButton.UseVisualStyleBackColor = true;
            this.PageF_Footer_JoinGroupButton.Click += new System.EventHandler(this.EV_PageF_Footer_JoinGroupButton_Click);
            // 
            // PageF_Footer_PageBar_Panel
            // 
            resources.ApplyResources(this.PageF_Footer_PageBar_Panel, "PageF_Footer_PageBar_Panel");
            this.PageF_Footer_PageBar_Panel.Controls.Add(this.PageF_Footer_PageBar_Content);
            this.PageF_Footer_PageBar_Panel.Controls.Add(this.PageF_Footer_PageBar_LastPageButtonLabel);
            this.PageF_Footer_PageBar_Panel.Controls.Add(this.PageF_Footer_PageBar_NextPageButtonLabel);
            this.PageF_Footer_PageBar_Panel.Name = "PageF_Footer_PageBar_Panel";
            // 
            // PageF_Footer_PageBar_Content
            // 
            this.PageF_Footer_PageBar_Content.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.PageF_Footer_PageBar_Content, "PageF_Footer_PageBar_Content");
            this.PageF_Footer_PageBar_Content.Name = "PageF_Footer_PageBar_Content";
            // 
            // PageF_Footer_PageBar_LastPageButtonLabel
            // 
            resources.ApplyResources(this.PageF_Footer_PageBar_LastPageButtonLabel, "PageF_Footer_PageBar_LastPageButtonLabel");
            this.PageF_Footer_PageBar_LastPageButtonLabel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.PageF_Footer_PageBar_LastPageButtonLabel.Name = "PageF_Footer_PageBar_LastPageButtonLabel";
            this.PageF_Footer_PageBar_LastPageButtonLabel.UseCompatibleTextRendering = true;
            this.PageF_Footer_PageBar_LastPageButtonLabel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.EV_PageF_Footer_PageBar_LastPageButtonLabel_MouseUp);
            // 
            // PageF_Footer_PageBar_NextPageButtonLabel
            // 
            resources.ApplyResources(this.PageF_Footer_PageBar_NextPageButtonLabel, "PageF_Footer_PageBar_NextPageButtonLabel");
            this.PageF_Footer_PageBar_NextPageButtonLabel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.PageF_Footer_PageBar_NextPageButtonLabel.Name = "PageF_Footer_PageBar_NextPageButtonLabel";
            this.PageF_Footer_PageBar_NextPageButtonLabel.UseCompatibleTextRendering = true;
            this.PageF_Footer_PageBar_NextPageButtonLabel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.EV_PageF_Footer_PageBar_NextPageButtonLabel_MouseUp);
            // 
            // PageF_Footer_ApplyButton
            // 
            resources.ApplyResources(this.PageF_Footer_ApplyButton, "PageF_Footer_ApplyButton");
            this.PageF_Footer_ApplyButton.Name = "PageF_Footer_ApplyButton";
            this.PageF_Footer_ApplyButton.UseCompatibleTextRendering = true;
            this.PageF_Footer_ApplyButton.UseVisualStyleBackColor = true;
            this.PageF_Footer_ApplyButton.Click += new System.EventHandler(this.EV_PageF_Footer_ApplyButton_Click);
            // 
            // PageF_Footer_LoadAllButton
            // 
            resources.ApplyResources(this.PageF_Footer_LoadAllButton, "PageF_Footer_LoadAllButton");
            this.PageF_Footer_LoadAllButton.Name = "PageF_Footer_LoadAllButton";
            this.PageF_Footer_LoadAllButton.UseCompatibleTextRendering = true;
            this.PageF_Footer_LoadAllButton.UseVisualStyleBackColor = true;
            this.PageF_Footer_LoadAllButton.Click += new System.EventHandler(this.EV_PageF_Footer_LoadAllButton_Click);
            // 
            // PageF_Footer_UnloadAllButton
            // 
            resources.ApplyResources(this.PageF_Footer_UnloadAllButton, "PageF_Footer_UnloadAllButton");
            this.PageF_Footer_UnloadAllButton.Name = "PageF_Footer_UnloadAllButton";
            this.PageF_Footer_UnloadAllButton.UseCompatibleTextRendering = true;
            this.PageF_Footer_UnloadAllButton.UseVisualStyleBackColor = true;
            this.PageF_Footer_UnloadAllButton.Click += new System.EventHandler(this.EV_PageF_Footer_UnloadAllButton_Click);
            // 
            // PageF_Footer_DisplayRangeLabel
            // 
            resources.ApplyResources(this.PageF_Footer_DisplayRangeLabel, "PageF_Footer_DisplayRangeLabel");
            this.PageF_Footer_DisplayRangeLabel.Name = "PageF_Footer_DisplayRangeLabel";
            this.PageF_Footer_DisplayRangeLabel.UseCompatibleTextRendering = true;
            // 
            // PageF_Header_Panel
            // 
            resources.ApplyResources(this.PageF_Header_Panel, "PageF_Header_Panel");
            this.PageF_Header_Panel.Controls.Add(this.PageF_Header_ProgressLabel);
            this.PageF_Header_Panel.Controls.Add(this.PageF_Header_RefreshButtonPanel);
            this.PageF_Header_Panel.Controls.Add(this.PageF_Header_PathLabel);
            this.PageF_Header_Panel.Name = "PageF_Header_Panel";
            // 
            // PageF_Header_ProgressLabel
            // 
            resources.ApplyResources(this.PageF_Header_ProgressLabel, "PageF_Header_ProgressLabel");
            this.PageF_Header_ProgressLabel.Name = "PageF_Header_ProgressLabel";
            this.PageF_Header_ProgressLabel.UseCompatibleTextRendering = true;
            // 
            // PageF_Header_RefreshButtonPanel
            // 
            this.PageF_Header_RefreshButtonPanel.BackgroundImage = global::FontManagerClient.Properties.Resources.FontListRefresh_0;
            resources.ApplyResources(this.PageF_Header_RefreshButtonPanel, "PageF_Header_RefreshButtonPanel");
            this.PageF_Header_RefreshButtonPanel.Name = "PageF_Header_RefreshButtonPanel";
            this.MainForm_ToolTip.SetToolTip(this.PageF_Header_RefreshButtonPanel, resources.GetString("PageF_Header_RefreshButtonPanel.ToolTip"));
            this.PageF_Header_RefreshButtonPanel.MouseLeave += new System.EventHandler(this.EV_PageF_Header_RefreshButtonPanel_MouseLeave);
            this.PageF_Header_RefreshButtonPanel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.EV_PageF_Header_RefreshButtonPanel_MouseUp);
            this.PageF_Header_RefreshButtonPanel.MouseEnter += new System.EventHandler(this.EV_PageF_Header_RefreshButtonPanel_MouseEnter);
            // 
            // PageF_Header_PathLabel
            // 
            resources.ApplyResources(this.PageF_Header_PathLabel, "PageF_Header_PathLabel");
            this.PageF_Header_PathLabel.Name = "PageF_Header_PathLabel";
            this.PageF_Header_PathLabel.UseCompatibleTextRendering = true;
            // 
            // PageC_Content_SelfTest_ValueButton
            // 
            this.PageC_Content_SelfTest_ValueButton.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.PageC_Content_SelfTest_ValueButton, "PageC_Content_SelfTest_ValueButton");
            this.PageC_Content_SelfTest_ValueButton.ForeColor = System.Drawing.Color.Black;
            this.PageC_Content_SelfTest_ValueButton.Name = "PageC_Content_SelfTest_ValueButton";
            this.PageC_Content_SelfTest_ValueButton.UseVisualStyleBackColor = false;
            this.PageC_Content_SelfTest_ValueButton.Click += new System.EventHandler(this.EV_PageC_Content_SelfTest_ValueButton_Click);
            // 
            // PageN_Panel
            // 
            this.PageN_Panel.Controls.Add(this.PageN_Content_Panel);
            this.PageN_Panel.Controls.Add(this.PageN_TitleLabel);
            resources.ApplyResources(this.PageN_Panel, "PageN_Panel");
            this.PageN_Panel.Name = "PageN_Panel";
            // 
            // PageN_Content_Panel
            // 
            resources.ApplyResources(this.PageN_Content_Panel, "PageN_Content_Panel");
            this.PageN_Content_Panel.Name = "PageN_Content_Panel";
            // 
            // PageN_TitleLabel
            // 
            resources.ApplyResources(this.PageN_TitleLabel, "PageN_TitleLabel");
            this.PageN_TitleLabel.Name = "PageN_TitleLabel";
            this.PageN_TitleLabel.UseCompatibleTextRendering = true;
            // 
            // PageA_Panel
            // 
            resources.ApplyResources(this.PageA_Panel, "PageA_Panel");
            this.PageA_Panel.Controls.Add(this.PageA_Content_Panel);
            this.PageA_Panel.Controls.Add(this.PageA_TitleLabel);
            this.PageA_Panel.Name = "PageA_Panel";
            // 
            // PageA_Content_Panel
            // 
            resources.ApplyResources(this.PageA_Content_Panel, "PageA_Content_Panel");
            this.PageA_Content_Panel.Controls.Add(this.PageA_Content3_Panel);
            this.PageA_Content_Panel.Controls.Add(this.PageA_Content4_Panel);
            this.PageA_Content_Panel.Controls.Add(this.PageA_Content2_Panel);
            this.PageA_Content_Panel.Controls.Add(this.PageA_Content1_Panel);
            this.PageA_Content_Panel.Name = "PageA_Content_Panel";
            // 
            // PageA_Content3_Panel
            // 
            resources.ApplyResources(this.PageA_Content3_Panel, "PageA_Content3_Panel");
            this.PageA_Content3_Panel.Name = "PageA_Content3_Panel";
            // 
            // PageA_Content4_Panel
            // 
            resources.ApplyResources(this.PageA_Content4_Panel, "PageA_Content4_Panel");
            this.PageA_Content4_Panel.Controls.Add(this.PageA_Content4_CopyRight_NameLabel);
            this.PageA_Content4_Panel.Controls.Add(this.PageA_Content4_CopyRight_ValueLabel);
            this.PageA_Content4_Panel.Name = "PageA_Content4_Panel";
            // 
            // PageA_Content4_CopyRight_NameLabel
            // 
            resources.ApplyResources(this.PageA_Content4_CopyRight_NameLabel, "PageA_Content4_CopyRight_NameLabel");
            this.PageA_Content4_CopyRight_NameLabel.Name = "PageA_Content4_CopyRight_NameLabel";
            this.PageA_Content4_CopyRight_NameLabel.UseCompatibleTextRendering = true;
            // 
            // PageA_Content4_CopyRight_ValueLabel
            // 
            resources.ApplyResources(this.PageA_Content4_CopyRight_ValueLabel, "PageA_Content4_CopyRight_ValueLabel");
            this.PageA_Content4_CopyRight_ValueLabel.Name = "PageA_Content4_CopyRight_ValueLabel";
            this.PageA_Content4_CopyRight_ValueLabel.UseCompatibleTextRendering = true;
            // 
            // PageA_Content2_Panel
            // 
            resources.ApplyResources(this.PageA_Content2_Panel, "PageA_Content2_Panel");
            this.PageA_Content2_Panel.Controls.Add(this.PageA_Content2_MemberEm_ValueLabel);
            this.PageA_Content2_Panel.Controls.Add(this.PageA_Content2_AppVer_NoteLabel);
            this.PageA_Content2_Panel.Controls.Add(this.PageA_Content2_MemberEm_NameLabel);
            this.PageA_Content2_Panel.Controls.Add(this.PageA_Content2_AppVer_NameLabel);
            this.PageA_Content2_Panel.Controls.Add(this.PageA_Content2_AppVer_ValueLabel);
            this.PageA_Content2_Panel.Controls.Add(this.PageA_Content2_CheckUpdateButton);
            this.PageA_Content2_Panel.Name = "PageA_Content2_Panel";
            // 
            // PageA_Content2_MemberEm_ValueLabel
            // 
            resources.ApplyResources(this.PageA_Content2_MemberEm_ValueLabel, "PageA_Content2_MemberEm_ValueLabel");
            this.PageA_Content2_MemberEm_ValueLabel.Name = "PageA_Content2_MemberEm_ValueLabel";
            this.PageA_Content2_MemberEm_ValueLabel.UseCompatibleTextRendering = true;
            // 
            // PageA_Content2_AppVer_NoteLabel
            // 
            resources.ApplyResources(this.PageA_Content2_AppVer_NoteLabel, "PageA_Content2_AppVer_NoteLabel");
            this.PageA_Content2_AppVer_NoteLabel.Name = "PageA_Content2_AppVer_NoteLabel";
            this.PageA_Content2_AppVer_NoteLabel.UseCompatibleTextRendering = true;
            // 
            // PageA_Content2_MemberEm_NameLabel
            // 
            resources.ApplyResources(this.PageA_Content2_MemberEm_NameLabel, "PageA_Content2_MemberEm_NameLabel");
            this.PageA_Content2_MemberEm_NameLabel.Name = "PageA_Content2_MemberEm_NameLabel";
            this.PageA_Content2_MemberEm_NameLabel.UseCompatibleTextRendering = true;
            // 
            // PageA_Content2_AppVer_NameLabel
            // 
            resources.ApplyResources(this.PageA_Content2_AppVer_NameLabel, "PageA_Content2_AppVer_NameLabel");
            this.PageA_Content2_AppVer_NameLabel.Name = "PageA_Content2_AppVer_NameLabel";
            this.PageA_Content2_AppVer_NameLabel.UseCompatibleTextRendering = true;
            // 
            // PageA_Content2_AppVer_ValueLabel
            // 
            resources.ApplyResources(this.PageA_Content2_AppVer_ValueLabel, "PageA_Content2_AppVer_ValueLabel");
            this.PageA_Content2_AppVer_ValueLabel.Name = "PageA_Content2_AppVer_ValueLabel";
            this.PageA_Content2_AppVer_ValueLabel.UseCompatibleTextRendering = true;
            // 
            // PageA_Content2_CheckUpdateButton
            // 
            resources.ApplyResources(this.PageA_Content2_CheckUpdateButton, "PageA_Content2_CheckUpdateButton");
            this.PageA_Content2_CheckUpdateButton.Name = "PageA_Content2_CheckUpdateButton";
            this.PageA_Content2_CheckUpdateButton.UseCompatibleTextRendering = true;
            this.PageA_Content2_CheckUpdateButton.UseVisualStyleBackColor = true;
            this.PageA_Content2_CheckUpdateButton.Click += new System.EventHandler(this.EV_PageA_Content1_CheckUpdateButton_Click);
            // 
            // PageA_Content1_Panel
            // 
            resources.ApplyResources(this.PageA_Content1_Panel, "PageA_Content1_Panel");
            this.PageA_Content1_Panel.Controls.Add(this.PageA_Content1_Manual_LinkButton);
            this.PageA_Content1_Panel.Controls.Add(this.PageA_Content1_Manual_NameLabel);
            this.PageA_Content1_Panel.Controls.Add(this.PageA_Content1_Manual_ValueLabel);
            this.PageA_Content1_Panel.Name = "PageA_Content1_Panel";
            this.PageA_Content1_Panel.Paint += new System.Windows.Forms.PaintEventHandler(this.EV_PageA_Content2_Paint);
            // 
            // PageA_Content1_Manual_LinkButton
            // 
            resources.ApplyResources(this.PageA_Content1_Manual_LinkButton, "PageA_Content1_Manual_LinkButton");
            this.PageA_Content1_Manual_LinkButton.Name = "PageA_Content1_Manual_LinkButton";
            this.PageA_Content1_Manual_LinkButton.UseCompatibleTextRendering = true;
            this.PageA_Content1_Manual_LinkButton.UseVisualStyleBackColor = true;
            this.PageA_Content1_Manual_LinkButton.Click += new System.EventHandler(this.EV_PageA_Content1_Manual_LinkButton_Click);
            // 
            // PageA_Content1_Manual_NameLabel
            // 
            resources.ApplyResources(this.PageA_Content1_Manual_NameLabel, "PageA_Content1_Manual_NameLabel");
            this.PageA_Content1_Manual_NameLabel.Name = "PageA_Content1_Manual_NameLabel";
            this.PageA_Content1_Manual_NameLabel.UseCompatibleTextRendering = true;
            // 
            // PageA_Content1_Manual_ValueLabel
            // 
            resources.ApplyResources(this.PageA_Content1_Manual_ValueLabel, "PageA_Content1_Manual_ValueLabel");
            this.PageA_Content1_Manual_ValueLabel.Name = "PageA_Content1_Manual_ValueLabel";
            this.PageA_Content1_Manual_ValueLabel.UseCompatibleTextRendering = true;
            // 
            // PageA_TitleLabel
            // 
            resources.ApplyResources(this.PageA_TitleLabel, "PageA_TitleLabel");
            this.PageA_TitleLabel.Name = "PageA_TitleLabel";
            this.PageA_TitleLabel.UseCompatibleTextRendering = true;
            // 
            // PageC_Panel
            // 
            this.PageC_Panel.Controls.Add(this.PageC_Content_Panel);
            this.PageC_Panel.Controls.Add(this.PageC_TitleLabel);
            resources.ApplyResources(this.PageC_Panel, "PageC_Panel");
            this.PageC_Panel.Name = "PageC_Panel";
            // 
            // PageC_Content_Panel
            // 
            resources.ApplyResources(this.PageC_Content_Panel, "PageC_Content_Panel");
            this.PageC_Content_Panel.Controls.Add(this.PageC_Content_SelfTest_NameLabel);
            this.PageC_Content_Panel.Controls.Add(this.PageC_Content_SelfTest_ValueButton);
            this.PageC_Content_Panel.Controls.Add(this.PageC_Content_ShowFullFonts_ValueDetailLabel);
            this.PageC_Content_Panel.Controls.Add(this.PageC_Content_ShowFullFonts_ValueButton);
            this.PageC_Content_Panel.Controls.Add(this.PageC_Content_ShowFullFonts_NameLabel);
            this.PageC_Content_Panel.Controls.Add(this.PageC_Content_UseSystemProxy_ValueButton);
            this.PageC_Content_Panel.Controls.Add(this.PageC_Content_UseSystemProxy_NameLabel);
            this.PageC_Content_Panel.Controls.Add(this.PageC_Content_ExpirationNotify_ValueDetail2Label);
            this.PageC_Content_Panel.Controls.Add(this.PageC_Content_ExpirationNotify_ValueDaysTextBox);
            this.PageC_Content_Panel.Controls.Add(this.PageC_Content_ExpirationNotify_ValueDetail1Label);
            this.PageC_Content_Panel.Controls.Add(this.PageC_Content_ExpirationNotify_NameLabel);
            this.PageC_Content_Panel.Controls.Add(this.PageC_Content_ExpirationNotify_ValueButton);
            this.PageC_Content_Panel.Controls.Add(this.PageC_Content_UpdateNotify_ValueButton);
            this.PageC_Content_Panel.Controls.Add(this.PageC_Content_UpdateNotify_NameLabel);
            this.PageC_Content_Panel.Controls.Add(this.PageC_Content_CleanCache_Value2Detail1Label);
            this.PageC_Content_Panel.Controls.Add(this.PageC_Content_CleanCache_Value1Button);
            this.PageC_Content_Panel.Controls.Add(this.PageC_Content_CleanCache_Value2Button);
            this.PageC_Content_Panel.Controls.Add(this.PageC_Content_CleanCache_Value2DaysTextBox);
            this.PageC_Content_Panel.Controls.Add(this.PageC_Content_CleanCache_Value2Detail2Label);
            this.PageC_Content_Panel.Controls.Add(this.PageC_Content_StartUp_ValueButton);
            this.PageC_Content_Panel.Controls.Add(this.PageC_Content_CleanCache_NameLabel);
            this.PageC_Content_Panel.Controls.Add(this.PageC_Content_StartUp_NameLabel);
            this.PageC_Content_Panel.Controls.Add(this.PageC_Content_Language_ValueComboBox);
            this.PageC_Content_Panel.Controls.Add(this.PageC_Content_Language_NameLabel);
            this.PageC_Content_Panel.Name = "PageC_Content_Panel";
            // 
            // PageC_Content_SelfTest_NameLabel
            // 
            resources.ApplyResources(this.PageC_Content_SelfTest_NameLabel, "PageC_Content_SelfTest_NameLabel");
            this.PageC_Content_SelfTest_NameLabel.Name = "PageC_Content_SelfTest_NameLabel";
            this.PageC_Content_SelfTest_NameLabel.UseCompatibleTextRendering = true;
            // 
            // PageC_Content_ShowFullFonts_ValueDetailLabel
            // 
            resources.ApplyResources(this.PageC_Content_ShowFullFonts_ValueDetailLabel, "PageC_Content_ShowFullFonts_ValueDetailLabel");
            this.PageC_Content_ShowFullFonts_ValueDetailLabel.Name = "PageC_Content_ShowFullFonts_ValueDetailLabel";
            this.PageC_Content_ShowFullFonts_ValueDetailLabel.UseCompatibleTextRendering = true;
            // 
            // PageC_Content_ShowFullFonts_ValueButton
            // 
            this.PageC_Content_ShowFullFonts_ValueButton.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(26)))), ((int)(((byte)(98)))), ((int)(((byte)(174)))));
            resources.ApplyResources(this.PageC_Content_ShowFullFonts_ValueButton, "PageC_Content_ShowFullFonts_ValueButton");
            this.PageC_Content_ShowFullFonts_ValueButton.ForeColor = System.Drawing.Color.White;
            this.PageC_Content_ShowFullFonts_ValueButton.Name = "PageC_Content_ShowFullFonts_ValueButton";
            this.PageC_Content_ShowFullFonts_ValueButton.UseCompatibleTextRendering = true;
            this.PageC_Content_ShowFullFonts_ValueButton.UseVisualStyleBackColor = false;
            this.PageC_Content_ShowFullFonts_ValueButton.Click += new System.EventHandler(this.EV_PageC_Content_ShowFullFonts_ValueButton_Click);
            // 
            // PageC_Content_ShowFullFonts_NameLabel
            // 
            resources.ApplyResources(this.PageC_Content_ShowFullFonts_NameLabel, "PageC_Content_ShowFullFonts_NameLabel");
            this.PageC_Content_ShowFullFonts_NameLabel.Name = "PageC_Content_ShowFullFonts_NameLabel";
            this.PageC_Content_ShowFullFonts_NameLabel.UseCompatibleTextRendering = true;
            // 
            // PageC_Content_UseSystemProxy_ValueButton
            // 
            this.PageC_Content_UseSystemProxy_ValueButton.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(26)))), ((int)(((byte)(98)))), ((int)(((byte)(174)))));
            resources.ApplyResources(this.PageC_Content_UseSystemProxy_ValueButton, "PageC_Content_UseSystemProxy_ValueButton");
            this.PageC_Content_UseSystemProxy_ValueButton.ForeColor = System.Drawing.Color.White;
            this.PageC_Content_UseSystemProxy_ValueButton.Name = "PageC_Content_UseSystemProxy_ValueButton";
            this.PageC_Content_UseSystemProxy_ValueButton.UseCompatibleTextRendering = true;
            this.PageC_Content_UseSystemProxy_ValueButton.UseVisualStyleBackColor = false;
            this.PageC_Content_UseSystemProxy_ValueButton.Click += new System.EventHandler(this.EV_PageC_Content_UseSystemProxy_ValueButton_Click);
            // 
            // PageC_Content_UseSystemProxy_NameLabel
            // 
            resources.ApplyResources(this.PageC_Content_UseSystemProxy_NameLabel, "PageC_Content_UseSystemProxy_NameLabel");
            this.PageC_Content_UseSystemProxy_NameLabel.Name = "PageC_Content_UseSystemProxy_NameLabel";
            this.PageC_Content_UseSystemProxy_NameLabel.UseCompatibleTextRendering = true;
            // 
            // PageC_Content_ExpirationNotify_ValueDetail2Label
            // 
            resources.ApplyResources(this.PageC_Content_ExpirationNotify_ValueDetail2Label, "PageC_Content_ExpirationNotify_ValueDetail2Label");
            this.PageC_Content_ExpirationNotify_ValueDetail2Label.Name = "PageC_Content_ExpirationNotify_ValueDetail2Label";
            this.PageC_Content_ExpirationNotify_ValueDetail2Label.UseCompatibleTextRendering = true;
            // 
            // PageC_Content_ExpirationNotify_ValueDaysTextBox
            // 
            resources.ApplyResources(this.PageC_Content_ExpirationNotify_ValueDaysTextBox, "PageC_Content_ExpirationNotify_ValueDaysTextBox");
            this.PageC_Content_ExpirationNotify_ValueDaysTextBox.Name = "PageC_Content_ExpirationNotify_ValueDaysTextBox";
            this.PageC_Content_ExpirationNotify_ValueDaysTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.EV_PageC_Content_ExpirationNotify_ValueDaysTextBox_KeyDown);
            this.PageC_Content_ExpirationNotify_ValueDaysTextBox.Leave += new System.EventHandler(this.EV_PageC_Content_ExpirationNotify_ValueDaysTextBox_Leave);
            this.PageC_Content_ExpirationNotify_ValueDaysTextBox.KeyUp += new System.Windows.Forms.KeyEventHandler(this.EV_PageC_Content_ExpirationNotify_ValueDaysTextBox_KeyUp);
            this.PageC_Content_ExpirationNotify_ValueDaysTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.EV_PageC_Content_ExpirationNotify_ValueDaysTextBox_KeyPress);
            this.PageC_Content_ExpirationNotify_ValueDaysTextBox.Enter += new System.EventHandler(this.EV_PageC_Content_ExpirationNotify_ValueDaysTextBox_Enter);
            // 
            // PageC_Content_ExpirationNotify_ValueDetail1Label
            // 
            resources.ApplyResources(this.PageC_Content_ExpirationNotify_ValueDetail1Label, "PageC_Content_ExpirationNotify_ValueDetail1Label");
            this.PageC_Content_ExpirationNotify_ValueDetail1Label.Name = "PageC_Content_ExpirationNotify_ValueDetail1Label";
            this.PageC_Content_ExpirationNotify_ValueDetail1Label.UseCompatibleTextRendering = true;
            // 
            // PageC_Content_ExpirationNotify_NameLabel
            // 
            resources.ApplyResources(this.PageC_Content_ExpirationNotify_NameLabel, "PageC_Content_ExpirationNotify_NameLabel");
            this.PageC_Content_ExpirationNotify_NameLabel.Name = "PageC_Content_ExpirationNotify_NameLabel";
            this.PageC_Content_ExpirationNotify_NameLabel.UseCompatibleTextRendering = true;
            // 
            // PageC_Content_ExpirationNotify_ValueButton
            // 
            this.PageC_Content_ExpirationNotify_ValueButton.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(26)))), ((int)(((byte)(98)))), ((int)(((byte)(174)))));
            resources.ApplyResources(this.PageC_Content_ExpirationNotify_ValueButton, "PageC_Content_ExpirationNotify_ValueButton");
            this.PageC_Content_ExpirationNotify_ValueButton.ForeColor = System.Drawing.Color.White;
            this.PageC_Content_ExpirationNotify_ValueButton.Name = "PageC_Content_ExpirationNotify_ValueButton";
            this.PageC_Content_ExpirationNotify_ValueButton.UseCompatibleTextRendering = true;
            this.PageC_Content_ExpirationNotify_ValueButton.UseVisualStyleBackColor = false;
            this.PageC_Content_ExpirationNotify_ValueButton.Click += new System.EventHandler(this.EV_PageC_Content_ExpirationNotify_ValueButton_Click);
            // 
            // PageC_Content_UpdateNotify_ValueButton
            // 
            this.PageC_Content_UpdateNotify_ValueButton.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(26)))), ((int)(((byte)(98)))), ((int)(((byte)(174)))));
            resources.ApplyResources(this.PageC_Content_UpdateNotify_ValueButton, "PageC_Content_UpdateNotify_ValueButton");
            this.PageC_Content_UpdateNotify_ValueButton.ForeColor = System.Drawing.Color.White;
            this.PageC_Content_UpdateNotify_ValueButton.Name = "PageC_Content_UpdateNotify_ValueButton";
            this.PageC_Content_UpdateNotify_ValueButton.UseCompatibleTextRendering = true;
            this.PageC_Content_UpdateNotify_ValueButton.UseVisualStyleBackColor = false;
            this.PageC_Content_UpdateNotify_ValueButton.Click += new System.EventHandler(this.EV_PageC_Content_UpdateNotify_ValueButton_Click);
            // 
            // PageC_Content_UpdateNotify_NameLabel
            // 
            resources.ApplyResources(this.PageC_Content_UpdateNotify_NameLabel, "PageC_Content_UpdateNotify_NameLabel");
            this.PageC_Content_UpdateNotify_NameLabel.Name = "PageC_Content_UpdateNotify_NameLabel";
            this.PageC_Content_UpdateNotify_NameLabel.UseCompatibleTextRendering = true;
            // 
            // PageC_Content_CleanCache_Value2Detail1Label
            // 
            resources.ApplyResources(this.PageC_Content_CleanCache_Value2Detail1Label, "PageC_Content_CleanCache_Value2Detail1Label");
            this.PageC_Content_CleanCache_Value2Detail1Label.Name = "PageC_Content_CleanCache_Value2Detail1Label";
            this.PageC_Content_CleanCache_Value2Detail1Label.UseCompatibleTextRendering = true;
            // 
            // PageC_Content_CleanCache_Value1Button
            // 
            resources.ApplyResources(this.PageC_Content_CleanCache_Value1Button, "PageC_Content_CleanCache_Value1Button");
            this.PageC_Content_CleanCache_Value1Button.Name = "PageC_Content_CleanCache_Value1Button";
            this.PageC_Content_CleanCache_Value1Button.UseCompatibleTextRendering = true;
            this.PageC_Content_CleanCache_Value1Button.UseVisualStyleBackColor = true;
            this.PageC_Content_CleanCache_Value1Button.Click += new System.EventHandler(this.EV_PageC_Content_CleanCache_Value1Button_Click);
            // 
            // PageC_Content_CleanCache_Value2Button
            // 
            this.PageC_Content_CleanCache_Value2Button.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(26)))), ((int)(((byte)(98)))), ((int)(((byte)(174)))));
            resources.ApplyResources(this.PageC_Content_CleanCache_Value2Button, "PageC_Content_CleanCache_Value2Button");
            this.PageC_Content_CleanCache_Value2Button.ForeColor = System.Drawing.Color.White;
            this.PageC_Content_CleanCache_Value2Button.Name = "PageC_Content_CleanCache_Value2Button";
            this.PageC_Content_CleanCache_Value2Button.UseCompatibleTextRendering = true;
            this.PageC_Content_CleanCache_Value2Button.UseVisualStyleBackColor = false;
            this.PageC_Content_CleanCache_Value2Button.Click += new System.EventHandler(this.EV_PageC_Content_CleanCache_Value2Button_Click);
            // 
            // PageC_Content_CleanCache_Value2DaysTextBox
            // 
            resources.ApplyResources(this.PageC_Content_CleanCache_Value2DaysTextBox, "PageC_Content_CleanCache_Value2DaysTextBox");
            this.PageC_Content_CleanCache_Value2DaysTextBox.Name = "PageC_Content_CleanCache_Value2DaysTextBox";
            this.PageC_Content_CleanCache_Value2DaysTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.EV_PageC_Content_CleanCache_Value2DaysTextBox_KeyDown);
            this.PageC_Content_CleanCache_Value2DaysTextBox.Leave += new System.EventHandler(this.EV_PageC_Content_CleanCache_Value2DaysTextBox_Leave);
            this.PageC_Content_CleanCache_Value2DaysTextBox.KeyUp += new System.Windows.Forms.KeyEventHandler(this.EV_PageC_Content_CleanCache_Value2DaysTextBox_KeyUp);
            this.PageC_Content_CleanCache_Value2DaysTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.EV_PageC_Content_CleanCache_Value2DaysTextBox_KeyPress);
            this.PageC_Content_CleanCache_Value2DaysTextBox.Enter += new System.EventHandler(this.EV_PageC_Content_CleanCache_Value2DaysTextBox_Enter);
            // 
            // PageC_Content_CleanCache_Value2Detail2Label
            // 
            resources.ApplyResources(this.PageC_Content_CleanCache_Value2Detail2Label, "PageC_Content_CleanCache_Value2Detail2Label");
            this.PageC_Content_CleanCache_Value2Detail2Label.Name = "PageC_Content_CleanCache_Value2Detail2Label";
            this.PageC_Content_CleanCache_Value2Detail2Label.UseCompatibleTextRendering = true;
            // 
            // PageC_Content_StartUp_ValueButton
            // 
            this.PageC_Content_StartUp_ValueButton.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(26)))), ((int)(((byte)(98)))), ((int)(((byte)(174)))));
            resources.ApplyResources(this.PageC_Content_StartUp_ValueButton, "PageC_Content_StartUp_ValueButton");
            this.PageC_Content_StartUp_ValueButton.ForeColor = System.Drawing.Color.White;
            this.PageC_Content_StartUp_ValueButton.Name = "PageC_Content_StartUp_ValueButton";
            this.PageC_Content_StartUp_ValueButton.UseCompatibleTextRendering = true;
            this.PageC_Content_StartUp_ValueButton.UseVisualStyleBackColor = false;
            this.PageC_Content_StartUp_ValueButton.Click += new System.EventHandler(this.EV_PageC_Content_StartUp_ValueButton_Click);
            // 
            // PageC_Content_CleanCache_NameLabel
            // 
            resources.ApplyResources(this.PageC_Content_CleanCache_NameLabel, "PageC_Content_CleanCache_NameLabel");
            this.PageC_Content_CleanCache_NameLabel.Name = "PageC_Content_CleanCache_NameLabel";
            this.PageC_Content_CleanCache_NameLabel.UseCompatibleTextRendering = true;
            // 
            // PageC_Content_StartUp_NameLabel
            // 
            resources.ApplyResources(this.PageC_Content_StartUp_NameLabel, "PageC_Content_StartUp_NameLabel");
            this.PageC_Content_StartUp_NameLabel.Name = "PageC_Content_StartUp_NameLabel";
            this.PageC_Content_StartUp_NameLabel.UseCompatibleTextRendering = true;
            // 
            // PageC_Content_Language_ValueComboBox
            // 
            resources.ApplyResources(this.PageC_Content_Language_ValueComboBox, "PageC_Content_Language_ValueComboBox");
            this.PageC_Content_Language_ValueComboBox.FormattingEnabled = true;
            this.PageC_Content_Language_ValueComboBox.Items.AddRange(new object[] {
            ((object)(resources.GetString("PageC_Content_Language_ValueComboBox.Items"))),
            ((object)(resources.GetString("PageC_Content_Language_ValueComboBox.Items1"))),
            ((object)(resources.GetString("PageC_Content_Language_ValueComboBox.Items2")))});
            this.PageC_Content_Language_ValueComboBox.Name = "PageC_Content_Language_ValueComboBox";
            this.PageC_Content_Language_ValueComboBox.VisibleChanged += new System.EventHandler(this.EV_PageC_Content_Language_ValueComboBox_VisibleChanged);
            this.PageC_Content_Language_ValueComboBox.SelectedIndexChanged += new System.EventHandler(this.EV_PageC_Content_Language_ValueComboBox_SelectedIndexChanged);
            // 
            // PageC_Content_Language_NameLabel
            // 
            resources.ApplyResources(this.PageC_Content_Language_NameLabel, "PageC_Content_Language_NameLabel");
            this.PageC_Content_Language_NameLabel.Name = "PageC_Content_Language_NameLabel";
            this.PageC_Content_Language_NameLabel.UseCompatibleTextRendering = true;
            // 
            // PageC_TitleLabel
            // 
            resources.ApplyResources(this.PageC_TitleLabel, "PageC_TitleLabel");
            this.PageC_TitleLabel.Name = "PageC_TitleLabel";
            this.PageC_TitleLabel.UseCompatibleTextRendering = true;
            // 
            // PageO_Panel
            // 
            this.PageO_Panel.Controls.Add(this.PageO_RefreshButtonPanel);
            this.PageO_Panel.Controls.Add(this.PageO_Content_Panel);
            this.PageO_Panel.Controls.Add(this.PageO_TitleLabel);
            resources.ApplyResources(this.PageO_Panel, "PageO_Panel");
            this.PageO_Panel.Name = "PageO_Panel";
            // 
            // PageO_RefreshButtonPanel
            // 
            this.PageO_RefreshButtonPanel.BackgroundImage = global::FontManagerClient.Properties.Resources.FontListRefresh_0;
            resources.ApplyResources(this.PageO_RefreshButtonPanel, "PageO_RefreshButtonPanel");
            this.PageO_RefreshButtonPanel.Name = "PageO_RefreshButtonPanel";
            this.MainForm_ToolTip.SetToolTip(this.PageO_RefreshButtonPanel, resources.GetString("PageO_RefreshButtonPanel.ToolTip"));
            this.PageO_RefreshButtonPanel.MouseLeave += new System.EventHandler(this.EV_PageO_RefreshButtonPanel_MouseLeave);
            this.PageO_RefreshButtonPanel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.EV_PageO_RefreshButtonPanel_MouseUp);
            this.PageO_RefreshButtonPanel.MouseEnter += new System.EventHandler(this.EV_PageO_RefreshButtonPanel_MouseEnter);
            // 
            // PageO_Content_Panel
            // 
            resources.ApplyResources(this.PageO_Content_Panel, "PageO_Content_Panel");
            this.PageO_Content_Panel.Name = "PageO_Content_Panel";
            // 
            // PageO_TitleLabel
            // 
            resources.ApplyResources(this.PageO_TitleLabel, "PageO_TitleLabel");
            this.PageO_TitleLabel.Name = "PageO_TitleLabel";
            this.PageO_TitleLabel.UseCompatibleTextRendering = true;
            // 
            // MainForm_ToolTip
            // 
            this.MainForm_ToolTip.AutomaticDelay = 1000;
            // 
            // PageSS_AdvSearchLinkLabel
            // 
            resources.ApplyResources(this.PageSS_AdvSearchLinkLabel, "PageSS_AdvSearchLinkLabel");
            this.PageSS_AdvSearchLinkLabel.Name = "PageSS_AdvSearchLinkLabel";
            this.PageSS_AdvSearchLinkLabel.TabStop = true;
            this.MainForm_ToolTip.SetToolTip(this.PageSS_AdvSearchLinkLabel, resources.GetString("PageSS_AdvSearchLinkLabel.ToolTip"));
            this.PageSS_AdvSearchLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.EV_PageSS_AdvSearchLinkLabel_LinkClicked);
            // 
            // PageSS_FuzzySearchCheckBox
            // 
            resources.ApplyResources(this.PageSS_FuzzySearchCheckBox, "PageSS_FuzzySearchCheckBox");
            this.PageSS_FuzzySearchCheckBox.Name = "PageSS_FuzzySearchCheckBox";
            this.MainForm_ToolTip.SetToolTip(this.PageSS_FuzzySearchCheckBox, resources.GetString("PageSS_FuzzySearchCheckBox.ToolTip"));
            this.PageSS_FuzzySearchCheckBox.UseVisualStyleBackColor = true;
            this.PageSS_FuzzySearchCheckBox.CheckedChanged += new System.EventHandler(this.EV_PageSS_FuzzySearchCheckBox_CheckedChanged);
            // 
            // MainForm_ProgressBar
            // 
            resources.ApplyResources(this.MainForm_ProgressBar, "MainForm_ProgressBar");
            this.MainForm_ProgressBar.ForeColor = System.Drawing.Color.SkyBlue;
            this.MainForm_ProgressBar.Name = "MainForm_ProgressBar";
            // 
            // MainForm_ContextMenuStrip
            // 
            this.MainForm_ContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MainForm_ContextMenuStrip_OpenToolStripMenuItem,
            this.MainForm_ContextMenuStrip_ByeToolStripMenuItem});
            this.MainForm_ContextMenuStrip.Name = "MainForm_ContextMenuStrip";
            resources.ApplyResources(this.MainForm_ContextMenuStrip, "MainForm_ContextMenuStrip");
            // 
            // MainForm_ContextMenuStrip_OpenToolStripMenuItem
            // 
            this.MainForm_ContextMenuStrip_OpenToolStripMenuItem.Name = "MainForm_ContextMenuStrip_OpenToolStripMenuItem";
            resources.ApplyResources(this.MainForm_ContextMenuStrip_OpenToolStripMenuItem, "MainForm_ContextMenuStrip_OpenToolStripMenuItem");
            this.MainForm_ContextMenuStrip_OpenToolStripMenuItem.Click += new System.EventHandler(this.MainForm_ContextMenuStrip_OpenToolStripMenuItem_Click);
            // 
            // MainForm_ContextMenuStrip_ByeToolStripMenuItem
            // 
            this.MainForm_ContextMenuStrip_ByeToolStripMenuItem.Name = "MainForm_ContextMenuStrip_ByeToolStripMenuItem";
            resources.ApplyResources(this.MainForm_ContextMenuStrip_ByeToolStripMenuItem, "MainForm_ContextMenuStrip_ByeToolStripMenuItem");
            this.MainForm_ContextMenuStrip_ByeToolStripMenuItem.Click += new System.EventHandler(this.MainForm_ContextMenuStrip_ByeToolStripMenuItem_Click);
            // 
            // Frame_BorderSbPanel
            // 
            resources.ApplyResources(this.Frame_BorderSbPanel, "Frame_BorderSbPanel");
            this.Frame_BorderSbPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(246)))), ((int)(((byte)(246)))), ((int)(((byte)(246)))));
            this.Frame_BorderSbPanel.Name = "Frame_BorderSbPanel";
            // 
            // Side_ContentD_Panel
            // 
            this.Side_ContentD_Panel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.Side_ContentD_Panel, "Side_ContentD_Panel");
            this.Side_ContentD_Panel.Name = "Side_ContentD_Panel";
            // 
            // Side_Menu_Panel
            // 
            this.Side_Menu_Panel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Side_Menu_Panel.Controls.Add(this.Side_Menu_DeleteButtonPanel);
            this.Side_Menu_Panel.Controls.Add(this.Side_Menu_RenameButtonPanel);
            resources.ApplyResources(this.Side_Menu_Panel, "Side_Menu_Panel");
            this.Side_Menu_Panel.Name = "Side_Menu_Panel";
            // 
            // Side_Menu_DeleteButtonPanel
            // 
            resources.ApplyResources(this.Side_Menu_DeleteButtonPanel, "Side_Menu_DeleteButtonPanel");
            this.Side_Menu_DeleteButtonPanel.Controls.Add(this.Side_Menu_DeleteButtonPanel_NameLabel);
            this.Side_Menu_DeleteButtonPanel.Name = "Side_Menu_DeleteButtonPanel";
            this.Side_Menu_DeleteButtonPanel.MouseLeave += new System.EventHandler(this.EV_Side_Menu_DeleteGroupItem_MouseLeave);
            this.Side_Menu_DeleteButtonPanel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.EV_Side_Menu_DeleteGroupItem_MouseUp);
            this.Side_Menu_DeleteButtonPanel.MouseEnter += new System.EventHandler(this.EV_Side_Menu_DeleteGroupItem_MouseEnter);
            // 
            // Side_Menu_DeleteButtonPanel_NameLabel
            // 
            resources.ApplyResources(this.Side_Menu_DeleteButtonPanel_NameLabel, "Side_Menu_DeleteButtonPanel_NameLabel");
            this.Side_Menu_DeleteButtonPanel_NameLabel.Name = "Side_Menu_DeleteButtonPanel_NameLabel";
            this.Side_Menu_DeleteButtonPanel_NameLabel.MouseLeave += new System.EventHandler(this.EV_Side_Menu_DeleteGroupItem_Child_MouseLeave);
            this.Side_Menu_DeleteButtonPanel_NameLabel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.EV_Side_Menu_DeleteGroupItem_Child_MouseUp);
            this.Side_Menu_DeleteButtonPanel_NameLabel.MouseEnter += new System.EventHandler(this.EV_Side_Menu_DeleteGroupItem_Child_MouseEnter);
            // 
            // Side_Menu_RenameButtonPanel
            // 
            resources.ApplyResources(this.Side_Menu_RenameButtonPanel, "Side_Menu_RenameButtonPanel");
            this.Side_Menu_RenameButtonPanel.Controls.Add(this.Side_Menu_RenameButtonPanel_NameLabel);
            this.Side_Menu_RenameButtonPanel.Name = "Side_Menu_RenameButtonPanel";
            this.Side_Menu_RenameButtonPanel.MouseLeave += new System.EventHandler(this.EV_Side_Menu_RenameGroupItem_MouseLeave);
            this.Side_Menu_RenameButtonPanel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.EV_Side_Menu_RenameGroupItem_MouseUp);
            this.Side_Menu_RenameButtonPanel.MouseEnter += new System.EventHandler(this.EV_Side_Menu_RenameGroupItem_MouseEnter);
            // 
            // Side_Menu_RenameButtonPanel_NameLabel
            // 
            resources.ApplyResources(this.Side_Menu_RenameButtonPanel_NameLabel, "Side_Menu_RenameButtonPanel_NameLabel");
            this.Side_Menu_RenameButtonPanel_NameLabel.Name = "Side_Menu_RenameButtonPanel_NameLabel";
            this.Side_Menu_RenameButtonPanel_NameLabel.MouseLeave += new System.EventHandler(this.EV_Side_Menu_RenameGroupItem_Child_MouseLeave);
            this.Side_Menu_RenameButtonPanel_NameLabel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.EV_Side_Menu_RenameGroupItem_Child_MouseUp);
            this.Side_Menu_RenameButtonPanel_NameLabel.MouseEnter += new System.EventHandler(this.EV_Side_Menu_RenameGroupItem_Child_MouseEnter);
            // 
            // PageF_ContentD1_Panel
            // 
            resources.ApplyResources(this.PageF_ContentD1_Panel, "PageF_ContentD1_Panel");
            this.PageF_ContentD1_Panel.Name = "PageF_ContentD1_Panel";
            // 
            // PageF_ContentD2_Panel
            // 
            this.PageF_ContentD2_Panel.Controls.Add(this.PageF_ContentD2_EditGroupOkButton);
            this.PageF_ContentD2_Panel.Controls.Add(this.PageF_ContentD2_EditGroupTextBox);
            resources.ApplyResources(this.PageF_ContentD2_Panel, "PageF_ContentD2_Panel");
            this.PageF_ContentD2_Panel.Name = "PageF_ContentD2_Panel";
            // 
            // PageF_ContentD2_EditGroupOkButton
            // 
            resources.ApplyResources(this.PageF_ContentD2_EditGroupOkButton, "PageF_ContentD2_EditGroupOkButton");
            this.PageF_ContentD2_EditGroupOkButton.Name = "PageF_ContentD2_EditGroupOkButton";
            this.PageF_ContentD2_EditGroupOkButton.UseCompatibleTextRendering = true;
            this.PageF_ContentD2_EditGroupOkButton.UseVisualStyleBackColor = true;
            this.PageF_ContentD2_EditGroupOkButton.Click += new System.EventHandler(this.EV_PageF_ContentD2_EditGroupOkButton_Click);
            // 
            // PageF_ContentD2_EditGroupTextBox
            // 
            resources.ApplyResources(this.PageF_ContentD2_EditGroupTextBox, "PageF_ContentD2_EditGroupTextBox");
            this.PageF_ContentD2_EditGroupTextBox.Name = "PageF_ContentD2_EditGroupTextBox";
            this.PageF_ContentD2_EditGroupTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.EV_PageF_ContentD2_EditGroupTextBox_KeyPress);
            // 
            // PageF_ContentD_Panel
            // 
            this.PageF_ContentD_Panel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.PageF_ContentD_Panel.Controls.Add(this.PageF_ContentD2_Panel);
            this.PageF_ContentD_Panel.Controls.Add(this.PageF_ContentD1_Panel);
            resources.ApplyResources(this.PageF_ContentD_Panel, "PageF_ContentD_Panel");
            this.PageF_ContentD_Panel.Name = "PageF_ContentD_Panel";
            // 
            // PageS_Panel
            // 
            this.PageS_Panel.Controls.Add(this.PageS_Content_Panel);
            this.PageS_Panel.Controls.Add(this.PageS_TitleLabel);
            resources.ApplyResources(this.PageS_Panel, "PageS_Panel");
            this.PageS_Panel.Name = "PageS_Panel";
            // 
            // PageS_Content_Panel
            // 
            resources.ApplyResources(this.PageS_Content_Panel, "PageS_Content_Panel");
            this.PageS_Content_Panel.Name = "PageS_Content_Panel";
            // 
            // PageS_TitleLabel
            // 
            resources.ApplyResources(this.PageS_TitleLabel, "PageS_TitleLabel");
            this.PageS_TitleLabel.Name = "PageS_TitleLabel";
            this.PageS_TitleLabel.UseCompatibleTextRendering = true;
            // 
            // PageSS_Panel
            // 
            this.PageSS_Panel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.PageSS_Panel.Controls.Add(this.PageSS_SearchButton);
            this.PageSS_Panel.Controls.Add(this.PageSS_AdvSearchLinkLabel);
            this.PageSS_Panel.Controls.Add(this.PageSS_FuzzySearchCheckBox);
            this.PageSS_Panel.Controls.Add(this.PageSS_KeyWordTextBox);
            resources.ApplyResources(this.PageSS_Panel, "PageSS_Panel");
            this.PageSS_Panel.Name = "PageSS_Panel";
            // 
            // PageSS_SearchButton
            // 
            resources.ApplyResources(this.PageSS_SearchButton, "PageSS_SearchButton");
            this.PageSS_SearchButton.Name = "PageSS_SearchButton";
            this.PageSS_SearchButton.UseCompatibleTextRendering = true;
            this.PageSS_SearchButton.UseVisualStyleBackColor = true;
            this.PageSS_SearchButton.Click += new System.EventHandler(this.EV_PageSS_SearchButton_Click);
            // 
            // PageSS_KeyWordTextBox
            // 
            resources.ApplyResources(this.PageSS_KeyWordTextBox, "PageSS_KeyWordTextBox");
            this.PageSS_KeyWordTextBox.Name = "PageSS_KeyWordTextBox";
            this.PageSS_KeyWordTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.EV_PageSS_KeyWordTextBox_KeyPress);
            // 
            // PageND_Panel
            // 
            this.PageND_Panel.Controls.Add(this.PageND_Content_Panel);
            resources.ApplyResources(this.PageND_Panel, "PageND_Panel");
            this.PageND_Panel.Name = "PageND_Panel";
            // 
            // PageND_Content_Panel
            // 
            resources.ApplyResources(this.PageND_Content_Panel, "PageND_Content_Panel");
            this.PageND_Content_Panel.Name = "PageND_Content_Panel";
            // 
            // PageOD_Panel
            // 
            this.PageOD_Panel.Controls.Add(this.PageOD_Content_Panel);
            resources.ApplyResources(this.PageOD_Panel, "PageOD_Panel");
            this.PageOD_Panel.Name = "PageOD_Panel";
            // 
            // PageOD_Content_Panel
            // 
            resources.ApplyResources(this.PageOD_Content_Panel, "PageOD_Content_Panel");
            this.PageOD_Content_Panel.Name = "PageOD_Content_Panel";
            // 
            // MainForm_CheckLicenseTimer
            // 
            this.MainForm_CheckLicenseTimer.Tick += new System.EventHandler(this.MainForm_CheckLicenseTimer_Tick);
            // 
            // MainForm_NotifyIcon
            // 
            this.MainForm_NotifyIcon.BalloonTipIcon = System.Windows.Forms.ToolTipIcon.Info;
            resources.ApplyResources(this.MainForm_NotifyIcon, "MainForm_NotifyIcon");
            this.MainForm_NotifyIcon.ContextMenuStrip = this.MainForm_ContextMenuStrip;
            this.MainForm_NotifyIcon.BalloonTipClicked += new System.EventHandler(this.MainForm_NotifyIcon_BalloonTipClicked);
            this.MainForm_NotifyIcon.MouseClick += new System.Windows.Forms.MouseEventHandler(this.MainForm_NotifyIcon_MouseClick);
            this.MainForm_NotifyIcon.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.MainForm_NotifyIcon_MouseDoubleClick);
            // 
            // MainForm_CheckUpdateTimer
            // 
            this.MainForm_CheckUpdateTimer.Tick += new System.EventHandler(this.MainForm_CheckUpdateTimer_Tick);
            // 
            // FormMain_BGWorker_SelfTest
            // 
            this.FormMain_BGWorker_SelfTest.WorkerReportsProgress = true;
            this.FormMain_BGWorker_SelfTest.WorkerSupportsCancellation = true;
            this.FormMain_BGWorker_SelfTest.DoWork += new System.ComponentModel.DoWorkEventHandler(this.FormMain_BGWorker_SelfTest_DoWork);
            this.FormMain_BGWorker_SelfTest.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.FormMain_BGWorker_SelfTest_RunWorkerCompleted);
            this.FormMain_BGWorker_SelfTest.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.FormMain_BGWorker_SelfTest_ProgressChanged);
            // 
            // FormMain_BGWorker_ProgramClose
            // 
            this.FormMain_BGWorker_ProgramClose.WorkerReportsProgress = true;
            this.FormMain_BGWorker_ProgramClose.DoWork += new System.ComponentModel.DoWorkEventHandler(this.FormMain_BGWorker_ProgramClose_DoWork);
            this.FormMain_BGWorker_ProgramClose.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.FormMain_BGWorker_ProgramClose_RunWorkerCompleted);
            this.FormMain_BGWorker_ProgramClose.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.FormMain_BGWorker_ProgramClose_ProgressChanged);
            // 
            // FormMain_BGWorker_ProgramCloseByUpdate
            // 
            this.FormMain_BGWorker_ProgramCloseByUpdate.WorkerReportsProgress = true;
            this.FormMain_BGWorker_ProgramCloseByUpdate.DoWork += new System.ComponentModel.DoWorkEventHandler(this.FormMain_BGWorker_ProgramCloseByUpdate_DoWork);
            this.FormMain_BGWorker_ProgramCloseByUpdate.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.FormMain_BGWorker_ProgramCloseByUpdate_RunWorkerCompleted);
            this.FormMain_BGWorker_ProgramCloseByUpdate.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.FormMain_BGWorker_ProgramCloseByUpdate_ProgressChanged);
            // 
            // Form_Main
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.PageOD_Panel);
            this.Controls.Add(this.PageND_Panel);
            this.Controls.Add(this.MsgBox_MaskPanel);
            this.Controls.Add(this.Side_ContentD_Panel);
            this.Controls.Add(this.PageS_Panel);
            this.Controls.Add(this.PageSS_Panel);
            this.Controls.Add(this.PageA_Panel);
            this.Controls.Add(this.PageF_ContentD_Panel);
            this.Controls.Add(this.Side_Menu_Panel);
            this.Controls.Add(this.Frame_BorderSaPanel);
            this.Controls.Add(this.MainForm_ProgressBar);
            this.Controls.Add(this.Frame_BorderSbPanel);
            this.Controls.Add(this.Frame_CornorSWPanel);
            this.Controls.Add(this.Frame_CornorSEPanel);
            this.Controls.Add(this.Frame_BorderEa2Panel);
            this.Controls.Add(this.Frame_BorderWa2Panel);
            this.Controls.Add(this.PageN_Panel);
            this.Controls.Add(this.Frame_SplitterPanel);
            this.Controls.Add(this.Side_Panel);
            this.Controls.Add(this.Frame_BorderNaPanel);
            this.Controls.Add(this.Frame_CornorNEPanel);
            this.Controls.Add(this.PageO_Panel);
            this.Controls.Add(this.Frame_CornorNWPanel);
            this.Controls.Add(this.PageC_Panel);
            this.Controls.Add(this.Frame_BorderEa1Panel);
            this.Controls.Add(this.Frame_BorderWa1Panel);
            this.Controls.Add(this.Header_Panel);
            this.Controls.Add(this.PageF_Panel);
            this.DoubleBuffered = true;
            this.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(6)))));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.Name = "Form_Main";
            this.Opacity = 0D;
            this.Load += new System.EventHandler(this.Form_Main_Load);
            this.Shown += new System.EventHandler(this.Form_Main_Shown);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form_Main_FormClosing);
            this.Resize += new System.EventHandler(this.Form_Main_Resize);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Form_Main_KeyDown);
            this.Header_Panel.ResumeLayout(false);
            this.Header_Panel.PerformLayout();
            this.Header_TopBar_Panel.ResumeLayout(false);
            this.Header_TopBar_PageNButtonPanel.ResumeLayout(false);
            this.Header_SystemBar_Panel.ResumeLayout(false);
            this.MsgBox_MaskPanel.ResumeLayout(false);
            this.MsgBox_Panel.ResumeLayout(false);
            this.MsgBox_Panel.PerformLayout();
            this.MsgBox_MsgContent_Panel.ResumeLayout(false);
            this.MsgBox_MsgContent_Panel.PerformLayout();
            this.Side_Panel.ResumeLayout(false);
            this.PageF_Panel.ResumeLayout(false);
            this.PageF_Footer_Panel.ResumeLayout(false);
            this.PageF_Footer_PageBar_Panel.ResumeLayout(false);
            this.PageF_Footer_PageBar_Panel.PerformLayout();
            this.PageF_Header_Panel.ResumeLayout(false);
            this.PageF_Header_Panel.PerformLayout();
            this.PageN_Panel.ResumeLayout(false);
            this.PageN_Panel.PerformLayout();
            this.PageA_Panel.ResumeLayout(false);
            this.PageA_Panel.PerformLayout();
            this.PageA_Content_Panel.ResumeLayout(false);
            this.PageA_Content4_Panel.ResumeLayout(false);
            this.PageA_Content4_Panel.PerformLayout();
            this.PageA_Content2_Panel.ResumeLayout(false);
            this.PageA_Content2_Panel.PerformLayout();
            this.PageA_Content1_Panel.ResumeLayout(false);
            this.PageA_Content1_Panel.PerformLayout();
            this.PageC_Panel.ResumeLayout(false);
            this.PageC_Panel.PerformLayout();
            this.PageC_Content_Panel.ResumeLayout(false);
            this.PageC_Content_Panel.PerformLayout();
            this.PageO_Panel.ResumeLayout(false);
            this.PageO_Panel.PerformLayout();
            this.MainForm_ContextMenuStrip.ResumeLayout(false);
            this.Side_Menu_Panel.ResumeLayout(false);
            this.Side_Menu_DeleteButtonPanel.ResumeLayout(false);
            this.Side_Menu_DeleteButtonPanel.PerformLayout();
            this.Side_Menu_RenameButtonPanel.ResumeLayout(false);
            this.Side_Menu_RenameButtonPanel.PerformLayout();
            this.PageF_ContentD2_Panel.ResumeLayout(false);
            this.PageF_ContentD2_Panel.PerformLayout();
            this.PageF_ContentD_Panel.ResumeLayout(false);
            this.PageS_Panel.ResumeLayout(false);
            this.PageS_Panel.PerformLayout();
            this.PageSS_Panel.ResumeLayout(false);
            this.PageSS_Panel.PerformLayout();
            this.PageND_Panel.ResumeLayout(false);
            this.PageOD_Panel.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
