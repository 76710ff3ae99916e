using System;

namespace Selbera.Domain.Electricity
{
    /// <summary>
    /// The current units. The ampere is the base unit; ids follow the fieldbus unit codes.
    /// </summary>
    public static class CurrentUnit
    {
        public static readonly Unit A = UnitBuilder.Base(1209, "A", "Ampere", "ampere");
        public static readonly Unit mA = UnitBuilder.Scaled(1211, "mA", "Milliampere", 1209, 0.001M);
        public static readonly Unit uA = UnitBuilder.Scaled(1212, "μA", "Microampere", 1209, 0.000001M, "uA", "µA");
        public static readonly Unit nA = UnitBuilder.Scaled(1213, "nA", "Nanoampere", 1209, 0.000000001M);
        public static readonly Unit pA = UnitBuilder.Scaled(1214, "pA", "Picoampere", 1209, 0.000000000001M);


        public static Unit unknown
        {
            get { return Unit.unknown; }
        }

        /// <summary>
        /// The current unit with the name; unknown when the name is no current unit.
        /// </summary>
        public static Unit Parse(string name)
        {
            return CurrentUnitCollection.Units.Parse(name);
        }

        public static Unit Parse(int value)
        {
            return CurrentUnitCollection.Units.Parse(value);
        }

        public static bool TryParse(string name, out Unit result)
        {
            return CurrentUnitCollection.Units.TryParse(name, out result);
        }

        public static bool IsUnit(Unit unit)
        {
            return CurrentUnitCollection.Units.IsUnit(unit);
        }

        public static bool IsUnit(string name)
        {
            return CurrentUnitCollection.Units.IsUnit(name);
        }
    }
}
