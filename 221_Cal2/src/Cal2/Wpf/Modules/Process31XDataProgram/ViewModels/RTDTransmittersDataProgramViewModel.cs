/*
 * Drives the data-entry screen for an RTD transmitter calibration record. It builds a new record,
 * optionally seeded from the device's last saved calibration, or takes over an existing one, then
 * keeps the UUT info, the calibration profile and the as-found/as-left test data in step as the
 * user edits. InitializeCalibrationRecord or CreateByCalibrationRecord must run first, because
 * nearly every other member reads CalRecord; FormLoad then rebinds selections, builds test items
 * and sets cycle visibility. Selection-changed commands either rebuild only the test items,
 * refresh digits and grades, or regenerate profile and data. Calculate, Degrade and CancelDegrade
 * cooperate through the UUT's Accuracy and OriginalAccuracy, and RefreshErrorLineData derives
 * chart axes and points from calculated data.
 */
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
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.DataProgramBase.DataStruct;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.Wpf.Modules.DataProgramBase.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Microsoft.Research.DynamicDataDisplay.Charts;
using Cal2Chart.Helper;
using Selbera.Domain;

namespace Cal2.Wpf.Modules.Process31XDataProgram.ViewModels
{
    using UUT = Cal2.DomainModel.UUT;
    /// <summary>
    /// NonShared makes MEF create a separate instance for each import, so each opened record gets
    /// its own view model state; the export string is the contract this view model is registered
    /// under.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModelAttribute("Cal2DataProgram_RTDTransmittersVM")]
    public class RTDTransmittersDataProgramViewModel : DataProgramViewModelBase
    {
        #region Private Variables 

        /// <summary>
        /// Fixed view name assigned in the constructor and exposed read-only through View; the
        /// command wrappers also receive it.
        /// </summary>
        private string _View;
        private string _Title;
        private ManageUUTInfoCommandTM _ManageUUTInfoCommand;
        private ManageStandardCommandTM _ManageStandardCommand;
        private ManageLabInfoCommandTM _ManageLabInfoCommand;
        private ManageTestDataCommandTM _ManageTestDataCommand;
        /// <summary>
        /// Pressure unit names offered for the range unit selector, loaded once in the constructor.
        /// </summary>
        private string[] _UUTRangeUnit;
        private List<ServiceConditionType> _ServiceConditionList;
        /// <summary>
        /// Accuracy grades in the order of the global pressure-sensor setting; Degrade walks this
        /// order.
        /// </summary>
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
        /// Visibility flags for the three cycle columns, derived from the profile's Cycles count by
        /// FormLoad and InitilizeProfile.
        /// </summary>
        private bool _IsShowCycle1Data;
        private bool _IsShowCycle2Data;
        private bool _IsShowCycle3Data;
        #endregion

        #region Public Properties
        public override string View { get { return _View; } }
        /// <summary>
        /// Window caption; set to the new-record text by InitializeCalibrationRecord and to the
        /// edit-record text by CreateByCalibrationRecord.
        /// </summary>
        public string Title
        {
            get { return _Title; }
            set { SetPropertyValue(ref _Title, value, () => Title); }
        }
        /// <summary>
        /// The three dialog wrappers capture CalRecord when constructed, so both initializers
        /// recreate them after assigning the record; a wrapper built earlier would still point at
        /// the old record.
        /// </summary>
        public ManageUUTInfoCommandTM ManageUUTInfoCommand
        {
            get { return _ManageUUTInfoCommand; }
            set { SetPropertyValue(ref _ManageUUTInfoCommand, value, () => ManageUUTInfoCommand); }
        }
        public ManageStandardCommandTM ManageStandardCommand
        {
            get { return _ManageStandardCommand; }
            set { SetPropertyValue(ref _ManageStandardCommand, value, () => ManageStandardCommand); }
        }
        public ManageLabInfoCommandTM ManageLabInfoCommand
        {
            get { return _ManageLabInfoCommand; }
            set { SetPropertyValue(ref _ManageLabInfoCommand, value, () => ManageLabInfoCommand); }
        }
        public ManageTestDataCommandTM ManageTestDataCommand
        {
            get { return _ManageTestDataCommand; }
            set { SetPropertyValue(ref _ManageTestDataCommand, value, () => ManageTestDataCommand); }
        }
        public string[] UUTRangeUnit
        {
            get { return _UUTRangeUnit; }
            set { SetPropertyValue(ref _UUTRangeUnit, value, () => UUTRangeUnit); }
        }
        public List<ServiceConditionType> ServiceConditionList
        {
            get { return _ServiceConditionList; }
            set { SetPropertyValue(ref _ServiceConditionList, value, () => ServiceConditionList); }
        }
        /// <summary>
        /// FormLoad swaps the UUT's accuracy for the entry here with the same FSPercent, so Degrade
        /// can find the current grade in this list and step to the next one.
        /// </summary>
        public ObservableCollection<PressureAccuracy> AccuracyList
        {
            get { return _AccuracyList; }
            set { SetPropertyValue(ref _AccuracyList, value, () => AccuracyList); }
        }
        public ObservableCollection<string> WorkMediumList
        {
            get { return _WorkMediumList; }
            set { SetPropertyValue(ref _WorkMediumList, value, () => WorkMediumList); }
        }
        public List<PressureSensorType> PressureSensorTypeList
        {
            get { return _PressureSensorTypeList; }
            set { SetPropertyValue(ref _PressureSensorTypeList, value, () => PressureSensorTypeList); }
        }
        /// <summary>
        /// Decade steps from 1 down to 0.00001; choosing one runs ResolutionSelectionChanged, which
        /// refreshes decimal digits without regenerating the profile.
        /// </summary>
        public ObservableCollection<double> ResolutionList
        {
            get { return _ResolutionList; }
            set { SetPropertyValue(ref _ResolutionList, value, () => ResolutionList); }
        }
        public List<SensorLinearType> SensorLinearTypeList
        {
            get { return _SensorLinearTypeList; }
            set { SetPropertyValue(ref _SensorLinearTypeList, value, () => SensorLinearTypeList); }
        }
        public List<SensorWorkLine> SensorWorkLineList
        {
            get { return _SensorWorkLineList; }
            set { SetPropertyValue(ref _SensorWorkLineList, value, () => SensorWorkLineList); }
        }
        public List<ElectricSignalUnit> OutputSignalUnitList
        {
            get { return _OutputSignalUnitList; }
            set { SetPropertyValue(ref _OutputSignalUnitList, value, () => OutputSignalUnitList); }
        }
        public List<ElectricSignalUnit> PowerSupplyUnitList
        {
            get { return _PowerSupplyUnitList; }
            set { SetPropertyValue(ref _PowerSupplyUnitList, value, () => PowerSupplyUnitList); }
        }
        public bool IsLinearSensor
        {
            get { return _IsLinearSensor; }
            set { SetPropertyValue(ref _IsLinearSensor, value, () => IsLinearSensor); }
        }
        /// <summary>
        /// Set together from the profile's cycle count: three shows all cycles, two hides the
        /// third, and any other count shows only the first.
        /// </summary>
        public bool IsShowCycle1Data { get { return _IsShowCycle1Data; } set { SetPropertyValue(ref _IsShowCycle1Data, value, () => IsShowCycle1Data); } }
        public bool IsShowCycle2Data { get { return _IsShowCycle2Data; } set { SetPropertyValue(ref _IsShowCycle2Data, value, () => IsShowCycle2Data); } }
        public bool IsShowCycle3Data { get { return _IsShowCycle3Data; } set { SetPropertyValue(ref _IsShowCycle3Data, value, () => IsShowCycle3Data); } }


