using System;
using Microsoft.Research.DynamicDataDisplay.Charts.Axes;
using Selbera.DynamicDataDisplay.Controls.Interfaces;
using Selbera.DynamicDataDisplay.Controls.Points;

namespace Selbera.DynamicDataDisplay.Controls.Common
{
    /// <summary>
    /// 提供对点变换方法
    /// </summary>
    /// <typeparam name="TPoint">TimeAxisLineChart 点类型</typeparam>
    public class PointTransformer<TPoint> where TPoint : IChartPoint
    {
        /// <summary>
        /// 数据转换到显示方法
        /// </summary>
        public Func<TPoint,System.Windows.Point> DataToViewport { get; set; }

        /// <summary>
        /// 显示转换到数据方法，第二个参数是辅助数据
        /// </summary>
        public Func<System.Windows.Point,object,TPoint> ViewportToData { get; set; }

        /// <summary>
        /// 点转换到横轴数据方法
        /// </summary>
        public Func<TPoint,double> XMapping { get; set; }

        /// <summary>
        /// 点转换到纵轴数据方法
        /// </summary>
        public Func<TPoint,double> YMapping { get; set; }

        /// <summary>
        /// 横轴数据坐标转换到文本值方法
        /// </summary>
        public Func<double,string> XTextMapping { get; set; }

        /// <summary>
        /// 纵轴数据坐标转换到文本值方法
        /// </summary>
        public Func<double,string> YTextMapping { get; set; }

        /// <summary>
        /// Tick 数据转换方法，用于标签显示时间
        /// </summary>
        public Func<LabelTickInfo<TimeSpan>, string> XLabelTickFormatter { get; set; }

        /// <summary>
        /// Tick 数据转换方法，用于标签显示用户数据
        /// </summary>
        public Func<LabelTickInfo<double>, string> YLabelTickFormatter { get; set; }
    }
}
