/*
 * Runs one thermohygrometer calibration task from start to saved records. StartCalibration starts
 * a background worker that loops through the states Controlling, KeepStability,
 * WaitingCollectionDevice and CollectingData, using fluctuation and deviation checks against the
 * task profile. In CollectingData it calls a collect routine, chosen by name through reflection,
 * which fills the reference and DUT panels' collect lists. SaveData then builds one calibration
 * record per DUT, marks test processes finished and saves the task status. Several
 * System.Timers.Timer instances tick countdown properties once a second while the worker polls
 * those values and the shared flags; InitializeTestProgram must run first so commands and panels
 * exist.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Threading;
using System.Reflection;
using System.Timers;
using Cal2.Wpf.Modules.ThermohygrometerCalBase.Domain;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Windows.Mvvm;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase.Humiditys;
using Cal2.Windows.Interfaces;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Thermohygrometer;
using Cal2.DomainModel.Calibration;
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel.Calibration.Profiles.Thermohygrometer.Items;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.MetrologyBase.TechnicalIndicator;
using Cal2.DomainModel;
using Cal2.Wpf.Modules.ThermohygrometerCalBase.ViewModels.Base;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Common;
using Cal2.Wpf.Business.Uncertainty;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Business;
using Cal2.Wpf.Business.Base.DataClass;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase;
using Cal2.DomainModel.Calibration.SetPointData.Thermohygrometer;
using Cal2.Core.Interfaces;

namespace Cal2.Wpf.Modules.ThermohygrometerCalBase.ViewModels.Program
{
    public abstract class ThermohygrometerTestProgramViewModelBase : TestProgramViewModelBase, ISequencedObject
    {
        #region Import
        /// <summary>
        /// Filled by MEF composition through [Import]. EditTask uses it to show the task edit
        /// dialog, so it stays null until the composition container has satisfied this object's
        /// imports.
        /// </summary>
        [Import]
        protected IUIVisualizer _uiVisualizer = null;
        #endregion

        #region Field

        /// <summary>
        /// Interval timer for data collection. The manual process uses it to count elapsed time up
        /// and the auto process to count the wait between readings down. Each use creates a new
        /// instance, and SkipCountDown and StopCalibration stop it and null it.
        /// </summary>
        protected System.Timers.Timer collectionTimerThread;
        /// <summary>
        /// Save countdown timer, started only by the auto process when no DUT needs manual input.
        /// It ticks SaveCollectDataCountdown down to zero, and the worker then saves without
        /// waiting for a click.
        /// </summary>
        protected System.Timers.Timer saveDataCountdownTimerThread;
        /// <summary>
        /// Created each time the worker enters KeepStability. It ticks KeepStabilityCountdown down
        /// once a second, and EndKeepStability stops it and clears the reference.
        /// </summary>
        protected System.Timers.Timer keepStabilityCountdownTimerThread;
        /// <summary>
        /// Worker running SetPointCalibrate. Each StartCalibration overwrites this reference with a
        /// new thread, and StopCalibration aborts whichever thread it currently holds.
        /// </summary>
        private Thread setPointCalibrateThread;

        private OnlineSolutionViewModel _SolutionViewModel;
        private bool _IsRunning;
        private bool _IsCollectingData;
        private bool _IsNeedChannels;
        private bool _IsShowManualCollectButton;
        private bool _CollectCountDown;
        private bool _IsKeepStability;
        private bool _IsAutoCollectFinished;
        private bool _IsFinishedCurrentSetPoint;

        private TestProgramStatusType _ProgramStatus;
        private ThermohygrometerCalTask _CalibrationTask;
        private ThermohygroGeneralCalibrationPoint _CurrentSetPoint;
        private TimeSpan _CollectionTimeSpan = TimeSpan.Zero;
        /// <summary>
        /// Starts at one minute. The auto process resets it to one minute when it will save on its
        /// own, or to zero when it waits for manual input.
        /// </summary>
        private TimeSpan _SaveCollectDataCountdown = new TimeSpan(0, 1, 0);
        private TimeSpan _KeepStabilityCountdown;
        private ThermohygrometerCalItem _CurrentItem;

        private int _SequenceNumber;
        private Temperature _AllowTemperatureFluctuation;
        /// <summary>
        /// Holds the last max-minus-min spread that JudgeFluctuation measured. It keeps its old
        /// value when no temperature collector is attached.
        /// </summary>
        private Temperature _TemperatureFlucation;
        private TimeSpan _TemperatureFluctuationTime = TimeSpan.MinValue;
        private Humidity _AllowHumidityFluctuation;
        private Humidity _HumidityFlucation;
        private TimeSpan _HumidityFluctuationTime = TimeSpan.MinValue;
        private Temperature _AllowTemperatureDeviation;
        private Humidity _AllowHumidityDeviation;

        private TimeSpan _HeatPreservationTimeSpan = TimeSpan.MinValue;
        private DateTime _BeginHeatPreservationTime = DateTime.Now;

        private ObservableCollection<ThermohygrometerDUTTestPanel> _DUTTestPanelList = new ObservableCollection<ThermohygrometerDUTTestPanel>();
        private ThermohygrometerREFTestPanel _REFTestPanel;
        private HygroGaugeTechnicalIndicator _HIndicator;
        private TGaugeTechnicalIndicator _TIndicator;


        /// <summary>
        /// When true, the collect loops skip the fluctuation and deviation checks, so losing
        /// control does not abort collection. Every path that saves data resets it to false
        /// afterwards.
        /// </summary>
        private bool _IsForceCollectData = false;

        /// <summary>
        /// Set by the OK button command and polled by the worker's collect loops, which save data
        /// once it turns true. Each collect routine clears it before it starts waiting.
        /// </summary>
        private bool _IsClickOKButton;
        /// <summary>
        /// Set by ReCollectData. The auto process's wait loops break on it without saving, so the
        /// whole reading cycle repeats.
        /// </summary>
        private bool _IsClickReCollectButton;
        private bool _IsShowDetail = false;

        /// <summary>
        /// Shared lock for the background threads started by ManualCollectReferenceData, so only
        /// one reference read sequence runs at a time even when several rows are clicked.
        /// </summary>
        private object _mcrdLock = new object();
        /// <summary>
        /// Seconds between automatic readings, copied from the profile's CollectInterval when the
        /// auto process starts and again after a task edit.
        /// </summary>
        private int interval = 0;
        #endregion

        #region Const
        /// <summary>
        /// These two strings must exactly match the names of the two public collect methods,
        /// because IndicatorCollectDataProcess looks the method up by name.
        /// </summary>
        protected const string AUTO_COLLECT_DATA_PROCESS_OF_INDICATOR = "AutoCollectDataProcessOfIndicator";
        protected const string MANUAL_COLLECT_DATA_PROCESS_OF_INDICATOR = "ManualCollectDataProcessOfIndicator";
        #endregion

        #region Property
        /// <summary>
        /// The base returns null; subclasses that need a test data type override it.
        /// </summary>
        public virtual Type TestDataReflectionType { get { return null; } }

        /// <summary>
        /// Must name a public, parameterless instance method of the runtime type, because
        /// IndicatorCollectDataProcess invokes it by name. Subclasses override the base empty
        /// string.
        /// </summary>
        public virtual string SinglePointCollectProcessMethodOfIndicator { get { return ""; } }

        public IDelegateCommand StartCalibrationCommand { get; private set; }

        public IDelegateCommand StopCalibrationCommand { get; private set; }

        public IDelegateCommand EditTaskCommand { get; private set; }

        public IDelegateCommand ShowDetailCommand { get; private set; }

        public IDelegateCommand ExtendViewCommand { get; private set; }

        public IDelegateCommand CloseCommand { get; private set; }

        public IDelegateCommand ReCollectDataCommand { get; private set; }

        /// <summary>
        /// Bound to ClickeOkButton; the command name keeps the spelling it has.
        /// </summary>
        public IDelegateCommand ClickeOkButtonCommand { get; private set; }

        public IDelegateCommand ManualCollectReferenceDataCommand { get; private set; }

        public IDelegateCommand SkipCountDownCommand { get; private set; }

        /// <summary>
        /// 联机模块的ViewModel
        /// </summary>
        public OnlineSolutionViewModel SolutionViewModel
        {
            get
            {
                return _SolutionViewModel;
            }
            set
            {
                SetPropertyValue(ref _SolutionViewModel, value, "SolutionViewModel");
            }
        }

        /// <summary>
        /// 是否正在运行中
        /// </summary>
        public bool IsRunning
        {
            get
            {
                return this._IsRunning;
            }
            set
            {
                SetPropertyValue(ref _IsRunning, value, "IsRunning");
            }
        }

        /// <summary>
        /// 是否正在采集周期数据
        /// </summary>
        public bool IsCollectingData
        {
            get
            {
                return this._IsCollectingData;
            }
            set
            {
                SetPropertyValue(ref _IsCollectingData, value, "IsCollectingData");
            }
        }

        /// <summary>
        /// 控制面板中是否需要通道
        /// </summary>
        public bool IsNeedChannels
        {
            get
            {
                return _IsNeedChannels;
            }
            set
            {
                SetPropertyValue(ref _IsNeedChannels, value, "IsNeedChannels");
            }
        }

        /// <summary>
        /// 是否显示手动采集数据按钮
        /// </summary>
        public bool IsShowManualCollectButton
        {
            get
            {
                return _IsShowManualCollectButton;
            }
            set
            {
                SetPropertyValue(ref _IsShowManualCollectButton, value, "IsShowManualCollectButton");
            }
        }

        /// <summary>
        /// 采集数据倒计时中
        /// </summary>
        public bool CollectCountDown
        {
            get
            {
                return this._CollectCountDown;
            }
            set
            {
                SetPropertyValue(ref _CollectCountDown, value, "CollectCountDown");
            }
        }

        /// <summary>
        /// 保温倒计时中
        /// </summary>
        public bool IsKeepStability
        {
            get
            {
                return _IsKeepStability;
            }
            set
            {
                SetPropertyValue(ref _IsKeepStability, value, "IsKeepStability");
            }
        }

        /// <summary>
        /// 自动采集完毕
        /// </summary>
        public bool IsAutoCollectFinished
        {
            get
            {
                return _IsAutoCollectFinished;
            }
            set
            {
                SetPropertyValue(ref _IsAutoCollectFinished, value, "IsAutoCollectFinished");
            }
        }



        /// <summary>
        /// 当期检测点流程是否完成
        /// </summary>
        public bool IsFinishedCurrentSetPoint
        {
            get { return _IsFinishedCurrentSetPoint; }
            // The setter is protected, so outside code can only read it. StartCalibration clears
            // it, and SetPointCalibrate sets it when a point's collection ends without a fall back
            // to Controlling.
            protected set { SetPropertyValue(ref _IsFinishedCurrentSetPoint, value, "IsFinishedCurrentSetPoint"); }
        }

        /// <summary>
        /// 程序运行状态
        /// </summary>
        public TestProgramStatusType ProgramStatus
        {
            get
            {
                return _ProgramStatus;
            }
            set
            {
                SetPropertyValue(ref _ProgramStatus, value, "ProgramStatus");
            }
        }

        /// <summary>
        /// 校准任务
        /// </summary>
        public ThermohygrometerCalTask CalibrationTask
        {
            get
            {
                return _CalibrationTask;
            }
            set
            {
                SetPropertyValue(ref _CalibrationTask, value, "CalibrationTask");
            }
        }

        /// <summary>
        /// 当前检测点
        /// </summary>
        public ThermohygroGeneralCalibrationPoint CurrentSetPoint
        {
            get
            {
                return _CurrentSetPoint;
            }
            set
            {
                SetPropertyValue(ref _CurrentSetPoint, value, "CurrentSetPoint");
            }
        }

        /// <summary>
        /// 周期数据采集计时器
        /// </summary>
        public TimeSpan CollectionTimeSpan
        {
            get
            {
                return this._CollectionTimeSpan;
            }
            set
            {
                SetPropertyValue(ref _CollectionTimeSpan, value, "CollectionTimeSpan");
            }
        }

        /// <summary>
        /// 周期数据保存倒计时计时器
        /// </summary>
        public TimeSpan SaveCollectDataCountdown
        {
            get
            {
                return this._SaveCollectDataCountdown;
            }
            set
            {
                SetPropertyValue(ref _SaveCollectDataCountdown, value, "SaveCollectDataCountdown");
            }
        }

        /// <summary>
        /// 温度、温度、压力达到稳定后开始达到维持时间，到点后自动采集控制面板上的数据
        /// </summary>
        public TimeSpan KeepStabilityCountdown
        {
            // Reset to HeatPreservationTimeSpan at start and whenever stability is lost, then
            // ticked down by the keep-stability timer. For example, a HeatPreservationTime of 5
            // starts it at 00:05:00, which takes 300 ticks to reach zero.
            get { return _KeepStabilityCountdown; }
            set { SetPropertyValue(ref _KeepStabilityCountdown, value, "KeepStabilityCountdown"); }
        }

        public ThermohygrometerCalItem CurrentItem
        {
            get { return _CurrentItem; }
            set { SetPropertyValue(ref _CurrentItem, value, "CurrentItem"); }
        }

        /// <summary>
        /// 序号
        /// </summary>
        public int SequenceNumber
        {
            get
            {
                return _SequenceNumber;
            }
            set
            {
                SetPropertyValue(ref _SequenceNumber, value, "SequenceNumber");
                // BindingIndex is derived from SequenceNumber, so its change is raised here as
                // well.
                RaisePropertyChanged(() => BindingIndex);
            }
        }

        public string BindingIndex
        {
            get
            {
                // Localized task label followed by the number; for SequenceNumber 3 the label text
                // is followed by "3".
                return LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_TASK") + SequenceNumber;
            }
        }


        public virtual bool IsAutoCollectProcess
        {
            // Computed and not stored, so RefreshIsAutoCollectProcessStatus must raise its change
            // when the subclass's method name changes.
            get { return SinglePointCollectProcessMethodOfIndicator == AUTO_COLLECT_DATA_PROCESS_OF_INDICATOR; }
        }


        /// <summary>
        /// 控制温度波动度上限
        /// </summary>
        public Temperature AllowTemperatureFluctuation
        {
            get
            {
                // Built on each read from the profile, using the profile's set-point temperature
                // unit string. JudgeFluctuation builds the measured spread in the same unit, so
                // the comparison needs no conversion.
                return new Temperature(CalibrationTask.CalProfile.TemperatureFluctuation, Selbera.Domain.Unit.Parse(CalibrationTask.CalProfile.SetPointTemperatureUnit));
            }
        }

        /// <summary>
        /// 当前控制温度波动度
        /// </summary>
        public Temperature TemperatureFlucation
        {
            get { return _TemperatureFlucation; }
            set { SetPropertyValue(ref _TemperatureFlucation, value, "TemperatureFlucation"); }
        }

        public TimeSpan TemperatureFluctuationTime
        {
            get
            {
                // The profile stores minutes; a value of 10 asks the temperature collector for the
                // last ten minutes of samples.
                return TimeSpan.FromMinutes(CalibrationTask.CalProfile.TemperatureFluctuationTime);
            }
        }

        /// <summary>
        /// 控制湿度波动度上限
        /// </summary>
        public Humidity AllowHumidityFluctuation
        {
            get
            {
                // Built without a unit argument, unlike the temperature limits, and compared
                // against a spread that is also built without one.
                return new Humidity(CalibrationTask.CalProfile.HumidityFluctuation);
            }
        }

        /// <summary>
        /// 当前控制湿度波动度
        /// </summary>
        public Humidity HumidityFlucation
        {
            get { return _HumidityFlucation; }
            set { SetPropertyValue(ref _HumidityFlucation, value, "HumidityFlucation"); }
        }

        public TimeSpan HumidityFluctuationTime
        {
            get
            {
                return TimeSpan.FromMinutes(CalibrationTask.CalProfile.HumidityFluctuationTime);
            }
        }

        /// <summary>
        /// 最大允许温度偏差
        /// </summary>
        public Temperature AllowTemperatureDeviation
        {
            get
            {
                // JudgeControlDeviation converts the measured temperature deviation into this
                // limit's unit before comparing the absolute values.
                return new Temperature(CalibrationTask.CalProfile.TemperatureControlDeviation, Selbera.Domain.Unit.Parse(CalibrationTask.CalProfile.SetPointTemperatureUnit));
            }
        }

        /// <summary>
        /// 最大允许湿度偏差
        /// </summary>
        public Humidity AllowHumidityDeviation
        {
            get
            {
                return new Humidity(CalibrationTask.CalProfile.HumidityControlDeviation);
            }
        }

        /// <summary> 
        /// 控制温度到位后的保温时间
        /// </summary>
        public TimeSpan HeatPreservationTimeSpan
        {
            get
            {
                // The profile stores minutes; for example, 30 becomes 00:30:00, the starting value
                // of KeepStabilityCountdown.
                return TimeSpan.FromMinutes(CalibrationTask.CalProfile.HeatPreservationTime);
            }
        }

        /// <summary>
        /// 开始保温时间
        /// </summary>
        public DateTime BeginHeatPreservationTime
        {
            get
            {
                return _BeginHeatPreservationTime;
            }
            set
            {
                SetPropertyValue(ref _BeginHeatPreservationTime, value, "BeginHeatPreservationTime");
            }
        }

        /// <summary>
        /// DUT通道列表
        /// </summary>
        public ObservableCollection<ThermohygrometerDUTTestPanel> DUTTestPanelList
        {
            get
            {
                return _DUTTestPanelList;
            }
            set
            {
                SetPropertyValue(ref _DUTTestPanelList, value, "DUTTestPanelList");
            }
        }

        public ThermohygrometerREFTestPanel REFTestPanel
        {
            get { return _REFTestPanel; }
            set
            {
                SetPropertyValue(ref _REFTestPanel, value, "REFTestPanel");
            }
        }

        public HygroGaugeTechnicalIndicator HIndicator
        {
            get { return _HIndicator; }
            set { SetPropertyValue(ref _HIndicator, value, "HIndicator"); }
        }

        public TGaugeTechnicalIndicator TIndicator
        {
            get { return _TIndicator; }
            set { SetPropertyValue(ref _TIndicator, value, "TIndicator"); }
        }

        public bool IsForceCollectData
        {
            get { return _IsForceCollectData; }
            set { SetPropertyValue(ref _IsForceCollectData, value, "IsForceCollectData"); }
        }

        public bool IsClickOKButton
        {
            get { return _IsClickOKButton; }
            set { SetPropertyValue(ref _IsClickOKButton, value, "IsClickOKButton"); }
        }

        public bool IsClickReCollectButton
        {
            get { return _IsClickReCollectButton; }
            set { SetPropertyValue(ref _IsClickReCollectButton, value, "IsClickReCollectButton"); }
        }

        public bool IsShowDetail
        {
            get { return _IsShowDetail; }
            set { SetPropertyValue(ref _IsShowDetail, value, "IsShowDetail"); }
        }
        #endregion

        #region Method
        /// <summary>
        /// Must run before any command is used, since commands are created here. It needs
        /// CalibrationTask and SolutionViewModel to build the panels. A finished task opens as
        /// Finished and any other status as NotStarted.
        /// </summary>
        public override void InitializeTestProgram()
        {
            InitializeCommand();
            InitDUTTestPanel();
            if (CalibrationTask.Status == TemperatureCalTaskStatus.Finished)
            {
                ProgramStatus = TestProgramStatusType.Finished;
            }
            else
            {
                ProgramStatus = TestProgramStatusType.NotStarted;
            }
        }

        private void InitializeCommand()
        {
            // Commands are created here and not in a constructor, so every command property stays
            // null until InitializeTestProgram runs.
            StartCalibrationCommand = new DelegateCommand(StartCalibration);
            StopCalibrationCommand = new DelegateCommand(StopCalibration);
            EditTaskCommand = new DelegateCommand(EditTask);
            ShowDetailCommand = new DelegateCommand(ShowDetail);
            ExtendViewCommand = new DelegateCommand(ExtendView);
            CloseCommand = new DelegateCommand(Close);
            ClickeOkButtonCommand = new DelegateCommand(ClickeOkButton);
            ReCollectDataCommand = new DelegateCommand(ReCollectData);
            // The manual reference read takes the command parameter, the TestCollectionData row
            // that was clicked, so it is wrapped as Action<object>.
            ManualCollectReferenceDataCommand = new DelegateCommand(new Action<object>(ManualCollectReferenceData));
            SkipCountDownCommand = new DelegateCommand(SkipCountDown);
        }

        /// <summary>
        /// Rebuilds one DUT panel per UUT in the task, plus a fresh reference panel. It fills a new
        /// collection and assigns it once, so bindings see a single replacement. EditTask calls it
        /// again after the task changes.
        /// </summary>
        public virtual void InitDUTTestPanel()
        {
            ObservableCollection<ThermohygrometerDUTTestPanel> tempDUTTestPanelList = new ObservableCollection<ThermohygrometerDUTTestPanel>();

            foreach (ThermohygrometerDUTInfo instance in CalibrationTask.UUTList)
            {
                ThermohygrometerDUTTestPanel dutPanel = new ThermohygrometerDUTTestPanel(this, instance, TestDataType.AsFound);
                // Copies the reference display digits from the online solution into each DUT's
                // test data, so DUT and reference values are shown with the same precision.
                dutPanel.TestData.RefHumidityDigits = SolutionViewModel.RefHumidityDigits;
                dutPanel.TestData.RefTemperatureDigits = SolutionViewModel.RefTemperatureDigits;
                //传入进去 方便在对话框里　获取父级View
                dutPanel.MyViewWindow = MyViewWindow;
                tempDUTTestPanelList.Add(dutPanel);
            }

            DUTTestPanelList = tempDUTTestPanelList;


            // Always recreated without a reference device. The reference is set only when the
            // working solution names a default temperature sensor.
            REFTestPanel = new ThermohygrometerREFTestPanel(this, null);
            if ((SolutionViewModel != null) && !string.IsNullOrEmpty(SolutionViewModel.WorkingSolution.DefaultReferenceDewPointMeterID))
            {
                LabDevice instrument = LabDeviceDAO.GetLabDeviceByDeviceID(SolutionViewModel.WorkingSolution.DefaultReferenceDewPointMeterID);
                // This indicator, loaded from the dew point meter's lab device record, supplies
                // the HumidityCorrectionList that GetCorrection searches.
                HIndicator = instrument.TechnicalIndicatorManager.GetHygroGaugeTechnicalIndicator();
            }

            if ((SolutionViewModel != null) && !string.IsNullOrEmpty(SolutionViewModel.WorkingSolution.DefaultReferenceTemperatureSensorID))
            {
                LabDevice instrument = LabDeviceDAO.GetLabDeviceByDeviceID(SolutionViewModel.WorkingSolution.DefaultReferenceTemperatureSensorID);
                // This indicator supplies the temperature CorrectionList that GetCorrection
                // searches. The reference panel needs a channel only when the solution reports a
                // temperature reference sensor.
                TIndicator = instrument.TechnicalIndicatorManager.GetThermometerTechnicalIndicator();
                REFTestPanel.IsNeedConfigChannel = SolutionViewModel.IsTemperatureReferenceSensor;
                REFTestPanel.Reference = instrument;
            }

            // True when any DUT or the reference needs an acquisition channel. SetPointCalibrate
            // then asks the solution for device access before collecting.
            IsNeedChannels = DUTTestPanelList.Any(t => t.IsNeedConfigChannel) || REFTestPanel.IsNeedConfigChannel;
        }

        /// <summary>
        /// When the global setting requires a password, permission is checked against the UUT type
        /// name joined to the task name, and a refusal returns quietly. Without an online solution
        /// it also returns quietly. Otherwise it starts the solution if needed, clears the collect
        /// lists and launches the worker.
        /// </summary>
        public void StartCalibration()
        {
            if (GlobalParam.Instance.ProfileParameterDisplay.IsPasswordRequiredInCalibration)
            {
                if (PermissionHelper.PermissionValidation(CalibrationTask.UUTType.Name + CalibrationTask.TaskName) == false)
                {
                    return;
                }
            }
            // Cleared before the worker starts, so watchers see the new point as not yet finished.
            IsFinishedCurrentSetPoint = false;
            if (SolutionViewModel == null)
                SolutionViewModel = OnlineSolutionsManager.Instance.GetExistedOnlineSolutionViewModel(CalibrationTask.CalProfile.TestSolutionID);
            if (SolutionViewModel == null)
                return;
            // Several tasks can share one solution, so it is started only if it is not already
            // running.
            if (!SolutionViewModel.IsRunning)
                SolutionViewModel.StartCalibration();
            InitializeCollectDataList();
            // Background thread, so it does not keep the process alive when the application exits.
            setPointCalibrateThread = new Thread(SetPointCalibrate);
            setPointCalibrateThread.IsBackground = true;
            setPointCalibrateThread.Name = "setPointCalibrateThread";
            setPointCalibrateThread.Start();
        }

        /// <summary>
        /// Polling state machine for one set point, run on the worker thread. Controlling waits for
        /// stability, KeepStability holds it for the heat preservation time,
        /// WaitingCollectionDevice waits for shared devices, and CollectingData runs the collect
        /// routine. Any other status, such as Stopped or Finished, ends the loop. CurrentSetPoint
        /// must be set first, because both stability checks read its PointType.
        /// </summary>
        public void SetPointCalibrate()
        {
            

            // Each run starts in Controlling with the UI flags reset and the full heat
            // preservation countdown.
            ProgramStatus = TestProgramStatusType.Controlling;
            IsRunning = true;
            IsShowManualCollectButton = true;
            IsCollectingData = false;
            IsKeepStability = false;
            IsClickOKButton = false;
            KeepStabilityCountdown = HeatPreservationTimeSpan;
            while (true)
            {
                // Exceptions inside one pass are caught so the loop can continue. The
                // ThreadAbortException raised by StopCalibration's Abort is caught too, but the
                // runtime raises it again at the end of the catch, so the thread still ends.
                try
                {
                    if (ProgramStatus == TestProgramStatusType.Controlling)
                    {
                        // Both the fluctuation check and the deviation check must pass before the
                        // hold period begins.
                        if (JudgeFluctuation() && JudgeControlDeviation())
                        {
                            ProgramStatus = TestProgramStatusType.KeepStability;
                            BeginHeatPreservationTime = DateTime.Now;//记录开始保温时间

                            // A new timer is created on each entry into KeepStability. Removing
                            // the handler before adding it on the fresh instance leaves exactly
                            // one subscription.
                            keepStabilityCountdownTimerThread = new System.Timers.Timer(1000);
                            keepStabilityCountdownTimerThread.Elapsed -= KeepStabilityCountdownTimerThread_Elapsed;
                            keepStabilityCountdownTimerThread.Elapsed += KeepStabilityCountdownTimerThread_Elapsed;
                            keepStabilityCountdownTimerThread.Start();
                            IsKeepStability = true;
                        }
                    }
                    else if (ProgramStatus == TestProgramStatusType.KeepStability)
                    {
                        if (JudgeFluctuation() && JudgeControlDeviation())
                        {
                            // Collection only starts when the countdown has reached exactly zero
                            // and the chamber is still stable; the timer stops itself at zero.
                            if (KeepStabilityCountdown == TimeSpan.Zero)
                            {
                                // When channels are needed, the shared solution decides whether
                                // this task may use the acquisition devices now; if not, the task
                                // waits in WaitingCollectionDevice.
                                if (IsNeedChannels && SolutionViewModel.CanEnterDataCollection(this) == false)
                                {
                                    ProgramStatus = TestProgramStatusType.WaitingCollectionDevice;
                                }
                                else
                                {
                                    ProgramStatus = TestProgramStatusType.CollectingData;
                                }
                                EndKeepStability();
                            }
                        }
                        else
                        {
                            // Losing stability during the hold restarts it from the full value.
                            // For example, with 02:10 left the countdown returns to
                            // HeatPreservationTimeSpan and the keep-stability timer is stopped.
                            ProgramStatus = TestProgramStatusType.Controlling;
                            EndKeepStability();
                            KeepStabilityCountdown = HeatPreservationTimeSpan;
                        }
                    }
                    else if (ProgramStatus == TestProgramStatusType.WaitingCollectionDevice)
                    {
                        if (SolutionViewModel.CanEnterDataCollection(this))
                        {
                            ProgramStatus = TestProgramStatusType.CollectingData;
                        }
                    }
                    else if (ProgramStatus == TestProgramStatusType.CollectingData)
                    {
                        // While the solution is paused, the loop returns to the top without
                        // changing status, so collection starts once the pause ends.
                        if (SolutionViewModel.IsPausing == true)
                        {
                            continue;
                        }
                        IsCollectingData = true;

                        IsShowDetail = true;
                        SolutionViewModel.IsExpandTaskCard = true;
                        // Runs the subclass's collect routine on this thread. It returns after
                        // saving, which sets WaitingForControl or Finished, or after stability is
                        // lost, which sets Controlling.
                        IndicatorCollectDataProcess();

                        IsCollectingData = false;
                        // Controlling here means control was lost during collection. Collected
                        // data is cleared and the hold countdown restarted, then the loop carries
                        // on. Any other status ends this set point.
                        if (ProgramStatus != TestProgramStatusType.Controlling)
                        {
                            IsFinishedCurrentSetPoint = true;
                            break;
                        }
                        else
                        {
                            ReCollectData();
                            KeepStabilityCountdown = HeatPreservationTimeSpan;
                            IsShowDetail = false;
                        }
                    }
                    else
                    {
                        break;
                    }
                }
                catch (ThreadAbortException) { }
                catch (Exception ex)
                {
                    // Other exceptions are logged, and the loop re-evaluates the same state on its
                    // next pass.
                    Cal2Logger.Instance.Exception(ex);
                }
            }
            
        }

        public void StopCalibration()
        {
            // UI stop: it stops the solution only if this is its sole task, aborts the worker and
            // leaves the status as Stopped, not Finished.
            StopCalibration(true, true, false);
        }

        public void EditTask()
        {
            // Reloads the task from storage by ID, so the dialog edits a fresh copy. The edited
            // task replaces CalibrationTask only when the dialog returns true.
            ThermohygrometerCalTask task = CalibrationTaskDataDAO.GetThermohygrometerCalTaskByID(CalibrationTask.TaskID);
            NewThermohygrometerCalTaskViewModel dialog = new NewThermohygrometerCalTaskViewModel(task, false, SolutionViewModel.IsRunning, false);
            bool? result = _uiVisualizer.ShowDialog("Cal2UINewThermohygrometerCalTaskView", dialog, MyViewWindow);
            if (result.HasValue && result.Value == true)
            {
                CalibrationTask = dialog.Task;
                // A countdown already running in KeepStability is left alone; in any other state
                // it is reset to the possibly edited heat preservation time.
                if (ProgramStatus != TestProgramStatusType.KeepStability)
                {
                    KeepStabilityCountdown = HeatPreservationTimeSpan;
                }
                // Updated here so the next wait between automatic readings uses the edited
                // interval.
                interval = CalibrationTask.CalProfile.CollectInterval;
                if (!SolutionViewModel.IsRunning)
                {
                    SolutionViewModel.EditCalibrationTask();
                }
                // When the dialog allowed modifying the task, the solution's digital DUT list is
                // rebuilt around InitDUTTestPanel: it is called with true before the panels are
                // recreated and with false after.
                if (dialog.CanModifyTask)
                {
                    SolutionViewModel.InializeDigitalDUTPanelList(this, true);
                    InitDUTTestPanel();
                    SolutionViewModel.InializeDigitalDUTPanelList(this, false);
                }
                // Disposed only on the accepted path, after its Task has been taken over.
                dialog.Dispose();
            }
        }

        /// <summary>
        /// 展开/收起详细数据输入面板
        /// </summary>
        public void ShowDetail()
        {
            // Also set directly by the worker, which shows the detail panel at collection start
            // and hides it after saving or on recollect.
            IsShowDetail = !IsShowDetail;
        }

        /// <summary>
        /// 展开能力范围
        /// </summary>
        public void ExtendView()
        {

        }

        /// <summary>
        /// 关闭任务
        /// </summary>
        public void Close()
        {
            // Removal of this task is handed to the shared online solutions manager.
            OnlineSolutionsManager.Instance.CloseThermohygrometerTask(this);
        }

        /// <summary>
        /// Clears the hold flag and stops and drops the keep-stability timer. When no timer exists,
        /// only the flag changes.
        /// </summary>
        public void EndKeepStability()
        {
            IsKeepStability = false;
            if (keepStabilityCountdownTimerThread != null)
            {
                keepStabilityCountdownTimerThread.Stop();
                keepStabilityCountdownTimerThread = null;
            }
        }

        public virtual void ClickeOkButton()
        {
            IsClickOKButton = true;
        }

        /// <summary>
        /// Clears the collected readings on the reference panel and on every DUT panel, then sets
        /// the recollect flag. The auto process's wait loops react to the flag by repeating all
        /// readings. SetPointCalibrate also calls it after control is lost.
        /// </summary>
        public void ReCollectData()
        {
            REFTestPanel.CollectDataList.ClearCollectData();
            foreach (var dutPanel in DUTTestPanelList)
            {
                dutPanel.CollectDataList.ClearCollectData();
            }
            // Stays true until the auto process clears it at the start of its next cycle.
            IsClickReCollectButton = true;
        }

        /// <summary>
        /// StartCalibration calls it before launching the worker, so each run begins with fresh
        /// collect lists on every panel.
        /// </summary>
        public void InitializeCollectDataList()
        {
            REFTestPanel.InitializeCollectDataList();
            foreach (var dutPanel in DUTTestPanelList)
            {
                dutPanel.InitializeCollectDataList();
            }
        }

        /// <summary>
        /// Zeroing the time and clearing CollectCountDown ends the auto process's wait between
        /// readings at once, so the next reading is taken immediately.
        /// </summary>
        public void SkipCountDown()
        {
            if (collectionTimerThread != null)
            {
                collectionTimerThread.Stop();
                collectionTimerThread = null;
            }
            CollectionTimeSpan = TimeSpan.Zero;
            CollectCountDown = false;
        }

        /// <summary>
        /// Calls AssignmentData on the reference collect list and then on each DUT's list.
        /// </summary>
        public void CollectionAssignmentData()
        {
            REFTestPanel.CollectDataList.AssignmentData();
            foreach (var dutPanel in DUTTestPanelList)
            {
                dutPanel.CollectDataList.AssignmentData();
            }
        }

        /// <summary>
        /// stopSoltuion only stops the whole solution when this is its one task.
        /// stopCalibrateThread is false when SaveData calls this from the worker itself, so the
        /// worker does not abort itself. The finally block resets status and flags even if stopping
        /// threw.
        /// </summary>
        public void StopCalibration(bool stopSoltuion, bool stopCalibrateThread, bool isFinished)
        {
            if (stopSoltuion)
            {
                // Stops the solution only when its task list has exactly one entry and that entry
                // is this view model.
                if (SolutionViewModel.TestProgramViewModels.Count == 1 && SolutionViewModel.TestProgramViewModels[0].Equals(this))
                {
                    SolutionViewModel.HandleStopCalibration();
                }
            }
            try
            {
                try
                {
                    if (stopCalibrateThread)
                    {
                        try
                        {
                            if (setPointCalibrateThread != null)
                            {
                                // Abort raises ThreadAbortException inside SetPointCalibrate; this
                                // block never sees the worker's exception, only the reference is
                                // cleared.
                                setPointCalibrateThread.Abort();//杀死
                                setPointCalibrateThread = null;
                            }
                        }
                        catch (ThreadAbortException)
                        {
                        }
                    }

                    try
                    {
                        if (collectionTimerThread != null)
                        {
                            collectionTimerThread.Stop();
                            collectionTimerThread = null;
                        }
                    }
                    catch (ThreadAbortException) { }

                    try
                    {
                        if (saveDataCountdownTimerThread != null)
                        {
                            saveDataCountdownTimerThread.Stop();
                            saveDataCountdownTimerThread = null;
                        }
                    }
                    catch (ThreadAbortException) { }

                    try
                    {
                        if (keepStabilityCountdownTimerThread != null)
                        {
                            keepStabilityCountdownTimerThread.Stop();
                            keepStabilityCountdownTimerThread = null;
                        }
                    }
                    catch (ThreadAbortException) { }
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
            }
            finally
            {
                // A status that is already Finished is never changed; otherwise isFinished chooses
                // between Finished and Stopped.
                if (ProgramStatus != TestProgramStatusType.Finished)
                {
                    if (isFinished)
                        ProgramStatus = TestProgramStatusType.Finished;
                    else
                        ProgramStatus = TestProgramStatusType.Stopped;
                }
                // Cleared on stop, so ContainsSetPoint must assign a point again before the
                // stability checks run next time.
                CurrentSetPoint = null;
                IsRunning = false;
                IsCollectingData = false;
                IsKeepStability = false;
                IsCollectingData = false;
                IsAutoCollectFinished = false;
            }
        }

        /// <summary>
        /// 是否包含指定通用检测点
        /// </summary>
        /// <param name="setPoint"></param>
        /// <returns></returns>
        public bool ContainsSetPoint(ThermohygrometerCalItemType itemType, ThermohygroGeneralCalibrationPoint setPoint, bool isAsc, int groupIndex)
        {
            // Looks up the profile item of the requested type and a point equal to setPoint,
            // compared with ==, whose relevant pass is still open. On a match it sets
            // CurrentSetPoint and CurrentItem as a side effect, which later steps rely on. A
            // missing item or no open match returns false and leaves both properties unchanged.
            ThermohygrometerCalItem calItem = CalibrationTask.CalProfile.TestItems.FirstOrDefault(t => t.Type == itemType);
            if (calItem == null)
            {
                return false;
            }

            ThermohygroGeneralCalibrationPoint targetSetPoint = null;

            // An unfinished point that matches counts as contained. For hysteresis items, process 0
            // is the ascending pass and process 1 the descending. For repeatability, groupIndex
            // starts at 1.
            if (itemType == ThermohygrometerCalItemType.Indicator)
            {
                targetSetPoint = calItem.Points.FirstOrDefault(t => t.IsCalCompleted == false && t == setPoint);
            }
            // This is a separate if, not else if, so for an indicator item the else-if branch below
            // is never reached.
            if (itemType == ThermohygrometerCalItemType.Hysterisis)
            {
                // isAsc picks entry 0 and false picks entry 1, so a point checked with false needs
                // at least two entries in TestProcessList.
                targetSetPoint = calItem.Points.FirstOrDefault(t => t.TestProcessList[isAsc ? 0 : 1].IsFinished == false && t == setPoint);
            }
            else if (itemType == ThermohygrometerCalItemType.Repeatability)
            {
                // groupIndex is 1-based; for groupIndex 3 it checks TestProcessList[2], and the
                // Count > 2 test skips points with fewer groups.
                targetSetPoint = calItem.Points.FirstOrDefault(t => t.TestProcessList.Count > groupIndex - 1 && t.TestProcessList[groupIndex - 1].IsFinished == false && t == setPoint);
            }
            if (targetSetPoint != null)
            {
                CurrentSetPoint = targetSetPoint;
                CurrentItem = calItem;
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// The base always allows entering collection.
        /// </summary>
        public bool CanEnterCollectionStatus()
        {
            return true;
        }

        /// <summary>
        /// Raises the change for the computed IsAutoCollectProcess, which has no setter of its own.
        /// </summary>
        public void RefreshIsAutoCollectProcessStatus()
        {
            RaisePropertyChanged(() => IsAutoCollectProcess);
        }

        /// <summary>
        /// 周期自动采集数据计时器递进1s
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CollectionTimerThread_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Counts up one second per tick, so the manual process shows how long the operator has
            // been collecting.
            CollectionTimeSpan = CollectionTimeSpan.Add(new TimeSpan(0, 0, 1));
        }

        /// <summary>
        /// 周期自动采集数据计时器倒计时1s
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CollectionTimerThread_Elapsed_CountDown(object sender, ElapsedEventArgs e)
        {
            // Counts down once a second. With a 30 second interval it reaches zero after 30 ticks;
            // the next tick stops the timer and clears CollectCountDown, which releases the auto
            // process's wait loop.
            if (CollectionTimeSpan > TimeSpan.Zero)
            {
                CollectionTimeSpan = CollectionTimeSpan.Subtract(new TimeSpan(0, 0, 1));
            }
            else
            {
                if (collectionTimerThread != null)
                    collectionTimerThread.Stop();
                CollectCountDown = false;
            }
        }

        /// <summary>
        /// 周期数据保存倒计时计时器
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SaveDataCountdownTimerThread_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Decrements to zero and then stops its timer. The auto process's wait loop saves once
            // it sees the value at or below zero.
            if (SaveCollectDataCountdown > TimeSpan.Zero)
            {
                SaveCollectDataCountdown = SaveCollectDataCountdown.Subtract(new TimeSpan(0, 0, 1));
            }
            else
            {
                if (saveDataCountdownTimerThread != null)
                    saveDataCountdownTimerThread.Stop();
            }
        }

        /// <summary>
        /// 温度三项满足条件后保温后继续采集面板上的数值计时器
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void KeepStabilityCountdownTimerThread_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Decrements to zero and then stops its timer. SetPointCalibrate moves on only when it
            // sees exactly TimeSpan.Zero.
            if (KeepStabilityCountdown > TimeSpan.Zero)
            {
                KeepStabilityCountdown = KeepStabilityCountdown.Subtract(new TimeSpan(0, 0, 1));
            }
            else
            {
                if (keepStabilityCountdownTimerThread != null)
                    keepStabilityCountdownTimerThread.Stop();
            }
        }

        /// <summary>
        /// 判断是否在波动度支持范围内
        /// </summary>
        /// <returns></returns>
        public bool JudgeFluctuation()
        {
            // Fluctuation is the max minus the min of the collector's samples over the profile
            // window. Samples 25.02, 24.98 and 25.05 give 0.07, which passes a limit of 0.1. An
            // empty window fails at once. Temperature and dew point points need only the
            // temperature check, the other point types need both.
            if (SolutionViewModel.TemperatureCollector != null)
            {
                List<double> datas = SolutionViewModel.TemperatureCollector.GetTimeSpanDatas(TemperatureFluctuationTime);
                if (datas.Count == 0)
                    return false;
                // Built in the profile's set-point unit, the same unit AllowTemperatureFluctuation
                // uses.
                TemperatureFlucation = new Temperature(datas.Max() - datas.Min(), Selbera.Domain.Unit.Parse(CalibrationTask.CalProfile.SetPointTemperatureUnit));
            }

            // The comparison is strict: a spread equal to the limit fails. A null or empty stored
            // spread also fails.
            bool toReturn1 = TemperatureFlucation != null && TemperatureFlucation.IsEmpty() == false && TemperatureFlucation < AllowTemperatureFluctuation;

            if (SolutionViewModel.HumidityCollector != null)
            {
                List<double> datas = SolutionViewModel.HumidityCollector.GetTimeSpanDatas(HumidityFluctuationTime);
                if (datas.Count == 0)
                    return false;
                HumidityFlucation = new Humidity(datas.Max() - datas.Min());
            }

            bool toReturn2 = HumidityFlucation != null && HumidityFlucation.IsEmpty() == false && HumidityFlucation < AllowHumidityFluctuation;

            // Dew point and temperature points are judged on temperature spread alone.
            if (CurrentSetPoint.PointType == ThermohygroCalibrationPointType.DewpointPoint || CurrentSetPoint.PointType == ThermohygroCalibrationPointType.TemperaturePoint)
            {
                return toReturn1;
            }
            else
            {
                return toReturn1 && toReturn2;
            }

        }

        /// <summary>
        /// 判断是否在控制温度偏差支持范围内
        /// </summary>
        /// <returns></returns>
        public bool JudgeControlDeviation()
        {
            // The temperature deviation is converted into the limit's unit and compared by
            // absolute value; a deviation of -0.3 passes a limit of 0.5. The humidity deviation is
            // compared without conversion. A null deviation fails its check.
            bool toReturn1 = SolutionViewModel.CurrentTemperatureDeviation != null && Math.Abs(SolutionViewModel.CurrentTemperatureDeviation.ToUnit(AllowTemperatureDeviation.Unit).Value) < AllowTemperatureDeviation.Value;
            bool toReturn2 = SolutionViewModel.CurrentHumidityDeviation != null && Math.Abs(SolutionViewModel.CurrentHumidityDeviation.Value) < AllowHumidityDeviation.Value;
            // Temperature and dew point points use temperature alone. A single humidity point uses
            // humidity alone only when the profile disables temperature control. Every other case
            // needs both checks.
            if (CurrentSetPoint.PointType == ThermohygroCalibrationPointType.DewpointPoint || CurrentSetPoint.PointType == ThermohygroCalibrationPointType.TemperaturePoint)
                return toReturn1;
            else  if (CurrentSetPoint.PointType == ThermohygroCalibrationPointType.SingleHumidityPoint && CalibrationTask.CalProfile.EnableTemperatureControl == false)
                return toReturn2;
            else
                return toReturn1 && toReturn2;
        }

        /// <summary>
        /// The task counts as finished only if every point of every test item has IsCalCompleted
        /// set. The loops stop at the first incomplete point. An item list with no points counts as
        /// finished. Returns false when saving the task fails, which stops SaveData's chain.
        /// </summary>
        protected bool RefreshCalTaskStatus()
        {

            bool isFinished = true;

            foreach (var temp in CalibrationTask.CalProfile.TestItems)
            {
                foreach (var point in temp.Points)
                {
                    if (!point.IsCalCompleted)
                    {
                        isFinished = false;
                        break;
                    }
                }
                if (isFinished == false)
                {
                    break;
                }
            }
            // Any incomplete point writes the status Calibrating, and the task is saved either
            // way.
            CalibrationTask.Status = isFinished ? TemperatureCalTaskStatus.Finished : TemperatureCalTaskStatus.Calibrating;
            if (!CalibrationTaskDataDAO.SaveThermohygrometerTask(CalibrationTask))
                return false;
            return true;
        }

        /// <summary>
        /// For the current item, it advances every point that shares the current set point's bound
        /// temperature and humidity. Each such point has its first open test process marked
        /// finished; for example, processes [done, open, open] become [done, done, open]. Points
        /// with no open process stay as they are. It always returns true. CurrentItem and
        /// CurrentSetPoint must both be set.
        /// </summary>
        protected bool RefreshCalPointStatus()
        {
            ThermohygrometerCalItem item = CalibrationTask.CalProfile.TestItems.FirstOrDefault(t => t.Type == CurrentItem.Type);
            if (item != null)
            {
                // Matches on the bound temperature and humidity values, so several points with the
                // same binding are all advanced together.
                ThermohygroGeneralCalibrationPoint[] points = item.Points.Where(t => t.BindingCalPointTemperature == CurrentSetPoint.BindingCalPointTemperature && t.BindingHumiditySetPoint == CurrentSetPoint.BindingHumiditySetPoint).ToArray();
                foreach (ThermohygroGeneralCalibrationPoint point in points)
                {
                    // The break after the first open process means each call advances one pass per
                    // point.
                    for (int i = 0; i < point.TestProcessList.Count; i++)
                    {
                        if (point.TestProcessList[i].IsFinished == false)
                        {
                            point.TestProcessList[i].IsFinished = true;
                            break;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// 将当前检测点数据保存至校准记录表
        /// </summary>
        protected bool SaveCurrentPointData()
        {
            // Builds or updates one record per DUT panel and collects the ones that built
            // successfully. Their uncertainty is calculated and all of them are saved together.
            // DUTRecords is then rebuilt from the saved list. successCount only counts the built
            // records.
            int successCount = 0;

            // All records from one save share this batch number, a timestamp down to the second.
            String testBatchNo = DateTime.Now.ToString("yyyyMMddHHmmss");

            //这里只是更改了CalibrationTask.CalProfile中的EnvitonmentTemperatureRange，
            //而且CalibrationTask也以及被更新到任务列表中，
            //所以这里就不更新CalibrationTask了。
            ObservableCollection<CalibrationRecord> list = new ObservableCollection<CalibrationRecord>();
            GlobalDAO.UpdateEnvironmentRangeInfo(CalibrationTask.CalProfile, true);

            foreach (var dutPanel in DUTTestPanelList)
            {
                if (BuildCalibrationRecord(dutPanel, TestDataType.AsFound))
                {
                    dutPanel.CalRecord.TemperatureTaskID = CalibrationTask.TaskID;
                    dutPanel.CalRecord.CalibrationInfo.AuditStatus = null;
                    dutPanel.CalRecord.TestBatchNo = testBatchNo;

                    dutPanel.CalRecord.CalibrationInfo.Remark = dutPanel.CalRemark;

                    list.Add(dutPanel.CalRecord);
                    successCount++;
                }

                // Applied after building, so the record takes the profile's current environment
                // ranges even when its CalibrationInfo was created on an earlier point.
                if (CalibrationTask.CalProfile.IsEnvironmentRange)
                {
                    dutPanel.CalRecord.CalibrationInfo.EnvitonmentTemperatureRange = CalibrationTask.CalProfile.EnvitonmentTemperatureRange;
                    dutPanel.CalRecord.CalibrationInfo.EnvitonmentHumidityRange = CalibrationTask.CalProfile.EnvitonmentHumidityRange;
                    dutPanel.CalRecord.CalibrationInfo.EnvitonmentAtmosphereRange = CalibrationTask.CalProfile.EnvitonmentAtmosphereRange;
                }
            }

            // A global flag chooses the older or the newer uncertainty routine; both run over the
            // whole list before the save.
            if (!GlobalParam.Instance.IsEnableNewUncertaintySystem)
                TemperatureMeasuringUncertaintyBAO.CalculateTestDataUncertainty(list);
            else
                TemperatureMeasuringUncertaintyBAO.AutoCalculateTestDataUncertainty(list);

            // When saving fails, false is returned before DUTRecords is touched, and SaveData
            // skips the status updates.
            if (CalibrationDataBAO.Save(list) == false)
                return false;
            
            // Replaced on each save, so it only holds records from this save.
            CalibrationTask.DUTRecords = new Dictionary<string, CalibrationRecord>();

            foreach (CalibrationRecord record in list)
            {
                // Keeps only records whose UUT belongs to this task. ContainsKey keeps the first
                // record for each UUT ID, so a duplicate does not throw.
                if (CalibrationTask.UUTList.Count(t => t.UUTID == record.UUTInfo.UUTID) > 0
                    && !CalibrationTask.DUTRecords.ContainsKey(record.UUTInfo.UUTID))
                {
                    CalibrationTask.DUTRecords.Add(record.UUTInfo.UUTID, record);
                }
            }
            return true;
        }

        /// <summary>
        /// Reuses the panel's existing record, so later points of the same run are written into one
        /// record. The CalibrationInfo header (dates, devices, standards and environment) is filled
        /// only when it is first created. Test data, calculation, record number, lab and operator
        /// are refreshed on every call. Returns false after showing any exception on the UI thread.
        /// </summary>
        public virtual bool BuildCalibrationRecord(ThermohygrometerDUTTestPanel dutPanel, TestDataType dataType)
        {
            try
            {
                // A new record is created only once per panel; its creation date marks the first
                // point saved.
                if (dutPanel.CalRecord == null)
                {
                    dutPanel.CalRecord = new CalibrationRecord();
                    dutPanel.CalRecord.CreateDate = DateTime.Now;
                    dutPanel.CalRecord.JJGCalibrationMode = false;
                }
                var _CalRecord = dutPanel.CalRecord;
                _CalRecord.DataSource = CalRecordDataSource.TestProgram;
                _CalRecord.UUTConfiguration = CalibrationTask.CalConfiguration;
                _CalRecord.UUTInfo = dutPanel.UUTInfo;


                // Header fields below are set only for a fresh CalibrationInfo, so later edits to
                // the task's verifier date or devices do not reach an existing record here.
                if (_CalRecord.CalibrationInfo == null)
                {
                    _CalRecord.CalibrationInfo = new CalibrationInfo();
                    _CalRecord.CalibrationInfo.CalibrationResult = CalibrationRecordTestItemStatus.InCalibration;

                    GlobalDAO.SetCalibrationDefaultValue(_CalRecord.CalibrationInfo, CalibrationTask.CalConfiguration);
                    _CalRecord.CalibrationInfo.IsCycleCal = _CalRecord.UUTInfo.IsCycleCal;
                    _CalRecord.CalibrationInfo.CalIntervalValue = _CalRecord.UUTInfo.CalInterval;
                    _CalRecord.CalibrationInfo.CalIntervalDateType = _CalRecord.UUTInfo.CalIntervalDateType.ID;

                    _CalRecord.CalibrationInfo.Verifier = CalibrationTask.Verifier;
                    _CalRecord.CalibrationInfo.CalibrationDate = CalibrationTask.CalDate.Value;

                    // Years before 1900 are treated as no calibration date and replaced with the
                    // current time.
                    if (_CalRecord.CalibrationInfo.CalibrationDate.Year < 1900)
                        _CalRecord.CalibrationInfo.CalibrationDate = DateTime.Now;

                    // A due date is computed only when both the interval type and the interval
                    // value are present.
                    if (_CalRecord.CalibrationInfo.CalIntervalDateTypeObject != null && _CalRecord.CalibrationInfo.CalIntervalValue != null)
                    {
                        _CalRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(_CalRecord.CalibrationInfo.CalibrationDate, _CalRecord.CalibrationInfo.CalIntervalValue.Value, _CalRecord.CalibrationInfo.CalIntervalDateTypeObject);
                    }

                    _CalRecord.CalibrationInfo.InstallPerson = "";
                    _CalRecord.CalibrationInfo.InstallDate = null;
                    _CalRecord.CalibrationInfo.VerificationDate = null;
                    _CalRecord.CalibrationInfo.ReceivedDate = _CalRecord.UUTInfo.UUT != null ? _CalRecord.UUTInfo.UUT.ReceiveDate : _CalRecord.UUTInfo.ReceivedDate;

                    _CalRecord.CalibrationInfo.CertificateNo = "";
                    _CalRecord.CalibrationInfo.Auditor = "";

                    // An Unknow business type is recorded as Verification; any other type is
                    // copied as it is.
                    _CalRecord.CalibrationInfo.BusinessType = CalibrationTask.BusinessType == Cal2.DomainModel.TestConfiguration.BusinessType.Unknow ? Cal2.DomainModel.TestConfiguration.BusinessType.Verification : CalibrationTask.BusinessType;
                    _CalRecord.CalibrationInfo.TestSolutionCode = CalibrationTask.CalProfile.SubscribedTestSolution.Code;
                    _CalRecord.CalibrationInfo.TestSolutionName = CalibrationTask.CalProfile.SubscribedTestSolution.Name;

                    _CalRecord.CalibrationInfo.Temperature = CalibrationTask.CalProfile.Temperature;
                    _CalRecord.CalibrationInfo.TemperatureUnit = CalibrationTask.CalProfile.TemperatureUnit;
                    _CalRecord.CalibrationInfo.Humidity = CalibrationTask.CalProfile.Humidity;

                    _CalRecord.CalibrationInfo.Atmosphere = CalibrationTask.CalProfile.AtmosphereValue;
                    _CalRecord.CalibrationInfo.AtmosphereUnit = CalibrationTask.CalProfile.AtmosphereUnit;
                    _CalRecord.CalibrationInfo.EnvitonmentTemperatureRange = CalibrationTask.CalProfile.EnvitonmentTemperatureRange;
                    _CalRecord.CalibrationInfo.EnvitonmentHumidityRange = CalibrationTask.CalProfile.EnvitonmentHumidityRange;
                    _CalRecord.CalibrationInfo.EnvitonmentAtmosphereRange = CalibrationTask.CalProfile.EnvitonmentAtmosphereRange;

                    _CalRecord.CalibrationInfo.IsEnvironmentRange = CalibrationTask.CalProfile.IsEnvironmentRange;

                    _CalRecord.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>();
                    if (!string.IsNullOrEmpty(SolutionViewModel.WorkingSolution.DefaultReferenceTemperatureSensorID))
                    {
                        LabDevice temperatureSensor = LabDeviceDAO.GetLabDeviceByDeviceID(SolutionViewModel.WorkingSolution.DefaultReferenceTemperatureSensorID);
                        if (temperatureSensor != null)
                            _CalRecord.CalibrationInfo.CalibrationDeviceList.Add(temperatureSensor);
                    }
                    if (!string.IsNullOrEmpty(SolutionViewModel.WorkingSolution.DefaultReferenceDewPointMeterID))
                    {
                        // When the dew point meter is the same device as the temperature sensor,
                        // it is added only once.
                        if (SolutionViewModel.WorkingSolution.DefaultReferenceDewPointMeterID != SolutionViewModel.WorkingSolution.DefaultReferenceTemperatureSensorID)
                        {
                            LabDevice hygrometer = LabDeviceDAO.GetLabDeviceByDeviceID(SolutionViewModel.WorkingSolution.DefaultReferenceDewPointMeterID);
                            if (hygrometer != null)
                                _CalRecord.CalibrationInfo.CalibrationDeviceList.Add(hygrometer);
                        }
                    }
                    // Extra reference devices in use by the solution are appended; IDs that
                    // resolve to no lab device are skipped.
                    if (SolutionViewModel.UsingReferenceIDs != null && SolutionViewModel.UsingReferenceIDs.Count > 0)
                    {
                        foreach (string deviceID in SolutionViewModel.UsingReferenceIDs)
                        {
                            LabDevice device = LabDeviceDAO.GetLabDeviceByDeviceID(deviceID);
                            if (device != null)
                                _CalRecord.CalibrationInfo.CalibrationDeviceList.Add(device);
                        }
                    }

                    _CalRecord.CalibrationInfo.MeasurementStandarList = new ObservableCollection<MeasurementStandardInfo>();
                    foreach (string measurementStandardInfoID in SolutionViewModel.WorkingSolution.UsingMeasurementStandardInfos)
                    {
                        MeasurementStandardInfo measurementStandarInfo = MeasurementStandarDAO.GetMeasurementStandarInfoByID(measurementStandardInfoID);
                        _CalRecord.CalibrationInfo.MeasurementStandarList.Add(measurementStandarInfo);
                    }
                }

                // Refreshed on every build: the configured items are filtered to those whose
                // service condition ID matches the UUT's.
                if (CalibrationTask.CalConfiguration.CalibrationItemList != null)
                {
                    _CalRecord.CalibrationInfo.CalibrationItemConfig = new ObservableCollection<CalibrationItem>(CalibrationTask.CalConfiguration.CalibrationItemList.Where(t => t.ServiceCondition.ID == _CalRecord.UUTInfo.ServiceCondition.ID));
                }

                // Subclasses copy the current set point's collected data into the record's test
                // data before the calculation runs.
                WriteCurrentSetPointDataToTestData(dutPanel, dataType);

                // Calculation failures are only logged, so the record is still returned as built
                // and saved.
                try
                {
                    CalibrationRecordCalculateHelper.CalculateThermohygrometerRecord(_CalRecord);
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }

                SnHelper.SetRecordNoForManualNewRecord(_CalRecord);

                _CalRecord.CalibrationInfo.LabInfo = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);
                if (_CalRecord.CalibrationInfo.LabInfo != null)
                    _CalRecord.CalibrationInfo.LabInfo.CalPlace = CalibrationTask.CalProfile.CalPlace;
                _CalRecord.CalibrationInfo.ImportIndustryNorms(CalibrationTask.CalConfiguration.IndustryNorms);

                // When the global setting allows it, a UUT that is not cycle calibrated gets no
                // due date and no interval. A null IsCycleCal counts as false.
                if (GlobalParam.Instance.AllowNotCalculateCalibrationCycle)
                {
                    if (!_CalRecord.UUTInfo.IsCycleCal.GetValueOrDefault())
                    {
                        _CalRecord.CalibrationInfo.DueDate = null;
                        _CalRecord.CalibrationInfo.CalIntervalDateTypeObject = CalibrationIntervalDateType.None;
                        _CalRecord.CalibrationInfo.CalIntervalValue = null;
                    }
                }

                _CalRecord.UpdateDate = DateTime.Now;
                _CalRecord.Operator = GlobalParam.Instance.LoginUser.UserName;
                // The verifier is written again on every build, so it follows task edits even
                // though the header is not rebuilt.
                _CalRecord.CalibrationInfo.Verifier = CalibrationTask.Verifier;

                return true;
            }
            catch (Exception ex)
            {
                // The builder runs on the worker thread, so the exception is handed to the
                // dispatcher to be shown on the UI thread.
                DispatcherInvoke(new Action(() =>
                {
                    ExceptionHelper.HandleException(ex);
                }));
                return false;
            }
        }

        /// <summary>
        /// The base writes nothing; subclasses decide which points receive the panel data.
        /// </summary>
        public virtual void WriteCurrentSetPointDataToTestData(ThermohygrometerDUTTestPanel dutPanel, TestDataType dataType)
        {
            
        }

        /// <summary>
        /// Copies the i-th collected reading of the DUT panel and of the reference panel into index
        /// i of each point's arrays. Each array must have at least as many entries as the DUT list,
        /// and the reference list must be at least as long. Electrical mode takes the DUT's
        /// electrical values. Afterwards a standard correction is derived from the averaged
        /// standard readings. Null points are skipped.
        /// </summary>
        public void WritePointsToTestData(ThermohygrometerSetPointData[] points, ThermohygrometerDUTTestPanel dutPanel, bool isElectrical = false)
        {
            foreach (var point in points)
            {
                if (point != null)
                {
                    // With five collected rows, indices 0 to 4 of the time, UUT and standard
                    // arrays are written, and any further entries are left as they were.
                    for (int i = 0; i < dutPanel.CollectDataList.Count; i++)
                    {
                        point.DataCollectionTimes[i] = dutPanel.CollectDataList[i].CollectionTime;
                        if (isElectrical)
                        {
                            if (point.PointType == ThermohygroCalibrationPointType.HumidityPoint)
                            {
                                point.UUTReadingValues[i].TemperatureValue.Value = dutPanel.CollectDataList[i].TemperatureElectricalValue.Value;
                                point.UUTReadingValues[i].HumidityValue.Value = dutPanel.CollectDataList[i].HumidityElectricalValue.Value;

                                point.StandardReadingValues[i].TemperatureValue.Value = REFTestPanel.CollectDataList[i].TemperatureValue.Value;
                                point.StandardReadingValues[i].HumidityValue.Value = REFTestPanel.CollectDataList[i].HumidityValue.Value;

                                if (REFTestPanel.CollectDataList[i].DewPointTemperature != null)
                                    point.StandardReadingValues[i].DewPointTemperature.Value = REFTestPanel.CollectDataList[i].DewPointTemperature.Value;
                            }
                            if (point.PointType == ThermohygroCalibrationPointType.SingleHumidityPoint)
                            {
                                point.UUTReadingValues[i].HumidityValue.Value = dutPanel.CollectDataList[i].HumidityElectricalValue.Value;
                                point.StandardReadingValues[i].HumidityValue.Value = REFTestPanel.CollectDataList[i].HumidityValue.Value;
                            }
                            if (point.PointType == ThermohygroCalibrationPointType.TemperaturePoint)
                            {
                                point.UUTReadingValues[i].TemperatureValue.Value = dutPanel.CollectDataList[i].TemperatureElectricalValue.Value;
                                point.StandardReadingValues[i].TemperatureValue.Value = REFTestPanel.CollectDataList[i].TemperatureValue.Value;
                            }

                        }
                        else
                        {
                            if (point.PointType == ThermohygroCalibrationPointType.TemperaturePoint || point.PointType == ThermohygroCalibrationPointType.HumidityPoint)
                            {
                                point.UUTReadingValues[i].TemperatureValue.Value = dutPanel.CollectDataList[i].TemperatureValue.Value;
                                point.StandardReadingValues[i].TemperatureValue.Value = REFTestPanel.CollectDataList[i].TemperatureValue.Value;
                            }
                            if (point.PointType == ThermohygroCalibrationPointType.DewpointPoint)
                            {
                                point.UUTReadingValues[i].DewPointTemperature.Value = dutPanel.CollectDataList[i].DewPointTemperature.Value;
                                point.StandardReadingValues[i].DewPointTemperature.Value = REFTestPanel.CollectDataList[i].DewPointTemperature.Value;
                            }
                            if (point.PointType == ThermohygroCalibrationPointType.SingleHumidityPoint || point.PointType == ThermohygroCalibrationPointType.HumidityPoint)
                            {
                                point.UUTReadingValues[i].HumidityValue.Value = dutPanel.CollectDataList[i].HumidityValue.Value;
                                point.StandardReadingValues[i].HumidityValue.Value = REFTestPanel.CollectDataList[i].HumidityValue.Value;
                                if (point.PointType == ThermohygroCalibrationPointType.HumidityPoint)
                                {
                                    if (REFTestPanel.CollectDataList[i].DewPointTemperature != null)
                                        point.StandardReadingValues[i].DewPointTemperature.Value = REFTestPanel.CollectDataList[i].DewPointTemperature.Value;
                                }
                            }
                        }
                    }
                }
                // Temperature and humidity points get a temperature correction; only humidity
                // points also get a humidity correction.
                if (point != null && (point.PointType == ThermohygroCalibrationPointType.TemperaturePoint || point.PointType == ThermohygroCalibrationPointType.HumidityPoint))
                {
                    // Averages all standard readings of the point in the unit of the first
                    // reference reading. Readings 20.01, 20.03 and 19.99 average to 20.01, and the
                    // correction is taken from the range containing that value.
                    Temperature temp = new Temperature(point.StandardReadingValues.Select(t => t.TemperatureValue.Value).Average(), REFTestPanel.CollectDataList[0].TemperatureValue.Unit);
                    point.StandardCorrectionValue.TemperatureValue.Value = GetCorrection(temp).Value;
                }
                if (point != null && point.PointType == ThermohygroCalibrationPointType.HumidityPoint)
                {
                    Humidity temp = new Humidity(point.StandardReadingValues.Select(t => t.HumidityValue.Value).Average(), REFTestPanel.CollectDataList[0].HumidityValue.Unit);
                    point.StandardCorrectionValue.HumidityValue.Value = GetCorrection(temp).Value;
                }
            }
        }

        /// <summary>
        /// Runs on the worker at the end of a collect routine. The sharing device is unlocked first
        /// so other tasks can collect. The three steps run in order and stop at the first failure.
        /// A completed task ends as Finished; anything else becomes WaitingForControl, which ends
        /// SetPointCalibrate's loop for this point.
        /// </summary>
        public virtual void SaveData()
        {
            // Unlocked before saving, so the shared acquisition devices are freed even when saving
            // fails.
            SolutionViewModel.UnlockSharingDevice();
            IsCollectingData = false;

            // The && chain means a failed record save skips both status updates.
            if (SaveCurrentPointData() && RefreshCalPointStatus() && RefreshCalTaskStatus())
            {
                if (CalibrationTask.Status == TemperatureCalTaskStatus.Finished)
                {
                    StopCalibration(false, false, true);
                    ProgramStatus = TestProgramStatusType.Finished;
                }
            }
            // Covers both the normal path and the failure path: unless the task finished, the
            // status becomes WaitingForControl.
            if (ProgramStatus != TestProgramStatusType.Finished)
            {
                ProgramStatus = TestProgramStatusType.WaitingForControl;
            }

            IsShowDetail = false;

        }

        /// <summary>
        /// Reads through the solution found by the profile's solution ID, not through
        /// SolutionViewModel, and returns Temperature.Empty when none exists. The two methods below
        /// follow the same pattern.
        /// </summary>
        protected virtual Temperature ReadREFTemperatureValue()
        {
            OnlineSolutionViewModel temperatureSolutionViewModel = OnlineSolutionsManager.Instance.GetExistedOnlineSolutionViewModel(CalibrationTask.CalProfile.TestSolutionID);
            if (temperatureSolutionViewModel == null)
                return Temperature.Empty;
            else
                return temperatureSolutionViewModel.ReadREFTemperatureValue();
        }

        protected virtual Humidity ReadREFHumidityValue()
        {
            OnlineSolutionViewModel temperatureSolutionViewModel = OnlineSolutionsManager.Instance.GetExistedOnlineSolutionViewModel(CalibrationTask.CalProfile.TestSolutionID);
            if (temperatureSolutionViewModel == null)
                return Humidity.Empty;
            else
                return temperatureSolutionViewModel.ReadREFHumidityValue();
        }

        protected virtual Temperature ReadDewPointTemperature()
        {
            OnlineSolutionViewModel temperatureSolutionViewModel = OnlineSolutionsManager.Instance.GetExistedOnlineSolutionViewModel(CalibrationTask.CalProfile.TestSolutionID);
            if (temperatureSolutionViewModel == null)
                return Temperature.Empty;
            else
                return temperatureSolutionViewModel.ReadREFDewpointValue();
        }

        /// <summary>
        /// Starts from a zero correction in the reference's unit, and a NaN value keeps that zero.
        /// The first correction range containing the value wins. With ranges [0,50] at 0.02 and
        /// [50,100] at 0.05, a reading of 20.01 gives 0.02.
        /// </summary>
        protected PhysicalQuantity GetCorrection(PhysicalQuantity referenceValue)
        {
            PhysicalQuantity correction = new PhysicalQuantity(0, referenceValue.Unit);
            if (double.IsNaN(referenceValue.Value) == false)
            {
                if (referenceValue is Temperature && TIndicator != null && TIndicator.CorrectionList != null)
                {
                    foreach (CorrectionBase c in TIndicator.CorrectionList)
                    {
                        if (c.Range.Contains(referenceValue))
                        {
                            // Temperature corrections are converted with ToOtherUnit_Span into the
                            // reference's unit, while humidity corrections are used as stored.
                            correction = c.CorrectionValue.ToOtherUnit_Span(referenceValue.Unit);
                            break;
                        }
                    }
                }
                else if (referenceValue is Humidity && HIndicator != null && HIndicator.HumidityCorrectionList != null)
                {
                    foreach (CorrectionBase c in HIndicator.HumidityCorrectionList)
                    {
                        if (c.Range.Contains(referenceValue))
                        {
                            correction = c.CorrectionValue;
                            break;
                        }
                    }
                }
            }
            return correction;
        }


        /// <summary>
        /// 采集数据方法
        /// </summary>
        public virtual void IndicatorCollectDataProcess()
        {
            // Invokes the method named by SinglePointCollectProcessMethodOfIndicator on the
            // runtime type, on the calling worker thread. Exceptions thrown by the target arrive
            // wrapped in TargetInvocationException and are logged by SetPointCalibrate's catch.
            this.GetType().InvokeMember(SinglePointCollectProcessMethodOfIndicator, BindingFlags.InvokeMethod, null, this, null);
        }

        /// <summary>
        /// 手动采集数据方法
        /// </summary>
        public void ManualCollectDataProcessOfIndicator()
        {
            // The manual routine shows elapsed time and turns the signal light on, then polls
            // until stability is lost, which sets Controlling, or OK is clicked, which saves. The
            // loop has no sleep except while paused.
            CollectionTimeSpan = TimeSpan.Zero;
            if (collectionTimerThread != null)
            {
                collectionTimerThread.Stop();
                // The handler is detached from the old timer before it is replaced, so two timers
                // do not both advance CollectionTimeSpan.
                collectionTimerThread.Elapsed -= CollectionTimerThread_Elapsed;
            }
            collectionTimerThread = new System.Timers.Timer(1000);
            collectionTimerThread.Elapsed += CollectionTimerThread_Elapsed;
            collectionTimerThread.Start();

            // The light is used only when the working generator's comm instance implements ILight;
            // any null link in the chain means no light.
            ILight light = SolutionViewModel?.WorkingGenerator?.CommInstance as ILight;

            if (light == null)
                ;
            else
                light.SetLightState(true);

            // Cleared before polling, so a click left over from an earlier point does not trigger
            // an immediate save.
            IsClickOKButton = false;
            while (true)
            {
                // Unless collection is forced, leaving the fluctuation or deviation limits stops
                // the timer and light and returns Controlling to SetPointCalibrate.
                if (IsForceCollectData == false)
                {
                    if (JudgeFluctuation() == false || JudgeControlDeviation() == false)
                    {
                        ProgramStatus = TestProgramStatusType.Controlling;

                        if (collectionTimerThread != null)
                        {
                            collectionTimerThread.Stop();
                            collectionTimerThread = null;
                        }

                        if (light == null)
                            ;
                        else
                            light.SetLightState(false);

                        break;
                    }
                }

                // Polled flag set by the OK command, which runs on another thread.
                if (IsClickOKButton == true)
                {
                    try
                    {
                        if (collectionTimerThread != null)
                        {
                            collectionTimerThread.Stop();
                            collectionTimerThread = null;
                        }
                    }
                    catch { }

                    // While paused, the save is put off and retried every 100 ms; IsClickOKButton
                    // stays true, so the save happens right after the pause ends.
                    if (SolutionViewModel.IsPausing)
                    {
                        Thread.Sleep(100);
                        continue;
                    }
                                  
                    SaveData();
                    IsForceCollectData = false;

                    if (light == null)
                        ;
                    else
                        light.SetLightState(false);
                    
                    break;
                }
            }
        }

        /// <summary>
        /// 自动采集数据方法
        /// </summary>
        public void AutoCollectDataProcessOfIndicator()
        {
            // Takes ReadingTimes readings. The first is immediate and each later one waits a
            // countdown of interval seconds. With 3 readings and a 30 second interval, it reads at
            // once, waits about 30 s, reads, waits, and reads again. It then waits for OK or an
            // automatic save. A recollect repeats everything, while a loss of control or a stop
            // returns at once.
            int readingTimes = CalibrationTask.CalProfile.ReadingTimes;
            interval = CalibrationTask.CalProfile.CollectInterval;
            bool isSuccessfulCollect;
            do
            {
                IsShowManualCollectButton = false;
                CollectCountDown = false;
                IsAutoCollectFinished = false;
                IsClickOKButton = false;
                IsClickReCollectButton = false;
                isSuccessfulCollect = false;

                // A save countdown left from a previous cycle is stopped, so it cannot reach zero
                // during the new readings.
                if (saveDataCountdownTimerThread != null)
                {
                    saveDataCountdownTimerThread.Stop();
                    saveDataCountdownTimerThread = null;
                }

                // The reading index i is passed to the solution, so each reading lands in row i of
                // the collect lists.
                for (int i = 0; i < readingTimes; i++)
                {
                    //直到正确控制住数值进入采集数据状态之前校准面板保持手动输入状态
                    //之所以放到这里是为了倒计时结束后有一个判断是否正在控制数值的过程，
                    //在满足控制条件的前提下再进行下一步倒计时
                    //假设有5个49点，如果前1到2个点蹩住了控制不住的状态，倒计时不会跑导致一直误认为在采集数据，
                    //导致所有的错误发生（例如20万的误差）
                    if (i != 0)
                    {
                        CollectCountDown = true;
                        CollectionTimeSpan = new TimeSpan(0, 0, interval);
                        if (collectionTimerThread != null)
                        {
                            collectionTimerThread.Stop();
                            collectionTimerThread.Elapsed -= CollectionTimerThread_Elapsed_CountDown;
                        }
                        collectionTimerThread = new System.Timers.Timer(1000);
                        collectionTimerThread.Elapsed += CollectionTimerThread_Elapsed_CountDown;
                        collectionTimerThread.Start();
                        // SkipCountDown clears CollectCountDown, which ends this wait early; a
                        // pause keeps the loop waiting even after the countdown ends.
                        while (CollectCountDown || SolutionViewModel.IsPausing)  //等到倒计时结束
                        {
                            if (IsForceCollectData == false)  //是否强制采集数据
                            {
                                if (JudgeFluctuation() == false || JudgeControlDeviation() == false)
                                {
                                    ProgramStatus = TestProgramStatusType.Controlling;
                                    return;
                                }
                            }
                            if (!IsRunning)  //如果任务停止之，则停止采集数据
                                return;
                        }
                    }

                    // Set to false when electrical collection ran for this reading, and then
                    // passed to the digital collection call.
                    bool noElectricTips = true;

                    if (DUTTestPanelList.Any(t => t.IsShowElectricalValue))
                    {
                        SolutionViewModel.AutoCollectionOneCycleElectricData(this, i);
                        noElectricTips = false;
                    }

                    // Digital values are collected only if at least one DUT panel collects
                    // automatically.
                    if (DUTTestPanelList.Any(t => t.IsAutoCollectData))
                    {
                        SolutionViewModel.AutoCollectionOneCycleDigitalData(this, i, noElectricTips);
                    }
                }

                // Readings are done; this flag stays true until the next cycle or until
                // StopCalibration.
                IsAutoCollectFinished = true;

                // A DUT that neither collects automatically nor shows electrical values has to be
                // entered by hand, so saving then waits for an explicit OK.
                bool haveManualInput = DUTTestPanelList.Any(t => t.IsAutoCollectData == false && t.IsShowElectricalValue == false);
                if (haveManualInput)
                {
                    // Shown as zero because no automatic save happens while manual input is
                    // pending.
                    SaveCollectDataCountdown = new TimeSpan(0, 0, 0);
                    while (true)
                    {
                        if (SolutionViewModel.IsPausing)
                        {
                            Thread.Sleep(100);
                            continue;
                        }

                        // A recollect leaves without saving, so isSuccessfulCollect stays false
                        // and the outer loop repeats all readings.
                        if (IsClickReCollectButton)
                            break;
                        if (IsForceCollectData == false)
                        {
                            if (JudgeFluctuation() == false || JudgeControlDeviation() == false)
                            {
                                ProgramStatus = TestProgramStatusType.Controlling;
                                return;
                            }
                        }
                        if (IsClickOKButton == true)
                        {
                            SaveData();  //保存采集好的数据至数据库
                            IsForceCollectData = false;
                            isSuccessfulCollect = true;
                            break;
                        }
                    }
                }
                else
                {
                    // With no manual input, the data is saved after one minute even without a
                    // click.
                    SaveCollectDataCountdown = new TimeSpan(0, 1, 0);

                    saveDataCountdownTimerThread = new System.Timers.Timer(1000);
                    saveDataCountdownTimerThread.Elapsed += SaveDataCountdownTimerThread_Elapsed;
                    saveDataCountdownTimerThread.Start();

                    while (true)
                    {
                        if (SolutionViewModel.IsPausing)
                        {
                            Thread.Sleep(100);
                            continue;
                        }

                        if (IsClickReCollectButton)
                            break;
                        // If nobody clicks, the countdown runs 60 ticks to zero and the data is
                        // saved automatically; an OK click saves at once.
                        if (IsClickOKButton == true || SaveCollectDataCountdown <= TimeSpan.Zero)
                        {
                            SaveCollectDataCountdown = TimeSpan.Zero;
                            try
                            {
                                if (saveDataCountdownTimerThread != null)
                                {
                                    saveDataCountdownTimerThread.Stop();
                                    saveDataCountdownTimerThread = null;
                                }
                            }
                            catch { }
                            SaveData();
                            IsForceCollectData = false;
                            isSuccessfulCollect = true;
                            break;
                        }
                    }
                }
                // Only a successful save leaves the outer loop; a recollect starts the reading
                // cycle again.
                if (isSuccessfulCollect)
                    break;
            } while (true);
        }

        /// <summary>
        /// 手动采集参考读数
        /// </summary>
        /// <param name="obj"></param>
        public virtual void ManualCollectReferenceData(object obj)
        {
            // Rows that are already collecting are ignored, so a double click does not start two
            // reads for the same row. The reads run on a background thread, and IsCollecting is
            // cleared through the dispatcher in the finally block, even after a failure.
            var collectionData = obj as TestCollectionData;
            if (collectionData == null || collectionData.IsCollecting == true)
                return;
            collectionData.IsCollecting = true;

            // One thread is started per click; the shared lock makes them run their reads one
            // after another.
            Thread thread = new Thread(new ThreadStart(() =>
            {
                try
                {
                    lock (_mcrdLock)
                    {
                        collectionData.TemperatureValueString = string.Empty;
                        collectionData.HumidityValueString = string.Empty;
                        collectionData.TemperatureValue = ReadREFTemperatureValue();
                        collectionData.HumidityValue = ReadREFHumidityValue();
                        collectionData.DewPointTemperature = ReadDewPointTemperature();

                        // For the dew point meter UUT type, the humidity just read is replaced
                        // with the solution's ReferenceHumidity.
                        if (SolutionViewModel.CurrentUUTType.UUTTypeID == UUTTypeConstant.TH_DEWPOINTMETER)//如果是直径二代
                        {
                            collectionData.HumidityValue = SolutionViewModel.ReferenceHumidity;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
                finally
                {
                    // BeginInvoke clears the flag on the UI thread without making this thread
                    // wait.
                    DispatcherBeginInvoke(new Action(() =>
                    {
                        collectionData.IsCollecting = false;
                    }));
                }
            }));
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// All with a lambda that always returns true visits every panel, so each DUT's channel
        /// information is cleared. The reference's channel information is then set to null.
        /// </summary>
        public virtual void ClearChannelProfile()
        {
            if (DUTTestPanelList != null)
                DUTTestPanelList.All(t =>
                {
                    t.ClearChannelInfo();
                    return true;
                });
            if (REFTestPanel != null)
                REFTestPanel.SetChannelInfo(null);
        }

        /// <summary>
        /// For each saved channel, it finds the owner by UUT ID for a DUT or by device ID for the
        /// reference. It then finds the board by type and number and the channel by number,
        /// attaches the profile and applies it to the panel. Sub-channels find the board through
        /// the parent channel profile and the channel through its parent number. Only top-level DUT
        /// channels receive the power supply.
        /// </summary>
        public virtual void RecoverChannelConfig(TemperatureSolutionChannelProfile solutionChannelProfile, List<DataAcquisitionBoardInfo> boardInfoList)
        {
            if (DUTTestPanelList != null)
            {
                foreach (var channelProfile in solutionChannelProfile.AllChannels)
                {
                    if (channelProfile.AssociateInstrument != null)
                    {
                        // Channels tied to a DUT whose UUT is not in this task, or to a board not
                        // in the list, are skipped.
                        if (channelProfile.AssociateInstrument is DataAcquisitionChannelAssociatedDUT)
                        {
                            var dutPanel = DUTTestPanelList.Where(t => t.UUTInfo.UUTID == channelProfile.AssociateInstrument.InstrumentID).FirstOrDefault();
                            if (dutPanel != null)
                            {
                                var boardInfo = boardInfoList.Where(t => t.BoardType == channelProfile.BoardType && t.BoardNumber == channelProfile.BoardNumber).FirstOrDefault();
                                if (boardInfo != null)
                                {
                                    var channelInfo = boardInfo.Channels.Where(t => t.ChannelNumber == channelProfile.ChannelNumber).FirstOrDefault();
                                    channelInfo.ChannelProfile = channelProfile;
                                    channelInfo.PowerSupply = solutionChannelProfile.PowerSupply;

                                    dutPanel.SetChannelInfo(channelInfo);
                                }
                            }
                        }
                        else if (channelProfile.AssociateInstrument is DataAcquisitionChannelAssociatedReference)
                        {
                            if (REFTestPanel.Reference != null && REFTestPanel.Reference.DeviceID == channelProfile.AssociateInstrument.InstrumentID)
                            {
                                var boardInfo = boardInfoList.Where(t => t.BoardType == channelProfile.BoardType && t.BoardNumber == channelProfile.BoardNumber).FirstOrDefault();
                                if (boardInfo != null)
                                {
                                    var channelInfo = boardInfo.Channels.Where(t => t.ChannelNumber == channelProfile.ChannelNumber).FirstOrDefault();
                                    channelInfo.ChannelProfile = channelProfile;

                                    REFTestPanel.SetChannelInfo(channelInfo);
                                }
                            }
                        }
                    }
                    else if (channelProfile.SubChannelProfile != null && channelProfile.SubChannelProfile.Count > 0)
                    {
                        // A sub-channel is reached through its parent channel number; the
                        // sub-channel info is given the parent channelProfile and not the
                        // sub-channel's own profile.
                        foreach (var subChannelProfile in channelProfile.SubChannelProfile)
                        {
                            if (subChannelProfile.AssociateInstrument != null)
                            {
                                if (subChannelProfile.AssociateInstrument is DataAcquisitionChannelAssociatedDUT)
                                {
                                    var dutPanel = DUTTestPanelList.Where(t => t.UUTInfo.UUTID == subChannelProfile.AssociateInstrument.InstrumentID).FirstOrDefault();
                                    if (dutPanel != null)
                                    {
                                        var boardInfo = boardInfoList.Where(t => t.BoardType == channelProfile.BoardType && t.BoardNumber == channelProfile.BoardNumber).FirstOrDefault();
                                        if (boardInfo != null)
                                        {
                                            var channelInfo = boardInfo.Channels.Where(t => t.SubChannelInfoList != null && t.ChannelNumber == subChannelProfile.ParentChannelNumber).FirstOrDefault();
                                            if (channelInfo != null)
                                            {
                                                var subChannelInfo = channelInfo.SubChannelInfoList.Where(t => t.ChannelNumber == subChannelProfile.ChannelNumber).FirstOrDefault();
                                                subChannelInfo.ChannelProfile = channelProfile;

                                                dutPanel.SetChannelInfo(subChannelInfo);
                                            }
                                        }
                                    }
                                }
                                else if (subChannelProfile.AssociateInstrument is DataAcquisitionChannelAssociatedReference)
                                {
                                    if (REFTestPanel.Reference != null && REFTestPanel.Reference.DeviceID == subChannelProfile.AssociateInstrument.InstrumentID)
                                    {
                                        var boardInfo = boardInfoList.Where(t => t.BoardType == channelProfile.BoardType && t.BoardNumber == channelProfile.BoardNumber).FirstOrDefault();
                                        if (boardInfo != null)
                                        {
                                            var channelInfo = boardInfo.Channels.Where(t => t.SubChannelInfoList != null && t.ChannelNumber == subChannelProfile.ParentChannelNumber).FirstOrDefault();
                                            if (channelInfo != null)
                                            {
                                                var subChannelInfo = channelInfo.SubChannelInfoList.Where(t => t.ChannelNumber == subChannelProfile.ChannelNumber).FirstOrDefault();
                                                subChannelInfo.ChannelProfile = channelProfile;

                                                REFTestPanel.SetChannelInfo(subChannelInfo);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 校验通道设置情况
        /// </summary>
        /// <returns></returns>
        public virtual bool VerifyChannelSetting()
        {
            // Stops at the first DUT whose channel setting fails. The reference counts as lacking
            // only when it needs a channel and has none. Returns true when nothing is lacking.
            bool lacking = false;
            foreach (var dut in DUTTestPanelList)
            {
                if (dut.VerifyChannelSetting() == false)
                {
                    lacking = true;
                    break;
                }
            }
            // A reference that needs no channel never makes the check fail.
            if (REFTestPanel.IsNeedConfigChannel && REFTestPanel.ChannelInfo == null)
            {
                lacking = true;
            }
            return !lacking;
        }
        #endregion
    }
}
