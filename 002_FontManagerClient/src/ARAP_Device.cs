/*
 * Gathers identifying details of the Windows machine and keeps them in public static fields for
 * other code to read. DV_GetEnvironmentInfo is the entry point: it runs the DV1 steps in order
 * (device id, OS name, OS version), and each step writes straight into the static fields through
 * out parameters. It stops at the first step that returns anything other than ERRORCODE_OK. The
 * DV1 steps get raw values from the DV2 helpers, which query WMI, read the machine name or compute
 * an MD5 hash, and report failure by logging and returning an empty string. Results come back as
 * the short DV_ code strings rather than as exceptions.
 */
using System;
using System.Text;
using System.Management;
using System.Security.Cryptography;

namespace FontManagerClient
{
    public class ARAP_Device
    {
        //@--------------------------------------------------------
        //@ Parameter
        //@--------------------------------------------------------
        // rule 
        //    {title}+ {number details} => input as string
        //    
        // device os name 
        private static readonly string DEVICE_OS_VALUE = "win";
        //error code for device
        public static readonly string ERRORCODE_OK = "DV_0";
        /// <summary>
        /// Each failure code names the step that produced it, and DV_GetEnvironmentInfo returns the
        /// first one hit.
        /// </summary>
        public static readonly string ERRORCODE_FAILED_GetUuid = "DV_1";
        public static readonly string ERRORCODE_FAILED_GetMachineName = "DV_2";
        public static readonly string ERRORCODE_FAILED_GetOsVersion = "DV_3";
        public static readonly string ERRORCODE_FAILED_UnableToDoMd5 = "DV_4";
        //device information
        public static string strWindowId = string.Empty;
        /// <summary>
        /// These fields are set only through DV_GetEnvironmentInfo. After a failed call, the fields
        /// of steps that never ran keep their earlier values.
        /// </summary>
        public static string strDeviceId = string.Empty;
        public static string strDeviceName = string.Empty;
        public static string strDeviceOs = string.Empty;
        public static string strDeviceOsVersion = string.Empty;

        //@--------------------------------------------------------
        //@ Function start
        //@--------------------------------------------------------

        //// for the third party to check
        public static string DV_GetEnvironmentInfo()
        {
            //define return value
            string rtnString = ERRORCODE_OK;

            // do process 
            rtnString = DV1_GetDeviceId(out strWindowId, out strDeviceName, out strDeviceId);
            // Returning here skips the later steps, so the OS fields are left untouched when the
            // id step fails.
            if (rtnString != ERRORCODE_OK)
            {
                return rtnString;
            }
            rtnString = DV1_GetDeviceOs(out strDeviceOs);
            if (rtnString != ERRORCODE_OK)
            {
                return rtnString;
            }
            rtnString = DV1_GetDeviceOsVersion(out strDeviceOsVersion);
            if (rtnString != ERRORCODE_OK)
            {
                return rtnString;
            }
            return ERRORCODE_OK;
        }

