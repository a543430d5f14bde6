using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using FontManager.Tests.Wpf;
using WpfHelp = FontManager.Tests.Wpf.Wpf;
using Xunit;

namespace FontManager.Tests.WpfWindow
{
    // Client, WPF version (builds here, runs on Windows): its start needs every resource key the
    // code asks for, in each language and theme, and exactly one ServerInfo file beside the exe.
    public class WpfResourceTests
    {
        static readonly string Src = Path.Combine(TestProcess.RepoRoot, "002_FontManagerClient", "src");
        static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";

        // The colour dictionaries merge the item templates' own dictionaries (src/*.xaml), so
        // their keys count too.
        static HashSet<string> Keys(params string[] files)
        {
            var merged = Directory.GetFiles(Src, "OBVERO_*.xaml").Where(f => XDocument.Load(f).Root.Name.LocalName == "ResourceDictionary");
            return new HashSet<string>(files.Select(f => Path.Combine(Src, "OBVERO_Resource", f)).Concat(merged).SelectMany(f => XDocument.Load(f).Root
                .Elements().Select(e => (string)e.Attribute(X + "Key")).Where(k => k != null)));
        }

        [Fact]
        public void EveryRequestedKeyIsInEachLanguageAndTheme()
        {
            // Looked up by FindResource, Static/DynamicResource, or a whole "UI_..._Str" text key
            // handed on (menu headers set by SetResourceReference).
            var rx = new Regex("FindResource\\s*\\(\\s*\"([^\"]+)\"\\s*\\)|(?:Static|Dynamic)Resource\\s+([\\w.]+)\\}|\"(UI_\\w+_Str)\"");
            var wanted = Directory.GetFiles(Src, "*.*", SearchOption.AllDirectories)
                .Where(f => (f.EndsWith(".cs") || f.EndsWith(".xaml")) && !f.Contains("App_Code") && !f.Contains("OBVERO_Resource"))
                .SelectMany(f => rx.Matches(File.ReadAllText(f)).Cast<Match>())
                .Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Success ? m.Groups[2].Value : m.Groups[3].Value)
                .Where(k => k.StartsWith("UI_")).Distinct().ToList();
            Assert.True(wanted.Count > 400);
            foreach (var lang in new[] { "en", "zh-TW", "zh-CN" })
                foreach (var mode in new[] { "Day", "Night" })
                {
                    var have = Keys("OBVERO_ResourceStr." + lang + ".xaml", "OBVERO_ResourceImg_" + mode + ".xaml", "OBVERO_ResourceColor_" + mode + ".xaml");
                    var other = mode == "Day" ? "Night" : "Day";
                    var missing = wanted.Where(k => !have.Contains(k) && !k.EndsWith(other) && !k.EndsWith(other + "Mode")).ToList();
                    Assert.True(missing.Count == 0, lang + "/" + mode + " lacks " + string.Join(", ", missing));
                }
        }

        [WindowsFact]
        public void The_start_finds_the_one_shipped_ServerInfo_file()
        {
            // The build puts ServerInfo/ beside the exe; the start stops unless exactly one server is found there.
            WpfHelp.SetPath("strServerInfoDirPathN", Path.Combine(Path.GetDirectoryName(WpfHelp.Client.Location), "ServerInfo"));
            Assert.Equal("PA_0", WpfHelp.Client.GetType("FontManagerClient.ARAP_Path").GetMethod("PA_FindServerInfoFile").Invoke(null, null));
            Assert.Single((System.Collections.IEnumerable)WpfHelp.Client.GetType("FontManagerClient.ARAP_ServerInfo").GetField("siListCandidateServer").GetValue(null));
        }
    }
}
