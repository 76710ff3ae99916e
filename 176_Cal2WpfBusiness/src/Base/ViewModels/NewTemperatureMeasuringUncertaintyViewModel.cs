/*
 * Drives the dialog that creates or edits one measuring-uncertainty record. The caller passes an
 * existing MeasuringUncertainty, or null for a new one, and the constructor runs Initialize to
 * load its settings, calibration items and selections. All calibration items live in the shared
 * tmuSettings object, and Points is simply the point collection of whichever item the selected tab
 * shows, so grid edits change that item directly. Choosing a device type runs
 * UUTTypeSelectionChanged, which reloads configurations, cached test solutions and lab devices,
 * sets visibility flags in InitByDUTType and then rebuilds the unit lists. OK copies every
 * selection and parsed number back into the record, stamps units onto the items, converts
 * temperature settings and saves through MeasuringUncertaintyDAO.
 */
namespace Cal2.Wpf.Business.Base.ViewModels
{
	using Cal2.Core.Extensions;
	using Cal2.Core.Services;
	using Cal2.DataAccess.Config;
	using Cal2.DataAccess.DataClass;
	using Cal2.Device.Base;
	using Cal2.DomainModel;
	using Cal2.DomainModel.Calibration.Uncertainty;
	using Cal2.DomainModel.Conditions;
	using Cal2.DomainModel.TestConfiguration;
	using Cal2.MetrologyBase;
	using Cal2.Wpf.ModuleBase;
	using Cal2.Wpf.ModuleBase.Configuration;
	using Cal2.Wpf.ModuleBase.Controls;
	using Cal2.Wpf.ModuleBase.Localization;
	using Cal2.Windows.Interfaces;
	using Cal2.Windows.Mvvm;
	using Cal2.Windows.Services;
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Linq;

	/// <summary>
	/// Closes itself through RaiseCloseRequest, passing true only after
	/// MeasuringUncertaintyDAO.Save returns true, and false from Cancel.
	/// </summary>
	public class NewTemperatureMeasuringUncertaintyViewModel : ViewModel
	{
		public IDelegateCommand OKCommand
		{
			get;
			private set;
		}

		public IDelegateCommand CancelCommand
		{
			get;
			private set;
		}

		/// <summary>
		/// Bound to the type selection; its handler also runs once from Initialize.
		/// </summary>
		public IDelegateCommand UUTTypeSelectionChangedCommand
		{
			get;
			private set;
		}

		public IDelegateCommand UUTConfigurationSelectionChangedCommand
		{
			get;
			private set;
		}

		public IDelegateCommand AddSetPointCommand
		{
			get;
			private set;
		}

		public IDelegateCommand InsertSetPointCommand
		{
			get;
			private set;
		}

		public IDelegateCommand DeleteSetPointCommand
		{
			get;
			private set;
		}

		public IDelegateCommand OutputSignalTypeSelectionChangedCommand
		{
			get;
			private set;
		}

		public IDelegateCommand OutputSignalType2SelectionChangedCommand
		{
			get;
			private set;
		}

		/// <summary>
		/// Runs TextChanged, which blanks non-numeric entries in the range, accuracy and resolution
		/// boxes.
		/// </summary>
		public IDelegateCommand TextChangedCommand
		{
			get;
			private set;
		}

		/// <summary>
		/// Guards OKCommand: saving needs a record with a non-empty name and a working settings
		/// object whose own IsValid check passes, so items added later by InitByDUTType also take
		/// part in that check.
		/// </summary>
		private bool CanSave
		{
			get { return this.Uncertainty != null && !string.IsNullOrEmpty(this.Uncertainty.Name) && this.tmuSettings != null && this.tmuSettings.IsValid(); }
		}

		public string Title { get; set; }

		/// <summary>
		/// True when there is no record or its ID is empty; Initialize always supplies a record, so
		/// in practice this depends on the ID. UUTTypeSelectionChanged passes it to
		/// GetDifferentialUUTProfile when loading configurations.
		/// </summary>
		private bool IsNew { get { return this._Uncertainty == null || string.IsNullOrEmpty(this._Uncertainty.ID); } }

		private ObservableCollection<UUTClassification> _UUTClassTypeList;

		public ObservableCollection<UUTClassification> UUTClassTypeList
		{
			get { return this._UUTClassTypeList; }
			set { this.SetPropertyValue(ref this._UUTClassTypeList, value, () => this.UUTClassTypeList); }
		}

		private UUTClassification _SelectedUUTClassType;

		public UUTClassification SelectedUUTClassType
		{
			get { return this._SelectedUUTClassType; }
			set
			{
				// Only a change reported by SetPropertyValue rebuilds the type list, and the
				// UUTTypeList setter then selects its first entry, so assigning a class also
				// resets SelectedUUTType. Types for which IsLabDeviceTemperatureUUTType is true
				// are left out.
				if (this.SetPropertyValue(ref this._SelectedUUTClassType, value, () => this.SelectedUUTClassType))
					this.UUTTypeList = new ObservableCollection<UUTType>(UUTTypeHelper.GetUUTTypes(value.ClassID).Where(t => !t.IsLabDeviceTemperatureUUTType()));
			}
		}

		/// <summary>
		/// Compares the selected class ID with 200, the same ID for which UnitsInitialization
		/// chooses temperature units; SaveUncertaintyCalibrationItem converts settings only when
		/// this holds.
		/// </summary>
		private bool isTemperature { get { return this.SelectedUUTClassType.ClassID == 200; } }

		private ObservableCollection<UUTType> _UUTTypeList;
		public ObservableCollection<UUTType> UUTTypeList
		{
			get { return this._UUTTypeList; }
			set
			{
				// An empty list leaves SelectedUUTType null through FirstOrDefault.
				if (this.SetPropertyValue(ref this._UUTTypeList, value, "UUTTypeList"))
					this.SelectedUUTType = this.UUTTypeList.FirstOrDefault();
			}
		}

		private UUTType _SelectedUUTType;
		public UUTType SelectedUUTType
		{
			get { return this._SelectedUUTType; }
			set
			{
				this.SetPropertyValue(ref this._SelectedUUTType, value, "SelectedUUTType");
			}
		}

		private ObservableCollection<UUTConfiguration> _UUTConfigurationList;
		public ObservableCollection<UUTConfiguration> UUTConfigurationList
		{
			get { return this._UUTConfigurationList; }
			set
			{
				this.SetPropertyValue(ref this._UUTConfigurationList, value, "UUTConfigurationList");
			}
		}

		private UUTConfiguration _SelectedUUTConfiguration;
		public UUTConfiguration SelectedUUTConfiguration
		{
			get { return this._SelectedUUTConfiguration; }
			set
			{
				this.SetPropertyValue(ref this._SelectedUUTConfiguration, value, "SelectedUUTConfiguration");
			}
		}

		/// <summary>
		/// Signal choices for the first output channel; only the transmitter branches of the
		/// Set*Unit methods and OutputSignalTypeSelectionChanged replace it, so other types keep
		/// the previous list.
		/// </summary>
		private List<SignalType> _OutputSignalTypeList;
		public List<SignalType> OutputSignalTypeList
		{
			get { return this._OutputSignalTypeList; }
			set { this.SetPropertyValue(ref this._OutputSignalTypeList, value, () => this.OutputSignalTypeList); }
		}

		/// <summary>
		/// Signal choices for the second, humidity channel, filled only by SetHumidityUnit and
		/// OutputSignalType2SelectionChanged.
		/// </summary>
		private List<SignalType> _OutputSignalTypeList2;
		public List<SignalType> OutputSignalTypeList2
		{
			get { return this._OutputSignalTypeList2; }
			set { this.SetPropertyValue(ref this._OutputSignalTypeList2, value, () => this.OutputSignalTypeList2); }
		}

		private SignalType _SelectedOutputSignalType;
		public SignalType SelectedOutputSignalType
		{
			get { return this._SelectedOutputSignalType; }
			set
			{
				this.SetPropertyValue(ref this._SelectedOutputSignalType, value, () => this.SelectedOutputSignalType);
			}
		}

		private SignalType _SelectedOutputSignalType2;
		public SignalType SelectedOutputSignalType2
		{
			get { return this._SelectedOutputSignalType2; }
			set
			{
				this.SetPropertyValue(ref this._SelectedOutputSignalType2, value, () => this.SelectedOutputSignalType2);
			}
		}
		/// <summary>
		/// Unit names offered for set points; each Set*Unit method clears and refills it on every
		/// call.
		/// </summary>
		private ObservableCollection<string> _SetpointUnitList;
		public ObservableCollection<string> SetpointUnitList
		{
			get { return this._SetpointUnitList; }
			set { this.SetPropertyValue(ref this._SetpointUnitList, value, () => this.SetpointUnitList); }
		}

