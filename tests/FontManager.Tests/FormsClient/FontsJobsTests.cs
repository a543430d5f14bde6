using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using FontManagerClient;
using FontManagerClient.App_Code.Engine;
using FontManagerClient.App_Code.Lib;
using FontManagerClient.App_Code.Module;
using FontManagerClient.App_Code.UI;
using Xunit;

namespace FontManager.Tests.FormsClient
{
    // One user's session of the Windows Forms client against the stub server: the program starts as Program.Main
    // starts it (its main form on the tests' UI thread), and the tests click what the user clicks, in order.
    public sealed class FontsSession : IDisposable
    {
        internal readonly FontsServer Server = new FontsServer();
        internal readonly string Dir;
        internal Form_Main Form;
        ManualResetEvent ui;

        public FontsSession()
        {
            // A constructor that throws leaves xUnit no fixture to dispose, so the server is
            // disposed here before rethrowing.
            try { Dir = FontsClient.Start(Server); } catch { Server.Dispose(); throw; }
            // Dispose waits on ui after ending the form's message loop.
            Form = FontsClient.Open(out ui);
            // The launcher finds no stored user and the main form shows its log-in box.
            try { FontsClient.Wait(() => Form.IsHandleCreated && Box() != null && Launcher() == Form_Launcher.launchResult.LOGIN, 120, "the log-in box"); }
            catch { Dispose(); throw; }
        }

        /// <summary>
        /// Invoke runs the delegate on the form's UI thread and blocks until it returns, so
        /// controls and the client's static state are read there and not from the test thread.
        /// </summary>
        public T Ui<T>(Func<T> f) { return (T)Form.Invoke(f); }
        public void Ui(Action a) { Form.Invoke(a); }
        public object Call(string name, params object[] args) { return Ui(() => FontsClient.Call(Form, name, args)); }
        public T Field<T>(string name) where T : class { return Ui(() => FontsClient.Get<T>(Form, name)); }

        public Form_Launcher.launchResult Launcher() { return Ui(() => Form.formLauncher == null ? Form_Launcher.launchResult.EMPTY : Form.formLauncher.enumLauncherResult); }

        // The text of the message box the main form shows, or null when none is up.
        public string Box()
        {
            // A box counts only while the launcher form is hidden; the text comes from the box's
            // content label on the main form.
            return Ui(() => AR_MessageBox.f_messageBoxShowed && !Form.formLauncher.Visible ? FontsClient.Get<Control>(Form, "MsgBox_MsgContent_ContentLinkLabel").Text : null);
        }

        // Waits for a box, clicks its OK button and returns the box's text.
        public string ClickOk(int seconds = 60)
        {
            string text = null;
            // The text is taken while waiting, so the text returned is the one shown before OK is
            // clicked.
            FontsClient.Wait(() => (text = Box()) != null, seconds, "a message box");
            // Posted, not invoked, so the test thread does not wait for the OK handler; callers
            // wait for its effects themselves.
            Form.BeginInvoke((Action)(() => FontsClient.Call(Form, "MsgBox_OkButton_Click", null, EventArgs.Empty)));
            return text;
        }

        // Waits until the worker the form started has stopped and the form has taken its result.
        public void WaitWorker(int seconds = 120)
        {
            // All three are read in one Invoke, so they describe the same moment: the lock is off,
            // no flow is set and no worker thread is alive.
            FontsClient.Wait(() => Ui(() => !AR_Parameter.Lock_BgThreadRunning && AR_AsyncWork.enumFlowMode == AR_AsyncWork.flowMode.NONE && (AR_AsyncWork.threadWorker == null || !AR_AsyncWork.threadWorker.IsAlive)), seconds, "the worker");
        }

        // The tests tick the licence timer themselves: the form's own timers (next whole minute) are stopped so that no
        // check or update worker starts in the middle of a test's clicks.
        public void StopTimers(params string[] more)
        {
            Ui(() =>
            {
                // Dispose passes the message-box listener timer as well.
                foreach (string t in new[] { "MainForm_CheckLicenseTimer", "MainForm_CheckUpdateTimer" }.Concat(more))
                    FontsClient.Get<System.Windows.Forms.Timer>(Form, t).Enabled = false;
            });
        }

        public void Dispose()
        {
            try
            {
                // Timers are stopped first so that no tick starts a worker while the form is
                // closing.
                StopTimers("MainForm_MessageBoxListenerTimer");
                Ui(() =>
                {
                    Form.Hide();
                    // ExitThread ends the UI thread's message loop; ui is then waited for up to 30
                    // seconds.
                    Application.ExitThread();
                });
                ui.WaitOne(30000);
            }
            catch { }
            Server.Dispose();
            try { Directory.Delete(Dir, true); } catch { }
        }
    }

