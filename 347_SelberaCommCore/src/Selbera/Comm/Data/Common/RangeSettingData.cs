using System;
using Selbera.Domain;
using Selbera.Domain.Electricity;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// A gauge's range setting: the pressure range and the electrical (voltage) range it maps to.
    /// </summary>
    [Serializable]
    public struct RangeSettingData : IEquatable<RangeSettingData>
    {
        /// <summary>
        /// No setting: both ranges empty.
        /// </summary>
        public static readonly RangeSettingData Empty = new RangeSettingData(PressureRange.Empty, VoltageRange.Empty);

        public RangeSettingData(PressureRange pRange, VoltageRange eRange)
            : this()
        {
            PRange = pRange;
            ERange = eRange;
        }

        public PressureRange PRange { get; set; }

        public VoltageRange ERange { get; set; }

        /// <summary>
        /// True when either range is missing or empty.
        /// </summary>
        public bool IsEmpty()
        {
            return PhysicalQuantityRange.IsEmpty(PRange) || PhysicalQuantityRange.IsEmpty(ERange);
        }

        public bool Equals(RangeSettingData other)
        {
            return this == other;
        }

        public override bool Equals(object obj)
        {
            return obj is RangeSettingData && this == (RangeSettingData)obj;
        }

        public override int GetHashCode()
        {
            return (PRange == null ? 0 : PRange.GetHashCode()) ^ (ERange == null ? 0 : ERange.GetHashCode());
        }

        /// <summary>
        /// Both ranges equal.
        /// </summary>
        public static bool operator ==(RangeSettingData left, RangeSettingData right)
        {
            return left.PRange == right.PRange && left.ERange == right.ERange;
        }

        public static bool operator !=(RangeSettingData left, RangeSettingData right)
        {
            return !(left == right);
        }
    }
}
