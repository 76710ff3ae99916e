using System;
using Selbera.Domain;

namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// One point of a gauge's temperature compensation: its index, the temperature and the upper,
    /// lower and middle values at it, in one pressure unit. Lists of points are sorted by index to
    /// be compared.
    /// </summary>
    [Serializable]
    public struct TemperatureCompensationData : IEquatable<TemperatureCompensationData>, IComparable<TemperatureCompensationData>
    {
        public TemperatureCompensationData(int index, double temperature, double upperValue, double lowerValue, double middleValue, Unit unit)
            : this()
        {
            Index = index;
            Temperature = temperature;
            UpperValue = upperValue;
            LowerValue = lowerValue;
            MiddleValue = middleValue;
            Unit = unit;
        }

        public int Index { get; set; }

        public double Temperature { get; set; }

        public double UpperValue { get; set; }

        public double LowerValue { get; set; }

        public double MiddleValue { get; set; }

        public Unit Unit { get; set; }

        /// <summary>
        /// True when a value is NaN.
        /// </summary>
        public bool IsEmpty()
        {
            return double.IsNaN(Temperature) || double.IsNaN(UpperValue) || double.IsNaN(LowerValue) || double.IsNaN(MiddleValue);
        }

        public int CompareTo(TemperatureCompensationData other)
        {
            return Index.CompareTo(other.Index);
        }

        public bool Equals(TemperatureCompensationData other)
        {
            return this == other;
        }

        public override bool Equals(object obj)
        {
            return obj is TemperatureCompensationData && this == (TemperatureCompensationData)obj;
        }

        public override int GetHashCode()
        {
            return Index.GetHashCode();
        }

        /// <summary>
        /// Same index, values equal within 1e-6 plus 0.01% (the device rounds what it stores), as
        /// <see cref="LinearCorrectionData"/> compares.
        /// </summary>
        public static bool operator ==(TemperatureCompensationData left, TemperatureCompensationData right)
        {
            return left.Index == right.Index
                && Close(left.Temperature, right.Temperature)
                && Close(left.UpperValue, right.UpperValue)
                && Close(left.LowerValue, right.LowerValue)
                && Close(left.MiddleValue, right.MiddleValue);
        }

        public static bool operator !=(TemperatureCompensationData left, TemperatureCompensationData right)
        {
            return !(left == right);
        }

        private static bool Close(double a, double b)
        {
            return Math.Abs(a - b) < (1e-6 + Math.Abs(a) * 0.0001);
        }
    }
}
