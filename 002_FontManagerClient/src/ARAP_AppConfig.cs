/*
 * Keeps the client's settings in static fields and moves them to and from a plain-text file in the
 * application directory, one Name=value line per setting. AC_Load reads and checks the file, then
 * works out the server name shown to the user. It rewrites the file only when a boolean setting
 * had to fall back to its default. AC_Reset puts the defaults back, works out the name and always
 * writes the file, while AC_Save writes the fields as they stand. Each public method returns an
 * "AC_" string code and stops at the first step that does not return AC_0.
 */
using System;
using System.Collections.Generic;

namespace FontManagerClient
{
    //================================================================================
    //记录配置信息
    //================================================================================
    public class ARAP_AppConfig
    {
        //--------------------------------------------------------------------------------
        //默认值
        //--------------------------------------------------------------------------------

        //错误值
        public static readonly string ERRORCODE_OK                      = "AC_0";
        /// <summary>
        /// Results are compared against these codes by string equality. File-layer failures are
        /// folded in: a missing directory or file becomes AC_1, and any other read error or an
        /// empty file becomes AC_3.
        /// </summary>
        public static readonly string ERRORCODE_FAILED_FileNotFound     = "AC_1";
        public static readonly string ERRORCODE_FAILED_ReadFile         = "AC_3";
        public static readonly string ERRORCODE_FAILED_ParseData        = "AC_4";
        public static readonly string ERRORCODE_FAILED_InputData        = "AC_6";
        public static readonly string ERRORCODE_FAILED_OutputData       = "AC_7";
        public static readonly string ERRORCODE_FAILED_WriteFile        = "AC_8";

        //程序设置
        private static readonly string APPCONFIG_NAME_CurrentServerInfoFile = "CurrentServerInfoFile";
        /// <summary>
        /// Keys are written to the file exactly as spelled here. Loading lowercases both sides
        /// before comparing, so a hand-edited key in any letter case still matches.
        /// </summary>
        private static readonly string APPCONFIG_NAME_CurrentMemberEm       = "CurrentMemberEm";
        private static readonly string APPCONFIG_NAME_UseSystemProxy        = "UseSystemProxy";
        private static readonly string ARRCONFIG_NAME_OverrideServerDomain  = "OverrideServerDomain";
        private static readonly string ARRCONFIG_NAME_AllowImport           = "AllowImport";

        /// <summary>
        /// These defaults feed the field initializers, AC1_InitByDefault, and the loader when a
        /// boolean cannot be parsed. Reset does not use the server-info file default; it takes the
        /// first candidate server's file instead.
        /// </summary>
        private static readonly string APPCONFIG_VALUE_CurrentServerInfoFile_Default = string.Empty;
        private static readonly string APPCONFIG_VALUE_CurrentMemberEm_Default       = string.Empty;
        private static readonly bool   APPCONFIG_VALUE_UseSystemProxy_Default        = false;
        private static readonly string APPCONFIG_VALUE_OverrideServerDomain_Default  = string.Empty;
        private static readonly bool   APPCONFIG_VALUE_AllowImport_Default           = true;

        /// <summary>
        /// These are the live settings. They keep their initial defaults until a load or reset
        /// succeeds. A load replaces all five together, or none of them if any check fails.
        /// </summary>
        public static string strCurrentServerInfoFile = APPCONFIG_VALUE_CurrentServerInfoFile_Default;
        public static string strCurrentMemberEm       = APPCONFIG_VALUE_CurrentMemberEm_Default;
        public static bool   booUseSystemProxy        = APPCONFIG_VALUE_UseSystemProxy_Default;
        public static string strOverrideServerDomain  = APPCONFIG_VALUE_OverrideServerDomain_Default;
        public static bool   booAllowImport           = APPCONFIG_VALUE_AllowImport_Default;

        //运行信息
        public static string strDisplayServerName = string.Empty;

        //--------------------------------------------------------------------------------
        //外部方法
        //--------------------------------------------------------------------------------

