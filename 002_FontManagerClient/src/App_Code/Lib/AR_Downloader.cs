/*
 * Downloads a file over HTTP into a local path and can first query its size with a separate
 * request. Progress and cancellation go through public static fields rather than parameters, so
 * every caller shares them: another caller can set f_DownloadAbort to stop a running download.
 * longDownloadSize is only incremented here when longTotalSize is nonzero; neither field is reset
 * by this class.
 */
using System;
using System.IO;
using System.Net;

namespace FontManagerClient.App_Code.Lib
{
    class AR_Downloader
    {
        /// <summary>
        /// Running count of bytes written during a download, added to only when progress was
        /// requested and longTotalSize is nonzero.
        /// </summary>
        public static long longDownloadSize;
        public static long longTotalSize;
        /// <summary>
        /// Polled after each read in DL_GetFile; DL_GetFile sets it back to false when it starts.
        /// </summary>
        public static bool f_DownloadAbort = false;

        /// <summary>
        /// Returns the response's ContentLength cast to int on success and -1 when the request
        /// throws, after logging the outcome either way.
        /// </summary>
        public static int DL_GetFileSize(String strSrcFileUrl)
        {
            Uri uriFileUrl = new Uri(strSrcFileUrl);
            int iFileSize = 0;

            try
            {
                HttpWebRequest httpWebRequest = (HttpWebRequest)HttpWebRequest.Create(uriFileUrl);
                // Timeout is in milliseconds, so the request gives up after ten seconds.
                httpWebRequest.Timeout = 10000;

                HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                httpWebResponse.Close();
                iFileSize = (int)httpWebResponse.ContentLength;
            }
            catch (Exception exp)
            {
                Engine.AR_Logger.LG_AddLog(Engine.AR_Logger.LogLevel.ERROR, Engine.AR_Logger.intSpaceLib,
                    "DL: Get file size failed, ex = " + exp.Message);
                return -1;
            }

            Engine.AR_Logger.LG_AddLog(Engine.AR_Logger.LogLevel.INFOR, Engine.AR_Logger.intSpaceLib,
                    "DL: Get file size succeed, file size = " + iFileSize);
            return iFileSize;
        }

        /// <summary>
        /// Returns 0 when the download completes. It returns -1 when aborted with the partial file
        /// deleted and -2 when aborted but the deletion failed. It returns -3 when an exception
        /// occurred and the file was deleted, and -4 when the deletion also failed.
        /// </summary>
        public static int DL_GetFile(String strSrcFileUrl, String strDstFilePath, long longFileSize, bool f_returnProgress)
        {
            long longBufSize = longFileSize;
            // With an unknown size, for example 0, the read buffer falls back to 4000 bytes;
            // otherwise one buffer the size of the whole file is allocated.
            if (longFileSize <= 0)
            {
                longBufSize = 4000;
            }
            Uri uriFileUrl = new Uri(strSrcFileUrl);

            Engine.AR_Logger.LG_AddLog(Engine.AR_Logger.LogLevel.INFOR, Engine.AR_Logger.intSpaceLib,
                    "DL: Download start");

            f_DownloadAbort = false;
            try
            {
                int iReadLength = 0;
                using (WebClient myWebClient = new WebClient())
                {
                    using (Stream s = myWebClient.OpenRead(uriFileUrl))
                    {
                        using (Stream fs = new FileStream(strDstFilePath, FileMode.Create, FileAccess.Write, FileShare.None))
                        {
                            int bytesRead = 0;
                            byte[] bufRead = new byte[longBufSize];
                            // The abort check comes after the read, so the chunk read when the
                            // abort is seen is discarded, not written.
                            while ((bytesRead = s.Read(bufRead, 0, bufRead.Length)) > 0)
                            {
                                if (f_DownloadAbort)
                                {
                                    break;
                                }


                                fs.Write(bufRead, 0, bytesRead);
                                iReadLength = iReadLength + bytesRead;
                                if (f_returnProgress && (longTotalSize != 0))
                                {
                                    longDownloadSize += bytesRead;
                                }
                            }
                            fs.Close();
                        }
                        s.Close();
                    }
                }
                // The file streams are already disposed at this point, which lets File.Delete
                // remove the partial file.
                if (f_DownloadAbort)
                {
                    Engine.AR_Logger.LG_AddLog(Engine.AR_Logger.LogLevel.INFOR, Engine.AR_Logger.intSpaceLib,
                        "DL: Download aborted");
                    try
                    {
                        File.Delete(strDstFilePath);
                    }
                    catch (Exception eault)
                    {
                        Engine.AR_Logger.LG_AddLog(Engine.AR_Logger.LogLevel.ERROR, Engine.AR_Logger.intSpaceLib,
                            "DL: Failed to delete imcomplete downloaded file, ex = " + eault.Message);
                        return -2;
                    }

                    return -1;
                }
            }
            catch (Exception exp)
            {
                Engine.AR_Logger.LG_AddLog(Engine.AR_Logger.LogLevel.ERROR, Engine.AR_Logger.intSpaceLib,
                    "DL: Download failed, ex = " + exp.Message);
                try
                {
                    File.Delete(strDstFilePath);
                }
                catch (Exception eault)
                {
                    Engine.AR_Logger.LG_AddLog(Engine.AR_Logger.LogLevel.ERROR, Engine.AR_Logger.intSpaceLib,
                        "DL: Failed to delete imcomplete downloaded file, ex = " + eault.Message);
                    return -4;
                }
                
                return -3;
            }

            Engine.AR_Logger.LG_AddLog(Engine.AR_Logger.LogLevel.INFOR, Engine.AR_Logger.intSpaceLib,
                    "DL: Download done");
            return 0;
        }
    }
}
