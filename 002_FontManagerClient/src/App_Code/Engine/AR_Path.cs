/*
 * Builds and holds, as static strings, every local file and folder path and every server address
 * the client uses. PA_InitPath copies names from AR_Parameter and roots most of them under the exe
 * folder. It places the hidden secret folder under the system temp folder and the shortcut under
 * the all-users startup folder. It then creates missing folders and moves legacy user files into
 * the user data folder. PA_InitNetworkPath copies addresses from AR_ServerConfig and needs the
 * updater name that PA_InitPath sets. AR_UserConfig reads these fields directly, so they stay
 * empty until both methods have run.
 */
using System;
using System.Text;
using System.IO;
using System.Windows.Forms;
using FontManagerClient.App_Code.Module;
using FontManagerClient.App_Code.Lib;

namespace FontManagerClient.App_Code.Engine
{
    /// <summary>
    /// All members are static and shared process-wide; each ...FileName field holds a bare name and
    /// its ...FilePath or ...PathN partner holds the joined path, and both stay empty until
    /// PA_InitPath fills them.
    /// </summary>
    class AR_Path
    {
        //公共开机启动目录
        private const int CSIDL_COMMON_STARTUP = 0x0018;

        /// <summary>
        /// Filled from Application.StartupPath, the folder holding the running exe.
        /// Application.StartupPath has no trailing separator, which is why every join in
        /// PA_InitPath adds a single backslash.
        /// </summary>
        public static string strAppDirPathN = string.Empty; //包括exe在内的同目录
        public static string strAppFileName = string.Empty;
        public static string strAppFileNameWithoutExt = string.Empty;

        public static string strAppFilePath = string.Empty; //同时这是exe源目录下的安装包名

        public static string strUpdaterFileName = string.Empty;
        public static string strUpdaterFilePath = string.Empty;

        public static string strUpdaterFileNameTmp = string.Empty;
        public static string strUpdaterFilePathTmp = string.Empty;

        public static string strUpdatePackFileName = string.Empty; //同时是source和tmpdir的文件名
        public static string strUpdatePackFilePath = string.Empty;

        public static string strSupporterFileName = string.Empty;
        public static string strSupporterFilePath = string.Empty;

        public static string strServerConfigFileName = string.Empty;
        public static string strServerConfigFilePath = string.Empty;

        public static string strContactInfoFileName = string.Empty;
        public static string strContactInfoFilePath = string.Empty;

        public static string strUserConfigFileName = string.Empty;
        public static string strUserConfigFilePath = string.Empty;

        public static string strTestFontLoadingFileName = string.Empty;
        public static string strTestFontLoadingFilePath = string.Empty;

        public static string strTestDirectoryAccessFileName = string.Empty;

        public static string strUpdatePackExtractDirName = string.Empty; //同时是source和tmp目录下的名字
        public static string strUpdatePackExtractDirPathN = string.Empty;

        public static string strDownloadDirName = string.Empty;
        public static string strDownloadDirPathN = string.Empty;

        public static string strLogDirName = string.Empty;
        public static string strLogDirPathN = string.Empty;

        public static string strIconDirName = string.Empty;
        public static string strIconDirPathN = string.Empty;

        public static string strIconFileName = string.Empty;
        public static string strIconFilePath = string.Empty;

        public static string strImageDirName = string.Empty;
        public static string strImageDirPathN = string.Empty;
        
        public static string strFontPreviewDirName = string.Empty;
        public static string strFontPreviewPathN = string.Empty;

        public static string strFontPreviewOppositeDirName = string.Empty;
        public static string strFontPreviewOppositePathN = string.Empty;

        public static string strUserDataDirName = string.Empty;
        public static string strUserDataDirPathN = string.Empty;

        public static string strUserInfoFileName = string.Empty;
        public static string strUserInfoFilePath = string.Empty;

        public static string strOrderListFileName = string.Empty;
        public static string strOrderListFilePath = string.Empty;

        public static string strFontListFileName = string.Empty;
        public static string strFontListFilePath = string.Empty;

        public static string strTagListFileName = string.Empty;
        public static string strTagListFilePath = string.Empty;

        public static string strNewsListFileName = string.Empty;
        public static string strNewsListFilePath = string.Empty;

        public static string strGroupListFileName = string.Empty;
        public static string strGroupListFilePath = string.Empty;

        public static string strGroupFontMapFileName = string.Empty;
        public static string strGroupFontMapFilePath = string.Empty;

        public static string strSelfTestFileName = string.Empty;
        public static string strSelfTestFilePath = string.Empty;
        
