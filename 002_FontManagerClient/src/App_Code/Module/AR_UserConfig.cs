/*
 * Holds the user's preferences as static fields and persists them in a UTF-8 text file of
 * key=value lines at AR_Path.strUserConfigFilePath. UC_InitUserConfigByDefaultValues must run
 * first to seed every field. UC_LoadUserConfigFromFile then overwrites whichever keys the file
 * contains, so absent keys keep their defaults. UC_SaveUserConfigToFile rebuilds the update pack
 * URL, writes the preferences together with several AR_Path values, and marks the file hidden.
 * Both file methods need AR_Path.PA_InitPath to have set the path, and return 0 on success or -1
 * on failure.
 */
using System;
using System.Text;
using System.IO;
using FontManagerClient.App_Code.Engine;
using System.Globalization;

namespace FontManagerClient.App_Code.Module
{
    //用户配置文件模块：包括字符串解解析、对象值保存、文件读取、文件写入，类的全局函数
    class AR_UserConfig
    {
        //保存在此电脑链接目录
        private static readonly string USERCONFIG_NAME_APPDIRN = "AppDirN";

        //本系统使用到的目录
        #region -------------------------------------------
        private static readonly string USERCONFIG_NAME_UPDATEPACK_FILENAME = "UpdatePackFileName";
        /// <summary>
        /// The AppDirN, update pack, URL, updater and config-name keys are written by
        /// UC_SaveUserConfigToFile but not matched by UC_LoadUserConfigFromFile, so on reading they
        /// are skipped like any unknown key.
        /// </summary>
        private static readonly string USERCONFIG_NAME_UPDATEPACK_EXTRACTDIRNAME = "UpdatePackExtractDirName";

        //本系统使用到的网络Url地址
        private static readonly string USERCONFIG_NAME_UPDATEPACK_URL = "UpdatePackUrl";

        //本系统涉及到的程序文件全路径地址
        private static readonly string USERCONFIG_NAME_UPDATER_FILENAME = "UpdaterFileName";
        #endregion


        //所需的文件名
        #region -------------------------------------------
        //系统配置文件
        private static readonly string USERCONFIG_NAME_USERCONFIG_FILENAME = "UserConfigFileName";
        #endregion


        //可进一步解析到对象值的文件名称段
        #region -------------------------------------------
        //系统的界面显示语言
        private static readonly string USERCONFIG_NAME_LANGUAGE = "Language";

        //清理下载和缓存
        private static readonly string USERCONFIG_NAME_AUTO_CLEAN_CACHE = "AutoCleanCache";
        private static readonly string USERCONFIG_NAME_AUTO_CLEAN_CACHE_DAYS = "AutoCleanCacheDays";

        //到期提醒
        private static readonly string USERCONFIG_NAME_EXPIRATION_NOTIFY = "ExpirationNotify";
        private static readonly string USERCONFIG_NAME_EXPIRATION_NOTIFY_DAYS = "ExpirationNotifyDays";

        //有新版提醒
        private static readonly string USERCONFIG_NAME_UPDATE_NOTIFY = "UpdateNotify";

        //使用系统代理
        private static readonly string USERCONFIG_NAME_USE_SYSTEM_PROXY = "UseSystemProxy";

        //模式切换
        private static readonly string USERCONFIG_NAME_SHOW_FULL_FONTS = "ShowFullFonts";
        #endregion


        //默认值
        #region -------------------------------------------
        private static readonly bool booAutoCleanCache_Default = false; 
        /// <summary>
        /// The two day defaults also seed the ...Old backups in UC_InitUserConfigByDefaultValues.
        /// </summary>
        private static readonly int intAutoCleanCacheDays_Default = 14; 
        private static readonly bool booExpirationNotify_Default = false;
        private static readonly int intExpirationNotifyDays_Default = 7;
        private static readonly bool booUpdateNotify_Default = true; 
        private static readonly bool booUseSystemProxy_Default = false;
        private static readonly bool booShowFullFonts_Default = false; 
        /// <summary>
        /// booStartOnStartUp has no key in the file, so in this class only
        /// UC_InitUserConfigByDefaultValues assigns it.
        /// </summary>
        private static readonly bool booStartOnStartUp_Default = true;
        #endregion

        //属性值
        #region -------------------------------------------
        //系统的界面显示语言
        public static string strLanguage;

        //清理下载和缓存
        public static bool booAutoCleanCache;
        public static int intAutoCleanCacheDays;

        //到期提醒
        public static bool booExpirationNotify;
        public static int intExpirationNotifyDays;

