/*
 * Backs the dialog that edits the devices, references and type-specific settings of one subscribed
 * test solution. The constructor copies state from a SubscribedTestSolutionDataView into bindable
 * properties. It branches on whether the solution is pressure, temperature, process,
 * thermohygrometer or electrical, and probes the solution's first device of certain interfaces to
 * decide which panels to show. Commands open sub-dialogs, AutoScan probes communication settings
 * on a background thread, and a repeating timer refreshes driver and serial-port state. Save
 * writes the edited values back into the same data view, rebuilds its config XML and persists the
 * subscription record.
 */
#region usings

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Cal2.Core.Extensions;
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Temperatures;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.ViewModels;
using Cal2.DomainModel.ViewModels;
using Cal2.Device.Base;
using Cal2.Device.Base.Communications;
using Cal2.Device.Communications;
using Cal2.Dongles.Client.Interfaces;
using Cal2.Util;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Selbera.Domain;
using Selbera.Domain.Thermology;
using Selbera.IO.USB;
using Selbera.Comm.Core;
using Cal2.Wpf.Business.Base.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.Modules.LabDevices.ViewModels;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using Cal2.Wpf.Modules.LabDevices.Views;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Modules.UUT.Constants;
using System.Diagnostics;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Others;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Device.Interfaces.Pressure;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Thermohygrometer;
using Cal2.Device.Interfaces.Temperatures.SolutionDevice;
using Cal2.Device.Interfaces.Temperatures.Function;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Device.Interfaces.Temperatures;
using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;
using TemperatureRange = Cal2.MetrologyBase.Temperatures.TemperatureRange;
using Unit = Selbera.Domain.Unit;

#endregion

namespace Cal2.Wpf.Modules.TestSolutions.ViewModels
{
    /// <summary>
    /// One instance serves one dialog and holds the data view it edits. Constructor branches and
    /// Save write straight into that view, so values written by Save stay on it even when Save
    /// returns early or persisting fails.
    /// </summary>
    public class NewTestSolutionConfigurationViewModel : ViewModel
    {
        #region Fields
        private string _title;
        private bool _IsWaittingStatus;
        /// <summary>
        /// The data view under edit, set once in the constructor. OnWindowClosed clears it, so it
        /// only holds a value while the dialog is open.
        /// </summary>
        private SubscribedTestSolutionDataView _TestSolution;
        private string _SolutionCode;
        private string _SolutionName;
        private bool _SilentModeEnabled;
        /// <summary>
        /// Taken from the data view after LoadConfig resolves the saved XML. It stays null when the
        /// solution has no saved config.
        /// </summary>
        private ObservableCollection<ConfigurableDevice> _SolutionDeviceList;
        private ConfigurableDevice _SelectedSolutionDevice;
        /// <summary>
        /// The list that the driver timer, Save, AutoScan, CanSupplyBlowdown and the pressure
        /// capability scan iterate. The constructor sets it to an empty collection when there is no
        /// saved config, so those loops then do nothing.
        /// </summary>
        private ObservableCollection<ConfigurableDevice> _NonVirtualDeviceList;
        private ObservableCollection<InterfaceDeviceConfigViewModel> _SolutionConfigs;
        private bool _IsUsingSpecifiedReferences;
        private bool _IsPressureTestSolution;
        private bool _IsAddInnerModuleInfo;
        private string _MeasurementReferenceDeviceID;
        private bool _SupplyBlowdown;
        private BlowdownProfile _BlowndownProfile;
        private bool _IsShowTappedMode;
        private List<TappingMode> _SupportTapingModeList;
        private MultimeterDataCollectProfile _MultimeterDataCollectProfile;
        private bool _IsShowMultimeterCollectProfile;
        private bool _SupplyInstrumentRecognizer;
        private IntegratedTapperProfile _IntegratedTapperProfile;
        private int _TappingStrength;
        private bool _SupplyTappingSetting;
        private bool _ShowPressureControlRateSettings;
        private SlewRateType _ControlerSlewRateType;
        private PressureControlRateProfile _PressureControlRateProfile;
        private bool _ShowLoading;
        private PressureRange _ControllerSlewRateRange;
        private string _ControllerSlewRateRangeStr;
        private string _ControllerSlewRateValueStr;
        private bool _IsShowSolenoidValvePortSetting = false;
        private List<SolenoidValvePort> _SolenoidValvePorts = new List<SolenoidValvePort>();
        /// <summary>
        /// -1 means no port is chosen. The constructor replaces it only when a controller that
        /// drives solenoid valves reports at least one port. Save copies it back, so a solution
        /// without such ports stores -1 again.
        /// </summary>
        private int _SelectedSolenoidValvePortId = -1;
        private bool _IsShowCalModelConfig = false;
        private bool _UsingTraditionalModel = true;
        private int _StationNumber = 3;
        private ObservableCollection<PressureStationInfo> _PressureStationInfomation;
        private LayoutMethod _StationLayoutMethod = LayoutMethod.Default;
        private bool _IsShowVentControlDeviceConfig = false;
        private VentControlDevice _VentControlDevice = VentControlDevice.Controller;
        private string _SupportStationModeDUTType;
        private ObservableCollection<String> _WorkMediumList;
        private string _WorkMedium;
        private bool _SettingWorkMediumBeforeCal;
		private bool _IsProcessTestSolution;
        private bool _IsTemperatureTestSolution;
        private List<Unit> _TemperatureUnitList;
        private bool _IsShowBindUSBPortTip;
        private List<UUTType> _IndustryTemperatureSensorList;
        private UUTType _SelectedIndustryTemperatureSensor;
        private string _CoolendReferenceTemperatureSensorInfo;
        private SolutionCoolendProfile _CoolendProfile;
        private TemperatureSolutionOtherProfile _OtherTemperatureProfile;
        private bool _IsShowDeviceShareStrategyPanel = true;
        private bool _EnabledDeviceShareStrategy = true;
        private ObservableCollection<RTDWireType> _WireTypes;      
        private TemperatureSolutionChannelProfile _DefaultChannelProfile;
        private SolutionDataCollectProfile _DataCollectProfile;
        private List<DataCollectorFilteringMethod> _DataFilteringMethodList;
        private List<DataCollectorOutliersProcessingTypes> _DataOutliersProcessingTypesList;
        private List<DataAcquisitionRate> _DataAcquisitionRateList;
        private bool _IsShowDataAcquisitionRate;
        private bool _IsShowCurrentCommutationDelay;
        private bool _IsShowWire3RTDDelay;
        private bool _IsShowEnableCurrentCommutationOf3WireRTD;
        private bool _IsShowEnableLargeGearMeasureRTD;
        private bool _IsAutoGetRefInfo = false;
        /// <summary>
        /// Chosen from the reference feature flags in the constructor. It decides whether a picked
        /// default reference shows its graduation in the info text, and whether a thermohygrometer
        /// Save demands a default reference sensor.
        /// </summary>
        private DeviceType _DefaultTemperatureReferenceDeviceType = DeviceType.TemperatureSensor;
        private string _DefaultReferenceTemperatureSensorInfo;
        private string _DefaultReferenceDewPointMeter;
        private string _TemperatureElectricReferenceID = "";
        private string _TemperatureElectricReferenceInfo;
        /// <summary>
        /// Name of the multimeter or multi-channel collector found in the solution. It becomes the
        /// heading of the reference browser opened by SelectTemperatureEReference, and stays empty
        /// when neither device exists.
        /// </summary>
        private string _TemperatureElectricReferenceTitle = "";
        private bool _IsShowTemperatureElectricReference = false;
        private bool _IsEnableCustomTemperatureElectricReference;
        private bool _IsAutoStandbyWhenOverTemperature;
        /// <summary>
        /// Starts at 0 °C. The constructor replaces it with the rated upper limit of a fixed-range
        /// temperature field, and then with the saved alarm value when the profile has a protection
        /// setting.
        /// </summary>
        private Temperature _AlarmTemperature = new Temperature(0, Selbera.Domain.Thermology.TemperatureUnit.C);
        private bool _EnabledOverTemperatureProtection;       
        private bool _IsContinueControlTemperatureAfterTaskStop;
        private bool _IsShowUnfixedTemperatureRangePanel;
        private bool _IsSupportExternalControlTemperature;
        private bool _EnabledInnerControlTemperature;
        private bool _IsSupportBlackbody;
        private bool _EnabledBlackbody;
        /// <summary>
        /// Starts at 1. It is replaced from the saved profile only when a blackbody device exists
        /// and the profile also recorded blackbody support.
        /// </summary>
        private double _BlackbodyEmissivity = 1; 
        private ConfigurableDevice _TemperatureFieldDevice;
        private TemperatureRange _TemperatureFieldRange;
        /// <summary>
        /// These three display-decimal values start at 3. Max and Inner come from the controller's
        /// MaxDisplayDecimals and DefaultDisplayDecimals, then Inner and External are overridden by
        /// saved profile values when those are not null.
        /// </summary>
        private int _MaxTemperatureControllerDisplayDecimals = 3;
        private int _InnerTemperatureControllerDisplayDecimals = 3;
        private int _ExternalTemperatureControllerDisplayDecimals = 3;
        private bool _IsEnableAutoSecondControlTemperature = false;
        /// <summary>
        /// The constructor overwrites this default and the two stability times below only when the
        /// saved profile holds a non-null value for them, so an unset profile field keeps these
        /// defaults.
        /// </summary>
        private Temperature _AutoSecondControlTemperatureLimitValue = new Temperature(20, Selbera.Domain.Thermology.TemperatureUnit.C);
        private double _WaitingTimeBeforeJudgeReferenceStability = 30;
        private double _JudgeReferenceStabilityDurationTimeLimit = 30;        
        private bool _IsShowBarCodeFunction;
        private bool _IsShowMetDeviceSetting;
        private ObservableCollection<CommunicationLine> _CommunicationLines;
        private List<string> _CurrrentUUTTypeModelPrimaryKeyList;
        private List<UUTType> _UUTTypeList;
        private UUTType _SelectedUUTType;
        private bool _IsThermohygrometerTestSolution;
        private bool _IsHumidityGeneratorTestSolution;
        /// <summary>
        /// Device catalog for this solution type, loaded once in the constructor. LoadConfig
        /// resolves the saved device XML against it, both when the dialog opens and again after
        /// Save rebuilds the XML.
        /// </summary>
        private ObservableCollection<ConfigurableDevice> AllDeviceList = null;
        private ObservableCollection<ConfigurableDevice> _UsingReferences = new ObservableCollection<ConfigurableDevice>();
        private ObservableCollection<UsingPressureReferenceGroup> _UsingReferenceGroups = new ObservableCollection<UsingPressureReferenceGroup>();
        /// <summary>
        /// Holds measurement-standard IDs, not info objects. SelectMeasurementStandard resolves
        /// them through MeasurementStandarDAO for the dialog and writes only IDs back.
        /// </summary>
        private List<string> _UsingMeasurementStandardInfos = new List<string>();        
        private bool _IsElectricalTestSolution;
        private Visibility _HasInstallDriverInterfaceVisility;
        /// <summary>
        /// Created and started at the end of the constructor. Only StopDetectDriverStatus stops and
        /// disposes it.
        /// </summary>
        private System.Timers.Timer DetectDriverStatusTimer;
        #endregion
        #region Properties

