using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;

using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Process;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.MetrologyBase;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.DataProgramBase.DataStruct;
using Microsoft.Research.DynamicDataDisplay.Charts;
using Cal2Chart.Helper;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.Modules.DataProgramBase;

using Cal2.DomainModel.TestConfiguration;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Util;
using Selbera.Domain;

namespace Cal2.Wpf.Modules.Process31XDataProgram.ViewModels
{
    using UUT = Cal2.DomainModel.UUT;
    /// <summary>
    /// MEF exports this view model under the given name; NonShared makes the container create a new
    /// instance for each request, so each record screen gets its own CalRecord, lists and command
    /// objects.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared), ExportViewModel("Cal2DataProgram_TCIndicatorsVM")]
    class TCIndicatorsDataProgramViewModel : DataProgramViewModelBase
    {
        /// <summary>
        /// Key of the view this model belongs to; it is set once in the constructor and passed to
        /// every Manage*Command object.
        /// </summary>
        private string _View;
        /// <summary>
        /// Window title, set to the "new" text by InitializeCalibrationRecord or the "edit" text by
        /// CreateByCalibrationRecord.
        /// </summary>
        private string _Title;

        #region Data Contain

        /// <summary>
        /// Read-only: there is no setter, so the key fixed in the constructor cannot change.
        /// </summary>
        public override string View
        {
            get { return _View; }
        }
        public string Title
        {
            get { return _Title; }
            set { SetPropertyValue(ref _Title, value, "Title"); }
        }

        #region DataStruct

        private ManageUUTInfoCommandTM _ManageUUTInfoCommand;
        /// <summary>
        /// Null until InitializeCalibrationRecord or CreateByCalibrationRecord runs; each run of
        /// either method builds a new object around the current CalRecord.
        /// </summary>
        public ManageUUTInfoCommandTM ManageUUTInfoCommand
        {
            get {
                return _ManageUUTInfoCommand; 
            }
            set { SetPropertyValue(ref _ManageUUTInfoCommand, value, "ManageUUTInfoCommand"); }
        }
        private ManageStandardCommandTM _ManageStandardCommand;
        public ManageStandardCommandTM ManageStandardCommand
        {
            get {
                return _ManageStandardCommand; 
            }
            set { SetPropertyValue(ref _ManageStandardCommand, value, "ManageStandardCommand"); }
        }
        private ManageLabInfoCommandTM _ManageLabInfoCommand;
        public ManageLabInfoCommandTM ManageLabInfoCommand
        {
            get {
                return _ManageLabInfoCommand; 
            }
            set { SetPropertyValue(ref _ManageLabInfoCommand, value, "ManageLabInfoCommand"); }
        }
        private ManageTestDataCommandTM _ManageTestDataCommand = null;
        /// <summary>
        /// Unlike the other three command objects, this one wraps the view model itself rather than
        /// the record.
        /// </summary>
        public ManageTestDataCommandTM ManageTestDataCommand
        {
            get { return _ManageTestDataCommand; }
            set { SetPropertyValue(ref _ManageTestDataCommand, value, "ManageTestDataCommand"); }
        }

        #endregion

        #region Interface

        private string[] _UUTRangeUnit;
        /// <summary>
        /// Pressure unit names from PressureUnit, loaded once in the constructor for the range-unit
        /// selector.
        /// </summary>
        public string[] UUTRangeUnit
        {
            get { return _UUTRangeUnit; }
            set { SetPropertyValue(ref _UUTRangeUnit, value, "UUTRangeUnit"); }
        }
        private List<ServiceConditionType> _ServiceConditionList;
        /// <summary>
        /// FormLoad and CreateByCalibrationRecord replace the UUT's service condition with the
        /// element of this list that has the same ID, so the selection refers to a list entry.
        /// </summary>
        public List<ServiceConditionType> ServiceConditionList
        {
            get { return _ServiceConditionList; }
            set { SetPropertyValue(ref _ServiceConditionList, value, "ServiceConditionList"); }
        }
        private ObservableCollection<PressureAccuracy> _AccuracyList;
        /// <summary>
        /// Built by InitializeAccuracyList in the order of the global accuracy settings; Degrade
        /// steps from an entry to the next one, so that order decides which grade is tried next.
        /// </summary>
        public ObservableCollection<PressureAccuracy> AccuracyList
        {
            get { return _AccuracyList; }
            set { SetPropertyValue(ref _AccuracyList, value, "AccuracyList"); }
        }
        private ObservableCollection<string> _WorkMediumList;
        /// <summary>
        /// Its first entry is the default work medium for a new UUT and for an edited record with
        /// none set.
        /// </summary>
        public ObservableCollection<string> WorkMediumList
        {
            get { return _WorkMediumList; }
            set { SetPropertyValue(ref _WorkMediumList, value, "WorkMediumList"); }
        }
        private List<PressureSensorType> _PressureSensorTypeList;
        /// <summary>
        /// FormLoad matches the UUT's sensor type against this list by TypeID.
        /// </summary>
        public List<PressureSensorType> PressureSensorTypeList
        {
            get { return _PressureSensorTypeList; }
            set { SetPropertyValue(ref _PressureSensorTypeList, value, "PressureSensorTypeList"); }
        }
        private ObservableCollection<double> _ResolutionList;
        /// <summary>
        /// Resolution choices; a change refreshes decimal digits through
        /// ResolutionSelectionChanged.
        /// </summary>
        public ObservableCollection<double> ResolutionList
        {
            get { return _ResolutionList; }
            set { SetPropertyValue(ref _ResolutionList, value, "ResolutionList"); }
        }
        private List<SensorLinearType> _SensorLinearTypeList;
        public List<SensorLinearType> SensorLinearTypeList
        {
            get { return _SensorLinearTypeList; }
            set { SetPropertyValue(ref _SensorLinearTypeList, value, "SensorLinearTypeList"); }
        }
        private List<SensorWorkLine> _SensorWorkLineList;
        public List<SensorWorkLine> SensorWorkLineList
        {
            get { return _SensorWorkLineList; }
            set { SetPropertyValue(ref _SensorWorkLineList, value, "SensorWorkLineList"); }
        }
        private List<ElectricSignalUnit> _OutputSignalUnitList;
        /// <summary>
        /// FormLoad matches the UUT's output signal unit against this list by Name.
        /// </summary>
        public List<ElectricSignalUnit> OutputSignalUnitList
        {
            get { return _OutputSignalUnitList; }
            set { SetPropertyValue(ref _OutputSignalUnitList, value, "OutputSignalUnitList"); }
        }
        private List<ElectricSignalUnit> _PowerSupplyUnitList;
        /// <summary>
        /// FormLoad uses the first entry's Name when the UUT has no power supply unit.
        /// </summary>
        public List<ElectricSignalUnit> PowerSupplyUnitList
        {
            get { return _PowerSupplyUnitList; }
            set { SetPropertyValue(ref _PowerSupplyUnitList, value, "PowerSupplyUnitList"); }
        }
        private bool _IsLinearSensor;
        public bool IsLinearSensor
        {
            get { return _IsLinearSensor; }
            set { SetPropertyValue(ref _IsLinearSensor, value, "IsLinearSensor"); }
        }
        private bool _IsShowCycle1Data;
        /// <summary>
        /// The three cycle flags follow the profile's Cycles: 3 shows all three, 2 shows the first
        /// two, and any other value shows only the first. FormLoad and InitilizeProfile both apply
        /// this mapping.
        /// </summary>
        public bool IsShowCycle1Data
        {
            get { return _IsShowCycle1Data; }
            set { SetPropertyValue(ref _IsShowCycle1Data, value, "IsShowCycle1Data"); }
        }
        private bool _IsShowCycle2Data;
        public bool IsShowCycle2Data
        {
            get { return _IsShowCycle2Data; }
            set { SetPropertyValue(ref _IsShowCycle2Data, value, "IsShowCycle2Data"); }
        }
        private bool _IsShowCycle3Data;
        public bool IsShowCycle3Data
        {
            get { return _IsShowCycle3Data; }
            set { SetPropertyValue(ref _IsShowCycle3Data, value, "IsShowCycle3Data"); }
        }

