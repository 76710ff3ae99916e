/*
 * Holds a calibration table as two parallel float arrays, calibration points and actual points,
 * and converts it to and from text of the form count,"p1,p2","a1,a2". Parse splits the text into
 * three fields with SplitString, which skips separators inside quotes or parentheses. It then
 * strips the quotes, reads each list with the invariant culture and rejects tables whose values do
 * not rise strictly. ToString writes the same layout back.
 */
using System;
using System.Globalization;

namespace Selbera.Comm.Devices.CF610
{
    public class ControllerCalibrationData
    {
        /// <summary>
        /// Empty rather than null, so CalPointCount is 0 and ToString works before any assignment.
        /// </summary>
        private float[] _calPoints = new float[0];//校准点
        private float[] _actuals = new float[0];//实际点

        //校准信息只读属性
        public byte CalPointCount//校准点个数
        {
            get
            {
                // The length is cast to byte, so a table of 256 points reports 0 and ToString then
                // writes none of them.
                return (byte)(CalPoints.Length);
            }
        }
        public float[] CalPoints//获取校准点数组
        {
            get
            {
                // Returns the stored array itself, so element writes by a caller change the table.
                // Parse fills the entries this way.
                return _calPoints;
            }
            set
            {
                // Null is ignored and keeps the old array. Any other array is copied, so the
                // caller's array is not shared.
                if (value != null)
                {
                    _calPoints = new float[value.Length];
                    Array.Copy(value, _calPoints, value.Length);
                }
            }
        }
        public float[] Actuals//获取真实点数组
        {
            get
            {
                return _actuals;
            }
            set
            {
                if (value != null)
                {
                    _actuals = new float[value.Length];
                    Array.Copy(value, _actuals, value.Length);
                }
            }
        }

        //方法

