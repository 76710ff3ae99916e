/*
 * Maps pressure units to text names and to numeric codes, and builds the reverse map from code to
 * unit. Both forward tables are built on their first read under one shared lock and are then kept.
 * Later reads skip the lock by checking a volatile ready flag. The reverse map is rebuilt from the
 * code table on every read. Several units share a text name and a code, so neither forward map is
 * one-to-one.
 */
using System;
using System.Collections.Generic;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Data.MPC
{
    /// <summary>
    /// 单位ID转换器
    /// </summary>
    public static class UnitIDConverter
    {
        private static Dictionary<Unit, String> _UnitStringDictionary;
        /// <summary>
        /// Set only after every entry has been added, so a reader that sees true on the unlocked
        /// path gets the finished table.
        /// </summary>
        private static volatile bool _UnitStringReady;
        /// <summary>
        /// 单位与单位字串集合
        /// </summary>
        public static Dictionary<Unit, String> UnitStringDictionary
        {
            get 
            {
                // Double-checked start-up: the unlocked test keeps later reads free of the lock,
                // and the second test inside the lock stops a thread that waited on it from
                // replacing a table another thread may already be reading.
                if (!_UnitStringReady)
                {
                    lock (_lock)
                    {
                        if (_UnitStringReady) return _UnitStringDictionary;
                        _UnitStringDictionary = new Dictionary<Unit, string>();
                        // Dictionary.Add needs distinct keys, but values may repeat: mmHg and
                        // mmHg_0C both map to "HG", and other pairs such as inHg and inHg_0C share
                        // a name the same way.
                        _UnitStringDictionary.Add(PressureUnit.Pa, "PA");
                        _UnitStringDictionary.Add(PressureUnit.hPa, "HPA");
                        _UnitStringDictionary.Add(PressureUnit.kPa, "KPA");
                        _UnitStringDictionary.Add(PressureUnit.MPa, "MPA");
                        _UnitStringDictionary.Add(PressureUnit.mbar, "MBAR");
                        _UnitStringDictionary.Add(PressureUnit.bar, "BAR");
                        _UnitStringDictionary.Add(PressureUnit.psi, "PSI");
                        _UnitStringDictionary.Add(PressureUnit.mmHg, "HG");
                        _UnitStringDictionary.Add(PressureUnit.mmHg_0C, "HG");
                        _UnitStringDictionary.Add(PressureUnit.cmHg_0C, "cmHg");
                        _UnitStringDictionary.Add(PressureUnit.mHg_0C, "mHg");
                        _UnitStringDictionary.Add(PressureUnit.inHg, "INHG");
                        _UnitStringDictionary.Add(PressureUnit.inHg_0C, "INHG");
                        _UnitStringDictionary.Add(PressureUnit.mmH2O, "H2O");
                        _UnitStringDictionary.Add(PressureUnit.mmH2O_4C, "H2O");
                        _UnitStringDictionary.Add(PressureUnit.inH2O, "INH2O");
                        _UnitStringDictionary.Add(PressureUnit.inH2O_4C, "INH2O");
                        _UnitStringDictionary.Add(PressureUnit.mH2O_4C, "mH2O@4C");
                        _UnitStringDictionary.Add(PressureUnit.mmH2O_20C, "mmH2O@20");
                        _UnitStringDictionary.Add(PressureUnit.cmH2O_20C, "cmH2O@20C");
                        _UnitStringDictionary.Add(PressureUnit.mH2O_20C, "mH2O@20C");
                        _UnitStringDictionary.Add(PressureUnit.kg_m2, "kgf//m2");
                        _UnitStringDictionary.Add(PressureUnit.kg_cm2, "KGF");
                        _UnitStringDictionary.Add(PressureUnit.mTorr, "mtorr");
                        _UnitStringDictionary.Add(PressureUnit.torr, "torr");
                        _UnitStringDictionary.Add(PressureUnit.atm, "atm");
                        _UnitStringDictionary.Add(PressureUnit.lb_ft2, "lb//ft2");
                        _UnitStringDictionary.Add(PressureUnit.tsi, "tsi");
                        _UnitStringReady = true;
                    }
                }

                // Once built, every read returns the same dictionary instance.
                return _UnitStringDictionary; 
            }

        }

        private static Dictionary<Unit, int> _UnitCodeDictionary;
        private static volatile bool _UnitCodeReady;
        /// <summary>
        /// 单位与单位码集合
        /// </summary>
        public static Dictionary<Unit, int> UnitCodeDictionary
        {
            get
            {
                // Uses the same pattern and the same _lock as the string table, so building one
                // table blocks building the other while it runs.
                if (!_UnitCodeReady)
                {
                    lock (_lock)
                    {
                        if (_UnitCodeReady) return _UnitCodeDictionary;
                        _UnitCodeDictionary = new Dictionary<Unit, int>();
                        // Codes repeat across unit pairs, for example mmHg and mmHg_0C both use 7,
                        // and the reverse map below has to allow for this.
                        _UnitCodeDictionary.Add(PressureUnit.Pa, 0);
                        _UnitCodeDictionary.Add(PressureUnit.hPa, 12);
                        _UnitCodeDictionary.Add(PressureUnit.kPa, 1);
                        _UnitCodeDictionary.Add(PressureUnit.MPa, 2);
                        _UnitCodeDictionary.Add(PressureUnit.mbar, 5);
                        _UnitCodeDictionary.Add(PressureUnit.bar, 4);
                        _UnitCodeDictionary.Add(PressureUnit.psi, 3);
                        _UnitCodeDictionary.Add(PressureUnit.mmHg, 7);
                        _UnitCodeDictionary.Add(PressureUnit.mmHg_0C, 7);
                        _UnitCodeDictionary.Add(PressureUnit.cmHg_0C, 102);
                        _UnitCodeDictionary.Add(PressureUnit.mHg_0C, 103);
                        _UnitCodeDictionary.Add(PressureUnit.inHg, 6);
                        _UnitCodeDictionary.Add(PressureUnit.inHg_0C, 6);
                        _UnitCodeDictionary.Add(PressureUnit.mmH2O, 9);
                        _UnitCodeDictionary.Add(PressureUnit.mmH2O_4C, 9);
                        _UnitCodeDictionary.Add(PressureUnit.inH2O, 8);
                        _UnitCodeDictionary.Add(PressureUnit.inH2O_4C, 8);
                        _UnitCodeDictionary.Add(PressureUnit.mH2O_4C, 105);
                        _UnitCodeDictionary.Add(PressureUnit.mmH2O_20C, 106);
                        _UnitCodeDictionary.Add(PressureUnit.cmH2O_20C, 107);
                        _UnitCodeDictionary.Add(PressureUnit.mH2O_20C, 108);
                        _UnitCodeDictionary.Add(PressureUnit.kg_m2, 101);
                        _UnitCodeDictionary.Add(PressureUnit.kg_cm2, 10);
                        _UnitCodeDictionary.Add(PressureUnit.mTorr, 109);
                        _UnitCodeDictionary.Add(PressureUnit.torr, 110);
                        _UnitCodeDictionary.Add(PressureUnit.atm, 111);
                        _UnitCodeDictionary.Add(PressureUnit.lb_ft2, 112);
                        _UnitCodeDictionary.Add(PressureUnit.tsi, 113);
                        // Set last, after all entries, for the same reason as _UnitStringReady.
                        _UnitCodeReady = true;
                    }
                }

                return _UnitCodeDictionary;
            }

        }

        /// <summary>
        /// 单位码与单位集合: <see cref="UnitCodeDictionary"/> read backwards. Where two units share a
        /// code (mmHg and mmHg_0C are both 7), the code gives the one listed first.
        /// </summary>
        public static Dictionary<int, Unit> CodeUnitDictionary
        {
            get
            {
                // A new dictionary is built on each read, so callers can change it without
                // touching the shared table, but each read repeats the whole walk.
                Dictionary<int, Unit> codeUnits = new Dictionary<int, Unit>();
                foreach (KeyValuePair<Unit, int> pair in UnitCodeDictionary)
                {
                    // Without this check Add would throw ArgumentException at the second unit that
                    // shares a code, such as inH2O_4C after inH2O on code 8.
                    if (!codeUnits.ContainsKey(pair.Value))
                        codeUnits.Add(pair.Value, pair.Key);
                }
                return codeUnits;
            }
        }

        #region ---私有

        /// <summary>
        /// Shared by both lazily built tables; as a static field initializer it is set before any
        /// property of this static class runs.
        /// </summary>
        private static object _lock = new object();
        #endregion
    }
}
