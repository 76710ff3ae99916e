using System;

namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// How an instrument shows dates; the number is the code its date-format command takes.
    /// </summary>
    [Serializable]
    public enum DateFormat
    {
        UnKnown = -1,
        YYYYMMDD = 0,
        MMDDYYYY = 1,
        DDMMYYYY = 2,
    }
}
