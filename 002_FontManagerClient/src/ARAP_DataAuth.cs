/*
 * Keeps the per-font authorization list and its version in static state. It persists them as a
 * two-line file: the version, then Base64 text of the encrypted JSON list. DA_Load reads that file
 * and returns right away on success. On any load failure it moves the file into a backup folder,
 * resets state, fetches the list from the server, merges it, saves it, and saves user info.
 * DA_Update runs the same fetch, merge and save steps on demand. The merge keeps local
 * "trial(using)" entries that the server did not return. Steps return "DA_" code strings, and each
 * chain stops at the first non-OK code.
 */
using System;
using System.Collections.Generic;
using System.Web.Script.Serialization;
using FontManagerClient.FENVINO_WebClient;
namespace FontManagerClient
{
    // ######################################################################################################
    /// <summary>
    /// Teltefen Device Auth - Data Auth Module
    /// </summary>
    public class ARAP_DataAuth
    {
        // --------------------------------------------------
        // 常數名稱：ERRORCODE_OK
        // 用途說明：回傳碼 - 成功
        // --------------------------------------------------
        public static readonly string ERRORCODE_OK = "DA_0";
        /// <summary>
        /// DA_ codes are compared only for equality, so their numbers need not be in sequence. For
        /// example, DA_10 and DA_11 are declared among the lower codes.
        /// </summary>
        public static readonly string ERRORCODE_FAILED_EmptyInputParameter = "DA_1";// 回傳碼 - 失敗：傳入參數包含空值
        // --------------------------------------------------
        // 常數名稱：ERRORCODE_FAILED_FileNotFound
        // 用途說明：回傳碼 - 失敗：檔案無法開啟
        // --------------------------------------------------
        public static readonly string ERRORCODE_FAILED_FileNotFound = "DA_2";
        // --------------------------------------------------
        // 常數名稱：ERRORCODE_FAILED_ReadFile
        // 用途說明：回傳碼 - 失敗：檔案無法讀取
        // --------------------------------------------------
        public static readonly string ERRORCODE_FAILED_ReadFile = "DA_3";
        // --------------------------------------------------
        // 常數名稱：ERRORCODE_FAILED_NetworkConnection
        // 用途說明：回傳碼 - 失敗：網路連線失敗
        // --------------------------------------------------
        public static readonly string ERRORCODE_FAILED_NetworkConnection = "DA_5";
        // --------------------------------------------------
        // 常數名稱：ERRORCODE_FAILED_ParseData
        // 用途說明：回傳碼 - 失敗：資料解析失敗
        // --------------------------------------------------
        public static readonly string ERRORCODE_FAILED_ParseData = "DA_6";
        // --------------------------------------------------
        // 常數名稱：ERRORCODE_FAILED_ServerRejected
        // 用途說明：回傳碼 - 失敗：伺服器拒絕
        // --------------------------------------------------
        public static readonly string ERRORCODE_FAILED_ServerRejected = "DA_10";
        // --------------------------------------------------
        // 常數名稱：ERRORCODE_FAILED_NetworkParseData
        // 用途說明：回傳碼 - 失敗：網路回復解析失敗
        // --------------------------------------------------
        public static readonly string ERRORCODE_FAILED_NetworkParseData = "DA_7";
        // --------------------------------------------------
        // 常數名稱：ERRORCODE_FAILED_ServerNoData
        // 用途說明：回傳碼 - 失敗：伺服器無資料
        // --------------------------------------------------
        public static readonly string ERRORCODE_FAILED_ServerNoData = "DA_11";
        public static readonly string ERRORCODE_FAILED_OutputData = "DA_8";// 回傳碼 - 失敗：資料輸出失敗
                                                                           // --------------------------------------------------
                                                                           // 常數名稱：ERRORCODE_FAILED_WriteFile
                                                                           // 用途說明：回傳碼 - 失敗：檔案無法寫入
                                                                           // --------------------------------------------------
        public static readonly string ERRORCODE_FAILED_WriteFile = "DA_4";
        // --------------------------------------------------
        // 常數名稱：ERRORCODE_FAILED_ClearFile
        // 用途說明：回傳碼 - 失敗：檔案無法重設
        // --------------------------------------------------
        public static readonly string ERRORCODE_FAILED_ClearFile = "DA_9";
        // ######################################################################################################