    /// <summary>
    /// One collection with FontsRulesTests: both set the client's static state, and xUnit runs a
    /// collection's tests one at a time.
    /// </summary>
    [Collection("FormsClient")]
    [TestCaseOrderer("FontManager.Tests.FormsClient.FontsByNameOrderer", "FontManager.Tests")]
    public class FontsJobsTests : IClassFixture<FontsSession>
    {
        readonly FontsSession s;
        public FontsJobsTests(FontsSession session) { s = session; }

        /// <summary>
        /// Expected texts come from the client's own resources, so the asserts hold in any UI
        /// language.
        /// </summary>
        static string Str(string name, params string[] args) { return AR_Parameter.PM_GetStringFromResource(name, args); }
        static string Text(string id, string node) { return FontsClient.Font(id).SelectSingleNode(node).InnerText; }
        static bool Loaded(string id) { return bool.Parse(Text(id, AR_FontList.FONTLIST_NODE_ISLOADED)); }

        void LogIn(string em, string pw)
        {
            s.Ui(() =>
            {
                FontsClient.Get<TextBox>(s.Form, "MsgBox_MemberEm_ValueTextBox").Text = em;
                FontsClient.Get<TextBox>(s.Form, "MsgBox_MemberPw_ValueTextBox").Text = pw;
            });
            s.ClickOk();
        }

        Panel Item(string fontId)
        {
            return s.Ui(() =>
            {
                // Position on the shown page is the index in the filtered list less the fonts on
                // earlier pages. With 2 a page on page 2, index 2 gives 0. A font not on this page
                // gives a name with no panel, and the [0] throws.
                int pos = AR_FontList.ltFilteredFontList.FindIndex(f => f.strFontId == fontId) - (AR_Pagination.intCurrentPage - 1) * AR_Pagination.intFontsPerPage;
                return (Panel)s.Form.Controls.Find(Form_Main_PageF_Layout.strName_PageF_Content_Item_Panel + pos, true)[0];
            });
        }

        void Apply(params string[] fontIds)
        {
            // Each call toggles the mark (Job2). Applying a marked font that is loaded unloads it
            // (Job3).
            foreach (string id in fontIds) s.Call("UI_PageF_Content_SelectItem", Item(id));
            s.Call("UI_PageF_Footer_ApplyButton_Click");
            // Apply runs on the worker, so the test waits for the form to take its result.
            s.WaitWorker();
        }

        [Fact]
        public void Job1_LogIn_refuses_an_empty_field_and_a_wrong_password_then_lets_the_account_in_and_loads_its_lists()
        {
            // The system-proxy box on the log-in box sets and saves the setting.
            s.Ui(() => FontsClient.Get<CheckBox>(s.Form, "MsgBox_UseSystemProxyCheckBox").Checked = true);
            // The check box's handler sets the setting at once, inside the Invoke.
            Assert.True(AR_UserConfig.booUseSystemProxy);
            s.Ui(() => FontsClient.Get<CheckBox>(s.Form, "MsgBox_UseSystemProxyCheckBox").Checked = false);
            Assert.False(AR_UserConfig.booUseSystemProxy);
            // With the box off, the client leaves no default web proxy.
            Assert.Null(System.Net.WebRequest.DefaultWebProxy);

            LogIn("demo@fonts.example", "");
            Assert.Equal(Str("strMsgLogIn_ErrIdPwEmpty"), s.ClickOk());
            // After an error box is closed, the log-in box comes back; the next values are typed
            // only once it is up.
            FontsClient.Wait(() => s.Box() != null && s.Launcher() == Form_Launcher.launchResult.LOGIN, 30, "the log-in box again");

            LogIn("demo@fonts.example", "wrong");
            Assert.Equal(Str("strMsgLogIn_ErrIdPwWrong"), s.ClickOk());
            FontsClient.Wait(() => s.Box() != null && s.Launcher() == Form_Launcher.launchResult.LOGIN, 30, "the log-in box again");
            // A refused log-in stores no user file.
            Assert.False(File.Exists(AR_Path.strUserInfoFilePath));

            LogIn("demo@fonts.example", "demo1234");
            // The stub server offers a newer version: the user answers "later" and the start goes on.
            FontsClient.Wait(() => s.Box() != null && s.Launcher() == Form_Launcher.launchResult.UPDATE, 120, "the update box");
            s.Form.BeginInvoke((Action)(() => FontsClient.Call(s.Form, "MsgBox_CancelButton_Click", null, EventArgs.Empty)));
            FontsClient.Wait(() => s.Launcher() == Form_Launcher.launchResult.FINISHED && s.Box() == null, 120, "the launcher to finish");
            // Stopped only once the launcher has finished, so the later jobs run with no timer
            // worker.
            s.StopTimers();
            Assert.Equal("10001", AR_UserInfo.strMemberId);
            Assert.True(File.Exists(AR_Path.strUserInfoFilePath));
            // The server's state holds the device id after log-in; Job6 relies on a restarted
            // server losing it.
            Assert.Contains(AR_UserInfo.strDeviceId, s.Server.State());
            // The document holds all six fonts; the filtered list shows only three (Job2).
            Assert.Equal(6, AR_FontList.xdFontListDoc.ChildNodes[0].ChildNodes.Count);
            Assert.Equal(2, AR_OrderList.xdOrderListDoc.ChildNodes[0].ChildNodes.Count);
            Assert.True(File.Exists(AR_Path.strFontListFilePath) && File.Exists(AR_Path.strGroupListFilePath) && File.Exists(AR_Path.strOrderListFilePath));
        }

