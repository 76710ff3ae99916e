using Selbera.DynamicDataDisplay.Controls.Interfaces;
using Selbera.DynamicDataDisplay.Controls.Points;
using Microsoft.Research.DynamicDataDisplay;
using Microsoft.Research.DynamicDataDisplay.Charts.Axes;
using System;
using System.Collections.Generic;
using System.Windows.Threading;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Controls;
using System.Windows.Documents;
using Microsoft.Research.DynamicDataDisplay.Charts;
using Microsoft.Research.DynamicDataDisplay.PointMarkers;
using Microsoft.Research.DynamicDataDisplay.Charts.Navigation;
using Microsoft.Research.DynamicDataDisplay.ViewportRestrictions;
using Selbera.DynamicDataDisplay.Controls.Common;

namespace Selbera.DynamicDataDisplay.Controls.Charts
{
    /// <summary>
    /// Represents additional chart for TimeAxisLineChart.
    /// </summary>
    public class TimeAxisLineAdditionalChart : DependencyObject, INameable, IChartPlotterElement, IDataExportable
    {
        #region 构造方法和字段

        /// <summary>
        /// Set on attach from the plotter's selected additional chart and cleared on detach;
        /// property handlers check it for null.
        /// </summary>
        private InjectedPlotterBase _SelfPlotterControl ;        /// <summary>
        /// 此字段隶属当前额外图控件
        /// </summary>
        internal InjectedPlotterBase SelfPlotterControl{ get { return _SelfPlotterControl; } }

        private TimeAxisLineChart _ChartPlotter ;
        #endregion

        /// <summary>
        /// 此可视矩形代理数据集附加图表可视矩形
        /// </summary>
        public Rect VisibleRectangle
        {
            get { return (Rect)GetValue(VisibleRectangleProperty); }
            set { SetValue(VisibleRectangleProperty, value); }
        }
        /// <summary>
        /// Identifies VisibleRectangle dependency property.
        /// </summary>
        public static readonly DependencyProperty VisibleRectangleProperty = DependencyProperty.Register(
          "VisibleRectangle",
          typeof(Rect),
          typeof(TimeAxisLineAdditionalChart),
          new FrameworkPropertyMetadata(
              Rect.Empty,
              FrameworkPropertyMetadataOptions.BindsTwoWayByDefault | FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsRender,
              OnPlotterPropertyChanged));


        /// <summary>
        /// 此值表示附加图表配置范围
        /// </summary>
        public Rect Domain
        {
            get { return (Rect)GetValue(DomainProperty); }
            set { SetValue(DomainProperty, value); }
        }
        /// <summary>
        /// Identifies Domain dependency property.
        /// </summary>
        public static readonly DependencyProperty DomainProperty = DependencyProperty.Register(
          "Domain",
          typeof(Rect),
          typeof(TimeAxisLineAdditionalChart),
          new FrameworkPropertyMetadata(
				Rect.Empty,
              FrameworkPropertyMetadataOptions.BindsTwoWayByDefault | FrameworkPropertyMetadataOptions.AffectsRender,
              OnPlotterPropertyChanged));

        /// <summary>
        /// 指定数据域范围
        /// </summary>
        public TimeAxisLineChartRect DataDomain
        {
            get { return (TimeAxisLineChartRect) GetValue(DataDomainProperty); }
            set { SetValue(DataDomainProperty, value); }
        }
        /// <summary>
        /// Identifies DataDomain dependency property.
        /// </summary>
        public static readonly DependencyProperty DataDomainProperty = DependencyProperty.Register(
          "DataDomain",
          typeof(TimeAxisLineChartRect),
          typeof(TimeAxisLineAdditionalChart),
          new FrameworkPropertyMetadata(
                null,
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault | FrameworkPropertyMetadataOptions.AffectsRender,
                OnDataDomainPropertyChanged));

        /// <summary>
        /// Before attaching, the domain cannot be mapped through the plotter's transformer, so the
        /// change is queued and replayed on attach.
        /// </summary>
        private static void OnDataDomainPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var chartPlotter = d as TimeAxisLineAdditionalChart;
            var dataDomain = e.NewValue as TimeAxisLineChartRect;
            // The cast assumes this handler is registered only for TimeAxisLineAdditionalChart.
            if (chartPlotter._IsChartPlotterAttached)
            {
                chartPlotter.SetDataDomain(dataDomain);
            }
            else
            {
                // The lambda captures this particular value; several changes before attach queue
                // several calls that run in order, and the last one wins.
                chartPlotter._ActionsToDoAfterAttached.Add(()=> chartPlotter.SetDataDomain(dataDomain));
            }
        }

