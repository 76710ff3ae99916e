/*
 * Drives a pressure controller from a WPF view. The user can connect, step or type a target
 * pressure, switch between measure, control and vent modes, change units and slew rate, zero the
 * device, and switch optional measure, control or range modules. Start loads the test solution,
 * picks its first device implementing IPressureController, opens and initializes it, then starts a
 * background thread that polls live data and pushes readings, range text, mode text and mode
 * brushes into bindable properties. Range, SlewrateRange, PressureRate and TargetPressure are
 * shared by that thread and the command handlers, which convert and change them in place when the
 * unit changes. The mode, step, unit and rate commands use CommInstance without a null check, so
 * they need a successful Start first.
 */
#region using
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Cal2.Device.Base;
using Cal2.Device.Interfaces.Pressure;
using Cal2.Device.Interfaces.Temperatures.SolutionDevice;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Business.ViewModels;
using Cal2.Wpf.Modules.TestSolutions.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Extensions;

using Cal2.MetrologyBase;
using Cal2.MetrologyBase.MeasureValue;
using Selbera.Domain.Mechanics;
using System.ComponentModel.Composition;
using Pressure = Cal2.MetrologyBase.Pressure;
using PressureRange = Cal2.MetrologyBase.PressureRange;

#endregion

namespace Cal2.Wpf.Modules.TestProgramBase.PressureController
{
    /// <summary>
    /// 压力控制器ViewModel
    /// </summary>
    [ExportViewModel("Cal2PressureControllerVM")]
    public class PressureControllerViewModel : TestProgramViewModelBase
    {
        #region 接口

        /// <summary>
        /// Bound to the connect button; runs Start, which opens the device and begins polling.
        /// </summary>
        public IDelegateCommand StartCommand { get; private set; }

        /// <summary>
        /// Bound to the disconnect button; runs Stop, which returns the device to measure mode,
        /// closes it and ends polling.
        /// </summary>
        public IDelegateCommand StopCommand { get; private set; }

        /// <summary>
        /// Raises the target by StepValue within the allowed range and sends it at once.
        /// </summary>
        public IDelegateCommand AddCommand { get; private set; }

        /// <summary>
        /// Lowers the target by StepValue within the allowed range and sends it at once.
        /// </summary>
        public IDelegateCommand SubCommand { get; private set; }

        /// <summary>
        /// Opens the settings panel and shows both the pressure and unit displays.
        /// </summary>
        public IDelegateCommand SettingCommand { get; private set; }

        /// <summary>
        /// Switches the device to vent mode.
        /// </summary>
        public IDelegateCommand DrainCommand { get; private set; }

        /// <summary>
        /// Switches the device to measure mode.
        /// </summary>
        public IDelegateCommand MeasureCommand { get; private set; }

        /// <summary>
        /// Checks the typed target against the allowed range and sends it.
        /// </summary>
        public IDelegateCommand ControlCommand { get; private set; }
        //设置清零
        public IDelegateCommand SetZeroCommand { get; private set; }
        //压力单位设置
        public IDelegateCommand SelectUnitCommand { get; private set; }
        //关闭压控
        public IDelegateCommand ClosePressureControllerCommand { get; private set; }
        //压控速率等级设置
        public IDelegateCommand SetSpeedLevelCommand { get; private set; }
        //设置压力速率大小
        public IDelegateCommand SetSpeedValueCommand { get; private set; }
        //取消设置压力
        public IDelegateCommand SetPressureCollapsedCommand { get; private set; }
        //取消设置单位
        public IDelegateCommand SetUnitCollapsedCommand { get; private set; }
        //消除隐藏压控界面
        public IDelegateCommand HiddenControlsCommand { get; private set; }
        //打开速率设置界面
        public IDelegateCommand OpenSpeedSetCommand { get; private set; }
        //设置压控套件模式
        public IDelegateCommand SetControllerControlModuleCommand { get; private set; }

        /// <summary>
        /// Opens the control module picker and refills its list from the device.
        /// </summary>
        public IDelegateCommand IsShowControllerControlModuleListChangeCommand { get; private set; }
        //设置压控测量模块
        public IDelegateCommand IsShowMeasureModuleListChangeCommand { get; private set; }

        /// <summary>
        /// Closes the measure module picker and forwards the chosen module to the device.
        /// </summary>
        public IDelegateCommand SetMeasureModuleCommand { get; private set; }

        /// <summary>
        /// Opens the range mode picker and refills its list from the device.
        /// </summary>
        public IDelegateCommand IsShowControllerRangeModeChangeCommand { get; private set; }

        /// <summary>
        /// Closes the range mode picker and forwards the chosen mode to the device.
        /// </summary>
        public IDelegateCommand SetControllerRangeModeCommand { get; private set; }
        #endregion

        #region Private

        /// <summary>
        /// Milliseconds the polling loop sleeps after each live-data read; the sleep runs even when
        /// the read throws, so repeated errors do not spin the loop.
        /// </summary>
        private const int COMM_DELAY = 100;

        private const int DECIMAL_SPLIT_LENGTH = 2;

        /// <summary>
        /// Largest number of decimals SetResolution keeps when it rounds range limits after a unit
        /// conversion.
        /// </summary>
        private const int DEFAULT_DECIMAL_PLACES = 2;

        /// <summary>子方案列表视图
        /// </summary>
        private SubscribedTestSolutionDataView _TestSolutionView;

        /// <summary>
        /// Device chosen by InitializeTestSolution; HasCommunicationCapability creates its
        /// CommInstance, and every device command goes through that instance.
        /// </summary>
        private ConfigurableDevice _PressureController;

        /// <summary>
        /// Polling thread created by Start and aborted by Stop; it is marked background so it does
        /// not keep the process alive.
        /// </summary>
        protected Thread getPressureThread;

        /// <summary>
        /// Units offered by the unit picker, built once in the constructor.
        /// </summary>
        private List<Unit> _UnitList;

        /// <summary>
        /// Unit chosen in the unit editor. It is seeded from the range unit on connect and from the
        /// current reading's unit when the editor opens, and SelectUnit sends it to the device.
        /// </summary>
        private Unit _UnitBySet = null;

        /// <summary>
        /// Latest reading, replaced on each poll and converted in place by SelectUnit.
        /// </summary>
        private Pressure _CurrentPressure = null;

        /// <summary>
        /// Reading formatted by SetValueResolution for display.
        /// </summary>
        private string _CurrentPressureString;

        /// <summary>
        /// Target reported by the device on each poll; Add and Sub step it in place before sending.
        /// </summary>
        private Pressure _TargetPressure = null;

        /// <summary>
        /// Editable numeric target bound to the input box. Control checks and sends it, while Add,
        /// Sub and the polling loop keep it in step with TargetPressure.P.
        /// </summary>
        private double _TargetPressureDouble;

        /// <summary>
        /// Target formatted by SetValueResolution for display.
        /// </summary>
        private string _TargetPressureString;

        /// <summary>
        /// True from the start of the polling loop until Stop; ClosePressureController uses it to
        /// block closing the window.
        /// </summary>
        private bool _IsRunning;

        /// <summary>
        /// 压力稳定
        /// </summary>
        private bool _IsStable;

        /// <summary>
        /// Localized text for the mode the device last reported, or the not-connected text after
        /// Stop.
        /// </summary>
        private string _CurrentState;

        /* 设备附加功能 */

        private bool _IsAllowControllerSwitchRangeMode;

        /// <summary>
        /// Filled only when the range mode picker opens; it is an empty collection when the device
        /// cannot switch range modes.
        /// </summary>
        private ObservableCollection<SwitchablePressureRangeMode> _ControllerRangeModes;

        /// <summary>
        /// Set on connect when CommInstance implements IManualSwitchControlPressureModule; the
        /// polling loop then refreshes the current control module.
        /// </summary>
        private bool _IsAllowControllerSwitchControlModule;

        /// <summary>
        /// Control module last reported by the device, set on connect and on each poll.
        /// </summary>
        private SwitchableControlModuleInfo _ControllerCurrentControlModule;

