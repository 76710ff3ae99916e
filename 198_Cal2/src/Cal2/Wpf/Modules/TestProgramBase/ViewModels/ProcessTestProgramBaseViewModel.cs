/*
 * Holds the bindable state of a process-calibration test-program window: the station list, the
 * automatic reader view models, dropdown source lists for UUT details, window-command visibility
 * flags and the commands the view binds to. Most properties are plain getter/SetPropertyValue
 * pairs that raise change notification. A group of window-command flags also call
 * SaveWindowCommandSettings when SetPropertyValue reports a change, and the save-as-found/as-left
 * flags refuse new values while IsCalibratingStatus() is true. The Can* properties compute command
 * availability on every read from TestProgramStations and AutoReaderVmList. Subclasses supply
 * CreateUUTTestPanel and AddUUTPanel to build the per-UUT panels, and they see the protected
 * calibration thread fields.
 */
using Cal2.Device.Base;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Selbera.Domain;
using PhysicalQuantity = Cal2.MetrologyBase.PhysicalQuantity;
using Unit = Selbera.Domain.Unit;

namespace Cal2.Wpf.Modules.TestProgramBase.ViewModels
{
    public abstract partial class ProcessTestProgramBaseViewModel : Cal2.DomainModel.TestConfiguration.TestProgram.TestProgramViewModelBase
    {
        private bool _IsHasMultiChannelDevice;

        /// <summary>
        /// 台体是否需要多路通道切换设备
        /// </summary>
        public bool IsHasMultiChannelDevice
        {
            get { return _IsHasMultiChannelDevice; }
            // Passing the property through an expression lambda keeps the notified name tied to
            // the real property, so a rename cannot leave a stale string; most setters below
            // follow this pattern.
            set { SetPropertyValue(ref _IsHasMultiChannelDevice, value, () => IsHasMultiChannelDevice); }
        }

        private bool _IsHasMultiSourceDevices;

        /// <summary>
        /// 台体是否需要多路供源设备
        /// </summary>
        public bool IsHasMultiSourceDevices
        {
            get { return _IsHasMultiSourceDevices; }
            set { SetPropertyValue(ref _IsHasMultiSourceDevices, value, () => IsHasMultiSourceDevices); }
        }

        private bool _IsShowSearchOrderInfo;

        /// <summary>
        /// Plain notifying flag: unlike the window-command flags further down, changing it does not
        /// call SaveWindowCommandSettings.
        /// </summary>
        public bool IsShowSearchOrderInfo
        {
            get { return _IsShowSearchOrderInfo; }
            set { SetPropertyValue(ref _IsShowSearchOrderInfo, value, () => IsShowSearchOrderInfo); }
        }
        #region 自动化校准
        /// <summary>
        /// Thread handle for starting station calibration; only declared here, so its lifetime and
        /// join/abort rules belong to the code that assigns it.
        /// </summary>
        private Thread _startStationCalThread;

        private bool _IsStationsInitialized;

        /// <summary>
        /// Flag the view can bind to for whether the stations have been set up; its setter does
        /// nothing beyond storing and notifying.
        /// </summary>
        public bool IsStationsInitialized
        {
            get { return _IsStationsInitialized; }
            set { SetPropertyValue(ref _IsStationsInitialized, value, () => IsStationsInitialized); }
        }

        /// <summary>
        /// The collection carries an event subscription, so the setter moves the
        /// AutoReaderVmList_CollectionChanged handler from the old collection to the new one
        /// instead of only swapping the reference.
        /// </summary>
        public ObservableCollection<AutoReaderViewModel> AutoReaderVmList
        {
            get { return _AutoReaderVmList; }
            set
            {
                // The handler is detached before the field is overwritten, because afterwards the
                // old instance is no longer reachable from here and would keep calling back into
                // this view model.
                if (_AutoReaderVmList != null)
                {
                    // Any exception from detaching is swallowed, so a failure on the old
                    // collection cannot stop the new collection from being assigned.
                    try
                    {
                        _AutoReaderVmList.CollectionChanged -= AutoReaderVmList_CollectionChanged;
                    }
                    catch { }
                }

                // The handler is attached only when SetPropertyValue returns true, so the same
                // subscription is not added twice for a value that is not taken.
                if (SetPropertyValue(ref _AutoReaderVmList, value, () => AutoReaderVmList))
                {
                    value.CollectionChanged += AutoReaderVmList_CollectionChanged;
                }
            }
        }

