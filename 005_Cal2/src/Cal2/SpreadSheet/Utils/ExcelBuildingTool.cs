/*
 * Static helpers that map workbook file extensions to an ExcelFormat, flatten NPOIValue cells into
 * lookup dictionaries, and expand #...# text functions in cell text against those dictionaries.
 * Convert builds one dictionary keyed by full cell names, by short sheet-alias names and by
 * WithKey keys, then resolves cell-reference placeholders found in its own values.
 * ParseTextFunction and TryEvaluateExpression then put lookups, date and number formats, averages,
 * extrema, list items and rounding into a template string. MatchAndEvaluateTextFunctions is a
 * separate path that resolves #...# references directly against a list of source cells. The static
 * settings (split characters, fill text, date culture, IsConST) are shared by the whole process
 * and change the output of later calls that read them, while the remaining helpers walk sheets,
 * rows and cells lazily, copy cell text, parse range addresses and hash images.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Globalization;
using System.Collections;

using Cal2.SpreadSheet.Interfaces;
using Cal2.SpreadSheet.Components;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.SpreadSheet.Compatible.NPOI.SS.Util;
using Cal2.Util;

using System.Text.RegularExpressions;
using System.Drawing.Imaging;
using System.Drawing;

namespace Cal2.SpreadSheet.Utils
{
    /// <summary>
    /// Holds no instance state and every member is static, so a value set through any static setter
    /// is seen by all callers.
    /// </summary>
    public class ExcelBuildingTool
    {

        #region internal property/fields

        public const string EXCEL2003_EXTENSION = ".xls";
        public const string EXCEL2007_EXTENSION = ".xlsx";
        const string EXCEL2007_MACROENABLED_WORKBOOK_EXTENSION = ".xlsm";
        /// <summary>
        /// Item separators for the A text function: TABCHARACTER is used when the value contains
        /// it, otherwise SEPARATOR.
        /// </summary>
        public const char TABCHARACTER = '┊';
        public const char SEPARATOR = '|';

        /// <summary>
        /// Delimiter used to build the cell-reference patterns, and by R functions to rewrite a (X)
        /// digit source into #X# before evaluating it.
        /// </summary>
        public const char ControlChar = '#';
        public const string NORMALTEXTFUNCTION_GROUPNAME = "key";

        /// <summary>
        /// Group names captured by NormalTextFunctionPattern; MatchAndEvaluateTextFunctions reads
        /// the sheet abbreviation, sheet index and cell groups to find the referenced cell.
        /// </summary>
        public const string NORMALTEXTFUNCTION_SHEET_ABBR_GROUPNAME = "sheetAbbr";
        public const string NORMALTEXTFUNCTION_SHEET_INDEX_GROUPNAME = "sheetIndex";
        public const string NORMALTEXTFUNCTION_CELL_GROUPNAME = "cell";

        public const string DEFAULT_EMPTY_FILL_CHAR = "/";

        /// <summary>
        /// Keys must be lower case because ExtensionToExcelFormat lower-cases its input before the
        /// lookup; .xlsx and .xlsm both map to Excel2007. The dictionary is public and mutable, so
        /// entries added at run time change what ExtensionToExcelFormat returns.
        /// </summary>
        public static Dictionary<string, ExcelFormat> SupportedCertificateExtensionExcelFormats = new Dictionary<string, ExcelFormat>()
        {
            { EXCEL2003_EXTENSION, ExcelFormat.Excel2003 },
            { EXCEL2007_EXTENSION, ExcelFormat.Excel2007 },
            { EXCEL2007_MACROENABLED_WORKBOOK_EXTENSION , ExcelFormat.Excel2007 },
        };

        /// <summary>
        /// Path.GetExtension returns the extension with its dot; a path without one yields an empty
        /// string, which ExtensionToExcelFormat reports as Excel2003.
        /// </summary>
        public static ExcelFormat GetExcelFormat(string exelFilePath)
        {
            string excelExtension = Path.GetExtension(exelFilePath);
            ExcelFormat excelFormat = ExtensionToExcelFormat(excelExtension);
            return excelFormat;
        }
        /// <summary>
        /// Unknown extensions are not rejected: anything absent from the table, such as ".csv" or
        /// an empty string, comes back as Excel2003. A null argument throws on ToLower.
        /// </summary>
        public static ExcelFormat ExtensionToExcelFormat(string workbookExtension)
        {
            string lowerCaseExtension = workbookExtension.ToLower();
            ExcelFormat excelFormat;
            if (!SupportedCertificateExtensionExcelFormats.TryGetValue(lowerCaseExtension, out excelFormat))
            {
                excelFormat = ExcelFormat.Excel2003;
            }

            return excelFormat;
        }

        /// <summary>
        /// Read by Split in TryEvaluateExpression and by TextFunctionWithEscapeCharPattern,
        /// PageIndexTextPattern and PageCountTextPattern, which are rebuilt on each get, so a new
        /// value takes effect on the next evaluation. It is inserted into those patterns without
        /// regex escaping.
        /// </summary>
        static char _EscapeCodeAndKeySplitChar = ':';
        /// <summary>
        /// 逸出碼 與 欄位名 分隔符號
        /// </summary>
        public static char EscapeCodeAndKeySplitChar
        {
            get { return _EscapeCodeAndKeySplitChar; }
            set { _EscapeCodeAndKeySplitChar = value; }
        }

        /// <summary>
        /// Splits the key list of an M text function; a Couple.Key text of A1|B1|C1 yields three
        /// keys to average or search for an extremum.
        /// </summary>
        static char mCompart = '|';
        /// <summary>
        /// 平均值/最大值/最小值 比較 分隔符號
        /// </summary>
        public static char Compart
        {
            get { return mCompart; }
            set { mCompart = value; }
        }

        /// <summary>
        /// Catches any text between two '#' characters; the lazy .*? makes "#A# and #B#" give two
        /// matches instead of one spanning both. The '#' is written literally here rather than
        /// taken from ControlChar.
        /// </summary>
        public static string TextFunctionPattern
        {
            get { return "#(.*?)#"; }
        }

        static string _NormalTextFunctionPattern = null;
        /// <summary>
        /// 一般正規表達式匹配，例如 #FB12#
        /// </summary>
        public static string NormalTextFunctionPattern
        {
            get
            {
                // Built once on first get and cached; it uses only constants, so the cache cannot
                // go stale. For #RD2B5# the groups are key = RD2B5, sheetAbbr = D, sheetIndex = 2
                // and cell = B5; the leading R and the unnamed digit run are accepted but not
                // captured by name.
                if (_NormalTextFunctionPattern == null)
                    _NormalTextFunctionPattern = string.Format("{0}(?<{1}>(R?)(\\d*)(?<{2}>[A-Z])(?<{3}>\\d*)(?<{4}>[A-Z]+\\d+)){5}", ControlChar, NORMALTEXTFUNCTION_GROUPNAME, NORMALTEXTFUNCTION_SHEET_ABBR_GROUPNAME, NORMALTEXTFUNCTION_SHEET_INDEX_GROUPNAME, NORMALTEXTFUNCTION_CELL_GROUPNAME, ControlChar);

                return _NormalTextFunctionPattern;
            }
        }

        public static string UncertaintyNormalTextFunctionPattern
        {
            get
            {
                // Rebuilt on each get. It matches references with an extra C-and-digits segment
                // before the cell, such as #D2C3B5#, and TryEvaluateExpression uses it only in its
                // last branch, to blank such references when nothing else resolved them.
                return String.Format("{0}(?<{1}>(R?)(\\d*)([A-Z]\\d*)(C\\d+)([A-Z]+\\d+)){2}", ControlChar, NORMALTEXTFUNCTION_GROUPNAME, ControlChar);
            }
        }

        public static string TextFunctionWithEscapeCharPattern
        {
            // Matches a run of letters, digits, dots or '!' followed by the split char and a
            // letter/digit run, as in SHEET1!A1:DY. The pattern is not anchored, so IsMatch
            // succeeds when any part of the function text fits, such as the B1:MA at the end of
            // A1|B1:MA.
            get { return @"([A-Z]|[a-z]|[0-9]|\.|!)+" + EscapeCodeAndKeySplitChar.ToString() + @"([A-Z]|[a-z]|[0-9])+"; }
        }

        /// <summary>
        /// 取得頁碼文字配方
        /// </summary>
        public static string PageIndexTextPattern
        {
            get
            {
                // With ':' as the split char, PI, PIH and PIH:2 all match; the optional H fills
                // the hide group and the trailing letters or digits fill pageGroup.
                // TryEvaluateExpression wraps this pattern in ^(?: )$ so the whole function text
                // must fit.
                return @"PI(?<hide>H)?" + String.Format(@"({0})?(?<pageGroup>[A-Z]|[a-z]|[0-9])*", EscapeCodeAndKeySplitChar);
            }
        }

        /// <summary>
        /// 取得總頁數文字配方
        /// </summary>
        public static string PageCountTextPattern
        {
            get
            {
                // Same shape as PageIndexTextPattern with PC in place of PI, so PC, PCH and PC:3
                // match once anchored.
                return @"PC(?<hide>H)?" + String.Format(@"({0})?(?<pageGroup>[A-Z]|[a-z]|[0-9])*", EscapeCodeAndKeySplitChar);
            }
        }

        /// <summary>
        /// Starts as DEFAULT_EMPTY_FILL_CHAR; TryEvaluateExpression reads it once per call and
        /// writes it in place of a hidden (R-prefixed) function whose value is empty.
        /// </summary>
        static string _EmptyFillChar = DEFAULT_EMPTY_FILL_CHAR;
        /// <summary>
        /// 空白補足符號
        /// </summary>
        public static string EmptyFillChar
        {
            get { return _EmptyFillChar; }
            set { _EmptyFillChar = value; }
        }

        /// <summary>
        /// 是否使用常規模版
        /// </summary>
        public static bool IsConST { set; get; } = true;

        /// <summary>
        /// Captured from the current thread culture when the type is initialised; later culture
        /// changes on the thread are not seen unless a new value is set through
        /// DatetimeCultureFormat.
        /// </summary>
        static DateTimeFormatInfo datetimeCultureFormat = DateTimeFormatInfo.CurrentInfo;

        public static DateTimeFormatInfo DatetimeCultureFormat
        {
            get { return datetimeCultureFormat; }
            set { datetimeCultureFormat = value; }
        }

        /// <summary>
        /// With a date separator of '-', this gives yyyy-MM-dd. Used for DateTime values in direct
        /// key lookups and in GetDictionaryValue.
        /// </summary>
        public static string DefualtDatetimeFormat { get { return string.Format("yyyy{0}MM{0}dd", datetimeCultureFormat.DateSeparator); } }

        #endregion

        #region interaction

        /// <summary>
        /// Detects only sheet-abbreviation cell references such as #D2B5# or #DA1#; plain key
        /// functions like #NAME# or #A1:DY# do not fit NormalTextFunctionPattern. The out list is
        /// null, not empty, when nothing matches.
        /// </summary>
        public static bool TryMatchesTextFunction(string input, out List<Match> matchedTextFunctions)
        {
            bool matched = false;

            matchedTextFunctions = null;
            MatchCollection matchs = Regex.Matches(input, NormalTextFunctionPattern);
            if (matchs.Count > 0)
            {
                matched = true;
                matchedTextFunctions = new List<Match>();
                foreach (Match m in matchs)
                {
                    matchedTextFunctions.Add(m);
                }
            }
            return matched;
        }

        /// <summary>
        /// Rebuilds the whole lookup dictionary through Convert on every call, including its
        /// placeholder pass, so callers that evaluate many strings against the same data can build
        /// it once and use the dictionary overload.
        /// </summary>
        public static string ParseTextFunction(List<NPOIValue> data, string text)
        {
            Dictionary<object, object> gData = Convert(data);
            return ParseTextFunction(gData, text);
        }

        /// <summary>
        /// Returns the text unchanged when no #...# function was recognised, and String.Empty when
        /// evaluation throws anywhere, for example from int.Parse in an R function or a missing key
        /// in an M function.
        /// </summary>
        public static string ParseTextFunction(Dictionary<object, object> data, string text)
        {
            try
            {
                string evaluatedResult;
                if (!TryEvaluateExpression(data, text, out evaluatedResult))
                    evaluatedResult = text;
                return evaluatedResult;
            }
            catch (Exception) { return String.Empty; }

        }

        /// <summary>
        /// 嘗試計算文字配方公式;
        /// </summary>
        /// <param name="dataFileds">資料欄位值字典</param>
        /// <param name="originalExpression">原文字配方</param>
        /// <param name="evaluatedResult">匹配結果</param>
        /// <returns>是否匹配文字配方公式成功</returns>
        public static bool TryEvaluateExpression(Dictionary<object, object> dataFileds, string originalExpression, out string evaluatedResult)
        {
            // Each #...# match is tried in turn as a direct key lookup, a page index, a page
            // count, an escape-coded function and finally a cell-reference fallback. The order
            // matters: PI:2 also fits the escape-coded pattern but is kept as a page placeholder.
            // Replacement uses string.Replace on the accumulated result, so every identical copy
            // of a placeholder goes at once.
            bool matched = false;
            evaluatedResult = null;
            // Null or blank input gives false with a null result, which ParseTextFunction turns
            // back into the original text.
            if (String.IsNullOrWhiteSpace(originalExpression))
                return matched;

            string emptyFillChar = EmptyFillChar;

            MatchCollection expressions = Regex.Matches(originalExpression, TextFunctionPattern);
            string finalResult = originalExpression;
            for (int i = 0; i < expressions.Count; i++)
            {
                // Strips the two '#' and upper-cases the rest, so lookups only find keys stored in
                // upper case, as Convert stores cell names; #a1# in the text looks up A1.
                string originalFunc = expressions[i].Value.Substring(1, expressions[i].Length - 2).ToUpper();
                // Any leading R is taken as the hide flag and dropped before the lookup, so #RA1#
                // looks up A1. When hidden, an empty value becomes EmptyFillChar instead of
                // nothing.
                bool hide = originalFunc.StartsWith("R");
                if (hide)//是否不帶入
                {
                    originalFunc = originalFunc.Substring(1);
                }
                object evaluated = null;
                if (dataFileds.TryGetValue(originalFunc, out evaluated))
                {
                    // Null and whitespace values count as found: the placeholder is removed, or
                    // filled when hidden, so #RA1# with A1 = " " becomes "/" under the default
                    // fill text.
                    string result = evaluated == null ? String.Empty : evaluated.ToString();
                    if (evaluated == null || String.IsNullOrWhiteSpace(result))
                    {
                        finalResult = finalResult.Replace(expressions[i].Value, hide ? emptyFillChar : String.Empty);
                    }
                    else
                    {
                        // DateTime values use DefualtDatetimeFormat rather than their culture's
                        // default ToString.
                        if (evaluated is DateTime)
                        {
                            result = ((DateTime)evaluated).ToString(DefualtDatetimeFormat);
                        }
                        finalResult = finalResult.Replace(expressions[i].Value, result);
                    }
                    matched = true;
                }
                //頁碼
                else if (Regex.IsMatch(originalFunc, "^(?:" + PageIndexTextPattern + ")$"))
                {
                    // Page index and page count placeholders stay in the text untouched; only
                    // matched is set.
                    matched = true;
                }
                //總頁數
                else if (Regex.IsMatch(originalFunc, "^(?:" + PageCountTextPattern + ")$"))
                {
                    matched = true;
                }
                else if (Regex.IsMatch(originalFunc, TextFunctionWithEscapeCharPattern))
                {
                    // The pattern requires the split char, so temp has at least two parts; parts
                    // after the second are ignored.
                    string[] temp = originalFunc.Split(EscapeCodeAndKeySplitChar);
                    Couple<string, string> couple = new Couple<string, string>(temp[0], temp[1]);
                    string result = String.Empty;
                    // The first letter of Format picks the function (D, N, M, A, R, or a plain
                    // lookup for any other letter) and the second letter, when present, picks the
                    // variant.
                    if (couple.Format.Length > 0)
                    {
                        switch (couple.Format.Substring(0, 1).ToString().ToUpper())
                        {
                            case "D":
                                string AnY = "";
                                if (couple.Format.Length > 1) AnY = couple.Format.Substring(1, 1);
                                // GetDictionaryValueObject yields "" for a missing key or null
                                // value, so ToString below has an object to call on; "" fails
                                // DateTime.TryParse and leaves result empty.
                                object temp1 = GetDictionaryValueObject(dataFileds, couple.Key);
                                DateTime temp2 = DateTime.MinValue;
                                bool Istrue = true;
                                // A value that is not a DateTime is parsed with the current
                                // culture; text that does not parse is written as it is and no
                                // formatting is applied.
                                if (temp1 is DateTime)
                                {
                                    temp2 = (DateTime)temp1;
                                }
                                else if (!DateTime.TryParse(temp1.ToString(), out temp2))
                                {
                                    result = temp1.ToString();
                                    Istrue = false;
                                }
                                if (Istrue)
                                {
                                    try
                                    {
                                        // Variants: Y year, M two-digit month, D two-digit day (a
                                        // 5th becomes 05), Z year, month and day joined by 年, 月
                                        // and 日 without padding, A short date or yyyy/MM/dd when
                                        // the third letter is 2, B long date, F full date and
                                        // time, T long time. Any other letter uses
                                        // ToShortDateString with the thread culture instead of
                                        // DatetimeCultureFormat. In yyyy/MM/dd .NET replaces '/'
                                        // with the culture's date separator.
                                        if (AnY == "Y") 
                                        {
                                            result = temp2.Year.ToString();
                                        }
                                        else if (AnY == "M") 
                                        {
                                            result = temp2.Month.ToString("D2");
                                        }
                                        else if (AnY == "D") 
                                        {
                                            result = temp2.Day.ToString("D2");
                                        }
                                        else if (AnY == "Z")
                                        {
                                            result = temp2.Year.ToString() + "年" + temp2.Month.ToString() + "月" + temp2.Day.ToString() + "日";
                                        }
                                        else if (AnY == "A") 
                                        {
                                            if (couple.Format.Length > 2 && couple.Format.Substring(2, 1) == "2")
                                                result = temp2.ToString("yyyy/MM/dd", DatetimeCultureFormat);
                                            else
                                                result = temp2.ToString("d", datetimeCultureFormat);
                                        }
                                        else if (AnY == "B") 
                                            result = temp2.ToString("D", datetimeCultureFormat);
                                        else if (AnY == "F") 
                                            result = temp2.ToString("F", datetimeCultureFormat);
                                        else if (AnY == "T")
                                        {
                                            result = temp2.ToString("T", datetimeCultureFormat);
                                        }
                                        else
                                        {
                                            result = temp2.ToShortDateString();
                                        }
                                    }
                                    catch
                                    {
                                        // A formatting failure falls back to the raw value text.
                                        result = temp1.ToString();
                                    }
                                }
                                break;
                            case "N":
                                string AnN = "";
                                double double1;
                                if (couple.Format.Length > 1) AnN = couple.Format.Substring(1, 1);
                                // N works on the value's text; text that does not parse as a
                                // double is kept as it is.
                                result = GetDictionaryValue(dataFileds, couple.Key).ToString();
                                if (result.Trim() != "")
                                {
                                    if (!double.TryParse(result, out double1)) break;
                                    // Digits counts the characters after the first '.', so "-1.50"
                                    // keeps 2 decimals when rounded and a value without '.' rounds
                                    // to 0.
                                    int Digits = 0;
                                    if (result.Contains('.'))
                                    {
                                        Digits = result.Length - result.IndexOf('.') - 1;
                                    }
                                    // A gives the absolute value, S puts ± before it, and P puts +
                                    // before values above zero only; zero, negatives under P and
                                    // any other letter keep the original text unrounded. For NS on
                                    // "-1.50", 1.5 and 2 go to DecimalDigitsRound.Round and ± is
                                    // prefixed.
                                    if (AnN == "A") //絕對值
                                    {
                                        result = DecimalDigitsRound.Round(Math.Abs(double1), Digits);
                                    }
                                    else if (AnN == "S") //±絕對值
                                    {
                                        result = "±" + DecimalDigitsRound.Round(Math.Abs(double1), Digits);
                                    }
                                    else if (AnN == "P")
                                    {
                                        if (double1 > 0)
                                        {
                                            result = "+" + DecimalDigitsRound.Round(double1, Digits);
                                        }
                                    }
                                }
                                break;
                            //平均值/最大值/最小值/絕對值最大值/絕對值最小值
                            case "M":
                                string AnM = "";
                                if (couple.Format.Length > 1)
                                {
                                    AnM = couple.Format.Substring(1, 1);
                                }
                                // Every key from the split must be present in the dictionary:
                                // GetAverage and GetExtremum index it directly and a missing one
                                // throws, which ParseTextFunction turns into an empty string.
                                string[] gKeyNames = couple.Key.Split(Compart);
                                //平均值
                                if (AnM == "A")
                                {
                                    result = GetAverage(dataFileds, gKeyNames, new Func<double, double>((t) => { return t; }));
                                }
                                else if (AnM == "B")
                                {
                                    result = GetAverage(dataFileds, gKeyNames, new Func<double, double>((t) => { return Math.Abs(t); }));
                                }
                                else if (AnM == "M")
                                {
                                    result = GetExtremum(dataFileds, gKeyNames, new Func<double, double, bool>((a, b) => { return a > b; }));
                                }
                                else if (AnM == "I")
                                {
                                    result = GetExtremum(dataFileds, gKeyNames, new Func<double, double, bool>((a, b) => { return a < b; }));
                                }
                                else if (AnM == "N")
                                {
                                    result = GetExtremum(dataFileds, gKeyNames, new Func<double, double, bool>((a, b) => { return Math.Abs(a) > Math.Abs(b); }));
                                }
                                else if (AnM == "J")
                                {
                                    result = GetExtremum(dataFileds, gKeyNames, new Func<double, double, bool>((a, b) => { return Math.Abs(a) < Math.Abs(b); }));
                                }
                                else if (AnM == "P")
                                {
                                    result = GetExtremum(dataFileds, gKeyNames, new Func<double, double, bool>((a, b) => { return Math.Abs(a) > Math.Abs(b); }),true);
                                }
                                else if (AnM == "K")
                                {
                                    result = GetExtremum(dataFileds, gKeyNames, new Func<double, double, bool>((a, b) => { return Math.Abs(a) < Math.Abs(b); }),true);
                                }
                                break;
                            case "A":
                                string anA = "";
                                // Everything after the letter A is the 1-based item number, so A2
                                // picks the second item.
                                if (couple.Format.Length > 1) anA = couple.Format.Substring(1, couple.Format.Length - 1);
                                string keyValue = GetDictionaryValue(dataFileds, couple.Key);
                                if (keyValue.Trim() != "")
                                {
                                    try
                                    {
                                        // Given x|y|z, A2 gives y and A5 gives null, which counts
                                        // as empty below. A0 or a non-numeric number reads index
                                        // -1 and throws, and the empty catch leaves result empty.
                                        Char tchar = keyValue.Contains(TABCHARACTER) ? TABCHARACTER : SEPARATOR;
                                        string[] S = keyValue.Split(tchar);
                                        if (S == null || S.Count() == 0) break;
                                        int S1 = 0;
                                        int.TryParse(anA, out S1);
                                        if (S1 - 1 < S.Count()) result = S[S1 - 1];
                                        else result = null;
                                    }
                                    catch
                                    {
                                    }
                                }
                                break;
                            case "R":
                                string anR = "";
                                // RL and RM read the digit count after their second letter, plain
                                // R after its first. A single digit is used directly; a form in
                                // parentheses, such as R(B1), is rewritten to #B1# and evaluated,
                                // so the digit count can come from another field. Any other form
                                // breaks out with an empty result.
                                if (couple.Format.Length > 1) anR = couple.Format.Substring(1);
                                string anR1 = GetDictionaryValue(dataFileds, couple.Key);
                                if (anR1.Trim() != "")
                                {
                                    int anR2 = 0;
                                    string anR3 = "";
                                    if (anR.StartsWith("L") || anR.StartsWith("M"))
                                    {
                                        anR3 = couple.Format.Substring(2);
                                        if (anR3.Length == 1) anR2 = int.Parse(anR3);
                                        else if (anR3.Length > 1 && anR3.StartsWith("(") && anR3.EndsWith(")"))
                                            anR2 = int.Parse(ParseTextFunction(dataFileds, anR3.Replace('(', ControlChar).Replace(')', ControlChar)));
                                        else break;
                                        // RL rounds only when the value's GetDataDigits count is
                                        // below the target and RM only when it is above; otherwise
                                        // the original text is kept. double.Parse and int.Parse
                                        // failures propagate out of this method.
                                        int DataDigits = DecimalDigitsRound.GetDataDigits(double.Parse(anR1));
                                        if (anR.StartsWith("L") && DataDigits < anR2 || anR.StartsWith("M") && DataDigits > anR2) result = DecimalDigitsRound.Round(double.Parse(anR1), anR2);
                                        else result = anR1;
                                    }
                                    else
                                    {
                                        if (anR.Length == 1) anR2 = int.Parse(anR);
                                        else if (anR.Length > 1 && anR.StartsWith("(") && anR.EndsWith(")"))
                                            anR2 = int.Parse(ParseTextFunction(dataFileds, anR.Replace('(', ControlChar).Replace(')', ControlChar)));
                                        else break;
                                        result = DecimalDigitsRound.Round(double.Parse(anR1), anR2);
                                    }
                                }
                                break;
                            default:
                                // Any other format letter is a plain lookup, with DateTime values
                                // formatted by DefualtDatetimeFormat.
                                result = GetDictionaryValue(dataFileds, couple.Key);
                                break;
                        }
                    }
                    // A hidden function that produced nothing, including the null from an
                    // out-of-range A item, gets EmptyFillChar so its position stays marked.
                    if (String.IsNullOrWhiteSpace(result) && hide)
                        result = emptyFillChar;//未輸入視為要放置的長度回去作標示:-
                    // A null result removes the placeholder, because string.Replace treats a null
                    // replacement as empty.
                    finalResult = finalResult.Replace(expressions[i].Value, result);
                    matched = true;

                }
                else
                //備用
                {
                    // Fallback for references nothing above resolved, such as #D2B5# for a cell
                    // absent from the dictionary: the placeholder is removed, or filled when
                    // hidden. These tests use the match with its '#' and original case, unlike the
                    // upper-cased checks above. Other unrecognised text stays in place and does
                    // not set matched.
                    if (Regex.IsMatch(expressions[i].Value, NormalTextFunctionPattern))
                    {
                        finalResult = finalResult.Replace(expressions[i].Value, hide ? emptyFillChar : String.Empty);
                        matched = true;
                    }
                    else if (Regex.IsMatch(expressions[i].Value, UncertaintyNormalTextFunctionPattern))
                    {
                        finalResult = finalResult.Replace(expressions[i].Value, hide ? emptyFillChar : String.Empty);
                        matched = true;
                    }
                }
            }
            evaluatedResult = finalResult;
            return matched;
        }

        /// <summary>
        /// Averages only the values that parse as doubles and rounds to the most decimals seen
        /// among them. For "1.5", "abc" and "2.25": 3.75 / 2 = 1.875, passed to
        /// DecimalDigitsRound.Round with 2 digits. With no numeric values the division is 0 / 0, so
        /// NaN is handed to Round.
        /// </summary>
        static string GetAverage(Dictionary<object, object> dataFileds, string[] keys, Func<double, double> func)
        {
            double total = 0;
            int maxdigits = 0;

            int NumberCount = 0;
            double result;

            string UnitsData;
            for (int i = 0; i < keys.Length; i++)
            {
                UnitsData = dataFileds[keys[i]].ToString();
                double tempD;
                if (double.TryParse(UnitsData, out tempD))
                {
                    total += func(tempD);
                    NumberCount += 1;
                    if (UnitsData.Contains('.'))
                    {
                        int digits = UnitsData.Length - UnitsData.IndexOf('.') - 1;
                        if (digits > maxdigits)
                        {
                            maxdigits = digits;
                        }
                    }
                }
            }
            result = total / NumberCount;
            return DecimalDigitsRound.Round(result, maxdigits);
        }

        /// <summary>
        /// Keeps the first numeric value, then replaces it whenever func(candidate, current) is
        /// true, so ties keep the earlier one and the original text, trailing zeros included, is
        /// returned. With a larger-absolute test, "2.5" then "-3.20" returns "-3.20"; with
        /// absoluteResult, 3.2 and 2 go to DecimalDigitsRound.Round. With no numeric values the
        /// result is empty.
        /// </summary>
        static string GetExtremum(Dictionary<object, object> dataFileds, string[] keys, Func<double, double, bool> func, bool absoluteResult= false)
        {
            string result = string.Empty;
            double maxValue = double.NaN;
            bool exitnSome = false;

            string tempStr;

            for (int i = 0; i < keys.Length; i++)
            {
                tempStr = dataFileds[keys[i]].ToString();
                double tempD;
                if (double.TryParse(tempStr, out tempD))
                {
                    // The !exitnSome test seeds the first number, since every comparison with the
                    // NaN start value is false.
                    if (!exitnSome || func(tempD, maxValue))
                    {
                        result = tempStr;
                        maxValue = tempD;
                        exitnSome = true;
                    }
                }
            }

            if(absoluteResult && !double.IsNaN(maxValue))
            {
                int digits = result.Contains('.') ? result.Length - result.IndexOf('.') - 1 : 0;
                result = DecimalDigitsRound.Round(Math.Abs(double.Parse(result)), digits);
            }
            return result;
        }

        /// <summary>
        /// A missing key or null value gives an empty string, so callers can Trim the result
        /// without a null check; DateTime values use DefualtDatetimeFormat.
        /// </summary>
        static string GetDictionaryValue(Dictionary<object, object> gData, object key)
        {
            if (gData.ContainsKey(key))
            {
                object temp = gData[key];
                if (temp != null)
                {
                    if (temp is DateTime)
                    {
                        return ((DateTime)temp).ToString(DefualtDatetimeFormat);
                    }
                    else return temp.ToString();
                }
                else
                { return ""; }
            }
            else return string.Empty;
        }

        /// <summary>
        /// Unlike GetDictionaryValue this keeps the value's type, so the D function can recognise a
        /// DateTime; a missing key and a null value both give "".
        /// </summary>
        static object GetDictionaryValueObject(Dictionary<object, object> gData, object key)
        {
            if (gData.ContainsKey(key))
            {
                object temp = gData[key];
                if (temp != null) return temp;
                else return "";
            }
            else return string.Empty;
        }

        /// <summary>
        /// Splices newWord in at the match's own index and length instead of replacing every equal
        /// substring, so the match positions must refer to originalString. A failed match returns
        /// the text unchanged.
        /// </summary>
        static string ReplaceWord(Match match, string originalString, string newWord)
        {

            if (match.Success)
            {
                int startIndex = match.Index;
                int length = match.Length;
                return originalString.Substring(0, startIndex) + newWord + originalString.Substring(startIndex + length);
            }
            else
                return originalString;
        }

        /// <summary>
        /// Resolves sheet-abbreviation references like #D2B5# in each item's text against the cells
        /// of sourceNpoiValues, by cell name and sheet-name prefix. Only items whose text matched
        /// are rewritten, and their Value becomes a string. References that find no cell, or
        /// several cells but no usable index, stay in the text.
        /// </summary>
        public static List<NPOIValue> MatchAndEvaluateTextFunctions(IEnumerable<NPOIValue> sourceNpoiValues, IEnumerable<NPOIValue> npoiValueToEvaluate)
        {
            List<NPOIValue> evaluatedNpoiValues = npoiValueToEvaluate.ToList();

            // Created on first need; it is a deferred Select, so each Where below enumerates
            // sourceNpoiValues again.
            IEnumerable<CellAddressNpoiValue> cacheCellAddresNpoiValues = null;

            for (int i = 0; i < evaluatedNpoiValues.Count; i++)
            {
                NPOIValue npoiValue = evaluatedNpoiValues[i];
                string valueString = npoiValue.Value?.ToString() ?? string.Empty;

                if (TryMatchesTextFunction(valueString, out List<Match> matchedTextFunctions))
                {
                    if (cacheCellAddresNpoiValues == null)
                    {
                        cacheCellAddresNpoiValues = sourceNpoiValues.Select(n => new CellAddressNpoiValue() { CellName = n.GetCellNameWithoutSheet(), SheetName = n.SheetName, NpoiValue = n });
                    }

                    //由後往前替換，避免位置偏移
                    for (int j = matchedTextFunctions.Count - 1; j >= 0; j--)
                    {
                        Match match = matchedTextFunctions[j];
                        string matchedSheetAbbr = match.Groups[NORMALTEXTFUNCTION_SHEET_ABBR_GROUPNAME].Value;
                        string matchedCellName = match.Groups[NORMALTEXTFUNCTION_CELL_GROUPNAME].Value;
                        // Candidates share the cell name and have a sheet name starting with the
                        // abbreviation letter, compared case-sensitively; with sheets Data and
                        // Detail both holding B5, #DB5# finds two.
                        List<CellAddressNpoiValue> candidateCellAddressNpoiValues = cacheCellAddresNpoiValues.Where(a => a.CellName == matchedCellName && a.SheetName.StartsWith(matchedSheetAbbr)).ToList();
                        if (candidateCellAddressNpoiValues.Count == 1)
                        {
                            string matchedValue = candidateCellAddressNpoiValues.FirstOrDefault().NpoiValue.Value?.ToString() ?? string.Empty;
                            valueString = ReplaceWord(match, valueString, matchedValue);
                        }
                        else if (candidateCellAddressNpoiValues.Count > 1)
                        {
                            // With several candidates, the sheet index picks one by 0-based
                            // position in source order. If Data's B5 comes first, #D1B5# takes
                            // Detail's B5, while #DB5# (no index) and #D2B5# (past the end) leave
                            // the reference in place.
                            string matchedSheetIndex = match.Groups[NORMALTEXTFUNCTION_SHEET_INDEX_GROUPNAME].Value;
                            if (int.TryParse(matchedSheetIndex, out int sheetIndex))
                            {
                                if (candidateCellAddressNpoiValues.Count > sheetIndex)
                                {
                                    string matchedValue = candidateCellAddressNpoiValues[sheetIndex].NpoiValue.Value?.ToString() ?? string.Empty;
                                    valueString = ReplaceWord(match, valueString, matchedValue);
                                }
                            }
                        }
                    }

                    npoiValue.Value = valueString;

                    evaluatedNpoiValues[i] = npoiValue;
                }
            }
            return evaluatedNpoiValues;
        }

        /// <summary>
        /// Groups cell text by sheet name, then by cell name without the sheet. Items with no sheet
        /// name are skipped, the first value seen for a cell wins, and null values become empty
        /// strings.
        /// </summary>
        public static Dictionary<string, Dictionary<string, string>> ConvertToDicts(List<NPOIValue> data)
        {
            Dictionary<string, Dictionary<string, string>> ConvertedData = new Dictionary<string, Dictionary<string, string>>();

            if (data?.Count > 0)
            {
                string CellValue = "";
                for (int i = 0; i < data.Count; i++)
                {
                    if (string.IsNullOrEmpty(data[i].SheetName))
                    {
                        continue;
                    }
                    else
                    {
                        if (!ConvertedData.ContainsKey(data[i].SheetName)) ConvertedData.Add(data[i].SheetName, new Dictionary<string, string>());

                        string val = data[i].GetCellNameWithoutSheet();

                        if (!ConvertedData[data[i].SheetName].ContainsKey(val))
                        {

                            CellValue = data[i].Value != null ? data[i].Value.ToString() : "";
                            // IsConST, true by default, decides whether °C and °F are rewritten to
                            // the single ℃ and ℉ characters.
                            if (IsConST && CellValue != null)
                                CellValue = CellValue.Replace("°C", "℃").Replace("°F", "℉");

                            ConvertedData[data[i].SheetName].Add(val, CellValue);
                        }
                    }

                }
            }

            return ConvertedData;
        }

        /// <summary>
        /// Builds one flat dictionary from WithKey items, where the first value per key wins, and
        /// from cell items, where later values overwrite earlier ones. Cell items are keyed both by
        /// the full upper-cased cell name and by a name built on a short sheet alias. Unlike
        /// Convert, it does not resolve placeholders inside the values.
        /// </summary>
        public static Dictionary<object, object> CreateKeyNpoiValueDictionary(IEnumerable<NPOIValue> npoiValues)
        {
            Dictionary<object, object> dicts = new Dictionary<object, object>();

            Dictionary<string, string> SheetDicts = new Dictionary<string, string>();

            foreach (var value in npoiValues)
            {
                NPOIValue tempNpoiValue = value;
                if (value.Type == NPOIValueType.WithKey)
                {
                    if (!dicts.ContainsKey(value.Key))
                    {
                        dicts.Add(value.Key, value.Value);
                    }
                }
                else
                {
                    //計算成功的話值要增兩個
                    int CloneCell = 1;
                    // DataIndex below zero or equal to one writes the item twice, the second time
                    // with DataIndex switched (below zero to 1, 1 to -1), so the same value is
                    // stored under the cell names for both settings. Any other DataIndex is
                    // written once.
                    if (tempNpoiValue.DataIndex < 0 || tempNpoiValue.DataIndex == 1) CloneCell = 2;

                    for (int i = 0; i < CloneCell; i++)
                    {
                        if (i == 1)//第二個值索引轉變
                        {
                            if (tempNpoiValue.DataIndex < 0) tempNpoiValue.DataIndex = 1;
                            else if (tempNpoiValue.DataIndex == 1) tempNpoiValue.DataIndex = -1;
                        }

                        string key = tempNpoiValue.GetCellName().ToUpper();
                        if (!dicts.ContainsKey(key)) dicts.Add(key, tempNpoiValue.Value);
                        else dicts[key] = tempNpoiValue.Value;

                        if (!SheetDicts.ContainsKey(tempNpoiValue.SheetName))
                        {
                            // Sheets get a short alias made from the first letter, numbered by how
                            // many aliases already start with that letter. For example, "Data"
                            // gives "D", then "Detail" gives "D2". This assumes a non-empty sheet
                            // name; the count compares the upper-cased first letter with the
                            // upper-cased aliases.
                            int SheetCountIndex = SheetDicts.Values.Count(t => t.StartsWith(tempNpoiValue.SheetName.Substring(0, 1).ToUpper()));
                            if (SheetCountIndex == 0) SheetDicts.Add(tempNpoiValue.SheetName, tempNpoiValue.SheetName.Substring(0, 1).ToUpper());
                            else SheetDicts.Add(tempNpoiValue.SheetName, tempNpoiValue.SheetName.Substring(0, 1).ToUpper() + (SheetCountIndex + 1).ToString());
                        }
                        // The copy changes only the SheetName used to build key1, and key1 drops
                        // every '!' and apostrophe from the alias-based name.
                        var npoiValue = tempNpoiValue;
                        npoiValue.SheetName = SheetDicts[tempNpoiValue.SheetName];
                        string key1 = npoiValue.GetCellName().ToUpper().Replace("!", "").Replace("'", "");
                        if (!dicts.ContainsKey(key1)) dicts.Add(key1, npoiValue.Value);
                        else dicts[key1] = npoiValue.Value;
                    }
                }
            }
            return dicts;

        }

        /// <summary>
        /// Builds the same dictionary as CreateKeyNpoiValueDictionary, then makes one pass that
        /// resolves sheet-reference placeholders found inside the stored values. data must not be
        /// null.
        /// </summary>
        public static Dictionary<object, object> Convert(List<NPOIValue> data)
        {
            Dictionary<object, object> dicts = new Dictionary<object, object>();

            Dictionary<string, string> SheetDicts = new Dictionary<string, string>();

            // All serves only to visit every item; both branches return true, so the walk never
            // stops early.
            data.All(value =>
            {
                if (value.Type == NPOIValueType.WithKey)
                {

                    if (!dicts.ContainsKey(value.Key))
                    {

                        dicts.Add(value.Key, value.Value);
                    }
                    return true;
                }
                else
                {
                    //計算成功的話值要增兩個
                    int CloneCell = 1;
                    if (value.DataIndex < 0 || value.DataIndex == 1) CloneCell = 2;

                    for (int i = 0; i < CloneCell; i++)
                    {
                        if (i == 1)//第二個值索引轉變
                        {
                            if (value.DataIndex < 0) value.DataIndex = 1;
                            else if (value.DataIndex == 1) value.DataIndex = -1;
                        }

                        string key = value.GetCellName().ToUpper();
                        if (!dicts.ContainsKey(key)) dicts.Add(key, value.Value);
                        else dicts[key] = value.Value;

                        if (!SheetDicts.ContainsKey(value.SheetName))
                        {
                            // SheetDicts is local, so aliases depend on the order in which sheets
                            // first appear in data; the same sheets listed in another order can
                            // get different aliases.
                            int SheetCountIndex = SheetDicts.Values.Count(t => t.StartsWith(value.SheetName.Substring(0, 1).ToUpper()));
                            if (SheetCountIndex == 0) SheetDicts.Add(value.SheetName, value.SheetName.Substring(0, 1).ToUpper());
                            else SheetDicts.Add(value.SheetName, value.SheetName.Substring(0, 1).ToUpper() + (SheetCountIndex + 1).ToString());
                        }
                        var npoiValue = value;
                        npoiValue.SheetName = SheetDicts[value.SheetName];
                        string key1 = npoiValue.GetCellName().ToUpper().Replace("!", "").Replace("'", ""); //避免sheetri中含空格 index 要多兩個'  ; ！為不知
                        if (!dicts.ContainsKey(key1)) dicts.Add(key1, npoiValue.Value);
                        else dicts[key1] = npoiValue.Value;
                    }
                    return true;
                }
            });

            // Resolved values are collected here and written back after the loop, since changing a
            // Dictionary while enumerating it can throw InvalidOperationException. Evaluation
            // reads the unmodified dicts, so a referenced value that itself holds a placeholder is
            // copied in its raw form.
            Dictionary<object, object> dictsTemp = new Dictionary<object, object>();

            foreach (var item in dicts)
            {
                string val = item.Value?.ToString() ?? string.Empty;

                if (TryMatchesTextFunction(val, out List<Match> matchedTextFunctions))
                {
                    foreach (var match in matchedTextFunctions)
                    {
                        // Each placeholder is evaluated on its own. When TryEvaluateExpression
                        // reports false the placeholder stays; otherwise its text, possibly
                        // emptied by the fallback, replaces every copy in val.
                        if (TryEvaluateExpression(dicts, match.Value, out string evaluatedResult))
                        {
                            string valTemp = (evaluatedResult ?? string.Empty).ToString();
                            val = val.Replace(match.Value, valTemp);//解出公式后再替換掉
                        }
                    }

                    dictsTemp.Add(item.Key, val);
                }
            }

            foreach (var item in dictsTemp)
            {
                dicts[item.Key] = item.Value;
            }
            return dicts;
        }

        /// <summary>
        /// Copies the text of each existing source cell to the same row and column of the target
        /// sheet. Null rows and cells in the source are skipped, so the matching target cells keep
        /// their content. Nothing happens unless both sheets already exist.
        /// </summary>
        public static void CopyCellValue(IExcelBuilder sourceApp, string sourceSheetName, IExcelBuilder targetApp, string targetSheetName)
        {
            if (!sourceApp.IsExistSheet(sourceSheetName) || !targetApp.IsExistSheet(targetSheetName)) return;

            NSheet SourceSheet = sourceApp.GetOrCreateNSheet(sourceSheetName);
            int lastRowIndex = SourceSheet.LastRowNum;
            for (int i = 0; i <= lastRowIndex; i++)
            {
                NRow sourceRow = SourceSheet.GetRow(i);

                if (sourceRow == null)
                {
                    continue;
                }

                for (int sourceCellNum = sourceRow.FirstCellNum; sourceCellNum <= sourceRow.LastCellNum; sourceCellNum++)
                {
                    NCell sourceCell = sourceRow.GetCell(sourceCellNum);
                    if (sourceCell == null) continue;

                    string cellValue = sourceApp.GetCellStrValue(sourceCell);

                    targetApp.SetCellValue(targetSheetName, i, sourceCellNum, cellValue);
                }
            }
        }

        /// <summary>
        /// Hashes the encoded bytes rather than the pixels, so the same picture saved in different
        /// formats or by different encoders gives different hashes.
        /// </summary>
        public static string ComputeImageMd5(Image image, ImageFormat imageFormat)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                image.Save(ms, imageFormat);

                byte[] bytes = ms.ToArray();

                var md5 = MD5Hash.GetMd5Hash(bytes);

                return md5;
            }
        }

        /// <summary>
        /// Blank input gives -1 without reaching CellReference; other input is trimmed and
        /// upper-cased first, so " ab " is converted as AB.
        /// </summary>
        public static int ConvertColStringToIndex(string reference)
        {
            if (string.IsNullOrWhiteSpace(reference)) return -1;

            reference = reference.Trim().ToUpper();

            return CellReference.ConvertColStringToIndex(reference);
        }

        /// <summary>
        /// Requires an address with ':' and two non-empty parts, so A1 or A1: is rejected, as are
        /// ranges the parser reports as full rows or columns. Reversed ranges such as C5:A1 come
        /// out with first not greater than last. On any rejection or exception every out value
        /// stays -1.
        /// </summary>
        public static bool TryParseStringAddressToIndexAddress(string addressString, out int firstRow, out int firstColumn, out int lastRow, out int lastColumn)
        {
            firstRow = firstColumn = lastRow = lastColumn = -1;
            try
            {

                string[] parts = addressString.Split(new string[] { ":" }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length < 2)
                {
                    return false;
                }

                CellRangeAddress cellsRange = CellRangeAddress.ValueOf(addressString);
                if (cellsRange.IsFullRowRange || cellsRange.IsFullColumnRange || cellsRange.NumberOfCells < 1)
                {

                    return false;
                }

                firstRow = Math.Min(cellsRange.FirstRow, cellsRange.LastRow);
                lastRow = Math.Max(cellsRange.FirstRow, cellsRange.LastRow);
                firstColumn = Math.Min(cellsRange.FirstColumn, cellsRange.LastColumn);
                lastColumn = Math.Max(cellsRange.FirstColumn, cellsRange.LastColumn);

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        #endregion

        #region Extension(s)

        /// <summary>
        /// Lazy iterator: nothing is read until enumeration. A null list walks GetAllSheets, and
        /// names for which GetNSheet returns null are skipped without error.
        /// </summary>
        public static IEnumerable<NSheet> GetNSheets(IExcelBuilder excelBuilder, IEnumerable<string> sheetNames)
        {
            NSheet tempNSheet;

            if (sheetNames == null)
            {
                IEnumerable<string> sheetNames1 = excelBuilder.GetAllSheets();
                foreach (var sheetName in sheetNames1)
                {
                    tempNSheet = excelBuilder.GetNSheet(sheetName);
                    if (tempNSheet == null)
                    {
                        continue;
                    }
                    yield return tempNSheet;
                }
            }
            else
            {
                foreach (var sheetName in sheetNames)
                {
                    tempNSheet = excelBuilder.GetNSheet(sheetName);
                    if (tempNSheet == null)
                    {
                        continue;
                    }
                    yield return tempNSheet;
                }
            }
        }

        /// <summary>
        /// Negative bounds fall back to the sheet's own FirstRowNum or LastRowNum, and a null
        /// sheetName walks every sheet. Explicit bounds are used as given; negative row numbers and
        /// missing rows are skipped.
        /// </summary>
        public static IEnumerable<NRow> GetNRows(IExcelBuilder excelBuilder, string sheetName, int firstRowIndex, int lastRowIndex)

        {
            foreach (var nSheet in GetNSheets(excelBuilder, (sheetName == null) ? null : new string[] { sheetName }))
            {
                int firstRowIndex1 = nSheet.FirstRowNum;
                int lastRowIndex1 = nSheet.LastRowNum;
                if (firstRowIndex >= 0) firstRowIndex1 = firstRowIndex;
                if (lastRowIndex >= 0) lastRowIndex1 = lastRowIndex;

                for (int i = firstRowIndex1; i <= lastRowIndex1; i++)
                {
                    if (i < 0) continue;
                    var nRow = nSheet.GetRow(i);
                    if (nRow == null) continue;

                    yield return nRow;
                }
            }
        }

        /// <summary>
        /// Row-major walk: all requested cells of one row come before the next row. Column bounds
        /// follow the same rule as rows, using each row's FirstCellNum and LastCellNum when
        /// negative.
        /// </summary>
        public static IEnumerable<NCell> GetNCellsByRowFirst(IExcelBuilder excelBuilder, string sheetName, int firstRowIndex, int firstColumnIndex, int lastRowIndex, int lastColumnIndex)
        {
            foreach (var nRow in GetNRows(excelBuilder, sheetName, firstRowIndex, lastRowIndex))
            {
                int firstColumnNum = nRow.FirstCellNum;
                int lastColumnNum = nRow.LastCellNum;
                if (firstColumnIndex >= 0) firstColumnNum = firstColumnIndex;
                if (lastColumnIndex >= 0) lastColumnNum = lastColumnIndex;

                for (int i = firstColumnNum; i <= lastColumnNum; i++)
                {
                    if (i < 0) continue;
                    NCell nCell = nRow.GetCell(i);
                    if (nCell == null) continue;
                    yield return nCell;
                }
            }
        }

        /// <summary>
        /// With the default arguments this visits every existing cell of every sheet.
        /// </summary>
        public static void ForEach(IExcelBuilder excelBuilder, Action<NCell> cellAction, string sheetName = null, int firstRowIndex = -1, int firstColumnIndex = -1, int lastRowIndex = -1, int lastColumnIndex = -1)
        {
            foreach (var nCell in GetNCellsByRowFirst(excelBuilder, sheetName, firstRowIndex, firstColumnIndex, lastRowIndex, lastColumnIndex))
            {
                cellAction(nCell);
            }
        }

        /// <summary>
        /// Stops at the first cell whose NPOIValue satisfies predicate. When none does, a new
        /// NPOIValue() is returned rather than null, so callers must tell it apart by its fields.
        /// </summary>
        public static NPOIValue FirstOrDefault(IExcelBuilder excelBuilder, Predicate<NPOIValue> predicate, string sheetName = null, int firstRowIndex = -1, int firstColumnIndex = -1, int lastRowIndex = -1, int lastColumnIndex = -1)
        {
            NPOIValue nPOIValue = new NPOIValue();
            foreach (var nCell in GetNCellsByRowFirst(excelBuilder, sheetName, firstRowIndex, firstColumnIndex, lastRowIndex, lastColumnIndex))
            {
                NPOIValue nPOIValue1 = new NPOIValue(excelBuilder, nCell);
                if (predicate(nPOIValue1))
                {
                    nPOIValue = nPOIValue1;
                    break;
                }
            }
            return nPOIValue;
        }

        /// <summary>
        /// Wraps every visited cell in an NPOIValue before testing it, so the whole range is read
        /// even when few cells match.
        /// </summary>
        public static List<NPOIValue> Where(IExcelBuilder excelBuilder, Predicate<NPOIValue> predicate, string sheetName = null, int firstRowIndex = -1, int firstColumnIndex = -1, int lastRowIndex = -1, int lastColumnIndex = -1)
        {
            List<NPOIValue> nPOIValues = new List<NPOIValue>();
            foreach (var nCell in GetNCellsByRowFirst(excelBuilder, sheetName, firstRowIndex, firstColumnIndex, lastRowIndex, lastColumnIndex))
            {
                NPOIValue nPOIValue = new NPOIValue(excelBuilder, nCell);
                if (predicate(nPOIValue))
                {
                    nPOIValues.Add(nPOIValue);
                }
            }
            return nPOIValues;
        }

        #endregion

    }
}
