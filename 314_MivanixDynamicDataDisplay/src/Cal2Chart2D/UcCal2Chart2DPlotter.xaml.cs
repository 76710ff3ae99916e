/*
 * Hosts a DynamicDataDisplay chart plotter as a WPF user control and keeps it in step with the
 * line collections, a tool bar, a settings flyout and a helper window. Each point is turned into
 * plot coordinates by a Y mapping and one of two X mappings: time of day or elapsed time. The
 * horizontal time span axis labels and the cursor texts are switched together with the X mapping.
 * Moving the view turns auto trace off and starts a one-shot timer that, when it fires on the UI
 * thread, turns auto trace back on if recovery is enabled. Tool bar and helper events lead to
 * fitting, screenshot, import and export handlers. Export writes chart data as a binary file, as a
 * zip holding that file with a viewer, or as an Excel workbook; import reads a binary file back.
 */
namespace Cal2.DynamicDataDisplay.Cal2Chart2D
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.IO;
    using System.Linq;
    using System.Runtime.Serialization.Formatters.Binary;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Shapes;

    using Microsoft.Research.DynamicDataDisplay;
    using Microsoft.Research.DynamicDataDisplay.Charts;
    using Microsoft.Research.DynamicDataDisplay.Charts.Axes;
    using Microsoft.Research.DynamicDataDisplay.DataSources;
    using Microsoft.Research.DynamicDataDisplay.PointMarkers;
    using Microsoft.Research.DynamicDataDisplay.ViewportRestrictions;

    using Cal2.DynamicDataDisplay.Interfaces;
    using Cal2.DynamicDataDisplay.Cal2Chart2D.Point;
    using Cal2.DynamicDataDisplay.Cal2Chart2D.Line;
    using Cal2.DynamicDataDisplay.Cal2Chart2D.ToolBar;
    using Cal2.DynamicDataDisplay.Cal2Chart2D.ElementData;

    using Cal2.Util;
    using Cal2.Wpf.ModuleBase;

    using BrasaVo.Common.Utils;
    using CalroLix;
    using Cal2.SpreadSheet.CertificateTemplate;
    using Cal2.SpreadSheet.Utils;

    /// <summary>
    /// UcCal2Chart2DPlotter.xaml 的互動邏輯
    /// </summary>
    public partial class UcCal2Chart2DPlotter : UserControl, IChartPlotter, IDataExportable
    {
        /// <summary>
        /// File extensions are compared with the lowercased extension of the chosen path, so these
        /// constants must stay lowercase for the match to ignore case.
        /// </summary>
        public const string BINARY_EXTENSION = ".acd";
        public const string ZIP_EXTENSION = ".zip";
        public const string EXCEL_EXTENSION = ".xlsx";

        /// <summary>
        /// Created in InitializeToolBar; the helper window reuses this same tool bar and its
        /// DataContext.
        /// </summary>
        private UcCal2Chart2DToolBar cal2Chart2DToolBar;
        private UcCal2Chart2DSettingFlyout cal2Chart2DSettingFlyout;
        /// <summary>
        /// Null until the Help command runs, and set back to null when the helper window closes, so
        /// the next Help finds or creates a window again.
        /// </summary>
        private UcCal2Chart2DHelper helper;

        private HorizontalTimeSpanAxis _HorizontalTimeSpanAxis;

        /// <summary>
        /// One-shot timer that turns auto trace back on a while after the user stops moving the
        /// view; its Elapsed event is raised on a thread pool thread.
        /// </summary>
        private System.Timers.Timer _RecoverAutoTraceTimer;

        public UcCal2Chart2DPlotter()
        {
            InitializeComponent();
            Initialize();
        }

        /// <summary>
        /// Builds the plotter's parts: the timer that turns auto trace back on, the time span axis
        /// with the mappings of the points onto it and the cursor texts, the tool bar and the
        /// settings flyout, and the viewport hook that turns auto trace off while the user moves
        /// the view.
        /// </summary>
        private void Initialize()
        {
            // The timer is built first because its interval comes from RecoverAutoTraceDelay, and
            // SetRecoverAutoTraceDelay writes to the timer.
            InitializeTimer();

            // The axis must exist before SwitchXMapping runs, because both branches set its label
            // formatter and convert through it.
            _HorizontalTimeSpanAxis = new HorizontalTimeSpanAxis();
            plotter.MainHorizontalAxis = _HorizontalTimeSpanAxis;
            SwitchXMapping(IsDateTimeOrTimeSpanHorizontalAxis);
            YMapping = TemperatureValueToDouble;
            cursorCoordinateGraph.YTextMapping = VerticalAxisValueToString;

            InitializeToolBar();
            InitializeSettings();

            // Hooked last, so viewport changes made while the parts above are being set up do not
            // start the recover timer.
            plotter.Viewport.PropertyChanged += OnViewportVisibleChanged;
        }

        /// <summary>
        /// Creates the recover timer. AutoReset is false, so each Start gives at most one Elapsed
        /// event, and RefreshAutoTraceTimerStatus has to start it again after each view change.
        /// </summary>
        private void InitializeTimer()
        {

            _RecoverAutoTraceTimer = new System.Timers.Timer();
            _RecoverAutoTraceTimer.Interval = this.RecoverAutoTraceDelay.TotalMilliseconds;
            _RecoverAutoTraceTimer.AutoReset = false;
            _RecoverAutoTraceTimer.Elapsed += new System.Timers.ElapsedEventHandler(this.SetRecoverAutoTrace);
        }

        private void InitializeToolBar()
        {
            cal2Chart2DToolBar = new UcCal2Chart2DToolBar();
            // The tool bar gets this plotter before its events are wired, so it can bind to the
            // plotter's state first.
            cal2Chart2DToolBar.OnChartPlotterAttached(this);

            cal2Chart2DToolBar.FitScreenFull += OnFitScreenFull;
            cal2Chart2DToolBar.FitScreenWidth += OnFitScreenWidth;
            cal2Chart2DToolBar.FitScreenHeight += OnFitScreenHeight;
            cal2Chart2DToolBar.XMappingTimeSpan += OnXMappingTimeSpan;
            cal2Chart2DToolBar.XMappingDateTime += OnXMappingDateTime;
            cal2Chart2DToolBar.Import += OnImport;
            cal2Chart2DToolBar.Export += OnExport;
            cal2Chart2DToolBar.ExportExcel += OnExportExcel;
            cal2Chart2DToolBar.CopyScreen += OnCopyScreen;
            cal2Chart2DToolBar.SaveImage += OnSaveImage;
            cal2Chart2DToolBar.Setting += OnSetting;
            cal2Chart2DToolBar.Help += OnHelp;
        }

        private void InitializeSettings()
        {
            cal2Chart2DSettingFlyout = new UcCal2Chart2DSettingFlyout();
            cal2Chart2DSettingFlyout.OnChartPlotterAttached(this);
        }

        /// <summary>
        /// Reuses a UcCal2Chart2DHelper already open in the application; if several are open, the
        /// last one in Application.Current.Windows wins. Otherwise it creates a minimized one and
        /// wires its events to this plotter's handlers. Errors are shown in a message box instead
        /// of being thrown to the caller.
        /// </summary>
        private void InitializeHelper()
        {
            try
            {
                foreach (Window win in Application.Current.Windows)
                {
                    if (win.GetType() == typeof(UcCal2Chart2DHelper))
                    {
                        this.helper = win as UcCal2Chart2DHelper;
                    }
                }
                if (this.helper == null)
                {
                    this.helper = new UcCal2Chart2DHelper();
                    this.helper.WindowState = WindowState.Minimized;

                    // Events are wired only on a window created here, so a reused window keeps the
                    // handlers it was first given.
                    this.helper.ECopyScreen += OnCopyScreen;
                    this.helper.EExport += OnExport;
                    this.helper.EFitScreenFull += OnFitScreenFull;
                    this.helper.EFitScreenHeight += OnFitScreenHeight;
                    this.helper.EFitScreenWidth += OnFitScreenWidth;
                    this.helper.EImport += OnImport;
                    this.helper.ESaveImage += OnSaveImage;
                }
                // A Closed handler is added on every call, including for a reused window; when the
                // window closes, the field is cleared.
                this.helper.Closed += new EventHandler(this.helperWindow_Closed);
                this.helper.Cal2Chart2DToolBar = this.cal2Chart2DToolBar;
                this.helper.DataContext = this.cal2Chart2DToolBar.DataContext;
                // The owner is the window that contains the tool bar, so the helper stays with
                // that window.
                this.helper.Owner = Window.GetWindow(this.cal2Chart2DToolBar);
                // With ShowActivated false, Show does not take focus away from the chart window.
                this.helper.ShowActivated = false;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + "\n" + ex.StackTrace);
            }
        }

        /// <summary>
        /// Finds an open helper window in the same way as InitializeHelper and hides it rather than
        /// closing it. The field keeps pointing at the window, and nothing happens when none is
        /// open.
        /// </summary>
        private void InitializeHelperWin()
        {
            foreach (Window win in Application.Current.Windows)
            {
                if (win.GetType() == typeof(UcCal2Chart2DHelper))
                {
                    this.helper = win as UcCal2Chart2DHelper;
                }
            }
            if (this.helper != null)
            {
                this.helper.Hide();
            }
        }

        private void helperWindow_Closed(object sender, EventArgs e)
        {
            this.helper = null;
        }

        /// <summary>
        /// Backing delegate for the custom event below; RaisePlotterChildrenPropertyChanged needs
        /// it to invoke the subscribers.
        /// </summary>
        private DependencyPropertyChangedEventHandler _PlotterChildrenPropertyChanged;
        public event DependencyPropertyChangedEventHandler PlotterChildrenPropertyChanged
        {
            add { this._PlotterChildrenPropertyChanged += value; }
            remove { this._PlotterChildrenPropertyChanged -= value; }
        }

        /// <summary>
        /// ClearValue drops any local value of the changed property on the viewport. CoerceValue
        /// then runs the property's coercion again, so the viewport falls back to its computed
        /// value.
        /// </summary>
        public void RefreshViewportProperty(object sender, DependencyPropertyChangedEventArgs e)
        {
            this.plotter.Viewport.ClearValue(e.Property);
            this.plotter.Viewport.CoerceValue(e.Property);
        }

        public void RaisePlotterChildrenPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The null check skips the call when no one has subscribed.
            if (_PlotterChildrenPropertyChanged != null)
                _PlotterChildrenPropertyChanged(d, e);
        }

        /// <summary>
        /// True maps points by time of day (TimeAt) and labels ticks with the current culture's
        /// long time pattern. False maps points by elapsed time (TimeLong) and labels ticks with
        /// the invariant pattern plus a day prefix. The point mapping, the axis labels and the
        /// cursor text are always switched together, so they match.
        /// </summary>
        private void SwitchXMapping(bool isDateTimeOrTimeSpan)
        {
            if (isDateTimeOrTimeSpan)
            {
                XMapping = TimeAtToDouble;
                _HorizontalTimeSpanAxis.LabelProvider.SetCustomFormatter(HorizontalTimeSpanAxisLabelTickToDateTimeFormatter);
                cursorCoordinateGraph.XTextMapping = HorizontalTimeSpanAxisValueToDateTimeString;
            }
            else
            {
                XMapping = TimeLongToDouble;
                _HorizontalTimeSpanAxis.LabelProvider.SetCustomFormatter(HorizontalTimeSpanAxisLabelTickToTimeSpanFormatter);
                cursorCoordinateGraph.XTextMapping = HorizontalTimeSpanAxisValueToTimeSpanString;
            }
        }

        private void SetRecoverAutoTraceDelay(TimeSpan recoverAutoTraceDelay)
        {

            // TimeSpan.Zero turns recovery off instead of setting the interval, because
            // System.Timers.Timer throws when Interval is set to zero.
            if (recoverAutoTraceDelay == TimeSpan.Zero)
                IsRecoverAutoTrace = false;
            else
                _RecoverAutoTraceTimer.Interval = recoverAutoTraceDelay.TotalMilliseconds;
        }

        /// <summary>
        /// Sets the size of the auto-trace window from one point, through the current X and Y
        /// mappings. For example, a point at elapsed 00:10:00 with YValue 30 gives a width of 10
        /// minutes on the axis and a height of 30. A null point leaves the restrictions unchanged.
        /// </summary>
        private void SetAutoTraceViewSize(IChartPoint rightTopPoint)
        {
            if (rightTopPoint != null)
            {
                // Any earlier follow restriction is removed first, so only one
                // GraduallyFollowRestriction is active at a time.
                plotter.FitToViewRestrictions.RemoveAll(typeof(GraduallyFollowRestriction));

                var width = XMapping(rightTopPoint);
                var height = YMapping(rightTopPoint);

                GraduallyFollowRestriction restriction = new GraduallyFollowRestriction() { DefaultWidth = width, DefaultHeight = height };
                plotter.FitToViewRestrictions.Add(restriction);

            }
        }

        private void SetRecoverAutoTrace(Object sender, System.Timers.ElapsedEventArgs e)
        {
            // Elapsed runs off the UI thread, so the change to IsAutoTrace is made through the
            // dispatcher. IsRecoverAutoTrace is read when the timer fires, so turning recovery off
            // while the timer runs still stops the change.
            this.Dispatcher.Invoke(new Action(() =>
                {
                    if (IsRecoverAutoTrace)
                        IsAutoTrace = true;
                }));
        }

        /// <summary>
        /// Restarts the countdown from zero on each view change while auto trace is off. A stopped
        /// timer stays stopped while auto trace is on.
        /// </summary>
        private void RefreshAutoTraceTimerStatus()
        {
            if (_RecoverAutoTraceTimer.Enabled)
                _RecoverAutoTraceTimer.Stop();

            if (!IsAutoTrace)
                _RecoverAutoTraceTimer.Start();
        }

        /// <summary>
        /// Turns a time span into a DateTime so it can be formatted as a clock time.
        /// DateTime.MinValue.Ticks is 0, so non-negative spans count forward from MinValue and
        /// negative spans count back from MaxValue. For example, -00:00:10 gives 23:59:49.9999999
        /// on the last day.
        /// </summary>
        private DateTime TimeSpanToDateTime(TimeSpan timeSpan)
        {
            var timeSpanTicks = timeSpan.Ticks;
            if (timeSpanTicks >= DateTime.MinValue.Ticks)
                return DateTime.MinValue.Add(timeSpan);
            else
                return DateTime.MaxValue.Add(timeSpan);
        }

        /// <summary>
        /// Gives elapsed time with a day prefix when Days is above zero. For example, 1.02:03:04
        /// becomes "1.02:03:04" and 00:05:00 becomes "00:05:00". The invariant "T" pattern gives
        /// 24-hour HH:mm:ss; negative spans have Days of zero or less, so they get no prefix.
        /// </summary>
        private String HorizontalTimeSpanAxisValueToTimeLongString(TimeSpan horizontalTimeSpanAxisValue)
        {
            DateTime dtValue = TimeSpanToDateTime(horizontalTimeSpanAxisValue);
            if (horizontalTimeSpanAxisValue.Days > 0)
                return horizontalTimeSpanAxisValue.Days.ToString(System.Globalization.CultureInfo.InvariantCulture) + "." + HorizontalTimeSpanAxisValueToTimeLongString(dtValue);
            return HorizontalTimeSpanAxisValueToTimeLongString(dtValue);
        }

        /// <summary>
        /// Formats only the time of day of the value; its date part is dropped.
        /// </summary>
        private String HorizontalTimeSpanAxisValueToTimeLongString(DateTime horizontalTimeSpanAxisValue)
        {
            return horizontalTimeSpanAxisValue.ToString("T", System.Globalization.CultureInfo.InvariantCulture);
        }

        private String HorizontalTimeSpanAxisValueToTimeAtString(TimeSpan horizontalTimeSpanAxisValue)
        {
            DateTime dtValue = TimeSpanToDateTime(horizontalTimeSpanAxisValue);
            return HorizontalTimeSpanAxisValueToTimeAtString(dtValue);
        }

        /// <summary>
        /// Uses the current culture, so the same time can read "14:30:05" or "2:30:05 PM" depending
        /// on the machine's settings.
        /// </summary>
        private String HorizontalTimeSpanAxisValueToTimeAtString(DateTime horizontalTimeSpanAxisValue)
        {
            return horizontalTimeSpanAxisValue.ToString("T", System.Globalization.CultureInfo.CurrentCulture);
        }

        private void OnViewportVisibleChanged(object sender, EventArgs e)
        {
            // IsFittedToView reads as false once the user pans or zooms away from the fitted view,
            // and that turns auto trace off and starts the recover timer.
            Viewport2D viewport = sender as Viewport2D;
            IsAutoTrace = viewport.IsFittedToView;
            RefreshAutoTraceTimerStatus();
        }

        /// <summary>
        /// Keeps the plotter's children in step with the line collection. Each line adds two
        /// graphs, its line and the marker for its last point. On add, the graphs are added before
        /// the line is attached; on remove, the line is detached before its graphs are removed.
        /// Reset and Move actions are not handled here.
        /// </summary>
        private void Lines_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var lines = sender as Cal2Chart2DLineCollection<Cal2Chart2DLine<Cal2Chart2DPoint>>;

            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (var item in e.NewItems)
                    {
                        var line = item as Cal2Chart2DLine<Cal2Chart2DPoint>;
                        plotter.Children.Add(line.LineGraph);
                        plotter.Children.Add(line.LastPointMarkerGraph);
                        line.OnChartPlotterAttached(this);
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (var item in e.OldItems)
                    {
                        var line = item as Cal2Chart2DLine<Cal2Chart2DPoint>;
                        line.OnChartPlotterDetaching(this);
                        plotter.Children.Remove(line.LineGraph);
                        plotter.Children.Remove(line.LastPointMarkerGraph);
                    }
                    break;
                case NotifyCollectionChangedAction.Replace:
                    // NewItems and OldItems are paired by position, so the i-th new line replaces
                    // the i-th old line.
                    for (int i = 0; i < e.NewItems.Count; i++)
                    {
                        var newLine = e.NewItems[i] as Cal2Chart2DLine<Cal2Chart2DPoint>;
                        var oldLine = e.OldItems[i] as Cal2Chart2DLine<Cal2Chart2DPoint>;
                        oldLine.OnChartPlotterDetaching(this);

                        // replace in the same place
                        int lineIndex = plotter.Children.IndexOf(oldLine.LineGraph);
                        // Inserting at the old graph's index and then removing the old graph keeps
                        // the new graph at the same place in drawing order. For example, old at
                        // index 3 gives new at index 3 and old at index 4, then the old one is
                        // removed.
                        plotter.Children.Insert(lineIndex, newLine.LineGraph);
                        plotter.Children.Remove(oldLine.LineGraph);

                        int pointMarkerIndex = plotter.Children.IndexOf(oldLine.LastPointMarkerGraph);
                        plotter.Children.Insert(pointMarkerIndex, newLine.LastPointMarkerGraph);
                        plotter.Children.Remove(oldLine.LastPointMarkerGraph);
                        newLine.OnChartPlotterAttached(this);
                    }
                    break;
            }
            // The check box is ticked only when there are at least two lines and
            // IsDataSourceBorderVisible is set; a single line always leaves it unticked.
            ckbIsDataSourceBorderVisible.IsChecked = lines.Count > 1 && IsDataSourceBorderVisible;
            ckbIsLineSelectorVisible.IsChecked = lines.Count > 1 && IsDataSourceBorderVisible;
        }

        /// <summary>
        /// Same add, remove and replace handling as for lines, but each mark line contributes only
        /// its MarkLine graph to the plotter.
        /// </summary>
        private void MarkLines_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (var item in e.NewItems)
                    {
                        var line = item as Cal2Chart2DMarkLine<Cal2Chart2DPoint>;
                        plotter.Children.Add(line.MarkLine);
                        line.OnChartPlotterAttached(this);
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (var item in e.OldItems)
                    {
                        var line = item as Cal2Chart2DMarkLine<Cal2Chart2DPoint>;
                        line.OnChartPlotterDetaching(this);
                        plotter.Children.Remove(line.MarkLine);
                    }
                    break;
                case NotifyCollectionChangedAction.Replace:
                    for (int i = 0; i < e.NewItems.Count; i++)
                    {
                        var newLine = e.NewItems[i] as Cal2Chart2DMarkLine<Cal2Chart2DPoint>;
                        var oldLine = e.OldItems[i] as Cal2Chart2DMarkLine<Cal2Chart2DPoint>;
                        oldLine.OnChartPlotterDetaching(this);

                        // replace in the same place
                        int lineIndex = plotter.Children.IndexOf(oldLine.MarkLine);
                        plotter.Children.Insert(lineIndex, newLine.MarkLine);
                        plotter.Children.Remove(oldLine.MarkLine);
                        newLine.OnChartPlotterAttached(this);
                    }
                    break;
            }
        }

        private String HorizontalTimeSpanAxisLabelTickToTimeSpanFormatter(LabelTickInfo<TimeSpan> tickInfo)
        {
            return HorizontalTimeSpanAxisValueToTimeLongString(tickInfo.Tick);
        }

        private String HorizontalTimeSpanAxisLabelTickToDateTimeFormatter(LabelTickInfo<TimeSpan> tickInfo)
        {
            return HorizontalTimeSpanAxisValueToTimeAtString(tickInfo.Tick);
        }

        /// <summary>
        /// The cursor gives a raw axis double; the axis converts it back to a TimeSpan before it is
        /// formatted as elapsed time.
        /// </summary>
        private String HorizontalTimeSpanAxisValueToTimeSpanString(double value)
        {
            TimeSpan itemDataTime = _HorizontalTimeSpanAxis.ConvertFromDouble(value);
            return HorizontalTimeSpanAxisValueToTimeLongString(itemDataTime);
        }

        /// <summary>
        /// Turns the cursor's axis double back into a time span and formats it as a time of day in
        /// the current culture.
        /// </summary>
        private String HorizontalTimeSpanAxisValueToDateTimeString(double value)
        {
            TimeSpan itemDataTime = _HorizontalTimeSpanAxis.ConvertFromDouble(value);
            return HorizontalTimeSpanAxisValueToTimeAtString(itemDataTime);
        }

        private String VerticalAxisValueToString(double value)
        {
            return value.ToString(System.Globalization.CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Subtracts midnight of the point's own date, so only the time of day is plotted. A point
        /// at 14:30:05 maps to the span 14:30:05 on any day, and points from different days share
        /// the same range. Points that are not Cal2Chart2DPoint give NaN.
        /// </summary>
        private double TimeAtToDouble(IChartPoint point)
        {
            var linePoint = point as Cal2Chart2DPoint;
            if (linePoint == null)
                return Double.NaN;

            DateTime timeAt = linePoint.TimeAt;

            DateTime horizontalAxisDateOfs = new DateTime(linePoint.TimeAt.Year, linePoint.TimeAt.Month, linePoint.TimeAt.Day);

            TimeSpan result = timeAt - horizontalAxisDateOfs;
            return _HorizontalTimeSpanAxis.ConvertToDouble(result);
        }

        /// <summary>
        /// Plots the point's elapsed time straight through the axis conversion; points of any other
        /// type give NaN.
        /// </summary>
        private double TimeLongToDouble(IChartPoint point)
        {
            var linePoint = point as Cal2Chart2DPoint;
            if (linePoint == null)
                return Double.NaN;

            TimeSpan timeLong = linePoint.TimeLong;

            return _HorizontalTimeSpanAxis.ConvertToDouble(timeLong);
        }

        /// <summary>
        /// The Y coordinate is the point's YValue as it is; points of any other type give NaN.
        /// </summary>
        private double TemperatureValueToDouble(IChartPoint point)
        {
            var linePoint = point as Cal2Chart2DPoint;
            if (linePoint == null)
                return Double.NaN;

            var temperature = linePoint.YValue;

            return temperature;
        }

        /// <summary>
        /// Folder whose contents are copied next to the binary file in a zip export. If the folder
        /// does not exist, the export sets it to a path under the embedded tools folder.
        /// </summary>
        public String ViewerApplicationBaseDirectory { get; set; }

        private void ShowSaveAsBinaryFileDialog()
        {
            // Configure save file dialog box

            var dialog = new System.Windows.Forms.SaveFileDialog();
            // The first filter entry builds the zip package and the second a plain binary file.
            dialog.Filter = string.Format("ACal Chart Data & Viewer(*{0})|*{0}|ACal Chart Data(*{1})|*{1}", ZIP_EXTENSION, BINARY_EXTENSION);
            dialog.AddExtension = true;

            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // Save document
                string fullFilePath = dialog.FileName;

                string ext = System.IO.Path.GetExtension(fullFilePath).ToLower();
                // Only a .zip extension builds the package; any other extension, .acd or not,
                // saves plain binary data to the exact path chosen.
                switch (ext)
                {
                    case ZIP_EXTENSION:
                        SaveAsBinaryFileAndViewer(fullFilePath);
                        break;
                    case BINARY_EXTENSION:
                    default:
                        //默認情況下是此種格式
                        this.SaveAsBinaryFile(fullFilePath);
                        break;
                }
            }
        }

        /// <summary>
        /// Only .acd files are offered, and the chosen file goes to OpenBinaryFile.
        /// </summary>
        private void ShowOpenBinaryFileDialog()
        {
            // Configure open file dialog box
            var dialog = new System.Windows.Forms.OpenFileDialog();
            dialog.Filter = string.Format("ACal Chart Data(*{0})|*{0}", BINARY_EXTENSION);
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // Open document
                string fullFilePath = dialog.FileName;

                OpenBinaryFile(fullFilePath);
            }
        }

        /// <summary>
        /// Serializes the result of ExportData to the path and replaces any existing file. Errors
        /// are shown in a message box, so a caller such as SaveAsBinaryFileAndViewer carries on
        /// after a failed save.
        /// </summary>
        private void SaveAsBinaryFile(string fullFilePath)
        {
            try
            {
                IChartElementData chartElementData = this.ExportData();
                using (FileStream fs = new FileStream(fullFilePath, FileMode.Create))
                {
                    BinaryFormatter formatter = new BinaryFormatter();
                    formatter.Serialize(fs, chartElementData);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + "\n" + ex.StackTrace);
            }
        }

        /// <summary>
        /// Builds a staging folder that holds the binary data file, a copy of the viewer folder and
        /// a shortcut that opens the file with the viewer. It zips the folder to the chosen path,
        /// then deletes the folder. Any error stops the export and is shown in a message box.
        /// </summary>
        private void SaveAsBinaryFileAndViewer(string fullFilePath)
        {
            try
            {
                #region 文件複製
                /** 複製文件 **/
                string directoryName = "ZenriNo";
                // The staging folder is normally in the system temp path. When the viewer folder
                // is missing, both the staging folder and the viewer folder are moved to paths
                // from Cal2FileSystem.
                string strSavePath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), directoryName);

                if (!Directory.Exists(ViewerApplicationBaseDirectory))
                {
                    //默認路徑
                    strSavePath = System.IO.Path.Combine(Cal2FileSystem.Instance.TempsPath, directoryName);
                    string newPath = @"ZenriNo\Program";
                    ViewerApplicationBaseDirectory = System.IO.Path.Combine(Cal2FileSystem.Instance.EmbedToolsPath, newPath);
                }

                // An old staging folder is deleted first, so files from an earlier export never
                // end up in the zip.
                if (Directory.Exists(strSavePath))
                    FileSysHelper.DirectoryDelete(strSavePath);
                Directory.CreateDirectory(strSavePath);

                #region 先存成 Binary
                string savedFileName = System.IO.Path.GetFileNameWithoutExtension(fullFilePath);
                // The data file takes the zip's base name, so a chosen path ending in run1.zip
                // stores run1.acd at the root of the staging folder.
                string binaryFileName = System.IO.Path.ChangeExtension(savedFileName, BINARY_EXTENSION);
                string binaryFilePath = System.IO.Path.Combine(strSavePath, binaryFileName);
                this.SaveAsBinaryFile(binaryFilePath);
                #endregion

                string destDirectoryName = "ZenriNo";
                string destDirectoryPath = System.IO.Path.Combine(strSavePath, destDirectoryName);

                // The viewer goes in a subfolder of the staging folder. Its .pdb, .xml and .txt
                // files, in every subfolder, are then deleted before zipping.
                FileSysHelper.CopyDirectory(ViewerApplicationBaseDirectory, destDirectoryPath, true, true);
                string[] patterns = { "*.pdb", "*.xml", "*.txt" };
                var files = FileSysHelper.GetFiles(destDirectoryPath, patterns, System.IO.SearchOption.AllDirectories);
                foreach (string file in files)
                    FileSysHelper.DeleteFile(file);

                #region 使用 Shortcut 行数设置 windows 执行路径开始程序运行。

                string shortcutName = @"ViewChart";
                string exeFullPath = @"ZenriNo.exe";
                string exeWindowsPath = System.IO.Path.Combine(destDirectoryPath, exeFullPath);
                // The argument is the data file path relative to the viewer folder, one level up,
                // where the binary was saved, for example "..\run1.acd". The quotes keep spaces in
                // the name together.
                string exeArguments = string.Format(@"""..\{0}""", binaryFileName);

                ShortcutCreator.CreateShortcut(strSavePath, shortcutName, exeWindowsPath, exeArguments);

                #endregion

                // Only the .zip case gets here, so the path is already a .zip and ChangeExtension
                // leaves it as it is.
                string zipFilePath = System.IO.Path.ChangeExtension(fullFilePath, ZIP_EXTENSION);
                ZipHelper.ZipFileDirectory(strSavePath, zipFilePath);

                // The staging folder is deleted only on success; if a step above throws, it stays
                // until the next export deletes it.
                if (Directory.Exists(strSavePath))
                    FileSysHelper.DirectoryDelete(strSavePath);
                #endregion
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + "\n" + ex.StackTrace);
            }
        }

        /// <summary>
        /// Reads a file written by SaveAsBinaryFile and passes the data to ImportData.
        /// FileShare.ReadWrite lets the file be opened while another process has it open for
        /// writing. Errors, including a file that does not hold IChartElementData, are shown in a
        /// message box and the chart stays as it was.
        /// </summary>
        public void OpenBinaryFile(string fullFilePath)
        {
            try
            {
                IChartElementData chartElementData = null;
                using (FileStream fs = new FileStream(fullFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    BinaryFormatter formatter = new BinaryFormatter();
                    // The binder is given IChartElementData, Vector and DataRect, and it controls
                    // which types deserialization may bind to.
                    formatter.Binder = new BinarySerializationHelper.AllowedTypesBinder(typeof(IChartElementData), typeof(Vector), typeof(DataRect));
                    chartElementData = (IChartElementData)formatter.Deserialize(fs);
                }
                this.ImportData(chartElementData);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + "\n" + ex.StackTrace);
            }
        }

        /// <summary>
        /// 存成 Excel 文件
        /// </summary>
        private void ShowSaveAsExcelFileDialog()
        {
            // Configure save file dialog box

            var dialog = new System.Windows.Forms.SaveFileDialog();
            dialog.Filter = string.Format("Excel file(*{0})|*{0}", EXCEL_EXTENSION);
            dialog.AddExtension = true;
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // Save document
                string fullFilePath = dialog.FileName;
                SaveAsExcelFile(fullFilePath);
            }
        }

        /// <summary>
        /// Writes one sheet per line, plus a Chart sheet with a scatter chart when the format is
        /// Excel2007. It returns without writing a file when there is no PlotterData or it has no
        /// lines.
        /// </summary>
        private void SaveAsExcelFile(string fullFilePath)
        {
            try
            {
                var plotterData = this.ExportData() as PlotterData;
                if (plotterData == null || plotterData.Lines_DataCollection == null || plotterData.Lines_DataCollection.Count() == 0) return;

                var excelFormat = ExcelBuildingTool.GetExcelFormat(fullFilePath);
                ExcelBuilderAdapter excelBuilder = new ExcelBuilderAdapter();
                excelBuilder.InitializeWorkbook(excelFormat);

                List<string> chartSeriesTitles = new List<string>();
                List<List<double>> xAxisValuesList = new List<List<double>>();
                List<List<double>> yAxisValuesList = new List<List<double>>();

                List<NPOIValue> dataCells = new List<NPOIValue>();

                Dictionary<TimeSpan, NPOIValue> horizontalAxisValueCells = new Dictionary<TimeSpan, NPOIValue>();
                // Collects every distinct elapsed time from all lines in ascending order. Each
                // value gets one row, so lines with different sample times still line up row by
                // row on every sheet.
                List<TimeSpan> horizontalAxisValues = plotterData.Lines_DataCollection
                    .SelectMany(l => (l as LineData).DataSource_DataCollection.Select(p => (p as PointData).TimeLong))
                    .Distinct()
                    .OrderBy(t => t)
                    .ToList();

                int horizontalAxisIndex = 0;
                // Each distinct time stores its ascending index, which is read back as Row and
                // used as the row offset. For example, line A at 0s and 10s and line B at 5s and
                // 10s give 0s index 0, 5s index 1 and 10s index 2.
                foreach (var horizontalAxisValue in horizontalAxisValues)
                {
                    string horizontalAxisValueTimeLongString = HorizontalTimeSpanAxisValueToTimeLongString(horizontalAxisValue);
                    NPOIValue horizontalAxisValueCell = new NPOIValue(horizontalAxisIndex, -1, horizontalAxisValueTimeLongString); // 定義用
                    horizontalAxisValueCells.Add(horizontalAxisValue, horizontalAxisValueCell);

                    horizontalAxisIndex++;
                }

                foreach (LineData lineData in plotterData.Lines_DataCollection)
                {
                    string workSheetName = lineData.Name;

                    // Row 0 holds the headers. Column 0 holds the TimeLong text, column 1 holds
                    // YValue and column 2 holds the TimeAt text, whatever the variable names
                    // suggest.
                    int TimeLongBase_Row = 0; //默認開始為 0
                    int TimeLongBase_Column = 1; //默認開始為 1。TimeLongBase_Column = 0 用來當座標軸，TimeLongBase_Column = 預設是 1。

                    //0 是用來當座標軸
                    //1 是用來做 Data Value
                    //2 是用來做 Data Time At.
                    int TimeAtBase_Column = 0;
                    int InfoStringBase_Column = 1;
                    int TemperatureBase_Column = 2;

                    chartSeriesTitles.Add(lineData.Name);

                    //sheet
                    excelBuilder.InsertSheet(workSheetName, 0);

                    List<double> xAxisPropValues = new List<double>();
                    List<double> yAxisPropValues = new List<double>();

                    NPOIValue timeLongBaseCell = new NPOIValue(workSheetName, TimeLongBase_Row, TimeAtBase_Column, "TimeLong");
                    dataCells.Add(timeLongBaseCell);
                    NPOIValue yValueBaseCell = new NPOIValue(workSheetName, TimeLongBase_Row, InfoStringBase_Column, "YValue");
                    dataCells.Add(yValueBaseCell);
                    NPOIValue timeAtBaseCell = new NPOIValue(workSheetName, TimeLongBase_Row, TemperatureBase_Column, "TimeAt");
                    dataCells.Add(timeAtBaseCell);

                    foreach (NPOIValue horizontalAxisValueCell in horizontalAxisValueCells.Values)
                    {
                        // TimeLongBase_Column, which is 1, is used as a row offset here, so time
                        // index 0 goes to row 1, just under the headers. In the example above,
                        // every sheet lists 0s, 5s and 10s in rows 1 to 3.
                        int pointRow = TimeLongBase_Column + horizontalAxisValueCell.Row;
                        NPOIValue pointValueCell = new NPOIValue(workSheetName, pointRow, TimeAtBase_Column, horizontalAxisValueCell.Value);
                        dataCells.Add(pointValueCell);
                    }

                    foreach (PointData point in lineData.DataSource_DataCollection)
                    {
                        NPOIValue horizontalAxisValueCell;
                        // A line fills only the rows of its own times. In the example, sheet A has
                        // values in rows 1 and 3 and leaves row 2 empty. Two points of one line
                        // with the same elapsed time both write to the same row.
                        if (horizontalAxisValueCells.TryGetValue(point.TimeLong, out horizontalAxisValueCell))
                        {
                            int pointRow = TimeLongBase_Column + horizontalAxisValueCell.Row;
                            NPOIValue pointValueCell = new NPOIValue(workSheetName, pointRow, InfoStringBase_Column, point.YValue);
                            string temperatureString = HorizontalTimeSpanAxisValueToTimeAtString(point.TimeAt);
                            NPOIValue pointTimeAtCell = new NPOIValue(workSheetName, pointRow, TemperatureBase_Column, temperatureString);
                            dataCells.Add(pointValueCell);
                            dataCells.Add(pointTimeAtCell);

                            // The chart's X values are elapsed time in days, so 12 hours becomes
                            // 0.5.
                            xAxisPropValues.Add(point.TimeLong.TotalDays);
                            yAxisPropValues.Add(point.YValue);
                        }
                    }

                    xAxisValuesList.Add(xAxisPropValues);
                    yAxisValuesList.Add(yAxisPropValues);
                }

                // All cells for all sheets go in one call, after every sheet has been inserted.
                excelBuilder.SetData(dataCells);

                //final data
                //塞Chart進去Excel裡面
                if (excelFormat == ExcelFormat.Excel2007)
                {
                    excelBuilder.InsertSheet("Chart", 0);

                    // The Chart sheet is inserted at index 0 and its chart is placed over the
                    // range given by the four numbers, with one series per line in collection
                    // order.
                    excelBuilder.CreateScatterChart<double, double>(
                        "Chart", 0, 0, 29, 19, chartSeriesTitles, xAxisValuesList, yAxisValuesList);

                    excelBuilder.SetActiveSheet("Chart");
                }
                excelBuilder.WriteToFile(fullFilePath);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + "\n" + ex.StackTrace);
            }
        }

        /// <summary>
        /// Each fit handler marks the routed event handled so it goes no further.
        /// </summary>
        private void OnFitScreenFull(object sender, RoutedEventArgs e)
        {
            this.plotter.Viewport.FitToWidthAndHeight();
            e.Handled = true;
        }

        private void OnFitScreenWidth(object sender, RoutedEventArgs e)
        {
            this.plotter.Viewport.FitToWidthOnly();
            e.Handled = true;
        }

        private void OnFitScreenHeight(object sender, RoutedEventArgs e)
        {
            this.plotter.Viewport.FitToHeightOnly();
            e.Handled = true;
        }

        /// <summary>
        /// Only sets the property; the mapping takes on the elapsed-time mode through whatever
        /// reacts to that property.
        /// </summary>
        private void OnXMappingTimeSpan(object sender, DependencyPropertyChangedEventArgs e)
        {
            this.IsDateTimeOrTimeSpanHorizontalAxis = false;
        }

        private void OnXMappingDateTime(object sender, DependencyPropertyChangedEventArgs e)
        {
            this.IsDateTimeOrTimeSpanHorizontalAxis = true;
        }

        private void OnImport(object sender, RoutedEventArgs e)
        {
            this.ShowOpenBinaryFileDialog();
            e.Handled = true;
        }

        private void OnExport(object sender, RoutedEventArgs e)
        {
            this.ShowSaveAsBinaryFileDialog();
            e.Handled = true;
        }

        private void OnExportExcel(object sender, RoutedEventArgs e)
        {
            this.ShowSaveAsExcelFileDialog();
            e.Handled = true;
        }

        private void OnCopyScreen(object sender, RoutedEventArgs e)
        {
            // The screenshot commands are run directly, with no command parameter.
            plotter.KeyboardNavigation.CopyScreenshotExecute(sender, null);
            e.Handled = true;
        }

        private void OnSaveImage(object sender, RoutedEventArgs e)
        {
            plotter.KeyboardNavigation.SaveScreenshotExecute(sender, null);
            e.Handled = true;
        }

        /// <summary>
        /// Each Setting click switches the flyout between open and closed.
        /// </summary>
        private void OnSetting(object sender, RoutedEventArgs e)
        {
            this.cal2Chart2DSettingFlyout.IsOpen = !this.cal2Chart2DSettingFlyout.IsOpen;
            e.Handled = true;
        }

        /// <summary>
        /// Finds or creates the helper window and shows it. The handle of the active window is read
        /// before Show and passed back to SetActiveWindow afterwards. Errors are shown in a message
        /// box.
        /// </summary>
        private void OnHelp(object sender, RoutedEventArgs e)
        {
            try
            {
                //啟動視窗前先將啟動視窗的物件作一個紀錄
                InitializeHelper();
                IntPtr parentHandle = UcCal2Chart2DHelper.GetActiveWindow();

                #region 顯示 Help (若物件)
                // A newly created helper starts minimized, so its state is set to Normal before it
                // is shown.
                this.helper.WindowState = WindowState.Normal;
                this.helper.Show(); //同一層由後而前。
                #endregion

                //啟動視窗後再將啟動視窗的物件恢復原始紀錄
                UcCal2Chart2DHelper.SetActiveWindow(parentHandle);
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message + "\n" + ex.StackTrace);
            }
        }
    }
}
