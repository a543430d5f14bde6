/*
 * Supports an updater with static helpers. updaterInit reads name=value lines from a config file
 * in the application directory into shared static fields, then builds the package file path and
 * the extract directory path from them. The other methods download a URL to a file, unpack an
 * archive through AR_Compression, kill a process by name, move a directory tree's files into
 * another directory, and launch the main executable with "-updateSuccess". Each method returns 0
 * on success and a negative code on failure instead of throwing, so callers must check the result.
 */
namespace FontManagerUpdater
{
	using System;
	using System.Text;
	using System.IO;
	using System.Net;
	using System.Windows.Forms;

	class AR_Global
	{

		public static string strAppName = "FontManagerClient";
		public static string strAppFileName = "FontManagerClient.exe";

		public static string strUpdatePackFilePath = string.Empty;
		public static string strUpdatePackExtractDirPathN = string.Empty;

		/// <summary>
		/// Starts as the startup directory, and the config file is read from there. An AppDirN
		/// entry can then replace it, and later paths use the new value.
		/// </summary>
		public static string strAppDirN = Application.StartupPath;
		public static string strUpdatePackFileName = string.Empty;
		public static string strUpdatePackExtractDirName = string.Empty;
		public static string strUpdatePackUrl = string.Empty;
		public static string strUpdaterFileName = string.Empty;
		public static string strUserConfigFileName = "userConfig.txt";
		public static string strUserFontConfigFileName = string.Empty;


		/// <summary>
		/// Returns -1 on any exception, such as a missing config file. Fields set before the
		/// failure keep their new values.
		/// </summary>
		public static int updaterInit()
		{
			try
			{
				//read user config file
				string[] strVarList = File.ReadAllLines(strAppDirN + "//" + strUserConfigFileName, System.Text.Encoding.UTF8);
				for (int varCount = 0; varCount < strVarList.Length; ++varCount)
				{
					//find '=' and seperate name and value
					int sep_index = strVarList[varCount].IndexOf("=");
					// Lines without '=' are skipped, and unknown names are ignored. If a name
					// repeats, the last value wins.
					if (sep_index < 0)
					{
						continue;
					}
					// Splits at the first '=' only, so "A=b=c" gives name "A" and value "b=c".
					string strVarName = (strVarList[varCount]).Substring(0, sep_index);
					string strVarValue = (strVarList[varCount]).Substring(sep_index + 1, (strVarList[varCount]).Length - sep_index - 1);

					//if var name exists
					if (false == string.IsNullOrEmpty(strVarName))
					{
						if (string.Equals(strVarName, "AppDirN"))
						{
							strAppDirN = strVarValue;
						}
						else if (string.Equals(strVarName, "UpdatePackFileName"))
						{
							strUpdatePackFileName = strVarValue;
						}
						else if (string.Equals(strVarName, "UpdatePackExtractDirName"))
						{
							strUpdatePackExtractDirName = strVarValue;
						}
						else if (string.Equals(strVarName, "UpdatePackUrl"))
						{
							strUpdatePackUrl = strVarValue;
						}
						else if (string.Equals(strVarName, "UpdaterFileName"))
						{
							strUpdaterFileName = strVarValue;
						}
						else if (string.Equals(strVarName, "UserConfigFileName"))
						{
							// The config file has already been read at this point, so the new name
							// only affects later reads.
							strUserConfigFileName = strVarValue;
						}
						else if (string.Equals(strVarName, "UserFontConfigFileName"))
						{
							strUserFontConfigFileName = strVarValue;
						}
					}
				}

				//update file path
				strUpdatePackFilePath = strAppDirN + "\\" + strUpdatePackFileName;
				strUpdatePackExtractDirPathN = strAppDirN + "\\" + strUpdatePackExtractDirName;

			}
			catch (System.Exception ex)
			{
				return -1;
			}

			return 0;
		}



