/*
 * Converts between numbers and their text in two families. The ToX and ObjectToX methods parse
 * with the thread's current culture, while the IC methods read and write with the invariant
 * culture, so a '.' decimal point is expected whatever the machine settings are. Most parsing
 * methods either throw on bad text or come in Try forms that return false and set the out value to
 * zero. The other helpers split and join number lists, compare doubles within a tolerance and
 * count decimal places, and the IC split and join go through the IC conversions.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Cal2.Util
{
    public static class DataConverter
    {
        #region IC格式轉物件
        /// <summary>
        /// Parses in the current culture with NumberStyles.Float. This accepts a sign, a decimal
        /// point, an exponent and surrounding whitespace, but not thousands separators. Null or
        /// malformed text throws.
        /// </summary>
        public static float ToFloat(string gValue)
        {
            return float.Parse(gValue, NumberStyles.Float);
        }

        /// <summary>
        /// 依數值，轉換為浮點數
        /// </summary>
        /// <param name="gValue"></param>
        /// <returns></returns>
        public static double ToDouble(string gValue)
        {
            return double.Parse(gValue, NumberStyles.Float);
        }

        public static decimal ToDecimal(string gValue)
        {
            return decimal.Parse(gValue, NumberStyles.Float);
        }

        /// <summary>
        /// Invariant Culture convert(invariant = 不變)
        /// 將以小數點紀錄的字串轉換成double型別(若有數千位分隔號也可解出)
        /// 解析會有Exception
        ///  e.g. [In],[Out] 限定都是10進位表示時，支援floating point,整數，指數格式。
        ///        In:1024.641 , Out:1024.641
        ///        In:1.2874E-4, Out:0.00012874
        /// </summary>
        /// <param name="icStr"></param>
        /// <returns></returns>
        public static double ICStringToDouble(string icStr)
        {
            // NumberStyles.Any with the invariant culture also accepts thousands separators, so
            // "1,024.5" parses to 1024.5. Failure throws.
            return double.Parse(icStr, NumberStyles.Any, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Invariant Culture convert
        /// 將以小數點紀錄的字串轉換成double型別(若有數千位分隔號也可解出)
        /// 解析不會有Exception，若字串為空字串或是null，回傳值為 false
        ///  e.g. [In],[Out] 限定都是10進位表示時，支援floating point,整數，指數格式。
        ///        In:1024.641 , Out:1024.641
        ///        In:1.2874E-4, Out:0.00012874
        /// </summary>
        /// <param name="icStr"></param>
        /// <returns></returns>
        public static bool ICStringToDouble(string icStr, out double value)
        {
            value = 0.0;
            if (string.IsNullOrEmpty(icStr))
            {
                return false;
            }

            return double.TryParse(icStr, NumberStyles.Any, CultureInfo.InvariantCulture, out value);
        }

        /// <summary>
        /// Invariant Culture convert
        /// 將以小數點紀錄的字串轉換成decimal型別(若有數千位分隔號也可解出)
        /// 解析不會有Exception，若字串為空字串或是null，回傳值為 false
        ///  e.g. [In],[Out] 限定都是10進位表示時，支援floating point,整數，指數格式。
        ///        In:1024.641 , Out:1024.641
        ///        In:1.2874E-4, Out:0.00012874
        /// </summary>
        /// <param name="icStr"></param>
        /// <returns></returns>
        public static bool ICStringToDecimal(string icStr, out decimal value)
        {
            value = 0;
            if (string.IsNullOrEmpty(icStr))
            {
                return false;
            }

            return decimal.TryParse(icStr, NumberStyles.Any, CultureInfo.InvariantCulture, out value);
        }
        #endregion

        #region 物件轉IC格式
        public static string FloatToICString(float valueD)
        {
            return valueD.ToString(CultureInfo.InvariantCulture);
        }

        public static string DoubleToICString(this double valueD)
        {
            return valueD.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The "F" format pads or rounds to exactly that many decimals, e.g. 2.5 with 3 gives
        /// "2.500".
        /// </summary>
        public static string DoubleToICString(this double valueD, int digits)
        {
            return valueD.ToString("F" + digits, CultureInfo.InvariantCulture);
        }

        public static string DecimalToICString(decimal valueM)
        {
            return valueM.ToString(CultureInfo.InvariantCulture);
        }
        #endregion

        #region object在轉換
        /// <summary>
        /// 將object轉換為字串
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static string ObjectToString(object obj)
        {
            // DBNull is treated like null, so a database null becomes "", and the ObjectToX
            // methods below then return false with value 0.
            if (obj == null || obj is DBNull)
                return "";
            return obj.ToString();
        }

        /// <summary>
        /// 將Object轉換成Int溢出不拋出錯誤
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool ObjectToInt32(object obj, out int value)
        {
            value = 0;
            // The object's text is parsed in the current culture, so a boxed 3.5 gives "3.5",
            // which is not an integer: the result is false and value is 0.
            return int.TryParse(ObjectToString(obj), out value);
        }

        /// <summary>
        /// 將Object轉換成double溢出不拋出错誤
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool ObjectToDouble(object obj, out double value)
        {
            value = 0.000000;
            return double.TryParse(ObjectToString(obj), out value);
        }

        /// <summary>
        /// 將Object轉換成decimal溢出不拋出錯誤
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool ObjectToDecimal(object obj, out decimal value)
        {
            value = 0;
            return decimal.TryParse(ObjectToString(obj), out value);
        }

        #endregion 

        /// <summary>
        /// 空值時也不會出現Exception.
        /// 依次轉換，再決定是否要依format字串呈現
        /// </summary>
        /// <param name="data"></param>
        /// <param name="format"></param>
        /// <returns></returns>
        public static string DoubleNullToString(double? data, string format)
        {
            // Null gives "". Otherwise the value is formatted in the current culture, using the
            // format string when one is given.
            string str = string.Empty;
            if (data != null)
            {
                double numericData = data.Value;
                if (!string.IsNullOrEmpty(format))
                    str = numericData.ToString(format);
                else
                    str = numericData.ToString();
            }
            return str;
        }
        public static string DoubleToString(double data, string format)
        {
            string str = string.Empty;
            if (!string.IsNullOrEmpty(format))
                str = data.ToString(format);
            else
                str = data.ToString();
            return str;
        }
        /// <summary>
        /// Each piece is parsed in the current culture. If any piece fails, including an empty one
        /// as in "1,,2", the whole result is null. A null input string throws.
        /// </summary>
        public static double[] StringToDoubleArray(string str, char splitChar)
        {
            string[] sstr = str.Split(splitChar);
            if (sstr.Length == 0) return null;

            double[] dValue = new double[sstr.Length];

            for (int i = 0; i < dValue.Length; ++i)
            {
                if (!double.TryParse(sstr[i], out dValue[i]))
                {
                    return null;
                }
            }
            return dValue;
        }
        /// <summary>
        /// Joins invariant-culture texts by repeated concatenation. An empty array gives "" and a
        /// null array throws.
        /// </summary>
        public static string JoinWithIC(this double[] data, string split)
        {
            if (data.Length == 0) return "";

            string str = DoubleToICString(data[0]);
            for (int i = 1; i < data.Length; ++i)
            {
                str += split + DoubleToICString(data[i]);
            }
            return str;
        }

        /// <summary>
        /// Unlike JoinWithIC, each number is formatted in the current culture, so the decimal
        /// separator depends on the thread's settings.
        /// </summary>
        public static string JoinWithSplit(List<double> data, string split)
        {
            if (data.Count == 0) return "";

            string str = data[0].ToString();
            for (int i = 1; i < data.Count; ++i)
            {
                str += split + data[i].ToString();
            }
            return str;
        }

        //依序Double.Parse 若格式有誤將會有Exception
        public static List<double> SplitWithIC(string data, char splitChar)
        {
            // Null or empty text gives an empty list, not an error.
            if (string.IsNullOrEmpty(data)) return new List<double>();

            string[] sstr = data.Split(splitChar);
            List<double> dValue = new List<double>();

            for (int i = 0; i < sstr.Length; ++i)
            {
                // Each piece goes through the invariant TryParse, so "1.5;2e3" with ';' gives 1.5
                // and 2000. An empty piece, as in "1;;2", throws InvalidCastException instead of a
                // parse exception.
                if (ICStringToDouble(sstr[i], out double dValueRaw))
                {
                    dValue.Add(dValueRaw);
                }
                else
                {
                    throw new InvalidCastException("Data Conversion Error");
                }
            }
            return dValue;
        }

        #region Double Comparison
        /// <summary>
        /// 比較兩個double值是否相同
        /// </summary>
        /// <param name="d1">double值(#1)</param>
        /// <param name="d2">double值(#2)</param>
        /// <param name="tol">容許的誤差</param>
        /// <returns></returns>
        public static bool DoubleEqual(double d1, double d2, double tol)
        {
            // The comparison is strict, so a tolerance of 0 never reports equality, and NaN in
            // either argument always gives false.
            return (Math.Abs(d1 - d2) < tol);
        }
        #endregion

        #region other types to string type
        /// <summary>
        /// 回傳數字小數後幾位
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public static int GetPointPlaces(string number)
        {
            int iEarly;
            // Counts every character after the first '.', so "12.340" gives 3 with the trailing
            // zero counted, and "1.2E-4" gives 4 because the exponent characters count too. A
            // string with no '.' gives 0, and null throws.
            iEarly = number.IndexOf('.');
            if (iEarly < 0)
            {
                return 0;
            }
            return number.Length - iEarly - 1;
        }
        #endregion
    }
}
