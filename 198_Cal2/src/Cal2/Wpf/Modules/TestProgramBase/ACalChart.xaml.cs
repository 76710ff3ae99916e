/*
 * Draws a set of ChartPoint samples as one green error line on a DynamicDataDisplay ChartPlotter,
 * with pass/fail dots, trend markers, optional text labels and tooltips. The title and
 * axis-caption properties copy their text into the header, footer and verTitle labels. The range
 * properties write into one ViewportAxisRangeRestriction on the plotter viewport, which is created
 * the first time any of them is set. Assigning Points or IsShowDataLable runs a full rebuild:
 * markers and line graphs are removed, the data source is refilled, and the vertical range is
 * recomputed before drawing. VerticalAxisType chooses whether Y comes from Error or ErrorPercent,
 * both for the line mapping and for label text.
 */
using Microsoft.Research.DynamicDataDisplay.Charts;
using Microsoft.Research.DynamicDataDisplay.Charts.Axes;
using Cal2Chart.Helper;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.Research.DynamicDataDisplay;
using Microsoft.Research.DynamicDataDisplay.PointMarkers;
using Microsoft.Research.DynamicDataDisplay.DataSources;
namespace Cal2.Wpf.Modules.TestProgramBase
{
    /// <summary>
    /// 统一的结果曲线显示用户控件
    /// </summary>
    public partial class ACalChart : UserControl
    {
        #region 附加属性
        /// <summary>
        /// 设置或获取曲线标题
        /// </summary>
        public string Title
        {
            get { return (string)this.GetValue(TitleProperty); }
            set { this.SetValue(TitleProperty, value); }
        }

        /// <summary>
        /// The callback runs only when the value changes, and it writes the text straight into the
        /// header label; a null value leaves the label as it was.
        /// </summary>
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(string), typeof(ACalChart),
            new FrameworkPropertyMetadata("ErrorLine", delegate(DependencyObject sendor, DependencyPropertyChangedEventArgs e)
            {
                if (e.NewValue != null)
                    (sendor as ACalChart).header.Content = e.NewValue.ToString();
            }));


        /// <summary>
        /// 设置或获取横坐标标题
        /// </summary>
        public string HorizontalHeader
        {
            get { return (string)this.GetValue(HorizontalHeaderProperty); }
            set

            {
                this.SetValue(HorizontalHeaderProperty, value);
            }
        }

        /// <summary>
        /// Mirrors Title, but the text goes to the footer label under the horizontal axis.
        /// </summary>
        public static readonly DependencyProperty HorizontalHeaderProperty =
          DependencyProperty.Register("HorizontalHeader", typeof(string), typeof(ACalChart),
          new FrameworkPropertyMetadata("", delegate(DependencyObject sendor, DependencyPropertyChangedEventArgs e)
          {
              if (e.NewValue != null)
                  (sendor as ACalChart).footer.Content = e.NewValue.ToString();
          }));


        /// <summary>
        /// 设置或读取纵坐标标题
        /// </summary>
        public string VerticalHeader
        {
            get { return (string)this.GetValue(VerticalHeaderProperty); }
            set
            {
                this.SetValue(VerticalHeaderProperty, value);
            }
        }

        /// <summary>
        /// Mirrors Title, but the text goes to the verTitle label beside the vertical axis.
        /// </summary>
        public static readonly DependencyProperty VerticalHeaderProperty =
         DependencyProperty.Register("VerticalHeader", typeof(string), typeof(ACalChart),
             new FrameworkPropertyMetadata("", delegate(DependencyObject sendor, DependencyPropertyChangedEventArgs e)
             {
                 if (e.NewValue != null)
                     (sendor as ACalChart).verTitle.Content = e.NewValue.ToString();
             }));


        /// <summary>
        /// 设置或获取横坐标显示范围
        /// </summary>
        public Range<double>? HorizontalRange
        {
            get { return (Range<double>?)this.GetValue(HorizontalRangeProperty); }
            set { this.SetValue(HorizontalRangeProperty, value); }
        }