        [Fact]
        public void Job2_FontList_shows_the_usable_fonts_with_previews_selects_and_shows_details()
        {
            // Trial fonts are usable, None fonts are not listed.
            Assert.Equal(new[] { "1001", "1003", "1005" }, s.Ui(() => AR_FontList.ltFilteredFontList.Select(f => f.strFontId).ToArray()));
            Assert.Equal("Trial", Text("1001", AR_FontList.FONTLIST_NODE_AUTHMODE));
            Assert.Equal("None", Text("1002", AR_FontList.FONTLIST_NODE_AUTHMODE));
            Panel item = Item("1003");
            string name = Form_Main_PageF_Layout.strName_PageF_Content_Item_FontName_Label;
            Assert.Equal("DejaVu Serif", s.Ui(() => item.Controls.Find(name + item.Name.Substring(Form_Main_PageF_Layout.strName_PageF_Content_Item_Panel.Length), true)[0].Text));
            // Its preview is the one downloaded from the server.
            string preview = Path.Combine(AR_Path.strFontPreviewPathN.Replace('\\', '/'), "1003.png");
            string pos0 = item.Name.Substring(Form_Main_PageF_Layout.strName_PageF_Content_Item_Panel.Length);
            using (var downloaded = new System.Drawing.Bitmap(preview))
                Assert.Equal(downloaded.Size, s.Ui(() => item.Controls.Find(Form_Main_PageF_Layout.strName_PageF_Content_Item_FontPreviewBox_PreviewPic_Panel + pos0, true)[0].BackgroundImage.Size));

            s.Call("UI_PageF_Content_SelectItem", item);
            Assert.Equal("1", Text("1003", AR_FontList.FONTLIST_NODE_ISSELECTED));
            Assert.Equal(Str("strFliFontNum", "1"), s.Ui(() => FontsClient.Get<Label>(s.Form, "PageF_Header_ProgressLabel").Text));
            s.Call("UI_PageF_Content_SelectItem", item);
            Assert.Equal("0", Text("1003", AR_FontList.FONTLIST_NODE_ISSELECTED));

            string pos = item.Name.Substring(Form_Main_PageF_Layout.strName_PageF_Content_Item_Panel.Length);
            Panel detailButton = s.Ui(() => (Panel)item.Controls.Find(Form_Main_PageF_Layout.strName_PageF_Content_Item_DetailExpandButton_Panel + pos, true)[0]);
            Control detail = s.Ui(() => item.Controls.Find(Form_Main_PageF_Layout.strName_PageF_Content_Item_FontDetail_Label + pos, true)[0]);
            // The toggle is checked against the state before the click, whatever that state was.
            bool before = s.Ui(() => detail.Visible);
            s.Call("UI_PageF_Content_Item_ShowHideDetail", detailButton);
            Assert.NotEqual(before, s.Ui(() => detail.Visible));
        }

