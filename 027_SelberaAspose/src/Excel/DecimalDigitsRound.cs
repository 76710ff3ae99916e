/*
 * Rounds numbers to a given count of decimal places and formats them for display. RoundDecimal,
 * RoundDouble and Round go through decimal.Round, which rounds midpoints to even, while the "45"
 * methods round by formatting the double with "F", which rounds midpoints away from zero. A
 * negative digit count rounds to tens, hundreds and so on. String and double overloads parse or
 * convert, delegate to these cores, and on failure fall back to the input or an empty string. The
 * resolution methods round to multiples of a step, and the binding methods add units, signs or
 * trailing zeros.
 */
using System;

namespace Selbera.Aspose.Excel
{
    /// <summary>
    /// 按有效小数位数操作
    /// </summary>
    public class DecimalDigitsRound
    {
        /// <summary>
        /// 数据修约，分为正数修约，小于零修约
        /// </summary>
        /// <param name="gValue">数据</param>
        /// <param name="gDigits">有效小数位</param>
        /// <returns></returns>
        public static decimal RoundDecimal(decimal gValue, int gDigits)
        {
            decimal gSource = gValue;
            try
            {
                // A negative digit count scales the value by 10^gDigits, rounds it to a whole number
                // and scales it back.
                if (gDigits < 0)
                {
                    // Example with gDigits -2: 1250 × 0.01 = 12.5, decimal.Round gives 12
                    // (midpoint to even), and × 100 gives 1200; 1350 gives 1400.
                    gValue *= Convert.ToDecimal(Math.Pow(10, gDigits));
                    gValue = decimal.Round(gValue, 0);
                    gSource = gValue * Convert.ToDecimal(Math.Pow(10, gDigits * -1));
                }
                else
                {
                    // decimal.Round accepts 0 to 28 places, so a larger count throws and the catch
                    // returns the input unchanged.
                    gSource = decimal.Round(gValue, gDigits);
                }
            }
            catch
            {
                gSource = gValue;
            }
            return gSource;
        }

        /// <summary>
        ///  数据修约，分为正数修约，小于零修约
        /// </summary>
        /// <param name="gValue">数据</param>
        /// <param name="gDigits">有效小数位</param>
        /// <returns></returns>
        public static decimal RoundDecimal(double gValue, int gDigits)
        {
            decimal gD;
            try
            {
                // For NaN, infinity or a magnitude beyond decimal's range the conversion throws,
                // and the same conversion in the catch throws again, so the exception reaches the
                // caller.
                gD = RoundDecimal(Convert.ToDecimal(gValue), gDigits);
            }
            catch
            {
                gD = Convert.ToDecimal(gValue);
            }
            return gD;
        }

        /// <summary>
        /// 数据修约，分为正数修约，小于零修约
        /// </summary>
        /// <param name="gValue">数据</param>
        /// <param name="gDigits">有效小数位</param>
        /// <returns></returns>
        public static decimal RoundDecimal(string gValue, int gDigits)
        {
            decimal gD = 0;
            // Blank or whitespace text returns 0 and null throws on Trim. Convert.ToDecimal parses
            // with the current culture; text it cannot parse throws inside the try and again in
            // the catch.
            if (gValue.Trim() == "")
            {
                return gD;
            }
            try
            {
                gD = RoundDecimal(Convert.ToDecimal(gValue), gDigits);
            }
            catch
            {
                gD = Convert.ToDecimal(gValue);
            }
            return gD;
        }

        /// <summary>
        /// 数据修约，分为正数修约，小于零修约
        /// </summary>
        /// <param name="gValue">数据</param>
        /// <param name="gDigits">有效小数位</param>
        /// <returns></returns>
        public static decimal RoundDecimal(string gValue, string gDigits)
        {
            decimal gD = 0;
            if (gValue.Trim() == "")
            {
                return gD;
            }
            // A blank digit count means 0 decimals; a count that Convert.ToInt32 cannot read
            // throws, and the catch returns the value converted but unrounded, so ("1.26", "x")
            // gives 1.26.
            if (gDigits.Trim() == "")
            {
                gDigits = "0";
            }
            try
            {
                gD = RoundDecimal(Convert.ToDecimal(gValue), Convert.ToInt32(gDigits));
            }
            catch
            {
                gD = Convert.ToDecimal(gValue);
            }
            return gD;
        }


