/*
 * Backs the edit window for process-transmitter calibration records: it builds a new record,
 * seeded from the previous calibration of the same UUT type when one exists, or adapts a stored
 * record, then keeps its as-found and as-left test data in step with the basic data the user
 * edits. InitializeCalibrationRecord or CreateByCalibrationRecord must run first, because
 * FormLoad, Calculate, the selection handlers and the chart refresh all read base.CalRecord.
 * InitializeData, NewTestData and InitilizeProfile rebuild the shared profile from the UUT info
 * and rewrite base.CalRecord.TestConfiguration.Profile. They then set the cycle visibility flags
 * from that profile. The selection-changed commands re-run these rebuilds, either in full or only
 * for digits and status. The option lists are filled once in the constructor and are used later to
 * match stored values by ID.
 */
using System;
using System.Collections.Generic;
using Cal2.DomainModel;
using Cal2.MetrologyBase;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using System.Text;
using LanguageHelper = Cal2.Wpf.ModuleBase.Localization.LanguageHelper;
using System.ComponentModel.Composition;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System.Windows;
using Cal2.Wpf.Modules.DataProgramBase.Views;
using Cal2.Wpf.Modules.DataProgramBase.DataStruct;
using Cal2.Wpf.Business.Base;
using Microsoft.Research.DynamicDataDisplay.Charts;
using Cal2Chart.Helper;
using System.Collections.ObjectModel;
using Cal2.Util;
using System.Linq;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Temperatures;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DataAccess.DataClass;
using Cal2.DataAccess;
using Selbera.Domain;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.TestData.Process;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.Wpf.Business.Helper;

