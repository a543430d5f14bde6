using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using FontManagerClient;
using Xunit;

namespace FontManager.Tests.Wpf
{
    // Client, WPF version: rules of its model classes. The program runs on Windows only; its
    // assembly loads under Mono, but a path that writes a log (ARAP_Logger reads App, a WPF
    // Application) or touches a window cannot run here, so these cases stay on the paths that do
    // neither. Private rule steps are reached by reflection. The classes keep their state in
    // statics, so every test class here is in one collection and none run in parallel.
    [CollectionDefinition("WpfModel", DisableParallelization = true)]
    public class WpfModelCollection { }

    // Runs where the client runs: under Mono, ARAP_Parameter (the keys of every encrypted file)
    // cannot load, since it holds window-typed statics.
    public class WindowsFactAttribute : FactAttribute
    {
        public WindowsFactAttribute()
        {
            // Mono.Runtime exists only under Mono, so its presence alone decides the skip. A
            // non-null Skip makes xUnit report the case as skipped without running it.
            if (Type.GetType("Mono.Runtime") != null) Skip = "needs WPF (ARAP_Parameter); runs on Windows";
        }
    }

    static class Wpf
    {
        public static readonly Assembly Client = typeof(ARAP_FontList).Assembly;

        /// <summary>
        /// Only non-public statics are searched. A misspelt name gives null and a
        /// NullReferenceException here, and an overloaded name throws AmbiguousMatchException. An
        /// exception from the called method arrives wrapped in TargetInvocationException.
        /// </summary>
        public static object Call(Type type, string name, params object[] args)
        {
            return type.GetMethod(name, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, args);
        }

        public static void SetPath(string field, string value)
        {
            // With the default binding only a public field is found. The value is static, so it
            // stays for the rest of the run unless a later test sets it again.
            Client.GetType("FontManagerClient.ARAP_Path").GetField(field).SetValue(null, value);
        }

        public static ARAP_DataAuth.ARAP_DataAuth_AuthItem Auth(string id, string mode, string start = "", string end = "")
        {
            // Empty dates stand for an entry with no date given; the licence tests show how each
            // mode treats that.
            return new ARAP_DataAuth.ARAP_DataAuth_AuthItem { font_id = id, auth_mode = mode, start_date = start, end_date = end };
        }

        public static string Date(DateTime dt)
        {
            // HH is the 24-hour clock. With hh, 15:30 would be written as 03:30 and an afternoon
            // bound would land in the morning.
            return dt.ToString("yyyy-MM-dd HH:mm:ss");
        }
    }

