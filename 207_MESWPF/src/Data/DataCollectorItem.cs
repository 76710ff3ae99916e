using System;

namespace MES.WPF.Data
{
    /// <summary>
    /// One value of a DataCollector with the time it was added. Items compare (and sort) by
    /// value.
    /// </summary>
    [Serializable]
    public class DataCollectorItem : IComparable<DataCollectorItem>
    {
        public DataCollectorItem(double value, DateTime time)
        {
            this.Value = value;
            this.Time = time;
        }

        /// <summary>
        /// The collected value.
        /// </summary>
        public double Value { get; set; }

        /// <summary>
        /// The time the value was added.
        /// </summary>
        public DateTime Time { get; set; }

        public int CompareTo(DataCollectorItem other)
        {
            if (other == null) return 1;
            return this.Value.CompareTo(other.Value);
        }

        public static bool operator >(DataCollectorItem a, DataCollectorItem b)
        {
            return a.Value > b.Value;
        }

        public static bool operator <(DataCollectorItem a, DataCollectorItem b)
        {
            return a.Value < b.Value;
        }

        public static bool operator >=(DataCollectorItem a, DataCollectorItem b)
        {
            return a.Value >= b.Value;
        }

        public static bool operator <=(DataCollectorItem a, DataCollectorItem b)
        {
            return a.Value <= b.Value;
        }
    }
}
