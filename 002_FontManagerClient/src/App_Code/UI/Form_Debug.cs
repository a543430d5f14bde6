/*
 * Shows a debug window that drains the shared AR_Logger queue into a read-only log box and counts
 * down to the next update check and the next license check. A timer, started once the form is
 * first shown, does both jobs on each tick, reading the public static target times that other code
 * can set. The class also holds fixed test results for the web API calls as public static strings.
 */
using FontManagerClient.App_Code.Engine;
using System;
using System.Windows.Forms;

namespace FontManagerClient.App_Code.UI
{
    public class Form_Debug : Form
    {
        /// <summary>
        /// Disposing the components container also disposes timer_Debug, because the timer was
        /// created inside that container.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.textBox_Debug_Log = new System.Windows.Forms.TextBox();
            this.timer_Debug = new System.Windows.Forms.Timer(this.components);
            this.label_Debug_data = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // textBox_Debug_Log
            // 
            this.textBox_Debug_Log.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox_Debug_Log.Font = new System.Drawing.Font("Consolas", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBox_Debug_Log.Location = new System.Drawing.Point(136, 12);
            this.textBox_Debug_Log.Multiline = true;
            this.textBox_Debug_Log.Name = "textBox_Debug_Log";
            this.textBox_Debug_Log.ReadOnly = true;
            this.textBox_Debug_Log.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.textBox_Debug_Log.Size = new System.Drawing.Size(799, 154);
            this.textBox_Debug_Log.TabIndex = 0;
            this.textBox_Debug_Log.WordWrap = false;
            // 
            // timer_Debug
            // 
            this.timer_Debug.Tick += new System.EventHandler(this.timer_Debug_Tick);
            // 
            // label_Debug_data
            // 
            this.label_Debug_data.AutoSize = true;
            this.label_Debug_data.Location = new System.Drawing.Point(12, 12);
            this.label_Debug_data.Name = "label_Debug_data";
            this.label_Debug_data.Size = new System.Drawing.Size(65, 12);
            this.label_Debug_data.TabIndex = 1;
            this.label_Debug_data.Text = "檢查更新：";
            // 
            // Form_Debug
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(947, 178);
            this.Controls.Add(this.label_Debug_data);
            this.Controls.Add(this.textBox_Debug_Log);
            this.Name = "Form_Debug";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Debug Mode";
            this.Shown += new System.EventHandler(this.Form_Debug_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private System.ComponentModel.IContainer components = null;
        private TextBox textBox_Debug_Log;
        private Timer timer_Debug;
        private Label label_Debug_data;

        /// <summary>
        /// Left and Top are set before InitializeComponent, and the form's StartPosition is Manual,
        /// so these coordinates decide where the window opens.
        /// </summary>
        public Form_Debug(int intLeft, int intTop)
        {
            this.Left = intLeft;
            this.Top = intTop;
            InitializeComponent();
        }

        /// <summary>
        /// Both times are compared with DateTime.Now.ToUniversalTime(), so they are meant to hold
        /// UTC. Left at the default, the difference is hugely negative and the label shows a large
        /// negative seconds count.
        /// </summary>
        public static DateTime dtNextTimerTick_CheckUpdate = new DateTime();
        public static DateTime dtNextTimerTick_CheckLicense = new DateTime();

        // Test data: what each web API call hands on when AR_Parameter.f_AppSkipAll or its
        // f_AppUseTestData_* switch is set, in the form the call leaves in AR_Parameter.strWebApiResult_*.
        public static readonly string strActivateItems_TestResultVal_Ok = "OK";
        public static readonly string strDeleteTmpFontFile_TestResultVal_Ok = "OK";
        public static readonly string strCheckUpdate_TestResultVal_APV = "1.0.0.0";
        public static readonly string strCheckUpdate_TestResultVal_OLV = "1";
        public static readonly string strCheckUpdate_TestResultVal_FLV = "1";
        public static readonly string strCheckUpdate_TestResultVal_GLV = "1";
        public static readonly string strCheckUpdate_TestResultVal_NLV = "1";
        public static readonly string strCheckUpdate_TestResultVal_SLV = "1";
        public static readonly string strCheckUpdate_TestResultVal_RLN = "Test release note";
        public static readonly string strGetFont_TestResultVal_Url = "http://fonts.example/files/TestFont.woff2";
        /// <summary>
        /// Two comma-separated fields in one line.
        /// </summary>
        public static readonly string strNewInstallation_TestResultCSV_UserInfo = "M0000001,TESTDKEY";
        /// <summary>
        /// One order, not yet activated but able to be, with one font id.
        /// </summary>
        public static readonly string strGetOrderList_TestResultXML =
            "<OrderList><ItemGroup isActivated=\"N\" canBeActivated=\"Y\"><Name>Test order</Name><OrderNo>T0001</OrderNo>" +
            "<ActivationStr>TESTACT0001</ActivationStr><StartDate>20140101000000</StartDate><EndDate>20991231235959</EndDate>" +
            "<AuthMonth>12</AuthMonth><AuthDeviceNum>2</AuthDeviceNum><UnusedDeviceNum>2</UnusedDeviceNum><AuthMode>Rent</AuthMode>" +
            "<FontIdList><FontId>T001</FontId></FontIdList></ItemGroup></OrderList>";
        public static readonly string strGetGroupList_TestResultXml_GroupList =
            "<GroupList><Group group_id=\"1001\" sequence=\"1\" name_eng=\"Test group\" name_cht=\"測試群組\" name_chs=\"测试群组\" name_jpn=\"Test group\" version=\"1\" visible=\"1\" selectable=\"1\" /></GroupList>";
        public static readonly string strGetGroupDetail_TestResultXml_GroupDetail = "<FontIdList groupVersion=\"1\"><FontId>T001</FontId></FontIdList>";
        public static readonly string strGetFontList_TestResultXml_FontList =
            "<FontList><FontInfo fontId=\"T001\" serial=\"1\" visible=\"1\"><FontName>Test Sans</FontName><NickName>Test Sans</NickName>" +
            "<AuthMode>Trial</AuthMode><ExpiredTime></ExpiredTime><FileVersion>1</FileVersion><FileFormat>woff2</FileFormat>" +
            "<FileContent></FileContent><FileSize>1024</FileSize><PreviewStringId>1</PreviewStringId><TagId>1</TagId></FontInfo></FontList>";
        public static readonly string strGetFontList_TestResultXmlTagList = "<TagList><Tag tagId=\"1\">Test tag</Tag></TagList>";
        public static readonly string strGetNewsList_TestResultXml_NewsList =
            "<NewsList version=\"0\" unread=\"0\"><News newsId=\"T1\" language=\"en\" level=\"1\" unread=\"1\"><StartDate>2014-01-01</StartDate>" +
            "<EndDate>2099-12-31</EndDate><NewsDate>2014-01-01</NewsDate><Title>Test news</Title><Content>Test content</Content>" +
            "<HyperlinkList /></News></NewsList>";
        public static readonly string strSearchCodePoint_TestResultCSV_SearchResult = "T001";

        private void timer_Debug_Tick(object sender, EventArgs e)
        {
            // The timer is stopped while the tick runs, because Application.DoEvents below could
            // otherwise deliver another Tick into this handler before it finishes.
            timer_Debug.Enabled = false;

            // Entries are taken from the front, so log lines keep their order. Null or empty
            // entries are dropped without being shown.
            while (AR_Logger.strListLogQueue.Count > 0)
            {
                if (!string.IsNullOrEmpty(AR_Logger.strListLogQueue[0]))
                {
                    textBox_Debug_Log.AppendText(AR_Logger.strListLogQueue[0]);
                }
                AR_Logger.strListLogQueue.RemoveAt(0);
            }

            // Lets the log box repaint after the appends before the label text is rebuilt.
            Application.DoEvents();

            DateTime dt_Now = DateTime.Now.ToUniversalTime();
            TimeSpan ts_Timer_Diff = dtNextTimerTick_CheckUpdate.Subtract(dt_Now);
            TimeSpan ts_Timer_License_Diff = dtNextTimerTick_CheckLicense.Subtract(dt_Now);

            string strTimer, strLicense;
            // Over one minute, the minutes are rounded, not cut off. For example, 5 min 40 s gives
            // TotalMinutes 5.67, shown as "6分 40秒後".
            if (ts_Timer_Diff.TotalMinutes > 1)
            {
                strTimer = "    (" + ts_Timer_Diff.TotalMinutes.ToString("N0") + "分 " + ((int)ts_Timer_Diff.Seconds).ToString() + "秒後)\n\n";
            }
            else
            {
                // Under one minute, including past times, the count is shown in seconds with one
                // decimal. For example, 42.35 s shows as "42.4秒後".
                strTimer = "    (" + ts_Timer_Diff.TotalSeconds.ToString("N1") + "秒後)\n\n";
            }

            // The license countdown follows the same two formats as the update countdown.
            if (ts_Timer_License_Diff.TotalMinutes > 1)
            {
                strLicense = "    (" + ts_Timer_License_Diff.TotalMinutes.ToString("N0") + "分 " + ((int)ts_Timer_License_Diff.Seconds).ToString() + "秒後)\n\n";
            }
            else
            {
                strLicense = "    (" + ts_Timer_License_Diff.TotalSeconds.ToString("N1") + "秒後)\n\n";
            }

            
            // The format string holds a newline, so each date and its time sit on separate label
            // lines.
            label_Debug_data.Text = "現在時刻：\n" + dt_Now.ToLocalTime().ToString("yyyy-MM-dd\nHH:mm:ss.f") + "\n\n" +
                "下次檢查更新：\n" + dtNextTimerTick_CheckUpdate.ToLocalTime().ToString("yyyy-MM-dd\nHH:mm:ss.f") + "\n" +
                strTimer +
                "下次檢查授權：\n" + dtNextTimerTick_CheckLicense.ToLocalTime().ToString("yyyy-MM-dd\nHH:mm:ss.f") + "\n" +
                strLicense;
            // Turned back on only after all the work is done, so ticks never overlap.
            timer_Debug.Enabled = true;
        }

        private void Form_Debug_Shown(object sender, EventArgs e)
        {
            // Log draining starts only once the window is visible, and queued lines wait until
            // then.
            timer_Debug.Enabled = true;
        }
    }
}