        /// <summary>
        /// Fixed Chinese text for the first appearance-check item, covering nameplate content and
        /// connector marking; it is returned as-is on every read rather than looked up through
        /// LanguageHelper.
        /// </summary>
        public String ApperanceCheckMsgFirstItem
        {
            get
            {
                return @"压力传感器的铭牌应完整、清晰，应具有出厂编号、型号规格、测量范围等信息;
产品名称、准确度等级、制造厂的名称或商标、额定工作电压(或电流)、输出信号、最大过载压力、制造计量器具许可标志及编号
等信息可以根据情况在铭牌上增加，或在附带的技术文件中进行完整说明;差压传感器的高压(十或H) 和低压(一或L)接嘴应有明确的永久性标志。";
            }
        }
        /// <summary>
        /// Fixed text for the second appearance-check item, about the condition and assembly of
        /// parts.
        /// </summary>
        public String ApperanceCheckMsgSecondItem
        {
            get
            {
                return @"压力传感器的配套零部件应完好无损，外观不应有影响计量性能的锈蚀或损伤。各部件应装配牢固，不应有松动、脱焊或接触不良等现象。";
            }
        }
        /// <summary>
        /// Fixed text for the third appearance-check item, about marking of power input and signal
        /// output terminals.
        /// </summary>
        public String ApperanceCheckMsgThirdItem
        {
            get
            {
                // Returned unchanged on every read; no localization lookup is involved.
                return @"压力传感器的电源输入端和信号输出端应有明确的区别标志，在附带的技术文件中应对各端子连线进行完整说明。";
            }
        }
        /// <summary>
        /// Fixed text for the fourth appearance-check item, about the certificate the device must
        /// carry.
        /// </summary>
        public String ApperanceCheckMsgFourthItem
        {
            get
            {
                return @"使用中的压力传感器应有上一周期的检定证书，新制造的压力传感器应有出厂合格证书。";
            }
        }

        /// <summary>
        /// Fixed text stating the tightness criterion as a limit on pressure drop or rise relative
        /// to the test pressure.
        /// </summary>
        public String TightnessMsgItem
        {
            get
            {
                return "压力值下降(或上升)不得超过试验压力的1% ";
            }
        }
        /// <summary>
        /// Unlike the fixed texts above, this one is fetched through LanguageHelper on each read,
        /// so it follows the current UI language.
        /// </summary>
        public String InsulationResistanceMsgItem
        {
            get
            {
                return LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INSULATIONRESISTANCEMSGITEM");
            }
        }

        #endregion

        #region Command
        /// <summary>
        /// Bound from the view; ActivateCommand runs FormLoad, and each of the other assigned
        /// commands maps to one handler in the OnChanged region.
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

        #region Constructor
        /// <summary>
        /// Sets the view name, wires the commands and loads every fixed choice list.
        /// InitializeAccuracyList reads GlobalParam, so global settings must be loaded before this
        /// view model is created.
        /// </summary>
        public RTDTransmittersDataProgramViewModel()
            : base()
        {
            // MEF fills [Import] fields only after the constructor returns, so the visualizer is
            // set once composition has run, before an initializer hands it to the command
            // wrappers.
            _uiVisualizer = null;
            _View = "Cal2UI_PressureDataProgram_RTDTransmitters_DataProgramView";
            ActivateCommand = new DelegateCommand(FormLoad);
            PressureSensorTypeSelectionChangedCommand = new DelegateCommand(PressureSensorTypeSelectionChanged);
            ResolutionSelectionChangedCommand = new DelegateCommand(ResolutionSelectionChanged);
            ServiceConditionSelectionChangedCommand = new DelegateCommand(ServiceConditionSelectionChanged);
            RangeTextChangedCommand = new DelegateCommand(RangeTextChanged);
            RangeUnitSelectionChangedCommand = new DelegateCommand(RangeUnitSelectionChanged);
            AccuracySelectionChangedCommand = new DelegateCommand(AccuracySelectionChanged);
            // Choice lists are filled here rather than in FormLoad because both initializers look
            // up service conditions and work media in them before the form loads.
            this.UUTRangeUnit = PressureUnit.GetPressureUnitValues();
            this.ServiceConditionList = ServiceConditionType.GetServiceConditionType();
            this.WorkMediumList = WorkMediumHelper.GetDefaultData();
            this.PressureSensorTypeList = PressureSensorType.GetAllSensorTypes();
            InitializeAccuracyList();
            this.SensorLinearTypeList = SensorLinearType.GetItems();
            this.SensorWorkLineList = SensorWorkLine.GetItems();
            this.OutputSignalUnitList = ElectricSignalUnit.GetPressureSensorUnits();
            this.PowerSupplyUnitList = ElectricSignalUnit.GetProUnits();
            this.ServiceConditionList = ServiceConditionType.GetServiceConditionType();
            // Offered resolutions, each one tenth of the previous.
            this.ResolutionList = new ObservableCollection<double>() { 1, 0.1, 0.01, 0.001, 0.0001, 0.00001 };
            // RTD signal types and temperature units come from RTDSignalType, alongside the
            // pressure-oriented lists above.
            this.RTDSensorTypeList = RTDSignalType.GetRTDIndicatorSignals();
            this.TemperatureUnitList = RTDSignalType.GetTemperatureList();
        }
        #endregion