        /// <summary>
        /// Filled only when the control module picker opens.
        /// </summary>
        private ObservableCollection<SwitchableControlModuleInfo> _ControllerControlModuleList;

        /// <summary>
        /// Set on connect when CommInstance implements IManualSwitchMeasurePressureModule. It also
        /// makes Add, Sub and Control check against the union of the controller ranges instead of
        /// Range.
        /// </summary>
        private bool _IsAllowSwitchMeasureModule;

        /// <summary>
        /// Measure module last reported by the device, set on connect and on each poll.
        /// </summary>
        private SwitchableMeasureModuleInfo _CurrentMeasureModule;

        /// <summary>
        /// Filled only when the measure module picker opens.
        /// </summary>
        private ObservableCollection<SwitchableMeasureModuleInfo> _MeasureModuleList;

        /// <summary>
        /// Shows the measure module picker while true; opening the picker sets it and choosing a
        /// module clears it.
        /// </summary>
        private bool _IsShowMeasureModuleList;

        /// <summary>
        /// Gets or sets a value indicating whether [show controller range modes].
        /// </summary>
        /// <value><c>true</c> if [show controller range modes]; otherwise, <c>false</c>.</value>
        private bool _IsShowControllerRangeModes = false;

        /// <summary>
        ///  Gets or sets a value indicating whether [show controller control module list].
        /// </summary>
        /// <value><c>true</c> if [show controller control module list]; otherwise, <c>false</c>.</value>
        private bool _IsShowControllerControlModuleList = false;


        /// <summary>
        /// 步长
        /// </summary>
        private double _StepValue;

        /// <summary>
        /// 目前压力量程
        /// </summary>
        private PressureRange _Range;

        /// <summary>
        /// 目前压力量程
        /// </summary>
        private string _StrRange;

        /// <summary>
        /// Hidden whenever either module-switch flag is true, because Range then does not describe
        /// the limits Add, Sub and Control enforce.
        /// </summary>
        private Visibility _StrRangeVisibility;

        /// <summary>
        /// 可设置压力速率类型
        /// </summary>
        private SlewRateType _RateType;
        /// <summary>
        /// 压力速率大小
        /// </summary>
        private Pressure _PressureRate;

        /// <summary>
        /// 压力速率可设置量程
        /// </summary>
        private PressureRange _SlewrateRange;

        /// <summary>
        /// 自定义压力速率是否选中
        /// </summary>
        private bool _IsUseCustomizeChecked;

        /// <summary>
        /// 是否打开速率设置界面
        /// </summary>
        private bool _IsOpenSpeedSet;

        /// <summary>
        /// 压控器设备型号
        /// </summary>
        private string _DeviceCode;

        /// <summary>
        /// 压控压力可见性
        /// </summary>
        private Visibility _PressureVisibility;
        /// <summary>
        /// 压控器单位可见性
        /// </summary>
        private Visibility _UnitVisibility;

        /// <summary>
        /// Values the view offers for Resolution; the constructor fills it with 4, 5 and 6.
        /// </summary>
        private List<int> _ResolutionList;

        /// <summary>
        /// 压控器目标值显示精度
        /// </summary>
        private int _Resolution = 6;

        /// <summary>
        /// Filled in by MEF composition after construction; ConfigCurrentTestSolution uses it to
        /// show the configuration dialog.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;

        //当前模式背景色
        //排空
        private SolidColorBrush _DrainBrush;
        //测量
        private SolidColorBrush _MeasureBrush;

        //控制
        private SolidColorBrush _ControlBrush;

        //是否打开设置界面
        private bool _IsOpenSetting;
        #endregion

        #region Ctor
        /// <summary>
        /// Wires every command to its handler and fills the unit and resolution choices. It does
        /// not touch the device; the device is only opened later by Start.
        /// </summary>
        public PressureControllerViewModel(SubscribedTestSolutionDataView testSolutionView)
        {
            StartCommand = new DelegateCommand(Start);
            StopCommand = new DelegateCommand(Stop);
            AddCommand = new DelegateCommand(Add);
            SubCommand = new DelegateCommand(Sub);
            DrainCommand = new DelegateCommand(Drain);
            MeasureCommand = new DelegateCommand(Measure);
            ControlCommand = new DelegateCommand(Control);
            SettingCommand = new DelegateCommand(Setting);
            SelectUnitCommand = new DelegateCommand(SelectUnit);
            ClosePressureControllerCommand = new DelegateCommand<CancelEventArgs>(ClosePressureController);
            SetSpeedLevelCommand = new DelegateCommand<object>(SetSpeedLevel);
            SetSpeedValueCommand = new DelegateCommand(SetSpeedValue);
            SetPressureCollapsedCommand = new DelegateCommand(SetPressureCollapsed);
            SetUnitCollapsedCommand = new DelegateCommand(SetUnitCollapsed);
            SetZeroCommand = new DelegateCommand(SetZero);
            OpenSpeedSetCommand = new DelegateCommand(OpenSpeedSet);
            HiddenControlsCommand = new DelegateCommand<RoutedEventArgs>(HiddenControls);
            IsShowControllerControlModuleListChangeCommand = new DelegateCommand(IsShowControllerControlModuleListChange);
            SetControllerControlModuleCommand = new DelegateCommand<SwitchableControlModuleInfo>(SetControllerControlModule);
            IsShowMeasureModuleListChangeCommand = new DelegateCommand(IsShowMeasureModuleListChange);
            SetMeasureModuleCommand = new DelegateCommand<SwitchableMeasureModuleInfo>(SetMeasureModule);
            IsShowControllerRangeModeChangeCommand = new DelegateCommand(IsShowControllerRangeModeChange);
            SetControllerRangeModeCommand = new DelegateCommand<SwitchablePressureRangeMode>(SetControllerRangeMode);

            //压控器单位设置初始化
            UnitList = new List<Unit>();
            // Looks up each symbol from PressureUnitCollection through Unit.GetUnit, so the picker
            // holds Unit values that can be compared with CurrentPressure.Unit in SelectUnit.
            foreach (var v in PressureUnitCollection.Units.UnitsArray.ToList())
            {
                UnitList.Add(Unit.GetUnit(v.Symbol));
            }

            // Stored first, because InitializeTestSolution and InitializeWorkingPressureController
            // read the solution and its device list from this view.
            TestSolutionView = testSolutionView;

            // Digit counts the view can choose for Resolution; SetValueResolution uses the chosen
            // count as integer digits plus decimals.
            ResolutionList = new List<int> { 4, 5, 6 };
            // Range text starts visible; the setters of the two module flags hide it once either
            // flag becomes true.
            StrRangeVisibility = Visibility.Visible;
            IsAllowSwitchMeasureModule = false;
            IsAllowControllerSwitchRangeMode = false;
            IsAllowControllerSwitchControlModule = false;
        }
        #endregion
        #region Cmd

        /// <summary>
        /// Connects and starts polling. Each press creates a new polling thread and never checks
        /// IsRunning, so pressing it again while polling starts a second thread.
        /// </summary>
        private void Start()
        {
            InitializeTestSolution();
            // When setup fails no thread starts, so IsRunning stays false and closing the window
            // is not blocked.
            if (!InitializeWorkingPressureController())
            {
                return;
            }
            // The thread runs GetPresentPressure, which loops until it is aborted.
            getPressureThread = new Thread(GetPresentPressure);
            getPressureThread.IsBackground = true;
            getPressureThread.Name = "getPressureThread";
            // Applies the helper's culture to the thread before it starts, because the loop
            // fetches localized state strings on that thread.
            LanguageHelper.Instance.SetNonUIThreadCulture(getPressureThread);
            getPressureThread.Start();
        }

