using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using FontManagerClient;
using FontManagerClient.App_Code.Engine;
using FontManagerClient.App_Code.Module;
using FontManagerClient.App_Code.UI;

namespace FontManager.Tests.FormsClient
{
    // The test program's own entry: `mono FontManager.Tests.exe <job> [client switches]`, started by the tests
    // in a folder that holds a copy of the Windows Forms client. It starts the client as its user does
    // (Program.Main on this thread) and, from a second thread, works it through the client's own event
    // handlers as the clicks and keys of its user would reach them. What the client shows is written to stdout
    // as key=value lines.
    static class SettingsDriver
    {
        static Form_Main form;
        const BindingFlags ANY = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>
        /// Program.Main, and with it the Windows Forms message loop, runs on this thread, which
        /// Windows Forms needs to be STA.
        /// </summary>
        [STAThread]
        static int Main(string[] args)
        {
            // Each test's client has a folder of its own: the client's switch for more than one running copy
            // keeps other tests' clients on the machine from stopping this start.
            AR_Parameter.f_AppAllowDupStart = true;
            // args[0] is the job and must be present; the remaining arguments go to the client.
            if (args[0] == "debug")
            {
                // Form_Debug and the hidden test buttons are shown by these switches of the client's debug build.
                AR_Parameter.f_AppShowDebugForm = true;
                AR_Parameter.f_AppShowHiddenButton = true;
            }
            // A background thread, so it does not keep the process alive once the client's Main
            // returns. Any failure is reported as driver-error and ends the process with 70, which
            // the test sees both in the lines and in the exit code.
            var driver = new Thread(() =>
            {
                try { Drive(args[0]); }
                catch (Exception e) { Report("driver-error", e.ToString().Replace('\n', ' ')); Environment.Exit(70); }
            }) { IsBackground = true };
            driver.Start();
            // Returns only when the client's message loop ends. A process ended by the client's
            // own exit never reaches the return below.
            typeof(Program).GetMethod("Main", ANY).Invoke(null, new object[] { args.Skip(1).ToArray() });
            return 0;
        }

        static void Report(string key, object value)
        {
            Console.WriteLine(key + "=" + value);
            // Flushed per line, so a line already written reaches the test even when the process
            // ends straight after.
            Console.Out.Flush();
        }

        static void WaitFor(Func<bool> condition, string what, int seconds = 90)
        {
            // Polls every 100 ms: the default of 90 s is 900 checks. The TimeoutException is
            // reported by Main as driver-error, with what it waited for.
            for (int i = 0; i < seconds * 10; i++)
            {
                if (condition()) return;
                Thread.Sleep(100);
            }
            throw new TimeoutException(what);
        }

        /// <summary>
        /// form must be set by SignIn before any of these is used.
        /// </summary>
        static T On<T>(Func<T> f) { return (T)form.Invoke(f); }
        static void On(Action a) { form.Invoke(a); }
        /// <summary>
        /// Read by reflection on the calling thread. Properties of the control it returns are only
        /// touched inside On.
        /// </summary>
        static object Field(string name) { return typeof(Form_Main).GetField(name, ANY).GetValue(form); }
        static T Control<T>(string name) where T : Control { return (T)Field(name); }
        static T Found<T>(string name) where T : Control { return On(() => (T)form.Controls.Find(name, true).FirstOrDefault()); }
        static object Call(string method, params object[] args)
        {
            // Takes the first method with this name and this number of parameters. It runs through
            // Invoke, so a handler has finished before the next step, unlike a posted click.
            return On(() => typeof(Form_Main).GetMethods(ANY).First(m => m.Name == method && m.GetParameters().Length == args.Length).Invoke(form, args));
        }
        static System.Collections.Generic.IEnumerable<Control> All(Control parent)
        {
            // Depth first, each parent before its children.
            foreach (Control c in parent.Controls)
            {
                yield return c;
                foreach (Control d in All(c)) yield return d;
            }
        }
        /// <summary>
        /// The form is passed as the sender.
        /// </summary>
        static void Click(string handler) { Call(handler, form, EventArgs.Empty); }
        /// <summary>
        /// The key goes straight to the form's KeyDown handler, whatever control has focus.
        /// </summary>
        static void Key(Keys keys) { Call("Form_Main_KeyDown", form, new KeyEventArgs(keys)); }

