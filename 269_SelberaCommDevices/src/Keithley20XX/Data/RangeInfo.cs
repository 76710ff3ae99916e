/*
 * Maps each voltage, resistance and current range value to a command text fragment, held in three
 * static dictionaries built on first read. Each table has its own lock object and volatile ready
 * flag, so the three fill independently and at most once. Auto range maps to ":AUTO ON". Every
 * fixed range maps to a space followed by its full-scale value in base units, so 10 mA becomes "
 * 0.01". Alias members share their base member's value, so they find the same entry.
 */
using System.Collections.Generic;

namespace Selbera.Comm.Devices.Keithley20XX.Data
{
    /// <summary>
    /// RangeInfo是一个类，称作范围信息，提供各测量范围对应的命令片段
    /// </summary>
    public class RangeInfo
    {
        #region 电压范围词典
        /// <summary>
        /// Guards only the first build of the voltage table; the other two tables use their own
        /// locks.
        /// </summary>
        private static object _VoltageRangeLock = new object();
        private static Dictionary<VoltageRange, string> _VoltageRangeDictionary;
        /// <summary>
        /// Volatile so that a thread reading true on the fast path also sees the dictionary's
        /// filled entries; it is set only after the last Add.
        /// </summary>
        private static volatile bool _VoltageRangeReady;
        public static Dictionary<VoltageRange, string> VoltageRangeDictionary
        {
            get
            {
                // The outer check skips the lock once the table is filled; the inner check stops
                // a second thread that waited on the lock from building it again.
                if (!_VoltageRangeReady)
                { 
                    lock(_VoltageRangeLock)
                    {
                        if (_VoltageRangeDictionary == null)
                        {
                            // The field is non-null before filling finishes, but any reader that
                            // saw the flag false waits on the lock, so none gets a half-filled
                            // table.
                            _VoltageRangeDictionary = new Dictionary<VoltageRange, string>();
                            _VoltageRangeDictionary.Add(VoltageRange._AutoRange, ":AUTO ON");
                            // Values are in volts: _100mV becomes " 0.1", and the leading space
                            // separates the number from the text it is appended to.
                            _VoltageRangeDictionary.Add(VoltageRange._100mV, " 0.1");
                            _VoltageRangeDictionary.Add(VoltageRange._1V, " 1.0");
                            _VoltageRangeDictionary.Add(VoltageRange._10V, " 10");
                            _VoltageRangeDictionary.Add(VoltageRange._100V, " 100");
                            _VoltageRangeDictionary.Add(VoltageRange._1000V, " 1000");
                            // Setting the flag last stops later readers from skipping the lock
                            // before all entries exist.
                            _VoltageRangeReady = true;
                        }
                    }
                }
                // Every declared VoltageRange member, aliases included, has a key here; an integer
                // cast outside 0 to 5 would not.
                return _VoltageRangeDictionary;
            }
        }
        #endregion

        #region 电阻范围词典
        private static object _ResistanceRangeLock = new object();
        private static Dictionary<ResistanceRange, string> _ResistanceRangeDictionary;
        private static volatile bool _ResistanceRangeReady;
        public static Dictionary<ResistanceRange, string> ResistanceRangeDictionary
        {
            get
            {
                if (!_ResistanceRangeReady)
                {
                    lock (_ResistanceRangeLock)
                    {
                        if (_ResistanceRangeDictionary == null)
                        {
                            _ResistanceRangeDictionary = new Dictionary<ResistanceRange, string>();
                            _ResistanceRangeDictionary.Add(ResistanceRange._AutoRange, ":AUTO ON");
                            // Values are in ohms: _1Kohm gives " 1000" and _100Mohm gives "
                            // 100000000".
                            _ResistanceRangeDictionary.Add(ResistanceRange._100ohm, " 100");
                            _ResistanceRangeDictionary.Add(ResistanceRange._1Kohm, " 1000");
                            _ResistanceRangeDictionary.Add(ResistanceRange._10Kohm, " 10000");
                            _ResistanceRangeDictionary.Add(ResistanceRange._100Kohm, " 100000");
                            _ResistanceRangeDictionary.Add(ResistanceRange._1Mohm, " 1000000");
                            _ResistanceRangeDictionary.Add(ResistanceRange._10Mohm, " 10000000");
                            _ResistanceRangeDictionary.Add(ResistanceRange._100Mohm, " 100000000");
                            _ResistanceRangeReady = true;
                        }
                    }
                }
                // Keys cover values 0 to 7, the eight base members of ResistanceRange.
                return _ResistanceRangeDictionary;
            }
        }
        #endregion

        #region 电流范围词典
        private static object _CurrentRangeLock = new object();
        private static Dictionary<CurrentRange, string> _CurrentRangeDictionary;
        private static volatile bool _CurrentRangeReady;
        public static Dictionary<CurrentRange, string> CurrentRangeDictionary
        {
            get
            {
                if (!_CurrentRangeReady)
                {
                    lock (_CurrentRangeLock)
                    {
                        if (_CurrentRangeDictionary == null)
                        {
                            _CurrentRangeDictionary = new Dictionary<CurrentRange, string>();
                            _CurrentRangeDictionary.Add(CurrentRange._AutoRange, ":AUTO ON");
                            // Values are in amperes: _10mA gives " 0.01" and _3A gives " 3".
                            _CurrentRangeDictionary.Add(CurrentRange._10mA, " 0.01");
                            _CurrentRangeDictionary.Add(CurrentRange._100mA, " 0.1");
                            _CurrentRangeDictionary.Add(CurrentRange._1A, " 1");
                            _CurrentRangeDictionary.Add(CurrentRange._3A, " 3");
                            _CurrentRangeReady = true;
                        }
                    }
                }
                // Uses the same lazy build as the voltage table, guarded by _CurrentRangeLock.
                return _CurrentRangeDictionary;
            }
        }
        #endregion
    }
}
