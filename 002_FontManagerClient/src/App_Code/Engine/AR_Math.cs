using System;
using System.Collections.Generic;
using System.Text;
using FontManagerClient.App_Code.Module;

namespace FontManagerClient.App_Code.Engine
{
    /// <summary>
    /// Shared helpers for dates, timers, selections, strings and versions.
    /// </summary>
    class AR_Math
    {
        /// <summary>
        /// Reads "yyyyMMddHHmmss" (separators "-", " ", ":", "_" are removed first; a date with
        /// only "yyyyMMdd" is midnight). Anything else gives AR_Parameter.dtDefault.
        /// </summary>
        public static DateTime MA_ConvertStringToDateTime(string str)
        {
            try
            {
                string strDateTimePart = str.Replace("-", "").Replace(" ", "").Replace(":", "").Replace("_", "");
                if (strDateTimePart.Length == 8)
                {
                    strDateTimePart += "000000";
                }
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
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "MA: Parse DateTime failed: " + str);
                return AR_Parameter.dtDefault;
            }
        }

        // 距離下一分鐘整的毫秒數
        public static int MA_MillisecondsUntilNextMinute()
        {
            DateTime dtNow = DateTime.Now;
            DateTime dtNext = new DateTime(dtNow.Year, dtNow.Month, dtNow.Day, dtNow.Hour, dtNow.Minute, 0).AddMinutes(1);
            return (int)dtNext.Subtract(dtNow).TotalMilliseconds;
        }

        // 距離明天零時的毫秒數
        public static int MA_MillisecondsUntilNextDay()
        {
            DateTime dtNow = DateTime.Now;
            return (int)dtNow.Date.AddDays(1).Subtract(dtNow).TotalMilliseconds;
        }

        // 距離下一次每日檢查升級時間(AR_Parameter.intTimeOfDailyCheckForUpdate 點整)的毫秒數
        public static int MA_MillisecondsUntilNextCheckForUpdates()
        {
            DateTime dtNow = DateTime.Now;
            DateTime dtNext = dtNow.Date.AddHours(AR_Parameter.intTimeOfDailyCheckForUpdate);
            if (dtNext <= dtNow)
            {
                dtNext = dtNext.AddDays(1);
            }
            return (int)dtNext.Subtract(dtNow).TotalMilliseconds;
        }

