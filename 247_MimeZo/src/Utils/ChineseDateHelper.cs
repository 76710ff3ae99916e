/*
 * Maps date-period names between two Chinese word lists and an English list that share positions,
 * from day at index 0 to year at index 5; the Chinese lists differ only at index 1, where week is
 * "星期" in one and "周" in the other.
 */
using System.Collections.Generic;

namespace MimeZo.Utils
{
    public class ChineseDateHelper
    {
        List<string> strChnNames = new List<string>() { "天", "星期", "月", "季度", "半年", "年" };
        List<string> strChnNames1 = new List<string>() { "天", "周", "月", "季度", "半年", "年" };
        List<string> strEnNames = new List<string>() { "Day", "Week", "Month", "Quarter", " Half Year", "Year" };
        public ChineseDateHelper()
        {
        }
        /// <summary>
        /// Tries the first Chinese list, then the second: "周" gives -1, then 1, so "Week". A name
        /// in neither list indexes at -1 and throws ArgumentOutOfRangeException.
        /// </summary>
        public string ToEn(string x)
        {
            int index = strChnNames.IndexOf(x);
            string result = index >= 0 ? strEnNames[index] : null;
            if (string.IsNullOrEmpty(result))
                result = strEnNames[strChnNames1.IndexOf(x)];
            return result;
        }
        public string ToChn(string x)
        {
            // Matching is exact, so " Half Year" must keep its leading space; an unknown name
            // throws the same way.
            string result = strChnNames[strEnNames.IndexOf(x)];
            if (string.IsNullOrEmpty(result))
                result = strChnNames[strEnNames.IndexOf(x)];
            return result;
        }
    }
}