        /// <summary>
        /// 数据修约，分为正数修约，小于零修约
        /// </summary>
        /// <param name="gValue">数据</param>
        /// <param name="gDigits">有效小数位</param>
        /// <returns></returns>
        public static double RoundDouble(double gValue, int gDigits)
        {
            // NaN is returned before conversion; infinities fail Convert.ToDecimal and the catch
            // returns them unchanged. Example: 2.345 with 2 digits becomes 2.34, since
            // decimal.Round takes the midpoint to even.
            if (double.IsNaN(gValue)) return gValue;
            double gd = gValue;
            try
            {
                gd = Convert.ToDouble(RoundDecimal(Convert.ToDecimal(gValue), gDigits));
            }
            catch
            {
                gd = gValue;
            }
            return gd;
        }

        /// <summary>
        ///  数据修约，分为正数修约，小于零修约
        /// </summary>
        /// <param name="gValue">数据</param>
        /// <param name="gDigits">有效小数位</param>
        /// <returns></returns>
        public static double RoundDouble(string gValue, int gDigits)
        {
            double value = 0.0;
            try
            {
                if (gValue.Trim() == "")
                {
                    return value;
                }
                value = DataConverter.ToDouble(gValue);
                value = RoundDouble(value, gDigits);
            }
            catch
            {
                value = DataConverter.ToDouble(gValue);
            }
            return value;
        }

        /// <summary>
        ///  数据修约，分为正数修约，小于零修约
        /// </summary>
        /// <param name="gValue">数据</param>
        /// <param name="gDigits">有效小数位</param>
        /// <returns></returns>
        public static double RoundDouble(string gValue, string gDigits)
        {
            double result = 0.0;
            try
            {
                if (gValue.Trim() == "")
                {
                    return result;
                }
                if (gDigits.Trim() == "")
                {
                    gDigits = "0";
                }
                // A count int.Parse cannot read throws, and the catch returns the parsed value
                // unrounded; if the value itself cannot be parsed, the catch throws again.
                int digits = int.Parse(gDigits);
                result = DataConverter.ToDouble(gValue);
                result = RoundDouble(result, digits);
            }
            catch
            {
                result = DataConverter.ToDouble(gValue);
            }
            return result;
        }

        /// <summary>
        /// 数据修约，分为正数修约，小于零修约
        /// </summary>
        /// <param name="gValue">数据面有效小数点位数</param>
        /// <param name="gDigits">有效小数位</param>
        /// <returns>返回的绑定值</returns>
        public static string Round(decimal gValue, int gDigits)
        {
            // Returns text, so trailing zeros stay: 2.5 with 3 digits gives "2.500". With negative
            // digits the result has no decimals, so 1250 with -2 gives "1200". Any exception
            // yields an empty string.
            string gS = "";
            try
            {
                if (gDigits < 0)
                {
                    gValue *= Convert.ToDecimal(Math.Pow(10, gDigits));
                    gValue = decimal.Round(gValue, 0);
                    gValue *= Convert.ToDecimal(Math.Pow(10, gDigits * -1));
                    gS = gValue.ToString("F0");
                }
                else
                {
                    gValue = decimal.Round(gValue, gDigits);
                    // The "F" pattern uses the current culture's decimal separator.
                    gS = gValue.ToString("F" + gDigits.ToString());
                }
            }
            catch
            {
                gS = "";
            }
            return gS;
        }

        /// <summary>
        /// 数据修约，分为正数修约，小于零修约
        /// </summary>
        /// <param name="gValue">数据</param>
        /// <param name="gDigits">有效小数位</param>
        /// <returns>返回的绑定值</returns>
        public static string Round(double gValue, int gDigits)
        {
            // NaN gives empty text; infinity or a value out of decimal's range fails the
            // conversion and also gives empty text.
            if (double.IsNaN(gValue)) return "";
            string gs = "";
            try
            {
                gs = Round(Convert.ToDecimal(gValue), gDigits);
            }
            catch
            {
                gs = "";
            }
            return gs;
        }