        /// <summary>
        /// "1.2.3.4" gives 0102003004 as an int (two digits for the first three parts, three for
        /// the last), the same form as AR_Parameter.intAppVersion. Not a number gives 0.
        /// </summary>
        public static int MA_Str2intForVersionNumber(string strVersion)
        {
            string[] strArrVersion = strVersion.Split('.');
            string strInt = strArrVersion[0].PadLeft(2, '0') +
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

        public static string MA_RevStr(string strOriginal)
        {
            char[] chrArr = strOriginal.ToCharArray();
            Array.Reverse(chrArr);
            return new string(chrArr);
        }

        public static string MA_ByteArrayToHexString(byte[] bytArr)
        {
            StringBuilder sb = new StringBuilder(bytArr.Length * 2);
            foreach (byte b in bytArr)
            {
                sb.Append(b.ToString("X2"));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Reads two hex digits per byte. An odd length makes the last Substring throw.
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

        // 搜尋結果集的交集與聯集：每個位置的值是搜尋等級(> 0 為符合，越小越優先)，-1 為不符合。
        // 兩者都符合時取較優先(較小)的等級。
        public static int[] MA_ArrayAnd(int[] intArr1, int[] intArr2)
        {
            int[] intArrResult = new int[intArr1.Length];
            for (int i = 0; i < intArr1.Length; i++)
            {
                intArrResult[i] = (intArr1[i] > 0 && intArr2[i] > 0) ? Math.Min(intArr1[i], intArr2[i]) : -1;
            }
            return intArrResult;
        }

        public static int[] MA_ArrayOr(int[] intArr1, int[] intArr2)
        {
            int[] intArrResult = new int[intArr1.Length];
            for (int i = 0; i < intArr1.Length; i++)
            {
                if (intArr1[i] > 0 && intArr2[i] > 0)
                    intArrResult[i] = Math.Min(intArr1[i], intArr2[i]);
                else
                    intArrResult[i] = (intArr1[i] > 0) ? intArr1[i] : (intArr2[i] > 0 ? intArr2[i] : -1);
            }
            return intArrResult;
        }

        /// <summary>
        /// Group-font map rows (AR_GroupList.GROUPFONTMAP_DATA_TRUE/FALSE per column). On a length
        /// mismatch the result copies the first list unchanged and logs an error.
        /// </summary>
        public static List<string> MA_GroupAnd(List<string> strList1, List<string> strList2)
        {
            List<string> strListResult = new List<string>(strList1);
            if (strList1.Count != strList2.Count)
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "MA: Operator AND failed");
                return strListResult;
            }
            for (int i = 0; i < strList1.Count; i++)
            {
                bool f_Result = AR_GroupList.GROUPFONTMAP_DATA_TRUE.Equals(strList1[i]) && AR_GroupList.GROUPFONTMAP_DATA_TRUE.Equals(strList2[i]);
                strListResult[i] = f_Result ? AR_GroupList.GROUPFONTMAP_DATA_TRUE : AR_GroupList.GROUPFONTMAP_DATA_FALSE;
            }
            return strListResult;
        }

        public static List<string> MA_GroupOr(List<string> strList1, List<string> strList2)
        {
            List<string> strListResult = new List<string>(strList1);
            if (strList1.Count != strList2.Count)
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "MA: Operator OR failed");
                return strListResult;
            }
            for (int i = 0; i < strList1.Count; i++)
            {
                bool f_Result = AR_GroupList.GROUPFONTMAP_DATA_TRUE.Equals(strList1[i]) || AR_GroupList.GROUPFONTMAP_DATA_TRUE.Equals(strList2[i]);
                strListResult[i] = f_Result ? AR_GroupList.GROUPFONTMAP_DATA_TRUE : AR_GroupList.GROUPFONTMAP_DATA_FALSE;
            }
            return strListResult;
        }

        /// <summary>
        /// Compares two group sequences of the form "L1,L2,…" part by part, numerically where both
        /// parts are numbers, otherwise as ordinal text; a shorter sequence that is a prefix of the
        /// other comes first. Negative, zero or positive like string.Compare.
        /// </summary>
        public static int MA_CompareSequence(string strSequence1, string strSequence2)
        {
            string[] strArr1 = strSequence1.Split(',');
            string[] strArr2 = strSequence2.Split(',');
            for (int i = 0; i < strArr1.Length && i < strArr2.Length; i++)
            {
                int int1, int2;
                int intResult;
                if (int.TryParse(strArr1[i], out int1) && int.TryParse(strArr2[i], out int2))
                    intResult = int1.CompareTo(int2);
                else
                    intResult = string.CompareOrdinal(strArr1[i], strArr2[i]);
                if (intResult != 0)
                    return intResult;
            }
            return strArr1.Length.CompareTo(strArr2.Length);
        }

        // 字串陣列中(序數比較)最小的值
        public static string MA_MinValueOfStringArray(string[] strArr)
        {
            string strMin = strArr[0];
            for (int i = 1; i < strArr.Length; i++)
            {
                if (string.CompareOrdinal(strArr[i], strMin) < 0)
                {
                    strMin = strArr[i];
                }
            }
            return strMin;
        }

        // 檔案大小轉為可讀字串，如 "512 B", "3.2 KB", "12.5 MB"
        public static string MA_TransFileSizeToReadableStr(long longSize)
        {
            string[] strArrUnit = { "B", "KB", "MB", "GB" };
            double dblSize = longSize;
            int intUnit = 0;
            while (dblSize >= 1024 && intUnit < strArrUnit.Length - 1)
            {
                dblSize /= 1024;
                intUnit++;
            }
            return (intUnit == 0 ? dblSize.ToString("0") : dblSize.ToString("0.0")) + " " + strArrUnit[intUnit];
        }

        /// <summary>
        /// The code point of the first character (a surrogate pair counts as one) as hex, at least
        /// four digits: "A" gives "0041", "一" gives "4E00", U+20000 gives "20000".
        /// </summary>
        public static string MA_TransSingleCharStringToUnicodePointString(string str)
        {
            int intCodePoint = char.IsSurrogatePair(str, 0) ? char.ConvertToUtf32(str, 0) : str[0];
            return intCodePoint.ToString("X4");
        }
    }
}
