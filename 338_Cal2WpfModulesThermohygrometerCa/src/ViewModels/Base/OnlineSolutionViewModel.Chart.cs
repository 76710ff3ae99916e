/*
 * Holds the chart, communication-panel and reference-reading state of the online thermohygrometer
 * calibration view model, and plots live readings on time-axis chart lines. AddChartPoint picks a
 * branch by UUT type and sensor setup: dewpoint meter, humidity-only sensor, or combined
 * temperature and humidity. Each branch builds points stamped with the current time and the time
 * since _ChartStartTime, then hands the line updates to DispatcherInvoke. The constructor sets
 * defaults and links the one-second timer to RunTime. Initialize must be called after construction
 * to build commands, the working solution, the chart, communication lines and communicable
 * devices.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Selbera.Domain;
using Selbera.Domain.Thermology;
using Selbera.DynamicDataDisplay.Controls.Charts;
using Selbera.DynamicDataDisplay.Controls.Lines;
using Selbera.DynamicDataDisplay.Controls.Points;
using Cal2.Device.Base.Communications;
using Cal2.DomainModel.Calibration.Profiles.Thermohygrometer;
using Cal2.DomainModel.Calibration.Profiles.Thermohygrometer.Items;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Wpf.Modules.ThermohygrometerCalBase.Domain;
using Cal2.Wpf.Modules.ThermohygrometerCalBase.ViewModels.Program;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Wpf.Modules.ThermohygrometerCalBase.Enum;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;


namespace Cal2.Wpf.Modules.ThermohygrometerCalBase.ViewModels.Base
{
    public partial class OnlineSolutionViewModel : ViewModel,ILockSharingDeviceViewModel
    {
        #region filed
        /// <summary>
        /// MEF fills this field during composition, after the constructor has run, so it is still
        /// null inside the constructor.
        /// </summary>
        [Import]
        protected IUIVisualizer _uiVisualizer = null;
        /// <summary>
        /// Interval of 1000 ms; each Elapsed event adds exactly one second to RunTime. With no
        /// SynchronizingObject set, System.Timers.Timer raises Elapsed on a thread-pool thread, not
        /// on the UI thread.
        /// </summary>
        protected System.Timers.Timer timer = new System.Timers.Timer(1000);
        private object _ReadHumidityValueLock = new object();
        private bool _IsPausing = false;
        /// <summary>
        /// 是否停止读取基准值
        /// </summary>
        public bool IsStopReadREFValue
        {
            get { return _IsStopReadREFValue; }
            set
            {
                // Raises change notification through the string-name overload, unlike the chart
                // properties below, which pass a property expression.
                SetPropertyValue(ref _IsStopReadREFValue, value, "IsStopReadREFValue");
            }
        }

        /// <summary>
        /// 是否正在读取基准值
        /// </summary>
        public bool IsReadingREFValue
        {
            get { return _IsReadingREFValue; }
            set
            {
                SetPropertyValue(ref _IsReadingREFValue, value, "IsReadingREFValue");
            }
        }

        /// <summary>
        /// 是否仅支持湿度传感器
        /// </summary>
        public bool IsOnlySupportHumiditySensor
        {
            // True when either the working temperature generator or the working temperature
            // reference is null. This is the same condition that sends a TH_SENSOR device into the
            // humidity-only branch of AddChartPoint.
            get { return WorkingTemperatureGenerator == null || WorkingTemperatureReference == null; }
        }
        #endregion

        #region chart

        public Selbera.DynamicDataDisplay.Controls.Charts.TimeAxisLineAdditionalChart AdditionalChart
        {
            get { return _AdditionalChart; }
            set
            {
                // The extra chart shown alongside the main time-axis chart; assigning it raises
                // change notification so the view rebinds.
                SetPropertyValue(ref _AdditionalChart, value, () => AdditionalChart);
            }
        }

        private TimeAxisLineChartRect _DataDomain = null;
        public TimeAxisLineChartRect DataDomain
        {
            get { return _DataDomain; }
            set
            {
                // Visible time/value window of the chart; it starts as null until something
                // assigns it.
                SetPropertyValue(ref _DataDomain, value, () => DataDomain);
            }
        }

        /// <summary>
        /// Created empty at construction so bindings see a collection, not null, before the chart
        /// is set up.
        /// </summary>
        private TimeAxisLineChartLineCollection<TimeAxisLineChartPolyLine<TimeAxisLineChartPoint>> _DataLines = new TimeAxisLineChartLineCollection<TimeAxisLineChartPolyLine<TimeAxisLineChartPoint>>();
        public TimeAxisLineChartLineCollection<TimeAxisLineChartPolyLine<TimeAxisLineChartPoint>> DataLines
        {
            get { return _DataLines; }
            set
            {
                SetPropertyValue(ref _DataLines, value, () => DataLines);
            }
        }

        public string ChartTitle
        {
            get { return _ChartTitle; }
            set
            {
                SetPropertyValue(ref _ChartTitle, value, () => ChartTitle);
            }
        }

        /// <summary>
        /// The Box* lines take the device-under-test readings (Current* values) in AddChartPoint,
        /// and the Standard* lines take the reference readings (Reference* values).
        /// </summary>
        public TimeAxisLineChartPolyLine<TimeAxisLineChartPoint> BoxTemperatureLine
        {
            get { return _BoxTemperatureLine; }
            set
            {
                SetPropertyValue(ref _BoxTemperatureLine, value, () => BoxTemperatureLine);
            }
        }

        public TimeAxisLineChartPolyLine<TimeAxisLineChartPoint> BoxHumidityLine
        {
            get { return _BoxHumidityLine; }
            set
            {
                SetPropertyValue(ref _BoxHumidityLine, value, () => BoxHumidityLine);
            }
        }

        public TimeAxisLineChartPolyLine<TimeAxisLineChartPoint> BoxDewpointLine
        {
            get { return _BoxDewpointLine; }
            set
            {
                SetPropertyValue(ref _BoxDewpointLine, value, () => BoxDewpointLine);
            }
        }

        /// <summary>
        /// Gets temperature points in °C even when the reference reports in another unit; the
        /// original unit appears only in the label text.
        /// </summary>
        public TimeAxisLineChartPolyLine<TimeAxisLineChartPoint> StandardTemperatureLine
        {
            get { return _StandardTemperatureLine; }
            set
            {
                SetPropertyValue(ref _StandardTemperatureLine, value, () => StandardTemperatureLine);
            }
        }
        public TimeAxisLineChartPolyLine<TimeAxisLineChartPoint> StandardHumidityLine
        {
            get { return _StandardHumidityLine; }
            set
            {
                SetPropertyValue(ref _StandardHumidityLine, value, () => StandardHumidityLine);
            }
        }
        public TimeAxisLineChartPolyLine<TimeAxisLineChartPoint> StandardDewpointLine
        {
            get { return _StandardDewpointLine; }
            set
            {
                SetPropertyValue(ref _StandardDewpointLine, value, () => StandardDewpointLine);
            }
        }
        #endregion

        #region 通讯线路

        public bool IsOpenCommSettingPanel
        {
            get { return _IsOpenCommSettingPanel; }
            set
            {
                // Controls whether the communication settings panel is shown.
                SetPropertyValue(ref _IsOpenCommSettingPanel, value, () => IsOpenCommSettingPanel);
            }
        }

        #region 通讯线路
        public ObservableCollection<CommunicationLine> CommunicationLines
        {
            get { return _CommunicationLines; }
            set
            {
                // Replacing the whole collection raises change notification; changing its items is
                // reported by ObservableCollection itself.
                SetPropertyValue(ref _CommunicationLines, value, () => CommunicationLines);
            }
        }

        public ObservableCollection<CommunicableDUTDeviceInfo> CommunicableDUTDeviceList
        {
            get { return _CommunicableDUTDeviceList; }
            set { SetPropertyValue(ref _CommunicableDUTDeviceList, value, () => CommunicableDUTDeviceList); }
        }
        #region DUTPanelList
        /// <summary>
        /// Starts empty, so IsShowAutoReadingPanel reads false until panels are added.
        /// </summary>
        private ObservableCollection<ThermohygrometerDUTTestPanel> _DigitalDUTPanelList = new ObservableCollection<ThermohygrometerDUTTestPanel>();
        public ObservableCollection<ThermohygrometerDUTTestPanel> DigitalDUTPanelList
        {
            get
            {
                return _DigitalDUTPanelList;
            }
            set
            {
                SetPropertyValue(ref _DigitalDUTPanelList, value, () => DigitalDUTPanelList);
            }
        }
        #endregion

        #endregion

        public bool IsAutoVerifyingCommunication
        {
            get
            {
                return _IsAutoVerifyingCommunication;
            }
            set
            {
                // Flag for communication auto-verification, shown in the view through change
                // notification.
                SetPropertyValue(ref _IsAutoVerifyingCommunication, value, () => IsAutoVerifyingCommunication);
            }
        }

        /// <summary>
        /// 是否显示自动采集数据的上下检测线
        /// </summary>
        public bool IsShowAutoReadingPanel
        {
            get
            {
                // A null or empty list gives false; any single panel with IsAutoCollectData set
                // gives true. This property has no setter, so it raises no change notification of
                // its own.
                if (DigitalDUTPanelList == null)
                    return false;
                else if (DigitalDUTPanelList.Any(t => t.IsAutoCollectData))
                    return true;
                else
                    return false;
            }
        }


        #endregion

        /// <summary>
        /// Sets the number of decimals in humidity labels. With the default 2, the format string
        /// becomes "F2", so 45.678 is shown as "45.68" followed by the unit.
        /// </summary>
        private int _RefHumidityDigits = 2;
        /// <summary>
        /// 基准湿度处理数据能精到的小数位数
        /// </summary>
        public int RefHumidityDigits
        {
            get { return _RefHumidityDigits; }
            set
            {
                this.SetPropertyValue(ref _RefHumidityDigits, value, () => RefHumidityDigits);
            }
        }

        /// <summary>
        /// Also sets the decimals of dewpoint labels, not only temperature. For example, -12.345
        /// with 2 digits shows as "-12.35".
        /// </summary>
        private int _RefTemperatureDigits = 2;
        /// <summary>
        /// 基准温度处理数据能精到的小数位数
        /// </summary>
        public int RefTemperatureDigits
        {
            get { return _RefTemperatureDigits; }
            set
            {
                this.SetPropertyValue(ref _RefTemperatureDigits, value, () => RefTemperatureDigits);
            }
        }

        #region 方法
        /// <summary>
        /// Last device-under-test point plotted. Reference points never update it, so it alone
        /// drives the one-second throttle.
        /// </summary>
        private TimeAxisLineChartPoint lastPoint = null;
        /// <summary>
        /// Samples the current device and reference readings and appends at most one point per line
        /// per call. Points with null or NaN values are skipped. Any exception raised while
        /// building points is swallowed by the outer catch, so a bad reading never stops the
        /// caller.
        /// </summary>
        public void AddChartPoint()
        {
            try
            {
                // Throttle. If the last point was at 10:00:00.400 and this call comes at
                // 10:00:01.200, 0.8 s is below 1 s, so nothing is plotted, reference lines
                // included. If device readings stay NaN, lastPoint stays unchanged and reference
                // points can be added on every call.
                if (lastPoint != null && (DateTime.Now - lastPoint.TimeAt).TotalSeconds < 1)
                {
                    return;
                }
                // Dewpoint meters plot only dewpoint lines; temperature and humidity are not
                // charted in this branch.
                if (CurrentUUTType.UUTTypeID == UUTTypeConstant.TH_DEWPOINTMETER)//露点仪
                {
                    if (this.CurrentDewpoint != null && !Double.IsNaN(CurrentDewpoint.Value))
                    {
                        DateTime now = DateTime.Now;
                        TimeAxisLineChartPoint dewPoint = new TimeAxisLineChartPoint();
                        dewPoint.YValue = CurrentDewpoint.Value;
                        dewPoint.TimeAt = now;
                        // TimeLong is the offset from chart start. A start at 10:00:00 and now at
                        // 10:02:30 give 2 min 30 s.
                        dewPoint.TimeLong = now - _ChartStartTime;
                        // The label is formatted from CurrentDewpoint again inside the lambda,
                        // while the plotted point keeps the value captured above. Exceptions
                        // inside this update are swallowed.
                        DispatcherInvoke(new Action(() =>
                        {
                            try
                            {
                                BoxDewpointLine.LastPointText = CurrentDewpoint.Value.ToString(string.Format("F{0}", RefTemperatureDigits)) + CurrentDewpoint.Unit;
                                BoxDewpointLine.AppendPoints(new List<TimeAxisLineChartPoint> { dewPoint });
                            }
                            catch (Exception)
                            {
                            }
                        }));
                        // lastPoint is set right after the update is handed to the dispatcher,
                        // which restarts the one-second window.
                        lastPoint = dewPoint;
                    }
                    // A reference point is plotted only when the working reference and the
                    // generator are different instances. If one object fills both roles, or both
                    // are null, no standard dewpoint point is added.
                    if (!object.ReferenceEquals(WorkingDewpointReference, WorkingDewpointGenerator))
                    {
                        {

                            if (this.ReferenceDewpoint != null && !Double.IsNaN(ReferenceDewpoint.Value))
                            {
                                DateTime now = DateTime.Now;
                                TimeAxisLineChartPoint dewPoint = new TimeAxisLineChartPoint();
                                dewPoint.YValue = ReferenceDewpoint.Value;
                                dewPoint.TimeAt = now;
                                dewPoint.TimeLong = now - _ChartStartTime;
                                DispatcherInvoke(new Action(() =>
                                {
                                    StandardDewpointLine.LastPointText = ReferenceDewpoint.Value.ToString(string.Format("F{0}", RefTemperatureDigits)) + ReferenceDewpoint.Unit;
                                    StandardDewpointLine.AppendPoints(new List<TimeAxisLineChartPoint> { dewPoint });

                                }));
                            }

                        }
                    }
                }
                else if (CurrentUUTType.UUTTypeID == UUTTypeConstant.TH_SENSOR && (this.WorkingTemperatureGenerator == null || this.WorkingTemperatureReference == null))//湿度仪
                {
                    {
                        // Humidity-only branch: reached for TH_SENSOR when a working temperature
                        // generator or reference is missing, so no temperature line is fed.
                        if (this.CurrentHumidity != null && !Double.IsNaN(CurrentHumidity.Value))
                        {
                            DateTime now = DateTime.Now;
                            TimeAxisLineChartPoint humPoint = new TimeAxisLineChartPoint();
                            humPoint.YValue = CurrentHumidity.Value;
                            humPoint.TimeAt = now;
                            humPoint.TimeLong = now - _ChartStartTime;
                            DispatcherInvoke(new Action(() =>
                            {
                                try
                                {
                                    // Humidity labels use RefHumidityDigits, and the value is
                                    // shown in its own unit without conversion.
                                    BoxHumidityLine.LastPointText = CurrentHumidity.Value.ToString(string.Format("F{0}", RefHumidityDigits)) + CurrentHumidity.Unit;
                                    BoxHumidityLine.AppendPoints(new List<TimeAxisLineChartPoint> { humPoint });
                                }
                                catch (Exception)
                                {
                                    throw;
                                }
                            }));
                            lastPoint = humPoint;
                        }
                        // Same instance rule as for dewpoint: the standard humidity line is
                        // skipped when reference and generator are the same object or are both
                        // null.
                        if (!object.ReferenceEquals(WorkingHumidityReference, WorkingHumidityGenerator))
                        {
                            if (this.ReferenceHumidity != null && !Double.IsNaN(ReferenceHumidity.Value))
                            {
                                DateTime now = DateTime.Now;
                                TimeAxisLineChartPoint humPoint = new TimeAxisLineChartPoint();
                                humPoint.YValue = ReferenceHumidity.Value;
                                humPoint.TimeAt = now;
                                humPoint.TimeLong = now - _ChartStartTime;
                                DispatcherInvoke(new Action(() =>
                                {
                                    this.StandardHumidityLine.LastPointText = ReferenceHumidity.Value.ToString(string.Format("F{0}", RefHumidityDigits)) + ReferenceHumidity.Unit;
                                    this.StandardHumidityLine.AppendPoints(new List<TimeAxisLineChartPoint>() { humPoint });
                                }));

                            }
                        }
                    }
                }
                else
                {
                    // Combined branch for all other cases. Temperature and humidity must both be
                    // valid; if either is null or NaN, neither device point is plotted on this
                    // call.
                    if (this.CurrentTemperature != null && this.CurrentHumidity != null && !Double.IsNaN(CurrentTemperature.Value) && !Double.IsNaN(this.CurrentHumidity.Value))
                    {
                        DateTime now = DateTime.Now;
                        var tempPoint = new TimeAxisLineChartPoint();
                        var humPoint = new TimeAxisLineChartPoint();
                        // Y values are converted to °C so all temperature points share one scale
                        // whatever unit the device reports. For example, a reading of 77 °F is
                        // plotted as 25.
                        tempPoint.YValue = CurrentTemperature.ToUnit(Selbera.Domain.Thermology.TemperatureUnit.C).Value;
                        tempPoint.TimeAt = now;
                        tempPoint.TimeLong = now - _ChartStartTime;
                        humPoint.YValue = this.CurrentHumidity.Value;
                        humPoint.TimeAt = now;
                        humPoint.TimeLong = now - _ChartStartTime;
                        DispatcherInvoke(new Action(() =>
                        {
                            BoxTemperatureLine.LastPointText = CurrentTemperature.ToUnit(Selbera.Domain.Thermology.TemperatureUnit.C).Value.ToString(string.Format("F{0}", RefTemperatureDigits)) + Selbera.Domain.Thermology.TemperatureUnit.C;
                            BoxTemperatureLine.AppendPoints(new List<TimeAxisLineChartPoint> { tempPoint });
                            // When the device unit is not °C, the label shows the °C text followed
                            // by a comma and the reading in its own unit. The suffix is added
                            // after AppendPoints, within the same dispatched action.
                            if (CurrentTemperature.Unit != Selbera.Domain.Thermology.TemperatureUnit.C)
                                BoxTemperatureLine.LastPointText += "," + CurrentTemperature.Value.ToString(string.Format("F{0}", RefTemperatureDigits)) + CurrentTemperature.Unit;
                            BoxHumidityLine.LastPointText = CurrentHumidity.Value.ToString(string.Format("F{0}", RefHumidityDigits)) + CurrentHumidity.Unit;
                            BoxHumidityLine.AppendPoints(new List<TimeAxisLineChartPoint> { humPoint });
                        }));
                        // Only the temperature point is kept as lastPoint; the humidity point was
                        // built with the same timestamp, so either would serve the throttle.
                        lastPoint = tempPoint;
                    }
                    // The temperature and humidity reference checks are independent, so a setup
                    // can show a standard line for one quantity and not the other.
                    if (!object.ReferenceEquals(WorkingTemperatureReference, WorkingTemperatureGenerator))
                    {
                        if (ReferenceTemperature != null && !Double.IsNaN(ReferenceTemperature.Value))
                        {
                            DateTime now = DateTime.Now;
                            TimeAxisLineChartPoint tempPoint = new TimeAxisLineChartPoint();
                            // Converted to °C like the device temperature, so the standard and
                            // device lines can be compared on one axis.
                            tempPoint.YValue = ReferenceTemperature.ToUnit(Selbera.Domain.Thermology.TemperatureUnit.C).Value;
                            tempPoint.TimeAt = now;
                            tempPoint.TimeLong = now - _ChartStartTime;
                            DispatcherInvoke(new Action(() =>
                            {
                                StandardTemperatureLine.LastPointText = ReferenceTemperature.ToUnit(Selbera.Domain.Thermology.TemperatureUnit.C).Value.ToString(string.Format("F{0}", RefTemperatureDigits)) + Selbera.Domain.Thermology.TemperatureUnit.C;
                                if (ReferenceTemperature.Unit != Selbera.Domain.Thermology.TemperatureUnit.C)
                                    StandardTemperatureLine.LastPointText += "," + ReferenceTemperature.Value.ToString(string.Format("F{0}", RefTemperatureDigits)) + ReferenceTemperature.Unit;
                                StandardTemperatureLine.AppendPoints(new List<TimeAxisLineChartPoint> { tempPoint });
                            }));
                        }
                    }
                    // Same instance rule for humidity. It runs even when the temperature reference
                    // was skipped above.
                    if (!object.ReferenceEquals(WorkingHumidityReference, WorkingHumidityGenerator))
                    {
                        if (ReferenceHumidity != null && !Double.IsNaN(ReferenceHumidity.Value))
                        {
                            DateTime now = DateTime.Now;
                            TimeAxisLineChartPoint humPoint = new TimeAxisLineChartPoint();
                            humPoint.YValue = ReferenceHumidity.Value;
                            humPoint.TimeAt = now;
                            humPoint.TimeLong = now - _ChartStartTime;
                            DispatcherInvoke(new Action(() =>
                            {
                                StandardHumidityLine.LastPointText = ReferenceHumidity.Value.ToString(string.Format("F{0}", RefHumidityDigits)) + ReferenceHumidity.Unit;
                                StandardHumidityLine.AppendPoints(new List<TimeAxisLineChartPoint> { humPoint });
                            }));
                        }
                    }
                }
            }
            catch
            {
            }
        }
        #endregion

        /// <summary>
        /// 构造方法
        /// </summary>
        public OnlineSolutionViewModel(SubscribedTestSolutionDataView solution, UUTType uutType)
        {
            // Sets only default state. Commands, chart and communication lines are built later by
            // Initialize.
            this.WorkingSolution = solution;
            this.TestProgramViewModels = new ObservableCollection<ThermohygrometerTestProgramViewModelBase>();
            this.RunningStatus = SolutionRunningStatusType.NotStarted;
            this.IsRunning = false;
            this.IsCollectingData = false;
            ControlStatusType = ControlStatus.None;
            CurrentSetPointBindingString = "---";
            TestItems = new ObservableCollection<ThermohygrometerCalItem>();
            // Copies the K, C, F unit array into a new list, so changes to the list leave the
            // shared array untouched.
            TemperatureUnitList = new List<Selbera.Domain.Unit>(TemperatureUnitCollection.Units.UnitsArrayKCF);
            HumidityUnitList = new List<Selbera.Domain.Unit>() { Selbera.Domain.Thermology.HumidityUnit.RH };
            // Defaults to °C and %RH, matching the units that AddChartPoint plots.
            this.TemperatureUnit = Selbera.Domain.Thermology.TemperatureUnit.C;
            this.HumidityUnit = Selbera.Domain.Thermology.HumidityUnit.RH;
            this.CurrentUUTType = uutType;
            // Subscribes the handler but does not start the timer, so RunTime stays unchanged
            // until the timer is started.
            timer.Elapsed += Timer_Elapsed;

        }

        /// <summary>
        /// Adds a fixed one second per tick instead of measuring elapsed time, so RunTime can drift
        /// from wall-clock time if ticks are late. It runs on a thread-pool thread, so RunTime is
        /// set off the UI thread.
        /// </summary>
        private void Timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            TimeSpan tim = TimeSpan.FromSeconds(1);
            this.RunTime += tim;
        }

        public void Initialize()
        {
            // Commands are created first; the chart must exist before AddChartPoint touches the
            // Box and Standard lines, since those calls fail on null lines and the failure is
            // swallowed.
            this.InitializeCommands();
            this.InitializeWorkingSolution();
            this.InitializeChart();
            this.InitializeCommunicationLines();//通讯线路
            this.InitializeCommunicableDUTDevice();

        }

        /// <summary>
        /// Defaults: ascending calibration, group index starting at 1, controller mode on, manual
        /// targets at zero, humidity unit %RH.
        /// </summary>
        bool _IsAscCal = true;
        int _GroupIndex = 1;
        bool _ControllerModel = true;
        double _ManualTargetTemperature = 0;
        double _ManualTargetDewpoint = 0;
        Selbera.Domain.Unit _HumidityUnit = Selbera.Domain.Thermology.HumidityUnit.RH;
        /// <summary>
        /// Initial text for the run-time display before the first timer tick.
        /// </summary>
        string _RunTimeString = "00:00:00";

        #region 时间相关
        /// <summary>
        /// 上一次完成操作的时间,用于加热保温延时等操作计时
        /// </summary>
        DateTime _BeginHeatPreservationTime = DateTime.Now;

        /// <summary>
        /// Each view model creates its own alarm audio helper.
        /// </summary>
        Cal2.Wpf.Business.Helper.ACalAlarmAudioHelper AudioHelper = new Business.Helper.ACalAlarmAudioHelper();

        #endregion
        private object autoCollection = new object();
    }
}
