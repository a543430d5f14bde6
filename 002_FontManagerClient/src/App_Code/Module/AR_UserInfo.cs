/*
 * Holds the signed-in member's account, device and list-version values in static fields and moves
 * them to and from one encrypted file at AR_Path.strUserInfoFilePath. Loading reads the bytes,
 * decrypts them with the two AR_Parameter keys and decodes UTF-8. It then parses either an older
 * one-line comma format or a key=value-per-line format. Saving always writes the key=value format,
 * so a file in the comma format is converted on the next save. The static fields are the only
 * state the two methods share, and both return 0 on success or -1 after logging a failure.
 */
#region Namespace
using System;
using System.Linq;
using System.IO;
using System.Text;

using FontManagerClient.App_Code.Engine;
using FontManagerClient.App_Code.Lib;
using System.Runtime.CompilerServices;
using FontManagerClient.App_Code.UI;
#endregion

namespace FontManagerClient.App_Code.Module
{
    /// <summary>
    /// All members are static, so there is one set of user values per process and every caller sees
    /// the latest load or assignment.
    /// </summary>
    class AR_UserInfo
    {
        #region Static: Userinfo file method
        /// <summary>
        /// Key names written before '=' in the key=value format; loading compares them with the
        /// text before the first '=' using exact, case-sensitive Equals, so a line with any other
        /// name is skipped.
        /// </summary>
        public static readonly string USERINFO_NAME_MEMBERPW = "PW";
        public static readonly string USERINFO_NAME_MEMBERID = "ID";
        public static readonly string USERINFO_NAME_MEMBEREM = "EM";
        public static readonly string USERINFO_NAME_DEVICEKEY = "DK";
        public static readonly string USERINFO_NAME_ONEWAYDATE = "OWD";
        public static readonly string USERINFO_NAME_LASTCONNECTIONDATE = "LCD";
        public static readonly string USERINFO_NAME_ORDERLISTVERSION = "OLV";
        public static readonly string USERINFO_NAME_FONTLISTVERSION = "FLV";
        public static readonly string USERINFO_NAME_GROUPLISTVERSION = "GLV";
        public static readonly string USERINFO_NAME_NEWSLISTVERSION = "NLV";
        /// <summary>
        /// Value put into a version field whose text fails to parse; loading treats any version
        /// equal to it as a bad file and returns -1.
        /// </summary>
        public static readonly int USERINFO_ERROR_VERSIONINVALID = -1;

        public static string strMemberId;

        public static string strMemberEm;

        public static string strMemberPw;
        public static string strMemberPwNew = string.Empty;

        public static byte[] bytesMemberPwE;

        public static string strDeviceKey;

        public static string strDeviceId;

        public static string strDeviceName;

        public static string strDeviceOs;

        public static string strDeviceOsVersion;

        public static string strOneWayDate;

        public static string strLastConnectionDate;

        public static int intOrderListVersion;

        public static int intFontListVersion;

        public static int intGroupListVersion;

        public static int intNewsListVersion;

