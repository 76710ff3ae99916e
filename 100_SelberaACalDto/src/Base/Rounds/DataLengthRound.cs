/*
 * Rounds a double to a number of significant digits counted from its integer part. GetDigits turns
 * the digit count into decimal places, and Round and RoundToString apply them with Math.Round.
 */
using System;

namespace Selbera.ACal.Dto.Base.Rounds
{
    /// <summary>
    /// 基于有效数位的数据修约类
    /// </summary>
    public class DataLengthRound
    {
        /// <summary>
        /// 对数据进行保留有效位的修约
        /// </summary>
        /// <param name="value">数据</param>
        /// <param name="length">保留的有效位数</param>
        /// <returns>保留length有效数据后的数据</returns>
        public static double Round(double value, int length)
        {
            // A length of zero or less returns the value unrounded.
            if (length <= 0) return value;
            int newLength = GetDigits(value, length);
            return Math.Round(value, newLength);
        }

        /// <summary>
        /// 对数据进行保留有效位的修约并将结果用字符串表示
        /// </summary>
        /// <param name="value">数据</param>
        /// <param name="length">保留的有效位数</param>
        /// <returns>保留length有效数据的字符串</returns>
        public static string RoundToString(double value, int length)
        {
            if (length <= 0) return value.ToString();
            int newLength = GetDigits(value, length);

            // F format keeps trailing zeros. For example, 12 with length 3 gets 1 decimal place
            // and gives "12.0".
            return Math.Round(value, newLength).ToString("F" + newLength.ToString());
        }

        /// <summary>
        /// 获取保留有效位数和数据对应的实际小数位数
        /// </summary>
        /// <param name="value">数据</param>
        /// <param name="length">有效位数</param>
        /// <returns>保留有效数据所需的小数位数</returns>
        public static int GetDigits(double value, int length)
        {
            int n = -1;
            double doInput = Math.Abs(value);
            for (int i = 0; i < _roundLimit.Length; i++)
            {
                // The index of the first limit above |value|, plus one, is the count of integer
                // digits. Example: 12.345 is first below 100, giving 2, so length 3 leaves 1
                // decimal place and Round returns 12.3. Any value below 10 counts as one digit, so
                // 0.01234 with length 3 gets 2 places and becomes 0.01.
                if (doInput < _roundLimit[i])
                {
                    n = i + 1;
                    break;
                }
            }
            // NaN and magnitudes of 1e9 or more match no limit and get 0 places. Values with more
            // integer digits than length also get 0 places, so 12345 with length 3 stays 12345.
            if (n < 0) n = 0;
            else n = length - n;
            if (n < 0) n = 0;

            return n;
        }

        /// <summary>
        /// 依据有效位数，获取数据修约分度值，例如有效位数3位，就是，能被电脑显示用来表达数据的数据
        /// </summary>
        /// <param name="length">有效位数</param>
        /// <returns>修约分度</returns>
        public static double GetResolution(int length)
        {
            if (length < 0) return 1d;
            // Length 3 gives 0.001, and length 0 gives 1.
            return Math.Pow(10, -length);
        }

        /// <summary>
        /// 限定对度值的四舍五入修约的数值
        /// </summary>
        private readonly static double[] _roundLimit = new double[] { 10, 100, 1000, 10000, 100000, 1000000, 10000000, 100000000, 1000000000 };
    }
}
