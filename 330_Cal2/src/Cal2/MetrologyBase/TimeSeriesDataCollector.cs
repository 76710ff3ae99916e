/*
 * Keeps the samples that fall within a sliding time window of LimitTimeCapacity and recomputes
 * Max, Min, Middle and Average after each Add, using the sample times the caller supplies. A gap
 * between consecutive samples longer than the window discards everything collected so far, so the
 * statistics never bridge an interruption. IsFull reports when the stored samples span the whole
 * window. DataCollectorItem, the timestamped value both collectors store, orders by value only for
 * comparison and sorting.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace Cal2.MetrologyBase
{
    /// <summary>
    /// 依据时间间隔计算结果
    /// </summary>
    [Serializable]
    public class TimeSeriesDataCollector
    {
        /// <summary>
        /// 数据队列
        /// </summary>
        public List<DataCollectorItem> DataList
        {
            get { return _dataList; }
            private set { _dataList = value; }
        }

        /// <summary>
        /// 10s
        /// </summary>
        public TimeSpan LimitTimeCapacity
        {
            get { return _limitTimeCapacity; }
            private set { _limitTimeCapacity = value; }
        }

        /// <summary>
        /// 最大值
        /// </summary>
        public double Max
        {
            get { return _max; }
            private set { _max = value; }
        }

        /// <summary>
        /// 中位数
        /// </summary>
        public double Middle
        {
            get { return _middle; }
            private set { _middle = value; }
        }

        /// <summary>
        /// 最小值
        /// </summary>
        public double Min
        {
            get { return _min; }
            private set { _min = value; }
        }

        /// <summary>
        /// 平均数
        /// </summary>
        public double Average
        {
            get { return _average; }
            private set { _average = value; }
        }

        /// <summary>
        /// 已采集时间
        /// </summary>
        public TimeSpan CurrentTimeCapacity
        {
            get { return _currentTimeCapacity; }
            private set { _currentTimeCapacity = value; }
        }

        private List<DataCollectorItem> _dataList = new List<DataCollectorItem>();
        private TimeSpan _limitTimeCapacity = TimeSpan.FromSeconds(10);
        /// <summary>
        /// Time of the previous accepted sample; DateTime.MinValue marks that none has arrived yet.
        /// </summary>
        private DateTime _lastAddTime = DateTime.MinValue;

        private double _max = double.NaN;
        private double _middle = double.NaN;
        private double _min = double.NaN;
        private double _average = double.NaN;
        private TimeSpan _currentTimeCapacity = TimeSpan.FromSeconds(0);

        public TimeSeriesDataCollector(TimeSpan limitTimeCapacity)
        {
            _limitTimeCapacity = limitTimeCapacity;
        }


        /// <summary>
        /// 添加一个采样
        /// </summary>
        /// <param name="value">采样的值</param>
        /// <param name="dateTime">采样时间</param>
        public void Add(double value, DateTime dateTime)
        {
            // NaN不进入队列
            if (double.IsNaN(value))
                return;

            DataCollectorItem item;
            // The first sample only records its time as the reference for the gap check.
            if (_lastAddTime == DateTime.MinValue)
            {
                _lastAddTime = dateTime;
            }
            else
            {
                TimeSpan timeSpan = dateTime - _lastAddTime;
                // Example with a 10 s window: samples at 0 s and 25 s are 25 s apart, so the list
                // is cleared and the 25 s sample starts a new series.
                if (timeSpan > _limitTimeCapacity)
                {
                    Clear();
                    // This sample becomes the reference time for the next gap check.
                    _lastAddTime = dateTime;
                }
                else
                {
                    _lastAddTime = dateTime;
                }
            }

            // 判断添加后的数据范围是否超出了限制时间
            while (DataList.Count > 1 && dateTime - DataList[1].Time > LimitTimeCapacity)
                DataList.RemoveAt(0);

            // 计算数据队列中队列的时间
            if (DataList.Count == 0)
            {
                CurrentTimeCapacity = TimeSpan.Zero;
            }
            else
            {
                // Measured before the new sample is appended, from the oldest kept item to the new
                // sample's time.
                CurrentTimeCapacity = dateTime - DataList[0].Time;
            }

            // 构造结构体
            item = new DataCollectorItem(value, dateTime);
            // Appending after the trim and span steps means those steps see only earlier samples.
            DataList.Add(item);

            Max = GetMax();
            Min = GetMin();
            // Middle is the midpoint of Max and Min, e.g. 4 and 6 give 5.
            Middle = (Max + Min) / 2;
            Average = GetAverage();
        }

        public bool IsFull()
        {
            // True once the newest and oldest stored times are at least LimitTimeCapacity apart;
            // an empty list is never full.
            if (DataList.Count < 1 || DataList[DataList.Count - 1].Time - DataList[0].Time < LimitTimeCapacity)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Clears data and statistics but not _lastAddTime, which Add sets right after calling
        /// this.
        /// </summary>
        private void Clear()
        {
            DataList.Clear();
            CurrentTimeCapacity = TimeSpan.Zero;

            Max = double.NaN;
            Middle = double.NaN;
            Min = double.NaN;
            Average = double.NaN;
        }

        private double GetMax()
        {
            if (DataList.Count == 0)
                return double.NaN;
            else
                return DataList.Max(t => t.Value);
        }

        private double GetMin()
        {
            if (DataList.Count == 0)
                return double.NaN;
            else
                return DataList.Min(t => t.Value);
        }

        private double GetAverage()
        {
            if (DataList.Count == 0)
                return double.NaN;
            else
                return DataList.Average(t => t.Value);
        }
    }

    /// <summary>
    /// 数据项
    /// </summary>
    [Serializable]
    public struct DataCollectorItem : IComparable
    {
        public DataCollectorItem(double value, DateTime time)
        {
            _value = value;
            _time = time;
        }

        /// <summary>
        /// 数值
        /// </summary>
        public double Value
        {
            get { return _value; }
            private set { _value = value; }
        }

        /// <summary>
        /// 采样时间
        /// </summary>
        public DateTime Time
        {
            get { return _time; }
            private set { _time = value; }
        }

        /// <summary>
        /// Equality allows a difference under 0.000001 and ignores Time, while &lt;, &gt;, &lt;=
        /// and &gt;= compare Value exactly, so 1.0 and 1.0000005 are == while &lt; also holds
        /// between them.
        /// </summary>
        public static bool operator ==(DataCollectorItem d1, DataCollectorItem d2)
        {
            return Math.Abs(d1.Value - d2.Value) < 0.000001;
        }

        public static bool operator !=(DataCollectorItem d1, DataCollectorItem d2)
        {
            return !(d1 == d2);
        }

        public static bool operator >(DataCollectorItem d1, DataCollectorItem d2)
        {
            return d1.Value > d2.Value;
        }

        public static bool operator <(DataCollectorItem d1, DataCollectorItem d2)
        {
            return d1.Value < d2.Value;
        }

        public static bool operator >=(DataCollectorItem d1, DataCollectorItem d2)
        {
            return d1.Value >= d2.Value;
        }

        public static bool operator <=(DataCollectorItem d1, DataCollectorItem d2)
        {
            return d1.Value <= d2.Value;
        }

        /// <summary>
        /// Uses the ValueType field comparison of value and time, not the tolerant ==; List.Remove
        /// relies on this to find a specific item.
        /// </summary>
        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }

        /// <summary>
        /// Orders by Value alone, returning 0 for exactly equal values and -1 for any argument that
        /// is not an item; List.Sort in CountDataCollector uses it.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj is DataCollectorItem)
            {
                DataCollectorItem d2 = (DataCollectorItem)obj;
                if (this < d2)
                    return -1;
                else if (this > d2)
                    return 1;
                else
                    return 0;
            }
            return -1;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        private double _value;
        private DateTime _time;
    }
}
