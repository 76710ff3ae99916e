/*
 * Keeps the state of one station in a multi-station pressure test program: the station's UUT, its
 * test panel, an optional automatic reader, and the commands its view binds to. The parent program
 * view model is passed to the constructor and acts as the shared hub. Stations add and remove
 * their panel, UUT info and reader in its collections, and call it to build profiles and refresh
 * commands. UUT data from editing, image recognition, plug-in or order queries, and copying
 * between stations is merged into the station's UUT and pushed to the panel. One of the
 * InitializeUUT overloads must run before any command that uses UUT or UUTPanel.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;

using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.IntelligentRecognizer;
using Cal2.DomainModel.TestConfiguration;

using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.ViewModels;
using Cal2.Wpf.ModuleBase.Localization;

using Cal2.Device.Base;
using Cal2.Device.Base.AutoCamera;

using Cal2.MetrologyBase;

using Cal2FileProcess = Cal2.Wpf.ModuleBase.Cal2FileSystem;
using Cal2.Wpf.Business.Base;
using Cal2.Wpf.Business.Base.UserPlugin;
using Cal2.Wpf.Business.Helper;
using Newtonsoft.Json;
using Cal2.Util;
using System.Text;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using System.Data.Entity;
using Cal2.Core.Extensions;
using Cal2.DomainModel.Common;
using Cal2.Core;
using System.Runtime;
using Cal2.UserPlugin;
using UserPluginHelper = Cal2.Wpf.Business.Base.UserPlugin.UserPluginHelper;
using System.Windows;
using PlatformUUTSearch.ViewModels;
using Cal2.UserPlugs.UserPlugsBase;
using Cal2.UserPlugs.UserPlugsBase.Entities;
using Cal2.Wpf.Modules.TestProgramBase.Views;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.BaseData.ViewModels;
using TestConfiguration = Cal2.DomainModel.TestConfiguration;
using Scanner = Cal2.MetrologyBase.Scanner;
using Cal2.Wpf.ModuleBase.Installer;
using Cal2.Dongles.Client.Interfaces;

namespace Cal2.Wpf.Modules.TestProgramBase.ViewModels
{
    using UUT = Cal2.DomainModel.UUT;
    public class PressureTestProgramStationViewModel : ViewModel
    {
        #region Variables
        /// <summary>
        /// Filled by MEF composition through the Import attribute, not by the constructors, so it
        /// is null until the container has composed this instance. Every dialog this class opens
        /// goes through it: feedback, customer management and both search dialogs.
        /// </summary>
        [Import]
        protected IUIVisualizer _uiVisualizer = null;

        /// <summary>
        /// Parent test program that owns the station list, the shared panel, reader and UUT-object
        /// collections, the caches and the configuration. It is set once in the constructor, which
        /// rejects null, and is read throughout the class.
        /// </summary>
        private PressureTestProgramBaseViewModel _TestProgramViewModel;
        private string _Name = null;
        private string _StationCustomName = null;
        private string _BarcodeContent = null;
        /// <summary>
        /// Reader view model for stations with automatic reading. It stays null for stations built
        /// with a null reader, and many reader-related members check it before use.
        /// </summary>
        private AutoReaderViewModel _AutoReader = null;
        /// <summary>
        /// Test panel bound to the station view. It is created either by UpdateUUTPanel while it is
        /// still null or directly by the parent in InitializeUUT(CalibrationRecord). The same
        /// reference is shared with the parent's UUTTestPanels list and with the reader.
        /// </summary>
        private UUTTestPanelViewModelBase _UUTPanel = null;
        /// <summary>
        /// Station UUT. Each assignment made in this class takes the result of ObjectCloner.Clone
        /// of the incoming object rather than the incoming reference itself.
        /// </summary>
        private UUT _UUT = null;

        private bool _Enabled = true;
        private bool _IsAutoReader = false;

        /// <summary>
        /// Created through DispatcherInvoke in the constructor and used only to play the
        /// scan-success sound in SearchOrderInfoHandler, where playback is again posted to the
        /// dispatcher.
        /// </summary>
        private Cal2.Wpf.Business.Helper.ACalAlarmAudioHelper AudioHelper = null;

        /// <summary>
        /// Filled once per station from DictionaryCategory.GetDictionaryCategories when the
        /// instance is created. The category handed to ManageDictionaryCommand is forwarded to the
        /// parent.
        /// </summary>
        private List<DictionaryCategory> _DictionaryCategories = DictionaryCategory.GetDictionaryCategories();

		/// <summary>
		/// Lookup lists for the station's edit controls. ServiceConditionTypeList,
		/// PressureSensorTypeList and PressureUnitList are filled in the constructor, and
		/// CustomerNameList is rebuilt by SetCustomerNameList. PressureUnitList also supplies the
		/// default unit and the candidates for SetMatchedPressureUnit.
		/// </summary>
		private ObservableCollection<string> _UUTNameList;
        private List<ServiceConditionType> _ServiceConditionTypeList;
		private List<PressureSensorType> _PressureSensorTypeList;
		private ObservableCollection<string> _UUTManufacturerNameList;
		private ObservableCollection<string> _UUTModelList;
		private ObservableCollection<string> _CustomerNameList;
		private ObservableCollection<string> _UUTInstallModeList;
        private ObservableCollection<string> _UUTInstallLocationList;
        private ObservableCollection<string> _UUTConnectionTypeList;
        private ObservableCollection<string> _UUTOtherInformationList;
		private List<Unit> _PressureUnitList;
	    /// <summary>
	    /// Verification grades accepted for the UUT. UpdateUUTInfo and ReplaceDutInfoField take a
	    /// recognized or queried grade only when it is contained here, so while the list is null no
	    /// grade is copied. In ConST mode InitializeUUTDefaultValue falls back to its first entry.
	    /// </summary>
	    private ObservableCollection<double> _AccuracyGradeCN;

		/// <summary>
		/// Copied from the reader once in the constructor. Later changes of the reader's own flag
		/// are not mirrored, because AutoReader_PropertyChanged does not watch that property.
		/// </summary>
		private bool _IsShowAutoRecognizeDutInfo = false;
        /// <summary>
        /// Evaluated once in the constructor. It is true only when the scanner provider reports a
        /// type other than UnEnable and Unknown.
        /// </summary>
        private bool _IsShowSetCurrnetStationScanner;

        private bool _IsShowTestResult = true;
        /// <summary>
        /// Marks the station that takes the next scan. SetIsScannerWorkingAtCurrentStation clears
        /// it on the other stations, and SearchOrderInfoHandler and
        /// UpdateStationInfoAfterSaveConfig reset it to false.
        /// </summary>
        private bool _IsScannerWorkingAtCurrentStation = false;
        private bool _IsShowCalDataViewInVerticalLayout = false;
        /// <summary>
        /// Record-state banner flag. ProcessUUTRecordState shows it with the captured
        /// UUTOrderNumber and UUTNumber when the UUT is already certified or calibrated, and
        /// HideUUTRecordState clears all four fields. OnUUTConsignationInfoChanged hides it once
        /// the UUT's consignation or sample number no longer equals the captured values.
        /// </summary>
        private bool _IsShowRecordState = false;
        
        private string _UUTCalibrationState;
        /// <summary>
        /// These start as empty strings rather than null. The string.IsNullOrEmpty checks in
        /// OnUUTConsignationInfoChanged therefore treat a fresh station as having no captured
        /// numbers.
        /// </summary>
        private string _UUTOrderNumber = string.Empty;
        private string _UUTNumber = string.Empty;
        /// <summary>
        /// Read by SearchOrderInfoHandler to choose between the duplicate-entry voice prompt and
        /// the success path. Nothing in this class sets it.
        /// </summary>
        private bool _IsUniqueFieldOfStationSameAsOther = false;

        /// <summary>
        /// True while the station's UUT stays linked to a stored UUT through its UUTID. In that
        /// state NewRecord keeps the UUTID when the parent allows querying by UUT module, and
        /// recognition copies the current UUTID onto the recognized UUT. CopyUUTInfo,
        /// DisconnectAssociationMode and a query result without a UUTID switch it off.
        /// </summary>
        private bool _DUTAssociationMode;
        private bool _DUTAssociationModeAlreadyTest;

        #endregion

        #region Commands

        /// <summary>
        /// Every command property is assigned once in the constructor. Commands built with a
        /// can-execute predicate re-query it only when RaiseCanExecuteChanged is called, which this
        /// class does for AutoRecognizeDutInfoCommand and SynchronizationDataCommand when reader
        /// state changes.
        /// </summary>
        public IDelegateCommand AutoRecognizeDutInfoCommand { get;  private set; }

        public IDelegateCommand AutoRecognizeDutInfoResultsFeedbackCommand { get; private set; }
        public IDelegateCommand TestDataFeedbackCommand { get; private set; }

        public IDelegateCommand SynchronizationDataCommand { get; private set; }

        /// <summary>
        /// Save and upload share the CanSaveTestData predicate and hand the work to the panel.
        /// </summary>
        public IDelegateCommand SaveTestDataCommand { get; private set; }

        public IDelegateCommand UploadTestDataCommand { get; private set; }

        public IDelegateCommand CopyUUTInfoCommand { get; private set; }

        public IDelegateCommand NewOrEditCustomerCommand { get; private set; }

        public IDelegateCommand ViewUserUUTCommand { get; private set; }

        public IDelegateCommand SearchUUTCommand { get; private set; }

        public IDelegateCommand SearchOrderInfoCommand { get; private set; }

        public IDelegateCommand SearchTaskByConditionCommand { get; private set; }

        public IDelegateCommand OnStationUUTGotFocusCommand { get; private set; }
        public IDelegateCommand OnStationUUTLostFocusCommand { get; private set; }

        public IDelegateCommand NewRecordCommand { get; private set; }

        public IDelegateCommand SetIsRetestCommand { get; private set; }

        public IDelegateCommand SetIsScannerWorkingAtCurrentStationCommand { get; private set; }

        public IDelegateCommand ManageDictionaryCommand { get; private set; }

        /// <summary>
        /// These edit-event commands are also executed directly by ReplaceDutInfoField. Replacing a
        /// field from a recognition or query result therefore triggers the same follow-up work as
        /// editing it in the view.
        /// </summary>
        public IDelegateCommand UUTFeatureInfoChangedCommand { get; private set; }

        public IDelegateCommand RangeTextChangedCommand { get; private set; }

        public IDelegateCommand CustomerTextChangedCommand { get; private set; }

        public IDelegateCommand OutputSignalTextChangedCommand { get; private set; }

        /// <summary>
        /// Bound to virtual methods whose bodies are empty in this class, so they do nothing unless
        /// a subclass overrides SubUUTTypeChanged, ScanUUT or CloseScanUUTDevice.
        /// </summary>
        public IDelegateCommand SubUUTTypeChangedCommand { get; private set; }

        public IDelegateCommand ScanUUTCommand { get; private set; }

        public IDelegateCommand OnServiceConditionChangedCommand { get; private set; }

        public IDelegateCommand CloseScanUUTDeviceCommand { get; private set; }

        public IDelegateCommand AutoAdjustmentByCalDataCommand { get; private set; }
        public IDelegateCommand EnterAdjustmentModeCommand { get; private set; }

        public IDelegateCommand EditIsShowCalDataViewInVerticalLayoutStatusCommand { get; private set; }

        /// <summary>
        /// Executed after consignation, sample, DUT, factory or reserve numbers change, including
        /// when ReplaceDutInfoField makes the change.
        /// </summary>
        public IDelegateCommand OnUUTConsignationInfoChangedCommand { get; private set; }

        public IDelegateCommand DisconnectAssociationModeCommand { get; private set; }

        #endregion

        #region Properties
		/// <summary>
		/// Compares the installed software version with WelteNixwareVersion.ConST on every read.
		/// ViewUserUUT uses it to choose the platform search dialog over the user plug-in search.
		/// </summary>
		public bool IsXCal
		{
			get { return ACalInstallerProfile.Current.InstallerParameter.SoftVersion == WelteNixwareVersion.ConST; }
		}
		
		public PressureTestProgramBaseViewModel TestProgramViewModel
		{
			get
			{
				return _TestProgramViewModel;
			}
			set { SetPropertyValue(ref _TestProgramViewModel, value, () => TestProgramViewModel); }
        }

		/// <summary>
		/// Enabling or disabling moves the station in or out of the running program. Its panel, its
		/// UUTInfo in the configuration's UUTObjects and its reader in AutoReaderVmList are added
		/// or removed. Each step is guarded by Contains, so repeated toggles never add duplicates.
		/// </summary>
		public bool Enabled
        {
            get
            {
                return _Enabled;
            }
			set 
			{ 
				// The membership updates run only when SetPropertyValue reports an actual change.
				// The reader switch update further down runs on every assignment.
				if (SetPropertyValue(ref _Enabled, value, () => Enabled))
				{
					if (_Enabled)
					{
						// A panel coming back after being disabled starts with its calibration
						// record cleared and its profile rebuilt. Results from before it was
						// removed are not carried over.
						if (!TestProgramViewModel.UUTTestPanels.Contains(UUTPanel))
						{
							UUTPanel.CalRecord = null;
							UpdateUUTPanel(null, true, true);

							//插入到正确的位置，不然多站顺序会乱
							int index = TestProgramViewModel.UUTTestPanels.IndexOf(t => t.SequenceNumber > UUTPanel.SequenceNumber);
							if (index == -1)
							{
								TestProgramViewModel.UUTTestPanels.Add(UUTPanel);
							}
							else
							{
								TestProgramViewModel.UUTTestPanels.Insert(index, UUTPanel);
							}
						}
						// The configuration's UUT object list follows the panel list, so only
						// enabled stations contribute UUTs to the program.
						if (!TestProgramViewModel.TestConfiguration.UUTObjects.Contains(UUTPanel.UUTInfo))
						{
							TestProgramViewModel.TestConfiguration.UUTObjects.Add(UUTPanel.UUTInfo);
						}
						if (AutoReader != null)
						{
                            if (!TestProgramViewModel.AutoReaderVmList.Contains(AutoReader))
                            {
                                TestProgramViewModel.AutoReaderVmList.Add(AutoReader);
                            }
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
						if (AutoReader != null)
                        {
                            if (TestProgramViewModel.AutoReaderVmList.Contains(AutoReader))
                            {
                                TestProgramViewModel.AutoReaderVmList.Remove(AutoReader);
                            }
						}
                    }

                    // Only reader stations affect whether the program can start with automatic
                    // recognition. The parent recomputes that state after such a station joins or
                    // leaves.
                    if (IsAutoReader)
                    {
                        TestProgramViewModel.UpdateStartWithAutoRecognizeDutInfoEnabled();
                    }
                }

                // Runs on every assignment, changed or not. The reader's IsPressureSwitchOpen
                // follows Enabled, and SetPressureSwitchStatus is sent on a thread-pool task
                // rather than on the setter's thread.
                if (AutoReader != null)
                {
                    AutoReader.IsPressureSwitchOpen = _Enabled;
                    Task.Factory.StartNew(new Action(() =>
                    {
                        AutoReader.SetPressureSwitchStatus();
                    }));
                }
            }
        }

        /// <summary>
        /// Station enablement can change only while the parent is not calibrating. Without a parent
        /// it is false.
        /// </summary>
        public bool CanSetEnabled
        {
            get
            {
                return TestProgramViewModel != null ? !TestProgramViewModel.IsCalibratingStatus() : false;
            }
        }

		/// <summary>
		/// 专检使用，站位名，如1，2，3
		/// </summary>
		public string Name
        {
            get
            {
                return _Name;
            }
			set { SetPropertyValue(ref _Name, value, () => Name); }
		}
		public string StationCustomName
		{
			get { return _StationCustomName; }
			set { SetPropertyValue(ref _StationCustomName, value, () => StationCustomName); }
		}
		/// <summary>
		/// Localized station prefix followed by StationCustomName. It is the format argument in the
		/// duplicate and record-state voice prompts.
		/// </summary>
		public string StationVoiceBroadcastName
		{
			get { return LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_STATION") + StationCustomName; }
		}

        public string BarcodeContent
        {
            get
            {
                return _BarcodeContent;
            }
			set { SetPropertyValue(ref _BarcodeContent, value, () => BarcodeContent); }
        }

        /// <summary>
        /// Moves the PropertyChanged subscription from the old reader to the new one, and only when
        /// the reference actually changes. The handler is therefore never attached twice to the
        /// same reader.
        /// </summary>
        public AutoReaderViewModel AutoReader
        {
            get
            {
                return _AutoReader;
            }
            set
            {
                if (!ReferenceEquals(_AutoReader, value))
                {
                    if (_AutoReader != null)
                    {
                        _AutoReader.PropertyChanged -= new PropertyChangedEventHandler(AutoReader_PropertyChanged);
                    }

                    SetPropertyValue(ref _AutoReader, value, () => AutoReader);

                    if (_AutoReader != null)
                    {
                        _AutoReader.PropertyChanged += new PropertyChangedEventHandler(AutoReader_PropertyChanged);
                    }
                }
            }
        }

        private void AutoReader_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
			// Ignores every property except the four that feed the command predicates. A null or
			// empty name is let through, since INotifyPropertyChanged uses it to mean that all
			// properties changed.
			if (!String.IsNullOrEmpty(e.PropertyName)
				&& e.PropertyName != "IsConntectingCamera"
				&& e.PropertyName != "IsRecognizingDutInfo"
				&& e.PropertyName != "HasDut"
				&& e.PropertyName != "IsEmptyReadingValue")
			{
				return;
			}
			// Notifications and RaiseCanExecuteChanged run through DispatcherInvoke. Bindings and
			// command state are updated on the dispatcher whichever thread the reader raised the
			// event from.
			DispatcherInvoke(new Action(() =>
				{
					// CanSynchronizationData depends on the camera-connection flag alone, so the
					// synchronization command is refreshed only for that name or a blank name. The
					// recognize command is refreshed for all four watched names.
					if (String.IsNullOrEmpty(e.PropertyName) || e.PropertyName == "IsConntectingCamera")
					{
						RaisePropertyChanged(() => CanSynchronizationData);
						if (SynchronizationDataCommand != null)
						{
							SynchronizationDataCommand.RaiseCanExecuteChanged();
						}
					}
					RaisePropertyChanged(() => CanAutoRecognizeDutInfo);
					if (AutoRecognizeDutInfoCommand != null)
					{
						AutoRecognizeDutInfoCommand.RaiseCanExecuteChanged();
					}
				}));
        }

		public UUTTestPanelViewModelBase UUTPanel
        {
            get
            {
                return _UUTPanel;
            }
			set { SetPropertyValue(ref _UUTPanel, value, () => UUTPanel); }
		}
        public bool IsAutoReader
        {
            get
            {
                return _IsAutoReader;
            }
			set { SetPropertyValue(ref _IsAutoReader, value, () => IsAutoReader); }
		}

		public UUT UUT
        {
            get
            {
				return _UUT;
			}
			// Uses the string overload with the name "UUT", the same name RaiseUUTChanged raises.
			set { SetPropertyValue(ref _UUT, value, "UUT"); }
		}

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

        public ObservableCollection<string> UUTNameList
        {
            get
            {
                return _UUTNameList;
            }
			set { SetPropertyValue(ref _UUTNameList, value, () => UUTNameList); }
		}

		public List<ServiceConditionType> ServiceConditionTypeList
		{
			get {
				return _ServiceConditionTypeList; 
			}
			set { SetPropertyValue(ref _ServiceConditionTypeList, value, () => ServiceConditionTypeList); }
        }

		public List<PressureSensorType> PressureSensorTypeList
		{
			get {
				return _PressureSensorTypeList; 
			}
			set { SetPropertyValue(ref _PressureSensorTypeList, value, "PressureSensorTypeList"); }
		}

        public ObservableCollection<string> UUTManufacturerNameList
		{
			get
			{
				return _UUTManufacturerNameList;
			}
			set { SetPropertyValue(ref _UUTManufacturerNameList, value, () => UUTManufacturerNameList); }
		}
		public ObservableCollection<string> UUTModelList
		{
			get
			{
				return _UUTModelList;
			}
			set { SetPropertyValue(ref _UUTModelList, value, () => UUTModelList); }
		}
		public ObservableCollection<string> CustomerNameList
		{
			get
			{
				return _CustomerNameList;
			}
			set { SetPropertyValue(ref _CustomerNameList, value, () => CustomerNameList); }
		}

		public ObservableCollection<string> UUTInstallModeList
		{
			get {
				return _UUTInstallModeList; 
			}
			set { SetPropertyValue(ref _UUTInstallModeList, value, "UUTInstallModeList"); }
        }

        public ObservableCollection<string> UUTInstallLocationList
        {
            get
            {
                return _UUTInstallLocationList;
            }
            set { SetPropertyValue(ref _UUTInstallLocationList, value, "UUTInstallLocationList"); }
        }

        public ObservableCollection<string> UUTConnectionTypeList
        {
            get
            {
                return _UUTConnectionTypeList;
            }
			set { SetPropertyValue(ref _UUTConnectionTypeList, value, () => UUTConnectionTypeList); }
        }

        public ObservableCollection<string> UUTOtherInformationList
        {
            get
            {
                return _UUTOtherInformationList;
            }
			set { SetPropertyValue(ref _UUTOtherInformationList, value, () => UUTOtherInformationList); }
		}

        public List<Unit> PressureUnitList
        {
            get
            {
                return _PressureUnitList;
            }
            set { SetPropertyValue(ref _PressureUnitList, value, "PressureUnitList"); }
        }

        public ObservableCollection<double> AccuracyGradeCN
        {
            get
            {
                return _AccuracyGradeCN;
            }
            set { SetPropertyValue(ref _AccuracyGradeCN, value, "AccuracyGradeCN"); }
        }

        public bool IsShowAutoRecognizeDutInfo
        {
            get
            {
                return _IsShowAutoRecognizeDutInfo;
            }
            set { SetPropertyValue(ref _IsShowAutoRecognizeDutInfo, value, () => IsShowAutoRecognizeDutInfo); }
		}

        public bool IsShowSetCurrnetStationScanner
        {
            get
            {
                return _IsShowSetCurrnetStationScanner;
            }
            set
            {
                SetPropertyValue(ref _IsShowSetCurrnetStationScanner, value, () => IsShowSetCurrnetStationScanner);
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
                SetPropertyValue(ref _IsShowTestResult, value, () => IsShowTestResult);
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
                SetPropertyValue(ref _IsScannerWorkingAtCurrentStation, value, () => IsScannerWorkingAtCurrentStation);
            }
        }

        public bool IsShowCalDataViewInVerticalLayout
        {
            get
            {
                return _IsShowCalDataViewInVerticalLayout;
            }
            set
            {
                SetPropertyValue(ref _IsShowCalDataViewInVerticalLayout, value, () => IsShowCalDataViewInVerticalLayout);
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
                SetPropertyValue(ref _IsShowRecordState, value, () => IsShowRecordState);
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
                SetPropertyValue(ref _UUTCalibrationState, value, () => UUTCalibrationState);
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
                SetPropertyValue(ref _UUTOrderNumber, value, () => UUTOrderNumber);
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
                SetPropertyValue(ref _UUTNumber, value, () => UUTNumber);
            }
        }

        public bool IsUniqueFieldOfStationSameAsOther
        {
            get
            {
                return _IsUniqueFieldOfStationSameAsOther;
            }
			set { SetPropertyValue(ref _IsUniqueFieldOfStationSameAsOther, value, () => IsUniqueFieldOfStationSameAsOther); }
		}

        public bool DUTAssociationMode
        {
            get
            {
                return _DUTAssociationMode;
            }
            set
            {
                SetPropertyValue(ref _DUTAssociationMode, value, () => DUTAssociationMode);
            }
        }

        public bool DUTAssociationModeAlreadyTest
        {
            get
            {
                return _DUTAssociationModeAlreadyTest;
            }
            set
            {
                SetPropertyValue(ref _DUTAssociationModeAlreadyTest, value, () => DUTAssociationModeAlreadyTest);
            }
        }

        /// <summary>
        /// Recognition needs both a parent and a reader. The reader must also be neither
        /// recognizing nor connecting its camera, must have a DUT, and must not report an empty
        /// reading. During calibration an enabled station is blocked, while a disabled station can
        /// still recognize.
        /// </summary>
        public bool CanAutoRecognizeDutInfo
        {
            get
            {
                if ((_TestProgramViewModel != null) && (AutoReader != null))
                {
                    if (_TestProgramViewModel.IsCalibratingStatus()
                        && this.Enabled)
                    {
                        return false;
                    }
                    if (AutoReader.IsRecognizingDutInfo
                        || AutoReader.IsConntectingCamera
                        || !AutoReader.HasDut
                        || AutoReader.IsEmptyReadingValue)
                    {
                        return false;
                    }
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Relies on IsAutoReader being true only together with a non-null reader, as the
        /// constructor sets both at once.
        /// </summary>
        public bool CanSynchronizationData
        {
            get
            {
                if (IsAutoReader && this.Enabled)
                {
                    return !AutoReader.IsConntectingCamera;
                }
                return false;
            }
        }

        /// <summary>
        /// Copying needs at least two enabled stations, this one included, and no calibration in
        /// progress. Example: this station and one other enabled give a count of 2, so copying is
        /// allowed. With only this one enabled the count is 1 and it is not.
        /// </summary>
        public bool CanCopyUUTInfo
        {
            get
            {
                if (!this.Enabled)
                {
                    return false;
                }
                if (_TestProgramViewModel != null)
                {
                    return (!_TestProgramViewModel.IsCalibratingStatus() && (this._TestProgramViewModel.TestProgramStations.Where(t => t.Enabled).Count() > 1));
                }
                return false;
            }
        }

        /// <summary>
        /// Differs from CanSerachUUT only in also requiring this station to be enabled.
        /// </summary>
        public bool CanSearchUUTWithUserPlugin
        {
            get
            {
                if (!this.Enabled)
                {
                    return false;
                }
                if (_TestProgramViewModel != null)
                {
                    return (!_TestProgramViewModel.IsCalibratingStatus());
                }
                return false;
            }
        }

        public bool CanSerachUUT
        {
            get
            {
                if (_TestProgramViewModel != null)
                {
                    return (!_TestProgramViewModel.IsCalibratingStatus());
                }
                return false;
            }
        }

        /// <summary>
        /// Saving needs all of the following: a UUT with a current type, a tolerance level that is
        /// not NaN, a valid range and accuracy, and no calibration in progress. On a reader station
        /// no recognition may be running either.
        /// </summary>
        public bool CanSaveTestData
        {
            get
            {
                if (_TestProgramViewModel != null)
                {
                    return ((((this.UUT != null) && (this.UUT.CurrentUUTType != null)) && (((!double.IsNaN(this.UUT.ToleranceLevelSelectedItem) && this.UUT.IsValialRange()) && this.UUT.IsValialAccuracy()) && !this._TestProgramViewModel.IsCalibratingStatus())) && (!IsAutoReader || !AutoReader.IsRecognizingDutInfo));
                }
                return false;
            }
        }

        /// <summary>
        /// A record must exist on the panel before it can be reset or flagged for retest.
        /// CanOperateAdjustment below applies the same condition to the adjustment commands.
        /// </summary>
        public bool CanOperateRecord
        {
            get
            {
                if (this._TestProgramViewModel != null)
                {
                    return (!this._TestProgramViewModel.IsCalibratingStatus() && 
                        (this.UUTPanel != null && this.UUTPanel.CalRecord != null));
                }
                return false;
            }
        }


        public bool CanScanUUT
        {
            get
            {
                if (this._TestProgramViewModel != null)
                {
                    return !this._TestProgramViewModel.IsCalibratingStatus();
                }
                return false;
            }
        }

        public bool CanOperateAdjustment
        {
            get
            {
                if (this._TestProgramViewModel != null)
                {
                    return (!this._TestProgramViewModel.IsCalibratingStatus() &&
                        (this.UUTPanel != null && this.UUTPanel.CalRecord != null));
                }
                return false;
            }
        }


        public bool CanEditScannerStatus
        {
            get
            {
                if (this._TestProgramViewModel != null)
                {
                    return !this._TestProgramViewModel.IsCalibratingStatus();
                }
                return false;
            }
        }
        
        public bool CanDisconnectAssociationMode
        {
            get
            {
                if (this._TestProgramViewModel != null)
                {
                    return !this._TestProgramViewModel.IsCalibratingStatus();
                }
                return false;
            }
        }

		#endregion


		#region Constructors

		/// <summary>
		/// Builds a station without an automatic reader.
		/// </summary>
		public PressureTestProgramStationViewModel(PressureTestProgramBaseViewModel pressureTestProgram) : this(pressureTestProgram, null) { }

        /// <summary>
        /// Wires the station to its parent and, when a reader is passed, turns it into a reader
        /// station. Commands, lookup lists and scanner visibility are all set here. UUT and panel
        /// stay null until one of the InitializeUUT overloads runs.
        /// </summary>
        public PressureTestProgramStationViewModel(PressureTestProgramBaseViewModel pressureTestProgram, AutoReaderViewModel autoReader)
        {
			// The exception carries the text "TestProgramViewModel" as its parameter name, not the
			// constructor argument's name.
			if (pressureTestProgram == null)
			{
				throw new ArgumentNullException("TestProgramViewModel");
			}

            // The audio helper is built through DispatcherInvoke, the same route its playback
            // takes later.
            DispatcherInvoke(new Action(() =>
            {
                AudioHelper = new ACalAlarmAudioHelper();
            }));

            TestProgramViewModel = pressureTestProgram;                          
            // The replace-field commands created at the end of this block are declared in the
            // replace-field region at the end of the class.
            AutoRecognizeDutInfoCommand = new DelegateCommand(ManualAutoRecognizeDutInfo, () => CanAutoRecognizeDutInfo);
            AutoRecognizeDutInfoResultsFeedbackCommand = new DelegateCommand(AutoRecognizeDutInfoResultsFeedback);
            TestDataFeedbackCommand = new DelegateCommand(TestDataFeedback);
            SynchronizationDataCommand = new DelegateCommand(SynchronizationData, () => CanSynchronizationData);
            SaveTestDataCommand = new DelegateCommand(SaveTestData, () => CanSaveTestData);
            UploadTestDataCommand = new DelegateCommand(UploadTestData, () => CanSaveTestData);
            CopyUUTInfoCommand = new DelegateCommand(CopyUUTInfo, () => CanCopyUUTInfo);
            NewOrEditCustomerCommand = new DelegateCommand(NewOrEditCustomer);
            ViewUserUUTCommand = new DelegateCommand(ViewUserUUT, () => CanSearchUUTWithUserPlugin);
            SearchUUTCommand = new DelegateCommand(SearchUUT, () => CanSerachUUT);
            SearchOrderInfoCommand = new DelegateCommand(SearchOrderInfo);
            SearchTaskByConditionCommand = new DelegateCommand(SearchTaskByCondition);
            OnStationUUTGotFocusCommand = new DelegateCommand<string>(OnStationUUTGotFocus);
            OnStationUUTLostFocusCommand = new DelegateCommand<string>(OnStationUUTLostFocus);
            NewRecordCommand = new DelegateCommand(NewRecord, () => CanOperateRecord);
            SetIsRetestCommand = new DelegateCommand(SetIsRetest, () => this.CanOperateRecord);
            SetIsScannerWorkingAtCurrentStationCommand = new DelegateCommand(SetIsScannerWorkingAtCurrentStation, () => CanEditScannerStatus);
            ManageDictionaryCommand = new DelegateCommand<DictionaryCategory>(ManageDictionary);
            UUTFeatureInfoChangedCommand = new DelegateCommand(OnUUTFeatureInfoChanged);
            RangeTextChangedCommand = new DelegateCommand(OnRangeTextChanged);
            CustomerTextChangedCommand = new DelegateCommand(CustomerTextChanged);
            OutputSignalTextChangedCommand = new DelegateCommand(OutputSignalTextChanged);

            SubUUTTypeChangedCommand = new DelegateCommand(new Action<object>(SubUUTTypeChanged));
            ScanUUTCommand = new DelegateCommand(ScanUUT, () => CanScanUUT);
			CloseScanUUTDeviceCommand = new DelegateCommand(CloseScanUUTDevice, () => CanScanUUT);
            OnServiceConditionChangedCommand = new DelegateCommand(OnServiceConditionChanged);

            AutoAdjustmentByCalDataCommand = new DelegateCommand( AutoAdjustmentByCalData,() => CanOperateAdjustment );
            EnterAdjustmentModeCommand = new DelegateCommand( EnterAdjustmentMode, () => CanOperateAdjustment );
            EditIsShowCalDataViewInVerticalLayoutStatusCommand = new DelegateCommand(EditIsShowCalDataViewInVerticalLayoutStatus);

            OnUUTConsignationInfoChangedCommand = new DelegateCommand(OnUUTConsignationInfoChanged);

            DisconnectAssociationModeCommand = new DelegateCommand(DisconnectAssociationMode, () => CanDisconnectAssociationMode);

            ReplaceDutInfoFieldCommand = new DelegateCommand<object>(ReplaceDutInfoField);
            ReplaceAllDutInfoFieldCommand = new DelegateCommand(ReplaceAllDutInfoField);
            OnDutInfoReplaceFieldChangedCommand = new DelegateCommand<object>(OnDutInfoReplaceFieldChanged);

			// Each station gets its own list instances from the static factories.
			ServiceConditionTypeList = ServiceConditionType.GetServiceConditionType();
			PressureSensorTypeList = PressureSensorType.GetAllSensorTypes();
			PressureUnitList = Unit.GetPressureUnits();
            // IsAutoReader is set before the reader is assigned, and the reader's crop-image
            // display is switched on for reader stations.
            if(autoReader != null)
            {
                IsAutoReader = true;
                //如果是校准智能识别台
                autoReader.IsShowCropImage = true;
                AutoReader = autoReader;
            }
            IsShowAutoRecognizeDutInfo = AutoReader != null ? AutoReader.IsShowAutoRecognizeDutInfo : false;
            // The set-scanner control is shown only when a scanner is configured, that is, when
            // the type is neither UnEnable nor Unknown.
            bool flag = ScannerProvider.ScannerInstance.ScannerType != ScannerType.UnEnable;
            flag = flag && (ScannerProvider.ScannerInstance.ScannerType != ScannerType.Unknown);
            IsShowSetCurrnetStationScanner = flag;
        }
		#endregion


        /// <summary>
        /// Prepares the station for a new UUT. It fixes the scale-multiplier flag on the incoming
        /// object, keeps a clone, links the clone to the stored UUT when it has a UUTID, fills
        /// defaults and builds the panel. The panel is created without initializing the DUT profile
        /// (second argument false). It is placed first for a Gen2 recognizer and appended
        /// otherwise.
        /// </summary>
        public virtual void InitializeUUT(UUT uut)
        {
            if (uut != null)
            {
                // Only UUTs with type ID 100100 take the global dial-gauge EnableScaleMultiplier
                // setting; all others have it switched off. The flag is written on the caller's
                // object before the clone is taken.
                if (uut.UUTTypeID.HasValue && uut.UUTTypeID.Value == 100100)
                {
                    uut.EnableScaleMultiplier = TestConfiguration.GlobalParam.Instance.DialPressureGauge.EnableScaleMultiplier;
                }
                else
                {
                    uut.EnableScaleMultiplier = false;
                }
            }

            this.UUT = ObjectCloner.Clone(uut);
            if (!string.IsNullOrEmpty(uut.UUTID))
            {
                DUTAssociationMode = true;
            }
            // Defaults must be in place before UpdateUUTPanel, which reads the range, tolerance
            // and unit to build the profile and panel.
            this.InitializeUUTDefaultValue(this.UUT);

            UpdateUUTPanel(null, false, true);

            if (AutoReader != null)
            {
                AutoReader.UUTPanel = UUTPanel;
                // The reader is bound to the new panel and gets a crop side length of 300.0.
                AutoReader.CropImageSideLength = 300.0;
            }

            // Gen2 recognizer programs put a newly initialized station's panel at the front of
            // UUTTestPanels. Other programs append it in initialization order.
            if (TestProgramViewModel.IsGen2Recognizer)
            {
                TestProgramViewModel.UUTTestPanels.Insert(0, UUTPanel);
            }
            else
            {
                TestProgramViewModel.UUTTestPanels.Add(UUTPanel);
            }
        }

		/// <summary>
		/// Restores a station from a saved calibration record. The UUT is rebuilt from the record's
		/// UUTInfo with a new UUTID. The panel comes straight from the parent's
		/// CreateUUTTestPanel(record), bypassing defaults, profile regeneration and UpdateUUTPanel.
		/// DUTAssociationMode is left as it was.
		/// </summary>
		public virtual void InitializeUUT(CalibrationRecord record)
		{
			this.UUT = ObjectCloner.Clone(record.UUTInfo.ConvertToUUT());
            this.UUT.UUTID = Cal2Guid.NewGuid();
            
            this.UUTPanel = TestProgramViewModel.CreateUUTTestPanel(record);			
			if (AutoReader != null)
			{
				AutoReader.UUTPanel = UUTPanel;
			}

            if (TestProgramViewModel.IsGen2Recognizer)
            {
                TestProgramViewModel.UUTTestPanels.Insert(0, UUTPanel);
            }
            else
            {
                TestProgramViewModel.UUTTestPanels.Add(UUTPanel);
            }
        }

        /// <summary>
        /// Fills blanks in the station UUT. Only the parameter is null-checked; the fields read and
        /// written belong to the UUT property, which InitializeUUT has just set to the clone. Each
        /// default applies only when its field is empty or unknown, so values already present are
        /// kept.
        /// </summary>
        protected virtual void InitializeUUTDefaultValue(UUT uut)
        {
            if (uut == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(UUT.Name))
            {
				UUT.Name = TestProgramViewModel.TestConfiguration.UUTType.Name;
            }

            this.SetUUTCustomerText();

            // ConST software uses verification grades. A NaN grade, or one not found in
            // AccuracyGradeCN, falls back to the first grade in that list.
            if (TestProgramViewModel.IsConSTSoftware)
            {
                if (double.IsNaN(UUT.ToleranceLevelSelectedItem) || ((AccuracyGradeCN != null) && (!AccuracyGradeCN.Contains(UUT.ToleranceLevelSelectedItem))))
                {
                    UUT.ToleranceLevelSelectedItem = AccuracyGradeCN.FirstOrDefault();
                }
            }

            // Unit, service condition and sensor type fall back to the first pressure unit, the
            // global default service condition and the G sensor type respectively.
            if (UUT.InputSignalUnitObject == null)
            {
                UUT.InputSignalUnitObject = PressureUnitList.FirstOrDefault(); ;
            }

            if (UUT.ServiceCondition == ServiceConditionType.Unknown)
            {
                UUT.ServiceCondition = TestConfiguration.GlobalParam.Instance.DefaultServiceCondition;
            }
			if (UUT.PressureSensorType == PressureSensorType.Unknow)
			{
				UUT.PressureSensorType = PressureSensorType.G;
            }
            
            // If either the interval or its date type is missing, both are replaced by the default
            // interval.
            if (!UUT.CalInterval.HasValue || !UUT.CalIntervalDateType.HasValue)
            {
                SetDefaultCalInterval(uut);
            }

            // The UUT takes the program's business type only under three conditions: business type
            // is not configured globally, the UUT has none, and the program's type is known.
            if (!TestProgramViewModel.StationSetting.GlobalConfigBusinessType && !UUT.BusinessTypeID.HasValue && TestProgramViewModel.BusinessType != BusinessType.Unknow)
            {
                UUT.BusinessTypeID = TestProgramViewModel.BusinessType.TypeID;
            }
        }

        /// <summary>
        /// Looks up a period definition for the UUT through CalibratingPeriodDAO. Without one, the
        /// interval defaults to 12 months.
        /// </summary>
        protected virtual void SetDefaultCalInterval(UUT uut)
        {
            CalibratingPeriodDefinition cp = CalibratingPeriodDAO.GetData(uut);
            if (cp != null)
            {
                UUT.CalIntervalObject = cp.Value;
                UUT.CalIntervalDateTypeObject = cp.DateType;
            }
            else
            {
                UUT.CalIntervalObject = 12;
                UUT.CalIntervalDateTypeObject = CalibrationIntervalDateType.Months;
            }
        }

        /// <summary>
        /// Resolves the customer only while CustomerText is empty. It searches the parent's
        /// customer cache by NewCustomerID when that ID is set, and otherwise by the name of the
        /// Customer already attached. The found customer's name is then copied into CustomerText. A
        /// lookup that finds nothing leaves Customer null and the text empty.
        /// </summary>
        public virtual void SetUUTCustomerText()
        {
            if (string.IsNullOrEmpty(UUT.CustomerText))
            {
                if (!string.IsNullOrEmpty(UUT.NewCustomerID))
                {
                    this.UUT.Customer = TestProgramViewModel.CustomerListCache.FirstOrDefault(t => t.NewCustomerID == UUT.NewCustomerID);
                }
                else if (!string.IsNullOrEmpty(UUT.CustomerText))
                {
                    this.UUT.Customer = TestProgramViewModel.CustomerListCache.FirstOrDefault(t => t.Name == UUT.CustomerText);
                }
                else if (UUT.Customer != null)
                {
                    this.UUT.Customer = TestProgramViewModel.CustomerListCache.FirstOrDefault(t => t.Name == UUT.Customer.Name);
                }

                if (this.UUT.Customer != null)
                {
                    UUT.CustomerText = this.UUT.Customer.Name;
                }
            }
        }

        #region Commands
        /// <summary>
        /// Starts recognition from the command. When the global prompt setting is on, the
        /// completion notification is chained onto the returned task. That task also completes when
        /// there is nothing to recognize, so the notification fires in that case too.
        /// </summary>
        private void ManualAutoRecognizeDutInfo()
        {
            Task task = AutoRecognizeDutInfo();
            if (GlobalParam.Instance.IsPromptAfterAutoRecognize)
            {
                task.ContinueWith(_ =>
                {
                    TestProgramViewModel.RecognizeCompleteNotification();
                });
            }
        }

        /// <summary>
        /// Queries the user plug-in with the single UUT field chosen by the maker's SubDataType. If
        /// that field is empty, nothing is queried and the station is left unchanged. On a hit the
        /// first returned UUT is applied through the query-field settings. On a miss a three-second
        /// message is shown and the settings' clear actions run. Both outcomes then rebuild the
        /// panel and refresh the parent.
        /// </summary>
        private void SearchTaskByCondition()
        {
            if (UserPluginProfile.Enabled && UserPluginProfile.EnabledSearchUUTByCondition)
            {
                UUT nUut = UUT;
                UUTQueryCondition condition = new UUTQueryCondition() { Parameters = new List<PluginUUTQueryParameter>() };
                // Each sub-type maps to one plug-in query field: FactoryNo and SampleNo map to
                // themselves, ReserveNoOne to ConsignationNo, ReserveNoTwo to CalFee, and DUTNo to
                // DUTNo. For example, with SubDataType ReserveNoOne and ReserveNoOne "R1", the
                // query carries ConsignationNo "R1".
                if (MakerProvider.MakerInstance.SubDataType == Scanner.ScannerDataSubType.FactoryNo)
                {
                    if (!string.IsNullOrEmpty(nUut.FactoryNo))
                        condition.Parameters.Add(new PluginUUTQueryParameter(PluginUUTQueryFieldType.FactoryNo, nUut.FactoryNo));
                }
                else if (MakerProvider.MakerInstance.SubDataType == Scanner.ScannerDataSubType.SampleNo)
                {
                    if (!string.IsNullOrEmpty(nUut.SampleNo))
                        condition.Parameters.Add(new PluginUUTQueryParameter(PluginUUTQueryFieldType.SampleNo, nUut.SampleNo));
                }
                else if (MakerProvider.MakerInstance.SubDataType == Scanner.ScannerDataSubType.ReserveNoOne)
                {
                    if (!string.IsNullOrEmpty(nUut.ReserveNoOne))
                        condition.Parameters.Add(new PluginUUTQueryParameter(PluginUUTQueryFieldType.ConsignationNo, nUut.ReserveNoOne));
                }
                else if (MakerProvider.MakerInstance.SubDataType == Scanner.ScannerDataSubType.ReserveNoTwo)
                {
                    if (!string.IsNullOrEmpty(nUut.ReserveNoTwo))
                        condition.Parameters.Add(new PluginUUTQueryParameter(PluginUUTQueryFieldType.CalFee, nUut.ReserveNoTwo));
                }
                else if (MakerProvider.MakerInstance.SubDataType == Scanner.ScannerDataSubType.DUTNo)
                {
                    if (!string.IsNullOrEmpty(nUut.DUTNo))
                        condition.Parameters.Add(new PluginUUTQueryParameter(PluginUUTQueryFieldType.DUTNo, nUut.DUTNo));
                }
                if (condition.Parameters.Count > 0)
                {
                    UUTResponseMsg response = UserPluginHelper.SearchUUTByCondition(TestProgramViewModel.TestConfiguration.UUTType, condition, UUTPanel.PanelName);
                    if (response != null && response.IsSuccess && response.UUTList?.Count > 0)
                    {
                        ApplyQueryDutInfo(response.UUTList[0], TestProgramViewModel.GetQueryFieldSettings(), false);
                    }
                    else
                    {
                        if (response != null)
                        {
                            ACalMessageBox.ShowInfoWithCountDown(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), response.ErrorMsg, 3);
                        }
                        else
                        {
                            ACalMessageBox.ShowInfoWithCountDown(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_CONFIG_STATION_UUT_NOT_FIND"), 3);
                        }
                        ApplyQueryDutInfoNoResult(TestProgramViewModel.GetQueryFieldSettings());
                    }

                    // The panel is rebuilt with a fresh DUT profile and no record, since the
                    // applied values can include range, accuracy and resolution.
                    UpdateUUTPanel(null, true, true);
                    RaisePropertyChanged(() => UUT);
                    TestProgramViewModel.UpdateStartWithAutoRecognizeDutInfoEnabled();
                }
            }
        }

        /// <summary>
        /// Runs the reader's recognition and merges the result into the station UUT on the
        /// dispatcher. Without a reader or a DUT it returns an empty started task. If the reader
        /// yields no RecognizedDutInfo, the continuation does nothing, so neither the panel nor the
        /// command state is refreshed. suppressQueryResultPrompt only silences the plug-in miss
        /// message; the clear actions still run.
        /// </summary>
        public Task AutoRecognizeDutInfo(bool suppressQueryResultPrompt = false)
        {
            if (AutoReader == null || (!AutoReader.HasDut))
            {
                return Task.Factory.StartNew(new Action(() =>
                {

                }));
            }
            // Drops the previous replace source and markers before recognizing, so a stale query
            // result cannot be applied while recognition runs.
            ClearDutInfoFieldReplaceInfosBeforeRecognize();
            return AutoReader.StartRecognizingDutInfo().ContinueWith(new Action<Task>(delegate(Task t)
            {
                DispatcherInvoke(new Action(() =>
                {
                    if (AutoReader != null && AutoReader.RecognizedDutInfo != null)
                    {
                        UUTPanel.IsRetest = false;
                        UUT parameter = AutoReader.RecognizedUUTInfo.ConvertToUUT();
                        SetDutInfoReplaceSourceValueTitle("LANG_AUTOMATICCOLLECTION_RECOGNITIONVALUE");
                        // The clone is taken before ApplyRecognizerDutInfoField rewrites the
                        // recognized UUT. Replace markers therefore show the values actually
                        // recognized rather than the current values copied back in.
                        _DutInfoReplaceSourceUUT = ObjectCloner.Clone(parameter);
                        // Per-field recognizer settings decide which recognized values go through.
                        // Kept fields get the current values copied in, and the returned list
                        // names the fields to empty at the end.
                        List<RecognizerDutInfoField> recognizedFields = ApplyRecognizerDutInfoField(parameter);

                        if (DUTAssociationMode) parameter.UUTID = UUT.UUTID; // 图像识别后保持UUID
                        // checkDutInfo true means only non-empty recognized values overwrite.
                        // copyOtherInfo false leaves order and customer fields alone. Model
                        // generation follows the global setting.
                        UpdateUUTInfo(parameter, true, false, TestConfiguration.GlobalParam.Instance.IsAutoGenerateModel, false);

                        if (UserPluginProfile.Enabled && UserPluginProfile.EnabledSearchUUTByCondition)
                        {
                            UUTQueryCondition condition = new UUTQueryCondition() { Parameters = new List<PluginUUTQueryParameter>() };
                            // Unlike SearchTaskByCondition, only the FactoryNo sub-type produces a
                            // query here; other sub-types skip the plug-in lookup.
                            if (MakerProvider.MakerInstance.SubDataType == Scanner.ScannerDataSubType.FactoryNo)
                            {
                                if (!string.IsNullOrEmpty(parameter.FactoryNo))
                                    condition.Parameters.Add(new PluginUUTQueryParameter(PluginUUTQueryFieldType.FactoryNo, parameter.FactoryNo));
                            }
                            if (condition.Parameters.Count > 0)
                            {
                                UUTResponseMsg response = UserPluginHelper.SearchUUTByCondition(TestProgramViewModel.TestConfiguration.UUTType, condition, UUTPanel.PanelName);
                                if (response != null && response.IsSuccess && response.UUTList?.Count > 0)
                                {
                                    ApplyQueryDutInfo(response.UUTList[0], TestProgramViewModel.GetQueryFieldSettings(), false);
                                }
                                else
                                {
                                    if(!suppressQueryResultPrompt)
                                    {
                                        if (response != null)
                                        {
                                            ACalMessageBox.ShowInfoWithCountDown(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), response.ErrorMsg, 3);
                                        }
                                        else
                                        {
                                            ACalMessageBox.ShowInfoWithCountDown(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_CONFIG_STATION_UUT_NOT_FIND"), 3);
                                        }
                                    }
                                    ApplyQueryDutInfoNoResult(TestProgramViewModel.GetQueryFieldSettings());
                                }
                            }
                        }

                        // Clearing comes last, so a field configured to clear on no result ends up
                        // empty even if the plug-in query has just filled it.
                        ClearRecognizerDutInfoFields(recognizedFields);
                        UpdateUUTPanel(null, true, true);
                        RaisePropertyChanged(() => UUT);
                        TestProgramViewModel.UpdateStartWithAutoRecognizeDutInfoEnabled();
                        CompleteAutoRecognizeDutInfo();
                    }
                }));
            })); 
        }

        /// <summary>
        /// Refreshes the recognize command and lets the parent refresh its own commands after
        /// recognition.
        /// </summary>
        private void CompleteAutoRecognizeDutInfo()
        {
            RaisePropertyChanged(() => CanAutoRecognizeDutInfo);
            if (AutoRecognizeDutInfoCommand != null)
            {
                AutoRecognizeDutInfoCommand.RaiseCanExecuteChanged();
            }
            if (TestProgramViewModel != null)
            {
                TestProgramViewModel.RefreshCommandsAfterRecognizingDutInfo();
            }
        }

        /// <summary>
        /// Writes the latest recognized info as indented JSON and the recognized image bytes into
        /// the feedback temp folder under fixed names, replacing files from earlier feedback. It
        /// then opens the online feedback dialog with those files and a JSON description holding
        /// the module, gauge type name and reader info. Missing info or an empty image adds no
        /// file.
        /// </summary>
        public void AutoRecognizeDutInfoResultsFeedback()
        {
            if (AutoReader != null)
            {
                string recognizeResultsFeedbackFolder = Cal2FileProcess.Instance.FeedbackInfoTempFilePath;
                if (!Directory.Exists(recognizeResultsFeedbackFolder))
                {
                    Directory.CreateDirectory(recognizeResultsFeedbackFolder);

                }
                List<string> FeedbackFilePaths = new List<string>();
                RecognizedDutInfo recognizedDutInfos = AutoReader.RecognizedDutInfo;
                if (recognizedDutInfos != null)
                {
                    string recognizedInfoFilePath = Path.GetFullPath(Path.Combine(recognizeResultsFeedbackFolder, "RecognizedDutInfo.txt"));
                    string str = JsonConvert.SerializeObject(recognizedDutInfos, Formatting.Indented);
                    File.WriteAllText(recognizedInfoFilePath, str, Encoding.UTF8);
                    FeedbackFilePaths.Add(recognizedInfoFilePath);
                }
                byte[] recognizedImageBytes = AutoReader.RecognizedDutImageMapData;
                if (recognizedImageBytes != null)
                {
                    string recognizedImageFilePath = Path.GetFullPath(Path.Combine(recognizeResultsFeedbackFolder, "RecognizedDutImage.jpg"));
                    if (recognizedImageBytes != null && recognizedImageBytes.Length > 0)
                    {
                        File.WriteAllBytes(recognizedImageFilePath, recognizedImageBytes);
                        FeedbackFilePaths.Add(recognizedImageFilePath);
                    }
                }
                // The description is a serialized anonymous object. GageName is null when the
                // parent, the configuration or the UUT type is missing.
                Device.Base.InstrumentRecognizer.RecognizerDeviceBasicInfo autoReaderInfo = AutoReader.GetAutoReaderFeedbackBasicInfo();
                var hostInfo = new
                {
                    Module = "TestCenter",
                    GageName = TestProgramViewModel?.TestConfiguration?.UUTType?.Name,
                    AutoReaderInfo = autoReaderInfo
                };
                string OnlineFeedbackDescription = NewtonsoftJsonHelper.ObjectToJson(hostInfo);
                OnlineFeedbackViewModel uievVm = new OnlineFeedbackViewModel(FeedbackFilePaths, FeedbackType.RecognitionIssue, OnlineFeedbackDescription);
                bool? dialogresult = _uiVisualizer.ShowDialog("Cal2UI_App_OnlineFeedbackView", uievVm, TestProgramViewModel.MyViewWindow);
            }
        }

        /// <summary>
        /// Exports the panel's saved record as a zipped standalone database for feedback. Nothing
        /// happens without a record ID or when no data view exists for it. A fresh copy of the
        /// factory database is made writable, upgraded, and filled with the record plus its reading
        /// images and process data. It is zipped only if the transaction succeeded, and the work
        /// folder is deleted afterwards.
        /// </summary>
        public void TestDataFeedback()
        {
            if (UUTPanel.CalRecord != null && !string.IsNullOrEmpty(UUTPanel.CalRecord.RecordID))
            {
                var calDataView = CalibrationDataViewDAO.GetViewDataByDataID(UUTPanel.CalRecord.RecordID);
                if (calDataView == null)
                    return;
                string recognizeResultsFeedbackFolder = Cal2FileProcess.Instance.FeedbackInfoTempFilePath;
                if (!Directory.Exists(recognizeResultsFeedbackFolder))
                {
                    Directory.CreateDirectory(recognizeResultsFeedbackFolder);
                }
                string FeedbackFilePath = Path.Combine(recognizeResultsFeedbackFolder, "CalibrationData.aedf");

                // The decompress folder is wiped and recreated, so leftovers from an earlier
                // export cannot end up in the zip.
                string dbFolder = Cal2FileProcess.Instance.DBTempDeCompressFolder;
                if (Directory.Exists(dbFolder))
                {
                    Directory.Delete(dbFolder, true);
                }
                Directory.CreateDirectory(dbFolder);
                string factoryDb = Cal2FileProcess.Instance.StandaloneDbFileName;
                string factoryDbFilePath = Path.Combine(dbFolder, factoryDb);

                // The copy's read-only flag is cleared before UpdateDatabaseFile writes to it.
                File.Copy(Cal2FileProcess.Instance.FACTORY_DATABASE_PATH, factoryDbFilePath);
                Util.FileSysHelper.RemoveFileReadOnly(factoryDbFilePath);


                // If the copy cannot be brought up to date, the folder is removed and the export
                // stops without showing any dialog.
                if (!ACalStandaloneDbService.UpdateDatabaseFile(factoryDbFilePath))
                {
                    if (Directory.Exists(dbFolder))
                    {
                        Directory.Delete(dbFolder, true);
                    }
                    return;
                }

                string connectionString = Cal2Context.GetStandaloneConnectionString(factoryDbFilePath);

                bool isOK = false;

                try
                {
                    using (Cal2Context calContextt = Cal2Context.CreateInstance(connectionString))
                    {
                        using (DbContextTransaction trans = calContextt.Database.BeginTransaction())
                        {
                            try
                            {
                                // The inner context is built on the outer context's connection,
                                // inside the transaction begun on it. Its SaveChanges therefore
                                // runs on the connection that holds the transaction.
                                using (Cal2Context calContext = Cal2Context.CreateInstance(calContextt.Database.Connection, false))
                                {
                                    List<CalibrationDataView> calibrationDataViews = new List<CalibrationDataView>() { calDataView };
                                    var calibrationDatas = CalibrationDataDAO.GetCalibrationDataByCalibrationDataViewCollection(calibrationDataViews).ToList();
                                    // Each data row is added, then its reading images and process
                                    // data are archived into the same database file through the
                                    // connection string.
                                    foreach (var calbratoinData in calibrationDatas)
                                    {
                                        calContext.CalibrationDatas.Add(calbratoinData);

                                        // 添加点数据对应图像档案
                                        Business.Base.InstrumentRecognizer.ImageOfReading.ArchiveImages(calbratoinData, connectionString);

                                        // 添加工序数据档案
                                        Business.ProcessDataManage.ArchiveProcessData(calbratoinData, connectionString);

                                    }

                                    calContext.SaveChanges();
                                }
                                trans.Commit();
                               // isOK becomes true only after the commit. Any exception leaves it
                               // false, is logged, and skips zipping.
                               isOK= true;
                            }
                            catch (Exception ex1)
                            {
                                Cal2Logger.Instance.Exception(ex1);
                                trans.Rollback();
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }

                if (isOK)
                {
                    // Forces a collection and waits for finalizers before zipping, so objects left
                    // over from the disposed contexts let go of the database file first.
                    GC.Collect();
                    GC.WaitForPendingFinalizers();

                    ZipHelper.ZipFileDirectory(dbFolder, FeedbackFilePath);
                }

                if (Directory.Exists(dbFolder))
                {
                    Directory.Delete(dbFolder, true);
                }

                Device.Base.InstrumentRecognizer.RecognizerDeviceBasicInfo autoReaderInfo = AutoReader.GetAutoReaderFeedbackBasicInfo();
                var hostInfo = new
                {
                    Module = "TestCenter",
                    GageName = TestProgramViewModel?.TestConfiguration?.UUTType?.Name,
                    AutoReaderInfo = autoReaderInfo
                };
                string OnlineFeedbackDescription = NewtonsoftJsonHelper.ObjectToJson(hostInfo);
                OnlineFeedbackViewModel uievVm = new OnlineFeedbackViewModel(new List<string>() { FeedbackFilePath }, FeedbackType.RecognitionIssue, OnlineFeedbackDescription);
                bool? dialogresult = _uiVisualizer.ShowDialog("Cal2UI_App_OnlineFeedbackView", uievVm, TestProgramViewModel.MyViewWindow);
            }
        }

        /// <summary>
        /// Pushes the parent's manufacturer and name caches to the reader unconditionally.
        /// SynchronizationDataToAutoReader, by contrast, only fills a reader archive that is
        /// missing entries.
        /// </summary>
        private void SynchronizationData()
        {
			if (AutoReader != null)
			{
				AutoReader.SetGageArchive(TestProgramViewModel.UUTManufacturerNameListCache, TestProgramViewModel.UUTNameListCache);
            }
            
        }

        private void SaveTestData()
        {
            UUTPanel.SaveUUTPanelTestData();
        }

        private void UploadTestData()
        {
            UUTPanel.UploadUUTPanelTestData();
        }

        protected virtual void SetIsRetest()
        {
            this.UUTPanel.IsRetest = !this.UUTPanel.IsRetest;
        }

        /// <summary>
        /// Makes this station the single scanning station, or leaves none. Stations are matched by
        /// Name: the match gets the inverse of this station's current flag and all others get
        /// false. Example: with stations 1, 2, 3 and station 2 off, the call turns 2 on and 1 and 3
        /// off; calling again turns 2 off as well.
        /// </summary>
        protected void SetIsScannerWorkingAtCurrentStation()
        {
            if (this.TestProgramViewModel.TestProgramStations.Count >= 1)
            {
                foreach (PressureTestProgramStationViewModel vm in this.TestProgramViewModel.TestProgramStations)
                {
                    if (vm.Name == this.Name)
                    {
                        vm.IsScannerWorkingAtCurrentStation = !this.IsScannerWorkingAtCurrentStation;
                    }
                    else
                    {
                        vm.IsScannerWorkingAtCurrentStation = false;
                    }
                }
            }
        }

        /// <summary>
        /// Starts a new record on the same UUT. The UUTID is dropped unless the parent allows
        /// querying by UUT module and the station is in association mode. The record is cleared and
        /// test data, other items and data formats are re-initialized. The graph is rebuilt only
        /// for ISO17025 programs whose UUT type is not UUTTypeConstant.P_SWITCHES. Finally the test
        /// data gets a fresh ID.
        /// </summary>
        protected virtual void NewRecord()
        {
            if (!TestProgramViewModel.IsStationCanQueryUUTByUUTModule || !DUTAssociationMode) UUT.UUTID = string.Empty;

            UUTPanel.CalRecord = null;
            UUTPanel.InitializeTestData();
            UUTPanel.InitializeOtherItemTestData();
            UUTPanel.SetUUTDataFormat();
            if (this.TestProgramViewModel.TestConfiguration.Configuration.StandardType == IndustryStandardType.ISO17025 && UUTPanel.UUTInfo.UUTType.UUTTypeID != UUTTypeConstant.P_SWITCHES)
            {
                UUTPanel.InitialGraph();
            }

            if (UUTPanel != null && UUTPanel.UUTTestData != null)
            {
                UUTPanel.UUTTestData.ID = Cal2Guid.NewGuid();
            }
        }

        /// <summary>
        /// Pushes this station's UUT onto every other enabled station. Each target gets its own
        /// clone without a UUTID and leaves association mode, so the copies are not linked to the
        /// stored UUT. Values overwrite the target's, empty ones included, subject to each field's
        /// IsCopy setting and without model generation.
        /// </summary>
        private void CopyUUTInfo()
        {
            if (TestProgramViewModel.TestProgramStations.Count > 1)
            {
				foreach (var item in TestProgramViewModel.TestProgramStations)
				{
					if (item.Enabled && item.UUTPanel != UUTPanel)
					{
						UUT info = ObjectCloner.Clone(UUT);
                        info.UUTID = string.Empty;
                        item.DUTAssociationMode = false;
                        // Must be evaluated before UpdateUUTInfo. Afterwards the target already
                        // holds the new range, resolution and tolerance and would compare equal.
                        bool isChanged = IsUUTFeatureChanged(item, info);
						item.UpdateUUTInfo(info, false, true, false, true);
						item.UpdateUUTPanelUUTInfo();
                        if (isChanged)
                        {
                            // Only a range, resolution or full-span change rebuilds the target's
                            // profile. Model generation is off here, so the copied model is kept.
                            item.UUTFeatureInfoChanged(false);
                        }
					}
				}
			}
        }

        /// <summary>
        /// Opens customer management modally and then has the parent reload customers, whatever the
        /// dialog result. Errors go to the shared exception handler.
        /// </summary>
        private void NewOrEditCustomer()
        {
            try
            {
                CustomerManageViewModel customerManageViewModel = new CustomerManageViewModel();
                _uiVisualizer.ShowDialog("CAL2UI_BASEDATA_CUSTOMER_MANAGE_VIEW", customerManageViewModel, TestProgramViewModel.MyViewWindow);
                TestProgramViewModel.ManageCustomer();
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Lets the user pick a to-do UUT for this program's type; only a first selection that is a
        /// PressureGaugeInfo is applied. If its accuracy type is not one the configuration
        /// supports, an information box is shown and the UUT is applied anyway. isAssociation true
        /// links the station to the picked UUT when it has a UUTID.
        /// </summary>
        private void SearchUUT()
        {
            try
            {
                ClearDutInfoFieldReplaceInfos();
                StationSelectionDUTViewModel vm = new StationSelectionDUTViewModel(TestProgramViewModel.TestConfiguration.UUTType);
                bool? dialogResult;

                dialogResult = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_TestProgram_StationSelectionDUTView", vm, TestProgramViewModel.View, TestProgramViewModel.MyWindow);
                if (dialogResult.HasValue && dialogResult.Value)
                {
                    if ((vm.SelectedTodoUUTList != null) && (vm.SelectedTodoUUTList.Count > 0) && (vm.SelectedTodoUUTList[0] is PressureGaugeInfo))
                    {
                        PressureGaugeInfo info = (PressureGaugeInfo)vm.SelectedTodoUUTList[0];
                        List<AccuracyType> accuracyTypes = TestProgramViewModel.TestConfiguration.Configuration.GetAccuracyTypeList();
                        if (!accuracyTypes.Contains(info.Accuracy.Type))
                        {
                            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_UNABLETOADDTHEUUT_TO_TESTPROGRAM"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TESTPROGRAM_STATION_UUTACCURACYTYPE_NOTMATCH"));
                    }

                        ApplyQueryDutInfo(info.ConvertToUUT(), TestProgramViewModel.GetQueryFieldSettings(), true);
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Offers two search paths. ConST software opens the platform search dialog and applies its
        /// first started task UUT. Otherwise the user plug-in search returns a function code that
        /// decides what happens. Applied results never switch association mode on, and the record
        /// state is checked afterwards without voice.
        /// </summary>
        private void ViewUserUUT()
        {
            try
            {
                ClearDutInfoFieldReplaceInfos();
                if (IsXCal)
                {
                    PlatformSearchUUTViewModel searchuut = new PlatformSearchUUTViewModel(TestProgramViewModel.TestConfiguration.UUTType, false);
                    bool? dialogresult = _uiVisualizer.ShowDialog("Cal2UI_UUT_PlatformSearchUUTView", searchuut, MyViewWindow);
                    TestProgramHelper helper = new TestProgramHelper
                    {
                        ParentViewKey = "Module_UUT"
                    };
                    if (searchuut.StartTaskUUTs != null && searchuut.StartTaskUUTs.Count > 0)
                    {
                        ApplyQueryDutInfo(searchuut.StartTaskUUTs[0], TestProgramViewModel.GetQueryFieldSettings(), false);
                        ProcessUUTRecordState(false, out _);
                    }
                }
                else
                {
                    if (UserPluginProfile.EnabledSerachUserUUT)
                    {
                        UUTResponseMsg response = UserPluginHelper.SearchUUT(TestProgramViewModel.TestConfiguration.UUTType.UUTTypeID, false);
                        if (response != null)
                        {
                            // Codes are compared in upper case. CALIBRATION and
                            // SAVEUUT_CALIBRATION apply the first UUT, saving it first when
                            // auto-save is on or the code is SAVEUUT_CALIBRATION. TASK_DOWNLOAD
                            // applies without saving. ADDTOCALLIST and SAVEUUT only persist
                            // through SearchUUTHelper and leave the station unchanged.
                            if (response.FuncCode.ToUpper().Equals("CALIBRATION") || response.FuncCode.ToUpper().Equals("SAVEUUT_CALIBRATION"))
                            {
                                if (UserPluginProfile.EnabledAutoSaveUUT || (response.FuncCode.ToUpper().Equals("SAVEUUT_CALIBRATION")))
                                {
                                    SearchUUTHelper.SaveUUT(response, GlobalParam.Instance.LoginUser.NewUserID, false);
                                }

                                // The business type from the plug-in's extended fields is written
                                // onto the result before it is applied, so ReplaceHiddenFields
                                // carries it into the station UUT.
                                GetUserPluginDutExtendFields(response.UUTList[0]);
                                ApplyQueryDutInfo(response.UUTList[0], TestProgramViewModel.GetQueryFieldSettings(), false);
                                ProcessUUTRecordState(false, out _);
                            }
                            else if (response.FuncCode.ToUpper().Equals("TASK_DOWNLOAD"))
                            {
                                GetUserPluginDutExtendFields(response.UUTList[0]);
                                ApplyQueryDutInfo(response.UUTList[0], TestProgramViewModel.GetQueryFieldSettings(), false);
                                ProcessUUTRecordState(false, out _);
                            }
                            else
                            {
                                if (response.FuncCode.ToUpper().Equals("ADDTOCALLIST")) SearchUUTHelper.AddToCalList(response, GlobalParam.Instance.LoginUser.NewUserID, true);
                                else if (response.FuncCode.ToUpper().Equals("SAVEUUT")) SearchUUTHelper.SaveUUT(response, GlobalParam.Instance.LoginUser.NewUserID, true);
                            }
                        }
                        else
                        {
                            ACalMessageBox.ShowInfoWithCountDown(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MESSAGE_NO_UUT"), 3);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        public void SearchOrderInfo()
        {
            SearchOrderInfoHandler();
        }

        /// <summary>
        /// Looks up order info for the station's consignation number through the user plug-in, and
        /// only when order search is enabled. Only the Customer and CalFee query settings are
        /// applied. A success with an empty customer name applies nothing and shows no message. A
        /// miss runs the clear actions, optionally speaks a failure prompt, and shows a
        /// three-second message.
        /// </summary>
        public void SearchOrderInfoHandler(bool isVoiceBroadcast = false)
        {
            if (UserPluginProfile.EnableSearchOrderInfo)
            {
                OrderInfoResponseMsg response = UserPluginHelper.SearchOrderInfo(TestProgramViewModel.TestConfiguration.UUTType, UUT.ConsignationNo);
                if (response != null && response.IsSuccess && response.OrderInfo != null)
                {
                    List<QueryFieldSetting> queryFieldSettings = GetOrderInfoQueryFieldSettings();
                    using (Cal2Context context = Cal2Context.CreateInstance(false))
                    {
                        // The customer is read by name from the database, or created in memory
                        // when missing. Address and contacts are overwritten only when the
                        // response supplies them. The context is disposed without SaveChanges, so
                        // these changes live only on the object.
                        Customer customer = context.Customers.FirstOrDefault(t => t.Name == response.OrderInfo.CustomerName);
                        if (!string.IsNullOrEmpty(response.OrderInfo.CustomerName))
                        {
                            if (customer == null)
                            {
                                customer = new Customer();
                            }
                            customer.Name = response.OrderInfo.CustomerName;
                            if (!string.IsNullOrEmpty(response.OrderInfo.CustomerAddress)) customer.Address = response.OrderInfo.CustomerAddress;
                            if (!string.IsNullOrEmpty(response.OrderInfo.CustomerContacts)) customer.Contacts = response.OrderInfo.CustomerContacts;

                            ApplyQueryDutInfo(CreateOrderInfoQueryUUT(response.OrderInfo, customer), queryFieldSettings, false);

                            // When the station's unique field duplicates another station's, only
                            // the duplicate voice prompt is given and the scanner flag is left as
                            // it is. Otherwise the scanner flag is released and, in voice mode,
                            // the success sound is posted to the dispatcher if its file exists.
                            if (IsUniqueFieldOfStationSameAsOther)
                            {
                                if (isVoiceBroadcast)
                                {
                                    ACalSpeechHelper.Instance.StartInstantSpeak(String.Format(LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_STATION_FIELDS_DUPLICATE_ENTRY"), StationVoiceBroadcastName), true, 100);
                                }
                            }
                            else
                            {
                                IsScannerWorkingAtCurrentStation = false;

                                if (isVoiceBroadcast)
                                {
                                    DispatcherBeginInvoke(new Action(() =>
                                    {
                                        if (File.Exists(Cal2FileProcess.Instance.PressureStationScanQrCodeSuccessSoundFile))
                                        {
                                            AudioHelper.PlayMusic(Cal2FileProcess.Instance.PressureStationScanQrCodeSuccessSoundFile);
                                        }
                                    }));
                                }
                            }
                        }
                    }
                }
                else
                {
                    ApplyQueryDutInfoNoResult(TestProgramViewModel.GetQueryFieldSettings());
                    if (isVoiceBroadcast)
                    {
                        ACalSpeechHelper.Instance.StartInstantSpeak(LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_STATION_QUERY_UUT_FAIL"), true, 100);
                    }
                    if (response != null)
                    {
                        ACalMessageBox.ShowInfoWithCountDown(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), response.ErrorMsg, 3);
                    }
                    else
                    {
                        ACalMessageBox.ShowInfoWithCountDown(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_CONFIG_STATION_CUSTOMER_NOT_FIND"), 3);
                    }
                }
            }
        }

        /// <summary>
        /// Narrows the parent's query settings to Customer and CalFee, the only fields an order
        /// lookup provides.
        /// </summary>
        private List<QueryFieldSetting> GetOrderInfoQueryFieldSettings()
        {
            return TestProgramViewModel.GetQueryFieldSettings().Where(t => t.FieldItem == QueryFieldItem.Customer || t.FieldItem == QueryFieldItem.CalFee).ToList();
        }

        /// <summary>
        /// Starts from a clone of the current UUT, so every field except customer and fee equals
        /// the station's values and compares as unchanged. A null order yields empty customer text
        /// and fee.
        /// </summary>
        private UUT CreateOrderInfoQueryUUT(UserPlugs.UserPlugsBase.OrderInfo orderInfo, Customer customerInfo)
        {
            UUT queryUUT = ObjectCloner.Clone(UUT);
            queryUUT.CustomerText = orderInfo?.CustomerName ?? string.Empty;
            queryUUT.Customer = customerInfo;
            queryUUT.CalFee = orderInfo?.CalFee ?? string.Empty;

            return queryUUT;
        }

        /// <summary>
        /// Reacts only when the focused panel's name matches this station's Name, ignoring case.
        /// The reader's image editing status is then switched off on a background task.
        /// </summary>
        private void OnStationUUTGotFocus(string panelName)
        {
            if (string.IsNullOrEmpty(panelName) || AutoReader == null)
            {
                return;
            }

            if (Name.Equals(panelName, StringComparison.OrdinalIgnoreCase))
            {
                Task.Factory.StartNew(() => AutoReader.SetImageEditingStatus(false));
            }
        }

        /// <summary>
        /// Mirror of the got-focus handler; the reader's image status is restored on a background
        /// task.
        /// </summary>
        private void OnStationUUTLostFocus(string panelName)
        {
            if (string.IsNullOrEmpty(panelName) || AutoReader == null)
            {
                return;
            }

            if (Name.Equals(panelName, StringComparison.OrdinalIgnoreCase))
            {
                Task.Factory.StartNew(() => AutoReader.RestoreImageStatus(false));
            }
        }

        /// <summary>
        /// On a background task, fills the reader's gage archive from the parent's caches. This
        /// happens only for reader stations, only when at least one cache has entries, and only
        /// when the reader's archive is missing or has no manufacturers or no names. Example: an
        /// archive with 5 manufacturers and 0 names is refilled; one with both lists non-empty is
        /// left alone.
        /// </summary>
        public void SynchronizationDataToAutoReader()
        {
            Task.Factory.StartNew(() =>
            {
                if (IsAutoReader && AutoReader != null)
                {
                    if ((TestProgramViewModel?.UUTManufacturerNameListCache?.Count > 0) || (TestProgramViewModel?.UUTNameListCache?.Count > 0))
                    {
                        var archive = this.AutoReader.GetGageArchive();
                        if (archive == null || archive.Manufacturers == null || archive.Manufacturers.Count == 0 || archive.Names == null || archive.Names.Count == 0)
                        {
                            AutoReader.SetGageArchive(TestProgramViewModel.UUTManufacturerNameListCache, TestProgramViewModel.UUTNameListCache);
                        }
                    }
                }
            });
        }

        protected virtual void OnUUTFeatureInfoChanged()
        {
            this.UUTFeatureInfoChanged();
        }

        protected virtual void OnServiceConditionChanged()
        {
            this.UUTFeatureInfoChanged();
        }

        /// <summary>
        /// Rebuilds the panel after a feature of the UUT changed, unless the parent is closing or
        /// absent. Model generation needs the argument, the global setting and a Gen2 recognizer.
        /// In calibration mode with adjust type set at the station, the save option is reset to
        /// as-found only.
        /// </summary>
        protected virtual void UUTFeatureInfoChanged(bool isAutoGenerateModel = true)
        {
            if (TestProgramViewModel?.IsClosingWindow == false)
            {
                if (isAutoGenerateModel && GlobalParam.Instance.IsAutoGenerateModel && TestProgramViewModel.IsGen2Recognizer)
                {
                    AutoGenerateModel();
                }
                UpdateUUTPanel(null, true, true);
                if (TestProgramViewModel.IsCalibrationMode && TestProgramViewModel.StationSetting.EnableSettingAdjustTypeAtStation && UUTPanel != null)
                {
                    UUTPanel.IsAsFoundSaveOption = true;
                    UUTPanel.IsAsLeftSaveOption = false;
                }
            }
        }

        /// <summary>
        /// Range edits rebuild the panel only when the range is valid and differs from the range of
        /// the pressure profile the panel currently holds. An invalid range does nothing.
        /// </summary>
        protected virtual void OnRangeTextChanged()
        {
            if (TestProgramViewModel?.IsClosingWindow == false)
            {
                if (this.UUT.IsValialRange())
                {
                    if (IsNeedUpdateCalibrationProfile())
                    {
                        UUTFeatureInfoChanged();
                    }
                }
            }
        }

        /// <summary>
        /// Any edit of the customer text detaches the selected Customer object, so the object and
        /// the text cannot disagree. Exceptions here are swallowed.
        /// </summary>
        protected virtual void CustomerTextChanged()
        {
            try
            {
                if (this.UUT != null)
                    this.UUT.Customer = null;
            }
            catch { }
        }
     
        /// <summary>
        /// Output-signal edits rebuild the panel only when the output signal is valid and the
        /// parent is not closing.
        /// </summary>
        protected virtual void OutputSignalTextChanged()
        {
            if (TestProgramViewModel?.IsClosingWindow == false)
            {
                if (UUT.IsValidOutputSignal())
                {
                    UUTFeatureInfoChanged();
                }
            }
        }

		/// <summary>
		/// True only when the panel's DUT profile is a pressure profile whose range differs, by !=,
		/// from UUT.PressureRange. No profile or no range means no update.
		/// </summary>
		protected bool IsNeedUpdateCalibrationProfile()
		{
			bool isNeedUpdateCalibrationProfile = false;
            PressureCalibrationProfile profile = UUTPanel.UUTInfo?.DUTProfile as PressureCalibrationProfile;
			if (profile != null && profile.Range != null && profile.Range != UUT.PressureRange)
			{
                isNeedUpdateCalibrationProfile = true;
            }

			return isNeedUpdateCalibrationProfile;
        }

        protected virtual void SubUUTTypeChanged(object obj)
        {

        }

        protected virtual void ScanUUT()
        {

        }


        protected virtual void CloseScanUUTDevice()
        {

        }

        /// <summary>
        /// Brings the panel in line with the station UUT. It sets the tolerance type, picks or
        /// builds a calibration profile and stores the profile's UUT points in UUT.CalProfileData.
        /// It then creates the panel if needed, parses the UUT into it, and optionally clears the
        /// record and re-initializes the DUT profile. With no UUT it does nothing.
        /// </summary>
        public virtual void UpdateUUTPanel(CalibrationProfileBase calibrationProfile = null, bool isInitDUTCalibrationProfile = true, bool isClearCalRecord = true)
        {
            if (this.UUT == null)
            {
                return;
            }
   
            // The tolerance type follows the software. Non-ConST uses FullSpan. ConST uses
            // FixedValue for UUT type ID 1001600 and VerificationLevel otherwise.
            if (!TestProgramViewModel.IsConSTSoftware)
            {
                this.UUT.SelectedToleranceType = AccuracyType.FullSpan;
            }
            else
            {
                if (UUT.UUTTypeID.HasValue && UUT.UUTTypeID.Value == 1001600)
                {
                    UUT.SelectedToleranceType = AccuracyType.FixedValue;
                }
                else
                {
                    this.UUT.SelectedToleranceType = AccuracyType.VerificationLevel;
                }
            }

		    // With no profile passed and a valid range, the parent's template profile is
		    // preferred. It is adapted to this UUT, and the template's place and environment are
		    // copied over.
		    if (calibrationProfile == null && this.UUT.IsValialRange())
			{
				if (TestProgramViewModel.CalibrationProfile != null)
				{					
					calibrationProfile = CreateCalibrationProfile(this.UUT, TestProgramViewModel.CalibrationProfile);
					if (calibrationProfile != null)
					{
						SetInfoFromCalibrationProfile(calibrationProfile, TestProgramViewModel.CalibrationProfile);
                    }
                }
				else
				{
                    // Without a template, a profile previously stored on the UUT is deserialized.
                    // If there is none, or it is not a CalibrationProfileBase, a new one is
                    // created from the UUT alone. Either way it gets the environment, the current
                    // time as calibration date, and the logged-in user as verifier.
                    if (this.UUT.CalProfileData != null && this.UUT.CalProfileData.Length > 0)
                    {
                        object profile = SerializerFactory.BinaryDeserialize(this.UUT.CalProfileData);
						if(profile != null)
                        calibrationProfile = profile as CalibrationProfileBase;
                    }

							if (calibrationProfile == null)
							{
						calibrationProfile = CreateCalibrationProfile(this.UUT, null);
							}
					if (calibrationProfile != null)
					{
						TestProgramViewModel.LoadEnvironmentInfo(calibrationProfile);
					    if (calibrationProfile != null)
					    {
                            calibrationProfile.CalibrationDate = DateTime.Now;
                            calibrationProfile.Verifier = GlobalParam.Instance.LoginUser.FullName;
                        }
                    }
                }
			}
			else if (this.ValidateCalibrationProfilePoints(calibrationProfile) && this.UUT.IsValialRange())	// 当调用此方法的时候，只有当网口、串口或者USB口设备的时候才能传入CalibrationProfile,并且必须是空的
			{
				// A passed profile with zero points is expanded for this UUT; a passed profile
				// that already has points is used as it is.
				calibrationProfile = CreateCalibrationProfile(this.UUT, calibrationProfile);
			}
            
            // 生成UUT对应的CalibrationProfile（根据用户操作修改过的expandedCalibrationProfile的信息为依据生成，例如修改过范围就应该新生成CalibrationProfile）  得到校准点数据以及判定的格式化字符串
            if (calibrationProfile != null && this.UUT.IsValialRange())
	        {
                // This runs only for a valid range, so an invalid range leaves the previously
                // stored profile bytes on the UUT.
                CalibrationProfileBase uutCalibrationProfile = TestProgramViewModel.UpdateUUTProfilePoints(calibrationProfile, this.UUT);        // UUT下的CalibrationProfile
                this.UUT.CalProfileData = SerializerFactory.BinarySerialize(uutCalibrationProfile).GetBuffer();         // UUT的CalibrationProfile改变，一并序列化到UUT上
            }

			// 如果UUT面板不存在，则新建一个
			if (this.UUTPanel == null)
			{
				this.UUTPanel = TestProgramViewModel.CreateUUTTestPanel(UUTBaseInfo.CreateInstance(this.UUT));
				// A newly created panel for a UUT without a valid range has no test data.
				if (!UUT.IsValialRange())
				{
				    UUTPanel.UUTTestData = null;
				}
			}

			// 更新UUT面板
			UpdateUUTPanelUUTInfo();
			
			if (isClearCalRecord)
			{
			UUTPanel.CalRecord = null;
            }

            // Test data is dropped before the parent re-initializes the DUT profile on the
            // dispatcher. InitializeUUT passes false here, so a freshly created panel keeps its
            // test data.
            if (isInitDUTCalibrationProfile)
            {
                UUTPanel.UUTTestData = null;
                DispatcherInvoke(new Action(() =>
                {
                    TestProgramViewModel.InitDUTCalibrationProfile(UUTPanel);
                }));
            }
        }

		/// <summary>
		/// Accepts a profile only when it exists, has a Points list, and that list is empty.
		/// Example: 0 points gives true, so UpdateUUTPanel expands it. 4 points gives false, and
		/// null Points also gives false.
		/// </summary>
		protected virtual bool ValidateCalibrationProfilePoints(CalibrationProfileBase calibrationProfile)
		{
			return ((calibrationProfile != null) && (calibrationProfile.Points != null) && (calibrationProfile.Points.Count == 0));
		}

        /// <summary>
        /// Runs after the configuration is saved. Unless the scanner data type is DUTNumber, the
        /// scanning flag is cleared on all stations when there are several. The adjust type is then
        /// re-normalized and the hidden-field hook runs.
        /// </summary>
        public virtual void UpdateStationInfoAfterSaveConfig()
        {
            if (TestConfiguration.GlobalParam.Instance.StationScannerDataType != Scanner.StationScannerDataType.DUTNumber)
            {
                if (this.TestProgramViewModel.TestProgramStations.Count > 1)
                {
					foreach (PressureTestProgramStationViewModel vm in this.TestProgramViewModel.TestProgramStations)
					{
						vm.IsScannerWorkingAtCurrentStation = false;
					}
                }
            }
            UpdateAdjustType();
            ClearDataWhenFieldHidden();
        }

        /// <summary>
        /// Virtual hook called before the UUT is parsed into the panel. In this class it changes
        /// nothing in either association mode.
        /// </summary>
        public virtual void ClearDataWhenFieldHidden()
        {
            if (DUTAssociationMode) return;
        }


        /// <summary>
        /// The profile comes from a UUTCalProfileHelper built from the UUT, the optional template
        /// and the view window.
        /// </summary>
        protected virtual CalibrationProfileBase CreateCalibrationProfile(UUT uut, CalibrationProfileBase profile)
        {

            var uutCalProfileHelper = new UUTCalProfileHelper(uut, profile, false, true, true, MyViewWindow, "");

            if (uutCalProfileHelper != null)
                return uutCalProfileHelper.Profile;
            else
                return null;
        }

		/// <summary>
		/// Copies environment settings from the template. In environment-range mode, the current
		/// environment is loaded through GlobalDAO and the place plus the three ranges are copied.
		/// Otherwise place, temperature, humidity, atmosphere and their units are copied as fixed
		/// values. Without a template nothing happens.
		/// </summary>
		public void SetInfoFromCalibrationProfile(CalibrationProfileBase calibrationProfile, CalibrationProfileBase originalCalibrationProfile)
        {
            if (originalCalibrationProfile != null)
            {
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
                    calibrationProfile.CalPlace = originalCalibrationProfile.CalPlace;
                    calibrationProfile.Temperature = originalCalibrationProfile.Temperature;
                    calibrationProfile.TemperatureUnit = originalCalibrationProfile.TemperatureUnit;
                    calibrationProfile.Humidity = originalCalibrationProfile.Humidity;
                    calibrationProfile.AtmosphereValue = originalCalibrationProfile.AtmosphereValue;
                    calibrationProfile.AtmosphereUnit = originalCalibrationProfile.AtmosphereUnit;
                }
            }
        }

        /// <summary>
        /// Pushes the station UUT into the panel's UUTInfo and refreshes data formats. On reader
        /// stations it re-binds the reader to the panel. When the UUT and its range are valid, it
        /// also sends the meter info to the reader once on a background task.
        /// </summary>
        public virtual void UpdateUUTPanelUUTInfo()
        {
            ClearDataWhenFieldHidden();
            UUTPanel.UUTInfo.ParseUUT(this.UUT);
            UUTPanel.SetUUTDataFormat();
            if (AutoReader != null)
            {
                AutoReader.UUTPanel = UUTPanel;
                if (UUT.IsValidUUT() && UUT.IsValialRange())
                {
                    //UUT下发设备
                    Task.Factory.StartNew(new Action(() =>
                    {
                        DateTime t = DateTime.Now.AddSeconds(10);
                        while (t >= DateTime.Now)
                        {
                            AutoReader.SetMeterInfo();
                            break;
                        }
                    }));
                }
            }
        }

        /// <summary>
        /// Replaces the station UUT with a clone of the given one and sets association mode
        /// according to whether it has a UUTID. No field rules apply and the panel is not updated.
        /// </summary>
        public virtual void UpdateUUTInfo(UUT uut)
        {
            if (uut == null) return;
            this.UUT = ObjectCloner.Clone(uut);
            DUTAssociationMode = !string.IsNullOrEmpty(uut.UUTID);
            this.RaiseUUTChanged();
        }

        /// <summary>
        /// Merges another UUT into the station UUT. checkDutInfo true copies only values that are
        /// present and usable; false copies every value, empty ones included. copyOtherInfo extends
        /// the copy to order, customer, location and interval fields. isVerifyFieldAllowCopy gates
        /// identity and order fields by the station's per-field IsCopy settings. The panel is not
        /// touched; callers refresh it.
        /// </summary>
        public virtual void UpdateUUTInfo(UUT uut, bool checkDutInfo, bool copyOtherInfo, bool isAutoGenerateModel = true, bool isVerifyFieldAllowCopy = false)
        {
            if (uut == null)
            {
                return;
            }
            if (checkDutInfo)
            {
                if (uut.BusinessTypeID != null)
                {
                    BusinessType bt = BusinessType.Parse(uut.BusinessTypeID.Value);
                    if (bt != BusinessType.Unknow)
                    {
                        UUT.BusinessTypeID = uut.BusinessTypeID;
                    }
                }

                // Range bounds are taken only when present and not NaN, and scale multiplier and
                // resolution must also be non-zero. Example: a source resolution of 0.1 is copied,
                // while 0 or NaN keeps the current value.
                if ((uut.InputSignalLRV != null) && (!double.IsNaN(uut.InputSignalLRV.Value)))
                {
                    UUT.InputSignalLRV = uut.InputSignalLRV;
                }
                if ((uut.InputSignalURV != null) && (!double.IsNaN(uut.InputSignalURV.Value)))
                {
                    UUT.InputSignalURV = uut.InputSignalURV;
                }
                if ((!double.IsNaN(uut.ScaleMultiplier)) && (uut.ScaleMultiplier != 0.0))
                {
                    UUT.ScaleMultiplier = uut.ScaleMultiplier;
                }

                if ((uut.Resolution.HasValue) && (!double.IsNaN(uut.Resolution.Value)) && (uut.Resolution.Value != 0.0))
                {
                    UUT.Resolution = uut.Resolution;
                }
                if (!string.IsNullOrEmpty(uut.Name))
                {
                    if (isVerifyFieldAllowCopy == false || TestProgramViewModel.StationSetting.DUTNameFieldConfig.IsCopy)
                    {
                        UUT.Name = uut.Name;
                    }
                }
                if (!string.IsNullOrEmpty(uut.FactoryNo))
                {
                    if (isVerifyFieldAllowCopy == false || TestProgramViewModel.StationSetting.FactoryNoFieldConfig.IsCopy)
                    {
                        UUT.FactoryNo = uut.FactoryNo;
                    }
                }
                if (!string.IsNullOrEmpty(uut.ManufacturerName))
                {
                    if (isVerifyFieldAllowCopy == false || TestProgramViewModel.StationSetting.ManufacturerFieldConfig.IsCopy)
                    {
                        UUT.ManufacturerName = uut.ManufacturerName;
                    }
                }

                // A grade is accepted only when the source uses VerificationLevel with a grade
                // found in AccuracyGradeCN. A FullSpan source copies its span as it is, even when
                // null. Any other tolerance type leaves the current accuracy unchanged.
                if ((uut.SelectedToleranceType == AccuracyType.VerificationLevel) && (!double.IsNaN(uut.ToleranceLevelSelectedItem))
                    && (AccuracyGradeCN != null) && AccuracyGradeCN.Contains(uut.ToleranceLevelSelectedItem))
                {
                    UUT.SelectedToleranceType = uut.SelectedToleranceType;
                    UUT.ToleranceLevelSelectedItem = uut.ToleranceLevelSelectedItem;
                }
                else if (uut.SelectedToleranceType == AccuracyType.FullSpan)
                {
                    UUT.SelectedToleranceType = uut.SelectedToleranceType;
                    UUT.ToleranceFullSpan = uut.ToleranceFullSpan;
                }

                if (uut.InputSignalUnitObject != null)
                {
                    UUT.InputSignalUnitObject = uut.InputSignalUnitObject;
                }

                if (!string.IsNullOrEmpty(uut.Model))
                {
                    if (isVerifyFieldAllowCopy == false || TestProgramViewModel.StationSetting.DUTModelFieldConfig.IsCopy)
                    {
                        UUT.Model = uut.Model;
                    }
                }

                // Stop pin, business type, unit, dates and interval fields have no IsCopy gate.
                if (uut.Shotpin != null)
                {
                    UUT.Shotpin = uut.Shotpin;
                }
                if (uut.BusinessTypeID != null)
                {
                    UUT.BusinessTypeID = uut.BusinessTypeID;
                }

                if (copyOtherInfo)
                {
                    if (!string.IsNullOrEmpty(uut.ConsignationNo))
                    {
                        if (isVerifyFieldAllowCopy == false || TestProgramViewModel.StationSetting.ConsignationNoFieldConfig.IsCopy)
                        {
                            UUT.ConsignationNo = uut.ConsignationNo;
                        }
                    }
                    if (!string.IsNullOrEmpty(uut.DUTNo))
                    {
                        if (isVerifyFieldAllowCopy == false || TestProgramViewModel.StationSetting.DUTNoFieldConfig.IsCopy)
                        {
                            UUT.DUTNo = uut.DUTNo;
                        }
                    }
                    if (uut.ServiceCondition != ServiceConditionType.Unknown)
                    {
                        if (isVerifyFieldAllowCopy == false || TestProgramViewModel.StationSetting.ServiceConditionFieldConfig.IsCopy)
                        {
                            UUT.ServiceCondition = uut.ServiceCondition;
                        }
                    }
                    if (uut.Customer != null)
                    {
                        if (isVerifyFieldAllowCopy == false || TestProgramViewModel.StationSetting.CustomerFieldConfig.IsCopy)
                        {
                        // Customer object and text are taken together. A non-empty CustomerText
                        // from the source then overrides the text set from the customer's name.
                        UUT.CustomerText = uut.Customer.Name;
                        UUT.Customer = uut.Customer;
                        }
                    }
                    if (!string.IsNullOrEmpty(uut.CustomerText))
                    {
                        if (isVerifyFieldAllowCopy == false || TestProgramViewModel.StationSetting.CustomerFieldConfig.IsCopy)
                        {
                        UUT.CustomerText = uut.CustomerText;
                        }
                    }
                    if (!string.IsNullOrEmpty(uut.SampleNo))
                    {
                        if (isVerifyFieldAllowCopy == false || TestProgramViewModel.StationSetting.SampleNoFieldConfig.IsCopy)
                        {
                            UUT.SampleNo = uut.SampleNo;
                        }
                    }
                    if (!string.IsNullOrEmpty(uut.ReserveNoOne))
                    {
                        if (isVerifyFieldAllowCopy == false || TestProgramViewModel.StationSetting.ReserveNoOneFieldConfig.IsCopy)
                        {
                            UUT.ReserveNoOne = uut.ReserveNoOne;
                        }
                    }
                    if (!string.IsNullOrEmpty(uut.ReserveNoTwo))
                    {
                        if (isVerifyFieldAllowCopy == false || TestProgramViewModel.StationSetting.ReserveNoTwoFieldConfig.IsCopy)
                        {
                            UUT.ReserveNoTwo = uut.ReserveNoTwo;
                        }
                    }

                    if (uut.ManufactureDate != null)
                    {
                        UUT.ManufactureDate = uut.ManufactureDate;
                    }
                    if (uut.ReceiveDate != null)
                    {
                        UUT.ReceiveDate = uut.ReceiveDate;
                    }
                    if (!string.IsNullOrEmpty(uut.CalFee))
                    {
                        if (isVerifyFieldAllowCopy == false || TestProgramViewModel.StationSetting.CalFeeFieldConfig.IsCopy)
                        {
                            UUT.CalFee = uut.CalFee;
                        }
                    }
                    if (!string.IsNullOrEmpty(uut.InstallLocation))
                    {
                        if (isVerifyFieldAllowCopy == false || TestProgramViewModel.StationSetting.DUTInstallLocationFieldConfig.IsCopy)
                        {
                            UUT.InstallLocation = uut.InstallLocation;
                        }
                    }
                    if (!string.IsNullOrEmpty(uut.InstallMode))
                    {
                        if (isVerifyFieldAllowCopy == false || TestProgramViewModel.StationSetting.DUTInstallModeFieldConfig.IsCopy)
                        {
                            UUT.InstallMode = uut.InstallMode;
                        }
                    }
                    if (!string.IsNullOrEmpty(uut.ConnectionType))
                    {
                        if (isVerifyFieldAllowCopy == false || TestProgramViewModel.StationSetting.ConnectionTypeFieldConfig.IsCopy)
                        {
                            UUT.ConnectionType = uut.ConnectionType;
                        }
                    }
                    if (!string.IsNullOrEmpty(uut.OtherInformation))
                    {
                        if (isVerifyFieldAllowCopy == false || TestProgramViewModel.StationSetting.OtherInformationFieldConfig.IsCopy)
                        {
                            UUT.OtherInformation = uut.OtherInformation;
                        }
                    }

                    // IsCycleCal, interval and date type are copied one by one when present, so a
                    // source with only an interval keeps the current date type.
                    if (uut.IsCycleCal.HasValue)
                    {
                        UUT.IsCycleCal = uut.IsCycleCal.Value;
                    }
                    if (uut.CalInterval.HasValue)
                    {
                        UUT.CalInterval = uut.CalInterval;
                    }
                    if (uut.CalIntervalDateType.HasValue)
                    {
                        UUT.CalIntervalDateType = uut.CalIntervalDateType;
                    }
                }
            }
            else
            {
                // Overwrite mode copies numeric and tolerance values even when they are empty or
                // NaN, so a blank source blanks these fields at the station.
                UUT.InputSignalLRV = uut.InputSignalLRV;
                UUT.InputSignalURV = uut.InputSignalURV;
                UUT.ScaleMultiplier = uut.ScaleMultiplier;
                UUT.Resolution = uut.Resolution;
                UUT.SelectedToleranceType = uut.SelectedToleranceType;
                if (uut.SelectedToleranceType == AccuracyType.VerificationLevel)
                {
                    UUT.ToleranceLevelSelectedItem = uut.ToleranceLevelSelectedItem;
                }
                else if (uut.SelectedToleranceType == AccuracyType.FullSpan)
                {
                    UUT.ToleranceFullSpan = uut.ToleranceFullSpan;
                }
                UUT.InputSignalUnitObject = uut.InputSignalUnitObject;
                
                UUT.Shotpin = uut.Shotpin;
                UUT.BusinessTypeID = uut.BusinessTypeID;

                if (uut.BusinessTypeID != null)
                {
                    UUT.BusinessTypeID = uut.BusinessTypeID;
                }
                if (isVerifyFieldAllowCopy == false || TestProgramViewModel.StationSetting.DUTNameFieldConfig.IsCopy)
                {
                    UUT.Name = uut.Name;
                }
                if (isVerifyFieldAllowCopy == false || TestProgramViewModel.StationSetting.FactoryNoFieldConfig.IsCopy)
                {
                    UUT.FactoryNo = uut.FactoryNo;
                }
                if (isVerifyFieldAllowCopy == false || TestProgramViewModel.StationSetting.ManufacturerFieldConfig.IsCopy)
                {
                    UUT.ManufacturerName = uut.ManufacturerName;
                }
                if (isVerifyFieldAllowCopy == false || TestProgramViewModel.StationSetting.DUTModelFieldConfig.IsCopy)
                {
                    UUT.Model = uut.Model;
                }
                
                if (copyOtherInfo)
                {
                    if (isVerifyFieldAllowCopy == false || TestProgramViewModel.StationSetting.ConsignationNoFieldConfig.IsCopy)
                    {
                        UUT.ConsignationNo = uut.ConsignationNo;
                    }
                    if (isVerifyFieldAllowCopy == false || TestProgramViewModel.StationSetting.DUTNoFieldConfig.IsCopy)
                    {
                        UUT.DUTNo = uut.DUTNo;
                    }
                    if (isVerifyFieldAllowCopy == false || TestProgramViewModel.StationSetting.ServiceConditionFieldConfig.IsCopy)
                    {
                        UUT.ServiceCondition = uut.ServiceCondition;
                    }
                    if (isVerifyFieldAllowCopy == false || TestProgramViewModel.StationSetting.CustomerFieldConfig.IsCopy)
                    {
                        UUT.CustomerText = uut.CustomerText;
                        UUT.Customer = uut.Customer;
                    }
                    if (isVerifyFieldAllowCopy == false || TestProgramViewModel.StationSetting.SampleNoFieldConfig.IsCopy)
                    {
                        UUT.SampleNo = uut.SampleNo;
                    }
                    if (isVerifyFieldAllowCopy == false || TestProgramViewModel.StationSetting.ReserveNoOneFieldConfig.IsCopy)
                    {
                        UUT.ReserveNoOne = uut.ReserveNoOne;
                    }
                    if (isVerifyFieldAllowCopy == false || TestProgramViewModel.StationSetting.ReserveNoTwoFieldConfig.IsCopy)
                    {
                        UUT.ReserveNoTwo = uut.ReserveNoTwo;
                    }
                    UUT.ManufactureDate = uut.ManufactureDate;
                    UUT.ReceiveDate = uut.ReceiveDate;
                    if (isVerifyFieldAllowCopy == false || TestProgramViewModel.StationSetting.CalFeeFieldConfig.IsCopy)
                    {
                        UUT.CalFee = uut.CalFee;
                    }
                    if (isVerifyFieldAllowCopy == false || TestProgramViewModel.StationSetting.DUTInstallLocationFieldConfig.IsCopy)
                    {
                        UUT.InstallLocation = uut.InstallLocation;
                    }
                    if (isVerifyFieldAllowCopy == false || TestProgramViewModel.StationSetting.DUTInstallModeFieldConfig.IsCopy)
                    {
                        UUT.InstallMode = uut.InstallMode;
                    }
                    if (isVerifyFieldAllowCopy == false || TestProgramViewModel.StationSetting.ConnectionTypeFieldConfig.IsCopy)
                    {
                        UUT.ConnectionType = uut.ConnectionType;
                    }
                    if (isVerifyFieldAllowCopy == false || TestProgramViewModel.StationSetting.OtherInformationFieldConfig.IsCopy)
                    {
                        UUT.OtherInformation = uut.OtherInformation;
                    }

                    UUT.IsCycleCal = uut.IsCycleCal;
                    UUT.CalInterval = uut.CalInterval;
                    UUT.CalIntervalDateType = uut.CalIntervalDateType;
                }
            }
            // Model generation runs after all copies, so it uses the merged range and unit and
            // overrides any model copied above.
            if (TestProgramViewModel.IsGen2Recognizer && isAutoGenerateModel)
            {
                AutoGenerateModel();
            }

            // Extended fields are copied in every mode, null included.
            UUT.ExtendFieldsString = uut.ExtendFieldsString;

            this.RaiseUUTChanged();
        }

        /// <summary>
        /// Builds the model text from the range. Example: LRV 0, URV 1.6 and unit "MPa" give
        /// "(0~1.6)MPa", with numbers formatted in the current culture. If either bound is missing
        /// or NaN, or the unit text is empty, the model is left unchanged.
        /// </summary>
        protected void AutoGenerateModel()
        {
            if (UUT.InputSignalLRV.HasValue && !double.IsNaN(UUT.InputSignalLRV.Value) && UUT.InputSignalURV.HasValue && !double.IsNaN(UUT.InputSignalURV.Value) && !string.IsNullOrEmpty(UUT.InputSignalUnit))
            {
                UUT.Model = $"({UUT.InputSignalLRV.Value}~{UUT.InputSignalURV.Value}){UUT.InputSignalUnit}";
            }
        }

        /// <summary>
        /// Only the range string, resolution and full-span tolerance count as feature changes. A
        /// changed name or order field alone does not trigger a profile rebuild in CopyUUTInfo.
        /// </summary>
        protected virtual bool IsUUTFeatureChanged(PressureTestProgramStationViewModel station, UUT newUUT)
        {
			return (station.UUT.RangeString != newUUT.RangeString 
				|| station.UUT.Resolution != newUUT.Resolution
				|| station.UUT.ToleranceFullSpan != newUUT.ToleranceFullSpan);
        }

        private void ManageDictionary(DictionaryCategory category)
        {
            TestProgramViewModel.ManageDictionary(category);
        }

        /// <summary>
        /// Matches the UUT's CustomerText against the given customers by name. Without a match, a
        /// new unsaved Customer with that name is attached; an empty text leaves Customer as it
        /// was. The name list is rebuilt on every call and is empty when customers is null. With no
        /// customers the UUT is not touched.
        /// </summary>
        public void SetCustomerNameList(ObservableCollection<Customer> customers)
        {
            if (this.UUT != null && customers?.Count > 0)
            {
                Customer selected = customers?.FirstOrDefault(t => t.Name == UUT.CustomerText);
                if (selected != null)
                {
                    this.UUT.Customer = selected;
                }
                else
                {
                    if (!string.IsNullOrEmpty(UUT.CustomerText))
                    {
                        this.UUT.Customer = new Customer() { Name = UUT.CustomerText };
                    }
                }
            }
            CustomerNameList = new ObservableCollection<string>(customers != null ? customers.Select(t => t.Name) : Enumerable.Empty<string>());
        }
        /// <summary>
        /// Raises a change notification for the UUT property after fields were written on the
        /// existing object.
        /// </summary>
        public void RaiseUUTChanged()
        {
            RaisePropertyChanged("UUT");
        }
        #endregion

        public void AutoAdjustmentByCalData()
        {
            TestProgramViewModel.AutoAdjustmentByCalData(this.UUTPanel);
        }

        /// <summary>
        /// The close request is raised before the parent switches into adjustment mode, and only
        /// this station's panel is passed.
        /// </summary>
        private void EnterAdjustmentMode() 
        {
            RaiseCloseRequest(false);
            TestProgramViewModel.EnterAdjustmentModeForSelectedUUT(new ObservableCollection<UUTTestPanelViewModelBase>() { this.UUTPanel });
        }

        /// <summary>
        /// Toggles this station's vertical-layout flag and updates the parent's flag only when the
        /// stations agree: all on sets it true, all off sets it false, and a mix leaves it
        /// unchanged. Example: stations on, on, off keep the parent's previous value.
        /// </summary>
        private void EditIsShowCalDataViewInVerticalLayoutStatus()
        {
            IsShowCalDataViewInVerticalLayout = !IsShowCalDataViewInVerticalLayout;
            if (TestProgramViewModel.TestProgramStations.All(t => t.IsShowCalDataViewInVerticalLayout))
            {
                TestProgramViewModel.IsVerticalLayoutStationShowCalDataView = true;
            }
            else if (TestProgramViewModel.TestProgramStations.All(t => !t.IsShowCalDataViewInVerticalLayout))
            {
                TestProgramViewModel.IsVerticalLayoutStationShowCalDataView = false;
            }
        }

        /// <summary>
        /// Keeps the record-state banner only while both captured numbers are non-empty and still
        /// equal the UUT's consignation and sample numbers. Example: with captured order "A" and
        /// sample "7", editing the sample to "8" hides the banner. The parent then rechecks
        /// uniqueness across stations.
        /// </summary>
        private void OnUUTConsignationInfoChanged()
        {
            if (!string.IsNullOrEmpty(UUTOrderNumber) 
                && this.UUT.ConsignationNo == UUTOrderNumber 
                && !string.IsNullOrEmpty(UUTNumber)
                && this.UUT.SampleNo == UUTNumber)
            {
                IsShowRecordState = true;
            }
            else
            {
                IsShowRecordState = false;
            }
            TestProgramViewModel.RealTimeCheckStationUUTUnique();
        }

        /// <summary>
        /// Unlinks the station from the stored UUT by clearing both the mode and the UUTID.
        /// </summary>
        private void DisconnectAssociationMode()
        {
            DUTAssociationMode = false;
            if (UUT != null) UUT.UUTID = string.Empty;
        }

        /// <summary>
        /// Decides whether the UUT was already handled. It checks the plug-in's
        /// certificate-generated extended field first, then the station's uniqueness fields against
        /// the past month's data. A hit sets hasError, shows the banner with the current
        /// consignation and sample numbers and, with voice on, speaks the state. No hit hides the
        /// banner. With DUT extended fields disabled, both checks are skipped and the banner is
        /// hidden.
        /// </summary>
        public void ProcessUUTRecordState(bool isVoiceBroadcast, out bool hasError)
        {
            hasError = false;
            if (!UserPluginProfile.EnabledDutExtendFields)
            {
                HideUUTRecordState();
                return;
            }

            bool isAlreadyCertificate = false;
            if (UserPluginProfile.EnabledSerachUserUUT && UUT != null && !string.IsNullOrEmpty(UUT.ExtendFieldsString))
            {
                DutExtendFieldInfo dutExtendField = DutExtendFieldInfo.IsCertGenerated;
                DutExtendFieldResponseMsg response = UserPluginHelper.GetDutExtendFieldValues(new List<UUT> { UUT }, new List<DutExtendFieldInfo> { dutExtendField });
                Dictionary<DutExtendFieldInfo, object> dutExtendFieldValues;
                if (response?.DutExtendFieldValues?.TryGetValue(UUT, out dutExtendFieldValues) == true)
                {
                    // The certificate flag counts only when its value's text is exactly "1".
                    isAlreadyCertificate = dutExtendFieldValues[dutExtendField]?.ToString() == "1";
                    if (isAlreadyCertificate)
                    {
                        UUTCalibrationState = LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_STATION_UUT_CERT_GENERATED");
                        if (isVoiceBroadcast)
                            ACalSpeechHelper.Instance.StartInstantSpeak(String.Format(LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_STATION_DUT_CERT_GENERATED"), StationVoiceBroadcastName), true, 80);
                    }
                }
            }
            if (!isAlreadyCertificate)
            {
                // The setting is a comma-separated list of number-setting names, and an empty
                // value or "/" turns the check off. Names must match exactly because nothing is
                // trimmed: "A, B" matches "A" and " B".
                if (!string.IsNullOrEmpty(TestProgramViewModel.StationSetting.UUTUniquenessCheckSelectNO)
                    && TestProgramViewModel.StationSetting.UUTUniquenessCheckSelectNO != "/")
                {
                    string[] validateNames = TestProgramViewModel.StationSetting.UUTUniquenessCheckSelectNO.Split(',');
                    if (validateNames?.Length > 0)
                    {
                        Dictionary<NumberSetting, string> validateFields = new Dictionary<NumberSetting, string>();
                        if (validateNames.Contains(GlobalParam.Instance.FactoryNoSetting.Name))
                        {
                            validateFields.Add(GlobalParam.Instance.FactoryNoSetting, UUT.FactoryNo);
                        }
                        if (validateNames.Contains(GlobalParam.Instance.ConsignationNoSetting.Name))
                        {
                            validateFields.Add(GlobalParam.Instance.ConsignationNoSetting, UUT.ConsignationNo);
                        }
                        if (validateNames.Contains(GlobalParam.Instance.SampleNoSetting.Name))
                        {
                            validateFields.Add(GlobalParam.Instance.SampleNoSetting, UUT.SampleNo);
                        }
                        if (validateNames.Contains(GlobalParam.Instance.DUTNoSetting.Name))
                        {
                            validateFields.Add(GlobalParam.Instance.DUTNoSetting, UUT.DUTNo);
                        }
                        if (validateNames.Contains(GlobalParam.Instance.ReserveNoOneSetting.Name))
                        {
                            validateFields.Add(GlobalParam.Instance.ReserveNoOneSetting, UUT.ReserveNoOne);
                        }
                        if (validateNames.Contains(GlobalParam.Instance.ReserveNoTwoSetting.Name))
                        {
                            validateFields.Add(GlobalParam.Instance.ReserveNoTwoSetting, UUT.ReserveNoTwo);
                        }
                        if (validateFields.Count > 0)
                        {
                            // Any past-month record matching the listed fields counts as a hit.
                            // The last one in the result decides between the uploaded and
                            // not-uploaded messages.
                            ObservableCollection<CalibrationData> dataViews = CalibrationDataDAO.GetPastMonthViewDataByCondition(validateFields);
                            if (dataViews != null && dataViews.Count > 0)
                            {
                                isAlreadyCertificate = true;
                                if (dataViews.LastOrDefault().UploadStatus == true)
                                {
                                    UUTCalibrationState = LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_STATION_UUT_CALIBRATED_AND_UPLOAD");
                                    if (isVoiceBroadcast)
                                        ACalSpeechHelper.Instance.StartInstantSpeak(String.Format(LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_STATION_DUT_CALIBRATIONED_AND_UPLOAD"), StationVoiceBroadcastName), true, 80);
                                }
                                else
                                {
                                    UUTCalibrationState = LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_STATION_UUT_CALIBRATED_NOT_UPLOAD");
                                    if (isVoiceBroadcast)
                                        ACalSpeechHelper.Instance.StartInstantSpeak(String.Format(LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_STATION_DUT_CALIBRATIONED_NOT_UPLOAD"), StationVoiceBroadcastName), true, 80);
                                }
                            }
                        }
                    }
                }
            }
            
            if (isAlreadyCertificate)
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
        /// Reads the business-type extended field for a plug-in UUT and writes the matching
        /// BusinessTypeID onto that UUT before it is applied. This requires extended fields and
        /// user UUT search to be enabled, the UUT to have extended fields, and business type not to
        /// be configured globally.
        /// </summary>
        public void GetUserPluginDutExtendFields(UUT uut)
        {
            if (!UserPluginProfile.EnabledDutExtendFields) return;

            if (UserPluginProfile.EnabledSerachUserUUT && uut != null && !string.IsNullOrEmpty(uut.ExtendFieldsString))
            {
                DutExtendFieldInfo dutExtendField = DutExtendFieldInfo.BusinessType;
                DutExtendFieldResponseMsg response = UserPluginHelper.GetDutExtendFieldValues(new List<UUT> { uut }, new List<DutExtendFieldInfo> { dutExtendField });
                Dictionary<DutExtendFieldInfo, object> dutExtendFieldValues;
                if (response?.DutExtendFieldValues?.TryGetValue(uut, out dutExtendFieldValues) == true)
                {
                    if (!TestProgramViewModel.StationSetting.GlobalConfigBusinessType)
                    {
                        string bizType = dutExtendFieldValues[dutExtendField]?.ToString();
                        if (!string.IsNullOrEmpty(bizType))
                        {
                            BusinessType businessType = BusinessType.Unknow;
                            // Three fixed text values map to Verification, Calibration and Test.
                            // Any other text leaves the UUT's business type unchanged.
                            switch (bizType)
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
        /// Clearing the captured numbers keeps OnUUTConsignationInfoChanged from showing the banner
        /// again until ProcessUUTRecordState captures new ones.
        /// </summary>
        public void HideUUTRecordState()
        {
            IsShowRecordState = false;
            UUTOrderNumber = string.Empty;
            UUTNumber = string.Empty;
            UUTCalibrationState = string.Empty;
        }

        /// <summary>
        /// In calibration mode with station-level adjust type, the user's choice is kept unless
        /// neither option is set, in which case it falls back to as-found. In every other case the
        /// panel is forced to as-found only.
        /// </summary>
        public void UpdateAdjustType()
        {
            if (UUTPanel == null) return;

            if (TestProgramViewModel.IsCalibrationMode && TestProgramViewModel.StationSetting.EnableSettingAdjustTypeAtStation)
            {
                if (UUTPanel.IsAsFoundSaveOption || UUTPanel.IsAsLeftSaveOption)
                {
                    
                }
                else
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

        /// <summary>
        /// Copies TDAP device data only when the source is a TDAP device, and never clears the
        /// flag.
        /// </summary>
        public void UpdateTDAPInfo(UUTBaseInfo uut)
        {
            if (uut != null && UUTPanel != null && UUTPanel.UUTInfo != null && uut.IsTDAPDevice)
            {
                UUTPanel.UUTInfo.IsTDAPDevice = UUTPanel.IsTDAPDevice = true;
                UUTPanel.UUTInfo.DeviceAddress = uut.DeviceAddress;
                UUTPanel.UUTInfo.TdapDCInfo = uut.TdapDCInfo;
            }
        }

        #region DutInfo Replace Field Management

        public IDelegateCommand ReplaceDutInfoFieldCommand { get; private set; }
        public IDelegateCommand ReplaceAllDutInfoFieldCommand { get; private set; }
        public IDelegateCommand OnDutInfoReplaceFieldChangedCommand { get; private set; }

        /// <summary>
        /// Column title for the replace values. Recognition sets the recognition-value text and
        /// ApplyQueryDutInfo sets the query-value text.
        /// </summary>
        private string _DutInfoReplaceSourceValueTitle = LanguageHelper.Instance.GetString("LANG_AUTOMATICCOLLECTION_RECOGNITIONVALUE");
        public string DutInfoReplaceSourceValueTitle
        {
            get { return _DutInfoReplaceSourceValueTitle; }
            set { SetPropertyValue(ref _DutInfoReplaceSourceValueTitle, value, () => DutInfoReplaceSourceValueTitle); }
        }

        /// <summary>
        /// One replace state per UUT field, each holding IsDifferent and the source DisplayValue
        /// for the view. The twenty states are gathered by DutInfoFieldReplaceInfos, which every
        /// bulk operation walks.
        /// </summary>
        private DutInfoFieldReplaceInfo _RangeReplaceState = new DutInfoFieldReplaceInfo(DutInfoReplaceField.Range);
        public DutInfoFieldReplaceInfo RangeReplaceState
        {
            get { return _RangeReplaceState; }
            set { SetPropertyValue(ref _RangeReplaceState, value, () => RangeReplaceState); }
        }

        private DutInfoFieldReplaceInfo _StopPinReplaceState = new DutInfoFieldReplaceInfo(DutInfoReplaceField.StopPin);
        public DutInfoFieldReplaceInfo StopPinReplaceState
        {
            get { return _StopPinReplaceState; }
            set { SetPropertyValue(ref _StopPinReplaceState, value, () => StopPinReplaceState); }
        }

        private DutInfoFieldReplaceInfo _AccuracyReplaceState = new DutInfoFieldReplaceInfo(DutInfoReplaceField.Accuracy);
        public DutInfoFieldReplaceInfo AccuracyReplaceState
        {
            get { return _AccuracyReplaceState; }
            set { SetPropertyValue(ref _AccuracyReplaceState, value, () => AccuracyReplaceState); }
        }

        private DutInfoFieldReplaceInfo _ResolutionReplaceState = new DutInfoFieldReplaceInfo(DutInfoReplaceField.Resolution);
        public DutInfoFieldReplaceInfo ResolutionReplaceState
        {
            get { return _ResolutionReplaceState; }
            set { SetPropertyValue(ref _ResolutionReplaceState, value, () => ResolutionReplaceState); }
        }

        private DutInfoFieldReplaceInfo _ConsignationNoReplaceState = new DutInfoFieldReplaceInfo(DutInfoReplaceField.ConsignationNo);
        public DutInfoFieldReplaceInfo ConsignationNoReplaceState
        {
            get { return _ConsignationNoReplaceState; }
            set { SetPropertyValue(ref _ConsignationNoReplaceState, value, () => ConsignationNoReplaceState); }
        }

        private DutInfoFieldReplaceInfo _SampleNoReplaceState = new DutInfoFieldReplaceInfo(DutInfoReplaceField.SampleNo);
        public DutInfoFieldReplaceInfo SampleNoReplaceState
        {
            get { return _SampleNoReplaceState; }
            set { SetPropertyValue(ref _SampleNoReplaceState, value, () => SampleNoReplaceState); }
        }

        private DutInfoFieldReplaceInfo _DUTNoReplaceState = new DutInfoFieldReplaceInfo(DutInfoReplaceField.DUTNo);
        public DutInfoFieldReplaceInfo DUTNoReplaceState
        {
            get { return _DUTNoReplaceState; }
            set { SetPropertyValue(ref _DUTNoReplaceState, value, () => DUTNoReplaceState); }
        }

        private DutInfoFieldReplaceInfo _CustomerReplaceState = new DutInfoFieldReplaceInfo(DutInfoReplaceField.Customer);
        public DutInfoFieldReplaceInfo CustomerReplaceState
        {
            get { return _CustomerReplaceState; }
            set { SetPropertyValue(ref _CustomerReplaceState, value, () => CustomerReplaceState); }
        }

        private DutInfoFieldReplaceInfo _UUTNameReplaceState = new DutInfoFieldReplaceInfo(DutInfoReplaceField.UUTName);
        public DutInfoFieldReplaceInfo UUTNameReplaceState
        {
            get { return _UUTNameReplaceState; }
            set { SetPropertyValue(ref _UUTNameReplaceState, value, () => UUTNameReplaceState); }
        }

        private DutInfoFieldReplaceInfo _ManufacturerReplaceState = new DutInfoFieldReplaceInfo(DutInfoReplaceField.Manufacturer);
        public DutInfoFieldReplaceInfo ManufacturerReplaceState
        {
            get { return _ManufacturerReplaceState; }
            set { SetPropertyValue(ref _ManufacturerReplaceState, value, () => ManufacturerReplaceState); }
        }

        private DutInfoFieldReplaceInfo _FactoryNoReplaceState = new DutInfoFieldReplaceInfo(DutInfoReplaceField.FactoryNo);
        public DutInfoFieldReplaceInfo FactoryNoReplaceState
        {
            get { return _FactoryNoReplaceState; }
            set { SetPropertyValue(ref _FactoryNoReplaceState, value, () => FactoryNoReplaceState); }
        }

        private DutInfoFieldReplaceInfo _DUTModelReplaceState = new DutInfoFieldReplaceInfo(DutInfoReplaceField.DUTModel);
        public DutInfoFieldReplaceInfo DUTModelReplaceState
        {
            get { return _DUTModelReplaceState; }
            set { SetPropertyValue(ref _DUTModelReplaceState, value, () => DUTModelReplaceState); }
        }

        private DutInfoFieldReplaceInfo _ReserveNoOneReplaceState = new DutInfoFieldReplaceInfo(DutInfoReplaceField.ReserveNoOne);
        public DutInfoFieldReplaceInfo ReserveNoOneReplaceState
        {
            get { return _ReserveNoOneReplaceState; }
            set { SetPropertyValue(ref _ReserveNoOneReplaceState, value, () => ReserveNoOneReplaceState); }
        }

        private DutInfoFieldReplaceInfo _ReserveNoTwoReplaceState = new DutInfoFieldReplaceInfo(DutInfoReplaceField.ReserveNoTwo);
        public DutInfoFieldReplaceInfo ReserveNoTwoReplaceState
        {
            get { return _ReserveNoTwoReplaceState; }
            set { SetPropertyValue(ref _ReserveNoTwoReplaceState, value, () => ReserveNoTwoReplaceState); }
        }

        private DutInfoFieldReplaceInfo _ServiceConditionReplaceState = new DutInfoFieldReplaceInfo(DutInfoReplaceField.ServiceCondition);
        public DutInfoFieldReplaceInfo ServiceConditionReplaceState
        {
            get { return _ServiceConditionReplaceState; }
            set { SetPropertyValue(ref _ServiceConditionReplaceState, value, () => ServiceConditionReplaceState); }
        }

        private DutInfoFieldReplaceInfo _CalFeeReplaceState = new DutInfoFieldReplaceInfo(DutInfoReplaceField.CalFee);
        public DutInfoFieldReplaceInfo CalFeeReplaceState
        {
            get { return _CalFeeReplaceState; }
            set { SetPropertyValue(ref _CalFeeReplaceState, value, () => CalFeeReplaceState); }
        }

        private DutInfoFieldReplaceInfo _DUTInstallLocationReplaceState = new DutInfoFieldReplaceInfo(DutInfoReplaceField.DUTInstallLocation);
        public DutInfoFieldReplaceInfo DUTInstallLocationReplaceState
        {
            get { return _DUTInstallLocationReplaceState; }
            set { SetPropertyValue(ref _DUTInstallLocationReplaceState, value, () => DUTInstallLocationReplaceState); }
        }

        private DutInfoFieldReplaceInfo _DUTInstallModeReplaceState = new DutInfoFieldReplaceInfo(DutInfoReplaceField.DUTInstallMode);
        public DutInfoFieldReplaceInfo DUTInstallModeReplaceState
        {
            get { return _DUTInstallModeReplaceState; }
            set { SetPropertyValue(ref _DUTInstallModeReplaceState, value, () => DUTInstallModeReplaceState); }
        }

        private DutInfoFieldReplaceInfo _ConnectionTypeReplaceState = new DutInfoFieldReplaceInfo(DutInfoReplaceField.ConnectionType);
        public DutInfoFieldReplaceInfo ConnectionTypeReplaceState
        {
            get { return _ConnectionTypeReplaceState; }
            set { SetPropertyValue(ref _ConnectionTypeReplaceState, value, () => ConnectionTypeReplaceState); }
        }

        private DutInfoFieldReplaceInfo _OtherInformationReplaceState = new DutInfoFieldReplaceInfo(DutInfoReplaceField.OtherInformation);
        public DutInfoFieldReplaceInfo OtherInformationReplaceState
        {
            get { return _OtherInformationReplaceState; }
            set { SetPropertyValue(ref _OtherInformationReplaceState, value, () => OtherInformationReplaceState); }
        }

        /// <summary>
        /// Source for display values and manual replaces. After recognition it is a clone of the
        /// recognized UUT; after a query it is the queried UUT object itself. It is null from the
        /// start of a new recognition until its result arrives.
        /// </summary>
        private UUT _DutInfoReplaceSourceUUT;

        /// <summary>
        /// Applies the recognizer settings to each RecognizerDutInfoField value in turn and returns
        /// the fields that must be emptied after the merge. Markers are reset first, and a null
        /// result returns an empty list.
        /// </summary>
        private List<RecognizerDutInfoField> ApplyRecognizerDutInfoField(UUT recognizedUUT)
        {
            List<RecognizerDutInfoField> appliedFields = new List<RecognizerDutInfoField>();
            ClearDutInfoFieldReplaceInfos();
            if (recognizedUUT == null)
            {
                return appliedFields;
            }

            foreach (RecognizerDutInfoField field in Enum.GetValues(typeof(RecognizerDutInfoField)))
            {
                if (ApplyRecognizerDutInfoField(recognizedUUT, field))
                {
                    appliedFields.Add(field);
                }
            }

            return appliedFields;
        }

        /// <summary>
        /// Decides the fate of one recognized field. Without a setting, the value passes through
        /// unchanged. A non-participating field, or one with no result and an action other than
        /// ClearField, gets the current value copied in so the merge keeps it. A differing result
        /// under the Replace action is marked for the user and also kept. Only the no-result
        /// ClearField case returns true.
        /// </summary>
        private bool ApplyRecognizerDutInfoField(UUT recognizedUUT, RecognizerDutInfoField field)
        {
            RecognizerDutInfoFieldSetting config = RecognizerDutInfoFieldConfigHelper.GetRecognizerDutInfoFieldConfig(GlobalParam.Instance.RecognizerDutInfoFieldConfigs, field);
            if (config == null)
            {
                return false;
            }

            bool hasRecognizeResult = HasRecognizerDutInfoFieldResult(recognizedUUT, field);
            if (!config.IsParticipateRecognize)
            {
                KeepCurrentRecognizerDutInfoField(recognizedUUT, field);
                return false;
            }
            if (!hasRecognizeResult)
            {
                if (config.NoResultAction == FieldNoResultAction.ClearField)
                {
                    return true;
                }

                KeepCurrentRecognizerDutInfoField(recognizedUUT, field);
                return false;
            }

            // Example: current FactoryNo "A1" and recognized "B2" under the Replace action.
            // FactoryNo is marked different with display value "B2", and the UUT keeps "A1" until
            // the user replaces it. Under any other action, "B2" flows into the merge.
            if (IsRecognizerDutInfoFieldDifferent(recognizedUUT, field))
            {
                if (config.DifferentResultAction == FieldDifferentResultAction.Replace)
                {
                    MarkDutInfoFieldDifferent(field, true);
                    KeepCurrentRecognizerDutInfoField(recognizedUUT, field);
                }
            }

            return false;
        }

        /// <summary>
        /// Range needs both bounds present and not NaN, but no unit. Accuracy needs either a full
        /// span or a grade. Unmapped fields never count as results.
        /// </summary>
        private bool HasRecognizerDutInfoFieldResult(UUT recognizedUUT, RecognizerDutInfoField field)
        {
            switch (field)
            {
                case RecognizerDutInfoField.Range:
                    return recognizedUUT.InputSignalLRV.HasValue && !double.IsNaN(recognizedUUT.InputSignalLRV.Value)
                        && recognizedUUT.InputSignalURV.HasValue && !double.IsNaN(recognizedUUT.InputSignalURV.Value);
                case RecognizerDutInfoField.Manufacturer:
                    return !string.IsNullOrEmpty(recognizedUUT.ManufacturerName);
                case RecognizerDutInfoField.UUTName:
                    return !string.IsNullOrEmpty(recognizedUUT.Name);
                case RecognizerDutInfoField.FactoryNo:
                    return !string.IsNullOrEmpty(recognizedUUT.FactoryNo);
                case RecognizerDutInfoField.Accuracy:
                    return (recognizedUUT.ToleranceFullSpan.HasValue && !double.IsNaN(recognizedUUT.ToleranceFullSpan.Value)) || !double.IsNaN(recognizedUUT.ToleranceLevelSelectedItem);
                case RecognizerDutInfoField.Resolution:
                    return recognizedUUT.Resolution.HasValue && !double.IsNaN(recognizedUUT.Resolution.Value);
                default:
                    return false;
            }
        }

        /// <summary>
        /// A field counts as different only when both sides have a value and the values differ. An
        /// empty current or recognized value never marks a field.
        /// </summary>
        private bool IsRecognizerDutInfoFieldDifferent(UUT recognizedUUT, RecognizerDutInfoField field)
        {
            if (UUT == null)
            {
                return false;
            }

            switch (field)
            {
                case RecognizerDutInfoField.Range:
                    return (UUT.InputSignalLRV.HasValue && recognizedUUT.InputSignalLRV.HasValue && UUT.InputSignalLRV.Value != recognizedUUT.InputSignalLRV.Value)
                        || (UUT.InputSignalURV.HasValue && recognizedUUT.InputSignalURV.HasValue && UUT.InputSignalURV.Value != recognizedUUT.InputSignalURV.Value)
                        || (UUT.InputSignalUnitObject != null && recognizedUUT.InputSignalUnitObject != null && UUT.InputSignalUnitObject.Name != recognizedUUT.InputSignalUnitObject.Name);
                case RecognizerDutInfoField.Manufacturer:
                    return !string.IsNullOrEmpty(UUT.ManufacturerName) && !string.IsNullOrEmpty(recognizedUUT.ManufacturerName)
                        && UUT.ManufacturerName != recognizedUUT.ManufacturerName;
                case RecognizerDutInfoField.UUTName:
                    return !string.IsNullOrEmpty(UUT.Name) && !string.IsNullOrEmpty(recognizedUUT.Name) && UUT.Name != recognizedUUT.Name;
                case RecognizerDutInfoField.FactoryNo:
                    return !string.IsNullOrEmpty(UUT.FactoryNo) && !string.IsNullOrEmpty(recognizedUUT.FactoryNo) && UUT.FactoryNo != recognizedUUT.FactoryNo;
                case RecognizerDutInfoField.Accuracy:
                    return IsAccuracyDifferent(UUT, recognizedUUT);
                case RecognizerDutInfoField.Resolution:
                    return UUT.Resolution.HasValue && recognizedUUT.Resolution.HasValue && UUT.Resolution.Value != recognizedUUT.Resolution.Value;
            }

            return false;
        }

        /// <summary>
        /// Writes the station's current values into the recognized UUT, so the later merge writes
        /// back what was already there. Range also carries the no-multiplier values and the unit,
        /// and resolution carries its no-multiplier value.
        /// </summary>
        private void KeepCurrentRecognizerDutInfoField(UUT recognizedUUT, RecognizerDutInfoField field)
        {
            if (UUT == null)
            {
                return;
            }

            switch (field)
            {
                case RecognizerDutInfoField.Range:
                    recognizedUUT.InputSignalLRV = UUT.InputSignalLRV;
                    recognizedUUT.InputSignalLRVNoMultiplier = UUT.InputSignalLRVNoMultiplier;
                    recognizedUUT.InputSignalURV = UUT.InputSignalURV;
                    recognizedUUT.InputSignalURVNoMultiplier = UUT.InputSignalURVNoMultiplier;
                    recognizedUUT.InputSignalUnitObject = UUT.InputSignalUnitObject;
                    break;
                case RecognizerDutInfoField.Manufacturer:
                    recognizedUUT.ManufacturerName = UUT.ManufacturerName;
                    break;
                case RecognizerDutInfoField.UUTName:
                    recognizedUUT.Name = UUT.Name;
                    break;
                case RecognizerDutInfoField.FactoryNo:
                    recognizedUUT.FactoryNo = UUT.FactoryNo;
                    break;
                case RecognizerDutInfoField.Accuracy:
                    recognizedUUT.SelectedToleranceType = UUT.SelectedToleranceType;
                    recognizedUUT.ToleranceFullSpan = UUT.ToleranceFullSpan;
                    recognizedUUT.ToleranceLevelSelectedItem = UUT.ToleranceLevelSelectedItem;
                    break;
                case RecognizerDutInfoField.Resolution:
                    recognizedUUT.Resolution = UUT.Resolution;
                    recognizedUUT.UUTResolutionNoMultiplier = UUT.UUTResolutionNoMultiplier;
                    break;
            }
        }

        /// <summary>
        /// Empties the listed fields after the merge. Clearing accuracy leaves the tolerance type
        /// and grade in place, and clearing range also empties the unit text.
        /// </summary>
        private void ClearRecognizerDutInfoFields(IEnumerable<RecognizerDutInfoField> fields)
        {
            if (fields == null || UUT == null)
            {
                return;
            }

            foreach (RecognizerDutInfoField field in fields)
            {
                switch (field)
                {
                    case RecognizerDutInfoField.Range:
                        UUT.InputSignalLRV = null;
                        UUT.InputSignalLRVNoMultiplier = null;
                        UUT.InputSignalURV = null;
                        UUT.InputSignalURVNoMultiplier = null;
                        UUT.InputSignalUnit = string.Empty;
                        break;
                    case RecognizerDutInfoField.Manufacturer:
                        UUT.ManufacturerName = string.Empty;
                        break;
                    case RecognizerDutInfoField.UUTName:
                        UUT.Name = string.Empty;
                        break;
                    case RecognizerDutInfoField.FactoryNo:
                        UUT.FactoryNo = string.Empty;
                        break;
                    case RecognizerDutInfoField.Accuracy:
                        UUT.ToleranceFullSpan = null;
                        UUT.ToleranceReading = null;
                        UUT.ToleranceCustomData = null;
                        break;
                    case RecognizerDutInfoField.Resolution:
                        UUT.Resolution = null;
                        UUT.UUTResolutionNoMultiplier = null;
                        break;
                }
            }
        }

        /// <summary>
        /// Applies a search or query result through the query-field settings. UUTID, model ID,
        /// template flags and sub-type come over only when the result has a UUTID. Association mode
        /// is entered only for such results when isAssociation is true, and is left when the result
        /// has none. Hidden fields follow unconditionally. The profile is rebuilt only through
        /// commands that ReplaceDutInfoField executes.
        /// </summary>
        public void ApplyQueryDutInfo(UUT queryUUT, IEnumerable<QueryFieldSetting> queryFieldSettings, bool isAssociation)
        {
            if (queryUUT == null)
            {
                return;
            }

            ClearDutInfoFieldReplaceInfos();
            SetDutInfoReplaceSourceValueTitle("LANG_MODULES_TESTSOLUTION_QUERYVALUE");
            _DutInfoReplaceSourceUUT = queryUUT;
            if (!string.IsNullOrEmpty(queryUUT.UUTID))
            {
                UUT.UUTID = queryUUT.UUTID;
                UUT.ModelID = queryUUT.ModelID;
                UUT.IsTemplate = queryUUT.IsTemplate;
                UUT.IsDutModel = queryUUT.IsDutModel;
                UUT.UUTSubType = queryUUT.UUTSubType;
                if (isAssociation) DUTAssociationMode = true;
            }
            else
            {
                DUTAssociationMode = false;
            }
            foreach (QueryFieldSetting config in queryFieldSettings ?? new List<QueryFieldSetting>())
            {
                ApplyQueryDutInfoFieldConfig(queryUUT, config);
            }
            ReplaceHiddenFields(queryUUT);
            UpdateUUTPanelUUTInfo();
            RaisePropertyChanged(() => UUT);
        }

        /// <summary>
        /// After a failed query, empties the fields of participating settings whose no-result
        /// action is ClearField. All other fields keep their values.
        /// </summary>
        public void ApplyQueryDutInfoNoResult(IEnumerable<QueryFieldSetting> queryFieldSettings)
        {
            ClearDutInfoFieldReplaceInfos();
            foreach (QueryFieldSetting config in queryFieldSettings ?? new List<QueryFieldSetting>())
            {
                if (config == null || !config.IsParticipateQuery || config.NoQueryResultAction != FieldNoResultAction.ClearField)
                {
                    continue;
                }

                foreach (DutInfoReplaceField field in GetDutInfoReplaceFields(config.FieldItem))
                {
                    ClearDutInfoField(field);
                }
            }

            UpdateUUTPanelUUTInfo();
            RaisePropertyChanged(() => UUT);
        }

        /// <summary>
        /// Per field: with no result, the field is cleared for ClearField and left alone otherwise.
        /// With a result, it is replaced directly when the current value is empty, equals the
        /// result, or the action is not Replace. Only a differing current value under Replace is
        /// marked instead. Example: SampleNo "S1" against "S2" under Replace stays "S1" and shows
        /// "S2", while an empty SampleNo takes "S2" at once.
        /// </summary>
        private void ApplyQueryDutInfoFieldConfig(UUT queryUUT, QueryFieldSetting config)
        {
            if (config == null || !config.IsParticipateQuery)
            {
                return;
            }

            foreach (DutInfoReplaceField field in GetDutInfoReplaceFields(config.FieldItem))
            {
                if (!HasDutInfoFieldResult(queryUUT, field))
                {
                    if (config.NoQueryResultAction == FieldNoResultAction.ClearField)
                    {
                        ClearDutInfoField(field);
                    }

                    continue;
                }

                if (IsCurrentUUTFieldNull(field) || !IsDutInfoFieldDifferent(queryUUT, field) || config.DifferentQueryResultAction != FieldDifferentResultAction.Replace)
                {
                    ReplaceDutInfoField(queryUUT, field);
                    continue;
                }

                MarkDutInfoFieldDifferent(field, true);
            }
        }

        /// <summary>
        /// One setting can cover several fields: RangeAccuracyStopPin expands to range, stop pin,
        /// accuracy and resolution. Unlisted items cover none.
        /// </summary>
        private IEnumerable<DutInfoReplaceField> GetDutInfoReplaceFields(QueryFieldItem field)
        {
            switch (field)
            {
                case QueryFieldItem.RangeAccuracyStopPin:
                    return new List<DutInfoReplaceField> { DutInfoReplaceField.Range, DutInfoReplaceField.StopPin, DutInfoReplaceField.Accuracy, DutInfoReplaceField.Resolution };
                case QueryFieldItem.ConsignationNo:
                    return new List<DutInfoReplaceField> { DutInfoReplaceField.ConsignationNo };
                case QueryFieldItem.SampleNo:
                    return new List<DutInfoReplaceField> { DutInfoReplaceField.SampleNo };
                case QueryFieldItem.DUTNo:
                    return new List<DutInfoReplaceField> { DutInfoReplaceField.DUTNo };
                case QueryFieldItem.Customer:
                    return new List<DutInfoReplaceField> { DutInfoReplaceField.Customer };
                case QueryFieldItem.UUTName:
                    return new List<DutInfoReplaceField> { DutInfoReplaceField.UUTName };
                case QueryFieldItem.Manufacturer:
                    return new List<DutInfoReplaceField> { DutInfoReplaceField.Manufacturer };
                case QueryFieldItem.FactoryNo:
                    return new List<DutInfoReplaceField> { DutInfoReplaceField.FactoryNo };
                case QueryFieldItem.DUTModel:
                    return new List<DutInfoReplaceField> { DutInfoReplaceField.DUTModel };
                case QueryFieldItem.ReserveNoOne:
                    return new List<DutInfoReplaceField> { DutInfoReplaceField.ReserveNoOne };
                case QueryFieldItem.ReserveNoTwo:
                    return new List<DutInfoReplaceField> { DutInfoReplaceField.ReserveNoTwo };
                case QueryFieldItem.ServiceCondition:
                    return new List<DutInfoReplaceField> { DutInfoReplaceField.ServiceCondition };
                case QueryFieldItem.CalFee:
                    return new List<DutInfoReplaceField> { DutInfoReplaceField.CalFee };
                case QueryFieldItem.DUTInstallLocation:
                    return new List<DutInfoReplaceField> { DutInfoReplaceField.DUTInstallLocation };
                case QueryFieldItem.DUTInstallMode:
                    return new List<DutInfoReplaceField> { DutInfoReplaceField.DUTInstallMode };
                case QueryFieldItem.ConnectionType:
                    return new List<DutInfoReplaceField> { DutInfoReplaceField.ConnectionType };
                case QueryFieldItem.OtherInformation:
                    return new List<DutInfoReplaceField> { DutInfoReplaceField.OtherInformation };
                default:
                    return new List<DutInfoReplaceField>();
            }
        }

        /// <summary>
        /// Fields without their own setting are taken from the query as they are, nulls included,
        /// except that business type is copied only when present.
        /// </summary>
        protected virtual void ReplaceHiddenFields(UUT queryUUT)
        {
            UUT.ManufactureDate = queryUUT.ManufactureDate;
            UUT.ReceiveDate = queryUUT.ReceiveDate;
            UUT.IsCycleCal = queryUUT.IsCycleCal;
            UUT.CalInterval = queryUUT.CalInterval;
            UUT.CalIntervalDateType = queryUUT.CalIntervalDateType;
            if (queryUUT.BusinessTypeID.HasValue)
                UUT.BusinessTypeID = queryUUT.BusinessTypeID;
            UUT.ExtendFieldsString = queryUUT.ExtendFieldsString;
        }

        /// <summary>
        /// Built anew on each read from the current property values, so a replaced state object is
        /// picked up by the next loop.
        /// </summary>
        private IEnumerable<DutInfoFieldReplaceInfo> DutInfoFieldReplaceInfos
        {
            get
            {
                return new List<DutInfoFieldReplaceInfo>
                {   RangeReplaceState,
                    StopPinReplaceState,
                    AccuracyReplaceState,
                    ResolutionReplaceState,
                    ConsignationNoReplaceState,
                    SampleNoReplaceState,
                    DUTNoReplaceState,
                    CustomerReplaceState,
                    UUTNameReplaceState,
                    ManufacturerReplaceState,
                    FactoryNoReplaceState,
                    DUTModelReplaceState,
                    ReserveNoOneReplaceState,
                    ReserveNoTwoReplaceState,
                    ServiceConditionReplaceState,
                    CalFeeReplaceState,
                    DUTInstallLocationReplaceState,
                    DUTInstallModeReplaceState,
                    ConnectionTypeReplaceState,
                    OtherInformationReplaceState,
                };
            }
        }

        /// <summary>
        /// Command handler for replacing one field. The parameter must be a boxed
        /// DutInfoReplaceField and a source must exist; otherwise nothing happens.
        /// </summary>
        private void ReplaceDutInfoField(object field)
        {
            DutInfoReplaceField? replaceField = GetDutInfoReplaceField(field);
            if (replaceField == null || _DutInfoReplaceSourceUUT == null)
            {
                return;
            }

            ReplaceDutInfoField(_DutInfoReplaceSourceUUT, replaceField.Value);
            MarkDutInfoFieldDifferent(replaceField.Value, false);
            UpdateUUTPanelUUTInfo();
        }

        /// <summary>
        /// Replaces every field currently marked different and unmarks it, then refreshes the panel
        /// info once.
        /// </summary>
        private void ReplaceAllDutInfoField()
        {
            if (_DutInfoReplaceSourceUUT == null)
            {
                return;
            }

            foreach (DutInfoFieldReplaceInfo info in DutInfoFieldReplaceInfos)
            {
                if (info.IsDifferent == false)
                    continue;

                ReplaceDutInfoField(_DutInfoReplaceSourceUUT, info.FieldItem);
                info.IsDifferent = false;
            }
            UpdateUUTPanelUUTInfo();
        }

        /// <summary>
        /// After the user edits a marked field, the mark is dropped once the field no longer
        /// differs from the source. This handler never sets a mark.
        /// </summary>
        private void OnDutInfoReplaceFieldChanged(object field)
        {
            DutInfoReplaceField? replaceField = GetDutInfoReplaceField(field);
            if (replaceField == null || _DutInfoReplaceSourceUUT == null)
            {
                return;
            }

            if (!IsDutInfoFieldDifferent(_DutInfoReplaceSourceUUT, replaceField.Value))
            {
                MarkDutInfoFieldDifferent(replaceField.Value, false);
            }
        }

        /// <summary>
        /// Resets every marker and display value but keeps the source UUT and the title.
        /// </summary>
        public void ClearDutInfoFieldReplaceInfos()
        {
            foreach (DutInfoFieldReplaceInfo info in DutInfoFieldReplaceInfos)
            {
                info.IsDifferent = false;
                info.DisplayValue = string.Empty;
            }
        }

        /// <summary>
        /// Used before recognition. Besides resetting the markers, it forgets the replace source
        /// and restores the recognition-value title.
        /// </summary>
        private void ClearDutInfoFieldReplaceInfosBeforeRecognize()
        {
            _DutInfoReplaceSourceUUT = null;
            SetDutInfoReplaceSourceValueTitle("LANG_AUTOMATICCOLLECTION_RECOGNITIONVALUE");
            ClearDutInfoFieldReplaceInfos();
        }

        private void SetDutInfoReplaceSourceValueTitle(string resourceKey)
        {
            DutInfoReplaceSourceValueTitle = LanguageHelper.Instance.GetString(resourceKey);
        }

        /// <summary>
        /// Returns null for any parameter that is not a DutInfoReplaceField, including null.
        /// </summary>
        private DutInfoReplaceField? GetDutInfoReplaceField(object field)
        {
            if (field is DutInfoReplaceField)
            {
                return (DutInfoReplaceField)field;
            }

            return null;
        }

        /// <summary>
        /// Maps the six recognizer fields to their replace fields; any other value gives null.
        /// </summary>
        private DutInfoReplaceField? GetDutInfoReplaceField(RecognizerDutInfoField field)
        {
            switch (field)
            {
                case RecognizerDutInfoField.Range:
                    return DutInfoReplaceField.Range;
                case RecognizerDutInfoField.Manufacturer:
                    return DutInfoReplaceField.Manufacturer;
                case RecognizerDutInfoField.UUTName:
                    return DutInfoReplaceField.UUTName;
                case RecognizerDutInfoField.FactoryNo:
                    return DutInfoReplaceField.FactoryNo;
                case RecognizerDutInfoField.Accuracy:
                    return DutInfoReplaceField.Accuracy;
                case RecognizerDutInfoField.Resolution:
                    return DutInfoReplaceField.Resolution;
            }

            return null;
        }

        /// <summary>
        /// Finds the state object for a field among the twenty in DutInfoFieldReplaceInfos.
        /// </summary>
        private DutInfoFieldReplaceInfo GetDutInfoFieldReplaceInfo(DutInfoReplaceField field)
        {
            return DutInfoFieldReplaceInfos.FirstOrDefault(t => t.FieldItem == field);
        }

        private void MarkDutInfoFieldDifferent(RecognizerDutInfoField field, bool value)
        {
            DutInfoReplaceField? replaceField = GetDutInfoReplaceField(field);
            if (replaceField != null)
            {
                MarkDutInfoFieldDifferent(replaceField.Value, value);
            }
        }

        /// <summary>
        /// Refreshes the display value from the source on every call, including when unmarking.
        /// </summary>
        protected virtual void MarkDutInfoFieldDifferent(DutInfoReplaceField field, bool value)
        {
            DutInfoFieldReplaceInfo fieldInfo = GetDutInfoFieldReplaceInfo(field);
            if (fieldInfo != null)
            {
                fieldInfo.DisplayValue = GetDutInfoFieldDisplayValue(_DutInfoReplaceSourceUUT, field);
                fieldInfo.IsDifferent = value;
            }
        }

        /// <summary>
        /// Range needs both bounds not NaN plus a unit object. Stop pin needs only a value, so
        /// false counts as a result. Accuracy checks the grade for VerificationLevel and the full
        /// span otherwise.
        /// </summary>
        private bool HasDutInfoFieldResult(UUT sourceUUT, DutInfoReplaceField field)
        {
            if (sourceUUT == null)
            {
                return false;
            }

            switch (field)
            {
                case DutInfoReplaceField.Range:
                    return sourceUUT.InputSignalLRV.HasValue && !double.IsNaN(sourceUUT.InputSignalLRV.Value)
                        && sourceUUT.InputSignalURV.HasValue && !double.IsNaN(sourceUUT.InputSignalURV.Value) && sourceUUT.InputSignalUnitObject != null;
                case DutInfoReplaceField.StopPin:
                    return sourceUUT.Shotpin.HasValue;
                case DutInfoReplaceField.Accuracy:
                    return sourceUUT.SelectedToleranceType == AccuracyType.VerificationLevel
                        ? !double.IsNaN(sourceUUT.ToleranceLevelSelectedItem)
                        : sourceUUT.ToleranceFullSpan.HasValue;
                case DutInfoReplaceField.Resolution:
                    return sourceUUT.Resolution.HasValue && !double.IsNaN(sourceUUT.Resolution.Value);
                case DutInfoReplaceField.ConsignationNo:
                    return !string.IsNullOrEmpty(sourceUUT.ConsignationNo);
                case DutInfoReplaceField.SampleNo:
                    return !string.IsNullOrEmpty(sourceUUT.SampleNo);
                case DutInfoReplaceField.DUTNo:
                    return !string.IsNullOrEmpty(sourceUUT.DUTNo);
                case DutInfoReplaceField.Customer:
                    return sourceUUT.Customer != null || !string.IsNullOrEmpty(sourceUUT.CustomerText);
                case DutInfoReplaceField.UUTName:
                    return !string.IsNullOrEmpty(sourceUUT.Name);
                case DutInfoReplaceField.Manufacturer:
                    return !string.IsNullOrEmpty(sourceUUT.ManufacturerName);
                case DutInfoReplaceField.FactoryNo:
                    return !string.IsNullOrEmpty(sourceUUT.FactoryNo);
                case DutInfoReplaceField.DUTModel:
                    return !string.IsNullOrEmpty(sourceUUT.Model);
                case DutInfoReplaceField.ReserveNoOne:
                    return !string.IsNullOrEmpty(sourceUUT.ReserveNoOne);
                case DutInfoReplaceField.ReserveNoTwo:
                    return !string.IsNullOrEmpty(sourceUUT.ReserveNoTwo);
                case DutInfoReplaceField.ServiceCondition:
                    return sourceUUT.ServiceCondition != ServiceConditionType.Unknown;
                case DutInfoReplaceField.CalFee:
                    return !string.IsNullOrEmpty(sourceUUT.CalFee);
                case DutInfoReplaceField.DUTInstallLocation:
                    return !string.IsNullOrEmpty(sourceUUT.InstallLocation);
                case DutInfoReplaceField.DUTInstallMode:
                    return !string.IsNullOrEmpty(sourceUUT.InstallMode);
                case DutInfoReplaceField.ConnectionType:
                    return !string.IsNullOrEmpty(sourceUUT.ConnectionType);
                case DutInfoReplaceField.OtherInformation:
                    return !string.IsNullOrEmpty(sourceUUT.OtherInformation);
            }

            return false;
        }

        /// <summary>
        /// For text fields only the source must be non-empty, so an empty current value against "X"
        /// counts as different. Numeric, stop-pin and service-condition fields need values on both
        /// sides. For Customer, a blank source text is first filled from the source customer's
        /// name, which changes the source object.
        /// </summary>
        private bool IsDutInfoFieldDifferent(UUT sourceUUT, DutInfoReplaceField field)
        {
            if (UUT == null || sourceUUT == null)
            {
                return false;
            }

            switch (field)
            {
                case DutInfoReplaceField.Range:
                    return (UUT.InputSignalLRV.HasValue && sourceUUT.InputSignalLRV.HasValue && UUT.InputSignalLRV.Value != sourceUUT.InputSignalLRV.Value)
                        || (UUT.InputSignalURV.HasValue && sourceUUT.InputSignalURV.HasValue && UUT.InputSignalURV.Value != sourceUUT.InputSignalURV.Value)
                        || (UUT.InputSignalUnitObject != null && sourceUUT.InputSignalUnitObject != null && UUT.InputSignalUnitObject.Name != sourceUUT.InputSignalUnitObject.Name);
                case DutInfoReplaceField.StopPin:
                    return UUT.Shotpin.HasValue && sourceUUT.Shotpin.HasValue && UUT.Shotpin.Value != sourceUUT.Shotpin.Value;
                case DutInfoReplaceField.Accuracy:
                    return IsAccuracyDifferent(UUT, sourceUUT);
                case DutInfoReplaceField.Resolution:
                    return UUT.Resolution.HasValue && sourceUUT.Resolution.HasValue && UUT.Resolution.Value != sourceUUT.Resolution.Value;
                case DutInfoReplaceField.ConsignationNo:
                    return !string.IsNullOrEmpty(sourceUUT.ConsignationNo) && UUT.ConsignationNo != sourceUUT.ConsignationNo;
                case DutInfoReplaceField.SampleNo:
                    return !string.IsNullOrEmpty(sourceUUT.SampleNo) && UUT.SampleNo != sourceUUT.SampleNo;
                case DutInfoReplaceField.DUTNo:
                    return !string.IsNullOrEmpty(sourceUUT.DUTNo) && UUT.DUTNo != sourceUUT.DUTNo;
                case DutInfoReplaceField.Customer:
                    if (string.IsNullOrEmpty(sourceUUT.CustomerText) && sourceUUT.Customer != null)
                        sourceUUT.CustomerText = sourceUUT.Customer.Name;
                    return !string.IsNullOrEmpty(sourceUUT.CustomerText) && UUT.CustomerText != sourceUUT.CustomerText;
                case DutInfoReplaceField.UUTName:
                    return !string.IsNullOrEmpty(sourceUUT.Name) && UUT.Name != sourceUUT.Name;
                case DutInfoReplaceField.Manufacturer:
                    return !string.IsNullOrEmpty(sourceUUT.ManufacturerName) && UUT.ManufacturerName != sourceUUT.ManufacturerName;
                case DutInfoReplaceField.FactoryNo:
                    return !string.IsNullOrEmpty(sourceUUT.FactoryNo) && UUT.FactoryNo != sourceUUT.FactoryNo;
                case DutInfoReplaceField.DUTModel:
                    return !string.IsNullOrEmpty(sourceUUT.Model) && UUT.Model != sourceUUT.Model;
                case DutInfoReplaceField.ReserveNoOne:
                    return !string.IsNullOrEmpty(sourceUUT.ReserveNoOne) && UUT.ReserveNoOne != sourceUUT.ReserveNoOne;
                case DutInfoReplaceField.ReserveNoTwo:
                    return !string.IsNullOrEmpty(sourceUUT.ReserveNoTwo) && UUT.ReserveNoTwo != sourceUUT.ReserveNoTwo;
                case DutInfoReplaceField.ServiceCondition:
                    return UUT.ServiceCondition != ServiceConditionType.Unknown && sourceUUT.ServiceCondition != ServiceConditionType.Unknown && UUT.ServiceCondition != sourceUUT.ServiceCondition;
                case DutInfoReplaceField.CalFee:
                    return !string.IsNullOrEmpty(sourceUUT.CalFee) && UUT.CalFee != sourceUUT.CalFee;
                case DutInfoReplaceField.DUTInstallLocation:
                    return !string.IsNullOrEmpty(sourceUUT.InstallLocation) && UUT.InstallLocation != sourceUUT.InstallLocation;
                case DutInfoReplaceField.DUTInstallMode:
                    return !string.IsNullOrEmpty(sourceUUT.InstallMode) && UUT.InstallMode != sourceUUT.InstallMode;
                case DutInfoReplaceField.ConnectionType:
                    return !string.IsNullOrEmpty(sourceUUT.ConnectionType) && UUT.ConnectionType != sourceUUT.ConnectionType;
                case DutInfoReplaceField.OtherInformation:
                    return !string.IsNullOrEmpty(sourceUUT.OtherInformation) && UUT.OtherInformation != sourceUUT.OtherInformation;
            }

            return false;
        }

        /// <summary>
        /// Decides whether a field can be replaced without asking. Accuracy counts as empty by its
        /// grade for VerificationLevel, by its full span for FullSpan, and only when both are empty
        /// for other types. With no UUT it returns false.
        /// </summary>
        private bool IsCurrentUUTFieldNull(DutInfoReplaceField field)
        {
            if (UUT == null)
            {
                return false;
            }

            switch (field)
            {
                case DutInfoReplaceField.Range:
                    return !UUT.InputSignalLRV.HasValue || !UUT.InputSignalURV.HasValue || UUT.InputSignalUnitObject == null;
                case DutInfoReplaceField.StopPin:
                    return !UUT.Shotpin.HasValue;
                case DutInfoReplaceField.Accuracy:
                    if (UUT.SelectedToleranceType == AccuracyType.VerificationLevel)
                    {
                        return double.IsNaN(UUT.ToleranceLevelSelectedItem);
                    }
                    else if (UUT.SelectedToleranceType == AccuracyType.FullSpan)
                    {
                        return !UUT.ToleranceFullSpan.HasValue;
                    }
                    else
                    {
                        return !UUT.ToleranceFullSpan.HasValue && double.IsNaN(UUT.ToleranceLevelSelectedItem);
                    }
                case DutInfoReplaceField.Resolution:
                    return !UUT.Resolution.HasValue;
                case DutInfoReplaceField.ConsignationNo:
                    return string.IsNullOrEmpty(UUT.ConsignationNo);
                case DutInfoReplaceField.SampleNo:
                    return string.IsNullOrEmpty(UUT.SampleNo);
                case DutInfoReplaceField.DUTNo:
                    return string.IsNullOrEmpty(UUT.DUTNo);
                case DutInfoReplaceField.Customer:
                    return string.IsNullOrEmpty(UUT.CustomerText);
                case DutInfoReplaceField.UUTName:
                    return string.IsNullOrEmpty(UUT.Name);
                case DutInfoReplaceField.Manufacturer:
                    return string.IsNullOrEmpty(UUT.ManufacturerName);
                case DutInfoReplaceField.FactoryNo:
                    return string.IsNullOrEmpty(UUT.FactoryNo);
                case DutInfoReplaceField.DUTModel:
                    return string.IsNullOrEmpty(UUT.Model);
                case DutInfoReplaceField.ReserveNoOne:
                    return string.IsNullOrEmpty(UUT.ReserveNoOne);
                case DutInfoReplaceField.ReserveNoTwo:
                    return string.IsNullOrEmpty(UUT.ReserveNoTwo);
                case DutInfoReplaceField.ServiceCondition:
                    return UUT.ServiceCondition == ServiceConditionType.Unknown;
                case DutInfoReplaceField.CalFee:
                    return string.IsNullOrEmpty(UUT.CalFee);
                case DutInfoReplaceField.DUTInstallLocation:
                    return string.IsNullOrEmpty(UUT.InstallLocation);
                case DutInfoReplaceField.DUTInstallMode:
                    return string.IsNullOrEmpty(UUT.InstallMode);
                case DutInfoReplaceField.ConnectionType:
                    return string.IsNullOrEmpty(UUT.ConnectionType);
                case DutInfoReplaceField.OtherInformation:
                    return string.IsNullOrEmpty(UUT.OtherInformation);
            }

            return false;
        }

        /// <summary>
        /// A different tolerance type always counts as different. With the same type, the second
        /// UUT's type picks the comparison: grades when both are real for VerificationLevel,
        /// otherwise full spans when both are present. Example: grades 1.6 and 2.5 differ, while
        /// 1.6 against NaN does not.
        /// </summary>
        private bool IsAccuracyDifferent(UUT uut, UUT recognizedUUT)
        {
            if (uut.SelectedToleranceType.TypeID != recognizedUUT.SelectedToleranceType.TypeID)
            {
                return true;
            }
            if (recognizedUUT.SelectedToleranceType == AccuracyType.VerificationLevel)
            {
                return !double.IsNaN(uut.ToleranceLevelSelectedItem) && !double.IsNaN(recognizedUUT.ToleranceLevelSelectedItem)
                    && uut.ToleranceLevelSelectedItem != recognizedUUT.ToleranceLevelSelectedItem;
            }

            return uut.ToleranceFullSpan.HasValue && recognizedUUT.ToleranceFullSpan.HasValue && uut.ToleranceFullSpan.Value != recognizedUUT.ToleranceFullSpan.Value;
        }

        /// <summary>
        /// Text shown beside a marked field. Range appears as "(0~1.6)MPa". Stop pin appears as
        /// True or False, with null shown as False. Accuracy shows the grade when set and otherwise
        /// the full span.
        /// </summary>
        private string GetDutInfoFieldDisplayValue(UUT sourceUUT, DutInfoReplaceField field)
        {
            if (sourceUUT == null)
            {
                return string.Empty;
            }

            switch (field)
            {
                case DutInfoReplaceField.Range:
                    if (sourceUUT.InputSignalLRV.HasValue && sourceUUT.InputSignalURV.HasValue)
                    {
                        return string.Format("({0}~{1}){2}", sourceUUT.InputSignalLRV.Value, sourceUUT.InputSignalURV.Value, sourceUUT.InputSignalUnit);
                    }
                    return string.Empty;
                case DutInfoReplaceField.StopPin:
                    return (sourceUUT.Shotpin == true).ToString();
                case DutInfoReplaceField.Accuracy:
                    if (sourceUUT.SelectedToleranceType == AccuracyType.VerificationLevel && !double.IsNaN(sourceUUT.ToleranceLevelSelectedItem))
                    {
                        return sourceUUT.ToleranceLevelSelectedItem.ToString();
                    }
                    if (sourceUUT.ToleranceFullSpan.HasValue)
                    {
                        return sourceUUT.ToleranceFullSpan.Value.ToString();
                    }
                    return string.Empty;
                case DutInfoReplaceField.Resolution:
                    return sourceUUT.Resolution.HasValue ? sourceUUT.Resolution.Value.ToString() : string.Empty;
                case DutInfoReplaceField.ConsignationNo:
                    return sourceUUT.ConsignationNo;
                case DutInfoReplaceField.SampleNo:
                    return sourceUUT.SampleNo;
                case DutInfoReplaceField.DUTNo:
                    return sourceUUT.DUTNo;
                case DutInfoReplaceField.Customer:
                    return sourceUUT.CustomerText;
                case DutInfoReplaceField.UUTName:
                    return sourceUUT.Name;
                case DutInfoReplaceField.Manufacturer:
                    return sourceUUT.ManufacturerName;
                case DutInfoReplaceField.FactoryNo:
                    return sourceUUT.FactoryNo;
                case DutInfoReplaceField.DUTModel:
                    return sourceUUT.Model;
                case DutInfoReplaceField.ReserveNoOne:
                    return sourceUUT.ReserveNoOne;
                case DutInfoReplaceField.ReserveNoTwo:
                    return sourceUUT.ReserveNoTwo;
                case DutInfoReplaceField.ServiceCondition:
                    return sourceUUT.ServiceCondition.ToString();
                case DutInfoReplaceField.CalFee:
                    return sourceUUT.CalFee;
                case DutInfoReplaceField.DUTInstallLocation:
                    return sourceUUT.InstallLocation;
                case DutInfoReplaceField.DUTInstallMode:
                    return sourceUUT.InstallMode;
                case DutInfoReplaceField.ConnectionType:
                    return sourceUUT.ConnectionType;
                case DutInfoReplaceField.OtherInformation:
                    return sourceUUT.OtherInformation;
            }

            return string.Empty;
        }

        /// <summary>
        /// Copies one field from the source and executes the command an edit of that field would.
        /// Profile rebuilds, record-state checks and customer handling therefore follow as they
        /// would after an edit.
        /// </summary>
        protected virtual void ReplaceDutInfoField(UUT sourceUUT, DutInfoReplaceField field)
        {
            if (UUT == null || sourceUUT == null)
            {
                return;
            }

            switch (field)
            {
                case DutInfoReplaceField.Range:
                    UUT.InputSignalLRV = sourceUUT.InputSignalLRV;
                    UUT.InputSignalURV = sourceUUT.InputSignalURV;
                    UUT.InputSignalLRVNoMultiplier = sourceUUT.InputSignalLRVNoMultiplier;
                    UUT.InputSignalURVNoMultiplier = sourceUUT.InputSignalURVNoMultiplier;
                    UUT.ScaleMultiplier = sourceUUT.ScaleMultiplier;
                    // The unit is taken from PressureUnitList when a match exists, so the selected
                    // unit is one of the listed instances. RangeTextChangedCommand then rebuilds
                    // the panel only if the range is valid and changed.
                    SetMatchedPressureUnit(sourceUUT.InputSignalUnitObject);
                    RangeTextChangedCommand.Execute(null);
                    break;
                case DutInfoReplaceField.StopPin:
                    UUT.Shotpin = sourceUUT.Shotpin;
                    UUTFeatureInfoChangedCommand.Execute(null);
                    break;
                case DutInfoReplaceField.Accuracy:
                    if (sourceUUT.SelectedToleranceType == AccuracyType.VerificationLevel)
                    {
                        // A grade outside AccuracyGradeCN is not copied, but the feature-changed
                        // command still runs.
                        if (AccuracyGradeCN?.Contains(sourceUUT.ToleranceLevelSelectedItem) == true)
                        {
                            UUT.SelectedToleranceType = sourceUUT.SelectedToleranceType;
                            UUT.ToleranceLevelSelectedItem = sourceUUT.ToleranceLevelSelectedItem;
                        }
                    }
                    else
                    {
                        UUT.SelectedToleranceType = sourceUUT.SelectedToleranceType;
                        UUT.ToleranceFullSpan = sourceUUT.ToleranceFullSpan;
                    }
                    UUTFeatureInfoChangedCommand.Execute(null);
                    break;
                case DutInfoReplaceField.Resolution:
                    // Copies UUTResolution and its no-multiplier value.
                    UUT.UUTResolution = sourceUUT.UUTResolution;
                    UUT.UUTResolutionNoMultiplier = sourceUUT.UUTResolutionNoMultiplier;
                    UUTFeatureInfoChangedCommand.Execute(null);
                    break;
                case DutInfoReplaceField.ConsignationNo:
                    UUT.ConsignationNo = sourceUUT.ConsignationNo;
                    OnUUTConsignationInfoChangedCommand.Execute(null);
                    break;
                case DutInfoReplaceField.SampleNo:
                    UUT.SampleNo = sourceUUT.SampleNo;
                    OnUUTConsignationInfoChangedCommand.Execute(null);
                    break;
                case DutInfoReplaceField.DUTNo:
                    UUT.DUTNo = sourceUUT.DUTNo;
                    OnUUTConsignationInfoChangedCommand.Execute(null);
                    break;
                case DutInfoReplaceField.Customer:
                    // CustomerTextChangedCommand sets UUT.Customer back to null right after this,
                    // so only the customer text remains.
                    UUT.CustomerText = sourceUUT.CustomerText;
                    UUT.Customer = sourceUUT.Customer;
                    CustomerTextChangedCommand.Execute(null);
                    break;
                case DutInfoReplaceField.UUTName:
                    UUT.Name = sourceUUT.Name;
                    break;
                case DutInfoReplaceField.Manufacturer:
                    UUT.ManufacturerName = sourceUUT.ManufacturerName;
                    break;
                case DutInfoReplaceField.FactoryNo:
                    UUT.FactoryNo = sourceUUT.FactoryNo;
                    OnUUTConsignationInfoChangedCommand.Execute(null);
                    break;
                case DutInfoReplaceField.DUTModel:
                    UUT.Model = sourceUUT.Model;
                    break;
                case DutInfoReplaceField.ReserveNoOne:
                    UUT.ReserveNoOne = sourceUUT.ReserveNoOne;
                    OnUUTConsignationInfoChangedCommand.Execute(null);
                    break;
                case DutInfoReplaceField.ReserveNoTwo:
                    UUT.ReserveNoTwo = sourceUUT.ReserveNoTwo;
                    OnUUTConsignationInfoChangedCommand.Execute(null);
                    break;
                case DutInfoReplaceField.ServiceCondition:
                    UUT.ServiceCondition = sourceUUT.ServiceCondition;
                    OnServiceConditionChangedCommand.Execute(null);
                    break;
                case DutInfoReplaceField.CalFee:
                    UUT.CalFee = sourceUUT.CalFee;
                    break;
                case DutInfoReplaceField.DUTInstallLocation:
                    UUT.InstallLocation = sourceUUT.InstallLocation;
                    break;
                case DutInfoReplaceField.DUTInstallMode:
                    UUT.InstallMode = sourceUUT.InstallMode;
                    break;
                case DutInfoReplaceField.ConnectionType:
                    UUT.ConnectionType = sourceUUT.ConnectionType;
                    break;
                case DutInfoReplaceField.OtherInformation:
                    UUT.OtherInformation = sourceUUT.OtherInformation;
                    break;
            }
        }

        /// <summary>
        /// Counterpart of ReplaceDutInfoField for empty results: strings become empty, nullable
        /// values null, and service condition Unknown. Accuracy keeps its tolerance type and grade.
        /// </summary>
        private void ClearDutInfoField(DutInfoReplaceField field)
        {
            if (UUT == null)
            {
                return;
            }

            switch (field)
            {
                case DutInfoReplaceField.Range:
                    UUT.InputSignalLRV = null;
                    UUT.InputSignalLRVNoMultiplier = null;
                    UUT.InputSignalURV = null;
                    UUT.InputSignalURVNoMultiplier = null;
                    UUT.InputSignalUnit = string.Empty;
                    break;
                case DutInfoReplaceField.StopPin:
                    UUT.Shotpin = null;
                    break;
                case DutInfoReplaceField.Accuracy:
                    UUT.ToleranceFullSpan = null;
                    UUT.ToleranceReading = null;
                    UUT.ToleranceCustomData = null;
                    break;
                case DutInfoReplaceField.Resolution:
                    UUT.Resolution = null;
                    UUT.UUTResolutionNoMultiplier = null;
                    break;
                case DutInfoReplaceField.ConsignationNo:
                    UUT.ConsignationNo = string.Empty;
                    break;
                case DutInfoReplaceField.SampleNo:
                    UUT.SampleNo = string.Empty;
                    break;
                case DutInfoReplaceField.DUTNo:
                    UUT.DUTNo = string.Empty;
                    break;
                case DutInfoReplaceField.Customer:
                    UUT.Customer = null;
                    UUT.CustomerText = string.Empty;
                    break;
                case DutInfoReplaceField.UUTName:
                    UUT.Name = string.Empty;
                    break;
                case DutInfoReplaceField.Manufacturer:
                    UUT.ManufacturerName = string.Empty;
                    break;
                case DutInfoReplaceField.FactoryNo:
                    UUT.FactoryNo = string.Empty;
                    break;
                case DutInfoReplaceField.DUTModel:
                    UUT.Model = string.Empty;
                    break;
                case DutInfoReplaceField.ReserveNoOne:
                    UUT.ReserveNoOne = string.Empty;
                    break;
                case DutInfoReplaceField.ReserveNoTwo:
                    UUT.ReserveNoTwo = string.Empty;
                    break;
                case DutInfoReplaceField.ServiceCondition:
                    UUT.ServiceCondition = ServiceConditionType.Unknown;
                    break;
                case DutInfoReplaceField.CalFee:
                    UUT.CalFee = string.Empty;
                    break;
                case DutInfoReplaceField.DUTInstallLocation:
                    UUT.InstallLocation = string.Empty;
                    break;
                case DutInfoReplaceField.DUTInstallMode:
                    UUT.InstallMode = string.Empty;
                    break;
                case DutInfoReplaceField.ConnectionType:
                    UUT.ConnectionType = string.Empty;
                    break;
                case DutInfoReplaceField.OtherInformation:
                    UUT.OtherInformation = string.Empty;
                    break;
            }
        }

        /// <summary>
        /// Matches by reference or by name in either direction through IsEquals. A null source or
        /// no match leaves the current unit unchanged.
        /// </summary>
        private void SetMatchedPressureUnit(Unit sourceUnit)
        {
            if (sourceUnit == null)
            {
                return;
            }

            Unit matchedUnit = PressureUnitList?.FirstOrDefault(t => t != null
                && (t == sourceUnit || t.IsEquals(sourceUnit.Name) || sourceUnit.IsEquals(t.Name)));
            if (matchedUnit != null)
            {
                UUT.InputSignalUnitObject = matchedUnit;
            }
        }

        #endregion
    }
}
