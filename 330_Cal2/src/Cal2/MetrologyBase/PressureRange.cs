/*
 * Represents a pressure range as two Pressure ends and a shared Unit, and answers questions about
 * it. It reports whether the range is empty, positive, negative or compound, whether it covers
 * another range or holds a value, and which pressure lies at a given fraction of the span. Ranges
 * come from the constructors, from TryParse on text such as "(0～1.6)MPa", or from ConvertTo and
 * TransformPressureType, which convert both ends and rebuild the range. The ends may be stored in
 * either order, so several checks go through GetLowerPressure and GetHigherPressure rather than
 * Down and Up.
 */
using System;
using System.Diagnostics.Contracts;
using System.Globalization;
using System.Text.RegularExpressions;
using Cal2.Util;

namespace Cal2.MetrologyBase
{
    [System.Serializable]
    public class PressureRange
    {
        private Pressure _up;
        /// <summary>
        /// 上限
        /// </summary>
        public Pressure Up
        {
            get { return _up; }
            set { _up = value; }
        }

        private Pressure _down;
        /// <summary>
        /// 下限
        /// </summary> 
        public Pressure Down
        {
            get { return _down; }
            set { _down = value; }
        }

        private Unit _unit;
        /// <summary>
        /// 单位
        /// </summary> 
        public Unit Unit
        {
            get { return _unit; }
            set
            {
                // Setting the unit also pushes it onto both ends, so the range and its ends report
                // the same unit.
                _unit = value;
                _down.Unit = value;
                _up.Unit = value;
            }
        }

        public PressureRange()
        {
            _down = _up = Pressure.Empty;
            _unit = Unit.Empty;
        }


        public PressureRange(Pressure down, Pressure up)
        {
            _up = up;
            _down = down;
            // The range takes a unit only when both ends exist and share one; otherwise _unit
            // keeps its default value. Methods that read Unit.Name, such as GetPressureByPercent,
            // need it set.
            if (down != null && up != null && down.Unit == up.Unit)
                _unit = up.Unit;
        }

        public PressureRange(double down, double up, Unit unit)
        {
            // unit must not be null, because its Name is read to build each end.
            _up = new Pressure(up, unit.Name);
            _down = new Pressure(down, unit.Name);
            _unit = unit;
        }


        public PressureRange(double down, double up, string unit)
        {
            _up = new Pressure(up, unit);
            _down = new Pressure(down, unit);
            // Goes through the Unit property, so the unit resolved by Unit.GetUnit is also set on
            // both ends after they were built from the raw text.
            Unit = Unit.GetUnit(unit);
        }

        public PressureRangeType RangeType
        {
            get
            {
                // Examples: (0～100) is Positive, (-100～0) is Negative and (-100～100) is Compound.
                // (0～0) passes the first test, so it is Positive. The order of the ends does not
                // matter.
                if (IsEmpty()) return PressureRangeType.Unknown;
                var p1 = _down.P;
                var p2 = _up.P;
                if (p1 >= 0 && p2 >= 0)
                {
                    return PressureRangeType.Positive;
                }
                else if (p1 <= 0 && p2 <= 0)
                {
                    return PressureRangeType.Negative;
                }
                else
                {
                    return PressureRangeType.Compound;
                }
            }
        }
       


        /// <summary>
        /// 将量程转换为指定单位
        /// </summary>
        /// <param name="unit"></param>
        /// <returns></returns>
        public PressureRange ConvertTo(Unit unit)
        {
            // Each end is converted on its own. The result's unit is set only if both converted
            // ends share a unit, as in the two-pressure constructor.
            Pressure down = Pressure.ConvertTo(Down, unit);
            Pressure up = Pressure.ConvertTo(Up, unit);
            return new PressureRange(down, up);
        }

        /// <summary>
        /// 量程是否为空
        /// </summary>
        /// <returns></returns>
        public bool IsEmpty()
        {
            // The range is empty if either end is empty. RangeType, ToString, GetSpan and
            // IsOverrideRange test this first.
            return _down.IsEmpty() || _up.IsEmpty();
        }

        /// <summary>
        /// 空量程
        /// </summary>
        public static PressureRange Empty
        {
            // Builds a new instance with NaN ends on every read, so changing one result does not
            // affect the next.
            get { return new PressureRange(double.NaN, double.NaN, Unit.Empty); }
        }

        /// <summary>
        /// 输出量程中文表示
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            if (IsEmpty()) return "";
            // The ends are printed in stored order, e.g. "(0～1.6)MPa". The unit text comes from
            // Unit's ToString.
            return String.Format("({0}～{1}){2}", _down.P, _up.P, _unit);
        }

