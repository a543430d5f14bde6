// Stand-in for the product's web server, for running and testing here only: it is not the real server.
// HTTP on 127.0.0.1 (HttpListener). It serves the update API the updater and the client call, the Windows Forms
// client's web API, and the files their replies point at, from the plain text files in data/ beside it; what the
// clients change (devices, purchases, activations) is kept in memory.
//   mono FontServer.exe <port>                                    serve until killed
//   mono FontServer.exe <port> /WriteServerConfig <client exe>   write the client's ServerConfig.enc, pointing at
//                                                                this server, with the client's own code
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Web.Script.Serialization;

namespace FontServer
{
    class FontServer
    {
        public static string strDataDirN;
        public static string strRepoRootN;
        public static string strBaseUrl;

        static int Main(string[] argv)
        {
            int intPort;
            if (argv.Length < 1 || !int.TryParse(argv[0], out intPort))
            {
                Console.Error.WriteLine("usage: FontServer.exe <port> [/WriteServerConfig <FontManagerClient.exe>]");
                return 2;
            }
            strBaseUrl = "http://127.0.0.1:" + intPort;
            if (argv.Length >= 3 && argv[1] == "/WriteServerConfig")
            {
                return ServerConfigWriter.Write(argv[2], strBaseUrl);
            }

            strDataDirN = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");
            DirectoryInfo dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (dir != null && !File.Exists(Path.Combine(dir.FullName, "FontManager.sln"))) dir = dir.Parent;
            strRepoRootN = dir == null ? AppDomain.CurrentDomain.BaseDirectory : dir.FullName;

            UpdateApi.Load();
            WebApi.Load();

            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(strBaseUrl + "/");
            listener.Start();
            Console.WriteLine("FontServer listening on " + strBaseUrl);
            while (true)
            {
                HttpListenerContext ctx = listener.GetContext();
                System.Threading.ThreadPool.QueueUserWorkItem(o => Serve(ctx));
            }
        }

        static void Serve(HttpListenerContext ctx)
        {
            string strPath = ctx.Request.Url.AbsolutePath;
            try
            {
                Dictionary<string, string> form = ReadForm(ctx.Request);
                Console.WriteLine(ctx.Request.HttpMethod + " " + strPath);
                if (!Route(ctx, strPath, form))
                {
                    SendBytes(ctx, 404, "text/plain", Encoding.UTF8.GetBytes("not found: " + strPath));
                }
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(strPath + ": " + ex);
                try { SendBytes(ctx, 500, "text/plain", Encoding.UTF8.GetBytes(ex.Message)); } catch { }
            }
        }

        static bool Route(HttpListenerContext ctx, string strPath, Dictionary<string, string> form)
        {
            if (strPath.StartsWith("/WebApi/") && string.IsNullOrEmpty(ctx.Request.Headers["Client-Key"]))
            {
                SendBytes(ctx, 403, "text/plain", Encoding.UTF8.GetBytes("Client-Key header missing"));
                return true;
            }
            if (strPath == UpdateApi.PATH_UPDATEPACK)
            {
                SendJson(ctx, UpdateApi.UpdatePackLink(form));
                return true;
            }
            if (strPath.StartsWith(WebApi.PREFIX))
            {
                Dictionary<string, object> reply = WebApi.Call(strPath.Substring(WebApi.PREFIX.Length), form);
                if (reply == null) return false;
                SendJson(ctx, reply);
                return true;
            }
            if (strPath == "/test/order" || strPath == "/test/purchase" || strPath == "/test/state")
            {
                SendJson(ctx, strPath == "/test/order" ? WebApi.TestOrder(form) : strPath == "/test/purchase" ? WebApi.TestPurchase(form) : WebApi.TestState());
                return true;
            }
            if (strPath.StartsWith("/download/"))
            {
                string strFileName = strPath.Substring("/download/".Length);
                byte[] bytes = strFileName.StartsWith("fonts/") ? WebApi.TmpFile(strFileName.Substring("fonts/".Length))
                    : strFileName.StartsWith("images/") ? Fonts.PreviewImage(strFileName.Substring("images/".Length))
                    : UpdateApi.Download(strFileName);
                if (bytes == null) return false;
                SendBytes(ctx, 200, strFileName.EndsWith(".png") ? "image/png" : "application/octet-stream", bytes);
                return true;
            }
            return false;
        }

