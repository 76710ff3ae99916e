/*
 * Collects stateless helper routines for a Windows Forms program. It reads and writes INI values
 * through the Win32 profile API. It pulls values out of arrays, lists, dictionaries and DataRows
 * with bounds and null checks, returning a neutral value instead of throwing. It converts numbers
 * between "ZHCN" strings, which use the invariant culture, and "native" strings, which use the
 * current culture. Temperatures are converted between codes 0 (Celsius), 1 (Kelvin) and 2
 * (Fahrenheit), and many results pass through CaculateRound, which rounds halves away from zero.
 * It also clears file attributes, wraps BinaryFormatter serialization and appends to a text log;
 * no state is shared between calls, so no call order is required.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Windows.Forms;

using System.IO;
using System.Globalization;
using System.Runtime.InteropServices;
 
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace Telveria.FW.Common
{
    /// <summary>
    /// Holds no instance state: every member is static, so callers use the type name and any method
    /// can be called on its own.
    /// </summary>
    public class CommonMethod
    {
        /// <summary>
        /// Imported Win32 writer used by WriteINIValue; arguments go section, key, value, then file
        /// path. With no CharSet given, strings are marshalled as ANSI.
        /// </summary>
        [DllImport("kernel32")]
        private static extern int WritePrivateProfileString(string section, string key, string val, string filePath);
        /// <summary>
        /// Imported Win32 reader used by ReadINIValue: it copies at most size characters of the
        /// value into retVal, or def when the key is absent, and returns the count copied.
        /// </summary>
        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string section, string key, string def, System.Text.StringBuilder retVal, int size, string filePath);
       
        /// <summary>
        /// 移除文件只读属性
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        public static bool RemoveFileReadOnly(String file)
        {
            // A nonexistent path returns false before any attribute is touched; a directory path
            // also counts as nonexistent here, because FileInfo.Exists is false for directories.
            FileInfo f = new FileInfo(file);
            if (!f.Exists) return false;
            //文件属性去只读
            f.Attributes &= ~FileAttributes.ReadOnly;
            // True means the file existed and its ReadOnly flag was cleared; this method has no
            // false-after-failure path.
            return true;
        }
        #region INI文件读写操作 **************************
        /// <summary>
        /// 写入INI文件
        /// </summary>
        /// <param name="section"></param>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public static void WriteINIValue(string FilePath, string Section, string Key, string Value)
        {
            // Directory.Exists is true only when FilePath itself names a directory, so for an
            // ordinary file path the branch runs and makes sure the parent folder exists before
            // the Win32 call, which does not create folders.
            if (!Directory.Exists(FilePath))
            {
                // A bare file name such as "app.ini" has an empty directory part, so no folder is
                // created and the Win32 call resolves the name by its own rules.
                var dir = Path.GetDirectoryName(FilePath);
                if (!string.IsNullOrEmpty(dir))
                    Directory.CreateDirectory(dir);
            }

            // The Win32 call creates the file and section when they are absent; its return value
            // is ignored, so a failed write is silent.
            WritePrivateProfileString(Section, Key, Value, FilePath);
        }
        /// <summary>
        /// 读出INI文件
        /// </summary>
        /// <param name="section"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string ReadINIValue(string FilePath, string Section, string Key)
        {
            // The buffer holds 255 characters, so a stored value longer than that comes back cut
            // short.
            System.Text.StringBuilder temp = new System.Text.StringBuilder(255);
            // The empty default means a missing file, section or key all read as "", which callers
            // cannot tell apart from a value that is stored as empty.
            int i = GetPrivateProfileString(Section, Key, "", temp, 255, FilePath);
            return temp.ToString();
        }

        /// <summary>
        /// 读出INI文件,如果不存值返回默认值
        /// </summary>
        /// <param name="section"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string ReadINIValue(string FilePath, string Section, string key, string defaultValue)
        {
            // Delegates to the three-argument overload, so the 255-character limit applies here
            // too.
            string returnValue = ReadINIValue(FilePath, Section, key);
            // A key that exists but holds an empty value also falls back to defaultValue, as does
            // a missing one.
            if (!string.IsNullOrEmpty(returnValue)) 
            {
                return returnValue;
            }
            return defaultValue;
        }
        #endregion
        
        /// <summary>
        /// 获得中文字符串
        /// </summary>
        /// <param name="array">double类型的</param>
        /// <param name="index"></param>
        /// <returns></returns>
        public static string GetZHCNStringFromNative(double[] array, int index)
        {
           // Shared guard used by the index getters below: a null or empty array, a negative index
           // or one at or past the end yields a neutral value instead of an
           // IndexOutOfRangeException. Here that value is the empty string.
           if ((array == null || array.Length == 0)
               || (index < 0)
               || (array.Length <= index))
           {
              return string.Empty;
           }

           // Formats with the invariant culture, so 1234.5 becomes "1234.5" with a dot and no
           // group separators whatever the user's locale.
           return ConvertToZHCNString(array[index]);
        }

        /// <summary>
        /// 获得中文字符串
        /// </summary>
        /// <param name="arrayZHCN">原生的</param>
        /// <param name="index"></param>
        /// <returns></returns>
        public static string GetZHCNStringValue(string[] arrayZHCN, int index)
        {
            // Same bounds guard as above; out-of-range requests return the empty string.
            if ((arrayZHCN == null || arrayZHCN.Length == 0)
                || (index < 0)
                || (arrayZHCN.Length <= index))
            {
                return string.Empty;
            }
            // The element is returned as stored, so a null element comes back as null, not as the
            // empty string.
            return arrayZHCN[index];
        }

        /// <summary>
        /// 取得原生的int类型数据
        /// </summary>
        /// <param name="array">字符串数组</param>
        /// <param name="index"></param>
        /// <returns></returns>
        public static int GetNativeIntFromZHCN(string[] array, int index)
        {
            // Invalid array or index returns 0, the same value as an unparseable element.
            if ((array == null || array.Length == 0)
                     || (index < 0)
                     || (array.Length <= index))
            {
                return 0;
            }

            string Value = array[index];

            // Int32.TryParse always overwrites its out argument, setting 0 on failure, so MinValue
            // is never returned; failures surface as 0.
            int valueI = Int32.MinValue;
            // NumberStyles.Any with the invariant culture accepts group commas and a decimal point
            // with only zero fractional digits: "1,000" gives 1000, "2.0" gives 2, while "2.5"
            // fails and gives 0.
            Int32.TryParse(Value, NumberStyles.Any, CultureInfo.InvariantCulture, out valueI);
            return valueI;
        }

        /// <summary>
        /// 取得原生的double类型的数据
        /// </summary>
        /// <param name="arrayZHCN">中文数据</param>
        /// <param name="index"></param>
        /// <returns></returns>
        public static double GetNativeDoubleFromZHCN(string[] arrayZHCN, int index)
        {
            if ((arrayZHCN == null || arrayZHCN.Length == 0)
                    || (index < 0)
                    || (arrayZHCN.Length <= index))
            {
                return 0;
            }
            // Parsing is delegated to the single-argument ConvertToDoubleFromZHCNString, so empty
            // or unparseable elements also give 0.
            return ConvertToDoubleFromZHCNString(arrayZHCN[index]);
        }

        /// <summary>
        /// 取得原生的double类型数据
        /// </summary>
        /// <param name="array">double类型的集合</param>
        /// <param name="index"></param>
        /// <returns></returns>
        public static double GetDoubleValue(double[] array, int index)
        {
            if ((array == null || array.Length == 0)
                    || (index < 0)
                    || (array.Length <= index))
            {
                return 0;
            }

            // Returns the stored double directly; 0 from the guard cannot be told apart from a
            // stored 0.
            return array[index];
        }
       
        /// <summary>
        /// 取得原生的decimal类型的数据
        /// </summary>
        /// <param name="arrayZHCN">中文数据</param>
        /// <param name="index"></param>
        /// <returns></returns>
        public static decimal GetNativeDecimalFromZHCN(string[] arrayZHCN, int index)
        {
            if ((arrayZHCN == null || arrayZHCN.Length == 0)
                 || (index < 0)
                 || (arrayZHCN.Length <= index))
            {
                return decimal.Zero;
            }
            // Uses the invariant-culture decimal parser; empty or unparseable text gives
            // decimal.Zero.
            return ConvertToDecimalFromZHCNString(arrayZHCN[index]);
        }

        /// <summary>
        /// 取得时间类型数据
        /// </summary>
        /// <param name="array"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public static DateTime GetDateTimeValue(string[] array, int index)
        {
            if ((array == null || array.Length == 0)
               || (index < 0)
               || (array.Length <= index))
            {
                return DateTime.MinValue;
            }

            // A null element would throw at the Contains call below; only out-of-range indexes are
            // guarded.
            string strValue = array[index];
            string strTemp = strValue;
            if (strValue.Contains(" "))
            {
                // Takes everything after the first space as the time part; any later spaces stay
                // inside it.
                string strTime = strValue.Substring(strValue.IndexOf(' ') + 1, strValue.Length - strValue.IndexOf(' ') - 1);
                if (strTime.Contains("/"))
                {
                    // A time written with slashes, such as "12/30/45", becomes "12:30:45" so
                    // DateTime.TryParse reads it as a time and not as a second date.
                    strTime = strTime.Replace("/", ":");
                }
                string strDate = strValue.Substring(0, strValue.IndexOf(' '));
                // Reassembles date and normalised time with a single space; strings without a
                // space go to the parser unchanged.
                strTemp = string.Format("{0} {1}", strDate, strTime);
            }

            DateTime dTemp = DateTime.MinValue;
            // Parses with the current culture; on failure TryParse sets DateTime.MinValue, which
            // the method returns.
            DateTime.TryParse(strTemp, out dTemp);
            return dTemp;
        }

        /// <summary>
        /// 获得时间， 并对时间中的“：” 格式进行统一格式化
        /// </summary>
        /// <param name="array"></param>
        /// <param name="startIndex"></param>
        /// <returns></returns>
        public static DateTime GetDateTimeValue(string[] array, int startIndex, int endIndex)
        {
            // Both indexes must lie inside the array and startIndex may not exceed endIndex;
            // otherwise DateTime.MinValue is returned.
            if ((array == null || array.Length == 0)
                || (startIndex < 0)
                || (startIndex >= array.Length)
                || (endIndex < 0)
                || (endIndex >= array.Length)
                || (startIndex > endIndex))
            {
                return DateTime.MinValue;
            }

            string Value = string.Empty;
            while (startIndex <= endIndex)
            {
                // Joins the inclusive range with colons, e.g. elements "12", "30", "45" for
                // indexes 0..2 build "12:30:45:".
                Value += (array[startIndex]) + ":";
                startIndex++;
            }

            DateTime dtTemp = DateTime.MinValue;
            if ((Value != "") && (Value.LastIndexOf(":") == Value.Length - 1))
            {
                // Drops the trailing colon left by the loop, giving "12:30:45" for the example
                // above.
                Value = Value.Remove(Value.Length - 1, 1);
                // Current-culture parse; a time-only string takes today's date, and a failed parse
                // leaves DateTime.MinValue.
                DateTime.TryParse(Value, out dtTemp);
            }

            return dtTemp;
        }

        /// <summary>
        /// 计算四舍五入后的数据
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static double CaculateRound(double value, int doubles)
        {
            // Scales by 10^doubles so the wanted digits sit left of the decimal point; a negative
            // count rounds to tens, hundreds and so on.
            decimal multiple = (decimal)(Math.Pow(10, doubles));
            // The double-to-decimal cast throws OverflowException for NaN, infinities or products
            // beyond the decimal range.
            decimal newValue = (decimal)value * multiple;
            decimal temp = decimal.Truncate(newValue);
            // digilal is the signed fractional part: positive for positive inputs, zero or
            // negative otherwise.
            decimal digilal = newValue - temp;

            if (value > 0)
            {
                // Halves round up for positive values: 2.345 with 2 places gives 234.5, fraction
                // 0.5, ceiling 235, result 2.35.
                if (digilal >= 0.5m)
                {
                    newValue = decimal.Ceiling(newValue);
                }
                else
                {
                    newValue = decimal.Floor(newValue);
                }
            }
            else
            {
                // Halves round away from zero for negatives too: -2.345 gives -234.5, fraction
                // -0.5, which is not greater than -0.5, so floor gives -235 and the result is
                // -2.35. A zero input takes this branch and stays 0.
                if (digilal > -0.5m)
                {
                    newValue = decimal.Ceiling(newValue);
                }
                else
                {
                    newValue = decimal.Floor(newValue);
                }
            }

            // Undoes the scaling; the decimal result is converted back to double, so the returned
            // value carries the usual binary approximation of, for example, 2.35.
            decimal roundedValue = newValue / multiple;
            return Convert.ToDouble(roundedValue);
        }

        /// <summary>
        /// 计算四舍五入后的数据
        /// </summary>
        /// <param name="value"></param>
        /// <param name="doubles"></param>
        /// <returns></returns>
        public static double CaculateRound(decimal value, int decimals)
        {
            // Same half-away-from-zero rules as the double overload, but the input is already
            // decimal so no cast from double occurs; the result is still returned as double.
            decimal multiple = (decimal)(Math.Pow(10, decimals));
            decimal newValue = value * multiple;
            decimal temp = decimal.Truncate(newValue);
            decimal digilal = newValue - temp;

            if (value > decimal.Zero)
            {
                if (digilal >= 0.5m)
                {
                    newValue = decimal.Ceiling(newValue);
                }
                else
                {
                    newValue = decimal.Floor(newValue);
                }
            }
            else
            {
                if (digilal > -0.5m)
                {
                    newValue = decimal.Ceiling(newValue);
                }
                else
                {
                    newValue = decimal.Floor(newValue);
                }
            }

            decimal roundedValue = newValue / multiple;
            // Returns double, not decimal, so callers of the decimal overloads of TransferCKF get
            // a double back.
            return Convert.ToDouble(roundedValue);
        }

        #region 温度切换

        ///<summary>
        ///把开尔文转换成° C
        ///</summary>
        ///<param name="kfValue">原始开尔文的数</param>
        ///<param name="type">切换后的类型， 0：℃， 1： K，当前的值是开尔文， 2：F</param>
        ///<returns></returns>
        public static double KFtoCelsius(double kfValue, int type)
        {
            // Type 1 treats the input as Kelvin and type 2 as Fahrenheit; any other code returns
            // the value unchanged. For example, 300 K gives 26.85 and 212 °F gives 100.
            if (type == 1)
            {
                return kfValue - 273.15d;
            }
            else if (type == 2)
            {
                return (kfValue - 32d) * (5d / 9d);
            }
            return kfValue;
        }

        ///<summary>
        ///把开尔文转换成° C
        ///</summary>
        ///<param name="strKFValue">原始开尔文的数</param>
        ///<returns></returns>
        public static double KFtoCelsius(string zhcnKFValue, int type)
        {
            // An empty or unparseable string reads as 0, which then converts too, so type 1 yields
            // -273.15 rather than an error.
            double kfValue = ConvertToDoubleFromZHCNString(zhcnKFValue);
            if (type == 1)
            {
                return kfValue - 273.15d;
            }
            else if (type == 2)
            {
                return (kfValue - 32d) * (5d / 9d);
            }
            return kfValue;
        }

        /// <summary>
        /// 把开尔文转换成° C
        /// </summary>
        /// <param name="kfValue">原始开尔文的数</param>
        /// <param name="type">切换后的类型， 0：℃， 1： K，当前的值是开尔文， 2：F</param>
        /// <param name="floats">标度</param>
        /// <returns></returns>
        public static double KFtoCelsius(double kfValue, int type, int floats)
        {
            // Starts from the input so that codes other than 1 and 2 pass through to rounding
            // unchanged.
            double value = kfValue;
            if (type == 1)
            {
                value = kfValue - 273.15d;
            }
            else if (type == 2)
            {
                value = (kfValue - 32d) * (5d / 9d);
            }

            // Rounds to floats decimal places with CaculateRound, e.g. 310.4 K with type 1 and 1
            // place gives 37.25, which rounds to 37.3.
            return CommonMethod.CaculateRound(value, floats);
        }

        /// <summary>
        /// 把开尔文转换成° C
        /// </summary>
        /// <param name="strKFValue">原始开尔文的数</param>
        /// <param name="type">切换后的类型， 0：℃， 1： K，当前的值是开尔文， 2：F</param>
        /// <param name="floats">标度</param>
        /// <returns></returns>
        public static double KFtoCelsius(string zhcnKFValue, int type, int floats)
        {
            // The string is parsed with the invariant culture, so "36.6" is read as intended but
            // "36,6" is not read as 36.6.
            double kfValue = CommonMethod.ConvertToDoubleFromZHCNString(zhcnKFValue);
            if (type == 1)
            {
                kfValue = kfValue - 273.15d;
            }
            else if (type == 2)
            {
                kfValue = (kfValue - 32d) * (5d / 9d);
            }

            return CommonMethod.CaculateRound(kfValue, floats);
        }

        /// <summary>
        /// 摄氏转换华氏或开尔文
        /// </summary>
        /// <param name="celsius"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static decimal CelsiustoKF(decimal celsius, int type)
        {
            // Inverse of KFtoCelsius: type 1 gives Kelvin, type 2 gives Fahrenheit, and any other
            // code returns celsius unchanged.
            if (type == 1)
            {
                return celsius + 273.15m;
            }
            else if (type == 2)
            {
                // Decimal arithmetic keeps exact results, e.g. 100 gives 212 and 36.6 gives 97.88
                // with no binary rounding error.
                return celsius * 1.8m + 32.0m;
            }
            return celsius;
        }

        /// <summary>
        /// 摄氏转换华氏或开尔文
        /// </summary>
        /// <param name="celsius"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static double CelsiustoKF(double celsius, int type)
        {
            // Double arithmetic version; results such as 36.6 * 1.8 + 32 may carry tiny binary
            // errors, which the rounding overloads remove.
            if (type == 1)
            {
                return celsius + 273.15d;
            }
            else if (type == 2)
            {
                return celsius * 1.8d + 32d;
            }
            return celsius;
        }

        /// <summary>
        /// 摄氏转换华氏或开尔文
        /// </summary>
        /// <param name="celsius"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static double CelsiustoKF(string zhcnCelsius, int type)
        {
            // Empty or unparseable text becomes 0, so type 2 returns 32 and type 1 returns 273.15.
            double celsius = ConvertToDoubleFromZHCNString(zhcnCelsius);
            if (type == 1)
            {
                return celsius + 273.15d;
            }
            else if (type == 2)
            {
                return celsius * 1.8d + 32d;
            }
            return celsius;
        }

        /// <summary>
        /// 摄氏转换华氏或开尔文
        /// </summary>
        /// <param name="celsius"></param>
        /// <param name="type"></param>
        /// <param name="floats">标度</param>
        /// <returns></returns>
        public static double CelsiustoKF(double celsius, int type, int doubles)
        {
            // Starts from the input so that unknown codes are rounded but otherwise unchanged.
            double retValue = celsius;
            if (type == 1)
            {
                retValue = celsius + 273.15d;
            }
            else if (type == 2)
            {
                retValue = celsius * 1.8d + 32d;
            }

            // The conversion result is rounded half away from zero to doubles places.
            return CommonMethod.CaculateRound(retValue, doubles);
        }

        /// <summary>
        /// 摄氏转换华氏或开尔文
        /// </summary>
        /// <param name="celsius"></param>
        /// <param name="type"></param>
        /// <param name="floats">标度</param>
        /// <returns></returns>
        public static double CelsiustoKF(string zhcnCelsius, int type, int floats)
        {
            // Parses invariant text, converts in place, then rounds, e.g. "37" with type 2 and 1
            // place gives 98.6.
            double celsius = ConvertToDoubleFromZHCNString(zhcnCelsius);
            if (type == 1)
            {
                celsius += 273.15d;
            }
            else if (type == 2)
            {
                celsius = celsius * 1.8d + 32d;
            }

            return CommonMethod.CaculateRound(celsius, floats);
        }

        /// <summary>
        /// 温度切换
        /// </summary>
        /// <param name="tempFrom">原温度</param>
        /// <param name="typeFrom">原温度类型  0:℃; 1:K; 2:℉</param>
        /// <param name="typeTo">切换后的温度类型</param>
        /// <returns></returns>
        public static double TransferCKF(decimal tempFrom, int typeFrom, int typeTo, int decimals)
        {
            // Codes are 0 Celsius, 1 Kelvin and 2 Fahrenheit; a typeFrom outside 0 to 2 skips
            // every branch, so tempTo stays 0 and 0 is returned.
            decimal tempTo = 0m;
            if (typeFrom == 0)
            {
                if (typeTo == 1)
                {
                    tempTo = tempFrom + 273.15m;
                }
                else if (typeTo == 2)
                {
                    tempTo = tempFrom * 1.8m + 32.0m;
                }
                else
                {
                    // Converting to the same scale, or to an unknown target code, returns the
                    // input, though still rounded.
                    tempTo = tempFrom;
                }
            }
            else if (typeFrom == 1)
            {
                if (typeTo == 0)
                {
                    tempTo = tempFrom - 273.15m;
                }
                else if (typeTo == 2)
                {
                    // Kelvin to Fahrenheit goes through Celsius: 373.15 K gives 100 °C, then 212
                    // °F.
                    tempTo = (tempFrom - 273.15m) * 1.8m + 32.0m;
                }
                else
                {
                    tempTo = tempFrom;
                }
            }
            else if (typeFrom == 2)
            {
                if (typeTo == 0)
                {
                    // 5m/9m is a rounded decimal, so 212 °F gives a value a hair above 100 before
                    // CaculateRound brings it back to 100 at any practical number of places.
                    tempTo = (tempFrom - 32.0m) * (5m / 9m);
                }
                else if (typeTo == 1)
                {
                    tempTo = (tempFrom - 32.0m) * (5m / 9m) + 273.15m;
                }
                else
                {
                    tempTo = tempFrom;
                }
            }

            // The decimal result is rounded and returned as double.
            return CaculateRound(tempTo, decimals);
        }

        /// <summary>
        /// 温度切换
        /// </summary>
        /// <param name="tempFrom">原温度</param>
        /// <param name="typeFrom">原温度类型  0:℃; 1:K; 2:℉</param>
        /// <param name="typeTo">切换后的温度类型</param>
        /// <returns></returns>
        public static double TransferCKF(double tempFrom, int typeFrom, int typeTo, int doubles)
        {
            // Double version of the same conversion table with the same code meanings and the same
            // 0 result for an unknown typeFrom.
            double tempTo = 0.0d;
            if (typeFrom == 0)
            {
                if (typeTo == 1)
                {
                    tempTo = tempFrom + 273.15d;
                }
                else if (typeTo == 2)
                {
                    tempTo = tempFrom * 1.8d + 32d;
                }
                else
                {
                    tempTo = tempFrom;
                }
            }
            else if (typeFrom == 1)
            {
                if (typeTo == 0)
                {
                    tempTo = tempFrom - 273.15d;
                }
                else if (typeTo == 2)
                {
                    tempTo = (tempFrom - 273.15d) * 1.8d + 32d;
                }
                else
                {
                    tempTo = tempFrom;
                }
            }
            else if (typeFrom == 2)
            {
                if (typeTo == 0)
                {
                    tempTo = (tempFrom - 32d) * (5d / 9d);
                }
                else if (typeTo == 1)
                {
                    // Fahrenheit to Kelvin goes through Celsius: 32 °F gives 0 °C, then 273.15 K.
                    tempTo = (tempFrom - 32d) * (5d / 9d) + 273.15d;
                }
                else
                {
                    tempTo = tempFrom;
                }
            }

            // Rounding here also removes the binary noise from factors such as 5d/9d.
            return CaculateRound(tempTo, doubles);
        }
        #endregion

        /// <summary>
        /// 分割字符串
        /// </summary>
        /// <param name="value">被分割的字符串</param>
        /// <param name="splitChar">分割符， 只取第一个字符</param>
        /// <returns></returns>
        public static string[] ConvertToStringArray(string value, char splitChar)
        {
            // Returns an empty array, never null, when value is null or empty.
            List<string> listStr = new List<string>();
            if (string.IsNullOrEmpty(value)
                || string.IsNullOrEmpty(splitChar.ToString()))
            {
                return listStr.ToArray();
            }
            else
            {
                if (value.Contains(" "))
                {
                    // Every space is removed before splitting, including spaces inside items, so
                    // "a b, c" becomes the items "ab" and "c".
                    value = value.Replace(" ", "");
                }

                // String.Split keeps empty entries: "1,,2" with ',' gives "1", "", "2", and a
                // trailing separator adds a final empty item.
                listStr.AddRange(value.Split(splitChar));
            }

            return listStr.ToArray();
        }

        /// <summary>
        /// 根据单位的简写名称获得单位的全拼名称
        /// </summary>
        /// <param name="popName"></param>
        /// <returns></returns>
        public static string ConvertUnit(string simpliedName)
        {
            // Starts from the input so that an empty or unmatched abbreviation comes back
            // unchanged.
            string fullName = simpliedName;
            if (string.IsNullOrEmpty(simpliedName))
            {
                return fullName;
            }
            else
            {
                foreach (UnitMappingStruct unitItem in Constant.UnitMappingTable)
                {
                    // Matching ignores case and surrounding spaces on both sides; the first table
                    // entry that matches wins.
                    if (simpliedName.ToUpper().Trim() == unitItem.SimplifiedName.ToUpper().Trim())
                    {
                        fullName = unitItem.FullName;
                        break;
                    }
                }
            }

            return fullName;
        }

        /// <summary>
        /// 根据单位的全拼名称简写名称，淆服务与DB的交互
        /// </summary>
        /// <param name="popName"></param>
        /// <returns></returns>
        public static string ConvertToSimpleUnit(string fullName)
        {
            // Unlike ConvertUnit, this falls back to "Flow" both for empty input and for a full
            // name with no match in the table.
            string simpliedName = "Flow";
            if (string.IsNullOrEmpty(fullName))
            {
                return simpliedName;
            }
            else
            {
                foreach (UnitMappingStruct unitItem in Constant.UnitMappingTable)
                {
                    // Same case- and whitespace-insensitive comparison as ConvertUnit, with the
                    // first match winning.
                    if (fullName.ToUpper().Trim() == unitItem.FullName.ToUpper().Trim())
                    {
                        simpliedName = unitItem.SimplifiedName;
                        break;
                    }
                }
            }

            return simpliedName;
        }

        #region DataRow给界面赋值处理
        /// <summary>
        /// txb DataRow给界面赋值处理
        /// </summary>
        /// <param name="dr"></param>
        /// <param name="colName"></param>
        /// <returns></returns>
        public static byte[] GetDataRowFieldValueToByte(DataRow dr, string colName)
        {
            byte[] result = null;
            // Shared guard for the DataRow getters: a null row, an empty or unknown column name,
            // or a null or DBNull cell returns the getter's default instead of throwing.
            if (dr == null
                || string.IsNullOrEmpty(colName)
                || !dr.Table.Columns.Contains(colName)
                || dr[colName] == null
                || dr[colName] == DBNull.Value)
            {
                return null;
            }

            try
            {
                // A cell of any other type fails the cast, and the catch turns that into null as
                // well.
                result = (byte[])dr[colName];
            }
            catch
            {
                return null;
            }
            return result;
        }
        /// <summary>
        /// txb DataRow给界面赋值处理
        /// </summary>
        /// <param name="dr"></param>
        /// <param name="colName"></param>
        /// <returns></returns>
        public static string GetDataRowFieldValueToString(DataRow dr, string colName)
        {
            if (dr == null
                || string.IsNullOrEmpty(colName)
                || !dr.Table.Columns.Contains(colName)
                || dr[colName] == null
                || dr[colName] == DBNull.Value)
            {
                return string.Empty;
            }

            // Formats the cell with its own ToString, so numbers and dates follow the current
            // culture.
            return dr[colName].ToString();
        }

        /// <summary>
        /// txb DataRow给界面赋值处理
        /// </summary>
        /// <param name="dr"></param>
        /// <param name="colName"></param>
        /// <returns></returns>
        public static int GetDataRowFieldValueToInt32(DataRow dr, string colName)
        {
            // -1 marks a missing row, column or cell.
            int result = -1;
            if (dr == null
                || string.IsNullOrEmpty(colName)
                || !dr.Table.Columns.Contains(colName)
                || dr[colName] == null
                || dr[colName] == DBNull.Value)
            {
                return result;
            }

            // TryParse sets result to 0 on failure, so a cell that is present but not an integer
            // returns 0, not -1; "12.0" fails here because no NumberStyles allow a decimal point.
            Int32.TryParse(dr[colName].ToString(), out result);
            return result;
        }

        /// <summary>
        /// txb DataRow给界面赋值处理
        /// </summary>
        /// <param name="dr"></param>
        /// <param name="colName"></param>
        /// <returns></returns>
        public static double GetDataRowFieldValueToDouble(DataRow dr, string colName)
        {
            // -1 marks a missing row, column or cell.
            double result = -1;
            if (dr == null
                || string.IsNullOrEmpty(colName)
                || !dr.Table.Columns.Contains(colName)
                || dr[colName] == null
                || dr[colName] == DBNull.Value)
            {
                return result;
            }
            // An exact double cell is returned as is; any other type, such as decimal, int or
            // string, is first turned into invariant text.
            if (dr[colName].GetType().Equals(typeof(double)))
            {
                result = Convert.ToDouble(dr[colName]);
            }
            else
            {
                // Invariant round trip: decimal 1.5 becomes "1.5" and then 1.5, int 5 becomes 5,
                // and a non-numeric string becomes 0.
                result = ConvertToDoubleFromZHCNString(Convert.ToString(dr[colName], CultureInfo.InvariantCulture));
            }

            return result;
        }

        /// <summary>
        /// txb DataRow给界面赋值处理
        /// </summary>
        /// <param name="dr"></param>
        /// <param name="colName"></param>
        /// <returns></returns>
        public static bool GetDataRowFieldValueToBoolean(DataRow dr, string colName)
        {
            bool result = false;
            if (dr == null
                || string.IsNullOrEmpty(colName)
                || !dr.Table.Columns.Contains(colName)
                || dr[colName] == null
                || dr[colName] == DBNull.Value)
            {
                return result;
            }

            // bool.TryParse accepts only "True" or "False" in any letter case, with surrounding
            // spaces; "1", "0" or "yes" give false.
            bool.TryParse(dr[colName].ToString(), out result);
            return result;
        }

        /// <summary>
        /// txb DataRow给界面赋值处理
        /// </summary>
        /// <param name="dr"></param>
        /// <param name="colName"></param>
        /// <returns></returns>
        public static DateTime GetDataRowFieldValueToDateTime(DataRow dr, string colName)
        {
            // MinValue marks a missing row, column or cell.
            DateTime result = DateTime.MinValue;
            if (dr == null
                || string.IsNullOrEmpty(colName)
                || !dr.Table.Columns.Contains(colName)
                || dr[colName] == null
                || dr[colName] == DBNull.Value)
            {
                return result;
            }

            // The cell is turned into text and parsed back with the current culture; unparseable
            // text also yields MinValue.
            DateTime.TryParse(dr[colName].ToString(), out result);
            return result;
        }
        #endregion
        /// <summary>
        /// 获得下一周的星期天日期
        /// </summary>
        /// <param name="currentDate"></param>
        /// <returns></returns>
        public static DateTime GetStartDateOfNextWeek(DateTime currentDate)
        {
            // DayOfWeek runs from Sunday as 0 to Saturday as 6, so the days added are 7 minus the
            // day number: a Wednesday (3) gets 4 days, landing on Sunday.
            int interval = 6 - (int)currentDate.DayOfWeek;
            // A Sunday input gets 7 days and lands on the following Sunday, never the same day;
            // the time of day is kept.
            return currentDate.AddDays(interval + 1);
        }

        /// <summary>
        /// 移除文件只读属性
        /// </summary>
        public static void RemoveReadonlyAttribute()
        {
            // Only subdirectories of the startup folder are scanned; files lying directly in the
            // startup folder are not touched.
            string[] dirPath = Directory.GetDirectories(Application.StartupPath);
            if (dirPath != null && dirPath.Length > 0)
            {
                foreach (string dir in dirPath)
                {
                    // Lists every file under the subdirectory recursively; an error while listing
                    // is not caught here and reaches the caller.
                    string[] files = Directory.GetFiles(dir, "*.*", SearchOption.AllDirectories);
                    if (files != null && files.Length > 0)
                    {
                        foreach (string file in files)
                        {
                            try
                            {
                                FileAttributes attr = File.GetAttributes(file);
                                // Skips the running executable; the comparison ignores case and
                                // uses the current culture.
                                if (!Application.ExecutablePath.Equals(file, StringComparison.CurrentCultureIgnoreCase) && attr != FileAttributes.Normal)
                                {
                                    // Setting Normal clears every attribute, including Hidden,
                                    // System and Archive, not only ReadOnly; a failure on one file
                                    // is swallowed so the loop continues.
                                    File.SetAttributes(file, FileAttributes.Normal);
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 移除文件只读属性
        /// </summary>
        public static void RemoveReadonlyAttribute(DirectoryInfo dir)
        {
            // Any exception at this level, including a null dir, ends the walk of this folder
            // silently.
            try
            {
                if (!dir.Exists)
                {
                    return;
                }

                // Only the files directly in this folder are listed; subfolders are handled by the
                // recursion below.
                FileInfo[] allFile = dir.GetFiles();
                foreach (FileInfo fi in allFile)
                {
                    // Extension.Equals is an ordinal, case-sensitive comparison, so files ending
                    // in ".exe" keep their ReadOnly flag while ".EXE" files have it cleared.
                    if (!fi.Extension.Equals(".exe"))
                    {
                        fi.Attributes &= ~FileAttributes.ReadOnly;
                    }
                }

                DirectoryInfo[] subdir = dir.GetDirectories();
                if (subdir != null && subdir.Length > 0)
                {
                    foreach (DirectoryInfo subDir in subdir)
                    {
                        // Each recursive call has its own catch, so a failure inside one subfolder
                        // does not stop the remaining sibling folders.
                        RemoveReadonlyAttribute(subDir);
                    }
                }
            }
            catch
            {
            }
        }
        

        /// <summary>
        /// 计算横坐标
        /// </summary>
        /// <param name="min"></param>
        /// <param name="max"></param>
        /// <param name="point"></param>
        /// <param name="transferF"></param>
        /// <returns></returns>
        public static double CaculateXCoordinate(double min, double max, double point, TransferFunction transferF)
        {
            // Maps point onto the 0 to 1 span between min and max, so the result is a fraction of
            // the axis.
            double value = 0.0;
            double mydiv = (max - min);
            // Equal bounds would divide by zero, so 0 is returned instead.
            if (mydiv == 0) return value;

            // Linear position, e.g. min 0, max 200 and point 50 give 0.25; points outside the
            // range give values below 0 or above 1.
            value = (point - min) / mydiv;

            //实值选择开平方,当前值的位置要动态变化
            if (transferF == TransferFunction.SquareRoot)
            {
                // Square-root mode spreads low values: 0.25 becomes 0.5. Abs makes a point below
                // min map to a positive position.
                value = Math.Sqrt(Math.Abs(value));
            }

            // Rounded half away from zero to two places, e.g. 0.3333 becomes 0.33.
            return CaculateRound(value, 2);
        }

        /// <summary>
        /// 截取字符串
        /// </summary>
        /// <param name="value">被截取的字符串</param>
        /// <param name="length">截取的长度</param>
        /// <returns></returns>
        public static string Substring(string value, int length)
        {
            // Null and empty strings come back as they are, null included, as does any string not
            // longer than length.
            if (string.IsNullOrEmpty(value)
                || value.Length <= length)
            {
                return value;
            }

            // length must not be negative; a negative value gets past the check above and
            // Substring throws ArgumentOutOfRangeException.
            return value.Substring(0, length);
        }

        /// <summary>
        /// 整合双精度数据， 以,分割
        /// </summary>
        /// <param name="calPoints"></param>
        /// <returns></returns>
        public static string IntegrateCalPoints(List<double> calPoints, char split)
        { 
            // An empty builder is returned as "" for a null or empty list, never null.
            StringBuilder points = new StringBuilder();
            if (calPoints == null || calPoints.Count == 0)
            {
                return points.ToString();
            }

            // Appends every item but the last with a separator so that no trailing separator is
            // left.
            for (int i = 0; i < calPoints.Count - 1; i++)
            {
                points.Append(ConvertToZHCNString(calPoints[i])).Append(split);
            }

            // Adds the last item on its own, e.g. 1.5, 2 and 3.25 with ',' give "1.5,2,3.25" in
            // invariant format.
            points.Append(ConvertToZHCNString(calPoints[calPoints.Count - 1]));

            return points.ToString();
        }

        /// <summary>
        /// 整合双精度数据， 以,分割
        /// </summary>
        /// <param name="pointValueArray"></param>
        /// <param name="split"></param>
        /// <returns></returns>
        public static string IntegrateCalPoints(List<string> pointValueArray, char split)
        {
            // Same joining as the double overload, but the strings are used as given, so a null
            // item adds nothing and leaves two separators next to each other.
            StringBuilder points = new StringBuilder();
            if (pointValueArray == null || pointValueArray.Count == 0)
            {
                return points.ToString();
            }

            for (int i = 0; i < pointValueArray.Count - 1; i++)
            {
                points.Append(pointValueArray[i]).Append(split);
            }
            points.Append(pointValueArray[pointValueArray.Count - 1]);

            return points.ToString();
        }

        /// <summary>
        /// 整合双精度数据， 以,分割
        /// </summary>
        /// <param name="pointValueArray"></param>
        /// <param name="split"></param>
        /// <param name="numberDecimalSeparator"></param>
        /// <returns></returns>
        public static string IntegrateCalPoints(List<string> pointValueArray, char split, string numberDecimalSeparator)
        {
            // Joins the items after reformatting each one from current-culture text to invariant
            // text with the same number of decimals.
            StringBuilder points = new StringBuilder();
            if (pointValueArray == null || pointValueArray.Count == 0)
            {
                return points.ToString();
            }

            for (int i = 0; i < pointValueArray.Count - 1; i++)
            {
                string value = pointValueArray[i];
                // An item that fails to parse becomes an empty string but keeps its slot, so "a"
                // among "1,5" and "2" gives ",1.5,2"-style gaps rather than dropping the item.
                string strTemp = CommonMethod.ConvertToZHCNStringFromNative(value, numberDecimalSeparator);
                points.Append(strTemp).Append(split);
            }

            string lastValue = pointValueArray[pointValueArray.Count - 1];
            // The last item is converted the same way and added without a trailing separator.
            string lastTemp = CommonMethod.ConvertToZHCNStringFromNative(lastValue, numberDecimalSeparator);
            points.Append(lastTemp);

            return points.ToString();
        }

        /// <summary>
        /// 取得字典数据
        /// </summary>
        /// <param name="array"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public static string GetFloadArrayValue(List<double> array, int index)
        {
            // Same bounds guard as the array getters; invalid requests return "".
            if ((array == null || array.Count == 0)
                   || (index < 0)
                   || (array.Count <= index))
            {
                return string.Empty;
            }

            // ToString here uses the current culture, unlike the invariant ConvertToZHCNString, so
            // 1.5 may come out as "1,5".
            return array[index].ToString();
        }

        /// <summary>
        /// 取得字典数据
        /// </summary>
        /// <param name="array"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public static string GetStringDictionaryValue(Dictionary<string, List<string>> dict, string key, int index)
        {
            // A null key makes ContainsKey throw ArgumentNullException; a missing key or an
            // out-of-range index returns "".
            if ((dict == null || dict.Count == 0)
                   || (!dict.ContainsKey(key))
                   || (index < 0)
                   || (dict[key].Count <= index))
            {
                return string.Empty;
            }

            string retValue = dict[key][index];
            return retValue;
        }

        /// <summary>
        /// 替换值
        /// </summary>
        /// <param name="value"></param>
        /// <param name="replaceChar"></param>
        /// <returns></returns>
        public static string ReplaceValueByChar(string value, string replaceChar)
        {
            // A null, empty or whitespace-only value is replaced entirely by replaceChar.
            if (string.IsNullOrEmpty(value)
                || string.IsNullOrEmpty(value.Trim()))
            {
                return replaceChar;
            }

            if (value.Contains("'"))
            {
                // All single quotes are removed, so "O'Brien" becomes "OBrien"; other characters
                // are kept.
                value = value.Replace("'", "");
            }

            return value;
        }

        /// <summary>
        /// 替换值
        /// </summary>
        /// <param name="value"></param>
        /// <param name="replaceChar"></param>
        /// <returns></returns>
        public static string ReplaceValueByChar(DateTime value, string replaceChar)
        {
            // Only the date parts are compared, so any time on the first or last representable day
            // counts as "no date" and returns replaceChar.
            if (DateTime.MinValue.Date.Equals(value.Date)
                || DateTime.MaxValue.Date.Equals(value.Date))
            {
                return replaceChar;
            }

            // The dashes are literal in a custom format, so the output is always year-month-day
            // with dashes, e.g. "2024-01-05", whatever the culture.
            return value.ToString("yyyy-MM-dd");
        }

        #region 数字
        /// <summary>
        /// 将原生数据转换为中文字符串
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string ConvertToZHCNString(double valueD)
        {
            // Invariant text with a dot separator and no grouping; the runtime's default
            // round-trip rules decide the number of digits.
            return valueD.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// 将原生数据转换为中文字符串
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string ConvertToZHCNString(decimal valueM)
        {
            // Keeps the decimal's stored scale, so 1.50m gives "1.50", unlike the double overload.
            return valueM.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// 将中文字符串转化为double
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static double ConvertToDoubleFromZHCNString(string nativeString, string numberDecimalSeparator)
        {
            double valueD = 0.0;
            // First turns current-culture text into invariant text with the same number of
            // decimals, then parses that invariant text.
            string retString = ConvertToZHCNStringFromNative(nativeString, numberDecimalSeparator);
            if (string.IsNullOrEmpty(retString))
            {
                return valueD;
            }

            // A failed parse leaves 0, so 0 stands for both a real zero and bad input.
            double.TryParse(retString, NumberStyles.Any, CultureInfo.InvariantCulture, out valueD);
            return valueD;
        }

        /// <summary>
        /// 将中文字符串转化为double
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static float ConvertToFloatFromZHCNString(string nativeString, string numberDecimalSeparator)
        {
            // Same two-step conversion as the double version but parsed to float, so precision
            // beyond about seven digits is lost.
            float valueD = 0.0f;
            string retString = ConvertToZHCNStringFromNative(nativeString, numberDecimalSeparator);
            if (string.IsNullOrEmpty(retString))
            {
                return valueD;
            }

            float.TryParse(retString, NumberStyles.Any, CultureInfo.InvariantCulture, out valueD);
            return valueD;
        }

        /// <summary>
        /// 将中文字符串转化为double
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static double ConvertToDoubleFromZHCNString(string valueZHCNString)
        {
            // Null or empty text returns 0 without calling the parser.
            double valueD = 0.0d;
            if (string.IsNullOrEmpty(valueZHCNString))
            {
                return valueD;
            }

            // NumberStyles.Any with the invariant culture treats a comma as a group separator
            // without checking group sizes, so "1,234.5" gives 1234.5 and "1,5" gives 15, not 1.5.
            double.TryParse(valueZHCNString, NumberStyles.Any, CultureInfo.InvariantCulture, out valueD);

            return valueD;
        }

        /// <summary>
        /// 将本地字符串转换为double
        /// </summary>
        /// <param name="valueNativeString">本地字符</param>
        /// <returns></returns>
        public static double ConvertToDoubleFromNativeString(string valueNativeString)
        {
            double valueD = 0.0d;

            // Uses the current culture's default number styles, so in a culture with a comma
            // separator "1,5" gives 1.5; failure gives 0.
            double.TryParse(valueNativeString, out valueD);
            return valueD;
        }

        /// <summary>
        /// 将中文字符串转化为decimal
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static decimal ConvertToDecimalFromZHCNString(string zhcnValue)
        {
            // Null or empty text returns 0 without calling the parser.
            decimal valueM = 0m;
            if (string.IsNullOrEmpty(zhcnValue))
            {
                return valueM;
            }

            // Invariant parse with NumberStyles.Any, so the same comma rule as the double parser
            // applies; failure leaves 0.
            decimal.TryParse(zhcnValue, NumberStyles.Any, CultureInfo.InvariantCulture, out valueM);
            return valueM;
        }

        /// <summary>
        /// 将中文字符串转化为double
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool ConvertToDoubleZHCNString(string zhcnValue, out double valueD)
        {
            // Unlike the single-argument parser, this reports success: false for null, empty or
            // unparseable text, with valueD set to 0.
            bool retValue = false;
            if (string.IsNullOrEmpty(zhcnValue))
            {
                valueD = 0.0d;
                return retValue;
            }

            // The bool returned is TryParse's own result, so callers can tell a real 0 from bad
            // input.
            retValue = double.TryParse(zhcnValue, NumberStyles.Any, CultureInfo.InvariantCulture, out valueD);
            return retValue;
        }

        /// <summary>
        /// 将中文字符串转化为decimal
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool ConvertToDecimalFromZHCNString(string valueZHCNString, out decimal valueM)
        {
            // Decimal counterpart of ConvertToDoubleZHCNString: false with 0 for null, empty or
            // unparseable text.
            bool retValue = false;
            if (string.IsNullOrEmpty(valueZHCNString))
            {
                valueM = 0m;
                return retValue;
            }

            // Invariant parse with NumberStyles.Any; the out value is set by TryParse on every
            // path that reaches it.
            retValue = decimal.TryParse(valueZHCNString, NumberStyles.Any, CultureInfo.InvariantCulture, out valueM);

            return retValue;
        }

        /// <summary>
        /// 切换成中文字符串
        /// </summary>
        /// <param name="nativeString"></param>
        /// <param name="numberDecimalSeparator"></param>
        /// <returns></returns>
        public static string ConvertToZHCNStringFromNative(string nativeString, string numberDecimalSeparator)
        {
            // Turns current-culture text into invariant text with the same number of decimals; an
            // empty string means the input did not parse.
            double nativeDouble = 0.0d;
            string retString = string.Empty;

            try
            {
                // Parses with the current culture; a null or unparseable nativeString skips
                // formatting and returns "".
                if (double.TryParse(nativeString, out nativeDouble))
                {
                    int length = 0;
                    // The caller passes the culture's decimal separator; a null separator throws
                    // here and the catch turns that into "".
                    if (nativeString.Contains(numberDecimalSeparator))
                    {
                        // Counts characters after the first separator: "3,140" with "," gives 3,
                        // so trailing zeros are kept in the output.
                        length = nativeString.Length - nativeString.IndexOf(numberDecimalSeparator) - 1;
                    }
                    // The clamp keeps the format specifier valid when the count comes out
                    // negative, which can happen with a multi-character separator at the end of
                    // the text.
                    if (length < 0)
                    {
                        length = 0;
                    }
                    CultureInfo myCultureInfo = CultureInfo.InvariantCulture;
                    string specifier = string.Format("F{0}", length);

                    // Formats invariantly with exactly that many decimals, e.g. "3,140" in a
                    // comma-decimal culture becomes "3.140".
                    retString = string.Format(myCultureInfo, "{0:" + specifier + "}", nativeDouble);
                }
            }
            catch
            {
            }

            // Returns "" for any input that failed to parse or to format.
            return retString;
        }

        /// <summary>
        /// 切换成原生的字符串
        /// </summary>
        /// <param name="zhcnString"></param>
        /// <returns></returns>
        public static string ConvertToNativeStringFromZHCN(string zhcnString)
        {
            double doubleZHCN = 0.0d;
            string retString = string.Empty;

            CultureInfo en = CultureInfo.InvariantCulture;
            // Parses invariant text; null or unparseable input returns "".
            if (double.TryParse(zhcnString, NumberStyles.Any, en, out doubleZHCN))
            {
                int length = 0;
                // The invariant separator is always ".", so the digit count is the number of
                // characters after the first dot.
                string decSeparator = en.NumberFormat.NumberDecimalSeparator;
                if (zhcnString.Contains(decSeparator))
                {
                    // Everything after the dot is counted, including an exponent: "1.5E3" gives 3
                    // and is written as "1500.000".
                    length = zhcnString.Length - zhcnString.IndexOf(decSeparator) - 1;
                }
                if (length < 0)
                {
                    length = 0;
                }
                string specifier = string.Format("F{0}", length);
                // Formats with the current culture, so "1234.50" becomes "1234,50" where a comma
                // is the decimal separator; no group separators are added with "F".
                retString = string.Format("{0:" + specifier + "}", doubleZHCN);
            }

            return retString;
        }

        /// <summary>
        /// 切换成原生的字符串
        /// </summary>
        /// <param name="zhcnString"></param>
        /// <returns></returns>
        public static string ConvertToNativeStringFromZHCN(string zhcnString, int doubles)
        {
            // Starts from the input, so unparseable text is returned unchanged instead of as "".
            double doubleZHCN = 0.0d;
            string retString = zhcnString;

            if (double.TryParse(zhcnString, NumberStyles.Any, CultureInfo.InvariantCulture, out doubleZHCN))
            {
                // A negative count is treated as 0, giving a whole number rounded by the "F"
                // format.
                if (doubles < 0)
                {
                    doubles = 0;
                }
                string specifier = string.Format("F{0}", doubles);
                // Current-culture output with a fixed number of decimals, e.g. "2.345" with 2
                // becomes "2.35" or "2,35" depending on the culture, following the runtime's own
                // rounding.
                retString = string.Format("{0:" + specifier + "}", doubleZHCN);
            }

            return retString;
        }
        #endregion

        #region 返回格式化的字符串

        /// <summary>
        /// 字符串格式化
        /// </summary>
        /// <param name="value"></param>
        /// <param name="dataLength">整数长度</param>
        /// <param name="decimals">小数点后有几位</param>
        /// <returns></returns>
        public static string StringFormat(decimal value, int dataLength, int decimals)
        {
            // A negative decimals count returns "", while the two-argument overload clamps it to 0
            // instead.
            string strFormat = string.Empty;
            if (decimals < 0)
            {
                return strFormat;
            }

            StringBuilder decimalString = new StringBuilder();
            decimalString.Append("{0,");
            // Builds a composite format such as "{0,8:F2}": a positive width pads on the left, a
            // negative width pads on the right.
            decimalString.Append(string.Format("{0}:F{1}", dataLength, decimals));
            decimalString.Append("}");
            // 3.14159m with width 8 and 2 decimals gives "    3.14" in the current culture; values
            // wider than the width are not cut short.
            strFormat = string.Format(decimalString.ToString(), value);

            return strFormat;
        }

        /// <summary>
        /// 字符串格式化
        /// </summary>
        /// <param name="value"></param>
        /// <param name="decimals">小数点后有几位</param>
        /// <returns></returns>
        public static string StringFormat(decimal value, int decimals)
        {
            // A negative decimals count is clamped to 0 here rather than producing "".
            string strFormat = string.Empty;
            if (decimals < 0)
            {
                decimals = 0;
            }

            string specifier = string.Format("F{0}", decimals);
            // Current-culture fixed-point text with no padding, e.g. 2.5m with 0 decimals is
            // rounded by the "F" format.
            strFormat = string.Format("{0:" + specifier + "}", value);

            return strFormat;
        }

        /// <summary>
        /// 字符串格式化
        /// </summary>
        /// <param name="value"></param>
        /// <param name="dataLength">整数长度</param>
        /// <param name="doubles">小数点后有几位</param>
        /// <returns></returns>
        public static string StringFormat(double value, int dataLength, int doubles)
        {
            string strFormat = string.Empty;
            if (doubles < 0)
            {
                return strFormat;
            }

            StringBuilder decimalString = new StringBuilder();
            decimalString.Append("{0,");
            decimalString.Append(string.Format("{0}:F{1}", dataLength, doubles));
            decimalString.Append("}");
            strFormat = string.Format(decimalString.ToString(), value);

            return strFormat;
        }

        /// <summary>
        /// 字符串格式化
        /// </summary>
        /// <param name="value"></param>
        /// <param name="doubles">小数点后有几位</param>
        /// <returns></returns>
        public static string StringFormat(double value, int doubles)
        {
            // Double counterpart of the unpadded formatter, clamping a negative count to 0.
            string strFormat = string.Empty;
            if (doubles < 0)
            {
                doubles = 0;
            }

            string specifier = string.Format("F{0}", doubles);
            strFormat = string.Format("{0:" + specifier + "}", value);

            return strFormat;
        }

        /// <summary>
        /// 是否合法的数据
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool IsRightData(string value)
        {
            bool retValue = false;
            // The ":F:" marker may appear anywhere in the string; the match is case-sensitive.
            if (!string.IsNullOrEmpty(value) && value.Contains(":F:"))
            {
                retValue = true;
            }

            return retValue;
        }

        /// <summary>
        /// 是否有效的数据
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool IsOK(string value)
        {
            bool retValue = false;
            // Needs both the ":F:" marker and the text "OK" anywhere in the string,
            // case-sensitive; their order and position are not checked.
            if (!string.IsNullOrEmpty(value) && value.Contains(":F:") && value.Contains("OK"))
            {
                retValue = true;
            }

            return retValue;
        }

        /// <summary>
        /// 错误的数据
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool IsErrorData(string value)
        {
            bool retValue = false;
            // Null or empty input counts as an error, as does any ":E:" marker; a string holding
            // both ":E:" and ":F:" satisfies this and IsRightData at once.
            if (string.IsNullOrEmpty(value) || value.Contains(":E:"))
            {
                retValue = true;
            }

            return retValue;
        }
        #endregion

        #region 序列化与反序列化
        /// <summary>
        /// 串行化
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static MemoryStream BinarySerialize(object obj)
        {
            // A null object returns null rather than an empty stream.
            if (obj == null)
            {
                return null;
            }

            // BinaryFormatter needs every type in the object graph to be serializable; otherwise
            // Serialize throws and the catch below returns null.
            IFormatter bf = new BinaryFormatter();
            MemoryStream memoryStream = new MemoryStream();

            try
            {
                bf.Serialize(memoryStream, obj);
                // The stream is left positioned at its end after writing, so callers must reset
                // Position to 0 or use ToArray before reading; the caller owns and should dispose
                // it.
                return memoryStream;
            }
            catch (Exception)
            {
                // Any serialization failure returns null, which callers cannot tell apart from a
                // null input.
                return null;
            }
        }

        /// <summary>
        /// 反串行化
        /// </summary>
        /// <param name="buffer"></param>
        /// <returns></returns>
        public static object BinaryDeserialize(Type type, byte[] buffer)
        {
            // buffer must not be null: this length check runs outside the try, so a null buffer
            // throws NullReferenceException to the caller. An empty buffer returns null.
            if (buffer.Length == 0) return null;

            try
            {
                MemoryStream memoryStream = new MemoryStream(buffer);
                IFormatter bf = new BinaryFormatter();
                // A binder built from the requested type is set before reading, so every type
                // resolved while reading passes through that binder.
                bf.Binder = new BrasaVo.Common.Utils.BinarySerializationHelper.AllowedTypesBinder(type);

                // The result is returned as object; callers cast it to the expected type
                // themselves.
                object obj = bf.Deserialize(memoryStream);
                return obj;
            }
            catch (Exception)
            {
                // Any failure, including a type turned away during binding or corrupt data,
                // returns null.
                return null;
            }
        }
        #endregion

        /// <summary>
        /// 记录日记
        /// </summary>
        /// <param name="message"></param>
        public static void LogMessage(string message)
        {
            // The log always lives in the executable's folder as log.txt.
            string filename = string.Format("{0}\\log.txt", Application.StartupPath);
            // FileMode.Append creates the file when absent and writes at its end; an open or
            // access failure is not caught and reaches the caller.
            FileStream fs = new FileStream(filename, FileMode.Append, FileAccess.Write);
            StreamWriter sw = new StreamWriter(fs);
            // Each entry is two lines, the current local time in current-culture format and then
            // the message.
            sw.WriteLine(DateTime.Now.ToString());
            sw.WriteLine(message);
            // Flush and Close run in order so that the writer's buffer reaches the file before the
            // underlying stream is closed.
            sw.Flush();
            sw.Close();
            fs.Close();
        }
    }
}