        /// <summary>
        /// Nullable so the bound date control can show an empty selection; null means no start date
        /// has been picked.
        /// </summary>
        private DateTime? _CalDateStartSelect;

        /// <summary>
        /// 校准日期_绑定日期控件,开始时间
        /// </summary>
        public DateTime? CalDateStartSelect
        {
            get { return _CalDateStartSelect; }
            set { SetPropertyValue(ref _CalDateStartSelect, value, () => CalDateStartSelect); }
        }

        /// <summary>
        /// Bound visibility switch for the business type area; stored and notified only, with
        /// nothing persisted.
        /// </summary>
        public bool BizTypeVisibility
        {
            get { return _BizTypeVisibility; }
            set { SetPropertyValue(ref _BizTypeVisibility, value, () => BizTypeVisibility); }
        }

        private ObservableCollection<BusinessType> _BusinessTypeList;
        /// <summary>
        /// 业务类型
        /// </summary>
        public ObservableCollection<BusinessType> BusinessTypeList
        {
            get { return _BusinessTypeList; }
            set { SetPropertyValue(ref _BusinessTypeList, value, () => BusinessTypeList); }
        }

        /// <summary>
        /// 窗口是否显示业务类型
        /// </summary>
        public bool IsShowBusinessType
        {
            get { return _IsShowBusinessType; }
            set
            {
                // Settings are written only when SetPropertyValue returns true, so binding the
                // same value back does not write settings again. IsShowCalDate, IsShowVerifier,
                // IsShowAuditor, IsShowWindowCommandEnvironmentInfo, IsShowWindowCommandCalPlace
                // and IsShowBizType follow the same rule.
                if (SetPropertyValue(ref _IsShowBusinessType, value, () => IsShowBusinessType))
                    SaveWindowCommandSettings();
            }
        }

        /// <summary>
        /// 工作站是否可以设置【业务类型】
        /// </summary>
        public bool CanSetBizType
        {
            get { return _CanSetBizType; }
            set { SetPropertyValue(ref _CanSetBizType, value, () => CanSetBizType); }
        }

        /// <summary>
        /// Source list for the operator selector; replacing the collection notifies the view, while
        /// Add/Remove on it notify through ObservableCollection itself.
        /// </summary>
        private ObservableCollection<string> _OperatorList;

        /// <summary>
        /// 校准员
        /// </summary>
        public ObservableCollection<string> OperatorList
        {
            get { return _OperatorList; }
            set { SetPropertyValue(ref _OperatorList, value, () => OperatorList); }
        }

        private ObservableCollection<string> _AuditorList;

        /// <summary>
        /// 核验员
        /// </summary>
        public ObservableCollection<string> AuditorList
        {
            get { return _AuditorList; }
            set { SetPropertyValue(ref _AuditorList, value, () => AuditorList); }
        }

        /// <summary>
        /// 工作站的默认核验员
        /// </summary>
        public string Auditor
        {
            get { return _Auditor; }
            set
            {
                // A changed auditor is also stored as the station default through StationSetting.
                if (SetPropertyValue(ref _Auditor, value, () => Auditor))
                {
                    // While StationSetting is null the new auditor still updates the property, but
                    // nothing is saved.
                    StationSetting?.SaveAuditor(_Auditor);
                }
            }
        }

        private ObservableCollection<string> _CalPlaceList;

        /// <summary>
        /// 校准地点
        /// </summary>
        public ObservableCollection<string> CalPlaceList
        {
            get { return _CalPlaceList; }
            set { SetPropertyValue(ref _CalPlaceList, value, () => CalPlaceList); }
        }

        /// <summary>
        /// 默认只保存校准前数据
        /// </summary>
        public bool IsStationSaveAsFound
        {
            get { return _IsStationSaveAsFound; }
            set {
                // While IsCalibratingStatus() is true the backing field stays unchanged.
                if(!IsCalibratingStatus() )
                    SetPropertyValue(ref _IsStationSaveAsFound, value, () => IsStationSaveAsFound);
                else
                    RaisePropertyChanged(() => IsStationSaveAsFound);
            }
        }