        /// <summary>
        /// A non-null range becomes the shared restriction's XRange; setting it back to null clears
        /// that limit.
        /// </summary>
        public static readonly DependencyProperty HorizontalRangeProperty =
            DependencyProperty.Register("HorizontalRange", typeof(Range<double>?), typeof(ACalChart),
            new FrameworkPropertyMetadata(null, new PropertyChangedCallback(HorizontalRangePropertyChanged)));


        /// <summary>
        /// 设置或获取纵坐标显示范围
        /// </summary>
        public Range<double>? VerticalRange
        {
            get { return (Range<double>?)this.GetValue(VerticalRangeProperty); }
            set { this.SetValue(VerticalRangeProperty, value); }
        }

        /// <summary>
        /// The rebuild in PointsListPropertyChanged assigns this property itself, so any vertical
        /// range set from outside is replaced each time Points or IsShowDataLable is assigned with
        /// a non-empty collection.
        /// </summary>
        public static readonly DependencyProperty VerticalRangeProperty =
            DependencyProperty.Register("VerticalRange", typeof(Range<double>?), typeof(ACalChart),
            new PropertyMetadata(null, new PropertyChangedCallback(VerticalRangePropertyChanged)));


        /// <summary>
        /// 纵坐标最小值
        /// </summary>
        public Range<double>? MinVerticalRange
        {
            get { return (Range<double>?)this.GetValue(MinVerticalRangeProperty); }
            set { this.SetValue(MinVerticalRangeProperty, value); }
        }

        /// <summary>
        /// Feeds MinYRange on the same restriction object that VerticalRange and MaxVerticalRange
        /// use.
        /// </summary>
        public static readonly DependencyProperty MinVerticalRangeProperty =
            DependencyProperty.Register("MinVerticalRange", typeof(Range<double>?), typeof(ACalChart),
           new PropertyMetadata(null, new PropertyChangedCallback(MinVerticalRangePropertyChanged)));

        /// <summary>
        /// 纵坐标最大值
        /// </summary>
        public Range<double>? MaxVerticalRange
        {
            get { return (Range<double>?)this.GetValue(MaxVerticalRangeProperty); }
            set { this.SetValue(MaxVerticalRangeProperty, value); }
        }

        /// <summary>
        /// Feeds MaxYRange on the shared restriction; null clears it.
        /// </summary>
        public static readonly DependencyProperty MaxVerticalRangeProperty =
         DependencyProperty.Register("MaxVerticalRange", typeof(Range<double>?), typeof(ACalChart),
             new PropertyMetadata(null, new PropertyChangedCallback(MaxVerticalRangePropertyChanged)));


        /// <summary>
        /// 设置或获取曲线数据集合
        /// </summary>
        public ObservableCollection<ChartPoint> Points
        {
            get { return (ObservableCollection<ChartPoint>)this.GetValue(PointsProperty); }
            set { this.SetValue(PointsProperty, value); }
        }

        /// <summary>
        /// The callback fires when a new collection is assigned, not when items are added to or
        /// removed from the same ObservableCollection, so callers must assign a collection to
        /// trigger a redraw.
        /// </summary>
        public static readonly DependencyProperty PointsProperty =
            DependencyProperty.Register("Points", typeof(ObservableCollection<ChartPoint>), typeof(ACalChart),
            new FrameworkPropertyMetadata(null, new PropertyChangedCallback(PointsListPropertyChanged)));

        /// <summary>
        /// 是否显示数据标签
        /// </summary>
        public bool IsShowDataLable
        {
            get { return (bool)this.GetValue(IsShowDataLableProperty); }
            set { this.SetValue(IsShowDataLableProperty, value); }
        }