        //有新版提醒
        public static bool booUpdateNotify;

        //使用系统代理
        public static bool booUseSystemProxy;

        //模式切换
        //服务器配置界面齿轮中
        public static bool booShowFullFonts;

        //开机自动启动
        //服务器配置界面齿轮中
        public static bool booStartOnStartUp;

        //备份值
        public static int intAutoCleanCacheDaysOld;
        /// <summary>
        /// Set equal to the current day counts at default init and again each time the file
        /// supplies a day key; saving does not change them.
        /// </summary>
        public static int intExpirationNotifyDaysOld;
        #endregion


        //这是用户配置文件对象值的初始化，与UC_LoadUserConfigFromFile要依序执行（本文件UC_InitByDefaultValues在程序刚启动时执行，为第一方案）
        public static void UC_InitUserConfigByDefaultValues() //程序启动本地初始化对象值，此时pic_language还不在字典buttonNameTable中，但select_language已在
        {
            // Taken from the current AR_Parameter.ciAppCulture, so a culture named "zh-CN" gives
            // "zh-CN"; a Language line in the file later replaces both.
            strLanguage                 = AR_Parameter.ciAppCulture.Name;
            booAutoCleanCache           = booAutoCleanCache_Default;
            intAutoCleanCacheDays       = intAutoCleanCacheDays_Default; 
            booExpirationNotify         = booExpirationNotify_Default;
            intExpirationNotifyDays     = intExpirationNotifyDays_Default;
            booUpdateNotify             = booUpdateNotify_Default;
            booUseSystemProxy           = booUseSystemProxy_Default;
            booShowFullFonts            = booShowFullFonts_Default; 
            booStartOnStartUp           = booStartOnStartUp_Default;
            intAutoCleanCacheDaysOld    = intAutoCleanCacheDays_Default;
            intExpirationNotifyDaysOld  = intExpirationNotifyDays_Default;
        }

        /// <summary>
        /// Reads all lines in one call and handles them in order, so a key repeated later in the
        /// file wins. A missing file, a bad bool or int, or an unknown culture name throws, is
        /// logged, and returns -1; keys applied before the failure stay applied.
        /// </summary>
        public static int UC_LoadUserConfigFromFile() //只执行一次，含路径的读取和userconfig读取和version读取的全部3个
        {
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "UC: Load file: Start");

