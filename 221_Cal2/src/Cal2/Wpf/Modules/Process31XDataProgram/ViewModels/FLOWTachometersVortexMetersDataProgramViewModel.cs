/*
 * Backs a WPF data-entry screen for one kind of flow-instrument calibration record. It fills the
 * lookup lists that the screen's selectors bind to, creates or loads a CalibrationRecord, and
 * builds as-found and as-left test data from the device's input range. It also validates,
 * recalculates, downgrades accuracy and charts that data. A new record goes through
 * InitializeCalibrationRecord, which may copy the device info, profile and devices of the last
 * record for the same device type, while an existing record goes through
 * CreateByCalibrationRecord. Either one must run before FormLoad and the selection-change
 * commands, because all of them read and replace data through the shared CalRecord. Range, unit,
 * resolution, accuracy and service-condition changes go back through InitializeData or
 * InitialTestItem, so the test points, digits and calibration items follow the device info.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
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
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Microsoft.Research.DynamicDataDisplay.Charts;
using Cal2Chart.Helper;

using Selbera.Domain;

namespace Cal2.Wpf.Modules.Process31XDataProgram.ViewModels
{
    using UUT = Cal2.DomainModel.UUT;
    /// <summary>
    /// Exported under the name below and created as a new instance per import (NonShared), so each
    /// opened record gets its own view model and its own state.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2DataProgram_FLOWTachometersVortexMetersVM")]
    internal class FLOWTachometersVortexMetersDataProgramViewModel : DataProgramViewModelBase
    {
        #region 成员变量
        /// <summary>
        /// ViewString
        /// </summary>
        private string _View;

        /// <summary>
        /// title
        /// </summary>
        private string _Title;

        /// <summary>
        /// 命令：管理被校设备命令
        /// </summary>
        private ManageUUTInfoCommandTM _ManageUUTInfoCommand;

        /// <summary>
        /// 命令：管理标准器具的命令
        /// </summary>
        private ManageStandardCommandTM _ManageStandardCommand;

        /// <summary>
        /// 命令：管理实验室信息的命令
        /// </summary>
        private ManageLabInfoCommandTM _ManageLabInfoCommand;

        /// <summary>
        /// 命令：管理测量数据命令
        /// </summary>
        private ManageTestDataCommandTM _ManageTestDataCommand;

        /// <summary>
        /// 被校设备压力值单位集合
        /// </summary>
        private string[] _UUTRangeUnit;

        /// <summary>
        /// 使用条件
        /// </summary>
        private List<ServiceConditionType> _ServiceConditionList;

        /// <summary>
        /// 精度等级
        /// </summary>
        private ObservableCollection<PressureAccuracy> _AccuracyList;

        /// <summary>
        /// 被校设备工作介质集合
        /// </summary>
        private ObservableCollection<string> _WorkMediumList;

        /// <summary>
        /// 被校设备类型集合
        /// </summary>
        private List<PressureSensorType> _PressureSensorTypeList;

        /// <summary>
        /// 分辨率集合
        /// </summary>
        private ObservableCollection<double> _ResolutionList;

        /// <summary>
        /// 线性类型集合
        /// </summary>
        private List<SensorLinearType> _SensorLinearTypeList;

        /// <summary>
        /// 特性集合
        /// </summary>
        private List<SensorWorkLine> _SensorWorkLineList;

        /// <summary>
        /// 输出信号单位集合
        /// </summary>
        private List<ElectricSignalUnit> _OutputSignalUnitList;

        /// <summary>
        /// 供电电源单位集合
        /// </summary>
        private List<ElectricSignalUnit> _PowerSupplyUnitList;

        /// <summary>
        /// 是否线性传感器
        /// </summary>
        private bool _IsLinearSensor;

        /// <summary>
        /// 是否显示第一循环数据
        /// </summary>
        private bool _IsShowCycle1Data;

        /// <summary>
        /// 是否显示第二循环数据
        /// </summary>
        private bool _IsShowCycle2Data;

        /// <summary>
        /// 是否显示第三循环数据
        /// </summary>
        private bool _IsShowCycle3Data;

        /// <summary>
        /// Temperature units from RTDSignalType, loaded in the constructor and exposed through
        /// TemperatureUnitList.
        /// </summary>
        private List<Selbera.Domain.Unit> _TemperatureUnitList;

        /// <summary>
        /// Signal types from RTDSignalType.GetRTDSignals, loaded in the constructor and exposed
        /// through FLOWSensorTypeList.
        /// </summary>
        private List<RTDSignalType> _FLOWSensorTypeList;


        #endregion

        #region 构造函数

        /// <summary>
        /// 带参构造
        /// </summary>
        public FLOWTachometersVortexMetersDataProgramViewModel ()
        {
            // MEF fills the [Import] field only after the constructor returns, so the visualizer
            // is available to the initialize methods that build the manage commands, not here.
            _uiVisualizer = null;
            _View = "Cal2UI_PressureDataProgram_FLOWTachometersVortexMeters_DataProgramView";
            // ActivateCommand runs FormLoad, so activating the screen is what re-binds the
            // selections and sets which cycle columns are shown.
            this.ActivateCommand = new DelegateCommand (this.FormLoad);
            this.PressureSensorTypeSelectionChangedCommand = new DelegateCommand (this.PressureSensorTypeSelectionChanged);
            this.ResolutionSelectionChangedCommand = new DelegateCommand (this.ResolutionSelectionChanged);
            this.ServiceConditionSelectionChangedCommand = new DelegateCommand (this.ServiceConditionSelectionChanged);
            this.RangeTextChangedCommand = new DelegateCommand (this.RangeTextChanged);
            this.RangeUnitSelectionChangedCommand = new DelegateCommand (this.RangeUnitSelectionChanged);
            this.AccuracySelectionChangedCommand = new DelegateCommand (this.AccuracySelectionChanged);

            // The lookup lists are filled here, before any record exists, so that FormLoad and
            // CreateByCalibrationRecord can match record values against them by key.
            this.UUTRangeUnit = PressureUnit.GetPressureUnitValues ();
            this.ServiceConditionList = ServiceConditionType.GetServiceConditionType ();
            this.WorkMediumList = WorkMediumHelper.GetDefaultData ();
            this.PressureSensorTypeList = PressureSensorType.GetAllSensorTypes ();
            // Builds AccuracyList from the global accuracy settings; Degrade depends on the order
            // of this list.
            InitializeAccuracyList ();

            this.SensorLinearTypeList = SensorLinearType.GetItems ();
            this.SensorWorkLineList = SensorWorkLine.GetItems ();
            this.OutputSignalUnitList = ElectricSignalUnit.GetPressureSensorUnits ();
            this.PowerSupplyUnitList = ElectricSignalUnit.GetProUnits ();
            this.ServiceConditionList = ServiceConditionType.GetServiceConditionType ();
            // Fixed resolution choices, from whole units down to five decimal places.
            this.ResolutionList = new ObservableCollection<double> () { 1d, 0.1, 0.01, 0.001, 0.0001, 0.00001 };
            this.FLOWSensorTypeList = RTDSignalType.GetRTDSignals ();
            this.TemperatureUnitList = RTDSignalType.GetTemperatureList ();
        }
        #endregion

        #region 依赖注入对象
        /// <summary>
        /// UI界面显示控制器
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer;
        #endregion

        #region 公共属性
        /// <summary>
        /// ViewString
        /// </summary>
        public override string View
        {
            get
            {
                return this._View;
            }
        }

        /// <summary>
        /// Title
        /// </summary>
        public string Title
        {
            get
            {
                return this._Title;
            }
            set
            {
                SetPropertyValue<string>(ref this._Title, value, "Title");
            }
        }

        /// <summary>
        /// 是否JJG机构检定规程
        /// </summary>
        public override bool IsJJGStandardType
        {
            get
            {
                // Reads the configuration of the current record, so one of the initialize methods
                // must have set CalRecord first.
                return base.CalRecord.UUTConfiguration.StandardType == Cal2.MetrologyBase.IndustryStandardType.JJG;
            }
        }

        /// <summary>
        /// 命令：管理被校设备命令
        /// </summary>
        public ManageUUTInfoCommandTM ManageUUTInfoCommand
        {
            get { return _ManageUUTInfoCommand; }
            set { SetPropertyValue<ManageUUTInfoCommandTM>(ref _ManageUUTInfoCommand, value, "ManageUUTInfoCommand"); }
        }

        /// <summary>
        /// 命令：管理标准器具的命令
        /// </summary>
        public ManageStandardCommandTM ManageStandardCommand
        {
            get { return _ManageStandardCommand; }
            set { SetPropertyValue<ManageStandardCommandTM>(ref _ManageStandardCommand, value, "ManageStandardCommand"); }
        }

        /// <summary>
        /// 命令：管理实验室信息的命令
        /// </summary>
        public ManageLabInfoCommandTM ManageLabInfoCommand
        {
            get { return _ManageLabInfoCommand; }
            set { SetPropertyValue<ManageLabInfoCommandTM>(ref _ManageLabInfoCommand, value, "ManageLabInfoCommand"); }
        }

        /// <summary>
        /// 命令：管理测量数据命令
        /// </summary>
        public ManageTestDataCommandTM ManageTestDataCommand
        {
            get { return _ManageTestDataCommand; }
            set { SetPropertyValue<ManageTestDataCommandTM>(ref _ManageTestDataCommand, value, "ManageTestDataCommand"); }
        }


        /// <summary>
        /// 被校设备压力值单位集合
        /// </summary>
        public string[] UUTRangeUnit
        {
            get { return _UUTRangeUnit; }
            set { SetPropertyValue<string[]>(ref _UUTRangeUnit, value, "UUTRangeUnit"); }
        }

        /// <summary>
        /// 使用条件
        /// </summary>
        public List<ServiceConditionType> ServiceConditionList
        {
            get { return _ServiceConditionList; }
            set { SetPropertyValue<List<ServiceConditionType>>(ref _ServiceConditionList, value, "ServiceConditionList"); }
        }

        /// <summary>
        /// 精度等级
        /// </summary>
        public ObservableCollection<PressureAccuracy> AccuracyList
        {
            get { return _AccuracyList; }
            set { SetPropertyValue<ObservableCollection<PressureAccuracy>>(ref _AccuracyList, value, "AccuracyList"); }
        }

        /// <summary>
        /// 被校设备工作介质集合
        /// </summary>
        public ObservableCollection<string> WorkMediumList
        {
            get { return _WorkMediumList; }
            set { SetPropertyValue<ObservableCollection<string>>(ref _WorkMediumList, value, "WorkMediumList"); }
        }

        /// <summary>
        /// 被校设备类型集合
        /// </summary>
        public List<PressureSensorType> PressureSensorTypeList
        {
            get { return _PressureSensorTypeList; }
            set { SetPropertyValue<List<PressureSensorType>>(ref _PressureSensorTypeList, value, "PressureSensorTypeList"); }
        }

        /// <summary>
        /// 分辨率集合
        /// </summary>
        public ObservableCollection<double> ResolutionList
        {
            get { return _ResolutionList; }
            set { SetPropertyValue<ObservableCollection<double>>(ref _ResolutionList, value, "ResolutionList"); }
        }

        /// <summary>
        /// 线性类型集合
        /// </summary>
        public List<SensorLinearType> SensorLinearTypeList
        {
            get { return _SensorLinearTypeList; }
            set { SetPropertyValue<List<SensorLinearType>>(ref _SensorLinearTypeList, value, "SensorLinearTypeList"); }
        }

        /// <summary>
        /// 特性集合
        /// </summary>
        public List<SensorWorkLine> SensorWorkLineList
        {
            get { return _SensorWorkLineList; }
            set { SetPropertyValue<List<SensorWorkLine>>(ref _SensorWorkLineList, value, "SensorWorkLineList"); }
        }

        /// <summary>
        /// 输出信号单位集合
        /// </summary>
        public List<ElectricSignalUnit> OutputSignalUnitList
        {
            get { return _OutputSignalUnitList; }
            set { SetPropertyValue<List<ElectricSignalUnit>>(ref _OutputSignalUnitList, value, "OutputSignalUnitList"); }
        }

        /// <summary>
        /// 供电电源单位集合
        /// </summary>
        public List<ElectricSignalUnit> PowerSupplyUnitList
        {
            get { return _PowerSupplyUnitList; }
            set { SetPropertyValue<List<ElectricSignalUnit>>(ref _PowerSupplyUnitList, value, "PowerSupplyUnitList"); }
        }

        /// <summary>
        /// 是否线性传感器
        /// </summary>
        public bool IsLinearSensor
        {
            get { return _IsLinearSensor; }
            set { SetPropertyValue<bool>(ref _IsLinearSensor, value, "IsLinearSensor"); }
        }

        /// <summary>
        /// 是否显示第一循环数据
        /// </summary>
        public bool IsShowCycle1Data
        {
            get { return this._IsShowCycle1Data; }
            set { SetPropertyValue<bool>(ref _IsShowCycle1Data, value, "IsShowCycle1Data"); }
        }

        /// <summary>
        /// 是否显示第二循环数据
        /// </summary>
        public bool IsShowCycle2Data
        {
            get { return this._IsShowCycle2Data; }
            set { SetPropertyValue<bool>(ref _IsShowCycle2Data, value, "IsShowCycle2Data"); }
        }

        /// <summary>
        /// 是否显示第三循环数据
        /// </summary>
        public bool IsShowCycle3Data
        {
            get { return this._IsShowCycle3Data; }
            set { SetPropertyValue<bool>(ref _IsShowCycle3Data, value, "IsShowCycle3Data"); }
        }
        #endregion

        #region 命令行
        /// <summary>
        /// 加载
        /// </summary>
        public IDelegateCommand ActivateCommand { get; private set; }

        /// <summary>
        /// 被校表类型选择项改变时发生后的操作
        /// </summary>
        public IDelegateCommand PressureSensorTypeSelectionChangedCommand { get; private set; }

        /// <summary>
        /// 分辨率选择项改变时发生后的操作
        /// </summary>
        public IDelegateCommand ResolutionSelectionChangedCommand { get; private set; }

        /// <summary>
        /// 使用条件选择项改变时发生后的操作
        /// </summary>
        public IDelegateCommand ServiceConditionSelectionChangedCommand { get; private set; }

        /// <summary>
        /// 压力范围选择改变时发生后的操作
        /// </summary>
        public IDelegateCommand RangeTextChangedCommand { get; private set; }

        /// <summary>
        /// 压力范围单位改变时发生后的操作
        /// </summary>
        public IDelegateCommand RangeUnitSelectionChangedCommand { get; private set; }

        /// <summary>
        /// 精度等级选择项改变时发生后的操作
        /// </summary>
        public IDelegateCommand AccuracySelectionChangedCommand { get; private set; }

        /// <summary>
        /// 线性选择项改变时发生后的操作
        /// </summary>
        public IDelegateCommand SensorLinearTypeSelectionChangedCommand { get; private set; }


        #endregion

        #region 公共方法

        /// <summary>
        /// 初始化 calibrationRecord
        /// </summary>
        /// <param name="record"></param>
        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            // The caller's configuration drives this method: its UUT type ID and ID select the
            // previous record, and its norms and current UUT type seed the new objects.
            UUTConfiguration UUTConfiguration = record.UUTConfiguration;

            //CalibrationInfo
            CalibrationInfo CalibrationInfo = new CalibrationInfo();
            // Starts with an empty device list, which is replaced below by the previous record's
            // devices when such a record exists.
            CalibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>();

            //TestProgramConfiguration
            TestProgramConfiguration TestProgramConfiguration = new TestProgramConfiguration();

            UUTBaseInfo UUTInfo = new FLOWTachometersVortexMetersGaugeInfo();

            // Empty profile used when no previous record is found.
            CalibrationProfileBase profile = new CalibrationProfileBase();

            bool IsExistLast = false;
            CalibrationRecord LastData = null;

            // A lookup failure is passed to ExceptionHelper and then treated like having no
            // previous record, so creation still goes on with defaults.
            try
            {
                LastData = CalibrationDataDAO.GetLastCalibrationDataByUUTTypeID(UUTConfiguration.UUTTypeID, UUTConfiguration.ID);  //获取UUT对象的最后一次测试数据
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex, false);
            }
            if (LastData != null)
            {
                // Reuses the previous record's device-info object and replaces its UUT type with
                // the instance UUTTypeHelper returns for the same ID.
                UUTInfo = LastData.UUTInfo;
                UUTInfo.UUTType = UUTTypeHelper.GetUUTType(LastData.UUTInfo.UUTType.UUTTypeID);

                // The previous profile is reused, but its verifier and date are reset to the
                // logged-in user and the current time.
                profile = LastData.TestData.Profile;
                profile.Verifier = GlobalParam.Instance.LoginUser.FullName;
                profile.CalibrationDate = DateTime.Now;

                CalibrationInfo.CalibrationDeviceList = LastData.CalibrationInfo.CalibrationDeviceList;

                IsExistLast = true;
            }

            #region UUTBaseInfo

            // The three helpers run in this order because the test configuration and the
            // calibration info both take the finished UUTInfo.
            UUTInfo = InitializeUUTBaseInfo(UUTInfo, UUTConfiguration, IsExistLast);

            #endregion

            #region TestProgramConfiguration

            TestProgramConfiguration = InitializeTestProgramConfiguration(TestProgramConfiguration, record, UUTConfiguration, UUTInfo, profile);

            #endregion

            #region Calibration Info

            CalibrationInfo = InitializeCalibrationInfo(CalibrationInfo, UUTConfiguration, UUTInfo);

            #endregion

            // CalRecord must be assigned before InitializeData below, which reads the UUT info,
            // the configuration and the profile through CalRecord.
            this.CalRecord = record;
            this.CalRecord.JJGCalibrationMode = true;
            // Each part of the record is replaced by the object built above, and the new instance
            // created first is overwritten at once.
            record.CalibrationInfo = new CalibrationInfo();
            record.CalibrationInfo = CalibrationInfo;

            base.CalRecord.TestConfiguration = new TestProgramConfiguration();
            base.CalRecord.TestConfiguration = TestProgramConfiguration;

            base.CalRecord.UUTInfo = new UUTBaseInfo();
            base.CalRecord.UUTInfo = UUTInfo;

            // The commands are created only after UUTInfo, CalibrationInfo and TestConfiguration
            // are attached, because each receives the record, and three of them also receive the
            // injected visualizer.
            this.ManageUUTInfoCommand = new ManageUUTInfoCommandTM(this._uiVisualizer, base.CalRecord, this.View);
            this.ManageLabInfoCommand = new ManageLabInfoCommandTM(this._uiVisualizer, base.CalRecord, this.View);
            this.ManageStandardCommand = new ManageStandardCommandTM(this._uiVisualizer, base.CalRecord, this.View);
            this.ManageTestDataCommand = new ManageTestDataCommandTM(this);

            #region 初始化AsFound数据

            // The AccuracyGradesSetting passed here does not last. InitializeData with
            // initialAllInfo true creates a new test data object with the global pressure-sensor
            // accuracy and rebuilds the profile from the device range.
            base.CalRecord.AsFoundData = new Process_FLOW_TachometersVortexMeters_TestData(base.CalRecord.UUTInfo, base.CalRecord.TestConfiguration.Profile, new AccuracyGradesSetting());

            base.CalRecord.AsFoundData = InitializeData(base.CalRecord.AsFoundData, true);
            #endregion

            #region 初始化AsLeft数据
            base.CalRecord.AsLeftData = new Process_FLOW_TachometersVortexMeters_TestData(base.CalRecord.UUTInfo, base.CalRecord.TestConfiguration.Profile, new AccuracyGradesSetting());
            base.CalRecord.AsLeftData = InitializeData(base.CalRecord.AsLeftData, true);
            // Both test data objects are marked as combined as-found/as-left data, and both start
            // with their calculated values flagged invalid.
            CalRecord.AsFoundData.DataType = CalRecord.AsLeftData.DataType = TestDataType.AsFoundAndAsLeft;
            (CalRecord.AsFoundData as Process_FLOW_TachometersVortexMeters_TestData).IsAllValueCalculatedValid = (CalRecord.AsFoundData as Process_FLOW_TachometersVortexMeters_TestData).IsAllValueCalculatedValid = false;
            CalRecord.AsLeftData = null;
            #endregion

            #region 设置印刷模块中校准点显示的需要


            // When the values came from a previous record, the test data's profile is pointed at
            // the configuration profile, so both refer to the same object.
            if (IsExistLast)
            {
                if (this.CalRecord.TestData != null)
                    this.CalRecord.TestData.Profile = CalRecord.TestConfiguration.Profile;
            }

            #endregion

            // Localized title for a new record; CreateByCalibrationRecord sets the edit title
            // instead.
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PRO_NEWFLOWTACHOMETERSVORTEXMETERSCALRECORD");

        }

        /// <summary>
        /// 初始化校准信息，检定规规程等
        /// </summary>
        /// <param name="x">CalibrationInfo</param>
        /// <param name="uutTConfiguration">uutTConfiguration</param>
        /// <param name="uutBaseInfo">uutBaseInfo</param>
        /// <returns></returns>
        private CalibrationInfo InitializeCalibrationInfo(CalibrationInfo x, UUTConfiguration uutTConfiguration, UUTBaseInfo uutBaseInfo)
        {
            // Uses the passed object when one is given and a new one otherwise; either way the
            // norm list is rebuilt from the configuration.
            CalibrationInfo CalibrationInfo = new CalibrationInfo();
            if (x != null)
            {
                CalibrationInfo = x;
            }
            CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
            if (uutTConfiguration.IndustryNorms != null)
            {
                // Each configured norm is copied into a SerializableIndustryNorm, in the
                // collection's enumeration order.
                for (int i = 0; i < uutTConfiguration.IndustryNorms.Count; i++)
                {
                    SerializableIndustryNorm SerializableIndustryNorm = new SerializableIndustryNorm(uutTConfiguration.IndustryNorms.ToList()[i]);
                    CalibrationInfo.IndustryNormList.Add(SerializableIndustryNorm);
                }
            }
            // The first norm becomes the selected one; with no norms, the code and name keep
            // whatever the passed object already held.
            if (CalibrationInfo.IndustryNormList != null && CalibrationInfo.IndustryNormList.Count > 0)
            {
                CalibrationInfo.IndustryNormCode = CalibrationInfo.IndustryNormList[0].Code;
                CalibrationInfo.IndustryNormName = CalibrationInfo.IndustryNormList[0].Name; //注意:使用code，选中检定规程!
            }
            // The record number is derived from the device info, and the certificate number starts
            // empty.
            SetRecordNo(CalibrationInfo, uutBaseInfo);
            CalibrationInfo.CertificateNo = "";

            // Must run before the due date is computed, because that computation reads
            // CalIntervalValue.Value and the interval type that this call sets.
            InitializeCalibrationInterval(CalibrationInfo, uutBaseInfo);
            CalibrationInfo.CalibrationDate = DateTime.Now;
            CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();


            // The due date is worked out by CalibrationIntervalDateType from today's calibration
            // date, the interval value and the selected interval type.
            CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(CalibrationInfo.CalibrationDate, CalibrationInfo.CalIntervalValue.Value, CalibrationInfo.CalIntervalDateTypeObject);
            // Verification, audit and upload fields are cleared, so a new record starts unverified
            // and unaudited.
            CalibrationInfo.VerificationDate = null;



            #region InitializeCalibrationInfo
            // The received date is copied from the device info, and GlobalDAO then fills the
            // environment fields.
            CalibrationInfo.ReceivedDate = uutBaseInfo.ReceivedDate;
            //lab
            GlobalDAO.GetEnvironmentInfo(CalibrationInfo);
            CalibrationInfo.WordsOfCertificate = GlobalParam.Instance.PressureSensor.WordsOfCertificate;

            CalibrationInfo.Verifier = GlobalParam.Instance.LoginUser.FullName; ;
            CalibrationInfo.Auditor = null;
            CalibrationInfo.AuditStatus = null;
            CalibrationInfo.UploadStatus = null;
            CalibrationInfo.UploadDate = null;
            // The laboratory is the default laboratory for the logged-in user.
            CalibrationInfo.LabInfo = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);

            // Records created here are set to calibration business, whereas
            // CreateByCalibrationRecord only turns Unknow into Verification.
            CalibrationInfo.BusinessType = BusinessType.Calibration;

            #endregion InitializeCalibrationInfo

            return CalibrationInfo;
        }

        /// <summary>
        /// 初始化TestProgramConfiguration
        /// </summary>
        /// <param name="x">UUTInfo</param>
        /// <param name="calibrationRecord">calibrationRecord</param>
        /// <param name="uutConfiguration">uutConfiguration</param>
        /// <param name="uutBaseInfo">uutBaseInfo</param>
        /// <param name="profile">profile</param>
        /// <returns></returns>
        private TestProgramConfiguration InitializeTestProgramConfiguration(TestProgramConfiguration x, CalibrationRecord calibrationRecord, UUTConfiguration uutConfiguration, UUTBaseInfo uutBaseInfo, CalibrationProfileBase profile)
        {
            // Same pattern as the other helpers: it uses the passed object if there is one, then
            // overwrites its profile with the given profile or a new empty one.
            TestProgramConfiguration TestProgramConfiguration = new TestProgramConfiguration();
            if (x != null)
            {
                TestProgramConfiguration = x;
            }
            TestProgramConfiguration.Profile = new CalibrationProfileBase();
            if (profile != null)
            {
                TestProgramConfiguration.Profile = profile;
            }

            // The configuration lists exactly this record and this device info, and it keeps its
            // existing UUT type when the configuration has no current type.
            TestProgramConfiguration.CalibrationRecords = new ObservableCollection<CalibrationRecord>() { calibrationRecord };
            TestProgramConfiguration.Configuration = uutConfiguration;
            if (uutConfiguration.CurrentUUTType != null)
            {
                TestProgramConfiguration.UUTType = uutConfiguration.CurrentUUTType;
            }
            // Marks the configuration as entered from the data center.
            TestProgramConfiguration.CallEntry = TestProgramConfiguration.TestProgramCallEntry.DataCenter;
            TestProgramConfiguration.UUTObjects = new ObservableCollection<UUTBaseInfo>() { uutBaseInfo };

            return TestProgramConfiguration;
        }

        /// <summary>
        /// 初始化UUTInfo
        /// </summary>
        /// <param name="x">UUTInfo</param>
        /// <param name="uutConfiguration">uutConfiguration</param>
        /// <param name="IsExistLast">IsExistLast</param>
        /// <returns></returns>
        private UUTBaseInfo InitializeUUTBaseInfo(UUTBaseInfo x, UUTConfiguration uutConfiguration, bool IsExistLast)
        {
            UUTBaseInfo UUTInfo = new UUTBaseInfo();
            if (x != null)
            {
                UUTInfo = x;
            }
            // Without a previous record, a fresh info object is built, the passed one is
            // discarded, and the name and factory number start empty.
            if (!IsExistLast)
            {
                UUTInfo = new FLOWTachometersVortexMetersGaugeInfo();

                FLOWTachometersVortexMetersGaugeInfo Info = UUTInfo as FLOWTachometersVortexMetersGaugeInfo;
                UUTInfo.UUTType = uutConfiguration.CurrentUUTType;
                UUTInfo.SubUUTType = UUTTypeHelper.GetUUTSubType(10060010);
                UUTInfo.UUTName = string.Empty;
                UUTInfo.FactoryNo = string.Empty;

                //压力
                FLOWTachometersVortexMetersGaugeInfo PressureSensorInfo = UUTInfo as FLOWTachometersVortexMetersGaugeInfo;
                // The guards skip the defaults when a lookup list is empty. The default service
                // condition is the list entry with the global default's ID, or null if none
                // matches.
                if (ServiceConditionList != null && ServiceConditionList.Count > 0)
                {
                    PressureSensorInfo.ServiceCondition = ServiceConditionList.Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault();
                }
                if (WorkMediumList != null && WorkMediumList.Count > 0)
                {
                    PressureSensorInfo.WorkMeidum = WorkMediumList[0];
                }


            }
            // The sub-type is always fetched again from UUTTypeHelper: by its own ID when it is
            // set, or by a fixed ID when it is missing.
            if (UUTInfo.SubUUTType == null)
                UUTInfo.SubUUTType = UUTTypeHelper.GetUUTSubType(30002010);
            else
                UUTInfo.SubUUTType = UUTTypeHelper.GetUUTSubType(UUTInfo.SubUUTType.UUTTypeID);

            // UUTInfo must be the flow gauge info type here. In both branches the service
            // condition ends up as the global default, overriding the value set above or carried
            // over from a previous record.
            FLOWTachometersVortexMetersGaugeInfo PressureSensorInfo1 = UUTInfo as FLOWTachometersVortexMetersGaugeInfo;
            PressureSensorInfo1.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;

            return UUTInfo;
        }

        /// <summary>
        /// 通过校准记录初始化界面
        /// </summary>
        /// <param name="record"></param>
        public override void CreateByCalibrationRecord(CalibrationRecord record)
        {
            // Marks the screen as editing, which stops RangeTextChanged from regenerating the test
            // data.
            IsNew = false;
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PRO_EDITFLOWTACHOMETERSVORTEXMETERSCALRECORD");
            this.CalRecord = record;
            // Records without a test configuration get a minimal one, wired to this record and its
            // configuration, with an empty profile.
            if (this.CalRecord.TestConfiguration == null)
            {
                this.CalRecord.TestConfiguration = new TestProgramConfiguration();
                this.CalRecord.TestConfiguration.CalibrationRecords = new ObservableCollection<CalibrationRecord>() { this.CalRecord };
                this.CalRecord.TestConfiguration.Configuration = this.CalRecord.UUTConfiguration;
                this.CalRecord.TestConfiguration.UUTType = this.CalRecord.UUTConfiguration.CurrentUUTType;
                this.CalRecord.TestConfiguration.Profile = new CalibrationProfileBase();
            }

            #region InitializeCalibrationInfo
            BusinessType type = this.CalRecord.CalibrationInfo.BusinessType;
            // An unset business type is treated as verification for existing records.
            if (this.CalRecord.CalibrationInfo.BusinessType == BusinessType.Unknow)
                this.CalRecord.CalibrationInfo.BusinessType = BusinessType.Verification;
            // The first stored norm becomes the selected code and name.
            if (this.CalRecord.CalibrationInfo.IndustryNormList != null && this.CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                this.CalRecord.CalibrationInfo.IndustryNormCode = this.CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                this.CalRecord.CalibrationInfo.IndustryNormName = this.CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }
            #endregion InitializeCalibrationInfo

            // UUTInfo must be the flow gauge info type and must carry a non-null service
            // condition, since its ID is read below.
            FLOWTachometersVortexMetersGaugeInfo Info = this.CalRecord.UUTInfo as FLOWTachometersVortexMetersGaugeInfo;

            // Replaces the stored service condition with the list instance that has the same ID,
            // so the record refers to the object the selector lists.
            for (int i = 0; i < ServiceConditionList.Count; i++)
            {
                if (Info.ServiceCondition.ID == ServiceConditionList[i].ID) //需要处理赋值
                {
                    Info.ServiceCondition = ServiceConditionList[i];
                    break;
                }
            }
            ServiceConditionType Serviceconditn = Info.ServiceCondition;
            // A condition left as Unknown falls back to the list entry that matches the global
            // default ID, or to null when none matches.
            if (Info.ServiceCondition == ServiceConditionType.Unknown && ServiceConditionList != null)
                Info.ServiceCondition = ServiceConditionList.Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault();

            // An empty medium takes the first list entry, so WorkMediumList must not be empty
            // here.
            if (string.IsNullOrEmpty(Info.WorkMeidum))
                Info.WorkMeidum = WorkMediumList[0];

            // Each existing data set is linked again to the record's device info, and
            // IsCalculation is set when either data set exists.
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


            // The commands are rebuilt against this record, as in InitializeCalibrationRecord.
            this.ManageUUTInfoCommand = new ManageUUTInfoCommandTM(this._uiVisualizer, base.CalRecord, this.View);
            this.ManageLabInfoCommand = new ManageLabInfoCommandTM(this._uiVisualizer, base.CalRecord, this.View);
            this.ManageStandardCommand = new ManageStandardCommandTM(this._uiVisualizer, base.CalRecord, this.View);
            this.ManageTestDataCommand = new ManageTestDataCommandTM(this);

        }

        /// <summary>
        /// 窗口加载事件
        /// </summary>
        public override void FormLoad()
        {
            // The re-binding block below runs only when the device info is a PressureSensorInfo.
            PressureSensorInfo pti = this.CalRecord.UUTInfo as PressureSensorInfo;
            if (this.CalRecord.AsFoundData != null)
            {
                // Each existing data set receives the global accuracy grades, and each has-value
                // flag follows whether that data set exists.
                this.CalRecord.AsFoundData.AccuracyGrades = GlobalParam.Instance.PressureSensor.Accuracy;
                this.IsAsFoundDataHasValue = true;
            }
            else
                this.IsAsFoundDataHasValue = false;

            if (this.CalRecord.AsLeftData != null)
            {
                this.CalRecord.AsLeftData.AccuracyGrades = GlobalParam.Instance.PressureSensor.Accuracy;
                this.IsAsLeftDataHasValue = true;
            }
            else
                this.IsAsLeftDataHasValue = false;

            if (pti != null)
            {
                // Each selection is replaced by the list item with the same key (ID, FSPercent,
                // TypeID), so the record holds the lists' own instances; a value with no match
                // becomes null.
                pti.ServiceCondition = ServiceConditionList.Where(t => t.ID == pti.ServiceCondition.ID).FirstOrDefault();
                pti.Accuracy = AccuracyList.Where(t => t.FSPercent == pti.Accuracy.FSPercent).FirstOrDefault();

                pti.SensorType = PressureSensorTypeList.Where(t => t.TypeID == pti.SensorType.TypeID).FirstOrDefault();

                // An empty power-supply unit defaults to the name of the first list entry. The
                // output unit must match a listed name, because .Name is read from the match.
                if (string.IsNullOrEmpty(pti.PowerSupplyUnit))
                    pti.PowerSupplyUnit = PowerSupplyUnitList.FirstOrDefault().Name;
                pti.OutputSignalUnit = OutputSignalUnitList.Where(t => t.Name == pti.OutputSignalUnit).FirstOrDefault().Name;


            }
            // The base loading runs after the re-binding, so it sees the list instances.
            base.FormLoad();

            // The calibration items are filtered again for the current service condition on every
            // load.
            InitialTestItem(this.CalRecord.AsFoundData);
            InitialTestItem(this.CalRecord.AsLeftData);
            // Cycle visibility: 3 shows all three columns, 2 hides the third, and any other count
            // shows only the first. This reads TestData.Profile, while InitilizeProfile reads the
            // configuration profile.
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
        /// 内部计算方法
        /// </summary>
        /// <param name="isShowMessage">是否显示消息框</param>
        public override bool Calculate(bool isShowMessage)
        {
            // Runs the shared calculation first; only when that succeeds is the downgrade state
            // updated.
            bool result = base.Calculate(isShowMessage);
            if (result)
            {
                //限度判断利用报告中显示降余级需要标示!
                Process_FLOW_TachometersVortexMeters_TestData objTestData;
                // As-left data takes precedence when it exists, and as-found data is judged
                // otherwise. IsShowDegrade becomes true when that data fails GetIsDataCalcPass,
                // and Degrade uses this flag as its stop test.
                if (CalRecord.AsLeftData != null)
                {
                    objTestData = CalRecord.AsLeftData as Process_FLOW_TachometersVortexMeters_TestData;
                }
                else
                {
                    objTestData = CalRecord.AsFoundData as Process_FLOW_TachometersVortexMeters_TestData;
                }
                IsShowDegrade = !objTestData.GetIsDataCalcPass();
            }
            return result;
        }

        /// <summary>
        /// 降等
        /// </summary>
        public override void Degrade()
        {
            // Saves the current accuracy so that CancelDegradeNotSave can restore it.
            PressureSensorInfo pressureSensorInfo = this.CalRecord.UUTInfo as PressureSensorInfo;
            pressureSensorInfo.OriginalAccuracy = pressureSensorInfo.Accuracy;
            // Walks AccuracyList in order. Whenever the current accuracy equals entry i, it moves
            // to entry i+1, so each pass steps one grade further and recalculates. Example with
            // list 0.1, 0.2, 0.5 starting at 0.1: i=0 tries 0.2; if that still fails, i=1 tries
            // 0.5; the loop then stops at Count-1.
            for (int i = 0; i < AccuracyList.Count - 1; i++)
            {
                if (pressureSensorInfo.Accuracy == AccuracyList[i])
                {
                    pressureSensorInfo.Accuracy = AccuracyList[i + 1];
                }
                Calculate(false);
                // The first grade that passes brings up a confirmation. Declining restores the
                // original accuracy and recalculates; accepting keeps the new grade and hides the
                // downgrade option.
                if (!IsShowDegrade)
                {
                    this.IsShowCancelDegrade = true;
                    if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADESUCCESS"), pressureSensorInfo.Accuracy)) != MessageBoxResult.Yes)
                    {
                        this.IsShowCancelDegrade = false;
                        CancelDegradeNotSave();
                    }
                    else
                    {
                        IsShowDegrade = false;
                    }
                    return;
                }
            }
            // Reached only when no grade passed: the user is told, and the original accuracy is
            // restored.
            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADEFAILED"));
            CancelDegradeNotSave();
        }

        /// <summary>
        /// 撤销降等
        /// </summary>
        public override void CancelDegrade()
        {
            // Restores the accuracy and recalculates first, then lets the base class finish the
            // cancel.
            CancelDegradeNotSave();
            base.CancelDegrade();
        }

        /// <summary>
        /// 撤销降等
        /// </summary>
        private void CancelDegradeNotSave()
        {
            // Needs the OriginalAccuracy saved by Degrade. That value is cleared after restoring,
            // and Calculate then refreshes IsShowDegrade.
            PressureSensorInfo pressureSensorInfo = this.CalRecord.UUTInfo as PressureSensorInfo;
            pressureSensorInfo.Accuracy = pressureSensorInfo.OriginalAccuracy;
            pressureSensorInfo.OriginalAccuracy = null;
            this.IsShowCancelDegrade = false;
            Calculate(false);
        }

        /// <summary>
        /// 新建校准
        /// </summary>
        public override void NewCalibration()
        {
            base.NewCalibration();
        }

        /// <summary>
        /// 新建校准大纲
        /// </summary>
        public override void NewCalibrationProfile()
        {
            // Needs existing test data and device info; without either, nothing happens.
            if (this.CalRecord.TestData == null)
                return;

            // Works on a clone of the current profile, cast to the flow profile type, so the live
            // profile is untouched until a choice is accepted; a profile of another type gives
            // null.
            CalibrationProfileBase profile = this.CalRecord.TestData.Profile.Clone() as FLOWTachometersVortexMetersCalibrationProfile;
            if (this.CalRecord.UUTInfo == null)
                return;
            // Converts the device info to a UUT for the profile helper.
            UUT uut = this.CalRecord.UUTInfo.ConvertToUUT();
            bool isExsitData = true;
            if (this.CalRecord.CalibrationInfo != null)
            {
                if (this.CalRecord.CalibrationInfo.CalibrationResult != null &&
                    this.CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.Pass ||
                    this.CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.UnPass)
                    isExsitData = false;
                if (this.CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.UnPass)
                    isExsitData = false;
            }

            // The helper runs the profile selection with the owning window. When IsOK is false,
            // nothing is changed.
            UUTCalProfileHelper selecter = new UUTCalProfileHelper(uut, profile, true, isExsitData, base.MyViewWindow, "");

            if (!selecter.IsOK)
                return;
            profile = selecter.Profile;

            // Calculation is reset because both data sets are given the chosen profile below.
            this.CalRecord.CalibrationInfo.IsCalculation = false;

            // Each existing data set gets the same profile object and then rebuilds through
            // InitilizeProfile, which also updates the configuration profile and the cycle
            // visibility.
            if (this.CalRecord.AsLeftData != null)
            {
                this.CalRecord.AsLeftData.Profile = profile;
                InitilizeProfile(this.CalRecord.AsLeftData);
            }
            if (this.CalRecord.AsFoundData != null)
            {
                this.CalRecord.AsFoundData.Profile = profile;
                InitilizeProfile(this.CalRecord.AsFoundData);
            }
        }
        #endregion

        #region 初始化测试数据
        /// <summary>
        /// 初始化精度等级集合
        /// </summary>
        private void InitializeAccuracyList()
        {
            // Adds one VerificationLevel entry per global accuracy value, in the global list's
            // order; Degrade treats the next entry as the next grade to try.
            AccuracyList = new ObservableCollection<PressureAccuracy>();
            double[] accuracyValues = GlobalParam.Instance.PressureSensor.Accuracy.AccuracyList.ToArray();
            for (int i = 0; i < accuracyValues.Length; i++)
            {
                PressureAccuracy accuracy = new PressureAccuracy();
                accuracy.FSPercent = accuracyValues[i];
                accuracy.Type = AccuracyType.VerificationLevel;
                AccuracyList.Add(accuracy);
            }
        }

        /// <summary>
        /// 初始化测试数据
        /// </summary>
        /// <param name="data">测试数据</param>
        /// <param name="initialAllInfo">是否重新生成全部信息</param>
        /// <returns></returns>
        public override TestDataBase InitializeData(TestDataBase data, bool initialAllInfo)
        {
            // Reads the device info through CalRecord, so the record must be set first.
            FLOWTachometersVortexMetersGaugeInfo Info = this.CalRecord.UUTInfo as FLOWTachometersVortexMetersGaugeInfo;
            // A full initialization rebuilds the configuration profile from the device range
            // before the data object is recreated.
            if (initialAllInfo)
                this.CalRecord.TestConfiguration.Profile = InitializeProfile(Info);
            if (data != null)
            {
                // The DataType survives the recreation of the data object.
                TestDataType dataType = data.DataType;
                if (initialAllInfo)
                {
                    data = new Process_FLOW_TachometersVortexMeters_TestData(this.CalRecord.UUTInfo, this.CalRecord.TestConfiguration.Profile, GlobalParam.Instance.PressureSensor.Accuracy);
                }
                data.DataType = dataType;
                // The decimal digits come from the resolution, and the reference value keeps one
                // extra digit: for example, 2 UUT digits give 3 for the reference.
                data.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(Info.Resolution);
                data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;
                // Every call, full or not, resets the accuracy grades to the global setting and
                // marks the data as in calibration.
                data.AccuracyGrades = GlobalParam.Instance.PressureSensor.Accuracy;
                data.TestResult = CalibrationRecordTestItemStatus.InCalibration;
                // Only a full initialization regenerates the profile points and the calibration
                // items.
                if (initialAllInfo)
                {
                    InitilizeProfile(data);
                    InitialTestItem(data);
                }
            }
            return data;
        }

        /// <summary>
        /// 新建测试数据
        /// </summary>
        /// <param name="dataType">数据类型</param>
        /// <returns></returns>
        public override TestDataBase NewTestData(TestDataType dataType)
        {
            // Always rebuilds the configuration profile from the device info and creates a fresh
            // data object of the given type. UUTDecimalDigits keeps the value the constructor set,
            // and the reference adds one digit to it.
            FLOWTachometersVortexMetersGaugeInfo Info = this.CalRecord.UUTInfo as FLOWTachometersVortexMetersGaugeInfo;
            this.CalRecord.TestConfiguration.Profile = InitializeProfile(Info);
            TestDataBase testData = new Process_FLOW_TachometersVortexMeters_TestData(this.CalRecord.UUTInfo, this.CalRecord.TestConfiguration.Profile, GlobalParam.Instance.PressureSensor.Accuracy);
            testData.DataType = dataType;
            testData.ReferenceDecimalDigits = testData.UUTDecimalDigits + 1;
            testData.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            testData.Profile = this.CalRecord.TestConfiguration.Profile;
            InitilizeProfile(testData);
            InitialTestItem(testData);
            return testData;
        }

        /// <summary>
        /// 初始化测试项目
        /// </summary>
        /// <param name="testdata">测试数据</param>
        private void InitialTestItem(TestDataBase testdata)
        {
            // Null data, such as a missing as-left data set, is ignored.
            if (testdata == null)
                return;
            FLOWTachometersVortexMetersGaugeInfo dialInfo = this.CalRecord.UUTInfo as FLOWTachometersVortexMetersGaugeInfo;
            ObservableCollection<CalibrationItem> items = new ObservableCollection<CalibrationItem>();
            // When the record has no item configuration, an empty one is attached and the data
            // gets no items; otherwise only the items for the device's current service condition
            // are passed.
            if (this.CalRecord.CalibrationInfo.CalibrationItemConfig == null)
            {
                this.CalRecord.CalibrationInfo.CalibrationItemConfig = new ObservableCollection<CalibrationItem>();
            }
            else
                items = new ObservableCollection<CalibrationItem>(this.CalRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.ServiceCondition == dialInfo.ServiceCondition));
            Process_FLOW_TachometersVortexMeters_TestData objTestData = testdata as Process_FLOW_TachometersVortexMeters_TestData;
            // Only the flow test data type receives the items.
            if (objTestData != null)
            {
                objTestData.InitialCalibrationItems(items);
            }
        }

        /// <summary>
        /// 根据被校设备信息初始化校准大纲
        /// </summary>
        /// <param name="pInfo">被校设备信息</param>
        /// <returns></returns>
        private FLOWTachometersVortexMetersCalibrationProfile InitializeProfile(FLOWTachometersVortexMetersGaugeInfo pInfo)
        {
            // Reuses the test data's existing flow profile object when there is one, so the
            // changes below also show through TestData.Profile; otherwise a new profile is
            // created.
            FLOWTachometersVortexMetersCalibrationProfile profile = new FLOWTachometersVortexMetersCalibrationProfile();
            if (this.CalRecord.TestData != null && this.CalRecord.TestData.Profile != null && this.CalRecord.TestData.Profile is FLOWTachometersVortexMetersCalibrationProfile)
            {
                profile = this.CalRecord.TestData.Profile as FLOWTachometersVortexMetersCalibrationProfile;
            }
            // The range and unit come from the device's input settings. The cycle count, point
            // count and division are reset to 1, 5 and symmetric on every call, replacing earlier
            // choices.
            profile.UpValue = pInfo.InputUpValue;
            profile.DownValue = pInfo.InputDownValue;
            profile.ValueUnit = pInfo.InputUnitStr;
            profile.Cycles = 1;
            profile.SetPointNumber = 5;
            profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
            // The points are generated last, from the values just set and the record's
            // configuration.
            profile.Points = profile.AutoDivideSetPoints(this.CalRecord.UUTConfiguration);
            return profile;
        }

        /// <summary>
        /// 初始化测试数据的校准大纲
        /// </summary>
        /// <param name="data">测试数据</param>
        protected override void InitilizeProfile(TestDataBase data)
        {
            if (data == null)
                return;
            // The flow test data rebuilds its own profile state. Its profile then becomes the
            // configuration profile, and the cycle flags follow its cycle count: 3 shows all, 2
            // the first two, and anything else the first only.
            Process_FLOW_TachometersVortexMeters_TestData objTestData = data as Process_FLOW_TachometersVortexMeters_TestData;
            if (objTestData != null)
            {
                objTestData.InitilizeProfile(true);
            }
            this.CalRecord.TestConfiguration.Profile = objTestData.Profile;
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
        }

        /// <summary>
        /// 重新初始化测试数据
        /// </summary>
        /// <param name="initialAllInfo">是否重新生成全部信息</param>
        private void RedoInitializeTestData(bool initialAllInfo)
        {
            // Each existing data set is rebuilt through InitializeData. With initialAllInfo false,
            // only the digits, grades and status are refreshed.
            if (this.CalRecord.AsFoundData != null)
            {
                this.CalRecord.AsFoundData = InitializeData(this.CalRecord.AsFoundData, initialAllInfo);
            }
            if (this.CalRecord.AsLeftData != null)
            {
                this.CalRecord.AsLeftData = InitializeData(this.CalRecord.AsLeftData, initialAllInfo);
            }
        }
        #endregion

        #region 输入检查
        /// <summary>
        /// Starts from the base validation and adds checks for name, service condition, input range
        /// and resolution. Each failure appends a localized "must not be empty" line ending in CRLF
        /// to errorMessage and makes the result false, so all problems are reported together.
        /// </summary>
        public override bool ValidBaseInfo(ref string errorMessage)
        {
            bool result = true;
            result = base.ValidBaseInfo(ref errorMessage);
            FLOWTachometersVortexMetersGaugeInfo FLOWTachometersVortexMetersGaugeInfo = this.CalRecord.UUTInfo as FLOWTachometersVortexMetersGaugeInfo;

            if (string.IsNullOrEmpty(FLOWTachometersVortexMetersGaugeInfo.UUTName))
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_UUTNAME") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            if (FLOWTachometersVortexMetersGaugeInfo.ServiceCondition == ServiceConditionType.Unknown)
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_USECONDITION") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            // The range fails when a bound is NaN or the unit is missing, or when either bound is
            // positive and the lower bound is not below the upper one. For example, 0..10 passes,
            // 10..10 fails, and 0..0 passes because neither bound is positive.
            if ((double.IsNaN(FLOWTachometersVortexMetersGaugeInfo.InputDownValue) || double.IsNaN(FLOWTachometersVortexMetersGaugeInfo.InputUpValue) || FLOWTachometersVortexMetersGaugeInfo.InputUnitStr == null) ||
                ((FLOWTachometersVortexMetersGaugeInfo.InputDownValue > 0 || FLOWTachometersVortexMetersGaugeInfo.InputUpValue > 0) &&
                (FLOWTachometersVortexMetersGaugeInfo.InputDownValue >= FLOWTachometersVortexMetersGaugeInfo.InputUpValue)))
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            // The resolution must be a positive number; NaN and zero both fail.
            if (double.IsNaN(FLOWTachometersVortexMetersGaugeInfo.Resolution) || FLOWTachometersVortexMetersGaugeInfo.Resolution <= 0)
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_RESOLUTION") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            return result;
        }
        #endregion

        #region 测试数据操作
        /// <summary>
        /// InitialBindingPressureData
        /// </summary>
        /// <param name="testData">testData</param>
        public override void InitialBindingPressureData(TestDataBase testData)
        {
        }
        #endregion

        #region 私有方法
        /// <summary>
        /// 被校表类型选择项改变时发生后的操作
        /// </summary>
        private void PressureSensorTypeSelectionChanged()
        {
            // A sensor type change only filters the calibration items again; the test points stay
            // as they are.
            InitialTestItem(this.CalRecord.AsFoundData);
            InitialTestItem(this.CalRecord.AsLeftData);
        }

        /// <summary>
        /// 分辨率选择项改变时发生后的操作
        /// </summary>
        private void ResolutionSelectionChanged()
        {
            // A resolution change refreshes the digits on the existing data without rebuilding the
            // points.
            if (this.CalRecord.UUTInfo == null)
                return;
            RedoInitializeTestData(false);
        }

        /// <summary>
        /// 使用条件选择项改变时发生后的操作
        /// </summary>
        private void ServiceConditionSelectionChanged()
        {
            InitialTestItem(this.CalRecord.AsFoundData);
            InitialTestItem(this.CalRecord.AsLeftData);
        }

        /// <summary>
        /// 压力范围选择改变时发生后的操作
        /// </summary>
        private void RangeTextChanged()
        {
            // Range edits rebuild the profiles and points only for new records; when an existing
            // record is being edited, its test data keeps its points.
            if (this.IsNew)
            {
                RedoInitializeTestData(true);
            }
        }

        /// <summary>
        /// 压力范围单位改变时发生后的操作
        /// </summary>
        private void RangeUnitSelectionChanged()
        {
            // The device info must be a PressureSensorInfo with a range. The range's unit is taken
            // from the lower bound's unit string, and the data is then refreshed without
            // rebuilding the points.
            PressureSensorInfo pressureSensorInfo = this.CalRecord.UUTInfo as PressureSensorInfo;
            pressureSensorInfo.Range.Unit = Cal2.MetrologyBase.Unit.GetUnit(pressureSensorInfo.Range.Down.SUnit);
            RedoInitializeTestData(false);
        }

        /// <summary>
        /// 精度等级选择项改变时发生后的操作
        /// </summary>
        private void AccuracySelectionChanged()
        {
            // An accuracy change refreshes the existing data without rebuilding the points.
            RedoInitializeTestData(false);
        }

        /// <summary>
        /// 设置测试结果默认值：只对部分传感器生效
        /// </summary>
        /// <param name="testData">需要被设缺省值的测试数据</param>
        public override void SetDefaultValue(TestDataBase testData)
        {
            // Only the flow test data type gets padded defaults; other types are left unchanged.
            Process_FLOW_TachometersVortexMeters_TestData objTestData = testData as Process_FLOW_TachometersVortexMeters_TestData;
            if (objTestData != null)
            {
                objTestData.PaddingTestData();
            }
        }

        #endregion

        /// <summary>
        /// Temperature units loaded in the constructor.
        /// </summary>
        public List<Selbera.Domain.Unit> TemperatureUnitList
        {
            get { return _TemperatureUnitList; }
            set { SetPropertyValue<List<Selbera.Domain.Unit>>(ref _TemperatureUnitList, value, "TemperatureUnitList"); }
        }

        /// <summary>
        /// Signal types loaded in the constructor.
        /// </summary>
        public List<RTDSignalType> FLOWSensorTypeList
        {
            get { return _FLOWSensorTypeList; }
            set { SetPropertyValue<List<RTDSignalType>>(ref _FLOWSensorTypeList, value, "FLOWSensorTypeList"); }
        }
        public override void RefreshErrorLineData()
        {
            IsShowErrorLineDataLable = GlobalParam.Instance.IsShowErrorLineDataLable;
            FLOWTachometersVortexMetersGaugeInfo PressureSensorInfo = this.CalRecord.UUTInfo as FLOWTachometersVortexMetersGaugeInfo;
            // The horizontal axis follows the device's input range; the vertical axis follows its
            // output range and full-scale accuracy.
            SetHorizontalByRange(PressureSensorInfo.InputUpValue, PressureSensorInfo.InputDownValue);
            SetVerticalRangeByAccuracy(PressureSensorInfo.OutputRangeUp, PressureSensorInfo.OutputRangeDown, PressureSensorInfo.FullScaleAccuracy);

            // A chart is drawn only for data whose IsPass result is Pass or UnPass. Missing data,
            // any other state, or points that all have zero tolerance clear the chart.
            if (this.CalRecord.AsFoundData != null)
            {
                CalibrationRecordTestItemStatus AsFoundStatus = this.CalRecord.AsFoundData.IsPass();
                if (AsFoundStatus != CalibrationRecordTestItemStatus.Pass && AsFoundStatus != CalibrationRecordTestItemStatus.UnPass)
                {
                    this.AsFoundChartPoint = null;
                }
                else
                {
                    Process_FLOW_TachometersVortexMeters_TestData asFoundTestData = this.CalRecord.AsFoundData as Process_FLOW_TachometersVortexMeters_TestData;

                    this.AsFoundChartTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_TITLE_WITHDATATYPE"), LanguageHelper.Instance.GetString(UUTTypeHelper.GetUUTType(asFoundTestData.UUTInfo.UUTType.UUTTypeID).ResxName), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ASFOUNDDATA"));
                    // The axis titles are fixed strings, and the vertical one goes through
                    // CombineVerticalHeader.
                    string HorTitle = "输入(" + "--" + ")";
                    string VerTitle = "输出";
                    this.AsFoundChartHorTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_HORITIALHEADER"), HorTitle);
                    this.AsFoundChartVerTitle = CombineVerticalHeader(VerTitle);

                    ObservableCollection<ChartPoint> chartPointList = Process_FLOW_TachometersVortexMeters_TestData.GetChartPointList(asFoundTestData);
                    if (chartPointList.All(p => p.Tolerance == 0))
                        this.AsFoundChartPoint = null;
                    else
                        this.AsFoundChartPoint = chartPointList;
                }
            }
            else
            {
                this.AsFoundChartPoint = null;
            }
            // Same steps for the as-left data.
            if (this.CalRecord.AsLeftData != null)
            {
                CalibrationRecordTestItemStatus AsLeftDataStatus = this.CalRecord.AsLeftData.IsPass();
                if (AsLeftDataStatus != CalibrationRecordTestItemStatus.Pass && AsLeftDataStatus != CalibrationRecordTestItemStatus.UnPass)
                {
                    this.AsLeftChartPoint = null;
                }
                else
                {
                    Process_FLOW_TachometersVortexMeters_TestData asLeftTestData = this.CalRecord.AsLeftData as Process_FLOW_TachometersVortexMeters_TestData;

                    this.AsLeftChartTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_TITLE_WITHDATATYPE"), LanguageHelper.Instance.GetString(UUTTypeHelper.GetUUTType(asLeftTestData.UUTInfo.UUTType.UUTTypeID).ResxName), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_AsLeftDATA"));
                    string HorTitle = "输入(" + "--" + ")";
                    string VerTitle = "输出";
                    this.AsLeftChartHorTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_HORITIALHEADER"), HorTitle);
                    this.AsLeftChartVerTitle = CombineVerticalHeader(VerTitle);

                    ObservableCollection<ChartPoint> chartPointList = Process_FLOW_TachometersVortexMeters_TestData.GetChartPointList(asLeftTestData);
                    if (chartPointList.All(p => p.Tolerance == 0))
                        this.AsLeftChartPoint = null;
                    else
                        this.AsLeftChartPoint = chartPointList;
                }
            }
            else
            {
                this.AsLeftChartPoint = null;
            }
        }
        /// <summary>
        /// Sets all three vertical ranges to the same span: a band of the third argument widened
        /// 2.2 times. tempValue is the span times the third argument divided by 100, and tempValue1
        /// divides it back by the span, so it equals the third argument. Example with up 20, down 4
        /// and 0.5: tempValue is 0.08, tempValue1 is 0.5, the band is ±0.5 and the ranges are
        /// -1.1..1.1. When up equals down the division is 0/0, and every bound is NaN.
        /// </summary>
        public void SetVerticalRangeByAccuracy(double up, double down, double resolution)
        {
            var tempValue = Math.Abs(up - down) * resolution * 0.01;
            var tempValue1 = Math.Abs(tempValue / (up - down) * 100) ;
            var absRange = new Range<double>(0-tempValue1, 0 + tempValue1);
            VerticalRange = new Range<double>(absRange.Min *2.2, absRange.Max *2.2);
            MinVerticalRange = new Range<double>(absRange.Min * 2.2, absRange.Max * 2.2);
            MaxVerticalRange = new Range<double>(absRange.Min * 2.2, absRange.Max * 2.2);
        }
    }
}
