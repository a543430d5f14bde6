// Stand-in for the product's web server (not the real one): the Windows Forms client's web API, <base>/WebApi/api/...
// Every call is a form POST (Client-Key header); the reply is JSON with error_code and error_msg, and "result" is base64
// of DES (CBC, PKCS7; key = the client's AR_Parameter.strTeltefenKey, IV = the device key handed out at sign-in, or
// strTeltefenKey2 for the sign-in reply). Sign-in is a plain stand-in: the account in data/account.txt is accepted, any
// other e-mail or password refused. Every font is unpaid (Trial or None, as data/fonts.txt says) unless a test's own call
// records a purchase (POST /test/purchase) or an activatable order (POST /test/order) that api/items/activate activates.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Web.Script.Serialization;

namespace FontServer
{
    class Order
    {
        public string order_no, name, activation_str, auth_mode;
        public int auth_month, auth_device_num, unused_device_num;
        public bool is_activated, can_be_activated;
        public DateTime start, end;
        public List<string> font_ids;
    }

    static class WebApi
    {
        public const string PREFIX = "/WebApi/api/";
        const string DATE_FORMAT = "yyyy-MM-dd HH:mm:ss";
        const string STAMP_FORMAT = "yyyyMMddHHmmss";
        const string STAMP_DEFAULT = "20140101000000"; // the client's dtDefault: no expiry shown
        const string STAMP_INF = "20140102000000";     // the client's dtInf: never expires

        static string strKey, strKey2;
        static Dictionary<string, string> account;
        static List<Dictionary<string, string>> fonts, tags, groups, news;
        static List<Order> orders = new List<Order>();

        // state the clients and tests change, kept in memory
        static readonly object lockState = new object();
        static Dictionary<string, string> devices = new Dictionary<string, string>();            // device_id -> device key
        static Dictionary<string, DateTime> trials = new Dictionary<string, DateTime>();         // font_id -> trial start (UTC)
        static Dictionary<string, Order> purchases = new Dictionary<string, Order>();            // font_id -> purchase
        static Dictionary<string, string[]> tmpFiles = new Dictionary<string, string[]>();       // file name -> font_id, device key
        static int intOrderListVer = 1, intFontListVer = 1, intNewsListVer = 1;
        static Random random = new Random();

        public static void Load()
        {
            // The DES keys are the client's own, read from its source so the two never differ.
            string strParam = File.ReadAllText(Path.Combine(FontServer.strRepoRootN, "002_FontManagerClient", "src", "AR_Parameter.cs"));
            strKey = Regex.Match(strParam, "strTeltefenKey\\s*=\\s*\"([^\"]*)\"").Groups[1].Value;
            strKey2 = Regex.Match(strParam, "strTeltefenKey2\\s*=\\s*\"([^\"]*)\"").Groups[1].Value;

            account = FontServer.ReadSettings("account.txt");
            fonts = FontServer.ReadTable("fonts.txt");
            tags = FontServer.ReadTable("tags.txt");
            groups = FontServer.ReadTable("groups.txt");
            news = FontServer.ReadTable("news.txt");
            foreach (Dictionary<string, string> row in FontServer.ReadTable("orders.txt"))
            {
                orders.Add(new Order
                {
                    order_no = row["order_no"], name = row["name"], activation_str = row["activation_str"], auth_mode = row["auth_mode"],
                    auth_month = int.Parse(row["auth_month"]), auth_device_num = int.Parse(row["auth_device_num"]),
                    unused_device_num = int.Parse(row["unused_device_num"]),
                    is_activated = row["is_activated"] == "Y", can_be_activated = row["can_be_activated"] == "Y",
                    start = ParseDate(row["start_date"]), end = ParseDate(row["end_date"]),
                    font_ids = SplitList(row["font_ids"]),
                });
            }
            Fonts.Load(fonts);
        }