        /// <summary>
        /// Shares PointsListPropertyChanged with Points, so toggling labels redraws the whole
        /// chart. Its NewValue is a bool and never null, so the rebuild always goes on to read
        /// Points.
        /// </summary>
        public static readonly DependencyProperty IsShowDataLableProperty =
        DependencyProperty.Register("IsShowDataLable", typeof(bool), typeof(ACalChart),
        new FrameworkPropertyMetadata(false, new PropertyChangedCallback(PointsListPropertyChanged)));

        /// <summary>
        /// 垂直坐标轴显示类型
        /// </summary>
        public VerticalAxisType VerticalAxisType
        {
            get { return (VerticalAxisType)this.GetValue(VerticalAxisTypeProperty); }
            set { this.SetValue(VerticalAxisTypeProperty, value); }

        }

        /// <summary>
        /// Defaults to Value, which maps Y to ChartPoint.Error.
        /// </summary>
        public static readonly DependencyProperty VerticalAxisTypeProperty =
            DependencyProperty.Register("VerticalAxisType", typeof(VerticalAxisType), typeof(ACalChart),
            new PropertyMetadata(VerticalAxisType.Value, new PropertyChangedCallback(VerticalAxisTypePropertyChanged)));
        #endregion


        #region 私有属性
        /// <summary>
        /// 曲线数据源
        /// </summary>
        ObservableDataSource<ChartPoint> ErrorLine = new ObservableDataSource<ChartPoint>();
        #endregion
        /// <summary>
        /// Wires the data source mappings before the line graph is added, so the graph can turn
        /// ChartPoint items into coordinates; X always comes from SetPoint.
        /// </summary>
        public ACalChart()
        {
            InitializeComponent();
            if (ErrorLine == null)
                ErrorLine = new ObservableDataSource<ChartPoint>();
            //设置线型图横坐标转换方式
            ErrorLine.SetXMapping(p => p.SetPoint);
            //设置线型图纵坐标转换方式。
            SetYMapping(ErrorLine, VerticalAxisType);
            //关闭坐标轴上的标记名字遮盖效果
            (plotter.HorizontalAxis as HorizontalAxis).AxisControl.IsCheckLabelsArrangementEnable= false;//去掉坐标的遮盖效果
            (plotter.HorizontalAxis as HorizontalAxis).AxisControl.ShowMinorTicks=false;//禁用显示更小的标记线
            (plotter.VerticalAxis as VerticalAxis).AxisControl.IsCheckLabelsArrangementEnable = false;//去掉坐标的遮盖效果
            (plotter.VerticalAxis as VerticalAxis).AxisControl.ShowMinorTicks=false;//禁用显示更小的标记线
            // With mouse and axis navigation removed, the user cannot pan or zoom; the view
            // changes only through the range properties and FitToView.
            this.plotter.Children.Remove(this.plotter.MouseNavigation);//禁用鼠标导航
            this.plotter.Children.Remove(this.plotter.HorizontalAxisNavigation);//禁用横坐标自定义
            this.plotter.Children.Remove(this.plotter.VerticalAxisNavigation);//禁用纵坐标导航
            plotter.Viewport.Visible = new Rect(new Point(0, -0.5), new Point(1, 0.5));//设置横坐标范围为0-1，竖坐标为-0.5-0.5
            // This initial line graph is removed and added again by every rebuild, so at most one
            // LineGraph is on the plotter at a time.
            plotter.AddLineGraph(ErrorLine, new Pen(Brushes.Green, 2), null, new PenDescription("Error"));//画线型图
            // All is used only for its side effect: the lambda always returns true, so every
            // LineGraph is visited and has filtering switched off, keeping each sample instead of
            // thinning them.
            this.plotter.Children.Where(t => t is LineGraph).All(t => { (t as LineGraph).FilteringEnabled = false; return true; });
            
        }

