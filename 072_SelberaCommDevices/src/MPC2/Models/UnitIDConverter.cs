/*
 * Converts between pressure units and their display text through two static lookup tables. Each
 * table is built on first access under its own lock object. Unit-to-text maps several units onto
 * one string: the five unsuffixed water and mercury units share text with their
 * temperature-suffixed forms. Text-to-unit therefore holds fewer entries, one per distinct string.
 * Reading a key that is absent through either table's indexer throws KeyNotFoundException, so
 * callers handling device text should use TryGetValue.
 */
using System;
using System.Collections.Generic;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.MPC2.Models
{
    public class UnitIDConverter
    {
        /// <summary>
        /// Each table has its own lock, so building one never waits on the other.
        /// </summary>
        private static object _unitToStringLock = new object();

        private static object _stringToUnitLock = new object();

        private static Dictionary<Unit, string> _unitStringDictionary;

        /// <summary>
        /// 量程单位 -> 描述的字典表
        /// </summary>
        public static Dictionary<Unit, string> UnitStringDictionary
        {
            // The null test runs before the lock is taken. After the first build, reads return the
            // cached table without locking.
            get
            {
                if (_unitStringDictionary == null)
                {
                    lock (_unitToStringLock)
                    {
                        // The collection initializer throws ArgumentException if two entries share
                        // a key. Any unit added here needs a unique key, and its text should also
                        // appear in StringUnitDictionary. For example, PressureUnit.mmHg and
                        // PressureUnit.mmHg_0C both yield "mmHg@0C".
                        _unitStringDictionary = new Dictionary<Unit, string>()
                        {
                            {PressureUnit.Pa, "Pa"},
                            {PressureUnit.hPa, "hPa"},
                            {PressureUnit.kPa, "kPa"},
                            {PressureUnit.MPa, "MPa"},
                            {PressureUnit.psi, "psi"},
                            {PressureUnit.bar, "bar"},
                            {PressureUnit.mbar, "mbar"},
                            {PressureUnit.torr, "torr"},
                            {PressureUnit.kg_cm2, "kgf/cm2"},
                            {PressureUnit.inH2O, "inH2O@4C"},
                            {PressureUnit.inH2O_4C, "inH2O@4C"},
                            {PressureUnit.inH2O_20C, "inH2O@20C"},
                            {PressureUnit.mmH2O, "mmH2O@4C"},
                            {PressureUnit.mmH2O_4C, "mmH2O@4C"},
                            {PressureUnit.mmH2O_20C, "mmH2O@20C"},
                            {PressureUnit.ftH2O, "ftH2O@4C"},
                            {PressureUnit.ftH2O_4C, "ftH2O@4C"},
                            {PressureUnit.ftH2O_20C, "ftH2O@20C"},
                            {PressureUnit.inHg, "inHg@0C"},
                            {PressureUnit.inHg_0C, "inHg@0C"},
                            {PressureUnit.mmHg, "mmHg@0C"},
                            {PressureUnit.mmHg_0C, "mmHg@0C"},
                            {PressureUnit.cmHg_0C, "cmHg@0C"},
                            {PressureUnit.mHg_0C, "mHg@0C"},
                            {PressureUnit.mH2O_4C, "mH2O@4C"},
                            {PressureUnit.mH2O_20C, "mH2O@20C"},
                            {PressureUnit.cmH2O_4C, "cmH2O@4C"},
                            {PressureUnit.cmH2O_20C, "cmH2O@20C"},
                            {PressureUnit.mTorr, "mtorr"},
                            {PressureUnit.kg_m2, "kgf/m2"},
                            {PressureUnit.atm, "atm"},
                            {PressureUnit.lb_ft2, "lb/ft2"},
                            {PressureUnit.tsi, "tsi"},
                            {PressureUnit.GPa, "GPa"},
                            {PressureUnit.uPa, "uPa"},
                            {PressureUnit.g_cm2, "gf/cm2"},
                            {PressureUnit.inH2O_60F, "inH2O@60F"},
                            {PressureUnit.ftH2O_60F, "ftH2O@60F"},
                            {PressureUnit.oz_in2, "oz/in2"},
                            {PressureUnit.mPa,"mPa"},
                            {PressureUnit.psf, "psf"},
                            {Unit.Parse("msw"), "msw"}
                        };
                    }
                }
                return _unitStringDictionary;
            }
        }

        /// <summary>
        /// 量程单位的字典
        /// </summary>
        private static Dictionary<string, Unit> _stringUnitDictionary;

        /// <summary>
        /// 描述 -> 量程单位的字典表
        /// </summary>
        public static Dictionary<string, Unit> StringUnitDictionary
        {
            // Example: "inHg@0C" returns PressureUnit.inHg_0C, while "inhg@0c" is not found.
            get
            {
                if (_stringUnitDictionary == null)
                {
                    lock (_stringToUnitLock)
                    {
                        // Lookups match case exactly, so "MPa" and "mPa" stay distinct. The unit that
                        // text maps back to is always the suffixed form, such as inH2O_4C.
                        _stringUnitDictionary = new Dictionary<string, Unit>(StringComparer.Ordinal)
                        {
                            {"Pa", PressureUnit.Pa},
                            {"hPa", PressureUnit.hPa},
                            {"kPa", PressureUnit.kPa},
                            {"MPa", PressureUnit.MPa},
                            {"psi", PressureUnit.psi},
                            {"bar", PressureUnit.bar},
                            {"mbar", PressureUnit.mbar},
                            {"torr", PressureUnit.torr},
                            {"kgf/cm2", PressureUnit.kg_cm2},
                            {"inH2O@4C", PressureUnit.inH2O_4C},
                            {"inH2O@20C", PressureUnit.inH2O_20C},
                            {"mmH2O@4C", PressureUnit.mmH2O_4C},
                            {"mmH2O@20C", PressureUnit.mmH2O_20C},
                            {"ftH2O@4C", PressureUnit.ftH2O_4C},
                            {"ftH2O@20C", PressureUnit.ftH2O_20C},
                            {"inHg@0C", PressureUnit.inHg_0C},
                            {"mmHg@0C", PressureUnit.mmHg_0C},
                            {"cmHg@0C", PressureUnit.cmHg_0C},
                            {"mHg@0C", PressureUnit.mHg_0C},
                            {"mH2O@4C", PressureUnit.mH2O_4C},
                            {"mH2O@20C", PressureUnit.mH2O_20C},
                            {"cmH2O@4C", PressureUnit.cmH2O_4C},
                            {"cmH2O@20C", PressureUnit.cmH2O_20C},
                            {"mtorr", PressureUnit.mTorr},
                            {"kgf/m2", PressureUnit.kg_m2},
                            {"atm", PressureUnit.atm},
                            {"lb/ft2", PressureUnit.lb_ft2},
                            {"tsi", PressureUnit.tsi},
                            {"GPa", PressureUnit.GPa},
                            {"uPa", PressureUnit.uPa},
                            {"gf/cm2", PressureUnit.g_cm2},
                            {"inH2O@60F", PressureUnit.inH2O_60F},
                            {"ftH2O@60F", PressureUnit.ftH2O_60F},
                            {"oz/in2", PressureUnit.oz_in2},
                            {"mPa", PressureUnit.mPa},
                            {"psf", PressureUnit.psf},
                            {"msw", Unit.Parse("msw")}
                        };
                    }
                }
                // mPa and MPa are separate entries, found by their exact text.
                return _stringUnitDictionary;
            }
        }
    }
}
