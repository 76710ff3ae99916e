/*
 * Shows one recorded temperature task log as a list of process rows and as a time-axis chart, and
 * links the two. The constructor loads the rows into BindingCollection and selects the first one.
 * InitialChartLines then turns controller and reference temperatures into chart lines, starting a
 * new line segment whenever consecutive readings are more than one minute apart. InitialChartLines
 * also sets _startTime, which PickUpTargetPoint later uses to map a clicked chart time back to a
 * log time. PickUpTargetPoint draws a dashed vertical mark at the clicked point, selects the
 * nearest row and scrolls the view's grid to it.
 */
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.TCalTaskLog;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;
using Selbera.DynamicDataDisplay.Controls;
using Selbera.DynamicDataDisplay.Controls.Lines;
using Selbera.DynamicDataDisplay.Controls.Points;

namespace Cal2.Wpf.Modules.TemperatureCalBase.ViewModels
{
    public class TemperatureTaskHistoryLogsViewModel : ViewModel
    {
        public IDelegateCommand PickUpTargetPointCommand { private set; get; }
        /// <summary>
        /// LogTime of the first chart item. It keeps its default value when the log has no chart
        /// points.
        /// </summary>
        private System.DateTime _startTime;
        public TemperatureTaskLogHeader CalibrationTaskLog
        {
            get { return _CalibrationTaskLog; }
            set { SetPropertyValue(ref _CalibrationTaskLog, value, "CalibrationTaskLog"); }
        }
        private TemperatureTaskLogHeader _CalibrationTaskLog;

        private ObservableCollection<TemperatureTaskLogProcessInfo> _BindingCollection;
        public ObservableCollection<TemperatureTaskLogProcessInfo> BindingCollection
        {
            get { return _BindingCollection; }
            set { SetPropertyValue(ref _BindingCollection, value, "BindingCollection"); }
        }
        private TemperatureTaskLogProcessInfo _SelectedPoint;

        public TemperatureTaskLogProcessInfo SelectedPoint
        {
            get { return _SelectedPoint; }
            set
            {
                SetPropertyValue(ref _SelectedPoint, value, "SelectedPoint");
            }
        }
        /// <summary>
        /// Controller segments are added first and reference segments after them, one chart line
        /// per continuous segment.
        /// </summary>
        private TimeAxisLineChartLineCollection<TimeAxisLineChartLine<TimeAxisLineChartPoint>> _Lines = new TimeAxisLineChartLineCollection<TimeAxisLineChartLine<TimeAxisLineChartPoint>>();
        public TimeAxisLineChartLineCollection<TimeAxisLineChartLine<TimeAxisLineChartPoint>> Lines
        {
            get
            {
                return _Lines;
            }
            set
            {
                SetPropertyValue(ref _Lines, value, () => Lines);
            }
        }
        public TimeAxisLineChartLineCollection<TimeAxisLineChartMarkLine<TimeAxisLineChartPoint>> MarkLines
        {
            get { return _MarkLines; }
            set { SetPropertyValue(ref _MarkLines, value, () => MarkLines); }
        }
        /// <summary>
        /// PickUpTargetPoint replaces the mark named "ClickLine" on each click.
        /// </summary>
        private TimeAxisLineChartLineCollection<TimeAxisLineChartMarkLine<TimeAxisLineChartPoint>> _MarkLines = new TimeAxisLineChartLineCollection<TimeAxisLineChartMarkLine<TimeAxisLineChartPoint>>();

        public bool IsCursorCoordinateVisible
        {
            get { return _IsCursorCoordinateVisible; }
            set { SetPropertyValue(ref _IsCursorCoordinateVisible, value, () => IsCursorCoordinateVisible); }
        }
        /// <summary>
        /// 是否显示控制器温度
        /// </summary>
        public bool IsShowControllerLine
        {
            get { return _IsShowControllerLine; }
            set { SetPropertyValue(ref _IsShowControllerLine, value, () => IsShowControllerLine); }
        }
        /// <summary>
        /// 是否显示参考温度线
        /// </summary>
        public bool IsShowRefLine
        {
            get { return _IsShowRefLine; }
            set { SetPropertyValue(ref _IsShowRefLine, value, () => IsShowRefLine); }
        }
        /// <summary>
        /// 坐标轴数值显示
        /// </summary>
        private bool _IsCursorCoordinateVisible = true;

