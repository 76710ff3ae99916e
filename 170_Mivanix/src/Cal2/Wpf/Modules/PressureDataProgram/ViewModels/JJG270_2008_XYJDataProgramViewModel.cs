/*
 * Drives the data-entry screen for a JJG270_2008 calibration or verification record whose UUT info
 * is a SphygmomanometerInfo. A new record goes through InitializeCalibrationRecord and an existing
 * one through CreateByCalibrationRecord. Activating the view then runs FormLoad, which relinks the
 * UUT's accuracy, service condition and sensor type to the instances held in this view model's
 * lookup lists and builds the calibration item list. The selection-change commands edit the UUT
 * info and, for unsaved records only, rebuild the as-found and as-left test data through
 * RedoInitializeTestData and InitializeData. The record's profile, the two test data sets and the
 * cycle visibility flags are shared state that InitilizeProfile keeps in step.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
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
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.Business.ViewModels;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.Wpf.Modules.UUT.ViewModels.Profile;
using Cal2.Wpf.ModuleBase;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Modules.DataProgramBase.DataStruct;
using Cal2.Wpf.Modules.DataProgramBase;
using Cal2.Wpf.ModuleBase.Configuration;
using System.Windows.Threading;

namespace Cal2.Wpf.Modules.PressureDataProgram.ViewModels
{
    /// <summary>
    /// Exported under this key and created NonShared, so each request to the composition container
    /// gets its own instance, with its own record and lookup lists.
    /// </summary>
    [ExportViewModel("Cal2DataProgram_JJG270_2008_XYJDataProgramViewModel")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class JJG270_2008_XYJDataProgramViewModel : PressureDataProgramViewModel
    {
        /// <summary>
        /// Pressure unit names offered for the range unit, filled once in the constructor.
        /// </summary>
        private string[] _UUTRangeUnit;
        /// <summary>
        /// Service conditions offered for selection. InitialTestItem filters calibration items by
        /// the UUT's chosen condition, and the load paths swap the UUT's condition for the entry in
        /// this list with the same ID.
        /// </summary>
        private List<ServiceConditionType> _ServiceConditionList;
        /// <summary>
        /// Accuracy grades built from the global sphygmomanometer accuracy list. The UUT's accuracy
        /// is matched to an entry here by FSPercent, and CreateByCalibrationRecord appends a saved
        /// grade that the global list lacks.
        /// </summary>
        private ObservableCollection<PressureAccuracy> _AccuracyList;
        /// <summary>
        /// Work media. The first entry is the default whenever the UUT's medium is empty, and the
        /// load paths index it without checking the count.
        /// </summary>
        private ObservableCollection<string> _WorkMediumList;
        /// <summary>
        /// Sensor types. The UUT's sensor type is replaced by the entry here with the same TypeID.
        /// </summary>
        private List<PressureSensorType> _PressureSensorTypeList;
        private ObservableCollection<string> _ResolutionList;
        /// <summary>
        /// Calibration items for the UUT's current service condition, rebuilt by InitialTestItem
        /// and handed to the item settings dialog.
        /// </summary>
        private ObservableCollection<CalibrationItem> _CalibrationItemList;
        private bool IsManualInitialTestItem;//是否手工修改了下挂项目配置

        /// <summary>
        /// True when the UUT sub-type ID is 10080001. It is recomputed from the sub-type in the
        /// load paths, in InitialTestItem and in the sub-type and unit handlers.
        /// </summary>
        private bool _IsSphygmomanometerMeter = false;
        /// <summary>
        /// Visibility of the no-pass area and its expander. After a successful calculation both
        /// follow whether no-pass content exists or the user has edited it, and InitilizeProfile
        /// hides the expander.
        /// </summary>
        private bool _IsShowNoPassContent = false;
        private bool _IsShowNoPassExpander = false;
        private bool _IsLinearSensor;//线性化传感器

        /// <summary>
        /// Visibility of the three cycle data columns, taken from the profile's Cycles count: 3
        /// shows all of them, 2 shows the first two, and any other count shows only the first.
        /// </summary>
        private bool _IsShowCycle1Data = false;
        private bool _IsShowCycle2Data = false;
        private bool _IsShowCycle3Data = false;

        public string[] UUTRangeUnit
        {
            get { return _UUTRangeUnit; }
            set { SetPropertyValue(ref _UUTRangeUnit, value, "UUTRangeUnit"); }
        }

        public List<ServiceConditionType> ServiceConditionList
        {
            get { return _ServiceConditionList; }
            set { SetPropertyValue(ref _ServiceConditionList, value, "ServiceConditionList"); }
        }

        public ObservableCollection<PressureAccuracy> AccuracyList
        {
            get { return _AccuracyList; }
            set
            {
                SetPropertyValue(ref _AccuracyList, value, "AccuracyList");
            }
        }

        public ObservableCollection<string> WorkMediumList
        {
            get { return _WorkMediumList; }
            set { SetPropertyValue(ref _WorkMediumList, value, "WorkMediumList"); }
        }

        public List<PressureSensorType> PressureSensorTypeList
        {
            get { return _PressureSensorTypeList; }
            set { SetPropertyValue(ref _PressureSensorTypeList, value, "PressureSensorTypeList"); }
        }

        public ObservableCollection<string> ResolutionList
        {
            get { return _ResolutionList; }
            set
            {
                SetPropertyValue(ref _ResolutionList, value, "ResolutionList");
            }
        }

        public ObservableCollection<CalibrationItem> CalibrationItemList
        {
            get { return _CalibrationItemList; }
            set { SetPropertyValue(ref _CalibrationItemList, value, "CalibrationItemList"); }
        }

        public bool IsSphygmomanometerMeter
        {
            get { return _IsSphygmomanometerMeter; }
            set { SetPropertyValue(ref _IsSphygmomanometerMeter, value, "IsSphygmomanometerMeter"); }
        }

        public bool IsShowNoPassContent
        {
            get { return _IsShowNoPassContent; }
            set { SetPropertyValue(ref _IsShowNoPassContent, value, "IsShowNoPassContent"); }
        }

        public bool IsShowNoPassExpander
        {
            get { return _IsShowNoPassExpander; }
            set { SetPropertyValue(ref _IsShowNoPassExpander, value, "IsShowNoPassExpander"); }
        }

        public bool IsLinearSensor
        {
            get { return _IsLinearSensor; }
            set { SetPropertyValue(ref _IsLinearSensor, value, "IsLinearSensor"); }
        }

        public bool IsShowCycle1Data
        {
            get { return _IsShowCycle1Data; }
            set { SetPropertyValue(ref _IsShowCycle1Data, value, "IsShowCycle1Data"); }
        }

        public bool IsShowCycle2Data
        {
            get { return _IsShowCycle2Data; }
            set { SetPropertyValue(ref _IsShowCycle2Data, value, "IsShowCycle2Data"); }
        }

        public bool IsShowCycle3Data
        {
            get { return _IsShowCycle3Data; }
            set { SetPropertyValue(ref _IsShowCycle3Data, value, "IsShowCycle3Data"); }
        }

        #region Commands
        public IDelegateCommand ActivateCommand { get; private set; }
        public IDelegateCommand PressureSensorTypeSelectionChangedCommand { get; private set; }
        public IDelegateCommand ResolutionSelectionChangedCommand { get; private set; }
        public IDelegateCommand ServiceConditionSelectionChangedCommand { get; private set; }
        public IDelegateCommand RangeTextChangedCommand { get; private set; }
        public IDelegateCommand RangeUnitSelectionChangedCommand { get; private set; }
        public IDelegateCommand AccuracySelectionChangedCommand { get; private set; }
        public IDelegateCommand SensorLinearTypeSelectionChangedCommand { get; private set; }
        public IDelegateCommand UUTSubTypeSelectionChangedCommand { get; private set; }
        public IDelegateCommand AltitudeDifferenceCorrectionCommand { get; private set; }
        public IDelegateCommand EditCalibrationItemsProfileCommand { get; private set; }
        #endregion Commands

        /// <summary>
        /// Sets up the view key, the commands and the lookup lists before any record is attached,
        /// so the list-dependent steps in InitializeCalibrationRecord and CreateByCalibrationRecord
        /// have data to work with.
        /// </summary>
        public JJG270_2008_XYJDataProgramViewModel()
        {
            _CalibrationItemList = new ObservableCollection<CalibrationItem>();
            IsManualInitialTestItem = false;            
            _View = "Cal2UI_PressureDataProgram_JJG270_2008_XYJDataProgramView";
            ActivateCommand = new DelegateCommand(FormLoad);
            PressureSensorTypeSelectionChangedCommand = new DelegateCommand(PressureSensorTypeSelectionChanged);
            ResolutionSelectionChangedCommand = new DelegateCommand(ResolutionSelectionChanged);
            ServiceConditionSelectionChangedCommand = new DelegateCommand(ServiceConditionSelectionChanged);
            RangeTextChangedCommand = new DelegateCommand(RangeTextChanged);
            RangeUnitSelectionChangedCommand = new DelegateCommand(RangeUnitSelectionChanged);
            AccuracySelectionChangedCommand = new DelegateCommand(AccuracySelectionChanged);
            UUTSubTypeSelectionChangedCommand = new DelegateCommand(UUTSubTypeSelectionChanged);
            AltitudeDifferenceCorrectionCommand = new DelegateCommand(NewAltitudeDifferenceCorrection);
            // This is the only command with a CanExecute. It is enabled only while IsEnableEdit is
            // true.
            EditCalibrationItemsProfileCommand = new DelegateCommand(EditCalibrationItemsProfile, () => IsEnableEdit);
            UUTRangeUnit = PressureUnit.GetPressureUnitValues();
            ServiceConditionList = ServiceConditionType.GetServiceConditionType();            
            WorkMediumList = WorkMediumHelper.GetDefaultData();
            PressureSensorTypeList = PressureSensorType.GetAllSensorTypes();            
            // AccuracyList is filled here and rebuilt again in InitializeCalibrationRecord.
            InitializeAccuracyList();
        }

        /// <summary>
        /// Prepares a new record. The base fills the shared fields, then the UUT info is replaced
        /// by a fresh SphygmomanometerInfo, which gets defaults only when no last-time data is
        /// found for this UUT type and configuration. After that the profile, sub-type, norms,
        /// accuracy, dates, staff, lab and as-found data are set. The dialog commands are built
        /// last because they capture CalRecord.
        /// </summary>
        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            base.InitializeCalibrationRecord(record);

            // The UUT info is replaced before the last-time lookup. When that lookup returns
            // false, the branch below fills this new object with defaults.
            CalRecord.UUTInfo = new SphygmomanometerInfo();

            if (!GetLastTimeCalibrationData(CalRecord.UUTConfiguration.UUTTypeID, CalRecord.UUTConfiguration.ID))
            {
                CalRecord.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<DomainModel.TestConfiguration.LabDevice>();
                CalRecord.UUTInfo.UUTType = CalRecord.UUTConfiguration.CurrentUUTType;
                CalRecord.UUTInfo.SubUUTType = UUTTypeHelper.GetUUTSubType(10080001);
                IsSphygmomanometerMeter = true;
                CalRecord.UUTInfo.UUTName = string.Empty;
                CalRecord.UUTInfo.FactoryNo = string.Empty;
                SphygmomanometerInfo sinfo = CalRecord.UUTInfo as SphygmomanometerInfo;

                if (ServiceConditionList != null && ServiceConditionList.Count > 0)
                {
                    // Picks the list entry whose ID equals the global default condition. The value
                    // stays null when no entry matches.
                    sinfo.ServiceCondition = ServiceConditionList.Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault();
                }

                if (AccuracyList != null && AccuracyList.Count>0)
                {
                    sinfo.Accuracy = AccuracyList[0];
                }

                if (WorkMediumList != null && WorkMediumList.Count>0)
                {
                    sinfo.WorkMeidum = WorkMediumList[0];
                }

                if (PressureSensorTypeList != null && PressureSensorTypeList.Count > 0)
                {
                    sinfo.SensorType = PressureSensorTypeList[0];
                }

                // The default range is 0 to 38 kPa with resolution 0.5, the same pair that
                // RangeUnitSelectionChanged sets for kPa and sub-type 10080001. Range.Unit follows
                // the lower bound's unit.
                sinfo.Resolution = 0.5;
                sinfo.Range.Down.P = 0;
                sinfo.Range.Down.Unit = PressureUnit.kPa;
                sinfo.Range.Up.P = 38;
                sinfo.Range.Up.Unit = PressureUnit.kPa;
                sinfo.Range.Unit = sinfo.Range.Down.Unit;
                CalRecord.CalibrationInfo.MeasurementStandarList = new ObservableCollection<MeasurementStandardInfo>();
            }

            // When the UUT info is not a SphygmomanometerInfo, the profile gets an empty range and
            // no set points are divided.
            SphygmomanometerInfo pInfo = CalRecord.UUTInfo as SphygmomanometerInfo;
            PressureRange range = PressureRange.Empty;
            if (pInfo != null)
            {
                range = pInfo.Range;
            }
            // Uses two cycles, symmetric division and the global set-point count. InitializeData
            // later replaces this profile through InitializeProfile.
            CalRecord.TestConfiguration.Profile = new SphygmomanometerCalibrationProfile
            {
                Cycles = 2,                
                SetPointNumber = GlobalParam.Instance.Sphygmomanometer.SetPointNumber,
                Range = range,
                DivisionMethod = Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.Symmetric
            };
            if (!range.IsEmpty())
                CalRecord.TestConfiguration.Profile.AutoDivideSetPoints();

            // Normalises the sub-type to the instance the helper returns for its ID, or to
            // 10080001 when none is set. IsSphygmomanometerMeter is then derived from it.
            if (CalRecord.UUTInfo.SubUUTType == null)
            {
                CalRecord.UUTInfo.SubUUTType = UUTTypeHelper.GetUUTSubType(10080001);
                IsSphygmomanometerMeter = true;
            }
            else
            {
                CalRecord.UUTInfo.SubUUTType = UUTTypeHelper.GetUUTSubType(CalRecord.UUTInfo.SubUUTType.UUTTypeID);
                IsSphygmomanometerMeter = CalRecord.UUTInfo.SubUUTType.UUTTypeID == 10080001;
            }

            // Copies every industry norm of the UUT configuration into a fresh list. The first
            // norm supplies the record's norm code and name; with no norms, both are left as they
            // were.
            CalRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
            for (int i = 0; i < CalRecord.UUTConfiguration.IndustryNorms.Count; i++)
            {
                SerializableIndustryNorm industryname = new SerializableIndustryNorm(CalRecord.UUTConfiguration.IndustryNorms.ToList()[i]);
                CalRecord.CalibrationInfo.IndustryNormList.Add(industryname);
            }

            if (CalRecord.CalibrationInfo.IndustryNormList != null && CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                CalRecord.CalibrationInfo.IndustryNormCode = CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                CalRecord.CalibrationInfo.IndustryNormName = CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }

            SphygmomanometerInfo dialInfo = CalRecord.UUTInfo as SphygmomanometerInfo;

            // Rebuilt here so the accuracy matching below runs against the current global grades.
            InitializeAccuracyList();
            //工作介质
            if (string.IsNullOrEmpty(dialInfo.WorkMeidum))
                dialInfo.WorkMeidum = WorkMediumList[0];

            // A saved accuracy is swapped for the list entry with the same FSPercent. For example,
            // with list grades 1 and 2.5, a saved 2.5 resolves to the list's own 2.5 object. A
            // saved 4 resolves to null, and the next step then falls back to the first entry, 1.
            if (dialInfo.Accuracy != null)
            {
                dialInfo.Accuracy = AccuracyList != null && AccuracyList.Count > 0 ? AccuracyList.Where(t => t.FSPercent == dialInfo.Accuracy.FSPercent).FirstOrDefault() : dialInfo.Accuracy;
            }
            if (dialInfo.Accuracy == null)
            {
                dialInfo.Accuracy = AccuracyList != null && AccuracyList.Count > 0 ? AccuracyList[0] : dialInfo.Accuracy;
            }
            // Always overwrites the condition set earlier, including any condition carried by
            // last-time data, with the global default.
            dialInfo.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition; ;

            SetRecordNo(CalRecord.CalibrationInfo, CalRecord.UUTInfo);

            // Per-record fields are reset so nothing from an earlier calibration carries over.
            // InitializeCalibrationInterval must run before the due date line, because the due
            // date reads CalIntervalValue.Value and combines it with the calibration date and the
            // interval date type.
            CalRecord.CalibrationInfo.CertificateNo = "";
            InitializeCalibrationInterval();
            CalRecord.CalibrationInfo.CalibrationDate = DateTime.Now;
            CalRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();                        
            CalRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(CalRecord.CalibrationInfo.CalibrationDate, CalRecord.CalibrationInfo.CalIntervalValue.Value, CalRecord.CalibrationInfo.CalIntervalDateTypeObject);
            CalRecord.CalibrationInfo.VerificationDate = null;
            CalRecord.CalibrationInfo.ReceivedDate = CalRecord.UUTInfo.ReceivedDate;
            // The data layer reads environment info into CalibrationInfo. The verifier and default
            // lab come from the logged-in user, while audit and upload state are cleared.
            GlobalDAO.GetEnvironmentInfo(CalRecord.CalibrationInfo);
            CalRecord.CalibrationInfo.WordsOfCertificate = GlobalParam.Instance.Sphygmomanometer.WordsOfCertificate;
            CalRecord.CalibrationInfo.Verifier = GlobalParam.Instance.LoginUser.FullName;
            CalRecord.CalibrationInfo.Auditor = null;
            CalRecord.CalibrationInfo.AuditStatus = null;
            CalRecord.CalibrationInfo.UploadStatus = null;
            CalRecord.CalibrationInfo.UploadDate = null;
            CalRecord.CalibrationInfo.LabInfo = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);
            // The item configuration starts as a new collection holding the UUT configuration's
            // full item list. InitialTestItem later narrows the view list to the current service
            // condition.
            CalRecord.CalibrationInfo.CalibrationItemConfig = new ObservableCollection<DomainModel.TestConfiguration.CalibrationItem>(CalRecord.UUTConfiguration.CalibrationItemList);
            // JJGCalibrationMode true selects Calibration; otherwise the record is a Verification.
            CalRecord.CalibrationInfo.BusinessType = CalRecord.JJGCalibrationMode ? BusinessType.Calibration : BusinessType.Verification;
            CalRecord.CalibrationInfo.CalFee = CalRecord.UUTInfo.CalFee;
            

            // This object is passed to InitializeData with initialAllInfo true. That call rebuilds
            // it from scratch, keeps only the AsFound data type, and sets digits, grades, profile
            // and items.
            CalRecord.AsFoundData = new JJG270_2008_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, GlobalParam.Instance.Sphygmomanometer.Accuracy);
            CalRecord.AsFoundData.DataType = TestDataType.AsFound;
            CalRecord.AsFoundData = InitializeData(CalRecord.AsFoundData, true);

            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, CalRecord, View, null);
            ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, CalRecord, View);
            ManageTestDataCommand = new ManageTestDataCommandTM(this);
            ManageMeasurementStandarInfoCommand = new ManageMeasurementStandardInfoCommandTM(_uiVisualizer, CalRecord, View, CalRecord.UUTConfiguration.UUTTypeID);
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NEWPSPHYGMOMANOMETERCALRECORD");
        }

        /// <summary>
        /// Loads a saved record for editing. Missing configuration is rebuilt, lookup-backed values
        /// are relinked to this view model's list instances, and both test data sets are pointed at
        /// the record's UUT info and marked as already calculated.
        /// </summary>
        public override void CreateByCalibrationRecord(CalibrationRecord record)
        {
            IsNew = false;
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_EDITSPHYGMOMANOMETERCALRECORD");

            CalRecord = record;
            // SubUUTType is read without a null check, so a saved record must carry a sub-type.
            IsSphygmomanometerMeter = CalRecord.UUTInfo.SubUUTType.UUTTypeID==10080001;

            // A record saved without a test configuration gets a new one that points back to this
            // record and uses a plain CalibrationProfileBase.
            if (CalRecord.TestConfiguration == null)
            {
                CalRecord.TestConfiguration = new TestProgramConfiguration();
                CalRecord.TestConfiguration.CalibrationRecords = new ObservableCollection<CalibrationRecord>() { CalRecord };
                CalRecord.TestConfiguration.Configuration = CalRecord.UUTConfiguration;
                CalRecord.TestConfiguration.UUTType = CalRecord.UUTConfiguration.CurrentUUTType;
                CalRecord.TestConfiguration.Profile = new CalibrationProfileBase();
            }

            if (CalRecord.CalibrationInfo.BusinessType == BusinessType.Unknow)
                CalRecord.CalibrationInfo.BusinessType = BusinessType.Verification;

            if (CalRecord.CalibrationInfo.IndustryNormList != null && CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                CalRecord.CalibrationInfo.IndustryNormCode = CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                CalRecord.CalibrationInfo.IndustryNormName = CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }

            //准确度等级
            SphygmomanometerInfo sinfo = CalRecord.UUTInfo as SphygmomanometerInfo;
            // A saved grade that is absent from the global list is appended so it stays
            // selectable. The loop below then relinks the UUT to that entry.
            if (!GlobalParam.Instance.Sphygmomanometer.Accuracy.AccuracyList.Contains(sinfo.Accuracy.FSPercent))
            {
                PressureAccuracy accuracy = new PressureAccuracy();
                accuracy.FSPercent = sinfo.Accuracy.FSPercent;
                accuracy.Type = AccuracyType.VerificationLevel;
                AccuracyList.Add(accuracy);
            }

            // Units are resolved again from their stored SUnit strings, and the range's unit
            // follows the lower bound.
            sinfo.Range.Down.Unit = Unit.GetUnit(sinfo.Range.Down.SUnit);
            sinfo.Range.Up.Unit = Unit.GetUnit(sinfo.Range.Up.SUnit);
            sinfo.Range.Unit = sinfo.Range.Down.Unit;
            for (int i = 0; i < AccuracyList.Count; i++)
            {
                if (sinfo.Accuracy.FSPercent == AccuracyList[i].FSPercent)
                {
                    sinfo.Accuracy = AccuracyList[i];
                    break;
                }
            }            
            
            // Relinks the condition by ID. If the result is still Unknown, the global default's
            // list entry is used instead, which is null when no ID matches.
            for (int i = 0; i < ServiceConditionList.Count; i++)
            {
                if(sinfo.ServiceCondition.ID == ServiceConditionList[i].ID)
                {
                    sinfo.ServiceCondition = ServiceConditionList[i];
                    break;
                }
            }
            if (sinfo.ServiceCondition == ServiceConditionType.Unknown && ServiceConditionList != null)
                sinfo.ServiceCondition = ServiceConditionList.Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault();
            if (string.IsNullOrEmpty(sinfo.WorkMeidum))
                sinfo.WorkMeidum = WorkMediumList[0];

            // Relinks the sensor type by TypeID. An unmatched type is kept as saved.
            for (int i = 0; i < PressureSensorTypeList.Count; i++)
            {
                if (sinfo.SensorType.TypeID == PressureSensorTypeList[i].TypeID)
                {
                    sinfo.SensorType = PressureSensorTypeList[i];
                    break;
                }
            }

            // Both data sets share the record's UUT info object. IsCalculation marks the loaded
            // results as already calculated, and NewCalibrationProfile checks it before asking for
            // recalculation.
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
            // Saved no-pass text makes its area visible straight away.
            if (!string.IsNullOrEmpty(CalRecord.CalibrationInfo.NoPassContent))
                IsShowNoPassContent = true;
            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, CalRecord, View, null);
            ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, CalRecord, View);
            ManageTestDataCommand = new ManageTestDataCommandTM(this);
            ManageMeasurementStandarInfoCommand = new ManageMeasurementStandardInfoCommandTM(_uiVisualizer, CalRecord, View, CalRecord.UUTConfiguration.UUTTypeID);
        }

        /// <summary>
        /// Runs when the view activates through ActivateCommand. Sets the global accuracy grades on
        /// each data set that exists and records which sets exist, relinks lookup values, runs the
        /// base load, builds the item lists, and sets cycle visibility from the current test data's
        /// profile.
        /// </summary>
        public override void FormLoad()
        {
            SphygmomanometerInfo psInfo = CalRecord.UUTInfo as SphygmomanometerInfo;

            if (CalRecord.AsFoundData != null)
            {
                CalRecord.AsFoundData.AccuracyGrades = GlobalParam.Instance.Sphygmomanometer.Accuracy;
                IsAsFoundDataHasValue = true;
            }
            else
                IsAsFoundDataHasValue = false;

            if (CalRecord.AsLeftData != null)
            {
                CalRecord.AsLeftData.AccuracyGrades = GlobalParam.Instance.Sphygmomanometer.Accuracy;
                IsAsLeftDataHasValue = true;
            }
            else
                IsAsLeftDataHasValue = false;

            if (psInfo != null)
            {
                // FirstOrDefault leaves a value null when its list has no match, for example a
                // saved FSPercent that is not among the AccuracyList entries.
                psInfo.ServiceCondition = ServiceConditionList.Where(t => t.ID == psInfo.ServiceCondition.ID).FirstOrDefault();
                psInfo.Accuracy = AccuracyList.Where(t => t.FSPercent == psInfo.Accuracy.FSPercent).FirstOrDefault();
                psInfo.SensorType = PressureSensorTypeList.Where(t => t.TypeID == psInfo.SensorType.TypeID).FirstOrDefault();                
            }                                               

            // The base load runs after relinking and before InitialTestItem, which filters items
            // by the relinked service condition.
            base.FormLoad();
            InitialTestItem(CalRecord.AsFoundData);
            InitialTestItem(CalRecord.AsLeftData);

            // Reads the profile from CalRecord.TestData, while InitilizeProfile reads
            // TestConfiguration.Profile. Both use the same 3 / 2 / other mapping.
            if (CalRecord.TestData.Profile.Cycles == 3)
            {
                IsShowCycle1Data = IsShowCycle2Data = IsShowCycle3Data = true;
            }
            else if (CalRecord.TestData.Profile.Cycles == 2)
            {
                IsShowCycle3Data = false;
                IsShowCycle1Data = IsShowCycle2Data = true;
            }
            else
            {
                IsShowCycle1Data = true;
                IsShowCycle2Data = IsShowCycle3Data = false;
            }
        }

        /// <summary>
        /// Pushes the global calculation method into the data sets first, so the base calculation
        /// uses the current setting.
        /// </summary>
        protected override void Calculate()
        {
            RefreshCalculationMethod();
            base.Calculate();
        }

        /// <summary>
        /// Only a successful calculation updates the no-pass flags. Content and expander are both
        /// shown when no-pass text exists or the user edited it, and both are hidden otherwise.
        /// </summary>
        public override bool Calculate(bool isShowMessage)
        {
            bool resulst = base.Calculate(isShowMessage);
            if (resulst)
            {
                IsShowNoPassExpander = !string.IsNullOrEmpty(CalRecord.CalibrationInfo.NoPassContent) || CalRecord.CalibrationInfo.IsUserEditNoPassContent;
                IsShowNoPassContent = IsShowNoPassExpander;
            }
            return resulst;
        }

        /// <summary>
        /// Data sets that are not JJG270_2008_TestData are left unchanged.
        /// </summary>
        private void RefreshCalculationMethod()
        {
            if (CalRecord.AsLeftData != null)
            {
                JJG270_2008_TestData leftData = CalRecord.AsLeftData as JJG270_2008_TestData;
                if (leftData != null)
                    leftData.CalculationMethod = GlobalParam.Instance.Sphygmomanometer.CalculationMethod;
            }

            if (CalRecord.AsFoundData != null)
            {
                JJG270_2008_TestData foundData = CalRecord.AsFoundData as JJG270_2008_TestData;
                if (foundData != null)
                    foundData.CalculationMethod = GlobalParam.Instance.Sphygmomanometer.CalculationMethod;
            }
        }

        /// <summary>
        /// After the base resets the record, the expander is hidden and the
        /// calibration/verification mode is copied from the global setting.
        /// </summary>
        public override void NewCalibration()
        {
            base.NewCalibration();
            IsShowNoPassExpander = false;
            CalRecord.JJGCalibrationMode = GlobalParam.Instance.IsCalibrationMode;
        }

        /// <summary>
        /// Opens the profile helper on a copy of the current profile, so the record stays untouched
        /// unless the helper reports OK. On OK, both data sets receive the same profile object and
        /// are reinitialised, and IsCalculation is cleared.
        /// </summary>
        public override void NewCalibrationProfile()
        {
            if (CalRecord.TestData == null)
                return;

            // Cloned so that a cancelled helper leaves the live profile as it was. The cast yields
            // null if the profile is not a SphygmomanometerCalibrationProfile.
            CalibrationProfileBase profile = CalRecord.TestData.Profile.Clone() as SphygmomanometerCalibrationProfile;

            if (CalRecord.UUTInfo == null)
                return;

            DomainModel.UUT u = CalRecord.UUTInfo.ConvertToUUT();
            // needCalculation is false only when the record is already calculated and has a Pass
            // or UnPass result. The helper receives this value as an argument.
            bool needCalculation = true;
            if (CalRecord.CalibrationInfo != null && (CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.Pass || CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.UnPass) && CalRecord.CalibrationInfo.IsCalculation)
                needCalculation = false;

            UUTCalProfileHelper helper = new UUTCalProfileHelper(u, profile, true, needCalculation, MyViewWindow);

            if (!helper.IsOK)
                return;
            profile = helper.Profile;

            CalRecord.CalibrationInfo.IsCalculation = false;

            if (CalRecord.AsLeftData != null)
            {
                CalRecord.AsLeftData.Profile = profile;
                InitilizeProfile(CalRecord.AsLeftData);
            }
            if (CalRecord.AsFoundData != null)
            {
                CalRecord.AsFoundData.Profile = profile;
                InitilizeProfile(CalRecord.AsFoundData);
            }

        }

        /// <summary>
        /// Shows the item settings dialog on CalibrationItemList. On OK, the manual flag is raised
        /// only for the rerun of the item set-up, so InitialTestItem loads items even into saved
        /// data that already has an ID. The flag is then lowered so later rebuilds leave existing
        /// items alone.
        /// </summary>
        public void EditCalibrationItemsProfile()
        {
            EditCalibrationItemListViewModel vm = new EditCalibrationItemListViewModel(CalibrationItemList, IsEnableEdit);
            bool? result = _uiVisualizer.ShowDialog("Cal2UI_CalibrationItemSettingsView", vm,MyViewWindow);
            if (result.HasValue && result.Value)
            {
                IsManualInitialTestItem = true;
                ServiceConditionSelectionChanged();
                IsManualInitialTestItem = false;
            }
        }

        /// <summary>
        /// Replaces the whole collection with one VerificationLevel grade per FSPercent in the
        /// global list, in that order. Grades appended for a loaded record are dropped when this
        /// runs again.
        /// </summary>
        private void InitializeAccuracyList()
        {
            AccuracyList = new ObservableCollection<PressureAccuracy>();
            double[] acuuracyArr = GlobalParam.Instance.Sphygmomanometer.Accuracy.AccuracyList.ToArray();
            for (int i = 0; i < acuuracyArr.Length; i++)
            {
                PressureAccuracy acuuracy = new PressureAccuracy();
                acuuracy.FSPercent = acuuracyArr[i];
                acuuracy.Type = AccuracyType.VerificationLevel;
                AccuracyList.Add(acuuracy);
            }
        }

        /// <summary>
        /// Recomputes the record's profile from the UUT info, then updates the data. With
        /// initialAllInfo true, a new JJG270_2008_TestData replaces the given one, keeping only its
        /// DataType, and its profile and items are set up. With false, the existing object is kept
        /// and only digits, grades and status are refreshed. A null data still updates the profile
        /// and returns null.
        /// </summary>
        public override TestDataBase InitializeData(TestDataBase data, bool initialAllInfo)
        {
            SphygmomanometerInfo info = CalRecord.UUTInfo as SphygmomanometerInfo;

            CalRecord.TestConfiguration.Profile =  InitializeProfile(info);
            
            if (data != null)
            {
                TestDataType tType = data.DataType;
                if (initialAllInfo)
                {
                    data = new JJG270_2008_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, GlobalParam.Instance.Sphygmomanometer.Accuracy);                    
                }
                data.DataType = tType;
                // Digits come from resolution times the global estimated accuracy, rounded to 7
                // places so floating-point noise in the product, as in 0.1 * 3 =
                // 0.30000000000000004, is removed before the digits are counted. The reference
                // value always gets one more digit, so 2 UUT digits give 3.
                data.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(Math.Round(info.Resolution * GlobalParam.Instance.Sphygmomanometer.DefaultEstimatedAccuracy, 7));
                data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;
                data.AccuracyGrades = GlobalParam.Instance.Sphygmomanometer.Accuracy;
                data.TestResult = CalibrationRecordTestItemStatus.InCalibration;
                if (initialAllInfo)
                {
                    InitilizeProfile(data);
                    InitialTestItem(data);
                }                
            }

            return data;
        }

        /// <summary>
        /// Builds a fresh data set of the given type on the recomputed profile. Unlike
        /// InitializeData, the digits come from the resolution alone, without the
        /// estimated-accuracy factor, and the accuracy grades are only passed to the constructor.
        /// </summary>
        public override TestDataBase NewTestData(TestDataType dataType)
        {
            SphygmomanometerInfo info = CalRecord.UUTInfo as SphygmomanometerInfo;

            CalRecord.TestConfiguration.Profile = InitializeProfile(info);

            TestDataBase data = new JJG270_2008_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, GlobalParam.Instance.Sphygmomanometer.Accuracy);
            data.DataType = dataType;
            data.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(info.Resolution);
            data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;
            data.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            data.Profile = CalRecord.TestConfiguration.Profile;
            InitilizeProfile(data);
            InitialTestItem(data);

            return data;
        }

        /// <summary>
        /// Rebuilds CalibrationItemList for the UUT's service condition and, when allowed, loads it
        /// into the data set. The record's CalibrationItemConfig is taken from the UUT
        /// configuration when it is missing, or when filtering it by condition leaves nothing.
        /// </summary>
        private void InitialTestItem(TestDataBase testdata)
        {
            if (testdata == null)
                return;

            SphygmomanometerInfo dialInfo = CalRecord.UUTInfo as SphygmomanometerInfo;
            // dialInfo is dereferenced directly, so the UUT info must be a SphygmomanometerInfo
            // with a sub-type here.
            IsSphygmomanometerMeter = dialInfo.SubUUTType.UUTTypeID == 10080001;

            if (CalRecord.CalibrationInfo.CalibrationItemConfig == null)
            {
                CalibrationItemList = new ObservableCollection<DomainModel.TestConfiguration.CalibrationItem>(CalRecord.UUTConfiguration.CalibrationItemList.Where(t => t.ServiceCondition == dialInfo.ServiceCondition));
                // A binary serialise/deserialise round trip gives the record its own deep copy of
                // the items, separate from the UUT configuration's item objects. The view list is
                // then rebuilt over that copy.
                CalRecord.CalibrationInfo.CalibrationItemConfig = (ObservableCollection<DomainModel.TestConfiguration.CalibrationItem>)SerializerFactory.BinaryDeserialize(null, SerializerFactory.BinarySerialize(CalibrationItemList).GetBuffer());
                CalibrationItemList = new ObservableCollection<DomainModel.TestConfiguration.CalibrationItem>(CalRecord.CalibrationInfo.CalibrationItemConfig);
            }
            else
                CalibrationItemList =new ObservableCollection<DomainModel.TestConfiguration.CalibrationItem>( CalRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.ServiceCondition == dialInfo.ServiceCondition));

            // Also covers a config that holds items only for other conditions. For example, saved
            // items for condition A while the UUT now uses B give an empty filter, so the config
            // is replaced by a copy of the configuration's B items and the A items are dropped.
            if (CalibrationItemList == null || CalibrationItemList.Count <= 0)
            {
                CalibrationItemList = new ObservableCollection<DomainModel.TestConfiguration.CalibrationItem>(CalRecord.UUTConfiguration.CalibrationItemList.Where(t => t.ServiceCondition == dialInfo.ServiceCondition));
                CalRecord.CalibrationInfo.CalibrationItemConfig = (ObservableCollection<DomainModel.TestConfiguration.CalibrationItem>)SerializerFactory.BinaryDeserialize(null, SerializerFactory.BinarySerialize(CalibrationItemList).GetBuffer());
                CalibrationItemList = new ObservableCollection<DomainModel.TestConfiguration.CalibrationItem>(CalRecord.CalibrationInfo.CalibrationItemConfig);
            }

            JJG270_2008_TestData data = testdata as JJG270_2008_TestData;
            // For a new record the ID test always passes, so items are always loaded. For a saved
            // record, items are loaded only into data without an ID, unless the manual flag from
            // EditCalibrationItemsProfile is set.
            if (data != null && (string.IsNullOrEmpty(IsNew ? null : data.ID) || IsManualInitialTestItem))
            {
                data.InitialCalibrationItems(IsNew, CalibrationItemList);
            }
        }

        /// <summary>
        /// Reuses the current test data's profile object when it is a
        /// SphygmomanometerCalibrationProfile, so its other settings are kept; otherwise it starts
        /// from a new two-cycle profile. Range, set-point count and configuration are overwritten
        /// from the UUT and global settings. The result is whatever
        /// PressureCalibrationProfileViewModel.GetCalibrationProfile returns, cast back to the
        /// sphygmomanometer type.
        /// </summary>
        private SphygmomanometerCalibrationProfile InitializeProfile(SphygmomanometerInfo pInfo)
        {
            SphygmomanometerCalibrationProfile profile = new SphygmomanometerCalibrationProfile();
            profile.Cycles = 2;

            if (CalRecord.TestData != null && CalRecord.TestData.Profile != null && CalRecord.TestData.Profile is SphygmomanometerCalibrationProfile)
            {
                profile = CalRecord.TestData.Profile as SphygmomanometerCalibrationProfile;

            }

            profile.Range = pInfo.Range;
            profile.SetPointNumber = GlobalParam.Instance.Sphygmomanometer.SetPointNumber;
            profile.UUTConfiguration = CalRecord.UUTConfiguration;
            PressureCalibrationProfileViewModel vm = new PressureCalibrationProfileViewModel(profile);
            profile = vm.GetCalibrationProfile() as SphygmomanometerCalibrationProfile;
            return profile;
        }

        /// <summary>
        /// Lets the test data set up its own profile, then makes that profile the record's
        /// configuration profile and derives cycle visibility from its Cycles. The no-pass expander
        /// stays hidden until the next successful calculation shows it again.
        /// </summary>
        protected override void InitilizeProfile(TestDataBase data)
        {
            if (data == null)
                return;
            JJG270_2008_TestData testData = data as JJG270_2008_TestData;
            if (testData != null)
                testData.InitilizeProfile(true);

            CalRecord.TestConfiguration.Profile = testData.Profile;
            if (CalRecord.TestConfiguration.Profile.Cycles == 3)
            {
                IsShowCycle1Data = IsShowCycle2Data = IsShowCycle3Data = true;
            }
            else if (CalRecord.TestConfiguration.Profile.Cycles == 2)
            {
                IsShowCycle3Data = false;
                IsShowCycle1Data = IsShowCycle2Data = true;
            }
            else
            {
                IsShowCycle1Data = true;
                IsShowCycle2Data = IsShowCycle3Data = false;
            }
            IsShowNoPassExpander = false;
        }

        /// <summary>
        /// With true, each data set that exists is replaced through InitializeData. With false, the
        /// objects are kept and their digits, grades and status are refreshed. Data sets that are
        /// null stay null.
        /// </summary>
        private void RedoInitializeTestData(bool initialAllInfo)
        {//针对未保存的记录，进行测试数据重新初始化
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

        /// <summary>
        /// Runs every check even after one fails, so all messages accumulate, each as a localized
        /// field name, a not-empty text and CRLF. The result starts from the base validation, and
        /// any failed check makes it false.
        /// </summary>
        public override bool ValidBaseInfo(ref string errorMessage)
        {
            bool ret = true;
            ret = base.ValidBaseInfo(ref errorMessage);
            PressureGaugeInfo pInfo = CalRecord.UUTInfo as PressureGaugeInfo;
            if (string.IsNullOrEmpty(pInfo.UUTName))
            {
                ret = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_UUTNAME") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            if (pInfo.ServiceCondition == ServiceConditionType.Unknown)
            {
                ret = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_USECONDITION") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }

            if (!pInfo.Accuracy.IsValidAccuracy())
            {
                ret = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }

            // The range fails when either bound is NaN or the lower bound has no unit.
            if (double.IsNaN(pInfo.Range.Down.P) || double.IsNaN(pInfo.Range.Up.P) || pInfo.Range.Down.Unit == null)
            {
                ret = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            // Resolution must be a positive number: NaN, 0 and -0.5 all fail.
            if (double.IsNaN(pInfo.Resolution) || pInfo.Resolution<=0)
            {
                ret = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_RESOLUTION") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            if (pInfo.SensorType == PressureSensorType.Unknow)
            {
                ret = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_PRESSURETYPE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            return ret;
        }

        #region Not usered  
        public override void InitialBindingPressureData(TestDataBase testData)
        {
        }
        #endregion Not usered

        /// <summary>
        /// Ties each coded test item's status to its plain counterpart through a getter. Returns
        /// false and binds nothing when the data is not JJG270_2008_TestData.
        /// UnBindingTestItemStatus releases the same five items.
        /// </summary>
        public override bool BindingTestItemWithCode(TestDataBase testDataBase)
        {
            JJG270_2008_TestData testData = testDataBase as JJG270_2008_TestData;
            if (testData == null)
                return false;

            testData.TestItemOfAppearanceCheckWithCode.TestItemStatusBinding(() => testData.TestItemOfAppearanceCheck);
            testData.TestItemOfIndicatorSmothnessWithCode.TestItemStatusBinding(() => testData.TestItemOfIndicatorSmothness);
            testData.TestItemOfIsPassZeroErrorWithCode.TestItemStatusBinding(() => testData.TestItemOfIsPassZeroError);
            testData.TestItemOfLeakproofnessWithCode.TestItemStatusBinding(() => testData.TestItemOfLeakproofness);
            testData.TestItemOfSensitivityWithCode.TestItemStatusBinding(() => testData.TestItemOfSensitivity);
            
            return true;
        }

        protected override void UnBindingTestItemStatus(TestDataBase testDataBase)
        {
            JJG270_2008_TestData testData = testDataBase as JJG270_2008_TestData;
            if (testData != null)
            {
                testData.TestItemOfAppearanceCheckWithCode.TestItemStatusUnBinding();
                testData.TestItemOfIndicatorSmothnessWithCode.TestItemStatusUnBinding();
                testData.TestItemOfIsPassZeroErrorWithCode.TestItemStatusUnBinding();
                testData.TestItemOfLeakproofnessWithCode.TestItemStatusUnBinding();
                testData.TestItemOfSensitivityWithCode.TestItemStatusUnBinding();                
            }
        }

        /// <summary>
        /// Fills each existing cycle of every set point with a reading equal to the set point, for
        /// both standard and UUT. For example, set point 20 gives RefValue 20 and UUTValue 20 in
        /// each of cycles 1 to 3 that exist.
        /// </summary>
        public override void SetDefaultValue(TestDataBase testData)
        {
            if (testData == null)
                return;

            JJG270_2008_TestData data = testData as JJG270_2008_TestData;

            if (data != null && data.SetPointResult != null)
            {
                foreach (SphygmomanometerSetPointFinalResult result in data.SetPointResult)
                {
                    double refValue;
                    if (result.CycleData1 != null)
                    {
                        result.CycleData1.RefValue = refValue = result.SetPoint;
                        result.CycleData1.UUTValue = refValue;
                    }

                    if (result.CycleData2 != null)
                    {
                        result.CycleData2.RefValue = refValue = result.SetPoint;
                        result.CycleData2.UUTValue = refValue;
                    }

                    if (result.CycleData3 != null)
                    {
                        result.CycleData3.RefValue = refValue = result.SetPoint;
                        result.CycleData3.UUTValue = refValue;
                    }
                }
            }
        }

        #region SetCommands
        /// <summary>
        /// Sensor type and service condition changes only rebuild the item lists. They leave
        /// readings untouched and act on saved records too.
        /// </summary>
        private void PressureSensorTypeSelectionChanged()
        {
            InitialTestItem(CalRecord.AsFoundData);
            InitialTestItem(CalRecord.AsLeftData);
        }

        /// <summary>
        /// Refreshes derived data settings, for unsaved records only, and only when the UUT info is
        /// a SphygmomanometerInfo.
        /// </summary>
        private void ResolutionSelectionChanged()
        {
            SphygmomanometerInfo dialInfo = CalRecord.UUTInfo as SphygmomanometerInfo;
            if (dialInfo == null)
                return;

            RedoInitializeTestData(false);
        }

        private void ServiceConditionSelectionChanged()
        {
            InitialTestItem(CalRecord.AsFoundData);
            InitialTestItem(CalRecord.AsLeftData);
        }

        /// <summary>
        /// A negative lower bound is reset to 0 after a message shown through DispatcherInvoke, so
        /// -5 becomes 0. A range change then rebuilds the unsaved data completely, since the set
        /// points follow the range.
        /// </summary>
        private void RangeTextChanged()
        {
            SphygmomanometerInfo dialInfo = CalRecord.UUTInfo as SphygmomanometerInfo;            

            if (dialInfo.Range.Down.P < 0)
            {
                DispatcherInvoke(() =>
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_RANGEDOWNLESSTHANZERO")));
                });
                dialInfo.Range.Down.P = 0;
            }

            RedoInitializeTestData(true);           
        }

        /// <summary>
        /// Sets resolution and upper bound from fixed pairs by unit and sub-type. kPa gives 0.5,
        /// with 38 for 10080001 or 40 for 10080002. mmHg gives 2, with 285 or 300. Any other unit
        /// or sub-type keeps the current values. The lower bound is not changed, and unsaved data
        /// is refreshed without a full rebuild.
        /// </summary>
        private void RangeUnitSelectionChanged()
        {
            SphygmomanometerInfo dialInfo = CalRecord.UUTInfo as SphygmomanometerInfo;
            IsSphygmomanometerMeter = dialInfo.SubUUTType.UUTTypeID == 10080001;
            dialInfo.Range.Unit = Unit.GetUnit(dialInfo.Range.Down.SUnit);
            if (dialInfo.Range.Unit == PressureUnit.kPa && dialInfo.SubUUTType.UUTTypeID == 10080001)
            {
                dialInfo.Resolution = 0.5;
                dialInfo.Range.Up.P = 38;
            }
            if (dialInfo.Range.Unit == PressureUnit.kPa && dialInfo.SubUUTType.UUTTypeID == 10080002)
            {
                dialInfo.Resolution = 0.5;
                dialInfo.Range.Up.P = 40;
            }
            if (dialInfo.Range.Unit == PressureUnit.mmHg && dialInfo.SubUUTType.UUTTypeID == 10080001)
            {
                dialInfo.Resolution = 2;
                dialInfo.Range.Up.P = 285;
            }
            if (dialInfo.Range.Unit == PressureUnit.mmHg && dialInfo.SubUUTType.UUTTypeID == 10080002)
            {
                dialInfo.Resolution = 2;
                dialInfo.Range.Up.P = 300;
            }
            RedoInitializeTestData(false);
        }

        /// <summary>
        /// Refreshes unsaved data sets without replacing them.
        /// </summary>
        private void AccuracySelectionChanged()
        {
            RedoInitializeTestData(false);
        }

        /// <summary>
        /// Uses the same upper-bound table as RangeUnitSelectionChanged but leaves the resolution
        /// as it is.
        /// </summary>
        private void UUTSubTypeSelectionChanged()
        {
            SphygmomanometerInfo dialInfo = CalRecord.UUTInfo as SphygmomanometerInfo;
            IsSphygmomanometerMeter = dialInfo.SubUUTType.UUTTypeID == 10080001;
            dialInfo.Range.Unit = Unit.GetUnit(dialInfo.Range.Down.SUnit);
            if (dialInfo.Range.Unit == PressureUnit.kPa && dialInfo.SubUUTType.UUTTypeID == 10080001)
            {
                dialInfo.Range.Up.P = 38;
            }
            if (dialInfo.Range.Unit == PressureUnit.kPa && dialInfo.SubUUTType.UUTTypeID == 10080002)
            {
                dialInfo.Range.Up.P = 40;
            }
            if (dialInfo.Range.Unit == PressureUnit.mmHg && dialInfo.SubUUTType.UUTTypeID == 10080001)
            {
                dialInfo.Range.Up.P = 285;

            }
            if (dialInfo.Range.Unit == PressureUnit.mmHg && dialInfo.SubUUTType.UUTTypeID == 10080002)
            {
                dialInfo.Range.Up.P = 300;
            }
            RedoInitializeTestData(false);
        }

        /// <summary>
        /// Edits altitude-correction settings on a clone of the current profile, which is used
        /// without a null check, so the profile must be a PressureCalibrationProfile. On OK, the
        /// six edited values are copied in, the same clone becomes the profile of both data sets,
        /// and Calculate(false) recalculates.
        /// </summary>
        private void NewAltitudeDifferenceCorrection(object obj)
        {
            if (CalRecord.TestData == null)
                return;

            var testData = CalRecord.TestData;

            PressureCalibrationProfile profile = testData.Profile.Clone() as PressureCalibrationProfile;
            AltitudeDifferenceCorrectionViewModel correctionVM = new AltitudeDifferenceCorrectionViewModel(profile.IsEnableAltitudeCorrection, profile.DeltaH,
                profile.GravityAcceleration, profile.MediumDensity, profile.RelativeMolecularMass, profile.IsGasMediume,true);

            bool? result = _uiVisualizer.ShowDialog("Cal2UI_SoftwareBusiness_AltitudeDifferenceCorrectionView", correctionVM);
            if (result.HasValue && result.Value)
            {
                profile.IsEnableAltitudeCorrection = correctionVM.IsEnableAltitudeCorrection;
                profile.DeltaH = correctionVM.DeltaH;
                profile.GravityAcceleration = correctionVM.GravityAcceleration;
                profile.MediumDensity = correctionVM.MediumDensity;
                profile.IsGasMediume = correctionVM.IsGasMediume;
                profile.RelativeMolecularMass = correctionVM.RelativeMolecularMass;

                if (CalRecord.AsLeftData != null)
                {
                    CalRecord.AsLeftData.Profile = profile;
                }

                if (CalRecord.AsFoundData != null)
                {
                    CalRecord.AsFoundData.Profile = profile;
                }

                Calculate(false);
            }
        }
        #endregion SetCommands
    }
}
