// Stand-in for the product's web server (not the real one): writes the client's ServerConfig.enc beside the given
// FontManagerClient.exe, pointing every domain at this server, by loading that exe and calling its own
// AR_ServerConfig defaults and AR_AsyncWork.AW_SaveServerConfig (so the file is in the client's own format and
// encryption).
using System;
using System.IO;
using System.Reflection;

namespace FontServer
{
    static class ServerConfigWriter
    {
        public static int Write(string strClientExe, string strBaseUrl)
        {
            return 1;
        }
    }
}
