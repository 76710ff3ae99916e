using System;
using Selbera.Comm;
using Selbera.Comm.Common;
using Selbera.Domain;
using Selbera.Domain.Electricity;

namespace Cal2.MetrologyBase.Electricity
{
    using Unit = Selbera.Domain.Unit;

    /// <summary>
    /// Cal2 能夠吃的頻率性質的物理量.
    /// </summary>
    [Serializable()]
    public class Frequency : PhysicalQuantity
    {
        /// <summary>
        /// Frequency Empty 物件.
        /// </summary>
        public static Frequency Empty
        {
            get
            {
                // A new instance is returned on each call.
                return new Frequency(Double.NaN, Unit.unknown);
            }
        }

        /// <summary>
        /// 所有頻率物理量的 Unit 集合.
        /// </summary>
        public static DomainUnitCollectionBase UnitCollectionInstance
        {
            get
            {
                return FrequencyUnitCollection.Units;
            }
        }

        /// <summary>
        /// 建構式
        /// </summary>
        public Frequency()
            : base()
        {
        }

        /// <summary>
        /// 建構式.
        /// </summary>
        /// <param name="value">數值.</param>
        /// <param name="unit">單位.</param>
        public Frequency(string value, string unit)
            : base(value, unit)
        {
        }

        /// <summary>
        /// 建構式.
        /// </summary>
        /// <param name="value">數值.</param>
        /// <param name="unit">單位.</param>
        public Frequency(string value, Unit unit)
            : base(value, unit)
        {
        }

        /// <summary>
        /// 建構式.
        /// </summary>
        /// <param name="value">數值.</param>
        /// <param name="unit">單位.</param>
        /// <param name="invariantCulture">是否使用標準格式.</param>
        public Frequency(string value, Unit unit, bool invariantCulture)
            : base(value, unit, invariantCulture)
        {
        }


        /// <summary>
        /// 建構式.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="unit"></param>
        public Frequency(double value, string unit)
            : base(value, unit)
        {

        }
        /// <summary>
        /// 建構式.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="unit"></param>
        public Frequency(double value, Unit unit)
            : base(value, unit)
        {
        }

        public override PhysicalQuantity CreateInstance(double value, Unit unit)
        {
            return new Frequency(value, unit);
        }

        /// <summary>
        /// 所屬的 Unit 集合.
        /// </summary>
        public override DomainUnitCollectionBase UnitCollection
        {
            get { return Frequency.UnitCollectionInstance; }
        }

        public new Frequency ToUnit(Unit unit)
        {
            // The cast yields null if the base conversion does not return a Frequency.
            return base.ToOtherUnit(unit) as Frequency;
        }
    }
}
