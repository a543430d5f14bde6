using System;
using System.Collections.Generic;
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
using Xunit.Abstractions;
using Xunit.Sdk;

namespace FontManager.Tests.FormsClient
{
    // The Windows Forms client keeps its state in static classes, so every test that runs its code in this process
    // belongs to this one collection and runs alone.
    [CollectionDefinition("FormsClient", DisableParallelization = true)]
    public class FontsCollection { }

    // Runs the tests of a class in the order of their names (Job1_..., Job2_...): the jobs follow one user's session.
    public class FontsByNameOrderer : ITestCaseOrderer
    {
        public IEnumerable<TTestCase> OrderTestCases<TTestCase>(IEnumerable<TTestCase> testCases) where TTestCase : ITestCase
        {
            return testCases.OrderBy(t => t.TestMethod.Method.Name, StringComparer.Ordinal);
        }
    }

    // The stub font server (stubs/FontServer), started as a process on a free port of 127.0.0.1 and killed after.
    public sealed class FontsServer : IDisposable
    {
        public readonly int Port = FreePort();
        public string Base { get { return "http://127.0.0.1:" + Port; } }
        Process process;

        public FontsServer() { Start(); }

        public static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        static string Exe { get { return TestProcess.Exe(Path.Combine("stubs", "FontServer"), "FontServer.exe"); } }

        public void Start()
        {
            var psi = new ProcessStartInfo("mono", "\"" + Exe + "\" " + Port)
            { UseShellExecute = false, RedirectStandardOutput = true };
            process = Process.Start(psi);
            string line;
            while ((line = process.StandardOutput.ReadLine()) != null && !line.StartsWith("FontServer listening")) { }
            if (line == null) { Stop(); throw new InvalidOperationException("the stub font server did not start"); }
            Process p = process;
            new Thread(() => { try { while (p.StandardOutput.ReadLine() != null) { } } catch { } }) { IsBackground = true }.Start();
        }

        // Writes the ServerConfig.enc of the client exe at that path with the client's own code (as the README does).
        public void WriteServerConfig(string clientExe)
        {
            string output;
            Assert.Equal(0, TestProcess.RunMono(Exe, null, out output, Port.ToString(), "/WriteServerConfig", clientExe));
        }

        // Ends the server: everything it kept in memory (signed-in devices, purchases, trials) is gone.
        public void Stop()
        {
            if (process == null) return;
            try { process.Kill(); process.WaitForExit(); } catch { }
            process.Dispose();
            process = null;
        }

        public string Post(string path, string body)
        {
            using (var wc = new WebClient())
            {
                wc.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
                return wc.UploadString(Base + path, body);
            }
        }

        public string State()
        {
            using (var wc = new WebClient()) return wc.DownloadString(Base + "/test/state");
        }

        public void Dispose() { Stop(); }
    }

    // Runs the client's own start-up (Program.Main without the message loop) in this process, in a folder of its own:
    // the client keeps its data beside its exe, so its folders are moved from the test output to that folder.
    // Its contacts file and its server settings (pointing at the given stub server) are put there as a copy ships them.
    static class FontsClient
    {
        public const BindingFlags ALL = BindingFlags.Static | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        static bool booUiFontRegistered;

