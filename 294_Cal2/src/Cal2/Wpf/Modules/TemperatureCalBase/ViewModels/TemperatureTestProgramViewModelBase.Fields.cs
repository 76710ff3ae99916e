/*
 * Declares the backing state of the abstract temperature test-program view model, with nothing
 * computed at construction beyond initial values. The fields cover run, stop and collection flags,
 * button visibilities, placeholder display strings, chart line collections and brushes,
 * shared-device states, and several separate lock objects. The protected constructor is empty, and
 * the UI visualizer is left for MEF to inject. The only behaviour is a helper that removes the
 * working temperature controller's entry from the singleton task manager's blend-task dictionary.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TCalTaskLog;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.DynamicDataDisplay.Cal2Chart2D.Line;
using Cal2.DynamicDataDisplay.Cal2Chart2D.Point;
using Cal2.Device.Base;
using Cal2.Metro;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.Modules.TemperatureCalBase.CollectionData;
using Cal2.Wpf.Modules.TemperatureCalBase.Helper;
using Cal2.Wpf.Modules.TemperatureCalBase.Views;
using Cal2.Wpf.Modules.BaseData;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Device.Base.Communications;
using Cal2.Wpf.Business.Base;
using Cal2.Windows.Interfaces;

namespace Cal2.Wpf.Modules.TemperatureCalBase.ViewModels
{
    public abstract partial class TemperatureTestProgramViewModelBase : TestProgramViewModelBase, ILockSharingDeviceViewModel
    {
        #region Property

        bool _IsStopCalibration = false;
        bool _EnableManualCollectData = false;
        bool _EnableAutoCollectData = false;
        /// <summary>
        /// These initial visibilities describe the idle screen. Start is Visible. Stop and Collect
        /// Data are Hidden, so they keep their layout space. Stop Collect Data, skip-waiting and
        /// field-test buttons are Collapsed and take no space.
        /// </summary>
        Visibility _StartButtonVisibility = Visibility.Visible;
        Visibility _StopButtonVisibility = Visibility.Hidden;
        Visibility _CollectDataButtonVisibility = Visibility.Hidden;
        Visibility _StopCollectDataButtonVisibility = Visibility.Collapsed;
        Visibility _SkipWaitingTimeVisibility = Visibility.Collapsed;
        Visibility _TemperatureFieldTestButtonVisibility = Visibility.Collapsed;
        Visibility _ConfigChannelVisibility = Visibility.Visible;
        Visibility _SwitchTetsPointVisibility = Visibility.Visible;
        /// <summary>
        /// A private object used only as a lock; because it is never exposed, no outside code can
        /// lock on the same instance.
        /// </summary>
        object _mcrdLock = new object();

        List<double> ControlTemperatureRateList = new List<double>();

        /// <summary>
        /// Stays null until a rate-control thread is assigned, so code touching it must allow for
        /// null.
        /// </summary>
        Thread controlTemperatureRateThread = null;

        List<ConfigurableDevice> initializedDevices = new List<ConfigurableDevice>();

        /// <summary>
        /// DateTime.MinValue stands for no save yet. Any time elapsed since it exceeds every real
        /// interval, so a first elapsed-time comparison would be satisfied.
        /// </summary>
        DateTime lastSaveDate = DateTime.MinValue;

        object logLock = new object();

        /// <summary>
        /// The same "---" placeholder appears in the display strings below, shown until a real
        /// value replaces it.
        /// </summary>
        private string blankContent = "---";

        int switchActionCount = 0;

        #endregion

        /// <summary>
        /// ConcurrentQueue lets any thread enqueue without taking a lock. The lock object and flag
        /// declared beside it are separate from logLock above.
        /// </summary>
        readonly ConcurrentQueue<string> _logQueue = new ConcurrentQueue<string>();
        readonly object _logWriteLock = new object();
        bool _isWritingLogs = false;

        #region Property

        bool _IsShowMonitorPanel = false;

        bool _IsExpandBriefView = false;

        double _BriefViewHeight = double.NaN;

        private bool _IsShowDUTDataPanels = true;

        private bool _IsShowSetPoint = true;

        private bool _IsShowSecondReference = false;

        private bool _EnabledContinueCollection = false;

        /// <summary>
        /// ushort keeps this interval, and the 60-second countdown further down, in the range 0 to
        /// 65535.
        /// </summary>
        ushort _CollectDataFinishedBroadcastInterval = 10;

        private List<Task> _deviceTasks = new List<Task>();

        bool _IsShowWithOriginalData = false;

        ObservableCollection<StandardDeviceTestPanel> _StdTestPanelList = new ObservableCollection<StandardDeviceTestPanel>();

        ObservableCollection<TemperatureDUTTestPanel> _DUTTestPanelList = new ObservableCollection<TemperatureDUTTestPanel>();

        bool _IsRunning = false;

        bool _IsVerifyingChannel = false;

        bool isStoppingTestProgram = false;

        string _CurrentFluctuation = "---";

        /// <summary>
        /// NaN compares false against every number, so any limit check on this value fails until a
        /// real reading is stored.
        /// </summary>
        double _CurrentFluctuationValue = double.NaN;

        string _CurrentFluctuationLimitStr = "---";

        string _CurrentFluctuationLimitTime = "---";

        string _ReallySetTempearture = "---";

        string _CurrentControlDeviation = "---";

        string _CurrentControlDeviationLimitStr = "---";

        bool _IsShowControlDeviationInfo = true;

        bool _RunningOverTemperatureTest = false;

        bool _RunningCooling = false;

        string _CurrentTestItemText = "";

        bool _IsAscCalibration = true;

        bool _IsChangingTripSetPoint = false;

        /// <summary>
        /// -1 lies below every zero-based index, so no point or group counts as selected at start;
        /// the cycle counter starts at 0.
        /// </summary>
        int _PointIndex = -1;

        int _CurrentCycle = 0;

        int _CurrentGroupIndex = -1;

        string _CurrentGroupInfo = "";

        bool _IsShowTestGroupInfo = false;

        bool _IsShowTestItemInfo = false;

        #endregion

        #region Private
        private bool isFirstCollectCJCTemperature = true;


        private Object locker = new Object();

        /// <summary>
        /// These timestamps start at construction time, not at a test start.
        /// controlDeviationOutToleranceTime starts at DateTime.MinValue instead.
        /// </summary>
        DateTime _PointCalDelayBeginTime = DateTime.Now;

        DateTime _BeginHeatPreservationTime = DateTime.Now;
        TimeSpan _HeatPreservationExpandTimeSpan = TimeSpan.Zero;
        DateTime _LastCollectCJCTime = DateTime.Now;
        DateTime controlDeviationOutToleranceTime = DateTime.MinValue;

        #endregion

        #region UUT

        bool _CanManualControlTemperature = true;

        string _CurrentTemperatureValueString = "---";

        string _CoolendTemperatureString = "---";

        /// <summary>
        /// Temperature display starts from the Reference source.
        /// </summary>
        TemperatureDataSource _CurrentTemperatureDataSource = TemperatureDataSource.Reference;

        bool _EnabledDeviceSharingMode = true;

        bool _IsShowSwitchActionDetectionPanel = true;

        ObservableCollection<string> _CollectionTimesBinding = new ObservableCollection<string>();

        /// <summary>
        /// A nullable bool can hold true, false or null; it starts as false rather than null.
        /// </summary>
        bool? _IsOriginalData = false;

        ushort _CollectDataFinishedCountDownSeconds = 60;

        protected bool isAppliedChannelReadingDelay = false;

        #endregion UUT

        #region Manual Collect Data
        bool _IsSaveManualCollectData = false;
        bool _IsShowErrorChart = false;
        bool _IsCanManualCollectData = true;
        /// <summary>
        /// Protected, so derived view models can change the 9- and 5-second countdown lengths.
        /// </summary>
        protected int vitalTipCountDownSecond = 9;
        protected int minorTipCountDownSecond = 5;
        private int _SelectedErrorChartUUTIndex = 1;
        bool _EnabledManualCaptureSwitchAction = false;
        bool _IsDetectingAscSwitchValue = false;
        #endregion

        #region Chart
        string _SetPointLineName = "MLine 1";

        /// <summary>
        /// The default trace window spans 100 on the Y axis and 30 minutes in time. TimeAt is built
        /// from the same 30-minute ticks, which places it 30 minutes after DateTime.MinValue.
        /// </summary>
        Cal2Chart2DPoint _AutoTraceViewSize = new Cal2Chart2DPoint()
        {
            YValue = 100,
            TimeLong = new TimeSpan(0, 30, 0),
            TimeAt = new DateTime(new TimeSpan(0, 30, 0).Ticks)
        };

        Cal2Chart2DLineCollection<Cal2Chart2DLine<Cal2Chart2DPoint>> _Lines = new Cal2Chart2DLineCollection<Cal2Chart2DLine<Cal2Chart2DPoint>>();
        Cal2Chart2DLineCollection<Cal2Chart2DLine<Cal2Chart2DPoint>> _ListViewLines = new Cal2Chart2DLineCollection<Cal2Chart2DLine<Cal2Chart2DPoint>>();

        protected Cal2Chart2DPoint lastPoint = null;
        /// <summary>
        /// The set-point line is red and the balancing line green, both at 0.5 opacity so
        /// underlying data lines stay visible.
        /// </summary>
        protected SolidColorBrush targetSetPointLineBrush = new SolidColorBrush()
        {
            Color = Colors.Red,
            Opacity = 0.5
        };
        SolidColorBrush balancingLineBrush = new SolidColorBrush()
        {
            Color = Colors.Green,
            Opacity = 0.5
        };

        Cal2Chart2DLineCollection<Cal2Chart2DMarkLine<Cal2Chart2DPoint>> _MarkLines = new Cal2Chart2DLineCollection<Cal2Chart2DMarkLine<Cal2Chart2DPoint>>();
        Cal2Chart2DLineCollection<Cal2Chart2DMarkLine<Cal2Chart2DPoint>> _ListViewMarkLines = new Cal2Chart2DLineCollection<Cal2Chart2DMarkLine<Cal2Chart2DPoint>>();

        protected string setValueLineName = "setValueLineName";
        protected string upMarkLineName = "upMarkLineName";
        protected string bottomMarkLineName = "bottomMarkLineName";
        #endregion
        int _TestProgressTabItemHeight = 0;

        bool _IsStartTDAP = false;

        #region Device Switch

        /// <summary>
        /// Every shared-device state in this class, including the channel switch below, starts as
        /// Unknow.
        /// </summary>
        SharingDeviceState _MultimeterState = SharingDeviceState.Unknow;

        SharingDeviceState _MultiChannelTemperatureCollectorState = SharingDeviceState.Unknow;

        #endregion

        #region Temperature Controller

        object _TemperatureControllerLock = new object();

        bool _IsExistAvailableTempController = false;

        int _ControllerDisplayDecimals = 3;

        string _ControllerSetTemperatureValueString = "---";

        string _ControllerMeasureTemperatureValueString = "---";

        private Brush _TemperatureControllerPVForground = Brushes.Black;

        #endregion

        #region Channel Switch

        SharingDeviceState _MultiplexChannelSwitchState = SharingDeviceState.Unknow;

        #endregion

        /// <summary>
        /// MEF fills this import when the part is composed; it is null before composition,
        /// including inside the constructor.
        /// </summary>
        [Import]
        protected IUIVisualizer _uiVisualizer = null;

        bool _IsReadingBoardInfo = false;

        /// <summary>
        /// Protected because the class is abstract; only derived view models construct it, and all
        /// state comes from the field initializers above.
        /// </summary>
        protected TemperatureTestProgramViewModelBase()
        {

        }

        /// <summary>
        /// Removes the entry keyed by the current WorkingTemperatureController from the shared
        /// TemperatureCalTaskManager singleton's BlendTaskDictionary.
        /// </summary>
        private void RemoveWorkingControllerBlendTask()
        {
            TemperatureCalTaskManager.Instance.BlendTaskDictionary.Remove(WorkingTemperatureController);
        }
    }
}