        /// <summary>
        /// 数据修约，分为正数修约，小于零修约
        /// </summary>
        /// <param name="gValue">数据</param>
        /// <param name="gDigits">有效小数位</param>
        /// <returns>返回的绑定值</returns>
        public static string RoundWithSymbol(double gValue, int gDigits)
        {
            if (double.IsNaN(gValue)) return "";
            string gs = "";
            try
            {
                gs = Round(Convert.ToDecimal(gValue), gDigits);
                // A plus sign is added only for a positive value whose text is not zero in the
                // same "F" pattern, so 0.004 with 2 digits gives "0.00" and 0.006 gives "+0.01".
                if (gs != 0.ToString("F" + gDigits.ToString())
                    && gValue > 0)
                    gs = "+" + gs;
            }
            catch
            {
                gs = "";
            }
            return gs;
        }

        /// <summary>
        /// 数据修约，分为正数修约，小于零修约
        /// </summary>
        /// <param name="gValue">数据</param>
        /// <param name="gDigits">有效小数位</param>
        /// <returns>返回的绑定值</returns>
        public static string Round(string gValue, int gDigits)
        {
            string gs = "";
            // Blank text gives an empty string, and text that cannot be parsed comes back
            // unchanged, so "abc" returns "abc"; Round(double) catches its own failures.
            if (gValue.Trim() == "")
            {
                return gs;
            }
            try
            {
                double value = DataConverter.ToDouble(gValue);
                gs = Round(value, gDigits);
            }
            catch
            {
                gs = gValue;
            }
            return gs;
        }

        /// <summary>
        /// 数据修约，分为正数修约，小于零修约
        /// </summary>
        /// <param name="gValue">数据</param>
        /// <param name="gDigits">有效小数位</param>
        /// <returns>返回的绑定值</returns>
        public static string Round(string gValue, string gDigits)
        {
            string gs = "";
            if (gValue.Trim() == "")
            {
                return gs;
            }
            // A blank digit count means 0 decimals, and a count int.Parse cannot read returns the
            // original text.
            if (gDigits.Trim() == "")
            {
                gDigits = "0";
            }
            try
            {
                int digits = int.Parse(gDigits);
                double value = DataConverter.ToDouble(gValue);
                gs = Round(value, digits);
            }
            catch
            {
                gs = gValue;
            }
            return gs;
        }

        #region 双精度25+23

        /// <summary>
        /// 数据修约，分为正数修约，小于零修约
        /// </summary>
        /// <param name="gValue">数据</param>
        /// <param name="gDigits">有效小数位</param>
        /// <returns></returns>
        public static double RoundDouble45(double gValue, int gDigits)
        {
            // Rounds by printing the double with "F" and parsing the text back, so midpoints round
            // away from zero: 2.5 with 0 digits gives 3, where RoundDouble gives 2. Printing and
            // parsing both use the current culture, so the round trip matches.
            double gSource = gValue;
            try
            {
                string sv = "";
                if (gDigits < 0)
                {
                    // Negative digits: 1250 with -2 scales to 12.5, prints as "13" and multiplies
                    // back to 1300.
                    gValue *= Math.Pow(10, gDigits);
                    sv = gValue.ToString("F0");
                    gValue = DataConverter.ToDouble(sv);
                    gSource = gValue * Math.Pow(10, gDigits * -1);
                }
                else
                {
                    sv = gValue.ToString("F" + gDigits.ToString());
                    gSource = DataConverter.ToDouble(sv);
                }
            }
            catch
            {
                gSource = gValue;
            }
            return gSource;
        }

        /// <summary>
        ///  数据修约，分为正数修约，小于零修约
        /// </summary>
        /// <param name="gValue">数据</param>
        /// <param name="gDigits">有效小数位</param>
        /// <returns></returns>
        public static double RoundDouble45(string gValue, int gDigits)
        {
            double value = 0.0;
            try
            {
                // Blank text returns 0; text that cannot be parsed throws inside the try and again
                // in the catch.
                if (gValue.Trim() == "")
                {
                    return value;
                }
                value = DataConverter.ToDouble(gValue);
                value = RoundDouble45(value, gDigits);
            }
            catch
            {
                value = DataConverter.ToDouble(gValue);
            }
            return value;
        }

