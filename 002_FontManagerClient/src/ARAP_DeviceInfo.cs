/*
 * Keeps a device-binding record in the shared data directory and mirrors its contents in static
 * fields. On disk the record is a single Base64 line holding key=value lines encrypted with two
 * keys from ARAP_Parameter. DI_Load decrypts and parses the file, compares the stored Windows ID,
 * device name and device ID with ARAP_CurrentDevice, then saves when the check asks for it.
 * DI_Reset and DI_ClearDamagedFile both move the file into a backup folder named after the
 * start-time string they are given. The two update methods only stamp the time fields in UTC, and
 * those values reach disk on the next save.
 */
using System;
using System.Collections.Generic;
using System.Management;
using System.Security.Cryptography;
using System.Text;
using System.IO;

namespace FontManagerClient
{
    //================================================================================
    //记录客户端验证信息
    //================================================================================
    public class ARAP_DeviceInfo
    {
        //--------------------------------------------------------------------------------
        //常量
        //--------------------------------------------------------------------------------

        //错误值
        public static readonly string ERRORCODE_OK                       = "DI_0";
        /// <summary>
        /// Compared by string equality. DI_8 to DI_10 mean the stored identity no longer matches
        /// this machine; they stop the load before anything is saved.
        /// </summary>
        public static readonly string ERRORCODE_FAILED_FileNotFound      = "DI_1";
        public static readonly string ERRORCODE_FAILED_WriteFile         = "DI_2";
        public static readonly string ERRORCODE_FAILED_ReadFile          = "DI_3";
        public static readonly string ERRORCODE_FAILED_ParseData         = "DI_4";
        public static readonly string ERRORCODE_FAILED_Hash              = "DI_5";
        public static readonly string ERRORCODE_FAILED_WindowsIdChanged  = "DI_8";
        public static readonly string ERRORCODE_FAILED_DeviceNameChanged = "DI_9";
        public static readonly string ERRORCODE_FAILED_DeviceIdChanged   = "DI_10";
        public static readonly string ERRORCODE_FAILED_ClearFile         = "DI_7";

        //配置名
        private static readonly string DEVICEINFO_NAME_DeviceKey              = "DeviceKey";
        /// <summary>
        /// Key names inside the decrypted text. Save writes them with this casing, and load matches
        /// them case-insensitively.
        /// </summary>
        private static readonly string DEVICEINFO_NAME_WindowsId              = "WindowsId";
        private static readonly string DEVICEINFO_NAME_DeviceName             = "DeviceName";
        private static readonly string DEVICEINFO_NAME_DeviceId               = "DeviceId";
        private static readonly string DEVICEINFO_NAME_OneWayClientTime       = "OneWayClientTime";
        private static readonly string DEVICEINFO_NAME_LastConnectClientTime  = "LastConnectClientTime";
        private static readonly string DEVICEINFO_NAME_ProtocolVersion        = "ProtocolVersion";

        //版本值
        public static readonly string PARAMETER_OldProtocolVersion = "2.3";

        //--------------------------------------------------------------------------------
        //变量
        //--------------------------------------------------------------------------------

        //变量区
        public static string   strDeviceKey          = string.Empty;
        /// <summary>
        /// These hold the values last read from the file, and DI_Save writes them back as they are.
        /// A successful load overwrites all seven fields, so a file with no ProtocolVersion line
        /// leaves strProtocolVersion empty rather than at its initial value.
        /// </summary>
        public static string   strLastWindowsId      = string.Empty;
        public static string   strLastDeviceName     = string.Empty;
        public static string   strLastDeviceId       = string.Empty;
        /// <summary>
        /// Treated as UTC: the update methods store UTC, and the load log converts it to local
        /// time. It holds default(DateTime) until a load or an update sets it.
        /// </summary>
        public static DateTime dtOneWayClientTime;
        public static DateTime dtLastConnectClientTime;
        public static string   strProtocolVersion    = "3.0";

        //--------------------------------------------------------------------------------
        //外部方法
        //--------------------------------------------------------------------------------

