using System;

namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// A point of a pressure calibration. The gauges send the name of the point in their
    /// calibration commands (e.g. "OCF:Lively:…"), the PGC sends its place in the enum plus one
    /// (lower 1, middle 2, higher 3), so every name has a value of its own.
    /// </summary>
    [Serializable]
    public enum PressureCalItem
    {
        /// <summary>The lower point (PGC).</summary>
        lower = 0,
        /// <summary>The middle point (PGC).</summary>
        middle = 1,
        /// <summary>The upper point (PGC).</summary>
        higher = 2,
        /// <summary>No point.</summary>
        Unknown = 3,
        /// <summary>The zero (lower) point of a DPGW factory calibration.</summary>
        Lively = 4,
        /// <summary>The middle point of a DPGW factory calibration.</summary>
        Medium = 5,
        /// <summary>The full-scale point of a DPGW factory calibration.</summary>
        Full = 6,
        /// <summary>User calibration points of the CDP modules.</summary>
        User1 = 7,
        User2 = 8,
        User3 = 9,
        /// <summary>User calibration points of the DPS-EX modules.</summary>
        CalItem1 = 10,
        CalItem2 = 11,
        CalItem3 = 12,
        /// <summary>Points of the PGC2 internal module.</summary>
        ZERO_POINT = 13,
        LOW_POINT = 14,
        HIGH_POINT = 15,
        /// <summary>Points of the P26 internal module.</summary>
        Zero = 16,
        Cal1 = 17,
        Cal2 = 18,
        /// <summary>Points of the Syredex user calibration.</summary>
        Point1 = 19,
        Point2 = 20,
        SpanAdjust = 21,
        /// <summary>Points of the GalneTor calibration.</summary>
        ZERO = 22,
        REFERENCE = 23,
        BAR_BASE = 24,
        BAR_FULL = 25,
    }
}
