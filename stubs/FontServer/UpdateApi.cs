// Stand-in for the product's web server (not the real one): the update API the updater posts to
// (its first argument, <base>/WebApi/api/update/pack) and the downloads of the update domain (<base>/download):
// FontManagerUpdater.exe and updatePack<version>.zip, a zip made when the server starts from a folder under data/.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace FontServer
{
    static class UpdateApi
    {
        public const string PATH_UPDATEPACK = "/WebApi/api/update/pack";

        public static Dictionary<string, string> settings;
        static byte[] byUpdatePack;

        public static string strAppVersion { get { return settings["app_version"]; } }
        public static string strUpdatePackFileName { get { return "updatePack" + strAppVersion + ".zip"; } }

        public static void Load()
        {
            settings = FontServer.ReadSettings("update.txt");
            byUpdatePack = Zip(Path.Combine(FontServer.strDataDirN, settings["update_pack_dir"]));
        }

        /// The folder's files and sub-folders (with their own directory entries) under the zip's root.
        static byte[] Zip(string strDirN)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                using (ZipArchive zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
                {
                    foreach (string strSubDirN in Directory.GetDirectories(strDirN, "*", SearchOption.AllDirectories))
                    {
                        zip.CreateEntry(strSubDirN.Substring(strDirN.Length + 1).Replace('\\', '/') + "/");
                    }
                    foreach (string strFileN in Directory.GetFiles(strDirN, "*", SearchOption.AllDirectories))
                    {
                        zip.CreateEntryFromFile(strFileN, strFileN.Substring(strDirN.Length + 1).Replace('\\', '/'));
                    }
                }
                return ms.ToArray();
            }
        }

        /// The updater's request: client_ap_ver=<version>[&...]. Reply: error_code, error_msg and, when the
        /// client is older than the newest release, address = the update pack's download link.
        public static Dictionary<string, object> UpdatePackLink(Dictionary<string, string> form)
        {
            Dictionary<string, object> reply = new Dictionary<string, object>();
            string strClientVer = FontServer.Field(form, "client_ap_ver");
            int[] clientVer = FontServer.ParseVersion(strClientVer);
            if (string.IsNullOrEmpty(strClientVer))
            {
                reply["error_code"] = "1";
                reply["error_msg"] = "client_ap_ver is empty";
            }
            else if (clientVer == null)
            {
                reply["error_code"] = "32";
                reply["error_msg"] = "client_ap_ver is not a version: " + strClientVer;
            }
            else if (FontServer.CompareVersion(clientVer, FontServer.ParseVersion(strAppVersion)) >= 0)
            {
                reply["error_code"] = "5";
                reply["error_msg"] = "client " + strClientVer + " is up to date (newest " + strAppVersion + ")";
            }
            else
            {
                reply["error_code"] = "0";
                reply["error_msg"] = string.Empty;
                reply["address"] = FontServer.strBaseUrl + "/download/" + strUpdatePackFileName;
            }
            return reply;
        }

        /// Files of the update domain; null when there is no such file.
        public static byte[] Download(string strFileName)
        {
            if (strFileName == strUpdatePackFileName) return byUpdatePack;
            if (strFileName == "FontManagerUpdater.exe")
            {
                foreach (string strExe in settings["updater_exe"].Split(';'))
                {
                    string strExeN = Path.Combine(FontServer.strRepoRootN, strExe);
                    if (File.Exists(strExeN)) return File.ReadAllBytes(strExeN);
                }
                return null;
            }
            return null;
        }
    }
}
