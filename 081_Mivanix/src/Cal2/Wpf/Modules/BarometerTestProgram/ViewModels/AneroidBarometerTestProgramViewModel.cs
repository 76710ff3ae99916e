using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Cal2.Core;
using Cal2.Core.Extensions;
using Cal2.Device.Base;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Pressure;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.ViewModels;
using Cal2.Wpf.Modules.BarometerTestProgram.Utils;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Mvvm;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase.MeasureValue;
using Cal2.DomainModel.SubDUTType;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.UserPlugin;
using Cal2.Exceptions;
using Cal2.Device.Interfaces.Others;
using Cal2.DomainModel;
using Cal2.Util;

namespace Cal2.Wpf.Modules.BarometerTestProgram.ViewModels
{
    /// <summary>
    /// NonShared makes MEF create a separate instance for each import. The reader threads, the
    /// timer and the per-run flags held in fields here therefore belong to one test program at a
    /// time. The export attribute gives the key under which this view model is published.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2_JJG272_2007_AneroidBarometerTestProgramVM")]
    public class AneroidBarometerTestProgramViewModel : PressureTestProgramBaseViewModel
    {
        /// <summary>
        /// 命令：跳过等待温度达到初始设置点阶段
        /// </summary>
        public Windows.Interfaces.IDelegateCommand SkipWaitingCommand 
        { 
            get; 
            private set; 
        }

        /// <summary>
        /// 命令：编辑温度传递标准装置信息
        /// </summary>
        public Windows.Interfaces.IDelegateCommand EditTemperatureReferenceInfoCommand
        {
            // Its can-execute delegate reads CanEditTemperatureReferenceInfo, so the command is
            // off while the box is missing or virtual, or while a run is in progress.
            get;
            private set;
        }

        /// <summary>
        /// AddUUT also passes this key to ModuleManager.ShowView as the owning view of the UUT
        /// dialog.
        /// </summary>
        public override string View
        {
            get
            {
                return "Cal2UI_PressureTestProgram_AneroidBarometerTestProgramView";
            }
        }

        public override bool IsCollapseControlStatus
        {
            get
            {
                return true;
            }
        }

        public override bool IsCollapseCalibrationPoint
        {
            get
            {
                return true;
            }
        }

        #region  【属性】校准工作流程及标识、流程进展跟踪            

        /// <summary>
        /// 校准工作流程集合
        /// </summary>
        private ObservableCollection<ProcessTestItem> _ProcessTestItemToDoList;
        /// <summary>
        /// Rebuilt at the start of each CalibrationProcess with Standby first.
        /// SwitchToNextProcessTestItem walks from SelectedProcessTestItem along Next, so the number
        /// and order of items built there have to match the number of switch calls the stages make.
        /// </summary>
        public ObservableCollection<ProcessTestItem> ProcessTestItemToDoList
        {
            get { return _ProcessTestItemToDoList; }
            set { this.SetPropertyValue(ref _ProcessTestItemToDoList, value, () => ProcessTestItemToDoList); }
        }

        /// <summary>
        /// 您当前正在执行的处理过程
        /// </summary>
        private ProcessTestItem _SelectedProcessTestItem = null;
        /// <summary>
        /// Starts on the Standby item. It only moves forward through SwitchToNextProcessTestItem,
        /// which also flags the new item IsCalibrating and clears that flag on all the others.
        /// </summary>
        public ProcessTestItem SelectedProcessTestItem
        {
            get { return _SelectedProcessTestItem; }
            set { this.SetPropertyValue(ref _SelectedProcessTestItem, value, () => SelectedProcessTestItem); }
        }

        /// <summary>
        /// 是否检定过温度系数
        /// </summary>
        public bool IsDoneTestItemOfTemperatureCoefficient { get; set; }

        /// <summary>
        /// 是否检定过示值误差
        /// </summary>
        public bool IsDoneTestItemOfBarometricError { get; set; }

        /// <summary>
        /// 是否检定过补充修正值
        /// </summary>
        public bool IsDoneTestItemOfSupplementaryCorrectionValue { get; set; }

        /// <summary>
        /// 当前环境参数
        /// </summary>
        private AneroidBarometerCalibrationProfile _EnvironmentProfile = null;

        /// <summary>
        /// 需要确认环境信息
        /// </summary>
        private bool _IsNeedToConfirmEnvironmentalInformation = false;
        /// <summary>
        /// Decimal places passed to DecimalDigitsRound.Round when AverageReferencePressureValue
        /// builds its display string through DoubleValueToStringValue.
        /// </summary>
        private const int NUMBER_DIGITS = 4;

        /// <summary>
        /// 当前的环境温度值（°C）
        /// </summary>
        private double _EnvironmentTemperatureValueWithUnitC;

        /// <summary>
        /// 当前的大气压值
        /// </summary>
        private Pressure _EnvironmentAtmospherePressureUnitHPa;
        #endregion

        #region 【属性】设备状态          
        /// <summary>
        /// 标准气压表硬件设备工作状态
        /// </summary>
        public virtual Boolean CanEditTemperatureReferenceInfo
        {
            // IsCalibratingStatus comes from the base class. Editing is offered only for a box
            // that is configured, has a communication instance and is not virtual, and only while
            // no run is active.
            get
            {
                //如果是虚拟的不允许修改参考装置信息
                if (this.WorkingAneroidBarometerCalibrationBox == null || this.WorkingAneroidBarometerCalibrationBox.CommInstance == null || this.WorkingAneroidBarometerCalibrationBox.CommInstance.IsVirtualed) return false;

                //校准中
                return !IsCalibratingStatus();
            }
        }

        /// <summary>
        /// Set by GetWorkingSolutionDevice and EditTemperatureReferenceInfo. The device helpers
        /// near the end of the class all reach the hardware through this property via
        /// TryGetIAneroidBarometerCalibrationBoxInstance, and so does the temperature reader
        /// thread.
        /// </summary>
        private ConfigurableDevice _WorkingAneroidBarometerCalibrationBox = null;
        public ConfigurableDevice WorkingAneroidBarometerCalibrationBox
        {
            get { return _WorkingAneroidBarometerCalibrationBox; }
            set
            {
                // Name and logo are refreshed only when the stored device actually changes. The
                // update is posted through DispatcherBeginInvoke so the bound values change on the
                // dispatcher whichever thread assigns the device.
                if (this.SetPropertyValue(ref _WorkingAneroidBarometerCalibrationBox, value, () => WorkingAneroidBarometerCalibrationBox))
                {
                    try
                    {
                        base.DispatcherBeginInvoke(() =>
                        {
                            if (value == null)
                            {
                                AneroidBarometerCalibrationBoxDeviceName = "";
                                AneroidBarometerCalibrationBoxLogoPicture = null;
                            }
                            else
                            {
                                AneroidBarometerCalibrationBoxDeviceName = value.DeviceName;
                                AneroidBarometerCalibrationBoxLogoPicture = value.LogoPicture;
                            }
                        });
                    }
                    catch (Exception ex)
                    {
                        // A failure while scheduling the display update is only logged. The new
                        // device reference has already been stored by then.
                        Cal2Logger.Instance.Exception(ex);
                    }
                }
            }
        }

        private BitmapImage _AneroidBarometerCalibrationBoxLogoPicture = null;
        public BitmapImage AneroidBarometerCalibrationBoxLogoPicture
        {
            get
            {
                return _AneroidBarometerCalibrationBoxLogoPicture;
            }
            set { SetPropertyValue(ref _AneroidBarometerCalibrationBoxLogoPicture, value, () => AneroidBarometerCalibrationBoxLogoPicture); }
        }

        private String _AneroidBarometerCalibrationBoxDeviceName = null;
        public String AneroidBarometerCalibrationBoxDeviceName
        {
            get { return _AneroidBarometerCalibrationBoxDeviceName; }
            set { SetPropertyValue(ref _AneroidBarometerCalibrationBoxDeviceName, value, () => AneroidBarometerCalibrationBoxDeviceName); }
        }

        /// <summary>
        /// Defaults to true, but GetWorkingSolutionDevice and
        /// InitializeWorkingAneroidBarometerCalibrationBox recompute it from whether a box device
        /// is configured.
        /// </summary>
        private bool _IsShowReferenceTemperatureBoxPanel = true;
        public bool IsShowReferenceTemperatureBoxPanel
        {
            get { return _IsShowReferenceTemperatureBoxPanel; }
            set { SetPropertyValue(ref _IsShowReferenceTemperatureBoxPanel, value, () => IsShowReferenceTemperatureBoxPanel); }
        }

        /// <summary>
        /// CalibrationProcess hides the result block while the coefficient stage runs. It shows the
        /// block again after every panel's TemperatureCoefficientResult has been recalculated.
        /// </summary>
        private bool _IsShowTemperatureCoefficientResult = false;
        /// <summary>
        /// 是否显示计算出的温度系数等数据
        /// </summary>
        public bool IsShowTemperatureCoefficientResult
        {
            get { return _IsShowTemperatureCoefficientResult; }
            set { SetPropertyValue(ref _IsShowTemperatureCoefficientResult, value, () => IsShowTemperatureCoefficientResult); }
        }

        /// <summary>
        /// True when no box is configured, its CommInstance is null or it is virtual;
        /// GetWorkingSolutionDevice sets it. In this mode the temperature helpers simulate the box:
        /// IsTemperatureStableByReferenceJudge returns true, the reader thread copies the target
        /// into the current temperature, and GetReferenceTemperatureValue returns the target.
        /// </summary>
        private bool _IsVirtualAneroidBarometerCalibrationBox = false;
        public bool IsVirtualAneroidBarometerCalibrationBox
        {
            get { return _IsVirtualAneroidBarometerCalibrationBox; }
            set { SetPropertyValue(ref _IsVirtualAneroidBarometerCalibrationBox, value, () => IsVirtualAneroidBarometerCalibrationBox); }
        }

        /// <summary>
        /// GetWorkingSolutionDevice sets this together with IsVirtualAneroidBarometerCalibrationBox
        /// and to the same value.
        /// </summary>
        private bool _IsManualInputCalibrationBoxValue = false;
        /// <summary>
        /// 手动输入温度参考检定值
        /// </summary>
        public bool IsManualInputCalibrationBoxValue
        {
            get { return _IsManualInputCalibrationBoxValue; }
            set { SetPropertyValue(ref _IsManualInputCalibrationBoxValue, value, () => IsManualInputCalibrationBoxValue); }
        }

        /// <summary>
        /// 读取参考温度值实时数据的线程
        /// </summary>
        private Thread _ReadBoxTemperatureLiveDataThread = null;
        private string _RealBoxTemperatureString;
        /// <summary>
        /// Stability collector for box temperature. StartCollectingBoxTemperature replaces it with
        /// a new instance at every stabilisation attempt, which discards earlier samples. The
        /// reader thread adds one sample per poll, about every 0.1 s, while it is not null, and
        /// IsTemperatureStableByReferenceJudge reads its IsStable.
        /// </summary>
        private DataCollector _BoxTemperatureBalanceInstance;
        public string RealBoxTemperatureString
        {
            get { return _RealBoxTemperatureString; }
            set
            {
                SetPropertyValue(ref _RealBoxTemperatureString, value, () => RealBoxTemperatureString);

            }
        }

        /// <summary>
        /// Written during stabilisation from IsTemperatureStableByReferenceJudge and during the
        /// hold phase from IsBoxTemperatureKeepStable, so what it means depends on which phase is
        /// running.
        /// </summary>
        private bool _BoxTemperatureStableState = false;
        /// <summary>
        /// 参考温度是否稳定
        /// </summary>
        public bool BoxTemperatureStableState
        {
            get { return _BoxTemperatureStableState; }
            set { SetPropertyValue(ref _BoxTemperatureStableState, value, () => BoxTemperatureStableState); }
        }

        /// <summary>
        /// 稳定过程中温度的最低值
        /// </summary>
        private double _MinStableTemperatureValue = double.MaxValue;

        /// <summary>
        /// 稳定过程中温度的最高值
        /// </summary>
        private double _MaxStableTemperatureValue = double.MinValue;

        /// <summary>
        /// 控温参考温度所需的稳定时间
        /// </summary>
        private TimeSpan _TemperatureStableTimeSpanRequired = TimeSpan.Zero;
        /// <summary>
        /// Hold time that starts once the box first reads stable. It is set from profile minutes
        /// for the coefficient stage, and from the environment profile's balance span before
        /// WaitEnvironmentTemperatureBalance. The setter also refreshes the text through
        /// TimeSpanFormat (hh\:mm\:ss): 15 minutes shows as 00:15:00. Because hh is the hours
        /// component only, 25 hours would show as 01:00:00.
        /// </summary>
        public TimeSpan TemperatureStableTimeSpanRequired
        {
            get { return _TemperatureStableTimeSpanRequired; }
            set { if (SetPropertyValue(ref _TemperatureStableTimeSpanRequired, value, () => TemperatureStableTimeSpanRequired)) TemperatureStableTimeSpanRequiredString = _TemperatureStableTimeSpanRequired.ToString(TimeSpanFormat); }
        }

        private string _TemperatureStableTimeSpanRequiredString = null;
        public string TemperatureStableTimeSpanRequiredString
        {
            get { return _TemperatureStableTimeSpanRequiredString; }
            set { SetPropertyValue(ref _TemperatureStableTimeSpanRequiredString, value, () => TemperatureStableTimeSpanRequiredString); }
        }

        /// <summary>
        /// Shared live state for the box. The reader thread writes CurrentTemperature, and
        /// TargetTemperature as well for a real box. SetTargetTemperature writes TargetTemperature.
        /// The collector helpers write the limit and fluctuation fields for display. These
        /// sub-values are changed in place, so this setter only runs when the whole object is
        /// replaced, as in InitializeNewCalibrationStatus.
        /// </summary>
        private AneroidBarometerCalibrationBoxMeasureValue _RealCalibrationBoxValue = null;
        public AneroidBarometerCalibrationBoxMeasureValue RealCalibrationBoxValue
        {
            get { return _RealCalibrationBoxValue; }
            set { SetPropertyValue(ref _RealCalibrationBoxValue, value, () => RealCalibrationBoxValue); }
        }

        /// <summary>
        /// A changed status recomputes the Standby, Control, Stable and CollectData flags, and the
        /// timer is shown only in Control or Stable. IsTemperatureStatusVent is not derived here;
        /// VentTemperatureCalBox sets it.
        /// </summary>
        private TemperatureControlStatus _TemperatureControlStatusInfo = TemperatureControlStatus.Unknown;
        public TemperatureControlStatus TemperatureControlStatusInfo
        {
            get { return _TemperatureControlStatusInfo; }
            set
            {
                if (this.SetPropertyValue(ref _TemperatureControlStatusInfo, value, () => TemperatureControlStatusInfo))
                {
                    IsTemperatureStatusStandby = (_TemperatureControlStatusInfo.ID == TemperatureControlStatus.Standby.ID);
                    IsTemperatureStatusControl = (_TemperatureControlStatusInfo.ID == TemperatureControlStatus.Control.ID);
                    IsTemperatureStatusStable = (_TemperatureControlStatusInfo.ID == TemperatureControlStatus.Stable.ID);
                    IsTemperatureStatusCollectData = (_TemperatureControlStatusInfo.ID == TemperatureControlStatus.CollectData.ID);
                    IsShowTemperatureTimer = IsTemperatureStatusControl || IsTemperatureStatusStable;
                }
            }
        }

        private bool _IsTemperatureStatusStandby = false;  // 停止工作;

        public bool IsTemperatureStatusStandby
        {
            get { return _IsTemperatureStatusStandby; }
            set { SetPropertyValue(ref _IsTemperatureStatusStandby, value, () => IsTemperatureStatusStandby); }
        }

        private bool _IsTemperatureStatusControl = false;  // 开始控温;
        public bool IsTemperatureStatusControl
        {
            get { return _IsTemperatureStatusControl; }
            set { SetPropertyValue(ref _IsTemperatureStatusControl, value, () => IsTemperatureStatusControl); }
        }

        private bool _IsTemperatureStatusStable = false;  // 控温状态稳定;
        public bool IsTemperatureStatusStable
        {
            get { return _IsTemperatureStatusStable; }
            set { SetPropertyValue(ref _IsTemperatureStatusStable, value, () => IsTemperatureStatusStable); }
        }

        private bool _IsTemperatureStatusCollectData = false;  // 采集数据中;
        public bool IsTemperatureStatusCollectData
        {
            get { return _IsTemperatureStatusCollectData; }
            set { SetPropertyValue(ref _IsTemperatureStatusCollectData, value, () => IsTemperatureStatusCollectData); }
        }

        /// <summary>
        /// Updated only when the box accepts a SetVenting call, so it keeps its previous value when
        /// no real box is reachable.
        /// </summary>
        private bool _IsTemperatureStatusVent = false;  // 已放气;
        public bool IsTemperatureStatusVent
        {
            get { return _IsTemperatureStatusVent; }
            set { SetPropertyValue(ref _IsTemperatureStatusVent, value, () => IsTemperatureStatusVent); }
        }

        private bool _IsShowTemperatureTimer = false;
        /// <summary>
        /// 是否显示温度计时器
        /// </summary>
        public bool IsShowTemperatureTimer
        {
            get { return _IsShowTemperatureTimer; }
            set { SetPropertyValue(ref _IsShowTemperatureTimer, value, () => IsShowTemperatureTimer); }
        }

        /// <summary>
        /// Argument passed to the base IsStableByReferenceJudge wherever this class uses the
        /// reference-algorithm stability path.
        /// </summary>
        private const double PRESSURE_STABLE_TOLERANCE = 1d;

        /// <summary>
        /// Displayed pressure hold time. The indicator-error stage sets it per point to the longest
        /// per-type hold among the panels, and ExecuteOverPressure overwrites it with 10 seconds
        /// until the next point resets it.
        /// </summary>
        private TimeSpan _PressureStableTimeSpanRequired = TimeSpan.Zero;
        public TimeSpan PressureStableTimeSpanRequired
        {
            get { return _PressureStableTimeSpanRequired; }
            set { if (SetPropertyValue<TimeSpan>(ref _PressureStableTimeSpanRequired, value, () => PressureStableTimeSpanRequired)) PressureStableTimeSpanRequiredString = _PressureStableTimeSpanRequired.ToString(TimeSpanFormat); }
        }

        private string _PressureStableTimeSpanRequiredString = null;
        public string PressureStableTimeSpanRequiredString
        {
            get { return _PressureStableTimeSpanRequiredString; }
            set { SetPropertyValue(ref _PressureStableTimeSpanRequiredString, value, () => PressureStableTimeSpanRequiredString); }
        }

        /// <summary>
        /// 当前测试冲程
        /// </summary>
        private TestStroke _CurrStroke = TestStroke.Asc;
        /// <summary>
        /// The indicator-error stage sets this to Asc or Desc at the start of each of its two
        /// passes.
        /// </summary>
        public TestStroke CurrStroke
        {
            get { return _CurrStroke; }
            set { this.SetPropertyValue(ref _CurrStroke, value, () => CurrStroke); }
        }

        /// <summary>
        /// 压力设置点列表（只在当前线程中使用）
        /// </summary>
        private ObservableCollection<CalibrationPointInfo> _PressureSetPoints = null;
        /// <summary>
        /// Snapshot of profile.Points taken in CalibrationProcess. The coefficient and
        /// supplementary stages temporarily replace profile.Points with their own rows, and this
        /// collection is written back afterwards so the pressure set points survive those stages.
        /// </summary>
        public ObservableCollection<CalibrationPointInfo> PressureSetPoints
        {
            get { return _PressureSetPoints; }
            set { SetPropertyValue(ref _PressureSetPoints, value, () => PressureSetPoints); }
        }


        /// <summary>
        /// The setter derives the view flags. The target pressure is shown in Control, Stable or
        /// CollectData, and the timer only in Control or Stable. Switching from Stable to
        /// CollectData, for example, keeps the target visible but hides the timer.
        /// </summary>
        private PressureControlStatus _PressureControlStatusInfo = PressureControlStatus.Unknown;
        public PressureControlStatus PressureControlStatusInfo
        {
            get { return _PressureControlStatusInfo; }
            set
            {
                if (this.SetPropertyValue(ref _PressureControlStatusInfo, value, () => PressureControlStatusInfo))
                {
                    IsPressureStatusVent = (_PressureControlStatusInfo.ID == PressureControlStatus.Vent.ID);
                    IsPressureStatusControl = (_PressureControlStatusInfo.ID == PressureControlStatus.Control.ID);
                    IsPressureStatusStable = (_PressureControlStatusInfo.ID == PressureControlStatus.Stable.ID);
                    IsPressureStatusCollectData = (_PressureControlStatusInfo.ID == PressureControlStatus.CollectData.ID);
                    IsShowTargetPressure = (IsPressureStatusControl || IsPressureStatusStable || IsPressureStatusCollectData) ? true : false;
                    IsShowPressureTimer = (IsPressureStatusControl || IsPressureStatusStable) ? true : false;
                }
            }
        }

        private bool _IsPressureStatusVent = false;  // 已放气
        public bool IsPressureStatusVent
        {
            get { return _IsPressureStatusVent; }
            set { SetPropertyValue(ref _IsPressureStatusVent, value, () => IsPressureStatusVent); }
        }

