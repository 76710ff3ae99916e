/*
 * Holds the state of an abstract, partial view model for pressure test programs. It keeps dozens
 * of backing fields for panel visibility, calibration run flags, adjustment settings, display
 * precision, station and camera lists, and venting and settling parameters, and every one of them
 * is initialized here before the empty protected constructor body runs. The private helpers are
 * small. Two change handlers resize the UUT panels through SetUUTPanelWidth, two builders join the
 * working pressure controller's name to an exception message, and several predicates pass a fixed
 * control mode to IsPressureControllerKeepingAtMode. Two dial-control handlers restart the dial
 * control when it is not focused, and ReferenceData blocks its thread while it polls the
 * references-info flag.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Cal2.Device.Base.Exceptions;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.MeasureValue;
using Cal2.Windows.Interfaces;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.TestProgramBase.Camera;

namespace Cal2.Wpf.Modules.TestProgramBase.ViewModels
{
	public abstract partial class PressureTestProgramBaseViewModel : TestProgramViewModelBase
	{

		/// <summary>
		/// Created together with the view model, so each instance has its own audio helper.
		/// </summary>
		private ACalAlarmAudioHelper AudioHelper = new ACalAlarmAudioHelper();

		private DispatcherOperation taskReceivedOperation = null;

		private Thread autoStandbyMonitor = null;

		private List<UUTBaseInfo> UserUUTs = new List<UUTBaseInfo>();

		private bool _EnabledReconginerImageToolTip = false;

		private bool _IsRecognizedDutInfo = false;

		private bool _IsRecognizingMultipleDutInfo = false;

		private ObservableCollection<ScanedCameraDisplay> _ScanedCameraList = new ObservableCollection<ScanedCameraDisplay>();

		private double _CameraOpenWidth = 360.0;

		private double _CameraImageWidth = 300.0;

		private ObservableCollection<AutoReaderViewModel> _AutoReaderVmList = new ObservableCollection<AutoReaderViewModel>();

		private bool isStopAutoStandbyMonitor = false;

		private bool isMinimized = false;

		private bool isStandbyMode = false;

		private bool isReceiveTaskFromAutoReader = false;

		/// <summary>
		/// Nullable, so null stands for no recorded calibration time rather than a default
		/// DateTime.
		/// </summary>
		private DateTime? lastCalibratingTime = null;

		private bool isForceOpen = false;

		private bool _IsShowPressureMultiplexSwitchPanel = false;

		private string title = "";

		private bool _AutoAdjustmentEnabled = false;

		private bool _IsPerformAdjustmentBuiness = true;

		private bool _IsInAdjustmentMode = false;

		private CalibrationWay _UsingAdjustmentWay = CalibrationWay.Unknow;

		private bool _IsPressureAdjustment = false;

		/// <summary>
		/// Starts at -1, which lies outside any valid zero-based index.
		/// </summary>
		private int _AdjustmentPointIndex = -1;

		/// <summary>
		/// A WPF ARGB hex color string; this value is opaque black.
		/// </summary>
		private string _AdjustmentUUTValueForegroundString = "#FF000000";

		private int _PressureControllerDataLength = 6;

		private int _PressureControllerDigitDecimals = -1;

		private int _PressureReferenceDataLength = 6;

		private int _PressureReferenceDigitDecimals = -1;

		private int _MultimeterDigitDecimals = 4;

		private int _DynamicPressureHighSpeedAcquisitionModuleDigitDecimals = 4;

		/// <summary>
		/// The step and the display format both use four decimal places, so values entered with the
		/// step fit the format exactly.
		/// </summary>
		private string _PressureReferenceDataInputInterval = ".0001";

		private string _PressureReferenceDataInputFormat = "0.0000";

		protected int testPointCount = 0;

		private bool _IsCollapseControlStatus = false;

		private bool _IsCollapseCalibrationPoint = false;

		/// <summary>
		/// Like the adjustment point index, both indexes start at -1, outside any zero-based
		/// position.
		/// </summary>
		private int _CycleIndex = -1;

		private int _PointIndex = -1;

		private Visibility _CycleInfoVisibility = Visibility.Collapsed;

		private bool _IsShowEnvironmentInfo = false;

		private bool _IsValidEnvironmentData = true;

		private string _EnvironmentDataUtcDateTimeStr = string.Empty;

		/// <summary>
		/// The initial button set is Start shown, with Stop, Pause and Continue hidden; Hidden
		/// keeps their layout space reserved, unlike Collapsed.
		/// </summary>
		private Visibility _StartButtonVisibility = Visibility.Visible;

		private Visibility _StopButtonVisibility = Visibility.Hidden;

		protected Visibility _PauseButtonVisibility = Visibility.Hidden;

		private Visibility _ContinueButtonVisibility = Visibility.Hidden;

		private bool _IsShowReCalibrationOfMultipleTestItem = false;

		private bool _IsSupportStation = false;

		private ObservableCollection<PressureTestProgramStationViewModel> _TestProgramStations = new ObservableCollection<PressureTestProgramStationViewModel>();

		private bool _IsVerticalLayoutStationShowCalDataView = false;

		private bool _IsShowLeftDirectionArrow = false;

		private bool _IsShowRightDirectionArrow = false;

		private bool _IsShowCurrentCycleIndex = false;

		private bool _IsOpenSavePanel = false;

		private bool _IsSavePanelOpening = false;

		private bool _IsStopCalibration = false;

		private bool _IsPauseCalibration = false;

		private bool _IsContinueCalibration = false;

		private bool _IsShowEndAscButton = false;

		private bool _IsOpenDataInputPanel = false;

		private bool _IsDisplayCameraPlayer = false;

		private bool _IsShowCollection = true;

		private bool _IsShowAddUUTTestQueue = true;

		private bool _IsShowStartWithAutoRecognizeDutInfo = false;

		private bool _IsStartWithAutoRecognizeDutInfoEnabled = false;

		private bool _IsOpenTestProgramMainPanel = false;

		private bool _IsShowTestProgramInfo = false;

		private ObservableCollection<UUTTestPanelViewModelBase> _UUTTestPanels = new ObservableCollection<UUTTestPanelViewModelBase>();

		private List<MeasurementStandardInfo> _UsingMeasurementStandardInfos = new List<MeasurementStandardInfo>();

		private bool _IsUsingReferencesInfoOpen = false;

		private bool _IsOpenExercisePanel = false;

		private bool _IsOpenCameraExercisePanel = false;

		private bool _CanCloseExercisePanel = false;

		private bool _IsSkipExercise = false;

		private bool _IsFinishExercise = false;

		private bool _IsRedoExercise = false;

		private double _ManualControlPressureDiff = 0.0;

		private string _ManualControlPressureStringFormat = "0.0";

		/// <summary>
		/// Matches the one-decimal format above, so one step changes the last shown digit by one.
		/// </summary>
		private string _ManualControlPressureInputInterval = ".1";

		private bool _IsEnableAdjustmentControllerPanel = false;

		/// <summary>
		/// A fixed 30-second limit for waiting on the solution devices to close.
		/// </summary>
		private TimeSpan CloseSolutionDevicesWaitTimeout = TimeSpan.FromSeconds(30.0);

		private bool _BizTypeVisibility = false;

		private DataCollector _BalanceInstance = null;

		private bool _IsSwitch = false;

		private bool _IsUseSetPointValue = false;

		private List<StationInfo> StationsCache = null;

		private bool _IsStationListCacheChanged = false;

		/// <summary>
		/// Resolved from the current language once, when the instance is constructed; later reads
		/// see that same text unless the field is reassigned.
		/// </summary>
		protected string _StationPref = LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_STATION");

		protected string _StationBarcodePref = "ACalStation";

		private string _Auditor = string.Empty;

		private bool _IsStationSaveAsFound = false;

		private bool _IsStationSaveAsLeft = false;

		private bool _IsShowCalDate = false;

		private bool _IsShowVerifier = false;

		private bool _IsShowAuditor = false;

		private bool _CanSetVerifierAndAuditor = false;

		private bool _IsShowBusinessType = false;

		private bool _IsShowBizType = false;

		private bool _CanSetBizType = false;

		private bool _IsShowWindowCommandEnvironmentInfo = false;

		private bool firstActivated = true;

		private bool _IsEnableProcessData = false;

		private bool _IsLogingProcessData = false;

		private bool _IsHandStop = false;

		private List<PressureRange> _WorkingPressureControllerUsingRange = new List<PressureRange>();

		private bool _IsShowPressureControllerPanel = true;

		private bool _IsShowStandardInstrumentPanel = true;

		private bool _IsManualControlCommandSended = true;

		private ConfigurableDevice _WorkingReference = null;

		private bool _IsShowReferencePanel = true;

		private bool _IsManualInputReferenceValue = true;

		private ConfigurableDevice _WorkingParallelCollector = null;

		private bool _IsParallelCollectorLockedScreen = false;

		private string _RemainingTime = string.Empty;

		private string processFilePath = string.Empty;

		/// <summary>
		/// Copied from GlobalParam at construction, so later changes to the global setting do not
		/// reach this field by themselves.
		/// </summary>
		private bool _IsAutomatic = GlobalParam.Instance.IsStableByPressureController;

		private bool _IsShowHorizontalScrollBar = false;

		private bool isExecuttingCodeQuery = false;

		private bool _IsVentingPressureJunctionBoard = false;

		private double _MinimumPressure = 60.0;

		private double _DescentPressure = 1.0;

		private int _CheckPeriod = 200;

		private int _CheckTimeout = 90;

		private int _MinimumSettlingTime = 3;

		private int _InConditionCount = 5;

		private int _VentTimeout = 5;

		private bool _IsSystemVentEnable = true;


		/// <summary>
		/// Starts as NaN, and NaN compares unequal to every value including itself, so tests for it
		/// must use double.IsNaN.
		/// </summary>
		private double _DialControlSetPoint = double.NaN;

		private bool _IsOpenCycleStabilityDataPanel = false;


		private bool _IsBeginStepControl = false;

		private bool _IsUp = true;

		private int _CountdownOfQuiteTestMode = 3;

		/// <summary>
		/// The body is empty; all starting state comes from the field initializers above, which run
		/// before it.
		/// </summary>
		protected PressureTestProgramBaseViewModel()
		{
		}

		/// <summary>
		/// Both this handler and the data-length handler below only recompute the UUT panel width,
		/// because control style and data length both change how wide the panels must be.
		/// </summary>
		private void OnPressureControlStyleChanged()
		{
			SetUUTPanelWidth();
		}

		private void OnPressureDataLengthChanged()
		{
			SetUUTPanelWidth();
		}

		/// <summary>
		/// Blocks the calling thread and polls the references-info flag once per second. If the
		/// flag is already false, it returns at once. If another thread clears the flag, the loop
		/// ends at the next check. Otherwise the flag is forced to false on the tenth pass, so the
		/// panel closes after about ten seconds, for example passes 1 to 9 sleep and on pass 10 the
		/// flag is cleared.
		/// </summary>
		private void ReferenceData()
		{
			int i = 0;
			while (IsUsingReferencesInfoOpen)
			{
				Thread.Sleep(1000);
				i++;
				if (i == 10)
				{
					IsUsingReferencesInfoOpen = false;
					break;
				}
			}
		}

		/// <summary>
		/// Puts the working controller's name with its sequence number on the first line and the
		/// exception message on the next, using the platform's newline.
		/// </summary>
		private string BuildPressureControllerDeviceErrorMessage(DeviceException e)
		{
			return $"{WorkingPressureController.DeviceNameWithSequenceNumber}{System.Environment.NewLine}{e.Message}";
		}

		/// <summary>
		/// Returns false when the device has no lab device info. Otherwise it compares that
		/// device's ID with MeasurementReferenceDeviceID through Equals, so the result follows the
		/// ID type's own equality.
		/// </summary>
		private bool IsSameAsMeasurementReferenceDevice(ConfigurableDevice t)
		{
			if (t.LabDeviceInfo != null)
			{
				return t.LabDeviceInfo.DeviceID.Equals(MeasurementReferenceDeviceID);
			}
			return false;
		}

		/// <summary>
		/// Builds the same two-line text as the pressure-controller builder above: the working
		/// controller's name, then the exception message.
		/// </summary>
		private string BuildControlAndMeasurementModuleErrorMessage(DeviceException e)
		{
			return $"{WorkingPressureController.DeviceNameWithSequenceNumber}{System.Environment.NewLine}{e.Message}";
		}

		/// <summary>
		/// These predicates are thin wrappers that hand a fixed PressureControlMode to
		/// IsPressureControllerKeepingAtMode together with the given measured value.
		/// </summary>
		private bool IsPressureControllerKeepingUnknownMode(PressureControllerMeasureValue c)
		{
			return IsPressureControllerKeepingAtMode(c, PressureControlMode.Unknown);
		}

		private bool IsPressureControllerKeepingManometerMode(PressureControllerMeasureValue c)
		{
			return IsPressureControllerKeepingAtMode(c, PressureControlMode.Manometer);
		}

		private bool IsPressureControllerKeepingVacuumMode(PressureControllerMeasureValue c)
		{
			return IsPressureControllerKeepingAtMode(c, PressureControlMode.Vacuum);
		}

		private bool IsPressureControllerKeepingAbsoluteMode(PressureControllerMeasureValue c)
		{
			return IsPressureControllerKeepingAtMode(c, PressureControlMode.Vacuum);
		}

		private bool IsPressureControllerKeepingAbsoluteMode2(PressureControllerMeasureValue c)
		{
			return IsPressureControllerKeepingAtMode(c, PressureControlMode.Vacuum);
		}

		/// <summary>
		/// When dial control stops and the control is not focused, it is started again at once. A
		/// focused control is left stopped.
		/// </summary>
		private void DialControlInstance_OnDialControlStop()
		{
			if (!DialControlInstance.IsFocused)
			{
				DialControlInstance.StartDialControl();
			}
		}

		/// <summary>
		/// Applies the same rule when focus is acquired: dial control is started only if IsFocused
		/// is still false when this handler runs.
		/// </summary>
		private void DialControlInstance_OnDialControlFocusAcquired()
		{
			if (!DialControlInstance.IsFocused)
			{
				DialControlInstance.StartDialControl();
			}
		}
	}
}
