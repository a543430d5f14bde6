using System;
using System.IO;
using System.Linq;
using Xunit;

namespace FontManager.Tests
{
    /// <summary>
    /// Runs PeldeTra.exe under mono, with the common startup folder and the registry redirected
    /// into a temp folder by environment variables.
    /// </summary>
    public class PeldeTraTests : IDisposable
    {
        readonly string temp = Path.Combine(Path.GetTempPath(), "peldetra-" + Guid.NewGuid().ToString("N"));
        readonly string startup;
        readonly string exe = TestProcess.Exe("001_PeldeTra", "PeldeTra.exe");

        public PeldeTraTests()
        {
            startup = Path.Combine(temp, "Common Startup");
            Directory.CreateDirectory(startup);
        }

        public void Dispose() { Directory.Delete(temp, true); }

        int Run(out string stdout, params string[] args)
        {
            // Pairs are separated by ';' as RunMono splits them, so these paths must not contain
            // ';'.
            return TestProcess.RunMono(exe, "WINAPI_COMMON_STARTUP=" + startup + ";MONO_REGISTRY_PATH=" + Path.Combine(temp, "registry"), out stdout, args);
        }

        [Fact]
        public void CopyShortCutToAllUserStartUp_copies_a_path_with_spaces_and_fails_on_a_missing_source()
        {
            string src = Path.Combine(temp, "my app.lnk");
            File.WriteAllText(src, "link");
            string output;
            // The path arrives split at its space into two arguments, and the copy lands under the
            // joined name.
            Assert.Equal(0, Run(out output, "/CopyShortCutToAllUserStartUp", Path.Combine(temp, "my"), "app.lnk"));
            Assert.Equal("link", File.ReadAllText(Path.Combine(startup, "my app.lnk")));
            // A missing source returns -4.
            Assert.Equal(-4, Run(out output, "/CopyShortCutToAllUserStartUp", Path.Combine(temp, "none.lnk")));
        }

        [Fact]
        public void DeleteShortCutFromAllUserStartUp_deletes_the_file()
        {
            string target = Path.Combine(startup, "old app.lnk");
            File.WriteAllText(target, "link");
            string output;
            // The file name is split at its space like the copy's source and is found in the
            // startup folder.
            Assert.Equal(0, Run(out output, "/DeleteShortCutFromAllUserStartUp", "old", "app.lnk"));
            Assert.False(File.Exists(target));
        }

        [Fact]
        public void WriteRegistryForUrlScheme_writes_the_open_command_and_fails_where_the_keys_cannot_be_written()
        {
            string output;
            Assert.Equal(0, Run(out output, "/WriteRegistryForUrlScheme", "/opt/app/Client.exe"));
            // Mono's registry stores each key as a folder holding values.xml. Backslashes are
            // turned into '/' before matching the open-command key.
            var values = Directory.GetFiles(Path.Combine(temp, "registry"), "values.xml", SearchOption.AllDirectories)
                .Where(f => f.Replace('\\', '/').EndsWith("shell/open/command/values.xml")).ToList();
            Assert.Single(values);
            // The command quotes the exe path and "%1", XML-escaped in values.xml.
            Assert.Contains("&quot;/opt/app/Client.exe&quot; &quot;%1&quot;", File.ReadAllText(values[0]));

            // keys that can't be written (the registry's folder is a file) fail the action
            string blocked = Path.Combine(temp, "blocked");
            // A file stands where the registry folder must be created, so writing the keys fails.
            File.WriteAllText(blocked, "");
            Assert.Equal(-4, TestProcess.RunMono(exe, "MONO_REGISTRY_PATH=" + Path.Combine(blocked, "registry"), out output, "/WriteRegistryForUrlScheme", "/opt/app/Client.exe"));
        }

        [Fact]
        public void Argument_errors_return_their_codes()
        {
            string output;
            // No argument gives -1, an empty one -2, an unknown action -4, and an action without
            // its argument -5.
            Assert.Equal(-1, Run(out output));
            Assert.Equal(-2, Run(out output, ""));
            Assert.Equal(-4, Run(out output, "/Unknown"));
            Assert.Equal(-5, Run(out output, "/DeleteShortCutFromAllUserStartUp"));
        }
    }
}