        //载入并检查 + 必要时保存设备信息文件
        public static string DI_Load()
        {
            string returnValue = string.Empty;
            bool booNeedSaving = false;

            // ~~~~~~ 检查文件完整性 ~~~~~~
            returnValue = DI1_LoadDataFromFile();
            // A missing, unreadable or undecryptable file ends the load here, before any identity
            // check, and the static fields keep their previous values.
            if (returnValue != ERRORCODE_OK)
            {
                return returnValue;
            }

            // ~~~~~~ 检查设备ID ~~~~~~
            returnValue = DI1_CheckDeviceInfo(out booNeedSaving);
            // The check must follow the load because it compares the fields just read. A mismatch
            // returns DI_8, DI_9 or DI_10, and nothing is written.
            if (returnValue != ERRORCODE_OK)
            {
                return returnValue;
            }

            // ~~~~~~ 储存文件 ~~~~~~
            if (booNeedSaving)
            {
                // The check asks for a save in both of its success paths (matching ID and empty
                // ID), so every successful load rewrites the file.
                returnValue = DI1_SaveDataToFile();
                if (returnValue != ERRORCODE_OK)
                {
                    return returnValue;
                }
            }

            //  ~  Finish  ~
            return ERRORCODE_OK;
        }

        //重置
        public static string DI_Reset(string strAppStartTime)
        {
            // Reset only moves the file aside. It does not clear the static fields or write a new
            // file.
            string returnValue = string.Empty;

            //清空文件
            returnValue = DI1_ClearDamagedFile(strAppStartTime);
            if (returnValue != ERRORCODE_OK)
            {
                return returnValue;
            }

            //  ~  Finish  ~
            return ERRORCODE_OK;
        }//DI_Reset方法结束

        //清空过去的文件
        public static string DI_ClearDamagedFile(string strAppStartTime)
        {
            // Does the same work as DI_Reset; both delegate to DI1_ClearDamagedFile.
            string returnValue = string.Empty;

            //清空文件
            returnValue = DI1_ClearDamagedFile(strAppStartTime);
            if (returnValue != ERRORCODE_OK)
            {
                return returnValue;
            }

            //  ~  Finish  ~
            return ERRORCODE_OK;
        }//DI_ClearDamagedFile方法结束

        //保存
        public static string DI_Save()
        {
            string returnValue = string.Empty;

            returnValue = DI1_SaveDataToFile();
            if (returnValue != ERRORCODE_OK)
            {
                return returnValue;
            }

            //  ~  Finish  ~
            return ERRORCODE_OK;
        }//DI_Save方法结束

        /// <summary>
        /// Stamps the current time in UTC, in memory only. It is persisted by the next save, and
        /// the method always returns DI_0.
        /// </summary>
        public static string DI_UpdateOnewayTime()
        {
            string returnValue = string.Empty;
            dtOneWayClientTime = DateTime.Now.ToUniversalTime();

            //  ~  Finish  ~
            return ERRORCODE_OK;
        }
        /// <summary>
        /// Same as the one-way stamp, but for the last-connection time.
        /// </summary>
        public static string DI_UpdateConnectionTime()
        {
            string returnValue = string.Empty;
            dtLastConnectClientTime = DateTime.Now.ToUniversalTime();

            //  ~  Finish  ~
            return ERRORCODE_OK;
        }

        //--------------------------------------------------------------------------------
        //内部方法
        //--------------------------------------------------------------------------------

