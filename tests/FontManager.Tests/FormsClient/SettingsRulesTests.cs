using System;
using System.Globalization;
using System.IO;
using System.Xml;
using FontManagerClient;
using FontManagerClient.App_Code.Engine;
using FontManagerClient.App_Code.Module;
using Xunit;

namespace FontManager.Tests.FormsClient
{
    // The Windows Forms client keeps its state in static fields: its in-process tests run one at a time.
    [CollectionDefinition("Forms client in process", DisableParallelization = true)]
    public class FormsClientInProcess { }

    // The rules beneath the settings page: the user settings file, the cache clean by days, the update
    // decision by version. They run the client's own classes in this process, on its paths under a temp folder.
    [Collection("Forms client in process")]
    public class SettingsRulesTests : IDisposable
    {
        /// <summary>
        /// Saved so Dispose can put back the static culture and font list that other tests in this
        /// process see.
        /// </summary>
        readonly string temp = Path.Combine(Path.GetTempPath(), "fsettings-" + Guid.NewGuid().ToString("N"));
        readonly CultureInfo culture = AR_Parameter.ciAppCulture;
        readonly XmlDocument fontList = AR_FontList.xdFontListDoc;

        /// <summary>
        /// Each test points the client's static paths into its own temp folder and starts from the
        /// default settings, so nothing an earlier test left behind carries over.
        /// </summary>
        public SettingsRulesTests()
        {
            Directory.CreateDirectory(temp);
            AR_Path.strLogDirPathN = Path.Combine(temp, "logs");
            AR_Path.strUserConfigFilePath = Path.Combine(temp, "UserConfig.txt");
            AR_Path.strDownloadDirPathN = Path.Combine(temp, "download");
            AR_Parameter.ciAppCulture = new CultureInfo("en");
            // Runs after the culture is set, so every setting starts at its default and a value
            // left by an earlier test cannot reach the assertions.
            AR_UserConfig.UC_InitUserConfigByDefaultValues();
        }

        public void Dispose()
        {
            AR_Parameter.ciAppCulture = culture;
            AR_FontList.xdFontListDoc = fontList;
            Directory.Delete(temp, true);
        }

        [Fact]
        public void UserConfig_keeps_every_setting_for_the_next_start_and_a_bad_line_stops_the_load()
        {
            AR_UserConfig.strLanguage = "zh-TW";
            AR_UserConfig.booAutoCleanCache = true;
            AR_UserConfig.intAutoCleanCacheDays = 30;
            AR_UserConfig.booExpirationNotify = true;
            AR_UserConfig.intExpirationNotifyDays = 3;
            AR_UserConfig.booUpdateNotify = false;
            AR_UserConfig.booUseSystemProxy = true;
            AR_UserConfig.booShowFullFonts = true;
            // 0 means the file was written.
            Assert.Equal(0, AR_UserConfig.UC_SaveUserConfigToFile());

            // The next start: defaults first, then the file.
            AR_Parameter.ciAppCulture = new CultureInfo("en");
            AR_UserConfig.UC_InitUserConfigByDefaultValues();
            Assert.Equal(0, AR_UserConfig.UC_LoadUserConfigFromFile());
            Assert.Equal("zh-TW", AR_UserConfig.strLanguage);
            // Loading the language also sets the app culture, which is why the culture was put
            // back to "en" before the load.
            Assert.Equal("zh-TW", AR_Parameter.ciAppCulture.Name);
            Assert.True(AR_UserConfig.booAutoCleanCache);
            Assert.Equal(30, AR_UserConfig.intAutoCleanCacheDays);
            Assert.True(AR_UserConfig.booExpirationNotify);
            Assert.Equal(3, AR_UserConfig.intExpirationNotifyDays);
            Assert.False(AR_UserConfig.booUpdateNotify);
            Assert.True(AR_UserConfig.booUseSystemProxy);
            Assert.True(AR_UserConfig.booShowFullFonts);

            // A line without '=' ends the load as failed; the lines before it stay applied.
            File.WriteAllText(AR_Path.strUserConfigFilePath, "UpdateNotify=False\r\nbroken\r\nShowFullFonts=True\r\n");
            // Defaults again, so the assertions below show only what this three-line file changed.
            AR_UserConfig.UC_InitUserConfigByDefaultValues();
            Assert.Equal(-1, AR_UserConfig.UC_LoadUserConfigFromFile());
            Assert.False(AR_UserConfig.booUpdateNotify);
            // ShowFullFonts keeps its default: the line after the bad one is never read.
            Assert.False(AR_UserConfig.booShowFullFonts);
        }

