/*
 * Encrypts and decrypts byte arrays and whole files with DES, using the ASCII bytes of two
 * caller-supplied strings as key and IV. All four methods build the cipher the same way and push
 * the data through a CryptoStream in write mode over a memory or file stream. The byte methods
 * report failure by returning null, and the file methods by returning a negative status code.
 * Every step is logged before and after through AR_Logger.
 */
using System;
using System.Security.Cryptography;
using System.IO;

using FontManagerClient.App_Code.Engine;

namespace FontManagerClient.App_Code.Lib
{
    /// <summary>
    /// The same strings must be passed for encryption and decryption, and each must give exactly 8
    /// ASCII bytes. Otherwise the DES Key or IV setter throws and the method's catch handles it.
    /// </summary>
    class AR_Encryptor
    {

        /// <summary>
        /// Returns the ciphertext, or null if anything throws, such as a null or wrong-length key
        /// string or a null source array. The error is logged, not rethrown.
        /// </summary>
        public static byte[] EN_EncryptBytes(byte[] srcBytes, string pkey, string ukey)
        {
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib + 1, "EN: Encrypt bytes: Start");

            byte[] byResult = null;
            try
            {
                // With the provider's default CBC mode and PKCS7 padding, the output is the input
                // rounded up to the next 8-byte block, with a full block added when already
                // aligned: 13 bytes become 16, and 16 bytes become 24.
                DESCryptoServiceProvider des = new DESCryptoServiceProvider();
                byte[] key = System.Text.Encoding.ASCII.GetBytes(pkey);
                byte[] iv = System.Text.Encoding.ASCII.GetBytes(ukey);
                des.Key = key;
                des.IV = iv;

                using (MemoryStream ms = new MemoryStream())
                {
                    using (CryptoStream cs = new CryptoStream(ms, des.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        cs.Write(srcBytes, 0, srcBytes.Length);
                        // FlushFinalBlock writes the padded last block; without it the final
                        // partial block would be missing from the stream.
                        cs.FlushFinalBlock();
                    }
                    // Disposing the CryptoStream also closes the MemoryStream, but ToArray still
                    // returns its contents after close, so reading it here is fine.
                    byResult = ms.ToArray();
                }
            }
            catch
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib + 1, "EN: Encrypt bytes: Exception");
            }

            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib + 1, "EN: Encrypt bytes: Done");
            return byResult;
        }

        /// <summary>
        /// Reverses EN_EncryptBytes. If the key, IV or padding do not match, FlushFinalBlock throws
        /// and null is returned. AR_ServerConfig relies on that null to fail its load.
        /// </summary>
        public static byte[] EN_DecryptBytes(byte[] srcBytes, string pkey, string ukey)
        {
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib + 1, "EN: Decrypt bytes: Start");

            byte[] byResult = null;
            try
            {
                DESCryptoServiceProvider des = new DESCryptoServiceProvider();
                byte[] key = System.Text.Encoding.ASCII.GetBytes(pkey);
                byte[] iv = System.Text.Encoding.ASCII.GetBytes(ukey);
                des.Key = key;
                des.IV = iv;

                using (MemoryStream ms = new MemoryStream())
                {
                    using (CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(), CryptoStreamMode.Write))
                    {
                        cs.Write(srcBytes, 0, srcBytes.Length);
                        cs.FlushFinalBlock();
                    }
                    byResult = ms.ToArray();
                }
            }
            catch
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib + 1, "EN: Decrypt bytes: Exception");
            }

            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib + 1, "EN: Decrypt bytes: Done");
            return byResult;
        }

        /// <summary>
        /// Returns 0 on success, -1 for an empty path, -2 if the source is missing, -3 if the
        /// destination already exists, and -4 for any exception. An existing destination is never
        /// overwritten.
        /// </summary>
        public static int EN_EncryptFile(string srcFilePath, string dstFilePath, string pkey, string ukey)
        {
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib + 1, "EN: Encrypt file: Start");

            try
            {
                if (string.IsNullOrEmpty(srcFilePath) || string.IsNullOrEmpty(dstFilePath))
                {
                    AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib + 1, "EN: Encrypt file: Invalid input");
                    return -1;
                }
                if (File.Exists(srcFilePath) == false)
                {
                    AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib + 1, "EN: Encrypt file: File not found");
                    return -2;
                }
                // Because this check returns first, the delete in the catch below does not remove
                // a file that existed before the call.
                if (File.Exists(dstFilePath) == true)
                {
                    AR_Logger.LG_AddLog(AR_Logger.LogLevel.WARNI, AR_Logger.intSpaceLib + 1, "EN: Encrypt file: Dst file already exists, encryption failed");
                    return -3;
                }
                DESCryptoServiceProvider des = new DESCryptoServiceProvider();
                byte[] key = System.Text.Encoding.ASCII.GetBytes(pkey);
                byte[] iv = System.Text.Encoding.ASCII.GetBytes(ukey);
                des.Key = key;
                des.IV = iv;

                using (FileStream fsSrc = new FileStream(srcFilePath, FileMode.Open, FileAccess.Read))
                {
                    using (FileStream fsDst = new FileStream(dstFilePath, FileMode.Create, FileAccess.Write))
                    {
                        // The whole source is read into memory in one buffer sized to the file
                        // length, so memory use grows with file size.
                        byte[] srcBytes = new byte[fsSrc.Length];
                        fsSrc.Read(srcBytes, 0, srcBytes.Length);

                        // Disposing the CryptoStream flushes into and closes fsDst before the
                        // outer using closes it again.
                        using (CryptoStream cs = new CryptoStream(fsDst, des.CreateEncryptor(), CryptoStreamMode.Write))
                        {
                            cs.Write(srcBytes, 0, srcBytes.Length);
                            cs.FlushFinalBlock();
                        }
                    }
                }
            }
            catch
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib + 1, "EN: Encrypt file: Exception");
                // Removes any partial output. The inner catch keeps a failed delete from replacing
                // the -4 result.
                try { File.Delete(dstFilePath); } catch { }
                return -4;
            }

            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib + 1, "EN: Encrypt file: Done");
            return 0;
        }

        /// <summary>
        /// Same checks and return codes as EN_EncryptFile. On success the decrypted output is also
        /// marked Hidden and System.
        /// </summary>
        public static int EN_DecryptFile(string strSrcFilePath, string strDstFilePath, string pkey, string ukey)
        {
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib + 1, "EN: Decrypt file: Start");

            try
            {
                if (string.IsNullOrEmpty(strSrcFilePath) || string.IsNullOrEmpty(strDstFilePath))
                {
                    AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib + 1, "EN: Decrypt file: Invalid input, decryption failed.");
                    return -1;
                }
                if (File.Exists(strSrcFilePath) == false)
                {
                    AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib + 1, "EN: Decrypt file: Src file not exists, decryption failed");
                    return -2;
                }
                if (File.Exists(strDstFilePath))
                {
                    AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib + 1, "EN: Decrypt file: Dst file already exists.");
                    return -3;
                }
                DESCryptoServiceProvider des = new DESCryptoServiceProvider();
                byte[] key = System.Text.Encoding.ASCII.GetBytes(pkey);
                byte[] iv = System.Text.Encoding.ASCII.GetBytes(ukey);
                des.Key = key;
                des.IV = iv;

                using (FileStream fsFront = new FileStream(strSrcFilePath, FileMode.Open, FileAccess.Read))
                {
                    using (FileStream fsBack = new FileStream(strDstFilePath, FileMode.Create, FileAccess.Write))
                    {
                        byte[] byFront = new byte[fsFront.Length];
                        fsFront.Read(byFront, 0, byFront.Length);

                        using (CryptoStream cs = new CryptoStream(fsBack, des.CreateDecryptor(), CryptoStreamMode.Write))
                        {
                            cs.Write(byFront, 0, byFront.Length);
                            cs.FlushFinalBlock();
                        }
                    }
                }

                // This runs only after both using blocks have closed the files. If setting
                // attributes throws, the catch deletes the finished output and returns -4.
                File.SetAttributes(strDstFilePath, FileAttributes.Hidden | FileAttributes.System);
            }
            catch
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib + 1, "EN: Decrypt file: Exception 2");
                try { File.Delete(strDstFilePath); } catch { }
                return -4;
            }

            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib + 1, "EN: Decrypt file: Done");
            return 0;
        }

    }
}
