/*
 * Loads and unloads downloaded fonts through GDI, keeping each font's file names in the shared
 * ARAP_DataUsage.arDataUsage.file_list entry. LD_LoadFont dispatches to LD1_LoadFontFile or
 * LD1_UnloadFontFile, and each returns one of the LD_ string codes. Loading first tries the
 * decrypted file already on disk. If that fails, it deletes that file, decrypts the encrypted
 * download into a newly named hidden file, stamps name record 13 through ARAP_LibNameId13 and
 * loads the new file. If that also fails, it deletes both files and reports that a download is
 * needed. LD_BroadcastFontChangedMessage is not called by the load methods, so a caller that wants
 * other windows notified calls it afterwards.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace FontManagerClient
{
    /// <summary>
    /// 字体载入、卸载
    /// </summary>
    public class ARAP_FontLoader
    {
        /// <summary>
        /// Selects the branch in LD_LoadFont. Any value other than Load takes the unload path, not
        /// just Unload.
        /// </summary>
        public enum LoadAction
        {
            Load,
            Unload,
        }
        /// <summary>
        /// String result codes returned by the load and unload methods. Callers compare them with
        /// == and !=, which for strings compares content, not reference.
        /// </summary>
        public static readonly string ERRORCODE_OK = "LD_0";
        public static readonly string ERRORCODE_FAILED_FileNotFound = "LD_1";
        public static readonly string ERRORCODE_FAILED_Load = "LD_2";
        public static readonly string ERRORCODE_FAILED_Unload = "LD_3";
        public static readonly string ERRORCODE_FAILED_LoadException = "LD_4";
        public static readonly string ERRORCODE_FAILED_UnloadException = "LD_5";
        public static readonly string ERRORCODE_FAILED_Decrypt = "LD_6";
        public static readonly string ERRORCODE_FAILED_NeedDownload = "LD_7";

        /// <summary>
        /// Timeout passed to SendMessageTimeout, in milliseconds.
        /// </summary>
        private static readonly int intTimeout = 100;


        /// <summary>
        /// 载入字体
        /// </summary>
        /// <param name="strFontId">字体编号</param>
        /// <param name="laAction">动作（载入/卸载）</param>
        public static string LD_LoadFont(string strFontId, LoadAction laAction, string strAuthMode)
        {
            // strAuthMode reaches only the load path, where it decides the auth-mode byte written
            // into name record 13. Both branches hand back the callee's failure code unchanged, so
            // the final return only ever yields LD_0.
            string strRet = string.Empty;
            if (laAction == LoadAction.Load)
            {
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("LD: Load Font: Start. font={0}" + "\r\n", strFontId));
                strRet = LD1_LoadFontFile(strFontId, strAuthMode);

                if (strRet != ERRORCODE_OK)
                {
                    return strRet;
                }
            }
            else
            {
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("LD: Unload Font: Start. font={0}" + "\r\n", strFontId));
                strRet = LD1_UnloadFontFile(strFontId);

                if (strRet != ERRORCODE_OK)
                {
                    return strRet;
                }
            }
            return ERRORCODE_OK;
        }

        /// <summary>
        /// 广播字体变更消息
        /// </summary>
        /// <returns></returns>
        public static string LD_BroadcastFontChangedMessage()
        {
            // Sends WM_FONTCHANGE to all top-level windows through HWND_BROADCAST, using
            // SMTO_NORMAL and intTimeout so an unresponsive window cannot block the call
            // indefinitely.
            IntPtr ptrRet = ARAP_LibUser32.SendMessageTimeout(ARAP_LibUser32.HWND_BROADCAST,
                                                              ARAP_LibUser32.WM_FONTCHANGE,
                                                              (IntPtr)0,
                                                              (IntPtr)0,
                                                              ARAP_LibUser32.SMTO_NORMAL,
                                                              intTimeout,
                                                              (IntPtr)0);
            // The result and the last-error value are only logged. The method returns LD_0
            // whatever SendMessageTimeout reported.
            int intErrorCode = Marshal.GetLastWin32Error();
            
            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("LD: Broadcast: Result={0}, Code={1}" + "\r\n", ptrRet.ToString(), intErrorCode.ToString()));
            return ERRORCODE_OK;
        }

        /// <summary>
        /// 字体载入
        /// </summary>
        /// <param name="strFontId"></param>
        /// <returns></returns>
        private static string LD1_LoadFontFile(string strFontId, string strAuthMode)
        {
            int intRetCode = 0;

            // Looks the font up by font_id. FindIndex returns the first match only, so a later
            // duplicate entry is never touched. No entry at all is reported as LD_7, the same code
            // as every other unrecoverable case here.
            int intIndex = ARAP_DataUsage.arDataUsage.file_list.FindIndex(x => x.font_id == strFontId);
            if (intIndex < 0)
            {
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1, string.Format("LD: Load Font: Failed. Data not found. font={0}" + "\r\n", strFontId));
                return ERRORCODE_FAILED_NeedDownload;
            }

            string strFileNameEnc = ARAP_DataUsage.arDataUsage.file_list[intIndex].enc_file_name; // 下载文件名
            // The encrypted file lives in the download directory and the decrypted one in the
            // secret directory. When dec_file_name is empty, the decrypted path is just the
            // directory plus a backslash. File.Exists reports false for a directory, so the fast
            // path below is skipped.
            string strFileFullPathEnc = ARAP_Path.strFontDownloadDirPathN + @"\" + strFileNameEnc;
            string strFileNameDec = ARAP_DataUsage.arDataUsage.file_list[intIndex].dec_file_name;
            string strFileFullPathDec = ARAP_Path.strSecretDirPathN + @"\" + strFileNameDec;

            /* Check if EncFile info valid */
            if (string.IsNullOrEmpty(strFileNameEnc))
            {
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1, string.Format("LD: Load Font: Failed. eFile filename empty. Need download. font={0}" + "\r\n", strFontId));
                return ERRORCODE_FAILED_NeedDownload;
            }
            if (!File.Exists(strFileFullPathEnc))
            {
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1, string.Format("LD: Load Font: Failed. eFile not found. Need download. font={0}" + "\r\n", strFontId));
                return ERRORCODE_FAILED_NeedDownload;
            }

            /* Load dFile */
            if (!string.IsNullOrEmpty(strFileNameDec) && File.Exists(strFileFullPathDec))
            {
                try
                {
                    // AddFontResource returns the number of fonts added, so any positive count
                    // means loaded. Zero or an exception falls through to the cleanup below
                    // instead of returning.
                    intRetCode = ARAP_LibGdi32.AddFontResource(strFileFullPathDec);
                    if (intRetCode > 0)
                    {
                        ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.INFOR, 1, string.Format("LD: Load Font: Load dFile ok. num={0}" + "\r\n", intRetCode));
                        // A file that loads is still checked for the record 13 marker. One without
                        // the marker is queued in ARAP_LibNameId13.strListNeedReDownload, but the
                        // load still reports LD_0.
                        ARAP_LibNameId13.NI_CheckNameId13(strFontId, strFileFullPathDec);
                        return ERRORCODE_OK;
                    }
                    ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1, string.Format("LD: Load Font: Load dFile failed. font={0}" + "\r\n", strFontId));
                }
                catch (Exception)
                {
                    ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1, string.Format("LD: Load Font: Load dFile exception. font={0}" + "\r\n", strFontId));
                }
            }

            /* Clear dFile */
            try
            {
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.INFOR, 1, string.Format("LD: Load Font: Clear dFile info. font={0}" + "\r\n", strFontId));
                // dec_file_name is blanked before the disk is touched. Even if the deletion below
                // throws, the record no longer names the file that failed.
                ARAP_DataUsage.arDataUsage.file_list[intIndex].dec_file_name = string.Empty;
                if (File.Exists(strFileFullPathDec))
                {
                    // The file is renamed with a _Failed suffix before deletion. If Delete throws,
                    // the leftover sits under the suffixed name, not the name later loads look
                    // for. If a _Failed file already exists, Move throws and the catch only logs.
                    string strTempFilePath = String.Format("{0}_Failed", strFileFullPathDec);
                    File.Move(strFileFullPathDec, strTempFilePath);
                    File.Delete(strTempFilePath);
                    ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.INFOR, 1, string.Format("LD: Load Font: Delete dFile. font={0}" + "\r\n", strFontId));
                }
            }
            catch
            {
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1, string.Format("LD: Load Font: Delete dFile failed. Exception. font={0}" + "\r\n", strFontId));
            }

            /* Decrypt eFile to dFileN */
            string strFileNameNewDec = string.Empty;
            string strFileFullPathNewDec = string.Empty;
            try
            {
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.INFOR, 1, string.Format("LD: Load Font: Decrypt eFile to dFileN. font={0}" + "\r\n", strFontId));
                // The new plain file is written as Hidden and System. Decryption uses the shared
                // parameter key plus the device key, and the bytes pass through ARAP_LibT2W before
                // being written. Name record 13 is rewritten on disk before GDI is given the file.
                strFileNameNewDec = ARAP_Math.MA_GetNewSecretFileName(strFileNameEnc);
                strFileFullPathNewDec = ARAP_Path.strSecretDirPathN + @"\" + strFileNameNewDec;
                byte[] byteArrNewData = ARAP_LibT2W.TW_WByteArrayToTByteArray(ARAP_Encryptor.EN_DecryptBytes(File.ReadAllBytes(strFileFullPathEnc), ARAP_Parameter.strTeltefenKey, ARAP_DeviceInfo.strDeviceKey));
                File.WriteAllBytes(strFileFullPathNewDec, byteArrNewData);
                File.SetAttributes(strFileFullPathNewDec, FileAttributes.Hidden | FileAttributes.System);
                ARAP_LibNameId13.NI_ReplaceNameId13(strFontId, strFileFullPathNewDec, strAuthMode);
            }
            catch (Exception)
            {
                // Any failure in naming, reading, decrypting, writing or setting attributes
                // returns LD_7 at once. The encrypted file and any file already written stay on
                // disk, and dec_file_name stays empty.
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1, string.Format("LD: Load Font: Failed. Decrypting eFile. font={0}" + "\r\n", strFontId));
                return ERRORCODE_FAILED_NeedDownload;
            }

            /* Load dFileN */
            try
            {
                // A missing new file is only logged. AddFontResource is still called, and its zero
                // result leads to the cleanup.
                if (!File.Exists(strFileFullPathNewDec))
                {
                    ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1, string.Format("LD: Load Font: dFileN missing" + "\r\n"));
                }
                intRetCode = ARAP_LibGdi32.AddFontResource(strFileFullPathNewDec);
                if (intRetCode > 0)
                {
                    ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.INFOR, 1, string.Format("LD: Load Font: Load dFileN ok. font={0}" + "\r\n", strFontId));
                    // The new name is stored only after a successful load, so the entry never
                    // points at a file GDI refused.
                    ARAP_DataUsage.arDataUsage.file_list[intIndex].dec_file_name = strFileNameNewDec;
                    ARAP_LibNameId13.NI_CheckNameId13(strFontId, strFileFullPathNewDec);
                    return ERRORCODE_OK;
                }
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1, string.Format("LD: Load Font: Load dFileN failed. font={0}" + "\r\n", strFontId));
            }
            catch (Exception)
            {
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1, string.Format("LD: Load Font: Load dFileN exception. font={0}" + "\r\n", strFontId));
            }

            /* Clear dFileN */
            try
            {
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.INFOR, 1, string.Format("LD: Load Font: Clear dFileN info. font={0}" + "\r\n", strFontId));
                ARAP_DataUsage.arDataUsage.file_list[intIndex].dec_file_name = string.Empty;
                // This tests the name, not File.Exists. If the new file was never created, Move
                // throws and the catch only logs.
                if (!string.IsNullOrEmpty(strFileNameNewDec))
                {
                    string strTempFilePath = String.Format("{0}_Failed", strFileFullPathNewDec);
                    File.Move(strFileFullPathNewDec, strTempFilePath);
                    File.Delete(strTempFilePath);
                    ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.INFOR, 1, string.Format("LD: Load Font: Delete dFileN. font={0}" + "\r\n", strFontId));
                }
            }
            catch
            {
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI, string.Format("LD: Load Font: Delete dFileN exception. font={0}" + "\r\n", strFontId));
            }

            /* Clear eFile */
            try
            {
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.INFOR, 1, string.Format("LD: Load Font: Clear eFile info. font={0}" + "\r\n", strFontId));
                // The encrypted download is dropped as well. The next load then stops at the empty
                // enc_file_name check and returns LD_7, forcing a fresh download.
                ARAP_DataUsage.arDataUsage.file_list[intIndex].enc_file_name = string.Empty;
                if (!string.IsNullOrEmpty(strFileNameEnc))
                {
                    ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("LD: Load Font: Delete eFile. font={0}" + "\r\n", strFontId));
                    File.Delete(strFileFullPathEnc);
                }
            }
            catch
            {
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1, string.Format("LD: Load Font: Delete eFile exception. font={0}" + "\r\n", strFontId));
            }

            ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1, string.Format("LD: Load Font: Failed. eFile unavailable. Need download. font={0}" + "\r\n", strFontId));
            return ERRORCODE_FAILED_NeedDownload;
        }

        private static string LD1_UnloadFontFile(string strFontId)
        {
            int intRetCode = 0;

            // The lookup works the same way as in LD1_LoadFontFile. A missing entry returns LD_7
            // even though nothing is being loaded.
            int intIndex = ARAP_DataUsage.arDataUsage.file_list.FindIndex(x => x.font_id == strFontId);
            if (intIndex < 0)
            {
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI, string.Format("LD: Unload Font: Failed. Data not found. font={0}" + "\r\n", strFontId));
                return ERRORCODE_FAILED_NeedDownload;
            }

            string strFileName = ARAP_DataUsage.arDataUsage.file_list[intIndex].dec_file_name;
            string strFileFullPath = ARAP_Path.strSecretDirPathN + @"\" + strFileName;

            /* Unload dFile */
            if (!string.IsNullOrEmpty(strFileName) && File.Exists(strFileFullPath))
            {
                try
                {
                    // Removal uses the stored path. A positive return ends here and leaves both
                    // dec_file_name and the file in place, so a later load can take the fast path.
                    intRetCode = ARAP_LibGdi32.RemoveFontResource(strFileFullPath);
                    if (intRetCode > 0)
                    {
                        ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("LD: Unload Font: Unload dFile ok. num={0}" + "\r\n", intRetCode));
                        return ERRORCODE_OK;
                    }
                    ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI, string.Format("LD: Unload Font: Unload dFile failed. font={0}" + "\r\n", strFontId));
                }
                catch
                {
                    ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI, string.Format("LD: Unload Font: Unload dFile exception. font={0}" + "\r\n", strFontId));
                }
            }

            /* Clear dFile */
            try
            {
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("LD: Unload Font: Clear dFile info. font={0}" + "\r\n", strFontId));
                // This cleanup runs only when the first removal was skipped, returned zero or
                // threw. As in the load path, the name is cleared first and the file is renamed
                // before deletion.
                ARAP_DataUsage.arDataUsage.file_list[intIndex].dec_file_name = string.Empty;
                if (File.Exists(strFileFullPath))
                {
                    string strTempFilePath = String.Format("{0}_Failed", strFileFullPath);
                    File.Move(strFileFullPath, strTempFilePath);
                    File.Delete(strTempFilePath);
                    ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("LD: Unload Font: Delete dFile. font={0}" + "\r\n", strFontId));
                }
            }
            catch
            {
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI, string.Format("LD: Unload Font: Delete dFile failed. Exception. font={0}" + "\r\n", strFontId));
            }

            /* Gen dFileN */
            try
            {
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("LD: Unload Font: Generate dFileN. font={0}" + "\r\n", strFontId));
                // Creates a two-character file at the same path, or appends to it if the deletion
                // above failed, so the next RemoveFontResource call has a file there. With an
                // empty stored name the path is the directory itself, so the append throws and is
                // only logged.
                File.AppendAllText(strFileFullPath, "ar");
            }
            catch(Exception)
            {
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI, string.Format("LD: Unload Font: Failed. Generate dFileN. font={0}" + "\r\n", strFontId));
            }

            /* Unload dFileN */
            try
            {
                // Second removal attempt against that path. On success it clears dec_file_name,
                // which the earlier cleanup already emptied unless that cleanup threw.
                intRetCode = ARAP_LibGdi32.RemoveFontResource(strFileFullPath);
                if (intRetCode > 0)
                {
                    ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("LD: Unload Font: Unload dFileN ok. num={0}" + "\r\n", intRetCode));
                    ARAP_DataUsage.arDataUsage.file_list[intIndex].dec_file_name = string.Empty;
                    return ERRORCODE_OK;
                }
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI, string.Format("LD: Unload Font: Unload dFileN failed. font={0}" + "\r\n", strFontId));
            }
            catch (Exception)
            {
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI, string.Format("LD: Unload Font: Unload dFileN exception. font={0}" + "\r\n", strFontId));
            }

            /* Clear dFileN */
            try
            {
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("LD: Unload Font: Clear dFileN info. font={0}" + "\r\n", strFontId));
                // Deletes the placeholder. If no file exists there, File.Delete does not throw.
                File.Delete(strFileFullPath);
            }
            catch
            {
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI, string.Format("LD: Unload Font: Delete dFileN exception. font={0}" + "\r\n", strFontId));
            }

            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI, string.Format("LD: Unload Font: Failed. eFile unavailable. font={0}" + "\r\n", strFontId));
            // Returns LD_0 even after both removal attempts failed, so LD_LoadFont's caller sees
            // success. Only the log records the failure.
            return ERRORCODE_OK;
        }

        /// <summary>
        /// 程序字体载入
        /// </summary>
        /// <param name="strFilePath">外部字体路径</param>
        /// <returns></returns>
        private static string LD1_LoadAppFont(string strFilePath)
        {
            // Unlike the methods above, this works on a caller-supplied path, not a file_list
            // entry, and does no decryption or name-record handling.
            if (!File.Exists(strFilePath))
            {
                return ERRORCODE_FAILED_FileNotFound;
            }

            try
            {
                // 添加一个仅供本进程使用的外部字体文件
                uint intFlags = ARAP_LibGdi32.FR_PRIVATE;
                // FR_PRIVATE makes the font visible only to this process and removes it when the
                // process ends, so other windows need no broadcast. A return of zero means no font
                // was added.
                int intFontsAdded = ARAP_LibGdi32.AddFontResourceEx(strFilePath, intFlags, (IntPtr)0);
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("LD: Load font: Result = {0}" + "\r\n", intFontsAdded.ToString()));

                if (intFontsAdded == 0)
                {
                    return ERRORCODE_FAILED_Load;
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the GDI call are logged with their message and mapped to LD_4. A
                // zero count maps to LD_2.
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format("LD: Load font: Exception, {0}" + "\r\n", ex.Message));
                return ERRORCODE_FAILED_LoadException;
            }

            return ERRORCODE_OK;
        }
    }
}
