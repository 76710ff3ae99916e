using System;

namespace Selbera.Domain.Electricity
{
    /// <summary>
    /// The voltage units. The volt is the base unit; ids follow the fieldbus unit codes.
    /// </summary>
    public static class VoltageUnit
    {
        public static readonly Unit V = UnitBuilder.Base(1240, "V", "Volt", "volt");
        public static readonly Unit MV = UnitBuilder.Scaled(1241, "MV", "Megavolt", 1240, 1000000M);
        public static readonly Unit kV = UnitBuilder.Scaled(1242, "kV", "Kilovolt", 1240, 1000M);
        public static readonly Unit mV = UnitBuilder.Scaled(1243, "mV", "Millivolt", 1240, 0.001M);
        public static readonly Unit uV = UnitBuilder.Scaled(1244, "μV", "Microvolt", 1240, 0.000001M, "uV", "µV");


        public static Unit unknown
        {
            get { return Unit.unknown; }
        }

        /// <summary>
        /// The voltage unit with the name; unknown when the name is no voltage unit.
        /// </summary>
        public static Unit Parse(string name)
        {
            return VoltageUnitCollection.Units.Parse(name);
        }

        public static Unit Parse(int value)
        {
            return VoltageUnitCollection.Units.Parse(value);
        }

        public static bool TryParse(string name, out Unit result)
        {
            return VoltageUnitCollection.Units.TryParse(name, out result);
        }

        public static bool IsUnit(Unit unit)
        {
            return VoltageUnitCollection.Units.IsUnit(unit);
        }

        public static bool IsUnit(string name)
        {
            return VoltageUnitCollection.Units.IsUnit(name);
        }
    }
}
