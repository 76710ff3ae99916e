/*
 * Base for one pressure set point's test results, generic over the element type T of ProcessData.
 * It carries the point's Index and SetPoint, the ascending, descending and overall averages, the
 * maximum reading and hysteresis errors with their percent forms, and a verdict for each of those
 * two checks. All values are plain stored fields with no logic linking them. The class is
 * abstract, so only derived types can be created.
 */
using System;
using System.Collections.Generic;

namespace Selbera.ACal.Dto.Reports.Pressures
{
    /// <summary>
    /// 压力点测试结果基类
    /// </summary>
    public abstract class PressureSetPointResult<T> where T : class
    {
        /// <summary>
        /// 压力点索引
        /// </summary>
        private int _Index;
        /// <summary>
        /// Defaults to 0, so an unset index looks the same as the first point.
        /// </summary>
        public int Index
        {
            get { return _Index; }
            set { _Index = value; }
        }
        /// <summary>
        /// 额定值（设定值）
        /// </summary>
        private Nullable<double> _SetPoint;
        public Nullable<double> SetPoint
        {
            get { return _SetPoint; }
            set { _SetPoint = value; }
        }
        /// <summary>
        /// 处理数据
        /// </summary>
        public List<T> ProcessData
        {
            // Auto-property with no initializer, so ProcessData is null until a list is assigned.
            // T is limited to reference types.
            get;
            set;
        }
        /// <summary>
        /// 上升平均值
        /// </summary>
        private Nullable<double> _AscAverageValue;
        public Nullable<double> AscAverageValue
        {
            get { return _AscAverageValue; }
            set { _AscAverageValue = value; }
        }
        /// <summary>
        /// 下降平均值
        /// </summary>
        private Nullable<double> _DescAverageValue;
        public Nullable<double> DescAverageValue
        {
            get { return _DescAverageValue; }
            set { _DescAverageValue = value; }
        }
        /// <summary>
        /// 平均值
        /// </summary>
        private Nullable<double> _AverageValue;
        /// <summary>
        /// The overall average is stored separately from the ascending and descending averages, and
        /// nothing here computes it from them.
        /// </summary>
        public Nullable<double> AverageValue
        {
            get { return _AverageValue; }
            set { _AverageValue = value; }
        }
        /// <summary>
        /// 最大读数误差
        /// </summary>
        private Nullable<double> _MaxReadingError;
        public Nullable<double> MaxReadingError
        {
            get { return _MaxReadingError; }
            set { _MaxReadingError = value; }
        }
        /// <summary>
        /// 最大读数误差百分比
        /// </summary>
        private Nullable<double> _MaxReadingErrorPercent;
        public Nullable<double> MaxReadingErrorPercent
        {
            get { return _MaxReadingErrorPercent; }
            set { _MaxReadingErrorPercent = value; }
        }
        /// <summary>
        /// 最大回程差
        /// </summary>
        private Nullable<double> _MaxHysteresisError;
        public Nullable<double> MaxHysteresisError
        {
            get { return _MaxHysteresisError; }
            set { _MaxHysteresisError = value; }
        }
        /// <summary>
        /// 最大回程差百分比
        /// </summary>
        private Nullable<double> _MaxHysteresisErrorPercent;
        public Nullable<double> MaxHysteresisErrorPercent
        {
            get { return _MaxHysteresisErrorPercent; }
            set { _MaxHysteresisErrorPercent = value; }
        }
        /// <summary>
        /// 读数误差测试结果
        /// </summary>
        private Data.TestItemState _ResultOfReadingError = Data.TestItemState.Testing;
        /// <summary>
        /// Both per-point verdicts start as Testing and stay pending until code writes a result.
        /// </summary>
        public Data.TestItemState ResultOfReadingError
        {
            get { return _ResultOfReadingError; }
            set { _ResultOfReadingError = value; }
        }
        /// <summary>
        /// 回程差测试结果
        /// </summary>
        private Data.TestItemState _ResultOfHysteresisError = Data.TestItemState.Testing;
        public Data.TestItemState ResultOfHysteresisError
        {
            get { return _ResultOfHysteresisError; }
            set { _ResultOfHysteresisError = value; }
        }
    }
}