        static bool BoxShown(AR_MessageBox.MsgBoxMode mode)
        {
            // The mask panel must be visible as well as the flag and the mode being set.
            return On(() => AR_MessageBox.f_messageBoxShowed && AR_MessageBox.enumMode == mode && Control<Panel>("MsgBox_MaskPanel").Visible);
        }

        // From the start to the main window: sign in with the stand-in server's account and answer the update box
        // with Later.
        static void SignIn()
        {
            // Also sets form, which every later step uses.
            WaitFor(() => (form = Application.OpenForms.OfType<Form_Main>().FirstOrDefault()) != null, "main form");
            // A later start is signed in already; with update notices off it goes on to the main window.
            Func<bool> ready = () => On(() => (bool)Field("f_FormReady") && !AR_MessageBox.f_messageBoxShowed);
            // A start can end in any of three states: the log-in box, the update box, or a ready
            // main window.
            WaitFor(() => BoxShown(AR_MessageBox.MsgBoxMode.MODE_LOGIN) || BoxShown(AR_MessageBox.MsgBoxMode.MODE_UPDATE) || ready(), "login box");
            if (BoxShown(AR_MessageBox.MsgBoxMode.MODE_LOGIN))
            {
                On(() =>
                {
                    Control<TextBox>("MsgBox_MemberEm_ValueTextBox").Text = "demo@fonts.example";
                    Control<TextBox>("MsgBox_MemberPw_ValueTextBox").Text = "demo1234";
                });
                Click("MsgBox_OkButton_Click");
            }
            WaitFor(() => BoxShown(AR_MessageBox.MsgBoxMode.MODE_UPDATE) || ready(), "update box");
            // No update box was shown, so no update-box line is written; the settings-show check
            // relies on that.
            if (ready()) return;
            // Read before Cancel closes the box.
            Report("update-box", On(() => Control<LinkLabel>("MsgBox_MsgContent_ContentLinkLabel").Text));
            Click("MsgBox_CancelButton_Click");
            WaitFor(ready, "main window ready");
        }

        static void Drive(string job)
        {
            switch (job)
            {
                case "settings-set": SettingsSet(); break;
                // Ctrl+3 opens the settings page (PageC) before reading it.
                case "settings-show": SignIn(); Key(Keys.Control | Keys.D3); SettingsShow(); DaysEmptied(); Click("MainForm_ContextMenuStrip_ByeToolStripMenuItem_Click"); break;
                case "selftest": SelfTest(); break;
                case "update": Update(); break;
                case "window": Window(); break;
                case "debug": Debug(); break;
            }
        }

        static void SettingsShow()
        {
            Report("language", AR_UserConfig.strLanguage);
            Report("culture", AR_Parameter.ciAppCulture.Name);
            Report("language-label", On(() => Control<Label>("PageC_Content_Language_NameLabel").Text));
            Report("language-index", On(() => Control<ComboBox>("PageC_Content_Language_ValueComboBox").SelectedIndex));
            Report("auto-clean", AR_UserConfig.booAutoCleanCache + "," + AR_UserConfig.intAutoCleanCacheDays);
            Report("auto-clean-days-box", On(() => Control<TextBox>("PageC_Content_CleanCache_Value2DaysTextBox").Text + "," + Control<TextBox>("PageC_Content_CleanCache_Value2DaysTextBox").Visible));
            Report("expiry", AR_UserConfig.booExpirationNotify + "," + AR_UserConfig.intExpirationNotifyDays);
            Report("update-notify", AR_UserConfig.booUpdateNotify);
            Report("proxy", AR_UserConfig.booUseSystemProxy + "," + (System.Net.WebRequest.DefaultWebProxy != null));
            Report("full-fonts", AR_UserConfig.booShowFullFonts);
            Report("stale-file-kept", System.IO.File.Exists(AR_Path.strDownloadDirPathN + "/stale.ttf"));
            Report("start-up", AR_UserConfig.booStartOnStartUp);
            Report("on-color", On(() => string.Join(",", new[] { "CleanCache_Value2Button", "ExpirationNotify_ValueButton", "UpdateNotify_ValueButton", "UseSystemProxy_ValueButton", "ShowFullFonts_ValueButton", "StartUp_ValueButton" }
                .Select(b => Control<Button>("PageC_Content_" + b).BackColor == AR_Parameter.colorBlue ? "on" : "off"))));
        }