        private bool _IsPressureStatusControl = false;  // 控压状态
        public bool IsPressureStatusControl
        {
            get { return _IsPressureStatusControl; }
            set { SetPropertyValue(ref _IsPressureStatusControl, value, () => IsPressureStatusControl); }
        }

        private bool _IsPressureStatusStable = false;  // 控压中
        public bool IsPressureStatusStable
        {
            get { return _IsPressureStatusStable; }
            set { SetPropertyValue(ref _IsPressureStatusStable, value, () => IsPressureStatusStable); }
        }

        private bool _IsPressureStatusCollectData = false;  // 采集数据 
        public bool IsPressureStatusCollectData
        {
            get { return _IsPressureStatusCollectData; }
            set { SetPropertyValue(ref _IsPressureStatusCollectData, value, () => IsPressureStatusCollectData); }
        }

        private bool _IsShowTargetPressure = false;
        /// <summary>
        /// 是否显示目标压力值（目标控制值和控制稳定度）
        /// </summary>
        public bool IsShowTargetPressure
        {
            get { return _IsShowTargetPressure; }
            set { SetPropertyValue(ref _IsShowTargetPressure, value, () => IsShowTargetPressure); }
        }

        private bool _IsShowPressureTimer = false;
        /// <summary>
        /// 是否显示压力计时器
        /// </summary>
        public bool IsShowPressureTimer
        {
            get { return _IsShowPressureTimer; }
            set { SetPropertyValue(ref _IsShowPressureTimer, value, () => IsShowPressureTimer); }
        }

        #endregion

        #region   【属性】读取数据 
        /// <summary>
        /// 刷新读取等待时间计时器
        /// </summary>
        private Timer _UpdateReadWaittingTimeTimer = null;

        /// <summary>
        /// Start point for ReadWaittingTime. RestartUpdateReadWaitingTime sets it, and each timer
        /// tick subtracts it from the current time.
        /// </summary>
        private DateTime _StartReadingTime = DateTime.Now;

        private String _ReadWaittingTimeString = null;
        public String ReadWaittingTimeString
        {
            get { return _ReadWaittingTimeString; }
            set { SetPropertyValue(ref _ReadWaittingTimeString, value, () => ReadWaittingTimeString); }
        }

        /// <summary>
        /// Written by the System.Threading.Timer callback on a thread-pool thread every 100 ms once
        /// the timer is restarted. IsReadWaittingTimeOut compares it with the required interval, so
        /// the timeout can trail real time by up to one tick.
        /// </summary>
        private TimeSpan _ReadWaittingTime = TimeSpan.Zero;
        public TimeSpan ReadWaittingTime
        {
            get { return _ReadWaittingTime; }
            set { if (SetPropertyValue<TimeSpan>(ref _ReadWaittingTime, value, () => ReadWaittingTime)) ReadWaittingTimeString = _ReadWaittingTime.ToString(TimeSpanFormat); }
        }

        /// <summary>
        /// Set in CalibrationProcess from profile.ReadingInterval in minutes; 10 gives 00:10:00.
        /// Each supplementary-value row waits this long before data entry.
        /// </summary>
        private TimeSpan _ReadingIntervalTimeSpan = TimeSpan.Zero;
        /// <summary>
        /// 读数间隔所需的时间
        /// </summary>
        public TimeSpan ReadingIntervalTimeSpan
        {
            get { return _ReadingIntervalTimeSpan; }
            set { if (SetPropertyValue(ref _ReadingIntervalTimeSpan, value, () => ReadingIntervalTimeSpan)) ReadingIntervalTimeSpanString = _ReadingIntervalTimeSpan.ToString(TimeSpanFormat); }
        }

        private string _ReadingIntervalTimeSpanString = null;
        public string ReadingIntervalTimeSpanString
        {
            get { return _ReadingIntervalTimeSpanString; }
            set { SetPropertyValue(ref _ReadingIntervalTimeSpanString, value, () => ReadingIntervalTimeSpanString); }
        }

        /// <summary>
        /// Timing and CollectData both show the status block, and the two flags below say which one
        /// is active. NoStartup, set at run start and at stop, raises neither flag.
        /// </summary>
        private ReadingTimingStatus _ReadingTimingStatusInfo = ReadingTimingStatus.Unknown;
        public ReadingTimingStatus ReadingTimingStatusInfo
        {
            get { return _ReadingTimingStatusInfo; }
            set
            {
                if (this.SetPropertyValue(ref _ReadingTimingStatusInfo, value, () => ReadingTimingStatusInfo))
                {
                    IsShowReadingTimingStatusInfo = (_ReadingTimingStatusInfo.ID == ReadingTimingStatus.Timing.ID) ||
                                                    (_ReadingTimingStatusInfo.ID == ReadingTimingStatus.CollectData.ID);
                    IsReadingTimingStatusTiming = (_ReadingTimingStatusInfo.ID == ReadingTimingStatus.Timing.ID);
                    IsReadingTimingStatusCollectData = (_ReadingTimingStatusInfo.ID == ReadingTimingStatus.CollectData.ID);
                }
            }
        }

        private bool _IsShowReadingTimingStatusInfo = false;
        /// <summary>
        /// 是否显示读取计时中状态
        /// </summary>
        public bool IsShowReadingTimingStatusInfo
        {
            get { return _IsShowReadingTimingStatusInfo; }
            set { SetPropertyValue(ref _IsShowReadingTimingStatusInfo, value, () => IsShowReadingTimingStatusInfo); }
        }

        private bool _IsReadingTimingStatusTiming = false;
        /// <summary>
        /// 是否处于读数间隔计时状态
        /// </summary>
        public bool IsReadingTimingStatusTiming
        {
            get { return _IsReadingTimingStatusTiming; }
            set { SetPropertyValue(ref _IsReadingTimingStatusTiming, value, () => IsReadingTimingStatusTiming); }
        }

        private bool _IsReadingTimingStatusCollectData = false;
        /// <summary>
        /// 是否处于数据采集状态
        /// </summary>
        public bool IsReadingTimingStatusCollectData
        {
            get { return _IsReadingTimingStatusCollectData; }
            set { SetPropertyValue(ref _IsReadingTimingStatusCollectData, value, () => IsReadingTimingStatusCollectData); }
        }
        #endregion

        #region   【属性】数据录入   
        private ObservableCollection<AneroidBarometerTestPanelViewModel> _DUTTestPanelList = null;
        public ObservableCollection<AneroidBarometerTestPanelViewModel> DUTTestPanelList
        {
            get { return _DUTTestPanelList; }
            set { this.SetPropertyValue(ref _DUTTestPanelList, value, () => DUTTestPanelList); }
        }

        /// <summary>
        /// Kept equal to the first UUT panel by UUTTestPanels_CollectionChanged, or null when there
        /// are none. The coefficient and supplementary stages take their row lists from this
        /// panel's test data and index every panel with the same row number. Each panel therefore
        /// needs at least as many rows as the first one.
        /// </summary>
        private AneroidBarometerTestPanelViewModel _DUTTestPanel = null;
        public AneroidBarometerTestPanelViewModel DUTTestPanel
        {
            get { return _DUTTestPanel; }
            set { this.SetPropertyValue(ref _DUTTestPanel, value, () => DUTTestPanel); }
        }
        #endregion

        #region  【属性】测试项目

        /// <summary>
        /// Assigning a different item refreshes CurrentTestItemText through SetCurrentTestItemText.
        /// CalibrationProcess assigns the profile's item settings as each stage begins.
        /// </summary>
        private TestItemCalibrationPointSettings _CurrentControlTestItem = null;
        public TestItemCalibrationPointSettings CurrentControlTestItem
        {
            get
            {
                return _CurrentControlTestItem;
            }
            set
            {
                if (this.SetPropertyValue(ref _CurrentControlTestItem, value, () => CurrentControlTestItem)) SetCurrentTestItemText();
            }
        }
        #endregion

        #region   【属性】其他实时数据
        /// <summary>
        /// 读取平均参考压力值的线程
        /// </summary>
        private Thread _ReadAverageReferencePressureThread = null;

        /// <summary>
        /// 参考压力值的数据容器（用于计算平均值）
        /// </summary>
        private DataCollector _AverageReferencePressureBalanceInstance;

        /// <summary>
        /// 判断当前条件是否允许使用参考压力平均值
        /// </summary>
        public bool CanUseAverageReferencePressure
        {
            // GetReferencePressureValue reads this to choose between the running average and the
            // live or virtual reading. It is false for a non-aneroid profile or when reference
            // values are typed in by hand.
            get
            {
                AneroidBarometerCalibrationProfile profile = CalibrationProfile as AneroidBarometerCalibrationProfile;

                return !IsManualInputReferenceValue && profile != null && profile.IsPressureReferenceAverageValue;
            }
        }

        /// <summary>
        /// Starts as NaN, which the setter turns into an empty string. While a run is active, the
        /// ReadAverageReferencePressure thread overwrites it every 0.1 s with the collector's
        /// Average.
        /// </summary>
        private double _AverageReferencePressureValue = double.NaN;
        /// <summary>
        /// 参考压力值的平均数
        /// </summary>
        public double AverageReferencePressureValue
        {
            get { return _AverageReferencePressureValue; }
            set
            {
                if (SetPropertyValue(ref _AverageReferencePressureValue, value, () => AverageReferencePressureValue))
                {
                    if (double.IsNaN(_AverageReferencePressureValue)) AverageReferencePressureValueString = String.Empty;
                    else AverageReferencePressureValueString = DoubleValueToStringValue(_AverageReferencePressureValue, AneroidBarometerTestProgramViewModel.NUMBER_DIGITS);
                }
            }
        }

        private String _AverageReferencePressureValueString = null;
        /// <summary>
        /// 参考压力值的平均数 (保留4位小数)
        /// </summary>
        public String AverageReferencePressureValueString
        {
            get { return _AverageReferencePressureValueString; }
            set { SetPropertyValue(ref _AverageReferencePressureValueString, value, () => AverageReferencePressureValueString); }
        }
        #endregion

        #region   【属性】命令可用状态
        /// <summary>
        /// 判断是否能设置上一行
        /// </summary>
        public override bool CanCalPreviousPoint
        {
            // Previous-point is offered only in the four active run states and from a row after
            // the first. PointIndex 0 gives false even while Calibrating.
            get
            {
                if (this.ProgramStatus == TestProgramStatus.Calibrating || this.ProgramStatus == TestProgramStatus.OverPressure || this.ProgramStatus == TestProgramStatus.CollectingData || this.ProgramStatus == TestProgramStatus.KeepPressure)
                {
                    return this.PointIndex > 0;
                }

                return false;
            }
        }

        /// <summary>
        /// 判断是否能设置下一行
        /// </summary>
        public override bool CanCalNextPoint
        {
            // Next-point needs at least two points. With symmetric division the list is treated as
            // Count × 2 rows: for 5 points the command stays on for PointIndex 0 to 8 and turns
            // off on row 9. Otherwise it turns off on row Count - 1.
            get
            {
                if (this.ProgramStatus == TestProgramStatus.Calibrating || this.ProgramStatus == TestProgramStatus.OverPressure || this.ProgramStatus == TestProgramStatus.CollectingData || this.ProgramStatus == TestProgramStatus.KeepPressure)
                {
                    if (this.CalibrationProfile == null || this.CalibrationProfile.Points == null || this.CalibrationProfile.Points.Count < 2) return false;

                    if (CalibrationProfile.DivisionMethod == CalibrationPointDivisionMethod.Symmetric)
                    {
                        return this.PointIndex < (CalibrationProfile.Points.Count) * 2 - 1;
                    }
                    else
                    {
                        return this.PointIndex < (CalibrationProfile.Points.Count) - 1;
                    }
                }

                return false;
            }
        }
        #endregion

        /// <summary>
        /// The stages set it true when each row starts. The environment-temperature wait sets it
        /// false and empties the point list, so nothing can be collected while only temperature is
        /// being controlled.
        /// </summary>
        private Boolean _EnableCollection = false;
        /// <summary>
        /// 允许采集控制点
        /// </summary>
        public override Boolean EnableCollection
        {
            get { return _EnableCollection; }
            set { SetPropertyValue(ref _EnableCollection, value, () => EnableCollection); }
        }

        /// <summary>
        /// Shown only during the environment-temperature wait that comes before the indicator-error
        /// or supplementary stage. That stage hides it again before it starts measuring.
        /// </summary>
        private Boolean _IsShowSkipWaitingTemperature = false;
        public Boolean IsShowSkipWaitingTemperature
        {
            get { return _IsShowSkipWaitingTemperature; }
            set { SetPropertyValue(ref _IsShowSkipWaitingTemperature, value, () => IsShowSkipWaitingTemperature); }
        }

        #region 【虚函数重载实现】父类虚函数的重载实现
        /// <summary>
        /// 初始化
        /// </summary>
        public override void InitializeTestProgram()
        {
            // Base initialisation runs first. The two commands are created afterwards, so they
            // stay null until this method has run.
            base.InitializeTestProgram();

            //跳过等待温度达到初始设置点
            SkipWaitingCommand = new DelegateCommand(SkipWaiting);

            // 命令：编辑温度传递标准装置信息
            EditTemperatureReferenceInfoCommand = new DelegateCommand(EditTemperatureReferenceInfo, () => CanEditTemperatureReferenceInfo);
        }

        /// <summary>
        /// 初始化校准过程
        /// </summary>
        public override void InitializeNewCalibrationStatus()
        {
            // Clearing the box values here means temperatures from an earlier run are not reused
            // by GetReferenceTemperatureValue or by the stability checks of a new one.
            base.InitializeNewCalibrationStatus();

            // 重置环境温度传递标准装置的实时数据
            RealCalibrationBoxValue = AneroidBarometerCalibrationBoxMeasureValue.Empty;
        }