        //启动载入
        public static string AC_Load()
        {
            string returnValue = string.Empty;
            // The loader sets this when a boolean setting was missing or unreadable, so the file
            // gets rewritten with the default filled in.
            bool booNeedSaving = false;

            //读取文件
            returnValue = AC1_LoadDataFromFile(out booNeedSaving);
            // A missing or unreadable file ends the load with its code. Nothing else runs, and the
            // static fields keep their previous values.
            if (returnValue != ERRORCODE_OK)
            {
                return returnValue;
            }

            //处理配置
            returnValue = AC1_GetDisplayServerName();
            // The display name is worked out after loading because it depends on both the override
            // domain and the server-info file just read.
            if (returnValue != ERRORCODE_OK)
            {
                return returnValue;
            }

            //写入文件
            if (booNeedSaving == true)
            {
                // Example: a file whose AllowImport line reads "yes" fails bool parsing, so the
                // field becomes true, and this save writes AllowImport=true back.
                returnValue = AC1_SaveDataToFile();
                if (returnValue != ERRORCODE_OK)
                {
                    return returnValue;
                }
            }

            //  ~  Finish  ~
            return ERRORCODE_OK;//正常返回
        }//AC_Load方法结束

        //重置
        public static string AC_Reset()
        {
            string returnValue = string.Empty;

            //重置至默认值
            returnValue = AC1_InitByDefault();
            // Reset never reads the existing file, so it works whether or not that file is present
            // or readable. Defaults are set first so that the name lookup and the save both see
            // them.
            if (returnValue != ERRORCODE_OK)
            {
                return returnValue;
            }

            //处理配置
            returnValue = AC1_GetDisplayServerName();
            if (returnValue != ERRORCODE_OK)
            {
                return returnValue;
            }

            //写入文件
            returnValue = AC1_SaveDataToFile();
            // Unlike load, reset always writes, replacing whatever file was there.
            if (returnValue != ERRORCODE_OK)
            {
                return returnValue;
            }

            //  ~  Finish  ~
            return ERRORCODE_OK;//正常返回
        }//AC_Reset方法结束

        //保存
        public static string AC_Save()
        {
            string returnValue = string.Empty;

            // Writes the static fields as they currently stand, without checking them and without
            // recomputing strDisplayServerName.
            returnValue = AC1_SaveDataToFile();
            if (returnValue != ERRORCODE_OK)
            {
                return returnValue;
            }

            //  ~  Finish  ~
            return ERRORCODE_OK;//正常返回
        }//AC_Save方法结束

        //--------------------------------------------------------------------------------
        //内部方法
        //--------------------------------------------------------------------------------

        //初始化
        private static string AC1_InitByDefault()
        {
            // This needs the candidate server list to have at least one entry. The first entry's
            // file name becomes the current server, not the empty default.
            strCurrentServerInfoFile = ARAP_ServerInfo.siListCandidateServer[0].strFileName;
            strCurrentMemberEm       = APPCONFIG_VALUE_CurrentMemberEm_Default;
            booUseSystemProxy        = APPCONFIG_VALUE_UseSystemProxy_Default;
            strOverrideServerDomain  = APPCONFIG_VALUE_OverrideServerDomain_Default;
            booAllowImport           = APPCONFIG_VALUE_AllowImport_Default;

            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, "AC: Init: Done\r\n");

            return ERRORCODE_OK;//正常返回
        }//AC1_InitByDefault方法结束

        //读取
        private static string AC1_LoadDataFromFile(out bool booNeedSaving)
        {
            // Cleared first so that every early return reports no save needed.
            booNeedSaving = false;

            string returnValue = string.Empty;
            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, "AC: Load: Start\r\n");

