/*
 * Collects timestamped readings in a window limited by count and age, and after every Add
 * recomputes extremes, midpoint, mean, a trimmed result mean, spread and a stability flag. Add
 * drives the whole pipeline. It smooths the interval between readings and resets everything when
 * the gap since the last reading exceeds the time limit. It drops the oldest readings while the
 * list is over the count limit and its second-oldest reading is older than the time limit, appends
 * the new item, and optionally filters out a tenth at each end. It then derives statistics in a
 * fixed order, because IsStability reads the spread computed just before it. GetTimeSpanDatas
 * returns a trailing slice of values, and RemoveEarliestData drops early readings without
 * recomputing anything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.Util;

namespace Cal2.MetrologyBase {
    [Serializable]
    public class DataCollector {
        #region 字段

        /// <summary>
        /// Add, RemoveEarliestData and GetTimeSpanDatas serialize on this object; IsFull,
        /// IsStability, ToString and the property getters read the lists without taking it.
        /// </summary>
        private object lockobj = new object();

        /// <summary>
        /// 仓储
        /// </summary>
        private List<DataCollectorItem> _dataList = new List<DataCollectorItem>();

        /// <summary>
        /// Returns the live list rather than a copy, so changes made through it are only reflected
        /// in the statistics after the next Add.
        /// </summary>
        public List<DataCollectorItem> DataList {
            get { return _dataList; }
            private set { _dataList = value; }
        }

        /// <summary>
        /// 可用数据
        /// </summary>
        private List<DataCollectorItem> _availableDataList = new List<DataCollectorItem>();

        /// <summary>
        /// 可用数据
        /// </summary>
        public List<DataCollectorItem> AvailableDataList {
            get { return _availableDataList; }
            private set { _availableDataList = value; }
        }

        /// <summary>
        /// Can be changed after construction; it takes effect at the next Add and at the next
        /// GetTimeSpanDatas call.
        /// </summary>
        private bool _RemovePeak10Percent = false;

        /// <summary>
        /// 是否去掉最大最小值
        /// </summary>
        public Boolean RemovePeak10Percent {
            get { return _RemovePeak10Percent; }
            set { _RemovePeak10Percent = value; }
        }

        /// <summary>
        /// 限制的数量容量
        /// </summary>
        private Int32 _limitCountCapacity = 30;

        /// <summary>
        /// 限制的数量容量
        /// </summary>
        public Int32 LimitCountCapacity {
            get { return _limitCountCapacity; }
            private set { _limitCountCapacity = value; }
        }

        /// <summary>
        /// Set in Add before the new reading is appended, so right after an Add it is one less than
        /// DataList.Count.
        /// </summary>
        private Int32 _currentCountCapacity = 0;

        /// <summary>
        /// 实时的容量
        /// </summary>
        public Int32 CurrentCountCapacity {
            get { return _currentCountCapacity; }
            private set { _currentCountCapacity = value; }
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

        /// <summary>
        /// 限制波动量
        /// </summary>
        private double _limitFluctuateValue = double.NaN;

        /// <summary>
        /// 限制波动量
        /// </summary>
        public double LimitFluctuateValue {
            get { return _limitFluctuateValue; }
            private set { _limitFluctuateValue = value; }
        }

        /// <summary>
        ///实际波动量
        /// </summary>
        private double _actualFluctuateValue = double.NaN;

        /// <summary>
        /// 实际波动量
        /// </summary>
        public double ActualFluctuateValue {
            get { return _actualFluctuateValue; }
            private set { _actualFluctuateValue = value; }
        }

        /// <summary>
        /// 每次增加的时间间隔
        /// </summary>
        private double _addRateSecond = double.NaN;

        /// <summary>
        /// 每次增加的时间间隔
        /// </summary>
        public double AddRateSecond {
            get { return _addRateSecond; }
            private set { _addRateSecond = value; }
        }

        /// <summary>
        /// 最大值
        /// </summary>
        private double _max = double.NaN;

        /// <summary>
        /// 最大值
        /// </summary>
        public double Max {
            get { return _max; }
            private set { _max = value; }
        }

        /// <summary>
        /// Filled by GetMax and GetMin from sorted copies; Clear does not reset MaxItem or MinItem,
        /// so after a reset they still refer to the last items found.
        /// </summary>
        private DataCollectorItem _MaxItem;

        public DataCollectorItem MaxItem {
            get { return _MaxItem; }
            private set { _MaxItem = value; }
        }
        private DataCollectorItem _MinItem;

        public DataCollectorItem MinItem {
            get { return _MinItem; }
            private set { _MinItem = value; }
        }
        /// <summary>
        /// 中间值
        /// </summary>
        private double _middle = double.NaN;

        /// <summary>
        /// 中间值
        /// </summary>
        public double Middle {
            get { return _middle; }
            private set { _middle = value; }
        }

        /// <summary>
        ///  最小值
        /// </summary>
        private double _min = double.NaN;

        /// <summary>
        /// 最小值，如果没有数据则为double.NaN
        /// </summary>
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
        /// 是否稳定
        /// </summary>
        private Boolean _isStable = false;

        /// <summary>
        /// 是否稳定
        /// </summary>
        public Boolean IsStable {
            get { return _isStable; }
            private set { _isStable = value; }
        }

        /// <summary>
        /// 结果
        /// </summary>
        private double _result = double.NaN;

        /// <summary>
        /// 结果
        /// </summary>
        public double Result {
            get { return _result; }
            private set { _result = value; }
        }

        /// <summary>
        /// 当前增加时间
        /// </summary>
        private DateTime _lastAddTime = DateTime.MinValue;

        #endregion 字段

        #region 构造函数

        /// <summary>
        /// Uses the field defaults: a limit of 30 readings and 10 seconds.
        /// </summary>
        public DataCollector(double limitFluctuateValue) {
            _limitFluctuateValue = limitFluctuateValue;
        }

        /// <summary>
        /// The time limit is fixed at one second here, so the window is governed mainly by the
        /// given count.
        /// </summary>
        public DataCollector(double limitFluctuateValue, int limitCountCapacity) {
            _limitCountCapacity = limitCountCapacity;
            _limitTimeCapacity = TimeSpan.FromSeconds(1.0);
            _limitFluctuateValue = limitFluctuateValue;
        }

        /// <summary>
        /// The count limit is fixed at 3 here, so the window is governed mainly by the given time
        /// span.
        /// </summary>
        public DataCollector(double limitFluctuateValue, TimeSpan limitTimeCapacity) {
            _limitCountCapacity = 3;
            _limitTimeCapacity = limitTimeCapacity;
            _limitFluctuateValue = limitFluctuateValue;
        }

        public DataCollector(double limitFluctuateValue, int limitCountCapacity, TimeSpan limitTimeCapacity) {
            _limitCountCapacity = limitCountCapacity;
            _limitTimeCapacity = limitTimeCapacity;
            _limitFluctuateValue = limitFluctuateValue;
        }

        public DataCollector(double limitFluctuateValue, int limitCountCapacity, TimeSpan limitTimeCapacity, bool removePeak10Percent) {
            _limitCountCapacity = limitCountCapacity;
            _limitTimeCapacity = limitTimeCapacity;
            _limitFluctuateValue = limitFluctuateValue;
            _RemovePeak10Percent = removePeak10Percent;
        }

        #endregion 构造函数

        /// <summary>
        /// A NaN reading returns before any state changes, so it neither restarts the gap timer nor
        /// counts toward the window.
        /// </summary>
        public void Add(double value) {
            if (double.IsNaN(value)) return;

            lock (lockobj) {
                // DateTime.MinValue marks that no reading has arrived yet; the first reading
                // starts the timer and sets the smoothed interval to 0.
                if (_lastAddTime == DateTime.MinValue) {
                    _lastAddTime = DateTime.Now;
                    AddRateSecond = 0;
                }
                else {
                    TimeSpan continueTime = DateTime.Now - _lastAddTime;
                    // A pause longer than the time limit discards everything, and this reading
                    // starts a new series: the next reading measures its gap from here.
                    if (continueTime > _limitTimeCapacity) {
                        Clear();
                        _lastAddTime = DateTime.Now;
                        AddRateSecond = 0;
                    }
                    else {
                    _lastAddTime = DateTime.Now;

                        double ratio = AddRateSecond;
                        // Each new gap carries half the weight of the running interval, rounded to
                        // two decimals: a previous value of 1.0 s and a gap of 2.0 s give
                        // round(1.0 + 0.5, 2) = 1.5 s.
                        AddRateSecond = Math.Round(continueTime.TotalSeconds * 0.5 + ratio * 0.5, 2);
                    }
                }

                //去除过期的数据
                while (DataList.Count > 1 //至少保留一个过期的作为温度变化参考
                    && DataList.Count > LimitCountCapacity && DateTime.Now - DataList[1].Time > LimitTimeCapacity)//如果数据超过一定数量且不在指定时间，去掉太久远的数据
                    DataList.RemoveAt(0);

                // These are measured before the new reading is appended, so they describe the
                // window as it stood before this Add.
                if (DataList.Count == 0) {
                    CurrentCountCapacity = 0;
                    CurrentTimeCapacity = TimeSpan.Zero;
                }
                else {
                    CurrentCountCapacity = DataList.Count;
                    CurrentTimeCapacity = DateTime.Now - DataList[0].Time;
                }

                //加入新的数据
                DataCollectorItem item = new DataCollectorItem(value, DateTime.Now);
                DataList.Add(item);

                // Without trimming, AvailableDataList becomes the same list instance as DataList,
                // so later changes to one show up in the other. With trimming, each Add builds a
                // fresh list.
                if (RemovePeak10Percent) {
                    //求出排除10%尖峰的数据
                    AvailableDataList = GetAvailableDataList();
                }
                else {
                    AvailableDataList = DataList;
                }
                //求出最大值
                Max = GetMax();
                //求出最小值
                Min = GetMin();
                //求出中间值
                Middle = (Max + Min) / 2;
                //求出平均值
                Average = GetAverage(AvailableDataList);

                // Max and Min above come from the available list, and Middle is their midpoint:
                // Max 10 and Min 4 give 7, which is not a median. The spread Max − Min is rounded
                // to six digits through DecimalDigitsRound, and IsStability, called next, reads
                // this value, so this assignment must stay before it.
                ActualFluctuateValue = DecimalDigitsRound.RoundDouble(Max - Min, RoundBits.Six);

                ///是否稳定
                IsStable = IsStability();

                ///现示计算值
                Result = GetResult();

            }
        }

        /// <summary>
        /// 是否已经积满
        /// </summary>
        public Boolean IsFull() {
            // Full requires both at least LimitCountCapacity readings and a span from the first to
            // the last reading of at least LimitTimeCapacity: with limits of 30 and 10 s, 30
            // readings spanning 9.5 s are not full.
            if (DataList.Count < LimitCountCapacity || DataList[DataList.Count - 1].Time - DataList[0].Time < LimitTimeCapacity)
                return false;
            else
                return true;
        }

        /// <summary>
        /// 是否稳态了
        /// </summary>        
        public Boolean IsStability() {
            // If either side is NaN the comparison is false, so a NaN spread or limit never
            // reports stable.
            if (IsFull())
                return ActualFluctuateValue <= LimitFluctuateValue;
            else
                return false;
        }

        /// <summary>
        /// 移除最早之前的数据
        /// </summary>
        public void RemoveEarliestData(TimeSpan ts) {
            lock (lockobj) {
                if (DataList == null || DataList.Count == 0) return;
                // Everything timestamped up to ts after the first reading is removed, the first
                // reading included: with ts = 5 s, readings at 0, 3, 5 and 7 s leave only the one
                // at 7 s. Max, Min and the other statistics keep their old values until the next
                // Add.
                DateTime maxDateTime = DataList[0].Time.AddSeconds(ts.TotalSeconds);
                DataList.RemoveAll(item => item.Time <= maxDateTime);
            }
        }

        /// <summary>
        /// 获得得实时的数据
        /// </summary>
        public List<double> GetTimeSpanDatas(TimeSpan ts) {
            lock (lockobj) {
                List<double> resultList = new List<double>();
                // CurrentTimeCapacity is the span measured in the last Add before its reading was
                // appended; unless it exceeds ts, an empty list is returned.
                if (CurrentTimeCapacity > ts) //如果当前数据超过求值点数据不足，则认为该次数据无效
                {
                    List<DataCollectorItem> list = new List<DataCollectorItem>();
                    list.AddRange(DataList);
                    // After the reverse the newest reading comes first, and minTime lies ts before
                    // it; Add appends in arrival order, so the first item older than minTime ends
                    // the scan.
                    list.Reverse();
                    DateTime minTime = list.FirstOrDefault().Time - ts;
                    foreach (DataCollectorItem it in list) {
                        if (it.Time < minTime) {
                            break;
                        }
                        resultList.Add(it.Value);
                    }

                    //剔除 10%尖峰
                    if (RemovePeak10Percent && resultList.Count > 10) {
                        // Sorting ascending and cutting count/10 from each end: 25 values lose 2
                        // lowest and 2 highest, leaving 21. With trimming the result is in
                        // ascending order, without it newest-first.
                        resultList.Sort();
                        int removeNum = resultList.Count / 10;
                        resultList.RemoveRange(0, removeNum);
                        resultList.RemoveRange(resultList.Count - removeNum, removeNum);
                    }
                }

                return resultList;
            }
        }

        public override string ToString() {
            string dataList = "";
            // Each value is followed by a full-width comma, including the last one.
            DataList.ForEach(t => dataList = dataList + t.Value.ToString() + "，");
            return string.Format("DataList:{0} Max:{1}，Min:{2}，ActualFluctuateValue：{3}，IsStable：{4}", dataList, Max, Min, ActualFluctuateValue, IsStable);
        }

        /// <summary>
        /// 排除10%最极端的数据
        /// </summary>
        private List<DataCollectorItem> GetAvailableDataList() {
            // Works on a copy so the removals below never touch DataList.
            List<DataCollectorItem> current = new List<DataCollectorItem>();
            current.AddRange(DataList);
            if (DataList.Count > 10) {
                // Runs count/10 rounds, each removing one largest and one smallest item: 25
                // readings give 2 rounds and leave 21.
                for (int ixx = 0; ixx < DataList.Count / 10; ixx++) {
                    // The sentinels start at the extreme double values so that any real reading
                    // replaces them; the comparisons use the operators defined on
                    // DataCollectorItem.
                    DataCollectorItem maxItem = new DataCollectorItem(Double.MinValue, DateTime.Now);
                    DataCollectorItem minItem = new DataCollectorItem(Double.MaxValue, DateTime.Now);

                    foreach (var x in current) {
                        if (x > maxItem)
                            maxItem = x;
                        // Because of <=, among equal minima the last one scanned is chosen, while
                        // > keeps the first of equal maxima.
                        if (x <= minItem)
                            minItem = x;
                    }
                    try {
                        // List.Remove deletes the first element equal to the argument and returns
                        // false if none is found.
                        current.Remove(maxItem);
                        current.Remove(minItem);
                    }
                    catch { }
                }
            }

            return current;
        }

        /// <summary>
        /// 获得最大值，如果没有数据则为double.NaN
        /// </summary>
        private double GetMax() {
            // Sort uses DataCollectorItem's default ordering, and the last element after sorting
            // is taken as the maximum.
            if (AvailableDataList.Count == 0)
                return double.NaN;

            List<DataCollectorItem> avilableDatas = new List<DataCollectorItem>();
            avilableDatas.AddRange(AvailableDataList);

            //排序
            avilableDatas.Sort();
            MaxItem = avilableDatas[avilableDatas.Count - 1];
            return avilableDatas[avilableDatas.Count - 1].Value;
        }

        /// <summary>
        /// 获得最小值，如果没有数据则为double.NaN
        /// </summary>
        private double GetMin() {
            if (AvailableDataList.Count == 0)
                return double.NaN;

            List<DataCollectorItem> avilableDatas = new List<DataCollectorItem>();
            avilableDatas.AddRange(AvailableDataList);

            //排序
            avilableDatas.Sort();
            MinItem = avilableDatas[0];
            return avilableDatas[0].Value;
        }

        /// <summary>
        /// 获得平均值，如果没有数据则为double.NaN
        /// </summary>
        private double GetAverage(List<DataCollectorItem> targetList) {
            if (targetList.Count == 0)
                return double.NaN;

            double resultValue = 0;
            foreach (var i in targetList)
                resultValue += i.Value;

            return resultValue / targetList.Count;
        }

        /// <summary>
        /// 获得显示结果，为数据点1/3附近的平均值
        /// </summary>
        private double GetResult() {
            if (AvailableDataList.Count == 0)
                return double.NaN;

            List<DataCollectorItem> avilableDatas = new List<DataCollectorItem>();
            avilableDatas.AddRange(AvailableDataList);

            //排序
            avilableDatas.Sort();

            //取中间三分之一
            try {
                // Keeps the middle third before averaging: 10 sorted readings give number = 3,
                // dropping 3 at each end and averaging the middle 4. With one or two readings,
                // number is 0 and all of them are averaged.
                int number = avilableDatas.Count / 3;
                avilableDatas.RemoveRange(0, number);
                avilableDatas.RemoveRange(avilableDatas.Count - number, number);
            }
            catch {
            }

            return GetAverage(avilableDatas);
        }

        /// <summary>
        /// 重置一切数据
        /// </summary>
        private void Clear() {
            // Clear leaves MaxItem, MinItem, AddRateSecond and _lastAddTime untouched; Add sets
            // the last two itself right after calling it.
            DataList.Clear();
            AvailableDataList.Clear();
            CurrentCountCapacity = 0;
            CurrentTimeCapacity = TimeSpan.Zero;

            Max = double.NaN;
            Middle = double.NaN;
            Min = double.NaN;
            Average = double.NaN;
            Result = double.NaN;

            ActualFluctuateValue = double.NaN;
            IsStable = false;
        }
    }
}
