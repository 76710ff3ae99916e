using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.Research.DynamicDataDisplay;
using Microsoft.Research.DynamicDataDisplay.Charts;
using Microsoft.Research.DynamicDataDisplay.Navigation;
using Selbera.DynamicDataDisplay.Controls.Charts;
using Selbera.DynamicDataDisplay.Controls.ElementData;
using Selbera.DynamicDataDisplay.Controls.Interfaces;

namespace Selbera.DynamicDataDisplay.Controls.Lines {
    /// <summary>Represents axis mark that point to line chart data point.</summary>
    /// <typeparam name="TPoint">Type of line chart point.</typeparam>
    public class TimeAxisLineChartMarkLine<TPoint> : INameable, IChartPlotterElement, IDataExportable
                                                     where TPoint : IChartPoint, IDataExportable, new() {

        private string _Name;
        private TextSimpleLineMarker _MarkLine;
        private TPoint _MarkPoint;
        private Orientation _LineOrientation;
        private Pen _LinePen;
        private string _MarkText;
        private Vector _MarkTextLocationShift;
        private Func<TPoint,double> _XMapping;
        private Func<TPoint,double> _YMapping;
        private TimeAxisLineChart _ChartPlotter;

        /// <summary>Construct instance of TimeAxisLineChartMarkLine class.</summary>
        public TimeAxisLineChartMarkLine() : this(null, default(TPoint), Orientation.Horizontal, null, null) { }

        /// <summary>Construct instance of TimeAxisLineChartMarkLine class.</summary>
        /// <param name="name">Name of mark line.</param>
        /// <param name="markPoint">Line chart point that is specified.</param>
        /// <param name="lineOrientation">When time is vertical, specified as Orientation.Vertical
        /// When price is horizontal, specified as Orientation.Horizontal</param>
        /// <param name="linePen">Pen when mark line is drawn</param>
        /// <param name="markText">Text when mark line drawn</param>
        public TimeAxisLineChartMarkLine(string name, TPoint markPoint, Orientation lineOrientation, Pen linePen, string markText) {
            this._Name = name ?? String.Empty;
            this._MarkLine = new TextSimpleLineMarker();
            // Assigned through the property so SetMarkLinePoint runs, although no mapping exists
            // yet at construction and the marker point is only set after attachment.
            this.MarkPoint = markPoint;
            this.LineOrientation = lineOrientation;
            // A pen without a brush is replaced, because ExportData calls
            // LinePen.Brush.ToString(). The default is a black 1-unit line dashed 20 on, 10 off,
            // in multiples of the thickness.
            this.LinePen = (linePen != null && linePen.Brush != null) ? linePen : new Pen(Brushes.Black, 1) {DashStyle = new DashStyle(new []{20d, 10d}, 0)};
            this.MarkText = markText ?? String.Empty;
        }

        private event DependencyPropertyChangedEventHandler RequireRefreshViewportProperty;

        /// <summary>Gets Name.</summary>
        public string Name {
            get { return _Name; }
        }

        /// <summary>Gets MarkLine as TextSimpleLineMarker class. Basically not changed.</summary>
        public TextSimpleLineMarker MarkLine {
            get { return _MarkLine; }
        }

        /// <summary>Gets and sets MarkPoint as TPoint class.</summary>
        public TPoint MarkPoint {
            get { return _MarkPoint; }
            set {
                // Reference comparison: assigning an equal but distinct point instance still
                // recomputes the marker position, while reassigning the same instance does
                // nothing.
                if (!Object.ReferenceEquals(_MarkPoint, value)) {
                    _MarkPoint = value;
                    SetMarkLinePoint(_MarkPoint);
                }
            }
        }

        /// <summary>Gets and sets LineOrientation as Orientation class.</summary>
        /// <remarks>When time is vertical, specified as Orientation.Vertical
        /// When price is horizontal, specified as Orientation.Horizontal</remarks>
        public Orientation LineOrientation {
            get { return _LineOrientation; }
            set {
                _LineOrientation = value;
                _MarkLine.LineOrientation = _LineOrientation;
            }
        }

        /// <summary>Gets and sets LinePen as Pen class.</summary>
        public Pen LinePen {
            get { return _LinePen; }
            set {
                if (_LinePen != value) {
                    _LinePen = value;
                    _MarkLine.LinePen = _LinePen;
                }
            }
        }

        /// <summary>Gets and sets MarkText as string type.</summary>
        public string MarkText {
            get { return _MarkText; }
            set {
                if (_MarkText != value) {
                    _MarkText = value;
                    _MarkLine.Text = _MarkText;
                }
            }
        }

        /// <summary>Gets and sets MarkTextLocationShift as Vector class.</summary>
        public Vector MarkTextLocationShift {
            get { return _MarkTextLocationShift; }
            set {
                if (_MarkTextLocationShift != value) {
                    _MarkTextLocationShift = value;
                    _MarkLine.TextLocationShift = _MarkTextLocationShift;
                }
            }
        }

        /// <summary>Gets and sets XMapping as Func delegate.</summary>
        public Func<TPoint,double> XMapping {
            get { return _XMapping; }
            set {
                if (_XMapping != value) {
                    _XMapping = value;
                    SetMarkLinePoint(_MarkPoint);
                }
            }
        }

        /// <summary>Gets and sets YMapping as Func delegate.</summary>
        public Func<TPoint,double> YMapping {
            get { return _YMapping; }
            set {
                if (_YMapping != value) {
                    _YMapping = value;
                    SetMarkLinePoint(_MarkPoint);
                }
            }
        }

        /// <summary>Refresh plot area visible shape when mark line is changed.</summary>
        public void RefreshViewportVisible() {
            // The old and new values are both null; only the Property identifies the refresh as a
            // visibility refresh for the plotter handler.
            DependencyPropertyChangedEventArgs args = new DependencyPropertyChangedEventArgs(Viewport2D.VisibleProperty, null, null);
            RefreshViewport(args);
        }

        /// <summary>Update Property values in TimeAxisLineChartMarkLine class. </summary>
        private void UpdatePropertyValue(object sender, DependencyPropertyChangedEventArgs e) {
            // Only the two mapping properties are handled; every other plotter property change is
            // ignored by this element.
            if (e.Property != null) {
                if (e.Property == TimeAxisLineChart.XMappingProperty) {
                    XMapping = (Func<TPoint, double>) e.NewValue;
                }
                else if (e.Property == TimeAxisLineChart.YMappingProperty) {
                    YMapping = (Func<TPoint, double>) e.NewValue;
                }
            }
        }

        /// <summary>Calculate point in plot area when marking with mark line. </summary>
        private void SetMarkLinePoint(TPoint markPoint) {
            // Both mappings are required; until both are set, the marker keeps its previous point,
            // so a mark point assigned before the element is attached is positioned once the
            // plotter supplies the mappings.
            if (_XMapping != null && _YMapping != null) {
                var x = _XMapping(markPoint);
                var y = _YMapping(markPoint);
                _MarkLine.Point = new Point(x, y);
            }
        }

        /// <summary>Refresh plot area visible shape. </summary>
        private void RefreshViewport(DependencyPropertyChangedEventArgs e) {
            // Null until OnChartPlotterAttached subscribes the plotter, so refreshing a detached
            // mark line does nothing.
            if (RequireRefreshViewportProperty != null) {
                RequireRefreshViewportProperty(this, e);
            }
        }

        #region IPlotterElement Members

        public IChartPlotter ChartPlotter {
            get { return _ChartPlotter; }
        }

        //IChartPlotterElement member. Called when added to plotter
        public void OnChartPlotterAttached(IChartPlotter chartPlotter) {
            // The element is only usable on a TimeAxisLineChart; any other plotter leaves
            // lineChart null and the subscription on the next line throws.
            var lineChart = chartPlotter as TimeAxisLineChart;
            _ChartPlotter = lineChart;

            // Subscribing before reading the mappings means any mapping change the plotter raises
            // after this point also flows through UpdatePropertyValue into XMapping and YMapping.
            lineChart.PlotterChildrenPropertyChanged += UpdatePropertyValue;
            RequireRefreshViewportProperty += lineChart.RefreshViewportProperty;

            // The "as" casts yield null when the plotter's mapping delegate is typed for a
            // different point type, and then SetMarkLinePoint leaves the marker point unchanged.
            XMapping = lineChart.XMapping as Func<TPoint, double>;
            YMapping = lineChart.YMapping as Func<TPoint, double>;
        }

        //IChartPlotterElement member. Called when removed from plotter
        public void OnChartPlotterDetaching(IChartPlotter chartPlotter) {
            var lineChart = chartPlotter as TimeAxisLineChart;
            if (lineChart != null) {
                lineChart.PlotterChildrenPropertyChanged -= UpdatePropertyValue;
                RequireRefreshViewportProperty -= lineChart.RefreshViewportProperty;
            }
            // Cleared even when the plotter is not a TimeAxisLineChart, so ChartPlotter reads null
            // after any detach.
            _ChartPlotter = null;
        }

        #endregion

        #region IDataExportable Members

        /// <summary>Export mark line display contents.</summary>
        public IChartElementData ExportData() {
            MarkLineData data = new MarkLineData();
            data.Name = this.Name;
            // A null point exports as null data; ImportData still builds a new TPoint and passes
            // it that null data.
            data.MarkPoint_Data = (this.MarkPoint != null) ? this.MarkPoint.ExportData() : null;
            data.LineOrientation_Int = (int)this.LineOrientation;
            // The brush is saved as its string form and rebuilt by BrushConverter on import, so
            // only brushes whose string form parses back round-trip.
            data.LinePen_Brush_String = this.LinePen.Brush.ToString();
            data.LinePen_Thickness = this.LinePen.Thickness;
            // Dashes are optional; when they are absent the string field is left at its default
            // and import then creates a DashStyle with null dashes.
            if (this.LinePen.DashStyle.Dashes != null) {
                data.LinePen_DashStyle_Dashes_String = this.LinePen.DashStyle.Dashes.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
            data.LinePen_DashStyle_Offset = this.LinePen.DashStyle.Offset;
            data.MarkText = this.MarkText;
            data.MarkTextLocationShift = this.MarkTextLocationShift;

            return data;
        }

        /// <summary>Import mark line display contents.</summary>
        /// <param name="chartElementData">It's return value from ExportData().</param>
        public void ImportData(IChartElementData chartElementData) {
            MarkLineData data = chartElementData as MarkLineData;
            if (data != null) {
                // The name is written straight to the field and can become null here, unlike the
                // constructor, which turns null into an empty string.
                this._Name = data.Name;
                // A fresh instance is always created, so the MarkPoint setter's reference check
                // always sees a change and the marker is repositioned.
                var marLineData = new TPoint();
                marLineData.ImportData(data.MarkPoint_Data);
                this.MarkPoint = marLineData;
                // The integer written by ExportData is cast back without range checking; values
                // other than the two Orientation members pass through unchanged.
                this.LineOrientation = (Orientation)data.LineOrientation_Int;
                Brush paintBrush = (Brush)new BrushConverter().ConvertFromString(data.LinePen_Brush_String);
                double thickness = data.LinePen_Thickness;
                DoubleCollection dashes = null;
                if (data.LinePen_DashStyle_Dashes_String != null) {
                    dashes = DoubleCollection.Parse(data.LinePen_DashStyle_Dashes_String);
                }
                double offset = data.LinePen_DashStyle_Offset;
                var dashStyle = new DashStyle(dashes, offset);
                var pen = new Pen(paintBrush, thickness) {DashStyle = dashStyle};
                // The pen is rebuilt from its parts, so only brush, thickness, dashes and dash
                // offset survive a round trip; other pen settings return to their defaults.
                this.LinePen = pen;
                this.MarkText = data.MarkText;
                this.MarkTextLocationShift = data.MarkTextLocationShift;
            }
        }

        #endregion
    }
}
