/*
 * Rounds numbers to strings for scale values: Round45 formats with standard rounding, Round4 cuts
 * at the requested digit and Round5 steps up at it. FormatRound5 and FormatRound4 choose the digit
 * for values between 0 and 1 and report through decimals how many digits follow the separator in
 * the result.
 */
using System;
using System.Globalization;

namespace CalneVia.Windows.Drawing
{
    static class MyMath
    {
        /// <summary>
        /// A decimals value the F format rejects, such as a negative one, falls back to
        /// value.ToString().
        /// </summary>
        public static string Round45(double value, int decimals)
        {
            try
            {
                return String.Format("{0:F" + decimals + "}", value);
            }
            catch
            {
                return value.ToString();
            }
        }

        /// <summary>
        /// Formats with two extra digits, drops them and formats again, so the value is cut rather
        /// than rounded: 1.239 with 2 decimals gives "1.2390", then "1.23". Double.Parse is outside
        /// the try, so its exceptions reach the caller.
        /// </summary>
        public static string Round4(double value, int decimals)
        {
            string result = "";

            string formatF = "{0:F" + decimals + "}";

            int i = decimals + 2;

            string s1 = "{0:F" + i + "}";

            string number = String.Format(s1, value);
            number = number.Substring(0, number.Length - 2);

            value = Double.Parse(number);

            try
            {
                result = String.Format(formatF, value);
            }
            catch
            {
                result = value.ToString();
            }
            return result;
        }

        /// <summary>
        /// Replaces the two extra digits with 99 before the final format, so the result steps up at
        /// the last kept digit: 1.23456 with 2 decimals gives "1.2346", then "1.2399", then "1.24";
        /// even 1.2 becomes "1.21".
        /// </summary>
        public static string Round5(double value, int decimals)
        {
            string result = "";

            string formatF = "{0:F" + decimals + "}";

            int i = decimals + 2;

            string s1 = "{0:F" + i + "}";

            string number = String.Format(s1, value);
            number = number.Substring(0, number.Length - 2) + "99";

            value = Double.Parse(number);

            try
            {
                result = String.Format(formatF, value);
            }
            catch
            {
                result = value.ToString();
            }
            return result;
        }

        /// <summary>
        /// For values between 0 and 1 the loop multiplies by 10 until reaching 1, so the rounding
        /// digit is the first significant one: 0.0342 reaches 3.42 at i = 1, giving Round5(0.0342,
        /// 2) = "0.04" and decimals = 2. Other values use the decimals passed in; values too small
        /// to reach 1 in 16 steps keep value.ToString().
        /// </summary>
        public static string FormatRound5(double value, ref int decimals)
        {
            string s = value.ToString();
            double a = value;

            try
            {
                if (value < 1 && value > 0)
                {
                    for (int i = 0; i < 16; i++)
                    {
                        a *= 10;
                        if (a >= 1)
                        {
                            s = Round5(value, i + 1);
                            break;
                        }
                    }
                }
                else
                {
                    s = s = Round5(value, decimals);
                }
            }
            catch
            {
                s = value.ToString();
            }
            int tempDecimals = s.IndexOf(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);


            // With no decimal separator, IndexOf returns −1 and decimals becomes 0.
            decimals = tempDecimals < 0 ? 0 : s.Length - tempDecimals - NumberFormatInfo.CurrentInfo.NumberDecimalSeparator.Length;

            return s;
        }

        /// <summary>
        /// Same digit choice as FormatRound5 but cuts through Round4, so 0.0378 gives "0.03".
        /// </summary>
        public static string FormatRound4(double value, ref int decimals)
        {
            string s = value.ToString();
            double a = value;

            try
            {
                if (value < 1 && value > 0)
                {
                    for (int i = 0; i < 16; i++)
                    {
                        a *= 10;
                        if (a >= 1)
                        {
                            s = Round4(value, i + 1);
                            break;
                        }
                    }
                }
                else
                {
                    s = s = Round4(value, decimals);
                }
            }
            catch
            {
                s = value.ToString();
            }
            int tempDecimals = s.IndexOf(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);


            decimals = tempDecimals < 0 ? 0 : s.Length - tempDecimals - NumberFormatInfo.CurrentInfo.NumberDecimalSeparator.Length;

            return s;
        }
    }
}
