/*
 * Replaces #-delimited placeholder tokens in a text with values from a dictionary keyed by cell
 * name. The values can be formatted as dates or numbers, aggregated over several cells, or cut
 * down to one part of a split value. Convert builds that dictionary from ExcelValue items keyed by
 * GetCellName. ParseTextFunction then walks each token, looks up its key through
 * GetDictionaryValue or GetDictionaryValueObject, and substitutes the result. The delimiter,
 * separator, fill and date-format settings are static properties shared by every caller, so
 * changing one changes parsing everywhere in the process.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
namespace Selbera.Aspose.Excel
{
    public class ExcelHelper
    {
        public const string EXCEL2007_EXTENSION = ".xlsx";

        /// <summary>
        /// Opens and closes each token in TextFunctionPattern. It is inserted into the regex
        /// without escaping, so it must be a character with no special regex meaning.
        /// </summary>
        private static char _ControlChar = '#';
        public static char ControlChar
        {
            get { return _ControlChar; }
            set { _ControlChar = value; }
        }


        /// <summary>
        /// Separates a token's cell key from its format suffix, as in "SHEET1!A1:DY". It is used
        /// both inside the regex patterns and in the Split during parsing, so it must not be a
        /// regex metacharacter either.
        /// </summary>
        private static char _EscapeCodeAndKeySplitChar = ':';
        public static char EscapeCodeAndKeySplitChar
        {
            get { return _EscapeCodeAndKeySplitChar; }
            set { _EscapeCodeAndKeySplitChar = value; }
        }

        /// <summary>
        /// Separates several cell keys inside one token for the M aggregate formats, as in
        /// "S!A1|S!A2:MA". By default it is the same character as SEPARATOR.
        /// </summary>
        private static char mCompart = '|';
        public static char Compart
        {
            get { return ExcelHelper.mCompart; }
            set { ExcelHelper.mCompart = value; }
        }

        /// <summary>
        /// Split characters for the A format: a value that contains TABCHARACTER is split on it,
        /// otherwise on SEPARATOR.
        /// </summary>
        public const char TABCHARACTER = '┊';
        public const char SEPARATOR = '|';

        private int mPageIndex = 1;

        public int PageIndex
        {
            get { return mPageIndex; }
            set { mPageIndex = value; }
        }

        /// <summary>
        /// Wrapped around the key when an N format's "(key)" digit reference is resolved
        /// recursively. The recursion only finds that token when this equals ControlChar, as both
        /// do by default.
        /// </summary>
        private static string _DataFieldFlag = "#";
        public static string DataFieldFlag
        {
            get { return _DataFieldFlag; }
            set { _DataFieldFlag = value; }
        }

        private static string _JsonFlag = "{";
        public static string JsonFlag
        {
            get { return _JsonFlag; }
            set { _JsonFlag = value; }
        }

        private string _Extension = EXCEL2007_EXTENSION;
        public string Extension
        {
            get { return _Extension; }
            private set { _Extension = value; }
        }


        /// <summary>
        /// 文本函数的正则匹配模式
        /// </summary>
        public static string TextFunctionPattern
        {
            get
            {
                // The match is lazy, so "#A#x#B#" yields the tokens "#A#" and "#B#" rather than
                // one span from the first delimiter to the last, and the text between two tokens
                // is never read as a token.
                return ControlChar.ToString() + "(.*?)" + ControlChar.ToString();
            }
        }

        /// <summary>
        /// 文本函数、文本前面有辅助标志（辅助符号+大小写字母、数字），后面跟除换行和自已。
        /// </summary>
        public static string TextFunctionWithEscapeCharPattern
        {
            // Not anchored: IsMatch succeeds when any part of the key is a run of letters, digits,
            // dots or exclamation marks, then the split character, then at least one letter or
            // digit, as in "SHEET1!A1:RDY".
            get { return "([A-Z]|[a-z]|[0-9]|\\.|!)+" + EscapeCodeAndKeySplitChar.ToString() + "([A-Z]|[a-z]|[0-9])+"; }
        }


        /// <summary>
        /// 分页参数替换(PI:SZ)
        /// </summary>
        public static string PageIndexTextPattern
        {
            // Unanchored, and everything after PI is optional, so any key containing PI matches,
            // from a bare "PI" to "PIH:2".
            get { return "PI(?<hide>H)?" + string.Format(@"({0})?(?<pageGroup>[A-Z]|[a-z]|[0-9])*", EscapeCodeAndKeySplitChar); }
        }

        /// <summary>
        /// 分页参数替换(PC:SZ)
        /// </summary>
        public static string PageCountTextPattern
        {
            // Same shape as PageIndexTextPattern, so any key containing PC matches.
            get { return "PC(?<hide>H)?" + string.Format(@"({0})?(?<pageGroup>[A-Z]|[a-z]|[0-9])*", EscapeCodeAndKeySplitChar); }
        }

        /// <summary>
        /// Written in place of a blank token when that token carries the R flag. It is also
        /// returned as the whole result when parsing throws.
        /// </summary>
        private static string _EmptyFillChar = "/";
        public static string EmptyFillChar
        {
            get { return _EmptyFillChar; }
            set { _EmptyFillChar = value; }
        }

        /// <summary>
        /// Format provider for the A, B, F and T date formats, and the source of the separator in
        /// DefualtDatetimeFormat. It starts as the current culture's info at type initialisation.
        /// </summary>
        static DateTimeFormatInfo datetimeCultureFormat = DateTimeFormatInfo.CurrentInfo;

        public static DateTimeFormatInfo DatetimeCultureFormat
        {
            get { return datetimeCultureFormat; }
            set { datetimeCultureFormat = value; }
        }

        public static string DefualtDatetimeFormat
        {
            // Puts the culture's separator literally into the pattern, so "/" gives "yyyy/MM/dd
            // HH:mm:ss". In a custom format a "/" is itself the separator placeholder, and
            // ToString calls that pass no provider resolve it with the current culture.
            get { return string.Format("yyyy{0}MM{0}dd HH:mm:ss", datetimeCultureFormat.DateSeparator); }
        }

        /// <summary>
        /// Keys each item by its GetCellName string, such as "Sheet1!B3", and maps it to the raw
        /// Value. Dictionary.Add throws if two items share a sheet, row and column.
        /// </summary>
        public static Dictionary<object, object> Convert(List<ExcelValue> data)
        {
            Dictionary<object, object> dicts = new Dictionary<object, object>();
            // All is used only to visit every item; the lambda always returns true, so no item is
            // skipped.
            data.All(value =>
            {
                dicts.Add(value.GetCellName(), value.Value);
                return true;
            });
            return dicts;
        }

        /// <summary>
        /// 对文本进行替换
        /// </summary>
        public static string ParseTextFunction(Dictionary<object, object> data, string text)
        {
            // Spaces are removed from the whole text, not just from the tokens. Text that is empty
            // after this is returned unchanged, and a null text throws here, before the try block.
            text = text.Replace(" ", string.Empty);
            if (string.IsNullOrWhiteSpace(text)) return text;
            // The fill character is read once for the whole pass.
            string tmpEmptyFillChar = EmptyFillChar;

            try
            {
                // Matches come from the original text while replacements go into srcText.
                // string.Replace swaps every occurrence, so a repeated token is replaced at its
                // first match and later matches find nothing left to replace.
                MatchCollection mc = Regex.Matches(text, TextFunctionPattern);
                string srcText = text;
                for (int i = 0; i < mc.Count; i++)
                {
                    // Drops both delimiters and upper-cases the rest, so "#Sheet1!a1:rdy#" becomes
                    // "SHEET1!A1:RDY". Keys are compared with default string equality, so
                    // dictionary keys containing lower-case letters are never found.
                    string key = mc[i].Value.Substring(1, mc[i].Length - 2).ToUpper();
                    
                    bool needReplaced = false;
                    // Stays as two nulls when the key has no format suffix. A null arr[1] counts
                    // as empty in the checks below, which routes plain tokens to direct
                    // substitution.
                    string[] arr = new string[2];
                    if (Regex.IsMatch(key, TextFunctionWithEscapeCharPattern))
                    {
                        // Split keeps every piece but only the first two are used, so "A:B:C"
                        // formats cell A with "B".
                        arr = key.Split(EscapeCodeAndKeySplitChar);
                        // A leading R in the suffix is a flag, not a format, and is stripped.
                        // "SHEET1!A1:RDY" gives key "SHEET1!A1" and format "DY", while a bare "R"
                        // leaves an empty format and so falls back to a plain lookup.
                        needReplaced = arr[1].StartsWith("R");
                        if (needReplaced) arr[1] = arr[1].Substring(1);
                    }
                    // Without R the key keeps its suffix, so the direct lookup below normally
                    // misses and the format branch uses arr[0] instead.
                    if (needReplaced) key = arr[0];
                    object val = new object();
                    // Direct substitution applies only when there is no format. The value's
                    // ToString is used, DateTime values go through DefualtDatetimeFormat, and null
                    // or blank values become nothing, or the fill character with R.
                    if (data.TryGetValue(key, out val) && string.IsNullOrEmpty(arr[1]))
                    {
                        string tmp = val != null ? val.ToString() : string.Empty;
                        if (val is DateTime)
                        {
                            tmp = ((DateTime)val).ToString(DefualtDatetimeFormat);
                        }
                        if (val == null || string.IsNullOrWhiteSpace(tmp)) srcText = srcText.Replace(mc[i].Value, needReplaced ? tmpEmptyFillChar : string.Empty);
                        else srcText = srcText.Replace(mc[i].Value, tmp);
                    }
                    // Keys matching the page-index or page-count patterns skip all handling below.
                    // Their tokens stay in the text unless the direct lookup above already
                    // replaced them.
                    if (Regex.IsMatch(key, PageIndexTextPattern))
                    {
                    }
                    else
                        if (Regex.IsMatch(key, PageCountTextPattern))
                        {
                        }
                        else
                        {
                            // Tokens with a format are rendered by that format. Tokens without one
                            // that were not found above are erased, or filled when flagged with R,
                            // by the else at the end.
                            if (!string.IsNullOrEmpty(arr[1]))
                            {
                                var obj = new { Key = arr[0], Format = arr[1] };
                                string newVal = string.Empty;
                                if (obj.Format.Length > 0)
                                {

                                    // The first letter selects the family: D date, N number, M
                                    // aggregate over several cells, A one part of a split value.
                                    // Any other letter falls to the default case.
                                    var val2 = obj.Format.Substring(0, 1).ToString().ToUpper();

                                    switch (val2)
                                    {
                                        //Y为年，M为月，D为日，Z为年月日（例如：1999年10月13日），A为短日期（A2为「yyyy/MM/dd」），B为长日期，F为完整日期时间，T为时间
                                        case "D":

                                            // The second letter picks the date part or pattern;
                                            // with none, the short date string is used. "DM" on a
                                            // value in month 3 gives "03", and "DZ" joins year,
                                            // month and day with 年, 月 and 日.
                                            string returnformat = "";
                                            if (obj.Format.Length > 1)
                                                returnformat = obj.Format.Substring(1, 1);
                                            var datetimeval = GetDictionaryValueObject(data, obj.Key);


                                            DateTime datetime;
                                            // The value is turned into text and parsed back with
                                            // the current culture, so both DateTime values and
                                            // date strings work. Anything unparsable leaves newVal
                                            // empty.
                                            bool isstring = DateTime.TryParse(datetimeval.ToString(), out datetime);
                                            if (isstring)
                                            {
                                                try
                                                {
                                                    DateTime dt = datetime;
                                                    if (returnformat == "Y")
                                                        newVal = dt.Year.ToString();
                                                    else if (returnformat == "M")
                                                        newVal = dt.Month.ToString("D2");
                                                    else if (returnformat == "D")
                                                        newVal = dt.Day.ToString("D2");
                                                    else if (returnformat == "Z")
                                                        newVal = dt.Year.ToString() + "年" + dt.Month.ToString() + "月" + dt.Day.ToString() + "日";
                                                    else if (returnformat == "A")
                                                    {
                                                        // A2 forces the yyyy/MM/dd pattern, where each "/"
                                                        // becomes DatetimeCultureFormat's date separator.
                                                        // Plain A uses that format's short date pattern.
                                                        if (obj.Format.Length > 2 && obj.Format.Substring(2, 1) == "2")
                                                            newVal = dt.ToString("yyyy/MM/dd", DatetimeCultureFormat);
                                                        else newVal = dt.ToString("d", DatetimeCultureFormat);
                                                    }
                                                    else if (returnformat == "B")
                                                        newVal = dt.ToString("D", DatetimeCultureFormat);
                                                    else if (returnformat == "F")
                                                        newVal = dt.ToString("F", DatetimeCultureFormat);
                                                    else if (returnformat == "T")
                                                        newVal = dt.ToString("T", DatetimeCultureFormat);
                                                    else
                                                    {
                                                        newVal = dt.ToShortDateString();
                                                    }
                                                }
                                                catch
                                                {
                                                    // If a culture-based ToString throws, the default
                                                    // DateTime text is used instead.
                                                    newVal = datetime.ToString();
                                                }
                                            }
                                            break;
                                        case "N":
                                            //Number format
                                            //N + 小数点后位数
                                            //"P" = 正数显示+号

                                            //"A" 绝对值

                                            //"S" ±

                                            //"(2)" = 得到#2#格子的值，进行格式化小数位数 
                                            string returnformat2 = "";
                                            // A parenthesised reference keeps the rest of the
                                            // format, as in "N(SHEET1!B2)". Otherwise only the
                                            // second character counts, so "N23" is read as 2
                                            // digits.
                                            if (obj.Format.Length > 1)
                                                returnformat2 = obj.Format[1] == '(' ? obj.Format.Substring(1) : obj.Format.Substring(1, 1);
                                            // double.Parse below uses the current culture and
                                            // throws on non-numeric text. A DateTime value arrives
                                            // here already formatted, so it throws too, and the
                                            // outer catch then ends the whole call.
                                            string val22 = GetDictionaryValue(data, obj.Key).ToString();
                                            if (val22.Trim() != "")
                                            {
                                                // A gives the absolute value and S prefixes it with
                                                // ±, so -1.5 gives "1.5" and "±1.5". P prefixes +
                                                // only to zero or positive values, so a negative
                                                // value leaves newVal empty.
                                                if (returnformat2 == "A")
                                                {
                                                    double val3 = Math.Abs( double.Parse(val22));
                                                    newVal = val3.ToString();
                                                }
                                                else if (returnformat2 == "S")
                                                {
                                                    double val3 = Math.Abs(double.Parse(val22));
                                                    newVal = ("±" + val3.ToString());
                                                }
                                                else if (returnformat2 == "P")
                                                {
                                                    double val3 = double.Parse(val22);
                                                    if (val3 >= 0)
                                                    {
                                                        newVal = ("+" + val3.ToString());
                                                    }
                                                }
                                                else
                                                {
                                                    // A single digit is the decimal count passed to
                                                    // DecimalDigitsRound.Round, as in "N2". Any other
                                                    // single character just reformats the parsed number.
                                                    int decimalDigits = 0;
                                                    if (returnformat2.Length == 1)
                                                    {
                                                        if (int.TryParse(returnformat2, out  decimalDigits))
                                                        {
                                                            newVal = DecimalDigitsRound.Round(double.Parse(val22), decimalDigits);
                                                        }
                                                        else
                                                        {
                                                            newVal = double.Parse(val22).ToString();
                                                        }
                                                    }
                                                    else if (returnformat2.Length > 1 && returnformat2.StartsWith("(") && returnformat2.EndsWith(")"))
                                                    {
                                                        // Turns "(B2)" into "#B2#" and parses it
                                                        // recursively, so the decimal count comes from
                                                        // another cell. int.Parse throws if that cell is
                                                        // blank or not an integer, and the outer catch then
                                                        // returns EmptyFillChar.
                                                        var key2 = ParseTextFunction(data, returnformat2.Replace("(", DataFieldFlag).Replace(")", DataFieldFlag));
                                                        decimalDigits = int.Parse(key2);
                                                        newVal = DecimalDigitsRound.Round(double.Parse(val22), decimalDigits);
                                                    }
                                                    else
                                                    {
                                                        newVal = double.Parse(val22).ToString();
                                                    }
                                                }
                                            }
                                            break;
                                        case "M":
                                            // The second letter picks the aggregate, and the key
                                            // lists its cells joined by Compart, as in
                                            // "S!A1|S!A2|S!A3:MA".
                                            string Mode = "";
                                            if ((obj.Format.Length > 1))
                                            {
                                                Mode = obj.Format.Substring(1, 1);
                                            }
                                            string[] dicAll = obj.Key.Split(Compart);
                                            // Only the first cell is checked for blank. Every
                                            // listed cell is then read with the dictionary indexer
                                            // and double.Parse, so a missing or non-numeric cell
                                            // throws and the outer catch returns EmptyFillChar.
                                            if ((GetDictionaryValue(data, dicAll[0]).Trim() != ""))
                                            {
                                                double[] array = new double[dicAll.Length];
                                                 for (int i2 = 0; (i2 < dicAll.Length); i2++)
                                                {
                                                    array[i2] = double.Parse(data[dicAll[i2]].ToString());
                                                }
                                                // A averages the values and B their absolute values,
                                                // both rounded to three places. 1, 2 and 4 give
                                                // 2.333, and -3 with 1 gives -1 under A or 2 under
                                                // B.
                                                if ((Mode == "A"))
                                                { //取平均数
                                                    double resulAverage = 0;
                                                     for (int i3 = 0; (i3 < array.Length); i3++)
                                                    {
                                                        resulAverage = (resulAverage + array[i3]);
                                                    }
                                                    resulAverage = resulAverage / array.Length;
                                                    resulAverage = Math.Round(resulAverage, 3);
                                                    newVal = resulAverage.ToString();
                                                }
                                                else if ((Mode == "B"))
                                                { //取绝对值平均数
                                                    double resulAverage = 0;
                                                     for (int i3 = 0; (i3 < array.Length); i3++)
                                                    {
                                                        resulAverage = (resulAverage + Math.Abs(array[i3]));
                                                    }
                                                    resulAverage = resulAverage / array.Length;
                                                    resulAverage = Math.Round(resulAverage, 3);
                                                    newVal = resulAverage.ToString();
                                                }
                                                else if ((Mode == "M"))
                                                { //取最大值
                                                    Array.Sort(array);
                                                    newVal = array[array.Length - 1].ToString();
                                                }
                                                else if ((Mode == "I"))
                                                { //取最小值
                                                    Array.Sort(array);
                                                    newVal = array[0].ToString();
                                                }
                                                else if ((Mode == "N"))
                                                { // 取值大的
                                                    // N compares the magnitudes of the minimum and
                                                    // maximum and returns the one further from zero,
                                                    // sign kept; on a tie the maximum wins. For -5 and 3
                                                    // it gives -5.
                                                    Array.Sort(array);
                                                    if (Math.Abs(array[0]) > Math.Abs(array[(array.Length - 1)]))
                                                    {
                                                        newVal = array[0].ToString();
                                                    }
                                                    else
                                                    {
                                                        newVal = array[(array.Length - 1)].ToString();
                                                    }
                                                }
                                                else if ((Mode == "J"))
                                                { // 取值小的
                                                    // J is the mirror case and returns the end nearer
                                                    // zero, giving 3 for -5 and 3; on a tie the minimum
                                                    // wins.
                                                    Array.Sort(array);
                                                    if (Math.Abs(array[0]) > Math.Abs(array[(array.Length - 1)]))
                                                    {
                                                        newVal = array[(array.Length - 1)].ToString();
                                                    }
                                                    else
                                                    {
                                                        newVal = array[0].ToString();
                                                    }
                                                }
                                                else if ((Mode == "P"))
                                                { // 绝对值取大的
                                                    // P and K first replace every value by its absolute
                                                    // value, so they return the largest or smallest
                                                    // magnitude without sign: 5 or 3 for -5 and 3.
                                                    for (int i3 = 0; (i3 < array.Length); i3++)
                                                    {
                                                        array[i3] = Math.Abs(array[i3]);
                                                    }
                                                    Array.Sort(array);
                                                    if (array[0] > array[(array.Length - 1)])
                                                    {
                                                        newVal = array[0].ToString();
                                                    }
                                                    else
                                                    {
                                                        newVal = array[(array.Length - 1)].ToString();
                                                    }
                                                }
                                                else if (Mode.Equals("K"))
                                                {// 绝对值取小的
                                                    for (int i3 = 0; i3 < array.Length; i3++)
                                                    {
                                                        array[i3] = Math.Abs(array[i3]);
                                                    } Array.Sort(array);
                                                    if (array[0] > array[array.Length - 1])
                                                    {
                                                        newVal = array[array.Length - 1].ToString();
                                                    }
                                                    else
                                                    {
                                                        newVal = array[0].ToString();
                                                    }
                                                }
                                            }
                                            // Any other mode letter, or a blank first cell, leaves
                                            // newVal empty.
                                            break;
                                        case "A":
                                            //  值拆分
                                            string Mode4 = "";
                                            if (obj.Format.Length > 1)
                                            {
                                                // Everything after A is a 1-based part number, so
                                                // "A2" on "x|y|z" gives "y".
                                                Mode4 = obj.Format.Substring(1, obj.Format.Length - 1);
                                            }
                                            string xx5 = GetDictionaryValue(data, obj.Key);
                                            if (xx5.Trim() != "")
                                            {
                                                try
                                                {
                                                    // A value containing TABCHARACTER is split on it
                                                    // alone; otherwise it is split on SEPARATOR.
                                                    char splitchar = xx5.Contains(ExcelHelper.TABCHARACTER) ? ExcelHelper.TABCHARACTER : ExcelHelper.SEPARATOR;
                                                    var DataSecond = xx5.Split(new char[] { splitchar });
                                                    if (DataSecond == null || DataSecond.Count() == 0) break;
                                                    int parseindex = 0;
                                                    // A non-numeric part number parses as 0. Index 0
                                                    // then reads element -1, which throws into the empty
                                                    // catch and leaves newVal empty.
                                                    int.TryParse(Mode4, out parseindex);
                                                    // A part number past the end sets newVal to null,
                                                    // which the check after the switch treats as blank.
                                                    // Without R, string.Replace with a null replacement
                                                    // removes the token.
                                                    if ((parseindex - 1) < DataSecond.Count())
                                                        newVal = DataSecond[parseindex - 1];
                                                    else newVal = null;
                                                }
                                                catch
                                                {

                                                }
                                            }
                                            break;
                                        default:
                                            // Any other first letter, such as "X", ignores the
                                            // rest of the format and inserts the value as
                                            // GetDictionaryValue renders it.
                                            newVal = GetDictionaryValue(data, obj.Key);
                                            break;
                                    }
                                }
                                // A blank result from any format becomes the fill character only
                                // for R tokens; otherwise it erases the token.
                                if (string.IsNullOrWhiteSpace(newVal) && needReplaced) newVal = tmpEmptyFillChar;
                                srcText = srcText.Replace(mc[i].Value, newVal);
                            }
                            else srcText = srcText.Replace(mc[i].Value, needReplaced ? tmpEmptyFillChar : string.Empty);
                        }
                }

                return srcText;
            }
            catch
            {
                // An exception from any token discards every substitution already made and returns
                // only the fill character.
                return EmptyFillChar;
            }
        }

        /// <summary>
        /// Returns the stored object unconverted. An absent key or a null value gives an empty
        /// string, so the result is never null and callers can call ToString on it.
        /// </summary>
        private static object GetDictionaryValueObject(Dictionary<object, object> gData, object key)
        {
            if (gData.ContainsKey(key))
            {
                var val = gData[key];
                if (val != null) return val; else return "";
            }
            else return string.Empty;
        }


        /// <summary>
        /// 获取 值
        /// </summary>
        private static string GetDictionaryValue(Dictionary<object, object> gData, object key)
        {
            // Same lookup as GetDictionaryValueObject but returns text. DateTime values use
            // DefualtDatetimeFormat, others use ToString, and an absent key or a null value gives
            // an empty string.
            if (gData.ContainsKey(key))
            {
                var val = gData[key];
                if (val != null)
                {
                    if (val is DateTime)
                    {
                        return ((DateTime)val).ToString(DefualtDatetimeFormat);
                    }
                    return val.ToString();
                }
                else
                {
                    return "";
                }
            }
            else return string.Empty;
        }




    }
}
