using System;
using Selbera.Domain.Mathematics;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// A pressure range with its pressure reference (gauge, absolute, differential).
    /// </summary>
    [Serializable]
    public class PressureRangeDetailedInfo
    {
        public PressureRangeDetailedInfo()
            : this(PressureRange.Empty, PressureType.Gauge)
        {
        }

        public PressureRangeDetailedInfo(PressureRange range, PressureType type)
        {
            Range = range;
            Type = type;
        }

        public PressureRangeDetailedInfo(PressureRange range, PressureType type, Accuracy accuracy)
            : this(range, type)
        {
            Accuracy = accuracy;
        }

        /// <summary>
        /// No range.
        /// </summary>
        public static PressureRangeDetailedInfo Empty
        {
            get { return new PressureRangeDetailedInfo(); }
        }

        public PressureRange Range { get; set; }

        public PressureType Type { get; set; }

        /// <summary>
        /// The accuracy of the range.
        /// </summary>
        public Accuracy Accuracy { get; set; }
    }
}
