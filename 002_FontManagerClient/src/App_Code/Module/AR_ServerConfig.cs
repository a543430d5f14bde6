/*
 * Holds the server endpoints, store links and localized login texts as process-wide static fields,
 * plus a per-language contact list. The values are set from built-in defaults, then may be
 * overwritten from a config file. The file's first line is the server name in plain text, and its
 * second line is the hex form of DES-encrypted UTF-8 "Key=Value" lines using the keys from
 * AR_Parameter. Saving writes that same layout from the current field values, so a save followed
 * by a load round-trips them. Contact info comes from a separate plain-text file, in which a
 * language section is marked by a "<language>" line.
 */
using System;
using System.Xml.Serialization;
using System.IO;
using System.Collections.Generic;

using FontManagerClient.App_Code.Engine;
using FontManagerClient.App_Code.Lib;

namespace FontManagerClient.App_Code.Module
{
    /// <summary>
    /// All members are static, so every caller shares one copy of this configuration.
    /// </summary>
    class AR_ServerConfig
    {
        /// <summary>
        /// Topic names that tie each line of the decrypted content to a field. Save writes them and
        /// load matches them exactly, so renaming one makes older saved files lose that setting on
        /// load.
        /// </summary>
        private static readonly string SERVERCONFIG_DOMAIN_WEBAPI = "WebApiDomain";
        private static readonly string SERVERCONFIG_DOMAIN_UPDATE = "UpdateDomain";
        private static readonly string SERVERCONFIG_DOMAIN_FONTPREVIEWBLACK = "FontPreviewBlackDomain";
        private static readonly string SERVERCONFIG_DOMAIN_FONTPREVIEWWHITE = "FontPreviewWhiteDomain";
        private static readonly string SERVERCONFIG_DOMAIN_EC = "EcDomain";
        private static readonly string SERVERCONFIG_URL_FORGETPASSWORD = "ForgetPasswordUrl";
        private static readonly string SERVERCONFIG_URL_USERMANUAL = "UserManualUrl";
        private static readonly string SERVERCONFIG_URL_CUSTOMERSERVICE = "CustomerServiceUrl";
        private static readonly string SERVERCONFIG_UI_MESSAGELOGIN_ENG = "UiMessageLogInEng";
        private static readonly string SERVERCONFIG_UI_MESSAGELOGIN_CHT = "UiMessageLogInCht";
        private static readonly string SERVERCONFIG_UI_MESSAGELOGIN_CHS = "UiMessageLogInChs";
        private static readonly string SERVERCONFIG_UI_MEMBERSHIP_ENG = "UiMembershipEng";
        private static readonly string SERVERCONFIG_UI_MEMBERSHIP_CHT = "UiMembershipCht";
        private static readonly string SERVERCONFIG_UI_MEMBERSHIP_CHS = "UiMembershipChs";

        /// <summary>
        /// Fallback values copied into the public fields by SV_InitServerConfigByDefaultValues.
        /// They are never read anywhere else in this class.
        /// </summary>
        private static readonly string strServerName_Default                = @"dorneNix";
        private static readonly string strWebApiDomainN_Default             = @"http://fonts.example/WebApi";
        private static readonly string strUpdateDomainN_Default             = @"http://fonts.example/FMS_website/download";
        private static readonly string strFontPreviewBlackDomainN_Default   = @"http://fonts.example/FMS_website/download/images/fontPreview";
        private static readonly string strFontPreviewWhiteDomainN_Default   = @"http://fonts.example/FMS_website/download/images/fontPreviewOpposite";
        private static readonly string strEcDomainN_Default                 = @"http://store.example";
        private static readonly string strForgetPasswordUrl_Default         = @"http://store.example/index/login.jsp";
        private static readonly string strUserManualUrl_Default             = @"http://store.example/index/subscriptionFont.jsp?location=manual";
        private static readonly string strCustomerServiceUrl_Default        = @"http://store.example/index/contactUs.jsp";
        private static readonly string strUiMessageLogInEng_Default         = @"Welcome to dorneNix Font Manager. Please use your dorneNix ID for logging in.";
        private static readonly string strUiMessageLogInCht_Default         = @"歡迎您使用dorneNix字庫管理工具，第一次使用請登入您的dorneNix帳號";
        private static readonly string strUiMessageLogInChs_Default         = @"欢迎您使用dorneNix字库管理工具，第一次使用请登录您的dorneNix账号";
        private static readonly string strUiMembershipEng_Default           = @"dorneNix ID";
        private static readonly string strUiMembershipCht_Default           = @"帳號 / dorneNix ID";
        private static readonly string strUiMembershipChs_Default           = @"账号 / dorneNix ID";