        #region Control Methods
        /// <summary>
        /// Filled by MEF composition; passed to the dialog-opening command wrappers so they can
        /// show their windows.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer;
        /// <summary>
        /// Builds a brand-new record around the given configuration. Defaults come from the last
        /// saved calibration of the same UUT type and configuration when one exists, otherwise from
        /// fresh objects. Ends with only as-found data present.
        /// </summary>
        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            UUTConfiguration uutTConfiguration = record.UUTConfiguration;
            CalibrationInfo calibrationInfo = new CalibrationInfo();
            calibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>();
            TestProgramConfiguration testProgramConfiguration = new TestProgramConfiguration();
            UUTBaseInfo uutBaseInfo = new RTDTransmittersGaugeInfo();
            CalibrationProfileBase calibrationProfile = new CalibrationProfileBase();
            bool IsExistLast = false;
            CalibrationRecord lastCalRecord = null;
            try
            {
                // A failed lookup is reported through ExceptionHelper and then treated exactly as
                // if no previous record existed.
                lastCalRecord = CalibrationDataDAO.GetLastCalibrationDataByUUTTypeID(uutTConfiguration.UUTTypeID, uutTConfiguration.ID);
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
            // With a previous record, its UUT info, profile and device list carry over, while the
            // profile's verifier and date are reset to the logged-in user and the current time.
            if (lastCalRecord != null)
            {
                uutBaseInfo = lastCalRecord.UUTInfo;
                uutBaseInfo.UUTType = UUTTypeHelper.GetUUTType(lastCalRecord.UUTInfo.UUTType.UUTTypeID);
                calibrationProfile = lastCalRecord.TestData.Profile;
                calibrationProfile.Verifier = GlobalParam.Instance.LoginUser.FullName;
                calibrationProfile.CalibrationDate = DateTime.Now;
                calibrationInfo.CalibrationDeviceList = lastCalRecord.CalibrationInfo.CalibrationDeviceList;
                IsExistLast = true;
            }
            // UUT info is built first because both the test configuration and the calibration info
            // are given it.
            uutBaseInfo = InitializeUUTBaseInfo(uutBaseInfo, record.UUTConfiguration, IsExistLast);
            testProgramConfiguration = InitializeTestProgramConfiguration(testProgramConfiguration, record, record.UUTConfiguration, uutBaseInfo, calibrationProfile);
            calibrationInfo = InitializeCalibrationInfo(calibrationInfo, record.UUTConfiguration, uutBaseInfo);

            // CalRecord must be assigned before the command wrappers and InitializeData run, since
            // both read this.CalRecord, including UUTInfo and TestConfiguration.
            this.CalRecord = record;
            this.CalRecord.JJGCalibrationMode = true;
            record.CalibrationInfo = new CalibrationInfo();
            record.CalibrationInfo = calibrationInfo;
            this.CalRecord.TestConfiguration = new TestProgramConfiguration();
            this.CalRecord.TestConfiguration = testProgramConfiguration;
            this.CalRecord.UUTInfo = new UUTBaseInfo();
            this.CalRecord.UUTInfo = uutBaseInfo;

            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, CalRecord, View, null);
            ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, CalRecord, View);
            ManageTestDataCommand = new ManageTestDataCommandTM(this);

