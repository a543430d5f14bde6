/*
 * Runs a feedback dialog that collects a contact and a message, then starts a client log upload,
 * while counting down a cooldown on the OK button until the next allowed upload time. The
 * constructor always leaves OK disabled, and Loaded decides whether to enable it or start the
 * countdown. The countdown uses the shared static timer ARAP_Timer.dTimerUploadLogCooling: each
 * tick stops it, re-checks ARAP_ClientLogUpload.dtNextUpload, and restarts it only while time
 * remains. Closing stops that timer and detaches this window's handler.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace FontManagerClient
{
    /// <summary>
    /// Interaction logic for OBVERO_FeedbackWindow.xaml
    /// </summary>
    public partial class OBVERO_FeedbackWindow : Window
    {
        /// <summary>
        /// Hold the contact and message text as they were when OK was clicked; both stay empty
        /// until then.
        /// </summary>
        public string strContactMethod = string.Empty;
        public string strUploadDesc = string.Empty;

        /// <summary>
        /// strMessage prefills the message box; when it is null or empty, focus goes to that box
        /// instead.
        /// </summary>
        public OBVERO_FeedbackWindow(string strMessage)
        {
            InitializeComponent();

            UI_FeedbackWindow_ContactSettingItem_ValueTextBox.Text = ARAP_UserInfo.strMemberEm;
            UI_FeedbackWindow_MessageSettingItem_ValueTextBox.Text = strMessage;
            if (string.IsNullOrEmpty(strMessage)) { UI_FeedbackWindow_MessageSettingItem_ValueTextBox.Focus(); }

            UI_FeedbackWindow_ConfirmationRow_CancelButton.IsEnabled = true;
            // OK starts disabled so it can't be clicked before Loaded has checked the cooldown.
            UI_FeedbackWindow_ConfirmationRow_OkButton.IsEnabled = false;
        }

        // Window Event
        private void EV_FeedbackWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // The language is applied before the resource strings below are looked up with
            // FindResource.
            ARAP_UserConfig.UC_ChangeLanguage(ARAP_Parameter.ciAppCulture.Name);

            DateTime dtNow = DateTime.Now;
            // A positive difference means the cooldown is still running. For example, dtNextUpload
            // 12.7 s ahead gives TotalSeconds 12.7 and intRemainSec 12, which is formatted into
            // CoolingStr. Abs only changes negative values, and in that case intRemainSec is not
            // used.
            TimeSpan tsDiffTime = ARAP_ClientLogUpload.dtNextUpload.Subtract(dtNow);
            int intRemainSec = (int)Math.Floor(Math.Abs(tsDiffTime.TotalSeconds));

            if (tsDiffTime.TotalSeconds > 0)
            {
                UI_FeedbackWindow_ConfirmationRow_OkButton.Content = string.Format((Application.Current.FindResource("UI_FeedbackWindow_ConfirmationRow_OkButton_CoolingStr") as string), intRemainSec);
                UI_FeedbackWindow_ConfirmationRow_OkButton.IsEnabled = false;
                // The timer is kept in a static field so Closing can reach it; booWriteLog false
                // turns off per-tick logging.
                ARAP_Timer.dTimerUploadLogCooling = new ARAP_Timer.ARAP_DispatcherTimer("TimerLU");
                ARAP_Timer.dTimerUploadLogCooling.booWriteLog = false;
                ARAP_Timer.dTimerUploadLogCooling.Tick += EV_DTimerUploadLogCooling_Tick;
                ARAP_Timer.dTimerUploadLogCooling.DT_Start(ARAP_Timer.tsUploadLogCooling_Refresh);

            }
            else
            {
                UI_FeedbackWindow_ConfirmationRow_OkButton.Content = (Application.Current.FindResource("UI_FeedbackWindow_ConfirmationRow_OkButton_Str") as string);
                UI_FeedbackWindow_ConfirmationRow_OkButton.IsEnabled = true;
            }

            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "UserEvent: Open feedback window: Done\r\n\r\n");
        }

        /// <summary>
        /// The null check is needed because the timer only exists if the cooldown was active at
        /// load. Unhooking the handler keeps later ticks from touching this closed window.
        /// </summary>
        private void EV_FeedbackWindow_Closing(object sender, CancelEventArgs e)
        {
            if (ARAP_Timer.dTimerUploadLogCooling != null) { ARAP_Timer.dTimerUploadLogCooling.DT_Stop(); ARAP_Timer.dTimerUploadLogCooling.Tick -= EV_DTimerUploadLogCooling_Tick; }
        }

        private void EV_FeedbackWindow_Closed(object sender, EventArgs e)
        {
            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "UserEvent: Close feedback window: Start\r\n");
        }

        // UI Event
        private void EV_FeedbackWindow_ConfirmationRow_OkButton_Click(object sender, RoutedEventArgs e)
        {
            bool booCloseEventLog = false;
            // The text boxes are read at click time, so any edits made after opening are sent.
            strContactMethod = UI_FeedbackWindow_ContactSettingItem_ValueTextBox.Text;
            strUploadDesc = UI_FeedbackWindow_MessageSettingItem_ValueTextBox.Text;

            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "UserEvent: Send feedback: Start\r\n");
            this.Cursor = Cursors.Wait;
            UI_FeedbackWindow_ConfirmationRow_OkButton.Content = (Application.Current.FindResource("UI_FeedbackWindow_ConfirmationRow_OkButton_UploadingStr") as string);
            // Both buttons stay disabled after this; nothing in this window enables them again.
            UI_FeedbackWindow_ConfirmationRow_OkButton.IsEnabled = false;
            UI_FeedbackWindow_ConfirmationRow_CancelButton.IsEnabled = false;

            //Start flow
            ARAP_Logger.LG_AddEventLogN(ARAP_Logger.LogLevel.INFOR, 1, "EV: Raise FlowLU, parallel\r\n");
            booCloseEventLog = true;
            ARAP_FlowClientLogUpload clsFlowClientLogUpload = new ARAP_FlowClientLogUpload();
            // Passes the configured file count together with the captured contact and description.
            clsFlowClientLogUpload.MT_RunFlow(ARAP_ClientLogUpload.intClientLogUploadFileNum, strContactMethod, strUploadDesc);
            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "UserEvent: Send feedback: Done\r\n" + (booCloseEventLog ? string.Empty : "\r\n"));
        }

        private void EV_DTimerUploadLogCooling_Tick(object sender, EventArgs e)
        {
            // Stopping first makes each tick one-shot. The timer restarts below only while time
            // remains, so it stays stopped once OK is enabled. At 0.4 s left, TotalSeconds 0.4 > 0
            // shows "0" and ticks again.
            ARAP_Timer.dTimerUploadLogCooling.DT_Stop();
            DateTime dtNow = DateTime.Now;
            TimeSpan tsDiffTime = ARAP_ClientLogUpload.dtNextUpload.Subtract(dtNow);
            int intRemainSec = (int)Math.Floor(Math.Abs(tsDiffTime.TotalSeconds));

            if (tsDiffTime.TotalSeconds > 0)
            {
                UI_FeedbackWindow_ConfirmationRow_OkButton.Content = string.Format((Application.Current.FindResource("UI_FeedbackWindow_ConfirmationRow_OkButton_CoolingStr") as string), intRemainSec);
                UI_FeedbackWindow_ConfirmationRow_OkButton.IsEnabled = false;
                ARAP_Timer.dTimerUploadLogCooling.DT_Start(ARAP_Timer.tsUploadLogCooling_Refresh);
            }
            else
            {
                UI_FeedbackWindow_ConfirmationRow_OkButton.Content = (Application.Current.FindResource("UI_FeedbackWindow_ConfirmationRow_OkButton_Str") as string);
                UI_FeedbackWindow_ConfirmationRow_OkButton.IsEnabled = true;
            }
        }
    }
}
