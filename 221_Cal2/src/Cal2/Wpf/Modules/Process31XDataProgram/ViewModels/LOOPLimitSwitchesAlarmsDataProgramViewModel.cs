/*
 * Drives the data-entry view for a calibration record of a loop limit-switch and alarm gauge: it
 * creates new records, opens existing ones, rebuilds their test data when inputs change, and runs
 * calculation and accuracy degrading. The constructor fills every selection list first, and later
 * steps depend on that: InitializeUUTBaseInfo, CreateByCalibrationRecord and FormLoad swap the
 * record's values for the matching list instances. InitializeCalibrationRecord and
 * CreateByCalibrationRecord both set the shared CalRecord and rebuild the four manage commands
 * around it. InitializeData, NewTestData and InitialTestItem read CalRecord.UUTInfo and
 * TestConfiguration, so they must run only after CalRecord is set. The selection-change handlers
 * then call RedoInitializeTestData or InitialTestItem to bring the as-found and as-left data back
 * in line with the edited UUT info.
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
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Process;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.DataProgramBase.DataStruct;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Selbera.Domain;

namespace Cal2.Wpf.Modules.Process31XDataProgram.ViewModels
{
    /// <summary>
    /// ViewModel of Pressure data Program View
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2DataProgram_LOOPLimitSwitchesAlarmsVM")]
    public class LOOPLimitSwitchesAlarmsDataProgramViewModel : DataProgramViewModelBase
    {
        #region private property

        /// <summary>
        /// Name of the view this model serves; set once in the constructor and handed to the manage
        /// commands as their view name.
        /// </summary>
        private string _View;

        private string _Title;

        private ManageUUTInfoCommandTM _ManageUUTInfoCommand;

        private ManageStandardCommandTM _ManageStandardCommand;

        private ManageLabInfoCommandTM _ManageLabInfoCommand;

        private ManageTestDataCommandTM _ManageTestDataCommand;

        /// <summary>
        /// Pressure unit names offered for the UUT range, filled once in the constructor.
        /// </summary>
        private string[] _UUTRangeUnit;

        private List<ServiceConditionType> _ServiceConditionList;

        /// <summary>
        /// Accuracy choices in the order of the global accuracy setting; Degrade relies on that
        /// order, because it steps from an entry to the one after it.
        /// </summary>
        private ObservableCollection<PressureAccuracy> _AccuracyList;

        private ObservableCollection<string> _WorkMediumList;

        private List<PressureSensorType> _PressureSensorTypeList;

        /// <summary>
        /// Fixed resolution choices, from 1 down to 0.00001.
        /// </summary>
        private ObservableCollection<double> _ResolutionList;

        private List<SensorLinearType> _SensorLinearTypeList;

        private List<SensorWorkLine> _SensorWorkLineList;

        private List<ElectricSignalUnit> _OutputSignalUnitList;

        private List<ElectricSignalUnit> _PowerSupplyUnitList;

        private bool _IsLinearSensor;

        /// <summary>
        /// Cycle visibility flags; FormLoad and InitilizeProfile set them from the profile's cycle
        /// count.
        /// </summary>
        private bool _IsShowCycle1Data;

        private bool _IsShowCycle2Data;

        private bool _IsShowCycle3Data;

        /// <summary>
        /// Temperature units and RTD signal types are filled once in the constructor, from
        /// RTDSignalType.
        /// </summary>
        private List<Selbera.Domain.Unit> _TemperatureUnitList;

        private List<RTDSignalType> _RTDSensorTypeList;

        #endregion

        #region Public Property

        /// <summary>
        /// The same string is passed to ManageUUTInfoCommandTM, ManageLabInfoCommandTM and
        /// ManageStandardCommandTM when they are built.
        /// </summary>
        public override string View => _View;

        /// <summary>
        /// Gets or sets the Title.
        /// </summary>
        /// <value>
        /// The Title.
        /// </value>
        public string Title
        {
            // Set to the "new record" text by InitializeCalibrationRecord and to the "edit record"
            // text by CreateByCalibrationRecord.
            get => _Title;
            set => SetPropertyValue(ref _Title, value, "Title");
        }

        /// <summary>
        /// Gets a value indicating whether this instance is Jjg standard type.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is Jjg standard type; otherwise, <c>false</c>.
        /// </value>
        public override bool IsJJGStandardType => CalRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG;

        /// <summary>
        /// Gets or sets the manage UUT info command.
        /// </summary>
        /// <value>
        /// The manage UUT info command.
        /// </value>
        public ManageUUTInfoCommandTM ManageUUTInfoCommand
        {
            // Replaced each time a record is created or opened, so the command always wraps the
            // current CalRecord.
            get => _ManageUUTInfoCommand;
            set => SetPropertyValue(ref _ManageUUTInfoCommand, value, "ManageUUTInfoCommand");
        }

        /// <summary>
        /// Gets or sets the manage standard command.
        /// </summary>
        /// <value>
        /// The manage standard command.
        /// </value>
        public ManageStandardCommandTM ManageStandardCommand
        {
            get => _ManageStandardCommand;
            set => SetPropertyValue(ref _ManageStandardCommand, value, "ManageStandardCommand");
        }

        /// <summary>
        /// Gets or sets the manage lab info command.
        /// </summary>
        /// <value>
        /// The manage lab info command.
        /// </value>
        public ManageLabInfoCommandTM ManageLabInfoCommand
        {
            get => _ManageLabInfoCommand;
            set => SetPropertyValue(ref _ManageLabInfoCommand, value, "ManageLabInfoCommand");
        }

        /// <summary>
        /// Gets or sets the manage test data command.
        /// </summary>
        /// <value>
        /// The manage test data command.
        /// </value>
        public ManageTestDataCommandTM ManageTestDataCommand
        {
            get => _ManageTestDataCommand;
            set => SetPropertyValue(ref _ManageTestDataCommand, value, "ManageTestDataCommand");
        }

        /// <summary>
        /// Setting a value goes through SetPropertyValue with the property's own name, like the
        /// other properties here.
        /// </summary>
        public string[] UUTRangeUnit
        {
            get => _UUTRangeUnit;
            set => SetPropertyValue(ref _UUTRangeUnit, value, "UUTRangeUnit");
        }

        /// <summary>
        /// Gets or sets the service condition type list.
        /// </summary>
        /// <value>
        /// The service condition type list.
        /// </value>
        public List<ServiceConditionType> ServiceConditionList
        {
            // Lookups by ID elsewhere in this class pick instances from this list, so the
            // selection refers to a list entry.
            get => _ServiceConditionList;
            set => SetPropertyValue(ref _ServiceConditionList, value, "ServiceConditionList");
        }

        /// <summary>
        /// Gets or sets the accuracy list.
        /// </summary>
        /// <value>
        /// The accuracy list.
        /// </value>
        public ObservableCollection<PressureAccuracy> AccuracyList
        {
            // Built by InitializeAccuracyList; FormLoad matches the UUT accuracy to an entry by
            // FSPercent.
            get => _AccuracyList;
            set => SetPropertyValue(ref _AccuracyList, value, "AccuracyList");
        }

        /// <summary>
        /// Gets or sets the work medium list.
        /// </summary>
        /// <value>
        /// The work medium list.
        /// </value>
        public ObservableCollection<string> WorkMediumList
        {
            get => _WorkMediumList;
            set => SetPropertyValue(ref _WorkMediumList, value, "WorkMediumList");
        }

        /// <summary>
        /// Gets or sets the type of the pressure sensor.
        /// </summary>
        /// <value>
        /// The type of the pressure sensor.
        /// </value>
        public List<PressureSensorType> PressureSensorTypeList
        {
            // FormLoad swaps the UUT sensor type for the entry with the same TypeID.
            get => _PressureSensorTypeList;
            set => SetPropertyValue(ref _PressureSensorTypeList, value, "PressureSensorTypeList");
        }

        public ObservableCollection<double> ResolutionList
        {
            get => _ResolutionList;
            set => SetPropertyValue(ref _ResolutionList, value, "ResolutionList");
        }

        /// <summary>
        /// Gets or sets the sensor liner type list.
        /// </summary>
        /// <value>
        /// The sensor liner type list.
        /// </value>
        public List<SensorLinearType> SensorLinearTypeList
        {
            get => _SensorLinearTypeList;
            set => SetPropertyValue(ref _SensorLinearTypeList, value, "SensorLinearTypeList");
        }

        /// <summary>
        /// Gets or sets the sensor work line list.
        /// </summary>
        /// <value>
        /// The sensor work line list.
        /// </value>
        public List<SensorWorkLine> SensorWorkLineList
        {
            get => _SensorWorkLineList;
            set => SetPropertyValue(ref _SensorWorkLineList, value, "SensorWorkLineList");
        }

        /// <summary>
        /// Gets or sets the output signal unit list.
        /// </summary>
        /// <value>
        /// The output signal unit list.
        /// </value>
        public List<ElectricSignalUnit> OutputSignalUnitList
        {
            // FormLoad replaces the UUT output unit name with the name of the matching entry; that
            // lookup needs a match.
            get => _OutputSignalUnitList;
            set => SetPropertyValue(ref _OutputSignalUnitList, value, "OutputSignalUnitList");
        }

        /// <summary>
        /// Gets or sets the power supply unit list.
        /// </summary>
        /// <value>
        /// The power supply unit list.
        /// </value>
        public List<ElectricSignalUnit> PowerSupplyUnitList
        {
            // FormLoad uses the first entry's name when the UUT power supply unit is empty.
            get => _PowerSupplyUnitList;
            set => SetPropertyValue(ref _PowerSupplyUnitList, value, "PowerSupplyUnitList");
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is linear sensor.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is linear sensor; otherwise, <c>false</c>.
        /// </value>
        public bool IsLinearSensor
        {
            get => _IsLinearSensor;
            set => SetPropertyValue(ref _IsLinearSensor, value, "IsLinearSensor");
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is show cycle1 data.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is show cycle1 data; otherwise, <c>false</c>.
        /// </value>
        public bool IsShowCycle1Data
        {
            // With 3 cycles all three flags are true; with 2 only the first two are; any other
            // count, 1 or 0 included, shows cycle 1 only.
            get => _IsShowCycle1Data;
            set => SetPropertyValue(ref _IsShowCycle1Data, value, "IsShowCycle1Data");
        }

        public bool IsShowCycle2Data
        {
            get => _IsShowCycle2Data;
            set => SetPropertyValue(ref _IsShowCycle2Data, value, "IsShowCycle2Data");
        }

        public bool IsShowCycle3Data
        {
            get => _IsShowCycle3Data;
            set => SetPropertyValue(ref _IsShowCycle3Data, value, "IsShowCycle3Data");
        }

        #endregion

        #region Command

        /// <summary>
        /// Gets the activate command.
        /// </summary>
        /// <value>
        /// The activate command.
        /// </value>
        public IDelegateCommand ActivateCommand { get; private set; }

        /// <summary>
        /// Rebuilds the calibration items of both data sets; the items are filtered by service
        /// condition, not by sensor type.
        /// </summary>
        public IDelegateCommand PressureSensorTypeSelectionChangedCommand { get; private set; }

        /// <summary>
        /// Refreshes the existing data without a full rebuild, so the decimal digits follow the new
        /// resolution.
        /// </summary>
        public IDelegateCommand ResolutionSelectionChangedCommand { get; private set; }

        public IDelegateCommand ServiceConditionSelectionChangedCommand { get; private set; }

        /// <summary>
        /// Does a full rebuild only while the record is new.
        /// </summary>
        public IDelegateCommand RangeTextChangedCommand { get; private set; }

        public IDelegateCommand RangeUnitSelectionChangedCommand { get; private set; }

        public IDelegateCommand AccuracySelectionChangedCommand { get; private set; }

        public IDelegateCommand SensorLinearTypeSelectionChangedCommand { get; private set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Fills all selection lists and creates the commands; the lists must exist before a record
        /// is created or opened, because those steps look values up in them.
        /// </summary>
        public LOOPLimitSwitchesAlarmsDataProgramViewModel()
        {
            // The field carries an Import attribute, so a composition container can fill it after
            // construction; the manage commands are created later and read its value at that
            // point.
            _uiVisualizer = null;

            _View = "Cal2UI_PressureDataProgram_LOOPLimitSwitchesAlarms_DataProgramView";

            //create commands
            ActivateCommand = new DelegateCommand(FormLoad);
            // Each command runs one private handler below that refreshes test data after a
            // selection or text change.
            PressureSensorTypeSelectionChangedCommand = new DelegateCommand(PressureSensorTypeSelectionChanged);
            ResolutionSelectionChangedCommand = new DelegateCommand(ResolutionSelectionChanged);
            ServiceConditionSelectionChangedCommand = new DelegateCommand(ServiceConditionSelectionChanged);
            RangeTextChangedCommand = new DelegateCommand(RangeTextChanged);
            RangeUnitSelectionChangedCommand = new DelegateCommand(RangeUnitSelectionChanged);
            AccuracySelectionChangedCommand = new DelegateCommand(AccuracySelectionChanged);

            //get list data
            UUTRangeUnit = PressureUnit.GetPressureUnitValues();
            ServiceConditionList = ServiceConditionType.GetServiceConditionType();
            WorkMediumList = WorkMediumHelper.GetDefaultData();
            PressureSensorTypeList = PressureSensorType.GetAllSensorTypes();
            // Reads the global pressure-sensor accuracy percentages, so the global settings must
            // be loaded before construction.
            InitializeAccuracyList();
            SensorLinearTypeList = SensorLinearType.GetItems();
            SensorWorkLineList = SensorWorkLine.GetItems();
            OutputSignalUnitList = ElectricSignalUnit.GetPressureSensorUnits();
            PowerSupplyUnitList = ElectricSignalUnit.GetProUnits();
            ServiceConditionList = ServiceConditionType.GetServiceConditionType();
            // Six choices, each one tenth of the one before.
            ResolutionList = new ObservableCollection<double>
                {
                    1,0.1,0.01,0.001,0.0001,0.00001
                };

            RTDSensorTypeList = RTDSignalType.GetRTDSignals();
            TemperatureUnitList = RTDSignalType.GetTemperatureList();
        }
        #endregion

        #region Method

        /// <summary>
        /// Injected UI service, passed to the three manage commands that open dialogs for UUT, lab
        /// and standard info.
        /// </summary>
        [Import] private IUIVisualizer _uiVisualizer;

        /// <summary>
        /// Builds a new record: it seeds UUT info, profile and device list from the last record of
        /// the same UUT type when one exists, then fills calibration info and test configuration,
        /// creates blank test data and sets the commands and the title.
        /// </summary>
        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            var uutTConfiguration = record.UUTConfiguration;
            var calibrationInfo = new CalibrationInfo
            {
                CalibrationDeviceList = new ObservableCollection<LabDevice>()
            };

            var testprogramConfiguration = new TestProgramConfiguration();
            UUTBaseInfo uutBaseInfo = new LOOPLimitSwitchesAlarmsGaugeInfo();
            CalibrationProfileBase calibrationProfileBase = new CalibrationProfileBase();
            // Tells InitializeUUTBaseInfo whether the UUT info came from a previous record.
            bool IsExistLast = false;
            CalibrationRecord lastCalibrationRecord = null;
            try
            {
                // If loading the previous record fails, the error is handed to ExceptionHelper and
                // the record starts from fresh defaults, because lastCalibrationRecord stays null.
                lastCalibrationRecord = CalibrationDataDAO.GetLastCalibrationDataByUUTTypeID(uutTConfiguration.UUTTypeID, uutTConfiguration.ID);
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex, false);
            }

            // Reuses the previous UUT info, profile and device list, but sets the verifier to the
            // logged-in user and the profile date to now.
            if (lastCalibrationRecord != null)
            {
                uutBaseInfo = lastCalibrationRecord.UUTInfo;
                // Resolves the UUT type again by its ID so the info holds the helper's instance
                // rather than the stored one.
                uutBaseInfo.UUTType = UUTTypeHelper.GetUUTType(lastCalibrationRecord.UUTInfo.UUTType.UUTTypeID);
                calibrationProfileBase = lastCalibrationRecord.TestData.Profile;
                calibrationProfileBase.Verifier = GlobalParam.Instance.LoginUser.FullName;
                calibrationProfileBase.CalibrationDate = DateTime.Now;
                calibrationInfo.CalibrationDeviceList = lastCalibrationRecord.CalibrationInfo.CalibrationDeviceList;
                IsExistLast = true;
            }

            uutBaseInfo = InitializeUUTBaseInfo(uutBaseInfo, uutTConfiguration, IsExistLast);

            // When the previous profile is not a loop limit-switch profile, the cast yields null
            // and InitializeTestProgramConfiguration uses a fresh base profile.
            testprogramConfiguration = InitializeTestProgramConfiguration(testprogramConfiguration, record,
                uutTConfiguration, uutBaseInfo, calibrationProfileBase as LOOPLimitSwitchesAlarmsCalibrationProfile);

            calibrationInfo = InitializeCalibrationInfo(calibrationInfo, uutTConfiguration, uutBaseInfo);

            // CalRecord must be set before InitializeData runs, because that method reads
            // CalRecord.UUTInfo and CalRecord.TestConfiguration.
            CalRecord = record;
            CalRecord.JJGCalibrationMode = true;
            record.CalibrationInfo = new CalibrationInfo();
            record.CalibrationInfo = calibrationInfo;
            CalRecord.TestConfiguration = new TestProgramConfiguration();
            CalRecord.TestConfiguration = testprogramConfiguration;
            CalRecord.UUTInfo = new UUTBaseInfo();
            CalRecord.UUTInfo = uutBaseInfo;
            // The commands are built only after CalRecord holds the new UUT info and
            // configuration, so they wrap the finished record.
            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, CalRecord, View);
            ManageTestDataCommand = new ManageTestDataCommandTM(this);

            //create new blank as found result
            CalRecord.AsFoundData = (new Process_LOOP_LimitSwitchesAlarms_TestData(CalRecord.UUTInfo,
                CalRecord.TestConfiguration.Profile, new AccuracyGradesSetting()));
            // With initialAllInfo true, InitializeData rebuilds the profile and replaces this
            // object with a new one; only its DataType is carried over.
            CalRecord.AsFoundData = InitializeData(CalRecord.AsFoundData, true);

            CalRecord.AsLeftData = (new Process_LOOP_LimitSwitchesAlarms_TestData(CalRecord.UUTInfo,
                CalRecord.TestConfiguration.Profile, new AccuracyGradesSetting()));
            CalRecord.AsLeftData = InitializeData(CalRecord.AsLeftData, true);

            // Both data sets are marked as combined as-found and as-left data before the as-left
            // set is dropped.
            CalRecord.AsFoundData.DataType = CalRecord.AsLeftData.DataType = TestDataType.AsFoundAndAsLeft;

            (CalRecord.AsFoundData as Process_LOOP_LimitSwitchesAlarms_TestData).IsAllValueCalculatedValid = (CalRecord.AsFoundData as Process_LOOP_LimitSwitchesAlarms_TestData).IsAllValueCalculatedValid = false;
            // From here on a new record carries only as-found data, so FormLoad reports that no
            // as-left data exists.
            CalRecord.AsLeftData = null;
            if (IsExistLast)
            {

                // For a record seeded from a previous one, the test data profile is aligned with
                // the configuration profile that InitializeData has just rebuilt.
                if (CalRecord.TestData != null)
                    CalRecord.TestData.Profile = CalRecord.TestConfiguration.Profile;
            }

            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PRO_NEWLOOPLIMITSWITCHESALARMSCALRECORD");
        }

        /// <summary>
        /// Fills calibration info for a new record: industry norms from the configuration, record
        /// number, calibration interval and due date, environment, certificate wording, verifier
        /// and lab; audit and upload fields are cleared.
        /// </summary>
        private CalibrationInfo InitializeCalibrationInfo(CalibrationInfo x, UUTConfiguration uutTConfiguration, UUTBaseInfo uutBaseInfo)
        {
            var calibrationInfo = new CalibrationInfo();
            if (x != null)
            {
                calibrationInfo = x;
            }

            // The norm list is always replaced; when the configuration has no norms it stays
            // empty.
            calibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
            if (uutTConfiguration.IndustryNorms != null)
            {
                for (int i = 0; i < uutTConfiguration.IndustryNorms.Count; i++)
                {
                    // Each configured norm is wrapped as a SerializableIndustryNorm and added in
                    // its original order.
                    var industryNorm = uutTConfiguration.IndustryNorms.ToList()[i];
                    var serializableIndustryNorm = new SerializableIndustryNorm(industryNorm);
                    calibrationInfo.IndustryNormList.Add(serializableIndustryNorm);
                }
            }

            // The first norm supplies the code and name; with no norms both keep the values they
            // already had.
            if (calibrationInfo.IndustryNormList != null && calibrationInfo.IndustryNormList.Count > 0)
            {
                calibrationInfo.IndustryNormCode = calibrationInfo.IndustryNormList[0].Code;
                calibrationInfo.IndustryNormName = calibrationInfo.IndustryNormList[0].Name;
            }

            // The due date below reads the interval values, so InitializeCalibrationInterval must
            // run first.
            SetRecordNo(calibrationInfo, uutBaseInfo);
            calibrationInfo.CertificateNo = "";
            InitializeCalibrationInterval(calibrationInfo, uutBaseInfo);
               

            calibrationInfo.CalibrationDate = DateTime.Now;
            calibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
            // The due date is computed from today's calibration date, the interval value and the
            // interval date type.
            calibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(calibrationInfo.CalibrationDate, calibrationInfo.CalIntervalValue.Value, calibrationInfo.CalIntervalDateTypeObject);
            calibrationInfo.VerificationDate = null;
            calibrationInfo.ReceivedDate = uutBaseInfo.ReceivedDate;

            // GlobalDAO.GetEnvironmentInfo receives this calibration info and fills it in
            // directly.
            GlobalDAO.GetEnvironmentInfo(calibrationInfo);
            calibrationInfo.WordsOfCertificate = GlobalParam.Instance.PressureSensor.WordsOfCertificate;

            // The logged-in user becomes verifier; the auditor, audit status and upload fields
            // start empty.
            calibrationInfo.Verifier = GlobalParam.Instance.LoginUser.FullName;
            calibrationInfo.Auditor = null;
            calibrationInfo.AuditStatus = null;
            calibrationInfo.UploadStatus = null;
            calibrationInfo.UploadDate = null;

            // The default lab is looked up by the logged-in user's ID.
            calibrationInfo.LabInfo = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);
            // New records are calibrations; CreateByCalibrationRecord instead maps an unknown
            // business type to verification.
            calibrationInfo.BusinessType = BusinessType.Calibration;

            return calibrationInfo;
        }

        /// <summary>
        /// Fills a test program configuration for this single record: the record's profile, when
        /// given, or a fresh base profile; a one-entry record list and UUT list; and the
        /// data-center call entry.
        /// </summary>
        private TestProgramConfiguration InitializeTestProgramConfiguration(TestProgramConfiguration x,
            CalibrationRecord calibrationRecord, UUTConfiguration uutConfiguration, UUTBaseInfo uutBaseInfo, CalibrationProfileBase profile)
        {
            var testProgramConfiguration = new TestProgramConfiguration();
            if (x != null)
            {
                testProgramConfiguration = x;
            }

            testProgramConfiguration.Profile = new CalibrationProfileBase();
            if (profile != null)
            {
                testProgramConfiguration.Profile = profile;
            }

            testProgramConfiguration.CalibrationRecords = new ObservableCollection<CalibrationRecord>() { calibrationRecord };
            testProgramConfiguration.Configuration = uutConfiguration;
            // The UUT type is replaced only when the configuration has a current type; otherwise
            // the existing value stays.
            if (uutConfiguration.CurrentUUTType != null)
            {
                testProgramConfiguration.UUTType = uutConfiguration.CurrentUUTType;
            }

            testProgramConfiguration.CallEntry = TestProgramConfiguration.TestProgramCallEntry.DataCenter;
            testProgramConfiguration.UUTObjects = new ObservableCollection<UUTBaseInfo>() { uutBaseInfo };
            return testProgramConfiguration;
        }

        /// <summary>
        /// Returns the UUT info for a new record: without a previous record, the passed info is
        /// ignored and a blank gauge info is built from defaults.
        /// </summary>
        private UUTBaseInfo InitializeUUTBaseInfo(UUTBaseInfo x, UUTConfiguration uutConfiguration, bool IsExistLast)
        {
            var uutBaseInfo = new UUTBaseInfo();
            if (x != null)
            {
                uutBaseInfo = x;
            }

            if (!IsExistLast)
            {
                uutBaseInfo = new LOOPLimitSwitchesAlarmsGaugeInfo();
                var gaugeInfo = uutBaseInfo as LOOPLimitSwitchesAlarmsGaugeInfo;
                uutBaseInfo.UUTType = uutConfiguration.CurrentUUTType;
                uutBaseInfo.SubUUTType = UUTTypeHelper.GetUUTSubType(10060010);
                uutBaseInfo.UUTName = string.Empty;
                uutBaseInfo.FactoryNo = string.Empty;
                var pressureGaugeInfo = uutBaseInfo as LOOPLimitSwitchesAlarmsGaugeInfo;
                if (ServiceConditionList != null && ServiceConditionList.Count > 0)
                {
                    // Picks the list entry whose ID matches the global default; FirstOrDefault
                    // gives null when none matches.
                    pressureGaugeInfo.ServiceCondition = ServiceConditionList.Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault();
                }

                if (WorkMediumList != null && WorkMediumList.Count > 0)
                {
                    // A new gauge starts with the first work medium of the default list.
                    pressureGaugeInfo.WorkMeidum = WorkMediumList[0];
                }
            }

            // Reused info without a sub type gets a fixed default; otherwise the sub type is
            // resolved again by its own ID.
            if (uutBaseInfo.SubUUTType == null)
                uutBaseInfo.SubUUTType = UUTTypeHelper.GetUUTSubType(30002010);
            else
                uutBaseInfo.SubUUTType = UUTTypeHelper.GetUUTSubType(uutBaseInfo.SubUUTType.UUTTypeID);

            // The info must be a loop limit-switch gauge info here; new or reused, its service
            // condition always ends as the global default instance.
            var tempPressureGaugeInfo = uutBaseInfo as LOOPLimitSwitchesAlarmsGaugeInfo;
            tempPressureGaugeInfo.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
            return uutBaseInfo;
        }

        /// <summary>
        /// Create data from record.
        /// </summary>
        /// <param name="record">The record.</param>
        public override void CreateByCalibrationRecord(CalibrationRecord record)
        {
            // Marks the record as existing, so RangeTextChanged no longer rebuilds the test data.
            IsNew = false;
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PRO_EDITLOOPLIMITSWITCHESALARMSCALRECORD");
            CalRecord = record;
            // Records saved without a test configuration get a minimal one that points back at
            // this record and its UUT configuration.
            if (CalRecord.TestConfiguration == null)
            {
                CalRecord.TestConfiguration = new TestProgramConfiguration();
                CalRecord.TestConfiguration.CalibrationRecords = new ObservableCollection<CalibrationRecord>() { CalRecord };
                CalRecord.TestConfiguration.Configuration = CalRecord.UUTConfiguration;
                CalRecord.TestConfiguration.UUTType = CalRecord.UUTConfiguration.CurrentUUTType;
                CalRecord.TestConfiguration.Profile = new CalibrationProfileBase();
            }

            var businessType = CalRecord.CalibrationInfo.BusinessType;
            // An unknown business type is treated as verification.
            if (CalRecord.CalibrationInfo.BusinessType == BusinessType.Unknow)
                CalRecord.CalibrationInfo.BusinessType = BusinessType.Verification;

            if (CalRecord.CalibrationInfo.IndustryNormList != null && CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                CalRecord.CalibrationInfo.IndustryNormCode = CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                CalRecord.CalibrationInfo.IndustryNormName = CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }

            var pressureGaugeInfo = CalRecord.UUTInfo as LOOPLimitSwitchesAlarmsGaugeInfo;
            // Swaps the stored service condition for the list entry with the same ID so the
            // instance matches the list items; the UUT info must be a loop limit-switch gauge with
            // a service condition set.
            for (int i = 0; i < ServiceConditionList.Count; i++)
            {
                if (pressureGaugeInfo.ServiceCondition.ID == ServiceConditionList[i].ID)
                {
                    pressureGaugeInfo.ServiceCondition = ServiceConditionList[i];
                    break;
                }
            }

            var serviceCondition = pressureGaugeInfo.ServiceCondition;
            // An unknown condition falls back to the list entry matching the global default ID.
            if (pressureGaugeInfo.ServiceCondition == ServiceConditionType.Unknown && ServiceConditionList != null)
                pressureGaugeInfo.ServiceCondition = ServiceConditionList.Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault();

            // An empty work medium takes the first default medium.
            if (string.IsNullOrEmpty(pressureGaugeInfo.WorkMeidum))
                pressureGaugeInfo.WorkMeidum = WorkMediumList[0];


            // Existing data sets are pointed at the record's UUT info and mark the record as
            // calculated.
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

            // The commands are recreated around the record just loaded.
            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, CalRecord, View);
            ManageTestDataCommand = new ManageTestDataCommandTM(this);
        }

        /// <summary>
        /// View Form Load
        /// </summary>
        public override void FormLoad()
        {
            //Set AS LEFT data and data record had valued flag
            var ins = this.CalRecord.UUTInfo as PressureSensorInfo;
            // The global accuracy grades are copied onto each existing data set, and the has-value
            // flags tell the view which data sets exist.
            if (CalRecord.AsFoundData != null)
            {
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

            // Runs only when the UUT info is a PressureSensorInfo; each value is swapped for the
            // list instance with the same ID, percent, type ID or name.
            if (ins != null)
            {
                ins.ServiceCondition = ServiceConditionList.Where(t => t.ID == ins.ServiceCondition.ID).FirstOrDefault();
                ins.Accuracy = AccuracyList.Where(t => t.FSPercent == ins.Accuracy.FSPercent).FirstOrDefault();
                ins.SensorType = PressureSensorTypeList.Where(t => t.TypeID == ins.SensorType.TypeID).FirstOrDefault();

                if (string.IsNullOrEmpty(ins.PowerSupplyUnit))
                    ins.PowerSupplyUnit = PowerSupplyUnitList.FirstOrDefault().Name;

                // The output unit name must match an entry in the list; FirstOrDefault yields null
                // when it does not, and reading Name from null throws.
                ins.OutputSignalUnit = OutputSignalUnitList.Where(t => t.Name == ins.OutputSignalUnit).FirstOrDefault().Name;
            }

            // The base load runs before the calibration items are rebuilt for both data sets.
            base.FormLoad();

            InitialTestItem(CalRecord.AsFoundData);
            InitialTestItem(CalRecord.AsLeftData);

            // Uses the test data profile's cycle count: 3 shows all cycles, 2 shows the first two,
            // any other value shows only cycle 1.
            if (CalRecord.TestData.Profile.Cycles == 3)
                IsShowCycle1Data = IsShowCycle2Data = IsShowCycle3Data = true;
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
        /// After a successful base calculation, shows the degrade option when the as-left data, or
        /// the as-found data if there is no as-left set, fails its pass check.
        /// </summary>
        public override bool Calculate(bool isShowMessage)
        {
            bool isSucceed = base.Calculate(isShowMessage);

            if (isSucceed)
            {
                Process_LOOP_LimitSwitchesAlarms_TestData testData;
                if (CalRecord.AsLeftData != null)
                {
                    testData = CalRecord.AsLeftData as Process_LOOP_LimitSwitchesAlarms_TestData;
                }
                else
                {
                    testData = CalRecord.AsFoundData as Process_LOOP_LimitSwitchesAlarms_TestData;
                }
                IsShowDegrade = !testData.GetIsDataCalcPass();
            }

            return isSucceed;
        }

        /// <summary>
        /// Keeps the original accuracy, then moves to coarser entries of AccuracyList one step per
        /// pass, recalculating each time, until the data passes or the list ends.
        /// </summary>
        public override void Degrade()
        {
            var ins = CalRecord.UUTInfo as PressureSensorInfo;

            ins.OriginalAccuracy = ins.Accuracy;

            // Stopping at Count - 1 keeps index i + 1 in range. Example: four entries with the
            // current accuracy at index 1. At i = 0 there is no match and the result stays the
            // same; at i = 1 it moves to index 2; at i = 2 it matches again and moves to index 3.
            for (int i = 0; i < AccuracyList.Count - 1; i++)
            {
                if (ins.Accuracy == AccuracyList[i])
                {
                    ins.Accuracy = AccuracyList[i + 1];
                }

                Calculate(false);

                // On the first passing result the user is asked whether to keep it; Yes keeps the
                // degraded accuracy, No restores the original.
                if (!IsShowDegrade)
                {
                    IsShowCancelDegrade = true;
                    if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), String.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADESUCCESS"), ins.Accuracy)) == System.Windows.MessageBoxResult.Yes)
                        IsShowDegrade = false;
                    else
                    {
                        IsShowCancelDegrade = false;
                        CancelDegradeNotSave();
                    }
                    return;
                }
            }

            // Reached only when no accuracy in the list makes the data pass; the original accuracy
            // is restored.
            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADEFAILED"));
            CancelDegradeNotSave();
        }

        public override void CancelDegrade()
        {
            CancelDegradeNotSave();
            base.CancelDegrade();
        }

        /// <summary>
        /// Restores the accuracy saved by Degrade, clears the saved copy and recalculates; it
        /// expects Degrade to have saved an original accuracy first.
        /// </summary>
        private void CancelDegradeNotSave()
        {
            var ins = CalRecord.UUTInfo as PressureSensorInfo;
            ins.Accuracy = ins.OriginalAccuracy;
            ins.OriginalAccuracy = null;
            IsShowCancelDegrade = false;
            Calculate(false);
        }

        public override void NewCalibration()
        {
            base.NewCalibration();
        }

        /// <summary>
        /// Lets the user edit a copy of the current profile through UUTCalProfileHelper, using the
        /// UUT's input range, then assigns the result to both data sets and reinitializes them.
        /// </summary>
        public override void NewCalibrationProfile()
        {
            if (CalRecord.TestData == null)
                return;
            // The clone is cast to the loop limit-switch profile type; a profile of any other type
            // gives null here.
            CalibrationProfileBase profile = CalRecord.TestData.Profile.Clone() as LOOPLimitSwitchesAlarmsCalibrationProfile;
            if (CalRecord.UUTInfo == null)
                return;
            var uut = CalRecord.UUTInfo.ConvertToUUT();
            uut.InputSignalLRV = (CalRecord.UUTInfo as LOOPLimitSwitchesAlarmsGaugeInfo).InputDownValue;
            uut.InputSignalURV = (CalRecord.UUTInfo as LOOPLimitSwitchesAlarmsGaugeInfo).InputUpValue;
            uut.InputSignalUnit = (CalRecord.UUTInfo as LOOPLimitSwitchesAlarmsGaugeInfo).InputUnitStr;
            var isCheckCount = true;
            // For records already judged pass or fail, the helper is told not to check the count.
            if (CalRecord.CalibrationInfo != null && CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.Pass|| CalRecord.CalibrationInfo.CalibrationResult==CalibrationRecordTestItemStatus.UnPass)
                isCheckCount = false;
            UUTCalProfileHelper helper = new UUTCalProfileHelper(uut, profile, true, isCheckCount, MyViewWindow
                    , "");
            // If the profile dialog is not confirmed, nothing changes.
            if (!helper.IsOK)
                return;
            profile = helper.Profile;
            // The record is marked as not calculated, because the new profile invalidates earlier
            // results.
            CalRecord.CalibrationInfo.IsCalculation = false;
            if (CalRecord.AsLeftData != null)
            {
                this.CalRecord.AsLeftData.Profile = profile;
                InitilizeProfile(CalRecord.AsLeftData);
            }
            if (CalRecord.AsFoundData != null)
            {
                this.CalRecord.AsFoundData.Profile = profile;
                InitilizeProfile(CalRecord.AsFoundData);
            }

        }

        /// <summary>
        /// Creates one verification-level accuracy for each global percentage, keeping their order.
        /// </summary>
        private void InitializeAccuracyList()
        {
            AccuracyList = new ObservableCollection<PressureAccuracy>();
            var percentList = GlobalParam.Instance.PressureSensor.Accuracy.AccuracyList.ToArray();
            for (int i = 0; i < percentList.Length; i++)
            {
                PressureAccuracy accuracy = new PressureAccuracy();
                accuracy.FSPercent = percentList[i];
                accuracy.Type = AccuracyType.VerificationLevel;
                AccuracyList.Add(accuracy);
            }
        }

        /// <summary>
        /// Initializes the data.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="initialAllInfo">if set to <c>true</c> Initializes all info.</param>
        /// <returns></returns>
        public override TestDataBase InitializeData(TestDataBase data, bool initialAllInfo)
        {
            // When initialAllInfo is false, only the digits, grades and result status are
            // refreshed on the existing object. When true, the data is rebuilt from scratch and
            // keeps only its DataType. Null data is returned as null, even though the profile is
            // still rebuilt.
            var ins = CalRecord.UUTInfo as LOOPLimitSwitchesAlarmsGaugeInfo;
            // A full rebuild rebuilds the configuration profile from the UUT input range before the
            // data is touched.
            if (initialAllInfo)
                CalRecord.TestConfiguration.Profile = InitializeProfile(ins);
            if (data != null)
            {
                var dataType = data.DataType;
                if (initialAllInfo)
                {
                    data = new Process_LOOP_LimitSwitchesAlarms_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, GlobalParam.Instance.PressureSensor.Accuracy);

                }
                data.DataType = dataType;
                // Reference values get one more decimal digit than the UUT; if the resolution
                // gives 2 digits, the reference gets 3.
                data.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(ins.Resolution);
                data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;
                data.AccuracyGrades = GlobalParam.Instance.PressureSensor.Accuracy;
                // Each refresh resets the result to in-calibration until the data is calculated
                // again.
                data.TestResult = CalibrationRecordTestItemStatus.InCalibration;
                if (initialAllInfo)
                {
                    // Only a full rebuild redoes the profile and calibration items.
                    InitilizeProfile(data);
                    InitialTestItem(data);
                }
            }
            return data;
        }
        /// <summary>
        /// News the test data.
        /// </summary>
        /// <param name="dataType">Type of the data.</param>
        /// <returns></returns>
        public override TestDataBase NewTestData(TestDataType dataType)
        {
            // Always rebuilds the profile from the UUT input range and creates fresh data of the
            // given type, with its profile and calibration items set.
            var ins = CalRecord.UUTInfo as LOOPLimitSwitchesAlarmsGaugeInfo;
            CalRecord.TestConfiguration.Profile = InitializeProfile(ins);
            TestDataBase data = new Process_LOOP_LimitSwitchesAlarms_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, GlobalParam.Instance.PressureSensor.Accuracy);
            data.DataType = dataType;
            // The UUT digits are not set here, so the reference digits are one more than whatever
            // the constructor set.
            data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;
            data.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            data.Profile = CalRecord.TestConfiguration.Profile;
            InitilizeProfile(data);
            InitialTestItem(data);
            return data;
        }

        /// <summary>
        /// Gives a data set the configured calibration items that match the UUT's current service
        /// condition; a record with no item configuration gets an empty one and an empty item list.
        /// </summary>
        private void InitialTestItem(TestDataBase testdata)
        {
            if (testdata == null)
                return;

            var dialInfo = CalRecord.UUTInfo as LOOPLimitSwitchesAlarmsGaugeInfo;
            var testItemList = new ObservableCollection<CalibrationItem>();

            if (CalRecord.CalibrationInfo.CalibrationItemConfig == null)

                CalRecord.CalibrationInfo.CalibrationItemConfig =
                                            new ObservableCollection<CalibrationItem>(testItemList);

            else
                testItemList =
                    new ObservableCollection<CalibrationItem>(
                        CalRecord.CalibrationInfo.CalibrationItemConfig.Where(
                            t => t.ServiceCondition == dialInfo.ServiceCondition).ToList());

            // Data of any other type is left without items.
            var data = testdata as Process_LOOP_LimitSwitchesAlarms_TestData;
            if (data != null)
            {
                data.InitialCalibrationItems(testItemList);
            }

        }

        /// <summary>
        /// Reuses the test data's profile when it is a loop limit-switch profile and changes that
        /// same object; otherwise it starts a new one.
        /// </summary>
        private LOOPLimitSwitchesAlarmsCalibrationProfile InitializeProfile(LOOPLimitSwitchesAlarmsGaugeInfo pInfo)
        {
            var profile = new LOOPLimitSwitchesAlarmsCalibrationProfile();
            if (CalRecord.TestData != null && CalRecord.TestData.Profile != null && CalRecord.TestData.Profile is LOOPLimitSwitchesAlarmsCalibrationProfile)
            {
                profile = CalRecord.TestData.Profile as LOOPLimitSwitchesAlarmsCalibrationProfile;
            }
            // The range always spans the UUT input down and up values with the unit string "pa".
            profile.Range = new PressureRange(pInfo.InputDownValue, pInfo.InputUpValue,
                "pa");
            // One cycle, one set point and symmetric division; the points are then divided
            // automatically from the UUT configuration.
            profile.Cycles = 1;
            profile.SetPointNumber = 1;           
            profile.DivisionMethod = Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.Symmetric;
            profile.Points = profile.AutoDivideSetPoints(CalRecord.UUTConfiguration);
            return profile;
        }

        /// <summary>
        /// Lets the test data set up its own profile, makes that profile the configuration profile,
        /// and sets the cycle flags from its cycle count.
        /// </summary>
        protected override void InitilizeProfile(TestDataBase data)
        {
            if (data == null)
                return;
            var testData = data as Process_LOOP_LimitSwitchesAlarms_TestData;
            if (testData != null)
            {
                testData.InitilizeProfile(true);
            }
            CalRecord.TestConfiguration.Profile = testData.Profile;
            if (CalRecord.TestConfiguration.Profile.Cycles == 3)
                IsShowCycle1Data = IsShowCycle2Data = IsShowCycle3Data = true;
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
        }

        /// <summary>
        /// Applies InitializeData to each data set that exists, with or without a full rebuild.
        /// </summary>
        private void RedoInitializeTestData(bool initialAllInfo)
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

        /// <summary>
        /// Runs the base checks first, then adds UUT checks; each failing check clears the result
        /// and appends one message line ending in "\r\n".
        /// </summary>
        public override bool ValidBaseInfo(ref string errorMessage)
        {
            var isValid = true;

            isValid = base.ValidBaseInfo(ref errorMessage);
            var ins = CalRecord.UUTInfo as LOOPLimitSwitchesAlarmsGaugeInfo;
            if (string.IsNullOrEmpty(ins.UUTName))
            {
                isValid = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_UUTNAME") +
                                LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }

            // The unknown service condition counts as not selected.
            var serviceConditon = ins.ServiceCondition;
            if (ins.ServiceCondition == ServiceConditionType.Unknown)
            {
                isValid = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_USECONDITION") +
                                LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }

            // The range fails when either bound is NaN or the unit is missing. It also fails when
            // at least one bound is positive and down is not below up: 5 to 5 fails, 0 to 0
            // passes, and -10 to -20 passes because neither bound is positive.
            if (double.IsNaN(ins.InputDownValue) || double.IsNaN(ins.InputUpValue) || ins.InputUnitStr == null
                    || (ins.InputDownValue > 0 || ins.InputUpValue > 0) && ins.InputDownValue >= ins.InputUpValue)
            {
                isValid = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE") +
                                LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTYORWRONGFORMAT") + "\r\n";
            }

            // The resolution must be a number greater than zero.
            if (double.IsNaN(ins.Resolution) || ins.Resolution <= 0)
            {
                isValid = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_RESOLUTION") +
                                LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            return isValid;
        }

        /// <summary>
        /// Overridden with an empty body, so calls made through the base type do nothing for this
        /// view model.
        /// </summary>
        public override void InitialBindingPressureData(TestDataBase testData)
        {

        }

        private void PressureSensorTypeSelectionChanged()
        {
            InitialTestItem(CalRecord.AsFoundData);
            InitialTestItem(CalRecord.AsLeftData);
        }

        /// <summary>
        /// A resolution change only needs the digits refreshed, so no full rebuild is done.
        /// </summary>
        private void ResolutionSelectionChanged()
        {
            if (CalRecord.UUTInfo == null)
                return;
            RedoInitializeTestData(false);

        }

        /// <summary>
        /// The calibration items are filtered by service condition, so a new condition selects a
        /// different set of items.
        /// </summary>
        private void ServiceConditionSelectionChanged()
        {
            InitialTestItem(CalRecord.AsFoundData);
            InitialTestItem(CalRecord.AsLeftData);
        }

        /// <summary>
        /// A full rebuild replaces the data and its profile from the new input range; it runs only
        /// while the record is new.
        /// </summary>
        private void RangeTextChanged()
        {
            if (IsNew)
            {
                RedoInitializeTestData(true);
            }
        }

        /// <summary>
        /// The range takes the unit of its lower bound, and then the data is refreshed without a
        /// full rebuild.
        /// </summary>
        private void RangeUnitSelectionChanged()
        {
            var ins = CalRecord.UUTInfo as PressureSensorInfo;
            ins.Range.Unit = Cal2.MetrologyBase.Unit.GetUnit(ins.Range.Down.SUnit);

            RedoInitializeTestData(false);
        }

        private void AccuracySelectionChanged()
        {
            RedoInitializeTestData(false);
        }

        /// <summary>
        /// Only loop limit-switch test data is padded; any other data is left as it is.
        /// </summary>
        public override void SetDefaultValue(TestDataBase testData)
        {
            Process_LOOP_LimitSwitchesAlarms_TestData LOOPCurrentTestData = testData as Process_LOOP_LimitSwitchesAlarms_TestData;
            if (LOOPCurrentTestData != null)
            {

                LOOPCurrentTestData.PaddingTestData();
            }
        }

        #region RTD Sensor方法

        /// <summary>
        /// Filled once in the constructor from RTDSignalType.GetTemperatureList.
        /// </summary>
        public List<Selbera.Domain.Unit> TemperatureUnitList
        {
            get => _TemperatureUnitList;
            set => SetPropertyValue(ref _TemperatureUnitList, value, "TemperatureUnitList");
        }

        /// <summary>
        /// Filled once in the constructor from RTDSignalType.GetRTDSignals.
        /// </summary>
        public List<RTDSignalType> RTDSensorTypeList
        {
            get => _RTDSensorTypeList;
            set => SetPropertyValue(ref _RTDSensorTypeList, value, "RTDSensorTypeList");
        }
        #endregion
        #endregion
    }
}