		private string _SetpointUnit;

		public string SetpointUnit
		{
			get { return this._SetpointUnit; }
			set { this.SetPropertyValue(ref this._SetpointUnit, value, () => this.SetpointUnit); }
		}

		/// <summary>
		/// Units for the uncertainty values of the first channel, refilled to match
		/// SelectedOutputSignalType.
		/// </summary>
		private ObservableCollection<string> _UnitList;
		public ObservableCollection<string> UnitList
		{
			get { return this._UnitList; }
			set { this.SetPropertyValue(ref this._UnitList, value, () => this.UnitList); }
		}
		/// <summary>
		/// Units for the second channel, which reads its defaults from the humidity item's points
		/// rather than from Points.
		/// </summary>
		private ObservableCollection<string> _UnitList2;
		public ObservableCollection<string> UnitList2
		{
			get { return this._UnitList2; }
			set { this.SetPropertyValue(ref this._UnitList2, value, () => this.UnitList2); }
		}
		private string _UncertaintyUnit;

		public string UncertaintyUnit
		{
			get { return this._UncertaintyUnit; }
			set { this.SetPropertyValue(ref this._UncertaintyUnit, value, () => this.UncertaintyUnit); }
		}
		private string _UncertaintyUnit2;

		public string UncertaintyUnit2
		{
			get { return this._UncertaintyUnit2; }
			set { this.SetPropertyValue(ref this._UncertaintyUnit2, value, () => this.UncertaintyUnit2); }
		}

		/// <summary>
		/// This flag and IsSwitchDUTType are set by InitByDUTType from fixed lists of type IDs.
		/// </summary>
		private bool _IsOutputDUTType;
		public bool IsOutputDUTType
		{
			get { return this._IsOutputDUTType; }
			set { this.SetPropertyValue(ref this._IsOutputDUTType, value, () => this.IsOutputDUTType); }
		}

		private bool _IsSwitchDUTType;

		public bool IsSwitchDUTType
		{
			get { return this._IsSwitchDUTType; }
			set { this.SetPropertyValue(ref this._IsSwitchDUTType, value, () => this.IsSwitchDUTType); }
		}

		private bool _IsShowIndicatorUnit;

		public bool IsShowIndicatorUnit
		{
			get { return this._IsShowIndicatorUnit; }
			set { this.SetPropertyValue(ref this._IsShowIndicatorUnit, value, () => this.IsShowIndicatorUnit); }
		}

		/// <summary>
		/// Starts true; InitByDUTType turns it off for a few type IDs and then moves the tab away
		/// from the indicator item.
		/// </summary>
		private bool _IsShowIndicatorPoints = true;
		public bool IsShowIndicatorPoints
		{
			get { return this._IsShowIndicatorPoints; }
			set { this.SetPropertyValue(ref this._IsShowIndicatorPoints, value, () => this.IsShowIndicatorPoints); }
		}

		private bool _IsShowIndicatorPointsOfLow = false;
		public bool IsShowIndicatorPointsOfLow
		{
			get { return this._IsShowIndicatorPointsOfLow; }
			set { this.SetPropertyValue(ref this._IsShowIndicatorPointsOfLow, value, () => this.IsShowIndicatorPointsOfLow); }
		}

		private bool _IsShowIndicatorPointsOfHumidity = false;
		public bool IsShowIndicatorPointsOfHumidity
		{
			get { return this._IsShowIndicatorPointsOfHumidity; }
			set { this.SetPropertyValue(ref this._IsShowIndicatorPointsOfHumidity, value, () => this.IsShowIndicatorPointsOfHumidity); }
		}

		private int _SelectedTestIndex;

		public int SelectedTestIndex
		{
			get { return this._SelectedTestIndex; }
			set
			{
				// Only a reported change swaps Points, to the point collection of the item behind
				// that tab: 0 indicator, 1 set point deviation, 2 differential gap, 3 low
				// indicator, 4 humidity indicator. Any other index leaves Points unchanged.
				// Assigning Points also renumbers the points through its setter.
				if (this.SetPropertyValue(ref this._SelectedTestIndex, value, () => this.SelectedTestIndex))
				{
					switch (value)
					{
						case 0:
							this.Points = this.IndicatorUCalItem.Points;
							break;
						case 1:
							this.Points = this.SetPointDeviationUCalItem.Points;
							break;
						case 2:
							this.Points = this.DifferentialGapUCalItem.Points;
							break;
						case 3:
							this.Points = this.IndicatorUCalItemOfLow.Points;
							break;
						case 4:
							this.Points = this.IndicatorUCalItemOfHumidity.Points;
							break;
						default:
							break;
					}
				}
			}
		}

		/// <summary>
		/// Set by Initialize: true only when the constructor received no record, false when an
		/// existing record is edited.
		/// </summary>
		private bool _EditEnable;

		public bool EditEnable
		{
			get { return this._EditEnable; }
			set { this.SetPropertyValue(ref this._EditEnable, value, () => this.EditEnable); }
		}

		private bool _IsShowGraduationType;

		public bool IsShowGraduationType
		{
			get { return this._IsShowGraduationType; }
			set { this.SetPropertyValue(ref this._IsShowGraduationType, value, "IsShowGraduationType"); }
		}

		private ObservableCollection<UUTType> _GraduationTypeList;
		public ObservableCollection<UUTType> GraduationTypeList
		{
			get { return this._GraduationTypeList; }
			set { this.SetPropertyValue(ref this._GraduationTypeList, value, "GraduationTypeList"); }
		}

		private MultiSelectComboBoxViewModel _GraduationTypeComboBoxViewModel;

		public MultiSelectComboBoxViewModel GraduationTypeComboBoxViewModel
		{
			get { return this._GraduationTypeComboBoxViewModel; }
			set { this.SetPropertyValue(ref this._GraduationTypeComboBoxViewModel, value, () => this.GraduationTypeComboBoxViewModel); }
		}

		/// <summary>
		/// Per class ID cache filled by UUTTypeSelectionChanged; once a class has an entry it is
		/// not queried again while this dialog lives, so switching back and forth between classes
		/// reuses the earlier list.
		/// </summary>
		private Dictionary<int, ObservableCollection<NewTestSolution>> _CacheTestSolutions;

		public Dictionary<int, ObservableCollection<NewTestSolution>> CacheTestSolutions
		{
			get { return this._CacheTestSolutions; }
			set { this.SetPropertyValue(ref this._CacheTestSolutions, value, () => this.CacheTestSolutions); }
		}

		private MultiSelectComboBoxViewModel _TestSolutionComboBoxViewModel;

		public MultiSelectComboBoxViewModel TestSolutionComboBoxViewModel
		{
			get { return this._TestSolutionComboBoxViewModel; }
			set { this.SetPropertyValue(ref this._TestSolutionComboBoxViewModel, value, () => this.TestSolutionComboBoxViewModel); }
		}

		/// <summary>
		/// Gets entries only for class IDs 100 and 200; for any other class no entry is added, so
		/// the lab device combo box is not rebuilt and keeps whatever it held.
		/// </summary>
		private Dictionary<int, ObservableCollection<LabDeviceView>> _CacheReferences;

		public Dictionary<int, ObservableCollection<LabDeviceView>> CacheReferences
		{
			get { return this._CacheReferences; }
			set { this.SetPropertyValue(ref this._CacheReferences, value, () => this.CacheReferences); }
		}

		private MultiSelectComboBoxViewModel _LabDeviceComboBoxViewModel;

		public MultiSelectComboBoxViewModel LabDeviceComboBoxViewModel
		{
			get { return this._LabDeviceComboBoxViewModel; }
			set { this.SetPropertyValue(ref this._LabDeviceComboBoxViewModel, value, () => this.LabDeviceComboBoxViewModel); }
		}

		/// <summary>
		/// The same three device types are queried for every class, so each entry holds the same
		/// kind of list.
		/// </summary>
		private Dictionary<int, ObservableCollection<LabDeviceView>> _CacheMultimeters;

		public Dictionary<int, ObservableCollection<LabDeviceView>> CacheMultimeters
		{
			get { return this._CacheMultimeters; }
			set { this.SetPropertyValue(ref this._CacheMultimeters, value, () => this.CacheMultimeters); }
		}
		private MultiSelectComboBoxViewModel _MultimeterComboBoxViewModel;

