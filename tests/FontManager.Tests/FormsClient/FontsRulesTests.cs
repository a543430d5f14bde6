using System;
using System.IO;
using System.Linq;
using FontManagerClient;
using FontManagerClient.App_Code.Engine;
using FontManagerClient.App_Code.Lib;
using FontManagerClient.App_Code.Module;
using Xunit;

namespace FontManager.Tests.FormsClient
{
    // The rules the font jobs rest on: the licence check of one font, the check of every server reply, the client's
    // date checks.
    [Collection("FormsClient")]
    public class FontsRulesTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own directory.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "fonts-rules-" + Guid.NewGuid().ToString("N"));

        public FontsRulesTests()
        {
            Directory.CreateDirectory(dir);
            // Messages are compared in the system language.
            AR_Parameter.PM_SetUiLanguageBySystem();
            // The client's log goes into the test's directory.
            AR_Path.strLogDirPathN = dir;
        }

        public void Dispose() { Directory.Delete(dir, true); }

        /// <summary>
        /// UTC in the ExpiredTime format, offset by minutes.
        /// </summary>
        static string Utc(double minutes)
        {
            return DateTime.Now.ToUniversalTime().AddMinutes(minutes).ToString("yyyyMMddHHmmss");
        }

        [Fact]
        public void FL1_CheckFontAuth_keeps_bought_and_running_rights_refuses_the_others_and_marks_what_ran_out()
        {
            var cases = new[]
            {
                // auth mode, expiry, result, auth mode after
                Tuple.Create("Buy", "20140102000000", 0, "Buy"),
                Tuple.Create("None", "20140101000000", -10, "None"),
                Tuple.Create("Trial", "20140101000000", -10, "Trial"),
                Tuple.Create("Trial(Expired)", Utc(60), -11, "Trial(Expired)"),
                Tuple.Create("Rent(Expired)", Utc(60), -12, "Rent(Expired)"),
                Tuple.Create("Trial(Using)", Utc(10), 0, "Trial(Using)"),
                Tuple.Create("Trial(Using)", Utc(-0.5), 0, "Trial(Using)"),      // within the minute of grace
                Tuple.Create("Trial(Using)", Utc(-2), -11, "Trial(Expired)"),
                Tuple.Create("Rent", Utc(3 * 24 * 60), 0, "Rent"),
                Tuple.Create("Rent", Utc(-2), -12, "Rent(Expired)"),
                Tuple.Create("Promote", Utc(60), -2, "Promote"),
            };
            // fontId is the row index, so call i checks row i.
            AR_FontList.xdFontListDoc.LoadXml("<FontList>" + string.Concat(cases.Select((c, i) =>
                "<FontInfo fontId=\"" + i + "\"><FontName>f" + i + "</FontName><AuthMode>" + c.Item1 + "</AuthMode><ExpiredTime>" + c.Item2 + "</ExpiredTime></FontInfo>")) + "</FontList>");
            // The root is set by hand; LoadXml does not set it.
            AR_FontList.xnFontListRoot = AR_FontList.xdFontListDoc.ChildNodes[0];

            for (int i = 0; i < cases.Length; i++)
            {
                // FL1_CheckFontAuth is private and is called by name. FL_CheckFontAuth then runs
                // on the mode FL1 may already have changed, and is true only where the code was 0.
                Assert.Equal(cases[i].Item3, (int)FontsClient.Call(typeof(AR_FontList), "FL1_CheckFontAuth", i));
                Assert.Equal(cases[i].Item4, FontsClient.Font(i.ToString()).SelectSingleNode(AR_FontList.FONTLIST_NODE_AUTHMODE).InnerText);
                Assert.Equal(cases[i].Item3 == 0, AR_FontList.FL_CheckFontAuth(i));
            }
        }

        [Fact]
        public void WA1_VerifyResponse_maps_the_server_codes_and_stamps_the_last_connection_only_when_accepted()
        {
            Func<string, int> verify = json => (int)FontsClient.Call(typeof(AR_WebApiConnector), "WA1_VerifyResponse", AR_Json.JS_JsonStrToXmlTree(json));
            var codes = new[]
            {
                Tuple.Create("3", -33), Tuple.Create("19", -33), Tuple.Create("35", -33),
                Tuple.Create("1", -34), Tuple.Create("17", -34), Tuple.Create("32", -34), Tuple.Create("33", -34), Tuple.Create("68", -34), Tuple.Create("72", -34),
                Tuple.Create("2", -35),
                Tuple.Create("18", -361), Tuple.Create("121", -361), Tuple.Create("122", -361), Tuple.Create("67", -361),
                Tuple.Create("65", -362), Tuple.Create("66", -363), Tuple.Create("126", -64),
                Tuple.Create("69", -65), Tuple.Create("70", -66), Tuple.Create("71", -66),
                Tuple.Create("99", -1),
            };
            // A known date shows whether any of the refused replies stamps it.
            AR_UserInfo.strLastConnectionDate = "20200101";
            foreach (var c in codes)
                Assert.Equal(c.Item2, verify("{\"error_code\":\"" + c.Item1 + "\",\"error_msg\":\"m\"}"));
            Assert.Equal("20200101", AR_UserInfo.strLastConnectionDate);

            // A zero code without error_msg is still refused.
            Assert.Equal(AR_WebApiConnector.RETURNCODE_FAILED_GETERRORMSG, verify("{\"error_code\":\"0\"}"));
            Assert.Equal(AR_WebApiConnector.RETURNCODE_FAILED_JSONTOXML, verify("not json"));
            Assert.Equal("20200101", AR_UserInfo.strLastConnectionDate);

            Assert.Equal(AR_WebApiConnector.RETURNCODE_OK, verify("{\"error_code\":\"0\",\"error_msg\":\"\",\"result\":\"x\"}"));
            // Only an accepted reply stamps the last connection, with today's UTC date.
            Assert.Equal(DateTime.Now.ToUniversalTime().ToString("yyyyMMdd"), AR_UserInfo.strLastConnectionDate);
        }

        [Fact]
        public void AW_CheckClientDate_OneWay_refuses_a_clock_set_back_and_moves_the_date_on()
        {
            string today = DateTime.Now.ToUniversalTime().ToString("yyyyMMdd");
            using (var boxes = new FontsMessageBoxAnswerer())
            {
                // A saved date two days ahead means the clock was set back: -6 and one box.
                AR_UserInfo.strOneWayDate = DateTime.Now.ToUniversalTime().AddDays(2).ToString("yyyyMMdd");
                Assert.Equal(-6, AR_AsyncWork.AW_CheckClientDate_OneWay());
                Assert.Equal(new[] { AR_Parameter.PM_GetStringFromResource("strMsgGeneral_ErrTimeMachine") }, boxes.Texts);

                // An unreadable date is refused too.
                AR_UserInfo.strOneWayDate = "2O24x";
                Assert.Equal(-6, AR_AsyncWork.AW_CheckClientDate_OneWay());

                AR_UserInfo.strOneWayDate = DateTime.Now.ToUniversalTime().AddDays(-3).ToString("yyyyMMdd");
                // A past date is accepted and moved on to today.
                Assert.Equal(0, AR_AsyncWork.AW_CheckClientDate_OneWay());
                Assert.Equal(today, AR_UserInfo.strOneWayDate);
                // Still one box: neither the unreadable nor the past date showed one.
                Assert.Single(boxes.Texts);
            }
        }

        [Fact]
        public void AW_CheckClientDate_LastConnection_allows_fourteen_days_without_the_server()
        {
            // Fifteen days without the server are refused; thirteen are allowed.
            AR_UserInfo.strLastConnectionDate = DateTime.Now.ToUniversalTime().AddDays(-15).ToString("yyyyMMdd");
            Assert.Equal(-6, AR_AsyncWork.AW_CheckClientDate_LastConnection());
            AR_UserInfo.strLastConnectionDate = DateTime.Now.ToUniversalTime().AddDays(-13).ToString("yyyyMMdd");
            Assert.Equal(0, AR_AsyncWork.AW_CheckClientDate_LastConnection());
            AR_UserInfo.strLastConnectionDate = "bad";
            Assert.Equal(-6, AR_AsyncWork.AW_CheckClientDate_LastConnection());
        }
    }
}