        // Each day count's box emptied and left: the warning, and the box shows the last valid count again.
        static void DaysEmptied()
        {
            foreach (string box in new[] { "PageC_Content_CleanCache_Value2DaysTextBox", "PageC_Content_ExpirationNotify_ValueDaysTextBox" })
            {
                // Setting Text does not raise Leave, so the Leave handler is called next as a user
                // leaving the box would.
                On(() => Control<TextBox>(box).Text = "");
                Click("EV_" + box + "_Leave");
                Report(box, On(() => AR_MessageBox.f_messageBoxShowed + "," + Control<TextBox>(box).Text));
                // The warning is closed before the next box is emptied.
                Click("MsgBox_OkButton_Click");
            }
        }

        static void SettingsSet()
        {
            SignIn();
            Key(Keys.Control | Keys.D3);
            Report("page-c", On(() => Control<Panel>("PageC_Panel").Visible));
            SettingsShow();
            // Set on the UI thread; index 1 is the language the next start is expected to read as
            // zh-TW.
            On(() => Control<ComboBox>("PageC_Content_Language_ValueComboBox").SelectedIndex = 1);
            Report("language-label-now", On(() => Control<Label>("PageC_Content_Language_NameLabel").Text));
            Click("EV_PageC_Content_CleanCache_Value2Button_Click");
            On(() => Control<TextBox>("PageC_Content_CleanCache_Value2DaysTextBox").Text = "30");
            // The day count is taken when the box is left.
            Click("EV_PageC_Content_CleanCache_Value2DaysTextBox_Leave");
            Click("EV_PageC_Content_ExpirationNotify_ValueButton_Click");
            On(() => Control<TextBox>("PageC_Content_ExpirationNotify_ValueDaysTextBox").Text = "3");
            Click("EV_PageC_Content_ExpirationNotify_ValueDaysTextBox_Leave");
            Click("EV_PageC_Content_UpdateNotify_ValueButton_Click");
            Click("EV_PageC_Content_UseSystemProxy_ValueButton_Click");
            Click("EV_PageC_Content_ShowFullFonts_ValueButton_Click");
            // Start-up is on by default: the first press turns it off, the second on again. Any
            // warning is read, then closed before the next press.
            for (int i = 1; i <= 2; i++)
            {
                Click("EV_PageC_Content_StartUp_ValueButton_Click");
                Report("start-up-" + i, AR_UserConfig.booStartOnStartUp + "," + On(() => AR_MessageBox.f_messageBoxShowed ? Control<LinkLabel>("MsgBox_MsgContent_ContentLinkLabel").Text : "no warning"));
                if (On(() => AR_MessageBox.f_messageBoxShowed)) Click("MsgBox_OkButton_Click");
            }
            Click("EV_PageC_Content_CleanCache_Value1Button_Click");
            Report("stale-file-after-clean", System.IO.File.Exists(AR_Path.strDownloadDirPathN + "/stale.ttf"));
            // Written after the clean, so the next start, with auto-clean now on, is what removes
            // it.
            System.IO.File.WriteAllText(AR_Path.strDownloadDirPathN + "/stale.ttf", "for the next start");
            Click("MainForm_ContextMenuStrip_ByeToolStripMenuItem_Click");
        }