    [Collection("WpfModel")]
    public class FontListTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every case starts from this state whatever
        /// ran before.
        /// </summary>
        public FontListTests()
        {
            // Families: A (fonts 1, 2; newest, least recommended), B (font 3), C (font 4).
            var pack = new ARAP_DataPack.ARAP_DataPack_RootItem();
            // update_order puts the families A, B, C in that order. recommend_order (1 for B, 2
            // for C, 3 for A) puts them B, C, A.
            pack.family_font_list.Add(new ARAP_DataPack.ARAP_DataPack_FamilyFontItem { family_font_id = "A", name_local = "Zeta", update_order = "1", recommend_order = "3" });
            pack.family_font_list.Add(new ARAP_DataPack.ARAP_DataPack_FamilyFontItem { family_font_id = "B", name_local = "Alpha", update_order = "2", recommend_order = "1" });
            pack.family_font_list.Add(new ARAP_DataPack.ARAP_DataPack_FamilyFontItem { family_font_id = "C", name_local = "Mid", update_order = "3", recommend_order = "2" });
            // Font 2 is added before font 1, so the "1", "2" order in the results comes from
            // sorting by serial and not from insertion.
            pack.font_list.Add(new ARAP_DataPack.ARAP_DataPack_FontItem { font_id = "2", family_font_id = "A", serial = "2", font_name_local = "Zeta Bold", tag_id_list = "1009,1034", visible = "1" });
            pack.font_list.Add(new ARAP_DataPack.ARAP_DataPack_FontItem { font_id = "1", family_font_id = "A", serial = "1", font_name_local = "Zeta Light", tag_id_list = "1009,1028", visible = "1" });
            pack.font_list.Add(new ARAP_DataPack.ARAP_DataPack_FontItem { font_id = "3", family_font_id = "B", serial = "1", font_name_local = "Alpha Round", search_name = "kaku", tag_id_list = "1011", visible = "1" });
            pack.font_list.Add(new ARAP_DataPack.ARAP_DataPack_FontItem { font_id = "4", family_font_id = "C", serial = "1", font_name_local = "Mid Serif", tag_id_list = "1009", visible = "1" });
            // Font 5 is the only hidden font, and it has no tags. C still has two fonts, but only
            // one of them can be shown.
            pack.font_list.Add(new ARAP_DataPack.ARAP_DataPack_FontItem { font_id = "5", family_font_id = "C", serial = "2", font_name_local = "Hidden", visible = "0" });
            ARAP_DataPack.arDataPack = pack;

            var auth = new ARAP_DataAuth.ARAP_DataAuth_RootItem();
            // The group filters go by auth_mode alone. Font 1's rent entry has no dates and is
            // still listed under MyFont.
            auth.font_auth.Add(Wpf.Auth("1", "rent"));
            auth.font_auth.Add(Wpf.Auth("2", "family"));
            auth.font_auth.Add(Wpf.Auth("3", "trial"));
            auth.font_auth.Add(Wpf.Auth("4", "none"));
            ARAP_DataAuth.arDataAuth = auth;

            ARAP_DataUsage.arDataUsage = new ARAP_DataUsage.ARAP_DataUsage_RootItem();
            // One of the four visible fonts is loaded, so the status counts are 4 all, 1 loaded
            // and 3 unloaded.
            ARAP_DataUsage.arDataUsage.loaded_font.Add("1");
            ARAP_DataUsage.arDataUsage.favorite_font.Add("4");
            ARAP_DataUsage.arDataUsage.usergroup_list.Add(new ARAP_DataUsage.ARAP_DataUsage_UserGroupItem { group_id = "g", pg_font = new List<string> { "3", "4" } });

            // Selecting "" undoes a "g" selected by an earlier test, since the selection is static
            // and outlives that test's instance.
            ARAP_GroupList.GL_SingleSelectUserGroup("");
            // There are two tag lists, both empty, so no tag limits the list. A font must carry
            // some tag from each non-empty list: either tag within a list, every list across them.
            ARAP_GroupList.strListListSelectedFilterBasic = new List<List<string>> { new List<string>(), new List<string>() };
            ARAP_FontList.emFunctionGroup = ARAP_FontList.FunctionGroupFilter.None;
            ARAP_FontList.emStatusFilter = ARAP_FontList.StatusFilter.All;
            ARAP_FontList.emSortMethod = ARAP_FontList.SortMethod.ByUpdate;
            ARAP_FontList.strSearchKeyword = string.Empty;
        }

        /// <summary>
        /// Runs the private filter step and flattens the families into font ids in their shown
        /// order, so one assertion checks both the filter and the sort.
        /// </summary>
        static List<string> Filtered()
        {
            Wpf.Call(typeof(ARAP_FontList), "FL1_Filter", false);
            return ARAP_FontList.arListFilteredFont.SelectMany(f => f.arListFontInFamily.Select(x => x.strFontId)).ToList();
        }

        [Fact]
        public void GroupsDecideWhichFontsAreListed()
        {
            Assert.Equal(new[] { "1", "2", "3", "4" }, Filtered());          // hidden font 5 never
            ARAP_FontList.emFunctionGroup = ARAP_FontList.FunctionGroupFilter.MyFont;
            Assert.Equal(new[] { "1", "2" }, Filtered());                     // rented and shared
            ARAP_FontList.emFunctionGroup = ARAP_FontList.FunctionGroupFilter.Trial;
            Assert.Equal(new[] { "3" }, Filtered());
            ARAP_FontList.emFunctionGroup = ARAP_FontList.FunctionGroupFilter.Favorite;
            Assert.Equal(new[] { "4" }, Filtered());
            ARAP_GroupList.GL_SingleSelectUserGroup("g");                       // a user group wins
            Assert.Equal(new[] { "3", "4" }, Filtered());
        }

