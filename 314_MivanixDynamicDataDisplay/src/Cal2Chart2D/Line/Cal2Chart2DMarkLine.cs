/*
 * Draws one marker line through a single point, horizontal or vertical, with a pen and text, by
 * forwarding its drawing properties to a TextSimpleLineMarker. SetMarkLinePoint maps the point
 * through the X and Y mappings, so the position is recomputed whenever MarkPoint or either mapping
 * changes, and only once both mappings are set. Attaching to a UcCal2Chart2DPlotter takes its
 * mappings and listens for later mapping changes until detach. ExportData and ImportData convert
 * the line to and from a MarkLineData record.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.Research.DynamicDataDisplay;
using Microsoft.Research.DynamicDataDisplay.Navigation;
using Cal2.DynamicDataDisplay.Interfaces;
using Cal2.DynamicDataDisplay.Cal2Chart2D.ElementData;

namespace Cal2.DynamicDataDisplay.Cal2Chart2D.Line
{
    /// <summary>
    /// 2D 标记线；
    /// </summary>
    public class Cal2Chart2DMarkLine<TPoint> : IChartLine<IChartPoint>, IDataExportable, IChartPlotterElement
        where TPoint : IChartPoint, IDataExportable, new()
    {
        /// <summary>
        /// Defaults: no name, default TPoint, horizontal orientation, the fallback dashed black pen
        /// and empty text.
        /// </summary>
        public Cal2Chart2DMarkLine()
            : this(null, default(TPoint), Orientation.Horizontal, null, null)
        { }

        public Cal2Chart2DMarkLine(string name, TPoint markPoint, Orientation lineOrientation, Pen linePen, string markText)
        {
            _Name = name ?? string.Empty;
            // The marker must exist before the property setters below run, because each of them
            // writes to it.
            _MarkLine = new TextSimpleLineMarker();
            // The mappings are still null here, so no marker position is computed yet.
            MarkPoint = markPoint;
            LineOrientation = lineOrientation;
            // Fallback pen: black, thickness 1, dash pattern 20 on and 10 off with offset 0.
            Pen pen = linePen != null && linePen.Brush != null ? linePen : new Pen(Brushes.Black, 1) { DashStyle = new DashStyle(new double[] { 20, 10 }, 0) };
            LinePen = pen;
            MarkText = markText ?? string.Empty;
        }

        private string _Name;
        public string Name
        {
            get { return _Name; }
        }

        private TextSimpleLineMarker _MarkLine;
        public TextSimpleLineMarker MarkLine
        {
            get { return _MarkLine; }
        }

        private TPoint _MarkPoint;
        public TPoint MarkPoint
        {
            get { return _MarkPoint; }
            set
            {
                // Compares by reference, so assigning the same instance does nothing, while any
                // other instance, even with equal values, recomputes the marker point.
                if ((object)_MarkPoint != (object)value)
                {
                    _MarkPoint = value;
                    SetMarkLinePoint(_MarkPoint);
                }
            }
        }

        private Orientation _LineOrientation;
        public Orientation LineOrientation
        {
            get { return _LineOrientation; }
            set
            {
                // No change check: every assignment is pushed to the marker.
                _LineOrientation = value;
                _MarkLine.LineOrientation = _LineOrientation;
            }
        }

        private Pen _LinePen;
        public Pen LinePen
        {
            get { return _LinePen; }
            set
            {
                // Pens are compared by reference, so any different Pen object is forwarded.
                if (_LinePen != value)
                {
                    _LinePen = value;
                    _MarkLine.LinePen = _LinePen;
                }
            }
        }

        private string _MarkText;
        public string MarkText
        {
            get { return _MarkText; }
            set
            {
                if (_MarkText != value)
                {
                    _MarkText = value;
                    _MarkLine.Text = _MarkText;
                }
            }
        }

        private Vector _MarkTextLocationShift;
        public Vector MarkTextLocationShift
        {
            get { return _MarkTextLocationShift; }
            set
            {
                // Vector compares by components, so an equal shift is not reassigned.
                if (_MarkTextLocationShift != value)
                {
                    _MarkTextLocationShift = value;
                    _MarkLine.TextLocationShift = _MarkTextLocationShift;
                }
            }
        }

        /// <summary>
        /// 标记点的 X 映射关系；
        /// </summary>
        private Func<TPoint, double> _XMapping;
        public Func<TPoint, double> XMapping
        {
            get { return _XMapping; }
            set
            {
                // Setting a mapping recomputes the marker point from the current MarkPoint.
                if (_XMapping != value)
                {
                    _XMapping = value;
                    SetMarkLinePoint(_MarkPoint);
                }
            }
        }

        private Func<TPoint, double> _YMapping;
        public Func<TPoint, double> YMapping
        {
            get { return _YMapping; }
            set
            {
                if (_YMapping != value)
                {
                    _YMapping = value;
                    SetMarkLinePoint(_MarkPoint);
                }
            }
        }

        /// <summary>
        /// 刷新坐标系（即：重绘虚拟屏幕内将绘制的内容）；
        /// </summary>
        public void RefreshViewportVisible()
        {
            // Raises the same refresh request as the line class; before attach only the empty
            // default delegate runs.
            var e = new DependencyPropertyChangedEventArgs(Viewport2D.VisibleProperty, null, null);
            RefreshViewport(e);
        }

        /// <summary>
        /// 当绘图器属性发生改变时，根据属性的不同类型别更新子元素属性值；
        /// </summary>
        private void UpdatePropertyValue(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only the two mapping properties are handled; their setters recompute the marker
            // point.
            if (e.Property != null)
            {
                if (e.Property == UcCal2Chart2DPlotter.XMappingProperty)
                {
                    XMapping = (Func<TPoint, double>)e.NewValue;
                }
                else if (e.Property == UcCal2Chart2DPlotter.YMappingProperty)
                {
                    YMapping = (Func<TPoint, double>)e.NewValue;
                }
            }
        }

        private void SetMarkLinePoint(TPoint markPoint)
        {
            // Both mappings are required; with only one set, the marker keeps its previous point.
            // Example: a point mapped to x 3 and y 5 sets Point to (3, 5).
            if (_XMapping != null && _YMapping != null)
            {
                double x = _XMapping(markPoint);
                double y = _YMapping(markPoint);
                _MarkLine.Point = new System.Windows.Point(x, y);
            }
        }

        /// <summary>
        /// 请求刷新绘图器坐标系事件；
        /// </summary>
        private event DependencyPropertyChangedEventHandler RequireRefreshViewportProperty = delegate { };
        private void RefreshViewport(DependencyPropertyChangedEventArgs e)
        {
            RequireRefreshViewportProperty(this, e);
        }

        /// <summary>
        /// Set on attach and cleared on detach.
        /// </summary>
        private UcCal2Chart2DPlotter _ChartPlotter;
        public IChartPlotter ChartPlotter
        {
            get { return _ChartPlotter; }
        }

        /// <summary>
        /// 当线元素被添加或插入至绘图器的线集合时；
        /// </summary>
        public void OnChartPlotterAttached(IChartPlotter chartPlotter)
        {
            // chartPlotter must be a UcCal2Chart2DPlotter: for any other type the as-cast gives
            // null and the next access throws.
            UcCal2Chart2DPlotter plotter = chartPlotter as UcCal2Chart2DPlotter;
            _ChartPlotter = plotter;

            // A plotter mapping of another point type becomes null through the as-cast.
            XMapping = plotter.XMapping as Func<TPoint, double>;
            YMapping = plotter.YMapping as Func<TPoint, double>;

            plotter.PlotterChildrenPropertyChanged += UpdatePropertyValue;
            RequireRefreshViewportProperty += plotter.RefreshViewportProperty;
            // Recomputes even when both mappings were unchanged, because their setters skip
            // SetMarkLinePoint in that case.
            SetMarkLinePoint(_MarkPoint);
        }

        public void OnChartPlotterDetaching(IChartPlotter chartPlotter)
        {
            UcCal2Chart2DPlotter plotter = chartPlotter as UcCal2Chart2DPlotter;
            // Removes both subscriptions added in OnChartPlotterAttached.
            RequireRefreshViewportProperty -= plotter.RefreshViewportProperty;
            plotter.PlotterChildrenPropertyChanged -= UpdatePropertyValue;
            _ChartPlotter = null;
        }

        #region IDataExportable 成员

        public IChartElementData ExportData()
        {
            MarkLineData markLineData = new MarkLineData();

            //Cal2Chart2DMarkLine --> 
            markLineData.Name = Name;

            //MarkLine --> 
            markLineData.MarkPoint_Data = MarkPoint != null ? MarkPoint.ExportData() : null;
            // Orientation is stored as its enum integer and cast back on import.
            markLineData.LineOrientation_Int = (int)LineOrientation;
            // The brush is stored as its string form and parsed back with BrushConverter on
            // import.
            markLineData.LinePen_Brush_String = LinePen.Brush.ToString();
            markLineData.LinePen_Thickness = LinePen.Thickness;
            // Dashes are written with the invariant culture so DoubleCollection.Parse reads them
            // back on import regardless of the current culture; null dashes leave the field null.
            if (LinePen.DashStyle.Dashes != null) markLineData.LinePen_DashStyle_Dashes_String = LinePen.DashStyle.Dashes.ToString(System.Globalization.CultureInfo.InvariantCulture);
            markLineData.LinePen_DashStyle_Offset = LinePen.DashStyle.Offset;
            markLineData.MarkText = MarkText;
            markLineData.MarkTextLocationShift = MarkTextLocationShift;

            return markLineData;
        }

        public void ImportData(IChartElementData chartElementData)
        {
            // Input that is not a MarkLineData is ignored.
            MarkLineData markLineData = chartElementData as MarkLineData;
            if (markLineData != null)
            {
                //Cal2Chart2DMarkLine --> 
                _Name = markLineData.Name;

                // A new TPoint is filled from the stored point data, which may be null; as a new
                // instance it differs by reference, so assigning it always recomputes the marker
                // point.
                TPoint point = Activator.CreateInstance<TPoint>();
                point.ImportData(markLineData.MarkPoint_Data);
                MarkPoint = point;

                LineOrientation = (Orientation)markLineData.LineOrientation_Int;

                Brush pen_Brush = (Brush)new BrushConverter().ConvertFromString(markLineData.LinePen_Brush_String);
                double pen_Thickness = markLineData.LinePen_Thickness;
                DoubleCollection pen_DashStyle_Dashes = null;
                // A null dash string leaves the dashes null in the rebuilt DashStyle.
                if (markLineData.LinePen_DashStyle_Dashes_String != null) pen_DashStyle_Dashes = DoubleCollection.Parse(markLineData.LinePen_DashStyle_Dashes_String);
                double pen_DashStyle_Offset = markLineData.LinePen_DashStyle_Offset;
                DashStyle pen_DashStyle = new DashStyle(pen_DashStyle_Dashes, pen_DashStyle_Offset);
                // The whole pen is replaced, so the marker receives a new Pen instance.
                Pen pen = new Pen(pen_Brush, pen_Thickness) { DashStyle = pen_DashStyle };
                LinePen = pen;

                MarkText = markLineData.MarkText;
                MarkTextLocationShift = markLineData.MarkTextLocationShift;
            }
        }

        #endregion
    }
}
