/*
 * Rounds a number to a total count of integer plus decimal digits. GetDigits(value, length) finds
 * the magnitude's integer digits from the power-of-ten table and returns how many decimal places
 * remain of length; Round rounds to that many places with Math.Round and RoundToString formats
 * with the same count. A length of zero or less leaves the value as it is. GetDigits(value) and
 * GetResolution are standalone helpers.
 */
using System;

namespace Selbera.Aspose.Excel
{
    /// <summary>
    /// 按长度操作
    /// </summary>
    public class DataLengthRound
    {
        private static readonly double[] _roundLimit = new double[] { 10, 100, 1000, 10000, 100000, 1000000, 10000000, 100000000, 1000000000 };

        /// <summary>
        /// 计算数据修约
        /// </summary>
        /// <param name="value">原始值</param>
        /// <param name="length">有效长度</param>
        public static double Round(double value, int length)
        {
            if (length <= 0)
                return value;
            else
            {
                int digits = GetDigits(value, length);
                return Math.Round(value, digits);
            }
        }

        public static string RoundToString(double value, int length)
        {
            if (length <= 0)
                return value.ToString();
            else
            {
                int digits = GetDigits(value, length);
                double round = Round(value, length);
                return round.ToString("F" + digits);
            }
        }

        /// <summary>
        /// 计算保留数据的小数位数
        /// </summary>
        /// <param name="value">原值</param>
        /// <param name="length">保留长度</param>
        public static int GetDigits(double value, int length)
        {
            // Example: 123.456 with length 5 first falls below 1000 at index 2, so it has 3
            // integer digits and 5-3=2 decimals, giving 123.46. Values of 10^9 or more match no
            // entry and get 0 decimals, as does any value with more integer digits than length.
            int digits = -1;
            double tvalue = Math.Abs(value);
            for (int i = 0; i < _roundLimit.Length; i++)
            {
                if (tvalue < _roundLimit[i])
                {
                    digits = i + 1;
                    break;
                }
            }

            if (digits < 0)
                digits = 0;
            else
                digits = length - digits;
            if (digits < 0) digits = 0;
            return digits;
        }

        /// <summary>
        /// 原始值的小数位数
        /// </summary>
        /// <param name="value">原始值</param>
        public static int GetDigits(double value)
        {
            // Counts multiplications by 10 needed to reach 1: 0.05 gives 2, and any value of 1 or
            // more gives 0. Zero and NaN return early so the loop always ends.
            double valueAbs = Math.Abs(value);
            if (valueAbs == 0 || double.IsNaN(valueAbs))
                return 0;
            int digits = 0;
            for (; ; )
            {
                if (valueAbs >= 1) break;
                digits++;
                valueAbs *= 10;
            }
            return digits;
        }

        /// <summary>
        /// 计算小数的分辨率
        /// </summary>
        /// <param name="length"></param>
        /// <returns></returns>
        public static double GetResolution(int length)
        {
            if (length < 0)
                return 1;
            return Math.Pow(10, -length);
        }
    }
}
