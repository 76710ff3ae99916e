/*
 * Rounds numbers for display and storage in three styles. RoundDecimal, RoundDouble and Round
 * convert to decimal and use decimal.Round with its default banker's rule. The 45-suffixed methods
 * round by formatting with a fixed-point "F" string and, for double results, parsing the text
 * back. The ByResolution methods snap a value to the nearest multiple of a step. String overloads
 * parse through DataConverter in the current culture, treat blank values as 0 or "" and blank
 * digits as 0, and most failures become "", the unrounded value or the input text. Negative digit
 * counts round to the left of the decimal point.
 */
using System;

namespace Cal2.Util
{
    public static class DecimalDigitsRound
    {
        /// <summary>
        /// The text of a value that is not there: what <see cref="Round(double, int)"/> gives for
        /// NaN.
        /// </summary>
        public const string _NULLString = "";

        /// <summary>
        /// 數值取小數後幾位
        /// Bankers rule(1.5->2 , 2.5->2)
        /// </summary>
        /// <param name="gValue"></param>
        /// <param name="gDigits"></param>
        /// <returns></returns>
        public static decimal RoundDecimal(decimal gValue, int gDigits)
        {
            // Negative digits scale by ten to that power, round to an integer and scale back. 1250
            // with -2 gives 12.50, then 12, then 1200, while 1350 gives 13.5, then 14, then 1400,
            // because midpoints go to the even neighbour.
            decimal resultM = gValue;
            try
            {
                if (gDigits < 0)
                {
                    gValue = gValue * Convert.ToDecimal(Math.Pow(10, gDigits));
                    gValue = decimal.Round(gValue, 0);
                    resultM = gValue * Convert.ToDecimal(Math.Pow(10, gDigits * -1));
                }
                else
                {
                    // decimal.Round throws for more than 28 digits, and the catch then returns the
                    // input unrounded.
                    resultM = decimal.Round(gValue, gDigits);
                }
            }
            catch
            {
                resultM = gValue;
            }

            return resultM;
        }

        /// <summary>
        /// Convert.ToDecimal keeps at most 15 significant digits of the double. For NaN, infinities
        /// or values outside decimal's range, the second conversion in the catch throws as well, so
        /// the exception leaves the method.
        /// </summary>
        public static decimal RoundDecimal(double gValue, int gDigits)
        {
            decimal resultM;

            try
            {
                resultM = RoundDecimal(Convert.ToDecimal(gValue), gDigits);
            }
            catch
            {
                resultM = Convert.ToDecimal(gValue);
            }

            return resultM;
        }

        public static decimal RoundDecimal(string gValue, int gDigits)
        {
            decimal resultM;
            resultM = 0;

            // A null string throws here, and whitespace-only text returns 0.
            if (gValue.Trim() == "")
            {
                return resultM;
            }

            try
            {
                // The decimal overload catches its own errors, so this catch runs only for text
                // that cannot be converted. The second conversion then throws out of the method.
                resultM = RoundDecimal(Convert.ToDecimal(gValue), gDigits);
            }
            catch
            {
                resultM = Convert.ToDecimal(gValue);
            }

            return resultM;
        }

        public static decimal RoundDecimal(string gValue, string gDigits)
        {
            decimal resultM;
            resultM = 0;

            if (gValue.Trim() == "")
            {
                return resultM;
            }

            if (gDigits.Trim() == "")
            {
                gDigits = "0";
            }

            try
            {
                // Digits text that is not an integer makes Convert.ToInt32 fail, and the catch
                // returns the parsed value unrounded, e.g. ("3.14159", "x") gives 3.14159.
                resultM = RoundDecimal(Convert.ToDecimal(gValue), Convert.ToInt32(gDigits));
            }
            catch
            {
                resultM = Convert.ToDecimal(gValue);
            }

            return resultM;
        }