        /// <summary>
        /// Path.GetTempPath ends with a separator, so strSecretDirPathN is built by plain
        /// concatenation without adding one.
        /// </summary>
        public static string strTmpDirPath = string.Empty;
        public static string strSecretDirName = string.Empty;
        public static string strSecretDirPathN = string.Empty;

        /// <summary>
        /// Filled by PA1_GetStartUpFolderPath; the shortcut path is this folder, a backslash and
        /// strStartUpShortCutFileName.
        /// </summary>
        public static string strSystemStartUpDirPathN = string.Empty;
        public static string strStartUpShortCutFileName = string.Empty;
        public static string strStartUpShortCutFilePath = string.Empty;

        /// <summary>
        /// Filled only by PA_InitNetworkPath; strFontPreviewDomain takes the server's black preview
        /// domain and strFontPreviewOppositeDomain takes its white one.
        /// </summary>
        public static string strWebApiDomainN = string.Empty;
        public static string strUpdateDomainN = string.Empty;
        public static string strFontPreviewDomain = string.Empty;
        public static string strFontPreviewOppositeDomain = string.Empty;
        public static string strEcDomainN = string.Empty;

        public static string strForgetPasswordUrl = string.Empty;
        public static string strCustomerServiceUrl = string.Empty;
        public static string strUserManualUrl = string.Empty;

        //要在组合strNewAppVersion之后赋值
        public static string strUpdatePackUrl = string.Empty;
        /// <summary>
        /// Built in PA_InitNetworkPath as update domain plus '/' plus updater file name.
        /// </summary>
        public static string strUpdaterUrl = string.Empty;

        /// <summary>
        /// Copies server addresses from AR_ServerConfig, so that class must already hold loaded
        /// values, and then derives the updater URL. It must run after PA_InitPath, because
        /// strUpdaterFileName is empty before that and the URL would end in a bare '/'. Always
        /// returns 0.
        /// </summary>
        public static int PA_InitNetworkPath()
        {
            //取得服务器地址
            strWebApiDomainN            = AR_ServerConfig.strWebApiDomainN;
            strUpdateDomainN            = AR_ServerConfig.strUpdateDomainN;
            strFontPreviewDomain        = AR_ServerConfig.strFontPreviewBlackDomainN;
            strFontPreviewOppositeDomain= AR_ServerConfig.strFontPreviewWhiteDomainN;
            strEcDomainN                = AR_ServerConfig.strEcDomainN;
            strForgetPasswordUrl        = AR_ServerConfig.strForgetPasswordUrl;
            strCustomerServiceUrl       = AR_ServerConfig.strCustomerServiceUrl;
            strUserManualUrl            = AR_ServerConfig.strUserManualUrl;

            // Example: update domain D and updater name U give "D/U"; a forward slash is used
            // because this is a URL, not a file path.
            strUpdaterUrl              = strUpdateDomainN + '/' + strUpdaterFileName;

            return 0;
        }

