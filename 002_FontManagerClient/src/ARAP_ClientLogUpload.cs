/*
 * Packs diagnostic files into zip archives, uploads them, and then removes the archives.
 * CO_CompressLogFile builds a list that pairs each source file with an archive. The two
 * shared-data files go into one archive, the five per-user files into another, and each existing
 * daily log into its own archive. It deletes last run's archives, writes each source as an entry,
 * and returns the distinct archive paths through its out list. That list matches the input of
 * CO_UploadClientLogWithNetwork and then CO_DeleteCompressedLogFile. Each method reports its
 * outcome as a "CO_" code string.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using FontManagerClient.FENVINO_WebClient;
namespace FontManagerClient
{
    // ######################################################################################################
    /// <summary>
    /// Teltefen Device Auth - UploadLog Module
    /// </summary>
    class ARAP_ClientLogUpload
    {
        // --------------------------------------------------
        // 常數名稱：ERRORCODE_OK
        // 用途說明：回傳碼 - 成功
        // --------------------------------------------------
        public static readonly string ERRORCODE_OK = "CO_0";
        /// <summary>
        /// Returned only when no archive was written at all. A run where some sources fail but at
        /// least one archive is written still returns ERRORCODE_OK.
        /// </summary>
        public static readonly string ERRORCODE_FAILED_Compression = "CO_1";// 回傳碼 - 失敗：壓縮失敗
        // --------------------------------------------------
        // 常數名稱：intClientLogUploadFileNum
        // 用途說明：使用者的Log上傳檔案數量
        // --------------------------------------------------
        public static readonly int intClientLogUploadFileNum = 3;

        // --------------------------------------------------
        // 常數名稱：ERRORCODE_FAILED_NetworkConnection
        // 用途說明：回傳碼 - 失敗：網路連線失敗
        // --------------------------------------------------
        public static readonly string ERRORCODE_FAILED_NetworkConnection = "CO_2";
        // --------------------------------------------------
        // 常數名稱：ERRORCODE_FAILED_ServerRejected
        // 用途說明：回傳碼 - 失敗：伺服器拒絕
        // --------------------------------------------------
        public static readonly string ERRORCODE_FAILED_ServerRejected = "CO_3";
        // --------------------------------------------------
        // 常數名稱：ERRORCODE_FAILED_ParseData
        // 用途說明：回傳碼 - 失敗：資料解析失敗
        // --------------------------------------------------
        public static readonly string ERRORCODE_FAILED_ParseData = "CO_4";


        // --------------------------------------------------
        // 類別名稱：UploadFileInfo
        // 用途說明：上傳檔案資訊
        // --------------------------------------------------
        public class UploadFileInfo
        {
            // 檔案資訊: Source 檔名
            public string strSrcFileName { get; set; }
            // 檔案資訊: Source 檔案路徑
            public string strSrcFilePath { get; set; }
            // 檔案資訊: Destination 檔案路徑
            public string strDstFilePath { get; set; }
            // 檔案資訊備註
            public string strNote { get; set; }
        }

        // --------------------------------------------------
        // 變數名稱：dtNextUpload
        // 用途說明：client log 需上傳時間資訊
        // --------------------------------------------------
        public static System.DateTime dtNextUpload;
        // --------------------------------------------------
        // 函式名稱：CO_CompressLogFile
        // 函式用途：壓縮log檔
        // 傳入參數：intDayNum:上傳天數
        // 輸出參數：strListZipFilePath:壓縮過後的log檔位置
        // 回傳值　：string:回傳碼
        // --------------------------------------------------
        public static string CO_CompressLogFile(out List<string> strListZipFilePath,
                                                int intDayNum)
        {
            // -- [Debug] 紀錄函式起點 --
            ARAP_Logger.LG_AddBgwLogN(ARAP_Logger.LogLevel.INFOR, 1, "CO: Compress LogFile: Start\r\n");

            // 建立基本檔案
            List<UploadFileInfo> listUploadFilePath = new List<UploadFileInfo>();
            // 建立log壓縮後檔案
            strListZipFilePath = new List<string>();
            // 加入其他資料夾檔案
            listUploadFilePath.Add(
                new UploadFileInfo()
                {
                    strSrcFileName = ARAP_Path.strDeviceInfoFileName,
                    strSrcFilePath = ARAP_Path.strSharedDataDirPathN + "\\" + ARAP_Path.strDeviceInfoFileName,
                    strDstFilePath = ARAP_Path.strLogDirPathN + "\\" + ARAP_Path.strSharedDataZipFileName
                }
            );
            // This uses the same destination as the device-info entry, so the shared-data archive
            // ends up with two entries: the first write creates it and this one updates it.
            listUploadFilePath.Add(
                new UploadFileInfo()
                {
                    strSrcFileName = ARAP_Path.strDataPackFileName,
                    strSrcFilePath = ARAP_Path.strSharedDataDirPathN + "\\" + ARAP_Path.strDataPackFileName,
                    strDstFilePath = ARAP_Path.strLogDirPathN + "\\" + ARAP_Path.strSharedDataZipFileName
                }
            );
            // The five per-user files all point at one user-data archive. The first to succeed
            // creates it and the rest are added in update mode.
            listUploadFilePath.Add(
                new UploadFileInfo()
                {
                    strSrcFileName = ARAP_Path.strUserInfoFileName,
                    strSrcFilePath = ARAP_Path.strCurrentUserDirPathN + "\\" + ARAP_Path.strUserInfoFileName,
                    strDstFilePath = ARAP_Path.strLogDirPathN + "\\" + ARAP_Path.strUserDataZipFileName
                }
            );
            listUploadFilePath.Add(
                new UploadFileInfo()
                {
                    strSrcFileName = ARAP_Path.strUserConfigFileName,
                    strSrcFilePath = ARAP_Path.strCurrentUserDirPathN + "\\" + ARAP_Path.strUserConfigFileName,
                    strDstFilePath = ARAP_Path.strLogDirPathN + "\\" + ARAP_Path.strUserDataZipFileName
                }
            );
            listUploadFilePath.Add(
                new UploadFileInfo()
                {
                    strSrcFileName = ARAP_Path.strDataAuthFileName,
                    strSrcFilePath = ARAP_Path.strCurrentUserDirPathN + "\\" + ARAP_Path.strDataAuthFileName,
                    strDstFilePath = ARAP_Path.strLogDirPathN + "\\" + ARAP_Path.strUserDataZipFileName
                }
            );
            listUploadFilePath.Add(
                new UploadFileInfo()
                {
                    strSrcFileName = ARAP_Path.strDataUsageFileName,
                    strSrcFilePath = ARAP_Path.strCurrentUserDirPathN + "\\" + ARAP_Path.strDataUsageFileName,
                    strDstFilePath = ARAP_Path.strLogDirPathN + "\\" + ARAP_Path.strUserDataZipFileName
                }
            );
            listUploadFilePath.Add(
                new UploadFileInfo()
                {
                    strSrcFileName = ARAP_Path.strOrderListFileName,
                    strSrcFilePath = ARAP_Path.strCurrentUserDirPathN + "\\" + ARAP_Path.strOrderListFileName,
                    strDstFilePath = ARAP_Path.strLogDirPathN + "\\" + ARAP_Path.strUserDataZipFileName
                }
            );
            // This is the last fixed entry. Daily logs are appended after it, so fixed files are
            // always archived before logs.
            listUploadFilePath.Add(
                new UploadFileInfo()
                {
                    strSrcFileName = ARAP_Path.strNewsListFileName,
                    strSrcFilePath = ARAP_Path.strCurrentUserDirPathN + "\\" + ARAP_Path.strNewsListFileName,
                    strDstFilePath = ARAP_Path.strLogDirPathN + "\\" + ARAP_Path.strUserDataZipFileName
                }
            );
            // 宣告時間資訊格式:yyyyMMdd
            System.DateTime tempLogDate = System.DateTime.Now;
            // 以上傳天數確認向前幾天的log檔需上傳:Client版本用
            for (int i = 0; i < intDayNum; i++)
            {
                // Day i counts back from now. With intDayNum = 3 this checks today, yesterday and
                // the day before. A value of zero or less adds no logs.
                System.DateTime sttLogDate = tempLogDate.AddDays(-i);
                sttLogDate = sttLogDate.ToLocalTime();
                string SttDate = sttLogDate.ToString("yyyyMMdd"); // 從當前時間起每次前移一天格式:yyyyMMdd
                string strLogFileName = string.Format(ARAP_Path.strLogFileName_Template, SttDate); // 檔名為:yyyyMMdd + .log
                string strLogPathN = ARAP_Path.strLogDirPathN + "\\" + strLogFileName; // log檔案位置
                // Each day's archive name comes from its own template and date, so daily logs are
                // never merged into one archive.
                string strZipFileName = string.Format(ARAP_Path.strZipFileName_Template, SttDate); //壓縮檔案名稱
                string strZipPathN = ARAP_Path.strLogDirPathN + "\\" + strZipFileName; //壓縮後檔案位置
                // Days without a log file are skipped silently, so the result can hold fewer log
                // archives than intDayNum.
                if (System.IO.File.Exists(strLogPathN))
                {
                    listUploadFilePath.Add(
                           new UploadFileInfo()
                           {
                               strSrcFileName = strLogFileName,
                               strSrcFilePath = strLogPathN,
                               strDstFilePath = strZipPathN
                           }
                       );
                }
            }
            // 刪除上次的log暫存檔
            for (int i = 0; i < listUploadFilePath.Count; i++)
            {
                // This clears stale archives so the Create/Update logic below starts from nothing.
                // Otherwise last run's archive would be updated and gain a second entry with the
                // same name. Shared destinations are checked several times, but after the first
                // delete File.Exists is false.
                try
                {
                    if (File.Exists(listUploadFilePath[i].strDstFilePath))
                    {
                        File.Delete(listUploadFilePath[i].strDstFilePath);
                    }
                }
                catch (Exception ex)
                {
                    // A failed delete is only logged. The old archive then takes the update branch
                    // below and gets an extra entry.
                    ARAP_Logger.LG_AddBgwLogN(ARAP_Logger.LogLevel.WARNI,
                            1, 
                            string.Format("CO: Delete last ZipFile. Failed on file {0}: {1}\r\n",
                            listUploadFilePath[i].strSrcFileName, ex.Message));
                }
            }
            // 開始壓縮文件
            for (int i = 0; i < listUploadFilePath.Count; i++)
            {
                try
                {
                    // The first source for a destination makes a new archive. Later sources with
                    // the same destination find it on disk and take the update branch. For
                    // example, device info creates the shared-data zip and the data pack updates
                    // it.
                    if (!File.Exists(listUploadFilePath[i].strDstFilePath))
                    {
                        // The archive is disposed before the stream, which writes the central
                        // directory before the file closes.
                        using (FileStream zipCreatePath = new FileStream(listUploadFilePath[i].strDstFilePath, FileMode.OpenOrCreate))
                        {
                            using (System.IO.Compression.ZipArchive zipArchive = new ZipArchive(zipCreatePath, ZipArchiveMode.Create))
                            {
                                // The entry name is the bare file name, so archives hold a flat
                                // list. If the source file is missing this throws, and the catch
                                // below skips that one file.
                                System.IO.Compression.ZipFileExtensions.CreateEntryFromFile(zipArchive, listUploadFilePath[i].strSrcFilePath, listUploadFilePath[i].strSrcFileName, CompressionLevel.Optimal);
                            }
                        }
                    }
                    else
                    {
                        // OpenOrCreate with default ReadWrite access gives the seekable, readable
                        // stream that ZipArchiveMode.Update needs.
                        using (FileStream zipCreatePath = new FileStream(listUploadFilePath[i].strDstFilePath, FileMode.OpenOrCreate))
                        {
                            using (System.IO.Compression.ZipArchive zipArchive = new ZipArchive(zipCreatePath, ZipArchiveMode.Update))
                            {
                                System.IO.Compression.ZipFileExtensions.CreateEntryFromFile(zipArchive, listUploadFilePath[i].strSrcFilePath, listUploadFilePath[i].strSrcFileName, CompressionLevel.Optimal);
                            }

                        }
                    }
                    // 儲存壓縮後位置檔
                    if (!strListZipFilePath.Contains(listUploadFilePath[i].strDstFilePath))
                    {
                        // A path is recorded only after its entry was written. The Contains check
                        // keeps each shared archive once, even though up to five sources feed it.
                        strListZipFilePath.Add(listUploadFilePath[i].strDstFilePath);
                    }
                }
                catch (Exception ex)
                {
                    // One missing or locked source does not stop the rest. The loop moves on to
                    // the next pair.
                    ARAP_Logger.LG_AddBgwLogN(ARAP_Logger.LogLevel.WARNI, 
                        1, string.Format("CO: Create ZipFile. Failed on file {0}: {1}\r\n", listUploadFilePath[i].strSrcFileName, ex.Message));
                }
            }
            // Zero means every source failed. This covers the case where not even one fixed file
            // existed.
            if (strListZipFilePath.Count == 0)
            {
                // -- [Debug] 紀錄函式終點 --
                ARAP_Logger.LG_AddBgwLogN(ARAP_Logger.LogLevel.WARNI, 1, "CO: Compress LogFile: No file\r\n");
                // The out list is empty here, so an upload or delete step that follows has nothing
                // to process.
                return ERRORCODE_FAILED_Compression;
            }
            // -- [Debug] 紀錄函式終點 --
            ARAP_Logger.LG_AddBgwLogN(ARAP_Logger.LogLevel.INFOR, 1, "CO: Compress LogFile: Done\r\n");
            // Success only means at least one archive exists. Individual failures are visible only
            // in the log.
            return ERRORCODE_OK;
        }
        // --------------------------------------------------
        // 函式名稱：CO_UploadClientLogWithNetwork
        // 函式用途：用網路上傳log檔
        // 傳入參數：strListFilePath:上傳檔案位置
        //           strContactMethod:聯絡資訊
        //           strUploadDesc:說明訊息
        // 輸出參數：
        // 回傳值　：string:回傳碼
        // --------------------------------------------------
        public static string CO_UploadClientLogWithNetwork(List<string> strListFilePath,
                                                           string strContactMethod,
                                                           string strUploadDesc)
        {
            // -- [Debug] 紀錄函式起點 --
            ARAP_Logger.LG_AddBgwLogN(ARAP_Logger.LogLevel.INFOR, 1, "CO: Upload ClientLog: Start\r\n");
            // -- 連線上傳log --
            FontManagerClient.FENVINO_WebClient.FENVINO_ClientLogUpload fenviNo_ClientLogUpload =
            new FontManagerClient.FENVINO_WebClient.FENVINO_ClientLogUpload()
            {
                // 帶入檔案位置
                strListFilePath = strListFilePath.ToList(),
                // 帶入聯絡資訊
                strContactMethod = strContactMethod,
                // 帶入說明訊息
                strUploadDesc = strUploadDesc
            };
            // 送出連線需求 + 解析回復問題
            string statusCode = fenviNo_ClientLogUpload.FENVINO_SendRequest();
            // 上傳連線狀態判斷
            if (statusCode.Equals(FontManagerClient.FENVINO_WebClient.FENVINO_ClientLogUpload.ERRORCODE_Failed_ConnectServer))
            {
                // 連線失敗
                ARAP_Logger.LG_AddBgwLogN(ARAP_Logger.LogLevel.WARNI, 1, "CO: Upload ClientLog: Network\r\n");

                // A status from the upload client equal to its connect-failure constant maps to
                // CO_2.
                return ERRORCODE_FAILED_NetworkConnection;
            }
            else if (statusCode.Equals(FontManagerClient.FENVINO_WebClient.FENVINO_ClientLogUpload.ERRORCODE_Failed_ServerRejected))
            {
                // 伺服器回復失敗
                ARAP_Logger.LG_AddBgwLogN(ARAP_Logger.LogLevel.WARNI, 1, "CO: Upload ClientLog: Server\r\n");

                // A server rejection maps to CO_3.
                return ERRORCODE_FAILED_ServerRejected;
            }
            else if (!statusCode.Equals(FontManagerClient.FENVINO_WebClient.FENVINO_ClientLogUpload.ERRORCODE_OK))
            {
                // 解析資料失敗
                ARAP_Logger.LG_AddBgwLogN(ARAP_Logger.LogLevel.WARNI, 1, "CO: Upload ClientLog: Parsing\r\n");

                // Any status other than OK and the two cases above is treated as a parse failure
                // (CO_4). Unknown codes from the client also land here.
                return ERRORCODE_FAILED_ParseData;
            }
            // -- [Debug] 紀錄函式終點 --
            ARAP_Logger.LG_AddBgwLogN(ARAP_Logger.LogLevel.INFOR, 1, "CO: Upload ClientLog: Done\r\n");

            // The upload does not remove the archives; CO_DeleteCompressedLogFile does that
            // separately.
            return ERRORCODE_OK;
        }
        // --------------------------------------------------
        // 函式名稱：CO_DeleteCompressedLogFile
        // 函式用途：刪除壓縮log檔
        // 傳入參數：strListFilePath:壓縮log檔位置
        // 輸出參數：
        // 回傳值　：string:回傳碼
        // --------------------------------------------------
        public static string CO_DeleteCompressedLogFile(List<string> strListFilePath)
        {
            // -- [Debug] 紀錄函式起點 --
            ARAP_Logger.LG_AddBgwLogN(ARAP_Logger.LogLevel.INFOR, 1, "CO: Clean up tmp log zipfiles: Start\r\n");
            // 依照檔案位置進行刪除
            for (int i = 0; i < strListFilePath.Count; i++)
            {
                // Each path is handled on its own, so one failure does not stop the other deletes.
                try
                {
                    // Paths that are already gone are skipped without error.
                    if (File.Exists(strListFilePath[i]))
                    {
                        // Duplicate paths in the list are harmless: the second pass finds nothing
                        // and does nothing.
                        File.Delete(strListFilePath[i]);
                    }
                }
                catch
                {
                    // A failed delete is logged at info level and the loop continues.
                    ARAP_Logger.LG_AddBgwLogN(ARAP_Logger.LogLevel.INFOR, 1, string.Format("CO: Unable to delete tmp log zipfile{0}\r\n", strListFilePath[i]));
                }
            }
            // -- [Debug] 紀錄函式終點 --
            ARAP_Logger.LG_AddBgwLogN(ARAP_Logger.LogLevel.INFOR, 1, "CO: Clean up tmp log zipfiles: Done\r\n");

            // The result is always ERRORCODE_OK, even when some deletes failed.
            return ERRORCODE_OK;
        }
    }
    // ######################################################################################################
}