        /// <summary>
        /// 输出英文表示
        /// </summary>
        /// <returns></returns>
        public string ToEnString()
        {
            // Unlike ToString, there is no empty check, so an empty range prints its stored
            // numbers rather than empty text.
            return String.Format("({0} to {1}){2}", _down.P, _up.P, _unit);
        }

        public static bool TryParse(string rangeString, out PressureRange result)
        {
            result = null;
            if (string.IsNullOrEmpty(rangeString)) return false;
            // A number is an optional minus sign, digits, and an optional dot or comma fraction.
            // There is no leading dot and no exponent.
            string patternNumber1 = @"(?<low>(-?\d+)([.,]\d+)?)";
            string patternNumber2 = @"(?<high>(-?\d+)([.,]\d+)?)";
            // The unit part may be empty and may hold digits, letters and a few symbols, so "0-10"
            // also matches, with an empty unit text.
            const string patternUnit = @"(?<unit>[·•/°℃℉A-Za-z0-9]*)";
            // The brackets are optional and may be ASCII or full-width, and the separator may be
            // an ASCII or full-width dash or tilde. Example: "(-100～0)kPa" gives low "-100", high
            // "0" and unit "kPa". The pattern is not anchored, so text before or after the match
            // is ignored.
            string patternExp = string.Format(@"[(（]?\s*{0}\s*[\-－~～]\s*{1}\s*[)）]?\s*{2}", patternNumber1, patternNumber2, patternUnit);
            Regex ex = new Regex(patternExp);
            var match = ex.Match(rangeString);
            if (match.Success)
            {
                string low = match.Groups["low"].Value;
                string high = match.Groups["high"].Value;
                string unit = match.Groups["unit"].Value;
                bool v = true;
                double low1;
                // A comma decimal passes the pattern, so it is read as a dot decimal with the
                // invariant culture.
                v &= double.TryParse(low.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out low1);
                double high1;
                v &= double.TryParse(high.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out high1);
                // On any failure, result stays null and false is returned.
                if (v)
                {

                    // Goes through the string-unit constructor, so the unit text is resolved with
                    // Unit.GetUnit.
                    result = new PressureRange(low1, high1, unit);
                    return true;
                }
            }
            return false;
        }


        public int GetRoundDigits(int length)
        {
            // The larger magnitude of the two ends decides the digits. For (-100～50), 100 is
            // passed to DataLengthRound.GetDigits together with length.
            var value = Math.Max(Math.Abs(Down.P), Math.Abs(Up.P));
            return DataLengthRound.GetDigits(value, length);
        }

        /// <summary>
        /// 量程是否覆盖被指定的量程
        /// </summary>
        /// <param name="range"></param>
        /// <returns></returns>
        public bool IsOverrideRange(PressureRange range)
        {
            if (this.IsEmpty() || range.IsEmpty()) return false;
            // Both ranges are first put in low-to-high order, so (10～0) is treated as (0～10), and
            // coverage is inclusive at both ends. Example: (0～10) covers (2～10) but not (2～11).
            PressureRange r1 = (Down < Up) ? new PressureRange(Down, Up) : new PressureRange(Up, Down);
            PressureRange r2 = (range.Down < range.Up)
                                   ? new PressureRange(range.Down, range.Up)
                                   : new PressureRange(range.Up, range.Down);
            return (r1.Down <= r2.Down) && (r1.Up >= r2.Up);
        }

        /// <summary>
        /// 包含某个压力值
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        public bool Contains(Pressure p)
        {
            // Inclusive test against the lower and higher end, so it works whatever order the ends
            // are stored in.
            Pressure lower = GetLowerPressure();
            Pressure hi = GetHigherPressure();

            return (lower <= p && hi >= p);
        }

        /// <summary>
        /// 获取量程跨度
        /// </summary>
        /// <returns></returns>
        public double GetSpan()
        {
            // Uses the raw numbers, so both ends are taken to be in the same unit. (10～0) and
            // (0～10) both give 10.
            if (IsEmpty()) return 0;
            return Math.Abs(Down.P - Up.P);
        }

        #region 重载操作符
        public static bool operator ==(PressureRange r1, PressureRange r2)
        {
            // Both ends and the unit must be equal, using the == of Pressure and Unit. The casts
            // to object keep the null tests from calling this operator.
            if ((object)r1 != null && (object)r2 != null)
                return r1._down == r2.Down && r1._up == r2.Up && r1.Unit == r2.Unit;
            else if ((object)r1 == null && (object)r2 == null)
                return true;
            else
                return false;
        }

        public static bool operator !=(PressureRange r1, PressureRange r2)
        {
            if ((object)r1 != null && (object)r2 != null)
                return r1._down != r2.Down || r1._up != r2.Up || r1.Unit != r2.Unit;
            else if ((object)r1 == null && (object)r2 == null)
                return false;
            else
                return true;
        }

