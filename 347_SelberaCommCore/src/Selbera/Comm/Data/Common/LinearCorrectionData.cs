using System;
using Selbera.Domain;

namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// One point of a gauge's linear correction: its index (from 1) and the standard and measured
    /// values in one unit. Lists of points are sorted by index to be compared.
    /// </summary>
    [Serializable]
    public struct LinearCorrectionData : IEquatable<LinearCorrectionData>, IComparable<LinearCorrectionData>
    {
        public LinearCorrectionData(int index, double standardValue, double measureValue, Unit unit)
            : this()
        {
            Index = index;
            StandardValue = standardValue;
            MeasureValue = measureValue;
            Unit = unit;
        }

        public int Index { get; set; }

        public double StandardValue { get; set; }

        public double MeasureValue { get; set; }

        public Unit Unit { get; set; }

        /// <summary>
        /// True when a value is NaN or the unit is not set.
        /// </summary>
        public bool IsEmpty()
        {
            return double.IsNaN(StandardValue) || double.IsNaN(MeasureValue) || Unit.IsEmpty(Unit);
        }

        public int CompareTo(LinearCorrectionData other)
        {
            return Index.CompareTo(other.Index);
        }

        /// <summary>
        /// Same index and unit, values equal within 1e-6 plus 0.01% (the device rounds what it
        /// stores).
        /// </summary>
        public bool Equals(LinearCorrectionData other)
        {
            return this == other;
        }

        public override bool Equals(object obj)
        {
            return obj is LinearCorrectionData && this == (LinearCorrectionData)obj;
        }

        public override int GetHashCode()
        {
            return Index.GetHashCode();
        }

        public static bool operator ==(LinearCorrectionData left, LinearCorrectionData right)
        {
            return left.Index == right.Index
                && left.Unit == right.Unit
                && Math.Abs(left.StandardValue - right.StandardValue) < (1e-6 + Math.Abs(left.StandardValue) * 0.0001)
                && Math.Abs(left.MeasureValue - right.MeasureValue) < (1e-6 + Math.Abs(left.MeasureValue) * 0.0001);
        }

        public static bool operator !=(LinearCorrectionData left, LinearCorrectionData right)
        {
            return !(left == right);
        }

        public override string ToString()
        {
            return string.Format("Index:{0}, STD:{1}, MEA:{2} {3}", Index, StandardValue, MeasureValue, Unit);
        }
    }
}