        /// <summary>
        /// Filled by MEF composition through the Import attribute. It stays null until the
        /// container composes this instance, and the dialog-opening commands call through it.
        /// </summary>
        [Import]
        protected IUIVisualizer _uiVisualizer = null;
        /// <summary>
        /// Each command is created in the constructor and wraps one of the private methods below.
        /// The command that deletes the temperature field range is an inline lambda.
        /// </summary>
        public IDelegateCommand OKCommand { get; private set; }
        public IDelegateCommand AutoScanCommand { get; private set; }
        public IDelegateCommand SelectReferencesCommand { get; private set; }
        public IDelegateCommand SelectMeasurementStandardCommand { get; private set; }
        public IDelegateCommand InstallDriverCommand { get; private set; }
        public IDelegateCommand SelectDefaultReferenceTemperatureSensorCommand { get; private set; }
        public IDelegateCommand SelectTemperatureEReferencesCommand { get; private set; }
        public IDelegateCommand SelectCoolendReferenceTemperatureSensorCommand { get; private set; }
        public IDelegateCommand DataAcquisitionRateChangedCommand { get; private set; }
        public IDelegateCommand EditTempChannelConfigCommand { get; private set; }    
        public IDelegateCommand ReadTemperatureFieldRangeCommand { get; private set; }
        public IDelegateCommand DeleteTemperatureFieldRangeCommand { get; private set; }
        public IDelegateCommand SelectThermohygrometerReferencesCommand { get; private set; }
        public IDelegateCommand GetSlewrateRangeCommand { get; private set; }
        public IDelegateCommand ControllerSlewRateValueChangedCommand { get; private set; }
        public IDelegateCommand PrintChannelLabelCommand { get; private set; }    
        public IDelegateCommand OnWindowClosedCommand { get; private set; }
        public IDelegateCommand SettingCommLinesNumberCommand { get; private set; }
        public IDelegateCommand SettingDevicesModeCommand { get; private set; }
        public IDelegateCommand PressureStationInfoConfigCommand { get; private set; }

        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                SetPropertyValue(ref _title, value, "Title");
            }
        }

        public bool IsWaittingStatus
        {
            get
            {
                return _IsWaittingStatus;
            }
            set
            {
                SetPropertyValue(ref _IsWaittingStatus, value, () => IsWaittingStatus);
            }
        }

        /// <summary>
        /// True only when ACalProductInfo reports one particular company edition of the product.
        /// Several station-mode DUT types and the silent-mode option are gated on the same check.
        /// </summary>
        public bool IsConSTSoftware
        {
            get
            {
                return ACalProductInfo.Company == CompanyName.ConST;
            }
        }

        public SubscribedTestSolutionDataView TestSolution
        {
            get { return _TestSolution; }
        }

        public string SolutionCode
        {
            get
            {
                return _SolutionCode;
            }
            set
            {
                SetPropertyValue(ref _SolutionCode, value, () => SolutionCode);
            }
        }
        public string SolutionName
        {
            get
            {
                return _SolutionName;
            }
            set
            {
                SetPropertyValue(ref _SolutionName, value, () => SolutionName);
            }
        }

        public bool SilentModeEnabled
        {
            get
            {
                return _SilentModeEnabled;
            }
            set
            {
                SetPropertyValue(ref _SilentModeEnabled, value, () => SilentModeEnabled);
            }
        }
        /// <summary>
        /// Computed rather than stored. Visible only for that company edition when the solution is
        /// a pressure one, uses the traditional model and has an integrated instrument recognizer.
        /// The setters of SupplyInstrumentRecognizer and UsingTraditionalModel raise change for it
        /// so the binding re-reads it.
        /// </summary>
        public Visibility SilentModeEnabledVisility
        {
            get
            {
                if (ACalProductInfo.Company == CompanyName.ConST)
                {
                    return (this.IsPressureTestSolution && this.UsingTraditionalModel && this.SupplyInstrumentRecognizer) ? Visibility.Visible : Visibility.Collapsed;
                }
                return Visibility.Collapsed;
            }
        }

        public ObservableCollection<ConfigurableDevice> SolutionDeviceList
        {
            get
            {
                return _SolutionDeviceList;
            }
            set
            {
                SetPropertyValue(ref _SolutionDeviceList, value, "SolutionDeviceList");
            }
        }

        public ConfigurableDevice SelectedSolutionDevice
        {
            get
            {
                return _SelectedSolutionDevice;
            }
            set
            {
                SetPropertyValue(ref _SelectedSolutionDevice, value, "SelectedSolutionDevice");
            }
        }

        public ObservableCollection<ConfigurableDevice> NonVirtualDeviceList
        {
            get
            {
                return _NonVirtualDeviceList;
            }
            set
            {
                SetPropertyValue(ref _NonVirtualDeviceList, value, "NonVirtualDeviceList");
            }
        }

        public ObservableCollection<InterfaceDeviceConfigViewModel> SolutionConfigs
        {
            get
            {
                return _SolutionConfigs;
            }
            set
            {
                SetPropertyValue(ref _SolutionConfigs, value, "SolutionConfigs");
            }
        }

        public ObservableCollection<ConfigurableDevice> UsingReferences
        {
            get { return _UsingReferences; }
            set { SetPropertyValue(ref _UsingReferences, value, "UsingReferences"); }
        }
        public ObservableCollection<UsingPressureReferenceGroup> UsingReferenceGroups
        {
            get { return _UsingReferenceGroups; }
            set { SetPropertyValue(ref _UsingReferenceGroups, value, "UsingReferenceGroups"); }
        }
        public bool IsUsingSpecifiedReferences
        {
            get { return _IsUsingSpecifiedReferences; }
            set { SetPropertyValue(ref _IsUsingSpecifiedReferences, value, "IsUsingSpecifiedReferences"); }
        }


        public bool IsPressureTestSolution
        {
            get { return _IsPressureTestSolution; }
            set
            {
                SetPropertyValue(ref _IsPressureTestSolution, value, "IsPressureTestSolution");
            }
        }

        public bool IsAddInnerModuleInfo
        {
            get { return _IsAddInnerModuleInfo; }
            set
            {
                SetPropertyValue(ref _IsAddInnerModuleInfo, value, "IsAddInnerModuleInfo");
            }
        }

        public string MeasurementReferenceDeviceID
        {
            get { return _MeasurementReferenceDeviceID; }
            set { SetPropertyValue(ref _MeasurementReferenceDeviceID, value, "MeasurementReferenceDeviceID"); }
        }

        public bool SupplyBlowdown
        {
            get
            {
                return _SupplyBlowdown;
            }
            set
            {
                SetPropertyValue(ref _SupplyBlowdown, value, () => SupplyBlowdown);
            }
        }

        public BlowdownProfile BlowndownProfile
        {
            get
            {
                return _BlowndownProfile;
            }
            set
            {
                SetPropertyValue(ref _BlowndownProfile, value, () => BlowndownProfile);
            }
        }

        public bool IsShowTappedMode
        {
            get
            {
                return _IsShowTappedMode;
            }
            set
            {
                SetPropertyValue(ref _IsShowTappedMode, value, "IsShowTappedMode");

                // Turning the panel on pre-checks the mode that Equals the solution's saved
                // CurrentTapingMode. SupportTapingModeList must already be set; the constructor
                // only sets this flag true after a tapper with more than one mode filled that
                // list.
                if (value)
                {
                    var currentMode = SupportTapingModeList.Where(t=>t.Equals(_TestSolution.CurrentTapingMode)).FirstOrDefault();
                    if (currentMode != null)
                        currentMode.IsChecked = true;
                }
            }
        }
        public List<TappingMode> SupportTapingModeList
        {
            get
            {
                return _SupportTapingModeList;
            }
            set
            {
                SetPropertyValue(ref _SupportTapingModeList, value, "SupportTapingModeList");
            }
        }

        public MultimeterDataCollectProfile MultimeterDataCollectProfile
        {
            get { return _MultimeterDataCollectProfile; }
            set { SetPropertyValue(ref _MultimeterDataCollectProfile, value, () => MultimeterDataCollectProfile); }
        }


        public bool IsShowMultimeterCollectProfile
        {
            get { return _IsShowMultimeterCollectProfile; }
            set { SetPropertyValue(ref _IsShowMultimeterCollectProfile, value, () => IsShowMultimeterCollectProfile); }
        }


        public bool SupplyInstrumentRecognizer
        {
            get { return _SupplyInstrumentRecognizer; }
            set
            {
                SetPropertyValue(ref _SupplyInstrumentRecognizer, value, () => SupplyInstrumentRecognizer);
                RaisePropertyChanged(() => SilentModeEnabledVisility);
            }
        }


        public IntegratedTapperProfile IntegratedTapperProfile
        {
            get { return _IntegratedTapperProfile; }
            set { SetPropertyValue(ref _IntegratedTapperProfile, value, () => IntegratedTapperProfile); }
        }

        public int TappingStrength
        {
            get
            {
                return _TappingStrength;
            }
            set
            {
                SetPropertyValue(ref _TappingStrength, value, () => TappingStrength);
            }
        }

        public bool SupplyTappingSetting
        {
            get
            {
                return _SupplyTappingSetting;
            }
            set
            {
                SetPropertyValue(ref _SupplyTappingSetting, value, () => SupplyTappingSetting);
            }
        }

        public bool ShowPressureControlRateSettings
        {
            get
            {
                return _ShowPressureControlRateSettings;
            }
            set
            {
                SetPropertyValue(ref _ShowPressureControlRateSettings, value, () => ShowPressureControlRateSettings);
            }
        }

        public SlewRateType ControlerSlewRateType
        {
            get
            {
                return _ControlerSlewRateType;
            }
            set
            {
                SetPropertyValue(ref _ControlerSlewRateType, value, () => ControlerSlewRateType);
            }
        }
        public PressureControlRateProfile PressureControlRateProfile
        {
            get
            {
                return _PressureControlRateProfile;
            }
            set
            {
                SetPropertyValue(ref _PressureControlRateProfile, value, () => PressureControlRateProfile);
            }
        }

        public bool ShowLoading
        {
            get
            {
                return _ShowLoading;
            }
            set
            {
                SetPropertyValue(ref _ShowLoading, value, () => ShowLoading);
            }
        }

        public PressureRange ControllerSlewRateRange
        {
            get
            {
                return _ControllerSlewRateRange;
            }
            set
            {
                SetPropertyValue(ref _ControllerSlewRateRange, value, () => ControllerSlewRateRange);
                // Keeps the display string in step with the range: a null or empty range shows an
                // empty string, any other range shows its own ToString text.
                if (value == null || value.IsEmpty())
                    ControllerSlewRateRangeStr = "";
                else
                    ControllerSlewRateRangeStr = value.ToString();
            }
        }

        public string ControllerSlewRateRangeStr
        {
            get
            {
                return _ControllerSlewRateRangeStr;
            }
            set
            {
                SetPropertyValue(ref _ControllerSlewRateRangeStr, value, () => ControllerSlewRateRangeStr);
            }
        }

        public string ControllerSlewRateValueStr
        {
            get
            {
                return _ControllerSlewRateValueStr;
            }
            set
            {
                SetPropertyValue(ref _ControllerSlewRateValueStr, value, () => ControllerSlewRateValueStr);
            }
        }
        //电磁阀出口选择
        public bool IsShowSolenoidValvePortSetting
        {
            get
            {
                return _IsShowSolenoidValvePortSetting;
            }
            set
            {
                SetPropertyValue(ref _IsShowSolenoidValvePortSetting, value,()=>IsShowSolenoidValvePortSetting);
            }
        }
        public List<SolenoidValvePort> SolenoidValvePorts
        {
            get
            {
                return _SolenoidValvePorts;
            }
            set
            {
                SetPropertyValue(ref _SolenoidValvePorts, value, () => SolenoidValvePorts);
            }
        }
        /// <summary>
        /// Bound to the solenoid-port selector, which is shown only when two or more ports exist.
        /// Save copies it to the view's SolenoidValvePortId.
        /// </summary>
        public int SelectedSolenoidValvePortId
        {
            get
            {
                return _SelectedSolenoidValvePortId;
            }
            set
            {
                SetPropertyValue(ref _SelectedSolenoidValvePortId, value, () => SelectedSolenoidValvePortId);
            }
        }
        public bool IsShowCalModelConfig
        {
            get
            {
                return _IsShowCalModelConfig;
            }
            set
            {
                SetPropertyValue(ref _IsShowCalModelConfig, value, () => IsShowCalModelConfig);
            }
        }
        public bool UsingTraditionalModel
        {
            get
            {
                return _UsingTraditionalModel;
            }
            set
            {
                SetPropertyValue(ref _UsingTraditionalModel, value, () => UsingTraditionalModel);
                RaisePropertyChanged(() => SilentModeEnabledVisility);
            }
        }
        /// <summary>
        /// PressureStationInfoConfig recomputes it as the number of enabled stations, so it follows
        /// the station list whenever that dialog is confirmed.
        /// </summary>
        public int StationNumber
        {
            get
            {
                return _StationNumber;
            }
            set
            {
                SetPropertyValue(ref _StationNumber, value, () => StationNumber);
            }
        }
        /// <summary>
        /// For process solutions the constructor loads ProcessStationInfomation into this property
        /// instead of the pressure list. Save always writes it to the view's
        /// PressureStationInfomation and, for process solutions, also to ProcessStationInfomation.
        /// </summary>
        public ObservableCollection<PressureStationInfo> PressureStationInfomation
        {
            get
            {
                return _PressureStationInfomation;
            }
            set
            {
                SetPropertyValue(ref _PressureStationInfomation, value, () => PressureStationInfomation);
            }
        }
        public LayoutMethod StationLayoutMethod
        {
            get
            {
                return _StationLayoutMethod;
            }
            set
            {
                SetPropertyValue(ref _StationLayoutMethod, value, () => StationLayoutMethod);
            }
        }
        public string SupportStationModeDUTType
        {
            get
            {
                return _SupportStationModeDUTType;
            }
            set
            {
                SetPropertyValue(ref _SupportStationModeDUTType, value, () => SupportStationModeDUTType);
            }
        }
        public bool IsShowVentControlDeviceConfig
        {
            get
            {
                return _IsShowVentControlDeviceConfig;
            }
            set
            {
                SetPropertyValue(ref _IsShowVentControlDeviceConfig, value, () => IsShowVentControlDeviceConfig);
            }
        }
        public VentControlDevice VentControlDevice
        {
            get
            {
                return _VentControlDevice;
            }
            set
            {
                SetPropertyValue(ref _VentControlDevice, value, () => VentControlDevice);
            }
        }

        public ObservableCollection<string> WorkMediumList
        {
            get { return _WorkMediumList; }
            set { SetPropertyValue(ref _WorkMediumList, value, "WorkMediumList"); }
        }

        public string WorkMedium
        {
            get { return _WorkMedium; }
            set { SetPropertyValue(ref _WorkMedium, value, "WorkMedium"); }
        }

        public bool SettingWorkMediumBeforeCal
        {
            get
            {
                return _SettingWorkMediumBeforeCal;
            }
            set
            {
                SetPropertyValue(ref _SettingWorkMediumBeforeCal, value, () => SettingWorkMediumBeforeCal);
            }
        }

        /// <summary>
        /// 是否为流程任务
        /// </summary>
        public bool IsProcessTestSolution
        {
            get
            {
                return _IsProcessTestSolution;
            }
            set
            {
                SetPropertyValue(ref _IsProcessTestSolution, value, () => IsProcessTestSolution);
            }
        }

        public bool IsTemperatureTestSolution
        {
            get { return _IsTemperatureTestSolution; }
            set
            {
                SetPropertyValue(ref _IsTemperatureTestSolution, value, "IsTemperatureTestSolution");
            }
        }

        public List<Unit> TemperatureUnitList
        {
            get { return _TemperatureUnitList; }
            set { SetPropertyValue(ref _TemperatureUnitList, value, "TemperatureUnitList"); }
        }

        /// <summary>
        /// Set by VertifyUSBConfig when a USB device lacks Vid, Pid or Location. While it is true
        /// the next OK skips that check and saves; AutoScan clears it in its finally block.
        /// </summary>
        public bool IsShowBingUSBPortTip
        {
            get { return _IsShowBindUSBPortTip; }
            set { SetPropertyValue(ref _IsShowBindUSBPortTip, value, () => IsShowBingUSBPortTip); }
        }

        public List<UUTType> IndustryTemperatureSensorList
        {
            get { return _IndustryTemperatureSensorList; }
            set { SetPropertyValue(ref _IndustryTemperatureSensorList, value, "IndustryTemperatureSensorList"); }
        }

        public UUTType SelectedIndustryTemperatureSensor
        {
            get { return _SelectedIndustryTemperatureSensor; }
            set
            {
                if (SetPropertyValue(ref _SelectedIndustryTemperatureSensor, value, "SelectedIndustryTemperatureSensor"))
                { 
                }
            }
        }

        public string CoolendReferenceTemperatureSensorInfo
        {
            get { return _CoolendReferenceTemperatureSensorInfo; }
            set { SetPropertyValue(ref _CoolendReferenceTemperatureSensorInfo, value, "CoolendReferenceTemperatureSensorInfo"); }
        }

        public SolutionCoolendProfile CoolendProfile
        {
            get { return _CoolendProfile; }
            set { SetPropertyValue(ref _CoolendProfile, value, "CoolendProfile"); }
        }

        public TemperatureSolutionOtherProfile OtherTemperatureProfile
        {
            get
            {
                return _OtherTemperatureProfile;
            }
            set
            {
                SetPropertyValue(ref _OtherTemperatureProfile, value, () => OtherTemperatureProfile);
            }
        }

        public bool IsShowDeviceShareStrategyPanel
        {
            get
            {
                return _IsShowDeviceShareStrategyPanel;
            }
            set
            {
                SetPropertyValue(ref _IsShowDeviceShareStrategyPanel, value, () => IsShowDeviceShareStrategyPanel);
            }
        }

        public bool EnabledDeviceShareStrategy
        {
            get
            {
                return _EnabledDeviceShareStrategy;
            }
            set
            {
                SetPropertyValue(ref _EnabledDeviceShareStrategy, value, () => EnabledDeviceShareStrategy);
            }
        }

        public ObservableCollection<RTDWireType> WireTypes
        {
            get { return _WireTypes; }
            set
            {
                SetPropertyValue(ref _WireTypes, value, () => WireTypes);
            }
        }     

        public TemperatureSolutionChannelProfile DefaultChannelProfile
        {
            get { return _DefaultChannelProfile; }
            set { SetPropertyValue(ref _DefaultChannelProfile, value, "DefaultChannelProfile"); }
        }

        public SolutionDataCollectProfile DataCollectProfile
        {
            get { return _DataCollectProfile; }
            set { SetPropertyValue(ref _DataCollectProfile, value, "DataCollectProfile"); }
        }
        public List<DataCollectorFilteringMethod> DataFilteringMethodList
        {
            get { return _DataFilteringMethodList; }
            set { SetPropertyValue(ref _DataFilteringMethodList, value, "DataFilteringMethodList"); }
        }
        public List<DataCollectorOutliersProcessingTypes> DataOutliersProcessingTypesList
        {
            get { return _DataOutliersProcessingTypesList; }
            set { SetPropertyValue(ref _DataOutliersProcessingTypesList, value, "DataOutliersProcessingTypesList"); }
        }
        public List<DataAcquisitionRate> DataAcquisitionRateList
        {
            get { return _DataAcquisitionRateList; }
            set { SetPropertyValue(ref _DataAcquisitionRateList, value, "DataAcquisitionRateList"); }
        }
        public bool IsShowDataAcquisitionRate
        {
            get { return _IsShowDataAcquisitionRate; }
            set { SetPropertyValue(ref _IsShowDataAcquisitionRate, value, "IsShowDataAcquisitionRate"); }
        }
        public bool IsShowCurrentCommutationDelay
        {
            get { return _IsShowCurrentCommutationDelay; }
            set { SetPropertyValue(ref _IsShowCurrentCommutationDelay, value, "IsShowCurrentCommutationDelay"); }
        }
        public bool IsShowWire3RTDDelay
        {
            get { return _IsShowWire3RTDDelay; }
            set { SetPropertyValue(ref _IsShowWire3RTDDelay, value, "IsShowWire3RTDDelay"); }
        }
        public bool IsShowEnableCurrentCommutationOf3WireRTD
        {
            get
            {
                return _IsShowEnableCurrentCommutationOf3WireRTD;
            }
            set
            {
                SetPropertyValue(ref _IsShowEnableCurrentCommutationOf3WireRTD, value, () => IsShowEnableCurrentCommutationOf3WireRTD);
            }
        }
        public bool IsShowEnableLargeGearMeasureRTD
        {
            get
            {
                return _IsShowEnableLargeGearMeasureRTD;
            }
            set
            {
                SetPropertyValue(ref _IsShowEnableLargeGearMeasureRTD, value, () => IsShowEnableLargeGearMeasureRTD);
            }
        }


        public bool IsAutoGetRefInfo
        {
            get { return _IsAutoGetRefInfo; }
            set { SetPropertyValue(ref _IsAutoGetRefInfo, value,"IsAutoGetRefInfo"); }
        }
        public string DefaultReferenceTemperatureSensorInfo
        {
            get { return _DefaultReferenceTemperatureSensorInfo; }
            set { SetPropertyValue(ref _DefaultReferenceTemperatureSensorInfo, value, "DefaultReferenceTemperatureSensorInfo"); }
        }
        public string DefaultReferenceDewPointMeter
        {
            get { return _DefaultReferenceDewPointMeter; }
            set { SetPropertyValue(ref _DefaultReferenceDewPointMeter, value, "DefaultReferenceDewPointMeter"); }
        }
        public bool IsShowTemperatureElectricReference
        {
            get
            {
                return _IsShowTemperatureElectricReference;
            }
            set
            {
                SetPropertyValue(ref _IsShowTemperatureElectricReference, value, () => IsShowTemperatureElectricReference);
            }
        }
        public string TemperatureElectricReferenceInfo
        {
            get { return _TemperatureElectricReferenceInfo; }
            set { SetPropertyValue(ref _TemperatureElectricReferenceInfo, value, "TemperatureElectricReferenceInfo"); }
        }

        public bool IsEnableCustomTemperatureElectricReference
        {
            get { return _IsEnableCustomTemperatureElectricReference; }
            set { SetPropertyValue(ref _IsEnableCustomTemperatureElectricReference, value, "IsEnableCustomTemperatureElectricReference"); }
        }

        public bool IsAutoStandbyWhenOverTemperature
        {
            get { return _IsAutoStandbyWhenOverTemperature; }
            set { SetPropertyValue(ref _IsAutoStandbyWhenOverTemperature, value, "IsAutoStandbyWhenOverTemperature"); }
        }


        public Temperature AlarmTemperature
        {
            get { return _AlarmTemperature; }
            set { SetPropertyValue(ref _AlarmTemperature, value, "AlarmTemperature"); }
        }

        public bool EnabledOverTemperatureProtection
        {
            get
            {
                return _EnabledOverTemperatureProtection;
            }
            set
            {
                SetPropertyValue(ref _EnabledOverTemperatureProtection, value, () => EnabledOverTemperatureProtection);
            }
        }


        public bool IsContinueControlTemperatureAfterTaskStop
        {
            get { return _IsContinueControlTemperatureAfterTaskStop; }
            set { SetPropertyValue(ref _IsContinueControlTemperatureAfterTaskStop, value, () => IsContinueControlTemperatureAfterTaskStop); }
        }

        public bool IsShowUnfixedTemperatureRangePanel
        {
            get
            {
                return _IsShowUnfixedTemperatureRangePanel;
            }
            set
            {
                SetPropertyValue(ref _IsShowUnfixedTemperatureRangePanel, value, () => IsShowUnfixedTemperatureRangePanel);
            }
        }

        public bool IsSupportExternalControlTemperature
        {
            get
            {
                return _IsSupportExternalControlTemperature;
            }
            set
            {
                SetPropertyValue(ref _IsSupportExternalControlTemperature, value, () => IsSupportExternalControlTemperature);
            }
        }

        public bool EnabledInnerControlTemperature
        {
            get
            {
                return _EnabledInnerControlTemperature;
            }
            set
            {
                SetPropertyValue(ref _EnabledInnerControlTemperature, value, () => EnabledInnerControlTemperature);
            }
        }

        public bool IsSupportBlackbody
        {
            get
            {
                return _IsSupportBlackbody;
            }
            set
            {
                SetPropertyValue(ref _IsSupportBlackbody, value, () => IsSupportBlackbody);
            }
        }
        public bool EnabledBlackbody
        {
            get
            {
                return _EnabledBlackbody;
            }
            set
            {
                SetPropertyValue(ref _EnabledBlackbody, value, () => EnabledBlackbody);
            }
        }

        public double BlackbodyEmissivity
        {
            get { return _BlackbodyEmissivity; }
            set
            {
                SetPropertyValue(ref _BlackbodyEmissivity, value, () => BlackbodyEmissivity);
            }
        }

        
        public ConfigurableDevice TemperatureFieldDevice
        {
            get { return _TemperatureFieldDevice; }
            set
            {
                SetPropertyValue(ref _TemperatureFieldDevice, value, "TemperatureFieldDevice");
            }
        }

        public TemperatureRange TemperatureFieldRange
        {
            get { return _TemperatureFieldRange; }
            set
            {
                SetPropertyValue(ref _TemperatureFieldRange, value, "TemperatureFieldRange");
            }
        }

        public int MaxTemperatureControllerDisplayDecimals
        {
            get
            {
                return _MaxTemperatureControllerDisplayDecimals;
            }
            set
            {
                SetPropertyValue(ref _MaxTemperatureControllerDisplayDecimals, value, () => MaxTemperatureControllerDisplayDecimals);
            }
        }

        public int InnerTemperatureControllerDisplayDecimals
        {
            get
            {
                return _InnerTemperatureControllerDisplayDecimals;
            }
            set
            {
                SetPropertyValue(ref _InnerTemperatureControllerDisplayDecimals, value, () => InnerTemperatureControllerDisplayDecimals);
            }
        }

        public int ExternalTemperatureControllerDisplayDecimals
        {
            get
            {
                return _ExternalTemperatureControllerDisplayDecimals;
            }
            set
            {
                SetPropertyValue(ref _ExternalTemperatureControllerDisplayDecimals, value, () => ExternalTemperatureControllerDisplayDecimals);
            }
        }

        public bool IsEnableAutoSecondControlTemperature
        {
            get
            {
                return _IsEnableAutoSecondControlTemperature;
            }
            set
            {
                SetPropertyValue(ref _IsEnableAutoSecondControlTemperature, value, () => IsEnableAutoSecondControlTemperature);
            }
        }

        public Temperature AutoSecondControlTemperatureLimitValue
        {
            get
            {
                return _AutoSecondControlTemperatureLimitValue;
            }
            set
            {
                SetPropertyValue(ref _AutoSecondControlTemperatureLimitValue, value, () => AutoSecondControlTemperatureLimitValue);
            }
        }

        public double WaitingTimeBeforeJudgeReferenceStability
        {
            get
            {
                return _WaitingTimeBeforeJudgeReferenceStability;
            }
            set
            {
                SetPropertyValue(ref _WaitingTimeBeforeJudgeReferenceStability, value, () => WaitingTimeBeforeJudgeReferenceStability);
            }
        }

        public double JudgeReferenceStabilityDurationTimeLimit
        {
            get
            {
                return _JudgeReferenceStabilityDurationTimeLimit;
            }
            set
            {
                SetPropertyValue(ref _JudgeReferenceStabilityDurationTimeLimit, value, () => JudgeReferenceStabilityDurationTimeLimit);
            }
        }


        public bool IsShowBarCodeFunction
        {
            get { return _IsShowBarCodeFunction; }
            set
            {
                SetPropertyValue(ref _IsShowBarCodeFunction, value, "IsShowBarCodeFunction");
            }
        }

        public bool IsShowMetDeviceSetting
        {
            get
            {
                return _IsShowMetDeviceSetting;
            }
            set
            {
                SetPropertyValue(ref _IsShowMetDeviceSetting, value, () => IsShowMetDeviceSetting);
            }
        }

        public ObservableCollection<CommunicationLine> CommunicationLines
        {
            get
            {
                return _CommunicationLines;
            }
            set
            {
                SetPropertyValue(ref _CommunicationLines, value, () => CommunicationLines);
            }
        }

        /// <summary>
        /// Primary keys of the DUT models selected in SettingDevicesMode. Loaded from and saved
        /// back to the view for temperature and thermohygrometer solutions.
        /// </summary>
        public List<string> CurrrentUUTTypeModelPrimaryKeyList
        {
            get { return _CurrrentUUTTypeModelPrimaryKeyList; }
            set { SetPropertyValue(ref _CurrrentUUTTypeModelPrimaryKeyList, value, () => CurrrentUUTTypeModelPrimaryKeyList); }
        }

        public List<UUTType> UUTTypeList
        {
            get { return _UUTTypeList; }
            set { SetPropertyValue(ref _UUTTypeList, value, () => UUTTypeList); }
        }

        public UUTType SelectedUUTType
        {
            get { return _SelectedUUTType; }
            set { SetPropertyValue(ref _SelectedUUTType, value, () => SelectedUUTType); }
        }

        public bool IsThermohygrometerTestSolution
        {
            get
            {
                return _IsThermohygrometerTestSolution;
            }
            set
            {
                SetPropertyValue(ref _IsThermohygrometerTestSolution, value, "IsThermohygrometerTestSolution");
            }
        }

        public bool IsHumidityGeneratorTestSolution
        {
            get
            {
                return _IsHumidityGeneratorTestSolution;
            }
            set
            {
                SetPropertyValue(ref _IsHumidityGeneratorTestSolution, value, "IsHumidityGeneratorTestSolution");
            }
        }

        /// <summary>
        /// 是否为电参测试方案
        /// </summary>
        public bool IsElectricalTestSolution
        {
            get
            {
                return _IsElectricalTestSolution;
            }
            set
            {
                SetPropertyValue(ref _IsElectricalTestSolution, value, () => IsElectricalTestSolution);
            }
        }

        /// <summary>
        /// Visible when the solution has devices with an install-driver interface, which also
        /// triggers the automatic driver pass queued at the end of the constructor.
        /// </summary>
        public Visibility HasInstallDriverInterfaceVisility
        {
            get { return _HasInstallDriverInterfaceVisility; }
            set
            {
                SetPropertyValue(ref _HasInstallDriverInterfaceVisility, value, "HasInstallDriverInterfaceVisility");
            }
        }

        #endregion

        public List<string> UsingMeasurementStandardInfos
        {
            get { return _UsingMeasurementStandardInfos; }
            set { SetPropertyValue(ref _UsingMeasurementStandardInfos, value, "UsingMeasurementStandardInfos"); }
        }

        #region Constructor

        /// <summary>
        /// Order matters here. The type flags are set first because the later blocks branch on
        /// them. The device config is loaded before the pressure scan reads NonVirtualDeviceList.
        /// The timer is started last, and its first tick comes 3000 ms later, after the device list
        /// has been assigned in either branch.
        /// </summary>
        public NewTestSolutionConfigurationViewModel(SubscribedTestSolutionDataView testsolution)
        {
            OKCommand = new DelegateCommand(Save);
            AutoScanCommand = new DelegateCommand(AutoScan);
            SelectReferencesCommand = new DelegateCommand(SelectReferences);
            SelectMeasurementStandardCommand = new DelegateCommand(SelectMeasurementStandard);
            InstallDriverCommand = new DelegateCommand(InstallDriver);
            SelectDefaultReferenceTemperatureSensorCommand = new DelegateCommand(SelectDefaultReferenceTemperatureSensor);
            SelectCoolendReferenceTemperatureSensorCommand = new DelegateCommand(SelectCoolendReferenceTemperatureSensor);
            SelectTemperatureEReferencesCommand = new DelegateCommand(SelectTemperatureEReference);
            DataAcquisitionRateChangedCommand = new DelegateCommand(DataAcquisitionRateChanged);
            EditTempChannelConfigCommand = new DelegateCommand(EditTempChannelConfig);
            ReadTemperatureFieldRangeCommand = new DelegateCommand(ReadTemperatureFieldRange);
            // Deleting sets the range to TemperatureRange.Empty rather than null, so Save stores
            // an empty range in the temperature profile.
            DeleteTemperatureFieldRangeCommand = new DelegateCommand(() => TemperatureFieldRange = TemperatureRange.Empty);
            GetSlewrateRangeCommand = new DelegateCommand(GetSlewrateRange);
            ControllerSlewRateValueChangedCommand = new DelegateCommand(ControllerSlewRateValueChanged);
            PrintChannelLabelCommand = new DelegateCommand(PrintChannelLabel);
            SelectThermohygrometerReferencesCommand = new DelegateCommand(SelectThermohygrometerReferences);
            OnWindowClosedCommand = new DelegateCommand(OnWindowClosed);
            SettingCommLinesNumberCommand = new DelegateCommand(SettingCommLinesNumber);
            SettingDevicesModeCommand = new DelegateCommand(SettingDevicesMode);
            PressureStationInfoConfigCommand = new DelegateCommand(PressureStationInfoConfig);

            Title = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TESTSCHEMECONFIGURATION");

            _TestSolution = testsolution;
            SolutionCode = testsolution.Code;
            SolutionName = testsolution.Name;

            // The constructor copies the shared unit array into a new list, so the bound list is a
            // separate object from that array.
            TemperatureUnitList = new List<Unit>(Selbera.Domain.Thermology.TemperatureUnitCollection.Units.UnitsArrayKCF);


            // Each flag compares the stored SolutionType ID with one TestSolutionType ID. The type
            // blocks further down run only for the flags that come out true.
            IsPressureTestSolution = (_TestSolution.SolutionType == TestSolutionType.Pressure.ID);
            IsTemperatureTestSolution = (_TestSolution.SolutionType == TestSolutionType.Temperature.ID);
            IsProcessTestSolution = (_TestSolution.SolutionType == TestSolutionType.Process.ID);
            IsThermohygrometerTestSolution = (_TestSolution.SolutionType == TestSolutionType.Thermohygrometer.ID);
            // A thermohygrometer solution with no IDewpointController device is treated as a
            // humidity-generator solution. This later picks the single UUT type offered in
            // UUTTypeList.
            if (IsThermohygrometerTestSolution)
            {
                var firstDew = TestSolutionAuthorityHelper.GetFirstInterfaceDevice(_TestSolution.TestSolution, typeof(IDewpointController));
                if (firstDew == null)
                {
                    IsHumidityGeneratorTestSolution = true;
                }
                else
                {
                    IsHumidityGeneratorTestSolution = false;
                }
            }

            IsElectricalTestSolution = _TestSolution.SolutionType == TestSolutionType.Electrical.ID;
            // Parse turns the stored type ID into the TestSolutionType that DeviceDAO needs to
            // return the catalog for this kind of solution.
            AllDeviceList = DeviceDAO.GetAllDevices(TestSolutionType.Parse(testsolution.SolutionType));

            // With no saved config XML, SolutionDeviceList and SolutionConfigs stay null and
            // NonVirtualDeviceList is left empty, so the timer, Save and AutoScan find no
            // devices.
            if (!string.IsNullOrEmpty(_TestSolution.ConfigXml))
            {
                // LoadConfig fills the view's device lists and configs from ConfigXml using the
                // catalog. The view-model properties then point at those same collections.
                _TestSolution.LoadConfig(AllDeviceList);
                SolutionDeviceList = _TestSolution.SolutionDeviceList;
                NonVirtualDeviceList = _TestSolution.NonVirtualDeviceList;
                SolutionConfigs = _TestSolution.GetNotNullSolutionConfigs();
            }
            else
            {
                NonVirtualDeviceList = new ObservableCollection<ConfigurableDevice>();
            }

            // LoadReferenceConfig returns the lab device IDs of the saved references. They are
            // resolved to devices only when specified references are used, which thermohygrometer
            // solutions always do.
            var labdeviceids = _TestSolution.LoadReferenceConfig();
            IsUsingSpecifiedReferences = _TestSolution.IsUsingSpecifiedReferences;
            if (IsThermohygrometerTestSolution)
                IsUsingSpecifiedReferences = true;
            if (IsUsingSpecifiedReferences)
            {
                // The resolved reference devices are assigned to the view and the property
                // together, so both hold the same collection.
                _TestSolution.UsingReferences = UsingReferences = LabDeviceDAO.GetConfigurableDevices(labdeviceids);
                if (IsPressureTestSolution)
                {
                    UsingReferenceGroups = _TestSolution.UsingReferenceGroups;
                    // When no saved group is marked as default, a default group holding every
                    // loaded reference ID is appended. The group dialog then starts with at least
                    // one default group.
                    if (UsingReferenceGroups.All(t => t.IsDefaultGroup == false))
                    {
                        UsingPressureReferenceGroup Group = UsingPressureReferenceGroup.CreateDefaultGroup();
                        Group.MeasurementReferenceDeviceID = MeasurementReferenceDeviceID;
                        Group.UsingReferenceIDs = new ObservableCollection<string>(labdeviceids);
                        UsingReferenceGroups.Add(Group);
                    }
                }
            }
            UsingMeasurementStandardInfos = _TestSolution.UsingMeasurementStandardInfos;
            SilentModeEnabled = _TestSolution.SilentModeEnabled;
            if (IsPressureTestSolution)
            {
                IsAddInnerModuleInfo = _TestSolution.IsAddInnerModuleInfo;
                MeasurementReferenceDeviceID = _TestSolution.MeasurementReferenceDeviceID;
                IsShowMetDeviceSetting = ACalProductInfo.IsPressureMet;
                // Each non-virtual device is tested against several interfaces. Booleans
                // accumulate across devices. Where several devices match, a later device
                // overwrites values such as SupportTapingModeList, SolenoidValvePorts and
                // ControlerSlewRateType.
                if (NonVirtualDeviceList != null && NonVirtualDeviceList.Count > 0)
                {
                    var isContainRecognizer = false;
                    var isContinuseTappingMode = false;
                    var isContainJunction = false;
                    var isContainCPS = false;
                    foreach (var device in NonVirtualDeviceList)
                    {
                        if (device.CommInstance is IInstrumentRecognizer)
                        {
                            isContainRecognizer = true;
                        }

                        // Only a tapper offering more than one mode counts. Each mode's
                        // IsCheckedChanged is wired to TappingModeCheckedChaned, so checking one
                        // mode unchecks the others.
                        if (device.CommInstance is ITapper
                            && (device.CommInstance as ITapper).SupportTapingModeList.Count > 1)
                        {
                            isContinuseTappingMode = true;
                            SupportTapingModeList = (device.CommInstance as ITapper).SupportTapingModeList;
                            foreach (var t in SupportTapingModeList)
                            {
                                t.IsCheckedChanged = TappingModeCheckedChaned;
                            }
                        }


                        // This early result is recomputed by CanSupplyBlowdown further down, which
                        // also requires the device instance not to be virtual.
                        if (device.CommInstance is IPressureController
                            && device.CommInstance is IPressureBlowdown
                            && GlobalParam.Instance.IsShowSupplyBlowdownConfig)
                        {
                            SupplyBlowdown = true;
                        }
                        //电磁阀出口选择
                        if (device.CommInstance is IPressureController && device.CommInstance is IDriveSolenoidValve)
                        {
                            SolenoidValvePorts = (device.CommInstance as IDriveSolenoidValve).GetSolenoidValvePorts();
                            if (SolenoidValvePorts != null)
                            {
                                if (SolenoidValvePorts.Count > 0)
                                {
                                    // A saved -1 means no port was stored yet, so the first
                                    // reported port is chosen. For example, ports with Ids 1 and 2
                                    // and a saved -1 give 1, while a saved 2 keeps 2. The selector
                                    // only appears when there are two or more ports.
                                    if (_TestSolution.SolenoidValvePortId == -1)
                                        SelectedSolenoidValvePortId = SolenoidValvePorts.FirstOrDefault().Id;
                                    else
                                        SelectedSolenoidValvePortId = _TestSolution.SolenoidValvePortId;
                                }
                                if (SolenoidValvePorts.Count > 1)
                                {
                                    IsShowSolenoidValvePortSetting = true;
                                }
                            }
                        }

                        if (device.CommInstance is IMultimeter)
                        {
                            IsShowMultimeterCollectProfile = true;
                        }

                        // Any controller reporting a slew-rate type other than None enables the
                        // control-rate panel. The type recorded is the last such controller's.
                        if (device.CommInstance is IPressureController && (device.CommInstance as IPressureController).SlewRateType != SlewRateType.None)
                        {
                            ShowPressureControlRateSettings = true;
                            ControlerSlewRateType = (device.CommInstance as IPressureController).SlewRateType;
                        }

                        if (device.CommInstance is IPressureJunctionBoard)
                        {
                            isContainJunction = true;
                        }

                        if (device.CommInstance is IDriveCPS)
                        {
                            isContainCPS = true;
                        }
                    }
                    // Only a recognizer that is also an IIntegratedTapper enables
                    // SupplyInstrumentRecognizer. That in turn enables the tapping settings and
                    // can make the silent-mode option visible.
                    var recognizerDevice = TestSolutionAuthorityHelper.GetFirstInterfaceDevice(_TestSolution.TestSolution, typeof(IInstrumentRecognizer));
                    if (recognizerDevice != null && recognizerDevice.CreateCommInstance())
                    {
                        //存在集成一体化手持机
                        if (recognizerDevice.CommInstance is IIntegratedTapper)
                        {
                            SupplyInstrumentRecognizer = true;
                        }

                    }
                    VentControlDevice = TestSolution.VentControlDevice;
                    // The vent-control choice is offered only when the solution has both a CPS
                    // driver and a pressure junction board.
                    IsShowVentControlDeviceConfig = isContainCPS && isContainJunction;

                    // The tapping-mode panel needs both a recognizer and a multi-mode tapper.
                    // Setting it true runs the setter that pre-checks the saved mode.
                    IsShowTappedMode = isContainRecognizer && isContinuseTappingMode;
                    if(SupplyInstrumentRecognizer)
                    {
                        SupplyTappingSetting = true;
                    }
                }
                // A missing tapper profile is created on the view itself, so later reads and Save
                // find one. The UI strength is one higher than the stored value: stored 0 shows as
                // 1, and Save subtracts 1 again.
                if (_TestSolution.IntegratedTapperProfile == null)
                    _TestSolution.IntegratedTapperProfile = new IntegratedTapperProfile(); 
                IntegratedTapperProfile = _TestSolution.IntegratedTapperProfile;
                TappingStrength = _TestSolution.IntegratedTapperProfile.TappingStrength + 1;
                IsShowCalModelConfig = true;

                UsingTraditionalModel = TestSolution.UsingTraditionalModel;
                StationNumber = TestSolution.StationNumber;
                PressureStationInfomation = TestSolution.PressureStationInfomation;
                StationLayoutMethod = TestSolution.StationLayoutMethod;
                // Builds the text listing the DUT types usable in station mode. A type is added
                // when UUTTypeHelper reports it; several also need the company edition and the
                // transmitter needs SystemStationSetting. Names are joined with " | ", so two
                // matches give "A | B" and none give an empty string.
                List<String> supportDUTTypeList = new List<string>();
                if (UUTTypeHelper.IsContain(UUTTypeConstant.P_DIAL_PRESSURE_GAUGE))
                {
                    supportDUTTypeList.Add(LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_DIALPRESSUREGAUGE"));
                }
                if (UUTTypeHelper.IsContain(UUTTypeConstant.P_PRECISE_DIAL_PRESSURE_GAUGE) && ACalProductInfo.Company == CompanyName.ConST)
                {
                    supportDUTTypeList.Add(LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_PRECISEDIALPRESSUREGAUGE"));
                }
                if (UUTTypeHelper.IsContain(UUTTypeConstant.P_DIGITAL_PREESURE_GAUGE))
                {
                    supportDUTTypeList.Add(LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_DIGITALPRESSUREGAUGE"));
                }
                if (UUTTypeHelper.IsContain(UUTTypeConstant.P_TRANSMITTER) && SystemStationSetting.EnablePressureTransmitter)
                {
                    supportDUTTypeList.Add(LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_PRESSURETRANSMITTER"));
                }
                if (UUTTypeHelper.IsContain(UUTTypeConstant.P_DIGITAL_BAROMETER) && ACalProductInfo.Company == CompanyName.ConST)
                {
                    supportDUTTypeList.Add(LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_DIGITAL_BAROMETER"));
                }
                if (UUTTypeHelper.IsContain(UUTTypeConstant.P_ATMOSPHERIC_PRESSURE_SENSOR) && ACalProductInfo.Company == CompanyName.ConST)
                {
                    supportDUTTypeList.Add(LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_ATMOSPHERIC_PRESSURE_SENSOR"));
                }
                if (UUTTypeHelper.IsContain(UUTTypeConstant.P_LOCOMOTIVEPRESSUREGAUGE) && ACalProductInfo.Company == CompanyName.ConST)
                {
                    supportDUTTypeList.Add(LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_LOCOMOTIVEPRESSUREGAUGE"));
                }
                if (UUTTypeHelper.IsContain(UUTTypeConstant.P_PRESSURE_SCANNER) && ACalProductInfo.Company == CompanyName.ConST)
                {
                    supportDUTTypeList.Add(LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_PRESSURE_SCANNER"));
                }
                if (UUTTypeHelper.IsContain(UUTTypeConstant.P_BLOOD_PRESSURE_SIMULATOR) && ACalProductInfo.Company == CompanyName.ConST)
                {
                    supportDUTTypeList.Add(LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_NIBP_SIMULATORS"));
                }
                if (UUTTypeHelper.IsContain(UUTTypeConstant.P_PRESSURE_REGULATORS_WITH_FLOWMETER) && ACalProductInfo.Company == CompanyName.ConST)
                {
                    supportDUTTypeList.Add(LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_PRESSUREREGULATORSWITHFLOWMETER"));
                }
                SupportStationModeDUTType = string.Join(" | ", supportDUTTypeList);

                WorkMediumList = WorkMediumHelper.GetAllGaugeData();
                // An empty saved work medium falls back to the medium of the solution's pressure
                // source. A saved value is kept as is.
                if (string.IsNullOrEmpty(_TestSolution.WorkMedium))
                {
                    WorkMedium = TestSolutionAuthorityHelper.GetPressureSourceWorkMedium(_TestSolution.TestSolution);
                }
                else
                {
                    WorkMedium = _TestSolution.WorkMedium;
                }
                SettingWorkMediumBeforeCal = _TestSolution.SettingWorkMediumBeforeCal;
                // The blowdown profile is created on the view when absent. When the global setting
                // hides blowdown, Enable and Tip are forced off here, so Save writes them off.
                if (_TestSolution.BlowndownProfile == null)
                    _TestSolution.BlowndownProfile = new Cal2.MetrologyBase.BlowdownProfile();
                BlowndownProfile = _TestSolution.BlowndownProfile;
                CanSupplyBlowdown();
                if (!GlobalParam.Instance.IsShowSupplyBlowdownConfig && BlowndownProfile != null)
                {
                    BlowndownProfile.Enable = false;
                    BlowndownProfile.Tip = false;
                }

                DataFilteringMethodList = DataCollectorFilteringMethod.GetAllMethods();
                if (_TestSolution.MultimeterDataCollectProfile == null)
                    _TestSolution.MultimeterDataCollectProfile = new MultimeterDataCollectProfile();
                MultimeterDataCollectProfile = _TestSolution.MultimeterDataCollectProfile;


                // The first multimeter or multi-channel temperature collector that also implements
                // IDataAcquisitionRate supplies the rates. An Unknown saved rate takes the
                // instrument's present rate. A saved Medium becomes MediumUnableFilter when the
                // instrument offers the latter but not Medium. The rate list shows only when it
                // has at least one entry.
                var collector = TestSolutionAuthorityHelper.GetFirstInterfaceDevice(_TestSolution.TestSolution, new Type[] { typeof(IMultimeter), typeof(IMultiChannelTemperatureCollector) }, typeof(IDataAcquisitionRate));
                if (collector != null && collector.CreateCommInstance())
                {
                    var dataAcquisitionRate = collector.CommInstance as IDataAcquisitionRate;
                    if (dataAcquisitionRate != null)
                    {
                        //默认按当前仪器的速度显示设备中配置所支持的最快速度的数据获取速度
                        if (MultimeterDataCollectProfile.Rate == DataAcquisitionRate.Unknown)
                        {
                            MultimeterDataCollectProfile.Rate = dataAcquisitionRate.PresentDataAcquisitionRate;
                        }
                        else if (MultimeterDataCollectProfile.Rate == DataAcquisitionRate.Medium && dataAcquisitionRate.ConfigurableRates != null && !dataAcquisitionRate.ConfigurableRates.Contains(DataAcquisitionRate.Medium) && dataAcquisitionRate.ConfigurableRates.Contains(DataAcquisitionRate.MediumUnableFilter))
                        {
                            //如果是中等速且不可选息的中速且能设置中速不滤波则默认为中速不滤波
                            MultimeterDataCollectProfile.Rate = DataAcquisitionRate.MediumUnableFilter;
                        }
                        DataAcquisitionRateList = dataAcquisitionRate.ConfigurableRates;
                        IsShowDataAcquisitionRate = DataAcquisitionRateList != null && DataAcquisitionRateList.Count > 0;
                    }
                }
                // The control-rate profile is created only when a controller reported a slew-rate
                // type. SlewRateValueType is true for SlewRateType.Value and false for any other
                // type, so it follows the current controller each time the dialog opens.
                if (ControlerSlewRateType != SlewRateType.None)
                {
                    if (_TestSolution.PressureControlRateProfile == null)
                        _TestSolution.PressureControlRateProfile = new PressureControlRateProfile();
                    _TestSolution.PressureControlRateProfile.SlewRateValueType = ControlerSlewRateType == SlewRateType.Value;
                    PressureControlRateProfile = _TestSolution.PressureControlRateProfile;
                }
            }

            // The temperature block first derives defaults from the solution's devices, then
            // overrides them with the saved TemperatureSolutionOtherProfile. The order of these
            // steps decides which value wins.
            if (IsTemperatureTestSolution)
            {
                IsShowMetDeviceSetting = ACalProductInfo.IsTemperatureMet;
                // The first temperature controller that can create its comm instance supplies the
                // maximum and default display decimals. Otherwise the defaults of 3 stay.
                var controller = TestSolutionAuthorityHelper.GetFirstInterfaceDevice(_TestSolution.TestSolution, typeof(ITemperatureController));
                if (controller != null && controller.CreateCommInstance())
                {
                    var tc = controller.CommInstance as ITemperatureController;
                    if (tc != null)
                    {
                        MaxTemperatureControllerDisplayDecimals = tc.MaxDisplayDecimals;
                        InnerTemperatureControllerDisplayDecimals = tc.DefaultDisplayDecimals;
                    }
                }
                // These panels and flags are reset before probing, so they stay off unless a
                // device or the saved profile turns them on.
                IsShowUnfixedTemperatureRangePanel = false;
                EnabledInnerControlTemperature = false;
                IsContinueControlTemperatureAfterTaskStop = false;
                // A field with a fixed range turns over-temperature protection on, shows its rated
                // range and takes the range's upper limit as the alarm temperature. A field with
                // an unfixed range, if not virtual, becomes TemperatureFieldDevice and shows the
                // panel whose command reads the range from the device.
                var tempField = TestSolutionAuthorityHelper.GetFirstInterfaceDevice(_TestSolution.TestSolution, new Type[] { typeof(ITemperatureField) });
                if (tempField != null && tempField.CreateCommInstance())
                {
                    var tc = tempField.CommInstance as ITemperatureField;
                    if (tc != null)
                    {
                        EnabledOverTemperatureProtection = tc.IsFixedTemperatureRange;
                        if (tc.IsFixedTemperatureRange)
                        {
                            TemperatureFieldRange = tc.GetTemperatureFieldRatedRange();
                            AlarmTemperature = TemperatureFieldRange.Upper as Temperature;
                        }
                        else if (!tempField.CommInstance.IsVirtualed)
                        {
                            TemperatureFieldDevice = tempField;
                            IsShowUnfixedTemperatureRangePanel = true;
                        }
                    }
                }
                // External control is offered only when the controller's instance is not virtual
                // and the controller itself reports support for it.
                IsSupportExternalControlTemperature = false;
                var tempController = TestSolutionAuthorityHelper.GetFirstInterfaceDevice(_TestSolution.TestSolution, new Type[] { typeof(ITemperatureController) });
                if (tempController != null && tempController.CreateCommInstance())
                {
                    var tc = tempController.CommInstance as ITemperatureController;
                    if (tc != null && !tempController.CommInstance.IsVirtualed)
                    {
                        //设备不在虚拟设备的情况下，再进行判断有无外部标准铂电阻
                        IsSupportExternalControlTemperature = tc.SupportExternalControlTemperature;
                    }
                }
                // The flag turns true only when the first ISupportBlackbody device creates its
                // instance and that instance actually implements the interface.
                IsSupportBlackbody = false;
                var blackBody = TestSolutionAuthorityHelper.GetFirstInterfaceDevice(_TestSolution.TestSolution, new Type[] { typeof(ISupportBlackbody) });
                if (blackBody != null && blackBody.CreateCommInstance())
                {
                    var br = blackBody.CommInstance as ISupportBlackbody;
                    if (br != null)
                    {
                        IsSupportBlackbody = true;
                    }
                }
                // Saved profile values override the device-derived defaults above. Nullable
                // profile fields are applied only when set, so an unset field keeps the default.
                OtherTemperatureProfile = _TestSolution.TemperatureSolutionOtherProfile;
                if (OtherTemperatureProfile != null)
                {
                    EnabledDeviceShareStrategy = OtherTemperatureProfile.EnabledDeviceShareStrategy;
                    IsContinueControlTemperatureAfterTaskStop = OtherTemperatureProfile.IsContinueControlTemperatureAfterTaskStop;
                    // Protection state, alarm temperature and auto-standby are applied together
                    // only when the profile has a protection value. With a null value the
                    // field-derived protection and alarm remain.
                    if (OtherTemperatureProfile.EnabledOverTemperatureProtection != null)
                    {
                        AlarmTemperature = OtherTemperatureProfile.AlarmTemperature;
                        EnabledOverTemperatureProtection = (bool)OtherTemperatureProfile.EnabledOverTemperatureProtection;
                        IsAutoStandbyWhenOverTemperature = OtherTemperatureProfile.IsAutoStandbyWhenOverTemperature;
                    }
                    if (OtherTemperatureProfile.EnabledInnerControlTemperature != null)
                    {
                        EnabledInnerControlTemperature = (bool)OtherTemperatureProfile.EnabledInnerControlTemperature;
                        // A saved inner-control setting also restores the saved field range,
                        // replacing any range read from a fixed-range field above.
                        TemperatureFieldRange = OtherTemperatureProfile.TemperatureFieldRange;
                    }
                    if (OtherTemperatureProfile.InnerTemperatureDisplayDecimals != null)
                    {
                        InnerTemperatureControllerDisplayDecimals = (int)OtherTemperatureProfile.InnerTemperatureDisplayDecimals;
                    }
                    if (OtherTemperatureProfile.ExternalTemperatureDisplayDecimals != null)
                    {
                        ExternalTemperatureControllerDisplayDecimals = (int)OtherTemperatureProfile.ExternalTemperatureDisplayDecimals;
                    }
                    // An adaptive-command controller is primed with the saved command info. Its
                    // communication view then marks the info as loaded only when the saved array
                    // is non-null and non-empty.
                    if (controller != null)
                    {
                        var tp = controller.CommInstance as IAdaptiveCommandDevice;
                        if (tp != null)
                        {
                            tp.InitializeCommandInfo(OtherTemperatureProfile.TemperatureControllerCommandInfo);
                            if (controller.CommunicationConfigViewModel != null)
                            {
                                controller.CommunicationConfigViewModel.IsLoadAdaptationCommandInfo = OtherTemperatureProfile.TemperatureControllerCommandInfo != null && OtherTemperatureProfile.TemperatureControllerCommandInfo.Length > 0;
                            }
                        }
                    }

                    // Blackbody settings are restored only when a blackbody device exists now and
                    // the profile also recorded blackbody support.
                    if (IsSupportBlackbody && OtherTemperatureProfile.IsSupportBalcbody)
                    {
                        EnabledBlackbody = OtherTemperatureProfile.EnableBlackbody;
                        BlackbodyEmissivity = OtherTemperatureProfile.BlackbodyEmissivity;
                    }


                    IsEnableAutoSecondControlTemperature = OtherTemperatureProfile.IsEnableAutoSecondControlTemperature;
                    if (OtherTemperatureProfile.AutoSecondControlTemperatureLimitValue != null)
                        AutoSecondControlTemperatureLimitValue = OtherTemperatureProfile.AutoSecondControlTemperatureLimitValue;
                    if (OtherTemperatureProfile.WaitingTimeBeforeJudgeReferenceStability != null)
                        WaitingTimeBeforeJudgeReferenceStability = (double)OtherTemperatureProfile.WaitingTimeBeforeJudgeReferenceStability;
                    if (OtherTemperatureProfile.JudgeReferenceStabilityDurationTimeLimit != null)
                        JudgeReferenceStabilityDurationTimeLimit = (double)OtherTemperatureProfile.JudgeReferenceStabilityDurationTimeLimit;


                }

                // A saved default reference whose lab device can no longer be found has its ID
                // cleared on the view, so the stale ID is dropped when Save rebuilds the XML.
                if (!string.IsNullOrEmpty(_TestSolution.DefaultReferenceTemperatureSensorID))
                {
                    var dvc = LabDeviceDAO.GetLabDeviceByDeviceID(_TestSolution.DefaultReferenceTemperatureSensorID);
                    if (dvc != null)
                        DefaultReferenceTemperatureSensorInfo = dvc.DeviceName + "/" + dvc.DeviceNo;
                    else
                        _TestSolution.DefaultReferenceTemperatureSensorID = "";
                }
                // Reference info is read automatically when the first reference device is an
                // external reference sensor, or when it is a standalone temperature gauge. The
                // view's value is set first, then copied to the bindable property.
                var refSensor = TestSolutionAuthorityHelper.GetFirstInterfaceDevice(_TestSolution.TestSolution, typeof(ITemperatureReference));
                if (refSensor != null && refSensor.CreateCommInstance() && refSensor.CommInstance is IExternalReferenceTemperatureSensor)
                    _TestSolution.IsAutoGetRefInfo = true;
                else
                { _TestSolution.IsAutoGetRefInfo = false; }

                if (refSensor != null)
                {
                    ITemperatureGauge gauge = refSensor.CommInstance as ITemperatureGauge;
                    if (gauge != null && gauge.IsStandaloneDevice)
                    {
                        _TestSolution.IsAutoGetRefInfo = true;
                    }
                }
                IsAutoGetRefInfo = _TestSolution.IsAutoGetRefInfo;

                var refSensorFture = TestSolutionAuthorityHelper.GetTemperatureReferenceFeature(_TestSolution.TestSolution);
                bool isStandaloneTemperatureGauge = TestSolutionAuthorityHelper.IsStandaloneTemperatureGauge(_TestSolution.TestSolution);
                // Bit test on the reference feature flags. When the SupportInnerCJC bit is set,
                // whatever other bits are present, the default reference counts as a temperature
                // gauge and its info omits graduation; otherwise it counts as a temperature
                // sensor.
                if (((int)refSensorFture & (int)TemperatureReferenceFeature.SupportInnerCJC) == (int)TemperatureReferenceFeature.SupportInnerCJC)
                {
                    _DefaultTemperatureReferenceDeviceType = DeviceType.TemperatureGauge;
                }
                else
                {
                    _DefaultTemperatureReferenceDeviceType = DeviceType.TemperatureSensor;
                }

                IsShowDeviceShareStrategyPanel = true;
                // The share-strategy panel is hidden when the controller and reference device
                // share an InnerConfigID and the controller is one of two specific models checked
                // by SystemDeviceIDManager.
                if (controller != null && refSensor != null && controller.InnerConfigID == refSensor.InnerConfigID && (SystemDeviceIDManager.IsConST660(controller.ID) || SystemDeviceIDManager.IsConST670(controller.ID)))
                {
                    IsShowDeviceShareStrategyPanel = false;
                }


                #region　测温方案共用传统散箱表的设置
                bool isSupportInnerCJC = TestSolutionAuthorityHelper.IsSupportInnerCJC(_TestSolution.TestSolution);
                CoolendProfile = _TestSolution.CoolendProfile;
                // A new profile enables the inner cold end when the solution supports it. For a
                // saved profile, EnableInnerCoolend is forced on only when support changed to
                // true, for example saved SupportInnerCoolend false with current support true. A
                // change to false leaves it as saved, and SupportInnerCoolend is then set to the
                // current capability.
                if (CoolendProfile == null)
                {
                    CoolendProfile = new SolutionCoolendProfile();
                    if (isSupportInnerCJC) CoolendProfile.EnableInnerCoolend = true;
                }
                else if (CoolendProfile.SupportInnerCoolend != isSupportInnerCJC)
                {
                    if (isSupportInnerCJC) CoolendProfile.EnableInnerCoolend = true;
                }
                CoolendProfile.SupportInnerCoolend = isSupportInnerCJC;
                //使用工业温度传感器列表配置
                IndustryTemperatureSensorList = SolutionCoolendProfile.GetIndustrySensorList();
                // The selected industry sensor is matched by UUTTypeID against the profile's
                // IndustrySensorID. It is null when nothing matches.
                if (IndustryTemperatureSensorList != null)
                    SelectedIndustryTemperatureSensor = IndustryTemperatureSensorList.FirstOrDefault(t => t.UUTTypeID == CoolendProfile.IndustrySensorID);
                //RTD接线方式配置
                WireTypes = new ObservableCollection<RTDWireType>(RTDWireType.GetRTDWireTypes());
                // An Unknow wire type defaults to the four-wire entry taken from the freshly built
                // WireTypes list.
                if (CoolendProfile.WireType == RTDWireType.Unknow)
                    CoolendProfile.WireType = WireTypes.FirstOrDefault(t => t.ID == RTDWireType.Wire4.ID);
                //固定冷端温度参考值配置
                if (CoolendProfile.FixedCoolTemperature != null)
                {
                    // The fixed cold-end temperature's unit is replaced by the unit that
                    // TemperatureUnit.Parse returns for its own display text.
                    CoolendProfile.FixedCoolTemperature.Unit = Selbera.Domain.Thermology.TemperatureUnit.Parse(CoolendProfile.FixedCoolTemperature.Unit.Display);
                }
                //标准铂电阻配置使用
                if (!string.IsNullOrEmpty(CoolendProfile.ReferenceTemperatureSensorID))
                {
                    // The cold-end reference info lists name, graduation and number. A lab device
                    // that can no longer be found clears the stored ID instead.
                    var dvc = LabDeviceDAO.GetLabDeviceByDeviceID(CoolendProfile.ReferenceTemperatureSensorID);
                    if (dvc != null)
                        CoolendReferenceTemperatureSensorInfo = dvc.DeviceName + "/" + dvc.TempSensorGraduation + "/" + dvc.DeviceNo;
                    else
                        CoolendProfile.ReferenceTemperatureSensorID = "";
                }

                #endregion

                DefaultChannelProfile = _TestSolution.DefaultChannelProfile;

                // A missing data-collect profile is replaced by a new one that is kept only in
                // this view model until Save assigns it to the view.
                DataCollectProfile = _TestSolution.DataCollectProfile;
                if (DataCollectProfile == null) DataCollectProfile = new SolutionDataCollectProfile();
                DataFilteringMethodList = DataCollectorFilteringMethod.GetAllMethods();
                DataOutliersProcessingTypesList = new List<DataCollectorOutliersProcessingTypes>() { DataCollectorOutliersProcessingTypes.MultipleTolerance };
                if (DataCollectProfile != null)
                {
                    // Filtering method and outlier type are looked up again by their IDs through
                    // Parse. The outlier list offered is fixed to the single MultipleTolerance
                    // option.
                    DataCollectProfile.FilteringMethod = DataCollectorFilteringMethod.Parse(DataCollectProfile.FilteringMethod.ID);
                    DataCollectProfile.OutliersProcessingType = DataCollectorOutliersProcessingTypes.Parse(DataCollectProfile.OutliersProcessingType.ID);
                }

                // Same rate rules as in the pressure branch, but applied to DataCollectProfile.
                // Each adjustment calls DataAcquisitionRateChanged, so EnableSoftFilter follows
                // the newly chosen rate.
                var dataAcquisition = TestSolutionAuthorityHelper.GetFirstInterfaceDevice(_TestSolution.TestSolution, new Type[] { typeof(IMultimeter), typeof(IMultiChannelTemperatureCollector) }, typeof(IDataAcquisitionRate));
                if (dataAcquisition != null && dataAcquisition.CreateCommInstance())
                {
                    var dataAcquisitionRate = dataAcquisition.CommInstance as IDataAcquisitionRate;
                    if (dataAcquisitionRate != null)
                    {
                        //默认按当前仪器的速度显示设备中配置所支持的最快速度的数据获取速度
                        if (DataCollectProfile.Rate == DataAcquisitionRate.Unknown)
                        {
                            DataCollectProfile.Rate = dataAcquisitionRate.PresentDataAcquisitionRate;
                            DataAcquisitionRateChanged();
                        }
                        else if (DataCollectProfile.Rate == DataAcquisitionRate.Medium && dataAcquisitionRate.ConfigurableRates != null && !dataAcquisitionRate.ConfigurableRates.Contains(DataAcquisitionRate.Medium) && dataAcquisitionRate.ConfigurableRates.Contains(DataAcquisitionRate.MediumUnableFilter))
                        {
                            //如果是中等速且不可选息的中速且能设置中速不滤波则默认为中速不滤波
                            DataCollectProfile.Rate = DataAcquisitionRate.MediumUnableFilter;
                            DataAcquisitionRateChanged();
                        }
                        DataAcquisitionRateList = dataAcquisitionRate.ConfigurableRates;
                        IsShowDataAcquisitionRate = DataAcquisitionRateList != null && DataAcquisitionRateList.Count > 0;
                    }
                }

                // The first channel switch or collector implementing ICurrentCommutation decides
                // the current-reversal delay panel. Here dataAcquisition is still the rate-capable
                // device found above, not the multimeter looked up later.
                var ChannelSwitch1 = TestSolutionAuthorityHelper.GetFirstInterfaceDevice(_TestSolution.TestSolution, new Type[] { typeof(IMultiplexChannelSwitch), typeof(IMultiChannelTemperatureCollector) }, typeof(ICurrentCommutation));
                if (ChannelSwitch1 != null && ChannelSwitch1.CreateCommInstance())
                {
                    var currentCommutation = ChannelSwitch1.CommInstance as ICurrentCommutation;
                    if (currentCommutation != null)
                    {
                        try
                        {
                            // The delay is shown when the default delay is zero or more and the
                            // switch accepts the instrument. A switch that throws
                            // NotSupportedException for the compatibility check falls back to the
                            // delay test alone.
                            IsShowCurrentCommutationDelay = currentCommutation.DefaultDelayOfCurrentCommutation >= 0 && dataAcquisition != null && currentCommutation.IsCompatibleWithSpecifiedMultimeter(dataAcquisition.CommInstance);
                        }
                        catch (NotSupportedException)
                        {
                            IsShowCurrentCommutationDelay = currentCommutation.DefaultDelayOfCurrentCommutation >= 0;
                        }
                        // A stored delay of 0 is replaced by the switch's default delay. Any other
                        // stored value is kept.
                        if (DataCollectProfile.DelayOfReversingCurrent == 0)
                        {
                            DataCollectProfile.DelayOfReversingCurrent = currentCommutation.DefaultDelayOfCurrentCommutation;
                        }
                    }
                }

                var ChannelSwitch2 = TestSolutionAuthorityHelper.GetFirstInterfaceDevice(_TestSolution.TestSolution, new Type[] { typeof(IMultiplexChannelSwitch), typeof(IMultiChannelTemperatureCollector) }, typeof(IAutoMeasuringWire3RTD));
                if (ChannelSwitch2 != null && ChannelSwitch2.CreateCommInstance())
                {
                    var autoMeasuringWire3RTD = ChannelSwitch2.CommInstance as IAutoMeasuringWire3RTD;
                    if (autoMeasuringWire3RTD != null)
                    {
                        // The three-wire RTD delay is offered only when the device cannot measure
                        // lead resistance in hardware.
                        if (!autoMeasuringWire3RTD.HardwareMeasuringWirewoundResistance)
                        {
                            IsShowWire3RTDDelay = true;
                        }
                    }
                }

                // dataAcquisition is reused here for the first plain multimeter. The electric
                // reference prefers that multimeter over a multi-channel collector, and the
                // collector found here also drives the three-wire and large-gear options below.
                dataAcquisition = TestSolutionAuthorityHelper.GetFirstInterfaceDevice(_TestSolution.TestSolution, typeof(IMultimeter));
                var tempCollector = TestSolutionAuthorityHelper.GetFirstInterfaceDevice(_TestSolution.TestSolution, typeof(IMultiChannelTemperatureCollector));
                if (dataAcquisition != null && dataAcquisition.CreateCommInstance())
                {
                    _TemperatureElectricReferenceID = dataAcquisition.ID;
                    _TemperatureElectricReferenceTitle = dataAcquisition.DeviceName;
                    IsShowTemperatureElectricReference = true;
                }
                else if (tempCollector != null && tempCollector.CreateCommInstance()) //为通用多路温度采集仪提供支持
                {
                    _TemperatureElectricReferenceID = tempCollector.ID;
                    _TemperatureElectricReferenceTitle = tempCollector.DeviceName;
                    IsShowTemperatureElectricReference = true;
                }

                // The saved electric-reference ID is shown as name and number, or cleared on the
                // view when its lab device cannot be found.
                if (!string.IsNullOrEmpty(_TestSolution.TemperatureElectricReferenceID))
                {
                    var dvc = LabDeviceDAO.GetLabDeviceByDeviceID(_TestSolution.TemperatureElectricReferenceID);
                    if (dvc != null)
                        TemperatureElectricReferenceInfo = dvc.DeviceName + "/" + dvc.DeviceNo;
                    else
                        _TestSolution.TemperatureElectricReferenceID = "";
                }
                IsEnableCustomTemperatureElectricReference = _TestSolution.EnableCustomTemperatureElectricReference;

                // Barcode labels are offered only when the maker type is valid, the product
                // enables barcodes, and the first channel-profile collector has one hard-coded
                // device ID. PrintChannelLabel uses the same ID test.
                if (MakerProvider.MakerInstance.MakerType.IsValid() && ACalProductInfo.EnableBarcodeFunction)
                {
                    var first = TestSolutionAuthorityHelper.GetFirstInterfaceDevice(_TestSolution.TestSolution, new Type[] { typeof(IMultiChannelTemperatureCollector) }, typeof(ISetDataAcquisitionChannelProfile));
                    if (first != null && first.ID == "F5D6FF4BF0A94E55851B8A8C1499EA30")
                        IsShowBarCodeFunction = true;
                }

                if (tempCollector != null && tempCollector.CreateCommInstance())
                {
                    var threeWire = tempCollector.CommInstance as IThreeWireResistanceCurrentCommutation;
                    if (threeWire != null)
                    {
                        IsShowEnableCurrentCommutationOf3WireRTD = true;
                        // Current commutation for three-wire RTDs defaults to on only when the
                        // profile has no value yet. An explicit false is kept.
                        if (!DataCollectProfile.EnableCurrentCommutationOfWire3RTD.HasValue)
                            DataCollectProfile.EnableCurrentCommutationOfWire3RTD = true;
                    }
                    var largeGearMeasureRTD = tempCollector.CommInstance as ILargeGearMeasureRTD;
                    if (largeGearMeasureRTD != null)
                    {
                        IsShowEnableLargeGearMeasureRTD = true;
                    }
                }

                //兼容设置
                if (controller != null && tempField != null && SystemDeviceIDManager.IsConST40012(controller.ID) && controller.CommunicationConfigViewModel.DeviceAddress == 1)
                {
                    // Runs only when the controller is one specific model at address 1 together
                    // with a temperature field. The address becomes 2 or 3 for two field models
                    // and stays 1 otherwise. In each case the config is saved, the XML rebuilt and
                    // the subscription record written at once, before the user presses OK.
                    if (SystemDeviceIDManager.IsConST40014(tempField.ID))
                    {
                        controller.CommunicationConfigViewModel.DeviceAddress = 2;
                    }
                    else if (SystemDeviceIDManager.IsConST40015(tempField.ID))
                    {
                        controller.CommunicationConfigViewModel.DeviceAddress = 3;
                    }
                    controller.CommunicationConfigViewModel.SaveConfig();
                    _TestSolution.SolutionDeviceConfigXML = _TestSolution.BuildConfigXML();
                    TestSolutionSubScription scription = TestSolutionSubScriptionDAO.GetTestSolutionSubScription(_TestSolution.SubScriptionID);
                    if (scription != null)
                    {
                        scription.SolutionDeviceConfigXML = _TestSolution.SolutionDeviceConfigXML;
                        TestSolutionSubScriptionDAO.Save(scription);
                    }
                }

                // Temperature solutions offer a single UUT type for device-mode setup.
                UUTTypeList = new List<UUTType>() { UUTTypeHelper.GetUUTType((int)UUTTypeEnum.RecognitionTemperatureCalibrator) };
                CommunicationLines = _TestSolution.CommunicationLines;
                CurrrentUUTTypeModelPrimaryKeyList = _TestSolution.CurrrentUUTTypeModelPrimaryKeyList;
                // The saved UUT type is matched by UUTTypeID. A saved type missing from the list
                // leaves the selection null, while no saved type selects the first entry.
                if (_TestSolution.SelectedUUTType != null)
                {
                    SelectedUUTType = UUTTypeList.FirstOrDefault(t => t.UUTTypeID == _TestSolution.SelectedUUTType.UUTTypeID);
                }
                else
                {
                    SelectedUUTType = UUTTypeList.FirstOrDefault();
                }
            }

            //在流程方案中配置集成一体化手持机
            if (IsProcessTestSolution)
            {
                // Process solutions reuse the pressure station-mode settings. The station list
                // comes from ProcessStationInfomation, and the same recognizer and tapper-profile
                // rules apply, including the plus-one display of tapping strength.
                var recognizerDevice = TestSolutionAuthorityHelper.GetFirstInterfaceDevice(_TestSolution.TestSolution, typeof(IInstrumentRecognizer));
                if (recognizerDevice != null && recognizerDevice.CreateCommInstance())
                {
                    //存在集成一体化手持机
                    if (recognizerDevice.CommInstance is IIntegratedTapper)
                    {
                        SupplyInstrumentRecognizer = true;
                    }
                }
                IsShowCalModelConfig = true;
                UsingTraditionalModel = TestSolution.UsingTraditionalModel;
                StationNumber = TestSolution.StationNumber;
                PressureStationInfomation = TestSolution.ProcessStationInfomation;
                StationLayoutMethod = TestSolution.StationLayoutMethod;

                List<String> supportDUTTypeList = new List<string>();
                if (UUTTypeHelper.IsContain(UUTTypeConstant.PRO_DIGITAL_INDICATOR))
                {
                    supportDUTTypeList.Add(LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_TEMPERATUREINDICATIONCONTROLLER"));
                }
                if (UUTTypeHelper.IsContain(UUTTypeConstant.PRO_TEMPERATURE_DISPLAY))
                {
                    supportDUTTypeList.Add(LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_TEMPERATUREINDICATORS"));
                }
                // Only two process DUT types can be listed; the text is empty when UUTTypeHelper
                // reports neither.
                SupportStationModeDUTType = string.Join(" | ", supportDUTTypeList);

                if (_TestSolution.IntegratedTapperProfile == null)
                    _TestSolution.IntegratedTapperProfile = new IntegratedTapperProfile();
                IntegratedTapperProfile = _TestSolution.IntegratedTapperProfile;
                TappingStrength = _TestSolution.IntegratedTapperProfile.TappingStrength + 1;
            }

            // Thermohygrometer solutions show saved temperature and dew-point references, clearing
            // IDs whose lab devices are gone, and reuse the reference-type bit test and rate rules
            // of the temperature branch.
            if (IsThermohygrometerTestSolution)
            {
                IsShowMetDeviceSetting = ACalProductInfo.IsHumidityMet;
                if (!string.IsNullOrEmpty(_TestSolution.DefaultReferenceTemperatureSensorID))
                {
                    var dvc = LabDeviceDAO.GetLabDeviceByDeviceID(_TestSolution.DefaultReferenceTemperatureSensorID);
                    if (dvc != null)
                        DefaultReferenceTemperatureSensorInfo = dvc.DeviceName + "/" + dvc.DeviceNo;
                    else
                        _TestSolution.DefaultReferenceTemperatureSensorID = "";
                }
                if (!string.IsNullOrEmpty(_TestSolution.DefaultReferenceDewPointMeterID))
                {
                    var dvc = LabDeviceDAO.GetLabDeviceByDeviceID(_TestSolution.DefaultReferenceDewPointMeterID);
                    if (dvc != null)
                        DefaultReferenceDewPointMeter = dvc.DeviceName + "/" + dvc.DeviceNo;
                    else
                        _TestSolution.DefaultReferenceDewPointMeterID = "";
                }
                #region　判断标准器的类型
                var refSensorFture = TestSolutionAuthorityHelper.GetTemperatureReferenceFeature(_TestSolution.TestSolution); 
                bool isStandaloneTemperatureGauge = TestSolutionAuthorityHelper.IsStandaloneTemperatureGauge(_TestSolution.TestSolution);
                if (((int)refSensorFture & (int)TemperatureReferenceFeature.SupportInnerCJC) == (int)TemperatureReferenceFeature.SupportInnerCJC)
                {
                    _DefaultTemperatureReferenceDeviceType = DeviceType.TemperatureGauge;
                }
                else
                {
                    _DefaultTemperatureReferenceDeviceType = DeviceType.TemperatureSensor;
                }
                #endregion
                DataCollectProfile = _TestSolution.DataCollectProfile;
                if (DataCollectProfile == null) DataCollectProfile = new SolutionDataCollectProfile();


                var dataAcquisition = TestSolutionAuthorityHelper.GetFirstInterfaceDevice(_TestSolution.TestSolution, new Type[] { typeof(IMultimeter), typeof(IMultiChannelTemperatureCollector) }, typeof(IDataAcquisitionRate));
                if (dataAcquisition != null && dataAcquisition.CreateCommInstance())
                {
                    var dataAcquisitionRate = dataAcquisition.CommInstance as IDataAcquisitionRate;
                    if (dataAcquisitionRate != null)
                    {
                        //默认按当前仪器的速度显示设备中配置所支持的最快速度的数据获取速度
                        if (DataCollectProfile.Rate == DataAcquisitionRate.Unknown)
                        {
                            DataCollectProfile.Rate = dataAcquisitionRate.PresentDataAcquisitionRate;
                            DataAcquisitionRateChanged();
                        }
                        else if (DataCollectProfile.Rate == DataAcquisitionRate.Medium && dataAcquisitionRate.ConfigurableRates != null && !dataAcquisitionRate.ConfigurableRates.Contains(DataAcquisitionRate.Medium) && dataAcquisitionRate.ConfigurableRates.Contains(DataAcquisitionRate.MediumUnableFilter))
                        {
                            //如果是中等速且不可选息的中速且能设置中速不滤波则默认为中速不滤波
                            DataCollectProfile.Rate = DataAcquisitionRate.MediumUnableFilter;
                            DataAcquisitionRateChanged();
                        }
                        DataAcquisitionRateList = dataAcquisitionRate.ConfigurableRates;
                        IsShowDataAcquisitionRate = DataAcquisitionRateList != null && DataAcquisitionRateList.Count > 0;
                    }
                }
                //更新UUTTypeList
                if (IsHumidityGeneratorTestSolution)
                {
                    // A humidity-generator solution offers only the humidity generator UUT type;
                    // otherwise only the dew-point transmitter verification device is offered.
                    UUTTypeList = new List<UUTType>() { UUTTypeHelper.GetUUTType((int)UUTTypeEnum.HumidityGenerator) };
                }
                else
                {
                    UUTTypeList = new List<UUTType>() { UUTTypeHelper.GetUUTType((int)UUTTypeEnum.DewPointTransmitterVerificationDevice) };
                }
                CommunicationLines = _TestSolution.CommunicationLines;
                CurrrentUUTTypeModelPrimaryKeyList = _TestSolution.CurrrentUUTTypeModelPrimaryKeyList;
                if (_TestSolution.SelectedUUTType != null)
                {
                    SelectedUUTType = UUTTypeList.FirstOrDefault(t => t.UUTTypeID == _TestSolution.SelectedUUTType.UUTTypeID);
                }
                else
                {
                    SelectedUUTType = UUTTypeList.FirstOrDefault();
                }
            }

            // When a device needs a driver, detection and automatic installation are queued on the
            // dispatcher to run after the constructor returns. Any exception from that pass is
            // swallowed.
            if (_TestSolution.TestSolution.HasInstallDriverDevices())
            {
                HasInstallDriverInterfaceVisility = Visibility.Visible;
                DispatcherBeginInvoke(() =>
                {
                    try
                    {
                        _TestSolution.TestSolution.DetectAndAutoInstallDeviceDrivers(true);
                    }
                    catch { }
                });
            }
            else
            {
                HasInstallDriverInterfaceVisility = Visibility.Collapsed;
            }
            // System.Timers.Timer raises Elapsed on a thread-pool thread when no
            // SynchronizingObject is set, as here. AutoReset makes it fire every 3000 ms until
            // StopDetectDriverStatus stops it; nothing in this class calls that method.
            DetectDriverStatusTimer = new System.Timers.Timer();
            DetectDriverStatusTimer.Elapsed += DetectDriverStatus;
            DetectDriverStatusTimer.Interval = 3000;
            DetectDriverStatusTimer.AutoReset = true;
            DetectDriverStatusTimer.Start();
        }

        void OnWindowClosed()
        {
            // Clears the edited view when the window closes. Timer ticks and background work that
            // run later no longer reach the solution through this field.
            _TestSolution = null;
        }

        public void TappingModeCheckedChaned(TappingMode mode)
        {
            // Called through each TappingMode's IsCheckedChanged. Every mode that does not Equal
            // the given one is unchecked, so checking the second of three modes clears the first
            // and third.
            foreach (var t in SupportTapingModeList)
            {
                if (!mode.Equals(t))
                    t.IsChecked = false;
            }
        }

        //标准器选择
        protected virtual void SelectReferences()
        {
            // Pressure solutions edit reference groups; other types edit a flat list of reference
            // devices. Both dialogs receive the live collections of this view model, and Save
            // later copies them to the view.
            if (IsPressureTestSolution)
            {
                // The group dialog receives at least one default group and a non-null reference
                // collection, even for a solution that never had references.
                if (UsingReferenceGroups == null || UsingReferenceGroups.Count == 0)
                    UsingReferenceGroups = new ObservableCollection<UsingPressureReferenceGroup>() { UsingPressureReferenceGroup.CreateDefaultGroup() };
                if (UsingReferences == null)
                    UsingReferences = new ObservableCollection<ConfigurableDevice>();
                var vm = new TesSolutionUsingRefrenceGroupViewModel(UsingReferenceGroups, UsingReferences);
                var result = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_SystemConfiguration_TesSolutionLabDevice_Group_View", vm, "Cal2UI_TestSolutions_NewTestSolutionConfigurationView", MyViewWindow);

                // Confirming the group dialog clears MeasurementReferenceDeviceID, and Save then
                // writes that empty ID to the view.
                if (result.HasValue && result.Value)
                {
                    MeasurementReferenceDeviceID = "";
                }
            }
            else
            {
                // Non-pressure solutions pass the current reference collection and the solution
                // type to the lab-device dialog. Its result value is not inspected.
                var vm = new TesSolutionLabDeviceViewModel(UsingReferences, _TestSolution.SolutionType);
                ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_SystemConfiguration_TesSolutionLabDeviceView", vm, "Cal2UI_TestSolutions_NewTestSolutionConfigurationView", MyViewWindow);
            }
        }
        //计量标准器选择
        private void SelectMeasurementStandard()
        {
            // Resolves each stored ID to an info object, skipping IDs the DAO cannot find, and
            // shows them in the dialog. Exceptions are passed to ExceptionHelper rather than left
            // to escape the command.
            try
            {
                ObservableCollection<MeasurementStandardInfo> measurementStandardInfoCollection = new ObservableCollection<MeasurementStandardInfo>();
                foreach (string id in UsingMeasurementStandardInfos)
                {
                    MeasurementStandardInfo info = MeasurementStandarDAO.GetMeasurementStandarInfoByID(id);
                    if (info != null)
                    {
                        measurementStandardInfoCollection.Add(info);
                    }
                }
                TestSolutionMeasurementStandardMode vm = new TestSolutionMeasurementStandardMode(measurementStandardInfoCollection) { Title = LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_MEASUREMENT_STANDARD_USED"), UUTTypeID = _TestSolution.UUTTypeID };
                bool? result;
                result = _uiVisualizer.ShowDialog("TeatSolutionMeasurementStandard", vm, MyViewWindow);
                if (result.HasValue && result.Value)
                {
                    if (vm.TestSolutionMStandarInfoList != null)
                    {
                        // On OK the list is cleared and refilled in place, and only when the
                        // dialog returned a non-null list. It stores each chosen info's ID, not
                        // the object.
                        UsingMeasurementStandardInfos.Clear();
                        foreach (var info in vm.TestSolutionMStandarInfoList)
                        {
                            UsingMeasurementStandardInfos.Add(info.ID);
                        }
                    }
                }
            }
            catch (Exception ex)
            { ExceptionHelper.HandleException(ex); }
        }
        private void InstallDriver()
        {
            // Opens the driver window first, then runs detection with automatic install; false is
            // passed here where the constructor's queued pass uses true.
            _TestSolution.TestSolution.OpenSolutionDriverWindow();
            _TestSolution.TestSolution.DetectAndAutoInstallDeviceDrivers(false);
        }

        /// <summary>
        /// Runs on the timer's thread every 3000 ms. For each non-virtual device it refreshes
        /// driver status where supported, then rescans serial ports for devices set to serial
        /// communication.
        /// </summary>
        private void DetectDriverStatus(object sender, System.Timers.ElapsedEventArgs e)
        {
            foreach (var device in NonVirtualDeviceList)
            {
                if (device.HasInstallDriverInterface())
                {
                    device.DetectDriverStatus();
                }
                if ( device.CommunicationConfigViewModel.SelectedCommunicationMode == CommunicationMode.SerialPort)
                {
                    // The previous port list is replaced with the current one. The first name that
                    // is new becomes the selected port; for example, [COM1] then [COM1, COM5]
                    // selects COM5, and an unchanged list leaves the selection alone.
                    var orginal = device.CommunicationConfigViewModel.SerialPortList;
                    device.CommunicationConfigViewModel.SerialPortList = new List<string>(System.IO.Ports.SerialPort.GetPortNames());
                    var newPortName = device.CommunicationConfigViewModel.SerialPortList.Where(t => !orginal.Contains(t)).FirstOrDefault();
                    if (!string.IsNullOrWhiteSpace(newPortName))
                        device.CommunicationConfigViewModel.SelectedSerialPort = newPortName;
                }
            }
        }       
       
        public void StopDetectDriverStatus()
        {
            // Stops and disposes the driver timer. The owner has to call this, since the timer
            // otherwise keeps ticking after the dialog closes.
            if (DetectDriverStatusTimer != null)
            {
                DetectDriverStatusTimer.Stop();
                DetectDriverStatusTimer.Dispose();
            }
        }

        //新建方案保存并退出
        private void Save()
        {
            // The saved order matters: device configs are committed first, the USB check may stop
            // the save, then values are copied to the view, the XML is rebuilt from it, and
            // finally the subscription record is persisted.
            try
            {
                // Each device's communication view commits its edited settings first, so the USB
                // check and BuildConfigXML see current values.
                foreach (var device in NonVirtualDeviceList)
                {
                    device.CommunicationConfigViewModel.SaveConfig();
                }

                //校验USB设备的位置是否已经获取到
                if (!VertifyUSBConfig())
                {
                    // Returning leaves the dialog open with the USB tip visible. Device configs
                    // saved just above remain committed.
                    return;
                }
                // With the tapping panel shown, the first checked mode becomes the current one. No
                // checked mode stores null.
                if (IsShowTappedMode)
                    _TestSolution.CurrentTapingMode = SupportTapingModeList.Where(t => t.IsChecked).FirstOrDefault();
                _TestSolution.IsAddInnerModuleInfo = IsAddInnerModuleInfo;
                _TestSolution.IsAutoGetRefInfo = IsAutoGetRefInfo;
                _TestSolution.SilentModeEnabled = SilentModeEnabled;
                _TestSolution.WorkMedium = WorkMedium;
                // Setting the work medium before calibration is kept only with specified
                // references; without them it is always saved as false.
                if (IsUsingSpecifiedReferences)
                    _TestSolution.SettingWorkMediumBeforeCal = SettingWorkMediumBeforeCal;
                else
                    _TestSolution.SettingWorkMediumBeforeCal = false;
                _TestSolution.BlowndownProfile = BlowndownProfile;

                //电磁阀出口选择
                _TestSolution.SolenoidValvePortId = SelectedSolenoidValvePortId;
                _TestSolution.MultimeterDataCollectProfile = MultimeterDataCollectProfile;
                if (PressureControlRateProfile != null)
                    _TestSolution.PressureControlRateProfile = PressureControlRateProfile;

                _TestSolution.UsingTraditionalModel = UsingTraditionalModel;
                _TestSolution.StationNumber = StationNumber;
                _TestSolution.PressureStationInfomation = PressureStationInfomation;
                _TestSolution.StationLayoutMethod = StationLayoutMethod;

                _TestSolution.IntegratedTapperProfile = IntegratedTapperProfile;
                // Converts the one-based UI strength back to the stored value, so UI 3 is stored
                // as 2.
                if (_TestSolution.IntegratedTapperProfile != null)
                {
                    _TestSolution.IntegratedTapperProfile.TappingStrength = TappingStrength - 1;
                }

                _TestSolution.VentControlDevice = VentControlDevice;

                #region  温度测量方案额外信息
                if (IsTemperatureTestSolution)
                {
                    // Writes into the existing TemperatureSolutionOtherProfile of the view, which
                    // this block expects to be non-null.
                    _TestSolution.TemperatureSolutionOtherProfile.TemperatureFieldRange = TemperatureFieldRange;
                    _TestSolution.TemperatureSolutionOtherProfile.EnabledInnerControlTemperature = EnabledInnerControlTemperature;
                    _TestSolution.TemperatureSolutionOtherProfile.InnerTemperatureDisplayDecimals = InnerTemperatureControllerDisplayDecimals;
                    _TestSolution.TemperatureSolutionOtherProfile.ExternalTemperatureDisplayDecimals = ExternalTemperatureControllerDisplayDecimals;

                    _TestSolution.TemperatureSolutionOtherProfile.EnabledDeviceShareStrategy = EnabledDeviceShareStrategy;
                    _TestSolution.TemperatureSolutionOtherProfile.IsContinueControlTemperatureAfterTaskStop = IsContinueControlTemperatureAfterTaskStop;
                    _TestSolution.TemperatureSolutionOtherProfile.IsEnableAutoSecondControlTemperature = IsEnableAutoSecondControlTemperature;
                    _TestSolution.TemperatureSolutionOtherProfile.AutoSecondControlTemperatureLimitValue = AutoSecondControlTemperatureLimitValue;
                    _TestSolution.TemperatureSolutionOtherProfile.WaitingTimeBeforeJudgeReferenceStability = WaitingTimeBeforeJudgeReferenceStability;
                    _TestSolution.TemperatureSolutionOtherProfile.JudgeReferenceStabilityDurationTimeLimit = JudgeReferenceStabilityDurationTimeLimit;
                    _TestSolution.TemperatureSolutionOtherProfile.EnabledOverTemperatureProtection = EnabledOverTemperatureProtection;
                    _TestSolution.TemperatureSolutionOtherProfile.IsAutoStandbyWhenOverTemperature = IsAutoStandbyWhenOverTemperature;
                    _TestSolution.TemperatureSolutionOtherProfile.AlarmTemperature = AlarmTemperature;

                    _TestSolution.TemperatureSolutionOtherProfile.IsSupportBalcbody = IsSupportBlackbody;
                    _TestSolution.TemperatureSolutionOtherProfile.EnableBlackbody = EnabledBlackbody;
                    _TestSolution.TemperatureSolutionOtherProfile.BlackbodyEmissivity = BlackbodyEmissivity;

                    // The controller's current command info is stored, so the next constructor can
                    // prime the adaptive-command device with it.
                    var controller = TestSolutionAuthorityHelper.GetFirstInterfaceDevice(_TestSolution.TestSolution, typeof(ITemperatureController));
                    if (controller != null)
                    {
                        var tp = controller.CommInstance as IAdaptiveCommandDevice;
                        if (tp != null)
                        {
                            //保存最终使用的命令信息
                            _TestSolution.TemperatureSolutionOtherProfile.TemperatureControllerCommandInfo = tp.CommandInfo;
                        }
                    }
                    // When the industry sensor is used, a fixed sensor ID is written regardless of
                    // SelectedIndustryTemperatureSensor.
                    if (CoolendProfile.UsingIndustrySensor) CoolendProfile.IndustrySensorID = 20020000;

                    _TestSolution.CoolendProfile = CoolendProfile;

                    _TestSolution.DataCollectProfile = DataCollectProfile;
                    _TestSolution.DefaultChannelProfile = DefaultChannelProfile;
                    _TestSolution.EnableCustomTemperatureElectricReference = IsEnableCustomTemperatureElectricReference;
                    _TestSolution.CommunicationLines = CommunicationLines;
                    _TestSolution.CurrrentUUTTypeModelPrimaryKeyList = CurrrentUUTTypeModelPrimaryKeyList;
                    _TestSolution.SelectedUUTType = SelectedUUTType;
                }
                #endregion

                //进程方案额外信息
                if (IsProcessTestSolution)
                {
                    // Process solutions also store the station list under
                    // ProcessStationInfomation, which is where the constructor reads it from.
                    _TestSolution.ProcessStationInfomation = PressureStationInfomation;
                }

                if (IsThermohygrometerTestSolution)
                {
                    _TestSolution.CommunicationLines = CommunicationLines;
                    _TestSolution.CurrrentUUTTypeModelPrimaryKeyList = CurrrentUUTTypeModelPrimaryKeyList;
                    _TestSolution.SelectedUUTType = SelectedUUTType;

                    // With a collector and a reference device but no default reference sensor
                    // picked, Save shows a message and returns before persisting. Values already
                    // copied to the view above stay there.
                    var tempCollector = TestSolutionAuthorityHelper.GetFirstInterfaceDevice(_TestSolution.TestSolution, typeof(IMultiChannelTemperatureCollector));
                    var firstRefSensor = TestSolutionAuthorityHelper.GetFirstInterfaceDevice(_TestSolution.TestSolution, typeof(ITemperatureReference));

                    //解决测试能力中只有标准铂电阻时，没有选相应配置的问题
                    if (tempCollector != null && firstRefSensor != null && _DefaultTemperatureReferenceDeviceType == DeviceType.TemperatureSensor && string.IsNullOrEmpty(_TestSolution.DefaultReferenceTemperatureSensorID))
                    {
                        ACalMessageBox.ShowResxInfo("LANG_MODULES_TESTSOLUTION_VERIFICATIONREFERENCE", "LANG_MODULES_TESTSOLUTION_CONFIG_REFERENCE_NULLINFO");
                        return;
                    }
                }
                _TestSolution.IsUsingSpecifiedReferences = IsUsingSpecifiedReferences;

                _TestSolution.UsingReferences = UsingReferences;
                _TestSolution.UsingReferenceGroups = UsingReferenceGroups;
                _TestSolution.MeasurementReferenceDeviceID = MeasurementReferenceDeviceID;

                _TestSolution.UsingMeasurementStandardInfos = UsingMeasurementStandardInfos;
                // Both XML strings are rebuilt from the view. LoadConfig then reloads from the
                // catalog, and the three lists are reassigned so they reflect the saved state.
                _TestSolution.SolutionDeviceConfigXML = _TestSolution.BuildConfigXML();
                _TestSolution.ReferenceConfigXML = _TestSolution.BuildReferenceConfigXML();
                _TestSolution.LoadConfig(AllDeviceList);
                SolutionDeviceList = _TestSolution.SolutionDeviceList;
                NonVirtualDeviceList = _TestSolution.NonVirtualDeviceList;
                SolutionConfigs = _TestSolution.GetNotNullSolutionConfigs();
                // The stored subscription record receives both XML strings, the current time and
                // the logged-in user taken from the application's IApp.
                TestSolutionSubScription scription = TestSolutionSubScriptionDAO.GetTestSolutionSubScription(_TestSolution.SubScriptionID);
                if (scription != null)
                {
                    scription.SolutionDeviceConfigXML = _TestSolution.SolutionDeviceConfigXML;
                    scription.ReferenceConfigXML = _TestSolution.ReferenceConfigXML;
                    scription.UpdateDate = DateTime.Now;
                    scription.Operator = "";
                    IApp app = Application.Current as IApp;
                    scription.Operator = app.LoginUser;
                }

                // The dialog closes with true whether saving succeeded or not. A missing record or
                // a failed DAO save only adds an error message first.
                if (scription != null && TestSolutionSubScriptionDAO.Save(scription))
                {
                    RaiseCloseRequest(true);
                }
                else
                {
                    ACalMessageBox.ShowResxError("LANG_COMMON_SAVEFAILED");
                    RaiseCloseRequest(true);
                }
            }
            catch (System.Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        private bool VertifyUSBConfig()
        {
            // Applies only to temperature solutions and only while the tip is hidden. Every USB
            // device needs Vid, Pid and Location. A failure shows the tip and blocks this save,
            // and the next OK passes.
            if (this.IsTemperatureTestSolution && !IsShowBingUSBPortTip)
            {
                var usbDevices = NonVirtualDeviceList.Where(t => t.CurrentCommunicationConfig != null && t.CurrentCommunicationConfig.CommunicationMode == CommunicationMode.USB);
                var ok = usbDevices.All(t => !string.IsNullOrEmpty(t.CurrentCommunicationConfig.Vid) && !string.IsNullOrEmpty(t.CurrentCommunicationConfig.Pid) && !string.IsNullOrEmpty(t.CurrentCommunicationConfig.Location));
                IsShowBingUSBPortTip = !ok;
                return ok;
            }
            return true;
        }

        //自动检测设备通讯
        private void AutoScan()
        {
            // Probes device communication on a background thread in four passes. Directly
            // addressed devices come first, then serial devices across unclaimed ports, then
            // unverified USB devices found by Vid/Pid, then host-to-relay devices. Devices with
            // several candidates go to a confirmation dialog, and the finally block reports the
            // outcome.
            Thread AutoScanThread = new Thread(new ThreadStart(() =>
            {
                var PassDeviceCount = 0;
                var message = new StringBuilder();
                try
                {
                    // Bound properties are set from this background thread, and PassDeviceCount
                    // counts verified devices against NonVirtualDeviceList.Count to decide when to
                    // stop.
                    IsWaittingStatus = true;
                    List<string> PassSerialPortList = new List<string>();
                    var hostToRelayDevices = new List<ConfigurableDevice>();
                    var AutoScanConfirmDeviceList = new ObservableCollection<AutoScanConfirmDevice>();

                    foreach (var d in NonVirtualDeviceList)
                    {
                        // Every device starts unverified and commits its current settings, so an
                        // earlier successful scan does not count in this run.
                        d.CommunicationConfigViewModel.IsVerified = false;
                        d.CommunicationConfigViewModel.SaveConfig();
                        // Serial devices are left for the port-sweeping pass below.
                        if (d.CurrentCommunicationConfig.CommunicationMode == CommunicationMode.SerialPort)
                        {
                            continue;
                        }
                        else if (d.CurrentCommunicationConfig.CommunicationMode == CommunicationMode.ZIGBEE
                            || d.CurrentCommunicationConfig.CommunicationMode == CommunicationMode.USB)
                        {
                            // USB and ZIGBEE devices need Vid and Pid, and USB also needs a
                            // Location. Both IDs must parse as 16-bit hex: "0483" or "0x0483"
                            // gives 1155, while "G1" throws and the device is skipped.
                            if (string.IsNullOrEmpty(d.CurrentCommunicationConfig.Vid)
                                || string.IsNullOrEmpty(d.CurrentCommunicationConfig.Pid))
                                continue;
                            if (string.IsNullOrEmpty(d.CurrentCommunicationConfig.Location)
                                && d.CurrentCommunicationConfig.CommunicationMode == CommunicationMode.USB)
                                continue;
                            try
                            {
                                Convert.ToUInt16(d.CurrentCommunicationConfig.Vid, 16);
                            }
                            catch
                            {
                                continue;
                            }
                            try
                            {
                                Convert.ToUInt16(d.CurrentCommunicationConfig.Pid, 16);
                            }
                            catch
                            {
                                continue;
                            }
                        }
                        else if (d.CurrentCommunicationConfig.CommunicationMode == CommunicationMode.Network)
                        {
                            // Network devices need an address that IPAddress.TryParse accepts and
                            // a port that parses as an int; otherwise they stay unverified.
                            if (string.IsNullOrEmpty(d.CurrentCommunicationConfig.IPAddress)
                                || string.IsNullOrEmpty(d.CurrentCommunicationConfig.Port))
                                continue;
                            System.Net.IPAddress ip;
                            if (!System.Net.IPAddress.TryParse(d.CurrentCommunicationConfig.IPAddress, out ip))
                                continue;
                            int port;
                            if (!int.TryParse(d.CurrentCommunicationConfig.Port, out port))
                                continue;
                        }
                        else if (d.CurrentCommunicationConfig.CommunicationMode == CommunicationMode.HostToRelay)
                        {
                            // Relay devices with a host index below 1 are skipped. The others are
                            // held back until their hosts may have been verified.
                            if (d.CurrentCommunicationConfig.HostDeviceIndex < 1)
                                continue;
                            hostToRelayDevices.Add(d);
                            continue;
                        }
                        else if (d.CurrentCommunicationConfig.CommunicationMode == CommunicationMode.Bluetooth)
                        {
                            // The Bluetooth address must be exactly 12 hex digits once spaces,
                            // colons and hyphens are removed; "AA:BB:CC:DD:EE:FF" becomes
                            // "AABBCCDDEEFF" and matches.
                            Regex regex = new Regex("^[a-fA-F0-9]{12}$");
                            if (!regex.IsMatch(d.CurrentCommunicationConfig.BLEMacAddress.Replace(" ", "").Replace(":", "").Replace("-", "")))
                                continue;
                        }
                        // A device passes when Open succeeds and IsExist confirms it. Retries are
                        // set to 0 during the probe so a missing device fails quickly.
                        try
                        {
                            d.CommInstance.InitializeCommunication(d.CurrentCommunicationConfig);
                            var result = ((IDevice)d.CommInstance).Open();
                            if (((IDevice)d.CommInstance).DeviceCommInstance != null)
                                ((IDevice)d.CommInstance).DeviceCommInstance.RetryCount = 0;
                            if (result && d.CommInstance.IsExist())
                            {
                                d.CommunicationConfigViewModel.IsVerified = true;
                                PassDeviceCount++;
                                if (d.CurrentCommunicationConfig.CommunicationMode == CommunicationMode.SerialPort)
                                {
                                    PassSerialPortList.Add(d.CurrentCommunicationConfig.SerialPort);
                                }
                            }
                            else
                            {
                                continue;
                            }
                        }
                        catch
                        {
                            continue;
                        }
                        finally
                        {
                            // The device is closed and its retry count set back to 2 whatever the
                            // probe's outcome. Errors from closing are ignored.
                            try
                            {
                                ((IDevice)d.CommInstance).Close();
                                if (((IDevice)d.CommInstance).DeviceCommInstance != null)
                                    ((IDevice)d.CommInstance).DeviceCommInstance.RetryCount = 2;
                            }
                            catch { }
                        }
                    }
                    // Returning here still runs the finally block, which reports that every device
                    // connected.
                    if (PassDeviceCount >= NonVirtualDeviceList.Count)
                        return;

                    #region 只有通讯方式为串口的设备还未通过验证,遍历串口 找出串口地址刷新IWarmUpStatus获取：IDeviceConfig.SerialPort值
                    // For each unverified serial device, ports not yet claimed are tried. The
                    // free-port list is recomputed per device because earlier devices may have
                    // claimed ports, and the pass ends when no free port or no unverified device
                    // remains.
                    var ports = System.IO.Ports.SerialPort.GetPortNames();
                    foreach (var d in NonVirtualDeviceList)
                    {
                        List<string> unPassSerialPortList = ports.Where(p => !PassSerialPortList.Contains(p)).ToList();
                        if (unPassSerialPortList == null || unPassSerialPortList.Count == 0)
                            return;
                        if (PassDeviceCount >= NonVirtualDeviceList.Count)
                            return;

                        if (d.CommunicationConfigViewModel.IsVerified)
                        {
                            continue;  //已通过验证的设备
                        }
                        else if (d.CommInstance is Cal2.Device.Interfaces.Temperatures.SolutionDevice.IAdaptiveCommandDevice)
                        {
                            continue;  //测通设备这么搞易导致变送器监测异常
                        }
                        else if (d.CurrentCommunicationConfig.CommunicationMode != CommunicationMode.SerialPort) 
                        {
                            continue;  //非串口设备 
                        }
                        // A device without its own serial parameters takes the saved ones for its
                        // DeviceID. Without any, it is skipped and stays unverified.
                        if (d.CurrentCommunicationConfig.SerialPortConfig == null)
                        {
                            //串口参数为通用参数
                            var userConfig = SerialPortConfig.LoadSerialPortConfig(d.CommInstance.DeviceID);
                            if (userConfig == null)
                            {
                                continue;
                            }
                            d.CurrentCommunicationConfig.SerialPortConfig = userConfig;
                        }

                        #region 迷惑操作:将设备串口通信配置信息复制到独立的临时变量里 新建列表 等待 任务数
                        // One task slot per free port; DeviceScanUnpassSerialPort fills and awaits
                        // them.
                        Task<ConfigurableDevice>[] results = new Task<ConfigurableDevice>[unPassSerialPortList.Count];
                        #endregion
                        #region 遍历设备的未经过通讯验证的串口列表给迷惑操作列表赋值Task
                        // A false return means no port answered for this device, which adds a
                        // communication-failure line to the final message.
                        if (!DeviceScanUnpassSerialPort(d, unPassSerialPortList, results, ref PassDeviceCount, ref PassSerialPortList, ref AutoScanConfirmDeviceList))
                        {
                            message.AppendLine(string.Format("{0}{1}", d.CommunicationConfigViewModel.DeviceNameWithSequenceNumber, LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_COMMUNICATIONFAILURE")));
                        }

                        #endregion
                    }
                    #endregion

                    if (PassDeviceCount >= NonVirtualDeviceList.Count)
                        return;


                    #region 与通过中转设备的验证

                    // Unverified USB devices are looked for by Vid and Pid. Each match becomes a
                    // ScanUSBDevice whose IDs are four hex digits, so VID 1155 becomes "0483".
                    NonVirtualDeviceList.ForEach(d =>
                    {
                        if (!d.CommunicationConfigViewModel.IsVerified && d.CurrentCommunicationConfig.CommunicationMode == CommunicationMode.USB)
                        {
                           
                            List<DeviceProperties> devices = new List<DeviceProperties>();
                            try
                            {
                                USBDevice.Find(Convert.ToInt32(d.CurrentCommunicationConfig.Vid, 16), Convert.ToInt32(d.CurrentCommunicationConfig.Pid, 16), ref devices);
                                ObservableCollection<ScanUSBDevice> ScanedDeviceList = new ObservableCollection<ScanUSBDevice>();
                                devices.ForEach(s =>
                                {
                                    ScanedDeviceList.Add(new ScanUSBDevice()
                                    {
                                        DeviceInfo = d,
                                        CommConfig = new CommunicationConfiguration
                                        {
                                            CommunicationMode = CommunicationMode.USB,
                                            Vid = s.VID.ToString("X4"),
                                            Pid = s.PID.ToString("X4"),
                                            Location = s.DeviceLocation,
                                        }
                                    });
                                });

                                #region  迷惑操作:重复打开 获取设备的实时SN
                                // The local named pid holds the parsed Vid text and vid holds the
                                // Pid text, so UsbCommSettings receives Vid first and Pid second.
                                // Each search runs through delegate BeginInvoke.
                                List<IAsyncResult> results = new List<IAsyncResult>();
                                List<CommSettings> tempCommsettingList = new List<CommSettings>();
                                for (int i = 0; i < ScanedDeviceList.Count; i++)
                                {
                                    var scanUSBDevice = ScanedDeviceList[i];
                                    if (string.IsNullOrWhiteSpace(scanUSBDevice.DeviceSN))
                                    {
                                        CommSettings settings = null;
                                        ushort pid;
                                        ushort.TryParse(scanUSBDevice.CommConfig.Vid, System.Globalization.NumberStyles.AllowHexSpecifier, System.Globalization.CultureInfo.InvariantCulture, out pid);
                                        ushort vid;
                                        ushort.TryParse(scanUSBDevice.CommConfig.Pid, System.Globalization.NumberStyles.AllowHexSpecifier, System.Globalization.CultureInfo.InvariantCulture, out vid);
                                        settings = new UsbCommSettings(pid, vid, scanUSBDevice.CommConfig.Location);
                                        tempCommsettingList.Add(settings);
                                        FindUsablePort search = new FindUsablePort(ScanedDeviceList[i], tempCommsettingList[i]);
                                        Action s = search.Find;
                                        IAsyncResult result = s.BeginInvoke(null, null);
                                        results.Add(result);
                                    }
                                }
                                // Polls every 50 ms until every started search reports
                                // IsCompleted, blocking this background thread meanwhile.
                                while (true)
                                {
                                    Thread.Sleep(50);
                                    int count = 0;
                                    foreach (var result in results)
                                    {
                                        if (result.IsCompleted)
                                            count++;
                                    }
                                    if (count == results.Count)
                                        break;
                                }

                                #endregion
                                // With several matches, each serial number keys a candidate config
                                // for the confirmation dialog. A match without a serial number is
                                // saved directly and the confirmation item is dropped. A single
                                // match is saved only when its Model is non-empty.
                                if (ScanedDeviceList.Count() > 1)
                                {
                                    bool ok = true;
                                    AutoScanConfirmDevice AutoScanConfirmItem = new AutoScanConfirmDevice(d.DeviceNameWithSequenceNumber, new ObservableCollection<string>(), string.Empty, d.LogoPicture, new Dictionary<string, CommunicationConfiguration>());
                                    foreach (var t in ScanedDeviceList)
                                    {
                                        if (string.IsNullOrEmpty(t.DeviceSN))
                                        {
                                            ok = false;
                                            PassDeviceCount = this.SaveDeviceConfig(d, PassDeviceCount, PassSerialPortList, t.CommConfig); break;
                                        }
                                        else
                                        {
                                            AutoScanConfirmItem.SNList.Add(t.DeviceSN);
                                            AutoScanConfirmItem.ConfigList.Add(t.DeviceSN, t.CommConfig);
                                        }
                                    }
                                    if (ok)
                                        AutoScanConfirmDeviceList.Add(AutoScanConfirmItem);
                                }
                                else
                                {
                                    var dev = ScanedDeviceList.FirstOrDefault();
                                    if (dev != null && !string.IsNullOrEmpty(dev.Model))
                                    {
                                        PassDeviceCount = this.SaveDeviceConfig(d, PassDeviceCount, PassSerialPortList, dev.CommConfig);
                                    }
                                    else
                                        message.AppendLine(string.Format("{0}{1}", d.CommunicationConfigViewModel.DeviceNameWithSequenceNumber, LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_COMMUNICATIONFAILURE")));
                                }
                            }
                            catch
                            {
                                //非常规错误
                            }
                        }
                    });
                    #endregion

                    #region 只剩转发设备未通过验证的情况经过通讯验证
                    // A relay device is probed only when its host device passed. The host is
                    // initialised and opened first, then becomes the device's HostDevice before
                    // the device itself is opened.
                    foreach (var d in hostToRelayDevices)
                    {
                        if (
                          !d.CommunicationConfigViewModel.SelectedHostToRelayDevice.CommunicationConfigViewModel.IsVerified)
                        {
                            continue;
                        }
                        else
                        {
                            try
                            {
                               d.CommunicationConfigViewModel.SelectedHostToRelayDevice.CommInstance.InitializeCommunication(d.CommunicationConfigViewModel.SelectedHostToRelayDevice.CurrentCommunicationConfig);
                               ((IDevice)d.CommunicationConfigViewModel.SelectedHostToRelayDevice.CommInstance).Open();
                                d.CommInstance.HostDevice = d.CommunicationConfigViewModel.SelectedHostToRelayDevice.CommInstance;
                                d.CommInstance.InitializeCommunication(d.CurrentCommunicationConfig);
                                ((IDevice)d.CommInstance).Open();
                                if (d.CommInstance.IsExist())
                                {
                                    d.CommunicationConfigViewModel.IsVerified = true;
                                    PassDeviceCount++;
                                }
                                else
                                { continue; }

                            }
                            catch
                            {
                                continue;
                            }
                            finally
                            {
                                try
                                {
                                    ((IDevice)d.CommInstance).Close();
                                }
                                catch { }
                            }
                        }
                    }
                    #endregion

                    #region 最终判断选择的设备情况
                    // The confirmation dialog runs on the UI thread. Accepting saves each device's
                    // selected config; declining adds a failure line per device.
                    DispatcherInvoke(() =>
                    {
                        if (AutoScanConfirmDeviceList.Count > 0)
                        {
                            ConfirmDeviceCommViewModel vm = new ConfirmDeviceCommViewModel(AutoScanConfirmDeviceList);
                            bool? result = _uiVisualizer.ShowDialog("Cal2UI_Confirm_DeviceComm_VIEW", vm);
                            if (result ?? false)
                            {
                                try
                                {
                                    AutoScanConfirmDeviceList.ForEach(d =>
                                    {
                                        // Devices are matched by DeviceNameWithSequenceNumber,
                                        // taking the last match in the list.
                                        var matchedDevice = NonVirtualDeviceList.Where(s => d.DeviceNameWithSequenceNumber == s.DeviceNameWithSequenceNumber).LastOrDefault();
                                        PassDeviceCount = this.SaveDeviceConfig(matchedDevice, PassDeviceCount, PassSerialPortList, d.SelectedConf);
                                    });
                                }
                                catch (Exception) { }
                            }
                            else
                            {
                                AutoScanConfirmDeviceList.ForEach(d =>
                                {
                                    message.AppendLine(string.Format("{0}{1}", d.DeviceNameWithSequenceNumber, LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_COMMUNICATIONFAILURE")));
                                });
                            }
                        }
                    });
                    #endregion
                }
                finally
                {
                    IsShowBingUSBPortTip = false;
                    // USB devices get a fresh driver-status check after the scan, whatever the
                    // outcome.
                    foreach (var d in NonVirtualDeviceList)
                    {
                        if (d == null || d.CurrentCommunicationConfig.CommunicationMode != CommunicationMode.USB)
                            continue;
                        d.DetectDriverStatus();
                    }
                    IsWaittingStatus = false;
                    // Any shortfall appends a check-config hint after the failure lines, for
                    // example 3 of 4 devices passing. When all devices pass, the message is
                    // replaced by the all-connected text alone.
                    if (PassDeviceCount < NonVirtualDeviceList.Count)
                    {
                        message.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_CHECKCOMMCONFIG"));
                    }
                    else
                    {
                        message = new StringBuilder();
                        message.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_ALLDEVICECONNECTED"));
                    }
                    DispatcherInvoke(() =>
                    {
                        ACalMessageBox.ShowInfo(message.ToString());
                    });
                }
            }));
            // A background thread does not keep the process alive, so an unfinished scan ends with
            // the application.
            AutoScanThread.IsBackground = true;
            AutoScanThread.Start();
        }

        /// <summary>
        /// 对设备遍历串口进行扫描( 串口参数 复制到新的变量里 )
        /// </summary>
        private bool DeviceScanUnpassSerialPort(ConfigurableDevice device, List<string> unPassSerialPortList, Task<ConfigurableDevice>[] results, ref int passDeviceCount, ref List<string> passSerialPortList, ref ObservableCollection<AutoScanConfirmDevice> AutoScanConfirmDeviceList)
        {
            #region 遍历未经过通讯验证的串口列表给迷惑操作列表赋值Task
            // Probes one device on every free port in parallel. Each port gets a clone with a
            // fresh comm instance built from AssemblyEntry, so the tasks do not share one
            // connection. Several hits need serial numbers, one hit is saved, and no hit returns
            // false.
            for (var i = 0; i < unPassSerialPortList.Count(); i++)
            {
                string port = unPassSerialPortList[i];
                ConfigurableDevice tempDevice = device.Clone() as ConfigurableDevice;
                var type = TypeLoader.GetTypeWithCache(tempDevice.AssemblyEntry);
                tempDevice.CommInstance = Activator.CreateInstance(type) as ISolutionDevice;
                tempDevice.CurrentCommunicationConfig.SerialPort = port;
                //线程打印 扫描串口结果
                results[i] = Task.Factory.StartNew(() =>
                    {
                        try
                        {
                            tempDevice.CommInstance.InitializeCommunication(tempDevice.CurrentCommunicationConfig);
                            Debug.WriteLine(string.Format("{0}对{1}口进行打开，设备地址为{2},第{3}个串口已打开", tempDevice.BindingDeviceName, tempDevice.CurrentCommunicationConfig.BindingConfigInfo, tempDevice.CurrentCommunicationConfig.DeviceAddress, i));
                            try
                            {
                                ((IDevice)tempDevice.CommInstance).Open();
                            }
                            catch (Exception) { }
                            Debug.WriteLine(string.Format("{0}对{1}口进行验证，设备地址为{2},第{3}个串口已打开", tempDevice.BindingDeviceName, tempDevice.CurrentCommunicationConfig.BindingConfigInfo, tempDevice.CurrentCommunicationConfig.DeviceAddress, i));
                            try
                            {
                                string sn = string.Empty;
                                if (tempDevice.CommInstance.IsExist())
                                {
                                    Debug.WriteLine(string.Format("{0}对{1}口验证成功，设备地址为{2},第{3}个串口已打开", tempDevice.BindingDeviceName, tempDevice.CurrentCommunicationConfig.BindingConfigInfo, tempDevice.CurrentCommunicationConfig.DeviceAddress, i));
                                    Debug.WriteLine(string.Format("{0}对{1}口状态:{2}", tempDevice.BindingDeviceName, tempDevice.CurrentCommunicationConfig.BindingConfigInfo, ((IDevice)tempDevice.CommInstance).Online));
                                    tempDevice.CommunicationConfigViewModel.IsVerified = true;//此处配置设备即可标测通成功
                                }
                            }
                            catch (Exception) { }

                        }
                        finally
                        {
                            try
                            {
                                Debug.WriteLine(string.Format("{0}对{1}口进行关闭，设备地址为{2},第{3}个串口已打开,通讯验证成功状态:{4}", tempDevice.BindingDeviceName, tempDevice.CurrentCommunicationConfig.BindingConfigInfo, tempDevice.CurrentCommunicationConfig.DeviceAddress, i, tempDevice.CommunicationConfigViewModel.IsVerified));
                                ((IDevice)tempDevice.CommInstance).Close();
                            }
                            catch
                            {
                            }
                        }
                        return tempDevice;
                    });
            }
            #endregion
            Task[] tasks = results;
            // Blocks until every port probe finishes. Each task returns its cloned device, whose
            // IsVerified marks success.
            Task.WaitAll(tasks);
            var succedDevices = results.Where(t => t.Result.CommunicationConfigViewModel.IsVerified);

            // Each hit is reopened to read its serial number. One hit without a serial number is
            // saved directly and ends the loop, skipping confirmation. Otherwise the SN-keyed
            // configs go to the confirmation list and the method returns true.
            if (succedDevices.Count() > 1)
            {
                bool ok = true;
                AutoScanConfirmDevice AutoScanConfirmItem = new AutoScanConfirmDevice(device.DeviceNameWithSequenceNumber, new ObservableCollection<string>(), string.Empty, device.LogoPicture, new Dictionary<string, CommunicationConfiguration>());
                foreach (var t in succedDevices)
                {
                    string sn = null;
                    try
                    {
                        ((IDevice)t.Result.CommInstance).Open();
                        sn = ((IDevice)t.Result.CommInstance).DeviceCommInstance.GetSN();
                    }
                    catch { }
                    finally
                    {
                        try
                        {
                            ((IDevice)t.Result.CommInstance).Close();
                        }
                        catch { }
                    }
                    if (string.IsNullOrEmpty(sn))
                    {
                        ok = false;
                        passDeviceCount = this.SaveDeviceConfig(device, passDeviceCount, passSerialPortList, t.Result.CurrentCommunicationConfig); break;
                    }
                    else
                    {
                        AutoScanConfirmItem.SNList.Add(sn);
                        AutoScanConfirmItem.ConfigList.Add(sn, t.Result.CurrentCommunicationConfig);
                    }
                }
                if (ok)
                    AutoScanConfirmDeviceList.Add(AutoScanConfirmItem);
                return true;
            }
            else
            {
                var selectDevice = succedDevices.FirstOrDefault();
                if (selectDevice != null)
                {
                    passDeviceCount = this.SaveDeviceConfig(device, passDeviceCount, passSerialPortList, selectDevice.Result.CurrentCommunicationConfig);
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Applies a found config to the device and returns the incremented pass count, which
        /// callers assign back. For USB the hex IDs get a "0x" prefix, so "0483" is stored as
        /// "0x0483". A new communication view replaces the old one, reusing its
        /// HostToRelayDeviceList, and is marked verified.
        /// </summary>
        private int SaveDeviceConfig(ConfigurableDevice device, int passDeviceCount, List<string> passSerialPortList, CommunicationConfiguration config)
        {
            if (device.CurrentCommunicationConfig.CommunicationMode == CommunicationMode.USB)
            {
                config.Vid = "0x" + config.Vid;
                config.Pid = "0x" + config.Pid;
            }
            device.CurrentCommunicationConfig = config;
            device.CommunicationConfigViewModel = new CommunicationConfigurationViewModel(device, device.CommunicationConfigViewModel.HostToRelayDeviceList);
            device.CommunicationConfigViewModel.IsVerified = true;
            passDeviceCount++;
            // A serial port is recorded as claimed only once, so later devices skip it.
            if (device.CurrentCommunicationConfig.CommunicationMode == CommunicationMode.SerialPort && !passSerialPortList.Any(t => t.Equals(device.CurrentCommunicationConfig.SerialPort)))
                passSerialPortList.Add(device.CurrentCommunicationConfig.SerialPort);
            return passDeviceCount;
        }

        //扫描设备
        private ConfigurableDevice ScanConfigurableDevice(ConfigurableDevice device, string port)
        {
            try
            {
                var type = TypeLoader.GetTypeWithCache(device.AssemblyEntry);
                device.CommInstance = Activator.CreateInstance(type) as ISolutionDevice;
                device.CurrentCommunicationConfig.SerialPort = port;
                device.CommInstance.InitializeCommunication(device.CurrentCommunicationConfig);
                ((IDevice)device.CommInstance).Open();
                ((IDevice)device.CommInstance).DeviceCommInstance.RetryCount = 0;
                if (device.CommInstance.IsExist())
                {
                    device.CommunicationConfigViewModel.IsVerified = true;
                }

            }
            finally
            {
                try
                {
                    ((IDevice)device.CommInstance).Close();
                    ((IDevice)device.CommInstance).DeviceCommInstance.RetryCount = 2;
                }
                catch
                {
                }
            }
            return device;
        }
        public void EditTempChannelConfig()
        {
            // Loads the channel-settings view model by assembly and type name through reflection,
            // passing the edited view. Nothing happens if the type cannot be created.
            var obj = System.Reflection.Assembly.Load("Cal2.Wpf.Modules.TemperatureCalBase").CreateInstance("Cal2.Wpf.Modules.TemperatureCalBase.ViewModels.TemperatureMulitFunctionChannelSettingViewModel",
            true, System.Reflection.BindingFlags.Default, null, new object[] { _TestSolution }, null, null);
            if (obj != null)
            {
                bool? result = false;
                try
                {
                    result = _uiVisualizer.ShowDialog("Cal2.Wpf.Modules.TemperatureCalBase.Views.TemperatureMulitFunctionChannelSettingView", obj, MyViewWindow);
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
                // The dialog writes into the view, so on OK the default channel profile is read
                // back from it.
                if (result.HasValue && result.Value)
                {
                    DefaultChannelProfile = this._TestSolution.DefaultChannelProfile;
                }
            }
        }

        private void SelectDefaultReferenceTemperatureSensor()
        {
            // The info text includes graduation only when the default reference counts as a
            // temperature sensor. The chosen device ID is written straight to the view, without
            // waiting for Save.
            TemperatureReferenceBrowserViewModel vm = new TemperatureReferenceBrowserViewModel("温度标准器", new List<DeviceType>() { DeviceType.TemperatureSensor, DeviceType.DewpointMeter, DeviceType.Thermometer, DeviceType.ThermohygroBox }, false);
            var result = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_Modules_ReferenceTemperatureSensorBrowserView", vm, "Cal2UINewTemperatureCalTaskView", MyViewWindow);

            if (result.HasValue && result.Value)
            {
                var dvc = LabDeviceDAO.GetLabDeviceByDeviceID(vm.SelectedLabDevice.DeviceID);
                if (_DefaultTemperatureReferenceDeviceType == DeviceType.TemperatureSensor)
                    DefaultReferenceTemperatureSensorInfo = dvc.DeviceName + "/" + dvc.TempSensorGraduation + "/" + dvc.DeviceNo;
                else
                    DefaultReferenceTemperatureSensorInfo = dvc.DeviceName + "/" + dvc.DeviceNo;
                _TestSolution.DefaultReferenceTemperatureSensorID = vm.SelectedLabDevice.DeviceID;
            }
        }
        private void SelectTemperatureEReference()
        {
            // The browser lists multimeters and collectors under the title taken from the
            // solution's device. The chosen ID is written straight to the view.
            TemperatureReferenceBrowserViewModel vm = new TemperatureReferenceBrowserViewModel(_TemperatureElectricReferenceTitle, new List<DeviceType>() { DeviceType.Multimeter, DeviceType.ParallelCollecter, DeviceType.MultiChannelTemperatureCollector }, false);
            var result = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_Modules_ReferenceTemperatureSensorBrowserView", vm, "Cal2UINewTemperatureCalTaskView", MyViewWindow);
            if (result.HasValue && result.Value)
            {
                var dvc = LabDeviceDAO.GetLabDeviceByDeviceID(vm.SelectedLabDevice.DeviceID);
                TemperatureElectricReferenceInfo = dvc.DeviceName + "/" + dvc.DeviceNo;
                _TestSolution.TemperatureElectricReferenceID = vm.SelectedLabDevice.DeviceID;
            }
        }
        private void SelectCoolendReferenceTemperatureSensor()
        {
            // The chosen reference's ID goes into CoolendProfile, which Save assigns to the view
            // for temperature solutions.
            TemperatureReferenceBrowserViewModel vm = new TemperatureReferenceBrowserViewModel((Temperature)null, true, false);
            var result = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_Modules_ReferenceTemperatureSensorBrowserView", vm, "Cal2UINewTemperatureCalTaskView", MyViewWindow);
            if (result.HasValue && result.Value)
            {
                var dvc = LabDeviceDAO.GetLabDeviceByDeviceID(vm.SelectedLabDevice.DeviceID);
                CoolendReferenceTemperatureSensorInfo = dvc.DeviceName + "/" + dvc.TempSensorGraduation + "/" + vm.SelectedLabDevice.DeviceNo;
                CoolendProfile.ReferenceTemperatureSensorID = vm.SelectedLabDevice.DeviceID;
            }
        }

        private void DataAcquisitionRateChanged()
        {
            // Creates a profile when none exists, then copies the chosen rate's EnableSoftFilter
            // into the profile, so the filter follows the rate.
            if (DataCollectProfile == null)
                DataCollectProfile = new SolutionDataCollectProfile();
            DataCollectProfile.EnableSoftFilter = DataCollectProfile.Rate.EnableSoftFilter;
        }

        private void ReadTemperatureFieldRange()
        {
            // Returns when the communication settings are invalid, otherwise commits them before
            // connecting. A relay device gets its host's instance before initialising.
            if (!TemperatureFieldDevice.CommunicationConfigViewModel.ValidCommunicationConfig(true))
                return;
            TemperatureFieldDevice.CommunicationConfigViewModel.SaveConfig();
            try
            {
                if (TemperatureFieldDevice.CommunicationConfigViewModel.SelectedCommunicationMode == CommunicationMode.HostToRelay && TemperatureFieldDevice.CommunicationConfigViewModel.SelectedHostToRelayDevice != null)
                    TemperatureFieldDevice.CommInstance.HostDevice = TemperatureFieldDevice.CommunicationConfigViewModel.SelectedHostToRelayDevice.CommInstance;
                TemperatureFieldDevice.CommInstance.InitializeCommunication(TemperatureFieldDevice.CurrentCommunicationConfig);
                ((IDevice)TemperatureFieldDevice.CommInstance).Open();
                // Probes with no retries and reads the rated range only when the device answers.
                // Failures and exceptions show the same verify-failed message, and the finally
                // block closes the device and restores two retries.
                if (((IDevice)TemperatureFieldDevice.CommInstance).DeviceCommInstance != null)
                    ((IDevice)TemperatureFieldDevice.CommInstance).DeviceCommInstance.RetryCount = 0;
                if (TemperatureFieldDevice.CommInstance.IsExist())
                {
                    var tc = TemperatureFieldDevice.CommInstance as ITemperatureField;
                    TemperatureFieldRange = tc.GetTemperatureFieldRatedRange();
                }
                else
                {
                    Cal2.Wpf.ModuleBase.ACalMessageBox.ShowResxInfo("LANG_MODULES_TESTSOLUTION_VERIFICATIONDEVICE", "LANG_MODULES_TESTSOLUTION_VERIFYFAILED");
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                Cal2.Wpf.ModuleBase.ACalMessageBox.ShowResxInfo("LANG_MODULES_TESTSOLUTION_VERIFICATIONDEVICE", "LANG_MODULES_TESTSOLUTION_VERIFYFAILED");
            }
            finally
            {
                try
                {
                    ((IDevice)TemperatureFieldDevice.CommInstance).Close();
                    if (((IDevice)TemperatureFieldDevice.CommInstance).DeviceCommInstance != null)
                        ((IDevice)TemperatureFieldDevice.CommInstance).DeviceCommInstance.RetryCount = 2;
                }
                catch
                {
                }
            }
        }

        private void CanSupplyBlowdown()
        {
            // Starts false and turns true for the first non-virtual device that is both a pressure
            // controller and a blowdown device, and only while the global setting shows blowdown.
            SupplyBlowdown = false;
            if (NonVirtualDeviceList != null && NonVirtualDeviceList.Count > 0)
            {
                foreach (var device in NonVirtualDeviceList)
                {
                    if (!device.CommInstance.IsVirtualed &&
                        device.CommInstance is IPressureController
                        && device.CommInstance is IPressureBlowdown
                        && GlobalParam.Instance.IsShowSupplyBlowdownConfig)
                    {
                        SupplyBlowdown = true;
                        break;
                    }
                }
            }
        }

        private void GetSlewrateRange()
        {
            // Runs in a started Task, so the command returns at once while ShowLoading is on. The
            // range is reset to Empty first, so a failed read leaves no stale range.
            Task task = new Task(() =>
            {
                ShowLoading = true;
                var device = NonVirtualDeviceList.Where(t => (t.CommInstance is IPressureController)).FirstOrDefault();
                try
                {
                    ControllerSlewRateRange = PressureRange.Empty;
                    if (device != null && (
                                           (device.CommInstance as IDevice).Open())
                        )
                    {
                        if (PressureControlRateProfile != null)
                        {
                            // The range is read only when a control-rate profile exists. An Empty
                            // range shows the verify-failed message; either way the value text is
                            // recomputed.
                            PressureRange pr = (device.CommInstance as IPressureController).GetSlewrateRange(); 
                            if (pr != PressureRange.Empty)
                                ControllerSlewRateRange = pr;
                            else
                            {
                                //遇到不支持此功能的设备给出提示信息
                                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_VERIFYFAILED"));
                            }

                        }
                        (device.CommInstance as IDevice).Close();

                    }
                    ControllerSlewRateValueChanged();
                }
                catch
                {
                    //设备不支持此功能
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_VERIFYFAILED"));
                }
                finally
                {
                    ShowLoading = false;
                }
            });
            task.Start();
        }

        private void ControllerSlewRateValueChanged()
        {
            ControllerSlewRateValueStr = "";
            // Turns the percent into a pressure within the range, rounds it to 2 decimals with
            // Round45 and appends the unit. A NewSlewRatePercent of 25 is passed as 0.25. An empty
            // range leaves the text empty.
            if (this.ControllerSlewRateRange != null && !ControllerSlewRateRange.IsEmpty())
            {
                ControllerSlewRateValueStr = String.Format("{0}{1}", DecimalDigitsRound.Round45(ControllerSlewRateRange.GetPressureByPercent(PressureControlRateProfile.NewSlewRatePercent / 100d).P, 2), ControllerSlewRateRange.Unit);
            }
        }

        private void PrintChannelLabel()
        {
            // Works only for the collector with the hard-coded ID that supports channel profiles
            // and has valid communication settings. Those settings are committed and applied
            // before the maker check.
            var collector = TestSolutionAuthorityHelper.GetFirstInterfaceDevice(_TestSolution.TestSolution, new Type[] { typeof(IMultiChannelTemperatureCollector) }, typeof(ISetDataAcquisitionChannelProfile));
            if (collector != null && collector.ID == "F5D6FF4BF0A94E55851B8A8C1499EA30"
                && collector.CommInstance != null && collector.CommInstance is IGetDataAcquisitionChannelProfile
                && collector.CommunicationConfigViewModel.ValidCommunicationConfig(true))
            {
                collector.CommunicationConfigViewModel.SaveConfig();
                collector.CommInstance.InitializeCommunication(collector.CurrentCommunicationConfig);
                if (!MakerProvider.MakerInstance.MakerType.IsValid())
                    return;
                PrintChannelLabelViewModel vm = new PrintChannelLabelViewModel(collector);
                var result = _uiVisualizer.ShowDialog("Cal2UI_TestSolutions_PrintChannelLabelView", vm, MyViewWindow);
                if (result.HasValue && result.Value)
                {

                }
            }
        }

        private void SelectThermohygrometerReferences()
        {
            // The chosen dew-point reference's ID is written straight to the view, and its name
            // and number become the displayed text.
            TemperatureReferenceBrowserViewModel vm = new TemperatureReferenceBrowserViewModel("湿度标准器", new List<DeviceType>() { DeviceType.DewpointMeter, DeviceType.Thermometer, DeviceType.ThermohygroBox }, false);
            var result = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_Modules_ReferenceTemperatureSensorBrowserView", vm, "Cal2UINewTemperatureCalTaskView", MyViewWindow);
            if (result.HasValue && result.Value)
            {
                var dvc = LabDeviceDAO.GetLabDeviceByDeviceID(vm.SelectedLabDevice.DeviceID);
                DefaultReferenceDewPointMeter = dvc.DeviceName + "/" + dvc.DeviceNo;
                _TestSolution.DefaultReferenceDewPointMeterID = vm.SelectedLabDevice.DeviceID;
            }
        }

        private void SettingCommLinesNumber()
        {
            // The dialog is given the current lines. On OK the property is replaced with the
            // dialog's list.
            CommunicationLineManagementViewModel vm = new CommunicationLineManagementViewModel(CommunicationLines);
            bool? result = _uiVisualizer.ShowDialog(vm.View, vm, this);
            if (result ?? false)
            {
                this.CommunicationLines = vm.CommunicationLineList;
            }
        }

        private void SettingDevicesMode()
        {
            // On OK only the rows marked IsSelected keep their primary keys, and the dialog's UUT
            // type becomes the selection.
            CommunicableDeviceConfigurationViewModel vm = new CommunicableDeviceConfigurationViewModel(CurrrentUUTTypeModelPrimaryKeyList, UUTTypeList, SelectedUUTType);
            bool? result = _uiVisualizer.ShowDialog(vm.View, vm, this);
            if (result ?? false)
            {
                this.CurrrentUUTTypeModelPrimaryKeyList = vm.CommunicableDUTDeviceList.Where(t => t.IsSelected).Select(t => t.PrimaryKey).ToList();
                this.SelectedUUTType = vm.SelectedUUTType;
            }
        }
        public void PressureStationInfoConfig()
        {
            // On OK the station list is replaced and StationNumber recounted. For example, 5
            // stations with 3 enabled give 3.
            PressureStationInfoSettingViewModel mode = new PressureStationInfoSettingViewModel(PressureStationInfomation);
            bool? result = _uiVisualizer.ShowDialog("Cal2UI_PressureStationInfoSettingView", mode, MyViewWindow);
            if (result ?? false)
            {
                PressureStationInfomation = mode.StationList;
                StationNumber = mode.StationList.Where(station => station.IsEnable).Count();
            }
        }
        #endregion
    }
}