        /// <summary>
        /// 默认保存校准后数据
        /// </summary>
        public bool IsStationSaveAsLeft
        {
            get { return _IsStationSaveAsLeft; }
            set {
                // Same guard as IsStationSaveAsFound: during calibration the field is kept and the
                // view is told to re-read it.
                if (!IsCalibratingStatus())
                    SetPropertyValue(ref _IsStationSaveAsLeft, value, () => IsStationSaveAsLeft);
                else
                    RaisePropertyChanged(() => IsStationSaveAsLeft);
            }
        }

        public bool IsShowCalDate
        {
            get { return _IsShowCalDate; }
            set
            {
                if (SetPropertyValue(ref _IsShowCalDate, value, () => IsShowCalDate))
                    SaveWindowCommandSettings();
            }
        }

        public bool IsShowVerifier
        {
            get { return _IsShowVerifier; }
            set
            {
                if (SetPropertyValue(ref _IsShowVerifier, value, () => IsShowVerifier))
                    SaveWindowCommandSettings();
            }
        }

        public bool IsShowAuditor
        {
            get { return _IsShowAuditor; }
            set
            {
                if (SetPropertyValue(ref _IsShowAuditor, value, () => IsShowAuditor))
                    SaveWindowCommandSettings();
            }
        }

        /// <summary>
        /// 工作站是否可以设置【核验员】
        /// </summary>
        public bool CanSetVerifierAndAuditor
        {
            get { return _CanSetVerifierAndAuditor; }
            set { SetPropertyValue(ref _CanSetVerifierAndAuditor, value, () => CanSetVerifierAndAuditor); }
        }

        public bool IsShowWindowCommandEnvironmentInfo
        {
            get { return _IsShowWindowCommandEnvironmentInfo; }
            set { if (SetPropertyValue(ref _IsShowWindowCommandEnvironmentInfo, value, () => IsShowWindowCommandEnvironmentInfo)) SaveWindowCommandSettings(); }
        }

        private bool _IsShowWindowCommandWorkMedium;

        public bool IsShowWindowCommandWorkMedium
        {
            get { return _IsShowWindowCommandWorkMedium; }
            set
            {
                // This flag only notifies; unlike its sibling window-command flags it never calls
                // SaveWindowCommandSettings, so its value is not written to settings here.
                SetPropertyValue(ref _IsShowWindowCommandWorkMedium, value, () => IsShowWindowCommandWorkMedium);
            }
        }

        private bool _IsShowWindowCommandCalPlace;
        public bool IsShowWindowCommandCalPlace
        {
            get { return _IsShowWindowCommandCalPlace; }
            set { if (SetPropertyValue(ref _IsShowWindowCommandCalPlace, value, () => IsShowWindowCommandCalPlace)) SaveWindowCommandSettings(); }
        }

        public bool IsShowBizType
        {
            get { return _IsShowBizType; }
            set { if (SetPropertyValue(ref _IsShowBizType, value, () => IsShowBizType)) SaveWindowCommandSettings(); }
        }

        /// <summary>
        /// The start, stop, pause and continue button flags below are independent plain flags;
        /// nothing in these setters keeps them consistent with each other.
        /// </summary>
        public bool IsShowStartCalButton
        {
            get { return _IsShowStartCalButton; }
            set { SetPropertyValue(ref _IsShowStartCalButton, value, () => IsShowStartCalButton); }
        }

        private bool _IsShowStopCalButton;

        public bool IsShowStopCalButton
        {
            get { return _IsShowStopCalButton; }
            set { SetPropertyValue(ref _IsShowStopCalButton, value, () => IsShowStopCalButton); }
        }

        private bool _IsShowPauseCalButton;
        public bool IsShowPauseCalButton
        {
            get { return _IsShowPauseCalButton; }
            set { SetPropertyValue(ref _IsShowPauseCalButton, value, () => IsShowPauseCalButton); }
        }

        private bool _IsShowContinueCalButton;
        public bool IsShowContinueCalButton
        {
            get { return _IsShowContinueCalButton; }
            set { SetPropertyValue(ref _IsShowContinueCalButton, value, () => IsShowContinueCalButton); }
        }

        public bool IsOpenTestProgramStatusPanel
        {
            get { return _IsOpenTestProgramStatusPanel; }
            set { SetPropertyValue(ref _IsOpenTestProgramStatusPanel, value, () => IsOpenTestProgramStatusPanel); }
        }