        [Fact]
        public void KeywordStatusAndBasicFiltersNarrowTheList()
        {
            ARAP_FontList.strSearchKeyword = "KAKU";                           // search name, any case
            Assert.Equal(new[] { "3" }, Filtered());
            ARAP_FontList.strSearchKeyword = string.Empty;

            ARAP_FontList.emStatusFilter = ARAP_FontList.StatusFilter.Unloaded;
            // The counts do not depend on the chosen status filter. They cover every visible font
            // while Unloaded is chosen.
            Assert.Equal(new[] { "2", "3", "4" }, Filtered());
            Assert.Equal(new[] { 4, 1, 3 }, new[] { ARAP_FontList.intStatusFilterNum_All, ARAP_FontList.intStatusFilterNum_Loaded, ARAP_FontList.intStatusFilterNum_Unloaded });
            ARAP_FontList.emStatusFilter = ARAP_FontList.StatusFilter.Loaded;
            Assert.Equal(new[] { "1" }, Filtered());
            ARAP_FontList.emStatusFilter = ARAP_FontList.StatusFilter.All;

            ARAP_GroupList.strListListSelectedFilterBasic[0].AddRange(new[] { "1009", "1011" });   // either style
            Assert.Equal(new[] { "1", "2", "3", "4" }, Filtered());
            ARAP_GroupList.strListListSelectedFilterBasic[1].AddRange(new[] { "1028", "1029" });   // and thin
            Assert.Equal(new[] { "1" }, Filtered());
        }

        [Fact]
        public async Task StatusCountsFromWorkerThreadsLeaveTheShownListAndFilterAlone()
        {
            ARAP_FontList.emStatusFilter = ARAP_FontList.StatusFilter.Loaded;
            Filtered();
            var shown = ARAP_FontList.arListFilteredFont;
            // Three tasks make 500 count refreshes each. Meanwhile the test thread keeps checking
            // that counting neither switches the filter nor replaces the shown list.
            var counting = Enumerable.Range(0, 3).Select(i => Task.Run(() =>
            {
                for (int n = 0; n < 500; n++) ARAP_FontList.FL_RefreshStatusFilterNum();
            })).ToArray();
            // If the tasks finish before the first check, this loop body never runs; the checks
            // after WhenAll cover that case.
            while (!counting.All(t => t.IsCompleted))
            {
                Assert.Equal(ARAP_FontList.StatusFilter.Loaded, ARAP_FontList.emStatusFilter);
                // Same compares references, so a rebuilt list with equal contents would fail too.
                Assert.Same(shown, ARAP_FontList.arListFilteredFont);
            }
            await Task.WhenAll(counting);
            Assert.Equal(ARAP_FontList.StatusFilter.Loaded, ARAP_FontList.emStatusFilter);
            Assert.Same(shown, ARAP_FontList.arListFilteredFont);
            // Racing refreshes must end at the same counts a single refresh gives.
            Assert.Equal(new[] { 4, 1, 3 }, new[] { ARAP_FontList.intStatusFilterNum_All, ARAP_FontList.intStatusFilterNum_Loaded, ARAP_FontList.intStatusFilterNum_Unloaded });
        }

        [Fact]
        public void FamiliesAreSortedByTheChosenOrderAndFontsBySerial()
        {
            Assert.Equal(new[] { "1", "2", "3", "4" }, Filtered());
            ARAP_FontList.emSortMethod = ARAP_FontList.SortMethod.ByRecommend;
            // Families follow recommend_order B, C, A, and within A the fonts still follow serial.
            Assert.Equal(new[] { "3", "4", "1", "2" }, Filtered());
            ARAP_FontList.emSortMethod = ARAP_FontList.SortMethod.ByName;
            Filtered();
            // ByName sorts on name_local, which here reverses the update order.
            Assert.Equal(new[] { "Alpha", "Mid", "Zeta" }, ARAP_FontList.arListFilteredFont.Select(f => f.strNameLocal));
        }

