/*
 * Collects a stream of numeric readings with their times and judges whether they have settled.
 * Each Add updates a smoothed gap between readings and trims the oldest readings only when both
 * the count limit and the time limit are exceeded. It then appends the reading and builds a
 * trimmed copy of the list. From that copy it computes the maximum, minimum, midpoint, average,
 * spread, stability flag and a result averaged over the middle third. Each property setter passes
 * its name to OnPropertyChanged, DrawDataLine rebuilds a path string over the full list, and a gap
 * longer than the time limit, or Dispose, empties the collected data.
 */
using System;
using System.Collections.Generic;
using MES.WPF.Binding;
using System.Linq;
using System.Globalization;

namespace MES.WPF.Data
{
    /// <summary>
    /// 功能：数据集收集器
    ///     1，保存一个数据集
    ///     2，指定数据集稳定状态条件：数据个数达到上限 数据时间长度达到上限 数据波动限制
    /// 
    /// 全局索引
    /// （1）属性声明
    /// （2）数据收集方法
    /// （3）是否处于稳定状态
    /// （4）清空数据集
    ///（5）UI数据曲线显示
    ///
    /// </summary>
    [Serializable]
    public class DataCollector : BindableBase, IDisposable
    {
        #region （1）[字段]

        /// <summary>
        /// 数据列表
        /// </summary>
        private BindingListBase<DataCollectorItem> _dataList = new BindingListBase<DataCollectorItem>();

        /// <summary>
        /// 有效数据列表
        /// </summary>
        private BindingListBase<DataCollectorItem> _availableDataList = new BindingListBase<DataCollectorItem>();

        /// <summary>
        /// 保存数据的数量限制
        /// </summary>
        private int _limitCountCapacity = 30;

        /// <summary>
        /// 当前数据的数量
        /// </summary>
        private int _currentCountCapacity = 0;

        /// <summary>
        /// 保存数据的时间限制
        /// </summary>
        private TimeSpan _limitTimeCapacity = TimeSpan.FromSeconds(10);

        /// <summary>
        /// 当前保存数据的时间长度
        /// </summary>
        private TimeSpan _currentTimeCapacity = TimeSpan.FromSeconds(0);

        /// <summary>
        /// 限制数据的波动范围 
        /// 返回：波动范围，属性类型double，可读可写
        /// </summary>
        private double _limitFluctuateValue = double.NaN;

        /// <summary>
        /// 当前数据的波动范围 
        /// </summary>
        private double _actualFluctuateValue = double.NaN;

        /// <summary>
        /// 平均每秒添加的数据数
        /// </summary>
        private double _addRateSecond = double.NaN;

        /// <summary>
        /// 最大值
        /// </summary>
        private double _max = double.NaN;

        /// <summary>
        /// 中间值
        /// </summary>
        private double _middle = double.NaN;

        /// <summary>
        /// 最小值
        /// </summary>
        private double _min = double.NaN;

        /// <summary>
        /// 平均值
        /// </summary>
        private double _average = double.NaN;

        /// <summary>
        /// 数据波动是否稳定状态 
        /// </summary>
        private bool _isStable = false;

        /// <summary>
        /// 数据采集的合理结果
        /// </summary>
        private double _result = double.NaN;
        #endregion