		public MultiSelectComboBoxViewModel MultimeterComboBoxViewModel
		{
			get { return this._MultimeterComboBoxViewModel; }
			set { this.SetPropertyValue(ref this._MultimeterComboBoxViewModel, value, () => this.MultimeterComboBoxViewModel); }
		}

		private bool _IsShowMeasureRange;

		public bool IsShowMeasureRange
		{
			get { return this._IsShowMeasureRange; }
			set { this.SetPropertyValue(ref this._IsShowMeasureRange, value, "IsShowMeasureRange"); }
		}

		/// <summary>
		/// Held as text so the box can be edited freely; TextChanged blanks it when it does not
		/// parse, and OK converts it to a nullable double.
		/// </summary>
		private string _RangeLRV;

		public string RangeLRV
		{
			get { return this._RangeLRV; }
			set { this.SetPropertyValue(ref this._RangeLRV, value, () => this.RangeLRV); }
		}

		private string _RangeURV;

		public string RangeURV
		{
			get { return this._RangeURV; }
			set { this.SetPropertyValue(ref this._RangeURV, value, () => this.RangeURV); }
		}

		/// <summary>
		/// UUTTypeSelectionChanged looks it up from the saved name and falls back to the first
		/// pressure unit when the range is shown; OK stores it back in string form.
		/// </summary>
		private Unit _RangeUnit;
		public Unit RangeUnit
		{
			get { return this._RangeUnit; }
			set { this.SetPropertyValue(ref this._RangeUnit, value, () => this.RangeUnit); }
		}

		private List<Unit> _PressureUnitList;
		public List<Unit> PressureUnitList
		{
			get { return this._PressureUnitList; }
			set { this.SetPropertyValue(ref this._PressureUnitList, value, "PressureUnitList"); }
		}

		/// <summary>
		/// Text form of tmuSettings.Accuracy, loaded in InitializeUncertaintyCalItems; OK writes it
		/// back only while the measure range is shown.
		/// </summary>
		private string _Accuracy;

		public string Accuracy
		{
			get { return this._Accuracy; }
			set { this.SetPropertyValue(ref this._Accuracy, value, () => this.Accuracy); }
		}

		private string _Resolution;

		public string Resolution
		{
			get { return this._Resolution; }
			set { this.SetPropertyValue(ref this._Resolution, value, () => this.Resolution); }
		}

		private bool _IsShowDivision = true;

		public bool IsShowDivision
		{
			get { return this._IsShowDivision; }
			set { this.SetPropertyValue(ref this._IsShowDivision, value, () => this.IsShowDivision); }
		}

		private MeasuringUncertainty _Uncertainty;
		public MeasuringUncertainty Uncertainty
		{
			get { return this._Uncertainty; }
			set { this.SetPropertyValue(ref this._Uncertainty, value, () => this.Uncertainty); }
		}

		/// <summary>
		/// The working settings for the whole dialog: every calibration item shown here is taken
		/// from or added to its CalibrationItems, CanSave validates it, and UpdateSetPointUnit and
		/// SaveUncertaintyCalibrationItem read it.
		/// </summary>
		private DUTMeasuringUncertaintySettings tmuSettings;

		/// <summary>
		/// Items are looked up by CalibrationItemType: the three main ones in
		/// InitializeUncertaintyCalItems, the low and humidity ones in InitByDUTType.
		/// </summary>
		private DUTMeasuringUncertaintyCalibrationItem _IndicatorUCalItem;

		public DUTMeasuringUncertaintyCalibrationItem IndicatorUCalItem
		{
			get { return this._IndicatorUCalItem; }
			set { this.SetPropertyValue(ref this._IndicatorUCalItem, value, () => this.IndicatorUCalItem); }
		}

		private DUTMeasuringUncertaintyCalibrationItem _IndicatorUCalItemOfLow;

		public DUTMeasuringUncertaintyCalibrationItem IndicatorUCalItemOfLow
		{
			get { return this._IndicatorUCalItemOfLow; }
			set { this.SetPropertyValue(ref this._IndicatorUCalItemOfLow, value, () => this.IndicatorUCalItemOfLow); }
		}

		private DUTMeasuringUncertaintyCalibrationItem _IndicatorUCalItemOfHumidity;

		public DUTMeasuringUncertaintyCalibrationItem IndicatorUCalItemOfHumidity
		{
			get { return this._IndicatorUCalItemOfHumidity; }
			set { this.SetPropertyValue(ref this._IndicatorUCalItemOfHumidity, value, () => this.IndicatorUCalItemOfHumidity); }
		}

		private DUTMeasuringUncertaintyCalibrationItem _SetPointDeviationUCalItem;

		public DUTMeasuringUncertaintyCalibrationItem SetPointDeviationUCalItem
		{
			get { return this._SetPointDeviationUCalItem; }
			set { this.SetPropertyValue(ref this._SetPointDeviationUCalItem, value, () => this.SetPointDeviationUCalItem); }
		}

		private DUTMeasuringUncertaintyCalibrationItem _DifferentialGapUCalItem;

		public DUTMeasuringUncertaintyCalibrationItem DifferentialGapUCalItem
		{
			get { return this._DifferentialGapUCalItem; }
			set { this.SetPropertyValue(ref this._DifferentialGapUCalItem, value, () => this.DifferentialGapUCalItem); }
		}

		/// <summary>
		/// Class ID for which the three device combo boxes were last built; zero means never. Only
		/// the first build preselects the IDs saved on the record: editing a record of class 200
		/// builds with its saved lists, then a switch to class 100 and back to 200 rebuilds both
		/// times with an empty selection.
		/// </summary>
		private int _MatchingArgsClassID = 0;

		private ObservableCollection<DUTMeasuringUncertaintySetPoint> _Points;
		/// <summary>
		/// The collection of the item on the selected tab, not a copy, so adding, inserting or
		/// deleting here changes that calibration item and is saved with tmuSettings.
		/// </summary>
		public ObservableCollection<DUTMeasuringUncertaintySetPoint> Points
		{
			get { return this._Points; }
			set
			{
				if (this.SetPropertyValue(ref this._Points, value, () => this.Points))
					this.RefreshSetPointsSequenceNumber();
			}
		}

		private DUTMeasuringUncertaintySetPoint _SelectedSetPoint;

		public DUTMeasuringUncertaintySetPoint SelectedSetPoint
		{
			get { return this._SelectedSetPoint; }
			set { this.SetPropertyValue(ref this._SelectedSetPoint, value, () => this.SelectedSetPoint); }
		}

		public NewTemperatureMeasuringUncertaintyViewModel(MeasuringUncertainty uncertainty)
		{
			this.OKCommand = new DelegateCommand(this.OK, () => this.CanSave);
			this.CancelCommand = new DelegateCommand(this.Cancel);
			this.UUTTypeSelectionChangedCommand = new DelegateCommand(this.UUTTypeSelectionChanged);
			this.UUTConfigurationSelectionChangedCommand = new DelegateCommand(this.UUTConfigurationSelectionChanged);
			this.AddSetPointCommand = new DelegateCommand(this.AddSetPoint);
			// Insert and delete can run only while a set point is selected, which InsertSetPoint
			// and DeleteSetPoint rely on when they look up its index.
			this.InsertSetPointCommand = new DelegateCommand(this.InsertSetPoint, () => SelectedSetPoint != null);
			this.DeleteSetPointCommand = new DelegateCommand(this.DeleteSetPoint, () => SelectedSetPoint != null);
			this.OutputSignalTypeSelectionChangedCommand = new DelegateCommand(this.OutputSignalTypeSelectionChanged);
			this.OutputSignalType2SelectionChangedCommand = new DelegateCommand(this.OutputSignalType2SelectionChanged);
			this.TextChangedCommand = new DelegateCommand(this.TextChanged);

			// The same edit title is used for new and existing records.
			Title = LanguageHelper.Instance.GetString("MODULE_SETTINGS_UNCERTAINTY_EDIT");
			// Must be set before Initialize, which decides between creating a new record and
			// editing this one.
			this.Uncertainty = uncertainty;
			Initialize();
		}