        /// <summary>
        /// Leaves the device in measure mode before closing the link, then ends polling. The UI is
        /// reset in the finally block.
        /// </summary>
        private void Stop()
        {
            try
            {
                (this.PressureController.CommInstance as IPressureController).SetMeasureMode();
                // Closing comes before the abort, so the loop can still be inside a device call or
                // sleeping when it is interrupted.
                this.PressureController.CommInstance.Close();
                try
                {
                    if (getPressureThread != null && getPressureThread.IsAlive)
                    {
                        // ThreadAbortException is raised inside the loop, which rethrows it; any
                        // error from the abort call itself is swallowed here.
                        getPressureThread.Abort();
                    }
                }
                catch { }
            }
            finally
            {
                // The finally block runs even when the measure-mode or close call throws, so the
                // panel always ends up disconnected and unlocked. That exception still reaches the
                // caller afterwards.
                IsRunning = IsStable = false;
                IsOpenSetting = false;
                IsOpenSpeedSet = false;
                if (PressureVisibility == Visibility.Collapsed) PressureVisibility = Visibility.Visible;
                CurrentState = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_NOTCONNECTED");
            }
        }

        /// <summary>
        /// Steps TargetPressure.P up by StepValue, then checks the upper limit. For example, a
        /// target of 10 with step 0.5 and an upper limit of 10.2 gives 10.5, which is over the
        /// limit, so an error is shown and the target goes back to 10 without any device call.
        /// </summary>
        private void Add()
        {
            // Changes the shared Pressure object in place, so the bound target changes before the
            // range check.
            TargetPressure.P = TargetPressure.P + this.StepValue;
            var afterP = TargetPressure.P;
            if (IsAllowSwitchMeasureModule)
            {
                // ControllerRanges is read fresh on every press, so module switches on the device
                // are reflected at once.
                var ranges = ((IPressureController)this.PressureController.CommInstance).ControllerRanges;
                var unionRange = GetUnionRange(ranges.ToList());
                if (unionRange != null && !unionRange.IsEmpty())
                {
                    // Checks only the upper bound, since stepping up cannot cross the lower one.
                    if (TargetPressure > unionRange.Up)
                    {
                        ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_OVERRANGE"));
                        TargetPressure.P = TargetPressure.P - this.StepValue;
                        return;
                    }
                }
                else
                {
                    return;
                }
            }
            else
            {
                // Without switchable measure modules, the limit is the Range read on connect, as
                // converted by SelectUnit or the polling loop.
                if (TargetPressure > Range.Up)
                {
                    ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_OVERRANGE"));
                    TargetPressure.P = TargetPressure.P - this.StepValue;
                    return;
                }
            }
            (this.PressureController.CommInstance as IPressureController).SetTargetPressure(TargetPressure);
            // Writes back the value captured before the device call, so TargetPressure.P and
            // TargetPressureDouble both end up holding the stepped value.
            TargetPressure.P = afterP;
            TargetPressureDouble = TargetPressure.P;
        }

        /// <summary>
        /// Mirror of Add: steps down by StepValue, checks only the lower bound, and on failure
        /// restores the old value with no device call.
        /// </summary>
        private void Sub()
        {
            // Example: a target of 0.2 with step 0.5 and a lower limit of 0 gives -0.3, which is
            // under the limit, so the target is restored to 0.2.
            TargetPressure.P = TargetPressure.P - this.StepValue;
            var afterP = TargetPressure.P;

            if (IsAllowSwitchMeasureModule)
            {
                var ranges = ((IPressureController)this.PressureController.CommInstance).ControllerRanges;
                var unionRange = GetUnionRange(ranges.ToList());
                if (unionRange != null && !unionRange.IsEmpty())
                {
                    if (TargetPressure < unionRange.Down)
                    {
                        ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_OVERRANGE"));
                        TargetPressure.P = TargetPressure.P + this.StepValue;
                        return;
                    }
                }
                else
                {
                    return;
                }
            }
            else
            {
                if (TargetPressure < Range.Down)
                {
                    ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_OVERRANGE"));
                    TargetPressure.P = TargetPressure.P + this.StepValue;
                    return;
                }
            }
            (this.PressureController.CommInstance as IPressureController).SetTargetPressure(TargetPressure);
            // Restores the value captured before the call and copies it into the editable number.
            TargetPressure.P = afterP;
            TargetPressureDouble = TargetPressure.P;
        }

        /// <summary>
        /// The new mode shows up in CurrentState and the brushes only on the next poll.
        /// </summary>
        private void Drain()
        {
            (this.PressureController.CommInstance as IPressureController).Vent();
        }

        /// <summary>
        /// Like Drain, this depends on the polling loop to show the resulting mode.
        /// </summary>
        private void Measure()
        {
            (this.PressureController.CommInstance as IPressureController).SetMeasureMode();
        }

        /// <summary>
        /// 压控器设置界面
        /// </summary>
        private void Setting()
        {
            // Opens the settings panel. The pressure display is restored only if an edit had
            // hidden it.
            IsOpenSetting = true;
            UnitVisibility = Visibility.Visible;
            if (PressureVisibility == Visibility.Collapsed) PressureVisibility = Visibility.Visible;
        }

        /// <summary>
        /// Sends the typed target. PressureVisibility is set back to visible first, so the edit box
        /// closes even when the value is rejected.
        /// </summary>
        private void Control()
        {
            PressureVisibility = Visibility.Visible;
            if (IsAllowSwitchMeasureModule)
            {
                var ranges = ((IPressureController)this.PressureController.CommInstance).ControllerRanges;
                var unionRange = GetUnionRange(ranges.ToList());
                if (unionRange != null && !unionRange.IsEmpty())
                {
                    // Compares the raw number with the P values of the union limits, so the typed
                    // value is read in whatever units those range objects hold.
                    if (TargetPressureDouble < unionRange.Down.P || TargetPressureDouble > unionRange.Up.P)
                    {
                        ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_OVERRANGE"));
                        return;
                    }
                }
                else
                {
                    return;
                }
            }
            else
            {
                // Example: with Range 0 to 7, typing 7.5 fails this check, shows the over-range
                // error and sends nothing.
                if (TargetPressureDouble < Range.Down.P || TargetPressureDouble > Range.Up.P)
                {
                    ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_OVERRANGE"));
                    return;
                }
            }
            // The typed value is written into TargetPressure only after it passes, so a rejected
            // value leaves the shared target unchanged.
            TargetPressure.P = TargetPressureDouble;
            (this.PressureController.CommInstance as IPressureController).SetTargetPressure(TargetPressure);
        }

        /// <summary>
        /// Changes the device unit and converts every local pressure value to match. It needs a
        /// reading and a changed unit, otherwise it returns at once.
        /// </summary>
        private void SelectUnit()
        {
            // Returns when no reading has arrived yet, or when the chosen unit equals the current
            // one.
            if (CurrentPressure == null || UnitBySet == CurrentPressure.Unit)
            {
                return;
            }

            // Sends the unit symbol to the device first. If the device refuses, no local value is
            // converted and only the unit display is restored.
            bool flag = (this.PressureController.CommInstance as IPressureController).SetPressureControllerUnit(UnitBySet.ToString());
            if (!flag)
            {
                this.UnitVisibility = Visibility.Visible;
                return;
            }
            // Converts in place rather than waiting for the next poll, so the display matches the
            // new unit at once.
            CurrentPressure.P = Pressure.ConvertTo(CurrentPressure, UnitBySet).P;
            CurrentPressure.Unit = UnitBySet;
            TargetPressure.P = Pressure.ConvertTo(TargetPressure, UnitBySet).P;
            TargetPressure.Unit = UnitBySet;
            // Reads the range again from the device, because the device may report it in either
            // the old or the new unit.
            Range = (this.PressureController.CommInstance as IPressureGauge).GetPressureRange();
            //在压控器没有处理设备量程单位时加上
            if (Range.Unit != CurrentPressure.Unit)
            {
                // Converted limits are rounded to two decimals. For example, a 7 bar upper limit
                // becomes about 101.5266 psi, which SetResolution stores as 101.53.
                Range.Down = SetResolution(Pressure.ConvertTo(Range.Down, UnitBySet));
                Range.Up = SetResolution(Pressure.ConvertTo(Range.Up, UnitBySet));
                Range.Unit = UnitBySet;
            }
            StrRange = Range.ToString();
            // Slew rate limits and the current rate are pressure values only for this rate type,
            // so only then are they converted.
            if (RateType == SlewRateType.DiffSetpointByPressure)
            {
                SlewrateRange.Down = Pressure.ConvertTo(SlewrateRange.Down, UnitBySet);
                SlewrateRange.Up = Pressure.ConvertTo(SlewrateRange.Up, UnitBySet);
                SlewrateRange.Unit = CurrentPressure.Unit;
                // 速率换成目前测量单位
                var tempRate = Pressure.ConvertTo(PressureRate, UnitBySet);
                PressureRate.P = tempRate.P;
                PressureRate.Unit = tempRate.Unit;
            }

            // Shows the unit display again whether or not any conversion took place.
            this.UnitVisibility = Visibility.Visible;
        }

