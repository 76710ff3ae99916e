/*
 * Defines the range and resolution choices that the Fluke8508A range methods accept, and maps each
 * range to the text appended to its command. Each map is built once, on first access, under its
 * own lock and then shared. The alias members in the range enums have the same numeric values as
 * the ranges they name, so they resolve to the same dictionary entries without being added.
 */
using System.Collections.Generic;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// _AutoRange is 0, so default(VoltageRange) selects autorange; the other ranges count up from
    /// 1.
    /// </summary>
    public enum VoltageRange
    {
        _AutoRange = 0,
        _200mV,
        _2V,
        _20V,
        _200V,
        _1KV,
        /// <summary>Same as <see cref="_200mV"/>.</summary>
        U100mV = _200mV,
        /// <summary>Same as <see cref="_2V"/>.</summary>
        U1V = _2V,
        /// <summary>Same as <see cref="_20V"/>.</summary>
        U10V = _20V,
        /// <summary>Same as <see cref="_200V"/>.</summary>
        U100V = _200V,
        /// <summary>Same as <see cref="_1KV"/>.</summary>
        U1000V = _1KV,
    }

    /// <summary>
    /// Explicit values 5 to 8. ChangeToMeasure_Voltage formats the member by name, so _7 appears in
    /// the command as RESL_7.
    /// </summary>
    public enum VoltageReslution
    {
        _5 = 5,
        _6 = 6,
        _7 = 7,
        _8 = 8,
    }

    /// <summary>
    /// After _AutoRange the ranges run from 1 to 10; an alias such as R1Kohm shares its value with
    /// _2Kohm and so uses that entry.
    /// </summary>
    public enum ResistanceRange
    {
        _AutoRange = 0,
        _2ohm,
        _20ohm,
        _200ohm,
        _2Kohm,
        _20Kohm,
        _200Kohm,
        _2Mohm,
        _20Mohm,
        _200Mohm,
        _2Gohm,
        /// <summary>Same as <see cref="_200ohm"/>.</summary>
        R100ohm = _200ohm,
        /// <summary>Same as <see cref="_2Kohm"/>.</summary>
        R1Kohm = _2Kohm,
        /// <summary>Same as <see cref="_20Kohm"/>.</summary>
        R10Kohm = _20Kohm,
        /// <summary>Same as <see cref="_200Kohm"/>.</summary>
        R100Kohm = _200Kohm,
        /// <summary>Same as <see cref="_2Mohm"/>.</summary>
        R1Mohm = _2Mohm,
        /// <summary>Same as <see cref="_20Mohm"/>.</summary>
        R10Mohm = _20Mohm,
        /// <summary>Same as <see cref="_200Mohm"/>.</summary>
        R100Mohm = _200Mohm,
    }

    public enum ResistanceReslution
    {
        _5 = 5,
        _6 = 6,
        _7 = 7,
        _8 = 8,
    }

    public enum CurrentRange
    {
        _AutoRange = 0,
        _200μA,
        _2mA,
        _20mA,
        _200mA,
        _2A,
        _20A,
        /// <summary>Same as <see cref="_200μA"/>.</summary>
        I100uA = _200μA,
        /// <summary>Same as <see cref="_2mA"/>.</summary>
        I1mA = _2mA,
        /// <summary>Same as <see cref="_20mA"/>.</summary>
        I10mA = _20mA,
        /// <summary>Same as <see cref="_200mA"/>.</summary>
        I100mA = _200mA,
        /// <summary>Same as <see cref="_2A"/>.</summary>
        I1A = _2A,
        /// <summary>Same as <see cref="_20A"/>.</summary>
        I3A = _20A,
    }

    /// <summary>
    /// Only 5 to 7 are defined here, one fewer than in the voltage and resistance resolutions.
    /// </summary>
    public enum CurrentReslution
    {
        _5 = 5,
        _6 = 6,
        _7 = 7,
    }

    /// <summary>
    /// Holds the three lazily built range-to-text maps used when range commands are built.
    /// </summary>
    public class RangeInfo
    {
        static object _VoltageRangeLock = new object();
        static object _ResistanceRangeLock = new object();
        static object _CurrentRangeLock = new object();
        /// <summary>
        /// volatile, so a thread that sees a non-null field also sees the fully filled dictionary
        /// assigned to it.
        /// </summary>
        static volatile Dictionary<VoltageRange, string> _VoltageRangeDictionary;
        static volatile Dictionary<ResistanceRange, string> _ResistanceRangeDictionary;
        static volatile Dictionary<CurrentRange, string> _CurrentRangeDictionary;

        /// <summary>
        /// Double-checked locking: the dictionary is filled in a local and only then published, so
        /// no reader gets a partly built map. Aliases must not be added, because Dictionary.Add
        /// throws ArgumentException on the duplicate key. A value that is not listed, such as a
        /// cast integer, makes the caller's indexer throw KeyNotFoundException.
        /// </summary>
        public static Dictionary<VoltageRange, string> VoltageRangeDictionary
        {
            get
            {
                if (_VoltageRangeDictionary == null)
                {
                    lock (_VoltageRangeLock)
                    {
                        if (_VoltageRangeDictionary == null)
                        {
                            var dictionary = new Dictionary<VoltageRange, string>();
                            // ChangeToMeasure_Voltage appends each entry after "DCV " exactly as
                            // stored, including its leading space or colon.
                            dictionary.Add(VoltageRange._AutoRange, ":AUTO");
                            dictionary.Add(VoltageRange._200mV, " 0.19");
                            dictionary.Add(VoltageRange._2V, " 1.9");
                            dictionary.Add(VoltageRange._20V, " 19");
                            dictionary.Add(VoltageRange._200V, " 199");
                            dictionary.Add(VoltageRange._1KV, " 999");
                            _VoltageRangeDictionary = dictionary;
                        }
                    }
                }
                return _VoltageRangeDictionary;
            }
        }
        /// <summary>
        /// Same build-once pattern; ChangeToMeasure_Resistance and ChangeToMeasure_TrueResistance
        /// both read this map.
        /// </summary>
        public static Dictionary<ResistanceRange, string> ResistanceRangeDictionary
        {
            get
            {
                if (_ResistanceRangeDictionary == null)
                {
                    lock (_ResistanceRangeLock)
                    {
                        if (_ResistanceRangeDictionary == null)
                        {
                            var dictionary = new Dictionary<ResistanceRange, string>();
                            // Entries are appended after "OHMS " or "TRUE_OHMS " exactly as
                            // stored, leading space or colon included.
                            dictionary.Add(ResistanceRange._AutoRange, ":AUTO");
                            dictionary.Add(ResistanceRange._2ohm, " 1.9");
                            dictionary.Add(ResistanceRange._20ohm, " 19");
                            dictionary.Add(ResistanceRange._200ohm, " 199");
                            dictionary.Add(ResistanceRange._2Kohm, " 1999");
                            dictionary.Add(ResistanceRange._20Kohm, " 19999");
                            dictionary.Add(ResistanceRange._200Kohm, " 199999");
                            dictionary.Add(ResistanceRange._2Mohm, " 1999999");
                            dictionary.Add(ResistanceRange._20Mohm, " 19999999");
                            dictionary.Add(ResistanceRange._200Mohm, " 199999999");
                            dictionary.Add(ResistanceRange._2Gohm, " 1999999999");
                            _ResistanceRangeDictionary = dictionary;
                        }
                    }
                }
                return _ResistanceRangeDictionary;
            }
        }
        /// <summary>
        /// Same build-once pattern; ChangeToMeasure_Current reads it.
        /// </summary>
        public static Dictionary<CurrentRange, string> CurrentRangeDictionary
        {
            get
            {
                if (_CurrentRangeDictionary == null)
                {
                    lock (_CurrentRangeLock)
                    {
                        if (_CurrentRangeDictionary == null)
                        {
                            var dictionary = new Dictionary<CurrentRange, string>();
                            // Unlike the voltage and resistance maps, these entries have no
                            // leading space, and they are appended after "DCI " exactly as stored.
                            dictionary.Add(CurrentRange._AutoRange, "AUTO");
                            dictionary.Add(CurrentRange._200μA, "0.00019");
                            dictionary.Add(CurrentRange._2mA, "0.0019");
                            dictionary.Add(CurrentRange._20mA, "0.019");
                            dictionary.Add(CurrentRange._200mA, "0.19");
                            dictionary.Add(CurrentRange._2A, "1.9");
                            dictionary.Add(CurrentRange._20A, "19");
                            _CurrentRangeDictionary = dictionary;
                        }
                    }
                }
                return _CurrentRangeDictionary;
            }
        }
    }
}