        public static double RoundDouble(double gValue, int gDigits)
        {
            if (double.IsNaN(gValue))
                return gValue;
            // The bound is decimal.MaxValue written as a double. Larger values, including positive
            // infinity, are returned unchanged; negative infinity and values below decimal's range
            // fail in the conversion and the catch also returns them unchanged.
            if (gValue>7.922816251426433759354395033e28)
                return gValue;

            double resultD = gValue;

            try
            {
                // Going through decimal keeps 15 significant digits first, so 0.1 + 0.2, stored as
                // 0.30000000000000004, becomes 0.3 before it is rounded.
                resultD = (double)RoundDecimal(Convert.ToDecimal(gValue), gDigits);
            }
            catch
            {
                resultD = gValue;
            }

            return resultD;
        }

        public static double RoundDouble(string gValue, int gDigits)
        {
            double resultD = 0;

            try
            {
                // Blank text gives 0. Because RoundDouble(double, int) never throws, the catch
                // runs only for null or unparsable text, and the repeated parse there throws.
                if (gValue.Trim() == "")
                {
                    return resultD;
                }

                resultD = DataConverter.ToDouble(gValue);
                resultD = RoundDouble(resultD, gDigits);
            }
            catch
            {
                resultD = DataConverter.ToDouble(gValue);
            }

            return resultD;
        }

        public static double RoundDouble(string gValue, string gDigits)
        {
            double resultD = 0;

            try
            {
                if (gValue.Trim() == "")
                {
                    return resultD;
                }

                if (gDigits.Trim() == "")
                {
                    gDigits = "0";
                }

                // Digits text that is not an integer makes Int32.Parse fail, and the catch returns
                // the parsed value unrounded.
                int digits = Int32.Parse(gDigits);

                resultD = DataConverter.ToDouble(gValue);
                resultD = RoundDouble(resultD, digits);
            }
            catch
            {
                resultD = DataConverter.ToDouble(gValue);
            }

            return resultD;
        }

        //向bankers, 1.5進位為2, 2.5進位為2
        public static string Round(decimal gValue, int gDigits)
        {
            // The text is padded to exactly gDigits decimals in the current culture: 2.5 with 0
            // gives "2", 3.5 gives "4", and 1.2 with 3 gives "1.200". Any exception, such as more
            // than 28 digits, gives "".
            string resultStr = "";

            try
            {
                if (gDigits < 0)
                {
                    gValue = gValue * Convert.ToDecimal(Math.Pow(10, gDigits));
                    gValue = decimal.Round(gValue, 0);
                    gValue = gValue * Convert.ToDecimal(Math.Pow(10, gDigits * -1));

                    resultStr = gValue.ToString("F0");
                }
                else
                {
                    gValue = decimal.Round(gValue, gDigits);
                    resultStr = gValue.ToString("F" + gDigits.ToString());
                }
            }
            catch
            {
                resultStr = "";
            }
            return resultStr;
        }

        public static string Round(this double gValue, int gDigits)
        {
            string resultStr = "";
            if (double.IsNaN(gValue))
                return resultStr;

            try
            {
                // Converting to decimal first turns 2.675, stored as a double slightly below it,
                // into exactly 2.675, which then rounds to even as "2.68". Infinities fail the
                // conversion and give "".
                resultStr = Round(Convert.ToDecimal(gValue), gDigits);
            }
            catch
            {
                resultStr = "";
            }
            return resultStr;
        }

        /// <summary>
        /// Puts "+" before a positive value whose rounded text differs from zero printed with the
        /// same digits. So 0.015 with 2 gives "+0.02", while 0.004 gives an unsigned "0.00".
        /// </summary>
        public static string RoundWithSymbol(double gValue, int gDigits)
        {
            string resultStr = "";
            if (double.IsNaN(gValue))
                return resultStr;

            try
            {
                resultStr = Round(Convert.ToDecimal(gValue), gDigits);
                if (resultStr != 0.ToString("F" + gDigits.ToString()) && gValue > 0)
                    resultStr = "+" + resultStr;
            }
            catch
            {
                resultStr = "";
            }
            return resultStr;
        }