        static void SelfTest()
        {
            SignIn();
            Click("EV_PageC_Content_SelfTest_ValueButton_Click");
            Click("EV_MsgBoxST_Ok_Button_Click");
            // Waits up to 120 s, longer than the default.
            WaitFor(() => On(() => (int)Field("f_SelfTestStatus") == 3), "self test done", 120);
            for (int i = 1; i <= 3; i++)
            {
                // The labels are nested, so they are found by name plus the index 1 to 3 anywhere
                // under the form.
                Report("test" + i, Found<Label>(Form_Main_MsgBoxST_Layout.strName_MsgBoxST_Content_TestItem_Value_Label + i).Text);
            }
            Report("test-error", Found<Label>(Form_Main_MsgBoxST_Layout.strName_MsgBoxST_Content_ErrorMsg_Label).Text);
            // Cancel at the last step saves the report: the save dialog takes the file name the test gave.
            var save = new Thread(() =>
            {
                Form dialog = null;
                // The save dialog is recognised as a visible form, other than the main one, that
                // has an AcceptButton.
                WaitFor(() => (dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => !(f is Form_Main) && f.Visible && f.AcceptButton != null)) != null, "save dialog");
                dialog.Invoke((Action)(() =>
                {
                    // The file-name box is the combo box holding the proposed .enc name.
                    ComboBox name = All(dialog).OfType<ComboBox>().First(c => c.Text.EndsWith(".enc"));
                    Report("save-dialog-name", name.Text);
                    // FSETTINGS_REPORT is set by ClientFolder.Run, inside the test's home folder.
                    name.Text = Environment.GetEnvironmentVariable("FSETTINGS_REPORT");
                    ((Button)dialog.AcceptButton).PerformClick();
                }));
            });
            save.Start();
            Click("EV_MsgBoxST_Cancel_Button_Click");
            save.Join();
            Report("saved", "yes");
            // OK closes the self-test box; the test expects status 0 afterwards.
            Click("EV_MsgBoxST_Ok_Button_Click");
            Report("self-test-open", On(() => (int)Field("f_SelfTestStatus")));
            Click("MainForm_ContextMenuStrip_ByeToolStripMenuItem_Click");
        }

        // Later at the start, then the About page's check: the update box, OK, and the client hands over to the
        // updater.
        static void Update()
        {
            SignIn();
            Key(Keys.Control | Keys.D2);
            Report("about-version-note", On(() => Control<Label>("PageA_Content2_AppVer_NoteLabel").Text));
            Click("EV_PageA_Content1_CheckUpdateButton_Click");
            WaitFor(() => BoxShown(AR_MessageBox.MsgBoxMode.MODE_UPDATE), "update box");
            Report("manual-update-box", On(() => Control<LinkLabel>("MsgBox_MsgContent_ContentLinkLabel").Text));
            // After OK the client hands over to the updater and may end, so nothing is read
            // afterwards.
            Click("MsgBox_OkButton_Click");
        }

