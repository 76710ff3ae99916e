/*
 * Maps device error reply strings of the form "ERR #n" to readable fault descriptions through one
 * shared dictionary, built on the first read of FaultDictionary. Construction uses double-checked
 * locking: a volatile ready flag lets later reads skip the lock, and the lock lets only one thread
 * fill the table. Callers look up a reply by its exact key, so "ERR #12" yields "System
 * overpressured".
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Selbera.Comm.Data.FlukePG7000
{
  public static class FaultIDConverter
  {
    #region Private Fields

    /// <summary>
    /// Shared table that stays null until the first FaultDictionary read; every caller gets this
    /// same instance, so a change made by one caller is seen by all.
    /// </summary>
    private static Dictionary<string, string> _FaultDictionary;
    /// <summary>
    /// Set only after every entry is added; volatile so a thread that reads true outside the lock
    /// also sees the fully filled dictionary.
    /// </summary>
    private static volatile bool _FaultDictionaryReady;
    private static object _lock = new object();

    #endregion Private Fields

    #region Public Properties

    public static Dictionary<string, string> FaultDictionary
    {
      get
      {
        // Once the table is ready, readers return it without taking the lock.
        if (!_FaultDictionaryReady)
        {
          lock (_lock)
          {
            // Checked again under the lock so a thread that waited here neither rebuilds the table
            // nor hits the duplicate-key exception that Add would throw.
            if (_FaultDictionary == null)
            {
              _FaultDictionary = new Dictionary<string, string>();
              // Keys compare ordinally under the default comparer, so text such as "ERR #5\r" or
              // "err #5" finds no entry.
              _FaultDictionary.Add("ERR #0", "OK");
              _FaultDictionary.Add("ERR #1", "First argument missing or out of range");
              _FaultDictionary.Add("ERR #2", "Second argument missing or out of range");
              _FaultDictionary.Add("ERR #3", "Third argument missing or out of range");
              _FaultDictionary.Add("ERR #4", "Fourth argument missing or out of range");
              _FaultDictionary.Add("ERR #5", "Fifth argument missing or out of range");
              _FaultDictionary.Add("ERR #6", "Sixth argument missing or out of range");
              _FaultDictionary.Add("ERR #7", "Seventh argument missing or out of range");
              _FaultDictionary.Add("ERR #8", "Eighth argument missing or out of range");
              _FaultDictionary.Add("ERR #9", "Unknown command");
              _FaultDictionary.Add("ERR #10", "Motorized rotation recovering from overload");
              _FaultDictionary.Add("ERR #11", "Command missing argument");
              _FaultDictionary.Add("ERR #12", "System overpressured");
              _FaultDictionary.Add("ERR #13", "External RPM or PG7000 not detected");
              _FaultDictionary.Add("ERR #14", "User unit not defined");
              _FaultDictionary.Add("ERR #15", "Range jumper setting invalid");
              _FaultDictionary.Add("ERR #16", "Element not defined");
              _FaultDictionary.Add("ERR #17", "UDD not defined");
              _FaultDictionary.Add("ERR #18", "Command not yet available");
              _FaultDictionary.Add("ERR #19", "Not available with gauge units");
              _FaultDictionary.Add("ERR #20", "Not available with vacuum reference");
              _FaultDictionary.Add("ERR #21", "Internal pointer error");
              _FaultDictionary.Add("ERR #22", "Pressure must be below 20 psia");
              _FaultDictionary.Add("ERR #23", "Option not available or installed");
              _FaultDictionary.Add("ERR #24", "Not available with isolation on");
              _FaultDictionary.Add("ERR #25", "Must be READY set");
              _FaultDictionary.Add("ERR #26", "COM port failed to initialize");
              _FaultDictionary.Add("ERR #27", "Internal device time out error");
              _FaultDictionary.Add("ERR #28", "External device time out error");
              _FaultDictionary.Add("ERR #29", "File not opened");
              _FaultDictionary.Add("ERR #30", "File end");
              // Codes 31 to 34 have no entry; indexing with such a key throws
              // KeyNotFoundException, while TryGetValue returns false.
              _FaultDictionary.Add("ERR #35", "PG7601 must first be setup for differential mode");
              _FaultDictionary.Add("ERR #36", "Mass load invalid");
              _FaultDictionary.Add("ERR #37", "External device invalid");
              _FaultDictionary.Add("ERR #38", "External device configured incorrectly");
              _FaultDictionary.Add("ERR #39", "External device reply invalid");
              _FaultDictionary.Add("ERR #40", "Not ready");
              _FaultDictionary.Add("ERR #41", "Measurement outside limits");
              _FaultDictionaryReady = true;
            }
          }
        }

        return _FaultDictionary;
      }
    }

    #endregion Public Properties
  }
}
