using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using FontManagerClient;
using Xunit;

namespace FontManager.Tests.FormsClient
{
    // A copy of the Windows Forms client in a temp folder, the stand-in font server on a free port, and the
    // client started there by SettingsDriver as a new user starts it.
    public sealed class ClientFolder : IDisposable
    {
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "fsettings-client-" + Guid.NewGuid().ToString("N"));
        public readonly string Home;
        readonly FontsServer server = new FontsServer();

        public static string Build(string project, params string[] parts)
        {
            return Path.Combine(new[] { TestProcess.RepoRoot, project, "bin" }.Concat(parts.Select(p => p == "$(Configuration)" ? TestProcess.Configuration : p)).ToArray());
        }

        public ClientFolder()
        {
            Home = Path.Combine(Dir, "home");
            Directory.CreateDirectory(Path.Combine(Home, "tmp"));
            string client = Build("002_FontManagerClient", "Forms", "$(Configuration)", "net48");
            foreach (string f in Directory.GetFiles(client, "*", SearchOption.AllDirectories))
            {
                string to = Path.Combine(Dir, f.Substring(client.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(to));
                File.Copy(f, to);
            }
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FontManager.Tests.exe"), Path.Combine(Dir, "FontManager.Tests.exe"));
            File.Copy(Path.Combine(client, "FontManagerClient.exe.config"), Path.Combine(Dir, "FontManager.Tests.exe.config"));
            // The installer's supporter program (elevated shortcut copy) is PeldeTra under the name the client calls.
            foreach (string ext in new[] { "", ".config" })
            {
                File.Copy(Build("001_PeldeTra", "$(Configuration)", "net48", "PeldeTra.exe" + ext), Path.Combine(Dir, AR_Parameter.strSupporterFileName + ext));
            }
            Directory.CreateDirectory(Path.Combine(Home, "Common Startup"));
            server.WriteServerConfig(Path.Combine(Dir, "FontManagerClient.exe"));
        }

        // Runs the client through one job of SettingsDriver; returns its key=value lines.
        public Dictionary<string, string> Run(string job, string workingDir = null, int seconds = 180)
        {
            var psi = new ProcessStartInfo("mono", "\"" + Path.Combine(Dir, "FontManager.Tests.exe") + "\" " + job) { UseShellExecute = false, RedirectStandardOutput = true, WorkingDirectory = workingDir ?? Dir };
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            psi.EnvironmentVariables["HOME"] = Home;
            psi.EnvironmentVariables["TMPDIR"] = Path.Combine(Home, "tmp");
            psi.EnvironmentVariables["WINAPI_COMMON_STARTUP"] = Path.Combine(Home, "Common Startup");
            psi.EnvironmentVariables["FSETTINGS_REPORT"] = Path.Combine(Home, "report.enc");
            // The settings test turns the system proxy on: the stand-in server is reached directly.
            foreach (string proxy in new[] { "http_proxy", "HTTP_PROXY", "https_proxy", "HTTPS_PROXY" }) psi.EnvironmentVariables.Remove(proxy);
            var lines = new Dictionary<string, string>();
            using (var p = Process.Start(psi))
            {
                var reader = new Thread(() =>
                {
                    string line;
                    while ((line = p.StandardOutput.ReadLine()) != null)
                    {
                        int eq = line.IndexOf('=');
                        if (eq > 0) lock (lines) lines[line.Substring(0, eq)] = line.Substring(eq + 1);
                    }
                });
                reader.Start();
                if (!p.WaitForExit(seconds * 1000))
                {
                    p.Kill();
                    p.WaitForExit();
                }
                // The updater and the client it starts again inherit the output: read only what is there.
                reader.Join(5000);
                lock (lines)
                {
                    lines["exit"] = p.ExitCode.ToString();
                    lines = new Dictionary<string, string>(lines);
                }
            }
            Assert.False(lines.ContainsKey("driver-error"), lines.ContainsKey("driver-error") ? lines["driver-error"] : null);
            return lines;
        }

        public string Log { get { return string.Join("\n", Directory.GetFiles(Path.Combine(Dir, "logs")).Select(File.ReadAllText)); } }

        public void Dispose()
        {
            server.Dispose();
            Directory.Delete(Dir, true);
        }
    }

    // One test a job of the settings page, each run from the client's start through its own code.
    // The client refuses a second running copy: these share the collection of the other client-process tests.
    [Collection("Forms client processes")]
    public class SettingsJobsTests
    {
        [Fact]
        public void Settings_page_changes_the_language_and_keeps_every_setting_for_the_next_start()
        {
            using (var client = new ClientFolder())
            {
                // A file in the download folder that no font of the list names: kept while auto-clean is off.
                Directory.CreateDirectory(Path.Combine(client.Dir, "teltefen_df"));
                File.WriteAllText(Path.Combine(client.Dir, "teltefen_df", "stale.ttf"), "unknown");
                var set = client.Run("settings-set");
                Assert.Equal("True", set["stale-file-kept"]);
                Assert.Equal("False", set["stale-file-after-clean"]);
                Assert.Equal("True", set["page-c"]);
                // A first start takes the defaults: update notices on, start with Windows on (the installer's shortcut).
                Assert.Equal("off,off,on,off,off,on", set["on-color"]);
                Assert.NotEqual(set["language-label"], set["language-label-now"]);
                // Start with Windows: off deletes, on copies the shortcut through the supporter program; under Mono
                // Shell32 can't write the link, so the shortcut copied is the empty file it was to fill (README).
                Assert.Equal("False,no warning", set["start-up-1"]);
                Assert.Equal("True,no warning", set["start-up-2"]);
                Assert.Equal(0, new FileInfo(Path.Combine(client.Home, "Common Startup", AR_Parameter.strStartUpShortCutFileName)).Length);
                Assert.Contains("Shortcut: Create short cut: Exception", client.Log);
                Assert.Equal("0", set["exit"]);

                var next = client.Run("settings-show");
                Assert.False(next.ContainsKey("update-box"));
                Assert.Equal("False", next["stale-file-kept"]);
                Assert.Equal("zh-TW", next["language"]);
                Assert.Equal("zh-TW", next["culture"]);
                Assert.Equal("1", next["language-index"]);
                Assert.Equal(set["language-label-now"], next["language-label"]);
                Assert.Equal("True,30", next["auto-clean"]);
                Assert.Equal("30,True", next["auto-clean-days-box"]);
                Assert.Equal("True,3", next["expiry"]);
                // An emptied day count goes back to the one this start read.
                Assert.Equal("True,30", next["PageC_Content_CleanCache_Value2DaysTextBox"]);
                Assert.Equal("True,3", next["PageC_Content_ExpirationNotify_ValueDaysTextBox"]);
                Assert.Equal("False", next["update-notify"]);
                Assert.Equal("True,True", next["proxy"]);
                Assert.Equal("True", next["full-fonts"]);
                Assert.Equal("True", next["start-up"]);
                Assert.Equal("on,on,off,on,on,on", next["on-color"]);
            }
        }

