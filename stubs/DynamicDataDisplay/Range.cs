// Stand-in for DynamicDataDisplay's Range<T> and DisplayRange: a closed interval of values (a
// chart's horizontal or vertical extent).
using System;

namespace Microsoft.Research.DynamicDataDisplay.Charts
{
    /// <summary>
    /// The values from Min to Max.
    /// </summary>
    [Serializable]
    public struct Range<T> : IEquatable<Range<T>> where T : IComparable<T>
    {
        public Range(T min, T max)
        {
            Min = min;
            Max = max;
        }

        public T Min { get; }

        public T Max { get; }

        public bool Equals(Range<T> other)
        {
            return Min.CompareTo(other.Min) == 0 && Max.CompareTo(other.Max) == 0;
        }

        public override bool Equals(object obj)
        {
            return obj is Range<T> && Equals((Range<T>)obj);
        }

        public override int GetHashCode()
        {
            return (Min == null ? 0 : Min.GetHashCode()) ^ (Max == null ? 0 : Max.GetHashCode());
        }

        public override string ToString()
        {
            return string.Format("[{0}, {1}]", Min, Max);
        }
    }
}

namespace Microsoft.Research.DynamicDataDisplay
{
    /// <summary>
    /// The data values an axis shows, from Start to End.
    /// </summary>
    public class DisplayRange
    {
        public DisplayRange(double start, double end)
        {
            Start = start;
            End = end;
        }

        public double Start { get; }

        public double End { get; }

        internal double Low
        {
            get { return Math.Min(Start, End); }
        }

        internal double High
        {
            get { return Math.Max(Start, End); }
        }
    }
}
