/*
 * Saves and loads text files as lists of lines, and loads whole files as bytes, reporting each
 * outcome as an FI_ string code instead of throwing. Paths are built by joining a directory and a
 * file name with a backslash. Every method rejects null or empty parts before touching the disk.
 * File-system exceptions are logged and turned into codes. FI_Save serializes its directory
 * creation and write through a static lock, which the load methods do not take.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace FontManagerClient
{
    public class ARAP_FileIO
    {
        /// <summary>
        /// Callers compare the returned strings against these fields rather than catching
        /// exceptions.
        /// </summary>
        public static readonly string ERRORCODE_OK = "FI_0";

        //common error code
        public static readonly string ERRORCODE_FAILED_EmptyString = "FI_1";    //Empty String Forbbiden

        //specific error code
        public static readonly string ERRORCODE_FAILED_CannotCreateDir = "FI_2";     
        public static readonly string ERRORCODE_FAILED_CannotWriteFile = "FI_3";
        public static readonly string ERRORCODE_FAILED_DirectoryNotFound = "FI_4";     
        public static readonly string ERRORCODE_FAILED_FileNotFound = "FI_5";
        public static readonly string ERRORCODE_FAILED_CannotReadFile = "FI_6";

        //lock
        private static Object objFileLocker = new Object();

        /// <summary>
        /// Creates the directory when it is absent, then writes each list entry as one UTF-8 line,
        /// replacing any existing file. A null list fails at ToArray inside the try and yields
        /// CannotWriteFile.
        /// </summary>
        public static string FI_Save(List<string> strListFileContent, string strDirPathN, string strFileName)
        {
            if (String.IsNullOrEmpty(strDirPathN) || String.IsNullOrEmpty(strFileName))
            {
                return ERRORCODE_FAILED_EmptyString;
            }

            string strRet = ERRORCODE_OK;
            string strFilePathN = strDirPathN + "\\" + strFileName;

            lock (objFileLocker)
            {
                if (!Directory.Exists(strDirPathN))
                {
                    try
                    {
                        Directory.CreateDirectory(strDirPathN);
                    }
                    catch (Exception ex)
                    {
                        ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, "FILE: Create directory failed: ex = " + ex.Message + "\r\n");
                        // There is no early return here. The Exists check below then fails, the
                        // write is skipped, and this code is what the caller receives.
                        strRet = ERRORCODE_FAILED_CannotCreateDir;
                    }      
                }

                // The directory is checked again rather than trusting the create call, so a
                // directory that could not be made never reaches the write.
                if(Directory.Exists(strDirPathN))
                {
                    try
                    {
                        File.WriteAllLines(strFilePathN, strListFileContent.ToArray(), Encoding.UTF8);
                    }
                    catch (Exception ex)
                    {
                        ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, "FILE: Write file failed: ex = " + ex.Message + "\r\n");
                        strRet = ERRORCODE_FAILED_CannotWriteFile;
                    }
                } 
            } 

            return strRet;
        }

        /// <summary>
        /// Reads a file by its full path. Unlike the overload below, it does not check the
        /// directory first, so a missing directory also yields FileNotFound.
        /// </summary>
        public static string FI_Load(out List<string> strListFileContent, string strFilePath)
        {
            // Assigned before any return so callers always get a non-null list, which stays empty
            // for every failure code.
            strListFileContent = new List<string>();

            //check Empty string
            if (String.IsNullOrEmpty(strFilePath))
            {
                return ERRORCODE_FAILED_EmptyString;       
            }

            if (File.Exists(strFilePath))
            {
                try
                {
                    // ReadAllLines detects the encoding from a byte order mark and otherwise reads
                    // UTF-8, which matches what FI_Save writes.
                    string[] strSourceLines = File.ReadAllLines(strFilePath);
                    for (int i = 0; i < strSourceLines.Length; i++)
                    {
                        strListFileContent.Add(strSourceLines[i]);
                    }
                }
                catch (Exception ex)
                {
                    ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, "FILE: Read file failed: ex = " + ex.Message + "\r\n");
                    return ERRORCODE_FAILED_CannotReadFile;
                }
            }
            else
            {
                return ERRORCODE_FAILED_FileNotFound;
            }

            return ERRORCODE_OK;
        }

        /// <summary>
        /// Has the same contract as the full-path overload, but it reports a missing directory as
        /// DirectoryNotFound, separately from a missing file.
        /// </summary>
        public static string FI_Load(out List<string> strListFileContent, string strDirPathN, string strFileName)
        {
            strListFileContent = new List<string>();

            if (String.IsNullOrEmpty(strDirPathN) || String.IsNullOrEmpty(strFileName))
            {
                return ERRORCODE_FAILED_EmptyString;
            }

            string strFilePathN = strDirPathN + "\\" + strFileName;

            if (!Directory.Exists(strDirPathN))
            {
                return ERRORCODE_FAILED_DirectoryNotFound;
            }

            if (File.Exists(strFilePathN))
            {
                try
                {
                    string[] strSourceLines = File.ReadAllLines(strFilePathN);
                    for (int i = 0; i < strSourceLines.Length; i++)
                    {
                        strListFileContent.Add(strSourceLines[i]);
                    }
                }
                catch (Exception ex)
                {
                    ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, "FILE: Read file failed: ex = " + ex.Message + "\r\n");
                    return ERRORCODE_FAILED_CannotReadFile;
                }
            }
            else 
            {
                return ERRORCODE_FAILED_FileNotFound;
            }

            return ERRORCODE_OK;
        }

        /// <summary>
        /// Binary counterpart of the directory overload. The out array is empty, never null, unless
        /// the read succeeds.
        /// </summary>
        public static string FI_LoadBin(out byte[] byteArrFileContent, string strDirPathN, string strFileName)
        {
            byteArrFileContent = new byte[0];

            if (String.IsNullOrEmpty(strDirPathN) || String.IsNullOrEmpty(strFileName))
            {
                return ERRORCODE_FAILED_EmptyString;
            }

            string strFilePathN = strDirPathN + "\\" + strFileName;

            if (!Directory.Exists(strDirPathN))
            {
                return ERRORCODE_FAILED_DirectoryNotFound;
            }

            if (File.Exists(strFilePathN))
            {
                try
                {
                    byteArrFileContent = File.ReadAllBytes(strFilePathN);
                }
                catch (Exception ex)
                {
                    ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, "FILE: Read file failed: ex = " + ex.Message + "\r\n");
                    return ERRORCODE_FAILED_CannotReadFile;
                }
            }
            else
            {
                return ERRORCODE_FAILED_FileNotFound;
            }

            return ERRORCODE_OK;
        }
    }
}