        public static string Round(string gValue, int gDigits)
        {
            string resultStr = "";

            // Null throws at Trim, and blank text gives "".
            if (gValue.Trim() == "")
            {
                return resultStr;
            }

            try
            {
                double pDataVal = DataConverter.ToDouble(gValue);
                resultStr = Round(pDataVal, gDigits);
            }
            catch
            {
                // Text that cannot be parsed is returned exactly as given, so "abc" stays "abc".
                resultStr = gValue;
            }
            return resultStr;
        }

        public static string Round(string gValue, string gDigits)
        {
            string resultStr = "";

            if (gValue.Trim() == "")
            {
                return resultStr;
            }

            if (gDigits.Trim() == "")
            {
                gDigits = "0";
            }

            try
            {
                // Digits text that is not an integer also lands in the catch and returns the input
                // text unchanged.
                int digits = int.Parse(gDigits);
                double pDataVal = DataConverter.ToDouble(gValue);

                resultStr = Round(pDataVal, digits);
            }
            catch
            {
                resultStr = gValue;
            }
            return resultStr;
        }

        /// <summary>
        /// Rounds by formatting with "F" plus the digits and parsing the text back in the current
        /// culture, so it follows the number formatter's rounding, not decimal.Round. 3.14159 with
        /// 2 gives "3.14" and then 3.14. With -2, 1234 becomes 12.34, then "12", then 1200.
        /// </summary>
        public static double RoundDouble45(this double gValue, int gDigits)
        {

            double resultD = gValue;
            try
            {
                string resultStr = "";
                if (gDigits < 0)
                {
                    gValue = gValue * Math.Pow(10, gDigits);
                    resultStr = gValue.ToString("F0");
                    gValue = DataConverter.ToDouble(resultStr);
                    resultD = gValue * Math.Pow(10, gDigits * -1);
                }
                else
                {
                    resultStr = gValue.ToString("F" + gDigits.ToString());
                    resultD = DataConverter.ToDouble(resultStr);
                }
            }
            catch
            {
                resultD = gValue;
            }

            return resultD;
        }

        public static double RoundDouble45(string gValue, int gDigits)
        {
            double resultD = 0;

            try
            {
                // Blank text gives 0. Null or unparsable text throws from the parse that is
                // repeated in the catch.
                if (gValue.Trim() == "")
                {
                    return resultD;
                }

                resultD = DataConverter.ToDouble(gValue);
                resultD = RoundDouble45(resultD, gDigits);
            }
            catch
            {
                resultD = DataConverter.ToDouble(gValue);
            }

            return resultD;
        }

        public static double RoundDouble45(string gValue, string gDigits)
        {
            double resultD = 0;

            try
            {
                if (gValue.Trim() == "")
                {
                    return resultD;
                }

                if (gDigits.Trim() == "")
                {
                    gDigits = "0";
                }

                int digits = Int32.Parse(gDigits);

                resultD = DataConverter.ToDouble(gValue);
                resultD = RoundDouble45(resultD, digits);
            }
            catch
            {
                resultD = DataConverter.ToDouble(gValue);
            }

            return resultD;
        }

        /// <summary>
        /// Returns the "F" text directly, so 1.2 with 3 gives "1.200". With negative digits the
        /// rescaled whole number is printed with no decimals. NaN gives "".
        /// </summary>
        public static string Round45(this double gValue, int gDigits)
        {
            string resultStr = "";
            if (double.IsNaN(gValue))
                return resultStr;

            try
            {
                if (gDigits < 0)
                {
                    gValue = gValue * Math.Pow(10, gDigits);
                    gValue = DataConverter.ToDouble(gValue.ToString("F0"));
                    gValue = gValue * Math.Pow(10, gDigits * -1);

                    resultStr = gValue.ToString("F0");
                }
                else
                {
                    resultStr = gValue.ToString("F" + gDigits.ToString());
                }
            }
            catch
            {
                resultStr = "";
            }

            return resultStr;
        }

