/*
 * Static helpers used across the client: parsing and comparing timestamps written as digit
 * strings, toggling single- or multi-choice selections while reporting what changed, packing
 * version strings into integers, element-wise boolean array logic, hex decoding, bounded
 * substrings, random and collision-free file names, and splitting the launch URL held by App into
 * an action and query values. The methods keep no state of their own. MA_CheckAuthTime builds on
 * MA_StringToDatetime. MA_GetNewSecretFileName builds on MA_ReverseString and reads
 * ARAP_Path.strSecretDirPathN, so ARAP_Path.PA_InitPath must have run first.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Collections.Specialized;
using System.Web;

namespace FontManagerClient
{
    public class ARAP_Math
    {
        /// <summary>
        /// Compares a timestamp string with dt field by field, from year down to second, and
        /// returns 1 if the string is later, -1 if earlier and 0 if equal to the second; dt's
        /// milliseconds are ignored. A null or empty string counts as earlier. Otherwise the string
        /// must reduce to at least fourteen digits in year, month, day, hour, minute, second order,
        /// or Substring or int.Parse throws to the caller.
        /// </summary>
        public static int MA_CompareTime(string str, DateTime dt)
        {
            if (string.IsNullOrEmpty(str))
            {
                return -1;
            }

            // Dropping the separators makes 'yyyy-MM-dd HH:mm:ss' and 'yyyyMMdd_HHmmss' style text
            // both become the same fixed-width run 'yyyyMMddHHmmss'.
            string strDateTimePart = str.Replace("-", "").Replace(" ", "").Replace(":", "").Replace("_", "");
            // A field is parsed only after all higher fields tie, so a malformed later field does
            // not throw when an earlier field already decides the result.
            int intYear = int.Parse(strDateTimePart.Substring(0, 4));
            if (intYear > dt.Year)
            {
                return 1;
            }
            else if (intYear < dt.Year)
            {
                return -1;
            }

            int intMonth = int.Parse(strDateTimePart.Substring(4, 2));
            if (intMonth > dt.Month)
            {
                return 1;
            }
            else if (intMonth < dt.Month)
            {
                return -1;
            }

            int intDay = int.Parse(strDateTimePart.Substring(6, 2));
            if (intDay > dt.Day)
            {
                return 1;
            }
            else if (intDay < dt.Day)
            {
                return -1;
            }

            int intHour = int.Parse(strDateTimePart.Substring(8, 2));
            if (intHour > dt.Hour)
            {
                return 1;
            }
            else if (intHour < dt.Hour)
            {
                return -1;
            }

            int intMinute = int.Parse(strDateTimePart.Substring(10, 2));
            if (intMinute > dt.Minute)
            {
                return 1;
            }
            else if (intMinute < dt.Minute)
            {
                return -1;
            }

            int intSecond = int.Parse(strDateTimePart.Substring(12, 2));
            if (intSecond > dt.Second)
            {
                return 1;
            }
            else if (intSecond < dt.Second)
            {
                return -1;
            }

            return 0;
        }
        /// <summary>
        /// Parses the same fixed-width digit layout as MA_CompareTime. Any failure, such as null,
        /// too few digits or an out-of-range month or day, is logged and replaced by the current
        /// local time instead of being thrown, so callers cannot tell a bad string from one equal
        /// to now.
        /// </summary>
        public static DateTime MA_StringToDatetime(string str)
        {
            try
            {
                string strDateTimePart = str.Replace("-", "").Replace(" ", "").Replace(":", "").Replace("_", "");
                int intYear = int.Parse(strDateTimePart.Substring(0, 4));
                int intMonth = int.Parse(strDateTimePart.Substring(4, 2));
                int intDay = int.Parse(strDateTimePart.Substring(6, 2));
                int intHour = int.Parse(strDateTimePart.Substring(8, 2));
                int intMinute = int.Parse(strDateTimePart.Substring(10, 2));
                int intSecond = int.Parse(strDateTimePart.Substring(12, 2));

                return new DateTime(intYear, intMonth, intDay, intHour, intMinute, intSecond);
            }
            catch
            {
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, @"MA: Parse DateTime failed" + "\r\n");
                return DateTime.Now;
            }
        }
        /// <summary>
        /// Any text int.Parse rejects, including null, empty or out-of-range text, yields
        /// ARAP_DataUsage.CONSTANT_NotifyDay_Default.
        /// </summary>
        public static int MA_NotifyDayStringToInt(string str)
        {
            try
            {
                return int.Parse(str);
            }
            catch
            {
                return ARAP_DataUsage.CONSTANT_NotifyDay_Default;
            }
        }
        /// <summary>
        /// Treats strListSelection as a single choice held at index 0 and changes it in place,
        /// returning the same list while the out lists report the change. Picking the current item
        /// clears it, and picking another replaces it; for example [A] with B gives [B], added [B],
        /// removed [A].
        /// </summary>
        public static List<string> MA_SingleSelection(out List<string> strListAdded, out List<string> strListRemoved, List<string> strListSelection, string strSelectionNew)
        {
            strListAdded = new List<string>();
            strListRemoved = new List<string>();
            if (strListSelection.Count == 0)
            {
                strListAdded.Add(strSelectionNew);
                strListSelection.Add(strSelectionNew);
            }
            else if (strListSelection[0] == strSelectionNew)
            {
                strListRemoved.Add(strListSelection[0]);
                strListSelection.RemoveAt(0);
            }
            else
            {
                strListRemoved.Add(strListSelection[0]);
                strListAdded.Add(strSelectionNew);
                strListSelection[0] = strSelectionNew;
            }
            return strListSelection;
        }
        /// <summary>
        /// Appends characters from last to first, so 'abc' gives 'cba' and an empty string gives an
        /// empty string.
        /// </summary>
        public static string MA_ReverseString(string strOriginal)
        {
            string strReverse = string.Empty;
            char[] chrArr = strOriginal.ToCharArray();
            for (int intI = strOriginal.Length - 1; intI >= 0; intI--)
            {
                strReverse = strReverse + strOriginal[intI].ToString();
            }
            return strReverse;
        }
        public static int MA_VersionStringToInt(string strVersion)
        {
            string[] strArrVersion = strVersion.Split('.');
            string strInt= strArrVersion[0].PadLeft(2, '0') +
                strArrVersion[1].PadLeft(2, '0') +
                strArrVersion[2].PadLeft(2, '0') +
                strArrVersion[3].PadLeft(3, '0');
            int intInt = 0;
            if (!int.TryParse(strInt, out intInt))
            {
                intInt = 0;
            }
            return intInt;
        }
        /// <summary>
        /// The result always has booArr1's length; if the lengths differ, it is a plain copy of
        /// booArr1 and an error is logged.
        /// </summary>
        public static bool[] MA_GroupAnd(bool[] booArr1, bool[] booArr2)
        {
            bool[] booArrResult = new bool[booArr1.Length];
            if (booArr1.Length == booArr2.Length)
            {
                for (int intI = 0; intI < booArr1.Length; intI++)
                {
                    booArrResult[intI] = (booArr1[intI] && booArr2[intI]);
                }
            }
            else
            {
                for (int intI = 0; intI < booArr1.Length; intI++)
                {
                    booArrResult[intI] = booArr1[intI];
                }
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, @"MA: Operator AND failed" + "\r\n");
            }
            return booArrResult;
        }
        /// <summary>
        /// Same length rule as MA_GroupAnd: on a mismatch the result copies booArr1 and an error is
        /// logged.
        /// </summary>
        public static bool[] MA_GroupOr(bool[] booArr1, bool[] booArr2)
        {
            bool[] booArrResult = new bool[booArr1.Length];
            if (booArr1.Length == booArr2.Length)
            {
                for (int intI = 0; intI < booArr1.Length; intI++)
                {
                    booArrResult[intI] = (booArr1[intI] || booArr2[intI]);
                }
            }
            else
            {
                for (int intI = 0; intI < booArr1.Length; intI++)
                {
                    booArrResult[intI] = booArr1[intI];
                }
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, @"MA: Operator OR failed" + "\r\n");
            }
            return booArrResult;
        }
        /// <summary>
        /// Decodes two hex digits per byte, so '0A1F' gives {0x0A, 0x1F}. The input must have an
        /// even length and contain only hex digits, or Substring or Convert.ToByte throws.
        /// </summary>
        public static byte[] MA_HexStringToByteArray(string hexString)
        {
            int intCharLength = hexString.Length;
            byte[] result = new byte[intCharLength / 2];
            for (int i = 0; i < intCharLength; i += 2)
            {
                result[i / 2] = System.Convert.ToByte(hexString.Substring(i, 2), 16);
            }
            return result;
        }
        /// <summary>
        /// True when dtNow lies inside the inclusive window from strStartDate to strEndDate. A null
        /// or empty bound leaves that side open, so two empty strings always pass. An unparsable
        /// bound does not throw, because MA_StringToDatetime substitutes the current time and that
        /// time is compared instead.
        /// </summary>
        public static bool MA_CheckAuthTime(string strStartDate, string strEndDate, DateTime dtNow)
        {
            bool booStart = true;
            try
            {
                if (!string.IsNullOrEmpty(strStartDate))
                {
                    DateTime dtStart = MA_StringToDatetime(strStartDate);
                    TimeSpan ts = dtStart.Subtract(dtNow);
                    booStart = (ts.TotalSeconds <= 0);
                }
            }
            catch { }

            bool booEnd = true;
            try
            {
                if (!string.IsNullOrEmpty(strEndDate))
                {
                    DateTime dtEnd = MA_StringToDatetime(strEndDate);
                    TimeSpan ts = dtEnd.Subtract(dtNow);
                    booEnd = (ts.TotalSeconds >= 0);
                }
            }
            catch { }

            return (booStart && booEnd);
        }

        /// <summary>
        /// Truncates to intLength characters; shorter input comes back unchanged.
        /// </summary>
        public static string MA_SafeSubstring(string strInput, int intLength)
        {
            if (strInput.Length >= intLength)
            {
                strInput = strInput.Substring(0, intLength);
            }
            return strInput;
        }
        /// <summary>
        /// Extracts only when the whole range fits; otherwise the full input is returned unclipped.
        /// For example ('abcdef', 2, 3) gives 'cde', but ('abc', 2, 3) gives 'abc'.
        /// </summary>
        public static string MA_SafeSubstring(string strInput, int intOffset, int intLength)
        {
            if (strInput.Length >= intOffset + intLength)
            {
                strInput = strInput.Substring(intOffset, intLength);
            }
            return strInput;
        }
        /// <summary>
        /// Reverses strCipherFileName and, while that name already exists in
        /// ARAP_Path.strSecretDirPathN, tries _1, _2 and so on; for example 'abc' gives 'cba', then
        /// 'cba_1'. Only the name is returned, not the path.
        /// </summary>
        public static string MA_GetNewSecretFileName(string strCipherFileName)
        {
            string strNewSecret = string.Empty;
            string strNewSecretPath = string.Empty;
            int intCounter = 0;
            do
            {
                string strCounterPossible = (intCounter == 0 ? string.Empty : string.Format("_{0}", intCounter.ToString()));
                intCounter++;
                strNewSecret = MA_ReverseString(strCipherFileName) + strCounterPossible;
                strNewSecretPath = ARAP_Path.strSecretDirPathN + "\\" + strNewSecret;
            } while (File.Exists(strNewSecretPath));

            return strNewSecret;
        }
        /// <summary>
        /// Draws intLength characters uniformly from the 62 digits and ASCII letters; zero or a
        /// negative length gives an empty string.
        /// </summary>
        public static string MA_RandomString(int intLength)
        {
            var chars = @"0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz";
            var randomString = new StringBuilder();
            var random = new Random();
            string strChar = string.Empty;

            for (int i = 0; i < intLength; i++)
            {
                int intIndex = random.Next(0, chars.Length);
                strChar = chars[intIndex].ToString();
 
                randomString.Append(strChar);
            }
            return randomString.ToString();
        }
        /// <summary>
        /// Splits App.strStartParameterByUrl at its first '?', so 'open?id=5&amp;x=1' gives action
        /// 'open' and id=5, x=1. Without a '?', both parts come back empty even if the text is not.
        /// A failed parse is logged, and nvcParam then stays the empty collection created here.
        /// </summary>
        public static void MA_ParseStartParameterUrl(out string strAction, out NameValueCollection nvcParam)
        {
            strAction = string.Empty;
            nvcParam = new NameValueCollection();

            string strParam = App.strStartParameterByUrl;
            string strUrlParam = string.Empty;
            int intQuestionMark = strParam.IndexOf('?');
            if (intQuestionMark >= 0)
            {
                // A '?' at position 0 gives an empty action, and a trailing '?' gives an empty
                // query.
                strAction = (intQuestionMark > 0 ? strParam.Substring(0, intQuestionMark) : string.Empty);
                strUrlParam = (intQuestionMark < strParam.Length - 1 ? strParam.Substring(intQuestionMark + 1) : string.Empty);
            }
            else
            {
                strAction = string.Empty;
                strUrlParam = string.Empty;
            }

            try
            {
                nvcParam = HttpUtility.ParseQueryString(strUrlParam);
            }
            catch (Exception ex)
            {
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI, string.Format("MA: 無法解析喚醒URL參數, {0}, Err={1}", strUrlParam, ex.Message));
            }
        }
        /// <summary>
        /// Toggles strSelectionNew in a multi-choice list changed in place: its first match is
        /// removed if present, otherwise it is appended. The out lists report which of the two
        /// happened, and the empty-list branch behaves like the not-found branch.
        /// </summary>
        public static List<string> MA_MultipleSelection(out List<string> strListAdded, out List<string> strListRemoved, List<string> strListSelection, string strSelectionNew)
        {
            strListAdded = new List<string>();
            strListRemoved = new List<string>();
            if (strListSelection.Count == 0)
            {
                strListAdded.Add(strSelectionNew);
                strListSelection.Add(strSelectionNew);
            }
            else
            {
                int intFind = strListSelection.IndexOf(strSelectionNew);
                if (intFind >= 0)
                {
                    strListRemoved.Add(strListSelection[intFind]);
                    strListSelection.RemoveAt(intFind);
                }
                else
                {
                    strListAdded.Add(strSelectionNew);
                    strListSelection.Add(strSelectionNew);
                }
            }
            return strListSelection;
        }
        public static string MA_GetDomainWithoutProtocol(string strDomain)
        {
            string[] strArr = strDomain.Split(new string[] { "://" }, 2, StringSplitOptions.RemoveEmptyEntries);
            return strArr.Count() > 1 ? strArr[1] : strArr[0];
        }
    }
}
