using System;
using System.Collections.Generic;
using System.Globalization;

namespace Selbera.Aspose.Excel
{
    /// <summary>
    /// 数据转化
    /// </summary>
    public class DataConverter
    {
        #region object，string，ToString的转化

        /// <summary>
        /// string 转成 浮点数字
        /// </summary>
        /// <param name="gValue">string</param>
        /// <returns>浮点数字</returns>
        public static float ToFloat(string gValue)
        {
            // Uses the current culture and throws on null or bad text; Float style allows a sign,
            // exponent and decimal point but no thousands separators.
            return float.Parse(gValue, System.Globalization.NumberStyles.Float);
        }

        /// <summary>
        /// string 转成 双精度数字
        /// </summary>
        /// <param name="gValue">string</param>
        /// <returns>双精度数字</returns>
        public static double ToDouble(string gValue)
        {
            return double.Parse(gValue, System.Globalization.NumberStyles.Float);
        }

        /// <summary>
        /// string 转成 24位，28有效数字高精度数字
        /// </summary>
        /// <param name="gValue">string</param>
        /// <returns>24位，28有效数字高精度数字</returns>
        public static decimal ToDecimal(string gValue)
        {
            return decimal.Parse(gValue, System.Globalization.NumberStyles.Float);
        }

        /// <summary>
        /// string 转成 双精度数字
        /// </summary>
        /// <param name="icStr">string</param>
        /// <param name="value">双精度数字</param>
        /// <returns>true 成功，反之失败</returns>
        public static bool ICStringToDouble(string icStr, out double value)
        {
            value = 0.0;
            if (string.IsNullOrEmpty(icStr))
            {
                return false;
            }
            // Invariant culture with NumberStyles.Any, so "1,234.5" parses as 1234.5 whatever the
            // machine culture is; on failure value is 0.
            return double.TryParse(icStr, NumberStyles.Any, CultureInfo.InvariantCulture, out value);
        }

        /// <summary>
        /// string 转成 24位，28有效数字高精度数字 
        /// </summary>
        /// <param name="icStr">string</param>
        /// <param name="value">24位，28有效数字高精度数字</param>
        /// <returns>true 成功，反之失败</returns>
        public static bool ICStringToDecimal(string icStr, out decimal value)
        {
            value = 0.0M;
            if (string.IsNullOrEmpty(icStr))
            {
                return false;
            }
            return decimal.TryParse(icStr, NumberStyles.Any, CultureInfo.InvariantCulture, out value);
        }