        [Fact]
        public void Job3_ApplyChanges_loads_a_trial_font_on_the_page_shown_starts_its_trial_and_unloads_it()
        {
            // Two fonts a page: DejaVu Sans Mono is alone on page 2.
            s.Ui(() => { AR_Pagination.intFontsPerPage = 2; FontsClient.Call(s.Form, "UI_PageF_TurnToSpecifyPage", 2); });
            // On page 2 with 2 a page, the first index shown is 2, the third filtered font.
            Assert.Equal("1005", s.Ui(() => AR_FontList.ltFilteredFontList[AR_Pagination.intCurrentPageFontIndexMin].strFontId));
            // Taken before Apply, so the expiry must lie between before plus the trial and now
            // plus the trial. The second less allows for the expiry's whole seconds.
            DateTime before = DateTime.Now.ToUniversalTime();
            Apply("1005");
            Assert.True(Loaded("1005"));
            Assert.Equal("Trial(Using)", Text("1005", AR_FontList.FONTLIST_NODE_AUTHMODE));
            DateTime expiry = DateTime.ParseExact(Text("1005", AR_FontList.FONTLIST_NODE_EXPIREDTIME), "yyyyMMddHHmmss", null);
            Assert.InRange(expiry, before.AddMinutes(AR_Parameter.intTrialMinutes).AddSeconds(-1), DateTime.Now.ToUniversalTime().AddMinutes(AR_Parameter.intTrialMinutes));
            // The row shows the minutes left of its own trial.
            string detail = s.Ui(() => s.Form.Controls.Find(Form_Main_PageF_Layout.strName_PageF_Content_Item_FontDetail_Label + "0", true)[0].Text);
            // Two counts are accepted because time passes between the load and the read.
            Assert.Contains(detail, new[] { Str("strMsgFontAuthMode_TrialUsing", "14"), Str("strMsgFontAuthMode_TrialUsing", "15") });
            // What AddFontResource took is the TrueType font made from the downloaded WOFF2.
            string[] secret = Directory.GetFiles(AR_Path.strSecretDirPathN);
            // One file only: no other font is loaded at this point.
            Assert.Single(secret);
            // 00 01 00 00 is the sfnt version that opens a TrueType font file.
            Assert.Equal(new byte[] { 0, 1, 0, 0 }, File.ReadAllBytes(secret[0]).Take(4).ToArray());
            Assert.Contains("\"1005\":\"Trial(Using)\"", s.Server.State());
            Assert.Equal(1, AR_Parameter.intLoadedFont);

            // The same font applied again is unloaded.
            Apply("1005");
            Assert.False(Loaded("1005"));
            Assert.Equal(0, AR_Parameter.intLoadedFont);

            // A font the account has no right to gets no link: the server refuses it (69).
            Assert.Equal(AR_WebApiConnector.RETURNCODE_FAILED_AUTH_REJECTED, AR_WebApiConnector.WA_GetFont("1002", "woff2", "None", string.Empty));
            // A refusal leaves the link empty.
            Assert.Equal(string.Empty, AR_Parameter.strWebApiResult_GetFont);

            // Load all marks every listed font; applying loads them.
            s.Ui(() => { AR_Pagination.intFontsPerPage = AR_Parameter.intFontsPerPage_Default; FontsClient.Call(s.Form, "UI_PageF_TurnToSpecifyPage", 1); });
            s.Call("UI_PageF_Footer_LoadAllButton_Click");
            s.Call("UI_PageF_Footer_ApplyButton_Click");
            s.WaitWorker();
            Assert.Equal(3, AR_Parameter.intLoadedFont);
            Assert.All(new[] { "1001", "1003", "1005" }, id => Assert.Equal("Trial(Using)", Text(id, AR_FontList.FONTLIST_NODE_AUTHMODE)));
            // Unload all marks the loaded ones; applying unloads them, and Load all brings them back.
            s.Call("UI_PageF_Footer_UnloadAllButton_Click");
            s.Call("UI_PageF_Footer_ApplyButton_Click");
            s.WaitWorker();
            Assert.Equal(0, AR_Parameter.intLoadedFont);
            Assert.All(new[] { "1001", "1003", "1005" }, id => Assert.False(Loaded(id)));
            // Three trials stay loaded for Job4 and Job5.
            s.Call("UI_PageF_Footer_LoadAllButton_Click");
            s.Call("UI_PageF_Footer_ApplyButton_Click");
            s.WaitWorker();
            Assert.Equal(3, AR_Parameter.intLoadedFont);
        }

