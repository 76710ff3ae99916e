using System;
using Selbera.Comm;
using Selbera.Comm.Common;
using Selbera.Domain;
using Selbera.Domain.Electricity;

namespace Cal2.MetrologyBase.Electricity
{
    using Unit = Selbera.Domain.Unit;

    /// <summary>
    /// Cal2 能夠吃的電阻性質的物理量.
    /// </summary>
    [Serializable()]
    public class Resistance : PhysicalQuantity
    {
        /// <summary>
        /// Resistance Empty 物件.
        /// </summary>
        public static Resistance Empty
        {
            get
            {
                // A new instance is returned on each call.
                return new Resistance(Double.NaN, Unit.unknown);
            }
        }

        /// <summary>
        /// 所有電阻物理量的 Unit 集合.
        /// </summary>
        public static DomainUnitCollectionBase UnitCollectionInstance
        {
            get
            {
                return ResistanceUnitCollection.Units;
            }
        }

        /// <summary>
        /// 建構式
        /// </summary>
        public Resistance()
            : base()
        {
        }

        /// <summary>
        /// 建構式.
        /// </summary>
        /// <param name="value">數值.</param>
        /// <param name="unit">單位.</param>
        public Resistance(string value, string unit)
            : base(value, unit)
        {
        }

        /// <summary>
        /// 建構式.
        /// </summary>
        /// <param name="value">數值.</param>
        /// <param name="unit">單位.</param>
        public Resistance(string value, Unit unit)
            : base(value, unit)
        {
        }

        /// <summary>
        /// 建構式.
        /// </summary>
        /// <param name="value">數值.</param>
        /// <param name="unit">單位.</param>
        /// <param name="invariantCulture">是否使用標準格式.</param>
        public Resistance(string value, Unit unit, bool invariantCulture)
            : base(value, unit, invariantCulture)
        {
        }


        /// <summary>
        /// 建構式.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="unit"></param>
        public Resistance(double value, string unit)
            : base(value, unit)
        {

        }
        /// <summary>
        /// 建構式.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="unit"></param>
        public Resistance(double value, Unit unit)
            : base(value, unit)
        {
        }

        public override PhysicalQuantity CreateInstance(double value, Unit unit)
        {
            return new Resistance(value, unit);
        }

        /// <summary>
        /// Resistance 物件所屬的 Unit 集合.
        /// </summary>
        public override DomainUnitCollectionBase UnitCollection
        {
            get { return Resistance.UnitCollectionInstance; }
        }
        public override string ToString()
        {
            // The value uses the current culture's default formatting. Every "Ohm" in the unit
            // text is shown as "Ω", so "kOhm" becomes "kΩ".
            return this._value.ToString() + " " + this._unit.ToString().Replace("Ohm", "Ω");
        }

        public new Resistance ToUnit(Unit unit)
        {
            // The cast yields null if the base conversion does not return a Resistance.
            return base.ToOtherUnit(unit) as Resistance;
        }
    }
}