            try
            {
                string[] lines_splits;
                string key, value;

                //path和userconfig都要保存在exe的srcouce目录下
                foreach (string line in File.ReadAllLines(AR_Path.strUserConfigFilePath, Encoding.UTF8))
                {
                    // Splits at the first '=' only, so "a=b=c" gives key "a" and value "b=c".
                    // Neither part is trimmed and keys compare case-sensitively, so "language=en"
                    // and "Language = en" are not recognised.
                    lines_splits = line.Split(new Char[] { '=' }, 2);
                    // A line with no '=' at all, including a blank line, ends loading with -1
                    // without an error log and leaves earlier lines applied.
                    if (lines_splits.Length < 2)
                    {
                        return -1;
                    }

                    key = lines_splits[0];
                    value = lines_splits[1];

                    //先解析出对象值
                    if (key.Equals(USERCONFIG_NAME_LANGUAGE))
                    {
                        // strLanguage is set before the culture is built. An unknown name
                        // therefore leaves strLanguage holding that name while ciAppCulture keeps
                        // its previous value, and the CultureNotFoundException lands in the catch
                        // below.
                        strLanguage = value;
                        AR_Parameter.ciAppCulture = new CultureInfo(strLanguage);
                    }
                    else if (key.Equals(USERCONFIG_NAME_AUTO_CLEAN_CACHE)) { booAutoCleanCache = bool.Parse(value); }
                    else if (key.Equals(USERCONFIG_NAME_AUTO_CLEAN_CACHE_DAYS)) { intAutoCleanCacheDays = int.Parse(value); intAutoCleanCacheDaysOld = intAutoCleanCacheDays; }
                    else if (key.Equals(USERCONFIG_NAME_EXPIRATION_NOTIFY)) { booExpirationNotify = bool.Parse(value); }
                    else if (key.Equals(USERCONFIG_NAME_EXPIRATION_NOTIFY_DAYS)) { intExpirationNotifyDays = int.Parse(value); intExpirationNotifyDaysOld = intExpirationNotifyDays; }
                    else if (key.Equals(USERCONFIG_NAME_UPDATE_NOTIFY)) { booUpdateNotify = bool.Parse(value); }
                    else if (key.Equals(USERCONFIG_NAME_USE_SYSTEM_PROXY)) { booUseSystemProxy = bool.Parse(value); }
                    else if (key.Equals(USERCONFIG_NAME_SHOW_FULL_FONTS)) { booShowFullFonts = bool.Parse(value); }
                }
            }
            catch (Exception ex)
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "UC: Load file: Failed. Exception=" + ex.Message);
                return -1;
            }

            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "UC: Load file: Done");
            return 0;
        }

        //当用户在ConfigUi界面单击保存时，或没有这个文件时，要调用
        public static int UC_SaveUserConfigToFile()
        {
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "UC: Save file: Start");
            
            string configString;

            // The update pack URL is rebuilt first as domain, '/', prefix, new version and suffix:
            // domain D, prefix P, version 2.1 and suffix S give "D/P2.1S".
            // AR_Parameter.strNewAppVersion must already be set.
            try
            {
                //拼接更新后的下载地址，其他都不用换
                AR_Path.strUpdatePackUrl
                    = AR_Path.strUpdateDomainN + '/'
                    + AR_Parameter.strUpdatePackPrefix + AR_Parameter.strNewAppVersion + AR_Parameter.strUpdatePackSuffix;

                // Lines are joined with CRLF and end with one. bool.ToString writes "True" or
                // "False", which bool.Parse reads back, so every preference round-trips through
                // UC_LoadUserConfigFromFile.
                configString  = USERCONFIG_NAME_APPDIRN + '=' + AR_Path.strAppDirPathN
                    + "\r\n" + USERCONFIG_NAME_UPDATEPACK_FILENAME + '=' + AR_Path.strUpdatePackFileName
                    + "\r\n" + USERCONFIG_NAME_UPDATEPACK_EXTRACTDIRNAME + '=' + AR_Path.strUpdatePackExtractDirName
                    + "\r\n" + USERCONFIG_NAME_UPDATEPACK_URL + '=' + AR_Path.strUpdatePackUrl
                    + "\r\n" + USERCONFIG_NAME_UPDATER_FILENAME + '=' + AR_Path.strUpdaterFileName
                    + "\r\n" + USERCONFIG_NAME_USERCONFIG_FILENAME + '=' + AR_Path.strUserConfigFileName
                    + "\r\n" + USERCONFIG_NAME_LANGUAGE + '=' + strLanguage
                    + "\r\n" + USERCONFIG_NAME_AUTO_CLEAN_CACHE + '=' + booAutoCleanCache.ToString()
                    + "\r\n" + USERCONFIG_NAME_AUTO_CLEAN_CACHE_DAYS + '=' + intAutoCleanCacheDays
                    + "\r\n" + USERCONFIG_NAME_EXPIRATION_NOTIFY + '=' + booExpirationNotify.ToString()
                    + "\r\n" + USERCONFIG_NAME_EXPIRATION_NOTIFY_DAYS + '=' + intExpirationNotifyDays.ToString()
                    + "\r\n" + USERCONFIG_NAME_UPDATE_NOTIFY + '=' + booUpdateNotify.ToString()
                    + "\r\n" + USERCONFIG_NAME_USE_SYSTEM_PROXY + '=' + booUseSystemProxy.ToString()
                    + "\r\n" + USERCONFIG_NAME_SHOW_FULL_FONTS + '=' + booShowFullFonts.ToString()
                    + "\r\n";

                // The old file is deleted first because File.WriteAllText cannot open an existing
                // hidden file for overwrite; File.Delete does nothing when the file is absent. If
                // the write then fails, the deleted file is not restored.
                File.Delete(AR_Path.strUserConfigFilePath);
                // After writing, SetAttributes replaces the file's attributes with Hidden alone,
                // which is why the next save needs the delete above.
                File.WriteAllText(AR_Path.strUserConfigFilePath, configString, Encoding.UTF8);

                //存配置文件时，files和userconfig+version都只能在exe的source目录下

                //目录和文件下不能设置隐藏，不然就导致不能自动重命名成带文件名的目录而变得不能被程序访问，以及log不能读取
                
                //但是，至少userconfig文件要设置隐藏，因为路径配置都在这个文件里，有了就可以认证登录了
                File.SetAttributes(AR_Path.strUserConfigFilePath, FileAttributes.Hidden);
            }
            catch (Exception ex)
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "UC: Save file: Exception, " + ex.Message);
                // Any exception from building the URL, deleting, writing or hiding ends here with
                // -1.
                return -1;
            }

            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "UC: Save file: Done");
            return 0;
        }
    }
}
