/*
 * Manages one station of a process-instrument test program. The station holds its own working UUT
 * object and keeps a matching test panel in step with it, creating the panel on first use and
 * re-parsing it after each edit. UI commands and field-change handlers pass edits to UpdateUUTInfo
 * or UUTFeatureInfoChanged, which call UpdateUUTPanel to refresh the panel, rebuild or reuse the
 * calibration profile, and have the parent initialize it. The parent
 * ProcessTestProgramBaseViewModel is shared state: the station reads its lists, caches and
 * StationSetting, and writes into its UUTTestPanels, TestConfiguration.UUTObjects and
 * AutoReaderVmList. An optional AutoReader gets the panel plus archive and meter data on
 * background tasks. Order lookups and user-plugin queries fill customer, fee and record-state
 * fields and report results by message box, speech or sound.
 */
using Cal2.Core;
using Cal2.Core.Extensions;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.Device.Base.InstrumentRecognizer;
using Cal2.Device.Interfaces;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.ProcessNew;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.UserPlugin;
using UserPluginHelper = Cal2.Wpf.Business.Base.UserPlugin.UserPluginHelper;
using Cal2.UserPlugs.UserPlugsBase;
using Cal2.UserPlugs.UserPlugsBase.Entities;
using Cal2.Util;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Business.Base;
using Cal2.Wpf.Business.Base.UserPlugin;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.LabDevices.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Cal2.Wpf.Modules.TestProgramBase.ViewModels
{
	using UUT = Cal2.DomainModel.UUT;
	/// <summary>
	/// Derives from ViewModel; setters here that have side effects run them only when
	/// SetPropertyValue returns true, so assigning an unchanged value does nothing more.
	/// </summary>
	public class ProcessTestProgramStationViewModel : ViewModel
	{
		/// <summary>
		/// Parent program that owns the panel lists and settings; the constructor rejects null, and
		/// almost every member dereferences it without further checks.
		/// </summary>
		private ProcessTestProgramBaseViewModel _TestProgramViewModel;

		/// <summary>
		/// Exposed for binding only; UpdateUUTPanel puts profiles on the panel's UUTInfo.DUTProfile
		/// and never on this property.
		/// </summary>
		private CalibrationProfileBase _CalibrationProfile;

		private bool _Enabled = true;

		private string _Name;

		private string _StationCustomName;

		private string _BarcodeContent;

		private AutoReaderViewModel _AutoReader;

		private UUTTestPanelViewModelBase _UUTPanel;

		private bool _IsAutoReader = false;

		private UUT _UUT;

		/// <summary>
		/// Filled eagerly when the station is constructed; ManageDictionaryCommand passes one of
		/// these categories on to the parent.
		/// </summary>
		private List<DictionaryCategory> _DictionaryCategories = DictionaryCategory.GetDictionaryCategories();

		/// <summary>
		/// Suggestion lists for the UUT fields; in this class only CustomerNameList gets a value,
		/// from SetCustomerNameList.
		/// </summary>
		private ObservableCollection<string> _UUTNameList;

		private List<ServiceConditionType> _ServiceConditionTypeList;

		private ObservableCollection<string> _UUTManufacturerNameList;

		private ObservableCollection<string> _UUTModelList;

		private ObservableCollection<string> _CustomerNameList;

		private ObservableCollection<string> _UUTInstallModeList;

		private ObservableCollection<string> _UUTInstallLocationList;

		private ObservableCollection<string> _UUTConnectionTypeList;

		private ObservableCollection<string> _UUTOtherInformationList;

		/// <summary>
		/// SetIsScannerWorkingAtCurrentStation sets this on the matching station and clears it on
		/// every other station, and SearchOrderInfoHandler clears it after a successful,
		/// non-duplicate lookup.
		/// </summary>
		private bool _IsScannerWorkingAtCurrentStation = false;

		/// <summary>
		/// Set once in the constructor: true only when the scanner type is neither UnEnable nor
		/// Unknown.
		/// </summary>
		private bool _IsShowSetCurrnetStationScanner;

		private bool _IsShowTestResult = true;

		private bool _IsShowRecordState = false;

		private string _UUTCalibrationState;

		/// <summary>
		/// Consignation number recorded by ProcessUUTRecordState when a prior record is found;
		/// OnUUTConsignationInfoChanged compares the live UUT against it.
		/// </summary>
		private string _UUTOrderNumber = string.Empty;

		/// <summary>
		/// Sample number recorded with UUTOrderNumber and compared in the same way.
		/// </summary>
		private string _UUTNumber = string.Empty;

		/// <summary>
		/// Read by SearchOrderInfoHandler to choose between the duplicate-entry announcement and
		/// the success sound.
		/// </summary>
		private bool _IsUniqueFieldOfStationSameAsOther = false;

		private bool _IsShowChannelSetting;

		/// <summary>
		/// Its setter forwards a new non-null device to the process panel through
		/// SetMultifunctionSource.
		/// </summary>
		private ConfigurableDevice _MultifunctionSource;

		private ConfigurableDevice _MultiplexChannelDevice;

		/// <summary>
		/// Filled by MEF composition and null until then; NewOrEditCustomer and SelectReference use
		/// it to open their dialogs.
		/// </summary>
		[Import]
		protected IUIVisualizer _uiVisualizer = null;

		/// <summary>
		/// Plays the scan-success sound file in SearchOrderInfoHandler.
		/// </summary>
		private ACalAlarmAudioHelper AudioHelper = new ACalAlarmAudioHelper();

		/// <summary>
		/// Each command is created in the constructor; where it has a CanExecute delegate, that
		/// delegate reads one of the Can* properties below.
		/// </summary>
		public IDelegateCommand SynchronizationDataCommand
		{
			get;
			private set;
		}

		public IDelegateCommand SaveTestDataCommand
		{
			get;
			private set;
		}

		public IDelegateCommand UploadTestDataCommand
		{
			get;
			private set;
		}

		public IDelegateCommand CopyUUTInfoCommand
		{
			get;
			private set;
		}

		public IDelegateCommand NewOrEditCustomerCommand
		{
			get;
			private set;
		}

		public IDelegateCommand ViewUserUUTCommand
		{
			get;
			private set;
		}

		public IDelegateCommand SearchOrderInfoCommand
		{
			get;
			private set;
		}

		public IDelegateCommand ManageDictionaryCommand
		{
			get;
			private set;
		}

		public IDelegateCommand CustomerTextChangedCommand
		{
			get;
			private set;
		}

		public IDelegateCommand RangeTextChangedCommand
		{
			get;
			private set;
		}

		public IDelegateCommand UUTFeatureInfoChangedCommand
		{
			get;
			private set;
		}

		public IDelegateCommand UUTPointConfigCommand
		{
			get;
			private set;
		}

		public IDelegateCommand SetIsRetestCommand
		{
			get;
			private set;
		}

		public IDelegateCommand NewCalibrationCommand
		{
			get;
			private set;
		}

		public IDelegateCommand SetIsScannerWorkingAtCurrentStationCommand
		{
			get;
			private set;
		}

		public IDelegateCommand SetChannelCommand
		{
			get;
			private set;
		}

		public IDelegateCommand ChannelNumberChangedCommand
		{
			get;
			private set;
		}

		public IDelegateCommand SelectReferenceCommand
		{
			get;
			private set;
		}

		public IDelegateCommand OnUUTConsignationInfoChangedCommand
		{
			get;
			private set;
		}

		public ProcessTestProgramBaseViewModel TestProgramViewModel
		{
			get
			{
				return _TestProgramViewModel;
			}
			set
			{
				base.SetPropertyValue(ref _TestProgramViewModel, value, () => TestProgramViewModel);
			}
		}

		public CalibrationProfileBase CalibrationProfile
		{
			get
			{
				return _CalibrationProfile;
			}
			set
			{
				base.SetPropertyValue(ref _CalibrationProfile, value, "CalibrationProfile");
			}
		}

		/// <summary>
		/// Toggling a station adds or removes its panel, its UUTInfo and its AutoReader in the
		/// parent's three collections, so UUTPanel must already exist (call InitializeUUT first).
		/// Each Contains check keeps those collections free of duplicates when the same state is
		/// set more than once.
		/// </summary>
		public bool Enabled
		{
			get
			{
				return _Enabled;
			}
			set
			{
				if (base.SetPropertyValue(ref _Enabled, value, () => Enabled))
				{
					if (_Enabled)
					{
						if (!TestProgramViewModel.UUTTestPanels.Contains(UUTPanel))
						{
							// Before the panel goes back into the list its old record is dropped
							// and UpdateUUTPanel re-parses the current UUT and profile, so the
							// panel does not show stale results.
							UUTPanel.CalRecord = null;
							UpdateUUTPanel();
							// The panel is re-inserted by SequenceNumber to keep stations in
							// order: with panels 1 and 3 present and this one 2, the first panel
							// with a higher number is at index 1, so it is inserted there; -1
							// means none is higher and it is appended.
							int num = TestProgramViewModel.UUTTestPanels.IndexOf((UUTTestPanelViewModelBase t) => t.SequenceNumber > UUTPanel.SequenceNumber);
							if (num == -1)
							{
								TestProgramViewModel.UUTTestPanels.Add(UUTPanel);
							}
							else
							{
								TestProgramViewModel.UUTTestPanels.Insert(num, UUTPanel);
							}
						}
						if (!TestProgramViewModel.TestConfiguration.UUTObjects.Contains(UUTPanel.UUTInfo))
						{
							TestProgramViewModel.TestConfiguration.UUTObjects.Add(UUTPanel.UUTInfo);
						}
						if (AutoReader != null && !TestProgramViewModel.AutoReaderVmList.Contains(AutoReader))
						{
							TestProgramViewModel.AutoReaderVmList.Add(AutoReader);
						}
					}
					else
					{
						if (TestProgramViewModel.UUTTestPanels.Contains(UUTPanel))
						{
							TestProgramViewModel.UUTTestPanels.Remove(UUTPanel);
						}
						if (TestProgramViewModel.TestConfiguration.UUTObjects.Contains(UUTPanel.UUTInfo))
						{
							TestProgramViewModel.TestConfiguration.UUTObjects.Remove(UUTPanel.UUTInfo);
						}
						if (AutoReader != null && TestProgramViewModel.AutoReaderVmList.Contains(AutoReader))
						{
							TestProgramViewModel.AutoReaderVmList.Remove(AutoReader);
						}
					}
				}
			}
		}

		/// <summary>
		/// False without a parent or while the parent reports a calibration in progress, so
		/// stations cannot be switched on or off mid-run.
		/// </summary>
		public bool CanSetEnabled
		{
			get
			{
				if (TestProgramViewModel != null)
				{
					return !TestProgramViewModel.IsCalibratingStatus();
				}
				return false;
			}
		}

		public string Name
		{
			get
			{
				return _Name;
			}
			set
			{
				base.SetPropertyValue(ref _Name, value, () => Name);
			}
		}

		public string StationCustomName
		{
			get
			{
				return _StationCustomName;
			}
			set
			{
				base.SetPropertyValue(ref _StationCustomName, value, () => StationCustomName);
			}
		}

		/// <summary>
		/// Localized station prefix joined with the custom name; used as the format argument in
		/// every spoken message.
		/// </summary>
		public string StationVoiceBroadcastName
		{
			get
			{
				return LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_STATION") + StationCustomName;
			}
		}

		public string BarcodeContent
		{
			get
			{
				return _BarcodeContent;
			}
			set
			{
				base.SetPropertyValue(ref _BarcodeContent, value, () => BarcodeContent);
			}
		}

		public AutoReaderViewModel AutoReader
		{
			get
			{
				return _AutoReader;
			}
			set
			{
				base.SetPropertyValue(ref _AutoReader, value, () => AutoReader);
			}
		}

		public UUTTestPanelViewModelBase UUTPanel
		{
			get
			{
				return _UUTPanel;
			}
			set
			{
				base.SetPropertyValue(ref _UUTPanel, value, () => UUTPanel);
			}
		}

		public bool IsAutoReader
		{
			get
			{
				return _IsAutoReader;
			}
			set
			{
				base.SetPropertyValue(ref _IsAutoReader, value, () => IsAutoReader);
			}
		}

		public UUT UUT
		{
			get
			{
				return _UUT;
			}
			set
			{
				base.SetPropertyValue(ref _UUT, value, "UUT");
			}
		}

		public List<DictionaryCategory> DictionaryCategories
		{
			get
			{
				return _DictionaryCategories;
			}
			set
			{
				base.SetPropertyValue(ref _DictionaryCategories, value, "DictionaryCategories");
			}
		}

		public ObservableCollection<string> UUTNameList
		{
			get
			{
				return _UUTNameList;
			}
			set
			{
				base.SetPropertyValue(ref _UUTNameList, value, () => UUTNameList);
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
				base.SetPropertyValue(ref _ServiceConditionTypeList, value, () => ServiceConditionTypeList);
			}
		}

		public ObservableCollection<string> UUTManufacturerNameList
		{
			get
			{
				return _UUTManufacturerNameList;
			}
			set
			{
				base.SetPropertyValue(ref _UUTManufacturerNameList, value, () => UUTManufacturerNameList);
			}
		}

		public ObservableCollection<string> UUTModelList
		{
			get
			{
				return _UUTModelList;
			}
			set
			{
				base.SetPropertyValue(ref _UUTModelList, value, () => UUTModelList);
			}
		}

		public ObservableCollection<string> CustomerNameList
		{
			get
			{
				return _CustomerNameList;
			}
			set
			{
				base.SetPropertyValue(ref _CustomerNameList, value, () => CustomerNameList);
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
				base.SetPropertyValue(ref _UUTInstallModeList, value, "UUTInstallModeList");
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
				base.SetPropertyValue(ref _UUTInstallLocationList, value, "UUTInstallLocationList");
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
				base.SetPropertyValue(ref _UUTConnectionTypeList, value, () => UUTConnectionTypeList);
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
				base.SetPropertyValue(ref _UUTOtherInformationList, value, () => UUTOtherInformationList);
			}
		}

		public bool IsScannerWorkingAtCurrentStation
		{
			get
			{
				return _IsScannerWorkingAtCurrentStation;
			}
			set
			{
				base.SetPropertyValue(ref _IsScannerWorkingAtCurrentStation, value, () => IsScannerWorkingAtCurrentStation);
			}
		}

		public bool IsShowSetCurrnetStationScanner
		{
			get
			{
				return _IsShowSetCurrnetStationScanner;
			}
			set
			{
				base.SetPropertyValue(ref _IsShowSetCurrnetStationScanner, value, () => IsShowSetCurrnetStationScanner);
			}
		}

		public bool IsShowTestResult
		{
			get
			{
				return _IsShowTestResult;
			}
			set
			{
				base.SetPropertyValue(ref _IsShowTestResult, value, () => IsShowTestResult);
			}
		}

		public bool IsShowRecordState
		{
			get
			{
				return _IsShowRecordState;
			}
			set
			{
				base.SetPropertyValue(ref _IsShowRecordState, value, () => IsShowRecordState);
			}
		}

		public string UUTCalibrationState
		{
			get
			{
				return _UUTCalibrationState;
			}
			set
			{
				base.SetPropertyValue(ref _UUTCalibrationState, value, () => UUTCalibrationState);
			}
		}

		public string UUTOrderNumber
		{
			get
			{
				return _UUTOrderNumber;
			}
			set
			{
				base.SetPropertyValue(ref _UUTOrderNumber, value, () => UUTOrderNumber);
			}
		}

		public string UUTNumber
		{
			get
			{
				return _UUTNumber;
			}
			set
			{
				base.SetPropertyValue(ref _UUTNumber, value, () => UUTNumber);
			}
		}

		public bool IsUniqueFieldOfStationSameAsOther
		{
			get
			{
				return _IsUniqueFieldOfStationSameAsOther;
			}
			set
			{
				base.SetPropertyValue(ref _IsUniqueFieldOfStationSameAsOther, value, () => IsUniqueFieldOfStationSameAsOther);
			}
		}

		public bool IsShowChannelSetting
		{
			get
			{
				return _IsShowChannelSetting;
			}
			set
			{
				base.SetPropertyValue(ref _IsShowChannelSetting, value, () => IsShowChannelSetting);
			}
		}

		/// <summary>
		/// IsAutoReader is true only when the constructor received a reader, so AutoReader is
		/// non-null whenever this dereferences it; syncing is also blocked while the camera is
		/// still connecting.
		/// </summary>
		public bool CanSynchronizationData
		{
			get
			{
				if (IsAutoReader && Enabled)
				{
					return !AutoReader.IsConntectingCamera;
				}
				return false;
			}
		}

		public bool CanCopyUUTInfo
		{
			get
			{
				if (!Enabled)
				{
					return false;
				}
				if (_TestProgramViewModel != null)
				{
					// Copying needs a panel that is not calibrating and at least two enabled
					// stations (this one plus a target). The cast assumes the panel is a
					// ProcessUUTTestPanelViewModelBase.
					return UUTPanel != null && !(UUTPanel as ProcessUUTTestPanelViewModelBase).IsCalibrating && _TestProgramViewModel.TestProgramStations.Where((ProcessTestProgramStationViewModel t) => t.Enabled).Count() > 1;
				}
				return false;
			}
		}

		public bool CanSearchUUTWithUserPlugin
		{
			get
			{
				if (!Enabled)
				{
					return false;
				}
				if (_TestProgramViewModel != null)
				{
					return !_TestProgramViewModel.IsCalibratingStatus();
				}
				return false;
			}
		}

		/// <summary>
		/// Also gates UploadTestDataCommand; it needs a UUT with a type, an input signal type and a
		/// valid process range, and a panel that is not calibrating.
		/// </summary>
		public bool CanSaveTestData
		{
			get
			{
				if (_TestProgramViewModel != null)
				{
					if (UUT != null && UUT.CurrentUUTType != null && UUT.Pro_InputSignalTypeObject != null && UUT.IsValialRange_Process() && UUTPanel != null)
					{
						return !(UUTPanel as ProcessUUTTestPanelViewModelBase).IsCalibrating;
					}
					return false;
				}
				return false;
			}
		}

		/// <summary>
		/// Gates retest and new-calibration commands: the panel must be a process panel, must not
		/// be calibrating, and must already hold a CalRecord.
		/// </summary>
		public bool CanOperateRecord
		{
			get
			{
				ProcessUUTTestPanelViewModelBase processUUTTestPanelViewModelBase;
				if (UUTPanel != null)
				{
					processUUTTestPanelViewModelBase = UUTPanel as ProcessUUTTestPanelViewModelBase;
					if (processUUTTestPanelViewModelBase != null)
					{
						return !processUUTTestPanelViewModelBase.IsCalibratingStatus() && processUUTTestPanelViewModelBase.CalRecord != null;
					}
					return false;
				}
				return false;
			}
		}

		/// <summary>
		/// True only once the process panel reports valid UUT info; it also gates SetChannelCommand
		/// and ChannelNumberChangedCommand. RefreshUI and UUTFeatureInfoChanged raise its change
		/// notification.
		/// </summary>
		public bool CanSetPointConfig
		{
			get
			{
				if (UUTPanel != null && UUTPanel is ProcessUUTTestPanelViewModelBase)
				{
					return (UUTPanel as ProcessUUTTestPanelViewModelBase).IsUUTInfoValid;
				}
				return false;
			}
		}

		public bool CanEditScannerStatus
		{
			get
			{
				ProcessUUTTestPanelViewModelBase processUUTTestPanelViewModelBase;
				if (UUTPanel != null)
				{
					processUUTTestPanelViewModelBase = UUTPanel as ProcessUUTTestPanelViewModelBase;
					if (processUUTTestPanelViewModelBase != null)
					{
						return !processUUTTestPanelViewModelBase.IsCalibratingStatus();
					}
					return false;
				}
				return false;
			}
		}

		/// <summary>
		/// Changing the device pushes it to the current panel; a panel created later does not
		/// receive it from here.
		/// </summary>
		public ConfigurableDevice MultifunctionSource
		{
			get
			{
				return _MultifunctionSource;
			}
			set
			{
				if (base.SetPropertyValue(ref _MultifunctionSource, value, () => MultifunctionSource))
				{
					SetMultifunctionSource(value);
				}
			}
		}

		public ConfigurableDevice MultiplexChannelDevice
		{
			get
			{
				return _MultiplexChannelDevice;
			}
			set
			{
				if (base.SetPropertyValue(ref _MultiplexChannelDevice, value, () => MultiplexChannelDevice))
				{
					SetMultiplexChannelDevice(value);
				}
			}
		}

		/// <summary>
		/// Station without an automatic reader.
		/// </summary>
		public ProcessTestProgramStationViewModel(ProcessTestProgramBaseViewModel pressureTestProgram)
			: this(pressureTestProgram, null)
		{
		}

		/// <summary>
		/// The parent is required: a null argument throws ArgumentNullException naming
		/// TestProgramViewModel before any command is wired.
		/// </summary>
		public ProcessTestProgramStationViewModel(ProcessTestProgramBaseViewModel pressureTestProgram, AutoReaderViewModel autoReader)
		{
			if (pressureTestProgram == null)
			{
				throw new ArgumentNullException("TestProgramViewModel");
			}
			TestProgramViewModel = pressureTestProgram;
			SynchronizationDataCommand = new DelegateCommand(SynchronizationData, () => CanSynchronizationData);
			SaveTestDataCommand = new DelegateCommand(SaveTestData, () => CanSaveTestData);
			UploadTestDataCommand = new DelegateCommand(UploadTestData, () => CanSaveTestData);
			CopyUUTInfoCommand = new DelegateCommand(CopyUUTInfo, () => CanCopyUUTInfo);
			NewOrEditCustomerCommand = new DelegateCommand(NewOrEditCustomer);
			ViewUserUUTCommand = new DelegateCommand(ViewUserUUT, () => CanSearchUUTWithUserPlugin);
			SearchOrderInfoCommand = new DelegateCommand(SearchOrderInfo);
			ManageDictionaryCommand = new DelegateCommand<DictionaryCategory>(ManageDictionary);
			CustomerTextChangedCommand = new DelegateCommand(CustomerTextChanged);
			RangeTextChangedCommand = new DelegateCommand(OnRangeTextChanged);
			UUTFeatureInfoChangedCommand = new DelegateCommand<object>(OnUUTFeatureInfoChanged);
			UUTPointConfigCommand = new DelegateCommand(UUTPointConfig, () => CanSetPointConfig);
			SetIsRetestCommand = new DelegateCommand(SetIsRetest, () => CanOperateRecord);
			NewCalibrationCommand = new DelegateCommand(NewCalibration, () => CanOperateRecord);
			SetIsScannerWorkingAtCurrentStationCommand = new DelegateCommand(SetIsScannerWorkingAtCurrentStation, () => CanEditScannerStatus);
			SetChannelCommand = new DelegateCommand(SetChannel, () => CanSetPointConfig);
			ChannelNumberChangedCommand = new DelegateCommand(ChannelNumberChanged, () => CanSetPointConfig);
			SelectReferenceCommand = new DelegateCommand(SelectReference);
			OnUUTConsignationInfoChangedCommand = new DelegateCommand(OnUUTConsignationInfoChanged);
			// The parent is set first because CanExecute delegates and later calls read it.
			ServiceConditionTypeList = ServiceConditionType.GetServiceConditionType();
			// A supplied reader marks the station as auto-reading and turns on its crop-image
			// display before it is stored.
			if (autoReader != null)
			{
				IsAutoReader = true;
				autoReader.IsShowCropImage = true;
				AutoReader = autoReader;
			}
			IsShowSetCurrnetStationScanner = (ScannerProvider.ScannerInstance.ScannerType != ScannerType.UnEnable && ScannerProvider.ScannerInstance.ScannerType != ScannerType.Unknown);
			// At this point UUTPanel is still null, so CanSetPointConfig evaluates false until a
			// UUT is loaded.
			RefreshUI();
		}

		/// <summary>
		/// Loads a UUT into a fresh station: stores uut.Clone(), fills missing defaults, and lets
		/// UpdateUUTPanel create the panel (UUTPanel is still null here). Defaults must come before
		/// UpdateUUTPanel so the generated profile sees them. The panel goes to the front of the
		/// parent's list.
		/// </summary>
		public virtual void InitializeUUT(UUT uut)
		{
			UUT = uut.Clone();
			InitializeUUTDefaultValue(UUT);
			UpdateUUTPanel();
			if (AutoReader != null)
			{
				AutoReader.UUTPanel = UUTPanel;
				// Only this overload sets the crop side length.
				AutoReader.CropImageSideLength = 300.0;
			}
			TestProgramViewModel.UUTTestPanels.Insert(0, UUTPanel);
		}

		/// <summary>
		/// Loads from a saved record instead: the UUT gets a new ID from Cal2Guid and the panel is
		/// built from the record by the parent. Unlike the other overload it fills no defaults and
		/// does not call UpdateUUTPanel, so no profile is rebuilt from the UUT.
		/// </summary>
		public virtual void InitializeUUT(CalibrationRecord record)
		{
			UUT = record.UUTInfo.ConvertToUUT().Clone();
			UUT.UUTID = Cal2Guid.NewGuid();
			UUTPanel = TestProgramViewModel.CreateUUTTestPanel(record);
			UUTPanel.MyViewWindow = TestProgramViewModel.MyViewWindow;
			(UUTPanel as ProcessUUTTestPanelViewModelBase).Station = this;
			if (AutoReader != null)
			{
				AutoReader.UUTPanel = UUTPanel;
			}
			TestProgramViewModel.UUTTestPanels.Insert(0, UUTPanel);
		}

		/// <summary>
		/// A null device, or a panel that is not a process panel, leaves the panel's source
		/// unchanged.
		/// </summary>
		private void SetMultifunctionSource(ConfigurableDevice source)
		{
			ProcessUUTTestPanelViewModelBase processUUTTestPanelViewModelBase;
			if (source != null)
			{
				processUUTTestPanelViewModelBase = UUTPanel as ProcessUUTTestPanelViewModelBase;
				if (processUUTTestPanelViewModelBase != null)
				{
					processUUTTestPanelViewModelBase.MultifunctionSource = source;
				}
			}
		}

		/// <summary>
		/// Same rules as SetMultifunctionSource, applied to the panel's multiplex channel device.
		/// </summary>
		private void SetMultiplexChannelDevice(ConfigurableDevice source)
		{
			ProcessUUTTestPanelViewModelBase processUUTTestPanelViewModelBase;
			if (source != null)
			{
				processUUTTestPanelViewModelBase = (UUTPanel as ProcessUUTTestPanelViewModelBase);
				if (processUUTTestPanelViewModelBase != null)
				{
					processUUTTestPanelViewModelBase.MultiplexChannelDevice = source;
				}
			}
		}

		/// <summary>
		/// Fills only fields that are empty, Unknown or missing and leaves set values alone; uut is
		/// expected to be the object already held in UUT, which is the object these steps change.
		/// </summary>
		protected virtual void InitializeUUTDefaultValue(UUT uut)
		{
			if (uut == null)
			{
				return;
			}
			if (string.IsNullOrEmpty(UUT.Name))
			{
				// An empty name falls back to the name of the test configuration's UUT type.
				UUT.Name = TestProgramViewModel.TestConfiguration.UUTType.Name;
			}
			SetUUTCustomerText();
			if (UUT.ServiceCondition == ServiceConditionType.Unknown)
			{
				UUT.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
			}
			// The interval counts as missing if either the value or its date type is absent;
			// SetDefaultCalInterval then replaces both.
			if (!UUT.CalInterval.HasValue || !UUT.CalIntervalDateType.HasValue)
			{
				SetDefaultCalInterval(uut);
			}
			// Business type is taken from the program only when it is not configured globally, the
			// UUT has none, and the program's type is not Unknow.
			if (!TestProgramViewModel.StationSetting.GlobalConfigBusinessType && !UUT.BusinessTypeID.HasValue && TestProgramViewModel.BusinessType != BusinessType.Unknow)
			{
				UUT.BusinessTypeID = TestProgramViewModel.BusinessType.TypeID;
			}
			// An Unknow tolerance type is replaced by the first entry of AccuracyTypeList, or null
			// if that list is empty.
			if (UUT.SelectedToleranceType.TypeID == AccuracyType.Unknow.TypeID)
			{
				UUT.SelectedToleranceType = TestProgramViewModel.AccuracyTypeList.FirstOrDefault();
			}
			if (UUT.Pro_InputSignalTypeObject == null)
			{
				// The input signal type defaults to the list entry with that UUTTypeID; if no
				// entry matches it stays null and CanSaveTestData stays false.
				UUT.Pro_InputSignalTypeObject = TestProgramViewModel.InputSignalTypesList.FirstOrDefault((UUTType t) => t.UUTTypeID == 20020000);
			}
			if (!TestProgramViewModel.StationSetting.GlobalConfigBusinessType && !UUT.BusinessTypeID.HasValue && TestProgramViewModel.BusinessType != BusinessType.Unknow)
			{
				UUT.BusinessTypeID = TestProgramViewModel.BusinessType.TypeID;
			}
			// The resolution must be one of ResolutionList. Otherwise 0.1 is taken if the list
			// contains it: for a UUT at 0.05 with list [0.1, 0.01] the result is 0.1. If 0.1 is
			// absent, FirstOrDefault on doubles yields 0.0.
			if (!UUT.UUTResolution.HasValue || !TestProgramViewModel.ResolutionList.Contains(UUT.UUTResolution.Value))
			{
				UUT.UUTResolution = TestProgramViewModel.ResolutionList.FirstOrDefault((double t) => t == 0.1);
			}
			// A missing span becomes 1.0 when AccuracyList contains it, else 0.0.
			if (!UUT.ToleranceSpan.HasValue)
			{
				UUT.ToleranceSpan = TestProgramViewModel.AccuracyList.LastOrDefault((double t) => t == 1.0);
			}
		}

		/// <summary>
		/// Uses the period definition stored for this UUT when the DAO returns one; otherwise 12
		/// months.
		/// </summary>
		protected virtual void SetDefaultCalInterval(UUT uut)
		{
			CalibratingPeriodDefinition data = CalibratingPeriodDAO.GetData(uut);
			if (data != null)
			{
				UUT.CalIntervalObject = data.Value;
				UUT.CalIntervalDateTypeObject = data.DateType;
			}
			else
			{
				UUT.CalIntervalObject = 12;
				UUT.CalIntervalDateTypeObject = CalibrationIntervalDateType.Months;
			}
		}

		/// <summary>
		/// Command form: pushes the parent's cached manufacturer and name lists to the reader
		/// without the emptiness checks used by SynchronizationDataToAutoReader.
		/// </summary>
		private void SynchronizationData()
		{
			AutoReader?.SetGageArchive(TestProgramViewModel.UUTManufacturerNameListCache, TestProgramViewModel.UUTNameListCache);
		}

		/// <summary>
		/// The boolean result of BuildAndSaveCalibrationRecord(false) picks the success or failure
		/// text; the cast assumes a process panel.
		/// </summary>
		private void SaveTestData()
		{
			string text = (!(UUTPanel as ProcessUUTTestPanelViewModelBase).BuildAndSaveCalibrationRecord(false)) ? LanguageHelper.Instance.GetString("LANG_COMMON_SAVEFAILED") : LanguageHelper.Instance.GetString("LANG_COMMON_SAVESUCCESSFULLY");
			ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), text);
		}

		private void UploadTestData()
		{
			UUTPanel.UploadUUTPanelTestData();
		}

		/// <summary>
		/// Copies this station's UUT to every other enabled station. The loop stops outright at the
		/// first station whose panel is calibrating, so stations after it in the list are not
		/// updated. Each target runs UpdateUUTInfo in overwrite mode with field-copy checks, then
		/// refreshes its panel and runs OnRangeTextChanged, which rebuilds the profile only if the
		/// range differs.
		/// </summary>
		private void CopyUUTInfo()
		{
			if (TestProgramViewModel.TestProgramStations.Count <= 1)
			{
				return;
			}
			foreach (ProcessTestProgramStationViewModel testProgramStation in TestProgramViewModel.TestProgramStations)
			{
				if ((testProgramStation.UUTPanel as ProcessUUTTestPanelViewModelBase).IsCalibrating)
				{
					break;
				}
				if (testProgramStation.Enabled && testProgramStation.UUTPanel != UUTPanel)
				{
					// Each target gets its own clone so stations do not share one UUT instance.
					UUT uut = UUT.Clone();
					// UpdateUUTInfo copies the source UUTID into the target's ModelID, so clearing
					// it here leaves the target's ModelID empty.
					uut.UUTID = string.Empty;
					testProgramStation.UpdateUUTInfo(uut, false, true, false, true);
					testProgramStation.UpdateUUTPanelUUTInfo();
					testProgramStation.OnRangeTextChanged();
				}
			}
		}

		/// <summary>
		/// After the customer dialog closes, the parent reloads its customer data; any exception
		/// goes to ExceptionHelper instead of propagating.
		/// </summary>
		private void NewOrEditCustomer()
		{
			try
			{
				CustomerManageViewModel viewModel = new CustomerManageViewModel();
				_uiVisualizer.ShowDialog("CAL2UI_BASEDATA_CUSTOMER_MANAGE_VIEW", viewModel, TestProgramViewModel.MyViewWindow);
				TestProgramViewModel.ManageCustomer();
			}
			catch (Exception exception)
			{
				ExceptionHelper.HandleException(exception);
			}
		}

		/// <summary>
		/// Searches the user plugin for a UUT of this program's type and acts on the returned
		/// FuncCode, compared in upper case. CALIBRATION and SAVEUUT_CALIBRATION load the first
		/// returned UUT, saving it first when auto-save is on or the code is SAVEUUT_CALIBRATION.
		/// TASK_DOWNLOAD loads without saving, ADDTOCALLIST and SAVEUUT only hand the response to
		/// SearchUUTHelper, and other codes do nothing. A null response shows a 3-second notice.
		/// </summary>
		private void ViewUserUUT()
		{
			if (!UserPluginProfile.EnabledSerachUserUUT)
			{
				return;
			}
			try
			{
				UUTResponseMsg uUTResponseMsg = UserPluginHelper.SearchUUT(TestProgramViewModel.TestConfiguration.UUTType.UUTTypeID, false);
				if (uUTResponseMsg != null)
				{
					if (!uUTResponseMsg.FuncCode.ToUpper().Equals("CALIBRATION") && !uUTResponseMsg.FuncCode.ToUpper().Equals("SAVEUUT_CALIBRATION"))
					{
						if (uUTResponseMsg.FuncCode.ToUpper().Equals("TASK_DOWNLOAD"))
						{
							// Loads in merge mode with extra fields, so only non-empty values from
							// the plugin overwrite the station's UUT, then the panel and profile
							// are rebuilt.
							UpdateUUTInfo(uUTResponseMsg.UUTList[0], true, true);
							UpdateUUTPanel();
						}
						else if (uUTResponseMsg.FuncCode.ToUpper().Equals("ADDTOCALLIST"))
						{
							SearchUUTHelper.AddToCalList(uUTResponseMsg, GlobalParam.Instance.LoginUser.NewUserID, true);
						}
						else if (uUTResponseMsg.FuncCode.ToUpper().Equals("SAVEUUT"))
						{
							SearchUUTHelper.SaveUUT(uUTResponseMsg, GlobalParam.Instance.LoginUser.NewUserID, true);
						}
					}
					else
					{
						if (UserPluginProfile.EnabledAutoSaveUUT || uUTResponseMsg.FuncCode.ToUpper().Equals("SAVEUUT_CALIBRATION"))
						{
							SearchUUTHelper.SaveUUT(uUTResponseMsg, GlobalParam.Instance.LoginUser.NewUserID, false);
						}
						// Merges UUTList[0] after the optional save, then rebuilds the panel.
						UpdateUUTInfo(uUTResponseMsg.UUTList[0], true, true);
						UpdateUUTPanel();
					}
				}
				else
				{
					ACalMessageBox.ShowInfoWithCountDown(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MESSAGE_NO_UUT"), 3);
				}
			}
			catch (Exception exception)
			{
				ExceptionHelper.HandleException(exception);
			}
		}

		/// <summary>
		/// Looks up order data by the UUT's consignation number. On success the customer name is
		/// written to the text field and, if non-empty, a Customer is taken from the database by
		/// exact name or created, then given any non-empty address and contacts. Any other result
		/// clears the customer and shows either the plugin's error or a not-found notice.
		/// </summary>
		private void SearchOrderInfo()
		{
			if (!UserPluginProfile.EnableSearchOrderInfo)
			{
				return;
			}
			OrderInfoResponseMsg orderInfoResponseMsg = UserPluginHelper.SearchOrderInfo(TestProgramViewModel.TestConfiguration.UUTType, UUT.ConsignationNo);
			if (orderInfoResponseMsg != null && orderInfoResponseMsg.IsSuccess && orderInfoResponseMsg.OrderInfo != null)
			{
				using (Cal2Context cal2Context = Cal2Context.CreateInstance(false))
				{
					// The database lookup runs before the name is checked; when the name is empty
					// the text is cleared but the UUT keeps its previous Customer.
					Customer customer = cal2Context.Customers.FirstOrDefault((Customer t) => t.Name == orderInfoResponseMsg.OrderInfo.CustomerName);
					UUT.CustomerText = orderInfoResponseMsg.OrderInfo.CustomerName;
					if (!string.IsNullOrEmpty(orderInfoResponseMsg.OrderInfo.CustomerName))
					{
						if (customer == null)
						{
							customer = new Customer();
						}
						customer.Name = orderInfoResponseMsg.OrderInfo.CustomerName;
						if (!string.IsNullOrEmpty(orderInfoResponseMsg.OrderInfo.CustomerAddress))
						{
							customer.Address = orderInfoResponseMsg.OrderInfo.CustomerAddress;
						}
						if (!string.IsNullOrEmpty(orderInfoResponseMsg.OrderInfo.CustomerContacts))
						{
							customer.Contacts = orderInfoResponseMsg.OrderInfo.CustomerContacts;
						}
						UUT.Customer = customer;
					}
					// Leaving here skips the failure handling below; the context is disposed by
					// the using block.
					return;
				}
			}
			UUT.CustomerText = string.Empty;
			UUT.Customer = null;
			if (orderInfoResponseMsg != null)
			{
				ACalMessageBox.ShowInfoWithCountDown(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), orderInfoResponseMsg.ErrorMsg, 3);
			}
			else
			{
				ACalMessageBox.ShowInfoWithCountDown(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_CONFIG_STATION_CUSTOMER_NOT_FIND"), 3);
			}
		}

		/// <summary>
		/// Runs on a background task and only when a reader exists, both parent caches hold items,
		/// and the reader's current archive is null or lacks manufacturers or names, so a filled
		/// archive is never overwritten.
		/// </summary>
		public void SynchronizationDataToAutoReader()
		{
			Task.Factory.StartNew(delegate
			{
				if (AutoReader != null && (TestProgramViewModel?.UUTManufacturerNameListCache?.Count ?? 0) > 0 && (TestProgramViewModel?.UUTNameListCache?.Count ?? 0) > 0)
				{
					DutArchiveInfo gageArchive = AutoReader.GetGageArchive();
					if (gageArchive == null || gageArchive.Manufacturers == null || gageArchive.Manufacturers.Count == 0 || gageArchive.Names == null || gageArchive.Names.Count == 0)
					{
						AutoReader.SetGageArchive(TestProgramViewModel.UUTManufacturerNameListCache, TestProgramViewModel.UUTNameListCache);
					}
				}
			});
		}

		/// <summary>
		/// Central refresh: does nothing without a UUT, creates and wires the panel on first call,
		/// otherwise re-parses the UUT into it. Profile choice: an explicit argument wins;
		/// otherwise a new one is built from the UUT when its process range is valid; otherwise the
		/// panel keeps its existing DUTProfile. Afterwards the record is cleared and, if any
		/// profile exists, the parent initializes it.
		/// </summary>
		public void UpdateUUTPanel(CalibrationProfileBase calibrationProfile = null)
		{
			if (UUT == null)
			{
				return;
			}
			if (UUTPanel == null)
			{
				// The new panel gets the parent's window, this station's reader, and a
				// back-reference to this station.
				UUTPanel = TestProgramViewModel.CreateUUTTestPanel(UUTBaseInfo.CreateInstance(UUT));
				UUTPanel.MyViewWindow = TestProgramViewModel.MyViewWindow;
				(UUTPanel as ProcessUUTTestPanelViewModelBase).AutoReader = AutoReader;
				(UUTPanel as ProcessUUTTestPanelViewModelBase).Station = this;
			}
			else
			{
				UUTPanel.UUTInfo.ParseUUT(UUT);
			}
			if (calibrationProfile == null && UUT.IsValialRange_Process())
			{
				// Runs after panel creation, so CreateCalibrationProfile delegates to the panel
				// just built.
				calibrationProfile = CreateCalibrationProfile(UUT, null);
			}
			if (calibrationProfile != null)
			{
				UUTPanel.UUTInfo.DUTProfile = calibrationProfile;
				// The profile is also stored on the UUT in serialized form so it travels with the
				// UUT data.
				UUT.CalProfileData = SerializerFactory.BinarySerialize(calibrationProfile).GetBuffer();
			}
			UpdateUUTPanelUUTInfo();
			UUTPanel.CalRecord = null;
			if (UUTPanel.UUTInfo.DUTProfile != null)
			{
				// Profile initialization is sent through the dispatcher, as this method can be
				// reached from a background context.
				DispatcherInvoke(delegate
				{
					TestProgramViewModel.InitDUTCalibrationProfile(UUTPanel);
				});
			}
		}

		/// <summary>
		/// Hook for subclasses after the station configuration is saved.
		/// </summary>
		public void UpdateStationInfoAfterSaveConfig()
		{
			ClearDataWhenFieldHidden();
		}

		/// <summary>
		/// Empty in this class; overrides can clear UUT fields that the configuration hides. It
		/// runs before every re-parse in UpdateUUTPanelUUTInfo.
		/// </summary>
		public virtual void ClearDataWhenFieldHidden()
		{
		}

		/// <summary>
		/// Delegates to the process panel; without one it returns an empty CalibrationProfileBase
		/// rather than null.
		/// </summary>
		protected virtual CalibrationProfileBase CreateCalibrationProfile(UUT uut, CalibrationProfileBase profile)
		{
			ProcessUUTTestPanelViewModelBase processUUTTestPanelViewModelBase = UUTPanel as ProcessUUTTestPanelViewModelBase;
			if (processUUTTestPanelViewModelBase != null)
			{
				return processUUTTestPanelViewModelBase.CreateCalibrationProfile(uut, profile);
			}
			return new CalibrationProfileBase();
		}

		/// <summary>
		/// Carries date, verifier and environment from an earlier profile into a new one; with no
		/// original nothing changes. Environment is copied either as ranges, after GlobalDAO
		/// refreshes the target's environment info, or as single temperature, humidity and pressure
		/// values with units.
		/// </summary>
		public void SetInfoFromCalibrationProfile(CalibrationProfileBase calibrationProfile, CalibrationProfileBase originalCalibrationProfile)
		{
			if (originalCalibrationProfile != null)
			{
				calibrationProfile.CalibrationDate = originalCalibrationProfile.CalibrationDate;
				calibrationProfile.Verifier = originalCalibrationProfile.Verifier;
				if (originalCalibrationProfile.IsEnvironmentRange)
				{
					GlobalDAO.GetEnvironmentInfo(calibrationProfile);
					calibrationProfile.CalPlace = originalCalibrationProfile.CalPlace;
					calibrationProfile.EnvitonmentTemperatureRange = originalCalibrationProfile.EnvitonmentTemperatureRange;
					calibrationProfile.EnvitonmentHumidityRange = originalCalibrationProfile.EnvitonmentHumidityRange;
					calibrationProfile.EnvitonmentAtmosphereRange = originalCalibrationProfile.EnvitonmentAtmosphereRange;
				}
				else
				{
					calibrationProfile.Temperature = originalCalibrationProfile.Temperature;
					calibrationProfile.TemperatureUnit = originalCalibrationProfile.TemperatureUnit;
					calibrationProfile.Humidity = originalCalibrationProfile.Humidity;
					calibrationProfile.AtmosphereValue = originalCalibrationProfile.AtmosphereValue;
					calibrationProfile.AtmosphereUnit = originalCalibrationProfile.AtmosphereUnit;
				}
			}
		}

		/// <summary>
		/// Requires UUTPanel. Re-parses the UUT, reapplies the data format, and hands the panel to
		/// the reader. For a valid UUT with a valid range a background task checks for up to 10
		/// seconds for the camera to stop connecting, sends meter info once, and otherwise ends
		/// without sending.
		/// </summary>
		public void UpdateUUTPanelUUTInfo()
		{
			ClearDataWhenFieldHidden();
			UUTPanel.UUTInfo.ParseUUT(UUT);
			UUTPanel.SetUUTDataFormat();
			if (AutoReader != null)
			{
				AutoReader.UUTPanel = UUTPanel;
				if (UUT.IsValidUUT() && UUT.IsValialRange_Process())
				{
					Task.Factory.StartNew(delegate
					{
						DateTime dateTime = DateTime.Now.AddSeconds(10.0);
						while (dateTime >= DateTime.Now)
						{
							bool? flag = AutoReader?.IsConntectingCamera;
							if (flag == false)
							{
								AutoReader.SetMeterInfo();
								break;
							}
						}
					});
				}
			}
		}

		/// <summary>
		/// Merges or overwrites the station's UUT from uut, for plugin results and
		/// station-to-station copies. The source ID becomes ModelID and the station's own ID is
		/// cleared. With checkDutInfo each field is copied only when non-empty or set. Without it
		/// fields are overwritten even with empty values, and when isVerifyFieldAllowCopy is set,
		/// only fields whose StationSetting field config has IsCopy are taken. Example: an empty
		/// source FactoryNo keeps the old value in merge mode but blanks it in overwrite mode.
		/// </summary>
		public virtual void UpdateUUTInfo(UUT uut, bool checkDutInfo = true, bool copyOtherInfo = false, bool isAutoGenerateModel = true, bool isVerifyFieldAllowCopy = false)
		{
			if (uut == null)
			{
				return;
			}
			UUT.ModelID = uut.UUTID;
			UUT.UUTID = null;
			UUT.IsTemplate = false;
			UUT.IsDutModel = false;
			UUT.UUTSubType = uut.UUTSubType;
			if (checkDutInfo)
			{
				if (uut.BusinessTypeID.HasValue)
				{
					// The business type is accepted here only if it parses to a known type.
					BusinessType businessType = BusinessType.Parse(uut.BusinessTypeID.Value);
					if (businessType != BusinessType.Unknow)
					{
						UUT.BusinessTypeID = uut.BusinessTypeID;
					}
				}
				if (!string.IsNullOrEmpty(uut.Name))
				{
					UUT.Name = uut.Name;
				}
				if (!string.IsNullOrEmpty(uut.FactoryNo))
				{
					UUT.FactoryNo = uut.FactoryNo;
				}
				if (!string.IsNullOrEmpty(uut.ManufacturerName))
				{
					UUT.ManufacturerName = uut.ManufacturerName;
				}
				if (!string.IsNullOrEmpty(uut.Model))
				{
					UUT.Model = uut.Model;
				}
				if (uut.BusinessTypeID.HasValue)
				{
					UUT.BusinessTypeID = uut.BusinessTypeID;
				}
				if (uut.Pro_InputSignalTypeObject != null)
				{
					UUT.Pro_InputSignalTypeObject = uut.Pro_InputSignalTypeObject;
				}
				if (uut.InputSignalLRV.HasValue)
				{
					UUT.InputSignalLRV = uut.InputSignalLRV;
				}
				if (uut.InputSignalURV.HasValue)
				{
					UUT.InputSignalURV = uut.InputSignalURV;
				}
				// Unit and tolerance type are copied in both modes regardless of whether they are
				// set.
				UUT.Pro_InputSignalUnit = uut.Pro_InputSignalUnit;
				UUT.SelectedToleranceType = uut.SelectedToleranceType;
				if (uut.ToleranceSpan.HasValue)
				{
					UUT.ToleranceSpan = uut.ToleranceSpan;
				}
				if (uut.UUTResolution.HasValue)
				{
					UUT.UUTResolution = uut.UUTResolution;
				}
				// Order, customer and numbering fields are merged only when the caller asks for
				// them.
				if (copyOtherInfo)
				{
					if (!string.IsNullOrEmpty(uut.ConsignationNo))
					{
						UUT.ConsignationNo = uut.ConsignationNo;
					}
					if (!string.IsNullOrEmpty(uut.DUTNo))
					{
						UUT.DUTNo = uut.DUTNo;
					}
					if (uut.ServiceCondition != ServiceConditionType.Unknown)
					{
						UUT.ServiceCondition = uut.ServiceCondition;
					}
					if (uut.Customer != null)
					{
						UUT.Customer = uut.Customer;
					}
					if (!string.IsNullOrEmpty(uut.CustomerText))
					{
						UUT.CustomerText = uut.CustomerText;
					}
					if (!string.IsNullOrEmpty(uut.SampleNo))
					{
						UUT.SampleNo = uut.SampleNo;
					}
					if (!string.IsNullOrEmpty(uut.ReserveNoOne))
					{
						UUT.ReserveNoOne = uut.ReserveNoOne;
					}
					if (!string.IsNullOrEmpty(uut.ReserveNoTwo))
					{
						UUT.ReserveNoTwo = uut.ReserveNoTwo;
					}
				}
			}
			else
			{
				if (uut.BusinessTypeID.HasValue)
				{
					UUT.BusinessTypeID = uut.BusinessTypeID;
				}
				// Without verification every field below is copied; with it, a field is copied
				// only when its field config allows it.
				if (!isVerifyFieldAllowCopy || TestProgramViewModel.StationSetting.DUTNameFieldConfig.IsCopy)
				{
					UUT.Name = uut.Name;
				}
				if (!isVerifyFieldAllowCopy || TestProgramViewModel.StationSetting.FactoryNoFieldConfig.IsCopy)
				{
					UUT.FactoryNo = uut.FactoryNo;
				}
				if (!isVerifyFieldAllowCopy || TestProgramViewModel.StationSetting.ManufacturerFieldConfig.IsCopy)
				{
					UUT.ManufacturerName = uut.ManufacturerName;
				}
				if (!isVerifyFieldAllowCopy || TestProgramViewModel.StationSetting.DUTModelFieldConfig.IsCopy)
				{
					UUT.Model = uut.Model;
				}
				// Range, unit, tolerance and resolution are always overwritten in this mode, which
				// can leave them empty.
				UUT.Pro_InputSignalTypeObject = uut.Pro_InputSignalTypeObject;
				UUT.InputSignalLRV = uut.InputSignalLRV;
				UUT.InputSignalURV = uut.InputSignalURV;
				UUT.Pro_InputSignalUnit = uut.Pro_InputSignalUnit;
				UUT.SelectedToleranceType = uut.SelectedToleranceType;
				UUT.ToleranceSpan = uut.ToleranceSpan;
				UUT.UUTResolution = uut.UUTResolution;
				if (copyOtherInfo)
				{
					if (!isVerifyFieldAllowCopy || TestProgramViewModel.StationSetting.ConsignationNoFieldConfig.IsCopy)
					{
						UUT.ConsignationNo = uut.ConsignationNo;
					}
					if (!isVerifyFieldAllowCopy || TestProgramViewModel.StationSetting.DUTNoFieldConfig.IsCopy)
					{
						UUT.DUTNo = uut.DUTNo;
					}
					if (!isVerifyFieldAllowCopy || TestProgramViewModel.StationSetting.ServiceConditionFieldConfig.IsCopy)
					{
						UUT.ServiceCondition = uut.ServiceCondition;
					}
					if (!isVerifyFieldAllowCopy || TestProgramViewModel.StationSetting.CustomerFieldConfig.IsCopy)
					{
						UUT.Customer = uut.Customer;
						UUT.CustomerText = uut.CustomerText;
					}
					if (!isVerifyFieldAllowCopy || TestProgramViewModel.StationSetting.SampleNoFieldConfig.IsCopy)
					{
						UUT.SampleNo = uut.SampleNo;
					}
					if (!isVerifyFieldAllowCopy || TestProgramViewModel.StationSetting.ReserveNoOneFieldConfig.IsCopy)
					{
						UUT.ReserveNoOne = uut.ReserveNoOne;
					}
					if (!isVerifyFieldAllowCopy || TestProgramViewModel.StationSetting.ReserveNoTwoFieldConfig.IsCopy)
					{
						UUT.ReserveNoTwo = uut.ReserveNoTwo;
					}
					// Receive date is copied whenever other info is copied, with no field-config
					// check.
					UUT.ReceiveDate = uut.ReceiveDate;
					if (!isVerifyFieldAllowCopy || TestProgramViewModel.StationSetting.CalFeeFieldConfig.IsCopy)
					{
						UUT.CalFee = uut.CalFee;
					}
					if (!isVerifyFieldAllowCopy || TestProgramViewModel.StationSetting.DUTInstallLocationFieldConfig.IsCopy)
					{
						UUT.InstallLocation = uut.InstallLocation;
					}
					if (!isVerifyFieldAllowCopy || TestProgramViewModel.StationSetting.DUTInstallModeFieldConfig.IsCopy)
					{
						UUT.InstallMode = uut.InstallMode;
					}
					if (!isVerifyFieldAllowCopy || TestProgramViewModel.StationSetting.ConnectionTypeFieldConfig.IsCopy)
					{
						UUT.ConnectionType = uut.ConnectionType;
					}
					if (!isVerifyFieldAllowCopy || TestProgramViewModel.StationSetting.OtherInformationFieldConfig.IsCopy)
					{
						UUT.OtherInformation = uut.OtherInformation;
					}
				}
			}
			// Bindings to UUT are refreshed once after all field writes.
			RaiseUUTChanged();
		}

		private void ManageDictionary(DictionaryCategory category)
		{
			TestProgramViewModel.ManageDictionary(category);
		}

		/// <summary>
		/// Editing the customer text detaches the linked Customer object; SetCustomerNameList or an
		/// order lookup can link one again later.
		/// </summary>
		protected virtual void CustomerTextChanged()
		{
			try
			{
				if (UUT != null)
				{
					UUT.Customer = null;
					return;
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Rebuilds only when the window is not closing (a null parent counts as closing), the
		/// range is valid, and the panel's profile no longer matches the UUT's range or unit.
		/// </summary>
		protected virtual void OnRangeTextChanged()
		{
			if (TestProgramViewModel?.IsClosingWindow == false && UUT.IsValialRange_Process() && IsNeedUpdateCalibrationProfile())
			{
				UUTFeatureInfoChanged();
			}
		}

		/// <summary>
		/// Rebuilds the panel and profile, then, in calibration mode with adjust type set per
		/// station, resets the save options to as-found only. Clearing UUTID marks the UUT as new
		/// for later saves.
		/// </summary>
		protected virtual void UUTFeatureInfoChanged(bool isAutoGenerateModel = true)
		{
			if (TestProgramViewModel?.IsClosingWindow == false)
			{
				UpdateUUTPanel();
				if (TestProgramViewModel.IsCalibrationMode && TestProgramViewModel.StationSetting.EnableSettingAdjustTypeAtStation && UUTPanel != null)
				{
					UUTPanel.IsAsFoundSaveOption = true;
					UUTPanel.IsAsLeftSaveOption = false;
				}
				UUT.UUTID = string.Empty;
				RaisePropertyChanged(() => CanSetPointConfig);
			}
		}

		/// <summary>
		/// True when the panel has no process profile, or its upper value, lower value or unit text
		/// differs from the UUT: a profile for 4 to 20 against a UUT set to 0 to 20 returns true.
		/// Requires UUTPanel.
		/// </summary>
		protected bool IsNeedUpdateCalibrationProfile()
		{
			bool result = false;
			ProcessCalibrationProfile processCalibrationProfile = UUTPanel.UUTInfo.DUTProfile as ProcessCalibrationProfile;
			if (processCalibrationProfile == null || processCalibrationProfile.InputSignalURV != UUT.InputSignalURV || processCalibrationProfile.InputSignalLRV != UUT.InputSignalLRV || processCalibrationProfile.InputSignalString != UUT.Pro_InputSignalUnit.ToString())
			{
				result = true;
			}
			return result;
		}

		/// <summary>
		/// Links the UUT to the customer whose name equals its text; if none matches but text
		/// exists, a new unsaved Customer with that name is attached. The name list is then
		/// rebuilt, so customers must not be null, as Enumerable.Select throws on a null source.
		/// </summary>
		public void SetCustomerNameList(ObservableCollection<Customer> customers)
		{
			if (UUT != null && customers?.Count > 0)
			{
				Customer customer = customers?.FirstOrDefault((Customer t) => t.Name == UUT.CustomerText);
				if (customer != null)
				{
					UUT.Customer = customer;
				}
				else if (!string.IsNullOrEmpty(UUT.CustomerText))
				{
					UUT.Customer = new Customer
					{
						Name = UUT.CustomerText
					};
				}
			}
			CustomerNameList = new ObservableCollection<string>(customers.Select((Customer t) => t.Name));
		}

		/// <summary>
		/// After the usual rebuild, a sensor-type change flagged on the passed UUT clears the
		/// panel's channel info and saves channel configs when the parent needs per-panel channel
		/// profiles; the flag is reset so this happens once per change.
		/// </summary>
		protected virtual void OnUUTFeatureInfoChanged(object obj)
		{
			UUTFeatureInfoChanged();
			UUT uUT = obj as UUT;
			if (uUT != null && uUT.IsSensorTypeChanged.HasValue && uUT.IsSensorTypeChanged.Value && TestProgramViewModel.IsNeedInitTestPanelChannelProfile)
			{
				UUTPanel.ChannelInfo = null;
				uUT.IsSensorTypeChanged = false;
				TestProgramViewModel.SaveStationChannelConfigsForMultiChannelSwitch();
			}
		}

		/// <summary>
		/// Edits set points on copies: the panel's info and profile are cloned, passed to
		/// UUTCalProfileHelper, and only when it reports IsOK is a clone of its profile applied
		/// through UpdateUUTPanel, which then uses it instead of rebuilding from the UUT.
		/// </summary>
		protected virtual void UUTPointConfig()
		{
			if (ValidStationUUTInfo(out string errorMessage))
			{
				UUTBaseInfo uUTBaseInfo = UUTPanel.UUTInfo.Clone();
				// A profile that is not a process profile yields null here and the edit is skipped
				// silently.
				CalibrationProfileBase calibrationProfileBase = UUTPanel.UUTInfo.DUTProfile.Clone() as ProcessCalibrationProfile;
				if (uUTBaseInfo != null && calibrationProfileBase != null)
				{
					UUT uut = uUTBaseInfo.ConvertToUUT();
					UUTCalProfileHelper uUTCalProfileHelper = new UUTCalProfileHelper(uut, calibrationProfileBase, true, true, MyViewWindow, LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINTS"));
					if (uUTCalProfileHelper.IsOK)
					{
						ProcessCalibrationProfile profile = uUTCalProfileHelper.Profile.Clone() as ProcessCalibrationProfile;
						UpdateUUTPanel(profile);
					}
				}
			}
			else
			{
				ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), errorMessage);
			}
		}

		/// <summary>
		/// Only gauge-style info is checked; any other UUTInfo type passes. Checks run in order and
		/// the first failure sets the message: empty range text, resolution NaN or 0, then accuracy
		/// NaN.
		/// </summary>
		public bool ValidStationUUTInfo(out string errorMessage)
		{
			errorMessage = string.Empty;
			if (UUTPanel.UUTInfo is Pro_GaugeInfoBase pro_GaugeInfoBase)
			{
				if (string.IsNullOrEmpty(pro_GaugeInfoBase.InputSignalString))
				{
					errorMessage = LanguageHelper.Instance.GetString("LANG_COMMON_MEASUREMENTRANGECANNOTBEEMPTY");
					return false;
				}
				if (double.IsNaN(pro_GaugeInfoBase.Resolution) || pro_GaugeInfoBase.Resolution == 0.0)
				{
					errorMessage = LanguageHelper.Instance.GetString("LANG_UUT_INVALIDDIVISION");
					return false;
				}
				if (double.IsNaN(pro_GaugeInfoBase.FullScaleAccuracy))
				{
					errorMessage = LanguageHelper.Instance.GetString("LANG_UUT_ACCURACYCANNOTBEEMPTY");
					return false;
				}
			}
			return true;
		}

		protected void SetChannel()
		{
			IsShowChannelSetting = true;
		}

		/// <summary>
		/// Stores the current panel profile on the UUT again, then has the panel reinitialize its
		/// calibration for the new channel.
		/// </summary>
		protected void ChannelNumberChanged()
		{
			if (CanSetPointConfig)
			{
				if (UUT != null)
				{
					UUT.CalProfileData = SerializerFactory.BinarySerialize(UUTPanel.UUTInfo.DUTProfile).GetBuffer();
				}
				(UUTPanel as ProcessUUTTestPanelViewModelBase)?.InitializeCalibration();
			}
		}

		/// <summary>
		/// Opens the reference device view with the panel's current references and reads the chosen
		/// results after ShowView returns. The chosen reference ID is always written back; a
		/// selected device is added only if not already present. When the program has a
		/// multi-channel device, the same device is added to every enabled station's panel as well.
		/// </summary>
		protected void SelectReference()
		{
			ProcessUUTTestPanelViewModelBase processUUTTestPanelViewModelBase = UUTPanel as ProcessUUTTestPanelViewModelBase;
			TesSolutionLabDeviceViewModel viewModel = new TesSolutionLabDeviceViewModel(processUUTTestPanelViewModelBase.UsingReferences, processUUTTestPanelViewModelBase.UsingReferenceDeviceID);
			ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_SystemConfiguration_TesSolutionLabDeviceView", viewModel, TestProgramViewModel.View, TestProgramViewModel.MyWindow);
			processUUTTestPanelViewModelBase.UsingReferenceDeviceID = viewModel.MeasurementReferenceDeviceID;
			if (!processUUTTestPanelViewModelBase.UsingReferences.Contains(viewModel.SelectedDevice) && viewModel.SelectedDevice != null)
			{
				processUUTTestPanelViewModelBase.UsingReferences.Add(viewModel.SelectedDevice);
			}
			if (TestProgramViewModel.IsHasMultiChannelDevice)
			{
				(from t in TestProgramViewModel.TestProgramStations
				where t.Enabled
				select t).ForEach(delegate(ProcessTestProgramStationViewModel station)
				{
					if (!(station.UUTPanel as ProcessUUTTestPanelViewModelBase).UsingReferences.Contains(viewModel.SelectedDevice) && viewModel.SelectedDevice != null)
					{
						(station.UUTPanel as ProcessUUTTestPanelViewModelBase).UsingReferences.Add(viewModel.SelectedDevice);
					}
				});
			}
		}

		/// <summary>
		/// Flips the retest flag; panels that are not process panels are ignored.
		/// </summary>
		protected virtual void SetIsRetest()
		{
			if (UUTPanel is ProcessUUTTestPanelViewModelBase processUUTTestPanelViewModelBase)
			{
				processUUTTestPanelViewModelBase.IsRetest = !processUUTTestPanelViewModelBase.IsRetest;
			}
		}

		public void RaiseUUTChanged()
		{
			RaisePropertyChanged("UUT");
		}

		/// <summary>
		/// Treats the UUT as new and rebuilds the panel, which also clears the current CalRecord.
		/// </summary>
		protected virtual void NewCalibration()
		{
			UUT.UUTID = string.Empty;
			UpdateUUTPanel();
		}

		/// <summary>
		/// Runs only when the customer text is empty and picks a customer from the parent's cache
		/// in this order: matching NewCustomerID, then the name of the already linked Customer,
		/// then the first cached customer. Example: no ID, no linked customer, cache [A, B] gives
		/// A. A found customer's name becomes the text; a failed lookup leaves Customer null.
		/// </summary>
		public virtual void SetUUTCustomerText()
		{
			if (string.IsNullOrEmpty(UUT.CustomerText))
			{
				if (!string.IsNullOrEmpty(UUT.NewCustomerID))
				{
					UUT.Customer = TestProgramViewModel.CustomerListCache.FirstOrDefault((Customer t) => t.NewCustomerID == UUT.NewCustomerID);
				}
				else if (!string.IsNullOrEmpty(UUT.CustomerText))
				{
					UUT.Customer = TestProgramViewModel.CustomerListCache.FirstOrDefault((Customer t) => t.Name == UUT.CustomerText);
				}
				else if (UUT.Customer != null)
				{
					UUT.Customer = TestProgramViewModel.CustomerListCache.FirstOrDefault((Customer t) => t.Name == UUT.Customer.Name);
				}
				else
				{
					UUT.Customer = TestProgramViewModel.CustomerListCache.FirstOrDefault();
				}
				if (UUT.Customer != null)
				{
					UUT.CustomerText = UUT.Customer.Name;
				}
			}
		}

		/// <summary>
		/// Scanner-driven form of SearchOrderInfo that also copies the calibration fee and gives
		/// feedback. On success a duplicate unique field is spoken as an error and the scanner
		/// stays here; otherwise the scanner is released and the success sound plays if its file
		/// exists. On failure customer, text and fee are cleared, a failure is spoken when
		/// requested, and a notice is shown.
		/// </summary>
		public void SearchOrderInfoHandler(bool isVoiceBroadcast = false)
		{
			if (!UserPluginProfile.EnableSearchOrderInfo)
			{
				return;
			}
			OrderInfoResponseMsg orderInfoResponseMsg = UserPluginHelper.SearchOrderInfo(TestProgramViewModel.TestConfiguration.UUTType, UUT.ConsignationNo);
			if (orderInfoResponseMsg != null && orderInfoResponseMsg.IsSuccess && orderInfoResponseMsg.OrderInfo != null)
			{
				using (Cal2Context cal2Context = Cal2Context.CreateInstance(false))
				{
					Customer customer = cal2Context.Customers.FirstOrDefault((Customer t) => t.Name == orderInfoResponseMsg.OrderInfo.CustomerName);
					UUT.CustomerText = orderInfoResponseMsg.OrderInfo.CustomerName;
					if (!string.IsNullOrEmpty(orderInfoResponseMsg.OrderInfo.CustomerName))
					{
						if (customer == null)
						{
							customer = new Customer();
						}
						customer.Name = orderInfoResponseMsg.OrderInfo.CustomerName;
						if (!string.IsNullOrEmpty(orderInfoResponseMsg.OrderInfo.CustomerAddress))
						{
							customer.Address = orderInfoResponseMsg.OrderInfo.CustomerAddress;
						}
						if (!string.IsNullOrEmpty(orderInfoResponseMsg.OrderInfo.CustomerContacts))
						{
							customer.Contacts = orderInfoResponseMsg.OrderInfo.CustomerContacts;
						}
						UUT.Customer = customer;
						UUT.CalFee = orderInfoResponseMsg.OrderInfo.CalFee;
						if (IsUniqueFieldOfStationSameAsOther)
						{
							if (isVoiceBroadcast)
							{
								ACalSpeechHelper.Instance.StartInstantSpeak(string.Format(LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_STATION_FIELDS_DUPLICATE_ENTRY"), StationVoiceBroadcastName), true, 100);
							}
						}
						else
						{
							// Releasing the scanner lets the next scan go to another station.
							IsScannerWorkingAtCurrentStation = false;
							if (isVoiceBroadcast)
							{
								// Sound playback is queued on the dispatcher without waiting for
								// it.
								DispatcherBeginInvoke(delegate
								{
									if (File.Exists(Cal2FileSystem.Instance.PressureStationScanQrCodeSuccessSoundFile))
									{
										AudioHelper.PlayMusic(Cal2FileSystem.Instance.PressureStationScanQrCodeSuccessSoundFile);
									}
								});
							}
						}
					}
					return;
				}
			}
			UUT.CustomerText = string.Empty;
			UUT.Customer = null;
			UUT.CalFee = string.Empty;
			if (isVoiceBroadcast)
			{
				ACalSpeechHelper.Instance.StartInstantSpeak(LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_STATION_QUERY_UUT_FAIL"), true, 100);
			}
			if (orderInfoResponseMsg != null)
			{
				ACalMessageBox.ShowInfoWithCountDown(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), orderInfoResponseMsg.ErrorMsg, 3);
			}
			else
			{
				ACalMessageBox.ShowInfoWithCountDown(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_CONFIG_STATION_CUSTOMER_NOT_FIND"), 3);
			}
		}

		/// <summary>
		/// Toggles scanner ownership for the station whose Name equals this one and clears it on
		/// every other station. Example: station A owns it and B's command runs, so A becomes false
		/// and B true.
		/// </summary>
		protected void SetIsScannerWorkingAtCurrentStation()
		{
			if (TestProgramViewModel.TestProgramStations.Count < 1)
			{
				return;
			}
			foreach (ProcessTestProgramStationViewModel testProgramStation in TestProgramViewModel.TestProgramStations)
			{
				if (testProgramStation.Name == Name)
				{
					testProgramStation.IsScannerWorkingAtCurrentStation = !IsScannerWorkingAtCurrentStation;
				}
				else
				{
					testProgramStation.IsScannerWorkingAtCurrentStation = false;
				}
			}
		}

		/// <summary>
		/// Asks the user plugin for the business-type extended field of uut (not the station's UUT)
		/// when extended fields and UUT search are enabled and the UUT has extended data. Skipped
		/// when business type is configured globally.
		/// </summary>
		public void GetUserPluginDutExtendFields(UUT uut)
		{
			if (!UserPluginProfile.EnabledDutExtendFields)
			{
				return;
			}
			if (UserPluginProfile.EnabledSerachUserUUT && uut != null && !string.IsNullOrEmpty(uut.ExtendFieldsString))
			{
				DutExtendFieldInfo[] array = new DutExtendFieldInfo[1]
				{
					DutExtendFieldInfo.BusinessType
				};
				DutExtendFieldResponseMsg dutExtendFieldValues = UserPluginHelper.GetDutExtendFieldValues(new List<UUT>
				{
					uut
				}, array);
				if (dutExtendFieldValues?.DutExtendFieldValues?.TryGetValue(uut, out Dictionary<DutExtendFieldInfo, object> value) ?? false)
				{
					if (!TestProgramViewModel.StationSetting.GlobalConfigBusinessType)
					{
						string text = value[array[0]]?.ToString();
						if (!string.IsNullOrEmpty(text))
						{
							BusinessType businessType = BusinessType.Unknow;
							// The field text is matched against three fixed values for
							// Verification, Calibration and Test; any other text leaves Unknow,
							// and the UUT is not changed.
							switch (text)
							{
							case "检定":
								businessType = BusinessType.Verification;
								break;
							case "校准":
								businessType = BusinessType.Calibration;
								break;
							case "测试":
								businessType = BusinessType.Test;
								break;
							}
							if (!businessType.IsUnknown())
							{
								uut.BusinessTypeID = businessType.TypeID;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Decides whether this UUT already has a record. First the plugin's certificate-generated
		/// field equal to "1" counts. Otherwise the uniqueness setting, a comma-separated list of
		/// number-setting names where empty or "/" disables it, selects UUT numbers to look up in
		/// the past month's data. Any hit sets hasError, shows the state with the consignation and
		/// sample numbers, and speaks when requested; otherwise the state is hidden.
		/// </summary>
		public void ProcessUUTRecordState(bool isVoiceBroadcast, out bool hasError)
		{
			hasError = false;
			if (!UserPluginProfile.EnabledDutExtendFields)
			{
				HideUUTRecordState();
				return;
			}
			bool flag = false;
			if (UserPluginProfile.EnabledSerachUserUUT && UUT != null && !string.IsNullOrEmpty(UUT.ExtendFieldsString))
			{
				DutExtendFieldInfo[] array = new DutExtendFieldInfo[1]
				{
					DutExtendFieldInfo.IsCertGenerated
				};
				DutExtendFieldResponseMsg dutExtendFieldValues = UserPluginHelper.GetDutExtendFieldValues(new List<UUT>
				{
					UUT
				}, array);
				if (dutExtendFieldValues?.DutExtendFieldValues?.TryGetValue(UUT, out Dictionary<DutExtendFieldInfo, object> value) ?? false)
				{
					flag = (value[array[0]]?.ToString() == "1");
					if (flag)
					{
						UUTCalibrationState = LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_STATION_UUT_CERT_GENERATED");
						if (isVoiceBroadcast)
						{
							ACalSpeechHelper.Instance.StartInstantSpeak(string.Format(LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_STATION_DUT_CERT_GENERATED"), StationVoiceBroadcastName), true, 80);
						}
					}
				}
			}
			if (!flag)
			{
				if (!string.IsNullOrEmpty(TestProgramViewModel.StationSetting.UUTUniquenessCheckSelectNO) && TestProgramViewModel.StationSetting.UUTUniquenessCheckSelectNO != "/")
				{
					// Each listed name that equals one of the six number settings adds that UUT
					// value to the query; if the list names none of them, no query is made.
					string[] source = TestProgramViewModel.StationSetting.UUTUniquenessCheckSelectNO.Split(',');
					if (source?.Length > 0)
					{
						Dictionary<NumberSetting, string> dictionary = new Dictionary<NumberSetting, string>();
						if (source.Contains(GlobalParam.Instance.FactoryNoSetting.Name))
						{
							dictionary.Add(GlobalParam.Instance.FactoryNoSetting, UUT.FactoryNo);
						}
						if (source.Contains(GlobalParam.Instance.ConsignationNoSetting.Name))
						{
							dictionary.Add(GlobalParam.Instance.ConsignationNoSetting, UUT.ConsignationNo);
						}
						if (source.Contains(GlobalParam.Instance.SampleNoSetting.Name))
						{
							dictionary.Add(GlobalParam.Instance.SampleNoSetting, UUT.SampleNo);
						}
						if (source.Contains(GlobalParam.Instance.DUTNoSetting.Name))
						{
							dictionary.Add(GlobalParam.Instance.DUTNoSetting, UUT.DUTNo);
						}
						if (source.Contains(GlobalParam.Instance.ReserveNoOneSetting.Name))
						{
							dictionary.Add(GlobalParam.Instance.ReserveNoOneSetting, UUT.ReserveNoOne);
						}
						if (source.Contains(GlobalParam.Instance.ReserveNoTwoSetting.Name))
						{
							dictionary.Add(GlobalParam.Instance.ReserveNoTwoSetting, UUT.ReserveNoTwo);
						}
						if (dictionary.Count > 0)
						{
							ObservableCollection<CalibrationData> pastMonthViewDataByCondition = CalibrationDataDAO.GetPastMonthViewDataByCondition(dictionary);
							if (pastMonthViewDataByCondition != null && pastMonthViewDataByCondition.Count > 0)
							{
								flag = true;
								// The last returned row decides: a true upload status gives the
								// uploaded message, while false or no status gives the
								// not-uploaded one.
								bool? uploadStatus = pastMonthViewDataByCondition.LastOrDefault()?.UploadStatus;
								if (uploadStatus.HasValue && uploadStatus.Value)
								{
									UUTCalibrationState = LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_STATION_UUT_CALIBRATED_AND_UPLOAD");
									if (isVoiceBroadcast)
									{
										ACalSpeechHelper.Instance.StartInstantSpeak(string.Format(LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_STATION_DUT_CALIBRATIONED_AND_UPLOAD"), StationVoiceBroadcastName), true, 80);
									}
								}
								else
								{
									UUTCalibrationState = LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_STATION_UUT_CALIBRATED_NOT_UPLOAD");
									if (isVoiceBroadcast)
									{
										ACalSpeechHelper.Instance.StartInstantSpeak(string.Format(LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_STATION_DUT_CALIBRATIONED_NOT_UPLOAD"), StationVoiceBroadcastName), true, 80);
									}
								}
							}
						}
					}
				}
			}
			if (flag)
			{
				hasError = true;
				IsShowRecordState = true;
				UUTOrderNumber = UUT.ConsignationNo;
				UUTNumber = UUT.SampleNo;
			}
			else
			{
				HideUUTRecordState();
			}
		}

		/// <summary>
		/// Resets everything ProcessUUTRecordState shows, so no stale state remains.
		/// </summary>
		public void HideUUTRecordState()
		{
			IsShowRecordState = false;
			UUTOrderNumber = string.Empty;
			UUTNumber = string.Empty;
			UUTCalibrationState = string.Empty;
		}

		/// <summary>
		/// In calibration mode with adjust type set per station, the user's choice is kept and only
		/// an empty choice becomes as-found; in every other case as-found is forced and as-left
		/// cleared.
		/// </summary>
		public void UpdateAdjustType()
		{
			if (UUTPanel != null)
			{
				if (TestProgramViewModel.IsCalibrationMode && TestProgramViewModel.StationSetting.EnableSettingAdjustTypeAtStation)
				{
					if (!UUTPanel.IsAsFoundSaveOption && !UUTPanel.IsAsLeftSaveOption)
					{
						UUTPanel.IsAsFoundSaveOption = true;
						UUTPanel.IsAsLeftSaveOption = false;
					}
				}
				else
				{
					UUTPanel.IsAsFoundSaveOption = true;
					UUTPanel.IsAsLeftSaveOption = false;
				}
			}
		}

		/// <summary>
		/// The record state stays visible only while both consignation and sample numbers still
		/// equal, and are non-empty like, the values stored by ProcessUUTRecordState. The parent
		/// then re-checks uniqueness across stations, and the five number fields are copied into
		/// the panel info without a full re-parse.
		/// </summary>
		private void OnUUTConsignationInfoChanged()
		{
			if (!string.IsNullOrEmpty(UUTOrderNumber) && UUT.ConsignationNo == UUTOrderNumber && !string.IsNullOrEmpty(UUTNumber) && UUT.SampleNo == UUTNumber)
			{
				IsShowRecordState = true;
			}
			else
			{
				IsShowRecordState = false;
			}
			TestProgramViewModel.RealTimeCheckStationUUTUnique();
			if (UUTPanel?.UUTInfo != null)
			{
				UUTPanel.UUTInfo.ConsignationNo = UUT.ConsignationNo;
				UUTPanel.UUTInfo.SampleNo = UUT.SampleNo;
				UUTPanel.UUTInfo.FactoryNo = UUT.FactoryNo;
				UUTPanel.UUTInfo.ReserveNoOne = UUT.ReserveNoOne;
				UUTPanel.UUTInfo.ReserveNoTwo = UUT.ReserveNoTwo;
			}
		}

		/// <summary>
		/// Refreshes CanSetPointConfig so commands bound to it re-evaluate.
		/// </summary>
		private void RefreshUI()
		{
			RaisePropertyChanged(() => CanSetPointConfig);
		}
	}
}