        /// <summary>
        /// 从字符串（个数及两个含引号的数据块）解析校准数据
        /// </summary>
        /// <param name="info">被解析的字符串</param>
        /// <returns>校准数据，格式错误时为null</returns>
        public static ControllerCalibrationData Parse(string info)
        {
            try
            {
                // For the text 3,"1,2,3","1,2,4" this yields three fields: 3, then "1,2,3" and
                // "1,2,4" with their quotes kept.
                string[] str = SplitString(info, ',');//先整体的分割成3份字符串
                if (str.Length == 3)
                {
                    ControllerCalibrationData cd = new ControllerCalibrationData();
                    int count = int.Parse(str[0]);//获取校准字符串的组数
                    //去掉首位的引号
                    string[] val1 = str[1].Substring(1, str[1].Length - 2).Split(',');
                    // Both blocks are trimmed by Substring, which drops the first and last
                    // character without checking that they are quotes. A field shorter than two
                    // characters throws, and the catch turns that into null.
                    string[] val2 = str[2].Substring(1, str[2].Length - 2).Split(',');
                    // When the counts do not match, null is returned; an empty table, 0,"","",
                    // gives empty arrays.
                    if (count == val1.Length && count == val2.Length)
                    {
                        cd.CalPoints = new float[count];
                        cd.Actuals = new float[count];
                        for (int i = 0; i < count; i++)
                        {
                            cd.CalPoints[i] = float.Parse(val1[i], CultureInfo.InvariantCulture);
                            cd.Actuals[i] = float.Parse(val2[i], CultureInfo.InvariantCulture);
                            if (i != 0)
                            {
                                // Both lists must rise strictly. For points 1,2,2 the third value
                                // equals the second, so the whole parse returns null.
                                if ((cd.CalPoints[i] <= cd.CalPoints[i - 1]) || (cd.Actuals[i] <= cd.Actuals[i - 1]))
                                {
                                    return null;
                                }
                            }
                        }
                    }
                    else if (count != 0 || str[1].Length + str[2].Length != 4)
                        return null;
                    return cd;
                }
                else
                    return null;
            }
            catch
            {
                // Any exception, such as a null info or a number that does not parse, ends in null
                // rather than propagating.
                return null;
            }
        }
        /// <summary>
        /// 按分隔符分割字符串，引号和括号内的分隔符不参与分割
        /// </summary>
        /// <param name="str">原字符串</param>
        /// <param name="separator">标记的符号</param>
        /// <returns></returns>
        public static string[] SplitString(string str, char separator)
        {
            int i;
            bool inEscapeSingleQuote = false;
            bool inEscapeDblQuote = false;
            bool inEscapeSquareBracket = false;
            // Each split consumes one separator, so the separator count plus one is the most
            // pieces possible. The array is trimmed to the real count at the end.
            string[] retStrArr = new string[CountOf(str, separator) + 1];
            int curPos = 0;
            int retStrCount = 0;

            for (i = 0; i < str.Length; i++)
            {
                if (str[i] == separator && !inEscapeSingleQuote && !inEscapeDblQuote && !inEscapeSquareBracket)
                {
                    retStrArr[retStrCount] = str.Substring(curPos, i - curPos);
                    retStrCount++;
                    curPos = i + 1;
                    continue;
                }
                // Quote characters stay in the pieces, and only the escape flags change. Inside
                // any escaped region a double quote clears only the double-quote flag, so one
                // inside parentheses does not end the parenthesised region.
                if (str[i] == '\"')
                {
                    if (inEscapeSingleQuote || inEscapeDblQuote || inEscapeSquareBracket)
                    {
                        inEscapeDblQuote = false;
                    }
                    else
                    {
                        inEscapeDblQuote = true;
                    }
                    continue;
                }
                if (str[i] == '\'')
                {
                    if (inEscapeSingleQuote || inEscapeDblQuote || inEscapeSquareBracket)
                    {
                        inEscapeSingleQuote = false;
                    }
                    else
                    {
                        inEscapeSingleQuote = true;
                    }
                    continue;
                }
                // Parentheses do not nest: the first closing parenthesis ends the region, whatever
                // opened before it.
                if (str[i] == '(')
                {
                    inEscapeSquareBracket = true;
                    continue;
                }
                if (str[i] == ')')
                {
                    inEscapeSquareBracket = false;
                    continue;
                }
            }
            // The last piece is always added, so an empty string gives one empty piece and a
            // trailing separator gives a trailing empty one.
            retStrArr[retStrCount] = str.Substring(curPos);
            retStrCount++;

            string[] result = new string[retStrCount];
            for (i = 0; i < retStrCount; i++)
            {
                result[i] = retStrArr[i];
            }
            return result;
        }

        /// <summary>
        /// 获取标记的符号数量
        /// </summary>
        /// <param name="str"></param>
        /// <param name="ch"></param>
        /// <returns></returns>
        public static int CountOf(string str, char ch)
        {
            // Counts every occurrence, including those inside quotes, which is why SplitString's
            // array can be larger than needed.
            int cnt = 0;
            foreach (var c in str)
            {
                if (c == ch)
                {
                    cnt++;
                }
            }
            return cnt;
        }

        /// <summary>
        /// Produces the same layout that Parse reads, using the invariant culture for numbers.
        /// </summary>
        public override string ToString()
        {
            // For CalPoints {1,2} and Actuals {1.5,2.5} this builds 2,"1,2","1.5,2.5". An empty
            // table gives 0,"","", which Parse accepts as empty.
            string sRet = "";
            sRet += CalPointCount.ToString();
            string val1="";
            string val2="";
            for (int i = 0; i < CalPointCount; i++)
            {
                val1 = val1 + CalPoints[i].ToString(CultureInfo.InvariantCulture) + ",";
            }
            val1 = "\"" + val1.TrimEnd(',') + "\"";
            for (int i = 0; i < CalPointCount; i++)
            {
                val2 = val2 + Actuals[i].ToString(CultureInfo.InvariantCulture) + ",";
            }
            val2 = "\"" + val2.TrimEnd(',') + "\"";
            return sRet + ',' + val1 + ',' + val2;
        }
    }
}