            // Each data set is constructed and then passed through a full InitializeData rebuild,
            // which regenerates the profile from the UUT range and replaces the instance while
            // keeping its DataType.
            this.CalRecord.AsFoundData = new Process_RTD_Transmitters_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, new AccuracyGradesSetting());
            this.CalRecord.AsFoundData = InitializeData(this.CalRecord.AsFoundData, true);

            this.CalRecord.AsLeftData = new Process_RTD_Transmitters_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, new AccuracyGradesSetting());
            this.CalRecord.AsLeftData = InitializeData(this.CalRecord.AsLeftData, true);

            // Both sets are tagged AsFoundAndAsLeft and the as-found values are flagged as not yet
            // calculated.
            this.CalRecord.AsFoundData.DataType = this.CalRecord.AsLeftData.DataType = TestDataType.AsFoundAndAsLeft;
            (this.CalRecord.AsFoundData as Process_RTD_Transmitters_TestData).IsAllValueCalculatedValid = (this.CalRecord.AsFoundData as Process_RTD_Transmitters_TestData).IsAllValueCalculatedValid = false;

            // A new record keeps only the as-found data set, so FormLoad reports
            // IsAsLeftDataHasValue as false.
            this.CalRecord.AsLeftData = null;

            // When seeded from a previous record, the record's test data profile is pointed at the
            // configuration profile built above.
            if (IsExistLast)
            {
                if (CalRecord.TestData != null) CalRecord.TestData.Profile = CalRecord.TestConfiguration.Profile;
            }

            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PRO_NEWRTDTRANSMITTERSCALRECORD");
        }
        /// <summary>
        /// Fills the passed instance, or a new one when it is null, and returns it. The norm list
        /// is rebuilt from the configuration each time, so norms carried over from a previous
        /// record are replaced.
        /// </summary>
        private CalibrationInfo InitializeCalibrationInfo(CalibrationInfo calibrationInfo, UUTConfiguration uutTConfiguration, UUTBaseInfo uutBaseInfo)
        {
            CalibrationInfo calInfo = new CalibrationInfo();
            if (calibrationInfo != null)
            {
                calInfo = calibrationInfo;
            }
            calInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
            if (uutTConfiguration.IndustryNorms != null)
            {
                for (int i = 0; i < uutTConfiguration.IndustryNorms.Count; i++)
                {
                    SerializableIndustryNorm industryNorm = new SerializableIndustryNorm(uutTConfiguration.IndustryNorms.ToList()[i]);
                    calInfo.IndustryNormList.Add(industryNorm);
                }
            }
            // The first norm becomes the headline code and name; with no norms those fields keep
            // whatever they held.
            if (calInfo.IndustryNormList != null && calInfo.IndustryNormList.Count > 0)
            {
                calInfo.IndustryNormCode = calInfo.IndustryNormList[0].Code;
                calInfo.IndustryNormName = calInfo.IndustryNormList[0].Name;
            }
            // DueDate reads CalIntervalValue and CalIntervalDateTypeObject, so it must be computed
            // after InitializeCalibrationInterval and the interval type list.
            SetRecordNo(calInfo,uutBaseInfo);
            calInfo.CertificateNo = "";
            InitializeCalibrationInterval(calInfo, uutBaseInfo);
            calInfo.CalibrationDate = DateTime.Now;
            calInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
            calInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(calInfo.CalibrationDate, calInfo.CalIntervalValue.Value, calInfo.CalIntervalDateTypeObject);
            // Verification date, auditor, audit state and upload state are cleared, so the record
            // starts unaudited and not uploaded.
            calInfo.VerificationDate = null;
            calInfo.ReceivedDate = uutBaseInfo.ReceivedDate;
            // Environment fields such as temperature and humidity are filled into calInfo by the
            // DAO.
            GlobalDAO.GetEnvironmentInfo(calInfo);
            calInfo.WordsOfCertificate = GlobalParam.Instance.PressureSensor.WordsOfCertificate;


            calInfo.Verifier = GlobalParam.Instance.LoginUser.FullName;
            calInfo.Auditor = null;
            calInfo.AuditStatus = null;
            calInfo.UploadStatus = null;
            calInfo.UploadDate = null;
            // The lab defaults to the logged-in verifier's default laboratory, and the business
            // type starts as Calibration.
            calInfo.LabInfo = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);
            calInfo.BusinessType = BusinessType.Calibration;
            return calInfo;
        }

        /// <summary>
        /// Fills the passed configuration, or a new one when it is null. The result wraps exactly
        /// this record and this UUT info, and falls back to an empty profile when none is given.
        /// </summary>
        private TestProgramConfiguration InitializeTestProgramConfiguration(TestProgramConfiguration testProgramConfiguration, CalibrationRecord calibrationRecord, UUTConfiguration uutConfiguration, UUTBaseInfo uutBaseInfo, CalibrationProfileBase profile)
        {
            TestProgramConfiguration itestProgramConfiguration = new TestProgramConfiguration();
            if (testProgramConfiguration != null)
            {
                itestProgramConfiguration = testProgramConfiguration;
            }
            itestProgramConfiguration.Profile = new CalibrationProfileBase();
            if (profile != null)
            {
                itestProgramConfiguration.Profile = profile;
            }
            itestProgramConfiguration.CalibrationRecords = new ObservableCollection<CalibrationRecord>() { calibrationRecord };
            itestProgramConfiguration.Configuration = uutConfiguration;
            // The UUT type is left as it was when the configuration has no current type.
            if (uutConfiguration.CurrentUUTType != null)
            {
                itestProgramConfiguration.UUTType = uutConfiguration.CurrentUUTType;
            }
            // Marks the configuration as entered from the data center.
            itestProgramConfiguration.CallEntry = TestProgramConfiguration.TestProgramCallEntry.DataCenter;
            
            itestProgramConfiguration.UUTObjects = new ObservableCollection<UUTBaseInfo>() { uutBaseInfo };
            return itestProgramConfiguration;
        }

        /// <summary>
        /// Returns the UUT info for a new record. Without a previous record it discards the input
        /// and starts a fresh RTD transmitter info; in both cases the sub type is resolved and the
        /// service condition reset.
        /// </summary>
        private UUTBaseInfo InitializeUUTBaseInfo(UUTBaseInfo uutBaseInfo, UUTConfiguration uutConfiguration, bool IsExistLast)
        {
            UUTBaseInfo iuutBaseInfo = new UUTBaseInfo();
            if (uutBaseInfo != null)
            {
                iuutBaseInfo = uutBaseInfo;
            }
            // The name and factory number start empty for the user to fill. The service condition
            // is the list entry matching the global default's ID, or null if none matches; the
            // work medium is the first default medium.
            if (!IsExistLast)
            {
                iuutBaseInfo = new RTDTransmittersGaugeInfo();

                RTDTransmittersGaugeInfo transGauge = iuutBaseInfo as RTDTransmittersGaugeInfo;

                iuutBaseInfo.UUTType = uutConfiguration.CurrentUUTType;
                iuutBaseInfo.UUTName = string.Empty;
                iuutBaseInfo.FactoryNo = string.Empty;

                RTDTransmittersGaugeInfo transmitterGaugeParaBase = iuutBaseInfo as RTDTransmittersGaugeInfo;
                if (this.ServiceConditionList != null && this.ServiceConditionList.Count > 0)
                {
                    transmitterGaugeParaBase.ServiceCondition = this.ServiceConditionList.Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault();
                    
                }
                if (this.WorkMediumList != null && this.WorkMediumList.Count > 0)
                {
                    transmitterGaugeParaBase.WorkMeidum = this.WorkMediumList[0];
                }        
            }
            // With no sub type, a fixed sub-type ID is used; otherwise the sub type is reloaded by
            // its own ID through UUTTypeHelper, so the record holds the helper's instance.
            if (iuutBaseInfo.SubUUTType == null)
                iuutBaseInfo.SubUUTType = UUTTypeHelper.GetUUTSubType(30002010);
            else
                iuutBaseInfo.SubUUTType = UUTTypeHelper.GetUUTSubType(iuutBaseInfo.SubUUTType.UUTTypeID);
            // In both branches the service condition ends as the global default object itself,
            // replacing the list lookup above and any value carried from a previous record.
            RTDTransmittersGaugeInfo iTransmittersInfo = iuutBaseInfo as RTDTransmittersGaugeInfo;
            iTransmittersInfo.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;

            return iuutBaseInfo;
        }

        /// <summary>
        /// Takes over a saved record for editing. IsNew is cleared so RangeTextChanged no longer
        /// regenerates points. Selections are normalized to the instances held by this view model's
        /// lists.
        /// </summary>
        public override void CreateByCalibrationRecord(CalibrationRecord record)
        {
            IsNew = false;
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PRO_EDITRTDTRANSMITTERSCALRECORD"); ;
            this.CalRecord = record;
            // A record saved without a test configuration gets a minimal one wrapping this record,
            // its configuration and UUT type, and an empty profile.
            if (this.CalRecord.TestConfiguration == null)
            {
                this.CalRecord.TestConfiguration = new TestProgramConfiguration();
                this.CalRecord.TestConfiguration.CalibrationRecords = new ObservableCollection<CalibrationRecord>() { CalRecord };
                this.CalRecord.TestConfiguration.Configuration = CalRecord.UUTConfiguration;
                this.CalRecord.TestConfiguration.UUTType = CalRecord.UUTConfiguration.CurrentUUTType;
                this.CalRecord.TestConfiguration.Profile = new CalibrationProfileBase();
            }
            BusinessType calibrationType = this.CalRecord.CalibrationInfo.BusinessType;
            // An unknown business type defaults to Verification.
            if (this.CalRecord.CalibrationInfo.BusinessType == BusinessType.Unknow) this.CalRecord.CalibrationInfo.BusinessType = Cal2.DomainModel.TestConfiguration.BusinessType.Verification; 

            if (this.CalRecord.CalibrationInfo.IndustryNormList != null && CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                this.CalRecord.CalibrationInfo.IndustryNormCode = CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                this.CalRecord.CalibrationInfo.IndustryNormName = CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }
            RTDTransmittersGaugeInfo pInfo = CalRecord.UUTInfo as RTDTransmittersGaugeInfo;
            // Swaps the service condition for the list entry with the same ID, so the record holds
            // the same object the list exposes. The loop stops at the first match and leaves the
            // value unchanged when none matches.
            for (int i = 0; i < this.ServiceConditionList.Count; i++)
            {
                if (pInfo.ServiceCondition.ID == this.ServiceConditionList[i].ID)
                {
                    pInfo.ServiceCondition = this.ServiceConditionList[i];
                    break;
                }
            }
            ServiceConditionType serviceConditionType = pInfo.ServiceCondition;
            // Still Unknown after matching means no usable condition was saved, so the global
            // default is looked up in the list instead.
            if (pInfo.ServiceCondition == ServiceConditionType.Unknown && ServiceConditionList != null) pInfo.ServiceCondition = this.ServiceConditionList.Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault();
                                    
            // An empty work medium falls back to the first default medium.
            if (string.IsNullOrEmpty(pInfo.WorkMeidum)) pInfo.WorkMeidum = WorkMediumList[0];
            // The transmitter type is matched by UUTTypeID within the sub type's list, giving null
            // when the saved ID is absent. With no saved transmitter type, the sub type itself is
            // used.
            if (pInfo.SubUUTType != null && pInfo.SubUUTType.SubUUTTypeList != null)
            {
                if (pInfo.TransMittersType != null)
                {
                    pInfo.TransMittersType = pInfo.SubUUTType.SubUUTTypeList.Where(t => t.UUTTypeID == pInfo.TransMittersType.UUTTypeID).FirstOrDefault();
                }
                else
                {
                    pInfo.TransMittersType = pInfo.SubUUTType;
                }
            }

            // Each present data set is given the record's UUT info object, and IsCalculation is
            // set true. NewCalibrationProfile clears it again when the profile changes.
            if (this.CalRecord.AsFoundData != null) 
            {
                this.CalRecord.AsFoundData.UUTInfo = this.CalRecord.UUTInfo;
                this.CalRecord.CalibrationInfo.IsCalculation = true;
            }
            if (this.CalRecord.AsLeftData != null) 
            {
                this.CalRecord.AsLeftData.UUTInfo = this.CalRecord.UUTInfo;
                this.CalRecord.CalibrationInfo.IsCalculation = true;
            }
            // Recreated here because each wrapper captures the record it was built with.
            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, CalRecord, View, null);
            ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, CalRecord, View);
            ManageTestDataCommand = new ManageTestDataCommandTM(this);
        }


        /// <summary>
        /// Runs when the view activates. It rebinds the UUT's selections to list instances, sets
        /// data flags and grades, then builds test items and cycle visibility after the base load.
        /// </summary>
        public override void FormLoad()
        {
            // The rebinding block runs only when UUT info is a PressureSensorInfo. Each field is
            // replaced by the list entry matching on ID, FSPercent, type ID or name.
            PressureSensorInfo pti = this.CalRecord.UUTInfo as PressureSensorInfo;
            if (CalRecord.AsFoundData != null)
            {
                // Each present data set receives the global pressure-sensor accuracy grades; the
                // HasValue flags simply follow whether each set exists.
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
                pti.ServiceCondition = ServiceConditionList.Where(t => t.ID == pti.ServiceCondition.ID).FirstOrDefault();
                pti.Accuracy = AccuracyList.Where(t => t.FSPercent == pti.Accuracy.FSPercent).FirstOrDefault();
                pti.SensorType = PressureSensorTypeList.Where(t => t.TypeID == pti.SensorType.TypeID).FirstOrDefault();
                // An empty power supply unit defaults to the first list entry's name.
                if (string.IsNullOrEmpty(pti.PowerSupplyUnit)) pti.PowerSupplyUnit = PowerSupplyUnitList.FirstOrDefault().Name;
                // The output unit name is normalized to the list entry with the same name.
                pti.OutputSignalUnit = OutputSignalUnitList.Where(t => t.Name == pti.OutputSignalUnit).FirstOrDefault().Name;
            }
            // The base load runs after the rebinding. Test items are then rebuilt for both sets,
            // and InitialTestItem skips a set that is null.
            base.FormLoad();

            InitialTestItem(this.CalRecord.AsFoundData);
            InitialTestItem(this.CalRecord.AsLeftData);

            // Same cycle rule as InitilizeProfile, but read from the record's TestData profile.
            if (this.CalRecord.TestData.Profile.Cycles == 3)
            {
                IsShowCycle2Data = IsShowCycle3Data = IsShowCycle1Data = true;
            }
            else if (this.CalRecord.TestData.Profile.Cycles == 2)
            {
                IsShowCycle3Data = false;
                IsShowCycle2Data = IsShowCycle1Data = true;
            }
            else
            {
                IsShowCycle1Data = true;
                IsShowCycle2Data = IsShowCycle3Data = false;
            }
        }
        /// <summary>
        /// After a successful base calculation, IsShowDegrade reflects whether the latest data
        /// fails. As-left data is checked when present, otherwise as-found. When the base
        /// calculation fails, IsShowDegrade keeps its previous value.
        /// </summary>
        public override bool Calculate(bool isShowMessage)
        {
            bool ret = base.Calculate(isShowMessage);
            if (ret)
            {
                Process_RTD_Transmitters_TestData data;
                if (CalRecord.AsLeftData != null)
                {
                    data = CalRecord.AsLeftData as Process_RTD_Transmitters_TestData;
                }
                else
                {
                    data = CalRecord.AsFoundData as Process_RTD_Transmitters_TestData;
                }
                IsShowDegrade = !data.GetIsDataCalcPass();
            }
            return ret;
        }
        /// <summary>
        /// Tries later accuracy grades until the data passes. Example with the list [0.1, 0.2, 0.5]
        /// and current 0.1: pass 0 moves to 0.2 and recalculates; if it still fails, pass 1 moves
        /// to 0.5 and recalculates; the loop stops before the last index, then reports failure and
        /// restores 0.1.
        /// </summary>
        public override void Degrade()
        {
            PressureSensorInfo pti = this.CalRecord.UUTInfo as PressureSensorInfo;
            // Saved so CancelDegradeNotSave can restore the grade after a declined or failed
            // degrade.
            pti.OriginalAccuracy = pti.Accuracy;
            // The loop bound is Count - 1 so that i + 1 always indexes an existing entry.
            for (int i = 0; i < AccuracyList.Count - 1; i++)
            {
                if (pti.Accuracy == AccuracyList[i])
                {
                    pti.Accuracy = AccuracyList[i + 1];
                }
                // Recalculates on every pass, including passes where the current grade did not
                // match entry i.
                Calculate(false);
                // Once the data passes, the user confirms. Declining restores the original grade;
                // accepting hides the degrade option while leaving the cancel option visible.
                if (IsShowDegrade == false)
                {
                    IsShowCancelDegrade = true;
                    if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION")
                        , String.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADESUCCESS")
                        , pti.Accuracy)) != MessageBoxResult.Yes)
                    {
                        IsShowCancelDegrade = false;
                        CancelDegradeNotSave();
                    }
                    else
                    {
                        IsShowDegrade = false;
                    }
                    return;
                }
            }
            // Reaching this point means no later grade made the data pass, so the original grade
            // is restored.
            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADEFAILED"));
            CancelDegradeNotSave();
        }
        /// <summary>
        /// Restores the grade and recalculates before the base class performs its own cancel
        /// handling.
        /// </summary>
        public override void CancelDegrade()
        {
            CancelDegradeNotSave();
            base.CancelDegrade();
        }
        /// <summary>
        /// Restores the grade saved by Degrade, clears the saved copy and recalculates without
        /// messages. It relies on Degrade having stored OriginalAccuracy first.
        /// </summary>
        private void CancelDegradeNotSave()
        {
            PressureSensorInfo pti = this.CalRecord.UUTInfo as PressureSensorInfo;
            pti.Accuracy = pti.OriginalAccuracy;
            pti.OriginalAccuracy = null;
            IsShowCancelDegrade = false;
            Calculate(false);
        }

        public override void NewCalibration()
        {
            base.NewCalibration();
        }

        /// <summary>
        /// Opens the profile editor on a copy of the current profile and, if confirmed, applies the
        /// result to both data sets. It returns early when there is no test data or UUT info.
        /// </summary>
        public override void NewCalibrationProfile()
        {
            if (CalRecord.TestData == null) return;
            // The clone is cast to the RTD profile type, so a profile of any other type reaches
            // the helper as null.
            CalibrationProfileBase profile = CalRecord.TestData.Profile.Clone() as RTDTransmittersCalibrationProfiles;
            if (CalRecord.UUTInfo == null) return;
            UUT uut = CalRecord.UUTInfo.ConvertToUUT();
            // Cutting points is allowed unless the record already has a Pass or UnPass result, or
            // when calibration info is missing.
            bool isitneedcutpoint = true;
            if (CalRecord.CalibrationInfo != null)
            {
                if (CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.Pass ||
                    CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.UnPass)
                    isitneedcutpoint = false;
            }
            UUTCalProfileHelper helper = new UUTCalProfileHelper(uut, profile, true, isitneedcutpoint, this.MyViewWindow, "");
            // A cancelled dialog leaves profile and data untouched.
            if (!helper.IsOK) return;
            profile = helper.Profile;
            // IsCalculation is cleared, and the same profile instance is given to each present
            // data set, which is then reinitialized against it.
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
        /// Creates one verification-level grade per value in the global pressure-sensor accuracy
        /// list, keeping its order. That order is the sequence Degrade steps through.
        /// </summary>
        private void InitializeAccuracyList()
        {
            AccuracyList = new ObservableCollection<PressureAccuracy>();
            Double[] accuracyList = GlobalParam.Instance.PressureSensor.Accuracy.AccuracyList.ToArray();
            for (int i = 0; i < accuracyList.Length; i++)
            {
                PressureAccuracy p = new PressureAccuracy();
                p.FSPercent = accuracyList[i];
                p.Type = AccuracyType.VerificationLevel;

                AccuracyList.Add(p);
            }
        }

        /// <summary>
        /// Refreshes a data set for the current UUT. With initialAllInfo it regenerates the
        /// profile, replaces the data object and rebuilds profile and items; otherwise it only
        /// updates digits, grades and result state on the same object. A null data set is returned
        /// as null, though the profile is still regenerated first.
        /// </summary>
        public override TestDataBase InitializeData(TestDataBase data, bool initialAllInfo)
        {
            // Reads the record's UUT info, not the data set's, and expects it to be RTD
            // transmitter info.
            RTDTransmittersGaugeInfo dialData = this.CalRecord.UUTInfo as RTDTransmittersGaugeInfo;
            // A full rebuild rebuilds the profile from the device range, so range edits reach the
            // test points.
            if (initialAllInfo)
                CalRecord.TestConfiguration.Profile = InitializeProfile(dialData);
            if (data != null)
            {
                // The type is saved before a full rebuild replaces the object, then written back
                // onto the new instance.
                TestDataType dataType = data.DataType;
                if (initialAllInfo)
                {
                    data = new Process_RTD_Transmitters_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, GlobalParam.Instance.PressureSensor.Accuracy);
                }
                data.DataType = dataType;
                // Reference values get one more decimal digit than UUT readings; for example, if
                // the resolution yields 2 UUT digits, reference values use 3.
                data.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(dialData.Resolution);
                data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;
                data.AccuracyGrades = GlobalParam.Instance.PressureSensor.Accuracy;
                data.TestResult = CalibrationRecordTestItemStatus.InCalibration;
                // Only a full rebuild reinitializes profile and test items; a light refresh keeps
                // the existing points and entered values.
                if (initialAllInfo)
                {
                    InitilizeProfile(data);
                    InitialTestItem(data);
                }
            }

            return data;
        }

        /// <summary>
        /// Creates a fresh data set of the given type on a newly regenerated profile. Unlike
        /// InitializeData, it takes the UUT decimal digits from the constructor rather than from
        /// the resolution.
        /// </summary>
        public override TestDataBase NewTestData(TestDataType dataType)
        {
            RTDTransmittersGaugeInfo dialData = this.CalRecord.UUTInfo as RTDTransmittersGaugeInfo;
            CalRecord.TestConfiguration.Profile = InitializeProfile(dialData);
            TestDataBase data = new Process_RTD_Transmitters_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, GlobalParam.Instance.PressureSensor.Accuracy);
            data.DataType = dataType;
            data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;
            data.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            data.Profile = CalRecord.TestConfiguration.Profile;

            InitilizeProfile(data);
            InitialTestItem(data);

            return data;
        }

        /// <summary>
        /// Loads the calibration items that apply to the UUT's current service condition into the
        /// data set. Null data and data of any other type are skipped.
        /// </summary>
        private void InitialTestItem(TestDataBase testdata)
        {
            if (testdata == null) return;
            RTDTransmittersGaugeInfo dialInfo = this.CalRecord.UUTInfo as RTDTransmittersGaugeInfo;
            ObservableCollection<CalibrationItem> calibrationItemlist = new ObservableCollection<CalibrationItem>();
            // With no item configuration yet, a binary deep copy of an empty list is stored, and
            // the data set receives the empty list.
            if (CalRecord.CalibrationInfo.CalibrationItemConfig == null)
            {
                CalRecord.CalibrationInfo.CalibrationItemConfig = (ObservableCollection<CalibrationItem>)SerializerFactory.BinaryDeserialize(null, SerializerFactory.BinarySerialize(calibrationItemlist));
            }
            else
                calibrationItemlist = new ObservableCollection<CalibrationItem>(CalRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.ServiceCondition == dialInfo.ServiceCondition));
            Process_RTD_Transmitters_TestData caltestdata = testdata as Process_RTD_Transmitters_TestData;
            if (caltestdata != null)
            {
                caltestdata.InitialCalibrationItems(calibrationItemlist);
            }
        }
        /// <summary>
        /// Regenerates the profile from the UUT range. An existing RTD profile on the record's test
        /// data is edited in place rather than replaced, and cycles, point count and division
        /// method are reset to fixed values of 1, 5 and symmetric.
        /// </summary>
        private CalibrationProfileBase InitializeProfile(RTDTransmittersGaugeInfo pInfo)
        {
            RTDTransmittersCalibrationProfiles profile = new RTDTransmittersCalibrationProfiles();
            if (CalRecord.TestData != null && CalRecord.TestData.Profile != null && CalRecord.TestData.Profile is RTDTransmittersCalibrationProfiles)
            {
                profile = CalRecord.TestData.Profile as RTDTransmittersCalibrationProfiles;
            }
            profile.UpValue = pInfo.UpValue;
            profile.DownValue = pInfo.DownValue;
            profile.ValueUnit = pInfo.UnitSelected.Display;
            profile.Cycles = 1;
            profile.SetPointNumber = 5;
            profile.DivisionMethod = DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.Symmetric;
            // Set points are divided after the range and unit above are written, since the
            // division uses them.
            profile.Points = profile.AutoDivideSetPoints(CalRecord.UUTConfiguration);
            return profile;
        }


        /// <summary>
        /// Lets the data set rebuild its own profile state, then makes the configuration profile
        /// follow it and sets the cycle flags from its cycle count.
        /// </summary>
        protected override void InitilizeProfile(TestDataBase data)
        {
            if (data == null) return;

            Process_RTD_Transmitters_TestData pData = data as Process_RTD_Transmitters_TestData;
            if (pData != null)
            {
                pData.InitilizeProfile(true);
            }

            // Later reads of TestConfiguration.Profile, such as by InitializeData and the cycle
            // check below, see the data set's profile.
            this.CalRecord.TestConfiguration.Profile = pData.Profile;

            if (CalRecord.TestConfiguration.Profile.Cycles == 3)
            {
                IsShowCycle2Data = IsShowCycle3Data = IsShowCycle1Data = true;
            }
            else if (CalRecord.TestConfiguration.Profile.Cycles == 2)
            {
                IsShowCycle3Data = false;
                IsShowCycle2Data = IsShowCycle1Data = true;
            }
            else
            {
                IsShowCycle1Data = true;
                IsShowCycle2Data = IsShowCycle3Data = false;
            }
        }
        /// <summary>
        /// Runs InitializeData on each present data set and stores the result back, since a full
        /// rebuild returns a new object. With initialAllInfo, each call regenerates the profile
        /// before rebuilding its set.
        /// </summary>
        private void RedoInitializeTestData(bool initialAllInfo)
        {
            if (this.CalRecord.AsFoundData != null)
            {
                this.CalRecord.AsFoundData = InitializeData(CalRecord.AsFoundData, initialAllInfo);
            }
            if (this.CalRecord.AsLeftData != null)
            {
                this.CalRecord.AsLeftData = InitializeData(CalRecord.AsLeftData, initialAllInfo);
            }
        }

        /// <summary>
        /// Adds RTD-specific checks to the base validation. Each failure appends one localized line
        /// ending in CR LF to errorMessage, and any failure makes the result false.
        /// </summary>
        public override bool ValidBaseInfo(ref string errorMessage)
        {
            bool result = true;
            result = base.ValidBaseInfo(ref errorMessage);
            var pInfo = CalRecord.UUTInfo as RTDTransmittersGaugeInfo;

            if (string.IsNullOrEmpty(pInfo.UUTName))
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_UUTNAME")
                    + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            if (pInfo.ServiceCondition == ServiceConditionType.Unknown)
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_USECONDITION")
                    + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }

            // Both bounds must be numbers. If either bound is positive, the lower must be below
            // the upper: 0..100 passes and 100..0 fails, while -100..-50 or 0..0 pass because
            // neither bound is positive.
            if (double.IsNaN(pInfo.DownValue) || double.IsNaN(pInfo.UpValue) || ((pInfo.DownValue > 0 || pInfo.UpValue > 0) && pInfo.DownValue >= pInfo.UpValue))
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }

            // Resolution must be a positive number; NaN and zero both fail.
            if (double.IsNaN(pInfo.Resolution) || pInfo.Resolution <= 0)
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_RESOLUTION") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            return result;
        }


        #endregion
        /// <summary>
        /// The empty body means the base pressure-data binding does not run for this screen.
        /// </summary>
        public override void InitialBindingPressureData(TestDataBase testData)
        {}
        #region OnChanged Action

        /// <summary>
        /// A sensor type change rebuilds only the test items; profile and values stay.
        /// </summary>
        private void PressureSensorTypeSelectionChanged()
        {
            InitialTestItem(this.CalRecord.AsFoundData);
            InitialTestItem(this.CalRecord.AsLeftData);
        }

        /// <summary>
        /// Resolution changes refresh decimal digits and grades without regenerating points;
        /// nothing happens until UUT info exists.
        /// </summary>
        private void ResolutionSelectionChanged()
        {
            if (this.CalRecord.UUTInfo == null) return;
            RedoInitializeTestData(false);
        }

        /// <summary>
        /// Calibration items are filtered by service condition, so they are rebuilt for both data
        /// sets.
        /// </summary>
        private void ServiceConditionSelectionChanged()
        {
            InitialTestItem(this.CalRecord.AsFoundData);
            InitialTestItem(this.CalRecord.AsLeftData);
        }

        /// <summary>
        /// On a new record, range edits regenerate the profile and both data sets. An edited saved
        /// record keeps its points and entered values.
        /// </summary>
        private void RangeTextChanged()
        {
            if (IsNew)
            {
                RedoInitializeTestData(true);
            }
        }

        /// <summary>
        /// The range unit is taken from the lower bound's unit, then digits and grades are
        /// refreshed without regenerating points.
        /// </summary>
        private void RangeUnitSelectionChanged()
        {
            PressureSensorInfo pti = this.CalRecord.UUTInfo as PressureSensorInfo;
            pti.Range.Unit = Cal2.MetrologyBase.Unit.GetUnit(pti.Range.Down.SUnit);
            RedoInitializeTestData(false);
        }

        /// <summary>
        /// A light refresh re-applies the global accuracy grades to each present data set.
        /// </summary>
        private void AccuracySelectionChanged()
        {
            RedoInitializeTestData(false);
        }
        #endregion
        /// <summary>
        /// Filled once in the constructor from RTDSignalType.
        /// </summary>
        private List<Selbera.Domain.Unit> _TemperatureUnitList;
        public List<Selbera.Domain.Unit> TemperatureUnitList
        {
            get { return _TemperatureUnitList; }
            set { SetPropertyValue(ref _TemperatureUnitList, value, () => TemperatureUnitList); }
        }
        /// <summary>
        /// Filled once in the constructor from RTDSignalType.
        /// </summary>
        private List<RTDSignalType> _RTDSensorTypeList;
        public List<RTDSignalType> RTDSensorTypeList
        {
            get { return _RTDSensorTypeList; }
            set { SetPropertyValue(ref _RTDSensorTypeList, value, () => RTDSensorTypeList); }
        }


        /// <summary>
        /// Sets chart axes from the UUT's input range and output accuracy, then publishes chart
        /// points for each data set whose result is Pass or UnPass. Any other state, a missing set
        /// or all-zero tolerances clears that set's chart.
        /// </summary>
        public override void RefreshErrorLineData()
        {
            IsShowErrorLineDataLable = GlobalParam.Instance.IsShowErrorLineDataLable;
            var transGauge = CalRecord.UUTInfo as RTDTransmittersGaugeInfo;

            // The horizontal axis spans the input range; the vertical axis is scaled from the
            // output range and full-scale accuracy.
            SetHorizontalByRange(transGauge.UpValue,transGauge.DownValue);
            SetVerticalRangeByAccuracy(transGauge.OutputRangeUp, transGauge.OutputRangeDown, transGauge.FullScaleAccuracy);
            if (CalRecord.AsFoundData != null)
            {
                CalibrationRecordTestItemStatus isPass = CalRecord.AsFoundData.IsPass();
                // Only a finished result, Pass or UnPass, produces a chart; in-progress or unknown
                // states clear it.
                if (isPass != CalibrationRecordTestItemStatus.Pass && isPass != CalibrationRecordTestItemStatus.UnPass)
                {
                    AsFoundChartPoint = null;
                }
                else
                {
                    Process_RTD_Transmitters_TestData tData = CalRecord.AsFoundData as Process_RTD_Transmitters_TestData;
                    AsFoundChartTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_TITLE_WITHDATATYPE"), LanguageHelper.Instance.GetString(UUTTypeHelper.GetUUTType(tData.UUTInfo.UUTType.UUTTypeID).ResxName),
                        LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ASFOUNDDATA"));
                    // The axis titles are empty, so the headers are formatted with empty text.
                    String hTitle = "";
                    String vTitle = "";
                    AsFoundChartHorTitle = String.Format(LanguageHelper.Instance.GetString("LANG_CHART_HORITIALHEADER") , hTitle);
                    AsFoundChartVerTitle = CombineVerticalHeader(vTitle);
                    ObservableCollection<ChartPoint> chartPoints = Process_RTD_Transmitters_TestData.GetChartPointList(tData);
                    // When every point's tolerance is zero there is nothing meaningful to plot, so
                    // the chart is cleared.
                    if (chartPoints.All(p=>p.Tolerance ==0))
                        AsFoundChartPoint = null;
                    else
                        AsFoundChartPoint = chartPoints;
                }
            }
            else
            {
                AsFoundChartPoint = null;
            }
            if (CalRecord.AsLeftData != null)
            {
                CalibrationRecordTestItemStatus isPass = CalRecord.AsLeftData.IsPass();
                // Same rule as for as-found data: only a Pass or UnPass result is charted.
                if (isPass != CalibrationRecordTestItemStatus.Pass && isPass != CalibrationRecordTestItemStatus.UnPass)
                {
                    AsLeftChartPoint = null;
                }
                else
                {
                    Process_RTD_Transmitters_TestData tData = CalRecord.AsLeftData as Process_RTD_Transmitters_TestData;
                    AsLeftChartTitle = String.Format(LanguageHelper.Instance.GetString("LANG_CHART_TITLE_WITHDATATYPE") , LanguageHelper.Instance.GetString(UUTTypeHelper.GetUUTType(tData.UUTInfo.UUTType.UUTTypeID).ResxName),
                        LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_AsLeftDATA"));
                    String hTitle = "";
                    String vTitle = "";
                    AsLeftChartHorTitle = String.Format(LanguageHelper.Instance.GetString("LANG_CHART_HORITIALHEADER") , hTitle);
                    AsLeftChartVerTitle = CombineVerticalHeader(vTitle);
                    ObservableCollection<ChartPoint> chartPoints = Process_RTD_Transmitters_TestData.GetChartPointList(tData);
                    // As with as-found data, all-zero tolerances clear the chart.
                    if (chartPoints.All(p => p.Tolerance == 0))
                        AsLeftChartPoint = null;
                    else
                        AsLeftChartPoint = chartPoints;
                }
            }
            else
            {
                AsLeftChartPoint = null;
            }
        }

        /// <summary>
        /// Derives a symmetric error axis from the accuracy percentage. Example: up 20, down 4,
        /// accuracy 0.5 gives span 16 × 0.5 × 0.01 = 0.08, maxTolerance 0.08 / 16 × 100 = 0.5, and
        /// an axis of -1.1 to 1.1 after the 2.2 margin factor.
        /// </summary>
        public void SetVerticalRangeByAccuracy(double up, double down, double resolution)
        {
            double span = (Math.Abs(up - down)) * resolution * 0.01;
            double maxTolerance = Math.Abs((span / (up - down) * 100));
            Range<double> range = new Range<double>(-maxTolerance, maxTolerance);
            // Initial, minimum and maximum vertical ranges all receive the same bounds, so the
            // vertical extent is the same in all three.
            this.VerticalRange = new Range<double>((range.Min) * 2.2, (range.Max) * 2.2);
            this.MinVerticalRange = new Range<double>((range.Min) * 2.2, (range.Max) * 2.2);
            this.MaxVerticalRange = new Range<double>((range.Min) * 2.2, (range.Max) * 2.2);
        }

    }
}
