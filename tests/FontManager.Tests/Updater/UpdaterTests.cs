using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using FontManager.Tests.FormsClient;
using FontManagerUpdater;
using Xunit;

namespace FontManager.Tests.Updater
{
    [CollectionDefinition("Updater", DisableParallelization = true)]
    public class UpdaterCollection : ICollectionFixture<FontsServer> { }

    // The updater's jobs against the stub server: the update as a user starts it, and its error boxes and
    // languages through Form_Main run in this process (under xvfb-run).
    [Collection("Updater")]
    public class UpdaterTests : IDisposable
    {
        readonly FontsServer server;
        readonly string temp = Path.Combine(Path.GetTempPath(), "updater-" + Guid.NewGuid().ToString("N"));

        public UpdaterTests(FontsServer server)
        {
            this.server = server;
            Directory.CreateDirectory(temp);
        }

        public void Dispose() { Directory.Delete(temp, true); }

        string UpdateApiUrl { get { return server.Base + "/WebApi/api/update/pack"; } }

        [Fact]
        public void Update_fetches_and_unpacks_the_pack_copies_it_stops_the_client_and_restarts_it()
        {
            foreach (string f in Directory.GetFiles(Path.GetDirectoryName(TestProcess.Exe("003_FontManagerUpdater", "x")))) File.Copy(f, Path.Combine(temp, Path.GetFileName(f)));
            // the client: a running process named FontManagerClient, and an exe that records how it was started
            File.Copy("/bin/sleep", Path.Combine(temp, "FontManagerClient"));
            File.WriteAllText(Path.Combine(temp, "FontManagerClient.exe"), "#!/bin/sh\necho \"$@\" > \"$(dirname \"$0\")/started.txt\"\n");
            // its own pid namespace, so the updater sees (and stops) only this client
            string script = "chmod +x FontManagerClient FontManagerClient.exe; ./FontManagerClient 60 & c=$!; sleep 0.3; "
                + "timeout 30 mono FontManagerUpdater.exe \"$0\" language=en client=1.0.0.1; echo updater=$?; wait $c; echo client=$?; "
                + "for i in $(seq 50); do [ -f started.txt ] && break; sleep 0.1; done";
            string stdout;
            int rc = Run(temp, out stdout, "unshare", "--pid", "--fork", "--mount-proc", "sh", "-c", script, UpdateApiUrl);

            Assert.True(rc == 0, stdout);
            Assert.Contains("updater=0", stdout);
            Assert.Contains("client=137", stdout); // killed
            Assert.Equal("-updateSuccess", File.ReadAllText(Path.Combine(temp, "started.txt")).Trim());
            string pack = Path.Combine(TestProcess.RepoRoot, "stubs", "FontServer", "data", "updatepack");
            foreach (string f in Directory.GetFiles(pack, "*", SearchOption.AllDirectories))
                Assert.Equal(File.ReadAllText(f), File.ReadAllText(Path.Combine(temp, f.Substring(pack.Length + 1))));
            Assert.False(Directory.Exists(Path.Combine(temp, "UpdatePackTmpDir")));
        }

