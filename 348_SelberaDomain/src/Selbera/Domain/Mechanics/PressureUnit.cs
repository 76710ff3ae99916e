/*
 * Defines the pressure units as static Unit objects. Each is made by UnitBuilder from an id, a
 * symbol, a display name, the pascal id and the number of pascals in one of it. The extra strings
 * after the factor give other spellings of the same unit. The static lookup methods all delegate
 * to PressureUnitCollection, so a unit is found only when that collection lists it.
 */
using System;

namespace Selbera.Domain.Mechanics
{
    /// <summary>
    /// The pressure units. The pascal is the base unit; each other unit is given by how many
    /// pascals one of it is. Ids follow the fieldbus unit codes where those have the unit
    /// (1130 Pa ... 1158 mmHg at 0 ℃), the rest are numbered from 1700. Water and mercury
    /// columns without a temperature are the conventional ones (g = 9.80665 m/s², water
    /// 1000 kg/m³, mercury 13595.1 kg/m³).
    /// </summary>
    public static class PressureUnit
    {
        /// <summary>
        /// Every scaled unit names this id as its base, so all factors are in pascals.
        /// </summary>
        private const int PaID = 1130;

        public static readonly Unit Pa = UnitBuilder.Base(PaID, "Pa", "Pascal", "pascal");
        public static readonly Unit GPa = UnitBuilder.Scaled(1131, "GPa", "Gigapascal", PaID, 1000000000M);
        public static readonly Unit MPa = UnitBuilder.Scaled(1132, "MPa", "Megapascal", PaID, 1000000M);
        public static readonly Unit kPa = UnitBuilder.Scaled(1133, "kPa", "Kilopascal", PaID, 1000M);
        public static readonly Unit mPa = UnitBuilder.Scaled(1134, "mPa", "Millipascal", PaID, 0.001M);
        /// <summary>
        /// The "uPa" spelling lets plain ASCII text reach the unit whose symbol uses μ.
        /// </summary>
        public static readonly Unit uPa = UnitBuilder.Scaled(1135, "μPa", "Micropascal", PaID, 0.000001M, "uPa");
        /// <summary>
        /// hPa and mbar share the factor of 100 Pa, so 5 hPa and 5 mbar both come to 500 Pa.
        /// </summary>
        public static readonly Unit hPa = UnitBuilder.Scaled(1136, "hPa", "Hectopascal", PaID, 100M, "HPa");
        public static readonly Unit bar = UnitBuilder.Scaled(1137, "bar", "Bar", PaID, 100000M);
        public static readonly Unit mbar = UnitBuilder.Scaled(1138, "mbar", "Millibar", PaID, 100M);
        /// <summary>
        /// 101325 / 760 is about 133.3224 Pa, the standard atmosphere split into 760 parts.
        /// </summary>
        public static readonly Unit torr = UnitBuilder.Scaled(1139, "torr", "Torr", PaID, 101325M / 760M, "Torr");
        public static readonly Unit atm = UnitBuilder.Scaled(1140, "atm", "Standard atmosphere", PaID, 101325M);
        public static readonly Unit psi = UnitBuilder.Scaled(1141, "psi", "Pound-force per square inch", PaID, 6894.757293168M, "lbf/in2", "PSI");
        /// <summary>
        /// psia and psig reuse the psi factor of 6894.757293168 Pa; only their ids and names tell
        /// them apart here.
        /// </summary>
        public static readonly Unit psia = UnitBuilder.Scaled(1142, "psia", "Pound-force per square inch, absolute", PaID, 6894.757293168M);
        public static readonly Unit psig = UnitBuilder.Scaled(1143, "psig", "Pound-force per square inch, gauge", PaID, 6894.757293168M);
        /// <summary>
        /// One gram-force per square centimetre: 0.001 kg × 9.80665 m/s² over 0.0001 m² gives
        /// 98.0665 Pa.
        /// </summary>
        public static readonly Unit g_cm2 = UnitBuilder.Scaled(1144, "gf/cm2", "Gram-force per square centimetre", PaID, 98.0665M, "g/cm2", "gf/cm²");
        /// <summary>
        /// The bare "kgf" spelling also resolves to this per-square-centimetre unit.
        /// </summary>
        public static readonly Unit kg_cm2 = UnitBuilder.Scaled(1145, "kgf/cm2", "Kilogram-force per square centimetre", PaID, 98066.5M, "kg/cm2", "kgf/cm²", "kgf");
        /// <summary>
        /// Conventional water column: 1000 kg/m³ × 9.80665 m/s² × 0.0254 m gives 249.08891 Pa.
        /// </summary>
        public static readonly Unit inH2O = UnitBuilder.Scaled(1146, "inH2O", "Inch of water", PaID, 249.08891M);
        public static readonly Unit inH2O_4C = UnitBuilder.Scaled(1147, "inH2O(4℃)", "Inch of water at 4 ℃", PaID, 249.0820M, "inH2O@4C", "inH2O 4C", "inH2O(4C)");
        /// <summary>
        /// 68 ℉ is 20 ℃, so this factor equals that of inH2O_20C.
        /// </summary>
        public static readonly Unit inH2O_68F = UnitBuilder.Scaled(1148, "inH2O(68℉)", "Inch of water at 68 ℉", PaID, 248.6423M, "inH2O@68F", "inH2O(68F)");
        /// <summary>
        /// 1000 kg/m³ × 9.80665 m/s² × 0.001 m gives 9.80665 Pa, the same factor as kg_m2.
        /// </summary>
        public static readonly Unit mmH2O = UnitBuilder.Scaled(1149, "mmH2O", "Millimetre of water", PaID, 9.80665M);
        public static readonly Unit mmH2O_4C = UnitBuilder.Scaled(1150, "mmH2O(4℃)", "Millimetre of water at 4 ℃", PaID, 9.80638M, "mmH2O@4C", "mmH2O 4C", "mmH2O(4C)");
        public static readonly Unit mmH2O_68F = UnitBuilder.Scaled(1151, "mmH2O(68℉)", "Millimetre of water at 68 ℉", PaID, 9.789067M, "mmH2O@68F", "mmH2O(68F)");
        /// <summary>
        /// Twelve inches of water: 249.08891 × 12 = 2989.06692 Pa.
        /// </summary>
        public static readonly Unit ftH2O = UnitBuilder.Scaled(1152, "ftH2O", "Foot of water", PaID, 2989.06692M);
        public static readonly Unit ftH2O_4C = UnitBuilder.Scaled(1153, "ftH2O(4℃)", "Foot of water at 4 ℃", PaID, 2988.98M, "ftH2O@4C", "ftH2O 4C", "ftH2O(4C)");
        public static readonly Unit ftH2O_68F = UnitBuilder.Scaled(1154, "ftH2O(68℉)", "Foot of water at 68 ℉", PaID, 2983.708M, "ftH2O@68F", "ftH2O(68F)");
        /// <summary>
        /// The mmHg factor times 25.4 is 3386.388640341 Pa, rounded here to 3386.389.
        /// </summary>
        public static readonly Unit inHg = UnitBuilder.Scaled(1155, "inHg", "Inch of mercury", PaID, 3386.389M);
        public static readonly Unit inHg_0C = UnitBuilder.Scaled(1156, "inHg(0℃)", "Inch of mercury at 0 ℃", PaID, 3386.38M, "inHg@0C", "inHg 0C", "inHg(0C)");
        /// <summary>
        /// Conventional mercury column: 13595.1 kg/m³ × 9.80665 m/s² × 0.001 m = 133.322387415 Pa
        /// exactly.
        /// </summary>
        public static readonly Unit mmHg = UnitBuilder.Scaled(1157, "mmHg", "Millimetre of mercury", PaID, 133.322387415M);
        public static readonly Unit mmHg_0C = UnitBuilder.Scaled(1158, "mmHg(0℃)", "Millimetre of mercury at 0 ℃", PaID, 133.3224M, "mmHg@0C", "mmHg 0C", "mmHg(0C)");
        /// <summary>
        /// 0.101325 / 0.76 is the torr factor divided by 1000, about 0.1333224 Pa.
        /// </summary>
        public static readonly Unit mTorr = UnitBuilder.Scaled(1701, "mTorr", "Millitorr", PaID, 0.101325M / 0.76M, "mtorr");
        /// <summary>
        /// The plain "cmHg" spelling, and "mHg" on the next unit, resolve to these 0 ℃ units.
        /// </summary>
        public static readonly Unit cmHg_0C = UnitBuilder.Scaled(1702, "cmHg(0℃)", "Centimetre of mercury at 0 ℃", PaID, 1333.224M, "cmHg@0C", "cmHg", "cmHg(0C)");
        public static readonly Unit mHg_0C = UnitBuilder.Scaled(1703, "mHg(0℃)", "Metre of mercury at 0 ℃", PaID, 133322.4M, "mHg@0C", "mHg", "mHg(0C)");
        /// <summary>
        /// The plain "cmH2O" spelling, and "mH2O" at mH2O_4C, resolve to the 4 ℃ units.
        /// </summary>
        public static readonly Unit cmH2O_4C = UnitBuilder.Scaled(1704, "cmH2O(4℃)", "Centimetre of water at 4 ℃", PaID, 98.0638M, "cmH2O@4C", "cmH2O 4C", "cmH2O", "cmH2O(4C)");
        public static readonly Unit cmH2O_20C = UnitBuilder.Scaled(1705, "cmH2O(20℃)", "Centimetre of water at 20 ℃", PaID, 97.89067M, "cmH2O@20C", "cmH2O 20C", "cmH2O(20C)");
        /// <summary>
        /// Same factor as cmH2O_20C, since 68 ℉ is 20 ℃.
        /// </summary>
        public static readonly Unit cmH2O_68F = UnitBuilder.Scaled(1706, "cmH2O(68℉)", "Centimetre of water at 68 ℉", PaID, 97.89067M, "cmH2O@68F", "cmH2O(68F)");
        public static readonly Unit mH2O_4C = UnitBuilder.Scaled(1707, "mH2O(4℃)", "Metre of water at 4 ℃", PaID, 9806.38M, "mH2O@4C", "mH2O 4C", "mH2O", "mH2O(4C)");
        public static readonly Unit mH2O_20C = UnitBuilder.Scaled(1708, "mH2O(20℃)", "Metre of water at 20 ℃", PaID, 9789.067M, "mH2O@20C", "mH2O 20C", "mH2O(20C)");
        public static readonly Unit mmH2O_20C = UnitBuilder.Scaled(1709, "mmH2O(20℃)", "Millimetre of water at 20 ℃", PaID, 9.789067M, "mmH2O@20C", "mmH2O@20℃", "mmH2O 20C", "mmH2O(20C)");
        public static readonly Unit mmH2O_15C = UnitBuilder.Scaled(1710, "mmH2O(15℃)", "Millimetre of water at 15 ℃", PaID, 9.797865M, "mmH2O@15C", "mmH2O(15C)");
        public static readonly Unit inH2O_20C = UnitBuilder.Scaled(1711, "inH2O(20℃)", "Inch of water at 20 ℃", PaID, 248.6423M, "inH2O@20C", "inH2O@20℃", "inH2O 20C", "inH2O(20C)");
        public static readonly Unit inH2O_60F = UnitBuilder.Scaled(1712, "inH2O(60℉)", "Inch of water at 60 ℉", PaID, 248.84M, "inH2O@60F", "inH2O(60F)");
        public static readonly Unit ftH2O_20C = UnitBuilder.Scaled(1713, "ftH2O(20℃)", "Foot of water at 20 ℃", PaID, 2983.708M, "ftH2O@20C", "ftH2O(20C)");
        public static readonly Unit ftH2O_60F = UnitBuilder.Scaled(1714, "ftH2O(60℉)", "Foot of water at 60 ℉", PaID, 2986.08M, "ftH2O@60F", "ftH2O(60F)");
        public static readonly Unit kg_m2 = UnitBuilder.Scaled(1715, "kgf/m2", "Kilogram-force per square metre", PaID, 9.80665M, "kg/m2", "kgf/m²");
        /// <summary>
        /// One psi spread over 144 square inches: 6894.757293168 / 144 ≈ 47.88025898 Pa.
        /// </summary>
        public static readonly Unit lb_ft2 = UnitBuilder.Scaled(1716, "lb/ft2", "Pound-force per square foot", PaID, 47.88025898M, "psf", "lbf/ft2");
        /// <summary>
        /// A sixteenth of psi: 6894.757293168 / 16 ≈ 430.9223308 Pa.
        /// </summary>
        public static readonly Unit oz_in2 = UnitBuilder.Scaled(1717, "oz/in2", "Ounce-force per square inch", PaID, 430.9223308M, "ozf/in2");
        /// <summary>
        /// 2000 pound-force per square inch: 2000 × 6894.757293168 = 13789514.586336 Pa.
        /// </summary>
        public static readonly Unit tsi = UnitBuilder.Scaled(1718, "tsi", "Ton-force (short) per square inch", PaID, 13789514.586336M);
        public static readonly Unit msw = UnitBuilder.Scaled(1719, "msw", "Metre of sea water", PaID, 10000M);

        /// <summary>
        /// Pound-force per square foot, the same unit as <see cref="lb_ft2"/>.
        /// </summary>
        public static Unit psf
        {
            // Returns the lb_ft2 object itself, so both names yield one and the same unit object.
            get { return lb_ft2; }
        }

        public static Unit unknown
        {
            // Unit.unknown, which Parse gives for names that are no pressure unit.
            get { return Unit.unknown; }
        }

        /// <summary>
        /// The pressure unit with the name; unknown when the name is no pressure unit.
        /// </summary>
        public static Unit Parse(string name)
        {
            return PressureUnitCollection.Units.Parse(name);
        }

        public static Unit Parse(int value)
        {
            return PressureUnitCollection.Units.Parse(value);
        }

        public static bool TryParse(string name, out Unit result)
        {
            // Reports success through its return value instead of giving unknown; result holds the
            // unit when it returns true.
            return PressureUnitCollection.Units.TryParse(name, out result);
        }

        public static bool IsUnit(Unit unit)
        {
            // True only for units listed in PressureUnitCollection.
            return PressureUnitCollection.Units.IsUnit(unit);
        }

        public static bool IsUnit(string name)
        {
            return PressureUnitCollection.Units.IsUnit(name);
        }
    }
}
