using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Cal2.Core.Extensions;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.Device.Base;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Pressure;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.SubDUTType;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.DomainModel.TestConfiguration.ViewModels;
using Cal2.Exceptions;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.MeasureValue;
using Cal2.MetrologyBase.Temperatures;
using Cal2.UserPlugin;
using Cal2.Util;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.BarometerTestProgram.Utils;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.UUT.ViewModels;
using TemperatureUnit = Selbera.Domain.Thermology.TemperatureUnit;

namespace Cal2.Wpf.Modules.BarometerTestProgram.ViewModels
{
    /// <summary>
    /// NonShared creation makes the composition container build a new instance for each import, so
    /// every opened test program window has its own status fields, threads and timer.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2_JJG272_2024_AneroidBarometerTestProgramVM")]
    public class JJG272_2024_AneroidBarometerTestProgramViewModel : PressureTestProgramBaseViewModel
    {
        #region Fields

        /// <summary>
        /// Number of digits used by DoubleValueToStringValue when AverageReferencePressureValue is
        /// turned into its display string.
        /// </summary>
        private const int NUMBER_DIGITS = 4;
        /// <summary>
        /// Tolerance passed to IsStableByReferenceJudge while the barometric error item judges
        /// pressure stability from the reference readings instead of the controller's own stable
        /// flag.
        /// </summary>
        private const double PRESSURE_STABLE_TOLERANCE = 1d;

        /// <summary>
        /// Custom TimeSpan format with escaped colons, shared by every timer string in this class.
        /// "hh" is the hours component only, so 1 h 5 min 3 s shows as "01:05:03", while 25 h shows
        /// as "01:00:00" because the day part is dropped.
        /// </summary>
        public string TimeSpanFormat = "hh\\:mm\\:ss";

        /// <summary>
        /// Profile returned by the environmental information dialog. It is read for the environment
        /// temperature and the balance span only after ConfirmEnvironmentalInformation has returned
        /// true.
        /// </summary>
        private AneroidBarometerCalibrationProfile _EnvironmentProfile;
        /// <summary>
        /// Ordered step list shown to the operator. Its first entry is always
        /// ProcessTestItem.Standby, and SwitchToNextProcessTestItem walks it from there.
        /// </summary>
        private ObservableCollection<ProcessTestItem> _ProcessTestItemToDoList;
        private ProcessTestItem _SelectedProcessTestItem;
        /// <summary>
        /// Set in CalibrationProcess when the environment step is enqueued. The first of the
        /// barometric error or supplementary processes to run clears it, so the environment dialog
        /// and temperature control happen at most once per run.
        /// </summary>
        private bool _IsNeedToConfirmEnvironmentalInformation;
        /// <summary>
        /// Box device from the test solution. Null means no box is configured, and
        /// GetWorkingSolutionDevice then treats the box as virtual.
        /// </summary>
        private ConfigurableDevice _WorkingAneroidBarometerCalibrationBox = null;
        private BitmapImage _AneroidBarometerCalibrationBoxLogoPicture;
        private string _AneroidBarometerCalibrationBoxDeviceName;
        private bool _IsShowReferenceTemperatureBoxPanel = true;
        private bool _IsShowTemperatureCoefficientResult;
        private bool _IsVirtualAneroidBarometerCalibrationBox;
        private bool _IsManualInputCalibrationBoxValue;
        /// <summary>
        /// Background thread running ReadTemperatureLiveData. It is created in
        /// BeforeCalibrationProcess and waited for, or aborted, in OnStoppingCalibration.
        /// </summary>
        private Thread _ReadBoxTemperatureLiveDataThread;
        /// <summary>
        /// Temperature stability collector. StartCollectingBoxTemperature replaces it at each new
        /// target, and the live data thread adds one sample every 0.1 s while it is non-null.
        /// </summary>
        private DataCollector _BoxTemperatureBalanceInstance;
        private string _RealBoxTemperatureString;
        private bool _BoxTemperatureStableState;
        private TimeSpan _TemperatureStableTimeSpanRequired;
        private string _TemperatureStableTimeSpanRequiredString;
        private AneroidBarometerCalibrationBoxMeasureValue _RealCalibrationBoxValue;
        private TemperatureControlStatus _TemperatureControlStatusInfo = TemperatureControlStatus.Unknown;
        private bool _IsTemperatureStatusStandby;
        private bool _IsTemperatureStatusControl;
        private bool _IsTemperatureStatusStable;
        private bool _IsTemperatureStatusCollectData;
        private bool _IsTemperatureStatusVent;
        private bool _IsShowTemperatureTimer;
        private TimeSpan _PressureStableTimeSpanRequired;
        private string _PressureStableTimeSpanRequiredString;
        /// <summary>
        /// Stroke of the barometric error item that is currently running. Ascending runs first and
        /// descending second.
        /// </summary>
        private TestStroke _CurrStroke = TestStroke.Asc;
        /// <summary>
        /// Snapshot of the profile's pressure points taken at the start of CalibrationProcess. Each
        /// process temporarily replaces CalibrationProfile.Points with its own list, and this
        /// snapshot is written back after each item.
        /// </summary>
        private ObservableCollection<CalibrationPointInfo> _PressureSetPoints;
        private PressureControlStatus _PressureControlStatusInfo = PressureControlStatus.Unknown;
        private bool _IsPressureStatusVent;
        private bool _IsPressureStatusControl;
        private bool _IsPressureStatusStable;
        private bool _IsPressureStatusCollectData;
        private bool _IsShowTargetPressure;
        private bool _IsShowPressureTimer;
        /// <summary>
        /// Created dormant in BeforeCalibrationProcess. RestartUpdateReadWaitingTime makes it fire
        /// every 100 ms, and each tick refreshes ReadWaittingTime.
        /// </summary>
        private Timer _UpdateReadWaittingTimeTimer;
        /// <summary>
        /// Start of the current reading interval. The timer callback subtracts it from the current
        /// time.
        /// </summary>
        private DateTime _StartReadingTime;
        private TimeSpan _ReadWaittingTime = TimeSpan.Zero;
        private string _ReadWaittingTimeString;
        private TimeSpan _ReadingIntervalTimeSpan = TimeSpan.Zero;
        private string _ReadingIntervalTimeSpanString;
        private ReadingTimingStatus _ReadingTimingStatusInfo = ReadingTimingStatus.Unknown;
        private bool _IsShowReadingTimingStatusInfo;
        private bool _IsReadingTimingStatusTiming;
        private bool _IsReadingTimingStatusCollectData;
        private ObservableCollection<JJG272_2024_AneroidBarometerTestPanelViewModel> _DUTTestPanelList;
        private JJG272_2024_AneroidBarometerTestPanelViewModel _DUTTestPanel;
        private TestItemCalibrationPointSettings _CurrentControlTestItem;
        /// <summary>
        /// Running average of the reference pressure, written every 0.1 s by the average pressure
        /// thread. NaN is shown as an empty string.
        /// </summary>
        private double _AverageReferencePressureValue;
        private string _AverageReferencePressureValueString;
        /// <summary>
        /// Environment temperature in °C taken from the profile. It is the fallback target for the
        /// virtual box and the simulated reading.
        /// </summary>
        private double _EnvironmentTemperatureValueWithUnitC;
        /// <summary>
        /// Atmospheric pressure taken from the profile, or 1010 hPa when the profile text does not
        /// parse. It is the set point for the temperature coefficient and supplementary items.
        /// </summary>
        private Pressure _EnvironmentAtmospherePressureUnitHPa;
        private Thread _ReadAverageReferencePressureThread;
        /// <summary>
        /// Collector behind AverageReferencePressureValue. It is created by the average pressure
        /// thread and fed by OnPropertyChanged, which skips samples while it is still null.
        /// </summary>
        private DataCollector _AverageReferencePressureBalanceInstance;
        /// <summary>
        /// Backing field for the EnableCollection override. Processes set it true at each measured
        /// point, and set it false while the environment temperature is being controlled.
        /// </summary>
        private bool _EnableCollection;
        private bool _IsShowSkipWaitingTemperature;
        /// <summary>
        /// Test items chosen in the retest dialog. When it is non-empty and a panel is marked for
        /// retest, GetTestItemTestStatus reads the checked state from here instead of from the
        /// profile.
        /// </summary>
        private ObservableCollection<ReCalibrationTestItemStatus> _ReTestTestItems;
        /// <summary>
        /// Starts true and is cleared by OnActivatedWindow on the first activation that is not from
        /// a UUT or shortcut entry.
        /// </summary>
        private bool firstActivated = true;
        /// <summary>
        /// The minimum starts at the largest double and the maximum at the smallest, so the first
        /// sample of a hold sets both. They are reset at the start of each hold.
        /// </summary>
        private double _MinStableTemperatureValue = double.MaxValue;
        private double _MaxStableTemperatureValue = double.MinValue;

        #endregion

        #region Commands

        /// <summary>
        /// Sets ProgramStatus to CollectingData, which ends whatever temperature, pressure or
        /// interval wait is running and moves on to data collection.
        /// </summary>
        public IDelegateCommand SkipWaitingCommand { get; private set; }

        /// <summary>
        /// Opens the device editor for the calibration box. It can execute only while
        /// CanEditTemperatureReferenceInfo is true.
        /// </summary>
        public IDelegateCommand EditTemperatureReferenceInfoCommand { get; private set; }

        #endregion

        #region Properties

        /// <summary>
        /// View key used to resolve the window for this view model.
        /// </summary>
        public override string View
        {
            get
            {
                return "Cal2UI_PressureTestProgram_AneroidBarometerTestProgram2024View";
            }
        }

        /// <summary>
        /// Fixed to true, so the base control status area is always collapsed for this program.
        /// </summary>
        public override bool IsCollapseControlStatus
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Fixed to true, so the base calibration point area is always collapsed. The to-do list
        /// and the temperature and pressure panels take its place.
        /// </summary>
        public override bool IsCollapseCalibrationPoint
        {
            get
            {
                return true;
            }
        }

        public ObservableCollection<ProcessTestItem> ProcessTestItemToDoList
        {
            get
            {
                return _ProcessTestItemToDoList;
            }
            set
            {
                SetPropertyValue(ref _ProcessTestItemToDoList, value, () => ProcessTestItemToDoList);
            }
        }

        public ProcessTestItem SelectedProcessTestItem
        {
            get
            {
                return _SelectedProcessTestItem;
            }
            set
            {
                SetPropertyValue(ref _SelectedProcessTestItem, value, () => SelectedProcessTestItem);
            }
        }

        public bool IsDoneTestItemOfTemperatureCoefficient { get; set; }

        public bool IsDoneTestItemOfBarometricError { get; set; }

        public bool IsDoneTestItemOfSupplementaryCorrectionValue { get; set; }

        /// <summary>
        /// False when there is no box, no communication instance, or a virtual one. Otherwise
        /// editing is allowed only outside calibration.
        /// </summary>
        public virtual bool CanEditTemperatureReferenceInfo
        {
            get
            {
                if (WorkingAneroidBarometerCalibrationBox == null || WorkingAneroidBarometerCalibrationBox.CommInstance == null || WorkingAneroidBarometerCalibrationBox.CommInstance.IsVirtualed) return false;
                return !IsCalibratingStatus();
            }
        }

        /// <summary>
        /// Besides the change notification, the setter refreshes the box name and logo through
        /// DispatcherBeginInvoke using the captured value, and a null device clears both.
        /// Exceptions raised while queuing that update are logged rather than thrown.
        /// </summary>
        public ConfigurableDevice WorkingAneroidBarometerCalibrationBox
        {
            get
            {
                return _WorkingAneroidBarometerCalibrationBox;
            }
            set
            {
                SetPropertyValue(ref _WorkingAneroidBarometerCalibrationBox, value, () => WorkingAneroidBarometerCalibrationBox);
                try
                {
                    DispatcherBeginInvoke(new Action(() =>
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
                    }));
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
            }
        }

        public BitmapImage AneroidBarometerCalibrationBoxLogoPicture
        {
            get
            {
                return _AneroidBarometerCalibrationBoxLogoPicture;
            }
            set
            {
                SetPropertyValue(ref _AneroidBarometerCalibrationBoxLogoPicture, value, () => AneroidBarometerCalibrationBoxLogoPicture);
            }
        }

        public string AneroidBarometerCalibrationBoxDeviceName
        {
            get
            {
                return _AneroidBarometerCalibrationBoxDeviceName;
            }
            set
            {
                SetPropertyValue(ref _AneroidBarometerCalibrationBoxDeviceName, value, () => AneroidBarometerCalibrationBoxDeviceName);
            }
        }

        public bool IsShowReferenceTemperatureBoxPanel
        {
            get
            {
                return _IsShowReferenceTemperatureBoxPanel;
            }
            set
            {
                SetPropertyValue(ref _IsShowReferenceTemperatureBoxPanel, value, () => IsShowReferenceTemperatureBoxPanel);
            }
        }

        public bool IsShowTemperatureCoefficientResult
        {
            get
            {
                return _IsShowTemperatureCoefficientResult;
            }
            set
            {
                SetPropertyValue(ref _IsShowTemperatureCoefficientResult, value, () => IsShowTemperatureCoefficientResult);
            }
        }

        public bool IsVirtualAneroidBarometerCalibrationBox
        {
            get
            {
                return _IsVirtualAneroidBarometerCalibrationBox;
            }
            set
            {
                SetPropertyValue(ref _IsVirtualAneroidBarometerCalibrationBox, value, () => IsVirtualAneroidBarometerCalibrationBox);
            }
        }

        public bool IsManualInputCalibrationBoxValue
        {
            get
            {
                return _IsManualInputCalibrationBoxValue;
            }
            set
            {
                SetPropertyValue(ref _IsManualInputCalibrationBoxValue, value, () => IsManualInputCalibrationBoxValue);
            }
        }

        /// <summary>
        /// Display text for the box temperature.
        /// </summary>
        public string RealBoxTemperatureString
        {
            get
            {
                return _RealBoxTemperatureString;
            }
            set
            {
                SetPropertyValue(ref _RealBoxTemperatureString, value, () => RealBoxTemperatureString);
            }
        }

        /// <summary>
        /// Result of the latest temperature stability check. The temperature coefficient item and
        /// ExecuteControlTemperatureUntilStable update it while waiting.
        /// </summary>
        public bool BoxTemperatureStableState
        {
            get
            {
                return _BoxTemperatureStableState;
            }
            set
            {
                SetPropertyValue(ref _BoxTemperatureStableState, value, () => BoxTemperatureStableState);
            }
        }

        /// <summary>
        /// The display string is rebuilt only when SetPropertyValue reports a change. For example,
        /// 30 minutes becomes "00:30:00".
        /// </summary>
        public TimeSpan TemperatureStableTimeSpanRequired
        {
            get
            {
                return _TemperatureStableTimeSpanRequired;
            }
            set
            {
                if (SetPropertyValue(ref _TemperatureStableTimeSpanRequired, value, () => TemperatureStableTimeSpanRequired))
                    TemperatureStableTimeSpanRequiredString = _TemperatureStableTimeSpanRequired.ToString(TimeSpanFormat);
            }
        }

        public string TemperatureStableTimeSpanRequiredString
        {
            get
            {
                return _TemperatureStableTimeSpanRequiredString;
            }
            set
            {
                SetPropertyValue(ref _TemperatureStableTimeSpanRequiredString, value, () => TemperatureStableTimeSpanRequiredString);
            }
        }

        /// <summary>
        /// Shared box reading. The live data thread writes the current and target temperatures into
        /// it, and SetTargetTemperature and the virtual paths write the target directly.
        /// </summary>
        public AneroidBarometerCalibrationBoxMeasureValue RealCalibrationBoxValue
        {
            get
            {
                return _RealCalibrationBoxValue;
            }
            set
            {
                SetPropertyValue(ref _RealCalibrationBoxValue, value, () => RealCalibrationBoxValue);
            }
        }

        /// <summary>
        /// Each status change recomputes the four status flags from the status ID. The timer is
        /// shown in Control and Stable. For example, Stable sets IsTemperatureStatusStable and
        /// IsShowTemperatureTimer true and the other three flags false. The vent flag is not
        /// derived here.
        /// </summary>
        public TemperatureControlStatus TemperatureControlStatusInfo
        {
            get
            {
                return _TemperatureControlStatusInfo;
            }
            set
            {
                if (SetPropertyValue(ref _TemperatureControlStatusInfo, value, () => TemperatureControlStatusInfo))
                {
                    IsTemperatureStatusStandby = _TemperatureControlStatusInfo.ID == TemperatureControlStatus.Standby.ID;
                    IsTemperatureStatusControl = _TemperatureControlStatusInfo.ID == TemperatureControlStatus.Control.ID;
                    IsTemperatureStatusStable = _TemperatureControlStatusInfo.ID == TemperatureControlStatus.Stable.ID;
                    IsTemperatureStatusCollectData = _TemperatureControlStatusInfo.ID == TemperatureControlStatus.CollectData.ID;
                    IsShowTemperatureTimer = IsTemperatureStatusControl || IsTemperatureStatusStable;
                }
            }
        }

        public bool IsTemperatureStatusStandby
        {
            get
            {
                return _IsTemperatureStatusStandby;
            }
            set
            {
                SetPropertyValue(ref _IsTemperatureStatusStandby, value, () => IsTemperatureStatusStandby);
            }
        }

        public bool IsTemperatureStatusControl
        {
            get
            {
                return _IsTemperatureStatusControl;
            }
            set
            {
                SetPropertyValue(ref _IsTemperatureStatusControl, value, () => IsTemperatureStatusControl);
            }
        }