        public static string Start(FontsServer server)
        {
            string dir = Path.Combine(Path.GetTempPath(), "fonts-client-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);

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
            Relocate(dir);
            File.Copy(Path.Combine(Path.GetDirectoryName(typeof(FontsClient).Assembly.Location), AR_Parameter.strContactInfoFileName), AR_Path.strContactInfoFilePath);
            File.Copy(typeof(AR_Parameter).Assembly.Location, Path.Combine(dir, "FontManagerClient.exe"));
            server.WriteServerConfig(Path.Combine(dir, "FontManagerClient.exe"));
            AR_AsyncWork.AW_LoadServerConfig();
            AR_Path.PA_InitNetworkPath();
            AR_AsyncWork.AW_InitUserConfig();
            AR_AsyncWork.AW_SaveUserConfig();
            return dir;
        }

        // Program.Main's Application.Run(new Form_Main()), on the tests' UI thread; `ended` is set when its loop ends.
        public static Form_Main Open(out ManualResetEvent ended)
        {
            Form_Main form = null;
            var ready = new ManualResetEvent(false);
            ended = UiThread.Start(() =>
            {
                form = new Form_Main();
                ready.Set();
                Application.Run(form);
            });
            ready.WaitOne();
            return form;
        }

        // Every AR_Path value under the exe's folder or the temp folder is moved under dir.
        static void Relocate(string dir)
        {
            string app = AR_Path.strAppDirPathN, tmp = AR_Path.strTmpDirPath;
            foreach (FieldInfo f in typeof(AR_Path).GetFields(BindingFlags.Static | BindingFlags.Public).Where(f => f.FieldType == typeof(string)))
            {
                string v = (string)f.GetValue(null);
                if (string.IsNullOrEmpty(v)) continue;
                if (v.StartsWith(app)) f.SetValue(null, dir + v.Substring(app.Length));
                else if (v.StartsWith(tmp)) f.SetValue(null, Path.Combine(dir, "tmp") + Path.DirectorySeparatorChar + v.Substring(tmp.Length));
            }
            foreach (string d in new[] { AR_Path.strSecretDirPathN, AR_Path.strDownloadDirPathN, AR_Path.strUserDataDirPathN, AR_Path.strLogDirPathN })
                Directory.CreateDirectory(d);
        }

        public static object Call(object target, string name, params object[] args)
        {
            Type t = target as Type ?? target.GetType();
            MethodInfo m = t.GetMethods(ALL).First(x => x.Name == name && x.GetParameters().Length == args.Length);
            try { return m.Invoke(target is Type ? null : target, args); }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
        }

        public static T Get<T>(object target, string name)
        {
            return (T)target.GetType().GetField(name, ALL).GetValue(target);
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

        // The font list entry (FontInfo) of a font id, as the client holds it.
        public static System.Xml.XmlNode Font(string id)
        {
            return AR_FontList.xdFontListDoc.ChildNodes[0].ChildNodes.Cast<System.Xml.XmlNode>()
                .First(n => n.Attributes[AR_FontList.FONTLIST_ATTR_FONTID].Value == id);
        }
    }

    // Answers the message boxes a worker thread asks (AR_MessageBox), as the main form's listener does, and keeps
    // their texts. Used where a test runs a worker method without the main form.
    sealed class FontsMessageBoxAnswerer : IDisposable
    {
        public readonly List<string> Texts = new List<string>();
        public AR_MessageBox.MsgBoxResult Answer = AR_MessageBox.MsgBoxResult.RESULT_OK;
        volatile bool stop;
        readonly Thread thread;

        public FontsMessageBoxAnswerer()
        {
            thread = new Thread(() =>
            {
                while (!stop)
                {
                    if (AR_MessageBox.enumMessageStatus == AR_MessageBox.MsgBoxStatus.STATUS_ASKING)
                    {
                        lock (Texts) Texts.Add(AR_MessageBox.strMessageText);
                        AR_MessageBox.enumMessageResult = Answer;
                        AR_MessageBox.enumMessageStatus = AR_MessageBox.MsgBoxStatus.STATUS_DONE;
                    }
                    else if (AR_MessageBox.enumMessageStatus == AR_MessageBox.MsgBoxStatus.STATUS_TIMEOUT)
                    {
                        AR_MessageBox.enumMessageStatus = AR_MessageBox.MsgBoxStatus.STATUS_EMPTY;
                    }
                    Thread.Sleep(20);
                }
            }) { IsBackground = true };
            thread.Start();
        }

        public void Dispose() { stop = true; thread.Join(); }
    }
}