        /// <summary>
        /// Runs in three stages: copy names from AR_Parameter, build full paths, then touch the
        /// disk. Returns 0 on success and -2 if creating folders or moving legacy files throws; an
        /// exception while building paths, such as the extension cut below, is not caught and
        /// leaves this method.
        /// </summary>
        public static int PA_InitPath() //完成了全部的路径配置，可以作为是否能启动主程序的标志
        {
            //文件目录名
            strUpdatePackExtractDirName     = AR_Parameter.strUpdatePackExtractDirName;
            strDownloadDirName              = AR_Parameter.strDownloadDirName;
            strLogDirName                   = AR_Parameter.strLogDirName;
            strIconDirName                  = AR_Parameter.strIconDirName; 
            strImageDirName                 = AR_Parameter.strImageDirName;
            strUserDataDirName              = AR_Parameter.strUserDataDirName;
            strFontPreviewDirName           = AR_Parameter.strFontPreviewDirName;
            strFontPreviewOppositeDirName   = AR_Parameter.strFontPreviewOppositeDirName;
            strSecretDirName                = AR_Parameter.strSecretDirName;

            //文件名
            strAppFileName           = AR_Parameter.strAppFileName;
            strUpdaterFileName       = AR_Parameter.strUpdaterFileName;
            strUpdaterFileNameTmp    = AR_Parameter.strUpdaterFileNameTmp;
            strUpdatePackFileName    = AR_Parameter.strUpdatePackFileName;
            strSupporterFileName     = AR_Parameter.strSupporterFileName;
            strServerConfigFileName  = AR_Parameter.strServerConfigFileName;
            strContactInfoFileName   = AR_Parameter.strContactInfoFileName;
            strUserConfigFileName    = AR_Parameter.strUserConfigFileName;

            strTestFontLoadingFileName      = AR_Parameter.strTestFontLoadingFileName;
            strTestDirectoryAccessFileName  = AR_Parameter.strTestDirectoryAccessFileName;

            strIconFileName           = AR_Parameter.strIconFileName;

            strUserInfoFileName       = AR_Parameter.strUserInfoFileName;
            strOrderListFileName      = AR_Parameter.strOrderListFileName;
            strFontListFileName       = AR_Parameter.strFontListFileName;
            strTagListFileName        = AR_Parameter.strTagListFileName;
            strNewsListFileName       = AR_Parameter.strNewsListFileName;
            strGroupListFileName      = AR_Parameter.strGroupListFileName;
            strGroupFontMapFileName   = AR_Parameter.strGroupFontMapFileName;

            strSelfTestFileName       = AR_Parameter.strSelfTestFileName;

            strStartUpShortCutFileName = AR_Parameter.strStartUpShortCutFileName;

            //文件路径路径
            strAppDirPathN                 = Application.StartupPath;
            strTmpDirPath                  = Path.GetTempPath();

            // Resolved before the joins below because strStartUpShortCutFilePath depends on it.
            strSystemStartUpDirPathN       = PA1_GetStartUpFolderPath(); //PA1

            // Cuts at the last dot: "App.exe" gives index 3 and "App", and "a.b.exe" gives "a.b".
            // A name with no dot makes LastIndexOf return -1 and Substring throw, so
            // AR_Parameter.strAppFileName must contain one.
            strAppFileNameWithoutExt       = strAppFileName.Substring(0, strAppFileName.LastIndexOf('.'));
            strAppFilePath                 = strAppDirPathN + '\\' + strAppFileName;

            strUpdaterFilePath             = strAppDirPathN + '\\' + strUpdaterFileName;
            strUpdaterFilePathTmp          = strAppDirPathN + '\\' + strUpdaterFileNameTmp;

            strUpdatePackFilePath          = strAppDirPathN + '\\' + strUpdatePackFileName;

            strSupporterFilePath           = strAppDirPathN + '\\' + strSupporterFileName;

            strServerConfigFilePath        = strAppDirPathN + '\\' + strServerConfigFileName;
            strContactInfoFilePath         = strAppDirPathN + '\\' + strContactInfoFileName;

            strUserConfigFilePath          = strAppDirPathN + '\\' + strUserConfigFileName;

            // These folders sit directly under the exe folder. The icon file, the preview folders
            // and the user data files below are nested one level deeper, so these must be assigned
            // first.
            strUpdatePackExtractDirPathN   = strAppDirPathN         + '\\' + strUpdatePackExtractDirName;

            strDownloadDirPathN            = strAppDirPathN         + '\\' + strDownloadDirName;
            strLogDirPathN                 = strAppDirPathN         + '\\' + strLogDirName;
            strIconDirPathN                = strAppDirPathN         + '\\' + strIconDirName;
            strImageDirPathN               = strAppDirPathN         + '\\' + strImageDirName;
            strUserDataDirPathN            = strAppDirPathN         + '\\' + strUserDataDirName;

            strIconFilePath                = strIconDirPathN        + '\\' + strIconFileName;

            // Both preview folders sit inside the image folder.
            strFontPreviewPathN            = strImageDirPathN       + '\\' + strFontPreviewDirName;
            strFontPreviewOppositePathN    = strImageDirPathN       + '\\' + strFontPreviewOppositeDirName;

            strUserInfoFilePath            = strUserDataDirPathN    + '\\' + strUserInfoFileName;
            strOrderListFilePath           = strUserDataDirPathN    + '\\' + strOrderListFileName;
            strFontListFilePath            = strUserDataDirPathN    + '\\' + strFontListFileName;
            strTagListFilePath             = strUserDataDirPathN    + '\\' + strTagListFileName;
            strNewsListFilePath            = strUserDataDirPathN    + '\\' + strNewsListFileName;
            strGroupListFilePath           = strUserDataDirPathN    + '\\' + strGroupListFileName;
            strGroupFontMapFilePath        = strUserDataDirPathN    + '\\' + strGroupFontMapFileName;

            strSelfTestFilePath            = strUserDataDirPathN    + '\\' + strSelfTestFileName;

            // Example: temp folder "T\" and secret name S give "T\S".
            strSecretDirPathN              = strTmpDirPath          + strSecretDirName;


            // If the startup folder lookup returned an empty string, this becomes just a backslash
            // plus the shortcut name.
            strStartUpShortCutFilePath     = strSystemStartUpDirPathN + '\\' + strStartUpShortCutFileName;

            // Only missing folders are created, so repeated starts leave existing folders and
            // their contents alone.
            try
            {
                //创建缺失的目录
                if (!Directory.Exists(strSecretDirPathN))
                {
                    Directory.CreateDirectory(strSecretDirPathN);
                    DirectoryInfo secDirInfo = new DirectoryInfo(strSecretDirPathN);
                    // Assigning rather than combining makes Hidden the only settable attribute. It
                    // is applied only right after creation, so a pre-existing folder keeps
                    // whatever attributes it has.
                    secDirInfo.Attributes = FileAttributes.Hidden;
                }

                if (!Directory.Exists(strDownloadDirPathN))
                {
                    Directory.CreateDirectory(strDownloadDirPathN);
                    DirectoryInfo downDirInfo = new DirectoryInfo(strDownloadDirPathN);
                    downDirInfo.Attributes = FileAttributes.Hidden;
                }

                // The user data folder is created but not hidden, unlike the secret and download
                // folders.
                if (!Directory.Exists(strUserDataDirPathN))
                {
                    Directory.CreateDirectory(strUserDataDirPathN);
                    DirectoryInfo dataDirInfo = new DirectoryInfo(strUserDataDirPathN);
                }
            }
            catch 
            {
                // Any folder failure stops here with -2 before the legacy files are moved.
                return -2; 
            }

            //用户的几项数据不在程序解压文件夹下了，因那里要定期删除
            try
            {
                // Each legacy file in the exe folder is moved only when the new user data copy is
                // absent, so an existing new file is never overwritten and a second run finds
                // nothing to move. File.Move would also fail if the target existed, which this
                // check avoids.
                if (!File.Exists(strUserInfoFilePath))
                {
                    string userInfoFilePath_old = strAppDirPathN + '\\' + "userInfo_enc.txt";
                    if (File.Exists(userInfoFilePath_old)) { File.Move(userInfoFilePath_old, strUserInfoFilePath); }
                }

                if (!File.Exists(strOrderListFilePath))
                {
                    string orderListFilePath_old = strAppDirPathN + '\\' + "orderlist_enc.txt";
                    if (File.Exists(orderListFilePath_old)) { File.Move(orderListFilePath_old, strOrderListFilePath); }
                }

                if (!File.Exists(strFontListFilePath))
                {
                    string fontListFilePath_old = strAppDirPathN + '\\' + "fontlist_enc.txt";
                    if (File.Exists(fontListFilePath_old)) { File.Move(fontListFilePath_old, strFontListFilePath); }
                }

                if (!File.Exists(strNewsListFilePath))
                {
                    string newsListFilePath_old = strAppDirPathN + '\\' + "newslist.txt";
                    if (File.Exists(newsListFilePath_old)) { File.Move(newsListFilePath_old, strNewsListFilePath); }
                }

                if (!File.Exists(strGroupListFilePath))
                {
                    string groupListFilePath_old = strAppDirPathN + '\\' + "grouplist.txt";
                    if (File.Exists(groupListFilePath_old)) { File.Move(groupListFilePath_old, strGroupListFilePath); }
                }

                if (!File.Exists(strGroupFontMapFilePath))
                {
                    string groupFontMapFilePath_old = strAppDirPathN + '\\' + "groupFont.txt";
                    if (File.Exists(groupFontMapFilePath_old)) { File.Move(groupFontMapFilePath_old, strGroupFontMapFilePath); }
                }
            }
            catch 
            {
                // A failed move returns -2, but moves already done stay done; a later run skips
                // those and retries the rest.
                return -2;
            }

            return 0;
        }

        /// <summary>
        /// Asks the Windows shell, through SHGetSpecialFolderPath with CSIDL_COMMON_STARTUP and
        /// create set to false, for the all-users startup folder.
        /// </summary>
        public static string PA1_GetStartUpFolderPath()
        {
            // 260 characters is the MAX_PATH size the shell function expects its buffer to hold.
            var startUpFolderPath = new StringBuilder(260);
            // The call's return value is discarded; the result is whatever text the shell wrote
            // into the buffer.
            AR_LibShell32.SHGetSpecialFolderPath(IntPtr.Zero, startUpFolderPath, CSIDL_COMMON_STARTUP, false);
            return startUpFolderPath.ToString();
        }

    }
}
