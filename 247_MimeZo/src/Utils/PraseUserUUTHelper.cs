/*
 * Pulls measuring ranges and accuracy values out of free-form text with regular expressions. A
 * range is an optional ASCII or full-width bracket, a low number, a dash or tilde separator, a
 * high number, an optional closing bracket and a unit. ParseUUTRange fills ref strings and
 * normalises pressure unit casing; the TryParseRange overloads return strings or a ParsedRange
 * built from ParseRangeOption flags; TryParseAccuracy finds a standalone number after an optional
 * range. ParsedRange holds nullable bounds and a unit whose setters ignore missing values.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace MimeZo.Utils
{
    public class PraseUserUUTHelper
    {
        /// <summary>
        /// Null or empty input returns at once and leaves the three ref values untouched; any other
        /// input that fails to match clears all three to empty strings.
        /// </summary>
        public static void ParseUUTRange(string userUUTRange, ref string uutRangeLow, ref string uutRangeHigh, ref string uutRangeUnit)
        {
            if (string.IsNullOrEmpty(userUUTRange))
                return;
            string rgx2 = @"(?<low>(-?\d+)(\.\d+)?)"; string rgx3 = @"(?<high>(-?\d+)(\.\d+)?)";
            string rgx4 = @"(?<unit>[/A-Za-z0-9]+)";
            // The high number sits in an atomic group and the unit needs at least one character,
            // so "0-100" with no unit fails instead of splitting into high "10" and unit "0".
            // Example: "（0～1.6）mpa" gives low "0", high "1.6" and unit "mpa", which the switch
            // below turns into "MPa".
            string rgx1 = $@"[(（]?\s*{rgx2}\s*[\-－~～]\s*(?>{rgx3})\s*[)）]?\s*{rgx4}";
            var regex = new Regex(rgx1);
            var match = regex.Match(userUUTRange);
            if (match.Success)
            {
                uutRangeLow = match.Groups["low"].Value;
                uutRangeHigh = match.Groups["high"].Value;
                uutRangeUnit = match.Groups["unit"].Value;
            }
            else
            {
                uutRangeLow = string.Empty;
                uutRangeHigh = string.Empty;
                uutRangeUnit = string.Empty;
                return;
            }

            // Upper-casing makes the unit match case-insensitive; units not listed keep their text
            // as matched.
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
                default:
                    break;
            }
        }

        public static bool TryParseRange(string rangeString, out string rangeLow, out string rangeHigh, out string rangeUnit)
        {
            rangeLow = null;
            rangeHigh = null;
            rangeUnit = null;
            if (string.IsNullOrEmpty(rangeString))
                return false;
            // Unlike ParseUUTRange, a comma may be the decimal mark, the high number is not
            // atomic, and the unit may be empty or hold symbols such as ° and ℃, so "0,5-2"
            // matches with low "0,5", high "2" and unit "".
            string rgxLow = @"(?<low>(-?\d+)([.,]\d+)?)"; string rgxHigh = @"(?<high>(-?\d+)([.,]\d+)?)";
            string rgxUnit = @"(?<unit>[·•/°℃℉A-Za-z0-9]*)";
            string rgx = $@"[(（]?\s*{rgxLow}\s*[\-－~～]\s*{rgxHigh}\s*[)）]?\s*{rgxUnit}";
            var regex = new Regex(rgx);
            var match = regex.Match(rangeString);
            if (match.Success)
            {
                rangeLow = match.Groups["low"].Value;
                rangeHigh = match.Groups["high"].Value;
                rangeUnit = match.Groups["unit"].Value;
                return true;
            }
            return false;
        }
        public static bool TryParseRange(string rangeString, ParseRangeOption parseRangeOption, out ParsedRange parsedRange)
        {
            // parsedRange is null only for empty input; otherwise a new instance comes back even
            // when the result is false.
            parsedRange = null;
            bool haveParsed = false;
            if (string.IsNullOrEmpty(rangeString))
                return false;
            parsedRange = new ParsedRange();
            // A null option falls back to the fixed pattern of the string overload.
            if (parseRangeOption == null)
            {
                string rangeLowStr = null, rangeHighStr = null, rangeUnit = null;
                haveParsed = TryParseRange(rangeString, out rangeLowStr, out rangeHighStr, out rangeUnit);
                double value;
                // A comma decimal mark is read as '.'. A failed conversion simply leaves the bound
                // unset.
                if (double.TryParse(rangeLowStr.Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out value))
                    parsedRange.RangeDown = value;
                if (double.TryParse(rangeHighStr.Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out value))
                    parsedRange.RangeUp = value;
                parsedRange.RangeUnit = rangeUnit;
                return haveParsed;
            }

            string rgxLow = @"(?<low>(-?\d+)([.,]\d+)?)";
            // Each piece the option does not require gets a trailing "?"; an unmatched group then
            // yields an empty Value, which fails TryParse and leaves that bound unset.
            if (!parseRangeOption.IsRangeLowRequired)
            {
                rgxLow = rgxLow + "?";
            }

            string rgxIntervalMark = @"([\-－~～])";
            // The separator is required only when both bounds are; if either bound may be missing,
            // the separator may be missing too.
            if (parseRangeOption.IsRangeLowRequired && parseRangeOption.IsRangeHighRequired)
            {
            }
            else
            {
                rgxIntervalMark = rgxIntervalMark + "?";
            }

            string rgxHigh = @"(?<high>(-?\d+)([.,]\d+)?)";
            if (!parseRangeOption.IsRangeHighRequired)
            {
                rgxHigh = rgxHigh + "?";
            }
            string rgxUnit = @"(?<unit>[·•/°℃℉A-Za-z0-9]*)";
            // Listed unit patterns are escaped and joined as literal alternatives that replace the
            // character class, e.g. {"kPa", "MPa"} becomes (?<unit>kPa|MPa).
            if (parseRangeOption.RangeUnitPatterns != null)
            {
                string rgxUnitStr = string.Join("|", from p in parseRangeOption.RangeUnitPatterns select Regex.Escape(p));
                rgxUnit = "(?<unit>" + rgxUnitStr + ")";
            }
            if (!parseRangeOption.IsRangeUnitRequired)
            {
                rgxUnit = rgxUnit + "?";
            }

            string rgx = @"[(（]?\s*" + rgxLow + @"\s*" + rgxIntervalMark + @"\s*" + rgxHigh + @"\s*[)）]?\s*" + rgxUnit;
            // RightToLeft makes the engine try start positions from the end of the string
            // backwards, so a range nearer the end is preferred. Example: with the low bound
            // optional and units {"kPa"}, "≤100kPa" gives RangeUp 100, no RangeDown and RangeUnit
            // "kPa".
            var regex = new Regex(rgx, RegexOptions.RightToLeft);
            var match = regex.Match(rangeString);
            if (match.Success)
            {
                double value;
                if (double.TryParse(match.Groups["low"].Value.Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out value))
                    parsedRange.RangeDown = value;
                if (double.TryParse(match.Groups["high"].Value.Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out value))
                    parsedRange.RangeUp = value;
                parsedRange.RangeUnit = match.Groups["unit"].Value;
                return true;
            }
            return false;
        }
        public static bool TryParseAccuracy(string modelString, out double accuracy)
        {
            accuracy = 0.0d;
            if (string.IsNullOrEmpty(modelString))
                return false;
            string rgxLow = @"(?<low>(-?\d+)([.,]\d+)?)"; string rgxHigh = @"(?<high>(-?\d+)([.,]\d+)?)";
            string rgxUnit = @"(?<unit>[·•/°℃℉A-Za-z0-9]*)";
            string rgxAccuracy = @"(?<accuracy>((-|\+|±)?\d+)([.,]\d+)?)";
            string rgxRange = $@"[(（]?\s*{rgxLow}\s*[\-－~～]\s*{rgxHigh}\s*[)）]?\s*{rgxUnit}";
            // The lookbehind and lookahead make the accuracy a standalone number: not right after
            // a digit, decimal mark or separator, and not followed by a digit, decimal mark or
            // separator. Example: "0-100kPa ±0.25" lets the range group take "0-100kPa" and the
            // accuracy group take "±0.25".
            string rgx = $@"({rgxRange})?\s*(?<![\d.,\-－~～]){rgxAccuracy}(?![\d.,]|\s*[\-－~～])";
            var regex = new Regex(rgx);
            var match = regex.Match(modelString);
            if (match.Success)
            {
                string accuracyStr = match.Groups["accuracy"].Value;
                // ± is stripped before parsing, while a leading + or - is handled by
                // NumberStyles.Any, so "±0.25" becomes 0.25 and "-0.5" stays negative.
                bool ok = double.TryParse(accuracyStr.Replace(',', '.').Replace("±", ""), NumberStyles.Any, CultureInfo.InvariantCulture, out accuracy);
                if (ok)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// accuracy must be non-null on entry; characters are appended to whatever it already
        /// holds.
        /// </summary>
        public static void ParseUUTAccuracy(string accuracyStr, ref string accuracy)
        {
            if (!string.IsNullOrEmpty(accuracyStr))
            {
                bool started = false;
                foreach (var code in accuracyStr)
                {
                    // Leading non-numeric characters are skipped; after the first digit or dot,
                    // the next other character ends the scan. Example: "±0.5%" appends "0", ".",
                    // "5" and stops at "%".
                    if (char.IsNumber(code) || code.Equals('.'))
                    {
                        // The check runs before appending, so once the text holds two dots the
                        // scan stops and a third is never added.
                        if (accuracy.Count(t => t == '.') > 1)
                        {
                            break;
                        }
                        accuracy = accuracy + code.ToString();
                        started = true;
                    }
                    else if (started)
                    {
                        break;
                    }
                }
                // A trailing dot, as in "1.", is dropped, giving "1".
                if (accuracy.EndsWith("."))
                    accuracy = accuracy.Substring(0, accuracy.Length - 1);
            }
        }
        public static void ParseUUTTypeID(string uutTypeStr, ref int uutTypeID)
        {

        }
        public static void ParseUUTTypeName(string uutTypeStr, ref string uutTypeName)
        {

        }
    }
    /// <summary>
    /// Controls the pattern built by the option overload of TryParseRange; every part is required
    /// by default, and a null RangeUnitPatterns keeps the default unit character class.
    /// </summary>
    public class ParseRangeOption
    {
        public bool IsRangeLowRequired { get; set; } = true;
        public bool IsRangeHighRequired { get; set; } = true;
        public bool IsRangeUnitRequired { get; set; } = true;

        public List<string> RangeUnitPatterns { get; set; }
    }

    /// <summary>
    /// The bound and unit setters ignore null or empty values, so once set a part cannot be cleared
    /// through its property; the three-argument constructor goes through the same setters.
    /// </summary>
    public class ParsedRange
    {
        private double? _RangeUp;
        public double? RangeUp
        {
            get
            {
                return _RangeUp;
            }
            set
            {
                if (value.HasValue)
                {
                    _RangeUp = value;
                }
            }
        }
        private double? _RangeDown;
        public double? RangeDown
        {
            get
            {
                return _RangeDown;
            }
            set
            {
                if (value.HasValue)
                {
                    _RangeDown = value;
                }
            }
        }

        private string _RangeUnit;
        public string RangeUnit
        {
            get
            {
                return _RangeUnit;
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    _RangeUnit = value;
                }
            }
        }

        public ParsedRange()
        {
        }

        public ParsedRange(double down, double up, string unit)
        {
            RangeUp = up;
            RangeDown = down;
            RangeUnit = unit;
        }

        /// <summary>
        /// 是否为空数据
        /// </summary>
        /// <returns></returns>
        public bool IsEmpty()
        {
            // Empty means either bound is missing or NaN, or the unit is null or empty.
            return (!RangeUp.HasValue || !RangeDown.HasValue || string.IsNullOrEmpty(this.RangeUnit) || double.IsNaN(RangeUp.Value) || double.IsNaN(RangeDown.Value));
        }
        public override string ToString()
        {
            if (IsEmpty())
                return "/";
            // Example: bounds 0 and 1.6 with unit "MPa" give "(0~1.6)MPa"; the numbers are
            // formatted with the current culture.
            return string.Format("({0}~{1}){2}", RangeDown, RangeUp, RangeUnit);
        }
        public override bool Equals(object obj)
        {
            var obj2 = obj as ParsedRange;
            if (obj2 == null)
            {
                return false;
            }
            // Nullable comparison treats two missing bounds as equal and a missing bound as
            // unequal to any value.
            return this.RangeUp == obj2.RangeUp
                && this.RangeDown == obj2.RangeDown
                && this.RangeUnit == obj2.RangeUnit;
        }

        public override int GetHashCode()
        {
            // XOR of the present parts keeps equal ranges hashing alike; equal bounds cancel, so
            // 5~5 in "V" hashes as the unit alone.
            int result = 0;
            if (RangeUp.HasValue)
            {
                result = result ^ RangeUp.GetHashCode();
            }
            if (RangeDown.HasValue)
            {
                result = result ^ RangeDown.GetHashCode();
            }
            if (RangeUnit != null)
            {
                result = result ^ RangeUnit.GetHashCode();
            }
            return result;
        }
    }
}
