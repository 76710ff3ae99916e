/*
 * Declares the resistance units as static fields and hands every lookup to
 * ResistanceUnitCollection.Units, so parsing a name or id and checking membership all go through
 * that one collection.
 */
using System;

namespace Selbera.Domain.Electricity
{
    /// <summary>
    /// The resistance units. The ohm is the base unit; ids follow the fieldbus unit codes.
    /// </summary>
    public static class ResistanceUnit
    {
        public static readonly Unit Ohm = UnitBuilder.Base(1281, "Ω", "Ohm", "Ohm", "ohm", "OHM");
        /// <summary>
        /// Each scaled unit passes 1281, the ohm's id, as the unit it refers to, together with its
        /// factor to the ohm.
        /// </summary>
        public static readonly Unit GOhm = UnitBuilder.Scaled(1282, "GΩ", "Gigaohm", 1281, 1000000000M, "GOhm", "Gohm");
        public static readonly Unit MOhm = UnitBuilder.Scaled(1283, "MΩ", "Megaohm", 1281, 1000000M, "MOhm", "Mohm");
        public static readonly Unit kOhm = UnitBuilder.Scaled(1284, "kΩ", "Kiloohm", 1281, 1000M, "kOhm", "kohm");
        public static readonly Unit mOhm = UnitBuilder.Scaled(1285, "mΩ", "Milliohm", 1281, 0.001M, "mOhm", "mohm");
        /// <summary>
        /// The symbol and the last alias differ only in the mu character: one is the Greek letter,
        /// the other the micro sign.
        /// </summary>
        public static readonly Unit uOhm = UnitBuilder.Scaled(1286, "μΩ", "Microohm", 1281, 0.000001M, "uOhm", "uΩ", "µΩ");


        public static Unit unknown
        {
            get { return Unit.unknown; }
        }

        /// <summary>
        /// The resistance unit with the name; unknown when the name is no resistance unit.
        /// </summary>
        public static Unit Parse(string name)
        {
            return ResistanceUnitCollection.Units.Parse(name);
        }

        /// <summary>
        /// Takes a unit id such as 1284, the id given to kOhm above.
        /// </summary>
        public static Unit Parse(int value)
        {
            return ResistanceUnitCollection.Units.Parse(value);
        }

        public static bool TryParse(string name, out Unit result)
        {
            return ResistanceUnitCollection.Units.TryParse(name, out result);
        }

        public static bool IsUnit(Unit unit)
        {
            return ResistanceUnitCollection.Units.IsUnit(unit);
        }

        public static bool IsUnit(string name)
        {
            return ResistanceUnitCollection.Units.IsUnit(name);
        }
    }
}
