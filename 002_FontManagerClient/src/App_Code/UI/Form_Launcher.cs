/*
 * Shows a borderless splash form while a background thread loads fonts and related lists, then
 * reports how that load ended in enumLauncherResult. Form_Launcher_Load starts the thread through
 * doWork, which also enables timer_MessageBoxListener. Each tick runs on the UI thread and copies
 * AR_AsyncWork.strProgress into the progress label while the thread is alive. Once the thread has
 * ended, the tick maps AR_AsyncWork.f_Finished and intFlowMileStone to a launchResult and closes
 * the form. The form and the worker share only static state in AR_AsyncWork and AR_MessageBox, and
 * closing blocks until any thread held in AR_AsyncWork.threadWorker has ended.
 */
using FontManagerClient.App_Code.Engine;
using FontManagerClient.App_Code.Module;
using FontManagerClient.Properties;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace FontManagerClient.App_Code.UI
{
    public class Form_Launcher : Form
    {
        #region Parameters

        public int intLaunchResult = 0;

        /// <summary>
        /// MsgBoxListener_WorkerStopped assigns these values by hand, not by numeric cast, so
        /// reordering the members does not change the mapping; for example milestone 0 gives
        /// RELOGIN even though RELOGIN has the value 1.
        /// </summary>
        public enum launchResult
        {
            EMPTY,
            RELOGIN,
            LOGIN,
            ERROR_OWD_EXPIRED,
            UPDATE,
            ERROR_LCD_EXPIRED,
            ERROR_ORDERLIST,
            ERROR_FONTLIST,
            ERROR_GROUPLIST,
            ERROR_NEWSLIST,
            ERROR_CACHE,
            ERROR_PREVIEW,
            ERROR_LOAD_FONT,
            ERROR,
            LOGINFAILED,
            RELOGINFAILED,
            FINISHED
        }

        /// <summary>
        /// This stays EMPTY unless the worker stops while the message status is STATUS_EMPTY and
        /// the worker result is FINISHED or FAILED.
        /// </summary>
        public launchResult enumLauncherResult = launchResult.EMPTY;

        #endregion

        #region UI - Generated code
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label label_Title;
        /// <summary>
        /// Its Tick handler runs on the UI thread, so the label updates made from the handlers
        /// below happen on that thread.
        /// </summary>
        private System.Windows.Forms.Timer timer_MessageBoxListener;
        private System.Windows.Forms.Panel panel_Logo;
        private System.Windows.Forms.Label label_Progress;

        protected override void Dispose(bool disposing)
        {
            // components owns timer_MessageBoxListener, so disposing it here also stops and
            // releases the timer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The timer is created disabled and no Interval is set, so once doWork enables it, it
        /// ticks at the WinForms default of 100 ms. Load and FormClosing are wired here, and these
        /// two handlers start and end the launcher flow.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form_Launcher));
            this.label_Title = new System.Windows.Forms.Label();
            this.timer_MessageBoxListener = new System.Windows.Forms.Timer(this.components);
            this.label_Progress = new System.Windows.Forms.Label();
            this.panel_Logo = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // label_Title
            // 
            this.label_Title.AccessibleDescription = null;
            this.label_Title.AccessibleName = null;
            resources.ApplyResources(this.label_Title, "label_Title");
            this.label_Title.ForeColor = System.Drawing.Color.White;
            this.label_Title.Name = "label_Title";
            // 
            // timer_MessageBoxListener
            // 
            this.timer_MessageBoxListener.Tick += new System.EventHandler(this.timer_MessageBoxListener_Tick);
            // 
            // label_Progress
            // 
            this.label_Progress.AccessibleDescription = null;
            this.label_Progress.AccessibleName = null;
            resources.ApplyResources(this.label_Progress, "label_Progress");
            this.label_Progress.ForeColor = System.Drawing.Color.White;
            this.label_Progress.Name = "label_Progress";
            // 
            // panel_Logo
            // 
            this.panel_Logo.AccessibleDescription = null;
            this.panel_Logo.AccessibleName = null;
            resources.ApplyResources(this.panel_Logo, "panel_Logo");
            this.panel_Logo.BackColor = System.Drawing.Color.Transparent;
            this.panel_Logo.BackgroundImage = global::FontManagerClient.Properties.Resources.logo3;
            this.panel_Logo.Font = null;
            this.panel_Logo.Name = "panel_Logo";
            // 
            // Form_Launcher
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(26)))), ((int)(((byte)(98)))), ((int)(((byte)(174)))));
            this.BackgroundImage = null;
            this.ControlBox = false;
            this.Controls.Add(this.label_Title);
            this.Controls.Add(this.label_Progress);
            this.Controls.Add(this.panel_Logo);
            this.Font = null;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = null;
            this.Name = "Form_Launcher";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.Form_Launcher_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form_Launcher_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        // UI - work with updating ui parameters ==============================================

        #region UI - Subroutine - Update Ui Parameters

        public void setUiFont()
        {
            label_Title.Font = AR_Parameter.ftLauncher_Title;
            label_Progress.Font = AR_Parameter.ftLauncher_Content;
        }
        #endregion

        #region UI - Event Handler

        public Form_Launcher(double intFormMainOpacity)
        {
            // Opacity is set before InitializeComponent, and the designer code never sets Opacity,
            // so the value passed in stays in effect.
            this.Opacity = intFormMainOpacity;
            InitializeComponent();
        }

        private void Form_Launcher_Load(object sender, EventArgs e)
        {
            //To make round corners form.
            AR_RoundCorner.RC_SetRoundCornerForm(this);

            label_Title.Text = AR_Parameter.PM_GetStringFromResource("strLauncherTitle", AR_Parameter.strAppVersion);

            setUiFont();

            //log - init/start
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "Launcher: Start");

            //Load fonts, groups, orders, and new text
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "Launcher: Call worker to load fonts");
            doWork(new ThreadStart(AR_AsyncWork.WK_LoadFontWhenInit));
        }

        public void doWork(ThreadStart ts)
        {
            // If a message box is already showing, no thread starts and the timer stays off, so
            // none of this form's close paths run from here.
            if (!AR_MessageBox.f_messageBoxShowed)
            {
                // Set before Start so the flag is already true when the new thread begins running.
                AR_AsyncWork.f_BgThreadCalledByLauncher = true;

                // Replaces the shared reference that the tick handler and FormClosing read to
                // decide whether the worker is still alive.
                AR_AsyncWork.threadWorker = new Thread(ts);
                AR_AsyncWork.threadWorker.Start();

                //Start timer to detect whether thread stopped or not.
                timer_MessageBoxListener.Enabled = true;
            }
        }

        private void MsgBoxListener_WorkerRunning()
        {
            label_Progress.Text = AR_AsyncWork.strProgress;

            // DoEvents pumps pending messages so the label repaints. The timer is still disabled
            // at this point, so no second tick can run inside this call, and the timer is turned
            // back on only afterwards.
            Application.DoEvents();
            timer_MessageBoxListener.Enabled = true;
        }

        private void MsgBoxListener_WorkerStopped()
        {
            // Worked case: f_Finished is FAILED with intFlowMileStone 3, which gives UPDATE; a
            // milestone of 12 or -1 falls to default and gives ERROR.
            if (AR_AsyncWork.f_Finished.Equals(AR_AsyncWork.workerResult.FINISHED))
            {
                enumLauncherResult = launchResult.FINISHED;
            }
            else if (AR_AsyncWork.f_Finished.Equals(AR_AsyncWork.workerResult.FAILED))
            {
                switch (AR_AsyncWork.intFlowMileStone)
                {
                    case 0:
                        enumLauncherResult = launchResult.RELOGIN;
                        break;
                    case 1:
                        enumLauncherResult = launchResult.LOGIN;
                        break;
                    case 2:
                        enumLauncherResult = launchResult.ERROR_OWD_EXPIRED;
                        break;
                    case 3:
                        enumLauncherResult = launchResult.UPDATE;
                        break;
                    case 4:
                        enumLauncherResult = launchResult.ERROR_LCD_EXPIRED;
                        break;
                    case 5:
                        enumLauncherResult = launchResult.ERROR_ORDERLIST;
                        break;
                    case 6:
                        enumLauncherResult = launchResult.ERROR_FONTLIST;
                        break;
                    case 7:
                        enumLauncherResult = launchResult.ERROR_GROUPLIST;
                        break;
                    case 8:
                        enumLauncherResult = launchResult.ERROR_NEWSLIST;
                        break;
                    case 9:
                        enumLauncherResult = launchResult.ERROR_CACHE;
                        break;
                    case 10:
                        enumLauncherResult = launchResult.ERROR_PREVIEW;
                        break;
                    case 11:
                        enumLauncherResult = launchResult.ERROR_LOAD_FONT;
                        break;
                    default:
                        enumLauncherResult = launchResult.ERROR;
                        break;
                }
            }
            else
            {
                //status code is error
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, 0, "Launcher: MessageBox status error");
            }

            // All three branches end here. The timer stops and the form closes, and FormClosing
            // then finds the worker already ended.
            timer_MessageBoxListener.Enabled = false;
            Close();
        }

        /// <summary>
        /// Each tick sees one of three cases. With status STATUS_EMPTY and the worker alive or
        /// threadWorker null, it refreshes progress and keeps polling. With STATUS_EMPTY and the
        /// worker ended, it maps the result and closes. With any other status, it logs and closes
        /// without touching enumLauncherResult.
        /// </summary>
        private void timer_MessageBoxListener_Tick(object sender, EventArgs e)
        {
            // Disabled first so ticks never stack; only the running branch turns it back on, so
            // the other branches end polling for good.
            timer_MessageBoxListener.Enabled = false;
            //MessageBox was closed.
            if (AR_MessageBox.enumMessageStatus.Equals(AR_MessageBox.MsgBoxStatus.STATUS_EMPTY))
            {
                //check that worker thread is stoped or not.
                if (AR_AsyncWork.threadWorker == null || AR_AsyncWork.threadWorker.IsAlive == true)
                {
                    //Worker is alive.
                    MsgBoxListener_WorkerRunning();
                    return;
                }
                else
                {
                    //Worker is dead.
                    MsgBoxListener_WorkerStopped();
                    // MsgBoxListener_WorkerStopped has already called Close, so returning here
                    // skips the Close call below.
                    return;
                }
            }
            //status code is error
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, 0, "MessageBox status error");

            // Any status other than STATUS_EMPTY closes the launcher with enumLauncherResult
            // unchanged.
            Close();
        }

        /// <summary>
        /// Blocks the UI thread in 100 ms sleeps, with no timeout, until the worker thread ends.
        /// When Close comes from the non-empty status path, the worker may still be running, and
        /// this is where the form waits for it.
        /// </summary>
        private void Form_Launcher_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (AR_AsyncWork.threadWorker != null)
            {
                while (AR_AsyncWork.threadWorker.IsAlive == true)
                {
                    //Wait...
                    Thread.Sleep(100);
                }
            }
            //log - stop
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "Launcher: Stop");
        }
        #endregion
    }
}