        static void Window()
        {
            SignIn();
            Key(Keys.Control | Keys.D1);
            Report("ctrl1", On(() => Control<Panel>("PageN_Panel").Visible));
            Key(Keys.Escape);
            Report("esc", On(() => Control<Panel>("PageN_Panel").Visible));
            Key(Keys.Control | Keys.D2);
            Report("ctrl2", On(() => Control<Panel>("PageA_Panel").Visible));
            Key(Keys.Control | Keys.D4);
            Report("ctrl4", On(() => Control<Panel>("PageO_Panel").Visible + "," + Control<Panel>("PageA_Panel").Visible));
            // An order's detail page: Enter closes it, back to the list.
            Panel order = On(() => Control<Panel>("PageO_Content_Panel").Controls.OfType<Panel>().First(p => p.Name != Form_Main_PageO_Layout.strName_PageO_Content_Item_Panel));
            // The order panel itself is the sender, as a click on it would give.
            Call("EV_PageO_Content_Item_MouseUp", order, new MouseEventArgs(MouseButtons.Left, 1, 2, 2, 0));
            Report("order-detail", On(() => Control<Panel>("PageOD_Panel").Visible));
            Key(Keys.Return);
            Report("enter", On(() => Control<Panel>("PageOD_Panel").Visible + "," + Control<Panel>("PageO_Panel").Visible));
            // The close button hides the window to the tray; the tray menu's Open shows it again.
            Call("Header_SystemBar_CloseButtonPanel_MouseUp", form, new MouseEventArgs(MouseButtons.Left, 1, 2, 2, 0));
            Report("closed-to-tray", On(() => form.Visible + "," + AR_Parameter.f_MainFormShowed + "," + ((NotifyIcon)Field("MainForm_NotifyIcon")).Visible));
            Click("MainForm_ContextMenuStrip_OpenToolStripMenuItem_Click");
            Report("opened", On(() => form.Visible));
            // Exit: the closing overlay while the fonts are unloaded, then the process ends (the overlay is read
            // as it is shown, for the end may come at once).
            On(() => form.ControlAdded += (sender, e) =>
            {
                if (e.Control.Name == Form_Main_MsgBoxPC_Layout.strName_MsgBoxPC_Mask_Panel)
                {
                    e.Control.VisibleChanged += (s2, e2) => Report("closing", All(e.Control).OfType<Label>().First(l => l.Name == Form_Main_MsgBoxPC_Layout.strName_MsgBoxPC_Title_Label).Text);
                }
            });
            Click("MainForm_ContextMenuStrip_ByeToolStripMenuItem_Click");
        }

        static void Debug()
        {
            SignIn();
            Form debug = null;
            WaitFor(() => (debug = Application.OpenForms.OfType<Form_Debug>().FirstOrDefault()) != null, "debug form");
            // Controls[name] looks only among the debug form's direct children; the read runs on
            // that form's thread.
            Func<string, string> text = name => (string)debug.Invoke((Func<string>)(() => debug.Controls[name].Text));
            WaitFor(() => text("textBox_Debug_Log").Contains("Main: Set timer: Update in"), "log in the debug form");
            // The label shows the next update check as local HH:mm:ss; waiting for it means the
            // timers are already set.
            WaitFor(() => text("label_Debug_data").Contains(Form_Debug.dtNextTimerTick_CheckUpdate.ToLocalTime().ToString("HH:mm:ss")), "timers in the debug form");
            Report("debug-timers", text("label_Debug_data").Replace('\n', '|'));
            // Round-trip format ("o") so the test can parse the time back exactly.
            Report("debug-update-at", Form_Debug.dtNextTimerTick_CheckUpdate.ToString("o"));
            Report("debug-license-at", Form_Debug.dtNextTimerTick_CheckLicense.ToString("o"));
            Report("test-buttons", On(() => Control<Button>("button_Debug_ShowMessageBox1").Visible + "," + Control<Button>("button_Debug_ShowMessageBox2").Visible));
            Click("button_Show_MessageBox1_Click");
            WaitFor(() => On(() => AR_MessageBox.f_messageBoxShowed), "test message box 1");
            Report("test-box1", On(() => AR_MessageBox.enumMode + ":" + Control<LinkLabel>("MsgBox_MsgContent_ContentLinkLabel").Text));
            Click("MsgBox_OkButton_Click");
            // The worker logs the answer it got; the debug form shows it.
            WaitFor(() => text("textBox_Debug_Log").Contains("MsgBoxResult = ok"), "test message box 1 answered");
            Click("button_Show_MessageBox2_Click");
            WaitFor(() => On(() => AR_MessageBox.f_messageBoxShowed), "test message box 2");
            Report("test-box2", On(() => AR_MessageBox.enumMode + ":" + Control<LinkLabel>("MsgBox_MsgContent_ContentLinkLabel").Text));
            Click("MsgBox_OkButton_Click");
            WaitFor(() => text("textBox_Debug_Log").Contains("Flow: Working(part 2)"), "test message box 2 closed");
            Click("MainForm_ContextMenuStrip_ByeToolStripMenuItem_Click");
        }
    }
}
