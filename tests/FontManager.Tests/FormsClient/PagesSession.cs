using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using FontManagerClient;
using FontManagerClient.App_Code.Engine;
using FontManagerClient.App_Code.Module;
using FontManagerClient.App_Code.UI;
using Xunit;

namespace FontManager.Tests.FormsClient
{
    // A new user's session of the Windows Forms client against the stub server (stubs/FontServer, a process on a free
    // port, killed after): Program.Main's start-up in this process, in a folder of its own, the main form on the tests'
    // UI thread (UiThread); the user logs in and puts off the update the server offers. The tests then click as the user does.
    public sealed class PagesSession : IDisposable
    {
        public const BindingFlags ALL = BindingFlags.Static | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        static bool booUiFontRegistered;
        public int Port;
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "pages-client-" + Guid.NewGuid().ToString("N"));
        Process server;
        internal Form_Main Form;
        ManualResetEvent ui;

        public PagesSession()
        {
            try { Start(); }
            catch { Dispose(); throw; }
        }

        void Start()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            server = Process.Start(new ProcessStartInfo("mono", "\"" + TestProcess.Exe(Path.Combine("stubs", "FontServer"), "FontServer.exe") + "\" " + Port)
            { UseShellExecute = false, RedirectStandardOutput = true });
            string line;
            while ((line = server.StandardOutput.ReadLine()) != null && !line.StartsWith("FontServer listening")) { }
            Assert.NotNull(line);
            new Thread(() => server.StandardOutput.ReadToEnd()) { IsBackground = true }.Start();

            Directory.CreateDirectory(Dir);
            AR_Parameter.PM_SetUiLanguageBySystem();
            if (!booUiFontRegistered)
            {
                AR_Parameter.PM_RegisterUiFont(FontManagerClient.Properties.Resources.arudjingxiheig30md_1);
                booUiFontRegistered = true;
            }
            AR_Parameter.PM_InitUiFont(0);
            // This test process is no start of the program: copies of it that other tests run on this machine don't count.
            AR_Parameter.f_AppAllowDupStart = true;
            Assert.True(AR_Parameter.PM_Init() >= 0);
            // The client keeps its files beside its exe: every such path goes to this session's folder.
            string app = AR_Path.strAppDirPathN, tmp = AR_Path.strTmpDirPath;
            foreach (FieldInfo f in typeof(AR_Path).GetFields(BindingFlags.Static | BindingFlags.Public).Where(f => f.FieldType == typeof(string)))
            {
                string v = (string)f.GetValue(null);
                if (string.IsNullOrEmpty(v)) continue;
                if (v.StartsWith(app)) f.SetValue(null, Dir + v.Substring(app.Length));
                else if (v.StartsWith(tmp)) f.SetValue(null, Path.Combine(Dir, "tmp") + Path.DirectorySeparatorChar + v.Substring(tmp.Length));
            }
            foreach (string d in new[] { AR_Path.strSecretDirPathN, AR_Path.strDownloadDirPathN, AR_Path.strUserDataDirPathN, AR_Path.strLogDirPathN })
                Directory.CreateDirectory(d);
            File.Copy(Path.Combine(Path.GetDirectoryName(typeof(PagesSession).Assembly.Location), AR_Parameter.strContactInfoFileName), AR_Path.strContactInfoFilePath);
            File.Copy(typeof(AR_Parameter).Assembly.Location, Path.Combine(Dir, "FontManagerClient.exe"));
            string output;
            Assert.Equal(0, TestProcess.RunMono(TestProcess.Exe(Path.Combine("stubs", "FontServer"), "FontServer.exe"), null, out output,
                Port.ToString(), "/WriteServerConfig", Path.Combine(Dir, "FontManagerClient.exe")));
            AR_AsyncWork.AW_LoadServerConfig();
            AR_Path.PA_InitNetworkPath();
            AR_AsyncWork.AW_InitUserConfig();
            AR_AsyncWork.AW_SaveUserConfig();

