/*
 * Serves as the view model for a dialog that adds a batch of instruments under test (UUTs) that
 * all share one process, flow or loop type. The constructor loads the option lists and picks the
 * type. It then seeds UUTList with one UUT, copied from the type's last saved UUT or built from
 * defaults, with serial numbers read from the database. Add, Copy and Delete change only the
 * in-memory list, and each new entry's serial numbers continue from the last entry's. Save
 * validates, fills dates, signal strings, customers and profiles, then persists the list and the
 * highest serial numbers, logs and closes; Confirm does the same preparation but does not persist.
 * The embedded model-management tool can replace UUTList and reuses that preparation before its
 * own save, while the IsShow flags choose which type-specific panel the view shows.
 */
using Cal2.Core.Extensions;
using Cal2.Core.Services;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Business;
using Cal2.Wpf.Business.Base.ViewModels;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Controls;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.UUT.ViewModels.UUTWizard;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.UUT.ViewModels
{
	/// <summary>
	/// Most per-type defaults below take the first entry of an option list, such as
	/// RTDSensorTypeList[0] or TransferFunctionList[0]. Those lists must therefore be filled and
	/// non-empty before Add or a type change runs, and the constructor fills them before either
	/// happens.
	/// </summary>
	[ExportViewModel("Cal2ModuleUUT_AddProgressUUTViewModel")]
	public class AddProgressUUTViewModel : ViewModel
	{
		public List<CalibrationIntervalDateType> CalIntervalTypeList
		{
			get
			{
				return _CalIntervalTypeList;
			}
			set
			{
				SetPropertyValue(ref _CalIntervalTypeList, value, "CalIntervalTypeList");
			}
		}

		public List<UUTCategory> UUTCategoryList
		{
			get
			{
				return _UUTCategoryList;
			}
			set
			{
				SetPropertyValue(ref _UUTCategoryList, value, "UUTCategoryList");
			}
		}

		/// <summary>
		/// Name, model, connection type and other-information suggestions depend on the selected
		/// UUT type and are reloaded by the SelectedUUTType setter. The manufacturer, install mode
		/// and install location lists do not depend on the type and are loaded once.
		/// </summary>
		public ObservableCollection<string> UUTModelList
		{
			get
			{
				return _UUTModelList;
			}
			set
			{
				SetPropertyValue(ref _UUTModelList, value, () => UUTModelList);
			}
		}

		public ObservableCollection<string> UUTNames
		{
			get
			{
				return _UUTNames;
			}
			set
			{
				SetPropertyValue(ref _UUTNames, value, "UUTNames");
			}
		}

		public List<ServiceConditionType> ServiceConditionTypeList
		{
			get
			{
				return _ServiceConditionTypeList;
			}
			set
			{
				SetPropertyValue(ref _ServiceConditionTypeList, value, "ServiceConditionTypeList");
			}
		}

		public List<double> ResolutionList
		{
			get
			{
				return _ResolutionList;
			}
			set
			{
				SetPropertyValue(ref _ResolutionList, value, "ResolutionList");
			}
		}

		/// <summary>
		/// Filled in the constructor by one DAO call that returns install mode, install location
		/// and manufacturer together. ManageDictionary replaces it with the dialog's values after
		/// the manufacturer dictionary is edited.
		/// </summary>
		public ObservableCollection<string> UUTManufacturerNameList
		{
			get
			{
				return _UUTManufacturerNameList;
			}
			set
			{
				SetPropertyValue(ref _UUTManufacturerNameList, value, "UUTManufacturerNameList");
			}
		}

		public ObservableCollection<string> UUTInstallModeList
		{
			get
			{
				return _UUTInstallModeList;
			}
			set
			{
				SetPropertyValue(ref _UUTInstallModeList, value, "UUTInstallModeList");
			}
		}

		public ObservableCollection<string> UUTInstallLocationList
		{
			get
			{
				return _UUTInstallLocationList;
			}
			set
			{
				SetPropertyValue(ref _UUTInstallLocationList, value, "UUTInstallLocationList");
			}
		}

		public ObservableCollection<string> UUTConnectionTypeList
		{
			get
			{
				return _UUTConnectionTypeList;
			}
			set
			{
				SetPropertyValue(ref _UUTConnectionTypeList, value, () => UUTConnectionTypeList);
			}
		}

		public ObservableCollection<string> UUTOtherInformationList
		{
			get
			{
				return _UUTOtherInformationList;
			}
			set
			{
				SetPropertyValue(ref _UUTOtherInformationList, value, () => UUTOtherInformationList);
			}
		}

		/// <summary>
		/// Initialized at its field declaration, so it is set before the constructor body runs.
		/// ManageDictionaryCommand receives one of these categories as its parameter.
		/// </summary>
		public List<DictionaryCategory> DictionaryCategories
		{
			get
			{
				return _DictionaryCategories;
			}
			set
			{
				SetPropertyValue(ref _DictionaryCategories, value, "DictionaryCategories");
			}
		}

		public List<Selbera.Domain.Unit> TemperatureUnitList
		{
			get
			{
				return _TemperatureUnitList;
			}
			set
			{
				SetPropertyValue(ref _TemperatureUnitList, value, "TemperatureUnitList");
			}
		}

		public List<RTDSignalType> RTDSensorTypeList
		{
			get
			{
				return _RTDSensorTypeList;
			}
			set
			{
				SetPropertyValue(ref _RTDSensorTypeList, value, "RTDSensorTypeList");
			}
		}

		public List<ElectricSignalUnit> OutputSignalUnitList
		{
			get
			{
				return _OutputSignalUnitList;
			}
			set
			{
				SetPropertyValue(ref _OutputSignalUnitList, value, "OutputSignalUnitList");
			}
		}

		public List<TransferFunction> TransferFunctionList
		{
			get
			{
				return _TransferFunctionList;
			}
			set
			{
				SetPropertyValue(ref _TransferFunctionList, value, "TransferFunctionList");
			}
		}

		public List<TCSignalType> TCSignalTypeList
		{
			get
			{
				return _TCSignalTypeList;
			}
			set
			{
				SetPropertyValue(ref _TCSignalTypeList, value, "TCSignalTypeList");
			}
		}

		/// <summary>
		/// InputList through TVOutputList feed the flow panels. Add and ComboBox_SelectionChanged
		/// use the first entry of each as a per-type default; for example, InputList[0] becomes the
		/// differential pressure input unit and OutputList[0] its output electric signal.
		/// </summary>
		public List<Unit> InputList
		{
			get
			{
				return _InputList;
			}
			set
			{
				SetPropertyValue(ref _InputList, value, "InputList");
			}
		}

		public List<ElectricSignalUnit> OutputList
		{
			get
			{
				return _OutputList;
			}
			set
			{
				SetPropertyValue(ref _OutputList, value, "OutputList");
			}
		}

		public List<ElectricSignalUnit> TaOutputList
		{
			get
			{
				return _TaOutputList;
			}
			set
			{
				SetPropertyValue(ref _TaOutputList, value, "TaOutputList");
			}
		}

		public List<ElectricSignalUnit> InstanceInputList
		{
			get
			{
				return _InstanceInputList;
			}
			set
			{
				SetPropertyValue(ref _InstanceInputList, value, "InstanceInputList");
			}
		}

		public List<Selbera.Domain.Unit> InstanceOutputList
		{
			get
			{
				return _InstanceOutputList;
			}
			set
			{
				SetPropertyValue(ref _InstanceOutputList, value, "InstanceOutputList");
			}
		}

		public List<Selbera.Domain.Unit> TVInputList
		{
			get
			{
				return _TVInputList;
			}
			set
			{
				SetPropertyValue(ref _TVInputList, value, "TVInputList");
			}
		}

		public List<ElectricSignalUnit> TVOutputList
		{
			get
			{
				return _TVOutputList;
			}
			set
			{
				SetPropertyValue(ref _TVOutputList, value, "TVOutputList");
			}
		}

		/// <summary>
		/// InputLoopTypeList and OutputLoopTypeList provide the default input and output electric
		/// signals for the loop types. OutputSignalTypeList lists the signal kinds a loop indicator
		/// can display, and SetOutputSignalUnits picks a default unit for each kind.
		/// </summary>
		public List<ElectricSignalUnit> InputLoopTypeList
		{
			get
			{
				return _InputLoopTypeList;
			}
			set
			{
				SetPropertyValue(ref _InputLoopTypeList, value, "InputLoopTypeList");
			}
		}

		public List<SignalType> OutputSignalTypeList
		{
			get
			{
				return _OutputSignalTypeList;
			}
			set
			{
				if (SetPropertyValue(ref _OutputSignalTypeList, value, () => OutputSignalTypeList))
				{
				}
			}
		}

		public List<ElectricSignalUnit> OutputLoopTypeList
		{
			get
			{
				return _OutputLoopTypeList;
			}
			set
			{
				SetPropertyValue(ref _OutputLoopTypeList, value, "OutputLoopTypeList");
			}
		}

		/// <summary>
		/// The working batch. Every add, copy and delete renumbers the entries through
		/// SequencingService. The model-management callbacks replace the whole collection instance
		/// with the tool's result list.
		/// </summary>
		public ObservableCollection<Cal2.DomainModel.UUT> UUTList
		{
			get
			{
				return _UUTList;
			}
			set
			{
				SetPropertyValue(ref _UUTList, value, "UUTList");
			}
		}

		/// <summary>
		/// Target of Copy, Delete, CustomAccuracy, profile editing, the DUT field dialog and the
		/// output-unit logic. It is set to the first entry after construction and after each
		/// delete.
		/// </summary>
		public Cal2.DomainModel.UUT UUTSelectedItem
		{
			get
			{
				return _UUTSelectedItem;
			}
			set
			{
				SetPropertyValue(ref _UUTSelectedItem, value, "UUTSelectedItem");
			}
		}

		public ObservableCollection<Cal2.Wpf.ModuleBase.UUTType> UUTTypeList
		{
			get
			{
				return _UUTTypeList;
			}
			set
			{
				SetPropertyValue(ref _UUTTypeList, value, "UUTTypeList");
			}
		}

		public Cal2.Wpf.ModuleBase.UUTType SelectedUUTType
		{
			get
			{
				return _SelectedUUTType;
			}
			set
			{
				// Runs the reloads only when the value actually changes. UUTs already in the list
				// are not retyped here; ComboBox_SelectionChanged does that.
				if (SetPropertyValue(ref _SelectedUUTType, value, "SelectedUUTType"))
				{
					UUTNames = UUTDAO.GetUUTNameList(new int?(SelectedUUTType.UUTTypeID));
					UUTModelList = UUTDAO.GetUUTModelList(new int?(SelectedUUTType.UUTTypeID));
					UUTConnectionTypeList = UUTDAO.GetConnectionTypeList(new int?(SelectedUUTType.UUTTypeID));
					UUTOtherInformationList = UUTDAO.GetOtherInformationList(new int?(SelectedUUTType.UUTTypeID));
					// Passes UcDutModelManagementToolViewModel, so the tool must exist before any
					// type is assigned. This is why the constructor creates the tool first.
					UpdateSelectedUUTTypeNode(UcDutModelManagementToolViewModel, SelectedUUTType);
				}
			}
		}

		public string Title
		{
			get
			{
				return _Title;
			}
			set
			{
				SetPropertyValue(ref _Title, value, "Title");
			}
		}

		public ObservableCollection<Customer> Customers
		{
			get
			{
				return _Customers;
			}
			set
			{
				SetPropertyValue(ref _Customers, value, "Customers");
			}
		}

		/// <summary>
		/// While false, Copy ignores CopyCount and makes exactly one copy. Copy also collapses the
		/// panel after it runs.
		/// </summary>
		public bool CopyPanelVisiblity
		{
			get
			{
				return _CopyPanelVisiblity;
			}
			set
			{
				SetPropertyValue(ref _CopyPanelVisiblity, value, "CopyPanelVisiblity");
			}
		}

		public int CopyCount
		{
			get
			{
				return _CopyCount;
			}
			set
			{
				SetPropertyValue(ref _CopyCount, value, "CopyCount");
			}
		}

		/// <summary>
		/// Serves as the can-execute condition of DeleteCommand. With a single entry, Count &gt; 1
		/// is false, so the last UUT cannot be removed through the command.
		/// </summary>
		public bool CalDelete
		{
			get
			{
				return UUTList.Count > 1;
			}
		}

		/// <summary>
		/// Plain field without change notification. It is the owner window for the custom accuracy
		/// dialog, while the profile and dictionary dialogs use MyViewWindow.
		/// </summary>
		public Window MyWindow
		{
			get
			{
				return _MyWindow;
			}
			set
			{
				_MyWindow = value;
			}
		}

		public IDelegateCommand AddCommand { get; private set; }

		public IDelegateCommand CopyCommand { get; private set; }

		public IDelegateCommand DeleteCommand { get; private set; }

		/// <summary>
		/// Save persists the batch. Confirm runs the same validation and preparation but only
		/// closes the dialog. Delete is the only command with a can-execute condition.
		/// </summary>
		public IDelegateCommand SaveCommand { get; private set; }

		public IDelegateCommand ConfirmCommand { get; private set; }

		public IDelegateCommand CustomAccuracyCommand { get; private set; }

		public IDelegateCommand EditUUTProfileCommand { get; private set; }

		public IDelegateCommand EditUUTProfileShowWindowCommand { get; private set; }

		public IDelegateCommand ManageDictionaryCommand { get; private set; }

		public IDelegateCommand OpenDUTFiledSettingCommand { get; private set; }

		public IDelegateCommand OutputSignalSelectionChangedCommand { get; private set; }

		/// <summary>
		/// The order of the steps matters. Option lists are loaded first because Add reads their
		/// first entries. The model-management tool is created before SelectedUUTType is set,
		/// because the setter pushes the type into it. Categories are loaded before Add, which
		/// matches them. UUTSelectedItem is set before UpdateOutputSignalInfo, which reads it.
		/// </summary>
		public AddProgressUUTViewModel(Cal2.Wpf.ModuleBase.UUTType uutType, bool isUUTManagementEntry = false)
		{
			_uiVisualizer = null;
			CalIntervalTypeList = CalibrationIntervalDateType.GetData();
			Customers = CustomerDAO.GetData();
			ObservableCollection<string> installMode = new ObservableCollection<string>();
			ObservableCollection<string> installLocation = new ObservableCollection<string>();
			ObservableCollection<string> manufacturer = new ObservableCollection<string>();
			// One DAO call fills all three lists through out parameters; the empty collections
			// created just above are replaced by what it returns.
			UUTDAO.GetUUTInstallModeAndManufacturerNameList(out installMode, out installLocation, out manufacturer);
			UUTInstallModeList = installMode;
			UUTManufacturerNameList = manufacturer;
			UUTInstallLocationList = installLocation;
			ServiceConditionTypeList = ServiceConditionType.GetServiceConditionType();
			// Six resolution choices, each a tenth of the previous one, from 1 down to 0.00001.
			ResolutionList = new List<double> { 1.0, 0.1, 0.01, 0.001, 0.0001, 0.00001 };
			RTDSensorTypeList = RTDSignalType.GetRTDIndicatorSignals();
			TemperatureUnitList = RTDSignalType.GetTemperatureList();
			OutputSignalUnitList = ElectricSignalUnit.GetProUnits();
			TransferFunctionList = TransferFunction.GetTransferFunctiontItems();
			TCSignalTypeList = TCSignalType.GetTCSignals();
			InputList = FlowMeterSignalType.GetFlowDeltaPressureInputSignalList();
			OutputList = FlowMeterSignalType.GetFlowElectricSignalList();
			TaOutputList = ElectricSignalUnit.GetTachometersFlowmetersSignalType();
			InstanceInputList = ElectricSignalUnit.GetInstantaneousPressureFlowmetersSignalType();
			InstanceOutputList = FlowMeterSignalType.GetFlowInstantaneousOutputSignalList();
			TVInputList = FlowMeterSignalType.GetFlowInstantaneousOutputSignalList();
			TVOutputList = ElectricSignalUnit.GetTachometersFlowmetersSignalType();

			InputLoopTypeList = ElectricSignalUnit.GetLoopSignalTypeWithoutConvertor();
			OutputSignalTypeList = SignalType.GetLoopIndicatorSignalTypes();
			OutputLoopTypeList = ElectricSignalUnit.GetLoopConvertorSignalType();
			AddCommand = new DelegateCommand(Add);
			CopyCommand = new DelegateCommand(Copy);
			DeleteCommand = new DelegateCommand(Delete, () => CalDelete);
			SaveCommand = new DelegateCommand(Save);
			CustomAccuracyCommand = new DelegateCommand(CustomAccuracy);
			ConfirmCommand = new DelegateCommand(Confirm);
			EditUUTProfileCommand = new DelegateCommand(EditUUTProfile);
			EditUUTProfileShowWindowCommand = new DelegateCommand(EditUUTProfileShowWindow);
			ManageDictionaryCommand = new DelegateCommand<DictionaryCategory>(ManageDictionary);
			OpenDUTFiledSettingCommand = new DelegateCommand(OpenDUTFiledSetting);
			OutputSignalSelectionChangedCommand = new DelegateCommand(OutputSignalSelectionChanged);

			// The tool keeps its own result list of UUTs. Its close request and its wizard's
			// pre-save check are routed back into this view model below.
			UcDutModelManagementToolViewModel = new UcDutModelManagementToolViewModel();
			UcDutModelManagementToolViewModel.CloseRequest += OnCloseDutModelManagementToolView;
			var vm = UcDutModelManagementToolViewModel.UcBatchCreateDutWithModelWizardViewModel;
			// Adds this view model's check to any predicate the wizard already holds, so a wizard
			// save first copies the wizard's result list into UUTList and runs
			// DataProcessBeforeSave on it.
			vm.BeforeSaving = (Predicate<object>)Delegate.Combine(vm.BeforeSaving, new Predicate<object>(OnBeforeSavingDutModelManagementToolView));

			// The view raises these on TabControl load and unload to apply and store the saved tab
			// configuration.
			TabControlLoadedCommand = new DelegateCommand<RoutedEventArgs>(TabControlLoaded);
			TabControlUnloadedCommand = new DelegateCommand<RoutedEventArgs>(TabControlUnloaded);

			UUTList = new ObservableCollection<Cal2.DomainModel.UUT>();
			Customers = CustomerDAO.GetData();

			// The type list and title depend on the class of the passed type: 420 and 430 each
			// select their own type list and title, and any other class uses the class 300 list.
			if (uutType.ClassID == 420)
			{
				UUTTypeList = UUTTypeHelper.GetUUTTypes(420);
				Title = LanguageHelper.Instance.GetString("LANG_MODULE_UUT_BATCHNEWFLOWADDUUTS");
			}
			else if (uutType.ClassID == 430)
			{
				UUTTypeList = UUTTypeHelper.GetUUTTypes(430);
				Title = LanguageHelper.Instance.GetString("LANG_MODULE_UUT_BATCHNEWLOOPADDUUTS");
			}
			else
			{
				UUTTypeList = UUTTypeHelper.GetUUTTypes(300);
				Title = LanguageHelper.Instance.GetString("LANG_MODULE_UUT_BATCHPROGRESSADDUUTS");
			}
			// A type with a positive ID is preselected. Otherwise the first entry of the loaded
			// list is used, which requires that list to be non-empty.
			if (uutType != null && uutType.UUTTypeID > 0)
			{
				SelectedUUTType = uutType;
			}
			else
			{
				SelectedUUTType = UUTTypeList[0];
			}

			// Must run before Add, which looks up each new UUT's NewCategoryID in this list. When
			// the list is null, the category is left unset.
			UUTCategoryList = UUTCategoryDAO.GetData().ToList();
			// Seeds the batch with one UUT. UUTList is still empty here, so the serial number
			// lookup finds no previous entry and queries the database.
			Add(false);
			UUTSelectedItem = UUTList[0];

			// Aligns the selected UUT's loop indicator output unit with its signal type; this
			// needs UUTSelectedItem set on the line above.
			UpdateOutputSignalInfo();

			this.IsUUTManagementEntry = isUUTManagementEntry;

			// Created once and reused by every OpenDUTFiledSetting call, which reinitializes it
			// with the current selection.
			DUTFSetting = new DUTFiledsSettingViewModel();

		}
		#region 输出信号
		private List<DictionaryCategory> _DictionaryCategories = DictionaryCategory.GetDictionaryCategories();

		[Import]
		private IUIVisualizer _uiVisualizer;

		/// <summary>
		/// A single settings view model shared across dialog openings. Its data is reset from the
		/// selected UUT each time it is shown.
		/// </summary>
		private DUTFiledsSettingViewModel DUTFSetting;

		/// <summary>
		/// Handles a change of the UUT type combo box. It clears every panel flag, raises the flag
		/// for the new type, then retypes every UUT already in the batch and recomputes the output
		/// panel flags from the result.
		/// </summary>
		public void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{

			IsShowRTDIndicator = false;
			IsShowRTDTransmitter = false;
			IsShowRTDSwitch = false;
			IsShowTCIndicator = false;
			IsShowTCTransmitter = false;
			IsShowTCSWitch = false;
			IsShowFlowDelta = false;
			IsShowFlowVolumn = false;
			IsShowFlowInstance = false;
			IsShowFlowtacho=false;
			IsShowLoopIndicator = false;
			IsShowLoopTransmitter = false;
			IsShowLoopSwitch = false;
			IsShowLoppSignal = false;
			IsShowRTDOutput = false;
			IsShowTCOutput = false;

			// Only the first added item is read. Any type outside the listed constants falls to
			// the default branch, which shows the RTD indicator panel.
			switch ((e.AddedItems[0] as Cal2.Wpf.ModuleBase.UUTType).UUTTypeID)
			{
				case UUTTypeConstant.PRO_RTD_INDICATOR:
					IsShowRTDIndicator = true;
					break;
				case UUTTypeConstant.PRO_RTD_SWITCH:
					IsShowRTDSwitch = true;
					break;
				case UUTTypeConstant.PRO_RTD_TRANSMITTER:
					IsShowRTDTransmitter = true;
					break;

				case UUTTypeConstant.PRO_TC_INDICATOR:
					IsShowTCIndicator = true;
					break;
				case UUTTypeConstant.PRO_TC_SWITCH:
					IsShowTCSWitch = true;
					break;
				case UUTTypeConstant.PRO_TC_TRANSMITTER:
					IsShowTCTransmitter = true;
					break;
				case UUTTypeConstant.PRO_FLOW_DELTAPRESS:
					IsShowFlowDelta = true;
					break;
				case UUTTypeConstant.PRO_FLOW_INSTANTANEOUS:
					IsShowFlowInstance = true;
					break;
				case UUTTypeConstant.PRO_FLOW_TACHO:
					IsShowFlowtacho = true;
					break;
				case UUTTypeConstant.PRO_FLOW_VOLUMETOTALIZER:
					IsShowFlowVolumn = true;
					break;

				case UUTTypeConstant.PRO_LOOP_INDICATOR:
					IsShowLoopIndicator = true;
					break;
				case UUTTypeConstant.PRO_LOOP_LIMITSWITCH:
					IsShowLoopSwitch = true;
					break;
				case UUTTypeConstant.PRO_LOOP_SIGNAILSOLATOR:
					IsShowLoppSignal = true;
					break;
				case UUTTypeConstant.PRO_LOOP_TRANSMITTER:
					IsShowLoopTransmitter = true;
					break;
				default:
					IsShowRTDIndicator = true;
					break;
			}

			// Each UUT keeps its other values but gets the new type and the first entry of every
			// option list that type uses. These match the defaults Add gives a new UUT of that
			// type.
			for (int i = 0; i < UUTList.Count; i++)
			{
				var u = UUTList[i];
				// The stored profile was built for the previous type, so it is dropped and later
				// rebuilt by EditUUTProfile.
				u.CalProfileData = null;
				u.CurrentUUTType = e.AddedItems[0] as Cal2.Wpf.ModuleBase.UUTType;
				if (SelectedUUTType.UUTTypeID == UUTTypeConstant.PRO_RTD_INDICATOR)
				{
					u.InputRTDSignalObject = RTDSensorTypeList[0];
					u.TemperatureUnitObject = TemperatureUnitList[0];
				}
				if (SelectedUUTType.UUTTypeID == UUTTypeConstant.PRO_RTD_SWITCH)
				{
					u.InputRTDSignalObject = RTDSensorTypeList[0];
					u.TemperatureUnitObject = TemperatureUnitList[0];
				}
				if (SelectedUUTType.UUTTypeID == UUTTypeConstant.PRO_RTD_TRANSMITTER)
				{
					u.InputRTDSignalObject = RTDSensorTypeList[0];
					u.TemperatureUnitObject = TemperatureUnitList[0];
					u.OutputSignalUnit = OutputSignalUnitList[0].Name;//输出电信号
					u.TransferFunctionObject = TransferFunctionList[0];
					// Takes the first subtype of the new type. The RTD output flag rises here when
					// that subtype's ID is 30002010, and ComboBox_TransmitterSelectionChanged at
					// the end recomputes the flag from the whole list.
					u.UUTSubType = u.CurrentUUTType.SubUUTTypeList[0];
					if (u != null && u.UUTSubType != null && u.UUTSubType.UUTTypeID == 30002010)
					{
						IsShowRTDOutput = true;
					}
				}

				if (SelectedUUTType.UUTTypeID == UUTTypeConstant.PRO_TC_INDICATOR)
				{
					u.InputTCSignalObject = TCSignalTypeList[0];
					u.TemperatureUnitObject = TemperatureUnitList[0];
				}
				if (SelectedUUTType.UUTTypeID == UUTTypeConstant.PRO_TC_TRANSMITTER)
				{
					u.InputTCSignalObject = TCSignalTypeList[0];
					u.TemperatureUnitObject = TemperatureUnitList[0];
					u.OutputSignalUnit = OutputSignalUnitList[0].Name;//输出电信号
					u.TransferFunctionObject = TransferFunctionList[0];
					u.UUTSubType = u.CurrentUUTType.SubUUTTypeList[0];
					if (u != null && u.UUTSubType != null && u.UUTSubType.UUTTypeID == 31002010)
					{
						IsShowTCOutput = true;
					}
				}

				if (SelectedUUTType.UUTTypeID == UUTTypeConstant.PRO_TC_SWITCH)
				{
					u.InputTCSignalObject = TCSignalTypeList[0];
					u.TemperatureUnitObject = TemperatureUnitList[0];
				}
				if (SelectedUUTType.UUTTypeID == UUTTypeConstant.PRO_FLOW_DELTAPRESS)
				{

					u.InputSignalUnitObject = InputList[0];
					u.Pro_OutputEleSignalObject = OutputList[0];


					u.TransferFunctionObject = TransferFunctionList[0];
				}
				if (SelectedUUTType.UUTTypeID == UUTTypeConstant.PRO_FLOW_INSTANTANEOUS)
				{
					u.OutputFlowSignalObject = InstanceOutputList[0];
					u.Pro_InputEleSignalObject = InstanceInputList[0];

					u.TransferFunctionObject = TransferFunctionList[0];
				}
				if (SelectedUUTType.UUTTypeID == UUTTypeConstant.PRO_FLOW_VOLUMETOTALIZER)
				{
				}
				if (SelectedUUTType.UUTTypeID == UUTTypeConstant.PRO_FLOW_TACHO)
				{
					u.TransferFunctionObject = TransferFunctionList[0];

					u.InputFlowSignalObject = TVInputList[0];
					u.Pro_OutputEleSignalObject = TaOutputList[0];

				}

				if (SelectedUUTType.UUTTypeID == UUTTypeConstant.PRO_LOOP_INDICATOR)
				{
					u.Pro_InputEleSignalObject = InputLoopTypeList[0];

					u.TransferFunctionObject = TransferFunctionList[0];
				}

				if (SelectedUUTType.UUTTypeID == UUTTypeConstant.PRO_LOOP_SIGNAILSOLATOR)
				{
					u.Pro_OutputEleSignalObject = OutputLoopTypeList[0];
				}
				if (SelectedUUTType.UUTTypeID == UUTTypeConstant.PRO_LOOP_TRANSMITTER)
				{

					u.Pro_InputEleSignalObject = InputLoopTypeList[0];
					u.Pro_OutputEleSignalObject = OutputLoopTypeList[0];
				}
				if (SelectedUUTType.UUTTypeID == UUTTypeConstant.PRO_LOOP_LIMITSWITCH)
				{
					u.Pro_InputEleSignalObject = InputLoopTypeList[0];
				}

			}

			// Recomputes the RTD, TC and differential pressure output flags after the retyping.
			// The null arguments are not read by that method.
			ComboBox_TransmitterSelectionChanged(null, null);

		}

		#region 4468
		
		public void OutputSignalSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
		}

		/// <summary>
		/// Each of the three output flags starts false and becomes true when any UUT in the batch
		/// qualifies. A single matching UUT is enough to show that panel for the whole batch.
		/// </summary>
		public void ComboBox_TransmitterSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			IsShowRTDOutput = false;
			IsShowTCOutput = false;
			IsShowDeltaOutput = false;
			for (int i = 0; i < UUTList.Count; i++)
			{
				var u = UUTList[i];
				if (u.UUTTypeID==UUTTypeConstant.PRO_RTD_TRANSMITTER)
				{
					if (u != null && u.UUTSubType != null && u.UUTSubType.UUTTypeID == 30002010)
					{
						IsShowRTDOutput = true;
					}
				}
				if (u.UUTTypeID == UUTTypeConstant.PRO_TC_TRANSMITTER)
				{
					if (u != null && u.UUTSubType != null && u.UUTSubType.UUTTypeID == 31002010)
					{
						IsShowTCOutput = true;
					}
				}
				if (u.UUTTypeID == UUTTypeConstant.PRO_FLOW_DELTAPRESS)
				{
					// Shows the differential pressure output panel when the chosen output signal's
					// flow app number differs from the HART signal's. It stays hidden for HART and
					// when no output signal is chosen.
					if (u.Pro_OutputEleSignalObject != null && u.Pro_OutputEleSignalObject.ADT31XItemAppNumber_Flow != ElectricSignalUnit.HART.ADT31XItemAppNumber_Flow)
					{
						IsShowDeltaOutput = true;
					}
				}

			}
		}


		/// <summary>
		/// Opens the custom accuracy dialog for the selected UUT. The dialog title depends on
		/// whether the UUT is new.
		/// </summary>
		private void CustomAccuracy()
		{
			var title = string.Empty;
			// IndexOf returns -1 when nothing is selected or the selection is not in the list; the
			// range test then skips everything.
			var currentIndex = UUTList.IndexOf(UUTSelectedItem);
			if (currentIndex >= 0 && currentIndex < UUTList.Count)
			{
				if (UUTList[currentIndex].IsNew)
				{
					title = LanguageHelper.Instance.GetString("LANG_UUT_TESTCONFIGURATION_NEWCUSTOMACCURACY");
				}
				else
				{
					title = LanguageHelper.Instance.GetString("LANG_UUT_TESTCONFIGURATION_EDITCUSTOMACCURACY");
				}
				// Custom accuracy is defined over the input range, so the LRV, the URV and the
				// unit must all be set first.
				if (!UUTList[currentIndex].InputSignalLRV.HasValue ||
				   !UUTList[currentIndex].InputSignalURV.HasValue ||
				   string.IsNullOrEmpty(UUTList[currentIndex].InputSignalUnit))
				{
					ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_CONFIG_RANGE_BEFORE_STARTCAL"));
					return;
				}
				// Stored segment accuracy is cleared when its range no longer matches the input
				// range. For example, a custom range of 0 to 100 kPa against an input range
				// changed to 0 to 200 kPa clears SegmentAccuracy, and the dialog starts without
				// segments.
				if (UUTList[currentIndex].CustomAccuracyRangeMin != (double)UUTList[currentIndex].InputSignalLRV ||
				UUTList[currentIndex].CustomAccuracyRangeMax != (double)UUTList[currentIndex].InputSignalURV ||
				UUTList[currentIndex].CustomAccuracyRangeUnit != UUTList[currentIndex].InputSignalUnit)
				{
					UUTList[currentIndex].SegmentAccuracy = null;
				}
				var vm = new NewCustomAccuracyViewModel(UUTList[currentIndex]) { Title = title };

				bool? dialogResult = _uiVisualizer.ShowDialog("Cal2UI_BaseData_NewCustomAccuracyView", vm, MyWindow);
			}
		}		

		/// <summary>
		/// Command entry point. It passes false, so the new UUT continues the serial numbers of the
		/// last UUT in the list and queries the database only when the list is empty.
		/// </summary>
		public void Add()
		{
			Add(false);
		}

		/// <summary>
		/// Opens the calibration profile editor for the selected UUT and stores the edited profile
		/// back on it as serialized bytes. Exceptions are reported through ExceptionHelper and not
		/// rethrown.
		/// </summary>
		public void EditUUTProfileShowWindow()
		{
			try
			{
				var u = UUTSelectedItem;
				if (u != null)
				{
					// For class 300, the profile needs the input range, so an info message is
					// shown and nothing opens when LRV or URV is missing.
					if (u.CurrentUUTClassification.ClassID == 300)
					{
						if (!u.InputSignalLRV.HasValue ||
							!u.InputSignalURV.HasValue)
						{
							ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_TESTPROGRAME_CONFIG_RANGE_BEFORE_STARTCAL");
							return;
						}
					}

					CalibrationProfileBase today = null;
					// A stored profile is reused only when the UUT's type still equals the
					// selected type. Otherwise the editor receives null, and the fourth argument
					// tells it no stored profile was found.
					if (u.CalProfileData != null && u.CalProfileData.Length != 0
						&& u.UUTTypeID != null && u.UUTTypeID == SelectedUUTType.UUTTypeID)
					{
						today = SerializerFactory.BinaryDeserialize(typeof(CalibrationProfileBase), u.CalProfileData) as CalibrationProfileBase;
					}
					var vm = new Cal2.Wpf.Business.Helper.UUTCalProfileHelper(u,
																			  today,
																			  true,
																			  today == null,
																			  isCanSave: true,
																			  parentWindow: MyViewWindow);

					// Whatever profile the helper holds afterwards is serialized into
					// CalProfileData, replacing any earlier bytes.
					u.CalProfileData = SerializerFactory.BinarySerialize(vm.Profile).GetBuffer();
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.HandleException(ex);
			}

		}

		#endregion 4468

		/// <summary>
		/// Builds one UUT and appends it to the batch. The template is the last updated saved UUT
		/// of the selected type, or a fresh UUT with defaults when the type has none. Per-type
		/// signal defaults are then applied, the panel flags are reset, and the category is
		/// resolved.
		/// </summary>
		public void Add(bool getSerialNumberFromDB)
		{
			DomainModel.UUT uut;
			// The returned UUT is used directly as the new entry after SetAddStatus, so its names,
			// ranges and customer carry over into the batch.
			var lastUUT = UUTDAO.GetLastUpdateUUT(SelectedUUTType);
			if (lastUUT != null)
			{
				uut = lastUUT;
				uut.SetAddStatus();



				Customer customer = null;
				// The customer is matched by NewCustomerID first, then by CustomerText, then by
				// the linked Customer's name; the first non-empty source decides and later sources
				// are not tried.
				if (!string.IsNullOrEmpty(uut.NewCustomerID))
				{
					customer = Customers.FirstOrDefault(t => t.NewCustomerID == uut.NewCustomerID);
				}
				else if (!string.IsNullOrEmpty(uut.CustomerText))
				{
					customer = Customers.Where(t => t.Name == uut.CustomerText).FirstOrDefault();
				}
				else if (uut.Customer != null)
				{
					customer = Customers.Where(t => t.Name == uut.Customer.Name).FirstOrDefault();
				}


				// Only a found customer overwrites CustomerText. Otherwise the template's text
				// stays, and DataProcessBeforeSave may create a customer from it when no Customer
				// object is linked.
				if (customer != null)
					uut.CustomerText = customer.Name;



				GetSerialNumberNewMethod(uut, getSerialNumberFromDB);
			}
			else
			{
				uut = new DomainModel.UUT();
				// Maps the selected type's class to the classification: 420 to FLOW_INSTRUMENTS,
				// 430 to LOOP_INSTRUMENTS, and anything else to PROCESS_INSTRUMENTS.
				if (SelectedUUTType.ClassID == 420)
				{
					uut.UUTClassID = UUTClassificationConstant.FLOW_INSTRUMENTS;
					uut.CurrentUUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.FLOW_INSTRUMENTS);
				}
				else if (SelectedUUTType.ClassID == 430)
				{
					uut.UUTClassID = UUTClassificationConstant.LOOP_INSTRUMENTS;
					uut.CurrentUUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.LOOP_INSTRUMENTS);
				}
				else
				{
					uut.UUTClassID = UUTClassificationConstant.PROCESS_INSTRUMENTS;
					uut.CurrentUUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.PROCESS_INSTRUMENTS);
				}
				uut.CurrentUUTType = SelectedUUTType;
				// Category "1" is looked up in UUTCategoryList at the end of this method; if no
				// category has that ID, UUTCategory becomes null.
				uut.NewCategoryID = "1";
				uut.PressureSensorType = PressureSensorType.G;
				uut.InputSignalUnitObject = GlobalParam.Instance.DefaultPressureUnit;
				uut.InputSignalUnitObject2 = GlobalParam.Instance.DefaultPressureUnit;
				uut.ReceiveDate = DateTime.Now;
				// Defaults to cyclic calibration every 6 months, which satisfies the interval
				// check in ValidUUTData as long as CalIntervalObject reflects CalInterval.
				uut.IsCycleCal = true;
				uut.CalIntervalDateTypeObject = CalibrationIntervalDateType.Months;
				uut.CalInterval = 6;
				uut.ToleranceFullSpan = uut.ToleranceLevelSelectedItem;
				uut.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
				uut.ElectricContactType = ElectricContactPressureGaugeType.DirectOperated;
				uut.ElectricContactAdjustType = ElectricContactPressureGaugeAdjustType.TwoAdjustment;
				uut.SwitchSetPointRegulateType = RegulateType.UnRegulate;
				uut.SwitchDeadbandRegulateType = RegulateType.UnRegulate;
				uut.TransferFunctionObject = TransferFunction.Linear;
				uut.PressureTransimitterOutputSignalTypeObject = SignalType.ElectricSignal;
				// The default output range is 4 to 20 mA. DataProcessBeforeSave turns this into
				// the string "(4~20)mA" for types that use output strings.
				uut.OutputSignalLRV = 4;
				uut.OutputSignalURV = 20;
				uut.OutputSignalUnit = "mA";
				uut.TemperatureUnitObject = TemperatureUnitList[0];
                uut.Shotpin = false;
                uut.Shotpin2 = false;
                uut.Resolution = 0.01;
				uut.ToleranceSpan = 0.1;

				GetSerialNumberNewMethod(uut, getSerialNumberFromDB);
			}
			#region IsShow
			// Same flag reset and selection as ComboBox_SelectionChanged, keyed on
			// SelectedUUTType, so adding a UUT also refreshes which panel is visible.
			// IsShowDeltaOutput is not touched here.
			IsShowRTDIndicator = false;
			IsShowRTDTransmitter = false;
			IsShowRTDSwitch = false;
			IsShowTCIndicator = false;
			IsShowTCTransmitter = false;
			IsShowTCSWitch = false;
			IsShowFlowDelta = false;
			IsShowFlowVolumn = false;
			IsShowFlowInstance = false;
			IsShowFlowtacho=false;
			IsShowLoopIndicator = false;
			IsShowLoopTransmitter = false;
			IsShowLoopSwitch = false;
			IsShowLoppSignal = false;
			IsShowRTDOutput = false;
			IsShowTCOutput = false;
			switch (SelectedUUTType.UUTTypeID)
			{
				case UUTTypeConstant.PRO_RTD_INDICATOR:
					IsShowRTDIndicator = true;
					break;
				case UUTTypeConstant.PRO_RTD_SWITCH:
					IsShowRTDSwitch = true;
					break;
				case UUTTypeConstant.PRO_RTD_TRANSMITTER:
					IsShowRTDTransmitter = true;
					break;

				case UUTTypeConstant.PRO_TC_INDICATOR:
					IsShowTCIndicator = true;
					break;
				case UUTTypeConstant.PRO_TC_SWITCH:
					IsShowTCSWitch = true;
					break;
				case UUTTypeConstant.PRO_TC_TRANSMITTER:
					IsShowTCTransmitter = true;
					break;
				case UUTTypeConstant.PRO_FLOW_DELTAPRESS:
					IsShowFlowDelta = true;
					break;
                case UUTTypeConstant.PRO_FLOW_INSTANTANEOUS:
					IsShowFlowInstance = true;
                    break;
				case UUTTypeConstant.PRO_FLOW_TACHO:
					IsShowFlowtacho = true;
					break;
				case UUTTypeConstant.PRO_FLOW_VOLUMETOTALIZER:
					IsShowFlowVolumn = true;
					break;

				case UUTTypeConstant.PRO_LOOP_INDICATOR:
					IsShowLoopIndicator = true;
					break;
				case UUTTypeConstant.PRO_LOOP_LIMITSWITCH:
					IsShowLoopSwitch = true;
					break;
				case UUTTypeConstant.PRO_LOOP_SIGNAILSOLATOR:
					IsShowLoppSignal = true;
					break;
				case UUTTypeConstant.PRO_LOOP_TRANSMITTER:
					IsShowLoopTransmitter = true;
					break;
				default:
					IsShowRTDIndicator = true;
					break;
			}
			#endregion IsShow
			// These per-type defaults apply to both branches above, so a UUT copied from the last
			// saved one still has its signal objects reset to the first entry of each list.
			if (SelectedUUTType.UUTTypeID == UUTTypeConstant.PRO_RTD_INDICATOR)
			{
				uut.InputRTDSignalObject = RTDSensorTypeList[0];
				uut.TemperatureUnitObject = TemperatureUnitList[0];
			}
			if (SelectedUUTType.UUTTypeID == UUTTypeConstant.PRO_RTD_SWITCH)
			{
				uut.InputRTDSignalObject = RTDSensorTypeList[0];
				uut.TemperatureUnitObject = TemperatureUnitList[0];
			}
			if (SelectedUUTType.UUTTypeID == UUTTypeConstant.PRO_RTD_TRANSMITTER)
			{
				uut.InputRTDSignalObject = RTDSensorTypeList[0];
				uut.TemperatureUnitObject = TemperatureUnitList[0];
				uut.OutputSignalUnit = OutputSignalUnitList[0].Name;//输出电信号
				uut.TransferFunctionObject = TransferFunctionList[0];
				// Takes the first subtype of the current type; the RTD output flag rises only when
				// that subtype's ID is 30002010.
				uut.UUTSubType = uut.CurrentUUTType.SubUUTTypeList[0];
				if (uut != null && uut.UUTSubType != null && uut.UUTSubType.UUTTypeID == 30002010)
				{
					IsShowRTDOutput = true;
				}
			}

			if (SelectedUUTType.UUTTypeID == UUTTypeConstant.PRO_TC_INDICATOR)
			{
				uut.InputTCSignalObject = TCSignalTypeList[0];
				uut.TemperatureUnitObject = TemperatureUnitList[0];
			}
			if (SelectedUUTType.UUTTypeID == UUTTypeConstant.PRO_TC_TRANSMITTER)
			{
				uut.InputTCSignalObject = TCSignalTypeList[0];
				uut.TemperatureUnitObject = TemperatureUnitList[0];
				uut.OutputSignalUnit = OutputSignalUnitList[0].Name;//输出电信号
				uut.TransferFunctionObject = TransferFunctionList[0];
				uut.UUTSubType = uut.CurrentUUTType.SubUUTTypeList[0];
				if (uut != null && uut.UUTSubType != null && uut.UUTSubType.UUTTypeID == 31002010)
				{
					IsShowTCOutput = true;
				}
			}

			if (SelectedUUTType.UUTTypeID == UUTTypeConstant.PRO_TC_SWITCH)
			{
				uut.InputTCSignalObject = TCSignalTypeList[0];
				uut.TemperatureUnitObject = TemperatureUnitList[0];
			}
			if (SelectedUUTType.UUTTypeID == UUTTypeConstant.PRO_FLOW_DELTAPRESS)
			{

				uut.InputSignalUnitObject = InputList[0];
				uut.Pro_OutputEleSignalObject = OutputList[0];


				uut.TransferFunctionObject = TransferFunctionList[0];
			}
			if (SelectedUUTType.UUTTypeID == UUTTypeConstant.PRO_FLOW_INSTANTANEOUS)
			{
				uut.OutputFlowSignalObject = InstanceOutputList[0];
				uut.Pro_InputEleSignalObject = InstanceInputList[0];

				uut.TransferFunctionObject = TransferFunctionList[0];
			}
			if (SelectedUUTType.UUTTypeID == UUTTypeConstant.PRO_FLOW_VOLUMETOTALIZER)
			{
			}
			if (SelectedUUTType.UUTTypeID == UUTTypeConstant.PRO_FLOW_TACHO)
			{
				uut.TransferFunctionObject = TransferFunctionList[0];

				uut.InputFlowSignalObject = TVInputList[0];
				uut.Pro_OutputEleSignalObject = TaOutputList[0];

			}

			if (SelectedUUTType.UUTTypeID == UUTTypeConstant.PRO_LOOP_INDICATOR)
			{
				uut.Pro_InputEleSignalObject = InputLoopTypeList[0];

				uut.TransferFunctionObject = TransferFunctionList[0];
			}

			if (SelectedUUTType.UUTTypeID == UUTTypeConstant.PRO_LOOP_SIGNAILSOLATOR)
			{
				uut.Pro_OutputEleSignalObject = OutputLoopTypeList[0];
			}
			if (SelectedUUTType.UUTTypeID == UUTTypeConstant.PRO_LOOP_TRANSMITTER)
			{

				uut.Pro_InputEleSignalObject = InputLoopTypeList[0];
				uut.Pro_OutputEleSignalObject = OutputLoopTypeList[0];
			}
			if (SelectedUUTType.UUTTypeID == UUTTypeConstant.PRO_LOOP_LIMITSWITCH)
			{
				uut.Pro_InputEleSignalObject = InputLoopTypeList[0];
			}
			// An empty NewCategoryID falls back to the first category. A set ID that matches
			// nothing leaves UUTCategory null.
			if (UUTCategoryList != null)
			{
				if (string.IsNullOrEmpty(uut.NewCategoryID))
					uut.UUTCategory = UUTCategoryList.FirstOrDefault();
				else
					uut.UUTCategory = UUTCategoryList.Where(t => t.NewCategoryID == uut.NewCategoryID).FirstOrDefault();
			}

			// Renumbering after each add keeps SequenceNumber consistent with list order; the
			// validation messages quote it.
			UUTList.Add(uut);
			SequencingService.SetCollectionSequence(UUTList);
		}

		/// <summary>
		/// Opens the dictionary editor for one category and then replaces the matching suggestion
		/// list with the dialog's values, whatever the dialog result.
		/// </summary>
		private void ManageDictionary(DictionaryCategory category)
		{
			int? uutTypeId = SelectedUUTType.UUTTypeID;
			// Manufacturer, install mode and install location are shared across UUT types, so the
			// editor gets no type ID for them. The other categories are edited per selected type.
			if (category == DictionaryCategory.Manufacturer || category == DictionaryCategory.InstallMode || category == DictionaryCategory.InstallLocation)
			{
				uutTypeId = null;
			}
			var vm = new SystemDictionaryManagementViewModel(category, uutTypeId);
			var result = _uiVisualizer.ShowDialog("Cal2UI_System_DictionaryManagementView", vm, MyViewWindow);
			// Read after the dialog closes; categories not matched below leave every list
			// unchanged.
			var dictionaryItems = new ObservableCollection<string>(vm.SystemDics.Select(t => t.Value).ToList());
			if (category == DictionaryCategory.UUTName)
			{
				UUTNames = dictionaryItems;
			}
			else if (category == DictionaryCategory.Specification)
			{
				UUTModelList = dictionaryItems;
			}
			else if (category == DictionaryCategory.Manufacturer)
			{
				UUTManufacturerNameList = dictionaryItems;
			}
			else if (category == DictionaryCategory.InstallLocation)
			{
				UUTInstallLocationList = dictionaryItems;
			}
			else if (category == DictionaryCategory.InstallMode)
			{
				UUTInstallModeList = dictionaryItems;
			}
			else if (category == DictionaryCategory.ConnectionType)
			{
				UUTConnectionTypeList = dictionaryItems;
			}
			else if (category == DictionaryCategory.OtherInformation)
			{
				UUTOtherInformationList = dictionaryItems;
			}
		}

		/// <summary>
		/// Appends clones of the selected UUT. Each clone gets serial numbers continued from the
		/// current last entry, so consecutive clones are numbered one after another.
		/// </summary>
		private void Copy()
		{
			if (!CopyPanelVisiblity)
			{
				CopyCount = 1;//如果没有展开面板，数量永远都是1
			}
			DomainModel.UUT end;
			var copy = UUTSelectedItem;
			for (int i = 0; i < CopyCount; i++)
			{
				// Shotpin is copied explicitly after cloning, so the clone takes the source's
				// value even if Clone does not carry it over.
				end = copy.Clone<DomainModel.UUT>();
				end.Shotpin = copy.Shotpin;
				// Passes false so each clone reads the previous list entry, which is the clone
				// added in the previous pass.
				GetSerialNumberNewMethod(end, false);
				UUTList.Add(end);
			}
			CopyPanelVisiblity = false;
			SequencingService.SetCollectionSequence(UUTList);
		}

		/// <summary>
		/// Removes the selection and selects the first remaining entry. The command cannot run on
		/// the last entry because CalDelete guards it.
		/// </summary>
		private void Delete()
		{
			UUTList.Remove(UUTSelectedItem);
			if (UUTList.Count > 0)
			{
				UUTSelectedItem = UUTList[0];
			}
			SequencingService.SetCollectionSequence(UUTList);
		}

		private void Save()
		{
			Save(true);
		}

		private void Confirm()
		{
			Save(false);
		}

		/// <summary>
		/// Save and Confirm both run DataProcessBeforeSave. Only Save writes the UUTs, updates the
		/// six stored serial numbers and adds a system log entry before closing.
		/// </summary>
		private void Save(bool isSave)
		{
			if (DataProcessBeforeSave())
			{
				if (isSave)
				{
					if (UUTDAO.Save(UUTList.ToList()))
					{
						// For each of the six serial number kinds, picks the one with the highest
						// DataBegin among the batch, or null when no UUT carries that kind.
						DomainModel.SerialNumber fs1 = UUTList.Where(u => u.FactoryNoSerialNumber != null).OrderByDescending(u => u.FactoryNoSerialNumber.DataBegin).Select(u => u.FactoryNoSerialNumber).FirstOrDefault();
						DomainModel.SerialNumber fs2 = UUTList.Where(u => u.SampleNoSerialNumber != null).OrderByDescending(u => u.SampleNoSerialNumber.DataBegin).Select(u => u.SampleNoSerialNumber).FirstOrDefault();
						DomainModel.SerialNumber fs3 = UUTList.Where(u => u.ConsignationNoSerialNumber != null).OrderByDescending(u => u.ConsignationNoSerialNumber.DataBegin).Select(u => u.ConsignationNoSerialNumber).FirstOrDefault();
						DomainModel.SerialNumber fs4 = UUTList.Where(u => u.ReserveNoOneSerialNumber != null).OrderByDescending(u => u.ReserveNoOneSerialNumber.DataBegin).Select(u => u.ReserveNoOneSerialNumber).FirstOrDefault();
						DomainModel.SerialNumber fs5 = UUTList.Where(u => u.ReserveNoTwoSerialNumber != null).OrderByDescending(u => u.ReserveNoTwoSerialNumber.DataBegin).Select(u => u.ReserveNoTwoSerialNumber).FirstOrDefault();
						DomainModel.SerialNumber fs6 = UUTList.Where(u => u.DUTNoSerialNumber != null).OrderByDescending(u => u.DUTNoSerialNumber.DataBegin).Select(u => u.DUTNoSerialNumber).FirstOrDefault();

						// The list holds one entry per kind in a fixed order, from factory number
						// to DUT number.
						var list = new ObservableCollection<Cal2.DomainModel.SerialNumber>() { fs1, fs2, fs3, fs4, fs5, fs6 };
						SerialNumberDAO.Update(list);
						string subject;
						// The log subject uses the same language keys the constructor chose for
						// the title, by the selected type's class.
						if (SelectedUUTType.ClassID == 420)
						{
							subject = "LANG_MODULE_UUT_BATCHNEWFLOWADDUUTS";
						}
						else if (SelectedUUTType.ClassID == 430)
						{
							subject = "LANG_MODULE_UUT_BATCHNEWLOOPADDUUTS";
						}
						else
						{
							subject = "LANG_MODULE_UUT_BATCHPROGRESSADDUUTS";
						}
						UUTSystemLogHelper.AddSystemLog(UUTList, subject);

						// Closes only after UUTDAO.Save returns true; when it returns false, the
						// dialog stays open.
						RaiseCloseRequest(true);
					}
				}
				else
				{
					RaiseCloseRequest(true);
				}
			}
		}

		/// <summary>
		/// Runs the three checks in order and stops at the first failure, each showing its own
		/// message. It then stamps every UUT with dates, operator, signal strings and tolerance
		/// defaults, creates customers entered only as text, and refreshes each UUT's stored
		/// calibration profile.
		/// </summary>
		internal bool DataProcessBeforeSave()
		{
			if (!ValidUUTData()) return false;
			if (!CurrentListIsUnique()) return false;
			if (!ValidUUTUnique()) return false;

			//赋值
			//更新日期和创建日期
			int num = -1, sortOrder = !GlobalParam.Instance.IsSameAsAddedDutList ? 1 : -1;
			foreach (var it in this.UUTList)
			{
				num++;
				it.CreateDate = DateTime.Now.AddSeconds(num * sortOrder);    //加秒数确保排序与添加时顺序一致
				it.UpdateDate = DateTime.Now.AddSeconds(num * sortOrder);
				it.Operator = GlobalParam.Instance.LoginUser.UserName;
				// The input string is taken from RangeString for every UUT; the type checks below
				// may blank it again.
				it.InputSignalString = it.RangeString;
				// For example, LRV 4, URV 20 and unit mA produce "(4~20)mA". This branch reads
				// .Value directly, so both output values must be set, which ValidUUTData requires
				// for these two types.
				if (SelectedUUTType.UUTTypeID == UUTTypeConstant.P_TRANSMITTER || SelectedUUTType.UUTTypeID == UUTTypeConstant.P_IPCONVERTERS)
					it.OutputSignalString = string.Format("({0}~{1}){2}", it.OutputSignalLRV.Value, it.OutputSignalURV.Value, it.OutputSignalUnit);
				else if (SelectedUUTType.UUTTypeID == UUTTypeConstant.P_SENSOR)
					it.OutputSignalString = it.OutputSignalUnit;
				else if (UUTClassificationConstant.IsProcessInstrument(it.UUTClassID.Value))
				{
					if (!it.ToleranceType.HasValue)
					{
						it.ToleranceType = AccuracyType.FullSpan.TypeID;  // 默认为量程百分比
					}
					if (it.OutputSignalLRV.HasValue && it.OutputSignalURV.HasValue
						&& !string.IsNullOrEmpty(it.OutputSignalUnit))
						it.OutputSignalString = string.Format("({0}~{1}){2}", it.OutputSignalLRV.Value, it.OutputSignalURV.Value, it.OutputSignalUnit);
					if (it.CurrentUUTType.UUTTypeID == UUTTypeConstant.PRO_LOOP_SIGNAILSOLATOR)   //回路指示器精度保存时不需要输入范围
					{
						it.InputSignalString = "";
					}
					// Volume totalizers are saved without tolerance type or signal strings.
					if (it.CurrentUUTType.UUTTypeID == UUTTypeConstant.PRO_FLOW_VOLUMETOTALIZER)
					{
						it.ToleranceType = null;
						it.InputSignalString = "";
						it.OutputSignalString = "";
					}

					if (it.CurrentUUTType.UUTTypeID == UUTTypeConstant.PRO_LOOP_LIMITSWITCH)   //保存时不需要输入范围
					{
						it.OutputSignalString = "";
					}
				}

				// A tolerance type of 10 gives the tolerance unit "%FS"; any other value leaves
				// ToleranceUnit unchanged.
				var tolerance = it.ToleranceType;
				var type = tolerance.HasValue ? (int)tolerance : (int?)null;
				if (type == 10)
					it.ToleranceUnit = "%FS";

				//实时保存客户功能
				if (it.Customer == null)
				{
					try
					{
						var nc = new DomainModel.Customer();
						nc.Name = it.CustomerText;
						nc.CreateDate = DateTime.Now;
						nc.UpdateDate = DateTime.Now;
						nc.Operator = GlobalParam.Instance.LoginUser.UserName;
						if (CustomerDAO.SaveByName(ref nc))
						{
							it.NewCustomerID = nc.NewCustomerID;
						}
					}
					catch (Exception ex)
					{
						ExceptionHelper.HandleException(ex);
					}
				}
				// Rebuilds the stored profile for each UUT. It returns quietly when the needed
				// range is missing, leaving that UUT's CalProfileData unchanged.
				EditUUTProfile(it);
			}
			return true;
		}

		/// <summary>
		/// Fills the six serial numbers of a UUT. With true, or when the batch is still empty, they
		/// come from the database for the UUT's class, type and name; otherwise each one continues
		/// from the last UUT in the list.
		/// </summary>
		private void GetSerialNumberNewMethod(DomainModel.UUT uut, bool getSerialNumberFromDB)
		{
			if (getSerialNumberFromDB)
			{
				ObservableCollection<DomainModel.SerialNumber> serialNumbers = null;
				try
				{
					// Six kinds are requested, and the results are assigned by position to the six
					// serial number properties in the order shown below.
					var fixedSets = new ObservableCollection<int>() { 100, 200, 300, 700, 800, 1300 };//6个编码类型都需要
					serialNumbers = SerialNumberDAO.GetUUTSerialNumber(
						fixedSets,
						uut.CurrentUUTClassification.ClassID,
						uut.CurrentUUTType.UUTTypeID,
						uut.Name,
						false);
					// With fewer results than requested kinds, the UUT keeps whatever serial
					// numbers it already had.
					if (serialNumbers == null || serialNumbers.Count < fixedSets.Count) return;

					// Attaches a text handler built from this UUT to the serial numbers before
					// they are assigned.
					DomainModel.SerialNumber.SetTextFunctionHandler(
						serialNumbers,
						new TextFunctionAssist(uut));

					uut.FactoryNoSerialNumber = serialNumbers[0];
					uut.SampleNoSerialNumber = serialNumbers[1];
					uut.ConsignationNoSerialNumber = serialNumbers[2];
					uut.ReserveNoOneSerialNumber = serialNumbers[3];
					uut.ReserveNoTwoSerialNumber = serialNumbers[4];
					uut.DUTNoSerialNumber = serialNumbers[5];
				}
				catch (Exception ex)
				{
					ExceptionHelper.HandleException(ex);
				}
			}
			else
			{
				var lastUUT = UUTList.LastOrDefault();
				if (lastUUT == null)
				{
					// Recurses at most once, because the true branch never calls back into this
					// method.
					GetSerialNumberNewMethod(uut, true);
				}
				else
				{
					uut.FactoryNoSerialNumber = GetIncreasedLocalSerialNumber(lastUUT.FactoryNoSerialNumber);
					uut.SampleNoSerialNumber = GetIncreasedLocalSerialNumber(lastUUT.SampleNoSerialNumber);
					uut.ConsignationNoSerialNumber = GetIncreasedLocalSerialNumber(lastUUT.ConsignationNoSerialNumber);
					uut.ReserveNoOneSerialNumber = GetIncreasedLocalSerialNumber(lastUUT.ReserveNoOneSerialNumber);
					uut.ReserveNoTwoSerialNumber = GetIncreasedLocalSerialNumber(lastUUT.ReserveNoTwoSerialNumber);
					uut.DUTNoSerialNumber = GetIncreasedLocalSerialNumber(lastUUT.DUTNoSerialNumber);
				}
			}
		}

		/// <summary>
		/// Returns the given object itself with DataBegin advanced by DataIncrement, not a new
		/// object. For example, DataBegin 5 and DataIncrement 1 become 6, and the UUT the value
		/// came from now shows 6 as well. A null input returns null.
		/// </summary>
		private DomainModel.SerialNumber GetIncreasedLocalSerialNumber(DomainModel.SerialNumber preIncreased)
		{
			DomainModel.SerialNumber sn = null;
			if (preIncreased != null)
			{
				sn = preIncreased;
				sn.DataBegin = preIncreased.DataBegin + preIncreased.DataIncrement;
			}

			return sn;
		}

		/// <summary>
		/// 校验UUT数据
		/// </summary>
		/// <returns></returns>
		private bool ValidUUTData()
		{
			// Checks every UUT and collects all failures into one message, so the user sees every
			// missing field in the batch at once. A single error box appears only when something
			// failed.
			bool flag = true;
			string message = string.Empty;
			// Each message line starts with the UUT ID label and the bracketed SequenceNumber,
			// then the name of the missing or invalid field.
			string format = LanguageHelper.Instance.GetString("LANG_MODULE_UUT_ID")
							+ ": [{0}] ,"
							+ LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_VAILD");
			foreach (DomainModel.UUT item in this.UUTList)
			{
				if (string.IsNullOrEmpty(item.Name))
				{
					message += string.Format(format + LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_UUTNAME") + "\r\n", item.SequenceNumber);
					flag = false;
				}
				// Factory number is required only when configured as necessary, and never for
				// pressure regulators.
				if (GlobalParam.Instance.FactoryNoSetting.IsNecessary
					&& string.IsNullOrEmpty(item.FactoryNo)
					&& item.CurrentUUTType.UUTTypeID != UUTTypeConstant.P_PRESSURE_REGULATOR)
				{
					message += string.Format(format + "{1}\r\n", item.SequenceNumber, GlobalParam.Instance.FactoryNoSetting.Name);
					flag = false;
				}
				if (GlobalParam.Instance.SampleNoSetting.IsNecessary && string.IsNullOrEmpty(item.SampleNo))
				{
					message += string.Format(format + "{1}\r\n", item.SequenceNumber, GlobalParam.Instance.SampleNoSetting.Name);
					flag = false;
				}

				if (GlobalParam.Instance.ConsignationNoSetting.IsNecessary && string.IsNullOrEmpty(item.ConsignationNo))
				{
					message += string.Format(format + "{1}\r\n", item.SequenceNumber, GlobalParam.Instance.ConsignationNoSetting.Name);
					flag = false;
				}
				if (GlobalParam.Instance.ReserveNoOneSetting.IsNecessary && string.IsNullOrEmpty(item.ReserveNoOne))
				{
					message += string.Format(format + "{1}\r\n", item.SequenceNumber, GlobalParam.Instance.ReserveNoOneSetting.Name);
					flag = false;
				}
				if (GlobalParam.Instance.ReserveNoTwoSetting.IsNecessary && string.IsNullOrEmpty(item.ReserveNoTwo))
				{
					message += string.Format(format + "{1}\r\n", item.SequenceNumber, GlobalParam.Instance.ReserveNoTwoSetting.Name);
					flag = false;
				}
				// DUT number is required only when that setting is both in use and necessary.
				if (GlobalParam.Instance.DUTNoSetting.IsUsing && GlobalParam.Instance.DUTNoSetting.IsNecessary && string.IsNullOrEmpty(item.DUTNo))
				{
					message += string.Format(format + "{1}\r\n", item.SequenceNumber, GlobalParam.Instance.DUTNoSetting.Name);
					flag = false;
				}
				// Volume totalizers skip the range check. Signal isolators are checked on their
				// output range in the next block instead.
				if (item.CurrentUUTType.UUTTypeID != UUTTypeConstant.PRO_FLOW_VOLUMETOTALIZER && item.CurrentUUTType.UUTTypeID != UUTTypeConstant.PRO_LOOP_SIGNAILSOLATOR && !item.IsValialRange())
				{
					message += string.Format(format + LanguageHelper.Instance.GetString("LANG_UUT_RANGE") + "\r\n", item.SequenceNumber);
					flag = false;
				}
				if (item.CurrentUUTType.UUTTypeID == UUTTypeConstant.PRO_LOOP_SIGNAILSOLATOR && !item.Pro_IsValialOutPutRange())
				{
					message += string.Format(format + LanguageHelper.Instance.GetString("LANG_UUT_RANGE") + "\r\n", item.SequenceNumber);
					flag = false;
				}
				if (!item.ToleranceSpan.HasValue)
				{
					message += string.Format(format + LanguageHelper.Instance.GetString("LANG_UUT_ACCURACY") + "\r\n", item.SequenceNumber);
					flag = false;
				}
				if (!item.UUTResolution.HasValue || double.IsNaN(item.UUTResolution.Value))
				{
					message += string.Format(format + LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_RESOLUTIONNOUN") + "\r\n", item.SequenceNumber);
					flag = false;
				}
				// Fails when cyclic calibration is unset, or when it is on with a non-positive
				// interval, a null interval type, or the None type. For example, IsCycleCal true
				// with interval 0 fails, and IsCycleCal false passes regardless of interval.
				if (!item.IsCycleCal.HasValue || (item.IsCycleCal.Value && (!(item.CalIntervalObject > 0) || item.CalIntervalDateTypeObject == null || item.CalIntervalDateTypeObject == CalibrationIntervalDateType.None)))
				{
					message += string.Format(format + LanguageHelper.Instance.GetString("LANG_DATETIME_CALIBRATIONVERIFICATIONCYCLE") + "\r\n", item.SequenceNumber);
					flag = false;
				}
				if (item.CurrentUUTType.UUTTypeID == UUTTypeConstant.P_PRECISE_DIAL_PRESSURE_GAUGE && item.UUTSubType == null)
				{
					message += string.Format(format + LanguageHelper.Instance.GetString("LANG_DOMAIN_PRECISIONPRESSUREGAUGETYPE") + "\r\n", item.SequenceNumber);
					flag = false;
				}
				if (item.CurrentUUTType.UUTTypeID == UUTTypeConstant.P_TRANSMITTER && item.UUTSubType == null)
				{
					message += string.Format(format + LanguageHelper.Instance.GetString("LANG_PROFILE_TRANSMITTERTYPE") + "\r\n", item.SequenceNumber);
					flag = false;
				}
				if (item.CurrentUUTType.UUTTypeID == UUTTypeConstant.P_TRANSMITTER && item.TransferFunctionObject == TransferFunction.Unknow)
				{
					message += string.Format(format + LanguageHelper.Instance.GetString("LANG_MODULE_UUT_TRANSFERFUNCTION") + "\r\n", item.SequenceNumber);
					flag = false;
				}
				if ((item.CurrentUUTType.UUTTypeID == UUTTypeConstant.P_TRANSMITTER || item.CurrentUUTType.UUTTypeID == UUTTypeConstant.P_IPCONVERTERS)
					&& (!item.OutputSignalLRV.HasValue || !item.OutputSignalURV.HasValue || string.IsNullOrEmpty(item.OutputSignalUnit)))
				{
					message += string.Format(format + LanguageHelper.Instance.GetString("LANG_UUT_OUTPUTSINGAL") + "\r\n", item.SequenceNumber);
					flag = false;
				}
				if (item.CurrentUUTType.UUTTypeID == UUTTypeConstant.P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE && item.ElectricContactType == ElectricContactPressureGaugeType.Unknow)
				{
					message += string.Format(format + LanguageHelper.Instance.GetString("LANG_DOMAIN_ELECTRICCONTACTPRESSUREGAUGETYPE_TYPE") + "\r\n", item.SequenceNumber);
					flag = false;
				}
				if (item.CurrentUUTType.UUTTypeID == UUTTypeConstant.P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE && item.ElectricContactAdjustType == ElectricContactPressureGaugeAdjustType.Unknow)
				{
					message += string.Format(format + LanguageHelper.Instance.GetString("LANG_PROFILE_ELECTRICCONTACTADJUSTTYPE") + "\r\n", item.SequenceNumber);
					flag = false;
				}
				if (item.CurrentUUTType.UUTTypeID == UUTTypeConstant.P_SWITCHES && item.SwitchSetPointRegulateType == RegulateType.Unknow)
				{
					message += string.Format(format + LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SETPOINTTYPE") + "\r\n", item.SequenceNumber);
					flag = false;
				}
				if (item.CurrentUUTType.UUTTypeID == UUTTypeConstant.P_SWITCHES && item.SwitchDeadbandRegulateType == RegulateType.Unknow)
				{
					message += string.Format(format + LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEADBANDTYPE") + "\r\n", item.SequenceNumber);
					flag = false;
				}
				if (item.CurrentUUTType.UUTTypeID == UUTTypeConstant.P_SENSOR && string.IsNullOrEmpty(item.OutputSignalUnit))
				{
					message += string.Format(format + LanguageHelper.Instance.GetString("LANG_UUT_OUTPUTSINGAL") + "\r\n", item.SequenceNumber);
					flag = false;
				}
				// A null LRV compares as false here, so only an LRV that is set and below zero
				// fails.
				if (item.CurrentUUTType.UUTTypeID == UUTTypeConstant.P_SPHYGMOMANOMETER && item.InputSignalLRV<0)
				{
					message += string.Format(format + LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_RANGEDOWNLESSTHANZERO") + "\r\n", item.SequenceNumber);
					flag = false;
				}
			}
			if (!flag) ACalMessageBox.ShowError(message);
			return flag;
		}

		/// <summary>
		/// 校验UUT唯一
		/// </summary>
		/// <returns></returns>
		private bool ValidUUTUnique()
		{
			// Asks the database whether each UUT clashes with stored ones; temporary UUTs are
			// skipped. A UUT that fails without any listed fields still fails, and the message
			// then shows only the header.
			bool flag = true;
			string msg = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTDATAUNIQUEINVALIDINFO") + "\r\n";
			foreach (DomainModel.UUT item in this.UUTList)
			{
				if (item.IsTemporaryUUT) continue;//草稿跳过唯一性检查
				ObservableCollection<string> nonUnique = new ObservableCollection<string>();
				bool unique = UUTDAO.IsUniqueCheck(item, out nonUnique);
				if (!unique)
				{
					if (nonUnique.Count > 0)
					{
						foreach (string s in nonUnique)
						{
							msg += string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_UUT_ID") + ":{0}.  " + s + "\r\n", item.SequenceNumber);
						}
					}
					flag = false;
				}
			}

			if (!flag) ACalMessageBox.ShowError(msg);
			return flag;
		}

		/// <summary>
		/// 校验UUT唯一
		/// </summary>
		/// <returns></returns>
		private bool CurrentListIsUnique()
		{
			// Checks the batch against itself rather than the database, in one DAO call. Its
			// failure is shown with ShowInfo and still blocks saving.
			bool flag = true;
			string msg = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTDATAUNIQUEINVALIDINFO") + "\r\n";
			ObservableCollection<string> nonUnique = new ObservableCollection<string>();
			bool unique = UUTDAO.IsUniqueList(this.UUTList, out nonUnique);
			if (!unique)
			{
				if (nonUnique.Count > 0)
				{
					foreach (string s in nonUnique)
					{
						msg += "  >" + s + "\r\n";
					}
				}
				flag = false;
			}

			if (!flag) ACalMessageBox.ShowInfo(msg);
			return flag;
		}

		/// <summary>
		/// Toggles the copy panel; while the panel is collapsed, Copy makes a single copy.
		/// </summary>
		public void ChangeVisiblityOfCopyPanel()
		{
			CopyPanelVisiblity = !CopyPanelVisiblity;
		}

		/// <summary>
		/// Opens the profile editor for the selected UUT with no stored profile, so editing starts
		/// from a new profile. For class 300 it returns without any message when the needed range
		/// is missing; pressure regulators also need their second range and unit.
		/// </summary>
		public void EditUUTProfile()
		{
			try
			{
				var u = UUTSelectedItem;
				if (u != null)
				{
					if (u.CurrentUUTClassification.ClassID == 300)
					{
						if (u.CurrentUUTType.UUTTypeID == UUTTypeConstant.P_IPCONVERTERS)
						{
							if (!u.InputSignalLRV.HasValue ||
							!u.InputSignalURV.HasValue)
							{
								return;
							}
						}
						else
						{
							if (u.CurrentUUTType.UUTTypeID == UUTTypeConstant.P_PRESSURE_REGULATOR)
							{
								if (u.InputSignalLRV2 == null || u.InputSignalURV2 == null
									|| u.InputSignalUnitObject2 == null)
								{
									return;
								}
							}
							if (u.InputSignalLRV == null
								|| u.InputSignalURV == null
								|| u.InputSignalUnitObject == null)
							{
								return;
							}
						}

					}

					var vm = new Cal2.Wpf.Business.Helper.UUTCalProfileHelper(u,
																			  null,
																			  false,
																			  true,
																			  isCanSave: true,
																			  parentWindow: MyViewWindow);

					// The edited profile replaces CalProfileData. The type change in
					// ComboBox_SelectionChanged clears this data again.
					u.CalProfileData = SerializerFactory.BinarySerialize(vm.Profile).GetBuffer();
				}

			}
			catch (Exception ex)
			{
				ExceptionHelper.HandleException(ex);
			}

		}

		/// <summary>
		/// Same range checks as the parameterless overload, but it reuses the UUT's stored profile
		/// when one exists. DataProcessBeforeSave calls it for every UUT before saving.
		/// </summary>
		public void EditUUTProfile(DomainModel.UUT uut)
		{
			try
			{
				var u = uut;
				if (u != null)
				{
					if (u.CurrentUUTClassification.ClassID == 300)
					{
						if (u.CurrentUUTType.UUTTypeID == UUTTypeConstant.P_IPCONVERTERS)
						{
							if (!u.InputSignalLRV.HasValue ||
							!u.InputSignalURV.HasValue)
							{
								return;
							}
						}
						else
						{
							if (u.CurrentUUTType.UUTTypeID == UUTTypeConstant.P_PRESSURE_REGULATOR)
							{
								if (u.InputSignalLRV2 == null || u.InputSignalURV2 == null
									|| u.InputSignalUnitObject2 == null)
								{
									return;
								}
							}
							if (u.InputSignalLRV == null
								|| u.InputSignalURV == null
								|| u.InputSignalUnitObject == null)
							{
								return;
							}
						}

					}
					CalibrationProfileBase today = null;
					if (u.CalProfileData != null && u.CalProfileData.Length != 0)
					{
						today = SerializerFactory.BinaryDeserialize(typeof(CalibrationProfileBase), u.CalProfileData) as CalibrationProfileBase;
					}

					var vm = new Cal2.Wpf.Business.Helper.UUTCalProfileHelper(u,
																			  today,
																			  false,
																			  true,
																			  isCanSave: true,
																			  parentWindow: MyViewWindow);
					u.CalProfileData = SerializerFactory.BinarySerialize(vm.Profile).GetBuffer();
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.HandleException(ex);
			}

		}

		/// <summary>
		/// When the model-management tool closes, its result list replaces the whole batch and this
		/// dialog closes too.
		/// </summary>
		private void OnCloseDutModelManagementToolView(object sender, CloseRequestEventArgs e)
		{
			this.UUTList = UcDutModelManagementToolViewModel.ResultDuts;//覆盖
			RaiseCloseRequest(true);
		}

		/// <summary>
		/// Pre-save check for the tool's wizard. It takes over the wizard's result list as UUTList
		/// and returns false when validation or preparation fails, so the wizard can skip its save.
		/// </summary>
		private bool OnBeforeSavingDutModelManagementToolView(object sender)
		{
			var vm = sender as UcBatchCreateDutWithModelWizardViewModel;

			UUTList = vm.ResultDuts;//覆盖

			if (!DataProcessBeforeSave())
			{
				return false;
			}
			else
			{
				return true;
			}
		}

		/// <summary>
		/// Builds a classification node and a type node under it for the given type, and makes that
		/// node both the tool's selected node and its first node, with the type as the selected DUT
		/// type.
		/// </summary>
		private void UpdateSelectedUUTTypeNode(UcDutModelManagementToolViewModel ucDutModelManagementToolViewModel, Cal2.Wpf.ModuleBase.UUTType dutType)
		{
			var uutClassification = UUTTypeHelper.GetUUTClassification(dutType.ClassID);
			var uutClassificationTreeviewNode = new UUTClassificationsTreeviewNode(uutClassification, null);
			var currentNode = new UUTTypeTreeviewNode(dutType, uutClassificationTreeviewNode);
			ucDutModelManagementToolViewModel.SelectedUUTTypeNode = currentNode;
			ucDutModelManagementToolViewModel.SelectedDutType = dutType;
			ucDutModelManagementToolViewModel.FirstUUTTypeNode = currentNode;
		}
		/// <summary>
		/// tabcontrol加载事件命令
		/// </summary>
		public IDelegateCommand TabControlLoadedCommand { get; private set; }
		/// <summary>
		/// Applies the stored tab configuration to the TabControl that raised the event.
		/// </summary>
		private void TabControlLoaded(RoutedEventArgs e)
		{
			var tabControl = e.OriginalSource as TabControl;
			TabControlHelper.UpdateTabControlWithConfig(tabControl);
		}

		/// <summary>
		/// tabcontrol卸载事件命令
		/// </summary>
		public IDelegateCommand TabControlUnloadedCommand { get; private set; }
		/// <summary>
		/// Writes the TabControl's current state back to the configuration so the next load can
		/// restore it.
		/// </summary>
		private void TabControlUnloaded(RoutedEventArgs e)
		{
			var tabControl = e.OriginalSource as TabControl;
			TabControlHelper.UpdateConfigWithTabControl(tabControl);
		}

		/// <summary>
		/// Reinitializes the shared settings view model from the current selection before showing
		/// the field settings dialog.
		/// </summary>
		private void OpenDUTFiledSetting()
		{
			DUTFSetting.InitDUTFeatureData(UUTSelectedItem);
			_uiVisualizer.ShowDialog("DUTFiledsSettingView", DUTFSetting);
		}
		#endregion
		#region 输出信号相关属性

		/// <summary>
		/// Parameterless overload used by OutputSignalSelectionChangedCommand, because a
		/// DelegateCommand built from an action binds to it.
		/// </summary>
		public void OutputSignalSelectionChanged()
		{

			UpdateOutputSignalInfo();
		}

		public void UpdateOutputSignalInfo()
		{

			// Passes the selected UUT's loop indicator signal type, or null when nothing is
			// selected.
			SetOutputSignalUnits(UUTSelectedItem?.LoopIndicatorOutputSignalType);

		}

		/// <summary>
		/// Keeps the current unit when the list for the signal type still has one with the same
		/// value, reassigning the list's own instance. Otherwise it picks a default by signal type:
		/// temperature gives °C, pressure gives kPa, and any other type, including null, gives mA.
		/// For example, switching a kPa unit to temperature with no kPa in the new list gives °C.
		/// </summary>
		public void SetOutputSignalUnits(SignalType signalType)
		{
			if (UUTSelectedItem.LoopIndicatorOutputSignalUnits.Any(t => t.Value == UUTSelectedItem.LoopIndicatorOutputSignalUnit.Value))
			{
				UUTSelectedItem.LoopIndicatorOutputSignalUnit = UUTSelectedItem.LoopIndicatorOutputSignalUnits.FirstOrDefault(t => t.Value == UUTSelectedItem.LoopIndicatorOutputSignalUnit.Value);
			}
			else if (signalType == SignalType.Temperature)
			{
				UUTSelectedItem.LoopIndicatorOutputSignalUnit = UUTSelectedItem.LoopIndicatorOutputSignalUnits.FirstOrDefault(t => t.Value == Selbera.Domain.Thermology.TemperatureUnit.C.Value);
			}
			else if (signalType == SignalType.Pressure)
			{
				UUTSelectedItem.LoopIndicatorOutputSignalUnit = UUTSelectedItem.LoopIndicatorOutputSignalUnits.FirstOrDefault(t => t.Value == Selbera.Domain.Mechanics.PressureUnit.kPa.Value);

			}
			else
			{
				UUTSelectedItem.LoopIndicatorOutputSignalUnit = UUTSelectedItem.LoopIndicatorOutputSignalUnits.FirstOrDefault(t => t.Value == Selbera.Domain.Electricity.CurrentUnit.mA.Value);

			}
        }


        #endregion 输出信号相关属性

        #region 字段
        private List<CalibrationIntervalDateType> _CalIntervalTypeList;

		private List<UUTCategory> _UUTCategoryList;

		private ObservableCollection<string> _UUTModelList;

		private ObservableCollection<string> _UUTNames;

		private List<ServiceConditionType> _ServiceConditionTypeList;

		private List<double> _ResolutionList;

		private ObservableCollection<string> _UUTManufacturerNameList;

		private ObservableCollection<string> _UUTInstallModeList;

		private ObservableCollection<string> _UUTInstallLocationList;

		private ObservableCollection<string> _UUTConnectionTypeList;

		private ObservableCollection<string> _UUTOtherInformationList;

		private List<Selbera.Domain.Unit> _TemperatureUnitList;

		private List<RTDSignalType> _RTDSensorTypeList;

		private List<ElectricSignalUnit> _OutputSignalUnitList;

		private List<TransferFunction> _TransferFunctionList;

		private List<TCSignalType> _TCSignalTypeList;

		private List<Unit> _InputList;

		private List<ElectricSignalUnit> _OutputList;

		private List<ElectricSignalUnit> _TaOutputList;

		private List<ElectricSignalUnit> _InstanceInputList;

		private List<Selbera.Domain.Unit> _InstanceOutputList;

		private List<Selbera.Domain.Unit> _TVInputList;

		private List<ElectricSignalUnit> _TVOutputList;

		private List<ElectricSignalUnit> _InputLoopTypeList;

		private List<SignalType> _OutputSignalTypeList;

		private List<ElectricSignalUnit> _OutputLoopTypeList;

		private ObservableCollection<DomainModel.UUT> _UUTList;

		private DomainModel.UUT _UUTSelectedItem;

		private ObservableCollection<Cal2.Wpf.ModuleBase.UUTType> _UUTTypeList;

		private Cal2.Wpf.ModuleBase.UUTType _SelectedUUTType;

		private string _Title;

		private ObservableCollection<Customer> _Customers;

		private bool _CopyPanelVisiblity;

		private int _CopyCount;

		private Window _MyWindow;

		/// <summary>
		/// Backs the model-management tool, which the constructor creates and wires to this view
		/// model.
		/// </summary>
		private UcDutModelManagementToolViewModel _DutModelManagementToolViewModel;

		public UcDutModelManagementToolViewModel UcDutModelManagementToolViewModel
		{
			get { return _DutModelManagementToolViewModel; }
			set { SetPropertyValue(ref _DutModelManagementToolViewModel, value, () => UcDutModelManagementToolViewModel); }
		}
		#endregion 字段

		#region UUT导栏属性设置
		private Boolean _IsUUTManagementEntry = false;
		/// <summary>
		/// Tells the view whether the dialog was opened from UUT management. Setting it also
		/// forwards the value to the tool's wizard so both agree.
		/// </summary>
		public Boolean IsUUTManagementEntry
		{
			get { return _IsUUTManagementEntry; }
			set
			{
				SetPropertyValue(ref _IsUUTManagementEntry, value, "IsUUTManagementEntry");
				// The wizard may be absent, so the value is forwarded only when the tool and its
				// wizard both exist.
				if (UcDutModelManagementToolViewModel?.UcBatchCreateDutWithModelWizardViewModel != null)
				{
					UcDutModelManagementToolViewModel.UcBatchCreateDutWithModelWizardViewModel.IsUUTManagementEntry = value;
				}
            }
		}
		#endregion UUT导栏属性设置
		#region UI属性设置

		/// <summary>
		/// Starts true to match the default branch of the type switches, which shows the RTD
		/// indicator panel for unknown types.
		/// </summary>
		private Boolean _IsShowRTDIndicator = true;
		private Boolean _IsShowRTDTransmitter = false;
		private Boolean _IsShowRTDSwitch = false;
		private Boolean _IsShowTCIndicator = false;
		private Boolean _IsShowTCTransmitter = false;
		private Boolean _IsShowTCSWitch = false;
		private Boolean _IsShowFlowDelta = false;
		private Boolean _IsShowFlowVolumn = false;
		private Boolean _IsShowFlowInstance = false;
		private Boolean _IsShowFlowtacho = false;
		private Boolean _IsShowLoopIndicator = false;
		private Boolean _IsShowLoopTransmitter = false;
		private Boolean _IsShowLoopSwitch = false;
		private Boolean _IsShowLoppSignal = false;

		/// <summary>
		/// The output flags show the extra output panels for RTD transmitters, TC transmitters and
		/// differential pressure flowmeters; ComboBox_TransmitterSelectionChanged recomputes them
		/// from the whole batch.
		/// </summary>
		private Boolean _IsShowRTDOutput = false;
		private Boolean _IsShowTCOutput = false;
		private Boolean _IsShowDeltaOutput = false;


		public Boolean IsShowRTDIndicator
		{
			get { return _IsShowRTDIndicator; }
			set
			{
				SetPropertyValue(ref _IsShowRTDIndicator, value, "IsShowRTDIndicator");
			}
		}
		public Boolean IsShowRTDTransmitter
		{
			get { return _IsShowRTDTransmitter; }
			set
			{
				SetPropertyValue(ref _IsShowRTDTransmitter, value, "IsShowRTDTransmitter");
			}
		}
		public Boolean IsShowRTDSwitch
		{
			get { return _IsShowRTDSwitch; }
			set
			{
				SetPropertyValue(ref _IsShowRTDSwitch, value, "IsShowRTDSwitch");
			}
		}
		public Boolean IsShowTCIndicator
		{
			get { return _IsShowTCIndicator; }
			set
			{
				SetPropertyValue(ref _IsShowTCIndicator, value, "IsShowTCIndicator");
			}
		}
		public Boolean IsShowTCTransmitter
		{
			get { return _IsShowTCTransmitter; }
			set
			{
				SetPropertyValue(ref _IsShowTCTransmitter, value, "IsShowTCTransmitter");
			}
		}
		public Boolean IsShowTCSWitch
		{
			get { return _IsShowTCSWitch; }
			set
			{
				SetPropertyValue(ref _IsShowTCSWitch, value, "IsShowTCSWitch");
			}
		}
		public Boolean IsShowFlowDelta
		{
			get { return _IsShowFlowDelta; }
			set
			{
				SetPropertyValue(ref _IsShowFlowDelta, value, "IsShowFlowDelta");
			}
		}
		public Boolean IsShowFlowVolumn
		{
			get { return _IsShowFlowVolumn; }
			set
			{
				SetPropertyValue(ref _IsShowFlowVolumn, value, "IsShowFlowVolumn");
			}
		}
		public Boolean IsShowFlowInstance
		{
			get { return _IsShowFlowInstance; }
			set
			{
				SetPropertyValue(ref _IsShowFlowInstance, value, "IsShowFlowInstance");
			}
		}
		public Boolean IsShowFlowtacho
		{
			get { return _IsShowFlowtacho; }
			set
			{
				SetPropertyValue(ref _IsShowFlowtacho, value, "IsShowFlowtacho");
			}
		}
		public Boolean IsShowLoopIndicator
		{
			get { return _IsShowLoopIndicator; }
			set
			{
				SetPropertyValue(ref _IsShowLoopIndicator, value, "IsShowLoopIndicator");
			}
		}
		public Boolean IsShowLoopTransmitter
		{
			get { return _IsShowLoopTransmitter; }
			set
			{
				SetPropertyValue(ref _IsShowLoopTransmitter, value, "IsShowLoopTransmitter");
			}
		}
		public Boolean IsShowLoopSwitch
		{
			get { return _IsShowLoopSwitch; }
			set
			{
				SetPropertyValue(ref _IsShowLoopSwitch, value, "IsShowLoopSwitch");
			}
		}
		public Boolean IsShowLoppSignal
		{
			get { return _IsShowLoppSignal; }
			set
			{
				SetPropertyValue(ref _IsShowLoppSignal, value, "IsShowLoppSignal");
			}
		}
		public Boolean IsShowRTDOutput
		{
			get { return _IsShowRTDOutput; }
			set
			{
				SetPropertyValue(ref _IsShowRTDOutput, value, "IsShowRTDOutput");
			}
		}
		public Boolean IsShowTCOutput
		{
			get { return _IsShowTCOutput; }
			set
			{
				SetPropertyValue(ref _IsShowTCOutput, value, "IsShowTCOutput");
			}
		}
		/// <summary>
		/// Set only by ComboBox_TransmitterSelectionChanged. Add does not reset it, unlike the RTD
		/// and TC output flags.
		/// </summary>
		public Boolean IsShowDeltaOutput
		{
			get { return _IsShowDeltaOutput; }
			set
			{
				SetPropertyValue(ref _IsShowDeltaOutput, value, "IsShowDeltaOutput");
			}
		}
		#endregion
	}
}