		/// <summary>
		/// Order matters: settings and calibration items come first so Points holds the indicator
		/// item's points before class, type and units are chosen, because the Set*Unit methods take
		/// their defaults from the first point. UnitsInitialization runs here and again at the end
		/// of UUTTypeSelectionChanged, after InitByDUTType may have switched the tab.
		/// </summary>
		private void Initialize()
		{
			UnitList = new ObservableCollection<string>();
			UnitList2 = new ObservableCollection<string>();
			SetpointUnitList = new ObservableCollection<string>();

			// Loaded before UUTTypeSelectionChanged, which falls back to its first entry for
			// RangeUnit.
			PressureUnitList = Unit.GetPressureUnits();

			// A null record means a new one: a fresh enabled record is created and the fields can
			// be edited; an existing record opens with EditEnable false.
			if (this.Uncertainty == null)
			{
				EditEnable = true;
				this.Uncertainty = new MeasuringUncertainty() { IsEnable = true };
			}
			else
			{
				EditEnable = false;
			}

			// 初始化指标校项
			if (this.Uncertainty.UncertaintySettings == null)
				this.Uncertainty.UncertaintySettings = InitializeUncertaintySettings();
			// When the stored settings are already DUT settings, tmuSettings is the same object,
			// so later edits to its items land in the record directly.
			tmuSettings = this.Uncertainty.UncertaintySettings as DUTMeasuringUncertaintySettings;
			if (tmuSettings != null)
				InitializeUncertaintyCalItems();
			else
			{
				// An older record stores TemperatureMeasuringUncertaintySettings. It is converted
				// into the DUT form against the default item list so the rest of the dialog works
				// on one settings type. Settings that cannot be converted start from the default items.
				tmuSettings = CompatibleUncertaintySettingsData(this.Uncertainty.UncertaintySettings as TemperatureMeasuringUncertaintySettings) ?? InitializeUncertaintySettings();
				InitializeUncertaintyCalItems();
			}

			// Starts on the indicator item's points and selects the first point if there is one;
			// InitByDUTType may later move to another tab.
			Points = IndicatorUCalItem.Points;
			if (Points != null && Points.Count > 0)
				SelectedSetPoint = Points[0];

			UUTClassTypeList = UUTTypeHelper.GetSupportUncertaintyUUTClassType();
			// The saved classification and type win over the defaults; assigning the class
			// rebuilds UUTTypeList and selects its first type, which the saved type then replaces.
			if (this.Uncertainty.CurrentUUTClassification != null)
				SelectedUUTClassType = this.Uncertainty.CurrentUUTClassification;
			else
				SelectedUUTClassType = UUTClassTypeList.FirstOrDefault();

			if (this.Uncertainty.CurrentUUTType != null)
				SelectedUUTType = this.Uncertainty.CurrentUUTType;
			else
				SelectedUUTType = UUTTypeList[0];

			UnitsInitialization();

			UUTTypeSelectionChanged();
			// Applied after UUTTypeSelectionChanged so the saved configuration overrides any
			// industry-standard default that call picked; an ID not found in the filtered list
			// makes the selection null.
			if (!string.IsNullOrEmpty(this.Uncertainty.UUTConfigurationID))
				SelectedUUTConfiguration = UUTConfigurationList.FirstOrDefault(t => t.ID == this.Uncertainty.UUTConfigurationID);

			UUTConfigurationSelectionChanged();
		}

		#region 校项

		/// <summary>
		/// Default settings carry four items: indication error, set point deviation, differential
		/// gap and indication error of low. The humidity item is not among them; InitByDUTType adds
		/// it only for the humidity types.
		/// </summary>
		private DUTMeasuringUncertaintySettings InitializeUncertaintySettings()
		{
			return new DUTMeasuringUncertaintySettings(new List<UncertaintyCalibrationItemType>
			{
				UncertaintyCalibrationItemType.IndicationError,
				UncertaintyCalibrationItemType.SetPointDeviation,
				UncertaintyCalibrationItemType.DifferentialGap,
				UncertaintyCalibrationItemType.IndicationErrorOfLow
			});
		}

		/// <summary>
		/// Picks the three main items by type, taking the first match; a type missing from the list
		/// leaves its property null. Stored accuracy and resolution are shown as text, and a null
		/// value leaves the previous text untouched.
		/// </summary>
		private void InitializeUncertaintyCalItems()
		{
			if (tmuSettings != null && tmuSettings.CalibrationItems != null)
			{
				this.IndicatorUCalItem = tmuSettings.CalibrationItems.Where(t => t.CalibrationItemType == UncertaintyCalibrationItemType.IndicationError).FirstOrDefault();
				this.SetPointDeviationUCalItem = tmuSettings.CalibrationItems.Where(t => t.CalibrationItemType == UncertaintyCalibrationItemType.SetPointDeviation).FirstOrDefault();
				this.DifferentialGapUCalItem = tmuSettings.CalibrationItems.Where(t => t.CalibrationItemType == UncertaintyCalibrationItemType.DifferentialGap).FirstOrDefault();
			}

			if (tmuSettings.Accuracy.HasValue)
			{
				Accuracy = tmuSettings.Accuracy.ToString();
			}
			if (tmuSettings.Resolution.HasValue)
			{
				Resolution = tmuSettings.Resolution.ToString();
			}
		}

		/// <summary>
		/// Returns null when there is nothing to convert, letting Initialize fall back to new
		/// default settings; otherwise CompatibleSettings maps the stored items onto a fresh
		/// default item list.
		/// </summary>
		private DUTMeasuringUncertaintySettings CompatibleUncertaintySettingsData(TemperatureMeasuringUncertaintySettings settings)
		{
			if (settings != null && settings.CalibrationItems != null)
			{
				return settings.CompatibleSettings(InitializeUncertaintySettings());
			}

			return null;
		}

		/// <summary>
		/// Stamps the current units onto every valid item before saving, across all items in
		/// tmuSettings rather than only the visible tab. Humidity items get %RH for set points and
		/// UncertaintyUnit2 for values; all others get SetpointUnit and UncertaintyUnit. Null items
		/// and items whose IsValid check fails are skipped.
		/// </summary>
		private void UpdateSetPointUnit()
		{
			foreach (var calItem in this.tmuSettings.CalibrationItems)
			{
				if (calItem == null || !calItem.IsValid())
					continue;

				if (calItem.CalibrationItemType == UncertaintyCalibrationItemType.IndicationErrorOfHumidity)
				{
					calItem.SetUnit("%RH", this.UncertaintyUnit2);
					continue;
				}

				calItem.SetUnit(this.SetpointUnit, this.UncertaintyUnit);
			}
		}

		/// <summary>
		/// For class 200 the record's settings are replaced by a new
		/// TemperatureMeasuringUncertaintySettings filled from tmuSettings, with the set point unit
		/// parsed from SetpointUnit; for every other class the settings object already on the
		/// record is saved as it is.
		/// </summary>
		private void SaveUncertaintyCalibrationItem()
		{
			if (isTemperature)
			{
				this.Uncertainty.UncertaintySettings =  new TemperatureMeasuringUncertaintySettings();
				var uncertaintySetting = this.Uncertainty.UncertaintySettings as TemperatureMeasuringUncertaintySettings;
				uncertaintySetting.SetPointUnit = Selbera.Domain.Unit.Parse(this.SetpointUnit);
				uncertaintySetting.SaveCalibrationItemSettings(tmuSettings);
			}
		}

		#endregion

