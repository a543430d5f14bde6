/*
 * Downloads a URL to a local file through a temporary sibling file, and can separately query a
 * file's size with an HTTP HEAD request. DL_GetFile streams the response into the destination path
 * plus "_tmp". On abort or error it deletes that file; otherwise it swaps the file into place. It
 * reports the outcome as one of the DL_ string codes. The public fields are instance state shared
 * with callers: DL_GetFileSize writes lngTotalSize, DL_GetFile resets and advances
 * longDownloadedSize, and booDownloadAbort is polled in the read loop so code on another thread
 * can stop a download.
 */
using System;
using System.Net;
using System.IO;

namespace FontManagerClient
{
    public class ARAP_Downloader
    {
        /// <summary>
        /// Results are compared by value, and DL_GetFile returns exactly one of these five codes on
        /// every path.
        /// </summary>
        public static readonly string ERRORCODE_OK = "DL_0";
        public static readonly string ERRORCODE_FAILED_UserCanceled = "DL_1";
        public static readonly string ERRORCODE_FAILED_UserCanceledButCannotDeleteTmpFile = "DL_2";
        public static readonly string ERRORCODE_FAILED_Exception = "DL_3";
        public static readonly string ERRORCODE_FAILED_ExceptionButCannotDeleteTmpFile = "DL_4";

        //Download Setting
        public long longDownloadedSize = 0;
        public long lngTotalSize = 0;
        public bool booDownloadAbort = false;

        /// <summary>
        /// Returns 0 on success and -1 on a malformed URL or any request failure. The size itself
        /// is delivered only through lngTotalSize, which keeps its previous value when the call
        /// fails.
        /// </summary>
        public int DL_GetFileSize(string strSrcFileUrl)
        {
            HttpWebRequest httpWebReq;
            try
            {
                httpWebReq = (HttpWebRequest)WebRequest.Create(new Uri(strSrcFileUrl));
                httpWebReq.Timeout = ARAP_WebApi.HTTP_SETTING_VALUE_TimeoutMillisecond;
                // HEAD asks for headers only, so the length comes from the Content-Length header
                // without transferring the body.
                httpWebReq.Method = ARAP_WebApi.HTTP_METHOD_HEAD;
            }
            catch
            {
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, "DL: Failed to download file. Not A legal URL" + "\r\n");
                return -1;
            }
            try
            {
                using (WebResponse response = httpWebReq.GetResponse())
                {
                    lngTotalSize = (int)response.ContentLength;
                    response.Close();
                }
            }
            catch (Exception ex)
            {
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI, "DL: Get file size failed, ex = " + ex.Message + "\r\n");
                return -1;
            }

            return 0;
        }

        /// <summary>
        /// Blocks the caller until the transfer ends. longFileSize only sizes the read buffer, and
        /// f_returnProgress decides whether longDownloadedSize tracks the bytes written.
        /// </summary>
        public string DL_GetFile(string strSrcFileUrl, string strDstFilePath, long longFileSize, bool f_returnProgress)
        {
            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, "DL: Download start" + "\r\n");

            string strDstTmpFilePath = strDstFilePath + "_tmp";
            // Cleared on entry so that an abort requested for an earlier download does not cancel
            // this one.
            booDownloadAbort = false;

            // A known size makes the buffer hold the whole file, so 2048 gives a 2048-byte buffer;
            // zero or a negative size falls back to 400000 bytes.
            long lngBufferSize = (longFileSize <= 0) ? 400000 : longFileSize;

            Uri uriT;
            try
            {
                uriT = new Uri(strSrcFileUrl);
            }
            catch
            {
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, "DL: Failed to download file. Not A legal URL" + "\r\n");
                return ERRORCODE_FAILED_Exception;
            }

            try
            {
                int intDownloadedSize = 0;
                //get http response stream from specific URL
                using (WebClient client = new WebClient())
                using (Stream strmNet = client.OpenRead(uriT))
                using (Stream strmFile = new FileStream(strDstTmpFilePath, FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    longDownloadedSize = 0;
                    Int32 intReadNumber = 0;
                    Byte[] bytBuffer = new Byte[lngBufferSize];
                    //read from stream, repeat until no more data
                    while ((intReadNumber = strmNet.Read(bytBuffer, 0, bytBuffer.Length)) > 0)
                    {
                        // Checked after a read but before the write, so the chunk just read is
                        // dropped once an abort is seen.
                        if (booDownloadAbort)
                        {
                            break;
                        }

                        //write file
                        strmFile.Write(bytBuffer, 0, intReadNumber);
                        intDownloadedSize += intReadNumber;

                        if (f_returnProgress)
                        {
                            // Stays 0 for the whole transfer when progress is not requested, since
                            // it was reset above.
                            longDownloadedSize += intReadNumber;
                        }
                    }
                    //close stream
                    strmFile.Close();
                    strmNet.Close();
                }

                // Checked after the using block has disposed the streams, because the temporary
                // file cannot be deleted while the FileStream holds it with FileShare.None.
                if (booDownloadAbort)
                {
                    ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, "DL: Download aborted." + "\r\n");

                    try
                    {
                        File.Delete(strDstTmpFilePath);
                    }
                    catch (Exception ex)
                    {
                        ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, "DL: Failed to delete imcomplete downloaded file, ex = " + ex.Message + "\r\n");
                        return ERRORCODE_FAILED_UserCanceledButCannotDeleteTmpFile;
                    }

                    return ERRORCODE_FAILED_UserCanceled;
                }
                else
                {
                    //replace file on download folder
                    if (File.Exists(strDstFilePath))
                    {
                        // Replace swaps the finished file over the existing destination and keeps
                        // no backup. Move is used otherwise, since Replace needs the destination
                        // to exist. Any exception here falls to the catch below, which removes the
                        // temporary file.
                        File.Replace(strDstTmpFilePath, strDstFilePath, null);
                    }
                    else
                    {
                        File.Move(strDstTmpFilePath, strDstFilePath);
                    }    
                }
            }
            catch (Exception ex)
            {
                // Reached on failures in opening the URL, creating the temporary file, reading,
                // writing, or the final replace or move.
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, "DL: Download " + strSrcFileUrl + " failed, ex = " + ex.Message + "\r\n");
                try
                {
                    File.Delete(strDstTmpFilePath);
                }
                catch (Exception ex2)
                {
                    ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, "DL: Failed to delete imcomplete downloaded file, ex = " + ex2.Message + "\r\n");
                    return ERRORCODE_FAILED_ExceptionButCannotDeleteTmpFile;
                }

                return ERRORCODE_FAILED_Exception;
            }

            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, "DL: Download done" + "\r\n");
            return ERRORCODE_OK;
        }
    }
}