        /// <summary>
        ///  数据修约，分为正数修约，小于零修约
        /// </summary>
        /// <param name="gValue">数据</param>
        /// <param name="gDigits">有效小数位</param>
        /// <returns></returns>
        public static double RoundDouble45(string gValue, string gDigits)
        {
            double result = 0.0;
            try
            {
                if (gValue.Trim() == "")
                {
                    return result;
                }
                if (gDigits.Trim() == "")
                {
                    gDigits = "0";
                }
                // A digit count int.Parse cannot read makes the catch return the parsed value
                // unrounded; blank counts mean 0 decimals.
                int digits = int.Parse(gDigits);
                result = DataConverter.ToDouble(gValue);
                result = RoundDouble45(result, digits);
            }
            catch
            {
                result = DataConverter.ToDouble(gValue);
            }
            return result;
        }


        /// <summary>
        /// 数据修约，分为正数修约，小于零修约
        /// </summary>
        /// <param name="gValue">数据</param>
        /// <param name="gDigits">有效小数位</param>
        /// <returns>返回的绑定值</returns>
        public static string Round45(double gValue, int gDigits)
        {
            // Text form of RoundDouble45: rounding happens inside "F" formatting, so 1.5 and 2.5
            // with 0 digits give "2" and "3". Negative digits print without decimals, and any
            // exception gives an empty string.
            if (double.IsNaN(gValue)) return "";
            string gs = "";
            try
            {
                if (gDigits < 0)
                {
                    gValue *= Math.Pow(10, gDigits);
                    gValue = DataConverter.ToDouble(gValue.ToString("F0"));
                    gValue *= Math.Pow(10, gDigits * -1);
                    gs = gValue.ToString("F0");
                }
                else
                {
                    gs = gValue.ToString("F" + gDigits.ToString());
                }
            }
            catch
            {
                gs = "";
            }
            return gs;
        }

        /// <summary>
        /// 数据修约
        /// </summary>
        /// <param name="gValue">数据</param>
        /// <param name="gDigits">有效小数位</param>
        /// <returns>返回绑定值</returns>
        /// <remarks>用于偏差值的数据修约,修约0.5,4=4</remarks>
        public static string RoundDeviation45(double gValue, int gDigits)
        {
            // Same rounding as Round45, plus a leading "+" for a positive value whose text is not
            // zero, so 0.34 with 1 digit gives "+0.3". Negative values keep their own minus sign.
            if (double.IsNaN(gValue)) return "";
            string gs = "";
            try
            {
                if (gDigits < 0)
                {
                    gValue *= Math.Pow(10, gDigits);
                    gValue = DataConverter.ToDouble(gValue.ToString("F0"));
                    gValue *= Math.Pow(10, gDigits * -1);
                    gs = gValue.ToString("F0");
                }
                else
                {
                    gs = gValue.ToString("F" + gDigits.ToString());
                }

                if (gs != 0.ToString("F" + gDigits.ToString()) && gValue > 0)
                    gs = "+" + gs;
            }
            catch
            {
                gs = "";
            }
            return gs;
        }

        /// <summary>
        /// 数据修约，分为正数修约，小于零修约
        /// </summary>
        /// <param name="gValue">数据</param>
        /// <param name="gDigits">有效小数位</param>
        /// <returns>返回的绑定值</returns>
        public static string Round45(string gValue, int gDigits)
        {
            string gs = "";
            if (gValue.Trim() == "")
            {
                return gs;
            }
            // Blank text gives an empty string and text that cannot be parsed is returned
            // unchanged; Round45(double) handles its own exceptions.
            try
            {
                double value = DataConverter.ToDouble(gValue);
                gs = Round45(value, gDigits);
            }
            catch
            {
                gs = gValue;
            }
            return gs;
        }