        #region （2）[数据收集方法]
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="limitFluctuateValue">数据稳定状态的波动限制</param>
        public DataCollector(double limitFluctuateValue)
        {
            // Keeps the default limits of 30 readings and 10 seconds; only the spread limit is
            // supplied.
            this._limitFluctuateValue = limitFluctuateValue;
        }

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="limitFluctuateValue">数据稳定状态的波动限制</param>
        /// <param name="limitCountCapacity">数据稳定状态的数据数</param>
        public DataCollector(double limitFluctuateValue,int limitCountCapacity)
        {
            this._limitCountCapacity = limitCountCapacity;
            // Giving a count limit also shortens the time window from the default 10 seconds to 1
            // second.
            this._limitTimeCapacity = TimeSpan.FromSeconds(1);
            this._limitFluctuateValue = limitFluctuateValue;
        }

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="limitFluctuateValue">数据稳定状态的波动限制</param>
        /// <param name="limitTimeCapacity">数据稳定状态的数据时间长度</param>
        public DataCollector(double limitFluctuateValue, TimeSpan limitTimeCapacity)
        {
            // Giving a time window sets the count limit to 3 instead of the default 30.
            this._limitCountCapacity = 3;
            this._limitTimeCapacity = limitTimeCapacity;
            this._limitFluctuateValue = limitFluctuateValue;
        }

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="limitFluctuateValue">数据稳定状态的波动限制</param>
        /// <param name="limitCountCapacity">数据稳定状态的数据数</param>
        /// <param name="limitTimeCapacity">数据稳定状态的数据时间长度</param>
        public DataCollector(double limitFluctuateValue, int limitCountCapacity, TimeSpan limitTimeCapacity)
        {
            this._limitCountCapacity = limitCountCapacity;
            this._limitTimeCapacity = limitTimeCapacity;
            this._limitFluctuateValue = limitFluctuateValue;
        }

        /// <summary>
        /// 数据列表
        /// 备注：属性类型BindingListBase<DataCollectorItem>，可读可写
        /// </summary>
        public BindingListBase<DataCollectorItem> DataList
        {
            get { return _dataList; }
            private set { _dataList = value; OnPropertyChanged("DataList"); }
        }

        /// <summary>
        /// 有效数据列表
        /// 备注：属性类型BindingListBase<DataCollectorItem>，可读可写
        /// </summary>        
        public BindingListBase<DataCollectorItem> AvailableDataList
        {
            get { return _availableDataList; }
            // Add replaces AvailableDataList with a new list on every call, so anyone holding the
            // earlier instance keeps its earlier contents.
            private set { _availableDataList = value; OnPropertyChanged("AvailableDataList"); }
        }

        /// <summary>
        /// 数据数量限制
        /// 备注：属性类型int，可读可写
        /// </summary>
        public int LimitCountCapacity
        {
            get { return _limitCountCapacity; }
            private set { _limitCountCapacity = value; OnPropertyChanged("LimitCountCapacity"); }
        }

        /// <summary>
        /// 当前数据数量
        /// 备注：属性类型int，可读可写
        /// </summary>
        public int CurrentCountCapacity
        {
            get { return _currentCountCapacity; }
            private set { _currentCountCapacity = value; OnPropertyChanged("CurrentCountCapacity"); }
        }

        /// <summary>
        /// 数据时间长度限制
        /// 备注：属性类型TimeSpan，可读可写
        /// </summary>
        public TimeSpan LimitTimeCapacity
        {
            get { return _limitTimeCapacity; }
            private set { _limitTimeCapacity = value; OnPropertyChanged("LimitTimeCapacity"); }
        }

        /// <summary>
        /// 当前数据时间长度
        /// 备注：属性类型TimeSpan，可读可写
        /// </summary>
        public TimeSpan CurrentTimeCapacity
        {
            get { return _currentTimeCapacity; }
            private set { _currentTimeCapacity = value; OnPropertyChanged("CurrentTimeCapacity"); }
        }

        /// <summary>
        /// 限制数据的波动范围
        /// 返回：波动范围，属性类型double，可读可写
        /// </summary>
        public double LimitFluctuateValue
        {
            get { return _limitFluctuateValue; }
            private set { _limitFluctuateValue = value; OnPropertyChanged("LimitFluctuateValue"); }
        }

        /// <summary>
        /// 当前数据的波动范围（最大值与最小值的差）
        /// 备注：属性类型double，可读可写
        /// </summary>
        public double ActualFluctuateValue
        {
            get { return _actualFluctuateValue; }
            private set { _actualFluctuateValue = value; OnPropertyChanged("ActualFluctuateValue"); }
        }

        /// <summary>
        /// 平均每秒添加的数据数
        /// 备注：属性类型double，可读可写
        /// </summary>
        public double AddRateSecond
        {
            get { return _addRateSecond; }
            // Holds the smoothed gap between readings in seconds, as computed in Add, and is 0
            // after the first reading or after a long gap.
            private set { _addRateSecond = value; OnPropertyChanged("AddRateSecond"); }
        }

