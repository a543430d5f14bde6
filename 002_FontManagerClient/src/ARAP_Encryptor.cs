/*
 * Encrypts and decrypts byte arrays and whole files with DES, using the ASCII bytes of two strings
 * as key and IV. Each method builds a fresh DES provider from pkey and ukey, pushes the data
 * through a write-mode CryptoStream and reports failure without throwing. The byte methods return
 * an empty array on failure, the file methods return one of the EN_ codes, and each failure logs a
 * warning through ARAP_Logger. A file written by EN_DecryptFile is marked Hidden and System, and a
 * failed decryption deletes the output it created. Data must be decrypted with the same pkey and
 * ukey that encrypted it.
 */
using System.Linq;
using System.Text;
using System.IO;
using System.Security.Cryptography;

namespace FontManagerClient
{
    /// <summary>
    /// Holds no state; every member is static.
    /// </summary>
    public class ARAP_Encryptor
    {
        /// <summary>
        /// Result codes of the file methods, returned as strings: EN_0 is success, and each other
        /// code names the check that stopped the call. The checks run in the order paths, source,
        /// destination, then any exception.
        /// </summary>
        public static readonly string ERRORCODE_OK                        = "EN_0";
        public static readonly string ERRORCODE_FAILED_PathIncorrect      = "EN_1";
        public static readonly string ERRORCODE_FAILED_SrcFileNotExists   = "EN_2";
        public static readonly string ERRORCODE_FAILED_DstFileNotExists   = "EN_3";
        public static readonly string ERRORCODE_FAILED_Exception          = "EN_4";

        // ===============================================================================================================
        public static byte[] EN_EncryptBytes(byte[] srcBytes, string pkey, string ukey)
        {
            byte[] encryptedBytes = null;
            try
            {
                // The provider's defaults are CBC mode and PKCS7 padding, so output is a whole
                // number of 8-byte blocks. A 20-byte input yields 24 bytes, and a 16-byte input
                // also grows to 24 because a full padding block is added.
                DESCryptoServiceProvider des = new DESCryptoServiceProvider();
                // Key and IV are the ASCII bytes of the strings, so each must be exactly 8
                // characters. Any other length makes the setter throw, which lands in the catch
                // and yields an empty array. Non-ASCII characters are encoded as '?'.
                byte[] inputByteArray   = Encoding.ASCII.GetBytes(pkey);
                byte[] bIV              = Encoding.ASCII.GetBytes(ukey);

                des.Key = inputByteArray;
                des.IV  = bIV;
                using (MemoryStream ms = new MemoryStream())
                using (CryptoStream cs = new CryptoStream(ms, des.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    cs.Write(srcBytes, 0, srcBytes.Length);
                    // The padded final block is written only on FlushFinalBlock, so ToArray must
                    // come after it or the last block would be missing.
                    cs.FlushFinalBlock();
                    encryptedBytes = ms.ToArray();
                }

            }
            catch
            {
                // An empty array is the failure signal; a successful encryption produces at least
                // 8 bytes, even for empty input.
                encryptedBytes = new byte[0];
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI, $"EN: Enc error\r\n");
            }

            return encryptedBytes;
        }



