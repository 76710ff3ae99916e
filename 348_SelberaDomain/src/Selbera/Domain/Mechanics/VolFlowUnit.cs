using System;

namespace Selbera.Domain.Mechanics
{
    /// <summary>
    /// The flow units the flowmeters' output lists name, ids from the fieldbus unit codes. Litre per
    /// minute is the base of the volume flows, kilogram per hour of the mass flows (so a mass flow
    /// does not convert into a volume flow). Flow is a flow reading whose unit the instrument does
    /// not tell; it converts into nothing.
    /// </summary>
    public static class VolFlowUnit
    {
        public static readonly Unit L_min = UnitBuilder.Base(1352, "L/min", "Litre per minute", "l/min", "LPM");
        public static readonly Unit m3_h = UnitBuilder.Scaled(1349, "m3/h", "Cubic metre per hour", 1352, 1000M / 60M, "m³/h");
        public static readonly Unit ft3_min = UnitBuilder.Scaled(1357, "ft3/min", "Cubic foot per minute", 1352, 28.316846592M);
        public static readonly Unit USgal_s = UnitBuilder.Scaled(1362, "USgal/s", "US gallon per second", 1352, 3.785411784M * 60M);
        public static readonly Unit UKgal_s = UnitBuilder.Scaled(1367, "UKgal/s", "Imperial gallon per second", 1352, 4.54609M * 60M);
        public static readonly Unit USbbl_s = UnitBuilder.Scaled(1371, "USbbl/s", "US barrel (42 US gallons) per second", 1352, 42M * 3.785411784M * 60M);
        public static readonly Unit kg_h = UnitBuilder.Base(1324, "kg/h", "Kilogram per hour");
        public static readonly Unit t_h = UnitBuilder.Scaled(1328, "t/h", "Tonne per hour", 1324, 1000M);
        public static readonly Unit lb_h = UnitBuilder.Scaled(1332, "lb/h", "Pound per hour", 1324, 0.45359237M);
        public static readonly Unit Flow = UnitBuilder.Base(1999, "Flow", "Flow");


        public static Unit unknown
        {
            get { return Unit.unknown; }
        }

        /// <summary>
        /// The volume flow unit with the name; unknown when the name is no volume flow unit.
        /// </summary>
        public static Unit Parse(string name)
        {
            return VolFlowUnitCollection.Units.Parse(name);
        }

        public static Unit Parse(int value)
        {
            return VolFlowUnitCollection.Units.Parse(value);
        }

        public static bool TryParse(string name, out Unit result)
        {
            return VolFlowUnitCollection.Units.TryParse(name, out result);
        }

        public static bool IsUnit(Unit unit)
        {
            return VolFlowUnitCollection.Units.IsUnit(unit);
        }

        public static bool IsUnit(string name)
        {
            return VolFlowUnitCollection.Units.IsUnit(name);
        }
    }
}
