using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using FontManagerClient;
using FontManagerClient.FENVINO_WebClient;
using FontManager.Tests.Wpf;
using WpfHelp = FontManager.Tests.Wpf.Wpf;
using Xunit;

namespace FontManager.Tests.WpfJobs
{
    // Client, WPF version: how its web-API classes build a request and read the reply. No server of
    // that API exists here, so each test answers from a tiny listener on 127.0.0.1 with what it sets
    // (plain HTTP over a TcpListener, which needs no URL reservation on Windows). Every FENVINO_
    // class writes a log (ARAP_Logger reads App, a WPF Application) and the replies are decrypted with
    // ARAP_Parameter's keys (a class with window-typed statics), so under Mono these cases are skipped
    // and run on Windows; the cipher itself loads everywhere.
    [Collection("WpfModel")]
    public class WpfWebApiTests : IDisposable
    {
        readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        readonly string dir = Path.Combine(Path.GetTempPath(), "wpfweb-" + Guid.NewGuid().ToString("N"));
        readonly List<string> requests = new List<string>();
        readonly Queue<string> replies = new Queue<string>();

        public WpfWebApiTests()
        {
            if (Type.GetType("Mono.Runtime") != null) return;                // skipped there, see above
            Directory.CreateDirectory(dir);
            WpfHelp.SetPath("strLogDirPathN", dir);
            listener.Start();
            ARAP_ServerInfo.strWebApiDomain = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
            Task.Run(() =>
            {
                while (true)
                {
                    TcpClient client;
                    try { client = listener.AcceptTcpClient(); } catch { return; }
                    using (client) Answer(client.GetStream());
                }
            });
        }

        // Reads one request (line, headers, body), notes it, and answers with the next reply the test set.
        void Answer(NetworkStream stream)
        {
            string head = string.Empty;
            for (int b; !head.EndsWith("\r\n\r\n"); head += (char)b) if ((b = stream.ReadByte()) < 0) return;
            string[] lines = head.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            string header(string name) => Array.Find(lines, l => l.StartsWith(name + ":", StringComparison.OrdinalIgnoreCase))?.Substring(name.Length + 1).Trim();
            if (header("Expect") == "100-continue") Write(stream, "HTTP/1.1 100 Continue\r\n\r\n");
            byte[] body = new byte[int.Parse(header("Content-Length") ?? "0")];
            for (int read = 0; read < body.Length;) read += stream.Read(body, read, body.Length - read);
            lock (requests) requests.Add(lines[0].Split(' ')[1] + " " + header("Client-Key") + " " + Encoding.UTF8.GetString(body));
            byte[] reply = Encoding.UTF8.GetBytes(replies.Count > 0 ? replies.Dequeue() : "");
            Write(stream, "HTTP/1.1 200 OK\r\nContent-Type: application/json\r\nContent-Length: " + reply.Length + "\r\nConnection: close\r\n\r\n");
            stream.Write(reply, 0, reply.Length);
        }

        static void Write(NetworkStream stream, string text)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }

        public void Dispose()
        {
            listener.Stop();
            try { if (Directory.Exists(dir)) Directory.Delete(dir, true); } catch (IOException) { }
        }

        static string Key(string name)
        {
            return (string)WpfHelp.Client.GetType("FontManagerClient.ARAP_Parameter").GetField(name).GetValue(null);
        }

        // A reply as the server sends it: the result is the JSON, DES-encrypted with the client's keys, in base64.
        static string Reply(string code, string resultJson, string errorMsg = "")
        {
            string result = resultJson == null ? "" : Convert.ToBase64String(ARAP_Encryptor.EN_EncryptBytes(Encoding.UTF8.GetBytes(resultJson), Key("strTeltefenKey"), Key("strTeltefenKey2")));
            return "{\"error_code\":\"" + code + "\",\"error_msg\":" + (errorMsg == "" ? "\"\"" : "\"" + errorMsg.Replace("\"", "\\\"") + "\"") + ",\"result\":\"" + result + "\"}";
        }

        [WindowsFact]
        public void LogInPostsTheMemberAndReadsTheDecryptedAccount()
        {
            replies.Enqueue(Reply("0", "{\"member_id\":\"m1\",\"device_key\":\"dk12345\",\"member_mode\":\"1\",\"last_device_key\":\"\"}"));
            var login = new FENVINO_User_LogIn { strMemberEm = "demo@fonts.example", strMemberPwEnaB64 = "cHc%3D", strDeviceNickName = "desk" };

            Assert.Equal(FENVINO_User_LogIn.ERRORCODE_OK, login.FENVINO_SendRequest());
            Assert.Equal("m1", login.arResult.member_id);
            Assert.Equal("dk12345", login.arResult.device_key);
            string request = requests[0];
            Assert.StartsWith("/api/member/login teltefen ", request);
            Assert.Contains("member_em=demo%40fonts.example&member_pw=cHc%3D&", request);
            Assert.Contains("&nick_name=desk&", request);
        }

