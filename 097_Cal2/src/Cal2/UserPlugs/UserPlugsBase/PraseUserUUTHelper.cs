/*
 * Pulls measurement ranges, units and accuracy figures out of free-form text with regular
 * expressions. ParseUUTRange uses a narrow unit pattern and rewrites common pressure units to a
 * fixed spelling. The string overload of TryParseRange and TryParseAccuracy build their unit
 * pattern from the class's character-set constants. The overload taking a ParseRangeOption builds
 * its pattern from the option flags, converts the bounds to double, and falls back to the string
 * overload when no option is given. Matches are unanchored, so the first fitting span wins and the
 * text around it is ignored.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace Cal2.UserPlugs.UserPlugsBase
{
    /// <summary>
    /// 量程解析选项
    /// </summary>
    public class ParseRangeOption
    {
        /// <summary>
        /// 自定义量程单位识别正则表达式（按优先级顺序）
        /// 如果为null，则使用通用量程单位正则表达式
        /// </summary>
        public List<string> RangeUnitPatterns { get; set; } = null;

        /// <summary>
        /// 量程下限是否必选
        /// </summary>
        public bool IsRangeLowRequired { get; set; } = true;

        /// <summary>
        /// 量程上限是否必选
        /// </summary>
        public bool IsRangeHighRequired { get; set; } = true;

        /// <summary>
        /// 量程单位是否必选
        /// </summary>
        public bool IsRangeUnitRequired { get; set; } = true;
    }


    /// <summary>
    /// A unit must begin with a character from UNIT_CHARACTERS_VALID_START and may continue with
    /// anything in UNIT_CHARACTERS. UNIT_CHARACTERS adds digits, brackets, '.', '-', '/', '^' and
    /// superscripts, and UNIT_CHARACTERS_INVALID_START lists exactly those additions. A digit or
    /// '.' therefore cannot open a unit.
    /// </summary>
    public class PraseUserUUTHelper
    {

        //Unit columns can start with: A-Z a-z ° % ℃ ℉ Ω µ μ ν Δ √ θ ′ ″ °

        //subsequent columns can additionally include 0-9 digits,
        //no-break hyphen '-',
        //and the following punctuation and operators
        //which could be in both ascii and unicode (other language) versions
        //    ·  •  ×  /  ∕  .  ^  ⁻¹  ²  ³  ⁴
        //подробнее... https://docs.microsoft.com/zh-cn/office/troubleshoot/excel/special-characters-in-units-of-measure-columns

        /// <summary>
        /// 量程单位首字符有效（首位不能是数字和小数点）
        /// </summary>
        const string UNIT_CHARACTERS_VALID_START = @"A-Za-z°℃℉%℅ΩµμνΔ√θ′″π";
        /// <summary>
        /// 量程单位首字符无效
        /// </summary>
        const string UNIT_CHARACTERS_INVALID_START = @"0-9().\-•·×/∕^⁻¹²³⁴";
        /// <summary>
        /// 量程单位有效字符
        /// </summary>
        const string UNIT_CHARACTERS = @"A-Za-z°℃℉%℅ΩµμνΔ√θ′″π0-9().\-•·×/∕^⁻¹²³⁴";


        /// <summary>
        /// 解析用户输入的量程
        /// </summary>
        /// <param name="userUUTRange">用户输入的量程</param>
        /// <param name="uutRangeLow">量程下限</param>
        /// <param name="uutRangeHigh">量程上限</param>
        /// <param name="uutRangeUnit">量程单位</param>
        public static void ParseUUTRange(string userUUTRange, ref string uutRangeLow, ref string uutRangeHigh, ref string uutRangeUnit)
        {
            // Null or empty input leaves the three references untouched, whereas a failed match
            // clears them.
            if (string.IsNullOrEmpty(userUUTRange)) return;

            string low = @"(?<low>(-?\d+)(\.\d+)?)";
            string high = @"(?<high>(-?\d+)(\.\d+)?)";
            string sUnitPa = @"(?<unit>[/A-Za-z0-9]+)";
            // Decimals use '.' only, and full-width brackets and separators are accepted, so
            // "(0~1.6)MPa" gives 0, 1.6 and MPa. A unit of at least one character is required. The
            // atomic group stops "0-100" from being split into high 10 and unit 0, so that input
            // fails.
            string sRangeUnitPa = $"[(（]?\\s*{low}\\s*[\\-－~～]\\s*(?>{high})\\s*[)）]?\\s*{sUnitPa}";
            Regex regRangeUnitPa = new Regex(sRangeUnitPa);

            Match matchUnitPa = regRangeUnitPa.Match(userUUTRange);
            if (matchUnitPa.Success)
            {
                uutRangeLow = matchUnitPa.Groups["low"].Value;
                uutRangeHigh = matchUnitPa.Groups["high"].Value;
                uutRangeUnit = matchUnitPa.Groups["unit"].Value;
            }
            else
            {
                // For example, "-20~80℃" fails here because ℃ is outside the unit's character
                // class.
                uutRangeLow = string.Empty;
                uutRangeHigh = string.Empty;
                uutRangeUnit = string.Empty;
                return;
            }

            // Matching is case-insensitive, so "KPA" or "kpa" becomes "kPa". Units not listed keep
            // the user's spelling.
            switch (uutRangeUnit.ToUpper())
            {
                case "PA":
                    uutRangeUnit = "Pa";
                    break;
                case "HPA":
                    uutRangeUnit = "HPa";
                    break;
                case "KPA":
                    uutRangeUnit = "kPa";
                    break;
                case "MPA":
                    uutRangeUnit = "MPa";
                    break;
                case "PSI":
                    uutRangeUnit = "psi";
                    break;
                case "BAR":
                    uutRangeUnit = "bar";
                    break;
                case "MBAR":
                    uutRangeUnit = "mbar";
                    break;
                case "INHG":
                    uutRangeUnit = "inHg";
                    break;
                case "MMHG":
                    uutRangeUnit = "mmHg";
                    break;
                case "INH2O":
                    uutRangeUnit = "inH2O";
                    break;
                case "MMH2O":
                    uutRangeUnit = "mmH2O";
                    break;
                case "KGF/CM2":
                    uutRangeUnit = "kgf/cm2";
                    break;
            }
        }

        /// <summary>
        /// 尝试解析量程
        /// </summary>
        /// <param name="rangeString">被解析的量程</param>
        /// <param name="rangeLow">解析得到的量程下限</param>
        /// <param name="rangeHigh">解析得到的量程上限</param>
        /// <param name="rangeUnit">解析得到的量程单位</param>
        /// <returns>解析结果</returns>
        public static bool TryParseRange(string rangeString, out string rangeLow, out string rangeHigh, out string rangeUnit)
        {
            // All three stay null when the method returns false.
            rangeLow = null;
            rangeHigh = null;
            rangeUnit = null;

            if (string.IsNullOrEmpty(rangeString)) return false;

            string low = @"(?<low>(-?\d+)([.,]\d+)?)";
            string high = @"(?<high>(-?\d+)([.,]\d+)?)";
            // The outer group repeats zero or more times, so input without a unit still matches:
            // "0-100" gives unit "". A space ends the unit, so "0-10 m/s" gives "m/s", while
            // "0-1.6MPa(G)" keeps "MPa(G)".
            string unit = $"(?<unit>([{UNIT_CHARACTERS_VALID_START}][{UNIT_CHARACTERS}]*)*)";
            // Commas are accepted as decimal marks, and '-' works both as separator and as sign.
            // "0,5-2,5bar" gives "0,5", "2,5" and "bar"; "-20~80℃" gives "-20", "80" and "℃";
            // "10--5kPa" gives "10", "-5" and "kPa".
            string sRangeUnitPa = $"[(（]?\\s*{low}\\s*[\\-－~～]\\s*{high}\\s*[)）]?\\s*{unit}";
            Regex regRangeUnitPa = new Regex(sRangeUnitPa);

            Match matchUnitPa = regRangeUnitPa.Match(rangeString);
            if (matchUnitPa.Success)
            {
                rangeLow = matchUnitPa.Groups["low"].Value;
                rangeHigh = matchUnitPa.Groups["high"].Value;
                rangeUnit = matchUnitPa.Groups["unit"].Value;
                return true;
            }
            return false;
        }

        /// <summary>
        /// 尝试解析量程（可自定义解析选项）
        /// </summary>
        /// <param name="rangeString">被解析的量程</param>
        /// <param name="parseRangeOption">量程解析选项</param>
        /// <param name="parsedRange">解析结果</param>
        /// <returns>解析是否成功</returns>
        public static bool TryParseRange(string rangeString, ParseRangeOption parseRangeOption, out ParsedRange parsedRange)
        {
            // Empty input returns false with parsedRange null. Past this point parsedRange is a
            // new instance, even when no match is found.
            parsedRange = null;

            bool isSccessed = false;

            if (string.IsNullOrEmpty(rangeString)) return false;

            parsedRange = new ParsedRange();

            if (parseRangeOption == null)
            {
                string rangeLow, rangeHigh, rangeUnit;
                // On a match, the strings are converted with ',' turned into '.' under the
                // invariant culture, so "0,5-2,5bar" yields 0.5, 2.5 and "bar".
                isSccessed = TryParseRange(rangeString, out rangeLow, out rangeHigh, out rangeUnit);
                // 转换解析结果
                if (double.TryParse(rangeLow.Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out double lowValue))
                    parsedRange.RangeDown = lowValue;
                if (double.TryParse(rangeHigh.Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out double highValue))
                    parsedRange.RangeUp = highValue;
                parsedRange.RangeUnit = rangeUnit;

                return isSccessed;
            }

            // 构建灵活的量程解析正则表达式
            string lowPattern = @"(?<low>(-?\d+)([.,]\d+)?)";
            string separator = @"([\-－~～])";
            string highPattern = @"(?<high>(-?\d+)([.,]\d+)?)";
            // This form needs both bounds, and the flag branches below make one or both optional.
            // With the low bound optional, "100kPa" reads as high 100 with an empty low; with the
            // high bound optional, it reads as low 100.
            string basePattern = lowPattern + @"\s*" + separator + @"\s*" + highPattern;

            // 根据选项调整模式
            if (parseRangeOption.IsRangeLowRequired && parseRangeOption.IsRangeHighRequired)
            {
                // 默认模式：量程下限和量程上限都必选
            }
            else if (!parseRangeOption.IsRangeLowRequired && parseRangeOption.IsRangeHighRequired)
            {
                // 量程下限可选
                basePattern = $@"({lowPattern}\s*{separator})?\s*{highPattern}";
            }
            else if (parseRangeOption.IsRangeLowRequired && !parseRangeOption.IsRangeHighRequired)
            {
                // 量程上限可选
                basePattern = $@"{lowPattern}\s*({separator}\s*{highPattern})?";
            }
            else if (!parseRangeOption.IsRangeLowRequired && !parseRangeOption.IsRangeHighRequired)
            {
                // 量程上、下限都可选
                basePattern = $@"{lowPattern}?\s*{separator}?\s*{highPattern}?";
            }

            // 单位模式
            string unitPattern = $@"(?<unit>([{UNIT_CHARACTERS_VALID_START}][{UNIT_CHARACTERS}]*)*)";
            // 如果有自定义单位匹配规则，就使用自定义的
            if (parseRangeOption.RangeUnitPatterns != null)
            {
                // Each entry is escaped, so it is matched as literal text. The alternation tries
                // entries in list order at each position, so with ["m","mm"] the text "0-10mm"
                // yields unit "m"; longer entries must come before their prefixes.
                string rangeUnitRegexPattern = string.Join("|", parseRangeOption.RangeUnitPatterns.Select(p => Regex.Escape(p)));
                unitPattern = @"(?<unit>" + rangeUnitRegexPattern + @")";
            }
            
            // This '?' matters for a custom unit list, since the default unit group can already
            // match zero characters.
            if (!parseRangeOption.IsRangeUnitRequired)
            {
                unitPattern += "?"; // 可选
            }

            // Brackets around the bounds are optional and the pattern is not anchored, so leading
            // text such as a model name is skipped.
            string fullPattern = @"[(（]?\s*" + basePattern + @"\s*[)）]?\s*" + unitPattern;
            Regex regex = new Regex(fullPattern);
            Match match = regex.Match(rangeString);

            if (match.Success)
            {
                // 转换解析结果
                if (double.TryParse(match.Groups["low"].Value.Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out double lowValue))
                    parsedRange.RangeDown = lowValue;
                // A bound absent from the match is an empty string, which fails TryParse and
                // leaves that property unset.
                if (double.TryParse(match.Groups["high"].Value.Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out double highValue))
                    parsedRange.RangeUp = highValue;
                // Empty when no unit was matched.
                parsedRange.RangeUnit = match.Groups["unit"].Value;

                return true;
            }

            return false;
        }

        /// <summary>
        /// Finds an accuracy figure, optionally after a range and unit. "0-100kPa ±0.25%" gives
        /// 0.25. "0-100kPa" alone gives false with accuracy 0, because the lookarounds exclude the
        /// range's own numbers.
        /// </summary>
        public static bool TryParseAccuracy(string modelString, out double accuracy)
        {
            accuracy = 0;
            if (string.IsNullOrEmpty(modelString)) return false;

            string low = @"(?<low>(-?\d+)([.,]\d+)?)";
            string high = @"(?<high>(-?\d+)([.,]\d+)?)";
            string unit = $"(?<unit>([{UNIT_CHARACTERS_VALID_START}][{UNIT_CHARACTERS}]*)*)";
            string sAccuracy = @"(?<accuracy>((-|\+|±)?\d+)([.,]\d+)?)";
            string sRangeUnitPa = $"[(（]?\\s*{low}\\s*[\\-－~～]\\s*{high}\\s*[)）]?\\s*{unit}";

            // The lookbehind rejects a number that follows a digit, decimal mark or range
            // separator. The lookahead rejects a number that continues with a digit or decimal
            // mark or is followed by a separator. Together they keep either range bound from being
            // taken as the accuracy. The range prefix is optional, so "Model 0.5 class" still
            // yields 0.5.
            string pattern = $@"({sRangeUnitPa}.*?)?(?<![\d.,\-－~～]){sAccuracy}(?![\d.,]|\s*[\-－~～])";
            Regex regex = new Regex(pattern);
            Match match = regex.Match(modelString);
            if (match.Success)
            {
                string acc = match.Groups["accuracy"].Value;
                // '±' is removed, and NumberStyles.Any accepts a leading '+' or '-', so "+0.5"
                // gives 0.5 and "-0,5" gives -0.5.
                bool flag = double.TryParse(acc.Replace(',', '.').Replace("±", ""), NumberStyles.Any, CultureInfo.InvariantCulture, out accuracy);
                if (flag)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 从字符串中提取数字和小数点组成的精度值
        /// </summary>
        /// <param name="accuracyStr"></param>
        /// <param name="accuracy"></param>
        public static void ParseUUTAccuracy(string accuracyStr, ref string accuracy)
        {
            // Appends to the incoming accuracy, which must not be null. Only the first run of
            // digits and dots is taken: "±0.5%FS" gives 0.5 and "0.5 class 2" gives 0.5.
            // After a second '.', the next digit or dot stops the scan and a trailing dot is
            // dropped, so "1.2.3" gives 1.2. char.IsNumber also accepts characters such as '²'.
            if (!string.IsNullOrEmpty(accuracyStr))
            {
                string s = accuracyStr;
                bool started = false;
                for (int i = 0; i < s.Length; i++)
                {
                    char _c = s[i];
                    if (char.IsNumber(_c) || _c.Equals('.'))
                    {
                        // The count includes dots already in the caller's initial accuracy, so a
                        // value passed in with two dots takes no digits at all.
                        if (accuracy.Count(t => t == '.') > 1)
                        {
                            break;
                        }
                        accuracy += _c.ToString();
                        started = true;
                    }
                    else if (started)
                    {
                        break;
                    }
                }
                if (accuracy.EndsWith(".")) accuracy = accuracy.Substring(0, accuracy.Length - 1);
            }
        }

        public static void ParseUUTTypeID(string uutTypeStr, ref int uutTypeID)
        {
        }

        public static void ParseUUTTypeName(string uutTypeStr, ref string uutTypeName)
        {
        }
    }
}