        //// this one will be used for call the internal functions 
        private static string DV1_GetDeviceId(out string strWindowsId , out string strDeviceName , out string strDeviceId)
        {
            //// initial output value
            strWindowsId = string.Empty;
            strDeviceName = string.Empty;
            strDeviceId = string.Empty;
            
            //// get windows uuid
            strWindowsId = DV2_GetDeviceInfo("Win32_ComputerSystemProduct", "UUID");
            // An empty string means the WMI query failed or no instance had the property, since
            // DV2_GetDeviceInfo swallows its errors.
            if (string.IsNullOrEmpty(strWindowsId) == true)
            {
                return ERRORCODE_FAILED_GetUuid;
            }

            //// get device name
            strDeviceName = DV2_GetDeviceName();
            if (string.IsNullOrEmpty(strDeviceName) == true)
            {
                return ERRORCODE_FAILED_GetMachineName;
            }
            //// hash uuid and device name
            string strInput = strWindowsId + strDeviceName;
            // The UUID and machine name are joined with no separator, so the id changes if either
            // one changes. The result is 32 uppercase hex characters.
            strDeviceId = DV2_RunMd5(strInput);
            if (string.IsNullOrEmpty(strDeviceId) == true)
            {
                return ERRORCODE_FAILED_UnableToDoMd5;
            }
            
            //// add log for test
            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, "DV: WindowsID = " + strWindowsId + "\r\n");
            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, "DV: DeviceName = " + strDeviceName + "\r\n");
            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, "DV: DeviceID = " + strDeviceId + "\r\n");

            return ERRORCODE_OK;
        }

        /// <summary>
        /// This step has no failure path and always returns ERRORCODE_OK.
        /// </summary>
        private static string DV1_GetDeviceOs(out string strDeviceOs)
        {
            //// initial value 
            strDeviceOs = string.Empty;

            //// win os type is win
            strDeviceOs = DEVICE_OS_VALUE;
            return ERRORCODE_OK;
        }

        private static string DV1_GetDeviceOsVersion(out string strDeviceOsVersion )
        {
            //// initial value
            strDeviceOsVersion = string.Empty;

            //// get OS caption
            string strCaption = DV2_GetDeviceInfo("Win32_OperatingSystem", "Caption");
            //// get service pack version
            string strCSDVersion = DV2_GetDeviceInfo("Win32_OperatingSystem", "CSDVersion");
            //// get os version number
            string strVersion = DV2_GetDeviceInfo("Win32_OperatingSystem", "Version");

            // Only the caption is required; CSDVersion and Version may be empty. For example,
            // caption "C", an empty CSDVersion and version "6.1.7601" give "C (6.1.7601)", while
            // an empty version gives "C ()".
            if (string.IsNullOrEmpty(strCaption) == true)
            {
                return ERRORCODE_FAILED_GetOsVersion;
            }
            //// os version 
            strDeviceOsVersion = strCaption + strCSDVersion + " ("+ strVersion + ")";
            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, "DV: System = " + strDeviceOsVersion + "\r\n");
            return ERRORCODE_OK;
        }

        //// this one will be used for internal call function 
        private static string DV2_GetDeviceName()
        {
            //// set error return value
            string strRtn = string.Empty;

            //// get value
            try
            {
                // If reading the name throws, the error is logged and the empty string is
                // returned, which the caller treats as failure.
                strRtn = Environment.MachineName;
            }catch(Exception ex)
            {
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, "DV: Failed to get device name. ex=" + ex.Message + "\r\n");
            }
            return strRtn;
        }

        /// <summary>
        /// Reads one property from every instance of a WMI class and returns the values
        /// concatenated as text. The result is empty if the class cannot be read.
        /// </summary>
        private static string DV2_GetDeviceInfo(string wmiClass , string wmiProperty)
        {
            //// set return value
            string strRtn = String.Empty;
            
            //// used mamagement WMI class to search property
            try
            {
                //// create management class
                ManagementClass mc = new ManagementClass(wmiClass);
                // Values from several instances are appended with no separator between them.
                foreach (ManagementObject mo in mc.GetInstances())
                {
                    try
                    {
                        // A missing or null property throws here and is caught, so that instance
                        // adds nothing while the others are still read.
                        strRtn += mo[wmiProperty].ToString();
                    }catch
                    {
                        strRtn += string.Empty; 
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure partway through the loop still returns whatever was appended before
                // it.
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, "DV: Failed to get device info. ex=" + ex.Message + "\r\n");
            }
            return strRtn;
        }

        /// <summary>
        /// Hashes the UTF-8 bytes of the input with MD5 and returns the 16-byte digest as hex.
        /// BitConverter gives 47 characters such as "0A-1B-…", and removing the dashes leaves 32.
        /// If hashing throws, the error is logged and an empty string is returned.
        /// </summary>
        private static string DV2_RunMd5(string strInput)
        {
            //// set return error
            string strRtn = String.Empty;

            //run md5
            try
            {
                //// run md5 process
                MD5 md5Hash = new MD5CryptoServiceProvider();
                //hashing the string into bytes
                byte[] bytes = ASCIIEncoding.UTF8.GetBytes(strInput);
                //compute the md5 hash
                strRtn = BitConverter.ToString(md5Hash.ComputeHash(bytes)).Replace("-", String.Empty);
            }
            catch (Exception ex)
            {
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, "DV: Failed to run hash code. ex=" + ex.Message + "\r\n");
            }
            return strRtn;
        }
    }
}
