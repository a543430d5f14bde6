using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;

namespace FontManager.Tests.Updater
{
    // The stub server (stubs/FontServer) started on a free port on 127.0.0.1 for the updater tests.
    public class UpdaterStubServer : IDisposable
    {
        readonly Process server;
        public readonly string BaseUrl;
        public string UpdateApiUrl { get { return BaseUrl + "/WebApi/api/update/pack"; } }

        public UpdaterStubServer()
        {
            int port = FreePort();
            BaseUrl = "http://127.0.0.1:" + port;
            var psi = new ProcessStartInfo("mono", "\"" + TestProcess.Exe("stubs/FontServer", "FontServer.exe") + "\" " + port)
            { UseShellExecute = false, RedirectStandardOutput = true };
            server = Process.Start(psi);
            string line;
            while ((line = server.StandardOutput.ReadLine()) != null && !line.Contains("listening")) { }
            if (line == null) throw new InvalidOperationException("stub server did not start");
            new System.Threading.Thread(() => server.StandardOutput.ReadToEnd()) { IsBackground = true }.Start();
        }

        public static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        public void Dispose()
        {
            try { server.Kill(); } catch { }
            server.Dispose();
        }
    }
}