namespace Cal2.Wpf.Modules.Process31XDataProgram.ViewModels
{
    /// <summary>
    /// MEF builds a new instance for each import, so each editing window gets its own lists, flags
    /// and record.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ProcessTransmittersDataProgramViewModel : DataProgramViewModelBase
    {
        #region Fields

        /// <summary>
        /// Fixed view key returned by View; it is also handed to the three dialog commands so they
        /// know which view opened them.
        /// </summary>
        private string _View;
        private string _Title;
        /// <summary>
        /// Option lists are filled once by the constructor from the domain types' static getters,
        /// and later code looks values up in them by ID or name.
        /// </summary>
        private List<ServiceConditionType> _ServiceConditionList;
        private List<SensorLinearType> _SensorLinearTypeList;
        private List<SensorWorkLine> _SensorWorkLineList;
        private List<ElectricSignalUnit> _OutputSignalUnitList;
        private List<ElectricSignalUnit> _PowerSupplyUnitList;
        /// <summary>
        /// Set by CreateByCalibrationRecord when the stored record already has no-pass text, and by
        /// Calculate after a successful calculation.
        /// </summary>
        private bool _IsShowNoPassContent;
        private bool _IsShowNoPassExpander;
        private bool _IsLinearSensor;
        /// <summary>
        /// The six cycle flags are set together from the profile's Cycles count and from
        /// IsCheckDisplayValue, in both FormLoad and InitilizeProfile.
        /// </summary>
        private bool _IsShowCycle1Data;
        private bool _IsShowCycle2Data;
        private bool _IsShowCycle3Data;
        private bool _IsShowCycle1DisplayData;
        private bool _IsShowCycle2DisplayData;
        private bool _IsShowCycle3DisplayData;
        /// <summary>
        /// Backs IsCheckDisplayValue; it is copied from the profile and gates the three
        /// display-data flags.
        /// </summary>
        private bool _IsUsingDisplayValue;
        private List<Selbera.Domain.Unit> _TemperatureUnitList;
        private List<UUTType> _SensorTypeList;
        /// <summary>
        /// Backs AccuracyList; it holds the fixed values from GetAccuracyList.
        /// </summary>
        private List<double> _SpanAccuracyList;
        private List<double> _ResolutionList;
        private List<RTDWireType> _WireTypeList;
        #endregion

        #region Properties
        /// <summary>
        /// Read-only view key set in the constructor.
        /// </summary>
        public override string View { get { return this._View; } }
        public string Title { get { return this._Title; } set { SetPropertyValue(ref this._Title, value, "Title"); } }
        /// <summary>
        /// Bound to FormLoad by InitCommand.
        /// </summary>
        public IDelegateCommand ActivateCommand { get; private set; }
        public IDelegateCommand PressureSensorTypeSelectionChangedCommand { get; private set; }
        public IDelegateCommand ResolutionSelectionChangedCommand { get; private set; }
        public IDelegateCommand ServiceConditionSelectionChangedCommand { get; private set; }
        public IDelegateCommand RangeTextChangedCommand { get; private set; }
        public IDelegateCommand RangeUnitSelectionChangedCommand { get; private set; }
        public IDelegateCommand AccuracySelectionChangedCommand { get; private set; }
        public IDelegateCommand SensorLinearTypeSelectionChangedCommand { get; private set; }
        public IDelegateCommand SensorTypeSelectionChangedCommand { get; private set; }
        #region MVVMCommand
        /// <summary>
        /// These four stay null until a record is initialized or loaded, and are rebuilt each time
        /// so they capture the current base.CalRecord.
        /// </summary>
        public ManageUUTInfoCommandTM ManageUUTInfoCommand { get; private set; }
        public ManageStandardCommandTM ManageStandardCommand { get; private set; }
        public ManageLabInfoCommandTM ManageLabInfoCommand { get; private set; }
        public ManageTestDataCommandTM ManageTestDataCommand { get; private set; }
        #endregion
        /// <summary>
        /// Runs WireTypeSelectionChanged, which sets the insulation-resistance check items from the
        /// wire count.
        /// </summary>
        public IDelegateCommand WireTypeSelectionChangedCommand { get; private set; }

        /// <summary>
        /// Each setter goes through SetPropertyValue with the property name, so the view sees the
        /// new list when it is replaced.
        /// </summary>
        public List<ServiceConditionType> ServiceConditionList
        {
            get { return _ServiceConditionList; }
            set
            {
                SetPropertyValue(ref _ServiceConditionList, value, "ServiceConditionList");
            }
        }
        public List<SensorLinearType> SensorLinearTypeList
        {
            get { return _SensorLinearTypeList; }
            set
            {
                SetPropertyValue(ref _SensorLinearTypeList, value, "SensorLinearTypeList");
            }
        }
        public List<SensorWorkLine> SensorWorkLineList
        {
            get { return _SensorWorkLineList; }
            set
            {
                SetPropertyValue(ref _SensorWorkLineList, value, "SensorWorkLineList");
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
                SetPropertyValue(ref _OutputSignalUnitList, value, "OutputSignalUnitList");
            }
        }
        public List<ElectricSignalUnit> PowerSupplyUnitList
        {
            get
            {
                return _PowerSupplyUnitList;
            }
            set
            {
                SetPropertyValue(ref _PowerSupplyUnitList, value, "PowerSupplyUnitList");
            }
        }
        /// <summary>
        /// Switched on when a stored record already has no-pass text, and mirrored from
        /// IsShowNoPassExpander after each successful calculation.
        /// </summary>
        public bool IsShowNoPassContent
        {
            get { return _IsShowNoPassContent; }
            set
            {
                SetPropertyValue(ref _IsShowNoPassContent, value, () => IsShowNoPassContent);
            }
        }
        /// <summary>
        /// True after a successful calculation if no-pass text exists or the user has edited it.
        /// </summary>
        public bool IsShowNoPassExpander
        {
            get { return _IsShowNoPassExpander; }
            set
            {
                SetPropertyValue(ref _IsShowNoPassExpander, value, () => IsShowNoPassExpander);
            }
        }

        public bool IsLinearSensor
        {
            get { return _IsLinearSensor; }

            set
            {
                SetPropertyValue(ref _IsLinearSensor, value, "IsLinearSensor");
            }

        }
        /// <summary>
        /// Shows the first cycle's data; every branch that sets the cycle flags leaves this one
        /// true.
        /// </summary>
        public bool IsShowCycle1Data
        {
            get { return _IsShowCycle1Data; }

            set
            {
                SetPropertyValue(ref _IsShowCycle1Data, value, "IsShowCycle1Data");
            }

        }
        /// <summary>
        /// True only when the profile has 2 or 3 cycles.
        /// </summary>
        public bool IsShowCycle2Data
        {
            get { return _IsShowCycle2Data; }

            set
            {
                SetPropertyValue(ref _IsShowCycle2Data, value, "IsShowCycle2Data");
            }

        }

        /// <summary>
        /// True only when the profile has exactly 3 cycles.
        /// </summary>
        public bool IsShowCycle3Data
        {
            get { return _IsShowCycle3Data; }

            set
            {
                SetPropertyValue(ref _IsShowCycle3Data, value, "IsShowCycle3Data");
            }

        }

        /// <summary>
        /// The display-data flags repeat the data flags but are ANDed with IsCheckDisplayValue, so
        /// with display checking off all three stay false.
        /// </summary>
        public bool IsShowCycle1DisplayData
        {
            get { return _IsShowCycle1DisplayData; }

            set
            {
                SetPropertyValue(ref _IsShowCycle1DisplayData, value, "IsShowCycle1DisplayData");
            }

        }
        public bool IsShowCycle2DisplayData
        {
            get { return _IsShowCycle2DisplayData; }

            set
            {
                SetPropertyValue(ref _IsShowCycle2DisplayData, value, "IsShowCycle2DisplayData");
            }

        }

        public bool IsShowCycle3DisplayData
        {
            get { return _IsShowCycle3DisplayData; }

            set
            {
                SetPropertyValue(ref _IsShowCycle3DisplayData, value, "IsShowCycle3DisplayData");
            }

        }

        /// <summary>
        /// Public name differs from its field; the value is copied from
        /// ProcessTransmittersCalibrationProfile.IsCheckDisplayValue and decides whether
        /// display-value columns appear.
        /// </summary>
        public bool IsCheckDisplayValue
        {
            get { return _IsUsingDisplayValue; }

            set
            {
                SetPropertyValue(ref _IsUsingDisplayValue, value, () => IsCheckDisplayValue);
            }

        }
        public List<Selbera.Domain.Unit> TemperatureUnitList
        {
            get { return _TemperatureUnitList; }
            set
            {
                SetPropertyValue(ref _TemperatureUnitList, value, () => TemperatureUnitList);
            }
        }
        public List<UUTType> SensorTypeList
        {
            get { return _SensorTypeList; }
            set
            {
                SetPropertyValue(ref _SensorTypeList, value, () => SensorTypeList);
            }
        }
        /// <summary>
        /// Filled from GetAccuracyList; the AccuracySelectionChangedCommand re-runs a
        /// digits-and-status initialization when the choice changes.
        /// </summary>
        public List<double> AccuracyList
        {
            get { return _SpanAccuracyList; }
            set
            {
                SetPropertyValue(ref _SpanAccuracyList, value, () => AccuracyList);
            }
        }
        /// <summary>
        /// Filled from GetResolutionList; a change rebuilds the test data in full, because the
        /// resolution sets the decimal digits.
        /// </summary>
        public List<double> ResolutionList
        {
            get { return this._ResolutionList; }
            set
            {
                SetPropertyValue(ref this._ResolutionList, value, "ResolutionList");
            }
        }
        public List<RTDWireType> WireTypeList
        {
            get { return this._WireTypeList; }
            set
            {
                SetPropertyValue(ref this._WireTypeList, value, "WireTypeList");
            }
        }


        #endregion

        #region Constructors
        /// <summary>
        /// Injected by MEF after construction, so it is still null inside the constructor; it is
        /// used only when the dialog commands are created.
        /// </summary>
        [Import]
        IUIVisualizer _uiVisualizer = null;

        /// <summary>
        /// The commands are created before the lists so that the bindings have commands as soon as
        /// the object exists.
        /// </summary>
        public ProcessTransmittersDataProgramViewModel()
        {
            // Key of the view this model drives, exposed through View.
            this._View = "Cal2UI_PressureDataProgram_ProcessTransmitters_DataProgramView";
            InitCommand();

            //载入枚举
            SensorLinearTypeList = SensorLinearType.GetItems();
            SensorWorkLineList = SensorWorkLine.GetItems();
            OutputSignalUnitList = ElectricSignalUnit.GetPressureSensorUnits();
            PowerSupplyUnitList = ElectricSignalUnit.GetProUnits();
            ServiceConditionList = ServiceConditionType.GetServiceConditionType();
            // SensorTypeList also gives InitializeUUTBaseInfo its default signal type for new
            // records.
            SensorTypeList = GetSignalTypesList();
            this.ResolutionList = GetResolutionList();
            this.AccuracyList = GetAccuracyList();
            // Temperature units come from the RTD signal type helper, not from the pressure units.
            this.TemperatureUnitList = RTDSignalType.GetTemperatureList();
            WireTypeList = RTDWireType.GetRTDWireTypes();

        }

        /// <summary>
        /// Wires each command to its handler; the handlers themselves check for a missing UUT info
        /// where that matters.
        /// </summary>
        private void InitCommand()
        {
            this.ActivateCommand = new DelegateCommand(FormLoad);
            this.PressureSensorTypeSelectionChangedCommand = new DelegateCommand(PressureSensorTypeSelectionChanged);
            this.ResolutionSelectionChangedCommand = new DelegateCommand(ResolutionSelectionChanged);
            this.WireTypeSelectionChangedCommand = new DelegateCommand(WireTypeSelectionChanged);
            this.ServiceConditionSelectionChangedCommand = new DelegateCommand(ServiceConditionSelectionChanged);
            this.RangeTextChangedCommand = new DelegateCommand(RangeTextChanged);
            this.RangeUnitSelectionChangedCommand = new DelegateCommand(RangeUnitSelectionChanged);
            this.AccuracySelectionChangedCommand = new DelegateCommand(AccuracySelectionChanged);
            ServiceConditionList = ServiceConditionType.GetServiceConditionType();


        }
        #endregion

        #region Commands Methods

        /// <summary>
        /// 依据uutConfiguration初始化calibrationRecord
        /// </summary>
        /// <param name="record"></param>
        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            // The base class runs first; everything below works on defaults built here and then
            // replaces the record's parts.
            base.InitializeCalibrationRecord(record);

            UUTConfiguration uutTConfiguration = record.UUTConfiguration;
            // Defaults for a record with no predecessor; the block below replaces them when a
            // previous calibration is found.
            CalibrationInfo calIfo = new CalibrationInfo();
            calIfo.CalibrationDeviceList = new ObservableCollection<LabDevice>();//初始化是为了避免新建时上次检定的实验室设备信息显示的残留问题
            TestProgramConfiguration tpConfig = new TestProgramConfiguration();
            UUTBaseInfo uutInfo = new ProcessTransmittersGaugeInfo();
            CalibrationProfileBase calProfile = new ProcessTransmittersCalibrationProfile();

            // Gives the current configuration a process-transmitter profile for now; the
            // configuration object is swapped for tpConfig further down.
            base.CalRecord.TestConfiguration.Profile = new ProcessTransmittersCalibrationProfile();

            bool IsExistLast = false;

            #region 初始化最后一次检定的数据
            CalibrationRecord lastCalibrationRecord = null;
            // A failed lookup is reported through HandleException with false and then treated like
            // having no previous record.
            try
            {
                lastCalibrationRecord = CalibrationDataDAO.GetLastCalibrationDataByUUTTypeID(uutTConfiguration.UUTTypeID, uutTConfiguration.ID);
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e, false);
            }

