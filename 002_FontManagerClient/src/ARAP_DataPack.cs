/*
 * Keeps one font data pack in static state and persists it to a local file. The file has two
 * lines: a version string, then the pack serialized to JSON, encrypted and Base64-encoded. DP_Load
 * uses the local file if it reads cleanly. Otherwise it moves the bad file to a backup folder,
 * resets the state, fetches a fresh pack from the server, adopts it and saves it. DP_Update runs
 * the same fetch, adopt and save steps on demand. The network result goes into the "New" fields
 * first, so the current pack is replaced only after a fetch succeeds.
 */
using System;
using System.IO;
using System.Text;
using System.Web.Script.Serialization;
using System.Collections.Generic;
using System.Windows.Shapes;
using System.Windows.Automation;

namespace FontManagerClient
{
    public class ARAP_DataPack
    {
        /// <summary>
        /// Status codes returned by every method here. Callers compare them by string value; the
        /// numeric suffixes don't follow declaration order.
        /// </summary>
        public static readonly string ERRORCODE_OK = "DP_0";
        public static readonly string ERRORCODE_FAILED_EmptyInputParameter = "DP_1";
        public static readonly string ERRORCODE_FAILED_FileNotFound = "DP_2";
        public static readonly string ERRORCODE_FAILED_ReadFile = "DP_3";
        public static readonly string ERRORCODE_FAILED_NetworkConnection = "DP_5";
        public static readonly string ERRORCODE_FAILED_ParseData = "DP_6";
        public static readonly string ERRORCODE_FAILED_ServerRejected = "DP_10";
        public static readonly string ERRORCODE_FAILED_NetworkParseData = "DP_7";
        public static readonly string ERRORCODE_FAILED_ServerNoData = "DP_11";
        public static readonly string ERRORCODE_FAILED_OutputData = "DP_8";
        public static readonly string ERRORCODE_FAILED_WriteFile = "DP_4";
        public static readonly string ERRORCODE_FAILED_ClearFile = "DP_9";

        /// <summary>
        /// Moves the data pack file into a folder named "BK_" plus strAppStartTime under the shared
        /// data directory, for example "&lt;data dir&gt;\BK_X\&lt;pack file&gt;" for start time
        /// "X". It returns OK when there is no file to move.
        /// </summary>
        static string DP1_ClearDamagedFile(string strAppStartTime)
        {
            string strERR = string.Empty;

            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR,string.Format("DP: Clear file: Start\r\n"));

