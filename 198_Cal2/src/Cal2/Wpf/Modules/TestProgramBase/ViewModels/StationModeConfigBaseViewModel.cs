/*
 * Backs a WPF dialog for workstation-mode settings. The constructor pulls values from INI files,
 * GlobalParam.Instance, database DAOs and the subscribed test solution into bindable properties.
 * It then creates the dialog commands and runs the Load* methods in a fixed order. Save runs
 * ValidateBeforeSave and then a fixed chain of Save* methods. These write the values back to the
 * INI files, the database and GlobalParam.Instance, so running code sees them at once, and then
 * close the window. Virtual members (the two config-file paths, SetGlobalDUTFiledSetting,
 * GetDomainStationSetting, DUTCommunicationConfig, ValidateBeforeSave and the load/save methods)
 * let derived view models supply file locations and domain-specific steps. Child dialogs are
 * opened through the imported IUIVisualizer, and their results are copied back only when the
 * dialog returns true.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.ComponentModel.Composition;

using Cal2.Core.Extensions;
using Cal2.Core.Services;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Device.Interfaces.InstrumentRecognizer;
using Cal2.Device.Interfaces.Pressure;
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.DomainModel.TestConfiguration.ViewModels;
using Cal2.DomainModel.ViewModels;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Scanner;
using Cal2.UserPlugs.UserPlugsBase;
using Cal2.Util;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Business.Base.ViewModels;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Business.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Controls;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.LabDevices.ViewModels;
using Cal2.Wpf.Modules.PressureTestConfiguration.Controls;

namespace Cal2.Wpf.Modules.TestProgramBase.ViewModels
{
	/// <summary>
	/// 工作站模式配置窗口ViewModel基类
	/// 基类，主要是抽象功能、资源等
	/// </summary>
	public class StationModeConfigBaseViewModel : ViewModel
    {
        #region 属性（通用设置）

        /// <summary>
        /// 操作人集合
        /// </summary>
        protected Dictionary<string,string> Auditors;

        /// <summary>
        /// 界面服务
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;

        /// <summary>
        /// 被检设备字段配置文件路径
        /// </summary>
        protected readonly string DUT_FILED_SETTINGS_CONFIG_FILE_PATH = Cal2FileSystem.Instance.DUTFiledSettingsConfigFile;
        /// <summary>
        /// 被检设备字段显示配置节
        /// </summary>
        protected readonly string DUT_FILED_SETTING_SECTION = "Settings";
        /// <summary>
        /// 被检设备字段工位配置节
        /// </summary>
        protected readonly string DUT_FILED_STATION_SETTING_SECTION = "PressureStationSetting";
        /// <summary>
        /// 检测数据列显示配置节
        /// </summary>
        protected readonly string STATION_CAL_DATA_COLUMN_CONFIG_SECTION = "CalDataColumnVisibility";
        /// <summary>
        /// 测量项目显示配置节
        /// </summary>
        protected readonly string STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION = "TestItemVisibility";

        /// <summary>
        /// 检测界面配置文件路径
        /// </summary>
        public virtual string StationConfigFilePath
        {
            // The base class returns an empty string. Derived view models override it, and every
            // station-screen read and write in this class goes through it: LoadStationSettings,
            // LoadWindowCommandSettings, LoadAuditor and their save counterparts all use the
            // returned path as the INI file.
            get { return string.Empty; }
        }

        /// <summary>
        /// 计量配置文件路径
        /// </summary>
        public virtual string CalibrationConfigFilePath
        {
            // Read once into a local iniPath by InitCalProfile and SaveCalProfile for the process,
            // altitude, business-type, stability and alarm sections. Environment keys such as
            // CalPlace go to a fixed CalibrationConfig.ini instead, so the two files must not be
            // confused.
            get { return string.Empty; }
        }

		/// <summary>
		/// 检测软件配置项
		/// </summary>
		private TestProgramConfiguration _TestConfiguration = null;

		/// <summary>
		/// 检测软件配置项
		/// </summary>
		public TestProgramConfiguration TestConfiguration
		{
			get { return _TestConfiguration; }
			set 
			{ 
				// The notifying assignment happens first, so bindings see the new configuration
				// even when its Configuration is null and the clone below is skipped.
				SetPropertyValue<TestProgramConfiguration>(ref _TestConfiguration, value, () => TestConfiguration); 

				// UUTConfiguration receives the result of Clone() rather than the configuration's
				// own instance, so edits in this dialog go through the clone and reach storage
				// only via SaveUUTConfiguration. When Configuration is null, UUTConfiguration
				// keeps whatever it held before; during construction that is null.
				if (_TestConfiguration?.Configuration != null)
				     UUTConfiguration = _TestConfiguration.Configuration.Clone();
			}
		}
       
		private SubscribedTestSolutionDataView _CurrentCalibrationSolution = null;
		/// <summary>
		/// 选中的检测方案
		/// </summary>
		public SubscribedTestSolutionDataView CurrentCalibrationSolution
		{
			get { return _CurrentCalibrationSolution; } 
			// Filled only by the constructor, from SubscribedTestSolutionDataViewDAO, and only
			// when a TestConfiguration is supplied. The measurement-standard, reference and
			// save-solution methods all dereference it.
			set { SetPropertyValue<SubscribedTestSolutionDataView>(ref _CurrentCalibrationSolution, value, () => CurrentCalibrationSolution); }
		}

		/// <summary>
		/// 是否需要初始化被检工装，用于设置页面是否在进入时进行一次工装（压力校准器采集参数）的初始化，
		/// 重新从检测方案中加载，一般在添加或修改检测方案时，需要在进入设置页面重新加载检测方案中的仪表，
		/// 这样做是为了解决同一台机器上，先修改方案5，再新建方案6，方案6在加载方案5时，读取了通用设置（共用的）中的工装参数，
		/// 这样就是读到了方案5压力校准器的输出范围等参数.后来发现，通用设置中的参数是保存在检测方案的对象中的，并不是
		/// 独立的实例，新建方案时只是先克隆了方案5，然后再修改一些通用设置，因此出现了这个问题。
		/// </summary>
		private bool _IsInitDUTCalibrationProfile = false;
		/// <summary>
		/// 是否需要初始化被检工装
		/// </summary>
		public bool IsInitDUTCalibrationProfile
		{
			get { return _IsInitDUTCalibrationProfile; }
			// Uses the string-name overload of SetPropertyValue. The name passed must match the
			// property name exactly, or bindings will not refresh.
			set { SetPropertyValue<bool>(ref _IsInitDUTCalibrationProfile, value, "IsInitDUTCalibrationProfile"); }
		}
        /// <summary>
        /// 是否CON系列软件
        /// </summary>
        public bool IsConSTSoftware
        {
            // Recomputed from ACalProductInfo.Company on every read, and it raises no change
            // notification. LoadDUTFiledSettings uses it as a gate: when it is false, the
            // service-condition field is hidden whatever the INI file says.
            get { return ACalProductInfo.Company == CompanyName.CON; }
        }

        private bool _IsShowParameterSetting = true;
        /// <summary>
        /// 是否显示参数设置
        /// </summary>
        public bool IsShowParameterSetting
        {
            // Not set anywhere in this class, so it stays true unless a derived class or binding
            // changes it.
            get { return _IsShowParameterSetting; }
            set { SetPropertyValue<bool>(ref _IsShowParameterSetting, value, () => IsShowParameterSetting); }
        }

        private bool _IsSaveStationUUT = false;
        /// <summary>
        /// 已弃用，转移到有线扫描枪配置界面
        /// </summary>
        public bool IsSaveStationUUT
        {
            // Loaded from and saved to the UserPlugin/IsSaveStationUUT key and mirrored into
            // GlobalParam.Instance.IsSaveStationUUT. Only the exact string "1" makes it true on
            // load.
            get { return _IsSaveStationUUT; }
            set { SetPropertyValue<bool>(ref _IsSaveStationUUT, value, () => IsSaveStationUUT); }
        }

        /// <summary>
        /// 是否启用自动上传校准数据
        /// </summary>
        private bool _EnabledAutoUploadCalibrationData;
        /// <summary>
        /// 是否启用自动上传校准数据
        /// </summary>
        public bool EnabledAutoUploadCalibrationData
        {
            get
            {
                // Mirrors GlobalParam.Instance.AutoUploadCalData after LoadCommomSettings.
                // SaveCommomSettings writes it to UserPlugin/AutoUploadCalData as "1" or "0".
                return _EnabledAutoUploadCalibrationData;
            }
            set
            {
                SetPropertyValue<bool>(ref _EnabledAutoUploadCalibrationData, value, () => EnabledAutoUploadCalibrationData);
            }
        }


        /// <summary>
        /// 仅自动计量通过的数据
        /// </summary>
        private bool _OnlyAutoUploadCalPassData;
        /// <summary>
        /// 仅自动计量通过的数据
        /// </summary>
        public bool OnlyAutoUploadCalPassData
        {
            get
            {
                // Paired with UserPlugin/OnlyAutoUploadCalPassData in the settings file. Loading
                // treats only "1" as true, so a missing key means false.
                return _OnlyAutoUploadCalPassData;
            }
            set
            {
                SetPropertyValue<bool>(ref _OnlyAutoUploadCalPassData, value, () => OnlyAutoUploadCalPassData);
            }
        }


        /// <summary>
        /// 是否启用自动上传计量数据开关
        /// </summary>
        public bool EnabledAutoUploadCalDataVisibility
        {
            // Derived from UserPluginProfile on every read. Nothing here raises a notification for
            // it, so the view picks up a change only when the binding re-reads it.
            get { return UserPluginProfile.Enabled && UserPluginProfile.EnabledUploadRecord; }
        }

		private int _StationNumber;
		/// <summary>
		/// 工位个数
		/// </summary>
		public int StationNumber
		{
			// Starts as configuration.StationNumber. PressureStationInfoConfig replaces it with
			// the count of enabled stations, and SaveTestSolutionConfig copies it into the
			// solution.
			get { return _StationNumber; }
			set { SetPropertyValue<int>(ref _StationNumber, value, () => StationNumber); }
		}

		private bool _IsGeneralStationInfoChanged = false;
		/// <summary>
		/// 默认工位信息是否发生了改变
		/// </summary>
		public bool IsGeneralStationInfoChanged
		{
			// Set by PressureStationInfoConfig, which ORs it with the dialog's change flag, and by
			// MulitSourcesConfig when no Gen2 recognizer is present. Nothing in this class clears
			// it, so once true it stays true for the life of the view model.
			get { return _IsGeneralStationInfoChanged; }
			set { SetPropertyValue<bool>(ref _IsGeneralStationInfoChanged, value, () => IsGeneralStationInfoChanged); }
		}


		private ObservableCollection<PressureStationInfo> _PressureStationInfomation;
        /// <summary>
        /// 压力工位信息
        /// </summary>
        public ObservableCollection<PressureStationInfo> PressureStationInfomation
        {
            // Initially the very collection held by the passed configuration, not a copy. After
            // the station dialog returns OK it is replaced by the dialog's StationList.
            // SaveTestSolutionConfig writes it to the solution.
            get { return _PressureStationInfomation; }
            set { SetPropertyValue<ObservableCollection<PressureStationInfo>>(ref _PressureStationInfomation, value, () => PressureStationInfomation); }
        }

        /// <summary>
        /// 是否显示被检设备信息传输配置
        /// </summary>
        public virtual bool IsShowDUTCommunicationConfig
        {
            // The base class always hides the DUT communication section. Derived classes override
            // it to show that section and implement DUTCommunicationConfig.
            get { return false; }
        }

		private bool _IsShowStationNumber;
		/// <summary>
		/// 是否显示工位号
		/// </summary>
		public bool IsShowStationNumber 
		{
			// The constructor first sets this to the opposite of isGen2Recognizer. It then forces
			// it to false for pressure-scanner and blood-pressure-simulator UUT types, whatever
			// the recognizer flag is.
			get { return _IsShowStationNumber; }
			set { SetPropertyValue<bool>(ref _IsShowStationNumber, value, () => IsShowStationNumber); }
		}


		private LayoutMethod _StationLayoutMethod = LayoutMethod.Default;
		/// <summary>
		/// 布局方式
		/// </summary>
		public LayoutMethod StationLayoutMethod
		{
			// Copied from configuration.StationLayoutMethod in the constructor and written back to
			// CurrentCalibrationSolution on save. The field initializer of LayoutMethod.Default
			// applies only when no configuration is passed.
			get { return _StationLayoutMethod; }
			set { SetPropertyValue<LayoutMethod>(ref _StationLayoutMethod, value, () => StationLayoutMethod); }
		}

		private bool _IsEnviromentUsingRange = false;
		/// <summary>
		/// 是否使用环境范围
		/// </summary>
		public bool IsEnviromentUsingRange
		{
			// InitCalProfile reads it from Environment/IsEnviromentUsingRange in
			// CalibrationConfig.ini. An empty or missing value gives false, and any non-empty
			// value other than "0" gives true.
			get { return _IsEnviromentUsingRange; }
			set { SetPropertyValue<bool>(ref _IsEnviromentUsingRange, value, () => IsEnviromentUsingRange); }
		}

		/// <summary>
		/// 是否显示调整设置
		/// </summary>
		private Visibility _IsAdjustmentEnableSettingVisibility = Visibility.Collapsed;
		/// <summary>
		/// 是否显示调整设置
		/// </summary>
		public Visibility IsAdjustmentEnableSettingVisibility
		{
			// The constructor makes this Visible only when the cloned UUT configuration is a
			// digital pressure gauge or digital barometer type. Every other type, or a null
			// UUTConfiguration, leaves it Collapsed.
			get { return _IsAdjustmentEnableSettingVisibility; }
			set { SetPropertyValue<Visibility>(ref _IsAdjustmentEnableSettingVisibility, value, () => IsAdjustmentEnableSettingVisibility); }
		}

		private bool _IsPerformAdjustment;
		/// <summary>
		/// 是否进行调整
		/// </summary>
		public bool IsPerformAdjustment
		{
			get
			{
				// LoadStationSettings resets it to false and sets it true only when
				// Common/IsPerformAdjustment is exactly "1".
				return _IsPerformAdjustment;
			}
			set
			{
				SetPropertyValue<bool>(ref _IsPerformAdjustment, value, () => IsPerformAdjustment);
			}
		}
        /// <summary>
        /// 是否通过压力校准器查询被检信息
        /// </summary>
        private bool _QueryDUTByDUTModule;
        /// <summary>
        /// 是否通过压力校准器查询被检信息
        /// </summary>
        public bool QueryDUTByDUTModule
        {
            get
            {
                // SaveStationSettings writes it to Common/QueryDUTByDUTModule in the station
                // config file.
                return _QueryDUTByDUTModule;
            }
            set
            {
                SetPropertyValue<bool>(ref _QueryDUTByDUTModule, value, () => QueryDUTByDUTModule);
            }
        }

		/// <summary>
		/// 工位信息设置命令
		/// </summary>
		public IDelegateCommand PressureStationInfoConfigCommand { get; private set; }
		/// <summary>
		/// 被检设备信息传输配置
		/// </summary>
		public IDelegateCommand DUTCommunicationConfigCommand { get; private set; }

		private bool _IsShowTAR = false;
		/// <summary>
		/// 是否显示技术评审评判依据
		/// </summary>
		public bool IsShowTAR
		{
			// Read-only, with no notification. The constructor writes the backing field directly:
			// true when the configuration's standard type is anything other than JJG. The view
			// must therefore bind after construction.
			get { return _IsShowTAR; }
		}

		private StationFieldConfig _DUTCategoryFieldConfig;
		/// <summary>
		/// 设备类型配置
		/// </summary>
		public StationFieldConfig DUTCategoryFieldConfig
		{
			// This and the other *FieldConfig properties are rebuilt as new StationFieldConfig
			// objects by LoadDUTFiledSettings. Each holds IsVisible, from the Settings section,
			// and IsCopy, from the PressureStationSetting section. SaveDUTFieldProfile writes them
			// back.
			get { return _DUTCategoryFieldConfig; }
			set { SetPropertyValue<StationFieldConfig>(ref _DUTCategoryFieldConfig, value, () => DUTCategoryFieldConfig); }
		}

		private StationFieldConfig _DUTNameFieldConfig;
		/// <summary>
		/// 设备名称配置
		/// </summary>
		public StationFieldConfig DUTNameFieldConfig
		{
			get { return _DUTNameFieldConfig; }
			set { SetPropertyValue<StationFieldConfig>(ref _DUTNameFieldConfig, value, () => DUTNameFieldConfig); }
		}

		private StationFieldConfig _FactoryNoFieldConfig;
		/// <summary>
		/// 出厂编号配置
		/// </summary>
		public StationFieldConfig FactoryNoFieldConfig
		{
			// IsVisible is always forced to true when loaded, so the FactoryNoVisibility key
			// written on save has no effect on the next load.
			get { return _FactoryNoFieldConfig; }
			set { SetPropertyValue<StationFieldConfig>(ref _FactoryNoFieldConfig, value, () => FactoryNoFieldConfig); }
		}

		private StationFieldConfig _CustomerFieldConfig;
		/// <summary>
		/// 所属客户配置
		/// </summary>
		public StationFieldConfig CustomerFieldConfig
		{
			// IsCopy is read from CustomerCopy only when the field is visible; a hidden field
			// always gets IsCopy false.
			get { return _CustomerFieldConfig; }
			set { SetPropertyValue<StationFieldConfig>(ref _CustomerFieldConfig, value, () => CustomerFieldConfig); }
		}

		private StationFieldConfig _DUTModelFieldConfig;
		/// <summary>
		/// 设备型号配置
		/// </summary>
		public StationFieldConfig DUTModelFieldConfig
		{
			get { return _DUTModelFieldConfig; }
			set { SetPropertyValue<StationFieldConfig>(ref _DUTModelFieldConfig, value, () => DUTModelFieldConfig); }
		}

		private StationFieldConfig _ManufacturerFieldConfig;
		/// <summary>
		/// 制造厂商配置
		/// </summary>
		public StationFieldConfig ManufacturerFieldConfig
		{
			get { return _ManufacturerFieldConfig; }
			set { SetPropertyValue<StationFieldConfig>(ref _ManufacturerFieldConfig, value, () => ManufacturerFieldConfig); }
		}

		private StationFieldConfig _SampleNoFieldConfig;
        /// <summary>
        /// 样品编号配置
        /// </summary>
        public StationFieldConfig SampleNoFieldConfig
        {
            get { return _SampleNoFieldConfig; }
            set { SetPropertyValue<StationFieldConfig>(ref _SampleNoFieldConfig, value, () => SampleNoFieldConfig); }
        }

		private StationFieldConfig _DUTNoFieldConfig;
		/// <summary>
		/// 内部编号配置
		/// </summary>
		public StationFieldConfig DUTNoFieldConfig
		{
			get { return _DUTNoFieldConfig; }
			set { SetPropertyValue<StationFieldConfig>(ref _DUTNoFieldConfig, value, () => DUTNoFieldConfig); }
		}

		private StationFieldConfig _ConsignationNoFieldConfig;
		/// <summary>
		/// 委托编号
		/// </summary>
		public StationFieldConfig ConsignationNoFieldConfig
		{
			// Besides its own INI keys, copying is allowed only while
			// GlobalParam.Instance.ConsignationNoSetting.IsUsing is true. When that number setting
			// is also marked necessary, the field is forced visible.
			get 
			{ 
				return _ConsignationNoFieldConfig;
			}
			set 
			{
				SetPropertyValue<StationFieldConfig>(ref _ConsignationNoFieldConfig, value, () => ConsignationNoFieldConfig); 
			}
		}

		private StationFieldConfig _ReserveNoOneFieldConfig;
		/// <summary>
		/// 备用号1配置
		/// </summary>
		public StationFieldConfig ReserveNoOneFieldConfig
		{
			get 
			{ 
				return _ReserveNoOneFieldConfig;
			}
			set 
			{
				SetPropertyValue<StationFieldConfig>(ref _ReserveNoOneFieldConfig, value, () => ReserveNoOneFieldConfig); 
			}
		}

		private StationFieldConfig _ReserveNoTwoFieldConfig;
		/// <summary>
		/// 备用号2配置
		/// </summary>
		public StationFieldConfig ReserveNoTwoFieldConfig
		{
			get 
			{ 
				return _ReserveNoTwoFieldConfig;
			}
			set 
			{
				SetPropertyValue<StationFieldConfig>(ref _ReserveNoTwoFieldConfig, value, () => ReserveNoTwoFieldConfig); 
			}
		}

		private StationFieldConfig _ServiceConditionFieldConfig;
		/// <summary>
		/// 服务条件
		/// </summary>
		public StationFieldConfig ServiceConditionFieldConfig
		{
			get 
			{ 
				// Visible only when IsConSTSoftware is true and the INI key is not "0"; otherwise
				// both IsVisible and IsCopy are false.
				return _ServiceConditionFieldConfig;
			}
			set 
			{
				SetPropertyValue<StationFieldConfig>(ref _ServiceConditionFieldConfig, value, () => ServiceConditionFieldConfig); 
			}
		}

		private StationFieldConfig _CalFeeFieldConfig;
		/// <summary>
		/// 检定费用
		/// </summary>
		public StationFieldConfig CalFeeFieldConfig
		{
			get 
			{ 
				return _CalFeeFieldConfig;
			}
			set 
			{
				SetPropertyValue<StationFieldConfig>(ref _CalFeeFieldConfig, value, () => CalFeeFieldConfig); 
			}
		}

		private StationFieldConfig _DUTInstallLocationFieldConfig;
		/// <summary>
		/// 安装位置
		/// </summary>
		public StationFieldConfig DUTInstallLocationFieldConfig
		{
			get 
			{ 
				return _DUTInstallLocationFieldConfig;
			}
			set 
			{
				SetPropertyValue<StationFieldConfig>(ref _DUTInstallLocationFieldConfig, value, () => DUTInstallLocationFieldConfig); 
			}
		}

		private StationFieldConfig _DUTInstallModeFieldConfig;
		/// <summary>
		/// 安装方式
		/// </summary>
		public StationFieldConfig DUTInstallModeFieldConfig
		{
			get 
			{ 
				return _DUTInstallModeFieldConfig;
			}
			set 
			{
				SetPropertyValue<StationFieldConfig>(ref _DUTInstallModeFieldConfig, value, () => DUTInstallModeFieldConfig); 
			}
		}

        private StationFieldConfig _ConnectionTypeFieldConfig;
        /// <summary>
        /// 连接类型
        /// </summary>
        public StationFieldConfig ConnectionTypeFieldConfig
        {
            get
            {
                // Unlike most fields, connection type is hidden by default: only an explicit
                // ServiceConditionVisibility-style value of "1" in ConnectionTypeVisibility makes
                // it visible.
                return _ConnectionTypeFieldConfig;
            }
            set
            {
                SetPropertyValue<StationFieldConfig>(ref _ConnectionTypeFieldConfig, value, () => ConnectionTypeFieldConfig);
            }
        }
        private StationFieldConfig _OtherInformationFieldConfig;
        /// <summary>
        /// 其他信息
        /// </summary>
        public StationFieldConfig OtherInformationFieldConfig
        {
            get
            {
                // Like connection type, other information needs OtherInformationVisibility to be
                // exactly "1" to be visible; a missing key hides it.
                return _OtherInformationFieldConfig;
            }
            set
            {
                SetPropertyValue<StationFieldConfig>(ref _OtherInformationFieldConfig, value, () => OtherInformationFieldConfig);
            }
        }

        /// <summary>
        /// 字段显示隐藏命令
        /// </summary>
        public IDelegateCommand FieldVisibilityChangeCommand { get; private set; }
        #endregion

		#region 测量项目配置

		protected bool _IsShowTestItemConfig = false;
		/// <summary>
		/// 是否显示测量项目配置
		/// </summary>
		public bool IsShowTestItemConfig
		{
			// The constructor assigns the protected backing field directly, true for JJG
			// standards, so no PropertyChanged is raised. Derived classes may also assign it.
			get { return _IsShowTestItemConfig; }
		}
		#endregion

        #region 扫描配置
        /// <summary>
		/// 是否显示扫描配置
		/// </summary>
        public bool IsShowScannerConfig
        {
            // True when a scanner of a known, enabled type is present, or when the Gen2 recognizer
            // flag is set. The IsGen2Recognizer setter raises a notification for this property,
            // because its value depends on that flag.
            get { return (ScannerProvider.ScannerInstance.ScannerType != ScannerType.UnEnable && ScannerProvider.ScannerInstance.ScannerType != ScannerType.Unknown) || IsGen2Recognizer; }
        }

        /// <summary>
        /// 扫描的数据类型列表
        /// </summary>
        private List<StationScannerDataType> _ScanDataTypeList;
        /// <summary>
        /// 扫描的数据类型列表
        /// </summary>
        public List<StationScannerDataType> ScanDataTypeList
        {
            // Filled in the constructor before LoadCommomSettings runs. That order matters,
            // because LoadCommomSettings indexes element 0 and would throw on a null or empty
            // list.
            get { return _ScanDataTypeList; }
            set
            {
                SetPropertyValue<List<StationScannerDataType>>(ref _ScanDataTypeList, value, () => ScanDataTypeList);
            }
        }

        /// <summary>
        /// 当前选择的扫描的数据类型
        /// </summary>
        private StationScannerDataType _CurrentScannerDataType;
        /// <summary>
        /// 当前选择的扫描的数据类型
        /// </summary>
        public StationScannerDataType CurrentScannerDataType
        {
            get { return _CurrentScannerDataType; }
            set
            {
                // The notifying assignment comes first, so IsShowScanCodeResultSourceConfig below
                // is evaluated against the new type.
                SetPropertyValue<StationScannerDataType>(ref _CurrentScannerDataType, value, () => CurrentScannerDataType);
                // IsShowScanCodeResultSourceConfig is computed from this property, so bindings on
                // it must be told to re-read whenever the data type changes.
                RaisePropertyChanged(() => IsShowScanCodeResultSourceConfig);
            }
        }

        /// <summary>
        /// 是否显示提示音设置
        /// </summary>
        public bool IsShowPromptSoundConfig
        {
            // Always false, so the prompt-sound options are hidden in this dialog even though
            // their values are still loaded and saved.
            get { return false; }
        }


        /// <summary>
        /// 扫描后的提示音
        /// </summary>
        private bool _EnabledScannedPromptSound = true;
        /// <summary>
        /// 扫描后的提示音
        /// </summary>
        public bool EnabledScannedPromptSound
        {
            get
            {
                return _EnabledScannedPromptSound;
            }
            set
            {
                // Defaults to true: LoadCommomSettings turns it off only when
                // Common/EnabledScannedPromptSound is exactly "0".
                SetPropertyValue<bool>(ref _EnabledScannedPromptSound, value, () => EnabledScannedPromptSound);
            }
        }

        /// <summary>
        /// 计量完成后提示音
        /// </summary>
        private bool _EnableStationCalFinishPassPromptSound = false;
        /// <summary>
        /// 计量完成后提示音
        /// </summary>
        public bool EnableStationCalFinishPassPromptSound
        {
            get
            {
                return _EnableStationCalFinishPassPromptSound;
            }
            set
            {
                // Defaults to false: only "1" in Common/EnableStationCalFinishPassPromptSound
                // turns it on. The failure-sound flag below follows the same rule with its own
                // key.
                SetPropertyValue<bool>(ref _EnableStationCalFinishPassPromptSound, value, () => EnableStationCalFinishPassPromptSound);
            }
        }

        /// <summary>
        /// 计量失败后提示音
        /// </summary>
        private bool _EnableStationCalFinishUnPassPromptSound = false;
        /// <summary>
        /// 计量失败后提示音
        /// </summary>
        public bool EnableStationCalFinishUnPassPromptSound
        {
            get
            {
                return _EnableStationCalFinishUnPassPromptSound;
            }
            set
            {
                SetPropertyValue<bool>(ref _EnableStationCalFinishUnPassPromptSound, value, () => EnableStationCalFinishUnPassPromptSound);
            }
        }

        #region 设备条码生成配置

        /// <summary>
        /// 扫描结果处理模块，界面起始处配置新增
        /// 扫描结果处理模块命令
        /// </summary>
        public IDelegateCommand OnScannerDataTypeCommand { get; private set; }

        /// <summary>
        /// 扫描结果处理模块，界面起始处配置新增
        /// 扫描结果处理模块选择变化命令
        /// </summary>
        public IDelegateCommand OnScanResultModuleChangeCommand { get; private set; }
        /// <summary>
		/// 是否显示扫描配置
		/// </summary>
        public bool IsShowScanCodeResultSourceConfig
        {
            get
            {
                // True only for the DUTNumber data type while the user plugin is disabled.
                // SaveCommomSettings uses the same check to decide whether the result source and
                // barcode sub-type settings are written at all; when it is false, they are left as
                // they were.
                return CurrentScannerDataType == StationScannerDataType.DUTNumber && !UserPluginProfile.Enabled;
            }
        }


        private List<ScannerSoftModuleType> _ScanResultModules = null;
        /// <summary>
        /// 扫描结果处理模块列表
        /// </summary>
        public List<ScannerSoftModuleType> ScanResultModules
        {
            get
            {
                // The setter raises no change notification. The list is assigned once in the
                // constructor, before any binding, and LoadCommomSettings relies on element 0
                // existing.
                return this._ScanResultModules;
            }
            set
            {
                this._ScanResultModules = value;
            }
        }

        private ScannerSoftModuleType _CurrentScanResultModule;
        /// <summary>
        /// 当前扫描结果处理模块
        /// </summary>
        public ScannerSoftModuleType CurrentScanResultModule
        {
            get { return this._CurrentScanResultModule; }
            set
            {
                // Selects which barcode branch SaveCommomSettings persists: UUTManagement saves
                // the UUT sub-type, DataCenter saves the calibration-record settings.
                SetPropertyValue<ScannerSoftModuleType>(ref this._CurrentScanResultModule, value, () => this.CurrentScanResultModule);
            }
        }

        /// <summary>
        /// 条码设置的类型
        /// </summary>
        private const string TYPE_BARCODESETTING = "BarCodeSetting";
        /// <summary>
        /// 条码设置中是否简化二维码内容的标记
        /// </summary>
        private const string TAG_ISSIMPLEQRCONTENT = "IsSimpleQRContent";
        /// <summary>
        /// 条码设置中数据类型的标记
        /// </summary>
        private const string TAG_DATATYPE = "DataType";

        /// <summary>
        /// 设备UUT子类型的条码设置
        /// </summary>
        private SystemSet _UUTSubTypeSet = new SystemSet() { Type = TYPE_BARCODESETTING, SubType = "UUTDataSetting", Tag = "UUTDataType" };
        /// <summary>
        /// 校准记录子类型的条码设置
        /// </summary>
        private SystemSet _CalibrationRecordSubTypeSet = new SystemSet() { Type = TYPE_BARCODESETTING, SubType = ScannerDataType.CalibrationRecord.TypeName, Tag = TAG_DATATYPE };
        /// <summary>
        /// 校准记录是否简化二维码内容的条码设置
        /// </summary>
        private SystemSet _IsSimpleQRContentCalibrationRecordSet = new SystemSet() { Type = TYPE_BARCODESETTING, SubType = ScannerDataType.CalibrationRecord.TypeName, Tag = TAG_ISSIMPLEQRCONTENT };

        /// <summary>
        /// 设备UUT子类型集合
        /// </summary>
        public List<ScannerDataSubType> UUTSubTypeList { get; set; }

        /// <summary>
        /// 设备UUT子类型，注重：这里的CurrectUUTSubType没有对QRContent进行赋值操作，在读取属性和设置属性的时候要用到
        /// </summary>
        private ScannerDataSubType _CurrectUUTSubType = null;
        /// <summary>
        /// 设备UUT子类型
        /// </summary>
        public ScannerDataSubType CurrectUUTSubType
        {
            get
            {
                return _CurrectUUTSubType;
            }
            set
            {
                // Loaded from the UUTDataSetting barcode record, or ScannerDataSubType.Guid when
                // no record exists. It is saved, and pushed to MakerProvider, only when the result
                // module is UUTManagement.
                SetPropertyValue<ScannerDataSubType>(ref _CurrectUUTSubType, value, () => CurrectUUTSubType);
            }
        }

        private bool _IsSimpleQRContent;
        /// <summary>
        /// 是否读内部更改
        /// </summary>
        public bool IsSimpleQRContent
        {
            get
            {
                return _IsSimpleQRContent;
            }
            set
            {
                // Taken from GlobalParam.Instance after GlobalParamDAO.LoadSimpleQRContentSetting.
                // On save it is written back to GlobalParam and persisted through GlobalParamDAO,
                // not through the barcode SystemSet records.
                SetPropertyValue<bool>(ref _IsSimpleQRContent, value, () => IsSimpleQRContent);
            }
        }

        /// <summary>
        /// 校准记录子类型集合
        /// </summary>
        public List<ScannerDataSubType> CalibrationRecordSubTypeList { get; set; }

        private ScannerDataSubType _CurrentCalibrationRecordSubType = null;
        /// <summary>
        /// 当前校准记录子类型
        /// </summary>
        public ScannerDataSubType CurrentCalibrationRecordSubType
        {
            get
            {
                return _CurrentCalibrationRecordSubType;
            }
            set
            {
                // Defaults to ScannerDataSubType.CalibrationRecordNo when no stored record exists.
                // It is persisted only on the DataCenter branch of SaveCommomSettings.
                SetPropertyValue<ScannerDataSubType>(ref _CurrentCalibrationRecordSubType, value, () => CurrentCalibrationRecordSubType);
            }
        }

        private bool _IsSimpleQRContentCalibrationRecord = false;
        /// <summary>
        /// 是否校准记录扫描士否读内部更改
        /// </summary>
        public bool IsSimpleQRContentCalibrationRecord
        {
            get
            {
                return _IsSimpleQRContentCalibrationRecord;
            }
            set
            {
                // Stored as a boolean SystemSet record tagged IsSimpleQRContent; a missing record
                // reads as false.
                SetPropertyValue<bool>(ref _IsSimpleQRContentCalibrationRecord, value, () => IsSimpleQRContentCalibrationRecord);
            }
        }

        #endregion
        #endregion

        #region 校准业务设置

        #region 业务类型

        #region 显示

        /// <summary>
        /// 是否显示业务类型
        /// </summary>
        private bool _BusinessTypeVisibility;
        /// <summary>
        /// 是否显示业务类型
        /// </summary>
        public bool BusinessTypeVisibility
        {
            get { return _BusinessTypeVisibility; }
            set
            {
                // SetPropertyValue's result is checked so the follow-up runs only on an actual
                // change. A repeated true therefore does not touch IsShowBusinessType again.
                if (SetPropertyValue<bool>(ref this._BusinessTypeVisibility, value, () => BusinessTypeVisibility))
                {
                    // Turning the setting on forces the toolbar business-type flag on; turning it
                    // off leaves that flag unchanged. LoadStationSettings sets this before
                    // LoadWindowCommandSettings, so on load the INI value of IsShowBusinessType
                    // wins.
                    if (_BusinessTypeVisibility)
                    {
                        IsShowBusinessType = true;
                    }
                }
            }
        }
       /// <summary>
        /// 是否明确检定/校准类型
        /// </summary>
        private bool _GlobalConfigBusinessType = true;
        /// <summary>
        /// 是否明确检定/校准类型
        /// </summary>
        public bool GlobalConfigBusinessType
        {
            get { return _GlobalConfigBusinessType; }
            // Defaults to true. LoadStationSettings keeps it true unless
            // Common/GlobalConfigBusinessType is exactly "0".
            set { SetPropertyValue<bool>(ref this._GlobalConfigBusinessType, value, () => GlobalConfigBusinessType); }
        }

        private Visibility _BizTypeVisibility = Visibility.Collapsed;
        /// <summary>
        /// 明确检定/校准类型配置可见性
        /// </summary>
        public Visibility BizTypeVisibility
        {
            get { return _BizTypeVisibility; }
            // InitCalProfile makes this Visible only for JJG standards that offer more than one
            // business type; every other case collapses it.
            set { SetPropertyValue<Visibility>(ref _BizTypeVisibility, value, "BizTypeVisibility"); }
        }

        #endregion

        private BusinessType _BusinessType;
        /// <summary>
        /// 当前业务类型
        /// </summary>
        public BusinessType BusinessType
        {
            get { return _BusinessType; }
            // InitCalProfile picks the value in a fixed priority: a non-zero INI Type, then the
            // configuration's BusinessTypeID, then Verification. A value not present in
            // BusinessTypeList is finally replaced by the list's first entry.
            set { SetPropertyValue<BusinessType>(ref _BusinessType, value, "BusinessType"); }
        }

        private ObservableCollection<BusinessType> _BusinessTypeList = null;
        /// <summary>
        /// 业务类型集合
        /// </summary>
        public ObservableCollection<BusinessType> BusinessTypeList
        {
            get { return _BusinessTypeList; }
            // Filled by InitCalProfile from BusinessType.GetAllTypes().
            // CustomizedBusinessConfigurationList is built from this list, one entry per type.
            set { SetPropertyValue<ObservableCollection<BusinessType>>(ref _BusinessTypeList, value, "BusinessTypeList"); }
        }

        private ObservableCollection<CustomizedBusinessConfiguration> _CustomizedBusinessConfigurationList = null;
        /// <summary>
        /// 各类型业务的流程控制配置集合
        /// </summary>
        public ObservableCollection<CustomizedBusinessConfiguration> CustomizedBusinessConfigurationList
        {
            get { return _CustomizedBusinessConfigurationList; }
            // Each entry carries IsTapping and IsSkipStepDownTest for one business type.
            // InitCustomBusinessConfigurations and SaveCustomBusinessConfigurations store them as
            // "x;y" strings in the BusinessType INI section.
            set { SetPropertyValue<ObservableCollection<CustomizedBusinessConfiguration>>(ref _CustomizedBusinessConfigurationList, value, () => CustomizedBusinessConfigurationList); }
        }

        /// <summary>
        /// Like the measurement-standard, altitude and stability commands, it is created only when
        /// the constructor gets a non-null configuration; otherwise it stays null.
        /// </summary>
        public IDelegateCommand OnBusinessTypeCheckedCommand { get; private set; }

        #endregion 

        #region 校准工艺

        /// <summary>
        /// 是否显示校准工艺选项
        /// </summary>
        private Visibility _AdjustTypeVisibility;
        /// <summary>
        /// 是否显示校准工艺选项
        /// </summary>
        public Visibility AdjustTypeVisibility
        {
            get { return _AdjustTypeVisibility; }
            // The constructor assigns it twice: first from the JJG check, then from
            // GlobalParam.Instance.IsCalibrationMode. The second assignment always wins.
            set { SetPropertyValue<Visibility>(ref _AdjustTypeVisibility, value, () => AdjustTypeVisibility); }
        }

        /// <summary>
        /// 是否启用工作站环境校准工艺选择
        /// </summary>
        private bool _EnableSettingAdjustTypeAtStation = false;
        /// <summary>
        /// 是否启用工作站环境校准工艺选择
        /// </summary>
        public bool EnableSettingAdjustTypeAtStation
        {
            get { return _EnableSettingAdjustTypeAtStation; }
            // LoadStationSettings treats only "1" in Common/EnableSettingAdjustTypeAtStation as
            // true.
            set { SetPropertyValue<bool>(ref _EnableSettingAdjustTypeAtStation, value, () => EnableSettingAdjustTypeAtStation); }
        }

        #endregion

        #region 校准地点

        /// <summary>
		/// 是否在工具栏上显示校准方式配置
		/// </summary>
        private bool _IsCalPlaceDisplayOnToolbar = false;
		/// <summary>
		/// 是否在工具栏上显示校准方式配置
		/// </summary>
		public bool IsCalPlaceDisplayOnToolbar
		{
			get { return _IsCalPlaceDisplayOnToolbar; }
			set
			{
				// As with BusinessTypeVisibility, the follow-up runs only when the value actually
				// changes.
				if (SetPropertyValue<bool>(ref this._IsCalPlaceDisplayOnToolbar, value, () => IsCalPlaceDisplayOnToolbar))
				{
					// Enabling toolbar display forces IsShowWindowCommandCalPlace on.
					// LoadWindowCommandSettings runs later during load and then overwrites it from
					// its own INI key.
					if (_IsCalPlaceDisplayOnToolbar)
					{
						IsShowWindowCommandCalPlace = true;
					}
				}
			}
		}

        /// <summary>
        /// 是否(在运行界面)显示校准地点
        /// </summary>
        private bool _IsShowCalPlace = true;
        /// <summary>
        /// 是否(在运行界面)显示校准地点
        /// </summary>
        public bool IsShowCalPlace
        {
            get { return _IsShowCalPlace; }
            // Initialized from GlobalParam.Instance.ProfileParameterDisplay.IsShowCalPlace in
            // InitCalProfile; this class does not write it back.
            set { SetPropertyValue<bool>(ref _IsShowCalPlace, value, () => IsShowCalPlace); }
        }

        /// <summary>
        /// 检定地点列表是否改变
        /// </summary>
        private bool _IsCalPlaceListChanged = false;
        /// <summary>
        /// 检定地点列表是否改变
        /// </summary>
        public bool IsCalPlaceListChanged
        {
	        get { return _IsCalPlaceListChanged; }
	        // Set by ManageDictionary for the calibration-place category and by Save when a new
	        // place is added to the dictionary. Nothing here resets it.
	        set { SetPropertyValue<bool>(ref _IsCalPlaceListChanged, value, () => IsCalPlaceListChanged); }
        }

		private ObservableCollection<string> _CalPlaceList;
        /// <summary>
        /// 校准地点列表
        /// </summary>
        public ObservableCollection<string> CalPlaceList
        {
            get { return _CalPlaceList; }
            // InitCalProfile loads it from the system dictionary, falling back to GlobalParam's
            // CalPlaceListString. ManageDictionary replaces it after the dictionary dialog closes.
            set { SetPropertyValue<ObservableCollection<string>>(ref _CalPlaceList, value, () => CalPlaceList); }
        }

		private string _CalPlace;
		/// <summary>
		/// 校准地点
		/// </summary>
		public string CalPlace
		{
			get { return _CalPlace; }
			// Read from Environment/CalPlace in CalibrationConfig.ini. Save trims it and adds it
			// to the calibration-place dictionary when it is not already in CalPlaceList.
			set { SetPropertyValue<string>(ref _CalPlace, value, () => CalPlace); }
		}

		private string _Auditor;
		/// <summary>
		/// 校验员
		/// </summary>
		public string Auditor
		{
			get { return _Auditor; }
			// Holds the entry for the logged-in user's FullName from the Auditors map.
			// SaveStationSettings passes it to SaveAuditor, so that user's entry is rewritten on
			// every save.
			set { SetPropertyValue<string>(ref _Auditor, value, () => Auditor); }
		}

        #endregion

        #region 工作介质

        /// <summary>
        /// 是否显示工作介质配置（使用指定参比时，当参比没有设定工作介质时，显示工作介质配置）
        /// </summary>
        public bool IsShowWorkMediumConfig
        {
            get 
            {
                // With specified references the work-medium selector appears only when the medium
                // is set before calibration. Without them it always appears. Both
                // IsUsingSpecifiedReferences and SettingWorkMediumBeforeCal raise a notification
                // for this property.
                if (IsUsingSpecifiedReferences)
                {
                    return SettingWorkMediumBeforeCal;
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
		/// 是否显示工作介质
		/// </summary>
        private bool _WorkMediumVisibility;
		/// <summary>
		/// 是否显示工作介质
		/// </summary>
		public bool WorkMediumVisibility
		{
			get { return _WorkMediumVisibility; }
			set
			{
				// Only an actual change to true forces the toolbar work-medium flag on; turning it
				// off leaves that flag alone.
				if (SetPropertyValue<bool>(ref _WorkMediumVisibility, value, () => WorkMediumVisibility))
				{
					if (value)
					{
						IsShowWindowCommandWorkMedium = true;
					}
				}
			}
		}

		private ObservableCollection<string> _WorkMediumList;
		/// <summary>
		/// 工作介质列表
		/// </summary>
		public ObservableCollection<string> WorkMediumList
		{
			get { return _WorkMediumList; }
			// Filled by InitCalProfile from WorkMediumHelper.GetAllGaugeData(). When the
			// configuration has no work medium, its first entry becomes the default.
			set { SetPropertyValue<ObservableCollection<string>>(ref _WorkMediumList, value, "WorkMediumList"); }
		}

		private string _WorkMedium;
		/// <summary>
		/// 工作介质
		/// </summary>
		public string WorkMedium
		{
			get { return _WorkMedium; }
			// Copied into CurrentCalibrationSolution.WorkMedium by SaveTestSolutionConfig.
			set { SetPropertyValue<string>(ref _WorkMedium, value, "WorkMedium"); }
		}

        #endregion

        #region 计量参数设置

		private bool _IsShowCalibration = false;
		/// <summary>
		/// 只显示
		/// </summary>
		public bool IsShowCalibration
		{
			get { return _IsShowCalibration; }
			set { SetPropertyValue<bool>(ref _IsShowCalibration, value, "IsShowCalibration"); }
		}

        private bool _IsConverselyCalibration = false;
        /// <summary>
        /// 是否反向校准
        /// </summary>
        public bool IsConverselyCalibration
        {
            get { return _IsConverselyCalibration; }
            // Uses the string-name overload, like several neighbours; the string must stay equal
            // to the property name.
            set { SetPropertyValue<bool>(ref _IsConverselyCalibration, value, "IsConverselyCalibration"); }
        }

        private bool _IsJudgeIntelligentReaderExist = false;
        /// <summary>
        /// 是否判断校准仪表中列表存在智能检定仪表
        /// </summary>
        public bool IsJudgeIntelligentReaderExist
        {
            get
            {
                return _IsJudgeIntelligentReaderExist;
            }
            set
            {
                SetPropertyValue<bool>(ref _IsJudgeIntelligentReaderExist, value, "IsJudgeIntelligentReaderExist");
            }
        }

		/// <summary>
		/// The field initializer reads GlobalParam.Instance when the object is created, before the
		/// constructor body runs. Later changes to the global therefore do not reach this instance.
		/// </summary>
		private bool _IsAutomatic = GlobalParam.Instance.IsStableByPressureController;
		/// <summary>
		/// 是否点击下一步进入下个检测点
		/// </summary>
		public bool IsAutomatic
		{
			get { return _IsAutomatic; }
			set { SetPropertyValue<bool>(ref _IsAutomatic, value, "IsAutomatic"); }
		}

		/// <summary>
		/// 压力控制器是否能稳定 
		/// </summary>
		private bool _CanPressureControllerGetStable = GlobalParam.Instance.CanPressureControllerGetStable;
		/// <summary>
		/// 压力控制器是否能稳定 
		/// </summary>
		public bool CanPressureControllerGetStable
		{
			get { return _CanPressureControllerGetStable; }
			set { SetPropertyValue<bool>(ref _CanPressureControllerGetStable, value, "CanPressureControllerGetStable"); }
		}

		private bool _IsReferenceJudgeStable = false;
		/// <summary>
		/// 是否需要判断稳定
		/// </summary>
		public bool IsReferenceJudgeStable
		{
			get { return _IsReferenceJudgeStable; }
			// SaveCalProfile writes it under JudgeStable, to IsRecognizerReferenceJudgeStable when
			// an intelligent reader is present and checked for, and to IsReferenceJudgeStable
			// otherwise.
			set { SetPropertyValue<bool>(ref _IsReferenceJudgeStable, value, "IsReferenceJudgeStable"); }
		}

		private double _StabilityParameter;
		/// <summary>
		/// 稳定性参数{K N,大于0，默认3}
		/// </summary>
		public double StabilityParameter
		{
			get { return _StabilityParameter; }
			// This and the next five values are edited as a group through ReferenceStableConfig
			// and written to the JudgeStable section by SaveCalProfile.
			set { SetPropertyValue<double>(ref _StabilityParameter, value, () => StabilityParameter); }
		}

		private double _AllowDeviationParameter;
		/// <summary>
		/// 允许偏差参数{A ,1位小数}
		/// </summary>
		public double AllowDeviationParameter
		{
			get { return _AllowDeviationParameter; }
			set { SetPropertyValue<double>(ref _AllowDeviationParameter, value, () => AllowDeviationParameter); }
		}

        private bool _IsEnableNegativeAllowDeviationParameter;
        /// <summary>
        /// 是否启用允许负向偏差
        /// </summary>
        public bool IsEnableNegativeAllowDeviationParameter
        {
            get { return _IsEnableNegativeAllowDeviationParameter; }
            // Edited together with NegativeAllowDeviationParameter in the stability dialog.
            set { SetPropertyValue<bool>(ref _IsEnableNegativeAllowDeviationParameter, value, () => IsEnableNegativeAllowDeviationParameter); }
        }

        private double _NegativeAllowDeviationParameter;
        /// <summary>
        /// 负向允许偏差参数
        /// </summary>
        public double NegativeAllowDeviationParameter
        {
            get { return _NegativeAllowDeviationParameter; }
            set { SetPropertyValue<double>(ref _NegativeAllowDeviationParameter, value, () => NegativeAllowDeviationParameter); }
        }

		private int _LimitDataSize;
		/// <summary>
		/// 采集数据数上限
		/// </summary>
		public int LimitDataSize
		{
			get { return _LimitDataSize; }
			// Written to JudgeStable/LimitDataSize as a plain integer string.
			set { SetPropertyValue<int>(ref _LimitDataSize, value, () => LimitDataSize); }
		}

		private int _LimitCollectionTime;
        /// <summary>
        /// 限制收集时间
        /// </summary>
		public int LimitCollectionTime
		{
			get { return _LimitCollectionTime; }
			set { SetPropertyValue<int>(ref _LimitCollectionTime, value, () => LimitCollectionTime); }
		}
        /// <summary>
        /// 设置压力稳定条件
        /// </summary>
        public IDelegateCommand ReferenceStableConfigCommand { get; private set; }

        #endregion

        #region 压力校准参数设置

		private bool _IsShowExercise = true;
		/// <summary>
		/// 是否显示演练
		/// </summary>
		public bool IsShowExercise
		{
			get { return _IsShowExercise; }
			// Not assigned anywhere in this class, so it keeps its initial true unless a derived
			// class changes it.
			set { SetPropertyValue<bool>(ref _IsShowExercise, value, "IsShowExercise"); }
		}

		private bool _EnableExercise = false;
		 /// <summary>
        /// 是否启用演练
        /// </summary>
		public bool EnableExercise
		{
			get { return _EnableExercise; }
			// InitCalProfile overrides it only when CalibritionProcessParam/Exercise is non-empty,
			// and then "1" is true and anything else false. A missing key keeps the initializer's
			// false.
			set { SetPropertyValue<bool>(ref _EnableExercise, value, "EnableExercise"); }
		}

		private int _ExerciseCount = 1;
		/// <summary>
		/// 演练次数
		/// </summary>
		public int ExerciseCount
		{
			get { return _ExerciseCount; }
			// Starts at 1. A non-empty ExerciseCount that does not parse as an int also leaves the
			// current value unchanged.
			set { SetPropertyValue<int>(ref _ExerciseCount, value, () => ExerciseCount); }
		}

		private bool _IsShowDefaultDescEqualAsc = true;
		/// <summary>
		/// 是否显示
		/// </summary>
		public bool IsShowDefaultDescEqualAsc
		{
			get { return _IsShowDefaultDescEqualAsc; }
			set { SetPropertyValue<bool>(ref _IsShowDefaultDescEqualAsc, value, "IsShowDefaultDescEqualAsc"); }
		}

		private bool _IsDefaultDescEqualAsc = false;
        /// <summary>
        /// 是否全程单降低数据跳过单降低测试
        /// </summary>
		public bool IsDefaultDescEqualAsc
		{
			get { return _IsDefaultDescEqualAsc; }
			// Besides being saved on its own, it is the fallback for IsSkipStepDownTest in
			// LoadCustomizedBusinessConfiguration. It must therefore be loaded before custom
			// business configurations are read.
			set { SetPropertyValue<bool>(ref _IsDefaultDescEqualAsc, value, "IsDefaultDescEqualAsc"); }
		}

		private bool _IsSwitchMeasureMode = false;
        /// <summary>
        /// 是否切换采集方式
        /// </summary>
		public bool IsSwitchMeasureMode
		{
			get { return _IsSwitchMeasureMode; }
			set { SetPropertyValue<bool>(ref _IsSwitchMeasureMode, value, "IsSwitchMeasureMode"); }
		}

        #region 压力超限保护

        private bool _IsOverPressure = false;
        /// <summary>
        /// 是否压力超压保护
        /// </summary>
        public bool IsOverPressure
        {
            get { return _IsOverPressure; }
            // Loaded from CalibritionProcessParam/OverPressure only when the key is non-empty;
            // saved as "1" or "0".
            set { SetPropertyValue<bool>(ref _IsOverPressure, value, "IsOverPressure"); }
        }

        /// <summary>
        /// 是否复合量程
        /// </summary>
        public bool IsComRange
        {
            // False whenever TestConfiguration is null or its Profile is not a
            // PressureCalibrationProfile. It is recomputed on every read and never notified.
            get { return ((TestConfiguration?.Profile as PressureCalibrationProfile) == null) ? false : ((TestConfiguration.Profile as PressureCalibrationProfile).IsComRange); }
        }

        private bool _IsOverPressure2 = false;
        /// <summary>
        /// 是否启用压力上超压保护
        /// </summary>
        public bool IsOverPressure2
        {
            get { return _IsOverPressure2; }
            set { SetPropertyValue<bool>(ref _IsOverPressure2, value, "IsOverPressure2"); }
        }

        private double _OverPercent;
        /// <summary>
        /// 下超压比例{%}
        /// </summary>
        public double OverPercent
        {
            get { return _OverPercent; }
            set {
				// Loaded with DataConverter.ICStringToDouble; a value that fails to convert keeps
				// the previous value. It is saved with ToString().
				SetPropertyValue<double>(ref _OverPercent, value, "OverPercent"); 
			}
        }

        private double _OverPercent2;
        /// <summary>
        /// 上超压比例{%}
        /// </summary>
        public double OverPercent2
        {
            get { return _OverPercent2; }
            set { SetPropertyValue<double>(ref _OverPercent2, value, "OverPercent2"); }
        }

        private double _OverDuration;
        /// <summary>
        /// 下超压持续时间{S}
        /// </summary>
        public double OverDuration
        {
            get { return _OverDuration; }
            // Same load rule as OverPercent: empty or unconvertible input leaves the current
            // value.
            set { SetPropertyValue<double>(ref _OverDuration, value, "OverDuration"); }
        }

        private double _OverDuration2;
        /// <summary>
        /// 上超压持续时间{S}
        /// </summary>
        public double OverDuration2
        {
            get { return _OverDuration2; }
            set { SetPropertyValue<double>(ref _OverDuration2, value, "OverDuration2"); }
        }

        #endregion

		private bool _IsEnableAltitudeCorrection = false;
		/// <summary>
		/// 是否启用海拔高度差压力校正功能
		/// </summary>
		public bool IsEnableAltitudeCorrection
		{
			get { return _IsEnableAltitudeCorrection; }
			// This and the altitude values below are edited together through
			// NewAltitudeDifferenceCorrection and stored in the AltitudeCorrection section.
			set { SetPropertyValue<bool>(ref _IsEnableAltitudeCorrection, value, "IsEnableAltitudeCorrection"); }
		}

		private double _GravityAcceleration;
		/// <summary>
		/// 重力加速度，N/Kg
		/// </summary>
		public double GravityAcceleration
		{
			get { return _GravityAcceleration; }
			set { SetPropertyValue<double>(ref _GravityAcceleration, value, "GravityAcceleration"); }
		}

		private int _RelativeMolecularMass;
		/// <summary>
		/// 相对分子质量
		/// </summary>
		public int RelativeMolecularMass
		{
			get { return _RelativeMolecularMass; }
			// Loaded with int.TryParse, so a decimal string such as "28.9" fails and the current
			// value is kept.
			set { SetPropertyValue<int>(ref _RelativeMolecularMass, value, "RelativeMolecularMass"); }
		}

		private double _DeltaH = 0;
		/// <summary>
		/// 修正高度，m
		/// </summary>
		public double DeltaH
		{
			get { return _DeltaH; }
			// Starts at 0 through its initializer. It changes only when AltitudeCorrection/DeltaH
			// holds a convertible number or the altitude dialog returns OK.
			set { SetPropertyValue<double>(ref _DeltaH, value, "DeltaH"); }
		}

		private double _MediumDensity;
		/// <summary>
		/// 液体密度，
		/// 或者测量时的压力状态下的空气密度（N20时的气体介质密度{Kg/立方米}）
		/// </summary>
		public double MediumDensity
		{
			get { return _MediumDensity; }
			set { SetPropertyValue<double>(ref _MediumDensity, value, "MediumDensity"); }
		}

		private bool _IsGasMediume = false;
		/// <summary>
		/// 启用海拔高度差压力校正功能时，是否气体介质
		/// </summary>
		public bool IsGasMediume
		{
			get { return _IsGasMediume; }
			// Part of the altitude-correction group; persisted as "1" or "0" under
			// AltitudeCorrection/IsGasMediume.
			set { SetPropertyValue<bool>(ref _IsGasMediume, value, "IsGasMediume"); }
		}

        /// <summary>
        /// 海拔高度差压力校正
        /// </summary>
        public IDelegateCommand AltitudeDifferenceCorrectionCommand { get; private set; }

        #endregion

        #region 环境信息

        #region 显示

        private bool _IsShowCalDate = false;
		/// <summary>
		/// 是否显示检定日期
		/// </summary>
		public bool IsShowCalDate
		{
			get { return _IsShowCalDate; }
			// LoadWindowCommandSettings sets this and the other toolbar flags to true unless their
			// INI key is exactly "0", so a missing key shows the item.
			set { SetPropertyValue<bool>(ref _IsShowCalDate, value, "IsShowCalDate"); }
		}

		private bool _IsShowVerifier = false;
		/// <summary>
		/// 是否显示检定员
		/// </summary>
		public bool IsShowVerifier
		{
			get { return _IsShowVerifier; }
			set { SetPropertyValue<bool>(ref _IsShowVerifier, value, "IsShowVerifier"); }
		}

		private bool _IsShowAuditor = false;
		/// <summary>
		/// 是否显示核验员
		/// </summary>
		public bool IsShowAuditor
		{
			get { return _IsShowAuditor; }
			set { SetPropertyValue<bool>(ref _IsShowAuditor, value, "IsShowAuditor"); }
		}

		private bool _IsShowBusinessType = false;
		/// <summary>
		/// 是否显示业务类型
		/// </summary>
		public bool IsShowBusinessType
		{
			get { return _IsShowBusinessType; }
			set { SetPropertyValue<bool>(ref _IsShowBusinessType, value, "IsShowBusinessType"); }
		}

		private bool _IsShowBizType = false;
		/// <summary>
		/// 是否显示计量方式
		/// </summary>
		public bool IsShowBizType
		{
			get { return _IsShowBizType; }
			// Stored under Common/IsShowBizType in the station config file.
			set { SetPropertyValue<bool>(ref _IsShowBizType, value, "IsShowBizType"); }
		}

		private bool _IsShowWindowCommandEnvironmentInfo = false;
		/// <summary>
		/// 是否在工具栏上显示环境信息
		/// </summary>
		public bool IsShowWindowCommandEnvironmentInfo
		{
			get { return _IsShowWindowCommandEnvironmentInfo; }
			set { SetPropertyValue<bool>(ref _IsShowWindowCommandEnvironmentInfo, value, "IsShowWindowCommandEnvironmentInfo"); }
		}

		private bool _IsShowWindowCommandWorkMedium = false;
		/// <summary>
		/// 是否在工具栏上显示工作介质配置
		/// </summary>
		public bool IsShowWindowCommandWorkMedium
		{
			get { return _IsShowWindowCommandWorkMedium; }
			// Also forced to true when WorkMediumVisibility changes to true.
			set { SetPropertyValue<bool>(ref _IsShowWindowCommandWorkMedium, value, () => IsShowWindowCommandWorkMedium); }
		}

		private bool _IsShowWindowCommandCalPlace = false;
		/// <summary>
		/// 是否在工具栏上显示校准方式配置
		/// </summary>
		public bool IsShowWindowCommandCalPlace
		{
			get { return _IsShowWindowCommandCalPlace; }
			// Also forced to true when IsCalPlaceDisplayOnToolbar changes to true.
			set { SetPropertyValue<bool>(ref _IsShowWindowCommandCalPlace, value, () => IsShowWindowCommandCalPlace); }
		}

		private bool _IsShowEnviromentDeviceOverRangeAlarmConfig = false;
        /// <summary>
        /// 是否显示环境设备超限报警配置
        /// </summary>
		public bool IsShowEnviromentDeviceOverRangeAlarmConfig
		{
			get { return _IsShowEnviromentDeviceOverRangeAlarmConfig; }
			// The constructor takes it from GlobalParam.Instance.EnableEnvironmentDevice.
			set { SetPropertyValue<bool>(ref _IsShowEnviromentDeviceOverRangeAlarmConfig, value, () => IsShowEnviromentDeviceOverRangeAlarmConfig); }
		}

        #endregion

		private bool _IsEnableEnvironmentInfoOverRangeAlarm = false;
		/// <summary>
		/// 是否开启环境信息超限报警
		/// </summary>
		public bool IsEnableEnvironmentInfoOverRangeAlarm
		{
			get { return _IsEnableEnvironmentInfoOverRangeAlarm; }
			// InitCalProfile overrides it only for a non-empty EnvironmentOverRangeAlarm key; "1"
			// means true.
			set { SetPropertyValue<bool>(ref _IsEnableEnvironmentInfoOverRangeAlarm, value, () => IsEnableEnvironmentInfoOverRangeAlarm); }
		}

		private double _HumidityAlarmLower = 0.0;
		/// <summary>
		/// 湿度报警下限
		/// </summary>
		public double HumidityAlarmLower
		{
			get { return _HumidityAlarmLower; }
			// Defaults are humidity 0–85, atmosphere 50–110 and temperature 19–21. InitCalProfile
			// restores the default when the key is missing, and keeps the current value when the
			// key is present but does not convert.
			set { SetPropertyValue<double>(ref _HumidityAlarmLower, value, () => HumidityAlarmLower); }
		}

		private double _HumidityAlarmUpper = 85.0;
		/// <summary>
		/// 湿度报警上限
		/// </summary>
		public double HumidityAlarmUpper
		{
			get { return _HumidityAlarmUpper; }
			set { SetPropertyValue<double>(ref _HumidityAlarmUpper, value, () => HumidityAlarmUpper); }
		}

		private double _AtmosphereAlarmLower = 50.0;
		/// <summary>
		/// 气压报警下限
		/// </summary>
		public double AtmosphereAlarmLower
		{
			get { return _AtmosphereAlarmLower; }
			set { SetPropertyValue<double>(ref _AtmosphereAlarmLower, value, () => AtmosphereAlarmLower); }
		}

		private double _AtmosphereAlarmUpper = 110.0;
		/// <summary>
		/// 气压报警上限
		/// </summary>
		public double AtmosphereAlarmUpper
		{
			get { return _AtmosphereAlarmUpper; }
			set { SetPropertyValue<double>(ref _AtmosphereAlarmUpper, value, () => AtmosphereAlarmUpper); }
		}

		private double _TemperatureAlarmLower = 19.0;
		/// <summary>
		/// 温度报警下限
		/// </summary>
		public double TemperatureAlarmLower
		{
			get { return _TemperatureAlarmLower; }
			set { SetPropertyValue<double>(ref _TemperatureAlarmLower, value, () => TemperatureAlarmLower); }
		}

		private double _TemperatureAlarmUpper = 21.0;
		/// <summary>
		/// 温度报警上限
		/// </summary>
		public double TemperatureAlarmUpper
		{
			get { return _TemperatureAlarmUpper; }
			set { SetPropertyValue<double>(ref _TemperatureAlarmUpper, value, () => TemperatureAlarmUpper); }
		}

        /// <summary>
        /// 配置设备超限报警命令
        /// </summary>
        public IDelegateCommand EnvironmentDeviceAlarmSettingCommand { get; private set; }
        #endregion

        #region 校准方案设置

        private bool _IsPressureTestSolution = false;
        /// <summary>
        /// 是否为压力方案
        /// </summary>
        public bool IsPressureTestSolution
		{
			get { return _IsPressureTestSolution; }
			// Set by InitTestSolutionUsingReference from the solution type. When true, the default
			// reference group is created there for solutions that have none.
			set { SetPropertyValue<bool>(ref _IsPressureTestSolution, value, () => IsPressureTestSolution); }
		}

		private string _MeasurementReferenceDeviceID;
		/// <summary>
		/// 指定参比-测量流量源{检定异常点位寻找}
		/// </summary>
		public string MeasurementReferenceDeviceID
		{
			get { return _MeasurementReferenceDeviceID; }
			// SpecifiedReferencesConfig sets it to an empty string every time it runs.
			// SaveTestSolutionConfig copies the current value into the solution.
			set { SetPropertyValue<string>(ref _MeasurementReferenceDeviceID, value, "MeasurementReferenceDeviceID"); }
		}

		private bool _IsUsingSpecifiedReferences;
		/// <summary>
		/// 是否使用指定参比
		/// </summary>
		public bool IsUsingSpecifiedReferences
		{
			get { return _IsUsingSpecifiedReferences; }
			set 
			{ 
				// The notifying assignment runs before the follow-up, so SpecifiedReferencesConfig
				// below already sees the new flag.
				SetPropertyValue<bool>(ref _IsUsingSpecifiedReferences, value, () => IsUsingSpecifiedReferences);
				
				//是否工作介质相关的信息会变化
				if (value)
				{
					// Runs on every assignment of true, even when the value was already true. It
					// rebuilds the reference child view model and clears
					// MeasurementReferenceDeviceID.
					SpecifiedReferencesConfig(); 
				}
				
				// Raised unconditionally because IsShowWorkMediumConfig branches on this flag.
				RaisePropertyChanged(() => IsShowWorkMediumConfig);
			
			}
		}

		private bool _SettingWorkMediumBeforeCal = false;
		/// <summary>
		/// 检测前是否设置工作介质
		/// </summary>
		public bool SettingWorkMediumBeforeCal
		{
			get { return _SettingWorkMediumBeforeCal; }
			set 
			{ 
				// Raises IsShowWorkMediumConfig as well. SaveTestSolutionConfig forces it back to
				// false when specified references are off.
				SetPropertyValue<bool>(ref _SettingWorkMediumBeforeCal, value, () => SettingWorkMediumBeforeCal);
				
				//是否工作介质相关的信息会变化
				RaisePropertyChanged(() => IsShowWorkMediumConfig);
			}
		}

		private bool _IsAddInnerModuleInfo;
		/// <summary>
		/// 是否增加内部模块信息
		/// </summary>
		public bool IsAddInnerModuleInfo
		{
			get { return _IsAddInnerModuleInfo; }
			// Copied from and back to CurrentCalibrationSolution.IsAddInnerModuleInfo.
			set { SetPropertyValue<bool>(ref _IsAddInnerModuleInfo, value, "IsAddInnerModuleInfo"); }
		}

		private ObservableCollection<ConfigurableDevice> _UsingReferences = new ObservableCollection<ConfigurableDevice>();
		/// <summary>
		/// 使用参比集合
		/// </summary>
		public ObservableCollection<ConfigurableDevice> UsingReferences
		{ 
			// Starts as an empty collection. InitTestSolutionUsingReference replaces it with the
			// same collection instance it assigns to CurrentCalibrationSolution.UsingReferences,
			// so edits through either are visible in both.
			get {return _UsingReferences;}
			set { SetPropertyValue<ObservableCollection<ConfigurableDevice>>(ref _UsingReferences, value, "UsingReferences");}
		}

		private ObservableCollection<UsingPressureReferenceGroup> _UsingReferenceGroups = new ObservableCollection<UsingPressureReferenceGroup>();
		/// <summary>
		/// 使用参比组集合
		/// </summary>
		public ObservableCollection<UsingPressureReferenceGroup> UsingReferenceGroups
		{
			get { return _UsingReferenceGroups; }
			// SpecifiedReferencesConfig guarantees it holds at least one default group before
			// handing it to the group view model.
			set { SetPropertyValue<ObservableCollection<UsingPressureReferenceGroup>>(ref _UsingReferenceGroups, value, "UsingReferenceGroups"); }
		}

		private TesSolutionUsingRefrenceGroupViewModel _TestSolutionUsingLabDeviceGroupViewModel;
		/// <summary>
		/// 检测方案参比组ViewModel
		/// </summary>
		public TesSolutionUsingRefrenceGroupViewModel TestSolutionUsingLabDeviceGroupViewModel
		{
			get { return _TestSolutionUsingLabDeviceGroupViewModel; }
			// Created by SpecifiedReferencesConfig when IsUsingRefrenceGroup is true; otherwise
			// TesSolutionLabDeviceViewModel is created instead.
			set { SetPropertyValue<TesSolutionUsingRefrenceGroupViewModel>(ref _TestSolutionUsingLabDeviceGroupViewModel, value, () => TestSolutionUsingLabDeviceGroupViewModel); }
		}

		private TesSolutionLabDeviceViewModel _TesSolutionLabDeviceViewModel;
		/// <summary>
		/// 检测方案参比仪表ViewModel
		/// </summary>
		public TesSolutionLabDeviceViewModel TesSolutionLabDeviceViewModel
		{
			get { return _TesSolutionLabDeviceViewModel; }
			// Created with TestSolutionType.Electrical.ID when references are used without groups.
			set { SetPropertyValue<TesSolutionLabDeviceViewModel>(ref _TesSolutionLabDeviceViewModel, value, () => TesSolutionLabDeviceViewModel); }
		}

		private ObservableCollection<MeasurementStandardInfo> _TestSolutionMStandarInfoList;
		/// <summary>
		/// 检测方案使用的量值标准集合
		/// </summary>
		public ObservableCollection<MeasurementStandardInfo> TestSolutionMStandarInfoList
		{
			get { return _TestSolutionMStandarInfoList; }
			// Its sequence numbers are reassigned through SequencingService each time the list is
			// loaded, replaced or refreshed. SaveTestSolutionConfig stores only the IDs, in list
			// order.
			set { SetPropertyValue<ObservableCollection<MeasurementStandardInfo>>(ref _TestSolutionMStandarInfoList, value, () => TestSolutionMStandarInfoList); }
		}

        /// <summary>
        /// 是否可操作量值标准按钮有效:增删改
        /// </summary>
        public bool CanOperateMeasurementStandar
        {
            // Serves as the can-execute check for the edit and delete commands.
            get { return SelectedMStandarInfo != null; }
        }

		private MeasurementStandardInfo _SelectedMStandarInfo = null;
		/// <summary>
		/// 选中量值标准
		/// </summary>
		public MeasurementStandardInfo SelectedMStandarInfo
		{
			get { return _SelectedMStandarInfo; }
			set 
			{ 
				// Edit and delete both act on this item and return at once when it is null.
				SetPropertyValue<MeasurementStandardInfo>(ref _SelectedMStandarInfo, value, () => SelectedMStandarInfo);
			}
		}
        /// <summary>
        /// 新增量值标准命令
        /// </summary>
        public IDelegateCommand AddMeasurementStandarCommand { get; private set; }
        /// <summary>
        /// 编辑量值标准命令
        /// </summary>
        public IDelegateCommand EditMeasurementStandarCommand { get; private set; }
        /// <summary>
        /// 删除量值标准命令
        /// </summary>
        public IDelegateCommand DeleteMeasurementStandarCommand { get; private set; }
        /// <summary>
        /// 双击编辑量值标准命令
        /// </summary>
        public IDelegateCommand DoubleEditMeasurementStandarCommand { get; private set; }

        #endregion

		#region 智能检定仪器设置

		private bool _IsGen2Recognizer = false;
		/// <summary>
		/// 是否配置了智能检定仪表
		/// </summary>
		public bool IsGen2Recognizer
		{
			get { return _IsGen2Recognizer; }
			set 
			{ 
				// The notifying assignment comes first, so IsShowScannerConfig is raised with the
				// new flag already in place.
				SetPropertyValue<bool>(ref _IsGen2Recognizer, value, () => IsGen2Recognizer);
				// IsShowScannerConfig ORs in this flag, so its binding must be refreshed too.
				RaisePropertyChanged(() => IsShowScannerConfig);
			}
		}

		private bool _IsRecognizerChanged = false;
		/// <summary>
		/// 智能识别仪是否发生改变
		/// 如果智能识别仪地址有改变，需要重新选择要检定的设备
		/// </summary>
		public bool IsRecognizerChanged
		{
			get { return _IsRecognizerChanged; }
			// RecognizerCommConfig sets it from the comm-config view model after the dialog
			// closes, and MulitSourcesConfig sets it after saving with a Gen2 recognizer.
			// SaveINTELRConfig saves the comm config only when it is true.
			set { SetPropertyValue<bool>(ref _IsRecognizerChanged, value, () => IsRecognizerChanged); }
		}

        /// <summary>
        /// 智能检定仪器通讯设置命令
        /// </summary>
        public IDelegateCommand RecognizerCommConfigCommand { get; private set; }

        /// <summary>
        /// 智能检定仪器设置命令
        /// </summary>
		public IDelegateCommand OpenINTELRConfigWindowCommand { get; private set; }

		#endregion

		#region 工站设置

		private UUTConfiguration _UUTConfiguration;
		/// <summary>
		/// 
		/// </summary>
		public UUTConfiguration UUTConfiguration
		{
			get { return _UUTConfiguration; }
			set 
			{ 
				// Assigning a new configuration re-filters the item list only when a service
				// condition is already selected. In the constructor that is not yet the case, and
				// the filtering happens when SelectedServiceCondition is first set.
				SetPropertyValue<UUTConfiguration>(ref _UUTConfiguration, value, "UUTConfiguration");
                // The null checks let this run safely during construction, before the
                // service-condition list exists.
                if (UUTConfiguration != null && UUTConfiguration.CalibrationItemList != null && SelectedServiceCondition != null)
					CalibrationItemList = new ObservableCollection<CalibrationItem>(UUTConfiguration.CalibrationItemList.Where(t => t.ServiceCondition == SelectedServiceCondition));
			}
		}

		private ObservableCollection<ServiceConditionType> _ServiceConditionList;
		/// <summary>
		/// 服务条件集合
		/// </summary>
		public ObservableCollection<ServiceConditionType> ServiceConditionList
		{
			get { return _ServiceConditionList; }
			set { SetPropertyValue<ObservableCollection<ServiceConditionType>>(ref _ServiceConditionList, value, () => ServiceConditionList); }
		}

		private ServiceConditionType _SelectedServiceCondition;
		/// <summary>
		/// 服务条件
		/// </summary>
		public ServiceConditionType SelectedServiceCondition
		{
			get { return _SelectedServiceCondition; }
			set 
			{ 
				// Notifies first, then rebuilds the visible item list from the cloned
				// configuration.
				SetPropertyValue<ServiceConditionType>(ref _SelectedServiceCondition, value, () => SelectedServiceCondition);
				// CalibrationItemList becomes a new collection each time, holding only items whose
				// ServiceCondition equals the chosen one. For example, with items for conditions
				// A, B and A, choosing A shows two items. A null selection keeps only items with a
				// null condition.
				if (UUTConfiguration != null && UUTConfiguration.CalibrationItemList != null)
					CalibrationItemList = new ObservableCollection<CalibrationItem>(UUTConfiguration.CalibrationItemList.Where(t => t.ServiceCondition == value));
			}
		}

		private ObservableCollection<CalibrationItem> _CalibrationItemList;
		/// <summary>
		/// 计量项集合
		/// </summary>
		public ObservableCollection<CalibrationItem> CalibrationItemList
		{
			get { return _CalibrationItemList; }
			// Always a filtered view created by the two setters above. Items in it are the same
			// objects as in UUTConfiguration.CalibrationItemList, so edits to them reach the clone
			// that SaveUUTConfiguration persists.
			set { SetPropertyValue<ObservableCollection<CalibrationItem>>(ref _CalibrationItemList, value, () => CalibrationItemList); }
		}

		private bool _IsShowShortcutKeyTabItem = true;
		/// <summary>
		/// 是否显示快捷键设置选项卡
		/// </summary>
		public bool IsShowShortcutKeyTabItem
		{
			get { return _IsShowShortcutKeyTabItem; }
			set { SetPropertyValue<bool>(ref _IsShowShortcutKeyTabItem, value, () => IsShowShortcutKeyTabItem); }
		}
        
		#region 快捷键相关

		private bool _IsEnableStartCalibrationShortcutKey = false;
		/// <summary>
		/// 是否启用开始校准快捷键
		/// </summary>
		public bool IsEnableStartCalibrationShortcutKey
		{
			get { return _IsEnableStartCalibrationShortcutKey; }
			// LoadShortcutKeySettings sets this and the other shortcut flags to true unless their
			// INI key under ShortcutKeys is exactly "0".
			set { SetPropertyValue<bool>(ref _IsEnableStartCalibrationShortcutKey, value, () => IsEnableStartCalibrationShortcutKey); }
		}

		private bool _IsEnableStopCalibrationShortcutKey;
		/// <summary>
		/// 是否启用停止校准快捷键
		/// </summary>
		public bool IsEnableStopCalibrationShortcutKey
		{
			get { return _IsEnableStopCalibrationShortcutKey; }
			set { SetPropertyValue<bool>(ref _IsEnableStopCalibrationShortcutKey, value, () => IsEnableStopCalibrationShortcutKey); }
		}

		private bool _IsEnablePauseCalibrationShortcutKey;
		/// <summary>
		/// 是否启用跳校准快捷键
		/// </summary>
		public bool IsEnablePauseCalibrationShortcutKey
		{
			get { return _IsEnablePauseCalibrationShortcutKey; }
			set { SetPropertyValue<bool>(ref _IsEnablePauseCalibrationShortcutKey, value, () => IsEnablePauseCalibrationShortcutKey); }
		}

		private bool _IsEnableStationMoveRightShortcutKey;
		/// <summary>
		/// 是否启用工位右移快捷键
		/// </summary>
		public bool IsEnableStationMoveRightShortcutKey
		{
			get { return _IsEnableStationMoveRightShortcutKey; }
			set { SetPropertyValue<bool>(ref _IsEnableStationMoveRightShortcutKey, value, () => IsEnableStationMoveRightShortcutKey); }
		}

		private bool _IsEnableStationMoveLeftShortcutKey;
		/// <summary>
		/// 是否启用工位左移快捷键
		/// </summary>
		public bool IsEnableStationMoveLeftShortcutKey
		{
			get { return _IsEnableStationMoveLeftShortcutKey; }
			set { SetPropertyValue<bool>(ref _IsEnableStationMoveLeftShortcutKey, value, () => IsEnableStationMoveLeftShortcutKey); }
		}

		private bool _IsEnableStationMoveDownShortcutKey;
		/// <summary>
		/// 是否启用工位下移快捷键
		/// </summary>
		public bool IsEnableStationMoveDownShortcutKey
		{
			get { return _IsEnableStationMoveDownShortcutKey; }
			set { SetPropertyValue<bool>(ref _IsEnableStationMoveDownShortcutKey, value, () => IsEnableStationMoveDownShortcutKey); }
		}

		private bool _IsEnableStationMoveUpShortcutKey;
		/// <summary>
		/// 是否启用工位上移快捷键
		/// </summary>
		public bool IsEnableStationMoveUpShortcutKey
		{
			get { return _IsEnableStationMoveUpShortcutKey; }
			set { SetPropertyValue<bool>(ref _IsEnableStationMoveUpShortcutKey, value, () => IsEnableStationMoveUpShortcutKey); }
		}

		#endregion

		private bool _IsShowLayoutMethod = true;
		/// <summary>
		/// 是否显示布局方式
		/// </summary>
		public bool IsShowLayoutMethod
		{
			get { return _IsShowLayoutMethod; }
			set 
			{ 
				// The constructor turns it off for pressure-scanner and blood-pressure-simulator
				// UUT types.
				SetPropertyValue<bool>(ref _IsShowLayoutMethod, value, "IsShowLayoutMethod"); 
			}
		}

		private bool _IsShowTestItemConfigTab = true;
		/// <summary>
		/// 是否显示测量项目配置选项卡
		/// </summary>
		public bool IsShowTestItemConfigTab
		{
			get { return _IsShowTestItemConfigTab; }
			set { SetPropertyValue<bool>(ref _IsShowTestItemConfigTab, value, "IsShowTestItemConfigTab"); }
		}

		private bool _IsUsingRefrenceGroup = true;
		/// <summary>
		/// 是否使用参比组
		/// </summary>
		public bool IsUsingRefrenceGroup
		{
			get { return _IsUsingRefrenceGroup; }
			set 
			{ 
				// The notifying assignment comes first so that SpecifiedReferencesConfig picks the
				// matching child view model.
				SetPropertyValue<bool>(ref _IsUsingRefrenceGroup, value, "IsUsingRefrenceGroup");
				
				//方案的指定参比变化
				if (IsUsingSpecifiedReferences)
				{
					// Rebuilds the reference editor for the new mode, but only while specified
					// references are on. Like every call to SpecifiedReferencesConfig, it clears
					// MeasurementReferenceDeviceID.
					SpecifiedReferencesConfig();
				}
			}
		}

		#region 压力模块多源配置
		private bool _IsShowMulitSourceSetting;
		/// <summary>
		/// 是否显示多源设置的配置选项
		/// </summary>
		public bool IsShowMulitSourceSetting
		{
			get { return _IsShowMulitSourceSetting; }
			// Not assigned in this class; derived classes or bindings control it. The related
			// command MulitSourcesConfigCommand is created in the constructor.
			set { SetPropertyValue<bool>(ref _IsShowMulitSourceSetting, value, () => IsShowMulitSourceSetting); }
		}

		private bool _IsShowMultiChannelDeviceSetting;
		/// <summary>
		/// 是否显示多通道设备设置的配置选项
		/// </summary>
		public bool IsShowMultiChannelDeviceSetting
		{
			get { return _IsShowMultiChannelDeviceSetting; }
			set { SetPropertyValue<bool>(ref _IsShowMultiChannelDeviceSetting, value, () => IsShowMultiChannelDeviceSetting); }
		}
		#endregion

		#region 唯一性校验
		MultiSelectComboBoxViewModel _UUTUniquenessCheckComboBoxViewModel = null;
		/// <summary>
		/// 唯一性校验下拉菜单
		/// </summary>
		public MultiSelectComboBoxViewModel UUTUniquenessCheckComboBoxViewModel
		{
			get { return this._UUTUniquenessCheckComboBoxViewModel; }
			set
			{
				// Replaced by LoadUUTUniquenessCheckType. SaveCommomSettings reads its
				// SelectedItemText, so the property must be non-null by the time Save runs.
				SetPropertyValue<MultiSelectComboBoxViewModel>(ref this._UUTUniquenessCheckComboBoxViewModel, value, () => UUTUniquenessCheckComboBoxViewModel);
			}
		}

		string _UUTUniquenessCheckSelectNO = string.Empty;
		/// <summary>
		/// 被检设备单位数量
		/// </summary>
		public string UUTUniquenessCheckSelectNO
		{
			get { return this._UUTUniquenessCheckSelectNO; }
			set
			{
				// Holds the selection text written to and read from
				// Common/UUTUniquenessCheckSelectNO.
				SetPropertyValue<string>(ref this._UUTUniquenessCheckSelectNO, value, () => UUTUniquenessCheckSelectNO);
			}
		}
		#endregion

		/// <summary>
		/// 管理字典命令
		/// </summary>
		public IDelegateCommand ManageDictionaryCommand { get; private set; }
		/// <summary>
		/// 管理字典命令
		/// </summary>
		private void ManageDictionary(DictionaryCategory category)
		{
			// The category passed to the command picks which dictionary the management dialog
			// edits.
			SystemDictionaryManagementViewModel viewModel = new SystemDictionaryManagementViewModel(category);
			// The dialog is modal, with MyViewWindow as owner. Its result is kept but not used for
			// the calibration-place refresh below.
			bool? result = _uiVisualizer.ShowDialog("Cal2UI_System_DictionaryManagementView", viewModel, MyViewWindow);
			// For the calibration place category, the place list is replaced by whatever the
			// dictionary dialog left, whatever the dialog result, and it is always marked changed.
			if (category != null && category.TypeName == DictionaryCategory.CalPlace.TypeName)
			{
				CalPlaceList = new ObservableCollection<string>(viewModel.SystemDics.Select(t => t.Value).ToList());
				// Save also raises this flag when a new place is inserted, so callers can check
				// one flag for either change.
				IsCalPlaceListChanged = true;
			}
		}

        #endregion

        #endregion

        #region 可选校准工序字典
        /// <summary>
        /// The field initializer fills the list once per instance, before the constructor body
        /// runs.
        /// </summary>
        List<DictionaryCategory> _DictionaryCategories = DictionaryCategory.GetDictionaryCategories();
        /// <summary>
        /// 可选校准工序字典
        /// </summary>
        public List<DictionaryCategory> DictionaryCategories 
        {
            get
            {
                return this._DictionaryCategories;
            }
            set 
            {
                // Notifies with a string name, like other older properties here.
                SetPropertyValue<List<DictionaryCategory>>(ref this._DictionaryCategories, value, "DictionaryCategories");
            }
        }
        #endregion

        #region 保存和取消

        /// <summary>
        /// 保存命令
        /// </summary>
        public IDelegateCommand SaveCommand { get; private set; }
        /// <summary>
        /// 关闭所有窗口命令
        /// </summary>
        public IDelegateCommand CancelCommand { get; private set; }

		#endregion

		#region 保存方法
		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="configuration">检测程序配置项</param>
		public StationModeConfigBaseViewModel(bool isGen2Recognizer, TestProgramConfiguration configuration = null)
		{
			// The configuration is applied first because its setter creates the cloned
			// UUTConfiguration. The UUT-type checks further down read that clone.
			TestConfiguration = configuration;
			IsGen2Recognizer = isGen2Recognizer;
			// Recognizer mode hides the station number. Two UUT types below may hide it as well.
			IsShowStationNumber = !isGen2Recognizer;
			
			if (configuration != null)
			{
                this.StationNumber = configuration.StationNumber;
                // The configuration's collection is shared, not copied, until the station dialog
                // replaces it.
                this.PressureStationInfomation = configuration.PressureStationInfomation;
                this.StationLayoutMethod = configuration.StationLayoutMethod;
				if(configuration.Configuration !=null)
				{
					// Backing fields are written directly, so no PropertyChanged is raised for
					// these two read-only flags.
					_IsShowTestItemConfig = configuration.Configuration.StandardType == IndustryStandardType.JJG;
					_IsShowTAR = configuration.Configuration.StandardType != IndustryStandardType.JJG;

					// This value is overwritten a few lines later by the IsCalibrationMode check.
					AdjustTypeVisibility = (configuration.Configuration.StandardType == IndustryStandardType.JJG ) ? Visibility.Visible:Visibility.Collapsed ;
				}
			}

			IsShowEnviromentDeviceOverRangeAlarmConfig = GlobalParam.Instance.EnableEnvironmentDevice;

			// Decides the final AdjustTypeVisibility, whatever the standard type.
			AdjustTypeVisibility = GlobalParam.Instance.IsCalibrationMode ? Visibility.Visible : Visibility.Collapsed;

            // Must run before LoadCommomSettings, which takes element 0 of this list as its
            // default.
            ScanDataTypeList = StationScannerDataType.GetStationScannerDataTypeList();

            // Exactly two modules are offered. LoadCommomSettings uses the first, UUTManagement,
            // as its default.
            ScanResultModules = new List<ScannerSoftModuleType>() { ScannerSoftModuleType.UUTManagement, ScannerSoftModuleType.DataCenter };
            CalibrationRecordSubTypeList = ScannerDataSubType.GetCertificateScannerDataSubTypeList();
            UUTSubTypeList = ScannerDataSubType.GetDUTScannerDataSubTypeList();

            // UUTConfiguration is null here when no configuration or no Configuration was passed,
            // which keeps the adjustment setting collapsed.
            if (UUTConfiguration != null && (UUTConfiguration.UUTTypeID == UUTTypeConstant.P_DIGITAL_PREESURE_GAUGE || UUTConfiguration.UUTTypeID == UUTTypeConstant.P_DIGITAL_BAROMETER))
            {
                IsAdjustmentEnableSettingVisibility = Visibility.Visible;
            }
            else
            {
                IsAdjustmentEnableSettingVisibility = Visibility.Collapsed;
            }

            // Locomotive pressure gauges get their own service-condition list; every other type
            // gets the general one.
            if (UUTConfiguration != null && UUTConfiguration.UUTTypeID == UUTTypeConstant.P_LOCOMOTIVEPRESSUREGAUGE)
            {
                //机车电器
                ServiceConditionList = new ObservableCollection<ServiceConditionType>(ServiceConditionType.GetServiceConditionType_Locomotive());
            }
            else
            {
                ServiceConditionList = new ObservableCollection<ServiceConditionType>(ServiceConditionType.GetServiceConditionType());
            }
            
            // These two UUT types hide both the station number and the layout choice.
            if (UUTConfiguration != null && (UUTConfiguration.UUTTypeID == UUTTypeConstant.P_PRESSURE_SCANNER || UUTConfiguration.UUTTypeID == UUTTypeConstant.P_BLOOD_PRESSURE_SIMULATOR))
            {
                IsShowStationNumber = false;
                IsShowLayoutMethod = false;
            }
            // Setting the first condition triggers the setter's filter, so CalibrationItemList is
            // ready when the dialog opens. An empty list yields a null selection.
            SelectedServiceCondition = ServiceConditionList.FirstOrDefault();

            // These commands are always created. The measurement-standard and related commands
            // further down exist only when a configuration is present.
            SaveCommand = new DelegateCommand(Save);
			CancelCommand = new DelegateCommand(Cancel);
			RecognizerCommConfigCommand = new DelegateCommand(RecognizerCommConfig);
			OpenINTELRConfigWindowCommand = new DelegateCommand(OpenINTELRConfigWindow);
            OnScannerDataTypeCommand = new DelegateCommand(OnScannerDataType);
            OnScanResultModuleChangeCommand = new DelegateCommand(OnScanResultModuleChange);
			ManageDictionaryCommand = new DelegateCommand<DictionaryCategory>(ManageDictionary);

            PressureStationInfoConfigCommand = new DelegateCommand(PressureStationInfoConfig);
            DUTCommunicationConfigCommand = new DelegateCommand(DUTCommunicationConfig);
            EnvironmentDeviceAlarmSettingCommand = new DelegateCommand(EnvironmentDeviceAlarmSetting);
            FieldVisibilityChangeCommand = new DelegateCommand<StationFieldConfig>(FieldVisibilityChange);
			MulitSourcesConfigCommand = new DelegateCommand(MulitSourcesConfig);

			// LoadCommomSettings, LoadDUTFiledSettings and LoadStationSettings are virtual or call
			// virtual hooks. Because they run inside this constructor, a derived override executes
			// before the derived constructor body has run; only derived field initializers are in
			// place by then.
			LoadCommomSettings();
            LoadDUTFiledSettings();
            LoadStationSettings();
			#region 快捷键设置
			LoadShortcutKeySettings();
			#endregion

			#region 唯一性校验设置
			// Must run after the global number settings are available, because it builds the
			// uniqueness options from GlobalParam's number settings.
			LoadUUTUniquenessCheckType();
			#endregion

            // Everything below needs TestConfiguration and its TestSolution.
            if (TestConfiguration != null)
            {
                AddMeasurementStandarCommand = new DelegateCommand(AddMeasurementStandar);
                EditMeasurementStandarCommand = new DelegateCommand(EditMeasurementStandar, () => CanOperateMeasurementStandar);
                DeleteMeasurementStandarCommand = new DelegateCommand(DeleteMeasurementStandar, () => CanOperateMeasurementStandar);
                DoubleEditMeasurementStandarCommand = new DelegateCommand(DoubleEditMeasurementStandar);
                AltitudeDifferenceCorrectionCommand = new DelegateCommand(NewAltitudeDifferenceCorrection);
                ReferenceStableConfigCommand = new DelegateCommand(ReferenceStableConfig);
                OnBusinessTypeCheckedCommand = new DelegateCommand(OnBusinessTypeChecked);

                // Looks up the subscribed view of this solution for the current client. The result
                // may be null, which skips the measurement-standard and reference loading.
                CurrentCalibrationSolution = SubscribedTestSolutionDataViewDAO.GetSubscribedTestSolutionView(TestConfigurationGlobal.ClientID, TestConfiguration.TestSolution.ID);
                if (CurrentCalibrationSolution != null)
                {
                    // Device and reference configuration are loaded before the init methods below
                    // read UsingMeasurementStandardInfos and the reference lists.
                    CurrentCalibrationSolution.LoadConfig(TestConfigurationGlobal.AllConfigurableDeviceList);
                    CurrentCalibrationSolution.LoadReferenceConfig();

                    InitTestSolutionMeasureStandar();
                    InitTestSolutionUsingReference();
                }

                // Runs even when no subscribed solution was found. It dereferences
                // TestConfiguration.Configuration, so a configuration passed here must carry a
                // Configuration.
                InitCalProfile();
            }
        }

        #region 通用设置

        /// <summary>
        /// 加载通用设置
        /// </summary>
        private void LoadCommomSettings()
        {
            //需要上传
            GlobalParam.Instance.AutoUploadCalData = false;
            // Each global flag below is reset to its default first, then overridden only by an
            // exact match. For AutoUploadCalData a missing key or any value other than "1" leaves
            // false.
            string autoUploadCal = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "UserPlugin", "AutoUploadCalData");
            if (autoUploadCal.Equals("1")) GlobalParam.Instance.AutoUploadCalData = true;
            //仅上传检定通过记录
            GlobalParam.Instance.OnlyAutoUploadCalPassData = false;
            string onlyAutoUploadCalPassData = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "UserPlugin", "OnlyAutoUploadCalPassData");
            if (onlyAutoUploadCalPassData.Equals("1")) GlobalParam.Instance.OnlyAutoUploadCalPassData = true;
            //已弃用，转移到有线扫描枪配置界面
            GlobalParam.Instance.IsSaveStationUUT = false;
            string isSaveStationUUT = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "UserPlugin", "IsSaveStationUUT");
            if (isSaveStationUUT.Equals("1"))
                GlobalParam.Instance.IsSaveStationUUT = true;

            // Starts from the first list entry, so a missing or unparsable key keeps that default.
            CurrentScannerDataType = ScanDataTypeList[0];
            string scannerDataType = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "Common", "StationScannerDataType");
            if (!string.IsNullOrEmpty(scannerDataType))
            {
                int dataType;
                // A numeric value is matched against TypeID. An id that matches no entry makes
                // FirstOrDefault return null, and that null is published to GlobalParam below.
                if (int.TryParse(scannerDataType, out dataType))
                {
                    var curDataType = ScanDataTypeList.FirstOrDefault(m => m.TypeID == dataType);
                    CurrentScannerDataType = curDataType;
                }
            }

            // The global is updated at load time, not only on save. The running screens see the
            // INI value as soon as this dialog is constructed.
            GlobalParam.Instance.StationScannerDataType = CurrentScannerDataType;
            

            // Same pattern for the result module: default to the first module, then match the
            // stored TypeID.
            CurrentScanResultModule = ScanResultModules[0];
            string scannerResultSource = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "Common", "StationScannerResultSource");
            if (!string.IsNullOrEmpty(scannerResultSource))
            {
                int resultSource;
                if (int.TryParse(scannerResultSource, out resultSource))
                {
                    var curResultModule = ScanResultModules.FirstOrDefault(m => m.TypeID == resultSource);
                    CurrentScanResultModule = curResultModule;
                }
            }

            GlobalParam.Instance.StationScannerResultSource = CurrentScanResultModule;
            
            // The DAO fills GlobalParam.Instance.IsSimpleQRContent, and the next line copies it
            // into the view model.
            GlobalParamDAO.LoadSimpleQRContentSetting();
            IsSimpleQRContent = GlobalParam.Instance.IsSimpleQRContent;
            // Passing the field by ref lets the helper store the record's NewID on the same
            // SystemSet instance. SaveCommomSettings later sends that instance to
            // SystemSetDAO.SetScannerSetting.
            CurrectUUTSubType = GetBarCodeSetting_Content(ref _UUTSubTypeSet, ScannerDataSubType.Guid);

            // The IsSimpleQRContent flag and the sub type for calibration records each have their
            // own stored SystemSet record, so each is looked up separately.
            IsSimpleQRContentCalibrationRecord = GetBarCodeSetting_IsSimpleQRContent(ref _IsSimpleQRContentCalibrationRecordSet);//扫描结果处理模块，界面起始处配置新增
            CurrentCalibrationRecordSubType = GetBarCodeSetting_Content(ref _CalibrationRecordSubTypeSet, ScannerDataSubType.CalibrationRecordNo);

            //扫描后提示音
            GlobalParam.Instance.EnabledScannedPromptSound = true;
            string enabledScannedPromptSound = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "Common", "EnabledScannedPromptSound");
            // This sound is on by default: only "0" disables it.
            if (enabledScannedPromptSound.Equals("0")) GlobalParam.Instance.EnabledScannedPromptSound = false;

            //计量完成通过后提示音
            GlobalParam.Instance.EnableStationCalFinishPassPromptSound = false;
            string enableStationCalFinishPassPromptSound = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "Common", "EnableStationCalFinishPassPromptSound");
            // The finish-pass sound is off by default: only "1" enables it.
            if (enableStationCalFinishPassPromptSound.Equals("1"))
                GlobalParam.Instance.EnableStationCalFinishPassPromptSound = true;

            //计量完成未通过后提示音
            GlobalParam.Instance.EnableStationCalFinishUnPassPromptSound = false;
            string enableStationCalFinishUnPassPromptSound = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "Common", "EnableStationCalFinishUnPassPromptSound");
            if (enableStationCalFinishUnPassPromptSound.Equals("1"))
                GlobalParam.Instance.EnableStationCalFinishUnPassPromptSound = true;
			


            // The camera-related settings exist only in GlobalParam; this view model has no
            // properties for them and SaveCommomSettings does not write them.
            GlobalParam.Instance.AutomaticSynchronizationEnabled = true;
            string enabledAutomaticSynchronization = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "CameraSetting", "AutomaticSynchronizationEnabled");
            if (enabledAutomaticSynchronization.Equals("0")) GlobalParam.Instance.AutomaticSynchronizationEnabled = false;


            GlobalParam.Instance.IsShowManualSynchronization = false;
            string isShowManualSynchronization = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "CameraSetting", "IsShowManualSynchronization");
            if (isShowManualSynchronization.Equals("1"))
                GlobalParam.Instance.IsShowManualSynchronization = true;

            GlobalParam.Instance.IsAutoGenerateModel = true;
            string isAutoGenerateModel = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "CameraSetting", "IsAutoGenerateModel");
            if (isAutoGenerateModel.Equals("0")) GlobalParam.Instance.IsAutoGenerateModel = false;

            GlobalParam.Instance.AutoStandbyEnabled = true;
            string enabledAutoStandby = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "CameraSetting", "AutoStandbyEnabled");
            if (enabledAutoStandby.Equals("0")) GlobalParam.Instance.AutoStandbyEnabled = false;

            // The waiting time defaults to 15 and is replaced only by a value int.TryParse
            // accepts. "30" gives 30, while "abc" or a missing key keeps 15.
            GlobalParam.Instance.AutoStandbyWaitingTime = 15;
            string autoStandbyWaitingTime = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "CameraSetting", "AutoStandbyWaitingTime");
            int waitingTime;
            if (int.TryParse(autoStandbyWaitingTime, out waitingTime)) GlobalParam.Instance.AutoStandbyWaitingTime = waitingTime;

            //需要上传
            EnabledAutoUploadCalibrationData = GlobalParam.Instance.AutoUploadCalData;
            //仅上传检定通过记录
            OnlyAutoUploadCalPassData = GlobalParam.Instance.OnlyAutoUploadCalPassData;
            //已弃用，转移到有线扫描枪配置界面
            IsSaveStationUUT = GlobalParam.Instance.IsSaveStationUUT;

            // The view-model copies are taken after all globals are resolved, so the view shows
            // exactly what the running code will use.
            EnabledScannedPromptSound = GlobalParam.Instance.EnabledScannedPromptSound;

            //计量完成通过后提示音
            EnableStationCalFinishPassPromptSound = GlobalParam.Instance.EnableStationCalFinishPassPromptSound;

            //计量完成未通过后提示音
            EnableStationCalFinishUnPassPromptSound = GlobalParam.Instance.EnableStationCalFinishUnPassPromptSound;

        }

        /// <summary>
        /// 保存通用设置
        /// </summary>
        /// <returns>保存是否成功</returns>
        protected virtual bool SaveCommomSettings()
        {
            // Any exception in the block is handled and turns into false; writes that already
            // happened stay in place.
            try
            {
                #region 唯一性校验设置
                // Captures the current combo-box selection first, so the
                // UUTUniquenessCheckSelectNO key written below reflects the dialog state.
                UUTUniquenessCheckSelectNO = UUTUniquenessCheckComboBoxViewModel.SelectedItemText;
                #endregion
                //需要上传
                INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, "UserPlugin", "AutoUploadCalData", EnabledAutoUploadCalibrationData ? "1" : "0");
                //仅上传检定通过记录
                INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, "UserPlugin", "OnlyAutoUploadCalPassData", OnlyAutoUploadCalPassData ? "1" : "0");
                //已弃用，转移到有线扫描枪配置界面
                INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, "UserPlugin", "IsSaveStationUUT", IsSaveStationUUT ? "1" : "0");
                
                // Dereferences CurrentScannerDataType, so it must be non-null when saving.
                INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, "Common", "StationScannerDataType", CurrentScannerDataType.TypeID.ToString());

                INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, "Common", "EnabledScannedPromptSound", EnabledScannedPromptSound ? "1" : "0");

                INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, "Common", "EnableStationCalFinishPassPromptSound", EnableStationCalFinishPassPromptSound ? "1" : "0");
                
                INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, "Common", "EnableStationCalFinishUnPassPromptSound", EnableStationCalFinishUnPassPromptSound ? "1" : "0");

                // Stored as the same text that LoadUUTUniquenessCheckType passes back to
                // MultiSelectComboBoxViewModel on the next load.
                INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, "Common", "UUTUniquenessCheckSelectNO", UUTUniquenessCheckSelectNO);

                //全局参数赋值
                //需要上传
                GlobalParam.Instance.AutoUploadCalData = EnabledAutoUploadCalibrationData;
                //已弃用，转移到有线扫描枪配置界面
                GlobalParam.Instance.IsSaveStationUUT = IsSaveStationUUT;
                // Globals are updated right after the INI writes, so callers see the new values
                // without reloading the file.
                GlobalParam.Instance.StationScannerDataType = CurrentScannerDataType;
                //仅上传检定通过记录
                GlobalParam.Instance.OnlyAutoUploadCalPassData = OnlyAutoUploadCalPassData;
                GlobalParam.Instance.EnabledScannedPromptSound = EnabledScannedPromptSound;

                //计量完成通过后提示音
                GlobalParam.Instance.EnableStationCalFinishPassPromptSound = EnableStationCalFinishPassPromptSound;

                //计量完成未通过后提示音
                GlobalParam.Instance.EnableStationCalFinishUnPassPromptSound = EnableStationCalFinishUnPassPromptSound;
                #region 设备条码生成配置
                // The result source and barcode sub-type settings are saved only when their
                // section is visible. Otherwise the stored values from an earlier save remain.
                if (IsShowScanCodeResultSourceConfig)
                {
                    INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, "Common", "StationScannerResultSource", CurrentScanResultModule.TypeID.ToString());

                    GlobalParam.Instance.StationScannerResultSource = CurrentScanResultModule;

                    // Collects only the SystemSet records for the chosen module, so a single DAO
                    // call stores them.
                    List<SystemSet> saveConfigSetList = new List<SystemSet>();
                    #region 设备UUT
                    // The UUT branch persists the IsSimpleQRContent flag through GlobalParamDAO
                    // and the sub type through a SystemSet record.
                    if (CurrentScanResultModule == ScannerSoftModuleType.UUTManagement)
                    {
                        GlobalParam.Instance.IsSimpleQRContent = IsSimpleQRContent;
                        GlobalParamDAO.SaveSimpleQRContentSetting();

                        // MakerProvider's in-memory instance is updated at once, in addition to
                        // the stored record.
                        MakerProvider.MakerInstance.SubDataType = CurrectUUTSubType;
                        // The SystemSet instance still carries the NewID found at load time, which
                        // ties this value to the existing record when one was found.
                        _UUTSubTypeSet.Value = CurrectUUTSubType.SubTypeName;
                        saveConfigSetList.Add(_UUTSubTypeSet);
                    }
                    #endregion

                    #region 校准记录
                    else if (CurrentScanResultModule == ScannerSoftModuleType.DataCenter)
                    {
                        // The DataCenter branch stores two records: the IsSimpleQRContent flag and
                        // the sub type.
                        _IsSimpleQRContentCalibrationRecordSet.SetBoolValue(IsSimpleQRContentCalibrationRecord);
                        saveConfigSetList.Add(_IsSimpleQRContentCalibrationRecordSet);

                        MakerProvider.MakerInstance.IsSimpleQRContentCalibrationRecord = IsSimpleQRContentCalibrationRecord;

                        _CalibrationRecordSubTypeSet.Value = CurrentCalibrationRecordSubType.SubTypeName;
                        saveConfigSetList.Add(_CalibrationRecordSubTypeSet);
                        MakerProvider.MakerInstance.CalibrationRecordDataType = CurrentCalibrationRecordSubType;
                    }
                    #endregion

                    // A failed scanner-setting save returns false before the recognizer settings
                    // are saved.
                    if (saveConfigSetList.Count > 0 && !SystemSetDAO.SetScannerSetting(saveConfigSetList))
                    {
                        return false;
                    }
                }
                #endregion
                // The recognizer dialogs' pending changes are saved only in Gen2 recognizer mode.
                if (IsGen2Recognizer)
                {
                    SaveINTELRConfig();
                }

                return true;
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
                return false;
            }
        }

        /// <summary>
        /// 扫描结果处理模块，界面起始处配置新增
        /// 扫描CurrentScannerDataType数据类型命令
        /// </summary>
        /// <param name="param"></param>
        private void OnScannerDataType(object param)
        {
            StationScannerDataType type;
            // A parameter of any other type is ignored, which leaves the current selection
            // unchanged.
            if (param is StationScannerDataType)
            {
                type = (StationScannerDataType)param;
                CurrentScannerDataType = type;
            }
        }

        /// <summary>
        /// 扫描结果处理模块，界面起始处配置新增
        /// 扫描结果处理模块选择变化命令
        /// </summary>
        /// <param name="param"></param>
        private void OnScanResultModuleChange(object param)
        {
            ScannerSoftModuleType type;
            // As in OnScannerDataType, a parameter that is not a ScannerSoftModuleType does
            // nothing.
            if (param is ScannerSoftModuleType)
            {
                type = (ScannerSoftModuleType)param;
                CurrentScanResultModule = type;
            }
        }

        /// <summary>
        /// 获取BarCodeSetting设置的数据子类型，用于获取设备UUT子类型校准记录子类型
        /// </summary>
        /// <param name="barCodeSet"></param>
        /// <param name="defaultDataSubType"></param>
        /// <returns></returns>
        private ScannerDataSubType GetBarCodeSetting_Content(ref SystemSet barCodeSet, ScannerDataSubType defaultDataSubType)
        {
            ScannerDataSubType curSubType;
            // The passed set supplies the lookup key: Type, SubType and Tag.
            SystemSet set = SystemSetDAO.GetBarCodeSetting(barCodeSet);
            if (set == null)
            {
                // With no stored record, NewID is cleared so the set instance does not carry an id
                // from an earlier lookup, and the caller's default sub type is used.
                barCodeSet.NewID = null;
                curSubType = defaultDataSubType;
            }
            else
            {
                barCodeSet.NewID = set.NewID;
                // The stored text is turned back into a sub type with ScannerDataSubType.Parse;
                // the inverse on save is SubTypeName.
                curSubType = ScannerDataSubType.Parse(set.Value);
            }
            return curSubType;
        }

        /// <summary>
        /// 获取BarCodeSetting设置的是否简化二维码内容
        /// </summary>
        /// <param name="barCodeSet"></param>
        /// <returns></returns>
        private bool GetBarCodeSetting_IsSimpleQRContent(ref SystemSet barCodeSet)
        {
            //设置“是否配置生成简化后的校准证书二维码，读记录号”状态
            //当前形式是先从根据已新增记录的ID查询。防止数据库数据的移动，重新设置
            bool isSimpleQRContent;
            // Same lookup as GetBarCodeSetting_Content, keyed by the IsSimpleQRContent tag.
            SystemSet set = SystemSetDAO.GetBarCodeSetting(barCodeSet);
            if (set == null)
            {
                barCodeSet.NewID = null;
                // A missing record means the flag is off.
                isSimpleQRContent = false;
            }
            else
            {
                barCodeSet.NewID = set.NewID;
                // The stored value is read through the set's boolean accessor, matching
                // SetBoolValue on save.
                isSimpleQRContent = set.GetBoolValue();
            }
            return isSimpleQRContent;
        }


        /// <summary>
        /// 压力工位信息设置
        /// </summary>
        private void PressureStationInfoConfig()
        {
            // The dialog starts from the current station collection.
            PressureStationInfoSettingViewModel viewModel = new PressureStationInfoSettingViewModel(this.PressureStationInfomation);

            bool? result = _uiVisualizer.ShowDialog("Cal2UI_PressureStationInfoSettingView", viewModel, MyViewWindow);
            // Cancelling the dialog leaves stations, count and change flag untouched.
            if (result.HasValue && result.Value)
            {
                this.PressureStationInfomation = viewModel.StationList;
                // The station count is the number of enabled stations, not the list length. Four
                // stations with three enabled gives 3.
                this.StationNumber = viewModel.StationList.Where(station => station.IsEnable == true).Count();
                // ORing keeps a change reported by an earlier dialog session in force even if this
                // session made none.
                this.IsGeneralStationInfoChanged = this.IsGeneralStationInfoChanged || viewModel.StationListChanged;
            }
        }

        /// <summary>
        /// 被检被检设备信息传输配置方法，压力检定系统作为中转站
        /// </summary>
        public virtual void DUTCommunicationConfig()
        {

        }

		/// <summary>
		/// 读取快捷键设置
		/// </summary>
		protected void LoadShortcutKeySettings()
		{
            #region 快捷键设置
			//开始校准
			GlobalParam.Instance.IsEnableStartCalibrationShortcutKey = true;
			// Every shortcut is enabled by default; only "0" under ShortcutKeys disables it.
			string isEnableStartCalibrationShortcutKey = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "ShortcutKeys", "IsEnableStartCalibrationShortcutKey");
			if (isEnableStartCalibrationShortcutKey.Equals("0"))
				GlobalParam.Instance.IsEnableStartCalibrationShortcutKey = false;
			
			//停止校准
			GlobalParam.Instance.IsEnableStopCalibrationShortcutKey = true;
			string isEnableStopCalibrationShortcutKey = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "ShortcutKeys", "IsEnableStopCalibrationShortcutKey");
			if (isEnableStopCalibrationShortcutKey.Equals("0"))
				GlobalParam.Instance.IsEnableStopCalibrationShortcutKey = false;

			//跳校准
			GlobalParam.Instance.IsEnablePauseCalibrationShortcutKey = true;
			string isEnablePauseCalibrationShortcutKey = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "ShortcutKeys", "IsEnablePauseCalibrationShortcutKey");
			if (isEnablePauseCalibrationShortcutKey.Equals("0"))
				GlobalParam.Instance.IsEnablePauseCalibrationShortcutKey = false;
			
			//多工位右移
			GlobalParam.Instance.IsEnableStationMoveRightShortcutKey = true;
			string isEnableStationMoveRightShortcutKey = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "ShortcutKeys", "IsEnableStationMoveRightShortcutKey");
			if (isEnableStationMoveRightShortcutKey.Equals("0"))
				GlobalParam.Instance.IsEnableStationMoveRightShortcutKey = false;

			//多工位左移
			GlobalParam.Instance.IsEnableStationMoveLeftShortcutKey = true;
			string isEnableStationMoveLeftShortcutKey = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "ShortcutKeys", "IsEnableStationMoveLeftShortcutKey");
			if (isEnableStationMoveLeftShortcutKey.Equals("0"))
				GlobalParam.Instance.IsEnableStationMoveLeftShortcutKey = false;

			//多工位下移
			GlobalParam.Instance.IsEnableStationMoveDownShortcutKey = true;
			string isEnableStationMoveDownShortcutKey = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "ShortcutKeys", "IsEnableStationMoveDownShortcutKey");
			if (isEnableStationMoveDownShortcutKey.Equals("0"))
				GlobalParam.Instance.IsEnableStationMoveDownShortcutKey = false;

			//多工位上移
			GlobalParam.Instance.IsEnableStationMoveUpShortcutKey = true;
			string isEnableStationMoveUpShortcutKey = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "ShortcutKeys", "IsEnableStationMoveUpShortcutKey");
			if (isEnableStationMoveUpShortcutKey.Equals("0"))
				GlobalParam.Instance.IsEnableStationMoveUpShortcutKey = false;

			// The view-model flags are copied from the globals after all keys are read, so both
			// always agree after loading.
			IsEnableStartCalibrationShortcutKey = GlobalParam.Instance.IsEnableStartCalibrationShortcutKey;
			IsEnableStopCalibrationShortcutKey = GlobalParam.Instance.IsEnableStopCalibrationShortcutKey;
			IsEnablePauseCalibrationShortcutKey = GlobalParam.Instance.IsEnablePauseCalibrationShortcutKey;
			IsEnableStationMoveRightShortcutKey = GlobalParam.Instance.IsEnableStationMoveRightShortcutKey;
			IsEnableStationMoveLeftShortcutKey = GlobalParam.Instance.IsEnableStationMoveLeftShortcutKey;
			IsEnableStationMoveDownShortcutKey = GlobalParam.Instance.IsEnableStationMoveDownShortcutKey;
            IsEnableStationMoveUpShortcutKey = GlobalParam.Instance.IsEnableStationMoveUpShortcutKey; 
            #endregion

		}
        /// <summary>
        /// 保存快捷键设置
        /// </summary>
        /// <returns></returns>
		protected bool SaveShortcutKeySettings()
        {
            // All seven flags are written as "1" or "0" and then mirrored into GlobalParam; any
            // exception returns false.
            try
            {
                #region 快捷键设置
                //开始校准
                INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, "ShortcutKeys", "IsEnableStartCalibrationShortcutKey", IsEnableStartCalibrationShortcutKey ? "1" : "0");
                
				//停止校准
				INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, "ShortcutKeys", "IsEnableStopCalibrationShortcutKey", IsEnableStopCalibrationShortcutKey ? "1" : "0");

				//跳校准
				INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, "ShortcutKeys", "IsEnablePauseCalibrationShortcutKey", IsEnablePauseCalibrationShortcutKey ? "1" : "0");

				//多工位右移
				INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, "ShortcutKeys", "IsEnableStationMoveRightShortcutKey", IsEnableStationMoveRightShortcutKey ? "1" : "0");

				//多工位左移
				INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, "ShortcutKeys", "IsEnableStationMoveLeftShortcutKey", IsEnableStationMoveLeftShortcutKey ? "1" : "0");

				//多工位下移
				INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, "ShortcutKeys", "IsEnableStationMoveDownShortcutKey", IsEnableStationMoveDownShortcutKey ? "1" : "0");

				//多工位上移
				INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, "ShortcutKeys", "IsEnableStationMoveUpShortcutKey", IsEnableStationMoveUpShortcutKey ? "1" : "0");
            
				//开始校准
				GlobalParam.Instance.IsEnableStartCalibrationShortcutKey = IsEnableStartCalibrationShortcutKey;

				//停止校准
				GlobalParam.Instance.IsEnableStopCalibrationShortcutKey = IsEnableStopCalibrationShortcutKey;

				//跳校准
				GlobalParam.Instance.IsEnablePauseCalibrationShortcutKey = IsEnablePauseCalibrationShortcutKey;

				//多工位右移
				GlobalParam.Instance.IsEnableStationMoveRightShortcutKey = IsEnableStationMoveRightShortcutKey;

				//多工位左移
				GlobalParam.Instance.IsEnableStationMoveLeftShortcutKey = IsEnableStationMoveLeftShortcutKey;

				//多工位下移
				GlobalParam.Instance.IsEnableStationMoveDownShortcutKey = IsEnableStationMoveDownShortcutKey;

				//多工位上移
				GlobalParam.Instance.IsEnableStationMoveUpShortcutKey = IsEnableStationMoveUpShortcutKey; 
				#endregion
                return true;
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
                return false;
            }
        }
        /// <summary>
        /// 加载唯一性检查的唯一编号类型设置
        /// </summary>
		private void LoadUUTUniquenessCheckType()
		{
			//加载唯一性检查设置
			UUTUniquenessCheckSelectNO = string.Empty;
			//系统启动时，读取上次最后一次唯一性检验设置
			string UUTUniquenessCheckSelectNOText = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "Common", "UUTUniquenessCheckSelectNO");
			// An empty or missing key leaves the selection empty, meaning no uniqueness check is
			// selected.
			if (!string.IsNullOrEmpty(UUTUniquenessCheckSelectNOText))
			{
				UUTUniquenessCheckSelectNO = UUTUniquenessCheckSelectNOText;
			}

			// Options are added in a fixed order: factory number, sample number, consignation
			// number, DUT number, then the two reserve numbers, and only for settings with IsUsing
			// set. Each tuple uses the setting's Name as both display text and value.
			List<Tuple<string, string, object>> UUTUniquenessCheckList = new List<Tuple<string, string, object>>();
            //加载唯一性检查下拉选择菜单
			if (GlobalParam.Instance.FactoryNoSetting.IsUsing)
			{
                UUTUniquenessCheckList.Add(new Tuple<string, string, object>(GlobalParam.Instance.FactoryNoSetting.Name, GlobalParam.Instance.FactoryNoSetting.Name, null));
			}

			if (GlobalParam.Instance.SampleNoSetting.IsUsing)
			{
                UUTUniquenessCheckList.Add(new Tuple<string, string, object>(GlobalParam.Instance.SampleNoSetting.Name, GlobalParam.Instance.SampleNoSetting.Name, null));
			}

			if (GlobalParam.Instance.ConsignationNoSetting.IsUsing)
			{
                UUTUniquenessCheckList.Add(new Tuple<string, string, object>(GlobalParam.Instance.ConsignationNoSetting.Name, GlobalParam.Instance.ConsignationNoSetting.Name, null));
			}

			if (GlobalParam.Instance.DUTNoSetting.IsUsing)
			{
                UUTUniquenessCheckList.Add(new Tuple<string, string, object>(GlobalParam.Instance.DUTNoSetting.Name, GlobalParam.Instance.DUTNoSetting.Name, null));
			}

			if (GlobalParam.Instance.ReserveNoOneSetting.IsUsing)
			{
                UUTUniquenessCheckList.Add(new Tuple<string, string, object>(GlobalParam.Instance.ReserveNoOneSetting.Name, GlobalParam.Instance.ReserveNoOneSetting.Name, null));
			}

			if (GlobalParam.Instance.ReserveNoTwoSetting.IsUsing)
			{
                UUTUniquenessCheckList.Add(new Tuple<string, string, object>(GlobalParam.Instance.ReserveNoTwoSetting.Name, GlobalParam.Instance.ReserveNoTwoSetting.Name, null));
			}
            //实例化唯一类型检查下拉菜单绑定ViewModel
			UUTUniquenessCheckComboBoxViewModel = new MultiSelectComboBoxViewModel(UUTUniquenessCheckList, UUTUniquenessCheckSelectNO);
		}
        #endregion

        #region 被检设备字段配置
        /// <summary>
        /// 加载被检设备字段配置
        /// </summary>
        protected virtual void LoadDUTFiledSettings()
        {
            //仪器检定结束后弹窗界面的字段显示设置
            bool dutCatgoryVisibility = INIFile.ReadINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_SETTING_SECTION, "DUTCategoryVisibility") != "0";
            // Each field follows one rule. The key in the Settings section gives visibility, and
            // anything but "0" (a missing key included) means visible. The Copy key is read only
            // for visible fields; hidden fields get IsCopy false. For example,
            // DUTCategoryVisibility "0" gives false and false, whatever DUTCategoryCopy holds.
            DUTCategoryFieldConfig = new StationFieldConfig
            {
                IsVisible = dutCatgoryVisibility,
                IsCopy = dutCatgoryVisibility ? INIFile.ReadINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_STATION_SETTING_SECTION, "DUTCategoryCopy") != "0" : false,
            };
            bool dutNameVisibility = INIFile.ReadINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_SETTING_SECTION, "DUTNameVisibility") != "0";
            DUTNameFieldConfig = new StationFieldConfig
            {
                IsVisible = dutNameVisibility,
                IsCopy = dutNameVisibility ? INIFile.ReadINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_STATION_SETTING_SECTION, "DUTNameCopy") != "0" : false,
            };
            bool customerVisibility = INIFile.ReadINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_SETTING_SECTION, "CustomerVisibility") != "0";
            CustomerFieldConfig = new StationFieldConfig
            {
                IsVisible = customerVisibility,
                IsCopy = customerVisibility ? INIFile.ReadINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_STATION_SETTING_SECTION, "CustomerCopy") != "0" : false,
            };
            bool consignationNoVisibility = INIFile.ReadINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_SETTING_SECTION, "ConsignationNoVisibility") != "0";
            // Copy also requires the consignation-number setting to be in use, so an unused number
            // is never copied.
            ConsignationNoFieldConfig = new StationFieldConfig
            {
                IsVisible = consignationNoVisibility,
                IsCopy = consignationNoVisibility && GlobalParam.Instance.ConsignationNoSetting.IsUsing ? INIFile.ReadINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_STATION_SETTING_SECTION, "ConsignationNoCopy") != "0" : false,
            };
            bool dutModelVisibility = INIFile.ReadINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_SETTING_SECTION, "DUTModelVisibility") != "0";
            DUTModelFieldConfig = new StationFieldConfig
            {
                IsVisible = dutModelVisibility,
                IsCopy = dutModelVisibility ? INIFile.ReadINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_STATION_SETTING_SECTION, "DUTModelCopy") != "0" : false,
            };
            // Factory number ignores its visibility key; only its copy flag comes from the file.
            FactoryNoFieldConfig = new StationFieldConfig
            {
                IsVisible = true,//出厂编号忽略配置，强制显示
                IsCopy = INIFile.ReadINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_STATION_SETTING_SECTION, "FactoryNoCopy") != "0",
            };

            bool manufacturerVisibility = INIFile.ReadINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_SETTING_SECTION, "ManufacturerVisibility") != "0";
            ManufacturerFieldConfig = new StationFieldConfig
            {
                IsVisible = manufacturerVisibility,
                IsCopy = manufacturerVisibility ? INIFile.ReadINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_STATION_SETTING_SECTION, "ManufacturerCopy") != "0" : false,
            };
            // The IsConSTSoftware check comes first, so without it the INI key is irrelevant.
            bool serviceConditionVisibility = IsConSTSoftware && INIFile.ReadINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_SETTING_SECTION, "ServiceConditionVisibility") != "0";
            ServiceConditionFieldConfig = new StationFieldConfig
            {
                IsVisible = serviceConditionVisibility,
                IsCopy = serviceConditionVisibility ? INIFile.ReadINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_STATION_SETTING_SECTION, "ServiceConditionCopy") != "0" : false,
            };
            bool calFeeVisibility = INIFile.ReadINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_SETTING_SECTION, "CalFeeVisibility") != "0";
            CalFeeFieldConfig = new StationFieldConfig
            {
                IsVisible = calFeeVisibility,
                IsCopy = calFeeVisibility ? INIFile.ReadINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_STATION_SETTING_SECTION, "CalFeeCopy") != "0" : false,
            };
            bool dutInstallLocationVisibility = INIFile.ReadINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_SETTING_SECTION, "DUTInstallLocationVisibility") != "0";
            DUTInstallLocationFieldConfig = new StationFieldConfig
            {
                IsVisible = dutInstallLocationVisibility,
                IsCopy = dutInstallLocationVisibility ? INIFile.ReadINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_STATION_SETTING_SECTION, "DUTInstallLocationCopy") != "0" : false,
            };
            bool dutInstallModeVisibility = INIFile.ReadINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_SETTING_SECTION, "DUTInstallModeVisibility") != "0";
            DUTInstallModeFieldConfig = new StationFieldConfig
            {
                IsVisible = dutInstallModeVisibility,
                IsCopy = dutInstallModeVisibility ? INIFile.ReadINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_STATION_SETTING_SECTION, "DUTInstallModeCopy") != "0" : false,
            };

            // These two fields use the opposite default: hidden unless the key is exactly "1", so
            // a fresh file hides them.
            bool connectionTypeVisibility = INIFile.ReadINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_SETTING_SECTION, "ConnectionTypeVisibility") == "1";
            ConnectionTypeFieldConfig = new StationFieldConfig
            {
                IsVisible = connectionTypeVisibility,
                IsCopy = connectionTypeVisibility ? INIFile.ReadINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_STATION_SETTING_SECTION, "ConnectionTypeCopy") != "0" : false,
            };

            bool otherInformationVisibility = INIFile.ReadINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_SETTING_SECTION, "OtherInformationVisibility") == "1";
            OtherInformationFieldConfig = new StationFieldConfig
            {
                IsVisible = otherInformationVisibility,
                IsCopy = otherInformationVisibility ? INIFile.ReadINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_STATION_SETTING_SECTION, "OtherInformationCopy") != "0" : false,
            };


            bool reserveNoOneVisibility = INIFile.ReadINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_SETTING_SECTION, "ReserveNoOneVisibility") != "0";
            ReserveNoOneFieldConfig = new StationFieldConfig
            {
                IsVisible = reserveNoOneVisibility,
                IsCopy = reserveNoOneVisibility && GlobalParam.Instance.ReserveNoOneSetting.IsUsing ? INIFile.ReadINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_STATION_SETTING_SECTION, "ReserveNoOneCopy") != "0" : false,
            };
            bool reserveNoTwoVisibility = INIFile.ReadINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_SETTING_SECTION, "ReserveNoTwoVisibility") != "0";
            ReserveNoTwoFieldConfig = new StationFieldConfig
            {
                IsVisible = reserveNoTwoVisibility,
                IsCopy = reserveNoTwoVisibility && GlobalParam.Instance.ReserveNoOneSetting.IsUsing ? INIFile.ReadINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_STATION_SETTING_SECTION, "ReserveNoTwoCopy") != "0" : false,
            };
            bool sampleNoVisibility = INIFile.ReadINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_SETTING_SECTION, "SampleNoVisibility") != "0";
            // Copy requires the sample-number setting to be in use.
            SampleNoFieldConfig = new StationFieldConfig
            {
                IsVisible = sampleNoVisibility,
                IsCopy = sampleNoVisibility && GlobalParam.Instance.SampleNoSetting.IsUsing ? INIFile.ReadINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_STATION_SETTING_SECTION, "SampleNoCopy") != "0" : false,
            };
            bool dutNoVisibility = INIFile.ReadINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_SETTING_SECTION, "DUTNoVisibility") != "0";
            DUTNoFieldConfig = new StationFieldConfig
            {
                IsVisible = dutNoVisibility,
                IsCopy = dutNoVisibility ? INIFile.ReadINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_STATION_SETTING_SECTION, "DUTNoCopy") != "0" : false,
            };

            #region 保证必填项都显示
            //出厂编号系统强制显示
            if (GlobalParam.Instance.FactoryNoSetting.IsUsing) FactoryNoFieldConfig.IsVisible = true;
            // Mandatory numbers override the file's visibility, but the copy flag keeps its
            // computed value. With SampleNoVisibility "0" and the sample number in use and
            // necessary, the field ends up visible with IsCopy false.
            if (GlobalParam.Instance.SampleNoSetting.IsUsing && GlobalParam.Instance.SampleNoSetting.IsNecessary) SampleNoFieldConfig.IsVisible = true;
            if (GlobalParam.Instance.ConsignationNoSetting.IsUsing && GlobalParam.Instance.ConsignationNoSetting.IsNecessary) ConsignationNoFieldConfig.IsVisible = true;
            if (GlobalParam.Instance.DUTNoSetting.IsUsing && GlobalParam.Instance.DUTNoSetting.IsNecessary) DUTNoFieldConfig.IsVisible = true;
            if (GlobalParam.Instance.ReserveNoOneSetting.IsUsing && GlobalParam.Instance.ReserveNoOneSetting.IsNecessary) ReserveNoOneFieldConfig.IsVisible = true;
            if (GlobalParam.Instance.ReserveNoTwoSetting.IsUsing && GlobalParam.Instance.ReserveNoTwoSetting.IsNecessary) ReserveNoTwoFieldConfig.IsVisible = true;
            #endregion

            // The hook runs after every field object is rebuilt; the base implementation does
            // nothing.
            SetGlobalDUTFiledSetting();
        }

        /// <summary>
        /// 保存设备的字段配置
        /// </summary>
        /// <returns></returns>
        protected virtual bool SaveDUTFieldProfile()
        {
            // Each block is guarded by a null check, so a field configuration that was never built
            // is skipped rather than written.
            try
            {
                #region 客户端显示设置
                if (DUTCategoryFieldConfig != null)
                {
                    INIFile.WriteINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_SETTING_SECTION, "DUTCategoryVisibility", DUTCategoryFieldConfig.IsVisible ? "1" : "0");
                    INIFile.WriteINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_STATION_SETTING_SECTION, "DUTCategoryCopy", DUTCategoryFieldConfig.IsCopy ? "1" : "0");
                }
                if (DUTNameFieldConfig != null)
                {
                    INIFile.WriteINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_SETTING_SECTION, "DUTNameVisibility", DUTNameFieldConfig.IsVisible ? "1" : "0");
                    INIFile.WriteINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_STATION_SETTING_SECTION, "DUTNameCopy", DUTNameFieldConfig.IsCopy ? "1" : "0");
                }
                if (CustomerFieldConfig != null)
                {
                    INIFile.WriteINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_SETTING_SECTION, "CustomerVisibility", CustomerFieldConfig.IsVisible ? "1" : "0");
                    INIFile.WriteINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_STATION_SETTING_SECTION, "CustomerCopy", CustomerFieldConfig.IsCopy ? "1" : "0");
                }
                if (ConsignationNoFieldConfig != null)
                {
                    INIFile.WriteINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_SETTING_SECTION, "ConsignationNoVisibility", ConsignationNoFieldConfig.IsVisible ? "1" : "0");
                    INIFile.WriteINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_STATION_SETTING_SECTION, "ConsignationNoCopy", ConsignationNoFieldConfig.IsCopy ? "1" : "0");
                }
                if (DUTModelFieldConfig != null)
                {
                    INIFile.WriteINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_SETTING_SECTION, "DUTModelVisibility", DUTModelFieldConfig.IsVisible ? "1" : "0");
                    INIFile.WriteINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_STATION_SETTING_SECTION, "DUTModelCopy", DUTModelFieldConfig.IsCopy ? "1" : "0");
                }
                if (FactoryNoFieldConfig != null)
                {
                    INIFile.WriteINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_SETTING_SECTION, "FactoryNoVisibility", FactoryNoFieldConfig.IsVisible ? "1" : "0");
                    INIFile.WriteINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_STATION_SETTING_SECTION, "FactoryNoCopy", FactoryNoFieldConfig.IsCopy ? "1" : "0");
                }
                if (ManufacturerFieldConfig != null)
                {
                    INIFile.WriteINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_SETTING_SECTION, "ManufacturerVisibility", ManufacturerFieldConfig.IsVisible ? "1" : "0");
                    INIFile.WriteINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_STATION_SETTING_SECTION, "ManufacturerCopy", ManufacturerFieldConfig.IsCopy ? "1" : "0");
                }
                if (ServiceConditionFieldConfig != null)
                {
                    INIFile.WriteINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_SETTING_SECTION, "ServiceConditionVisibility", ServiceConditionFieldConfig.IsVisible ? "1" : "0");
                    INIFile.WriteINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_STATION_SETTING_SECTION, "ServiceConditionCopy", ServiceConditionFieldConfig.IsCopy ? "1" : "0");
                }
                if (CalFeeFieldConfig != null)
                {
                    INIFile.WriteINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_SETTING_SECTION, "CalFeeVisibility", CalFeeFieldConfig.IsVisible ? "1" : "0");
                    INIFile.WriteINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_STATION_SETTING_SECTION, "CalFeeCopy", CalFeeFieldConfig.IsCopy ? "1" : "0");
                }
                if (DUTInstallLocationFieldConfig != null)
                {
                    INIFile.WriteINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_SETTING_SECTION, "DUTInstallLocationVisibility", DUTInstallLocationFieldConfig.IsVisible ? "1" : "0");
                    INIFile.WriteINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_STATION_SETTING_SECTION, "DUTInstallLocationCopy", DUTInstallLocationFieldConfig.IsCopy ? "1" : "0");
                }
                if (DUTInstallModeFieldConfig != null)
                {
                    INIFile.WriteINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_SETTING_SECTION, "DUTInstallModeVisibility", DUTInstallModeFieldConfig.IsVisible ? "1" : "0");
                    INIFile.WriteINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_STATION_SETTING_SECTION, "DUTInstallModeCopy", DUTInstallModeFieldConfig.IsCopy ? "1" : "0");
                }
                if (ConnectionTypeFieldConfig != null)
                {
                    INIFile.WriteINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_SETTING_SECTION, "ConnectionTypeVisibility", ConnectionTypeFieldConfig.IsVisible ? "1" : "0");
                    INIFile.WriteINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_STATION_SETTING_SECTION, "ConnectionTypeCopy", ConnectionTypeFieldConfig.IsCopy ? "1" : "0");
                }
                if (OtherInformationFieldConfig != null)
                {
                    INIFile.WriteINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_SETTING_SECTION, "OtherInformationVisibility", OtherInformationFieldConfig.IsVisible ? "1" : "0");
                    INIFile.WriteINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_STATION_SETTING_SECTION, "OtherInformationCopy", OtherInformationFieldConfig.IsCopy ? "1" : "0");
                }
                if (ReserveNoOneFieldConfig != null)
                {
                    INIFile.WriteINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_SETTING_SECTION, "ReserveNoOneVisibility", ReserveNoOneFieldConfig.IsVisible ? "1" : "0");
                    INIFile.WriteINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_STATION_SETTING_SECTION, "ReserveNoOneCopy", ReserveNoOneFieldConfig.IsCopy ? "1" : "0");
                }
                if (ReserveNoTwoFieldConfig != null)
                {
                    INIFile.WriteINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_SETTING_SECTION, "ReserveNoTwoVisibility", ReserveNoTwoFieldConfig.IsVisible ? "1" : "0");
                    INIFile.WriteINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_STATION_SETTING_SECTION, "ReserveNoTwoCopy", ReserveNoTwoFieldConfig.IsCopy ? "1" : "0");
                }
                if (SampleNoFieldConfig != null)
                {
                    INIFile.WriteINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_SETTING_SECTION, "SampleNoVisibility", SampleNoFieldConfig.IsVisible ? "1" : "0");
                    INIFile.WriteINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_STATION_SETTING_SECTION, "SampleNoCopy", SampleNoFieldConfig.IsCopy ? "1" : "0");
                }
                if (DUTNoFieldConfig != null)
                {
                    INIFile.WriteINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_SETTING_SECTION, "DUTNoVisibility", DUTNoFieldConfig.IsVisible ? "1" : "0");
                    INIFile.WriteINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_STATION_SETTING_SECTION, "DUTNoCopy", DUTNoFieldConfig.IsCopy ? "1" : "0");
                }
                #endregion

                // Lets derived classes push the saved field settings into their own global state
                // before the number rules are stored.
                SetGlobalDUTFiledSetting();

                #region 检定编号规则
                //保存检定编号规则
                SystemSetDAO calSettingDAO = new SystemSetDAO(string.Empty, "CalSettings");

                // These six global number settings are stored in the database, not in the INI
                // file.
                List<NumberSetting> numberSettingList = new List<NumberSetting>() 
				{ 
					GlobalParam.Instance.ConsignationNoSetting,
					GlobalParam.Instance.FactoryNoSetting, 
					GlobalParam.Instance.SampleNoSetting, 
					GlobalParam.Instance.ReserveNoOneSetting, 
					GlobalParam.Instance.ReserveNoTwoSetting, 
					GlobalParam.Instance.DUTNoSetting 
				};
                foreach (NumberSetting set in numberSettingList)
                {
                    if (set != null)
                    {
                        // Each setting writes six keys prefixed with its DBName. A setting whose
                        // DBName is "X" writes XIsUsing, XIsNecessary, XIsRename, XRename,
                        // XIsMajor and XIsUnique.
                        calSettingDAO.SetValue(string.Empty, "CalSettings", set.DBName + "IsUsing", "Global", set.IsUsing ? "1" : "0");
                        calSettingDAO.SetValue(string.Empty, "CalSettings", set.DBName + "IsNecessary", "Global", set.IsNecessary ? "1" : "0");
                        calSettingDAO.SetValue(string.Empty, "CalSettings", set.DBName + "IsRename", "Global", set.IsRename ? "1" : "0");
                        calSettingDAO.SetValue(string.Empty, "CalSettings", set.DBName + "Rename", "Global", set.Rename);
                        calSettingDAO.SetValue(string.Empty, "CalSettings", set.DBName + "IsMajor", "Global", set.IsMajor ? "1" : "0");
                        calSettingDAO.SetValue(string.Empty, "CalSettings", set.DBName + "IsUnique", "Global", set.IsUnique ? "1" : "0");
                    }
                    else
                    {
                        // A null setting shows an information message and the loop continues with
                        // the rest.
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_RDEVICE_NUMBERSAVEFAILED"));
                    }
                } 
                #endregion

                // Save runs once, after every SetValue call.
                calSettingDAO.Save();

                return true;
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
                return false;
            }
        }

        /// <summary>
        /// 设置当前检定步骤中的全局参数DUT能否修改、必填设置
        /// </summary>
        protected virtual void SetGlobalDUTFiledSetting()
        {
        }

        /// <summary>
        /// 加载当前检定步骤中的全局参数DUT能否修改、必填设置
        /// </summary>
        protected virtual void GetDomainStationSetting()
        {
        }
        /// <summary>
        /// 被检设备界面字段的显示隐藏配置响应
        /// </summary>
        /// <param name="config"></param>
		private void FieldVisibilityChange(StationFieldConfig config)
		{
			// Toggling a field's visibility, in either direction, clears its copy flag, so the
			// user must re-enable copying after making the field visible.
			if (config != null)
            {
                config.IsCopy = false;
            }
		}
        #endregion

        #region 检测界面设置

        /// <summary>
        /// 加载检测界面设置
        /// </summary>
        protected virtual void LoadStationSettings()
        {
            #region 业务类型
            // The business-type display is on unless the key is "0"; as a side effect, its setter
            // may force the toolbar flag on.
            BusinessTypeVisibility = INIFile.ReadINIValue(StationConfigFilePath, "Common", "BusinessTypeVisibility") != "0";
            GlobalConfigBusinessType = INIFile.ReadINIValue(StationConfigFilePath, "Common", "GlobalConfigBusinessType") != "0";
            #endregion

            // Station-level adjust-type selection is off unless the key is exactly "1".
            EnableSettingAdjustTypeAtStation = INIFile.ReadINIValue(StationConfigFilePath, "Common", "EnableSettingAdjustTypeAtStation") == "1";

            IsCalPlaceDisplayOnToolbar = INIFile.ReadINIValue(StationConfigFilePath, "Common", "IsCalPlaceDisplayOnToolbar") == "1";
            IsPerformAdjustment = false;
			string isPerformAdjustment = INIFile.ReadINIValue(StationConfigFilePath, "Common", "IsPerformAdjustment");
			if (isPerformAdjustment.Equals("1")) IsPerformAdjustment = true;
            // The domain hook runs after the common keys and before the toolbar flags, so an
            // override can read the values loaded above.
            GetDomainStationSetting();

            // Runs after the two setters that force toolbar flags on, so the stored toolbar values
            // decide the final state.
            LoadWindowCommandSettings();
            // Reads the per-user auditor map from the same station config file.
            LoadAuditor();
        }
        /// <summary>
        /// 保存检测界面设置
        /// </summary>
        /// <returns>保存是否成功</returns>
        protected virtual bool SaveStationSettings()
        {
            try
            {
                #region 业务类型
                INIFile.WriteINIValue(StationConfigFilePath, "Common", "BusinessTypeVisibility", BusinessTypeVisibility ? "1" : "0");
                INIFile.WriteINIValue(StationConfigFilePath, "Common", "GlobalConfigBusinessType", GlobalConfigBusinessType ? "1" : "0");
                #endregion

                INIFile.WriteINIValue(StationConfigFilePath, "Common", "IsPerformAdjustment", IsPerformAdjustment ? "1" : "0");
                INIFile.WriteINIValue(StationConfigFilePath, "Common", "EnableSettingAdjustTypeAtStation", EnableSettingAdjustTypeAtStation ? "1" : "0");
                // WorkMediumVisibility is saved here; LoadStationSettings does not read it in this
                // class.
                INIFile.WriteINIValue(StationConfigFilePath, "Common", "WorkMediumVisibility", WorkMediumVisibility ? "1" : "0");
                INIFile.WriteINIValue(StationConfigFilePath, "Common", "QueryDUTByDUTModule", QueryDUTByDUTModule ? "1" : "0");

                INIFile.WriteINIValue(StationConfigFilePath, "Common", "IsCalPlaceDisplayOnToolbar", IsCalPlaceDisplayOnToolbar ? "1" : "0");

                // The same domain hook that LoadStationSettings calls runs here as well, after the
                // common keys are written.
                GetDomainStationSetting();

                SaveWindowCommandSettings();
                // Passing the current Auditor updates only the logged-in user's entry; other
                // users' entries loaded earlier are rewritten unchanged.
                SaveAuditor(Auditor);
                
                return true;
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
                return false;
            }
        }

        /// <summary>
        /// 加载工具栏设置
        /// </summary>
        public void LoadWindowCommandSettings()
        {
            // A missing key shows each toolbar item; only "0" hides it.
            IsShowCalDate = INIFile.ReadINIValue(StationConfigFilePath, "Common", "IsShowCalDate") != "0";
            IsShowVerifier = INIFile.ReadINIValue(StationConfigFilePath, "Common", "IsShowVerifier") != "0";
            IsShowAuditor = INIFile.ReadINIValue(StationConfigFilePath, "Common", "IsShowAuditor") != "0";
            IsShowBusinessType = INIFile.ReadINIValue(StationConfigFilePath, "Common", "IsShowBusinessType") != "0";
            IsShowBizType = INIFile.ReadINIValue(StationConfigFilePath, "Common", "IsShowBizType") != "0";
            IsShowWindowCommandEnvironmentInfo = INIFile.ReadINIValue(StationConfigFilePath, "Common", "IsShowWindowCommandEnvironmentInfo") != "0";
            IsShowWindowCommandWorkMedium = INIFile.ReadINIValue(StationConfigFilePath, "Common", "IsShowWindowCommandWorkMedium") != "0";
            IsShowWindowCommandCalPlace = INIFile.ReadINIValue(StationConfigFilePath, "Common", "IsShowWindowCommandCalPlace") != "0";
        }
        /// <summary>
        /// 保存工具栏的配置
        /// </summary>
        public void SaveWindowCommandSettings()
        {
            // Writes the same eight keys that LoadWindowCommandSettings reads.
            INIFile.WriteINIValue(StationConfigFilePath, "Common", "IsShowCalDate", IsShowCalDate ? "1" : "0");
            INIFile.WriteINIValue(StationConfigFilePath, "Common", "IsShowVerifier", IsShowVerifier ? "1" : "0");
            INIFile.WriteINIValue(StationConfigFilePath, "Common", "IsShowAuditor", IsShowAuditor ? "1" : "0");
            INIFile.WriteINIValue(StationConfigFilePath, "Common", "IsShowBusinessType", IsShowBusinessType ? "1" : "0");
            INIFile.WriteINIValue(StationConfigFilePath, "Common", "IsShowBizType", IsShowBizType ? "1" : "0");
            INIFile.WriteINIValue(StationConfigFilePath, "Common", "IsShowWindowCommandEnvironmentInfo", IsShowWindowCommandEnvironmentInfo ? "1" : "0");
            INIFile.WriteINIValue(StationConfigFilePath, "Common", "IsShowWindowCommandWorkMedium", IsShowWindowCommandWorkMedium ? "1" : "0");
            INIFile.WriteINIValue(StationConfigFilePath, "Common", "IsShowWindowCommandCalPlace", IsShowWindowCommandCalPlace ? "1" : "0");
        }

        /// <summary>
        /// 加载操作人
        /// </summary>
        public void LoadAuditor()
        {
            // The dictionary is reused across calls and cleared, so entries from an earlier load
            // do not survive.
            if (Auditors == null)
            {
                Auditors = new Dictionary<string, string>();
            }
            else
            {
                Auditors.Clear();
            }
            // With no stored entry for the current user, Auditor ends up empty.
            Auditor = string.Empty;

            //加载操作人
            string auditorsStr = INIFile.ReadINIValue(StationConfigFilePath, "Common", "Auditor");
            if (!string.IsNullOrEmpty(auditorsStr))
            {
                // The stored format is "name-value" pairs joined with "|".
                string[] auditorDicItmes = auditorsStr.Split(new char[] { '|' });
                if (auditorDicItmes != null && auditorDicItmes.Length > 0)
                {
                    foreach (string auditorDicItmeStr in auditorDicItmes)
                    {
                        string[] auditorValues = auditorDicItmeStr.Split(new char[] { '-' });
                        // Only pairs that split into exactly two parts are kept, and the first
                        // occurrence of a name wins. "A-B|C-D" loads A→B and C→D, while "A-B-C"
                        // splits into three parts and is skipped.
                        if (auditorValues != null && auditorValues.Length == 2 && !Auditors.ContainsKey(auditorValues[0]))
                        {
                            Auditors.Add(auditorValues[0], auditorValues[1]);
                        }
                    }

                    // The entry is matched on the logged-in user's FullName.
                    if (Auditors.ContainsKey(GlobalParam.Instance.LoginUser.FullName))
                    {
                        Auditor = Auditors[GlobalParam.Instance.LoginUser.FullName];
                    }
                }
            }
        }

        /// <summary>
        /// 保存操作人
        /// </summary>
        /// <param name="auditor">操作人</param>
        public void SaveAuditor(string auditor)
        {
            // SaveAuditor may run before LoadAuditor, so the map is created on demand.
            if (Auditors == null)
            {
                Auditors = new Dictionary<string, string>();
            }

            Auditor = auditor;

            // Overwrites the current user's entry or adds one; other users' entries stay.
            if (Auditors.ContainsKey(GlobalParam.Instance.LoginUser.FullName))
            {
                Auditors[GlobalParam.Instance.LoginUser.FullName] = Auditor;
            }
            else
            {
                Auditors.Add(GlobalParam.Instance.LoginUser.FullName, Auditor);
            }

            // The whole map is written back in one string. With {A:B} loaded and user C saving D,
            // the value becomes "A-B|C-D".
            INIFile.WriteINIValue(StationConfigFilePath, "Common", "Auditor", string.Join("|", Auditors.Select(t => t.Key + "-" + t.Value)));
        }
        #endregion

        #region 使用的量值标准设置

        /// <summary>
        /// 加载使用的量值标准
        /// </summary>
        private void InitTestSolutionMeasureStandar()
        {
            // A fresh list is built, so items removed from the solution since the last load do not
            // linger.
            ObservableCollection<MeasurementStandardInfo> measurementStandarInfoList = new ObservableCollection<MeasurementStandardInfo>();
            if (CurrentCalibrationSolution.UsingMeasurementStandardInfos != null)
            {
                foreach (string measuremStaID in CurrentCalibrationSolution.UsingMeasurementStandardInfos)
                {
                    // IDs that no longer resolve to a standard are skipped.
                    MeasurementStandardInfo measurementStandarInfo = MeasurementStandarDAO.GetMeasurementStandarInfoByID(measuremStaID);
                    if (measurementStandarInfo != null)
                    {
                        // A standard is kept only when its UUTTypeID contains the configuration's
                        // UUT type id in string form; standards for other types are left out.
                        if (measurementStandarInfo.UUTTypeID.Contains(TestConfiguration.UUTType.UUTTypeID.ToString()))
                        {
                            measurementStandarInfoList.Add(measurementStandarInfo);
                        }
                    }
                }
            }

            // Sequence numbers are assigned before the list is published to the view.
            SequencingService.SetCollectionSequence<MeasurementStandardInfo>(measurementStandarInfoList);
            TestSolutionMStandarInfoList = measurementStandarInfoList;
        }

        /// <summary>
        /// 新建量值标准信息命令
        /// </summary>
        public void AddMeasurementStandar()
        {
            try
            {
                // The management dialog opens in list mode, pre-filled with the current list and
                // restricted to this UUT type.
                MeasurementStandardManagementViewModel viewModel = new MeasurementStandardManagementViewModel(TestSolutionMStandarInfoList) 
                { 
                    IsListMode = true, 
                    UUTTypeID = TestConfiguration.UUTType.UUTTypeID.ToString(),
                    Title = LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_MEASUREMENT_STANDARD_USED")
                };

                bool? result = _uiVisualizer.ShowDialog("MeasurementStandarManagementView", viewModel, MyViewWindow);
                if (result.HasValue && result.Value)
                {
                    // On OK, the selected items replace the whole list rather than being merged.
                    ObservableCollection<MeasurementStandardInfo> newMeasurementStandardInfos = viewModel.GetSelectedItems();

                    SequencingService.SetCollectionSequence<MeasurementStandardInfo>(newMeasurementStandardInfos);
                    TestSolutionMStandarInfoList = newMeasurementStandardInfos;
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// 编辑量值标准信息命令
        /// </summary>
        public void EditMeasurementStandar()
        {
            try
            {
                // The command's can-execute check can be bypassed, for example by the double-click
                // path, so the null check is repeated here.
                if (SelectedMStandarInfo == null) return;

                NewMeasurementStandardViewModel viewModel = new NewMeasurementStandardViewModel(SelectedMStandarInfo);
                // Changes are written to the database by the edit view model itself; this method
                // only refreshes the local list.
                viewModel.SaveChangedToDB = true;
                bool? result = _uiVisualizer.ShowDialog("MeasurementStandarEditView", viewModel, MyViewWindow);
                if (result.HasValue && result.Value)
                {
                    // Refreshing either adds the edited item or copies its IsSelect onto the
                    // existing entry with the same ID.
                    RefreshMeasurementStandar();
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// 删除量值标准信息命令
        /// </summary>
        public void DeleteMeasurementStandar()
        {
            try
            {
                if (SelectedMStandarInfo == null) return;

                // Deletion needs a Yes answer to the confirmation.
                if (ACalMessageBox.ShowResxQuestion("LANG_MESSAGE_INFORMATION", "LANG_MODULE_UUT_DELETEMESSAGE") == MessageBoxResult.Yes)
                {
                    // Only the list entry is removed; the standard itself stays in the database.
                    if (TestSolutionMStandarInfoList.Remove(SelectedMStandarInfo))
                    {
                        RefreshMeasurementStandar();
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// 双击编辑量值标准信息命令
        /// </summary>
        public void DoubleEditMeasurementStandar()
        {
            EditMeasurementStandar();
        }

        /// <summary>
        /// 刷新量值标准信息
        /// </summary>
        private void RefreshMeasurementStandar()
        {
            // With no selection, only the resequencing below runs.
            if (SelectedMStandarInfo != null)
            {
                if (TestSolutionMStandarInfoList == null)
                {
                    // A null list is replaced by one holding just the selected standard.
                    TestSolutionMStandarInfoList = new ObservableCollection<MeasurementStandardInfo>() { SelectedMStandarInfo };
                }
                else
                {
                    // Matching is by ID, so an edited copy of a standard already in the list does
                    // not become a duplicate.
                    if (!TestSolutionMStandarInfoList.Any(t => t.ID == SelectedMStandarInfo.ID))
                    {
                        TestSolutionMStandarInfoList.Add(SelectedMStandarInfo);
                    }
                    else
                    {
                        // For an existing ID, only IsSelect is copied; the list keeps its original
                        // object.
                        TestSolutionMStandarInfoList.Where(t => t.ID == SelectedMStandarInfo.ID).FirstOrDefault().IsSelect = SelectedMStandarInfo.IsSelect;
                    }
                }
            }

            // Resequencing is skipped for a null or empty list.
            if (TestSolutionMStandarInfoList != null && TestSolutionMStandarInfoList.Count > 0)
            {
                SequencingService.SetCollectionSequence<MeasurementStandardInfo>(TestSolutionMStandarInfoList);
            }
        }
        #endregion

        #region 指定参比设置

        /// <summary>
        /// 加载指定参比设置
        /// </summary>
        private void InitTestSolutionUsingReference()
        {
            // Only solutions of the Pressure type use reference groups below.
            IsPressureTestSolution = CurrentCalibrationSolution.SolutionType == TestSolutionType.Pressure.ID;
            SettingWorkMediumBeforeCal = CurrentCalibrationSolution.SettingWorkMediumBeforeCal;
            // Assigning true here already calls SpecifiedReferencesConfig once, before the
            // reference lists are loaded.
            IsUsingSpecifiedReferences = CurrentCalibrationSolution.IsUsingSpecifiedReferences;
            IsAddInnerModuleInfo = CurrentCalibrationSolution.IsAddInnerModuleInfo;

            if (IsUsingSpecifiedReferences)
            {
                // Reloads the reference configuration to get the list of referenced device IDs.
                List<string> usingLabDeviceIDs = CurrentCalibrationSolution.LoadReferenceConfig();
                // The chained assignment gives the solution and this view model the same
                // collection.
                CurrentCalibrationSolution.UsingReferences = UsingReferences = LabDeviceDAO.GetConfigurableDevices(usingLabDeviceIDs);
                if (IsPressureTestSolution)
                {
                    // The group collection is shared with the solution in the same way.
                    UsingReferenceGroups = CurrentCalibrationSolution.UsingReferenceGroups;

                    //为了兼容之前的参比，唯余压力检定方案需要配置参比组，但是第一次进入参比设置窗口，没有参比组存在
                    //为了方便用户操作，把当前指定参比组合成一个参比组放入UsingReferenceGroups
                    if (UsingReferenceGroups.All(t => !t.IsDefaultGroup))
                    {
                        // Solutions saved before groups existed have no default group, so one is
                        // built from the current reference IDs.
                        UsingPressureReferenceGroup setGroup = UsingPressureReferenceGroup.CreateDefaultGroup();

                        setGroup.MeasurementReferenceDeviceID = MeasurementReferenceDeviceID;
                        setGroup.UsingReferenceIDs = new ObservableCollection<string>(usingLabDeviceIDs);

                        UsingReferenceGroups.Add(setGroup);
                    }
                }

                // Runs again now that both reference collections are loaded, so the child view
                // model is built from real data.
                SpecifiedReferencesConfig();

            }
        }

        /// <summary>
        /// 指定参比配置
        /// </summary>
        private void SpecifiedReferencesConfig()
        {
            // At least one default group always exists after this step.
            if (UsingReferenceGroups == null || UsingReferenceGroups.Count == 0)
                UsingReferenceGroups = new ObservableCollection<UsingPressureReferenceGroup>() { UsingPressureReferenceGroup.CreateDefaultGroup() };

            // A null reference list becomes empty so the child view models never get null.
            if (UsingReferences == null)
                UsingReferences = new ObservableCollection<ConfigurableDevice>();

            // Group mode and device-list mode use different child view models, and only the
            // matching one is rebuilt.
            if (IsUsingRefrenceGroup)
            {
                TestSolutionUsingLabDeviceGroupViewModel = new TesSolutionUsingRefrenceGroupViewModel(UsingReferenceGroups, UsingReferences);
            }
            else
            {
                TesSolutionLabDeviceViewModel = new TesSolutionLabDeviceViewModel(UsingReferences, TestSolutionType.Electrical.ID);
            }

            // Every call clears the measurement reference.
            MeasurementReferenceDeviceID = "";
        }

        /// <summary>
        /// 保存检测方案
        /// </summary>
        private bool SaveTestSolutionConfig()
        {
            try
            {

                // Station data, layout and reference settings are copied onto the subscribed
                // solution object before it is serialized. A null CurrentCalibrationSolution
                // throws here, and the catch turns that into false.
                CurrentCalibrationSolution.WorkMedium = this.WorkMedium;
                CurrentCalibrationSolution.StationNumber = StationNumber;
                CurrentCalibrationSolution.PressureStationInfomation = PressureStationInfomation;
                // Process-type solutions also get the same station collection as their process
                // station information.
                if (CurrentCalibrationSolution.SolutionType == TestSolutionType.Process.ID)
                    CurrentCalibrationSolution.ProcessStationInfomation = PressureStationInfomation;
                CurrentCalibrationSolution.StationLayoutMethod = StationLayoutMethod;
                CurrentCalibrationSolution.IsUsingSpecifiedReferences = IsUsingSpecifiedReferences;
                CurrentCalibrationSolution.IsAddInnerModuleInfo = IsAddInnerModuleInfo;
                CurrentCalibrationSolution.UsingReferences = UsingReferences;
                CurrentCalibrationSolution.UsingReferenceGroups = UsingReferenceGroups;
                CurrentCalibrationSolution.MeasurementReferenceDeviceID = MeasurementReferenceDeviceID;
                // With specified references off, the work-medium-before-calibration flag is forced
                // false both here and on the solution.
                if (CurrentCalibrationSolution.IsUsingSpecifiedReferences)
                    CurrentCalibrationSolution.SettingWorkMediumBeforeCal = SettingWorkMediumBeforeCal;
                else
                {
                    SettingWorkMediumBeforeCal = false;
                    CurrentCalibrationSolution.SettingWorkMediumBeforeCal = false;
                }

                #region 量值标准
                // The ID list is rebuilt from scratch in list order, so removed standards drop
                // out.
                CurrentCalibrationSolution.UsingMeasurementStandardInfos = new List<string>();
                if (TestSolutionMStandarInfoList != null)
                {
                    foreach (MeasurementStandardInfo standarInfo in TestSolutionMStandarInfoList)
                    {
                        CurrentCalibrationSolution.UsingMeasurementStandardInfos.Add(standarInfo.ID);
                    }
                }
                #endregion

                // The reference XML is regenerated from the fields copied above.
                CurrentCalibrationSolution.ReferenceConfigXML = CurrentCalibrationSolution.BuildReferenceConfigXML();

                #region  通讯配置
                // The cached recognizer device is set only after RecognizerCommConfig has looked
                // it up, and Cancel clears it again. Without it, no communication settings are
                // copied.
                if (autoReaderDevice != null)
                {
                    CurrentCalibrationSolution.LoadConfig(TestConfigurationGlobal.AllConfigurableDeviceList);

                    CurrentCalibrationSolution.TestSolution.NonVirtualDeviceList.ForEach(t =>
                    {
                        // Devices are matched by ID, and only the current communication config is
                        // copied.
                        if (t.ID == autoReaderDevice.ID)
                            t.CurrentCommunicationConfig = autoReaderDevice.CurrentCommunicationConfig;
                    });

                    CurrentCalibrationSolution.SolutionDeviceConfigXML = CurrentCalibrationSolution.BuildConfigXML();
                }
                #endregion  通讯配置


                // The device XML is rebuilt in both cases, so it always reflects the solution's
                // current device list.
                CurrentCalibrationSolution.SolutionDeviceConfigXML = CurrentCalibrationSolution.BuildConfigXML();


                // The subscription record is what gets saved; without one, nothing reaches the
                // database but the method still returns true.
                TestSolutionSubScription subScription = TestSolutionSubScriptionDAO.GetTestSolutionSubScription(CurrentCalibrationSolution.SubScriptionID);
                if (subScription != null)
                {
                    subScription.ReferenceConfigXML = CurrentCalibrationSolution.ReferenceConfigXML;
                    // The subscription's device XML is replaced only when recognizer communication
                    // settings were touched.
                    if (autoReaderDevice != null)
                    {
                        subScription.SolutionDeviceConfigXML = CurrentCalibrationSolution.SolutionDeviceConfigXML;
                    }
                    subScription.UpdateDate = DateTime.Now;
                    subScription.Operator = string.Empty;
                    IApp app = Application.Current as IApp;
                    // The operator is taken from the running application's login user.
                    subScription.Operator = app.LoginUser;
                }

                if (subScription != null)
                {
                    TestSolutionSubScriptionDAO.Save(subScription);
                }

                return true;
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
                return false;
            }
        }
        #endregion

        #region 计量设置

        /// <summary>
        /// 初始化计量参数设置
        /// </summary>
        protected virtual void InitCalProfile()
        {
            // Lists come first because WorkMedium and BusinessType below are chosen from them.
            WorkMediumList = WorkMediumHelper.GetAllGaugeData();

            BusinessTypeList = BusinessType.GetAllTypes();
            // One customization entry per business type, all at default values until
            // InitCustomBusinessConfigurations reads the file.
            CustomizedBusinessConfigurationList = new ObservableCollection<CustomizedBusinessConfiguration>(BusinessTypeList.Select(p => new CustomizedBusinessConfiguration { BusinessType = p }));
            CalPlaceList = SystemDictionaryDAO.GetSystemDictionaryValues(DictionaryCategory.CalPlace.TypeName);
            // When the dictionary has no places, the legacy string setting is used once and copied
            // into the dictionary.
            if((CalPlaceList == null || CalPlaceList.Count <= 0) && !string.IsNullOrEmpty(GlobalParam.Instance.CalPlaceListString))
            {
                ObservableCollection<string> CalPlaceListTemp = new ObservableCollection<string>(GlobalParam.Instance.CalPlaceListString.Replace("\r", "").Split('\n'));
                if (CalPlaceListTemp != null && CalPlaceListTemp.Count > 0 )
                {
                    // Lines are trimmed and duplicates removed. "P1\r\n P2 \r\nP1" becomes P1 and
                    // P2.
                    CalPlaceList = new ObservableCollection<string>(CalPlaceListTemp.Select(t => t.Trim()).Distinct().ToList());

                    SystemDictionaryDAO.BatchAdd((CalPlaceList).ToList(), DictionaryCategory.CalPlace.TypeName);
                }
            }

            IsShowCalPlace = GlobalParam.Instance.ProfileParameterDisplay.IsShowCalPlace;

            // Dereferences TestConfiguration.Configuration, which must be set.
            if (TestConfiguration.Configuration.StandardType == IndustryStandardType.JJG)
            {
                BizTypeVisibility = BusinessTypeList?.Count > 1 ? Visibility.Visible : Visibility.Collapsed;
            }
            else
            {
                BizTypeVisibility = Visibility.Collapsed;
            }

            #region 初始化基本计量配置

            string iniPath = CalibrationConfigFilePath;
            string exercise = string.Empty;

            // Each process key below overrides the current value only when non-empty; booleans are
            // "1" for true, anything else false.
            exercise = INIFile.ReadINIValue(iniPath, "CalibritionProcessParam", "Exercise");
            if (!string.IsNullOrEmpty(exercise)) EnableExercise = exercise == "1" ? true : false;

            exercise = INIFile.ReadINIValue(iniPath, "CalibritionProcessParam", "ExerciseCount");
            if (!string.IsNullOrEmpty(exercise))
            {
                int exerciseCount;
                if (int.TryParse(exercise, out exerciseCount)) ExerciseCount = exerciseCount;
            }

            exercise = INIFile.ReadINIValue(iniPath, "CalibritionProcessParam", "OverPressure");
            if (!string.IsNullOrEmpty(exercise)) IsOverPressure = exercise == "1" ? true : false;

            exercise = INIFile.ReadINIValue(iniPath, "CalibritionProcessParam", "OverPressure2");
            if (!string.IsNullOrEmpty(exercise)) IsOverPressure2 = exercise == "1" ? true : false;

            exercise = INIFile.ReadINIValue(iniPath, "CalibritionProcessParam", "IsSwitchMeasureMode");
            if (!string.IsNullOrEmpty(exercise)) IsSwitchMeasureMode = exercise == "1" ? true : false;

            exercise = INIFile.ReadINIValue(iniPath, "CalibritionProcessParam", "OverDuration");
            if (!string.IsNullOrEmpty(exercise))
            {
                double overDuration = double.NaN;
                // A value that does not convert leaves the current OverDuration.
                if (DataConverter.ICStringToDouble(exercise, out overDuration)) OverDuration = overDuration;
            }

            exercise = INIFile.ReadINIValue(iniPath, "CalibritionProcessParam", "OverDuration2");
            if (!string.IsNullOrEmpty(exercise))
            {
                double overDuration2 = double.NaN;
                if (DataConverter.ICStringToDouble(exercise, out overDuration2)) OverDuration2 = overDuration2;
            }

            exercise = INIFile.ReadINIValue(iniPath, "CalibritionProcessParam", "OverPercent");
            if (!string.IsNullOrEmpty(exercise))
            {
                double overPercent = double.NaN;
                if (DataConverter.ICStringToDouble(exercise, out overPercent)) OverPercent = overPercent;
            }

            exercise = INIFile.ReadINIValue(iniPath, "CalibritionProcessParam", "OverPercent2");
            if (!string.IsNullOrEmpty(exercise))
            {
                double overPercent2 = double.NaN;
                if (DataConverter.ICStringToDouble(exercise, out overPercent2)) OverPercent2 = overPercent2;
            }

            exercise = INIFile.ReadINIValue(iniPath, "CalibritionProcessParam", "IsDefaultDescEqualAsc");
            if (!string.IsNullOrEmpty(exercise)) IsDefaultDescEqualAsc = exercise == "1" ? true : false;
            #endregion

            #region 海拔高度差压力校正

            exercise = INIFile.ReadINIValue(iniPath, "AltitudeCorrection", "IsEnableAltitudeCorrection");
            if (!string.IsNullOrEmpty(exercise)) IsEnableAltitudeCorrection = exercise == "1" ? true : false;

            exercise = INIFile.ReadINIValue(iniPath, "AltitudeCorrection", "IsGasMediume");
            if (!string.IsNullOrEmpty(exercise)) IsGasMediume = exercise == "1" ? true : false;

            exercise = INIFile.ReadINIValue(iniPath, "AltitudeCorrection", "DeltaH");
            if (!string.IsNullOrEmpty(exercise))
            {
                double deltaH = double.NaN;
                if (DataConverter.ICStringToDouble(exercise, out deltaH)) DeltaH = deltaH;
            }

            exercise = INIFile.ReadINIValue(iniPath, "AltitudeCorrection", "GravityAcceleration");
            if (!string.IsNullOrEmpty(exercise))
            {
                double gravityAcceleration = double.NaN;
                if (DataConverter.ICStringToDouble(exercise, out gravityAcceleration)) GravityAcceleration = gravityAcceleration;
            }

            exercise = INIFile.ReadINIValue(iniPath, "AltitudeCorrection", "MediumDensity");
            if (!string.IsNullOrEmpty(exercise))
            {
                double mediumDensity = double.NaN;
                if (DataConverter.ICStringToDouble(exercise, out mediumDensity)) MediumDensity = mediumDensity;
            }

            exercise = INIFile.ReadINIValue(iniPath, "AltitudeCorrection", "RelativeMolecularMass");
            if (!string.IsNullOrEmpty(exercise))
            {
                int relativeMolecularMass;
                if (int.TryParse(exercise, out relativeMolecularMass)) RelativeMolecularMass = relativeMolecularMass;
            }
            #endregion
            #region 业务类型设置

            exercise = INIFile.ReadINIValue(iniPath, "BusinessType", "Type");
            int businessTypeID = 0;
            // A non-zero numeric Type wins. "0", empty or non-numeric falls through to the
            // configuration's BusinessTypeID, then to Verification.
            if (!string.IsNullOrEmpty(exercise) && int.TryParse(exercise, out businessTypeID) && businessTypeID != 0)
                BusinessType = BusinessType.Parse(businessTypeID);
            else if (TestConfiguration.Configuration != null && TestConfiguration.Configuration.BusinessTypeID.HasValue)
                BusinessType = BusinessType.Parse(TestConfiguration.Configuration.BusinessTypeID.Value);
            else
                BusinessType = BusinessType.Verification;
            // A type not offered in this configuration's list is replaced by the first offered
            // type.
            if (BusinessTypeList?.Contains(BusinessType) == false)
            {
                BusinessType = BusinessTypeList.FirstOrDefault();
            }

            // A work medium stored in the configuration beats the first entry of the medium list.
            if (string.IsNullOrEmpty(TestConfiguration.WorkMedium))
                WorkMedium = WorkMediumList.FirstOrDefault();
            else
                WorkMedium = TestConfiguration.WorkMedium;
            #endregion

            #region 环境信息
            // The calibration place comes from the shared CalibrationConfig.ini, not from the
            // profile file.
            CalPlace = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "CalibrationConfig.ini", "Environment", "CalPlace");
            if (CalPlace == null)
            {
                // The logged-in verifier's default laboratory supplies the place when the INI read
                // gives null.
                CalibrationLabInfo laboratoryInfo = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);
                if (laboratoryInfo != null)
                    CalPlace = laboratoryInfo.CalPlace;
            }

            // An empty value means false; any other value except "0" means true.
            string isEnviromentUsingRange = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "CalibrationConfig.ini", "Environment", "IsEnviromentUsingRange");
            if (string.IsNullOrEmpty(isEnviromentUsingRange))
                IsEnviromentUsingRange = false;
            else
                IsEnviromentUsingRange = isEnviromentUsingRange != "0";
            #endregion

            #region 环境设备超限报警配置

            // Each alarm bound below returns to its default when the key is missing, but keeps its
            // current value when present and unconvertible.
            exercise = INIFile.ReadINIValue(iniPath, "EnvironmentOverRangeAlarm", "IsEnableEnvironmentInfoOverRangeAlarm");
            if (!string.IsNullOrEmpty(exercise)) IsEnableEnvironmentInfoOverRangeAlarm = exercise == "1" ? true : false;

            exercise = INIFile.ReadINIValue(iniPath, "EnvironmentOverRangeAlarm", "AtmosphereAlarmLower");
            if (!string.IsNullOrEmpty(exercise))
            {
                double alarmLower = double.NaN;
                if (DataConverter.ICStringToDouble(exercise, out alarmLower)) AtmosphereAlarmLower = alarmLower;
            }
            else
            {
                AtmosphereAlarmLower = 50.0;
            }

            exercise = INIFile.ReadINIValue(iniPath, "EnvironmentOverRangeAlarm", "AtmosphereAlarmUpper");
            if (!string.IsNullOrEmpty(exercise))
            {
                double alarmUpper = double.NaN;
                if (DataConverter.ICStringToDouble(exercise, out alarmUpper)) AtmosphereAlarmUpper = alarmUpper;
            }
            else
            {
                AtmosphereAlarmUpper = 110.0;
            }

            exercise = INIFile.ReadINIValue(iniPath, "EnvironmentOverRangeAlarm", "HumidityAlarmLower");
            if (!string.IsNullOrEmpty(exercise))
            {
                double alarmLower = double.NaN;
                if (DataConverter.ICStringToDouble(exercise, out alarmLower)) HumidityAlarmLower = alarmLower;
            }
            else
            {
                HumidityAlarmLower = 0.0;
            }

            exercise = INIFile.ReadINIValue(iniPath, "EnvironmentOverRangeAlarm", "HumidityAlarmUpper");
            if (!string.IsNullOrEmpty(exercise))
            {
                double alarmUpper = double.NaN;
                if (DataConverter.ICStringToDouble(exercise, out alarmUpper)) HumidityAlarmUpper = alarmUpper;
            }
            else
            {
                HumidityAlarmUpper = 85.0;
            }

            exercise = INIFile.ReadINIValue(iniPath, "EnvironmentOverRangeAlarm", "TemperatureAlarmLower");
            if (!string.IsNullOrEmpty(exercise))
            {
                double alarmLower = double.NaN;
                if (DataConverter.ICStringToDouble(exercise, out alarmLower)) TemperatureAlarmLower = alarmLower;
            }
            else
            {
                TemperatureAlarmLower = 19.0;
            }

            exercise = INIFile.ReadINIValue(iniPath, "EnvironmentOverRangeAlarm", "TemperatureAlarmUpper");
            if (!string.IsNullOrEmpty(exercise))
            {
                double alarmUpper = double.NaN;
                if (DataConverter.ICStringToDouble(exercise, out alarmUpper)) TemperatureAlarmUpper = alarmUpper;
            }
            else
            {
                TemperatureAlarmUpper = 21.0;
            }
            #endregion
        }

        /// <summary>
        /// 创建基本系数海拔高度差压力校正
        /// </summary>
        public virtual void NewAltitudeDifferenceCorrection()
        {
            // The dialog is seeded with all six altitude values.
            AltitudeDifferenceCorrectionViewModel viewModel = new AltitudeDifferenceCorrectionViewModel(IsEnableAltitudeCorrection, DeltaH, GravityAcceleration, MediumDensity, RelativeMolecularMass, IsGasMediume, true);
            bool? result = this._uiVisualizer.ShowDialog("Cal2UI_SoftwareBusiness_AltitudeDifferenceCorrectionView", viewModel, MyViewWindow);
            // Values are copied back only on OK; cancelling keeps the previous settings.
            if (result.HasValue && result.Value)
            {
                IsEnableAltitudeCorrection = viewModel.IsEnableAltitudeCorrection;
                DeltaH = viewModel.DeltaH;
                GravityAcceleration = viewModel.GravityAcceleration;
                RelativeMolecularMass = viewModel.RelativeMolecularMass;
                IsGasMediume = viewModel.IsGasMediume;
                MediumDensity = viewModel.MediumDensity;
            }
        }

        /// <summary>
        /// 环境设备超限报警配置
        /// </summary>
        public virtual void EnvironmentDeviceAlarmSetting()
        {
            EnvironmentDeviceAlarmSettingViewModel viewModel = new EnvironmentDeviceAlarmSettingViewModel(
                IsEnableEnvironmentInfoOverRangeAlarm,
                AtmosphereAlarmLower,
                AtmosphereAlarmUpper,
                HumidityAlarmLower,
                HumidityAlarmUpper,
                TemperatureAlarmLower,
                TemperatureAlarmUpper);

            // Unlike most dialogs here, no owner window is passed.
            bool? result = this._uiVisualizer.ShowDialog("Cal2UI_SoftwareBusiness_EnvironmentDeviceAlarmSettingView", viewModel);
            // All seven alarm values are copied back only when the dialog returns true.
            if (result.HasValue && result.Value)
            {
                IsEnableEnvironmentInfoOverRangeAlarm = viewModel.IsEnableEnvironmentInfoOverRangeAlarm;

                AtmosphereAlarmLower = viewModel.AtmosphereAlarmLower;
                AtmosphereAlarmUpper = viewModel.AtmosphereAlarmUpper;

                HumidityAlarmLower = viewModel.HumidityAlarmLower;
                HumidityAlarmUpper = viewModel.HumidityAlarmUpper;

                TemperatureAlarmLower = viewModel.TemperatureAlarmLower;
                TemperatureAlarmUpper = viewModel.TemperatureAlarmUpper;
            }
        }


        /// <summary>
        /// 统一的参考设备稳定配置，多系统适用，包括压力检定，温度检定，电工系统等等。名称与压力系统有部分一致，请注意
        /// </summary>
        private void ReferenceStableConfig()
        {
            // The dialog is seeded with the six stability values and returns them edited.
            StableConditionConfigViewModel viewModel = new StableConditionConfigViewModel(this.StabilityParameter,
                this.AllowDeviationParameter, this.IsEnableNegativeAllowDeviationParameter, this.NegativeAllowDeviationParameter, this.LimitDataSize, this.LimitCollectionTime);
            bool? result = this._uiVisualizer.ShowDialog("Cal2UIPressureProfileStableConditionConfigView", viewModel);
            // On OK all six values are copied back; nothing is saved until SaveCalProfile.
            if (result.HasValue && result.Value)
            {
                this.StabilityParameter = viewModel.StabilityParameter;
                this.AllowDeviationParameter = viewModel.AllowDeviationParameter;
                this.LimitDataSize = viewModel.LimitDataSize;
                this.LimitCollectionTime = viewModel.LimitCollectionTime;
                this.IsEnableNegativeAllowDeviationParameter = viewModel.IsEnableNegativeAllowDeviationParameter;
                this.NegativeAllowDeviationParameter = viewModel.NegativeAllowDeviationParameter;
            }
        }

        #region 业务类型

        /// <summary>
        /// 业务类型选中命令
        /// </summary>
        /// <param name="param"></param>
        private void OnBusinessTypeChecked(object param)
        {
            // Non-BusinessType parameters leave the selection unchanged.
            if (param is BusinessType)
            {
                BusinessType = (BusinessType)param;
            }
        }

        /// <summary>
        /// 判断是否存在有智能识别的实现接口
        /// </summary>
        /// <returns></returns>
        protected bool IsIntelligentReaderExist()
        {
            // Returns false when no recognizer device exists. CreateCommInstance is called only
            // when a device is found, and the result is true only when its communication instance
            // implements IIntelligentReader.
            ConfigurableDevice intelligentReader = TestSolutionAuthorityHelper.GetFirstInterfaceDevice(TestConfiguration.TestSolution, typeof(IInstrumentRecognizer));
            return intelligentReader != null
                 && intelligentReader.CreateCommInstance()
                 && intelligentReader.CommInstance is IIntelligentReader;
        }

        /// <summary>
        /// 初始化用户自定义业务流程控制
        /// </summary>
        /// <param name="iniFileFullPath">携带完整路径的INI文件名称</param>
        /// <param name="isTapping">默认是否轻击</param>
        protected void InitCustomBusinessConfigurations(string iniFileFullPath,bool isTapping)
        {
            // Only Verification, Calibration and Test have INI keys; other types keep their
            // defaults.
            foreach (CustomizedBusinessConfiguration customizedBusiness in CustomizedBusinessConfigurationList)
            {
                string fieldKey = string.Empty;
                if (customizedBusiness.BusinessType == DomainModel.TestConfiguration.BusinessType.Verification)
                {
                    // The key strings, including their exact spelling, must match those in
                    // SaveCustomBusinessConfigurations.
                    fieldKey = "VerificationCustomConfg";
                }
                else if (customizedBusiness.BusinessType == DomainModel.TestConfiguration.BusinessType.Calibration)
                {
                    fieldKey = "CalibrationCustomConfig";
                }
                else if (customizedBusiness.BusinessType == DomainModel.TestConfiguration.BusinessType.Test)
                {
                    fieldKey = "TestCustomConfig";
                }
                if (string.IsNullOrEmpty(fieldKey))
                    continue;

                // Every entry is loaded from the BusinessType section of the given file.
                string statesStr = INIFile.ReadINIValue(iniFileFullPath, "BusinessType", fieldKey);
                LoadCustomizedBusinessConfiguration(statesStr, customizedBusiness, isTapping);
            }
        }

        /// <summary>
        /// 保存用户自定义业务流程控制
        /// </summary>
        /// <param name="iniFileFullPath">携带完整路径的INI文件名称</param>
        protected void SaveCustomBusinessConfigurations(string iniFileFullPath)
        {
            foreach (CustomizedBusinessConfiguration customizedBusiness in CustomizedBusinessConfigurationList)
            {
                // Stored as "tapping;skip". IsTapping true with IsSkipStepDownTest false gives
                // "1;0".
                string states = string.Format("{0};{1}", customizedBusiness.IsTapping ? "1" : "0", customizedBusiness.IsSkipStepDownTest ? "1" : "0");
                string fieldKey = string.Empty;
                if (customizedBusiness.BusinessType == DomainModel.TestConfiguration.BusinessType.Verification)
                {
                    fieldKey = "VerificationCustomConfg";
                }
                else if (customizedBusiness.BusinessType == DomainModel.TestConfiguration.BusinessType.Calibration)
                {
                    fieldKey = "CalibrationCustomConfig";
                }
                else if (customizedBusiness.BusinessType == DomainModel.TestConfiguration.BusinessType.Test)
                {
                    fieldKey = "TestCustomConfig";
                }
                if (string.IsNullOrEmpty(fieldKey))
                    continue;

                // Entries without a key were skipped above, so only the three mapped types are
                // written.
                INIFile.WriteINIValue(iniFileFullPath, "BusinessType", fieldKey, states);
            }
        }

        /// <summary>
        /// 使用其他流程配置
        /// </summary>
        /// <param name="statesStr">由配置文件读取的轻击、跳过单降的字段</param>
        /// <param name="customizedBusiness">当前用户自定义业务流程控制对象</param>
        /// <param name="isTapping">默认是否轻击</param>
        private void LoadCustomizedBusinessConfiguration(string statesStr, CustomizedBusinessConfiguration customizedBusiness, bool isTapping)
        {
            if (!string.IsNullOrEmpty(statesStr))
            {

                string[] states = statesStr.Split(';');
                // Only a two-part value is used. "1;0" sets tapping on and skip off, while "1"
                // alone falls back to the defaults.
                if (states.Length == 2)
                {
                    customizedBusiness.IsTapping = states[0] == "1";
                    customizedBusiness.IsSkipStepDownTest = states[1] == "1";
                    return;
                }
            }
            // The defaults come from the caller's isTapping and the current IsDefaultDescEqualAsc,
            // so IsDefaultDescEqualAsc must be loaded first.
            customizedBusiness.IsTapping = isTapping;
            customizedBusiness.IsSkipStepDownTest = IsDefaultDescEqualAsc;
        }

        #endregion

        /// <summary>
        /// 保存计量设置
        /// </summary>
        /// <returns>保存是否成功</returns>
        protected virtual bool SaveCalProfile()
        {
            try
            {
                // Environment values go to the shared CalibrationConfig.ini; the rest go to the
                // profile path.
                INIFile.WriteINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "CalibrationConfig.ini", "Environment", "CalPlace", CalPlace);
                INIFile.WriteINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "CalibrationConfig.ini", "Environment", "IsEnviromentUsingRange", IsEnviromentUsingRange ? "1" : "0");

                string iniPath = CalibrationConfigFilePath;
                INIFile.WriteINIValue(iniPath, "CalibritionProcessParam", "OverPressure", IsOverPressure ? "1" : "0");
                INIFile.WriteINIValue(iniPath, "CalibritionProcessParam", "OverPressure2", IsOverPressure2 ? "1" : "0");
                INIFile.WriteINIValue(iniPath, "CalibritionProcessParam", "IsSwitchMeasureMode", IsSwitchMeasureMode ? "1" : "0");
                INIFile.WriteINIValue(iniPath, "CalibritionProcessParam", "OverDuration", OverDuration.ToString());
                INIFile.WriteINIValue(iniPath, "CalibritionProcessParam", "OverDuration2", OverDuration2.ToString());
                INIFile.WriteINIValue(iniPath, "CalibritionProcessParam", "OverPercent", OverPercent.ToString());
                INIFile.WriteINIValue(iniPath, "CalibritionProcessParam", "OverPercent2", OverPercent2.ToString());
                INIFile.WriteINIValue(iniPath, "CalibritionProcessParam", "Exercise", EnableExercise ? "1" : "0");
                INIFile.WriteINIValue(iniPath, "CalibritionProcessParam", "ExerciseCount", ExerciseCount.ToString());
                INIFile.WriteINIValue(iniPath, "CalibritionProcessParam", "IsDefaultDescEqualAsc", IsDefaultDescEqualAsc ? "1" : "0");
                // Both checks decide which JudgeStable key holds the stability flag.
                if (IsJudgeIntelligentReaderExist && IsIntelligentReaderExist())
                {
                    INIFile.WriteINIValue(iniPath, "JudgeStable", "IsRecognizerReferenceJudgeStable", IsReferenceJudgeStable ? "1" : "0");
                }
                else
                {
                    INIFile.WriteINIValue(iniPath, "JudgeStable", "IsReferenceJudgeStable", IsReferenceJudgeStable ? "1" : "0");
                }
                INIFile.WriteINIValue(iniPath, "JudgeStable", "StabilityParameter", StabilityParameter.ToString());
                INIFile.WriteINIValue(iniPath, "JudgeStable", "AllowDeviationParameter", AllowDeviationParameter.ToString());
                INIFile.WriteINIValue(iniPath, "JudgeStable", "LimitDataSize", LimitDataSize.ToString());
                INIFile.WriteINIValue(iniPath, "JudgeStable", "LimitCollectionTime", LimitCollectionTime.ToString());

                #region 业务类型
                // BusinessType is saved by TypeID, matching the int parsing in InitCalProfile.
                INIFile.WriteINIValue(iniPath, "BusinessType", "Type", BusinessType.TypeID.ToString());
                #endregion

                #region 海拔高度差压力校正

                INIFile.WriteINIValue(iniPath, "AltitudeCorrection", "IsEnableAltitudeCorrection", IsEnableAltitudeCorrection ? "1" : "0");
                INIFile.WriteINIValue(iniPath, "AltitudeCorrection", "IsGasMediume", IsGasMediume ? "1" : "0");
                INIFile.WriteINIValue(iniPath, "AltitudeCorrection", "DeltaH", DeltaH.ToString());
                INIFile.WriteINIValue(iniPath, "AltitudeCorrection", "GravityAcceleration", GravityAcceleration.ToString());
                INIFile.WriteINIValue(iniPath, "AltitudeCorrection", "MediumDensity", MediumDensity.ToString());
                INIFile.WriteINIValue(iniPath, "AltitudeCorrection", "RelativeMolecularMass", RelativeMolecularMass.ToString());

                #endregion

                #region 环境设备超限报警配置

                INIFile.WriteINIValue(iniPath, "EnvironmentOverRangeAlarm", "IsEnableEnvironmentInfoOverRangeAlarm", IsEnableEnvironmentInfoOverRangeAlarm ? "1" : "0");

                INIFile.WriteINIValue(iniPath, "EnvironmentOverRangeAlarm", "AtmosphereAlarmLower", AtmosphereAlarmLower.ToString());
                INIFile.WriteINIValue(iniPath, "EnvironmentOverRangeAlarm", "AtmosphereAlarmUpper", AtmosphereAlarmUpper.ToString());

                INIFile.WriteINIValue(iniPath, "EnvironmentOverRangeAlarm", "HumidityAlarmLower", HumidityAlarmLower.ToString());
                INIFile.WriteINIValue(iniPath, "EnvironmentOverRangeAlarm", "HumidityAlarmUpper", HumidityAlarmUpper.ToString());

                INIFile.WriteINIValue(iniPath, "EnvironmentOverRangeAlarm", "TemperatureAlarmLower", TemperatureAlarmLower.ToString());
                INIFile.WriteINIValue(iniPath, "EnvironmentOverRangeAlarm", "TemperatureAlarmUpper", TemperatureAlarmUpper.ToString());
                #endregion

                // Custom business entries are saved into the same profile file.
                SaveCustomBusinessConfigurations(iniPath);

                return true;
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
                return false;
            }
        }
        #endregion

        #region 智能检定仪器

        /// <summary>
        /// Lazily filled by GetAutoReaderDevice and cleared by Cancel. SaveTestSolutionConfig uses
        /// it to decide whether communication settings are copied.
        /// </summary>
        ConfigurableDevice autoReaderDevice = null;

        /// <summary>
        /// 智能检定仪通讯配置ViewModel
        /// </summary>
        private P24ImageRecognizerCommConfigViewModel customConfigViewModel = null;

        /// <summary>
        /// 获取自动识读仪的配置项
        /// </summary>
        /// <returns></returns>
        private ConfigurableDevice GetAutoReaderDevice()
        {
            // The lookup repeats on each call until a device is found.
            if (autoReaderDevice == null)
                autoReaderDevice = TestSolutionAuthorityHelper.GetFirstInterfaceDevice(TestConfiguration.TestSolution, typeof(IInstrumentRecognizer));

            return autoReaderDevice;
        }

        /// <summary>
        /// 设置智能检定仪的命令方法
        /// </summary>
        private void RecognizerCommConfig()
        {
            ConfigurableDevice recognizerDevice = GetAutoReaderDevice();
            // Without a recognizer device the command does nothing.
            if (recognizerDevice == null) return;

            // The view model is reused, so edits from earlier openings persist until saved.
            if (customConfigViewModel == null)
            {
                customConfigViewModel = new P24ImageRecognizerCommConfigViewModel(recognizerDevice);
            }
            // The dialog's own save button is hidden; saving happens through SaveINTELRConfig
            // during Save.
            customConfigViewModel.IsShowSaveButton = false;
            this._uiVisualizer.ShowDialog("Cal2UI_P24ImageRecognizerCommConfigView", customConfigViewModel);
            // The changed flag is taken from the view model whatever the dialog result was.
            IsRecognizerChanged = customConfigViewModel.IsConfigChanged;
        }

        #region 智能检定仪自定义界面配置

        /// <summary>
        /// 智能检定仪自定义界面配置ViewModel
        /// </summary>
        private IntelligentRecognizerConfigurationViewModel _INTELRConfigViewModel;

        /// <summary>
        /// Stores the last dialog result so saving happens only after an OK.
        /// </summary>
        System.Nullable<bool> _INTELRConfigWindowResult = false;

        /// <summary>
        /// 智能检定仪自定义界面配置
        /// </summary>
        private void OpenINTELRConfigWindow()
        {
            try
            {
                // Created once, so later openings show the unsaved state from before.
                if (_INTELRConfigViewModel == null)
                {
                    _INTELRConfigViewModel = new IntelligentRecognizerConfigurationViewModel(false);
                }
                // Only the result is stored here; saving waits for Save.
                _INTELRConfigWindowResult = this._uiVisualizer.ShowDialog("Cal2UI_SoftwareBusiness_IntelligentRecognizerConfigurationView", _INTELRConfigViewModel);
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// 保存智能检定仪参数设置
        /// </summary>
        private void SaveINTELRConfig()
        {
            // Comm settings are saved only when the comm dialog reported a change.
            if (IsRecognizerChanged)//如果更改了智能检定仪的通讯地址设置则执行更改之后的保存方法
            {
                if (customConfigViewModel != null)
                    customConfigViewModel.SaveConfig();
            }
            // The configuration view model is saved only when its dialog last closed with OK.
            if (this._INTELRConfigWindowResult.HasValue && this._INTELRConfigWindowResult.Value)//取确认按钮时执行更改保存方法
            {
                _INTELRConfigViewModel.Save();
            }
        }

        #endregion
        #endregion

        #region 工站设置
        /// <summary>
        /// 保存工站设置
        /// </summary>
        /// <returns></returns>
        protected virtual bool SaveUUTConfiguration()
        {
            try
            {
                // Persists the cloned UUT configuration, wrapped in a one-item collection.
                return GlobalParamDAO.SaveCalibrationItemsSetting(new ObservableCollection<UUTConfiguration>() { UUTConfiguration });
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
                return false;
            }
        } 
        #endregion

        /// <summary>
        /// 保存之前配置验证
        /// </summary>
        /// <returns></returns>
        public virtual bool ValidateBeforeSave()
        {
            // The base version accepts everything; overrides can block saving.
            return true;
        }

        /// <summary>
        /// 保存所有配置并关闭窗口
        /// </summary>
        private void Save()
        {
            try
            {
                // A failed validation keeps the dialog open without saving anything.
                if (!ValidateBeforeSave())
                {
                    return;
                }

                // These save steps run in a fixed order. Their boolean results do not stop the
                // sequence; only failed validation or an exception does.
                SaveCommomSettings();
                SaveDUTFieldProfile();
                SaveStationSettings();
                SaveTestSolutionConfig();
                SaveCalProfile();
                SaveShortcutKeySettings();

                //新的校准地点加入字典
                string calPlace = CalPlace?.Trim();
                // Only a non-empty, trimmed place is considered.
                if (!string.IsNullOrEmpty(calPlace))
                {
                    // A place missing from the list is added to the dictionary so it is offered
                    // next time.
                    if (CalPlaceList == null || !CalPlaceList.Contains(calPlace))
                    {
                        SystemDictionaryDAO.BatchAdd(new List<string>() { calPlace }, DictionaryCategory.CalPlace.TypeName);
                        IsCalPlaceListChanged = true;
                    }
                }

                // The UUT configuration is saved last, just before the dialog closes.
                SaveUUTConfiguration();
                // A true close result tells the caller the settings were saved.
                RaiseCloseRequest(true);
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
                // Any exception shows a save error and closes with a false result.
                ACalMessageBox.ShowResxError("LANG_COMMON_SAVEFAILED");
                RaiseCloseRequest(false);
            }
        }

        /// <summary>
        /// 取消并关闭窗口
        /// </summary>
        private void Cancel()
        {
            // Clearing the cached device keeps communication settings from being copied on a later
            // save.
            autoReaderDevice = null;
            // Reloading rebuilds the field-config objects from the file, discarding edits made in
            // the dialog.
            LoadDUTFiledSettings();
            // Closes with a false result, so the caller knows nothing was saved.
            RaiseCloseRequest(false);
        }

        #region 多源配置方法
        /// <summary>
        /// 多源配置命令
        /// </summary>
		public IDelegateCommand MulitSourcesConfigCommand { get; private set; }
        /// <summary>
        /// 多源配置方法
        /// </summary>
		public void MulitSourcesConfig()
		{
			// Finds the solution's device configuration for the IMultiSource interface; the dialog
			// opens only if one exists.
			InterfaceDeviceConfigViewModel model = TestConfiguration.TestSolution.SolutionConfigs.Where(t => t.InterfaceInfo.InterfaceID.Equals(typeof(IMultiSource).Name)).FirstOrDefault();

			InterfaceDeviceConfigViewModel viewModel = new InterfaceDeviceConfigViewModel();

			// Station options are an empty entry followed by "1" to N. With StationNumber 3 they
			// are "", "1", "2", "3".
			viewModel.StationNumberList = new ObservableCollection<string>();
			viewModel.StationNumberList.Add("");
			for (int stationCount = 0; stationCount < TestConfiguration.StationNumber; stationCount++)
			{
				viewModel.StationNumberList.Add((stationCount + 1).ToString());
			}

			// The devices are copied into a new collection, so cancelling the dialog leaves the
			// model unchanged.
			if (model != null)
				viewModel.InterfaceSolutionDevices = new ObservableCollection<ConfigurableDevice>(model.InterfaceSolutionDevices);

			if (model != null)
			{
				bool? result = this._uiVisualizer.ShowDialog("Cal2UI_InterfaceDeviceConfigView", viewModel);
				if (result.HasValue && result.Value)
				{
					// The edited device list replaces the model's list only on OK.
					model.InterfaceSolutionDevices = viewModel.InterfaceSolutionDevices;

					//更改仪表对应工位,并保存
					if (TestConfiguration.TestSolution.Operator == null) TestConfiguration.TestSolution.Operator = "";
					TestConfiguration.TestSolution.SaveConfig();
					// The communication settings are copied to both solution objects only after
					// the database save succeeds.
					if (NewTestSolutionDAO.Save(TestConfiguration.TestSolution))
					{
						foreach (var device in model.InterfaceSolutionDevices)
						{
							// Devices are matched by ID, so both the subscribed view and the
							// configuration's solution get the new communication config.
							CurrentCalibrationSolution.TestSolution.NonVirtualDeviceList.ForEach(t =>
							{
								if (t.ID == device.ID)
									t.CurrentCommunicationConfig = device.CurrentCommunicationConfig;
							});

							TestConfiguration.TestSolution.NonVirtualDeviceList.ForEach(t =>
							{
								if (t.ID == device.ID)
									t.CurrentCommunicationConfig = device.CurrentCommunicationConfig;
							});
						}

                        //刷新当前界面
                        if (IsGen2Recognizer)
                            IsRecognizerChanged = true;
                        else
                            IsGeneralStationInfoChanged = true;
					}
				}
			}
		} 
		#endregion
       
       
		#endregion
    }
}