        /// <summary>
        /// Shared change handler for VisibleRectangle and Domain; it pushes the new value into the
        /// injected plotter when there is one.
        /// </summary>
        private static void OnPlotterPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var chartPlotter = d as TimeAxisLineAdditionalChart;
            chartPlotter.RaisePlotterPropertyChanged(d, e);
        }

        private void RaisePlotterPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.Property != null)
            {
                if (e.Property == VisibleRectangleProperty)
                {
                    // Before attaching there is no injected plotter, so the value is only stored;
                    // OnChartPlotterAttached re-sets it to push it through.
                    if (_SelfPlotterControl?.Viewport != null)
                    {
                        _SelfPlotterControl.Viewport.RealTimeVisible = (Rect)e.NewValue;
                    }
                }
                else if (e.Property == DomainProperty)
                {
                    if (_SelfPlotterControl != null)
                    {
                        _SelfPlotterControl.Domain = (Rect) e.NewValue;
                    }
                }
            }
        }

        private bool _IsChartPlotterAttached  = false;
        private List<Action> _ActionsToDoAfterAttached = new List<Action>();


        /// <summary>
        /// 从指定的数据域计算 Domain，可视范围适应数据大小
        /// </summary>
        private void SetDataDomain(TimeAxisLineChartRect dataDomain)
        {
            // A null data domain leaves Domain and the visible area untouched, while an empty one
            // clears Domain.
            if (dataDomain == null) { return;}
            if (dataDomain.IsEmpty)
            {
                Domain = Rect.Empty;
            }
            else
            {
                var leftBottom = new TimeAxisLineChartPoint()
                {
                    YValue = dataDomain.BottomValue,
                    TimeAt = dataDomain.LeftTimeAt,
                    TimeLong = dataDomain.LeftTimeLong,
                };
                var rightTop = new TimeAxisLineChartPoint()
                {
                    YValue = dataDomain.TopValue,
                    TimeAt = dataDomain.RightTimeAt,
                    TimeLong = dataDomain.RightTimeLong,
                };
                
                // XMapping and YMapping come from the attached plotter, so this must run only
                // after attaching.
                var left = _ChartPlotter.PointTransformer.XMapping(leftBottom);
                // The y mapped from the bottom point is named top and the one from the top point
                // bottom; Rect built from two corner points orders them itself, so the result does
                // not depend on which is larger.
                var top = _ChartPlotter.PointTransformer.YMapping(leftBottom);
                var right = _ChartPlotter.PointTransformer.XMapping(rightTop);
                var bottom = _ChartPlotter.PointTransformer.YMapping(rightTop);

                var domain = new Rect(new Point(left,top),new Point(right,bottom));
                Domain = domain;

                // Visible is set under UpdateOnceOnly and the change type is then reset to None,
                // so that only this one assignment is applied as an update.
                _SelfPlotterControl.Viewport.SetChangeType(ChangeType.UpdateOnceOnly);
                _SelfPlotterControl.Viewport.Visible = domain;
                _SelfPlotterControl.Viewport.SetChangeType(ChangeType.None);
            }
        }

        #region Conjunction mode
        /// <summary>
        /// 连接图表可视范围模式，控制可视范围的 X、Y 方向缩放和拖动
        /// </summary>
        public ChartConjunctionMode ConjunctionMode
        {
            get
            {
                return InternalConjunctionMode;
            }
            set
            {
                InternalConjunctionMode = value;
            }
        }

        /// <summary>
        /// The public value is assigned here directly; ChartConjunctionMode must convert to
        /// ViewportConjunctionMode for this to compile.
        /// </summary>
        internal ViewportConjunctionMode InternalConjunctionMode { get; private set; }
        #endregion
        #region Horizontal Axis
        /// <summary>
        /// 额外图横轴 - 是否可视
        /// </summary>
        public bool IsHorizontalAxisVisible { get; set; }

        /// <summary>
        /// 额外图横轴 - 放置位置
        /// </summary>
        public System.Windows.Controls.Dock HorizontalAxisPlacement
        {
            get
            {
                return AxisPlacementToDock(InternalHorizontalAxisPlacement);
            }
            set
            {
                InternalHorizontalAxisPlacement = DockToAxisPlacement(value);
            }
        }

        internal AxisPlacement InternalHorizontalAxisPlacement { get;private set; } 

        /// <summary>
        /// 额外图横轴 - 标题可视
        /// </summary>
        public bool IsHorizontalAxisTitleVisible { get; set; }

        /// <summary>
        /// 额外图横轴 - 标题文本
        /// </summary>
        public string HorizontalAxisTitleText { get; set; }

        #endregion
        #region Vertical Axis
        /// <summary>
        /// 额外图纵轴 - 是否可视
        /// </summary>
        public bool IsVerticalAxisVisible { get; set; }

        /// <summary>
        /// 额外图纵轴 - 放置轴
        /// </summary>
        public System.Windows.Controls.Dock VerticalAxisPlacement
        {
            get
            {
                return AxisPlacementToDock(InternalVerticalAxisPlacement);
            }
            set
            {
                InternalVerticalAxisPlacement = DockToAxisPlacement(value);
            }
        }

        internal AxisPlacement InternalVerticalAxisPlacement { get; private set; }

        /// <summary>
        /// 额外图纵轴 - 标题可视
        /// </summary>
        public bool IsVerticalAxisTitleVisible { get; set; }

        /// <summary>
        /// 额外图纵轴 - 标题文本
        /// </summary>
        public string VerticalAxisTitleText { get; set; }
        #endregion

        /// <summary>
        /// Any Dock value outside the four cases maps to Left.
        /// </summary>
        private AxisPlacement DockToAxisPlacement(System.Windows.Controls.Dock dock)
        {
            var axisPlacement = AxisPlacement.Left;
            switch (dock)
            {
                case Dock.Left:
                    axisPlacement = AxisPlacement.Left;
                    break;
                case Dock.Top:
                    axisPlacement = AxisPlacement.Top;
                    break;
                case Dock.Right:
                    axisPlacement = AxisPlacement.Right;
                    break;
                case Dock.Bottom:
                    axisPlacement = AxisPlacement.Bottom;
                    break;
            }
            return axisPlacement;
        }

        /// <summary>
        /// Any placement outside the four cases maps to Left.
        /// </summary>
        private Dock AxisPlacementToDock(AxisPlacement axisPlacement)
        {
            var dock = Dock.Left;
            switch (axisPlacement)
            {
                case AxisPlacement.Left:
                    dock = Dock.Left;
                    break;
                case AxisPlacement.Right:
                    dock = Dock.Right;
                    break;
                case AxisPlacement.Top:
                    dock = Dock.Top;
                    break;
                case AxisPlacement.Bottom:
                    dock = Dock.Bottom;
                    break;
            }
            return dock;
        }

        public string Name { get; set; }

        public string MyName { get { return Name; } set { Name = value; } }

        public IChartPlotter ChartPlotter
        {
            get { return _ChartPlotter; }
        }

        public void OnChartPlotterAttached(IChartPlotter chartPlotter)
        {
            var tempChartPlotter = chartPlotter as TimeAxisLineChart;
            _ChartPlotter = tempChartPlotter;
            // A plotter that is not a TimeAxisLineChart makes tempChartPlotter null and throws
            // here.
            _SelfPlotterControl = tempChartPlotter.GetSelectedAdditionalChart();

            var dataDomain = DataDomain;
            // The value is set to a different one and then back so the change handlers fire again;
            // setting the same value raises no change callback.
            DataDomain = TimeAxisLineChartRect.Empty; //清空
            // This runs while _IsChartPlotterAttached is still false, so SetDataDomain is queued
            // and runs in DoActionsAfterAttached below.
            DataDomain=dataDomain; //重新设置
            var visibleRectangle = VisibleRectangle;
            // Rect.Empty first, so restoring the old value counts as a change and reaches the
            // injected plotter's viewport.
            VisibleRectangle=Rect.Empty; //清空
            VisibleRectangle=visibleRectangle;  //重新设置

            // The flag is set before the queue runs so that later DataDomain changes are applied
            // at once rather than queued.
            _IsChartPlotterAttached = true;
            DoActionsAfterAttached();
        }

        public void OnChartPlotterDetaching(IChartPlotter chartPlotter)
        {
            // From here on, DataDomain changes are queued again until the next attach.
            _IsChartPlotterAttached = false;

            _ChartPlotter = null;
            _SelfPlotterControl = null;
        }

        private void DoActionsAfterAttached()
        {
            foreach (var action in _ActionsToDoAfterAttached)
            {
                action();
            }
            // Cleared after running so queued actions run once, on the first attach that follows
            // them.
            _ActionsToDoAfterAttached.Clear();
        }

        public IChartElementData ExportData()
        {
            return null;
        }

        public void ImportData(IChartElementData chartElementData)
        {
        }
    }
}
