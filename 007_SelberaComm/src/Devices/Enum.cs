/*
 * Builds and caches lookup tables that turn the meter enums into the values sent to or compared
 * against the instrument: function types become SCPI function mnemonics, and voltage, resistance
 * and current range choices become their full-scale value in base units. Each table sits behind a
 * static read-only property that fills it on first access under a double-checked lock, with its
 * own lock object, volatile ready flag and backing field. The tables are independent, so reading
 * one never builds another. Every caller gets the same dictionary instance, so changes made
 * through the returned reference are seen by all later callers.
 */
using System.Collections.Generic;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// Maps each function type to the command text that selects it, for example DCV to "VOLTage"
    /// and ACV to "VOLTage:AC".
    /// </summary>
    public class FunctionInfo
    {
        static object _FunctionTypeLock = new object();
        static Dictionary<FunctionType_Fluke8588A, string> _FunctionTypeDictionary;
        /// <summary>
        /// Volatile so that a thread reading true outside the lock also sees every entry written
        /// before the flag was set.
        /// </summary>
        static volatile bool _FunctionTypeReady;
        public static Dictionary<FunctionType_Fluke8588A, string> FunctionTypeDictionary
        {
            get
            {
                // Fast path: once the table is ready, callers return without taking the lock.
                if (!_FunctionTypeReady)
                {
                    lock (_FunctionTypeLock)
                    {
                        // Re-checked inside the lock so that threads that queued while another
                        // thread built the table do not build it again or repeat an Add, which
                        // would throw on a duplicate key.
                        if (_FunctionTypeDictionary == null)
                        {
                            _FunctionTypeDictionary = new Dictionary<FunctionType_Fluke8588A, string>();
                            // Strings follow the SCPI convention where the uppercase letters are
                            // the accepted short form, so "CURRent" may also be sent as "CURR"; a
                            // colon adds a sub-node such as ":AC".
                            _FunctionTypeDictionary.Add(FunctionType_Fluke8588A.DCI, "CURRent");
                            _FunctionTypeDictionary.Add(FunctionType_Fluke8588A.ACI, "CURRent:AC");
                            _FunctionTypeDictionary.Add(FunctionType_Fluke8588A.Capacitance, "CAPacitance");
                            _FunctionTypeDictionary.Add(FunctionType_Fluke8588A.DigitizeCurrent, "DIGitize:CURRent");
                            _FunctionTypeDictionary.Add(FunctionType_Fluke8588A.DigitizeVoltage, "DIGitize:VOLTage");
                            _FunctionTypeDictionary.Add(FunctionType_Fluke8588A.Frequency, "FREQuency");
                            _FunctionTypeDictionary.Add(FunctionType_Fluke8588A.Fresistance, "FRESistance");
                            _FunctionTypeDictionary.Add(FunctionType_Fluke8588A.Period, "PERiod");
                            _FunctionTypeDictionary.Add(FunctionType_Fluke8588A.Power, "POWer");
                            _FunctionTypeDictionary.Add(FunctionType_Fluke8588A.Resistance, "RESistance");
                            // The four temperature entries share the "TEMPerature" node and differ
                            // only in the sensor sub-node.
                            _FunctionTypeDictionary.Add(FunctionType_Fluke8588A.FPRT, "TEMPerature:FRTD");
                            _FunctionTypeDictionary.Add(FunctionType_Fluke8588A.PRT, "TEMPerature:RTD");
                            _FunctionTypeDictionary.Add(FunctionType_Fluke8588A.Thermocouple, "TEMPerature:TCouple");
                            _FunctionTypeDictionary.Add(FunctionType_Fluke8588A.TRTD, "TEMPerature:TRTD");
                            _FunctionTypeDictionary.Add(FunctionType_Fluke8588A.DCV, "VOLTage");
                            _FunctionTypeDictionary.Add(FunctionType_Fluke8588A.ACV, "VOLTage:AC");
                            _FunctionTypeDictionary.Add(FunctionType_Fluke8588A.XDCI, "XCURRent");
                            _FunctionTypeDictionary.Add(FunctionType_Fluke8588A.XACI, "XCURRent:AC");
                            // Set only after the last Add, so the unlocked check never returns a
                            // half-filled table.
                            _FunctionTypeReady = true;
                        }
                    }
                }
                // Indexing with a key that is not in the table throws KeyNotFoundException;
                // TryGetValue avoids that.
                return _FunctionTypeDictionary;
            }
        }
    }

    /// <summary>
    /// Gives each range enum value its full-scale value as a double in volts, ohms or amperes,
    /// built with the same lazy, locked pattern as the function table.
    /// </summary>
    public class RangeInfo_Fluke8588A
    {
        static object _VoltageRangeLock = new object();
        static Dictionary<VoltageRange_Fluke8588A, double> _VoltageRangeDictionary;
        static volatile bool _VoltageRangeReady;
        public static Dictionary<VoltageRange_Fluke8588A, double> VoltageRangeDictionary
        {
            get
            {
                if (!_VoltageRangeReady)
                {
                    lock (_VoltageRangeLock)
                    {
                        if (_VoltageRangeDictionary == null)
                        {
                            _VoltageRangeDictionary = new Dictionary<VoltageRange_Fluke8588A, double>();
                            // The suffix converts to base units: _100mV becomes 0.1 V and _1KV
                            // becomes 1000 V.
                            _VoltageRangeDictionary.Add(VoltageRange_Fluke8588A._100mV, 0.1);
                            _VoltageRangeDictionary.Add(VoltageRange_Fluke8588A._1V, 1);
                            _VoltageRangeDictionary.Add(VoltageRange_Fluke8588A._10V, 10);
                            _VoltageRangeDictionary.Add(VoltageRange_Fluke8588A._100V, 100);
                            _VoltageRangeDictionary.Add(VoltageRange_Fluke8588A._1KV, 1000);
                            _VoltageRangeReady = true;
                        }
                    }
                }
                return _VoltageRangeDictionary;
            }
        }

        static object _ResistanceRangeLock = new object();
        static Dictionary<ResistanceRange_Fluke8588A, double> _ResistanceRangeDictionary;
        static volatile bool _ResistanceRangeReady;
        public static Dictionary<ResistanceRange_Fluke8588A, double> ResistanceRangeDictionary
        {
            get
            {
                if (!_ResistanceRangeReady)
                {
                    lock (_ResistanceRangeLock)
                    {
                        if (_ResistanceRangeDictionary == null)
                        {
                            _ResistanceRangeDictionary = new Dictionary<ResistanceRange_Fluke8588A, double>();
                            // Steps are decades from 1 ohm to 1 gigaohm, so _1Mohm maps to 1000000
                            // and _1Gohm to 1000000000, ten entries in all.
                            _ResistanceRangeDictionary.Add(ResistanceRange_Fluke8588A._1ohm, 1);
                            _ResistanceRangeDictionary.Add(ResistanceRange_Fluke8588A._10ohm, 10);
                            _ResistanceRangeDictionary.Add(ResistanceRange_Fluke8588A._100ohm, 100);
                            _ResistanceRangeDictionary.Add(ResistanceRange_Fluke8588A._1Kohm, 1000);
                            _ResistanceRangeDictionary.Add(ResistanceRange_Fluke8588A._10Kohm, 10000);
                            _ResistanceRangeDictionary.Add(ResistanceRange_Fluke8588A._100Kohm, 100000);
                            _ResistanceRangeDictionary.Add(ResistanceRange_Fluke8588A._1Mohm, 1000000);
                            _ResistanceRangeDictionary.Add(ResistanceRange_Fluke8588A._10Mohm, 10000000);
                            _ResistanceRangeDictionary.Add(ResistanceRange_Fluke8588A._100Mohm, 100000000);
                            _ResistanceRangeDictionary.Add(ResistanceRange_Fluke8588A._1Gohm, 1000000000);
                            _ResistanceRangeReady = true;
                        }
                    }
                }
                return _ResistanceRangeDictionary;
            }
        }

        static object _CurrentRangeLock = new object();
        static Dictionary<CurrentRange_Fluke8588A, double> _CurrentRangeDictionary;
        static volatile bool _CurrentRangeReady;
        public static Dictionary<CurrentRange_Fluke8588A, double> CurrentRangeDictionary
        {
            get
            {
                if (!_CurrentRangeReady)
                {
                    lock (_CurrentRangeLock)
                    {
                        if (_CurrentRangeDictionary == null)
                        {
                            _CurrentRangeDictionary = new Dictionary<CurrentRange_Fluke8588A, double>();
                            // Micro- and milliamp ranges are stored in amperes: _10μA is 0.00001 A
                            // and _1mA is 0.001 A.
                            _CurrentRangeDictionary.Add(CurrentRange_Fluke8588A._10μA, 0.00001);
                            _CurrentRangeDictionary.Add(CurrentRange_Fluke8588A._100μA, 0.0001);
                            _CurrentRangeDictionary.Add(CurrentRange_Fluke8588A._1mA, 0.001);
                            _CurrentRangeDictionary.Add(CurrentRange_Fluke8588A._10mA, 0.01);
                            _CurrentRangeDictionary.Add(CurrentRange_Fluke8588A._100mA, 0.1);
                            _CurrentRangeDictionary.Add(CurrentRange_Fluke8588A._1A, 1);
                            _CurrentRangeDictionary.Add(CurrentRange_Fluke8588A._10A, 10);
                            // The one step that breaks the decade pattern: it follows _10A
                            // directly.
                            _CurrentRangeDictionary.Add(CurrentRange_Fluke8588A._30A, 30);
                            _CurrentRangeReady = true;
                        }
                    }
                }
                // Returns the shared cached instance on every call after the first.
                return _CurrentRangeDictionary;
            }
        }
    }
}
