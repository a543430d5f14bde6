using System;
using System.IO;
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
    // A new user's session of the Windows Forms client against the stub server (stubs/FontServer, a process on a free
    // port, killed after): Program.Main's start-up in this process, in a folder of its own, the main form on the tests'
    // UI thread (UiThread); the user logs in and puts off the update the server offers. The tests then click as the user does.
    public sealed class PagesSession : IDisposable
    {
        public readonly FontsServer Server = new FontsServer();
        public string Dir;
        internal Form_Main Form;
        ManualResetEvent ui;

        public PagesSession()
        {
            try { Start(); }
            catch { Dispose(); throw; }
        }

        void Start()
        {
            Dir = FontsClient.Start(Server);
            Open();
            FontsClient.Wait(() => Box() != null && Launcher() == Form_Launcher.launchResult.LOGIN, 120, "the log-in box");
            Ui(() =>
            {
                FontsClient.Get<TextBox>(Form, "MsgBox_MemberEm_ValueTextBox").Text = "demo@fonts.example";
                FontsClient.Get<TextBox>(Form, "MsgBox_MemberPw_ValueTextBox").Text = "demo1234";
            });
            Click("MsgBox_OkButton_Click");
            // The server offers a newer version: "later".
            FontsClient.Wait(() => Box() != null && AR_MessageBox.enumMode == AR_MessageBox.MsgBoxMode.MODE_UPDATE, 120, "the update offer");
            Click("MsgBox_CancelButton_Click");
            FontsClient.Wait(() => Launcher() == Form_Launcher.launchResult.FINISHED && Box() == null, 120, "the launcher to finish");
            WaitWorker();
        }

        // Program.Main's Application.Run(new Form_Main()).
        public void Open()
        {
            Form = FontsClient.Open(out ui);
            FontsClient.Wait(() => Form.IsHandleCreated, 60, "the main form's window");
        }

        // The program ends (its timers stopped, its window gone); its files stay.
        public void Close()
        {
            Ui(() =>
            {
                foreach (FieldInfo f in typeof(Form_Main).GetFields(FontsClient.ALL).Where(f => f.FieldType == typeof(System.Windows.Forms.Timer)))
                    ((System.Windows.Forms.Timer)f.GetValue(Form)).Enabled = false;
                Form.Hide();
                Application.ExitThread();
            });
            ui.WaitOne(30000);
        }

        public T Ui<T>(Func<T> f) { return (T)Form.Invoke(f); }
        public void Ui(Action a) { Form.Invoke(a); }

        public object Call(string name, params object[] args) { return Ui(() => FontsClient.Call(Form, name, args)); }

        // A click whose handler may wait on a worker: posted, not waited for.
        public void Click(string handler)
        {
            Form.BeginInvoke((Action)(() => typeof(Form_Main).GetMethod(handler, FontsClient.ALL).Invoke(Form, new object[] { null, EventArgs.Empty })));
        }

        public T Field<T>(string name) { return Ui(() => FontsClient.Get<T>(Form, name)); }

        public Control Find(string name) { return Ui(() => Form.Controls.Find(name, true).FirstOrDefault()); }

        public Form_Launcher.launchResult Launcher()
        {
            return Ui(() => Form.formLauncher == null ? Form_Launcher.launchResult.EMPTY : Form.formLauncher.enumLauncherResult);
        }

        // The text of the message box on show, or null.
        public string Box()
        {
            return Ui(() => AR_MessageBox.f_messageBoxShowed && !Form.formLauncher.Visible ? FontsClient.Get<Control>(Form, "MsgBox_MsgContent_ContentLinkLabel").Text : null);
        }

        // Waits for a message box, answers it with OK (or Yes) and gives its text.
        public string ClickOk(int seconds = 60)
        {
            string text = null;
            FontsClient.Wait(() => (text = Box()) != null, seconds, "a message box");
            Click("MsgBox_OkButton_Click");
            FontsClient.Wait(() => Box() == null, seconds, "the message box to close");
            return text;
        }

        public void WaitWorker(int seconds = 120)
        {
            FontsClient.Wait(() => Ui(() => !AR_Parameter.Lock_BgThreadRunning && AR_AsyncWork.enumFlowMode == AR_AsyncWork.flowMode.NONE && (AR_AsyncWork.threadWorker == null || !AR_AsyncWork.threadWorker.IsAlive)), seconds, "the worker");
        }

        public void Dispose()
        {
            try { if (Form != null) Close(); } catch { }
            Server.Dispose();
            try { Directory.Delete(Dir, true); } catch { }
        }
    }
}
