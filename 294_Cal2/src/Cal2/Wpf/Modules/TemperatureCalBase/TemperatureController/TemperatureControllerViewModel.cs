/*
 * Runs one temperature controller from a dashboard window: a test solution is loaded to pick the
 * controller and temperature-field devices, then StartControl opens and initializes the controller
 * and starts a background thread. That thread reads the process temperature every two seconds,
 * updates the bound display properties, appends points to a live chart and raises or clears an
 * over-temperature alarm. A new target is checked against the rated and set-point ranges before it
 * is written. Stopping puts the device into measure mode (with optional rapid cooling), unlocks
 * its keyboard, closes communication and clears the state flags. IsRunning is the shared flag: the
 * polling thread sets it, stopping clears it, and AutoControlTemperature and the rate-writer
 * thread give up once it is false. Chart points are guarded by _ChartLocker, and
 * InitializeTestSolution must choose the controller before StartControl can succeed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using Cal2.Device.Base;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.DynamicDataDisplay.Cal2Chart2D.Line;
using Cal2.DynamicDataDisplay.Cal2Chart2D.Point;
using Cal2.Exceptions;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Percents;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.TestSolutions.ViewModels;
using System.Threading;
using Cal2.Device.Interfaces.Temperatures;
using System.Windows.Media;
using Selbera.Domain;
using Selbera.Domain.Thermology;
using Selbera.Domain.Percent;
using System.Windows;
using Cal2.Util;
using Cal2.Device.Interfaces.Temperatures.SolutionDevice;
using Cal2.DataAccess.Config;
using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.DataAccess;
using Cal2.DynamicDataDisplay.Cal2Chart2D;
using Cal2.Windows.Mvvm;
using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;
using TemperatureRange = Cal2.MetrologyBase.Temperatures.TemperatureRange;
using PhysicalQuantity = Cal2.MetrologyBase.PhysicalQuantity;
using PhysicalQuantityRange = Cal2.MetrologyBase.PhysicalQuantityRange;
using Unit = Selbera.Domain.Unit;

namespace Cal2.Wpf.Modules.TemperatureCalBase.TemperatureController
{
    /// <summary>
    /// Exported under a string key with a non-shared creation policy, so each request gets its own
    /// instance with its own polling thread, chart and alarm.
    /// </summary>
    [ExportViewModel("Cal2Temperature_TemperatureControllerViewModel"), PartCreationPolicy(CreationPolicy.NonShared)]
    public class TemperatureControllerViewModel : TestProgramViewModelBase
    {
        #region 字段

        /// <summary>
        /// Solution whose device list and profile drive every step; replaced with a fresh copy
        /// after the configuration dialog returns OK.
        /// </summary>
        private SubscribedTestSolutionDataView _TestSolutionView;
        /// <summary>
        /// Device implementing ITemperatureController; assigned only by InitializeTestSolution, and
        /// null until then.
        /// </summary>
        private ConfigurableDevice _TemperatureController;
        /// <summary>
        /// Device implementing ITemperatureField; it may be the same device object as the
        /// controller.
        /// </summary>
        private ConfigurableDevice _TemperatureField;

        /// <summary>
        /// Polling thread, created anew by each StartControl and aborted by StopControl.
        /// </summary>
        protected Thread getTemperatureThread;

        List<Unit> _UnitList;

        AlarmBeepHelper _AlarmHelper;

        /// <summary>
        /// Edited target value; it is only committed into TargetTemperature by
        /// ExecuteAutoControlTemperature.
        /// </summary>
        double _TargetValue;
        Unit _TargetUnit;

        /// <summary>
        /// Committed target; its unit is the unit in which the current temperature and the chart
        /// points are expressed.
        /// </summary>
        Temperature _TargetTemperature;
       
        /// <summary>
        /// Latest reading in the target unit, or Temperature.Empty when nothing valid was read.
        /// </summary>
        Temperature _CurrentTemperature;
        string _CurrentTemperatureString;
        string _CurrentTemperatureUnit;

        [Import]
        private Windows.Interfaces.IUIVisualizer _uiVisualizer = null;

        bool _IsShowSetControlStatusPanel;
       
        /// <summary>
        /// True while the polling loop is meant to run; its setter is private and the polling
        /// thread sets it on entry.
        /// </summary>
        bool _IsRunning;
        bool _IsControlling;
        bool _IsStable;

        Brush _TemperatureControllerPVForground = Brushes.Black;


        /// <summary>
        /// The decimals and the format string are kept in step by the ControllerDisplayDecimals
        /// setter; the defaults match for 3 decimals.
        /// </summary>
        int _ControllerDisplayDecimals = 3;
        string _TargetValueStringFormat = "0.000";

        /// <summary>
        /// Rated control range; a target outside it is refused unless it falls inside the set-point
        /// range and the user confirms.
        /// </summary>
        TemperatureRange _ControlTemperatureRange;
        TemperatureRange _ControlSetPointTemperatureRange;

        bool _IsShowSetControlRatePanel;
        /// <summary>
        /// Gates rate writes: when false, SetControlTemperatureRate and
        /// ControlTemperatureRateChanged do nothing and targets are written without a slew rate.
        /// </summary>
        bool _IsLimitingControlRate;

        /// <summary>
        /// Current rate limit, either a percent or a temperature, depending on the controller type
        /// found during initialization.
        /// </summary>
        PhysicalQuantity _ControlTemperatureRate;
        PhysicalQuantityRange _ControlTemperatureRate_Range;

        /// <summary>
        /// Plain numeric bounds of ControlTemperatureRate_Range, both 0 when that range is null or
        /// empty.
        /// </summary>
        double _ControlTemperatureRateRangeLowerValue;
        double _ControlTemperatureRateRangeUpperValue;

        #endregion

        #region cal2chart

        /// <summary>
        /// Name given to the chart line that carries the measured temperature.
        /// </summary>
        string _SetPointLineName = "MLine 1";

        /// <summary>
        /// Time origin for TimeLong on chart points; reset when the polling thread starts.
        /// </summary>
        DateTime _ChartStartTime;

        /// <summary>
        /// Initial visible window of the auto-tracing chart: 100 in Y over 30 minutes.
        /// </summary>
        Cal2Chart2DPoint _AutoTraceViewSize = new Cal2Chart2DPoint { YValue = 100, TimeLong = TimeSpan.FromMinutes(30), TimeAt = new DateTime(TimeSpan.FromMinutes(30).Ticks) };

        Cal2Chart2DLineCollection<Cal2Chart2DLine<Cal2Chart2DPoint>> _Lines = new Cal2Chart2DLineCollection<Cal2Chart2DLine<Cal2Chart2DPoint>>();

        Cal2Chart2DLine<Cal2Chart2DPoint> _RealTemperatureLine;
      
        /// <summary>
        /// Last point appended, used to drop points that come less than a second apart.
        /// </summary>
        Cal2Chart2DPoint lastPoint = null;
        /// <summary>
        /// Serializes AddChartPoint and ChangeChartUnit so unit conversion does not mix with
        /// appending.
        /// </summary>
        object _ChartLocker = new object();

        #endregion

        /// <summary>
        /// The target starts at 0 °C converted to the global default unit; with a Fahrenheit
        /// default that gives TargetValue 32. CurrentTemperature starts empty, so the display shows
        /// "---".
        /// </summary>
        public TemperatureControllerViewModel(SubscribedTestSolutionDataView testSolutionView)
        {
            StartControlCommand = new DelegateCommand(StartControl);
            StopControlCommand = new DelegateCommand(StopControl);
            ExecuteAutoControlTemperatureCommand = new DelegateCommand(ExecuteAutoControlTemperature);
            SetStandbyTemperatureCommand = new DelegateCommand(SetStandbyTemperature);
            ConfigCurrentTestSolutionCommand = new DelegateCommand(ConfigCurrentTestSolution);
            CloseTemperatureControllerCommand = new DelegateCommand(CloseTemperatureController);
            ControlTemperatureRateChangedCommand = new DelegateCommand(ControlTemperatureRateChanged);
        

            // Unit choices offered to the user for the target.
            UnitList = new List<Unit>(TemperatureUnitCollection.Units.UnitsArrayKCF);
            TargetTemperature = new Temperature(0, TemperatureUnit.C).ToUnit(GlobalParam.Instance.DefaultTemperatureUnit);
            TargetValue = TargetTemperature.Value;
            TargetUnit = GlobalParam.Instance.DefaultTemperatureUnit;
            TestSolutionView = testSolutionView;
            CurrentTemperature = Temperature.Empty;

            // Alarm helper is named after the solution.
            AlarmHelper = new AlarmBeepHelper(testSolutionView.Name);
        }

        #region 参数

        /// <summary>
        /// 测试方案
        /// </summary>
        public SubscribedTestSolutionDataView TestSolutionView
        {
            get { return _TestSolutionView; }
            set { SetPropertyValue(ref _TestSolutionView, value, () => this.TestSolutionView); }
        }

        /// <summary>
        /// 温度控制器
        /// </summary>
        public ConfigurableDevice TemperatureController
        {
            get { return _TemperatureController; }
            set { SetPropertyValue(ref _TemperatureController, value, () => this.TemperatureController); }
        }

        public ConfigurableDevice TemperatureField
        {
            get { return _TemperatureField; }
            set { SetPropertyValue(ref _TemperatureField, value, () => this.TemperatureField); }
        }


        /// <summary>
        /// 单位列表
        /// </summary>
        public List<Unit> UnitList { get { return _UnitList; } set { SetPropertyValue(ref _UnitList, value, "UnitList"); } }

        public AlarmBeepHelper AlarmHelper { get { return _AlarmHelper; } set { SetPropertyValue(ref _AlarmHelper, value, "AlarmHelper"); } }

        public double TargetValue { get { return _TargetValue; } set { SetPropertyValue(ref _TargetValue, value, () => this.TargetValue); } }

        public Unit TargetUnit { get { return _TargetUnit; } set { SetPropertyValue(ref _TargetUnit, value, () => this.TargetUnit); } }

        public Temperature TargetTemperature { get { return _TargetTemperature; } set { SetPropertyValue(ref _TargetTemperature, value, () => this.TargetTemperature); } }

        /// <summary>
        /// 实时温度
        /// </summary>
        public Temperature CurrentTemperature
        {
            get { return _CurrentTemperature; }
            set
            {
                // Display strings are refreshed only when the value actually changes.
                if (SetPropertyValue(ref _CurrentTemperature, value, () => this.CurrentTemperature))
                {
                    // With 3 decimals a reading of 25.1234 shows as "25.123"; an empty reading
                    // shows "---" with an empty unit.
                    CurrentTemperatureString = value.IsEmpty() ? "---" : value.Value.ToString("F" + ControllerDisplayDecimals.ToString());
                    CurrentTemperatureUnit = value.IsEmpty() ? "" : value.Unit.Display;
                }
            }
        }
        public string CurrentTemperatureString { get { return _CurrentTemperatureString; } set { SetPropertyValue(ref _CurrentTemperatureString, value, () => this.CurrentTemperatureString); } }
        public string CurrentTemperatureUnit { get { return _CurrentTemperatureUnit; } set { SetPropertyValue(ref _CurrentTemperatureUnit, value, () => this.CurrentTemperatureUnit); } }
        public Brush TemperatureControllerPVForground { get { return _TemperatureControllerPVForground; } set { SetPropertyValue(ref _TemperatureControllerPVForground, value, () => this.TemperatureControllerPVForground); } }

        public bool IsShowSetControlStatusPanel { get { return _IsShowSetControlStatusPanel; } set { SetPropertyValue(ref _IsShowSetControlStatusPanel, value, () => this.IsShowSetControlStatusPanel); } }

        public bool IsRunning { get { return _IsRunning; } private set { SetPropertyValue(ref _IsRunning, value, () => this.IsRunning); } }

        public bool IsControlling { get { return _IsControlling; } set { SetPropertyValue(ref _IsControlling, value, () => this.IsControlling); } }

        public bool IsStable { get { return _IsStable; } set { SetPropertyValue(ref _IsStable, value, () => this.IsStable); } }

        /// <summary>
        /// 控制温度显示小数
        /// </summary>
        public int ControllerDisplayDecimals
        {
            get { return _ControllerDisplayDecimals; }
            set
            {
                if (SetPropertyValue(ref _ControllerDisplayDecimals, value, () => this.ControllerDisplayDecimals))
                {
                    // The format follows the decimal count: 3 gives "0.".PadRight(5, '0') =
                    // "0.000"; 0 or a negative count gives "0".
                    TargetValueStringFormat = value > 0 ? "0.".PadRight(value + 2, '0') : "0";
                }
            }
        }
        /// <summary>
        /// 目标温度Format
        /// </summary>
        public string TargetValueStringFormat { get { return _TargetValueStringFormat; } set { SetPropertyValue(ref _TargetValueStringFormat, value, () => this.TargetValueStringFormat); } }

        /// <summary>
        /// 快速控制范围
        /// </summary>
        public TemperatureRange ControlTemperatureRange { get { return _ControlTemperatureRange; } set { SetPropertyValue(ref _ControlTemperatureRange, value, () => this.ControlTemperatureRange); } }

        /// <summary>
        /// 设定点温度范围
        /// </summary>
        public TemperatureRange ControlSetPointTemperatureRange { get { return _ControlSetPointTemperatureRange; } set { SetPropertyValue(ref _ControlSetPointTemperatureRange, value, () => this.ControlSetPointTemperatureRange); } }

        public bool IsShowSetControlRatePanel { get { return _IsShowSetControlRatePanel; } set { SetPropertyValue(ref _IsShowSetControlRatePanel, value, () => this.IsShowSetControlRatePanel); } }

        public bool IsLimitingControlRate { get { return _IsLimitingControlRate; } set { SetPropertyValue(ref _IsLimitingControlRate, value, () => this.IsLimitingControlRate); } }

        /// <summary>
        /// 限制控制速率
        /// </summary>
        public PhysicalQuantity ControlTemperatureRate { get { return _ControlTemperatureRate; } set { SetPropertyValue(ref _ControlTemperatureRate, value, "ControlTemperatureRate"); } }

        public PhysicalQuantityRange ControlTemperatureRate_Range
        {
            get { return _ControlTemperatureRate_Range; }
            set
            {
                if (SetPropertyValue(ref _ControlTemperatureRate_Range, value, () => this.ControlTemperatureRate_Range))
                {
                    // A null or empty range zeroes both numeric bounds, so bindings never read
                    // Lower or Upper of a missing range.
                    if (value == null || value.IsEmpty())
                    {
                        ControlTemperatureRateRangeLowerValue = ControlTemperatureRateRangeUpperValue = 0;
                    }
                    else
                    {
                        ControlTemperatureRateRangeLowerValue = value.Lower.Value;
                        ControlTemperatureRateRangeUpperValue = value.Upper.Value;
                    }
                }
            }
        }
        public double ControlTemperatureRateRangeLowerValue { get { return _ControlTemperatureRateRangeLowerValue; } set { SetPropertyValue(ref _ControlTemperatureRateRangeLowerValue, value, () => this.ControlTemperatureRateRangeLowerValue); } }
        public double ControlTemperatureRateRangeUpperValue { get { return _ControlTemperatureRateRangeUpperValue; } set { SetPropertyValue(ref _ControlTemperatureRateRangeUpperValue, value, () => this.ControlTemperatureRateRangeUpperValue); } }

        #endregion

        #region 控件对象参数

        public string SetPointLineName { get { return _SetPointLineName; } set { SetPropertyValue(ref _SetPointLineName, value, () => this.SetPointLineName); } }

        public Cal2Chart2DPoint AutoTraceViewSize { get { return _AutoTraceViewSize; } }

        /// <summary>
        /// Clears the line collection on the calling thread and then creates and adds a fresh
        /// measured-temperature line on the dispatcher thread, because the chart objects are bound
        /// to the UI.
        /// </summary>
        protected virtual void InitializeChart()
        {
            Lines.Clear();

            DispatcherInvoke(() =>
            {
                RealTemperatureLine = new Cal2Chart2DLine<Cal2Chart2DPoint>(SetPointLineName, new List<Cal2Chart2DPoint>(), new Pen(Brushes.Blue, 1));
                Lines.Add(_RealTemperatureLine);
            });

        }

        public Cal2Chart2DLineCollection<Cal2Chart2DLine<Cal2Chart2DPoint>> Lines { get { return _Lines; } set { _Lines = value; } }

        public Cal2Chart2DLine<Cal2Chart2DPoint> RealTemperatureLine { get { return _RealTemperatureLine; } set { SetPropertyValue(ref _RealTemperatureLine, value, () => this.RealTemperatureLine); } }

        #endregion

        #region 控件对象方法

        /// <summary>
        /// 添加点
        /// </summary>
        public void AddChartPoint()
        {
            // Cheap throttle outside the lock: a second call within one second of the last point
            // returns without adding anything. The poller calls about every two seconds, so
            // normally every reading is plotted.
            if (lastPoint != null && (DateTime.Now - lastPoint.TimeAt).TotalSeconds < 1) return;
            lock (_ChartLocker)
            {
                var newPoint = new Cal2Chart2DPoint();
                // The value is already in the target unit because the poller converts each reading
                // before storing it.
                newPoint.YValue = CurrentTemperature.Value;
                var now = DateTime.Now;
                newPoint.TimeAt = now;
                // TimeLong is the elapsed time since polling began; for example, a reading 90 s
                // after start has TimeLong 00:01:30.
                newPoint.TimeLong = now - _ChartStartTime;
                // The label and the new point are applied on the UI thread because the line is
                // bound to the chart.
                DispatcherInvoke(() =>
                {
                    // End-of-line label, for example "25.123" followed by the unit text.
                    RealTemperatureLine.LastPointText = CurrentTemperature.Value.ToString(string.Format("F{0}", ControllerDisplayDecimals)) + CurrentTemperature.Unit.ToString();
                    RealTemperatureLine.AppendPoints(new List<Cal2Chart2DPoint>() { newPoint });
                });

                lastPoint = newPoint;
            }
        }

        /// <summary>
        /// Rewrites every stored Y value from sourceUnit to targetUnit in place, for example 25 °C
        /// becomes 77 °F, so old points match readings taken after a unit change.
        /// </summary>
        public void ChangeChartUnit(Unit sourceUnit, Unit targetUnit)
        {
            lock (_ChartLocker)
            {
                foreach (Cal2Chart2DPoint point in RealTemperatureLine.DataSource.Collection)
                {
                    point.YValue = new Temperature(point.YValue, sourceUnit).ToOtherUnit(targetUnit).Value;
                }
            }
        }
        #endregion

        /// <summary>
        /// Returns no view key.
        /// </summary>
        public override string View { get { return ""; } }

        #region ===主要命令===

        /// <summary>
        /// 配置当前测试方案
        /// </summary>
        public Windows.Interfaces.IDelegateCommand ConfigCurrentTestSolutionCommand { get; private set; }

        /// <summary>
        /// 关闭温度控制器界面
        /// </summary>
        public Windows.Interfaces.IDelegateCommand CloseTemperatureControllerCommand { get; private set; }

        public Windows.Interfaces.IDelegateCommand ExecuteAutoControlTemperatureCommand { get; private set; }

        public Windows.Interfaces.IDelegateCommand ControlTemperatureRateChangedCommand { get; private set; }

        /// <summary>
        /// 待机
        /// </summary>
        public Windows.Interfaces.IDelegateCommand SetStandbyTemperatureCommand { get; private set; }

        public Windows.Interfaces.IDelegateCommand StartControlCommand { get; private set; }

        public Windows.Interfaces.IDelegateCommand StopControlCommand { get; private set; }

        #endregion

        #region ===主要方法===


        /// <summary>
        /// 开始温度控制
        /// </summary>
        private void StartControl()
        {
            // A running session is left alone; a failed device initialization aborts the start
            // before any state is reset.
            if (IsRunning) return;
            if (!InitializeWorkingTemperatureController()) return;
            // Flags and the reading are cleared so the UI does not show stale status from a
            // previous session.
            IsControlling = IsStable = false;
            CurrentTemperature = Temperature.Empty;
            // The previous chart is discarded and a new line is built on the UI thread before the
            // poller starts; the poller skips readings while RealTemperatureLine is null.
            Lines.Clear();

            DispatcherInvoke(() =>
            {
                RealTemperatureLine = new Cal2Chart2DLine<Cal2Chart2DPoint>(SetPointLineName, new List<Cal2Chart2DPoint>(), new Pen(Brushes.Blue, 1));
                Lines.Add(_RealTemperatureLine);
            });

            // Background thread, so it does not keep the process alive when the application exits.
            getTemperatureThread = new Thread(GetPresentTemperature);
            getTemperatureThread.IsBackground = true;
            getTemperatureThread.Name = "getTemperatureThread";
            // Gives the thread the UI language culture so messages and formatting created on it
            // match the UI.
            Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.SetNonUIThreadCulture(getTemperatureThread);
            getTemperatureThread.Start();
        }

        /// <summary>
        /// 停止温度控制
        /// </summary>
        private void StopControl()
        {
            // Passing true makes OnStopControlTemperature abort the polling thread as well.
            OnStopControlTemperature(true);
        }

        /// <summary>
        /// 运行当前设备参数配置界面
        /// </summary>
        private void ConfigCurrentTestSolution()
        {
            // Shows the configuration dialog owned by the dashboard view; any failure is passed to
            // ExceptionHelper instead of escaping the command.
            try
            {
                NewTestSolutionConfigurationViewModel viewModel = new NewTestSolutionConfigurationViewModel(TestSolutionView);
                bool? dialogResult = _uiVisualizer.ShowDialog("Cal2UI_TestSolutions_NewTestSolutionConfigurationView", viewModel, TemperatureControllerManager.Instance.DashboardView);
                if (dialogResult == true)
                {
                    // On OK the solution view is reloaded by client and solution ID, and the
                    // device choice is rebuilt from the new configuration.
                    TestSolutionView = SubscribedTestSolutionDataViewDAO.GetSubscribedTestSolutionView(TestConfigurationGlobal.ClientID, TestSolutionView.SolutionID);
                    InitializeTestSolution();
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        private void ExecuteAutoControlTemperature()
        {
            // The old unit is kept so the chart can be rescaled if the user changed units.
            Unit oldTargetUnit = TargetTemperature.Unit;

            // Committing the target first means the poller converts readings to the new unit from
            // its next cycle.
            TargetTemperature = new Temperature(TargetValue, TargetUnit);
            // Devices implementing IAdaptiveCommandDevice skip all range checks.
            if (!(TemperatureController.CommInstance is IAdaptiveCommandDevice))
            {
                // Ranges are fetched only if not already known. They come from the controller when
                // the field has no communication instance or is virtual, and otherwise from the
                // field device, each converted to the target unit.
                if (ControlTemperatureRange == null || ControlTemperatureRange.IsEmpty())
                {
                    if (!TemperatureField.CreateCommInstance() || TemperatureField.CommInstance.IsVirtualed)
                    {
                        TemperatureRange range = (TemperatureController.CommInstance as ITemperatureController).RatedControlRange;
                        if (range != null) ControlTemperatureRange = range.ToOtherUnit(TargetUnit) as TemperatureRange;

                        range = (TemperatureController.CommInstance as ITemperatureController).SetPointRange;
                        if (range != null) ControlSetPointTemperatureRange = range.ToOtherUnit(TargetUnit) as TemperatureRange;
                    }
                    else
                    {
                        TemperatureRange range = (TemperatureField.CommInstance as ITemperatureField).GetTemperatureFieldRatedRange();
                        if (range != null) ControlTemperatureRange = range.ToOtherUnit(TargetUnit) as TemperatureRange;

                        range = (TemperatureField.CommInstance as ITemperatureField).GetTemperatureFieldSetPointRange();
                        if (range != null) ControlSetPointTemperatureRange = range.ToOtherUnit(TargetUnit) as TemperatureRange;
                    }
                }
                // Without a rated range the target cannot be checked, so the command stops with an
                // error.
                if (ControlTemperatureRange == null || ControlTemperatureRange.IsEmpty())
                {
                    ShowModalError(Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_UNABLE_OBTAIN_TEMPERATURE_CONTROL_RANGE"));
                    return;
                }

                // Example: rated -40..150 °C and set-point -50..250 °C. A target of 200 °C asks
                // for confirmation with a default of No; a target of 300 °C is refused outright.
                if (!ControlTemperatureRange.IsEmpty() && !ControlTemperatureRange.Contains(TargetTemperature))
                {
                    if (ControlSetPointTemperatureRange != null && !ControlSetPointTemperatureRange.IsEmpty() && ControlSetPointTemperatureRange.Contains(TargetTemperature))
                    {
                        MessageBoxResult result = ShowModalQuestion(string.Format(Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_EXCEEDING_TEMPERATURE_CONTROL_SETPONTRANGE"), ControlTemperatureRange.ToString()), MessageBoxResult.No, 10);
                        if (result == MessageBoxResult.No)
                        {
                            return;
                        }
                    }
                    else
                    {
                        ShowModalError(Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_EXCEEDING_TEMPERATURE_CONTROL_RANGE"));
                        return;
                    }
                }
            }
            // The target is written with the current rate limit; the boolean result is not used
            // here.
            AutoControlTemperature(TargetTemperature, ControlTemperatureRate);
            // Only a unit change triggers the in-place conversion of existing chart points.
            if (oldTargetUnit != TargetUnit)
            {
                ChangeChartUnit(oldTargetUnit, TargetUnit);
            }
        }

        /// <summary>
        /// Puts the controller into measure mode without touching IsRunning or the polling thread.
        /// </summary>
        protected void SetStandbyTemperature()
        {
            (TemperatureController.CommInstance as ITemperatureController).SetMeasureMode();
        }

        /// <summary>
        /// Polling body of getTemperatureThread. It marks the session running itself, then loops
        /// until IsRunning is cleared, an auto-standby stop occurs, or an exception escapes.
        /// </summary>
        private void GetPresentTemperature()
        {
            IsRunning = true;
            try
            {
                // Chart time origin for this session.
                _ChartStartTime = DateTime.Now;
                while (true)
                {
                    if (!IsRunning)
                    {
                        break;
                    }

                    // Two-second polling interval, which is also the longest delay before a
                    // cleared IsRunning is noticed when the thread is not aborted.
                    Thread.Sleep(2000);
                    if (RealTemperatureLine != null)
                    {
                        TemperatureControllerProcessValue processValue = null;
                        try
                        {
                            // Read failures are logged and treated as no reading;
                            // ThreadAbortException is rethrown so an abort still ends the thread.
                            processValue =(TemperatureController.CommInstance as ITemperatureController).GetProcessTemperature();
                        }
                        catch (ThreadAbortException)
                        {
                            throw;
                        }
                        catch (Exception ex)
                        {
                            if(!(ex is ThreadAbortException))Cal2Logger.Instance.Exception(ex);
                        }
                        // No reading or no measured temperature: the display shows "---" and both
                        // status flags drop until the next cycle.
                        if (processValue == null || processValue.MeasureTemperature == null)
                        {
                            CurrentTemperature = Temperature.Empty;
                            IsControlling = IsStable = false;
                            continue;
                        }

                        CurrentTemperature = processValue.MeasureTemperature.ToOtherUnit(TargetTemperature.Unit) as Temperature;
                        // Controlling means the Controlling or ConstantControlling state; stable
                        // is reported only while controlling and the device says it is stable.
                        IsControlling = processValue.ControlState == ControllingTemperatureState.Controlling || processValue.ControlState == ControllingTemperatureState.ConstantControlling;
                        IsStable = IsControlling && processValue.IsStable;

                        // Unconvertible or NaN readings are neither plotted nor checked against
                        // the alarm limit.
                        if (CurrentTemperature == null || double.IsNaN(CurrentTemperature.Value))
                        {
                            continue;
                        }
                        AddChartPoint();
                        // Over-temperature starts the alarm once; if the profile asks for
                        // auto-standby, the session is stopped without aborting, since this is the
                        // polling thread itself, and the thread returns.
                        if (TestSolutionView.TemperatureSolutionOtherProfile != null && TestSolutionView.TemperatureSolutionOtherProfile.IsOverTemperature(CurrentTemperature))
                        {
                            if (!AlarmHelper.IsAlarming) AlarmHelper.StartAlarm();
                            if (TestSolutionView.TemperatureSolutionOtherProfile.IsAutoStandbyWhenOverTemperature)
                            {
                                OnStopControlTemperature(false);
                                return;
                            }
                        }
                        else
                        {
                            // Any in-range reading silences the alarm.
                            AlarmHelper.StopAlarm();
                        }
                    }

                            
                }
            }
            catch (ThreadAbortException)
            {
            }
            catch (Exception ex)
            {

                Cal2Logger.Instance.Exception(ex);
            }

        }

        /// <summary>
        /// Stops a session. The flag is false when called from the polling thread, which must not
        /// abort itself.
        /// </summary>
        private void OnStopControlTemperature(bool abortReadingTemperatureThread)
        {
            try
            {
                // Unless the profile keeps control running after a stop, the controller goes to
                // measure mode. If it supports rapid cooling and the current temperature exceeds
                // its enable temperature, rapid cooling is switched on and that temperature
                // becomes the target; for example, at 120° with an enable temperature of 60°, it
                // cools toward 60°.
                if (!TestSolutionView.TemperatureSolutionOtherProfile.IsContinueControlTemperatureAfterTaskStop)
                {
                    (TemperatureController.CommInstance as ITemperatureController).SetMeasureMode();
                   
                    if (TemperatureController.CommInstance is ISupportRapidCooling)
                    {
                        ISupportRapidCooling rapidCooling = TemperatureController.CommInstance as ISupportRapidCooling;

                        if (CurrentTemperature > rapidCooling.EnbaleTemperature)
                        {
                            if (rapidCooling.SetRapidCoolingMode(true)) (TemperatureController.CommInstance as ITemperatureController).SetTargetTemperature(rapidCooling.EnbaleTemperature);
                        }

                    }
                }
                // The keyboard locked during initialization is released and the port closed
                // whether or not control continues.
                TemperatureController.CommInstance.LockKeyboard(false);
                TemperatureController.CommInstance.Close();

                // A sounding alarm is stopped with a delay rather than at once.
                if (AlarmHelper.IsAlarming)
                {
                    AlarmHelper.AsyDelayStopAlarm(5);
                }
                if (abortReadingTemperatureThread)
                {
                    try
                    {
                        // Abort errors are swallowed so that stopping itself cannot fail.
                        if (getTemperatureThread != null && getTemperatureThread.IsAlive)
                        {
                            getTemperatureThread.Abort();
                        }
                    }
                    catch
                    {
                    }
                }
            }
            finally
            {
                // In finally so the flags drop even when a device call above throws.
                IsRunning = IsControlling = IsStable = false;
            }
        }

        
        /// <summary>
        /// Closing is refused with a timed notice while a session runs; the manager closes the
        /// window only after a stop.
        /// </summary>
        private void CloseTemperatureController()
        {
            if (IsRunning)
            {
                ACalMessageBox.ShowInfoWithCountDown(Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TASK_RUNNING_STOP_FIRST"), 5);
            }
            else TemperatureControllerManager.Instance.CloseTemperatureControllerWindow(this);

        }

        /// <summary>
        /// 初始化参考设备
        /// </summary>
        public bool InitializeTestSolution()
        {
            // Loads the solution's device configuration against the global device list, plus its
            // reference configuration.
            TestSolutionView.LoadConfig(TestConfigurationGlobal.AllConfigurableDeviceList);
            TestSolutionView.LoadReferenceConfig();

            if (TestSolutionView.TestSolution != null)
            {
                // Takes the first device implementing each interface; both lookups can return the
                // same device.
                this.TemperatureController = TestSolutionAuthorityHelper.GetFirstInterfaceDevice(TestSolutionView.TestSolution, typeof(ITemperatureController));
                TemperatureField = TestSolutionAuthorityHelper.GetFirstInterfaceDevice(TestSolutionView.TestSolution, typeof(ITemperatureField));
                ITemperatureController tempController = TemperatureController.CommInstance as ITemperatureController; 
                // The rate panel appears only for controllers that can set a rate and do not use
                // the PWM slew-rate interface; the status panel appears only when control status
                // can be read.
                IsShowSetControlRatePanel = tempController != null && tempController.SupportSetControlRate && !(tempController is ITemperatureSlewratePWM);
                IsShowSetControlStatusPanel = tempController != null && tempController.SupportReadControlStatus;
                // True only when the controller has a real, non-virtual communication instance and
                // a field device exists whose instance can be created.
                return HasCommunicationCapability(TemperatureController) && TemperatureField != null && TemperatureField.CreateCommInstance();
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Opens and prepares the controller for a session and returns false on any failure;
        /// exceptions are logged and turned into false.
        /// </summary>
        public virtual bool InitializeWorkingTemperatureController()
        {
            try
            {
                // A non-virtual device without a communication configuration prompts the user to
                // configure the solution; declining, or still missing a configuration afterwards,
                // ends setup.
                if (TestSolutionView.NonVirtualDeviceList.Count(t => t.CurrentCommunicationConfig == null) > 0)
                {
                    if (ShowModalQuestion(TestSolutionView.Name, Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_CONFIG_SOLUTION_BEFORE_CAL")) != MessageBoxResult.Yes)
                    {
                        return false;
                    }
                    this.ConfigCurrentTestSolution();
                    if (TestSolutionView.NonVirtualDeviceList.Count(t => t.CurrentCommunicationConfig == null) > 0)
                    {
                        return false;
                    }
                }

                // Restricts device initialization to the ITemperatureController interface; the
                // same argument is reused for a separate field device.
                DeviceInitializationArgument arg = new DeviceInitializationArgument();
                arg.InterfaceTypes = new List<Type>() { typeof(ITemperatureController) };

                // A missing or virtual controller falls through to the final false.
                if (HasCommunicationCapability(TemperatureController))
                {
                    TemperatureController.CommInstance.InitializeCommunication(TemperatureController.CurrentCommunicationConfig);
                    // The port must open and the device must answer; otherwise the instance is
                    // closed and disposed, and setup fails.
                    if (TemperatureController.CommInstance.Open() && TemperatureController.CommInstance.IsExist())
                    {
                        ITemperatureController destDevice = TemperatureController.CommInstance as ITemperatureController;

                        if (!TemperatureController.CommInstance.InitializeDevice(arg))
                        {
                            TemperatureController.CommInstance.Close();
                            return false;
                        }
                        // Adaptive devices receive the controller command info from the solution
                        // profile.
                        if (TemperatureController.CommInstance is IAdaptiveCommandDevice)
                        {
                            (TemperatureController.CommInstance as IAdaptiveCommandDevice).InitializeCommandInfo(TestSolutionView?.TemperatureSolutionOtherProfile?.TemperatureControllerCommandInfo);
                        }

                        // The device's existing set point becomes the target shown to the user, so
                        // starting does not overwrite it with the UI default.
                        Temperature currentSetTemperature = destDevice.GetCurrentSetTemperature();
                        if (currentSetTemperature != null && !currentSetTemperature.IsEmpty())
                        {
                            TargetTemperature = currentSetTemperature;
                            TargetValue = TargetTemperature.Value;
                            TargetUnit = TargetTemperature.Unit;
                        }
                        ITemperatureField tempField = null;
                        ConfigurableDevice fieldDevice = TestSolutionAuthorityHelper.GetFirstInterfaceDevice(TestSolutionView.TestSolution, typeof(ITemperatureField));
                        if (fieldDevice != null)
                        {
                            // A field device separate from the controller gets its own connection.
                            // A failed open only reports an error, while a failed initialization
                            // ends setup. A virtual field's instance is used without opening.
                            if (TemperatureController != fieldDevice)
                            {
                                if (fieldDevice.CreateCommInstance())
                                {
                                    fieldDevice.CommInstance.InitializeCommunication(fieldDevice.CurrentCommunicationConfig);
                                    if (HasCommunicationCapability(fieldDevice))
                                    {
                                        if (!fieldDevice.CommInstance.Open() || !fieldDevice.CommInstance.IsExist())
                                        {
                                            ShowModalError(Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_DEVICE_COMMUNICATION_ERROR") + ":" + fieldDevice.DeviceNameWithSequenceNumber);
                                        }
                                        if (!fieldDevice.CommInstance.InitializeDevice(arg))
                                        {
                                            ShowModalResxError("LANG_MODULE_TESTPROGRAME_INITIALIZEDEVICEFAILED");
                                            return false;
                                        }

                                    }
                                    tempField = fieldDevice.CommInstance as ITemperatureField;
                                }
                            }
                            else
                            {
                                // When one device serves both roles, the controller's already
                                // opened instance is reused as the field.
                                tempField = TemperatureController.CommInstance as ITemperatureField;
                            }
                        }


                        // Without a field interface, neither the rated range nor the set-point
                        // range can be read, so setup fails.
                        if (tempField == null)
                        {
                            return false;
                        }

                        //控制范围
                        TemperatureRange range = tempField.GetTemperatureFieldRatedRange();
                        // Both ranges are converted to the target unit so that Contains
                        // comparisons use matching units.
                        ControlTemperatureRange = range == null ? null : range.ToOtherUnit(TargetTemperature.Unit) as TemperatureRange;
                        range = tempField.GetTemperatureFieldSetPointRange();
                        ControlSetPointTemperatureRange = range == null ? null : range.ToOtherUnit(TargetTemperature.Unit) as TemperatureRange;

                        // The rate range is cleared first so that a previous session's range
                        // cannot remain when no branch below sets one.
                        ControlTemperatureRate_Range = null;
                        if (destDevice is ITemperatureSlewratePWM)
                        {
                            // PWM controllers take a 0–100 % rate, starting at 100 %.
                            ControlTemperatureRate_Range = new PercentRange(0, 100, PercentUnit.Percent);
                            ControlTemperatureRate = new Percent(100, PercentUnit.Percent);
                        }
                        else if (destDevice is ITemperatureSlewrateValue)
                        {
                            // A temperature-rate range in another unit is rebuilt with
                            // ToOtherUnit_Span, rather than the ToOtherUnit used for the absolute
                            // ranges above.
                            ControlTemperatureRate_Range = (destDevice as ITemperatureSlewrateValue).GetSlewrateValueRange();
                            if (ControlTemperatureRate_Range.Unit != TargetTemperature.Unit)
                            {
                                Temperature upperValue = ControlTemperatureRate_Range.Upper.ToOtherUnit_Span(TargetTemperature.Unit) as Temperature;
                                Temperature lowerValue = ControlTemperatureRate_Range.Lower.ToOtherUnit_Span(TargetTemperature.Unit) as Temperature;
                                ControlTemperatureRate_Range = new TemperatureRange(lowerValue, upperValue);
                            }
                            // An empty rate range, or a failed write of the top rate, ends setup;
                            // otherwise the session starts at the fastest rate the device allows.
                            if (ControlTemperatureRate_Range == null || ControlTemperatureRate_Range.IsEmpty())
                            {
                                return false;
                            }
                            if (!(destDevice as ITemperatureSlewrateValue).SetSlewrateValue(ControlTemperatureRate_Range.Upper as Temperature))
                            {
                                return false;
                            }
                            ControlTemperatureRate = ControlTemperatureRate_Range.Upper;
                        }
                        else
                        {
                            // Controllers with neither slew-rate interface get a nominal 100 %
                            // rate.
                            ControlTemperatureRate_Range = new PercentRange(0, 100, PercentUnit.Percent);
                            ControlTemperatureRate = new Percent(100, PercentUnit.Percent);
                        }
                        //设置显示精度
                        ControllerDisplayDecimals = TestSolutionView.TemperatureSolutionOtherProfile.InnerTemperatureDisplayDecimals.GetValueOrDefault(3);
                        destDevice.SetDisplayDecimals(ControllerDisplayDecimals);
                        TemperatureController.CommInstance.LockKeyboard(true);
                        return true;
                    }
                    else
                    {
                        try
                        {
                            TemperatureController.CommInstance.Close();
                            TemperatureController.CommInstance.Dispose();
                        }
                        catch (Exception ex)
                        {
                            Cal2Logger.Instance.Exception(ex);
                        }
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                return false;
            }

        }

        /// <summary>
        /// Writes target t with rate slewrate and retries while the user chooses to. In developer
        /// mode only the rate is recorded and nothing is sent; an empty rate returns false.
        /// </summary>
        protected virtual bool AutoControlTemperature(Temperature t, PhysicalQuantity slewrate)
        {
            if (TemperatureCalTaskManager.Instance.IsDeveloperMode)//开发者模式
            {
                ControlTemperatureRate = slewrate;
                return true;
            }
            else if (slewrate.IsEmpty()) return false;

            while (true)
            {
                // Loop exit when the session has stopped, including between retries, so a stopped
                // controller is never written to.
                if (!IsRunning) return false;
                try
                {
                    ITemperatureController controller = TemperatureController.CommInstance as ITemperatureController;

                    // The rate-limited set is used only when limiting is on and the controller
                    // accepts a temperature slew rate; the rate is passed as a Temperature.
                    if (IsLimitingControlRate && controller is ITemperatureSlewrateValue)
                    {
                        if (!(controller as ITemperatureSlewrateValue).SetTargetTemperature(t, slewrate as Temperature))
                        {
                            throw new TemperatureControllerSetPressureException(TemperatureControllerSetPressureException.TemperatureControlExceptionType.SetTemperature);
                        }
                    }
                    else
                    {
                        if (!controller.SetTargetTemperature(t))
                        {
                            throw new TemperatureControllerSetPressureException(TemperatureControllerSetPressureException.TemperatureControlExceptionType.SetTemperature);
                        }
                    }
                    // Target and rate are recorded only after the device accepts the write.
                    this.TargetTemperature = t;
                    ControlTemperatureRate = slewrate;
                    return true;
                }
                catch (TemperatureControllerSetPressureException ex)
                {
                    // A failed set asks whether to retry: No raises UserException, and Yes loops
                    // back to write again. Other failure types show the reason and raise
                    // MachineException. If the session stopped meanwhile, the loop returns false
                    // at its top.
                    if (IsRunning)
                    {
                        if (ex.ExceptionType == TemperatureControllerSetPressureException.TemperatureControlExceptionType.SetTemperature)
                        {
                            MessageBoxResult result = MessageBoxResult.None;
                            string msg = Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_CONTROL_TEMPERATURE_ERRORRETRY");
                            result = ShowModalQuestion(msg);
                            if (result == MessageBoxResult.No)
                            {
                                throw new UserException();
                            }
                        }
                        else
                        {
                            string msg = Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_CONTROL_TEMPERATURE_ERRORREASON") + ex.Message;
                            ShowModalError(msg);
                            throw new MachineException();
                        }
                    }
                }
            }

        }

        /// <summary>
        /// 设定温度控制速率
        /// </summary>
        protected void SetControlTemperatureRate(PhysicalQuantity rate)
        {
            // No-op without a real controller, when rate limiting is off, or in developer mode.
            if (!HasCommunicationCapability(TemperatureController) || !IsLimitingControlRate) return;

            if (TemperatureCalTaskManager.Instance.IsDeveloperMode) return;//开发者模式

            ITemperatureController controller = TemperatureController.CommInstance as ITemperatureController;
            // PWM controllers receive the raw number, so 50 % is sent as 50; slew-rate controllers
            // receive the value as a Temperature; others get nothing.
            if (controller is ITemperatureSlewratePWM)
            {
                (controller as ITemperatureSlewratePWM).SetSlewratePWM(rate.Value);
            }
            else if (controller is ITemperatureSlewrateValue)
            {
                (controller as ITemperatureSlewrateValue).SetSlewrateValue(rate as Temperature);
            }
        }

        /// <summary>
        /// Coalesces rapid rate edits: each change is queued, and a single worker takes only the
        /// newest value and clears the queue. If edits of 10, 20 and 30 arrive during one write,
        /// only 30 is written next.
        /// </summary>
        private void ControlTemperatureRateChanged()
        {
            if (ControlTemperatureRate == null || !IsLimitingControlRate) return;
            lock (ControlTemperatureRateList)
            {
                ControlTemperatureRateList.Add(ControlTemperatureRate.Value);
            }
            // An already running worker will pick up the queued value, so no second thread is
            // started.
            if (controlTemperatureRateThread != null && controlTemperatureRateThread.IsAlive) return;
            controlTemperatureRateThread = new Thread(() =>
            {
                double NewValue = 0;
                while (true)
                {
                    // The worker ends when the session stops or the queue is empty.
                    if (!IsRunning) return;
                    if (ControlTemperatureRateList.Count == 0) return;
                    lock (ControlTemperatureRateList)
                    {
                        NewValue = ControlTemperatureRateList.LastOrDefault();
                        ControlTemperatureRateList.Clear();
                    }
                    // Cloning the current rate keeps its unit and type while replacing only the
                    // number.
                    var newQuantity = CloneHelper.CloneObject(ControlTemperatureRate) as PhysicalQuantity;
                    newQuantity.Value = NewValue;
                    SetControlTemperatureRate(newQuantity);
                }
            });
            controlTemperatureRateThread.IsBackground = true;
            controlTemperatureRateThread.Name = "controlTemperatureRateThread";
            Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.SetNonUIThreadCulture(controlTemperatureRateThread);
            controlTemperatureRateThread.Start();
        }

        /// <summary>
        /// Pending rate values; access is synchronized by locking the list itself.
        /// </summary>
        List<double> ControlTemperatureRateList = new List<double>();
        Thread controlTemperatureRateThread = null;
        /// <summary>
        /// True only for a non-null device whose communication instance can be created and is not
        /// virtual; CreateCommInstance is called on every check.
        /// </summary>
        public bool HasCommunicationCapability(ConfigurableDevice device)
        {
            return device != null && device.CreateCommInstance() && !device.CommInstance.IsVirtualed;
        }

        #endregion
    }
}
