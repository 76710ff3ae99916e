/*
 * Rounds a double so that its integer digits plus its decimals come to a given length, taking the
 * integer digit count from a table of powers of ten. Round and RoundToString both ask
 * GetDigits(value, length) for the decimal count, and the string form keeps trailing zeros. A
 * second GetDigits counts the zeros after the point, and GetResolution turns a decimal count into
 * a step size.
 */
using System;

namespace Cal2.UserPlugs.UserPlugsBase
{
    /// <summary>
    /// 根据精度保留小数位数
    /// </summary>
    public class DataLengthRound
    {
        #region Property

        /// <summary>
        /// 精度梯度
        /// <para>小于10保留最长的位数</para>
        /// <para>大于等于10保留最短的位数</para>
        /// <para>所有数据绝对值小于等于999999100为最大精度</para>
        /// </summary>
        static readonly double[] _roundLimit = new double[] { 10, 100, 1000, 10000, 100000, 1000000, 10000000, 100000000, 1000000000 };

        #endregion Property

        #region StaticMethod

        #region public static double Round(double value, int length)

        /// <summary>
        /// 根据设定精度保留小数位数
        /// </summary>
        /// <param name="value">数值</param>
        /// <param name="length">精度</param>
        /// <returns></returns>
        public static double Round(double value, int length)
        {
            // A length of zero or less leaves the value unrounded.
            if (length <= 0) return value;
            var digits = GetDigits(value, length);
            return Math.Round(value, digits);
        }

        #endregion

        #region public static string RoundToString(double value, int length)

        /// <summary>
        /// 根据设定精度保留小数位数
        /// </summary>
        /// <param name="value">数值</param>
        /// <param name="length">精度</param>
        /// <returns></returns>
        public static string RoundToString(double value, int length)
        {
            if (length <= 0) return value.ToString();
            var digits = GetDigits(value, length);
            // The "F" format pads to the decimal count, so 12.5 with length 5 gets 3 decimals and
            // gives "12.500".
            return Math.Round(value, digits).ToString("F" + digits);
        }

        #endregion

        #region public static int GetDigits(double value, int length)

        /// <summary>
        /// 根据精度算出保留小数位数
        /// </summary>
        /// <param name="value">数值</param>
        /// <param name="length">精度</param>
        /// <returns></returns>
        public static int GetDigits(double value, int length)
        {
            int digits = -1;

            double num = Math.Abs(value);

            // The first limit above the absolute value gives the integer digit count: 123.456
            // stops at 1000, i = 2, so 3 digits; anything below 10, 0.5 included, counts as 1.
            for (int i = 0; i < _roundLimit.Length; i++)
            {
                if (num < _roundLimit[i])
                {
                    digits = i + 1;
                    break;
                }
            }

            // At or above 1e9, and for NaN, no limit matches and the result is 0; otherwise it is
            // length minus integer digits, floored at 0, so 123.456 with length 5 keeps 2
            // decimals.
            if (digits < 0) digits = 0;
            else digits = length - digits;
            if (digits < 0) digits = 0;
            return digits;
        }

        /// <summary>
        /// 根据小数绝对值中非零数位所在位置算出保留小数位数
        /// <para>如0.124返回1</para>
        /// <para>如0.0124返回2</para>
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static int GetDigits(double value)
        {
            var num = Math.Abs(value);
            // Zero and NaN return early because the loop below would never reach 1 for them.
            if (num == 0 || double.IsNaN(num)) return 0;

            int digits = 0;

            // Each pass multiplies by 10 until the value reaches 1: 0.0124 becomes 0.124, then
            // 1.24, giving 2.
            while (true)
            {
                if (num >= 1) break;
                digits++;
                num *= 10;
            }

            return digits;
        }

        #endregion

        #region public static double GetResolution(int length)

        /// <summary>
        /// 根据小数精度算出小数精度
        /// </summary>
        /// <param name="length">精度</param>
        /// <returns></returns>
        public static double GetResolution(int length)
        {
            // Negative lengths give a step of 1; otherwise the step is 10 to the minus length, so
            // 3 gives 0.001.
            if (length < 0) return 1;
            return Math.Pow(10, -length);
        }

        #endregion

        #endregion StaticMethod
    }
}