        #endregion

        #region Static Value

        /// <summary>
        /// The four appearance items and TightnessMsgItem return fixed literal text, while
        /// InsulationResistanceMsgItem goes through LanguageHelper.
        /// </summary>
        public string ApperanceCheckMsgFirstItem
        {
            get {
                return "压力传感器的铭牌应完整、清晰，应具有出厂编号、型号规格、测量范围等信息;\r\n"
                        + "产品名称、准确度等级、制造厂的名称或商标、额定工作电压(或电流)、输出信号、最大过载压力、制造计量器具许可标志及编号\r\n"
                        + "等信息可以根据情况在铭牌上增加，或在附带的技术文件中进行完整说明;差压传感器的高压(十或H) 和低压(一或L)接嘴应有明确的永久性标志。";
            }
        }
        public string ApperanceCheckMsgSecondItem
        {
            get {
                return "压力传感器的配套零部件应完好无损，外观不应有影响计量性能的锈蚀或损伤。各部件应装配牢固，不应有松动、脱焊或接触不良等现象。";
            }
        }
        public string ApperanceCheckMsgThirdItem
        {
            get {
                return "压力传感器的电源输入端和信号输出端应有明确的区别标志，在附带的技术文件中应对各端子连线进行完整说明。";
            }
        }
        public string ApperanceCheckMsgFourthItem
        {
            get {
                return "使用中的压力传感器应有上一周期的检定证书，新制造的压力传感器应有出厂合格证书。";
            }
        }
        public string TightnessMsgItem
        {
            get {
                return "压力值下降(或上升)不得超过试验压力的1% ";
            }
        }
        /// <summary>
        /// Localized through LanguageHelper, so the text follows the current language.
        /// </summary>
        public string InsulationResistanceMsgItem
        {
            get {
                return LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INSULATIONRESISTANCEMSGITEM");
            }
        }

        #endregion

        #region Command

        /// <summary>
        /// ActivateCommand runs FormLoad; the commands below run the selection and text-change
        /// handlers near the end of the class.
        /// </summary>
        public IDelegateCommand ActivateCommand { get; private set; }
        public IDelegateCommand PressureSensorTypeSelectionChangedCommand { get; private set; }
        public IDelegateCommand ResolutionSelectionChangedCommand { get; private set; }
        public IDelegateCommand ServiceConditionSelectionChangedCommand { get; private set; }
        public IDelegateCommand RangeTextChangedCommand { get; private set; }
        public IDelegateCommand RangeUnitSelectionChangedCommand { get; private set; }
        public IDelegateCommand AccuracySelectionChangedCommand { get; private set; }
        public IDelegateCommand SensorLinearTypeSelectionChangedCommand { get; private set; }

        #endregion

        #endregion

        #region Constructor

        /// <summary>
        /// The lists are filled here, before any record method runs, because InitializeUUTBaseInfo,
        /// CreateByCalibrationRecord and FormLoad read ServiceConditionList, WorkMediumList and the
        /// other lists.
        /// </summary>
        public TCIndicatorsDataProgramViewModel()
        {
            // MEF sets [Import] fields after the constructor returns, so composition replaces this
            // null before the record methods pass the field to the command objects.
            _uiVisualizer = null;
            _View = "Cal2UI_PressureDataProgram_TCIndicators_DataProgramView";

            ActivateCommand = new DelegateCommand(FormLoad);
            PressureSensorTypeSelectionChangedCommand = new DelegateCommand(PressureSensorTypeSelectionChanged);
            ResolutionSelectionChangedCommand = new DelegateCommand(ResolutionSelectionChanged);
            ServiceConditionSelectionChangedCommand = new DelegateCommand(ServiceConditionSelectionChanged);
            RangeTextChangedCommand = new DelegateCommand(RangeTextChanged);
            RangeUnitSelectionChangedCommand = new DelegateCommand(RangeUnitSelectionChanged);
            AccuracySelectionChangedCommand = new DelegateCommand(AccuracySelectionChanged);
            UUTRangeUnit = PressureUnit.GetPressureUnitValues();
            ServiceConditionList = ServiceConditionType.GetServiceConditionType();
            WorkMediumList = WorkMediumHelper.GetDefaultData();
            PressureSensorTypeList = PressureSensorType.GetAllSensorTypes();
            // Reads GlobalParam.Instance.PressureSensor.Accuracy, so the global settings must be
            // loaded before this view model is created.
            InitializeAccuracyList();
            SensorLinearTypeList = SensorLinearType.GetItems();
            SensorWorkLineList = SensorWorkLine.GetItems();
            OutputSignalUnitList = ElectricSignalUnit.GetPressureSensorUnits();
            PowerSupplyUnitList = ElectricSignalUnit.GetProUnits();
            ServiceConditionList = ServiceConditionType.GetServiceConditionType();
            // Six resolution steps, each one decimal place finer than the one before: 1 down to
            // 0.00001.
            ResolutionList = new ObservableCollection<double>()
            {
                1, 0.1, 0.01, 0.001, 0.0001, 0.00001
            };

            // Lists for the temperature region of the class; nothing in this class reads them.
            TCSensorTypeList = TCSignalType.GetTCSignals();
            TemperatureUnitList = RTDSignalType.GetTemperatureList();
        }