		/// <summary>
		/// Copies the screen state onto the record in a fixed order: selections and combo box IDs,
		/// range, accuracy and resolution, then units and settings conversion, then profile data
		/// and audit fields, and finally the DAO save. The dialog stays open when Save returns
		/// false.
		/// </summary>
		private void OK()
		{
			this.Uncertainty.CurrentUUTType = SelectedUUTType;
			this.Uncertainty.CurrentUUTConfiguration = SelectedUUTConfiguration;
			this.Uncertainty.SubTypeIDList = this.GraduationTypeComboBoxViewModel.SelectedItemIDList;
			this.Uncertainty.UUTSubTypeText = this.GraduationTypeComboBoxViewModel.SelectedItemText;
			// The three device combo boxes may never have been built for a class, so their lists
			// are read with null propagation and become null in that case.
			this.Uncertainty.TestSolutionIDList = this.TestSolutionComboBoxViewModel?.SelectedItemIDList;
			this.Uncertainty.ReferenceIDList = this.LabDeviceComboBoxViewModel?.SelectedItemIDList;
			this.Uncertainty.MultimeterIDList = this.MultimeterComboBoxViewModel?.SelectedItemIDList;

			double lrv, urv;
			// Empty or non-numeric text stores null rather than zero; for example "12.5" becomes
			// 12.5 and "" becomes null. This TryParse overload uses the current culture's number
			// format.
			if (double.TryParse(this.RangeLRV, out lrv))
			{
				this.Uncertainty.RangeLRV = lrv;
			}
			else
			{
				this.Uncertainty.RangeLRV = null;
			}
			if (double.TryParse(this.RangeURV, out urv))
			{
				this.Uncertainty.RangeURV = urv;
			}
			else
			{
				this.Uncertainty.RangeURV = null;
			}
			this.Uncertainty.RangeUnit = RangeUnit?.ToString();

			// Accuracy and resolution are written only when the record's settings are DUT settings
			// and the measure range is shown; that object is then tmuSettings itself, so the
			// values also reach SaveUncertaintyCalibrationItem.
			var settings = this.Uncertainty.UncertaintySettings as DUTMeasuringUncertaintySettings;
			if(this.Uncertainty.UncertaintySettings != null && this.IsShowMeasureRange && settings != null)
			{
				double acc, rso;
				if(double.TryParse(this.Accuracy, out acc))
				{
					settings.Accuracy = acc;
				}
				else
				{
					settings.Accuracy = null;
				}
				if(double.TryParse(this.Resolution, out rso))
				{
					settings.Resolution = rso;
				}
				else
				{
					settings.Resolution = null;
				}
			}

			// Units are stamped first because SaveUncertaintyCalibrationItem reads its items from
			// tmuSettings.
			UpdateSetPointUnit();
			SaveUncertaintyCalibrationItem();

			this.Uncertainty.SetProfileData();
			// The record's own IsNew decides whether the creation time is set; Operator and
			// UpdateDate are refreshed on every save.
			if (this.Uncertainty.IsNew)
				this.Uncertainty.CreateDate = DateTime.Now;
			this.Uncertainty.Operator = GlobalParam.Instance.LoginUserName;
			this.Uncertainty.UpdateDate = DateTime.Now;
			if (MeasuringUncertaintyDAO.Save(this.Uncertainty))
				this.RaiseCloseRequest(true);
		}

		private void Cancel()
		{
			this.RaiseCloseRequest(false);
		}

		/// <summary>
		/// Reloads everything that depends on the selected type: graduation sub types, range
		/// fields, configurations, cached device and test solution lists, visibility flags and
		/// finally the unit lists. Nothing happens while no type is selected.
		/// </summary>
		private void UUTTypeSelectionChanged()
		{
			if (SelectedUUTType == null)
				return;

			this.GraduationTypeList = SelectedUUTType.SubUUTTypeList;
			// This combo box is rebuilt on every call and always preselects the saved
			// SubTypeIDList, unlike the three device combo boxes further down.
			CreateGraduationTypeComboBoxViewModel(GraduationTypeList, this.Uncertainty.SubTypeIDList);

			IsShowGraduationType = GraduationTypeList != null && GraduationTypeList.Count > 0 && (SelectedUUTType.IsTC() || SelectedUUTType.UUTTypeID == UUTTypeConstant.T_RTD);

			// The range block is shown only when the type's class matches the pressure instrument
			// classification; when that classification cannot be found it stays hidden.
			var uuttc = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.PRESSURE_INSTRUMENTS);
			if (uuttc == null)
			{
				this.IsShowMeasureRange = false;
			}
			else
			{
				this.IsShowMeasureRange = uuttc.ClassID == this.SelectedUUTType.ClassID;
			}
			// Range text is reloaded from the saved record on every type change, so typed but
			// unsaved range values are replaced.
			RangeURV = this.Uncertainty.RangeURV?.ToString();
			RangeLRV = this.Uncertainty.RangeLRV?.ToString();
			RangeUnit = Unit.GetUnit(this.Uncertainty.RangeUnit);
			if (IsShowMeasureRange && RangeUnit == null)
			{
				RangeUnit = PressureUnitList.FirstOrDefault();
			}

			// Configurations are filtered to IDs that UUTConfigurationIDManager accepts for
			// measuring uncertainty. A default is chosen only when an industry standard setting
			// exists for the type: its default configuration if it is in the list, else the first
			// one; without such a setting the previous selection stays.
			UUTConfigurationList = new ObservableCollection<UUTConfiguration>(UUTProfileDAO.GetDifferentialUUTProfile(SelectedUUTType, IsNew));
			if (UUTConfigurationList != null && UUTConfigurationList.Count > 0)
			{
				UUTConfigurationList = new ObservableCollection<UUTConfiguration>(UUTConfigurationList.Where(t => UUTConfigurationIDManager.IsMeasuringUncertaintyConfiguration(t.ID)));
				if (UUTConfigurationList != null && UUTConfigurationList.Count > 0)
				{
					// 取默认的工业标准
					var iss = GlobalParam.Instance.IndustryStandardSettings.FirstOrDefault(t => t.UUTTypeID == SelectedUUTType.UUTTypeID);
					if (iss != null)
					{
						var uutc = UUTConfigurationList.FirstOrDefault(t => t.ID == iss.DefaultIndustryStandardID);
						if (uutc != null)
							SelectedUUTConfiguration = uutc;
						else
							SelectedUUTConfiguration = UUTConfigurationList.FirstOrDefault();
					}
				}
			}

			// Each lookup reaches the DAO only the first time a class ID is seen; later calls
			// reuse the cached collection.
			if (CacheTestSolutions == null)
				CacheTestSolutions = new Dictionary<int, ObservableCollection<NewTestSolution>>();
			if (!CacheTestSolutions.ContainsKey(SelectedUUTType.ClassID))
			{
				CacheTestSolutions.Add(SelectedUUTType.ClassID, NewTestSolutionDAO.GetEnableTestSolutions(SelectedUUTType.ClassID, null));
			}

			if (CacheReferences == null)
				CacheReferences = new Dictionary<int, ObservableCollection<LabDeviceView>>();
			if (!CacheReferences.ContainsKey(SelectedUUTType.ClassID))
			{
				if (SelectedUUTType.ClassID == 100)
					CacheReferences.Add(SelectedUUTType.ClassID, LabDeviceViewDAO.GetLabDeviceViews(new[] { DeviceType.DigitalPressureGauge, DeviceType.PressureCalibrator, DeviceType.PistonGauge }));
				else if (SelectedUUTType.ClassID == 200)
					CacheReferences.Add(SelectedUUTType.ClassID, LabDeviceViewDAO.GetLabDeviceViews(new[] { DeviceType.TemperatureSensor, DeviceType.TemperatureGauge }));
			}

			if (CacheMultimeters == null)
				CacheMultimeters = new Dictionary<int, ObservableCollection<LabDeviceView>>();
			if (!CacheMultimeters.ContainsKey(SelectedUUTType.ClassID))
			{
				CacheMultimeters.Add(SelectedUUTType.ClassID, LabDeviceViewDAO.GetLabDeviceViews(new[] { DeviceType.Multimeter, DeviceType.MultiChannelTemperatureCollector, DeviceType.ProcessCalibrator }));
			}

			// Combo boxes are rebuilt only when the class changes, so picking another type in the
			// same class keeps the test solution and device choices already made.
			if (_MatchingArgsClassID != SelectedUUTType.ClassID)
			{
				if (CacheTestSolutions.ContainsKey(SelectedUUTType.ClassID))
					CreateTestSolutionComboBoxViewModel(this.CacheTestSolutions[SelectedUUTType.ClassID], _MatchingArgsClassID == 0 ? this.Uncertainty.TestSolutionIDList : "");
				if (CacheReferences.ContainsKey(SelectedUUTType.ClassID))
					CreateLabDeviceComboBoxViewModel(this.CacheReferences[SelectedUUTType.ClassID], _MatchingArgsClassID == 0 ? this.Uncertainty.ReferenceIDList : "");
				if (CacheMultimeters.ContainsKey(SelectedUUTType.ClassID))
					CreateMultimeterComboBoxViewModel(this.CacheMultimeters[SelectedUUTType.ClassID], _MatchingArgsClassID == 0 ? this.Uncertainty.MultimeterIDList : "");

				_MatchingArgsClassID = SelectedUUTType.ClassID;
			}

			// InitByDUTType must run before UnitsInitialization because it may change
			// SelectedTestIndex and so Points, and the unit defaults are taken from the first
			// point of the new Points.
			InitByDUTType();
			UnitsInitialization();
		}

		private void UUTConfigurationSelectionChanged()
		{

		}