        public bool IsTemperatureStatusStable
        {
            get
            {
                return _IsTemperatureStatusStable;
            }
            set
            {
                SetPropertyValue(ref _IsTemperatureStatusStable, value, () => IsTemperatureStatusStable);
            }
        }

        public bool IsTemperatureStatusCollectData
        {
            get
            {
                return _IsTemperatureStatusCollectData;
            }
            set
            {
                SetPropertyValue(ref _IsTemperatureStatusCollectData, value, () => IsTemperatureStatusCollectData);
            }
        }

        /// <summary>
        /// Changed only by VentTemperatureCalBox, and only when the box accepts the venting
        /// command.
        /// </summary>
        public bool IsTemperatureStatusVent
        {
            get
            {
                return _IsTemperatureStatusVent;
            }
            set
            {
                SetPropertyValue(ref _IsTemperatureStatusVent, value, () => IsTemperatureStatusVent);
            }
        }

        public bool IsShowTemperatureTimer
        {
            get
            {
                return _IsShowTemperatureTimer;
            }
            set
            {
                SetPropertyValue(ref _IsShowTemperatureTimer, value, () => IsShowTemperatureTimer);
            }
        }

        /// <summary>
        /// The display string follows the value. For example, the 20 minute wait used for weekly
        /// barographs shows as "00:20:00".
        /// </summary>
        public TimeSpan PressureStableTimeSpanRequired
        {
            get
            {
                return _PressureStableTimeSpanRequired;
            }
            set
            {
                if (SetPropertyValue(ref _PressureStableTimeSpanRequired, value, () => PressureStableTimeSpanRequired))
                    PressureStableTimeSpanRequiredString = _PressureStableTimeSpanRequired.ToString(TimeSpanFormat);
            }
        }

        public string PressureStableTimeSpanRequiredString
        {
            get
            {
                return _PressureStableTimeSpanRequiredString;
            }
            set
            {
                SetPropertyValue(ref _PressureStableTimeSpanRequiredString, value, () => PressureStableTimeSpanRequiredString);
            }
        }

        /// <summary>
        /// Drives the stroke display. The barometric error process sets it to Asc for the first
        /// pass and to Desc for the second.
        /// </summary>
        public TestStroke CurrStroke
        {
            get
            {
                return _CurrStroke;
            }
            set
            {
                SetPropertyValue(ref _CurrStroke, value, () => CurrStroke);
            }
        }

        /// <summary>
        /// Holds the profile's pressure points while CalibrationProfile.Points carries another
        /// item's list.
        /// </summary>
        public ObservableCollection<CalibrationPointInfo> PressureSetPoints
        {
            get
            {
                return _PressureSetPoints;
            }
            set
            {
                SetPropertyValue(ref _PressureSetPoints, value, () => PressureSetPoints);
            }
        }

        /// <summary>
        /// Derives the display flags from the status ID. Target pressure is shown in Control,
        /// Stable and CollectData, and the timer only in Control and Stable. For example, Vent sets
        /// IsPressureStatusVent true and hides both the target pressure and the timer.
        /// </summary>
        public PressureControlStatus PressureControlStatusInfo
        {
            get
            {
                return _PressureControlStatusInfo;
            }
            set
            {
                if (SetPropertyValue(ref _PressureControlStatusInfo, value, () => PressureControlStatusInfo))
                {
                    IsPressureStatusVent = _PressureControlStatusInfo.ID == PressureControlStatus.Vent.ID;
                    IsPressureStatusControl = _PressureControlStatusInfo.ID == PressureControlStatus.Control.ID;
                    IsPressureStatusStable = _PressureControlStatusInfo.ID == PressureControlStatus.Stable.ID;
                    IsPressureStatusCollectData = _PressureControlStatusInfo.ID == PressureControlStatus.CollectData.ID;
                    IsShowTargetPressure = IsPressureStatusControl || IsPressureStatusStable || IsPressureStatusCollectData;
                    IsShowPressureTimer = IsPressureStatusControl || IsPressureStatusStable;
                }
            }
        }

        public bool IsPressureStatusVent
        {
            get
            {
                return _IsPressureStatusVent;
            }
            set
            {
                SetPropertyValue(ref _IsPressureStatusVent, value, () => IsPressureStatusVent);
            }
        }

        public bool IsPressureStatusControl
        {
            get
            {
                return _IsPressureStatusControl;
            }
            set
            {
                SetPropertyValue(ref _IsPressureStatusControl, value, () => IsPressureStatusControl);
            }
        }

        public bool IsPressureStatusStable
        {
            get
            {
                return _IsPressureStatusStable;
            }
            set
            {
                SetPropertyValue(ref _IsPressureStatusStable, value, () => IsPressureStatusStable);
            }
        }

        public bool IsPressureStatusCollectData
        {
            get
            {
                return _IsPressureStatusCollectData;
            }
            set
            {
                SetPropertyValue(ref _IsPressureStatusCollectData, value, () => IsPressureStatusCollectData);
            }
        }

        public bool IsShowTargetPressure
        {
            get
            {
                return _IsShowTargetPressure;
            }
            set
            {
                SetPropertyValue(ref _IsShowTargetPressure, value, () => IsShowTargetPressure);
            }
        }

        public bool IsShowPressureTimer
        {
            get
            {
                return _IsShowPressureTimer;
            }
            set
            {
                SetPropertyValue(ref _IsShowPressureTimer, value, () => IsShowPressureTimer);
            }
        }

        /// <summary>
        /// Written from the timer thread every 100 ms. IsReadWaittingTimeOut compares it with the
        /// reading interval, and the formatted string follows each change.
        /// </summary>
        public TimeSpan ReadWaittingTime
        {
            get
            {
                return _ReadWaittingTime;
            }
            set
            {
                if (SetPropertyValue(ref _ReadWaittingTime, value, () => ReadWaittingTime))
                    ReadWaittingTimeString = _ReadWaittingTime.ToString(TimeSpanFormat);
            }
        }

        public string ReadWaittingTimeString
        {
            get
            {
                return _ReadWaittingTimeString;
            }
            set
            {
                SetPropertyValue(ref _ReadWaittingTimeString, value, () => ReadWaittingTimeString);
            }
        }

        /// <summary>
        /// Set from the profile's reading interval in minutes before the supplementary item runs.
        /// For example, 30 gives "00:30:00".
        /// </summary>
        public TimeSpan ReadingIntervalTimeSpan
        {
            get
            {
                return _ReadingIntervalTimeSpan;
            }
            set
            {
                if (SetPropertyValue(ref _ReadingIntervalTimeSpan, value, () => ReadingIntervalTimeSpan))
                    ReadingIntervalTimeSpanString = _ReadingIntervalTimeSpan.ToString(TimeSpanFormat);
            }
        }

        public string ReadingIntervalTimeSpanString
        {
            get
            {
                return _ReadingIntervalTimeSpanString;
            }
            set
            {
                SetPropertyValue(ref _ReadingIntervalTimeSpanString, value, () => ReadingIntervalTimeSpanString);
            }
        }

        /// <summary>
        /// Status info is shown while Timing or CollectData is active. For example, NoStartup hides
        /// it and clears both the Timing and CollectData flags.
        /// </summary>
        public ReadingTimingStatus ReadingTimingStatusInfo
        {
            get
            {
                return _ReadingTimingStatusInfo;
            }
            set
            {
                if (SetPropertyValue(ref _ReadingTimingStatusInfo, value, () => ReadingTimingStatusInfo))
                {
                    IsShowReadingTimingStatusInfo = _ReadingTimingStatusInfo.ID == ReadingTimingStatus.Timing.ID || _ReadingTimingStatusInfo.ID == ReadingTimingStatus.CollectData.ID;
                    IsReadingTimingStatusTiming = _ReadingTimingStatusInfo.ID == ReadingTimingStatus.Timing.ID;
                    IsReadingTimingStatusCollectData = _ReadingTimingStatusInfo.ID == ReadingTimingStatus.CollectData.ID;
                }
            }
        }

        public bool IsShowReadingTimingStatusInfo
        {
            get
            {
                return _IsShowReadingTimingStatusInfo;
            }
            set
            {
                SetPropertyValue(ref _IsShowReadingTimingStatusInfo, value, () => IsShowReadingTimingStatusInfo);
            }
        }

        public bool IsReadingTimingStatusTiming
        {
            get
            {
                return _IsReadingTimingStatusTiming;
            }
            set
            {
                SetPropertyValue(ref _IsReadingTimingStatusTiming, value, () => IsReadingTimingStatusTiming);
            }
        }

        public bool IsReadingTimingStatusCollectData
        {
            get
            {
                return _IsReadingTimingStatusCollectData;
            }
            set
            {
                SetPropertyValue(ref _IsReadingTimingStatusCollectData, value, () => IsReadingTimingStatusCollectData);
            }
        }

        /// <summary>
        /// List of barometer panels for this program.
        /// </summary>
        public ObservableCollection<JJG272_2024_AneroidBarometerTestPanelViewModel> DUTTestPanelList
        {
            get
            {
                return _DUTTestPanelList;
            }
            set
            {
                SetPropertyValue(ref _DUTTestPanelList, value, () => DUTTestPanelList);
            }
        }

        /// <summary>
        /// First UUT panel, kept current by UUTTestPanels_CollectionChanged. Its test data supplies
        /// the set point lists of the temperature coefficient and supplementary items.
        /// </summary>
        public JJG272_2024_AneroidBarometerTestPanelViewModel DUTTestPanel
        {
            get
            {
                return _DUTTestPanel;
            }
            set
            {
                SetPropertyValue(ref _DUTTestPanel, value, () => DUTTestPanel);
            }
        }

        /// <summary>
        /// Assigning a different item refreshes CurrentTestItemText through SetCurrentTestItemText.
        /// </summary>
        public TestItemCalibrationPointSettings CurrentControlTestItem
        {
            get
            {
                return _CurrentControlTestItem;
            }
            set
            {
                if (SetPropertyValue(ref _CurrentControlTestItem, value, () => CurrentControlTestItem))
                    SetCurrentTestItemText();
            }
        }

        /// <summary>
        /// True only when the reference is read automatically and the profile asks for an averaged
        /// reference value. In that case GetReferencePressureValue returns the running average.
        /// </summary>
        public bool CanUseAverageReferencePressure
        {
            get
            {
                AneroidBarometerCalibrationProfile profile = CalibrationProfile as AneroidBarometerCalibrationProfile;
                return !IsManualInputReferenceValue && profile != null && profile.IsPressureReferenceAverageValue;
            }
        }

        /// <summary>
        /// NaN clears the string. Other values are rounded to NUMBER_DIGITS digits for display.
        /// </summary>
        public double AverageReferencePressureValue
        {
            get
            {
                return _AverageReferencePressureValue;
            }
            set
            {
                if (SetPropertyValue(ref _AverageReferencePressureValue, value, () => AverageReferencePressureValue))
                {
                    if (double.IsNaN(_AverageReferencePressureValue))
                        AverageReferencePressureValueString = string.Empty;
                    else
                        AverageReferencePressureValueString = DoubleValueToStringValue(_AverageReferencePressureValue, NUMBER_DIGITS);
                }
            }
        }

        public string AverageReferencePressureValueString
        {
            get
            {
                return _AverageReferencePressureValueString;
            }
            set
            {
                SetPropertyValue(ref _AverageReferencePressureValueString, value, () => AverageReferencePressureValueString);
            }
        }

        /// <summary>
        /// Going back is offered only while a point is being worked on (Calibrating, OverPressure,
        /// CollectingData or KeepPressure), and only when PointIndex is past the first point.
        /// </summary>
        public override bool CanCalPreviousPoint
        {
            get
            {
                if (ProgramStatus == TestProgramStatus.Calibrating || ProgramStatus == TestProgramStatus.OverPressure || ProgramStatus == TestProgramStatus.CollectingData || ProgramStatus == TestProgramStatus.KeepPressure)
                {
                    return PointIndex > 0;
                }
                return false;
            }
        }

        /// <summary>
        /// A Symmetric division counts each point twice. For example, with 5 points a symmetric
        /// profile allows "next" while PointIndex is below 9, and any other profile while it is
        /// below 4. Fewer than 2 points never allow it.
        /// </summary>
        public override bool CanCalNextPoint
        {
            get
            {
                if (ProgramStatus == TestProgramStatus.Calibrating || ProgramStatus == TestProgramStatus.OverPressure || ProgramStatus == TestProgramStatus.CollectingData || ProgramStatus == TestProgramStatus.KeepPressure)
                {
                    if (CalibrationProfile == null || CalibrationProfile.Points == null || CalibrationProfile.Points.Count < 2) return false;
                    if (CalibrationProfile.DivisionMethod == CalibrationPointDivisionMethod.Symmetric)
                    {
                        return PointIndex < CalibrationProfile.Points.Count * 2 - 1;
                    }
                    return PointIndex < CalibrationProfile.Points.Count - 1;
                }
                return false;
            }
        }

        public override bool EnableCollection
        {
            get
            {
                return _EnableCollection;
            }
            set
            {
                SetPropertyValue(ref _EnableCollection, value, () => EnableCollection);
            }
        }

        public bool IsShowSkipWaitingTemperature
        {
            get
            {
                return _IsShowSkipWaitingTemperature;
            }
            set
            {
                SetPropertyValue(ref _IsShowSkipWaitingTemperature, value, () => IsShowSkipWaitingTemperature);
            }
        }

        public ObservableCollection<ReCalibrationTestItemStatus> ReTestTestItems
        {
            get
            {
                return _ReTestTestItems;
            }
            set
            {
                SetPropertyValue(ref _ReTestTestItems, value, () => ReTestTestItems);
            }
        }

        #endregion

        public JJG272_2024_AneroidBarometerTestProgramViewModel()
        {
        }

        #region Initialize

        /// <summary>
        /// The commands are created after the base initialisation, and the edit command re-queries
        /// CanEditTemperatureReferenceInfo.
        /// </summary>
        public override void InitializeTestProgram()
        {
            base.InitializeTestProgram();
            SkipWaitingCommand = new DelegateCommand(SkipWaiting);
            EditTemperatureReferenceInfoCommand = new DelegateCommand(EditTemperatureReferenceInfo, () => CanEditTemperatureReferenceInfo);
        }

        /// <summary>
        /// Clears the box reading so a new calibration starts without the previous run's
        /// temperatures.
        /// </summary>
        public override void InitializeNewCalibrationStatus()
        {
            base.InitializeNewCalibrationStatus();
            RealCalibrationBoxValue = AneroidBarometerCalibrationBoxMeasureValue.Empty;
        }

        #endregion

        #region Calibration Process