        #endregion

        #region Partial Method

        /// <summary>
        /// Injected by MEF and given to the three Manage*Command objects that open dialogs.
        /// </summary>
        [Import]
        IUIVisualizer _uiVisualizer;

        /// <summary>
        /// Builds a new record in place. UUT info, test configuration and calibration info are
        /// prepared first, then attached to the record, and then the test data is built against
        /// them.
        /// </summary>
        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            UUTConfiguration uutTConfiguration = record.UUTConfiguration;

            CalibrationInfo calibrationInfo = new CalibrationInfo
            {
                CalibrationDeviceList = new ObservableCollection<LabDevice>()
            };
            TestProgramConfiguration testProgramConfiguration = new TestProgramConfiguration();
            UUTBaseInfo uutBaseInfo = new TCIndicatorGaugeInfo();
            CalibrationProfileBase profile = new CalibrationProfileBase();

            // True when a previous record of this UUT type and configuration was found and used as
            // the seed.
            bool IsExistLast = false;
            CalibrationRecord lastRecord = null;
            try
            {
                // Looks up the most recent stored record for this UUT type and configuration ID.
                lastRecord = CalibrationDataDAO.GetLastCalibrationDataByUUTTypeID(uutTConfiguration.UUTTypeID, uutTConfiguration.ID);
            }
            catch (Exception ex)
            {
                // If the lookup throws, the exception goes to ExceptionHelper.HandleException;
                // when that call returns, lastRecord is still null and defaults are used.
                ExceptionHelper.HandleException(ex, false);
            }
            if (lastRecord != null)
            {
                // Reuses the previous UUT details, but reloads UUTType by its ID so the object
                // comes from UUTTypeHelper.
                uutBaseInfo = lastRecord.UUTInfo;
                uutBaseInfo.UUTType = UUTTypeHelper.GetUUTType(lastRecord.UUTInfo.UUTType.UUTTypeID);

                // The previous profile is reused with the current user as verifier and the current
                // time as calibration date.
                profile = lastRecord.TestData.Profile;
                profile.Verifier = GlobalParam.Instance.LoginUser.FullName;
                profile.CalibrationDate = DateTime.Now;

                calibrationInfo.CalibrationDeviceList = lastRecord.CalibrationInfo.CalibrationDeviceList;

                IsExistLast = true;
            }
            
            // UUT info is prepared first, because the next two calls take it as an argument.
            uutBaseInfo = InitializeUUTBaseInfo(uutBaseInfo, uutTConfiguration, IsExistLast);
            testProgramConfiguration = InitializeTestProgramConfiguration(testProgramConfiguration, record, uutTConfiguration, uutBaseInfo, profile);
            calibrationInfo = InitializeCalibrationInfo(calibrationInfo, uutTConfiguration, uutBaseInfo);

