/*
 * Collects identifying facts about the local Windows machine through WMI and the Environment class
 * and stores them on AR_UserInfo. DI_GetDeviceInformation is the public entry point; it calls the
 * DI1_ helpers in a fixed order, and the ones that read WMI go through DI2_GetDeviceInfo, which
 * joins one property across every instance of a WMI class. The helpers log a start and a done line
 * through AR_Logger. Where they catch errors, they return whatever text they built so far instead
 * of throwing, so a missing value usually shows up as an empty string rather than as an error
 * code.
 */
using System;
using System.Management;
using System.Text;
using System.Security.Cryptography;
using FontManagerClient.App_Code.Module;
using FontManagerClient.App_Code.Engine;

namespace FontManagerClient.App_Code.Lib
{
    class AR_DeviceInfo
    {
        /// <summary>
        /// Returns 0 once all four AR_UserInfo fields are assigned, or -3 if an exception escapes a
        /// helper; fields assigned before the failure keep their new values and the rest keep
        /// whatever they held before.
        /// </summary>
        public static int DI_GetDeviceInformation()
        {
            try
            {
                // 取得原始資料
                AR_UserInfo.strDeviceId = DI1_GetDeviceId();
                AR_UserInfo.strDeviceName = DI1_GetDeviceName();
                AR_UserInfo.strDeviceOs = DI1_GetDeviceOs();
                AR_UserInfo.strDeviceOsVersion = DI1_GetDeviceOsVersion();
            }
            catch (Exception e)
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, 2, "DI: Exception, " + e.Message);
                return -3;
            }
            return 0;
        }


        /// <summary>
        /// Runs a WQL query over Win32_Processor and appends each instance's ProcessorId with no
        /// separator, so a machine with two processors yields both IDs back to back; on an
        /// exception the IDs gathered up to then are returned.
        /// </summary>
        static string DI1_GetCpuIds()
        {
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "DI: Get cpu ids: Start");

            string strRetVal = string.Empty;
            try
            {
                string strGetN = "SELECT * FROM Win32_Processor";
                // 使用查询语句进行搜索
                ManagementObjectSearcher mSearcher = new ManagementObjectSearcher(strGetN);
                foreach (ManagementObject n in mSearcher.Get())
                {
                    strRetVal += n["ProcessorId"].ToString();
                }
            }
            catch (Exception e)
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "DI: Get cpu ids: Exception, " + e.Message);
            }
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "DI: Get cpu ids: Done, " + strRetVal);

            return strRetVal;
        }


        /// <summary>
        /// Binds straight to the one WMI object whose path is Win32_Processor.DeviceID="CPU0", so
        /// only that processor's ProcessorId is read; returns an empty string if binding or reading
        /// throws.
        /// </summary>
        static string DI1_GetCpuId0()
        {
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "DI: Get cpu id: Start");

            string strRetVal = string.Empty;
            try
            {
                String strClassName = "Win32_Processor";
                string strIdProcessorSelect = strClassName + ".DeviceID=\"CPU0\"";
                ManagementObject cimObject2 = new ManagementObject(strIdProcessorSelect);
                strRetVal = cimObject2.GetPropertyValue("ProcessorId").ToString();
            }
            catch (Exception e)
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "DI: Get cpu id: Exception, " + e.Message);
            }
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "DI: Get cpu id: Done, " + strRetVal);

            return strRetVal;
        }


        static string DI1_GetDeviceName()
        {
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "DI: Get device name: Start");

            string strRetVal = string.Empty;
            try
            {
                strRetVal = Environment.MachineName;
            }
            catch (Exception e)
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "DI: Get device name: Exception, " + e.Message);
            }
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "DI: Get device name: Done, " + strRetVal);

            return strRetVal;
        }


        static string DI1_GetDeviceOs()
        {
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "DI: Get device os: Start");

            // The OS name is the constant "win"; nothing is queried.
            string strRetVal = "win";

            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "DI: Get device os: Done, " + strRetVal);
            return strRetVal;
        }


        static string DI1_GetDeviceOsVersion()
        {
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "DI: Get device os: Start");

            // The version text is the Caption of each Win32_OperatingSystem instance, concatenated
            // by DI2_GetDeviceInfo, and is empty if that query fails.
            string strRetVal = DI2_GetDeviceInfo("Win32_OperatingSystem", "Caption");

            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "DI: Get device os: Done, win");
            return strRetVal;
        }


        static string DI1_GetDeviceId()
        {
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "DI: Get device id: Start");

            string strRetVal = string.Empty;
            try
            {
                // The hash input is the product UUID followed by the machine name; if the WMI
                // lookup fails, DI2_GetDeviceInfo returns an empty string and the hash covers the
                // machine name alone, so an ID is still produced.
                string strOrg = DI2_GetDeviceInfo("Win32_ComputerSystemProduct", "UUID") + Environment.MachineName;

                MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
                byte[] bytOrg = Encoding.UTF8.GetBytes(strOrg);
                byte[] bytHash = md5.ComputeHash(bytOrg);
                // BitConverter prints the 16-byte MD5 digest as upper-case hex pairs joined by
                // dashes, like "AB-CD-..."; removing the dashes leaves a 32-character hex string.
                strRetVal = BitConverter.ToString(bytHash).Replace("-", string.Empty);
            }
            catch (Exception e)
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "DI: Get device id: Exception, " + e.Message);
            }
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "DI: Get device id: Done, " + strRetVal);

            return strRetVal;
        }


        /// <summary>
        /// Reads one property from each instance returned by GetInstances and concatenates the
        /// values in enumeration order with no separator. An instance whose value throws on
        /// ToString, such as a null, adds nothing and the loop goes on. A failure in the query
        /// itself is logged and ends the loop, returning the text gathered so far.
        /// </summary>
        static string DI2_GetDeviceInfo(string wmiClass, string wmiProperty)
        {
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib + 1, "Get device info: Start");

            string strRetVal = string.Empty;
            try
            {
                ManagementClass mcProduct = new ManagementClass(wmiClass);
                ManagementObjectCollection moProduct = mcProduct.GetInstances();
                foreach (ManagementObject mo in moProduct)
                {
                    try
                    {
                        strRetVal = strRetVal + mo[wmiProperty].ToString();
                    }
                    catch
                    {
                        strRetVal = strRetVal + string.Empty;
                    }
                }
            }
            catch (Exception e)
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib + 1, "Get device info: Exception, " + e.Message);
            }

            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib + 1, "Get device info: Done, " + strRetVal);

            return strRetVal;
        }
    }
}
