/*
 * Drives the screen that creates or edits a calibration record for a digital process indicator. It
 * assembles the record's UUT info, calibration info, test configuration and as-found and as-left
 * data, keeps the grid visibility flags in step with the profile, and supplies chart points and
 * reading images. A new record goes through InitializeCalibrationRecord, which seeds from the last
 * saved record of the same UUT type when one loads; a saved record goes through
 * CreateByCalibrationRecord. ActivateCommand then runs FormLoad. Resolution, range, service
 * condition and calculation-type changes arrive through delegate commands that rebuild the shared
 * profile in CalRecord.TestConfiguration.Profile, the data sets or their calibration items.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.Profiles.ProcessNew;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.ProcessNew;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.Calibration.UUTInfo.ProcessNew;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.Temperatures;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Metro;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Modules.DataProgramBase.DataStruct;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.Wpf.Modules.DataProgramBase.Views;
using Cal2.Wpf.Modules.UUT.ViewModels.Profile;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.ProcessDataProgram.ViewModels;
using Selbera.Domain;

namespace Cal2.Wpf.Modules.ProcessDataProgram.ViewModels
{
    using UUT = Cal2.DomainModel.UUT;
	/// <summary>
	/// The NonShared policy makes MEF create a fresh instance for each import, so two imports do
	/// not share the per-record state held in the fields below.
	/// </summary>
	[PartCreationPolicy(CreationPolicy.NonShared)]
	[ExportViewModel("Cal2DataProgram_ProcessDigitalIndicatorVM")]
	public class Pro_DigitalIndicatorDataProgramViewModel : DataProgramViewModelBase
	{
		/// <summary>
		/// Set once in the constructor and passed to the UUT, lab, standard and measurement
		/// standard command objects built for each record.
		/// </summary>
		private string _View; public override string View
		{
			get { return _View; }
		}

		/// <summary>
		/// InitializeCalibrationRecord sets the new-record text and CreateByCalibrationRecord the
		/// edit-record text, both from localized resources.
		/// </summary>
		private string _Title; public string Title
		{
			get { return _Title; }
			set { SetPropertyValue(ref _Title, value, "Title"); }
		}

		/// <summary>
		/// Built in InitializeCalibrationRecord and CreateByCalibrationRecord only after CalRecord
		/// is in place, because the command receives the record instance at construction; the three
		/// commands below follow the same rule.
		/// </summary>
		private ManageUUTInfoCommandTM _ManageUUTInfoCommand; public ManageUUTInfoCommandTM ManageUUTInfoCommand
		{
			get { return _ManageUUTInfoCommand; }
			set { SetPropertyValue(ref _ManageUUTInfoCommand, value, "ManageUUTInfoCommand"); }
		}

		private ManageStandardCommandTM _ManageStandardCommand; public ManageStandardCommandTM ManageStandardCommand
		{
			get { return _ManageStandardCommand; }
			set { SetPropertyValue(ref _ManageStandardCommand, value, "ManageStandardCommand"); }
		}

		private ManageLabInfoCommandTM _ManageLabInfoCommand; public ManageLabInfoCommandTM ManageLabInfoCommand
		{
			get { return _ManageLabInfoCommand; }
			set { SetPropertyValue(ref _ManageLabInfoCommand, value, "ManageLabInfoCommand"); }
		}

		private ManageTestDataCommandTM _ManageTestDataCommand; public ManageTestDataCommandTM ManageTestDataCommand
		{
			get { return _ManageTestDataCommand; }
			set { SetPropertyValue(ref _ManageTestDataCommand, value, "ManageTestDataCommand"); }
		}

		/// <summary>
		/// CreateByCalibrationRecord and FormLoad swap the record's service condition for the entry
		/// here with the same ID, so the record holds an instance from this list.
		/// </summary>
		private List<ServiceConditionType> _ServiceConditionList; public List<ServiceConditionType> ServiceConditionList
		{
			get { return _ServiceConditionList; }
			set { SetPropertyValue(ref _ServiceConditionList, value, "ServiceConditionList"); }
		}
		/// <summary>
		/// Resolution choices from 1 down to 0.00001 in steps of ten; a change of selection reaches
		/// ResolutionSelectionChanged, which rebuilds both data sets.
		/// </summary>
		private ObservableCollection<double> _ResolutionList; public ObservableCollection<double> ResolutionList
		{
			get { return _ResolutionList; }
			set { SetPropertyValue(ref _ResolutionList, value, "ResolutionList"); }
		}
		private List<double> _AccurateLevelList; public List<double> AccurateLevelList
		{
			get { return _AccurateLevelList; }
			set { SetPropertyValue(ref _AccurateLevelList, value, () => AccurateLevelList); }
		}
		/// <summary>
		/// After a complete Calculate both no-pass flags are true exactly when NoPassContent is
		/// non-empty; NewCalibration and InitilizeProfile also clear the expander flag.
		/// </summary>
		private bool _IsShowNoPassContent; public bool IsShowNoPassContent
		{
			get { return _IsShowNoPassContent; }
			set { SetPropertyValue(ref _IsShowNoPassContent, value, "IsShowNoPassContent"); }
		}

		private bool _IsShowNoPassExpander; public bool IsShowNoPassExpander
		{
			get { return _IsShowNoPassExpander; }
			set { SetPropertyValue(ref _IsShowNoPassExpander, value, "IsShowNoPassExpander"); }
		}

		#region 正反行程

		/// <summary>
		/// The three cycle flags are set together from the profile's Cycles: 3 shows all three, 2
		/// shows the first two, and any other value shows only the first. FormLoad and
		/// InitilizeProfile both apply this rule, so a change to it must be made in both.
		/// </summary>
		private bool _IsShowCycle1Data; public bool IsShowCycle1Data
		{
			get
			{
				return _IsShowCycle1Data;
			}
			set
			{
				SetPropertyValue<bool>(ref _IsShowCycle1Data, value, () => IsShowCycle1Data);
			}
		}

		private bool _IsShowCycle2Data; public bool IsShowCycle2Data
		{
			get
			{
				return _IsShowCycle2Data;
			}
			set
			{
				SetPropertyValue<bool>(ref _IsShowCycle2Data, value, () => IsShowCycle2Data);
			}
		}

		private bool _IsShowCycle3Data; public bool IsShowCycle3Data
		{
			get
			{
				return _IsShowCycle3Data;
			}
			set
			{
				SetPropertyValue<bool>(ref _IsShowCycle3Data, value, () => IsShowCycle3Data);
			}
		}

		/// <summary>
		/// Same three-way rule as the cycle flags, but driven by the profile's SwitchCycle value.
		/// </summary>
		private bool _IsShowSwitchCycle1Data; public bool IsShowSwitchCycle1Data
		{
			get
			{
				return _IsShowSwitchCycle1Data;
			}
			set
			{
				SetPropertyValue<bool>(ref _IsShowSwitchCycle1Data, value, () => IsShowSwitchCycle1Data);
			}
		}

		private bool _IsShowSwitchCycle2Data; public bool IsShowSwitchCycle2Data
		{
			get
			{
				return _IsShowSwitchCycle2Data;
			}
			set
			{
				SetPropertyValue<bool>(ref _IsShowSwitchCycle2Data, value, () => IsShowSwitchCycle2Data);
			}
		}

		private bool _IsShowSwitchCycle3Data; public bool IsShowSwitchCycle3Data
		{
			get
			{
				return _IsShowSwitchCycle3Data;
			}
			set
			{
				SetPropertyValue(ref _IsShowSwitchCycle3Data, value, () => IsShowSwitchCycle3Data);
			}
		}
		/// <summary>
		/// True only when the profile's SwitchCalType is Pro_SwitchCalType.T; set in FormLoad and
		/// InitilizeProfile.
		/// </summary>
		private bool _IsShowSwitchValueTemperatureUnit; public bool IsShowSwitchValueTemperatureUnit
		{
			get
			{
				return _IsShowSwitchValueTemperatureUnit;
			}
			set
			{
				SetPropertyValue(ref _IsShowSwitchValueTemperatureUnit, value, () => IsShowSwitchValueTemperatureUnit);
			}
		}

		#endregion

		#region 最大波动量

		/// <summary>
		/// Starts hidden; only GetMaxWaveError changes it, and it turns it on only when both data
		/// sets exist.
		/// </summary>
		private bool _IsShowWaveError = false; public bool IsShowWaveError
		{
			get
			{
				return _IsShowWaveError;
			}
			set
			{
				SetPropertyValue<bool>(ref _IsShowWaveError, value, () => IsShowWaveError);
			}
		}

		/// <summary>
		/// Largest absolute difference between as-found and as-left cycle 1 readings at matching
		/// set points; GetMaxWaveError sets it to zero when either data set is missing.
		/// </summary>
		private double _MaxWaveError; public double MaxWaveError
		{
			get
			{
				return _MaxWaveError;
			}
			set
			{
				SetPropertyValue<double>(ref _MaxWaveError, value, () => MaxWaveError);
			}
		}

		/// <summary>
		/// MaxWaveError rounded to the as-found data's UUT decimal digits, or to the digits of the
		/// only data set when one is missing.
		/// </summary>
		private string _MaxWaveErrorStr; public string MaxWaveErrorStr
		{
			get
			{
				return _MaxWaveErrorStr;
			}
			set
			{
				SetPropertyValue<string>(ref _MaxWaveErrorStr, value, () => MaxWaveErrorStr);
			}
		}

		#endregion

		/// <summary>
		/// Reads CalRecord on every access, so it needs CalRecord and its UUTConfiguration to be
		/// set; FormLoad uses it to hide the error graph button for JJG standards.
		/// </summary>
		public override bool IsJJGStandardType
		{
			get
			{
				return CalRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG;
			}
		}
		/// <summary>
		/// MEF fills this after the constructor has run, so the constructor cannot use it; the
		/// command objects that take it are built later in InitializeCalibrationRecord and
		/// CreateByCalibrationRecord.
		/// </summary>
		[Import]
		private IUIVisualizer _uiVisualizer = null;

		#region 构造函数
		/// <summary>
		/// Builds the fixed choice lists and binds each command to its handler.
		/// InputSignalTypesList must be filled here because InitializeUUTBaseInfo and
		/// CreateByCalibrationRecord read it later to default and re-resolve the input signal type.
		/// </summary>
		public Pro_DigitalIndicatorDataProgramViewModel()
		{
			_View = "Cal2UI_ProcessDataProgram_DigitalIndicator_DataProgramView";
			ActivateCommand = new DelegateCommand(FormLoad);
			ResolutionSelectionChangedCommand = new DelegateCommand(ResolutionSelectionChanged);
			ServiceConditionSelectionChangedCommand = new DelegateCommand(ServiceConditionSelectionChanged);
			RangeTextChangedCommand = new DelegateCommand(RangeTextChanged);
			CalTypeSelectionChangedCommand = new DelegateCommand(CalTypeSelectionChanged);
			OnAsFoundDataGridSelectionChangedCommand = new DelegateCommand<SelectionChangedEventArgs>(OnAsFoundDataGridSelectionChanged);
			OnAsLeftDataGridSelectionChangedCommand = new DelegateCommand<SelectionChangedEventArgs>(OnAsLeftDataGridSelectionChanged);
			ServiceConditionList = ServiceConditionType.GetServiceConditionType();
			InputSignalTypesList = GetSignalTypesList();
			CalTypeList = new ObservableCollection<Pro_BaseErrorCalType>(Pro_BaseErrorCalType.CalTypeList);
			ResolutionList = new ObservableCollection<double> { 1, 0.1, 0.01, 0.001, 0.0001, 0.00001 };
			InputSignalUnitsList = RTDSignalType.GetTemperatureList();
			AccurateLevelList = new List<double> { 0.1, 0.2, 0.3, 0.5, 1.0 };
		}
		#endregion

		#region IDelegateCommand
		/// <summary>
		/// 当Window activate时触发
		/// </summary>
		public IDelegateCommand ActivateCommand { get; private set; }
		/// <summary>
		/// 压力计量程单位改变触发
		/// </summary>
		public IDelegateCommand PressureSensorTypeSelectionChangedCommand { get; private set; }
		/// <summary>
		/// Bound in the constructor to ResolutionSelectionChanged,
		/// ServiceConditionSelectionChanged, RangeTextChanged and CalTypeSelectionChanged in that
		/// order; the two grid commands below pass SelectionChangedEventArgs to the image-selection
		/// handlers.
		/// </summary>
		public IDelegateCommand ResolutionSelectionChangedCommand { get; private set; }
		public IDelegateCommand ServiceConditionSelectionChangedCommand { get; private set; }
		public IDelegateCommand RangeTextChangedCommand { get; private set; }
		public IDelegateCommand CalTypeSelectionChangedCommand { get; private set; }
		public IDelegateCommand OnAsFoundDataGridSelectionChangedCommand { get; set; }
		public IDelegateCommand OnAsLeftDataGridSelectionChangedCommand { get; set; }
		#endregion

		/// <summary>
		/// Entry point for a brand-new record. It seeds UUT info, profile and device list from the
		/// last record saved for the same UUT type and configuration, falls back to fresh defaults
		/// when none is found or the lookup throws, finishes the three parts through the Initialize
		/// helpers, attaches them to the record, then creates the commands and the as-found data
		/// set.
		/// </summary>
		public override void InitializeCalibrationRecord(CalibrationRecord record)
		{
			base.InitializeCalibrationRecord(record);

			UUTConfiguration uutTConfiguration = record.UUTConfiguration;

			#region 初始化CalibrationInfo
			CalibrationInfo calibrationInfo = new CalibrationInfo();
			calibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>();
			calibrationInfo.MeasurementStandarList = new ObservableCollection<MeasurementStandardInfo>();
			#endregion

			#region 初始化TestProgramConfiguration
			TestProgramConfiguration testProgramConfiguration = new TestProgramConfiguration();
			UUTBaseInfo uutBaseInfo = new Pro_TemperatureIndicatorGaugeInfo();
			CalibrationProfileBase profile = new CalibrationProfileBase();

			// Tells InitializeUUTBaseInfo whether to keep the loaded UUT info or start a blank
			// one.
			bool IsExistLast = false;

			CalibrationRecord lastCalRecord = null;
			// A failed lookup goes to ExceptionHelper with false and otherwise does not stop the
			// method; lastCalRecord stays null, so the new record starts from defaults.
			try
			{
				lastCalRecord = CalibrationDataDAO.GetLastCalibrationDataByUUTTypeID(uutTConfiguration.UUTTypeID, uutTConfiguration.ID);
			}
			catch (Exception ex)
			{
				ExceptionHelper.HandleException(ex, false);
			}
			if (lastCalRecord != null)
			{
				uutBaseInfo = lastCalRecord.UUTInfo;
				// The UUT type is re-resolved through UUTTypeHelper by its ID instead of keeping
				// the object that came with the loaded record.
				uutBaseInfo.UUTType = UUTTypeHelper.GetUUTType(lastCalRecord.UUTInfo.UUTType.UUTTypeID);
				profile = lastCalRecord.TestData.Profile;
				// The reused profile gets the current user as verifier and the current time as
				// calibration date, not the values of the earlier record.
				profile.Verifier = GlobalParam.Instance.LoginUser.FullName;
				profile.CalibrationDate = DateTime.Now;
				calibrationInfo.CalibrationDeviceList = lastCalRecord.CalibrationInfo.CalibrationDeviceList;
				IsExistLast = true;
			}

			// Order matters: the UUT info is finished first because both the test configuration
			// and the calibration info take it as an argument.
			uutBaseInfo = InitializeUUTBaseInfo(uutBaseInfo, uutTConfiguration, IsExistLast);
			testProgramConfiguration = InitializeTestProgramConfiguration(testProgramConfiguration, record, uutTConfiguration, uutBaseInfo, profile);
			calibrationInfo = InitializeCalibrationInfo(calibrationInfo, uutTConfiguration, uutBaseInfo);
			#endregion

			// CalRecord is set before the command objects and the as-found data are created, since
			// each of them reads CalRecord.
			CalRecord = record;
			record.CalibrationInfo = new CalibrationInfo();
			record.CalibrationInfo = calibrationInfo;
			CalRecord.TestConfiguration = new TestProgramConfiguration();
			CalRecord.TestConfiguration = testProgramConfiguration;
			CalRecord.UUTInfo = uutBaseInfo;

			ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, CalRecord, View);
			ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, CalRecord, View);
			ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, CalRecord, View);
			ManageTestDataCommand = new ManageTestDataCommandTM(this);
			ManageMeasurementStandarInfoCommand = new ManageMeasurementStandardInfoCommandTM(_uiVisualizer, CalRecord, View, CalRecord.UUTConfiguration.UUTTypeID);
			// This first instance only gives InitializeData a non-null data set whose DataType it
			// carries over; with initialAllInfo true, InitializeData replaces it with a new
			// instance that uses the global pressure sensor accuracy.
			CalRecord.AsFoundData = new Pro_DigitalIndicator_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, new AccuracyGradesSetting());
			CalRecord.AsFoundData = InitializeData(CalRecord.AsFoundData, true);
			(CalRecord.AsFoundData as Pro_DigitalIndicator_TestData).IsAllValueCalculatedValid = false;
			Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PRO_NEWDIGITALINDICATORCALRECORD");

			// The export-image flags come from HasImage, so they turn on only when a set point has
			// an image and the global recognition option is on. No as-left data is created here,
			// so the as-left flag is set only when the record already carries one.
			var asFoundData = CalRecord.AsFoundData as Pro_DigitalIndicator_TestData;
			if (asFoundData != null)
			{
				IsShowAsFoundExportReadingImage = asFoundData?.SourceProcessData.Any(t => HasImage(t)) ?? false;
			}
			var asLeftData = CalRecord.AsLeftData as Pro_DigitalIndicator_TestData;
			if (asLeftData != null)
			{
				IsShowAsLeftExportReadingImage = asLeftData?.SourceProcessData.Any(t => HasImage(t)) ?? false;
			}
		}

		/// <summary>
		/// 初始化校准信息
		/// </summary>
		/// <param name="x"></param>
		/// <param name="uutTConfiguration"></param>
		/// <param name="uutBaseInfo"></param>
		/// <returns></returns>
		private CalibrationInfo InitializeCalibrationInfo(CalibrationInfo x, UUTConfiguration uutTConfiguration, UUTBaseInfo uutBaseInfo)
		{
			// The passed object is reused when given, so the device list copied from the last
			// record survives; the norm list, dates, people, statuses and lab info are then
			// overwritten below.
			var calibrationInfo = new CalibrationInfo();
			if (x != null)
			{
				calibrationInfo = x;
			}

			// The norm list is rebuilt from the current configuration on each call, and the first
			// norm, if any, supplies the code and name; with norms A and B, IndustryNormCode comes
			// from A.
			calibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
			if (uutTConfiguration.IndustryNorms != null)
			{
				for (int i = 0; i < uutTConfiguration.IndustryNorms.Count; i++)
				{
					SerializableIndustryNorm industryNormItem = new SerializableIndustryNorm(uutTConfiguration.IndustryNorms.ToList()[i]);
					calibrationInfo.IndustryNormList.Add(industryNormItem);
				}
			}
			if (calibrationInfo.IndustryNormList != null && calibrationInfo.IndustryNormList.Count > 0)
			{
				calibrationInfo.IndustryNormCode = calibrationInfo.IndustryNormList[0].Code;
				calibrationInfo.IndustryNormName = calibrationInfo.IndustryNormList[0].Name;
			}
			// This uses the new calibrationInfo, not CalRecord. At this point CalRecord still
			// holds whatever the base class left, because the new record is assigned only after
			// this method returns.
			SetRecordNo(calibrationInfo, uutBaseInfo);
			calibrationInfo.CertificateNo = "";
			InitializeCalibrationInterval(calibrationInfo, uutBaseInfo);
			calibrationInfo.CalibrationDate = DateTime.Now;
			calibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
			// The due date is derived from the calibration date set just above, the interval value
			// and its date type; CalIntervalValue must hold a value by now, since .Value on an
			// empty nullable throws InvalidOperationException.
			calibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(calibrationInfo.CalibrationDate, calibrationInfo.CalIntervalValue.Value, calibrationInfo.CalIntervalDateTypeObject);
			// Verification date, auditor, audit status and upload fields are cleared so the new
			// record starts unaudited and not uploaded.
			calibrationInfo.VerificationDate = null;
			calibrationInfo.ReceivedDate = uutBaseInfo.ReceivedDate;
			// Environment fields are filled on this object by GlobalDAO.
			GlobalDAO.GetEnvironmentInfo(calibrationInfo);
			calibrationInfo.WordsOfCertificate = GlobalParam.Instance.PressureSensor.WordsOfCertificate;
			calibrationInfo.Verifier = GlobalParam.Instance.LoginUser.FullName;
			calibrationInfo.Auditor = null;
			calibrationInfo.AuditStatus = null;
			calibrationInfo.UploadStatus = null;
			calibrationInfo.UploadDate = null;
			// The default lab is looked up for the logged-in user's ID.
			calibrationInfo.LabInfo = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);

			// The configuration's full item list is stored on the record; InitialTestItem later
			// filters this stored list by service condition instead of reading the configuration
			// again.
			if (this.CalRecord.UUTConfiguration.CalibrationItemList != null)
				calibrationInfo.CalibrationItemConfig = new ObservableCollection<CalibrationItem>(this.CalRecord.UUTConfiguration.CalibrationItemList);
			// JJGCalibrationMode true maps to Calibration and false to Verification.
			calibrationInfo.BusinessType = CalRecord.JJGCalibrationMode ? BusinessType.Calibration : BusinessType.Verification;
			return calibrationInfo;
		}

		/// <summary>
		/// 初始化TestProgramConfiguration
		/// </summary>
		/// <param name="x"></param>
		/// <param name="calibrationRecord"></param>
		/// <param name="uutConfiguration"></param>
		/// <param name="uutBaseInfo"></param>
		/// <returns></returns>
		private TestProgramConfiguration InitializeTestProgramConfiguration(TestProgramConfiguration x, CalibrationRecord calibrationRecord, UUTConfiguration uutConfiguration, UUTBaseInfo uutBaseInfo, CalibrationProfileBase profile)
		{
			// Reuses x when given; the profile falls back to an empty CalibrationProfileBase when
			// none was loaded.
			TestProgramConfiguration testProgramConfiguration = new TestProgramConfiguration();
			if (x != null)
			{
				testProgramConfiguration = x;
			}
			testProgramConfiguration.Profile = new CalibrationProfileBase();
			if (profile != null)
			{
				testProgramConfiguration.Profile = profile;
			}
			// The configuration lists only this record and this UUT info, and is marked as called
			// from the data center.
			testProgramConfiguration.CalibrationRecords = new ObservableCollection<CalibrationRecord> { calibrationRecord };
			testProgramConfiguration.Configuration = uutConfiguration;
			// A null current type leaves UUTType as it was on the passed configuration.
			if (uutConfiguration.CurrentUUTType != null)
			{
				testProgramConfiguration.UUTType = uutConfiguration.CurrentUUTType;
			}

			testProgramConfiguration.CallEntry = TestProgramConfiguration.TestProgramCallEntry.DataCenter;
			testProgramConfiguration.UUTObjects = new ObservableCollection<UUTBaseInfo> { uutBaseInfo };
			return testProgramConfiguration;
		}

		/// <summary>
		/// 初始化UUTBaseInfo类
		/// </summary>
		/// <param name="x"></param>
		/// <param name="uutConfiguration"></param>
		/// <param name="IsExistLast"></param>
		/// <returns></returns>
		private UUTBaseInfo InitializeUUTBaseInfo(UUTBaseInfo x, UUTConfiguration uutConfiguration, bool IsExistLast)
		{
			// With a last record the loaded info is kept; otherwise a new gauge info with empty
			// name and factory number starts from the configuration's current type and the sub
			// type UUTTypeHelper returns.
			var uutBaseInfo = new UUTBaseInfo();
			if (x != null)
			{
				uutBaseInfo = x;
			}
			if (!IsExistLast)
			{
				uutBaseInfo = new Pro_TemperatureIndicatorGaugeInfo();
				uutBaseInfo.UUTType = uutConfiguration.CurrentUUTType;
				uutBaseInfo.SubUUTType = UUTTypeHelper.GetUUTSubType(10060010);
				uutBaseInfo.UUTName = string.Empty;
				uutBaseInfo.FactoryNo = string.Empty;
			}
			var pInfo = uutBaseInfo as Pro_TemperatureIndicatorGaugeInfo;
			// The service condition is always reset to the global default, also for info copied
			// from the last record.
			pInfo.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;

			// A stored input signal type is swapped for the instance UUTTypeHelper returns for its
			// ID; a missing one takes the first entry of InputSignalTypesList.
			if (pInfo.InputSignalType == null)
				pInfo.InputSignalType = InputSignalTypesList.FirstOrDefault();
			else
				pInfo.InputSignalType =
					UUTTypeHelper.GetTemperatureSubUUTType(pInfo.InputSignalType.UUTTypeID);
			if (pInfo.UUT == null)
			{
				pInfo.UUT = new UUT();
			}

			// A missing sub type, or one not in the current type's list, falls back to that list's
			// first entry, which is null when the list is empty.
			if (pInfo.SubUUTType == null || uutBaseInfo.UUTType.SubUUTTypeList.Contains(uutBaseInfo.SubUUTType) == false)
			{
				uutBaseInfo.SubUUTType = uutBaseInfo.UUTType.SubUUTTypeList.FirstOrDefault();
			}

			if (pInfo.BaseErrorCalType == null)
			{
				pInfo.BaseErrorCalType = Pro_BaseErrorCalType.CalWithAccurate;
			}
			// For an unknown accuracy type the default is fixed value, with a full-span tolerance
			// of 1 applied only when no tolerance is set or it is NaN.
			if (pInfo.UUT.SelectedTemperatureAccuracyType.IsUnknown())
			{
				pInfo.UUT.SelectedTemperatureAccuracyType = TemperatureAccuracyType.FixedValue;
				if (!uutBaseInfo.UUT.ToleranceFullSpan.HasValue || double.IsNaN(uutBaseInfo.UUT.ToleranceFullSpan.Value))
				{
					pInfo.UUT.ToleranceFullSpan = 1;
				}
			}

			return uutBaseInfo;
		}

		/// <summary>
		/// 打开校准记录
		/// </summary>
		/// <param name="record"></param>
		public override void CreateByCalibrationRecord(CalibrationRecord record)
		{

			// Entry point for opening a saved record. It builds a test configuration if none
			// exists, normalises business type, norms, service condition, UUT types and input
			// signal against the shared lists, attaches the UUT info to both data sets and
			// rebuilds the commands; the data sets themselves are not recreated.
			IsNew = false;
			Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PRO_EDITDIGITALINDICATORCALRECORD");
			CalRecord = record;
			// A record without a test configuration gets one built around it with an empty base
			// profile and the record's own configuration and type.
			if (CalRecord.TestConfiguration == null)
			{
				CalRecord.TestConfiguration = new TestProgramConfiguration();
				CalRecord.TestConfiguration.CalibrationRecords = new ObservableCollection<CalibrationRecord> { CalRecord };
				CalRecord.TestConfiguration.Configuration = CalRecord.UUTConfiguration;
				CalRecord.TestConfiguration.UUTType = CalRecord.UUTConfiguration.CurrentUUTType;
				CalRecord.TestConfiguration.Profile = new CalibrationProfileBase();
			}

			BusinessType businessType = CalRecord.CalibrationInfo.BusinessType;
			// An unknown business type is treated as verification.
			if (CalRecord.CalibrationInfo.BusinessType == BusinessType.Unknow)
				CalRecord.CalibrationInfo.BusinessType = BusinessType.Verification;
			if (CalRecord.CalibrationInfo.IndustryNormList != null && CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
			{
				CalRecord.CalibrationInfo.IndustryNormCode = CalRecord.CalibrationInfo.IndustryNormList[0].Code;
				CalRecord.CalibrationInfo.IndustryNormName = CalRecord.CalibrationInfo.IndustryNormList[0].Name;
			}
			#region 初始化UUT相关
			var pInfo = CalRecord.UUTInfo as Pro_TemperatureIndicatorGaugeInfo;
			// Swaps the stored condition for the list entry with the same ID.
			for (int i = 0; i < ServiceConditionList.Count; i++)
			{
				if (pInfo.ServiceCondition.ID == ServiceConditionList[i].ID)
				{
					pInfo.ServiceCondition = ServiceConditionList[i];
					break;
				}
			}

			// A condition still Unknown is replaced by the list entry matching the global
			// default's ID; otherwise it is looked up again by its own ID, which gives null if
			// that ID is not listed.
			if (pInfo.ServiceCondition == ServiceConditionType.Unknown && ServiceConditionList != null)
			{
				pInfo.ServiceCondition = ServiceConditionList.Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault();
			}
			else
			{
				pInfo.ServiceCondition = ServiceConditionList.Where(t => t.ID == pInfo.ServiceCondition.ID).FirstOrDefault();
			}

			if (pInfo.BaseErrorCalType == null)
			{
				pInfo.BaseErrorCalType = Pro_BaseErrorCalType.CalWithAccurate;
			}

			// A missing UUT type falls back to the PRO_DIGITAL_INDICATOR type; an existing one is
			// fetched again by ID.
			if (pInfo.UUTType == null)
			{
				pInfo.UUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.PRO_DIGITAL_INDICATOR);
			}
			else
			{
				pInfo.UUTType = UUTTypeHelper.GetUUTType(pInfo.UUTType.UUTTypeID);
			}
			// The sub type is checked against the refreshed type's list and then replaced by the
			// list entry with the same ID, or by the first entry when it is missing or not listed.
			if (pInfo.SubUUTType == null || pInfo.UUTType.SubUUTTypeList.Contains(pInfo.SubUUTType) == false)
			{
				pInfo.SubUUTType = pInfo.UUTType.SubUUTTypeList.FirstOrDefault();
			}
			else
			{
				pInfo.SubUUTType = pInfo.UUTType.SubUUTTypeList.Where(t => t.UUTTypeID == pInfo.SubUUTType.UUTTypeID).FirstOrDefault();
			}

			// When the input signal's ID appears in InputSignalTypesList it is replaced by
			// UUTTypeHelper's instance for that ID; an ID not in the list is left as loaded.
			for (int i = 0; i < InputSignalTypesList.Count; i++)
			{
				if (pInfo.InputSignalType.UUTTypeID == InputSignalTypesList[i].UUTTypeID)
					pInfo.InputSignalType = UUTTypeHelper.GetTemperatureSubUUTType(pInfo.InputSignalType.UUTTypeID);
			}

			#endregion

			// Each existing data set is pointed at the record's UUT info so both share the
			// normalised object, and IsCalculation is set when either exists.
			if (CalRecord.AsFoundData != null)
			{
				CalRecord.AsFoundData.UUTInfo = CalRecord.UUTInfo;
				CalRecord.CalibrationInfo.IsCalculation = true;
			}

			if (CalRecord.AsLeftData != null)
			{
				CalRecord.AsLeftData.UUTInfo = CalRecord.UUTInfo;
				CalRecord.CalibrationInfo.IsCalculation = true;
			}

			// Rebuilt because CalRecord was replaced above and each command receives the record at
			// construction.
			ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, CalRecord, View);
			ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, CalRecord, View);
			ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, CalRecord, View);
			ManageTestDataCommand = new ManageTestDataCommandTM(this);
			ManageMeasurementStandarInfoCommand = new ManageMeasurementStandardInfoCommandTM(_uiVisualizer, CalRecord, View, CalRecord.UUTConfiguration.UUTTypeID);
			var asFoundData = CalRecord.AsFoundData as Pro_DigitalIndicator_TestData;
			if (asFoundData != null)
			{
				IsShowAsFoundExportReadingImage = asFoundData?.SourceProcessData.Any(t => HasImage(t)) ?? false;
			}
			var asLeftData = CalRecord.AsLeftData as Pro_DigitalIndicator_TestData;
			if (asLeftData != null)
			{
				IsShowAsLeftExportReadingImage = asLeftData?.SourceProcessData.Any(t => HasImage(t)) ?? false;
			}
		}
		/// <summary>
		/// Runs through ActivateCommand. Data-set accuracy and presence flags are set before
		/// base.FormLoad; calibration items and visibility flags are applied after it.
		/// </summary>
		public override void FormLoad()
		{
			// Non-null only when UUTInfo is a PressureSensorInfo; otherwise the service-condition
			// step below is skipped.
			var uutBaseInfo = this.CalRecord.UUTInfo as PressureSensorInfo;

			if (CalRecord.AsFoundData != null)
			{
				// Each existing data set takes the global pressure sensor accuracy and raises its
				// has-value flag; a missing set clears its flag.
				CalRecord.AsFoundData.AccuracyGrades = GlobalParam.Instance.PressureSensor.Accuracy;
				IsAsFoundDataHasValue = true;
			}
			else
			{
				IsAsFoundDataHasValue = false;
			}

			if (CalRecord.AsLeftData != null)
			{
				CalRecord.AsLeftData.AccuracyGrades = GlobalParam.Instance.PressureSensor.Accuracy;
				IsAsLeftDataHasValue = true;
			}
			else
			{
				IsAsLeftDataHasValue = false;
			}

			if (uutBaseInfo != null)
			{
				uutBaseInfo.ServiceCondition = (from t in ServiceConditionList where t.ID == uutBaseInfo.ServiceCondition.ID select t).FirstOrDefault();
			}

			base.FormLoad();

			// Items are re-filtered for both sets by the current service condition;
			// InitialTestItem returns early for a missing set.
			InitialTestItem(CalRecord.AsFoundData);
			InitialTestItem(CalRecord.AsLeftData);
			// These flags read CalRecord.TestData.Profile, while InitilizeProfile reads
			// TestConfiguration.Profile; with Cycles 2, cycles 1 and 2 show and cycle 3 is hidden.
			if (CalRecord.TestData.Profile.Cycles == 3)
			{
				IsShowCycle3Data = true;
				IsShowCycle2Data = true;
				IsShowCycle1Data = true;
			}
			else if (CalRecord.TestData.Profile.Cycles == 2)
			{
				IsShowCycle3Data = false;
				IsShowCycle2Data = true;
				IsShowCycle1Data = true;
			}
			else
			{
				IsShowCycle1Data = true;
				IsShowCycle2Data = false;
				IsShowCycle3Data = false;
			}

			// The cast requires the profile to be a Pro_Digital_IndicatorCalibrationProfile.
			if ((CalRecord.TestData.Profile as Pro_Digital_IndicatorCalibrationProfile).SwitchCycle == 3)
			{
				IsShowSwitchCycle3Data = true;
				IsShowSwitchCycle2Data = true;
				IsShowSwitchCycle1Data = true;
			}
			else if ((CalRecord.TestData.Profile as Pro_Digital_IndicatorCalibrationProfile).SwitchCycle == 2)
			{
				IsShowSwitchCycle3Data = false;
				IsShowSwitchCycle2Data = true;
				IsShowSwitchCycle1Data = true;
			}
			else
			{
				IsShowSwitchCycle1Data = true;
				IsShowSwitchCycle2Data = false;
				IsShowSwitchCycle3Data = false;
			}

			if ((CalRecord.TestData.Profile as Pro_Digital_IndicatorCalibrationProfile).SwitchCalType == Pro_SwitchCalType.T)
			{
				IsShowSwitchValueTemperatureUnit = true;
			}
			else
			{
				IsShowSwitchValueTemperatureUnit = false;
			}
			// The error graph button is hidden for JJG-standard configurations.
			IsShowErrorGraphButton = !IsJJGStandardType;
		}

		/// <summary>
		/// Returns the base result unchanged; the no-pass flags are refreshed only when the base
		/// calculation completes.
		/// </summary>
		public override bool Calculate(bool isShowMessage)
		{
			bool isCalculateComplete = base.Calculate(isShowMessage);
			if (isCalculateComplete)
			{
				IsShowNoPassExpander = !string.IsNullOrEmpty(CalRecord.CalibrationInfo.NoPassContent);
				IsShowNoPassContent = IsShowNoPassExpander;
				Pro_DigitalIndicator_TestData data;
				if (CalRecord.AsLeftData != null)
				{
					data = CalRecord.AsLeftData as Pro_DigitalIndicator_TestData;
				}
				else
				{
					data = CalRecord.AsFoundData as Pro_DigitalIndicator_TestData;
				}
			}
			return isCalculateComplete;
		}

		/// <summary>
		/// Compares cycle 1 readings of the as-found and as-left data sets at set points they
		/// share.
		/// </summary>
		public void GetMaxWaveError()
		{
			// With only one data set there is nothing to compare, so the value is shown as zero
			// and hidden. The rounding below reads the digits of whichever data set exists.
			if (CalRecord.AsFoundData == null || CalRecord.AsLeftData == null)
			{
				IsShowWaveError = false;
				MaxWaveError = 0;
				var digitsData = CalRecord.AsFoundData ?? CalRecord.AsLeftData;
				if (digitsData != null)
					MaxWaveErrorStr = DecimalDigitsRound.Round(MaxWaveError, digitsData.UUTDecimalDigits);
				return;
			}
			// Each as-found set point is paired with every as-left set point of equal SetPoint,
			// and ascending and descending differences are taken separately. Example: at 50,
			// ascending 50.03 against 50.01 gives 0.02 and descending 49.96 against 50.00 gives
			// -0.04, so the maximum absolute value is 0.04.
			var AsFoundData = CalRecord.AsFoundData as Pro_DigitalIndicator_TestData;
			var AsLeftData = CalRecord.AsLeftData as Pro_DigitalIndicator_TestData;
			var waveError1 = (from SetPointAsFoundData in AsFoundData.SourceProcessData
							  from SetPointAsLeftData in AsLeftData.SourceProcessData
							  where SetPointAsFoundData.SetPoint == SetPointAsLeftData.SetPoint
							  select new { SetPointAsFoundData, SetPointAsLeftData }).Select(d => d.SetPointAsFoundData.DataCycle1.AscUUTValue - d.SetPointAsLeftData.DataCycle1.AscUUTValue).ToList();
			var waveError2 = (from SetPointAsFoundData in AsFoundData.SourceProcessData
							  from SetPointAsLeftData in AsLeftData.SourceProcessData
							  where SetPointAsFoundData.SetPoint == SetPointAsLeftData.SetPoint
							  select new { SetPointAsFoundData, SetPointAsLeftData }).Select(d => d.SetPointAsFoundData.DataCycle1.DescUUTValue - d.SetPointAsLeftData.DataCycle1.DescUUTValue).ToList();
			waveError1.AddRange(waveError2);
			// Abs is applied before Max, so a negative difference counts by its size.
			MaxWaveError = waveError1.Select(t => Math.Abs(t)).Max();
			MaxWaveErrorStr = DecimalDigitsRound.Round(MaxWaveError, CalRecord.AsFoundData.UUTDecimalDigits);
			IsShowWaveError = true;
		}

		public override void NewCalibration()
		{

			base.NewCalibration();
			IsShowNoPassExpander = false;
			// JJGCalibrationMode follows the global IsCalibrationMode for JJG-standard
			// configurations and is true for every other standard; InitializeCalibrationInfo maps
			// it to BusinessType.
			CalRecord.JJGCalibrationMode = CalRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG ? GlobalParam.Instance.IsCalibrationMode : true;
		}

		#region 新建校准规范
		/// <summary>
		/// 新建校准规范
		/// </summary>
		public override void NewCalibrationProfile()
		{
			// Nothing happens without test data, nor, further down, without UUT info.
			if (CalRecord.TestData == null)
				return;
			// The dialog works on the result of Clone; the as cast gives null for a profile of
			// another type.
			CalibrationProfileBase calibrationProfile = CalRecord.TestData.Profile.Clone() as Pro_Digital_IndicatorCalibrationProfile;
			if (CalRecord.UUTInfo == null)
				return;
			UUT uut = CalRecord.UUTInfo.ConvertToUUT();
			// True unless the record already has a Pass or UnPass result, including when
			// CalibrationInfo is null.
			bool pressureTypeIsCalculator = true;
			if (CalRecord.CalibrationInfo != null)
			{
				if (CalRecord.CalibrationInfo.CalibrationResult ==
					CalibrationRecordTestItemStatus.Pass || CalRecord.CalibrationInfo.CalibrationResult ==
					CalibrationRecordTestItemStatus.UnPass)
				{
					pressureTypeIsCalculator = false;
				}
			}
			UUTCalProfileHelper profileHelper = new UUTCalProfileHelper(uut, calibrationProfile, true, pressureTypeIsCalculator, MyViewWindow, "");
			// When IsOK is false the method returns before the record is changed.
			if (!profileHelper.IsOK)
				return;
			calibrationProfile = profileHelper.Profile;
			// Marks the record as not calculated, then gives both data sets the same new profile
			// instance and reapplies it; AsLeft is done first, so TestConfiguration.Profile ends
			// as the as-found data's profile.
			CalRecord.CalibrationInfo.IsCalculation = false;
			if (CalRecord.AsLeftData != null)
			{
				CalRecord.AsLeftData.Profile = calibrationProfile;
				InitilizeProfile(CalRecord.AsLeftData);
			}
			if (CalRecord.AsFoundData != null)
			{
				CalRecord.AsFoundData.Profile = calibrationProfile;
				InitilizeProfile(CalRecord.AsFoundData);
			}
		}
		#endregion

		#region CalTypeSelectionChanged
		/// <summary>
		/// Both accuracy-based types show the accuracy input and hide the fixed-value box, fixed
		/// value does the reverse, and any other type leaves both flags unchanged.
		/// </summary>
		private void CalTypeSelectionChanged()
		{
			if ((CalRecord.UUTInfo as Pro_TemperatureIndicatorGaugeInfo).BaseErrorCalType == Pro_BaseErrorCalType.CalWithAccurate ||
				(CalRecord.UUTInfo as Pro_TemperatureIndicatorGaugeInfo).BaseErrorCalType == Pro_BaseErrorCalType.CalWithAccurateAndResolution)
			{
				IsShowFixedValueBox = System.Windows.Visibility.Collapsed;
				IsAccurateEnabled = System.Windows.Visibility.Visible;
			}
			else if ((CalRecord.UUTInfo as Pro_TemperatureIndicatorGaugeInfo).BaseErrorCalType == Pro_BaseErrorCalType.CalWithFixedValue)
			{
				IsShowFixedValueBox = System.Windows.Visibility.Visible;
				IsAccurateEnabled = System.Windows.Visibility.Collapsed;
			}

		}

		#endregion

		#region 初始化数据
		/// <summary>
		/// 初始化数据
		/// </summary>
		/// <returns></returns>
		public override TestDataBase InitializeData(TestDataBase data, bool initialAllInfo)
		{
			// TestConfiguration.Profile is rebuilt from the UUT info on every call, even when data
			// is null.
			var pInfo = CalRecord.UUTInfo as Pro_TemperatureIndicatorGaugeInfo;

			CalRecord.TestConfiguration.Profile = InitializeProfile(pInfo);

			if (data != null)
			{
				var dataType = data.DataType;

				// With initialAllInfo the passed instance is replaced by a new one built from the
				// fresh profile and the global accuracy, keeping only its DataType; without it the
				// same instance just gets new digit counts and an in-calibration result.
				if (initialAllInfo)
				{
					data = new Pro_DigitalIndicator_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, GlobalParam.Instance.PressureSensor.Accuracy);
				}

				data.DataType = dataType;
				// The UUT digit count follows the selected resolution, so it tracks a resolution
				// change on each rebuild.
				data.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(pInfo.Resolution);
				data.ReferenceDecimalDigits = pInfo.ReferenceDecimalDigits;
				data.TestResult = CalibrationRecordTestItemStatus.InCalibration;
				// Profile and calibration items are applied only to a fully rebuilt instance.
				if (initialAllInfo)
				{
					InitilizeProfile(data);
					InitialTestItem(data);
				}
			}

			return data;
		}
		/// <summary>
		/// 初始化全新的TestData
		/// </summary>
		/// <returns></returns>
		public override TestDataBase NewTestData(TestDataType dataType)
		{
			// Like a full rebuild in InitializeData, but for a given data type; the profile is
			// assigned to the data set before InitilizeProfile applies it.
			var pInfo = CalRecord.UUTInfo as Pro_TemperatureIndicatorGaugeInfo;
			CalRecord.TestConfiguration.Profile = InitializeProfile(pInfo);
			TestDataBase testData = new Pro_DigitalIndicator_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, GlobalParam.Instance.PressureSensor.Accuracy);
			testData.DataType = dataType;
			testData.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(pInfo.Resolution);
			testData.ReferenceDecimalDigits = pInfo.ReferenceDecimalDigits;
			testData.TestResult = CalibrationRecordTestItemStatus.InCalibration;
			testData.Profile = CalRecord.TestConfiguration.Profile;
			InitilizeProfile(testData);
			InitialTestItem(testData);
			return testData;
		}

		private void InitialTestItem(TestDataBase testdata)
		{
			if (testdata == null)
				return;
			var dialInfo = CalRecord.UUTInfo as Pro_TemperatureIndicatorGaugeInfo;
			ObservableCollection<CalibrationItem> temp = new ObservableCollection<CalibrationItem>();
			// With no stored item list yet, it is filled once from the configuration items for the
			// current service condition, through a binary serialize and deserialize round trip;
			// those filtered items also go to the data set. Once a list is stored, each later call
			// filters it by service condition instead.
			if (CalRecord.CalibrationInfo.CalibrationItemConfig == null)
			{
				if (CalRecord.UUTConfiguration.CalibrationItemList != null)
				{
					//仅仅保存当前维护条件下的检定项
					temp = new ObservableCollection<CalibrationItem>(from t in CalRecord.UUTConfiguration.CalibrationItemList where t.ServiceCondition == dialInfo.ServiceCondition select t);
					CalRecord.CalibrationInfo.CalibrationItemConfig = (ObservableCollection<CalibrationItem>)SerializerFactory.BinaryDeserialize(null, SerializerFactory.BinarySerialize(temp));
				}
			}
			else
				temp = new ObservableCollection<CalibrationItem>(from t in CalRecord.CalibrationInfo.CalibrationItemConfig where t.ServiceCondition == dialInfo.ServiceCondition select t);
			// Items reach only a Pro_DigitalIndicator_TestData; with neither list present the data
			// set receives an empty collection.
			var data = testdata as Pro_DigitalIndicator_TestData;
			if (data != null)
			{
				data.InitialCalibrationItems(temp);
			}
		}

		/// <summary>
		/// 初始化profile
		/// </summary>
		/// <param name="pInfo"></param>
		private Pro_Digital_IndicatorCalibrationProfile InitializeProfile(Pro_TemperatureIndicatorGaugeInfo pInfo)
		{
			// The existing TestData profile is reused and changed in place when it has the right
			// type; otherwise a new one is started.
			Pro_Digital_IndicatorCalibrationProfile profile = new Pro_Digital_IndicatorCalibrationProfile();
			if (CalRecord.TestData != null)
			{
				if (CalRecord.TestData.Profile != null)
				{
					if (CalRecord.TestData.Profile is Pro_Digital_IndicatorCalibrationProfile)
					{
						profile = CalRecord.TestData.Profile as Pro_Digital_IndicatorCalibrationProfile;
					}
				}
			}
			// The input signal range and unit display are copied from the UUT info before the
			// profile view model derives the profile that is returned.
			profile.InputSignalURV = pInfo.InputSignalURV;
			profile.InputSignalLRV = pInfo.InputSignalLRV;
			profile.InputSignalUnit = pInfo.InputSignalUnit.Display;
			profile.UUTConfiguration = CalRecord.UUTConfiguration;
			var profileVM = new Pro_Digital_IndicatorProfileViewModel(profile);
			profile = profileVM.GetCalibrationProfile() as Pro_Digital_IndicatorCalibrationProfile;
			return profile;
		}

		/// <summary>
		/// Applies the profile to the data set through its own InitilizeProfile(true), makes that
		/// profile the shared TestConfiguration.Profile, then refreshes the cycle, switch, no-pass
		/// and image flags from it.
		/// </summary>
		protected override void InitilizeProfile(TestDataBase data)
		{
			if (data == null)
				return;
			var profileData = data as Pro_DigitalIndicator_TestData;
			if (profileData != null)
			{
				profileData.InitilizeProfile(true);
			}

			CalRecord.TestConfiguration.Profile = profileData.Profile;
			#region 正反行程

			if (CalRecord.TestConfiguration.Profile.Cycles == 3)
			{
				IsShowCycle3Data = true;
				IsShowCycle2Data = true;
				IsShowCycle1Data = true;
			}
			else if (CalRecord.TestConfiguration.Profile.Cycles == 2)
			{
				IsShowCycle3Data = false;
				IsShowCycle2Data = true;
				IsShowCycle1Data = true;
			}
			else
			{
				IsShowCycle1Data = true;
				IsShowCycle2Data = false;
				IsShowCycle3Data = false;
			}

			if ((CalRecord.TestConfiguration.Profile as Pro_Digital_IndicatorCalibrationProfile).SwitchCycle == 3)
			{
				IsShowSwitchCycle3Data = true;
				IsShowSwitchCycle2Data = true;
				IsShowSwitchCycle1Data = true;
			}
			else if ((CalRecord.TestConfiguration.Profile as Pro_Digital_IndicatorCalibrationProfile).SwitchCycle == 2)
			{
				IsShowSwitchCycle3Data = false;
				IsShowSwitchCycle2Data = true;
				IsShowSwitchCycle1Data = true;
			}
			else
			{
				IsShowSwitchCycle1Data = true;
				IsShowSwitchCycle2Data = false;
				IsShowSwitchCycle3Data = false;
			}

			if ((CalRecord.TestConfiguration.Profile as Pro_Digital_IndicatorCalibrationProfile).SwitchCalType == Pro_SwitchCalType.T)
			{
				IsShowSwitchValueTemperatureUnit = true;
			}
			else
			{
				IsShowSwitchValueTemperatureUnit = false;
			}
			IsShowNoPassExpander = false;
			#endregion
			var asFoundData = CalRecord.AsFoundData as Pro_DigitalIndicator_TestData;
			if (asFoundData != null)
			{
				IsShowAsFoundExportReadingImage = asFoundData?.SourceProcessData.Any(t => HasImage(t)) ?? false;
			}
			var asLeftData = CalRecord.AsLeftData as Pro_DigitalIndicator_TestData;
			if (asLeftData != null)
			{
				IsShowAsLeftExportReadingImage = asLeftData?.SourceProcessData.Any(t => HasImage(t)) ?? false;
			}
		}
		#endregion

		/// <summary>
		/// 重新初始化
		/// </summary>
		private void RedoInitializeTestData(bool initialAllInfo)
		{
			// Only existing data sets are rebuilt, so a missing as-left set stays missing; both
			// callers in this class pass true.
			if (CalRecord.AsFoundData != null)
			{
				CalRecord.AsFoundData = InitializeData(CalRecord.AsFoundData, initialAllInfo);
			}
			if (CalRecord.AsLeftData != null)
			{
				CalRecord.AsLeftData = InitializeData(CalRecord.AsLeftData, initialAllInfo);
			}
		}

		/// <remarks>继承自基类，验证SolutionPart的合法参数</remarks>
		public override bool ValidBaseInfo(ref string errorMessage)
		{
			// Starts from the base result and each failed check clears it and appends a localized
			// line ending in CRLF, so all problems are reported together and a base failure is
			// never cleared.
			bool result = true;
			result = base.ValidBaseInfo(ref errorMessage);
			var pInfo = CalRecord.UUTInfo as Pro_TemperatureIndicatorGaugeInfo;
			if (string.IsNullOrEmpty(pInfo.UUTName))
			{
				result = false;
				errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_UUTNAME") +
				LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
			}
			if (pInfo.ServiceCondition == ServiceConditionType.Unknown)
			{
				result = false;
				errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_USECONDITION") +
				LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";

			}

			// The range fails when either bound is NaN, or when a bound is positive and the lower
			// is not below the upper; 100 to 50 fails, 0 to 100 passes, and 0 to 0 passes because
			// neither bound is positive.
			if (!double.IsNaN(pInfo.InputSignalLRV) && !double.IsNaN(pInfo.InputSignalURV))
			{
				if ((pInfo.InputSignalLRV > 0 || pInfo.InputSignalURV > 0) && pInfo.InputSignalLRV >= pInfo.InputSignalURV)
				{
					result = false;
					errorMessage += LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE") +
					LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
				}
			}
			else
			{
				result = false;
				errorMessage += LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE") +
				LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
			}



			// The resolution must be a positive number, not NaN.
			if (double.IsNaN(pInfo.Resolution) || pInfo.Resolution <= 0)
			{
				result = false;
				errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_RESOLUTION") +
				LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
			}

			return result;
		}

		/// <summary>
		/// Re-filters the calibration items of both data sets for the new condition without
		/// rebuilding the sets.
		/// </summary>
		private void ServiceConditionSelectionChanged()
		{
			InitialTestItem(CalRecord.AsFoundData);
			InitialTestItem(CalRecord.AsLeftData);
		}

		/// <summary>
		/// Rebuilds both data sets in full, since their digit counts and profile depend on the
		/// resolution.
		/// </summary>
		private void ResolutionSelectionChanged()
		{
			if (CalRecord.UUTInfo == null)
			{
				return;
			}
			RedoInitializeTestData(true);
		}

		/// <summary>
		/// Range edits rebuild the data only for a new record; an opened record keeps its data
		/// sets.
		/// </summary>
		private void RangeTextChanged()
		{
			if (IsNew)
			{
				RedoInitializeTestData(true);
			}
		}

		#region 输入单位选择列表
		/// <summary>
		/// Filled from RTDSignalType.GetTemperatureList in the constructor.
		/// </summary>
		private List<Selbera.Domain.Unit> _InputSignalUnitsList; public List<Selbera.Domain.Unit> InputSignalUnitsList
		{
			get { return _InputSignalUnitsList; }
			set { SetPropertyValue(ref _InputSignalUnitsList, value, "InputSignalUnitsList"); }
		}

		/// <summary>
		/// Flattens the sub types of three temperature UUT types into one list, in the order of the
		/// ID array; All with lambdas that always return true only serves to visit every element.
		/// </summary>
		public List<Cal2.Wpf.ModuleBase.UUTType> GetSignalTypesList()
		{
			List<Cal2.Wpf.ModuleBase.UUTType> allSignalTypes = new List<Cal2.Wpf.ModuleBase.UUTType>();
			int[] senserTypeID = new int[] { 200000, 200100, 200200 };
			senserTypeID.All(uttTypeID =>
			{
				UUTTypeHelper.GetTemperatureUUTType(uttTypeID).SubUUTTypeList.All(graduationType =>
				{
					allSignalTypes.Add(graduationType);
					return true;
				});
				return true;
			});

			return allSignalTypes;
		}

		private List<UUTType> _InputSignalTypesList; public List<UUTType> InputSignalTypesList
		{
			get { return _InputSignalTypesList; }
			set { SetPropertyValue(ref _InputSignalTypesList, value, () => InputSignalTypesList); }
		}
		#endregion

		#region 数据录入方式列表
		/// <summary>
		/// Filled in the constructor from Pro_BaseErrorCalType.CalTypeList.
		/// </summary>
		private ObservableCollection<Pro_BaseErrorCalType> _CalTypeList; public ObservableCollection<Pro_BaseErrorCalType> CalTypeList
		{
			get
			{
				return _CalTypeList;
			}
			set
			{
				SetPropertyValue<ObservableCollection<Pro_BaseErrorCalType>>(ref _CalTypeList, value, "CalTypeList");
			}
		}
		/// <summary>
		/// 是否显示固定值输入框
		/// </summary>
		public Visibility _IsShowFixedValueBox = Visibility.Collapsed;
		/// <summary>
		/// Starts collapsed while the accuracy input starts visible, matching the CalWithAccurate
		/// default that InitializeUUTBaseInfo applies.
		/// </summary>
		public Visibility IsShowFixedValueBox
		{
			get { return _IsShowFixedValueBox; }
			set { SetPropertyValue(ref _IsShowFixedValueBox, value, "IsShowFixedValueBox"); }
		}
		public Visibility _IsAccurateEnabled = Visibility.Visible;
		public Visibility IsAccurateEnabled
		{
			get { return _IsAccurateEnabled; }
			set { SetPropertyValue(ref _IsAccurateEnabled, value, "IsAccurateEnabled"); }
		}

		#endregion

		#region 刷新曲线数据

		/// <summary>
		/// Sets chart axes from the input signal range and full-scale accuracy, then builds a data
		/// set's chart only when its IsPass result is Pass or UnPass; otherwise, or when the set is
		/// missing, its point list is null.
		/// </summary>
		public override void RefreshErrorLineData()
		{
			IsShowErrorLineDataLable = GlobalParam.Instance.IsShowErrorLineDataLable;
			var pInfo = CalRecord.UUTInfo as Pro_TemperatureIndicatorGaugeInfo;
			SetHorizontalByRange(pInfo.InputSignalURV, pInfo.InputSignalLRV);
			SetVerticalRangeByAccuracy(pInfo.InputSignalURV, pInfo.InputSignalLRV, pInfo.FullScaleAccuracy);

			if (CalRecord.AsFoundData != null)
			{
				if (CalRecord.AsFoundData.IsPass() == CalibrationRecordTestItemStatus.Pass || CalRecord.AsFoundData.IsPass() == CalibrationRecordTestItemStatus.UnPass)
				{
					var data = CalRecord.AsFoundData as Pro_DigitalIndicator_TestData;
					AsFoundChartTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_TITLE_WITHDATATYPE"), LanguageHelper.Instance.GetString(UUTTypeHelper.GetUUTType(data.UUTInfo.UUTType.UUTTypeID).ResxName), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ASFOUNDDATA"));
					var tempUnit = pInfo.InputSignalUnit.ToString();
					string tempUnitEN = "";
					AsFoundChartHorTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_HORITIALHEADER"), tempUnit);
					AsFoundChartVerTitle = CombineVerticalHeader(tempUnitEN);
					var chartPointList = Pro_DigitalIndicator_TestData.GetChartPointList(data);
					// A list whose points all have zero tolerance gives no chart, and so does an
					// empty list, since All is true for no elements.
					if (chartPointList.All(p => p.Tolerance == 0))
						AsFoundChartPoint = null;
					else
						AsFoundChartPoint = chartPointList;
				}
				else
				{
					AsFoundChartPoint = null;
				}
			}
			else
			{
				AsFoundChartPoint = null;
			}

			if (CalRecord.AsLeftData != null)
			{
				if (CalRecord.AsLeftData.IsPass() == CalibrationRecordTestItemStatus.Pass || CalRecord.AsLeftData.IsPass() == CalibrationRecordTestItemStatus.UnPass)
				{
					var data = CalRecord.AsLeftData as Pro_DigitalIndicator_TestData;
					AsLeftChartTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_TITLE_WITHDATATYPE"), LanguageHelper.Instance.GetString(UUTTypeHelper.GetUUTType(data.UUTInfo.UUTType.UUTTypeID).ResxName), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_AsLeftDATA"));
					var tempUnit = "";
					var tempUnitEN = "";
					AsLeftChartHorTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_HORITIALHEADER"), tempUnit);
					AsLeftChartVerTitle = CombineVerticalHeader(tempUnitEN);
					var chartPointList = Pro_DigitalIndicator_TestData.GetChartPointList(data);
					if (chartPointList.All(p => p.Tolerance == 0))
						AsLeftChartPoint = null;
					else
						AsLeftChartPoint = chartPointList;
				}
				else
				{
					AsLeftChartPoint = null;
				}
			}
			else
			{
				AsLeftChartPoint = null;
			}
		}
		#endregion

		/// <summary>
		/// The third argument is a percentage of span; RefreshErrorLineData passes
		/// FullScaleAccuracy. a is that share of the span and b turns it back into percent, so b
		/// equals the absolute accuracy for a non-zero span. Example: 0 to 100 with 0.5 gives a =
		/// 0.5 and b = 0.5, and all three ranges become -1.1 to 1.1 after the 2.2 factor.
		/// </summary>
		public void SetVerticalRangeByAccuracy(double up, double down, double resolution)
		{
			double a = Math.Abs((up - down)) * resolution * 0.01;
			double b = Math.Abs((a / (up - down)) * 100);
			Microsoft.Research.DynamicDataDisplay.Charts.Range<double> r = new Microsoft.Research.DynamicDataDisplay.Charts.Range<double>(-b, b);

			VerticalRange = new Microsoft.Research.DynamicDataDisplay.Charts.Range<double>(r.Min * 2.2, r.Max * 2.2);
			MinVerticalRange = new Microsoft.Research.DynamicDataDisplay.Charts.Range<double>(r.Min * 2.2, r.Max * 2.2);
			MaxVerticalRange = new Microsoft.Research.DynamicDataDisplay.Charts.Range<double>(r.Min * 2.2, r.Max * 2.2);
		}

		#region 恢复默认数据
		public override void SetDefaultValue(TestDataBase testData)
		{
			// Only a digital indicator data set is padded; other types are left as they are.
			var data = testData as Pro_DigitalIndicator_TestData;
			if (data != null)
			{
				data.PaddingTestData();
			}
		}
		#endregion

		private bool HasImage(Pro_SetPointData_Base setPointData)
		{
			// A null set point, or the global recognize-image option being off, gives false.
			if (GlobalParam.Instance.IsShowRecognizeImage && setPointData != null)
			{
				return setPointData.HasImage();
			}
			return false;
		}

		/// <summary>
		/// Last row selected in the as-found grid, read by PrepareAsFoundShowReadingImage; the
		/// as-left field below works the same way.
		/// </summary>
		private Pro_SetPointData_Base selectedAsFoundSetPointData;
		private void OnAsFoundDataGridSelectionChanged(SelectionChangedEventArgs e)
		{
			// A change that only removes items is ignored, so the previous selection stays.
			if (e.AddedItems.Count == 0) return;
			var selectData = e.AddedItems[0] as Pro_SetPointData_Base;
			this.selectedAsFoundSetPointData = selectData;
			this.IsShowAsFoundReadingImage = selectData.HasImage();
		}
		private Pro_SetPointData_Base selectedAsLeftSetPointData;
		private void OnAsLeftDataGridSelectionChanged(SelectionChangedEventArgs e)
		{
			if (e.AddedItems.Count == 0) return;
			var selectData = e.AddedItems[0] as Pro_SetPointData_Base;
			this.selectedAsLeftSetPointData = selectData;
			this.IsShowAsLeftReadingImage = selectData.HasImage();
		}

		#region 图片识别
		public override List<Cal2.Wpf.Business.Base.InstrumentRecognizer.ImageOfReading> PrepareAsFoundShowReadingImage()
		{
			return PrepareShowReadingImage(this.CalRecord, selectedAsFoundSetPointData);
		}

		public override List<Cal2.Wpf.Business.Base.InstrumentRecognizer.ImageOfReading> PrepareAsLeftShowReadingImage()
		{
			return PrepareShowReadingImage(this.CalRecord, selectedAsLeftSetPointData);
		}

		/// <summary>
		/// Collects one entry per stored image, cycle 1 to 3 and ascending before descending;
		/// setPointData is read without a check, so a row must be selected. Each label is the
		/// reading text with an optional cycle prefix.
		/// </summary>
		public List<Cal2.Wpf.Business.Base.InstrumentRecognizer.ImageOfReading> PrepareShowReadingImage(CalibrationRecord record, Pro_SetPointData_Base setPointData)
		{
			var result = new List<Cal2.Wpf.Business.Base.InstrumentRecognizer.ImageOfReading>();
			string cyclePrefix = "";
			bool hasCycle2 = setPointData.DataCycle2 != null;
			if (setPointData.DataCycle1 != null)
			{
				// Cycle 1 is prefixed only when cycle 2 exists: reading 50.02 becomes cyc1_50.02
				// with a second cycle and stays 50.02 without one; cycles 2 and 3 are always
				// prefixed.
				if (hasCycle2) cyclePrefix = "cyc1_";
				if (!string.IsNullOrEmpty(setPointData.DataCycle1.AscImageFileID))
				{
					result.Add(new Cal2.Wpf.Business.Base.InstrumentRecognizer.ImageOfReading(record, setPointData.DataCycle1.AscImageFileID, cyclePrefix + setPointData.DataCycle1.AscUUTValueStr, TestStroke.Asc));
				}

				if (!string.IsNullOrEmpty(setPointData.DataCycle1.DescImageFileID))
				{
					result.Add(new Cal2.Wpf.Business.Base.InstrumentRecognizer.ImageOfReading(record, setPointData.DataCycle1.DescImageFileID, cyclePrefix + setPointData.DataCycle1.DescUUTValueStr, TestStroke.Desc));
				}
			}

			if (setPointData.DataCycle2 != null)
			{
				cyclePrefix = "cyc2_";
				if (!string.IsNullOrEmpty(setPointData.DataCycle2.AscImageFileID))
				{
					result.Add(new Cal2.Wpf.Business.Base.InstrumentRecognizer.ImageOfReading(record, setPointData.DataCycle2.AscImageFileID, cyclePrefix + setPointData.DataCycle2.AscUUTValueStr, TestStroke.Asc));
				}

				if (!string.IsNullOrEmpty(setPointData.DataCycle2.DescImageFileID))
				{
					result.Add(new Cal2.Wpf.Business.Base.InstrumentRecognizer.ImageOfReading(record, setPointData.DataCycle2.DescImageFileID, cyclePrefix + setPointData.DataCycle2.DescUUTValueStr, TestStroke.Desc));
				}
			}

			if (setPointData.DataCycle3 != null)
			{
				cyclePrefix = "cyc3_";
				if (!string.IsNullOrEmpty(setPointData.DataCycle3.AscImageFileID))
				{
					result.Add(new Cal2.Wpf.Business.Base.InstrumentRecognizer.ImageOfReading(record, setPointData.DataCycle3.AscImageFileID, cyclePrefix + setPointData.DataCycle3.AscUUTValueStr, TestStroke.Asc));
				}

				if (!string.IsNullOrEmpty(setPointData.DataCycle3.DescImageFileID))
				{
					result.Add(new Cal2.Wpf.Business.Base.InstrumentRecognizer.ImageOfReading(record, setPointData.DataCycle3.DescImageFileID, cyclePrefix + setPointData.DataCycle3.DescUUTValueStr, TestStroke.Desc));
				}
			}
			return result;
		}
		protected override bool DoExportReadingImage(string dataSaveFolder, TestDataBase testDataBase)
		{
			// Exports both stroke images of each cycle entry of every set point to dataSaveFolder,
			// named by set point, cycle number, stroke and reading text.
			bool ret = false;
			var digitalData = testDataBase as Pro_DigitalIndicator_TestData;
			if (digitalData != null)
			{
				int setPointAsFoundIndex = 1;
				foreach (var setPointAsFound in digitalData.SourceProcessData)
				{
					// The counter restarts at zero for each set point and counts only non-null
					// entries; set point 50, second entry, ascending reading 50.02 gives
					// 50_cyc2_asc_50.02.
					setPointAsFoundIndex = 0;
					foreach (var setPointDataCycle in setPointAsFound.SetPointDataList)
					{
						if (setPointDataCycle == null)
							continue;
						setPointAsFoundIndex++;
						// The returned value is the result of the last Export call, and stays
						// false when the data set is of another type or has no cycle entries.
						ret = Cal2.Wpf.Business.Base.InstrumentRecognizer.ImageOfReading.Export(
							CalRecord
							, setPointDataCycle.AscImageFileID
							, dataSaveFolder, $"{setPointDataCycle.CalibrationPoint.BindingSetPoint}_cyc{setPointAsFoundIndex}_asc_{setPointDataCycle.AscUUTValueStr}");

						ret = Cal2.Wpf.Business.Base.InstrumentRecognizer.ImageOfReading.Export(
							CalRecord, setPointDataCycle.DescImageFileID, dataSaveFolder,
								$"{setPointDataCycle.CalibrationPoint.BindingSetPoint}_cyc{setPointAsFoundIndex}_desc_{setPointDataCycle.DescUUTValueStr}");
					}
				}
			}

			return ret;
		}
		#endregion
	}
}
