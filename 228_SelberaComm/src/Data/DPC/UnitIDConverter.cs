/*
 * Lazily builds and caches two lookup tables from unit objects to integer codes, one for pressure
 * and one for temperature. Each table is built on first access under a lock, with a second check
 * of a volatile flag inside it. The flag is set only after the table is filled. Both properties
 * return the same shared, mutable dictionary instance on every call.
 */
using System.Collections.Generic;
using Selbera.Domain;
using Selbera.Domain.Mechanics;
using Selbera.Domain.Thermology;

namespace Selbera.Comm.Data.DPC
{
    public static class UnitIDConverter
    {
        /// <summary>
        /// One lock serves both tables, so building one table briefly blocks a first access to the
        /// other.
        /// </summary>
        private static object _lock = new object();

        private static Dictionary<Unit, int> _UnitCodeDictionary_Pressure;
        /// <summary>
        /// Volatile makes a true flag seen by one thread also expose the finished table to other
        /// threads, so the outer check can skip the lock.
        /// </summary>
        private static volatile bool _PressureReady;
        public static Dictionary<Unit, int> UnitCodeDictionary_Pressure
        {
            get
            {
                if (!_PressureReady)
                {
                    lock (_lock)
                    {
                        if (!_PressureReady)
                        {
                            // The table counts as built only once the last entry is added, so a
                            // thread passing the outer check never sees a partly filled table.
                            _UnitCodeDictionary_Pressure = new Dictionary<Unit, int>();
                            _UnitCodeDictionary_Pressure.Add(PressureUnit.Pa, 0);
                            _UnitCodeDictionary_Pressure.Add(PressureUnit.kPa, 1);
                            _UnitCodeDictionary_Pressure.Add(PressureUnit.MPa, 2);
                            _UnitCodeDictionary_Pressure.Add(PressureUnit.psi, 3);
                            _UnitCodeDictionary_Pressure.Add(PressureUnit.bar, 4);
                            _UnitCodeDictionary_Pressure.Add(PressureUnit.mbar, 5);
                            _UnitCodeDictionary_Pressure.Add(PressureUnit.inHg, 6);
                            // Variant units share the code of their base unit (inHg and inHg_0C
                            // both give 6). Lookups by unit work, but a code does not identify a
                            // single unit.
                            _UnitCodeDictionary_Pressure.Add(PressureUnit.inHg_0C, 6);
                            _UnitCodeDictionary_Pressure.Add(PressureUnit.mmHg, 7);
                            _UnitCodeDictionary_Pressure.Add(PressureUnit.mmHg_0C, 7);
                            _UnitCodeDictionary_Pressure.Add(PressureUnit.inH2O, 8);
                            _UnitCodeDictionary_Pressure.Add(PressureUnit.inH2O_4C, 8);
                            _UnitCodeDictionary_Pressure.Add(PressureUnit.mmH2O, 9);
                            _UnitCodeDictionary_Pressure.Add(PressureUnit.mmH2O_4C, 9);
                            // The highest pressure code is 10, giving 11 distinct codes from 15
                            // entries.
                            _UnitCodeDictionary_Pressure.Add(PressureUnit.kg_cm2, 10);
                            _PressureReady = true;
                        }
                    }
                }
                return _UnitCodeDictionary_Pressure;
            }
        }

        private static Dictionary<Unit, int> _UnitCodeDictionary_Temperature;
        private static volatile bool _TemperatureReady;
        public static Dictionary<Unit, int> UnitCodeDictionary_Temperature
        {
            get
            {
                if (!_TemperatureReady)
                {
                    lock (_lock)
                    {
                        if (!_TemperatureReady)
                        {
                            // Codes here are C 0, F 1, K 2, a separate numbering from the pressure
                            // table's.
                            _UnitCodeDictionary_Temperature = new Dictionary<Unit, int>();
                            _UnitCodeDictionary_Temperature.Add(TemperatureUnit.C, 0);
                            _UnitCodeDictionary_Temperature.Add(TemperatureUnit.F, 1);
                            _UnitCodeDictionary_Temperature.Add(TemperatureUnit.K, 2);
                            _TemperatureReady = true;
                        }
                    }
                }
                return _UnitCodeDictionary_Temperature;
            }
        }
    }


}