        /// <summary>
        /// 浮点数字 转成 string
        /// </summary>
        /// <param name="valueD">浮点数字</param>
        /// <returns>string</returns>
        public static string FloatToICString(float valueD)
        {
            // Invariant output pairs with the IC parsers, so the text reads back the same on any
            // culture.
            return valueD.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// 双精度数字 转成 string
        /// </summary>
        /// <param name="valueD">双精度数字</param>
        /// <returns>string</returns>
        public static string DoubleToICString(double valueD)
        {
            return valueD.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// 双精度数字 转成 string
        /// </summary>
        /// <param name="valueD">双精度数字</param>
        /// <param name="digits">保留小数位</param>
        /// <returns>string</returns>
        public static string DoubleToICString(double valueD, int digits)
        {
            // digits must be zero or more; e.g. 2.345 with 2 gives "2.35" with a '.' separator.
            return valueD.ToString(string.Format("F{0}", digits), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// 高精度数字 转成 string
        /// </summary>
        /// <param name="valueM">24位，28有效数字高精度数字</param>
        /// <returns>string</returns>
        public static string DecimalToICString(decimal valueM)
        {
            return valueM.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// obj 转成 string
        /// </summary>
        /// <param name="obj">数据</param>
        /// <returns>string</returns>
        public static string ObjectToString(object obj)
        {
            // Null and DBNull both give an empty string, which the TryParse callers below then
            // report as a failure.
            if (obj == null || obj is DBNull) return "";
            return obj.ToString();
        }

        /// <summary>
        /// obj 转成 int
        /// </summary>
        /// <param name="obj">数据</param>
        /// <param name="value">int</param>
        /// <returns>true 成功，反之失败</returns>
        public static bool ObjectToInt32(object obj, out int value)
        {
            value = 0;
            // Parses with the current culture, unlike the IC methods.
            return int.TryParse(ObjectToString(obj), out value);
        }

        /// <summary>
        /// obj 转成 双精度数字
        /// </summary>
        /// <param name="obj">数据</param>
        /// <param name="value">双精度数字</param>
        /// <returns>true 成功，反之失败</returns>
        public static bool ObjectToDouble(object obj, out double value)
        {
            value = 0.0;
            return double.TryParse(ObjectToString(obj), out value);
        }

        /// <summary>
        /// obj 转成 高精度数字
        /// </summary>
        /// <param name="obj">数据</param>
        /// <param name="value">24位，28有效数字高精度数字</param>
        /// <returns>true 成功，反之失败</returns>
        public static bool ObjectToDecimal(object obj, out decimal value)
        {
            value = 0.0M;
            return decimal.TryParse(ObjectToString(obj), out value);
        }

        /// <summary>
        /// 获取控件绑定数据
        /// </summary>
        /// <param name="data">null CSharp或VB null传过来代表null</param>
        /// <param name="format">"f1"</param>
        /// <returns></returns>
        public static string DoubleNullToString(double? data, string format)
        {
            string strValue = string.Empty;
            // A null value gives an empty string; the format and the decimal separator follow the
            // current culture.
            if (data != null)
            {
                double value = (double)data;
                if (!string.IsNullOrEmpty(format))
                    strValue = value.ToString(format);
                else
                    strValue = value.ToString();
            }
            return strValue;
        }

        /// <summary>
        /// 获取控件绑定数据
        /// </summary>
        /// <param name="data">null CSharp或VB null传过来代表null</param>
        /// <param name="format">"f1"</param>
        /// <returns></returns>
        public static string DoubleToString(double data, string format)
        {
            string strValue = string.Empty;
            if (!string.IsNullOrEmpty(format))
                strValue = data.ToString(format);
            else
                strValue = data.ToString();
            return strValue;
        }


        #endregion

        #region 字符串操作

        /// <summary>
        /// 以分割符分割字符串，并转换成数值
        /// </summary>
        /// <param name="str">目标字符串</param>
        /// <param name="splitChar">分隔符</param>
        /// <returns>数值</returns>
        public static double[] StringToDoubleArray(string str, char splitChar)
        {
            // Split always returns at least one element, so null here means some part failed to
            // parse; an empty input string also gives null.
            string[] valStr = str.Split(splitChar);
            if (valStr.Length == 0) return null;

            double[] valArr = new double[valStr.Length];
            for (int i = 0; i < valArr.Length; i++)
            {
                // Parsing uses the current culture, so the separator char must differ from that
                // culture's decimal separator.
                if (!double.TryParse(valStr[i], out valArr[i]))
                {
                    return null;
                }
            }
            return valArr;
        }

        /// <summary>
        /// 以split把数组值合成新的字符串，一般是保存到XML的时候用
        /// </summary>
        /// <param name="data">数组data</param>
        /// <param name="split">分割符</param>
        /// <returns>合成新的字符串</returns>
        public static string JoinWithIC(double[] data, string split)
        {
            // Invariant text, so the result reads back through SplitWithIC.
            if (data.Length == 0) return "";
            string value = DoubleToICString(data[0]);
            for (int i = 1; i < data.Length; i++)
            {
                value += split + DoubleToICString(data[i]);
            }
            return value;
        }

        /// <summary>
        /// 以split把数组值合成新的字符串，一般是保存到XML的时候用
        /// </summary>
        /// <param name="data">数组data</param>
        /// <param name="split">分割符</param>
        /// <returns>合成新的字符串</returns>
        public static string JoinWithSplit(List<double> data, string split)
        {
            if (data.Count == 0) return "";
            // Uses the current culture, so the output may not read back through SplitWithIC on
            // machines with a comma decimal separator.
            string rs = data[0].ToString();
            for (int i = 1; i < data.Count; i++)
            {
                rs += split + data[i].ToString();
            }
            return rs;
        }
        /// <summary>
        /// 将字符串按splitChar分割成数组
        /// </summary>
        /// <param name="data">字符串</param>
        /// <param name="splitChar">分隔符</param>
        /// <returns>数组</returns>
        public static List<double> SplitWithIC(string data, char splitChar)
        {
            // Empty or null input gives an empty list, never null.
            if (string.IsNullOrEmpty(data)) return new List<double>();
            string[] strArray = data.Split(splitChar);
            List<double> array = new List<double>();
            for (int i = 0; i < strArray.Length; i++)
            {
                double dvalue;
                // Any element that fails, including an empty one between two separators, aborts
                // the whole split with an exception.
                if (DataConverter.ICStringToDouble(strArray[i], out dvalue))
                {
                    array.Add(dvalue);
                }
                else
                {
                    throw new InvalidCastException("Data Conversion Error");
                }
            }
            return array;
        }

        #endregion

        /// <summary>
        /// 浮点数比较相等
        /// </summary>
        /// <param name="d1">浮点数1</param>
        /// <param name="d2">浮点数2</param>
        /// <param name="tol">容差</param>
        /// <returns> true相等 false 不相等</returns>
        public static bool DoubleEqual(double d1, double d2, double tol)
        {
            // Strict comparison: with tol 0 the result is always false, even for equal values.
            return Math.Abs(d1 - d2) < tol;
        }
    }
}
