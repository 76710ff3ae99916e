/*
 * Keeps one process-wide table that maps fault codes, held as signed text such as "-222" or "201",
 * to readable messages. The table is built lazily on the first read of FaultDictionary. That read
 * takes a lock and re-checks inside it, so only one thread fills the table. Later reads see the
 * volatile ready flag and return without locking. Every caller gets the same mutable Dictionary,
 * so any change a caller makes is seen by all others.
 */
using System;
using System.Collections.Generic;

namespace Selbera.Comm.Data.PACE
{
    public static class FaultIDConverter
    {
        /// <summary>
        /// Serialises the one-time build so that two first readers never both fill the table; Add
        /// would throw on the second thread's duplicate keys.
        /// </summary>
        private static object _lock = new object();

        /// <summary>
        /// Keys include the sign as text, so an integer code must be formatted first, e.g. -222
        /// becomes "-222". The field is null until the first read of the property.
        /// </summary>
        private static Dictionary<string, string> _FaultDictionary;
        /// <summary>
        /// Volatile so that a thread seeing true also sees every entry written before it; it is set
        /// only after the last Add.
        /// </summary>
        private static volatile bool _FaultDictionaryReady;

        public static Dictionary<string, string> FaultDictionary
        {
            get
            {
                // Fast path: once the table is ready, reads take no lock.
                if (!_FaultDictionaryReady)
                {
                    lock (_lock)
                    {
                        // Second check under the lock: a thread that waited while another thread
                        // built the table finds it non-null and skips rebuilding.
                        if (_FaultDictionary == null)
                        {
                            // Add throws ArgumentException on a duplicate key, so any new entry
                            // must use a code not already listed.
                            _FaultDictionary = new Dictionary<string, string>();
                            _FaultDictionary.Add("-102", "Syntax error");
                            _FaultDictionary.Add("-104", "Data type error");
                            _FaultDictionary.Add("-108", "Parameter not allowed");
                            _FaultDictionary.Add("-109", "Missing parameter");
                            _FaultDictionary.Add("-110", "Command Header Error");
                            _FaultDictionary.Add("-111", "Header Separator Error");
                            _FaultDictionary.Add("-112", "Program mnemonic too long");
                            _FaultDictionary.Add("-113", "Undefined header");
                            _FaultDictionary.Add("-114", "Header suffix out of range");
                            _FaultDictionary.Add("-120", "Numeric data error");
                            _FaultDictionary.Add("-121", "Invalid character in number");
                            _FaultDictionary.Add("-123", "Exponent too large");
                            _FaultDictionary.Add("-124", "Too many digits");
                            _FaultDictionary.Add("-128", "Numeric data not allowed");
                            _FaultDictionary.Add("-130", "Suffix error");
                            _FaultDictionary.Add("-131", "Invalid suffix");
                            _FaultDictionary.Add("-134", "Suffix too long");
                            _FaultDictionary.Add("-138", "Suffix not allowed");
                            _FaultDictionary.Add("-140", "Character data error");
                            _FaultDictionary.Add("-141", "Invalid character data");
                            _FaultDictionary.Add("-144", "Character data too long");
                            _FaultDictionary.Add("-148", "Character data not allowed");
                            _FaultDictionary.Add("-150", "String data error");
                            _FaultDictionary.Add("-151", "Invalid string data");
                            _FaultDictionary.Add("-158", "String data not allowed");
                            _FaultDictionary.Add("-200", "Execution error");
                            _FaultDictionary.Add("-201", "Invalid while in local");
                            _FaultDictionary.Add("-202", "Settings lost due to rtl");
                            _FaultDictionary.Add("-203", "Command protected");
                            _FaultDictionary.Add("-220", "Parameter error");
                            _FaultDictionary.Add("-222", "Data out of range");
                            _FaultDictionary.Add("-223", "Too much data");
                            _FaultDictionary.Add("-224", "Illegal parameter value");
                            _FaultDictionary.Add("-240", "Hardware error");
                            _FaultDictionary.Add("-241", "Hardware missing");
                            _FaultDictionary.Add("-310", "System error");
                            _FaultDictionary.Add("-350", "Queue overflow");
                            _FaultDictionary.Add("-400", "Query error");
                            // Positive codes are separate keys from the negative ones, so "201"
                            // and "-201" give different messages.
                            _FaultDictionary.Add("201", "Query only");
                            _FaultDictionary.Add("202", "No query allowed");
                            _FaultDictionary.Add("203", "Parameter(s) not expected");
                            _FaultDictionary.Add("207", "Enumerated value not in union");
                            _FaultDictionary.Add("208", "Illegal number of parameters");
                            _FaultDictionary.Add("210", "Run out of memory handle");
                            _FaultDictionary.Add("211", "Unit not matched");
                            _FaultDictionary.Add("212", "Unit not required");
                            // Set only after all entries are added, so the lock-free path never
                            // hands out a partly filled table.
                            _FaultDictionaryReady = true;
                        }
                    }
                }

                // Returns the shared instance itself, not a copy.
                return _FaultDictionary;
            }
        }
    }
}