        /// <summary>
        /// 数据修约，分为正数修约，小于零修约
        /// </summary>
        /// <param name="gValue">数据</param>
        /// <param name="gDigits">有效小数位</param>
        /// <returns>返回的绑定值</returns>
        public static string Round45(string gValue, string gDigits)
        {
            string gs = "";
            if (gValue.Trim() == "")
            {
                return gs;
            }
            if (gDigits.Trim() == "")
            {
                gDigits = "0";
            }
            try
            {
                // A blank count means 0 decimals; a count int.Parse cannot read returns the
                // original text.
                int digits = int.Parse(gDigits);
                double value = DataConverter.ToDouble(gValue);
                gs = Round45(value, digits);
            }
            catch
            {
                gs = gValue;
            }
            return gs;
        }

        #endregion

        /// <summary>
        /// 获取数据的小数位数
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static int GetDataDigits(double data)
        {
            // Finds the fewest decimals whose "F" text parses back to exactly the same double,
            // trying 0 to 14 and returning 15 if none matches. Example: 1.25 fails at 0 and 1
            // decimals and matches at 2.
            int max = 15;
            int result = 0;
            for (int i = 0; i < max; i++)
            {
                double value = double.Parse(data.ToString(string.Format("F{0}", i)));
                if (value == data)
                {
                    result = i;
                    break;
                }
                if (i == max - 1)
                {
                    result = max;
                }
            }
            return result;
        }

        /// <summary>
        /// 按分辨率修约
        /// </summary>
        /// <param name="gSourceData">原始数据</param>
        /// <param name="gFormatData">源格式</param>
        /// <param name="gMPL">分辨率</param>
        /// <returns>修约后的字符串</returns>
        public static string RoundDataByResolution(double gSourceData, double gFormatData, double gMPL)
        {
            // Rounds the source to the nearest multiple of step = gFormatData × gMPL and prints it
            // with the step's decimal count. Example: source 12.34, format 0.05, gMPL 1: the step
            // has 2 decimals; 12.34 / 0.05 = 246.8 rounds to 247, and 247 × 0.05 = 12.35, shown as
            // "12.35".
            string s = "";
            try
            {
                // A NaN source gives empty text, a NaN format returns the source unformatted, and
                // a gMPL of zero or less gives empty text. A zero step makes the division throw,
                // and infinity fails the decimal cast; both give empty text through the catch.
                if (double.IsNaN(gSourceData))
                {
                    s = "";
                    return s;
                }
                if (double.IsNaN(gFormatData))
                {
                    s = gSourceData.ToString();
                    return s;
                }

                decimal valSrc = (decimal)gSourceData;
                decimal valFormat = (decimal)gFormatData;
                decimal dMpl = Convert.ToDecimal(gMPL);

                if (dMpl <= 0)
                {
                    s = "";
                    return s;
                }

                int ind = 1;
                if (valSrc < 0) { ind = -1; }

                #region 转化格式数据使之成为整数

                valFormat *= dMpl;
                bool bRounded         = false;
                decimal multipower = 1;
                // For a whole-number step, source and step are both divided by 10 to the power of
                // its digit count, and the result is multiplied back and printed without decimals.
                // Example: step 50 has 2 digits, so 1234 becomes 12.34 and the step 0.5; 12.34 /
                // 0.5 = 24.68 rounds to 25, × 0.5 gives 12.5, × 100 gives "1250".
                if (valFormat > 0 && Decimal.Truncate(valFormat) == valFormat)
                {
                    bRounded = true;
                    string strFmt = Decimal.Truncate(valFormat).ToString("F0");
                    multipower = Convert.ToDecimal(Math.Pow(10, Convert.ToDouble(strFmt.Length)));
                    valSrc    /= multipower;
                    valFormat /= multipower;
                }

                #endregion

                #region  计算转化的最大正整数decMax及小数位digits

                int digits = 0;
                decimal decMax = valFormat;
                // Counts the step's decimal places by multiplying by 10 until no fraction remains:
                // 0.05 → 0.5 → 5 gives 2. This count sets the "F" precision of the text.
                while (Decimal.Truncate(decMax) - decMax < 0) 
                {
                    decMax *= 10;
                    ++digits;
                }

                #endregion

                valSrc /= valFormat;
                // Math.Round on decimal takes midpoints to even, so with step 0.1 a source of 0.25
                // gives 2.5 → 2 → "0.2", and 0.35 gives 3.5 → 4 → "0.4".
                valSrc = Decimal.Truncate(Math.Round(valSrc, 0)) * valFormat;

                if (!bRounded)
                {
                    s = valSrc.ToString("F" + digits.ToString());
                }
                else
                {
                    valSrc *= multipower;
                    s = valSrc.ToString("F0");
                }

                ++ind;
           }
            catch
            {
                s = "";
            }
            return s;
        }