        private bool _IsRecognizer;
        public bool IsRecognizer
        {
            get { return _IsRecognizer; }
            set { SetPropertyValue(ref _IsRecognizer, value, () => IsRecognizer); }
        }

        /// <summary>
        /// Only stores and notifies; which tooltip it enables is decided by the view binding.
        /// </summary>
        public bool EnabledReconginerImageToolTip
        {
            get { return _EnabledReconginerImageToolTip; }
            set
            {
                SetPropertyValue(ref _EnabledReconginerImageToolTip, value, () => EnabledReconginerImageToolTip);
            }
        }

        /// <summary>
        /// Station view models read by CanSetUUTPointConfig and CanMulitSourcesConfig; replacing
        /// the collection does not make those computed properties raise notifications.
        /// </summary>
        public ObservableCollection<ProcessTestProgramStationViewModel> TestProgramStations
        {
            get { return _TestProgramStations; }
            set { SetPropertyValue(ref _TestProgramStations, value, () => TestProgramStations); }
        }

        private ProcessTestProgramStationViewModel _CurrentTestProgramStation;

        /// <summary>
        /// The selected station; the setter has no side effects beyond notification.
        /// </summary>
        public ProcessTestProgramStationViewModel CurrentTestProgramStation
        {
            get { return _CurrentTestProgramStation; }
            set
            {
                SetPropertyValue(ref _CurrentTestProgramStation, value, () => CurrentTestProgramStation);
            }
        }

        /// <summary>
        /// Only this class and subclasses can assign it; Auditor reads it with a null check, so it
        /// may be unset when Auditor changes.
        /// </summary>
        public ProcessStationModeConfigBaseViewModel StationSetting { get; protected set; }

        void _StationListCache_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Only marks the station list cache as changed; any reload or save is left to code
            // that reads _IsStationListCacheChanged.
            _IsStationListCacheChanged = true;
        }

        public bool IsSupportStation
        {
            get { return _IsSupportStation; }
            // Notifies by a string name, so the literal must match the property name exactly or
            // bindings will not refresh.
            set { SetPropertyValue(ref _IsSupportStation, value, "IsSupportStation"); }
        }

        private ObservableCollection<string> _UUTNameListCache;

        public ObservableCollection<string> UUTNameListCache
        {
            get { return _UUTNameListCache; }
            set { SetPropertyValue(ref _UUTNameListCache, value, () => UUTNameListCache); }
        }

        private ObservableCollection<ServiceConditionType> _ServiceConditionTypeList;

        public ObservableCollection<ServiceConditionType> ServiceConditionTypeList
        {
            get { return _ServiceConditionTypeList; }
            set { SetPropertyValue(ref _ServiceConditionTypeList, value, () => ServiceConditionTypeList); }
        }

        private ObservableCollection<string> _UUTManufacturerNameListCache;

        public ObservableCollection<string> UUTManufacturerNameListCache
        {
            get { return _UUTManufacturerNameListCache; }
            set { SetPropertyValue(ref _UUTManufacturerNameListCache, value, () => UUTManufacturerNameListCache); }
        }

        private ObservableCollection<string> _UUTModelListCache;

        public ObservableCollection<string> UUTModelListCache
        {
            get { return _UUTModelListCache; }
            set { SetPropertyValue(ref _UUTModelListCache, value, () => UUTModelListCache); }
        }

        private ObservableCollection<Customer> _CustomerListCache;

        public ObservableCollection<Customer> CustomerListCache
        {
            get { return _CustomerListCache; }
            set { SetPropertyValue(ref _CustomerListCache, value, () => CustomerListCache); }
        }

        private ObservableCollection<string> _UUTInstallModeListCache;

        public ObservableCollection<string> UUTInstallModeListCache
        {
            get { return _UUTInstallModeListCache; }
            set { SetPropertyValue(ref _UUTInstallModeListCache, value, () => UUTInstallModeListCache); }
        }

        private ObservableCollection<string> _UUTInstallLocationListCache;

        public ObservableCollection<string> UUTInstallLocationListCache
        {
            get { return _UUTInstallLocationListCache; }
            set { SetPropertyValue(ref _UUTInstallLocationListCache, value, () => UUTInstallLocationListCache); }
        }

