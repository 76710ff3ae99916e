/*
 * Drives a dialog that edits the calibration profile of a pressure controller under test and keeps
 * its process parameters in the JJG1107 INI file. The constructor wires the commands, checks that
 * the configuration's first UUT is a PressureControllerInfo and fills the option lists. It then
 * calls InitializeProfile, which builds or reuses the profile, overlays values read from the INI
 * file and selects the first test item. Selecting a test item sets the bounds for its set point
 * counts and enables saving. Sub-dialogs shown through the injected IUIVisualizer edit stability,
 * altitude correction and alarm settings, either in place on Profile or through a clone that
 * replaces it. Save checks every item's set points against the range, writes the parameters back
 * to the INI file, stores Profile in the configuration and closes the window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Windows.Mvvm;
using System.Collections.ObjectModel;
using System.Windows;
using Cal2.Wpf.Business.ViewModels;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.PressureTestConfiguration.Controls;
using System.ComponentModel.Composition;
using Cal2.Windows.Interfaces;

namespace Cal2.Wpf.Modules.PressureControllerTestProgram.ViewModels
{
	/// <summary>
	/// Holds the editing state for one pressure controller profile: the profile itself, its
	/// per-test-item set point settings, the selected item and the bounds the set point count
	/// inputs may take. Properties notify through SetPropertyValue, whose bool result, as the
	/// SelectedTestItem setter uses it, tells whether the stored value changed.
	/// </summary>
	[ExportViewModel("Cal2_TestConfig_PressureControllerProfileWindowViewModel")]
	public class PressureControllerProfileWindowViewModel : ViewModel
	{
		/// <summary>
		/// Built from Profile.GetSetPointItemList in InitializeProfile and rebuilt whenever a
		/// calibration item is toggled, so its entries are replaced by new ones after such a
		/// toggle.
		/// </summary>
		private ObservableCollection<TestItemCalibrationPointSettings> _TestItemPointProfileList;

		public ObservableCollection<TestItemCalibrationPointSettings> TestItemPointProfileList
		{
			get
			{
				return _TestItemPointProfileList;
			}
			set
			{
				this.SetPropertyValue(ref _TestItemPointProfileList, value, "TestItemPointProfileList");
			}
		}

		private TestItemCalibrationPointSettings _SelectedTestItem;

		public TestItemCalibrationPointSettings SelectedTestItem
		{
			get
			{
				return _SelectedTestItem;
			}
			set
			{
				// Before the selection moves, the outgoing item gets a RefreshData call; its bool
				// result is ignored here, whereas Save aborts when the same call returns false.
				if (_SelectedTestItem != null)
				{
					_SelectedTestItem.RefreshData();
				}
				// Bounds and CanSave are updated only when SetPropertyValue reports a real change;
				// assigning the item already selected does nothing beyond the RefreshData call
				// above.
				if (this.SetPropertyValue(ref _SelectedTestItem, value, "SelectedTestItem"))
				{
					// A null selection leaves the previous bounds in place; only CanSave is
					// raised, and it now reads false.
					if (value != null)
					{
						// The response-time test item allows 1 to 5 positive and 0 to 5 negative
						// set points; every other item allows 2 to 100 positive and 1 to 100
						// negative. Selecting an ordinary item after the response-time item, for
						// example, widens the positive maximum from 5 to 100 and raises the
						// minimum from 1 to 2.
						if (value.TestItemID.Equals(PressureControllerCalibrationProfile.ControlResponseTimeTestItemID))
						{
							IsSelectedResponseTimeTestItem = true;
							SetPointNumberMaximum = 5;
							SetPointNumberMinimum = 1;
							NegativeSetPointNumberMaximum = 5;
							NegativeSetPointNumberMinimum = 0;
						}
						else
						{
							IsSelectedResponseTimeTestItem = false;
							SetPointNumberMaximum = 100;
							SetPointNumberMinimum = 2;
							NegativeSetPointNumberMaximum = 100;
							NegativeSetPointNumberMinimum = 1;
						}
					}
					// CanSave is computed from the selection, so its change has to be announced
					// here for bound controls to see the new value.
					RaisePropertyChanged("CanSave");
				}
			}
		}

		private bool _IsSelectedResponseTimeTestItem = false;

		public bool IsSelectedResponseTimeTestItem
		{
			get
			{
				return _IsSelectedResponseTimeTestItem;
			}
			set
			{
				this.SetPropertyValue(ref _IsSelectedResponseTimeTestItem, value, "IsSelectedResponseTimeTestItem");
			}
		}

		/// <summary>
		/// Bounds for the set point count inputs; all four start at 0 and are set only by the
		/// SelectedTestItem setter.
		/// </summary>
		private int _SetPointNumberMaximum = 0;

		public int SetPointNumberMaximum
		{
			get
			{
				return _SetPointNumberMaximum;
			}
			set
			{
				this.SetPropertyValue(ref _SetPointNumberMaximum, value, "SetPointNumberMaximum");
			}
		}

		private int _SetPointNumberMinimum = 0;

		public int SetPointNumberMinimum
		{
			get
			{
				return _SetPointNumberMinimum;
			}
			set
			{
				this.SetPropertyValue(ref _SetPointNumberMinimum, value, "SetPointNumberMinimum");
			}
		}

		private int _NegativeSetPointNumberMaximum = 0;

		public int NegativeSetPointNumberMaximum
		{
			get
			{
				return _NegativeSetPointNumberMaximum;
			}
			set
			{
				this.SetPropertyValue(ref _NegativeSetPointNumberMaximum, value, "NegativeSetPointNumberMaximum");
			}
		}

		private int _NegativeSetPointNumberMinimum = 0;

		public int NegativeSetPointNumberMinimum
		{
			get
			{
				return _NegativeSetPointNumberMinimum;
			}
			set
			{
				this.SetPropertyValue(ref _NegativeSetPointNumberMinimum, value, "NegativeSetPointNumberMinimum");
			}
		}

		/// <summary>
		/// Copied once in the constructor from the global EnableEnvironmentDevice flag.
		/// </summary>
		private bool _IsShowEnviromentDeviceOverRangeAlarmConfig = false;

		public bool IsShowEnviromentDeviceOverRangeAlarmConfig
		{
			get
			{
				return _IsShowEnviromentDeviceOverRangeAlarmConfig;
			}
			set
			{
				this.SetPropertyValue(ref _IsShowEnviromentDeviceOverRangeAlarmConfig, value, () => IsShowEnviromentDeviceOverRangeAlarmConfig);
			}
		}

		private ObservableCollection<BusinessType> _BusinessTypeList;

		public ObservableCollection<BusinessType> BusinessTypeList
		{
			get
			{
				return _BusinessTypeList;
			}
			set
			{
				this.SetPropertyValue(ref _BusinessTypeList, value, "BusinessTypeList");
			}
		}

		/// <summary>
		/// Stays Hidden unless the standard type is JJG and more than one business type exists; see
		/// the constructor.
		/// </summary>
		private Visibility _BizTypeVisibility = Visibility.Hidden;

		public Visibility BizTypeVisibility
		{
			get
			{
				return _BizTypeVisibility;
			}
			set
			{
				this.SetPropertyValue(ref _BizTypeVisibility, value, "BizTypeVisibility");
			}
		}

		/// <summary>
		/// InitializeProfile loads this from the INI file and Save writes its TypeID back, so the
		/// last saved choice becomes the starting value for the next window.
		/// </summary>
		private BusinessType _BusinessType;

		public BusinessType BusinessType
		{
			get
			{
				return _BusinessType;
			}
			set
			{
				this.SetPropertyValue(ref _BusinessType, value, "BusinessType");
			}
		}

		private ObservableCollection<string> _WorkMediumList;

		public ObservableCollection<string> WorkMediumList
		{
			get
			{
				return _WorkMediumList;
			}
			set
			{
				this.SetPropertyValue(ref _WorkMediumList, value, "WorkMediumList");
			}
		}

		private string _WorkMedium;

		public string WorkMedium
		{
			get
			{
				return _WorkMedium;
			}
			set
			{
				this.SetPropertyValue(ref _WorkMedium, value, "WorkMedium");
			}
		}

		private string _Title;

		public string Title
		{
			get
			{
				return _Title;
			}
			set
			{
				this.SetPropertyValue(ref _Title, value, "Title");
			}
		}

		/// <summary>
		/// Filled by MEF composition; the dialog commands call ShowDialog on it, so they depend on
		/// composition having happened before they run.
		/// </summary>
		[Import]
		internal IUIVisualizer _uiVisualizer = null;

		public IDelegateCommand SearchCommand
		{
			get;
			private set;
		}

		public IDelegateCommand OKCommand
		{
			get;
			private set;
		}

		public IDelegateCommand SetPointNumberChangedCommand
		{
			get;
			private set;
		}

		public IDelegateCommand CalibrationItemCheckChangedCommand
		{
			get;
			private set;
		}

		public IDelegateCommand ReferenceStableConfigCommand
		{
			get;
			private set;
		}

		public IDelegateCommand AltitudeDifferenceCorrectionCommand
		{
			get;
			private set;
		}

		public IDelegateCommand OnBusinessTypeCheckedCommand
		{
			get;
			private set;
		}

		public IDelegateCommand ControlTestItemStableConfigCommand
		{
			get;
			private set;
		}

		public IDelegateCommand EnvironmentDeviceAlarmSettingCommand
		{
			get;
			private set;
		}

		/// <summary>
		/// Set to false for JJG configurations in the constructor; otherwise it stays true.
		/// </summary>
		private bool _IsSetPointModeVisible = true;

		public bool IsSetPointModeVisible
		{
			get
			{
				return _IsSetPointModeVisible;
			}
			set
			{
				this.SetPropertyValue(ref _IsSetPointModeVisible, value, "IsSetPointModeVisible");
			}
		}

		/// <summary>
		/// The altitude and alarm dialogs replace this with an edited clone, while the two
		/// stable-condition dialogs write into the current instance.
		/// </summary>
		private PressureControllerCalibrationProfile _Profile;

		public PressureControllerCalibrationProfile Profile
		{
			get
			{
				return _Profile;
			}
			set
			{
				this.SetPropertyValue(ref _Profile, value, "Profile");
			}
		}

		private ObservableCollection<string> _CalPlaceList;

		public ObservableCollection<string> CalPlaceList
		{
			get
			{
				return _CalPlaceList;
			}
			set
			{
				this.SetPropertyValue(ref _CalPlaceList, value, () => CalPlaceList);
			}
		}

		/// <summary>
		/// Set once in the constructor: true only when the first UUT's range type is Compound.
		/// </summary>
		private bool _IsNegRangeAndPosRangeExist;

		public bool IsNegRangeAndPosRangeExist
		{
			get
			{
				return _IsNegRangeAndPosRangeExist;
			}
			set
			{
				this.SetPropertyValue(ref _IsNegRangeAndPosRangeExist, value, "IsNegRangeAndPosRangeExist");
			}
		}

		private bool _IsCalibrationMode;

		public bool IsCalibrationMode
		{
			get
			{
				return _IsCalibrationMode;
			}
			set
			{
				this.SetPropertyValue(ref _IsCalibrationMode, value, "IsCalibrationMode");
			}
		}

		/// <summary>
		/// The OK command is enabled only while a test item is selected; the SelectedTestItem
		/// setter raises the change for this property.
		/// </summary>
		public bool CanSave
		{
			get
			{
				return SelectedTestItem != null;
			}
		}

		private ObservableCollection<CalibrationPointDivisionMethod> _PointDivisionMethodList;

		public ObservableCollection<CalibrationPointDivisionMethod> PointDivisionMethodList
		{
			get
			{
				return _PointDivisionMethodList;
			}
			set
			{
				this.SetPropertyValue(ref _PointDivisionMethodList, value, "PointDivisionMethodList");
			}
		}

		private bool _IsShowCalPlace = true;

		public bool IsShowCalPlace
		{
			get
			{
				return _IsShowCalPlace;
			}
			set
			{
				this.SetPropertyValue(ref _IsShowCalPlace, value, () => IsShowCalPlace);
			}
		}

		private bool _IsShowAtmosphere = true;

		public bool IsShowAtmosphere
		{
			get
			{
				return _IsShowAtmosphere;
			}
			set
			{
				this.SetPropertyValue(ref _IsShowAtmosphere, value, () => IsShowAtmosphere);
			}
		}

		/// <summary>
		/// Set to the current time when CalDateOnlyToadyOrLater is on; otherwise left null.
		/// </summary>
		private DateTime? _CalDateStartSelect;

		public DateTime? CalDateStartSelect
		{
			get
			{
				return _CalDateStartSelect;
			}
			set
			{
				this.SetPropertyValue(ref _CalDateStartSelect, value, () => CalDateStartSelect);
			}
		}

		/// <summary>
		/// InitializeProfile reads the first UUT and Configuration from this object, and Save
		/// stores the finished profile back into its Profile property.
		/// </summary>
		protected TestProgramConfiguration testConfig;

		/// <summary>
		/// Commands are wired first, then lists and visibility flags are set from the configuration
		/// and global settings. The UUT check must come before InitializeProfile, which casts
		/// UUTObjects[0] again and uses it without a check; a missing or empty UUT list, or a first
		/// UUT that isn't a PressureControllerInfo, throws ArgumentException.
		/// </summary>
		public PressureControllerProfileWindowViewModel(TestProgramConfiguration config, PressureControllerCalibrationProfile profile)
		{
			SearchCommand = new DelegateCommand(SearchProfile);
			OKCommand = new DelegateCommand(Save, () => CanSave);
			CalibrationItemCheckChangedCommand = new DelegateCommand<RoutedEventArgs>(OnCalibrationItemCheckChanged);
			SetPointNumberChangedCommand = new DelegateCommand(OnSetPointNumberChanged);
			ReferenceStableConfigCommand = new DelegateCommand(ReferenceStableConfig);
			AltitudeDifferenceCorrectionCommand = new DelegateCommand(NewAltitudeDifferenceCorrection);
			OnBusinessTypeCheckedCommand = new DelegateCommand(new Action<object>(OnBusinessTypeChecked));
			ControlTestItemStableConfigCommand = new DelegateCommand(ControlTestItemStableConfig);
			EnvironmentDeviceAlarmSettingCommand = new DelegateCommand(EnvironmentDeviceAlarmSetting);

			testConfig = config;
			IsNegRangeAndPosRangeExist = false;
			IsShowEnviromentDeviceOverRangeAlarmConfig = GlobalParam.Instance.EnableEnvironmentDevice;
			BusinessTypeList = BusinessType.GetAllTypes();
			// The null-conditional Count comparison is false for a null list, so a missing list
			// keeps the selector hidden.
			BizTypeVisibility = config.Configuration.StandardType == IndustryStandardType.JJG && BusinessTypeList?.Count > 1 ? Visibility.Visible : Visibility.Hidden;
			WorkMediumList = WorkMediumHelper.GetAllGaugeData();
			// A null or empty medium in the configuration falls back to the first known medium, or
			// to null if WorkMediumHelper returns no entries.
			if (string.IsNullOrEmpty(config.WorkMedium))
				WorkMedium = WorkMediumList.FirstOrDefault();
			else
				WorkMedium = config.WorkMedium;
			// JJG configurations use the plain profile title and hide the set point mode; any
			// other standard uses the calibration profile title.
			if (testConfig.Configuration.StandardType == IndustryStandardType.JJG)
			{
				Title = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCONFIGURATION_PROFILE");
				IsSetPointModeVisible = false;
			}
			else
			{
				Title = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCONFIGURATION_CALIBRATIONPROFILE");
			}
			if (config.UUTObjects == null || config.UUTObjects.Count == 0) throw new ArgumentException("uut objects is null");
			PressureControllerInfo uut = config.UUTObjects[0] as PressureControllerInfo;
			if (uut == null) throw new ArgumentException("uut is null");
			// Only the first UUT is considered; further entries in UUTObjects are not read here.
			if (uut.Range.RangeType == PressureRangeType.Compound)
				IsNegRangeAndPosRangeExist = true;
			if (GlobalParam.Instance.CalDateOnlyToadyOrLater)
			{
				this.CalDateStartSelect = DateTime.Now;
			}
			// Profile is assigned before InitializeProfile because that method starts from the
			// Profile property.
			Profile = profile;
			InitializeProfile();
			IsShowCalPlace = GlobalParam.Instance.ProfileParameterDisplay.IsShowCalPlace;
			IsShowAtmosphere = GlobalParam.Instance.ProfileParameterDisplay.IsShowAtmosphere;
		}

		/// <summary>
		/// Makes sure Profile exists and matches the UUT range, then overlays stored parameters
		/// from the JJG1107 INI file and rebuilds the test item list. A new profile, or one whose
		/// Range is null or differs from the UUT's, has its test items regenerated; a given profile
		/// with the same range keeps its items. Environment info is fetched through GlobalDAO on
		/// every call.
		/// </summary>
		protected void InitializeProfile()
		{
			PressureControllerCalibrationProfile profile = Profile;
			PressureControllerInfo uut = testConfig.UUTObjects[0] as PressureControllerInfo;
			bool needInit = false;
			// With no profile, a fresh one is built with symmetric division, the UUT range, the
			// current time and the logged-in user's full name as verifier.
			if (profile == null)
			{
				profile = new PressureControllerCalibrationProfile();
				profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
				profile.Range = uut.Range;
				profile.CalibrationDate = DateTime.Now;
				profile.Verifier = GlobalParam.Instance.LoginUser.FullName;
				needInit = true;
			}
			else if (profile.Range == null || profile.Range != uut.Range)
			{
				profile.Range = uut.Range;
				needInit = true;
			}
			// RoundItemSetPoint runs after InitializeTestItemProfile so that it acts on the items
			// just generated for the new range.
			if (needInit)
			{
				profile.InitializeTestItemProfile(testConfig.Configuration, uut);
				profile.RoundItemSetPoint();
			}
			Profile = profile;
			GlobalDAO.GetEnvironmentInfo(profile);
			#region [Get Calibration Parameter of Ini File]
			// Each key follows one pattern: a missing or empty value either keeps the profile's
			// current value or sets a fixed default, depending on the key, and a value that fails
			// to parse keeps the current value. Boolean keys treat only "1" as true, so any other
			// text, such as "true", reads as false.
			string n = string.Empty;
			// OverPressure, OverPressure2, Exercise, ExerciseCount and both OverDuration and
			// OverPercent keys have no default, so when absent the profile keeps whatever it was
			// built or loaded with.
			n = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "JJG1107PressureControllerCalibrationConfig.ini", "CalibritionProcessParam", "OverPressure");
			if (!string.IsNullOrEmpty(n))
				profile.IsOverPressure = (n == "1" ? true : false);
			n = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "JJG1107PressureControllerCalibrationConfig.ini", "CalibritionProcessParam", "OverPressure2");
			if (!string.IsNullOrEmpty(n))
				profile.IsOverPressure2 = (n == "1" ? true : false);

			n = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "JJG1107PressureControllerCalibrationConfig.ini", "CalibritionProcessParam", "Exercise");
			if (!string.IsNullOrEmpty(n))
				profile.EnableExercise = (n == "1" ? true : false);
			n = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "JJG1107PressureControllerCalibrationConfig.ini", "CalibritionProcessParam", "ExerciseCount");
			if (!string.IsNullOrEmpty(n))
			{
				int i = 0;
				if (int.TryParse(n, out i))
					profile.ExerciseCount = i;
			}
			n = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "JJG1107PressureControllerCalibrationConfig.ini", "CalibritionProcessParam", "OverDuration");
			if (!string.IsNullOrEmpty(n))
			{
				double d = double.NaN;
				if (DataConverter.ICStringToDouble(n, out d))
					profile.OverDuration = d;
			}
			n = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "JJG1107PressureControllerCalibrationConfig.ini", "CalibritionProcessParam", "OverDuration2");
			if (!string.IsNullOrEmpty(n))
			{
				double d = double.NaN;
				if (DataConverter.ICStringToDouble(n, out d))
					profile.OverDuration2 = d;
			}
			n = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "JJG1107PressureControllerCalibrationConfig.ini", "CalibritionProcessParam", "OverPercent");
			if (!string.IsNullOrEmpty(n))
			{
				double d = double.NaN;
				if (DataConverter.ICStringToDouble(n, out d))
					profile.OverPercent = d;
			}
			n = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "JJG1107PressureControllerCalibrationConfig.ini", "CalibritionProcessParam", "OverPercent2");
			if (!string.IsNullOrEmpty(n))
			{
				double d = double.NaN;
				if (DataConverter.ICStringToDouble(n, out d))
					profile.OverPercent2 = d;
			}
			// From here the JudgeStable keys fall back to defaults when absent: false for both
			// switches, 0.01 stability, 1.0 allowed deviation, 0.01 negative deviation, 9 data
			// points and 3 for the collection time.
			n = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "JJG1107PressureControllerCalibrationConfig.ini", "JudgeStable", "IsReferenceJudgeStable");
			if (!string.IsNullOrEmpty(n))
				profile.IsReferenceJudgeStable = (n == "1" ? true : false);
			else
				profile.IsReferenceJudgeStable = false;
			n = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "JJG1107PressureControllerCalibrationConfig.ini", "JudgeStable", "StabilityParameter");
			if (!string.IsNullOrEmpty(n))
			{
				double d = double.NaN;
				if (DataConverter.ICStringToDouble(n, out d))
					profile.StabilityParameter = d;
			}
			else
				profile.StabilityParameter = 0.01;
			n = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "JJG1107PressureControllerCalibrationConfig.ini", "JudgeStable", "AllowDeviationParameter");
			if (!string.IsNullOrEmpty(n))
			{
				double d = double.NaN;
				if (DataConverter.ICStringToDouble(n, out d))
					profile.AllowDeviationParameter = d;
			}
			else
				profile.AllowDeviationParameter = 1.0;
			n = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "JJG1107PressureControllerCalibrationConfig.ini", "JudgeStable", "IsEnableNegativeAllowDeviationParameter");
			if (!string.IsNullOrEmpty(n))
				profile.IsEnableNegativeAllowDeviationParameter = (n == "1" ? true : false);
			else
				profile.IsEnableNegativeAllowDeviationParameter = false;
			n = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "JJG1107PressureControllerCalibrationConfig.ini", "JudgeStable", "NegativeAllowDeviationParameter");
			if (!string.IsNullOrEmpty(n))
			{
				double d = double.NaN;
				if (DataConverter.ICStringToDouble(n, out d))
					profile.NegativeAllowDeviationParameter = d;
			}
			else
				profile.NegativeAllowDeviationParameter = 0.01;
			n = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "JJG1107PressureControllerCalibrationConfig.ini", "JudgeStable", "LimitDataSize");
			if (!string.IsNullOrEmpty(n))
			{
				int i = 0;
				if (int.TryParse(n, out i))
					profile.LimitDataSize = i;
			}
			else
				profile.LimitDataSize = 9;
			n = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "JJG1107PressureControllerCalibrationConfig.ini", "JudgeStable", "LimitCollectionTime");
			if (!string.IsNullOrEmpty(n))
			{
				int i = 0;
				if (int.TryParse(n, out i))
					profile.LimitCollectionTime = i;
			}
			else
				profile.LimitCollectionTime = 3;
			// The control test item keys default to a delay of 0, 50 data points and 2500 for the
			// collection time, the stored form of a dialog value of 2.5 (see
			// ControlTestItemStableConfig).
			n = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "JJG1107PressureControllerCalibrationConfig.ini", "ControlTestItemParam", "ControlTestItemDelayCollectSecond");
			if (!string.IsNullOrEmpty(n))
			{
				int i = 0;
				if (int.TryParse(n, out i))
					profile.ControlTestItemDelayCollectSecond = i;
			}
			else
				profile.ControlTestItemDelayCollectSecond = 0;
			n = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "JJG1107PressureControllerCalibrationConfig.ini", "ControlTestItemParam", "ControlTestItemStableParamOfLimitDataSize");
			if (!string.IsNullOrEmpty(n))
			{
				int i = 0;
				if (int.TryParse(n, out i))
					profile.ControlTestItemStableParamOfLimitDataSize = i;
			}
			else
				profile.ControlTestItemStableParamOfLimitDataSize = 50;
			n = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "JJG1107PressureControllerCalibrationConfig.ini", "ControlTestItemParam", "ControlTestItemStableParamOfLimitCollectionTime");
			if (!string.IsNullOrEmpty(n))
			{
				int i = 0;
				if (int.TryParse(n, out i))
					profile.ControlTestItemStableParamOfLimitCollectionTime = i;
			}
			else
				profile.ControlTestItemStableParamOfLimitCollectionTime = 2500;
			// The alarm switch keeps its current value when absent; the limits below default to 50
			// and 110 for atmosphere, 0 and 85 for humidity and 19 and 21 for temperature.
			n = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "JJG1107PressureControllerCalibrationConfig.ini", "EnvironmentOverRangeAlarm", "IsEnableEnvironmentInfoOverRangeAlarm");
			if (!string.IsNullOrEmpty(n))
				profile.IsEnableEnvironmentInfoOverRangeAlarm = (n == "1" ? true : false);

			n = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "JJG1107PressureControllerCalibrationConfig.ini", "EnvironmentOverRangeAlarm", "AtmosphereAlarmLower");
			if (!string.IsNullOrEmpty(n))
			{
				double d = double.NaN;
				if (DataConverter.ICStringToDouble(n, out d))
					profile.AtmosphereAlarmLower = d;
			}
			else
				profile.AtmosphereAlarmLower = 50.0;
			n = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "JJG1107PressureControllerCalibrationConfig.ini", "EnvironmentOverRangeAlarm", "AtmosphereAlarmUpper");
			if (!string.IsNullOrEmpty(n))
			{
				double d = double.NaN;
				if (DataConverter.ICStringToDouble(n, out d))
					profile.AtmosphereAlarmUpper = d;
			}
			else
				profile.AtmosphereAlarmUpper = 110.0;
			n = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "JJG1107PressureControllerCalibrationConfig.ini", "EnvironmentOverRangeAlarm", "HumidityAlarmLower");
			if (!string.IsNullOrEmpty(n))
			{
				double d = double.NaN;
				if (DataConverter.ICStringToDouble(n, out d))
					profile.HumidityAlarmLower = d;
			}
			else
				profile.HumidityAlarmLower = 0.0;
			n = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "JJG1107PressureControllerCalibrationConfig.ini", "EnvironmentOverRangeAlarm", "HumidityAlarmUpper");
			if (!string.IsNullOrEmpty(n))
			{
				double d = double.NaN;
				if (DataConverter.ICStringToDouble(n, out d))
					profile.HumidityAlarmUpper = d;
			}
			else
				profile.HumidityAlarmUpper = 85.0;
			n = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "JJG1107PressureControllerCalibrationConfig.ini", "EnvironmentOverRangeAlarm", "TemperatureAlarmLower");
			if (!string.IsNullOrEmpty(n))
			{
				double d = double.NaN;
				if (DataConverter.ICStringToDouble(n, out d))
					profile.TemperatureAlarmLower = d;
			}
			else
				profile.TemperatureAlarmLower = 19.0;
			n = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "JJG1107PressureControllerCalibrationConfig.ini", "EnvironmentOverRangeAlarm", "TemperatureAlarmUpper");
			if (!string.IsNullOrEmpty(n))
			{
				double d = double.NaN;
				if (DataConverter.ICStringToDouble(n, out d))
					profile.TemperatureAlarmUpper = d;
			}
			else
				profile.TemperatureAlarmUpper = 21.0;
			// The business type falls back to Verification when the key is missing or not an
			// integer; an integer is handed to BusinessType.Parse as is.
			n = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "JJG1107PressureControllerCalibrationConfig.ini", "BusinessType", "Type");
			int bType = 0;
			if (!string.IsNullOrEmpty(n) && int.TryParse(n, out bType))
				BusinessType = BusinessType.Parse(bType);
			else
				BusinessType = BusinessType.Verification;
			#endregion
			// Clearing the selection first makes the later assignment count as a change even if
			// the first list entry is the object already selected, so the bounds and CanSave are
			// recomputed.
			SelectedTestItem = null;
			TestItemPointProfileList = profile.GetSetPointItemList();
			if (TestItemPointProfileList != null && TestItemPointProfileList.Count > 0)
				SelectedTestItem = TestItemPointProfileList[0];
			// Carriage returns are stripped before splitting on newlines so CRLF and LF lists give
			// the same entries; an empty setting yields a list with one empty string.
			CalPlaceList = new ObservableCollection<string>(GlobalParam.Instance.CalPlaceListString.Replace("\r", "").Split('\n'));
			if (Profile != null)
			{
				// Only an unset place is filled in, from the logged-in user's default laboratory;
				// if there is none, CalPlace stays null.
				if (Profile.CalPlace == null)
				{
					var u = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);
					if (u != null)
						Profile.CalPlace = u.CalPlace;
				}
				string curUnit = GlobalParam.Instance.AmbientTemperatureUnit.Name;
				// When the stored temperature unit differs from the current ambient unit, the
				// temperature and both bounds of the environment range are converted. The
				// temperature is formatted to two decimals and the bounds rounded to two places;
				// each bound changes only if its own conversion succeeds, and nothing changes at
				// all if the temperature's conversion fails.
				if (Profile.TemperatureUnit != curUnit)
				{
					string t1 = Profile.Temperature;
					string t2 = Profile.EnvitonmentTemperatureRange?.Down.ToString();
					string t3 = Profile.EnvitonmentTemperatureRange?.Up.ToString();
					string u1 = Profile.TemperatureUnit;
					// TryParseAmbientTemperatureToUnit rewrites both value and unit through its
					// ref parameters, which is why u1 is reset to the stored unit before each of
					// the next two calls and the first result unit is kept in newUnit.
					if (CalibrationInfo.TryParseAmbientTemperatureToUnit(curUnit, ref t1, ref u1))
					{
						Profile.Temperature = double.Parse(t1).ToString("#0.00");
						string newUnit = u1;
						u1 = Profile.TemperatureUnit;
						if (CalibrationInfo.TryParseAmbientTemperatureToUnit(curUnit, ref t2, ref u1))
						{
							Profile.EnvitonmentTemperatureRange.Down = Math.Round(double.Parse(t2), 2);
						}
						u1 = Profile.TemperatureUnit;
						if (CalibrationInfo.TryParseAmbientTemperatureToUnit(curUnit, ref t3, ref u1))
						{
							Profile.EnvitonmentTemperatureRange.Up = Math.Round(double.Parse(t3), 2);
							Profile.TemperatureUnit = u1;
						}
						Profile.TemperatureUnit = newUnit;
					}
				}
			}
		}

		/// <summary>
		/// Rounds every point to one shared number of decimals: the largest digit count
		/// GetDataDigits reports among them. For set points 1.5, 2.25 and 3 the counts 1, 2 and 0
		/// give 2, so each BindingSetPoint is rounded to 2 decimals. Null input returns at once and
		/// an empty sequence does nothing; the sequence is enumerated twice, so it must yield the
		/// same points both times.
		/// </summary>
		public void RoundSetPoint(IEnumerable<CalibrationPointInfo> points)
		{
			int digit = 0;
			if (points == null)
				return;
			foreach (var data in points)
			{
				int dig = DecimalDigitsRound.GetDataDigits(data.SetPoint);
				digit = digit > dig ? digit : dig;
			}
			foreach (var data in points)
			{
				data.BindingSetPoint = DecimalDigitsRound.Round(data.SetPoint, digit);
			}
		}

		#region [Command]

		protected void SearchProfile()
		{

		}

		/// <summary>
		/// Hands the live profile to the stable-condition dialog and copies its six
		/// reference-stability values back only when the dialog returns true; on false or null
		/// nothing is copied. These values reach the INI file only when Save runs.
		/// </summary>
		private void ReferenceStableConfig()
		{
			StableConditionConfigViewModel vm = new StableConditionConfigViewModel(Profile);
			bool? isOk = _uiVisualizer.ShowDialog("Cal2UIPressureProfileStableConditionConfigView", vm);
			if (isOk.HasValue && isOk.Value)
			{
				Profile.StabilityParameter = vm.StabilityParameter;
				Profile.AllowDeviationParameter = vm.AllowDeviationParameter;
				Profile.IsEnableNegativeAllowDeviationParameter = vm.IsEnableNegativeAllowDeviationParameter;
				Profile.NegativeAllowDeviationParameter = vm.NegativeAllowDeviationParameter;
				Profile.LimitDataSize = vm.LimitDataSize;
				Profile.LimitCollectionTime = vm.LimitCollectionTime;
			}
		}

		/// <summary>
		/// The collection time coming back from the dialog is multiplied by 1000 before storing:
		/// 2.5 becomes 2500, and the int cast drops any remaining fraction, so 2.5004 also gives
		/// 2500. Delay and data size are copied unchanged, and only on a true result.
		/// </summary>
		private void ControlTestItemStableConfig()
		{
			var prof = Profile;
			ControlTestItemStableConfigViewModel vm = new ControlTestItemStableConfigViewModel(prof.ControlTestItemDelayCollectSecond, prof.ControlTestItemStableParamOfLimitDataSize, prof.ControlTestItemStableParamOfLimitCollectionTime);
			bool? isOk = _uiVisualizer.ShowDialog("Cal2UIPressureControllerControlTestItemStableConfigView", vm);
			if (isOk.HasValue && isOk.Value)
			{
				Profile.ControlTestItemDelayCollectSecond = vm.DelayCollectSecond;
				Profile.ControlTestItemStableParamOfLimitDataSize = vm.LimitDataSize;
				Profile.ControlTestItemStableParamOfLimitCollectionTime = (int)(vm.LimitCollectionTime * 1000);
			}
		}

		/// <summary>
		/// Validates every test item, then persists the parameters and hands the profile to the
		/// configuration. Each item must pass RefreshData, and when the range is set and non-empty
		/// each point must lie inside it; the first failing item stops the save and the window
		/// stays open. Only after all items pass are the environment info and INI keys written,
		/// Profile assigned to testConfig and the window closed with a true result.
		/// </summary>
		protected void Save()
		{
			try
			{
				if (TestItemPointProfileList != null)
				{
					foreach (var t in TestItemPointProfileList)
					{
						// A false result aborts the save without any message from this method.
						if (!t.RefreshData())
							return;
						if (Profile.Range != null && !Profile.Range.IsEmpty())
						{
							// Points are checked in the profile range's own unit, so a set point
							// of 120 against a 0 to 100 range is rejected and reported by its
							// display string.
							string unit = Profile.Range.Unit.ToString();
							List<string> errors = new List<string>();
							foreach (var point in t.Points)
							{
								// Step-range points are checked at both ends and each end is
								// reported on its own, so one point can add two entries.
								if (point is StepRangeCalbrationPointInfo)
								{
									if (!Profile.Range.Contains(new Pressure((point as StepRangeCalbrationPointInfo).StepRangeUp, unit)))
										errors.Add((point as StepRangeCalbrationPointInfo).BindingStepRangeUp);
									if (!Profile.Range.Contains(new Pressure((point as StepRangeCalbrationPointInfo).StepRangeDown, unit)))
										errors.Add((point as StepRangeCalbrationPointInfo).BindingStepRangeDown);
								}
								else
								{
									if (!Profile.Range.Contains(new Pressure(point.SetPoint, unit)))
										errors.Add(point.BindingSetPoint);
								}
							}
							if (errors.Count > 0)
							{
								// All out-of-range values of this item appear in one message,
								// comma-separated after the localized text naming the item; items
								// after it are not checked.
								ACalMessageBox.ShowError(string.Format(LanguageHelper.Instance.GetString("LANG_PROFILE_TESTITEMSETPOINTERROR"), t.TestItemName) + System.Environment.NewLine + string.Join(",", errors));
								return;
							}
						}
					}
				}
				// The writes below mirror the keys InitializeProfile reads, so the next window
				// opens with these values. An exception partway through leaves the keys already
				// written in place, skips the assignment and close, and is passed to
				// ExceptionHelper.
				GlobalDAO.SaveEnvironmentInfoToIniFile(Profile);
				#region [Save Calibration Parameter to Ini File]
				INIFile.WriteINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "JJG1107PressureControllerCalibrationConfig.ini", "CalibritionProcessParam", "OverPressure", Profile.IsOverPressure ? "1" : "0");
				INIFile.WriteINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "JJG1107PressureControllerCalibrationConfig.ini", "CalibritionProcessParam", "OverPressure2", Profile.IsOverPressure2 ? "1" : "0");
				INIFile.WriteINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "JJG1107PressureControllerCalibrationConfig.ini", "CalibritionProcessParam", "OverDuration", DataConverter.DoubleToICString(Profile.OverDuration));
				INIFile.WriteINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "JJG1107PressureControllerCalibrationConfig.ini", "CalibritionProcessParam", "OverDuration2", DataConverter.DoubleToICString(Profile.OverDuration2));
				INIFile.WriteINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "JJG1107PressureControllerCalibrationConfig.ini", "CalibritionProcessParam", "OverPercent", DataConverter.DoubleToICString(Profile.OverPercent));
				INIFile.WriteINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "JJG1107PressureControllerCalibrationConfig.ini", "CalibritionProcessParam", "OverPercent2", DataConverter.DoubleToICString(Profile.OverPercent2));
				INIFile.WriteINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "JJG1107PressureControllerCalibrationConfig.ini", "CalibritionProcessParam", "Exercise", Profile.EnableExercise ? "1" : "0");
				INIFile.WriteINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "JJG1107PressureControllerCalibrationConfig.ini", "CalibritionProcessParam", "ExerciseCount", Profile.ExerciseCount.ToString());
				INIFile.WriteINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "JJG1107PressureControllerCalibrationConfig.ini", "JudgeStable", "IsReferenceJudgeStable", Profile.IsReferenceJudgeStable ? "1" : "0");
				INIFile.WriteINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "JJG1107PressureControllerCalibrationConfig.ini", "BusinessType", "Type", BusinessType.TypeID.ToString());
				INIFile.WriteINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "JJG1107PressureControllerCalibrationConfig.ini", "JudgeStable", "StabilityParameter", Profile.StabilityParameter.ToString());
				INIFile.WriteINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "JJG1107PressureControllerCalibrationConfig.ini", "JudgeStable", "AllowDeviationParameter", Profile.AllowDeviationParameter.ToString());
				INIFile.WriteINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "JJG1107PressureControllerCalibrationConfig.ini", "JudgeStable", "IsEnableNegativeAllowDeviationParameter", Profile.IsEnableNegativeAllowDeviationParameter ? "1" : "0");
				INIFile.WriteINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "JJG1107PressureControllerCalibrationConfig.ini", "JudgeStable", "NegativeAllowDeviationParameter", DataConverter.DoubleToICString(Profile.NegativeAllowDeviationParameter));
				INIFile.WriteINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "JJG1107PressureControllerCalibrationConfig.ini", "JudgeStable", "LimitDataSize", Profile.LimitDataSize.ToString());
				INIFile.WriteINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "JJG1107PressureControllerCalibrationConfig.ini", "JudgeStable", "LimitCollectionTime", Profile.LimitCollectionTime.ToString());
				INIFile.WriteINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "JJG1107PressureControllerCalibrationConfig.ini", "ControlTestItemParam", "ControlTestItemDelayCollectSecond", Profile.ControlTestItemDelayCollectSecond.ToString());
				INIFile.WriteINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "JJG1107PressureControllerCalibrationConfig.ini", "ControlTestItemParam", "ControlTestItemStableParamOfLimitDataSize", Profile.ControlTestItemStableParamOfLimitDataSize.ToString());
				INIFile.WriteINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "JJG1107PressureControllerCalibrationConfig.ini", "ControlTestItemParam", "ControlTestItemStableParamOfLimitCollectionTime", Profile.ControlTestItemStableParamOfLimitCollectionTime.ToString());
				INIFile.WriteINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "JJG1107PressureControllerCalibrationConfig.ini", "EnvironmentOverRangeAlarm", "IsEnableEnvironmentInfoOverRangeAlarm", Profile.IsEnableEnvironmentInfoOverRangeAlarm ? "1" : "0");
				INIFile.WriteINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "JJG1107PressureControllerCalibrationConfig.ini", "EnvironmentOverRangeAlarm", "AtmosphereAlarmLower", Profile.AtmosphereAlarmLower.ToString());
				INIFile.WriteINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "JJG1107PressureControllerCalibrationConfig.ini", "EnvironmentOverRangeAlarm", "AtmosphereAlarmUpper", Profile.AtmosphereAlarmUpper.ToString());
				INIFile.WriteINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "JJG1107PressureControllerCalibrationConfig.ini", "EnvironmentOverRangeAlarm", "HumidityAlarmLower", Profile.HumidityAlarmLower.ToString());
				INIFile.WriteINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "JJG1107PressureControllerCalibrationConfig.ini", "EnvironmentOverRangeAlarm", "HumidityAlarmUpper", Profile.HumidityAlarmUpper.ToString());
				INIFile.WriteINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "JJG1107PressureControllerCalibrationConfig.ini", "EnvironmentOverRangeAlarm", "TemperatureAlarmLower", Profile.TemperatureAlarmLower.ToString());
				INIFile.WriteINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "JJG1107PressureControllerCalibrationConfig.ini", "EnvironmentOverRangeAlarm", "TemperatureAlarmUpper", Profile.TemperatureAlarmUpper.ToString());
				#endregion
				// The configuration object is the one passed to the constructor, so this
				// assignment makes the edited profile visible to whoever holds it; the true result
				// marks the dialog as accepted.
				testConfig.Profile = Profile;
				RaiseCloseRequest(true);
			}
			catch (Exception ex)
			{
				ExceptionHelper.HandleException(ex);
			}
		}

		/// <summary>
		/// Re-divides the selected item's points when the requested count no longer matches. A
		/// positive or negative range uses SetPointNumber; a compound range adds
		/// NegativeSetPointNumber, so 5 positive and 3 negative against 8 existing points change
		/// nothing. The response-time item is re-divided on every call, and any other range type
		/// leaves the count at 0, which triggers a re-division unless the item has no points.
		/// </summary>
		private void OnSetPointNumberChanged()
		{
			if (SelectedTestItem != null)
			{
				int num = 0;
				if (Profile.Range.RangeType == PressureRangeType.Positive)
				{
					num = SelectedTestItem.SetPointNumber;
				}
				else if (Profile.Range.RangeType == PressureRangeType.Negative)
				{
					num = SelectedTestItem.SetPointNumber;
				}
				else if (Profile.Range.RangeType == PressureRangeType.Compound)
				{
					num = SelectedTestItem.SetPointNumber + SelectedTestItem.NegativeSetPointNumber;
				}
				if (num != SelectedTestItem.Points.Count || SelectedTestItem.TestItemID.Equals(PressureControllerCalibrationProfile.ControlResponseTimeTestItemID))
				{
					Profile.AutoDivideSetPoints(SelectedTestItem);
				}
			}
		}

		/// <summary>
		/// The item list is rebuilt from Profile; if an item with the same TestItemID is still
		/// present, the existing SelectedTestItem object stays selected rather than its rebuilt
		/// counterpart. Otherwise the first item is selected, or null for an empty list.
		/// </summary>
		private void OnCalibrationItemCheckChanged(RoutedEventArgs args)
		{
			System.Windows.Controls.Primitives.ToggleButton button = args.OriginalSource as System.Windows.Controls.Primitives.ToggleButton;
			// Events whose source is not a ToggleButton are left unhandled and change nothing.
			if (button == null)
				return;
			TestItemPointProfileList = Profile.GetSetPointItemList();
			TestItemCalibrationPointSettings oldTestItem = null;
			if (SelectedTestItem != null)
			{
				oldTestItem = TestItemPointProfileList.FirstOrDefault(t => t.TestItemID == SelectedTestItem.TestItemID);
			}
			if (oldTestItem == null)
			{
				SelectedTestItem = null;
				if (TestItemPointProfileList != null && TestItemPointProfileList.Count > 0)
					SelectedTestItem = TestItemPointProfileList[0];
			}
			// Marking the event handled stops it from bubbling further once the list has been
			// rebuilt.
			args.Handled = true;
		}

		/// <summary>
		/// Edits altitude correction on a clone so that cancelling leaves Profile untouched; on a
		/// true dialog result the clone replaces Profile, which raises its change notification.
		/// </summary>
		public void NewAltitudeDifferenceCorrection()
		{
			PressureControllerCalibrationProfile prof = Profile.Clone() as PressureControllerCalibrationProfile;
			AltitudeDifferenceCorrectionViewModel vm = new AltitudeDifferenceCorrectionViewModel(prof.IsEnableAltitudeCorrection,
				prof.DeltaH,
				prof.GravityAcceleration,
				prof.MediumDensity,
				prof.RelativeMolecularMass,
				prof.IsGasMediume,
				true);
			bool? isOk = _uiVisualizer.ShowDialog("Cal2UI_SoftwareBusiness_AltitudeDifferenceCorrectionView", vm);
			if (isOk.HasValue && isOk.Value)
			{
				prof.IsEnableAltitudeCorrection = vm.IsEnableAltitudeCorrection;
				prof.DeltaH = vm.DeltaH;
				prof.GravityAcceleration = vm.GravityAcceleration;
				prof.RelativeMolecularMass = vm.RelativeMolecularMass;
				prof.IsGasMediume = vm.IsGasMediume;
				prof.MediumDensity = vm.MediumDensity;
				Profile = prof;
			}
		}

		/// <summary>
		/// Same clone-and-replace pattern for the environment over-range alarm limits; the new
		/// limits reach the INI file only when Save runs.
		/// </summary>
		public void EnvironmentDeviceAlarmSetting()
		{
			PressureControllerCalibrationProfile prof = Profile.Clone() as PressureControllerCalibrationProfile;
			EnvironmentDeviceAlarmSettingViewModel vm = new EnvironmentDeviceAlarmSettingViewModel(prof.IsEnableEnvironmentInfoOverRangeAlarm,
																									prof.AtmosphereAlarmLower,
																									prof.AtmosphereAlarmUpper,
																									prof.HumidityAlarmLower,
																									prof.HumidityAlarmUpper,
																									prof.TemperatureAlarmLower,
																									prof.TemperatureAlarmUpper);
			bool? isOk = _uiVisualizer.ShowDialog("Cal2UI_SoftwareBusiness_EnvironmentDeviceAlarmSettingView", vm);
			if (isOk.HasValue && isOk.Value)
			{
				prof.IsEnableEnvironmentInfoOverRangeAlarm = vm.IsEnableEnvironmentInfoOverRangeAlarm;
				prof.AtmosphereAlarmLower = vm.AtmosphereAlarmLower;
				prof.AtmosphereAlarmUpper = vm.AtmosphereAlarmUpper;
				prof.HumidityAlarmLower = vm.HumidityAlarmLower;
				prof.HumidityAlarmUpper = vm.HumidityAlarmUpper;
				prof.TemperatureAlarmLower = vm.TemperatureAlarmLower;
				prof.TemperatureAlarmUpper = vm.TemperatureAlarmUpper;
				Profile = prof;
			}
		}

		/// <summary>
		/// A parameter that isn't a BusinessType, null included, leaves the selection unchanged.
		/// </summary>
		private void OnBusinessTypeChecked(object param)
		{
			if (param is BusinessType)
			{
				BusinessType bType = (BusinessType)param;
				BusinessType = bType;
			}
		}

		#endregion [Command]
	}
}