		/// <summary>
		/// Sets the type-dependent flags from fixed lists of type IDs and makes sure the low and
		/// humidity items exist when the type needs them.
		/// </summary>
		private void InitByDUTType()
		{
			IsOutputDUTType = new List<int>()
			{
				100300,
				100600,
				1001400,
				220010,
				200400,
				400020,
				330030,
				600030,
				600040
			}.Any(t => t == SelectedUUTType.UUTTypeID);

			IsSwitchDUTType = new List<int>()
			{
				100105,
				100400,
				220020,
				220000,
				210010,
				210020,
				210040,
				210060,
				400030
			}.Any(t => t == SelectedUUTType.UUTTypeID);

			// Types in this list hide the indicator points; at the end of this method the tab then
			// moves to index 1.
			IsShowIndicatorPoints = !new List<int>
			{
				100400,
				220020,
				400030,
				600040
			}.Any(t => t == SelectedUUTType.UUTTypeID);

			// TH_SENSOR hides the indicator unit, matching SetHumidityUnit, which leaves the set
			// point unit list empty for that type.
			IsShowIndicatorUnit = SelectedUUTType.UUTTypeID != UUTTypeConstant.TH_SENSOR;

			// 分辨率/分度值 UUTType
			if (new List<int>
			{
				100100,
				100105,
				100110,
				100900,
				1001000,
				1001200
			}.Any(t => t == SelectedUUTType.UUTTypeID) || SelectedUUTType.UUTTypeID == UUTTypeConstant.P_SPHYGMOMANOMETER)
			{
				IsShowDivision = true;
			}
			else
			{
				IsShowDivision = false;
			}

			// The pressure regulator gets a low indicator item: the existing one from tmuSettings,
			// or a new one added to tmuSettings.CalibrationItems so it is validated and saved with
			// the rest. For other types the property is cleared, but an item already in the list
			// stays there.
			if (SelectedUUTType.UUTTypeID == UUTTypeConstant.P_PRESSURE_REGULATOR)
			{
				IsShowIndicatorPointsOfLow = true;
				IndicatorUCalItemOfLow = tmuSettings.CalibrationItems.Where(t => t.CalibrationItemType == UncertaintyCalibrationItemType.IndicationErrorOfLow).FirstOrDefault();
				if (IndicatorUCalItemOfLow == null)
				{
					IndicatorUCalItemOfLow = new DUTMeasuringUncertaintyCalibrationItem(UncertaintyCalibrationItemType.IndicationErrorOfLow);
					tmuSettings.CalibrationItems.Add(IndicatorUCalItemOfLow);
				}
			}
			else
			{
				IsShowIndicatorPointsOfLow = false;
				IndicatorUCalItemOfLow = null;
			}

			// The four humidity types get a humidity item in the same way; for other types
			// IndicatorUCalItemOfHumidity is not cleared and keeps whatever it held.
			if (SelectedUUTType.UUTTypeID == UUTTypeConstant.TH_DIGITAL ||
				SelectedUUTType.UUTTypeID == UUTTypeConstant.TH_MECHANICAL ||
				SelectedUUTType.UUTTypeID == UUTTypeConstant.TH_TRANSMITTER ||
				SelectedUUTType.UUTTypeID == UUTTypeConstant.TH_SENSOR)
			{
				IsShowIndicatorPointsOfHumidity = true;
				IndicatorUCalItemOfHumidity = tmuSettings.CalibrationItems.Where(t => t.CalibrationItemType == UncertaintyCalibrationItemType.IndicationErrorOfHumidity).FirstOrDefault();
				if (IndicatorUCalItemOfHumidity == null)
				{
					IndicatorUCalItemOfHumidity = new DUTMeasuringUncertaintyCalibrationItem(UncertaintyCalibrationItemType.IndicationErrorOfHumidity);
					tmuSettings.CalibrationItems.Add(IndicatorUCalItemOfHumidity);
				}
			}
			else
			{
				IsShowIndicatorPointsOfHumidity = false;
			}

			// Tab choice: hidden indicator points move to set point deviation, and TH_SENSOR moves
			// to the humidity tab; in every other case the current tab stays. Each assignment
			// swaps Points only if the index actually changes.
			if (!IsShowIndicatorPoints)
				SelectedTestIndex = 1;
			if (SelectedUUTType.UUTTypeID == UUTTypeConstant.TH_SENSOR)
				SelectedTestIndex = 4;
		}

		/// <summary>
		/// Picks the unit set by the selected class ID: 100 and any unlisted class use pressure
		/// units, 200 temperature units, and 600 the two-channel humidity form.
		/// </summary>
		private void UnitsInitialization()
		{
			if (SelectedUUTClassType.ClassID == 100)
				SetPressureUnit();
			else if (SelectedUUTClassType.ClassID == 200)
				SetTemperaureUnit();
			else if (SelectedUUTClassType.ClassID == 600)
				SetHumidityUnit();
			else
				SetPressureUnit();
		}

		/// <summary>
		/// Defaults follow the first point of Points only: its Unit becomes the set point unit if
		/// it is a pressure unit name, otherwise the first pressure unit is used. Later points are
		/// not consulted.
		/// </summary>
		private void SetPressureUnit()
		{
			SetpointUnitList.Clear();
			Unit.GetPressureUnits().All(t =>
			{
				this.SetpointUnitList.Add(t.Name);
				return true;
			});
			if (Points != null && Points.Count > 0 && this.SetpointUnitList.Contains(Points.FirstOrDefault().Unit))
				this.SetpointUnit = Points.FirstOrDefault().Unit;
			else
				this.SetpointUnit = SetpointUnitList.FirstOrDefault();

			SelectedOutputSignalType = null;
			// Clearing UncertaintyUnit first lets the fallback block at the end run for every type
			// outside the transmitter branch.
			UncertaintyUnit = string.Empty;
			// Transmitters and sensors may report either pressure or an electric signal. The first
			// point's EUnit is tested against pressure units, then electric units; with no match
			// the channel defaults to the electric signal and the first electric unit. An EUnit
			// found only among electric unit names, for example, keeps that unit with
			// ElectricSignal selected.
			if (SelectedUUTType.UUTTypeID == UUTTypeConstant.P_TRANSMITTER ||
				SelectedUUTType.UUTTypeID == UUTTypeConstant.P_SENSOR)
			{
				UnitList.Clear();
				this.OutputSignalTypeList = SignalType.GetGeneralPressureTransmitterSignalTypes();
				Unit.GetPressureUnits().All(t =>
				{
					this.UnitList.Add(t.Name);
					return true;
				});
				if (Points != null && Points.Count > 0 && UnitList.Contains(Points.FirstOrDefault().EUnit))
				{
					this.UncertaintyUnit = Points.FirstOrDefault().EUnit;
					SelectedOutputSignalType = SignalType.Pressure;
				}
				else
				{
					UnitList.Clear();
					ElectricSignalUnit.GetUnits().All(t =>
					{
						this.UnitList.Add(t.Name);
						return true;
					});
					if (Points != null && Points.Count > 0 && UnitList.Contains(Points.FirstOrDefault().EUnit))
					{
						this.UncertaintyUnit = Points.FirstOrDefault().EUnit;
						SelectedOutputSignalType = SignalType.ElectricSignal;
					}
					else
					{
						SelectedOutputSignalType = SignalType.ElectricSignal;
						UncertaintyUnit = UnitList.FirstOrDefault();
					}
				}
			}

			// Reached for non-transmitter types, or when the transmitter branch found no unit at
			// all; the channel then measures pressure in the first point's EUnit or the first
			// pressure unit.
			if (string.IsNullOrEmpty(UncertaintyUnit))
			{
				UnitList.Clear();
				Unit.GetPressureUnits().All(t =>
				{
					this.UnitList.Add(t.Name);
					return true;
				});
				if (Points != null && Points.Count > 0 && UnitList.Contains(Points.FirstOrDefault().EUnit))
					UncertaintyUnit = Points.FirstOrDefault().EUnit;
				else
					UncertaintyUnit = UnitList.FirstOrDefault();

				SelectedOutputSignalType = SignalType.Pressure;
			}
		}