        private ObservableCollection<string> _UUTConnectionTypeListCache;

        public ObservableCollection<string> UUTConnectionTypeListCache
        {
            get { return _UUTConnectionTypeListCache; }
            set { SetPropertyValue(ref _UUTConnectionTypeListCache, value, () => UUTConnectionTypeListCache); }
        }

        private ObservableCollection<string> _UUTOtherInformationListCache;

        public ObservableCollection<string> UUTOtherInformationListCache
        {
            get { return _UUTOtherInformationListCache; }
            set { SetPropertyValue(ref _UUTOtherInformationListCache, value, () => UUTOtherInformationListCache); }
        }

        private ObservableCollection<UUTType> _InputSignalTypesList;

        public ObservableCollection<UUTType> InputSignalTypesList
        {
            get { return _InputSignalTypesList; }
            set { SetPropertyValue(ref _InputSignalTypesList, value, () => InputSignalTypesList); }
        }

        private ObservableCollection<Unit> _InputSignalUnitsList;

        public ObservableCollection<Unit> InputSignalUnitsList
        {
            get { return _InputSignalUnitsList; }
            set { SetPropertyValue(ref _InputSignalUnitsList, value, () => InputSignalUnitsList); }
        }

        private ObservableCollection<AccuracyType> _AccuracyTypeList;

        public ObservableCollection<AccuracyType> AccuracyTypeList
        {
            get { return _AccuracyTypeList; }
            set { SetPropertyValue(ref _AccuracyTypeList, value, () => AccuracyTypeList); }
        }

        /// <summary>
        /// A plain List rather than an ObservableCollection: assigning a new list notifies, but
        /// adding or removing items in place does not update bindings. ResolutionList below behaves
        /// the same way.
        /// </summary>
        private List<double> _AccuracyList;

        public List<double> AccuracyList
        {
            get { return _AccuracyList; }
            set { SetPropertyValue(ref _AccuracyList, value, () => AccuracyList); }
        }

        private List<double> _ResolutionList;

        public List<double> ResolutionList
        {
            get { return _ResolutionList; }
            set { SetPropertyValue(ref _ResolutionList, value, () => ResolutionList); }
        }

        /// <summary>
        /// Nullable bool, so null is a third state the view can tell apart from true and false.
        /// </summary>
        private bool? _IsOneStationOrHasMultiChannelDevice;
        public bool? IsOneStationOrHasMultiChannelDevice
        {
            get { return _IsOneStationOrHasMultiChannelDevice; }
            set { SetPropertyValue(ref _IsOneStationOrHasMultiChannelDevice, value, () => IsOneStationOrHasMultiChannelDevice); }
        }

        /// <summary>
        /// Computed on each read with no change notification of its own, so bindings see a new
        /// value only when something raises PropertyChanged for it.
        /// </summary>
        public bool CanOpenStationConfig
        {
            get
            {
                if (AutoReaderVmList.Count > 0)
                {
                    // Configuration is allowed only when no reader is busy recognising DUT
                    // information; with three readers where one has IsRecognizingDutInfo true, All
                    // returns false and the property is false.
                    return AutoReaderVmList.All(t => t.IsRecognizingDutInfo == false);
                }
                else
                    return true;
            }
        }

        /// <summary>
        /// Only the first station is checked: it must exist and have a UUTPanel, and then the
        /// result comes from that station's UUT.
        /// </summary>
        public bool CanSetUUTPointConfig
        {
            get
            {
                if (TestProgramStations != null && TestProgramStations.Count > 0 && TestProgramStations[0].UUTPanel != null)
                {
                    // Comparing with true turns a null UUT (null from ?.) into false, so a station
                    // without a UUT disables point configuration.
                    return TestProgramStations[0].UUT?.IsValialRange_Process() == true;
                }
                else
                    return false;
            }
        }

        /// <summary>
        /// Example: station A has a source and is idle, station B has no source but its panel
        /// reports IsCalibrating true; the first count is 1 but the second is 1, not 0, so the
        /// result is false.
        /// </summary>
        public bool CanMulitSourcesConfig
        {
            get
            {
                // Multi-source configuration needs at least one station with a multifunction
                // source and no station whose panel is calibrating. A UUTPanel that is not a
                // ProcessUUTTestPanelViewModelBase counts as not calibrating.
                return TestProgramStations != null
                        && TestProgramStations.Count(t => t.MultifunctionSource != null) > 0
                        && TestProgramStations.Count(t => (t.UUTPanel as ProcessUUTTestPanelViewModelBase)?.IsCalibrating == true) == 0;
            }
        }