        /// <summary>
        /// 最大值
        /// 备注：属性类型double，可读可写
        /// </summary>
        public double Max
        {
            get { return _max; }
            private set { _max = value; OnPropertyChanged("Max"); }
        }

        /// <summary>
        /// 中间值
        /// 备注：属性类型double，可读可写
        /// </summary>
        public double Middle
        {
            get { return _middle; }
            // Middle is the midpoint of Max and Min, not the median of the readings.
            private set { _middle = value; OnPropertyChanged("Middle"); }
        }

        /// <summary>
        /// 最小值
        /// 备注：属性类型double，可读可写
        /// </summary>
        public double Min
        {
            get { return _min; }
            private set { _min = value; OnPropertyChanged("Min"); }
        }

        /// <summary>
        /// 平均值
        /// 备注：属性类型double，可读可写
        /// </summary>
        public double Average
        {
            get { return _average; }
            private set { _average = value; OnPropertyChanged("Average"); }
        }

        /// <summary>
        /// 数据波动是否稳定状态
        /// 备注：属性类型bool，可读可写
        /// </summary>
        public bool IsStable
        {
            get {return _isStable;}
            private set { _isStable = value; OnPropertyChanged("IsStable"); }
        }

        /// <summary>
        /// 数据采集的合理结果
        /// 备注：属性类型double，可读可写
        /// </summary>        
        public double Result
        {
            get {return _result; }
            // Clear does not reset Result; inside Add it is recomputed right after, but after
            // Dispose it keeps its last value.
            private set { _result = value; OnPropertyChanged("Result"); }
        }
        
        /// <summary>
        /// 添加数据
        /// 方法：
        /// 1，更新时间，与添加数据的速度（注意：时间间隔过长时，需要清空数据）
        /// 2，添加数据到数据列表
        /// 3，除去时间过早的数据（对于数据数量和时间长度的限制）
        /// 4，更新数据集
        /// 5，数据图形化
        /// </summary>
        public void Add(double value)
        {
            // NaN readings are dropped before any state changes, so they neither update the timing
            // nor enter the lists.
            if (double.IsNaN(value)) return;

            //1
            if (_lastAddTime == DateTime.MinValue)
            {
                // _lastAddTime starts at DateTime.MinValue, which marks that no reading has
                // arrived yet, so the first reading only records its time.
                _lastAddTime = DateTime.Now;
                AddRateSecond = 0;
            }
            else
            {
                TimeSpan span = DateTime.Now - _lastAddTime;
                // A gap longer than the time limit discards all data, and the new reading starts a
                // fresh run with the rate at 0; the next Add measures its gap from this reading.
                if (span > _limitTimeCapacity)
                {
                    Clear();
                    _lastAddTime = DateTime.Now;
                    AddRateSecond = 0;
                }
                else
                {
                    _lastAddTime = DateTime.Now;
                    double d = AddRateSecond;
                    // Each new gap is blended half and half with the previous value and rounded to
                    // two decimals: starting from 0, gaps of 0.4 s and 0.4 s give 0.2 and then
                    // 0.3.
                    AddRateSecond = Math.Round(span.TotalSeconds * 0.5 + d * 0.5, 2);
                }
            }

            //3													 
            while (DataList.Count > LimitCountCapacity && DateTime.Now - DataList[0].Time > LimitTimeCapacity) DataList.RemoveAt(0);

            //4
            if (DataList.Count == 0)
            {
                // The trimming loop above removes the oldest reading only while the list holds
                // more than LimitCountCapacity readings and that reading is older than
                // LimitTimeCapacity. With the defaults, 31 readings whose first is 12 s old lose
                // that first one. These counters are taken before the new reading is appended, so
                // they describe only earlier readings.
                CurrentCountCapacity = 0;
                CurrentTimeCapacity = TimeSpan.Zero;
            }
            else
            {
                CurrentCountCapacity = DataList.Count;
                CurrentTimeCapacity = DateTime.Now - DataList[0].Time;
            }

            //2
            DataCollectorItem newItem = new DataCollectorItem(value, DateTime.Now);
            // The reading is appended after trimming, so the list can hold more than
            // LimitCountCapacity entries; while the oldest reading is still within
            // LimitTimeCapacity, nothing is removed at all.
            DataList.Add(newItem);

            // The order matters: Max and Min read AvailableDataList, ActualFluctuateValue reads
            // Max and Min, IsStability reads ActualFluctuateValue, and GetResult reads
            // AvailableDataList again. For trimmed values 4 and 10, Middle is 7 and the spread is
            // 6.
            AvailableDataList = GetAvailableDataList();
            Max = GetMax();
            Min = GetMin();
            Middle = (Max + Min) / 2;
            Average = GetAverage(AvailableDataList.ToArray());
            ActualFluctuateValue = Max - Min;
            IsStable = IsStability();
            Result = GetResult();

            //5
            DrawDataLine();
        }
        #endregion