        #region 附加属性值改变时的处理事件
        /// <summary>
        /// 曲线数据集合改变时事件
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void PointsListPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {

            // Clears everything this method drew before, then redraws from Points; an empty or
            // null collection leaves only cleared axes.
            ACalChart _self = d as ACalChart;
            // Indexes are gathered first and removed afterwards, so the Children collection is not
            // modified while it is being scanned.
            List<int> indexs = new List<int>();

            #region 清理MarkerPointsGraph与ElementMarkerPointsGraph
            //清理MarkerPointsGraph与ElementMarkerPointsGraph
            for (int i = _self.plotter.Children.Count - 1; i >= 0; i--)
            {
                IPlotterElement item = _self.plotter.Children[i];
                if (item is MarkerPointsGraph || item is ElementMarkerPointsGraph)
                {
                    indexs.Add(i);
                }
            }
            // The indexes were collected from the end backwards, so they are in descending order
            // and each RemoveAt leaves the lower indexes still valid.
            foreach (int index in indexs)
            {
                _self.plotter.Children.RemoveAt(index);
            }
            #endregion

            #region 清理LineGraph

            //清理LineGraph
            _self.plotter.Children.RemoveAll(typeof(LineGraph));
            //清理数据源DataSourec的数据
            _self.ErrorLine.Collection.Clear();
            #endregion

            #region 附加属性值不为空的处理

            // A null NewValue means Points was cleared, so nothing is redrawn and control drops
            // through to FitToView.
            if (e.NewValue != null)
            {
                #region 数据点处理
                if (_self.Points != null )
                {
                    // An empty collection adds no line graph at all, so the chart stays blank.
                    if (_self.Points.Count != 0)
                    {
                        //画线型图
                        _self.plotter.AddLineGraph(_self.ErrorLine, new Pen(Brushes.Green, 2), null, new PenDescription("Error"));
                        //关闭线型图的过滤功能
                        _self.plotter.Children.Where(t => t is LineGraph).All(t => { (t as LineGraph).FilteringEnabled = false; return true; });

                        // Despite the names, max ends up holding the smallest mapped Y and min the
                        // largest. Example: Y values 0.2 and -0.5 give max = -0.5 and min = 0.2.
                        double max = double.MaxValue, min = double.MinValue;//记录纵坐标轴上最大和最小显示值
                        List<Point> showingPoints = new List<Point>(_self.Points.Count);

                        //添加数据进数据源，并计算画线开始坐标和转换坐标时所需的比例值
                        foreach (ChartPoint chartPoint in _self.Points)
                        {
                            _self.ErrorLine.Collection.Add(chartPoint);
                            //判断数据点在画布上所处的最大最小显示坐标
                            Point showingPoint = _self.ErrorLine.TransformToPoint(chartPoint);
                            showingPoints.Add(showingPoint);
                            // With one sample, both comparisons succeed on the first pass, so max
                            // and min hold the same Y.
                            if (showingPoint.Y < max)
                            {
                                max = showingPoint.Y;
                            }
                            if (showingPoint.Y > min)
                            {
                                min = showingPoint.Y;
                            }
                        }

                        //计算纵坐标区间显示响应
                        double minAndMaxDisplay = Math.Abs(max) > Math.Abs(min) ? Math.Abs(max) : Math.Abs(min);
                        // The range is made symmetric about zero using the larger absolute
                        // extreme. With max = -0.5 and min = 0.2 this gives (-0.5, 0.5). Assigning
                        // it fires VerticalRangePropertyChanged, which writes YRange into the
                        // shared restriction before it is read below.
                        _self.VerticalRange = new Range<double>(-minAndMaxDisplay, minAndMaxDisplay);

                        //获取用来约束纵坐标轴数值的约束属性
                        ViewportAxisRangeRestriction viewportAxisRangeRestriction = _self.plotter.Viewport.Restrictions.FirstOrDefault(r => r is ViewportAxisRangeRestriction) as ViewportAxisRangeRestriction;

                        //根据曲线最大最小显示值计算出区间范围
                        Rect visible = new Rect(new Size(Double.NaN, minAndMaxDisplay * 2));
                        // The restriction exists at this point because the VerticalRange
                        // assignment above goes through
                        // GetOrCreateViewportAxisRangeRestrictionInstance. Apply turns the
                        // symmetric height, narrowed by whatever Y limits the restriction holds,
                        // into the rectangle whose Top and Bottom bound the points.
                        Rect showReadyRect = viewportAxisRangeRestriction.Apply(Rect.Empty, visible, null);

                        //计算显示值在显示范围内的比例区域
                        List<Point> drawingPoints = new List<Point>(_self.Points.Count);
                        // Each Y is clamped into the restricted band while its X is kept, so
                        // samples outside the limits are drawn on the band edge instead of
                        // off-screen.
                        foreach (Point showPoint in showingPoints)
                        {
                            // Top and Bottom may come in either order; TransformValueInsideRange
                            // swaps them when needed.
                            double originPointY = TransformValueInsideRange(showPoint.Y, showReadyRect.Top, showReadyRect.Bottom);
                            Point drawingPoint = new Point(showPoint.X, originPointY);
                            drawingPoints.Add(drawingPoint);
                        }

                        //根据比例区域对数据进行画图处理

                        List<Point> pointBuffPoints = new List<Point>();
                        // One buffer holds the mapped data points seen so far, the other the
                        // clamped drawing points. Several samples can collapse onto the same
                        // clamped edge point even when their data values differ.
                        List<Point> pointBuffDrawings = new List<Point>();
                        for (int i = 0; i < _self.Points.Count; i++)
                        {
                            // Points, showingPoints and drawingPoints were filled in the same
                            // order, so index i names the same sample in all three. Despite its
                            // name, isAddToCanvas is true when the data point was already seen;
                            // isAddToLogic is true when the drawing position was already used.
                            ChartPoint cPoint = _self.Points[i];
                            Point showingPoint = showingPoints[i];
                            Point drawingPoint = drawingPoints[i];

                            //判断该点的显示点是否已经存在，已存在则不再添加数据标签
                            bool isAddToCanvas = pointBuffPoints.Any(p => p.X == showingPoint.X && p.Y == showingPoint.Y);
                            //判断该点是否要添加到绘制界面，如果绘图点已经存在，说明该点重叠，重叠的点不绘制
                            bool isAddToLogic = pointBuffDrawings.Any(p => p.X == drawingPoint.X && p.Y == drawingPoint.Y);

                            //根据趋势不同，构建三角形或倒三角形
                            bool? stroke = null;
                            // Up gives true and Down gives false; any other Stroke leaves null,
                            // which is handed to SampleMarker and PointTextMarker.
                            if (cPoint.Stroke == Cal2Chart.Helper.Stroke.Up)
                            {
                                stroke = true;
                            }
                            else if (cPoint.Stroke == Cal2Chart.Helper.Stroke.Down)
                            {
                                stroke = false;
                            }


                            //添加圆点-重复的绘图点不添加,如果没有判定结果，就按误差与允差判断
                            if (!isAddToLogic)
                            {

                                // Only the first sample drawn at a given position gets a dot.
                                // Without an explicit verdict, the colour is chosen by comparing
                                // the error with the tolerance: Error -0.3 with Tolerance 0.5 is
                                // green, and Error 0.7 is red.
                                if (cPoint.IsPassed == null)
                                {
                                    _self.plotter.AddMarkerGraph(drawingPoint, new CirclePointMarker
                                    {
                                        Fill = Math.Abs(cPoint.Error) <= cPoint.Tolerance ? Brushes.Green : Brushes.Red,
                                        Size = 12
                                    });

                                }
                                else
                                {
                                    // An explicit IsPassed verdict overrides the tolerance check.
                                    _self.plotter.AddMarkerGraph(drawingPoint, new CirclePointMarker
                                     {
                                         Fill = cPoint.IsPassed.Value ? Brushes.Green : Brushes.Red,
                                         Size = 12
                                     });
                                }
                                

                            }


                            //添加数据标签，只有当第一个点才添加，重复的点不显示
                            if (!isAddToCanvas)
                            {
                                // The text is formatted even when labels are hidden; it is used
                                // only inside the branch below.
                                string dislayYtemp = _self.YAxisValueToString(cPoint, _self.VerticalAxisType);
                                // A label is added only for the first sample at a given data
                                // point. Its text shows SetPoint with the rounded Y for the
                                // current axis type.
                                if (_self.IsShowDataLable)
                                {
                                    _self.plotter.AddMarkerGraph(drawingPoint, new PointTextMarker()
                                    {
                                        Text = string.Format("({0} , {1})", cPoint.SetPoint, dislayYtemp),
                                        realPoint = drawingPoint,
                                        Plotter = _self.plotter,
                                        IsAscPoint = stroke });
                                }

                            }
                            //添加趋势标记
                            _self.plotter.AddMarkerGraph(drawingPoint, new SampleMarker(6, stroke));

                            //添加透明的提示标记，用于显示数据点的提示信息
                            _self.plotter.AddElementMarkerGraph(drawingPoint, new CircleSampleMarker(12)
                            {
                                Brush = Brushes.Transparent,
                                Fill = Brushes.Transparent,
                                Pen = new Pen(Brushes.Transparent, 0),
                                ToolTipText = string.Format("({0} , {1})", cPoint.SetPoint, _self.YAxisValueToString(cPoint, _self.VerticalAxisType))
                            });

                            // Every sample is recorded, duplicates included. The trend marker and
                            // the transparent tooltip marker are added for each sample even when
                            // the dot and label were skipped.
                            pointBuffPoints.Add(showingPoint);
                            pointBuffDrawings.Add(drawingPoint);
                        }
                    }

                }
                #endregion


            }
            #endregion

            // Runs on every path, including null and empty Points, so the view is refitted under
            // the current restrictions.
            _self.plotter.FitToView();

        }