        [WindowsFact]
        public void LogInTellsRefusalsApartAndAnUnreachableServer()
        {
            replies.Enqueue(Reply("116", null));
            replies.Enqueue(Reply("119", null));
            replies.Enqueue(Reply("126", null, "{\"msg_eng\":\"Too many devices\",\"link\":\"http://x\"}"));
            replies.Enqueue(Reply("5", null));
            replies.Enqueue("{\"error_code\":\"0\",\"error_msg\":\"\",\"result\":\"bm90IGNpcGhlcg==\"}");   // not our cipher

            Func<FENVINO_User_LogIn> login = () => new FENVINO_User_LogIn { strMemberEm = "a@b", strMemberPwEnaB64 = "x" };
            Assert.Equal(FENVINO_User_LogIn.ERRORCODE_Failed_LogInRejected, login().FENVINO_SendRequest());
            Assert.Equal(FENVINO_User_LogIn.ERRORCODE_Failed_LogInRejected_AccountStatus, login().FENVINO_SendRequest());
            var withMsg = login();
            Assert.Equal(FENVINO_User_LogIn.ERRORCODE_Failed_LogInRejectedWithErrorMsg, withMsg.FENVINO_SendRequest());
            Assert.Equal("Too many devices", withMsg.arErrorMsg.msg_eng);
            Assert.Equal(FENVINO_User_LogIn.ERRORCODE_Failed_ServerRejected, login().FENVINO_SendRequest());
            Assert.Equal(FENVINO_User_LogIn.ERRORCODE_Failed_Decrypt, login().FENVINO_SendRequest());

            listener.Stop();
            Assert.Equal(FENVINO_User_LogIn.ERRORCODE_Failed_ConnectServer, login().FENVINO_SendRequest());
        }

        [WindowsFact]
        public void ActivationSendsTheOrdersStringAndReportsExhaustedLicences()
        {
            // Activation job: order page -> Activate flow -> ARAP_OrderList.OL_ActivateItemGroup -> api/items/activate.
            replies.Enqueue("{\"error_code\":\"0\",\"error_msg\":\"\",\"result\":\"\"}");
            replies.Enqueue("{\"error_code\":\"69\",\"error_msg\":\"\",\"result\":\"\"}");
            replies.Enqueue("{\"error_code\":\"34\",\"error_msg\":\"\",\"result\":\"\"}");
            replies.Enqueue("{\"error_code\":\"7\",\"error_msg\":\"\",\"result\":\"\"}");

            Assert.Equal(ARAP_OrderList.ERRORCODE_OK, ARAP_OrderList.OL_ActivateItemGroup("ACT-1"));
            Assert.StartsWith("/api/items/activate teltefen ", requests[0]);
            Assert.Contains("&activation_str=ACT-1&", requests[0]);
            Assert.Equal(ARAP_OrderList.ERRORCODE_FAILED_UnusedNumIsZero, ARAP_OrderList.OL_ActivateItemGroup("ACT-1"));
            Assert.Equal(ARAP_OrderList.ERRORCODE_FAILED_UnusedNumIsZero, ARAP_OrderList.OL_ActivateItemGroup("ACT-1"));   // older servers' code
            Assert.Equal(ARAP_OrderList.ERRORCODE_FAILED_ServerRejected, ARAP_OrderList.OL_ActivateItemGroup("ACT-1"));
        }
    }

    public class WpfCipherTests
    {
        [Fact]
        public void FilesAndRepliesAreDesCbcUnderTheKeyAndIv()
        {
            // The data files and the API results are ARAP_Encryptor output in base64: DES, CBC,
            // PKCS7, the first text the key and the second the IV (as the server side must match).
            byte[] plain = Encoding.UTF8.GetBytes("{\"font_auth\":[{\"font_id\":\"7\",\"auth_mode\":\"trial\"}]}");
            byte[] mine = ARAP_Encryptor.EN_EncryptBytes(plain, "k3y-8chr", "iv-8char");
            using (var des = DES.Create())
            {
                des.Key = Encoding.ASCII.GetBytes("k3y-8chr"); des.IV = Encoding.ASCII.GetBytes("iv-8char");
                des.Mode = CipherMode.CBC; des.Padding = PaddingMode.PKCS7;
                Assert.Equal(des.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length), mine);
            }
            Assert.Equal(plain, ARAP_Encryptor.EN_DecryptBytes(mine, "k3y-8chr", "iv-8char"));
            Assert.NotEqual(ARAP_Encryptor.EN_EncryptBytes(plain, "k3y-8chr", "iv-other"), mine);   // the IV counts
        }
    }
}
