/*
 * Translates period names between Chinese and English by position, since the three lists are
 * parallel: for example, index 1 pairs 星期 and 周 with Week.
 */
#region

using System;
using System.Collections.Generic;
using System.Windows;
using Cal2.UserPlugs.UserPlugsBase.Utils;
using IniParser.Model;

#endregion

namespace Cal2.UserPlugs.UserPlugsBase
{
    public class ChineseDateHelper
    {
        #region Fields

        private readonly List<string> strChnNames = new List<string> {"天", "星期", "月", "季度", "半年", "年"};
        private readonly List<string> strChnNames1 = new List<string> {"天", "周", "月", "季度", "半年", "年"};
        private readonly List<string> strEnNames = new List<string> {"Day", "Week", "Month", "Quarter", " Half Year", "Year"};

        #endregion

        /// <summary>
        /// Tries the first Chinese list and then the second. ToEn("周") misses the first list (-1,
        /// so en stays null) and finds index 1 in the second, giving "Week". A name in neither list
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        public string ToEn(string x)
        {
            var index = strChnNames.IndexOf(x);
            var en = index >= 0 ? strEnNames[index] : null;
            if (string.IsNullOrEmpty(en))
                en = strEnNames[strChnNames1.IndexOf(x)];

            return en;
        }

        /// <summary>
        /// Always maps to the first Chinese list, so ToChn("Week") gives 星期, not 周.
        /// </summary>
        public string ToChn(string x)
        {
            var chn = strChnNames[strEnNames.IndexOf(x)];
            if (string.IsNullOrEmpty(chn))
                chn = strChnNames[strEnNames.IndexOf(x)];

            return chn;
        }
    }
}