        /// <summary>
        /// Builds one FontInfo entry with the file name, loaded flag and last-using time that the
        /// cache clean reads.
        /// </summary>
        static XmlElement Font(XmlDocument doc, string file, string loaded, string lastUsing)
        {
            XmlElement font = doc.CreateElement("FontInfo");
            foreach (var pair in new[] { new[] { AR_FontList.FONTLIST_NODE_FILENAME, file }, new[] { AR_FontList.FONTLIST_NODE_ISLOADED, loaded }, new[] { AR_FontList.FONTLIST_NODE_LASTUSINGTIME, lastUsing } })
            {
                XmlElement e = doc.CreateElement(pair[0]);
                e.InnerText = pair[1];
                font.AppendChild(e);
            }
            return font;
        }

        [Fact]
        public void CleanCache_deletes_unloaded_fonts_older_than_the_days_and_everything_unloaded_when_manual()
        {
            Directory.CreateDirectory(AR_Path.strDownloadDirPathN);
            // Last-using times are local time in yyyyMMddHHmmss, e.g. 20 days before now.
            string daysAgo(int days) => DateTime.Now.AddDays(-days).ToString("yyyyMMddHHmmss");
            var doc = new XmlDocument();
            XmlElement root = doc.CreateElement("FontList");
            doc.AppendChild(root);
            root.AppendChild(Font(doc, "old.ttf", "False", daysAgo(20)));
            root.AppendChild(Font(doc, "recent.ttf", "False", daysAgo(3)));
            root.AppendChild(Font(doc, "loaded.ttf", "True", daysAgo(100)));
            // An empty last-using time survives the day-based clean and the manual clean alike.
            root.AppendChild(Font(doc, "neverused.ttf", "False", string.Empty));
            AR_FontList.xdFontListDoc = doc;
            // unknown.ttf has no entry in the list, and the clean removes it.
            foreach (string f in new[] { "old.ttf", "recent.ttf", "loaded.ttf", "neverused.ttf", "unknown.ttf" })
            {
                File.WriteAllText(Path.Combine(AR_Path.strDownloadDirPathN, f), f);
            }
            Func<string, bool> kept = f => File.Exists(Path.Combine(AR_Path.strDownloadDirPathN, f));

            // At 14 days, old.ttf (20 days) goes and recent.ttf (3 days) stays. loaded.ttf stays
            // despite its 100 days because it is loaded.
            AR_UserConfig.intAutoCleanCacheDays = 14;
            Assert.Equal(0, AR_AsyncWork.AW_CleanCache(false));
            Assert.False(kept("old.ttf"));
            Assert.False(kept("unknown.ttf"));
            Assert.True(kept("recent.ttf"));
            Assert.True(kept("loaded.ttf"));
            Assert.True(kept("neverused.ttf"));

            // At 2 days, recent.ttf's 3 days now count as too old.
            AR_UserConfig.intAutoCleanCacheDays = 2;
            Assert.Equal(0, AR_AsyncWork.AW_CleanCache(false));
            Assert.False(kept("recent.ttf"));

            File.WriteAllText(Path.Combine(AR_Path.strDownloadDirPathN, "recent.ttf"), "again");
            AR_UserConfig.intAutoCleanCacheDays = 14;
            // A manual clean ignores the days: recent.ttf goes even at 14, while loaded and
            // never-used fonts are still kept.
            Assert.Equal(0, AR_AsyncWork.AW_CleanCache(true));
            Assert.False(kept("recent.ttf"));
            Assert.True(kept("loaded.ttf"));
            Assert.True(kept("neverused.ttf"));
        }

        [Fact]
        public void Version_numbers_compare_part_by_part_as_the_update_and_updater_checks_read_them()
        {
            // The update check: the server's app version against the client's (AR_Parameter.intAppVersion).
            Assert.True(AR_Math.MA_Str2intForVersionNumber("1.0.0.0") < AR_Math.MA_Str2intForVersionNumber("1.0.0.9"));
            // Parts compare as numbers, not text: 9 < 10.
            Assert.True(AR_Math.MA_Str2intForVersionNumber("1.0.0.9") < AR_Math.MA_Str2intForVersionNumber("1.0.0.10"));
            // A higher part decides whatever the lower parts hold.
            Assert.True(AR_Math.MA_Str2intForVersionNumber("1.9.9.999") < AR_Math.MA_Str2intForVersionNumber("1.10.0.0"));
            // Leading zeros in a part do not change its value.
            Assert.Equal(AR_Math.MA_Str2intForVersionNumber("1.0.0.9"), AR_Math.MA_Str2intForVersionNumber("01.00.00.009"));
            // The updater check: an updater older than strUpdaterVersionMin is fetched again.
            Assert.True(AR_Math.MA_Str2intForVersionNumber("1.0.0.2") < AR_Math.MA_Str2intForVersionNumber(AR_Parameter.strUpdaterVersionMin));
            Assert.False(AR_Math.MA_Str2intForVersionNumber("1.0.1.0") < AR_Math.MA_Str2intForVersionNumber(AR_Parameter.strUpdaterVersionMin));
        }
    }
}