        /// <summary>
        /// Runs on the calibration thread. It prepares the step list, runs the chosen items in a
        /// fixed order, saves after each finished item and ends with Finished. Stopping returns
        /// without setting Finished, and any exception is logged without changing ProgramStatus.
        /// </summary>
        public override void CalibrationProcess()
        {
            try
            {
                IsShowReCalibrationOfMultipleTestItem = false;
                IsShowSetPointControlToolbar = false;
                // Captured once, so every item calculates over the same panels. A panel whose data
                // is not JJG272_2024_TestData gives null here.
                List<JJG272_2024_TestData> testDataList = UUTTestPanels.Select(p => p.UUTTestData as JJG272_2024_TestData).ToList();
                AneroidBarometerCalibrationProfile profile = CalibrationProfile as AneroidBarometerCalibrationProfile;
                profile.RefreshTestItemProfile();
                _EnvironmentTemperatureValueWithUnitC = profile.TemperatureValueWithUnitC;
                double atmosphereValue;
                // Adding the parsed atmosphere to a zero pressure in the range unit gives the
                // environment pressure. Text that does not parse as a number makes the run use
                // 1010 hPa.
                if (double.TryParse(profile.AtmosphereValue, out atmosphereValue))
                {
                    Pressure atmosphere = new Pressure(atmosphereValue, profile.AtmosphereUnit);
                    Pressure zeroPressure = new Pressure(0d, profile.Range.Unit.Name);
                    _EnvironmentAtmospherePressureUnitHPa = zeroPressure + atmosphere;
                }
                else
                {
                    _EnvironmentAtmospherePressureUnitHPa = new Pressure(1010d, PressureUnit.HPa.Name);
                }
                // The atmospheric point is the current set point before any item runs, and
                // GetWorkingSolutionDevice below selects devices for it.
                CurrentSetPoint = new CalibrationPointInfo(_EnvironmentAtmospherePressureUnitHPa);
                TemperatureControlStatusInfo = ProgramStatusBase.ChangeToStatus<TemperatureControlStatus>(TemperatureControlStatus.Standby, false);
                PressureControlStatusInfo = ProgramStatusBase.ChangeToStatus<PressureControlStatus>(PressureControlStatus.Vent, false);
                ReadingTimingStatusInfo = ProgramStatusBase.ChangeToStatus<ReadingTimingStatus>(ReadingTimingStatus.NoStartup, false);

                // Retest mode needs both a panel marked IsRetest and at least one entry in
                // ReTestTestItems. Otherwise the profile's IsShowTestItem flags decide.
                bool isRetest = false;
                if (UUTTestPanels?.Count > 0)
                {
                    isRetest = UUTTestPanels.Any(p => p.IsRetest);
                    if (isRetest && (ReTestTestItems == null || ReTestTestItems.Count == 0)) isRetest = false;
                }
                bool isTestTemperatureCoefficient = GetTestItemTestStatus(isRetest, profile.TestItemOfTemperatureCoefficient);
                bool isTestBarometricError = GetTestItemTestStatus(isRetest, profile.TestItemOfBarometricError);
                bool isTestSupplementaryCorrectionValue = GetTestItemTestStatus(isRetest, profile.TestItemOfSupplementaryCorrectionValue);

                // The environment step is added once, before the first of the barometric error and
                // supplementary items. For example, with all three items the list becomes Standby,
                // temperature coefficient, environment, indicator, supplementary. Each process
                // calls SwitchToNextProcessTestItem once per step it owns, so this order must
                // match theirs.
                _IsNeedToConfirmEnvironmentalInformation = false;
                ProcessTestItemToDoList = new ObservableCollection<ProcessTestItem> { ProcessTestItem.Standby };
                if (isTestTemperatureCoefficient)
                {
                    ProcessTestItem temperatureCoefficientItem = new ProcessTestItem();
                    temperatureCoefficientItem.TestItemName = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_TEMPERATURE_COEFFICIENT");
                    temperatureCoefficientItem.Enqueue(ProcessTestItemToDoList);
                }
                if (isTestBarometricError)
                {
                    if (!_IsNeedToConfirmEnvironmentalInformation)
                    {
                        _IsNeedToConfirmEnvironmentalInformation = true;
                        ProcessTestItem environmentItem = new ProcessTestItem();
                        environmentItem.TestItemName = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_CONTROLING_ENVIRONMENT_TEMPERATURE");
                        environmentItem.Enqueue(ProcessTestItemToDoList);
                    }
                    ProcessTestItem barometricErrorItem = new ProcessTestItem();
                    barometricErrorItem.TestItemName = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_INDICATOR_CAL");
                    barometricErrorItem.Enqueue(ProcessTestItemToDoList);
                }
                if (isTestSupplementaryCorrectionValue)
                {
                    if (!_IsNeedToConfirmEnvironmentalInformation)
                    {
                        _IsNeedToConfirmEnvironmentalInformation = true;
                        ProcessTestItem environmentItem = new ProcessTestItem();
                        environmentItem.TestItemName = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_CONTROLING_ENVIRONMENT_TEMPERATURE");
                        environmentItem.Enqueue(ProcessTestItemToDoList);
                    }
                    ProcessTestItem supplementaryItem = new ProcessTestItem();
                    supplementaryItem.TestItemName = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_SUPPLEMENTARY_CORRECTEDVALUE");
                    supplementaryItem.Enqueue(ProcessTestItemToDoList);
                }
                // Selecting the Standby entry first lets the first SwitchToNextProcessTestItem(1)
                // land on the first real step.
                SelectedProcessTestItem = ProcessTestItemToDoList.FirstOrDefault();

                IsDoneTestItemOfTemperatureCoefficient = false;
                IsDoneTestItemOfBarometricError = false;
                IsDoneTestItemOfSupplementaryCorrectionValue = false;
                // Resolves the controller, reference and box for this run, which also decides
                // whether the box is virtual.
                GetWorkingSolutionDevice(CurrentSetPoint);
                foreach (JJG272_2024_TestData testData in testDataList)
                {
                    testData.InitializeTestTimer();
                }
                // Saved before any item replaces CalibrationProfile.Points, so each item can
                // restore the pressure points afterwards.
                PressureSetPoints = CalibrationProfile.Points;
                // With a manually entered coefficient, every panel's data receives the profile
                // value before any measurement.
                if (profile.IsManualInputTemperatureCoefficient)
                {
                    foreach (JJG272_2024_AneroidBarometerTestPanelViewModel panel in UUTTestPanels)
                    {
                        JJG272_2024_TestData testData = panel.UUTTestData as JJG272_2024_TestData;
                        testData.TemperatureCoefficient = profile.TemperatureCoefficient;
                    }
                }

                // The order of steps in each item block is: set the current item, honour pause or
                // stop, run the process, restore the points, calculate every panel's result, check
                // pause and stop again, then mark the item done and save.
                if (isTestTemperatureCoefficient)
                {
                    CurrentControlTestItem = profile.TestItemOfTemperatureCoefficient;
                    TemperatureStableTimeSpanRequired = TimeSpan.FromMinutes(profile.TemperatureStableTimeSpanRequired);
                    if (ProgramStatus == TestProgramStatus.Pausing) SetPauseStatus();
                    if (ProgramStatus == TestProgramStatus.Stopping) return;
                    // Results are hidden while the item runs and shown again once every panel's
                    // coefficient has been calculated.
                    IsShowTemperatureCoefficientResult = false;
                    TestItemOfTemperatureCoefficientPorcess();
                    CalibrationProfile.Points = PressureSetPoints;
                    foreach (JJG272_2024_TestData testData in testDataList)
                    {
                        testData.TemperatureCoefficientResult.Calculate();
                    }
                    IsShowTemperatureCoefficientResult = true;
                    if (ProgramStatus == TestProgramStatus.Pausing) SetPauseStatus();
                    if (ProgramStatus == TestProgramStatus.Stopping) return;
                    IsDoneTestItemOfTemperatureCoefficient = true;
                    SaveCurrentTestDataStatus();
                }
                if (isTestBarometricError)
                {
                    CurrentControlTestItem = profile.TestItemOfBarometricError;
                    if (ProgramStatus == TestProgramStatus.Pausing) SetPauseStatus();
                    if (ProgramStatus == TestProgramStatus.Stopping) return;
                    TestItemOfBarometricErrorPorcess();
                    CalibrationProfile.Points = PressureSetPoints;
                    foreach (JJG272_2024_TestData testData in testDataList)
                    {
                        // Each pressure point's final result is recalculated for every panel after
                        // both strokes.
                        testData.SetPointResult.ForEach(r => r.Calculate());
                    }
                    if (ProgramStatus == TestProgramStatus.Pausing) SetPauseStatus();
                    if (ProgramStatus == TestProgramStatus.Stopping) return;
                    IsDoneTestItemOfBarometricError = true;
                    SaveCurrentTestDataStatus();
                }
                if (isTestSupplementaryCorrectionValue)
                {
                    CurrentControlTestItem = profile.TestItemOfSupplementaryCorrectionValue;
                    // Reading interval in minutes from the profile. It is turned into the TimeSpan
                    // that the supplementary process waits on at each point.
                    ReadingIntervalTimeSpan = TimeSpan.FromMinutes(profile.ReadingInterval);
                    if (ProgramStatus == TestProgramStatus.Pausing) SetPauseStatus();
                    if (ProgramStatus == TestProgramStatus.Stopping) return;
                    bool isFinished = TestItemOfSupplementaryCorrectionValueProcess();
                    CalibrationProfile.Points = PressureSetPoints;
                    // False means the process stopped. The points have already been restored, and
                    // results are neither calculated nor saved.
                    if (!isFinished) return;
                    foreach (JJG272_2024_TestData testData in testDataList)
                    {
                        testData.SupplementaryCorrectionValueResult.Calculate();
                    }
                    if (ProgramStatus == TestProgramStatus.Pausing) SetPauseStatus();
                    if (ProgramStatus == TestProgramStatus.Stopping) return;
                    IsDoneTestItemOfSupplementaryCorrectionValue = true;
                    SaveCurrentTestDataStatus();
                }
                // Restores the pressure points once more before the status becomes Finished.
                // Finished also ends the two background reading threads.
                CalibrationProfile.Points = PressureSetPoints;
                ProgramStatus = TestProgramStatus.Finished;
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        /// <summary>
        /// Takes two readings, one at each box temperature set point, with the pressure vented to
        /// atmosphere. At each point it controls the box temperature until it is stable and near
        /// the target, holds it within a 0.5 spread, lets the operator confirm readings, and then
        /// stores the reference pressure and box temperature.
        /// </summary>
        private void TestItemOfTemperatureCoefficientPorcess()
        {
            if (ProgramStatus == TestProgramStatus.Pausing) SetPauseStatus();
            if (ProgramStatus == TestProgramStatus.Stopping) return;

            AneroidBarometerCalibrationProfile profile = CalibrationProfile as AneroidBarometerCalibrationProfile;
            // The box is vented and the controller vented too, so the barometers read atmospheric
            // pressure while only the temperature changes.
            VentTemperatureCalBox(true);
            CurrentSetPoint = new CalibrationPointInfo(_EnvironmentAtmospherePressureUnitHPa);
            PressureControlStatusInfo = ProgramStatusBase.ChangeToStatus<PressureControlStatus>(PressureControlStatus.Vent, false);
            if (!IsVirtualPressureController && WorkingPressureController.CommInstance.Online)
            {
                (WorkingPressureController.CommInstance as IPressureController).Vent();
            }
            // Moves the step list from Standby to the temperature coefficient entry.
            SwitchToNextProcessTestItem(1);

            List<double> temperatureSetPoints = new List<double>();
            // The profile decides whether the low or the high temperature is measured first, and
            // pointIndex follows this order.
            if (profile.IsLowTemperatureFirst)
            {
                temperatureSetPoints.Add(profile.LowTemperatureSetPoint);
                temperatureSetPoints.Add(profile.HighTemperatureSetPoint);
            }
            else
            {
                temperatureSetPoints.Add(profile.HighTemperatureSetPoint);
                temperatureSetPoints.Add(profile.LowTemperatureSetPoint);
            }
            // The points shown for this item come from the first panel's coefficient set point
            // list. Every panel's SetPointDataList must have at least as many entries as
            // temperatureSetPoints (two), because both are indexed by pointIndex.
            JJG272_2024_TestData dutTestData = DUTTestPanel.UUTTestData as JJG272_2024_TestData;
            IEnumerable<CalibrationPointInfo> points = dutTestData.TemperatureCoefficientResult.SetPointDataList.Select(s => new CalibrationPointInfo(s.SetPoint));
            CalibrationProfile.Points = new ObservableCollection<CalibrationPointInfo>(points);
            TemperatureControlStatusInfo = ProgramStatusBase.ChangeToStatus<TemperatureControlStatus>(TemperatureControlStatus.Control, false);
            SetControlTemperatureMode();

            int pointCount = temperatureSetPoints.Count;
            for (int pointIndex = 0; pointIndex < pointCount; pointIndex++)
            {
                // The loop index moves backwards for redo, pause and previous, so PointIndex is
                // reassigned at the top of every pass.
                PointIndex = pointIndex;
                ProgramStatus = TestProgramStatus.Calibrating;
                PressureControllerControlState = false;
                PressureControllerStableState = false;
                EnableCollection = true;
                // One start time is shared by all panels for this point, and the finish time is
                // cleared until data are stored.
                DateTime testDate = DateTime.Now;
                for (int i = 0; i < UUTTestPanels.Count; i++)
                {
                    JJG272_2024_TestData testData = UUTTestPanels[i].UUTTestData as JJG272_2024_TestData;
                    AneroidBarometerTemperatureCoefficientSetPointData setPointData = testData.TemperatureCoefficientResult.SetPointDataList[pointIndex];
                    UUTTestPanels[i].SelectedPressureSetPointData = setPointData;
                    UUTTestPanels[i].SelectedPressureSetPointData.StartTestDate = testDate;
                    UUTTestPanels[i].SelectedPressureSetPointData.FinishTestDate = null;
                }

                Temperature targetTemperature = new Temperature();
                targetTemperature.Value = temperatureSetPoints[pointIndex];
                targetTemperature.Unit = TemperatureUnit.Parse(AneroidBarometerInfo.DefaultTemperatureUnitString);
                TemperatureControlStatusInfo = ProgramStatusBase.ChangeToStatus<TemperatureControlStatus>(TemperatureControlStatus.Control, false);
                SetTargetTemperature(targetTemperature);
                double stableLimit = profile.TemperatureStableLimit;
                // Sample capacity is stability minutes times points per minute, truncated. For
                // example, 2 min × 30 gives 60 samples and 1.5 min × 5 gives 7.
                int stableCount = (int)(profile.TemperatureStableLong * profile.TemperaturePointsPerMinute);
                TimeSpan stableTimeSpan = TimeSpan.FromMinutes(profile.TemperatureStableLong);
                bool isUnstable = false;
                // The outer loop repeats control and hold whenever the temperature drifts during
                // the hold, and each attempt starts a new collector.
                do
                {
                    TemperatureControlStatusInfo = ProgramStatusBase.ChangeToStatus<TemperatureControlStatus>(TemperatureControlStatus.Control, false);
                    StartCollectingBoxTemperature(stableLimit, stableCount, stableTimeSpan);
                    // Waits until a reading exists and IsTemperatureStableByReferenceJudge is
                    // true. The pressure controller state flags are reused to drive the stability
                    // indicators. CollectingData, set by SkipWaiting, ends the wait early.
                    do
                    {
                        if (ProgramStatus == TestProgramStatus.Stopping) return;
                        if (ProgramStatus == TestProgramStatus.Pausing || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint || ProgramStatus == TestProgramStatus.CalPreviousPoint || ProgramStatus == TestProgramStatus.CalNextPoint || ProgramStatus == TestProgramStatus.CollectingData) break;
                        DispatcherSleeper.Sleep(0.1);
                        if (RealCalibrationBoxValue.CurrentTemperature != null && !double.IsNaN(RealCalibrationBoxValue.CurrentTemperature.Value))
                        {
                            PressureControllerControlState = true;
                            BoxTemperatureStableState = IsTemperatureStableByReferenceJudge();
                            PressureControllerStableState = BoxTemperatureStableState;
                        }
                    } while (double.IsNaN(RealCalibrationBoxValue.CurrentTemperature.Value) || !BoxTemperatureStableState);

                    TemperatureControlStatusInfo = ProgramStatusBase.ChangeToStatus<TemperatureControlStatus>(TemperatureControlStatus.Stable, true);
                    isUnstable = false;
                    if (ProgramStatus == TestProgramStatus.Stopping) return;
                    if (ProgramStatus == TestProgramStatus.Pausing || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint || ProgramStatus == TestProgramStatus.CalNextPoint || ProgramStatus == TestProgramStatus.CalPreviousPoint) break;

                    // Hold phase. The box temperature must keep a spread of at most 0.5 for
                    // TemperatureStableTimeSpanRequired. For example, readings of 20.1, 20.4 and
                    // then 20.7 give a spread of 0.6, which marks the attempt unstable and starts
                    // control again.
                    DateTime stableStartTime = DateTime.Now;
                    DateTime now = stableStartTime;
                    _MinStableTemperatureValue = double.MaxValue;
                    _MaxStableTemperatureValue = double.MinValue;
                    do
                    {
                        // A virtual box has nothing to hold, so forcing CollectingData ends the
                        // hold at once.
                        if (IsVirtualAneroidBarometerCalibrationBox)
                        {
                            ProgramStatus = TestProgramStatus.CollectingData;
                        }
                        if (ProgramStatus == TestProgramStatus.Stopping) return;
                        if (ProgramStatus == TestProgramStatus.Pausing || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint || ProgramStatus == TestProgramStatus.CalPreviousPoint || ProgramStatus == TestProgramStatus.CalNextPoint || ProgramStatus == TestProgramStatus.CollectingData) break;
                        DispatcherSleeper.Sleep(0.1);
                        BoxTemperatureStableState = IsBoxTemperatureKeepStable();
                        if (!BoxTemperatureStableState)
                        {
                            isUnstable = true;
                            break;
                        }
                        now = DateTime.Now;
                    } while (now - stableStartTime < TemperatureStableTimeSpanRequired);

                    if (ProgramStatus == TestProgramStatus.Stopping) return;
                    if (ProgramStatus == TestProgramStatus.Pausing || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint || ProgramStatus == TestProgramStatus.CalNextPoint || ProgramStatus == TestProgramStatus.CalPreviousPoint) break;
                } while (isUnstable);

                // Pause and redo step the index back one so the loop increment repeats the same
                // point. CalNextPoint simply moves on. CalPreviousPoint steps back two, so from
                // index 1 the loop resumes at 0.
                if (ProgramStatus == TestProgramStatus.Pausing)
                {
                    SetPauseStatus();
                    pointIndex--;
                    continue;
                }
                if (ProgramStatus == TestProgramStatus.Stopping) return;
                if (ProgramStatus == TestProgramStatus.RedoCalCurrentPoint)
                {
                    pointIndex--;
                    continue;
                }
                if (ProgramStatus == TestProgramStatus.CalNextPoint) continue;
                if (ProgramStatus == TestProgramStatus.CalPreviousPoint)
                {
                    pointIndex -= 2;
                    continue;
                }

                // Confirmation flags are cleared before prefilling, so the wait below counts only
                // confirmations made for this point.
                for (int i = 0; i < UUTTestPanels.Count; i++)
                {
                    UUTTestPanels[i].IsConfirmUUTValue = false;
                }
                PressureControlStatusInfo = ProgramStatusBase.ChangeToStatus<PressureControlStatus>(PressureControlStatus.CollectData, true);
                ProgramStatus = TestProgramStatus.CollectingData;
                // Each panel's reading is prefilled with the reference pressure rounded to that
                // barometer's resolution. The operator then edits and confirms it.
                double referencePressure = GetReferencePressureValue();
                for (int i = 0; i < UUTTestPanels.Count; i++)
                {
                    JJG272_2024_AneroidBarometerTestPanelViewModel panel = UUTTestPanels[i] as JJG272_2024_AneroidBarometerTestPanelViewModel;
                    AneroidBarometerInfo uutInfo = panel.UUTInfo as AneroidBarometerInfo;
                    double uutValue = DecimalDigitsRound.RoundDoubleDataByResolution(referencePressure, uutInfo.Resolution, GlobalParam.Instance.AneroidBarometer.DefaultEstimatedAccuracy);
                    panel.UUTValue = uutValue;
                }
                // The box light, shaking and the input panel prepare the barometers for reading.
                // Each of these calls does nothing when the box is not real.
                SetLighting(true);
                StartShake();
                OpenDataInputPanel();
                bool isAllConfirmed = true;
                // Polls every 0.2 s until every panel is confirmed or the status changes. With no
                // panels the first check passes.
                do
                {
                    if (ProgramStatus == TestProgramStatus.Stopping) return;
                    if (ProgramStatus == TestProgramStatus.Pausing || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint || ProgramStatus == TestProgramStatus.CalPreviousPoint || ProgramStatus == TestProgramStatus.CalNextPoint) break;
                    DispatcherSleeper.Sleep(0.2);
                    isAllConfirmed = true;
                    for (int i = 0; i < UUTTestPanels.Count; i++)
                    {
                        if (!UUTTestPanels[i].IsConfirmUUTValue)
                        {
                            isAllConfirmed = false;
                            break;
                        }
                    }
                } while (!isAllConfirmed);
                // Environment information is refreshed into the profile after the operator's
                // input, before the navigation checks.
                GlobalDAO.GetEnvironmentRealInfo(CalibrationProfile);

                if (ProgramStatus == TestProgramStatus.Pausing)
                {
                    SetPauseStatus();
                    pointIndex--;
                    continue;
                }
                if (ProgramStatus == TestProgramStatus.RedoCalCurrentPoint)
                {
                    pointIndex--;
                    continue;
                }
                if (ProgramStatus == TestProgramStatus.CalNextPoint) continue;
                if (ProgramStatus == TestProgramStatus.CalPreviousPoint)
                {
                    pointIndex -= 2;
                    continue;
                }

                CloseDataInputPanel();
                SetLighting(false);
                PressureControlStatusInfo = ProgramStatusBase.ChangeToStatus<PressureControlStatus>(PressureControlStatus.Vent, false);
                // The stored reference is the live RealReferencePressure, not the averaged value
                // used for the prefill. The temperature comes from the box, or from its target
                // when the box is virtual.
                referencePressure = RealReferencePressure.P;
                double referenceTemperature = GetReferenceTemperatureValue();
                testDate = DateTime.Now;
                for (int i = 0; i < UUTTestPanels.Count; i++)
                {
                    JJG272_2024_AneroidBarometerTestPanelViewModel panel = UUTTestPanels[i] as JJG272_2024_AneroidBarometerTestPanelViewModel;
                    panel.SelectedPressureSetPointData = null;
                    JJG272_2024_TestData testData = panel.UUTTestData as JJG272_2024_TestData;
                    AneroidBarometerTemperatureCoefficientSetPointData setPointData = testData.TemperatureCoefficientResult.SetPointDataList[pointIndex];
                    setPointData.RefIndication = referencePressure;
                    setPointData.TemperatureValue = referenceTemperature;
                    setPointData.DUTIndication = panel.UUTValue;
                    // AssignmentData is called before Calculate and before the finish time is set,
                    // for each panel.
                    setPointData.AssignmentData();
                    setPointData.Calculate();
                    setPointData.FinishTestDate = testDate;
                }
            }
            // Restores the pressure points, returns the temperature status to standby and takes
            // the box out of control mode.
            CalibrationProfile.Points = PressureSetPoints;
            TemperatureControlStatusInfo = ProgramStatusBase.ChangeToStatus<TemperatureControlStatus>(TemperatureControlStatus.Standby, false);
            SetMeasureTemperatureMode();
        }

        /// <summary>
        /// Measures indication error at every pressure point, first ascending and then descending.
        /// When it runs first, it confirms the environment and controls the box to the environment
        /// temperature beforehand. Each point is pressure-controlled, judged stable, held for a
        /// time set by barograph type, read by the operator and stored in the point's first cycle.
        /// An over-pressure step may follow on the ascending stroke.
        /// </summary>
        private void TestItemOfBarometricErrorPorcess()
        {
            if (ProgramStatus == TestProgramStatus.Pausing) SetPauseStatus();
            if (ProgramStatus == TestProgramStatus.Stopping) return;

            AneroidBarometerCalibrationProfile profile = CalibrationProfile as AneroidBarometerCalibrationProfile;
            // Venting is turned off on the box for the pressure measurements, and it is turned
            // back on at the end of the item.
            VentTemperatureCalBox(false);
            bool isConfirmed = false;
            if (_IsNeedToConfirmEnvironmentalInformation)
            {
                _IsNeedToConfirmEnvironmentalInformation = false;
                SwitchToNextProcessTestItem(1);
                // A virtual box gets the environment temperature as its target, so the simulated
                // reading follows it. No dialog is shown and isConfirmed stays false, so the
                // control phase below is skipped.
                if (IsVirtualAneroidBarometerCalibrationBox)
                {
                    Temperature environmentTemperature = new Temperature();
                    environmentTemperature.Value = _EnvironmentTemperatureValueWithUnitC;
                    environmentTemperature.Unit = TemperatureUnit.Parse(AneroidBarometerInfo.DefaultTemperatureUnitString);
                    RealCalibrationBoxValue.TargetTemperature = environmentTemperature;
                }
                else
                {
                    isConfirmed = ConfirmEnvironmentalInformation();
                }
            }
            // After confirmation, the box is controlled to the environment temperature on a
            // separate task while this thread blocks on it. The box then sits in measure mode for
            // the balance span. SkipWaiting can end either wait.
            if (isConfirmed)
            {
                ProgramStatus = TestProgramStatus.Calibrating;
                PressureControllerControlState = false;
                PressureControllerStableState = false;
                EnableCollection = false;
                // An empty point list stops the pressure set points from showing while only the
                // temperature is being controlled.
                CalibrationProfile.Points = new ObservableCollection<CalibrationPointInfo>();
                PointIndex = 0;
                IsShowSkipWaitingTemperature = true;
                double environmentTemperatureValue = _EnvironmentProfile.TemperatureValueWithUnitC;
                SetControlTemperatureMode();
                Task controlTemperatureTask = new Task(ExecuteControlTemperatureUntilStable, environmentTemperatureValue);
                controlTemperatureTask.Start();
                Task.WaitAll(controlTemperatureTask);
                // Setting Calibrating again here means a CollectingData left by SkipWaiting during
                // control does not also end the balance wait.
                ProgramStatus = TestProgramStatus.Calibrating;
                SetMeasureTemperatureMode();
                TemperatureControlStatusInfo = ProgramStatusBase.ChangeToStatus<TemperatureControlStatus>(TemperatureControlStatus.Standby, true);
                TemperatureStableTimeSpanRequired = TimeSpan.FromMinutes(_EnvironmentProfile.EnvironmentTemperatureBalanceSpan);
                WaitEnvironmentTemperatureBalance(TemperatureStableTimeSpanRequired);
            }
            TemperatureControlStatusInfo = ProgramStatusBase.ChangeToStatus<TemperatureControlStatus>(TemperatureControlStatus.Standby, false);
            SetMeasureTemperatureMode();
            if (ProgramStatus == TestProgramStatus.Pausing) SetPauseStatus();
            if (ProgramStatus == TestProgramStatus.Stopping) return;
            IsShowSkipWaitingTemperature = false;
            // Moves the step list on to the indicator error entry.
            SwitchToNextProcessTestItem(1);

            // Across all panels this finds the largest tolerance at the current set point and the
            // longest required stable time. Diary barographs need 10 min, weekly barographs 20 min
            // and others 5 min. For example, one diary and one weekly barograph give 20 min.
            // uutRange ends as the last panel's range.
            TimeSpan pressureStableTime = TimeSpan.Zero;
            double maxTolerance = double.NaN;
            PressureRange uutRange = PressureRange.Empty;
            for (int i = 0; i < UUTTestPanels.Count; i++)
            {
                JJG272_2024_TestData testData = UUTTestPanels[i].UUTTestData as JJG272_2024_TestData;
                AneroidBarometerInfo uutInfo = testData.UUTInfo as AneroidBarometerInfo;
                uutRange = uutInfo.Range;
                double tolerance = uutInfo.GetTolerance(CurrentSetPoint.SetPoint, double.NaN);
                if (double.IsNaN(maxTolerance) || maxTolerance < tolerance) maxTolerance = tolerance;
                TimeSpan stableTime;
                if (uutInfo.AneroidBarometerType.ID == AneroidBarometerType.DiaryAneroidBarograph.ID)
                    stableTime = TimeSpan.FromMinutes(10d);
                else if (uutInfo.AneroidBarometerType.ID == AneroidBarometerType.WeeklyAneroidBarograph.ID)
                    stableTime = TimeSpan.FromMinutes(20d);
                else
                    stableTime = TimeSpan.FromMinutes(5d);
                if (stableTime > pressureStableTime) pressureStableTime = stableTime;
            }
            CalibrationProfile.Points = PressureSetPoints;
            ObservableCollection<CalibrationPointInfo> setPoints = PressureSetPoints;
            if (setPoints == null) return;

            // For each stroke the index starts one outside the list and is stepped before use. For
            // example, with 3 points ascending visits 0, 1, 2 and descending visits 2, 1, 0.
            TestStroke[] strokes = new TestStroke[] { TestStroke.Asc, TestStroke.Desc };
            for (int strokeIndex = 0; strokeIndex < strokes.Length; strokeIndex++)
            {
                TestStroke stroke = strokes[strokeIndex];
                CurrStroke = stroke;
                int setPointIndex = -1;
                if (stroke == TestStroke.Desc)
                {
                    setPointIndex = setPoints.Count;
                }
                int setPointCount = setPoints.Count;
                for (int step = 0; step < setPointCount; step++)
                {
                    if (stroke == TestStroke.Asc) setPointIndex++; else setPointIndex--;
                    PointIndex = setPointIndex;
                    ProgramStatus = TestProgramStatus.Calibrating;
                    PressureControllerControlState = false;
                    PressureControllerStableState = false;
                    EnableCollection = true;
                    CurrentSetPoint = setPoints[setPointIndex];
                    DateTime testDate = DateTime.Now;
                    for (int i = 0; i < UUTTestPanels.Count; i++)
                    {
                        JJG272_2024_TestData testData = UUTTestPanels[i].UUTTestData as JJG272_2024_TestData;
                        AneroidBarometerSetPointFinalResult setPointResult = testData.SetPointResult[setPointIndex];
                        UUTTestPanels[i].SelectedPressureSetPointData = setPointResult;
                        // Only the ascending stroke sets the start time, so the descending pass
                        // keeps the time from the first visit.
                        if (stroke == TestStroke.Asc)
                        {
                            UUTTestPanels[i].SelectedPressureSetPointData.StartTestDate = testDate;
                            UUTTestPanels[i].SelectedPressureSetPointData.FinishTestDate = null;
                        }
                    }
                    // With a virtual reference the reference reading is made equal to the set
                    // point.
                    if (IsVirtualReference)
                    {
                        RealReferencePressure = new Pressure(CurrentSetPoint.SetPoint, CurrentSetPoint.Unit);
                    }
                    Pressure targetPressure = new Pressure(CurrentSetPoint.SetPoint, CalibrationProfile.Range.Unit.Name);
                    PressureControlStatusInfo = ProgramStatusBase.ChangeToStatus<PressureControlStatus>(PressureControlStatus.Control, false);
                    ControlPressureStatus controlStatus = ExecuteControlPressure(targetPressure, 200);
                    // Skip moves to the next point without measuring, and Error ends the whole
                    // item.
                    if (controlStatus == ControlPressureStatus.Skip) continue;
                    if (controlStatus == ControlPressureStatus.Error) return;
                    PressureStableTimeSpanRequired = pressureStableTime;

                    bool isUnstable = false;
                    do
                    {
                        PressureControlStatusInfo = ProgramStatusBase.ChangeToStatus<PressureControlStatus>(PressureControlStatus.Control, false);
                        // Without reference judging, stability is the controller's stable flag
                        // seen on three consecutive 0.1 s polls. Any unstable poll resets the
                        // count.
                        if (!CalibrationProfile.IsReferenceJudgeStable)
                        {
                            if (!IsVirtualPressureController)
                            {
                                int stableCount = 0;
                                do
                                {
                                    if (ProgramStatus == TestProgramStatus.Stopping) return;
                                    if (ProgramStatus == TestProgramStatus.Pausing || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint || ProgramStatus == TestProgramStatus.CalPreviousPoint || ProgramStatus == TestProgramStatus.CalNextPoint || ProgramStatus == TestProgramStatus.CollectingData) break;
                                    DispatcherSleeper.Sleep(0.1);
                                    if (RealControllerValue != null && !RealControllerValue.IsFault)
                                    {
                                        if (RealControllerValue.ControlMode == PressureControlMode.Control || RealControllerValue.ControlMode == PressureControlMode.Control) PressureControllerControlState = true;
                                        if (!RealControllerValue.StableState) stableCount = 0; else stableCount++;
                                        PressureControllerStableState = RealControllerValue.StableState;
                                    }
                                } while (RealControllerValue == null || !RealControllerValue.StableState || stableCount < 3);
                            }
                        }
                        else
                        {
                            if (!IsVirtualReference)
                            {
                                // Reference judging uses a DataCollector whose fluctuation limit
                                // is StabilityParameter percent of the barometer span. For
                                // example, a 300 hPa span with 0.1 gives 0.3 hPa. The reference
                                // must also lie within the allowed deviation of the set point.
                                double fluctuateValue = uutRange.GetSpan() * (CalibrationProfile.StabilityParameter * 0.01);
                                BalanceInstance = new DataCollector(fluctuateValue, CalibrationProfile.LimitDataSize, new TimeSpan(0, 0, CalibrationProfile.LimitCollectionTime));
                                do
                                {
                                    if (ProgramStatus == TestProgramStatus.Stopping) return;
                                    if (ProgramStatus == TestProgramStatus.Pausing || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint || ProgramStatus == TestProgramStatus.CalPreviousPoint || ProgramStatus == TestProgramStatus.CalNextPoint || ProgramStatus == TestProgramStatus.CollectingData) break;
                                    DispatcherSleeper.Sleep(0.1);
                                    if (RealControllerValue != null && !RealControllerValue.IsFault)
                                    {
                                        if (RealControllerValue.ControlMode == PressureControlMode.Control || RealControllerValue.ControlMode == PressureControlMode.Control) PressureControllerControlState = true;
                                        PressureControllerStableState = IsStableByReferenceJudge(PRESSURE_STABLE_TOLERANCE);
                                        if (IsVirtualPressureController) PressureControllerStableState = true;
                                    }
                                } while (RealControllerValue == null || !PressureControllerStableState || !IsReferencePressureCloseToCurrentSetPoint(maxTolerance));
                            }
                        }
                        PressureControlStatusInfo = ProgramStatusBase.ChangeToStatus<PressureControlStatus>(PressureControlStatus.Stable, true);
                        isUnstable = false;
                        // The timed hold applies only to controller judging. Any unstable
                        // controller reading during the hold restarts the stability loop. A
                        // virtual controller forces CollectingData, which ends the hold.
                        if (!CalibrationProfile.IsReferenceJudgeStable)
                        {
                            if (pressureStableTime <= TimeSpan.Zero)
                            {
                                Thread.Sleep(0);
                                Dispatcher.CurrentDispatcher.DoEvents();
                            }
                            else
                            {
                                DateTime stableStartTime = DateTime.Now;
                                do
                                {
                                    if (IsVirtualPressureController)
                                    {
                                        ProgramStatus = TestProgramStatus.CollectingData;
                                    }
                                    if (ProgramStatus == TestProgramStatus.Stopping) return;
                                    if (ProgramStatus == TestProgramStatus.Pausing || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint || ProgramStatus == TestProgramStatus.CalPreviousPoint || ProgramStatus == TestProgramStatus.CalNextPoint || ProgramStatus == TestProgramStatus.CollectingData) break;
                                    Thread.Sleep(0);
                                    Thread.Sleep(30);
                                    Dispatcher.CurrentDispatcher.DoEvents();
                                    if (!RealControllerValue.StableState)
                                    {
                                        isUnstable = true;
                                        break;
                                    }
                                } while (DateTime.Now - stableStartTime < pressureStableTime);
                            }
                        }
                    } while (isUnstable);

                    // Pause and redo undo the index step in the stroke's direction and also the
                    // step counter, so the same point is repeated.
                    if (ProgramStatus == TestProgramStatus.Pausing)
                    {
                        SetPauseStatus();
                        if (stroke == TestStroke.Asc) setPointIndex--; else setPointIndex++;
                        step--;
                        continue;
                    }
                    if (ProgramStatus == TestProgramStatus.Stopping) return;
                    if (ProgramStatus == TestProgramStatus.RedoCalCurrentPoint)
                    {
                        if (stroke == TestStroke.Asc) setPointIndex--; else setPointIndex++;
                        step--;
                        continue;
                    }
                    if (ProgramStatus == TestProgramStatus.CalNextPoint) continue;
                    // Previous moves two places against the stroke direction. For example,
                    // ascending at index 1 goes to -1, and the next step brings it to 0. At the
                    // stroke's first point the request falls through and that point is measured.
                    if (ProgramStatus == TestProgramStatus.CalPreviousPoint)
                    {
                        if (stroke == TestStroke.Asc)
                        {
                            if (setPointIndex > 0)
                            {
                                setPointIndex -= 2;
                                step -= 2;
                                continue;
                            }
                        }
                        else if (setPointIndex < setPoints.Count - 1)
                        {
                            setPointIndex += 2;
                            step -= 2;
                            continue;
                        }
                    }

                    for (int i = 0; i < UUTTestPanels.Count; i++)
                    {
                        UUTTestPanels[i].IsConfirmUUTValue = false;
                    }
                    PressureControlStatusInfo = ProgramStatusBase.ChangeToStatus<PressureControlStatus>(PressureControlStatus.CollectData, true);
                    ProgramStatus = TestProgramStatus.CollectingData;
                    // Prefill from the reference, rounded to resolution. When rounding yields NaN,
                    // the set point itself is used.
                    double referencePressure = GetReferencePressureValue();
                    for (int i = 0; i < UUTTestPanels.Count; i++)
                    {
                        JJG272_2024_AneroidBarometerTestPanelViewModel panel = UUTTestPanels[i] as JJG272_2024_AneroidBarometerTestPanelViewModel;
                        AneroidBarometerInfo uutInfo = panel.UUTInfo as AneroidBarometerInfo;
                        double uutValue = DecimalDigitsRound.RoundDoubleDataByResolution(referencePressure, uutInfo.Resolution, GlobalParam.Instance.AneroidBarometer.DefaultEstimatedAccuracy);
                        if (double.IsNaN(uutValue))
                        {
                            uutValue = CurrentSetPoint.SetPoint;
                        }
                        panel.UUTValue = uutValue;
                    }
                    SetLighting(true);
                    StartShake();
                    OpenDataInputPanel();
                    bool isAllConfirmed = true;
                    // While waiting for confirmations, the controller state and stability
                    // indicators keep updating, using whichever stability method the profile
                    // selects.
                    do
                    {
                        if (ProgramStatus == TestProgramStatus.Stopping) return;
                        if (ProgramStatus == TestProgramStatus.Pausing || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint || ProgramStatus == TestProgramStatus.CalPreviousPoint || ProgramStatus == TestProgramStatus.CalNextPoint) break;
                        if (WorkingPressureController != null && !WorkingPressureController.CommInstance.IsVirtualed)
                        {
                            if (RealControllerValue != null && !RealControllerValue.IsFault && RealControllerValue.ControlMode == PressureControlMode.Control)
                            {
                                PressureControllerControlState = true;
                            }
                        }
                        if (!CalibrationProfile.IsReferenceJudgeStable)
                        {
                            if (RealControllerValue != null)
                            {
                                PressureControllerStableState = RealControllerValue.StableState;
                            }
                        }
                        else if (BalanceInstance != null)
                        {
                            PressureControllerStableState = IsStableByReferenceJudge(PRESSURE_STABLE_TOLERANCE);
                            if (IsVirtualPressureController) PressureControllerStableState = true;
                        }
                        DispatcherSleeper.Sleep(0.2);
                        isAllConfirmed = true;
                        for (int i = 0; i < UUTTestPanels.Count; i++)
                        {
                            if (!UUTTestPanels[i].IsConfirmUUTValue)
                            {
                                isAllConfirmed = false;
                                break;
                            }
                        }
                    } while (!isAllConfirmed);
                    GlobalDAO.GetEnvironmentRealInfo(CalibrationProfile);

                    if (ProgramStatus == TestProgramStatus.Pausing)
                    {
                        SetPauseStatus();
                        if (stroke == TestStroke.Asc) setPointIndex--; else setPointIndex++;
                        step--;
                        continue;
                    }
                    if (ProgramStatus == TestProgramStatus.RedoCalCurrentPoint)
                    {
                        if (stroke == TestStroke.Asc) setPointIndex--; else setPointIndex++;
                        step--;
                        continue;
                    }
                    if (ProgramStatus == TestProgramStatus.CalNextPoint) continue;
                    if (ProgramStatus == TestProgramStatus.CalPreviousPoint)
                    {
                        if (stroke == TestStroke.Asc)
                        {
                            if (setPointIndex > 0)
                            {
                                setPointIndex -= 2;
                                step -= 2;
                                continue;
                            }
                        }
                        else if (setPointIndex < setPoints.Count - 1)
                        {
                            setPointIndex += 2;
                            step -= 2;
                            continue;
                        }
                    }

                    CloseDataInputPanel();
                    SetLighting(false);
                    referencePressure = RealReferencePressure.P;
                    double referenceTemperature = GetReferenceTemperatureValue();
                    testDate = DateTime.Now;
                    for (int i = 0; i < UUTTestPanels.Count; i++)
                    {
                        JJG272_2024_AneroidBarometerTestPanelViewModel panel = UUTTestPanels[i] as JJG272_2024_AneroidBarometerTestPanelViewModel;
                        panel.SelectedPressureSetPointData = null;
                        JJG272_2024_TestData testData = panel.UUTTestData as JJG272_2024_TestData;
                        AneroidBarometerSetPointFinalResult setPointResult = testData.SetPointResult[setPointIndex];
                        // Every reading goes into the first cycle. The ascending and descending
                        // halves are filled by their own stroke, and Calculate runs after each
                        // half.
                        RoundTripAneroidBarometerSetPointData cycleData = setPointResult.CycleData1;
                        if (stroke == TestStroke.Asc)
                        {
                            cycleData.AscSetPointData.RefIndication = referencePressure;
                            cycleData.AscSetPointData.TemperatureValue = referenceTemperature;
                            cycleData.AscSetPointData.DUTIndication = panel.UUTValue;
                            cycleData.AscSetPointData.AssignmentData();
                        }
                        else
                        {
                            cycleData.DescSetPointData.RefIndication = referencePressure;
                            cycleData.DescSetPointData.TemperatureValue = referenceTemperature;
                            cycleData.DescSetPointData.DUTIndication = panel.UUTValue;
                            cycleData.DescSetPointData.AssignmentData();
                        }
                        cycleData.Calculate();
                        cycleData.FinishTestDate = testDate;
                    }
                    // Over-pressure follows an ascending point only when the profile requires it
                    // for the current PointIndex.
                    if (stroke == TestStroke.Asc)
                    {
                        if (profile.RequiredExecuteOverPressureOfIndicatorItem(profile.TestItemOfBarometricError, PointIndex))
                        {
                            ExecuteOverPressure();
                        }
                    }
                }
            }
            // After both strokes the controller is vented and box venting is turned back on.
            PressureControlStatusInfo = ProgramStatusBase.ChangeToStatus<PressureControlStatus>(PressureControlStatus.Vent, false);
            if (!IsVirtualPressureController && WorkingPressureController.CommInstance.Online)
            {
                (WorkingPressureController.CommInstance as IPressureController).Vent();
            }
            VentTemperatureCalBox(true);
        }

        /// <summary>
        /// Takes readings at atmospheric pressure, spaced by the reading interval, for each
        /// supplementary set point. Returns false when stopped, and true when every point has been
        /// stored.
        /// </summary>
        private bool TestItemOfSupplementaryCorrectionValueProcess()
        {
            if (ProgramStatus == TestProgramStatus.Pausing) SetPauseStatus();
            if (ProgramStatus == TestProgramStatus.Stopping) return false;

            VentTemperatureCalBox(true);
            CurrentSetPoint = new CalibrationPointInfo(_EnvironmentAtmospherePressureUnitHPa);
            bool isConfirmed = false;
            // The environment step is done here only when the barometric error item did not
            // already consume it.
            if (_IsNeedToConfirmEnvironmentalInformation)
            {
                _IsNeedToConfirmEnvironmentalInformation = false;
                SwitchToNextProcessTestItem(1);
                if (IsVirtualAneroidBarometerCalibrationBox)
                {
                    Temperature environmentTemperature = new Temperature();
                    environmentTemperature.Value = _EnvironmentTemperatureValueWithUnitC;
                    environmentTemperature.Unit = TemperatureUnit.Parse(AneroidBarometerInfo.DefaultTemperatureUnitString);
                    RealCalibrationBoxValue.TargetTemperature = environmentTemperature;
                }
                else
                {
                    isConfirmed = ConfirmEnvironmentalInformation();
                }
            }
            if (isConfirmed)
            {
                ProgramStatus = TestProgramStatus.Calibrating;
                PressureControllerControlState = false;
                PressureControllerStableState = false;
                EnableCollection = false;
                CalibrationProfile.Points = new ObservableCollection<CalibrationPointInfo>();
                PointIndex = 0;
                IsShowSkipWaitingTemperature = true;
                double environmentTemperatureValue = _EnvironmentProfile.TemperatureValueWithUnitC;
                SetControlTemperatureMode();
                Task controlTemperatureTask = new Task(ExecuteControlTemperatureUntilStable, environmentTemperatureValue);
                controlTemperatureTask.Start();
                Task.WaitAll(controlTemperatureTask);
                ProgramStatus = TestProgramStatus.Calibrating;
                SetMeasureTemperatureMode();
                TemperatureControlStatusInfo = ProgramStatusBase.ChangeToStatus<TemperatureControlStatus>(TemperatureControlStatus.Standby, true);
                TemperatureStableTimeSpanRequired = TimeSpan.FromMinutes(_EnvironmentProfile.EnvironmentTemperatureBalanceSpan);
                WaitEnvironmentTemperatureBalance(TemperatureStableTimeSpanRequired);
            }
            TemperatureControlStatusInfo = ProgramStatusBase.ChangeToStatus<TemperatureControlStatus>(TemperatureControlStatus.Standby, false);
            SetMeasureTemperatureMode();
            PressureControlStatusInfo = ProgramStatusBase.ChangeToStatus<PressureControlStatus>(PressureControlStatus.Vent, false);
            if (!IsVirtualPressureController && WorkingPressureController.CommInstance.Online)
            {
                (WorkingPressureController.CommInstance as IPressureController).Vent();
            }
            if (ProgramStatus == TestProgramStatus.Pausing) SetPauseStatus();
            if (ProgramStatus == TestProgramStatus.Stopping) return false;

            IsShowSkipWaitingTemperature = false;
            SwitchToNextProcessTestItem(1);
            // The points for this item come from the first panel's supplementary set point list,
            // and each panel's list is indexed by the same pointIndex.
            JJG272_2024_TestData dutTestData = DUTTestPanel.UUTTestData as JJG272_2024_TestData;
            IEnumerable<CalibrationPointInfo> points = dutTestData.SupplementaryCorrectionValueResult.SetPointDataList.Select(s => new CalibrationPointInfo(s.SetPoint));
            CalibrationProfile.Points = new ObservableCollection<CalibrationPointInfo>(points);
            int pointCount = CalibrationProfile.Points.Count;
            for (int pointIndex = 0; pointIndex < pointCount; pointIndex++)
            {
                PointIndex = pointIndex;
                ProgramStatus = TestProgramStatus.Calibrating;
                EnableCollection = true;
                DateTime testDate = DateTime.Now;
                for (int i = 0; i < UUTTestPanels.Count; i++)
                {
                    JJG272_2024_TestData testData = UUTTestPanels[i].UUTTestData as JJG272_2024_TestData;
                    AneroidBarometerSupplementaryCorrectionValueSetPointData setPointData = testData.SupplementaryCorrectionValueResult.SetPointDataList[pointIndex];
                    UUTTestPanels[i].SelectedPressureSetPointData = setPointData;
                    UUTTestPanels[i].SelectedPressureSetPointData.StartTestDate = testDate;
                    UUTTestPanels[i].SelectedPressureSetPointData.FinishTestDate = null;
                }
                // Each point starts a new interval timer. The wait lasts ReadingIntervalTimeSpan,
                // measured by the timer thread through ReadWaittingTime. A virtual box or virtual
                // controller skips the wait by forcing CollectingData.
                DateTime startReadingTime = DateTime.Now;
                PressureControlStatusInfo = ProgramStatusBase.ChangeToStatus<PressureControlStatus>(PressureControlStatus.Vent, false);
                ReadingTimingStatusInfo = ProgramStatusBase.ChangeToStatus<ReadingTimingStatus>(ReadingTimingStatus.Timing, true);
                RestartUpdateReadWaitingTime(startReadingTime);
                do
                {
                    if (IsVirtualAneroidBarometerCalibrationBox || IsVirtualPressureController)
                    {
                        ProgramStatus = TestProgramStatus.CollectingData;
                    }
                    if (ProgramStatus == TestProgramStatus.Stopping) return false;
                    if (ProgramStatus == TestProgramStatus.Pausing || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint || ProgramStatus == TestProgramStatus.CalPreviousPoint || ProgramStatus == TestProgramStatus.CalNextPoint || ProgramStatus == TestProgramStatus.CollectingData) break;
                    DispatcherSleeper.Sleep(0.1);
                } while (!IsReadWaittingTimeOut(ReadingIntervalTimeSpan));

                if (ProgramStatus == TestProgramStatus.Pausing)
                {
                    SetPauseStatus();
                    pointIndex--;
                    continue;
                }
                if (ProgramStatus == TestProgramStatus.Stopping) return false;
                if (ProgramStatus == TestProgramStatus.RedoCalCurrentPoint)
                {
                    pointIndex--;
                    continue;
                }
                if (ProgramStatus == TestProgramStatus.CalNextPoint) continue;
                if (ProgramStatus == TestProgramStatus.CalPreviousPoint)
                {
                    pointIndex -= 2;
                    continue;
                }

                for (int i = 0; i < UUTTestPanels.Count; i++)
                {
                    UUTTestPanels[i].IsConfirmUUTValue = false;
                }
                // The reading status moves to CollectData while the operator confirms values.
                // Pressure stays at atmosphere.
                PressureControlStatusInfo = ProgramStatusBase.ChangeToStatus<PressureControlStatus>(PressureControlStatus.CollectData, false);
                ReadingTimingStatusInfo = ProgramStatusBase.ChangeToStatus<ReadingTimingStatus>(ReadingTimingStatus.CollectData, true);
                ProgramStatus = TestProgramStatus.CollectingData;
                double referencePressure = GetReferencePressureValue();
                for (int i = 0; i < UUTTestPanels.Count; i++)
                {
                    JJG272_2024_AneroidBarometerTestPanelViewModel panel = UUTTestPanels[i] as JJG272_2024_AneroidBarometerTestPanelViewModel;
                    AneroidBarometerInfo uutInfo = panel.UUTInfo as AneroidBarometerInfo;
                    double uutValue = DecimalDigitsRound.RoundDoubleDataByResolution(referencePressure, uutInfo.Resolution, GlobalParam.Instance.AneroidBarometer.DefaultEstimatedAccuracy);
                    panel.UUTValue = uutValue;
                }
                SetLighting(true);
                StartShake();
                OpenDataInputPanel();
                bool isAllConfirmed = true;
                do
                {
                    if (ProgramStatus == TestProgramStatus.Stopping) return false;
                    if (ProgramStatus == TestProgramStatus.Pausing || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint || ProgramStatus == TestProgramStatus.CalPreviousPoint || ProgramStatus == TestProgramStatus.CalNextPoint) break;
                    DispatcherSleeper.Sleep(0.2);
                    isAllConfirmed = true;
                    for (int i = 0; i < UUTTestPanels.Count; i++)
                    {
                        if (!UUTTestPanels[i].IsConfirmUUTValue)
                        {
                            isAllConfirmed = false;
                            break;
                        }
                    }
                } while (!isAllConfirmed);
                GlobalDAO.GetEnvironmentRealInfo(CalibrationProfile);

                if (ProgramStatus == TestProgramStatus.Pausing)
                {
                    SetPauseStatus();
                    pointIndex--;
                    continue;
                }
                if (ProgramStatus == TestProgramStatus.RedoCalCurrentPoint)
                {
                    pointIndex--;
                    continue;
                }
                if (ProgramStatus == TestProgramStatus.CalNextPoint) continue;
                // Previous steps back one place, or two when the index stays positive, before the
                // loop increment. For example, from 2 the loop resumes at 1, and from 0 it repeats
                // point 0.
                if (ProgramStatus == TestProgramStatus.CalPreviousPoint)
                {
                    pointIndex--;
                    if (pointIndex > 0) pointIndex--;
                    continue;
                }

                CloseDataInputPanel();
                SetLighting(false);
                referencePressure = RealReferencePressure.P;
                double referenceTemperature = GetReferenceTemperatureValue();
                testDate = DateTime.Now;
                for (int i = 0; i < UUTTestPanels.Count; i++)
                {
                    JJG272_2024_AneroidBarometerTestPanelViewModel panel = UUTTestPanels[i] as JJG272_2024_AneroidBarometerTestPanelViewModel;
                    panel.SelectedPressureSetPointData = null;
                    JJG272_2024_TestData testData = panel.UUTTestData as JJG272_2024_TestData;
                    AneroidBarometerSupplementaryCorrectionValueSetPointData setPointData = testData.SupplementaryCorrectionValueResult.SetPointDataList[pointIndex];
                    setPointData.RefIndication = referencePressure;
                    setPointData.TemperatureValue = referenceTemperature;
                    setPointData.DUTIndication = panel.UUTValue;
                    setPointData.AssignmentData();
                    setPointData.Calculate();
                    setPointData.FinishTestDate = testDate;
                }
            }
            // The pressure status ends vented, and true tells CalibrationProcess to calculate and
            // save.
            PressureControlStatusInfo = ProgramStatusBase.ChangeToStatus<PressureControlStatus>(PressureControlStatus.Vent, false);
            return true;
        }

        /// <summary>
        /// The allowed deviation is a percentage of the first panel's span. A separate percentage
        /// applies to negative set points when enabled. For example, a 300 hPa span with 0.5 gives
        /// 1.5 hPa, so a reference of 1001.2 against 1000 counts as close. Without a set point or
        /// reference it returns false. At least one panel must exist.
        /// </summary>
        public override bool IsReferencePressureCloseToCurrentSetPoint(double maxTolerance)
        {
            PressureRange uutRange = (UUTTestPanels[0].UUTInfo as PressureGaugeInfo).Range;
            if (CurrentSetPoint != null && RealReferencePressure != null)
            {
                Pressure setPointPressure = new Pressure(CurrentSetPoint.SetPoint, CalibrationProfile.Range.Unit.Name);
                double allowDeviation = CalibrationProfile.AllowDeviationParameter * 0.01 * uutRange.GetSpan();
                if (CalibrationProfile.IsEnableNegativeAllowDeviationParameter && CurrentSetPoint.SetPoint < 0d)
                {
                    allowDeviation = CalibrationProfile.NegativeAllowDeviationParameter * 0.01 * uutRange.GetSpan();
                }
                return Math.Abs((setPointPressure - RealReferencePressure).P) <= allowDeviation;
            }
            return false;
        }

        #endregion

        #region Retest

        /// <summary>
        /// Looks up the item whose calibration item code equals code and maps its status: Pass
        /// gives true, UnPass gives false. Any other status, or an unknown code, gives null.
        /// </summary>
        private bool? GetTestPanelTestDataTestItemStatus(JJG272_2024_TestData uutTestData, string code)
        {
            var testItems = new[]
            {
                new { Code = uutTestData.TestItemOfTemperatureCoefficientWithCode.CalibrationItemCode, Status = uutTestData.TestItemOfTemperatureCoefficient },
                new { Code = uutTestData.TestItemOfBarometricErrorWithCode.CalibrationItemCode, Status = uutTestData.TestItemOfBarometricError },
                new { Code = uutTestData.TestItemOfSupplementaryCorrectionValueWithCode.CalibrationItemCode, Status = uutTestData.TestItemOfSupplementaryCorrectionValue }
            };
            bool? result = null;
            var testItem = testItems.FirstOrDefault(item => item.Code == code);
            if (testItem != null)
            {
                if (testItem.Status == CalibrationRecordTestItemStatus.Pass)
                    result = true;
                else if (testItem.Status == CalibrationRecordTestItemStatus.UnPass)
                    result = false;
            }
            return result;
        }

        /// <summary>
        /// Offers a retest dialog listing each test item with every panel's pass state. Each
        /// checked item has its data cleared in every panel and is enabled in the profile. The
        /// selection then goes to CalibrationProcess through ReTestTestItems and the panels'
        /// IsRetest flag, and calibration restarts.
        /// </summary>
        public override void ReCalibrationOfMultipleTestItem()
        {
            AneroidBarometerCalibrationProfile profile = CalibrationProfile as AneroidBarometerCalibrationProfile;
            if (profile == null || UUTTestPanels == null || UUTTestPanels.Count == 0) return;

            ObservableCollection<TestItemCalibrationPointSettings> testItemList = profile.GetAllSetPointItemList();
            ObservableCollection<ReCalibrationTestItemStatus> testItemStatusList = new ObservableCollection<ReCalibrationTestItemStatus>();
            foreach (TestItemCalibrationPointSettings testItem in testItemList)
            {
                ObservableCollection<ReCalibrationTestPanelStatus> panelStatusList = new ObservableCollection<ReCalibrationTestPanelStatus>();
                foreach (UUTTestPanelViewModelBase panel in UUTTestPanels)
                {
                    bool? status = null;
                    JJG272_2024_TestData testData = panel.UUTTestData as JJG272_2024_TestData;
                    if (testData != null)
                    {
                        status = GetTestPanelTestDataTestItemStatus(testData, testItem.TestItemID);
                    }
                    panelStatusList.Add(new ReCalibrationTestPanelStatus(panel.PanelName, status));
                }
                testItemStatusList.Add(new ReCalibrationTestItemStatus(testItem.TestItemID, testItem.TestItemName, false, panelStatusList));
            }
            ReCalibrationTestItemConfigViewModel configViewModel = new ReCalibrationTestItemConfigViewModel(testItemStatusList, false);
            bool? result = _uiVisualizer.ShowDialog("Cal2UI_PressureTestProgram_ReTestItemConfigView", configViewModel, this);
            if (result.HasValue && result.Value)
            {
                foreach (ReCalibrationTestItemStatus item in configViewModel.TestItems)
                {
                    if (!item.IsChecked) continue;
                    UUTTestPanels?.ForEach(panel =>
                    {
                        (panel.UUTTestData as JJG272_2024_TestData)?.ClearTestItemData(item.TestItemID);
                    });
                    if (profile.TestItemOfTemperatureCoefficient.TestItemID == item.TestItemID && !profile.TestItemOfTemperatureCoefficient.IsChecked)
                    {
                        profile.TestItemOfTemperatureCoefficient.IsChecked = true;
                    }
                    else if (profile.TestItemOfBarometricError.TestItemID == item.TestItemID && !profile.TestItemOfBarometricError.IsChecked)
                    {
                        profile.TestItemOfBarometricError.IsChecked = true;
                    }
                    else if (profile.TestItemOfSupplementaryCorrectionValue.TestItemID == item.TestItemID && !profile.TestItemOfSupplementaryCorrectionValue.IsChecked)
                    {
                        profile.TestItemOfSupplementaryCorrectionValue.IsChecked = true;
                    }
                }
                // The updated profile is pushed to the panels before the retest list is stored and
                // calibration starts.
                UpdateUUTCalProfileData(profile);
                ReTestTestItems = configViewModel.TestItems;
                UUTTestPanels?.ForEach(panel =>
                {
                    panel.IsRetest = true;
                    panel.UUTTestData.TestResult = CalibrationRecordTestItemStatus.InCalibration;
                });
                StartCalibration();
            }
        }

        #endregion

        #region UUT

        /// <summary>
        /// Adds UUTs from the batch dialog built on the current configuration. Panels are added
        /// only when the dialog returns true, and errors go to ExceptionHelper.
        /// </summary>
        protected override void BatchNewUUT()
        {
            try
            {
                AddUUTViewModel addUUTViewModel = new AddUUTViewModel(TestConfiguration);
                bool? result = _uiVisualizer.ShowDialog("Cal2UI_UUT_AddUUTView", addUUTViewModel);
                if (result.HasValue && result.Value)
                {
                    ProcessAddingUUTList(addUUTViewModel.UUTList);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Same as the parameterless overload, but the dialog is prefilled with the given UUT list.
        /// </summary>
        protected override void BatchNewUUT(ObservableCollection<Cal2.DomainModel.UUT> uutList)
        {
            try
            {
                AddUUTViewModel addUUTViewModel = new AddUUTViewModel(uutList);
                bool? result = _uiVisualizer.ShowDialog("Cal2UI_UUT_AddUUTView", addUUTViewModel);
                if (result.HasValue && result.Value)
                {
                    ProcessAddingUUTList(addUUTViewModel.UUTList);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Builds the add dialog from the plugin's UUT and unique number lists. Confirmed UUTs go
        /// through the same ProcessAddingUUTList path.
        /// </summary>
        protected override void UserPluginDUTInfoSupplement(UUTResponseMsg uutMsg)
        {
            try
            {
                AddUUTViewModel addUUTViewModel = new AddUUTViewModel(uutMsg.UUTList, uutMsg.UniqueNoList, true);
                bool? result = _uiVisualizer.ShowDialog("Cal2UI_UUT_AddUUTView", addUUTViewModel);
                if (result.HasValue && result.Value)
                {
                    ProcessAddingUUTList(addUUTViewModel.UUTList);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Shows the UUT editor limited to adding. A missing resolution only triggers a warning,
        /// and the UUT is still added. Batch mode adds one panel for each UUT in BatchUUTList.
        /// Returns whether the dialog was confirmed.
        /// </summary>
        public override bool AddUUT(Cal2.DomainModel.UUT uut)
        {
            RefreshUUTHandler refreshHandler = new RefreshUUTHandler(AddUUTPanel);
            EditUUTViewModel editUUTViewModel = new EditUUTViewModel(uut, refreshHandler, TestConfiguration.Configuration, false)
            {
                Title = LanguageHelper.Instance.GetString("LANG_UUT_NEWUUT"),
                IsShowOnlyAddBtn = true,
                IsTestProgramEntry = true,
                IsEnableEditUUTType = false
            };
            bool? result = ModuleManager.Instance.ShowView(_uiVisualizer, "EditUUTView", editUUTViewModel, View, MyWindow);
            if (result.HasValue && result.Value)
            {
                if (!editUUTViewModel.UUT.Resolution.HasValue)
                    ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_WARNING"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_RESOULATIONISNULL"));
                if (!editUUTViewModel.IsBatchMode)
                {
                    AddUUTPanel(editUUTViewModel.UUT);
                }
                else if (editUUTViewModel.BatchUUTList != null && editUUTViewModel.BatchUUTList.Count > 0)
                {
                    foreach (Cal2.DomainModel.UUT batchUUT in editUUTViewModel.BatchUUTList)
                    {
                        AddUUTPanel(batchUUT);
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Converts the info to a UUT when needed and builds the panel. The record type comes from
        /// the first save option that is set while in calibration mode, and AsFound is used
        /// otherwise.
        /// </summary>
        public override UUTTestPanelViewModelBase CreateUUTTestPanel(UUTBaseInfo uutInfo)
        {
            if (uutInfo.UUT == null)
            {
                uutInfo.UUT = uutInfo.ConvertToUUT();
            }
            JJG272_2024_AneroidBarometerTestPanelViewModel testPanel = new JJG272_2024_AneroidBarometerTestPanelViewModel(uutInfo, TestConfiguration, this);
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
            testPanel.BuildCalibrationRecord(testDataType);
            return testPanel;
        }

        /// <summary>
        /// Rebuilds the record from its stored source data. Panel data are replaced by a clone of
        /// the As Found data and then of the As Left data, so As Left wins when both are present.
        /// The retest button is shown only when the panel ends with both a record and data.
        /// </summary>
        public override UUTTestPanelViewModelBase CreateUUTTestPanel(CalibrationRecord record)
        {
            JJG272_2024_AneroidBarometerTestPanelViewModel testPanel = base.CreateUUTTestPanel(record) as JJG272_2024_AneroidBarometerTestPanelViewModel;
            CalibrationRecord calRecord = null;
            if (record.SourceCalData != null)
            {
                calRecord = CalibrationDataDAO.CreateCalibrationRecord(record.SourceCalData);
            }
            if (calRecord?.SourceCalData.AsFoundData != null && calRecord.SourceCalData.AsFoundData.Length != 0)
            {
                if (calRecord.AsFoundData != null)
                {
                    testPanel.UUTTestData = GetUUTTestDataClone(testPanel, TestDataType.AsFound);
                }
            }
            if (calRecord?.SourceCalData.AsLeftData != null && calRecord.SourceCalData.AsLeftData.Length != 0)
            {
                if (calRecord.AsLeftData != null)
                {
                    testPanel.UUTTestData = GetUUTTestDataClone(testPanel, TestDataType.AsLeft);
                }
            }
            testPanel.CalRecord = calRecord;
            testPanel.InitializeOtherItemTestData();
            IsShowReCalibrationOfMultipleTestItem = testPanel.CalRecord != null && testPanel.UUTTestData != null;
            return testPanel;
        }

        /// <summary>
        /// Creates the panel without building a calibration record, unlike CreateUUTTestPanel.
        /// </summary>
        protected override void AddUUTPanel(UUTBaseInfo uutInfo)
        {
            JJG272_2024_AneroidBarometerTestPanelViewModel testPanel = new JJG272_2024_AneroidBarometerTestPanelViewModel(uutInfo, TestConfiguration, this);
            UUTTestPanels.Add(testPanel);
        }

        /// <summary>
        /// After every change the first panel becomes DUTTestPanel, or null when the list is empty,
        /// and the processes read set point lists from it.
        /// </summary>
        protected override void UUTTestPanels_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            base.UUTTestPanels_CollectionChanged(sender, e);
            if (UUTTestPanels != null && UUTTestPanels.Count > 0)
                DUTTestPanel = UUTTestPanels.FirstOrDefault() as JJG272_2024_AneroidBarometerTestPanelViewModel;
            else
                DUTTestPanel = null;
        }

        #endregion

        #region Overrides

        /// <summary>
        /// With no status the text is cleared. Otherwise it shows the item name in brackets
        /// followed by a line break. If the item is null, the text is left as it was.
        /// </summary>
        public override void SetCurrentTestItemText()
        {
            if (ProgramStatus == null)
            {
                CurrentTestItemText = string.Empty;
            }
            else if (CurrentControlTestItem != null)
            {
                CurrentTestItemText = string.Format("[{0}]\r\n", CurrentControlTestItem.TestItemName);
            }
        }

        /// <summary>
        /// A virtual controller is marked stable so the stability loops can pass. A missing box,
        /// communication instance or virtual one makes the box virtual and switches on manual
        /// input. The box panel stays visible whenever a device is configured, even a virtual one.
        /// </summary>
        public override void GetWorkingSolutionDevice(CalibrationPointInfo pointInfo)
        {
            base.GetWorkingSolutionDevice(pointInfo);
            if (IsVirtualPressureController)
            {
                RealControllerValue.StableState = true;
            }
            WorkingAneroidBarometerCalibrationBox = GetWorkingAneroidBarometerCalibrationBox();
            IsVirtualAneroidBarometerCalibrationBox = WorkingAneroidBarometerCalibrationBox == null || WorkingAneroidBarometerCalibrationBox.CommInstance == null || WorkingAneroidBarometerCalibrationBox.CommInstance.IsVirtualed;
            IsManualInputCalibrationBoxValue = IsVirtualAneroidBarometerCalibrationBox;
            IsShowReferenceTemperatureBoxPanel = WorkingAneroidBarometerCalibrationBox != null;
        }

        /// <summary>
        /// In test mode no device checks run and validation always succeeds. Otherwise the base
        /// validation and the two box steps must all pass, in this order.
        /// </summary>
        protected override bool ValidateAndInitializeTestSolution()
        {
            if (!SystemTestDevice.IsTestMode)
            {
                if (!base.ValidateAndInitializeTestSolution()) return false;
                if (!InitializeWorkingAneroidBarometerCalibrationBox()) return false;
                if (!ValidWorkingAneroidBarometerCalibrationBox()) return false;
            }
            return true;
        }

        /// <summary>
        /// Only syncs the panel visibility with the configured box, and always reports success.
        /// </summary>
        protected bool InitializeWorkingAneroidBarometerCalibrationBox()
        {
            IsShowReferenceTemperatureBoxPanel = WorkingAneroidBarometerCalibrationBox != null;
            return true;
        }

        /// <summary>
        /// Always succeeds.
        /// </summary>
        protected bool ValidWorkingAneroidBarometerCalibrationBox()
        {
            return true;
        }

        /// <summary>
        /// Starts the reading threads before the calibration process runs. The property handler is
        /// attached before the average pressure thread starts, and samples are ignored until that
        /// thread creates its collector. The interval timer is created with infinite due time and
        /// period, so it stays idle until RestartUpdateReadWaitingTime. The base result is ignored.
        /// </summary>
        protected override bool BeforeCalibrationProcess()
        {
            base.BeforeCalibrationProcess();
            _ReadBoxTemperatureLiveDataThread = new Thread(ReadTemperatureLiveData);
            _ReadBoxTemperatureLiveDataThread.IsBackground = true;
            _ReadBoxTemperatureLiveDataThread.Name = "ReferenceReadLiveDataThread";
            LanguageHelper.Instance.SetNonUIThreadCulture(_ReadBoxTemperatureLiveDataThread);
            _ReadBoxTemperatureLiveDataThread.Start();
            PropertyChanged += OnPropertyChanged;
            _ReadAverageReferencePressureThread = new Thread(ReadAverageReferencePressure);
            _ReadAverageReferencePressureThread.IsBackground = true;
            _ReadAverageReferencePressureThread.Name = "ReadAverageReferencePressureThread";
            LanguageHelper.Instance.SetNonUIThreadCulture(_ReadAverageReferencePressureThread);
            _ReadAverageReferencePressureThread.Start();
            _UpdateReadWaittingTimeTimer = new Timer(UpdateReadWaitingTime, null, Timeout.Infinite, Timeout.Infinite);
            return true;
        }

        /// <summary>
        /// Detaches the reference pressure handler first, then waits for the box thread, which
        /// exits once it sees Stopping. The wait polls every 100 ms and gives up on the sixth poll,
        /// about 600 ms, after which a thread still running is aborted. Only this thread is waited
        /// for.
        /// </summary>
        public override void OnStoppingCalibration()
        {
            PropertyChanged -= OnPropertyChanged;
            int waitCount = 0;
            while (_ReadBoxTemperatureLiveDataThread != null && _ReadBoxTemperatureLiveDataThread.ThreadState != ThreadState.Stopped)
            {
                Thread.Sleep(100);
                if (++waitCount > 5)
                {
                    break;
                }
            }
            if (waitCount > 5)
            {
                if (_ReadBoxTemperatureLiveDataThread != null && _ReadBoxTemperatureLiveDataThread.ThreadState != ThreadState.Stopped)
                {
                    _ReadBoxTemperatureLiveDataThread.Abort();
                }
            }
            if (_UpdateReadWaittingTimeTimer != null)
            {
                _UpdateReadWaittingTimeTimer.Dispose();
                ReadWaittingTime = TimeSpan.Zero;
            }
            // Devices are reset only when a real run was in progress, meaning not test mode and
            // not NoStartup or Stopped. The reset turns off the light, returns the box to measure
            // mode, vents and closes it, and resets the three status displays.
            bool isNeedResetDevice = true;
            if (SystemTestDevice.IsTestMode || ProgramStatus == TestProgramStatus.NoStartup || ProgramStatus == TestProgramStatus.Stopped)
            {
                isNeedResetDevice = false;
            }
            if (isNeedResetDevice)
            {
                SetLighting(false);
                SetMeasureTemperatureMode();
                VentTemperatureCalBox(true);
                CloseTemperatureCalBox();
                TemperatureControlStatusInfo = ProgramStatusBase.ChangeToStatus<TemperatureControlStatus>(TemperatureControlStatus.Standby, false);
                PressureControlStatusInfo = ProgramStatusBase.ChangeToStatus<PressureControlStatus>(PressureControlStatus.Vent, false);
                ReadingTimingStatusInfo = ProgramStatusBase.ChangeToStatus<ReadingTimingStatus>(ReadingTimingStatus.NoStartup, false);
            }
            base.OnStoppingCalibration();
            // The base stop runs first. The retest marks are then cleared, and the retest button
            // is shown again when the first panel has data and a record.
            UUTTestPanels?.ForEach(panel => panel.IsRetest = false);
            IsShowReCalibrationOfMultipleTestItem = UUTTestPanels?.Count > 0 && UUTTestPanels[0].UUTTestData != null && UUTTestPanels[0].CalRecord != null;
        }

        /// <summary>
        /// After the base build and save, the retest marks are cleared and the button visibility is
        /// refreshed the same way as after stopping.
        /// </summary>
        public override bool BuildAndSaveCalibrationRecord(ObservableCollection<UUTTestPanelViewModelBase> uutTestPanels, bool isOnlyBuild, bool isNormalFinish = false)
        {
            bool result = base.BuildAndSaveCalibrationRecord(uutTestPanels, isOnlyBuild, isNormalFinish);
            UUTTestPanels?.ForEach(panel => panel.IsRetest = false);
            IsShowReCalibrationOfMultipleTestItem = UUTTestPanels?.Count > 0 && UUTTestPanels[0].UUTTestData != null && UUTTestPanels[0].CalRecord != null;
            return result;
        }

        /// <summary>
        /// Over-pressure moves 2.5 units of the range's lower unit past the current set point, in
        /// the direction taken from the previous point. For example, going from 900 to 1000 gives
        /// 1002.5, rounded to the reference decimals. Equal neighbours give direction 0, so the
        /// current set point itself. Null is returned on every path.
        /// </summary>
        public override OverPressureInfo ExecuteOverPressure()
        {
            double overPressureOffset = 2.5;
            TimeSpan overPressureHoldTime = TimeSpan.FromSeconds(10d);
            PressureStableTimeSpanRequired = overPressureHoldTime;
            int pointCount = CalibrationProfile.Points.Count;
            int previousIndex = AneroidBarometerCalibrationProfile.SetPointNumberToIndex(PointIndex - 1, pointCount);
            double direction = Math.Sign(CalibrationProfile.Points[PointIndex].SetPoint - CalibrationProfile.Points[previousIndex].SetPoint);
            double overPressureValue = CurrentSetPoint.SetPoint + direction * overPressureOffset;
            ProgramStatus = TestProgramStatus.OverPressure;
            if (!IsVirtualPressureController)
            {
                IsOpenDataInputPanel = false;
            }
            overPressureValue = Math.Round(overPressureValue, PressureReferenceDigitDecimals >= 0 ? PressureReferenceDigitDecimals : 0);
            Pressure overPressure = new Pressure(overPressureValue, CalibrationProfile.Range.Down.SUnit);
            CurrentSetPoint = new CalibrationPointInfo(overPressure);
            // With a real controller, the target is set and live data is read once, converted to
            // the range unit. The loop then waits for the reference to be within 2% and the
            // controller to be stable, or for the pressure to overshoot by 2%, or for the reached
            // state to last OverDuration × 5 seconds. For example, a target of 1002.5 against a
            // reading of 1000 deviates by about 0.25%. Otherwise the operator is asked to apply
            // the over-pressure by hand.
            if (WorkingPressureController != null && !WorkingPressureController.CommInstance.IsVirtualed)
            {
                PressureControlStatusInfo = ProgramStatusBase.ChangeToStatus<PressureControlStatus>(PressureControlStatus.Control, false);
                if (!SetTargetPressure(overPressure)) return null;
                Thread.Sleep(100);
                PressureControllerMeasureValue liveData = (WorkingPressureController.CommInstance as IPressureController).GetPressureControllerLiveData();
                liveData.CurrentPressure = new Pressure(UnitConverter.TransferUnit(liveData.CurrentPressure.P, liveData.CurrentPressure.Unit, CalibrationProfile.Range.Unit), CalibrationProfile.Range.Unit.Name);
                RealControllerValue = liveData;
                bool isReached = false;
                bool isStable = false;
                DateTime reachedTime = DateTime.Now;
                DateTime stableTime = DateTime.Now;
                while (true)
                {
                    if (IsVirtualPressureController)
                    {
                        ProgramStatus = TestProgramStatus.CollectingData;
                    }
                    if (ProgramStatus == TestProgramStatus.Stopping) return null;
                    if (ProgramStatus == TestProgramStatus.Pausing || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint || ProgramStatus == TestProgramStatus.CalPreviousPoint || ProgramStatus == TestProgramStatus.CalNextPoint || ProgramStatus == TestProgramStatus.CollectingData) break;
                    DispatcherSleeper.Sleep(0.2);
                    if (RealControllerValue == null || RealControllerValue.IsFault) continue;
                    if (RealControllerValue.ControlMode == PressureControlMode.Control || RealControllerValue.ControlMode == PressureControlMode.Control)
                    {
                        PressureControllerControlState = true;
                    }
                    try
                    {
                        // Reference errors inside this block are swallowed, so a bad reading only
                        // skips one 0.2 s poll.
                        if (RealReferencePressure == null || RealReferencePressure == Pressure.Empty) continue;
                        double deviation = (overPressure - RealReferencePressure).P / overPressure.P;
                        if (Math.Abs(deviation) < 0.02)
                        {
                            if (!isReached)
                            {
                                reachedTime = DateTime.Now;
                                isReached = true;
                            }
                            if ((DateTime.Now - reachedTime).TotalSeconds > CalibrationProfile.OverDuration * 5d) break;
                        }
                        else
                        {
                            if (overPressure.P > 0d && RealReferencePressure.P >= overPressure.P * 1.02) break;
                            if (overPressure.P < 0d && RealReferencePressure.P <= overPressure.P * 1.02) break;
                            isReached = false;
                        }
                    }
                    catch
                    {
                    }
                    PressureControllerStableState = RealControllerValue.StableState;
                    if (PressureControllerStableState && !isStable)
                    {
                        isStable = true;
                        // stableTime marks the start of the current stable run, so the 10 s
                        // hold that follows is counted from the first stable reading.
                        stableTime = DateTime.Now;
                    }
                    else if (!PressureControllerStableState)
                    {
                        isStable = false;
                    }
                    if (isStable && isReached)
                    {
                        PressureControlStatusInfo = ProgramStatusBase.ChangeToStatus<PressureControlStatus>(PressureControlStatus.Stable, true);
                        break;
                    }
                }
                // Holds for 10 s counted from stableTime. A navigation status or CollectingData
                // ends the hold early.
                while (DateTime.Now - stableTime < overPressureHoldTime)
                {
                    if (ProgramStatus == TestProgramStatus.Pausing || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint || ProgramStatus == TestProgramStatus.CalPreviousPoint || ProgramStatus == TestProgramStatus.CalNextPoint || ProgramStatus == TestProgramStatus.CollectingData) break;
                    DispatcherSleeper.Sleep(0.2);
                }
            }
            else
            {
                DispatcherInvoke(new Action(() =>
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_PLEASEHANDLEOVERPRESSURETEST"), overPressure.ToString()));
                }));
            }
            return null;
        }

        /// <summary>
        /// Besides the base behaviour, the panel is explicitly flagged open.
        /// </summary>
        protected override void OpenDataInputPanel()
        {
            base.OpenDataInputPanel();
            IsOpenDataInputPanel = true;
        }

        /// <summary>
        /// With a virtual controller the input panel stays open.
        /// </summary>
        private void CloseDataInputPanel()
        {
            if (IsVirtualPressureController) return;
            IsOpenDataInputPanel = false;
        }

        /// <summary>
        /// Data are affected when the temperature order, either temperature set point, the pressure
        /// point list or the reading interval differs. A profile of another type never affects
        /// data, while a missing current profile always does.
        /// </summary>
        protected override bool IsProfileChangeHasInfluenceToData(PressureCalibrationProfile profile)
        {
            AneroidBarometerCalibrationProfile newProfile = profile as AneroidBarometerCalibrationProfile;
            AneroidBarometerCalibrationProfile currentProfile = CalibrationProfile as AneroidBarometerCalibrationProfile;
            if (newProfile == null) return false;
            if (currentProfile == null) return true;
            if (newProfile.IsLowTemperatureFirst != currentProfile.IsLowTemperatureFirst || newProfile.LowTemperatureSetPoint != currentProfile.LowTemperatureSetPoint || newProfile.HighTemperatureSetPoint != currentProfile.HighTemperatureSetPoint) return true;
            if (!currentProfile.IsSetPointsListEqual(newProfile.Points)) return true;
            if (newProfile.ReadingInterval != currentProfile.ReadingInterval) return true;
            return false;
        }

        /// <summary>
        /// Outside test mode a real online controller is vented first, and any error there is
        /// logged without stopping the pause. A stop request returns before Paused is set.
        /// Otherwise the calibration thread blocks, polling every 300 ms, until something else
        /// changes the status.
        /// </summary>
        protected override void SetPauseStatus()
        {
            try
            {
                if (!SystemTestDevice.IsTestMode)
                {
                    if (ProgramStatus == TestProgramStatus.Stopping || ProgramStatus == TestProgramStatus.Stopped) return;
                    if (!IsVirtualPressureController && WorkingPressureController.CommInstance.Online)
                    {
                        (WorkingPressureController.CommInstance as IPressureController).Vent();
                    }
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
            if (ProgramStatus == TestProgramStatus.Stopping || ProgramStatus == TestProgramStatus.Stopped) return;
            ProgramStatus = TestProgramStatus.Paused;
            while (ProgramStatus == TestProgramStatus.Paused)
            {
                Thread.Sleep(300);
            }
        }

        public override void OnActivatedWindow()
        {
            // Nothing happens, and the flag stays as it is, until a configuration and at least one
            // panel exist.
            if (TestConfiguration == null || UUTTestPanels == null || UUTTestPanels.Count == 0) return;
            // Only the first activation counts. The flag stays set for UUT and shortcut
            // entries, so those entries run this check again on later activations.
            if (!firstActivated) return;
            if (TestConfiguration.CallEntry != TestProgramConfiguration.TestProgramCallEntry.UUT && TestConfiguration.CallEntry != TestProgramConfiguration.TestProgramCallEntry.MyShortcut)
            {
                firstActivated = false;
            }
        }

        /// <summary>
        /// The retest button is hidden before the base starts a new calibration.
        /// </summary>
        public override void NewCalibration()
        {
            IsShowReCalibrationOfMultipleTestItem = false;
            base.NewCalibration();
        }

        /// <summary>
        /// Same as the parameterless overload, forwarding the prompt choice.
        /// </summary>
        public override void NewCalibration(bool prompt)
        {
            IsShowReCalibrationOfMultipleTestItem = false;
            base.NewCalibration(prompt);
        }

        #endregion

        #region Functions

        /// <summary>
        /// CollectingData breaks the temperature control, hold, balance, pressure hold and reading
        /// interval waits, so the running process moves straight to collecting readings.
        /// </summary>
        private void SkipWaiting()
        {
            ProgramStatus = TestProgramStatus.CollectingData;
        }

        /// <summary>
        /// Looks the box up again from the solution, and after editing reassigns it so the name and
        /// logo refresh.
        /// </summary>
        private void EditTemperatureReferenceInfo()
        {
            ConfigurableDevice calibrationBox = GetWorkingAneroidBarometerCalibrationBox();
            if (calibrationBox != null)
            {
                EditLabDeviceInfo(calibrationBox);
                WorkingAneroidBarometerCalibrationBox = calibrationBox;
            }
        }

        /// <summary>
        /// Clones the stored data of the given type and maps it. Items hidden in the source profile
        /// get their settings and results from the source data and the source profile clone instead
        /// of the clone. Appearance and other checks come from the panel's OtherItemTestData when
        /// set, otherwise from the source. Returns null when the record has no data of that type.
        /// </summary>
        private TestDataBase GetUUTTestDataClone(JJG272_2024_AneroidBarometerTestPanelViewModel testPanelViewModel, TestDataType testDataType)
        {
            JJG272_2024_TestData sourceTestData = null;
            JJG272_2024_TestData clonedTestData = null;
            if (testDataType == TestDataType.AsFound)
                sourceTestData = testPanelViewModel.CalRecord.AsFoundData as JJG272_2024_TestData;
            else if (testDataType == TestDataType.AsLeft)
                sourceTestData = testPanelViewModel.CalRecord.AsLeftData as JJG272_2024_TestData;
            if (sourceTestData != null)
            {
                clonedTestData = sourceTestData.Clone() as JJG272_2024_TestData;
                AneroidBarometerCalibrationProfile sourceProfile = sourceTestData.Profile.Clone() as AneroidBarometerCalibrationProfile;
                AneroidBarometerCalibrationProfile clonedProfile = clonedTestData.Profile as AneroidBarometerCalibrationProfile;
                clonedTestData.DataMapping();
                if (!sourceProfile.TestItemOfTemperatureCoefficient.IsShowTestItem)
                {
                    clonedProfile.TestItemOfTemperatureCoefficient = sourceProfile.TestItemOfTemperatureCoefficient;
                    clonedTestData.TemperatureCoefficientResult = sourceTestData.TemperatureCoefficientResult;
                }
                if (!sourceProfile.TestItemOfBarometricError.IsShowTestItem)
                {
                    clonedProfile.TestItemOfBarometricError = sourceProfile.TestItemOfBarometricError;
                    clonedTestData.SetPointResult = sourceTestData.SetPointResult;
                }
                if (!sourceProfile.TestItemOfSupplementaryCorrectionValue.IsShowTestItem)
                {
                    clonedProfile.TestItemOfSupplementaryCorrectionValue = sourceProfile.TestItemOfSupplementaryCorrectionValue;
                    clonedTestData.SupplementaryCorrectionValueResult = sourceTestData.SupplementaryCorrectionValueResult;
                }
                JJG272_2024_TestData otherItemTestData = testPanelViewModel.OtherItemTestData != null ? testPanelViewModel.OtherItemTestData as JJG272_2024_TestData : sourceTestData;
                clonedTestData.TestItemOfAppearanceCheck = otherItemTestData.TestItemOfAppearanceCheck;
                clonedTestData.TestItemOfOtherCheck = otherItemTestData.TestItemOfOtherCheck;
            }
            return clonedTestData;
        }

        /// <summary>
        /// Uses the first solution entry whose interface ID equals the box interface name, and
        /// takes its first device. It returns null when there is no such entry or the entry has no
        /// devices.
        /// </summary>
        private ConfigurableDevice GetWorkingAneroidBarometerCalibrationBox()
        {
            foreach (InterfaceDeviceConfigViewModel solutionConfig in TestConfiguration.TestSolution.SolutionConfigs)
            {
                if (solutionConfig.InterfaceInfo.InterfaceID.Equals(typeof(IAneroidBarometerCalibrationBox).Name))
                {
                    if (solutionConfig.InterfaceSolutionDevices == null || solutionConfig.InterfaceSolutionDevices.Count == 0) return null;
                    return solutionConfig.InterfaceSolutionDevices[0];
                }
            }
            return null;
        }

        /// <summary>
        /// Shows the environment dialog on the dispatcher and blocks until it closes. The dialog's
        /// profile is stored even when the dialog is cancelled, and the result is true only for an
        /// explicit confirmation.
        /// </summary>
        private bool ConfirmEnvironmentalInformation()
        {
            bool? confirmEnvironmentalInformationResult = null;
            DispatcherInvoke(new Action(() =>
            {
                ConfirmEnvironmentalInformationViewModel viewModel = new ConfirmEnvironmentalInformationViewModel();
                viewModel.Initialize(this);
                confirmEnvironmentalInformationResult = _uiVisualizer.ShowDialog("Cal2UI_PressureTestProgram_AneroidBarometerConfirmEnvironmentalInformationView", viewModel);
                _EnvironmentProfile = viewModel.Profile;
            }));
            return confirmEnvironmentalInformationResult.HasValue && confirmEnvironmentalInformationResult.Value;
        }

        /// <summary>
        /// Clears every calibrating mark, advances through Next step times and marks the new item.
        /// Each Next must exist, or the following line fails.
        /// </summary>
        private void SwitchToNextProcessTestItem(int step)
        {
            foreach (ProcessTestItem item in ProcessTestItemToDoList) item.IsCalibrating = false;
            for (int i = 0; i < step; i++) SelectedProcessTestItem = SelectedProcessTestItem.Next;
            SelectedProcessTestItem.IsCalibrating = true;
        }

        /// <summary>
        /// The averaged reference wins when allowed. A virtual controller uses the set point, and
        /// otherwise the live reference is used.
        /// </summary>
        private double GetReferencePressureValue()
        {
            double referencePressure = double.NaN;
            if (CanUseAverageReferencePressure)
            {
                referencePressure = AverageReferencePressureValue;
            }
            else if (IsVirtualPressureController)
            {
                referencePressure = CurrentSetPoint.SetPoint;
            }
            else
            {
                referencePressure = RealReferencePressure.P;
            }
            return referencePressure;
        }

        /// <summary>
        /// A virtual box reports its target. A real box reports its current reading, and NaN is
        /// returned when no reading exists yet.
        /// </summary>
        private double GetReferenceTemperatureValue()
        {
            double referenceTemperature = double.NaN;
            if (IsVirtualAneroidBarometerCalibrationBox)
            {
                referenceTemperature = RealCalibrationBoxValue.TargetTemperature.Value;
            }
            else if (RealCalibrationBoxValue.CurrentTemperature != null)
            {
                referenceTemperature = RealCalibrationBoxValue.CurrentTemperature.Value;
            }
            return referenceTemperature;
        }

        /// <summary>
        /// Task body for the environment temperature control. setPoint is a boxed double in °C. It
        /// sets the target, starts a new collector and polls every 0.1 s until a reading exists and
        /// the box is stable near the target. Stop returns without setting the Stable status.
        /// </summary>
        private void ExecuteControlTemperatureUntilStable(object setPoint)
        {
            double setPointValue = (double)setPoint;
            AneroidBarometerCalibrationProfile profile = CalibrationProfile as AneroidBarometerCalibrationProfile;
            Temperature targetTemperature = new Temperature();
            targetTemperature.Value = setPointValue;
            targetTemperature.Unit = TemperatureUnit.Parse(AneroidBarometerInfo.DefaultTemperatureUnitString);
            double stableLimit = profile.TemperatureStableLimit;
            int stableCount = (int)(profile.TemperatureStableLong * profile.TemperaturePointsPerMinute);
            TimeSpan stableTimeSpan = TimeSpan.FromMinutes(profile.TemperatureStableLong);
            TemperatureControlStatusInfo = ProgramStatusBase.ChangeToStatus<TemperatureControlStatus>(TemperatureControlStatus.Control, false);
            SetTargetTemperature(targetTemperature);
            StartCollectingBoxTemperature(stableLimit, stableCount, stableTimeSpan);
            do
            {
                if (ProgramStatus == TestProgramStatus.Stopping) return;
                if (ProgramStatus == TestProgramStatus.Pausing || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint || ProgramStatus == TestProgramStatus.CalPreviousPoint || ProgramStatus == TestProgramStatus.CalNextPoint || ProgramStatus == TestProgramStatus.CollectingData) break;
                DispatcherSleeper.Sleep(0.1);
                if (!double.IsNaN(GetReferenceTemperatureValue()))
                {
                    BoxTemperatureStableState = IsTemperatureStableByReferenceJudge();
                    PressureControllerStableState = BoxTemperatureStableState;
                }
            } while (double.IsNaN(GetReferenceTemperatureValue()) || !PressureControllerStableState);
            TemperatureControlStatusInfo = ProgramStatusBase.ChangeToStatus<TemperatureControlStatus>(TemperatureControlStatus.Stable, true);
        }

        /// <summary>
        /// Waits out the balance span in 0.1 s steps. Stop and the navigation or CollectingData
        /// statuses end it early, and break and return have the same effect here.
        /// </summary>
        private void WaitEnvironmentTemperatureBalance(TimeSpan duration)
        {
            DateTime startTime = DateTime.Now;
            DateTime now = startTime;
            do
            {
                if (ProgramStatus == TestProgramStatus.Stopping) break;
                if (ProgramStatus == TestProgramStatus.Pausing || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint || ProgramStatus == TestProgramStatus.CalPreviousPoint || ProgramStatus == TestProgramStatus.CalNextPoint || ProgramStatus == TestProgramStatus.CollectingData) return;
                DispatcherSleeper.Sleep(0.1);
                now = DateTime.Now;
            } while (now - startTime < duration);
        }

        /// <summary>
        /// Background loop run every 0.1 s until the status is Finished, Stopping or Stopped. A
        /// real box supplies current and target temperatures and feeds the reference temperature to
        /// the stability collector. In test mode or with a virtual box, the current temperature is
        /// simulated as the target, or as the environment temperature when there is no target.
        /// Abort and UserException end the thread. Other errors are logged unless the run is
        /// ending.
        /// </summary>
        private void ReadTemperatureLiveData()
        {
            while (true)
            {
                if (ProgramStatus == TestProgramStatus.Finished || ProgramStatus == TestProgramStatus.Stopping || ProgramStatus == TestProgramStatus.Stopped) return;
                DispatcherSleeper.Sleep(0.1);
                try
                {
                    if (!SystemTestDevice.IsTestMode && !IsVirtualAneroidBarometerCalibrationBox)
                    {
                        if (WorkingAneroidBarometerCalibrationBox != null && !WorkingAneroidBarometerCalibrationBox.CommInstance.IsVirtualed)
                        {
                            IAneroidBarometerCalibrationBox calibrationBox;
                            if (TryGetIAneroidBarometerCalibrationBoxInstance(WorkingAneroidBarometerCalibrationBox, out calibrationBox))
                            {
                                RealCalibrationBoxValue.CurrentTemperature = calibrationBox.GetTemperature();
                                RealCalibrationBoxValue.TargetTemperature = calibrationBox.GetTargetTemperature();
                            }
                            else
                            {
                                RealCalibrationBoxValue.CurrentTemperature = Cal2.MetrologyBase.Temperatures.Temperature.Empty;
                                RealCalibrationBoxValue.TargetTemperature = Cal2.MetrologyBase.Temperatures.Temperature.Empty;
                            }
                            if (_BoxTemperatureBalanceInstance != null) _BoxTemperatureBalanceInstance.Add(GetReferenceTemperatureValue());
                        }
                    }
                    else
                    {
                        Temperature simulatedTemperature = new Temperature();
                        if (RealCalibrationBoxValue.TargetTemperature != null)
                        {
                            simulatedTemperature.Value = RealCalibrationBoxValue.TargetTemperature.Value;
                        }
                        else
                        {
                            simulatedTemperature.Value = _EnvironmentTemperatureValueWithUnitC;
                        }
                        simulatedTemperature.Unit = TemperatureUnit.C;
                        RealCalibrationBoxValue.CurrentTemperature = simulatedTemperature;
                        if (_BoxTemperatureBalanceInstance != null) _BoxTemperatureBalanceInstance.Add(RealCalibrationBoxValue.CurrentTemperature.Value);
                    }
                }
                catch (ThreadAbortException)
                {
                    return;
                }
                catch (UserException)
                {
                    return;
                }
                catch (Exception ex)
                {
                    if (ProgramStatus != TestProgramStatus.Finished && ProgramStatus != TestProgramStatus.Stopped && ProgramStatus != TestProgramStatus.Stopping)
                    {
                        Cal2Logger.Instance.Exception(ex);
                    }
                }
            }
        }

        /// <summary>
        /// The collector's fluctuation limit is 1/Stability and its window is the averaging
        /// minutes. For example, Stability 10 gives 0.1. Samples arrive through OnPropertyChanged,
        /// and the average is republished every 0.1 s until the run finishes or stops.
        /// </summary>
        private void ReadAverageReferencePressure()
        {
            AneroidBarometerCalibrationProfile profile = CalibrationProfile as AneroidBarometerCalibrationProfile;
            if (profile == null) return;
            double fluctuateValue = 1d / CalibrationProfile.Stability;
            TimeSpan averageTimeSpan = TimeSpan.FromMinutes(profile.PressureRefValueAverageLong);
            _AverageReferencePressureBalanceInstance = new DataCollector(fluctuateValue, averageTimeSpan);
            while (true)
            {
                if (ProgramStatus == TestProgramStatus.Finished || ProgramStatus == TestProgramStatus.Stopping || ProgramStatus == TestProgramStatus.Stopped) break;
                DispatcherSleeper.Sleep(0.1);
                AverageReferencePressureValue = _AverageReferencePressureBalanceInstance.Average;
            }
        }

        /// <summary>
        /// Records the new start and makes the timer fire immediately and then every 100 ms, so
        /// ReadWaittingTime counts from this point.
        /// </summary>
        private void RestartUpdateReadWaitingTime(DateTime startReadingTime)
        {
            _StartReadingTime = startReadingTime;
            if (_UpdateReadWaittingTimeTimer != null) _UpdateReadWaittingTimeTimer.Change(0, 100);
        }

        /// <summary>
        /// The wait is over once the elapsed time reaches the interval. A zero interval times out
        /// at the first tick.
        /// </summary>
        private bool IsReadWaittingTimeOut(TimeSpan readingInterval)
        {
            return ReadWaittingTime >= readingInterval;
        }

        /// <summary>
        /// Runs on the timer's thread pool thread and publishes the elapsed time since
        /// _StartReadingTime.
        /// </summary>
        private void UpdateReadWaitingTime(object state)
        {
            ReadWaittingTime = DateTime.Now - _StartReadingTime;
        }

        /// <summary>
        /// Gives out the box interface only outside test mode, for a device with a non-virtual
        /// communication instance that implements the interface. Every device wrapper below depends
        /// on it.
        /// </summary>
        private bool TryGetIAneroidBarometerCalibrationBoxInstance(ConfigurableDevice aneroidBarometerCalibrationBox, out IAneroidBarometerCalibrationBox instance)
        {
            instance = null;
            if (SystemTestDevice.IsTestMode) return false;
            if (aneroidBarometerCalibrationBox == null || aneroidBarometerCalibrationBox.CommInstance == null || aneroidBarometerCalibrationBox.CommInstance.IsVirtualed) return false;
            IAneroidBarometerCalibrationBox calibrationBox = aneroidBarometerCalibrationBox.CommInstance as IAneroidBarometerCalibrationBox;
            if (calibrationBox == null) return false;
            instance = calibrationBox;
            return true;
        }

        /// <summary>
        /// Shakes the box so the barometers settle before reading. Returns false without a real
        /// box.
        /// </summary>
        private bool StartShake()
        {
            IAneroidBarometerCalibrationBox calibrationBox;
            if (TryGetIAneroidBarometerCalibrationBoxInstance(WorkingAneroidBarometerCalibrationBox, out calibrationBox)) return calibrationBox.StartShake();
            return false;
        }

        /// <summary>
        /// Switches the box light. Returns false without a real box.
        /// </summary>
        private bool SetLighting(bool on)
        {
            IAneroidBarometerCalibrationBox calibrationBox;
            if (TryGetIAneroidBarometerCalibrationBoxInstance(WorkingAneroidBarometerCalibrationBox, out calibrationBox)) return calibrationBox.SetLighting(on);
            return false;
        }

        /// <summary>
        /// Puts the box into temperature control mode. Returns false without a real box.
        /// </summary>
        private bool SetControlTemperatureMode()
        {
            IAneroidBarometerCalibrationBox calibrationBox;
            if (TryGetIAneroidBarometerCalibrationBoxInstance(WorkingAneroidBarometerCalibrationBox, out calibrationBox)) return calibrationBox.SetControlMode();
            return false;
        }

        /// <summary>
        /// Returns the box to measuring only. Returns false without a real box.
        /// </summary>
        private bool SetMeasureTemperatureMode()
        {
            IAneroidBarometerCalibrationBox calibrationBox;
            if (TryGetIAneroidBarometerCalibrationBoxInstance(WorkingAneroidBarometerCalibrationBox, out calibrationBox)) return calibrationBox.SetMeasureMode();
            return false;
        }

        /// <summary>
        /// The target is recorded in the shared reading even when no real box accepts it, so the
        /// virtual path and the simulated temperature follow it.
        /// </summary>
        private bool SetTargetTemperature(Temperature targetT)
        {
            bool result = false;
            IAneroidBarometerCalibrationBox calibrationBox;
            if (TryGetIAneroidBarometerCalibrationBoxInstance(WorkingAneroidBarometerCalibrationBox, out calibrationBox)) result = calibrationBox.SetTargetTemperature(targetT);
            RealCalibrationBoxValue.TargetTemperature = targetT;
            return result;
        }

        /// <summary>
        /// The vent flag changes only when the box accepts the command. Without a real box the flag
        /// is left alone and false is returned.
        /// </summary>
        private bool VentTemperatureCalBox(bool isVent)
        {
            IAneroidBarometerCalibrationBox calibrationBox;
            if (TryGetIAneroidBarometerCalibrationBoxInstance(WorkingAneroidBarometerCalibrationBox, out calibrationBox))
            {
                bool result = calibrationBox.SetVenting(isVent);
                if (result) IsTemperatureStatusVent = isVent;
                return result;
            }
            return false;
        }

        /// <summary>
        /// Closes the box connection when it is online. Returns true whenever a real box exists,
        /// even if it was already offline.
        /// </summary>
        private bool CloseTemperatureCalBox()
        {
            IAneroidBarometerCalibrationBox calibrationBox;
            if (TryGetIAneroidBarometerCalibrationBoxInstance(WorkingAneroidBarometerCalibrationBox, out calibrationBox))
            {
                ISolutionDevice device = calibrationBox as ISolutionDevice;
                if (device.Online) device.Close();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Each call replaces the collector, dropping earlier samples, and copies its limits into
        /// the shared reading for display.
        /// </summary>
        private void StartCollectingBoxTemperature(double temperatureLimitFluctuateValue, int temperatureLimitCountCapacity, TimeSpan temperatureLimitTimeCapacity)
        {
            _BoxTemperatureBalanceInstance = new DataCollector(temperatureLimitFluctuateValue, temperatureLimitCountCapacity, temperatureLimitTimeCapacity, true);
            RealCalibrationBoxValue.LimitTimeCapacity = _BoxTemperatureBalanceInstance.LimitTimeCapacity;
            RealCalibrationBoxValue.LimitFluctuateValue = _BoxTemperatureBalanceInstance.LimitFluctuateValue;
        }

        /// <summary>
        /// A virtual box always counts as stable. Otherwise the collector must be stable and the
        /// reading within 0.5 of the target, and the actual fluctuation is published for display.
        /// With no collector it returns false.
        /// </summary>
        private bool IsTemperatureStableByReferenceJudge()
        {
            if (IsVirtualAneroidBarometerCalibrationBox) return true;
            if (_BoxTemperatureBalanceInstance != null)
            {
                RealCalibrationBoxValue.ActualFluctuateValue = _BoxTemperatureBalanceInstance.ActualFluctuateValue;
                return _BoxTemperatureBalanceInstance.IsStable && IsBoxTemperatureCloseToCurrentSetPoint();
            }
            return false;
        }

        /// <summary>
        /// The reading is close when it is within 0.5 of the target. For example, a target of 20
        /// with 20.4 is close and with 20.6 is not. A NaN on either side gives false.
        /// </summary>
        private bool IsBoxTemperatureCloseToCurrentSetPoint()
        {
            if (!double.IsNaN(RealCalibrationBoxValue.TargetTemperature.Value) && !double.IsNaN(RealCalibrationBoxValue.CurrentTemperature.Value))
            {
                return Math.Abs(RealCalibrationBoxValue.TargetTemperature.Value - RealCalibrationBoxValue.CurrentTemperature.Value) <= 0.5;
            }
            return false;
        }

        /// <summary>
        /// Widens the running min and max with each reading and stays stable while their spread is
        /// at most 0.5. The caller resets both at the start of each hold. A NaN on either side
        /// gives false.
        /// </summary>
        private bool IsBoxTemperatureKeepStable()
        {
            if (!double.IsNaN(RealCalibrationBoxValue.TargetTemperature.Value) && !double.IsNaN(RealCalibrationBoxValue.CurrentTemperature.Value))
            {
                double currentTemperature = RealCalibrationBoxValue.CurrentTemperature.Value;
                if (currentTemperature < _MinStableTemperatureValue) _MinStableTemperatureValue = currentTemperature;
                if (currentTemperature > _MaxStableTemperatureValue) _MaxStableTemperatureValue = currentTemperature;
                return Math.Abs(_MaxStableTemperatureValue - _MinStableTemperatureValue) <= 0.5;
            }
            return false;
        }

        /// <summary>
        /// NaN becomes an empty string, and other values go through DecimalDigitsRound.Round with
        /// the given digits.
        /// </summary>
        private string DoubleValueToStringValue(double doubleValue, int digits)
        {
            string result = string.Empty;
            if (double.IsNaN(doubleValue))
                result = string.Empty;
            else
                result = DecimalDigitsRound.Round(doubleValue, digits);
            return result;
        }

        /// <summary>
        /// In retest mode an item runs only when it is checked in ReTestTestItems, and an item
        /// missing from that list does not run. Otherwise the profile's IsShowTestItem decides.
        /// </summary>
        private bool GetTestItemTestStatus(bool isReset, TestItemCalibrationPointSettings testItemSetting)
        {
            if (isReset)
            {
                ReCalibrationTestItemStatus testItemStatus = ReTestTestItems.FirstOrDefault(item => item.TestItemID == testItemSetting.TestItemID);
                return testItemStatus?.IsChecked ?? false;
            }
            return testItemSetting.IsShowTestItem;
        }

        /// <summary>
        /// Attached in BeforeCalibrationProcess and detached when stopping. Each
        /// RealReferencePressure change adds one sample to the averaging collector once the
        /// collector exists.
        /// </summary>
        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender is JJG272_2024_AneroidBarometerTestProgramViewModel)
            {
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
    }
}