        /// <summary>
        ///  按分辨率修约偏差值
        /// </summary>
        /// <param name="gSourceData">原始数据</param>
        /// <param name="gFormatData">源格式</param>
        /// <param name="gMPL">分辨率</param>
        /// <returns>修约后的字符串</returns>
        public static string RoundDeviationByResolution(double gSourceData, double gFormatData, double gMPL)
        {
            // Same step rounding as RoundDataByResolution, but a positive source whose text is not
            // zero gets a leading "+": with step 0.1, 0.34 gives "+0.3" and 0.04 gives "0.0" with
            // no sign.
            string s = "";
            try
            {
                if (double.IsNaN(gSourceData))
                {
                    s = "";
                    return s;
                }
                if (double.IsNaN(gFormatData))
                {
                    s = gSourceData.ToString();
                    return s;
                }

                decimal valSrc = (decimal)gSourceData;
                decimal valFormat = (decimal)gFormatData;
                decimal dMpl = Convert.ToDecimal(gMPL);
                if (dMpl <= 0)
                {
                    s = "";
                    return s;
                }

                // ind holds the sign of the source (1, 0 or -1) before any scaling; only ind 1
                // earns the plus sign.
                int ind = 0;
                if (valSrc > 0)
                {
                    ind = 1;
                }
                else if (valSrc < 0)
                {
                    ind = -1;
                }

                #region 转化格式数据使之成为整数

                valFormat *= dMpl;
                bool bRounded = false;
                decimal multipower = 1;
                if (valFormat > 0 && Decimal.Truncate(valFormat) == valFormat)
                {
                    bRounded = true;
                    string strFmt = Decimal.Truncate(valFormat).ToString("F0");
                    multipower = Convert.ToDecimal(Math.Pow(10, Convert.ToDouble(strFmt.Length)));
                    valSrc /= multipower;
                    valFormat /= multipower;
                }

                #endregion

                #region  计算转化的最大正整数decMax及小数位digits

                int digits = 0;
                decimal decMax = valFormat;
                while (Decimal.Truncate(decMax) - decMax < 0)
                {
                    decMax *= 10;
                    ++digits;
                }

                #endregion

                valSrc /= valFormat;
                valSrc = Decimal.Truncate(Math.Round(valSrc, 0)) * valFormat;

                if (!bRounded)
                {
                    s = valSrc.ToString("F" + digits.ToString());
                }
                else
                {
                    valSrc *= multipower;
                    s = valSrc.ToString("F0");
                }

                if (s != 0.ToString("F" + digits.ToString()) && ind == 1)
                    s = "+" + s;

            }
            catch
            {
                s = "";
            }
            return s;
        }