        #endregion

        private bool _IsPassedVerification;

        public bool IsPassedVerification
        {
            get { return _IsPassedVerification; }
            set { SetPropertyValue(ref _IsPassedVerification, value, () => IsPassedVerification); }
        }

        private int _WindowHeight;

        public int WindowHeight
        {
            get { return _WindowHeight; }
            set {
                // The width refresh runs only when the height actually changed.
                if (SetPropertyValue(ref _WindowHeight, value, "WindowHeight"))
                {
                    // SetUUTPanelWidth is queued on the dispatcher rather than called inside the
                    // setter, so it runs after the setter has returned.
                    DispatcherBeginInvoke(() => { SetUUTPanelWidth(); });
                }
            }
        }

        public bool IsShowHorizontalScrollBar
        {
            get { return _IsShowHorizontalScrollBar; }
            // Notifies by a string literal, which must stay equal to the property name.
            set { SetPropertyValue(ref _IsShowHorizontalScrollBar, value, "IsShowHorizontalScrollBar"); }
        }

        private bool _IsClosingWindow;

        public bool IsClosingWindow
        {
            get { return _IsClosingWindow; }
            set { SetPropertyValue(ref _IsClosingWindow, value, () => IsClosingWindow); }
        }

        /// <summary>
        /// An auto-property with no initial value, so it stays null until outside code assigns it.
        /// </summary>
        public Action StopCalibrationAction { get; set; }

        /// <summary>
        /// Commands have private setters, so only this class can assign them; the view binds to
        /// whatever instance is set.
        /// </summary>
        public Cal2.Windows.Interfaces.IDelegateCommand StartStationCalibrationCommand { get; private set; }
        public Cal2.Windows.Interfaces.IDelegateCommand StopStationCalibrationCommand { get; private set; }
        public Cal2.Windows.Interfaces.IDelegateCommand PauseStationCalibrationCommand { get; private set; }
        public Cal2.Windows.Interfaces.IDelegateCommand ContinueStationCalibrationCommand { get; private set; }
        public Cal2.Windows.Interfaces.IDelegateCommand UUTPointConfigCommand { get; private set; }
        public Cal2.Windows.Interfaces.IDelegateCommand OpenStationConfigCommand { get; private set; }
        public Cal2.Windows.Interfaces.IDelegateCommand OpenDataCenterCommand { get; private set; }
        public Cal2.Windows.Interfaces.IDelegateCommand UpLoadRecordsCommand { get; private set; }
        public Cal2.Windows.Interfaces.IDelegateCommand SaveTestDataCommand { get; private set; }

        public Cal2.Windows.Interfaces.IDelegateCommand OnContentRenderedCommand { get; private set; }

        public Cal2.Windows.Interfaces.IDelegateCommand OnClosingStationWindowCommand { get; private set; }
        public Cal2.Windows.Interfaces.IDelegateCommand OnStationWindowSizeChangedCommand { get; private set; }
        public Cal2.Windows.Interfaces.IDelegateCommand OnBusinessTypeCheckedCommand { get; private set; }
        public Cal2.Windows.Interfaces.IDelegateCommand OpenTestProgramStatusPanelCommand { get; private set; }
        public Cal2.Windows.Interfaces.IDelegateCommand MulitSourcesConfigCommand { get; private set; }
        public Cal2.Windows.Interfaces.IDelegateCommand ManageCalPlaceDictionaryCommand { get; private set; }
        public Cal2.Windows.Interfaces.IDelegateCommand OnCalPlaceChangedCommand { get; private set; }
        public Cal2.Windows.Interfaces.IDelegateCommand CtrlAndRightShortcutKeyTriggerCommand { get; private set; }
        public Cal2.Windows.Interfaces.IDelegateCommand CtrlAndLeftShortcutKeyTriggerCommand { get; private set; }

        /// <summary>
        /// Private working state for multiplex channel devices and channel scanning; these fields
        /// are only declared here.
        /// </summary>
        private ConfigurableDevice _WorkingMultiplexChannelDevice;

