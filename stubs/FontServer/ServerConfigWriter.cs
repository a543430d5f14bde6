// Stand-in for the product's web server (not the real one): writes the client's ServerConfig.enc beside the given
// FontManagerClient.exe, pointing its domains at this server. It loads that exe by reflection and uses the client's own
// code: AR_ServerConfig's defaults, then its save method, so the file has the client's own format and encryption.
using System;
using System.IO;
using System.Reflection;

namespace FontServer
{
    static class ServerConfigWriter
    {
        const BindingFlags STATIC = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        public static int Write(string strClientExe, string strBaseUrl)
        {
            string strClientExeN = Path.GetFullPath(strClientExe);
            Assembly client = Assembly.LoadFrom(strClientExeN);
            Type path = client.GetType("FontManagerClient.App_Code.Engine.AR_Path", true);
            Type config = client.GetType("FontManagerClient.App_Code.Module.AR_ServerConfig", true);
            Type param = client.GetType("FontManagerClient.AR_Parameter", true);
            string strDirN = Path.GetDirectoryName(strClientExeN);

            // Only the two paths the save uses: the file itself and the log folder its log lines go to.
            path.GetField("strServerConfigFilePath", STATIC).SetValue(null, Path.Combine(strDirN, (string)param.GetField("strServerConfigFileName", STATIC).GetValue(null)));
            path.GetField("strLogDirPathN", STATIC).SetValue(null, Path.Combine(strDirN, (string)param.GetField("strLogDirName", STATIC).GetValue(null)));

            config.GetMethod("SV_InitServerConfigByDefaultValues", STATIC).Invoke(null, null);
            config.GetField("strWebApiDomainN", STATIC).SetValue(null, strBaseUrl + "/WebApi");
            config.GetField("strUpdateDomainN", STATIC).SetValue(null, strBaseUrl + "/download");
            config.GetField("strFontPreviewBlackDomainN", STATIC).SetValue(null, strBaseUrl + "/download/images/fontPreview");
            config.GetField("strFontPreviewWhiteDomainN", STATIC).SetValue(null, strBaseUrl + "/download/images/fontPreviewOpposite");
            int intResult = (int)config.GetMethod("SV_SaveServerConfigToFile", STATIC).Invoke(null, null);
            string strFileN = (string)path.GetField("strServerConfigFilePath", STATIC).GetValue(null);
            Console.WriteLine(intResult == 0 ? "wrote " + strFileN : "the client's save failed (" + intResult + "), see its log");
            return intResult == 0 ? 0 : 1;
        }
    }
}