        [Theory]
        [InlineData("none", 0, null)]
        [InlineData("closed port", 1, "UR_12")]
        [InlineData("not json", 1, "UR_14")]
        [InlineData("no address", 1, "UR_15")]
        [InlineData("missing pack", 2, "UR_21")]
        [InlineData("refused", 1, "UR_15")]
        public void Error_shows_the_step_text_with_the_code(string kind, int step, string code)
        {
            HttpListener listener = null;
            string[] argv;
            if (kind == "none") argv = new string[0];
            else if (kind == "closed port") argv = new[] { "http://127.0.0.1:" + FontsServer.FreePort() + "/WebApi/api/update/pack", "client=1.0.0.1" };
            else if (kind == "not json") argv = new[] { server.Base + "/download/FontManagerUpdater.exe", "client=1.0.0.1" };
            else if (kind == "no address") argv = new[] { UpdateApiUrl, "client=99.0.0.0" }; // up to date: no address
            else
            {
                // the stub server only links packs it has: this one answers with a link to a pack it lacks,
                // or refuses with an error code beside the link
                string url = "http://127.0.0.1:" + FontsServer.FreePort() + "/";
                listener = new HttpListener();
                listener.Prefixes.Add(url);
                listener.Start();
                listener.BeginGetContext(ar =>
                {
                    var ctx = listener.EndGetContext(ar);
                    byte[] body = Encoding.UTF8.GetBytes("{\"error_code\":\"" + (kind == "refused" ? "1" : "0") + "\",\"error_msg\":\"\",\"address\":\"" + server.Base + "/download/none.zip\"}");
                    ctx.Response.OutputStream.Write(body, 0, body.Length);
                    ctx.Response.Close();
                }, null);
                argv = new[] { url, "client=1.0.0.1" };
            }

            List<string> boxes = RunForm("en-US", argv.Length == 0 ? argv : argv.Concat(new[] { "language=en" }).ToArray());
            if (listener != null) listener.Close();

            string expected = code == null
                ? AR_UpdaterFunctions.UR_GetStringFromResource("UpdateStep_Error0", new string[0], "en")
                : AR_UpdaterFunctions.UR_GetStringFromResource("UpdateStep_Error" + step, new[] { code }, "en");
            Assert.NotEqual(string.Empty, expected);
            Assert.Equal(new[] { expected }, boxes);
            if (code != null) Assert.Contains(code, boxes[0]);
        }

        // The shell's unzip (AR_Compression): a pack that is no archive fails the copy, and the unzip says so.
        [Fact]
        public void Decompress_of_a_corrupt_pack_fails()
        {
            string pack = Path.Combine(temp, "pack.zip");
            File.WriteAllText(pack, "not a zip");
            TextReader stdin = Console.In;
            Console.SetIn(new StringReader("\n"));      // its error asks for ENTER
            try { Assert.Equal(-1, AR_Global.AR_Decompress(pack, Path.Combine(temp, "out"))); }
            finally { Console.SetIn(stdin); }
        }

        [Theory]
        [InlineData("language=en", "zh-TW", "en")]
        [InlineData("", "zh-TW", "zh-TW")]
        [InlineData("", "fr-FR", "en")]
        public void Language_argument_or_else_system_language_chooses_the_texts(string arg, string system, string language)
        {
            var argv = new List<string> { "http://127.0.0.1:" + FontsServer.FreePort() + "/WebApi/api/update/pack", "client=1.0.0.1" };
            if (arg != "") argv.Add(arg);

            List<string> boxes = RunForm(system, argv.ToArray());

            Assert.Equal(new[] { AR_UpdaterFunctions.UR_GetStringFromResource("UpdateStep_Error1", new[] { "UR_12" }, language) }, boxes);
            Assert.Equal(language, AR_UpdaterFunctions.strAppLanguage);
        }

        static int Run(string dir, out string stdout, string file, params string[] args)
        {
            var psi = new System.Diagnostics.ProcessStartInfo(file, string.Join(" ", args.Select(a => "'" + a.Replace("'", "'\\''") + "'")))
            { UseShellExecute = false, RedirectStandardOutput = true, WorkingDirectory = dir };
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (var p = System.Diagnostics.Process.Start(psi))
            {
                stdout = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return p.ExitCode;
            }
        }

        // Runs Form_Main as Program.Main does, on the tests' UI thread with the given system language, and returns the text
        // of each message box it shows (each is closed once read).
        List<string> RunForm(string system, string[] argv)
        {
            AR_UpdaterFunctions.strAppDirN = temp;
            var boxes = new List<string>();
            UiThread.Run(() =>
            {
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(system);
                using (var form = new Form_Main(argv))
                using (var timer = new System.Windows.Forms.Timer { Interval = 100 })
                {
                    int ticks = 0;
                    timer.Tick += (s, e) =>
                    {
                        foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f != form).ToList())
                        {
                            boxes.Add(MessageText(box));
                            box.Close();
                        }
                        if (++ticks > 300) form.Close();
                    };
                    timer.Start();
                    Application.Run(form);
                }
            });
            return boxes;
        }

        static string MessageText(Form box)
        {
            return box.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
                .Where(f => f.FieldType == typeof(string)).Select(f => (string)f.GetValue(box))
                .FirstOrDefault(s => !string.IsNullOrEmpty(s) && s != box.Text) ?? "";
        }
    }
}
