/*
 * Runs the data-entry screen for calibration records of RTD indicator devices. It either builds a
 * new record, seeded from the last record of the same UUT type and configuration when one exists,
 * or takes over a saved record for editing. It then keeps the as-found and as-left test data in
 * step with the device info the user edits. InitializeCalibrationRecord or
 * CreateByCalibrationRecord has to run before FormLoad and the handlers, since they read
 * CalRecord. Range edits rebuild the profile and data through InitializeData and
 * InitializeProfile, while resolution, unit and accuracy edits only refresh digits and accuracy on
 * the data already there. Calculate, Degrade and CancelDegrade form a loop that steps to lower
 * accuracy grades until the data pass, and RefreshErrorLineData turns data that have a pass or
 * fail result into chart points.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cal2.DomainModel;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Modules.DataProgramBase.DataStruct;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using System.ComponentModel.Composition;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using System.Windows;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Process;
using Cal2.DomainModel.Common;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Util;
using Cal2.Wpf.Business.Helper;
using Cal2.DomainModel.Calibration.Profiles;
using System.Collections.ObjectModel;
using Selbera.Domain;
using Cal2.Wpf.ModuleBase.Configuration;
using Microsoft.Research.DynamicDataDisplay.Charts;
using Cal2Chart.Helper;


namespace Cal2.Wpf.Modules.Process31XDataProgram.ViewModels
{
    /// <summary>
    /// NonShared makes MEF create a separate instance for each import, so each open record gets its
    /// own view model and its own state; the export attribute gives the contract name it is found
    /// by.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2DataProgram_RTDIndicatorsVM")]
    public class RTDIndicatorsDataProgramViewModel : DataProgramViewModelBase
    {
        /// <summary>
        /// Fills the selection lists the view binds to and wires each selection or text change to
        /// its handler. InitializeAccuracyList reads GlobalParam.Instance.PressureSensor, so global
        /// settings must be loaded before this object is created. _uiVisualizer is cleared here;
        /// MEF sets the [Import] field after construction, so the field is in place when the
        /// initialize methods build the command objects.
        /// </summary>
        public RTDIndicatorsDataProgramViewModel()
        {
            _uiVisualizer = null;
            _View = "Cal2UI_PressureDataProgram_RTDIndicator_DataProgramView";
            ActivateCommand = new DelegateCommand(this.FormLoad);
            this.PressureSensorTypeSelectionChangedCommand = new DelegateCommand(PressureSensorTypeSelectionChanged);
            this.ResolutionSelectionChangedCommand = new DelegateCommand(ResolutionSelectionChanged);
            this.ServiceConditionSelectionChangedCommand = new DelegateCommand(ServiceConditionSelectionChanged);
            this.RangeTextChangedCommand = new DelegateCommand(RangeTextChanged);
            RangeUnitSelectionChangedCommand = new DelegateCommand(RangeUnitSelectionChanged);
            this.AccuracySelectionChangedCommand = new DelegateCommand(AccuracySelectionChanged);
            this.UUTRangeUnit = PressureUnit.GetPressureUnitValues();
            ServiceConditionList = ServiceConditionType.GetServiceConditionType();
            WorkMediumList = WorkMediumHelper.GetDefaultData();
            PressureSensorTypeList = PressureSensorType.GetAllSensorTypes();
            InitializeAccuracyList();
            SensorLinearTypeList = SensorLinearType.GetItems();
            SensorWorkLineList = SensorWorkLine.GetItems();
            OutputSignalUnitList = ElectricSignalUnit.GetPressureSensorUnits();
            PowerSupplyUnitList = ElectricSignalUnit.GetProUnits();
            ServiceConditionList = ServiceConditionType.GetServiceConditionType();
            // Candidate device resolutions from 1 down to 0.00001. ResolutionSelectionChanged
            // re-runs InitializeData, which derives the decimal digits of the readings from
            // pInfo.Resolution.
            this.ResolutionList = new ObservableCollection<double>() { 1, 0.1, 0.01, 0.001, 0.0001, 0.00001 };

            //RTD
            RTDSensorTypeList = RTDSignalType.GetRTDIndicatorSignals();
            TemperatureUnitList = RTDSignalType.GetTemperatureList();

        }


        /// <summary>
        /// View name returned by View and passed to each Manage*CommandTM built in the initialize
        /// methods.
        /// </summary>
        private string _View;
        private string _Title;
        private ManageUUTInfoCommandTM _ManageUUTInfoCommand;
        private ManageStandardCommandTM _ManageStandardCommand;
        private ManageLabInfoCommandTM _ManageLabInfoCommand;
        private ManageTestDataCommandTM _ManageTestDataCommand;
        private string[] _UUTRangeUnit;
        private List<ServiceConditionType> _ServiceConditionList;
        private ObservableCollection<PressureAccuracy> _AccuracyList;
        private ObservableCollection<string> _WorkMediumList;
        private List<PressureSensorType> _PressureSensorTypeList;
        private ObservableCollection<double> _ResolutionList;
        private List<SensorLinearType> _SensorLinearTypeList;
        private List<SensorWorkLine> _SensorWorkLineList;
        private List<ElectricSignalUnit> _OutputSignalUnitList;
        private List<ElectricSignalUnit> _PowerSupplyUnitList;
        private bool _IsLinearSensor;
        /// <summary>
        /// Visibility flags for the columns of cycles one to three; FormLoad and InitilizeProfile
        /// set them from the profile's Cycles count.
        /// </summary>
        private bool _IsShowCycle1Data;
        private bool _IsShowCycle2Data;
        private bool _IsShowCycle3Data;

        public override string View
        {
            get { return _View; }
        }
        public string Title
        {
            get { return _Title; }
            set { SetPropertyValue<string>(ref _Title, value, "Title"); }
        }

        [Import]
        private IUIVisualizer _uiVisualizer;

        public ManageUUTInfoCommandTM ManageUUTInfoCommand
        {
            get { return _ManageUUTInfoCommand; }
            set { SetPropertyValue<ManageUUTInfoCommandTM>(ref _ManageUUTInfoCommand, value, "ManageUUTInfoCommand"); }
        }

        public ManageStandardCommandTM ManageStandardCommand
        {
            get { return _ManageStandardCommand; }
            set { SetPropertyValue<ManageStandardCommandTM>(ref _ManageStandardCommand, value, "ManageStandardCommand"); }
        }

        public ManageLabInfoCommandTM ManageLabInfoCommand
        {
            get { return _ManageLabInfoCommand; }
            set { SetPropertyValue<ManageLabInfoCommandTM>(ref _ManageLabInfoCommand, value, "ManageLabInfoCommand"); }
        }

        public ManageTestDataCommandTM ManageTestDataCommand
        {
            get { return _ManageTestDataCommand; }
            set { SetPropertyValue<ManageTestDataCommandTM>(ref _ManageTestDataCommand, value, "ManageTestDataCommand"); }
        }

        public string[] UUTRangeUnit
        {
            get { return _UUTRangeUnit; }
            set { SetPropertyValue<string[]>(ref _UUTRangeUnit, value, "UUTRangeUnit"); }
        }

        public List<ServiceConditionType> ServiceConditionList
        {
            get { return _ServiceConditionList; }
            set { SetPropertyValue<List<ServiceConditionType>>(ref _ServiceConditionList, value, "ServiceConditionList"); }
        }

        public ObservableCollection<PressureAccuracy> AccuracyList
        {
            get { return _AccuracyList; }
            set { SetPropertyValue<ObservableCollection<PressureAccuracy>>(ref _AccuracyList, value, "AccuracyList"); }
        }

        public ObservableCollection<string> WorkMediumList
        {
            get { return _WorkMediumList; }
            set { SetPropertyValue<ObservableCollection<string>>(ref _WorkMediumList, value, "WorkMediumList"); }
        }

        public List<PressureSensorType> PressureSensorTypeList
        {
            get { return _PressureSensorTypeList; }
            set { SetPropertyValue<List<PressureSensorType>>(ref _PressureSensorTypeList, value, "PressureSensorTypeList"); }
        }

        public ObservableCollection<double> ResolutionList
        {
            get { return _ResolutionList; }
            set { SetPropertyValue<ObservableCollection<double>>(ref _ResolutionList, value, "ResolutionList"); }
        }

        public List<SensorLinearType> SensorLinearTypeList
        {
            get { return _SensorLinearTypeList; }
            set { SetPropertyValue<List<SensorLinearType>>(ref _SensorLinearTypeList, value, "SensorLinearTypeList"); }
        }

        public List<SensorWorkLine> SensorWorkLineList
        {
            get { return _SensorWorkLineList; }
            set { SetPropertyValue<List<SensorWorkLine>>(ref _SensorWorkLineList, value, "SensorWorkLineList"); }
        }

        public List<ElectricSignalUnit> OutputSignalUnitList
        {
            get { return _OutputSignalUnitList; }
            set { SetPropertyValue<List<ElectricSignalUnit>>(ref _OutputSignalUnitList, value, "OutputSignalUnitList"); }
        }

        public List<ElectricSignalUnit> PowerSupplyUnitList
        {
            get { return _PowerSupplyUnitList; }
            set { SetPropertyValue<List<ElectricSignalUnit>>(ref _PowerSupplyUnitList, value, "PowerSupplyUnitList"); }
        }


        public bool IsLinearSensor
        {
            get { return _IsLinearSensor; }
            set { SetPropertyValue<bool>(ref _IsLinearSensor, value, "IsLinearSensor"); }
        }
        public bool IsShowCycle1Data
        {
            get { return _IsShowCycle1Data; }
            set { SetPropertyValue<bool>(ref _IsShowCycle1Data, value, "IsShowCycle1Data"); }
        }

        public bool IsShowCycle2Data
        {
            get { return _IsShowCycle2Data; }
            set { SetPropertyValue<bool>(ref _IsShowCycle2Data, value, "IsShowCycle2Data"); }
        }

        public bool IsShowCycle3Data
        {
            get { return _IsShowCycle3Data; }
            set { SetPropertyValue<bool>(ref _IsShowCycle3Data, value, "IsShowCycle3Data"); }
        }


        /// <summary>
        /// Fixed text for the appearance check items. Unlike InsulationResistanceMsgItem, these
        /// four items and TightnessMsgItem are not read from the language resources, so they do not
        /// follow the UI language.
        /// </summary>
        public string ApperanceCheckMsgFirstItem
        {
            get
            {
                return "压力传感器的铭牌应完整、清晰，应具有出厂编号、型号规格、测量范围等信息;\r\n产品名称、准确度等级、制造厂的名称或商标、额定工作电压(或电流)、输出信号、最大过载压力、制造计量器具许可标志及编号\r\n等信息可以根据情况在铭牌上增加，或在附带的技术文件中进行完整说明;差压传感器的高压(十或H) 和低压(一或L)接嘴应有明确的永久性标志。";
            }
        }

        public string ApperanceCheckMsgSecondItem
        {
            get
            {
                return "压力传感器的配套零部件应完好无损，外观不应有影响计量性能的锈蚀或损伤。各部件应装配牢固，不应有松动、脱焊或接触不良等现象。";
            }
        }

        public string ApperanceCheckMsgThirdItem
        {
            get
            {
                return "压力传感器的电源输入端和信号输出端应有明确的区别标志，在附带的技术文件中应对各端子连线进行完整说明。";
            }
        }

        public string ApperanceCheckMsgFourthItem
        {
            get
            {
                return "使用中的压力传感器应有上一周期的检定证书，新制造的压力传感器应有出厂合格证书。";
            }
        }

        public string TightnessMsgItem
        {
            get
            {
                return "压力值下降(或上升)不得超过试验压力的1% ";
            }
        }

        public string InsulationResistanceMsgItem
        {
            get
            {
                return LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INSULATIONRESISTANCEMSGITEM");
            }
        }

        #region [ICommand Property]



        public IDelegateCommand ActivateCommand
        {
            get;
            private set;
        }

        public IDelegateCommand PressureSensorTypeSelectionChangedCommand { get; private set; }

        public IDelegateCommand ResolutionSelectionChangedCommand { get; private set; }

        public IDelegateCommand ServiceConditionSelectionChangedCommand { get; private set; }

        public IDelegateCommand RangeTextChangedCommand { get; private set; }

        public IDelegateCommand RangeUnitSelectionChangedCommand { get; private set; }

        public IDelegateCommand AccuracySelectionChangedCommand { get; private set; }

        public IDelegateCommand SensorLinearTypeSelectionChangedCommand { get; private set; }

       

        #endregion

        #region [Initialize]

        /// <summary>
        /// Builds a new record for the given UUT configuration. It first looks up the previous
        /// record of the same UUT type and configuration to reuse its device info, profile and lab
        /// devices. It then completes the UUT info, test configuration and calibration info,
        /// attaches them to the record, and creates fresh as-found data on a profile rebuilt from
        /// the device range.
        /// </summary>
        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            UUTConfiguration uutTConfiguration = record.UUTConfiguration;
            CalibrationInfo calibrationInfo = new CalibrationInfo();
            calibrationInfo.CalibrationDeviceList = new System.Collections.ObjectModel.ObservableCollection<LabDevice>();
            UUTBaseInfo uutBaseInfo = new Cal2.DomainModel.Calibration.UUTInfo.Process.RTDIndicatorGaugeInfo();
            CalibrationProfileBase profile = new CalibrationProfileBase();
            Cal2.DomainModel.TestConfiguration.TestProgram.TestProgramConfiguration testProgramConfiguration = new Cal2.DomainModel.TestConfiguration.TestProgram.TestProgramConfiguration();

            // isExistLast tells InitializeUUTBaseInfo whether to keep the carried-over device info
            // or build a fresh one.
            bool isExistLast = false;
            CalibrationRecord lastRecord = null;
            // A failed lookup is handed to ExceptionHelper and then treated like having no
            // previous record, so a new record can still be created.
            try
            {
                lastRecord = CalibrationDataDAO.GetLastCalibrationDataByUUTTypeID(uutTConfiguration.UUTTypeID, uutTConfiguration.ID);

            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex, false);
            }

            // The carried-over profile is stamped with the current user and the current time, so
            // the copy does not keep the earlier record's verifier and date.
            if (lastRecord != null)
            {
                uutBaseInfo = lastRecord.UUTInfo;
                // The UUT type is looked up again by its ID, so the info refers to the helper's
                // type object rather than the copy stored in the last record.
                uutBaseInfo.UUTType = UUTTypeHelper.GetUUTType(lastRecord.UUTInfo.UUTType.UUTTypeID);


                profile = lastRecord.TestData.Profile;
                profile.Verifier = GlobalParam.Instance.LoginUser.FullName;
                profile.CalibrationDate = DateTime.Now;

                calibrationInfo.CalibrationDeviceList = lastRecord.CalibrationInfo.CalibrationDeviceList;
                isExistLast = true;
            }

            // The order matters here: the test configuration takes the finished UUT info, and the
            // calibration info reads its ReceivedDate.
            uutBaseInfo = InitializeUUTBaseInfo(uutBaseInfo, uutTConfiguration, isExistLast);
            testProgramConfiguration = InitializeTestProgramConfiguration(testProgramConfiguration, record, uutTConfiguration, uutBaseInfo, profile);
            calibrationInfo = InitializeCalibrationInfo(calibrationInfo, uutTConfiguration, uutBaseInfo);


            // CalRecord has to be set before the commands and InitializeData below, because they
            // read CalRecord.UUTInfo and CalRecord.TestConfiguration.
            CalRecord = record;

            CalRecord.JJGCalibrationMode = true;

            record.CalibrationInfo = new CalibrationInfo();
            record.CalibrationInfo = calibrationInfo;
            CalRecord.TestConfiguration = new Cal2.DomainModel.TestConfiguration.TestProgram.TestProgramConfiguration();
            CalRecord.TestConfiguration = testProgramConfiguration;
            CalRecord.UUTInfo = new UUTBaseInfo();
            CalRecord.UUTInfo = uutBaseInfo;

            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, CalRecord, View);
            ManageTestDataCommand = new ManageTestDataCommandTM(this);

            // Each data set starts on the new UUT info and profile. InitializeData with true then
            // replaces it with a new instance built on a rebuilt profile, keeping only its
            // DataType, which is then set to AsFoundAndAsLeft.
            CalRecord.AsFoundData = new Cal2.DomainModel.Calibration.TestData.Process.Process_RTD_Indicator_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, new AccuracyGradesSetting());
            CalRecord.AsFoundData = InitializeData(CalRecord.AsFoundData, true);
            CalRecord.AsLeftData = new Cal2.DomainModel.Calibration.TestData.Process.Process_RTD_Indicator_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, new AccuracyGradesSetting());
            CalRecord.AsLeftData = InitializeData(CalRecord.AsLeftData, true);
            CalRecord.AsFoundData.DataType = CalRecord.AsLeftData.DataType = TestDataType.AsFoundAndAsLeft;
            (CalRecord.AsFoundData as Process_RTD_Indicator_TestData).IsAllValueCalculatedValid
          = (CalRecord.AsFoundData as Process_RTD_Indicator_TestData).IsAllValueCalculatedValid = false;

            // After this line only AsFoundData is kept, so Calculate, FormLoad and
            // RefreshErrorLineData work on the as-found data of a new record.
            CalRecord.AsLeftData = null;
            // When a previous record was used and TestData is set, TestData's profile is pointed
            // at the configuration profile that InitializeData has just rebuilt.
            if (isExistLast)
            {
                if (CalRecord.TestData != null)
                    CalRecord.TestData.Profile = CalRecord.TestConfiguration.Profile;
            }


            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PRO_NEWRTDINDICATORCALRECORD");
        }


        /// <summary>
        /// Fills the calibration info for a new record. It keeps the passed object, or makes a new
        /// one when it is null, so the lab device list carried over by the caller is kept. The
        /// industry norm list is rebuilt from the configuration, and the certificate number,
        /// verification date, audit state and upload state are cleared, so none of them carry over
        /// from the previous record.
        /// </summary>
        private CalibrationInfo InitializeCalibrationInfo(CalibrationInfo x, UUTConfiguration uutTConfiguration, UUTBaseInfo uutBaseInfo)
        {
            CalibrationInfo calibrationInfo = new CalibrationInfo();

            if (x != null)
            {
                calibrationInfo = x;
            }

            calibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();

            if (uutTConfiguration.IndustryNorms != null)
            {
                // Each norm of the configuration is wrapped in a SerializableIndustryNorm; the
                // first norm in the list then becomes the record's norm code and name.
                for (int indexOfIndustryNorm = 0; indexOfIndustryNorm < uutTConfiguration.IndustryNorms.Count; indexOfIndustryNorm++)
                {
                    SerializableIndustryNorm sin = new SerializableIndustryNorm(uutTConfiguration.IndustryNorms.ToList()[indexOfIndustryNorm]);
                    calibrationInfo.IndustryNormList.Add(sin);
                }
            }

            if (calibrationInfo.IndustryNormList != null && calibrationInfo.IndustryNormList.Count > 0)
            {
                calibrationInfo.IndustryNormCode = calibrationInfo.IndustryNormList[0].Code;
                calibrationInfo.IndustryNormName = calibrationInfo.IndustryNormList[0].Name;
            }

            // SetRecordNo receives the device info, so the record number can depend on it; the
            // certificate number starts empty.
            SetRecordNo(calibrationInfo, uutBaseInfo);

            calibrationInfo.CertificateNo = "";

            InitializeCalibrationInterval(calibrationInfo, uutBaseInfo);

            calibrationInfo.CalibrationDate = DateTime.Now;

            calibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();

            // The due date is the calibration date plus the interval value, counted in the chosen
            // interval type. It reads CalIntervalValue.Value, so InitializeCalibrationInterval has
            // to run before this line.
            calibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(calibrationInfo.CalibrationDate, calibrationInfo.CalIntervalValue.Value, calibrationInfo.CalIntervalDateTypeObject);

            calibrationInfo.VerificationDate = null;

            calibrationInfo.ReceivedDate = uutBaseInfo.ReceivedDate;

            Cal2.DataAccess.GlobalDAO.GetEnvironmentInfo(calibrationInfo);
            calibrationInfo.WordsOfCertificate = GlobalParam.Instance.PressureSensor.WordsOfCertificate;
            // The verifier is the logged-in user, and the default laboratory below is looked up by
            // that same user's ID.
            calibrationInfo.Verifier = GlobalParam.Instance.LoginUser.FullName;

            calibrationInfo.Auditor = null;
            calibrationInfo.AuditStatus = null;

            calibrationInfo.UploadStatus = null;
            calibrationInfo.UploadDate = null;

            //根据 操作员获取默认实验室，该操作员必须拥有相关权限，如校核员拥有校核权限等
            calibrationInfo.LabInfo = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);

            // New records get the Calibration business type, whereas CreateByCalibrationRecord
            // turns an Unknow type into Verification.
            calibrationInfo.BusinessType = BusinessType.Calibration;

            return calibrationInfo;
        }



        /// <summary>
        /// Points the test configuration at this record, its UUT configuration and its single UUT
        /// info, each wrapped in a one-element collection. It uses the given profile, or a blank
        /// one when the profile is null, and keeps the passed object when it is not null.
        /// </summary>
        private TestProgramConfiguration InitializeTestProgramConfiguration(TestProgramConfiguration x, CalibrationRecord calibrationRecord, UUTConfiguration uutConfiguration, UUTBaseInfo uutBaseInfo, Cal2.DomainModel.Calibration.Profiles.CalibrationProfileBase profile)
        {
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

            testProgramConfiguration.CalibrationRecords = new System.Collections.ObjectModel.ObservableCollection<CalibrationRecord>() { calibrationRecord };

            testProgramConfiguration.Configuration = uutConfiguration;

            if (uutConfiguration.CurrentUUTType != null)
            {
                testProgramConfiguration.UUTType = uutConfiguration.CurrentUUTType;
            }

            testProgramConfiguration.CallEntry = Cal2.DomainModel.TestConfiguration.TestProgram.TestProgramConfiguration.TestProgramCallEntry.DataCenter;

            testProgramConfiguration.UUTObjects = new System.Collections.ObjectModel.ObservableCollection<UUTBaseInfo>() { uutBaseInfo };

            return testProgramConfiguration;
        }


        /// <summary>
        /// Returns the device info for a new record. Without a previous record, the passed info is
        /// dropped and a fresh RTD indicator info is built with an empty name and factory number,
        /// the configuration's UUT type and default list entries.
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
                uutBaseInfo = new Cal2.DomainModel.Calibration.UUTInfo.Process.RTDIndicatorGaugeInfo();
                uutBaseInfo.UUTType = uutConfiguration.CurrentUUTType;
                uutBaseInfo.SubUUTType = UUTTypeHelper.GetUUTSubType(10060010);
                uutBaseInfo.UUTName = string.Empty;
                uutBaseInfo.FactoryNo = string.Empty;


                RTDIndicatorGaugeInfo pgi = uutBaseInfo as RTDIndicatorGaugeInfo;
                if (ServiceConditionList != null && ServiceConditionList.Count > 0)
                {
                    // FirstOrDefault gives null if the ID of the default service condition is not
                    // in the list.
                    pgi.ServiceCondition = ServiceConditionList.Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault();
                }
                if (WorkMediumList != null && WorkMediumList.Count > 0)
                {
                    pgi.WorkMeidum = WorkMediumList[0];
                }
            }
            // A stored sub-type is looked up again by its ID so the info holds the helper's
            // instance; a missing sub-type falls back to the fixed one.
            if (uutBaseInfo.SubUUTType == null)
                uutBaseInfo.SubUUTType = UUTTypeHelper.GetUUTSubType(30002010);//RTD热电阻
            else
                uutBaseInfo.SubUUTType = UUTTypeHelper.GetUUTSubType(uutBaseInfo.SubUUTType.UUTTypeID);



            RTDIndicatorGaugeInfo pti = uutBaseInfo as RTDIndicatorGaugeInfo;


            // This line runs in both branches, so the service condition ends as the global default
            // and replaces any value picked above or carried from the last record.
            pti.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;


            return uutBaseInfo;
        }


        /// <summary>
        /// Takes a saved record for editing. It fills in a test configuration when the record has
        /// none, and defaults the business type and the industry norm. It swaps the service
        /// condition for the list entry with the same ID, so the bound value is one of the list's
        /// own objects. It then links both data sets to the record's UUTInfo and rebuilds the
        /// command objects.
        /// </summary>
        public override void CreateByCalibrationRecord(CalibrationRecord record)
        {

            IsNew = false;
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PRO_EDITRTDINDICATORCALRECORD");
            CalRecord = record;
            if (CalRecord.TestConfiguration == null)
            {
                CalRecord.TestConfiguration = new TestProgramConfiguration();
                CalRecord.TestConfiguration.CalibrationRecords = new System.Collections.ObjectModel.ObservableCollection<CalibrationRecord> { CalRecord };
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



            RTDIndicatorGaugeInfo pressureInfo = CalRecord.UUTInfo as RTDIndicatorGaugeInfo;


            // Matching is by ID, and the list's own instance is used; if no entry matches, the
            // stored object stays.
            for (int i = 0; i < ServiceConditionList.Count; i++)
            {
                if (pressureInfo.ServiceCondition.ID == ServiceConditionList[i].ID)
                {
                    pressureInfo.ServiceCondition = ServiceConditionList[i];
                    break;
                }
            }
            // An Unknown condition falls back to the global default; FirstOrDefault yields null if
            // that ID is missing from the list.
            if (pressureInfo.ServiceCondition == ServiceConditionType.Unknown && ServiceConditionList != null)
                pressureInfo.ServiceCondition = ServiceConditionList.Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault();
            if (string.IsNullOrEmpty(pressureInfo.WorkMeidum))
                pressureInfo.WorkMeidum = WorkMediumList[0];

            // Each existing data set is given the record's UUTInfo object, so the data and the
            // record share one device info; IsCalculation is set when either data set exists.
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
            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, CalRecord, View);
            ManageTestDataCommand = new ManageTestDataCommandTM(this);

        }


        /// <summary>
        /// Runs when the view activates through ActivateCommand. It applies the global accuracy
        /// grades to each existing data set and records which data sets exist. It swaps the
        /// pressure sensor fields for matching list entries and lets the base load. It then builds
        /// the test item lists and sets the cycle columns.
        /// </summary>
        public override void FormLoad()
        {
            // The cast yields null unless UUTInfo is a PressureSensorInfo; in that case the
            // matching block below is skipped.
            PressureSensorInfo pti = CalRecord.UUTInfo as PressureSensorInfo;

            if (CalRecord.AsFoundData != null)
            {
                CalRecord.AsFoundData.AccuracyGrades = GlobalParam.Instance.PressureSensor.Accuracy;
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




            if (pti != null)
            {
                //load 业务条件
                pti.ServiceCondition = ServiceConditionList.Where(t => t.ID == pti.ServiceCondition.ID).FirstOrDefault();
                // Accuracy is replaced by the AccuracyList entry with the same FSPercent, which is
                // what lets Degrade find the current grade in the list.
                pti.Accuracy = AccuracyList.Where(t => t.FSPercent == pti.Accuracy.FSPercent).FirstOrDefault();
                pti.SensorType = PressureSensorTypeList.Where(t => t.TypeID == pti.SensorType.TypeID).FirstOrDefault();
                //默认首元素
                if (string.IsNullOrEmpty(pti.PowerSupplyUnit))
                    pti.PowerSupplyUnit = PowerSupplyUnitList.FirstOrDefault().Name;
                pti.OutputSignalUnit = OutputSignalUnitList.Where(t => t.Name == pti.OutputSignalUnit).FirstOrDefault().Name;
            }



            // base.FormLoad runs after the list matching and before the test items are built.
            base.FormLoad();
            InitialTestItem(CalRecord.AsFoundData);
            InitialTestItem(CalRecord.AsLeftData);
            //设置循环次数
            if (CalRecord.TestData.Profile.Cycles == 3)
            {
                // A Cycles value of 3 shows all three columns, 2 hides the third, and any other
                // value, including 0, shows only the first. InitilizeProfile applies the same rule
                // from the configuration profile.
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
        /// 试验项目计算
        /// </summary>
        /// <param name="isShowMessage"></param>
        /// <returns></returns>
        public override bool Calculate(bool isShowMessage)
        {
            // When the base calculation succeeds, the as-left data decide the result if they
            // exist, otherwise the as-found data do. A failing result sets IsShowDegrade, which
            // offers a lower accuracy grade.
            bool result = base.Calculate(isShowMessage);
            if (result)
            {
                Process_RTD_Indicator_TestData testData;
                if (CalRecord.AsLeftData != null)
                {
                    testData = CalRecord.AsLeftData as Process_RTD_Indicator_TestData;
                }
                else
                {
                    testData = CalRecord.AsFoundData as Process_RTD_Indicator_TestData;
                }
                IsShowDegrade = !testData.GetIsDataCalcPass();
            }
            return result;

        }

        /// <summary>
        /// Steps to lower accuracy grades in AccuracyList order until the data pass, keeping the
        /// first grade in OriginalAccuracy. On each pass through the loop, a grade equal to entry i
        /// moves to entry i+1 and the data are recalculated. The moved grade then matches at the
        /// next i, so the loop descends one grade per pass. For example, with the list 0.1, 0.25,
        /// 0.5 and grade 0.1, i=0 sets 0.25; if that still fails, i=1 sets 0.5. The first passing
        /// grade is offered to the user, and answering No restores the original grade.
        /// </summary>
        public override void Degrade()
        {
            Cal2.DomainModel.Calibration.UUTInfo.PressureSensorInfo dialInfo = CalRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureSensorInfo;
            dialInfo.OriginalAccuracy = dialInfo.Accuracy;

            //按照传感器系统出厂配置中的精度等级的顺序，依次递减选择。
            for (int i = 0; i < AccuracyList.Count - 1; i++)
            {
                if (dialInfo.Accuracy == AccuracyList[i])
                {
                    dialInfo.Accuracy = AccuracyList[i + 1];
                }
                Calculate(false);
                if (IsShowDegrade == false)
                {
                    IsShowCancelDegrade = true;
                    //提示降级成功并显示被校方的分度值
                    if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADESUCCESS"), (dialInfo.Accuracy))) == MessageBoxResult.Yes)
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
            // The list ran out without a passing grade, so the user is told and the original grade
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
        /// Restores the grade saved by Degrade, clears the saved copy and recalculates without
        /// messages; CancelDegrade calls this before the base cancel runs.
        /// </summary>
        private void CancelDegradeNotSave()
        {
            PressureSensorInfo pressureInfo = CalRecord.UUTInfo as PressureSensorInfo;
            pressureInfo.Accuracy = pressureInfo.OriginalAccuracy;
            pressureInfo.OriginalAccuracy = null;
            IsShowCancelDegrade = false;
            Calculate(false);
        }

        public override void NewCalibration()
        {

            base.NewCalibration();
        }


        /// <summary>
        /// Lets the user edit the profile on a clone of TestData.Profile. The clone is null unless
        /// that profile is an RTDIndicatorCalibrationProfile.
        /// </summary>
        public override void NewCalibrationProfile()
        {
            if (CalRecord.TestData == null)
                return;

            CalibrationProfileBase profile = CalRecord.TestData.Profile.Clone() as Cal2.DomainModel.Calibration.Profiles.Process.RTDIndicatorCalibrationProfile;


            if (CalRecord.UUTInfo == null)
                return;

            Cal2.DomainModel.UUT uut = CalRecord.UUTInfo.ConvertToUUT();

            // Once the record already has a Pass or UnPass result, the helper is told not to apply
            // the current set point number.
            bool isApplyCurrentSetPointNumber = true;
            if (CalRecord.CalibrationInfo != null)
            {
                if (CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.Pass ||
                     CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.UnPass)
                    isApplyCurrentSetPointNumber = false;
            }


            UUTCalProfileHelper helper = new UUTCalProfileHelper(uut, profile, true, isApplyCurrentSetPointNumber, MyViewWindow, string.Empty);
            // If the helper is not confirmed, the profile and the data stay untouched.
            if (!helper.IsOK)
                return;
            profile = helper.Profile;
            // IsCalculation is cleared because the profile changed; both data sets then receive
            // the same profile object and are initialized again from it.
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
        /// Turns each full-scale percent in the global pressure sensor settings into a
        /// verification-level accuracy. The list keeps that order, which is the order Degrade steps
        /// through.
        /// </summary>
        private void InitializeAccuracyList()
        {
            AccuracyList = new System.Collections.ObjectModel.ObservableCollection<PressureAccuracy>();
            double[] strArray = GlobalParam.Instance.PressureSensor.Accuracy.AccuracyList.ToArray<double>();
            for (int index = 0; index < strArray.Length; ++index)
            {
                PressureAccuracy pressureAccuracy = new PressureAccuracy();
                pressureAccuracy.FSPercent = strArray[index];
                pressureAccuracy.Type = AccuracyType.VerificationLevel;
                AccuracyList.Add(pressureAccuracy);
            }
        }
       


        /// <summary>
        /// Brings one data set in line with the current device info. With initialAllInfo, the data
        /// are replaced by a new instance on the rebuilt configuration profile, keeping only the
        /// old DataType, and the profile and test items are then initialized. Without it, the same
        /// object is kept and only its digits, accuracy grades and result state are refreshed. Null
        /// data are returned unchanged.
        /// </summary>
        public override Cal2.DomainModel.Calibration.TestData.TestDataBase InitializeData(Cal2.DomainModel.Calibration.TestData.TestDataBase data, bool initialAllInfo)
        {
            RTDIndicatorGaugeInfo pInfo = CalRecord.UUTInfo as RTDIndicatorGaugeInfo;

            // The configuration profile is rebuilt from the device range only on a full rebuild,
            // which resets cycles to 1 and set points to 5.
            if (initialAllInfo)
                CalRecord.TestConfiguration.Profile = InitializeProfile(pInfo);
            if (data != null)
            {
                TestDataType oldType = data.DataType;
                if (initialAllInfo)
                {
                    data = new Cal2.DomainModel.Calibration.TestData.Process.Process_RTD_Indicator_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, GlobalParam.Instance.PressureSensor.Accuracy);

                }
                data.DataType = oldType;
                data.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(pInfo.Resolution);
                // The reference readings always carry one decimal digit more than the device
                // readings derived from the resolution.
                data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;
                data.AccuracyGrades = GlobalParam.Instance.PressureSensor.Accuracy;
                // The result goes back to InCalibration in both modes, so any edit drops an
                // earlier pass or fail until the next calculation.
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
        /// Creates a fresh data set of the given type on a configuration profile rebuilt from the
        /// device range, then initializes the profile and test items the same way a full
        /// InitializeData does.
        /// </summary>
        public override TestDataBase NewTestData(TestDataType dataType)
        {
            RTDIndicatorGaugeInfo pInfo = CalRecord.UUTInfo as RTDIndicatorGaugeInfo;

            CalRecord.TestConfiguration.Profile = InitializeProfile(pInfo);
            TestDataBase data = new Cal2.DomainModel.Calibration.TestData.Process.Process_RTD_Indicator_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, GlobalParam.Instance.PressureSensor.Accuracy);

            data.DataType = dataType;
            data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;
            data.TestResult = CalibrationRecordTestItemStatus.InCalibration;

            data.Profile = CalRecord.TestConfiguration.Profile;
            InitilizeProfile(data);
            InitialTestItem(data);

            return data;
        }


        /// <summary>
        /// 初始化检定项列表
        /// </summary>
        /// <param name="testdata"></param>
        private void InitialTestItem(TestDataBase testdata)
        {
            // Null data sets are skipped, so callers can pass AsFoundData or AsLeftData without
            // checking them first.
            if (testdata == null)
                return;
            RTDIndicatorGaugeInfo dialInfo;
            dialInfo = CalRecord.UUTInfo as RTDIndicatorGaugeInfo;
            ObservableCollection<Cal2.DomainModel.TestConfiguration.CalibrationItem> calItemList = new ObservableCollection<Cal2.DomainModel.TestConfiguration.CalibrationItem>();
            // Without a stored item config, an empty config is created and the data get no items.
            // Otherwise only the items for the device's current service condition are passed on,
            // which is why a service condition change runs this again.
            if (CalRecord.CalibrationInfo.CalibrationItemConfig == null)
            {
                CalRecord.CalibrationInfo.CalibrationItemConfig = new ObservableCollection<CalibrationItem>(calItemList);

            }
            else
                calItemList = new ObservableCollection<CalibrationItem>(CalRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.ServiceCondition == dialInfo.ServiceCondition).ToList());


            Process_RTD_Indicator_TestData pressureData = testdata as Process_RTD_Indicator_TestData;
            if (pressureData != null)
            {
                pressureData.InitialCalibrationItems(calItemList);
            }
        }




        /// <summary>
        /// Reuses TestData's profile object when it is an RTD indicator profile, otherwise makes a
        /// new one, and overwrites it in place. Range and unit come from the device info, with one
        /// cycle, five set points and symmetric division, and the set points are then generated
        /// again. Because the object may be reused, every holder of that profile sees these values.
        /// </summary>
        private Cal2.DomainModel.Calibration.Profiles.Process.RTDIndicatorCalibrationProfile InitializeProfile(Cal2.DomainModel.Calibration.UUTInfo.Process.RTDIndicatorGaugeInfo pInfo)
        {
            Cal2.DomainModel.Calibration.Profiles.Process.RTDIndicatorCalibrationProfile profile = new Cal2.DomainModel.Calibration.Profiles.Process.RTDIndicatorCalibrationProfile();

            if (CalRecord.TestData != null && CalRecord.TestData.Profile != null && CalRecord.TestData.Profile is Cal2.DomainModel.Calibration.Profiles.Process.RTDIndicatorCalibrationProfile)
            {
                profile = CalRecord.TestData.Profile as Cal2.DomainModel.Calibration.Profiles.Process.RTDIndicatorCalibrationProfile;
            }


            profile.UpValue = pInfo.UpValue;
            profile.DownValue = pInfo.DownValue;
            profile.ValueUnit = pInfo.UnitSelected.Display;
            profile.Cycles = 1;
            profile.SetPointNumber = 5;
            profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;

            profile.Points = profile.AutoDivideSetPoints(CalRecord.UUTConfiguration);

            return profile;
        }

        /// <summary>
        /// Lets the data set prepare its own profile, makes that profile the configuration profile,
        /// and sets the cycle column flags from its Cycles count by the same rule as FormLoad.
        /// </summary>
        protected override void InitilizeProfile(TestDataBase data)
        {
            if (data == null)
                return;
            Process_RTD_Indicator_TestData pdata = data as Process_RTD_Indicator_TestData;
            if (pdata != null)
            {
                pdata.InitilizeProfile(true);
            }


            CalRecord.TestConfiguration.Profile = pdata.Profile;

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
        /// Runs InitializeData on each data set that exists: true rebuilds the profile and the
        /// data, while false only refreshes digits, accuracy and result state.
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
        #endregion

        #region [Validate]
        /// <summary>
        /// Adds RTD indicator checks to the base checks and appends one line per problem to
        /// errorMessage. result starts from the base outcome and can only change to false
        /// afterwards.
        /// </summary>
        public override bool ValidBaseInfo(ref string errorMessage)
        {
            bool result = true;
            result = base.ValidBaseInfo(ref errorMessage);

            RTDIndicatorGaugeInfo pInfo = CalRecord.UUTInfo as RTDIndicatorGaugeInfo;

            if (String.IsNullOrEmpty(pInfo.UUTName))
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_UUTNAME") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            if (pInfo.ServiceCondition == ServiceConditionType.Unknown)
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_USECONDITION") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }

            // The range fails on NaN, or when either bound is above zero and the lower bound is
            // not below the upper one. For example, 0..100 passes, 100..100 fails, and 0..0 passes
            // because neither bound is above zero.
            if (double.IsNaN(pInfo.DownValue) || double.IsNaN(pInfo.UpValue) || ((pInfo.DownValue > 0 || pInfo.UpValue > 0) && pInfo.DownValue >= pInfo.UpValue))
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            // The resolution has to be a positive number; NaN, 0 and negative values are rejected.
            if (Double.IsNaN(pInfo.Resolution) || pInfo.Resolution <= 0)
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_RESOLUTION") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }

            return result;
        }
        #endregion

        #region [Bind Calibration Equipment]
        /// <summary>
        /// Left empty, so no equipment data are bound for this device type.
        /// </summary>
        public override void InitialBindingPressureData(TestDataBase testData)
        {

        }
        #endregion

        #region [Property Change]
        /// <summary>
        /// Sensor type and service condition changes only rebuild the test item lists; the entered
        /// values stay.
        /// </summary>
        private void PressureSensorTypeSelectionChanged()
        {
            InitialTestItem(CalRecord.AsFoundData);
            InitialTestItem(CalRecord.AsLeftData);
        }

        /// <summary>
        /// Resolution changes keep the readings and refresh their digit counts; nothing happens
        /// until the device info exists.
        /// </summary>
        private void ResolutionSelectionChanged()
        {
            if (CalRecord.UUTInfo == null)
                return;
            RedoInitializeTestData(false);
        }

        private void ServiceConditionSelectionChanged()
        {
            InitialTestItem(CalRecord.AsFoundData);
            InitialTestItem(CalRecord.AsLeftData);

        }
        /// <summary>
        /// Range edits rebuild the profile and data only for new records, so editing the range of a
        /// saved record keeps its entered readings.
        /// </summary>
        private void RangeTextChanged()
        {
            if (IsNew)
            {
                RedoInitializeTestData(true);
            }
        }

        /// <summary>
        /// The range unit follows the unit of the lower bound, and the existing data then get
        /// refreshed digits and accuracy.
        /// </summary>
        private void RangeUnitSelectionChanged()
        {
            PressureSensorInfo pressureInfo = CalRecord.UUTInfo as PressureSensorInfo;
            pressureInfo.Range.Unit = Cal2.MetrologyBase.Unit.GetUnit(pressureInfo.Range.Down.SUnit);
            RedoInitializeTestData(false);
        }

        private void AccuracySelectionChanged()
        {
            RedoInitializeTestData(false);

        }


        #endregion
        #region  RTD代码

        /// <summary>
        /// Signal types and temperature units for the RTD part of the form, both filled in the
        /// constructor.
        /// </summary>
        private List<RTDSignalType> _RTDSensorTypeList;
        public List<RTDSignalType> RTDSensorTypeList
        {
            get { return _RTDSensorTypeList; }
            set { SetPropertyValue<List<RTDSignalType>>(ref _RTDSensorTypeList, value, "RTDSensorTypeList"); }
        }
        public List<Selbera.Domain.Unit> TemperatureUnitList
        {
            get { return _TemperatureUnitList; }
            set { SetPropertyValue<List<Selbera.Domain.Unit>>(ref _TemperatureUnitList, value, "TemperatureUnitList"); }
        }
        private List<Selbera.Domain.Unit> _TemperatureUnitList;

        /// <summary>
        /// Sets the chart axes from the output range and the full-scale accuracy. For each data set
        /// with a Pass or UnPass result, it builds the titles and error points. Data sets that are
        /// missing or have no result get null points, and so do data sets whose points all have
        /// zero tolerance.
        /// </summary>
        public override void RefreshErrorLineData()
        {
            IsShowErrorLineDataLable = GlobalParam.Instance.IsShowErrorLineDataLable;

            RTDIndicatorGaugeInfo pInfo = CalRecord.UUTInfo as RTDIndicatorGaugeInfo;

            SetHorizontalByRange(pInfo.OutputRangeUp, pInfo.OutputRangeDown);
            SetVerticalRangeByAccuracy(pInfo.OutputRangeUp, pInfo.OutputRangeDown, pInfo.FullScaleAccuracy);

            if (CalRecord.AsFoundData != null)
            {
                CalibrationRecordTestItemStatus status = CalRecord.AsFoundData.IsPass();
                if ((status == CalibrationRecordTestItemStatus.Pass || status == CalibrationRecordTestItemStatus.UnPass))
                {
                    Process_RTD_Indicator_TestData temp = CalRecord.AsFoundData as Process_RTD_Indicator_TestData;
                    //AsFoundChartTitle
                    AsFoundChartTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_TITLE_WITHDATATYPE"), LanguageHelper.Instance.GetString(UUTTypeHelper.GetUUTType(temp.UUTInfo.UUTType.UUTTypeID).ResxName), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ASFOUNDDATA"));
                    // Both unit strings are empty, so the header texts are formatted without a
                    // unit.
                    string verUnit = "";
                    string horiUnit = "";
                    AsFoundChartHorTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_HORITIALHEADER"), verUnit);
                    AsFoundChartVerTitle = CombineVerticalHeader(horiUnit);





                    ObservableCollection<ChartPoint> point = Process_RTD_Indicator_TestData.GetChartPointList(temp);
                    // When every point has zero tolerance, the point list is dropped and the chart
                    // is left empty.
                    if (point.All(p => p.Tolerance == 0))
                        AsFoundChartPoint = null;
                    else
                        AsFoundChartPoint = point;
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
                CalibrationRecordTestItemStatus status = CalRecord.AsLeftData.IsPass();
                if ((status == CalibrationRecordTestItemStatus.Pass || status == CalibrationRecordTestItemStatus.UnPass))
                {
                    Process_RTD_Indicator_TestData temp = CalRecord.AsLeftData as Process_RTD_Indicator_TestData;

                    AsLeftChartTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_TITLE_WITHDATATYPE"), LanguageHelper.Instance.GetString(UUTTypeHelper.GetUUTType(temp.UUTInfo.UUTType.UUTTypeID).ResxName), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_AsLeftDATA"));

                    string verUnit = "";
                    string horiUnit = "";

                    AsLeftChartHorTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_HORITIALHEADER"), verUnit);
                    AsLeftChartVerTitle = CombineVerticalHeader(horiUnit);

                    ObservableCollection<ChartPoint> point = Process_RTD_Indicator_TestData.GetChartPointList(temp);
                    if (point.All(p => p.Tolerance == 0))
                        AsLeftChartPoint = null;
                    else
                        AsLeftChartPoint = point;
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

        /// <summary>
        /// Sets a symmetric vertical range of 2.2 times the accuracy percent. RefreshErrorLineData
        /// passes the full-scale accuracy as the third argument. hspan is the span times that
        /// percent, and dividing it by the span and multiplying by 100 returns the absolute
        /// percent. For example, up 100, down 0 and 0.5 give hspan 0.5, h 0.5 and a range of -1.1
        /// to 1.1. When up equals down, the division is 0/0 and the ranges become NaN. The current,
        /// minimum and maximum ranges all get the same values.
        /// </summary>
        public void SetVerticalRangeByAccuracy(double up, double down, double resolution)
        {
            double hspan = Math.Abs(up - down) * resolution * 0.01;
            double h = Math.Abs(hspan / (up - down) * 100);
            Microsoft.Research.DynamicDataDisplay.Charts.Range<double> vert1 = new Microsoft.Research.DynamicDataDisplay.Charts.Range<double>(-h, h);
            this.VerticalRange = new Microsoft.Research.DynamicDataDisplay.Charts.Range<double>(vert1.Min * 2.2, vert1.Max * 2.2);
            this.MinVerticalRange = new Microsoft.Research.DynamicDataDisplay.Charts.Range<double>(vert1.Min * 2.2, vert1.Max * 2.2);
            this.MaxVerticalRange = new Microsoft.Research.DynamicDataDisplay.Charts.Range<double>(vert1.Min * 2.2, vert1.Max * 2.2);
        }



        #endregion
    }
}
