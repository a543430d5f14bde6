using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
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
    sealed class FontsServer : IDisposable
    {
        public readonly int Port;
        public string Base { get { return "http://127.0.0.1:" + Port; } }
        Process process;

        public FontsServer()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Start();
        }

        public void Start()
        {
            var psi = new ProcessStartInfo("mono", "\"" + TestProcess.Exe(Path.Combine("stubs", "FontServer"), "FontServer.exe") + "\" " + Port)
            { UseShellExecute = false, RedirectStandardOutput = true };
            process = Process.Start(psi);
            string line;
            while ((line = process.StandardOutput.ReadLine()) != null && !line.StartsWith("FontServer listening")) { }
            if (line == null) { Stop(); throw new InvalidOperationException("the stub font server did not start"); }
            Process p = process;
            new Thread(() => { try { while (p.StandardOutput.ReadLine() != null) { } } catch { } }) { IsBackground = true }.Start();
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
            // PM_Init's steps, without its check for other copies of the client running on this machine.
            Assert.True(AR_Path.PA_InitPath() >= 0);
            Relocate(dir);
            Assert.Equal(0, AR_Logger.LG_StartLogger());
            Assert.Equal(0, AR_Parameter.PM1_GetClientVersion());
            Assert.True(FontManagerClient.App_Code.Lib.AR_DeviceInfo.DI_GetDeviceInformation() >= 0);

            // The server writes the client's ServerConfig.enc with the client's own code (as the README does).
            File.Copy(typeof(AR_Parameter).Assembly.Location, Path.Combine(dir, "FontManagerClient.exe"));
            string output;
            Assert.Equal(0, TestProcess.RunMono(TestProcess.Exe(Path.Combine("stubs", "FontServer"), "FontServer.exe"), null, out output,
                server.Port.ToString(), "/WriteServerConfig", Path.Combine(dir, "FontManagerClient.exe")));
            AR_AsyncWork.AW_LoadServerConfig();
            AR_Path.PA_InitNetworkPath();
            AR_AsyncWork.AW_InitUserConfig();
            AR_AsyncWork.AW_SaveUserConfig();
            return dir;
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
            catch (TargetInvocationException e) { throw e.InnerException; }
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

        public static int Index(string id)
        {
            return AR_FontList.xdFontListDoc.ChildNodes[0].ChildNodes.Cast<System.Xml.XmlNode>().ToList().IndexOf(Font(id));
        }
    }

    // Answers the message boxes a worker thread asks (AR_MessageBox), as the main form's listener does, and keeps
    // their texts. Used where a test runs a worker method without the main form.
    sealed class FontsMessageBoxAnswerer : IDisposable
    {
        public readonly List<string> Texts = new List<string>();
        public AR_MessageBox.MsgBoxResult Answer = AR_MessageBox.MsgBoxResult.RESULT_OK;
        public string Password;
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
                        if (Password != null) AR_MessageBox.strMessageMemberPw = Password;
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