        public override bool Equals(object obj)
        {
            if (obj is PressureRange)
            {
                PressureRange o = (PressureRange)obj;
                return o == this;
            }
            else
                return false;

        }
        #endregion

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public bool IsWithin90(double p)
        {
            // p is compared with the raw end numbers, so it must be in the range's unit. Positive
            // (0～10) accepts 0 to 9, Negative (-100～0) accepts -90 to 0, and Compound (-100～100)
            // accepts -90 to 90. An empty range is typed Unknown and accepts any value.
            if (RangeType == PressureRangeType.Positive)
            {
                return (p >= GetLowerPressure().P && p <= GetHigherPressure().P * 0.9);
            }
            else if (RangeType == PressureRangeType.Negative)
            {
                return (p >= GetLowerPressure().P * 0.9 && p <= GetHigherPressure().P);
            }
            else if (RangeType == PressureRangeType.Compound)
            {
                return (p >= GetLowerPressure().P * 0.9 && p <= GetHigherPressure().P * 0.9);
            }
            else
                return true;
        }

        /// <summary>
        /// 取得较大值的压力
        /// </summary>
        /// <returns></returns>
        public Pressure GetHigherPressure()
        {
            if (Up != null && Down != null)
            {
                // When the ends are equal, Down is returned; the result is null when either end is
                // missing.
                if (Up.P > Down.P)
                    return Up;
                else
                    return Down;
            }
            else
                return null;
        }

        /// <summary>
        /// 取得较小值的压力
        /// </summary>
        /// <returns></returns>
        public Pressure GetLowerPressure()
        {
            if (Up != null && Down != null)
            {
                // Same tie rule as GetHigherPressure: equal ends return Down.
                if (Up.P < Down.P)
                    return Up;
                else
                    return Down;
            }
            else
                return null;
        }
        /// <summary>
        ///  根据百分比获取实际压力输出值（参考下限+量程百分比）
        /// </summary>
        /// <param name="percent"></param>
        /// <returns></returns>
        public Pressure GetPressureByPercent(double percent)
        {
            // percent is a fraction from 0 to 1, not 0 to 100. A value outside that gives null,
            // and the two limits return the ends themselves. Example: (0～10)MPa at 0.25 gives 2.5
            // MPa plus the lower end 0, so 2.5 MPa; (10～0) gives the same. The span pressure is
            // built with Unit.Name, so Unit must be set.
            if (percent < 0 || percent > 1) return null;
            if (percent == 0) return GetLowerPressure();
            if (percent == 1) return GetHigherPressure();

            //实际值=总量程x百分值+参考量程下限
            return new Pressure( GetSpan() * percent, Unit.Name) + GetLowerPressure();
        }
        /// <summary>
        /// 量程范围比较区间最好不要小于105基准压力值
        /// </summary>
        /// <returns></returns>
        public bool IsValidRange()
        {
            // A valid range has both ends present and non-empty, a lower end not below -105 kPa,
            // and two different ends. The kPa bound is compared through Pressure's < operator, so
            // ends in other units rely on that operator.
            if (Down == null || Down.IsEmpty() || Up == null || Up.IsEmpty() )
                return false;
            if (GetLowerPressure() < new Pressure(-105, "kPa"))
                return false;
            return Down != Up;
        }
        
        /// <summary>
        /// 压力类型转换
        /// </summary>
        /// <param name="sourcePressureRange">源压力量程</param>
        /// <param name="sourcePressureType">源压力类型</param>
        /// <param name="relativePressure">大气压力</param>
        /// <param name="targetPressureType">目标压力类型</param>
        /// <returns></returns>
        public static PressureRange TransformPressureType(PressureRange sourcePressureRange, PressureSensorType sourcePressureType,
                                                          Pressure relativePressure, PressureSensorType targetPressureType)
        {
            // When the two types match, the same instance is returned rather than a copy, so
            // changes to the result also change the source.
            PressureRange transResult = sourcePressureRange;

            if (sourcePressureType != targetPressureType)
            {
                var sourceLower = sourcePressureRange.Down;
                var sourceHigher = sourcePressureRange.Up;
                // Each end is converted on its own with the given relative pressure. The new
                // range's unit is set only if the converted ends agree.
                var transformLower = Pressure.TransformPressureType(sourceLower, sourcePressureType, relativePressure, targetPressureType);
                var transformHigher = Pressure.TransformPressureType(sourceHigher, sourcePressureType, relativePressure, targetPressureType);
                transResult = new PressureRange(transformLower, transformHigher);
            }

            return transResult;
        }
    }



}
