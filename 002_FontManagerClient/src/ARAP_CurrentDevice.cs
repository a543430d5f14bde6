/*
 * Collects identifying facts about the running Windows machine and publishes them through public
 * static fields that other code reads. DV_GetEnvironmentInfo runs the steps in a fixed order: the
 * WMI product UUID, the machine name, an MD5 device id built from those two, a fixed OS tag, and
 * then an OS version string. The first step that fails stops the chain, and its "DV_n" code is
 * returned. The id step hashes strWindowsId and strDeviceName, so it only works after both have
 * been filled. WMI reads and hashing go through private helpers that log their failures and return
 * empty strings instead of throwing.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Management;
using System.Security.Cryptography;

namespace FontManagerClient
{
    public class ARAP_CurrentDevice
    {
        // Fields
        private static readonly string DEVICE_OS_VALUE = "win";

        // Error Codes with Description
        public static readonly String ERRORCODE_OK = "DV_0";

        /// <summary>
        /// Every step returns ERRORCODE_OK or one of these codes, and callers compare them by
        /// string value.
        /// </summary>
        public static readonly String ERRORCODE_FAILED_GetUuid = "DV_1";            // Unable to get UUID
        public static readonly String ERRORCODE_FAILED_GetMachineName = "DV_2";     // Unable to get machine name
        public static readonly String ERRORCODE_FAILED_GetOsVersion = "DV_3";       // Unable to get OS version
        public static readonly String ERRORCODE_FAILED_UnableToDoHash = "DV_4";     // Unable to do MD5 hashing
        // Error Codes with Description (End)

        // Device ID 相關
        public static string strWindowsId = String.Empty;
        /// <summary>
        /// Only DV1_ComputeDeviceId writes this field, so it keeps its previous value (empty on
        /// first use) until DV_GetEnvironmentInfo reaches that step.
        /// </summary>
        public static string strDeviceId = String.Empty;     // 用於 API Handsahke, Post Heartbeat, 用於條目設備判定, 用於下拉選單中當前裝置
        public static string strDeviceIdMD5 = String.Empty;     // 暫存用的 MD5 Hash
        public static string strDeviceIdSHA = String.Empty;     // 暫存用的 SHA Hash
        public static string strDeviceName = String.Empty;   // 用於顯示在下拉選單中當前裝置
        public static string strDeviceOs = String.Empty;     // 用於API Heartbeat
        public static string strDeviceOsVersion = String.Empty; // 用於 API Handshake
        #region Device -
        /// <summary>
        /// Returns ERRORCODE_OK only when all five steps succeed. Otherwise it returns the first
        /// failing code. Fields filled by earlier steps are not cleared on an early return: if the
        /// name step fails, strWindowsId is already set while strDeviceId is untouched.
        /// </summary>
        public static string DV_GetEnvironmentInfo()
        {
            string strRuntimeState = ERRORCODE_OK;

            #region Get Current Device ID
            // 取得 UUID
            strRuntimeState = DV1_GetWindowsId();
            if (strRuntimeState != ERRORCODE_OK)
            {
                return strRuntimeState;
            }

            // 取得 設備名稱
            strRuntimeState = DV1_GetDeviceName();
            if (strRuntimeState != ERRORCODE_OK)
            {
                return strRuntimeState;
            }

            // 計算 當前設備 ID
            strRuntimeState = DV1_ComputeDeviceId();
            if (strRuntimeState != ERRORCODE_OK)
            {
                return strRuntimeState;
            }
            #endregion

            #region Get Device Os

            strRuntimeState = DV1_GetDeviceOs();
            if (strRuntimeState != ERRORCODE_OK)
            {
                return strRuntimeState;
            }
            #endregion

            #region Get Device Os Version

            strRuntimeState = DV1_GetDeviceOsVersion();
            if (strRuntimeState != ERRORCODE_OK)
            {
                return strRuntimeState;
            }
            #endregion

            return ERRORCODE_OK;
        }

        /// <summary>
        /// Gives the SHA-256 digest as lowercase hex, so a 32-byte digest becomes 64 characters. If
        /// hashing throws, it returns an empty string.
        /// </summary>
        public static string DV_RunSHA256(string str)
        {
            return DV2_RunSHA256(str).ToLower();
        }


        private static string DV1_GetWindowsId()
        {
            // WMI can return several instances, and the helper joins all of their UUIDs into one
            // string. An empty result covers both "no value" and "query threw".
            strWindowsId = DV2_GetDeviceInfo("Win32_ComputerSystemProduct", "UUID");
            if (string.IsNullOrEmpty(strWindowsId))
            {
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format("DV: Unable to get WindowsID\r\n"));
                return ERRORCODE_FAILED_GetUuid;
            }
            else
            {
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("DV: WindowsID = {0}\r\n", strWindowsId));
            }
            return ERRORCODE_OK;
        }

        private static string DV1_GetDeviceName()
        {
            //使用 .NET 的 API 可以更穩定
            strDeviceName = string.Empty;
            try
            {
                // Environment.MachineName can throw. The exception is caught below and mapped to
                // DV_2, just like an empty name.
                strDeviceName = Environment.MachineName;
            }
            catch (Exception ex_MachineName)
            {
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format("DV: Failed to get DeviceName. ex={0}\r\n", ex_MachineName.Message));
                return ERRORCODE_FAILED_GetMachineName;
            }

            if (string.IsNullOrEmpty(strDeviceName))
            {
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format("DV: Unable to get DeviceName\r\n"));
                return ERRORCODE_FAILED_GetMachineName;
            }
            else
            {
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("DV: DeviceName = {0}\r\n", strDeviceName));
            }
            return ERRORCODE_OK;
        }

        private static string DV1_ComputeDeviceId()
        {
            // The UUID and the machine name are joined with no separator and hashed as UTF-8. MD5
            // yields 16 bytes, which become 32 uppercase hex characters. An empty result means
            // hashing was refused by policy or threw, and it is reported as DV_4.
            strDeviceIdMD5 = DV2_RunMd5(strWindowsId + strDeviceName);
            if (!String.IsNullOrEmpty(strDeviceIdMD5))
            {
                strDeviceId = strDeviceIdMD5;
            }
            else
            {
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format("DV: Unable to generate current DeviceID\r\n"));
                return ERRORCODE_FAILED_UnableToDoHash;
            }
            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("DV: Current DeviceID = {0}\r\n", strDeviceId));
            return ERRORCODE_OK;
        }

        private static string DV1_GetDeviceOs()
        {
            // This step always succeeds; it only copies the constant "win".
            strDeviceOs = DEVICE_OS_VALUE;    //給Heartbeat API用

            return ERRORCODE_OK;
        }

        private static string DV1_GetDeviceOsVersion()
        {
            // All three properties are queried, but only an empty Caption counts as failure.
            // CSDVersion is often empty, which leaves ", ," in the "Caption, CSDVersion,
            // ver.Version" result.
            string strOsName = DV2_GetDeviceInfo("Win32_OperatingSystem", "Caption");
            string strOsServicePack = DV2_GetDeviceInfo("Win32_OperatingSystem", "CSDVersion");
            string strOsVersionNumber = DV2_GetDeviceInfo("Win32_OperatingSystem", "Version");
            if (string.IsNullOrEmpty(strOsName))
            {
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format("DV: Unable to get OSversion\r\n"));
                return ERRORCODE_FAILED_GetOsVersion;
            }
            else
            {
                strDeviceOsVersion = string.Format("{0}, {1}, ver.{2}", strOsName, strOsServicePack, strOsVersionNumber);
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("DV: System = {0}\r\n", strDeviceOsVersion));
            }
            return ERRORCODE_OK;
        }


        /// <summary>
        /// Reads one property from every instance of a WMI class and concatenates their string
        /// forms with no separator, skipping null values. On any exception it logs and returns
        /// whatever was gathered before the throw, so callers treat an empty string as failure.
        /// </summary>
        private static string DV2_GetDeviceInfo(string strWmiClass, string strWmiProperty)
        {
            string strDeviceInfo = string.Empty;
            try
            {
                ManagementClass mc = new ManagementClass(strWmiClass);
                foreach (ManagementObject mo in mc.GetInstances())
                {
                    object obj = mo[strWmiProperty];
                    if (obj != null)
                    {
                        strDeviceInfo += obj.ToString();
                    }
                }
            }
            catch (Exception e_GetInfo)
            {
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format("DV: Failed to get device info. Err={0}\r\n", e_GetInfo.Message));
            }
            return strDeviceInfo;
        }


        #region MD5
        private static string DV2_RunMd5(string strDeviceIdNotHashed)
        {
            string myStr = string.Empty;
            try
            {
                // When system policy allows only FIPS algorithms, MD5 is not attempted and the
                // method returns an empty string.
                if (CryptoConfig.AllowOnlyFipsAlgorithms == false)
                {
                    MD5CryptoServiceProvider md5Hasher = new MD5CryptoServiceProvider();
                    byte[] arrData1 = Encoding.UTF8.GetBytes(strDeviceIdNotHashed);
                    // BitConverter gives dash-separated uppercase pairs such as "0A-1B". Removing
                    // the dashes leaves contiguous hex.
                    myStr = BitConverter.ToString(md5Hasher.ComputeHash(arrData1)).Replace("-", string.Empty);
                }
                else
                {
                    ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format("DV: Unable to run hash code. Check system group policy\r\n"));
                }
            }
            catch (Exception e)
            {
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, "DV: Failed to run hash1 code. ex=" + e.Message + "\r\n");
            }
            return myStr;
        }
        #endregion MD5

        #region SHA256
        private static string DV2_RunSHA256(string strDeviceIdNotHashed)
        {
            string myStr = string.Empty;

            try
            {
                // Unlike the MD5 helper, this path has no FIPS policy check; any exception is
                // logged and yields an empty string.
                SHA256CryptoServiceProvider sha256Hasher = new SHA256CryptoServiceProvider();
                byte[] arrData1 = Encoding.UTF8.GetBytes(strDeviceIdNotHashed);
                myStr = BitConverter.ToString(sha256Hasher.ComputeHash(arrData1)).Replace("-", string.Empty);
            }
            catch (Exception e)
            {
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, "DV: Failed to run hash2 code. ex=" + e.Message + "\r\n");
            }
            return myStr;
        }
        #endregion SHA256

        #endregion Device -
    }
}