        /// yyyy-MM-dd HH:mm:ss, yyyy-MM-dd, or today+N / today-N days (UTC).
        public static DateTime ParseDate(string strDate)
        {
            Match m = Regex.Match(strDate, "^today([+-]\\d+)?$");
            if (m.Success) return DateTime.UtcNow.Date.AddDays(m.Groups[1].Success ? int.Parse(m.Groups[1].Value) : 0);
            return DateTime.ParseExact(strDate, new[] { DATE_FORMAT, "yyyy-MM-dd" }, CultureInfo.InvariantCulture, DateTimeStyles.None);
        }

        static List<string> SplitList(string strList)
        {
            return strList.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()).ToList();
        }

        public static byte[] Encrypt(byte[] bytes, string strIv)
        {
            using (DESCryptoServiceProvider des = new DESCryptoServiceProvider { Key = Encoding.ASCII.GetBytes(strKey), IV = Encoding.ASCII.GetBytes(strIv) })
            {
                return des.CreateEncryptor().TransformFinalBlock(bytes, 0, bytes.Length);
            }
        }

        static string Decrypt(string strBase64, string strIv)
        {
            try
            {
                byte[] bytes = Convert.FromBase64String(strBase64);
                using (DESCryptoServiceProvider des = new DESCryptoServiceProvider { Key = Encoding.ASCII.GetBytes(strKey), IV = Encoding.ASCII.GetBytes(strIv) })
                {
                    return Encoding.UTF8.GetString(des.CreateDecryptor().TransformFinalBlock(bytes, 0, bytes.Length));
                }
            }
            catch
            {
                return null;
            }
        }

        static Dictionary<string, object> Reply(string strErrorCode, string strErrorMsg)
        {
            return new Dictionary<string, object> { { "error_code", strErrorCode }, { "error_msg", strErrorMsg } };
        }

        static Dictionary<string, object> Result(object result, string strIv)
        {
            Dictionary<string, object> reply = Reply("0", string.Empty);
            string strJson = result as string ?? new JavaScriptSerializer { MaxJsonLength = int.MaxValue }.Serialize(result);
            reply["result"] = Convert.ToBase64String(Encrypt(Encoding.UTF8.GetBytes(strJson), strIv));
            return reply;
        }

