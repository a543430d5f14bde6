/*
 * Builds, writes and checks an encrypted user-and-device stamp in name record 13 of decrypted font
 * files, using functions in the native library n13.dll. NI_ReplaceNameId13 packs member, date and
 * device fields with an auth-mode byte and a checksum. It encrypts and Base64-encodes that record
 * behind the IFCG: prefix and has the DLL write it. NI_CheckNameId13 reads the record back and
 * adds the font id to the shared strListNeedReDownload when the read fails or the prefix is
 * absent. NI_ResetReDownloadList starts that list afresh, and NI_TestCppDll probes whether the DLL
 * can be called at all.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using System.Runtime.InteropServices;


namespace FontManagerClient
{
    class ARAP_LibNameId13
    {
        /// <summary>
        /// Character count passed to every read and write call. A call counts as successful only
        /// when the DLL returns exactly this value. Read buffers are twice this in bytes, enough
        /// for that many UTF-16 characters.
        /// </summary>
        public static int PARAM_NameId13_CharLength = 64;
        public static string PARAM_NameId13_DefaultPrefix = "Download from dornenix";
        /// <summary>
        /// Marker that NI_CheckNameId13 looks for at the start of the decoded record.
        /// </summary>
        public static string PARAM_NameId13_NewPrefix = "IFCG:";
        /// <summary>
        /// Values written into the auth-mode byte of the plain record.
        /// </summary>
        public static byte PARAM_NameId13_AuthMode_DontCare = 0;
        public static byte PARAM_NameId13_AuthMode_Rent = 1;
        public static byte PARAM_NameId13_AuthMode_Trial = 2;
        /// <summary>
        /// Passed as the last argument of every read and write call into n13.dll.
        /// </summary>
        private static string PARAM_NameId13_CheckCode = "dorneNix DLL Check Code: <CHECK_CODE>";
        /// <summary>
        /// Return values of NI_TestCppDll only. The other methods here log results instead of
        /// returning codes.
        /// </summary>
        public static int ERRORCODE_OK = 1;
        public static int ERRORCODE_Failed_CalculationIncorrect = 0;
        public static int ERRORCODE_Failed_DllNotFound = -1;
        public static int ERRORCODE_Failed_Exception = -2;

        /// <summary>
        /// Filled by NI_CheckNameId13 with no duplicates. NI_ResetReDownloadList replaces the
        /// instance rather than clearing it, so code holding the old reference keeps seeing the old
        /// contents.
        /// </summary>
        public static List<string> strListNeedReDownload = new List<string>();

        /// <summary>
        /// All entry points use Cdecl. No CharSet is given, so string parameters are marshaled as
        /// ANSI by default.
        /// </summary>
        [DllImport("n13.dll", EntryPoint = "ArLib_ArgsTest_int2int", CallingConvention = CallingConvention.Cdecl)]
        public static extern int ARDLL_ArgsTest_int2int(int intInput);
        [DllImport("n13.dll", EntryPoint = "ArLib_ArgsTest_str2str", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr ARDLL_ArgsTest_str2str(string strInput);
        [DllImport("n13.dll", EntryPoint = "ArLib_ArgsTest_wstr2wstr", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr ARDLL_ArgsTest_wstr2wstr(byte[] charArrInput);
        [DllImport("n13.dll", EntryPoint = "ArLib_ArgsTest_wstr2wstr2", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr ARDLL_ArgsTest_wstr2wstr2(IntPtr ptrInput);
        /// <summary>
        /// The replace and read functions take a file path, a byte buffer, a character count and
        /// the check code. Only the Ascii write variant and the read function are called below.
        /// </summary>
        [DllImport("n13.dll", EntryPoint = "ArLib_ReplaceNameTable13", CallingConvention = CallingConvention.Cdecl)]
        public static extern int ARDLL_ReplaceNameTable13(string strFontFilePath, Byte[] byteArrNameId13Str, Int32 intNameId13StrLen, string strCheckCode);
        [DllImport("n13.dll", EntryPoint = "ArLib_ReplaceNameTable13Ascii", CallingConvention = CallingConvention.Cdecl)]
        public static extern int ARDLL_ReplaceNameTable13Ascii(string strFontFilePath, Byte[] byteArrNameId13Str, Int32 intNameId13StrLen, string strCheckCode);
        [DllImport("n13.dll", EntryPoint = "ArLib_ReadNameTable13", CallingConvention = CallingConvention.Cdecl)]
        public static extern int ARDLL_ReadNameTable13(string strFontFilePath, Byte[] byteArrNameId13Str, Int32 intNameId13StrLen, string strCheckCode);

        public static void NI_ResetReDownloadList()
        {
            strListNeedReDownload = new List<string>();
        }

        ///<summary>
        /// 替换字体文件 ‘13号表’
        /// </summary>
        /// <param name="strFontId">字体编号</param>
        /// <param name="strFilePath">字体文件路径</param>
        /// <param name="strAuthMode">授权模式</param>
        public static void NI_ReplaceNameId13(string strFontId, string strFilePath, string strAuthMode)
        {
            try
            {
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.INFOR, 2, string.Format("NI: Replace 13: Start" + "\r\n"));
                // Field widths of the 39-byte plain record: 13 member-id bytes, 12 date bytes, 12
                // device-id bytes, one auth-mode byte and one checksum byte.
                int intLength1 = 13;
                int intLength2 = 12;
                int intLength3 = 12;
                int intLength4 = 1;
                int intLength5 = 1;

                string str1 = ARAP_Math.MA_SafeSubstring(ARAP_UserInfo.strMemberId, intLength1);
                // The date field is taken from strDate13 starting at offset 2.
                string str2 = ARAP_Math.MA_SafeSubstring(ARAP_UserInfo.strDate13, 2, intLength2);
                string str3 = ARAP_Math.MA_SafeSubstring(ARAP_CurrentDevice.strDeviceId, intLength3);

                byte[] byteArr1 = Encoding.ASCII.GetBytes(str1);
                byte[] byteArr2 = Encoding.ASCII.GetBytes(str2);
                byte[] byteArr3 = Encoding.ASCII.GetBytes(str3);

                int intStart = 0;
                Byte[] byteArrNameId13 = new Byte[intLength1 + intLength2 + intLength3 + intLength4 + intLength5];

                // Each copy is capped at its field width. A shorter value leaves the rest of its
                // field as zero bytes. For example, an 8-character member id is followed by 5
                // zeros before the date field starts at offset 13.
                Buffer.BlockCopy(byteArr1, 0, byteArrNameId13, intStart, Math.Min(byteArr1.Length, intLength1));
                intStart += intLength1;
                Buffer.BlockCopy(byteArr2, 0, byteArrNameId13, intStart, Math.Min(byteArr2.Length, intLength2));
                intStart += intLength2;
                Buffer.BlockCopy(byteArr3, 0, byteArrNameId13, intStart, Math.Min(byteArr3.Length, intLength3));
                intStart += intLength3;

                // strAuthMode is compared with lower-cased constants, so only lower-case input
                // matches. Rent and both trial modes all write the Rent value 1. Anything else,
                // including null, writes 0.
                if (strAuthMode == ARAP_DataAuth.CONSTANT_AUTHMODE_Rent.ToLower())
                {
                    byteArrNameId13[intStart] = PARAM_NameId13_AuthMode_Rent;
                }
                else if (strAuthMode == ARAP_DataAuth.CONSTANT_AUTHMODE_Trial.ToLower() || strAuthMode == ARAP_DataAuth.CONSTANT_AUTHMODE_TrialUsing.ToLower())
                {
                    byteArrNameId13[intStart] = PARAM_NameId13_AuthMode_Rent;
                }
                else
                {
                    byteArrNameId13[intStart] = PARAM_NameId13_AuthMode_DontCare;
                }
                intStart += intLength4;

                // The checksum is taken over the whole array while its last byte is still zero, so
                // it equals the sum of the first 38 bytes modulo 256.
                byteArrNameId13[intStart] = NI1_CalculateChecksum(byteArrNameId13);

                byte[] byteArrNameId13Enc = ARAP_Encryptor.EN_EncryptBytes(byteArrNameId13, ARAP_Parameter.strNameId13Key, ARAP_Parameter.strNameId13Iv);
                // Base64 padding is trimmed before the prefix is added. The ASCII bytes are passed
                // with the fixed count PARAM_NameId13_CharLength, not the array's own length.
                string strNameId13 = PARAM_NameId13_NewPrefix + Convert.ToBase64String(byteArrNameId13Enc).TrimEnd('=');
                byte[] byteArrNameId13Write = Encoding.ASCII.GetBytes(strNameId13);
                int intResultCode = ARDLL_ReplaceNameTable13Ascii(strFilePath, byteArrNameId13Write, PARAM_NameId13_CharLength, PARAM_NameId13_CheckCode);

                // Any return other than exactly 64 is only logged. Nothing is thrown or returned,
                // so LD1_LoadFontFile goes on to load the file either way.
                if (intResultCode == PARAM_NameId13_CharLength)
                {
                    ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.INFOR, 2, string.Format("NI: Replace 13: Font={0}, Length={1}, OK" + "\r\n", strFontId, intResultCode.ToString()));
                }
                else
                {
                    ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 2, string.Format("NI: Replace 13: Font={0}, Length={1}, Failed" + "\r\n", strFontId, intResultCode.ToString()));
                }
            }
            catch (Exception)
            {
                // Exceptions from building, encrypting or the DLL call are swallowed here, and the
                // font file is left as it was.
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 2, string.Format("NI: Replace 13: Font={0}, Exception." + "\r\n", strFontId));
            }

        }

        public static void NI_ReadNameId13(string strFontId, string strFilePath)
        {
            // Unlike NI_CheckNameId13, nothing here depends on the result. The record is read and
            // logged for diagnosis only.
            byte[] byteArrData = new byte[PARAM_NameId13_CharLength * 2];
            int intResultCode = ARDLL_ReadNameTable13(strFilePath, byteArrData, PARAM_NameId13_CharLength, PARAM_NameId13_CheckCode);

            if (byteArrData != null)
            {
                // The buffer is decoded as UTF-16 and trailing NUL characters are stripped. The
                // text is logged whatever the DLL returned, with "Empty" substituted for an empty
                // record.
                string strMess = Encoding.Unicode.GetString(byteArrData).TrimEnd((char)0);
                if (strMess == null)
                {
                    strMess = "Null";
                }
                else if (strMess == string.Empty)
                {
                    strMess = "Empty";
                }
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.INFOR, 2, string.Format("NI: Read 13: Data = {0}, Length={1}, Font={2}" + "\r\n", strMess, intResultCode, strFontId));
            }
            else
            {
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 2, string.Format("NI: Read 13: Failed, Font={0}" + "\r\n", strFontId));
            }
        }

        ///<summary>
        /// 检测字体文件的‘13号表’
        /// </summary>
        /// <param name="strFontId">字体id</param>
        /// <param name="strFilePath">解密后字体路径</param>
        public static void NI_CheckNameId13(string strFontId, string strFilePath)
        {
            byte[] byteArrData = new byte[PARAM_NameId13_CharLength * 2];
            // Starts as true, so a failed read, a wrong length or a missing prefix all queue the
            // font.
            bool boolNeedReDownload = true;
            int intResultCode = ARDLL_ReadNameTable13(strFilePath, byteArrData, PARAM_NameId13_CharLength, PARAM_NameId13_CheckCode);
            
            // The record is decoded only when the DLL reports exactly 64 characters, the same
            // success rule as the write.
            if (intResultCode == PARAM_NameId13_CharLength && byteArrData != null)
            {
                string strData = Encoding.Unicode.GetString(byteArrData).TrimEnd((char)0);
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("NI: Check 13: Font={0}" + "\r\n", strFontId));
                if (strData.StartsWith(PARAM_NameId13_NewPrefix)) {
                    boolNeedReDownload = false;
                }
            }
            else
            {
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI, string.Format("NI: Check 13: Font={0}, Length={1}. Failed" + "\r\n", strFontId, intResultCode));
            }
            if (boolNeedReDownload)
            {
                // Contains keeps each font id in the list at most once, however often the check
                // fails.
                if (!strListNeedReDownload.Contains(strFontId))
                {
                    strListNeedReDownload.Add(strFontId);
                }
            }
        }

        public static int NI_TestCppDll()
        {
            try
            {
                int intInput = 123;
                // The test entry point should return its input plus 2, so 123 must come back as
                // 125. If n13.dll cannot be loaded, that surfaces here as DllNotFoundException on
                // the call.
                int intReturn = ARDLL_ArgsTest_int2int(intInput);
                int intSucceed = (intInput + 2 == intReturn) ? ERRORCODE_OK : ERRORCODE_Failed_CalculationIncorrect;
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format("NI: TestDll: Result = {0}" + "\r\n", intSucceed));
                return intSucceed;
            }
            catch (DllNotFoundException ex)
            {
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format("NI: TestDll: Failed. DLL not found. {0}" + "\r\n", ex.Message));
                return ERRORCODE_Failed_DllNotFound;
            }
            catch (Exception ex)
            {
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format("NI: TestDll: Failed. {0}" + "\r\n", ex.Message));
                return ERRORCODE_Failed_Exception;
            }
        }

        private static byte NI1_CalculateChecksum(byte[] byteArrInput)
        {
            byte byteSum = 0;
            // Byte addition wraps modulo 256 in the default unchecked context. For example, bytes
            // summing to 300 give 44.
            for (int i = 0; i < byteArrInput.Length; i++)
            {
                byteSum += byteArrInput[i];
            }
            return byteSum;
        }
    }
}