        /// <summary>
        /// Adds "+" when the rounded text is not zero in the same digits and the value is positive:
        /// 0.126 with 2 gives "+0.13", and 0.004 gives "0.00".
        /// </summary>
        public static string RoundDeviation45(this double gValue, int gDigits)
        {
            string resultStr = "";
            if (double.IsNaN(gValue))
                return resultStr;

            try
            {
                if (gDigits < 0)
                {
                    gValue = gValue * Math.Pow(10, gDigits);
                    gValue = DataConverter.ToDouble(gValue.ToString("F0"));
                    gValue = gValue * Math.Pow(10, gDigits * -1);

                    resultStr = gValue.ToString("F0");
                }
                else
                {
                    resultStr = gValue.ToString("F" + gDigits.ToString());
                }
                // In the negative-digits branch gValue already holds the rescaled result, so the
                // sign test sees the rounded value; otherwise it sees the input.
                if (resultStr != 0.ToString("F" + gDigits.ToString()) && gValue > 0)
                    resultStr = "+" + resultStr;
            }
            catch
            {
                resultStr = "";
            }
            return resultStr;
        }

        public static string Round45(string gValue, int gDigits)
        {
            string resultStr = "";

            if (gValue.Trim() == "")
            {
                return resultStr;
            }

            try
            {
                double pDataVal = DataConverter.ToDouble(gValue);
                resultStr = Round45(pDataVal, gDigits);
            }
            catch
            {
                resultStr = gValue;
            }
            return resultStr;
        }

        public static string Round45(string gValue, string gDigits)
        {
            string resultStr = "";

            if (gValue.Trim() == "")
            {
                return resultStr;
            }

            if (gDigits.Trim() == "")
            {
                gDigits = "0";
            }

            try
            {
                int digits = int.Parse(gDigits);
                double pDataVal = DataConverter.ToDouble(gValue);

                resultStr = Round45(pDataVal, digits);
            }
            catch
            {
                resultStr = gValue;
            }
            return resultStr;
        }
        /// <summary>
        /// True for a finite number (neither NaN nor an infinity).
        /// </summary>
        public static bool IsValidNumber(this double value)
        {
            return !double.IsNaN(value) && !double.IsInfinity(value);
        }

        /// <summary>
        /// Finds the fewest decimals, from 0 to 14, whose "F" text parsed back matches the value
        /// within 1e-15, and returns 15 when none does. 1.25 fails at 0 and 1 decimals and matches
        /// at 2, giving 2. 3.0 matches at once, giving 0.
        /// </summary>
        public static int GetDataDigits(this double data)
        {
            const int MaxFDigits = 15;
            int fixDigits = 0;
            for (int i=0; i< MaxFDigits; ++i)
            {
                if (DataConverter.DoubleEqual(
                    double.Parse(data.ToString("F"+i)), 
                    data, Math.Pow(10,-MaxFDigits)
                    
                    )){
                    fixDigits = i;
                    break;
                }
                if (i == MaxFDigits-1)
                {
                    fixDigits = MaxFDigits;
                }
            }
            return fixDigits;
        }

