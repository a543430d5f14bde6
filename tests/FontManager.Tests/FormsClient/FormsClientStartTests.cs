using System;
using System.Linq;
using System.IO;
using Xunit;

namespace FontManager.Tests.FormsClient
{
    // The Windows Forms client started as a new user starts it: Program.Main, the launcher and the log-in box.
    // A running copy anywhere on the machine refuses the next start, so every test that starts the client
    // belongs to this one collection and none overlap.
    [Collection("Forms client processes")]
    public class FormsClientStartTests : IDisposable
    {
        readonly ClientUnderX client = new ClientUnderX();

        public void Dispose() { client.Dispose(); }

        ClientUnderX.Window MainForm()
        {
            return client.TopLevelWindows().FirstOrDefault(w => w.Width == 800 && w.Height == 600);
        }

        // A shown window that is not the main form: the boxes Program and PM_Init show before it.
        ClientUnderX.Window ShownBox()
        {
            return client.TopLevelWindows().FirstOrDefault(w => w.Viewable && !(w.Width == 800 && w.Height == 600) && w.Name != null && w.Name != "mono");
        }

        bool Logged(string text, int times = 1)
        {
            string log = client.LogText;
            int n = 0;
            for (int i = log.IndexOf(text, StringComparison.Ordinal); i >= 0; i = log.IndexOf(text, i + 1, StringComparison.Ordinal)) n++;
            return n >= times;
        }

        [Fact]
        public void First_start_makes_the_settings_in_the_system_language_and_the_next_start_reads_them()
        {
            var first = client.Start("zh_TW.UTF-8");
            Assert.True(ClientUnderX.WaitFor(() => Logged("Launcher: Stop")), client.LogText);
            client.Stop(first);
            Assert.Contains("Program: Load server config: Generating", client.LogText);
            Assert.Contains("Set Application Language=zh-TW by system", client.LogText);
            Assert.True(File.Exists(Path.Combine(client.Dir, "ServerConfig.enc")));
            Assert.True(File.Exists(Path.Combine(client.Dir, "UserConfig.txt")));

            // The next start, in an English system, reads both files (its lines follow the first start's in the day's
            // log): the language stays the one saved.
            int firstLog = client.LogText.Length;
            client.Start("en_US.UTF-8");
            Assert.True(ClientUnderX.WaitFor(() => Logged("by user config") && Logged("Launcher: Stop", 2)), client.LogText);
            string next = client.LogText.Substring(firstLog);
            Assert.Contains("====[log start]====", next);
            Assert.DoesNotContain("Generating", next);
            Assert.Contains("System language=en-US. Set Application Language=zh-TW by user config", next);
        }

        [Fact]
        public void Min_switch_starts_hidden_in_the_tray()
        {
            client.Start("en_US.UTF-8", "-min");
            Assert.True(ClientUnderX.WaitFor(() => Logged("Launcher: Stop")), client.LogText);
            var main = MainForm();
            Assert.NotNull(main);
            Assert.False(ClientUnderX.WaitFor(() => MainForm().Viewable, 3));
        }

        [Fact]
        public void UpdateSuccess_switch_shows_its_box_before_the_main_form_and_stopUpdateNotify_is_taken()
        {
            client.Start("en_US.UTF-8", "-stopUpdateNotify", "-updateSuccess");
            ClientUnderX.Window box = null;
            Assert.True(ClientUnderX.WaitFor(() => (box = ShownBox()) != null), client.LogText);
            Assert.Contains("Init: Get device information: Done", client.LogText);
            Assert.DoesNotContain("Program: Load server config", client.LogText);

            // Once the box is closed the start goes on to the main form and the launcher.
            client.Close(box);
            Assert.True(ClientUnderX.WaitFor(() => Logged("Launcher: Stop")), client.LogText);
            Assert.True(MainForm().Viewable);
        }

        [Fact]
        public void A_second_start_while_one_runs_is_refused()
        {
            client.Start("en_US.UTF-8");
            Assert.True(ClientUnderX.WaitFor(() => Logged("Launcher: Stop")), client.LogText);

            var second = client.Start("en_US.UTF-8");
            ClientUnderX.Window box = null;
            Assert.True(ClientUnderX.WaitFor(() => (box = ShownBox()) != null));
            client.Close(box);
            Assert.True(second.WaitForExit(30000));
            Assert.False(Logged("Main: Constructing", 2));
            Assert.True(MainForm().Viewable);
        }

        [Fact]
        public void Launcher_runs_its_steps_and_with_no_user_stored_ends_in_the_login_box()
        {
            client.Start("en_US.UTF-8");
            Assert.True(ClientUnderX.WaitFor(() => Logged("Launcher: Stop")), client.LogText);
            string log = client.LogText;
            string[] steps = { "Main: Start Launcher from 1", "Launcher: Call worker to load fonts", "Flow: Loading: Load user info file: Start",
                               "Load user info: File do not exists", "Flow: Loading: Failed", "Launcher: Stop" };
            int at = 0;
            foreach (string step in steps)
            {
                at = log.IndexOf(step, at, StringComparison.Ordinal);
                Assert.True(at >= 0, step + " missing or out of order:\n" + log);
            }

            // The log-in box: a 400 x 320 panel shown on the main form.
            ClientUnderX.Window main = null;
            Assert.True(ClientUnderX.WaitFor(() => (main = MainForm()) != null && main.Viewable
                && main.Descendants().Any(w => w.Viewable && w.Width == 400 && w.Height == 320)));
        }
    }
}