        [Fact]
        public void Job4_Refresh_fetches_the_lists_again_and_shows_a_purchase()
        {
            // The stub server records a purchase of 1002 before the refresh.
            s.Server.Post("/test/purchase", "font_id=1002&auth_mode=Buy");
            s.Ui(() => FontsClient.Call(s.Form, "UI_Refresh"));
            // Only the start of the text is checked; more follows the OK message.
            Assert.StartsWith(Str("strMsgRefresh_Ok"), s.ClickOk());
            s.WaitWorker();
            Assert.Equal("Buy", Text("1002", AR_FontList.FONTLIST_NODE_AUTHMODE));
            // Once bought, 1002 is usable and so listed.
            Assert.Contains("1002", s.Ui(() => AR_FontList.ltFilteredFontList.Select(f => f.strFontId).ToArray()));
            // The trials started on this device stay as they were.
            Assert.Equal("Trial(Using)", Text("1003", AR_FontList.FONTLIST_NODE_AUTHMODE));
        }

        [Fact]
        public void Job5_LicenceTimer_unloads_a_trial_whose_time_has_run_out()
        {
            int loaded = AR_Parameter.intLoadedFont;
            // Time passes: the trial of 1003 ended two minutes ago.
            s.Ui(() => FontsClient.Font("1003").SelectSingleNode(AR_FontList.FONTLIST_NODE_EXPIREDTIME).InnerText = DateTime.Now.ToUniversalTime().AddMinutes(-2).ToString("yyyyMMddHHmmss"));
            // Timers are stopped, so the tick is called directly.
            s.Call("MainForm_CheckLicenseTimer_Tick", null, EventArgs.Empty);
            Assert.Equal(Str("strMsgRefresh_UnloadDetail", "1"), s.ClickOk());
            s.WaitWorker();
            s.StopTimers();
            Assert.Equal("Trial(Expired)", Text("1003", AR_FontList.FONTLIST_NODE_AUTHMODE));
            Assert.False(Loaded("1003"));
            Assert.True(Loaded("1001"));
            Assert.Equal(loaded - 1, AR_Parameter.intLoadedFont);
            // 1001 and 1005 are still in trial, so the flag stays set.
            Assert.True(AR_Parameter.f_HasUsingTrial);
        }

        [Fact]
        public void Job6_LogIn_again_when_the_stored_user_is_refused_at_start()
        {
            // A new server knows no signed-in device: the stored user's device is refused (67).
            s.Server.Stop();
            s.Server.Start();
            Assert.DoesNotContain(AR_UserInfo.strDeviceId, s.Server.State());
            // The start with the stored user, as the shown main form does it.
            s.Form.BeginInvoke((Action)(() => FontsClient.Call(s.Form, "UI_CallLauncher", (int)AR_AsyncWork.initMileStone.STEP_LOAD_USERINFO)));
            FontsClient.Wait(() => s.Box() != null && s.Launcher() == Form_Launcher.launchResult.RELOGIN, 120, "the log-in-again box");
            Assert.Equal(Str("strMsgReLogIn_Content"), s.Box());
            // The e-mail is filled in from the stored user.
            Assert.Equal("demo@fonts.example", s.Ui(() => FontsClient.Get<TextBox>(s.Form, "MsgBox_MemberEm_ValueTextBox").Text));
            LogIn("demo@fonts.example", "demo1234");
            FontsClient.Wait(() => s.Box() != null && s.Launcher() == Form_Launcher.launchResult.UPDATE, 120, "the update box");
            s.Form.BeginInvoke((Action)(() => FontsClient.Call(s.Form, "MsgBox_CancelButton_Click", null, EventArgs.Empty)));
            FontsClient.Wait(() => s.Launcher() == Form_Launcher.launchResult.FINISHED && s.Box() == null, 120, "the launcher to finish");
            s.StopTimers();
            Assert.Contains(AR_UserInfo.strDeviceId, s.Server.State());
        }

        [Fact]
        public void Job7_FontList_scrolls_with_the_wheel_to_rows_below_the_panel()
        {
            // All six fonts (the setting "show full fonts") are more rows than the list's panel shows.
            s.Call("EV_PageC_Content_ShowFullFonts_ValueButton_Click", null, EventArgs.Empty);
            Panel list = s.Ui(() => FontsClient.Get<Panel>(s.Form, "PageF_Content_Panel")), last = Item("1006");
            Assert.True(s.Ui(() => last.Top >= list.ClientSize.Height));
            for (int i = 0; i < 10; i++)
                s.Ui(() => FontsClient.Call(list, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 10, 10, -120)));
            Assert.True(s.Ui(() => last.Bottom <= list.ClientSize.Height));
            s.Call("EV_PageC_Content_ShowFullFonts_ValueButton_Click", null, EventArgs.Empty);
        }
    }
}