        /// <summary>
        /// 依照數值中最小的解析度，來四捨五入
        /// </summary>
        /// <param name="gSourceData"></param>
        /// <param name="gFormatData">輸入數值格式(10乘後小數需為0)，寬容於D5和F6分別表示10乘後為整數</param>
        /// <param name="gMPL">數值格式(10乘後小數需為0)</param>
        /// <returns></returns>
        public static string RoundDataByResolution(this double gSourceData, 
            double gFormatData, double gMPL)
        {
            string resultStr = "";
            try
            {
                if (double.IsNaN(gSourceData))
                {
                    resultStr = "";
                    return resultStr;
                }
                // A NaN step skips rounding and returns the source in its default text form.
                if (double.IsNaN(gFormatData))
                {
                    resultStr = gSourceData.ToString() ;
                    return resultStr;
                }

                // The explicit decimal casts throw for infinities or for values outside decimal's
                // range, and the catch turns that into "".
                decimal sourceData = (decimal)gSourceData, 
                    formatData = (decimal)gFormatData;
                decimal mpl = Convert.ToDecimal(gMPL);
                if (mpl <= 0)
                {
                    resultStr = "";
                    return resultStr;
                }
                int sign = 1;
                if (sourceData < 0)
                    sign = -1;

                // The step actually used is the format value times the multiplier, e.g. 0.05 × 1,
                // or 5 × 2 = 10.
                formatData = formatData * mpl;

                bool isMplPPLUnit = false;
                decimal mplUnit = 1;
                
                // A positive whole-number step, and the source with it, is divided by ten to the
                // power of the step's digit count, making the step a fraction below 1: 20 becomes
                // 0.2 with mplUnit 100. The quotient of source by step is unchanged, and the
                // result is scaled back and printed without decimals.
                if (formatData>0 && decimal.Truncate(formatData)==formatData)
                {
                    isMplPPLUnit = true;
                    string sMplUnit=decimal.Truncate(formatData).ToString("F0");
                    mplUnit = Convert.ToDecimal(
                        Math.Pow(10, Convert.ToDouble( sMplUnit.Length)));
                    sourceData = sourceData / mplUnit;
                    formatData = formatData / mplUnit;
                }
                
                int PPL = 0;
                decimal remind = formatData;
                // Counts the step's decimals by multiplying by ten until it is whole: 0.05 becomes
                // 0.5 and then 5, so PPL is 2. The condition holds only for a positive fraction,
                // so a zero or negative step leaves PPL at 0.
                while (decimal.Truncate(remind) - remind < 0)
                {
                    remind = remind * 10;
                    ++PPL;
                }
                // Snaps to the nearest multiple of the step with banker's rounding. Source 0.123
                // with step 0.05 gives 2.46, then 2, then 0.10, printed "0.10". Source 1234 with
                // step 5 scales to 123.4 and 0.5, then gives 246.8, 247, 123.5 and "1235". A step
                // of 0 divides by zero, and the result is "".
                sourceData = RoundDecimal(sourceData / formatData, 0) * formatData;

                if (!isMplPPLUnit)
                {
                    resultStr = sourceData.ToString("F" + PPL.ToString());
                }
                else
                {
                    sourceData = sourceData * mplUnit;
                    resultStr = sourceData.ToString("F0");
                }

                sign = sign + 1;
            }
            catch
            {
                resultStr = "";
            }

            return resultStr;
        }
        /// <summary>
        /// 顯示變化量
        /// </summary>
        /// <param name="gSourceData"></param>
        /// <param name="gFormatData"></param>
        /// <param name="gMPL"></param>
        /// <returns></returns>
        public static string RoundDeviationByResolution(this double gSourceData,
            double gFormatData, double gMPL)
        {
            string resultStr = "";
            try
            {
                // The checks and the step arithmetic below match RoundDataByResolution; only the
                // sign handling differs.
                if (double.IsNaN(gSourceData))
                {
                    resultStr = "";
                    return resultStr;
                }
                if (double.IsNaN(gFormatData))
                {
                    resultStr = gSourceData.ToString();
                    return resultStr;
                }

                decimal sourceData = (decimal)gSourceData,
                    formatData = (decimal)gFormatData;
                decimal mpl = Convert.ToDecimal(gMPL);
                if (mpl <= 0)
                {
                    resultStr = "";
                    return resultStr;
                }
                // The sign comes from the unrounded source and is 0 for zero. Only a sign of 1
                // earns a "+" below.
                int sign = 0;
                if (sourceData > 0)
                {
                    sign = 1;
                }
                else if (sourceData < 0)
                {
                    sign = -1;
                }

                formatData = formatData * mpl;

                bool isMplPPLUnit = false;
                decimal mplUnit = 1;

                if (formatData > 0 && decimal.Truncate(formatData) == formatData)
                {
                    isMplPPLUnit = true;
                    string sMplUnit = decimal.Truncate(formatData).ToString("F0");
                    mplUnit = Convert.ToDecimal(
                        Math.Pow(10, Convert.ToDouble(sMplUnit.Length)));
                    sourceData = sourceData / mplUnit;
                    formatData = formatData / mplUnit;
                }

                int PPL = 0;
                decimal remind = formatData;
                while (decimal.Truncate(remind) - remind < 0)
                {
                    remind = remind * 10;
                    ++PPL;
                }
                sourceData = RoundDecimal(sourceData / formatData, 0) * formatData;

                if (!isMplPPLUnit)
                {
                    resultStr = sourceData.ToString("F" + PPL.ToString());
                }
                else
                {
                    sourceData = sourceData * mplUnit;
                    resultStr = sourceData.ToString("F0");
                }

                // Source 0.07 with step 0.05 gives 1.4, then 1, then "0.05", which becomes
                // "+0.05". Source 0.02 gives 0.4, then 0, then "0.00", which matches zero text and
                // stays unsigned.
                if (resultStr!= 0.ToString("F" + PPL.ToString())&& sign==1)
                    resultStr = "+" + resultStr;
            }
            catch
            {
                resultStr = "";
            }

            return resultStr;
        }
        /// <summary>
        /// 依照數值中最小的解析度，來四捨五入
        /// 回傳valueDouble
        /// </summary>
        /// <param name="gSourceData"></param>
        /// <param name="gFormatData"></param>
        /// <param name="gMPL"></param>
        /// <returns></returns>
        public static double RoundDoubleDataByResolution(this double gSourceData,
            double gFormatData, double gMPL)
        {
            double resultDouble = double.NaN;
            try
            {
                // Every failure here returns the source unchanged instead of an empty string. This
                // covers a NaN source or step, a multiplier of zero or below, and any exception.
                if (double.IsNaN(gSourceData))
                {
                    resultDouble = gSourceData;
                    return resultDouble;
                }
                if (double.IsNaN(gFormatData))
                {
                    resultDouble = gSourceData;
                    return resultDouble;
                }

                decimal sourceData = (decimal)gSourceData,
                    formatData = (decimal)gFormatData;
                decimal mpl = Convert.ToDecimal(gMPL);
                if (mpl <= 0)
                {
                    resultDouble = gSourceData;
                    return resultDouble ;
                }
                int sign = 1;
                if (sourceData < 0)
                    sign = -1;

                formatData = formatData * mpl;

                bool isMplPPLUnit = false;
                decimal mplUnit = 1;

                if (formatData > 0 && decimal.Truncate(formatData) == formatData)
                {
                    isMplPPLUnit = true;
                    string sMplUnit = decimal.Truncate(formatData).ToString("F0");
                    mplUnit = Convert.ToDecimal(
                        Math.Pow(10, Convert.ToDouble(sMplUnit.Length)));
                    sourceData = sourceData / mplUnit;
                    formatData = formatData / mplUnit;
                }

                int PPL = 0;
                decimal remind = formatData;
                while (decimal.Truncate(remind) - remind < 0)
                {
                    remind = remind * 10;
                    ++PPL;
                }
                sourceData = RoundDecimal(sourceData / formatData, 0) * formatData;

                if (!isMplPPLUnit)
                {
                    // The snapped decimal is rounded again to the step's decimals through
                    // RoundDouble, so source 0.123 with step 0.05 gives 0.1.
                    resultDouble = RoundDouble(Convert.ToDouble(sourceData), PPL);
                }
                else
                {
                    sourceData = sourceData * mplUnit;
                    // Whole-number steps are rounded to 0 decimals after scaling back, which gives
                    // 1235 for source 1234 and step 5.
                    resultDouble = RoundDouble(Convert.ToDouble(sourceData), 0);
                }

                sign = sign + 1;
            }
            catch
            {
                resultDouble = gSourceData;
            }

            return resultDouble;

        }