            //读取文件
            List<string> reading = new List<string>();
            returnValue = ARAP_FileIO.FI_Load(out reading, ARAP_Path.strAppDirPathN, ARAP_Path.strAppConfigFileName);
            // FI_Load fills a list of lines. Its directory-not-found and file-not-found codes both
            // map to AC_1.
            if (returnValue == ARAP_FileIO.ERRORCODE_FAILED_DirectoryNotFound
                || returnValue == ARAP_FileIO.ERRORCODE_FAILED_FileNotFound)
            {
                returnValue = ERRORCODE_FAILED_FileNotFound;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI, string.Format("AC: Load: Failed. File not found. Err={0}\r\n", returnValue));
                return returnValue;
            }
            if (returnValue != ARAP_FileIO.ERRORCODE_OK
                || reading.Count == 0)
            {
                returnValue = ERRORCODE_FAILED_ReadFile;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI, string.Format("AC: Load: Failed. Read file. Err={0}\r\n", returnValue));
                return returnValue;
            }

            //解析设置值
            string str_strCurrentServerInfoFile = string.Empty;
            // Values are staged in locals and copied to the static fields only after every check
            // passes, so a failed load leaves the previous settings untouched. A key absent from
            // the file leaves its local empty.
            string str_strCurrentMemberEm = string.Empty;
            string str_booUseSystemProxy = string.Empty;
            string str_strOverrideServerDomain = string.Empty;
            string str_booAllowImport = string.Empty;

            bool read_booUseSystemProxy;
            bool read_booAllowImport;

            try
            {
                for (int i = 0; i < reading.Count; i++)
                {
                    // Each line is split at its first '=' only, so a value may itself contain '='.
                    // For example, "OverrideServerDomain=a=b" gives the name
                    // "overrideserverdomain" and the value "a=b". Lines without '=' are skipped,
                    // and unknown names are ignored.
                    string[] pair = reading[i].Split(new char[] { '=' }, 2, StringSplitOptions.None);
                    if (pair.Length >= 2)
                    {
                        // Only the name is lowercased, for a case-insensitive match; the value is
                        // kept verbatim. When a key appears more than once, the last line wins.
                        string name = pair[0].ToLower();
                        string value = pair[1];

                        if (name.Equals(APPCONFIG_NAME_CurrentServerInfoFile.ToLower()))
                        {
                            str_strCurrentServerInfoFile = value;
                        }
                        else if (name.Equals(APPCONFIG_NAME_CurrentMemberEm.ToLower()))
                        {
                            str_strCurrentMemberEm = value;
                        }
                        else if (name.Equals(APPCONFIG_NAME_UseSystemProxy.ToLower()))
                        {
                            str_booUseSystemProxy = value;
                        }
                        else if (name.Equals(ARRCONFIG_NAME_OverrideServerDomain.ToLower()))
                        {
                            str_strOverrideServerDomain = value;
                        }
                        else if (name.Equals(ARRCONFIG_NAME_AllowImport.ToLower()))
                        {
                            str_booAllowImport = value;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                returnValue = ERRORCODE_FAILED_ParseData;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format("AC: Load: Failed. Parse data. Err={0}, Msg={1}\r\n", returnValue, ex.Message));
                return returnValue;
            }

            //解析布尔
            if (bool.TryParse(str_booUseSystemProxy, out read_booUseSystemProxy) == false)
            {
                // bool.TryParse accepts true or false in any letter case. An empty local (missing
                // key) or any other text falls back to the default and asks for a rewrite.
                read_booUseSystemProxy = APPCONFIG_VALUE_UseSystemProxy_Default;
                booNeedSaving = true;
            }
            if (bool.TryParse(str_booAllowImport, out read_booAllowImport) == false)
            {
                read_booAllowImport = APPCONFIG_VALUE_AllowImport_Default;
                booNeedSaving = true;
            }

            //检查值
            if (string.IsNullOrEmpty(str_strCurrentServerInfoFile) == true)
            {
                // The server-info file is the only required setting. An empty or missing value
                // fails the load with AC_4 before any field is changed.
                returnValue = ERRORCODE_FAILED_ParseData;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format("AC: Load: Failed. Check data. Err={0}\r\n", returnValue));
                return returnValue;
            }

            //保存值
            try
            {
                strCurrentServerInfoFile = str_strCurrentServerInfoFile;
                strCurrentMemberEm       = str_strCurrentMemberEm;
                booUseSystemProxy        = read_booUseSystemProxy;
                // The override domain from the file takes effect only when App.booTestUi is true.
                // Otherwise it is cleared in memory, and a later save writes it back empty.
                strOverrideServerDomain  = (App.booTestUi == true) ? str_strOverrideServerDomain : string.Empty;
                booAllowImport           = read_booAllowImport;
            }
            catch (Exception ex)
            {
                returnValue = ERRORCODE_FAILED_InputData;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format("AC: Load: Failed. Input data. Err={0}, Msg={1}\r\n", returnValue, ex.Message));
                return returnValue;
            }

            //正常返回
            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, "AC: Load: Done\r\n");
            return ERRORCODE_OK;
        }//AC1_LoadDataFromFile方法结束

        //保存
        private static string AC1_SaveDataToFile()
        {
            string returnValue = string.Empty;
            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, "AC: Save: Start\r\n");

            //准备写入数据
            List<string> writting = new List<string>();
            try
            {
                // Each setting becomes one Name=value line in a fixed order. Booleans are
                // lowercased to "true" or "false", which the loader's bool.TryParse reads back.
                string item_ServerDomain = APPCONFIG_NAME_CurrentServerInfoFile + "=" + strCurrentServerInfoFile;
                string item_MemberEm = APPCONFIG_NAME_CurrentMemberEm + "=" + strCurrentMemberEm;
                string item_booUseSystemProxy = APPCONFIG_NAME_UseSystemProxy + "=" + booUseSystemProxy.ToString().ToLower();
                string item_strOverrideServerDomain = ARRCONFIG_NAME_OverrideServerDomain + "=" + strOverrideServerDomain;
                string item_booAllowImport = ARRCONFIG_NAME_AllowImport + "=" + booAllowImport.ToString().ToLower();

                writting.Add(item_ServerDomain);
                writting.Add(item_MemberEm);
                writting.Add(item_booUseSystemProxy);
                writting.Add(item_strOverrideServerDomain);
                writting.Add(item_booAllowImport);
            }
            catch (Exception ex)
            {
                returnValue = ERRORCODE_FAILED_OutputData;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format("AC: Save: Failed. Output data. Err={0}, Msg={1}\r\n", returnValue, ex.Message));
                return returnValue;
            }

            //写入文件
            returnValue = ARAP_FileIO.FI_Save(writting, ARAP_Path.strAppDirPathN, ARAP_Path.strAppConfigFileName);
            // Any non-OK code from FI_Save is reported as AC_8; the file layer's own code is not
            // passed on.
            if (returnValue != ARAP_FileIO.ERRORCODE_OK)
            {
                returnValue = ERRORCODE_FAILED_WriteFile;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format("AC: Save: Failed. Write file. Err={0}\r\n", returnValue));
                return returnValue;
            }

            //正常返回
            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, "AC: Save: Done\r\n");
            return ERRORCODE_OK;
        }//AC1_SaveDataToFile方法结束

        //获取显示的服务器名称
        private static string AC1_GetDisplayServerName()
        {
            string returnValue = string.Empty;

            // A non-empty override domain wins outright, and no server lookup is made.
            if (!string.IsNullOrEmpty(strOverrideServerDomain))
            {
                strDisplayServerName = strOverrideServerDomain;
            }
            else
            {
                try
                {
                    // Any exception from the lookup, or from indexing the candidate list with the
                    // returned index, is reported as AC_1. In that case strDisplayServerName keeps
                    // its previous value.
                    int index = ARAP_ServerInfo.SI_FindServerIndexByFileName(strCurrentServerInfoFile);
                    strDisplayServerName = ARAP_ServerInfo.siListCandidateServer[index].strServerName;
                }
                catch (Exception ex)
                {
                    returnValue = ERRORCODE_FAILED_FileNotFound;
                    ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format("AC: Last Server: failed. Err={0}, Msg={1}\r\n", returnValue, ex.Message));
                    return returnValue;
                }
            }

            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("AC: Last Server = {0}\r\n", strDisplayServerName));
            return ERRORCODE_OK;
        }//AC1_GetDisplayServerName方法结束
    }//AppConfig类结束
}//namespace结束