        [Fact]
        public void Self_test_runs_its_three_tests_and_saves_the_report()
        {
            using (var client = new ClientFolder())
            {
                var run = client.Run("selftest");
                // Folder access and the process list pass; font loading runs too (its result under Mono: README).
                Assert.NotEqual("", run["test1"]);
                Assert.NotEqual("", run["test2"]);
                Assert.Equal(run["test2"], run["test3"]);
                Assert.EndsWith(".enc", run["save-dialog-name"]);
                Assert.Equal("0", run["self-test-open"]);
                string report = File.ReadAllText(Path.Combine(client.Home, "report.enc"));
                Assert.Contains("Diagnosis Report", report);
                Assert.Contains("Test 1\r\n\tResult: ", report);
                Assert.Contains("Test 2\r\n\tResult: Ok", report);
                Assert.Contains("Test 3\r\n\tResult: Ok", report);
                Assert.Contains("ST: Test3: Done", report);
            }
        }

        [Fact]
        public void Update_fetches_the_updater_starts_it_with_the_update_link_and_closes()
        {
            using (var client = new ClientFolder())
            {
                // Started from another folder, as a shortcut may do: the client's files are found by their paths.
                var run = client.Run("update", client.Home);
                Assert.Contains("1.0.0.9", run["update-box"]);
                Assert.Equal(run["update-box"], run["manual-update-box"]);
                Assert.Equal("0", run["exit"]);
                Assert.Equal(File.ReadAllBytes(ClientFolder.Build("003_FontManagerUpdater", "$(Configuration)", "net48", "FontManagerUpdater.exe")),
                    File.ReadAllBytes(Path.Combine(client.Dir, "FontManagerUpdater.exe")));
                Assert.Contains("Start updater: Updater running", client.Log);
                try
                {
                    // The updater, started with the update link, fetches the update pack into the client's folder.
                    string pack = Path.Combine(client.Dir, "UpdatePack.zip");
                    for (int i = 0; i < 300 && !File.Exists(pack); i++) Thread.Sleep(100);
                    Assert.True(File.Exists(pack), "the updater the client fetched and started did not fetch the update pack");
                }
                finally
                {
                    // The updater and the client it starts again, in this test's folder.
                    foreach (var p in Process.GetProcesses())
                    {
                        try { if (File.ReadAllText("/proc/" + p.Id + "/environ").Contains(client.Home)) p.Kill(); } catch (Exception) { }
                    }
                }
            }
        }

        [Fact]
        public void Window_keys_tray_and_exit_through_the_closing_overlay()
        {
            using (var client = new ClientFolder())
            {
                // The secret folder is AFMSC in the temp folder: a font file an earlier run left there.
                string secret = Path.Combine(client.Home, "tmp", "AFMSC");
                Directory.CreateDirectory(secret);
                File.WriteAllText(Path.Combine(secret, "left.ttf"), "left by an earlier run");
                var run = client.Run("window");
                Assert.Equal("True", run["ctrl1"]);
                Assert.Equal("False", run["esc"]);
                Assert.Equal("True", run["ctrl2"]);
                Assert.Equal("True,False", run["ctrl4"]);
                Assert.Equal("True", run["order-detail"]);
                Assert.Equal("False,True", run["enter"]);
                Assert.Equal("False,False,True", run["closed-to-tray"]);
                Assert.Equal("True", run["opened"]);
                Assert.NotEqual("", run["closing"]);
                Assert.Equal("0", run["exit"]);
                Assert.Contains("Unload fonts: Completed", client.Log);
                Assert.Empty(Directory.GetFiles(secret));
            }
        }

        [Fact]
        public void Debug_form_shows_the_log_the_timers_and_runs_its_test_buttons()
        {
            using (var client = new ClientFolder())
            {
                var run = client.Run("debug");
                Assert.Contains(DateTime.Parse(run["debug-update-at"]).ToLocalTime().ToString("HH:mm:ss"), run["debug-timers"]);
                Assert.True(DateTime.Parse(run["debug-license-at"]) > DateTime.Now);
                Assert.Equal("True,True", run["test-buttons"]);
                Assert.StartsWith("MODE_MESSAGE:", run["test-box1"]);
                Assert.StartsWith("MODE_MESSAGE:", run["test-box2"]);
                Assert.Contains("MsgBoxResult = ok", client.Log);
                Assert.Contains("Flow: Working(part 2)", client.Log);
            }
        }
    }
}