        /// <summary>
        /// Live settings. They stay empty until the defaults are applied or a file is loaded.
        /// </summary>
        public static string strServerName = string.Empty;
        public static string strWebApiDomainN = string.Empty;
        public static string strUpdateDomainN = string.Empty;
        public static string strFontPreviewBlackDomainN = string.Empty;
        public static string strFontPreviewWhiteDomainN = string.Empty;
        public static string strEcDomainN = string.Empty;
        public static string strForgetPasswordUrl = string.Empty;
        public static string strUserManualUrl = string.Empty;
        public static string strCustomerServiceUrl = string.Empty;
        public static string strUiMessageLogInEng = string.Empty;
        public static string strUiMessageLogInCht = string.Empty;
        public static string strUiMessageLogInChs = string.Empty;
        public static string strUiMembershipEng = string.Empty;
        public static string strUiMembershipCht = string.Empty;
        public static string strUiMembershipChs = string.Empty;

        /// <summary>
        /// Always returns 0. Calling it before SV_LoadServerConfigFromFile makes any topic absent
        /// from the file keep its default instead of staying empty.
        /// </summary>
        public static int SV_InitServerConfigByDefaultValues()
        {
            AR_ServerConfig.strServerName = AR_ServerConfig.strServerName_Default;
            AR_ServerConfig.strWebApiDomainN = AR_ServerConfig.strWebApiDomainN_Default;
            AR_ServerConfig.strUpdateDomainN = AR_ServerConfig.strUpdateDomainN_Default;
            AR_ServerConfig.strFontPreviewBlackDomainN = AR_ServerConfig.strFontPreviewBlackDomainN_Default;
            AR_ServerConfig.strFontPreviewWhiteDomainN = AR_ServerConfig.strFontPreviewWhiteDomainN_Default;
            AR_ServerConfig.strEcDomainN = AR_ServerConfig.strEcDomainN_Default;
            AR_ServerConfig.strForgetPasswordUrl = AR_ServerConfig.strForgetPasswordUrl_Default;
            AR_ServerConfig.strUserManualUrl = AR_ServerConfig.strUserManualUrl_Default;
            AR_ServerConfig.strCustomerServiceUrl = AR_ServerConfig.strCustomerServiceUrl_Default;
            AR_ServerConfig.strUiMessageLogInEng = AR_ServerConfig.strUiMessageLogInEng_Default;
            AR_ServerConfig.strUiMessageLogInCht = AR_ServerConfig.strUiMessageLogInCht_Default;
            AR_ServerConfig.strUiMessageLogInChs = AR_ServerConfig.strUiMessageLogInChs_Default;
            AR_ServerConfig.strUiMembershipEng = AR_ServerConfig.strUiMembershipEng_Default;
            AR_ServerConfig.strUiMembershipCht = AR_ServerConfig.strUiMembershipCht_Default;
            AR_ServerConfig.strUiMembershipChs = AR_ServerConfig.strUiMembershipChs_Default;
            return 0;
        }

        /// <summary>
        /// Returns 0 on success and -1 on any exception, such as a missing file, fewer than two
        /// lines, bad hex or failed decryption. On failure, fields assigned earlier in the call are
        /// not rolled back.
        /// </summary>
        public static int SV_LoadServerConfigFromFile()
        {
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "SC: Load file: Start");