            // With a previous record, its UUT info, profile and lab devices are reused; the UUT
            // type is reloaded by ID, and the verifier and date are refreshed to the current user
            // and now.
            if (lastCalibrationRecord != null)
            {
                uutInfo = lastCalibrationRecord.UUTInfo;
                uutInfo.UUTType = UUTTypeHelper.GetUUTType(lastCalibrationRecord.UUTInfo.UUTType.UUTTypeID);              
                calProfile = lastCalibrationRecord.TestData.Profile;
                calProfile.Verifier = GlobalParam.Instance.LoginUser.FullName;
                calProfile.CalibrationDate = DateTime.Now;
                calIfo.CalibrationDeviceList = lastCalibrationRecord.CalibrationInfo.CalibrationDeviceList;
                IsExistLast = true;
            }
            #endregion

            // The order matters: the UUT info is settled first because the test program
            // configuration and the calibration info are both built from it.
            uutInfo = InitializeUUTBaseInfo(uutInfo, uutTConfiguration, IsExistLast);
            tpConfig = InitializeTestProgramConfiguration(tpConfig, record, uutTConfiguration, uutInfo, calProfile);
            calIfo = InitializeCalibrationInfo(calIfo, uutTConfiguration, uutInfo);

            //对record进行赋值
            base.CalRecord = record;
            // Record parts are replaced wholesale, so values built here overwrite anything the
            // record carried in.
            record.CalibrationInfo = new CalibrationInfo();
            record.CalibrationInfo = calIfo;
            base.CalRecord.TestConfiguration = new TestProgramConfiguration();
            base.CalRecord.TestConfiguration = tpConfig;
            base.CalRecord.UUTInfo = new UUTBaseInfo();
            base.CalRecord.UUTInfo = uutInfo;

