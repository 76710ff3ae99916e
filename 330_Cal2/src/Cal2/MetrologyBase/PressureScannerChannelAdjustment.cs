/*
 * Holds adjustment data for pressure scanner channels as bindable view models. Each point pairs a
 * scanner reading with the standard value applied, and a data object ties a channel number to its
 * collection of points. A coefficients object stores a slope and an offset for a channel. These
 * classes only store values; nothing in them computes coefficients from the points.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq.Expressions;

using Cal2.Windows.Mvvm;

using Double = System.Double;

namespace Cal2.MetrologyBase
{
    /// <summary>
    /// 压力扫描仪的通道调整数据点
    /// </summary>
    public class PressureScannerChannelAdjustmentPoint : SimpleViewModel
    {
        /// <summary>
        /// Reading taken from the scanner at one point; it is paired with StandardValue for the
        /// same point.
        /// </summary>
        private Double _SampleValue;
        /// <summary>
        /// 扫描仪示数
        /// </summary>
        public Double SampleValue
        {
            get { return _SampleValue; }
            set { this.SetPropertyValue(ref _SampleValue, value, () => SampleValue); }
        }

        private Double _StandardValue;
        /// <summary>
        /// 输入标准值
        /// </summary>
        public Double StandardValue
        {
            get { return _StandardValue; }
            set { this.SetPropertyValue(ref _StandardValue, value, () => StandardValue); }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="sampleValue">扫描仪示数</param>
        /// <param name="standardValue">输入标准值</param>
        public PressureScannerChannelAdjustmentPoint(Double sampleValue, Double standardValue)
        {
            // Assigns through the properties, so the values pass through SetPropertyValue like any
            // later edit.
            this.SampleValue = sampleValue;
            this.StandardValue = standardValue;
        }
    }

    /// <summary>
    /// 压力扫描仪通道的调整系数
    /// </summary>
    public class PressureScannerChannelAdjustmentCoefficients : SimpleViewModel
    {
        /// <summary>
        /// The channel number is stored as given; no range check ties it to a scanner's channel
        /// count.
        /// </summary>
        private Int32 _ChannelNumber;
        /// <summary>
        /// 通道号
        /// </summary>
        public Int32 ChannelNumber
        {
            get { return _ChannelNumber; }
            set { this.SetPropertyValue(ref _ChannelNumber, value, () => ChannelNumber); }
        }

        /// <summary>
        /// Slope and Offset are plain stored numbers that callers set; nothing here derives or
        /// checks them.
        /// </summary>
        private Double _Slope;
        /// <summary>
        /// 斜率
        /// </summary>
        public Double Slope
        {
            get { return _Slope; }
            set { this.SetPropertyValue(ref _Slope, value, () => Slope); }
        }

        private Double _Offset;
        /// <summary>
        /// 偏置(增益、截距等)
        /// </summary>
        public Double Offset
        {
            get { return _Offset; }
            set { this.SetPropertyValue(ref _Offset, value, () => Offset); }
        }
    }

    /// <summary>
    /// 压力扫描仪通道的调整数据
    /// </summary>
    public class PressureScannerChannelAdjustmentData : SimpleViewModel
    {
        private Int32 _ChannelNumber;
        /// <summary>
        /// 通道号
        /// </summary>
        public Int32 ChannelNumber
        {
            get { return _ChannelNumber; }
            set { this.SetPropertyValue(ref _ChannelNumber, value, () => ChannelNumber); }
        }

        /// <summary>
        /// An ObservableCollection, so adding or removing points raises collection change
        /// notifications for bound views; replacing the whole collection goes through the property
        /// setter instead.
        /// </summary>
        private ObservableCollection<PressureScannerChannelAdjustmentPoint> _AdjustmentPoints;
        /// <summary>
        /// 调整点集合
        /// </summary>
        public ObservableCollection<PressureScannerChannelAdjustmentPoint> AdjustmentPoints
        {
            get { return _AdjustmentPoints; }
            set { this.SetPropertyValue(ref _AdjustmentPoints, value, () => AdjustmentPoints); }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="channelNumber">通道号</param>
        /// <param name="adjustmentPoints">调整点集合</param>
        public PressureScannerChannelAdjustmentData(Int32 channelNumber, ObservableCollection<PressureScannerChannelAdjustmentPoint> adjustmentPoints)
        {
            this.ChannelNumber = channelNumber;
            // Stores the collection passed in, which may be null; no points are added or checked
            // here.
            this.AdjustmentPoints = adjustmentPoints;
        }
    }
}
