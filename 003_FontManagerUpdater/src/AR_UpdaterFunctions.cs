/*
 * Holds the shared settings and separate steps of an update run. The steps ask a web API for a
 * package address, download and unzip the package, stop and restart the client process, and copy
 * extracted files into a target directory. Every step catches its own errors and returns one of
 * the UR_ code strings, so a caller compares each result with ERRORCODE_OK. The static fields
 * (application directory, language and log switch) are read by the logging, copying, restart and
 * resource helpers. UR_SetAppLanguage has to run before the short resource lookups, which read
 * strAppLanguage.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Xml;
using System.Net;

using System.Diagnostics;


using System.Windows.Forms;
using FontManagerUpdater.Properties;


namespace FontManagerUpdater
{
    internal class AR_UpdaterFunctions
    {
        //==Client========================================================================
        public static string strUpdatePackApiUrl = string.Empty;

        public static readonly string PARAM_MsgBoxTitle = "iFontCloud Updater";
        public static readonly string PARAM_AppName = "FontManagerClient";
        public static readonly string PARAM_AppFileName = "FontManagerClient.exe";
        public static readonly string PARAM_UpdatePackFileName = "UpdatePack.zip";
        public static readonly string PARAM_UpdatePackExtractDirName = "UpdatePackTmpDir";
        public static readonly string PARAM_UpdaterLogFileName = "UpdaterLog.txt";

        public static readonly string API_RESPONSE_NAME_ErrorCode = @"error_code";
        public static readonly string API_RESPONSE_NAME_ErrorMsg = @"error_msg";
        public static readonly string API_RESPONSE_NAME_Address = @"address";
        public static readonly string API_RESPONSE_VALUE_ErrorCode_Ok = @"0";

        public static List<string> strListParsedApiArgs = new List<string>();
        public static string strUpdatePackApiArgs = string.Empty;

        public static string strCliengApVer = string.Empty;
        public static string strSysLanguage = string.Empty;
        public static readonly string PARAM_ARGV_AppLanguagePrev = @"language" + @"=";
        public static readonly string PARAM_ARGV_ClientApVerPrev = @"client" + @"=";
        public static string strAppLanguage = string.Empty;
        public static readonly string PARAM_ARGV_VALUE_ZHTW = @"zh-TW";
        public static readonly string PARAM_ARGV_VALUE_ZHCN = @"zh-CN";
        public static readonly string PARAM_ARGV_VALUE_EN = @"en";
        public static readonly string PARAM_FILE_ClientApFileName = @"FontManagerClient.exe";

        /// <summary>
        /// Each UR_ method reports its outcome by returning one of these codes instead of throwing.
        /// The tens digit groups the stage: 1x API, 2x download, 3x unzip, 4x kill, 5x copy, 6x
        /// restart.
        /// </summary>
        public static readonly string ERRORCODE_OK = @"UR_0";//Update-Result, No Error
        public static readonly string ERRORCODE_FAILED_ApiConnection = @"UR_11";//連線API失敗
        public static readonly string ERRORCODE_FAILED_ApiRequest = @"UR_12";//詢問API失敗
        public static readonly string ERRORCODE_FAILED_ApiResponse = @"UR_13";//API回應失敗
        public static readonly string ERRORCODE_FAILED_ApiJsonToXml = @"UR_14";//API回應JSON轉XML失敗
        public static readonly string ERRORCODE_FAILED_ApiParseResult = @"UR_15";//解析API回應失敗
        public static readonly string ERRORCODE_FAILED_Download = @"UR_21";
        public static readonly string ERRORCODE_FAILED_Decompress = @"UR_31";
        public static readonly string ERRORCODE_FAILED_KillMainProcess = @"UR_41";
        public static readonly string ERRORCODE_FAILED_FileNotFound = @"UR_51";
        public static readonly string ERRORCODE_FAILED_FileCopy = @"UR_52";
        public static readonly string ERRORCODE_FAILED_RestartMainProcess = @"UR_61";


        //==Updater=======================================================================
        public static string strAppDirN = Application.StartupPath;
        /// <summary>
        /// Starts true. Any failed write in UR1_AddLog sets it false, and that turns off logging
        /// for the rest of the process.
        /// </summary>
        public static bool booWriteLog = true;
//==Client========================================================================
        public static string
        UR_GetUpdatePackLinkFromNetwork(
            string strApiUrl
            , string strApiParameter
            , out string strFileUrl
        )
        {
            // Cleared first so that every failure path leaves the out parameter empty. It is set
            // only when the API reports success.
            strFileUrl = string.Empty;
            byte[] byteReqParams = Encoding.UTF8.GetBytes(strApiParameter);

            //Set TLS 1.2.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

            // Creation, sending and receiving sit in separate try blocks so each failure maps to
            // its own code: UR_11, UR_12 or UR_13.
            HttpWebRequest req;
            try
            {
                //Create HttpWebRequest instance. 
                req = (HttpWebRequest)WebRequest.Create(strApiUrl);

                //Create HttpWebRequest header.
                req.Method = "POST";
                // The value is in milliseconds, so getting the request stream and getting the
                // response each wait up to 10 seconds before failing.
                req.Timeout = 10000;
                // Must equal the number of bytes written to the request stream below, or the write
                // fails.
                req.ContentLength = byteReqParams.Length;
                req.ContentType = "application/x-www-form-urlencoded";
                req.UserAgent = ".NET Framework Client";
                req.Headers.Add("Client-Key", "CLIENT_KEY_PLACEHOLDER");
            }
            catch
            {
                return ERRORCODE_FAILED_ApiConnection;
            }

            //Send Request
            //Create Stream-
            try
            {
                using (Stream stream = req.GetRequestStream())
                {
                    stream.Write(byteReqParams, 0, byteReqParams.Length);
                    stream.Close();
                }
            }
            catch (Exception)
            {
                return ERRORCODE_FAILED_ApiRequest;
            }


            string html = string.Empty;

            //Receive Response
            //Get Response.
            try
            {
                using (WebResponse wr = req.GetResponse())
                {
                    using (Stream stream = wr.GetResponseStream())
                    {
                        using (StreamReader sr = new StreamReader(stream))
                        {
                            html = sr.ReadToEnd();
                            sr.Close();
                        }
                        stream.Close();
                    }
                    wr.Close();
                }
            }
            catch (Exception)
            {
				return ERRORCODE_FAILED_ApiResponse;
            }

			// The converter wraps the JSON object in a root element, so ChildNodes[0] is that root
			// and the fields read below are its children. On a conversion failure an empty
			// document comes back, and the count check catches it.
			XmlDocument xmlApiResponse = AR_Json.JS_JsonStrToXmlTree(html);
            if (xmlApiResponse == null)
            {
                return ERRORCODE_FAILED_ApiJsonToXml;
            }

            if (xmlApiResponse.ChildNodes.Count == 0)
            {
                return ERRORCODE_FAILED_ApiJsonToXml;
            }


			string strErrorCode = string.Empty;
			string strErrorMsg = string.Empty;
			string strUpdatePackUrl = string.Empty;
			try
			{
				// A missing field makes SelectSingleNode return null, and the InnerText access
				// then throws, which maps to UR_15. All three fields must be present even when the
				// error code is not 0.
				strErrorCode = xmlApiResponse.ChildNodes[0].SelectSingleNode(API_RESPONSE_NAME_ErrorCode).InnerText;
				strErrorMsg = xmlApiResponse.ChildNodes[0].SelectSingleNode(API_RESPONSE_NAME_ErrorMsg).InnerText;
				strUpdatePackUrl = xmlApiResponse.ChildNodes[0].SelectSingleNode(API_RESPONSE_NAME_Address).InnerText;
			}
			catch
			{
				return ERRORCODE_FAILED_ApiParseResult;
			}


			// A well-formed response whose error_code is anything other than the string "0" is
			// also reported as UR_15, and strFileUrl stays empty.
			if (strErrorCode != API_RESPONSE_VALUE_ErrorCode_Ok)
			{
				return ERRORCODE_FAILED_ApiParseResult;
			}

			strFileUrl = strUpdatePackUrl;
			return ERRORCODE_OK;
        }

//==Client========================================================================
        public static string
        UR_DownloadFile(
            string strSrcFileUrl
            , string strDstFilePath
        )
        {
            // Any failure returns UR_21, including an invalid URL rejected by the Uri constructor.
            // Because the destination file is created before the copy starts, a partly written
            // file can remain after a failure.
            try
            {
                Uri srcFileUri = new Uri(strSrcFileUrl);

                using (WebClient wc = new WebClient())
                {
					// streamWriter is the source read from the URL and streamReader is the local
					// file it is written to. FileMode.Create truncates any existing file.
					using (Stream streamWriter = wc.OpenRead(srcFileUri))
					{
						using (Stream streamReader = new FileStream(strDstFilePath, FileMode.Create, FileAccess.Write, FileShare.None))
						{
							int intBufSize = 4096; //4KB
							byte[] buffers = new byte[intBufSize];
							int intByteSizeRead = 0;
							int intTtlByteSizeRead = 0;
							int intTtlByteSizeReadLog = 0;
							// Progress is printed once more than 102399 bytes have arrived since
							// the last message. With full 4096-byte reads, the 25th read reaches
							// 102400 and prints, and the baseline then moves to 102400.
							int intLogSize = (intBufSize * 25) - 1;
							while ((intByteSizeRead = streamWriter.Read(buffers, 0, buffers.Length)) > 0)
							{
								streamReader.Write(buffers, 0, intByteSizeRead);
								intTtlByteSizeRead += intByteSizeRead;
								if (intTtlByteSizeRead - intTtlByteSizeReadLog > intLogSize)
								{
									Console.WriteLine("        downloading... " + intTtlByteSizeRead.ToString() + " Bytes");
									intTtlByteSizeReadLog = intTtlByteSizeRead;
								}
							}
							streamReader.Close();
						}
						streamWriter.Close();
					}
                }
            }
            catch
            {
				return ERRORCODE_FAILED_Download;
            }

            return ERRORCODE_OK;
        }

//==Client========================================================================
        //Decompress-Use only if the compressed package has empty directory(entry)(in the package).
        public static string
        UR_Decompress(
            string strSrcZipFilePath
            ,string strDstFileDirN
        )
        {
            try 
            {
				// Resolved to an absolute path ending in the separator. This keeps the prefix test
				// in UR_GetEntryPathInDir from accepting a sibling such as C:\out2 when the target
				// is C:\out. An empty or null argument means the current directory.
				string strDstDirFullN = Path.GetFullPath(string.IsNullOrEmpty(strDstFileDirN) ? "." : strDstFileDirN);
				if (!strDstDirFullN.EndsWith(Path.DirectorySeparatorChar.ToString()))
				{
					strDstDirFullN += Path.DirectorySeparatorChar;
				}
				using (ZipArchive zipPkg = ZipFile.OpenRead(strSrcZipFilePath))
				{
					// Directory entries (those with an empty Name) are created in a first pass so
					// that empty folders in the package exist. The second pass extracts the files
					// and overwrites existing ones.
					foreach (ZipArchiveEntry entry in zipPkg.Entries)
					{
						//first, creat directory.
						if (entry.Name == string.Empty)// if it is a directory entry.
						{
							Directory.CreateDirectory(UR_GetEntryPathInDir(strDstDirFullN, entry.FullName));
						}
					}
					foreach (ZipArchiveEntry entry in zipPkg.Entries)
					{
						//second, extract file in directory.
						if (entry.Name != string.Empty)// if it is a file entry.
						{
							entry.ExtractToFile(UR_GetEntryPathInDir(strDstDirFullN, entry.FullName), true);
						}
					}
				}
            }
            catch (Exception)
            {
                // Any error, including an entry that points outside the destination, stops
                // extraction at that entry and returns UR_31. Entries already written stay on
                // disk.
                return ERRORCODE_FAILED_Decompress;
            }

            return ERRORCODE_OK;
        }

        private static string
        UR_GetEntryPathInDir(string strDirFullN, string strEntryName)
        {
            // Example: with C:\app\Tmp\ and the entry ..\x.dll, the path resolves to C:\app\x.dll,
            // which lacks the prefix and throws. The comparison ignores case, as Windows paths do.
            string strFullPathN = Path.GetFullPath(Path.Combine(strDirFullN, strEntryName));
            if (!strFullPathN.StartsWith(strDirFullN, StringComparison.OrdinalIgnoreCase))
            {
                throw new IOException("Zip entry is outside the destination directory: " + strEntryName);
            }
            return strFullPathN;
        }

//==Updater=======================================================================
        public static void
        UR1_ResetLog()
        {
            try {
                // Any error while deleting is ignored, so a log that cannot be deleted does not
                // stop the caller.
                File.Delete(strAppDirN + @"\" + PARAM_UpdaterLogFileName);
            }catch{}
        }

        public static void
        UR1_AddLog(string strLogMsg)
        {
            // Each call tries the append up to ten times, 500 ms apart. A failed attempt also
            // clears booWriteLog, so later calls write nothing even if a retry in this call
            // succeeds.
            if (booWriteLog) {
                bool booSuccess = false;
                for (int i = 0; i < 10; i++) {
                    try {
                        File.AppendAllText(strAppDirN + @"\" + PARAM_UpdaterLogFileName, strLogMsg);
                        booSuccess = true;
                    }catch{
                        booWriteLog = false;
                    }
                    if (booSuccess) {break;}
                    System.Threading.Thread.Sleep(500);
                }
            }
        }

        public static string
        UR_CopyAllFilesInDirectory(string strSrcDirN, string strDstDirN)
        {
            // The log is cleared at the start of each copy run, so it holds only this run's
            // entries.
            AR_UpdaterFunctions.UR1_ResetLog();//for log.

            //Check if the directory did exist or not.
            if (!Directory.Exists(strSrcDirN))
            {
                return ERRORCODE_FAILED_FileNotFound;
            }

            try
            {
                foreach (string strSrcFullPathN in Directory.GetFiles(strSrcDirN, @"*", SearchOption.AllDirectories))
                {
                    // Assumes strSrcDirN has no trailing separator. For C:\app\Tmp and
                    // C:\app\Tmp\sub\a.dll, the +1 skips the backslash and gives sub\a.dll.
                    string strRltPathN = strSrcFullPathN.Substring(strSrcDirN.Length + 1);//+1: as '\'

                    //If subfolder doesn't exist.-
                    string strSubFolderN = string.Empty;
                    int intIndex = strRltPathN.LastIndexOf(Path.DirectorySeparatorChar);
                    // Only nested files have a separator past index 0. For sub\a.dll the folder
                    // sub is created under the destination before the copy, while top-level files
                    // skip this step.
                    if (intIndex > 0)
                    {
                        strSubFolderN = strRltPathN.Substring(0, intIndex);
                        Directory.CreateDirectory(strDstDirN + @"\" + strSubFolderN);
                    }

                    string strSrcFileFullPathN = strSrcDirN + @"\" + strRltPathN;
                    string strDstFileFullPathN = strDstDirN + @"\" + strRltPathN;
                    UR1_AddLog(string.Format("更新檔: {0}\r\n", strSrcFileFullPathN));
                    UR1_AddLog(string.Format("目的檔: {0}\r\n", strDstFileFullPathN));
                    // Existing destination files are overwritten.
                    File.Copy(strSrcFileFullPathN, strDstFileFullPathN, true);
                }
                UR1_AddLog(string.Format("delete dir: {0}\r\n", strSrcDirN));
                // The source tree is deleted only after every file has been copied. On an
                // exception, the files already copied stay in place and the source is kept.
                Directory.Delete(strSrcDirN, true);
            }
            catch (Exception ex)
            {
                if (booWriteLog) {
                    UR1_AddLog(ex.Message);
                }
                return ERRORCODE_FAILED_FileCopy;
            }

            return ERRORCODE_OK;
        }

        public static string
        UR_KillMainProcessByName(string strAppName)
        {
            try {
                Process[] pr = Process.GetProcessesByName(strAppName);
                if (pr.Length == 0) {
                    Console.WriteLine("No Process Running");
                }else{
                    // Only the first process with that name is killed. When none is running, the
                    // method still reports success.
                    pr[0].Kill();
                }
            }catch {
                return ERRORCODE_FAILED_KillMainProcess;
            }
            return ERRORCODE_OK;
        }

        public static string
        UR_RestartMainProcess()
        {
            try {
                Process pr = new Process();//Create new process object.
                pr.StartInfo.FileName = Path.Combine(strAppDirN, PARAM_AppFileName);
                // The client is started from the updater's own directory with the -updateSuccess
                // argument, and the updater does not wait for it.
                pr.StartInfo.Arguments = "-updateSuccess";
                pr.Start();
            }catch{
                return ERRORCODE_FAILED_RestartMainProcess;
            }
            return ERRORCODE_OK;
        }

        public static void
        UR_SetAppLanguage()
        {
            // The first match wins, in this order: the requested strAppLanguage, then
            // strSysLanguage, otherwise en. Matching ignores case and stores the canonical form,
            // so ZH-tw becomes zh-TW.
            if (strAppLanguage.ToLower() == PARAM_ARGV_VALUE_ZHTW.ToLower()){
                strAppLanguage = PARAM_ARGV_VALUE_ZHTW;
            }else if (strAppLanguage.ToLower() == PARAM_ARGV_VALUE_ZHCN.ToLower()){
                strAppLanguage = PARAM_ARGV_VALUE_ZHCN;
            }else if (strAppLanguage.ToLower() == PARAM_ARGV_VALUE_EN.ToLower()){
                strAppLanguage = PARAM_ARGV_VALUE_EN;
            }else if (strSysLanguage.ToLower() == PARAM_ARGV_VALUE_ZHTW.ToLower()){
                strAppLanguage = PARAM_ARGV_VALUE_ZHTW;
            }else if (strSysLanguage.ToLower() == PARAM_ARGV_VALUE_ZHCN.ToLower()){
                strAppLanguage = PARAM_ARGV_VALUE_ZHCN;
            }else if (strSysLanguage.ToLower() == PARAM_ARGV_VALUE_EN.ToLower()){
                strAppLanguage = PARAM_ARGV_VALUE_EN;
            }else{
                strAppLanguage = PARAM_ARGV_VALUE_EN;
            }
            // After the branches above, the culture is always built from one of the three listed
            // names.
            System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(strAppLanguage);
        }

        public static string
        UR_GetStringFromResource(string strKey)
        {
            // The short overloads use strAppLanguage, so UR_SetAppLanguage must run first. Before
            // that, strAppLanguage is empty and the lookup key ends in a bare dot.
            return UR_GetStringFromResource(strKey, new string[]{}, strAppLanguage);
        }

        public static string
        UR_GetStringFromResource(string strKey, string strParam0)
        {
            return UR_GetStringFromResource(strKey, new string[]{strParam0}, strAppLanguage);
        }

        public static string
        UR_GetStringFromResource(string strKey, string strParam0, string strParam1)
        {
            return UR_GetStringFromResource(strKey, new string[] { strParam0, strParam1 }, strAppLanguage);
        }

        public static string
        UR_GetStringFromResource(string strKey, string[] strArrParam, string strLanguage)
        {
            string strRlt = string.Empty;
            try
            {
                // A lookup key is the text key plus the language suffix; for example, Title with
                // zh-TW gives Title.zh-TW.
                string strResourceKeyName = strKey + @"." + strLanguage;
                //The string saved in resource file, their end character ch0x0d never been auto-removed.
                strRlt = Resources.ResourceManager.GetString(strResourceKeyName);
                // Turns literal backslash-n and backslash-t sequences stored in the resource into
                // real newline and tab characters.
                strRlt = strRlt.Replace(@"\n", "\n");
                strRlt = strRlt.Replace(@"\t", "\t");
                if (strArrParam.Length > 0)
                {
                    // Formatting runs only when parameters are given, so text containing braces
                    // but called without parameters is returned unchanged.
                    strRlt = string.Format(strRlt, strArrParam);
                }
            }
            catch
            {
                // A missing key or a format error yields an empty string instead of an exception.
                // For a missing key, GetString returns null and the Replace call then throws.
                strRlt = string.Empty;
            }
            return strRlt;
        }

    }
}