            #region 初始化Command
            // Commands are rebuilt after the record is assembled so that they hold the final
            // base.CalRecord.
            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, base.CalRecord, this.View);
            ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, base.CalRecord, this.View);
            ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, base.CalRecord, this.View);
            ManageTestDataCommand = new ManageTestDataCommandTM(this);
            #endregion

            //检定数据初始化
            base.CalRecord.AsFoundData = new Process_Transmitters_TestData(base.CalRecord.UUTInfo, base.CalRecord.TestConfiguration.Profile, new AccuracyGradesSetting());
            //数据类型为ASFOUND
            base.CalRecord.AsFoundData.DataType = TestDataType.AsFound;
            // Because the flag is true and the data is non-null, InitializeData discards the
            // object made above and builds a fresh one from the rebuilt profile, keeping only its
            // AsFound data type.
            base.CalRecord.AsFoundData = InitializeData(base.CalRecord.AsFoundData, true);
            (base.CalRecord.AsFoundData as Process_Transmitters_TestData).IsAllValueCalculatedValid = false;
            // New-record title; CreateByCalibrationRecord sets the edit title instead.
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PRO_NEWTCTRANSMITTERSCALRECORD");
        }

        /// <summary>
        /// Fills calIfo when it is given, or a new object when it is null, with the norms, numbers,
        /// dates, environment, lab and item configuration of a fresh record.
        /// </summary>
        private CalibrationInfo InitializeCalibrationInfo(CalibrationInfo calIfo, UUTConfiguration uutTConfiguration, UUTBaseInfo uutBaseInfo)
        {
            CalibrationInfo calibrationInfo = new CalibrationInfo();

            if (calIfo != null)
            {
                calibrationInfo = calIfo;
            }

            //从记录的calibrationRecord.UUTConfiguration提取出“标准规范”放到Record的CalibrationInfo
            calibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
            // Each industry norm from the configuration is wrapped as a serializable copy; with no
            // norms the list stays empty.
            if (uutTConfiguration.IndustryNorms != null)
            {
                for (int i = 0; i < uutTConfiguration.IndustryNorms.Count; i++)
                {
                    SerializableIndustryNorm serializableIndusryNorm = new SerializableIndustryNorm(uutTConfiguration.IndustryNorms.ToList()[i]);
                    calibrationInfo.IndustryNormList.Add(serializableIndusryNorm);
                }
            }

            // The first norm supplies the code and name shown for the record; an empty list leaves
            // both as they were.
            if (calibrationInfo.IndustryNormList != null && calibrationInfo.IndustryNormList.Count > 0)
            {
                calibrationInfo.IndustryNormCode = calibrationInfo.IndustryNormList[0].Code;
                calibrationInfo.IndustryNormName = calibrationInfo.IndustryNormList[0].Name;
            }

            SetRecordNo(calibrationInfo, uutBaseInfo);
            calibrationInfo.CertificateNo = "";
            this.InitializeCalibrationInterval(calibrationInfo, uutBaseInfo);
            calibrationInfo.CalibrationDate = DateTime.Now;
            calibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
            // Requires InitializeCalibrationInterval to have set CalIntervalValue, since its Value
            // is read; the due date is counted from today's calibration date.
            calibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(calibrationInfo.CalibrationDate, calibrationInfo.CalIntervalValue.Value, calibrationInfo.CalIntervalDateTypeObject);
            // Verification, audit and upload fields are cleared so the new record starts unaudited
            // and not uploaded.
            calibrationInfo.VerificationDate = null;
            calibrationInfo.ReceivedDate = uutBaseInfo.ReceivedDate;
            GlobalDAO.GetEnvironmentInfo(calibrationInfo);
            calibrationInfo.WordsOfCertificate = GlobalParam.Instance.PressureSensor.WordsOfCertificate;
            calibrationInfo.Verifier = GlobalParam.Instance.LoginUser.FullName;
            calibrationInfo.Auditor = null;
            calibrationInfo.AuditStatus = null;
            calibrationInfo.UploadStatus = null;
            calibrationInfo.UploadDate = null;
            calibrationInfo.LabInfo = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);
            // The item list is copied into a new collection, so editing the record's items does
            // not change the configuration's list.
            calibrationInfo.CalibrationItemConfig = new ObservableCollection<CalibrationItem>(CalRecord.UUTConfiguration.CalibrationItemList);
            // JJGCalibrationMode true gives a Calibration business type; false gives Verification.
            calibrationInfo.BusinessType = CalRecord.JJGCalibrationMode ? BusinessType.Calibration : BusinessType.Verification;


            return calibrationInfo;
        }

        /// <summary>
        /// Uses x when given, or a new configuration when it is null, then links it to the record,
        /// the configuration, the UUT info and the profile, with the data center as call entry.
        /// </summary>
        private TestProgramConfiguration InitializeTestProgramConfiguration(TestProgramConfiguration x, CalibrationRecord calibrationRecord, UUTConfiguration uutConfiguration, UUTBaseInfo uutBaseInfo, CalibrationProfileBase profile)
        {
            TestProgramConfiguration tempTestProgramConfiguration = new TestProgramConfiguration();

            if (x != null)
            {
                tempTestProgramConfiguration = x;
            }

            // Falls back to an empty base profile when no profile is passed.
            tempTestProgramConfiguration.Profile = new CalibrationProfileBase();
            if (profile != null)
            {
                tempTestProgramConfiguration.Profile = profile;
            }
            // The configuration's record list holds only this record.
            tempTestProgramConfiguration.CalibrationRecords = new ObservableCollection<CalibrationRecord>() { calibrationRecord };
            tempTestProgramConfiguration.Configuration = uutConfiguration;

            // The configuration's UUT type is overwritten only when the configuration has a
            // current type.
            if (uutConfiguration.CurrentUUTType != null)
            {
                tempTestProgramConfiguration.UUTType = uutConfiguration.CurrentUUTType;
            }
            tempTestProgramConfiguration.CallEntry = TestProgramConfiguration.TestProgramCallEntry.DataCenter;
            tempTestProgramConfiguration.UUTObjects = new ObservableCollection<UUTBaseInfo>() { uutBaseInfo };

            return tempTestProgramConfiguration;
        }

        /// <summary>
        /// 初始化UUTBaseInfo
        /// </summary>
        /// <param name="x"></param>
        /// <param name="uutConfiguration"></param>
        /// <returns></returns>
        private UUTBaseInfo InitializeUUTBaseInfo(UUTBaseInfo x, UUTConfiguration uutConfiguration, bool IsExistLast)
        {
            // With a previous record, x is kept and only normalized; without one, a blank
            // ProcessTransmittersGaugeInfo replaces it whatever x holds.
            UUTBaseInfo temp = new UUTBaseInfo();

            if (x != null)
            {
                temp = x;
            }

            if (!IsExistLast)
            {
                temp = new ProcessTransmittersGaugeInfo();
                temp.UUTType = uutConfiguration.CurrentUUTType;
                temp.UUTName = string.Empty;
                temp.FactoryNo = string.Empty;
                // The service condition is matched by the global default's ID; FirstOrDefault
                // yields null when that ID is not in the list.
                if (ServiceConditionList != null && ServiceConditionList.Count > 0)
                {
                    temp.ServiceCondition = ServiceConditionList.Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault();
                }
                // New records start on the first signal type from SensorTypeList.
                if (SensorTypeList != null && SensorTypeList.Count > 0)
                {
                    (temp as ProcessTransmittersGaugeInfo).SignalTypeSeleted = SensorTypeList.FirstOrDefault();
                }
            }

            // A missing subtype falls back to that fixed subtype ID; a stored one is re-fetched
            // through UUTTypeHelper by its own ID.
            if (temp.SubUUTType == null)
            {
                temp.SubUUTType = UUTTypeHelper.GetUUTSubType(40002010);
            }
            else
            {
                temp.SubUUTType = UUTTypeHelper.GetUUTSubType(temp.SubUUTType.UUTTypeID);
            }

            // Every path ends with the global default service condition object, including UUT info
            // reused from a previous calibration.
            temp.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
            temp.ConvertToUUT();
            // A wire type still set to Unknow becomes two-wire, so WireTypeSelectionChanged always
            // has a known count to map.
            if ((temp as ProcessTransmittersGaugeInfo).TTWireType == RTDWireType.Unknow)
            {
                (temp as ProcessTransmittersGaugeInfo).TTWireType = RTDWireType.Wire2;
            }
            return temp;
        }


        /// <summary>
        /// Adapts a stored record for editing: it marks the model as not new, fills in missing
        /// configuration, re-links the service condition, and refreshes the existing test data.
        /// </summary>
        public override void CreateByCalibrationRecord(CalibrationRecord record)
        {
            IsNew = false;
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PRO_EDITTCTRANSMITTERSCALRECORD");
            base.CalRecord = record;

            //修改兼容代码
            if (base.CalRecord.TestConfiguration == null)
            {
                base.CalRecord.TestConfiguration = new TestProgramConfiguration();
                base.CalRecord.TestConfiguration.CalibrationRecords = new ObservableCollection<CalibrationRecord>() { base.CalRecord };
                base.CalRecord.TestConfiguration.Configuration = base.CalRecord.UUTConfiguration;
                base.CalRecord.TestConfiguration.UUTType = base.CalRecord.UUTConfiguration.CurrentUUTType;
                base.CalRecord.TestConfiguration.Profile = new CalibrationProfileBase();
            }

            // Records saved without a business type are treated as verification.
            if (base.CalRecord.CalibrationInfo.BusinessType == BusinessType.Unknow) base.CalRecord.CalibrationInfo.BusinessType = BusinessType.Verification;

            if (base.CalRecord.CalibrationInfo.IndustryNormList != null && base.CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                base.CalRecord.CalibrationInfo.IndustryNormCode = base.CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                base.CalRecord.CalibrationInfo.IndustryNormName = base.CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }

            ProcessTransmittersGaugeInfo uutInfo = base.CalRecord.UUTInfo as ProcessTransmittersGaugeInfo;

            //使用服务
            for (int i = 0; i < ServiceConditionList.Count; i++)
            {
                if (uutInfo.ServiceCondition.ID == ServiceConditionList[i].ID)
                {
                    uutInfo.ServiceCondition = ServiceConditionList[i];
                    break;
                }
            }

            // A missing or Unknown condition falls back to the global default's entry; this stays
            // null if that ID is not listed.
            if (uutInfo.ServiceCondition == null || uutInfo.ServiceCondition == ServiceConditionType.Unknown)
            {
                if (ServiceConditionList != null)
                {
                    uutInfo.ServiceCondition = ServiceConditionList.Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault();
                }
            }

            #region 初始化检定数据的公共部分显示
            // Existing data is re-assigned and re-linked to the record's UUT info, and
            // IsCalculation is set so the record counts as already calculated.
            if (base.CalRecord.AsFoundData != null)
            {
                base.CalRecord.AsFoundData.AssignmentData();
                base.CalRecord.AsFoundData.UUTInfo = base.CalRecord.UUTInfo;
                //当可保留数据时 未做任何选择直接退出 需要进行判断
                base.CalRecord.CalibrationInfo.IsCalculation = true;
            }

            if (base.CalRecord.AsLeftData != null)
            {
                base.CalRecord.AsLeftData.AssignmentData();
                base.CalRecord.AsLeftData.UUTInfo = base.CalRecord.UUTInfo;
                //当可保留数据时 未做任何选择直接退出 需要进行判断
                base.CalRecord.CalibrationInfo.IsCalculation = true;
            }
            #endregion
            // Opens the no-pass area straight away when the stored record has no-pass text.
            if (!string.IsNullOrEmpty(CalRecord.CalibrationInfo.NoPassContent)) IsShowNoPassContent = true;
            #region 初始化Command
            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, base.CalRecord, this.View);
            ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, base.CalRecord, this.View);
            ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, base.CalRecord, this.View);
            ManageTestDataCommand = new ManageTestDataCommandTM(this);
            #endregion
        }

        /// <summary>
        /// 初始化检定系统
        /// </summary>
        public override void FormLoad()
        {
            // The editing block below runs only when UUTInfo is a PressureSensorInfo; otherwise
            // the cast gives null and it is skipped.
            PressureSensorInfo uutInfo = base.CalRecord.UUTInfo as PressureSensorInfo;

            // Tells the base class which data sections exist, so it can show or hide them.
            if (this.CalRecord.AsFoundData != null)
            {
                base.IsAsFoundDataHasValue = true;
            }
            else base.IsAsFoundDataHasValue = false;

            if (this.CalRecord.AsLeftData != null)
            {
                base.IsAsLeftDataHasValue = true;
            }
            else base.IsAsLeftDataHasValue = false;

            #region 当编辑记录时载入数据

            if (uutInfo != null)
            {
                // The condition is re-picked from the list by ID; an ID not in the list leaves it
                // null.
                uutInfo.ServiceCondition = ServiceConditionList.Where(t => t.ID == uutInfo.ServiceCondition.ID).FirstOrDefault();
                //初始化下拉列表
                if (String.IsNullOrEmpty(uutInfo.PowerSupplyUnit))
                    uutInfo.PowerSupplyUnit = PowerSupplyUnitList.FirstOrDefault().Name;
                // The stored output unit name must match an entry of OutputSignalUnitList, since
                // FirstOrDefault is dereferenced directly.
                uutInfo.OutputSignalUnit = OutputSignalUnitList.Where(t => t.Name == uutInfo.OutputSignalUnit).FirstOrDefault().Name;

            }
            #endregion

            // The base load runs before the items are set up; both calls return at once for data
            // that is null.
            base.FormLoad();
            //初始化检测项目
            InitialTestItem(base.CalRecord.AsFoundData);
            InitialTestItem(base.CalRecord.AsLeftData);

            // The display flag comes from TestData's profile here, while InitilizeProfile reads it
            // from the test configuration's profile.
            if (base.CalRecord.TestData.Profile is ProcessTransmittersCalibrationProfile)
            {
                IsCheckDisplayValue = (base.CalRecord.TestData.Profile as ProcessTransmittersCalibrationProfile).IsCheckDisplayValue;
            }

            // Cycles 3 shows all three cycles, 2 shows the first two, and any other count, 0 or 1
            // included, shows only the first; for example Cycles 2 with display checking off shows
            // cycles 1 and 2 and no display columns.
            if (base.CalRecord.TestData.Profile.Cycles == 3)
            {
                IsShowCycle1Data = IsShowCycle2Data = IsShowCycle3Data = true;
                IsShowCycle1DisplayData = IsShowCycle2DisplayData = IsShowCycle3DisplayData = IsCheckDisplayValue;
            }
            else if (base.CalRecord.TestData.Profile.Cycles == 2)
            {
                IsShowCycle3Data = false;
                IsShowCycle1Data = IsShowCycle2Data = true;
                IsShowCycle3DisplayData = false;
                IsShowCycle1DisplayData = IsShowCycle2DisplayData = IsCheckDisplayValue;
            }
            else
            {
                IsShowCycle1Data = true;
                IsShowCycle3Data = IsShowCycle2Data = false;
                IsShowCycle1DisplayData = IsCheckDisplayValue;
                IsShowCycle3DisplayData = IsShowCycle2DisplayData = false;
            }
        }
        public override bool Calculate(bool isShowMessage)
        {

            // The base class does the calculating; this override only updates the no-pass and
            // degrade visibility when it returns true.
            bool bIscalculate = base.Calculate(isShowMessage);

            if (bIscalculate)
            {
                IsShowNoPassExpander = !string.IsNullOrEmpty(CalRecord.CalibrationInfo.NoPassContent) || CalRecord.CalibrationInfo.IsUserEditNoPassContent;

                IsShowNoPassContent = IsShowNoPassExpander;

                // As-left data takes priority; as-found data is used only when there is no as-left
                // data.
                Process_Transmitters_TestData dt;
                if (base.CalRecord.AsLeftData != null)
                {
                    dt = base.CalRecord.AsLeftData as Process_Transmitters_TestData;

                }
                else
                {
                    dt = base.CalRecord.AsFoundData as Process_Transmitters_TestData;

                }

                // Degrade is offered whenever the chosen data does not pass its calculation.
                IsShowDegrade = !dt.GetIsDataCalcPass();

            }
            return bIscalculate;


        }

        /// <summary>
        /// The accuracy is restored and the data recalculated before the base class cancels its own
        /// degrade state.
        /// </summary>
        public override void CancelDegrade()
        {
            CancelDegradeNotSave();
            base.CancelDegrade();
        }

        private void CancelDegradeNotSave()
        {
            PressureSensorInfo dialInfo = base.CalRecord.UUTInfo as PressureSensorInfo;

            // The original accuracy is put back and then cleared; clearing it marks that no
            // degrade is pending.
            dialInfo.Accuracy = dialInfo.OriginalAccuracy;
            //基本信息当中的降级按钮隐藏，降级功能只在改变数据的地方显示出来
            dialInfo.OriginalAccuracy = null;
            base.IsShowCancelDegrade = false;

            // Recalculates with the restored accuracy and shows no message.
            Calculate(false);
        }


        /// <summary>
        ///新建检定单不初始化原始数据区
        /// </summary>
        public override void NewCalibration()
        {
            // After the base reset, the no-pass area is hidden and the calibration mode is taken
            // from the global setting.
            base.NewCalibration();
            IsShowNoPassExpander = false;
            base.CalRecord.JJGCalibrationMode = GlobalParam.Instance.IsCalibrationMode;
        }
        /// <summary>
        /// 选择重新创建检定数据方案
        /// </summary>
        public override void NewCalibrationProfile()
        {
            // Nothing happens without test data or UUT info; the clone uses as, so a profile of
            // another type gives null to the helper.
            if (base.CalRecord.TestData == null) return;
            CalibrationProfileBase profileBase = base.CalRecord.TestData.Profile.Clone() as ProcessTransmittersCalibrationProfile;

            if (base.CalRecord.UUTInfo == null) return;
            DomainModel.UUT uut = base.CalRecord.UUTInfo.ConvertToUUT();

            bool isFirstToStart = true;

            // isFirstToStart is false only for a record that has been calculated and has a Pass or
            // UnPass result; every other state counts as a first start.
            if (base.CalRecord.CalibrationInfo != null && (base.CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.Pass || base.CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.UnPass) && base.CalRecord.CalibrationInfo.IsCalculation) isFirstToStart = false;

            UUTCalProfileHelper calProfileCreator = new UUTCalProfileHelper(uut, profileBase, true, isFirstToStart, this.MyViewWindow);
            // If the profile dialog is not confirmed, the record is left unchanged.
            if (!calProfileCreator.IsOK) return;

            profileBase = calProfileCreator.Profile;
            // A new profile invalidates the earlier calculation.
            base.CalRecord.CalibrationInfo.IsCalculation = false;

            // Both data sets get the same profile instance and are re-initialized from it.
            if (base.CalRecord.AsLeftData != null)
            {
                base.CalRecord.AsLeftData.Profile = profileBase;
                InitilizeProfile(base.CalRecord.AsLeftData);
            }
            if (base.CalRecord.AsFoundData != null)
            {
                base.CalRecord.AsFoundData.Profile = profileBase;
                InitilizeProfile(base.CalRecord.AsFoundData);
            }
        }



        #region 应用方案
        /// <summary>
        /// 初始化检定方案信息
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public override TestDataBase InitializeData(TestDataBase data, bool initialAllInfo)
        {

            // With initialAllInfo true the data object is rebuilt from the UUT info and a fresh
            // profile; with false only the digits, data type and status are reset on the existing
            // object.
            ProcessTransmittersGaugeInfo dialInfo = base.CalRecord.UUTInfo as ProcessTransmittersGaugeInfo;

            // On a full rebuild the configuration profile is rebuilt from the current basic data
            // before the data objects read it.
            if (initialAllInfo)
                base.CalRecord.TestConfiguration.Profile = InitializeProfile(dialInfo);

            if (data != null)
            {
                // The data type is saved first so it survives when the object is replaced.
                TestDataType dataType = data.DataType;

                if (initialAllInfo)
                {

                    // The rebuilt object takes its accuracy grade settings from the global
                    // pressure sensor settings.
                    data = new Process_Transmitters_TestData(base.CalRecord.UUTInfo, base.CalRecord.TestConfiguration.Profile, GlobalParam.Instance.PressureSensor.Accuracy);
                }
                data.DataType = dataType;

                // Whatever digit count DecimalDigitsRound gives for the resolution, reference
                // readings get one more (2 becomes 3).
                data.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(dialInfo.Resolution);
                data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;
                // Every initialization puts the data back into the in-calibration state.
                data.TestResult = CalibrationRecordTestItemStatus.InCalibration;

                if (initialAllInfo)
                {
                    //initialAllInfo为True 是初始化有用的数据区域
                    InitilizeProfile(data);

                    // Items are set up after the profile, because InitilizeProfile also re-binds
                    // the point data.
                    InitialTestItem(data);
                   

                }
            }

            // Returns null for null data; callers assign the result back to the record.
            return data;
        }
        /// <summary>
        /// 初始化检定数据信息
        /// </summary>
        /// <param name="dataType"></param>
        /// <returns></returns>
        public override TestDataBase NewTestData(TestDataType dataType)
        {
            // Always rebuilds the profile from the current UUT info before creating the data,
            // whatever the data type.
            ProcessTransmittersGaugeInfo dialInfo = base.CalRecord.UUTInfo as ProcessTransmittersGaugeInfo;

            base.CalRecord.TestConfiguration.Profile = InitializeProfile(dialInfo);


            // Same construction and digit rules as the full rebuild in InitializeData.
            TestDataBase data = new Process_Transmitters_TestData(base.CalRecord.UUTInfo, base.CalRecord.TestConfiguration.Profile, GlobalParam.Instance.PressureSensor.Accuracy);
            data.DataType = dataType;

            data.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(dialInfo.Resolution);
            data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;

            data.TestResult = CalibrationRecordTestItemStatus.InCalibration;

            //初始化方案数据
            data.Profile = base.CalRecord.TestConfiguration.Profile;
            InitilizeProfile(data);
            InitialTestItem(data);

            return data;
        }
        /// <summary>
        /// Passes the configured calibration items that match the UUT's service condition to the
        /// test data; null data is ignored.
        /// </summary>
        private void InitialTestItem(TestDataBase testdata)
        {
            if (testdata == null) return;
            ProcessTransmittersGaugeInfo dialInfo = base.CalRecord.UUTInfo as ProcessTransmittersGaugeInfo;

            ObservableCollection<CalibrationItem> _temp = new ObservableCollection<CalibrationItem>();

            // With no configured items, the record stores an empty collection produced by a binary
            // serialize and deserialize round trip, and the data gets no items.
            if (base.CalRecord.CalibrationInfo.CalibrationItemConfig == null)
            {
                base.CalRecord.CalibrationInfo.CalibrationItemConfig = SerializerFactory.BinaryDeserialize(null, SerializerFactory.BinarySerialize(_temp)) as ObservableCollection<CalibrationItem>;
            }
            else _temp = new ObservableCollection<CalibrationItem>(base.CalRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.ServiceCondition == dialInfo.ServiceCondition));     //此处拷贝使用的拷贝，否则使用的引用，验证列表会保存

            //试验数据
            Process_Transmitters_TestData testData = testdata as Process_Transmitters_TestData;
            if (testData != null)
            {
                testData.InitialCalibrationItems(_temp);//common模块       
            }
        }

        /// <summary>
        /// Reuses the existing profile object when TestData already has a process-transmitter
        /// profile; otherwise it starts a new one, and in both cases overwrites the range, unit and
        /// point layout.
        /// </summary>
        private Cal2.DomainModel.Calibration.Profiles.Process.ProcessTransmittersCalibrationProfile InitializeProfile(ProcessTransmittersGaugeInfo pInfo)
        {
            ProcessTransmittersCalibrationProfile profile = new ProcessTransmittersCalibrationProfile();



            if (CalRecord.TestData != null && CalRecord.TestData.Profile != null && CalRecord.TestData.Profile is ProcessTransmittersCalibrationProfile)
            {
                profile = CalRecord.TestData.Profile as ProcessTransmittersCalibrationProfile;

            }

            profile.UpValue = pInfo.UpValue;
            profile.DownValue = pInfo.DownValue;
            profile.ValueUnit = pInfo.UnitSelected.Display;
            // A rebuild always resets the profile to 1 cycle and 5 symmetric set points, so
            // earlier choices of these are lost.
            profile.Cycles = 1;
            profile.SetPointNumber = 5;
            profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;

            // The points are divided from the new range and the UUT configuration, and replace any
            // points the profile had.
            profile.Points = profile.AutoDivideSetPoints(base.CalRecord.UUTConfiguration);

            return profile;
        }

        /// <summary>
        /// Re-initializes the data's own profile, makes it the configuration's profile, sets the
        /// cycle flags and re-binds the point data.
        /// </summary>
        protected override void InitilizeProfile(TestDataBase data)
        {
            if (data == null) return;
            Process_Transmitters_TestData uutttData = data as Process_Transmitters_TestData;

            if (uutttData != null)
            {
                // Only Process_Transmitters_TestData can re-initialize its profile; callers pass
                // that type, because the profile read below has no null check.
                uutttData.InitilizeProfile(true);
            }


            // The configuration now holds the data's profile object, so later rebuilds find and
            // reuse it.
            base.CalRecord.TestConfiguration.Profile = uutttData.Profile;

            //初始化活动列表的显示项目
            if (base.CalRecord.TestConfiguration.Profile is ProcessTransmittersCalibrationProfile)
            {
                IsCheckDisplayValue = (base.CalRecord.TestConfiguration.Profile as ProcessTransmittersCalibrationProfile).IsCheckDisplayValue;
            }

            // Same cycle rule as in FormLoad, applied again here because a rebuilt profile may
            // change the cycle count.
            if (base.CalRecord.TestData.Profile.Cycles == 3)
            {
                IsShowCycle1Data = IsShowCycle2Data = IsShowCycle3Data = true;
                IsShowCycle1DisplayData = IsShowCycle2DisplayData = IsShowCycle3DisplayData = IsCheckDisplayValue;
            }
            else if (base.CalRecord.TestData.Profile.Cycles == 2)
            {
                IsShowCycle3Data = false;
                IsShowCycle1Data = IsShowCycle2Data = true;
                IsShowCycle3DisplayData = false;
                IsShowCycle1DisplayData = IsShowCycle2DisplayData = IsCheckDisplayValue;
            }
            else
            {
                IsShowCycle1Data = true;
                IsShowCycle3Data = IsShowCycle2Data = false;
                IsShowCycle1DisplayData = IsCheckDisplayValue;
                IsShowCycle3DisplayData = IsShowCycle2DisplayData = false;
            }


            //初始化数据区
            InitialBindingPressureData(uutttData);
        }


        /// <summary>
        /// Applies InitializeData to whichever of the as-found and as-left data exist and stores
        /// the results back; a missing set is skipped.
        /// </summary>
        private void RedoInitializeTestData(bool initialAllInfo)
        {

            if (base.CalRecord.AsFoundData != null)
            {
                base.CalRecord.AsFoundData = InitializeData(base.CalRecord.AsFoundData, initialAllInfo);
            }
            if (base.CalRecord.AsLeftData != null)
            {
                base.CalRecord.AsLeftData = InitializeData(base.CalRecord.AsLeftData, initialAllInfo);
            }
        }


        #endregion

        #region 保存数据到数据库中

        /// <summary>
        /// The checks do not stop at the first failure: each failing field adds its own line to
        /// errorMessage, and ret ends false if the base class or any check fails.
        /// </summary>
        public override bool ValidBaseInfo(ref string errorMessage)
        {
            bool ret = true;
            ret = base.ValidBaseInfo(ref errorMessage);

            ProcessTransmittersGaugeInfo dialInfo = base.CalRecord.UUTInfo as ProcessTransmittersGaugeInfo;

            if (string.IsNullOrEmpty(dialInfo.UUTName))
            {
                ret = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_UUTNAME") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }

            if (dialInfo.ServiceCondition == null || dialInfo.ServiceCondition == ServiceConditionType.Unknown)
            {
                ret = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_USECONDITION") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            // NaN bounds or no unit fail; down not below up fails only when either bound is above
            // zero, so 10 to 5 fails while 0 to 0 passes.
            if (double.IsNaN(dialInfo.DownValue) || double.IsNaN(dialInfo.UpValue) || dialInfo.UnitSelected == null
                || ((dialInfo.DownValue > 0 || dialInfo.UpValue > 0) && dialInfo.DownValue >= dialInfo.UpValue))
            {
                ret = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALTransmitters_PRESSUREGAUGE_PRESSURERANGE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            // The resolution must be a positive number; NaN and 0 both fail.
            if (double.IsNaN(dialInfo.Resolution) || dialInfo.Resolution <= 0)
            {
                ret = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_RESOLUTION") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            // The full-scale accuracy must be positive, since the chart range is worked out from
            // it.
            if (double.IsNaN(dialInfo.FullScaleAccuracy) || dialInfo.FullScaleAccuracy <= 0)
            {
                ret = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_DOMAIN_PRESSUREACCURACYTYPE_FULLSPAN") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }

            return ret;
        }

        #region 绑定数据加载
        /// <summary>
        /// 绑定数据加载
        /// </summary>
        public override void InitialBindingPressureData(TestDataBase testData)
        {
            if (testData == null) return;
            Process_Transmitters_TestData data = testData as Process_Transmitters_TestData;
            if (data != null && data.SourceProcessData != null)
            {
                data.InitilizeGroupedTestDataList();
            }
            testData.Profile.RoundSetPoint(data.SourceProcessData.Select(t => t.CalibrationPoint), testData);//用方案矫正个要检项的理论点


        }
        #endregion

        #endregion
        #region 事件

        /// <summary>
        /// Sets the axis ranges from the UUT info, then builds a chart for each data set whose
        /// result is Pass or UnPass, and clears the chart for any other state.
        /// </summary>
        public override void RefreshErrorLineData()
        {
            base.IsShowErrorLineDataLable = GlobalParam.Instance.IsShowErrorLineDataLable;
            //误差坐标轴的范围值进行设置。
            ProcessTransmittersGaugeInfo dialInfo = base.CalRecord.UUTInfo as ProcessTransmittersGaugeInfo;

            // The horizontal axis covers the UUT's pressure range.
            SetHorizontalByRange(dialInfo.UpValue, dialInfo.DownValue);

            // The vertical axis uses the output range and the full-scale accuracy.
            SetVerticalRangeByAccuracy(dialInfo.OutputRangeUp, dialInfo.OutputRangeDown, dialInfo.FullScaleAccuracy);

   
            if (this.CalRecord.AsFoundData != null)
            {
                // Only finished results are charted; in-calibration or other states clear the
                // points.
                CalibrationRecordTestItemStatus status = this.CalRecord.AsFoundData.IsPass();
                if (status != CalibrationRecordTestItemStatus.Pass && status != CalibrationRecordTestItemStatus.UnPass)
                {
                    base.AsFoundChartPoint = null;
                }
                else
                {
                    //获得标题的显示
                    Process_Transmitters_TestData testData = this.CalRecord.AsFoundData as Process_Transmitters_TestData;
                    base.AsFoundChartTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_TITLE_WITHDATATYPE"), LanguageHelper.Instance.GetString(UUTTypeHelper.GetUUTType(testData.UUTInfo.UUTType.UUTTypeID).ResxName), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ASFOUNDDATA"));

                    // Item and unit names are empty, so the axis titles carry only their fixed
                    // format text.
                    string itemName = "";
                    string unitName = "";
                    base.AsFoundChartHorTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_HORITIALHEADER"), itemName);

                    //标题显示
                    base.AsFoundChartVerTitle = CombineVerticalHeader(unitName);

                    ObservableCollection<ChartPoint> points = Process_Transmitters_TestData.GetChartPointList(testData);

                    // No chart is shown when every point has zero tolerance, and also when the
                    // list is empty, since All is true for an empty list.
                    if (points.All(p => p.Tolerance == 0)) base.AsFoundChartPoint = null;
                    else base.AsFoundChartPoint = points;
                }
            }
            else
            {
                base.AsFoundChartPoint = null;
            }

            // The as-left chart follows the same rules as the as-found chart.
            if (this.CalRecord.AsLeftData != null)
            {
                CalibrationRecordTestItemStatus status = this.CalRecord.AsLeftData.IsPass();
                if (status != CalibrationRecordTestItemStatus.Pass && status != CalibrationRecordTestItemStatus.UnPass)
                {
                    base.AsLeftChartPoint = null;
                }
                else
                {
                    Process_Transmitters_TestData testData = this.CalRecord.AsLeftData as Process_Transmitters_TestData;

                    base.AsLeftChartTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_TITLE_WITHDATATYPE"), LanguageHelper.Instance.GetString(UUTTypeHelper.GetUUTType(testData.UUTInfo.UUTType.UUTTypeID).ResxName), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_AsLeftDATA"));

                    string itemName = "";
                    string unitName = "";
                    base.AsLeftChartHorTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_HORITIALHEADER"), itemName);

                    //标题显示
                    base.AsLeftChartVerTitle = CombineVerticalHeader(unitName);

                    ObservableCollection<ChartPoint> points = Process_Transmitters_TestData.GetChartPointList(testData);

                    if (points.All(p => p.Tolerance == 0)) base.AsLeftChartPoint = null;
                    else base.AsLeftChartPoint = points;
                }
            }
            else
            {
                base.AsLeftChartPoint = null;
            }

        }
        /// <summary>
        /// 设置纵坐标的范围
        /// </summary>
        /// <param name="up"></param>
        /// <param name="down"></param>
        /// <param name="resolution"></param>
        public void SetVerticalRangeByAccuracy(double up, double down, double resolution)
        {
            double accuracyValue = System.Math.Abs(up - down) * resolution * 0.01;
            double accuracyPattern = System.Math.Abs((accuracyValue / (up - down)) * 100);

            Range<double> temp = new Range<double>(-accuracyPattern, accuracyPattern);
            //设置纵坐标的范围
            base.VerticalRange = new Range<double>(temp.Min * 2.2, temp.Max * 2.2);
            //一定要设置最小和最大值，否则该坐标轴范围可以移动1.5倍
            base.MinVerticalRange = new Range<double>(temp.Min * 2.2, temp.Max * 2.2);
            base.MaxVerticalRange = new Range<double>(temp.Min * 2.2, temp.Max * 2.2);
        }


        #endregion

        #region 功能方法

        /// <summary>
        /// A sensor type change only re-filters the calibration items; the data and profile are not
        /// rebuilt.
        /// </summary>
        private void PressureSensorTypeSelectionChanged()
        {
            //初始化检测项目
            InitialTestItem(CalRecord.AsFoundData);
            InitialTestItem(CalRecord.AsLeftData);
        }
        /// <summary>
        /// A resolution change rebuilds the data in full, because the decimal digits and the
        /// profile depend on it.
        /// </summary>
        private void ResolutionSelectionChanged()
        {
            if (CalRecord.UUTInfo == null) return;
            //重做初始化
            RedoInitializeTestData(true);
        }

        private void WireTypeSelectionChanged()
        {
            if (CalRecord.UUTInfo == null) return;
            ProcessTransmittersGaugeInfo uuttInfo = CalRecord.UUTInfo as ProcessTransmittersGaugeInfo;
            Process_Transmitters_TestData asFoundData = CalRecord.AsFoundData as Process_Transmitters_TestData;
            Process_Transmitters_TestData asLeftData = CalRecord.AsLeftData as Process_Transmitters_TestData;
            // Two wires check the first item, three wires the fourth, and four wires the second
            // and third; any other value leaves the current flags as they are.
            if (uuttInfo != null && uuttInfo.TTWireType != null)
            {
                switch (uuttInfo.TTWireType.Value)
                {
                    case 2:
                        if (asFoundData != null)
                        {
                            asFoundData.IsCheckInsulationResistanceFirstItem = true;
                            asFoundData.IsCheckInsulationResistanceSecondItem = false;
                            asFoundData.IsCheckInsulationResistanceThirdItem = false;
                            asFoundData.IsCheckInsulationResistanceFourthItem = false;
                        }
                        if (asLeftData != null)
                        {
                            asLeftData.IsCheckInsulationResistanceFirstItem = true;
                            asLeftData.IsCheckInsulationResistanceSecondItem = false;
                            asLeftData.IsCheckInsulationResistanceThirdItem = false;
                            asLeftData.IsCheckInsulationResistanceFourthItem = false;
                        }
                        break;
                    case 3:
                        if (asFoundData != null)
                        {
                            asFoundData.IsCheckInsulationResistanceFirstItem = false;
                            asFoundData.IsCheckInsulationResistanceSecondItem = false;
                            asFoundData.IsCheckInsulationResistanceThirdItem = false;
                            asFoundData.IsCheckInsulationResistanceFourthItem = true;
                        }
                        if (asLeftData != null)
                        {
                            asLeftData.IsCheckInsulationResistanceFirstItem = false;
                            asLeftData.IsCheckInsulationResistanceSecondItem = false;
                            asLeftData.IsCheckInsulationResistanceThirdItem = false;
                            asLeftData.IsCheckInsulationResistanceFourthItem = true;
                        }
                        break;
                    case 4:
                        if (asFoundData != null)
                        {
                            asFoundData.IsCheckInsulationResistanceFirstItem = false;
                            asFoundData.IsCheckInsulationResistanceSecondItem = true;
                            asFoundData.IsCheckInsulationResistanceThirdItem = true;
                            asFoundData.IsCheckInsulationResistanceFourthItem = false;
                        }
                        if (asLeftData != null)
                        {
                            asLeftData.IsCheckInsulationResistanceFirstItem = false;
                            asLeftData.IsCheckInsulationResistanceSecondItem = true;
                            asLeftData.IsCheckInsulationResistanceThirdItem = true;
                            asLeftData.IsCheckInsulationResistanceFourthItem = false;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// A service condition change re-selects the items that match the new condition for both
        /// data sets.
        /// </summary>
        private void ServiceConditionSelectionChanged()
        {

            //初始化检测项目
            InitialTestItem(CalRecord.AsFoundData);
            InitialTestItem(CalRecord.AsLeftData);

        }

        /// <summary>
        /// 测量范围改变
        /// </summary>
        private void RangeTextChanged()
        {
            // Range edits rebuild the data only for new records; editing a stored record's range
            // leaves its data untouched.
            if (IsNew)
            {
                RedoInitializeTestData(true);
            }
        }
        /// <summary>
        /// 测量范围单位切换
        /// </summary>
        private void RangeUnitSelectionChanged()
        {
            PressureSensorInfo uutInfo = CalRecord.UUTInfo as PressureSensorInfo;
            // The unit is resolved from the lower bound's unit text into a concrete Unit; only
            // digits and status are then reset.
            uutInfo.Range.Unit = Cal2.MetrologyBase.Unit.GetUnit(uutInfo.Range.Down.SUnit);//单位转换，将模糊变为精确

            RedoInitializeTestData(false);
        }

        private void AccuracySelectionChanged()
        {
            // An accuracy change resets only the digits and the status, not the profile.
            RedoInitializeTestData(false);

        }

        #endregion

        #region 私有方法

        /// <summary>
        /// 获取信号类型
        /// </summary>
        /// <returns></returns>
        public List<UUTType> GetSignalTypesList()
        {
            // Collects, in order, the subtypes of the three parent UUT types; All with always-true
            // lambdas acts as a loop over each list.
            var allSignalTypes = new List<UUTType>();
            int[] uutTypes = { 200000, 200100, 200200 };
            uutTypes.All(uutTypeID =>
            {
                UUTTypeHelper.GetUUTType(uutTypeID).SubUUTTypeList.All(graduationType =>
                {
                    allSignalTypes.Add(graduationType);
                    return true;
                });
                return true;
            });
            return allSignalTypes;
        }
        /// <summary>
        /// 获取分辨率数据
        /// </summary>
        /// <returns></returns>
        public List<double> GetResolutionList()
        {
            // Six powers of ten, from 1 down to 0.00001, ordered coarse to fine.
            List<double> list = new List<double>()
            {
                1E+0,1E-1,1E-2,1E-3,1E-4,1E-5
            };
            return list;
        }
       /// <summary>
       /// 获得精度数据
       /// </summary>
       /// <returns></returns>
        public List<double> GetAccuracyList()
        {
            // Six fixed accuracy values in ascending order, from 0.1 to 2.5.
            List<double> list = new List<double>()
            { 
                0.1,0.2,0.5,1.0,1.5,2.5
            }; 
            return list;
        }
        #endregion
        #endregion




    }
}
