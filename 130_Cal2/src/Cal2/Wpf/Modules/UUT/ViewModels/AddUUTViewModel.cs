/*
 * Drives the dialog where instruments under test are entered, copied and deleted as rows of
 * UUTList, then checked and saved, confirmed as temporary rows, handed to a user plugin or passed
 * on to calibration. Choosing a type through SelectedUUTType runs SetUUTColumns, which switches
 * the per-type column flags and swaps the accuracy, unit and sensor lists. It also pushes type
 * defaults and a rebuilt calibration profile into every existing row. Add and Copy create rows
 * whose serial numbers come either from the database or from the previous row plus its increment.
 * Save, Confirm, StartCal, SaveAndCal, AddToACal, AddInToCalList and the model tool's BeforeSaving
 * hook each first run DataProcessBeforeSave, which validates the rows, checks uniqueness, stamps
 * them, formats output signal strings, resolves customers and refreshes stale profiles.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Cal2.Core.Extensions;
using Cal2.Core.Services;
using Cal2.Dongles.Client.Interfaces;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.UserPlugin;
using Cal2.UserPlugs.UserPlugsBase;
using Cal2.Wpf.Business;
using Cal2.Wpf.Business.Base.ViewModels;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Modules.BaseData.ViewModels;
using Cal2.Wpf.Modules.UUT.ViewModels.UUTWizard;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.UUT.Entities;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Controls;
using Cal2.Wpf.ModuleBase.Installer;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Util;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.PressureRegulator;
using Cal2.DomainModel.TestConfiguration.ViewModels;

namespace Cal2.Wpf.Modules.UUT.ViewModels {
	using UUT = Cal2.DomainModel.UUT;

	#region AddUUTViewModel

	/// <summary>
	/// View model for the add/clone instrument dialog, exported under the key in the attribute. All
	/// four constructors chain into the one that takes a UUTType. That one builds every command and
	/// lookup list, then selects a type, which in turn fills the columns and per-type lists. The
	/// other constructors only adjust the result afterwards.
	/// </summary>
	[ExportViewModel("Cal2ModuleUUT_AddUUTViewModel")]
	public class AddUUTViewModel : Cal2.Windows.Mvvm.ViewModel {
		#region default value
		/// <summary>
		/// True for the plain add path. The constructor that takes an existing list sets it to
		/// false, and IsAutoAddRow exposes it read-only.
		/// </summary>
		private bool isAutoAddRow = true;
		// 待上位机返回的开关秤序列号列表
		private List<UserPlugsBase.UUTUniqueNumberType> _UniqueNoList = new List<UserPlugsBase.UUTUniqueNumberType>();
		/// <summary>
		/// The plugin constructor sets this to true; it is exposed for binding through
		/// IsDUTInfoSupplement.
		/// </summary>
		private bool _IsDUTInfoSupplement = false;
		/// <summary>
		/// Read by StartCal and SaveAndCal. When false, they start calibration themselves after
		/// raising the close request; when true, they only close the dialog.
		/// </summary>
		private bool _IsTestProgramEntry = false;
		/// <summary>
		/// Categories offered by the dictionary management UI. ManageDictionary receives one of
		/// them and refreshes the matching suggestion list.
		/// </summary>
		List<DictionaryCategory> _DictionaryCategories = DictionaryCategory.GetDictionaryCategories();

		/// <summary>
		/// Filled by MEF composition through the Import attribute, which happens after the
		/// constructor has run. It is used only by command handlers (custom accuracy, field
		/// settings, dictionary and channel dialogs) and never by the constructors.
		/// </summary>
		[Import]
		IUIVisualizer _uiVisualizer = null;

		// 电信号输出
		private bool _IsShowElectricOutputSignal = true;

		/// <summary>
		/// Backing flag for the dial gauge scale multiplier column. SetUUTColumns resets it to
		/// false, then enables it from the global dial gauge setting only for the dial pressure
		/// gauge type.
		/// </summary>
		private bool _EnableScaleMultiplier = false;

		/// <summary>
		/// 通道数
		/// </summary>
		private bool _IsShowChannelCount = false;

		// 静压
		private bool _IsShowStaticPressureToleranceNIBP = false;
		// 重复性
		private bool _IsShowRepetitiveToleranceNIBP = false;
		// 脉率误差
		private bool _IsShowPlusRateErrorNIBP = false;
		// 气密
		private bool _IsShowGasTightnessToleranceNIBP = false;
		#endregion

		#region delare
		// dut filed setting
		private DUTFiledsSettingViewModel DUTFSetting = null;
		#endregion

		#region field
		/// <summary>
		/// Name-to-customer cache for one pre-save pass. DataProcessBeforeSave clears it first, so
		/// a customer text shared by several rows is looked up or created once per pass rather than
		/// once per row.
		/// </summary>
		Dictionary<string, Customer> _CustomerBuffer = new Dictionary<string, Customer>();
		#endregion

		#region command
		/// <summary>
		/// These command properties are assigned in the type-based constructor. DeleteCommand is
		/// the only command in the class with a can-execute predicate (CalDelete).
		/// </summary>
		public IDelegateCommand AddCommand { get; private set; }
		public IDelegateCommand CopyCommand { get; private set; }
		public IDelegateCommand DeleteCommand { get; private set; }
		public IDelegateCommand SaveCommand { get; private set; }
		public IDelegateCommand ConfirmCommand { get; private set; }
		public IDelegateCommand CustomAccuracyCommand { get; private set; }
		public IDelegateCommand EditUUTProfileCommand { get; private set; }
		public IDelegateCommand EditUUTProfileShowWindowCommand { get; private set; }
		public IDelegateCommand OpenDUTFiledSettingCommand { get; private set; }
		public IDelegateCommand StartCalCommand { get; private set; }
		public IDelegateCommand SaveAndCalCommand { get; private set; }
		public IDelegateCommand AddToACalCommand { get; private set; }
		public IDelegateCommand AddInToCalListCommand { get; private set; }
		public IDelegateCommand ManageDictionaryCommand { get; private set; }
		#endregion
		#region properties
		/// <summary>
		/// Owner window passed to the custom accuracy dialog. The profile and dictionary dialogs
		/// use MyViewWindow instead, and the field-settings and channel dialogs get no owner.
		/// </summary>
		Window _MyWindow;
		public Window MyWindow {
			get { return _MyWindow; }
			set { _MyWindow = value; }
		}

		/// <summary>
		/// 自动增加编号行；点击增加按钮时增加；点击克隆按钮时不增加
		/// </summary>
		public bool IsAutoAddRow {
			// False once the list constructor has replaced UUTList with existing rows. There is no
			// setter, so the value is fixed after construction.
			get {
				return isAutoAddRow;
			}
		}

		/// <summary>
		/// Compares the installer's SoftVersion with one specific version value. It is evaluated on
		/// every read, so it follows the current installer profile.
		/// </summary>
		public bool IsXCal {
			get { return ACalInstallerProfile.Current.InstallerParameter.SoftVersion == Dongles.Client.Interfaces.WelteNixwareVersion.XCal; }
		}

		/// <summary>
		/// The rows shown in the grid. Add, Copy and Delete change it in place and then renumber it
		/// through SequencingService. The list constructor and the model tool's handlers replace it
		/// wholesale.
		/// </summary>
		private ObservableCollection<UUT> _UUTList;
		public ObservableCollection<UUT> UUTList {
			get { return _UUTList; }
			set { SetPropertyValue( ref _UUTList , value, "UUTList"); }
		}


		/// <summary>
		/// Loaded once in the constructor. Add matches a template row's customer against this
		/// collection, while SaveCustomer goes to the cache and the database instead.
		/// </summary>
		ObservableCollection<Customer> _Customers;
		public ObservableCollection<Customer> Customers {
			get { return _Customers; }
			set { SetPropertyValue(ref _Customers, value, "Customers"); }
		}


		#region UUT data


		/// <summary>
		/// 增加仪器资料时需要载入序列号；公共检测中心已有默认新增方式，不需要调用
		/// </summary>
		public bool IsDUTInfoSupplement {
			// In this class only the plugin constructor sets it to true; nothing here reads it
			// back.
			get { return _IsDUTInfoSupplement; }
			set { 
				SetPropertyValue(ref _IsDUTInfoSupplement , value , ()=>IsDUTInfoSupplement ); }
		}

		/// <summary>
		/// 是否从开始校准到增加仪器
		/// </summary>
		public bool IsTestProgramEntry {
			get { return _IsTestProgramEntry; }
			set {
				SetPropertyValue(ref _IsTestProgramEntry, value, () => IsTestProgramEntry);
			}
		}



		/// <summary>
		/// Name suggestions for the selected type. The SelectedUUTType setter reloads them, and
		/// ManageDictionary replaces them after the dictionary dialog closes.
		/// </summary>
		private ObservableCollection<string> _UUTNames;

		public ObservableCollection<string> UUTNames {
			get { return _UUTNames; }
			set { SetPropertyValue(ref _UUTNames , value, "UUTNames" ); }
		}

		/// <summary>
		/// The install mode, install location and manufacturer lists are not type-specific. One DAO
		/// call fills all three through out parameters in the constructor, and only
		/// ManageDictionary refreshes them later.
		/// </summary>
		private ObservableCollection<string> _UUTInstallModeList;

		public ObservableCollection<string> UUTInstallModeList {
			get { return _UUTInstallModeList; }
			set { SetPropertyValue(ref _UUTInstallModeList, value, "UUTInstallModeList"); }
		}

		private ObservableCollection<string> _UUTInstallLocationList;

		public ObservableCollection<string> UUTInstallLocationList {
			get { return _UUTInstallLocationList; }
			set { SetPropertyValue(ref _UUTInstallLocationList, value, "UUTInstallLocationList"); }
		}

		private ObservableCollection<string> _UUTManufacturerNameList;

		public ObservableCollection<string> UUTManufacturerNameList {
			get { return _UUTManufacturerNameList; }
			set { SetPropertyValue(ref _UUTManufacturerNameList, value, "UUTManufacturerNameList"); }
		}

		/// <summary>
		/// Model, connection type and other-information suggestions are per type and are reloaded
		/// whenever SelectedUUTType changes.
		/// </summary>
		private ObservableCollection<string> _UUTModelList;

		public ObservableCollection<string> UUTModelList {
			get { return _UUTModelList; }
			set { SetPropertyValue(ref _UUTModelList, value, ()=>UUTModelList); }
		}

		private ObservableCollection<string> _UUTConnectionTypeList;

		public ObservableCollection<string> UUTConnectionTypeList {
			get { return _UUTConnectionTypeList; }
			set { SetPropertyValue(ref _UUTConnectionTypeList, value, ()=>UUTConnectionTypeList); }
		}


		private ObservableCollection<string> _UUTOtherInformationList;




		public ObservableCollection<string> UUTOtherInformationList {
			get { return _UUTOtherInformationList; }
			set { SetPropertyValue(ref _UUTOtherInformationList , value, () => UUTOtherInformationList); }
		}

		public List<DictionaryCategory> DictionaryCategories {
			get { return _DictionaryCategories; }
			set {
				SetPropertyValue(ref _DictionaryCategories, value, "DictionaryCategories");
			}
		}

		#region data lists

		/// <summary>
		/// Grade values for the verification-level accuracy, assigned by SetUUTColumns from the
		/// GlobalParam entry of the selected type. A type whose branch does not assign it, such as
		/// the blood pressure simulator, keeps the list left by the previous type. Add uses its
		/// first value, or 0 when the list is null, as the default grade.
		/// </summary>
		private ObservableCollection<double> _AccuracyGradeCN;

		public ObservableCollection<double> AccuracyGradeCN {
			get { return _AccuracyGradeCN; }
			set { SetPropertyValue(ref _AccuracyGradeCN , value, "AccuracyGradeCN"); }
		}

		/// <summary>
		/// Flowmeter grade list, assigned only for P_PRESSURE_REGULATORS_WITH_FLOWMETER. Add uses
		/// it to replace flowmeter grades that are not in the list.
		/// </summary>
		private ObservableCollection<double> _AccuracyGradeCNFlowmeter;

		public ObservableCollection<double> AccuracyGradeCNFlowmeter {
			get { return _AccuracyGradeCNFlowmeter; }
			set { SetPropertyValue(ref _AccuracyGradeCNFlowmeter, value, "AccuracyGradeCNFlowmeter"); }
		}

		/// <summary>
		/// Accuracy types offered in the grid. SetUUTColumns rebuilds them from the company
		/// setting, and uutConfiguration overrides them when present.
		/// </summary>
		List<AccuracyType> _AccuracyTypeList;
		public List<AccuracyType> AccuracyTypeList {
			get { return _AccuracyTypeList; }
			set {
				SetPropertyValue(ref _AccuracyTypeList , value, "AccuracyTypeList"); }
		}

		List<ASMEGradeType> _AccuracyGradeList;
		public List<ASMEGradeType> AccuracyGradeList {
			get { return _AccuracyGradeList; }
			set { SetPropertyValue(ref _AccuracyGradeList, value, "AccuracyGradeList"); }
		}

		List<Unit> _PressureUnitList;
		public List<Unit> PressureUnitList {
			get { return _PressureUnitList; }
			set { SetPropertyValue(ref _PressureUnitList, value, "PressureUnitList"); }
		}

		/// <summary>
		/// Flow signal units. Add gives each flowmeter of a regulator-with-flowmeter row the first
		/// entry when it has no unit yet.
		/// </summary>
		List<Selbera.Domain.Unit> _FlowUnitList;
		public List<Selbera.Domain.Unit> FlowUnitList {
			get { return _FlowUnitList; }
			set { SetPropertyValue(ref _FlowUnitList, value, "FlowUnitList"); }
		}

		/// <summary>
		/// Medium density entries from the global regulator-with-flowmeter settings. Add and
		/// SetUUTColumns point each flowmeter's Density at an entry of this collection.
		/// </summary>
		ObservableCollection<FlowTransferMediumDensity> _MediumDensityListList;
		public ObservableCollection<FlowTransferMediumDensity> MediumDensityListList {
			get { return _MediumDensityListList; }
			set { SetPropertyValue(ref _MediumDensityListList, value, "MediumDensityListList"); }
		}

		List<ElectricSignalUnit> _ElectricUnitList;
		public List<ElectricSignalUnit> ElectricUnitList {
			get { return _ElectricUnitList; }
			set { SetPropertyValue(ref _ElectricUnitList, value, "ElectricUnitList"); }
		}

		List<PressureSensorType> _PressureSensorTypeList;
		public List<PressureSensorType> PressureSensorTypeList {
			get { return _PressureSensorTypeList; }
			set {
				SetPropertyValue(ref _PressureSensorTypeList, value, "PressureSensorTypeList");
			}
		}

		List<ServiceConditionType> _ServiceConditionTypeList;
		public List<ServiceConditionType> ServiceConditionTypeList {
			get { return _ServiceConditionTypeList; }
			set { SetPropertyValue(ref _ServiceConditionTypeList, value, "ServiceConditionTypeList"); }
		}

		List<UUTCategory> _UUTCategoryList;
		public List<UUTCategory> UUTCategoryList {
			get { return _UUTCategoryList; }
			set { SetPropertyValue(ref _UUTCategoryList, value, "UUTCategoryList"); }
		}
		#endregion data lists
		#endregion UUT data

		/// <summary>
		/// Index of the grid's selected row. Copy, Delete, CustomAccuracy, PowerSupplyTypeChanged
		/// and AccuracySelectedIndexChange all act on UUTList at this index. Only CustomAccuracy
		/// checks that the index is in range.
		/// </summary>
		int _UUTSelectedIndex;
		public int UUTSelectedIndex {
			get { return _UUTSelectedIndex; }
			set { SetPropertyValue(ref _UUTSelectedIndex, value, "UUTSelectedIndex"); }
		}

		/// <summary>
		/// copy panel
		/// </summary>
		bool _CopyPanelVisiblity;
		/// <summary>
		/// Toggled by ChangeVisiblityOfCopyPanel. While the panel is hidden, Copy ignores CopyCount
		/// and makes one copy, and Copy hides the panel when it finishes.
		/// </summary>
		public bool CopyPanelVisiblity {
			get { return _CopyPanelVisiblity; }
			set { SetPropertyValue(ref _CopyPanelVisiblity , value, "CopyPanelVisiblity"); }
		}

		/// <summary>
		/// Number of clones Copy makes while the copy panel is visible. A value of 0 or below makes
		/// no clones, because the copy loop body never runs.
		/// </summary>
		int _CopyCount;
		public int CopyCount {
			get { return _CopyCount; }
			set { SetPropertyValue(ref _CopyCount, value, "CopyCount"); }
		}

		/// <summary>
		/// Gates DeleteCommand so the last row cannot be removed: with 2 rows it is true, with 1
		/// row it is false.
		/// </summary>
		public bool CalDelete {
			get {
				return UUTList.Count > 1;
			}
		}

		/// <summary>
		/// Set only by the test-program constructor. When present, SetUUTColumns takes
		/// AccuracyTypeList from it instead of from the company-based list.
		/// </summary>
		private UUTConfiguration uutConfiguration;

		#region for dat or data configuration
		/// <summary>
		/// Resolution choices from 1 down to 0.00001 in decade steps, filled once in the
		/// constructor.
		/// </summary>
		private ObservableCollection<double> _ResolutionList;
		public ObservableCollection<double> ResolutionList {
			get { return _ResolutionList; }
			set { SetPropertyValue(ref _ResolutionList, value, "ResolutionList"); }
		}

		private List<ElectricContactPressureGaugeType> _ElectricContactPressureGaugeTypeList;
		public List<ElectricContactPressureGaugeType> ElectricContactPressureGaugeTypeList {
			get { return _ElectricContactPressureGaugeTypeList; }
			set { SetPropertyValue(ref _ElectricContactPressureGaugeTypeList, value, "ElectricContactPressureGaugeTypeList"); }
		}

		private List<ElectricContactPressureGaugeAdjustType> _ElectricContactPressureGaugeAdjustTypeList;
		public List<ElectricContactPressureGaugeAdjustType> ElectricContactPressureGaugeAdjustTypeList {
			get { return _ElectricContactPressureGaugeAdjustTypeList; }
			set { SetPropertyValue(ref _ElectricContactPressureGaugeAdjustTypeList, value, "ElectricContactPressureGaugeAdjustTypeList"); }
		}

		/// <summary>
		/// Types of one classification. The constructor chooses them from the incoming type's
		/// ClassID, or from class 100 when no positive ClassID is given.
		/// </summary>
		private ObservableCollection<UUTType> _UUTTypeList;
		public ObservableCollection<UUTType> UUTTypeList {
			get { return _UUTTypeList; }
			set { SetPropertyValue(ref _UUTTypeList, value, "UUTTypeList"); }
		}

		private UUTType _SelectedUUTType;
		public UUTType SelectedUUTType {
			get { return _SelectedUUTType; }
			set {
				// When the value actually changes, SetUUTColumns runs first, so columns and rows
				// match the new type. Then the per-type suggestion lists are reloaded, the model
				// management tool is pointed at the type, and the scale multiplier is pushed into
				// each row. The body dereferences SelectedUUTType and
				// UcDutModelManagementToolViewModel, so neither may be null when it runs.
				if (SetPropertyValue(ref _SelectedUUTType, value, "SelectedUUTType")) {
					SetUUTColumns();

					UUTNames = UUTDAO.GetUUTNameList(SelectedUUTType.UUTTypeID);
					UUTModelList = UUTDAO.GetUUTModelList(SelectedUUTType.UUTTypeID);
					UUTConnectionTypeList = UUTDAO.GetConnectionTypeList(SelectedUUTType.UUTTypeID);
					UUTOtherInformationList = UUTDAO.GetOtherInformationList(SelectedUUTType.UUTTypeID);
                    UpdateSelectedUUTTypeNode(UcDutModelManagementToolViewModel, SelectedUUTType);
					SetUUTAdditionalInformation();
				}
			}
		}

		// 开关秤 3种
		private ObservableCollection<RegulateType> _RegulateSetPointList;

		/// <summary>
		/// Regulation options for the switch set point and dead band columns, loaded once in the
		/// constructor.
		/// </summary>
		public ObservableCollection<RegulateType> RegulateSetPointList {
			get { return _RegulateSetPointList; }
			set { SetPropertyValue(ref _RegulateSetPointList, value, "RegulateSetPointList"); }
		}

		private List<CalibrationIntervalDateType> _CalIntervalTypeList;
		public List<CalibrationIntervalDateType> CalIntervalTypeList {
			get { return _CalIntervalTypeList; }
			set { SetPropertyValue(ref _CalIntervalTypeList, value, "CalIntervalTypeList"); }
		}

		// 压力变送器/无纸记录仪 增加
		private List<TransferFunction> _TransferFunctionList;
		public List<TransferFunction> TransferFunctionList {
			get { return _TransferFunctionList; }
			set { SetPropertyValue(ref _TransferFunctionList, value, "TransferFunctionList"); }
		}

		private List<SignalType> _GeneralPressureTransmitterTypeList;
		public List<SignalType> GeneralPressureTransmitterTypeList {
			get { return _GeneralPressureTransmitterTypeList; }
			set { SetPropertyValue(ref _GeneralPressureTransmitterTypeList, value, "GeneralPressureTransmitterTypeList"); }
		}

		private List<ElectricSignalUnit> _OutputSignalUnitList;  // 输出信号单位
		public List<ElectricSignalUnit> OutputSignalUnitList {
			get { return _OutputSignalUnitList; }
			set { SetPropertyValue(ref _OutputSignalUnitList, value, "OutputSignalUnitList"); }
		}

		private List<ElectricSignalUnit> _VoltageOutputSignalUnitList;  // 电压输出信号单位
		public List<ElectricSignalUnit> VoltageOutputSignalUnitList {
			get { return _VoltageOutputSignalUnitList; }
			set { SetPropertyValue(ref _VoltageOutputSignalUnitList, value, "VoltageOutputSignalUnitList"); }
		}

		private List<SensorLinearType> _SensorLinearTypeList;
		public List<SensorLinearType> SensorLinearTypeList {
			get { return _SensorLinearTypeList; }
			set { SetPropertyValue(ref _SensorLinearTypeList, value, "SensorLinearTypeList"); }
		}

		private List<SensorWorkLine> _SensorWorkLineList;
		public List<SensorWorkLine> SensorWorkLineList {
			get { return _SensorWorkLineList; }
			set { SetPropertyValue(ref _SensorWorkLineList, value, "SensorWorkLineList"); }
		}

		private bool _IsUUTManagementEntry;
		public bool IsUUTManagementEntry {
			get { return _IsUUTManagementEntry; }
			set {
				SetPropertyValue(ref _IsUUTManagementEntry, value, "IsUUTManagementEntry");
                // The value is forwarded to the batch-create wizard inside the model management
                // tool so both agree on the entry mode. The null-conditional check skips this when
                // the tool or its wizard is not there.
                if (UcDutModelManagementToolViewModel?.UcBatchCreateDutWithModelWizardViewModel != null)
                    UcDutModelManagementToolViewModel.UcBatchCreateDutWithModelWizardViewModel.IsUUTManagementEntry = value;
			}
		}
		#endregion for dat or data configuration

		private string _Title;
		/// <summary>
		/// 窗口标题 增加/克隆
		/// </summary>
		public string Title {
			get { return _Title; }
			set { SetPropertyValue(ref _Title, value, "Title"); }
		}

		#region data column config
		private int _OutputSignalColumnWidth;
		/// <summary>
		/// OutputSignalColumnWidth
		/// </summary>
		public int OutputSignalColumnWidth {
			get { return _OutputSignalColumnWidth; }
			set { SetPropertyValue(ref _OutputSignalColumnWidth, value, "OutputSignalColumnWidth"); }
		}

		/// <summary>
		/// Column visibility flags bound by the grid start here. SetUUTColumns assigns them on each
		/// type change: general fields mostly follow DUTFiledSetting.Instance, and measurement
		/// fields follow the branch for the selected type.
		/// </summary>
		bool _IsShowUUTName;
		public bool IsShowUUTName {
			get { return _IsShowUUTName; }
			set { SetPropertyValue(ref _IsShowUUTName, value, "IsShowUUTName"); }
		}


		bool _IsShowCustomer;
		public bool IsShowCustomer {
			get { return _IsShowCustomer; }
			set { SetPropertyValue(ref _IsShowCustomer, value, "IsShowCustomer"); }
		}

		bool _IsShowCategory;
		public bool IsShowCategory {
			get { return _IsShowCategory; }
			set { SetPropertyValue(ref _IsShowCategory, value, "IsShowCategory"); }
		}


		bool _IsShowManufacturer;
		public bool IsShowManufacturer {
			get { return _IsShowManufacturer; }
			set { SetPropertyValue(ref _IsShowManufacturer, value, "IsShowManufacturer"); }
		}

		bool _IsShowModel;
		public bool IsShowModel {
			get { return _IsShowModel; }
			set { SetPropertyValue(ref _IsShowModel, value, "IsShowModel"); }
		}

		bool _IsShowInstallLocation;
		public bool IsShowInstallLocation {
			get { return _IsShowInstallLocation; }
			set { SetPropertyValue(ref _IsShowInstallLocation, value, "IsShowInstallLocation"); }
		}

		bool _IsShowConsignationNo;
		public bool IsShowConsignationNo {
			get { return _IsShowConsignationNo; }
			set { SetPropertyValue(ref _IsShowConsignationNo, value, "IsShowConsignationNo"); }
		}

		/// <summary>
		/// The high and low lab device number columns are turned on only by the two pressure
		/// regulator branches of SetUUTColumns.
		/// </summary>
		bool _IsShowLabdeviceNoHigh;
		public bool IsShowLabdeviceNoHigh {
			get { return _IsShowLabdeviceNoHigh; }
			set { SetPropertyValue(ref _IsShowLabdeviceNoHigh, value, "IsShowLabdeviceNoHigh"); }
		}

		bool _IsShowLabdeviceNoLow;
		public bool IsShowLabdeviceNoLow {
			get { return _IsShowLabdeviceNoLow; }
			set { SetPropertyValue(ref _IsShowLabdeviceNoLow, value, "IsShowLabdeviceNoLow"); }
		}

		bool _IsShowFlowmeter1LabdeviceNo;
		public bool IsShowFlowmeter1LabdeviceNo {
			get { return _IsShowFlowmeter1LabdeviceNo; }
			set { SetPropertyValue(ref _IsShowFlowmeter1LabdeviceNo, value, "IsShowFlowmeter1LabdeviceNo"); }
		}

		bool _IsShowFlowmeter2LabdeviceNo;
		public bool IsShowFlowmeter2LabdeviceNo {
			get { return _IsShowFlowmeter2LabdeviceNo; }
			set { SetPropertyValue(ref _IsShowFlowmeter2LabdeviceNo, value, "IsShowFlowmeter2LabdeviceNo"); }
		}

		bool _IsShowFactoryNo;
		public bool IsShowFactoryNo {
			get { return _IsShowFactoryNo; }
			set { SetPropertyValue(ref _IsShowFactoryNo, value, "IsShowFactoryNo"); }
		}

		bool _IsShowSampleNo;
		public bool IsShowSampleNo {
			get { return _IsShowSampleNo; }
			set { SetPropertyValue(ref _IsShowSampleNo, value, "IsShowSampleNo"); }
		}

		bool _IsShowReserveNoOne;
		public bool IsShowReserveNoOne {
			get { return _IsShowReserveNoOne; }
			set { SetPropertyValue(ref _IsShowReserveNoOne, value, "IsShowReserveNoOne"); }
		}

		bool _IsShowReserveNoTwo;
		public bool IsShowReserveNoTwo {
			get { return _IsShowReserveNoTwo; }
			set { SetPropertyValue(ref _IsShowReserveNoTwo, value, "IsShowReserveNoTwo"); }
		}

		bool _IsShowDUTNo;
		public bool IsShowDUTNo {
			get { return _IsShowDUTNo; }
			set { SetPropertyValue(ref _IsShowDUTNo, value, "IsShowDUTNo"); }
		}


		bool _IsShowReceiveDate;
		public bool IsShowReceiveDate {
			get { return _IsShowReceiveDate; }
			set { SetPropertyValue(ref _IsShowReceiveDate, value, "IsShowReceiveDate"); }
		}

		bool _IsShowPressureType;
		public bool IsShowPressureType {
			get { return _IsShowPressureType; }
			set { SetPropertyValue(ref _IsShowPressureType, value, "IsShowPressureType"); }
		}

		bool _IsShowPressureRange;
		public bool IsShowPressureRange {
			get { return _IsShowPressureRange; }
			set { SetPropertyValue(ref _IsShowPressureRange, value, "IsShowPressureRange"); }
		}

		bool _IsShowHighPressureRange;
		public bool IsShowHighPressureRange {
			get { return _IsShowHighPressureRange; }
			set { SetPropertyValue(ref _IsShowHighPressureRange, value, "IsShowHighPressureRange"); }
		}

		bool _IsShowLowPressureRange;
		public bool IsShowLowPressureRange {
			get { return _IsShowLowPressureRange; }
			set { SetPropertyValue(ref _IsShowLowPressureRange, value, "IsShowLowPressureRange"); }
		}

		bool _IsShowRatedPressure;
		public bool IsShowRatedPressure {
			get { return _IsShowRatedPressure; }
			set { SetPropertyValue(ref _IsShowRatedPressure, value, "IsShowRatedPressure"); }
		}

		bool _IsShowFlowmeterRatedPressure;
		public bool IsShowFlowmeterRatedPressure {
			get { return _IsShowFlowmeterRatedPressure; }
			set { SetPropertyValue(ref _IsShowFlowmeterRatedPressure, value, "IsShowFlowmeterRatedPressure"); }
		}

		bool _IsShowFlowmeter1PressureRange;
		public bool IsShowFlowmeter1PressureRange {
			get { return _IsShowFlowmeter1PressureRange; }
			set { SetPropertyValue(ref _IsShowFlowmeter1PressureRange, value, "IsShowFlowmeter1PressureRange"); }
		}

		bool _IsShowFlowmeter2PressureRange;
		public bool IsShowFlowmeter2PressureRange {
			get { return _IsShowFlowmeter2PressureRange; }
			set { SetPropertyValue(ref _IsShowFlowmeter2PressureRange, value, "IsShowFlowmeter2PressureRange"); }
		}


		bool _IsShowAccuracy;
		public bool IsShowAccuracy {
			get { return _IsShowAccuracy; }
			set { SetPropertyValue(ref _IsShowAccuracy, value, "IsShowAccuracy"); }
		}

		bool _IsShowHighAccuracy;
		public bool IsShowHighAccuracy {
			get { return _IsShowHighAccuracy; }
			set { SetPropertyValue(ref _IsShowHighAccuracy, value, "IsShowHighAccuracy"); }
		}

		bool _IsShowLowAccuracy;
		public bool IsShowLowAccuracy {
			get { return _IsShowLowAccuracy; }
			set { SetPropertyValue(ref _IsShowLowAccuracy, value, "IsShowLowAccuracy"); }
		}

		bool _IsShowFlowmeter1Accuracy;
		public bool IsShowFlowmeter1Accuracy {
			get { return _IsShowFlowmeter1Accuracy; }
			set { SetPropertyValue(ref _IsShowFlowmeter1Accuracy, value, "IsShowFlowmeter1Accuracy"); }
		}

		bool _IsShowFlowmeter2Accuracy;
		public bool IsShowFlowmeter2Accuracy {
			get { return _IsShowFlowmeter2Accuracy; }
			set { SetPropertyValue(ref _IsShowFlowmeter2Accuracy, value, "IsShowFlowmeter2Accuracy"); }
		}

		bool _IsShowFlowmeter1MediumDensity;
		public bool IsShowFlowmeter1MediumDensity {
			get { return _IsShowFlowmeter1MediumDensity; }
			set { SetPropertyValue(ref _IsShowFlowmeter1MediumDensity, value, "IsShowFlowmeter1MediumDensity"); }
		}

		bool _IsShowFlowmeter2MediumDensity;
		public bool IsShowFlowmeter2MediumDensity {
			get { return _IsShowFlowmeter2MediumDensity; }
			set { SetPropertyValue(ref _IsShowFlowmeter2MediumDensity, value, "IsShowFlowmeter2MediumDensity"); }
		}


		/// <summary>
		/// Dial resolution column. Several type branches turn it on, while the regulator types hide
		/// it in favour of the separate high and low resolution columns.
		/// </summary>
		bool _IsShowDialPressureGaugeResolution;
		public bool IsShowDialPressureGaugeResolution {
			get { return _IsShowDialPressureGaugeResolution; }
			set { SetPropertyValue(ref _IsShowDialPressureGaugeResolution, value, "IsShowDialPressureGaugeResolution"); }
		}

		/// <summary>
		/// Set to true together with IsShowDialPressureGaugeResolution by the dial, electric
		/// contact dial, precise dial and locomotive gauge branches of SetUUTColumns.
		/// </summary>
		bool _IsShowDialPressureGaugeResolutionWithHelper;
		public bool IsShowDialPressureGaugeResolutionWithHelper {
			get { return _IsShowDialPressureGaugeResolutionWithHelper; }
			set { SetPropertyValue(ref _IsShowDialPressureGaugeResolutionWithHelper, value, "IsShowDialPressureGaugeResolutionWithHelper"); }
		}

		bool _IsShowHighDialPressureGaugeResolution;
		public bool IsShowHighDialPressureGaugeResolution {
			get { return _IsShowHighDialPressureGaugeResolution; }
			set { SetPropertyValue(ref _IsShowHighDialPressureGaugeResolution, value, "IsShowHighDialPressureGaugeResolution"); }
		}

		bool _IsShowLowDialPressureGaugeResolution;
		public bool IsShowLowDialPressureGaugeResolution {
			get { return _IsShowLowDialPressureGaugeResolution; }
			set { SetPropertyValue(ref _IsShowLowDialPressureGaugeResolution, value, "IsShowLowDialPressureGaugeResolution"); }
		}


		bool _IsShowResolution;
		public bool IsShowResolution {
			get { return _IsShowResolution; }
			set { SetPropertyValue(ref _IsShowResolution, value, "IsShowResolution"); }
		}


		bool _IsShowServiceCondition;
		public bool IsShowServiceCondition {
			get { return _IsShowServiceCondition; }
			set { SetPropertyValue(ref _IsShowServiceCondition, value, "IsShowServiceCondition"); }
		}


		bool _IsShowStopin;
		public bool IsShowStopin {
			get { return _IsShowStopin; }
			set { SetPropertyValue(ref _IsShowStopin, value, "IsShowStopin"); }
		}

		bool _IsShowHighStopin;
		public bool IsShowHighStopin {
			get { return _IsShowHighStopin; }
			set { SetPropertyValue(ref _IsShowHighStopin, value, "IsShowHighStopin"); }
		}

		bool _IsShowLowStopin;
		public bool IsShowLowStopin {
			get { return _IsShowLowStopin; }
			set { SetPropertyValue(ref _IsShowLowStopin, value, "IsShowLowStopin"); }
		}

		bool _IsShowElectricContactType;
		public bool IsShowElectricContactType {
			get { return _IsShowElectricContactType; }
			set { SetPropertyValue(ref _IsShowElectricContactType, value, "IsShowElectricContactType"); }
		}

		bool _IsShowElectricContactAdjustType;
		public bool IsShowElectricContactAdjustType {
			get { return _IsShowElectricContactAdjustType; }
			set { SetPropertyValue(ref _IsShowElectricContactAdjustType, value, "IsShowElectricContactAdjustType"); }
		}

		bool _IsShowSubUUTType;
		public bool IsShowSubUUTType {
			get { return _IsShowSubUUTType; }
			set { SetPropertyValue(ref _IsShowSubUUTType, value, "IsShowSubUUTType"); }
		}


		bool _IsShowOutputSignal;
		public bool IsShowOutputSignal {
			get { return _IsShowOutputSignal; }
			set { SetPropertyValue(ref _IsShowOutputSignal, value, "IsShowOutputSignal"); }
		}


		bool _IsShowSensorOutputSignalUnit;
		public bool IsShowSensorOutputSignalUnit {
			get { return _IsShowSensorOutputSignalUnit; }
			set { SetPropertyValue(ref _IsShowSensorOutputSignalUnit, value, "IsShowSensorOutputSignalUnit"); }
		}


		bool _IsShowSensorLinearType;
		public bool IsShowSensorLinearType {
			get { return _IsShowSensorLinearType; }
			set { SetPropertyValue(ref _IsShowSensorLinearType, value, "IsShowSensorLinearType"); }
		}


		bool _IsShowSensorWorkLine;
		public bool IsShowSensorWorkLine {
			get { return _IsShowSensorWorkLine; }
			set { SetPropertyValue(ref _IsShowSensorWorkLine, value, "IsShowSensorWorkLine"); }
		}


		bool _IsShowTransFunction;
		public bool IsShowTransFunction {
			get { return _IsShowTransFunction; }
			set { SetPropertyValue(ref _IsShowTransFunction, value, "IsShowTransFunction"); }
		}


		bool _IsShowSwitchSetPointRegulateType;
		public bool IsShowSwitchSetPointRegulateType {
			get { return _IsShowSwitchSetPointRegulateType; }
			set { SetPropertyValue(ref _IsShowSwitchSetPointRegulateType, value, "IsShowSwitchSetPointRegulateType"); }
		}


		bool _IsShowSwitchDeadbandRegulateType;
		public bool IsShowSwitchDeadbandRegulateType {
			get { return _IsShowSwitchDeadbandRegulateType; }
			set { SetPropertyValue(ref _IsShowSwitchDeadbandRegulateType, value, "IsShowSwitchDeadbandRegulateType"); }
		}


		/// <summary>
		/// Driven by the profile visibility field setting; the profile itself is edited through
		/// EditUUTProfileShowWindowCommand.
		/// </summary>
		bool _IsShowTestConfigrationProfile;
		public bool IsShowTestConfigrationProfile {
			get { return _IsShowTestConfigrationProfile; }
			set {
				SetPropertyValue(ref _IsShowTestConfigrationProfile, value, 
					() => IsShowTestConfigrationProfile);
			}
		}


		bool _IsShowCalCycle;
		public bool IsShowCalCycle {
			get { return _IsShowCalCycle; }
			set { SetPropertyValue(ref _IsShowCalCycle, value, "IsShowCalCycle"); }
		}
		bool _IsShowCalDate;
		public bool IsShowCalDate {
			get { return _IsShowCalDate; }
			set { SetPropertyValue(ref _IsShowCalDate, value, "IsShowCalDate"); }
		}
		bool _IsShowDueDate;
		public bool IsShowDueDate {
			get { return _IsShowDueDate; }
			set { SetPropertyValue(ref _IsShowDueDate, value, "IsShowDueDate"); }
		}

		bool _IsShowUncertainty;
		public bool IsShowUncertainty {
			get { return _IsShowUncertainty; }
			set { SetPropertyValue(ref _IsShowUncertainty, value, "IsShowUncertainty"); }
		}
		bool _IsShowInstallMode;
		public bool IsShowInstallMode {
			get { return _IsShowInstallMode; }
			set { SetPropertyValue(ref _IsShowInstallMode, value, "IsShowInstallMode"); }
		}

		bool _IsShowConnectionType;
		public bool IsShowConnectionType {
			get { return _IsShowConnectionType; }
			set { SetPropertyValue(ref _IsShowConnectionType, value, "IsShowConnectionType"); }
		}

		bool _IsShowOtherInformation;
		public bool IsShowOtherInformation {
			get { return _IsShowOtherInformation; }
			set { SetPropertyValue(ref _IsShowOtherInformation, value, "IsShowOtherInformation"); }
		}

		bool _IsShowManufactureDate;
		public bool IsShowManufactureDate {
			get { return _IsShowManufactureDate; }
			set { SetPropertyValue(ref _IsShowManufactureDate, value, "IsShowManufactureDate"); }
		}

		bool _IsShowRemark;
		public bool IsShowRemark {
			get { return _IsShowRemark; }
			set { SetPropertyValue(ref _IsShowRemark, value, "IsShowRemark"); }
		}

		bool _IsShowElectricRange;
		public bool IsShowElectricRange {
			get { return _IsShowElectricRange; }
			set { SetPropertyValue(ref _IsShowElectricRange, value, "IsShowElectricRange"); }
		}

		bool _IsShowPressureOutputSignal;
		public bool IsShowPressureOutputSignal {
			get { return _IsShowPressureOutputSignal; }
			set { SetPropertyValue(ref _IsShowPressureOutputSignal, value, "IsShowPressureOutputSignal"); }
		}

		bool _IsShowSafeValve;
		public bool IsShowSafeValve {
			get { return _IsShowSafeValve; }
			set { SetPropertyValue(ref _IsShowSafeValve, value, () => IsShowSafeValve); }
		}

		/// <summary>
		/// Starts true from its field initializer, but SetUUTColumns clears it on each type change.
		/// Only the atmospheric pressure sensor branch turns it back on.
		/// </summary>
		public bool IsShowElectricOutputSignal {
			get { return _IsShowElectricOutputSignal; }
			set { SetPropertyValue(ref _IsShowElectricOutputSignal, value, () => IsShowElectricOutputSignal); }
		}

		/// <summary>
		/// Column flag for the scale multiplier. SetUUTAdditionalInformation copies the same global
		/// setting into each dial gauge row.
		/// </summary>
		public bool EnableScaleMultiplier {
			get { return _EnableScaleMultiplier; }
			set { SetPropertyValue(ref _EnableScaleMultiplier, value, "EnableScaleMultiplier"); }
		}

		/// <summary>
		/// Shown only for P_PRESSURE_SCANNER, whose rows carry ChannelCount and a channel list.
		/// </summary>
		public bool IsShowChannelCount {
			get { return _IsShowChannelCount; }
			set { SetPropertyValue(ref _IsShowChannelCount, value, () => IsShowChannelCount); }
		}

		/// <summary>
		/// The four NIBP tolerance columns are shown only for P_BLOOD_PRESSURE_SIMULATOR.
		/// </summary>
		public bool IsShowStaticPressureToleranceNIBP {
			get { return _IsShowStaticPressureToleranceNIBP; }
			set { SetPropertyValue(ref _IsShowStaticPressureToleranceNIBP, value, "IsShowStaticPressureToleranceNIBP"); }
		}

		public bool IsShowRepetitiveToleranceNIBP {
			get { return _IsShowRepetitiveToleranceNIBP; }
			set { SetPropertyValue(ref _IsShowRepetitiveToleranceNIBP, value, "IsShowRepetitiveToleranceNIBP"); }
		}

		public bool IsShowPlusRateErrorNIBP {
			get { return _IsShowPlusRateErrorNIBP; }
			set { SetPropertyValue(ref _IsShowPlusRateErrorNIBP, value, "IsShowPlusRateErrorNIBP"); }
		}

		public bool IsShowGasTightnessToleranceNIBP {
			get { return _IsShowGasTightnessToleranceNIBP; }
			set { SetPropertyValue(ref _IsShowGasTightnessToleranceNIBP, value, "IsShowGasTightnessToleranceNIBP"); }
		}

		#endregion data column config
		#endregion properties

		#region methods

		/// <summary>
		/// 增加
		/// </summary>
		public AddUUTViewModel(UUTType uutType) {
			// Base constructor: it builds all commands, loads customers and lookup lists, picks
			// the type list and selected type, and wires the model management tool. The order
			// matters, because setting SelectedUUTType triggers SetUUTColumns and
			// UpdateSelectedUUTTypeNode, which iterate UUTList and use the tool view model.
			AddCommand = new DelegateCommand( Add);
			CopyCommand = new DelegateCommand(Copy);
			// Delete is enabled only while CalDelete holds, that is, while there is more than one
			// row.
			DeleteCommand = new DelegateCommand(Delete, () => CalDelete);
			SaveCommand = new DelegateCommand(Save);
            CustomAccuracyCommand = new DelegateCommand(CustomAccuracy);
			ConfirmCommand = new DelegateCommand(Confirm);
			EditUUTProfileCommand = new DelegateCommand<object>( EditUUTProfile);
			EditUUTProfileShowWindowCommand = new DelegateCommand<object>(EditUUTProfileShowWindow);
			OpenDUTFiledSettingCommand = new DelegateCommand(OpenDUTFiledSetting);

			// These command properties are declared further down next to their handlers and are
			// created here with the others.
			PowerSupplyTypeChangedCommand = new DelegateCommand<Object>(PowerSupplyTypeChanged);
			ChannelCountChangedCommand = new DelegateCommand<UUT>(ChannelCountChanged);
			ChannelManagementCommand = new DelegateCommand<UUT>(ChannelManagement);

			StartCalCommand = new DelegateCommand(StartCal);
			SaveAndCalCommand = new DelegateCommand(SaveAndCal);
			AddToACalCommand = new DelegateCommand(AddToACal);
			AddInToCalListCommand = new DelegateCommand(AddInToCalList);
			ManageDictionaryCommand = new DelegateCommand<DictionaryCategory>(ManageDictionary);

			// Created before SelectedUUTType is set, because SetUUTColumns loops over UUTList. On
			// this path the list is still empty, so no row is touched at that point.
			UUTList = new ObservableCollection<UUT>();

			// Bind resource
			Customers = CustomerDAO.GetData();
			ObservableCollection<string> installModeList = new ObservableCollection<string>( );
			ObservableCollection<string> installLocationList = new ObservableCollection<string>( );
			ObservableCollection<string> manufacturerNameList = new ObservableCollection<string>();
			// One DAO call fills three global suggestion lists through out parameters; whatever it
			// assigns replaces the empty collections created just above.
			UUTDAO.GetUUTInstallModeAndManufacturerNameList(out installModeList, out installLocationList, out manufacturerNameList);

			UUTInstallModeList = installModeList;
			UUTManufacturerNameList = manufacturerNameList;
			UUTInstallLocationList = installLocationList;

			PressureUnitList = Unit.GetPressureUnits();


			FlowUnitList = FlowMeterSignalType.GetFlowInstantaneousOutputSignalList();
			MediumDensityListList = GlobalParam.Instance.PressureRegulatorWithFlowmeter.FlowMediumDensity.MediumDensityList;

			PressureSensorTypeList = PressureSensorType.GetAllSensorTypes();

			UUTCategoryList = UUTCategoryDAO.GetData().ToList<UUTCategory>();

			ElectricUnitList = ElectricSignalUnit.GetUnits();
            ResolutionList = new ObservableCollection<double>() { 1, 0.1, 0.01, 0.001, 0.0001, 0.00001 };
            // A positive ClassID on the incoming type selects its classification's types;
            // otherwise the list for class 100 is used.
            if (uutType != null && uutType.ClassID > 0)
            {
                UUTTypeList = UUTTypeHelper.GetUUTTypes(uutType.ClassID);
            }
            else
            {
                UUTTypeList = UUTTypeHelper.GetUUTTypes(100);
            }

            // Created before SelectedUUTType is assigned, since the setter passes this view model
            // to UpdateSelectedUUTTypeNode. Its close and before-saving events route the tool's
            // results back into this dialog.
            UcDutModelManagementToolViewModel = new UcDutModelManagementToolViewModel();
            UcDutModelManagementToolViewModel.CloseRequest += OnCloseDutModelManagementToolView;
            UcDutModelManagementToolViewModel.UcBatchCreateDutWithModelWizardViewModel.BeforeSaving += OnBeforeSavingDutModelManagementToolView;

			TabControlLoadedCommand = new DelegateCommand<System.Windows.RoutedEventArgs>(TabControlLoaded);
			TabControlUnloadedCommand = new DelegateCommand<System.Windows.RoutedEventArgs>(TabControlUnloaded);

			// The accuracy type list depends on ACalProductInfo.Company: one company value gets
			// the complete set, and any other value gets a smaller preset. SetUUTColumns repeats
			// the same choice later.
			if (ACalProductInfo.Company == CompanyName.Eldelix)
				AccuracyTypeList = AccuracyType.GetAllAccuracyType();
			else
				AccuracyTypeList = AccuracyType.GetTelveriaAccuracyType();
			AccuracyGradeList = ASMEGradeType.GetAllGradeTypes();
            // An incoming type with a positive UUTTypeID becomes the selection; otherwise the
            // first entry of UUTTypeList does, so that list must not be empty here. The assignment
            // runs the full SelectedUUTType setter chain.
            if (uutType != null && uutType.UUTTypeID > 0) SelectedUUTType = uutType; else SelectedUUTType = UUTTypeList[0];

            // The locomotive pressure gauge gets its own service condition list. This is decided
            // once here from the incoming type; SetUUTColumns does not revisit it when the user
            // changes type.
            if (uutType != null && uutType.UUTTypeID == UUTTypeConstant.P_LOCOMOTIVEPRESSUREGAUGE)
            {
                ServiceConditionTypeList = ServiceConditionType.GetServiceConditionType_Locomotive();
            }
            else
            {
                ServiceConditionTypeList = ServiceConditionType.GetServiceConditionType();
            }
			ElectricContactPressureGaugeTypeList = ElectricContactPressureGaugeType.GetElectricContactPressureGaugeTypeItems();
			ElectricContactPressureGaugeAdjustTypeList = ElectricContactPressureGaugeAdjustType.GetElectricContactPressureGaugeAdjustTypeItems();
			RegulateSetPointList = new ObservableCollection<RegulateType>(RegulateType.GetRegulateTypeItems());
			CalIntervalTypeList = CalibrationIntervalDateType.GetData();

			TransferFunctionList = TransferFunction.GetTransferFunctiontItems();
			GeneralPressureTransmitterTypeList = SignalType.GetGeneralPressureTransmitterSignalTypes( );
			OutputSignalUnitList = ElectricSignalUnit.GetUnits();
			// Voltage output units are limited to volts and millivolts.
			VoltageOutputSignalUnitList = new List<ElectricSignalUnit>() { ElectricSignalUnit.Volts, ElectricSignalUnit.Millvolts };
			SensorLinearTypeList = SensorLinearType.GetItems();
			SensorWorkLineList = SensorWorkLine.GetItems();
			SupplyTypeList = PressureTransmitterSupplyType.GetAllType();
            // Default entry mode; the test-program constructor turns it off afterwards.
            IsUUTManagementEntry = true;
			// Model for the field-settings dialog shown by OpenDUTFiledSetting.
			DUTFSetting = new DUTFiledsSettingViewModel();
		}

		/// <summary>
		/// Clone path: the first row's type drives the base constructor, so uutList must contain at
		/// least one row. The base constructor's empty list is then replaced by the given rows,
		/// which are renumbered. Because SetUUTColumns already ran against the empty list, these
		/// rows keep their own values.
		/// </summary>
		public AddUUTViewModel(ObservableCollection<UUT> uutList):this(uutList[0].CurrentUUTType) {
			UUTList = uutList;
			SequencingService.SetCollectionSequence(UUTList);

            // Marks this as a clone session, so IsAutoAddRow reports false.
            isAutoAddRow = false;
        }

		/// <summary>
		/// Entry for rows delivered together with a list of unique numbers that are handed back on
		/// save. It runs the clone constructor first, then adjusts each incoming row.
		/// </summary>
		public AddUUTViewModel(ObservableCollection<UUT> uutList, List<UserPlugsBase.UUTUniqueNumberType> uniqueNoList, bool isTestProgramEntry=true)
			: this(uutList) {
			if (uutList != null && uutList.Count > 0) {
				foreach (UUT uut in uutList) {
					if (uut != null) {
						// The incoming rows carry no existing ID after this.
						uut.UUTID = string.Empty;

						// Every incoming row is put in category "1" and linked to the UUTCategory
						// entry with that ID, or to null when no entry has it.
						uut.NewCategoryID = "1";
						uut.UUTCategory = UUTCategoryList.Where(t => t.NewCategoryID == uut.NewCategoryID).FirstOrDefault();
					}
				}
			}

			IsDUTInfoSupplement = true;
			IsTestProgramEntry = isTestProgramEntry;
			// Passed back as UniqueNoList in every UUTResponseMsg built by StartCal, SaveAndCal,
			// AddToACal and AddInToCalList.
			_UniqueNoList = uniqueNoList;
		}

		/// <summary>
		/// Entry from a test program configuration: the configured type drives the base
		/// constructor. The configuration's accuracy types then replace the company-based list when
		/// a configuration is present.
		/// </summary>
		public AddUUTViewModel(TestProgramConfiguration tpConfig)
			: this(tpConfig.UUTType) {
            AccuracyTypeList = tpConfig.Configuration?.GetAccuracyTypeList() ?? AccuracyTypeList;
            // Stored so that later SetUUTColumns calls also take AccuracyTypeList from the
            // configuration.
            uutConfiguration = tpConfig.Configuration;

            if (uutConfiguration != null)
                AccuracyTypeList = uutConfiguration.GetAccuracyTypeList();

            // Turns off the management-entry mode set by the base constructor; through the
            // property setter this also reaches the batch-create wizard.
            this.IsUUTManagementEntry = false;
			DUTFSetting = new DUTFiledsSettingViewModel();
        }

		/// <summary>
		/// Parameterless form used by AddCommand. Serial numbers then come from the last row when
		/// one exists.
		/// </summary>
		public void Add() {
			Add(false);
		}

		/// <summary>
		/// Appends one row for SelectedUUTType. When the database has a most recently updated
		/// instrument of that type, it becomes the template; otherwise a row is built with per-type
		/// defaults. Both paths then fill serial numbers, regulator and flowmeter defaults and the
		/// category before the row is added and the list renumbered.
		/// </summary>
		public void Add(bool getSerialNumberFromDB) {
			UUT uut;
			UUT lastUpdateUUT = UUTDAO.GetLastUpdateUUT(SelectedUUTType);
			if (lastUpdateUUT != null) {
				uut = lastUpdateUUT;
				uut.SetAddStatus();

				// The template's customer is matched against Customers by ID first, then by
				// CustomerText, then by the name of its Customer object. Only a match overwrites
				// CustomerText; an unmatched text stays as it was.
				Customer customer=null;
				if (!string.IsNullOrEmpty(uut.NewCustomerID)) {
					customer = Customers.Where(t => t.NewCustomerID == uut.NewCustomerID).FirstOrDefault();
				} else if(!string.IsNullOrEmpty(uut.CustomerText)){
					customer=Customers.Where(t=>t.Name==uut.CustomerText).FirstOrDefault();
				} else if (uut.Customer != null) {
					customer = Customers.Where(t => t.Name == uut.Customer.Name).FirstOrDefault();
				}
				if (customer != null)
					uut.CustomerText = customer.Name;
				
				// Serial numbers are filled before the row joins UUTList. With
				// getSerialNumberFromDB false, the basis is therefore the row that was last before
				// this one.
				GetSerialNumberNewMethod(uut, getSerialNumberFromDB);
			}
			else {
				// No template exists: a fresh row is built with defaults for the pressure
				// instrument classification.
				uut = new UUT();

				uut.UUTClassID = UUTClassificationConstant.PRESSURE_INSTRUMENTS;
				uut.CurrentUUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.PRESSURE_INSTRUMENTS);
				uut.CurrentUUTType = SelectedUUTType;
				uut.NewCategoryID = "1";
                uut.PressureSensorType = PressureSensorType.G;
				uut.InputSignalUnitObject = GlobalParam.Instance.DefaultPressureUnit;
				uut.InputSignalUnitObject2 = GlobalParam.Instance.DefaultPressureUnit;
				uut.ReceiveDate = DateTime.Now;
				uut.IsCycleCal = true;
				// The calibration interval comes from the period definition found for this row.
				// Without one, the row defaults to 6 months.
				CalibratingPeriodDefinition calData = CalibratingPeriodDAO.GetData(uut);
				if (calData != null) {
					uut.CalIntervalObject = calData.Value;
					uut.CalIntervalDateTypeObject = calData.DateType;
				}
				else {
					uut.CalIntervalObject = 6;
					uut.CalIntervalDateTypeObject = CalibrationIntervalDateType.Months;
				}
				// The first entries of the accuracy type and ASME grade lists become the defaults,
				// and the second-range fields copy the first.
				uut.SelectedToleranceType = (AccuracyTypeList?.FirstOrDefault()).GetValueOrDefault();
                uut.SelectedToleranceType2 = uut.SelectedToleranceType;
                uut.ASMEGrade = (AccuracyGradeList?.FirstOrDefault()).GetValueOrDefault();
                uut.ASMEGrade2 = uut.ASMEGrade;
				// When AccuracyGradeCN is null the grade is 0. ToleranceFullSpan then starts from
				// the same value.
				uut.ToleranceLevelSelectedItem = AccuracyGradeCN?.FirstOrDefault() ?? 0;
                uut.ToleranceLevelSelectedItem2 = uut.ToleranceLevelSelectedItem;

                uut.ToleranceFullSpan = uut.ToleranceLevelSelectedItem;
				uut.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
				uut.ElectricContactType = ElectricContactPressureGaugeType.DirectOperated;
				uut.ElectricContactAdjustType = ElectricContactPressureGaugeAdjustType.TwoAdjustment;
				uut.SwitchSetPointRegulateType = RegulateType.UnRegulate;
				uut.SwitchDeadbandRegulateType = RegulateType.UnRegulate;
				uut.TransferFunctionObject = DomainModel.TransferFunction.Linear;
				uut.PressureTransimitterOutputSignalTypeObject = SignalType.ElectricSignal;
				// Transmitter-style defaults: a 4–20 mA output and a 24 V supply of the
				// two-wire-with-supply type. The type branches below override parts of them.
				uut.OutputSignalLRV = 4;
				uut.OutputSignalURV = 20;
				uut.OutputSignalUnit = "mA";
				uut.PowerSupplyUnit = "V";
				uut.PowerSupplyValue = 24;
				uut.PressureTransimitterPowerSupplyType = PressureTransmitterSupplyType.TwoWithPowerSuppluy;
				// Per-type defaults, chiefly resolution: 0.001 for digital gauges, transmitters,
				// switches, sensors and locomotive gauges, 0.5 for sphygmomanometers, and 0.1 for
				// the aneroid barometer and any type without a branch.
				if (SelectedUUTType.UUTTypeID == UUTTypeConstant.P_DIGITAL_PREESURE_GAUGE || SelectedUUTType.UUTTypeID == UUTTypeConstant.P_TRANSMITTER || SelectedUUTType.UUTTypeID == UUTTypeConstant.P_SWITCHES || SelectedUUTType.UUTTypeID == UUTTypeConstant.P_SENSOR
                    || SelectedUUTType.UUTTypeID == UUTTypeConstant.P_LOCOMOTIVEPRESSUREGAUGE)
                {
					uut.Resolution = 0.001;
				}
                else if (SelectedUUTType.UUTTypeID == UUTTypeConstant.P_PRESSURE_REGULATOR || SelectedUUTType.UUTTypeID == UUTTypeConstant.P_PRESSURE_REGULATORS_WITH_FLOWMETER)
                {
                    uut.Resolution = 0.001;
                    uut.Resolution2 = 0.001;
                    uut.InputSignalUnitObject2 = GlobalParam.Instance.DefaultPressureUnit;
                    uut.SelectedToleranceType2 = uut.SelectedToleranceType;
                    uut.ASMEGrade2 = uut.ASMEGrade;
                    uut.ToleranceLevelSelectedItem2 = uut.ToleranceLevelSelectedItem;
                }
                else if (SelectedUUTType.UUTTypeID == UUTTypeConstant.P_IPCONVERTERS) {
					// I/P converters start with empty input and output ranges, an mA input and a
					// kPa output, reversing the transmitter defaults set above.
					uut.Resolution = 0.01;
                    uut.InputSignalLRV = null;
                    uut.InputSignalURV = null;
                    uut.OutputSignalLRV = null;
                    uut.OutputSignalURV = null;

					uut.InputSignalUnit = "mA";
					uut.OutputSignalUnit = "kPa";
				}
				else if (SelectedUUTType.UUTTypeID == UUTTypeConstant.P_SPHYGMOMANOMETER) {
					uut.Resolution = 0.5;
				}
				else if (SelectedUUTType.UUTTypeID == UUTTypeConstant.P_DIGITAL_BAROMETER) {
					uut.Resolution = 0.001;
					uut.PressureSensorType = PressureSensorType.A;
				}
				else if (SelectedUUTType.UUTTypeID == UUTTypeConstant.P_ANEROID_BAROMETER) {
					uut.Resolution = 0.1;
					uut.PressureSensorType = PressureSensorType.A;
				}
                else if (SelectedUUTType.UUTTypeID == UUTTypeConstant.P_ATMOSPHERIC_PRESSURE_SENSOR)
                {
                    // Atmospheric sensors use sensor type A, the first accuracy type and a 0.03
                    // grade; AccuracyTypeList must not be empty for this branch.
                    uut.PressureSensorType = PressureSensorType.A;
                    uut.PressureTransimitterOutputSignalTypeObject = SignalType.ElectricSignal;
                    uut.SelectedToleranceType = AccuracyTypeList[0];
                    uut.Resolution = 0.001;
                    uut.ToleranceLevelSelectedItem = 0.03;
                }
                else if (SelectedUUTType.UUTTypeID == UUTTypeConstant.P_PRESSURE_SCANNER)
                {
                    // Pressure scanners start with 16 channels. ChannelCountChanged builds channel
                    // records 1 to 16 in the row's extend info, and the multi-group setup starts
                    // empty.
                    uut.ChannelCount = 16;
                    ChannelCountChanged(uut);
                    uut.Resolution = 0.001;
                    uut.ToleranceLevelSelectedItem = 0.05;
                    uut.PressureScannerExtendInfo.IsMultiGroup = false;
                    uut.PressureScannerExtendInfo.ChannelGroups = new ObservableCollection<PressureScannerChannelGroup>();
                }
                else if (SelectedUUTType.UUTTypeID == UUTTypeConstant.P_BLOOD_PRESSURE_SIMULATOR)
                {
                    uut.PressureSensorType = PressureSensorType.G;
                    uut.UUTResolution = 0.01;
                    uut.InputSignalUnitObject = PressureUnit.mmHg;
                    uut.InputSignalLRV = 0;
                    // The unit was set to mmHg on the line above, so this row gets a 0–400 range,
                    // a fixed tolerance of 0.75 and, below, a gas tightness of 2.25. The
                    // alternative values in these conditionals are not taken on this path.
                    uut.InputSignalURV = uut.InputSignalUnitObject == PressureUnit.mmHg ? 400 : 53.3;
                    uut.SelectedToleranceType = AccuracyType.FixedValue;
                    uut.ToleranceFixedValue = uut.InputSignalUnitObject == PressureUnit.mmHg ? 0.75 : 0.1;
                    if (uut.BloodPressureSimulatorExtendInfo == null) uut.BloodPressureSimulatorExtendInfo = new BloodPressureSimulatorExtendInfo();
                    uut.BloodPressureSimulatorExtendInfo.RepetitiveTolerance = 10;
                    uut.BloodPressureSimulatorExtendInfo.PulseRateErrorRD = 1;
                    uut.BloodPressureSimulatorExtendInfo.PulseRateErrorConst = 1;
                    uut.BloodPressureSimulatorExtendInfo.GasTightness = uut.InputSignalUnitObject == PressureUnit.mmHg ? 2.25 : 0.3;
                }
                else
                {
					uut.Resolution = 0.1;
				}
				// Both stop pin flags start cleared.
				uut.Shotpin = false;
				uut.Shotpin2 = false;

				GetSerialNumberNewMethod(uut, getSerialNumberFromDB);
			}

            // Applies to template rows and fresh rows alike: a regulator row without a safe-valve
            // value gets true.
            if (SelectedUUTType.UUTTypeID == UUTTypeConstant.P_PRESSURE_REGULATOR || SelectedUUTType.UUTTypeID == UUTTypeConstant.P_PRESSURE_REGULATORS_WITH_FLOWMETER)
            {
                if (!uut.SafeValve.HasValue) uut.SafeValve = true;
            }

            // For regulators with flowmeter, each flowmeter whose tolerance type is Unknow gets
            // VerificationLevel. Each also gets a grade from AccuracyGradeCNFlowmeter when its own
            // grade is not in that list, the first flow unit when it has none, and a density.
            if (SelectedUUTType.UUTTypeID == UUTTypeConstant.P_PRESSURE_REGULATORS_WITH_FLOWMETER)
            {
                if (uut.PressureRegulatorWithFlowmeterExtendInfo.Flowmeter1Info.SelectedToleranceType == AccuracyType.Unknow)
                {
                    uut.PressureRegulatorWithFlowmeterExtendInfo.Flowmeter1Info.SelectedToleranceType = AccuracyType.VerificationLevel;
                }
                if (uut.PressureRegulatorWithFlowmeterExtendInfo.Flowmeter2Info.SelectedToleranceType == AccuracyType.Unknow)
                {
                    uut.PressureRegulatorWithFlowmeterExtendInfo.Flowmeter2Info.SelectedToleranceType = AccuracyType.VerificationLevel;
                }
                if (AccuracyGradeCNFlowmeter != null && AccuracyGradeCNFlowmeter.Count > 0)
                {
                    // For example, with a flowmeter grade list of {1.0, 1.5, 2.5}, a stored grade
                    // of 4.0 is replaced by 1.0, while a stored 1.5 is kept.
                    if(!AccuracyGradeCNFlowmeter.Contains(uut.PressureRegulatorWithFlowmeterExtendInfo.Flowmeter1Info.ToleranceLevelSelectedItem)) uut.PressureRegulatorWithFlowmeterExtendInfo.Flowmeter1Info.ToleranceLevelSelectedItem = AccuracyGradeCNFlowmeter.FirstOrDefault();
                    if(!AccuracyGradeCNFlowmeter.Contains(uut.PressureRegulatorWithFlowmeterExtendInfo.Flowmeter2Info.ToleranceLevelSelectedItem)) uut.PressureRegulatorWithFlowmeterExtendInfo.Flowmeter2Info.ToleranceLevelSelectedItem = AccuracyGradeCNFlowmeter.FirstOrDefault();
                }
                if (FlowUnitList != null && FlowUnitList.Count > 0)
                {
                    //流量信号
                    if (uut.PressureRegulatorWithFlowmeterExtendInfo.Flowmeter1Info.InputSignalUnitObject == null) uut.PressureRegulatorWithFlowmeterExtendInfo.Flowmeter1Info.InputSignalUnitObject = FlowUnitList[0];
					if (uut.PressureRegulatorWithFlowmeterExtendInfo.Flowmeter2Info.InputSignalUnitObject == null) uut.PressureRegulatorWithFlowmeterExtendInfo.Flowmeter2Info.InputSignalUnitObject = FlowUnitList[0];
                }

                if (MediumDensityListList != null && MediumDensityListList.Count > 0)
                {
                    if (uut.PressureRegulatorWithFlowmeterExtendInfo.Flowmeter1Info.Density == null)
                        uut.PressureRegulatorWithFlowmeterExtendInfo.Flowmeter1Info.Density = MediumDensityListList.FirstOrDefault();
                    else
                    {
                        // An existing density is swapped for the entry of MediumDensityListList
                        // with the same Medium, so the row refers to an item of the bound list.
                        // With no match, the row keeps its own object.
                        var density = MediumDensityListList.FirstOrDefault(e => e.Medium.Equals(uut.PressureRegulatorWithFlowmeterExtendInfo.Flowmeter1Info.Density.Medium));
                        if (density != null)
                            uut.PressureRegulatorWithFlowmeterExtendInfo.Flowmeter1Info.Density = density;
                    }

                    if (uut.PressureRegulatorWithFlowmeterExtendInfo.Flowmeter2Info.Density == null)
                        uut.PressureRegulatorWithFlowmeterExtendInfo.Flowmeter2Info.Density = MediumDensityListList.FirstOrDefault();
                    else
                    {
                        var density = MediumDensityListList.FirstOrDefault(e => e.Medium.Equals(uut.PressureRegulatorWithFlowmeterExtendInfo.Flowmeter2Info.Density.Medium));
                        if (density != null)
                            uut.PressureRegulatorWithFlowmeterExtendInfo.Flowmeter2Info.Density = density;
                    }
                }
            }

            // An empty NewCategoryID falls back to the first category; otherwise the row gets the
            // category with that ID, or null if none matches.
            if (UUTCategoryList != null) { //  没有选择仪器类别时使用系统定义的默认类别
                if (String.IsNullOrEmpty(uut.NewCategoryID))
                    uut.UUTCategory = UUTCategoryList.FirstOrDefault();
                else
                    uut.UUTCategory = UUTCategoryList.Where(t => t.NewCategoryID == uut.NewCategoryID).FirstOrDefault();
            }

			UUTList.Add(uut);

			SequencingService.SetCollectionSequence(UUTList);
		}

		/// <summary>
		/// Clones the selected row CopyCount times, or once when the panel is hidden, and appends
		/// the clones at the end. UUTSelectedIndex must point inside UUTList.
		/// </summary>
		private void Copy() {
			if (CopyPanelVisiblity == false)
				CopyCount = 1;

			UUT selectedUUT = UUTList[UUTSelectedIndex];
			for (int i = 0; i < CopyCount; i++) {
				UUT newUUT = selectedUUT.Clone();
				// Shotpin is copied explicitly onto each clone after Clone returns.
				newUUT.Shotpin = selectedUUT.Shotpin;

				// With false, each clone takes the current last row as its serial basis, and after
				// the first pass that is the clone added just before. The first clone's numbers
				// therefore follow the last row of the list, not the selected row.
				GetSerialNumberNewMethod(newUUT, false);

				UUTList.Add(newUUT);
			}

			// Hides the panel, so the next Copy made without reopening it produces a single copy
			// again.
			CopyPanelVisiblity = false;

			SequencingService.SetCollectionSequence(UUTList);
		}

		/// <summary>
		/// Removes the selected row and keeps the selection at the same position, or moves it to
		/// the new last row when the removed row was last. With 3 rows and index 2, the list
		/// shrinks to 2 rows and the index becomes 1.
		/// </summary>
		private void Delete() {
			int index = UUTSelectedIndex;
			UUTList.RemoveAt(UUTSelectedIndex);
			if (index < UUTList.Count) {
				UUTSelectedIndex = index;
			}
			else {
				UUTSelectedIndex = UUTList.Count - 1;
			}
			SequencingService.SetCollectionSequence(UUTList);
		}

		/// <summary>
		/// 保存
		/// </summary>
		private void Save() {
			// Saves only after DataProcessBeforeSave accepts the rows. After a successful DAO save
			// it updates the serial number records, writes a system log entry and closes, in that
			// order.
			if (DataProcessBeforeSave()) {
				if (UUTDAO.Save(UUTList.ToList())) { // update the new serialnumber state record
					// For each of the six number kinds, the SerialNumber with the highest
					// DataBegin among the rows is the one written back. A kind that no row uses
					// contributes null to the list.
					SerialNumber lastFactoryNoSerialNumber = UUTList.Where(u => u.FactoryNoSerialNumber != null).OrderByDescending(u => u.FactoryNoSerialNumber.DataBegin).Select(u => u.FactoryNoSerialNumber).FirstOrDefault();
					SerialNumber lastSampleNoSerialNumber = UUTList.Where(u => u.SampleNoSerialNumber != null).OrderByDescending(u => u.SampleNoSerialNumber.DataBegin).Select(u => u.SampleNoSerialNumber).FirstOrDefault();
					SerialNumber lastConsignationNoSerialNumber = UUTList.Where(u => u.ConsignationNoSerialNumber != null).OrderByDescending(u => u.ConsignationNoSerialNumber.DataBegin).Select(u => u.ConsignationNoSerialNumber).FirstOrDefault();
					SerialNumber lastReserveNoOneSerialNumber = UUTList.Where(u => u.ReserveNoOneSerialNumber != null).OrderByDescending(u => u.ReserveNoOneSerialNumber.DataBegin).Select(u => u.ReserveNoOneSerialNumber).FirstOrDefault();
					SerialNumber lastReserveNoTwoSerialNumber = UUTList.Where(u => u.ReserveNoTwoSerialNumber != null).OrderByDescending(u => u.ReserveNoTwoSerialNumber.DataBegin).Select(u => u.ReserveNoTwoSerialNumber).FirstOrDefault();
                    SerialNumber lastDutNoSerialNumber = UUTList.Where(u => u.DUTNoSerialNumber != null).OrderByDescending(u => u.DUTNoSerialNumber.DataBegin).Select(u => u.DUTNoSerialNumber).FirstOrDefault();

					ObservableCollection<SerialNumber> updateNumbers = new ObservableCollection<SerialNumber>()
					{
						lastFactoryNoSerialNumber,
						lastSampleNoSerialNumber,
						lastConsignationNoSerialNumber,
						lastReserveNoOneSerialNumber,
						lastReserveNoTwoSerialNumber,
                        lastDutNoSerialNumber
					};
					SerialNumberDAO.Update(updateNumbers);

					UUTSystemLogHelper.AddSystemLog(UUTList, "LANG_MODULE_UUT_BATCHPRESSUREADDUUTS");

					// Closes with true only after the save succeeded; when the save fails, the
					// dialog stays open.
					RaiseCloseRequest(true);
				}
			}
		}

		/// <summary>
		/// 确认
		/// </summary>
		private void Confirm() {
			// Validates and prepares the rows as Save does, but this method writes nothing to the
			// database: the rows are only flagged temporary and the dialog closes with true.
			if (DataProcessBeforeSave()) {
				foreach (UUT uut in UUTList)
					uut.IsTemporaryUUT = true;
				RaiseCloseRequest(true);
			}
		}

		/// <summary>
		/// Shared pre-save step. It runs three checks in order (field validation, duplicates within
		/// the list, duplicates against the database) and stops at the first that fails, each check
		/// showing its own message. Then every row is stamped, given its signal strings and extend
		/// info, linked to a customer, and its profile is rebuilt when its ranges no longer match
		/// the stored one.
		/// </summary>
		private bool DataProcessBeforeSave() {
			if (!ValidUUTData()) return false;
			if (!CurrentListIsUnique()) return false;
			if (!ValidUUTUnique()) return false;
			
			_CustomerBuffer.Clear();
			DateTime now=DateTime.Now;
			int i = -1;
            // Timestamps are spread one second apart by row. With IsSameAsAddedDutList false, rows
            // get now, now+1s and now+2s; with it true they get now, now-1s and now-2s, so their
            // time order is reversed.
            int offsetIndex = !GlobalParam.Instance.IsSameAsAddedDutList ? 1 : -1;
			foreach (UUT uut in UUTList) {
				i++;
				uut.CreateDate = uut.UpdateDate = now.AddSeconds(i * offsetIndex);
				uut.Operator = GlobalParam.Instance.LoginUser.UserName;

				uut.InputSignalTypeID = SignalType.Pressure.ID;
                // Every row is recorded with a pressure input, and its input text is the row's
                // RangeString.
                uut.InputSignalString = uut.RangeString;
				// Output signal text by type. A HART subtype gives "HART"; an electric transmitter
				// with 4, 20 and "mA" gives "(4~20)mA"; a pressure-output transmitter repeats its
				// input range. I/P converters and electric atmospheric sensors use the same
				// pattern on their output range, and sensors store just the unit.
				if (uut.CurrentUUTType.UUTTypeID == UUTTypeConstant.P_TRANSMITTER) {
					if (uut.UUTSubTypeID == SubUUTTypeConstant.P_TRANSMITTER_HART) uut.OutputSignalString = "HART";
					else if (uut.PressureTransimitterOutputSignalTypeObject == SignalType.ElectricSignal) uut.OutputSignalString = string.Format("({0}~{1}){2}", uut.OutputSignalLRV.Value, uut.OutputSignalURV.Value, uut.OutputSignalUnit);
					else if(uut.PressureTransimitterOutputSignalTypeObject==SignalType.Pressure) uut.OutputSignalString=string.Format("({0}~{1}){2}",uut.InputSignalLRV.Value,uut.InputSignalURV.Value,uut.InputSignalUnit);
				}
				else if (SelectedUUTType.UUTTypeID == UUTTypeConstant.P_IPCONVERTERS)
					uut.OutputSignalString = string.Format("({0}~{1}){2}", uut.OutputSignalLRV.Value, uut.OutputSignalURV.Value, uut.OutputSignalUnit);
                else if (SelectedUUTType.UUTTypeID == UUTTypeConstant.P_SENSOR)
                {
                    uut.OutputSignalString = uut.OutputSignalUnit;
                }
                else if(uut.CurrentUUTType.UUTTypeID ==UUTTypeConstant.P_ATMOSPHERIC_PRESSURE_SENSOR)
                {
                    if (uut.PressureTransimitterOutputSignalTypeObject == SignalType.ElectricSignal)
                    {
                        uut.OutputSignalString = string.Format("({0}~{1}){2}", uut.OutputSignalLRV.Value, uut.OutputSignalURV.Value, uut.OutputSignalUnit);
                    }
                }
                else if(uut.CurrentUUTType.UUTTypeID == UUTTypeConstant.P_PRESSURE_REGULATOR)
                {
                    // Regulator, regulator-with-flowmeter, scanner and simulator rows call their
                    // own Set...ExtendInfo method before saving.
                    uut.SetPressureRegulatorExtendInfo();
                }
                else if (uut.CurrentUUTType.UUTTypeID == UUTTypeConstant.P_PRESSURE_REGULATORS_WITH_FLOWMETER)
                {
                    uut.SetPressureRegulatorWithFlowmeterExtendInfo();
                }
                else if (uut.CurrentUUTType.UUTTypeID == UUTTypeConstant.P_PRESSURE_SCANNER)
                {
                    // A single-group scanner has its channel groups cleared before its extend info
                    // is written.
                    if (!uut.PressureScannerExtendInfo.IsMultiGroup)
                    {
                        uut.PressureScannerExtendInfo.ChannelGroups = new ObservableCollection<PressureScannerChannelGroup>();
                    }
                    uut.SetPressureScannerExtendInfo();
                }
                else if (uut.CurrentUUTType.UUTTypeID == UUTTypeConstant.P_BLOOD_PRESSURE_SIMULATOR)
                {
                    uut.SetBloodPressureSimulatorExtendInfo();
                }

				if (uut.ToleranceType == 10) {
					uut.ToleranceUnit = "%FS";
				}

				// Replaces the free customer text with a record found in the cache or database, or
				// with a newly created one; see SaveCustomer.
				SaveCustomer(uut);

				// A row without a stored profile, or whose stored range differs from its current
				// range, gets a new profile. EditUUTProfile does not reuse the stored profile, so
				// set points are generated afresh.
				if (JudgeProfileNeedChange(uut)) {
					EditUUTProfile(uut);
				}
			}
            return true;
		}

		/// <summary>
		/// 判断Profile是否需要按需更改系数重新clone，目的是在用户修改数据配置信息后能及时让Profile同步数据
		/// </summary>
		/// <param name="uut"></param>
		public bool JudgeProfileNeedChange(UUT uut) {
			// Returns true when the stored profile is missing or out of date. For classification
			// 100 it deserializes the profile and compares its ranges with the row: the electric
			// range for I/P converters, Range2 for regulators, and Range for every such profile. A
			// stored Range of 0–1.6 in the same unit, while the row now has URV 2.5, gives true.
			// Other classifications with a stored profile return false.
			bool result = false;
			if (uut.CalProfileData == null || uut.CalProfileData.Length == 0)
				result = true;
			else {
				CalibrationProfileBase cpb = SerializerFactory.BinaryDeserialize(typeof(CalibrationProfileBase), uut.CalProfileData) as CalibrationProfileBase;

				if (uut.CurrentUUTClassification.ClassID == 100) {
					if (uut.CurrentUUTType.UUTTypeID == UUTTypeConstant.P_IPCONVERTERS) {
						IPConvertersCalibrationProfile icp = cpb as IPConvertersCalibrationProfile;
						if (icp != null && icp.ElectricRange != null
							&& !(icp.ElectricRange.URV == uut.InputSignalURV
							&& icp.ElectricRange.Unit == uut.InputSignalUnit
							&& icp.ElectricRange.LRV == uut.InputSignalLRV))
							result = true;
					}
                    else if (uut.CurrentUUTType.UUTTypeID == UUTTypeConstant.P_PRESSURE_REGULATOR || uut.CurrentUUTType.UUTTypeID == UUTTypeConstant.P_PRESSURE_REGULATORS_WITH_FLOWMETER)
                    {
                        PressureRegulatorCalibrationProfile prcp = cpb as PressureRegulatorCalibrationProfile;
                        if (prcp != null)
                        {
                            if (prcp.Range2 != null && !(prcp.Range2.Up.P == uut.InputSignalURV2
                                        && prcp.Range2.Unit == uut.InputSignalUnitObject2
                                        && prcp.Range2.Down.P == uut.InputSignalLRV2))
                                result = true;
                        }
                    }

					// The main range check runs after the type-specific one and can only set
					// result to true, never clear it.
					if (cpb != null
						&& (cpb as PressureCalibrationProfile).Range != null
						&& !((cpb as PressureCalibrationProfile).Range.Up.P == uut.InputSignalURV
						&& (cpb as PressureCalibrationProfile).Range.Unit == uut.InputSignalUnitObject
						&& (cpb as PressureCalibrationProfile).Range.Down.P == uut.InputSignalLRV))
						result = true;
				}
			}
			return result;
		}

		/// <summary>
		/// Entry for the command and for the pre-save step: the profile is rebuilt from scratch
		/// without showing a window.
		/// </summary>
		public void EditUUTProfile(object sender) {
			EditUUTProfileMethod(sender, false);
		}

		/// <summary>
		/// Builds a profile through UUTCalProfileHelper without a window and stores it serialized
		/// in CalProfileData. With isLoadHistoryProfile and a stored profile, that profile is the
		/// starting point; otherwise set points are generated automatically. Senders that are not a
		/// UUT are ignored, and exceptions go to ExceptionHelper instead of propagating.
		/// </summary>
		public void EditUUTProfileMethod(object sender, bool isLoadHistoryProfile) {
			try {
				UUT uut = sender as UUT;
				if (uut != null) {
					// For classification 100 the profile is built only when the needed ranges are
					// complete; otherwise the method returns silently and CalProfileData stays as
					// it was. Regulators need both ranges with units, I/P converters only the two
					// input bounds, and other types the bounds and the unit.
					if( uut.CurrentUUTClassification.ClassID == 100 ) {
						bool result = false;
						if (uut.CurrentUUTType.UUTTypeID == UUTTypeConstant.P_IPCONVERTERS){
							if (!uut.InputSignalLRV.HasValue || !uut.InputSignalURV.HasValue) result = true;
						}
                        else if (uut.CurrentUUTType.UUTTypeID == UUTTypeConstant.P_PRESSURE_REGULATOR || uut.CurrentUUTType.UUTTypeID == UUTTypeConstant.P_PRESSURE_REGULATORS_WITH_FLOWMETER)
                        {
                            if (!uut.InputSignalLRV2.HasValue || !uut.InputSignalURV2.HasValue || uut.InputSignalUnitObject2 == null)
                            {
                                result = true;
                            }
                            else if (!uut.InputSignalLRV.HasValue || !uut.InputSignalURV.HasValue || uut.InputSignalUnitObject == null)
                            {
                                result = true;
                            }
                        }
                        else
                        {
							if (!uut.InputSignalLRV.HasValue || !uut.InputSignalURV.HasValue || uut.InputSignalUnitObject == null)
								result = true;
						}
						if (result) {
							return;
						}
					}

					CalibrationProfileBase profile = null;
					if (isLoadHistoryProfile) {
						if (uut.CalProfileData != null && uut.CalProfileData.Length > 0) {
							profile = SerializerFactory.BinaryDeserialize(typeof(CalibrationProfileBase), uut.CalProfileData) as CalibrationProfileBase;
						}
					}

					UUTCalProfileHelper profileHelper = new UUTCalProfileHelper(uut, profile: profile, isShowProfileWindow: false, isAutoSetPoints: (profile == null), isCanSave: true, parentWindow: MyViewWindow);
					uut.CalProfileData = SerializerFactory.BinarySerialize(profileHelper.Profile).GetBuffer();
				}
			}
			catch (Exception exp) {
				ExceptionHelper.HandleException(exp, false);
			}
		}
		
		/// <summary>
		/// 显示Profile窗口
		/// </summary>
		public void EditUUTProfileShowWindow(object sender) {
			// Same flow as EditUUTProfileMethod with the stored profile loaded, except that the
			// profile window is shown and an incomplete range is reported to the user instead of
			// being skipped silently.
			try {
				UUT uut = sender as UUT;
				if (uut != null) {

					if (uut.CurrentUUTClassification.ClassID == 100) {
						bool result = false;
						if (uut.CurrentUUTType.UUTTypeID == UUTTypeConstant.P_IPCONVERTERS) {
							if (!uut.InputSignalLRV.HasValue || !uut.InputSignalURV.HasValue) result = true;
						}
                        else if (uut.CurrentUUTType.UUTTypeID == UUTTypeConstant.P_PRESSURE_REGULATOR || uut.CurrentUUTType.UUTTypeID == UUTTypeConstant.P_PRESSURE_REGULATORS_WITH_FLOWMETER)
                        {
                            if (!uut.InputSignalLRV2.HasValue || !uut.InputSignalURV2.HasValue || uut.InputSignalUnitObject2 == null)
                            {
                                result = true;
                            }
                            else if (!uut.InputSignalLRV.HasValue || !uut.InputSignalURV.HasValue || uut.InputSignalUnitObject == null)
                            {
                                result = true;
                            }
                        }
                        else
                        {
							if (!uut.InputSignalLRV.HasValue || !uut.InputSignalURV.HasValue || uut.InputSignalUnitObject == null)
								result = true;
						}
						if (result) {
							ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_TESTPROGRAME_CONFIG_RANGE_BEFORE_STARTCAL");
							return;
						}
					}

					CalibrationProfileBase profile = null;
					if (uut.CalProfileData != null && uut.CalProfileData.Length > 0) {
						profile = SerializerFactory.BinaryDeserialize(typeof(CalibrationProfileBase), uut.CalProfileData) as CalibrationProfileBase;
					}
					UUTCalProfileHelper profileHelper = new UUTCalProfileHelper(uut, profile: profile, isShowProfileWindow: true, isAutoSetPoints: (profile == null), isCanSave: true, parentWindow: MyViewWindow);
					uut.CalProfileData = SerializerFactory.BinarySerialize(profileHelper.Profile).GetBuffer();
				}
			}
			catch (Exception exp) {
				ExceptionHelper.HandleException(exp, false);
			}
		}

		/// <summary>
		/// 根据仪器类型设置列的显示及默认数据
		/// </summary>
		public void SetUUTColumns() {
			// Rebuilds column visibility and per-type lists for SelectedUUTType, then adapts every
			// existing row. General fields follow DUTFiledSetting.Instance, often combined with a
			// GlobalParam switch; measurement columns are reset first and then enabled by the
			// branch for the selected type.
			IsShowUUTName = DUTFiledSetting.Instance.DUTNameVisibility;
			IsShowCustomer = DUTFiledSetting.Instance.CustomerVisibility;
			IsShowManufacturer = DUTFiledSetting.Instance.ManufacturerVisibility;
			IsShowModel = DUTFiledSetting.Instance.DUTModelVisibility;
			IsShowConsignationNo = DUTFiledSetting.Instance.ConsignationNoVisibility;
			IsShowFactoryNo = DUTFiledSetting.Instance.FactoryNoVisibility;
			IsShowLabdeviceNoHigh = false;
			IsShowSafeValve = false;
			IsShowLabdeviceNoLow = false;
			IsShowFlowmeter1LabdeviceNo = false;
			IsShowFlowmeter2LabdeviceNo = false;
			IsShowSampleNo = DUTFiledSetting.Instance.SampleNoVisibility;
			// The reserve number and DUT number columns need both the field visibility and the
			// global IsUsing switch; the receive date column also needs IsCurrentDateAsReciveDate.
			IsShowReserveNoOne = DUTFiledSetting.Instance.ReserveNoOneVisibility && GlobalParam.Instance.ReserveNoOneSetting.IsUsing;
			IsShowReserveNoTwo = DUTFiledSetting.Instance.ReserveNoTwoVisibility && GlobalParam.Instance.ReserveNoTwoSetting.IsUsing;
			IsShowDUTNo = GlobalParam.Instance.DUTNoSetting.IsUsing && DUTFiledSetting.Instance.DUTNoVisibility;
			IsShowCategory = DUTFiledSetting.Instance.DUTCategoryVisibility;
			IsShowReceiveDate = DUTFiledSetting.Instance.ReciveDateVisibility && GlobalParam.Instance.IsCurrentDateAsReciveDate;
			IsShowPressureType = true;
			IsShowPressureRange = true;
			IsShowHighPressureRange = false;
			IsShowLowPressureRange = false;
			IsShowRatedPressure = false;
			IsShowFlowmeterRatedPressure = false;
			IsShowFlowmeter1PressureRange = false;
			IsShowFlowmeter2PressureRange = false;
			IsShowAccuracy = true;
			IsShowHighAccuracy = false;
			IsShowLowAccuracy = false;
			IsShowFlowmeter1Accuracy = false;
			IsShowFlowmeter2Accuracy = false;
			IsShowFlowmeter1MediumDensity = false;
			IsShowFlowmeter2MediumDensity = false;
			IsShowStopin = false;
			IsShowHighStopin = false;
			IsShowLowStopin = false;
			IsShowDialPressureGaugeResolution = IsShowResolution = IsShowElectricContactAdjustType = IsShowElectricContactType = false;
			IsShowHighDialPressureGaugeResolution = false;
			IsShowLowDialPressureGaugeResolution = false;
			IsShowSubUUTType = false;
			IsShowOutputSignal = IsShowTransFunction = IsShowPowerSupply = IsShowElectricOutputSignal = false;
			IsShowSwitchSetPointRegulateType = IsShowSwitchDeadbandRegulateType = false;
			IsShowSensorOutputSignalUnit = IsShowSensorLinearType = IsShowSensorWorkLine = false;
			IsShowChannelCount = false;
			// The sensor type and pressure unit lists are restored in full here, because the blood
			// pressure simulator branch narrows the unit list.
			PressureSensorTypeList = PressureSensorType.GetAllSensorTypes();
			PressureUnitList = Unit.GetPressureUnits();
			IsShowStaticPressureToleranceNIBP = false;
			IsShowRepetitiveToleranceNIBP = false;
			IsShowPlusRateErrorNIBP = false;
			IsShowGasTightnessToleranceNIBP = false;

			if (ACalProductInfo.Company == CompanyName.Eldelix)
				AccuracyTypeList = AccuracyType.GetAllAccuracyType();
			else
				AccuracyTypeList = AccuracyType.GetTelveriaAccuracyType();
			// The company-based choice above is overridden by uutConfiguration when one is
			// present, as in the test-program constructor.
			if (uutConfiguration != null)
				AccuracyTypeList = uutConfiguration.GetAccuracyTypeList();

			// The service condition column is shown for one company value only, and ValidUUTData
			// checks the service condition only while the column is shown.
			if (ACalProductInfo.Company == CompanyName.Eldelix)
				IsShowServiceCondition = true;
			else
				IsShowServiceCondition = false;

			EnableScaleMultiplier = false;
			// Per-type branches: each turns on the columns its type needs and points
			// AccuracyGradeCN at that type's GlobalParam grade list.
			if (SelectedUUTType.UUTTypeID == UUTTypeConstant.P_DIAL_PRESSURE_GAUGE) {
				IsShowDialPressureGaugeResolution = IsShowDialPressureGaugeResolutionWithHelper = true;
				AccuracyGradeCN = GlobalParam.Instance.DialPressureGauge.Accuracy.AccuracyList;
				IsShowStopin = true;
				EnableScaleMultiplier = GlobalParam.Instance.DialPressureGauge.EnableScaleMultiplier;
			}
			else if (SelectedUUTType.UUTTypeID == UUTTypeConstant.P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE) {
				IsShowDialPressureGaugeResolution = IsShowDialPressureGaugeResolutionWithHelper = true;
				IsShowElectricContactAdjustType = true;
				IsShowElectricContactType = true;
				AccuracyGradeCN = GlobalParam.Instance.DialPressureGauge.Accuracy.AccuracyList;
				IsShowStopin = true;
			}
			else if (SelectedUUTType.UUTTypeID == UUTTypeConstant.P_PRECISE_DIAL_PRESSURE_GAUGE) {
				IsShowDialPressureGaugeResolution = IsShowDialPressureGaugeResolutionWithHelper = true;
				IsShowSubUUTType = true;
				AccuracyGradeCN = GlobalParam.Instance.PrecisionPressureGauge.Accuracy.AccuracyList;
				IsShowStopin = true;
			}
			else if (SelectedUUTType.UUTTypeID == UUTTypeConstant.P_DIGITAL_PREESURE_GAUGE) {
				IsShowResolution = true;
				AccuracyGradeCN = GlobalParam.Instance.DigitalPressureGauge.Accuracy.AccuracyList;
			}
			else if (SelectedUUTType.UUTTypeID == UUTTypeConstant.P_TRANSMITTER) {
				IsShowResolution = true;
				IsShowSubUUTType = true;
				IsShowOutputSignal = true;
				IsShowTransFunction = true;
				IsShowPowerSupply = true;
				AccuracyGradeCN = GlobalParam.Instance.PressureTransmitter.Accuracy.AccuracyList;
			}
			else if (SelectedUUTType.UUTTypeID == UUTTypeConstant.P_SWITCHES) {
				IsShowResolution = true;
				// The switch regulation columns depend on the company value as well as on the
				// type.
				if (ACalProductInfo.Company == CompanyName.Eldelix) {
					IsShowSwitchDeadbandRegulateType = true;
					IsShowSwitchSetPointRegulateType = true;
				}
				else {
					IsShowSwitchDeadbandRegulateType = false;
					IsShowSwitchSetPointRegulateType = false;
				}
				AccuracyGradeCN = GlobalParam.Instance.PressureSwitch.Accuracy.AccuracyList;
			}
			else if (SelectedUUTType.UUTTypeID == UUTTypeConstant.P_SENSOR) {
				IsShowResolution = true;
				IsShowSubUUTType = true;
				IsShowSensorOutputSignalUnit = true;
				IsShowSensorLinearType = true;
				IsShowSensorWorkLine = true;
				AccuracyGradeCN = GlobalParam.Instance.PressureSensor.Accuracy.AccuracyList;
				PressureSensorTypeList = PressureSensorType.GetAllSensorTypes();
			}
			else if (SelectedUUTType.UUTTypeID == UUTTypeConstant.P_CONTROLLER) {
				IsShowResolution = true;
				AccuracyGradeCN = GlobalParam.Instance.PressureController.Accuracy.AccuracyList;
			}
			else if (SelectedUUTType.UUTTypeID == UUTTypeConstant.P_SPHYGMOMANOMETER) {
				IsShowAccuracy = false;
				IsShowSubUUTType = true;
				IsShowDialPressureGaugeResolution = true;
				AccuracyGradeCN = GlobalParam.Instance.Sphygmomanometer.Accuracy.AccuracyList;
			}
			else if (SelectedUUTType.UUTTypeID == UUTTypeConstant.P_LOCOMOTIVEPRESSUREGAUGE) {
				IsShowAccuracy = false;
				IsShowSubUUTType = true;
				IsShowDialPressureGaugeResolution = IsShowDialPressureGaugeResolutionWithHelper = true;
				AccuracyGradeCN = GlobalParam.Instance.LocomotivePressureGauge.Accuracy.AccuracyList;
				IsShowStopin = true;
			}
			else if (SelectedUUTType.UUTTypeID == UUTTypeConstant.P_DIGITAL_BAROMETER) {
				IsShowResolution = true;
				AccuracyGradeCN = GlobalParam.Instance.DigitalBarometer.Accuracy.AccuracyList;
				IsShowPressureType = false;
			}
			else if (SelectedUUTType.UUTTypeID == UUTTypeConstant.P_PRESSURE_REGULATOR) {
				// Regulators replace the single range, accuracy, resolution and stop pin columns
				// with high and low pairs, and add safe valve, rated pressure and lab device
				// number columns.
				IsShowSafeValve = true;
				IsShowLabdeviceNoHigh = true;
				IsShowLabdeviceNoLow = true;
				IsShowAccuracy = false;
				IsShowHighAccuracy = true;
				IsShowLowAccuracy = true;
				IsShowDialPressureGaugeResolution = false;
				IsShowHighDialPressureGaugeResolution = true;
				IsShowLowDialPressureGaugeResolution = true;
				IsShowPressureRange = false;
				IsShowHighPressureRange = true;
				IsShowLowPressureRange = true;
				IsShowRatedPressure = true;
				IsShowHighStopin = true;
				IsShowLowStopin = true;
				AccuracyGradeCN = GlobalParam.Instance.PressureRegulator.Accuracy.AccuracyList;
			}
			else if (SelectedUUTType.UUTTypeID == UUTTypeConstant.P_PRESSURE_REGULATORS_WITH_FLOWMETER) {
				IsShowSafeValve = true;
				IsShowLabdeviceNoHigh = true;
				IsShowLabdeviceNoLow = true;
				IsShowFlowmeter1LabdeviceNo = true;
				IsShowFlowmeter2LabdeviceNo = true;
				IsShowAccuracy = false;
				IsShowHighAccuracy = true;
				IsShowLowAccuracy = true;
				IsShowFlowmeter1Accuracy = true;
				IsShowFlowmeter2Accuracy = true;
				IsShowFlowmeter1MediumDensity = true;
				IsShowFlowmeter2MediumDensity = true;
				IsShowDialPressureGaugeResolution = false;
				IsShowHighDialPressureGaugeResolution = true;
				IsShowLowDialPressureGaugeResolution = true;
				IsShowPressureRange = false;
				IsShowHighPressureRange = true;
				IsShowLowPressureRange = true;
				IsShowFlowmeterRatedPressure = true;
				IsShowFlowmeter1PressureRange = true;
				IsShowFlowmeter2PressureRange = true;
				IsShowHighStopin = true;
				IsShowLowStopin = true;
				AccuracyGradeCN = GlobalParam.Instance.PressureRegulatorWithFlowmeter.Accuracy.AccuracyList;
				AccuracyGradeCNFlowmeter = GlobalParam.Instance.PressureRegulatorWithFlowmeter.AccuracyFlowmeter.AccuracyList;
			}
			else if (SelectedUUTType.UUTTypeID == UUTTypeConstant.P_ANEROID_BAROMETER) {
				IsShowAccuracy = false;
				IsShowSubUUTType = true;
				IsShowResolution = true;
				IsShowPressureType = false;
				AccuracyGradeCN = GlobalParam.Instance.AneroidBarometer.Accuracy.SystemAccuracyList;
			}
			else if (SelectedUUTType.UUTTypeID == UUTTypeConstant.P_ATMOSPHERIC_PRESSURE_SENSOR) {
				IsShowResolution = true;
				IsShowAccuracy = true;
				IsShowSubUUTType = false;
				IsShowPressureType = false;
				IsShowOutputSignal = false;
				IsShowTransFunction = true;
				IsShowElectricOutputSignal = true;
				AccuracyGradeCN = GlobalParam.Instance.AtmosphericPressureSensor.Accuracy.AccuracyList;
			}
			else if (SelectedUUTType.UUTTypeID == UUTTypeConstant.P_PRESSURE_SCANNER) {
				IsShowResolution = true;
				IsShowChannelCount = true;
				AccuracyGradeCN = GlobalParam.Instance.PressureScanner.Accuracy.AccuracyList;
			}
			else if (SelectedUUTType.UUTTypeID == UUTTypeConstant.P_BLOOD_PRESSURE_SIMULATOR) {
				IsShowResolution = true;
				IsShowPressureType = false;
				IsShowAccuracy = false;
				// Narrows the units to kPa and mmHg, matched by case-insensitive name.
				PressureUnitList = PressureUnitList.Where(t => t.Name.ToLower() == "kpa" || t.Name.ToLower() == "mmhg").ToList();
				IsShowStaticPressureToleranceNIBP = true;
				IsShowRepetitiveToleranceNIBP = true;
				IsShowPlusRateErrorNIBP = true;
				IsShowGasTightnessToleranceNIBP = true;
			}

			// A separate if, outside the chain above: I/P converters swap the pressure range for
			// an electric range and the output signal for a pressure output, and every other type
			// clears those two flags.
			if (SelectedUUTType.UUTTypeID == UUTTypeConstant.P_IPCONVERTERS) {
				IsShowPressureRange = false;
				IsShowElectricRange = true;
				IsShowOutputSignal = false;
				IsShowPressureOutputSignal = true;
				IsShowTransFunction = true;
				IsShowDialPressureGaugeResolution = true;
				AccuracyGradeCN = GlobalParam.Instance.IPConverters.Accuracy.AccuracyList;
			}
			else {
				IsShowElectricRange = false;
				IsShowPressureOutputSignal = false;
			}

			// The calibration period for the selected type is fetched only when there are rows to
			// update.
			CalibratingPeriodDefinition calData = null;
			if (UUTList != null && UUTList.Count > 0) {
				calData = CalibratingPeriodDAO.GetData(SelectedUUTType.UUTTypeID);
			}
			CalibratingPeriodDAO.GetData();

			// Template for rows that change type: the last-updated instrument of the new type. It
			// is fetched at the first row whose type differs from the selection and, once found,
			// reused for the remaining rows.
			UUT lastUpdateUUT = null;
			foreach (UUT uut in UUTList) {
				if (uut.CurrentUUTType.UUTTypeID != SelectedUUTType.UUTTypeID && lastUpdateUUT == null) {
					lastUpdateUUT = UUTDAO.GetLastUpdateUUT(SelectedUUTType);
					if (lastUpdateUUT != null)
						lastUpdateUUT.SetAddStatus();
				}
				uut.CurrentUUTType = SelectedUUTType;

				// Without a template, values outside the new type's lists are replaced by the
				// first entry, so a grade of 2.5 against a list of {0.25, 0.4, 1.6} becomes 0.25;
				// both lists must be non-empty then. With a template, the row takes over its
				// tolerance, subtype, ranges, name, customer, model, connection type and other
				// information.
				if (lastUpdateUUT == null) {
					if (AccuracyTypeList != null && !AccuracyTypeList.Contains(uut.SelectedToleranceType))
						uut.SelectedToleranceType = AccuracyTypeList[0];
					if (AccuracyGradeCN != null && !AccuracyGradeCN.Contains(uut.ToleranceLevelSelectedItem))
						uut.ToleranceLevelSelectedItem = AccuracyGradeCN[0];
					if (!uut.CurrentUUTType.SubUUTTypeList.Contains(uut.UUTSubType))
						uut.UUTSubType = uut.CurrentUUTType.SubUUTTypeList.FirstOrDefault();
				}
				else {
					uut.SelectedToleranceType = lastUpdateUUT.SelectedToleranceType;
					uut.ToleranceLevelSelectedItem = lastUpdateUUT.ToleranceLevelSelectedItem;
					uut.UUTSubType = lastUpdateUUT.UUTSubType;
					uut.InputSignalURV = lastUpdateUUT.InputSignalURV;
					uut.InputSignalURV2 = lastUpdateUUT.InputSignalURV2;
					uut.InputSignalLRV = lastUpdateUUT.InputSignalLRV;
					uut.InputSignalLRV2 = lastUpdateUUT.InputSignalLRV2;
					uut.Name = lastUpdateUUT.Name;
					uut.Customer = lastUpdateUUT.Customer;
					uut.Model = lastUpdateUUT.Model;
					uut.ConnectionType = lastUpdateUUT.ConnectionType;
					uut.OtherInformation = lastUpdateUUT.OtherInformation;
				}

				// A sensor type missing from PressureSensorTypeList falls back to the list's first
				// entry.
				if (!PressureSensorTypeList.Contains(uut.PressureSensorType))
					uut.PressureSensorType = PressureSensorTypeList.FirstOrDefault();

				// Type defaults are reapplied. Some apply unconditionally (resolution 0.001 for
				// these types, 0.5 for sphygmomanometers); others apply only when the row has no
				// value yet (I/P converter units, atmospheric and scanner resolution).
				if (SelectedUUTType.UUTTypeID == UUTTypeConstant.P_DIGITAL_PREESURE_GAUGE || SelectedUUTType.UUTTypeID == UUTTypeConstant.P_TRANSMITTER || SelectedUUTType.UUTTypeID == UUTTypeConstant.P_SWITCHES || SelectedUUTType.UUTTypeID == UUTTypeConstant.P_SENSOR
					|| SelectedUUTType.UUTTypeID == UUTTypeConstant.P_LOCOMOTIVEPRESSUREGAUGE)
					uut.Resolution = 0.001;

				if (SelectedUUTType.UUTTypeID == UUTTypeConstant.P_PRESSURE_REGULATOR || SelectedUUTType.UUTTypeID == UUTTypeConstant.P_PRESSURE_REGULATORS_WITH_FLOWMETER) {
					uut.Resolution = 0.001;
					uut.Resolution2 = 0.001;
					uut.InputSignalUnitObject2 = GlobalParam.Instance.DefaultPressureUnit;
					uut.SelectedToleranceType2 = uut.SelectedToleranceType;
					uut.ASMEGrade2 = uut.ASMEGrade;
					uut.ToleranceLevelSelectedItem2 = uut.ToleranceLevelSelectedItem;
				}

				if (SelectedUUTType.UUTTypeID == UUTTypeConstant.P_PRESSURE_REGULATORS_WITH_FLOWMETER && uut.PressureRegulatorWithFlowmeterExtendInfo != null && MediumDensityListList != null && MediumDensityListList.Count > 0) {
					if (uut.PressureRegulatorWithFlowmeterExtendInfo.Flowmeter1Info.Density == null)
						uut.PressureRegulatorWithFlowmeterExtendInfo.Flowmeter1Info.Density = MediumDensityListList.FirstOrDefault();
					if (uut.PressureRegulatorWithFlowmeterExtendInfo.Flowmeter2Info.Density == null)
						uut.PressureRegulatorWithFlowmeterExtendInfo.Flowmeter2Info.Density = MediumDensityListList.FirstOrDefault();
				}

				if (SelectedUUTType.UUTTypeID == UUTTypeConstant.P_IPCONVERTERS) {
					if (!uut.Resolution.HasValue) uut.Resolution = 0.01;
					if (string.IsNullOrEmpty(uut.InputSignalUnit)) uut.InputSignalUnit = "mA";
					if (string.IsNullOrEmpty(uut.OutputSignalUnit)) uut.OutputSignalUnit = "kPa";
				}

				if (SelectedUUTType.UUTTypeID == UUTTypeConstant.P_ATMOSPHERIC_PRESSURE_SENSOR) {
					uut.PressureSensorType = PressureSensorType.A;
					uut.PressureTransimitterOutputSignalTypeObject = SignalType.ElectricSignal;
					if (!uut.Resolution.HasValue) uut.Resolution = 0.001;
				}

				// Scanner rows keep an existing channel count, but grade 0.05 and single-group
				// mode are forced on every pass.
				if (SelectedUUTType.UUTTypeID == UUTTypeConstant.P_PRESSURE_SCANNER) {
					if (!uut.ChannelCount.HasValue) {
						uut.ChannelCount = 16;
						ChannelCountChanged(uut);
					}
					if (!uut.Resolution.HasValue) uut.Resolution = 0.001;
					uut.ToleranceLevelSelectedItem = 0.05;
					uut.PressureScannerExtendInfo.IsMultiGroup = false;
					uut.PressureScannerExtendInfo.ChannelGroups = new ObservableCollection<PressureScannerChannelGroup>();
				}

				if (SelectedUUTType.UUTTypeID == UUTTypeConstant.P_SPHYGMOMANOMETER) {
					uut.Resolution = 0.5;
				}

				if (SelectedUUTType.UUTTypeID == UUTTypeConstant.P_BLOOD_PRESSURE_SIMULATOR) {
					uut.PressureSensorType = PressureSensorType.G;
					uut.SelectedToleranceType = AccuracyType.FixedValue;
				}

				// The switch regulation types are reset to unregulated whenever their columns are
				// shown, which discards earlier choices.
				if (IsShowSwitchDeadbandRegulateType) uut.SwitchDeadbandRegulateType = RegulateType.UnRegulate;
				if (IsShowSwitchSetPointRegulateType) uut.SwitchSetPointRegulateType = RegulateType.UnRegulate;

				// The period definition, when found, overwrites each row's interval and date type.
				if (calData != null) {
					uut.CalIntervalObject = calData.Value;
					uut.CalIntervalDateTypeObject = calData.DateType;
				}

				// Rebuilds each row's profile starting from its stored one, so the profile follows
				// the new type and ranges.
				EditUUTProfileMethod(uut, true);
			}

			// These column flags are set after the row loop, from the field settings and the
			// company value alone.
			IsShowCalCycle = DUTFiledSetting.Instance.CycleCalVisibility;
			IsShowCalDate = DUTFiledSetting.Instance.CalDateVisibility;
			IsShowDueDate = DUTFiledSetting.Instance.DueDateVisibility;
			IsShowUncertainty = ACalProductInfo.Company == CompanyName.Eldelix;
			IsShowTestConfigrationProfile = DUTFiledSetting.Instance.DUTProfileVisibility;
			IsShowInstallLocation = DUTFiledSetting.Instance.DUTInstallLocationVisibility;
			IsShowInstallMode = DUTFiledSetting.Instance.DUTInstallModeVisibility;
			IsShowConnectionType = DUTFiledSetting.Instance.ConnectionTypeVisibility;
			IsShowOtherInformation = DUTFiledSetting.Instance.OtherInformationVisibility;
			IsShowManufactureDate = DUTFiledSetting.Instance.ManufactureDateVisibility;
			IsShowRemark = DUTFiledSetting.Instance.RemarkVisibility;
		}

		/// <summary>
		/// Opens the custom accuracy editor for the selected row. It does nothing for an
		/// out-of-range index and shows an error instead when the row's range or unit is missing.
		/// </summary>
		private void CustomAccuracy()
		{
			string title = string.Empty;
			if (UUTSelectedIndex < 0 || UUTSelectedIndex >= UUTList.Count)
				return;
			// The dialog title depends on whether the selected row is new or already exists.
			if (UUTList[UUTSelectedIndex].IsNew)
				title = LanguageHelper.Instance.GetString("LANG_UUT_TESTCONFIGURATION_NEWCUSTOMACCURACY");
			else
				title = LanguageHelper.Instance.GetString("LANG_UUT_TESTCONFIGURATION_EDITCUSTOMACCURACY");
			if (UUTList[UUTSelectedIndex].InputSignalLRV == null || UUTList[UUTSelectedIndex].InputSignalURV == null || string.IsNullOrEmpty(UUTList[UUTSelectedIndex].InputSignalUnit))
			{
				ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_CONFIG_RANGE_BEFORE_STARTCAL"));
			}
			else
			{
				// Existing segment accuracies are dropped when the custom range no longer matches
				// the row's input range and unit. A custom range of 0–10 kPa on a row that is now
				// 0–16 kPa is discarded before the dialog opens.
				if (UUTList[UUTSelectedIndex].CustomAccuracyRangeMin != (double)UUTList[UUTSelectedIndex].InputSignalLRV || UUTList[UUTSelectedIndex].CustomAccuracyRangeMax != (double)UUTList[UUTSelectedIndex].InputSignalURV || UUTList[UUTSelectedIndex].CustomAccuracyRangeUnit != UUTList[UUTSelectedIndex].InputSignalUnit)
                {
					UUTList[UUTSelectedIndex].SegmentAccuracy = null;
				}
				NewCustomAccuracyViewModel sav = new NewCustomAccuracyViewModel(UUTList[UUTSelectedIndex]) { Title = title };
				bool? customAccuracyResult = _uiVisualizer.ShowDialog("Cal2UI_BaseData_NewCustomAccuracyView", sav, MyWindow);
			}
		}
		#region AccuracySelectedIndexChange
		/// <summary>
		/// Copies the selected row's tolerance type to every row, then adjusts per-type data. Full
		/// span copies ToleranceFullSpan into ToleranceSpan. Grade sets an ASME grade (A4 for new
		/// rows or when the current grade is not offered). Verification level takes a grade from
		/// AccuracyGradeCN and copies it into ToleranceSpan. Custom leaves the row untouched.
		/// </summary>
		private void AccuracySelectedIndexChange() {
			AccuracyType type = UUTList[UUTSelectedIndex].SelectedToleranceType;
			foreach (UUT uut in UUTList) {
				uut.SelectedToleranceType = type;
				// The type is re-resolved against AccuracyTypeList after it has been assigned to
				// the current row. From the second row on, rows receive the list's own instance,
				// or its first entry when the type is Unknow or not offered.
				if (type == AccuracyType.Unknow || !AccuracyTypeList.Contains(type))
					type = AccuracyTypeList[0];
				else
					type = AccuracyTypeList.Where(t => t.TypeID == type.TypeID).FirstOrDefault();

				if (type == AccuracyType.FullSpan) {
					uut.ToleranceSpan = uut.ToleranceFullSpan;
				}
				else if (type == AccuracyType.Grade) {
					if (uut.IsNew) uut.ASMEGrade = ASMEGradeType.A4;
					if (uut.ASMEGrade == ASMEGradeType.Unknow || !AccuracyGradeList.Contains(uut.ASMEGrade))
						uut.ASMEGrade = AccuracyGradeList.Where(t => t.TypeID == ASMEGradeType.A4.TypeID).FirstOrDefault();
					else
						uut.ASMEGrade = AccuracyGradeList.Where(t => t.TypeID == uut.ASMEGrade.TypeID).FirstOrDefault();
				}
				else if (type == AccuracyType.Custom) {
					continue;
				}
				else if (type == AccuracyType.VerificationLevel) {
					if (!AccuracyGradeCN.Contains(uut.ToleranceLevelSelectedItem) && AccuracyGradeCN!=null)
						uut.ToleranceLevelSelectedItem = AccuracyGradeCN[0];

					uut.ToleranceSpan = uut.ToleranceLevelSelectedItem;
				}
			}
		}
		#endregion
		#region SetUUTAdditionalInformation
		/// <summary>
		/// Pushes the global dial gauge scale multiplier setting into dial pressure gauge rows and
		/// clears it on all other rows. It is called from the SelectedUUTType setter.
		/// </summary>
		public void SetUUTAdditionalInformation() {
			if (UUTList != null && UUTList.Count > 0) {
				foreach (UUT uut in UUTList) {
					if (uut != null) {
				if (uut.UUTTypeID == UUTTypeConstant.P_DIAL_PRESSURE_GAUGE ){
							uut.EnableScaleMultiplier = GlobalParam.Instance.DialPressureGauge.EnableScaleMultiplier;
						} 
						else {
							uut.EnableScaleMultiplier = false;
						}
					}
				}
			}
		}
		#endregion
		#region GetSerialNumberNewMethod
		/// <summary>
		/// Fills the six number fields of a row. From the database, the DAO result is used by
		/// position: 0 factory, 1 sample, 2 consignation, 3 reserve one, 4 reserve two, 5 DUT
		/// number, and fewer results than requested leave the row unchanged. Otherwise the current
		/// last row of UUTList is the basis, each number advanced by its increment, with a fall
		/// back to the database when the list is empty.
		/// </summary>
		private void GetSerialNumberNewMethod(UUT uut, bool getSerialNumberFromDB) {
			if (getSerialNumberFromDB)
			{
				ObservableCollection<SerialNumber> serialNumbers = null;
				try
				{
					// Six parameter type IDs are requested, one per number field; the count check
					// below compares the result against this list's length.
					ObservableCollection<int> parameterTypeIds = new ObservableCollection<int>() { 100, 200, 300, 700, 800, 1300 };
					serialNumbers = SerialNumberDAO.GetUUTSerialNumber(parameterTypeIds,
						uut.CurrentUUTClassification.ClassID, uut.CurrentUUTType.UUTTypeID, uut.Name, false);
					if (serialNumbers == null || serialNumbers.Count < parameterTypeIds.Count)
						return;
					// A text function handler built for this row is attached to every fetched
					// number before they are assigned.
					SerialNumber.SetTextFunctionHandler(serialNumbers, new TextFunctionAssist(uut));
					uut.FactoryNoSerialNumber = serialNumbers[0];
					uut.SampleNoSerialNumber = serialNumbers[1];
					uut.ConsignationNoSerialNumber = serialNumbers[2];
					uut.ReserveNoOneSerialNumber = serialNumbers[3];
					uut.ReserveNoTwoSerialNumber = serialNumbers[4];
                    uut.DUTNoSerialNumber = serialNumbers[5];
				}
				catch (Exception e)
				{
					ExceptionHelper.HandleException(e, false);
				}
			}
			else
			{
				UUT lastUpdateUUT = UUTList.LastOrDefault();
				if (lastUpdateUUT == null)
				{
					// An empty list means this is the first row, so its numbers come from the
					// database even though the caller passed false.
					GetSerialNumberNewMethod(uut, true);
				}
				else
				{
					uut.FactoryNoSerialNumber = GetIncreasedLocalSerialNumber(lastUpdateUUT.FactoryNoSerialNumber);
					uut.SampleNoSerialNumber = GetIncreasedLocalSerialNumber(lastUpdateUUT.SampleNoSerialNumber);
					uut.ConsignationNoSerialNumber = GetIncreasedLocalSerialNumber(lastUpdateUUT.ConsignationNoSerialNumber);
					uut.ReserveNoOneSerialNumber = GetIncreasedLocalSerialNumber(lastUpdateUUT.ReserveNoOneSerialNumber);
					uut.ReserveNoTwoSerialNumber = GetIncreasedLocalSerialNumber(lastUpdateUUT.ReserveNoTwoSerialNumber);
                    uut.DUTNoSerialNumber = GetIncreasedLocalSerialNumber(lastUpdateUUT.DUTNoSerialNumber);
				}
			}
		}
		/// <summary>
		/// 获取本地Increased的序列号
		/// 使用场合有：复制和增加非第一行数据时
		/// </summary>
		/// <param name="preIncreased"></param>
		/// <returns></returns>
		private SerialNumber GetIncreasedLocalSerialNumber(SerialNumber preIncreased) {
			// Returns null for null input; otherwise it returns the given number with DataBegin
			// advanced by one step. DataBegin 120 with DataIncrement 1 gives 121, and with
			// increment 5 gives 125.
			SerialNumber result = null;
			if (preIncreased != null) {
				result = preIncreased;
				result.DataBegin = preIncreased.DataBegin + preIncreased.DataIncrement;
			}
			return result;
		}
		#endregion

		/// <summary>
		/// Checks every row and collects all problems into one message instead of stopping at the
		/// first, then shows that message as an error. Each line starts with the localized ID label
		/// and the row's SequenceNumber, followed by the localized name of the missing or invalid
		/// field.
		/// </summary>
		private bool ValidUUTData() {
			bool isValid = true;
			string validString = string.Empty;
			string commonText = LanguageHelper.Instance.GetString("LANG_MODULE_UUT_ID") + ": [{0}] ," + LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_VAILD");
			foreach (UUT uut in UUTList) {
				if (DUTFiledSetting.Instance.DUTNameVisibility && string.IsNullOrEmpty(uut.Name)) {
					validString += string.Format(commonText + LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_UUTNAME") + "\r\n", uut.SequenceNumber);
					isValid = false;
				}

				// Regulator rows are exempt from the required factory number.
				if (GlobalParam.Instance.FactoryNoSetting.IsNecessary && string.IsNullOrEmpty(uut.FactoryNo) && uut.CurrentUUTType.UUTTypeID != UUTTypeConstant.P_PRESSURE_REGULATOR && uut.CurrentUUTType.UUTTypeID != UUTTypeConstant.P_PRESSURE_REGULATORS_WITH_FLOWMETER) {
					validString += string.Format(commonText + "{1}\r\n", uut.SequenceNumber, GlobalParam.Instance.FactoryNoSetting.Name);
					isValid = false;
				}

				if (GlobalParam.Instance.SampleNoSetting.IsNecessary && string.IsNullOrEmpty(uut.SampleNo)) {
					validString += string.Format(commonText + "{1}\r\n", uut.SequenceNumber, GlobalParam.Instance.SampleNoSetting.Name);
					isValid = false;
				}

				if (GlobalParam.Instance.ConsignationNoSetting.IsNecessary && string.IsNullOrEmpty(uut.ConsignationNo)) {
					validString += string.Format(commonText + "{1}\r\n", uut.SequenceNumber, GlobalParam.Instance.ConsignationNoSetting.Name);
					isValid = false;
				}
				// Reserve numbers are required only while their column is visible, and the DUT
				// number only while its setting is in use.
				if (IsShowReserveNoOne && GlobalParam.Instance.ReserveNoOneSetting.IsNecessary && string.IsNullOrEmpty(uut.ReserveNoOne)) {
					validString += string.Format(commonText + "{1}\r\n", uut.SequenceNumber, GlobalParam.Instance.ReserveNoOneSetting.Name);
					isValid = false;
				}
				if (IsShowReserveNoTwo && GlobalParam.Instance.ReserveNoTwoSetting.IsNecessary && string.IsNullOrEmpty(uut.ReserveNoTwo)) {
					validString += string.Format(commonText + "{1}\r\n", uut.SequenceNumber, GlobalParam.Instance.ReserveNoTwoSetting.Name);
					isValid = false;
				}

                if (GlobalParam.Instance.DUTNoSetting.IsUsing && GlobalParam.Instance.DUTNoSetting.IsNecessary && string.IsNullOrEmpty(uut.DUTNo))
                {
                    validString += string.Format(commonText + "{1}\r\n", uut.SequenceNumber, GlobalParam.Instance.DUTNoSetting.Name);
                    isValid = false;
                }

				// 压力类型
				if (uut.PressureSensorType == PressureSensorType.Unknow) {
					validString += string.Format(commonText + LanguageHelper.Instance.GetString("LANG_UUT_PRESSURETYPE") + "\r\n", uut.SequenceNumber);
					isValid = false;
				}

				// 使用条件
				if (IsShowServiceCondition && uut.ServiceCondition == ServiceConditionType.Unknown) {
					validString += string.Format(commonText + LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_USECONDITION") + "\r\n", uut.SequenceNumber);
					isValid = false;
				}

                //测量范围
				if (!uut.IsValialRange()) {
                    // Regulators report a range failure under the high-range label; their low
                    // range is checked separately through IsValialRange2.
                    if (uut.CurrentUUTType.UUTTypeID == UUTTypeConstant.P_PRESSURE_REGULATOR || uut.CurrentUUTType.UUTTypeID == UUTTypeConstant.P_PRESSURE_REGULATORS_WITH_FLOWMETER)
                    {
                        validString += string.Format(commonText + LanguageHelper.Instance.GetString("LANG_COMMON_MEASUREMENTRANGE_HIGH") + "\r\n", uut.SequenceNumber);
                    }
                    else validString += string.Format(commonText + LanguageHelper.Instance.GetString("LANG_UUT_RANGE") + "\r\n", uut.SequenceNumber);
					isValid = false;
				}

                if ((uut.CurrentUUTType.UUTTypeID == UUTTypeConstant.P_PRESSURE_REGULATOR || uut.CurrentUUTType.UUTTypeID == UUTTypeConstant.P_PRESSURE_REGULATORS_WITH_FLOWMETER) && !uut.IsValialRange2())
                {
                    validString += string.Format(commonText + LanguageHelper.Instance.GetString("LANG_COMMON_MEASUREMENTRANGE_LOW") + "\r\n", uut.SequenceNumber);
                    isValid = false;
                }

				//精度等级或允许误差
				if (!uut.IsValialAccuracy()) {
					validString += string.Format(commonText + LanguageHelper.Instance.GetString("LANG_UUT_ACCURACY") + "\r\n", uut.SequenceNumber);
					isValid = false;
				}

				//分辨力
				if (uut.UUTResolution == null || Double.IsNaN((double)uut.UUTResolution)) {
					// Resolution must be present and not NaN; regulators need a valid second
					// resolution too.
					validString += string.Format(commonText + LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_RESOLUTIONNOUN") + "\r\n", uut.SequenceNumber);
					isValid = false;
				}

                //分辨力
                if ((uut.CurrentUUTType.UUTTypeID == UUTTypeConstant.P_PRESSURE_REGULATOR || uut.CurrentUUTType.UUTTypeID == UUTTypeConstant.P_PRESSURE_REGULATORS_WITH_FLOWMETER) && (uut.UUTResolution2 == null || Double.IsNaN((double)uut.UUTResolution2)))
                {
                    validString += string.Format(commonText + LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_RESOLUTIONNOUN") + "\r\n", uut.SequenceNumber);
                    isValid = false;
                }

				//标准器装置编号
                if ((uut.CurrentUUTType.UUTTypeID == UUTTypeConstant.P_PRESSURE_REGULATOR || uut.CurrentUUTType.UUTTypeID == UUTTypeConstant.P_PRESSURE_REGULATORS_WITH_FLOWMETER) && string.IsNullOrEmpty(uut.InnerModule1SN))
                {
                    validString += string.Format(commonText + LanguageHelper.Instance.GetString("LANG_LABDEVICEQRTYPE_LABDEVICENO_HIGH") + "\r\n", uut.SequenceNumber);
                    isValid = false;
                }

                //标准器装置编号
                if ((uut.CurrentUUTType.UUTTypeID == UUTTypeConstant.P_PRESSURE_REGULATOR || uut.CurrentUUTType.UUTTypeID == UUTTypeConstant.P_PRESSURE_REGULATORS_WITH_FLOWMETER) && string.IsNullOrEmpty(uut.InnerModule2SN))
                {
                    validString += string.Format(commonText + LanguageHelper.Instance.GetString("LANG_LABDEVICEQRTYPE_LABDEVICENO_LOW") + "\r\n", uut.SequenceNumber);
                    isValid = false;
                }

                // Regulators with flowmeter also need both flowmeter serial numbers, positive
                // flowmeter grades, and complete flow ranges whose upper bound is above the lower
                // one: 0–10 passes, 10–10 fails.
                if (uut.CurrentUUTType.UUTTypeID == UUTTypeConstant.P_PRESSURE_REGULATORS_WITH_FLOWMETER)
                {
                    //流量计编号
                    if (string.IsNullOrEmpty(uut.PressureRegulatorWithFlowmeterExtendInfo.Flowmeter1Info.SN))
                    {
                        validString += string.Format(commonText + LanguageHelper.Instance.GetString("LANG_MODULE_UUT_FLOWMETER1") + LanguageHelper.Instance.GetString("LANG_LABDEVICEQRTYPE_LABDEVICENO") + "\r\n", uut.SequenceNumber);
                        isValid = false;
                    }
                    //流量计编号
                    if (string.IsNullOrEmpty(uut.PressureRegulatorWithFlowmeterExtendInfo.Flowmeter2Info.SN))
                    {
                        validString += string.Format(commonText + LanguageHelper.Instance.GetString("LANG_MODULE_UUT_FLOWMETER2") + LanguageHelper.Instance.GetString("LANG_LABDEVICEQRTYPE_LABDEVICENO") + "\r\n", uut.SequenceNumber);
                        isValid = false;
                    }

                    //标准器装置测量范围
                    if (uut.PressureRegulatorWithFlowmeterExtendInfo.Flowmeter1Info.InputSignalL == null
                        || uut.PressureRegulatorWithFlowmeterExtendInfo.Flowmeter1Info.InputSignalU == null
                        || uut.PressureRegulatorWithFlowmeterExtendInfo.Flowmeter1Info.InputSignalUnitObject == null
                        || uut.PressureRegulatorWithFlowmeterExtendInfo.Flowmeter1Info.InputSignalU <= uut.PressureRegulatorWithFlowmeterExtendInfo.Flowmeter1Info.InputSignalL)
                    {
                        validString += string.Format(commonText + LanguageHelper.Instance.GetString("LANG_COMMON_MEASUREMENTRANGE_FLOWMETER1") + "\r\n", uut.SequenceNumber);
                        isValid = false;
                    }
                    //标准器装置测量范围
                    if (uut.PressureRegulatorWithFlowmeterExtendInfo.Flowmeter2Info.InputSignalL == null
                        || uut.PressureRegulatorWithFlowmeterExtendInfo.Flowmeter2Info.InputSignalU == null
                        || uut.PressureRegulatorWithFlowmeterExtendInfo.Flowmeter2Info.InputSignalUnitObject == null
                        || uut.PressureRegulatorWithFlowmeterExtendInfo.Flowmeter2Info.InputSignalU <= uut.PressureRegulatorWithFlowmeterExtendInfo.Flowmeter2Info.InputSignalL)
                    {
                        validString += string.Format(commonText + LanguageHelper.Instance.GetString("LANG_COMMON_MEASUREMENTRANGE_FLOWMETER2") + "\r\n", uut.SequenceNumber);
                        isValid = false;
                    }
                    //被检流量计精度
                    if (uut.PressureRegulatorWithFlowmeterExtendInfo.Flowmeter1Info.ToleranceLevelSelectedItem <= 0)
                    {
                        validString += string.Format(commonText + LanguageHelper.Instance.GetString("LANG_MODULE_UUT_FLOWMETER1") + LanguageHelper.Instance.GetString("LANG_UUT_ACCURACY") + "\r\n", uut.SequenceNumber);
                        isValid = false;
                    }
                    //被检流量计精度
                    if (uut.PressureRegulatorWithFlowmeterExtendInfo.Flowmeter2Info.ToleranceLevelSelectedItem <= 0)
                    {
                        validString += string.Format(commonText + LanguageHelper.Instance.GetString("LANG_MODULE_UUT_FLOWMETER2") + LanguageHelper.Instance.GetString("LANG_UUT_ACCURACY") + "\r\n", uut.SequenceNumber);
                        isValid = false;
                    }
                }

				//校准周期、校准有效期间
				if (!uut.IsCycleCal.HasValue || (uut.IsCycleCal.Value && (uut.CalIntervalObject <= 0 || uut.CalIntervalDateTypeObject == null || uut.CalIntervalDateTypeObject == CalibrationIntervalDateType.None))) {
					// IsCycleCal must be set. When it is true, the interval must be above 0 and
					// have a date type other than None.
					validString += string.Format(commonText + LanguageHelper.Instance.GetString("LANG_DATETIME_CALIBRATIONVERIFICATIONCYCLE") + "\r\n", uut.SequenceNumber);
					isValid = false;
				}

				// 精密压力表变送器类型
				if (uut.CurrentUUTType.UUTTypeID == UUTTypeConstant.P_PRECISE_DIAL_PRESSURE_GAUGE && uut.UUTSubType == null) {
					validString += string.Format(commonText + LanguageHelper.Instance.GetString("LANG_DOMAIN_PRECISIONPRESSUREGAUGETYPE") + "\r\n", uut.SequenceNumber);
					isValid = false;
				}

				// 压力变送器类型
				if (uut.CurrentUUTType.UUTTypeID == UUTTypeConstant.P_TRANSMITTER && uut.UUTSubType == null) {
					validString += string.Format(commonText + LanguageHelper.Instance.GetString("LANG_PROFILE_TRANSMITTERTYPE") + "\r\n", uut.SequenceNumber);
					isValid = false;
				}

				// 传输函数
				if (uut.CurrentUUTType.UUTTypeID == UUTTypeConstant.P_TRANSMITTER && uut.TransferFunctionObject == DomainModel.TransferFunction.Unknow) {
					validString += string.Format(commonText + LanguageHelper.Instance.GetString("LANG_MODULE_UUT_TRANSFERFUNCTION") + "\r\n", uut.SequenceNumber);
					isValid = false;
				}

				// 输出信号
				if ((uut.CurrentUUTType.UUTTypeID == UUTTypeConstant.P_TRANSMITTER || uut.CurrentUUTType.UUTTypeID == UUTTypeConstant.P_IPCONVERTERS || uut.CurrentUUTType.UUTTypeID == UUTTypeConstant.P_ATMOSPHERIC_PRESSURE_SENSOR) &&
					(uut.OutputSignalLRV == null || uut.OutputSignalURV == null || string.IsNullOrEmpty(uut.OutputSignalUnit))) {
					validString += string.Format(commonText + LanguageHelper.Instance.GetString("LANG_UUT_OUTPUTSINGAL") + "\r\n", uut.SequenceNumber);
					isValid = false;
				}

				// 电控压力表电接点类型
				if (uut.CurrentUUTType.UUTTypeID == UUTTypeConstant.P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE && uut.ElectricContactType == ElectricContactPressureGaugeType.Unknow) {
					validString += string.Format(commonText + LanguageHelper.Instance.GetString("LANG_DOMAIN_ELECTRICCONTACTPRESSUREGAUGETYPE_TYPE") + "\r\n", uut.SequenceNumber);
					isValid = false;
				}

				// 电控压力表电接点调整方式
				if (uut.CurrentUUTType.UUTTypeID == UUTTypeConstant.P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE && uut.ElectricContactAdjustType == ElectricContactPressureGaugeAdjustType.Unknow) {
					validString += string.Format(commonText + LanguageHelper.Instance.GetString("LANG_PROFILE_ELECTRICCONTACTADJUSTTYPE") + "\r\n", uut.SequenceNumber);
					isValid = false;
				}

				// 压力开关设定点回差类型
				if (uut.CurrentUUTType.UUTTypeID == UUTTypeConstant.P_SWITCHES && uut.SwitchSetPointRegulateType == RegulateType.Unknow) {
					validString += string.Format(commonText + LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SETPOINTTYPE") + "\r\n", uut.SequenceNumber);
					isValid = false;
				}

				// 压力开关设定点回差类型
				if (uut.CurrentUUTType.UUTTypeID == UUTTypeConstant.P_SWITCHES && uut.SwitchDeadbandRegulateType == RegulateType.Unknow) {
					validString += string.Format(commonText + LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEADBANDTYPE") + "\r\n", uut.SequenceNumber);
					isValid = false;
				}

				// 压力传感器 输出信号
				if (uut.CurrentUUTType.UUTTypeID == UUTTypeConstant.P_SENSOR && string.IsNullOrEmpty(uut.OutputSignalUnit)) {
					validString += string.Format(commonText + LanguageHelper.Instance.GetString("LANG_UUT_OUTPUTSINGAL") + "\r\n", uut.SequenceNumber);
					isValid = false;
				}

				// 压力传感器 线性类型
				if (uut.CurrentUUTType.UUTTypeID == UUTTypeConstant.P_SENSOR && uut.SensorLinearTypeObject == SensorLinearType.Unknow) {
					validString += string.Format(commonText + LanguageHelper.Instance.GetString("LANG_MODULE_UUT_SENSORLINEARTYPE") + "\r\n", uut.SequenceNumber);
					isValid = false;
				}

				// 压力传感器 工作线
				if (uut.CurrentUUTType.UUTTypeID == UUTTypeConstant.P_SENSOR && uut.SensorWorkLineObject == SensorWorkLine.Unknow) {
					validString += string.Format(commonText + LanguageHelper.Instance.GetString("LANG_MODULE_UUT_SENSORWORKLINE") + "\r\n", uut.SequenceNumber);
					isValid = false;
				}

				// A sphygmomanometer range may not start below zero.
				if (uut.CurrentUUTType.UUTTypeID == UUTTypeConstant.P_SPHYGMOMANOMETER && uut.InputSignalLRV < 0.0) {
					validString += string.Format(commonText + LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_RANGEDOWNLESSTHANZERO") + "\r\n", uut.SequenceNumber);
					isValid = false;
				}
			}

			if (!isValid) ACalMessageBox.ShowError(validString);
			return isValid;
		}

		/// <summary>
		/// 与数库比较，同一批次的仪器是否重码。
		/// 混装情况下，同批次有重码，会造成当天结果上传后台回来的连续码错误
		/// </summary>
		/// <returns></returns>
		private bool ValidUUTUnique() {
			// Checks each non-temporary row against the database through UUTDAO.IsUniqueCheck and
			// lists every conflicting field per row under one common heading. Temporary rows skip
			// this check.
			bool isValid = true;
			string validString = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTDATAUNIQUEINVALIDINFO") + "\r\n";
			foreach (UUT uut in UUTList) {
				// 标定样品点重码验证
				if (uut.IsTemporaryUUT)
					continue;

				// Filled by IsUniqueCheck with one text per conflicting field of this row.
				ObservableCollection<string> errorUUTType = new ObservableCollection<string>();
				bool result = UUTDAO.IsUniqueCheck(uut, out errorUUTType);
				if (!result) {
					if (errorUUTType.Count > 0) {
						foreach (string str in errorUUTType) {
							validString += string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_UUT_ID") + ":{0}.  " + str + "\r\n", uut.SequenceNumber);
						}
					}
					isValid = false;
				}
			}
			if (!isValid) ACalMessageBox.ShowError(validString);
			return isValid;
		}

		/// <summary>
		/// 保存客户
		/// </summary>
		/// <param name="dutToUpdate"></param>
		private void SaveCustomer(UUT dutToUpdate) {
		    // Resolves CustomerText to a customer record by trying the cache, then the database by
		    // name. If both fail, it creates a new record by executing NewCustomerViewModel's OK
		    // command, copied from the row's Customer when it has one. A found or created customer
		    // is cached and linked, and CustomerText is rewritten to its name; a blank text
		    // unlinks the customer and clears NewCustomerID.
		    Customer customer = null;
		    string name = dutToUpdate.CustomerText;
		    if (!string.IsNullOrWhiteSpace(name)) {
		        //先从缓存中查找
		        _CustomerBuffer.TryGetValue(name, out customer);

		        //缓存中没有，则从数据库查找
		        if (customer == null) {
		            customer = CustomerDAO.GetDataByCustomerName(name);
		        }

		        //数据库没有，则新建客户
		        if (customer == null) {
		            if (dutToUpdate.Customer != null) {
		                customer = dutToUpdate.Customer.Clone();
		            }
		            else {
		                customer = new Customer { Name = dutToUpdate.CustomerText };
		            }
		            NewCustomerViewModel svm = new NewCustomerViewModel(customer);
		            svm.OKCommand.Execute(null);
		        }
		    }

		    //客户关联
		    if (customer != null) {
		        //缓存当前客户
		        if (!_CustomerBuffer.ContainsKey(name)) {
		            // Cached under the row's text, so later rows in the same pass with the same
		            // text reuse it without a database lookup.
		            _CustomerBuffer.Add(name , customer);
		        }

		        // Linking sets the object, its NewCustomerID and the display text together so they
		        // stay in agreement.
		        dutToUpdate.Customer = customer;
		        dutToUpdate.NewCustomerID = customer.NewCustomerID;
		        dutToUpdate.CustomerText = customer.Name;
		    }
		    else {
		        dutToUpdate.Customer = null;
		        dutToUpdate.NewCustomerID = string.Empty;
		    }
		}

		/// <summary>
		/// Checks the rows against each other through UUTDAO.IsUniqueList and lists each conflict.
		/// Unlike the other checks, it reports through an information box.
		/// </summary>
		private bool CurrentListIsUnique() {
			bool isValid = true;
			string validString = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTDATAUNIQUEINVALIDINFO") + "\r\n";

			ObservableCollection<string> errorUUTType = new ObservableCollection<string>();
			bool result = UUTDAO.IsUniqueList(UUTList, out errorUUTType);
			if (!result) {
				if (errorUUTType.Count > 0) {
					foreach (string str in errorUUTType) {
						validString += "  >" + str + "\r\n";
					}
				}
				isValid = false;
			}
			if (!isValid) ACalMessageBox.ShowInfo(validString);
			return isValid;
		}

		#endregion methods

		#region visibility
		/// <summary>
		/// Toggles the copy panel; Copy also hides it after copying.
		/// </summary>
		public void ChangeVisiblityOfCopyPanel() {
			CopyPanelVisiblity =! CopyPanelVisiblity;
		}

		/// <summary>
		/// 开始校准
		/// </summary>
		private void StartCal() {
			// Validates the rows, saves them through the user plugin when auto-save is enabled,
			// marks them as plugin rows and raises the close request. Calibration is started here
			// only when the dialog was not opened from a test program. Exceptions are logged, not
			// rethrown.
			try {
				if (!DataProcessBeforeSave()) return;
				// The auto-save result does not decide whether the method continues; SaveAndCal,
				// by contrast, continues only when its save succeeds.
				if (UserPluginProfile.EnabledAutoSaveUUT) {
					UUTResponseMsg msg = new UUTResponseMsg() { UUTList = UUTList, UniqueNoList = _UniqueNoList };
					UserPlugin.SearchUUTHelper.SaveUUT(msg, GlobalParam.Instance.LoginUser.NewUserID);
				}
				foreach (UUT uut in UUTList) uut.IsUserPluinUUT = true;
				RaiseCloseRequest(true);
				if (!IsTestProgramEntry) {
					TestProgramHelper tpHelper = new TestProgramHelper();
					tpHelper.ParentViewKey = "Module_Class_Home";
					tpHelper.StartCalibration(this.UUTList);
				}
			}
			catch (Exception exp) {
				Cal2Logger.Instance.Exception(exp);
			}
		}
		/// <summary>
		/// 保存并开始校准
		/// </summary>
		private void SaveAndCal() {
			// Like StartCal, but saving through the plugin is mandatory: only when SaveUUT
			// succeeds does the dialog close and, outside test-program entry, calibration start.
			// The rows are not flagged as plugin rows here.
			try {
				if (!DataProcessBeforeSave()) return;
				UUTResponseMsg msg = new UUTResponseMsg() { UUTList = UUTList, UniqueNoList = _UniqueNoList };
				if (UserPlugin.SearchUUTHelper.SaveUUT(msg, GlobalParam.Instance.LoginUser.NewUserID)) {
					RaiseCloseRequest(true);
					if (!IsTestProgramEntry) {
						TestProgramHelper tpHelper = new TestProgramHelper();
						tpHelper.ParentViewKey = "Module_Class_Home";
						tpHelper.StartCalibration(this.UUTList);
					}
				}
			}
			catch (Exception exp) {
				Cal2Logger.Instance.Exception(exp);
			}
		}
		/// <summary>
		/// 加入A表
		/// </summary>
		private void AddToACal() {
			// Saves through the plugin with its message shown and closes on success; no
			// calibration is started.
			try {
				if (!DataProcessBeforeSave()) return;
				UUTResponseMsg msg = new UUTResponseMsg() { UUTList = UUTList, UniqueNoList = _UniqueNoList };
				if (UserPlugin.SearchUUTHelper.SaveUUT(msg, GlobalParam.Instance.LoginUser.NewUserID, showMsg: true)) {
					RaiseCloseRequest(true);
				}
			}
			catch (Exception exp) {
				Cal2Logger.Instance.Exception(exp);
			}
		}

		/// <summary>
		/// 添加进校准列表
		/// </summary>
		private void AddInToCalList() {
			// Same flow as AddToACal, but the rows go through AddToCalList instead of SaveUUT.
			try {
				if (!DataProcessBeforeSave()) return;
				UUTResponseMsg msg = new UUTResponseMsg() { UUTList = UUTList, UniqueNoList = _UniqueNoList };
				if (UserPlugin.SearchUUTHelper.AddToCalList(msg, GlobalParam.Instance.LoginUser.NewUserID, showMsg: true)) {
					RaiseCloseRequest(true);
				}
			}
			catch (Exception exp) {
				Cal2Logger.Instance.Exception(exp);
			}
		}
		#endregion visibility

        /// <summary>
        /// Seeds the field-settings dialog with the first row's features when there is one, shows
        /// it, and then reruns SetUUTColumns so changed visibility settings take effect. That rerun
        /// also reapplies type defaults and rebuilds every row's profile.
        /// </summary>
        void OpenDUTFiledSetting()
        {
			if (UUTList != null && UUTList.Count > 0)
				DUTFSetting.InitDUTFeatureData(UUTList.FirstOrDefault());
			_uiVisualizer.ShowDialog("DUTFiledsSettingView", DUTFSetting);
			SetUUTColumns();
        }

        /// <summary>
        /// Opens dictionary management for one category, then replaces the matching suggestion list
        /// with the dictionary values, whatever the dialog returned. The manufacturer, install mode
        /// and install location dictionaries are global (no type ID); the others are scoped to the
        /// selected type.
        /// </summary>
        void ManageDictionary(DictionaryCategory category)
        {
            int? uutTypeId = SelectedUUTType.UUTTypeID;
            if (category == DictionaryCategory.Manufacturer|| category == DictionaryCategory.InstallMode || category == DictionaryCategory.InstallLocation)
                uutTypeId = null;

            SystemDictionaryManagementViewModel dvm = new SystemDictionaryManagementViewModel(category, uutTypeId);
            var result = _uiVisualizer.ShowDialog("Cal2UI_System_DictionaryManagementView", dvm, MyViewWindow);

            ObservableCollection<string> strList = new ObservableCollection<string>(dvm.SystemDics.Select(t => t.Value).ToList());
            if (category == DictionaryCategory.UUTName)
            {
                UUTNames = strList;
            }
            else if (category == DictionaryCategory.Specification)
            {
                UUTModelList = strList;
            }
            else if (category == DictionaryCategory.Manufacturer)
            {
                UUTManufacturerNameList = strList;
            }
            else if (category == DictionaryCategory.InstallLocation)
            {
                UUTInstallLocationList = strList;
            }
            else if(category == DictionaryCategory.InstallMode)
            {
                UUTInstallModeList = strList;
            }
            else if(category == DictionaryCategory.ConnectionType)
            {
                UUTConnectionTypeList = strList;
            }
            else if (category == DictionaryCategory.OtherInformation)
            {
                UUTOtherInformationList = strList;
            }
        }

        #region command
        /// <summary>
        /// Created in the constructor; its handler acts on the selected row and does not use the
        /// command parameter.
        /// </summary>
        public IDelegateCommand PowerSupplyTypeChangedCommand { get; private set; }
		#endregion
		#region properities
		/// <summary>
		/// Power supply column, shown only for transmitters.
		/// </summary>
		private bool _IsShowPowerSupply;
		public bool IsShowPowerSupply {
			get { return _IsShowPowerSupply; }
			set {
				SetPropertyValue(ref _IsShowPowerSupply, value, () => IsShowPowerSupply);
			}
		}

		/// <summary>
		/// Supply types for transmitters, loaded once in the constructor.
		/// </summary>
		private List<PressureTransmitterSupplyType> _SupplyTypeList;
		public List<PressureTransmitterSupplyType> SupplyTypeList {
			get { return _SupplyTypeList; }
			set {
				SetPropertyValue(ref _SupplyTypeList, value, "SupplyTypeList");
			}
		}
		#endregion
		/// <summary>
		/// A two-wire device without supply gets a supply value of 0, and any other supply type
		/// gets 24. The types are compared by ID.
		/// </summary>
		private void PowerSupplyTypeChanged(Object obj) {
			if (UUTList[UUTSelectedIndex].PressureTransimitterPowerSupplyType.ID == PressureTransmitterSupplyType.TwoWithoutPowerSupply.ID) {
				UUTList[UUTSelectedIndex].PowerSupplyValue = 0;
			}
			else {
				UUTList[UUTSelectedIndex].PowerSupplyValue = 24;
			}
		}
        #region 压力调压器(多通道)命令绑定
        /// <summary>
        /// Bound to the scanner's channel count field; the handler receives the row as its
        /// parameter.
        /// </summary>
        public IDelegateCommand ChannelCountChangedCommand { get; private set; }


        public IDelegateCommand ChannelManagementCommand { get; private set; }

        #endregion

        #region 压力调压器(多通道)方法
        /// <summary>
        /// 字段变化时调用方法
        /// </summary>
        /// <param name="uut"></param>
        private void ChannelCountChanged(UUT uut)
        {
            // Ignores null rows, missing or non-positive counts and rows without scanner info.
            // Otherwise all existing channel records are replaced by a fresh list numbered 1 to
            // ChannelCount (8 gives channels 1 to 8), so per-channel edits are lost on any count
            // change.
            if (uut == null || uut.ChannelCount == null || uut.ChannelCount.Value <= 0 ||
                uut.PressureScannerExtendInfo == null)
                return;

            int endNumber = uut.ChannelCount.Value;
            PressureScannerExtendInfo extendInfo = uut.PressureScannerExtendInfo;

            //初始化通道信息
            ObservableCollection<PressureScannerChannelInfo> allChannels = GenerateChannel(endNumber);
            extendInfo.Channels = allChannels.Clone();
        }

        /// <summary>
        /// 通道管理
        /// </summary>
        /// <param name="uut"></param>
        private void ChannelManagement(UUT uut)
        {
            // Opens the channel dialog for rows with a nonzero count. Only an OK result copies the
            // edited info back and calls SetPressureScannerExtendInfo.
            if (uut == null || uut.ChannelCount == null || uut.ChannelCount.Value == 0)
                return;

            PressureScannerChannelSettingViewModel viewModel = new PressureScannerChannelSettingViewModel(uut.PressureScannerExtendInfo, uut.ChannelCount);
            bool? result = _uiVisualizer.ShowDialog("Cal2UI_PressureScannerChannelSettingView", viewModel);
            if (result.HasValue && result.Value)
            {
                uut.PressureScannerExtendInfo = viewModel.PressureScannerExtendInfo;
                uut.SetPressureScannerExtendInfo();
            }
        }

        /// <summary>
        /// 产生通道数据
        /// </summary>
        /// <param name="endNumber"></param>
        /// <param name="startNumber"></param>
        /// <returns></returns>
        private ObservableCollection<PressureScannerChannelInfo> GenerateChannel(int endNumber, int startNumber = 1)
        {
            // Numbers are inclusive at both ends: start 1 and end 4 give 1, 2, 3, 4, and an end
            // below the start gives an empty list.
            ObservableCollection<PressureScannerChannelInfo> generalChannels =
                new ObservableCollection<PressureScannerChannelInfo>();
            for (int i = startNumber; i <= endNumber; i++)
            {
                generalChannels.Add(new PressureScannerChannelInfo()
                {
                    ChannelNumber = i
                });
            }

            return generalChannels;
        }
        #endregion

        #region DUTModelManagementTool

        /// <summary>
        /// The model management tool embedded in this dialog; the constructor creates it before the
        /// selected type is set.
        /// </summary>
        private UcDutModelManagementToolViewModel _DutModelManagementToolViewModel;
        public UcDutModelManagementToolViewModel UcDutModelManagementToolViewModel
        {
            get { return _DutModelManagementToolViewModel; }
            set
            {
                SetPropertyValue(ref _DutModelManagementToolViewModel, value,
                    () => this.UcDutModelManagementToolViewModel);
            }
        }

        /// <summary>
        /// When the tool asks to close, its resulting rows become UUTList and this dialog closes
        /// with true. DataProcessBeforeSave is not run on this path.
        /// </summary>
        private void OnCloseDutModelManagementToolView(object sender, Windows.Mvvm.CloseRequestEventArgs e)
        {
            UUTList = UcDutModelManagementToolViewModel.ResultDuts;
            RaiseCloseRequest(true);
        }

        /// <summary>
        /// Runs before the batch wizard saves: the wizard's rows become UUTList and go through the
        /// full pre-save step, and the true or false outcome is returned to the wizard. The sender
        /// must be the wizard view model, because it is dereferenced straight away.
        /// </summary>
        private bool OnBeforeSavingDutModelManagementToolView(object sender)
        {
            UcBatchCreateDutWithModelWizardViewModel model = sender as UcBatchCreateDutWithModelWizardViewModel;
            UUTList = model.ResultDuts;

            if (!DataProcessBeforeSave())
            {// 创建仪器失败
                return false;
            }

            return true;
        }


        /// <summary>
        /// 根据选择的产品类型设置相应的数据
        /// </summary>
        /// <param name="ucDutModelManagementToolViewModel"></param>
        /// <param name="dutType"></param>
        private void UpdateSelectedUUTTypeNode(UcDutModelManagementToolViewModel ucDutModelManagementToolViewModel, UUTType dutType)
        {
            // Builds a classification node without a parent and a type node under it. That node
            // becomes both the tool's selected and first type node, and SelectedDutType is set
            // alongside.
            UUTClassification uutCls = UUTTypeHelper.GetUUTClassification(dutType.ClassID);
            UUTClassificationsTreeviewNode uutClsNode = new UUTClassificationsTreeviewNode(uutCls, null);
            UUTTypeTreeviewNode uutTypeNode = new UUTTypeTreeviewNode(dutType, uutClsNode);
            ucDutModelManagementToolViewModel.SelectedUUTTypeNode = uutTypeNode;
            ucDutModelManagementToolViewModel.SelectedDutType = dutType;
            ucDutModelManagementToolViewModel.FirstUUTTypeNode = uutTypeNode;
        }


		public IDelegateCommand TabControlLoadedCommand { get; private set; }
		public IDelegateCommand TabControlUnloadedCommand { get; private set; }

		/// <summary>
		/// Applies the saved tab configuration to the TabControl that raised Loaded; Unloaded
		/// writes that control's state back into the configuration.
		/// </summary>
		private void TabControlLoaded(System.Windows.RoutedEventArgs e) {
			System.Windows.Controls.TabControl tabControl = e.OriginalSource as System.Windows.Controls.TabControl;
			TabControlHelper.UpdateTabControlWithConfig(tabControl);
		}

		private void TabControlUnloaded(System.Windows.RoutedEventArgs e) {
			System.Windows.Controls.TabControl tabControl = e.OriginalSource as System.Windows.Controls.TabControl;
			TabControlHelper.UpdateConfigWithTabControl(tabControl);
		}
		#endregion
	}
	#endregion
}
