using System;

namespace Cal2.Util
{
    /// <summary>
    /// 处理有效数字位数取整</summary>
    public class DataLengthRound
    {
        /// <summary>
        /// 有效数字位数取整舍入</summary>
        /// <param name="value">要取整的值</param>
        /// <param name="length">有效数字位数</param>
        /// <returns>有效数字取整结果</returns>
        public static double Round(double value, int length)
        {
            // A zero or negative length means no rounding: the value comes back unchanged.
            if (length <= 0)
            {
                return value;
            }
            //四舍五入后的小数点位数
            int digit = GetRoundDigits(value, length);
            // Math.Round uses banker's rounding by default, so a tie such as 2.5 rounded to 0
            // places gives 2.
            return Math.Round(value, digit);
        }
        /// <summary>
        /// 返回要计算有效数字的 double 向后保留的小数点有效位</summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string RoundToString(double value, int length)
        {
            if (length <= 0)
            {
                // With no rounding the default ToString form is used, not a fixed number of
                // decimals.
                return value.ToString();
            }
            //四舍五入后的小数点位数
            int digit = GetRoundDigits(value, length);
            //四舍五入后的结果固化小数点
            double roundValue=Math.Round(value, digit);
            //固化显示的字符串           
            string valueStr = roundValue.ToString("F"+digit.ToString());
            return valueStr;
        }

        /// <summary>
        /// Decimals that keep length significant digits. Below 1 the leading zeros are not
        /// significant, e.g. 0.00123 with 3 keeps 5 decimals, where GetDigits counts "0." as a digit.
        /// </summary>
        private static int GetRoundDigits(double value, int length)
        {
            var absValue = Math.Abs(value);
            if (absValue > 0 && absValue < 1)
            {
                // Math.Round accepts at most 15 decimals.
                return Math.Min(15, length - (int)Math.Floor(Math.Log10(absValue)) - 1);
            }
            return GetDigits(value, length);
        }

        /// <summary>
        /// Upper bounds for 1 to 9 integer digits; a value at or above the last bound counts as
        /// having 10 or more.
        /// </summary>
        private static readonly double[] _roundLimit = new double[] { 10, 100, 1000, 10000, 100000, 1000000,10000000,100000000,1000000000 };

        //要计算的数为整数或1<要计算的数,1位有效数字，返回0小数位
        /// <summary>
        /// 返回按有效数字位数向后要保留的小数位数，超出返回小数（0.。。）引导</summary>
        /// <param name="value">待处理的数</param>
        /// <param name="length">保留几位有效数字</param>
        public static int GetDigits(double value, int length)
        {
            //定义小数点后保留为
            int digit = -1;
            //取绝对值（负数向小数前部分对齐比大小）
            var absValue = Math.Abs(value);

            // The first bound above |value| gives its count of integer digits, e.g. 123.4 stops at
            // 1000, so digit becomes 3.
            for (int index = 0; index < _roundLimit.Length; index++)
            {
                if (absValue < _roundLimit[index])
                {
                    digit = index + 1;
                    break;
                }
            }
            
            // No bound matched, so the value has at least 10 integer digits and keeps no decimals.
            if (digit < 0)//未找到，表示value在十亿以上
            {
                digit = 0;//小数点后留0位
            }
            else
            {
                // Decimals = significant digits minus integer digits, e.g. 123.4 with length 5
                // gives 5 - 3 = 2, so 123.40.
                digit = length - digit;
            }
            //四舍五入后的小数点位数
            if (digit < 0)
            {
                // More integer digits than requested does not round to tens or hundreds; 0
                // decimals is the floor.
                digit = 0;
            }
            return digit;
        }

        /// <summary>
        /// 此函数去取小数位后0的个数，于找最多的有效位数的需求无关
        /// value=0.000000000213 原始的 digit＝0，这样可以找到所有值的小数点后最大小数点位数</summary>
        /// <param name="value"></param>
        /// <returns></returns>
        [Obsolete("DEV001 于 20190606：逻辑错误。传入 0.075 返回了 2，应返回 3。弃用此方法，使用 Cal2.Util.DecimalDigitsRound.GetDataDigits() 方法代替。", true)]
        public static int GetDigits(double value)
        {
            var absValue = Math.Abs(value);
            if (absValue == 0 || double.IsNaN(absValue))
                return 0;

            int digit = 0;
            while (true)
            {
                if (absValue >= 1)
                {
                    break;
                }
                digit++;
                absValue *= 10;
            };
            return digit;
        }
        /// <summary>
        /// 获取对应小数点下最小分辨率</summary>
        /// <param name="length"></param>
        /// <returns></returns>
        public static double GetResolution(int length)
        {
            //参数为负数
            if (length < 0)
            {
                // A negative length falls back to a resolution of 1.
                return 1;
            }
            else
            {
                //参数为0，小数点后有效位为0，最小分辨率为1：1x10的 - 0 次方
                //参数为1，小数点后有效位为1，最小分辨率为0.1：1x10的 -1 次方
                //参数2：0.01：1x10的-2次方
                return Math.Pow(10, -length);
            }
        }
    }
}