            try
            {
                string[] byAll = System.IO.File.ReadAllLines(AR_Path.strServerConfigFilePath);
                // The server name is assigned before decryption, so it changes even when the rest
                // of the load then fails.
                AR_ServerConfig.strServerName = byAll[0];
                    
                byte[] byFront = AR_Math.MA_HexStringToByteArray(byAll[1]);
                // EN_DecryptBytes returns null on a wrong key or corrupt data. GetString on null
                // then throws, and the catch turns that into -1.
                byte[] byBack = AR_Encryptor.EN_DecryptBytes(byFront, AR_Parameter.strTeltefenKey, AR_Parameter.strTeltefenKey2);
                string strContent = System.Text.Encoding.UTF8.GetString(byBack);

                // The content saved by SV_SaveServerConfigToFile ends in "\r\n", so the last
                // element of this split is an empty string.
                foreach (string strLine in strContent.Split(new string[] { "\r\n" }, StringSplitOptions.None))
                {
                    // A limit of 2 splits only at the first '=', so values may contain '='. For
                    // example, "Key=a=b" gives topic "Key" and value "a=b".
                    string[] strSplit = strLine.Split(new char[] { '=' }, 2);
                    // The loop stops at the first line without '=', which includes the trailing
                    // empty element. Any lines after such a line are ignored even if they are well
                    // formed.
                    if (strSplit.Length < 2)
                        break;

                    string strTopic = strSplit[0];
                    string strValue = strSplit[1];

                    // Matching is exact and case-sensitive. Unknown topics are skipped, and if a
                    // topic repeats, the last value wins.
                    if (strTopic.Equals(AR_ServerConfig.SERVERCONFIG_DOMAIN_WEBAPI))
                    {
                        AR_ServerConfig.strWebApiDomainN = strValue;
                    }
                    else if (strTopic.Equals(AR_ServerConfig.SERVERCONFIG_DOMAIN_UPDATE))
                    {
                        AR_ServerConfig.strUpdateDomainN = strValue;
                    }
                    else if (strTopic.Equals(AR_ServerConfig.SERVERCONFIG_DOMAIN_FONTPREVIEWBLACK))
                    {
                        AR_ServerConfig.strFontPreviewBlackDomainN = strValue;
                    }
                    else if (strTopic.Equals(AR_ServerConfig.SERVERCONFIG_DOMAIN_FONTPREVIEWWHITE))
                    {
                        AR_ServerConfig.strFontPreviewWhiteDomainN = strValue;
                    }
                    else if (strTopic.Equals(AR_ServerConfig.SERVERCONFIG_DOMAIN_EC))
                    {
                        AR_ServerConfig.strEcDomainN = strValue;
                    }
                    else if (strTopic.Equals(AR_ServerConfig.SERVERCONFIG_URL_FORGETPASSWORD))
                    {
                        AR_ServerConfig.strForgetPasswordUrl = strValue;
                    }
                    else if (strTopic.Equals(AR_ServerConfig.SERVERCONFIG_URL_USERMANUAL))
                    {
                        AR_ServerConfig.strUserManualUrl = strValue;
                    }
                    else if (strTopic.Equals(AR_ServerConfig.SERVERCONFIG_URL_CUSTOMERSERVICE))
                    {
                        AR_ServerConfig.strCustomerServiceUrl = strValue;
                    }
                    else if (strTopic.Equals(AR_ServerConfig.SERVERCONFIG_UI_MESSAGELOGIN_ENG))
                    {
                        AR_ServerConfig.strUiMessageLogInEng = strValue;
                    }
                    else if (strTopic.Equals(AR_ServerConfig.SERVERCONFIG_UI_MESSAGELOGIN_CHT))
                    {
                        AR_ServerConfig.strUiMessageLogInCht = strValue;
                    }
                    else if (strTopic.Equals(AR_ServerConfig.SERVERCONFIG_UI_MESSAGELOGIN_CHS))
                    {
                        AR_ServerConfig.strUiMessageLogInChs = strValue;
                    }
                    else if (strTopic.Equals(AR_ServerConfig.SERVERCONFIG_UI_MEMBERSHIP_ENG))
                    {
                        AR_ServerConfig.strUiMembershipEng = strValue;
                    }
                    else if (strTopic.Equals(AR_ServerConfig.SERVERCONFIG_UI_MEMBERSHIP_CHT))
                    {
                        AR_ServerConfig.strUiMembershipCht = strValue;
                    }
                    else if (strTopic.Equals(AR_ServerConfig.SERVERCONFIG_UI_MEMBERSHIP_CHS))
                    {
                        AR_ServerConfig.strUiMembershipChs = strValue;
                    }
                }
            }
            catch(Exception ex)
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "SC: Load file: Failed. Exception=" + ex.Message);
                return -1;
            }

            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "SC: Load file: Done");
            return 0;
        }

        /// <summary>
        /// Returns 0 on success and -1 on any exception. The output format is exactly what
        /// SV_LoadServerConfigFromFile reads back.
        /// </summary>
        public static int SV_SaveServerConfigToFile()
        {
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "SC: Save file: Start");

            try
            {

                // A value that contains "\r\n" would be split into separate lines on load, and the
                // part after the break would end parsing there.
                string strContent =
                    AR_ServerConfig.SERVERCONFIG_DOMAIN_WEBAPI + "=" + AR_ServerConfig.strWebApiDomainN + "\r\n" +
                    AR_ServerConfig.SERVERCONFIG_DOMAIN_UPDATE + "=" + AR_ServerConfig.strUpdateDomainN + "\r\n" +
                    AR_ServerConfig.SERVERCONFIG_DOMAIN_FONTPREVIEWBLACK + "=" + AR_ServerConfig.strFontPreviewBlackDomainN + "\r\n" +
                    AR_ServerConfig.SERVERCONFIG_DOMAIN_FONTPREVIEWWHITE + "=" + AR_ServerConfig.strFontPreviewWhiteDomainN + "\r\n" +
                    AR_ServerConfig.SERVERCONFIG_DOMAIN_EC + "=" + AR_ServerConfig.strEcDomainN + "\r\n" +
                    AR_ServerConfig.SERVERCONFIG_URL_FORGETPASSWORD + "=" + AR_ServerConfig.strForgetPasswordUrl + "\r\n" +
                    AR_ServerConfig.SERVERCONFIG_URL_USERMANUAL + "=" + AR_ServerConfig.strUserManualUrl + "\r\n" +
                    AR_ServerConfig.SERVERCONFIG_URL_CUSTOMERSERVICE + "=" + AR_ServerConfig.strCustomerServiceUrl + "\r\n" +
                    AR_ServerConfig.SERVERCONFIG_UI_MESSAGELOGIN_ENG + "=" + AR_ServerConfig.strUiMessageLogInEng + "\r\n" +
                    AR_ServerConfig.SERVERCONFIG_UI_MESSAGELOGIN_CHT + "=" + AR_ServerConfig.strUiMessageLogInCht + "\r\n" +
                    AR_ServerConfig.SERVERCONFIG_UI_MESSAGELOGIN_CHS + "=" + AR_ServerConfig.strUiMessageLogInChs + "\r\n" +
                    AR_ServerConfig.SERVERCONFIG_UI_MEMBERSHIP_ENG + "=" + AR_ServerConfig.strUiMembershipEng + "\r\n" +
                    AR_ServerConfig.SERVERCONFIG_UI_MEMBERSHIP_CHT + "=" + AR_ServerConfig.strUiMembershipCht + "\r\n" +
                    AR_ServerConfig.SERVERCONFIG_UI_MEMBERSHIP_CHS + "=" + AR_ServerConfig.strUiMembershipChs + "\r\n";

                byte[] byFront = System.Text.Encoding.UTF8.GetBytes(strContent);
                byte[] byBack = AR_Encryptor.EN_EncryptBytes(byFront, AR_Parameter.strTeltefenKey, AR_Parameter.strTeltefenKey2);
                string strBack = AR_Math.MA_ByteArrayToHexString(byBack);

                // The server name stays unencrypted on the first line. A line break inside it
                // would shift the hex payload off line two and make the next load fail.
                string strAll = AR_ServerConfig.strServerName + "\r\n" + strBack;

                // The old file is removed before writing. If the write then throws, no config file
                // remains and -1 is returned.
                System.IO.File.Delete(AR_Path.strServerConfigFilePath);
                System.IO.File.WriteAllText(AR_Path.strServerConfigFilePath, strAll, System.Text.Encoding.UTF8);
            }
            catch(Exception ex)
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "SC: Save file: Failed. Exception=" + ex.Message);
                return -1;
            }

            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "SC: Save file: Done");
            return 0;
        }

        /*
         * ContactInfo
         */
        public class ContactInfo
        { 
            /// <summary>
            /// Label and value taken from one tab-separated line of the contact file. Both are
            /// empty for a blank line.
            /// </summary>
            public string strName;
            public string strValue;
        }
        /// <summary>
        /// Replaced with a new list on every SV_LoadContactInfoFromFile call, so earlier references
        /// keep the old entries.
        /// </summary>
        public static List<ContactInfo> listContactInfo;

        /// <summary>
        /// Fills listContactInfo from the section for strLanguage and returns the entry count. A
        /// missing file or missing markers give 0 with an empty list. This method has no catch, so
        /// read errors reach the caller.
        /// </summary>
        public static int SV_LoadContactInfoFromFile(string strLanguage)
        {
            // Both markers are the same string, so the section runs from the first line equal to
            // it up to the next such line.
            string strPrefix = @"<" + strLanguage + ">";
            string strPostfix = @"<" + strLanguage + ">";
            listContactInfo = new List<ContactInfo>();

            if (File.Exists(AR_Path.strContactInfoFilePath))
            {
                string[] byAll = File.ReadAllLines(AR_Path.strContactInfoFilePath);
                int intPrIndex = -1;
                int intPoIndex = -1;

                for (int intI = 0; intI < byAll.Length; intI++)
                {
                    // Only the first match is kept. Lines must equal the marker exactly, so
                    // surrounding spaces prevent a match.
                    if (intPrIndex == -1 && byAll[intI].Equals(strPrefix))
                        intPrIndex = intI;

                    if (intPoIndex == -1 && byAll[intI].Equals(strPostfix) && intPrIndex != intI)
                        intPoIndex = intI;
                }

                if (intPrIndex >= 0 && intPoIndex >= 0)
                {
                    for (int intI = intPrIndex + 1; intI < intPoIndex; intI++)
                    {
                        ContactInfo contactInfoTemp = new ContactInfo();
                        // Blank lines inside the section still add an entry, with empty name and
                        // value, and they count toward the returned total.
                        if (string.IsNullOrEmpty(byAll[intI]))
                        {
                            contactInfoTemp.strName = string.Empty;
                            contactInfoTemp.strValue = string.Empty;
                        }
                        else
                        {
                            // Each non-blank line needs at least one tab. Without one, strSplit[1]
                            // throws and the exception leaves the method. Text after a second tab
                            // is dropped.
                            string[] strSplit = byAll[intI].Split(new char[] { '\t' });
                            contactInfoTemp.strName = strSplit[0];
                            contactInfoTemp.strValue = strSplit[1];
                        }
                        AR_ServerConfig.listContactInfo.Add(contactInfoTemp);
                    }
                }
            }

            return AR_ServerConfig.listContactInfo.Count;
        }
    }
}
