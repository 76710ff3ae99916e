/*
 * Builds static lookup tables for a device protocol: fault codes (as text) to message strings, and
 * pressure unit codes to Unit values and back. Each table is built once, on its first read, while
 * holding a lock. After that, a volatile ready flag lets every later read return the finished
 * table without locking. Every read returns the same shared dictionary instance. The two unit
 * tables share one lock object, and the fault table has its own.
 */
using System.Collections.Generic;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Data.MensorCPC
{
    /// <summary>
    /// Fault codes are stored as their decimal text, and string keys compare ordinally, so a lookup
    /// must use exactly this form, e.g. "-113", not "-0113" or "+600".
    /// </summary>
    public static class FaultIDConverter
    {
        /// <summary>
        /// Guards only the first build of the fault table; it is a separate object from the lock in
        /// UnitIDConverter.
        /// </summary>
        private static object _lock = new object();

        private static Dictionary<string, string> _FaultDictionary;
        /// <summary>
        /// Volatile so that a reader who sees true also sees every entry added before it was set,
        /// which lets the getter skip the lock.
        /// </summary>
        private static volatile bool _FaultDictionaryReady;

        public static Dictionary<string, string> FaultDictionary
        {
            get
            {
                // Fast path: once the first build has finished, reads return at once without
                // taking the lock.
                if (!_FaultDictionaryReady)
                {
                    lock (_lock)
                    {
                        // Second check inside the lock: a thread that waited while another thread
                        // built the table finds it non-null and does not build it again.
                        if (_FaultDictionary == null)
                        {
                            _FaultDictionary = new Dictionary<string, string>();
                            // Add throws ArgumentException on a duplicate key, so each code may
                            // appear only once. Message texts may repeat, as they do for -104 and
                            // -109.
                            _FaultDictionary.Add("0", "No error");
                            _FaultDictionary.Add("-101", "Undefined character");
                            _FaultDictionary.Add("-102", "Syntax error");
                            _FaultDictionary.Add("-103", "Undefined separator");
                            _FaultDictionary.Add("-104", "Parameter data type error");
                            _FaultDictionary.Add("-109", "Parameter data type error");
                            _FaultDictionary.Add("-110", "Undefined header");
                            _FaultDictionary.Add("-113", "Undefined command");
                            _FaultDictionary.Add("-114", "Parameter out of range");
                            _FaultDictionary.Add("-313", "Calibration data not found");
                            _FaultDictionary.Add("-315", "Configuration data not found");
                            _FaultDictionary.Add("-350", "Errorqueue overflow");
                            _FaultDictionary.Add("-410", "Query interrupted");
                            _FaultDictionary.Add("-500", "Regulator error message");
                            _FaultDictionary.Add("600", "Default configuration not found");
                            _FaultDictionary.Add("601", "Calibration mode active! Deactivate before setting C0..C3");
                            _FaultDictionary.Add("602", "Sensor not available");
                            _FaultDictionary.Add("701", "DCS instance not available");
                            _FaultDictionary.Add("702", "Create DCS instance failed");
                            _FaultDictionary.Add("703", "DCS still active");
                            _FaultDictionary.Add("704", "Command currently not allowed");
                            _FaultDictionary.Add("999", "General purpose error message");
                            // Set only after all Adds, so a reader on the lock-free path never
                            // receives a partly filled table.
                            _FaultDictionaryReady = true;
                        }
                    }
                }
                return _FaultDictionary;
            }
        }
    }


    /// <summary>
    /// Holds two tables that must stay exact inverses. Code "3" maps to PressureUnit.psi, and psi
    /// maps back to "3". A unit added to one table needs the matching entry in the other.
    /// </summary>
    public class UnitIDConverter
    {
        /// <summary>
        /// One lock guards both unit tables, so a first read of one table waits while the other is
        /// being built.
        /// </summary>
        private static object _lock = new object();

        private static Dictionary<string, Unit> _CodeUnitDictionary;
        private static volatile bool _CodeUnitDictionaryReady;

        public static Dictionary<string, Unit> CodeUnitDictionary
        {
            get
            {
                if (!_CodeUnitDictionaryReady)
                {
                    lock (_lock)
                    {
                        if (_CodeUnitDictionary == null)
                        {
                            // Codes run from "0" to "16" with no gaps, one per unit. Like the
                            // fault codes, they are matched as exact text, so "03" is not found.
                            _CodeUnitDictionary = new Dictionary<string, Unit>();
                            _CodeUnitDictionary.Add("0", PressureUnit.bar);
                            _CodeUnitDictionary.Add("1", PressureUnit.mbar);
                            _CodeUnitDictionary.Add("2", PressureUnit.Pa);
                            _CodeUnitDictionary.Add("3", PressureUnit.psi);
                            _CodeUnitDictionary.Add("4", PressureUnit.atm);
                            _CodeUnitDictionary.Add("5", PressureUnit.kg_cm2);
                            _CodeUnitDictionary.Add("6", PressureUnit.lb_ft2);
                            _CodeUnitDictionary.Add("7", PressureUnit.kPa);
                            _CodeUnitDictionary.Add("8", PressureUnit.cmH2O_4C);
                            _CodeUnitDictionary.Add("9", PressureUnit.inH2O_4C);
                            _CodeUnitDictionary.Add("10", PressureUnit.inH2O_20C);
                            _CodeUnitDictionary.Add("11", PressureUnit.inH2O_60F);
                            _CodeUnitDictionary.Add("12", PressureUnit.ftH2O_4C);
                            _CodeUnitDictionary.Add("13", PressureUnit.mHg_0C);
                            _CodeUnitDictionary.Add("14", PressureUnit.cmHg_0C);
                            _CodeUnitDictionary.Add("15", PressureUnit.inHg_0C);
                            _CodeUnitDictionary.Add("16", PressureUnit.inHg);
                            _CodeUnitDictionaryReady = true;
                        }
                    }
                }
                // Returns the shared instance, so every caller sees the same dictionary object.
                return _CodeUnitDictionary;
            }
        }

        /// <summary>
        /// Reverse table keyed by Unit, so lookups depend on how Unit compares for equality and
        /// hashing.
        /// </summary>
        private static Dictionary<Unit, string> _UnitCodeDictionary;
        private static volatile bool _UnitCodeDictionaryReady;

        public static Dictionary<Unit, string> UnitCodeDictionary
        {
            get
            {
                if (!_UnitCodeDictionaryReady)
                {
                    lock (_lock)
                    {
                        // Uses the same double-checked build as CodeUnitDictionary but has its own
                        // ready flag, so each table is built only when it is first read.
                        if (_UnitCodeDictionary == null)
                        {
                            _UnitCodeDictionary = new Dictionary<Unit, string>();
                            _UnitCodeDictionary.Add(PressureUnit.bar, "0");
                            _UnitCodeDictionary.Add(PressureUnit.mbar, "1");
                            _UnitCodeDictionary.Add(PressureUnit.Pa, "2");
                            _UnitCodeDictionary.Add(PressureUnit.psi, "3");
                            _UnitCodeDictionary.Add(PressureUnit.atm, "4");
                            _UnitCodeDictionary.Add(PressureUnit.kg_cm2, "5");
                            _UnitCodeDictionary.Add(PressureUnit.lb_ft2, "6");
                            _UnitCodeDictionary.Add(PressureUnit.kPa, "7");
                            _UnitCodeDictionary.Add(PressureUnit.cmH2O_4C, "8");
                            _UnitCodeDictionary.Add(PressureUnit.inH2O_4C, "9");
                            _UnitCodeDictionary.Add(PressureUnit.inH2O_20C, "10");
                            _UnitCodeDictionary.Add(PressureUnit.inH2O_60F, "11");
                            _UnitCodeDictionary.Add(PressureUnit.ftH2O_4C, "12");
                            _UnitCodeDictionary.Add(PressureUnit.mHg_0C, "13");
                            _UnitCodeDictionary.Add(PressureUnit.cmHg_0C, "14");
                            _UnitCodeDictionary.Add(PressureUnit.inHg_0C, "15");
                            _UnitCodeDictionary.Add(PressureUnit.inHg, "16");
                            _UnitCodeDictionaryReady = true;
                        }
                    }
                }
                return _UnitCodeDictionary;
            }
        }
    }
}