        #region （3）[数据集是否处于stable状态]
        /// <summary>
        /// 判断数据集是否处于稳定状态
        /// </summary>
        public bool IsStability()
        {
            // Stability needs at least LimitCountCapacity readings spanning at least
            // LimitTimeCapacity from first to last, and then a spread no larger than the limit; a
            // NaN spread or limit makes the final comparison false. With a count limit of 3, a 1 s
            // window and a limit of 0.5, readings 5.0, 5.2 and 5.3 over 1.2 s are stable with
            // spread 0.3. Being public, it reports on the values left by the last Add.
            if (DataList.Count < LimitCountCapacity || DataList[DataList.Count - 1].Time - DataList[0].Time < LimitTimeCapacity) return false;

            return ActualFluctuateValue <= LimitFluctuateValue;
        }

        /// <summary>
        /// 获取剔除偏差过大数据集后的集合
        /// </summary>
        private BindingListBase<DataCollectorItem> GetAvailableDataList()
        {
            // Works on a copy, so DataList itself keeps every reading. Above 10 readings it runs
            // Count / 10 rounds, each removing the current largest and smallest item as ranked by
            // DataCollectorItem's comparison operators; 25 readings give 2 rounds.
            BindingListBase<DataCollectorItem> resultList = new BindingListBase<DataCollectorItem>();
            resultList.AddRange(DataList);

            if (DataList.Count > 10)
            {
                for (int i = 0; i < DataList.Count / 10; i++)
                {
                    DataCollectorItem maxItem = new DataCollectorItem(double.MinValue,DateTime.Now);
                    DataCollectorItem minItem = new DataCollectorItem(double.MaxValue, DateTime.Now);

                    foreach (DataCollectorItem item in resultList)
                    {
                        if (item > maxItem) maxItem = item;
                        if (item <= minItem) minItem = item;
                    }

                    try
                    {
                        resultList.Remove(maxItem);
                        resultList.Remove(minItem);
                    }
                    catch //对于测试，故意吃掉计算中的异常数据
                    {
                    }
                }
            }

            return resultList;
        }
        #endregion

        #region （4） 辅助方法
        /// <summary>
        /// 获取数据集的最大值
        /// </summary>
        private double GetMax()
        {
            // Sorts a copy of the trimmed list with DataCollectorItem's default ordering and takes
            // the last item's Value; an empty list gives NaN.
            if (AvailableDataList.Count == 0) return double.NaN;

            List<DataCollectorItem> list = new List<DataCollectorItem>();

            list.AddRange(AvailableDataList);
            list.Sort();
            return list[list.Count - 1].Value;
        }

        /// <summary>
        /// 获取数据集的最小值
        /// </summary>
        private double GetMin()
        {
            // Uses the same sorted copy as GetMax but takes the first item's Value.
            if (AvailableDataList.Count == 0) return double.NaN;

            List<DataCollectorItem> list = new List<DataCollectorItem>();

            list.AddRange(AvailableDataList);
            list.Sort();
            return list[0].Value;
        }

        /// <summary>
        /// 获取数据集的平均值
        /// </summary>
        private double GetAverage(DataCollectorItem[] targetArray)
        {
            // Null or empty input gives NaN rather than a division by zero; otherwise the result
            // is the arithmetic mean of the Values.
            if (targetArray ==  null || targetArray.Length == 0) return double.NaN;

            double result = 0;
            foreach (DataCollectorItem item in targetArray)
            {
                result += item.Value;
            }

            return result / targetArray.Length;
        }

