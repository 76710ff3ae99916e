/*
 * Abstract WPF view model that runs an electrical calibration. It collects the solution's
 * multimeters, multi-function sources, channel switches and recognizers. It builds one station per
 * auto reader, or a single plain station, and turns start, pause, continue, stop and gear commands
 * into changes of ProgramStatus. Calibrate runs on a background thread: it initialises the source,
 * then starts a readback thread and a subclass-supplied procedure thread and waits for them. It
 * then calls StopCalibration, which puts the source into standby and, after a normal finish, saves
 * records through BuildAndSaveCalibrationRecord. InitializeTestProgram must run first, because it
 * creates the commands, devices, lists and stations that everything else reads.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Cal2.Core;
using Cal2.Core.Extensions;
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Electrical;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.DomainModel.TestConfiguration.ViewModels;
using Cal2.Dongles.Client.Interfaces;
using Cal2.Metro.Controls;
using Cal2.UserPlugin;
using UserPluginHelper = Cal2.Wpf.Business.Base.UserPlugin.UserPluginHelper;
using Cal2.Wpf.Business;
using Cal2.Wpf.Business.Base.DataClass;
using Cal2.Wpf.Business.Base.InstrumentRecognizer;
using Cal2.Wpf.Business.Base.UserPlugin;
using Cal2.Wpf.Business.Base.ViewModels;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Business.Uncertainty;
using Cal2.Wpf.Business.Views;
using Cal2.Wpf.Modules.BaseData.ViewModels;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.Wpf.Modules.LabDevices.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase.Views;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase.Views;
using Cal2.Device.Base;
using Cal2.Device.Base.AutoCamera;
using Cal2.Device.Base.Exceptions;
using Cal2.Device.Base.InstrumentRecognizer;
using Cal2.Device.Base.Multimeters;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Device.Interfaces.InstrumentRecognizer;
using Cal2.Exceptions;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Scanner;
using Cal2.MetrologyBase.TechnicalIndicator;
using Cal2.UserPlugs.UserPlugsBase;
using Cal2.Util;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Selbera.Domain;
using System.ComponentModel.Composition.Hosting;
using System.Linq.Expressions;
using System.Windows.Input;
using Cal2.Wpf.ModuleBase.Messaging;
using System.Text;
using Cal2.DataAccess.DataClass;
using Cal2.MetrologyBase.Scanner;
using Cal2.DomainModel;
using Cal2.MetrologyBase.BarcodeMaker;
using MakerType = Cal2.MetrologyBase.BarcodeMaker.MakerType;
using Cal2.DataAccess;
using Cal2.Wpf.Business.Helper;
using System.Data.Entity.Validation;
using Cal2.DomainModel.Calibration;
using System.Windows.Controls;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.Device;
using Cal2.Device.Base.Communications;
using Cal2.Device.Interfaces;
using Cal2.DomainModel.Calibration.UUTInfo;
using PhysicalQuantity = Cal2.MetrologyBase.PhysicalQuantity;
using UnitConverter = Selbera.Domain.UnitConverter;
using Electricity = Cal2.MetrologyBase.Electricity;

namespace Cal2.Wpf.Modules.TestProgramBase.ViewModels.Electrical
{
    using UUT = Cal2.DomainModel.UUT;
    /// <summary>
    /// View model type ElectricalTestProgramBaseViewModel
    /// </summary>
    public abstract class ElectricalTestProgramBaseViewModel : TestProgramViewModelBase
    {

        /// <summary>
        /// Import DialogService
        /// </summary>
        [Import]
        protected IUIVisualizer _uiVisualizer = null;

        /// <summary>
        /// 设备关闭最大的等待时间
        /// </summary>
        private TimeSpan CloseSolutionDevicesWaitTimeout = TimeSpan.FromSeconds(30);

        /// <summary>
        /// Placeholder text shown instead of a number when the set point or the source readback is
        /// null or empty. It is also handed to every AutoReaderViewModel so that readers show the
        /// same placeholder.
        /// </summary>
        protected readonly string emptyValueStr = "-----";

        /// <summary>
        /// 后台线程，检定主线程
        /// </summary>
        protected Thread calibrationMainThread = null;

        /// <summary>
        /// 后台线程，读取标准源实时输出
        /// </summary>
        protected Thread readMultiSourceLiveDataThread = null;

        /// <summary>
        /// 后台线程，过程
        /// </summary>
        protected Thread calibrationProcedureThread = null;

        /// <summary>
        /// Last dispatcher operation queued by a recognizer task event. While it is still
        /// executing, further task events are ignored, so a start or stop is not queued twice.
        /// </summary>
        DispatcherOperation taskReceivedOperation = null;

        /// <summary>
        /// Station records loaded from the station config file and written back on close.
        /// GetStationInfo searches this list to restore each station's enabled flag and UUT. Every
        /// reader of the list checks for null, because the cast of the file contents can leave it
        /// null.
        /// </summary>
        private List<StationInfo> StationsCache = null;
        /// <summary>
        /// Set by CollectionChanged on the name and manufacturer caches, which LoadDictionaryCache
        /// hooks up. The next BuildAndSaveCalibrationRecord pushes the archive to auto readers only
        /// while this is true, and then clears it.
        /// </summary>
        private bool _IsStationListCacheChanged = false;

        /// <summary>
        /// Localised prefix for station names. InitialTestProgramStations appends the 1-based index
        /// and, for reader stations, the reader's panel name.
        /// </summary>
        protected string _StationPref = LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_STATION");

        /// <summary>
        /// Lets OnActivatedWindow run its auto-start check at most once. The flag is cleared only
        /// for windows not opened from the data centre or a shortcut.
        /// </summary>
        private bool firstActivated = true;

        #region UI绑定

        Window _MyWindow;

        TestProgramStatus _ProgramStatus;

        private ElectricalCalibrationProfile _CalibrationProfile;

        private PhysicalQuantity _CurrentSetPoint;

        private string _CurrentSetPointStr;

        /// <summary>
        /// Starts as the empty frequency rather than null, so the setter's comparison with
        /// Electricity.Frequency.Empty produces an empty display string.
        /// </summary>
        private PhysicalQuantity _CurrentFrequence = Electricity.Frequency.Empty;

        private string title = "";

        private string _CurrentFrequenceStr = string.Empty;

        SourceType _CurrentMultimeterSourceType;

        /// <summary>
        /// Number of decimal places used to show readings of the current range. Starts at 3.
        /// </summary>
        private int _CurrentRangeDataDigits = 3;

        /// <summary>
        /// When true, Calibrate resets panel test data through InitializeCalibration. The finally
        /// block of Calibrate sets it back to true after every run, so clearing it skips
        /// initialisation for one run only.
        /// </summary>
        private bool _IsInitializeCalibration = true;

        private bool _IsShowSourceInfo = false;

        private bool _IsPortChanged = false;

        private bool _IsRefPortChanged = false;

        private bool _IsGearChanged = false;

        private bool _CurrentIsAC = false;

        private bool _IsACDCChanged = false;

        private bool _IsShowDangerInfo = false;

        /// <summary>
        /// Resource key of the source's terminal drawing. GetSolutionDeviceByInterfaces replaces it
        /// with the key the source reports when the source implements IMultiSourcePortLine.
        /// </summary>
        private string _RefSvgResourceKey = "Fluke5730A";

        /// <summary>
        /// Maps a reference terminal ID byte to the image key drawn for that terminal. It is filled
        /// either from the source or from a built-in map with three entries.
        /// </summary>
        Dictionary<byte, string> _PortImageKeyDics;

        ObservableCollection<ConfigurableDevice> _SolutionMultiSources;

        ObservableCollection<ConfigurableDevice> _SolutionMultiplexChannelDevices;

        ObservableCollection<ConfigurableDevice> _SolutionMultimeters;

        ConfigurableDevice _WorkingMultimeter;

        ConfigurableDevice _WorkingMultiSource;

        ConfigurableDevice _WorkingMultiplexChannelDevice;

        PhysicalQuantity _RealElectricOutputSource;

        ObservableCollection<MultimeterRefPortModel> _RefPorts;

        string _RealElectricOutputSourceStr;

        #region 自动识读仪
        /// <summary>
        /// Auto readers built from recognizer devices. InitializeGen2AutoReader replaces the
        /// collection each time it succeeds, and CloseInstrumentReader clears it.
        /// </summary>
        private ObservableCollection<AutoReaderViewModel> _SolutionAutoReaders = new ObservableCollection<AutoReaderViewModel>();

        bool _IsStandByMode = false;

        private bool _IsMultiGear = false;

        #endregion

        public bool CanAutoOutputSource
        {
            get
            {
                // Automatic source control is allowed only when this license check fails. When the
                // check passes, SetMultiSourceOutput and SetMultiSourceStandBy never send commands
                // to the source.
                return !ACalProductInfo.SoftLicense.CheckSubSystemVersion(ACalProductInfo.SoftwareVersion, LicenseModuleType.ElectricalPressureCalibration, WelteNixwareVersion.Custom);
            }
        }

        public bool IsSupportStandBy
        {
            get
            {
                // Reads the standby capability from the working source's driver. Without a working
                // source, standby is reported as unsupported.
                if (WorkingMultiSource != null)
                {
                    return (WorkingMultiSource.CommInstance as IMultiSource).SupportStandbyFunction;
                }
                return false;
            }
        }

        public bool IsStandByMode
        {
            // Records whether the source was last put into standby. SetMultiSourceStandBy sets it,
            // while SetMultiSourceOutput and every stop clear it.
            get { return _IsStandByMode; }
            set { SetPropertyValue(ref _IsStandByMode, value); }
        }

        public bool IsMultiGear
        {
            get { return _IsMultiGear; }
            set { SetPropertyValue(ref _IsMultiGear, value); }
        }

        ObservableCollection<ConfigurableDevice> _UsingReferences;

        string _MeasurementReferenceDeviceID;

        public List<string> UsingMeasurementStandards { get; set; }

        /// <summary>
        /// SaveStationConfig fills this from the station settings dialog, together with
        /// UsingMeasurementStandards, which keeps only the IDs.
        /// </summary>
        List<MeasurementStandardInfo> _UsingMeasurementStandardInfos = new List<MeasurementStandardInfo>();

        public List<MeasurementStandardInfo> UsingMeasurementStandardInfos
        {
            get { return _UsingMeasurementStandardInfos; }
            set { _UsingMeasurementStandardInfos = value; }
        }

        private DateTime? _CalDateStartSelect;

        /// <summary>
        /// Lower bound for calibration date selection. InitialTestProgramStationConfig sets it to
        /// the current time when CalDateOnlyToadyOrLater is on; otherwise it stays null.
        /// </summary>
        public DateTime? CalDateStartSelect
        {
            get { return _CalDateStartSelect; }
            set { SetPropertyValue(ref _CalDateStartSelect, value); }
        }

        #region 业务类型相关

        private BusinessType _BusinessType;

        public BusinessType BusinessType
        {
            get { return _BusinessType; }
            set { SetPropertyValue(ref _BusinessType, value); }
        }

        bool _BizTypeVisibility = false;

        public bool BizTypeVisibility
        {
            get { return _BizTypeVisibility; }
            set { SetPropertyValue(ref _BizTypeVisibility, value); }
        }

        ObservableCollection<BusinessType> _BusinessTypeList;

        public ObservableCollection<BusinessType> BusinessTypeList
        {
            get { return _BusinessTypeList; }
            set { SetPropertyValue(ref _BusinessTypeList, value); }
        }

        bool _IsShowBusinessType = false;

        public bool IsShowBusinessType
        {
            get { return _IsShowBusinessType; }
            // The toggles in this region persist all five window command flags through
            // SaveWindowCommandSettings, but only when a value actually changes.
            set { if (SetPropertyValue(ref _IsShowBusinessType, value)) SaveWindowCommandSettings(); }
        }
        #endregion

        #region 校验人盖章相关
        ObservableCollection<string> _OperatorList;

        public ObservableCollection<string> OperatorList
        {
            get { return _OperatorList; }
            set { SetPropertyValue(ref _OperatorList, value); }
        }

        ObservableCollection<string> _AuditorList;

        public ObservableCollection<string> AuditorList
        {
            get { return _AuditorList; }
            set { SetPropertyValue(ref _AuditorList, value); }
        }

        string _Auditor = string.Empty;

        public string Auditor
        {
            get { return _Auditor; }
            // Every change of auditor is stored in the station settings. StationSetting may still
            // be null this early, hence the null-conditional call.
            set { if (SetPropertyValue(ref _Auditor, value)) { StationSetting?.SaveAuditor(_Auditor); } }
        }

        #endregion

        #region "校验日期，Operator，Auditor"
        bool _IsShowCalDate = false;

        public bool IsShowCalDate
        {
            get { return _IsShowCalDate; }
            // LoadWindowCommandSettings writes the backing fields directly, so loading the toggles
            // never triggers this save.
            set { if (SetPropertyValue(ref _IsShowCalDate, value)) SaveWindowCommandSettings(); }
        }

        bool _IsShowVerifier = false;

        public bool IsShowVerifier
        {
            get { return _IsShowVerifier; }
            set { if (SetPropertyValue(ref _IsShowVerifier, value)) SaveWindowCommandSettings(); }
        }

        bool _IsShowAuditor = false;

        public bool IsShowAuditor
        {
            get { return _IsShowAuditor; }
            set { if (SetPropertyValue(ref _IsShowAuditor, value)) SaveWindowCommandSettings(); }
        }

        bool _CanSetVerifierAndAuditor = false;

        public bool CanSetVerifierAndAuditor
        {
            get { return _CanSetVerifierAndAuditor; }
            set { SetPropertyValue(ref _CanSetVerifierAndAuditor, value); }
        }

        bool _IsShowWindowCommandEnvironmentInfo = false;

        public bool IsShowWindowCommandEnvironmentInfo
        {
            get { return _IsShowWindowCommandEnvironmentInfo; }
            set { if (SetPropertyValue(ref _IsShowWindowCommandEnvironmentInfo, value)) SaveWindowCommandSettings(); }
        }
        #endregion

        ObservableCollection<UUTTestPanelViewModelBase> _UUTTestPanels = new ObservableCollection<UUTTestPanelViewModelBase>();

        /// <summary>
        /// 被校对象集合
        /// </summary>
        public ObservableCollection<UUTTestPanelViewModelBase> UUTTestPanels
        {
            get { return _UUTTestPanels; }
            // Replacing the panel collection refreshes the start-enable and add-UUT prompt
            // bindings, because both depend on the panel list.
            set { if (SetPropertyValue(ref _UUTTestPanels, value)) { RaisePropertyChanged("CanStartCalibration"); RaisePropertyChanged("IsPromptAddUUT"); } }
        }

        private ObservableCollection<ElectricalTestProgramStationViewModel> _TestProgramStations = new ObservableCollection<ElectricalTestProgramStationViewModel>();

        public ObservableCollection<ElectricalTestProgramStationViewModel> TestProgramStations
        {
            get { return _TestProgramStations; }
            set { SetPropertyValue(ref _TestProgramStations, value); }
        }

        /// <summary>
        /// Carries an AIRTestStatus. It is raised on coarse status changes in handheld multimeter
        /// programs and after every successful save. InitializeTestProgram subscribes the handler
        /// that forwards the status to each linked auto reader.
        /// </summary>
        public event EventHandler<AIRTaskEventArgs> NotifyAIRTestStatusChanged;

        #region 采集系统 按钮相关
        Visibility _StartButtonVisibility = Visibility.Visible;

        /// <summary>
        /// 开始按钮显示
        /// </summary>
        public Visibility StartButtonVisibility
        {
            get { return _StartButtonVisibility; }
            set { SetPropertyValue(ref _StartButtonVisibility, value); }
        }

        Visibility _StopButtonVisibility = Visibility.Collapsed;

        /// <summary>
        /// 停止按钮显示
        /// </summary>
        public Visibility StopButtonVisibility
        {
            get { return _StopButtonVisibility; }
            set { SetPropertyValue(ref _StopButtonVisibility, value); }
        }

        protected Visibility _PauseButtonVisibility = Visibility.Collapsed;

        /// <summary>
        /// 暂停按钮是否显示
        /// </summary>
        public virtual Visibility PauseButtonVisibility
        {
            get { return _PauseButtonVisibility; }
            set { SetPropertyValue(ref _PauseButtonVisibility, value); }
        }

        Visibility _ContinueButtonVisibility = Visibility.Collapsed;

        /// <summary>
        /// 继续按钮是否显示
        /// </summary>
        public Visibility ContinueButtonVisibility
        {
            get { return _ContinueButtonVisibility; }
            set { SetPropertyValue(ref _ContinueButtonVisibility, value); }
        }


        /// <summary>
        /// 是否能开始检定
        /// </summary>
        public virtual bool CanStartCalibration
        {
            get
            {
                // In this base class starting is always allowed. Subclasses override it to add
                // conditions; both the start command and the F5 shortcut consult it.
                return true;
            }
        }

        /// <summary>
        /// 是否能停止检定
        /// </summary>
        bool _IsStopCalibration = false;


        /// <summary>
        /// 是否能停止检定
        /// </summary>
        public bool IsStopCalibration
        {
            get { return _IsStopCalibration; }
            set { SetPropertyValue(ref _IsStopCalibration, value); }
        }

        /// <summary>
        /// 是否能暂停检定
        /// </summary>
        bool _IsPauseCalibration = false;

        /// <summary>
        /// 是否能暂停检定
        /// </summary>
        public bool IsPauseCalibration
        {
            get { return _IsPauseCalibration; }
            set { SetPropertyValue(ref _IsPauseCalibration, value); }
        }

        /// <summary>
        /// 是否能继续检定
        /// </summary>
        bool _IsContinueCalibration = false;

        /// <summary>
        /// 是否能继续检定
        /// </summary>
        public bool IsContinueCalibration
        {
            get { return _IsContinueCalibration; }
            set { SetPropertyValue(ref _IsContinueCalibration, value); }
        }

        #region "打表工具条上一档 下一档按钮是否可操作控制"
        /// <summary>
        /// 不用将代码写在XAML中通过绑定条件检测是否可用
        /// </summary>
        public virtual bool CanCalPreviousGear
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// 不用将代码写在XAML中通过绑定条件检测是否可用
        /// </summary>
        public virtual bool CanCalNextGear
        {
            get
            {
                return true;
            }
        }
        #endregion

        #region 搜索框是否显示
        bool _IsShowSearchUserUUT = false;

        public bool IsShowSearchUserUUT
        {
            get { return _IsShowSearchUserUUT; }
            set { SetPropertyValue(ref _IsShowSearchUserUUT, value); }
        }
        #endregion

        #region 标准源设置面板参数
        private bool _IsShowSetPointControlToolbar;

        public bool IsShowSetPointControlToolbar
        {
            get { return _IsShowSetPointControlToolbar; }
            set { SetPropertyValue(ref _IsShowSetPointControlToolbar, value); }
        }
        #endregion

        #region "重校相关"
        private bool _IsShowReCalibration = false;

        public bool IsShowReCalibration
        {
            get { return _IsShowReCalibration; }
            set { SetPropertyValue(ref _IsShowReCalibration, value); }
        }


        private bool _IsReCalibration = false;

        public bool IsReCalibration
        {
            get { return _IsReCalibration; }
            set { SetPropertyValue(ref _IsReCalibration, value); }
        }

        private bool _IsReCalPoint = false;

        public bool IsReCalPoint
        {
            get { return _IsReCalPoint; }
            set { SetPropertyValue(ref _IsReCalPoint, value); }
        }
        #endregion

        #region 数字表档位变化流程

        ObservableCollection<DigitalMultimeterGearProcess> _GearProcesses = null;

        public ObservableCollection<DigitalMultimeterGearProcess> GearProcesses
        {
            get { return _GearProcesses; }
            set { SetPropertyValue(ref _GearProcesses, value); }
        }
        #endregion

        /// <summary>
        /// 检定开始时间
        /// </summary>
        DateTime? _StartTestDate;

        /// <summary>
        /// 检定开始时间
        /// </summary>
        public DateTime? StartTestDate
        {
            get { return _StartTestDate; }
            set
            {
                // Both date setters recompute the elapsed text only when both dates exist and the
                // finish is not before the start. Example: a start at 10:00:00.000 and a finish at
                // 10:02:03.450 give "00:02:03.450". Calibrate clears FinishTestDate before it sets
                // a new start.
                if (SetPropertyValue(ref _StartTestDate, value))
                {
                    if (_StartTestDate != null && _FinishTestDate != null)
                    {
                        if ((_FinishTestDate.Value - _StartTestDate.Value).TotalMilliseconds >= 0)
                        {
                            TimeSpan time = _FinishTestDate.Value - _StartTestDate.Value;
                            TestElapsedTime = string.Format("{0:D2}:{1:D2}:{2:D2}.{3:D3}", time.Hours, time.Minutes, time.Seconds, time.Milliseconds);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 检定结束时间
        /// </summary>
        DateTime? _FinishTestDate;

        /// <summary>
        /// 检定结束时间
        /// </summary>
        public DateTime? FinishTestDate
        {
            get { return _FinishTestDate; }
            set
            {
                // StopCalibration sets this at the end of every run, and that assignment is what
                // fills TestElapsedTime.
                if (SetPropertyValue(ref _FinishTestDate, value))
                {
                    if (_StartTestDate != null && _FinishTestDate != null)
                    {
                        if ((_FinishTestDate.Value - _StartTestDate.Value).TotalMilliseconds >= 0)
                        {
                            TimeSpan time = _FinishTestDate.Value - _StartTestDate.Value;
                            TestElapsedTime = string.Format("{0:D2}:{1:D2}:{2:D2}.{3:D3}", time.Hours, time.Minutes, time.Seconds, time.Milliseconds);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// 检定耗时
        /// </summary>
        string _TestElapsedTime;

        /// <summary>
        /// 检定耗时
        /// </summary>
        public string TestElapsedTime
        {
            get { return _TestElapsedTime; }
            set { SetPropertyValue(ref _TestElapsedTime, value); }
        }
        #endregion

        #region 自动识别相关

        private bool _IsRecognizer = false;

        public bool IsRecognizer
        {
            get { return _IsRecognizer; }
            // Set in InitializeGen2AutoReader once a recognizer device opens. While true, barcode
            // handling, station building and station lookup work in reader mode.
            set { SetPropertyValue(ref _IsRecognizer, value, () => IsRecognizer); }
        }

        private bool _EnabledReconginerImageToolTip = false;

        public bool EnabledReconginerImageToolTip
        {
            get { return _EnabledReconginerImageToolTip; }
            // Enabled only when the global settings both save and show recognition images.
            set { SetPropertyValue(ref _EnabledReconginerImageToolTip, value, () => EnabledReconginerImageToolTip); }
        }

        #region 自动识读仪
        bool _IsShowAutoReader = false;

        public bool IsShowAutoReader
        {
            get { return _IsShowAutoReader; }
            set { SetPropertyValue(ref _IsShowAutoReader, value); }
        }
        #endregion
        #endregion

        /// <summary>
        /// station 配置
        /// </summary>

        public ElectricalStationModeConfigBaseViewModel StationSetting { get; protected set; }
        #region 工作站批量同步属性
        private ObservableCollection<string> _UUTNameListCache;

        public ObservableCollection<string> UUTNameListCache
        {
            get { return _UUTNameListCache; }
            set { SetPropertyValue(ref _UUTNameListCache, value, () => UUTNameListCache); }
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

        private ObservableCollection<string> _UUTInstallLocationListCache;

        public ObservableCollection<string> UUTInstallLocationListCache
        {
            get { return _UUTInstallLocationListCache; }
            set { SetPropertyValue(ref _UUTInstallLocationListCache, value, () => UUTInstallLocationListCache); }
        }

        private ObservableCollection<string> _UUTInstallModeListCache;

        public ObservableCollection<string> UUTInstallModeListCache
        {
            get { return _UUTInstallModeListCache; }
            set { SetPropertyValue(ref _UUTInstallModeListCache, value, () => UUTInstallModeListCache); }
        }

        int _WindowWidth;

        public int WindowWidth
        {
            get { return _WindowWidth; }
            set { SetPropertyValue(ref _WindowWidth, value); }
        }

        int _WindowHeight;

        public int WindowHeight
        {
            get { return _WindowHeight; }
            set { SetPropertyValue(ref _WindowHeight, value); }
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

        private ObservableCollection<Customer> _CustomerListCache;

        public ObservableCollection<Customer> CustomerListCache
        {
            get { return _CustomerListCache; }
            set { SetPropertyValue(ref _CustomerListCache, value, () => CustomerListCache); }
        }
        #endregion
        public Window MyWindow
        {
            get { return _MyWindow; }
            set { _MyWindow = value; }
        }

        /// <summary>
        /// 界面打开呈现的文件名
        /// </summary>
        public override string View
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Gets the WindowTitle property. Change this property's value
        /// </summary>
        public virtual string Title
        {
            get
            {
                // The title is built once, from the UUT type name plus the localised program
                // label, with a demo suffix in the sales demo. After that the cached string is
                // returned unchanged.
                if (string.IsNullOrWhiteSpace(title)
                && TestConfiguration != null && TestConfiguration.UUTType != null)
                {
                    title = TestConfiguration.UUTType.Name;
                    title += LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_CALIBRATIONPROGRAM");

                    if (ACalProductInfo.IsSalesDemoVersion)
                    {
                        title = title + " - " + LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_DEMOVERSIONLABEL");
                    }
                }
                return title;
            }
        }

        /// <summary>
        /// 操作程序状态
        /// </summary>
        public TestProgramStatus ProgramStatus
        {
            get
            {
                return _ProgramStatus;
            }
            set
            {
                // Button visibility follows the status. Running states show Stop and Pause.
                // Finished, stopped and not started show only Start and hide the set-point
                // toolbar. Paused shows Stop and Continue. Any other state, such as the per-point
                // states, leaves the buttons as they were.
                if (SetPropertyValue(ref _ProgramStatus, value))
                {
                    if (_ProgramStatus == TestProgramStatus.Initializing || _ProgramStatus == TestProgramStatus.Calibrating || _ProgramStatus == TestProgramStatus.Pausing
                       || _ProgramStatus == TestProgramStatus.Stopping || _ProgramStatus == TestProgramStatus.OverPressure)
                    {
                        ContinueButtonVisibility = StartButtonVisibility = Visibility.Collapsed;
                        StopButtonVisibility = PauseButtonVisibility = Visibility.Visible;
                    }
                    else if (_ProgramStatus == TestProgramStatus.Finished || _ProgramStatus == TestProgramStatus.Stopped || _ProgramStatus == TestProgramStatus.NoStartup)
                    {
                        StartButtonVisibility = Visibility.Visible;
                        StopButtonVisibility = PauseButtonVisibility = ContinueButtonVisibility = Visibility.Collapsed;
                        IsShowSetPointControlToolbar = false;
                    }
                    else if (_ProgramStatus == TestProgramStatus.Paused)
                    {
                        StopButtonVisibility = ContinueButtonVisibility = Visibility.Visible;
                        PauseButtonVisibility = StartButtonVisibility = Visibility.Collapsed;
                    }

                    // Stop stays enabled except while stopping or finished. Pause is also disabled
                    // while a pause is pending. Continue is disabled only while stopping.
                    IsStopCalibration = _ProgramStatus != TestProgramStatus.Stopping && _ProgramStatus != TestProgramStatus.Finished; ;

                    IsPauseCalibration = _ProgramStatus != TestProgramStatus.Stopping && _ProgramStatus != TestProgramStatus.Finished && _ProgramStatus != TestProgramStatus.Pausing;

                    IsContinueCalibration = _ProgramStatus != TestProgramStatus.Stopping;

                    // IsCalibratingStatus has no setter, so it is refreshed here whenever the
                    // status changes.
                    RaisePropertyChanged("IsCalibratingStatus");

                    // Only handheld multimeter programs notify auto readers. The four per-point
                    // states return before notification, so stepping through a point sends
                    // nothing.
                    if (TestConfiguration.UUTType.UUTTypeID == UUTTypeConstant.E_DIGITAL_MULTIMETER_HANDHELD)
                    {
                        if ((_ProgramStatus == TestProgramStatus.WaitForGear || _ProgramStatus == TestProgramStatus.SettingSource
                            || _ProgramStatus == TestProgramStatus.WaitForStable || _ProgramStatus == TestProgramStatus.CollectingData))
                        {
                            return;
                        }
                        AIRTestStatus status = GetAIRTestStatus();
                        NotifyAIRTestStatusChanged?.Invoke(null, new AIRTaskEventArgs(status));
                    }
                }
            }
        }

        /// <summary>
        /// 正在检定状态
        /// </summary>
        public bool IsCalibratingStatus
        {
            get
            {
                // True in every status except finished, stopped and not started, so Initializing,
                // Paused and the per-point states all count as calibrating. It blocks barcodes,
                // reference selection and recognizer start tasks.
                return _ProgramStatus != TestProgramStatus.Finished && _ProgramStatus != TestProgramStatus.Stopped && _ProgramStatus != TestProgramStatus.NoStartup;
            }
        }


        /// <summary>
        /// 检定项
        /// </summary>
        public ElectricalCalibrationProfile CalibrationProfile
        {
            get { return _CalibrationProfile; }
            set { SetPropertyValue(ref _CalibrationProfile, value); }
        }

        /// <summary>
        /// 当前设置值
        /// </summary>
        public PhysicalQuantity CurrentSetPoint
        {
            get
            {
                return _CurrentSetPoint;
            }
            set
            {
                // The display text is refreshed even when the value is unchanged. Null or an empty
                // quantity shows the placeholder; otherwise only the number is shown, without its
                // unit.
                SetPropertyValue(ref _CurrentSetPoint, value);
                if (value == null || PhysicalQuantity.IsEmpty(value))
                    CurrentSetPointStr = emptyValueStr;
                else
                    CurrentSetPointStr = value.Value.ToString();
            }
        }
        
        
        

        /// <summary>
        /// 当前设置目标频率
        /// </summary>
        public PhysicalQuantity CurrentFrequence
        {
            get
            {
                return _CurrentFrequence;
            }
            set
            {
                SetPropertyValue(ref _CurrentFrequence, value, () => CurrentFrequence);
                // Unlike the set point, an empty frequency shows an empty string rather than the
                // placeholder.
                if (value == null || value == Electricity.Frequency.Empty)
                {
                    CurrentFrequenceStr = string.Empty;
                }
                else
                {
                    CurrentFrequenceStr = value.Value.ToString();
                }
            }
        }

        /// <summary>
        /// 当前设置频率
        /// </summary>
        public string CurrentFrequenceStr
        {
            get { return _CurrentFrequenceStr; }
            set { SetPropertyValue(ref _CurrentFrequenceStr, value); }
        }

        /// <summary>
        /// 当前设置值
        /// </summary>
        public string CurrentSetPointStr
        {
            get { return _CurrentSetPointStr; }
            set { SetPropertyValue(ref _CurrentSetPointStr, value); }
        }


        /// <summary>
        /// 当前源的类型
        /// </summary>
        public SourceType CurrentMultimeterSourceType
        {
            get { return _CurrentMultimeterSourceType; }
            set { SetPropertyValue(ref _CurrentMultimeterSourceType, value); }
        }

        /// <summary>
        /// 每档当前表的查看数据精度
        /// </summary>
        public int CurrentRangeDataDigits
        {
            get { return _CurrentRangeDataDigits; }
            set { SetPropertyValue(ref _CurrentRangeDataDigits, value); }
        }

        /// <summary>
        /// 是否初始化标准表工作状态
        /// </summary>
        public bool IsInitializeCalibration
        {
            get
            {
                return _IsInitializeCalibration;
            }
            set
            {
                SetPropertyValue(ref _IsInitializeCalibration, value);
            }
        }

        /// <summary>
        /// 是否显示源输出信息
        /// </summary>
        public bool IsShowSourceInfo
        {
            get { return _IsShowSourceInfo; }
            set { SetPropertyValue(ref _IsShowSourceInfo, value); }
        }

        /// <summary>
        /// 输出端子是否改变
        /// </summary>
        public bool IsPortChanged
        {
            get { return _IsPortChanged; }
            set { SetPropertyValue(ref _IsPortChanged, value); }
        }

        /// <summary>
        /// 标准仪器端子是否改变
        /// </summary>
        public bool IsRefPortChanged
        {
            get { return _IsRefPortChanged; }
            set { SetPropertyValue(ref _IsRefPortChanged, value); }
        }

        /// <summary>
        /// 标准仪器档位是否改变
        /// </summary>
        public bool IsGearChanged
        {
            get { return _IsGearChanged; }
            set { SetPropertyValue(ref _IsGearChanged, value); }
        }


        /// <summary>
        /// 当前输出是否是交流
        /// </summary>
        public bool CurrentIsAC
        {
            get { return _CurrentIsAC; }
            set { SetPropertyValue(ref _CurrentIsAC, value); }
        }

        /// <summary>
        /// 输出是否是交直流改变
        /// </summary>
        public bool IsACDCChanged
        {
            get { return _IsACDCChanged; }
            set { SetPropertyValue(ref _IsACDCChanged, value); }
        }

        /// <summary>
        /// 是否显示警告信息
        /// </summary>
        public bool IsShowDangerInfo
        {
            get { return _IsShowDangerInfo; }
            set { SetPropertyValue(ref _IsShowDangerInfo, value); }
        }

        public string RefSvgResourceKey
        {
            get { return _RefSvgResourceKey; }
            set { SetPropertyValue(ref _RefSvgResourceKey, value); }
        }

        /// <summary>
        /// 端子对应的图片资源键
        /// </summary>
        public Dictionary<byte, string> PortImageKeyDics
        {
            get { return _PortImageKeyDics; }
            set { SetPropertyValue(ref _PortImageKeyDics, value); }
        }

        /// <summary>
        /// 获取方案中的标准源设备
        /// </summary>
        public ObservableCollection<ConfigurableDevice> SolutionMultiSources
        {
            get { return _SolutionMultiSources; }
            set { SetPropertyValue(ref _SolutionMultiSources, value); }
        }

        /// <summary>
        /// 获取方案中的多路切换设备
        /// </summary>
        public ObservableCollection<ConfigurableDevice> SolutionMultiplexChannelDevices
        {
            get { return _SolutionMultiplexChannelDevices; }
            set { SetPropertyValue(ref _SolutionMultiplexChannelDevices, value, () => SolutionMultiplexChannelDevices); }
        }

        /// <summary>
        /// 获取方案中的多功能表设备
        /// </summary>
        public ObservableCollection<ConfigurableDevice> SolutionMultimeters
        {
            get { return _SolutionMultimeters; }
            set { SetPropertyValue(ref _SolutionMultimeters, value); }
        }

        public ObservableCollection<AutoReaderViewModel> SolutionAutoReaders
        {
            get { return _SolutionAutoReaders; }
            set { SetPropertyValue(ref _SolutionAutoReaders, value); }
        }

        /// <summary>
        /// 当前使用的标准设备
        /// </summary>
        public ConfigurableDevice WorkingMultimeter
        {
            get { return _WorkingMultimeter; }
            set { SetPropertyValue(ref _WorkingMultimeter, value); }
        }

        /// <summary>
        /// 当前使用的标准设备
        /// </summary>
        public ConfigurableDevice WorkingMultiSource
        {
            get { return _WorkingMultiSource; }
            set { SetPropertyValue(ref _WorkingMultiSource, value); }
        }

        /// <summary>
        /// 当前使用的标准设备
        /// </summary>
        public ConfigurableDevice WorkingMultiplexChannelDevice
        {
            get { return _WorkingMultiplexChannelDevice; }
            set { SetPropertyValue(ref _WorkingMultiplexChannelDevice, value); }
        }

        /// <summary>
        /// 标准仪器表实际输出
        /// </summary>
        public PhysicalQuantity RealElectricOutputSource
        {
            get
            {
                return _RealElectricOutputSource;
            }
            set
            {
                SetPropertyValue(ref _RealElectricOutputSource, value);
                // Same display rule as CurrentSetPoint. ReadMultiSourceLiveData assigns null here
                // whenever the output is hidden or unreadable, which shows the placeholder.
                if (value == null || PhysicalQuantity.IsEmpty(value))
                    RealElectricOutputSourceStr = emptyValueStr;
                else
                    RealElectricOutputSourceStr = value.Value.ToString();
            }
        }

        /// <summary>
        /// 标准仪器端子号
        /// </summary>
        public ObservableCollection<MultimeterRefPortModel> RefPorts
        {
            get { return _RefPorts; }
            set { SetPropertyValue(ref _RefPorts, value, () => RefPorts); }
        }

        /// <summary>
        /// 标准仪器表实际输出值String
        /// </summary>
        public string RealElectricOutputSourceStr
        {
            get
            {
                return _RealElectricOutputSourceStr;
            }
            set
            {
                SetPropertyValue(ref _RealElectricOutputSourceStr, value);
            }
        }

        /// <summary>
        /// 使用的标准设备号
        /// </summary>
        public ObservableCollection<ConfigurableDevice> UsingReferences
        {
            get { return _UsingReferences; }
            set { SetPropertyValue(ref _UsingReferences, value); }
        }

        /// <summary>
        /// 测量参考设备ID
        /// </summary>
        public string MeasurementReferenceDeviceID
        {
            get { return _MeasurementReferenceDeviceID; }
            set { SetPropertyValue(ref _MeasurementReferenceDeviceID, value); }
        }

        #endregion

        #region UI行为


        /// <summary>
        /// 开始检定
        /// </summary>
        public IDelegateCommand StartCalibrationCommand { get; private set; }

        /// <summary>
        /// 重新检定
        /// </summary>
        public IDelegateCommand ReCalibrationCommand { get; private set; }

        /// <summary>
        /// 停止检定
        /// </summary>
        public IDelegateCommand StopCalibrationCommand { get; private set; }

        /// <summary>
        /// 暂停检定
        /// </summary>
        public IDelegateCommand PauseCalibrationCommand { get; private set; }

        /// <summary>
        /// 继续检定
        /// </summary>
        public IDelegateCommand ContinueCalibrationCommand { get; private set; }

        /// <summary>
        /// 配置工作站
        /// </summary>
        public IDelegateCommand OpenStationConfigCommand { get; private set; }

        /// <summary>
        /// 查看用户台体
        /// </summary>
        public IDelegateCommand ViewUserUUTCommand { get; private set; }

        /// <summary>
        /// 保存数据
        /// </summary>
        public IDelegateCommand SaveTestDataCommand { get; private set; }

        /// <summary>
        /// 上传数据到后台
        /// </summary>
        public IDelegateCommand UpLoadRecordsCommand { get; private set; }

        /// <summary>
        /// 进入数据中心命令
        /// </summary>
        public IDelegateCommand OpenDataCenterCommand { get; private set; }

        /// <summary>
        /// 下一档
        /// </summary>
        public IDelegateCommand CalNextGearCommand { get; private set; }

        /// <summary>
        /// 上一档
        /// </summary>
        public IDelegateCommand CalPreviousGearCommand { get; private set; }

        /// <summary>
        /// 退出校对程序
        /// </summary>
        public IDelegateCommand ExitCommand { get; private set; }

        /// <summary>
        /// 当设置是否显示业务类型，触发保存数据命令。
        /// </summary>
        public IDelegateCommand OnBusinessTypeCheckedCommand { get; private set; }

        /// <summary>
        /// 当界面关闭触发的命令
        /// </summary>
        public IDelegateCommand OnClosingWindowCommand { get; private set; }

        /// <summary>
        /// 当界面加载出来触发的命令
        /// </summary>
        public IDelegateCommand OnContentRenderedCommand { get; private set; }

        /// <summary>
        /// 当界面大小改变时
        /// </summary>
        public IDelegateCommand OnWindowSizeChangedCommand { get; private set; }

        /// <summary>
        /// 选择使用的标准设备
        /// </summary>
        public IDelegateCommand SelectReferenceCommand { get; private set; }

        /// <summary>
        /// 全局启动或继续快捷键
        /// </summary>
        public IDelegateCommand F5ShortcutKeyTriggerCommand { get; private set; }

        /// <summary>
        /// 全局停止快捷键
        /// </summary>
        public IDelegateCommand CtrlAndF5ShortcutKeyTriggerCommand { get; private set; }

        /// <summary>
        /// 全局暂停快捷键
        /// </summary>
        public IDelegateCommand AltAndF5ShortcutKeyTriggerCommand { get; private set; }


        #endregion

        #region UI调用逻辑

        #region 初始化方法
        /// <summary>
        /// 初始化
        /// </summary>
        public override void InitializeTestProgram()
        {
            // The start and gear commands use can-execute predicates backed by virtual properties,
            // so subclasses control enablement by overriding those properties. The other commands
            // always execute and check the status inside their handlers.
            StartCalibrationCommand = new DelegateCommand(StartCalibration, () => CanStartCalibration);
            StopCalibrationCommand = new DelegateCommand(StopCalibration);
            PauseCalibrationCommand = new DelegateCommand(PauseCalibration);
            ContinueCalibrationCommand = new DelegateCommand(ContinueCalibration);
            ReCalibrationCommand = new DelegateCommand(ReCalibration);
            OpenStationConfigCommand = new DelegateCommand(OpenStationConfig);
            OpenDataCenterCommand = new DelegateCommand(OpenDataCenter);
            SaveTestDataCommand = new DelegateCommand(SaveTestData);
            UpLoadRecordsCommand = new DelegateCommand(UpLoadRecords);

            CalNextGearCommand = new DelegateCommand(CalNextGear, () => CanCalNextGear);
            CalPreviousGearCommand = new DelegateCommand(CalPreviousGear, () => CanCalPreviousGear);

            OnContentRenderedCommand = new DelegateCommand(OnContentRendered);

            // The closing and size commands receive the WPF event args, so their handlers can
            // cancel the close or read the new size.
            OnClosingWindowCommand = new DelegateCommand<System.ComponentModel.CancelEventArgs>(OnClosingWindow);

            ExitCommand = new DelegateCommand(Exit);
            OnBusinessTypeCheckedCommand = new DelegateCommand(OnBusinessTypeChecked);
            OnWindowSizeChangedCommand = new DelegateCommand<SizeChangedEventArgs>(OnWindowSizeChanged);
            SelectReferenceCommand = new DelegateCommand(SelectReference);

            F5ShortcutKeyTriggerCommand = new DelegateCommand(F5ShortcutKeyTrigger);
            CtrlAndF5ShortcutKeyTriggerCommand = new DelegateCommand(CtrlAndF5ShortcutKeyTrigger);
            AltAndF5ShortcutKeyTriggerCommand = new DelegateCommand(AltAndF5ShortcutKeyTrigger);


            // 初始化动态加载设备信息
            GetSolutionDeviceByInterfaces();

            // 默认状态是未启动的状态
            ProgramStatus = TestProgramStatus.NoStartup;
            // Both readouts start as the placeholder because their quantity properties are still
            // null and their setters have not run.
            RealElectricOutputSourceStr = emptyValueStr;
            CurrentSetPointStr = emptyValueStr;


            // 初始化工作站符合配置条件
            InitialTestProgramStationConfig();

            #region 初始校验人，校核人集合
            // Operators and auditors come from the user lists. The logged-in user is appended to
            // each list if missing, so the current user can always be chosen for either role.
            OperatorList = new ObservableCollection<string>(UserHelper.Operators);
            if (!OperatorList.Contains(GlobalParam.Instance.LoginUser.FullName))
            {
                OperatorList.Add(GlobalParam.Instance.LoginUser.FullName);
            }

            AuditorList = new ObservableCollection<string>(UserHelper.Auditors);
            if (!AuditorList.Contains(GlobalParam.Instance.LoginUser.FullName))
            {
                AuditorList.Add(GlobalParam.Instance.LoginUser.FullName);
            }
            #endregion

            #region 使用标准表
            // 刚开始初始化时，每个设备都未使用
            UsingReferences = new ObservableCollection<ConfigurableDevice>();
            // Must run after GetSolutionDeviceByInterfaces, because it reads the working source
            // and multimeter to choose the default references.
            InitializeUsingSolutionDevices();
            #endregion

            // The forwarding handler is attached only if a recognizer opened during
            // GetSolutionDeviceByInterfaces. OnClosingWindow detaches it.
            if (IsRecognizer)
            {
                NotifyAIRTestStatusChanged += ElectricalTestProgramBaseViewModel_NotifyAIRTestStatusChanged;
            }
        }

        /// <summary>
        /// 创建面板视图模型
        /// </summary>
        /// <param name="uutInfo"></param>
        /// <returns></returns>
        public abstract UUTTestPanelViewModelBase CreateUUTTestPanel(UUTBaseInfo uutInfo);

        /// <summary>
        /// The panel is created from the record's UUT info, and the record is attached before
        /// InitializeOtherItemTestData so that call can read it.
        /// </summary>
        public virtual UUTTestPanelViewModelBase CreateUUTTestPanel(CalibrationRecord record)
        {
            var panel = CreateUUTTestPanel(record.UUTInfo);
            panel.CalRecord = record;
            panel.InitializeOtherItemTestData();
            return panel;
        }
        #endregion

        #region 初始化方案配置设备

        /// <summary>
        /// 获取方案中使用的设备
        /// </summary>
        public virtual void GetSolutionDeviceByInterfaces()
        {
            // Each call creates fresh collections and discards the previous device lists. Each
            // solution config is routed by comparing its interface ID with the name of the
            // interface type.
            SolutionMultimeters = new ObservableCollection<ConfigurableDevice>();

            SolutionMultiSources = new ObservableCollection<ConfigurableDevice>();

            SolutionMultiplexChannelDevices = new ObservableCollection<ConfigurableDevice>();
            foreach (InterfaceDeviceConfigViewModel config in TestConfiguration.TestSolution.SolutionConfigs)
            {
                if (config.InterfaceSolutionDevices?.Count > 0)
                {
                    if (config.InterfaceInfo.InterfaceID.Equals(typeof(IMultimeter).Name))
                    {
                        foreach (ConfigurableDevice configDevice in config.InterfaceSolutionDevices)
                        {
                            SolutionMultimeters.Add(configDevice);
                        }
                    }
                    else if (config.InterfaceInfo.InterfaceID.Equals(typeof(IMultiSource).Name))
                    {
                        foreach (ConfigurableDevice configDevice in config.InterfaceSolutionDevices)
                        {
                            SolutionMultiSources.Add(configDevice);
                        }
                    }
                    else if (config.InterfaceInfo.InterfaceID.Equals(typeof(IMultiplexChannelSwitch).Name))
                    {
                        foreach (ConfigurableDevice configDevice in config.InterfaceSolutionDevices)
                        {
                            SolutionMultiplexChannelDevices.Add(configDevice);
                        }
                    }
                    else if (config.InterfaceInfo.InterfaceID.Equals(typeof(Cal2.Device.Interfaces.Pressure.IInstrumentRecognizer).Name))
                    {
                        foreach (ConfigurableDevice configDevice in config.InterfaceSolutionDevices)
                        {
                            //方案中自动识别需要支持通讯功能
                            if (configDevice?.CreateCommInstance() == true && TestConfiguration.UUTType.UUTTypeID == UUTTypeConstant.E_DIGITAL_MULTIMETER_HANDHELD)
                            {
                                InitializeGen2AutoReader(configDevice);
                                EnabledReconginerImageToolTip = GlobalParam.Instance.IsSaveRecognizeImage && GlobalParam.Instance.IsShowRecognizeImage;
                            }
                        }
                    }
                }
            }
            // The first device of each kind becomes the working one. Either may be null when the
            // solution lacks that kind, and later code checks for this.
            WorkingMultimeter = SolutionMultimeters.FirstOrDefault();
            WorkingMultiSource = SolutionMultiSources.FirstOrDefault();

            #region 可切换标准源
            // A source that exposes its terminal layout supplies the drawing key, the terminal
            // image map and the reference terminals. Otherwise three default terminals and a
            // three-entry image map are used.
            IMultiSourcePortLine iMultiSourcePortLine = WorkingMultiSource?.CommInstance as IMultiSourcePortLine;
            if (iMultiSourcePortLine != null)
            {
                this.RefSvgResourceKey = iMultiSourcePortLine.GetImageKey();
                PortImageKeyDics = iMultiSourcePortLine.GetPortImageKeyDics();

                List<MultimeterRefPort> multimeterRefPorts = iMultiSourcePortLine.GetMultimeterPorts();
                RefPorts = new ObservableCollection<MultimeterRefPortModel>();
                if (multimeterRefPorts != null && multimeterRefPorts.Count > 0)
                {
                    foreach (MultimeterRefPort item in multimeterRefPorts)
                    {
                        RefPorts.Add(new MultimeterRefPortModel(item));
                    }
                }
            }
            else
            {
                List<MultimeterRefPort> multimeterRefPorts = new List<MultimeterRefPort> { MultimeterRefPort.RefV_Ω, MultimeterRefPort.RefCOM, MultimeterRefPort.RefmA };
                RefPorts = new ObservableCollection<MultimeterRefPortModel>();
                if (multimeterRefPorts != null && multimeterRefPorts.Count > 0)
                {
                    foreach (MultimeterRefPort item in multimeterRefPorts)
                    {
                        RefPorts.Add(new MultimeterRefPortModel(item));
                    }
                }


                PortImageKeyDics = new Dictionary<byte, string>
                {
                    {MultimeterRefPort.RefV_Ω.ID,"Fluke5730A_V"},
                    {MultimeterRefPort.RefmA.ID,"Fluke5730A_V"},
                    {MultimeterRefPort.RefΩ_4Wire.ID,"Fluke5730A_Ohm"}
                }; ;
            }
            #endregion

            # region 可切换标准源通道选择
            // Null when no channel-switch device is configured.
            WorkingMultiplexChannelDevice = SolutionMultiplexChannelDevices.FirstOrDefault();
            #endregion
        }
        #endregion

        #region 自动识读仪
        /// <summary>
        /// Opens the recognizer, resets the reader collection and switches the program into
        /// recognizer mode. With a cascade configuration, the first enabled cascade entry gets a
        /// cloned device with its own settings, registered events and a running monitor; the loop
        /// stops after that one. Without a cascade configuration no reader is added. Always returns
        /// true.
        /// </summary>
        private bool InitializeGen2AutoReader(ConfigurableDevice autoReader)
        {
            if (autoReader?.CreateCommInstance() ?? false)
            {
                SolutionAutoReaders = new ObservableCollection<AutoReaderViewModel>();
                this.IsRecognizer = true;
                if (!string.IsNullOrEmpty(autoReader.CurrentCommunicationConfig?.CascadeConfig))
                {
                    var cascadeConfig = CascadeCommConfig.LoadConfig(autoReader.CurrentCommunicationConfig.CascadeConfig);
                    var cascadeDeviceCommConfigs = cascadeConfig.DeviceConfigs.Where(t => t.IsEnable);
                    foreach (CascadeDeviceCommConfig commConfig in cascadeDeviceCommConfigs)
                    {
                        // The clone's driver is dropped and recreated so that it binds to the
                        // cascade entry's settings. If the driver can parse the entry's inner
                        // config string, the parsed configuration replaces the one from
                        // GetCommConfig.
                        var newDevice = autoReader.Clone() as ConfigurableDevice;
                        newDevice.CurrentCommunicationConfig = cascadeConfig.GetCommConfig(commConfig);
                        if (newDevice.CommInstance is ICommunicationConfigurationExtension instance)
                        {
                            var communicationConfiguration = instance.StringToCommunicationConfiguration(commConfig.InnerConfigString);
                            newDevice.CurrentCommunicationConfig = communicationConfiguration;
                        }
                        // 清空设备实例，以便按新的通讯配置重新创建
                        newDevice.CommInstance = null;

                        newDevice.CreateCommInstance();
                        // The new driver is initialised with the chosen settings, and its barcode
                        // and task events are hooked before its view model starts monitoring.
                        newDevice.CommInstance.InitializeCommunication(newDevice.CurrentCommunicationConfig);
                        RegisterRecognizer(newDevice);
                        AutoReaderViewModel autoReaderVm = new AutoReaderViewModel(newDevice, this, emptyValueStr);
                        autoReaderVm.StartMonitor();
                        // The reader collection is bound to the UI, so the add runs on the
                        // dispatcher.
                        DispatcherInvoke(() =>
                        {
                            SolutionAutoReaders.Add(autoReaderVm);
                        });
                        break;
                    }
                }

            }

            return true;
        }
        #endregion

        /// <summary>
        /// 初始化校对项
        /// </summary>
        public virtual bool InitCalibrationProfile()
        {
            // First loads each panel's profile. Then, only if every panel has a profile whose
            // point list is null or non-empty, the first panel's UUT becomes the single UUT object
            // and its profile becomes the program profile. Always returns false, and the callers
            // shown ignore the result.
            if (UUTTestPanels != null && UUTTestPanels.Count > 0)
            {
                foreach (var dutPanel in UUTTestPanels)
                {
                    InitDUTCalibrationProfile(dutPanel);
                }
                var hasCalibrationPointPanels = UUTTestPanels.All(t => t.UUTInfo.DUTProfile != null && (t.UUTInfo.DUTProfile.Points == null || t.UUTInfo.DUTProfile.Points.Count > 0));
                if (hasCalibrationPointPanels)
                {
                    TestConfiguration.UUTObjects.Clear();
                    TestConfiguration.UUTObjects.Add(UUTTestPanels[0].UUTInfo);

                    #region 工作站添加校准点
                    // Cannot be null here, because the check above required a profile on every
                    // panel of a non-empty list.
                    var firstPanel = UUTTestPanels.Where(t => t.UUTInfo.DUTProfile != null).FirstOrDefault();
                    CalibrationProfileBase profile = firstPanel.UUTInfo.DUTProfile;

                    CalibrationProfile = profile as ElectricalCalibrationProfile;
                    TestConfiguration.Profile = CalibrationProfile;
                    #endregion
                }
            }

            return false;
        }

        /// <summary>
        /// For a multimeter profile, the program profile first takes the panel profile's model. The
        /// panel's test data, other items and graph are then initialised. Returns false only for a
        /// null panel; a panel without a profile is left untouched and still returns true.
        /// </summary>
        public bool InitDUTCalibrationProfile(UUTTestPanelViewModelBase dutPanel)
        {
            if (dutPanel == null)
            {
                return false;
            }
            if (dutPanel.UUTInfo.DUTProfile != null)
            {
                #region 工作站添加校准点
                var sourceProfile = CalibrationProfile as DigitalMultimeterCalibrationProfile;
                if (sourceProfile != null)
                    sourceProfile.Model = (dutPanel.UUTInfo.DUTProfile as DigitalMultimeterCalibrationProfile)?.Model;
                #endregion

                IsShowReCalibration = false;
                TestConfiguration.Profile = CalibrationProfile;
                #region 加载相关检定数据
                dutPanel.InitializeTestData();
                dutPanel.InitializeOtherItemTestData();
                #endregion

                dutPanel.InitialGraph();
            }

            return true;
        }

        /// <summary>
        /// 初始化工作站符合配置条件
        /// </summary>
        protected virtual void InitialTestProgramStationConfig()
        {
            #region 在初始化UUTTestPanel，TestProgramStation之前先初始化站点设置
            // 初始化界面通用配置
            ReadStationInfos();
            if (GlobalParam.Instance.CalDateOnlyToadyOrLater)
            {
                CalDateStartSelect = DateTime.Now;
            }
            #endregion

            // Under the JJG standard the business type selector is shown only when more than one
            // type exists. Calibration is the default, GetBusinessType may override it, and a
            // result missing from the list falls back to the list's first entry.
            BusinessTypeList = BusinessType.GetAllTypes();
            #region 业务类型相关
            if (TestConfiguration.Configuration.StandardType == IndustryStandardType.JJG)
            {
                BizTypeVisibility = BusinessTypeList?.Count > 1;
                BusinessType = BusinessType.Calibration;
            }
            else
            {
                BizTypeVisibility = false;
                BusinessType = BusinessType.Calibration;
            }

            BusinessType businessType = GetBusinessType();
            if (businessType != BusinessType.Unknow)
            {
                BusinessType = businessType;
            }

            if (BusinessTypeList?.Contains(BusinessType) == false)
            {
                BusinessType = BusinessTypeList.FirstOrDefault();
            }
            #endregion
            // StationSetting must already exist, because the toggle defaults are read from it.
            LoadWindowCommandSettings();
        }

        /// <summary>
        /// 当屏幕主窗体打开触发的事件
        /// </summary>
        public virtual void OnActivatedWindow()
        {
            // Runs only when panels exist. Windows opened from the data centre or a shortcut never
            // clear firstActivated, so they never auto-start and keep being checked on later
            // activations.
            if (!(this.TestConfiguration != null && UUTTestPanels != null) || UUTTestPanels.Count <= 0) return;
            if (!firstActivated) return;
            if (TestConfiguration.CallEntry != TestProgramConfiguration.TestProgramCallEntry.DataCenter
                && !(TestConfiguration.CallEntry == TestProgramConfiguration.TestProgramCallEntry.MyShortcut))
            {
                /* 根据全局变量是否自动开始启动控制 */
                firstActivated = false;
                if (GlobalParam.Instance.IsAutoStartTestProgram)
                {
                    StartCalibration();
                }
            }
        }
       
        #region 开始检定
        /// <summary>
        /// 开始检定按钮触发的方法
        /// </summary>
        protected void StartCalibration()
        {
            // In recognizer mode, a start is refused unless the reader of every enabled station
            // has authorisation; disabled stations are ignored. StartCalibrate may then still ask
            // for a password.
            if (!CanStartCalibration) return;

            if (this.IsRecognizer && !(this.TestProgramStations.All(t => t.Enabled == false || t.AutoReader.HasAuthorization == true)))
            {
                ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MESSAGE_ERROR"), LanguageHelper.Instance.GetString("LANG_AUTOMATICCOLLECTION_MOBILEAPPCANNOTSTARTCALIBRATIONINFO"));
                return;
            }
            StartCalibrate();
        }

        /// <summary>
        /// 停止检定
        /// </summary>
        private void StopCalibration()
        {
            StopCalibration(false);
        }

        /// <summary>
        /// 暂停
        /// </summary>
        private void PauseCalibration()
        {
            // Pause and continue only change the status. SetPauseStatus polls while the status is
            // Paused, and setting Calibrating ends that loop.
            this.ProgramStatus = TestProgramStatus.Pausing;
        }

        /// <summary>
        /// 继续
        /// </summary>
        private void ContinueCalibration()
        {
            this.ProgramStatus = TestProgramStatus.Calibrating;
        }

        /// <summary>
        /// Empty hook; subclasses supply re-calibration.
        /// </summary>
        protected virtual void ReCalibration()
        {
        }

        /// <summary>
        /// 暂停
        /// </summary>
        protected virtual void SetPauseStatus()
        {
            // Puts a real, online source into standby and hides its readback. It then blocks the
            // calling thread, polling every 300 ms, until the status leaves Paused through
            // continue, stop or a gear step. Source errors are logged and do not prevent pausing.
            // When a stop is already under way, nothing is changed.
            try
            {
                if (!SystemTestDevice.IsTestMode)
                {
                    if (this.ProgramStatus == TestProgramStatus.Stopping || this.ProgramStatus == TestProgramStatus.Stopped)
                    {
                        return;
                    }
                    if (WorkingMultiSource != null && WorkingMultiSource.CommInstance != null && !WorkingMultiSource.CommInstance.IsVirtualed && WorkingMultiSource.CommInstance.Online)
                    {
                        SetMultiSourceStandBy();
                        IsShowSourceInfo = false;
                    }

                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
            ///当状态不是停止时，图形状态设置为暂停
            if (this.ProgramStatus == TestProgramStatus.Stopping || this.ProgramStatus == TestProgramStatus.Stopped)
            {
            }
            else
            {
                // The status becomes Paused only here, after standby was requested, so Continue
                // appears only once the source has been handled.
                this.ProgramStatus = TestProgramStatus.Paused;
                while (this.ProgramStatus == TestProgramStatus.Paused)
                {
                    System.Threading.Thread.Sleep(300);
                }
            }
        }
        #endregion

        #region 检定配置

        private void OpenStationConfig()
        {
            // A new settings view model is created each time the dialog opens. Environment info is
            // written to the ini file first, so the dialog starts from the profile's current
            // values. Changes are applied only when the dialog returns true.
            StationSetting = CreateElectricalStationModeConfigVm();
            if (StationSetting != null)
            {
                GlobalDAO.SaveEnvironmentInfoToIniFile(CalibrationProfile);
                bool? result = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_PressureTestProgram_PressureStationModeConfigView", StationSetting, this.View, this.MyWindow);
                if (result.HasValue && result.Value == true)
                {
                    SaveStationConfig();
                }
            }
        }

        protected virtual void SaveStationConfig()
        {
            var initUUTTestPanelData = StationSetting.IsInitDUTCalibrationProfile;
            // Reloads environment info into the profile from the ini file and the database, since
            // the dialog may have changed it.
            LoadEnvironmentInfo(CalibrationProfile);

            this.IsShowBusinessType = StationSetting.IsShowBusinessType;
            LoadEnvironmentInfo(CalibrationProfile);

            #region 自动识别
            // Recognizer hardware is reopened only when the dialog reports a recognizer change.
            // Readers are closed, the first recognizer device is reopened, stations are rebuilt
            // with reset data, and the layout is recalculated.
            if (this.IsRecognizer && StationSetting.IsRecognizerChanged)
            {
                CloseInstrumentReader();
                InitializeGen2AutoReader(TestSolutionAuthorityHelper.GetFirstInterfaceDevice(TestConfiguration.TestSolution, typeof(Cal2.Device.Interfaces.Pressure.IInstrumentRecognizer)));
                InitialTestProgramStations(false, true);
                RecalculateSize();
            }
            #endregion

            #region 业务类型相关
            BusinessType = StationSetting.BusinessType;
            #endregion
            #region 用户地点,特征
            #region 给检定文件添加环境信息
            TestConfiguration.WorkMedium = StationSetting.WorkMedium;

            if (TestConfiguration?.Profile != null)
            {
                TestConfiguration.Profile.CalPlace = StationSetting.CalPlace;
            }
            if (CalibrationProfile != null)
            {
                CalibrationProfile.CalPlace = StationSetting.CalPlace;
            }
            #endregion
            #endregion
            #region 使用标准表
            // The reference choice is copied to both the configuration and this view model. When
            // specified references are off, the defaults are rebuilt from the working devices.
            TestConfiguration.IsUsingSpecifiedReference = StationSetting.IsUsingSpecifiedReferences;
            TestConfiguration.IsAddInnerModuleInfo = StationSetting.IsAddInnerModuleInfo;
            TestConfiguration.UsingReferenceGroups = StationSetting.UsingReferenceGroups;
            TestConfiguration.UsingReferences = StationSetting.UsingReferences;
            TestConfiguration.MeasurementReferenceDeviceID = StationSetting.MeasurementReferenceDeviceID;
            UsingReferences = StationSetting.UsingReferences;

            if (!StationSetting.IsUsingSpecifiedReferences)
            {
                InitializeUsingSolutionDevices();
            }


            #region 方案主标准器
            UsingMeasurementStandards = new List<string>();
            UsingMeasurementStandardInfos = new List<MeasurementStandardInfo>();
            foreach (MeasurementStandardInfo mi in StationSetting.TestSolutionMStandarInfoList)
            {
                UsingMeasurementStandards.Add(mi.ID);
                UsingMeasurementStandardInfos.Add(mi);
            }
            #endregion
            #endregion

            #region 数字表配置业务类型
            // With a global business type, stations drop their own type. Otherwise, stations
            // without a type inherit the current one and refresh their UUT binding.
            if (TestProgramStations?.Count > 0)
            {
                foreach (ElectricalTestProgramStationViewModel item in TestProgramStations)
                {
                    if (StationSetting.GlobalConfigBusinessType)
                    {
                        item.UUT.BusinessTypeID = null;
                    }
                    else
                    {
                        if (item.UUT.BusinessTypeID == null)
                        {
                            item.UUT.BusinessTypeID = BusinessType.TypeID;
                            item.RaiseUUTChanged();
                        }
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// The ini flag decides whether environment values are ranges. A missing value means no
        /// range, "0" means off, and any other text means on. Values are then loaded from the
        /// database, and temperatures are converted to Celsius.
        /// </summary>
        public virtual void LoadEnvironmentInfo(CalibrationProfileBase calibrationProfile)
        {
            if (calibrationProfile != null)
            {
                string isUsingRange = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "CalibrationConfig.ini", "Environment", "IsEnviromentUsingRange");
                if (string.IsNullOrEmpty(isUsingRange))
                {
                    calibrationProfile.IsEnvironmentRange = false;
                }
                else
                {
                    calibrationProfile.IsEnvironmentRange = isUsingRange == "0" ? false : true;
                }
                GlobalDAO.GetEnvironmentInfo(calibrationProfile);

                //如果数据库中读取的数据和文件中保存的单位不一致时，则转换；统一转换成摄氏度单位
                GlobalDAO.ConvertEnvitonmentTemperatureUnit(calibrationProfile);
            }
        }

        #region 数据中心
        /// <summary>
        /// 打开数据中心
        /// </summary>
        public virtual void OpenDataCenter()
        {
        }
        /// <summary>
        /// 保存当前界面数据
        /// </summary>
        protected virtual void SaveTestData()
        {
            // A message appears only on success; failures are reported inside
            // BuildAndSaveCalibrationRecord.
            bool isSuccess = BuildAndSaveCalibrationRecord(UUTTestPanels, false);
            if (isSuccess)
            {
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_COMMON_SAVESUCCESSFULLY"));
            }
        }

        /// <summary>
        /// 上传检定记录到服务器
        /// </summary>
        private void UpLoadRecords()
        {
        }

        #endregion

        /// <summary>
        /// 下一档
        /// </summary>
        private void CalNextGear()
        {
            // Gear steps only set the status; the procedure thread acts on CalNextPoint or
            // CalPreviousPoint.
            this.ProgramStatus = TestProgramStatus.CalNextPoint;
        }

        /// <summary>
        /// 上一档
        /// </summary>
        private void CalPreviousGear()
        {
            this.ProgramStatus = TestProgramStatus.CalPreviousPoint;
        }

        /// <summary>
        /// 退出
        /// </summary>
        protected virtual void Exit()
        {
            RaiseCloseRequest(true);
        }

        /// <summary>
        /// 当设置是否显示业务类型，触发保存数据命令。
        /// </summary>
        /// <param name="param"></param>
        protected virtual void OnBusinessTypeChecked(object param)
        {

        }
        /// <summary>
        /// 当主程序窗体呈现时触发的方法
        /// </summary>
        protected virtual void OnContentRendered()
        {
            //界面主窗口加载完成后，为工作站加载自动识别
            InitialTestProgramStations(false, true);
        }


        /// <summary>
        /// 当窗口大小改变时触发的方法
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnWindowSizeChanged(SizeChangedEventArgs e)
        {
            // Only events whose source is the window itself are used. The width is always stored,
            // the height only when it changed, and RecalculateSize lets subclasses re-lay out the
            // view.
            Window window = e.Source as Window;
            if (window == null) return;
            WindowWidth = (int)e.NewSize.Width;
            if (WindowHeight != (int)e.NewSize.Height)
            {
                WindowHeight = (int)e.NewSize.Height;
            }

            RecalculateSize();
        }

        protected virtual void RecalculateSize()
        {
        }
        /// <summary>
        /// 当屏幕主窗体关闭触发的命令，需要触发注销消息枢纽，释放资源。
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnClosingWindow(System.ComponentModel.CancelEventArgs e)
        {
            // Closing is refused while Start is hidden, that is, while a run is active or
            // stopping. Otherwise panels and sources are shut down, station state is saved,
            // readers are released, the status handler is detached, and the TDAPComponentHelper
            // device is stopped and disposed. Bindings are cleared before the close proceeds.
            if (StartButtonVisibility != Visibility.Visible)
            {
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_CALIBRATIONCONNOTEXIT"));
                e.Cancel = true;
            }
            else
            {
                // OnStoppingCalibration runs on a pool thread, and the wait is capped at 30 s, so
                // closing continues even if a device does not respond.
                StartCommunicateAction(OnStoppingCalibration).AsyncWaitHandle.WaitOne(CloseSolutionDevicesWaitTimeout);
                SaveStationInfos();
                CloseInstrumentReader();
                NotifyAIRTestStatusChanged -= ElectricalTestProgramBaseViewModel_NotifyAIRTestStatusChanged;
                if (TDAPComponentHelper != null)
                {
                    TDAPComponentHelper.TDAPDevice?.StopGetLiveData();
                    TDAPComponentHelper.DisposeComponent();
                }
                this.Dispose();
                Binding.ClearAll();
                e.Cancel = false;
            }
        }

        /// <summary>
        /// 选择参考设备
        /// </summary>
        protected virtual void SelectReference()
        {
            // Reference selection is blocked during a run. Only the measurement reference ID is
            // taken back from the dialog, whatever the dialog returned.
            if (IsCalibratingStatus) return;
            TesSolutionLabDeviceViewModel stationSetting = new TesSolutionLabDeviceViewModel(UsingReferences, MeasurementReferenceDeviceID);
            bool? result = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_SystemConfiguration_TesSolutionLabDeviceView", stationSetting, this.View, this.MyWindow);
            this.MeasurementReferenceDeviceID = stationSetting.MeasurementReferenceDeviceID;
        }
        /// <summary>
        /// 创建对应系统配置视图模型
        /// </summary>
        /// <returns></returns>
        protected virtual ElectricalStationModeConfigBaseViewModel CreateElectricalStationModeConfigVm()
        {
            return new ElectricalStationModeConfigBaseViewModel(true, TestConfiguration);
        }

        /// <summary>
        /// 初始化设置设备方案对应的设备
        /// </summary>
        protected virtual void InitializeUsingSolutionDevices()
        {
            // Specified references from the configuration win when enabled and non-empty.
            // Otherwise the list is rebuilt from the working source and, when it is a different
            // device, the working multimeter, each only when it has lab device info.
            UsingMeasurementStandards = TestConfiguration.UsingMeasurementStandards;

            #region 使用标准表
            if (TestConfiguration.IsUsingSpecifiedReference &&
                TestConfiguration.UsingReferences != null && TestConfiguration.UsingReferences.Count > 0)
            {
                UsingReferences = TestConfiguration.UsingReferences;
            }
            else
            {
                UsingReferences = new ObservableCollection<ConfigurableDevice>();
                if (this.WorkingMultiSource != null && this.WorkingMultiSource.LabDeviceInfo != null)
                {
                    AddRefereneceLabDevice(UsingReferences, new ObservableCollection<LabDevice> { this.WorkingMultiSource.LabDeviceInfo });
                }
                if (this.WorkingMultimeter != null && this.WorkingMultimeter != this.WorkingMultiSource && this.WorkingMultimeter.LabDeviceInfo != null)
                {
                    AddRefereneceLabDevice(UsingReferences, new ObservableCollection<LabDevice> { this.WorkingMultimeter.LabDeviceInfo });
                }
            }
            #endregion
        }

        /// <summary>
        /// Converts lab devices to configurable devices through the DAO. A source that reports
        /// accuracy data but has no IMultiSource indicator gets one built from its driver's
        /// correction list, and the lab device is saved with the new specification XML. Only
        /// devices with a non-virtual driver are added to the target.
        /// </summary>
        protected void AddRefereneceLabDevice(ObservableCollection<ConfigurableDevice> targetDevices, ObservableCollection<LabDevice> newDevices)
        {
            ObservableCollection<ConfigurableDevice> configurableDevices = LabDeviceDAO.GetConfigurableDevices(newDevices);
            if (configurableDevices != null)
            {
                foreach (ConfigurableDevice configurableDevice in configurableDevices)
                {
                    #region 提取源的校准修正值
                    if (configurableDevice.CommInstance is IMultiSourceAccuracyInfo)
                    {
                        if (configurableDevice.LabDeviceInfo.TechnicalIndicatorManager.GetTechnicalIndicator("IMultiSource") == null)
                        {
                            var technicalIndicatorMultifunctionSource = new MultifunctionSourceTechnicalIndicator();
                            technicalIndicatorMultifunctionSource.CorrectionList = new ObservableCollection<CorrectionBase>((configurableDevice.CommInstance as IMultiSourceAccuracyInfo).GetCorrectionList());
                            configurableDevice.LabDeviceInfo.TechnicalIndicatorManager.TechnicalIndicators.Add(technicalIndicatorMultifunctionSource);
                            configurableDevice.LabDeviceInfo.TechnicalSpecification = configurableDevice.LabDeviceInfo.TechnicalIndicatorManager.BuildXml();
                            LabDeviceDAO.Save(configurableDevice.LabDeviceInfo);
                        }
                    }
                    #endregion

                    if (configurableDevice.CommInstance != null && !configurableDevice.CommInstance.IsVirtualed)
                    {
                        targetDevices.Add(configurableDevice);
                    }
                }
            }
        }

        /// <summary>
        /// F5 continues when paused and starts when idle. It acts only if the shortcut is enabled
        /// globally and starting is allowed. Exceptions are swallowed, so a keypress never surfaces
        /// an error.
        /// </summary>
        private void F5ShortcutKeyTrigger()
        {
            try
            {
                if (GlobalParam.Instance.IsEnableStartCalibrationShortcutKey && CanStartCalibration
                    && (ProgramStatus == TestProgramStatus.Finished || ProgramStatus == TestProgramStatus.Stopped || ProgramStatus == TestProgramStatus.NoStartup || ProgramStatus == TestProgramStatus.Paused))
                {
                    if (ProgramStatus == TestProgramStatus.Paused)
                    {
                        ContinueCalibration();
                    }
                    else
                    {
                        StartCalibration();
                    }
                }
            }
            catch
            {

            }
        }

        private void CtrlAndF5ShortcutKeyTrigger()
        {

            try
            {
                // Ctrl+F5 and Alt+F5 use the same enable flags as the Stop and Pause buttons, so a
                // shortcut works only when its button would.
                if (GlobalParam.Instance.IsEnableStopCalibrationShortcutKey && IsStopCalibration)
                {
                    StopCalibration();
                }
            }
            catch
            {
            }
        }

        private void AltAndF5ShortcutKeyTrigger()
        {
            try
            {
                if (GlobalParam.Instance.IsEnablePauseCalibrationShortcutKey && IsPauseCalibration)
                {
                    PauseCalibration();
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// 异步执行停止采集动作
        /// </summary>
        /// <returns></returns>
        public virtual void OnStoppingCalibration()
        {
            // Test mode skips device shutdown. Panels stop in parallel; then every non-virtual
            // source is closed if online, and custom drivers unload their script contract. Each
            // failure is logged on its own, so one device does not stop the others from closing.
            if (SystemTestDevice.IsTestMode)
            {
                return;
            }
            try
            {
                UUTTestPanels.AsParallel().ForAll((panelViewModel) =>
                {
                    try
                    {
                        panelViewModel.OnStoppingCalibration();
                    }
                    catch (Exception ex)
                    {
                        Cal2Logger.Instance.Exception(ex);
                    }
                });

                // The source list is copied into a concurrent bag before the parallel pass, so the
                // bound collection is not enumerated from several threads.
                var concurrentBag = new ConcurrentBag<ConfigurableDevice>(SolutionMultiSources);
                concurrentBag.AsParallel().ForAll((device) =>
                {
                    try
                    {
                        if (device.CommInstance != null && !device.CommInstance.IsVirtualed)
                        {
                            if (device.CommInstance.Online)
                                device.CommInstance.Close();
                            if (device.CommInstance is ICustomDevice)
                                (device.CommInstance as ICustomDevice).UnloadScriptContract();
                        }
                    }
                    catch (Exception ex)
                    {
                        Cal2Logger.Instance.Exception(ex);
                    }
                });
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        #region 异步调用方法
        /// <summary>
        /// 异步调用方法
        /// </summary>
        /// <param name="communicateAction"></param>
        /// <returns></returns>
        private IAsyncResult StartCommunicateAction(Action communicateAction)
        {
            // Delegate.BeginInvoke runs the action on a thread-pool thread. OnClosingWindow uses
            // the returned wait handle to bound its wait.
            IAsyncResult result = communicateAction.BeginInvoke(null, null);
            return result;
        }
        #endregion

        /// <summary>
        /// 开始
        /// </summary>
        public void StartCalibrate()
        {
            #region 根据全局变量判断是否启动密码
            // An optional password prompt guards each start, and a refused prompt returns before
            // any thread exists. The main thread is a background thread, so it does not keep the
            // process alive, and it receives the UI culture for localised messages.
            if (GlobalParam.Instance.ProfileParameterDisplay.IsPasswordRequiredInCalibration)
            {
                if (!PermissionHelper.PermissionValidation(this.Title))
                {
                    return;
                }
            }
            #endregion
            calibrationMainThread = new Thread(Calibrate);
            calibrationMainThread.IsBackground = true;
            calibrationMainThread.Name = "calibrationMainThread";
            LanguageHelper.Instance.SetNonUIThreadCulture(calibrationMainThread);
            calibrationMainThread.Start();

        }

        /// <summary>
        /// 开始检定
        /// </summary>
        public virtual void Calibrate()
        {
            try
            {
                // A second start while initialising is ignored. Environment info is saved, panel
                // data is reset if requested, and the source is initialised before any thread
                // starts. A source that fails to initialise stops the run.
                if (ProgramStatus == TestProgramStatus.Initializing) return;
                GlobalDAO.SaveEnvironmentInfoToIniFile(CalibrationProfile);
                if (IsInitializeCalibration)//初始化
                {
                    InitializeCalibration();
                }

                //初始化标准表工作状态
                if (!InitializeWorkingCheckSource())
                {
                    ///初始化失败，发生错误停止检定
                    StopCalibration(false);
                    return;
                }

                #region 读取标准源实时输出
                // The readback thread and the subclass's procedure thread run side by side. The
                // readback loop exits by itself once the status becomes finished, stopping or
                // stopped.
                readMultiSourceLiveDataThread = new Thread(ReadMultiSourceLiveData);
                readMultiSourceLiveDataThread.IsBackground = true;
                readMultiSourceLiveDataThread.Name = "ReadCheckSourceLiveDataThread";
                LanguageHelper.Instance.SetNonUIThreadCulture(readMultiSourceLiveDataThread);
                readMultiSourceLiveDataThread.Start();
                #endregion
                #region 启动检定过程

                calibrationProcedureThread = new Thread(CalibrationProcess);
                calibrationProcedureThread.IsBackground = true;
                calibrationProcedureThread.Name = "CalibrationProcedureThread";
                LanguageHelper.Instance.SetNonUIThreadCulture(calibrationProcedureThread);
                calibrationProcedureThread.Start();
                // Elapsed time is cleared, and the start stamp set, only after the procedure
                // thread has started.
                FinishTestDate = null;
                TestElapsedTime = "";
                StartTestDate = DateTime.Now;
                RaiseSetFocusRequest();
                System.Threading.Thread.Sleep(100);
                // Polls every 100 ms until the procedure thread ends or a stop begins. Breaking
                // out on Stopping avoids a second StopCalibration, because the status checks below
                // skip stopping and stopped.
                while (calibrationProcedureThread.IsAlive && calibrationProcedureThread.ThreadState != ThreadState.Stopped)
                {
                    System.Threading.Thread.Sleep(100);
                    if (ProgramStatus == TestProgramStatus.Stopping)
                    {
                        break;
                    }
                }
                #endregion

                // Finished means the procedure completed, so StopCalibration(true) saves the
                // records. Any other status except stopping or stopped, for example a procedure
                // that returned while still Calibrating, is treated as an abnormal end.
                if (ProgramStatus == TestProgramStatus.Finished)///正常完成
                {
                    StopCalibration(true);
                }
                else if (ProgramStatus != TestProgramStatus.Stopping && ProgramStatus != TestProgramStatus.Stopped)///由于错误或异常，或其他原因终止
                {
                    StopCalibration(false);
                }
            }
            catch (MachineException)
            {
                ///发生设备错误停止检定
                StopCalibration(false);
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                ///发生错误停止检定
                StopCalibration(false);
            }
            finally
            {
                IsInitializeCalibration = true;
            }

        }



        /// <summary>
        /// 初始化
        /// </summary>
        public virtual void InitializeCalibration()
        {
            // Panels are reset on the UI thread because their data is bound. Re-calibration and
            // re-calibration of a point keep the existing data.
            ProgramStatus = TestProgramStatus.Initializing;

            DispatcherInvoke(() =>
            {
                if (!IsReCalibration && !this.IsReCalPoint)
                {
                    foreach (UUTTestPanelViewModelBase dutPanel in UUTTestPanels)
                    {
                        dutPanel.InitializeTestData();
                    }
                }

            });
        }

        /// <summary>
        /// 检定过程，内容留给具体的实现类去实现
        /// </summary>
        protected virtual void CalibrationProcess()
        {
        }

        /// <summary>
        /// 保存采集数据之前
        /// </summary>
        protected virtual void BeforeSaveCalibrationData()
        {
        }

        /// <summary>
        /// 停止检定
        /// </summary>
        /// <param name="normalFinished"></param>
        protected virtual void StopCalibration(bool normalFinished = true)
        {
            /*
             * 首先设置线程的状态为正在停止，以使其他监听线程停止
             */
            ///当状态不是正常完成时，图形状态设置为正在停止
            if (!normalFinished)
            {
                // On an abnormal stop the status becomes Stopping first, which ends the readback
                // loop and signals the procedure thread. The source is then put into standby
                // before the threads are waited for.
                ProgramStatus = TestProgramStatus.Stopping;
            }
            try
            {
                ///将标准表设置为待机模式
                SetMultiSourceStandBy();
                ///不再显示源的输出信息
                IsShowSourceInfo = false;
                
                ///等待后台过程线程停止,不超过10次（1秒）
                int loopTimes = 0;
                // Waits at most ten rounds of 0.1 s for the readback and procedure threads to
                // reach Stopped; a null readback thread counts as stopped. After the eleventh
                // round, any thread still running is aborted.
                while (!(readMultiSourceLiveDataThread == null || readMultiSourceLiveDataThread.ThreadState == ThreadState.Stopped)
                || (calibrationProcedureThread != null && calibrationProcedureThread.ThreadState != ThreadState.Stopped))
                {
                    DispatcherSleeper.Sleep(0.1);
                    if (++loopTimes > 10)
                    {
                        break;
                    }
                }

                ///异常中断检定线程
                if (loopTimes > 10)
                {
                    if (readMultiSourceLiveDataThread != null && readMultiSourceLiveDataThread.ThreadState != ThreadState.Stopped)
                    {
                        readMultiSourceLiveDataThread.Abort();
                    }
                    if (calibrationProcedureThread != null && calibrationProcedureThread.ThreadState != ThreadState.Stopped)
                    {
                        calibrationProcedureThread.Abort();
                    }
                }

                ///当状态不是正常完成时，主线程的状态为停止
                if (!normalFinished)
                {
                    // An abnormal stop aborts the calibration main thread. When this runs on that
                    // thread itself, as it does from Calibrate, the ThreadAbortException is caught
                    // below and the finally block still runs before the thread ends.
                    calibrationMainThread.Abort();
                }
                else
                {
                    RaiseSetFocusRequest();
                    System.Threading.Thread.Sleep(100);
                }
            }
            catch (ThreadAbortException)///中断异常
            {
            }
            catch (UserException)///用户异常，直接不提示
            {
            }
            catch (MachineException)///设备异常，直接不提示
            {
            }
            catch (Exception ex)
            {
                DispatcherInvoke(() =>
                {
                    ACalMessageBox.ShowError(ex.Message);
                });
                Cal2Logger.Instance.Exception(ex);
            }
            finally
            {
                ///当状态不是正常完成时，主线程的状态为停止
                if (!normalFinished)
                    ProgramStatus = TestProgramStatus.Stopped;

                // Every stop resets the readouts and the standby flag and stamps the finish time.
                // Only a normal finish saves records, on the UI thread, because the panels are
                // bound.
                CurrentSetPoint = null;
                RealElectricOutputSource = PhysicalQuantity.Empty;
                CurrentMultimeterSourceType = SourceType.Unknown;
                IsStandByMode = false;
                FinishTestDate = DateTime.Now;

                if (normalFinished)
                {
                    // 保存测试数据
                    DispatcherInvoke(() =>
                    {
                        BuildAndSaveCalibrationRecord(UUTTestPanels, false);
                    });
                }

            }

        }
        #region 检定结果处理

        #region "共有"
        /// <summary>
        /// 构建采集测试数据，并根据需要保存
        /// </summary>
        public virtual bool BuildAndSaveCalibrationRecord(ObservableCollection<UUTTestPanelViewModelBase> uutTestPanels, bool isOnlyBuild)
        {
            // Builds one calibration record per checked panel and optionally saves them. It
            // updates the UUT caches from enabled stations, refreshes the station lists, computes
            // or marks test data, and builds records under one batch number. It then computes
            // uncertainty, assigns plugin record numbers, and finally saves and logs. Returns true
            // only when at least one record was built and, unless isOnlyBuild, the save succeeded.
            try
            {
                string testData_Type_Name = "";
                RecordNoResponseMsg recordNoResponse = null;
                int calibrationRecordCount = 0;
                // Batch number shared by every record of this call: the local time to the second,
                // 14 digits. Two saves in the same second get the same number.
                var currentStationSN = DateTime.Now.ToString("yyyyMMddHHmmss");
                ObservableCollection<CalibrationRecord> calibrationRecords = new ObservableCollection<CalibrationRecord>();

                #region UUT 缓存集合

                //缓存 最终的UUT Name值
                foreach (var station in TestProgramStations)
                {
                    if (uutTestPanels.Contains(station.UUTPanel) && station.Enabled)
                    {
                        // Station UUTs are marked temporary. Unless the global setting saves them
                        // as standard UUTs, their customer text is resolved or created first
                        // through SaveCustomer.
                        station.UUT.IsTemporaryUUT = true;
                        if (!GlobalParam.Instance.IsSaveStationUUT) // 判断是否保存为标准UUT
                        {
                            SaveCustomer(station.UUT);
                        }

                        station.UpdateUUTPanelUUTInfo();
                        DispatcherInvoke(() =>
                        {
                            // New non-empty values are added to the shared caches on the UI
                            // thread. For names and manufacturers this raises CollectionChanged,
                            // which sets the station-list-changed flag.
                            if (!string.IsNullOrEmpty(station.UUT.Name) && !UUTNameListCache.Contains(station.UUT.Name))
                            {
                                UUTNameListCache.Add(station.UUT.Name);
                            }
                            if (!string.IsNullOrEmpty(station.UUT.Model) && !UUTModelListCache.Contains(station.UUT.Model))
                            {
                                UUTModelListCache.Add(station.UUT.Model);
                            }
                            // 缓存 所有站点的生产厂商名称
                            if (!string.IsNullOrEmpty(station.UUT.ManufacturerName) && !UUTManufacturerNameListCache.Contains(station.UUT.ManufacturerName))
                            {
                                UUTManufacturerNameListCache.Add(station.UUT.ManufacturerName);
                            }
                            // 缓存 所有站点的安装地点
                            if (!string.IsNullOrEmpty(station.UUT.InstallLocation) && !UUTInstallLocationListCache.Contains(station.UUT.InstallLocation))
                            {
                                UUTInstallLocationListCache.Add(station.UUT.InstallLocation);
                            }
                            // 缓存 所有站点的安装方式
                            if (!string.IsNullOrEmpty(station.UUT.InstallMode) && !UUTInstallModeListCache.Contains(station.UUT.InstallMode))
                            {
                                UUTInstallModeListCache.Add(station.UUT.InstallMode);
                            }
                            // 缓存 所有站点的连接方式
                            if (!string.IsNullOrEmpty(station.UUT.ConnectionType) && !UUTConnectionTypeListCache.Contains(station.UUT.ConnectionType))
                            {
                                UUTConnectionTypeListCache.Add(station.UUT.ConnectionType);
                            }
                            // 缓存 所有站点的其他信息
                            if (!string.IsNullOrEmpty(station.UUT.OtherInformation) && !UUTOtherInformationListCache.Contains(station.UUT.OtherInformation))
                            {
                                UUTOtherInformationListCache.Add(station.UUT.OtherInformation);
                            }
                        });
                    }
                }

                // Customers are reloaded, and each enabled station gets fresh copies of every
                // list, so later edits to one station's list leave the shared cache unchanged.
                CustomerListCache = CustomerDAO.GetData();

                foreach (var station in TestProgramStations)
                {
                    if (station.Enabled)
                    {
                        station.UUTNameList = new ObservableCollection<string>(UUTNameListCache);
                        station.SetCustomerNameList(CustomerListCache);
                        station.UUTModelList = new ObservableCollection<string>(UUTModelListCache);
                        station.UUTManufacturerNameList = new ObservableCollection<string>(UUTManufacturerNameListCache);
                        station.UUTInstallLocationList = new ObservableCollection<string>(UUTInstallLocationListCache);
                        station.UUTInstallModeList = new ObservableCollection<string>(UUTInstallModeListCache);
                        station.UUTConnectionTypeList = new ObservableCollection<string>(UUTConnectionTypeListCache);
                        station.UUTOtherInformationList = new ObservableCollection<string>(UUTOtherInformationListCache);
                        // Reader archives are pushed only when automatic sync is on, for reader
                        // stations, and only if a name or manufacturer was added since the last
                        // push.
                        if (GlobalParam.Instance.AutomaticSynchronizationEnabled && station.IsAutoReader && this._IsStationListCacheChanged)
                        {
                            station.AutoReader.SetGageArchive(UUTManufacturerNameListCache, UUTNameListCache);
                        }
                    }
                }
                _IsStationListCacheChanged = false;

                #endregion
                #region 构建检定项及环境点数据

                //构建检定项及环境点数据                
                foreach (var panel in uutTestPanels)
                {
                    // Every panel is marked for saving before its data is built. Invalid data is
                    // not calculated, and its result is set to in calibration. Panels without test
                    // data skip this step.
                    panel.IsCheckedSave = true;
                    panel.ImportOtherItemTestData();
                    if (panel.UUTTestData != null) // 有些表不存在标准值，比如压力表
                    {
                        if (panel.UUTTestData.IsValidData())
                        {
                            panel.UUTTestData.Calculate();
                        }
                        else
                        {
                            panel.UUTTestData.TestResult = CalibrationRecordTestItemStatus.InCalibration;
                        }
                    }
                }
                #endregion

                #region 构建采集数据
                BeforeSaveCalibrationData();

                foreach (UUTTestPanelViewModelBase panel in uutTestPanels)
                {
                    if (!panel.IsCheckedSave)
                        continue;
                    // The log label is chosen from the fixed AsFound type ID, so every panel picks
                    // the same label, and that label is the one written to the system log.
                    switch (TestDataType.AsFound.ID)
                    {
                        case 10:
                            testData_Type_Name = LanguageHelper.Instance.GetString("MODULE_SYSTEM_SYSTEMLOG_ASFOUNDCALIBRATION");
                            break;
                        case 20:
                            testData_Type_Name = LanguageHelper.Instance.GetString("MODULE_SYSTEM_SYSTEMLOG_ASLEFTCALIBRATION");
                            break;
                        case 30:
                            testData_Type_Name = LanguageHelper.Instance.GetString("MODULE_SYSTEM_SYSTEMLOG_ASFOUNDASLEFTCALIBRATION");
                            break;
                        default:
                            break;
                    }

                    if (panel.BuildCalibrationRecord(TestDataType.AsFound))
                    {

                        // The audit status is cleared unless the auditor may be set, the auditor
                        // toggle is shown, and the record names an auditor.
                        if (!CanSetVerifierAndAuditor || !IsShowAuditor || string.IsNullOrEmpty(panel.CalRecord.CalibrationInfo.Auditor))
                        {
                            panel.CalRecord.CalibrationInfo.AuditStatus = null;
                        }


                        #region 注释录入界面的备注
                        panel.CalRecord.TestBatchNo = currentStationSN;
                        panel.CalRecord.CalibrationInfo.Remark = panel.CalRemark;
                        if (panel.CalRecord.TestData != null)
                        {
                            panel.CalRecord.TestData.BusinessType = panel.CalRecord.CalibrationInfo.BusinessType;
                        }
                        #endregion
                        calibrationRecords.Add(panel.CalRecord);
                        calibrationRecordCount += 1;
                        if (panel.UUTTestData != null && panel.UUTTestData.IsValidData())
                        {
                            panel.UUTTestData.Calculate();
                        }
                    }
                }
                #endregion

                #region 计算不确定度
                //插入到数据库前，区分是否新的不确定度算法,自动计算不确定度
                if (!GlobalParam.Instance.IsEnableNewUncertaintySystem)
                    TemperatureMeasuringUncertaintyBAO.CalculateTestDataUncertainty(calibrationRecords);
                else
                    TemperatureMeasuringUncertaintyBAO.AutoCalculateTestDataUncertainty(calibrationRecords);
                #endregion

                // Uncertainty is computed for all built records before numbering. When no record
                // was built, nothing is saved and false is returned.
                if (calibrationRecords.Count > 0)
                {
                    #region 用户更新获取证书号信息
                    if (UserPluginProfile.EnabledGetRecordNo)
                    {
                        // The plugin is asked for as many numbers as records were built, and they
                        // are given out in panel order to records that have no number yet.
                        // Example: with three records, the second already numbered and two numbers
                        // returned, the first and third records get them. If fewer numbers come
                        // back, the remaining records stay without one.
                        recordNoResponse = UserPluginHelper.GetRecordNo(TestConfiguration.UUTType, calibrationRecordCount);
                        if (recordNoResponse != null && recordNoResponse.IsSuccess)
                        {
                            int recordNoIndex = 0;
                            foreach (var panel in uutTestPanels)
                            {
                                if (!panel.IsCheckedSave || !calibrationRecords.Contains(panel.CalRecord))
                                    continue;
                                if (string.IsNullOrEmpty(panel.CalRecord.CalibrationInfo.RecordNo))
                                {
                                    if (recordNoIndex < recordNoResponse.RecordNoList.Count)
                                        panel.CalRecord.CalibrationInfo.RecordNo = recordNoResponse.RecordNoList[recordNoIndex++];
                                }
                            }
                        }
                    }
                    #endregion

                    bool isSuccess = true;
                    if (!isOnlyBuild)
                    {
                        //仅构建，不做保存数据，否则做保存数据
                        if (CalibrationDataBAO.Save(calibrationRecords))
                        {
                            // After a successful save, an optional system log lists every record
                            // number, and auto readers are told the run is back to idle.
                            if (GlobalParam.Instance.IsRecordSystemLog)
                            {
                                SystemLog log = new SystemLog();
                                string logManagerType = LanguageHelper.Instance.GetString("Module_Class_TestCenter");
                                string UUTTypeName = UUTTypeHelper.GetUUTType(calibrationRecords[0].UUTConfiguration.UUTTypeID).Name;
                                List<string> serialNumberList = new List<string>();
                                foreach (CalibrationRecord panel in calibrationRecords)
                                {
                                    serialNumberList.Add(panel.CalibrationInfo.RecordNo);
                                }

                                List<string> stockchecknoList = new List<string>();
                                log = SystemLog.CreateLog(logManagerType, UUTTypeName, testData_Type_Name, serialNumberList, stockchecknoList, null);
                                SystemLogDAO systemLogDAO = new SystemLogDAO();
                                systemLogDAO.AddLog(log);
                            }
                            NotifyAIRTestStatusChanged?.Invoke(null, new AIRTaskEventArgs(AIRTestStatus.NonInitialCompleted));
                        }
                        else
                        {
                            isSuccess = false;
                        }
                    }

                    return isSuccess;
                }
                else
                {
                    return false;
                }
            }
            catch (DbEntityValidationException ex)
            {
                // Validation failures are flattened into one "property:message" line per error.
                // Nothing is shown when no message was collected.
                if (ex.EntityValidationErrors?.Count() > 0)
                {
                    StringBuilder validationErrosStr = new StringBuilder();
                    foreach (var validationResult in ex.EntityValidationErrors)
                    {
                        if (validationResult.ValidationErrors?.Count > 0)
                        {
                            foreach (var error in validationResult.ValidationErrors)
                            {
                                validationErrosStr.AppendLine(error.PropertyName + ":" + error.ErrorMessage);
                            }
                        }
                    }

                    string validationErros = validationErrosStr.ToString();
                    if (!string.IsNullOrEmpty(validationErros))
                    {

                        ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_QRCODESETTING_DATABASEERROR"), validationErros);
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
                return false;
            }
            finally
            {
                // Always makes WPF requery command can-execute state on the UI thread, which
                // refreshes button enablement after the save.
                DispatcherInvoke(() =>
                {
                    // 修复保存时界面经常出现没有响应
                    CommandManager.InvalidateRequerySuggested();
                });
            }
        }
        /// <summary>
        /// 添加新客户
        /// </summary>
        /// <param name="uut"></param>
        private void SaveCustomer(UUT uut)
        {
            // Empty customer text clears the link. Otherwise an existing customer with that name
            // is linked and its stored name is used. An unknown name creates a customer through
            // the new-customer view model's OK command and links the new ID.
            if (!string.IsNullOrEmpty(uut.CustomerText))
            {
                var customer = CustomerDAO.GetDataByCustomerName(uut.CustomerText);
                if (customer == null)
                {
                    //添加新客户
                    Customer newCustomer = new Customer();
                    newCustomer.Name = uut.CustomerText;
                    NewCustomerViewModel newCustomerViewModel = new NewCustomerViewModel(newCustomer);
                    newCustomerViewModel.OKCommand.Execute(null);
                    uut.NewCustomerID = newCustomer.NewCustomerID;
                }
                else
                {
                    uut.NewCustomerID = customer.NewCustomerID;
                    uut.Customer = customer;
                    uut.CustomerText = customer.Name;
                }
            }
            else
            {
                uut.NewCustomerID = string.Empty;
                uut.Customer = null;
            }
        }
        #endregion
        #endregion
        #region 标准源
        /// <summary>
        /// 初始化校准源
        /// </summary>
        /// <returns></returns>
        protected virtual bool InitializeWorkingCheckSource()
        {
            // Without a working source or driver the run cannot start; test mode always succeeds.
            // On failure, the nested initialisation exceptions are flattened into one message,
            // with each line prefixed by the device name and its sequence number.
            if (WorkingMultiSource == null || WorkingMultiSource.CommInstance == null)
                return false;
            if (SystemTestDevice.IsTestMode)
                return true;
            #region 标准源

            #region 设备初始化数据的配置修改
            DeviceInitializationArgument arg1 = new DeviceInitializationArgument { UUTType = TestConfiguration.UUTType, InterfaceTypes = new List<Type> { typeof(ITemperatureMultiSource) } };
            #endregion

            if (!WorkingMultiSource.CommInstance.InitializeDevice(arg1))
            {
                string message = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_INITIALIZEDEVICEFAILED") + System.Environment.NewLine +
                                arg1.InitializeException?.AsHierarchical(e => e.Children).ToString(e => WorkingMultiSource.DeviceNameWithSequenceNumber + System.Environment.NewLine + e.Message, false);

                DispatcherInvoke(() =>
                {
                    ACalMessageBox.ShowError(message);
                });
                return false;
            }
            #endregion
            return true;
        }

        /// <summary>
        /// 读取标准源实时输出
        /// </summary>
        /// <returns></returns>
        protected virtual void ReadMultiSourceLiveData()
        {
            // Loops every 300 ms until the status is finished, stopping or stopped. In test mode,
            // or with a virtual source, it only sleeps. A thread abort or user exception ends the
            // loop; other errors are logged unless the run is ending.
            while (true)
            {
                ///当检定状态完成或停止时，结束线程
                if (ProgramStatus == TestProgramStatus.Finished || ProgramStatus == TestProgramStatus.Stopping || ProgramStatus == TestProgramStatus.Stopped)
                {
                    break;
                }
                try
                {
                    PhysicalQuantity sourceValue = null;
                    if (!SystemTestDevice.IsTestMode)
                    {
                        // 设备非虚拟时，需要连接设备读取
                        if (WorkingMultiSource != null && !WorkingMultiSource.CommInstance.IsVirtualed)
                        {
                            IMultiSource iMultiSource = WorkingMultiSource.CommInstance as IMultiSource;

                            if (iMultiSource != null)
                            {
                                if (WorkingMultiSource.CommInstance.Online)
                                {
                                    sourceValue = iMultiSource.GetSourceValue();
                                }
                                // The readback is shown only while IsShowSourceInfo is on, which
                                // SetMultiSourceOutput enables and standby or a stop turns off.
                                if (sourceValue == null || PhysicalQuantity.IsEmpty(sourceValue) || !IsShowSourceInfo)
                                {
                                    RealElectricOutputSource = null;
                                }
                                else
                                {
                                    #region 根据当前值转换为目标值单位
                                    // The reading is converted to the set point's unit when a
                                    // conversion exists; for example, 0.5 V with a mV set point
                                    // becomes 500 mV. When the new quantity compares equal to the
                                    // current one, the current value is set to 0 first.
                                    PhysicalQuantity vPhysicalQuantity = PhysicalQuantity.CreateRightInstance(sourceValue.Value, sourceValue.Unit);
                                    //这里需要设置display的单位
                                    if (UnitConverter.HasBridge(sourceValue.Unit, this.CurrentSetPoint.Unit))
                                    {
                                        if (RealElectricOutputSource == vPhysicalQuantity)
                                        {
                                            RealElectricOutputSource.Value = 0;
                                        }
                                        RealElectricOutputSource = vPhysicalQuantity.ToOtherUnit(this.CurrentSetPoint.Unit);
                                    }
                                    else
                                    {
                                        RealElectricOutputSource = vPhysicalQuantity;
                                    }
                                    #endregion
                                }
                            }
                        }
                    }
                    System.Threading.Thread.Sleep(300);
                }
                catch (ThreadAbortException)///中断异常
                {
                    break;
                }
                catch (UserException)///用户异常，直接不提示
                {
                    break;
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
        /// 设置标准源输出
        /// </summary>
        /// <param name="uutInfo"></param>
        /// <param name="setPoint"></param>
        /// <returns></returns>
        public virtual bool SetMultiSourceOutput(UUTBaseInfo uutInfo, CalibrationPointInfo setPoint)
        {
            // Clears standby, and in test mode reports success without touching hardware. With a
            // real source and automatic output allowed, the source type is switched only if it
            // differs, readback is turned on, and the value is set, with the frequency for AC
            // types. Any failure ends in an exception after a message. Without automatic control
            // nothing is sent and true is returned.
            IsStandByMode = false;
            if (SystemTestDevice.IsTestMode)
                return true;
            bool result = true;
            if (WorkingMultiSource != null)
            {
                var profile = CalibrationProfile;
                if (HasCommunicationCapability(WorkingMultiSource) && CanAutoOutputSource)
                {
                    try
                    {
                        IMultiSource instanceWorkingMultiSource = WorkingMultiSource.CommInstance as IMultiSource;
                        
                        if (instanceWorkingMultiSource.CurrentSourceType != CurrentMultimeterSourceType)
                            result = instanceWorkingMultiSource.SetSourceType(CurrentMultimeterSourceType);
                        IsShowSourceInfo = true;
                        if (SourceType.IsACType(CurrentMultimeterSourceType))
                        {
                            result = instanceWorkingMultiSource.SetSourceValue(CurrentSetPoint,CurrentFrequence);
                        }
                        else
                        {
                            result = instanceWorkingMultiSource.SetSourceValue(CurrentSetPoint);
                        }
                    }
                    catch
                    {
                        result = false;
                    }
                    if (!result)
                    {///终止采集
                        // When the device no longer exists, one reopen is attempted and a
                        // connection message is shown. The finally block then throws in every
                        // case, so the run still ends.
                        if (!WorkingMultiSource.CommInstance.IsExist())
                        {
                            try
                            {
                                WorkingMultiSource.CommInstance.Open();
                                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_QRCODESETTING_CANNOTCONNECTTHESCANNERCORRECT"));
                            }
                            catch(Exception )
                            {
                            }
                            finally
                            {
                                throw new Exception("The device not online!");
                            }

                        }

                        ACalMessageBox.ShowInfo($"{LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_PRONEW_AUTOCONTROLPROCESSOUTPUTERROR")},{string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_PRONEW_SETTEMPERATUREOVERRANGE"), setPoint.SetPoint.ToString() + setPoint.Unit)}");
                        throw new Exception("Auto Set device Source Error!");

                    }
                }
                else
                {
                    //手动设置输出
                    string info = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_PRONEW_MANUALCONTROLPROCESSOUTPUT2"), setPoint.BindingSetPoint + setPoint.Unit);
                }
            }
            return result;
        }

        /// <summary>
        /// 把标准表设置成待机模式
        /// </summary>
        /// <returns></returns>
        public virtual bool SetMultiSourceStandBy()
        {
            // Test mode only sets the standby flag. A real, controllable source is told to enter
            // standby, and a refusal shows a message and throws, so the caller's error path runs.
            // Without automatic control nothing is sent and the mode is reported as standby.
            if (SystemTestDevice.IsTestMode)
            {
                IsStandByMode = true;
                return true;
            }
            bool result = true;
            if (WorkingMultiSource != null)
            {
                var profile = CalibrationProfile;
                if (HasCommunicationCapability(WorkingMultiSource) && CanAutoOutputSource)
                {
                    result = (WorkingMultiSource.CommInstance as IMultiSource).Standby();
                    if (!result)
                    {
                        DispatcherInvoke(() =>
                        {
                            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_DMM_SET_SOURCE_STANDBY_FAILED"));
                        });
                        throw new Exception("The device set standby failed!");
                    }
                }
                else
                {
                }
            }
            IsStandByMode = result;
            return result;
        }

        /// <summary>
        /// 表是否具备通讯能力
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        public bool HasCommunicationCapability(ConfigurableDevice device)
        {
            // The check itself tries to create the driver, so calling it can instantiate the
            // device's driver. Virtual devices count as having no communication.
            return device != null && device.CreateCommInstance() && !device.CommInstance.IsVirtualed;
        }
        #endregion

        #endregion

        #endregion



        #region 自动识读仪

        /// <summary>
        /// Maps the program status to a reader task phase. Initializing gives Initial, running and
        /// paused states give CollectionWorking, Stopping gives Aborting, and idle states give
        /// NonInitialCompleted. NonInitialCompleted is also the result for any other status, such
        /// as the gear states.
        /// </summary>
        private AIRTestStatus GetAIRTestStatus()
        {
            AIRTestStatus testStatus = AIRTestStatus.NonInitialCompleted;

            // 初始化阶段
            if (this._ProgramStatus == TestProgramStatus.Initializing)
            {
                testStatus = AIRTestStatus.Initial;
            }

            // 检定阶段
            if (this._ProgramStatus == TestProgramStatus.Calibrating
                || this._ProgramStatus == TestProgramStatus.Pausing
                || this._ProgramStatus == TestProgramStatus.Paused
                || this._ProgramStatus == TestProgramStatus.OverPressure
                || this._ProgramStatus == TestProgramStatus.Exercising
                || this._ProgramStatus == TestProgramStatus.ExerciseFinishing
                || this._ProgramStatus == TestProgramStatus.CollectingData)
            {
                testStatus = AIRTestStatus.CollectionWorking;
            }

            // 主动停止
            if (this._ProgramStatus == TestProgramStatus.Stopping)
            {
                testStatus = AIRTestStatus.Aborting;
            }

            // 待机状态
            if (this._ProgramStatus == TestProgramStatus.Finished
                || this._ProgramStatus == TestProgramStatus.Stopped
                || this._ProgramStatus == TestProgramStatus.NoStartup)
            {
                testStatus = AIRTestStatus.NonInitialCompleted;
            }

            return testStatus;
        }

        /// <summary>
        /// 通知检测状态变更，更新AIR-T执行任务
        /// </summary>
        /// <param name="sender">发送对象</param>
        /// <param name="e">任务状态参数</param>
        private void ElectricalTestProgramBaseViewModel_NotifyAIRTestStatusChanged(object sender, AIRTaskEventArgs e)
        {
            // Only readers linked to a panel get the new phase, each on its own task, so a slow
            // reader does not hold up the caller.
            SolutionAutoReaders.ForEach(t =>
            {
                if(t.UUTPanel !=null )
                    Task.Factory.StartNew(() => (t.Reader as IIntelligentReader).SetTestStatus(e.TaskStatus));
            });
        }

        /// <summary>
        /// 设置IAIRMission/IAIREvent接口事件注册
        /// </summary>
        /// <param name="recognizerInstance">识读仪设备对象</param>
        private void RegisterRecognizer(ConfigurableDevice recognizerInstance)
        {
            // 具备 IAIREvent扫码能力时挂接扫码枢纽消息事件
            if (recognizerInstance.CommInstance is IAIRBarcodeEvent barcodeSource)
            {
                // Removing before adding keeps a single subscription when the same driver is
                // registered again.
                barcodeSource.OnBarcodeReceived -= this.ScanedCameraDisplay_OnBarcodeReceived;
                barcodeSource.OnBarcodeReceived += this.ScanedCameraDisplay_OnBarcodeReceived;
            }

            // 具备任务能力时挂接任务事件
            if (recognizerInstance.CommInstance is IAIRTaskEvent missionSource)
            {
                missionSource.OnTaskReceived -= this.ScanedCameraDisplay_OnTaskReceived;
                missionSource.OnTaskReceived += this.ScanedCameraDisplay_OnTaskReceived;
            }
        }

        /// <summary>
        /// 设置IAIRMission/IAIREvent接口事件取消注册
        /// </summary>
        /// <param name="readerVm">识读仪视图模型</param>
        private void UnRegisterRecognizer(AutoReaderViewModel readerVm)
        {
            // Readers without a driver have no events to detach.
            if (readerVm.Reader == null) return;
            // 具备 IAIREvent扫码能力时取消扫码枢纽消息事件
            if (readerVm.Reader is IAIRBarcodeEvent barcodeSource)
            {
                barcodeSource.OnBarcodeReceived -= this.ScanedCameraDisplay_OnBarcodeReceived;
            }

            // 具备任务能力时取消任务事件
            if (readerVm.Reader is IAIRTaskEvent missionSource)
            {
                missionSource.OnTaskReceived -= this.ScanedCameraDisplay_OnTaskReceived;
            }
        }

        /// <summary>
        /// AIR-T操作枢纽回调事件
        /// </summary>
        /// <param name="sender">发送对象</param>
        /// <param name="e">任务状态参数</param>
        private void ScanedCameraDisplay_OnTaskReceived(object sender, AIRTaskEventArgs e)
        {
            // Task events are ignored from readers without a linked panel, and while an earlier
            // queued start or stop is still executing. An Initial task starts calibration only
            // when idle, and an Aborting task stops only while calibrating. Both are queued
            // asynchronously on the application dispatcher.
            AutoReaderViewModel autoReader = QueryAutoReaderByXmasCommInstance(sender);
            if (autoReader == null || autoReader.UUTPanel==null ) return;
            DispatcherInvoke(() =>
            {
                if (!IsInTestProgrameWindows())
                {
                    return;
                }
            });
            if (taskReceivedOperation?.Status == DispatcherOperationStatus.Executing) return;

            if (e.TaskStatus == AIRTestStatus.Initial) // AIR-T初始化任务
                {
                    // 检测状态中不允许执行开始检定
                    if (IsCalibratingStatus) return;
                    taskReceivedOperation = Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            this.StartCalibration();
                        }));
                }
                else if (e.TaskStatus == AIRTestStatus.Aborting) // AIR-T中断任务
                {
                    // 检测状态中才能执行停止检定
                    if (IsCalibratingStatus)
                        taskReceivedOperation = Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            this.StopCalibration();
                        }));
                }
        }

        /// <summary>
        /// AIR-T扫码枢纽回调事件
        /// </summary>
        /// <param name="sender">发送对象</param>
        /// <param name="e">扫码结果</param>
        private void ScanedCameraDisplay_OnBarcodeReceived(object sender, AIRBarcodeEventArgs e)
        {
            // Wraps the reader's scanned text as a UUT barcode with the label maker's current
            // sub-type and sets the reader as sender, so handlers can find its station. It then
            // feeds the barcode into the same BarCode path that the message mediator uses.
            string currentModuleActivatedViewKey = string.Empty;
            if (!string.IsNullOrEmpty(ModuleManager.Instance.CurrentModuleActivatedViewKey))
                currentModuleActivatedViewKey = ModuleManager.Instance.CurrentModuleActivatedViewKey;

            BarCodeData barCodeData = new BarCodeData(ScannerDataType.UUT.TypeID, MakerProvider.MakerInstance.SubDataType.SubTypeID, e.Data);
            barCodeData.Sender = sender;
            BarCodeMessage message = new BarCodeMessage(currentModuleActivatedViewKey, barCodeData);
            this.BarCode(message);
        }

        /// <summary>
        /// 根据通讯连接对象查找辅助识读器视图模型类型
        /// </summary>
        /// <param name="xmasCommInstance"></param>
        /// <returns></returns>
        public AutoReaderViewModel QueryAutoReaderByXmasCommInstance(object xmasCommInstance)
            => SolutionAutoReaders.FirstOrDefault(t => t.Reader != null && t.Reader.DeviceCommInstance == xmasCommInstance);

        /// <summary>
        /// 根据UUTPanel对象查找辅助识读器视图模型类型
        /// </summary>
        /// <param name="uutPanel"></param>
        /// <returns></returns>
        public AutoReaderViewModel QueryAutoReaderByUUTPanel(UUTTestPanelViewModelBase uutPanel)
            => SolutionAutoReaders.FirstOrDefault(t => t.UUTPanel == uutPanel);

        /// <summary>
        /// 查找当前面板未关联对象的辅助识读器对象，若都已关联返回最后一个辅助识读器对象
        /// </summary>
        /// <returns></returns>
        public AutoReaderViewModel QueryNullUUTAutoReader()
        {
            // Prefers a reader without a panel. When all readers are linked, the last one is
            // returned and its panel gets replaced. Returns null only when there are no readers.
            var autoR= SolutionAutoReaders.FirstOrDefault(t => t.UUTPanel == null);
            if (autoR == null)
            {
                autoR = SolutionAutoReaders.LastOrDefault();
            }
            return autoR;
        }

        /// <summary>
        /// 单台识读器UUTPanel关联对象替换
        /// </summary>
        /// <param name="autoReader">低优先级</param>
        /// <param name="existAutoReader">高优先级，长按面板图标</param>
        /// <returns></returns>
        public bool ReplaceAutoReaderUUTPanel(AutoReaderViewModel autoReader,AutoReaderViewModel existAutoReader,bool setMeterInfo = true)
        {
            // Moves the panel of existAutoReader to autoReader. The old owner is unlinked and its
            // meter info is refreshed in the background, the panel autoReader held before is
            // removed from the list, and then autoReader takes over. Returns false only when
            // either reader is null.
            bool result = false;
            if (autoReader == null || existAutoReader == null) return result;

            var uutPanel = existAutoReader.UUTPanel;
            existAutoReader.UUTPanel = null;
            Task.Factory.StartNew(() => existAutoReader.SetMeterInfo());
            this.UUTTestPanels.Remove(autoReader.UUTPanel);
            autoReader.UUTPanel = uutPanel;
            if (setMeterInfo)
            {
                Task.Factory.StartNew(() => autoReader.SetMeterInfo());
            }
            result = true;
            return result;
        }

        /// <summary>
        /// 设置所有识读仪构建台体识别信息数据
        /// </summary>
        /// <param name="xmasCommInstance"></param>
        public void SetAutoReaderUUTInfo(object xmasCommInstance,bool setMeterInfo=true)
        {
            AutoReaderViewModel autoReader = QueryAutoReaderByXmasCommInstance(xmasCommInstance);
            SetAutoReaderUUTInfo(autoReader, setMeterInfo);
        }

        /// <summary>
        /// 设置所有识读仪构建台体识别信息数据
        /// </summary>
        /// <param name="autoReader"></param>
        public void SetAutoReaderUUTInfo(AutoReaderViewModel autoReader, bool setMeterInfo = true)
        {
            // Links the reader to the most recently added panel, so the caller must add the panel
            // first, as SetUUT does.
            if (autoReader != null)
            {
                autoReader.UUTPanel = this.UUTTestPanels.LastOrDefault();
                if (setMeterInfo)
                {
                    Task.Factory.StartNew(() => autoReader.SetMeterInfo());
                }
            }
        }
        /// <summary>
        /// 根据台体UUT关联的识读仪，加载完成UUT信息后，构建台体识读信息对象
        /// </summary>
        /// <param name="uutInfo"></param>
        /// <returns></returns>
        public static AutoReaderDutInfo BuildAutoReaderDutInfo(UUTBaseInfo uutInfo)
        { 
            // Builds the data sent to a reader for a multimeter UUT; other UUT types yield null.
            // The service condition maps to the matching usage, otherwise Unknown. Resolution is
            // the model's display bits plus 3, so 4 gives 7, and stays 0 without a model. The
            // scale multiplier is fixed at 1 and the signal type at 0.
            var dmmInfo = uutInfo as DigitalMultimeterInfo;
            if (dmmInfo == null)
            {
                return null;
            }
            var type = MeterType.DigitalMultimeter;
            var usageType = UsageType.Unknown;
            if (dmmInfo.ServiceCondition.ID == ServiceConditionType.FirstCalibration.ID)
            {
                usageType = UsageType.FirstCalibration;
            }
            else if (dmmInfo.ServiceCondition.ID == ServiceConditionType.InServiceCalibration.ID)
            {
                usageType = UsageType.InServiceCalibration;
            }
            else if (dmmInfo.ServiceCondition.ID == ServiceConditionType.FollowUpCalibration.ID)
            {
                usageType = UsageType.FollowUpCalibration;
            }

            var displayDigits = 0;
            var dmmProfile = dmmInfo.DUTProfile as DigitalMultimeterCalibrationProfile;
            if (dmmProfile != null && dmmProfile?.Model?.DisplayBits != null)
            {
                displayDigits = dmmProfile.Model.DisplayBits + 3;
            }
            var autoCamera = new AutoReaderDutInfo
            {
                Type = type,
                UUTID = uutInfo.UUTID,
                Sn = uutInfo.FactoryNo,
                SignalType = 0,
                IsShotpin = false,
                SampleNo = dmmInfo.SampleNo,
                ConsignationNo = dmmInfo.ConsignationNo,
                ReserveNoOne = dmmInfo.ReserveNoOne,
                ReserveNoTwo = dmmInfo.ReserveNoTwo,
                Name = dmmInfo.UUTName,
                Customer = dmmInfo.Customer,
                Model = dmmInfo.Model,
                Manufacturer = dmmInfo.Manufacturer,
                Usage = usageType,
                ScaleMultiplier = 1,
                Resolution = displayDigits
                
            };

            return autoCamera;
        }
        /// <summary>
        /// 根据识读仪设备对象移除关联关系对象的台体面板并清除当前识读仪的识别信息
        /// </summary>
        /// <param name="xmasCommInstance"></param>
        public bool RemoveAutoReaderCurrentUUTPanel (object xmasCommInstance)
        {
            AutoReaderViewModel autoReader = QueryAutoReaderByXmasCommInstance(xmasCommInstance);
            return this.RemoveAutoReaderCurrentUUTPanel(autoReader);
        }

        /// <summary>
        /// 根据自动识读仪对象移除关联关系对象的台体面板并清除当前识读仪的识别信息
        /// </summary>
        /// <param name="autoReader"></param>
        public bool RemoveAutoReaderCurrentUUTPanel(AutoReaderViewModel autoReader)
        {
            // Unlinking removes the reader's panel from the panel list and clears its recognition
            // focus. A reader without a panel is left unchanged. Returns false only for a null
            // reader.
            if (autoReader == null)
            {
                return false;
            }
            if (autoReader.UUTPanel != null)
            {
                this.UUTTestPanels.Remove(autoReader.UUTPanel);
                autoReader.UUTPanel = null;
                autoReader.ClearRecognizeFocus();
            }
            return true;
        }

        /// <summary>
        /// 释放识读仪对象资源
        /// </summary>
        public void CloseInstrumentReader()
        {
            // Nothing is released outside recognizer mode. Readers held by stations and readers in
            // the solution list are both disposed before the list is cleared.
            if (!IsRecognizer)
                return;
            foreach (var station in TestProgramStations)
            {
                if (station.AutoReader != null)
                {
                    DisposeAutoReader(station.AutoReader);
                }
            }
            foreach (var autoR in this.SolutionAutoReaders)
            {
                DisposeAutoReader(autoR);
            }
            SolutionAutoReaders?.Clear();
        }

        /// <summary>
        /// Detaches events, clears cached reading images for the linked panel's test data ID, and
        /// clears the recognition type. Meter info is cleared and the reader disposed on a
        /// background task.
        /// </summary>
        private void DisposeAutoReader(AutoReaderViewModel readerVm)
        {
            //注销设备事件
            this.UnRegisterRecognizer(readerVm);
            //清除相机图片缓存
            if (!string.IsNullOrEmpty(readerVm?.UUTPanel?.UUTTestData?.ID))
            {
                ImageOfReading.ClearCache(readerVm.UUTPanel.UUTTestData.ID);
            }
            readerVm.ClearRecognizeType();
            Task.Factory.StartNew(() =>
            {
                readerVm.ClearMeterInfo();
                readerVm.Dispose();
            });
        }

        /// <summary>
        /// 关联指定license解锁码的可用台体识别数量
        /// </summary>
        /// <param name="licenseNumber"></param>
        /// <returns></returns>
        public int GetSameLicenseDevice(string licenseNumber)
        {
            // Counts readers whose license number matches. An empty number or an empty reader list
            // gives 0.
            if (SolutionAutoReaders.Count<1 || string.IsNullOrEmpty(licenseNumber))
            {
                return 0;
            }
            return SolutionAutoReaders.Where(t => t.License != null && t.License.Number == licenseNumber).Count();
        }


        /// <summary>
        /// True when this program's view is the active module view, or when closing the dialogs
        /// owned by this window succeeded. View is null in this base class, so the first test
        /// matches only when the active key is also null, unless a subclass overrides View.
        /// </summary>
        private bool IsInTestProgrameWindows()
        {
            bool isClosed = CloseWindow(System.Windows.Application.Current.Windows, MyWindow);
            return View == ModuleManager.Instance.CurrentModuleActivatedViewKey || isClosed;
        }

        /// <summary>
        /// Returns false as soon as any open window is a message box, or is not a data-program,
        /// certificate-export or PDF-print window. Otherwise it closes the windows owned by
        /// MyWindow, but only if all of them are finish-option or glow windows; an empty set
        /// satisfies this and returns true. Exceptions yield false.
        /// </summary>
        private bool CloseWindow(WindowCollection windows, Window ownerWindow)
        {
            try
            {
                var clossWindows = new List<Window>();
                foreach (Window window in windows)
                {
                    if ((!(window.DataContext is DataProgramViewModelBase)
                     && !(window is CertificateExportConfigView)
                     && !(window is Cal2.Wpf.Business.Views.PdfPrintDialog))
                     || window is ACalMessageboxView)
                    {
                        return false;
                    }
                    if (window.Owner == MyWindow)
                    {
                        clossWindows.Add(window);
                    }
                }
                if (clossWindows.All(t => t is OperationOptionsOnFinishingTestView || t is GlowWindow))
                {
                    clossWindows.ForEach(t => t.Close());
                    return true;
                }
            }
            catch { }
            return false;
        }
        #endregion

        #region 为识读仪添加扫码枢纽
        /// <summary>
        /// 处理扫码枢纽信息
        /// </summary>
        /// <param name="barCodeMsg"></param>
        [MessageMediatorTarget("MODULE_BARCODE")]
        public void BarCode(BarCodeMessage barCodeMsg)
        {
            // Runs asynchronously on the dispatcher. Barcodes are ignored during a run or when
            // this program's window is not active, and only UUT barcodes are handled. The UUT type
            // is stamped on the data before either the user plugin or the built-in lookup is
            // chosen.
            DispatcherBeginInvoke(() =>
            {
                try
                {
                    Cal2Logger.Instance.Debug("BarCode(BarCodeMessage barCodeMsg)");
                    if (IsCalibratingStatus || !IsInTestProgrameWindows())
                    {
                        return;
                    }
                    var value = barCodeMsg.Message as BarCodeData;
                    if (value.ScannerDataType != ScannerDataType.UUT) return;
                    value.ScannerUUTType = TestConfiguration.UUTType;
                    if (UserPluginProfile.EnabledBarcodeQuery)
                    {
                        UserPluginBarcodeHandler(value);
                    }
                    else
                    {
                        DefaultBarcodeHandler(value);
                    }
                }
                catch (Exception ex)
                {
                    ExceptionHelper.HandleException(ex);
                }
            });
        }

        private void UserPluginBarcodeHandler(BarCodeData value)
        {
            // The global scanner setting decides whether the code is read as a UUT number or as a
            // consignation number.
            bool isScannerDutNumber = GlobalParam.Instance.StationScannerDataType == StationScannerDataType.DUTNumber;
            if (isScannerDutNumber)
            {
                UserPluginUUTBarcodeHandler(value);
            }
            else
            {
                UserPluginConsignationNoBarcodeHandler(value);
            }
        }

        private void UserPluginUUTBarcodeHandler(BarCodeData value)
        {
            // The user plugin is queried and its first UUT is used. A type ID of 0 means the
            // plugin left the type open, so the program's type is assumed; any other mismatch
            // rejects the barcode. The locally stored UUT then fills gaps before a station
            // receives it.
            var response = UserPluginHelper.GetUUTByBarcode(TestConfiguration.UUTType, value);
            // 未查询到台体
            if (response == null || response.UUTList == null || response.UUTList.Count == 0)
            {
                if (!IsRecognizer)
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_NOTHISCODE"));
            }
            else
            {
                UUT userUUT = response.UUTList[0];
                if (userUUT.UUTTypeID == 0)
                {
                    userUUT.CurrentUUTType = TestConfiguration.Configuration.CurrentUUTType;
                }
                if (userUUT.CurrentUUTType != TestConfiguration.Configuration.CurrentUUTType)
                {
                    ACalMessageBox.ShowResxError("LANG_PROFILE_BARCODEUUTTYPENOTSUITTHISCALPROGRAM");
                    return;
                }
                UUT uut = UUTDAO.GetUserUUTByUniqueNumberType(response.UniqueNoList, userUUT);
                InitialUserUUTByDalreRexUUT(userUUT, uut);

                AutoReaderViewModel autoReader = null;
                // In recognizer mode, the target is the reader that sent the code, or a free
                // reader when the code came from a plain scanner. Without a reader the code is
                // dropped.
                if (this.IsRecognizer)
                {
                    if (value.Sender == null)
                    {
                        autoReader = QueryNullUUTAutoReader();
                    }
                    else
                    {
                        // 识别出台体更新UUTPanel
                        autoReader = QueryAutoReaderByXmasCommInstance(value.Sender);
                    }
                    if (autoReader == null)
                    {
                        return;
                    }
                }
                if(this.IsRecognizer)
                {
                    var ui = this.TestProgramStations.FirstOrDefault(t => t.AutoReader == autoReader);
                    if (ui != null)
                    {
                        ui.UpdateUUTInfo(userUUT, true, true, true);
                        ui.UpdateUUTPanel(null,true);
                    }
                }
                else
                {
                    // Without recognizers, the code goes to the station flagged as scanner target,
                    // or to the first station if none is flagged; the flag then moves to the next
                    // station. Example with three stations: a scan at the first fills it and flags
                    // the second, while a scan at the third leaves the flag there because no
                    // station follows.
                    if (this.TestProgramStations != null && this.TestProgramStations.Count > 0)
                    {
                        var ui = TestProgramStations.FirstOrDefault(t => t.IsScannerWorkingAtCurrentStation);
                        if (ui == null)
                        {
                            ui = this.TestProgramStations.FirstOrDefault();
                            ui.IsScannerWorkingAtCurrentStation = true;
                        }
                        if (ui != null)
                        {
                            ui.UpdateUUTInfo(userUUT, true, true, true);
                            ui.UpdateUUTPanel(null,true);
                        }

                        int indexInStation = this.TestProgramStations.IndexOf(ui);
                        if (indexInStation + 1 < this.TestProgramStations.Count)
                        {
                            for (int i = 0; i < this.TestProgramStations.Count; i++)
                            {
                                if (i == indexInStation + 1)
                                {
                                    this.TestProgramStations[i].IsScannerWorkingAtCurrentStation = true;
                                }
                                else
                                {
                                    this.TestProgramStations[i].IsScannerWorkingAtCurrentStation = false;
                                }
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// With recognizers, the consignation number is written to the station of the matching
        /// reader and its order search command runs. Without recognizers the code is ignored.
        /// </summary>
        private void UserPluginConsignationNoBarcodeHandler(BarCodeData value)
        {
            if (this.IsRecognizer)
            {
                AutoReaderViewModel autoReader= null;
                if (value.Sender == null)
                {
                    autoReader = QueryNullUUTAutoReader();
                }
                else
                {
                    autoReader = QueryAutoReaderByXmasCommInstance(value.Sender);
                }

                if (autoReader == null)
                {
                    return;
                }
                var ui = this.TestProgramStations.FirstOrDefault(t => t.AutoReader == autoReader);
                if (ui != null)
                {
                    ui.UUT.ConsignationNo = value.Data;
                    ui.SearchOrderInfoCommand.Execute(null);
                }
            }
            else
            {
            }
        }

        private void DefaultBarcodeHandler(BarCodeData value)
        {
            bool isScannerDutNumber = GlobalParam.Instance.StationScannerDataType == StationScannerDataType.DUTNumber;
            if (isScannerDutNumber)
            {
                DefaultUUTBarcodeHandler(value);
            }
            else
            {
                DefaultConsignationNoBarcodeHandler(value);
            }
        }

        /// <summary>
        /// 使用默认方式查询扫描的台体序列化数据
        /// </summary>
        /// <param name="value"></param>
        private void DefaultUUTBarcodeHandler(BarCodeData value)
        {
            //扫描后得到台体序列化数据，条码数据有可能是台体的工厂编号，也可能是样品编号，或第二样品编号
            //根据条码数据查询数据库中的台体列表
            var uuts = UUTDAO.GetUUTByBarcodeData(value);

            //未查询到台体时提示
            if (uuts == null || uuts.Count == 0)
            {
                // A miss is reported only without recognizers. Otherwise the first match is used,
                // and a type mismatch shows a warning that closes after 3 seconds.
                if (!IsRecognizer)
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_NOTHISCODE"));
            }
            else//只能对一个台体进行处理
            {
                UUT uut = uuts[0];
                if (uut.UUTTypeID != TestConfiguration.UUTType.UUTTypeID)
                {
                    ACalMessageBox.ShowWarningAndErrorWithCountDown(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                      LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_CODEISNOTRIGHT"),
                      3);
                }
                else
                    SetUUT(value.Sender, uut);
            }
        }
        /// <summary>
        /// Default consignation handling only stores the number on the reader's station; no order
        /// search runs.
        /// </summary>
        private void DefaultConsignationNoBarcodeHandler(BarCodeData value)
        {
            if (this.IsRecognizer)
            {
                AutoReaderViewModel autoReader = null;
                if(value.Sender == null)
                {
                    autoReader = QueryNullUUTAutoReader();
                }
                else
                {
                    autoReader = QueryAutoReaderByXmasCommInstance(value.Sender);
                }

                if (autoReader == null)
                {
                    return;
                }
                var ui = this.TestProgramStations.FirstOrDefault(t => t.AutoReader == autoReader);
                if (ui != null)
                {
                    ui.UUT.ConsignationNo = value.Data;
                }
            }
            else
            {
            }
        }

        /// <summary>
        /// Without recognizers, a UUT already in the list is rejected with a message. With
        /// recognizers, a duplicate held by another reader moves to this reader, a duplicate from a
        /// plain scan is ignored, and a repeat scan by the same reader replaces its panel with a
        /// new one. Otherwise a new panel is added and linked. The profile is reinitialised after
        /// every accepted change.
        /// </summary>
        private void SetUUT(object targetInstance,UUT uut,bool setMeterInfo=true)
        {
            AutoReaderViewModel autoReader = null;
            if (this.IsRecognizer)
            {
                if (targetInstance == null)
                {
                    autoReader = QueryNullUUTAutoReader();
                }
                else
                {
                    // 识别出台体更新UUTPanel
                    autoReader = QueryAutoReaderByXmasCommInstance(targetInstance);
                }
                if (autoReader == null)
                {
                    return;
                }
            }

            AutoReaderViewModel existAutoReader = null;
            foreach (UUTTestPanelViewModelBase existUUTPanel in this.UUTTestPanels)
            {
                if (existUUTPanel.UUTInfo.UUTID.Equals(uut.UUTID))
                {
                    if (!this.IsRecognizer)
                    {
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_DEVICEEXISTSINLIST"));
                        return;
                    }
                    existAutoReader = QueryAutoReaderByUUTPanel(existUUTPanel);
                    //台体识读优先：添加台体识读，与现存识读器的UUTPanel UUTID冲突，替换UUTPanel关联并合二为一
                    if (targetInstance==null&&existAutoReader != null)
                    {
                        return;
                    }

                    //识读仪重复识读：明确优先级，仅替换
                    if (existAutoReader == autoReader)
                    {
                        existAutoReader = null;
                    }
                }
            }
            if (this.IsRecognizer && existAutoReader !=null)
            {
                this.ReplaceAutoReaderUUTPanel(autoReader, existAutoReader,setMeterInfo);
            }

            // 创建UUTPanel,UUTPanelViewModel创建UUTPanelView关联
            else
            {
                // Returns without change when the UUT cannot be turned into panel info.
                var uutInfo = UUTBaseInfo.CreateInstance(uut);
                if (uutInfo == null) return;
                UUTTestPanelViewModelBase newUUTPanel = CreateUUTTestPanel(uutInfo);
                this.UUTTestPanels.Add(newUUTPanel);
                // 处理识别UUTPanel和自动识别仪关系
                if (this.IsRecognizer)
                {
                    if (!RemoveAutoReaderCurrentUUTPanel(autoReader))
                    {
                        return;
                    }
                    SetAutoReaderUUTInfo(autoReader,setMeterInfo);
                }
            }
            this.InitCalibrationProfile();

        }

        /// <summary>
        /// Merges a plugin UUT with the stored UUT of the same type. The stored ID is taken and the
        /// plugin flag cleared. Text, dates, range, accuracy and output signal are copied only when
        /// the plugin's value is missing or invalid; resolution, model, service condition and
        /// sensor type always come from the stored UUT. Nothing changes without a stored match or
        /// when the types differ.
        /// </summary>
        private void InitialUserUUTByDalreRexUUT(UUT userUUT, UUT dalrerexUUT)
        {
            if (dalrerexUUT == null || userUUT.UUTTypeID != dalrerexUUT.UUTTypeID)
                return;
            userUUT.UUTID = dalrerexUUT.UUTID;
            userUUT.IsUserPluinUUT = false;
            if (string.IsNullOrEmpty(userUUT.WorkMedium))
                userUUT.WorkMedium = dalrerexUUT.WorkMedium;
            if (string.IsNullOrEmpty(userUUT.Uncertainty))
                userUUT.Uncertainty = dalrerexUUT.Uncertainty;
            if (string.IsNullOrEmpty(userUUT.InstallLocation))
                userUUT.InstallLocation = dalrerexUUT.InstallLocation;
            if (string.IsNullOrEmpty(userUUT.InstallMode))
                userUUT.InstallMode = dalrerexUUT.InstallMode;
            if (string.IsNullOrEmpty(userUUT.Remark))
                userUUT.Remark = dalrerexUUT.Remark;
            if (!userUUT.CalDateObject.HasValue)
                userUUT.CalDateObject = dalrerexUUT.CalDateObject;
            if (!userUUT.DueDate.HasValue)
                userUUT.DueDate = dalrerexUUT.DueDate;
            if (!userUUT.ManufactureDate.HasValue)
                userUUT.ManufactureDate = dalrerexUUT.ManufactureDate;
            if (!userUUT.IsValialRange() && dalrerexUUT.IsValialRange())
            {
                userUUT.InputSignalLRV = dalrerexUUT.InputSignalLRV;
                userUUT.InputSignalURV = dalrerexUUT.InputSignalURV;
                userUUT.InputSignalUnit = dalrerexUUT.InputSignalUnit;
            }
            if (!userUUT.IsValialAccuracy() && dalrerexUUT.IsValialAccuracy())
            {
                userUUT.SelectedToleranceType = dalrerexUUT.SelectedToleranceType;
                userUUT.SegmentAccuracy = dalrerexUUT.SegmentAccuracy;
                userUUT.ToleranceFullSpan = dalrerexUUT.ToleranceFullSpan;
                userUUT.ToleranceLevelSelectedItem = dalrerexUUT.ToleranceLevelSelectedItem;
                userUUT.ToleranceReading = dalrerexUUT.ToleranceReading;
                userUUT.ToleranceSpan = dalrerexUUT.ToleranceSpan;
            }
            userUUT.Resolution = dalrerexUUT.Resolution;
            if (!userUUT.IsValidOutputSignal() && dalrerexUUT.IsValidOutputSignal())
            {
                userUUT.OutputSignalTypeID = dalrerexUUT.OutputSignalTypeID;
                userUUT.OutputSignalLRV = dalrerexUUT.OutputSignalLRV;
                userUUT.OutputSignalUnit = dalrerexUUT.OutputSignalUnit;
                userUUT.OutputSignalURV = dalrerexUUT.OutputSignalURV;
                userUUT.OutputSignalUnitString = dalrerexUUT.OutputSignalUnitString;
            }
            userUUT.Model = dalrerexUUT.Model;
            userUUT.ServiceConditionID = dalrerexUUT.ServiceConditionID;
            userUUT.ServiceCondition = dalrerexUUT.ServiceCondition;
            userUUT.PressureSensorType = dalrerexUUT.PressureSensorType;
        }

        
        #endregion

        #region 打印条码
        void PrintBarCode()
        {
            // With several panels, a selection dialog decides which UUTs are printed. A single
            // panel prints directly, and no panels print nothing.
            var uutBaseInfo = this.UUTTestPanels?.Select(t => t.UUTInfo);
            if (uutBaseInfo?.Count() > 1)
            {
                var uutTestPrintBarCodeVM = new UUTTestPrintBarCodeViewModel(uutBaseInfo, TestConfiguration.UUTType);
                bool? ret = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UIUUTTestPrintBarCodeView", uutTestPrintBarCodeVM, this.View, this.MyWindow);
                if (ret.HasValue && ret.Value)
                {
                    DoPrintBarCode(uutTestPrintBarCodeVM.UUTSelectedItems);
                }
            }
            else if (uutBaseInfo?.Count() == 1)
            {
                DoPrintBarCode(uutBaseInfo);
            }
        }

        private void DoPrintBarCode(IEnumerable<UUTBaseInfo> uUTBaseInfos)
        {
            // Does nothing unless a label maker is configured and online. The label-plus maker
            // gets a job carrying certificate data. For each UUT, the code and the text come from
            // the maker's sub-types; unless simple QR content is set, the code becomes
            // "type/subtype/value". Each label also carries the fixed field set, with dates as
            // short date strings or empty.
            if (MakerProvider.MakerInstance.Maker == null) return;
            if (!MakerProvider.MakerInstance.Online()) return;
            MakerProvider.MakerInstance.DataType = ScannerDataType.UUT;
            BarCodePrintData barCodePrintData = new BarCodePrintData();
            //配置通道的标签打印，并初始化这个数据
            if (MakerProvider.MakerInstance.MakerType == MakerType.ACalLabelPlus)
            {
                LabelPrintJob<CertificateExcelInfo> labelInfo = new LabelPrintJob<CertificateExcelInfo>();
                labelInfo.LabelDataSources = uUTBaseInfos?.Select(d =>
                    {
                        CertificateExcelInfo dalreRexCertificateExcelInfo = new CertificateExcelInfo(d);
                        return dalreRexCertificateExcelInfo;
                    });
                barCodePrintData = labelInfo;
            }
            barCodePrintData.DataType = ScannerDataType.UUT;
            barCodePrintData.MakerType = MakerProvider.MakerInstance.MakerType;
            //传递数据给打印接口
            barCodePrintData.BarcodeData = new List<Dictionary<string, string>>();
            foreach (UUTBaseInfo uutInfo in uUTBaseInfos)
            {
                Dictionary<string, string> uuts = new Dictionary<string, string>();
                //获得台体的二维码数据
                string barCodeData = GetNumberString(uutInfo, MakerProvider.MakerInstance.SubDataType);
                if (!GlobalParam.Instance.IsSimpleQRContent)
                {
                    barCodeData = string.Format("{0}/{1}/{2}", MakerProvider.MakerInstance.DataType.TypeID, MakerProvider.MakerInstance.SubDataType.SubTypeID, barCodeData);
                }
                uuts.Add("BarcodeData", barCodeData);
                //获得台体的文本数据
                string textData = GetNumberString(uutInfo, MakerProvider.MakerInstance.SubTextType);
                uuts.Add("TextData", textData);

                string stringDate = string.Empty;
                //扩充二维码数据
                uuts.Add(QrCodeLabelField.ID.FieldName, uutInfo.UUTID);
                uuts.Add(QrCodeLabelField.FactoryNo.FieldName, uutInfo.FactoryNo);
                uuts.Add(QrCodeLabelField.SampleNo.FieldName, uutInfo.SampleNo);
                uuts.Add(QrCodeLabelField.OrderNo.FieldName, uutInfo.ConsignationNo);
                uuts.Add(QrCodeLabelField.ReserveNoOne.FieldName, uutInfo.ReserveNoOne);
                uuts.Add(QrCodeLabelField.ReserveNoTwo.FieldName, uutInfo.ReserveNoTwo);
                uuts.Add(QrCodeLabelField.DUTNo.FieldName, uutInfo.DUTNo);
                uuts.Add(QrCodeLabelField.DUTName.FieldName, uutInfo.UUTName);
                uuts.Add(QrCodeLabelField.Model.FieldName, uutInfo.Model);
                uuts.Add(QrCodeLabelField.Customer.FieldName, uutInfo.Customer);
                uuts.Add(QrCodeLabelField.Manufacturer.FieldName, uutInfo.Manufacturer);
                uuts.Add(QrCodeLabelField.Operator.FieldName, uutInfo.Operator);
                stringDate = uutInfo.CalDate.HasValue ? uutInfo.CalDate.Value.ToShortDateString() : string.Empty;
                uuts.Add(QrCodeLabelField.CalDate.FieldName, stringDate);
                stringDate = uutInfo.DueDate.HasValue ? uutInfo.DueDate.Value.ToShortDateString() : string.Empty;
                uuts.Add(QrCodeLabelField.DueDate.FieldName, stringDate);
                uuts.Add(QrCodeLabelField.Notes.FieldName, uutInfo.Remark);

                barCodePrintData.BarcodeData.Add(uuts);
            }

            MakerProvider.MakerInstance.Maker.Print(barCodePrintData);
        }

        /// <summary>
        /// Returns the UUT field selected by the sub-type. Any other sub-type gives an empty
        /// string.
        /// </summary>
        private string GetNumberString(UUTBaseInfo uutInfo, ScannerDataSubType scannerDataSubType)
        {
            string stringDate = string.Empty;
            if (scannerDataSubType == ScannerDataSubType.Guid) stringDate = uutInfo.UUTID;
            else if (scannerDataSubType == ScannerDataSubType.FactoryNo) stringDate = uutInfo.FactoryNo;
            else if (scannerDataSubType == ScannerDataSubType.SampleNo) stringDate = uutInfo.SampleNo;
            else if (scannerDataSubType == ScannerDataSubType.ConsignationNo) stringDate = uutInfo.ConsignationNo;
            else if (scannerDataSubType == ScannerDataSubType.ReserveNoOne) stringDate = uutInfo.ReserveNoOne;
            else if (scannerDataSubType == ScannerDataSubType.ReserveNoTwo) stringDate = uutInfo.ReserveNoTwo;
            else if (scannerDataSubType == ScannerDataSubType.DUTNo) stringDate = uutInfo.DUTNo;
            return stringDate;
        }
        #endregion

        #region 字典与客户管理

        /// <summary>
        /// 管理字典数据并同步到各工作站
        /// </summary>
        /// <param name="category"></param>
        public void ManageDictionary(DictionaryCategory category)
        {
            // Manufacturer, install mode and install location open the dictionary dialog without a
            // UUT type filter. After the dialog, whatever its result, the values replace the
            // matching cache, and every station receives that same collection instance.
            int? uutTypeID = TestConfiguration.Configuration.UUTTypeID;
            if (category == DictionaryCategory.Manufacturer || category == DictionaryCategory.InstallMode || category == DictionaryCategory.InstallLocation)
            {
                uutTypeID = null;
            }
            SystemDictionaryManagementViewModel dictionaryViewModel = new SystemDictionaryManagementViewModel(category, uutTypeID);
            var ret = _uiVisualizer.ShowDialog("Cal2UI_System_DictionaryManagementView", dictionaryViewModel, this.MyViewWindow);
            ObservableCollection<string> customerNameCach = new ObservableCollection<string>(dictionaryViewModel.SystemDics.Select(t => t.Value).ToList());
            if (category == DictionaryCategory.UUTName)
            {
                UUTNameListCache = customerNameCach;
                foreach (ElectricalTestProgramStationViewModel station in TestProgramStations)
                {
                    station.UUTNameList = customerNameCach;
                }
            }
            else if (category == DictionaryCategory.Specification)
            {
                UUTModelListCache = customerNameCach;
                foreach (ElectricalTestProgramStationViewModel station in TestProgramStations)
                {
                    station.UUTModelList = customerNameCach;
                }
            }
            else if (category == DictionaryCategory.Manufacturer)
            {
                UUTManufacturerNameListCache = customerNameCach;
                foreach (ElectricalTestProgramStationViewModel station in TestProgramStations)
                {
                    station.UUTManufacturerNameList = customerNameCach;
                }
            }
            else if (category == DictionaryCategory.InstallLocation)
            {
                UUTInstallLocationListCache = customerNameCach;
                foreach (ElectricalTestProgramStationViewModel station in TestProgramStations)
                {
                    station.UUTInstallLocationList = customerNameCach;
                }
            }
            else if (category == DictionaryCategory.InstallMode)
            {
                UUTInstallModeListCache = customerNameCach;
                foreach (ElectricalTestProgramStationViewModel station in TestProgramStations)
                {
                    station.UUTInstallModeList = customerNameCach;
                }
            }
            else if (category == DictionaryCategory.ConnectionType)
            {
                UUTConnectionTypeListCache = customerNameCach;
                foreach (ElectricalTestProgramStationViewModel station in TestProgramStations)
                {
                    station.UUTConnectionTypeList = customerNameCach;
                }
            }
            else if (category == DictionaryCategory.OtherInformation)
            {
                UUTOtherInformationListCache = customerNameCach;
                foreach (ElectricalTestProgramStationViewModel station in TestProgramStations)
                {
                    station.UUTOtherInformationList = customerNameCach;
                }
            }
        }


        /// <summary>
        /// 重新加载客户并同步到各工作站
        /// </summary>
        public void ManageCustomer()
        {
            // Reloads customers and gives the new list to every station.
            CustomerListCache = CustomerDAO.GetData();
            foreach (ElectricalTestProgramStationViewModel station in TestProgramStations)
            {
                station.SetCustomerNameList(CustomerListCache);
            }
        }

        #endregion

        #region 参考设备



        public virtual System.Collections.ObjectModel.ObservableCollection<LabDevice> GetUsingReferences()
        {

            // Returns the lab device records of the references in use, skipping references without
            // lab info.
            System.Collections.ObjectModel.ObservableCollection<LabDevice> currentLabDevices = new System.Collections.ObjectModel.ObservableCollection<LabDevice>();
            foreach (ConfigurableDevice configurableDevice in this.UsingReferences)
            {
                if (configurableDevice.LabDeviceInfo != null)
                    currentLabDevices.Add(configurableDevice.LabDeviceInfo);
            }

            return currentLabDevices;
        }
        /// <summary>
        /// 获取使用的主标准器信息
        /// </summary>
        /// <returns></returns>
        public virtual ObservableCollection<MeasurementStandardInfo> GetUsingMeasurementStandars()
        {
            // Looks up each standard by ID and keeps it only when its UUT type IDs contain the
            // current type ID as text. Unknown IDs are skipped.
            ObservableCollection<MeasurementStandardInfo> usingMeasurementStandardsClone = new ObservableCollection<MeasurementStandardInfo>();
            if (UsingMeasurementStandards != null)
            {
                foreach (string mStandarID in UsingMeasurementStandards)
                {
                    MeasurementStandardInfo info = MeasurementStandarDAO.GetMeasurementStandarInfoByID(mStandarID);
                    if (info != null)
                    {
                        //检查是否此检定方案符合 UUT类型
                        if (info.UUTTypeID.Contains(TestConfiguration.UUTType.UUTTypeID.ToString()))
                        {
                            usingMeasurementStandardsClone.Add(info);
                        }
                    }
                }
            }
            return usingMeasurementStandardsClone;
        }
        #endregion

        #region 业务类型

        /// <summary>
        /// 获取业务类型
        /// </summary>
        /// <returns></returns>
        protected virtual BusinessType GetBusinessType()
        {
            // Unknow makes InitialTestProgramStationConfig keep its default; subclasses return a
            // specific type.
            return BusinessType.Unknow;
        }

        #endregion

        #region 用户权限

        /// <summary>
        /// 初始化用户权限
        /// </summary>
        private void LoadWindowCommandSettings()
        {
            // The verifier and auditor toggles are taken from the settings only when changing the
            // auditor is permitted globally. The backing fields are written directly, so no
            // notification or save happens during loading.
            CanSetVerifierAndAuditor = GlobalParam.Instance.IsPermitChangeAuditor;
            if (CanSetVerifierAndAuditor)
            {
                _IsShowVerifier = this.StationSetting.IsShowVerifier;
                _IsShowAuditor = this.StationSetting.IsShowAuditor;


            }
            else
            {
                _IsShowVerifier = false;
                _IsShowAuditor = false;
            }

            _IsShowCalDate = this.StationSetting.IsShowCalDate;
            _IsShowBusinessType = this.StationSetting.IsShowBusinessType;
            _IsShowWindowCommandEnvironmentInfo = this.StationSetting.IsShowWindowCommandEnvironmentInfo;
        }

        private void SaveWindowCommandSettings()
        {
            // Copies all five toggles back and persists them in one call. Before StationSetting
            // exists, nothing is saved.
            if (StationSetting != null)
            {
                StationSetting.IsShowCalDate = this.IsShowCalDate;
                StationSetting.IsShowVerifier = this.IsShowVerifier;
                StationSetting.IsShowAuditor = this.IsShowAuditor;
                StationSetting.IsShowBusinessType = this.IsShowBusinessType;
                StationSetting.IsShowWindowCommandEnvironmentInfo = this.IsShowWindowCommandEnvironmentInfo;
                StationSetting.SaveWindowCommandSettings();
            }
        }
        #endregion

        #region 初始化工作站信息
        private void _StationListCache_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            _IsStationListCacheChanged = true;
        }
        /// <summary>
        /// Each station gets its stored record updated, or a new one added. New records keep UUT
        /// info only when its range is valid, and keep the reader's serial number. Existing records
        /// always take the current UUT and enabled flag. The cache is then binary-serialised,
        /// base64-encoded and written to the station config file, creating the folder first if
        /// needed; errors are logged.
        /// </summary>
        private void SaveStationInfos()
        {
            foreach (var station in TestProgramStations)
            {
                if (TestConfiguration.UUTType != null)
                {
                    var stationInfo = GetStationInfo(station);
                    if (stationInfo == null)
                    {
                        stationInfo = new StationInfo
                        {
                            Name = station.Name,
                            Enabled = station.Enabled,
                            TestSolutionID = TestConfiguration.TestSolution.ID,
                            CurrentUUTType = TestConfiguration.UUTType,
                        };
                        if (station.UUT.IsValialRange())
                        {
                            stationInfo.UUTInfo = UUTBaseInfo.CreateInstance(station.UUT);
                        }
                        if (station.IsAutoReader)
                        {
                            stationInfo.IsAutoReader = true;
                            if (!string.IsNullOrEmpty(station.AutoReader?.Device?.CurrentCommunicationConfig?.DeviceSN))
                            {
                                stationInfo.ReaderSN = station.AutoReader.Device.CurrentCommunicationConfig.DeviceSN;
                            }
                        }
                        if (StationsCache != null) StationsCache.Add(stationInfo);
                    }
                    else
                    {
                        stationInfo.Enabled = station.Enabled;
                        stationInfo.UUTInfo = UUTBaseInfo.CreateInstance(station.UUT);
                    }
                }
            }

            if (StationsCache?.Count > 0)
            {
                try
                {
                    if (!Directory.Exists(Cal2FileSystem.Instance.UserCalCenterStationConfigPath))
                    {
                        Directory.CreateDirectory(Cal2FileSystem.Instance.UserCalCenterStationConfigPath);
                    }
                    using (MemoryStream objectStream = SerializerFactory.BinarySerialize(StationsCache))
                    {
                        string objectString = Convert.ToBase64String(objectStream.GetBuffer());
                        using (FileStream fs = new FileStream(Cal2FileSystem.Instance.StationConfigFile, FileMode.Create))
                        {
                            StreamWriter sw = new StreamWriter(fs);
                            sw.Write(objectString);
                            sw.Flush();
                        }
                    }
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
            }
        }
        /// <summary>
        /// Starts with an empty cache, then replaces it with the file's base64 binary content when
        /// the file exists. A read or decode error is logged and keeps the empty cache.
        /// </summary>
        private void ReadStationInfos()
        {
            if (StationsCache == null)
            {
                StationsCache = new List<StationInfo>();
            }
            try
            {
                if (File.Exists(Cal2FileSystem.Instance.StationConfigFile))
                {
                    using (StreamReader sr = new StreamReader(Cal2FileSystem.Instance.StationConfigFile))
                    {
                        object binaryObj = SerializerFactory.BinaryDeserialize(typeof(List<StationInfo>), Convert.FromBase64String(sr.ReadToEnd()));
                        StationsCache = binaryObj as List<StationInfo>;
                    }
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }
        private StationInfo GetStationInfo(ElectricalTestProgramStationViewModel station)
        {
            StationInfo stationInfo = null;
            if (StationsCache != null)
            {
                // Records must match the solution ID, the UUT type and the station name. In reader
                // mode for handheld multimeters only reader records match, and when the reader has
                // a serial number that must match too.
                var stationInfos = StationsCache.Where(t => t.TestSolutionID == TestConfiguration.TestSolution.ID && t.CurrentUUTType.UUTTypeID == TestConfiguration.UUTType.UUTTypeID);
                if (IsRecognizer && TestConfiguration.UUTType.UUTTypeID == UUTTypeConstant.E_DIGITAL_MULTIMETER_HANDHELD)
                {
                    if (!string.IsNullOrEmpty(station.AutoReader?.Device?.CurrentCommunicationConfig?.DeviceSN))
                    {
                        stationInfo = stationInfos.FirstOrDefault(t => t.IsAutoReader && station.Name == t.Name&&t.ReaderSN == station.AutoReader.Device.CurrentCommunicationConfig.DeviceSN);
                    }
                    else
                    {
                        stationInfo = stationInfos.FirstOrDefault(t => t.IsAutoReader && station.Name == t.Name);
                    }
                }
                else
                {
                    stationInfo = stationInfos.FirstOrDefault(t => station.Name == t.Name);
                }


            }
            return stationInfo;
        }

        /// <summary>
        /// 初始化采集系统的视图模型站点集合
        /// </summary>
        protected virtual void InitialTestProgramStations(bool isReload = false, bool isResetData = true)
        {
            // A reload also drops loaded records and UUT objects. When data is kept, the first
            // existing station serves as a template that carries its UUT and reader panel over;
            // without such a station, the data is reset anyway.
            try
            {
                #region 重置数据
                if (isReload)
                {
                    TestConfiguration.CalibrationRecords?.Clear();
                    TestConfiguration.UUTObjects?.Clear();
                }
                #endregion

                ElectricalTestProgramStationViewModel tempStation = null;
                #region 重置界面
                if (TestProgramStations != null && TestProgramStations.Count > 0)
                {
                    tempStation = TestProgramStations[0];
                }
                if (!isResetData && tempStation == null)
                {
                    isResetData = true;
                }
                LoadDictionaryCache();
                #endregion

                #region　加载Station
                // Panels and stations are cleared on the UI thread because both are bound.
                DispatcherInvoke(() =>
                {
                    UUTTestPanels.Clear();
                    if (TestProgramStations == null)
                    {
                        TestProgramStations = new ObservableCollection<ElectricalTestProgramStationViewModel>();
                    }
                    else
                    {
                        TestProgramStations.Clear();
                    }
                });
                if (IsRecognizer && TestConfiguration.UUTType.UUTTypeID == UUTTypeConstant.E_DIGITAL_MULTIMETER_HANDHELD)
                {
                    if (!isResetData && tempStation?.AutoReader?.UUTPanel == null)
                    {
                        isResetData = true;
                    }
                    // Readers are walked backwards and each station is inserted at the front, so
                    // the final order matches the reader order. With two readers, the second
                    // reader's station is inserted first and the first reader's station is
                    // inserted before it, giving prefix1 then prefix2.
                    for (int i = SolutionAutoReaders.Count - 1; i >= 0; i--)
                    {
                        var readerVm = SolutionAutoReaders[i];
                        ElectricalTestProgramStationViewModel station = CreateStation(readerVm) ?? throw new ArgumentNullException("TestProgramStations");
                        if (!string.IsNullOrEmpty(readerVm.PanelName))
                        {
                            station.Name = $"{_StationPref}{i + 1}-{readerVm.PanelName}";
                        }
                        else
                        {
                            station.Name = $"{_StationPref}{i + 1}";
                        }
                        DispatcherInvoke(() =>
                        {
                            TestProgramStations.Insert(0, station);
                            InitialTestProgramStation(station, i, isReload, isResetData);
                            // When data is kept, the template's reader panel and UUT move to each
                            // new station and the panel is re-added. The check above guarantees
                            // that the template has a panel.
                            if (!isResetData)
                            {
                                station.AutoReader.UUTPanel = tempStation.AutoReader.UUTPanel;
                                station.UUT = tempStation.UUT;
                                station.TestProgramViewModel.UUTTestPanels.Add(station.AutoReader.UUTPanel);
                            }
                        });
                    }
                }
                else
                {
                    // Without recognizers exactly one station is created, whatever station count
                    // the configuration held.
                    TestConfiguration.StationNumber = 1;
                    for (int i = 0; i < TestConfiguration.StationNumber; i++)
                    {
                        ElectricalTestProgramStationViewModel station = CreateStation(null) ?? throw new ArgumentNullException("TestProgramStations");
                        station.Name = $"{_StationPref}{i + 1}";
                        DispatcherInvoke(() =>
                        {
                            TestProgramStations.Add(station);
                            InitialTestProgramStation(station, i, isReload);
                        });
                    }
                }
                #endregion

                #region 初始化配置文件
                // Enabled stations with a panel add their UUT info to the configuration before the
                // profile is rebuilt.
                foreach (ElectricalTestProgramStationViewModel station in TestProgramStations)
                {
                    if (station.Enabled && station.UUTPanel?.UUTInfo != null)
                    {
                        TestConfiguration.UUTObjects.Add(station.UUTPanel.UUTInfo);
                    }
                }
                var calProfile = CalibrationProfile;

                // 初始化校对项

                if (isResetData)
                {
                    DispatcherInvoke(() =>
                    {
                        InitCalibrationProfile();
                    });
                }

                // When no profile came from the panels, a blank electrical profile is created. It
                // keeps the date and verifier of the profile that existed before this call, or
                // else uses the current time and the logged-in user, and then loads environment
                // info.
                if (CalibrationProfile == null)
                {
                    CalibrationProfile = new ElectricalCalibrationProfile();

                    if (calProfile == null)
                    {
                        CalibrationProfile.CalibrationDate = DateTime.Now;
                        CalibrationProfile.Verifier = GlobalParam.Instance.LoginUser.FullName;
                    }
                    else
                    {
                        CalibrationProfile.CalibrationDate = calProfile.CalibrationDate;
                        CalibrationProfile.Verifier = calProfile.Verifier;
                    }


                    //初始化环境信息
                    LoadEnvironmentInfo(CalibrationProfile);
                }

                //初始化通用项
                if (CanSetVerifierAndAuditor)
                {
                    // Uses the saved auditor unless it is empty or equals the verifier. In that
                    // case it takes the first auditor who is not the verifier, which is null when
                    // no one else is listed.
                    var auditor = string.IsNullOrEmpty(StationSetting.Auditor) || StationSetting.Auditor == CalibrationProfile.Verifier ? AuditorList.FirstOrDefault(t => t != CalibrationProfile.Verifier) : StationSetting.Auditor;
                    Auditor = auditor;
                }
                else
                {
                    Auditor = string.Empty;
                }
                #endregion

                RaisePropertyChanged("TestProgramStations");
            }
            catch (Exception ex)
            {
                ACalMessageBox.ShowError(ex.Message);
                Cal2Logger.Instance.Exception(ex);
            }
            // The finish hook runs only when data was reset, including after an error caught
            // above.
            if (isResetData)
                OnInitialTestProgramStationsFinished();
        }

        protected virtual void OnInitialTestProgramStationsFinished()
        {
        }

        /// <summary>
        /// Gives the station the shared caches, then picks its UUT. The order is: the stored record
        /// at this index, the configured UUT object at this index, the saved station info, and
        /// finally a new UUT from CreateUUTObject. Stations that use neither a record nor a UUT
        /// object start disabled unless opened from the data centre, from a shortcut or by a
        /// reload. The station's data is then pushed to its reader.
        /// </summary>
        protected virtual void InitialTestProgramStation(ElectricalTestProgramStationViewModel station, int stationNumber, bool isReload = false,bool isResetData = true)
        {
            if (station == null)
            {
                return;
            }
            station.UUTNameList = UUTNameListCache;
            station.SetCustomerNameList(CustomerListCache);
            station.UUTModelList = UUTModelListCache;
            station.UUTManufacturerNameList = UUTManufacturerNameListCache;
            station.UUTInstallLocationList = UUTInstallLocationListCache;
            station.UUTInstallModeList = UUTInstallModeListCache;
            station.UUTConnectionTypeList = UUTConnectionTypeListCache;
            station.UUTOtherInformationList = UUTOtherInformationListCache;

            if (TestConfiguration.CalibrationRecords?.Count > 0 && stationNumber < TestConfiguration.CalibrationRecords?.Count)
            {
                #region 加载采集报表
                station.InitializeUUT(TestConfiguration.CalibrationRecords[stationNumber]);
                #endregion
            }
            else
            {
                UUT uut = null;
                bool isEnable = true;
                if (TestConfiguration.UUTObjects?.Count > 0 && stationNumber < TestConfiguration.UUTObjects?.Count)
                {
                    uut = TestConfiguration.UUTObjects[stationNumber].ConvertToUUT();
                }
                else
                {
                    StationInfo stationInfo = GetStationInfo(station);
                    if (stationInfo != null)
                    {
                        isEnable = stationInfo.Enabled;
                        if (stationInfo.UUTInfo != null)
                        {
                            uut = stationInfo.UUTInfo.ConvertToUUT();
                        }
                    }
                    if (TestConfiguration.CallEntry != TestProgramConfiguration.TestProgramCallEntry.DataCenter && TestConfiguration.CallEntry != TestProgramConfiguration.TestProgramCallEntry.MyShortcut && !isReload)
                    {
                        isEnable = false;
                    }
                }
                #region 配置台体
                if (uut == null)
                {
                    uut = CreateUUTObject();
                }
                if (isResetData)
                {
                    station.InitializeUUT(uut);
                }
                else
                {
                    // When data is kept, the UUT is not re-initialised; only the reader's crop
                    // size is set to 300.
                    if(station.AutoReader != null)
                    {
                        station.AutoReader.CropImageSideLength = 300;
                    }

                }
                station.Enabled = isEnable;
                #endregion
            }
            station.SynchronizationDataToAutoReader();

        }

        /// <summary>
        /// 加载UUT基础数据到缓存集合
        /// </summary>
        private void LoadDictionaryCache()
        {
            // Handlers are detached from the old name and manufacturer caches and attached to the
            // new ones, so only the current lists set the change flag. Manufacturer, install
            // location and install mode are loaded straight into their backing fields, which
            // raises no property change for them.
            if (_UUTManufacturerNameListCache != null)
            {
                _UUTManufacturerNameListCache.CollectionChanged -= _StationListCache_CollectionChanged;
            }
            if (UUTNameListCache != null)
            {
                UUTNameListCache.CollectionChanged -= _StationListCache_CollectionChanged;
            }
            UUTDAO.GetUUTManufacturerNameList(out _UUTManufacturerNameListCache);
            UUTNameListCache = UUTDAO.GetUUTNameList(TestConfiguration.Configuration.UUTTypeID);
            UUTModelListCache = UUTDAO.GetUUTModelList(TestConfiguration.UUTType.UUTTypeID);
            UUTDAO.GetInstallLocationList(out _UUTInstallLocationListCache);
            UUTDAO.GetInstallModeList(out _UUTInstallModeListCache);
            UUTConnectionTypeListCache = UUTDAO.GetConnectionTypeList(TestConfiguration.UUTType.UUTTypeID);
            UUTOtherInformationListCache = UUTDAO.GetOtherInformationList(TestConfiguration.UUTType.UUTTypeID);
            CustomerListCache = CustomerDAO.GetData();

            if (_UUTManufacturerNameListCache != null)
            {
                _UUTManufacturerNameListCache.CollectionChanged += _StationListCache_CollectionChanged;
            }
            if (UUTNameListCache != null)
            {
                UUTNameListCache.CollectionChanged += _StationListCache_CollectionChanged;
            }
        }

        /// <summary>
        /// 创建工作站信息视图模型类型
        /// </summary>
        /// <param name="autoReader"></param>
        /// <returns></returns>
        protected virtual ElectricalTestProgramStationViewModel CreateStation(AutoReaderViewModel autoReader)
        {
            // The station is tied to a reader only when one is given.
            if (autoReader == null)
            {
                return new ElectricalTestProgramStationViewModel(this);
            }
            else
            {
                return new ElectricalTestProgramStationViewModel(this, autoReader);

            }
        }

        /// <summary>
        /// 根据基本数据建立台体对象
        /// </summary>
        /// <param name="isBaseLatserUUT">是否以加载历史台体信息为基础</param>
        /// <returns>返回台体对象</returns>
        public UUT CreateUUTObject(bool isBaseLatserUUT = true)
        {
            // By default, starts from the most recently updated UUT of the current type, marked as
            // latest and as a new addition, with its profile data cleared. Otherwise it creates a
            // blank UUT of the configured classification and type.
            UUT uut = null;
            if (isBaseLatserUUT)
            {
                uut = UUTDAO.GetLastUpdateUUT(TestConfiguration.Configuration.CurrentUUTType);
            }
            if (uut != null)
            {
                uut.IsLatestUUT = true;
                uut.SetAddStatus();
                uut.CalProfileData = null;
            }
            else
            {
                uut = new UUT
                {
                    CurrentUUTClassification = TestConfiguration.Configuration.CurrentUUTClassification,
                    CurrentUUTType = TestConfiguration.Configuration.CurrentUUTType
                };
            }
            return uut;
        }
        #endregion
    }
}