        private ObservableCollection<ConfigurableDevice> _AllMultiplexChannelDevices;

        private ObservableCollection<DataAcquisitionChannelInfo> _AllChannels;

        private bool _IsOpenAutomaticConfigChannel;

        /// <summary>
        /// Channel counters: how many channels exist in total and how many have been scanned.
        /// </summary>
        private int _TotalChannelNumber;

        private int _ScanedChannelNumber;

        private Window _MyWindow;


        private DateTime? _StartTestDate;

        private DateTime? _FinishTestDate;

        private string _TestElapsedTime;

        private ObservableCollection<ConfigurableDevice> _UsingSolutionDevices;

        private string _CurrentTestItemText;

        private TestProgramStatus _ProgramStatus;



        private CalibrationPointInfo _CurrentSetPoint;

        private bool _IsCheckDisplayValue;

        private bool _IsConverselyCalibration;

        private CalibrationProfileBase _CalibrationProfile;

        private string _ProfileButtonCaption;



        private bool _CanSetCalibrationProfile;





        private bool _IsOpenWizardSelectDUT;


        private bool _IsShowManualControlProcessButton;

        private bool _IsShowManualControlProcessPanel;

        private double _ManualControlProcessValue;

        private bool _IsShowSetPointControlToolbar;

        private bool _EnableCollection;


        private UUTTestPanelViewModelBase _CurrentUUTTestPanel;

        private bool _IsAsFoundSaveOption;

        private bool _IsAsLeftSaveOption;

        private bool _IsAsFoundAsLeftSaveOption;

        /// <summary>
        /// Protected so subclasses can create and track the calibration main, procedure,
        /// check-source live-data and UUT live-data threads.
        /// </summary>
        protected Thread calibrationMainThread;
        protected Thread calibrationProcedureThread;
        protected Thread readCheckSourceLiveDataThread;
        protected Thread uutLiveDataThread;

        private ObservableCollection<ConfigurableDevice> _AllMultimeters;

        private ObservableCollection<ConfigurableDevice> _AllMultiSource;

        private ObservableCollection<ConfigurableDevice> _UsingReferences;

        private string _MeasurementReferenceDeviceID;

        private bool _IsCalibrationMode;

        private BusinessType _BusinessType;

        private bool _IsVerificationBizType;

        private bool _IsCalibrationBizType;

        private bool _IsTestBizType;

        private int _WindowWidth;

        private double _DeviationValue;

        private bool _IsShowDeviationValue;

        private bool _IsShowBuildCertificate;

        private bool _IsShowBuildRecord;

        private bool _IsShowUploadRecord;

        private bool _IsJJGStandardType;

        private bool _IsShowTestFlow;

        private bool _IsShowCalibrationTips;

        private bool _IsSwitchCalibration;

        private bool _IsSwitchOn;

        private bool _IsShowSearchUserUUT;

        private bool _IsShowBrowserEntry;

        private bool _IsStartCalibration;
        /// <summary>
        /// The property name IsStartCalibration notifies under.
        /// </summary>
        private const string IsStartCalibrationField = "IsStartCalibration";

        private ConfigurableDevice _WorkingCheckSource;

        private ConfigurableDevice _WorkingMultimeter;

        private PhysicalQuantity _CurrentMultimeterValue;

        private PhysicalQuantity _RealOutputSource;

        private PhysicalQuantity _RealElectricOutputSource;

        private string _RealElectricOutputSourceStr;

        private double _RealOutputSourceCJC;

        private string _RealOutputSourceCJCStr;

        private string _RealOutputSourceItem;

        /// <summary>
        /// Calibration records held as an observable collection, so item additions reach bound
        /// lists without reassigning the field.
        /// </summary>
        private ObservableCollection<CalibrationRecord> _CalRecordList;

        /// <summary>
        /// 新增试验点部分页面实现子类方法
        /// </summary>
        /// <param name="uutInfo"></param>
        public abstract UUTTestPanelViewModelBase CreateUUTTestPanel(UUTBaseInfo uutInfo);

        /// <summary>
        /// 新增试验点(新增tab页)
        /// </summary>
        /// <param name="uut"></param>
        protected abstract void AddUUTPanel(UUTBaseInfo uut);
    }
}