		/// <summary>
		/// Same scheme as SetPressureUnit, with temperature units, and T_TRANSMITTER as the only
		/// type that can output an electric signal.
		/// </summary>
		private void SetTemperaureUnit()
		{
			SetpointUnitList.Clear();
			Unit.GetTemperatureUnits().All(t =>
			{
				this.SetpointUnitList.Add(t.Name);
				return true;
			});
			if (Points != null && Points.Count > 0 && SetpointUnitList.Contains(Points.FirstOrDefault().Unit))
				this.SetpointUnit = Points.FirstOrDefault().Unit;
			else
				this.SetpointUnit = SetpointUnitList.FirstOrDefault();

			SelectedOutputSignalType = null;
			UncertaintyUnit = string.Empty;
			if (SelectedUUTType.UUTTypeID == UUTTypeConstant.T_TRANSMITTER)
			{
				UnitList.Clear();
				this.OutputSignalTypeList = SignalType.GetGeneralTemperatureTransmitterSignalTypes();
				Unit.GetTemperatureUnits().All(t =>
				{
					this.UnitList.Add(t.Name);
					return true;
				});
				if (Points != null && Points.Count > 0 && UnitList.Contains(Points.FirstOrDefault().EUnit))
				{
					this.UncertaintyUnit = Points.FirstOrDefault().EUnit;
					SelectedOutputSignalType = SignalType.Temperature;
				}
				else
				{
					UnitList.Clear();
					ElectricSignalUnit.GetUnits().All(t =>
					{
						this.UnitList.Add(t.Name);
						return true;
					});
					if (Points != null && Points.Count > 0 && UnitList.Contains(Points.FirstOrDefault().EUnit))
					{
						this.UncertaintyUnit = Points.FirstOrDefault().EUnit;
						SelectedOutputSignalType = SignalType.ElectricSignal;
					}
					else
					{
						SelectedOutputSignalType = SignalType.ElectricSignal;
						UncertaintyUnit = UnitList.FirstOrDefault();
					}
				}
			}

			if (string.IsNullOrEmpty(UncertaintyUnit))
			{
				UnitList.Clear();
				Unit.GetTemperatureUnits().All(t =>
				{
					this.UnitList.Add(t.Name);
					return true;
				});
				if (Points != null && Points.Count > 0 && UnitList.Contains(Points.FirstOrDefault().EUnit))
					UncertaintyUnit = Points.FirstOrDefault().EUnit;
				else
					UncertaintyUnit = UnitList.FirstOrDefault();

				SelectedOutputSignalType = SignalType.Temperature;
			}
		}

		/// <summary>
		/// Humidity types use two channels: the first carries temperature through UnitList and the
		/// points of Points, the second carries humidity through UnitList2 and the humidity item's
		/// points. Both channels and their signal types are reset before being refilled.
		/// </summary>
		private void SetHumidityUnit()
		{
			SetpointUnitList.Clear();
			// For TH_SENSOR the set point list stays empty and SetpointUnit keeps its previous
			// value.
			if (SelectedUUTType.UUTTypeID != UUTTypeConstant.TH_SENSOR)
			{
				Unit.GetTemperatureUnits().All(t =>
				{
					this.SetpointUnitList.Add(t.Name);
					return true;
				});
				if (Points != null && Points.Count > 0 && SetpointUnitList.Contains(Points.FirstOrDefault().Unit))
					this.SetpointUnit = Points.FirstOrDefault().Unit;
				else
					this.SetpointUnit = SetpointUnitList.FirstOrDefault();
			}

			SelectedOutputSignalType = null;
			SelectedOutputSignalType2 = null;
			UncertaintyUnit = string.Empty;
			UncertaintyUnit2 = string.Empty;
			if (SelectedUUTType.UUTTypeID == UUTTypeConstant.TH_TRANSMITTER)
			{
				UnitList.Clear();
				this.OutputSignalTypeList = SignalType.GetGeneralTemperatureTransmitterSignalTypes();
				Unit.GetTemperatureUnits().All(t =>
				{
					this.UnitList.Add(t.Name);
					return true;
				});
				if (Points != null && Points.Count > 0 && UnitList.Contains(Points.FirstOrDefault().EUnit))
				{
					this.UncertaintyUnit = Points.FirstOrDefault().EUnit;
					SelectedOutputSignalType = SignalType.Temperature;
				}
				else
				{
					UnitList.Clear();
					ElectricSignalUnit.GetUnits().All(t =>
					{
						this.UnitList.Add(t.Name);
						return true;
					});
					if (Points != null && Points.Count > 0 && UnitList.Contains(Points.FirstOrDefault().EUnit))
					{
						this.UncertaintyUnit = Points.FirstOrDefault().EUnit;
						SelectedOutputSignalType = SignalType.ElectricSignal;
					}
					else
					{
						SelectedOutputSignalType = SignalType.ElectricSignal;
						UncertaintyUnit = UnitList.FirstOrDefault();
					}
				}
			}

			// TH_SENSOR and TH_TRANSMITTER may output humidity as %RH or as an electric signal,
			// judged from the EUnit of the humidity item's first point; when neither matches, the
			// electric signal and its first unit are chosen.
			if (SelectedUUTType.UUTTypeID == UUTTypeConstant.TH_SENSOR ||
				SelectedUUTType.UUTTypeID == UUTTypeConstant.TH_TRANSMITTER)
			{
				UnitList2.Clear();
				this.OutputSignalTypeList2 = SignalType.GetHumidityTransmitterSignalTypes();
				UnitList2.Add("%RH");
				if (this.IndicatorUCalItemOfHumidity != null && this.IndicatorUCalItemOfHumidity.Points != null && this.IndicatorUCalItemOfHumidity.Points.Count > 0 && UnitList2.Contains(this.IndicatorUCalItemOfHumidity.Points.FirstOrDefault().EUnit))
				{
					this.UncertaintyUnit2 = this.IndicatorUCalItemOfHumidity.Points.FirstOrDefault().EUnit;
					SelectedOutputSignalType2 = SignalType.Humidity;
				}
				else
				{
					UnitList2.Clear();
					ElectricSignalUnit.GetUnits().All(t =>
					{
						this.UnitList2.Add(t.Name);
						return true;
					});
					if (this.IndicatorUCalItemOfHumidity != null && this.IndicatorUCalItemOfHumidity.Points != null && this.IndicatorUCalItemOfHumidity.Points.Count > 0 && UnitList2.Contains(this.IndicatorUCalItemOfHumidity.Points.FirstOrDefault().EUnit))
					{
						this.UncertaintyUnit2 = this.IndicatorUCalItemOfHumidity.Points.FirstOrDefault().EUnit;
						SelectedOutputSignalType2 = SignalType.ElectricSignal;
					}
					else
					{
						SelectedOutputSignalType2 = SignalType.ElectricSignal;
						this.UncertaintyUnit2 = UnitList2.FirstOrDefault();
					}
				}
			}

			// Every other humidity type measures humidity in %RH only.
			if (string.IsNullOrEmpty(this.UncertaintyUnit2))
			{
				UnitList2.Clear();
				UnitList2.Add("%RH");
				if (this.IndicatorUCalItemOfHumidity != null && this.IndicatorUCalItemOfHumidity.Points != null && this.IndicatorUCalItemOfHumidity.Points.Count > 0 && UnitList2.Contains(this.IndicatorUCalItemOfHumidity.Points.FirstOrDefault().EUnit))
					this.UncertaintyUnit2 = this.IndicatorUCalItemOfHumidity.Points.FirstOrDefault().EUnit;
				else
					this.UncertaintyUnit2 = UnitList2.FirstOrDefault();

				SelectedOutputSignalType2 = SignalType.Humidity;
			}

			// Fallback for the temperature channel, the same as in SetTemperaureUnit.
			if (string.IsNullOrEmpty(UncertaintyUnit))
			{
				UnitList.Clear();
				Unit.GetTemperatureUnits().All(t =>
				{
					this.UnitList.Add(t.Name);
					return true;
				});
				if (Points != null && Points.Count > 0 && UnitList.Contains(Points.FirstOrDefault().EUnit))
					UncertaintyUnit = Points.FirstOrDefault().EUnit;
				else
					UncertaintyUnit = UnitList.FirstOrDefault();

				SelectedOutputSignalType = SignalType.Temperature;
			}
		}

		/// <summary>
		/// Runs when another output signal is picked: UnitList is refilled to match and
		/// UncertaintyUnit resets to its first entry, so the previously chosen unit is not kept.
		/// Any signal other than pressure, temperature or humidity is treated as electric, which
		/// also reloads the signal type list for the class.
		/// </summary>
		private void OutputSignalTypeSelectionChanged()
		{
			UnitList.Clear();
			if (SelectedOutputSignalType == SignalType.Pressure)
			{
				Unit.GetPressureUnits().All(t =>
				{
					this.UnitList.Add(t.Name);
					return true;
				});
			}
			else if (SelectedOutputSignalType == SignalType.Temperature)
			{
				Unit.GetTemperatureUnits().All(t =>
				{
					this.UnitList.Add(t.Name);
					return true;
				});
			}
            else if (SelectedOutputSignalType == SignalType.Humidity)
            {
                this.UnitList.Add("%RH");
            }
			else
			{
				if (SelectedUUTClassType.ClassID == 200)
				{
					this.OutputSignalTypeList = SignalType.GetGeneralTemperatureTransmitterSignalTypes();
					ElectricSignalUnit.GetUnits().All(t =>
					{
						this.UnitList.Add(t.Name);
						return true;
					});
				}
				else if (SelectedUUTClassType.ClassID == 600)
				{
					if (SelectedUUTType.UUTTypeID == UUTTypeConstant.TH_SENSOR)
					{
						this.OutputSignalTypeList = SignalType.GetHumidityTransmitterSignalTypes();
						ElectricSignalUnit.GetUnits().All(t =>
						{
							this.UnitList.Add(t.Name);
							return true;
						});
					}
					else
					{
						this.OutputSignalTypeList = SignalType.GetGeneralTemperatureTransmitterSignalTypes();
						ElectricSignalUnit.GetUnits().All(t =>
						{
							this.UnitList.Add(t.Name);
							return true;
						});
					}
				}
				else
				{
					this.OutputSignalTypeList = SignalType.GetGeneralPressureTransmitterSignalTypes();
					ElectricSignalUnit.GetUnits().All(t =>
					{
						this.UnitList.Add(t.Name);
						return true;
					});
				}
			}

			this.UncertaintyUnit = UnitList.FirstOrDefault();
		}