        // --------------------------------------------------
        // 常數名稱：CONSTANT_AUTHMODE_Family
        // 用途說明：授權模式 - 家族共享
        // --------------------------------------------------
        public static readonly string CONSTANT_AUTHMODE_Family = "family";
        // --------------------------------------------------
        // 常數名稱：CONSTANT_AUTHMODE_None
        // 用途說明：授權模式 - 未授權
        // --------------------------------------------------
        public static readonly string CONSTANT_AUTHMODE_None = "none";
        // --------------------------------------------------
        // 常數名稱：CONSTANT_AUTHMODE_Rent
        // 用途說明：授權模式 - 租用授權
        // --------------------------------------------------
        public static readonly string CONSTANT_AUTHMODE_Rent = "rent";
        // --------------------------------------------------
        // 常數名稱：CONSTANT_AUTHMODE_Trial
        // 用途說明：授權模式 - 試用授權
        // --------------------------------------------------
        public static readonly string CONSTANT_AUTHMODE_Trial = "trial";
        // --------------------------------------------------
        // 常數名稱：CONSTANT_AUTHMODE_TrialUsing
        // 用途說明：授權模式 - 試用授權中
        // --------------------------------------------------
        public static readonly string CONSTANT_AUTHMODE_TrialUsing = "trial(using)";
        // --------------------------------------------------
        // 常數名稱：CONSTANT_AUTHMODE_TrialExpired
        // 用途說明：授權模式 - 試用授權已過期
        // --------------------------------------------------
        public static readonly string CONSTANT_AUTHMODE_TrialExpired = "trial(expired)";
        // --------------------------------------------------
        // 屬性名稱：strDataAuthVersion
        // 用途說明：授權狀態 - 版號
        // --------------------------------------------------
        public static string strDataAuthVersion { get; set; }
        // --------------------------------------------------
        // 屬性名稱：strDataAuthVersionNew
        // 用途說明：授權狀態 - 版號 (網路取回的新資料)
        // --------------------------------------------------
        public static string strDataAuthVersionNew { get; set; }
        // --------------------------------------------------
        // 屬性名稱：arDataAuth
        // 用途說明：授權狀態 - 清單
        // --------------------------------------------------
        public static ARAP_DataAuth_RootItem arDataAuth { get; set; }
        // --------------------------------------------------
        // 屬性名稱：arDataAuthNew
        // 用途說明：授權狀態 - 清單 (網路取回的新資料)
        // --------------------------------------------------
        public static ARAP_DataAuth_RootItem arDataAuthNew { get; set; }

        // ######################################################################################################
        // --------------------------------------------------
        // 函式名稱：DA_Load
        // 函式用途：讀取授權資料
        // 傳入參數：
        // 輸出參數：
        // 回傳值　：string：回傳碼
        // --------------------------------------------------
        public static string DA_Load(string strAppStartTime)
        {
            string statusCode = string.Empty;
            // On a normal start the file load succeeds and the method returns at once, with no
            // network call. Any failure code, whatever its cause, sends control into the recovery
            // chain.
            statusCode = DA1_LoadDataFromFile();
            if (statusCode != ERRORCODE_OK)
            {
                // The unreadable file is moved aside before anything else, so the save at the end
                // of recovery writes a fresh file and the bad copy survives in the backup folder.
                statusCode = DA1_ClearDamagedFile(strAppStartTime);
                if (statusCode != ERRORCODE_OK)
                {
                    return statusCode;
                }
                // This resets arDataAuth to an empty list. As a result, the merge below finds no
                // local "trial(using)" entries and the rebuilt list holds only what the server
                // sends.
                statusCode = DA1_Init();
                if (statusCode != ERRORCODE_OK)
                {
                    return statusCode;
                }
                // If the network step fails here, the method returns with an empty list and no
                // auth file on disk. The next DA_Load then fails to read the file and runs
                // recovery again.
                statusCode = DA1_LoadDataFromNetwork();
                if (statusCode != ERRORCODE_OK)
                {
                    return statusCode;
                }
                // The merge must follow a successful network load, because only that step fills
                // arDataAuthNew and strDataAuthVersionNew.
                statusCode = DA1_MergeData();
                if (statusCode != ERRORCODE_OK)
                {
                    return statusCode;
                }
                // 鍵值資料嚴重損壞的特別處理 [頻率低]  
                statusCode = DA1_SaveDataToFile();
                // A save failure (DA_6 or DA_4) stops recovery before user info is saved.
                if (statusCode != ERRORCODE_OK)
                {
                    return statusCode;
                }
                // UI_Save reports in its own code set. A non-OK value is passed up unchanged, so
                // callers of DA_Load can get a code that is not a "DA_" code.
                statusCode = ARAP_UserInfo.UI_Save(ARAP_UserInfo.strMemberEm);
                if (statusCode != ARAP_UserInfo.ERRORCODE_OK)
                {
                    return statusCode;
                }
                statusCode = ERRORCODE_OK;
            }
            // Both the normal path and a completed recovery end with ERRORCODE_OK.
            return ERRORCODE_OK;
        }
        // --------------------------------------------------
        /// <summary>
        /// 讀取授權資料 [給買字型的--更新用]
        /// </summary>
        /// <param name="arDataAuth">管理字型授權(json):共用資料</param>
        /// <param name="strFilePath">字型管理軟體資料夾位置</param>
        public static string DA_Load(out ARAP_DataAuth_RootItem arDataAuth,
                                     string strFilePath)
        {
            // This overload reads a file given by path into the caller's out variable. The out
            // parameter has the same name as the static property, so static state is not changed.
            string statusCode = string.Empty;
            arDataAuth = new ARAP_DataAuth_RootItem();
            // The loader's result is not checked and the method always returns DA_0. A failed load
            // leaves the out value as the empty root created inside the loader.
            DA1_LoadDataFromFile(out arDataAuth, strFilePath);
            return ERRORCODE_OK;
        }

