/*
 * Represents an electrical voltage as a PhysicalQuantity with a value and a unit, taking its units
 * from VoltageUnitCollection.Units. The constructors hand their arguments to the base class, and
 * CreateInstance and ToUnit let base-class operations produce Voltage results.
 */
using System;
using Selbera.Domain;
using Selbera.Domain.Electricity;

namespace Cal2.MetrologyBase.Electricity
{
    using Unit = Selbera.Domain.Unit;

    [Serializable]
    public class Voltage : PhysicalQuantity
    {
        /// <summary>
        /// Builds a new NaN voltage with Unit.unknown on each call.
        /// </summary>
        public static Voltage Empty
        {
            get { return new Voltage(double.NaN, Unit.unknown); }
        }

        #region method
        public static DomainUnitCollectionBase UnitCollectionInstance
        {
            get { return VoltageUnitCollection.Units; }
        }

        #endregion

        #region Ctor

        public Voltage()
        {
        }
        public Voltage(string value, string unit)
            : base(value, unit)
        {
        }
        public Voltage(string value, Unit unit)
            : base(value, unit)
        {
        }
        /// <summary>
        /// The invariantCulture flag is passed to the base constructor, which parses the value
        /// text.
        /// </summary>
        public Voltage(string value, Unit unit, bool invariantCulture)
            : base(value, unit, invariantCulture)
        {
        }
        public Voltage(double value, string unit)
            : base(value, unit)
        {
        }
        public Voltage(double value, Unit unit)
            : base(value, unit)
        {
        }

        #endregion
        /// <summary>
        /// Base-class operations call this to create results of the same type.
        /// </summary>
        public override PhysicalQuantity CreateInstance(double value, Unit unit)
        {
            return new Voltage(value, unit);
        }

        public override DomainUnitCollectionBase UnitCollection
        {
            get { return UnitCollectionInstance; }
        }


        /// <summary>
        /// The as cast gives null if the base conversion does not produce a Voltage.
        /// </summary>
        public Voltage ToUnit(Unit unit)
        {
            return base.ToOtherUnit(unit) as Voltage;
        }
    }
}