            try
            {
                string strDirectoryPath_Data = ARAP_Path.strSharedDataDirPathN;
                string strFilePath = strDirectoryPath_Data + @"\" + ARAP_Path.strDataPackFileName;

                if (File.Exists(strFilePath))
                {
                    string strDirectoryPath_Backup = ARAP_Path.strSharedDataDirPathN + @"\" + "BK_" + strAppStartTime;
                    string strFilePathBackup = strDirectoryPath_Backup + @"\" + ARAP_Path.strDataPackFileName;

                    if (!Directory.Exists(strDirectoryPath_Backup))
                    {
                        Directory.CreateDirectory(strDirectoryPath_Backup);
                    }
                    // If the backup folder already holds a file with this name, the move throws
                    // IOException and the method returns ERRORCODE_FAILED_ClearFile.
                    File.Move(strFilePath, strFilePathBackup);
                }

            }
            catch (FileNotFoundException)
            {
                strERR = ERRORCODE_OK;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("DP: Clear file: File not found\r\n"));
                return strERR;
            }
            catch (DirectoryNotFoundException)
            {
                strERR = ERRORCODE_OK;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("DP: Clear file: Path not found\r\n"));
                return strERR;
            }
            catch (IOException ex)
            {
                strERR = ERRORCODE_FAILED_ClearFile;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("DP: Clear file: Unable to overwrite. Err={0}, Msg={1}\r\n", strERR, ex.Message));
                return strERR;
            }
            catch (Exception ex)
            {
                strERR = ERRORCODE_FAILED_ClearFile;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format("DP: Clear file: Failed. Err={0}, Msg={1}\r\n", strERR, ex.Message));
                return strERR;
            }
            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("DP: Clear file: Done\r\n"));
            return ERRORCODE_OK;
        }
        /// <summary>
        /// Resets the shared state to an empty pack with empty versions. DP_Load calls it after a
        /// failed local load, so arDataPack is never left null or half-loaded.
        /// </summary>
        static string DP1_Init()
        {
            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("DP: Init: Start\r\n"));

            arDataPack = new ARAP_DataPack_RootItem();
            strDataPackVersion = string.Empty;
            strDataPackVersionNew = string.Empty;

            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("DP: Init: Done\r\n"));
            return ERRORCODE_OK;
        }
        /// <summary>
        /// Fills strDataPackVersion and arDataPack from the two-line local file. Missing file or
        /// folder maps to FileNotFound. Any other read failure, or a file with no lines, maps to
        /// ReadFile. Decode or parse errors map to ParseData.
        /// </summary>
        static string DP1_LoadDataFromFile()
        {
            string strERR = string.Empty;

            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("DP: Load: Start\r\n"));

            List<string> arContent = new List<string>() { };

            // Read file 

            strERR = ARAP_FileIO.FI_Load(out arContent,ARAP_Path.strSharedDataDirPathN, ARAP_Path.strDataPackFileName);
            if(strERR == ARAP_FileIO.ERRORCODE_FAILED_DirectoryNotFound || strERR == ARAP_FileIO.ERRORCODE_FAILED_FileNotFound)
            {
                strERR = ERRORCODE_FAILED_FileNotFound;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format("DP: Load: Failed. File not found. Err={0}\r\n", strERR));
                return strERR;
            }
            if ((strERR != ARAP_FileIO.ERRORCODE_OK) ||  (arContent.Count == 0))
            {
                strERR = ERRORCODE_FAILED_ReadFile;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format("DP: Load: Failed. Read File. Err={0}\r\n", strERR));
                return strERR;
            }

            // Load data

            try
            {
                
                strDataPackVersion = arContent[0];

                // A file with a single line throws here, and the catch below turns that into
                // ERRORCODE_FAILED_ParseData. Invalid Base64 and decryption exceptions end up the
                // same way.
                string strContentEncrypted = arContent[1];
                string strContent = Encoding.UTF8.GetString(
                                                            ARAP_Encryptor.EN_DecryptBytes(
                                                                                            Convert.FromBase64String(strContentEncrypted),
                                                                                            ARAP_Parameter.strTeltefenKey,
                                                                                            ARAP_Parameter.strTeltefenKey2)
                                                            );

                if (string.IsNullOrEmpty(strContent))
                {
                    strERR = ERRORCODE_FAILED_ParseData;
                    ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format("DP: Load: Failed. Parse data. Err={0}\r\n", strERR));
                    return strERR;
                }
                // Raising MaxJsonLength removes the serializer's default size limit, so a large
                // pack, such as one with font file_content strings, can still be read.
                var serializer = new JavaScriptSerializer { MaxJsonLength = Int32.MaxValue };
                // JavaScriptSerializer builds the root through its parameterless constructor and
                // then sets the properties. Lists missing from the JSON therefore stay as empty
                // lists.
                arDataPack = serializer.Deserialize<ARAP_DataPack_RootItem>(strContent);
            }
            catch (Exception ex)
            {
                strERR = ERRORCODE_FAILED_ParseData;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format("DP: Load: Failed. Parse data. Err={0}, Msg={1}\r\n", strERR, ex.Message));
                return strERR;
            }

            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("DP: Load: Done\r\n"));
            return ERRORCODE_OK;
        }
        /// <summary>
        /// Writes the in-memory version and pack in the same two-line layout that
        /// DP1_LoadDataFromFile reads, using the same key pair. A serialization or encryption
        /// failure returns ERRORCODE_FAILED_ParseData. A write failure returns
        /// ERRORCODE_FAILED_WriteFile.
        /// </summary>
        static string DP1_SaveDataToFile()
        {
            string strERR = string.Empty;

            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("DP: Save: Start\r\n"));

            List<string> arContent = new List<string>() { };

            // Package data

            try
            {
                // The version goes first because the loader reads index 0 as the version and index
                // 1 as the encrypted content.
                arContent.Add(strDataPackVersion);

                var serializer = new JavaScriptSerializer { MaxJsonLength = Int32.MaxValue };
                string strContent = serializer.Serialize(arDataPack);
                string strContentEncrypted = Convert.ToBase64String(ARAP_Encryptor.EN_EncryptBytes(Encoding.UTF8.GetBytes(strContent),
                                                                                                   ARAP_Parameter.strTeltefenKey,
                                                                                                   ARAP_Parameter.strTeltefenKey2));
                arContent.Add(strContentEncrypted);
            }
            catch (Exception ex)
            {
                strERR = ERRORCODE_FAILED_ParseData;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format("DP: Save: Failed. Output data. Err={0}, Msg={1}\r\n", strERR, ex.Message));
                return strERR;
            }

            // Write to local file 

            strERR = ARAP_FileIO.FI_Save(arContent, ARAP_Path.strSharedDataDirPathN, ARAP_Path.strDataPackFileName);
            if (strERR != ARAP_FileIO.ERRORCODE_OK)
            {
                strERR = ERRORCODE_FAILED_WriteFile;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format("DP: Save: Failed. Write file. Err={0}\r\n", strERR));
                return strERR;
            }

            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("DP: Save: Done\r\n"));
            return ERRORCODE_OK;
        }
        /// <summary>
        /// Requests the pack from the server and stores the reply only in strDataPackVersionNew and
        /// arDataPackNew, leaving the current pack as it is. booReset is passed to the request
        /// unchanged. DP_Load always passes true.
        /// </summary>
        static string DP1_LoadDataFromNetwork(bool booReset)
        {
            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("DP: Network: Start\r\n"));

            // Get version, content from network

            FENVINO_WebClient.FENVINO_DataPack_Info arDataPackInfo = new FENVINO_WebClient.FENVINO_DataPack_Info() { booReset = booReset };
            string strERR = arDataPackInfo.FENVINO_SendRequest();

            // Known client errors map to their own codes here. Any other non-OK result falls
            // through to ERRORCODE_FAILED_NetworkParseData.
            if (strERR == FENVINO_WebClient.FENVINO_DataPack_Info.ERRORCODE_Failed_ConnectServer)
            {
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format("DP: Network: Failed. Connection. Err={0}\r\n", strERR));
                return ERRORCODE_FAILED_NetworkConnection;
            }
            if (strERR == FENVINO_WebClient.FENVINO_DataPack_Info.ERRORCODE_Failed_ServerRejected)
            {
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format("DP: Network: Failed. Server rejected. Err={0}\r\n", strERR));
                return ERRORCODE_FAILED_ServerRejected;
            }
            if (strERR == FENVINO_WebClient.FENVINO_DataPack_Info.ERRORCODE_Failed_ServerNoData)
            {
                // An empty reply is logged at INFOR level instead of ERROR, but it still returns a
                // non-OK code, so callers stop before merging or saving.
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("DP: Network: Ignnored. No data.\r\n"));
                return ERRORCODE_FAILED_ServerNoData;
            }
            if (strERR != FENVINO_WebClient.FENVINO_DataPack_Info.ERRORCODE_OK)
            {
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format("DP: Network: Failed. Parse. Err={0}\r\n", strERR));
                return ERRORCODE_FAILED_NetworkParseData;
            }
            strDataPackVersionNew = arDataPackInfo.arResponse.version;
            arDataPackNew = arDataPackInfo.arResult;

            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("DP: Network: Done\r\n"));
            return ERRORCODE_OK;
        }
        /// <summary>
        /// Replaces the current pack and version with the fetched ones rather than combining them.
        /// Both objects then point to the same pack. Call it only after DP1_LoadDataFromNetwork
        /// returns OK, or the "New" fields may be unset or stale.
        /// </summary>
        static string DP1_MergeData()
        {
            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("DP: Merge: Start\r\n"));

            arDataPack = arDataPackNew;
            strDataPackVersion = strDataPackVersionNew;

            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("DP: Merge: Done\r\n"));
            return ERRORCODE_OK;
        }

        /// <summary>
        /// String flags for the string-typed fields elsewhere in the program, with "1" meaning yes
        /// or loaded and "0" meaning no or not loaded.
        /// </summary>
        public static readonly string CONSTANT_LOADINGSTATUS_Loaded = "1";
        public static readonly string CONSTANT_LOADINGSTATUS_NotLoaded = "0";

        public static readonly string CONSTANT_FAVORITE_Yes = "1";
        public static readonly string CONSTANT_FAVORITE_No = "0";


        /// <summary>
        /// Root of the JSON pack. Property names are snake_case so they match the JSON keys on both
        /// load and save.
        /// </summary>
        public class ARAP_DataPack_RootItem 
        {
            public List<ARAP_DataPack_FontItem> font_list { get; set; }
            public List<ARAP_DataPack_TagItem> tag_list { get; set; }
            public List<ARAP_DataPack_FamilyFontItem> family_font_list { get; set; }
            public List<ARAP_DataPack_ShowItem> show_list { get; set; }
            public List<ARAP_DataPack_WeightItem> weight_list { get; set; }
            public List<ARAP_DataPack_GroupItem> group_font_list { get; set; }
            /// <summary>
            /// All six lists start empty, so a new pack serializes as empty arrays and code such as
            /// DP_ChangeDeviceId can call Clear on them without a null check.
            /// </summary>
            public ARAP_DataPack_RootItem()
            {
                this.font_list = new List<ARAP_DataPack_FontItem>();
                this.tag_list = new List<ARAP_DataPack_TagItem>();
                this.family_font_list = new List<ARAP_DataPack_FamilyFontItem>();
                this.show_list = new List<ARAP_DataPack_ShowItem>();
                this.weight_list = new List<ARAP_DataPack_WeightItem>();
                this.group_font_list = new List<ARAP_DataPack_GroupItem>();
            }
        }

        /// <summary>
        /// Every field is a string, including sizes, orders and the visible flag. Callers must
        /// parse them. tag_id_list is a single string, while GroupItem keeps its font ids as a
        /// list.
        /// </summary>
        public class ARAP_DataPack_FontItem
        {
            public string font_id { get; set; }
            public string font_name_local { get; set; }
            public string font_name_global { get; set; }
            public string search_name { get; set; }
            public string visible { get; set; }
            public string serial { get; set; }
            public string mark { get; set; }
            public string weight_id { get; set; }
            public string show_id { get; set; }
            public string tag_id_list { get; set; }
            public string family_font_id { get; set; }
            public string file_version { get; set; }
            public string file_format { get; set; }
            public string file_size { get; set; }
            public string file_content { get; set; }
        }

        public class ARAP_DataPack_TagItem
        {
            public string tag_id { get; set; }
            public string name { get; set; }
        }
        public class ARAP_DataPack_FamilyFontItem
        {
            public string family_font_id { get; set; }
            public string name_local { get; set; }
            public string name_global { get; set; }
            public string update_order { get; set; }
            public string recommend_order { get; set; }
            public string mark { get; set; }
        }
        public class ARAP_DataPack_ShowItem
        {
            public string show_id { get; set; }
            public string show_content { get; set; }
        }

        public class ARAP_DataPack_WeightItem
        {
            public string weight_id { get; set; }
            public string name { get; set; }
        }

        public class ARAP_DataPack_GroupItem
        {
            public string group_id { get; set; }
            public List<string> font_id_list { get; set; }
        }

        /// <summary>
        /// Shared state read and written by all the methods above. arDataPack stays null until
        /// DP1_Init runs or a local load succeeds.
        /// </summary>
        public static string strDataPackVersion { get; set; }
        public static string strDataPackVersionNew { get; set; }
        public static ARAP_DataPack_RootItem arDataPack { get; set; }
        public static ARAP_DataPack_RootItem arDataPackNew { get; set; }


        /// <summary>
        /// The local file takes priority, and the network is only used when the file can't be
        /// loaded. The first failing step's code is returned. If the network fetch fails after
        /// clearing, arDataPack stays as the empty pack from DP1_Init and nothing is saved.
        /// </summary>
        public static string DP_Load(string strAppStartTime)
        {
            string strERR_DP = string.Empty;

            #region Load data from local file

            strERR_DP = DP1_LoadDataFromFile();

            if (strERR_DP != ERRORCODE_OK)
            {

                // Clear damaged local file

                strERR_DP = DP1_ClearDamagedFile(strAppStartTime);
                if (strERR_DP != ERRORCODE_OK)
                {
                    return strERR_DP;
                }

                // Init data pack object

                strERR_DP = DP1_Init();
                if (strERR_DP != ERRORCODE_OK)
                {
                    return strERR_DP;
                }

                // Load data from network

                strERR_DP = DP1_LoadDataFromNetwork(true);
                if (strERR_DP != ERRORCODE_OK)
                {
                    return strERR_DP;
                }

                // Merge data

                strERR_DP = DP1_MergeData();
                if (strERR_DP != ERRORCODE_OK)
                {
                    return strERR_DP;
                }

                // Save data 

                strERR_DP = DP1_SaveDataToFile();
                if (strERR_DP != ERRORCODE_OK)
                {
                    return strERR_DP;
                }

                // Exit

                return ERRORCODE_OK;
            }

            #endregion

            #region Local data load OK

            // Reached only when the local file loaded and parsed, with no server call.
            return ERRORCODE_OK;

            #endregion
        }
        /// <summary>
        /// Re-encrypts and writes whatever is currently in arDataPack and strDataPackVersion, such
        /// as in-memory edits made by other code.
        /// </summary>
        public static string DP_Save()
        {
            string strERR_DP = string.Empty;

            strERR_DP = DP1_SaveDataToFile();
            if (strERR_DP != ERRORCODE_OK)
            {
                return strERR_DP;
            }

            return ERRORCODE_OK;
        }
        /// <summary>
        /// Fetches, adopts and saves in that order, stopping at the first failure. A failed fetch
        /// leaves both the in-memory pack and the file unchanged. A failed save leaves the new pack
        /// in memory but not on disk.
        /// </summary>
        public static string DP_Update(bool booReset)
        {
            string strERR_DP = string.Empty;

            // Load data from network

            strERR_DP = DP1_LoadDataFromNetwork(booReset);
            if (strERR_DP != ERRORCODE_OK)
            {
                return strERR_DP;
            }

            // Merge data

            strERR_DP = DP1_MergeData();
            if (strERR_DP != ERRORCODE_OK)
            {
                return strERR_DP;
            }

            // Save data 

            strERR_DP = DP1_SaveDataToFile();
            if (strERR_DP != ERRORCODE_OK)
            {
                return strERR_DP;
            }

            return ERRORCODE_OK;
        }

        /// <summary>
        /// Backs up the local pack file and empties the group list in memory. arDataPack must not
        /// be null, so DP_Load must have run first. The result of the file move is ignored and the
        /// method always returns OK.
        /// </summary>
        public static string DP_ChangeDeviceId(string strAppStartTime)
        {
            string strERR = string.Empty;

            DP1_ClearDamagedFile(strAppStartTime);

            // This clear is not written to disk here. It lasts until DP_Save writes it or
            // DP_Update replaces the whole pack.
            arDataPack.group_font_list.Clear();

            return ERRORCODE_OK;
        }


    }
}