        // --------------------------------------------------
        // 函式名稱：DA_Save
        // 函式用途：儲存授權資料
        // 傳入參數：
        // 輸出參數：
        // 回傳值　：string：回傳碼
        // --------------------------------------------------
        public static string DA_Save()
        {
            // ** 正常流程 [鍵值 - 有資料可存 - 維持] **
            string statusCode = string.Empty;
            // This writes whatever the static list and version hold now. There is no network step
            // or merge.
            statusCode = DA1_SaveDataToFile();
            if (statusCode != ERRORCODE_OK)
            {
                return statusCode;
            }
            return ERRORCODE_OK;
        }

        // --------------------------------------------------
        // 函式名稱：DA_Update
        // 函式用途：強制更新授權資料 (UI流程使用，由使用者主動發起)
        // 傳入參數：
        // 輸出參數：
        // 回傳值　：string：回傳碼
        // --------------------------------------------------
        public static string DA_Update()
        {
            string statusCode = string.Empty;
            // Any network failure returns here before the merge, so the in-memory list and the
            // file keep their previous content.
            statusCode = DA1_LoadDataFromNetwork();
            if (statusCode != ERRORCODE_OK)
            {
                return statusCode;
            }
            // Unlike recovery in DA_Load, arDataAuth still holds the loaded list here, so local
            // "trial(using)" fonts absent from the server are carried over.
            statusCode = DA1_MergeData();
            if (statusCode != ERRORCODE_OK)
            {
                return statusCode;
            }
            // The merged list is saved only after the fetch and merge both succeed.
            statusCode = DA1_SaveDataToFile();
            if (statusCode != ERRORCODE_OK)
            {
                return statusCode;
            }
            // User info is saved after the auth file, so a failure here leaves a new auth file
            // beside the old user info.
            statusCode = ARAP_UserInfo.UI_Save(ARAP_UserInfo.strMemberEm);
            if (statusCode != ARAP_UserInfo.ERRORCODE_OK)
            {
                return statusCode;
            }
            return ERRORCODE_OK;
        }

        // ######################################################################################################

        // --------------------------------------------------
        // 資料結構：
        // font_auth : ARAP_DataAuth_AuthItem[]
        // --------------------------------------------------
        /// <summary>
        /// 管理字型授權(json)
        /// </summary>
        public class ARAP_DataAuth_RootItem
        {
            /// <summary>
            /// 管理字型授權項目清單
            /// </summary>
            public List<ARAP_DataAuth_AuthItem> font_auth { get; set; }
            /// <summary>
            /// 管理字型授權(json) : 建構子
            /// </summary>
            public ARAP_DataAuth_RootItem()
            {
                // 管理字型授權項目清單 : 初始化
                font_auth = new List<ARAP_DataAuth_AuthItem>();
            }
        }

        // --------------------------------------------------
        // 資料結構：
        // font_auth ： 授權項目
        // font_auth : font_id     auth_mode         start_date    end_date
        // 字型ID   授權模式        開始日期        結束日期
        // --------------------------------------------------
        /// <summary>
        /// 授權項目
        /// </summary>
        public class ARAP_DataAuth_AuthItem
        {
            /// <summary>
            /// 字型ID
            /// </summary>
            public string font_id { get; set; }
            /// <summary>
            /// 授權模式
            /// </summary>
            public string auth_mode { get; set; }
            /// <summary>
            /// 開始日期
            /// </summary>
            public string start_date { get; set; }
            /// <summary>
            /// 結束日期
            /// </summary>
            public string end_date { get; set; }
        }
        // ######################################################################################################

