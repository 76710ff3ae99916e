/*
 * Holds the editing state for one aneroid barometer calibration record and builds its test data. A
 * new record goes through InitializeCalibrationRecord, which fills default instrument info,
 * industry norms, dates and audit fields, then creates the as-found test data. A saved record goes
 * through CreateByCalibrationRecord, which links its type and service condition to entries of the
 * lookup lists. FormLoad then sets accuracy grades and rebuilds the calibration item list for both
 * test data sets. Commands raised by the view route through RedoInitializeTestData or
 * InitialTestItem to rebuild the profile and items, and both Calculate overloads prepare each test
 * data set before calling the base class.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using Cal2.Core;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.SubDUTType;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Wpf.Business.Base;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Business.ViewModels;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.Modules.DataProgramBase.DataStruct;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.Wpf.ModuleBase.Localization;
using Selbera.Domain;
using Cal2.MetrologyBase;
using System.Collections.ObjectModel;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Modules.Uncertainty;
using Cal2.Windows.Interfaces;
using Cal2.Util;
using Unit = Cal2.MetrologyBase.Unit;

namespace Cal2.Wpf.Modules.PressureDataProgram.ViewModels
{
	/// <summary>
	/// NonShared makes MEF build a new instance for each import, so every opened record gets its
	/// own view model and its own lists.
	/// </summary>
	[PartCreationPolicy(CreationPolicy.NonShared)]
	[ExportViewModel("Cal2DataProgram_JJG272_2007_AneroidBarometerVM")]
	public class JJG272_2007_AneroidBarometerDataProgramViewModel : PressureDataProgramViewModel
	{
		/// <summary>
		/// Backing field for the hiding CalibrationItemList. InitialTestItem replaces it with the
		/// configured items whose service condition equals the instrument's.
		/// </summary>
		private ObservableCollection<CalibrationItem> _CalibrationItemList = new ObservableCollection<CalibrationItem>();

		/// <summary>
		/// Set to true only around the ServiceConditionSelectionChanged call in
		/// EditCalibrationItemsProfile. This makes InitialTestItem apply the items even to saved
		/// test data that already has an ID.
		/// </summary>
		private bool IsManualInitialTestItem = false;

		#region Properties

		private List<AneroidBarometerType> _AneroidBarometerTypeList;

		public List<AneroidBarometerType> AneroidBarometerTypeList
		{
			get { return _AneroidBarometerTypeList; }
			set { SetPropertyValue(ref _AneroidBarometerTypeList, value, () => AneroidBarometerTypeList); }
		}

		private List<ServiceConditionType> _ServiceConditionList;

		public List<ServiceConditionType> ServiceConditionList
		{
			get { return _ServiceConditionList; }
			set { SetPropertyValue(ref _ServiceConditionList, value, () => ServiceConditionList); }
		}

		private string[] _UUTRangeUnit;

		public string[] UUTRangeUnit
		{
			get { return _UUTRangeUnit; }
			set { SetPropertyValue(ref _UUTRangeUnit, value, () => UUTRangeUnit); }
			
		}

		private ObservableCollection<double> _ResolutionList;

		public ObservableCollection<double> ResolutionList
		{
			get { return _ResolutionList; }
			set { SetPropertyValue(ref _ResolutionList, value, () => ResolutionList); }
		}

		/// <summary>
		/// The new modifier hides the base member, so code typed as this class sees this
		/// collection, while code typed as the base class sees the base one.
		/// </summary>
		public new ObservableCollection<CalibrationItem> CalibrationItemList
		{
			get { return _CalibrationItemList; }
			set { SetPropertyValue(ref _CalibrationItemList, value, "CalibrationItemList"); }
		}

		private ObservableCollection<string> _WorkMediumList;

		public ObservableCollection<string> WorkMediumList
		{
			get { return _WorkMediumList; }
			set { SetPropertyValue(ref _WorkMediumList, value, () => WorkMediumList); }
		}

		/// <summary>
		/// Turned on when a loaded record already has no-pass text, and after every successful
		/// Calculate(bool) that finds such text.
		/// </summary>
		private bool _IsShowNoPassContent = false;

		public bool IsShowNoPassContent
		{
			get { return _IsShowNoPassContent; }
			set { SetPropertyValue(ref _IsShowNoPassContent, value, () => IsShowNoPassContent); }
		}

		/// <summary>
		/// Shown after a successful calculation when no-pass text exists or the user edited it;
		/// NewCalibration and InitilizeProfile hide it again.
		/// </summary>
		private bool _IsShowNoPassExpander = false;

		public bool IsShowNoPassExpander
		{
			get { return _IsShowNoPassExpander; }
			set { SetPropertyValue(ref _IsShowNoPassExpander, value, () => IsShowNoPassExpander); }
		}

		#endregion

		#region Commands

		public IDelegateCommand ActivateCommand { get; private set; }

		public IDelegateCommand UUTSubTypeSelectionChangedCommand { get; private set; }

		public IDelegateCommand ServiceConditionSelectionChangedCommand { get; private set; }

		public IDelegateCommand RangeTextChangedCommand { get; private set; }

		public IDelegateCommand RangeUnitSelectionChangedCommand { get; private set; }

        public IDelegateCommand AltitudeDifferenceCorrectionCommand { get; private set; }

        public IDelegateCommand EditCalibrationItemsProfileCommand { get; private set; }

		#endregion

		#region Constructor

        public JJG272_2007_AneroidBarometerDataProgramViewModel()
            : base()
		{
			_View = "Cal2UI_PressureDataProgram_JJG272_2007_AneroidBarometerDataProgramView";

			ActivateCommand = new DelegateCommand(FormLoad);
			UUTSubTypeSelectionChangedCommand = new DelegateCommand(UUTSubTypeSelectionChanged);
			ServiceConditionSelectionChangedCommand = new DelegateCommand(ServiceConditionSelectionChanged);
			RangeTextChangedCommand = new DelegateCommand(RangeTextChanged);
			RangeUnitSelectionChangedCommand = new DelegateCommand(RangeUnitSelectionChanged);
            AltitudeDifferenceCorrectionCommand = new DelegateCommand(NewAltitudeDifferenceCorrection);
			// The second delegate is checked each time the command asks whether it can execute, so
			// editing items is only offered while IsEnableEdit is true.
			EditCalibrationItemsProfileCommand = new DelegateCommand(EditCalibrationItemsProfile, () => IsEnableEdit);

			// The lookup lists are filled here, before any record method runs, because both
			// initialization paths take defaults and matching instances from them.
			AneroidBarometerTypeList = AneroidBarometerType.GetAneroidBarometerTypeItems();
			ServiceConditionList = ServiceConditionType.GetServiceConditionType();
			UUTRangeUnit = PressureUnit.GetPressureUnitValues();
			ResolutionList = new ObservableCollection<double>() { 1, 0.1, 0.01, 0.001, 0.0001, 0.00001 };
			WorkMediumList = WorkMediumHelper.GetAneroidBarometerData();

		}

		#endregion

		#region Functional Methods

		#region Override Methods

		/// <summary>
		/// Builds a fresh record. A new AneroidBarometerInfo replaces UUTInfo; defaults are applied
		/// only when GetLastTimeCalibrationData returns false. The rest resets record number,
		/// certificate, dates, auditing and upload fields, then creates as-found test data and the
		/// dialog commands that hold this record.
		/// </summary>
		public override void InitializeCalibrationRecord(CalibrationRecord record)
		{
			base.InitializeCalibrationRecord(record);
			CalRecord.UUTInfo = new AneroidBarometerInfo();
			if (!GetLastTimeCalibrationData(CalRecord.UUTConfiguration.UUTTypeID, CalRecord.UUTConfiguration.ID))
			{
				CalRecord.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>();
				CalRecord.UUTInfo.UUTType = CalRecord.UUTConfiguration.CurrentUUTType;
				CalRecord.UUTInfo.UUTName = string.Empty;
				CalRecord.UUTInfo.FactoryNo = string.Empty;

				var info = CalRecord.UUTInfo as AneroidBarometerInfo;
				if (AneroidBarometerTypeList != null && AneroidBarometerTypeList.Count > 0)
				{
					info.AneroidBarometerType = AneroidBarometerTypeList[0];
				}
				if (ServiceConditionList != null && ServiceConditionList.Count > 0)
				{
					info.ServiceCondition = ServiceConditionList.Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault();
				}
				if (WorkMediumList != null && WorkMediumList.Count > 0)
				{
					info.WorkMeidum = WorkMediumList[0];
				}
                // Defaults are an 800 to 1060 hPa range with resolution 0.1. Both bounds and the
                // range itself share the lower bound's unit object.
                info.Resolution = 0.1;
                info.Range.Down.P = 800;
                info.Range.Down.Unit = PressureUnit.HPa;
                info.Range.Up.P = 1060;
                info.Range.Up.Unit = info.Range.Down.Unit;
                info.Range.Unit = info.Range.Down.Unit;                
				info.EstimatedAccuracy = GlobalParam.Instance.AneroidBarometer.DefaultEstimatedAccuracy;

				CalRecord.CalibrationInfo.MeasurementStandarList = new ObservableCollection<MeasurementStandardInfo>();
			}
			var uutInfo = CalRecord.UUTInfo as AneroidBarometerInfo;
			// A new record starts with no original accuracy; CreateByCalibrationRecord shows the
			// cancel-degrade option only when this value is non-null.
			uutInfo.OriginalAccuracy = null;

			CalRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();

			// Each industry norm of the configuration is copied, in enumeration order, into a
			// serializable form. The first one becomes the record's norm code and name.
			for (int i = 0; i < CalRecord.UUTConfiguration.IndustryNorms.Count; i++)
			{
				SerializableIndustryNorm normCode = new SerializableIndustryNorm(CalRecord.UUTConfiguration.IndustryNorms.ToList()[i]);
				CalRecord.CalibrationInfo.IndustryNormList.Add(normCode);
			}
			if (CalRecord.CalibrationInfo.IndustryNormList != null && CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
			{
				CalRecord.CalibrationInfo.IndustryNormCode = CalRecord.CalibrationInfo.IndustryNormList[0].Code;
				CalRecord.CalibrationInfo.IndustryNormName = CalRecord.CalibrationInfo.IndustryNormList[0].Name;
			}
			var pInfo = CalRecord.UUTInfo as AneroidBarometerInfo;

			InitializeAccuracyList();
			// WorkMediumList must hold at least one entry, since its first item is the fallback
			// work medium.
			if (String.IsNullOrEmpty(pInfo.WorkMeidum)) pInfo.WorkMeidum = WorkMediumList[0];
			// Assigns the global default service condition instance, replacing whatever was chosen
			// above or kept from the last calibration.
			pInfo.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
			SetRecordNo(CalRecord.CalibrationInfo, CalRecord.UUTInfo);
			CalRecord.CalibrationInfo.CertificateNo = "";
			InitializeCalibrationInterval();
			CalRecord.CalibrationInfo.CalibrationDate = System.DateTime.Now;
			CalRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
			CalRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(CalRecord.CalibrationInfo.CalibrationDate, CalRecord.CalibrationInfo.CalIntervalValue.Value, CalRecord.CalibrationInfo.CalIntervalDateTypeObject);

			CalRecord.CalibrationInfo.VerificationDate = null;
			CalRecord.CalibrationInfo.ReceivedDate = CalRecord.UUTInfo.ReceivedDate;
			GlobalDAO.GetEnvironmentInfo(CalRecord.CalibrationInfo);
			CalRecord.CalibrationInfo.WordsOfCertificate = GlobalParam.Instance.AneroidBarometer.WordsOfCertificate;
			CalRecord.CalibrationInfo.Verifier = GlobalParam.Instance.LoginUser.FullName;
			CalRecord.CalibrationInfo.Auditor = null;
			CalRecord.CalibrationInfo.AuditStatus = null;
			CalRecord.CalibrationInfo.UploadStatus = null;
			CalRecord.CalibrationInfo.UploadDate = null;
			CalRecord.CalibrationInfo.LabInfo = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);

			CalRecord.CalibrationInfo.CalibrationItemConfig = new ObservableCollection<CalibrationItem>(CalRecord.UUTConfiguration.CalibrationItemList);
            // Example: JJGCalibrationMode true gives Calibration; false gives Verification.
            CalRecord.CalibrationInfo.BusinessType = CalRecord.JJGCalibrationMode ? BusinessType.Calibration : BusinessType.Verification;
			CalRecord.CalibrationInfo.CalFee = CalRecord.UUTInfo.CalFee;
			// InitializeData with true builds a new profile and a new test data object. The object
			// created here therefore contributes only its DataType, AsFound, to the result.
			CalRecord.AsFoundData = new JJG272_2007_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile);
			CalRecord.AsFoundData.DataType = TestDataType.AsFound;

			CalRecord.AsFoundData = InitializeData(CalRecord.AsFoundData, true);
			// The dialog commands are built last because each one receives the finished record.
			ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, CalRecord, this.View);
			ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, CalRecord, View);
			ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, CalRecord, View);
			ManageTestDataCommand = new ManageTestDataCommandTM(this);
			ManageMeasurementStandarInfoCommand = new ManageMeasurementStandardInfoCommandTM(_uiVisualizer, CalRecord, this.View, (CalRecord.UUTConfiguration.UUTTypeID));

			this.Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_EDITANEROIDBAROMETERCALRECORD");
		}

		public override void CreateByCalibrationRecord(CalibrationRecord record)
		{
			this.IsNew = false;
			Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NEWANEROIDBAROMETERCALRECORD");
			this.CalRecord = record;

			// A saved record without a test configuration gets a minimal one. It lists only this
			// record, uses the UUT configuration and holds an empty base profile.
			if (CalRecord.TestConfiguration == null)
			{
				// 没有 
				CalRecord.TestConfiguration = new TestProgramConfiguration();
				CalRecord.TestConfiguration.CalibrationRecords = new ObservableCollection<CalibrationRecord> {CalRecord};
                CalRecord.TestConfiguration.Configuration = CalRecord.UUTConfiguration;
				CalRecord.TestConfiguration.UUTType = CalRecord.UUTConfiguration.CurrentUUTType;
				CalRecord.TestConfiguration.Profile = new CalibrationProfileBase();
			}

            // A stored business type of Unknow is treated as Verification.
            if (CalRecord.CalibrationInfo.BusinessType == BusinessType.Unknow)
				CalRecord.CalibrationInfo.BusinessType = BusinessType.Verification;

            if (CalRecord.CalibrationInfo.IndustryNormList != null && CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
			{
				CalRecord.CalibrationInfo.IndustryNormCode = CalRecord.CalibrationInfo.IndustryNormList[0].Code;
				CalRecord.CalibrationInfo.IndustryNormName = CalRecord.CalibrationInfo.IndustryNormList[0].Name;
			}

			var pInfo = CalRecord.UUTInfo as AneroidBarometerInfo;
			// The stored type is replaced by the list entry with the same ID. It becomes null when
			// no ID matches, which ValidBaseInfo then reports; an empty list leaves it untouched.
			if (AneroidBarometerTypeList != null && AneroidBarometerTypeList.Count > 0)
			{
                if (pInfo.AneroidBarometerType != null)
				{
                    pInfo.AneroidBarometerType = AneroidBarometerTypeList.Where(t => t.ID == pInfo.AneroidBarometerType.ID).FirstOrDefault();
				}
				else
				{
					pInfo.AneroidBarometerType = AneroidBarometerTypeList[0];
				}
			}

            // Unit objects are looked up from the text unit of each bound, and the range as a
            // whole takes the lower bound's unit.
            pInfo.Range.Down.Unit = Unit.GetUnit(pInfo.Range.Down.SUnit);
            pInfo.Range.Up.Unit = Unit.GetUnit(pInfo.Range.Up.SUnit);
            pInfo.Range.Unit = pInfo.Range.Down.Unit;

			// Requires a non-null ServiceCondition; the first list entry with the same ID replaces
			// it.
			for (int i = 0; i < ServiceConditionList.Count; i++)
			{
				if (pInfo.ServiceCondition.ID == ServiceConditionList[i].ID)
				{
					pInfo.ServiceCondition = ServiceConditionList[i];
					break;
				}
			}

			// A condition that is still Unknown falls back to the list entry matching the global
			// default.
			if (pInfo.ServiceCondition == ServiceConditionType.Unknown && ServiceConditionList != null)
				pInfo.ServiceCondition = ServiceConditionList.Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault();

			if (String.IsNullOrEmpty(pInfo.WorkMeidum)) pInfo.WorkMeidum = WorkMediumList[0];

			// A stored OriginalAccuracy turns on the cancel-degrade option.
			if (pInfo.OriginalAccuracy != null)
			{
				IsShowCancelDegrade = true;
			}

			// Existing test data is pointed at this record's info object, and IsCalculation is
			// set. NewCalibrationProfile reads that flag to lock set points on records already
			// marked Pass or UnPass.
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

			if (!String.IsNullOrEmpty(CalRecord.CalibrationInfo.NoPassContent))
				IsShowNoPassContent = true;

			ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, CalRecord, this.View);
			ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, CalRecord, View);
			ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, CalRecord, View);
			ManageTestDataCommand = new ManageTestDataCommandTM(this);
			ManageMeasurementStandarInfoCommand = new ManageMeasurementStandardInfoCommandTM(_uiVisualizer, CalRecord, this.View, (CalRecord.UUTConfiguration.UUTTypeID));
		}

		/// <summary>
		/// Runs through ActivateCommand. It sets accuracy grades and the has-value flags for both
		/// data sets, links type and service condition to list entries, calls the base load, and
		/// then rebuilds calibration items for each data set.
		/// </summary>
		public override void FormLoad()
		{
			AneroidBarometerInfo info = CalRecord.UUTInfo as AneroidBarometerInfo;
			if (CalRecord.AsFoundData != null)
			{
				CalRecord.AsFoundData.AccuracyGrades = GlobalParam.Instance.AneroidBarometer.Accuracy;
				IsAsFoundDataHasValue = true;
			}
			else
			{
				IsAsFoundDataHasValue = false;
			}
			if (CalRecord.AsLeftData != null)
			{
				CalRecord.AsLeftData.AccuracyGrades = GlobalParam.Instance.AneroidBarometer.Accuracy;
				IsAsLeftDataHasValue = true;
			}
			else
			{
				IsAsLeftDataHasValue = false;
			}

			if (info != null)
			{
				// Both AneroidBarometerType and ServiceCondition must be non-null here, because
				// the lambdas read their IDs.
				info.AneroidBarometerType = this.AneroidBarometerTypeList.Where(t => t.ID == info.AneroidBarometerType.ID).FirstOrDefault();
				info.ServiceCondition = ServiceConditionList.Where(t => t.ID == info.ServiceCondition.ID).FirstOrDefault();
				
			}

			base.FormLoad();

			// For a saved record whose data has an ID, InitialTestItem only refreshes
			// CalibrationItemList and leaves the data's items as stored.
			InitialTestItem(CalRecord.AsFoundData);
			InitialTestItem(CalRecord.AsLeftData);
		}

		/// <summary>
		/// Each test data set takes the global calculation method before the base calculation runs.
		/// A set that is null or of another type is skipped.
		/// </summary>
		protected override void Calculate()
		{
			RefreshCalculationMethod(CalRecord.AsFoundData as JJG272_2007_TestData);
			RefreshCalculationMethod(CalRecord.AsLeftData as JJG272_2007_TestData);
			base.Calculate();
		}

		/// <summary>
		/// First the manual temperature coefficient text is parsed, then the base calculation runs.
		/// On success, the no-pass flags are set from the record, and IsShowDegrade becomes true
		/// when the as-left data is present and fails GetIsDataCalcPass. Without as-left data, the
		/// as-found data is checked instead.
		/// </summary>
		public override bool Calculate(bool isShowMessage)
		{
			// 修正温度系数
			ParseTemperatureCoefficient(CalRecord.AsFoundData as JJG272_2007_TestData);
			ParseTemperatureCoefficient(CalRecord.AsLeftData as JJG272_2007_TestData);

			bool result = base.Calculate(isShowMessage);
			if (result)
			{
				IsShowNoPassExpander = !string.IsNullOrEmpty(CalRecord.CalibrationInfo.NoPassContent) || CalRecord.CalibrationInfo.IsUserEditNoPassContent;
                IsShowNoPassContent = IsShowNoPassExpander;
                JJG272_2007_TestData data;
                if (CalRecord.AsLeftData != null)
                {
                    data = CalRecord.AsLeftData as JJG272_2007_TestData;
                }
                else
                {
                    data = CalRecord.AsFoundData as JJG272_2007_TestData;
                }
                IsShowDegrade = !data.GetIsDataCalcPass();
			}
            return result;
		}

		/// <summary>
		/// 修正温度系数
		/// </summary>
		private void ParseTemperatureCoefficient(JJG272_2007_TestData testData)
		{
			if (testData != null)
			{
				AneroidBarometerCalibrationProfile profile = testData.Profile as AneroidBarometerCalibrationProfile;
				// 如果是用户输入温度系数，更新温度系数
				if (profile != null && profile.IsManualInputTemperatureCoefficient)
				{
					double tempCoefficient = double.NaN;
					if (double.TryParse(testData.TemperatureCoefficientString, out tempCoefficient))
					{
						testData.TemperatureCoefficient = tempCoefficient;
					}
				}
			}
		}

		private void RefreshCalculationMethod(JJG272_2007_TestData testData)
		{
			if (testData != null)
			{
				if (testData != null) testData.CalculationMethod = GlobalParam.Instance.AneroidBarometer.CalculationMethod;
			}
		}

		/// <summary>
		/// The global calibration mode is copied into the record after base.NewCalibration has run.
		/// </summary>
		public override void NewCalibration()
		{
			base.NewCalibration();

			IsShowNoPassExpander = false;
            CalRecord.JJGCalibrationMode = GlobalParam.Instance.IsCalibrationMode;
		}

		/// <summary>
		/// Opens the profile dialog on the result of Clone() rather than on the live profile. Only
		/// on OK is the edited profile assigned to both data sets, with IsCalculation cleared and
		/// each set re-initialized. Returns early when there is no test data or no UUT info.
		/// </summary>
		public override void NewCalibrationProfile()
		{
			if (CalRecord.TestData == null) return;

			CalibrationProfileBase pofileToUpdate = CalRecord.TestData.Profile.Clone() as AneroidBarometerCalibrationProfile;
			if (CalRecord.UUTInfo == null) return;

			Cal2.DomainModel.UUT uut = CalRecord.UUTInfo.ConvertToUUT();

			// 是否允许修改计量点
			bool isAllowedChangeSetPoints = true;
			if (CalRecord.CalibrationInfo != null)
			{
                if (CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.Pass ||
                    CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.UnPass)
                {
                    // Example: with result Pass and IsCalculation true, set points are locked.
                    // With result Pass and IsCalculation false, or with any other result, they
                    // stay editable.
                    isAllowedChangeSetPoints = !CalRecord.CalibrationInfo.IsCalculation;
                }
			}

			UUTCalProfileHelper helper = new UUTCalProfileHelper(uut, pofileToUpdate, true, isAllowedChangeSetPoints, MyViewWindow);

			if (!helper.IsOK) return;

			pofileToUpdate = helper.Profile;

			CalRecord.CalibrationInfo.IsCalculation = false;

			if (CalRecord.AsLeftData != null)
			{
				CalRecord.AsLeftData.Profile = pofileToUpdate;
				InitilizeProfile(CalRecord.AsLeftData);
			}

			if (CalRecord.AsFoundData != null)
			{
				CalRecord.AsFoundData.Profile = pofileToUpdate;
				InitilizeProfile(CalRecord.AsFoundData);
			}
		}

		/// <summary>
		/// On OK, InitialTestItem is run with IsManualInitialTestItem set. The items are then
		/// applied even to saved data, and the flag is cleared again afterwards.
		/// </summary>
		public void EditCalibrationItemsProfile()
		{
			EditCalibrationItemListViewModel vm = new EditCalibrationItemListViewModel(CalibrationItemList, IsEnableEdit);
			var result = _uiVisualizer.ShowDialog("Cal2UI_CalibrationItemSettingsView", vm, MyViewWindow);
			if (result.HasValue && result.Value)
			{
				IsManualInitialTestItem = true;
				ServiceConditionSelectionChanged();
				IsManualInitialTestItem = false;
			}
		}

        /// <summary>
        /// Unlike NewCalibrationProfile, this edits the live profile object directly. It locks set
        /// points for any Pass or UnPass result, whatever IsCalculation holds, and always
        /// recalculates with isShowMessage false after OK.
        /// </summary>
        public void NewAltitudeDifferenceCorrection()
        {
            if (CalRecord.TestData == null) return;

            AneroidBarometerCalibrationProfile profile = CalRecord.TestData.Profile as AneroidBarometerCalibrationProfile;

            Cal2.DomainModel.UUT uut = CalRecord.UUTInfo.ConvertToUUT();

            // 是否允许修改计量点
            bool isAllowedChangeSetPoints = true;
            if (CalRecord.CalibrationInfo != null)
            {
                if (CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.Pass ||
                    CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.UnPass)
                {
                    isAllowedChangeSetPoints = false;
                }
            }
            AltitudeDifferenceCorrectionViewModel vm = new AltitudeDifferenceCorrectionViewModel(profile.IsEnableAltitudeCorrection, profile.DeltaH,
                profile.GravityAcceleration, profile.RelativeMolecularMass, true);

            var result = this._uiVisualizer.ShowDialog("Cal2UI_SoftwareBusiness_AltitudeDifferenceCorrectionView", vm);
            if (result.HasValue && result.Value)
            {
                profile.IsEnableAltitudeCorrection = vm.IsEnableAltitudeCorrection;
                profile.DeltaH = vm.DeltaH;
                profile.GravityAcceleration = vm.GravityAcceleration;
                profile.MediumDensity = vm.MediumDensity;
                profile.IsGasMediume = vm.IsGasMediume;
                profile.RelativeMolecularMass = vm.RelativeMolecularMass;
                if (CalRecord.AsLeftData != null)
                {
                    CalRecord.AsLeftData.Profile = profile;
                    if (isAllowedChangeSetPoints)
                        InitilizeProfile(CalRecord.AsLeftData);

                }

                if (CalRecord.AsFoundData != null)
                {
                    CalRecord.AsFoundData.Profile = profile;
                    if (isAllowedChangeSetPoints)
                        InitilizeProfile(CalRecord.AsFoundData);
                }
                Calculate(false);
            }
        }

		#endregion

		#region New Methods

		private void InitializeAccuracyList()
		{
		}

		/// <summary>
		/// 初始化测试数据
		/// </summary>
		/// <param name="data"></param>
		/// <param name="initialAllInfo"></param>
		/// <returns></returns>
		public override TestDataBase InitializeData(TestDataBase data, bool initialAllInfo)
		{
			AneroidBarometerInfo uutInfo = CalRecord.UUTInfo as AneroidBarometerInfo;
			CalRecord.TestConfiguration.Profile = InitializeProfile(uutInfo, initialAllInfo);

			if (data != null)
			{
				TestDataType dataType = data.DataType;
				if (initialAllInfo)
				{
					// 重新创建TestData 1.修正方式在TestData的构造函数中设置  2.仅检总是会有2个数据的问题
					data = new JJG272_2007_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile);
				}
				data.DataType = dataType;
                data.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(Math.Round(uutInfo.Resolution * GlobalParam.Instance.AneroidBarometer.DefaultEstimatedAccuracy, 7));
                data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;
				data.TestResult = CalibrationRecordTestItemStatus.InCalibration;
				if (initialAllInfo)
				{
					data.Profile = CalRecord.TestConfiguration.Profile;
					InitilizeProfile(data);
					InitialTestItem(data);
				}
			}
			return data;
		}

		/// <summary>
		/// Follows the same steps as InitializeData with true. The difference is that the profile
		/// is built without re-dividing set points and the data object is always new.
		/// </summary>
		public override TestDataBase NewTestData(TestDataType dataType)
		{
			AneroidBarometerInfo uutInfo = CalRecord.UUTInfo as AneroidBarometerInfo;
			CalRecord.TestConfiguration.Profile = InitializeProfile(uutInfo, false);

			TestDataBase data = new JJG272_2007_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile);
			data.DataType = dataType;
            data.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(Math.Round(uutInfo.Resolution * GlobalParam.Instance.AneroidBarometer.DefaultEstimatedAccuracy, 7));
            data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;
			data.TestResult = CalibrationRecordTestItemStatus.InCalibration;
			data.Profile = CalRecord.TestConfiguration.Profile;
			InitilizeProfile(data);
			InitialTestItem(data);
			return data;
		}

		/// <summary>
		/// Fills CalibrationItemList with items matching the instrument's service condition. They
		/// come from the record's item config when it exists, otherwise from the UUT configuration.
		/// A binary serialize and deserialize round trip stores a separate copy as the record
		/// config. Items are written into the data only for new records, data without an ID, or a
		/// manual edit.
		/// </summary>
		private void InitialTestItem(TestDataBase testdata)
		{
			if (testdata == null) return;
			JJG272_2007_TestData data = testdata as JJG272_2007_TestData;

			AneroidBarometerInfo uInfo = CalRecord.UUTInfo as AneroidBarometerInfo;

            if (CalRecord.CalibrationInfo.CalibrationItemConfig == null)
            {
                CalibrationItemList = new ObservableCollection<CalibrationItem>(CalRecord.UUTConfiguration.CalibrationItemList.Where(t => t.ServiceCondition == uInfo.ServiceCondition));
                CalRecord.CalibrationInfo.CalibrationItemConfig = (ObservableCollection<CalibrationItem>)SerializerFactory.BinaryDeserialize(null, SerializerFactory.BinarySerialize(CalibrationItemList).GetBuffer());
            }
            else
                CalibrationItemList = new ObservableCollection<CalibrationItem>(CalRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.ServiceCondition == uInfo.ServiceCondition));

			// The record config holds only the items copied for one condition. After the service
			// condition changes, the filter above can come up empty, so the items are taken again
			// from the UUT configuration and the config is replaced.
			if (CalibrationItemList == null || CalibrationItemList.Count <= 0)
			{
				CalibrationItemList = new ObservableCollection<CalibrationItem>(CalRecord.UUTConfiguration.CalibrationItemList.Where(t => t.ServiceCondition == uInfo.ServiceCondition));
				CalRecord.CalibrationInfo.CalibrationItemConfig = (ObservableCollection<CalibrationItem>)SerializerFactory.BinaryDeserialize(null, SerializerFactory.BinarySerialize(CalibrationItemList).GetBuffer());
			}

			if (data != null && ((IsNew || String.IsNullOrEmpty(data.ID)) || IsManualInitialTestItem))
			{
				data.InitialCalibrationItems(IsNew, CalibrationItemList);
			}
		}

		/// <summary>
		/// 初始化检查点配置文件
		/// </summary>
		/// <param name="pInfo"></param>
		/// <param name="isRedefiningDivideSetPoints"></param>
		/// <returns></returns>
		private AneroidBarometerCalibrationProfile InitializeProfile(AneroidBarometerInfo pInfo, bool isRedefiningDivideSetPoints)
		{
			AneroidBarometerCalibrationProfile prof = new AneroidBarometerCalibrationProfile();
			prof.Range = pInfo.Range;
			prof.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
			if (CalRecord.TestData != null && CalRecord.TestData.Profile != null && CalRecord.TestData.Profile is AneroidBarometerCalibrationProfile)
			{
				prof = CalRecord.TestData.Profile as AneroidBarometerCalibrationProfile;
				prof.Range = pInfo.Range;
				if (isRedefiningDivideSetPoints)
				{
					CalRecord.TestData.Profile.AutoDivideSetPoints(CalRecord.UUTConfiguration);
				}
			}

			prof.InitializeTestItemProfile(this.CalRecord.UUTConfiguration, pInfo);

			return prof;
		}

		/// <summary>
		/// Resets the result to InCalibration and re-initializes a JJG272 data set's profile.
		/// InitialBindingPressureData receives null for other data types, and the no-pass expander
		/// is hidden.
		/// </summary>
		protected override void InitilizeProfile(TestDataBase data)
		{
			if (data == null) return;
			JJG272_2007_TestData d = data as JJG272_2007_TestData;
			data.TestResult = CalibrationRecordTestItemStatus.InCalibration;
			if (d != null)
			{
				d.InitilizeProfile(true);
			}
			InitialBindingPressureData(d);

			IsShowNoPassExpander = false;
		}

		/// <summary>
		/// Only new records are rebuilt; a saved record keeps its test data when the type, range or
		/// unit changes.
		/// </summary>
		private void RedoInitializeTestData(bool initialAllInfo)
		{
			if (IsNew)
			{
				if (CalRecord.AsFoundData != null)
				{
					CalRecord.AsFoundData = InitializeData(CalRecord.AsFoundData, initialAllInfo);
				}
				if (CalRecord.AsLeftData != null)
				{
					CalRecord.AsLeftData = InitializeData(CalRecord.AsLeftData, initialAllInfo);
				}
			}

		}

		#endregion

		#region Valid

		/// <summary>
		/// Collects every failure instead of stopping at the first. Each check appends a localized
		/// field name, a not-empty text and a line break, and can only turn the base result to
		/// false.
		/// </summary>
		public override bool ValidBaseInfo(ref string errorMessage)
		{
			bool result = true;

			// 实验室信息
			result = base.ValidBaseInfo(ref errorMessage);

			var uutInfo = CalRecord.UUTInfo as AneroidBarometerInfo;

			//UUT
			if (String.IsNullOrEmpty(uutInfo.UUTName))
			{
				result = false;
				errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_UUTNAME") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
			}
			if (uutInfo.AneroidBarometerType == null || uutInfo.AneroidBarometerType == SubDUTTypeBase.Unknow)
			{
				result = false;
				errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_UUTSUBTYPE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
			}
			if (uutInfo.ServiceCondition == ServiceConditionType.Unknown)
			{
				result = false;
				errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_USECONDITION") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
			}
			// The check covers both pressure values and the lower bound's unit.
			if (double.IsNaN(uutInfo.Range.Down.P) || double.IsNaN(uutInfo.Range.Up.P) || uutInfo.Range.Down.Unit == null)
			{
				result = false;
				errorMessage += LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
			}

			// Example: a resolution of 0, a negative value or NaN is rejected; 0.1 passes.
			if (double.IsNaN(uutInfo.Resolution) || uutInfo.Resolution <= 0)
			{
				result = false;
				errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_RESOLUTION") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
			}
			if (String.IsNullOrEmpty(uutInfo.WorkMeidum))
			{
				result = false;
				errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_UUT_WORKMEDIUM") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
			}

			return result;
		}

		#endregion

		#region Binding

		// 绑定 测试项 与 Code
		public override bool BindingTestItemWithCode(TestDataBase testDataBase)
		{
			JJG272_2007_TestData testData = testDataBase as JJG272_2007_TestData;

			if (testData == null)
			{
				return false;
			}
			testData.TestItemOfAppearanceCheckWithCode.TestItemStatusBinding(() => testData.TestItemOfAppearanceCheck);
			testData.TestItemOfOtherCheckWithCode.TestItemStatusBinding(() => testData.TestItemOfOtherCheck);

			return true;
		}

		// 解除 测试结论 与 Code 的绑定
		protected override void UnBindingTestItemStatus(TestDataBase testDataBase)
		{
			JJG272_2007_TestData data = testDataBase as JJG272_2007_TestData;
			if (data != null)
			{
				data.TestItemOfAppearanceCheckWithCode.TestItemStatusUnBinding();
				data.TestItemOfOtherCheckWithCode.TestItemStatusUnBinding();
			}
		}

		#endregion

		#region Handlers

		/// <summary>
		/// Picks a default range and resolution from the type ID. For example, a highland barometer
		/// gets 500 to 1030 with resolution 2, and both barographs get 870 to 1050 with resolution
		/// 1. Only the lower bound's unit is set to hPa here. The type must be non-null.
		/// </summary>
		private void UUTSubTypeSelectionChanged()
		{
			AneroidBarometerInfo info = CalRecord.UUTInfo as AneroidBarometerInfo;
            if (info.AneroidBarometerType.ID == AneroidBarometerType.GeneralAneroidBarometer.ID)
            {
                info.Range.Down.P = 800;
                info.Range.Up.P = 1060;
                info.Resolution = 1;
            }
            else if (info.AneroidBarometerType.ID == AneroidBarometerType.PreciseAneroidBarometer.ID)
            {
                info.Range.Down.P = 800;
                info.Range.Up.P = 1060;
                info.Resolution = 0.5;
            }
            else if (info.AneroidBarometerType.ID == AneroidBarometerType.HighlandAneroidBarometer.ID)
            {
                info.Range.Down.P = 500;
                info.Range.Up.P = 1030;
                info.Resolution = 2;
            }
            else if (info.AneroidBarometerType.ID == AneroidBarometerType.DiaryAneroidBarograph.ID || info.AneroidBarometerType.ID == AneroidBarometerType.WeeklyAneroidBarograph.ID)
            {
                info.Range.Down.P = 870;
                info.Range.Up.P = 1050;
                info.Resolution = 1;
            }
            else
            {
                info.Range.Down.P = 800;
                info.Range.Up.P = 1060;
                info.Resolution = 1;
            }
            info.Range.Down.Unit = PressureUnit.HPa;

			//CalInterval
			if (info.UUT == null)
			{
				info.UUT = info.ConvertToUUT();
			}
			SetDefaultCalInterval(info.UUT);
			//CalInterval

			RedoInitializeTestData(true);
		}

		/// <summary>
		/// 设置默认检定周期
		/// </summary>
		/// <param name="uut"></param>
		public virtual void SetDefaultCalInterval(Cal2.DomainModel.UUT uut)
		{
			CalibratingPeriodDefinition def = CalibratingPeriodDAO.GetData(uut);
			if (def != null)
			{
				uut.CalIntervalObject = def.Value;
				uut.CalIntervalDateTypeObject = def.DateType;
			}
			else
			{
				uut.CalIntervalObject = 12;
				uut.CalIntervalDateTypeObject = CalibrationIntervalDateType.Months;
			}
		}

		/// <summary>
		/// Rebuilds the item list for both data sets. Stored data only takes the new items under
		/// the conditions checked in InitialTestItem.
		/// </summary>
		private void ServiceConditionSelectionChanged()
		{
			InitialTestItem(CalRecord.AsFoundData);
			InitialTestItem(CalRecord.AsLeftData);
		}

		/// <summary>
		/// A range edit re-divides set points and recreates the test data of new records.
		/// </summary>
		private void RangeTextChanged()
		{
			RedoInitializeTestData(true);
		}

		/// <summary>
		/// The range unit follows the lower bound's text unit. With false, InitializeData keeps the
		/// existing data objects and refreshes only the profile, decimal digits and status.
		/// </summary>
		private void RangeUnitSelectionChanged()
		{
            AneroidBarometerInfo info = CalRecord.UUTInfo as AneroidBarometerInfo;
            info.Range.Unit = Unit.GetUnit(info.Range.Down.SUnit);
			RedoInitializeTestData(false);
		}

		#endregion

		#region ValueConvert

		#endregion

		#endregion
	}
}