        #region Cell Step2 8.4 InteliCheck Function In String
        /// <summary>
        /// 對double型別數據以資料格式轉換為字串後，再加上指定的單位後，以字串型態輸出
        /// 但值為NaN時則為空字串。
        /// </summary>
        /// <param name="numericValue">數值</param>
        /// <param name="roundDigits">格式字串轉換用整數，FU的小數位數寫這裡</param>
        /// <returns></returns>
        public static string GetBindingValue(this double numericValue, int roundDigits)
        {
            return GetBindingValue(numericValue, roundDigits, "", false);
        }

        public static string GetBindingValue(this double numericValue, int roundDigits, string unit)
        {
            return GetBindingValue(numericValue, roundDigits, unit, false);
        }

        public static string GetBindingValue(this double numericValue, int roundDigits, string unit, bool symbolRound)
        {
            string returnValue = "";

            if (double.IsNaN(numericValue))
                returnValue = "";
            else
            {
                // Round pads to roundDigits decimals with banker's rounding, so 2.5 with 0 and
                // unit "mm" gives "2mm". Round returns "" on failure, so an infinite value yields
                // the unit alone.
                if (!symbolRound)
                    returnValue = Round(numericValue, roundDigits) + unit;
                else
                    returnValue = RoundWithSymbol(numericValue, roundDigits) + unit;
            }
            return returnValue;
        }