        //检查设备信息
        public static string DI1_CheckDeviceInfo(out bool boolNeedSaving)
        {
            string returnValue = string.Empty;
            // Starts false so that every failure return reports no save needed.
            boolNeedSaving = false;

            // ~~~~~~ 检查设备信息 ~~~~~~
            if ((!string.IsNullOrEmpty(strLastWindowsId)) && strLastWindowsId != ARAP_CurrentDevice.strWindowsId)
            {
                // An empty stored Windows ID skips this check; a non-empty one must equal the
                // current one exactly. Windows ID is checked first, so if it and the device name
                // both changed, the result is DI_8.
                returnValue = ERRORCODE_FAILED_WindowsIdChanged;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI, string.Format("DI: Compare device info: Failed. Windows has been changed. Err={0}\r\n", returnValue));
                return returnValue;
            }
            if ((!string.IsNullOrEmpty(strLastDeviceName)) && strLastDeviceName != ARAP_CurrentDevice.strDeviceName)
            {
                // The device name follows the same rule: empty skips the check, otherwise it must
                // match exactly.
                returnValue = ERRORCODE_FAILED_DeviceNameChanged;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI, string.Format("DI: Compare device info: Failed. DeviceName has been changed. Err={0}\r\n", returnValue));
                return returnValue;
            }
            // A stored device ID must equal the current MD5 value. When it does, it is copied into
            // ARAP_CurrentDevice.strDeviceId.
            if (!string.IsNullOrEmpty(strLastDeviceId))
            {
                if (strLastDeviceId == ARAP_CurrentDevice.strDeviceIdMD5)
                {
                    ARAP_CurrentDevice.strDeviceId = strLastDeviceId;
                    boolNeedSaving = true;
                }
                else
                {
                    returnValue = ERRORCODE_FAILED_DeviceIdChanged;
                    ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format("DI: Compare device info: Failed. DeviceId has been changed. Err={0}\r\n", returnValue));
                    return returnValue;
                }
            }
            else
            {
                // With no stored ID, the current MD5 value is adopted. strLastDeviceId itself is
                // not changed here.
                ARAP_CurrentDevice.strDeviceId = ARAP_CurrentDevice.strDeviceIdMD5;
                boolNeedSaving = true;
            }

            //正常返回
            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("DI: Use DeviceID = {0}\r\n", ARAP_CurrentDevice.strDeviceId));
            return ERRORCODE_OK;
        }

        //清空过去的文件
        private static string DI1_ClearDamagedFile(string strAppStartTime)
        {
            string returnValue = string.Empty;

            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("DI: Clear file: Start\r\n"));

            //清空文件
            string strBackupDirName = "BK_" + strAppStartTime;
            // Example: a start-time argument T gives the folder BK_T under the shared data
            // directory. If that folder already holds the device file, File.Move throws
            // IOException and the result is DI_7.
            string strBackupDirPathN = ARAP_Path.strSharedDataDirPathN + "\\" + strBackupDirName;
            try
            {
                string strFilePathN = ARAP_Path.strSharedDataDirPathN + "\\" + ARAP_Path.strDeviceInfoFileName;
                string strBakFilePathN = strBackupDirPathN + "\\" + ARAP_Path.strDeviceInfoFileName;
                // When the device file is absent, nothing is moved, no backup folder is created,
                // and the result is still DI_0. CreateDirectory does nothing if the folder already
                // exists.
                if (File.Exists(strFilePathN))
                {
                    Directory.CreateDirectory(strBackupDirPathN);
                    File.Move(strFilePathN, strBakFilePathN);
                }
            }
            catch (System.IO.FileNotFoundException)
            {
                // These two catches must stay ahead of the IOException catch, since both types
                // derive from it. A file or folder vanishing between the existence check and the
                // move counts as success.
                returnValue = ERRORCODE_OK;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("DI: Clear file: File not found\r\n"));
                return returnValue;
            }
            catch (System.IO.DirectoryNotFoundException)
            {
                returnValue = ERRORCODE_OK;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("DI: Clear file: Path not found\r\n"));
                return returnValue;
            }
            catch (System.IO.IOException ex)
            {
                // Any other I/O failure returns DI_7.
                returnValue = ERRORCODE_FAILED_ClearFile;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("DI: Clear file: Unable to overwrite. Err={0}, Msg={1}\r\n", returnValue, ex.Message));
                return returnValue;
            }
            catch (Exception ex)
            {
                returnValue = ERRORCODE_FAILED_ClearFile;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format("DI: Clear file: Failed. Err={0}, Msg={1}\r\n", returnValue, ex.Message));
                return returnValue;
            }

            // ~~~~~~ Finish ~~~~~~
            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("DI: Clear file: Done\r\n"));
            return ERRORCODE_OK;//正常返回
        }//DI1_ClearDamagedFile方法结束

        //读取
        private static string DI1_LoadDataFromFile()
        {
            string returnValue = string.Empty;
            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, "DI: Load: Start\r\n");

            //读取文件
            List<string> reading = new List<string>();
            returnValue = ARAP_FileIO.FI_Load(out reading, ARAP_Path.strSharedDataDirPathN, ARAP_Path.strDeviceInfoFileName);
            // Both not-found codes from FI_Load become DI_1. Any other failure, or an empty list,
            // becomes DI_3.
            if (returnValue == ARAP_FileIO.ERRORCODE_FAILED_DirectoryNotFound
                || returnValue == ARAP_FileIO.ERRORCODE_FAILED_FileNotFound)
            {
                returnValue = ERRORCODE_FAILED_FileNotFound;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI, string.Format("DI: Load: Failed. File not found. Err={0}\r\n", returnValue));
                return returnValue;
            }
            if (returnValue != ARAP_FileIO.ERRORCODE_OK
                || reading.Count == 0)
            {
                returnValue = ERRORCODE_FAILED_ReadFile;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format("DI: Load: Failed. Read file. Err={0}\r\n", returnValue));
                return returnValue;
            }

            //解析设置值
            string str_strDeviceKey = string.Empty;
            string str_strLastWindowsId = string.Empty;
            string str_strLastDeviceName = string.Empty;
            string str_strLastDeviceId = string.Empty;
            // The time locals keep a fixed default when their keys are absent; the other locals
            // default to empty.
            DateTime read_dtOneWayClientTime = new DateTime(2018, 1, 1, 0, 0, 0);
            DateTime read_dtLastConnectClientTime = new DateTime(2018, 1, 1, 0, 0, 0);
            string str_strProtocolVersion = string.Empty;

            try
            {
                // Only the first line of the file is used. It is Base64-decoded, decrypted with
                // the two keys and read as UTF-8. A bad Base64 string, or any exception from
                // decryption or parsing, is caught below and returns DI_4.
                byte[] reading_byteArray = ARAP_Encryptor.EN_DecryptBytes(Convert.FromBase64String(reading[0]), ARAP_Parameter.strTeltefenKey, ARAP_Parameter.strTeltefenKey2);
                string reading_preprocess = Encoding.UTF8.GetString(reading_byteArray);
                if (string.IsNullOrEmpty(reading_preprocess))
                {
                    returnValue = ERRORCODE_FAILED_ParseData;
                    ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format("DI: Load: Failed. Parse data. Err={0}\r\n", returnValue));
                    return returnValue;
                }

                // The text is split on CRLF, matching how the save joins its lines. Each line is
                // split at its first '=' only, so values may contain '='. Lines without '=', or
                // with unknown names, are skipped, and a repeated key keeps its last value.
                string[] array = reading_preprocess.Split(new string[] { "\r\n" }, StringSplitOptions.None);
                foreach (string line in array)
                {
                    string[] pair = line.Split(new char[] { '=' }, 2);
                    if (pair.Length >= 2)
                    {
                        string name = pair[0].ToLower();
                        string value = pair[1];

                        if (name.Equals(DEVICEINFO_NAME_DeviceKey.ToLower()))
                        {
                            str_strDeviceKey = value;
                        }
                        else if (name.Equals(DEVICEINFO_NAME_WindowsId.ToLower()))
                        {
                            str_strLastWindowsId = value;
                        }
                        else if (name.Equals(DEVICEINFO_NAME_DeviceName.ToLower()))
                        {
                            str_strLastDeviceName = value;
                        }
                        else if (name.Equals(DEVICEINFO_NAME_DeviceId.ToLower()))
                        {
                            str_strLastDeviceId = value;
                        }
                        else if (name.Equals(DEVICEINFO_NAME_OneWayClientTime.ToLower()))
                        {
                            // Any exception from MA_StringToDatetime falls into the catch below
                            // and fails the whole load with DI_4.
                            read_dtOneWayClientTime = ARAP_Math.MA_StringToDatetime(value);
                        }
                        else if (name.Equals(DEVICEINFO_NAME_LastConnectClientTime.ToLower()))
                        {
                            read_dtLastConnectClientTime = ARAP_Math.MA_StringToDatetime(value);
                        }
                        else if (name.Equals(DEVICEINFO_NAME_ProtocolVersion.ToLower()))
                        {
                            str_strProtocolVersion = value;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                returnValue = ERRORCODE_FAILED_ParseData;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format("DI: Load: Failed. Parse data. Err={0}, Msg={1}\r\n", returnValue, ex.Message));
                return returnValue;
            }

            //检查值
            if (string.IsNullOrEmpty(str_strDeviceKey) == true)
            {
                // DeviceKey is the only required entry. Without it the load fails with DI_4, and
                // no field changes.
                returnValue = ERRORCODE_FAILED_ParseData;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format("DI: Load: Failed. Check data. Err={0}\r\n", returnValue));
                return returnValue;
            }

            //保存值
            try
            {
                // All seven fields are replaced together, including those whose keys were missing
                // from the file.
                strDeviceKey = str_strDeviceKey;
                strLastWindowsId = str_strLastWindowsId;
                strLastDeviceName = str_strLastDeviceName;
                strLastDeviceId = str_strLastDeviceId;
                dtOneWayClientTime = read_dtOneWayClientTime;
                dtLastConnectClientTime = read_dtLastConnectClientTime;
                strProtocolVersion = str_strProtocolVersion;
            }
            catch (Exception ex)
            {
                returnValue = ARAP_AppConfig.ERRORCODE_FAILED_InputData;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format("DI: Load: Failed. Input data. Err={0}, Msg={1}\r\n", returnValue, ex.Message));
                return returnValue;
            }

            // The stored times are treated as UTC and logged in local time.
            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("DI: OW time = {0}\r\n", dtOneWayClientTime.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss")));
            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("DI: LC time = {0}\r\n", dtLastConnectClientTime.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss")));
            //正常返回
            return ERRORCODE_OK;
        }//DI1_LoadDataFromFile方法结束

        //保存
        private static string DI1_SaveDataToFile()
        {
            string returnValue = string.Empty;
            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, "DI: Save: Start\r\n");

            //准备写入数据
            List<string> writting = new List<string>();
            try
            {
                // Builds seven Name=value lines joined with CRLF, with no trailing break. Times
                // use yyyyMMdd_HHmmss with no zone marker, so the UTC meaning is implied rather
                // than stored.
                string item_DeviceKey = DEVICEINFO_NAME_DeviceKey + "=" + strDeviceKey;
                string item_WindowsId = DEVICEINFO_NAME_WindowsId + "=" + strLastWindowsId;
                string item_DeviceName = DEVICEINFO_NAME_DeviceName + "=" + strLastDeviceName;
                string item_DeviceId = DEVICEINFO_NAME_DeviceId + "=" + strLastDeviceId;
                string item_OneWayClientTime = DEVICEINFO_NAME_OneWayClientTime + "=" + dtOneWayClientTime.ToString("yyyyMMdd_HHmmss");
                string item_LastConnectClientTime = DEVICEINFO_NAME_LastConnectClientTime + "=" + dtLastConnectClientTime.ToString("yyyyMMdd_HHmmss");
                string item_ProtocolVersion = DEVICEINFO_NAME_ProtocolVersion + "=" + strProtocolVersion;
                string precias = item_DeviceKey + "\r\n" + item_WindowsId + "\r\n" + item_DeviceName + "\r\n" + item_DeviceId + "\r\n" +
                                 item_OneWayClientTime + "\r\n" + item_LastConnectClientTime + "\r\n" + item_ProtocolVersion;
                // The text is UTF-8 encoded, encrypted with the same two keys the load uses, then
                // Base64-encoded, so the file holds a single line.
                string strCrypted = Convert.ToBase64String(ARAP_Encryptor.EN_EncryptBytes(Encoding.UTF8.GetBytes(precias), ARAP_Parameter.strTeltefenKey, ARAP_Parameter.strTeltefenKey2));
                writting.Add(strCrypted);
            }
            catch (Exception ex)
            {
                // A failure while building the text returns DI_4, the same code as a parse failure
                // on load.
                returnValue = ERRORCODE_FAILED_ParseData;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format("DI: Save: Failed. Output data. Err={0}, Msg={1}\r\n", returnValue, ex.Message));
                return returnValue;
            }

            //写入文件
            returnValue = ARAP_FileIO.FI_Save(writting, ARAP_Path.strSharedDataDirPathN, ARAP_Path.strDeviceInfoFileName);
            // Any non-OK code from FI_Save becomes DI_2.
            if (returnValue != ARAP_FileIO.ERRORCODE_OK)
            {
                returnValue = ERRORCODE_FAILED_WriteFile;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format("DI: Save: Failed. Write file. Err={0}\r\n", returnValue));
                return returnValue;
            }

            //正常返回
            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, "DI: Save: Done\r\n");
            return ERRORCODE_OK;
        }//DI1_SaveDataToFile方法结束
    }//DeviceInfo类结束
}//namespace结束