        private bool _IsShowControllerLine;
        private bool _IsShowRefLine;
        /// <summary>
        /// The log must be non-null. SelectedPoint is null when the log has no process rows.
        /// </summary>
        public TemperatureTaskHistoryLogsViewModel(TemperatureTaskLogHeader log)
        {
            CalibrationTaskLog = log;
            BindingCollection = log.TempTaskProcessInfos.GetItems();
            SelectedPoint = BindingCollection.FirstOrDefault();
            PickUpTargetPointCommand = new DelegateCommand<object>(PickUpTargetPoint);
            InitialChartLines();
        }
        /// <summary>
        /// Builds each temperature series separately and appends the points of a continuous run to
        /// the most recently added line.
        /// </summary>
        private void InitialChartLines()
        {
            List<TemperatureTaskLogProcessInfo> tempItems = CalibrationTaskLog.TempTaskProcessInfos.GetChartPoints();
            if (tempItems == null || tempItems.Count == 0)
                return;

            // Taken from the first item as returned by GetChartPoints. Every point's TimeLong is
            // the elapsed time from this value.
            _startTime = tempItems.FirstOrDefault().LogTime;//任务开始时间

            //温度
            List<TemperatureTaskLogProcessInfo> tempTaskLogInfos = tempItems.Where(t => t.TemperatureControllerPV.HasValue && !double.IsNaN(t.TemperatureControllerPV.Value)).OrderBy(t=>t.LogTime).ToList();
            // Readings are first filtered to those with a non-NaN controller value and sorted by
            // time. At least two such readings are needed before any controller line is drawn.
            IsShowControllerLine = tempTaskLogInfos.Count>1;
            int controllerLineNums = 0;
            if (IsShowControllerLine)
            {                
                // Lines is empty right after construction, so this adds the first segment,
                // "Controller1".
                if (Lines.Count == 0)
                    Lines.Add(new TimeAxisLineChartLine<TimeAxisLineChartPoint>("Controller" + (controllerLineNums +1).ToString(),
                        new List<TimeAxisLineChartPoint>(), new Pen(Brushes.Blue, 1.0)));

                for (int i = 1; i < tempTaskLogInfos.Count; i++)
                {
                    // A gap strictly longer than one minute starts a new segment. For readings at
                    // 10:00:00, 10:00:30 and 10:05:00, the third reading opens "Controller2",
                    // while a gap of exactly one minute stays in the current line.
                    if (tempTaskLogInfos[i].LogTime - tempTaskLogInfos[i - 1].LogTime > new System.TimeSpan(0,1,0))  
                    {
                        controllerLineNums++;
                        Lines.Add(new TimeAxisLineChartLine<TimeAxisLineChartPoint>("Controller" + (controllerLineNums + 1).ToString(),
                           new List<TimeAxisLineChartPoint>(), new Pen(Brushes.Blue, 1.0)));
                    }
                    else
                    {
                        TimeAxisLineChartPoint timeLinePoints = new TimeAxisLineChartPoint();
                        timeLinePoints.YValue = tempTaskLogInfos[i].TemperatureControllerPV.Value;
                        timeLinePoints.TimeAt = tempTaskLogInfos[i].LogTime;
                        timeLinePoints.TimeLong = tempTaskLogInfos[i].LogTime - _startTime;
                        // LastOrDefault is the segment opened most recently, so points always go
                        // to the current segment.
                        Lines.LastOrDefault().AppendPoints(new List<TimeAxisLineChartPoint>() { timeLinePoints });
                    }
                }                
            }

            //参考温度
            List<TemperatureTaskLogProcessInfo> refTemperatureTaskLogInfos = tempItems.Where(t => t.StandardTemperature.HasValue && !double.IsNaN(t.StandardTemperature.Value)).OrderBy(t=>t.LogTime).ToList();
            // Same filtering and gap rule as the controller series, applied to StandardTemperature
            // and drawn in violet as "Ref1", "Ref2" and so on.
            IsShowRefLine = refTemperatureTaskLogInfos.Count>1;
            int refLineNums = 0;
            if (IsShowRefLine)
            {
               // Added without checking Lines.Count, because controller segments may already be
               // present.
               Lines.Add(new TimeAxisLineChartLine<TimeAxisLineChartPoint>("Ref" + (refLineNums+1).ToString(),
                    new List<TimeAxisLineChartPoint>(), new Pen(Brushes.Violet, 1.0)));
               for (int i = 1; i < refTemperatureTaskLogInfos.Count; i++)
               {
                   if (refTemperatureTaskLogInfos[i].LogTime - refTemperatureTaskLogInfos[i - 1].LogTime > new System.TimeSpan(0, 1, 0))  
                   {
                       refLineNums++;
                       Lines.Add(new TimeAxisLineChartLine<TimeAxisLineChartPoint>("Ref" + (refLineNums + 1).ToString(),
                          new List<TimeAxisLineChartPoint>(), new Pen(Brushes.Violet, 1.0)));
                   }
                   else
                   {
                       TimeAxisLineChartPoint timeLinePoints = new TimeAxisLineChartPoint();
                       timeLinePoints.YValue = refTemperatureTaskLogInfos[i].StandardTemperature.Value;
                       timeLinePoints.TimeAt = refTemperatureTaskLogInfos[i].LogTime;
                       timeLinePoints.TimeLong = refTemperatureTaskLogInfos[i].LogTime - _startTime;
                       Lines.LastOrDefault().AppendPoints(new List<TimeAxisLineChartPoint>() { timeLinePoints });
                   }
               }              
            }
        }
        /// <summary>
        /// Expects param to be a RoutedPropertyChangedEventArgs whose NewValue.Value is the clicked
        /// chart point.
        /// </summary>
        private void PickUpTargetPoint(object param)
        {
            var item = param as System.Windows.RoutedPropertyChangedEventArgs<KeyValuePair<
                object, Selbera.DynamicDataDisplay.Controls.Points.TimeAxisLineChartPoint>>;
            var point = item.NewValue.Value;
            // Removing the previous mark first leaves only one click marker on the chart.
            MarkLines.Remove("ClickLine");
            Pen pen = new Pen(Brushes.Green, 1.0);
            // WPF dash lengths scale with pen thickness, so at 1.0 this draws 20 units on and 10
            // units off.
            pen.DashStyle = new DashStyle(new double[] { 20, 10 }, 0);
            // The mark's label is the clicked time of day in HH:mm:ss.
            TimeAxisLineChartMarkLine<TimeAxisLineChartPoint> markLine = new TimeAxisLineChartMarkLine<TimeAxisLineChartPoint>("ClickLine", point,
                   System.Windows.Controls.Orientation.Vertical, pen, point.TimeAt.ToString("HH:mm:ss"));
            markLine.MarkTextLocationShift = new System.Windows.Vector(0, 0);
            MarkLines.Add(markLine);

            //找到最接近的横坐标为real Time的点
            var realTime = _startTime.Date + (point.TimeAt - System.DateTime.Now.Date);
            // The clicked time of day is moved onto _startTime's date, so a point shown at today's
            // 14:03:20 becomes 14:03:20 on the start date. The row with the smallest absolute time
            // difference is chosen, and OrderBy is stable, so ties go to the earlier row.
            SelectedPoint = BindingCollection.OrderBy(t => { return (t.LogTime).Subtract(realTime).Duration(); }).FirstOrDefault();
            if (MyViewWindow is Cal2.Wpf.Modules.TemperatureCalBase.Views.TemperatureTaskHistoryLogsView)
            {
                var view = MyViewWindow as Cal2.Wpf.Modules.TemperatureCalBase.Views.TemperatureTaskHistoryLogsView;
                // Assumes SequenceNumber is the row's 1-based position in BindingCollection.
                view.DataGridScrollIntoView(BindingCollection[SelectedPoint.SequenceNumber - 1]);
            }
        }



    }





}
