/*
 * Holds the client's file-system layout as static fields: fixed folder and file names, plus full
 * paths that the init methods compute and the rest of the program reads. PA_InitPath must run
 * first: it resolves the temp, app-data, startup and program folders, creates the program-level
 * folders and moves files out of an older location under temp. PA_FindServerInfoFile and
 * PA_InitPath_ForCurrentServer rely on the folders it sets, the latter building the per-server
 * tree from ARAP_AppConfig values. PA_SetCurrentUserDir can later repoint the member folder. The
 * public methods report their outcome as one of the PA_ code strings.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Linq;

namespace FontManagerClient
{
    class ARAP_Path
    {
        /// <summary>
        /// Result codes returned by the PA_ methods below; ERRORCODE_OK is the only success value.
        /// </summary>
        public static readonly string ERRORCODE_OK = "PA_0";
        public static readonly string ERRORCODE_FAILED_CreateDir = "PA_1";
        public static readonly string ERRORCODE_FAILED_NoSupportedServerInfoFile = "PA_2";
        public static readonly string ERRORCODE_FAILED_ServerInfoFileDup = "PA_3";

        /// <summary>
        /// WPF pack URIs of the per-language string resource dictionaries compiled into the
        /// FontManagerClient assembly.
        /// </summary>
        public static readonly string PATH_ResourceFile_LanguageZhTw = @"/FontManagerClient;component/OBVERO_Resource/OBVERO_ResourceStr.zh-TW.xaml";
        public static readonly string PATH_ResourceFile_LanguageZhCn = @"/FontManagerClient;component/OBVERO_Resource/OBVERO_ResourceStr.zh-CN.xaml";
        public static readonly string PATH_ResourceFile_LanguageEn = @"/FontManagerClient;component/OBVERO_Resource/OBVERO_ResourceStr.en.xaml";

        //temp folder
        public static string strTmpDirPath { get; set; }


        //專案內資料夾
        public static string strSecretDirName = "AFMSC";
        /// <summary>
        /// Set by PA_InitPath under local application data; MA_GetNewSecretFileName and
        /// PA1_ChangePlainFontFileDir place files in it.
        /// </summary>
        public static string strSecretDirPathN { get; set; }
        //開機自動啟動資料夾
        public static string strStartUpDirPathN = string.Empty;
        public static string strStartUpDirName = string.Empty;
        public static string strShortCutFileName = "iFontCloud.lnk";
        //安裝檔預設路徑
        public static string strInstallerDirPathN = @"C:\ifontcloud4";
        //程式檔目錄
        public static string strAppDirPathN = string.Empty;//底下需要放config file及log會user request
        public static string strAppDirName = string.Empty;
        public static string strAccessSupporterFileName = "iFontCloud UAC Request.exe";
        public static string strAppConfigFileName = "AppConfig.txt";
        public static string strCppDllFileName = "n13.dll";
        /// <summary>
        /// PA_InitPath sets this to the running executable's file name without its folder.
        /// </summary>
        public static string strAppFileName = string.Empty;
        public static string strUpdaterFileName = "FontManagerUpdater.exe";
        public static string strUpdaterZipFileName = "Updater.zip";
        public static string strUpdaterZipDirName = "UpdaterTmpDir";
        public static string strLibInstallerFileName = "vc_redist.x86.exe";
        public static string strLibInstallerZipFileName = "iFontCloud_LibInstaller.zip";
        public static string strLibInstallerZipDirName = "LibInstallerTmpDir";
        /// <summary>
        /// The three app-data roots are filled by PA_InitPath from Environment.SpecialFolder:
        /// local, roaming and common to all users.
        /// </summary>
        public static string strAppDataLocalDirPathN { get; set; }
        public static string strAppDataRoamingDirPathN { get; set; }
        public static string strAppDataCommonDirPathN { get; set; }



        //ServerInfo
        public static string strServerInfoDirPathN = string.Empty;//底下需要放config file及log會user request
        /// <summary>
        /// The folder under the program folder that PA_FindServerInfoFile scans.
        /// </summary>
        public static string strServerInfoDirName = "ServerInfo";
        /// <summary>
        /// Wildcard passed to GetFiles; PA_FindServerInfoFile also drops matches ending in .txt.
        /// </summary>
        public static string strServerInfoFile_SearchKeyWord = "ServerInfo_*";
        public static string strServerInfoAppendixFileName = "ServerInfoAppendix";
        public static string strImageDirPathN = string.Empty;
        public static string strImageDirName = "Image";
        public static string strIconFileName = "icon4.ico";




        public static string strFilterListDirPathN = string.Empty;
        public static string strFilterListDirName = "FilterList";
        public static string strFilterListFileNameZhTw = "FilterList_zh-TW.txt";
        public static string strFilterListFileNameZhCn = "FilterList_zh-CN.txt";
        public static string strFilterListFileNameEn = "FilterList_en.txt";


        //log目錄
        public static string strLogDirPathN = string.Empty;
        public static string strLogDirName = "Logs";
        public static string strLogFileName_Template = "AR_{0}.log";//裡面含日期時間
        public static string strZipFileName_Template = "AR_{0}.zip";
        public static string strSharedDataZipFileName = "SharedData.zip";
        public static string strUserDataZipFileName = "UserData.zip";

        //web font log目錄
        public static string strWebFontLogDirPathN = string.Empty;
        public static string strWebFontLogDirName = "WebFontLogs";
        public static string strWebFontLogFileName_Template = "WF_{0}.log";//裡面含日期時間



        //download log目錄
        public static string strDownloadLogDirPathN = string.Empty;
        public static string strDownloadLogDirName = "DownloadLogs";
        public static string strDownloadLogFileName_Template = "DL_{0}.log";//裡面含日期時間


        //Analysis Log目錄
        public static string strAnalysisLogDirPathN = string.Empty;
        public static string strAnalysisLogDirName = "AnalysisLogs";
        public static string strAnalysisLogFileName_Template = "GA_{0}.log";//裡面含日期時間


        //資料檔目錄，跟log同等層級
        public static string strDataDirPathN = string.Empty;
        public static string strDataDirName = "Data";


        /// <summary>
        /// Root of the per-server tree, set by PA_InitPath_ForCurrentServer to the Data folder plus
        /// the current server-info file name. The font, sample, news-image, shared and user folders
        /// below hang off it and stay empty until that method runs.
        /// </summary>
        public static string strCurrentServerDataDirPathN = string.Empty;
        public static string strCurrentServerDataDirName = string.Empty;

        public static string strFontDownloadDirPathN = string.Empty;
        public static string strFontDownloadDirName = "teltefen_df";

        public static string strFontSampleDirPathN = string.Empty;
        public static string strFontSampleDirName = "FontSample";
        public static string strFontSampleFileName_FamilyTemplate = "family_{0}_F.ttf";
        public static string strFontSampleFileName_FontTemplate = "font_{0}_F.ttf";

        public static string strFontSampleTmpDirPathN = string.Empty;
        public static string strFontSampleTmpDirName = "FontSampleTmp";
        public static string strFontSampleTmpFileName_FontTemplate = "font_{0}_F.ttf";

        public static string strNewsImageDirPathN = string.Empty;
        public static string strNewsImageDirName = "NewsImage";

        public static string strSharedDataDirPathN = string.Empty;
        public static string strSharedDataDirName = "SharedData";
        public static string strDeviceInfoFileName = "DeviceInfo.txt";
        public static string strSharedFontDataFileName = "SharedFontData.txt";
        public static string strSharedGroupDataFileName = "SharedGroupData.txt";
        public static string strSharedGroupFontDataFileName = "SharedGroupFontData.txt";
        public static string strDataPackFileName = "DataPack.txt";

        /// <summary>
        /// Parent of the member folders. PA_SetCurrentUserDir builds strCurrentUserDirPathN from
        /// it, so it relies on PA_InitPath_ForCurrentServer having set this first.
        /// </summary>
        public static string strUserDataDirPathN = string.Empty;
        public static string strUserDataDirName = "UserData";
        public static string strCurrentUserDirPathN = string.Empty;
        public static string strCurrentUserDirName = string.Empty;
        public static string strUserInfoFileName = "UserInfo.enc";
        public static string strUserConfigFileName = "UserConfig.txt";
        public static string strOrderListFileName = "OrderList.txt";
        public static string strFontListFileName = "FontList.txt";
        public static string strNewsListFileName = "NewsList.txt";
        public static string strGroupListFileName = "GroupList.txt";
        public static string strGroupFontMapFileName = "GroupFontMap.txt";
        public static string strMemberSyncFileName = "MemberSync.txt";
        public static string strDataAuthFileName = "DataAuth.txt";
        public static string strDataUsageFileName = "DataUsage.txt";


        /// <summary>
        /// Resolves the environment roots, derives the program-level folders from the executable's
        /// startup folder and creates any that are missing. The first creation failure skips the
        /// rest and returns ERRORCODE_FAILED_CreateDir without moving old files. Otherwise
        /// PA1_ChangePlainFontFileDir runs last, because it needs strTmpDirPath and an existing
        /// secret folder.
        /// </summary>
        public static string PA_InitPath()
        {
            // Path.GetTempPath ends with a directory separator, which PA1_ChangePlainFontFileDir
            // relies on when it appends a folder name without one.
            strTmpDirPath = Path.GetTempPath();

            strAppDataLocalDirPathN = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
            strAppDataRoamingDirPathN = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
            strAppDataCommonDirPathN = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);

            strStartUpDirPathN = PA1_GetStartUpFolderPath();
            strAppDirPathN = System.Windows.Forms.Application.StartupPath;
            // Only the file name of the main module is kept; a path ending in '\X.exe' gives
            // 'X.exe'.
            strAppFileName = Path.GetFileName(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName);

            // Local application data is per Windows user, so each user gets a separate secret
            // folder.
            strSecretDirPathN = strAppDataLocalDirPathN + "\\" + strSecretDirName;

            strImageDirPathN = strAppDirPathN + "\\" + strImageDirName;
            strFilterListDirPathN = strAppDirPathN + "\\" + strFilterListDirName;

            strLogDirPathN = strAppDirPathN + "\\" + strLogDirName;
            // The web-font, download and analysis log folders nest inside the Logs folder.
            strWebFontLogDirPathN = strAppDirPathN + "\\" + strLogDirName + "\\" + strWebFontLogDirName;
            strDownloadLogDirPathN = strAppDirPathN + "\\" + strLogDirName + "\\" + strDownloadLogDirName;
            strAnalysisLogDirPathN = strAppDirPathN + "\\" + strLogDirName + "\\" + strAnalysisLogDirName;
            strServerInfoDirPathN = strAppDirPathN + "\\" + strServerInfoDirName;
            strDataDirPathN = strAppDirPathN + "\\" + strDataDirName;

            try
            {
                // The hidden and system attributes are set only when this call creates the folder;
                // a failure to set them is ignored and the folder is still used.
                if (!Directory.Exists(strSecretDirPathN))
                {
                    DirectoryInfo oDI = Directory.CreateDirectory(strSecretDirPathN);
                    try
                    {
                        oDI.Attributes = FileAttributes.Directory | FileAttributes.Hidden | FileAttributes.System;
                    }
                    catch { }
                }

                if (!Directory.Exists(strImageDirPathN))
                {
                    Directory.CreateDirectory(strImageDirPathN);
                }
                if (!Directory.Exists(strFilterListDirPathN))
                {
                    Directory.CreateDirectory(strFilterListDirPathN);
                }
                if (!Directory.Exists(strLogDirPathN))
                {
                    Directory.CreateDirectory(strLogDirPathN);
                }
                if (!Directory.Exists(strWebFontLogDirPathN))
                {
                    Directory.CreateDirectory(strWebFontLogDirPathN);
                }
                if (!Directory.Exists(strDownloadLogDirPathN))
                {
                    Directory.CreateDirectory(strDownloadLogDirPathN);
                }
                if (!Directory.Exists(strAnalysisLogDirPathN))
                {
                    Directory.CreateDirectory(strAnalysisLogDirPathN);
                }
                if (!Directory.Exists(strServerInfoDirPathN))
                {
                    Directory.CreateDirectory(strServerInfoDirPathN);
                }
                if (!Directory.Exists(strDataDirPathN))
                {
                    Directory.CreateDirectory(strDataDirPathN);
                }
            }
            catch
            {
                return ERRORCODE_FAILED_CreateDir;
            }

            PA1_ChangePlainFontFileDir();

            return ERRORCODE_OK;
        }


        /// <summary>
        /// Duplicate server names are checked before emptiness, so two candidates sharing a
        /// strServerName return ERRORCODE_FAILED_ServerInfoFileDup even though candidates exist.
        /// The ServerInfo folder must already exist, which PA_InitPath ensures.
        /// </summary>
        public static string PA_FindServerInfoFile()
        {
            DirectoryInfo oDI = new DirectoryInfo(strServerInfoDirPathN);
            FileInfo[] oFiArrSI = oDI.GetFiles(strServerInfoFile_SearchKeyWord, SearchOption.TopDirectoryOnly);

            // The list is recreated before each scan, so no entries from an earlier call remain.
            // The checks below read whatever SI_FindCandidateServerName leaves in it.
            ARAP_ServerInfo.siListCandidateServer = new List<ARAP_ServerInfo.ServerInfoFile>();
            for (int intI = 0; intI < oFiArrSI.Length; intI++)
            {
                // Names ending in .txt, compared in lower case, are never offered as candidates.
                if (!oFiArrSI[intI].Name.ToLower().EndsWith(".txt"))
                {
                    ARAP_ServerInfo.SI_FindCandidateServerName(oFiArrSI[intI].Name);
                }
            }

            // Keeps each strServerName that occurs more than once among the candidates.
            var oServerGroup = (from ServerInfoFile in ARAP_ServerInfo.siListCandidateServer
                                group ServerInfoFile by ServerInfoFile.strServerName into ServerNameGroup
                                where ServerNameGroup.Count() > 1
                                select ServerNameGroup.Key).ToList();
            if (oServerGroup.Count > 0)
            {
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI, @"PA: Duplicated server information name" + "\r\n");
                return ERRORCODE_FAILED_ServerInfoFileDup;
            }

            if (ARAP_ServerInfo.siListCandidateServer.Count == 0)
            {
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI, @"PA: No fittable server information file" + "\r\n");
                return ERRORCODE_FAILED_NoSupportedServerInfoFile;
            }

            return ERRORCODE_OK;
        }
        /// <summary>
        /// CreateDirectory does nothing when the folder already exists. Both fields are assigned
        /// before creation, so they keep the new values even when ERRORCODE_FAILED_CreateDir is
        /// returned.
        /// </summary>
        public static string PA_SetCurrentUserDir(string strMemberEm)
        {
            try
            {
                strCurrentUserDirName = strMemberEm;
                strCurrentUserDirPathN = strUserDataDirPathN + "\\" + strCurrentUserDirName;
                Directory.CreateDirectory(strCurrentUserDirPathN);
            }
            catch
            {
                return ERRORCODE_FAILED_CreateDir;
            }

            return ERRORCODE_OK;
        }
        /// <summary>
        /// Server file S and member M give paths such as Data\S\UserData\M. strDataDirPathN must
        /// already be set by PA_InitPath. Folders are created parent before child, and every path
        /// field is assigned before any creation. The first failure is logged with its code and
        /// message and returns ERRORCODE_FAILED_CreateDir, leaving the later folders uncreated.
        /// </summary>
        public static string PA_InitPath_ForCurrentServer()
        {
            //CurrentServer的Data資料夾
            strCurrentServerDataDirName = ARAP_AppConfig.strCurrentServerInfoFile;//以ServerInfoFile為主名稱
            strCurrentServerDataDirPathN = strDataDirPathN + "\\" + strCurrentServerDataDirName;
            strFontDownloadDirPathN = strCurrentServerDataDirPathN + "\\" + strFontDownloadDirName;
            strFontSampleDirPathN = strCurrentServerDataDirPathN + "\\" + strFontSampleDirName;
            strFontSampleTmpDirPathN = strCurrentServerDataDirPathN + "\\" + strFontSampleTmpDirName;
            strNewsImageDirPathN = strCurrentServerDataDirPathN + "\\" + strNewsImageDirName;
            strSharedDataDirPathN = strCurrentServerDataDirPathN + "\\" + strSharedDataDirName;
            strUserDataDirPathN = strCurrentServerDataDirPathN + "\\" + strUserDataDirName;

            // An empty or null configured member makes strCurrentUserDirPathN end in a separator,
            // so it resolves to the UserData folder itself.
            strCurrentUserDirName = ARAP_AppConfig.strCurrentMemberEm;
            strCurrentUserDirPathN = strUserDataDirPathN + "\\" + strCurrentUserDirName;

            try
            {
                if (!Directory.Exists(strCurrentServerDataDirPathN))
                {
                    Directory.CreateDirectory(strCurrentServerDataDirPathN);
                }
                if (!Directory.Exists(strFontDownloadDirPathN))
                {
                    Directory.CreateDirectory(strFontDownloadDirPathN);
                }
                if (!Directory.Exists(strFontSampleDirPathN))
                {
                    Directory.CreateDirectory(strFontSampleDirPathN);
                }
                if (!Directory.Exists(strFontSampleTmpDirPathN))
                {
                    Directory.CreateDirectory(strFontSampleTmpDirPathN);
                }
                if (!Directory.Exists(strNewsImageDirPathN))
                {
                    Directory.CreateDirectory(strNewsImageDirPathN);
                }
                if (!Directory.Exists(strSharedDataDirPathN))
                {
                    Directory.CreateDirectory(strSharedDataDirPathN);
                }
                if (!Directory.Exists(strUserDataDirPathN))
                {
                    Directory.CreateDirectory(strUserDataDirPathN);
                }
                if (!Directory.Exists(strCurrentUserDirPathN))
                {
                    Directory.CreateDirectory(strCurrentUserDirPathN);
                }
            }
            catch (System.Exception ex)
            {
                string strErrorCode = ERRORCODE_FAILED_CreateDir;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format(@"PA: Path initialize: Failed. Err={0}, Msg={1}" + "\r\n",
                    strErrorCode, ex.Message));
                return strErrorCode;
            }

            return ERRORCODE_OK;
        }

        /// <summary>
        /// The shell writes the folder path into a 260-character buffer. Passing false as the last
        /// argument asks it not to create the folder.
        /// </summary>
        private static string PA1_GetStartUpFolderPath()
        {
            string strStartUpDirPath = string.Empty;
            StringBuilder oSB = new StringBuilder(260);

            //CSIDL_COMMON_STARTUP
            ARAP_LibShell32.SHGetSpecialFolderPath(IntPtr.Zero, oSB, 24, false);
            strStartUpDirPath = oSB.ToString();
            return strStartUpDirPath;
        }
        //改字型檔目錄名稱
        private static void PA1_ChangePlainFontFileDir()
        {
            // Because strTmpDirPath already ends with a separator, this names a folder with the
            // secret folder's name directly under temp.
            string strOldDirPlain = strTmpDirPath + strSecretDirName;
            if (Directory.Exists(strOldDirPlain))
            {
                // Only top-level files are moved; subfolders stay where they are.
                string[] strArrDirFilesPlain = Directory.GetFiles(strOldDirPlain);
                foreach (string strDirFilePlain in strArrDirFilesPlain)
                {
                    try
                    {
                        // Cuts the old folder prefix and the following separator to leave the bare
                        // name, so '<old>\name.ext' gives 'name.ext'.
                        string strNewPathDirPlain = strDirFilePlain.Substring(strOldDirPlain.Length + 1, strDirFilePlain.Length - strOldDirPlain.Length - 1);
                        string strTargetPathDirPlain = System.IO.Path.Combine(strSecretDirPathN, strNewPathDirPlain);
                        // Copy with overwrite followed by delete acts as a move that replaces any
                        // same-named file in the secret folder. If the copy fails, the source is
                        // kept and the loop moves on.
                        File.Copy(strDirFilePlain, strTargetPathDirPlain, true);
                        File.Delete(strDirFilePlain);
                    }
                    catch
                    {
                        //跳過所有錯誤的檔案
                    }
                }

                // The old folder is removed only when no files remain. The non-recursive delete
                // fails if subfolders are left, and that failure is ignored.
                if (Directory.GetFiles(strOldDirPlain).Length == 0)
                {
                    try
                    {
                        Directory.Delete(strOldDirPlain, false);
                    }
                    catch
                    {
                    }
                }
            }
        }


    }
}