        /// <summary>
        /// Bound to the window's closing event. While polling runs it shows a count-down notice and
        /// cancels the close, so the user must press Stop first.
        /// </summary>
        private void ClosePressureController(CancelEventArgs e)
        {
            if (IsRunning)
            {
                ACalMessageBox.ShowInfoWithCountDown(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TASK_RUNNING_STOP_FIRST"), 5);
                e.Cancel = true;
            }
        }

        /// <summary>
        /// 控制模块切换列表显示
        /// </summary>
        private void IsShowControllerControlModuleListChange()
        {
            // Opens the control module picker and loads the device's module list. The list is
            // empty rather than null when the device lacks the interface.
            IsShowControllerControlModuleList = true;
            if (this.PressureController != null && this.PressureController.CommInstance != null && this.PressureController.CommInstance is IManualSwitchControlPressureModule)
                ControllerControlModuleList = new ObservableCollection<SwitchableControlModuleInfo>((this.PressureController.CommInstance as IManualSwitchControlPressureModule).GetControllerControlModulesInfo());
            else
                ControllerControlModuleList = new ObservableCollection<SwitchableControlModuleInfo>();
        }

        /// <summary>
        /// Closes the picker before anything else, so the picker closes even when the selection is
        /// null or the device lacks the interface.
        /// </summary>
        private void SetControllerControlModule(SwitchableControlModuleInfo pressureModule)
        {
            IsShowControllerControlModuleList = false;
            if (this.PressureController != null && this.PressureController.CommInstance != null && this.PressureController.CommInstance is IManualSwitchControlPressureModule && pressureModule != null)
            {
                (this.PressureController.CommInstance as IManualSwitchControlPressureModule).SetControllerControlModule(pressureModule);
            }
        }

        /// <summary>
        /// 测量模块切换列表显示
        /// </summary>
        private void IsShowMeasureModuleListChange()
        {
            // Opens the measure module picker and refills it. The list is empty when the device
            // cannot switch measure modules.
            IsShowMeasureModuleList = true;
            if (this.PressureController != null && this.PressureController.CommInstance != null && this.PressureController.CommInstance is IManualSwitchMeasurePressureModule)
                MeasureModuleList = new ObservableCollection<SwitchableMeasureModuleInfo>((this.PressureController.CommInstance as IManualSwitchMeasurePressureModule).GetMeasureModulesInfo());
            else
                MeasureModuleList = new ObservableCollection<SwitchableMeasureModuleInfo>();
        }

        /// <summary>
        /// Closes the measure module picker, then forwards a non-null choice to a device that
        /// supports it. The new module is shown by the next poll.
        /// </summary>
        private void SetMeasureModule(SwitchableMeasureModuleInfo pressureModule)
        {
            IsShowMeasureModuleList = false;
            if (this.PressureController != null && this.PressureController.CommInstance != null && this.PressureController.CommInstance is IManualSwitchMeasurePressureModule && pressureModule != null)
            {
                (this.PressureController.CommInstance as IManualSwitchMeasurePressureModule).SetMeasureModule(pressureModule);
            }

        }

        /// <summary>
        /// 量程模式切换列表显示
        /// </summary>
        private void IsShowControllerRangeModeChange()
        {
            // Opens the range mode picker and loads the device's modes, or an empty list.
            IsShowControllerRangeModes = true;
            if (this.PressureController != null && this.PressureController.CommInstance != null && this.PressureController.CommInstance is IManualSwitchPressureControllerRangeMode)
                ControllerRangeModes = new ObservableCollection<SwitchablePressureRangeMode>((this.PressureController.CommInstance as IManualSwitchPressureControllerRangeMode).GetRangeModeList());
            else
                ControllerRangeModes = new ObservableCollection<SwitchablePressureRangeMode>();
        }

        /// <summary>
        /// Closes the range mode picker, then sends a non-null choice to a capable device.
        /// </summary>
        private void SetControllerRangeMode(SwitchablePressureRangeMode rangeMode)
        {
            IsShowControllerRangeModes = false;
            if (this.PressureController != null && this.PressureController.CommInstance != null && this.PressureController.CommInstance is IManualSwitchPressureControllerRangeMode && rangeMode != null)
            {
                (this.PressureController.CommInstance as IManualSwitchPressureControllerRangeMode).SetCurrentRangeMode(rangeMode);
            }
        }

        /// <summary>
        /// 设置压力控制器控制速率模式
        /// </summary>
        /// <param name="o"></param>
        private void SetSpeedLevel(object o)
        {
            // The command parameter must be a string, or the cast throws. Any other name,
            // including null, selects the low rate.
            string objectName = (string)o;

            // Compares against the element names the view passes; only the high and middle names
            // are matched, and everything else falls through to low.
            if (objectName == "setHighSpeedButton")
            {
                (this.PressureController.CommInstance as IPressureController).SetSlewrate(SlewRateMode.High);
            }
            else if (objectName == "setMidSpeedButton")
            {
                (this.PressureController.CommInstance as IPressureController).SetSlewrate(SlewRateMode.Middle);
            }
            else
            {
                (this.PressureController.CommInstance as IPressureController).SetSlewrate(SlewRateMode.Low);
            }

        }

        /// <summary>
        /// 设置压力控制器控制速率数值
        /// </summary>
        private void SetSpeedValue()
        {
            // Applies either the device's maximum rate or the custom rate. The panels close only
            // when the device reports success.
            bool flag;
            if (!IsUseCustomizeChecked)
            {
                // Used when custom rate is off, which is the default unless the rate type is
                // DiffSetpointByPressure.
                flag = (this.PressureController.CommInstance as IPressureController).SetMaxSlewrateValue();
            }
            else
            {
                // Example: with SlewrateRange 0.1 to 5 and a custom rate of 6, the range error is
                // shown and nothing is sent.
                if (PressureRate < SlewrateRange.Down || PressureRate > SlewrateRange.Up)
                {
                    ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_OVERCONTROLLABLERATERANGE"));
                    return;
                }
                flag = (this.PressureController.CommInstance as IPressureController).SetSlewrateValue(PressureRate);
            }
            // On failure both panels stay open so the user can adjust the value.
            if (flag)
            {
                IsOpenSpeedSet = false;
                IsOpenSetting = false;
            }
        }

        /// <summary>
        /// 设置界面压力框显示编辑界面
        /// </summary>
        private void SetPressureCollapsed()
        {
            // Copies the current target into the editable number before showing the edit box, so
            // editing starts from the device's target.
            TargetPressureDouble = TargetPressure.P;
            PressureVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 设置界面单位框显示编辑界面
        /// </summary>
        private void SetUnitCollapsed()
        {
            //是否打开设置界面
            IsOpenSpeedSet = false;
            IsOpenSetting = false;
            // Needs a reading, because it dereferences CurrentPressure; this seeds the picker with
            // the unit in use.
            UnitBySet = CurrentPressure.Unit;
            UnitVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 压控设置清零
        /// </summary>
        private void SetZero()
        {


            (this.PressureController.CommInstance as IPressureController).Vent();
            // Vent is sent before Zero. Only Zero's result is checked, and a false result shows
            // nothing.
            bool flag = (this.PressureController.CommInstance as IPressureController).Zero();
            if (flag)
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_CLEAREDSUCCESSFULLY"));
        }

        /// <summary>
        /// 开速率设置界面
        /// </summary>
        private void OpenSpeedSet()
        {
            // Reads the rate from the device each time the panel opens, so it shows the device
            // value instead of a leftover edit.
            IsOpenSpeedSet = true;
            this.PressureRate = (this.PressureController.CommInstance as IPressureController).GetPressureRate<Pressure>();
        }

        /// <summary>
        /// 隐藏速率设置的显示以及设置界面
        /// </summary>
        private void HiddenControls(RoutedEventArgs e)
        {
            // Expects the event source to be a FrameworkElement. Clicks on the named display, icon
            // or root elements leave the editors open.
            string objectName = (e.OriginalSource as FrameworkElement).Name;
            // Any click elsewhere restores both displays and closes both panels.
            if (objectName != "showPressure" && objectName != "showUnit" && objectName != "targetIcon" && objectName != "root")
            {
                PressureVisibility = Visibility.Visible;
                UnitVisibility = Visibility.Visible;
                IsOpenSpeedSet = false;
                IsOpenSetting = false;
            }
        }

        /// <summary>
        /// Polling loop run on the background thread. It ends only when Stop aborts the thread,
        /// because no other path leaves the loop.
        /// </summary>
        private void GetPresentPressure()
        {
            // Set from the polling thread, so IsRunning becomes true only once the thread is
            // running.
            IsRunning = true;
            // Declared outside the loop, so a failed read leaves the previous sample in place;
            // only reads that fail before any sample arrives skip the update.
            PressureControllerMeasureValue pressureControllerMeasureValue = null;
            while (true)
            {
                try
                {
                    // The live data gives the target, mode and stable flag; the current pressure
                    // itself is read by a separate call below.
                    pressureControllerMeasureValue = (this.PressureController.CommInstance as IPressureController).GetPressureControllerLiveData();
                }
                catch (ThreadAbortException)
                {
                    // Rethrows the abort so Stop can end the loop; catching it here would only
                    // delay the abort.
                    throw;
                }
                catch (Exception ex)
                {
                    if (!(ex is ThreadAbortException)) Cal2Logger.Instance.Exception(ex);
                }
                // Waits after each read, whether it succeeded or not.
                Thread.Sleep(COMM_DELAY);
                // Skips this pass until at least one sample has arrived.
                if (pressureControllerMeasureValue == null)
                    continue;

                try
                {
                // The reading replaces CurrentPressure with a new object on each pass.
                CurrentPressure = (this.PressureController.CommInstance as IPressureGauge).GetPressure();
                //在压控器没有处理设备量程单位时加上
                CurrentPressureString = SetValueResolution(CurrentPressure);
                // Takes the sample's target object, which replaces any instance Add, Sub or
                // Control had been changing.
                TargetPressure = pressureControllerMeasureValue.TargetPressure;
                // 由于设置量程单位不会更改 压控器目前的压力值,这里更改压力量程与速率量程的单位
                if (Range.Unit != CurrentPressure.Unit)
                {
                    // When the device unit was changed elsewhere, for example on its own panel,
                    // this converts the range to the reading's unit and rounds the limits to two
                    // decimals.
                    Range.Down = SetResolution(Pressure.ConvertTo(Range.Down, CurrentPressure.Unit));
                    Range.Up = SetResolution(Pressure.ConvertTo(Range.Up, CurrentPressure.Unit));
                    Range.Unit = CurrentPressure.Unit;
                    StrRange = Range.ToString();
                    // The slew rate limits and rate are converted only when the rate is expressed
                    // as a pressure.
                    if (RateType == SlewRateType.DiffSetpointByPressure)
                    {
                        SlewrateRange.Down = Pressure.ConvertTo(SlewrateRange.Down, CurrentPressure.Unit);
                        SlewrateRange.Up = Pressure.ConvertTo(SlewrateRange.Up, CurrentPressure.Unit);
                        SlewrateRange.Unit = CurrentPressure.Unit;
                        // 速率换成目前测量单位
                        var tempRate = Pressure.ConvertTo(PressureRate, CurrentPressure.Unit);
                        PressureRate.P = tempRate.P;
                        PressureRate.Unit = tempRate.Unit;
                    }
                }

                // Asks the device for its current modules on every pass, so a switch made through
                // the pickers shows up within one poll.
                if (IsAllowControllerSwitchControlModule)
                    ControllerCurrentControlModule = ((this.PressureController.CommInstance as IManualSwitchControlPressureModule).GetCurrentControlModuleInfo());

                if (IsAllowSwitchMeasureModule)
                    CurrentMeasureModule = (this.PressureController.CommInstance as IManualSwitchMeasurePressureModule).GetCurrentMeasureModuleInfo();


                // The device may report the target in a different unit from the reading, so it is
                // converted to the reading's unit and the editable number follows.
                if (TargetPressure.Unit != CurrentPressure.Unit)
                {
                    var tager = Pressure.ConvertTo(TargetPressure, CurrentPressure.Unit);
                    TargetPressureDouble = TargetPressure.P = tager.P;
                    TargetPressure.Unit = tager.Unit;
                }
                // Formatted with the same resolution rule as the current pressure.
                TargetPressureString = SetValueResolution(TargetPressure);

                // Each known mode highlights its own button in DeepSkyBlue and resets the other
                // two to WhiteSmoke.
                if (pressureControllerMeasureValue.ControlMode == PressureControlMode.Measure)
                {
                    CurrentState = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_MEASURE");
                    MeasureBrush = Brushes.DeepSkyBlue;
                    DrainBrush = ControlBrush = Brushes.WhiteSmoke;
                }
                else if (pressureControllerMeasureValue.ControlMode == PressureControlMode.Control)
                {
                    // Assigns CurrentState twice in one statement; the result is the same as a
                    // single assignment.
                    CurrentState = CurrentState = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_CONTROLNOING");
                    ControlBrush = Brushes.DeepSkyBlue;
                    DrainBrush = MeasureBrush = Brushes.WhiteSmoke;
                }
                else if (pressureControllerMeasureValue.ControlMode == PressureControlMode.Vent)
                {
                    CurrentState = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_VENTGASTOEMPTY");
                    DrainBrush = Brushes.DeepSkyBlue;
                    MeasureBrush = ControlBrush = Brushes.WhiteSmoke;
                }
                else
                {
                    // For an unknown mode only the text changes, and the brushes keep their
                    // previous colours.
                    CurrentState = LanguageHelper.Instance.GetString("LANG_DOMAIN_BUSINESSTYPE_UNKNOWN");
                }
                // Copied last, so it is skipped when any earlier step in this block throws.
                IsStable = pressureControllerMeasureValue.StableState;
                }
                catch (ThreadAbortException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    // Errors while updating are logged and the loop continues with the next poll.
                    Cal2Logger.Instance.Exception(ex);
                }
            }
        }

        /// <summary>
        /// 初始化方案
        /// </summary>
        private bool InitializeTestSolution()
        {
            // Loads the device configuration and reference config into the view before the
            // solution is read.
            TestSolutionView.LoadConfig(TestConfigurationGlobal.AllConfigurableDeviceList);
            TestSolutionView.LoadReferenceConfig();
            if (TestSolutionView.TestSolution != null)
            {
                // Takes the first device in the solution that implements IPressureController;
                // other controllers in the solution are ignored.
                this.PressureController = TestSolutionAuthorityHelper.GetFirstInterfaceDevice(TestSolutionView.TestSolution, typeof(IPressureController));
                return true;
            }
            else
            {
                // PressureController keeps its earlier value in this case, and Start ignores the
                // returned flag.
                return false;
            }
        }

        /// <summary>
        /// Checks the configuration, creates and opens the communication instance, reads the
        /// device's capabilities, range and rate settings, and initializes it. It returns true only
        /// when the device opens, answers and initializes.
        /// </summary>
        private bool InitializeWorkingPressureController()
        {
            // Any non-virtual device without a communication config stops setup unless the user
            // agrees to configure the solution now.
            if (TestSolutionView.NonVirtualDeviceList.Count(t => t.CurrentCommunicationConfig == null) > 0)
            {
                if (ShowModalQuestion(TestSolutionView.Name, LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_CONFIG_SOLUTION_BEFORE_CAL")) == MessageBoxResult.Yes)
                {
                    // After the dialog the check runs again, so a cancelled or incomplete
                    // configuration still aborts.
                    ConfigCurrentTestSolution();
                    if (TestSolutionView.NonVirtualDeviceList.Count(t => t.CurrentCommunicationConfig == null) > 0)
                        return false;
                }
                else
                {
                    return false;
                }
            }

            // The argument is built now but its range is filled in only after the range has been
            // read.
            var argument = new DeviceInitializationArgument
            {
                InterfaceTypes = new List<Type> { typeof(IPressureController) }
            };

            // Creates CommInstance as a side effect. The capability checks below need that
            // instance, so this call must come first.
            if (!HasCommunicationCapability(this.PressureController))
            {
                return false;
            }

            //判断压控器类型 是否可切换控制/测量模块/量程
            IsAllowControllerSwitchRangeMode = this.PressureController.CommInstance is IManualSwitchPressureControllerRangeMode;
            // These flags are set before the device is opened, so they are set even when opening
            // fails.
            IsAllowControllerSwitchControlModule = this.PressureController.CommInstance is IManualSwitchControlPressureModule;
            IsAllowSwitchMeasureModule = this.PressureController.CommInstance is IManualSwitchMeasurePressureModule;

            // Hands the device's current communication config to the instance before Open.
            this.PressureController.CommInstance.InitializeCommunication(this.PressureController.CurrentCommunicationConfig);
            // Requires both a successful Open and a response from the device; otherwise the link
            // is closed and a not-connected message is shown.
            if (this.PressureController.CommInstance.Open() && this.PressureController.CommInstance.IsExist())
            {
                // 阶跃式压控器的类型判断
                if (this.PressureController.CommInstance is IStepPressureController)
                {
                    // 阶跃式压控器不支持设置速率
                    RateType = SlewRateType.None;
                }
                else
                {
                    // 获取压控器速率设置类型
                    RateType = (this.PressureController.CommInstance as IPressureController).SlewRateType;
                }

                // Only this rate type has a settable numeric range, so only then is the custom
                // rate read and selected by default.
                if (RateType == SlewRateType.DiffSetpointByPressure)
                {
                    // 获取速率可设置量程
                    SlewrateRange = (this.PressureController.CommInstance as IPressureController).GetSlewrateRange();
                    // 获取目前速率值
                    PressureRate = (this.PressureController.CommInstance as IPressureController).GetPressureRate<Pressure>();
                    IsUseCustomizeChecked = true;
                }
                //压控器型号
                DeviceCode = (PressureController.CommInstance as IPressureGauge).GetDeviceCode();
                // Shows "---" when the device reports an empty model code.
                if (DeviceCode == string.Empty)
                {
                    DeviceCode = "---";
                }

                // The range read here sets the limits used by Add, Sub and Control, and its unit
                // seeds the unit picker.
                Range = (this.PressureController.CommInstance as IPressureGauge).GetPressureRange();
                //目前量程显示
                StrRange = Range.ToString();
                //压控器设置单位初始化
                UnitBySet = Range.Unit;
                // The device is initialized with its own range.
                argument.UUTPressureRange = this.Range;
                if (IsAllowControllerSwitchControlModule)
                    ControllerCurrentControlModule = (this.PressureController.CommInstance as IManualSwitchControlPressureModule).GetCurrentControlModuleInfo();
                if (IsAllowSwitchMeasureModule)
                    CurrentMeasureModule = (this.PressureController.CommInstance as IManualSwitchMeasurePressureModule).GetCurrentMeasureModuleInfo();
                // 初始化压力表
                if (!this.PressureController.CommInstance.InitializeDevice(argument))
                {
                    // On a failed initialization the link is closed, so a later Start opens it
                    // again from the beginning.
                    this.PressureController.CommInstance.Close();
                    return false;
                }
                // Devices that take adaptive commands receive the temperature controller command
                // info from the solution's profile; the null-conditional calls pass null when the
                // view or profile is missing.
                if (this.PressureController.CommInstance is IAdaptiveCommandDevice)
                {
                    (this.PressureController.CommInstance as IAdaptiveCommandDevice).InitializeCommandInfo(TestSolutionView?.TemperatureSolutionOtherProfile?.TemperatureControllerCommandInfo);
                }
                return true;
            }
            else
            {
                // Closes the instance even though Open or the existence check failed.
                this.PressureController.CommInstance.Close();
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_USER_LOGIN_DBCONFIG_NOTCONNECTION"));
            }
            return false;
        }

        /// <summary>
        /// 配置测试方案
        /// </summary>
        private void ConfigCurrentTestSolution()
        {
            try
            {
                // The dialog view model edits the current solution view; only a true dialog result
                // reloads it.
                NewTestSolutionConfigurationViewModel vm = new NewTestSolutionConfigurationViewModel(TestSolutionView);
                bool? result = _uiVisualizer.ShowDialog("Cal2UI_TestSolutions_NewTestSolutionConfigurationView", vm);
                if (result.HasValue && result.Value)
                {
                    // Replaces the solution view with a fresh copy from the data store, then
                    // reloads it so InitializeWorkingPressureController checks the updated device
                    // configs.
                    TestSolutionView = DataAccess.Config.SubscribedTestSolutionDataViewDAO.GetSubscribedTestSolutionView(TestConfigurationGlobal.ClientID, TestSolutionView.SolutionID);
                    InitializeTestSolution();
                }
            }
            catch (Exception ex)
            {
                // Any failure while configuring goes to the shared handler, and the caller then
                // re-checks the device configs.
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// 设备是否具备通讯能力
        /// </summary>
        /// <param name="device">设备</param>
        /// <returns>可通讯且非虚拟设备时为true</returns>
        public bool HasCommunicationCapability(ConfigurableDevice device)
        {
            // Short-circuits on null. A failed CreateCommInstance returns false before IsVirtualed
            // is read.
            return device != null && device.CreateCommInstance() && !device.CommInstance.IsVirtualed;
        }

        /// <summary>
        /// 根据示范器的解析度设置数值精度
        /// </summary>
        /// <param name="pressure">压力数据</param>
        /// <returns>按精度重设的压力数据字符串</returns>
        private string SetValueResolution(Pressure pressure)
        {
            // The split uses the invariant-formatted string. A leading minus counts toward the
            // integer length, so -12.5 with Resolution 4 gives "-12.5". Output without a '.'
            // separator falls back to f0.
            var tem = pressure.P.ToString(CultureInfo.InvariantCulture).Split('.');
            // Stays empty if the split gives more than two parts.
            string strPnew = string.Empty;

            if (tem.Length == 2)
            {
                // The integer part's length counts digits and any minus sign. For example, 123.456
                // with Resolution 6 gives 3, so three decimals remain.
                var intLen = tem[0].Length;
                var intPbit = Resolution - intLen;
                if (intPbit > 0)
                {
                    // Example: 12.3 with Resolution 6 formats with f4 as "12.3000". The format
                    // uses the current culture, so the decimal separator follows the UI language
                    // even though the split used the invariant form.
                    strPnew = pressure.P.ToString(string.Format("f{0}", intPbit));
                }
                else
                {
                    // When the integer part already fills the resolution, as with 1234567.8 at
                    // Resolution 6, the value is rounded to a whole number.
                    strPnew = pressure.P.ToString("f0");
                }

            }
            else if (tem.Length == 1)
            {
                strPnew = pressure.P.ToString("f0");

            }

            return strPnew;
        }

        /// <summary>
        /// 自定义显示压力速率时控制小数点后最多位数
        /// </summary>
        /// <param name="pressure">压力数据</param>
        /// <returns>控制后数据</returns>
        private Pressure SetResolution(Pressure pressure)
        {
            // Splits the invariant text to count the decimals actually present.
            var temArray = pressure.P.ToString(CultureInfo.InvariantCulture).Split('.');
            if (temArray.Length == 2)
            {
                var b = temArray[1];
                // Values with two or fewer decimals are left unchanged. For example, 3.14159
                // becomes "3.14" and parses back as 3.14.
                if (b.Length > DEFAULT_DECIMAL_PLACES)
                {
                    // Both the format and the parse use the current culture, so the rounded text
                    // always parses back.
                    pressure.P = double.Parse(pressure.P.ToString("f" + DEFAULT_DECIMAL_PLACES.ToString()));
                }

            }
            // Returns the same Pressure instance it received, changed in place.
            return pressure;
        }

        /// <summary>
        /// 合并多个量程为一个总量程
        /// </summary>
        /// <param name="rangeList">量程列表</param>
        /// <returns>合并后的量程</returns>
        private PressureRange GetUnionRange(IList<PressureRange> rangeList)
        {
            // An empty or null list gives PressureRange.Empty, which callers detect with IsEmpty
            // and then stop without sending anything.
            PressureRange unionRange = PressureRange.Empty;
            if (rangeList != null && rangeList.Count > 0)
            {
                // A null first entry leaves the union empty until a later non-null range seeds it.
                if (rangeList[0] != null)
                    unionRange = new PressureRange(rangeList[0].Down, rangeList[0].Up);
                for (int i = 1; i < rangeList.Count; i++)
                {
                    if (rangeList[i] != null)
                    {
                        // Seeds the union from the first non-null range after index 0 when the
                        // first entry was null; comparing that range with itself below changes
                        // nothing.
                        if (unionRange == PressureRange.Empty)
                            unionRange = new PressureRange(rangeList[i].Down, rangeList[i].Up);
                        // Widens the union to the lowest Down and highest Up. For example, ranges
                        // of -1 to 10 and 0 to 70 merge into -1 to 70.
                        if (rangeList[i].Down < unionRange.Down) unionRange.Down = rangeList[i].Down;
                        if (rangeList[i].Up > unionRange.Up) unionRange.Up = rangeList[i].Up;
                    }
                }
            }
            return unionRange;
        }
        #endregion
        #region Public

        /// <summary>子方案列表视图
        /// </summary>
        public SubscribedTestSolutionDataView TestSolutionView
        {
            get
            {
                return _TestSolutionView;
            }
            set
            {
                // Replaced by ConfigCurrentTestSolution after a successful configuration dialog.
                SetPropertyValue(ref this._TestSolutionView, value, () => TestSolutionView);
            }
        }

        /// <summary>
        /// 压力控制器
        /// </summary>
        public ConfigurableDevice PressureController
        {
            get
            {
                return _PressureController;
            }
            set
            {
                // Set by InitializeTestSolution; the property change lets bindings follow a
                // reloaded solution.
                SetPropertyValue(ref _PressureController, value, () => this.PressureController);
            }
        }

        public List<Unit> UnitList
        {
            get { return _UnitList; }
            set
            {
                // Raises the change notification by property name rather than by expression.
                SetPropertyValue(ref _UnitList, value, "UnitList");
            }
        }

        /// <summary>
        /// 现在设置压力单位
        /// </summary>
        public Unit UnitBySet
        {
            get { return _UnitBySet; }
            set
            {
                // Compared by reference with CurrentPressure.Unit in SelectUnit.
                SetPropertyValue(ref _UnitBySet, value, () => UnitBySet);
            }
        }
        /// <summary>
        /// 当前压力
        /// </summary>
        public Pressure CurrentPressure
        {
            get
            {
                return _CurrentPressure;
            }
            set
            {
                // Assigned from the polling thread on each pass.
                SetPropertyValue(ref _CurrentPressure, value, () => CurrentPressure);
            }
        }

        public string CurrentPressureString
        {
            get
            {
                return _CurrentPressureString;
            }
            set
            {
                SetPropertyValue(ref _CurrentPressureString, value, () => CurrentPressureString);
            }
        }

        /// <summary>
        /// 目标压力
        /// </summary>
        public Pressure TargetPressure
        {
            get
            {
                return _TargetPressure;
            }
            set
            {
                // Replaced from the polling thread on every sample, while commands change its P
                // and Unit in place.
                SetPropertyValue(ref _TargetPressure, value, () => TargetPressure);
            }
        }

        public double TargetPressureDouble
        {
            get
            {
                return _TargetPressureDouble;
            }
            set
            {
                // Two-way edit value read by Control; polling changes it only when a unit
                // conversion is needed.
                SetPropertyValue(ref _TargetPressureDouble, value, () => TargetPressureDouble);
            }
        }

        /// <summary>
        /// 目标压力显示
        /// </summary>
        public string TargetPressureString
        {
            get
            {
                return _TargetPressureString;
            }
            set
            {
                SetPropertyValue(ref _TargetPressureString, value, () => TargetPressureString);
            }
        }

        /// <summary>
        ///  连接压力控制器
        /// </summary>
        public bool IsRunning
        {
            get
            {
                return _IsRunning;
            }
            private set
            {
                // The setter is private: only the polling loop sets it to true, and only Stop sets
                // it back to false.
                SetPropertyValue(ref _IsRunning, value, () => IsRunning);
            }
        }

        /// <summary>
        /// 压力稳定
        /// </summary>
        public bool IsStable
        {
            get
            {
                return _IsStable;
            }
            set
            {
                // Copied from the device's stable state on each poll and cleared by Stop.
                SetPropertyValue(ref _IsStable, value, () => IsStable);
            }
        }

        /// <summary>
        /// 当前压力控制状态 测量/控制/排气
        /// </summary>
        public string CurrentState
        {
            get
            {
                return _CurrentState;
            }
            set
            {
                SetPropertyValue(ref _CurrentState, value, () => CurrentState);
            }
        }

        #region 压力控制器可选附加功能

        /// <summary>
        /// 压力控器可控制量程切换
        /// </summary>
        public bool IsAllowControllerSwitchRangeMode
        {
            get
            {
                return _IsAllowControllerSwitchRangeMode;
            }
            set
            {
                // Set on connect from the device's interfaces; unlike the two module flags, it
                // does not affect range visibility.
                SetPropertyValue(ref _IsAllowControllerSwitchRangeMode, value, () => IsAllowControllerSwitchRangeMode);
            }
        }

        /// <summary>
        /// 压力控制器量程切换模式列表
        /// </summary>
        public ObservableCollection<SwitchablePressureRangeMode> ControllerRangeModes
        {
            get { return _ControllerRangeModes; }
            set
            {
                // Replaced whenever the range mode picker opens.
                SetPropertyValue(ref _ControllerRangeModes, value, () => ControllerRangeModes);

            }
        }

        public bool IsShowControllerRangeModes
        {
            get { return _IsShowControllerRangeModes; }
            set
            {
                // Opening the picker sets it, and choosing a mode clears it.
                SetPropertyValue(ref _IsShowControllerRangeModes, value, () => IsShowControllerRangeModes);
            }
        }


        /// <summary>
        /// 压控器可切换控制模块
        /// </summary>
        public bool IsAllowControllerSwitchControlModule
        {
            get
            {
                return _IsAllowControllerSwitchControlModule;
            }
            set
            {
                // Range visibility is recalculated only when SetPropertyValue reports true, using
                // both module flags.
                if (SetPropertyValue(ref _IsAllowControllerSwitchControlModule, value, () => IsAllowControllerSwitchControlModule))
                {
                    // Hidden when either module can be switched, shown only when neither can.
                    StrRangeVisibility = IsAllowControllerSwitchControlModule || IsAllowSwitchMeasureModule
                        ? Visibility.Collapsed
                        : Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// 压控器当前控制模块
        /// </summary>
        public SwitchableControlModuleInfo ControllerCurrentControlModule
        {
            get { return _ControllerCurrentControlModule; }
            set
            {
                // Refreshed on connect and on every poll when control modules can be switched.
                SetPropertyValue(ref _ControllerCurrentControlModule, value, () => ControllerCurrentControlModule);
            }
        }

        public ObservableCollection<SwitchableControlModuleInfo> ControllerControlModuleList
        {
            get { return _ControllerControlModuleList; }
            set
            {
                // Replaced whenever the control module picker opens.
                SetPropertyValue(ref _ControllerControlModuleList, value, () => ControllerControlModuleList);
            }
        }


        public bool IsShowControllerControlModuleList
        {
            get { return _IsShowControllerControlModuleList; }
            set
            {
                // Opening the picker sets it, and choosing a module clears it.
                SetPropertyValue(ref _IsShowControllerControlModuleList, value, () => IsShowControllerControlModuleList);
            }
        }

        /// <summary>
        /// 压力控制器可选附加测量功能
        /// </summary>
        public bool IsAllowSwitchMeasureModule
        {
            get
            {
                return _IsAllowSwitchMeasureModule;
            }
            set
            {
                // Shares the visibility rule with IsAllowControllerSwitchControlModule, so
                // changing either flag updates the range text.
                if (SetPropertyValue(ref _IsAllowSwitchMeasureModule, value, () => IsAllowSwitchMeasureModule))
                {
                    StrRangeVisibility = IsAllowControllerSwitchControlModule || IsAllowSwitchMeasureModule
                        ? Visibility.Collapsed
                        : Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// 压控器当前选择模块
        /// </summary>
        public SwitchableMeasureModuleInfo CurrentMeasureModule
        {
            get { return _CurrentMeasureModule; }
            set
            {
                // Refreshed on connect and on every poll when measure modules can be switched.
                SetPropertyValue(ref _CurrentMeasureModule, value, () => CurrentMeasureModule);
            }
        }

        /// <summary>
        /// 压控器附加测量模块列表
        /// </summary>
        public ObservableCollection<SwitchableMeasureModuleInfo> MeasureModuleList
        {
            get { return _MeasureModuleList; }
            set
            {
                // Replaced whenever the measure module picker opens.
                SetPropertyValue(ref _MeasureModuleList, value, () => MeasureModuleList);
            }
        }

        public bool IsShowMeasureModuleList
        {
            get { return _IsShowMeasureModuleList; }
            set { SetPropertyValue(ref _IsShowMeasureModuleList, value, () => IsShowMeasureModuleList); }
        }

        #endregion

        #region 压力控制器设置

        /// <summary>
        /// 界面步长
        /// </summary>
        public double StepValue
        {
            get { return _StepValue; }
            set
            {
                // Amount Add and Sub change the target by, in the target's current unit.
                SetPropertyValue(ref _StepValue, value, () => StepValue);
            }
        }

        /// <summary>
        /// 压力目前量程
        /// </summary>
        public PressureRange Range
        {
            get { return _Range; }
            set
            {
                // Limits used by Add, Sub and Control when measure modules cannot be switched;
                // SelectUnit and the polling loop convert it in place.
                SetPropertyValue(ref _Range, value, () => Range);
            }
        }

        /// <summary>
        /// 压力量程显示
        /// </summary>
        public string StrRange
        {
            get { return _StrRange; }
            set
            {
                // Display text refreshed each time Range is read again or converted.
                SetPropertyValue(ref _StrRange, value, () => StrRange);
            }
        }

        /// <summary>
        /// 压力量程显示可见性
        /// </summary>
        public Visibility StrRangeVisibility
        {
            get { return _StrRangeVisibility; }
            set
            {
                SetPropertyValue(ref _StrRangeVisibility, value, () => StrRangeVisibility);
            }
        }

        /// <summary>
        /// 压力速率类型
        /// </summary>
        public SlewRateType RateType
        {
            get { return _RateType; }
            set
            {
                // None for step controllers, otherwise the device's own type; only
                // DiffSetpointByPressure enables range-checked custom rates.
                SetPropertyValue(ref _RateType, value, () => RateType);
            }
        }

        /// <summary>
        /// 压力速率大小
        /// </summary>
        public Pressure PressureRate
        {
            get { return _PressureRate; }
            set
            {
                // Read from the device on connect and when the rate panel opens; converted in
                // place on unit changes.
                SetPropertyValue(ref _PressureRate, value, () => PressureRate);
            }
        }

        /// <summary>
        /// 压力速率自定义范围
        /// </summary>
        public PressureRange SlewrateRange
        {
            get { return _SlewrateRange; }
            set
            {
                // Limits SetSpeedValue checks a custom rate against; set only for
                // DiffSetpointByPressure.
                SetPropertyValue(ref _SlewrateRange, value, () => SlewrateRange);
            }
        }

        /// <summary>
        /// 自定义压力速率是否选中
        /// </summary>
        public bool IsUseCustomizeChecked
        {
            get { return _IsUseCustomizeChecked; }
            // Chooses between the device's maximum rate and the custom value in SetSpeedValue.
            set { SetPropertyValue(ref _IsUseCustomizeChecked, value, () => IsUseCustomizeChecked); }
        }

        /// <summary>
        /// 是否打开速率设置界面
        /// </summary>
        public bool IsOpenSpeedSet
        {
            get { return _IsOpenSpeedSet; }
            // Cleared by Stop, SetSpeedValue on success, the unit editor and clicks outside the
            // editors.
            set { SetPropertyValue(ref _IsOpenSpeedSet, value, () => IsOpenSpeedSet); }
        }

        /// <summary>
        /// 压控器设备型号
        /// </summary>
        public string DeviceCode
        {
            get { return _DeviceCode; }
            set { SetPropertyValue(ref _DeviceCode, value, () => DeviceCode); }
        }

        /// <summary>压控压力框可见性</summary>
        public Visibility PressureVisibility
        {
            get { return _PressureVisibility; }
            // Collapsed while the target edit box is shown; most closing paths set it back to
            // visible.
            set { SetPropertyValue(ref _PressureVisibility, value, () => PressureVisibility); }
        }

        /// <summary>压控器单位可见性</summary>
        public Visibility UnitVisibility
        {
            get { return _UnitVisibility; }
            // Collapsed while the unit picker is shown; SelectUnit and outside clicks restore it.
            set { SetPropertyValue(ref _UnitVisibility, value, () => UnitVisibility); }
        }
        /// <summary>压控器目标值显示精度可选择集合</summary>
        public List<int> ResolutionList
        {
            get { return _ResolutionList; }
            set
            {
                SetPropertyValue(ref _ResolutionList, value, "ResolutionList");
            }
        }

        /// <summary>压控器目标值显示精度</summary>
        public int Resolution
        {
            get { return _Resolution; }
            // Total digit count used by SetValueResolution for both the current and target
            // displays, 6 by default.
            set { SetPropertyValue(ref _Resolution, value, () => Resolution); }
        }



        /// <summary>
        /// 当前压力控制状态背景色
        /// </summary>
        public SolidColorBrush DrainBrush
        {
            get { return _DrainBrush; }
            set
            {
                // DeepSkyBlue while the device reports vent mode, otherwise WhiteSmoke.
                SetPropertyValue(ref _DrainBrush, value, () => DrainBrush);
            }
        }

        public SolidColorBrush MeasureBrush
        {
            get { return _MeasureBrush; }
            set
            {
                // DeepSkyBlue while the device reports measure mode, otherwise WhiteSmoke.
                SetPropertyValue(ref _MeasureBrush, value, () => MeasureBrush);
            }
        }

        public SolidColorBrush ControlBrush
        {
            get { return _ControlBrush; }
            set
            {
                // DeepSkyBlue while the device reports control mode, otherwise WhiteSmoke.
                SetPropertyValue(ref _ControlBrush, value, () => ControlBrush);
            }
        }

        /// <summary>
        /// 是否打开设置界面
        /// </summary>
        public bool IsOpenSetting
        {
            get { return _IsOpenSetting; }
            // Opened by Setting; closed by Stop, by a successful rate change, by the unit editor
            // and by outside clicks.
            set { SetPropertyValue(ref _IsOpenSetting, value, () => IsOpenSetting); }
        }

        #endregion

        public override string View
        {
            get
            {
                return "";
            }
        }
        #endregion
    }
}
