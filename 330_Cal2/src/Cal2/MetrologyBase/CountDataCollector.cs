/*
 * Keeps a rolling window of the most recent samples, capped at LimitCountCapacity items (30 by
 * default), and decides whether the readings have settled. Each Add call appends a timestamped
 * sample, trims the oldest ones, and can drop the extreme tenth of values at both ends. It then
 * recomputes Max, Min, Middle, Average, the spread ActualFluctuateValue, IsStable and Result in
 * one pass under a lock. All derived properties are snapshots from the last Add, and they stay NaN
 * or false until the first non-NaN sample arrives. IsStable turns true only once the window is
 * full and the spread is within LimitFluctuateValue.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using System.Collections.Generic;
using Cal2.Util;

namespace Cal2.MetrologyBase
{
    /// <summary>
    /// 依据数量计算稳定性和方差
    /// 用于在操作点时记录够指定数量的点后计算稳定性和方差，用于比较被测压力计与标准压力计显示是否稳定。
    /// </summary>
    [Serializable]
    public class CountDataCollector
    {
        /// <summary>
        /// Item holding the largest value in AvailableDataList, set as a side effect of GetMax;
        /// until the first Add it is a default-initialized item.
        /// </summary>
        private DataCollectorItem _MaxItem;

        public DataCollectorItem MaxItem
        {
            get { return _MaxItem; }
            private set { _MaxItem = value; }
        }

        /// <summary>
        /// Set as a side effect of GetMin, in the same way that GetMax sets MaxItem.
        /// </summary>
        private DataCollectorItem _MinItem;

        public DataCollectorItem MinItem
        {
            get { return _MinItem; }
            private set { _MinItem = value; }
        }
        /// <summary>
        /// 原始数据队列
        /// </summary>
        public List<DataCollectorItem> DataList
        {
            get { return this._dataList; }
            private set { this._dataList = value; }
        }
        /// <summary>
        /// 去除10%最大值和最小值之后的队列
        /// </summary>
        public List<DataCollectorItem> AvailableDataList
        {
            get { return _availableDataList; }
            private set { _availableDataList = value; }
        }
        /// <summary>
        /// 是否去除10%最大值和最小值
        /// </summary>
        public bool RemovePeak10Percent
        {
            // Changing this takes effect on the next Add; the current AvailableDataList and
            // statistics are not recomputed until then.
            get { return _RemovePeak10Percent; }
            set { _RemovePeak10Percent = value; }
        }
        /// <summary>
        /// 限制数量容量
        /// </summary>
        public int LimitCountCapacity
        {
            get { return _limitCountCapacity; }
            private set { _limitCountCapacity = value; }
        }
        /// <summary>
        /// 当前数量容量
        /// </summary>
        public int CurrentCountCapacity
        {
            get { return _currentCountCapacity; }
            private set { _currentCountCapacity = value; }
        }
        /// <summary>
        /// 当前时间容量
        /// </summary>
        public TimeSpan CurrentTimeCapacity
        {
            get { return _currentTimeCapacity; }
            private set { _currentTimeCapacity = value; }
        }

        /// <summary>
        /// 限制压力PaN = (Pamax + Pamin)·0.005
        /// </summary>
        public double LimitFluctuateValue
        {
            get { return this._limitFluctuateValue; }
            private set { this._limitFluctuateValue = value; }
        }
        /// <summary>
        /// 实际压力PaN
        /// </summary>
        public double ActualFluctuateValue
        {
            get { return _actualFluctuateValue; }
            private set { _actualFluctuateValue = value; }
        }
        /// <summary>
        /// 返回队列最大值
        /// </summary>
        public double Max
        {
            get { return _max; }
            private set { _max = value; }
        }

        /// <summary>
        /// 返回队列中位数
        /// </summary>
        public double Middle
        {
            get { return _middle; }
            private set { _middle = value; }
        }

        /// <summary>
        /// 返回队列最小值
        /// </summary>
        public double Min
        {
            get { return _min; }
            private set { _min = value; }
        }

        /// <summary>
        /// 返回队列平均数
        /// </summary>
        public double Average
        {
            get { return _average; }
            private set { _average = value; }
        }

        /// <summary>
        /// 返回计算稳定性的结果
        /// </summary>
        public bool IsStable
        {
            get { return this._isStable; }
            private set { this._isStable = value; }
        }

        /// <summary>
        /// 标准值
        /// </summary>
        public double Result
        {
            get { return this._result; }
            private set { this._result = value; }
        }

        private List<DataCollectorItem> _dataList = new List<DataCollectorItem>();

        private List<DataCollectorItem> _availableDataList = new List<DataCollectorItem>();

        private bool _RemovePeak10Percent = false;
        /// <summary>
        /// Window size when the single-argument constructor is used; a value of zero or less makes
        /// Add empty the list right after appending.
        /// </summary>
        private int _limitCountCapacity = 30;
        private int _currentCountCapacity = 0;
        private TimeSpan _currentTimeCapacity = TimeSpan.FromSeconds(0);

        private double _limitFluctuateValue = double.NaN;

        private double _actualFluctuateValue = double.NaN;

        private double _max = double.NaN;
        private double _middle = double.NaN;
        private double _min = double.NaN;
        private double _average = double.NaN;

        //稳定性标志
        private bool _isStable = false;
        //标准值
        private double _result = double.NaN;


        //最后一个添加的时间
        private DateTime _lastAddTime = DateTime.MinValue;

        /// <summary>
        /// Guards the whole Add update so concurrent Add calls apply their list changes and
        /// statistics one at a time.
        /// </summary>
        private object lockobj = new object();

        /// <summary>
        /// Uses the default window of 30 samples and keeps every sample, with no peak removal.
        /// </summary>
        public CountDataCollector(double limitFluctuateValue)
        {
            this._limitFluctuateValue = limitFluctuateValue;
        }

        public CountDataCollector(double limitFluctuateValue, int limitCountCapacity)
        {
            this._limitCountCapacity = limitCountCapacity;
            this._limitFluctuateValue = limitFluctuateValue;
        }


        public CountDataCollector(double limitFluctuateValue, int limitCountCapacity, bool removePeak10Percent)
        {
            this._limitCountCapacity = limitCountCapacity;
            this._limitFluctuateValue = limitFluctuateValue;
            this._RemovePeak10Percent = removePeak10Percent;
        }

        /// <summary>
        /// 添加一个采样
        /// </summary>
        /// <param name="value">采样的值</param>
        public void Add(double value)
        {
            // NaN不进入队列
            if (double.IsNaN(value))
                return;

            // Everything from appending to recomputing Result happens inside the lock, so one Add
            // writes all its statistics before another Add can start.
            lock (this.lockobj)
            {
                // 构造结构体
                DataCollectorItem item = new DataCollectorItem(value, DateTime.Now);
                // 加入到队列列尾
                this.DataList.Add(item);
                // 移除超过数量的队列头
                while (this.DataList.Count > this.LimitCountCapacity)
                    this.DataList.RemoveAt(0);

                // 计算数据中现在已经收集的数量
                if (this.DataList.Count == 0)
                {
                    this.CurrentCountCapacity = 0;
                    this.CurrentTimeCapacity = TimeSpan.Zero;
                }
                else
                {
                    this.CurrentCountCapacity = this.DataList.Count;
                    // Span from the oldest retained sample to now, measured against DateTime.Now,
                    // the same clock used to stamp each item.
                    this.CurrentTimeCapacity = DateTime.Now - this.DataList[0].Time;
                }

                // 根据是否除去10%峰值进行去峰值，防止0值或超量程极大（小）值来误判
                if (RemovePeak10Percent)
                {
                    // Works on a copy, so DataList keeps every sample while only the statistics
                    // use the trimmed values.
                    this.AvailableDataList = this.GetAvailableDataList();
                }
                else
                {
                    // Without peak removal this is the very same list object as DataList, so later
                    // Add calls change both.
                    this.AvailableDataList = this.DataList;
                }

                this.Max = this.GetMax();
                this.Min = this.GetMin();
                // Computed as the midpoint of Max and Min; e.g. Max 100.04 and Min 99.98 give
                // 100.01.
                this.Middle = (this.Max + this.Min) / 2;
                this.Average = this.GetAverage(this.AvailableDataList);
                // Max minus Min is passed through DecimalDigitsRound.RoundDouble with 6 digits
                // before IsStability compares it with the limit.
                this.ActualFluctuateValue = DecimalDigitsRound.RoundDouble((this.Max - this.Min), 6);
                // Must run after ActualFluctuateValue is set, because IsStability reads that
                // property.
                this.IsStable = IsStability();
                this.Result = this.GetResult();
            }


        }

        /// <summary>
        /// 返回是否一定数据
        /// </summary>
        /// <returns>可以据此判断是否为空</returns>
        public bool IsFull()
        {
            // Full means at least LimitCountCapacity raw samples, counted before any peak removal;
            // because Add trims to the limit, a full list holds exactly that many when the limit
            // is positive.
            if (this.DataList.Count < this.LimitCountCapacity)
                return false;
            else
                return true;
        }

        /// <summary>
        /// 返回是否稳定，列队收集满一倍稳定性结果
        /// </summary>
        /// <returns></returns>
        public bool IsStability()
        {
            // Example: a full window with LimitFluctuateValue 0.05, Max 100.03 and Min 99.99 gives
            // a spread of 0.04, so the result is true. With 29 of 30 samples it is false whatever
            // the spread, and a NaN spread also gives false.
            if (this.IsFull())
                return ActualFluctuateValue <= LimitFluctuateValue;
            else
                return false;
        }

        /// <summary>
        /// 输出字符串（调试用）
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Joins all raw samples, not the trimmed ones, each followed by a full-width comma.
            string dataList = "";
            this.DataList.ForEach(t =>
            {
                dataList += t.Value.ToString() + "，";
            });
            return string.Format("DataList:{0} Max:{1}，Min:{2}，ActualFluctuateValue：{3}，IsStable：{4}", dataList, this.Max, this.Min, ActualFluctuateValue, IsStable);
        }

        /// <summary>
        /// 返回去除10%最大值和最小值之后的队列（20个去除4个后剩下16个）
        /// 将每次排序前的最大值压入栈顶，最小值压入栈底
        /// 最后重新按栈的方式压入列表
        /// </summary>
        /// <returns>一个新的经过处理的列表</returns>
        private List<DataCollectorItem> GetAvailableDataList()
        {
            List<DataCollectorItem> availableDataList = new List<DataCollectorItem>();

            availableDataList.AddRange(this.DataList);

            //20个点去掉4个
            if (this.DataList.Count > 10)
            {
                // Runs Count/10 rounds with integer division, each removing one largest and one
                // smallest item. 20 samples give 2 rounds and 16 left, 30 give 3 rounds and 24
                // left, and 10 or fewer samples are returned untrimmed.
                for (int i = 0; i < (this.DataList.Count / 10); i++)
                {
                    // The sentinels start at the extreme double values so the first scanned item
                    // replaces both.
                    DataCollectorItem maxItem = new DataCollectorItem(double.MinValue, DateTime.Now);
                    DataCollectorItem minItem = new DataCollectorItem(double.MaxValue, DateTime.Now);

                    for (int index = 0; index < availableDataList.Count; index++)
                    {
                        // Strict > keeps the first of several equal largest values, while <= below
                        // keeps the last of several equal smallest values, so when all values are
                        // equal the two picks are different items.
                        if (availableDataList[index] > maxItem)
                            maxItem = availableDataList[index];

                        if (availableDataList[index] <= minItem)
                            minItem = availableDataList[index];
                    }

                    try
                    {
                        // List.Remove matches with DataCollectorItem.Equals, the field-wise
                        // ValueType comparison of value and time. It therefore removes the item
                        // found above, or the first item identical to it in both value and time.
                        availableDataList.Remove(maxItem);
                        availableDataList.Remove(minItem);
                    }
                    catch { }
                }
            }

            return availableDataList;
        }

        /// <summary>
        /// 返回最大值（冗余算法）
        /// </summary>
        /// <returns>值</returns>
        private double GetMax()
        {
            // An empty AvailableDataList yields NaN, which in turn makes Middle and the spread
            // NaN.
            if (this.AvailableDataList.Count == 0)
                return double.NaN;
            else
            {
                List<DataCollectorItem> sortted = new List<DataCollectorItem>();
                sortted.AddRange(this.AvailableDataList);
                // Sorting uses DataCollectorItem.CompareTo, which orders by Value only;
                // AvailableDataList itself stays in arrival order because only the copy is sorted.
                sortted.Sort();
                MaxItem = sortted[sortted.Count - 1];
                return sortted[sortted.Count - 1].Value;
            }
        }

        /// <summary>
        /// 返回最小值（冗余算法）
        /// </summary>
        /// <returns>值</returns>
        private double GetMin()
        {
            if (this.AvailableDataList.Count == 0)
                return double.NaN;
             else
              {
                  List<DataCollectorItem> sortted = new List<DataCollectorItem>();
                  sortted.AddRange(this.AvailableDataList);
                  sortted.Sort();
                  MinItem = sortted[0];
                  return sortted[0].Value;
             }
        }

        /// <summary>
        /// 返回平均值
        /// </summary>
        /// <param name="targetList">目标数据列表</param>
        /// <returns>平均值</returns>
        private double GetAverage(List<DataCollectorItem> targetList)
        {
            // Returns NaN for an empty list.
            if (targetList.Count == 0)
                return double.NaN;
            else
            {
                double sum = 0;
                foreach (DataCollectorItem item in targetList)
                    sum += item.Value;

                return sum / targetList.Count;
            }
        }

        /// <summary>
        /// 返回计算结果
        /// </summary>
        /// <returns></returns>
        private double GetResult()
        {
            if (this.AvailableDataList.Count == 0)
                return double.NaN;
            else
            {
                // Result is the mean of AvailableDataList like Average, with the values summed in
                // ascending order; e.g. trimmed values 99.99, 100.01 and 100.03 give 100.01.
                List<DataCollectorItem> sortted = new List<DataCollectorItem>();
                sortted.AddRange(this.AvailableDataList);
                sortted.Sort();
                return this.GetAverage(sortted);
            }
        }
    }
}
