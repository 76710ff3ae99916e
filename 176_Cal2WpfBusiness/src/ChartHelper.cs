/*
 * Builds calibration error charts on a DynamicDataDisplay ChartPlotter and exports them as images.
 * The four range properties write through to one ViewportAxisRangeRestriction on the plotter's
 * viewport. The SetHorizontal…/SetVertical… methods compute those ranges from pressure gauge
 * ranges, accuracy settings or temperature test data. CreateLine registers a named observable data
 * source, resets VerticalRange from its points and adds pass/fail markers, labels and tooltips,
 * clamped into the restricted view; AddPoint and AddPointToLine only append to existing sources.
 * ShowChartInFile and GetChartStream lay the plotter out off screen and render it, and CloseChart
 * clears it, after which any method that touches the plotter throws a NullReferenceException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;
using Cal2.DomainModel.Calibration.UUTInfo;
using Microsoft.Research.DynamicDataDisplay;
using Microsoft.Research.DynamicDataDisplay.Charts;
using Microsoft.Research.DynamicDataDisplay.DataSources;
using Microsoft.Research.DynamicDataDisplay.PointMarkers;
using Cal2Chart.Helper;
using TCInfo = Cal2.DomainModel.Calibration.UUTInfo.TCInfo;
using System.Drawing.Imaging;
using Cal2.DomainModel.Temperatures;
using Cal2.Util;

namespace Cal2.Wpf.Business
{
    /// <summary>
    /// Keeps chart state between calls. VerticalAxisType and IsShowDataLable are read only when a
    /// line is created, so set them before calling CreateLine, and CreateLine itself overwrites
    /// VerticalRange.
    /// </summary>
    public class ChartHelper
    {
        /// <summary>
        /// The plotter every method draws on, lays out or restricts; CloseChart sets it to null.
        /// </summary>
        private ChartPlotter plotter;


        private bool _IsShowMinorTicks;

        /// <summary>
        /// is show minor ticks on chart
        /// </summary>
        public bool IsShowMinorTicks
        {
            get { return _IsShowMinorTicks; }
            set { _IsShowMinorTicks = value; }
        }
        private Range<double>? _HorizontalRange;

        /// <summary>
        /// Gets or sets horizontal range
        /// </summary>
        public Range<double>? HorizontalRange
        {
            get => _HorizontalRange;
            // Setting the value also pushes it into the viewport restriction's XRange, creating
            // the restriction if needed; null clears XRange.
            set
            {
                _HorizontalRange = value;
                HorizontalRangePropertyChanged(value);
            }
        }

        private Range<double>? _VerticalRange;

        /// <summary>
        /// Gets or sets vertical range
        /// </summary>
        public Range<double>? VerticalRange
        {
            get { return _VerticalRange; }
            // Setting the value updates the restriction's YRange right away; CreateLine also sets
            // it from its own points.
            set
            {
                _VerticalRange = value;
                VerticalRangePropertyChanged(value);
            }
        }

        private Range<double>? _MinVerticalRange;

        public Range<double>? MinVerticalRange
        {
            get => _MinVerticalRange;
            // Written through to the restriction's MinYRange; null clears it.
            set
            {
                _MinVerticalRange = value;
                MinVerticalRangePropertyChanged(value);
            }
        }

        private Range<double>? _MaxVerticalRange;

        public Range<double>? MaxVerticalRange
        {
            get => _MaxVerticalRange;
            // Written through to the restriction's MaxYRange; null clears it.
            set
            {
                _MaxVerticalRange = value;
                MaxVerticalRangePropertyChanged(value);
            }
        }

        private bool _IsShowDataLable = false;

        /// <summary>
        /// Read only inside CreateLine to decide whether each point gets a text label with its
        /// coordinates.
        /// </summary>
        public bool IsShowDataLable
        {
            get { return _IsShowDataLable; }
            set { _IsShowDataLable = value; }
        }

        private VerticalAxisType _VerticalAxisType = VerticalAxisType.Value;

        /// <summary>
        /// Chooses whether new lines plot Error (Value) or ErrorPercent (Percent) and how label
        /// values are formatted; the choice is fixed into each line when it is created.
        /// </summary>
        public VerticalAxisType VerticalAxisType
        {
            get { return _VerticalAxisType; }
            set { _VerticalAxisType = value; }
        }
        /// <summary>
        /// 此变量记录当前曲线
        /// key值是曲线的名字
        /// <ObservableDataSource<ChartPoint>是曲线的数据源
        /// </summary>
        private Dictionary<string, ObservableDataSource<ChartPoint>> LineDic;

        /// <summary>
        /// With no line yet, the point becomes a new "Unknown" line through CreateLine, which also
        /// resets the vertical range and adds markers. Otherwise the point is only appended to the
        /// first entry the dictionary enumerates, so the line extends but no markers, labels or
        /// range changes are added.
        /// </summary>
        public void AddPoint(ChartPoint point)
        {
            if (LineDic.Count == 0)
                CreateLine(new List<ChartPoint> { point }, "Unknown");
            else
            {
                LineDic.FirstOrDefault().Value.Collection.Add(point);
            }
        }

        public void AddPointToLine(ChartPoint point, string lineName)
        {
            if (LineDic.Count == 0)
                CreateLine(new List<ChartPoint> { point }, "Unknown");
            else
            {
                // A null, empty or unknown name falls back to the first line instead of creating a
                // new one.
                if (string.IsNullOrEmpty(lineName) || !LineDic.Keys.Contains(lineName))
                    LineDic.FirstOrDefault().Value.Collection.Add(point);
                else
                    LineDic[lineName].Collection.Add(point);
            }
        }

        /// <summary>
        /// The data source is added to the plotter and the dictionary before the points are copied
        /// in. VerticalRange is then set to a band symmetric around zero from the largest absolute
        /// Y. Each point gets a pass/fail circle, an optional label, a direction marker and an
        /// invisible tooltip target, all placed at its Y clamped into the restricted view.
        /// </summary>
        public void CreateLine(List<ChartPoint> pointsList, string lineName)
        {
            var errorLine = new ObservableDataSource<ChartPoint>();
            errorLine.SetXMapping(p => p.SetPoint);
            // Y is bound to Error or ErrorPercent according to VerticalAxisType at this moment;
            // changing the property later does not remap this line.
            SetYMapping(errorLine, this.VerticalAxisType);
            plotter.AddLineGraph(errorLine,
                new Pen(Brushes.Green, 2),
                null,
                new PenDescription(lineName)
            );

            //线都设置为显示范围之内的点
            plotter.Children.Where(t => t is LineGraph).All(t =>
            {
                (t as LineGraph).FilteringEnabled = false;
                // Returning true keeps All iterating, so filtering is turned off on every
                // LineGraph, not only the new one.
                return true;
            });
            #region Add Line

            // Duplicate names get the first free numeric suffix: if "A" and "A1" exist, the new
            // line is stored as "A2". The plotter legend still shows the name passed in.
            if (LineDic.Keys.Contains(lineName))
            {
                for (int i = 1;; i++)
                {
                    string temp = lineName + i.ToString();
                    if (!LineDic.Keys.Contains(temp))
                    {
                        lineName = temp;
                        break;
                    }
                }
            }

            LineDic.Add(lineName, errorLine);

            // Seeds for the min/max scan. With an empty list they stay at these extremes, so the
            // band becomes ±double.MaxValue.
            var minRangeWithUserUnit = double.MaxValue;
            var maxRangeWithUserUnit = double.MinValue;
            var pointWithUserUnitList = new List<Point>(pointsList.Count);

            foreach (var item in pointsList)
            {
                errorLine.Collection.Add(item);
                // TransformToPoint applies the X/Y mappings set above, so p.Y is already Error or
                // ErrorPercent.
                var p = errorLine.TransformToPoint(item);
                pointWithUserUnitList.Add(p);

                if (p.Y < minRangeWithUserUnit)
                {
                    minRangeWithUserUnit = p.Y;
                }

                if (p.Y > maxRangeWithUserUnit)
                {
                    maxRangeWithUserUnit = p.Y;
                }
            }

            // Half-height of the band, e.g. Ys of -0.3 and 0.2 give 0.3 and a VerticalRange of
            // -0.3..0.3.
            var largeetValueWithUserUnit = Math.Abs(minRangeWithUserUnit) > Math.Abs(maxRangeWithUserUnit)
                                               ? Math.Abs(minRangeWithUserUnit)
                                               : Math.Abs(maxRangeWithUserUnit);
            
            // When every Y rounds to zero at 7 decimals, the band would collapse to nothing, so
            // the absolute tolerance of the first point is used instead.
            if (Math.Round(largeetValueWithUserUnit,7) == 0 && pointsList.Count != 0)
            {
                largeetValueWithUserUnit = Math.Abs(pointsList[0].Tolerance);
            }
            VerticalRange = new Range<double>(-largeetValueWithUserUnit, largeetValueWithUserUnit);

            // Setting VerticalRange on the line above has already created the restriction, so this
            // lookup finds an instance.
            var restrictions = plotter.Viewport.Restrictions.FirstOrDefault(r => r is ViewportAxisRangeRestriction) as ViewportAxisRangeRestriction;
            var visibleScreenRectWithUserUnit = new Rect(new Size(double.NaN, largeetValueWithUserUnit * 2)); 
            
            // The restriction is applied to a rect whose height is the full band, and its Top and
            // Bottom become the clamping limits for marker positions.
            var overLappedRect = restrictions.Apply(Rect.Empty, visibleScreenRectWithUserUnit, null); // result will be overlapped visible rect and restricted visible rect 

            var drawingPointList = new List<Point>(pointsList.Count);
            foreach (var item in pointWithUserUnitList)
            {
                // Markers outside the restricted band are pinned to its edge, while the line
                // itself and the tooltips keep the real value.
                double drawingYData = TransformValueInsideRange(item.Y, overLappedRect.Top, overLappedRect.Bottom);
                var drawingPoint = new Point(item.X, drawingYData);
                drawingPointList.Add(drawingPoint);
            }


            #endregion

            var allShowingPoint = new List<Point>();

            var allDrawingPoint = new List<Point>();

            // The three lists are index-aligned with pointsList: original point, mapped point and
            // clamped drawing point.
            for (var i = 0; i < pointsList.Count; i++)
            {
                var chartPoint = pointsList[i];
                var showingPoint = pointWithUserUnitList[i];
                var drawingPoint = drawingPointList[i];
                // isDrawingPointOverlapped compares unclamped positions and gates the label;
                // isDataPointOverlapped compares clamped positions and gates the coloured circle.
                // Both look only at earlier points in this same call.
                var isDrawingPointOverlapped = allShowingPoint.Any(p => p.X == showingPoint.X && p.Y == showingPoint.Y);
                var isDataPointOverlapped = allDrawingPoint.Any(p => p.X == drawingPoint.X && p.Y == drawingPoint.Y);

                bool? isAsc = null;

                // Up and Down strokes become true and false; any other stroke leaves null, which
                // is passed to the direction and label markers.
                if (chartPoint.Stroke == Stroke.Up)
                    isAsc = true;
                else if (chartPoint.Stroke == Stroke.Down)
                    isAsc = false;

                var yValue = YAxisValueToString(chartPoint, this.VerticalAxisType);

                // The tooltip shows the set point and the Y value formatted for the current axis
                // type, e.g. "(10 , 0.05)".
                var toolTip = String.Format("({0} , {1})", chartPoint.SetPoint, yValue);

                if (!isDataPointOverlapped)
                {
                    // Without an explicit pass flag, the point is green when |Error| is within
                    // Tolerance (Error -0.4, Tolerance 0.5 gives green). This uses Error even when
                    // the axis shows percent.
                    if (chartPoint.IsPassed == null)
                    {
                        plotter.AddMarkerGraph(drawingPoint, new CirclePointMarker
                        {
                            Fill = Math.Abs(chartPoint.Error) <= chartPoint.Tolerance ? Brushes.Green : Brushes.Red,
                            Size = 12
                        });
                    }
                    else
                    {
                        plotter.AddMarkerGraph(drawingPoint, new CirclePointMarker
                        {
                            Fill = chartPoint.IsPassed.Value ? Brushes.Green : Brushes.Red,
                            Size = 12
                        });
                    }

                    
                }
                // The label is skipped when an earlier point had the same unclamped position, even
                // if its circle was drawn.
                if (!isDrawingPointOverlapped)
                {
                    if (IsShowDataLable)
                    {
                        plotter.AddMarkerGraph(
                            drawingPoint,
                            new PointTextMarker()
                            {
                                Text = toolTip,
                                realPoint = drawingPoint,
                                Plotter = plotter,
                                IsAscPoint = isAsc
                            });
                    }
                }

                // The direction marker and the tooltip circle below are added for every point,
                // overlapped or not.
                plotter.AddMarkerGraph(
                    drawingPoint,
                    new SampleMarker(6.0, isAsc));

                // The fully transparent 12-unit circle exists only to show the tooltip when
                // hovering over the point.
                plotter.AddElementMarkerGraph(
                   drawingPoint,
                   new CircleSampleMarker(12.0) { Brush = Brushes.Transparent, Fill = Brushes.Transparent, Pen = new Pen(Brushes.Transparent, 0), ToolTipText = toolTip });

                allShowingPoint.Add(showingPoint);
                allDrawingPoint.Add(drawingPoint);
            }

        }



        /// <summary>
        /// 标题内容
        /// </summary>
        public void SetHeaderContent(string header, HorizontalAlignment alignment)
        {
            // Each call adds a new header element; earlier headers stay, so repeated calls stack
            // them.
            plotter.Children.Add(
                new Header
                {
                    Content = header,
                    HorizontalAlignment = alignment,
                    HorizontalContentAlignment = alignment
                });

        }
        /// <summary>
        /// 横坐标标题
        /// </summary>
        public void SetHorizontalAxisTitleContent(string title, HorizontalAlignment alignment)
        {
            // Adds a new title element on each call, like the header method.
            plotter.Children.Add(
                new HorizontalAxisTitle
                {
                    Content = title,
                    HorizontalAlignment = alignment
                });

        }

        public void SetVerticalAxisTitleContent(string title, VerticalAlignment alignment)
        {
            // Adds a new title element on each call, like the header method.
            plotter.Children.Add(
                new VerticalAxisTitle
                {
                    Content = title,
                    VerticalAlignment = alignment
                });
        }

        /// <summary>
        /// 图表尺寸
        /// </summary>
        public void SetPollterSize(double width, double height)
        {
            // The height argument goes to Height and the width argument goes to Width, the same
            // way RenderSize uses them.
            plotter.Width = width;
            plotter.Height = height;
            // RenderSize is what both export methods read, so this size is what gets rendered.
            Size size = new Size(width, height);
            plotter.RenderSize = size;
        }

        /// <summary>
        /// The plotter is hosted in a temporary Grid only for the render and removed afterwards, so
        /// it can be exported again. File.Create replaces an existing file at filePath.
        /// </summary>
        public void ShowChartInFile(string filePath)
        {   
            // A zero width or height would make a zero-sized bitmap, so 600x400 is used instead
            // and kept on the plotter.
            if (plotter.RenderSize.Height == 0 || plotter.RenderSize.Width == 0)
            {
                Size size = new Size(600, 400);
                plotter.RenderSize = size;
            }
            var grid = new System.Windows.Controls.Grid();
            grid.Children.Add(plotter);
            plotter.Measure(new Size(plotter.RenderSize.Width, plotter.RenderSize.Height));
            plotter.Arrange(new Rect(0, 0, plotter.RenderSize.Width, plotter.RenderSize.Height));
            plotter.UpdateLayout();                               //  更新布局，有效
            plotter.InvalidateVisual();  
            
            // The int casts truncate fractional sizes, e.g. 600.7 renders 600 pixels wide, at 96
            // DPI so one device-independent unit is one pixel.
            RenderTargetBitmap rtb = new RenderTargetBitmap((int)plotter.RenderSize.Width, (int)plotter.RenderSize.Height, 96d, 96d, System.Windows.Media.PixelFormats.Pbgra32);
            grid.Measure(plotter.RenderSize);
            grid.Arrange(new Rect(0d, 0d, plotter.RenderSize.Width, plotter.RenderSize.Height));
            rtb.Render(grid);

            PngBitmapEncoder pngEncoder = new PngBitmapEncoder();
            pngEncoder.Frames.Add(BitmapFrame.Create(rtb));
            //保存为file
            using (System.IO.Stream stm = System.IO.File.Create(filePath))
            {
                pngEncoder.Save(stm);
            }
            // If creating or writing the file throws, this removal is not reached and the plotter
            // stays a child of the grid.
            grid.Children.Remove(plotter);

        }

        /// <summary>
        /// Renders the same way as ShowChartInFile but returns a GDI+ bitmap instead of writing a
        /// file; the caller owns the returned bitmap.
        /// </summary>
        public System.Drawing.Bitmap GetChartStream()
        {
            if (plotter.RenderSize.Height == 0 || plotter.RenderSize.Width == 0)
            {
                Size size = new Size(600, 400);
                plotter.RenderSize = size;
            }
            var grid = new System.Windows.Controls.Grid();
            // This uses the same off-screen layout as ShowChartInFile. The plotter is removed from
            // the grid after rendering, so a later export or file save can add it again.
            grid.Children.Add(plotter);
            plotter.Measure(new Size(plotter.RenderSize.Width, plotter.RenderSize.Height));
            plotter.Arrange(new Rect(0, 0, plotter.RenderSize.Width, plotter.RenderSize.Height));
            plotter.UpdateLayout();                               //  更新布局，有效
            plotter.InvalidateVisual();  
            
            RenderTargetBitmap rtb = new RenderTargetBitmap((int)plotter.RenderSize.Width, (int)plotter.RenderSize.Height, 96d, 96d, System.Windows.Media.PixelFormats.Pbgra32);
            grid.Measure(plotter.RenderSize);
            grid.Arrange(new Rect(0d, 0d, plotter.RenderSize.Width, plotter.RenderSize.Height));
            rtb.Render(grid);

            grid.Children.Remove(plotter);

            // Removal happens before the conversion, so the plotter is already free when the
            // bitmap is built.
            return BitmapSourceToBitmap(rtb);



        }
        /// <summary>
        /// Copies raw pixels into a new GDI+ bitmap. This works because WPF Pbgra32 and GDI+
        /// Format32bppPArgb share the same premultiplied byte layout.
        /// </summary>
        private System.Drawing.Bitmap BitmapSourceToBitmap(BitmapSource s)
        {
            System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(s.PixelWidth, s.PixelHeight, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
            BitmapData data = bitmap.LockBits(new System.Drawing.Rectangle(System.Drawing.Point.Empty, bitmap.Size), System.Drawing.Imaging.ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
            // Int32Rect.Empty copies the whole source. The buffer size is the locked height times
            // the GDI+ stride, so rows are written at GDI+'s row pitch.
            s.CopyPixels(System.Windows.Int32Rect.Empty, data.Scan0, data.Height * data.Stride, data.Stride);
            bitmap.UnlockBits(data);
            return bitmap;
        }

        /// <summary>
        /// A second call does nothing because plotter is already null.
        /// </summary>
        public void CloseChart()
        {

            if (plotter != null)
            {
                if (plotter.Children?.Count > 0)
                {
                    // Removes every child that is an IPlotterElement before the axes are detached.
                    plotter.Children.RemoveAll(typeof (IPlotterElement));
                }

                plotter.VerticalAxis = null;
                plotter.HorizontalAxis = null;
                plotter = null;
            }
        }

        /// <summary>
        /// 压力量程设置横坐标
        /// </summary>
        public void SetHorizontalByPressureGaugeRange(Cal2.DomainModel.Calibration.UUTInfo.PressureGaugeInfo pressureGaugeInfo)
        {
            // The horizontal range is padded by 10% of the span on each side, and it is ordered
            // even when the ends are reversed. Example: 0..10 MPa gives -1..11.
            var authenticFlowWidth = Math.Abs((pressureGaugeInfo.Range.Up.P - pressureGaugeInfo.Range.Down.P) * 0.1);
            if (pressureGaugeInfo.Range.Down.P <= pressureGaugeInfo.Range.Up.P)
            {
                HorizontalRange = new Range<double>(pressureGaugeInfo.Range.Down.P - authenticFlowWidth,
                    pressureGaugeInfo.Range.Up.P + authenticFlowWidth);
            }
            else
            {
                HorizontalRange = new Range<double>(pressureGaugeInfo.Range.Up.P - authenticFlowWidth,
                    pressureGaugeInfo.Range.Down.P + authenticFlowWidth);
            }
        }

        public void SetHorizontalByPressureGaugeRange(double up, double down)
        {
            // Same padding rule as the other overload: up -5 and down 5 give a width of 1 and a
            // range of -6..6.
            var authenticFlowWidth = Math.Abs((up - down) * 0.1);
            if (down <= up)
            {
                HorizontalRange = new Range<double>(down - authenticFlowWidth, up + authenticFlowWidth);
            }
            else
            {
                HorizontalRange = new Range<double>(up - authenticFlowWidth, down + authenticFlowWidth);
            }
        }

        /// <summary>
        ///压力量程设置纵坐标
        /// </summary> 
        public void SetVerticalRangeByAccuracy(Cal2.DomainModel.Calibration.UUTInfo.PressureGaugeInfo pressureGaugeInfo, List<ChartPoint> points)
        {
            // Only these three accuracy types get a range built from tolerance and errors; any
            // other type gets a fixed ±1 band with no zoom limits.
            if (
                pressureGaugeInfo.Accuracy.Type == MetrologyBase.AccuracyType.FullSpan ||
                pressureGaugeInfo.Accuracy.Type == MetrologyBase.AccuracyType.VerificationLevel
                || pressureGaugeInfo.Accuracy.Type == MetrologyBase.AccuracyType.Grade)
            {
                double toleranceMax =
                    pressureGaugeInfo.GetTolerancePercent(pressureGaugeInfo.Range.Down.P, pressureGaugeInfo.Range.Down.P);
                // Largest absolute percent error, padded by 10%. An empty list makes Max throw
                // InvalidOperationException.
                var max = points.Max(i => Math.Abs(i.ErrorPercent));

                max += (Math.Abs(max) * 0.1);
                //设置误差范围
                Range<double> range;
                // The band is ±2.2 times the tolerance unless the padded errors exceed it.
                // Example: tolerance 0.5 gives 1.1; a max error of 0.8 pads to 0.88, so ±1.1 is
                // used, while 1.2 pads to 1.32, so ±1.32 is used.
                if (toleranceMax * 2.2 > max)
                {
                    range = new Range<double>(-toleranceMax,toleranceMax);
                    VerticalRange = new Range<double>(range.Min * 2.2, range.Max * 2.2);
                    // The same span is written to VerticalRange, MinVerticalRange and
                    // MaxVerticalRange.
                    MinVerticalRange = new Range<double>(range.Min * 2.2, range.Max * 2.2);
                    //// visible range
                    MaxVerticalRange = new Range<double>(range.Min * 2.2, range.Max * 2.2);
                }
                else
                {
                     range = new Range<double>(-max, max);
                    VerticalRange = range;
                    MinVerticalRange = range;
                    // visible range
                    MaxVerticalRange = range;
                }
            }
            else
            {
                Range<double> range = new Range<double>(-1, 1);
                VerticalRange = range;
                // Nulling both limits clears MinYRange and MaxYRange on the restriction.
                MinVerticalRange = null;
                MaxVerticalRange = null;
            }
        }

        public void SetVerticalRangeByAccuracy(double up,
            double down,
            double tolerence,
            List<ChartPoint> points)
        {
            // Throws InvalidOperationException on an empty list.
            var max = points.Max(i => Math.Abs(i.ErrorPercent));

            // If every error rounds to zero, the band is ±tolerence so the chart does not collapse
            // to a zero height.
            if (Math.Round(max,7) == 0)
            {
                Range<double> toleranceRange = new Range<double>(-tolerence, tolerence);
                VerticalRange = toleranceRange;
                MinVerticalRange = toleranceRange;
                MaxVerticalRange = toleranceRange;
            }
            else
            {
                // Pads the largest error by 10%, e.g. 0.4 becomes ±0.44, and applies it to all
                // three vertical ranges.
                max += (Math.Abs(max) * 0.1);
                //设置误差范围

                Range<double> range = new Range<double>(-max, max);
                // visible range
                VerticalRange = range;
                MinVerticalRange = range;
                MaxVerticalRange = range;
            }
        }


        /// <summary>
        /// Sets the axis type and all vertical ranges from the accuracy kind of the gauge. data
        /// must be TemperatureTestData, otherwise the as cast yields null and TestItems throws. For
        /// accuracy types not handled below, nothing is changed.
        /// </summary>
        public virtual void SetTemperatureVerticalRangeByAccuracy(TemperatureUUTInfo temperatureGaugeInfo, DomainModel.Calibration.TestData.TestDataBase data)
        {
            if (temperatureGaugeInfo is TCInfo || temperatureGaugeInfo is Cal2.DomainModel.Calibration.UUTInfo.RTDInfo)
            {
                VerticalAxisType = VerticalAxisType.Value;
                // Unlike the later branches, there is no null check here, so data without an
                // indicator test item throws a NullReferenceException.
                var indicatorTestDataItem = (data as TemperatureTestData).TestItems.FirstOrDefault(t => t is TemperatureIndicatorTestDataItemBase) as TemperatureIndicatorTestDataItemBase;
                // Picks the set point with the largest absolute upper tolerance bound; its
                // magnitude becomes a symmetric bound the range must include.
                var maxReferenceERConfBoundaryValue = indicatorTestDataItem.SetPointDatas.OrderByDescending(t => Math.Abs(t.ToleranceOfMaxReadingError.Upper)).FirstOrDefault();
                var referenceComputedConfBoundary = Math.Abs(maxReferenceERConfBoundaryValue.ToleranceOfMaxReadingError.Upper);
                double indicatorMaxPoint = indicatorTestDataItem.SetPointDatas.Select(t => t.MaxReadingError).Max();
                double indicatorMinPoint = indicatorTestDataItem.SetPointDatas.Select(t => t.MaxReadingError).Min();
                // Widening to ±bound means the range always straddles zero, so scaling by 1.1
                // widens both ends. Example: errors -0.2..0.3 with bound 0.5 give -0.5..0.5, then
                // -0.55..0.55.
                if (referenceComputedConfBoundary > indicatorMaxPoint)
                    indicatorMaxPoint = referenceComputedConfBoundary;
                if ((-referenceComputedConfBoundary) < indicatorMinPoint)
                    indicatorMinPoint = -referenceComputedConfBoundary;
                Range<double> indicatorRange = new Range<double>(indicatorMinPoint, indicatorMaxPoint);
                VerticalRange = new Range<double>(indicatorRange.Min * 1.1, indicatorRange.Max * 1.1);
                MinVerticalRange = new Range<double>(indicatorRange.Min * 1.1, indicatorRange.Max * 1.1);
                //// visible range
                MaxVerticalRange = new Range<double>(indicatorRange.Min * 1.1, indicatorRange.Max * 1.1);

                return;
            }
            if (temperatureGaugeInfo.Accuracy.Type == TemperatureAccuracyType.FixedValue ||
                temperatureGaugeInfo.Accuracy.Type == TemperatureAccuracyType.FullSpan)
            {
                // FullSpan plots ErrorPercent and FixedValue plots Error; this must happen before
                // CreateLine so new lines use the matching mapping.
                if (temperatureGaugeInfo.Accuracy.Type == TemperatureAccuracyType.FullSpan)
                    VerticalAxisType = VerticalAxisType.Percent;
                else
                    VerticalAxisType = VerticalAxisType.Value;

                var accuracyValue = temperatureGaugeInfo.Accuracy.Value;

                Range<double> accuracyRange = new Range<double>(-accuracyValue, accuracyValue);

                var indicatorTestDataItem = (data as TemperatureTestData).TestItems.FirstOrDefault(t => t is TemperatureIndicatorTestDataItemBase) as TemperatureIndicatorTestDataItemBase;

                // Without an indicator item the range is just ±Accuracy.Value. With one, it is
                // widened to include every MaxReadingError. Example: value 1 and errors -0.4..1.2
                // give -1..1.2.
                if (indicatorTestDataItem != null)
                {
                    double indicatorMaxPoint = indicatorTestDataItem.SetPointDatas.Select(t => t.MaxReadingError).Max();
                    double indicatorMinPoint = indicatorTestDataItem.SetPointDatas.Select(t => t.MaxReadingError).Min();

                    if (accuracyValue > indicatorMaxPoint)
                        indicatorMaxPoint = accuracyValue;
                    if ((-accuracyValue) < indicatorMinPoint)
                        indicatorMinPoint = -accuracyValue;
                    accuracyRange = new Range<double>(indicatorMinPoint, indicatorMaxPoint);
                }

                // Both ends are scaled by 1.15, e.g. -1..1.2 becomes -1.15..1.38.
                VerticalRange = new Range<double>(accuracyRange.Min * 1.15, accuracyRange.Max * 1.15);
                MinVerticalRange = new Range<double>(accuracyRange.Min * 1.15, accuracyRange.Max * 1.15);
                //// visible range
                MaxVerticalRange = new Range<double>(accuracyRange.Min * 1.15, accuracyRange.Max * 1.15);
            }
            else if (temperatureGaugeInfo.Accuracy.Type == TemperatureAccuracyType.Range)
            {
                VerticalAxisType = VerticalAxisType.Value;
                // Value and Value2 are used as the lower and upper accuracy limits, and the range
                // need not include zero.
                Range<double> accuracyRange = new Range<double>(temperatureGaugeInfo.Accuracy.Value, temperatureGaugeInfo.Accuracy.Value2);

                double accuracyMinPoint;
                // Each end moves away from zero on its own side: negative ends are multiplied and
                // positive ends are divided, or the reverse for the upper end. Example: -2..3
                // gives -2.3..3.45, and 1..3 gives about 0.87..3.45.
                if (accuracyRange.Min < 0) accuracyMinPoint = accuracyRange.Min * 1.15;
                else accuracyMinPoint = accuracyRange.Min / 1.15;
                double accuracyMaxPoint;
                if (accuracyRange.Max < 0) accuracyMaxPoint = accuracyRange.Max / 1.15;
                else accuracyMaxPoint = accuracyRange.Max * 1.15;
                var indicatorTestDataItem = (data as TemperatureTestData).TestItems.FirstOrDefault(t => t is TemperatureIndicatorTestDataItemBase) as TemperatureIndicatorTestDataItemBase;
                if (indicatorTestDataItem != null)
                {
                    double indicatorMaxPoint = indicatorTestDataItem.SetPointDatas.Select(t => t.MaxReadingError).Max();
                    double indicatorMinPoint = indicatorTestDataItem.SetPointDatas.Select(t => t.MaxReadingError).Min();
                    // Measured errors only widen the limits and are not scaled again.
                    if (indicatorMaxPoint > accuracyMaxPoint) accuracyMaxPoint = indicatorMaxPoint;
                    if (indicatorMinPoint < accuracyMinPoint) accuracyMinPoint = indicatorMinPoint;

                }


                VerticalRange = new Range<double>(accuracyMinPoint, accuracyMaxPoint);
                MinVerticalRange = new Range<double>(accuracyMinPoint, accuracyMaxPoint);
                MaxVerticalRange = new Range<double>(accuracyMinPoint, accuracyMaxPoint);
            }
            else if (temperatureGaugeInfo.Accuracy.Type == TemperatureAccuracyType.Custom)
            {
                // Custom accuracy gets a fixed ±1 percent band with no min or max zoom limits.
                VerticalAxisType = VerticalAxisType.Percent;
                Range<double> range = new Range<double>(-1, 1);
                VerticalRange = range;
                MinVerticalRange = null;
                MaxVerticalRange = null;
            }
        }


        /// <summary>
        /// set ToColumnData by VerticalAxisType
        /// </summary>
        private void SetYMapping(ObservableDataSource<ChartPoint> errorLine, VerticalAxisType verticalAxisType)
        {
            // Any axis type other than Percent maps Y to Error.
            switch (verticalAxisType)
            {
                case VerticalAxisType.Value:
                    errorLine.SetYMapping(p => p.Error);
                    break;
                case VerticalAxisType.Percent:
                    errorLine.SetYMapping(p => p.ErrorPercent);
                    break;
                default:
                    errorLine.SetYMapping(p => p.Error);
                    break;
            }
        }

        private string YAxisValueToString(ChartPoint chartPoint, VerticalAxisType verticalAxisType)
        {
            string s = null;
            // Value formats Error to the point's own DecimalDigits, and Percent formats
            // ErrorPercent to 2 digits; other types fall back to Value.
            switch (verticalAxisType)
            {
                case VerticalAxisType.Value:
                    s = DecimalDigitsRound.Round(chartPoint.Error, chartPoint.DecimalDigits);
                    break;
                case VerticalAxisType.Percent:
                    s = DecimalDigitsRound.Round(chartPoint.ErrorPercent, 2).ToString();
                    break;
                default:
                    s = DecimalDigitsRound.Round(chartPoint.Error, chartPoint.DecimalDigits);
                    break;
            }
            return s;
        }

        /// <summary>
        /// Set the  restriction on ViewPort horizontal properties
        /// </summary>
        /// <param name="newValue">new value</param>
        private void HorizontalRangePropertyChanged(object newValue)
        {
            // All four change handlers write to the same restriction instance, which is found or
            // created on the current plotter. Setting a range after CloseChart therefore throws.
            var range = (Range<double>?)newValue;
            var restriction = GetOrCreateViewportAxisRangeRestrictionInstance(plotter);

            if (!range.HasValue)
            {
                restriction.XRange = null;
            }
            else
            {
                restriction.XRange = new DisplayRange(range.Value.Min, range.Value.Max);
            }
        }

        /// <summary>
        /// Set the  restriction on ViewPort vertical properties
        /// </summary>
        /// <param name="newValue"> new value</param>
        private void VerticalRangePropertyChanged(object newValue)
        {
            var range = (Range<double>?)newValue;
            var restriction = GetOrCreateViewportAxisRangeRestrictionInstance(plotter);

            if (!range.HasValue)
            {
                restriction.YRange = null;
            }
            else
            {
                restriction.YRange = new DisplayRange(range.Value.Min, range.Value.Max);
            }
        }

        private void MinVerticalRangePropertyChanged(object newValue)
        {
            var range = (Range<double>?)newValue;
            var restriction = GetOrCreateViewportAxisRangeRestrictionInstance(plotter);

            if (!range.HasValue)
            {
                restriction.MinYRange = null;
            }
            else
            {
                restriction.MinYRange = new DisplayRange(range.Value.Min, range.Value.Max);
            }
        }

        private void MaxVerticalRangePropertyChanged(object newValue)
        {
            var range = (Range<double>?)newValue;
            var restriction = GetOrCreateViewportAxisRangeRestrictionInstance(plotter);

            if (!range.HasValue)
            {
                restriction.MaxYRange = null;
            }
            else
            {
                restriction.MaxYRange = new DisplayRange(range.Value.Min, range.Value.Max);
            }
        }

        /// <summary>
        /// Reuses the first range restriction already on the viewport, so repeated range changes
        /// never add a second one. The parameter shadows the field of the same name.
        /// </summary>
        private ViewportAxisRangeRestriction GetOrCreateViewportAxisRangeRestrictionInstance(ChartPlotter plotter)
        {
            var existRestriction =
                plotter.Viewport.Restrictions.FirstOrDefault(r => r is ViewportAxisRangeRestriction) as
                ViewportAxisRangeRestriction;

            if (existRestriction == null)
            {
                existRestriction = new ViewportAxisRangeRestriction();
                plotter.Viewport.Restrictions.Add(existRestriction);
            }

            return existRestriction;
        }

        /// <summary>
        /// Clamps source into [min, max], swapping the bounds first if needed. Example: 0.7 with
        /// bounds 0.5 and -0.5 returns 0.5. A NaN source fails both tests and is returned as NaN.
        /// </summary>
        private double TransformValueInsideRange(double source, double min, double max)
        {
            if (min > max)
            {
                var tempD = min;
                min = max;
                max = tempD;
            }
            // If the rect passed in is empty, its Top is +∞ and its Bottom is -∞, so after the
            // swap every value passes through unchanged.
            if (source < min)
            {
                return min;
            }
            else if (source > max)
            {
                return max;
            }
            return source;
        }
    }
}