		/// <summary>
		/// Counterpart for the humidity channel. Electric units are offered only for class 600; for
		/// any other class an electric choice leaves UnitList2 empty and UncertaintyUnit2 null.
		/// </summary>
		private void OutputSignalType2SelectionChanged()
		{
			UnitList2.Clear();
			if (SelectedOutputSignalType2 == SignalType.Pressure)
			{
				Unit.GetPressureUnits().All(t =>
				{
					this.UnitList2.Add(t.Name);
					return true;
				});
			}
			else if (SelectedOutputSignalType2 == SignalType.Temperature)
			{
				Unit.GetTemperatureUnits().All(t =>
				{
					this.UnitList2.Add(t.Name);
					return true;
				});
			}
            else if (SelectedOutputSignalType2 == SignalType.Humidity)
            {
                this.UnitList2.Add("%RH");
            }
			else
			{
				if (SelectedUUTClassType.ClassID == 600)
				{
					if (SelectedUUTType.UUTTypeID == UUTTypeConstant.TH_SENSOR)
					{
						OutputSignalTypeList2 = SignalType.GetHumidityTransmitterSignalTypes();
						ElectricSignalUnit.GetUnits().All(t =>
						{
							this.UnitList2.Add(t.Name);
							return true;
						});
					}
					else
					{
						this.OutputSignalTypeList2 = SignalType.GetGeneralTemperatureTransmitterSignalTypes();
						ElectricSignalUnit.GetUnits().All(t =>
						{
							this.UnitList2.Add(t.Name);
							return true;
						});
					}
				}
			}

			this.UncertaintyUnit2 = UnitList2.FirstOrDefault();
		}

		/// <summary>
		/// Blanks any of the four numeric text fields holding text that double.TryParse rejects, so
		/// "12a" becomes empty while "12" stays; empty fields are left alone. After each call these
		/// fields are either empty or numeric.
		/// </summary>
		public void TextChanged()
		{
			double tmp;
			if (!string.IsNullOrEmpty(this.RangeLRV) && !double.TryParse(this.RangeLRV, out tmp))
			{
				this.RangeLRV = string.Empty;
			}
			if (!string.IsNullOrEmpty(this.RangeURV) && !double.TryParse(this.RangeURV, out tmp))
			{
				this.RangeURV = string.Empty;
			}
			if (!string.IsNullOrEmpty(this.Accuracy) && !double.TryParse(this.Accuracy, out tmp))
			{
				this.Accuracy = string.Empty;
			}
			if (!string.IsNullOrEmpty(this.Resolution) && !double.TryParse(this.Resolution, out tmp))
			{
				this.Resolution = string.Empty;
			}
		}

		/// <summary>
		/// Each entry becomes a tuple of ID text, display name and the object itself; All with a
		/// predicate that always returns true simply visits every element. Graduation entries use
		/// UUTTypeID as their ID.
		/// </summary>
		public void CreateGraduationTypeComboBoxViewModel(ObservableCollection<UUTType> tsList, string selectedIDString)
		{
			List<Tuple<string, string, object>> ttsList = new List<Tuple<string, string, object>>();
			tsList.All(t =>
			{
				ttsList.Add(new Tuple<string, string, object>(t.UUTTypeID.ToString(), t.Name, t));
				return true;
			});

			this.GraduationTypeComboBoxViewModel = new MultiSelectComboBoxViewModel(ttsList, selectedIDString);
		}

		/// <summary>
		/// Test solutions are identified by their ID and shown by name.
		/// </summary>
		public void CreateTestSolutionComboBoxViewModel(ObservableCollection<NewTestSolution> tsList, string selectedIDString)
		{
			List<Tuple<string, string, object>> ttsList = new List<Tuple<string, string, object>>();
			tsList.All(t =>
			{
				ttsList.Add(new Tuple<string, string, object>(t.ID, t.Name, t));
				return true;
			});

			this.TestSolutionComboBoxViewModel = new MultiSelectComboBoxViewModel(ttsList, selectedIDString);
		}

		/// <summary>
		/// Devices are identified by DeviceID and shown as name and device number joined by a
		/// slash.
		/// </summary>
		public void CreateLabDeviceComboBoxViewModel(ObservableCollection<LabDeviceView> references, string selectedIDString)
		{
			List<Tuple<string, string, object>> ttsList = new List<Tuple<string, string, object>>();
			references.All(t =>
			{
				ttsList.Add(new Tuple<string, string, object>(t.DeviceID, string.Format("{0}/{1}", t.DeviceName, t.DeviceNo), t));
				return true;
			});

			this.LabDeviceComboBoxViewModel = new MultiSelectComboBoxViewModel(ttsList, selectedIDString);
		}

		/// <summary>
		/// Built the same way as the lab device list, from the multimeter cache of the current
		/// class.
		/// </summary>
		public void CreateMultimeterComboBoxViewModel(ObservableCollection<LabDeviceView> multimeterList, string selectedIDString)
		{
			List<Tuple<string, string, object>> ttsList = new List<Tuple<string, string, object>>();
			multimeterList.All(t =>
			{
				ttsList.Add(new Tuple<string, string, object>(t.DeviceID, string.Format("{0}/{1}", t.DeviceName, t.DeviceNo), t));
				return true;
			});

			this.MultimeterComboBoxViewModel = new MultiSelectComboBoxViewModel(ttsList, selectedIDString);
		}

		/// <summary>
		/// New points start with zero set point and zero uncertainty; they are renumbered and the
		/// new last point becomes the selection. Nothing happens while no item's points are shown.
		/// </summary>
		private void AddSetPoint()
		{
			if (Points == null)
				return;

			Points.Add(new DUTMeasuringUncertaintySetPoint() { SetPoint = 0, UncertaintyValue = 0 });

			RefreshSetPointsSequenceNumber();
			SelectedSetPoint = Points.LastOrDefault();
		}

		/// <summary>
		/// The copy goes in at the selected point's index, so it lands before the original and
		/// becomes the selection. With points A, B, C and B selected, the result is A, copy of B,
		/// B, C with the copy selected.
		/// </summary>
		private void InsertSetPoint()
		{
			int index = this.Points.IndexOf(SelectedSetPoint);
			var insertedPoint = this.SelectedSetPoint.Clone();
			this.Points.Insert(index, insertedPoint);
			RefreshSetPointsSequenceNumber();
			this.SelectedSetPoint = this.Points[index];
		}

		/// <summary>
		/// After removal the selection moves to the point that took the old index, or to the new
		/// last point when the removed one was last. With A, B, C: deleting C selects B, deleting B
		/// selects C, deleting A selects B. The loop ends at the latest at index 0.
		/// </summary>
		private void DeleteSetPoint()
		{
			int index = this.Points.IndexOf(SelectedSetPoint);
			Points.Remove(SelectedSetPoint);
			if (Points.Count == 0)
			{
				SelectedSetPoint = null;
			}
			else
			{
				while (true)
				{
					if (index == 0)
					{
						SelectedSetPoint = Points[0];
						break;
					}
					if (index < Points.Count)
					{
						SelectedSetPoint = Points[index];
						break;
					}

					index--;
					if (index < 0)
						break;
				}
			}

			RefreshSetPointsSequenceNumber();
		}

		/// <summary>
		/// Numbering of the shown points is left to SequencingService; this runs whenever Points is
		/// replaced and after each add, insert or delete.
		/// </summary>
		private void RefreshSetPointsSequenceNumber()
		{
			SequencingService.SetCollectionSequence(this.Points);
		}
	}
}