            // CalRecord must hold the record before InitializeData runs, because InitializeData
            // reads CalRecord.UUTInfo and CalRecord.TestConfiguration.
            CalRecord = record;
            CalRecord.JJGCalibrationMode = true;
            record.CalibrationInfo = new CalibrationInfo();
            record.CalibrationInfo = calibrationInfo;
            CalRecord.TestConfiguration = new TestProgramConfiguration();
            CalRecord.TestConfiguration = testProgramConfiguration;
            CalRecord.UUTInfo = new UUTBaseInfo();
            CalRecord.UUTInfo = uutBaseInfo;

            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, CalRecord, View, null);
            ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, CalRecord, View);
            ManageTestDataCommand = new ManageTestDataCommandTM(this);
            // With initialAllInfo true, InitializeData builds a new Process_TC_Indicator_TestData
            // and carries over only the DataType of the object built here.
            CalRecord.AsFoundData = new Process_TC_Indicator_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, new AccuracyGradesSetting());
            CalRecord.AsFoundData = InitializeData(CalRecord.AsFoundData, true);

            CalRecord.AsLeftData = new Process_TC_Indicator_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, new AccuracyGradesSetting());
            CalRecord.AsLeftData = InitializeData(CalRecord.AsLeftData, true);

            // Both data sets are tagged AsFoundAndAsLeft before the as-left data is dropped.
            CalRecord.AsFoundData.DataType = CalRecord.AsLeftData.DataType = TestDataType.AsFoundAndAsLeft;
            (CalRecord.AsFoundData as Process_TC_Indicator_TestData).IsAllValueCalculatedValid = (CalRecord.AsFoundData as Process_TC_Indicator_TestData).IsAllValueCalculatedValid = false;

            // The new record keeps only the as-found data, so later calls that check AsLeftData
            // for null skip it.
            CalRecord.AsLeftData = null;

            // Only for a seeded record, CalRecord.TestData's profile is pointed back at the
            // configuration's profile.
            if (IsExistLast)
            {
                if (CalRecord.TestData != null)
                    CalRecord.TestData.Profile = CalRecord.TestConfiguration.Profile;
            }

            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PRO_NEWTCINDICATORCALRECORD");
        }

        /// <summary>
        /// The x argument, when not null, is filled in place and returned; otherwise a new
        /// CalibrationInfo is used. Norms, numbers, dates, environment, people and lab are then set
        /// from the configuration, the UUT and the global state.
        /// </summary>
        private CalibrationInfo InitializeCalibrationInfo(CalibrationInfo x, UUTConfiguration uutTConfiguration, UUTBaseInfo uutBaseInfo)
        {
            CalibrationInfo calibrationInfo = new CalibrationInfo();
            if (x != null)
            {
                calibrationInfo = x;
            }

            // The norm list is rebuilt from the configuration each time, so norms carried from a
            // previous record are replaced.
            calibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
            if (uutTConfiguration.IndustryNorms != null)
            {
                for (int i = 0; i < uutTConfiguration.IndustryNorms.Count; i++)
                {
                    SerializableIndustryNorm n = new SerializableIndustryNorm(uutTConfiguration.IndustryNorms.ToList()[i]);
                    calibrationInfo.IndustryNormList.Add(n);
                }
            }

            // The first norm in the list becomes the record's default code and name.
            if (calibrationInfo.IndustryNormList != null && calibrationInfo.IndustryNormList.Count > 0)
            {
                calibrationInfo.IndustryNormCode = calibrationInfo.IndustryNormList[0].Code;
                calibrationInfo.IndustryNormName = calibrationInfo.IndustryNormList[0].Name;
            }

            // InitializeCalibrationInterval must run before the due-date line, which reads
            // CalIntervalValue.Value; on a null nullable, .Value throws InvalidOperationException.
            SetRecordNo(calibrationInfo, uutBaseInfo);
            calibrationInfo.CertificateNo = "";
            InitializeCalibrationInterval(calibrationInfo, uutBaseInfo);
            // CalibrationDate is set before DueDate, which is computed from it plus the interval.
            calibrationInfo.CalibrationDate = DateTime.Now;
            calibrationInfo.CalIntervalTypes = DomainModel.Common.CalibrationIntervalDateType.GetData();
            calibrationInfo.DueDate = DomainModel.Common.CalibrationIntervalDateType.GetCalRecordDueDatetime(calibrationInfo.CalibrationDate, calibrationInfo.CalIntervalValue.Value, calibrationInfo.CalIntervalDateTypeObject);
            calibrationInfo.VerificationDate = null;
            calibrationInfo.ReceivedDate = uutBaseInfo.ReceivedDate; ;

            // Fills the environment fields of the passed calibrationInfo.
            GlobalDAO.GetEnvironmentInfo(calibrationInfo);

            calibrationInfo.WordsOfCertificate = GlobalParam.Instance.PressureSensor.WordsOfCertificate;
            calibrationInfo.Verifier = GlobalParam.Instance.LoginUser.FullName;
            // Audit and upload fields are cleared, so a seeded record starts unaudited and not
            // uploaded.
            calibrationInfo.Auditor = null;
            calibrationInfo.AuditStatus = null;
            calibrationInfo.UploadStatus = null;
            calibrationInfo.UploadDate = null;
            // The default laboratory is looked up by the logged-in user's ID.
            calibrationInfo.LabInfo = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);
            calibrationInfo.BusinessType = BusinessType.Calibration;

            return calibrationInfo;
        }

        /// <summary>
        /// Fills x, or a new configuration when x is null, with the profile, a one-record list, the
        /// UUT configuration and its type, and the data-center call entry.
        /// </summary>
        private TestProgramConfiguration InitializeTestProgramConfiguration(TestProgramConfiguration x, CalibrationRecord calibrationRecord, UUTConfiguration uutConfiguration, UUTBaseInfo uutBaseInfo, CalibrationProfileBase profile)
        {
            TestProgramConfiguration testProgramConfiguration = new TestProgramConfiguration();
            if (x != null)
            {
                testProgramConfiguration = x;
            }

            // A null profile leaves the new empty CalibrationProfileBase in place.
            testProgramConfiguration.Profile = new CalibrationProfileBase();
            if (profile != null)
            {
                testProgramConfiguration.Profile = profile;
            }
            testProgramConfiguration.CalibrationRecords = new ObservableCollection<CalibrationRecord>{ calibrationRecord };
            testProgramConfiguration.Configuration = uutConfiguration;
            // UUTType is overwritten only when the configuration has a current UUT type; otherwise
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
        /// When no previous record exists, x is ignored and a new TCIndicatorGaugeInfo with blank
        /// name and factory number is built. A seeded info object is kept. The sub-type is then
        /// reloaded, and the service condition is set to the global default in both cases.
        /// </summary>
        private UUTBaseInfo InitializeUUTBaseInfo(UUTBaseInfo x, UUTConfiguration uutConfiguration, bool IsExistLast)
        {
            UUTBaseInfo uutBaseInfo = new UUTBaseInfo();
            if (x != null)
            {
                uutBaseInfo = x;
            }

            if (!IsExistLast)
            {
                uutBaseInfo = new TCIndicatorGaugeInfo();
                TCIndicatorGaugeInfo temperatureIndicatorInfo = uutBaseInfo as TCIndicatorGaugeInfo;
                uutBaseInfo.UUTType = uutConfiguration.CurrentUUTType;
                uutBaseInfo.SubUUTType = UUTTypeHelper.GetUUTSubType(10060010);
                uutBaseInfo.UUTName = string.Empty;
                uutBaseInfo.FactoryNo = string.Empty;
                TCIndicatorGaugeInfo TemperatureIndicatorInfo = uutBaseInfo as TCIndicatorGaugeInfo;
                // The default service condition is picked from ServiceConditionList by the global
                // default's ID; if no entry matches, FirstOrDefault yields null.
                if (ServiceConditionList != null && ServiceConditionList.Count > 0)
                {
                    TemperatureIndicatorInfo.ServiceCondition = ServiceConditionList.Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault();
                }
                if (WorkMediumList != null && WorkMediumList.Count > 0)
                {
                    TemperatureIndicatorInfo.WorkMeidum = WorkMediumList[0];
                }
            }

            // A null sub-type falls back to a fixed sub-type ID; otherwise the sub-type is
            // reloaded by its own ID.
            if(uutBaseInfo.SubUUTType==null)
                uutBaseInfo.SubUUTType = UUTTypeHelper.GetUUTSubType(31002010);
            else
                uutBaseInfo.SubUUTType = UUTTypeHelper.GetUUTSubType(uutBaseInfo.SubUUTType.UUTTypeID);
            TCIndicatorGaugeInfo pInfo = uutBaseInfo as TCIndicatorGaugeInfo;
            // Runs on both paths, so the service condition ends as GlobalParam's default object,
            // even for a seeded record.
            pInfo.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
            return uutBaseInfo;
        }

        /// <summary>
        /// Adopts a stored record for editing, completes the parts it may lack, matches the service
        /// condition to a list entry and builds the command objects.
        /// </summary>
        public override void CreateByCalibrationRecord(CalibrationRecord record)
        {
            // With IsNew false, RangeTextChanged no longer rebuilds the test data.
            IsNew = false;
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PRO_EDITTCINDICATORCALRECORD");
            CalRecord = record;

            // A record stored without a test configuration gets a minimal one built from its own
            // UUT configuration, with an empty profile.
            if (CalRecord.TestConfiguration == null)
            {
                CalRecord.TestConfiguration = new TestProgramConfiguration();
                CalRecord.TestConfiguration.CalibrationRecords = new ObservableCollection<CalibrationRecord> { CalRecord };
                CalRecord.TestConfiguration.Configuration = CalRecord.UUTConfiguration;
                CalRecord.TestConfiguration.UUTType = CalRecord.UUTConfiguration.CurrentUUTType;
                CalRecord.TestConfiguration.Profile = new CalibrationProfileBase();
            }

            BusinessType temp = CalRecord.CalibrationInfo.BusinessType;
            // A record with an Unknow business type is treated as Verification.
            if (CalRecord.CalibrationInfo.BusinessType == BusinessType.Unknow)
                CalRecord.CalibrationInfo.BusinessType = BusinessType.Verification;

            if (CalRecord.CalibrationInfo.IndustryNormList != null && CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                CalRecord.CalibrationInfo.IndustryNormCode = CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                CalRecord.CalibrationInfo.IndustryNormName = CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }

            TCIndicatorGaugeInfo pInfo = CalRecord.UUTInfo as TCIndicatorGaugeInfo;
            // Replaces the UUT's service condition with the list entry of the same ID; if no entry
            // matches, the original object stays.
            for (int i = 0; i < ServiceConditionList.Count; i++)
            {
                if (pInfo.ServiceCondition.ID == ServiceConditionList[i].ID)
                {
                    pInfo.ServiceCondition = ServiceConditionList[i];
                    break;
                }
            }
            ServiceConditionType type = pInfo.ServiceCondition;
            // An Unknown condition falls back to the list entry matching the global default ID.
            if (pInfo.ServiceCondition == ServiceConditionType.Unknown && ServiceConditionList != null)
                pInfo.ServiceCondition = ServiceConditionList.Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault();
            if (string.IsNullOrEmpty(pInfo.WorkMeidum))
                pInfo.WorkMeidum = WorkMediumList[0];

            // Each data set is pointed at the record's UUT info object, and the record is marked
            // as calculated.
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

            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, CalRecord, View, null);
            ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, CalRecord, View);
            ManageTestDataCommand = new ManageTestDataCommandTM(this);
        }

        /// <summary>
        /// Bound to ActivateCommand. It applies the global accuracy grades, matches the UUT
        /// selections to list entries, runs the base load, builds the test items and sets the cycle
        /// flags. CalRecord must already be set.
        /// </summary>
        public override void FormLoad()
        {
            // The "as" cast yields null when UUTInfo is not a PressureSensorInfo, and the matching
            // block below is then skipped.
            PressureSensorInfo pInfo = CalRecord.UUTInfo as PressureSensorInfo;

            if (CalRecord.AsFoundData != null)
            {
                CalRecord.AsFoundData.AccuracyGrades = GlobalParam.Instance.PressureSensor.Accuracy;
                // These flags record which data sets exist.
                IsAsFoundDataHasValue = true;
            }
            else
                IsAsFoundDataHasValue = false;

            if (CalRecord.AsLeftData != null)
            {
                CalRecord.AsLeftData.AccuracyGrades = GlobalParam.Instance.PressureSensor.Accuracy;
                IsAsLeftDataHasValue = true;
            }
            else
                IsAsLeftDataHasValue = false;

            if (pInfo != null)
            {
                // Each lookup swaps in the list element with the same key; FirstOrDefault gives
                // null when nothing matches.
                pInfo.ServiceCondition = ServiceConditionList.Where(t => t.ID == pInfo.ServiceCondition.ID).FirstOrDefault();
                pInfo.Accuracy = AccuracyList.Where(t => t.FSPercent == pInfo.Accuracy.FSPercent).FirstOrDefault();
                pInfo.SensorType = PressureSensorTypeList.Where(t => t.TypeID == pInfo.SensorType.TypeID).FirstOrDefault();
                if (string.IsNullOrEmpty(pInfo.PowerSupplyUnit))
                    pInfo.PowerSupplyUnit = PowerSupplyUnitList.FirstOrDefault().Name;
                pInfo.OutputSignalUnit = OutputSignalUnitList.Where(t => t.Name == pInfo.OutputSignalUnit).FirstOrDefault().Name;
            }

            // base.FormLoad runs before the test items are built.
            base.FormLoad();

            // InitialTestItem returns at once for a null data set, so a record without as-left
            // data is fine here.
            InitialTestItem(CalRecord.AsFoundData);
            InitialTestItem(CalRecord.AsLeftData);

            // CalRecord.TestData and its Profile must be non-null here; the cycle flags use the
            // same mapping as InitilizeProfile.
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
                IsShowCycle3Data = IsShowCycle2Data = false;
            }
        }
        /// <summary>
        /// The base result is returned unchanged; only when it is true is IsShowDegrade updated.
        /// </summary>
        public override bool Calculate(bool isShowMessage)
        {
            bool result = base.Calculate(isShowMessage);

            if (result)
            {
                Process_TC_Indicator_TestData testData;
                // The as-left data decides the degrade prompt when present; otherwise the as-found
                // data does.
                if (CalRecord.AsLeftData != null)
                {
                    testData = CalRecord.AsLeftData as Process_TC_Indicator_TestData;
                }
                else
                {
                    testData = CalRecord.AsFoundData as Process_TC_Indicator_TestData;
                }

                IsShowDegrade = !testData.GetIsDataCalcPass();
            }

            return result;
        }
        /// <summary>
        /// Tries later accuracy grades until the data passes. Example with AccuracyList [0.1, 0.2,
        /// 0.5] and the UUT at 0.1: i=0 matches, the UUT moves to 0.2, and Calculate runs; if that
        /// fails, i=1 matches and it moves to 0.5; if that fails too, the loop ends at Count-1 and
        /// the original grade is restored.
        /// </summary>
        public override void Degrade()
        {
            PressureSensorInfo pInfo = CalRecord.UUTInfo as PressureSensorInfo;

            // The starting grade is kept so CancelDegradeNotSave can restore it.
            pInfo.OriginalAccuracy = pInfo.Accuracy;
            for (int i = 0; i < AccuracyList.Count - 1; i++)
            {
                if (pInfo.Accuracy == AccuracyList[i])
                {
                    pInfo.Accuracy = AccuracyList[i + 1];
                }
                // Calculate runs on every pass, including passes where no entry matched and the
                // grade did not change.
                Calculate(false);

                // IsShowDegrade false means Calculate found the data passing at the current grade.
                if (!IsShowDegrade)
                {
                    IsShowCancelDegrade = true;

                    // Yes keeps the lower grade and shows the cancel option; No restores the
                    // original grade and recalculates.
                    if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADESUCCESS"), pInfo.Accuracy)) == MessageBoxResult.Yes)
                    {
                        IsShowDegrade = false;
                    }
                    else
                    {
                        IsShowCancelDegrade = false;
                        CancelDegradeNotSave();
                    } 
                    return;
                }
            }
            // Reached only when no grade up to the last entry made the data pass.
            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADEFAILED"));
            CancelDegradeNotSave();
        }
        /// <summary>
        /// The grade is restored and recalculated before the base cancel runs.
        /// </summary>
        public override void CancelDegrade()
        {
            CancelDegradeNotSave();
            base.CancelDegrade();
        }
        /// <summary>
        /// Restores the accuracy saved by Degrade, clears the saved value and hides the cancel
        /// option. Calculate then refreshes IsShowDegrade for the restored grade.
        /// </summary>
        private void CancelDegradeNotSave()
        {
            PressureGaugeInfo pInfo = CalRecord.UUTInfo as PressureSensorInfo;

            pInfo.Accuracy = pInfo.OriginalAccuracy;
            pInfo.OriginalAccuracy = null;
            IsShowCancelDegrade = false;

            Calculate(false);
        }

        public override void NewCalibration()
        {
            base.NewCalibration();
        }
        /// <summary>
        /// Lets the user edit a copy of the current profile through UUTCalProfileHelper and applies
        /// the result to both data sets. It returns with nothing changed when there is no test data
        /// or UUT info, or when the helper is not confirmed.
        /// </summary>
        public override void NewCalibrationProfile()
        {
            if (CalRecord.TestData == null)
                return;
            // Clone is cast with "as", so a profile that is not a TCIndicatorCalibrationProfile
            // becomes null here.
            CalibrationProfileBase profile = (CalRecord.TestData.Profile.Clone() as TCIndicatorCalibrationProfile);

            if (CalRecord.UUTInfo == null)
                return;
            UUT Uut = CalRecord.UUTInfo.ConvertToUUT();

            // Point serial numbers are reset unless the record already has a Pass or UnPass
            // result.
            bool resetPointSN = !(CalRecord.CalibrationInfo != null && (CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.Pass || CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.UnPass));
            UUTCalProfileHelper helper = new UUTCalProfileHelper(Uut, profile, true, resetPointSN, this.MyViewWindow, "");
            if (!helper.IsOK)
                return;
            profile = helper.Profile;
            // A changed profile leaves earlier results stale, so the record is marked as not
            // calculated.
            CalRecord.CalibrationInfo.IsCalculation = false;
            // Both data sets receive the same profile object. InitilizeProfile also copies it to
            // TestConfiguration.Profile, so the as-found call, which runs last, sets the final
            // value.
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
        /// Adds one VerificationLevel entry per value in the global accuracy list, in that order;
        /// an empty global list gives an empty AccuracyList.
        /// </summary>
        private void InitializeAccuracyList()
        {
            AccuracyList = new ObservableCollection<PressureAccuracy>();
            double[] list = GlobalParam.Instance.PressureSensor.Accuracy.AccuracyList.ToArray();
            for (int i = 0; i < list.Length; i++)
            {
                PressureAccuracy pa = new PressureAccuracy();
                pa.FSPercent = list[i]; 
                pa.Type = AccuracyType.VerificationLevel;
                AccuracyList.Add(pa);
            }
        }

        /// <summary>
        /// 处理校准数据
        /// </summary>
        /// <param name="data">需要处理的数据</param>
        /// <param name="initialAllInfo">是否全初始化</param>
        /// <returns></returns>
        public override TestDataBase InitializeData(TestDataBase data, bool initialAllInfo)
        {
            // The profile is regenerated from the current range on a full rebuild. This replaces
            // CalRecord.TestConfiguration.Profile before the data is built.
            TCIndicatorGaugeInfo pInfo = CalRecord.UUTInfo as TCIndicatorGaugeInfo;
            if (initialAllInfo)
                CalRecord.TestConfiguration.Profile = InitializeProfile(pInfo);
            // A null data argument returns null, although with initialAllInfo true the
            // configuration profile has already been replaced above.
            if (data != null)
            {
                // DataType is read before the object is replaced, so the rebuilt data keeps its
                // as-found or as-left role.
                TestDataType type = data.DataType;

                if (initialAllInfo)
                {
                    data = new Process_TC_Indicator_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, GlobalParam.Instance.PressureSensor.Accuracy);
                }

                data.DataType = type;
                // Reference values get one more decimal than the UUT; for example, if
                // GetDataDigits returns 2 for resolution 0.01, reference digits become 3.
                data.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(pInfo.Resolution);
                data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;
                data.AccuracyGrades = GlobalParam.Instance.PressureSensor.Accuracy;
                // Any previous pass or fail result is reset to InCalibration.
                data.TestResult = CalibrationRecordTestItemStatus.InCalibration;

                if (initialAllInfo)
                {
                    // The profile is applied before the test items, because the items are built
                    // for the profile that has just been set.
                    InitilizeProfile(data);

                    InitialTestItem(data);
                }
            }

            return data;
        }

        /// <summary>
        /// Always regenerates the configuration profile from the UUT range, then builds new data of
        /// the requested type with items for the UUT's service condition.
        /// </summary>
        public override TestDataBase NewTestData(TestDataType dataType)
        {
            TCIndicatorGaugeInfo pInfo = CalRecord.UUTInfo as TCIndicatorGaugeInfo;
            CalRecord.TestConfiguration.Profile = InitializeProfile(pInfo);
            TestDataBase testdata = new Process_TC_Indicator_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, GlobalParam.Instance.PressureSensor.Accuracy);

            testdata.DataType = dataType;
            // Uses the UUTDecimalDigits the constructor set; unlike InitializeData, it does not
            // recompute them from the resolution.
            testdata.ReferenceDecimalDigits = testdata.UUTDecimalDigits + 1;
            testdata.TestResult = CalibrationRecordTestItemStatus.InCalibration;

            testdata.Profile = CalRecord.TestConfiguration.Profile;
            InitilizeProfile(testdata);

            InitialTestItem(testdata);
            return testdata;
        }

        /// <summary>
        /// 初始化校准项
        /// </summary>
        /// <param name="testdata"></param>
        private void InitialTestItem(TestDataBase testdata)
        {
            if (testdata == null)
                return;

            TCIndicatorGaugeInfo dialInfo = CalRecord.UUTInfo as TCIndicatorGaugeInfo;

            ObservableCollection<DomainModel.TestConfiguration.CalibrationItem> caliItemConfig = new ObservableCollection<DomainModel.TestConfiguration.CalibrationItem>();

            // On the first call, an empty configuration is stored and passed. Otherwise only the
            // configured items whose ServiceCondition equals the UUT's are copied into a new
            // collection, so the stored configuration is not handed to the test data.
            if (CalRecord.CalibrationInfo.CalibrationItemConfig == null)
            {
                CalRecord.CalibrationInfo.CalibrationItemConfig = new ObservableCollection<DomainModel.TestConfiguration.CalibrationItem>(caliItemConfig);
            }
            else
                caliItemConfig = new ObservableCollection<DomainModel.TestConfiguration.CalibrationItem>
                    (CalRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.ServiceCondition == dialInfo.ServiceCondition));

            // Data that is not Process_TC_Indicator_TestData gets no items.
            Process_TC_Indicator_TestData pData = testdata as Process_TC_Indicator_TestData;
            if (pData != null)
            {
                pData.InitialCalibrationItems(caliItemConfig);
            }
        }

        /// <summary>
        /// Reuses the record's current TC profile when there is one; otherwise a new one is made.
        /// Range and unit come from the UUT, and cycles, point count and division method are forced
        /// to fixed values, so earlier edits to them are lost.
        /// </summary>
        private TCIndicatorCalibrationProfile InitializeProfile(TCIndicatorGaugeInfo pInfo)
        {
            TCIndicatorCalibrationProfile profile = new TCIndicatorCalibrationProfile();
            if (CalRecord.TestData != null && CalRecord.TestData.Profile != null && CalRecord.TestData.Profile is TCIndicatorCalibrationProfile)
            {
                profile = CalRecord.TestData.Profile as TCIndicatorCalibrationProfile;
            }

            profile.UpValue = pInfo.UpValue;
            profile.DownValue = pInfo.DownValue;
            // UnitSelected must be non-null here.
            profile.ValueUnit = pInfo.UnitSelected.Display;

            profile.Cycles = 1;
            profile.SetPointNumber = 5;
            profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
            // The set points are generated from the limits and settings just assigned, so this
            // line must stay last.
            profile.Points = profile.AutoDivideSetPoints(CalRecord.UUTConfiguration);
            return profile;
        }

        /// <summary>
        /// Applies the data's profile to its points and copies that profile to
        /// TestConfiguration.Profile, then sets the cycle flags from it.
        /// </summary>
        protected override void InitilizeProfile(TestDataBase data)
        {
            if (data == null)
                return;

            Process_TC_Indicator_TestData pData = data as Process_TC_Indicator_TestData;
            if (pData != null)
            {
                pData.InitilizeProfile(true);
            }
            CalRecord.TestConfiguration.Profile = data.Profile;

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
                IsShowCycle3Data = IsShowCycle2Data = false;
            }
        }

        /// <summary>
        /// Only existing data sets are reinitialized. With false, each keeps its object and gets
        /// fresh digits, grades and result; with true, each is rebuilt with a new profile and
        /// items.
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
        /// Starts from the base result and only turns it false, adding one localized line per
        /// failed field to errorMessage.
        /// </summary>
        public override bool ValidBaseInfo(ref string errorMessage)
        {
            bool ret = true;
            ret = base.ValidBaseInfo(ref errorMessage);
            TCIndicatorGaugeInfo pInfo = CalRecord.UUTInfo as TCIndicatorGaugeInfo;
            if (string.IsNullOrEmpty(pInfo.UUTName))
            {
                ret = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_UUTNAME") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            ServiceConditionType st = pInfo.ServiceCondition;
            if (pInfo.ServiceCondition == ServiceConditionType.Unknown)
            {
                ret = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_USECONDITION") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            // Fails when either limit is NaN, or when either limit is positive and down is not
            // below up. For example, 0 to 0 passes, 5 to 5 fails, and -10 to -20 passes because
            // neither limit is positive.
            if ((double.IsNaN(pInfo.DownValue) || double.IsNaN(pInfo.UpValue)) || ((pInfo.DownValue > 0 || pInfo.UpValue > 0) && (pInfo.DownValue>= pInfo.UpValue)))
            {
                ret = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            // The resolution must be a positive number; NaN and zero fail.
            if (double.IsNaN(pInfo.Resolution) || pInfo.Resolution <= 0)
            {
                ret = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_RESOLUTION") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }

            return ret;
        }

        /// <summary>
        /// Empty override: this screen binds no pressure data.
        /// </summary>
        public override void InitialBindingPressureData(TestDataBase testData)
        {
        }

        /// <summary>
        /// A sensor type change only rebuilds the test items, not the profile.
        /// </summary>
        private void PressureSensorTypeSelectionChanged()
        {
            InitialTestItem(CalRecord.AsFoundData);
            InitialTestItem(CalRecord.AsLeftData);
        }
        /// <summary>
        /// Runs only when UUT info exists; it refreshes digits without rebuilding items.
        /// </summary>
        private void ResolutionSelectionChanged()
        {
            if (CalRecord.UUTInfo == null)
                return;

            RedoInitializeTestData(false);
        }
        /// <summary>
        /// The item filter depends on the service condition, so the items are rebuilt.
        /// </summary>
        private void ServiceConditionSelectionChanged()
        {
            InitialTestItem(CalRecord.AsFoundData);
            InitialTestItem(CalRecord.AsLeftData);
        }
        private void RangeTextChanged()
        {
            // Only a new record rebuilds its data on a range edit; an edited record keeps its
            // points.
            if (IsNew)
            {
                RedoInitializeTestData(true);
            }
        }
        private void RangeUnitSelectionChanged()
        {
            // Takes the range unit from the lower limit's unit, then does a light refresh.
            PressureSensorInfo pInfo = CalRecord.UUTInfo as PressureSensorInfo;

            pInfo.Range.Unit = Cal2.MetrologyBase.Unit.GetUnit(pInfo.Range.Down.SUnit);
            RedoInitializeTestData(false);
        }
        private void AccuracySelectionChanged()
        {
            RedoInitializeTestData(false);
        }

        #endregion

        #region Tempature
        /// <summary>
        /// Filled from RTDSignalType in the constructor.
        /// </summary>
        public List<Selbera.Domain.Unit> TemperatureUnitList
        {
            get { return _TemperatureUnitList; }
            set { SetPropertyValue(ref _TemperatureUnitList, value, "TemperatureUnitList"); }
        }
        private List<Selbera.Domain.Unit> _TemperatureUnitList;
        public List<TCSignalType> TCSensorTypeList
        {
            get { return _TCSensorTypeList; }
            set { SetPropertyValue(ref _TCSensorTypeList, value, "TCSensorTypeList"); }
        }
        private List<TCSignalType> _TCSensorTypeList;
        #endregion

        #region Chart

        /// <summary>
        /// Sets the axis ranges from the UUT output range and accuracy, then fills each chart only
        /// when its data has a Pass or UnPass result; otherwise its points are cleared.
        /// </summary>
        public override void RefreshErrorLineData()
        {
            IsShowErrorLineDataLable = GlobalParam.Instance.IsShowErrorLineDataLable;

            TCIndicatorGaugeInfo pInfo = CalRecord.UUTInfo as TCIndicatorGaugeInfo;

            // The horizontal axis spans the UUT output range.
            SetHorizontalByRange(pInfo.OutputRangeUp, pInfo.OutputRangeDown);

            // The full-scale accuracy is passed as the third argument, which sets the error band.
            SetVerticalRangeByAccuracy(pInfo.OutputRangeUp, pInfo.OutputRangeDown, pInfo.FullScaleAccuracy);

            #region CalRecord.AsFound

            if (CalRecord.AsFoundData != null)
            {
                CalibrationRecordTestItemStatus result = CalRecord.AsFoundData.IsPass();
                if (result == CalibrationRecordTestItemStatus.Pass || result == CalibrationRecordTestItemStatus.UnPass)
                {
                    Process_TC_Indicator_TestData pto = CalRecord.AsFoundData as Process_TC_Indicator_TestData;
                    AsFoundChartTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_TITLE_WITHDATATYPE"),
                    LanguageHelper.Instance.GetString(UUTTypeHelper.GetUUTType(pto.UUTInfo.UUTType.UUTTypeID).ResxName), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ASFOUNDDATA"));

                    // Both title parts are empty strings, so the axis titles come only from the
                    // localized templates.
                    string horTitle = "";
                    string TitleHelper = "" ;

                    AsFoundChartHorTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_HORITIALHEADER"), horTitle);
                    AsFoundChartVerTitle = CombineVerticalHeader(TitleHelper);

                    ObservableCollection<ChartPoint> chartPointList = Process_TC_Indicator_TestData.GetChartPointList(pto);
                    // All() is true for an empty list too, so the chart is cleared when there are
                    // no points or when every tolerance is zero.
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

            #endregion

            #region CalRecord.AsLeft

            // Mirrors the as-found block, using the as-left data and chart properties.
            if (CalRecord.AsLeftData != null)
            {
                CalibrationRecordTestItemStatus result = CalRecord.AsLeftData.IsPass();
                if (result == CalibrationRecordTestItemStatus.Pass || result == CalibrationRecordTestItemStatus.UnPass)
                {
                    Process_TC_Indicator_TestData pto = CalRecord.AsLeftData as Process_TC_Indicator_TestData;
                    AsLeftChartTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_TITLE_WITHDATATYPE"),
                        LanguageHelper.Instance.GetString(UUTTypeHelper.GetUUTType(pto.UUTInfo.UUTType.UUTTypeID).ResxName), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_AsLeftDATA"));

                    string horTitle = "";
                    string TitleHelper = "";

                    AsLeftChartHorTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_HORITIALHEADER"), horTitle);
                    AsLeftChartVerTitle = CombineVerticalHeader(TitleHelper);

                    ObservableCollection<ChartPoint> chartPointList = Process_TC_Indicator_TestData.GetChartPointList(pto);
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

            #endregion

        }

        /// <summary>
        /// Example: up 20, down 4, accuracy 0.5 gives outputRange 16*0.5/100 = 0.08 and
        /// errorPercentMax 0.08/16*100 = 0.5, so the band is ±0.5. When up equals down, 0/0 gives
        /// NaN bounds.
        /// </summary>
        public void SetVerticalRangeByAccuracy(double up, double down, double resolution) //上限，下限，误差
        {
            double outputRange = Math.Abs(up - down) * resolution * 1 / 100;
            double errorPercentMax = Math.Abs(outputRange / (up - down) * 100);

            Range<double> errorRange = new Range<double>(-errorPercentMax, errorPercentMax);
            // The visible range and both limits are set to 2.2 times the band: ±1.1 in the example
            // above.
            this.VerticalRange = new Range<double>(errorRange.Min * 2.2, errorRange.Max * 2.2);
            this.MinVerticalRange = new Range<double>(errorRange.Min * 2.2, errorRange.Max * 2.2);
            this.MaxVerticalRange = new Range<double>(errorRange.Min * 2.2, errorRange.Max * 2.2);
        }


        #endregion
    }
}
