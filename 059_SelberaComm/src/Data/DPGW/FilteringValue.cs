using System;

namespace Selbera.Comm.Data.DPGW
{
    /// <summary>
    /// The filter (averaging) level of the gauge, 1 to 11; its number is what the OAVG command
    /// sends and reads.
    /// </summary>
    [Serializable]
    public enum FilteringValue
    {
        One = 1,
        Two = 2,
        Three = 3,
        Four = 4,
        Five = 5,
        Six = 6,
        Seven = 7,
        Eight = 8,
        Nine = 9,
        Ten = 10,
        Eleven = 11,
    }
}
