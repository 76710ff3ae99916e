/*
 * Keeps timestamped readings and, after every Add, recomputes the maximum, the minimum, their
 * midpoint and the mean over all stored readings. Readings are never dropped one by one. The list
 * empties only when the gap since the previous reading exceeds the time limit, which clears every
 * value and statistic before the new reading is stored. The count limit is consulted only by
 * IsFull, which together with the stored time span decides whether enough data has been gathered.
 * Add, Clear and the getters all work on one list and take no lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.MetrologyBase;
using Cal2.Util;

namespace Cal2.MetrologyBase {
    /// <summary>
    /// 基于时间的数据寄存器
    /// </summary>
    [Serializable]
    public class TimeSpanDataCollector {
        #region 属性

        /// <summary>
        /// 仓储
        /// </summary>
        private List<DataCollectorItem> _dataList = new List<DataCollectorItem>();

        /// <summary>
        /// Returns the live list rather than a copy; the statistics only follow changes made
        /// through it at the next Add.
        /// </summary>
        public List<DataCollectorItem> DataList {
            get { return _dataList; }
            private set { _dataList = value; }
        }

        /// <summary>
        /// 限制的时间容量
        /// </summary>
        private TimeSpan _limitTimeCapacity = TimeSpan.FromSeconds(10);

        /// <summary>
        /// 限制的时间容量
        /// </summary>
        public TimeSpan LimitTimeCapacity {
            get { return _limitTimeCapacity; }
            private set { _limitTimeCapacity = value; }
        }

        /// <summary>
        /// 限制的数量容量
        /// </summary>
        private int _limitCountCapacity = 30;

        /// <summary>
        /// 限制的数量容量
        /// </summary>
        public int LimitCountCapacity {
            get { return _limitCountCapacity; }
            private set { _limitCountCapacity = value; }
        }

        /// <summary>
        /// 当前增加时间
        /// </summary>
        private DateTime _lastAddTime = DateTime.MinValue;

        /// <summary>
        /// 最大值
        /// </summary>
        private double _max = double.NaN;

        public double Max {
            get { return _max; }
            private set { _max = value; }
        }

        /// <summary>
        /// 中间值
        /// </summary>
        private double _middle = double.NaN;

        public double Middle {
            get { return _middle; }
            private set { _middle = value; }
        }

        /// <summary>
        /// 最小值
        /// </summary>
        private double _min = double.NaN;

        public double Min {
            get { return _min; }
            private set { _min = value; }
        }

        /// <summary>
        /// 获得平均值
        /// </summary>
        private double _average = double.NaN;

        /// <summary>
        /// 获得平均值
        /// </summary>
        public double Average {
            get { return _average; }
            private set { _average = value; }
        }

        /// <summary>
        /// 实时的容量
        /// </summary>
        private int _currentCountCapacity = 0;

        /// <summary>
        /// 实时的容量
        /// </summary>
        public int CurrentCountCapacity {
            get { return _currentCountCapacity; }
            private set { _currentCountCapacity = value; }
        }

        /// <summary>
        /// 实时的时间容量
        /// </summary>
        private TimeSpan _currentTimeCapacity = TimeSpan.FromSeconds(0);

        /// <summary>
        /// 实时的时间容量
        /// </summary>
        public TimeSpan CurrentTimeCapacity {
            get { return _currentTimeCapacity; }
            private set { _currentTimeCapacity = value; }
        }

        #endregion 属性

        #region 构造函数

        /// <summary>
        /// The count limit keeps its default of 30, which only affects IsFull.
        /// </summary>
        public TimeSpanDataCollector(TimeSpan limitTimeCapacity) {
            _limitTimeCapacity = limitTimeCapacity;
        }

        public TimeSpanDataCollector(int limitCountCapacity, TimeSpan limitTimeCapacity) {
            _limitTimeCapacity = limitTimeCapacity;
            _limitCountCapacity = limitCountCapacity;
        }

        #endregion 构造函数

        #region 方法

        /// <summary>
        /// 加入数据
        /// </summary>
        public void Add(double value) {
            // A NaN reading is ignored before the gap timer is touched, so it neither restarts the
            // timer nor triggers a reset.
            if (Double.IsNaN(value)) return;

            // The first reading only starts the gap timer.
            if (_lastAddTime == DateTime.MinValue) {
                _lastAddTime = DateTime.Now;
            }
            else {
                TimeSpan continueTime = DateTime.Now - _lastAddTime;
                // A pause longer than the time limit discards all earlier readings, and the timer
                // restarts from this reading so the next Add measures its gap from here.
                if (continueTime > _limitTimeCapacity) {
                    Clear();
                    _lastAddTime = DateTime.Now;
                }
                else {
                    _lastAddTime = DateTime.Now;
                }
            }

            // These are measured before the new reading is appended, so they describe the list as
            // it stood before this Add.
            if (DataList.Count == 0) {
                CurrentCountCapacity = 0;
                CurrentTimeCapacity = TimeSpan.Zero;
            }
            else {
                CurrentCountCapacity = DataList.Count;
                CurrentTimeCapacity = DateTime.Now - DataList[0].Time;
            }

            DataCollectorItem item = new DataCollectorItem(value, DateTime.Now);
            DataList.Add(item);

            // All three statistics cover every stored reading: values 4, 7 and 10 give Max 10, Min
            // 4, Middle 7 and Average 7.
            Max = GetMax();
            Min = GetMin();
            Middle = (Max + Min)/2;
            Average = GetAverage();
        }

        public bool IsFull() {
            // Needs at least the count limit of readings and a first-to-last span of at least the
            // time limit; for example, 30 readings spanning 9 s under a 10 s limit are not full.
            if (DataList.Count < _limitCountCapacity || DataList[DataList.Count - 1].Time - DataList[0].Time < LimitTimeCapacity)
                return false;

            return true;
        }

        /// <summary>
        /// 清除数据
        /// </summary>
        private void Clear() {
            // _lastAddTime is not reset here; Add sets it right after clearing.
            DataList.Clear();
            CurrentCountCapacity = 0;
            CurrentTimeCapacity = TimeSpan.Zero;

            Max = double.NaN;
            Middle = double.NaN;
            Min = double.NaN;
            Average = double.NaN;
        }

        /// <summary>
        /// 获得最大值
        /// </summary>
        private double GetMax() {
            // Enumerable.Max throws on an empty sequence, so this guard returns NaN instead;
            // GetMin and GetAverage guard the same way.
            if (DataList.Count == 0)
                return double.NaN;

            return DataList.Max(t => t.Value);
        }

        /// <summary>
        /// 获得最小值
        /// </summary>
        private double GetMin() {
            if (DataList.Count == 0)
                return double.NaN;

            return DataList.Min(t => t.Value);
        }

        /// <summary>
        /// 获得平均值
        /// </summary>
        private double GetAverage() {
            if (DataList.Count == 0)
                return double.NaN;

            return DataList.Average(t => t.Value);
        }

        #endregion 方法
    }
}