        /// <summary>
        /// 横坐标范围显示改变时的事件
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void HorizontalRangePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // A null range clears XRange, so the horizontal axis is no longer limited by this
            // restriction.
            ACalChart _self = d as ACalChart;
            Range<double>? range = (Range<double>?)e.NewValue;
            ViewportAxisRangeRestriction restriction = GetOrCreateViewportAxisRangeRestrictionInstance(_self.plotter);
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
        /// 垂直轴显示类型-Error或Percent
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void VerticalAxisTypePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only the Y mapping of the data source changes here. Markers and labels already drawn
            // stay until Points or IsShowDataLable is assigned again.
            if (e.NewValue == null)
                return;

            ACalChart _self = d as ACalChart;
            _self.SetYMapping(_self.ErrorLine, _self.VerticalAxisType);
        }

        /// <summary>
        /// 纵坐标范围显示改变时事件
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void VerticalRangePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Called both by outside callers and by the rebuild in PointsListPropertyChanged; in
            // each case it replaces YRange on the shared restriction.
            ACalChart _self = d as ACalChart;
            Range<double>? range = (Range<double>?)e.NewValue;
            ViewportAxisRangeRestriction restriction = GetOrCreateViewportAxisRangeRestrictionInstance(_self.plotter);
            if (!range.HasValue)
            {
                restriction.YRange = null;
            }
            else
            {
                restriction.YRange = new DisplayRange(range.Value.Min, range.Value.Max);
            }
        }

        /// <summary>
        ///   纵坐标最小值改变时事件
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void MinVerticalRangePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Writes MinYRange on the same restriction that VerticalRange and MaxVerticalRange
            // use; null clears it.
            ACalChart _self = d as ACalChart;
            Range<double>? range = (Range<double>?)e.NewValue;
            ViewportAxisRangeRestriction restriction = GetOrCreateViewportAxisRangeRestrictionInstance(_self.plotter);
            if (!range.HasValue)
            {
                restriction.MinYRange = null;
            }
            else
            {
                restriction.MinYRange = new DisplayRange(range.Value.Min, range.Value.Max);
            }
        }

        /// <summary>
        /// 纵坐标最大值改变时事件
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void MaxVerticalRangePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Writes MaxYRange on the shared restriction; null clears it.
            ACalChart _self = d as ACalChart;
            Range<double>? range = (Range<double>?)e.NewValue;
            ViewportAxisRangeRestriction restriction = GetOrCreateViewportAxisRangeRestrictionInstance(_self.plotter);
            if (!range.HasValue)
            {
                restriction.MaxYRange = null;
            }
            else
            {
                restriction.MaxYRange = new DisplayRange(range.Value.Min, range.Value.Max);
            }
        }

        #endregion

        #region 私有辅助方法
        /// <summary>
        /// 设置纵坐标转换类型
        /// </summary>
        /// <param name="errorLine"></param>
        /// <param name="verticalAxisType"></param>
        private void SetYMapping(ObservableDataSource<ChartPoint> errorLine, VerticalAxisType verticalAxisType)
        {
            // Every case other than Percent, including values outside the enum, maps Y to Error,
            // so lines and markers always share one Y source.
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

        /// <summary>
        /// Gives the Y text used for labels and tooltips, using the same Error/ErrorPercent choice
        /// as SetYMapping.
        /// </summary>
        private string YAxisValueToString(ChartPoint chartPoint,VerticalAxisType verticalAxisType)
        {
            string yResult=null;
            switch (verticalAxisType)
            {
                case VerticalAxisType.Value:
                    // Error is rounded to the point's own DecimalDigits, while percent values are
                    // always rounded to 2 digits.
                    yResult = Cal2.Util.DecimalDigitsRound.Round(chartPoint.Error, chartPoint.DecimalDigits);
                    break;
                case VerticalAxisType.Percent:
                    yResult = Cal2.Util.DecimalDigitsRound.Round(chartPoint.ErrorPercent, 2).ToString();
                    break;
                default:
                    yResult = Cal2.Util.DecimalDigitsRound.Round(chartPoint.Error, chartPoint.DecimalDigits);
                    break;
            }

            return yResult;
        }
        /// <summary>
        /// 获取或创建坐标轴范围约束
        /// </summary>
        /// <param name="plotter"></param>
        /// <returns></returns>
        private static ViewportAxisRangeRestriction GetOrCreateViewportAxisRangeRestrictionInstance(ChartPlotter plotter)
        {
            // Looks up the first ViewportAxisRangeRestriction on the viewport and adds one only
            // when none exists, so all range properties share a single instance.
            ViewportAxisRangeRestriction restriction = plotter.Viewport.Restrictions.FirstOrDefault(r => r is ViewportAxisRangeRestriction) as ViewportAxisRangeRestriction;
            if (restriction == null)
            {
                restriction = new ViewportAxisRangeRestriction();
                plotter.Viewport.Restrictions.Add(restriction);
            }
            return restriction;
        }

        /// <summary>
        /// 将数值限制在指定范围内
        /// </summary>
        /// <param name="source"></param>
        /// <param name="min"></param>
        /// <param name="max"></param>
        /// <returns></returns>
        private static double TransformValueInsideRange(double source, double min, double max)
        {
            // Swaps bounds given in reverse order. Example: source 5 with bounds 2 and -1 becomes
            // bounds -1 to 2, and the result is 2.
            if (min > max)
            {
                double tempValue = min;
                min = max;
                max = tempValue;
            }
            // Values equal to a bound are returned unchanged; only values strictly outside are
            // pulled back to the nearer bound.
            if (source < min)
            {
                return min;
            }
            else if (source > max)
            {
                return max;
            }
            else
            {
                return source;
            }

        }
        #endregion

    }
}