		/// <summary>
		/// The Uri is built outside the try block, so a malformed URL throws instead of returning
		/// -2. The destination file is created or truncated before any bytes arrive.
		/// </summary>
		public static int AR_downloadFileFromNetwork( string strSrcFileUrl, string strDstFilePath )
		{
			//input source file path
			Uri src_file_uri = new Uri(strSrcFileUrl);

			//download new package file, overwriting an old one if it exists
			try
			{
				using (WebClient webClient = new WebClient())
				{
					using (Stream fileStream = webClient.OpenRead(src_file_uri))
					{
						using (Stream packStream = new FileStream(strDstFilePath, FileMode.Create, FileAccess.Write, FileShare.None))
						{
							//init
							int bufferSize = 4096;
							byte[] buffer = new byte[bufferSize];
							int read = 0;
							int download_size_krt = 0;
							int download_size_report_former = 0;
							// 4096 * 100 / 4 - 1 = 102399, so progress is printed each time more
							// than 102399 bytes have arrived since the last report, roughly every
							// 100 KB.
							int download_size_report_interval = bufferSize * 100 / 4 - 1;

							//read
							while ((read = fileStream.Read(buffer, 0, buffer.Length)) > 0)
							{
								packStream.Write(buffer, 0, read);
								download_size_krt += read;

								if ((download_size_krt - download_size_report_former) > download_size_report_interval)
								{
									Console.WriteLine("        downloading... " + download_size_krt.ToString() + " Bytes");
									download_size_report_former = download_size_krt;
								}
							}

							//close
							packStream.Close();
						}

						//close
						fileStream.Close();
					}
				}
			}
			catch (System.Exception ex)
			{
				return -2;
			}

			return 0;
		}



		public static int AR_Decompress(string strSrcZipFilePath, string strDstFileDirN)
		{
			return AR_Compression.Decompress(strSrcZipFilePath, strDstFileDirN);
		}



		/// <summary>
		/// Only the first matching process is killed. Finding no match counts as success and
		/// returns 0.
		/// </summary>
		public static int AR_KillProcess(string strAppName)
		{
			//kill app exe before updater
			try
			{
				System.Diagnostics.Process[] UiProceseses = System.Diagnostics.Process.GetProcessesByName(strAppName);
				if (UiProceseses.Length <= 0)
				{
					Console.WriteLine("No Process Running");
					return 0;
				}

				UiProceseses[0].Kill();
			}
			catch (System.Exception ex)
			{
				return -1;
			}

			return 0;
		}



		public static int AR_CopyAllFilesInDirectory(string strSrcDirN, string strDstDirN)
		{
			//alert src dir not exists
			if (false == Directory.Exists(strSrcDirN))
			{
				return -1;
			}

			//copy files in src dir to dst dir and delete src dir
			try
			{
				string[] files = Directory.GetFiles(strSrcDirN, "*", SearchOption.AllDirectories);
				foreach (string ffile in files)
				{
					//relative src file path and dir
					string rel_src_file = ffile.Substring(strSrcDirN.Length + 1);
					string rel_src_dir = string.Empty;

					//if rel src file path have dir
					int find_index = rel_src_file.LastIndexOf('\\');
					// Files at the top level have no folder part and need no directory created.
					if (find_index > 0)
					{
						rel_src_dir = rel_src_file.Substring(0, find_index);

						//if dst dir not exists
						Directory.CreateDirectory(strDstDirN + "\\" + rel_src_dir);
					}

					string file_src_file = strSrcDirN + "\\" + rel_src_file;
					string file_dst_file = strDstDirN + "\\" + rel_src_file;
					File.Copy(file_src_file, file_dst_file, true);
				}

				Directory.Delete(strSrcDirN, true);
			}
			catch (System.Exception ex)
			{
				return -2;
			}

			return 0;
		}



		/// <summary>
		/// Uses strAppDirN, so an AppDirN value read by updaterInit changes which executable
		/// starts.
		/// </summary>
		public static int AR_StartMainExe()
		{
			//start main exe for finish update
			try
			{
				System.Diagnostics.Process wwProcess = new System.Diagnostics.Process();
				wwProcess.StartInfo.FileName = strAppDirN + "\\" + strAppFileName;
				wwProcess.StartInfo.Arguments = "-updateSuccess";
				wwProcess.Start();
			}
			catch (System.Exception ex)
			{
				return -1;
			}

			return 0;
		}

	}
}
