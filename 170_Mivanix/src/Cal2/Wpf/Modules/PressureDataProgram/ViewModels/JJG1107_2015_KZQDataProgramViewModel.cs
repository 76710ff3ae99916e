/*
 * Drives the editing screen for a pressure controller calibration record that uses
 * JJG1107_2015_TestData for its as-found and as-left runs. The constructor fills the option lists
 * that the view binds to. A new record is seeded by InitializeCalibrationRecord, and a saved
 * record is re-attached by CreateByCalibrationRecord. FormLoad, run by ActivateCommand, then swaps
 * the UUT info's accuracy, service condition, sensor type and work medium for the matching list
 * entries and rebuilds the test items. Edits to range, unit, resolution or accuracy rebuild the
 * test data only while IsNew is set. Degrade and CancelDegrade move the accuracy along
 * AccuracyList and back again, using OriginalAccuracy as the saved grade.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using Cal2.Core;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Business.ViewModels;
using Cal2.Wpf.Modules.DataProgramBase.DataStruct;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Util;
using System.IO;
using TestConfiguration = Cal2.DomainModel.TestConfiguration;
using TestProgram = Cal2.DomainModel.TestConfiguration.TestProgram;

namespace Cal2.Wpf.Modules.PressureDataProgram.ViewModels
{
	/// <summary>
	/// With NonShared creation, every import of this export gets its own instance, so each open
	/// record has its own lists and command objects.
	/// </summary>
	[PartCreationPolicy(CreationPolicy.NonShared)]
	[ExportViewModel("Cal2DataProgram_JJG1107_2015_KZQDataProgramViewModel")]
	public class JJG1107_2015_KZQDataProgramViewModel : PressureDataProgramViewModel
	{
		#region Common

		/// <summary>
		/// Pressure unit names taken from PressureUnit.GetPressureUnitValues, filled once in the
		/// constructor for the range unit selectors.
		/// </summary>
		private string[] _UUTRangeUnit;
		/// <summary>
		/// Service condition options. CreateByCalibrationRecord and FormLoad replace the UUT info's
		/// condition with the entry of the same ID, so the bound selection holds an instance from
		/// this list.
		/// </summary>
		private List<ServiceConditionType> _ServiceConditionList;
		/// <summary>
		/// Accuracy grades rebuilt by InitializeAccuracyList from the global pressure controller
		/// grades, in the same order. Degrade steps through this order and compares by reference,
		/// so the UUT info's Accuracy must be one of these instances; InitializeCalibrationRecord,
		/// CreateByCalibrationRecord and FormLoad map it by FSPercent for that reason.
		/// </summary>
		private ObservableCollection<PressureAccuracy> _AccuracyList;
		/// <summary>
		/// Work media from WorkMediumHelper. FormLoad appends the loaded record's medium when it is
		/// not in the list, so the list can grow while the screen is open.
		/// </summary>
		private ObservableCollection<string> _WorkMediumList;
		private List<PressureSensorType> _PressureSensorTypeList;
		private List<SensorLinearType> _SensorLinearTypeList;
		private List<SensorWorkLine> _SensorWorkLineList;
		private List<ElectricSignalUnit> _OutputSignalUnitList;
		/// <summary>
		/// Fixed resolution choices, one per decade from 1 down to 0.00001.
		/// </summary>
		private ObservableCollection<double> _ResolutionList;
		/// <summary>
		/// Calibration items for the current service condition only. InitialTestItem replaces the
		/// collection each time it runs, and EditCalibrationItemsProfile passes it to the settings
		/// dialog.
		/// </summary>
		private ObservableCollection<TestConfiguration.CalibrationItem> _CalibrationItemList = new ObservableCollection<TestConfiguration.CalibrationItem>();
		/// <summary>
		/// Starts true. InitialTestItem sets it back to true on every call and clears it only when
		/// the item with code HysteresisError has NotCalibration status.
		/// </summary>
		private bool _IsShowHysteresis = true;
		/// <summary>
		/// Set when a saved record already has no-pass text, and after a successful Calculate it
		/// follows IsShowNoPassExpander.
		/// </summary>
		private bool _IsShowNoPassContent;
		/// <summary>
		/// Cleared by NewCalibration and InitilizeProfile, and recomputed by Calculate(bool) from
		/// the no-pass text and the user-edit flag.
		/// </summary>
		private bool _IsShowNoPassExpander;
		/// <summary>
		/// True only when CreateByCalibrationRecord finds an existing process data directory for
		/// the as-found data; the same rule applies to the as-left flag below.
		/// </summary>
		private bool _IsShowExportAsFoundProcessData;
		private bool _IsShowExportAsLeftProcessData;


		public string[] UUTRangeUnit
		{
			get
			{
				return _UUTRangeUnit;
			}
			set
			{
				SetPropertyValue(ref _UUTRangeUnit, value, () => UUTRangeUnit);
			}
		}

		public List<ServiceConditionType> ServiceConditionList
		{
			get
			{
				return _ServiceConditionList;
			}
			set
			{
				SetPropertyValue(ref _ServiceConditionList, value, () => ServiceConditionList);
			}
		}

		public ObservableCollection<PressureAccuracy> AccuracyList
		{
			get
			{
				return _AccuracyList;
			}
			set
			{
				SetPropertyValue(ref _AccuracyList, value, () => AccuracyList);
			}
		}

		public ObservableCollection<string> WorkMediumList
		{
			get
			{
				return _WorkMediumList;
			}
			set
			{
				SetPropertyValue(ref _WorkMediumList, value, () => WorkMediumList);
			}
		}

		public List<PressureSensorType> PressureSensorTypeList
		{
			get
			{
				return _PressureSensorTypeList;
			}
			set
			{
				SetPropertyValue(ref _PressureSensorTypeList, value, () => PressureSensorTypeList);
			}
		}

		public ObservableCollection<double> ResolutionList
		{
			get
			{
				return _ResolutionList;
			}
			set
			{
				SetPropertyValue(ref _ResolutionList, value, () => ResolutionList);
			}
		}

		public List<SensorLinearType> SensorLinearTypeList
		{
			get
			{
				return _SensorLinearTypeList;
			}
			set
			{
				SetPropertyValue(ref _SensorLinearTypeList, value, () => SensorLinearTypeList);
			}
		}

		public List<SensorWorkLine> SensorWorkLineList
		{
			get
			{
				return _SensorWorkLineList;
			}
			set
			{
				SetPropertyValue(ref _SensorWorkLineList, value, () => SensorWorkLineList);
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
				SetPropertyValue(ref _OutputSignalUnitList, value, () => OutputSignalUnitList);
			}
		}

		public ObservableCollection<TestConfiguration.CalibrationItem> CalibrationItemList
		{
			get
			{
				return _CalibrationItemList;
			}

			set
			{
				SetPropertyValue(ref _CalibrationItemList, value, () => CalibrationItemList);
			}
		}
		public bool IsShowHysteresis
		{
			get
			{
				return _IsShowHysteresis;
			}

			set
			{
				SetPropertyValue(ref _IsShowHysteresis, value, () => IsShowHysteresis);
			}
		}

		public bool IsShowNoPassContent 
		{
			get
			{
				return _IsShowNoPassContent;
			}

			set
			{
				SetPropertyValue(ref _IsShowNoPassContent, value, () => IsShowNoPassContent);
			}
		}

		public bool IsShowNoPassExpander
		{
			get
			{
				return _IsShowNoPassExpander;
			}

			set
			{
				SetPropertyValue(ref _IsShowNoPassExpander, value, () => IsShowNoPassExpander);
			}
		}
		
		public bool IsShowExportAsFoundProcessData
		{
			get
			{
				return _IsShowExportAsFoundProcessData;
			}
			set
			{
				SetPropertyValue(ref _IsShowExportAsFoundProcessData, value, () => IsShowExportAsFoundProcessData);
			}
		}

		public bool IsShowExportAsLeftProcessData
		{
			get
			{
				return _IsShowExportAsLeftProcessData;
			}
			set
			{
				SetPropertyValue(ref _IsShowExportAsLeftProcessData, value, () => IsShowExportAsLeftProcessData);
			}
		}
		
		private string _AsFoundProcessDataPath;
		/// <summary>
		/// Directory holding the as-found process data, named by the data ID. Unlike the properties
		/// above, its setter raises no change notification; the export command reads it at the time
		/// it runs.
		/// </summary>
		public string AsFoundProcessDataPath
		{
			get
			{
				return _AsFoundProcessDataPath;
			}
			set
			{
				_AsFoundProcessDataPath = value;
			}
		}

		private string _AsLeftProcessDataPath;
		/// <summary>
		/// As-left counterpart of AsFoundProcessDataPath, set in CreateByCalibrationRecord and read
		/// by ExportAsLeftProcessData.
		/// </summary>
		public string AsLeftProcessDataPath
		{
			get
			{
				return _AsLeftProcessDataPath;
			}
			set
			{
				_AsLeftProcessDataPath = value;
			}
		}

		#region Command

		/// <summary>
		/// Bound to FormLoad, which ties the UUT info to the option lists once the view is active.
		/// </summary>
		public IDelegateCommand ActivateCommand { get; private set; }
		public IDelegateCommand PressureSensorTypeSelectionChangedCommand { get; private set; }

		public IDelegateCommand ResolutionSelectionChangedCommand { get; private set; }

		public IDelegateCommand ServiceConditionSelectionChangedCommand { get; private set; }

		public IDelegateCommand RangeTextChangedCommand { get; private set; }

		public IDelegateCommand RangeUnitSelectionChangedCommand { get; private set; }

		public IDelegateCommand AccuracySelectionChangedCommand { get; private set; }

		public IDelegateCommand AltitudeDifferenceCorrectionCommand { get; private set; }

		/// <summary>
		/// Opens the calibration item settings dialog; the constructor gives it a can-execute check
		/// on base.IsEnableEdit.
		/// </summary>
		public IDelegateCommand EditCalibrationItemsProfileCommand { get; private set; }

		public IDelegateCommand ExportAsFoundProcessDataCommand { get; private set; }

		public IDelegateCommand ExportAsLeftProcessDataCommand { get; private set; }
		   
		#endregion

		#endregion

		#region Constructors

		public JJG1107_2015_KZQDataProgramViewModel()
		{
			// Name of the view this model is shown with.
			_View = "Cal2UI_PressureDataProgram_JJG1107_2015_KZQDataProgramView";

			this.ActivateCommand = new DelegateCommand(FormLoad); 
			this.PressureSensorTypeSelectionChangedCommand = new DelegateCommand(PressureSensorTypeSelectionChanged);
			this.ResolutionSelectionChangedCommand = new DelegateCommand(ResolutionSelectionChanged);
			this.ServiceConditionSelectionChangedCommand = new DelegateCommand(ServiceConditionSelectionChanged);
			this.RangeTextChangedCommand = new DelegateCommand(RangeTextChanged);
			this.RangeUnitSelectionChangedCommand = new DelegateCommand(RangeUnitSelectionChanged);
			this.AccuracySelectionChangedCommand = new DelegateCommand(AccuracySelectionChanged);
			this.AltitudeDifferenceCorrectionCommand = new DelegateCommand(NewAltitudeDifferenceCorrection);
			// Unlike the other commands, this one carries a can-execute delegate, so the button
			// follows base.IsEnableEdit.
			EditCalibrationItemsProfileCommand = new DelegateCommand(EditCalibrationItemsProfile, ()=>base.IsEnableEdit);
			this.ExportAsFoundProcessDataCommand = new DelegateCommand(ExportAsFoundProcessData);
			this.ExportAsLeftProcessDataCommand = new DelegateCommand(ExportAsLeftProcessData);

			// Option lists are filled before InitializeAccuracyList, so they exist before any
			// record method reads from them.
			UUTRangeUnit = PressureUnit.GetPressureUnitValues();
			ServiceConditionList = ServiceConditionType.GetServiceConditionType();
			// Fixed choices; InitializeCalibrationRecord uses 0.0001 as the default for a new UUT.
			ResolutionList = new ObservableCollection<double> { 1, 0.1, 0.01, 0.001, 0.0001, 0.00001 };
			WorkMediumList = WorkMediumHelper.GetPressureControllerData();
			PressureSensorTypeList = PressureSensorType.GetAllSensorTypes();

			InitializeAccuracyList();
		}


		#endregion

		#region Properties


		/// <summary>
		/// Raised only for the length of the ServiceConditionSelectionChanged call in
		/// EditCalibrationItemsProfile. It makes InitialTestItem rerun InitialCalibrationItems even
		/// for test data that already has an ID.
		/// </summary>
		private bool IsManualInitialTestItem;

		#endregion

		#region Methods
        /// <summary>
        /// 初始化数据
        /// </summary>
        /// <param name="record">记录</param>
		#region InitializeCalibrationRecord
        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
			// The base call runs first, and the UUT info is then replaced by a fresh
			// PressureControllerInfo. Everything below works on that object, cast back from
			// base.CalRecord.UUTInfo.
			base.InitializeCalibrationRecord(record);
			base.CalRecord.UUTInfo = new PressureControllerInfo();

			// When GetLastTimeCalibrationData returns false for this UUT type and configuration,
			// the UUT info gets defaults. These are the default service condition, the first
			// accuracy, the first medium, the first sensor type, resolution 0.0001 and a range of
			// 0 to 100 kPa, with empty device and standard lists.
			if (!base.GetLastTimeCalibrationData(base.CalRecord.UUTConfiguration.UUTTypeID, base.CalRecord.UUTConfiguration.ID))
			{
				CalRecord.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<TestConfiguration.LabDevice>();
				base.CalRecord.UUTInfo.UUTType = CalRecord.UUTConfiguration.CurrentUUTType;
				base.CalRecord.UUTInfo.UUTName = string.Empty;
				base.CalRecord.UUTInfo.FactoryNo = string.Empty;
				PressureControllerInfo info = base.CalRecord.UUTInfo as PressureControllerInfo;
				if (ServiceConditionList != null && ServiceConditionList.Count > 0)
				{
					// Uses the list entry whose ID matches the global default, so the combo box
					// holds a list instance. If no entry matches, FirstOrDefault leaves the
					// condition null.
					info.ServiceCondition = ServiceConditionList.Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault();
				}
				if (AccuracyList != null && AccuracyList.Count > 0)
				{
					info.Accuracy = AccuracyList[0];
				}
				if (WorkMediumList != null && WorkMediumList.Count > 0)
				{
					info.WorkMeidum = WorkMediumList[0];
				}
				if (PressureSensorTypeList != null && PressureSensorTypeList.Count > 0)
				{
					info.SensorType = PressureSensorTypeList[0];
				}

				info.Resolution = 0.0001;
				info.Range.Down.P = 0;
				info.Range.Down.Unit = PressureUnit.kPa;
				info.Range.Up.P = 100;
				info.Range.Up.Unit = PressureUnit.kPa;
				// The range's own unit follows the lower bound's unit; CreateByCalibrationRecord
				// and RangeUnitSelectionChanged keep the same rule.
				info.Range.Unit = info.Range.Down.Unit;
				CalRecord.CalibrationInfo.MeasurementStandarList = new ObservableCollection<MeasurementStandardInfo>();
			}
			PressureControllerInfo Uut = base.CalRecord.UUTInfo as PressureControllerInfo;
			// A new record starts with no degrade in effect, so Cancel Degrade has nothing to
			// restore.
			Uut.OriginalAccuracy = null;
			// Each industry norm of the UUT configuration is wrapped in a
			// SerializableIndustryNorm, and the first one supplies the record's norm code and
			// name.
			CalRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
			for (int i = 0; i < CalRecord.UUTConfiguration.IndustryNorms.Count; i++)
			{
				var industryNorm = new SerializableIndustryNorm(CalRecord.UUTConfiguration.IndustryNorms.ToList()[i]);
				CalRecord.CalibrationInfo.IndustryNormList.Add(industryNorm);
			}
			if (CalRecord.CalibrationInfo.IndustryNormList != null && CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
			{
				CalRecord.CalibrationInfo.IndustryNormCode = CalRecord.CalibrationInfo.IndustryNormList[0].Code;
				CalRecord.CalibrationInfo.IndustryNormName = CalRecord.CalibrationInfo.IndustryNormList[0].Name;
			}

			PressureControllerInfo pcInfo = base.CalRecord.UUTInfo as PressureControllerInfo;

			// The accuracy list is rebuilt here, so the existing Accuracy object is mapped to the
			// new instance with the same FSPercent. For example, with grades {0.01, 0.02, 0.05} a
			// saved 0.05 maps to the 0.05 entry. A saved 0.03 matches nothing, becomes null, and
			// the next block picks 0.01.
			InitializeAccuracyList();

			if (string.IsNullOrEmpty(pcInfo.WorkMeidum)) pcInfo.WorkMeidum = WorkMediumList[0];

			if (pcInfo.Accuracy != null)
			{
				pcInfo.Accuracy = (AccuracyList != null && AccuracyList.Count > 0) ? AccuracyList.Where(t => t.FSPercent == pcInfo.Accuracy.FSPercent).FirstOrDefault() : AccuracyList[0];
			}

			if (pcInfo.Accuracy == null)
			{
				pcInfo.Accuracy = (AccuracyList != null && AccuracyList.Count > 0) ? AccuracyList[0] : pcInfo.Accuracy;
			}

			// The global default service condition is used here whatever the branch above set or
			// loaded.
			pcInfo.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;

			SetRecordNo(CalRecord.CalibrationInfo, CalRecord.UUTInfo);

			// A new record gets no certificate number and no verification date. SetRecordNo has
			// already set the record number from the calibration and UUT info.
			CalRecord.CalibrationInfo.CertificateNo = "";
			InitializeCalibrationInterval();
			// 设置检定日期, 如果没有设置有效日期，则为检定日期+有效日期
			CalRecord.CalibrationInfo.CalibrationDate = DateTime.Now;
			CalRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
			// The due date is worked out from the calibration date, the interval value and the
			// interval date type set by InitializeCalibrationInterval.
			CalRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(
				CalRecord.CalibrationInfo.CalibrationDate, CalRecord.CalibrationInfo.CalIntervalValue.Value, CalRecord.CalibrationInfo.CalIntervalDateTypeObject);
			CalRecord.CalibrationInfo.VerificationDate = null;
			CalRecord.CalibrationInfo.ReceivedDate = CalRecord.UUTInfo.ReceivedDate;
			GlobalDAO.GetEnvironmentInfo(CalRecord.CalibrationInfo);
			CalRecord.CalibrationInfo.WordsOfCertificate = GlobalParam.Instance.PressureController.WordsOfCertificate;
			CalRecord.CalibrationInfo.Verifier = GlobalParam.Instance.LoginUser.FullName;

			// Audit and upload state is cleared so that values copied from the last calibration do
			// not carry over to the new record.
			CalRecord.CalibrationInfo.Auditor = null;
			CalRecord.CalibrationInfo.AuditStatus = null;
			CalRecord.CalibrationInfo.UploadStatus = null;
			CalRecord.CalibrationInfo.UploadDate = null;
			CalRecord.CalibrationInfo.LabInfo = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);
			// A new collection over the configuration's items. The collection is separate, but it
			// holds the same item objects as the UUT configuration.
			CalRecord.CalibrationInfo.CalibrationItemConfig = new ObservableCollection<TestConfiguration.CalibrationItem>(base.CalRecord.UUTConfiguration.CalibrationItemList);
			// The business type follows the record's JJG calibration mode flag, which
			// NewCalibration copies from the global setting.
			CalRecord.CalibrationInfo.BusinessType = CalRecord.JJGCalibrationMode ? BusinessType.Calibration : BusinessType.Verification;
			CalRecord.CalibrationInfo.CalFee = CalRecord.UUTInfo.CalFee;

			// InitializeData with initialAllInfo true builds another JJG1107_2015_TestData and
			// keeps only the DataType of this one, so setting AsFound here is what carries into
			// the returned object.
			CalRecord.AsFoundData = new JJG1107_2015_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, GlobalParam.Instance.PressureController.Accuracy);
			CalRecord.AsFoundData.DataType = TestDataType.AsFound;
			CalRecord.AsFoundData = InitializeData(CalRecord.AsFoundData, true);

			// The manage commands are built with the current CalRecord, so they are recreated
			// whenever the record object changes here or in CreateByCalibrationRecord.
			ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, CalRecord, View);
			ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, CalRecord, View);
			ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, CalRecord, View);
			ManageTestDataCommand = new ManageTestDataCommandTM(this);

			ManageMeasurementStandarInfoCommand = new ManageMeasurementStandardInfoCommandTM(_uiVisualizer, CalRecord, View, CalRecord.UUTConfiguration.UUTTypeID);

			Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NEWPRESSURECONTROLLERCALRECORD");

        }
		#endregion
        /// <summary>
        /// 根据校准记录数据设置界面，用于数据修改时
        /// </summary>
        /// <param name="record"></param>
        #region CreateByCalibrationRecord
		public override void CreateByCalibrationRecord(CalibrationRecord record)
		{
			// With IsNew false, RedoInitializeTestData does nothing, and InitialTestItem leaves
			// the items of saved data (data with an ID) untouched.
			base.IsNew = false;
			Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_EDITPRESSURECONTROLLERCALRECORD");
			base.CalRecord = record;

			// A record saved without a test configuration gets one that points back to this record
			// and its UUT configuration, with an empty base profile.
			if (this.CalRecord.TestConfiguration == null)
			{
				this.CalRecord.TestConfiguration = new TestProgram.TestProgramConfiguration();
				this.CalRecord.TestConfiguration.CalibrationRecords = new ObservableCollection<CalibrationRecord>() { this.CalRecord };
				this.CalRecord.TestConfiguration.Configuration = this.CalRecord.UUTConfiguration;
				this.CalRecord.TestConfiguration.UUTType = this.CalRecord.UUTConfiguration.CurrentUUTType;
				this.CalRecord.TestConfiguration.Profile = new CalibrationProfileBase();
			}

			// An unknown business type is treated as verification.
			if (CalRecord.CalibrationInfo.BusinessType == BusinessType.Unknow)
			{
				CalRecord.CalibrationInfo.BusinessType = BusinessType.Verification;
			}

			if (CalRecord.CalibrationInfo.IndustryNormList != null && CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
			{
				CalRecord.CalibrationInfo.IndustryNormCode = CalRecord.CalibrationInfo.IndustryNormList[0].Code;
				CalRecord.CalibrationInfo.IndustryNormName = CalRecord.CalibrationInfo.IndustryNormList[0].Name;
			}

			PressureControllerInfo pInfo = CalRecord.UUTInfo as PressureControllerInfo;

			// If the saved FSPercent is not one of the global grades, an entry for it is appended
			// so the record's accuracy can still be shown and matched below.
			if (!GlobalParam.Instance.PressureController.Accuracy.AccuracyList.Contains(pInfo.Accuracy.FSPercent))
			{
				PressureAccuracy item = new PressureAccuracy();
				item.FSPercent = pInfo.Accuracy.FSPercent;
				item.Type = AccuracyType.VerificationLevel;
				AccuracyList.Add(item);
			}

			// Unit objects are looked up again from the stored SUnit strings of the bounds, and
			// the range unit follows the lower bound.
			pInfo.Range.Down.Unit = Unit.GetUnit(pInfo.Range.Down.SUnit);
			pInfo.Range.Up.Unit = Unit.GetUnit(pInfo.Range.Up.SUnit);
			pInfo.Range.Unit = pInfo.Range.Down.Unit;

			// The saved accuracy, service condition and sensor type are swapped for the list
			// entries with the same FSPercent, ID or TypeID. The combo boxes and Degrade's
			// reference comparison need these list instances.
			for (int i = 0; i < AccuracyList.Count; i++)
			{
				if (pInfo.Accuracy.FSPercent == AccuracyList[i].FSPercent)
				{
					pInfo.Accuracy = AccuracyList[i];
					break;
				}
			}

			for (int i = 0; i < ServiceConditionList.Count; i++)
			{
				if (pInfo.ServiceCondition.ID == ServiceConditionList[i].ID)
				{
					pInfo.ServiceCondition = ServiceConditionList[i];
					break;
				}
			}

			// A saved Unknown condition falls back to the list entry matching the global default.
			if (pInfo.ServiceCondition == ServiceConditionType.Unknown && ServiceConditionList != null)
				pInfo.ServiceCondition = ServiceConditionList.Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault();
			if (string.IsNullOrEmpty(pInfo.WorkMeidum)) pInfo.WorkMeidum = WorkMediumList[0];

			// A saved OriginalAccuracy means the record was degraded, so Cancel Degrade is
			// offered.
			if (pInfo.OriginalAccuracy != null)
			{
				base.IsShowCancelDegrade = true;
			}

			for (int i = 0; i < PressureSensorTypeList.Count; i++)
			{
				if (pInfo.SensorType.TypeID == PressureSensorTypeList[i].TypeID)
				{
					pInfo.SensorType = PressureSensorTypeList[i];
					break;
				}
			}

			// Each run is pointed at this UUT info object and the record is marked as calculated.
			if (CalRecord.AsFoundData != null)
			{
				CalRecord.AsFoundData.UUTInfo = CalRecord.UUTInfo;
				CalRecord.CalibrationInfo.IsCalculation =  true;
			}

			if (CalRecord.AsLeftData != null)
			{
				CalRecord.AsLeftData.UUTInfo = CalRecord.UUTInfo;
				CalRecord.CalibrationInfo.IsCalculation = true;
			}


			if (!string.IsNullOrEmpty(CalRecord.CalibrationInfo.NoPassContent)) IsShowNoPassContent = true;
            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, CalRecord, View);
            ManageTestDataCommand = new ManageTestDataCommandTM(this);

            ManageMeasurementStandarInfoCommand = new ManageMeasurementStandardInfoCommandTM(_uiVisualizer, CalRecord, View, CalRecord.UUTConfiguration.UUTTypeID);

			// Process data for each run sits in a directory named by the data's ID under the
			// pressure controller process data folder. The export button is shown only when that
			// directory exists.
			if (CalRecord.AsFoundData is JJG1107_2015_TestData)
			{
				var data = CalRecord.AsFoundData as JJG1107_2015_TestData;
				this.AsFoundProcessDataPath = Path.Combine(Cal2FileSystem.Instance.PRESSURECONTROLLER_CALPROCESSDATAS_DIR, data.ID);
				IsShowExportAsFoundProcessData = Directory.Exists(AsFoundProcessDataPath);
			}

			if (CalRecord.AsLeftData is JJG1107_2015_TestData)
			{
				var data = CalRecord.AsLeftData as JJG1107_2015_TestData;
				this.AsLeftProcessDataPath = Path.Combine(Cal2FileSystem.Instance.PRESSURECONTROLLER_CALPROCESSDATAS_DIR, data.ID);
				IsShowExportAsLeftProcessData = Directory.Exists(AsLeftProcessDataPath);
			}
        }
		#endregion
		#endregion

		#region Form Methods
        /// <summary>
        /// 初始化界面
        /// </summary>
		#region FormLoad
		public override void FormLoad()
		{
			// The cast result is null when the UUT info is not a PressureControllerInfo, and then
			// the list mapping below is skipped.
			PressureControllerInfo pInfo = base.CalRecord.UUTInfo as PressureControllerInfo;

			if (CalRecord.AsFoundData != null)
			{
				// Each existing run gets the current global accuracy grades, and the has-value
				// flags record which runs exist.
				CalRecord.AsFoundData.AccuracyGrades = GlobalParam.Instance.PressureController.Accuracy;
				IsAsFoundDataHasValue = true;
			}
			else IsAsFoundDataHasValue = false;

			if (CalRecord.AsLeftData != null)
			{
				CalRecord.AsLeftData.AccuracyGrades = GlobalParam.Instance.PressureController.Accuracy;
				IsAsLeftDataHasValue = true;
			}
			else
				IsAsLeftDataHasValue = false;

			if (pInfo != null)
			{
				// Selections are swapped for list entries by ID, FSPercent and TypeID. Where no
				// entry matches, the property becomes null.
				pInfo.ServiceCondition = ServiceConditionList.Where(t => t.ID == pInfo.ServiceCondition.ID).FirstOrDefault();
				pInfo.Accuracy = AccuracyList.Where(t => t.FSPercent == pInfo.Accuracy.FSPercent).FirstOrDefault();
				pInfo.SensorType = PressureSensorTypeList.Where(t => t.TypeID == pInfo.SensorType.TypeID).FirstOrDefault();
				string workMeidum = WorkMediumList.Where(t => t == pInfo.WorkMeidum).FirstOrDefault();
				//如果此被校机的压力工质在系统中不存时，手动添加至工质列表
				if (string.IsNullOrEmpty(workMeidum))
				{
					// Adding the medium first means the lookup on the next line always finds an
					// entry, and the selection becomes the list's own string.
					WorkMediumList.Add(pInfo.WorkMeidum);
				}
				pInfo.WorkMeidum = WorkMediumList.Where(t => t == pInfo.WorkMeidum).FirstOrDefault();
			}
			// The base load runs after the selections are mapped, and the test items are rebuilt
			// for both runs after it.
			base.FormLoad();
            InitialTestItem(CalRecord.AsFoundData);
            InitialTestItem(CalRecord.AsLeftData);
		}
		#endregion

        /// <summary>
        /// 检测
        /// </summary>
        protected override void Calculate()
        {
            // The global calculation method is copied onto the test data before every base
            // calculation, so a changed setting takes effect on the next calculation.
            RefreshCalculationMethod();
			base.Calculate();
        }


		public override bool Calculate(bool isShowMessage)
		{
			// Only after a successful calculation are the no-pass section and the degrade option
			// updated. The no-pass section is shown when text exists or the user has edited it.
			bool isSuccessed = base.Calculate(isShowMessage);
			if (isSuccessed)
			{
				IsShowNoPassExpander = !string.IsNullOrEmpty(CalRecord.CalibrationInfo.NoPassContent) || CalRecord.CalibrationInfo.IsUserEditNoPassContent;
				IsShowNoPassContent = IsShowNoPassExpander;
				// The as-left run decides the pass state when it exists; otherwise the as-found
				// run does. IsShowDegrade is offered when that run does not pass.
				JJG1107_2015_TestData data = CalRecord.AsLeftData as JJG1107_2015_TestData;
				if (CalRecord.AsLeftData == null)
				{
					data = CalRecord.AsFoundData as JJG1107_2015_TestData;
				}
				IsShowDegrade = !data.GetIsDataCalcPass();
			}
			return isSuccessed;
		}
        /// <summary>
        /// 刷新计算方法
        /// </summary>
        private void RefreshCalculationMethod()
        {
            // Copies the global calculation method onto whichever runs exist and are
            // JJG1107_2015_TestData.
            if (CalRecord.AsLeftData != null)
            {
                JJG1107_2015_TestData data = CalRecord.AsLeftData as JJG1107_2015_TestData;
                if (data != null) data.CalculationMethod = GlobalParam.Instance.PressureController.CalculationMethod;
            }
            if (CalRecord.AsFoundData != null)
            {
                JJG1107_2015_TestData data = CalRecord.AsFoundData as JJG1107_2015_TestData;
                if (data != null) data.CalculationMethod = GlobalParam.Instance.PressureController.CalculationMethod;
            }
        }

        /// <summary>
        /// Saves the current grade in OriginalAccuracy, then walks AccuracyList for i from 0 to
        /// Count-2 and recalculates on every pass. When the current grade is entry i, it moves to
        /// entry i+1. For example, with four grades and the UUT at entry 1, the grade moves to
        /// entry 2 at i = 1 and to entry 3 at i = 2. The first pass that leaves IsShowDegrade false
        /// asks the user to keep the grade. If no pass succeeds, the original grade is restored.
        /// </summary>
        public override void Degrade()
        {
            PressureControllerInfo info = base.CalRecord.UUTInfo as PressureControllerInfo;
            // Kept so that CancelDegrade and CancelDegradeNotSave can put the grade back.
            info.OriginalAccuracy = info.Accuracy;
            for (int i = 0; i < AccuracyList.Count - 1; i++)
            {
                if (info.Accuracy == AccuracyList[i])
                {
                    info.Accuracy = AccuracyList[i + 1];
                }
                this.Calculate(false);
                // Calculate(false) has just cleared IsShowDegrade, which means the data now passes
                // at this grade.
                if (!IsShowDegrade)
                {
                    base.IsShowCancelDegrade = true;
                    if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                        string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADESUCCESS"), info.Accuracy))
                        != System.Windows.MessageBoxResult.Yes)
                    {
                        base.IsShowCancelDegrade = false;
                        // The user declined, so the original grade is restored and the data
                        // recalculated.
                        CancelDegradeNotSave();
                    }
                    else
                    {
                        IsShowDegrade = false;
                    }
                    return;
                }
            }
            //  提示降级不成功，同时取消降级，不保存
            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                        LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADEFAILED"));
            // No grade up to the last entry made the data pass, so the change is undone without
            // being kept.
            CancelDegradeNotSave();
        }

		public override void CancelDegrade()
		{
			// Restores the grade before the base CancelDegrade runs.
			CancelDegradeNotSave();
			base.CancelDegrade();
		}

		/// <summary>
		/// Puts OriginalAccuracy back into Accuracy and clears it, then recalculates without
		/// messages. If OriginalAccuracy is null, Accuracy becomes null.
		/// </summary>
		private void CancelDegradeNotSave()
		{
			PressureControllerInfo info = base.CalRecord.UUTInfo as PressureControllerInfo;
			info.Accuracy = info.OriginalAccuracy;
			info.OriginalAccuracy = null;
			base.IsShowCancelDegrade = false;
			this.Calculate(false);
		}

        /// <summary>
        /// 新增记录方法
        /// </summary>
		#region NewCalibration
		public override void NewCalibration()
		{
			// The no-pass section is hidden for the new record, and the record takes the global
			// calibration mode, which InitializeCalibrationRecord turns into the business type.
			base.NewCalibration();
			IsShowNoPassExpander = false;
			
			base.CalRecord.JJGCalibrationMode = GlobalParam.Instance.IsCalibrationMode;
		}

		#region NewCalibrationProfile
		/// <summary>
		/// Returns early with no test data or no UUT info. It edits a clone of the current profile,
		/// so cancelling the dialog leaves the data unchanged.
		/// </summary>
		public override void NewCalibrationProfile()
		{
			if (CalRecord.TestData == null) return;
			CalibrationProfileBase newProfile = CalRecord.TestData.Profile.Clone() as PressureControllerCalibrationProfile;
			Cal2.DomainModel.UUT Uut;
			if (CalRecord.UUTInfo == null) return; else Uut = CalRecord.UUTInfo.ConvertToUUT();

            // For a record that was calculated and has a Pass or UnPass result, the helper is told
            // that leaving the profile unset is not allowed.
            bool isAllowNotSetProfile = true;
            if (CalRecord.CalibrationInfo != null)
            {
                if (CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.Pass || CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.UnPass)
                {
                    if (CalRecord.CalibrationInfo.IsCalculation)
                        isAllowNotSetProfile = false;
                }
            }

            UUTCalProfileHelper upfileHelper = new UUTCalProfileHelper(Uut, newProfile, true, isAllowNotSetProfile, MyViewWindow);

			// On OK, both runs get the same new profile object and are re-initialised, and the
			// record is marked as not calculated.
			if (!upfileHelper.IsOK) return;
			newProfile = upfileHelper.Profile;
			CalRecord.CalibrationInfo.IsCalculation = false;
			if (CalRecord.AsLeftData != null)
			{
				CalRecord.AsLeftData.Profile = newProfile;
                InitilizeProfile(CalRecord.AsLeftData);
			}
			if (CalRecord.AsFoundData != null)
			{
				CalRecord.AsFoundData.Profile = newProfile;
				InitilizeProfile(CalRecord.AsFoundData);
			}
		}
		#endregion
		#endregion

		/// <summary>
		/// The dialog works on CalibrationItemList. On OK, the raised flag makes InitialTestItem
		/// rerun item initialisation on both runs, including saved ones.
		/// </summary>
		public void EditCalibrationItemsProfile()
		{
            EditCalibrationItemListViewModel vm = new EditCalibrationItemListViewModel(CalibrationItemList, base.IsEnableEdit);
			bool? result = _uiVisualizer.ShowDialog("Cal2UI_CalibrationItemSettingsView", vm, MyViewWindow);
			if (result.HasValue && result.Value)
			{
                IsManualInitialTestItem = true;
                this.ServiceConditionSelectionChanged();
                IsManualInitialTestItem = false;
			}
		}

		/// <summary>
		/// Zips the as-found process data directory into ProcessData.zip in a folder the user
		/// picks, then opens that folder. Any exception is logged and not shown to the user.
		/// </summary>
		private void ExportAsFoundProcessData()
		{
			try
			{
				if (!string.IsNullOrEmpty(AsFoundProcessDataPath) &&  Directory.Exists(AsFoundProcessDataPath))
				{
					System.Windows.Forms.FolderBrowserDialog fbd = new System.Windows.Forms.FolderBrowserDialog();
					fbd.ShowNewFolderButton = true;
					// Cancelling the folder dialog ends the export with nothing written.
					if (fbd.ShowDialog() == DialogResult.Cancel) return;

					string path = Path.Combine(fbd.SelectedPath, "ProcessData.zip");
                    ZipHelper.ZipFileDirectory(AsFoundProcessDataPath, path);
					System.Diagnostics.Process.Start(fbd.SelectedPath);
				}
				else
				{
					ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_DATADOESNOTEXIST"));
				}
			}
			catch (Exception ex)
			{
				Cal2Logger.Instance.Exception(ex);
			}
		}

		/// <summary>
		/// Same flow as the as-found export, using the as-left process data directory.
		/// </summary>
		private void ExportAsLeftProcessData()
		{
			try
			{
				if (!string.IsNullOrEmpty(AsLeftProcessDataPath) && Directory.Exists(AsLeftProcessDataPath))
				{
					System.Windows.Forms.FolderBrowserDialog fbd = new System.Windows.Forms.FolderBrowserDialog();
					fbd.ShowNewFolderButton = true;

					if (fbd.ShowDialog() == DialogResult.Cancel) return;

					string path = Path.Combine(fbd.SelectedPath, "ProcessData.zip");
					ZipHelper.ZipFileDirectory(AsLeftProcessDataPath, path);

					System.Diagnostics.Process.Start(fbd.SelectedPath);
				}
				else
				{
					ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_DATADOESNOTEXIST"));
				}
			}
			catch (Exception ex)
			{
				Cal2Logger.Instance.Exception(ex);
			}
		}

		/// <summary>
		/// Replaces AccuracyList with a new collection, one verification-level entry per global
		/// grade, in the global order. UUT info that still refers to old entries must be mapped
		/// again by FSPercent, as InitializeCalibrationRecord does after calling this.
		/// </summary>
		private void InitializeAccuracyList()
		{
			AccuracyList = new ObservableCollection<PressureAccuracy>();
			double[] gradeArray = 
				GlobalParam.Instance.PressureController.Accuracy.AccuracyList.ToArray();
			for (int i = 0; i < gradeArray.Length; i++)
			{
				PressureAccuracy accuracy = new PressureAccuracy();
				accuracy.FSPercent = gradeArray[i];
				accuracy.Type = AccuracyType.VerificationLevel;
				AccuracyList.Add(accuracy);
			}
		}


		/// <summary>
		/// The test configuration's profile is rebuilt from the UUT info first. With initialAllInfo
		/// true, a new data object replaces the one passed in and only its DataType is kept, so
		/// entered readings are dropped. With false, the same object keeps its readings and only
		/// its digits, grades and result are reset.
		/// </summary>
		public override TestDataBase InitializeData(TestDataBase data, bool initialAllInfo)
		{
			PressureControllerInfo pInfo = base.CalRecord.UUTInfo as PressureControllerInfo;
			base.CalRecord.TestConfiguration.Profile = InitializeProfile(pInfo);
			
			if (data != null)
			{
				TestDataType dataType = data.DataType;
				if (initialAllInfo)
				{
					data = new JJG1107_2015_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, GlobalParam.Instance.PressureController.Accuracy);
				}

				data.DataType = dataType;
				data.UUTDecimalDigits = Cal2.Util.DecimalDigitsRound.GetDataDigits(pInfo.Resolution);
				// Reference values carry one decimal digit more than UUT readings; for example, 4
				// UUT digits give 5 reference digits.
				data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;
				data.AccuracyGrades = GlobalParam.Instance.PressureController.Accuracy;
				// The result goes back to in-calibration until the next calculation.
				data.TestResult = CalibrationRecordTestItemStatus.InCalibration;

				if (initialAllInfo)
				{
					(data as JJG1107_2015_TestData).ClearZeroShift();
					data.Profile = CalRecord.TestConfiguration.Profile;
					this.InitilizeProfile(data);
                    this.InitialTestItem(data);
				}
			}

			return data;
		}

        /// <summary>
        /// Does the same as InitializeData with initialAllInfo true, but on a new object of the
        /// given data type.
        /// </summary>
        public override TestDataBase NewTestData(TestDataType dataType)
        {
            PressureControllerInfo pInfo = base.CalRecord.UUTInfo as PressureControllerInfo;
            base.CalRecord.TestConfiguration.Profile = InitializeProfile(pInfo);
            TestDataBase data = new JJG1107_2015_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, GlobalParam.Instance.PressureController.Accuracy);
            data.DataType = dataType;
            data.UUTDecimalDigits = Cal2.Util.DecimalDigitsRound.GetDataDigits(pInfo.Resolution);
            data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;
            data.AccuracyGrades = GlobalParam.Instance.PressureController.Accuracy;
            data.TestResult = CalibrationRecordTestItemStatus.InCalibration;

            (data as JJG1107_2015_TestData).ClearZeroShift();
            data.Profile = CalRecord.TestConfiguration.Profile;
            this.InitilizeProfile(data);
            this.InitialTestItem(data);
            return data;
        }

        /// <summary>
        /// The stored CalibrationItemConfig is filtered by the UUT's service condition. When there
        /// is no stored config, or the filter leaves nothing (for example after the condition
        /// changed), the list is taken from the UUT configuration instead. The stored config is
        /// then replaced by a binary-serialised copy of that filtered list, so the stored items are
        /// separate objects from the displayed ones.
        /// </summary>
        private void InitialTestItem(TestDataBase testdata)
        {
            if (testdata == null)
                return;
            var data = testdata as JJG1107_2015_TestData;
            PressureControllerInfo pcInfo = CalRecord.UUTInfo as PressureControllerInfo;
            if (CalRecord.CalibrationInfo.CalibrationItemConfig == null)
            {
                CalibrationItemList = new ObservableCollection<TestConfiguration.CalibrationItem>(CalRecord.UUTConfiguration.CalibrationItemList.Where(
                    t => t.ServiceCondition == pcInfo.ServiceCondition));
                CalRecord.CalibrationInfo.CalibrationItemConfig = 
                    Cal2.Util.SerializerFactory.BinaryDeserialize(null, Cal2.Util.SerializerFactory.BinarySerialize(CalibrationItemList).GetBuffer()) 
                    as ObservableCollection<TestConfiguration.CalibrationItem>;
            }
            else
                CalibrationItemList = new ObservableCollection<TestConfiguration.CalibrationItem>(CalRecord.CalibrationInfo.CalibrationItemConfig.
                                                 Where(t => t.ServiceCondition == pcInfo.ServiceCondition));
            if (CalibrationItemList == null || CalibrationItemList.Count <= 0)
            {
                CalibrationItemList = new ObservableCollection<TestConfiguration.CalibrationItem>(CalRecord.UUTConfiguration.CalibrationItemList.Where(
                                                    t => t.ServiceCondition == pcInfo.ServiceCondition));
                CalRecord.CalibrationInfo.CalibrationItemConfig = 
                    Cal2.Util.SerializerFactory.BinaryDeserialize(null, Cal2.Util.SerializerFactory.BinarySerialize(CalibrationItemList).GetBuffer())
                    as ObservableCollection<TestConfiguration.CalibrationItem>;
            }

            // Items are reinitialised only for a new record, for data not yet saved (empty ID), or
            // during a manual item edit. Saved data on an existing record keeps its items.
            if (data != null && ((IsNew || string.IsNullOrEmpty(data.ID) 
                || IsManualInitialTestItem)))
            {
                data.InitialCalibrationItems(IsNew, CalibrationItemList);
            }
            
            IsShowHysteresis = true;
            // Hysteresis is hidden only when the item with code HysteresisError exists and is set
            // to NotCalibration.
            CalibrationItem ci = CalibrationItemList.Where(t => t.Code == "HysteresisError").FirstOrDefault();
            if (ci != null)
            {
                if (ci.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.NotCalibration.StatusID)
                {
                    IsShowHysteresis = false;
                }
            }
        }

        /// <summary>
        /// Starts from a symmetric profile over the UUT range. If the current test data already has
        /// a pressure controller profile, that same object is reused with its range updated, so the
        /// existing profile is changed in place. Its test item profile is then initialised from the
        /// UUT configuration and info.
        /// </summary>
        private PressureControllerCalibrationProfile InitializeProfile(PressureControllerInfo pInfo)
		{
			PressureControllerCalibrationProfile profile = new PressureControllerCalibrationProfile();
			profile.Range = pInfo.Range;
			profile.DivisionMethod = Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.Symmetric;
			if (CalRecord.TestData != null && CalRecord.TestData.Profile != null && CalRecord.TestData.Profile is PressureControllerCalibrationProfile)
			{
				profile = CalRecord.TestData.Profile as PressureControllerCalibrationProfile;
				profile.Range = pInfo.Range;
			}
			profile.InitializeTestItemProfile(CalRecord.UUTConfiguration, pInfo);
			return profile;
		}

		/// <summary>
		/// Does nothing for null. Otherwise it marks the run as in calibration, has the data
		/// rebuild from its profile, rebinds the pressure data for display and hides the no-pass
		/// section.
		/// </summary>
		protected override void InitilizeProfile(TestDataBase data)
		{
			if (data == null)
			{
                return;
			}
			JJG1107_2015_TestData dataRecord = data as JJG1107_2015_TestData;

			dataRecord.TestResult = CalibrationRecordTestItemStatus.InCalibration;

            if (dataRecord != null)
			   dataRecord.InitilizeProfile(true);

			InitialBindingPressureData(dataRecord);

			IsShowNoPassExpander = false;
		}

		/// <summary>
		/// Rebuilds whichever runs exist, only for a new record. Saved records keep their data when
		/// the UUT fields change.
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

		#region View Vaildation Methods

		/// <summary>
		/// Starts from the base result and appends one line ending in CRLF for each failed check.
		/// The result is false if the base check or any check here fails.
		/// </summary>
		public override bool ValidBaseInfo(ref string errorMessage)
		{
			bool vaildedResult = true;
			vaildedResult = base.ValidBaseInfo(ref errorMessage);

			PressureControllerInfo uutInfo = CalRecord.UUTInfo as PressureControllerInfo;

			if (string.IsNullOrEmpty(uutInfo.UUTName))
			{
				vaildedResult = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_UUTNAME") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
			}
			if (uutInfo.ServiceCondition == ServiceConditionType.Unknown)
			{
				vaildedResult = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_USECONDITION") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
			}

			if (!uutInfo.Accuracy.IsValidAccuracy())
			{
				vaildedResult = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
			}
			// The range fails when either bound is NaN or the lower bound has no unit.
			if ((double.IsNaN(uutInfo.Range.Down.P)
					|| double.IsNaN(uutInfo.Range.Up.P))
					|| (uutInfo.Range.Down.Unit == null))
			{
				vaildedResult = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
			}
			// Resolution must be a positive number; NaN, zero and negative values fail.
			if (double.IsNaN(uutInfo.Resolution) || uutInfo.Resolution <= 0)
			{
				vaildedResult = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_RESOLUTION") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
			}
			if (uutInfo.SensorType == PressureSensorType.Unknow)
			{
				vaildedResult = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_PRESSURETYPE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
			}
			
			return vaildedResult;
		}
		#endregion

		#region View Model Methods
		/// <summary>
		/// Ties each of the four WithCode test items to the status of its plain item, and returns
		/// false when the data is not JJG1107_2015_TestData.
		/// </summary>
		public override bool BindingTestItemWithCode(TestDataBase testDataBase)
		{
			JJG1107_2015_TestData testData = testDataBase as JJG1107_2015_TestData;
			if (testData == null) { return false;}
			testData.TestItemOfAppearanceCheckWithCode.TestItemStatusBinding(() => testData.TestItemOfAppearanceCheck);
			testData.TestItemOfInsulationResistanceWithCode.TestItemStatusBinding(() => testData.TestItemOfInsulationResistance);
			testData.TestItemOfInsulationStrengthWithCode.TestItemStatusBinding(() => testData.TestItemOfInsulationStrength);
			testData.TestItemOfTightnessWithCode.TestItemStatusBinding(() => testData.TestItemOfTightness);
			return true;
		}

		/// <summary>
		/// Undoes the four bindings made by BindingTestItemWithCode.
		/// </summary>
		protected override void UnBindingTestItemStatus(TestDataBase testDataBase)
		{
			JJG1107_2015_TestData testData = testDataBase as JJG1107_2015_TestData;
			if (testData == null) return;
			testData.TestItemOfAppearanceCheckWithCode.TestItemStatusUnBinding();
			testData.TestItemOfInsulationResistanceWithCode.TestItemStatusUnBinding();
			testData.TestItemOfInsulationStrengthWithCode.TestItemStatusUnBinding();
			testData.TestItemOfTightnessWithCode.TestItemStatusUnBinding();
		}

		/// <summary>
		/// A sensor type change only rebuilds the calibration item selection for both runs.
		/// </summary>
		private void PressureSensorTypeSelectionChanged()
		{
          
            InitialTestItem(CalRecord.AsFoundData);
            InitialTestItem(CalRecord.AsLeftData);
		}

		/// <summary>
		/// A resolution change keeps the data objects and only resets their digits, grades and
		/// result, for new records only.
		/// </summary>
		private void ResolutionSelectionChanged()
		{
            PressureControllerInfo pressureInfo = CalRecord.UUTInfo as PressureControllerInfo;
			if (pressureInfo == null) return;
			RedoInitializeTestData(false);
		}

		/// <summary>
		/// Also run by EditCalibrationItemsProfile. It re-filters the items for the new condition
		/// and reinitialises them as InitialTestItem allows.
		/// </summary>
		private void ServiceConditionSelectionChanged()
		{            
            InitialTestItem(CalRecord.AsFoundData);
            InitialTestItem(CalRecord.AsLeftData);
		}

		/// <summary>
		/// A range text change rebuilds the data objects from a new profile (initialAllInfo true),
		/// which drops readings already entered on a new record.
		/// </summary>
		private void RangeTextChanged()
		{
			RedoInitializeTestData(true);
		}

		private void RangeUnitSelectionChanged()
		{
            PressureControllerInfo pressureInfo = CalRecord.UUTInfo as PressureControllerInfo;
            // The range unit follows the lower bound's unit string before the data is refreshed.
            pressureInfo.Range.Unit = Unit.GetUnit(pressureInfo.Range.Down.SUnit);
			RedoInitializeTestData(false);
		}

		/// <summary>
		/// An accuracy change rebuilds the item selection, then refreshes the digits, grades and
		/// result of the runs of a new record.
		/// </summary>
		private void AccuracySelectionChanged()
		{            
            InitialTestItem(CalRecord.AsFoundData);
            InitialTestItem(CalRecord.AsLeftData);
			RedoInitializeTestData(false);
			
		}
        #region EditData
		#region NewAltitudeDifferenceCorrection
		/// <summary>
		/// The correction values are edited on a clone of the current profile. Only on OK are they
		/// copied in, with the same clone given to both runs, followed by a recalculation without
		/// messages.
		/// </summary>
		private void NewAltitudeDifferenceCorrection(object obj)
		{
			if (CalRecord.TestData == null)
				return;

			PressureControllerCalibrationProfile profile = CalRecord.TestData.Profile.Clone() as PressureControllerCalibrationProfile;

			AltitudeDifferenceCorrectionViewModel adVM = new AltitudeDifferenceCorrectionViewModel
				(profile.IsEnableAltitudeCorrection, profile.DeltaH, profile.GravityAcceleration, profile.MediumDensity,profile.RelativeMolecularMass, profile.IsGasMediume, true);

			bool? result = _uiVisualizer.ShowDialog("Cal2UI_SoftwareBusiness_AltitudeDifferenceCorrectionView", adVM);
			if (result.HasValue && result.Value)
			{
				profile.IsEnableAltitudeCorrection = adVM.IsEnableAltitudeCorrection;
				profile.DeltaH = adVM.DeltaH;
				profile.GravityAcceleration = adVM.GravityAcceleration;
				profile.MediumDensity = adVM.MediumDensity;
                profile.IsGasMediume = adVM.IsGasMediume;
                profile.RelativeMolecularMass = adVM.RelativeMolecularMass;
                
				if (CalRecord.AsLeftData != null)
				{
					CalRecord.AsLeftData.Profile = profile;
				}
				if (CalRecord.AsFoundData != null)
				{
					CalRecord.AsFoundData.Profile = profile;
				}
				this.Calculate(false);

			}
		}
		#endregion
		#endregion

		/// <summary>
		/// Fills only empty value strings, so readings already entered are kept. Set-point based
		/// fields get the set point rounded to the reference digits for reference values and to the
		/// UUT digits for UUT values. Stability data also fills the latest-cycle UUT values.
		/// Control stability data fills the ascending and descending max and min. Overshoot data
		/// fills the ascending output max, descending output min and both averages.
		/// </summary>
		public override void SetDefaultValue(TestDataBase testData)
		{
			if (testData == null) return;
			JJG1107_2015_TestData data = testData as JJG1107_2015_TestData;
			string refValue = string.Empty;
			string uutValue = string.Empty;
			if (data != null)
			{
				if (data.StabilitySetPointDataList != null)
				{
					foreach (RoundTripPressureControllerStabilitySetPointData setpoint in data.StabilitySetPointDataList)
					{
						refValue = Cal2.Util.DecimalDigitsRound.Round(setpoint.SetPoint, data.ReferenceDecimalDigits);
						uutValue = Cal2.Util.DecimalDigitsRound.Round(setpoint.SetPoint, data.UUTDecimalDigits);
						if (string.IsNullOrEmpty(setpoint.AscRefValueString)) setpoint.AscRefValueString = refValue;
						if (string.IsNullOrEmpty(setpoint.DescRefValueString)) setpoint.DescRefValueString = refValue;

						if (string.IsNullOrEmpty(setpoint.AscUUTValueString)) setpoint.AscUUTValueString = uutValue;
						if (string.IsNullOrEmpty(setpoint.DescUUTValueString)) setpoint.DescUUTValueString = uutValue;

						if (string.IsNullOrEmpty(setpoint.LatestCycleAscUUTValueString)) setpoint.LatestCycleAscUUTValueString = uutValue;
						if (string.IsNullOrEmpty(setpoint.LatestCycleDescUUTValueString)) setpoint.LatestCycleDescUUTValueString = uutValue;
					}
				}

				if (data.SetPointResult != null)
				{
					foreach (PressureControllerSetPointFinalResult setpoin in data.SetPointResult)
					{
						foreach (RoundTripPressureControllerSetPointData setpoint in setpoin.SetPointDataList)
						{
							refValue = Cal2.Util.DecimalDigitsRound.Round(setpoint.SetPoint, data.ReferenceDecimalDigits);
							uutValue = Cal2.Util.DecimalDigitsRound.Round(setpoint.SetPoint, data.UUTDecimalDigits);
							if (string.IsNullOrEmpty(setpoint.AscRefValueString)) setpoint.AscRefValueString = refValue;
							if (string.IsNullOrEmpty(setpoint.DescRefValueString)) setpoint.DescRefValueString = refValue;

							if (string.IsNullOrEmpty(setpoint.AscUUTValueString)) setpoint.AscUUTValueString = uutValue;
							if (string.IsNullOrEmpty(setpoint.DescUUTValueString)) setpoint.DescUUTValueString = uutValue;
						}
					}
				}

				if (data.ControlStabilitySetPointResult != null)
				{
					foreach (PCControlStabilitySetPointFinalResult setpoin in data.ControlStabilitySetPointResult)
					{
						foreach (RoundTripPCControlStabilitySetPointData setpoint in setpoin.SetPointDataList)
						{
							uutValue = Cal2.Util.DecimalDigitsRound.Round(setpoint.SetPoint, data.UUTDecimalDigits);
							if (string.IsNullOrEmpty(setpoint.AscMaxUUTValueString)) setpoint.AscMaxUUTValueString = uutValue;
							if (string.IsNullOrEmpty(setpoint.AscMinUUTValueString)) setpoint.AscMinUUTValueString = uutValue;

							if (string.IsNullOrEmpty(setpoint.DescMaxUUTValueString)) setpoint.DescMaxUUTValueString = uutValue;
							if (string.IsNullOrEmpty(setpoint.DescMinUUTValueString)) setpoint.DescMinUUTValueString = uutValue;
						}
					}
				}

				if (data.OverUnderShootSetPointDataList != null)
				{
					foreach (RoundTripPCOverUnderShootSetPointData setpoint in data.OverUnderShootSetPointDataList)
					{
						uutValue = Cal2.Util.DecimalDigitsRound.Round(setpoint.SetPoint, data.UUTDecimalDigits);
						if (string.IsNullOrEmpty(setpoint.AscOutputMaxValueString)) setpoint.AscOutputMaxValueString = uutValue;
						if (string.IsNullOrEmpty(setpoint.AscAverageUUTValueString)) setpoint.AscAverageUUTValueString = uutValue;

						if (string.IsNullOrEmpty(setpoint.DescOutputMinValueString)) setpoint.DescOutputMinValueString = uutValue;
						if (string.IsNullOrEmpty(setpoint.DescAverageUUTValueString)) setpoint.DescAverageUUTValueString = uutValue;
					}
				}

				if (data.StableDurationTimeSetPointDataList != null)
				{
					//稳定时间默认值为2s
					string refValue2 = Cal2.Util.DecimalDigitsRound.Round("2", 1);
					foreach (PCStableDurationTimeSetPointData setpoint in data.StableDurationTimeSetPointDataList)
					{
						if (string.IsNullOrEmpty(setpoint.AscStableDurationTimeString)) setpoint.AscStableDurationTimeString = refValue2;
						if (string.IsNullOrEmpty(setpoint.DescStableDurationTimeString)) setpoint.DescStableDurationTimeString = refValue2;
					}
				}

				if (data.ControlResponseTimeSetPointDataList != null)
				{
					//控制响应时间默认值为60秒
					string value60 = Cal2.Util.DecimalDigitsRound.Round("60", 2);
					foreach (PCControlResponseTimeSetPointData setpoint in data.ControlResponseTimeSetPointDataList)
					{
						if (string.IsNullOrEmpty(setpoint.AscControlResponseTimeString)) setpoint.AscControlResponseTimeString = value60;
						if (string.IsNullOrEmpty(setpoint.DescControlResponseTimeString)) setpoint.DescControlResponseTimeString = value60;
					}
				}
			}
		}
		#endregion
    }
}