        /// The form body as the clients send it: fields joined by '&', each name=value. The clients join the values
        /// without URL encoding (the password is base64), so a '+' stays a '+'; %xx escapes are undone.
        static Dictionary<string, string> ReadForm(HttpListenerRequest req)
        {
            Dictionary<string, string> form = new Dictionary<string, string>();
            string strBody = string.Empty;
            if (req.HasEntityBody)
            {
                using (StreamReader sr = new StreamReader(req.InputStream, Encoding.UTF8)) strBody = sr.ReadToEnd();
            }
            string strQuery = req.Url.Query.TrimStart('?');
            foreach (string strPart in (strQuery + "&" + strBody).Split('&'))
            {
                int i = strPart.IndexOf('=');
                if (i <= 0) continue;
                form[strPart.Substring(0, i)] = Uri.UnescapeDataString(strPart.Substring(i + 1));
            }
            return form;
        }

        public static string Field(Dictionary<string, string> form, string strName)
        {
            string strValue;
            return form.TryGetValue(strName, out strValue) ? strValue : string.Empty;
        }

        public static void SendJson(HttpListenerContext ctx, object reply)
        {
            string strJson = new JavaScriptSerializer { MaxJsonLength = int.MaxValue }.Serialize(reply);
            SendBytes(ctx, 200, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(strJson));
        }

        public static void SendBytes(HttpListenerContext ctx, int intStatus, string strType, byte[] bytes)
        {
            ctx.Response.StatusCode = intStatus;
            ctx.Response.ContentType = strType;
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.OutputStream.Close();
        }

        /// key=value lines of a data file; '#' starts a comment line.
        public static Dictionary<string, string> ReadSettings(string strFileName)
        {
            Dictionary<string, string> settings = new Dictionary<string, string>();
            foreach (string strLine in File.ReadAllLines(Path.Combine(strDataDirN, strFileName), Encoding.UTF8))
            {
                if (strLine.StartsWith("#")) continue;
                int i = strLine.IndexOf('=');
                if (i > 0) settings[strLine.Substring(0, i).Trim()] = strLine.Substring(i + 1).Trim();
            }
            return settings;
        }

        /// Tab-separated rows of a data file, the first row naming the columns; '#' starts a comment line.
        public static List<Dictionary<string, string>> ReadTable(string strFileName)
        {
            List<Dictionary<string, string>> rows = new List<Dictionary<string, string>>();
            string[] header = null;
            foreach (string strLine in File.ReadAllLines(Path.Combine(strDataDirN, strFileName), Encoding.UTF8))
            {
                if (strLine.StartsWith("#") || strLine.Trim().Length == 0) continue;
                string[] cells = strLine.Split('\t');
                if (header == null) { header = cells; continue; }
                Dictionary<string, string> row = new Dictionary<string, string>();
                for (int i = 0; i < header.Length; i++) row[header[i]] = i < cells.Length ? cells[i] : string.Empty;
                rows.Add(row);
            }
            return rows;
        }

        /// Version text "1.0.0.9" as comparable numbers; text that is no version gives null.
        public static int[] ParseVersion(string strVersion)
        {
            string[] parts = (strVersion ?? string.Empty).Split('.');
            int[] numbers = new int[4];
            if (parts.Length < 1 || parts.Length > 4) return null;
            for (int i = 0; i < parts.Length; i++)
            {
                if (!int.TryParse(parts[i], out numbers[i]) || numbers[i] < 0) return null;
            }
            return numbers;
        }

        public static int CompareVersion(int[] a, int[] b)
        {
            for (int i = 0; i < 4; i++)
            {
                if (a[i] != b[i]) return a[i].CompareTo(b[i]);
            }
            return 0;
        }
    }
}