        /// <summary>
        /// 補足roundDigits位數
        /// </summary>
        /// <param name="numericValue"></param>
        /// <param name="roundDigits"></param>
        /// <returns></returns>
        public static string TailComplementZeroToCertainDigits(this double numericValue, int roundDigits)
        {
            string returnValue = "";
            // Values with fewer decimals than roundDigits are padded through GetBindingValue: 1.5
            // with 3 gives "1.500". Others are printed in full through decimal and not cut:
            // 1.23456 with 3 gives "1.23456".
            int dataDigits = GetDataDigits(numericValue);
            if (dataDigits < roundDigits)
            {
                returnValue = GetBindingValue(numericValue, roundDigits);
            }
            else
            {
                returnValue = ((decimal)numericValue).ToString();
            }
            return returnValue;
        }
        #endregion

        /// <summary>
        /// 數值取小數後幾位
        /// Truncate rule
        /// </summary>
        /// <param name="numericValue"></param>
        /// <param name="roundDigits"></param>
        /// <returns></returns>
        public static double TruncateToDecimalPlaces(double numericValue, int roundDigits)
        {
            if (!double.IsNaN(numericValue))
            { 
                double tenPowered =Math.Pow(10,roundDigits);
                // Rounding the scaled value to 9 decimals first absorbs binary error: 0.29 × 100
                // is 28.999999999999996, which becomes 29, so the result is 0.29, not 0.28.
                // Truncation goes toward zero, so -1.239 with 2 gives -1.23. Math.Round accepts
                // only 0 to 15 digits, so roundDigits outside that range throws.
                var tmp = Math.Round(numericValue*tenPowered,9);
                return Math.Round(Math.Truncate(tmp) / tenPowered,roundDigits);
            }
            return numericValue;
        }

        /// <summary>
        /// 指定小數位數，從小數位數開始截斷無條件進位
        /// </summary>
        /// <param name="value"></param>
        /// <param name="decimalPlaces"></param>
        /// <returns></returns>
        public static double RoundWithCarry(double value, int decimalPlaces)
        {
            double tenPowered = Math.Pow(10, decimalPlaces);
            double result;

            // 依浮點數誤差取消進位規則
            if (Math.Abs(value - (Math.Truncate(value * tenPowered) / tenPowered)) < 1e-9)
            {
                // A value within 1e-9 of its truncation is treated as already having that many
                // decimals. For example, 1.2300000000001 with 2 stays 1.23, so a scaled product a
                // hair above a whole number is not lifted a full step.
                result = Math.Truncate(value * tenPowered) / tenPowered;
            }
            else
            {
                // Math.Ceiling rounds toward positive infinity, so 1.231 with 2 gives 1.24, while
                // -1.231 gives -1.23 because negatives move toward zero.
                result = Math.Ceiling(value * tenPowered) / tenPowered;
            }

            return result;
        }

        /// <summary>
        /// 得到整數部分的位數數量
        /// </summary>
        /// <param name="data">原始資料</param>
        /// <returns></returns>
        public static int GetIntegerPartDigits(double data)
        {
            // The cast to int drops the fraction toward zero and the sign is not counted: -123.4
            // becomes -123 and gives 3, and 12345.6 gives 5.
            int key = (int)data;
            // A zero integer part, as in 0.5 or -0.7, still counts as one digit.
            if (key == 0) return 1;
            int digit = 0;
            while (key != 0)
            {
                key = key / 10;
                digit = digit + 1;
            }
            return digit;
        }
    }
}