        /// <summary>
        /// Reverses EN_EncryptBytes when given the same pkey and ukey.
        /// </summary>
        public static byte[] EN_DecryptBytes(byte[] srcBytes, string pkey, string ukey)
        {
            byte[] decryptedBytes = null;
            try
            {
                DESCryptoServiceProvider des = new DESCryptoServiceProvider();
                byte[] inputByteArray   = Encoding.ASCII.GetBytes(pkey);
                byte[] bIV              = Encoding.ASCII.GetBytes(ukey);

                des.Key = inputByteArray;
                des.IV  = bIV;
                using (MemoryStream ms = new MemoryStream())
                using (CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(), CryptoStreamMode.Write))
                {
                    cs.Write(srcBytes, 0, srcBytes.Length);
                    // FlushFinalBlock checks and strips the PKCS7 padding. An input whose length
                    // is not a multiple of 8 throws here, and so does a wrong key or IV in most
                    // cases, giving an empty array instead of output.
                    cs.FlushFinalBlock();
                    decryptedBytes = ms.ToArray();
                }
            }
            catch
            {
                decryptedBytes = new byte[0];
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI, $"EN: Dec error\r\n");
            }
            return decryptedBytes;
        }



        /// <summary>
        /// Encrypts srcFilePath into a new file at dstFilePath and returns an EN_ code instead of
        /// throwing.
        /// </summary>
        public static string EN_EncryptFile(string srcFilePath, string dstFilePath, string pkey, string ukey)
        {
            try
            {
                // The first failing check decides the code: an empty path gives EN_1, a missing
                // source EN_2, an existing destination EN_3.
                if ( (string.IsNullOrEmpty(srcFilePath))
                  || (string.IsNullOrEmpty(dstFilePath)))
                {
                    ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI, $"EN: Path incorrect.\r\n");
                    return ERRORCODE_FAILED_PathIncorrect;
                }

                if (File.Exists(srcFilePath) != true)
                {
                    ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI, $"EN: Src file not found\r\n");
                    return ERRORCODE_FAILED_SrcFileNotExists;
                }

                // The destination must not exist yet. An existing file is refused with EN_3 and
                // left untouched, so callers must delete or rename it first.
                if (File.Exists(dstFilePath) == true)
                {
                    ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI, $"EN: Dst file not found\r\n");
                    return ERRORCODE_FAILED_DstFileNotExists;
                }

                DESCryptoServiceProvider des = new DESCryptoServiceProvider();
                byte[] inputByteArray = Encoding.ASCII.GetBytes(pkey);
                byte[] bIV = Encoding.ASCII.GetBytes(ukey);
                des.Key = inputByteArray;
                des.IV = bIV;

                using (FileStream streamFileIn = new FileStream(srcFilePath, FileMode.Open, FileAccess.Read))
                using (FileStream streamFileOut = new FileStream(dstFilePath, FileMode.Create, FileAccess.Write))
                {
                    // The whole source file is read into one buffer, so memory use equals the file
                    // size; it is then passed to the encryptor in a single write.
                    byte[] rgbKey = new byte[streamFileIn.Length];
                    streamFileIn.Read(rgbKey, 0, rgbKey.Length);

                    using (CryptoStream cryptStreamEncr = new CryptoStream(streamFileOut, des.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        cryptStreamEncr.Write(rgbKey, 0, rgbKey.Length);
                        cryptStreamEncr.FlushFinalBlock();
                    }
                }
            }
            catch
            {
                // Any exception, including a wrong key or IV length or an I/O error, is reported
                // as EN_4.
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI, $"EN: Enc file error\r\n");
                return ERRORCODE_FAILED_Exception;
            }

            return ERRORCODE_OK;
        }

        // ===============================================================================================================
        public static string EN_DecryptFile(string strSrcFilePath, string strDstFilePath, string pkey, string ukey)
        {
            // Set only once both file streams are open, so the cleanup below deletes the
            // destination only after this call has created it.
            bool dstCreated = false;
            try
            {
                if ( (string.IsNullOrEmpty(strSrcFilePath))
                  || (string.IsNullOrEmpty(strDstFilePath)))
                {
                    ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI, $"EN: Path incorrect.\r\n");
                    return ERRORCODE_FAILED_PathIncorrect;
                }

                if (File.Exists(strSrcFilePath) != true)
                {
                    ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI, $"EN: Src file not found\r\n");
                    return ERRORCODE_FAILED_SrcFileNotExists;
                }

                // As in EN_EncryptFile, an existing destination returns EN_3 and is not
                // overwritten.
                if (File.Exists(strDstFilePath) == true)
                {
                    ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI, $"EN: Dst file not found\r\n");
                    return ERRORCODE_FAILED_DstFileNotExists;
                }

                DESCryptoServiceProvider des = new DESCryptoServiceProvider();
                byte[] inputByteArray = Encoding.ASCII.GetBytes(pkey);
                byte[] bIV = Encoding.ASCII.GetBytes(ukey);
                des.Key = inputByteArray;
                des.IV = bIV;

                using (FileStream streamFileIn = new FileStream(strSrcFilePath, FileMode.Open, FileAccess.Read))
                using (FileStream streamFileOut = new FileStream(strDstFilePath, FileMode.Create, FileAccess.Write))
                {
                    // The Hidden and System attributes are applied after these using blocks have
                    // closed the output. They replace every other attribute of the file.
                    dstCreated = true;
                    byte[] rgbKey = new byte[streamFileIn.Length];
                    streamFileIn.Read(rgbKey, 0, rgbKey.Length);

                    using (CryptoStream cryptStreamEncr = new CryptoStream(streamFileOut, des.CreateDecryptor(), CryptoStreamMode.Write))
                    {
                        cryptStreamEncr.Write(rgbKey, 0, rgbKey.Length);
                        cryptStreamEncr.FlushFinalBlock();
                    }
                }

                // 解密後, 將檔案設為 System & Hidden 
                File.SetAttributes(strDstFilePath, FileAttributes.Hidden | FileAttributes.System);
            }
            catch
            {
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI, $"EN: Dec file error\r\n");
                // Also covers a failure of SetAttributes after the file was written. The delete
                // has its own empty catch, so a failed delete still ends in EN_4 rather than an
                // exception.
                if (dstCreated)
                {
                    try { File.Delete(strDstFilePath); } catch { }
                }
                return ERRORCODE_FAILED_Exception;
            }

            return ERRORCODE_OK;
        }

    }
    
}