        /// <summary>
        /// 获取有效的数据
        /// 备注：整理数据，去掉排序后两端各三分之一的数据，取中间数据的平均值
        /// </summary>
        private double GetResult()
        {
            // Drops Count / 3 items from each end of the sorted copy and averages the rest. 9
            // readings lose 3 low and 3 high and average the middle 3, while 1 or 2 readings give
            // i = 0 and are averaged whole.
            if (AvailableDataList.Count == 0) return double.NaN;

            List<DataCollectorItem> list = new List<DataCollectorItem>();

            list.AddRange(AvailableDataList);
            list.Sort();

            try
            {
                int i = list.Count / 3;
                list.RemoveRange(0, i);
                list.RemoveRange(list.Count - i, i);
            }
            catch //对于测试，故意吃掉计算中的异常数据
            {
            }

            return GetAverage(list.ToArray());
        }



        #endregion

        #region 清空数据集 

        private void DrawDataLine()
        {
            // With one reading or none, nothing is built and the previous UI_DataLine,
            // UI_DataListMax and UI_DataListMin stay as they were. The line and its range use the
            // full DataList, so values dropped from AvailableDataList still appear; readings 5 and
            // 5.5 give "M0,5.000000L1,5.5 ".
            if (DataList.Count > 1)
            {
                // Builds path markup with the reading index as x and the value as y. Only the
                // first value has a fixed six-decimal format; all values use the invariant culture,
                // so the decimal separator is always a point.
                string resultStr = "M" + 0 + "," + DataList[0].Value.ToString("F6", CultureInfo.InvariantCulture) + "L";
                double minData = DataList[0].Value;
                double maxData = DataList[0].Value;
                for (int i = 1; i < DataList.Count; ++i)
                {                    
                    resultStr += (i.ToString() + "," + DataList[i].Value.ToString(CultureInfo.InvariantCulture) + " ");
                    if (DataList[i].Value > maxData) maxData = DataList[i].Value;
                    if (DataList[i].Value < minData) minData = DataList[i].Value;
                }
                UI_DataLine = resultStr;
                UI_DataListMax = maxData;
                UI_DataListMin = minData;
            }
        }

        /// <summary>
        /// 清空数据集
        /// </summary>
        private void Clear()
        {
            // Resets the lists and statistics but not Result, AddRateSecond, _lastAddTime or the
            // UI_ values; Add sets the rate and time itself right after calling this.
            DataList.Clear();
            AvailableDataList.Clear();
            CurrentCountCapacity = 0;
            CurrentTimeCapacity = TimeSpan.Zero;
            Max = double.NaN;
            Middle = double.NaN;
            Min = double.NaN;
            Average = double.NaN;
            ActualFluctuateValue = double.NaN;
            IsStable = false;
        }
        #endregion

        #region UI数据曲线显示

        private string _UI_DataLine = string.Empty;
        /// <summary>
        /// Path markup built by DrawDataLine, empty until at least two readings have been added.
        /// </summary>
        public string UI_DataLine
        {
            get { return _UI_DataLine; }
            private set { _UI_DataLine = value; OnPropertyChanged("UI_DataLine"); }
        }

        private double _UI_DataListMax = double.NaN;
        public double UI_DataListMax
        {
            get { return _UI_DataListMax; }
            private set { _UI_DataListMax = value; OnPropertyChanged("UI_DataListMax"); }
        }

        double _UI_dataListMin = double.NaN;
        public double UI_DataListMin
        {
            get { return _UI_dataListMin; }
            private set { _UI_dataListMin = value; OnPropertyChanged("UI_DataListMin"); }
        }

        #endregion

        #region 辅助变量

        /// <summary>
        /// 添加数据的时间
        /// </summary>
        private DateTime _lastAddTime = DateTime.MinValue;
        #endregion

        #region IDisposable 成员

        public void Dispose()
        {
            // Disposing only empties the collected data and statistics; the object still accepts
            // new readings afterwards.
            Clear();
        }

        #endregion
    
    
    }
}