        /// <summary>
        /// 校准过程
        /// </summary>        
        public override void CalibrationProcess()
        {
            // An exception from any stage is logged and the method returns without setting
            // Finished, so ProgramStatus keeps whatever value it had when the failure occurred.
            try
            {
                ///先关闭所有菜单和按钮
                this.IsShowSetPointControlToolbar = false;

                // 当前被测表容器
                List<JJG272_2007_TestData> allTestData = UUTTestPanels.Select(p => p.UUTTestData as JJG272_2007_TestData).ToList();

                // The profile must be an AneroidBarometerCalibrationProfile, because it is
                // dereferenced without a check. RefreshTestItemProfile is called before any
                // IsShowTestItem flag is read below.
                AneroidBarometerCalibrationProfile profile = CalibrationProfile as AneroidBarometerCalibrationProfile;
                //刷新测试项目
                profile.RefreshTestItemProfile();

                //当前的环境温度值，并转换为°C
                _EnvironmentTemperatureValueWithUnitC = profile.TemperatureValueWithUnitC;

                // 当前的大气压值
                double atmosphereValue;
                // An atmosphere text that parses, such as 1013.2 with its unit, becomes the start
                // pressure: a zero Pressure in the profile range unit plus the reading. Empty or
                // unparsable text falls back to 1010 in hPa. Later stages reset CurrentSetPoint to
                // this value whenever they measure with the controller vented.
                if (Double.TryParse(profile.AtmosphereValue, out atmosphereValue))
                {
                    string atmosphereUnit = profile.AtmosphereUnit;
                    var atmospherePressure = new Pressure(atmosphereValue, atmosphereUnit);
                    var zeroPressure = new Pressure(0, profile.Range.Unit.Name);
                    _EnvironmentAtmospherePressureUnitHPa = zeroPressure + atmospherePressure;
                }
                else
                {
                    _EnvironmentAtmospherePressureUnitHPa = new Pressure(1010, PressureUnit.HPa.Name);
                }

                //初始化校准点为大气压的值
                CurrentSetPoint = new CalibrationPointInfo(_EnvironmentAtmospherePressureUnitHPa);

                #region 步进1：设定参考压力源默认为Vent测试状态，参考温度源为Standby 待机状态
                // All three status machines are reset before the to-do list is built, so their
                // setters recompute every derived display flag left over from a previous run.
                TemperatureControlStatusInfo = ProgramStatusBase.ChangeToStatus(TemperatureControlStatus.Standby, false);
                PressureControlStatusInfo = ProgramStatusBase.ChangeToStatus(PressureControlStatus.Vent, false);
                ReadingTimingStatusInfo = ProgramStatusBase.ChangeToStatus(ReadingTimingStatus.NoStartup, false);

                #endregion

                #region 步进2：分情况设定校准工作流程
                // The flag makes sure the environment-temperature step is queued once, just before
                // whichever of the error and supplementary items comes first. The stage that
                // handles it resets it, so the following stage skips the confirmation.
                _IsNeedToConfirmEnvironmentalInformation = false;
                ProcessTestItemToDoList = new ObservableCollection<ProcessTestItem> { ProcessTestItem.Standby };  // 现有项目全部重置为“-/待校”

                // With all three items enabled the list becomes: Standby, temperature coefficient,
                // controlling environment temperature, indicator error, supplementary correction.
                // The coefficient stage then moves to item 1, the error stage moves to item 2
                // while the environment is confirmed and then to item 3, and the supplementary
                // stage moves to item 4.
                if (profile.TestItemOfTemperatureCoefficient.IsShowTestItem)
                {
                    ProcessTestItem item = new ProcessTestItem();
                    item.TestItemName = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_TEMPERATURE_COEFFICIENT"); //"温度系数"
                    item.Enqueue(ProcessTestItemToDoList);
                }

                if (profile.TestItemOfBarometricError.IsShowTestItem)
                {
                    if (!_IsNeedToConfirmEnvironmentalInformation)
                    {
                        _IsNeedToConfirmEnvironmentalInformation = true;
                        ProcessTestItem item1 = new ProcessTestItem();
                        item1.TestItemName = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_CONTROLING_ENVIRONMENT_TEMPERATURE"); //表示"正在控制环境温度"
                        item1.Enqueue(ProcessTestItemToDoList);
                    }

                    ProcessTestItem item2 = new ProcessTestItem();
                    item2.TestItemName = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_INDICATOR_CAL"); //"示值误差"
                    item2.Enqueue(ProcessTestItemToDoList);
                }

                if (profile.TestItemOfSupplementaryCorrectionValue.IsShowTestItem)
                {
                    if (!_IsNeedToConfirmEnvironmentalInformation)
                    {
                        _IsNeedToConfirmEnvironmentalInformation = true;
                        ProcessTestItem item1 = new ProcessTestItem();
                        item1.TestItemName = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_CONTROLING_ENVIRONMENT_TEMPERATURE"); //表示"正在控制环境温度"
                        item1.Enqueue(ProcessTestItemToDoList);
                    }

                    ProcessTestItem item3 = new ProcessTestItem();
                    item3.TestItemName = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_SUPPLEMENTARY_CORRECTEDVALUE"); //"补充修正值"
                    item3.Enqueue(ProcessTestItemToDoList);
                }

                //当前正在执行的处理过程
                SelectedProcessTestItem = ProcessTestItemToDoList.FirstOrDefault();

                //还未完成任何校准项目
                IsDoneTestItemOfTemperatureCoefficient = false;
                IsDoneTestItemOfBarometricError = false;
                IsDoneTestItemOfSupplementaryCorrectionValue = false;
                #endregion

                #region 步进3:获取压力标准
                // Picks the pressure standard for the atmosphere start point. Through the override
                // below it also resolves the temperature box and its virtual flag, which nearly
                // every later temperature step branches on.
                GetWorkingSolutionDevice(CurrentSetPoint);

                #endregion

                #region 步进4:刷新校准数据内容
                foreach (var item in allTestData)
                {
                    item.InitializeTestTimer();
                }

                // Captured before the coefficient stage swaps profile.Points for its own rows, so
                // it holds the pressure set points the error stage will step through.
                PressureSetPoints = profile.Points;
                #endregion

                #region 步进：加载用户填写的或手动输入的常数
                // A hand-entered coefficient is copied into every panel's JJG272_2007_TestData
                // before any stage runs. The foreach cast requires every panel to be an
                // AneroidBarometerTestPanelViewModel.
                if (profile.IsManualInputTemperatureCoefficient)
                {
                    foreach (AneroidBarometerTestPanelViewModel item in base.UUTTestPanels)
                    {
                        JJG272_2007_TestData testData = item.UUTTestData as JJG272_2007_TestData;
                        testData.TemperatureCoefficient = profile.TemperatureCoefficient;
                    }
                }
                #endregion

                #region 步进5:按照校准工作流程处理

                #region 项目：测试温度系数
                // Each stage follows the same frame: select the item, honour a pending pause,
                // leave on Stopping, run the stage, restore profile.Points, recalculate results,
                // check pause and stop again, then mark the item done and save. The stop check
                // after recalculation keeps a stopped run from being marked done or saved.
                if (profile.TestItemOfTemperatureCoefficient.IsShowTestItem)
                {
                    CurrentControlTestItem = profile.TestItemOfTemperatureCoefficient;
                    // The profile holds this hold time in minutes; 10 becomes 00:10:00.
                    TemperatureStableTimeSpanRequired = TimeSpan.FromMinutes(profile.TemperatureStableTimeSpanRequired);

                    #region 如果暂停了
                    if (ProgramStatus == TestProgramStatus.Pausing)
                    {
                        SetPauseStatus();
                    }
                    #endregion

                    #region 如果停止了
                    if (ProgramStatus == TestProgramStatus.Stopping)
                    {
                        return;
                    }
                    #endregion

                    IsShowTemperatureCoefficientResult = false;

                    // The stage can return early on Stopping. Results are still recalculated in
                    // that case, and only the done flag and the save are skipped by the check
                    // below.
                    TestItemOfTemperatureCoefficientPorcess();
                    profile.Points = PressureSetPoints;

                    //只计算表格中的有效数据
                    foreach (var item in allTestData)
                    {
                        item.TemperatureCoefficientResult.Calculate();
                    }

                    IsShowTemperatureCoefficientResult = true;

                    #region 如果暂停了
                    if (ProgramStatus == TestProgramStatus.Pausing)
                    {
                        SetPauseStatus();
                    }
                    #endregion

                    #region 如果停止了
                    if (ProgramStatus == TestProgramStatus.Stopping)
                    {
                        return;
                    }
                    #endregion

                    // The done flag is set only after the pause and stop checks, so a run stopped
                    // during recalculation leaves it false.
                    IsDoneTestItemOfTemperatureCoefficient = true;

                    //保存当前的检定状态
                    SaveCurrentTestDataStatus();
                }
                #endregion

                #region 项目：测试示值误差
                if (profile.TestItemOfBarometricError.IsShowTestItem)
                {
                    CurrentControlTestItem = profile.TestItemOfBarometricError;

                    #region 如果暂停了
                    if (ProgramStatus == TestProgramStatus.Pausing)
                    {
                        SetPauseStatus();
                    }
                    #endregion

                    #region 如果停止了
                    if (ProgramStatus == TestProgramStatus.Stopping)
                    {
                        return;
                    }
                    #endregion

                    // After this returns, both strokes have been written into CycleData1 of each
                    // SetPointResult row that was reached.
                    TestItemOfBarometricErrorPorcess();
                    profile.Points = PressureSetPoints;

                    //只计算表格中的有效数据
                    foreach (var testData in allTestData)
                    {
                        // Every set-point row of every panel is recalculated, including rows
                        // skipped with CalNextPoint.
                        testData.SetPointResult.ForEach(r => r.Calculate());
                    }

                    #region 如果暂停了
                    if (ProgramStatus == TestProgramStatus.Pausing)
                    {
                        SetPauseStatus();
                    }
                    #endregion

                    #region 如果停止了
                    if (ProgramStatus == TestProgramStatus.Stopping)
                    {
                        return;
                    }
                    #endregion

                    IsDoneTestItemOfBarometricError = true;

                    //保存当前的检定状态
                    SaveCurrentTestDataStatus();
                }
                #endregion

                #region 项目：补充修正值
                if (profile.TestItemOfSupplementaryCorrectionValue.IsShowTestItem)
                {
                    CurrentControlTestItem = profile.TestItemOfSupplementaryCorrectionValue;
                    // ReadingInterval is in minutes, and the supplementary stage compares
                    // ReadWaittingTime with this value at every row.
                    ReadingIntervalTimeSpan = TimeSpan.FromMinutes(profile.ReadingInterval);

                    #region 如果暂停了
                    if (ProgramStatus == TestProgramStatus.Pausing)
                    {
                        SetPauseStatus();
                    }
                    #endregion

                    #region 如果停止了
                    if (ProgramStatus == TestProgramStatus.Stopping)
                    {
                        return;
                    }
                    #endregion

                    // False means the stage stopped. profile.Points is restored before the early
                    // return so the point grid does not keep the supplementary rows.
                    bool result = TestItemOfSupplementaryCorrectionValueProcess();
                    profile.Points = PressureSetPoints;
                    if (!result) return;

                    //只计算表格中的有效数据
                    foreach (var item in allTestData)
                    {
                        item.SupplementaryCorrectionValueResult.Calculate();
                    }

                    #region 如果暂停了
                    if (ProgramStatus == TestProgramStatus.Pausing)
                    {
                        SetPauseStatus();
                    }
                    #endregion

                    #region 如果停止了
                    if (ProgramStatus == TestProgramStatus.Stopping)
                    {
                        return;
                    }
                    #endregion

                    IsDoneTestItemOfSupplementaryCorrectionValue = true;

                    //保存当前的检定状态
                    SaveCurrentTestDataStatus();
                }
                #endregion

                #endregion

                //完成校准
                profile.Points = PressureSetPoints;
                // Finished also ends the temperature reader and average-pressure threads, because
                // both loops exit on this status.
                this.ProgramStatus = TestProgramStatus.Finished;
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        /// <summary>
        /// Measures the temperature coefficient at two box temperatures, low then high or the
        /// reverse depending on IsLowTemperatureFirst. For each temperature it vents the pressure
        /// side, drives the box to the target, waits until the collector is stable and within 0.5
        /// of the target, and holds for TemperatureStableTimeSpanRequired while the spread stays
        /// within 0.5. It then collects one confirmed reading per panel into
        /// TemperatureCoefficientResult row i. Pause and redo repeat the row; previous steps back
        /// one row.
        /// </summary>
        private void TestItemOfTemperatureCoefficientPorcess()
        {
            #region 如果暂停了
            if (ProgramStatus == TestProgramStatus.Pausing)
            {
                SetPauseStatus();
            }
            #endregion

            #region 如果停止了
            if (ProgramStatus == TestProgramStatus.Stopping)
            {
                return;
            }
            #endregion           

            var profile = CalibrationProfile as AneroidBarometerCalibrationProfile;

            #region 关闭参考压力源
            // The box is opened to vent and CurrentSetPoint goes back to the atmosphere value,
            // because this stage measures with the pressure controller vented.
            VentTemperatureCalBox(true);
            CurrentSetPoint = new CalibrationPointInfo(_EnvironmentAtmospherePressureUnitHPa);
            PressureControlStatusInfo = ProgramStatusBase.ChangeToStatus(PressureControlStatus.Vent, false);
            // The vent command is skipped for a virtual controller or an offline one. Only the
            // displayed status above changes in those cases.
            if (!IsVirtualPressureController && WorkingPressureController.CommInstance.Online)
            {
                (WorkingPressureController.CommInstance as IPressureController).Vent();
            }
            #endregion

            #region 切换到温度系数测试，同时关闭压力控制源
            // Moves from Standby to the temperature-coefficient item, the first entry queued after
            // Standby when this item is enabled.
            SwitchToNextProcessTestItem(1);
            #endregion

            #region 循环测试
            //列举出所有需要测试的温度设置点
            List<Double> temperatureList = new List<double>();
            // With low 10 and high 30, IsLowTemperatureFirst gives [10, 30] and otherwise [30,
            // 10]. Row i of each panel's TemperatureCoefficientResult is paired with
            // temperatureList[i], so that data list needs at least two rows.
            if (profile.IsLowTemperatureFirst)
            {
                temperatureList.Add(profile.LowTemperatureSetPoint);//低温测试点
                temperatureList.Add(profile.HighTemperatureSetPoint);//高温测试点
            }
            else
            {
                temperatureList.Add(profile.HighTemperatureSetPoint);
                temperatureList.Add(profile.LowTemperatureSetPoint);
            }

            // DUTTestPanel must be set, meaning at least one UUT panel exists, because its
            // coefficient rows define the point grid for this stage.
            var dutTestData = DUTTestPanel.UUTTestData as JJG272_2007_TestData;

            #region 创建数据集中的所有设置点名称
            var pointList = dutTestData.TemperatureCoefficientResult.SetPointDataList.
                Select(s => new CalibrationPointInfo(s.SetPoint)).
                AsEnumerable<CalibrationPointInfo>();

            // While this stage runs, the grid and PointIndex address the coefficient rows.
            // CalibrationProcess writes PressureSetPoints back afterwards.
            profile.Points = new ObservableCollection<CalibrationPointInfo>(pointList);
            #endregion

            TemperatureControlStatusInfo = ProgramStatusBase.ChangeToStatus(TemperatureControlStatus.Control, false);//设置为 "温度控制中..." 状态
            // Has an effect only when a real box can be reached. SetTargetTemperature below still
            // records the target in RealCalibrationBoxValue either way.
            SetControlTemperatureMode();

            //循环测试
            int count = temperatureList.Count;
            for (int i = 0; i < count; i++)
            {
                // PointIndex follows i, so CanCalPreviousPoint and CanCalNextPoint judge against
                // the two coefficient rows now in profile.Points.
                PointIndex = i;  // 控制点跳转到第几行
                ProgramStatus = TestProgramStatus.Calibrating;  // 程序工作状态是：校准中...

                // The pressure control and stable flags are reused to show the box's progress.
                // Later in the loop they are set from the temperature judgement, not from the
                // pressure controller.
                PressureControllerControlState = false;   // 参考压力装置 未进入控制状态
                PressureControllerStableState = false;  // 参考压力装置 未进入稳定状态
                EnableCollection = true;  // 允许采集控制点				

                //所有被测表都进入到温度系数的控制点上
                //开始时间
                DateTime startTestDate = DateTime.Now;
                // All panels share one start time. FinishTestDate is cleared so a repeated row
                // does not show as finished while it is being measured again.
                for (int j = 0; j < UUTTestPanels.Count; j++)
                {
                    JJG272_2007_TestData utt = UUTTestPanels[j].UUTTestData as JJG272_2007_TestData;
                    var setPointData = utt.TemperatureCoefficientResult.SetPointDataList[i];

                    UUTTestPanels[j].SelectedPressureSetPointData = setPointData;
                    UUTTestPanels[j].SelectedPressureSetPointData.StartTestDate = startTestDate;
                    UUTTestPanels[j].SelectedPressureSetPointData.FinishTestDate = null;
                }

                //设定控温点
                Temperature targetTemperature = new Temperature();
                targetTemperature.Value = temperatureList[i];
                targetTemperature.Unit = Selbera.Domain.Thermology.TemperatureUnit.Parse(AneroidBarometerInfo.DefaultTemperatureUnitString);
                TemperatureControlStatusInfo = ProgramStatusBase.ChangeToStatus(TemperatureControlStatus.Control, false);
                // Recording the target also lets the virtual reader thread copy it into
                // CurrentTemperature and lets IsBoxTemperatureCloseToCurrentSetPoint compare
                // against it.
                SetTargetTemperature(targetTemperature);

                #region 开始稳定
                // With TemperatureStableLong 5 and TemperaturePointsPerMinute 10, the collector
                // needs 50 samples within 5 minutes. The product is truncated, so 2.5 × 3 = 7.5
                // gives 7 samples.
                Double stableTemperature = profile.TemperatureStableLimit; // 温度稳定限值
                int temperaturePointsPerMinute = (int)(profile.TemperatureStableLong * profile.TemperaturePointsPerMinute);//稳定判断所需的采集次数
                TimeSpan temperatureLimitTimeCapacity = TimeSpan.FromMinutes(profile.TemperatureStableLong);//稳定值要保持的时间

                // Set when the hold phase sees the spread exceed 0.5. The outer do-while then
                // restarts stabilisation with a new collector.
                bool retryCalculateTemperatureCoefficientData = false;
                do
                {
                    TemperatureControlStatusInfo = ProgramStatusBase.ChangeToStatus(TemperatureControlStatus.Control, false);
                    // Creates a new collector, so samples from a previous attempt or a previous
                    // temperature do not count toward stability.
                    StartCollectingBoxTemperature(stableTemperature, temperaturePointsPerMinute, temperatureLimitTimeCapacity);
                    while (true)
                    {
                        #region 如果停止了
                        if (ProgramStatus == TestProgramStatus.Stopping)
                        {
                            return;
                        }
                        #endregion

                        #region 如果暂停了/重新校准/备用
                        // These statuses end the wait without deciding anything; the checks after
                        // the loop handle them. CollectingData arrives here from SkipWaiting.
                        if (ProgramStatus == TestProgramStatus.Pausing ||
                            ProgramStatus == TestProgramStatus.RedoCalCurrentPoint ||
                            ProgramStatus == TestProgramStatus.CalPreviousPoint ||
                            ProgramStatus == TestProgramStatus.CalNextPoint ||
                            ProgramStatus == TestProgramStatus.CollectingData)
                        {
                            break;
                        }
                        #endregion

                        DispatcherSleeper.Sleep(0.1);

                        // Polls without a valid current temperature are skipped until the reader
                        // thread has produced one.
                        if (RealCalibrationBoxValue.CurrentTemperature == null || double.IsNaN(RealCalibrationBoxValue.CurrentTemperature.Value)) continue;

                        PressureControllerControlState = true;  // 参考压力设备已经在进入控制状态并输出控制压力
                        // Stable means the collector reports IsStable and the reading is within
                        // 0.5 of the target. A virtual box is reported stable on the first valid
                        // poll.
                        BoxTemperatureStableState = IsTemperatureStableByReferenceJudge();
                        PressureControllerStableState = BoxTemperatureStableState;

                        if (double.IsNaN(RealCalibrationBoxValue.CurrentTemperature.Value)) continue;
                        if (BoxTemperatureStableState) break;//稳定后退出
                    }

                    // Reached both when the temperature settled and when a status request broke
                    // the wait. The checks below tell those cases apart.
                    TemperatureControlStatusInfo = ProgramStatusBase.ChangeToStatus(TemperatureControlStatus.Stable, true);//温度已进入控制稳定
                    retryCalculateTemperatureCoefficientData = false;

                    #region 如果停止了
                    if (ProgramStatus == TestProgramStatus.Stopping)
                    {
                        return;
                    }
                    #endregion

                    #region 如果暂停了
                    if (ProgramStatus == TestProgramStatus.Pausing || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint)
                    {
                        break;
                    }
                    #endregion

                    #region 开始计算一段时间的温度平均值(如果温度大幅度波动，则退回重新计算)
                    // Next and previous leave the retry loop at once. The row handling after it
                    // applies the index change.
                    if (ProgramStatus == TestProgramStatus.CalNextPoint) break;
                    if (ProgramStatus == TestProgramStatus.CalPreviousPoint)
                    {
                        break;															// 跳过余下步骤；
                    }

                    // The hold period is timed from the moment stability was first seen, not from
                    // when the target was set.
                    DateTime startWaitTime = DateTime.Now;  // 从设定值开始稳定下来那一刻开始
                    DateTime nowWaitTime = startWaitTime;

                    // Min and max are reset so IsBoxTemperatureKeepStable measures the spread of
                    // this hold only. For example, readings 25.1, 25.4 and 25.7 give a spread of
                    // 0.6, which exceeds 0.5 and forces a retry.
                    _MinStableTemperatureValue = double.MaxValue;     // 稳定过程，温度的最低值
                    _MaxStableTemperatureValue = double.MinValue;

                    do      // 温度保持稳定阶段，一直等到所需的稳定时间结束为止
                    {
                        // With a virtual box the status switches to CollectingData, so the check
                        // below ends the hold on its first pass and virtual runs skip the hold
                        // time.
                        if (IsVirtualAneroidBarometerCalibrationBox)
                        {
                            // 虚拟设备直接进入采集数据状态
                            ProgramStatus = TestProgramStatus.CollectingData;
                        }

                        #region 如果停止了
                        if (ProgramStatus == TestProgramStatus.Stopping)
                        {
                            return;
                        }
                        #endregion

                        #region 如果暂停了/重新校准/备用
                        if (ProgramStatus == TestProgramStatus.Pausing ||
                            ProgramStatus == TestProgramStatus.RedoCalCurrentPoint ||
                            ProgramStatus == TestProgramStatus.CalPreviousPoint ||
                            ProgramStatus == TestProgramStatus.CalNextPoint ||
                            ProgramStatus == TestProgramStatus.CollectingData)
                        {
                            break;
                        }
                        #endregion

                        // Samples the box about every 0.1 s. Each call to
                        // IsBoxTemperatureKeepStable widens min and max with the current reading.
                        DispatcherSleeper.Sleep(0.1);

                        // 是否持续稳定，如果稳定，说明温度的过程波动值没有超出最高值－最低值的区间半宽度；相当设定点+当前温度最高值+设定点+当前温度最低值
                        BoxTemperatureStableState = IsBoxTemperatureKeepStable();

                        //很不稳定，直接退出，重新计算温度系数
                        if (!BoxTemperatureStableState)
                        {
                            retryCalculateTemperatureCoefficientData = true;
                            break;
                        }

                        // A do-while always runs at least once, so a zero hold time still takes
                        // one sample.
                        nowWaitTime = DateTime.Now;
                    } while (nowWaitTime - startWaitTime < TemperatureStableTimeSpanRequired);
                    #endregion

                    #region 如果停止了
                    if (ProgramStatus == TestProgramStatus.Stopping)
                    {
                        return;
                    }
                    #endregion

                    #region 如果暂停了/重新校准/备用
                    if (ProgramStatus == TestProgramStatus.Pausing || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint)
                    {
                        break;
                    }
                    if (ProgramStatus == TestProgramStatus.CalNextPoint) break;
                    if (ProgramStatus == TestProgramStatus.CalPreviousPoint)
                    {
                        break;
                    }
                    #endregion
                } while (retryCalculateTemperatureCoefficientData);
                #endregion

                #region 如果暂停了
                // Decrementing i lets the loop's increment repeat the same temperature once the
                // pause ends.
                if (ProgramStatus == TestProgramStatus.Pausing)
                {
                    SetPauseStatus();
                    i--;
                    continue;
                }
                #endregion

                #region 如果停止了
                if (ProgramStatus == TestProgramStatus.Stopping)
                {
                    return;
                }
                #endregion

                #region 如果重新校准当前点
                // Redo repeats the same row and restarts stabilisation at the same target.
                if (ProgramStatus == TestProgramStatus.RedoCalCurrentPoint)
                {
                    i--;
                    continue;
                }
                #endregion

                // 点确认阶段
                #region 如果自动设置下一行
                if (this.ProgramStatus == TestProgramStatus.CalNextPoint) continue;// 下点：直接跳出
                #endregion

                #region 如果设置上一行
                // Two decrements plus the loop's i++ land on the row before the current one: from
                // i = 1 the next pass runs i = 0.
                if (ProgramStatus == TestProgramStatus.CalPreviousPoint)
                {
                    i--;
                    i--;
                    continue;  // 跳出：跳过余下步骤；
                }
                #endregion

                // Clearing every confirmation flag makes the wait loop below wait for fresh
                // entries, not ones left from the previous row.
                for (int j = 0; j < this.UUTTestPanels.Count; j++)
                {
                    UUTTestPanels[j].IsConfirmUUTValue = false;
                }

                //显示数据录入面板
                PressureControlStatusInfo = ProgramStatusBase.ChangeToStatus(PressureControlStatus.CollectData, true);//采集数据							
                // From here CollectingData no longer interrupts waiting: the data-entry loop below
                // breaks only on pause, redo, previous, next or stop.
                ProgramStatus = TestProgramStatus.CollectingData;

                // The prefill reference comes from GetReferencePressureValue, which can be the
                // running average, the set point of a virtual controller, or the live reading.
                double refPressure = GetReferencePressureValue();
                double temperatureValue = GetReferenceTemperatureValue();

                //参考标准器的测量值
                for (int j = 0; j < this.UUTTestPanels.Count; j++)
                {
                    AneroidBarometerTestPanelViewModel testPane = UUTTestPanels[j] as AneroidBarometerTestPanelViewModel;
                    AneroidBarometerInfo uutInfo = testPane.UUTInfo as AneroidBarometerInfo;

                    // Each panel is prefilled with the reference rounded to that UUT's Resolution.
                    // The operator confirms or edits this value on the panel.
                    double roundValue = DecimalDigitsRound.RoundDoubleDataByResolution(refPressure, uutInfo.Resolution, GlobalParam.Instance.AneroidBarometer.DefaultEstimatedAccuracy);
                    testPane.UUTValue = roundValue;
                }

                //开启补光灯
                SetLighting(true);

                //开启震动器
                StartShake();

                // The data-entry loop that follows waits on this panel.
                OpenDataInputPanel();

                // Polls every 0.2 s until every panel's IsConfirmUUTValue is true. With no panels
                // the check passes on the first poll.
                bool inputResult = true;
                do
                {
                    #region 如果停止了
                    if (ProgramStatus == TestProgramStatus.Stopping)
                    {
                        return;
                    }
                    #endregion

                    #region 如果暂停了/重新校准/备用
                    if (ProgramStatus == TestProgramStatus.Pausing ||
                        ProgramStatus == TestProgramStatus.RedoCalCurrentPoint ||
                        ProgramStatus == TestProgramStatus.CalPreviousPoint ||
                        ProgramStatus == TestProgramStatus.CalNextPoint)
                    {
                        break;
                    }
                    #endregion

                    DispatcherSleeper.Sleep(0.2);

                    inputResult = true;
                    for (int j = 0; j < UUTTestPanels.Count; j++)
                    {
                        if (UUTTestPanels[j].IsConfirmUUTValue == false)
                        {
                            inputResult = false;
                            break;
                        }
                    }
                }
                while (inputResult == false);

                //获取实时环境信息
                GlobalDAO.GetEnvironmentRealInfo(CalibrationProfile);

                #region 如果暂停了
                // Pause and redo are checked again because they can be raised while data entry is
                // still open.
                if (ProgramStatus == TestProgramStatus.Pausing)
                {
                    SetPauseStatus();
                    i--;
                    continue;
                }
                #endregion
                #region 如果停止了
                if (ProgramStatus == TestProgramStatus.Stopping)
                {
                    return;
                }
                #endregion

                #region 如果重新校准当前点
                if (ProgramStatus == TestProgramStatus.RedoCalCurrentPoint)
                {
                    i--;
                    continue;
                }
                #endregion

                // 点确认阶段（误差、温度系数、修正值不同）
                #region 如果自动设置下一行
                if (this.ProgramStatus == TestProgramStatus.CalNextPoint) continue;// 下点：直接跳出
                #endregion

                #region 如果设置上一行
                // Same step-back as above: from i = 1 the next pass runs i = 0.
                if (ProgramStatus == TestProgramStatus.CalPreviousPoint)
                {
                    i--;
                    i--;
                    continue;  // 跳出：跳过余下步骤；
                }
                #endregion

                // For a virtual controller CloseDataInputPanel leaves the panel open.
                CloseDataInputPanel();

                //关闭补光灯
                SetLighting(false);

                // Only the displayed pressure status changes to Vent here; no command is sent to
                // the controller.
                PressureControlStatusInfo = ProgramStatusBase.ChangeToStatus(PressureControlStatus.Vent, false);//放气						

                // The stored reference is taken fresh from RealReferencePressure when the entry is
                // confirmed, and it is not the value that may have come from the average for the
                // prefill.
                refPressure = base.RealReferencePressure.P;
                temperatureValue = GetReferenceTemperatureValue();

                //开始时间
                var currentDate = DateTime.Now;
                for (int j = 0; j < this.UUTTestPanels.Count; j++)
                {
                    var testPanel = UUTTestPanels[j] as AneroidBarometerTestPanelViewModel;
                    // Clearing the selection moves the panel's highlight off the finished row.
                    testPanel.SelectedPressureSetPointData = null;

                    var testData = testPanel.UUTTestData as JJG272_2007_TestData;
                    var dataItem = testData.TemperatureCoefficientResult.SetPointDataList[i];

                    dataItem.RefIndication = refPressure;
                    dataItem.TemperatureValue = temperatureValue;
                    dataItem.DUTIndication = testPanel.UUTValue;

                    // AssignmentData is called after the three readings are set and before the row
                    // is calculated; every stage in this class uses the same order.
                    dataItem.AssignmentData();
                    dataItem.Calculate();
                    dataItem.FinishTestDate = currentDate;
                }
            }
            #endregion

            // Restores the pressure points and returns the box to standby and measure mode once
            // both temperatures are done.
            profile.Points = PressureSetPoints;
            TemperatureControlStatusInfo = ProgramStatusBase.ChangeToStatus(TemperatureControlStatus.Standby, false);//待机状态						
            SetMeasureTemperatureMode();
        }

        /// <summary>
        /// Runs the indicator-error stage. If this is the first stage that needs the environment
        /// confirmation, it confirms the environment and may control the box to the confirmed
        /// temperature and wait for balance. It then makes an ascending and a descending pass over
        /// PressureSetPoints: it controls pressure to each point, waits for stability and a hold
        /// time, and collects one confirmed reading per panel into CycleData1. It ends by venting
        /// the controller and the box.
        /// </summary>
        private void TestItemOfBarometricErrorPorcess()
        {
            #region 如果暂停了
            if (ProgramStatus == TestProgramStatus.Pausing)
            {
                SetPauseStatus();
            }
            #endregion

            #region 如果停止了
            if (ProgramStatus == TestProgramStatus.Stopping)
            {
                return;
            }
            #endregion

            var profile = this.CalibrationProfile as AneroidBarometerCalibrationProfile;

            #region 关闭环境温度传递标准装置
            // Venting of the box is switched off here (false), whereas the coefficient and
            // supplementary stages open it (true).
            VentTemperatureCalBox(false);
            #endregion

            #region 切换到误差测试，同时关闭温度
            // Becomes true only when a real box is present and the environment dialog was
            // accepted. A virtual box skips the dialog and takes the profile's environment
            // temperature as its target.
            Boolean isReplaceSparePressureStandard = false;
            if (_IsNeedToConfirmEnvironmentalInformation)
            {
                _IsNeedToConfirmEnvironmentalInformation = false;
                SwitchToNextProcessTestItem(1);

                //虚拟的
                if (IsVirtualAneroidBarometerCalibrationBox)
                {
                    var targetTemperature = new Temperature();
                    targetTemperature.Value = _EnvironmentTemperatureValueWithUnitC;
                    targetTemperature.Unit = Selbera.Domain.Thermology.TemperatureUnit.Parse(AneroidBarometerInfo.DefaultTemperatureUnitString);

                    // The virtual reader thread copies this target into CurrentTemperature, so the
                    // recorded temperature equals the profile's environment value.
                    RealCalibrationBoxValue.TargetTemperature = targetTemperature;
                }
                //真实设备
                else
                {
                    // Blocks this thread until the operator closes the dialog, and stores the
                    // dialog's profile in _EnvironmentProfile.
                    isReplaceSparePressureStandard = ConfirmEnvironmentalInformation();
                }
            }

            if (isReplaceSparePressureStandard)
            {
                ProgramStatus = TestProgramStatus.Calibrating;
                PressureControllerControlState = false;
                PressureControllerStableState = false;
                EnableCollection = false; // 禁止采集控制点
                // An empty point list and PointIndex 0 leave no row selected while only
                // temperature is being controlled.
                CalibrationProfile.Points = new ObservableCollection<CalibrationPointInfo>();
                PointIndex = 0;

                IsShowSkipWaitingTemperature = true;

                // _EnvironmentProfile was filled by ConfirmEnvironmentalInformation just above.
                Double targetTemperatureValue = _EnvironmentProfile.TemperatureValueWithUnitC;
                SetControlTemperatureMode();
                // The temperature loop runs on a task while this thread blocks in Task.WaitAll.
                // The task ends when the box is stable or when a status such as CollectingData
                // from SkipWaiting breaks its loop.
                Task execControlTempThread = new Task(ExecuteControlTemperatureUntilStable, targetTemperatureValue);
                execControlTempThread.Start();

                //等待温控完成
                Task.WaitAll(execControlTempThread);

                // Reset to Calibrating because SkipWaiting may have left CollectingData, which
                // would otherwise end WaitEnvironmentTemperatureBalance immediately.
                ProgramStatus = TestProgramStatus.Calibrating;
                SetMeasureTemperatureMode();
                TemperatureControlStatusInfo = ProgramStatusBase.ChangeToStatus(TemperatureControlStatus.Standby, true);//温度已进入控制稳定
                // The balance span is in minutes; 30 gives a 00:30:00 wait during which the box is
                // left in measure mode.
                TemperatureStableTimeSpanRequired = TimeSpan.FromMinutes(_EnvironmentProfile.EnvironmentTemperatureBalanceSpan);
                WaitEnvironmentTemperatureBalance(TemperatureStableTimeSpanRequired);
            }
            #endregion

            // Runs whether or not temperature was controlled, so the error measurement always
            // starts with the box in standby and measure mode.
            TemperatureControlStatusInfo = ProgramStatusBase.ChangeToStatus(TemperatureControlStatus.Standby, false);
            SetMeasureTemperatureMode();

            #region 如果暂停了
            if (ProgramStatus == TestProgramStatus.Pausing)
            {
                SetPauseStatus();
            }
            #endregion

            #region 如果停止了
            if (ProgramStatus == TestProgramStatus.Stopping)
            {
                return;
            }
            #endregion

            // Hides the skip button and moves the to-do list onto the indicator-error item.
            IsShowSkipWaitingTemperature = false;
            SwitchToNextProcessTestItem(1);

            #region 获取数据
            TimeSpan stableTimeSpanMax = TimeSpan.Zero;
            double maxStrokeCompareTolerance = double.NaN;
            // After the loop, range holds the last panel's range, and the reference-algorithm
            // stability limit below is based on it.
            PressureRange range = PressureRange.Empty;

            for (int i = 0; i < UUTTestPanels.Count; i++)
            {
                var testData = UUTTestPanels[i].UUTTestData as JJG272_2007_TestData;
                var uutInfo = testData.UUTInfo as AneroidBarometerInfo;
                range = uutInfo.Range;

                // The tolerance is evaluated once, against CurrentSetPoint as it stands before the
                // passes, and the largest value over all panels is later handed to
                // IsReferencePressureCloseToCurrentSetPoint.
                double currSetPointTolerance = uutInfo.GetTolerance(CurrentSetPoint.SetPoint, double.NaN);

                //取最大的设置点允差
                if (double.IsNaN(maxStrokeCompareTolerance) || maxStrokeCompareTolerance < currSetPointTolerance) maxStrokeCompareTolerance = currSetPointTolerance;
                //取最长的稳定时间
                TimeSpan stableTimeSpan;
                // DiaryAneroidBarograph needs 10 minutes, WeeklyAneroidBarograph 20 and any other
                // type 5. With one DiaryAneroidBarograph and one other panel the hold becomes 10
                // minutes.
                if (uutInfo.AneroidBarometerType.ID == AneroidBarometerType.DiaryAneroidBarograph.ID) stableTimeSpan = TimeSpan.FromMinutes(10);
                else if (uutInfo.AneroidBarometerType.ID == AneroidBarometerType.WeeklyAneroidBarograph.ID) stableTimeSpan = TimeSpan.FromMinutes(20);
                else stableTimeSpan = TimeSpan.FromMinutes(5);
                if (stableTimeSpan > stableTimeSpanMax) stableTimeSpanMax = stableTimeSpan;
            }
            #endregion

            #region 创建数据集中的所有设置点名称
            // The grid switches back to the pressure rows so PointIndex below addresses them.
            CalibrationProfile.Points = PressureSetPoints;
            var pointList = PressureSetPoints;
            #endregion

            // With no pressure set points the stage returns before either pass, and the closing
            // vent at the end of this method is not reached.
            if (pointList == null) return;

            var testStrokeList = new TestStroke[] { TestStroke.Asc, TestStroke.Desc };

            //进行循环测试
            foreach (var testStroke in testStrokeList)
            {
                this.CurrStroke = testStroke;// 第几个测试周期
                // With 4 points, the Asc pass starts at -1 and pre-increments to 0, 1, 2, 3, and
                // the Desc pass starts at 4 and pre-decrements to 3, 2, 1, 0. index only counts
                // iterations, and setPointNumber selects the row.
                int index = 0;
                int setPointNumber = -1;
                if (testStroke == TestStroke.Desc)
                {
                    setPointNumber = pointList.Count;
                }

                int To = pointList.Count;
                for (index = 0; index < To; index++)
                {
                    if (testStroke == TestStroke.Asc) setPointNumber++;
                    else setPointNumber--;

                    PointIndex = setPointNumber;  // 控制点跳转到第几行
                    ProgramStatus = TestProgramStatus.Calibrating;  // 程序工作状态是：校准中...

                    PressureControllerControlState = false;   // 参考压力装置 未进入控制状态
                    PressureControllerStableState = false;  // 参考压力装置 未进入稳定状态
                    EnableCollection = true;  // 允许采集控制点						

                    // Each panel's SetPointResult is indexed with the same setPointNumber, so it
                    // needs as many rows as pointList.
                    CurrentSetPoint = pointList[setPointNumber];
                    DateTime startTestDate = DateTime.Now;
                    // 加载已检定的单台压力装置的校准数据
                    for (int i = 0; i < UUTTestPanels.Count; i++)
                    {
                        var testData = UUTTestPanels[i].UUTTestData as JJG272_2007_TestData;
                        var setPointData = testData.SetPointResult[setPointNumber];

                        //设置当前选中的行
                        UUTTestPanels[i].SelectedPressureSetPointData = setPointData;

                        // The start date is stamped only on the ascending pass, so one row's time
                        // span covers both strokes.
                        if (testStroke == TestStroke.Asc)
                        {
                            //开始时间
                            UUTTestPanels[i].SelectedPressureSetPointData.StartTestDate = startTestDate;
                            UUTTestPanels[i].SelectedPressureSetPointData.FinishTestDate = null;
                        }
                    }

                    //设置当前的压力值
                    if (IsVirtualReference)
                    {
                        //设置参考标准器的虚拟压力值
                        RealReferencePressure = new Pressure(CurrentSetPoint.SetPoint, this.CurrentSetPoint.Unit);
                    }

                    // For a virtual reference, the live reading was set to the set point just
                    // above. The control target is built in the profile range unit.
                    Pressure pressureSetPoint = new Pressure(CurrentSetPoint.SetPoint, this.CalibrationProfile.Range.Unit.Name);

                    //显示参考压力当前控制状态
                    PressureControlStatusInfo = ProgramStatusBase.ChangeToStatus(PressureControlStatus.Control, false);

                    #region  控制压力
                    // Skip moves on to the next point without collecting. Error abandons the stage
                    // before the closing vent.
                    ControlPressureStatus status = ExecuteControlPressure(pressureSetPoint, 200);
                    if (status == ControlPressureStatus.Skip) continue;
                    if (status == ControlPressureStatus.Error) return;
                    #endregion			

                    #region  开始控压稳定过程，如果设定了持续保持控压阶段，则完成稳定过程
                    PressureStableTimeSpanRequired = stableTimeSpanMax;
                    bool retryCalculateTestData = false;
                    // The do-while repeats stabilisation whenever the hold phase below sees the
                    // controller lose stability.
                    do
                    {
                        PressureControlStatusInfo = ProgramStatusBase.ChangeToStatus(PressureControlStatus.Control, false);
                        // Without the reference algorithm, the controller's own StableState must
                        // be true on 3 consecutive polls, about 0.3 s at 0.1 s each. A single
                        // false reading resets the count. A virtual controller skips this wait.
                        if (!CalibrationProfile.IsReferenceJudgeStable)
                        {
                            //虚拟模式下，不需要稳定
                            if (IsVirtualPressureController == false)
                            {
                                // 设备精度
                                //看设备是否稳定了3次。
                                int countStable = 0;
                                while (true)
                                {
                                    #region 如果停止了
                                    if (ProgramStatus == TestProgramStatus.Stopping)
                                    {
                                        return;
                                    }
                                    #endregion

                                    #region 如果暂停了/重新校准/备用
                                    if (ProgramStatus == TestProgramStatus.Pausing ||
                                        ProgramStatus == TestProgramStatus.RedoCalCurrentPoint ||
                                        ProgramStatus == TestProgramStatus.CalPreviousPoint ||
                                        ProgramStatus == TestProgramStatus.CalNextPoint ||
                                        ProgramStatus == TestProgramStatus.CollectingData)
                                    {
                                        break;
                                    }
                                    #endregion

                                    DispatcherSleeper.Sleep(0.1);

                                    if (RealControllerValue == null)
                                    {
                                        continue;
                                    }

                                    //判断控压表状态，如果控压表出现故障，跳过本次判断。
                                    if (RealControllerValue.IsFault) continue;
                                    if (RealControllerValue.ControlMode == PressureControlMode.Control || RealControllerValue.ControlMode == PressureControlMode.Control) PressureControllerControlState = true;  //参考压力设备已经在进入控制状态并输出控制压力
                                    if (RealControllerValue.StableState == false) countStable = 0;
                                    else countStable += 1;
                                    PressureControllerStableState = RealControllerValue.StableState;

                                    //参考标准器控压稳定了N次
                                    if (RealControllerValue != null && RealControllerValue.StableState && countStable >= 3) break;
                                } //while
                            }
                        }
                        else
                        {
                            //参考压力的算法判断
                            //虚拟模式下，不需要稳定
                            if (IsVirtualReference == false)
                            {
                                // 测量点之间的波动限度 ＝ 精确度等级 * 记的压力最差弹性元件测压范围限值 ＝ 例如：300hPa * 0.15% ＝ 0.45hPa

                                double limitFluctuateValue = range.GetSpan() * (CalibrationProfile.StabilityParameter * 0.01);
                                //设定波动值；设定的数据限值与最大数据限值
                                BalanceInstance = new DataCollector(limitFluctuateValue, CalibrationProfile.LimitDataSize, new TimeSpan(0, 0, CalibrationProfile.LimitCollectionTime));
                                // The collector's limit is span × StabilityParameter %; span 1100
                                // with 0.05 gives 0.55. It also gets LimitDataSize samples and
                                // LimitCollectionTime seconds. The loop leaves only when
                                // IsStableByReferenceJudge passes, or the controller is virtual,
                                // and the reference is within the allowed deviation of the current
                                // point.
                                while (true)
                                {
                                    #region 如果停止了
                                    if (ProgramStatus == TestProgramStatus.Stopping)
                                    {
                                        return;
                                    }
                                    #endregion

                                    #region 如果暂停了/重新校准/备用
                                    if (ProgramStatus == TestProgramStatus.Pausing ||
                                        ProgramStatus == TestProgramStatus.RedoCalCurrentPoint ||
                                        ProgramStatus == TestProgramStatus.CalPreviousPoint ||
                                        ProgramStatus == TestProgramStatus.CalNextPoint ||
                                        ProgramStatus == TestProgramStatus.CollectingData)
                                    {
                                        break;
                                    }
                                    #endregion

                                    DispatcherSleeper.Sleep(0.1);

                                    if (RealControllerValue == null)
                                    {
                                        continue;
                                    }
                                    if (RealControllerValue.IsFault) continue;
                                    if (RealControllerValue.ControlMode == PressureControlMode.Control || RealControllerValue.ControlMode == PressureControlMode.Control) PressureControllerControlState = true;
                                    PressureControllerStableState = IsStableByReferenceJudge(PRESSURE_STABLE_TOLERANCE);
                                    //虚拟模式下，不需要稳定
                                    if (IsVirtualPressureController) PressureControllerStableState = true;

                                    //如果参考标准器的之前的判稳没有通过，PressureControllerStableState 为false ；
                                    //如果参考标准器的之前的判稳已经通过，但是参考值与设置点的值的差异超过了最大指示误差，那么 PressureControllerStableState 也为false；需要重新判稳 。            
                                    if (RealControllerValue != null && PressureControllerStableState && RealControllerValue != null && IsReferencePressureCloseToCurrentSetPoint(maxStrokeCompareTolerance))
                                    {
                                        break;  //参考标准器稳定
                                    }
                                } //while
                            } //if
                        } //else

                        // Shown as Stable even when the wait ended because of a status request.
                        // The checks after the loop deal with that.
                        PressureControlStatusInfo = ProgramStatusBase.ChangeToStatus(PressureControlStatus.Stable, true);

                        retryCalculateTestData = false;
                        // The hold phase exists only in controller-judge mode. With the reference
                        // algorithm, data entry starts as soon as the wait above ends.
                        if (!CalibrationProfile.IsReferenceJudgeStable)
                        {
                            // A zero hold only yields once and pumps the dispatcher before moving
                            // on.
                            if (stableTimeSpanMax <= TimeSpan.Zero)
                            {
                                //注意：Thread.Sleep(0)时，只能暂停几个ms
                                Thread.Sleep(0);
                                DispatcherExtensions.DoEvents(Dispatcher.CurrentDispatcher);
                            }
                            else
                            {
                                // Polls about every 30 ms and pumps the dispatcher until
                                // stableTimeSpanMax has passed. Any poll in which the controller
                                // reports not stable sets retry and restarts stabilisation. A
                                // virtual controller switches to CollectingData and leaves on the
                                // first pass.
                                DateTime startWaitTime = DateTime.Now;
                                TimeSpan tt = TimeSpan.Zero;
                                do
                                {
                                    //虚拟压力/设备直接进入数据采集状态
                                    if (IsVirtualPressureController)
                                    {
                                        ProgramStatus = TestProgramStatus.CollectingData;
                                    }

                                    #region 如果停止了
                                    if (ProgramStatus == TestProgramStatus.Stopping)
                                    {
                                        return;
                                    }
                                    #endregion

                                    #region 如果暂停了/重新校准/备用
                                    if (ProgramStatus == TestProgramStatus.Pausing ||
                                        ProgramStatus == TestProgramStatus.RedoCalCurrentPoint ||
                                        ProgramStatus == TestProgramStatus.CalPreviousPoint ||
                                        ProgramStatus == TestProgramStatus.CalNextPoint ||
                                        ProgramStatus == TestProgramStatus.CollectingData)
                                    {
                                        break;
                                    }
                                    #endregion

                                    //注意：Thread.Sleep(0)时，只能暂停几个ms 
                                    Thread.Sleep(0);
                                    //注意：Thread.Sleep 只休眠线程。并不能保证当前线程外的其他线程所进行的UI处理。
                                    Thread.Sleep(30);
                                    DispatcherExtensions.DoEvents(Dispatcher.CurrentDispatcher);

                                    if (RealControllerValue.StableState == false)
                                    {
                                        retryCalculateTestData = true;
                                        break;
                                    }

                                    tt = DateTime.Now - startWaitTime;
                                } while (tt < stableTimeSpanMax);
                            }
                        }

                    } while (retryCalculateTestData);
                    #endregion

                    #region 如果暂停了
                    // The index change is undone so the loop's step repeats the same point. On the
                    // Asc pass at point 2, setPointNumber returns to 1 and is pre-incremented back
                    // to 2.
                    if (ProgramStatus == TestProgramStatus.Pausing)
                    {
                        SetPauseStatus();
                        if (testStroke == TestStroke.Asc) setPointNumber--;
                        else setPointNumber++;
                        index--;
                        continue;
                    }
                    #endregion

                    #region 如果停止了
                    if (ProgramStatus == TestProgramStatus.Stopping)
                    {
                        return;
                    }
                    #endregion

                    #region 如果重新校准当前点
                    // Redo rewinds exactly as for pause but without entering the paused state.
                    if (ProgramStatus == TestProgramStatus.RedoCalCurrentPoint)
                    {
                        if (testStroke == TestStroke.Asc) setPointNumber--;
                        else setPointNumber++;
                        index--;
                        continue;
                    }
                    #endregion

                    // 点确认阶段
                    #region 如果自动设置下一行
                    if (ProgramStatus == TestProgramStatus.CalNextPoint)
                    {
                        // Leaves this point uncollected; the loop's step moves on to the next
                        // point in the pass direction.
                        continue;// 下点：直接跳出
                    }
                    #endregion

                    #region 如果设置上一行
                    // On Asc, from point 2 it subtracts 2 to reach 0 and the pre-increment runs
                    // point 1. On Desc with 4 points, from point 1 it adds 2 to reach 3 and the
                    // pre-decrement runs point 2. At the first point of a pass the request is not
                    // applied here and execution falls through to data entry.
                    if (ProgramStatus == TestProgramStatus.CalPreviousPoint)
                    {
                        if (testStroke == TestStroke.Asc)
                        {
                            if (setPointNumber > 0)
                            {
                                setPointNumber -= 2;
                                index -= 2;
                                continue;
                            }
                        }
                        else
                        {
                            if (setPointNumber < pointList.Count - 1)
                            {
                                setPointNumber += 2;
                                index -= 2;
                                continue;  // 跳出：跳过余下步骤；
                            }
                        }
                    }
                    #endregion

                    //清除已录入检定值的标记
                    for (int i = 0; i < UUTTestPanels.Count; i++)
                    {
                        // Every confirmation flag is cleared so the wait below needs a fresh entry
                        // from every panel.
                        UUTTestPanels[i].IsConfirmUUTValue = false;
                    }

                    //显示数据录入面板
                    PressureControlStatusInfo = ProgramStatusBase.ChangeToStatus(PressureControlStatus.CollectData, true);//采集数据
                    // From here CollectingData no longer interrupts: the entry loop breaks only on
                    // pause, redo, previous, next or stop.
                    ProgramStatus = TestProgramStatus.CollectingData;

                    double refPressure = GetReferencePressureValue();
                    double temperatureValue = GetReferenceTemperatureValue();

                    //参考标准器的测量值
                    for (int i = 0; i < UUTTestPanels.Count; i++)
                    {
                        var testData = UUTTestPanels[i] as AneroidBarometerTestPanelViewModel;
                        var nData = testData.UUTInfo as AneroidBarometerInfo;
                        //保留Resolution位小数
                        //如果采用圆整方式，5ps/10pa/100pa应该保存至能分辨4.00200kpa的值， 4.00208 == > 4.00201
                        //因为3位小数无效，只能分辨2位小数，如果u0 =  2ps， 4.00208圆整方式应该为4.00200
                        //4.00208 == > 4.00201
                        //4.00201 == > 4.00200
                        double roundValue = DecimalDigitsRound.RoundDoubleDataByResolution(refPressure, nData.Resolution, GlobalParam.Instance.AneroidBarometer.DefaultEstimatedAccuracy);
                        // Only this stage replaces a NaN rounded value, such as one from an empty
                        // average, with the set point itself.
                        if (double.IsNaN(roundValue))
                        {
                            roundValue = CurrentSetPoint.SetPoint;
                        }
                        testData.UUTValue = roundValue;
                    }

                    //开启补光灯
                    SetLighting(true);
                    //开启震动器
                    StartShake();

                    OpenDataInputPanel();

                    bool inputResult = true;
                    do
                    {
                        #region 如果停止了
                        if (ProgramStatus == TestProgramStatus.Stopping)
                        {
                            return;
                        }
                        #endregion

                        #region 如果暂停了/重新校准/备用
                        if (ProgramStatus == TestProgramStatus.Pausing ||
                            ProgramStatus == TestProgramStatus.RedoCalCurrentPoint ||
                            ProgramStatus == TestProgramStatus.CalPreviousPoint ||
                            ProgramStatus == TestProgramStatus.CalNextPoint)
                        {
                            break;
                        }
                        #endregion

                        // While the operator enters values, the control flag keeps following the
                        // real controller's mode for the display.
                        if (WorkingPressureController != null && !WorkingPressureController.CommInstance.IsVirtualed)
                        {
                            //当为真实设备时
                            //只要控制状态进入控制模式，即返回真
                            if (RealControllerValue != null && !RealControllerValue.IsFault)
                            {
                                if (RealControllerValue.ControlMode == PressureControlMode.Control)
                                {
                                    PressureControllerControlState = true;
                                }
                            }
                        }
                        //参考标准器判稳方式比较但稳定，已在控压过程的扫描定时器中执行判稳算法
                        //设置返回给校准软件的判稳标志                    
                        if (!CalibrationProfile.IsReferenceJudgeStable)
                        {
                            if (RealControllerValue != null)
                            {
                                PressureControllerStableState = RealControllerValue.StableState;
                            }
                        }
                        else
                        {
                            //参考压力的算法判断
                            //设置返回给校准软件的判稳标志
                            if (BalanceInstance != null)
                            {
                                //不运行ExecuteControlPressure；（包括控压稳定后的等待时间过程）
                                PressureControllerStableState = IsStableByReferenceJudge(PRESSURE_STABLE_TOLERANCE);
                                if (IsVirtualPressureController) PressureControllerStableState = true;
                            }
                        }

                        DispatcherSleeper.Sleep(0.2);

                        inputResult = true;
                        for (int i = 0; i < UUTTestPanels.Count; i++)
                        {
                            if (UUTTestPanels[i].IsConfirmUUTValue == false)
                            {
                                inputResult = false;
                                break;
                            }
                        }
                    }
                    while (inputResult == false);

                    //获取实时环境信息
                    GlobalDAO.GetEnvironmentRealInfo(CalibrationProfile);
                    #region 如果暂停了
                    // Here pause and redo rewind setPointNumber and index and then fall to the end
                    // of the loop body, which repeats the point just as continue would.
                    if (ProgramStatus == TestProgramStatus.Pausing)
                    {
                        SetPauseStatus();
                        if (testStroke == TestStroke.Asc) setPointNumber--;
                        else setPointNumber++;
                        index--;
                    }
                    #endregion
                    #region 如果重新校准当前点
                    else if (ProgramStatus == TestProgramStatus.RedoCalCurrentPoint)
                    {
                        if (testStroke == TestStroke.Asc) setPointNumber--;
                        else setPointNumber++;
                        index--;
                    }
                    #endregion
                    else
                    {
                        #region 如果自动设置下一行
                        if (ProgramStatus == TestProgramStatus.CalNextPoint)
                        {
                            continue; // 下点：直接跳出
                        }
                        #endregion

                        #region 如果设置上一行
                        // Same step-back rule as before data entry. At the first point of a pass
                        // the request falls through and the readings are recorded.
                        if (ProgramStatus == TestProgramStatus.CalPreviousPoint)
                        {
                            if (testStroke == TestStroke.Asc)
                            {
                                if (setPointNumber > 0)
                                {
                                    setPointNumber -= 2;
                                    index -= 2;
                                    continue;// 跳出：跳过余下步骤；
                                }
                            }
                            else
                            {
                                if (setPointNumber < pointList.Count - 1)
                                {
                                    setPointNumber += 2;
                                    index -= 2;
                                    continue; // 跳出：跳过余下步骤；
                                }
                            }
                        }
                        #endregion

                        CloseDataInputPanel();

                        //关闭补光灯
                        SetLighting(false);

                        // As in the coefficient stage, the stored reference is the live
                        // RealReferencePressure at confirmation time.
                        refPressure = base.RealReferencePressure.P;
                        temperatureValue = GetReferenceTemperatureValue();

                        // All panels share one finish time for this point.
                        var currentDate = DateTime.Now;
                        for (int i = 0; i < this.UUTTestPanels.Count; i++)
                        {
                            var testPanel = UUTTestPanels[i] as AneroidBarometerTestPanelViewModel;
                            testPanel.SelectedPressureSetPointData = null;

                            var testData = testPanel.UUTTestData as JJG272_2007_TestData;
                            var dataItem = testData.SetPointResult[setPointNumber];

                            //从往返数据中获取一个数据（加载数据到Calc中）
                            var roundTripData = dataItem.CycleData1;

                            //大气压
                            if (testStroke == TestStroke.Asc)
                            {
                                // Only CycleData1 is filled: the Asc pass writes AscSetPointData
                                // and the Desc pass writes DescSetPointData. Calculate runs after
                                // each half is stored.
                                roundTripData.AscSetPointData.RefIndication = refPressure;
                                roundTripData.AscSetPointData.TemperatureValue = temperatureValue;
                                roundTripData.AscSetPointData.DUTIndication = testPanel.UUTValue;

                                roundTripData.AscSetPointData.AssignmentData();
                            }
                            else
                            {
                                roundTripData.DescSetPointData.RefIndication = refPressure;
                                roundTripData.DescSetPointData.TemperatureValue = temperatureValue;
                                roundTripData.DescSetPointData.DUTIndication = testPanel.UUTValue;

                                roundTripData.DescSetPointData.AssignmentData();
                            }

                            roundTripData.Calculate();
                            roundTripData.FinishTestDate = currentDate;
                        }

                        // Over-pressure runs only on the ascending pass, and only when the profile
                        // requests it for the current PointIndex.
                        if (testStroke == TestStroke.Asc)
                        {
                            if (profile.RequiredExecuteOverPressureOfIndicatorItem(profile.TestItemOfBarometricError, PointIndex))
                            {
                                ExecuteOverPressure();
                            }
                        }
                    }
                }
            }

            #region 关闭参考压力源
            // Vents the controller and opens the box's venting again once both passes are
            // finished.
            PressureControlStatusInfo = ProgramStatusBase.ChangeToStatus(PressureControlStatus.Vent, false);
            if (!IsVirtualPressureController && WorkingPressureController.CommInstance.Online)
            {
                (WorkingPressureController.CommInstance as IPressureController).Vent();
            }
            VentTemperatureCalBox(true);
            #endregion
        }

        /// <summary>
        /// Runs the supplementary-correction stage and returns false only when stopped. After the
        /// one-time environment confirmation it vents the controller. Then, for each row of the
        /// first panel's SupplementaryCorrectionValueResult, it waits ReadingIntervalTimeSpan with
        /// the controller vented and collects one confirmed reading per panel into that row.
        /// </summary>
        private bool TestItemOfSupplementaryCorrectionValueProcess()
        {
            #region 如果暂停了
            if (ProgramStatus == TestProgramStatus.Pausing)
            {
                SetPauseStatus();
            }
            #endregion

            #region 如果停止了
            if (ProgramStatus == TestProgramStatus.Stopping)
            {
                return false;
            }
            #endregion

            var profile = CalibrationProfile as AneroidBarometerCalibrationProfile;

            #region 关闭环境温度传递标准装置
            // The box is vented (true) here, unlike at the start of the error stage.
            VentTemperatureCalBox(true);
            #endregion

            #region 关闭参考压力源
            // Measurements here are made with the controller vented, so the set point returns to
            // the atmosphere value.
            CurrentSetPoint = new CalibrationPointInfo(_EnvironmentAtmospherePressureUnitHPa);

            bool isReplaceSparePressureStandard = false;
            // This is the same confirmation and temperature-control sequence as in the
            // indicator-error stage. It runs here only when that stage did not already handle
            // _IsNeedToConfirmEnvironmentalInformation.
            if (_IsNeedToConfirmEnvironmentalInformation)
            {
                _IsNeedToConfirmEnvironmentalInformation = false;
                SwitchToNextProcessTestItem(1);

                //虚拟的
                if (IsVirtualAneroidBarometerCalibrationBox)
                {
                    var targetTemperature = new Temperature();
                    targetTemperature.Value = _EnvironmentTemperatureValueWithUnitC;
                    targetTemperature.Unit = Selbera.Domain.Thermology.TemperatureUnit.Parse(AneroidBarometerInfo.DefaultTemperatureUnitString);

                    RealCalibrationBoxValue.TargetTemperature = targetTemperature;
                }
                //真实设备
                else
                {
                    isReplaceSparePressureStandard = ConfirmEnvironmentalInformation();
                }
            }

            if (isReplaceSparePressureStandard)
            {
                // Same preparation as in the error stage: collection is disabled and the grid
                // emptied while only temperature is controlled.
                ProgramStatus = TestProgramStatus.Calibrating;
                PressureControllerControlState = false;
                PressureControllerStableState = false;
                EnableCollection = false; // 禁止采集控制点
                CalibrationProfile.Points = new ObservableCollection<CalibrationPointInfo>();
                PointIndex = 0;

                IsShowSkipWaitingTemperature = true;

                Double targetTemperatureValue = _EnvironmentProfile.TemperatureValueWithUnitC;
                SetControlTemperatureMode();
                Task execControlTempThread = new Task(ExecuteControlTemperatureUntilStable, targetTemperatureValue);
                execControlTempThread.Start();

                //等待温控完成
                Task.WaitAll(execControlTempThread);

                // Calibrating replaces a CollectingData left by SkipWaiting so the balance wait
                // below is not ended at once.
                ProgramStatus = TestProgramStatus.Calibrating;
                SetMeasureTemperatureMode();
                TemperatureControlStatusInfo = ProgramStatusBase.ChangeToStatus(TemperatureControlStatus.Standby, true);
                TemperatureStableTimeSpanRequired = TimeSpan.FromMinutes(_EnvironmentProfile.EnvironmentTemperatureBalanceSpan);
                WaitEnvironmentTemperatureBalance(TemperatureStableTimeSpanRequired);
            }

            TemperatureControlStatusInfo = ProgramStatusBase.ChangeToStatus(TemperatureControlStatus.Standby, false);
            SetMeasureTemperatureMode();
            // The controller is vented after any temperature control, and stays vented for every
            // row of this stage.
            PressureControlStatusInfo = ProgramStatusBase.ChangeToStatus(PressureControlStatus.Vent, false);
            if (!IsVirtualPressureController && WorkingPressureController.CommInstance.Online)
            {
                (WorkingPressureController.CommInstance as IPressureController).Vent();
            }
            #endregion

            #region 如果暂停了
            if (ProgramStatus == TestProgramStatus.Pausing)
            {
                SetPauseStatus();
            }
            #endregion

            #region 如果停止了
            if (ProgramStatus == TestProgramStatus.Stopping)
            {
                return false;
            }
            #endregion

            IsShowSkipWaitingTemperature = false;

            // Moves the to-do list onto the supplementary item, the last one queued.
            SwitchToNextProcessTestItem(1);

            #region 创建数据集中的所有设置点名称
            // The rows come from the first panel, and every panel is indexed with the same i
            // below.
            var testData = DUTTestPanel.UUTTestData as JJG272_2007_TestData;
            var pointList = testData.SupplementaryCorrectionValueResult.SetPointDataList.
                Select(s => new CalibrationPointInfo(s.SetPoint)).
                AsEnumerable<CalibrationPointInfo>();

            CalibrationProfile.Points = new ObservableCollection<CalibrationPointInfo>(pointList);
            #endregion

            // The count is read once. profile.Points now holds the supplementary rows, so
            // PointIndex addresses them.
            var count = CalibrationProfile.Points.Count;
            for (int i = 0; i < count; i++)
            {
                PointIndex = i;  // 控制点跳转到第几行
                ProgramStatus = TestProgramStatus.Calibrating;  // 程序工作状态是：校准中...

                EnableCollection = true;  // 允许采集控制点				

                //开始时间
                DateTime startTestDate = DateTime.Now;

                for (int j = 0; j < this.UUTTestPanels.Count; j++)
                {
                    var utt = UUTTestPanels[j].UUTTestData as JJG272_2007_TestData;
                    var setPointData = utt.SupplementaryCorrectionValueResult.SetPointDataList[i];

                    //设置当前选中的行
                    UUTTestPanels[j].SelectedPressureSetPointData = setPointData;

                    UUTTestPanels[j].SelectedPressureSetPointData.StartTestDate = startTestDate;
                    UUTTestPanels[j].SelectedPressureSetPointData.FinishTestDate = null;
                }

                // The interval timer starts at 0 ms and then ticks every 100 ms from
                // startReadTime, so ReadWaittingTime counts up from zero for this row.
                DateTime startReadTime = DateTime.Now;
                PressureControlStatusInfo = ProgramStatusBase.ChangeToStatus(PressureControlStatus.Vent, false);
                ReadingTimingStatusInfo = ProgramStatusBase.ChangeToStatus(ReadingTimingStatus.Timing, true); //设置为 "正在读取间隔计时倒计时..." 状态                               
                RestartUpdateReadWaitingTime(startReadTime);
                // Waits in 0.1 s steps until ReadWaittingTime reaches the interval.
                // CollectingData, set by SkipWaiting or by the virtual check, ends the wait early,
                // and the other interrupt statuses are handled after the loop.
                do
                {
                    //虚拟压力/设备直接进入数据采集状态
                    if (IsVirtualAneroidBarometerCalibrationBox || IsVirtualPressureController)
                    {
                        ProgramStatus = TestProgramStatus.CollectingData;
                    }

                    #region 如果停止了
                    if (ProgramStatus == TestProgramStatus.Stopping)
                    {
                        return false;
                    }
                    #endregion

                    #region 如果暂停了/重新校准/备用
                    if (ProgramStatus == TestProgramStatus.Pausing ||
                        ProgramStatus == TestProgramStatus.RedoCalCurrentPoint ||
                        ProgramStatus == TestProgramStatus.CalPreviousPoint ||
                        ProgramStatus == TestProgramStatus.CalNextPoint ||
                        ProgramStatus == TestProgramStatus.CollectingData)
                    {
                        break;
                    }
                    #endregion

                    DispatcherSleeper.Sleep(0.1);
                }
                while (!IsReadWaittingTimeOut(ReadingIntervalTimeSpan));


                #region 如果暂停了
                // After a pause the row repeats, and its interval wait restarts from a new start
                // time.
                if (ProgramStatus == TestProgramStatus.Pausing)
                {
                    SetPauseStatus();
                    i--;
                    continue;
                }
                #endregion

                #region 如果停止了
                if (ProgramStatus == TestProgramStatus.Stopping)
                {
                    return false;
                }
                #endregion

                #region 如果重新校准当前点
                if (ProgramStatus == TestProgramStatus.RedoCalCurrentPoint)
                {
                    i--;
                    continue;
                }
                #endregion

                // 点确认阶段
                #region 如果自动设置下一行
                if (ProgramStatus == TestProgramStatus.CalNextPoint)  // 下点：直接跳出
                    continue;
                #endregion

                #region 如果设置上一行
                // Two decrements plus the loop's i++ run the previous row: from i = 2 the next
                // pass runs i = 1.
                if (ProgramStatus == TestProgramStatus.CalPreviousPoint)
                {
                    i--;
                    i--;
                    continue;
                }
                #endregion

                //清除已录入检定值的标记
                for (int j = 0; j < this.UUTTestPanels.Count; j++)
                {
                    UUTTestPanels[j].IsConfirmUUTValue = false;
                }

                //显示数据录入面板
                PressureControlStatusInfo = ProgramStatusBase.ChangeToStatus(PressureControlStatus.CollectData, false);
                ReadingTimingStatusInfo = ProgramStatusBase.ChangeToStatus(ReadingTimingStatus.CollectData, true); //设置为 "采集数据中..." 状态         
                ProgramStatus = TestProgramStatus.CollectingData;

                // The prefill reference follows GetReferencePressureValue, so it can be the
                // running average when that option is on.
                double refPressure = GetReferencePressureValue();
                double temperatureValue = GetReferenceTemperatureValue();

                //参考标准器的测量值
                for (int j = 0; j < this.UUTTestPanels.Count; j++)
                {
                    AneroidBarometerTestPanelViewModel testPane = UUTTestPanels[j] as AneroidBarometerTestPanelViewModel;
                    AneroidBarometerInfo uutInfo = testPane.UUTInfo as AneroidBarometerInfo;

                    //保留Resolution位小数
                    //如果采用圆整方式，5ps/10pa/100pa应该保存至能分辨4.00200kpa的值， 4.00208 == > 4.00201
                    //因为3位小数无效，只能分辨2位小数，如果u0 =  2ps， 4.00208圆整方式应该为4.00200
                    //4.00208 == > 4.00201
                    //4.00201 == > 4.00200
                    double roundValue = DecimalDigitsRound.RoundDoubleDataByResolution(refPressure, uutInfo.Resolution, GlobalParam.Instance.AneroidBarometer.DefaultEstimatedAccuracy);
                    // Unlike the error stage, a NaN rounded value is used as is here.
                    testPane.UUTValue = roundValue;
                }

                //开启补光灯
                SetLighting(true);
                //开启震动器
                StartShake();

                OpenDataInputPanel();

                // Polls every 0.2 s until every panel has confirmed, or until a status request
                // arrives.
                bool inputResult = true;
                do
                {
                    #region 如果停止了
                    if (ProgramStatus == TestProgramStatus.Stopping)
                    {
                        return false;
                    }
                    #endregion

                    #region 如果暂停了/重新校准/备用
                    if (ProgramStatus == TestProgramStatus.Pausing ||
                        ProgramStatus == TestProgramStatus.RedoCalCurrentPoint ||
                        ProgramStatus == TestProgramStatus.CalPreviousPoint ||
                        ProgramStatus == TestProgramStatus.CalNextPoint)
                    {
                        break;
                    }
                    #endregion

                    DispatcherSleeper.Sleep(0.2);

                    inputResult = true;
                    for (int j = 0; j < UUTTestPanels.Count; j++)
                    {
                        if (UUTTestPanels[j].IsConfirmUUTValue == false)
                        {
                            inputResult = false;
                            break;
                        }
                    }
                }
                while (inputResult == false);

                //获取实时环境信息
                GlobalDAO.GetEnvironmentRealInfo(CalibrationProfile);

                #region 如果暂停了
                if (ProgramStatus == TestProgramStatus.Pausing)
                {
                    SetPauseStatus();
                    i--;
                    continue;
                }
                #endregion
                #region 如果停止了
                if (ProgramStatus == TestProgramStatus.Stopping)
                {
                    return false;
                }
                #endregion

                #region 如果重新校准当前点
                if (ProgramStatus == TestProgramStatus.RedoCalCurrentPoint)
                {
                    i--;
                    continue;
                }
                #endregion

                // 点确认阶段（误差、温度系数、修正值不同）
                #region 如果自动设置下一行
                if (ProgramStatus == TestProgramStatus.CalNextPoint)  // 下点：直接跳出
                    continue;
                #endregion
                #region 如果设置上一行
                if (ProgramStatus == TestProgramStatus.CalPreviousPoint)
                {
                    i--;
                    // The second decrement is applied only while i is not negative. From the first
                    // row this makes the loop's increment return to row 0 instead of a negative
                    // index.
                    if (i >= 0) i--;
                    continue;
                }
                #endregion

                CloseDataInputPanel();

                //关闭补光灯
                SetLighting(false);

                // The stored reference is the live reading at confirmation, as in the other
                // stages.
                refPressure = base.RealReferencePressure.P;
                temperatureValue = GetReferenceTemperatureValue();

                //开始时间
                var currentDate = DateTime.Now;
                for (int j = 0; j < this.UUTTestPanels.Count; j++)
                {
                    var testPanel = UUTTestPanels[j] as AneroidBarometerTestPanelViewModel;
                    //从往返数据中获取一个数据（加载数据到Calc中）
                    testPanel.SelectedPressureSetPointData = null;

                    var testData1 = testPanel.UUTTestData as JJG272_2007_TestData;
                    // Row i of each panel's supplementary list receives this reading.
                    var dataItem = testData1.SupplementaryCorrectionValueResult.SetPointDataList[i];

                    dataItem.RefIndication = refPressure;
                    dataItem.TemperatureValue = temperatureValue;
                    dataItem.DUTIndication = testPanel.UUTValue;

                    dataItem.AssignmentData();
                    dataItem.Calculate();
                    dataItem.FinishTestDate = currentDate;
                }
            }

            // Only the displayed status is set to Vent; the controller was already vented before
            // the rows started.
            PressureControlStatusInfo = ProgramStatusBase.ChangeToStatus(PressureControlStatus.Vent, false);//放气

            return true;
        }
        #endregion

        #region   判稳
        /// <summary>
        /// The allowed deviation is AllowDeviationParameter % of the first panel's range span. With
        /// 0.1 and span 1100 it is 1.1, so set point 1000 and reference 1000.8 differ by 0.8 and
        /// pass. A negative set point uses NegativeAllowDeviationParameter when that option is
        /// enabled. The maxTolerance argument is not used in the comparison, and a missing set
        /// point or reference gives false. At least one panel must exist, and its UUTInfo must be a
        /// PressureGaugeInfo.
        /// </summary>
        public override Boolean IsReferencePressureCloseToCurrentSetPoint(double maxTolerance)
        {
            var range = ((UUTTestPanels[0].UUTInfo as PressureGaugeInfo).Range);

            #region  判断参考压力值是否接近当前的设置点
            if (CurrentSetPoint != null && RealReferencePressure != null)
            {
                // The set point is built in the profile range unit, and the difference comes from
                // Pressure subtraction with the live reference.
                var currSetPointValue = new Pressure(CurrentSetPoint.SetPoint, CalibrationProfile.Range.Unit.Name);
                // 比较偏差	
                double allowDeviationValue = CalibrationProfile.AllowDeviationParameter * 0.01 * range.GetSpan();

                if (CalibrationProfile.IsEnableNegativeAllowDeviationParameter && CurrentSetPoint.SetPoint < 0)
                {
                    allowDeviationValue = CalibrationProfile.NegativeAllowDeviationParameter * 0.01 * range.GetSpan();
                }

                return Math.Abs((currSetPointValue - RealReferencePressure).P) <= allowDeviationValue;
            }
            else
            {
                return false;
            }
            #endregion
        }
        #endregion

        #region  批量添加被检表
        /// <summary>
        /// Panels are added only when the dialog returns true. Any exception goes to
        /// ExceptionHelper and no panel is added.
        /// </summary>
        protected override void BatchNewUUT()
        {
            try
            {
                var vm = new AddUUTViewModel(this.TestConfiguration);//如果需要启用批量模式的话，请设置BatchModel为：true;
                var addResult = this._uiVisualizer.ShowDialog("Cal2UI_UUT_AddUUTView", vm);
                if (addResult.HasValue && addResult.Value)
                {
                    ProcessAddingUUTList(vm.UUTList);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }
        /// <summary>
        /// Same flow as the overload above, but the dialog is seeded with the given UUT list.
        /// </summary>
        protected override void BatchNewUUT(ObservableCollection<Cal2.DomainModel.UUT> uutList)
        {
            try
            {
                var vm = new AddUUTViewModel(uutList);  //如果需要启用批量模式的话，请设置BatchModel为：true;
                var addResult = this._uiVisualizer.ShowDialog("Cal2UI_UUT_AddUUTView", vm);
                if (addResult.HasValue && addResult.Value)
                {
                    ProcessAddingUUTList(vm.UUTList);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }
        /// <summary>
        /// The plugin's UUT list and unique numbers seed the dialog, with the third argument true.
        /// Accepted entries go through ProcessAddingUUTList like the other overloads.
        /// </summary>
        protected override void UserPluginDUTInfoSupplement(UUTResponseMsg uutMsg)
        {
            try
            {
                var vm = new AddUUTViewModel(uutMsg.UUTList, uutMsg.UniqueNoList, true);
                var addResult = this._uiVisualizer.ShowDialog("Cal2UI_UUT_AddUUTView", vm);
                if (addResult.HasValue && addResult.Value)
                {
                    ProcessAddingUUTList(vm.UUTList);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }
        #endregion

        #region 【基类重载】UUT方法实现

        /// <summary>
        ///  新增一台等待被校准的UUT
        /// </summary>
        /// <returns>是否已添加</returns>
        public override bool AddUUT(Cal2.DomainModel.UUT uut)
        {
            // The dialog receives AddUUTPanel as its refresh handler in addition to the direct
            // calls below.
            var uutClick = new RefreshUUTHandler(this.AddUUTPanel);

            var dlg = new EditUUTViewModel(uut, uutClick, base.TestConfiguration.Configuration, false)
            {
                Title = LanguageHelper.Instance.GetString("LANG_UUT_NEWUUT"),
                IsShowOnlyAddBtn = true,
                IsTestProgramEntry = true,
                IsEnableEditUUTType = false
            };

            var addResult = Cal2.Wpf.ModuleBase.ModuleManager.Instance.ShowView(_uiVisualizer, "EditUUTView", dlg, this.View, MyWindow);
            if (addResult.HasValue && addResult.Value)
            {
                // A missing Resolution only raises a warning; the UUT is still added. The prefill
                // rounding later uses each UUT's Resolution.
                if (!dlg.UUT.Resolution.HasValue)
                    ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_WARNING"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_RESOULATIONISNULL"));


                //非批量模式
                if (!dlg.IsBatchMode)
                {
                    AddUUTPanel(dlg.UUT);
                }
                else
                {
                    // In batch mode a panel is added for each UUT in BatchUUTList; an empty or
                    // null list adds none but still returns true.
                    if (dlg.BatchUUTList != null && dlg.BatchUUTList.Count > 0)
                    {
                        foreach (Cal2.DomainModel.UUT batchUUT in dlg.BatchUUTList)
                        {
                            AddUUTPanel(batchUUT);
                        }
                    }
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// 创建被检表面板
        /// </summary>        
        public override  UUTTestPanelViewModelBase CreateUUTTestPanel(UUTBaseInfo uutInfo)
        {
            // A UUTBaseInfo without a UUT gets one from ConvertToUUT before the panel is built.
            if (uutInfo.UUT == null)
            {
                uutInfo.UUT = uutInfo.ConvertToUUT();
            }

            AneroidBarometerTestPanelViewModel testPanelViewModel = new AneroidBarometerTestPanelViewModel(uutInfo, base.TestConfiguration, this);

            // Outside calibration mode the record is AsFound. In calibration mode the first set
            // option wins, in the order AsFound, AsLeft, AsFoundAndAsLeft; with none set it stays
            // AsFound.
            TestDataType testDataType = TestDataType.AsFound;
            if (IsCalibrationMode)
            {
                if (IsAsFoundSaveOption)
                    testDataType = TestDataType.AsFound;
                else if (IsAsLeftSaveOption)
                    testDataType = TestDataType.AsLeft;
                else if (IsAsFoundAsLeftSaveOption)
                    testDataType = TestDataType.AsFoundAndAsLeft;
            }

            testPanelViewModel.BuildCalibrationRecord(testDataType);            

            return testPanelViewModel;
        }

        /// <summary>
        /// 创建被检表面板（加载用）
        /// </summary>        
        public override UUTTestPanelViewModelBase CreateUUTTestPanel(CalibrationRecord record)
        {
            // Loads a saved record. The base builds the panel. A clone of the source record is
            // made, and when the panel has no test data, a copy of the AsFound data, or failing
            // that the AsLeft data, is taken. GetUUTTestDataClone reads the panel's existing
            // CalRecord, because CalRecord is only replaced with the clone afterwards.
            AneroidBarometerTestPanelViewModel testPanelViewModel = base.CreateUUTTestPanel(record) as AneroidBarometerTestPanelViewModel;

            CalibrationRecord clonedCalibrationRecord = null;
            if (record.SourceCalData != null)
            {
                clonedCalibrationRecord = CalibrationDataDAO.CreateCalibrationRecord(record.SourceCalData);
            }

            // The null-conditional makes this false when there is no source record. The stored
            // data must also be non-empty for the copy to be made.
            if (testPanelViewModel.UUTTestData == null && clonedCalibrationRecord?.SourceCalData.AsFoundData != null && clonedCalibrationRecord.SourceCalData.AsFoundData.Length > 0)
            {
                if (clonedCalibrationRecord.AsFoundData != null)
                {
                    testPanelViewModel.UUTTestData = GetUUTTestDataClone(testPanelViewModel, TestDataType.AsFound);
                }
            }

            if (testPanelViewModel.UUTTestData == null && clonedCalibrationRecord?.SourceCalData.AsLeftData != null && clonedCalibrationRecord.SourceCalData.AsLeftData.Length > 0)
            {
                if (clonedCalibrationRecord.AsLeftData != null)
                {
                    testPanelViewModel.UUTTestData = GetUUTTestDataClone(testPanelViewModel, TestDataType.AsLeft);
                }
            }

            testPanelViewModel.CalRecord = clonedCalibrationRecord;
            testPanelViewModel.InitializeOtherItemTestData();

            return testPanelViewModel;
        }

        /// <summary>
        /// 添加一台被校的压力计
        /// </summary>
        /// <param name="uutInfo">被检压力计信息</param>
        protected override void AddUUTPanel(UUTBaseInfo uutInfo)
        {
            // Unlike CreateUUTTestPanel, no calibration record is built here.
            AneroidBarometerTestPanelViewModel uutTestPanel = new AneroidBarometerTestPanelViewModel(uutInfo, base.TestConfiguration, this);
            base.UUTTestPanels.Add(uutTestPanel);
        }

        /// <summary>
        /// 被校压力计集合发生改变
        /// </summary>        
        protected override void UUTTestPanels_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // The base handler runs first. DUTTestPanel then tracks the first panel, or null when
            // the collection is empty.
            base.UUTTestPanels_CollectionChanged(sender, e);

            if (base.UUTTestPanels != null && base.UUTTestPanels.Count > 0)
                DUTTestPanel = base.UUTTestPanels.FirstOrDefault() as AneroidBarometerTestPanelViewModel;
            else
                DUTTestPanel = null;
        }
        #endregion

        #region   方法
        /// <summary>
        /// 基于检定状态的测试项目提示文本
        /// </summary>
        public override void SetCurrentTestItemText()
        {
            // A null status clears the text. Otherwise an item named X gives "[X]" followed by
            // CRLF, and a null item leaves the text unchanged.
            if (ProgramStatus == null)
            {
                CurrentTestItemText = String.Empty;
            }
            else if (CurrentControlTestItem != null)
            {
                CurrentTestItemText = String.Format("[{0}]\r\n", CurrentControlTestItem.TestItemName);
            }
        }

        /// <summary>
        /// 根据设置点，确定压力标准和温度标准
        /// </summary>
        public override void GetWorkingSolutionDevice(CalibrationPointInfo pointInfo)
        {
            // The base selects the pressure standard for the point. A virtual controller is then
            // marked stable so the pressure waits do not block on it.
            base.GetWorkingSolutionDevice(pointInfo);//获取压力标准

            //如果压力控制装置使用的是虚拟之压力控制器，则默认给以“控制稳定”状态
            if (this.IsVirtualPressureController)
            {
                this.RealControllerValue.StableState = true;
            }

            #region 获取当前正在使用的环境温度传递标准装置
            // Takes the first configured box device, and decides from it whether the box is
            // virtual, whether values are typed by hand and whether the box panel is shown.
            WorkingAneroidBarometerCalibrationBox = GetWorkingAneroidBarometerCalibrationBox();
            IsVirtualAneroidBarometerCalibrationBox = (WorkingAneroidBarometerCalibrationBox == null || WorkingAneroidBarometerCalibrationBox.CommInstance == null || WorkingAneroidBarometerCalibrationBox.CommInstance.IsVirtualed == true);
            IsManualInputCalibrationBoxValue = IsVirtualAneroidBarometerCalibrationBox;
            IsShowReferenceTemperatureBoxPanel = (WorkingAneroidBarometerCalibrationBox != null);

            #endregion
        }
        #endregion

        #region 其他方法
        /// <summary>
        /// 开始测试前核实以及初始化测试方案
        /// </summary>        
        protected override bool ValidateAndInitializeTestSolution()
        {
            // In test mode every check is skipped and the method returns true.
            if (!SystemTestDevice.IsTestMode)
            {
                // 核实以及初始化测试方案
                if (!base.ValidateAndInitializeTestSolution())
                    return false;

                //获取气压计并初始化
                if (!InitializeWorkingAneroidBarometerCalibrationBox())
                    return false;

                //验证气压计的状态
                if (!ValidWorkingAneroidBarometerCalibrationBox()) 
                    return false;
            }

            // 其他判断
            return true;
        }

        /// <summary>
        /// 获取气压计并初始化
        /// </summary>
        /// <returns></returns>
        protected bool InitializeWorkingAneroidBarometerCalibrationBox()
        {
            // Only refreshes the box panel's visibility and returns true.
            IsShowReferenceTemperatureBoxPanel = (WorkingAneroidBarometerCalibrationBox != null);

            return true;
        }

        /// <summary>
        /// 验证气压计的状态
        /// </summary>
        /// <returns></returns>
        protected bool ValidWorkingAneroidBarometerCalibrationBox()
        {
            // Returns true without checking the box.
            return true;
        }

        /// <summary>
        /// 在校准过程启动之前
        /// </summary>        
        protected override bool BeforeCalibrationProcess()
        {
            // The base result is ignored; this override returns true.
            base.BeforeCalibrationProcess();

            #region 读取环境温度设备的线程
            // 需要读取参考标准温度源温度
            _ReadBoxTemperatureLiveDataThread = new Thread(ReadTemperatureLiveData);
            // Background threads do not keep the process alive. The loop itself ends when
            // ProgramStatus reaches Finished, Stopping or Stopped.
            _ReadBoxTemperatureLiveDataThread.IsBackground = true;
            _ReadBoxTemperatureLiveDataThread.Name = "ReferenceReadLiveDataThread";
            LanguageHelper.Instance.SetNonUIThreadCulture(_ReadBoxTemperatureLiveDataThread);
            _ReadBoxTemperatureLiveDataThread.Start();

            // Every RealReferencePressure change is fed into the average collector through
            // OnPropertyChanged. OnStoppingCalibration removes this handler first.
            this.PropertyChanged += OnPropertyChanged;
            #endregion

            #region 读取平均参考压力值的线程
            // 需要读取平均参考压力值
            _ReadAverageReferencePressureThread = new Thread(ReadAverageReferencePressure);
            // This thread creates the average collector itself, so reference changes raised before
            // it starts are dropped by OnPropertyChanged.
            _ReadAverageReferencePressureThread.IsBackground = true;
            _ReadAverageReferencePressureThread.Name = "ReadAverageReferencePressureThread";
            LanguageHelper.Instance.SetNonUIThreadCulture(_ReadAverageReferencePressureThread);
            _ReadAverageReferencePressureThread.Start();
            #endregion

            // 初始化读取等待时间计时器
            _UpdateReadWaittingTimeTimer = new Timer(UpdateReadWaitingTime, null, Timeout.Infinite, Timeout.Infinite);

            // The read-interval timer is created dormant with infinite due time and period;
            // RestartUpdateReadWaitingTime starts it.
            return true;
        }

        /// <summary>
        /// 停止校准
        /// </summary>
        public override void OnStoppingCalibration()
        {
            // The handler is removed first so no further samples reach the average collector
            // during shutdown.
            this.PropertyChanged -= OnPropertyChanged;

            //等待读取线程结束
            int waitCount = 0;
            // Waits in 100 ms steps, at most six, while the reader thread's state is not Stopped.
            // The average-pressure thread is not waited for; it exits on the status alone.
            while (_ReadBoxTemperatureLiveDataThread != null && _ReadBoxTemperatureLiveDataThread.ThreadState != System.Threading.ThreadState.Stopped)
            {
                Thread.Sleep(100);
                if (++waitCount > 5)
                {
                    break;
                }
            }
            //强制停止
            if (waitCount > 5)
            {
                if (_ReadBoxTemperatureLiveDataThread != null && _ReadBoxTemperatureLiveDataThread.ThreadState != System.Threading.ThreadState.Stopped)
                {
                    // The reader's catch for ThreadAbortException returns quietly when Abort is
                    // called.
                    _ReadBoxTemperatureLiveDataThread.Abort();
                }
            }

            // 释放读取等待时间计时器
            if (_UpdateReadWaittingTimeTimer != null)
            {
                // The timer is disposed and the shown waiting time goes back to zero.
                _UpdateReadWaittingTimeTimer.Dispose();
                ReadWaittingTime = TimeSpan.Zero;
            }

            // 是否需要复位设备
            bool isNeedReturn = true;

            // Devices are left untouched in test mode, or when the run never started or has
            // already stopped.
            if (SystemTestDevice.IsTestMode || ProgramStatus == TestProgramStatus.NoStartup || ProgramStatus == TestProgramStatus.Stopped)
            {
                isNeedReturn = false; //未启动，无需重设
            }

            if (isNeedReturn == true)
            {
                // Lights off, box to measure mode, box vented, box connection closed, and then all
                // three status machines back to their idle values.
                SetLighting(false);

                SetMeasureTemperatureMode();
                VentTemperatureCalBox(true);
                CloseTemperatureCalBox();

                TemperatureControlStatusInfo = ProgramStatusBase.ChangeToStatus(TemperatureControlStatus.Standby, false);//待机状态	

                // 设置参考压力源 默认为 “Vent 测试状态”
                PressureControlStatusInfo = ProgramStatusBase.ChangeToStatus(PressureControlStatus.Vent, false);//放气	

                ReadingTimingStatusInfo = ProgramStatusBase.ChangeToStatus(ReadingTimingStatus.NoStartup, false); //设置为 "未启动" 状态		                   
            }

            // The base stop logic runs last, after the box has been reset.
            base.OnStoppingCalibration();
        }

        /// <summary>
       /// 执行超量程校准
       /// </summary>
       /// <returns>超量程的设置点</returns>
        public override OverPressureInfo ExecuteOverPressure()
        {
            // 超量程的长度
            double overLength = 2.5;
            // ExecuteOverPressure drives the reference a fixed 2.5 beyond the current set point,
            // then holds for 10 seconds. The direction comes from comparing two rows of the point
            // list.
            double defaultTempStableTimeSpanMax = 10;
            TimeSpan tempStableTimeSpanMax = TimeSpan.FromSeconds(defaultTempStableTimeSpanMax);
            PressureStableTimeSpanRequired = tempStableTimeSpanMax;
            //计算基于当前的压力量程是多大？                
            int total = CalibrationProfile.Points.Count;
            // sp is the index that AneroidBarometerCalibrationProfile.SetPointNumberToIndex
            // returns for PointIndex - 1. The sign of Points[PointIndex] minus Points[sp] gives
            // the direction. With a current point of 1000 and 950 at sp the sign is +1 and the
            // target is 1002.5.
            int sp = AneroidBarometerCalibrationProfile.SetPointNumberToIndex(PointIndex - 1, total);
            double overPressureSign = Math.Sign(CalibrationProfile.Points[PointIndex].SetPoint - CalibrationProfile.Points[sp].SetPoint);
            //通过量程的上下行（根据后一个值和前一个值减的值，值是正的，还是负的）。
            double overPressureValue = CurrentSetPoint.SetPoint + (overPressureSign * overLength);
            // CanCalPreviousPoint and CanCalNextPoint stay enabled in the OverPressure status.
            ProgramStatus = TestProgramStatus.OverPressure;

            if (IsVirtualPressureController == false)
            {
                IsOpenDataInputPanel = false;
            }

            // Rounds to PressureReferenceDigitDecimals, treating a negative value as 0. Math.Round
            // uses round-half-to-even, so 1002.5 at 0 digits becomes 1002.
            overPressureValue = Math.Round(overPressureValue, PressureReferenceDigitDecimals >= 0 ? PressureReferenceDigitDecimals : 0);
            Pressure overPressure = new Pressure(overPressureValue, CalibrationProfile.Range.Down.SUnit);
            //更改当前设定点
            CurrentSetPoint = new CalibrationPointInfo(overPressure);

         

            // Only a real controller is driven. Otherwise the operator is asked to apply the
            // pressure by hand.
            if (WorkingPressureController != null && WorkingPressureController.CommInstance.IsVirtualed == false)
            {
                //显示参考压力当前控制状态
                PressureControlStatusInfo = ProgramStatusBase.ChangeToStatus(PressureControlStatus.Control, false);

                // If the controller rejects the target, the method returns without waiting.
                if (!SetTargetPressure(overPressure))
                {
                    return null;
                }

                // One direct read, converted into the profile range unit, seeds
                // RealControllerValue before the first poll.
                Thread.Sleep(100);
                PressureControllerMeasureValue measureValue = (WorkingPressureController.CommInstance as IPressureController).GetPressureControllerLiveData();
                measureValue.CurrentPressure = new Pressure(UnitConverter.TransferUnit(measureValue.CurrentPressure.P, measureValue.CurrentPressure.Unit, CalibrationProfile.Range.Unit), CalibrationProfile.Range.Unit.Name);
                RealControllerValue = measureValue;

                #region 超量程阶段：直接控制在超量程的压力值
                //是否稳定的判据
                bool isControlStatus = false;
                bool isStableStatus = false;
                DateTime reachOverPressureTime = DateTime.Now;
                DateTime controlTime = DateTime.Now;
                // Polls every 0.2 s. The loop exits when the controller is stable and the
                // reference is within 2 % of the target, when the reference has stayed within 2 %
                // for longer than OverDuration × 5 seconds, when it overshoots by 2 %, or when a
                // status request arrives.
                while (true)
                {
                    //虚拟压力/设备直接进入数据采集状态
                    if (IsVirtualPressureController)
                    {
                        ProgramStatus = TestProgramStatus.CollectingData;
                    }

                    #region 如果停止了
                    if (ProgramStatus == TestProgramStatus.Stopping)
                    {
                        return null;
                    }
                    #endregion

                    #region 如果暂停了/重新校准/备用
                    if (ProgramStatus == TestProgramStatus.Pausing ||
                        ProgramStatus == TestProgramStatus.RedoCalCurrentPoint ||
                            ProgramStatus == TestProgramStatus.CalPreviousPoint ||
                            ProgramStatus == TestProgramStatus.CalNextPoint ||
                            ProgramStatus == TestProgramStatus.CollectingData)
                    {
                        break;
                    }
                    #endregion

                    DispatcherSleeper.Sleep(0.2); //200ms

                    if (RealControllerValue == null || RealControllerValue.IsFault) continue;

                    if (RealControllerValue.ControlMode == PressureControlMode.Control || RealControllerValue.ControlMode == PressureControlMode.Control) PressureControllerControlState = true;  //参考压力设备已经在进入控制状态并输出控制压力

                    try
                    {
                        if (RealReferencePressure == null || RealReferencePressure == Pressure.Empty) continue;

                        //参考压力与超量程压力的相对偏差
                        double overPressureDeviation = (overPressure - RealReferencePressure).P / overPressure.P;
                        // The relative deviation is (target - reference) / target. For target
                        // 1002.5 and reference 990 it is about 0.0125, which is inside the 2 %
                        // band. With OverDuration 2, staying in the band for more than 10 s ends
                        // the loop.
                        if (Math.Abs(overPressureDeviation) < 0.02)
                        {
                            if (!isControlStatus)
                            {
                                reachOverPressureTime = DateTime.Now;
                                isControlStatus = true;
                            }

                            //已到达超量程压力并保持足够时间
                            if ((DateTime.Now - reachOverPressureTime).TotalSeconds > CalibrationProfile.OverDuration * 5) break;
                        }
                        else
                        {
                            //已超出超量程压力
                            if (overPressure.P > 0 && RealReferencePressure.P >= overPressure.P * 1.02) break;
                            // For a negative target the overshoot test is mirrored: the reference
                            // must reach 1.02 × target or below. Leaving the band without
                            // overshooting resets the in-band state.
                            if (overPressure.P < 0 && RealReferencePressure.P <= overPressure.P * 1.02) break;
                            isControlStatus = false;
                        }
                    }
                    catch
                    {

                    }

                    PressureControllerStableState = RealControllerValue.StableState;

                    // controlTime moves to the first stable moment only while the reference is not
                    // yet in the band. It is the start of the 10-second hold that follows the
                    // loop.
                    if (PressureControllerStableState && isStableStatus == false)
                    {
                        isStableStatus = true;
                        if (!isControlStatus) controlTime = DateTime.Now;
                    }
                    else if (PressureControllerStableState == false)
                    {
                        isStableStatus = false;
                    }

                    // Both conditions together mark the excursion as stable and end the approach
                    // phase.
                    if (isStableStatus && isControlStatus)
                    {
                        this.PressureControlStatusInfo = ProgramStatusBase.ChangeToStatus(PressureControlStatus.Stable, true);

                        break;
                    }
                } // while

                // 启动持续控制之前的超量程控制状态；
                while (DateTime.Now - controlTime < tempStableTimeSpanMax)
                {
                    #region 如果暂停了/重新校准/备用
                    if (ProgramStatus == TestProgramStatus.Pausing ||
                        ProgramStatus == TestProgramStatus.RedoCalCurrentPoint ||
                        ProgramStatus == TestProgramStatus.CalPreviousPoint ||
                        ProgramStatus == TestProgramStatus.CalNextPoint ||
                        ProgramStatus == TestProgramStatus.CollectingData)
                    {
                        break;
                    }
                    #endregion

                    // Holds until 10 s after controlTime. If controlTime is older than that, the
                    // hold ends at once, and status requests also end it early.
                    DispatcherSleeper.Sleep(0.2); // 200 ms
                }
                #endregion
            }
            else
            {
                // With a virtual or missing controller, a message asks the operator to carry out
                // the over-pressure test at the computed value.
                DispatcherInvoke(() =>
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), String.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_PLEASEHANDLEOVERPRESSURETEST"), overPressure.ToString()));
                });
            }

            // Every path of this method returns null, so callers get no OverPressureInfo from it.
            return null;
        }

        /// <summary>
        /// 显示测试数据输入面板
        /// </summary>
        protected override void OpenDataInputPanel()
        {
            // Sets the local flag after the base call, so the panel is marked open after the base
            // has done its part.
            base.OpenDataInputPanel();
            IsOpenDataInputPanel = true;
        }

        /// <summary>
        /// 关闭测试数据输入面板
        /// </summary>
        private void CloseDataInputPanel()
        {
            // A virtual controller keeps the input panel open between points.
            if (IsVirtualPressureController)return;

            IsOpenDataInputPanel = false;
        }

        /// <summary>
        /// 档案中需要影响校准数据的更改
        /// </summary>
        /// <param name="profile">新的档案</param>
        protected override bool IsProfileChangeHasInfluenceToData(PressureCalibrationProfile profile)
        {
            // A null new profile is treated as having no influence, and a missing old profile as
            // having influence. Otherwise any change to the temperature order or temperatures, to
            // the pressure point list or to the reading interval counts.
            AneroidBarometerCalibrationProfile newProfile = profile as AneroidBarometerCalibrationProfile;
            AneroidBarometerCalibrationProfile oldProfile = CalibrationProfile as AneroidBarometerCalibrationProfile;

            if (newProfile == null) return false;
            if (oldProfile == null) return true;
            //温度系数校准点 
            else if (newProfile.IsLowTemperatureFirst != oldProfile.IsLowTemperatureFirst || newProfile.LowTemperatureSetPoint != oldProfile.LowTemperatureSetPoint || newProfile.HighTemperatureSetPoint != oldProfile.HighTemperatureSetPoint) return true;

            //压力校准点 
            else if (oldProfile.IsSetPointsListEqual(newProfile.Points) == false) return true;

            //读取间隔时间 
            else if (newProfile.ReadingInterval != oldProfile.ReadingInterval) return true;
            else return false;
        }

        /// <summary>
        /// 当程序状态设置为暂停时
        /// </summary>
        protected override void SetPauseStatus()
        {
            // Outside test mode, the controller is vented before pausing, unless the run is
            // already stopping or stopped.
            try
            {
                if (SystemTestDevice.IsTestMode == false)
                {
                    if (ProgramStatus == TestProgramStatus.Stopping || ProgramStatus == TestProgramStatus.Stopped)
                    {
                        return;
                    }

                    //放气
                    if (IsVirtualPressureController == false && WorkingPressureController.CommInstance.Online == true)
                    {
                        (WorkingPressureController.CommInstance as IPressureController).Vent();
                    }
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }

            // A stop that arrived first wins: the method returns without entering Paused.
            if (ProgramStatus == TestProgramStatus.Stopping || ProgramStatus == TestProgramStatus.Stopped)
            {
                return;
            }

            //暂停界面
            ProgramStatus = TestProgramStatus.Paused;

            //等待恢复
            while (this.ProgramStatus == TestProgramStatus.Paused)
            {
                // Blocks this thread, checking every 300 ms, until the UI moves ProgramStatus away
                // from Paused. The caller re-checks the new status afterwards.
                Thread.Sleep(300);
            }

            #region 如果停止了
            if (SystemTestDevice.IsTestMode == false)
            {
                if (ProgramStatus == TestProgramStatus.Stopping || ProgramStatus == TestProgramStatus.Stopped)
                {
                    return;
                }
            }
            #endregion
        }

        /// <summary>
        /// 跳过等待温度达到初始设置点
        /// </summary>
        private void SkipWaiting()
        {
            // The temperature, balance and reading-interval waits all treat CollectingData as the
            // end of their wait.
            ProgramStatus = TestProgramStatus.CollectingData;
        }

        /// <summary>
        /// 编辑温度传递标准装置信息
        /// </summary>
        private void EditTemperatureReferenceInfo()
        {
            // 硬件信息
            ConfigurableDevice deviceInfo = GetWorkingAneroidBarometerCalibrationBox();
            // The device is looked up again from the solution configuration, edited, and
            // reassigned so the displayed name and logo refresh.
            if (deviceInfo != null)
            {
                //修改设备信息
                base.EditLabDeviceInfo(deviceInfo);
                WorkingAneroidBarometerCalibrationBox = deviceInfo;
            }
        }

        /// <summary>
        /// 复制一份测试数据
        /// </summary>
        private TestDataBase GetUUTTestDataClone(AneroidBarometerTestPanelViewModel testPanelViewModel, TestDataType testDataType)
        {
            // asFoundTestData holds the source data, which is the AsLeft data when that type is
            // requested, and asLeftTestData holds the clone that is returned. The result is null
            // when the source is missing or is not JJG272_2007_TestData.
            JJG272_2007_TestData asFoundTestData = null;
            JJG272_2007_TestData asLeftTestData = null;

            if (testDataType == TestDataType.AsFound)
                asFoundTestData = testPanelViewModel.CalRecord.AsFoundData as JJG272_2007_TestData;
            else if (testDataType == TestDataType.AsLeft)
                asFoundTestData = testPanelViewModel.CalRecord.AsLeftData as JJG272_2007_TestData;

            if (asFoundTestData != null)
            {
                // Cloning comes first. The clone's profile is compared against a clone of the
                // source profile below.
                asLeftTestData = asFoundTestData.Clone() as JJG272_2007_TestData;

                //检定规程组合不同，数据组合也不相同
                var asFoundCalProfile = asFoundTestData.Profile.Clone() as AneroidBarometerCalibrationProfile;
                var asLeftCalProfile = asLeftTestData.Profile as AneroidBarometerCalibrationProfile;

                //为新的对象赋值，赋值这一步非常重要
                asLeftTestData.DataMapping();

                // For each item the source profile does not show, the clone takes over the
                // source's item settings and result list, so hidden items keep their earlier data.
                if (!asFoundCalProfile.TestItemOfTemperatureCoefficient.IsShowTestItem)
                {
                    asLeftCalProfile.TestItemOfTemperatureCoefficient = asFoundCalProfile.TestItemOfTemperatureCoefficient;
                    asLeftTestData.TemperatureCoefficientResult = asFoundTestData.TemperatureCoefficientResult;
                }

                if (!asFoundCalProfile.TestItemOfBarometricError.IsShowTestItem)
                {
                    asLeftCalProfile.TestItemOfBarometricError = asFoundCalProfile.TestItemOfBarometricError;
                    asLeftTestData.SetPointResult = asFoundTestData.SetPointResult;
                }

                if (!asFoundCalProfile.TestItemOfSupplementaryCorrectionValue.IsShowTestItem)
                {
                    asLeftCalProfile.TestItemOfSupplementaryCorrectionValue = asFoundCalProfile.TestItemOfSupplementaryCorrectionValue;
                    asLeftTestData.SupplementaryCorrectionValueResult = asFoundTestData.SupplementaryCorrectionValueResult;
                }

                // Appearance and other checks come from the panel's OtherItemTestData when it
                // exists, and otherwise from the source data.
                var otherItemTestData = testPanelViewModel.OtherItemTestData != null ? testPanelViewModel.OtherItemTestData as JJG272_2007_TestData : asFoundTestData;

                //重新附值外观与其试验检定值（注意克隆浅复制对象，赋值对象中的对象时，不能同事赋值两个对象，不然会形成互相牵制）
                asLeftTestData.TestItemOfAppearanceCheck = otherItemTestData.TestItemOfAppearanceCheck;
                asLeftTestData.TestItemOfOtherCheck = otherItemTestData.TestItemOfOtherCheck;


            }

            return asLeftTestData;
        }


        /// <summary>
        /// 获取当前正在使用的环境温度传递标准装置
        /// </summary>        
        private ConfigurableDevice GetWorkingAneroidBarometerCalibrationBox()
        {
            // 硬件信息
            foreach (var iDeviceConfig in TestConfiguration.TestSolution.SolutionConfigs)
            {
                // Matches the first solution config whose InterfaceID equals the name of
                // IAneroidBarometerCalibrationBox, and returns its first device, or null when that
                // config has none.
                if (iDeviceConfig.InterfaceInfo.InterfaceID.Equals(typeof(IAneroidBarometerCalibrationBox).Name))
                {
                    if (iDeviceConfig.InterfaceSolutionDevices == null || iDeviceConfig.InterfaceSolutionDevices.Count == 0)
                        return null;
                    else
                        return iDeviceConfig.InterfaceSolutionDevices[0];
                }
            }

            return null;
        }

        /// <summary>
        /// 确认环境信息
        /// </summary>
        /// <returns></returns>
        private bool ConfirmEnvironmentalInformation()
        {
            // The dialog is shown synchronously on the dispatcher, and its Profile is stored in
            // _EnvironmentProfile whatever the result. The method returns true only when the
            // dialog returns true.
            bool? confirmEnvironmentalInformationResult = null;
            DispatcherInvoke(() =>
            {
                var uiManager = new ConfirmEnvironmentalInformationViewModel();
                uiManager.Initialize(this);
                confirmEnvironmentalInformationResult = this._uiVisualizer.ShowDialog("Cal2UI_PressureTestProgram_AneroidBarometerConfirmEnvironmentalInformationView", uiManager);
                _EnvironmentProfile = uiManager.Profile;
            });

            return confirmEnvironmentalInformationResult.HasValue && confirmEnvironmentalInformationResult.Value;
        }

        /// <summary>
        /// 切换到下一个工序
        /// </summary>
        /// <param name="step"></param>
        private void SwitchToNextProcessTestItem(int step)
        {
            // Clears IsCalibrating on every item, moves step times along Next and flags the new
            // item. The walk must not run past the end of the list.
            foreach (var item in ProcessTestItemToDoList) item.IsCalibrating = false;

            for (int i = 0; i < step; i++)
                SelectedProcessTestItem = SelectedProcessTestItem.Next;

            SelectedProcessTestItem.IsCalibrating = true;
        }

        /// <summary>
        /// 定温测试时的压力参考值
        /// </summary>
        /// <returns></returns>
        private double GetReferencePressureValue()
        {
            // With the average option on, the result is the running average, which can be NaN
            // before any sample. Otherwise it is the set point for a virtual controller or the
            // live reference reading.
            double refPressure = double.NaN;
            //如果使用的是参考压力平均值
            if (CanUseAverageReferencePressure)
            {
                refPressure = AverageReferencePressureValue;
            }
            //不是使用的压力平均值，如果压力控制器是虚拟的话，压力参考值为设置点
            else
            {
                if (IsVirtualPressureController)
                {
                    refPressure = CurrentSetPoint.SetPoint;
                }
                else
                {
                    refPressure = RealReferencePressure.P;
                }
            }

            return refPressure;
        }

        /// <summary>
        /// 温度参考值
        /// </summary>
        private double GetReferenceTemperatureValue()
        {
            //定温过程，被测表的环境温度一致，都是当前控制温度
            double temperatureValue = double.NaN;
            // A virtual box returns its target temperature. A real box returns its current
            // temperature, or NaN when none has been read.
            if (IsVirtualAneroidBarometerCalibrationBox)
            {
                temperatureValue = RealCalibrationBoxValue.TargetTemperature.Value;
            }
            else
            {
                if (RealCalibrationBoxValue.CurrentTemperature != null) temperatureValue = RealCalibrationBoxValue.CurrentTemperature.Value;
            }

            return temperatureValue;
        }

        /// <summary>
        /// 控制压力直到压力控于设定值
        /// </summary>
        private void ExecuteControlPressureUntilStable(object setPoint)
        {
            // Takes an object so it can run as a Task action. It controls to the given value in
            // the profile's lower-range unit, and then waits with either three consecutive stable
            // controller polls or the reference algorithm.
            double controlPressureValue = (double)setPoint;
            Pressure pressureSetPoint = new Pressure(controlPressureValue, CalibrationProfile.Range.Down.SUnit);
            CurrentSetPoint = new CalibrationPointInfo(pressureSetPoint);

            //显示参考压力当前控制状态
            PressureControlStatusInfo = ProgramStatusBase.ChangeToStatus(PressureControlStatus.Control, false);

            #region 控制压力
            ControlPressureStatus status = ExecuteControlPressure(pressureSetPoint, 200);
            // Error and Skip both end the method before the stability wait and without marking the
            // status Stable.
            if (status == ControlPressureStatus.Error || status == ControlPressureStatus.Skip) return;
            #endregion

            #region 开始控压稳定过程
            if (CalibrationProfile.IsReferenceJudgeStable == false)
            {
                //虚拟模式下，不需要稳定
                if (IsVirtualPressureController == false)
                {
                    // 设备精度
                    //看设备是否稳定了3次。
                    int countStable = 0;
                    while (true)
                    {
                        #region 如果停止了
                        if (ProgramStatus == TestProgramStatus.Stopping)
                        {
                            return;
                        }
                        #endregion

                        #region 如果暂停了/重新校准/备用
                        if (ProgramStatus == TestProgramStatus.Pausing ||
                            ProgramStatus == TestProgramStatus.RedoCalCurrentPoint ||
                            ProgramStatus == TestProgramStatus.CalPreviousPoint ||
                            ProgramStatus == TestProgramStatus.CalNextPoint ||
                            ProgramStatus == TestProgramStatus.CollectingData)
                        {
                            break;
                        }
                        #endregion

                        DispatcherSleeper.Sleep(0.1);

                        if (RealControllerValue == null)
                        {
                            continue;
                        }

                        //判断控压表状态，如果控压表出现故障，跳过本次判断。
                        if (RealControllerValue.IsFault) continue;
                        if (RealControllerValue.ControlMode == PressureControlMode.Control || RealControllerValue.ControlMode == PressureControlMode.Control) PressureControllerControlState = true;  //参考压力设备已经在进入控制状态并输出控制压力
                        if (RealControllerValue.StableState == false) countStable = 0;
                        else countStable += 1;
                        PressureControllerStableState = RealControllerValue.StableState;

                        //参考标准器控压稳定了N次
                        if (RealControllerValue != null && RealControllerValue.StableState && countStable >= 3) break;
                    }
                }
            }
            else
            {
                //参考压力的算法判断
                //虚拟模式下，不需要稳定
                if (IsVirtualReference == false)
                {
                    //设定波动值；设定的数据限值与最大数据限值
                    double limitFluctuateValue = 1d / CalibrationProfile.Stability;
                    int limitCountCapacity = CalibrationProfile.LimitCountCapacity;
                    TimeSpan limitTimeCapacity = TimeSpan.FromSeconds(CalibrationProfile.LimitTimeCapacity);

                    BalanceInstance = new DataCollector(limitFluctuateValue, limitCountCapacity, limitTimeCapacity);
                    while (true)
                    {
                        #region 如果停止了
                        if (ProgramStatus == TestProgramStatus.Stopping)
                        {
                            return;
                        }
                        #endregion

                        #region 如果暂停了/重新校准/备用
                        if (ProgramStatus == TestProgramStatus.Pausing ||
                            ProgramStatus == TestProgramStatus.RedoCalCurrentPoint ||
                            ProgramStatus == TestProgramStatus.CalPreviousPoint ||
                            ProgramStatus == TestProgramStatus.CalNextPoint ||
                            ProgramStatus == TestProgramStatus.CollectingData)
                        {
                            break;
                        }
                        #endregion

                        DispatcherSleeper.Sleep(0.1);
                        if (RealControllerValue == null)
                        {
                            continue;
                        }

                        //判断控压表状态，如果控压表出现故障，跳过本次判断。
                        if (RealControllerValue.IsFault) continue;
                        if (RealControllerValue.ControlMode == PressureControlMode.Control || RealControllerValue.ControlMode == PressureControlMode.Control) PressureControllerControlState = true;  //参考压力设备已经在进入控制状态并输出控制压力

                        PressureControllerStableState = IsStableByReferenceJudge(PRESSURE_STABLE_TOLERANCE);
                        //虚拟模式下，不需要稳定
                        if (IsVirtualPressureController) PressureControllerStableState = true;

                        // Leaves as soon as the judgement passes; this path has no set-point
                        // proximity check.
                        if (RealControllerValue != null && PressureControllerStableState == true) break;  //参考标准器稳定
                    }
                }
            }
            #endregion
            PressureControlStatusInfo = ProgramStatusBase.ChangeToStatus(PressureControlStatus.Stable, true);
        }

        /// <summary>
        /// 控制温度直到稳定
        /// </summary>
        /// <param name="setPoint"></param>
        private void ExecuteControlTemperatureUntilStable(object setPoint)
        {
            // Runs on the task started by the error and supplementary stages. It sets the target,
            // builds a new collector from the profile's stability settings and polls every 0.1 s
            // until the box is stable or a status request arrives.
            double temperatureValue = (double)setPoint;

            var profile = CalibrationProfile as AneroidBarometerCalibrationProfile;

            // DUTTestPanel must be set when this task starts.
            var allTestData = DUTTestPanel.UUTTestData as JJG272_2007_TestData;
            var uutInfo = allTestData.UUTInfo as AneroidBarometerInfo;

            var startTemperature = new Temperature();
            startTemperature.Value = temperatureValue;
            startTemperature.Unit = Selbera.Domain.Thermology.TemperatureUnit.Parse(AneroidBarometerInfo.DefaultTemperatureUnitString);

            #region 开始稳定
            Double stableTemperature = profile.TemperatureStableLimit; // 温度稳定限值
            int temperaturePointsPerMinute = (int)(profile.TemperatureStableLong * profile.TemperaturePointsPerMinute);//稳定判断所需的采集次数
            TimeSpan temperatureLimitTimeCapacity = TimeSpan.FromMinutes(profile.TemperatureStableLong);//稳定值要保持的时间
            TemperatureControlStatusInfo = ProgramStatusBase.ChangeToStatus(TemperatureControlStatus.Control, false);
            SetTargetTemperature(startTemperature);
            StartCollectingBoxTemperature(stableTemperature, temperaturePointsPerMinute, temperatureLimitTimeCapacity);
            while (true)
            {
                #region 如果停止了
                if (ProgramStatus == TestProgramStatus.Stopping)
                {
                    return;
                }
                #endregion

                #region 如果暂停了/重新校准/备用
                if (ProgramStatus == TestProgramStatus.Pausing ||
                    ProgramStatus == TestProgramStatus.RedoCalCurrentPoint ||
                    ProgramStatus == TestProgramStatus.CalPreviousPoint ||
                    ProgramStatus == TestProgramStatus.CalNextPoint ||
                    ProgramStatus == TestProgramStatus.CollectingData)
                {
                    break;
                }
                #endregion

                DispatcherSleeper.Sleep(0.1);
                // Polls before the first valid temperature are skipped. A virtual box has a value
                // as soon as its target is set.
                if (double.IsNaN(GetReferenceTemperatureValue()))
                {
                    continue;
                }

                BoxTemperatureStableState = IsTemperatureStableByReferenceJudge();
                PressureControllerStableState = BoxTemperatureStableState;
                // Stability copies into the pressure stable flag as well, which is what the view
                // shows for this phase.
                if (PressureControllerStableState == true) break;//温度已进入控制稳定
            }
            #endregion
            TemperatureControlStatusInfo = ProgramStatusBase.ChangeToStatus(TemperatureControlStatus.Stable, true);
        }

        /// <summary>
        /// 等待环境温度平衡
        /// </summary>
        private void WaitEnvironmentTemperatureBalance(TimeSpan duration)
        {
            // A do-while, so at least one 0.1 s poll happens. Stopping breaks and the interrupt
            // statuses return; either way the method ends early without changing the status.
            DateTime startWaitTime = DateTime.Now;
            DateTime nowWaitTime = startWaitTime;
            do
            {
                #region 如果停止了
                if (ProgramStatus == TestProgramStatus.Stopping)
                {
                    break;
                }
                #endregion

                #region 如果暂停了/重新校准/备用
                if (ProgramStatus == TestProgramStatus.Pausing ||
                    ProgramStatus == TestProgramStatus.RedoCalCurrentPoint ||
                    ProgramStatus == TestProgramStatus.CalPreviousPoint ||
                    ProgramStatus == TestProgramStatus.CalNextPoint ||
                    ProgramStatus == TestProgramStatus.CollectingData)
                {
                    return;
                }
                #endregion

                DispatcherSleeper.Sleep(0.1);
                nowWaitTime = DateTime.Now;
            } while (nowWaitTime - startWaitTime < duration);
        }

        /// <summary>
        /// Background loop that polls about every 0.1 s until the run is finished, stopping or
        /// stopped. A real box supplies current and target temperatures and one collector sample
        /// per poll. In test or virtual mode the current temperature is simulated from the target,
        /// or from the profile's environment temperature, stamped in C.
        /// </summary>
        private void ReadTemperatureLiveData()
        {
            while (true)
            {
                #region 循环停止条件
                if (this.ProgramStatus == TestProgramStatus.Finished || ProgramStatus == TestProgramStatus.Stopping || ProgramStatus == TestProgramStatus.Stopped)
                {
                    return;
                }
                #endregion

                DispatcherSleeper.Sleep(0.1);

                try
                {
                    if (SystemTestDevice.IsTestMode == false && !IsVirtualAneroidBarometerCalibrationBox)
                    {
                        if (WorkingAneroidBarometerCalibrationBox != null && WorkingAneroidBarometerCalibrationBox.CommInstance.IsVirtualed == false)
                        {
                            IAneroidBarometerCalibrationBox barometer;
                            if (TryGetIAneroidBarometerCalibrationBoxInstance(WorkingAneroidBarometerCalibrationBox, out barometer))
                            {
                                RealCalibrationBoxValue.CurrentTemperature = barometer.GetTemperature();
                                RealCalibrationBoxValue.TargetTemperature = barometer.GetTargetTemperature();
                            }
                            else
                            {
                                // If the interface cannot be obtained, both temperatures become
                                // Empty, so the stability checks see no valid reading.
                                RealCalibrationBoxValue.CurrentTemperature = Cal2.MetrologyBase.Temperatures.Temperature.Empty;
                                RealCalibrationBoxValue.TargetTemperature = Cal2.MetrologyBase.Temperatures.Temperature.Empty;
                            }

                            // GetReferenceTemperatureValue is sampled here, which for a real box
                            // is the current temperature or NaN.
                            if(_BoxTemperatureBalanceInstance!=null)_BoxTemperatureBalanceInstance.Add(GetReferenceTemperatureValue());
                        }
                    }
                    else
                    {
                        var temperature = new Temperature();
                        if (RealCalibrationBoxValue.TargetTemperature != null)
                        {
                            temperature.Value = RealCalibrationBoxValue.TargetTemperature.Value;
                        }
                        else
                        {
                            temperature.Value = _EnvironmentTemperatureValueWithUnitC;
                        }

                        // 虚拟返回的温度单位设置的是C
                        temperature.Unit = Selbera.Domain.Thermology.TemperatureUnit.C;
                        RealCalibrationBoxValue.CurrentTemperature = temperature;

                        if (_BoxTemperatureBalanceInstance != null) _BoxTemperatureBalanceInstance.Add(RealCalibrationBoxValue.CurrentTemperature.Value);
                    }
                }
                catch (ThreadAbortException)
                {
                    // Abort from OnStoppingCalibration ends the thread quietly.
                    return;
                }
                catch (UserException)
                {
                    //配置文件缺失、串口被占用等可预知的问题……
                    return;
                }
                catch (Exception ex)
                {
                    // Other exceptions are logged unless the run is ending, and polling carries
                    // on.
                    if (ProgramStatus != TestProgramStatus.Finished &&
                        ProgramStatus != TestProgramStatus.Stopped &&
                        ProgramStatus != TestProgramStatus.Stopping)
                    {
                        Cal2Logger.Instance.Exception(ex);
                    }
                }
            }
        }

        private void ReadAverageReferencePressure()
        {
            // With a non-aneroid profile the thread ends at once, the collector stays null, and
            // the average stays NaN.
            var profile = CalibrationProfile as AneroidBarometerCalibrationProfile;
            if (profile != null)
            {
                //设定波动值；设定的数据限值与最大数据限值
                double limitFluctuateValue = 1d / CalibrationProfile.Stability;
                // The collector window is PressureRefValueAverageLong minutes, with the reciprocal
                // of Stability as its limit.
                TimeSpan limitTimeCapacity = TimeSpan.FromMinutes(profile.PressureRefValueAverageLong);

                _AverageReferencePressureBalanceInstance = new DataCollector(limitFluctuateValue, limitTimeCapacity);
                while (true)
                {
                    #region 如果停止了
                    if (ProgramStatus == TestProgramStatus.Finished || ProgramStatus == TestProgramStatus.Stopping || ProgramStatus == TestProgramStatus.Stopped)
                    {
                        break;
                    }
                    #endregion

                    DispatcherSleeper.Sleep(0.1);

                    // Republishes the collector's Average every 0.1 s. The setter only reformats
                    // the string when the value changes.
                    AverageReferencePressureValue = _AverageReferencePressureBalanceInstance.Average;
                }
            }
        }

        /// <summary>
        /// 启动刷新等待时间计时器
        /// </summary>
        /// <param name="startReadingTime">开始读取等待的时间</param>
        private void RestartUpdateReadWaitingTime(DateTime startReadingTime)
        {
            // The start time is set before the timer is restarted, so the first tick, due at 0 ms,
            // already measures from the new start.
            _StartReadingTime = startReadingTime;
            if (_UpdateReadWaittingTimeTimer != null) _UpdateReadWaittingTimeTimer.Change(0, 100);
        }

        /// <summary>
        /// 读取等待时间是否到时
        /// </summary>       
        private bool IsReadWaittingTimeOut(TimeSpan readingInterval)
        {
            // With a 10-minute interval this turns true on the first tick at or after 00:10:00.
            bool result = ReadWaittingTime >= readingInterval;

            return result;
        }

        private void UpdateReadWaitingTime(object state)
        {
            // Runs on a thread-pool thread every 100 ms and keeps running between rows; each
            // restart only moves the start time.
            ReadWaittingTime = DateTime.Now - _StartReadingTime;
        }
        #endregion

        #region   标准装置操作

        /// <summary>
        /// 尝试获取环境温度传递装置的接口实例
        /// </summary>
        /// <returns>IAneroidBarometerCalibrationBox</returns>
        private Boolean TryGetIAneroidBarometerCalibrationBoxInstance(ConfigurableDevice aneroidBarometerCalibrationBox, out IAneroidBarometerCalibrationBox instance)
        {
            // Returns false in test mode, for a missing or virtual box, or when the communication
            // instance does not implement the box interface. Every device helper below depends on
            // this check.
            instance = null;

            //测试代码：或虚拟模式下
            if (SystemTestDevice.IsTestMode) return false;
            if (aneroidBarometerCalibrationBox == null || aneroidBarometerCalibrationBox.CommInstance == null || aneroidBarometerCalibrationBox.CommInstance.IsVirtualed == true) return false;

            //获取接口实例
            IAneroidBarometerCalibrationBox tmpInstance = aneroidBarometerCalibrationBox.CommInstance as IAneroidBarometerCalibrationBox;
            if (tmpInstance == null) return false;

            //返回
            instance = tmpInstance;
            return true;
        }

        /// <summary>
        /// 启动震动器
        /// </summary>
        private Boolean StartShake()
        {
            IAneroidBarometerCalibrationBox instance;
            // Returns the device's result, or false when no real box is reachable.
            if (TryGetIAneroidBarometerCalibrationBoxInstance(WorkingAneroidBarometerCalibrationBox, out instance)) return instance.StartShake();

            return false;
        }

        /// <summary>
        /// 控制补光灯
        /// </summary>
        /// <param name="on">开启/关闭</param>
        private Boolean SetLighting(Boolean on)
        {
            IAneroidBarometerCalibrationBox instance;
            // Returns the device's result, or false when no real box is reachable; nothing is
            // switched in virtual mode.
            if (TryGetIAneroidBarometerCalibrationBoxInstance(WorkingAneroidBarometerCalibrationBox, out instance)) return instance.SetLighting(on);

            return false;
        }

        /// <summary>
        /// 设置环境温度传递装置为控温模式
        /// </summary>
        private Boolean SetControlTemperatureMode()
        {
            IAneroidBarometerCalibrationBox instance;
            // Returns false without a real box.
            if (TryGetIAneroidBarometerCalibrationBoxInstance(WorkingAneroidBarometerCalibrationBox, out instance)) return instance.SetControlMode();

            return false;
        }

        /// <summary>
        /// 设置环境温度传递装置为测量模式
        /// </summary>
        private Boolean SetMeasureTemperatureMode()
        {
            IAneroidBarometerCalibrationBox instance;
            // Returns false without a real box.
            if (TryGetIAneroidBarometerCalibrationBoxInstance(WorkingAneroidBarometerCalibrationBox, out instance)) return instance.SetMeasureMode();

            return false;
        }

        /// <summary>
        /// 设置环境温度传递装置控温目标值
        /// </summary>
        private Boolean SetTargetTemperature(Temperature targetT)
        {
            // The target is stored in RealCalibrationBoxValue even when no device accepted it.
            // Virtual mode relies on this, because the reader thread copies the target into the
            // current temperature.
            Boolean retValue = false;
            IAneroidBarometerCalibrationBox instance;
            if (TryGetIAneroidBarometerCalibrationBoxInstance(WorkingAneroidBarometerCalibrationBox, out instance))
                retValue = instance.SetTargetTemperature(targetT);

            RealCalibrationBoxValue.TargetTemperature = targetT;
            return retValue;
        }

        /// <summary>
        /// 放气环境温度传递装置
        /// </summary>
        /// <param name="isVent">True:放气 False:关闭放气</param>
        private Boolean VentTemperatureCalBox(Boolean isVent)
        {
            // IsTemperatureStatusVent changes only when the device reports success.
            IAneroidBarometerCalibrationBox instance;
            if (TryGetIAneroidBarometerCalibrationBoxInstance(WorkingAneroidBarometerCalibrationBox, out instance))
            {
                Boolean retValue = instance.SetVenting(isVent);
                if (retValue) IsTemperatureStatusVent = isVent;
                return retValue;
            }

            return false;
        }

        /// <summary>
        /// 关闭环境温度传递装置
        /// </summary>
        private Boolean CloseTemperatureCalBox()
        {
            // The interface instance is treated as an ISolutionDevice and closed if it is online.
            // The method returns true whenever a real box was found.
            IAneroidBarometerCalibrationBox instance;
            if (TryGetIAneroidBarometerCalibrationBoxInstance(WorkingAneroidBarometerCalibrationBox, out instance))
            {
                var device = (instance as ISolutionDevice);
                if (device.Online) device.Close();
                return true;
            }

            return false;
        }

        /// <summary>
        /// 开始采集温度传递装置温度
        /// </summary>
        /// <param name="temperatureLimitFluctuateValue">数据波动限值</param>
        /// <param name="temperatureLimitCountCapacity">数据最大个数</param>
        /// <param name="temperatureLimitTimeCapacity">稳定持续时间</param>
        private void StartCollectingBoxTemperature(double temperatureLimitFluctuateValue, Int32 temperatureLimitCountCapacity, TimeSpan temperatureLimitTimeCapacity)
        {
            // A new collector replaces any previous one. Its limits are copied into
            // RealCalibrationBoxValue for display.
            _BoxTemperatureBalanceInstance = new DataCollector(temperatureLimitFluctuateValue, temperatureLimitCountCapacity, temperatureLimitTimeCapacity, true);
            RealCalibrationBoxValue.LimitTimeCapacity = _BoxTemperatureBalanceInstance.LimitTimeCapacity;
            RealCalibrationBoxValue.LimitFluctuateValue = _BoxTemperatureBalanceInstance.LimitFluctuateValue;
        }

        /// <summary>
        /// 判断是否温度稳定
        /// </summary>
        /// <returns></returns>
        private bool IsTemperatureStableByReferenceJudge()
        {
            //虚拟温度传递装置
            if (IsVirtualAneroidBarometerCalibrationBox)
            {
                // A virtual box counts as stable without looking at the collector.
                return true;
            }

            //根据容器的大小，判断保存的数据是否是稳定值。
            else if (_BoxTemperatureBalanceInstance != null)
            {
                // The fluctuation seen so far is copied for display. Stability also requires the
                // reading to be within 0.5 of the target.
                RealCalibrationBoxValue.ActualFluctuateValue = _BoxTemperatureBalanceInstance.ActualFluctuateValue;

                return _BoxTemperatureBalanceInstance.IsStable && IsBoxTemperatureCloseToCurrentSetPoint();
            }

            return false;
        }

        /// <summary>
        /// 判断定温槽温度是否已接近当前设定定温温度
        /// </summary>
        /// <returns></returns>
        private Boolean IsBoxTemperatureCloseToCurrentSetPoint()
        {
            // 从设置值开始
            if (double.IsNaN(RealCalibrationBoxValue.TargetTemperature.Value) == false && double.IsNaN(RealCalibrationBoxValue.CurrentTemperature.Value) == false)
            {
                // With target 25.0 and current 24.6 the difference of 0.4 passes; with 24.4 it
                // fails. A NaN on either side gives false.
                return Math.Abs(RealCalibrationBoxValue.TargetTemperature.Value - RealCalibrationBoxValue.CurrentTemperature.Value) <= 0.5/*温度稳定的允差*/;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 判断定温槽温度是否稳定
        /// </summary>
        /// <returns></returns>
        private bool IsBoxTemperatureKeepStable()
        {

            #region 稳定期间：记录温度的最高值与最低值，判断波动是否超出允差
            // Widens the running min and max with the current reading and passes while max - min
            // stays within 0.5. A NaN reading counts as unstable, which makes the coefficient
            // stage retry stabilisation.
            if (double.IsNaN(RealCalibrationBoxValue.TargetTemperature.Value) == false && double.IsNaN(RealCalibrationBoxValue.CurrentTemperature.Value) == false)
            {
                double curTemp = RealCalibrationBoxValue.CurrentTemperature.Value;
                if (curTemp < _MinStableTemperatureValue) _MinStableTemperatureValue = curTemp;
                if (curTemp > _MaxStableTemperatureValue) _MaxStableTemperatureValue = curTemp;

                return Math.Abs(_MaxStableTemperatureValue - _MinStableTemperatureValue) <= 0.5/*温度稳定的允差*/;
            }
            else
            {
                return false;
            }
            #endregion
        }

        /// <summary>
        /// 把double四舍五入保存为string
        /// </summary>        
        private String DoubleValueToStringValue(Double doubleValue, Int32 digits)
        {
            // NaN becomes an empty string, and any other value goes to DecimalDigitsRound.Round
            // with the given number of digits.
            String stringValue = String.Empty;
            if (double.IsNaN(doubleValue)) stringValue = String.Empty;
            else stringValue = Cal2.Util.DecimalDigitsRound.Round(doubleValue, digits);

            return stringValue;
        }

        private void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only this view model's own RealReferencePressure notifications are used. Each one
            // adds the reading's P value to the average collector, once that collector exists.
            if (sender is AneroidBarometerTestProgramViewModel)
            {
                //此代码主要为了获取参考压力的平均值；不止用于“环境压力的确认过程中”；
                if (e.PropertyName == "RealReferencePressure")
                {
                    if (RealReferencePressure != null && _AverageReferencePressureBalanceInstance != null)
                    {
                        _AverageReferencePressureBalanceInstance.Add(RealReferencePressure.P);
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// 计时器输出格式
        /// </summary>
        public string TimeSpanFormat = @"hh\:mm\:ss";
    }
}
