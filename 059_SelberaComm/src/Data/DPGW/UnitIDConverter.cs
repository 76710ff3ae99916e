/*
 * Maps pressure units to short text codes through one shared dictionary that is built lazily. The
 * first read of UnitStringDictionary fills it under a lock and sets a volatile flag, and later
 * reads return the same instance without locking. Several units share one code, so the map
 * converts a unit to text but cannot be inverted uniquely.
 */
using System;
using System.Collections.Generic;
using Selbera.Domain.Mechanics;
using Selbera.Domain;

namespace Selbera.Comm.Data.DPGW
{
    //通用单位转化
    public static class UnitIDConverter
    {
        private static object _lock = new object();
        private static Dictionary<Selbera.Domain.Unit, String> _UnitStringDictionary;
        /// <summary>
        /// Set true only after the last Add, so a reader that skips the lock never receives a
        /// half-filled table.
        /// </summary>
        private static volatile bool _built;
        public static Dictionary<Selbera.Domain.Unit, String> UnitStringDictionary
        {
            get
            {
                if (!_built)
                {
                    lock (_lock)
                    {
                        // A thread that waited on the lock while another built the table returns
                        // that table instead of replacing it with a new instance.
                        if (_built) return _UnitStringDictionary;
                        _UnitStringDictionary = new Dictionary<Selbera.Domain.Unit, string>();
                        _UnitStringDictionary.Add(PressureUnit.kg_cm2, "KGF");
                        _UnitStringDictionary.Add(PressureUnit.inH2O, "INH2O");
                        // Variants share a code: inH2O and inH2O_4C both give "INH2O", and the
                        // mmH2O, inHg and mmHg pairs do likewise.
                        _UnitStringDictionary.Add(PressureUnit.inH2O_4C, "INH2O");
                        _UnitStringDictionary.Add(PressureUnit.mmH2O, "H2O");
                        _UnitStringDictionary.Add(PressureUnit.mmH2O_4C, "H2O");
                        _UnitStringDictionary.Add(PressureUnit.inHg, "INHG");
                        _UnitStringDictionary.Add(PressureUnit.inHg_0C, "INHG");
                        _UnitStringDictionary.Add(PressureUnit.mmHg, "HG");
                        _UnitStringDictionary.Add(PressureUnit.mmHg_0C, "HG");
                        _UnitStringDictionary.Add(PressureUnit.psi, "PSI");
                        _UnitStringDictionary.Add(PressureUnit.mbar, "MBAR");
                        _UnitStringDictionary.Add(PressureUnit.bar, "BAR");
                        _UnitStringDictionary.Add(PressureUnit.Pa, "PA");
                        _UnitStringDictionary.Add(PressureUnit.kPa, "KPA");
                        _UnitStringDictionary.Add(PressureUnit.MPa, "MPA");
                        _UnitStringDictionary.Add(PressureUnit.oz_in2, "OZF");
                        _UnitStringDictionary.Add(PressureUnit.inH2O_20C, "INH2O20C");
                        _UnitStringDictionary.Add(PressureUnit.inH2O_60F, "INH2O60F");
                        _UnitStringDictionary.Add(PressureUnit.mmH2O_20C, "H2O20C");
                        _UnitStringDictionary.Add(PressureUnit.mmH2O_15C, "H2O15C");
                        _UnitStringDictionary.Add(PressureUnit.ftH2O_60F, "FTH2O60F");
                        // ftH2O maps to the same "FTH2O4C" code as ftH2O_4C.
                        _UnitStringDictionary.Add(PressureUnit.ftH2O, "FTH2O4C");
                        _UnitStringDictionary.Add(PressureUnit.ftH2O_4C, "FTH2O4C");
                        _built = true;
                    }
                }
                // For a Unit not added above, the indexer throws KeyNotFoundException, while
                // TryGetValue returns false.
                return _UnitStringDictionary;
            }
        }
    }
}