        /// <summary>
        /// Numeric form of RoundDataByResolution: each early exit and any exception return the
        /// source unchanged instead of text. The stepped result goes through RoundDouble with the
        /// step's decimal count, or 0 for a whole step, so 12.34 with format 0.05 and gMPL 1 gives
        /// 12.35.
        /// </summary>
        public static double RoundDoubleDataByResolution(double gSourceData, double gFormatData, double gMPL)
        {
            double s = Double.NaN;
            try
            {
                if (double.IsNaN(gSourceData))
                {
                    s = gSourceData;
                    return s;
                }
                if (double.IsNaN(gFormatData))
                {
                    s = gSourceData;
                    return s;
                }

                decimal valSrc = (decimal)gSourceData;
                decimal valFormat = (decimal)gFormatData;
                decimal dMpl = Convert.ToDecimal(gMPL);
                if (dMpl <= 0)
                {
                    s = gSourceData;
                    return s;
                }
                int ind = 1;
                if (valSrc < 0) { ind = -1; }

                #region 转化格式数据使之成为整数

                valFormat *= dMpl;
                bool bRounded = false;
                decimal multipower = 1;
                if (valFormat > 0 && Decimal.Truncate(valFormat) == valFormat)
                {
                    bRounded = true;
                    string strFmt = Decimal.Truncate(valFormat).ToString("F0");
                    multipower = Convert.ToDecimal(Math.Pow(10, Convert.ToDouble(strFmt.Length)));
                    valSrc /= multipower;
                    valFormat /= multipower;
                }

                #endregion

                #region  计算转化的最大正整数decMax及小数位digits

                int digits = 0;
                decimal decMax = valFormat;
                while (Decimal.Truncate(decMax) - decMax < 0)
                {
                    decMax *= 10;
                    ++digits;
                }

                #endregion

                valSrc /= valFormat;
                valSrc = Decimal.Truncate(Math.Round(valSrc, 0)) * valFormat;

                if (!bRounded)
                {
                    s = DecimalDigitsRound.RoundDouble(Convert.ToDouble(valSrc), digits);
                }
                else
                {
                    valSrc *= multipower;
                    s = DecimalDigitsRound.RoundDouble(Convert.ToDouble(valSrc), 0);
                }

                ++ind;
            }
            catch
            {
                s = gSourceData;
            }
            return s;
        }

        #region 绑定数据处理

        /// <summary>
        /// 获取绑定值
        /// </summary>
        /// <param name="numericValue"></param>
        /// <param name="roundDigits"></param>
        /// <returns></returns>
        public static string GetBindingValue(double numericValue, int roundDigits)
        {
            // Shortcut with no unit and no sign.
            return DecimalDigitsRound.GetBindingValue(numericValue, roundDigits, "", false);
        }

        /// <summary>
        /// 获取绑定值
        /// </summary>
        /// <param name="numericValue"></param>
        /// <param name="roundDigits"></param>
        /// <param name="unit"></param>
        /// <returns></returns>
        public static string GetBindingValue(double numericValue, int roundDigits, string unit)
        {
            return DecimalDigitsRound.GetBindingValue(numericValue, roundDigits, unit, false);
        }

        /// <summary>
        /// 获取绑定值
        /// 1.超过修约长度全绑定（前提：有单位情况）
        /// </summary>
        /// <param name="numericValue"></param>
        /// <returns></returns>
        public static string GetBindingValue(double numericValue, int roundDigits, string unit, bool symbolRound)
        {
            // NaN gives empty text with no unit; otherwise the unit is appended to the rounded
            // text, so 3.14159 with 2 digits and "mm" gives "3.14mm", or "+3.14mm" with
            // symbolRound. If rounding fails, the unit is appended to an empty string.
            string s = "";
            if (double.IsNaN(numericValue)) s = "";
            else
            {
                if (!symbolRound) s = DecimalDigitsRound.Round(numericValue, roundDigits) + unit;
                else s = DecimalDigitsRound.RoundWithSymbol(numericValue, roundDigits) + unit;
            }
            return s;
        }

        /// <summary>
        /// 末尾补满零到修约长度
        /// </summary>
        /// <remarks>如获取小数点后6位表达的数据，返回：1.000023</remarks>
        public static string TailComplementZeroToCertainDigits(double numericValue, int roundDigits)
        {
            // A value with fewer decimals than roundDigits is padded through Round, so 1.5 with 3
            // gives "1.500"; otherwise the decimal's own text is used without rounding, so 1.23456
            // with 3 stays "1.23456".
            string s = "";
            int d = GetDataDigits(numericValue);
            if (d < roundDigits)
            {
                s = DecimalDigitsRound.GetBindingValue(numericValue, roundDigits);
            }
            else
            {
                s = ((decimal)numericValue).ToString();
            }
            return s;
        }

        #endregion
    }
}