        [Fact]
        public void FamilyRowsExpandAndStandForTheirFonts()
        {
            Filtered();
            // The displayed list is built from arListFilteredFont, so the filter has to run first.
            Wpf.Call(typeof(ARAP_FontList), "FL1_BuildDisplayedList");
            var rows = ARAP_FontList.dListDisplayedFont;
            // Only A has two visible fonts. C counts as a one-font family because its hidden font
            // 5 is left out.
            Assert.Equal(3, rows.Count);                                       // A as family, B and C as their one font
            Assert.Equal(ARAP_FontList.DISPLAYED_FONTITEM_TYPE_Family, rows[0].intDFLItemType);
            Assert.Equal(ARAP_FontList.DISPLAYED_FONTITEM_TYPE_Font, rows[1].intDFLItemType);
            // Font 1 is loaded and font 2 is not, so the family button is half.
            Assert.Equal(ARAP_FontList.BUTTONSTATUS_Half, rows[0].strLoadedButtonStatus);   // 1 of 2 loaded

            // Expanding row 0 inserts A's two fonts after it: A, 1, 2, 3, 4, five rows in all.
            ARAP_FontList.FL_ExpandFamilyInDFL(0);
            Assert.Equal(new[] { "1", "2", "3", "4" }, rows.Skip(1).Select(r => r.strFontId));
            int index;
            // FL_FindFamilyInDFL gives the row of the font's family, while FL_FindIndexInDFL gives
            // the font's own row.
            Assert.True(ARAP_FontList.FL_FindFamilyInDFL(out index, "2"));
            Assert.Equal(0, index);
            Assert.True(ARAP_FontList.FL_FindIndexInDFL(out index, "2"));
            Assert.Equal(2, index);

            // A selected family row stands for all of its fonts, though the expanded rows 1 and 2
            // are not selected.
            rows[0].isSelected = true;
            Assert.Equal(new[] { "1", "2" }, ARAP_FontList.FL_GetFontIdOfSelectedItems());
            // Shrinking takes out the two inserted rows again.
            ARAP_FontList.FL_ShrinkFamilyInDFL(0);
            Assert.Equal(3, rows.Count);
        }
    }

    [Collection("WpfModel")]
    public class LicenceTests
    {
        /// <summary>
        /// The auth data is replaced by this one entry before each ask, and font 1 is asked about
        /// at the given time.
        /// </summary>
        static bool Licensed(ARAP_DataAuth.ARAP_DataAuth_AuthItem item, DateTime now)
        {
            ARAP_DataAuth.arDataAuth = new ARAP_DataAuth.ARAP_DataAuth_RootItem();
            ARAP_DataAuth.arDataAuth.font_auth.Add(item);
            return (bool)Wpf.Call(typeof(ARAP_FontList), "FL1_IsLicensed", "1", now);
        }

        [Fact]
        public void OnlyDatedRentSharedOrRunningTrialLicencesALoadedFont()
        {
            // now is taken once, so every bound is relative to the same instant. Date() drops the
            // fraction of a second, and the margins of minutes or days keep that from deciding any
            // case.
            var now = DateTime.Now;
            Assert.True(Licensed(Wpf.Auth("1", "rent", Wpf.Date(now.AddDays(-1)), Wpf.Date(now.AddDays(1))), now));
            Assert.False(Licensed(Wpf.Auth("1", "rent", Wpf.Date(now.AddDays(-9)), Wpf.Date(now.AddDays(-1))), now));
            Assert.False(Licensed(Wpf.Auth("1", "RENT", Wpf.Date(now.AddDays(1)), ""), now));       // not begun
            Assert.True(Licensed(Wpf.Auth("1", "family"), now));
            // A running trial needs no start date; only its end date bounds it.
            Assert.True(Licensed(Wpf.Auth("1", "trial(using)", "", Wpf.Date(now.AddMinutes(5))), now));
            Assert.False(Licensed(Wpf.Auth("1", "trial(using)", "", Wpf.Date(now.AddMinutes(-5))), now));
            Assert.False(Licensed(Wpf.Auth("1", "trial"), now));                 // not started by a load
            Assert.False(Licensed(Wpf.Auth("1", "trial(expired)"), now));
            Assert.False(Licensed(Wpf.Auth("1", "none"), now));
            Assert.False(Licensed(Wpf.Auth("2", "rent"), now));                  // no entry for font 1
        }

        [Fact]
        public void ATrialStartsOnceAndCountsWhileRunning()
        {
            ARAP_DataAuth.arDataAuth = new ARAP_DataAuth.ARAP_DataAuth_RootItem();
            ARAP_DataAuth.arDataAuth.font_auth.Add(Wpf.Auth("1", "trial"));
            ARAP_DataAuth.arDataAuth.font_auth.Add(Wpf.Auth("2", "trial(expired)"));
            ARAP_DataUsage.arDataUsage = new ARAP_DataUsage.ARAP_DataUsage_RootItem();
            ARAP_DataUsage.arDataUsage.loaded_font.Add("1");

            // Starting a trial turns the mode from "trial" into "trial(using)".
            Assert.Equal(ARAP_FontList.ERRORCODE_OK, ARAP_FontList.FL_TrialStart("1", DateTime.Now.AddHours(1)));
            Assert.Equal("trial(using)", ARAP_DataAuth.arDataAuth.font_auth[0].auth_mode);
            // A second start on a running trial fails.
            Assert.NotEqual(ARAP_FontList.ERRORCODE_OK, ARAP_FontList.FL_TrialStart("1", DateTime.Now.AddHours(2)));
            // An expired trial cannot start again, and its mode is left as it was.
            Assert.NotEqual(ARAP_FontList.ERRORCODE_OK, ARAP_FontList.FL_TrialStart("2", DateTime.Now.AddHours(1)));
            Assert.Equal("trial(expired)", ARAP_DataAuth.arDataAuth.font_auth[1].auth_mode);

            int trials;
            // The one running trial is counted, and font 1 stays loaded because its trial still
            // licenses it.
            Assert.Equal(ARAP_FontList.ERRORCODE_OK, ARAP_FontList.FL_CheckLicense(out trials));
            Assert.Equal(1, trials);
            Assert.Equal(new[] { "1" }, ARAP_DataUsage.arDataUsage.loaded_font);
        }
    }

    [Collection("WpfModel")]
    public class DataUsageTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets its own directory, and Dispose deletes it.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "wpfmodel-" + Guid.NewGuid().ToString("N"));

        public DataUsageTests()
        {
            // Redirects the user directory, so DU_Save writes into the temporary directory.
            Wpf.SetPath("strCurrentUserDirPathN", dir);
            // The device key takes part in the file's encryption; the last step shows another key
            // cannot read it.
            ARAP_DeviceInfo.strDeviceKey = "dev-key1";
            ARAP_DataUsage.arDataUsage = new ARAP_DataUsage.ARAP_DataUsage_RootItem();
            // The changed-group list is static and is emptied here, so one test's marks never
            // reach another.
            ARAP_DataUsage.strListChangedPortableGroupId = new List<string>();
        }

        public void Dispose()
        {
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
        }

        [WindowsFact]
        public void UsageIsSavedEncryptedAndLoadedBack()
        {
            ARAP_DataUsage.arDataUsage.night_mode = ARAP_DataUsage.CONSTANT_NightMode_On;
            ARAP_DataUsage.arDataUsage.loaded_font.Add("7");
            ARAP_DataUsage.arDataUsage.usergroup_list.Add(new ARAP_DataUsage.ARAP_DataUsage_UserGroupItem { group_id = "g", name = "Mine" });
            Assert.Equal(ARAP_DataUsage.ERRORCODE_OK, ARAP_DataUsage.DU_Save());
            string file = File.ReadAllText(Path.Combine(dir, "DataUsage.txt"));
            // No field name appears in the saved text, so the file is not plain JSON.
            Assert.DoesNotContain("usergroup_list", file);

            ARAP_DataUsage.arDataUsage = new ARAP_DataUsage.ARAP_DataUsage_RootItem();
            Assert.Equal(ARAP_DataUsage.ERRORCODE_OK, ARAP_DataUsage.DU_Load("20260101000000"));
            Assert.Equal(ARAP_DataUsage.CONSTANT_NightMode_On, ARAP_DataUsage.arDataUsage.night_mode);
            Assert.Equal(new[] { "7" }, ARAP_DataUsage.arDataUsage.loaded_font);
            Assert.Equal(ARAP_DataUsage.CONSTANT_PGMODE_Member, ARAP_DataUsage.arDataUsage.usergroup_list[0].pg_mode);  // older groups are member groups

            ARAP_DataUsage.ARAP_DataUsage_RootItem other;
            ARAP_DeviceInfo.strDeviceKey = "otherkey";                           // another device's key cannot read it
            // With the wrong key the load leaves the lists empty and throws nothing.
            ARAP_DataUsage.DU_Load(out other, Path.Combine(dir, "DataUsage.txt"));
            Assert.Empty(other.loaded_font);
        }

        [Fact]
        public void ServerSettingsGiveTheFontsToAddAndRemove()
        {
            ARAP_DataUsage.arDataUsage.favorite_font.AddRange(new[] { "1", "2" });
            ARAP_DataUsage.arDataUsage.loaded_font.AddRange(new[] { "5" });
            // arDataUsageNew holds the server's settings, and notify_day differs from the local
            // default.
            ARAP_DataUsage.arDataUsageNew = new ARAP_DataUsage.ARAP_DataUsage_RootItem { notify_day = "3" };
            ARAP_DataUsage.arDataUsageNew.favorite_font.AddRange(new[] { "2", "3" });
            ARAP_DataUsage.arDataUsageNew.loaded_font.AddRange(new[] { "5", "6" });

            List<string> add, remove;
            // add is new minus old (3), remove is old minus new (1), and the local list takes the
            // new one.
            Assert.True(ARAP_DataUsage.DU_UpdateFavoriteFont(out add, out remove));
            Assert.Equal(new[] { "3" }, add);
            Assert.Equal(new[] { "1" }, remove);
            Assert.Equal(new[] { "2", "3" }, ARAP_DataUsage.arDataUsage.favorite_font);
            // Loaded fonts {5} against {5, 6} give add 6 and nothing to remove.
            Assert.True(ARAP_DataUsage.DU_UpdateLoadedFont(out add, out remove));
            Assert.Equal(new[] { "6" }, add);
            Assert.Empty(remove);
            Assert.Equal(new[] { "5", "6" }, ARAP_DataUsage.arDataUsage.loaded_font);     // taken, as the favourites are
            // The night mode is the same on both sides, so nothing changes and the call returns
            // false.
            Assert.False(ARAP_DataUsage.DU_UpdateNightMode());
            Assert.True(ARAP_DataUsage.DU_UpdateNotifyDay());
            Assert.Equal("3", ARAP_DataUsage.arDataUsage.notify_day);
        }

        [Fact]
        public void GroupEditsKeepFontsOnceAndMarkSharedGroupsForResend()
        {
            string local, shared;
            ARAP_DataUsage.DU_AddUserGroup(out local, "Local");
            ARAP_DataUsage.DU_AddUserGroup(out shared, "Shared");
            Assert.NotEqual(local, shared);
            // Setting pg_sn is what makes a group shared; only shared groups are marked for
            // resend.
            ARAP_DataUsage.arDataUsage.usergroup_list.Find(g => g.group_id == shared).pg_sn = "sn1";

            // Adding {1, 2}, then {2, 3}, then removing {1} leaves 2 once and 3.
            ARAP_DataUsage.DU_ModifyUserGroup(local, new List<string> { "1", "2" }, true);
            ARAP_DataUsage.DU_ModifyUserGroup(local, new List<string> { "2", "3" }, true);
            ARAP_DataUsage.DU_ModifyUserGroup(local, new List<string> { "1" }, false);
            Assert.Equal(new[] { "2", "3" }, ARAP_DataUsage.arDataUsage.usergroup_list.Find(g => g.group_id == local).pg_font);
            Assert.Empty(ARAP_DataUsage.strListChangedPortableGroupId);
            ARAP_DataUsage.DU_ModifyUserGroup(shared, new List<string> { "9" }, true);
            Assert.Equal(new[] { shared }, ARAP_DataUsage.strListChangedPortableGroupId);

            // Removing a shared group also clears its resend mark, and a second remove of the same
            // id fails.
            Assert.Equal(ARAP_DataUsage.ERRORCODE_OK, ARAP_DataUsage.DU_RemoveUserGroup(shared));
            Assert.Empty(ARAP_DataUsage.strListChangedPortableGroupId);
            Assert.NotEqual(ARAP_DataUsage.ERRORCODE_OK, ARAP_DataUsage.DU_RemoveUserGroup(shared));
        }
    }

    [Collection("WpfModel")]
    public class OrderListTests
    {
        [Fact]
        public void AnOrderIsActivatedOnceAndOnlyWhenAllowed()
        {
            ARAP_OrderList.arOrderList = new ARAP_OrderList.ARAP_OrderList_RootItem();
            // The index is passed as text and selects the order by its position in order_list.
            ARAP_OrderList.arOrderList.order_list.Add(new ARAP_OrderList.ARAP_OrderList_OrderItem { activation_str = "a0", is_activated = "Y", can_be_activated = "Y" });
            ARAP_OrderList.arOrderList.order_list.Add(new ARAP_OrderList.ARAP_OrderList_OrderItem { activation_str = "a1", is_activated = "N", can_be_activated = "N" });
            // Lowercase "n" and "y" are read as N and Y, since this order activates.
            ARAP_OrderList.arOrderList.order_list.Add(new ARAP_OrderList.ARAP_OrderList_OrderItem { activation_str = "a2", is_activated = "n", can_be_activated = "y" });

            string str;
            Assert.Equal(ARAP_OrderList.ERRORCODE_FAILED_AlreadyActivated, ARAP_OrderList.OL_GetActivationStrByOrderIndex(out str, "0"));
            Assert.Equal(ARAP_OrderList.ERRORCODE_FAILED_CanNotActivate, ARAP_OrderList.OL_GetActivationStrByOrderIndex(out str, "1"));
            // On a refusal the activation string comes back empty.
            Assert.Equal(string.Empty, str);
            Assert.Equal(ARAP_OrderList.ERRORCODE_OK, ARAP_OrderList.OL_GetActivationStrByOrderIndex(out str, "2"));
            Assert.Equal("a2", str);
        }
    }
}
