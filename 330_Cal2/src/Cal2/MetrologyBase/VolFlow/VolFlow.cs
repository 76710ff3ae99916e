using Selbera.Domain;
using Selbera.Domain.Mechanics;
using System;
using System.Globalization;
using System.Linq;

namespace Cal2.MetrologyBase.VolFlow
{
    using Unit = Selbera.Domain.Unit;

    /// <summary>
    /// A volumetric flow value. A unit that is not in the VolFlow unit collection is stored as
    /// Unit.unknown instead of being kept.
    /// </summary>
    [Serializable]
    public class VolFlow : PhysicalQuantity
    {
        /// <summary>
        /// 输出一个空的 VolFlow 实例 (值为 NaN, 单位为 空)
        /// </summary>
        public static VolFlow Empty { get { return new VolFlow(double.NaN, Selbera.Domain.Unit.unknown); } }
        /// <summary>
        /// Hides the base static, so code typed as PhysicalQuantity does not see this collection
        /// through the static.
        /// </summary>
        public static new DomainUnitCollectionBase UnitCollectionInstance { get { return Selbera.Domain.Mechanics.VolFlowUnitCollection.Units; } }

        public VolFlow() : base() { }
        /// <summary>
        /// A bare number is taken as L/min.
        /// </summary>
        public VolFlow(double value) : this(value, VolFlowUnit.L_min)
        {
            _value = value;
        }

        public VolFlow(double value, Unit unit)
        {
            this._value = value;
            // Filters the unit against the collection, for example a pressure unit passed in
            // becomes Unit.unknown.
            if (UnitCollection.Contains(unit))
                _unit = unit;
            else
                _unit = Unit.unknown;
        }

        public override PhysicalQuantity CreateInstance(double value, Unit unit)
        {
            return new VolFlow(value, unit);
        }

        public override DomainUnitCollectionBase UnitCollection
        {
            get { return VolFlow.UnitCollectionInstance; }
        }

        /// <summary>
        /// 将数字的字符串表示形式转换为它的等效 VolFlow 结构。如果转换成功则返回相应的 VolFlow， 否则返回空值。
        /// </summary>
        /// <param name="value"></param>
        /// <param name="unit"></param>
        /// <returns></returns>
        public static VolFlow Parse(string value, string unit)
        {
            return VolFlow.Parse(value, Unit.Parse(unit));
        }

        /// <summary>
        /// 将数字的字符串表示形式转换为它的等效 VolFlow 结构。如果转换成功则返回相应的 VolFlow， 否则返回空值。
        /// </summary>
        /// <param name="value"></param>
        /// <param name="unit"></param>
        /// <returns></returns>
        public static VolFlow Parse(double value, string unit)
        {
            return new VolFlow(value, Unit.Parse(unit));
        }

        /// <summary>
        /// Parses with the invariant culture and NumberStyles.Any, so "1.5" reads as 1.5 whatever
        /// the OS locale, and "1,5" does not read as 1.5.
        /// </summary>
        public static VolFlow Parse(string value, Unit unit)
        {
            double temp = double.NaN;
            // Null, empty or unparsable text gives NaN with the given unit kept. It never throws
            // and never returns null.
            if (string.IsNullOrEmpty(value))
                return new VolFlow(double.NaN, unit);

            if (!double.TryParse(value, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out temp))
            {
                temp = double.NaN;
            }

            return new VolFlow(temp, unit);
        }

        /// <summary>
        /// 将数字的字符串表示形式转换为它的等效 VolFlow 结构。如果转换成功则返回相应的 VolFlow， 否则返回空值。
        /// </summary>
        /// <param name="value"></param>
        /// <param name="unit"></param>
        /// <returns></returns>
        public static VolFlow Parse(double value, Unit unit)
        {
            return new VolFlow (value, unit);
        }

        /// <summary>
        /// 将数字的字符串表示形式转换为它的等效 VolFlow 结构。如果转换成功则返回相应的 VolFlow， 否则返回空值。
        /// </summary>
        /// <param name="value"></param>
        /// <param name="unit"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public static bool TryParse(string value, string unit, out VolFlow result)
        {
            result = VolFlow.Parse(value, unit);
            return !result.IsEmpty();
        }

        /// <summary>
        /// 将数字的字符串表示形式转换为它的等效 VolFlow 结构。如果转换成功则返回相应的 VolFlow， 否则返回空值。
        /// </summary>
        /// <param name="value"></param>
        /// <param name="unit"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public static bool TryParse(double value, string unit, out VolFlow result)
        {
            result = VolFlow.Parse(value, unit);
            return !result.IsEmpty();
        }

        /// <summary>
        /// 将数字的字符串表示形式转换为它的等效 VolFlow 结构。如果转换成功则返回相应的 VolFlow， 否则返回空值。
        /// </summary>
        /// <param name="value"></param>
        /// <param name="unit"></param>
        /// <returns></returns>
        public static bool TryParse(string value, Unit unit, out VolFlow result)
        {
            result = VolFlow.Parse(value, unit);
            return !result.IsEmpty();
        }

        /// <summary>
        /// 将数字的字符串表示形式转换为它的等效 VolFlow 结构。如果转换成功则返回相应的 VolFlow， 否则返回空值。
        /// </summary>
        /// <param name="value"></param>
        /// <param name="unit"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public static bool TryParse(double value, Unit unit, out VolFlow result)
        {
            result = VolFlow.Parse(value, unit);
            return !result.IsEmpty();
        }

    }
}