        /// <summary>
        /// Fills the static fields from the user-info file and returns 0, or returns -1 on a read,
        /// decrypt, parse or validation failure; fields the file does not supply keep whatever
        /// values they held before.
        /// </summary>
        public static int US_LoadUserInfoFromFile()
        {
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "UI: Load file: Start");
            byte[] byteData_Work;
            byte[] byteData_Work_2;
            string string_Work;
            try
            {
                #region Read file
                // File.ReadAllBytes throws when the file is missing, and the catch below turns
                // that into -1, so callers see a missing file the same way as a bad one.
                byteData_Work = File.ReadAllBytes(AR_Path.strUserInfoFilePath);
                // Uses the same key pair that the save method passes to EN_EncryptBytes.
                byteData_Work_2 = AR_Encryptor.EN_DecryptBytes(byteData_Work, AR_Parameter.strTeltefenKey, AR_Parameter.strTeltefenKey2); //解碼使用者資訊檔
                string_Work = Encoding.UTF8.GetString(byteData_Work_2);
                #endregion

                // 解析
                string[] string_Part_Work;
                
                // 兼容目前與上一個格式
                if (string_Work.Contains(",") && !string_Work.Contains("\n"))
                {
                    // A comma with no newline marks the one-line format; a saved key=value file
                    // always has newlines because it has ten lines, so an email containing a comma
                    // still takes the other branch.
                    string_Part_Work = string_Work.Split(',');
                    // Seven fields map by position: 0 one-way date, 1 ID, 2 password, 3 device
                    // key, 4 order version, 5 font version, 6 email; the group and news versions
                    // have no slot and become 0. Int32.Parse throws on a bad number, which the
                    // catch reports as -1.
                    if (string_Part_Work.Length == 7)
                    {
                        // 沒有群組版本號碼
                        #region Load ver. 2.3.x - new format
                        strOneWayDate = string_Part_Work[0];
                        // This format stores no last-connection date, so today's UTC date as eight
                        // digits (year, month, day) is used; the next save writes it under LCD.
                        strLastConnectionDate = DateTime.Now.ToUniversalTime().ToString("yyyyMMdd");
                        strMemberId = string_Part_Work[1];
                        strMemberPw = string_Part_Work[2];
                        strDeviceKey = string_Part_Work[3];
                        intOrderListVersion = Int32.Parse(string_Part_Work[4]);
                        intFontListVersion = Int32.Parse(string_Part_Work[5]);
                        intGroupListVersion = 0;
                        intNewsListVersion = 0;
                        strMemberEm = string_Part_Work[6];
                        #endregion
                    }
                    else if (string_Part_Work.Length == 8)
                    {
                        #region Load ver. 2.3.3 - new format
                        // Eight fields follow the seven-field layout except that index 6 is the
                        // group version and the email moves to index 7; the news version still
                        // becomes 0.
                        strOneWayDate = string_Part_Work[0];
                        strLastConnectionDate = DateTime.Now.ToUniversalTime().ToString("yyyyMMdd");
                        strMemberId = string_Part_Work[1];
                        strMemberPw = string_Part_Work[2];
                        strDeviceKey = string_Part_Work[3];
                        intOrderListVersion = Int32.Parse(string_Part_Work[4]);
                        intFontListVersion = Int32.Parse(string_Part_Work[5]);
                        intGroupListVersion = Int32.Parse(string_Part_Work[6]);
                        intNewsListVersion = 0;
                        strMemberEm = string_Part_Work[7];
                        #endregion
                    }
                }
                else
                {
                    // Each line is NAME=value, and the value is everything after the first '=', so
                    // it may itself contain '='. A line with no '=' makes IndexOf return -1 and
                    // Substring throw, which the catch turns into -1; an empty trailing line would
                    // therefore fail the load.
                    string_Part_Work = string_Work.Split('\n');
                    for (int i = 0; i < string_Part_Work.Length; i++)
                    {
                        string name = string_Part_Work[i].Substring(0, string_Part_Work[i].IndexOf("="));
                        string value = string_Part_Work[i].Substring(string_Part_Work[i].IndexOf("=") + 1);
                        // Names are matched in an if-else chain, so an unrecognised name is
                        // ignored and a repeated name lets the later line win.
                        if (USERINFO_NAME_MEMBERPW.Equals(name))
                        {
                            strMemberPw = value;
                        }
                        else if (USERINFO_NAME_MEMBERID.Equals(name))
                        {
                            strMemberId = value;
                        }
                        else if (USERINFO_NAME_MEMBEREM.Equals(name))
                        {
                            strMemberEm = value;
                        }
                        else if (USERINFO_NAME_DEVICEKEY.Equals(name))
                        {
                            strDeviceKey = value;
                        }
                        else if (USERINFO_NAME_ONEWAYDATE.Equals(name))
                        {
                            strOneWayDate = value;
                        }
                        else if (USERINFO_NAME_LASTCONNECTIONDATE.Equals(name))
                        {
                            strLastConnectionDate = value;
                        }
                        else if (USERINFO_NAME_ORDERLISTVERSION.Equals(name))
                        {
                            // TryParse leaves 0 in the field on failure, so the sentinel has to be
                            // stored explicitly for the check below to see it; for example,
                            // OLV=abc gives -1 and the load fails.
                            if (!Int32.TryParse(value, out intOrderListVersion))
                            {
                                intOrderListVersion = USERINFO_ERROR_VERSIONINVALID;
                            }
                        }
                        else if (USERINFO_NAME_FONTLISTVERSION.Equals(name))
                        {
                            if (!Int32.TryParse(value, out intFontListVersion))
                            {
                                intFontListVersion = USERINFO_ERROR_VERSIONINVALID;
                            }
                        }
                        else if (USERINFO_NAME_GROUPLISTVERSION.Equals(name))
                        {
                            if (!Int32.TryParse(value, out intGroupListVersion))
                            {
                                intGroupListVersion = USERINFO_ERROR_VERSIONINVALID;
                            }
                        }
                        else if (USERINFO_NAME_NEWSLISTVERSION.Equals(name))
                        {
                            if (!Int32.TryParse(value, out intNewsListVersion))
                            {
                                intNewsListVersion = USERINFO_ERROR_VERSIONINVALID;
                            }
                        }
                    }

                    // 檢查資料
                    if (string.IsNullOrEmpty(strMemberPw) ||
                        string.IsNullOrEmpty(strMemberId) ||
                        string.IsNullOrEmpty(strMemberEm) ||
                        string.IsNullOrEmpty(strDeviceKey) ||
                        string.IsNullOrEmpty(strOneWayDate) ||
                        string.IsNullOrEmpty(strLastConnectionDate) ||
                        (intOrderListVersion == USERINFO_ERROR_VERSIONINVALID) ||
                        (intFontListVersion == USERINFO_ERROR_VERSIONINVALID) ||
                        (intGroupListVersion == USERINFO_ERROR_VERSIONINVALID) ||
                        (intNewsListVersion == USERINFO_ERROR_VERSIONINVALID))
                    {
                        // Rejected when any text field is null or empty or any version holds the
                        // sentinel; a key absent from the file fails here only if its field was
                        // not already filled by an earlier load or assignment.
                        AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib,
                            "UI: Load file: Failed.");
                        return -1;
                    }
                }
            }
            catch (Exception ex)
            {
                // Covers read, decrypt and parse exceptions from both formats; fields assigned
                // before the throw keep their new values.
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib,
                    "UI: Load file: Failed. Exception = " + ex.Message);
                return -1;
            }

            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "UI: Load file: Done");
            return 0;
        }

        /// <summary>
        /// Writes all ten fields as key=value lines, encrypts them and replaces the file, returning
        /// 0, or -1 after logging any exception. Null string fields concatenate as empty text,
        /// which a later load rejects.
        /// </summary>
        public static int US_SaveUserInfoToFile()
        {
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "UI: Save file: Start");
            string string_Work;
            byte[] byteData_Work;
            byte[] byteData_Work_2;
            try
            {
                // No trailing newline is added, because the loader splits on newlines and an empty
                // last line has no '=' and would throw; key order does not matter to the loader,
                // which matches by name.
                string_Work = USERINFO_NAME_MEMBERPW + "=" + strMemberPw + "\n" +
                                USERINFO_NAME_MEMBERID + "=" + strMemberId + "\n" +
                                USERINFO_NAME_MEMBEREM + "=" + strMemberEm + "\n" +
                                USERINFO_NAME_DEVICEKEY + "=" + strDeviceKey + "\n" +
                                USERINFO_NAME_ONEWAYDATE + "=" + strOneWayDate + "\n" +
                                USERINFO_NAME_LASTCONNECTIONDATE + "=" + strLastConnectionDate + "\n" +
                                USERINFO_NAME_ORDERLISTVERSION + "=" + intOrderListVersion.ToString() + "\n" +
                                USERINFO_NAME_FONTLISTVERSION + "=" + intFontListVersion.ToString() + "\n" +
                                USERINFO_NAME_NEWSLISTVERSION + "=" + intNewsListVersion.ToString() + "\n" +
                                USERINFO_NAME_GROUPLISTVERSION + "=" + intGroupListVersion.ToString();
                byteData_Work = Encoding.UTF8.GetBytes(string_Work);
                byteData_Work_2 = AR_Encryptor.EN_EncryptBytes(byteData_Work, AR_Parameter.strTeltefenKey, AR_Parameter.strTeltefenKey2);
                // The file is deleted first because it is marked Hidden below, and
                // File.WriteAllBytes opens with FileMode.Create, which is refused on an existing
                // hidden file; Delete does nothing when the file is absent.
                File.Delete(AR_Path.strUserInfoFilePath);
                File.WriteAllBytes(AR_Path.strUserInfoFilePath, byteData_Work_2);
                // SetAttributes replaces all attributes with Hidden alone, which is why each save
                // deletes the file before writing.
                File.SetAttributes(AR_Path.strUserInfoFilePath, FileAttributes.Hidden);
            }
            catch (Exception ex)
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib,
                    "UI: Save file: Failed. Exception=" + ex.Message);
                return -1;
            }
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "UI: Save file: Done");
            return 0;
        }
        #endregion
    }
}