            Open();
            Wait(() => Box() != null && Launcher() == Form_Launcher.launchResult.LOGIN, 120, "the log-in box");
            Ui(() =>
            {
                Get<TextBox>(Form, "MsgBox_MemberEm_ValueTextBox").Text = "demo@fonts.example";
                Get<TextBox>(Form, "MsgBox_MemberPw_ValueTextBox").Text = "demo1234";
            });
            Click("MsgBox_OkButton_Click");
            // The server offers a newer version: "later".
            Wait(() => Box() != null && AR_MessageBox.enumMode == AR_MessageBox.MsgBoxMode.MODE_UPDATE, 120, "the update offer");
            Click("MsgBox_CancelButton_Click");
            Wait(() => Launcher() == Form_Launcher.launchResult.FINISHED && Box() == null, 120, "the launcher to finish");
            WaitWorker();
        }

        // Program.Main's Application.Run(new Form_Main()).
        public void Open()
        {
            var ready = new ManualResetEvent(false);
            ui = UiThread.Start(() =>
            {
                Form = new Form_Main();
                ready.Set();
                Application.Run(Form);
            });
            ready.WaitOne();
            Wait(() => Form.IsHandleCreated, 60, "the main form's window");
        }

        // The program ends (its timers stopped, its window gone); its files stay.
        public void Close()
        {
            Ui(() =>
            {
                foreach (FieldInfo f in typeof(Form_Main).GetFields(ALL).Where(f => f.FieldType == typeof(System.Windows.Forms.Timer)))
                    ((System.Windows.Forms.Timer)f.GetValue(Form)).Enabled = false;
                Form.Hide();
                Application.ExitThread();
            });
            ui.WaitOne(30000);
        }

        public T Ui<T>(Func<T> f) { return (T)Form.Invoke(f); }
        public void Ui(Action a) { Form.Invoke(a); }

        public object Call(string name, params object[] args)
        {
            return Ui(() =>
            {
                MethodInfo m = typeof(Form_Main).GetMethods(ALL).First(x => x.Name == name && x.GetParameters().Length == args.Length);
                try { return m.Invoke(Form, args); }
                catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
            });
        }

        // A click whose handler may wait on a worker: posted, not waited for.
        public void Click(string handler)
        {
            Form.BeginInvoke((Action)(() => typeof(Form_Main).GetMethod(handler, ALL).Invoke(Form, new object[] { null, EventArgs.Empty })));
        }

        public static T Get<T>(object target, string name)
        {
            return (T)target.GetType().GetField(name, ALL).GetValue(target);
        }

        public T Field<T>(string name) { return Ui(() => Get<T>(Form, name)); }

        public Control Find(string name) { return Ui(() => Form.Controls.Find(name, true).FirstOrDefault()); }

        public Form_Launcher.launchResult Launcher()
        {
            return Ui(() => Form.formLauncher == null ? Form_Launcher.launchResult.EMPTY : Form.formLauncher.enumLauncherResult);
        }

        // The text of the message box on show, or null.
        public string Box()
        {
            return Ui(() => AR_MessageBox.f_messageBoxShowed && !Form.formLauncher.Visible ? Get<Control>(Form, "MsgBox_MsgContent_ContentLinkLabel").Text : null);
        }

        // Waits for a message box, answers it with OK (or Yes) and gives its text.
        public string ClickOk(int seconds = 60)
        {
            string text = null;
            Wait(() => (text = Box()) != null, seconds, "a message box");
            Click("MsgBox_OkButton_Click");
            Wait(() => Box() == null, seconds, "the message box to close");
            return text;
        }

        public void WaitWorker(int seconds = 120)
        {
            Wait(() => Ui(() => !AR_Parameter.Lock_BgThreadRunning && AR_AsyncWork.enumFlowMode == AR_AsyncWork.flowMode.NONE && (AR_AsyncWork.threadWorker == null || !AR_AsyncWork.threadWorker.IsAlive)), seconds, "the worker");
        }

        public static void Wait(Func<bool> done, int seconds, string what)
        {
            var sw = Stopwatch.StartNew();
            while (!done())
            {
                if (sw.Elapsed.TotalSeconds > seconds) throw new TimeoutException("waited " + seconds + " s for " + what);
                Thread.Sleep(100);
            }
        }

        public string Post(string path, string body)
        {
            using (var wc = new WebClient())
            {
                wc.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
                return wc.UploadString("http://127.0.0.1:" + Port + path, body);
            }
        }

        public string State()
        {
            using (var wc = new WebClient()) return wc.DownloadString("http://127.0.0.1:" + Port + "/test/state");
        }

        public void Dispose()
        {
            try { if (Form != null) Close(); } catch { }
            try { if (server != null) { server.Kill(); server.WaitForExit(); } } catch { }
            try { Directory.Delete(Dir, true); } catch { }
        }
    }
}