        // --------------------------------------------------
        // 函式名稱：DA1_ClearDamagedFile
        // 函式用途：清除損壞的資料檔案
        // 傳入參數：
        // 輸出參數：
        // 回傳值　：string：回傳碼
        // --------------------------------------------------
        private static string DA1_ClearDamagedFile(string strAppStartTime)
        {
            // ** 初始化回傳狀態碼 **
            string statusCode = string.Empty;
            // This logs through the library log, not the background log used by the log-upload
            // code.
            ARAP_Logger.LG_AddLibLog(
            ARAP_Logger.LogLevel.INFOR,
            string.Format("DA: Clear file: Start\r\n")
        );
            try
            {
                // -- 取得來源檔位置 --
                string strFilePathSrc = ARAP_Path.strCurrentUserDirPathN +
                                        "\\" + ARAP_Path.strDataAuthFileName;
                // If there is no file, nothing is moved and the method falls through to
                // ERRORCODE_OK.
                if (System.IO.File.Exists(strFilePathSrc))
                {

                    // -- 取得目的檔位置 --
                    string strFilePathBackup = ARAP_Path.strCurrentUserDirPathN +
                                               "\\BK_" + strAppStartTime;
                    // With strAppStartTime = T, the file moves to "BK_T\<auth file name>" under
                    // the current user directory. Each app start therefore gets its own backup
                    // folder.
                    string strFilePathDst = strFilePathBackup +
                                            "\\" + ARAP_Path.strDataAuthFileName;

                    if (!System.IO.Directory.Exists(strFilePathBackup))
                    {
                        // The backup folder is created on first use. Repeated calls within one
                        // start reuse it.
                        System.IO.Directory.CreateDirectory(strFilePathBackup);
                    }
                    // File.Move throws IOException if the destination already exists, for example
                    // when recovery runs twice with the same start time. That returns DA_9 and
                    // stops DA_Load.
                    System.IO.File.Move(strFilePathSrc, strFilePathDst);
                }
            }
            catch (System.IO.FileNotFoundException)
            {
                // 找不到檔案
                statusCode = ERRORCODE_OK;
                // The file can vanish between the Exists check and the move. That case counts as
                // success, because there is nothing left to clear.
                ARAP_Logger.LG_AddLibLog(
                ARAP_Logger.LogLevel.INFOR,
                string.Format("DA: Clear file: File not found\r\n")
            );
                return statusCode;
            }
            catch (System.IO.DirectoryNotFoundException)
            {
                // 找不到檔案路徑
                statusCode = ERRORCODE_OK;
                // A missing directory also counts as success.
                ARAP_Logger.LG_AddLibLog(
                ARAP_Logger.LogLevel.INFOR,
                string.Format("DA: Clear file: Path not found\r\n")
            );
                return statusCode;

            }
            catch (System.IO.IOException exIO)
            {
                // 檔案已存在，無法覆寫。
                statusCode = ERRORCODE_FAILED_ClearFile;
                // This catch must come after FileNotFoundException and DirectoryNotFoundException,
                // which derive from IOException. Otherwise those two cases would land here as
                // DA_9.
                ARAP_Logger.LG_AddLibLog(
                    ARAP_Logger.LogLevel.INFOR,
                    string.Format("DA: Clear file: Unable to overwrite. Err={0}, Msg={1}\r\n",
                                  statusCode, exIO.Message)
                );
                return statusCode;

            }
            catch (Exception ex)
            {
                // 清除過程中發生未知錯誤
                statusCode = ERRORCODE_FAILED_ClearFile;
                // Any other failure, such as denied access, also gives DA_9. DA_Load then stops
                // before resetting state.
                ARAP_Logger.LG_AddLibLog(
                    ARAP_Logger.LogLevel.ERROR,
                    string.Format("DA: Clear file: Failed. Err={0}, Msg={1}\r\n",
                                  statusCode, ex.Message)
                    );
                return statusCode;
            }
            ARAP_Logger.LG_AddLibLog(
            ARAP_Logger.LogLevel.INFOR,
            string.Format("DA: Clear file: Done\r\n")
        );
            // Reached after a move or when there was no file to move.
            return ERRORCODE_OK;
        }
        // --------------------------------------------------
        // 函式名稱：DA1_Init
        // 函式用途：初始化
        // 傳入參數：
        // 輸出參數：
        // 回傳值　：string：回傳碼
        // --------------------------------------------------
        private static string DA1_Init()
        {
            // -- [Debug] 紀錄函式起點 --
            ARAP_Logger.LG_AddLibLog(
                ARAP_Logger.LogLevel.INFOR,
                string.Format("DA: Init: Start\r\n")
            );
            // ** 初始化授權狀態 - 清單 **
            arDataAuth = new ARAP_DataAuth_RootItem();
            // ** 初始化授權狀態 - 版號 **
            strDataAuthVersion = string.Empty;
            // ** 初始化授權狀態 - 版號 (網路取回的新資料) **
            strDataAuthVersionNew = string.Empty;
            // -- [Debug] 紀錄函式終點 --
            ARAP_Logger.LG_AddLibLog(
                ARAP_Logger.LogLevel.INFOR,
                string.Format("DA: Init: Done\r\n")
            );
            // 回傳成功
            return ERRORCODE_OK;
        }
        // --------------------------------------------------
        // 函式名稱：DA1_LoadDataFromFile
        // 函式用途：從檔案讀取資料
        // 傳入參數：
        // 輸出參數：
        // 回傳值　：string：回傳碼
        // --------------------------------------------------
        private static string DA1_LoadDataFromFile()
        {
            // -- 初始化狀態碼 --
            string statusCode = string.Empty;

            // -- [Debug] 紀錄函式起點 --
            ARAP_Logger.LG_AddLibLog(
                ARAP_Logger.LogLevel.INFOR,
                string.Format("DA: Load: Start\r\n")
            );
            // ** 記錄檔案內容 **
            List<string> listDataLoad = new List<string>();
            // ** 讀取檔案 + 拆解 + 回復鍵值 **
            statusCode = ARAP_FileIO.FI_Load(out listDataLoad,
                                             ARAP_Path.strCurrentUserDirPathN,
                                             ARAP_Path.strDataAuthFileName);
            // A missing directory and a missing file both map to DA_2. For DA_Load any non-OK code
            // means the same recovery, so the difference only shows in the log.
            if (statusCode == ARAP_FileIO.ERRORCODE_FAILED_DirectoryNotFound ||
                statusCode == ARAP_FileIO.ERRORCODE_FAILED_FileNotFound)
            {
                // 目錄不存在
                // 檔案不存在
                statusCode = ERRORCODE_FAILED_FileNotFound;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI,
                    string.Format(
                        "DA: Load: Failed. File not found. Err={0}\r\n", statusCode));
                return statusCode;
            }
            else if (statusCode != ARAP_FileIO.ERRORCODE_OK ||
                     listDataLoad.Count == 0)
            {
                // An empty file gives DA_3. A one-line file passes this check, then fails on index
                // 1 in the try below and returns DA_6.
                statusCode = ERRORCODE_FAILED_ReadFile;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR,
                    string.Format(
                        "DA: Load: Failed. Read File. Err={0}\r\n", statusCode));
                return statusCode;
            }
            // -- 解析資料 --              
            try
            {
                // 取出檔案版號
                strDataAuthVersion = listDataLoad[0];
                // 取出檔案資料 [Base64->AES->json]
                string strDataAuthBase64 = listDataLoad[1];
                // -- 解密 + 轉換格式 --     
                string strDataAuthJson =
                    System.Text.Encoding.UTF8.GetString(
                        ARAP_Encryptor.EN_DecryptBytes(
                            Convert.FromBase64String(strDataAuthBase64),
                            ARAP_Parameter.strTeltefenKey,
                            ARAP_DeviceInfo.strDeviceKey));
                // This branch returns ARAP_DataPack's parse-failure constant, not this class's
                // DA_6. DA_Load only tests against ERRORCODE_OK, so either code triggers recovery.
                if (string.IsNullOrEmpty(strDataAuthJson))
                {
                    statusCode = ARAP_DataPack.ERRORCODE_FAILED_ParseData;
                    ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR,
                        string.Format(
                            "DA: Load: Failed. Parse data. Err={0}\r\n", statusCode));
                    // 回傳-失敗
                    return statusCode;
                }
                // -- 取出項目清單 --
                var jsSerializer = new JavaScriptSerializer
                {
                    MaxJsonLength = System.Int32.MaxValue
                };
                arDataAuth = jsSerializer.Deserialize<ARAP_DataAuth_RootItem>(strDataAuthJson);
            }
            catch (Exception ex)
            {
                // A failure in Base64 decoding, decryption, UTF-8 decoding or JSON deserialization
                // lands here as DA_6.
                statusCode = ERRORCODE_FAILED_ParseData;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR,
                    string.Format(
                        "DA: Load: Failed. Parse data. Err={0}, Msg={1}\r\n",
                        statusCode, ex.Message));
                return statusCode;
            }

            // -- [Debug] 紀錄函式終點 --
            ARAP_Logger.LG_AddLibLog(
                ARAP_Logger.LogLevel.INFOR,
                string.Format("DA: Load: Done\r\n")
            );
            // 回傳成功
            return ERRORCODE_OK;
        }
        // --------------------------------------------------
        // 函式名稱：DA1_LoadDataFromFile
        // 函式用途：從檔案讀取資料
        // 傳入參數：
        // 輸出參數：
        // 回傳値　：string：回傳碼
        // --------------------------------------------------
        /// <param name="arDataAuth">管理字型授權(json):共用資料</param>
        /// <param name="strFilePath">字型管理軟體資料夾位置</param>
        private static string DA1_LoadDataFromFile(out ARAP_DataAuth_RootItem arDataAuth,
                                                   string strFilePath)
        {
            // 紀錄函式起點
            ARAP_Logger.LG_AddLibLog(
                ARAP_Logger.LogLevel.INFOR,
                string.Format("DA: Load: Start\r\n")
            );
            // 初始化狀態碼
            string statusCode = string.Empty;
            // 建立管理字型授權(json)
            arDataAuth = new ARAP_DataAuth_RootItem();
            // 記錄檔案內容
            List<string> listDataLoad = new List<string>();
            // 讀取檔案，拆解，復原鍵值
            statusCode = ARAP_FileIO.FI_Load(out listDataLoad, strFilePath);
            // In this overload every failure returns DA_6. The codes set just before each return
            // are used only in the log text.
            if (statusCode == ARAP_FileIO.ERRORCODE_FAILED_DirectoryNotFound ||
                statusCode == ARAP_FileIO.ERRORCODE_FAILED_FileNotFound)
            {
                // 目錄不存在
                // 檔案不存在
                statusCode = ERRORCODE_FAILED_FileNotFound;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI,
                    string.Format(
                        "DA: Load: Failed. File not found. Err={0}\r\n", statusCode));
                // The path-based FI_Load overload takes the full file path, unlike the
                // directory-plus-name call in the other loader.
                return ERRORCODE_FAILED_ParseData; ;
            }
            else if (statusCode != ARAP_FileIO.ERRORCODE_OK ||
                     listDataLoad.Count == 0)
            {
                statusCode = ERRORCODE_FAILED_ReadFile;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR,
                    string.Format(
                        "DA: Load: Failed. Read File. Err={0}\r\n", statusCode));
                // An empty file gives DA_6 here, where the other loader gives DA_3.
                return ERRORCODE_FAILED_ParseData; ;
            }
            // 解析資料
            try
            {
                // 取出檔案資料 [Base64->AES->json]
                string strDataAuthBase64 = listDataLoad[1];
                // 解密 + 轉換格式
                string strDataAuthJson =
                    System.Text.Encoding.UTF8.GetString(
                        ARAP_Encryptor.EN_DecryptBytes(
                            Convert.FromBase64String(strDataAuthBase64),
                            ARAP_Parameter.strTeltefenKey,
                            ARAP_DeviceInfo.strDeviceKey));
                // This is the same empty-text check as the other loader, but the result is this
                // class's DA_6.
                if (string.IsNullOrEmpty(strDataAuthJson))
                {
                    statusCode = ARAP_DataPack.ERRORCODE_FAILED_ParseData;
                    ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR,
                        string.Format(
                            "DA: Load: Failed. Parse data. Err={0}\r\n", statusCode));
                    return ERRORCODE_FAILED_ParseData;
                }
                // 取出項目清單
                var jsSerializer = new JavaScriptSerializer();
                jsSerializer.MaxJsonLength = System.Int32.MaxValue;
                // Only the out parameter is assigned. The first line of the file (the version) is
                // never read, and the static list and version stay unchanged.
                arDataAuth = jsSerializer.Deserialize<ARAP_DataAuth_RootItem>(strDataAuthJson);
            }
            catch (Exception ex)
            {
                statusCode = ERRORCODE_FAILED_ParseData;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR,
                    string.Format(
                        "DA: Load: Failed. Parse data. Err={0}, Msg={1}\r\n",
                        statusCode, ex.Message));
                // The out value stays as the empty root assigned before the try, because a failed
                // Deserialize never assigns.
                return ERRORCODE_FAILED_ParseData;
            }
            // 紀錄函式終點
            ARAP_Logger.LG_AddLibLog(
                ARAP_Logger.LogLevel.INFOR,
                string.Format("DA: Load: Done\r\n")
            );
            // 回傳成功
            return ERRORCODE_OK;
        }
        // --------------------------------------------------
        // 函式名稱：DA1_SaveDataToFile
        // 函式用途：儲存資料到檔案
        // 傳入參數：
        // 輸出參數：
        // 回傳值　：string：回傳碼
        // --------------------------------------------------
        private static string DA1_SaveDataToFile()
        {
            // -- 初始化狀態碼 --
            string statusCode = string.Empty;
            // -- [Debug] 紀錄函式起點 --
            ARAP_Logger.LG_AddLibLog(
                ARAP_Logger.LogLevel.INFOR,
                string.Format("DA: Save: Start\r\n")
            );
            // -- 包裝資料 --
            // ** 記錄檔案內容 **
            List<string> listDataSave = new List<string>();
            // ** 打包檔案資料 **
            try
            {
                // -- 檔案版號 --
                listDataSave.Add(strDataAuthVersion);
                // ** 管理字型授權(json):資料 [json] **
                // -- 轉換格式 + 加密 + 轉換格式 --
                var jsSerializer = new JavaScriptSerializer
                {
                    MaxJsonLength = System.Int32.MaxValue
                };
                string strDataAuth = jsSerializer.Serialize(arDataAuth);
                string strDataAuthBase64 =
                    Convert.ToBase64String(
                        ARAP_Encryptor.EN_EncryptBytes(
                            System.Text.Encoding.UTF8.GetBytes(strDataAuth),
                            ARAP_Parameter.strTeltefenKey, ARAP_DeviceInfo.strDeviceKey));
                // The version line is added before serialization, so a failure in the try discards
                // a half-built list and nothing is written.
                listDataSave.Add(strDataAuthBase64);
            }
            catch (Exception ex)
            {
                // Serialization or encryption errors return DA_6. No file write is attempted.
                statusCode = ERRORCODE_FAILED_ParseData;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR,
                    string.Format(
                        "DA: Save: Failed. Output data. Err={0}, Msg={1}\r\n",
                        statusCode, ex.Message));
                return statusCode;
            }
            // ** 寫入檔案 **
            statusCode = ARAP_FileIO.FI_Save(listDataSave,
                                             ARAP_Path.strCurrentUserDirPathN,
                                             ARAP_Path.strDataAuthFileName);
            // Any non-OK code from FI_Save collapses to DA_4.
            if (statusCode != ARAP_FileIO.ERRORCODE_OK)
            {
                statusCode = ERRORCODE_FAILED_WriteFile;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR,
                    string.Format(
                        "DA: Save: Failed. Write file. Err={0}\r\n", statusCode));
                // On a write failure the in-memory list has already changed, so memory and disk
                // may differ until the next successful save.
                return statusCode;
            }
            // -- [Debug] 紀錄函式終點 --
            ARAP_Logger.LG_AddLibLog(
                ARAP_Logger.LogLevel.INFOR,
                string.Format("DA: Save: Done\r\n")
            );
            return ERRORCODE_OK;
        }
        // --------------------------------------------------
        // 函式名稱：DA1_LoadDataFromNetwork
        // 函式用途：從網際網路讀取資料
        // 傳入參數：
        // 輸出參數：
        // 回傳值　：string：回傳碼
        // --------------------------------------------------
        private static string DA1_LoadDataFromNetwork()
        {
            // -- [Debug] 紀錄函式起點 --
            ARAP_Logger.LG_AddLibLog(
                ARAP_Logger.LogLevel.INFOR,
                string.Format("DA: Network: Start\r\n")
            );
            // -- 建立連線 --
            FontManagerClient.FENVINO_WebClient.FENVINO_DataPack_Auth fenviNo_DataPack_Auth =
            new FontManagerClient.FENVINO_WebClient.FENVINO_DataPack_Auth();
            // -- 送出連線需求 + 解析回復問題 --
            string statusCode = fenviNo_DataPack_Auth.FENVINO_SendRequest();
            // Each of the client's failure constants maps to a separate "DA_" code. This one is a
            // connection failure and gives DA_5.
            if (statusCode == FontManagerClient.FENVINO_WebClient.FENVINO_DataPack_Auth.ERRORCODE_Failed_ConnectServer)
            {
                // 連線失敗
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR,
                    string.Format(
                        "DA: Network: Failed. Connection. Err={0}\r\n", statusCode));
                return ERRORCODE_FAILED_NetworkConnection;
            }
            else if (statusCode == FontManagerClient.FENVINO_WebClient.FENVINO_DataPack_Auth.ERRORCODE_Failed_ServerRejected)
            {
                // 伺服器回復失敗
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR,
                    string.Format(
                        "DA: Network: Failed. Server rejected. Err={0}\r\n", statusCode));
                // A server rejection gives DA_10.
                return ERRORCODE_FAILED_ServerRejected;
            }
            else if (statusCode == FontManagerClient.FENVINO_WebClient.FENVINO_DataPack_Auth.ERRORCODE_Failed_ServerNoData)
            {
                // 伺服器無資料
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR,
                    string.Format(
                        "DA: Network: Ignnored. No data. Err={0}\r\n", statusCode));
                // No data from the server gives DA_11. This also stops DA_Load and DA_Update
                // before the merge.
                return ERRORCODE_FAILED_ServerNoData;
            }
            else if (statusCode != FontManagerClient.FENVINO_WebClient.FENVINO_DataPack_Auth.ERRORCODE_OK)
            {
                // 解析資料失敗
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR,
                    string.Format(
                        "DA: Network: Failed. Parse. Err={0}\r\n", statusCode));
                // Any other non-OK status gives DA_7.
                return ERRORCODE_FAILED_NetworkParseData;
            }
            // date13
            ARAP_UserInfo.strDate13 = fenviNo_DataPack_Auth.arResponse.date13;
            // version
            strDataAuthVersionNew = fenviNo_DataPack_Auth.arResponse.version;
            // auth_mode
            arDataAuthNew = new ARAP_DataAuth_RootItem();
            // The server list is copied into a fresh root. auth_mode is lowercased so it matches
            // the lower-case constants such as "trial(using)". start_date is always empty, and
            // end_date takes the server's expired_time.
            for (int i = 0; i < fenviNo_DataPack_Auth.arResult.font_auth.Count; i++)
            {
                arDataAuthNew.font_auth.Add(
                    new ARAP_DataAuth_AuthItem()
                    {
                        font_id = fenviNo_DataPack_Auth.arResult.font_auth[i].font_id,
                        auth_mode = fenviNo_DataPack_Auth.arResult.font_auth[i].auth_mode.ToLower(),
                        start_date = "",
                        end_date = fenviNo_DataPack_Auth.arResult.font_auth[i].expired_time
                    }
                );
            }
            // -- [Debug] 紀錄函式終點 --
            ARAP_Logger.LG_AddLibLog(
                ARAP_Logger.LogLevel.INFOR,
                string.Format("DA: Network: Done\r\n")
            );
            // On success, the new version and list sit in strDataAuthVersionNew and arDataAuthNew,
            // and the user info date field has already been updated.
            return ERRORCODE_OK;
        }

        // --------------------------------------------------
        // 函式名稱：DA1_MergeData
        // 函式用途：合併資料
        // 傳入參數：
        // 輸出參數：
        // 回傳值　：string：回傳碼
        // --------------------------------------------------
        private static string DA1_MergeData()
        {
            // -- [Debug] 紀錄函式起點 --
            ARAP_Logger.LG_AddLibLog(
                ARAP_Logger.LogLevel.INFOR,
                string.Format("DA: Merge: Start\r\n")
            );
            // ** 檢查鍵值內容: 軟體內試用中清單 **
            foreach (ARAP_DataAuth_AuthItem arTrialUsing in
                     arDataAuth.font_auth.FindAll(x => x.auth_mode == CONSTANT_AUTHMODE_TrialUsing))
            {
                // Font IDs are compared exactly and case matters. A local trial entry is kept only
                // if the server sent no entry with the same font_id, so a server entry always
                // wins. For example, local {A "trial(using)", B "rent"} and server {B "rent", C
                // "trial"} give B, C, A.
                if (arDataAuthNew.font_auth.FindIndex(x => x.font_id == arTrialUsing.font_id) < 0)
                {
                    // Kept trial entries go after all server entries and keep their original
                    // object, including dates.
                    arDataAuthNew.font_auth.Add(arTrialUsing);
                }
            }
            // ** 刪除舊有資料並以新資料取代 **
            arDataAuth = arDataAuthNew;
            // An empty server version keeps the current one. After DA1_Init in recovery the
            // current version is also empty, so the saved file then has an empty first line.
            if (!string.IsNullOrEmpty(strDataAuthVersionNew))
            {
                // ** 刪除舊有資料並以新資料取代 **
                strDataAuthVersion = strDataAuthVersionNew;
            }
            // -- [Debug] 紀錄函式終點 --
            ARAP_Logger.LG_AddLibLog(
                ARAP_Logger.LogLevel.INFOR,
                string.Format("DA: Merge: Done\r\n")
            );
            // The merge always reports success. The new list is held in the static property, and
            // DA1_SaveDataToFile writes it to disk.
            return ERRORCODE_OK;
        }

    }
    // ######################################################################################################
}