        /// One call of the client; null when there is no such call.
        public static Dictionary<string, object> Call(string strApi, Dictionary<string, string> form)
        {
            lock (lockState)
            {
                // client_date is the UTC date (yyyyMMdd, some calls with HHmmss): a clock a day or more off is refused.
                string strDate = FontServer.Field(form, "client_date");
                DateTime dtClient;
                if (strDate.Length < 8) return Reply("1", "client_date is empty");
                if (!DateTime.TryParseExact(strDate.Substring(0, 8), "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out dtClient))
                    return Reply("32", "client_date is no date");
                if (Math.Abs((dtClient - DateTime.UtcNow.Date).TotalDays) > 1) return Reply("2", "client_date is out of sync");

                if (strApi == "newInstall/info") return NewInstallation(form);

                // Every other call comes from a signed-in device; some also carry the password.
                if (FontServer.Field(form, "member_id") != account["member_id"]) return Reply("121", "unknown member");
                string strDeviceKey;
                if (!devices.TryGetValue(FontServer.Field(form, "device_id"), out strDeviceKey)) return Reply("67", "device not signed in");
                bool booPwSent = form.ContainsKey("member_pw");
                if (booPwSent && Decrypt(form["member_pw"], strKey2) != account["member_pw"]) return Reply("122", "wrong password");

                switch (strApi)
                {
                    case "update/info": return booPwSent ? CheckUpdate() : Reply("1", "member_pw is empty");
                    case "font/list": return booPwSent ? Result(FontList(), strDeviceKey) : Reply("1", "member_pw is empty");
                    case "order/list": return booPwSent ? Result(OrderList(), strDeviceKey) : Reply("1", "member_pw is empty");
                    case "items/activate": return booPwSent ? Activate(FontServer.Field(form, "activation_str")) : Reply("1", "member_pw is empty");
                    case "font/url": return booPwSent ? FontUrl(FontServer.Field(form, "font_id"), strDeviceKey) : Reply("1", "member_pw is empty");
                    case "font/delete": return booPwSent ? DeleteTmpFile(FontServer.Field(form, "file_name")) : Reply("1", "member_pw is empty");
                    case "group/list": return Result(GroupList(), strDeviceKey);
                    case "group/font": return GroupFonts(FontServer.Field(form, "group_id"), strDeviceKey);
                    case "news/list": return Result(NewsList(), strDeviceKey);
                    case "font/code": return SearchCodePoint(FontServer.Field(form, "code"), strDeviceKey);
                }
                return null;
            }
        }

        /// Sign-in of a device: result "member_id,device_key", encrypted with the two client keys.
        static Dictionary<string, object> NewInstallation(Dictionary<string, string> form)
        {
            string strEm = FontServer.Field(form, "member_em"), strPw = FontServer.Field(form, "member_pw"), strDeviceId = FontServer.Field(form, "device_id");
            if (strEm.Length == 0 || strPw.Length == 0 || strDeviceId.Length == 0) return Reply("1", "member_em, member_pw or device_id is empty");
            if (!string.Equals(strEm, account["member_em"], StringComparison.OrdinalIgnoreCase)) return Reply("121", "unknown member");
            if (Decrypt(strPw, strKey2) != account["member_pw"]) return Reply("122", "wrong password");
            string strDeviceKey;
            if (!devices.TryGetValue(strDeviceId, out strDeviceKey))
            {
                if (devices.Count >= int.Parse(account["max_devices"])) return Reply("66", "all devices of the account are in use");
                const string CHARS = "ABCDEFGHJKLMNPQRSTUVWXYZabcdefghijkmnopqrstuvwxyz23456789";
                strDeviceKey = new string(Enumerable.Range(0, 8).Select(i => CHARS[random.Next(CHARS.Length)]).ToArray());
                devices[strDeviceId] = strDeviceKey;
            }
            return Result(account["member_id"] + "," + strDeviceKey, strKey2);
        }

        static Dictionary<string, object> CheckUpdate()
        {
            Dictionary<string, object> reply = Reply("0", string.Empty);
            reply["app_version"] = UpdateApi.strAppVersion;
            reply["order_list_version"] = intOrderListVer.ToString();
            reply["font_list_version"] = intFontListVer.ToString();
            reply["group_list_version"] = "1";
            reply["news_list_version"] = intNewsListVer.ToString();
            reply["search_layout_version"] = UpdateApi.settings["search_layout_version"];
            reply["release_note"] = UpdateApi.settings["release_note"];
            return reply;
        }

        /// The account's right to a font now: auth mode and expiry stamp (yyyyMMddHHmmss, UTC).
        static string[] FontAuth(Dictionary<string, string> font)
        {
            DateTime dtNow = DateTime.UtcNow;
            string strId = font["font_id"];
            List<Order> paid = orders.Where(o => o.is_activated && o.font_ids.Contains(strId)).ToList();
            Order purchase;
            if (purchases.TryGetValue(strId, out purchase)) paid.Add(purchase);
            if (paid.Any(o => o.auth_mode == "Buy")) return new[] { "Buy", STAMP_INF };
            if (paid.Count > 0)
            {
                DateTime dtEnd = paid.Max(o => o.end);
                return new[] { dtEnd > dtNow ? "Rent" : "Rent(Expired)", dtEnd.ToString(STAMP_FORMAT) };
            }
            if (font["auth_mode"] == "Trial")
            {
                DateTime dtStart;
                if (!trials.TryGetValue(strId, out dtStart)) return new[] { "Trial", STAMP_DEFAULT };
                DateTime dtEnd = dtStart.AddMinutes(int.Parse(account["trial_minutes"]));
                return new[] { dtEnd > dtNow ? "Trial(Using)" : "Trial(Expired)", dtEnd.ToString(STAMP_FORMAT) };
            }
            return new[] { "None", STAMP_DEFAULT };
        }

        static object FontList()
        {
            List<object> list = new List<object>();
            for (int i = 0; i < fonts.Count; i++)
            {
                Dictionary<string, string> font = fonts[i];
                string[] auth = FontAuth(font);
                list.Add(new Dictionary<string, object>
                {
                    { "serial", i.ToString() }, { "font_id", font["font_id"] }, { "font_name", font["font_name"] },
                    { "search_name", font["search_name"] }, { "file_content", font["file_content"] }, { "file_format", font["file_format"] },
                    { "file_version", "1" }, { "file_size", Fonts.EncryptedSize(font["font_id"]).ToString() }, { "preview_string_id", "1" },
                    { "expired_time", auth[1] }, { "auth_mode", auth[0] }, { "visible", "1" }, { "tag_id_list", font["tag_ids"] },
                });
            }
            List<object> tagList = tags.Select(t => (object)new Dictionary<string, object> { { "tag_id", t["tag_id"] }, { "name", t["name"] } }).ToList();
            return new Dictionary<string, object> { { "font_list", list }, { "tag_list", tagList } };
        }

        static object OrderList()
        {
            List<object> list = new List<object>();
            foreach (Order o in orders)
            {
                list.Add(new Dictionary<string, object>
                {
                    { "is_activated", o.is_activated ? "Y" : "N" }, { "can_be_activated", o.can_be_activated ? "Y" : "N" },
                    { "name", o.name }, { "order_no", o.order_no }, { "activation_str", o.activation_str },
                    { "start_date", o.start.ToString(DATE_FORMAT) }, { "end_date", o.end.ToString(DATE_FORMAT) },
                    { "auth_month", o.auth_month.ToString() }, { "auth_device_num", o.auth_device_num.ToString() },
                    { "unused_device_num", o.unused_device_num.ToString() }, { "auth_mode", o.auth_mode }, { "font_id_list", o.font_ids },
                });
            }
            return new Dictionary<string, object> { { "order_list", list } };
        }

        /// Activates the account's orders named by activation_str (comma-separated): their time starts now and their fonts
        /// become the account's. Result (plain text): the activated order numbers.
        static Dictionary<string, object> Activate(string strActivation)
        {
            List<string> names = SplitList(strActivation);
            if (names.Count == 0) return Reply("1", "activation_str is empty");
            List<Order> found = orders.Where(o => names.Contains(o.activation_str)).ToList();
            if (found.Count != names.Count) return Reply("17", "no such order");
            if (found.Any(o => !o.can_be_activated)) return Reply("69", "order cannot be activated");
            foreach (Order o in found)
            {
                o.is_activated = true;
                o.unused_device_num--;
                o.can_be_activated = false;
                o.start = DateTime.UtcNow;
                o.end = o.auth_mode == "Buy" ? new DateTime(2099, 12, 31, 23, 59, 59) : o.start.AddMonths(o.auth_month);
            }
            intOrderListVer++;
            intFontListVer++;
            Dictionary<string, object> reply = Reply("0", string.Empty);
            reply["result"] = string.Join(",", found.Select(o => o.order_no));
            return reply;
        }

        /// Link to the font's file, made for this device: result = encrypted URL of <base>/download/fonts/<name>.woff2.
        /// The first link of a Trial font starts its trial.
        static Dictionary<string, object> FontUrl(string strFontId, string strDeviceKey)
        {
            Dictionary<string, string> font = fonts.FirstOrDefault(f => f["font_id"] == strFontId);
            if (font == null) return Reply("17", "no such font");
            string strMode = FontAuth(font)[0];
            if (strMode == "None") return Reply("69", "no right to this font");
            if (strMode == "Trial(Expired)" || strMode == "Rent(Expired)") return Reply("70", "right to this font has expired");
            if (strMode == "Trial")
            {
                trials[strFontId] = DateTime.UtcNow;
                intFontListVer++;
            }
            string strFileName = Guid.NewGuid().ToString("N") + (font["file_format"] == "woff2" ? ".woff2" : ".ttf");
            tmpFiles[strFileName] = new[] { strFontId, strDeviceKey };
            return Result(FontServer.strBaseUrl + "/download/fonts/" + strFileName, strDeviceKey);
        }

        /// The client names the file as it stored it, with its "w_" prefix.
        static Dictionary<string, object> DeleteTmpFile(string strFileName)
        {
            if (strFileName.StartsWith("w_")) strFileName = strFileName.Substring(2);
            if (!tmpFiles.Remove(strFileName)) return Reply("17", "no such file");
            Dictionary<string, object> reply = Reply("0", string.Empty);
            reply["result"] = "deleted " + strFileName;
            return reply;
        }

        /// A font file made by api/font/url: the font's bytes, DES-encrypted with the requesting device's key.
        public static byte[] TmpFile(string strFileName)
        {
            lock (lockState)
            {
                string[] entry;
                if (!tmpFiles.TryGetValue(strFileName, out entry)) return null;
                return Encrypt(Fonts.FontBytes(entry[0]), entry[1]);
            }
        }

        static object GroupList()
        {
            List<object> list = groups.Select(g => (object)new Dictionary<string, object>
            {
                { "group_id", g["group_id"] }, { "sequence", g["sequence"] }, { "name_eng", g["name_eng"] }, { "name_cht", g["name_cht"] },
                { "name_chs", g["name_chs"] }, { "name_jpn", g["name_jpn"] }, { "version", g["version"] }, { "visible", g["visible"] },
                { "selectable", g["selectable"] },
            }).ToList();
            return new Dictionary<string, object> { { "group_list", list } };
        }

        static Dictionary<string, object> GroupFonts(string strGroupId, string strDeviceKey)
        {
            Dictionary<string, string> group = groups.FirstOrDefault(g => g["group_id"] == strGroupId);
            if (group == null) return Reply("17", "no such group");
            List<object> ids = SplitList(group["font_ids"]).Select(id => (object)new Dictionary<string, object> { { "font_id", id } }).ToList();
            return Result(new Dictionary<string, object> { { "font_id_list", ids }, { "version", group["version"] } }, strDeviceKey);
        }

        static object NewsList()
        {
            List<object> list = news.Select(n => (object)new Dictionary<string, object>
            {
                { "news_id", n["news_id"] }, { "language", n["language"] }, { "level", n["level"] },
                { "start_date", ParseDate(n["start_date"]).ToString(DATE_FORMAT) }, { "end_date", ParseDate(n["end_date"]).ToString(DATE_FORMAT) },
                { "news_date", ParseDate(n["news_date"]).ToString(DATE_FORMAT) }, { "title", n["title"] }, { "content", n["content"] },
                { "links_list", new List<object> { new Dictionary<string, object> { { "name", n["link_name"] }, { "link", n["link"] } } } },
            }).ToList();
            return new Dictionary<string, object> { { "news_list", list } };
        }

        /// code: a code point in decimal. Result: the ids of the fonts that have it.
        static Dictionary<string, object> SearchCodePoint(string strCode, string strDeviceKey)
        {
            int intCode;
            if (strCode.Length == 0) return Reply("1", "code is empty");
            if (!int.TryParse(strCode, out intCode)) return Reply("32", "code is no number");
            List<string> ids = new List<string>();
            foreach (Dictionary<string, string> font in fonts)
            {
                foreach (string strRange in SplitList(font["code_points"]))
                {
                    string[] ends = strRange.Split('-');
                    if (intCode >= Convert.ToInt32(ends[0], 16) && intCode <= Convert.ToInt32(ends[ends.Length - 1], 16))
                    {
                        ids.Add(font["font_id"]);
                        break;
                    }
                }
            }
            if (ids.Count == 0) return Reply("17", "no font has this code point");
            return Result(new Dictionary<string, object> { { "font_id_list", ids } }, strDeviceKey);
        }

        // ---- test-only hooks (POST /test/...): what a purchase on the shop would record ----

        /// /test/order: name, font_ids (comma-separated), auth_mode (Rent or Buy, default Rent), auth_month (default 12),
        /// device_num (default 1). Records an order the account can activate; replies its order_no and activation_str.
        public static Dictionary<string, object> TestOrder(Dictionary<string, string> form)
        {
            lock (lockState)
            {
                List<string> ids = SplitList(FontServer.Field(form, "font_ids"));
                if (ids.Count == 0 || ids.Any(id => !fonts.Any(f => f["font_id"] == id))) return Reply("32", "font_ids must name fonts of the list");
                string strMode = FontServer.Field(form, "auth_mode").Length > 0 ? form["auth_mode"] : "Rent";
                if (strMode != "Rent" && strMode != "Buy") return Reply("32", "auth_mode must be Rent or Buy");
                int intMonths = FontServer.Field(form, "auth_month").Length > 0 ? int.Parse(form["auth_month"]) : 12;
                int intDevices = FontServer.Field(form, "device_num").Length > 0 ? int.Parse(form["device_num"]) : 1;
                int intNo = orders.Count + 1;
                Order o = new Order
                {
                    order_no = "ORD-TEST-" + intNo.ToString("0000"), activation_str = "ACT-TEST-" + intNo.ToString("0000"),
                    name = FontServer.Field(form, "name").Length > 0 ? form["name"] : "Test order " + intNo, auth_mode = strMode,
                    auth_month = intMonths, auth_device_num = intDevices, unused_device_num = intDevices,
                    is_activated = false, can_be_activated = true, start = DateTime.UtcNow, font_ids = ids,
                };
                o.end = strMode == "Buy" ? new DateTime(2099, 12, 31, 23, 59, 59) : o.start.AddMonths(intMonths);
                orders.Add(o);
                intOrderListVer++;
                Dictionary<string, object> reply = Reply("0", string.Empty);
                reply["order_no"] = o.order_no;
                reply["activation_str"] = o.activation_str;
                return reply;
            }
        }

        /// /test/purchase: font_id, auth_mode (Buy or Rent, default Buy), days (Rent only, default 30). Records the purchase.
        public static Dictionary<string, object> TestPurchase(Dictionary<string, string> form)
        {
            lock (lockState)
            {
                string strId = FontServer.Field(form, "font_id");
                if (!fonts.Any(f => f["font_id"] == strId)) return Reply("32", "font_id must name a font of the list");
                string strMode = FontServer.Field(form, "auth_mode").Length > 0 ? form["auth_mode"] : "Buy";
                if (strMode != "Rent" && strMode != "Buy") return Reply("32", "auth_mode must be Rent or Buy");
                int intDays = FontServer.Field(form, "days").Length > 0 ? int.Parse(form["days"]) : 30;
                purchases[strId] = new Order { auth_mode = strMode, start = DateTime.UtcNow, end = DateTime.UtcNow.AddDays(intDays), font_ids = new List<string> { strId } };
                intFontListVer++;
                return Reply("0", string.Empty);
            }
        }

        /// /test/state: what the server holds now (devices, font rights, orders), for tests to check.
        public static Dictionary<string, object> TestState()
        {
            lock (lockState)
            {
                Dictionary<string, object> reply = Reply("0", string.Empty);
                reply["devices"] = devices.Keys.ToList();
                reply["fonts"] = fonts.ToDictionary(f => f["font_id"], f => (object)FontAuth(f)[0]);
                reply["orders"] = ((Dictionary<string, object>)OrderList())["order_list"];
                reply["tmp_files"] = tmpFiles.Keys.ToList();
                return reply;
            }
        }
    }
}
