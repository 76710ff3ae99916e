using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Selbera.ACal.Dto.Base.Rounds
{
    /// <summary>
    /// 数据转换类
    /// </summary>
    public class DataConverter
    {
        #region 转换字符串为数值，方便记忆和使用

        /// <summary>
        /// 将字符串转换为float类型值
        /// </summary>
        /// <param name="gValue">字符串</param>
        /// <returns>float值</returns>
        public static float ToFloat(string gValue)
        {
            // Throws when the text is not a number. Float style accepts surrounding white space, a
            // leading sign, a decimal point and an exponent, but no group separators. For example,
            // "1.5e3" gives 1500 where the current culture uses a period.
            return float.Parse(gValue, NumberStyles.Float);
        }

        /// <summary>
        /// 将字符串转换为double类型值
        /// </summary>
        /// <param name="gValue">字符串</param>
        /// <returns>double值</returns>
        public static double ToDouble(string gValue)
        {
            // Same parsing rules as ToFloat, with double range and precision.
            return double.Parse(gValue, NumberStyles.Float);
        }


        /// <summary>
        /// 将字符串转换为decimal类型值
        /// </summary>
        /// <param name="gValue">字符串</param>
        /// <returns>decimal值</returns>
        public static decimal ToDecimal(string gValue)
        {
            return decimal.Parse(gValue, NumberStyles.Float);
        }
        #endregion

        #region IC格式数据转换

        /// <summary>
        /// 将ic格式字符串转换为double类型,注意区分全角与半角
        /// </summary>
        /// <param name="icStr">ic格式字符串</param>
        /// <param name="value">输出转换后的值</param>
        /// <returns>转换失败返回false，否则返回true</returns>
        public static bool ICStringToDouble(string icStr, out double value)
        {
            // value is 0 whenever false is returned, both here and after a failed TryParse.
            value = 0;
            if (string.IsNullOrEmpty(icStr))
            {
                return false;
            }
            // NumberStyles.Any also accepts group separators and parentheses for negatives. So
            // "1,234.5" gives 1234.5 and "(2)" gives -2.
            return double.TryParse(icStr, NumberStyles.Any, CultureInfo.InvariantCulture, out value);
        }

        /// <summary>
        /// 将ic格式字符串转换为decimal类型,注意区分全角与半角
        /// </summary>
        /// <param name="icStr">ic格式字符串</param>
        /// <param name="value">输出转换后的值</param>
        /// <returns>转换失败返回false，否则返回true</returns>
        public static bool ICStringToDecimal(string icStr, out decimal value)
        {
            value = 0;
            if (string.IsNullOrEmpty(icStr))
            {
                return false;
            }
            return decimal.TryParse(icStr, NumberStyles.Any, CultureInfo.InvariantCulture, out value);
        }

        /// <summary>
        /// 用IC格式转换float
        /// </summary>
        /// <param name="valueD">float数据</param>
        /// <returns>转换后结果</returns>
        public static string FloatToICString(Single valueD)
        {
            // The invariant culture makes the output readable by ICStringToDouble whatever the
            // machine's culture is.
            return valueD.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// 用IC格式转换double
        /// </summary>
        /// <param name="valueD">double数据</param>
        /// <returns>转换后结果</returns>
        public static string DoubleToICString(double valueD)
        {
            return valueD.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// 用IC格式转换double
        /// </summary>
        /// <param name="valueD">double数据</param>
        /// <param name="digits">小数位数，当数据小于小数位数时，补0，当数据大于小数位数时，四舍五入</param>
        /// <returns>转换后结果</returns>
        public static string DoubleToICString(double valueD, int digits)
        {
            // Builds a fixed-point format such as "F3" for digits 3, which turns 1.5 into "1.500".
            // Digits 0 gives a string with no decimal part.
            return valueD.ToString(string.Format("F{0}", digits), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// 用IC格式转换decimal
        /// </summary>
        /// <param name="valueM">decimal数据</param>
        /// <returns>转换后结果</returns>
        public static string DecimalToICString(decimal valueM)
        {
            return valueM.ToString(CultureInfo.InvariantCulture);
        }
        #endregion

        #region 数值与字符串转换相关

        /// <summary>
        /// 将实体对象转换为字符串
        /// </summary>
        /// <param name="obj">实体对象</param>
        /// <returns>转换后的字符串</returns>
        public static string ObjectToString(object obj)
        {
            // null and DBNull both map to an empty string, which the Object* parsers then fail to
            // parse.
            if (obj == null || obj is DBNull)
                return "";
            return obj.ToString();
        }

        /// <summary>
        /// 将实体对象转换为int类型
        /// </summary>
        /// <param name="obj">实体对象</param>
        /// <param name="value">转换后的int类型值</param>
        /// <returns></returns>
        public static bool ObjectToInt32(object obj, out int value)
        {
            value = 0;
            // Parses the text form of obj, so a boxed 12 and the string "12" both give 12. A null
            // input yields false and 0.
            return int.TryParse(ObjectToString(obj), out value);
        }

        /// <summary>
        /// 将实体对象转换为double类型
        /// </summary>
        /// <param name="obj">实体对象</param>
        /// <param name="value">转换后的double类型值</param>
        /// <returns></returns>
        public static bool ObjectToDouble(object obj, out double value)
        {
            value = 0;
            // A boxed double goes through ToString and back, using the current culture both ways.
            return double.TryParse(ObjectToString(obj), out value);
        }

        /// <summary>
        /// 将实体对象转换为decimal类型
        /// </summary>
        /// <param name="obj">实体对象</param>
        /// <param name="value">转换后的decimal类型值</param>
        /// <returns></returns>
        public static bool ObjectToDecimal(object obj, out decimal value)
        {
            value = 0;
            return decimal.TryParse(ObjectToString(obj), out value);
        }

        /// <summary>
        /// 将对象转换为“保留几位小数”的一个字符串，如果传入一个空值，则返回一个Empty
        /// </summary>
        /// <param name="data">double类型可空型数据</param>
        /// <param name="format">格式化数据的格式字符串</param>
        /// <returns>转换后的字符串</returns>
        public static string DoubleNullToString(double? data, string format)
        {
            /*
             * 这里可以对Double的类型的数据进行“保留几位小数”的操作
             * 格式：0.00
             * 表示，非零数字必须显示，小数点0必须显示，保留2位小数 
             * 
             * 格式：####
             * 表示，非零数字必须显示
             * 
             * 格式：00000
             * 表示，非零数字必须显示, 不足5位左侧补零
             */

            string retStr = string.Empty;
            // A null input gives an empty string. An empty or null format falls back to the
            // default ToString, and both paths use the current culture.
            if (data.HasValue)
            {
                double temp = data.Value;
                if (!string.IsNullOrEmpty(format))
                    retStr = temp.ToString(format);
                else
                    retStr = temp.ToString();
            }

            return retStr;
        }


        /// <summary>
        /// 将对象转换为“保留几位小数”的一个字符串，如果传入一个空值，则返回一个Empty
        /// </summary>
        /// <param name="data">double类型值数据</param>
        /// <param name="format">格式化数据的格式字符串</param>
        /// <returns>转换后的字符串</returns>
        public static string DoubleToString(double data, string format)
        {

            string retStr = string.Empty;
            // Same as DoubleNullToString without the null case. For example, 3.14159 with "0.00"
            // gives 3.14 written with two decimals.
            if (!string.IsNullOrEmpty(format))
                retStr = data.ToString(format);
            else
                retStr = data.ToString();

            return retStr;
        }

        #endregion

        #region 拆分与组装字符串

        /// <summary>
        /// 按split拆分字符串
        /// </summary>
        /// <param name="str">带装配字符串</param>
        /// <param name="splitChar">分割符</param>
        /// <returns>拆分后的doubles</returns>
        public static double[] StringToDoubleArray(string str, char splitChar)
        {
            // An item that does not parse makes the whole result null, and that includes empty
            // items. So "1,2," split on ',' gives null. Parsing uses the current culture, and a
            // null str throws.
            string[] arry = str.Split(new char[] { splitChar });
            if (arry.Length == 0) return null;
            double[] values = new double[arry.Length];
            for (int i = 0; i < values.Length; i++)
            {
                if (!double.TryParse(arry[i], out values[i]))
                {
                    return null;
                }
            }
            return values;
        }

        /// <summary>
        /// 将doubles使用split连接在一起，数值使用IC格式
        /// </summary>
        /// <param name="data">数据序列</param>
        /// <param name="split">分割符</param>
        /// <returns>拼装后的字符串</returns>
        public static string JoinWithIC(double[] data, string split)
        {
            // An empty array gives an empty string, and a null array throws. Example: [1.5, 2]
            // joined with ";" gives "1.5;2".
            if (data.Length == 0) return "";
            string strResult = DoubleToICString(data[0]);
            for (int i = 1; i < data.Length; i++)
            {
                strResult += split + DoubleToICString(data[i]);
            }
            return strResult;
        }

        /// <summary>
        /// 将doubles使用split连接在一起
        /// </summary>
        /// <param name="data">数据序列</param>
        /// <param name="split">分割符</param>
        /// <returns>拼装后的字符串</returns>
        public static string JoinWithSplit(List<double> data, string split)
        {
            if (data.Count == 0) return "";
            // Values are written with the current culture, unlike JoinWithIC. Read the text back
            // with a parser that uses the same culture.
            string strResult = data[0].ToString();
            for (int i = 1; i < data.Count; i++)
            {
                strResult += split + data[i].ToString();
            }
            return strResult;
        }

        /// <summary>
        /// 按split拆分字符串
        /// </summary>
        /// <param name="data">带装配字符串</param>
        /// <param name="splitChar">分割符</param>
        /// <returns>拆分后的doubles</returns>
        public static List<double> SplitWithIC(string data, char splitChar)
        {
            // Null or empty input yields an empty list rather than an exception.
            if (string.IsNullOrEmpty(data)) return new List<double>();
            string[] abstractValue = data.Split(new char[] { splitChar });
            List<double> list = new List<double>();
            for (int i = 0; i < abstractValue.Length; i++)
            {
                double result = 0;
                // An empty item, as in "1;;2", fails here and throws InvalidCastException instead
                // of being skipped. NumberStyles.Any allows group separators, so "1,000" parses as
                // 1000 when the split character is not a comma.
                if (ICStringToDouble(abstractValue[i], out result))
                {
                    list.Add(result);
                }
                else
                {
                    throw new InvalidCastException("Data Conversion Error");
                }
            }
            return list;
        }
        #endregion

        #region 精度计算

        /// <summary>
        /// double类型相等比较
        /// </summary>
        /// <param name="d1">参与比较的第一个数</param>
        /// <param name="d2">参与比较的第二个数</param>
        /// <param name="tol">比较的精度</param>
        /// <returns>相等为真，不相等为假</returns>
        public static bool DoubleEqual(double d1, double d2, double tol)
        {
            // The comparison is strict, so a tol of 0 never reports equality and any NaN operand
            // gives false. Example: 1.0 and 1.05 with tol 0.1 give true.
            return Math.Abs(d1 - d2) < tol;
        }

        #endregion

    }
}
