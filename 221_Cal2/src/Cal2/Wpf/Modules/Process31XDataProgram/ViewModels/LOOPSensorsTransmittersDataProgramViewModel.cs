/*
 * Drives the data-entry view for a loop sensor/transmitter calibration record. It fills the pick
 * lists the view binds to, then sets up the record in one of two ways. InitializeCalibrationRecord
 * builds a new record, seeded from the last stored record for the same UUT type when one exists.
 * CreateByCalibrationRecord adopts a stored record. One of these must run before FormLoad, which
 * matches stored selections against the lists and sets which test cycles are visible. Selection
 * and range commands rebuild the as-found and as-left test data through RedoInitializeTestData and
 * InitialTestItem. Calculate, Degrade and CancelDegrade share the UUT accuracy and the base
 * IsShowDegrade flag to retry the calculation with later accuracy classes from AccuracyList.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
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
using Cal2.Wpf.Modules.DataProgramBase;
using Cal2.Wpf.Modules.DataProgramBase.DataStruct;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2Chart.Helper;
using Selbera.Domain;
using Cal2.DataAccess.DataClass;
using Cal2.DataAccess;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;


namespace Cal2.Wpf.Modules.Process31XDataProgram.ViewModels
{
    using UUT = Cal2.DomainModel.UUT;
    /// <summary>
    /// LOOP传感器变送器校准记录
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2DataProgram_LOOPSensorsTransmittersVM")]
    public class LOOPSensorsTransmittersDataProgramViewModel : DataProgramViewModelBase
    {

        #region 属性

        //标题
        private string _Title;

        //视图名称
        private string _View;

        //UUT信息
        private ManageUUTInfoCommandTM _ManageUUTInfoCommand;

        //管理标准器器命令
        private ManageStandardCommandTM _ManageStandardCommand;

        //管理实验室信息命令
        private ManageLabInfoCommandTM _ManageLabInfoCommand;

        //管理测试数据命令
        private ManageTestDataCommandTM _ManageTestDataCommand;

        /// <summary>
        /// 量程单位列表
        /// </summary>
		private string[] _UUTRangeUnit;


        //使用条件列表
        private List<ServiceConditionType> _ServiceConditionList;

        //工作介质列表
        private ObservableCollection<string> _WorkMediumList;

        //变送器工作类型列表
        private List<MetrologyBase.PressureSensorType> _PressureSensorTypeList;

        //变送器级别类别
        private ObservableCollection<PressureAccuracy> _AccuracyList;

        //分辨率列表
        private ObservableCollection<double> _ResolutionList;

        //线性类型列表（线性 | 非线性）
        private List<SensorLinearType> _SensorLinearTypeList;

        //变送器工作制
        private List<SensorWorkLine> _SensorWorkLineList;

        //电信号单位列表
        private List<ElectricSignalUnit> _OutputSignalUnitList;

        //供电单位列表
        private List<ElectricSignalUnit> _PowerSupplyUnitList;

        //是传感器还是变送器
        private bool _IsLinearSensor;

        //是否显示第一循环
        private bool _IsShowCycle1Data;

        //是否显示第二循环
        private bool _IsShowCycle2Data;

        //是否显示第三循环
        private bool _IsShowCycle3Data;
        //温度单位列表
        private List<Selbera.Domain.Unit> _TemperatureUnitList;

        //四线制变送器RTD校准记录
        private List<RTDSignalType> _LOOPSensorTypeList;

        /// <summary>
        /// Returns the view key set in the constructor; the same string is handed to each
        /// Manage*Command object as its owning view.
        /// </summary>
        public override string View { get { return _View; } }

        /// <summary>
        /// 标题
        /// </summary>
        public string Title
        {
            get { return _Title; }
            set { SetPropertyValue(ref _Title, value, "Title"); }
        }

        /// <summary>
        /// 是否技术检验模式
        /// </summary>
        public override bool IsJJGStandardType
        {
            // Reads through base.CalRecord, so it can only be evaluated after
            // InitializeCalibrationRecord or CreateByCalibrationRecord has assigned the record; it
            // is true exactly when the UUT configuration's standard type is JJG.
            get { return base.CalRecord.UUTConfiguration.StandardType == Cal2.MetrologyBase.IndustryStandardType.JJG; }
        }

        /// <summary>
        /// Created anew each time a record is initialized or loaded, bound to the current
        /// CalRecord; SetPropertyValue raises the change notification so the view rebinds to the
        /// new instance.
        /// </summary>
        public ManageUUTInfoCommandTM ManageUUTInfoCommand
        {
            get { return _ManageUUTInfoCommand; }
            set { SetPropertyValue(ref _ManageUUTInfoCommand, value, "ManageUUTInfoCommand"); }
        }

        /// <summary>
        /// 管理标准器器命令
        /// </summary>
        public ManageStandardCommandTM ManageStandardCommand
        {
            get { return _ManageStandardCommand; }
            set { SetPropertyValue(ref _ManageStandardCommand, value, "ManageStandardCommand"); }
        }

        /// <summary>
        /// 管理实验室信息命令
        /// </summary>
        public ManageLabInfoCommandTM ManageLabInfoCommand
        {
            get { return _ManageLabInfoCommand; }
            set { SetPropertyValue(ref _ManageLabInfoCommand, value, "ManageLabInfoCommand"); }
        }

        /// <summary>
        /// 管理测试数据命令
        /// </summary>
        public ManageTestDataCommandTM ManageTestDataCommand
        {
            get { return _ManageTestDataCommand; }
            set { SetPropertyValue(ref _ManageTestDataCommand, value, "ManageTestDataCommand"); }
        }

        /// <summary>
		/// 量程单位列表
		/// </summary>
		public string[] UUTRangeUnit
        {
            // Filled in the constructor from the pressure unit values and offered as the choices
            // for the range unit.
            get { return _UUTRangeUnit; }
            set { SetPropertyValue(ref _UUTRangeUnit, value, "UUTRangeUnit"); }
        }


        /// <summary>
        /// 使用条件列表
        /// </summary>
        public List<ServiceConditionType> ServiceConditionList
        {
            get { return _ServiceConditionList; }
            set { SetPropertyValue(ref _ServiceConditionList, value, "ServiceConditionList"); }
        }

        /// <summary>
        /// 级别类别列表
        /// </summary>
        public ObservableCollection<PressureAccuracy> AccuracyList
        {
            // Built by InitializeAccuracyList in the global configuration order; Degrade depends
            // on this order, since it moves the UUT accuracy to the next entry of the list.
            get { return _AccuracyList; }
            set { SetPropertyValue(ref _AccuracyList, value, "AccuracyList"); }
        }

        /// <summary>
        /// 工作介质列表
        /// </summary>
        public ObservableCollection<string> WorkMediumList
        {
            get { return _WorkMediumList; }
            set { SetPropertyValue(ref _WorkMediumList, value, "WorkMediumList"); }
        }

        /// <summary>
        /// 变送器工作类型列表
        /// </summary>
        public List<MetrologyBase.PressureSensorType> PressureSensorTypeList
        {
            get { return _PressureSensorTypeList; }
            set { SetPropertyValue(ref _PressureSensorTypeList, value, "PressureSensorTypeList"); }
        }

        /// <summary>
        /// 分辨率列表
        /// </summary>
        public ObservableCollection<double> ResolutionList
        {
            get { return _ResolutionList; }
            set { SetPropertyValue(ref _ResolutionList, value, "ResolutionList"); }
        }

        /// <summary>
        /// 线性类型列表（线性 | 非线性）
        /// </summary>
        public List<SensorLinearType> SensorLinearTypeList
        {
            get { return _SensorLinearTypeList; }
            set { SetPropertyValue(ref _SensorLinearTypeList, value, "SensorLinearTypeList"); }
        }

        /// <summary>
        /// 变送器工作制
        /// </summary>
        public List<SensorWorkLine> SensorWorkLineList
        {
            get { return _SensorWorkLineList; }
            set { SetPropertyValue(ref _SensorWorkLineList, value, "SensorWorkLineList"); }
        }

        /// <summary>
        /// 输出值单位列表
        /// </summary>
        public List<ElectricSignalUnit> OutputSignalUnitList
        {
            get { return _OutputSignalUnitList; }
            set { SetPropertyValue(ref _OutputSignalUnitList, value, "OutputSignalUnitList"); }
        }

        /// <summary>
        /// 供电单位列表
        /// </summary>
        public List<ElectricSignalUnit> PowerSupplyUnitList
        {
            get { return _PowerSupplyUnitList; }
            set { SetPropertyValue(ref _PowerSupplyUnitList, value, "PowerSupplyUnitList"); }
        }


        /// <summary>
        /// 是否是线性：true线性 false非线性（传感器 false）
        /// </summary>
        public bool IsLinearSensor
        {
            // Backing value for the view's linear/non-linear switch; nothing in this class assigns
            // it, so it stays false unless the view sets it.
            get { return _IsLinearSensor; }
            set { SetPropertyValue(ref _IsLinearSensor, value, "IsLinearSensor"); }
        }

        /// <summary>
        /// 是否显示校准记录第一循环
        /// </summary>
        public bool IsShowCycle1Data
        {
            // The three cycle flags are always set together by FormLoad or InitilizeProfile from
            // the profile's Cycles. A value of 3 shows all three, 2 shows the first two, and any
            // other value (0, 1, 4 and so on) shows only the first.
            get { return _IsShowCycle1Data; }
            set { SetPropertyValue(ref _IsShowCycle1Data, value, "IsShowCycle1Data"); }
        }

        /// <summary>
        /// 是否显示校准记录第二循环
        /// </summary>
        public bool IsShowCycle2Data
        {
            get { return _IsShowCycle2Data; }
            set { SetPropertyValue(ref _IsShowCycle2Data, value, "IsShowCycle2Data"); }
        }

        /// <summary>
        /// 是否显示校准记录第三循环
        /// </summary>
        public bool IsShowCycle3Data
        {
            get { return _IsShowCycle3Data; }
            set { SetPropertyValue(ref _IsShowCycle3Data, value, "IsShowCycle3Data"); }
        }

        /// <summary>
        /// Filled from the RTD signal helper in the constructor; this class only exposes it for
        /// binding.
        /// </summary>
        public List<Selbera.Domain.Unit> TemperatureUnitList
        {
            get { return _TemperatureUnitList; }
            set { SetPropertyValue(ref _TemperatureUnitList, value, "TemperatureUnitList"); }
        }

        public List<RTDSignalType> LOOPSensorTypeList
        {
            get { return _LOOPSensorTypeList; }
            set { SetPropertyValue(ref _LOOPSensorTypeList, value, "LOOPSensorTypeList"); }
        }

        #endregion

        #region 命令

        /// <summary>
        /// 激活
        /// </summary>
        public IDelegateCommand ActivateCommand { get; private set; }

        /// <summary>
        /// 压力计类型改变
        /// </summary>
        public IDelegateCommand PressureSensorTypeSelectionChangedCommand { get; private set; }

        /// <summary>
        /// 压力计精度改变
        /// </summary>
        public IDelegateCommand ResolutionSelectionChangedCommand { get; private set; }

        /// <summary>
        /// 使用条件改变
        /// </summary>
        public IDelegateCommand ServiceConditionSelectionChangedCommand { get; private set; }

        /// <summary>
        /// 最大量程改变
        /// </summary>
        public IDelegateCommand RangeTextChangedCommand { get; private set; }

        /// <summary>
        /// 量程的单位改变
        /// </summary>
        public IDelegateCommand RangeUnitSelectionChangedCommand { get; private set; }

        /// <summary>
        /// Bound to accuracy selection changes; it only refreshes the existing test data and does
        /// not rebuild the profile.
        /// </summary>
        public IDelegateCommand AccuracySelectionChangedCommand { get; private set; }

        /// <summary>
        /// 压力计特性线性类型改变
        /// </summary>
        public IDelegateCommand SensorLinearTypeSelectionChangedCommand { get; private set; }

        #endregion

        /// <summary>
        /// 构造
        /// </summary>
        public LOOPSensorsTransmittersDataProgramViewModel()
        {
            // The [Import] field below is filled by MEF composition, which runs after the
            // constructor, so clearing it here does not keep it from being set later.
            _uiVisualizer = null;
            _View = "Cal2UI_PressureDataProgram_LOOPSensorsTransmitters_DataProgramView";
            // ActivateCommand runs FormLoad. FormLoad reads base.CalRecord, so the view must not
            // activate before a record has been initialized or loaded.
            // SensorLinearTypeSelectionChangedCommand is not assigned here and stays null.
            ActivateCommand = new DelegateCommand(FormLoad);
            PressureSensorTypeSelectionChangedCommand = new DelegateCommand(PressureSensorTypeSelectionChanged);
            ResolutionSelectionChangedCommand = new DelegateCommand(ResolutionSelectionChanged);
            ServiceConditionSelectionChangedCommand = new DelegateCommand(ServiceConditionSelectionChanged);
            RangeTextChangedCommand = new DelegateCommand(RangeTextChanged);
            RangeUnitSelectionChangedCommand = new DelegateCommand(RangeUnitSelectionChanged);
            AccuracySelectionChangedCommand = new DelegateCommand(AccuracySelectionChanged);



            // Every pick list is loaded once per instance, and the class is exported NonShared, so
            // each view model has its own lists. Later code matches stored values against these
            // instances by ID or name.
            UUTRangeUnit = Cal2.MetrologyBase.PressureUnit.GetPressureUnitValues();
            ServiceConditionList = ServiceConditionType.GetServiceConditionType();
            WorkMediumList = WorkMediumHelper.GetDefaultData();
            PressureSensorTypeList = Cal2.MetrologyBase.PressureSensorType.GetAllSensorTypes();
            InitializeAccuracyList();
            SensorLinearTypeList = SensorLinearType.GetItems();
            SensorWorkLineList = SensorWorkLine.GetItems();
            OutputSignalUnitList = ElectricSignalUnit.GetPressureSensorUnits();
            PowerSupplyUnitList = ElectricSignalUnit.GetProUnits();
            ServiceConditionList = ServiceConditionType.GetServiceConditionType();

            // Six decade steps from 1 down to 0.00001; the chosen value becomes
            // gaugeInfo.Resolution, which InitializeData turns into the number of displayed
            // decimal digits.
            ResolutionList = new ObservableCollection<double>() { 1, 0.1, 0.01, 0.001, 0.0001, 0.00001 };
            LOOPSensorTypeList = RTDSignalType.GetRTDIndicatorSignals();
            TemperatureUnitList = RTDSignalType.GetTemperatureList();
        }

        /// <summary>
        /// Passed to the Manage*Command objects when they are created, so those commands receive
        /// whatever value composition has set by that time.
        /// </summary>
        [Import]
        private Cal2.Windows.Interfaces.IUIVisualizer _uiVisualizer;
        /// <summary>
        /// 初始化CalibrationRecord
        /// </summary>
        /// <param name="record">待初始化的CalibrationRecord</param>
        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            // New-record path. It looks for a previous calibration to reuse, fills UUT info, the
            // test program configuration and the calibration info in that order, attaches them to
            // the record, and only then builds the commands and the test data, because both read
            // base.CalRecord.
            UUTConfiguration uutTConfiguration = record.UUTConfiguration;
            CalibrationInfo calibrationInfo = new CalibrationInfo();
            calibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>();
            TestProgramConfiguration testProgramConfiguration = new TestProgramConfiguration();
            UUTBaseInfo uutBaseInfo = new LOOPSensorsTransmittersGaugeInfo();
            Cal2.DomainModel.Calibration.Profiles.CalibrationProfileBase profile = new Cal2.DomainModel.Calibration.Profiles.CalibrationProfileBase();

            // These locals hold the defaults used when there is no previous record. The steps
            // below replace them with values from lastCal when one is found.
            bool IsExistLast = false;
            CalibrationRecord lastCal = null;
            try
            {
                // A failed lookup is handled without rethrowing, and lastCal stays null, so the
                // record is built from defaults as if no earlier calibration existed.
                lastCal = Cal2.DataAccess.DataClass.CalibrationDataDAO.GetLastCalibrationDataByUUTTypeID(uutTConfiguration.UUTTypeID, uutTConfiguration.ID);
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex, false);
            }
            if (lastCal != null)
            {
                // The previous record's UUT info, profile and device list are reused. The UUT type
                // is reloaded through UUTTypeHelper by ID, and the profile gets the logged-in user
                // as verifier and the current time as calibration date.
                uutBaseInfo = lastCal.UUTInfo;
                uutBaseInfo.UUTType = UUTTypeHelper.GetUUTType(lastCal.UUTInfo.UUTType.UUTTypeID);
                profile = lastCal.TestData.Profile;
                profile.Verifier = GlobalParam.Instance.LoginUser.FullName;
                profile.CalibrationDate = DateTime.Now;
                calibrationInfo.CalibrationDeviceList = lastCal.CalibrationInfo.CalibrationDeviceList;
                IsExistLast = true;
            }

            // This order matters. InitializeTestProgramConfiguration and InitializeCalibrationInfo
            // both take the UUT info returned here, and the configuration keeps this UUT info in
            // its UUTObjects and the record in its CalibrationRecords.
            uutBaseInfo = InitializeUUTBaseInfo(uutBaseInfo, uutTConfiguration, IsExistLast);
            testProgramConfiguration = InitializeTestProgramConfiguration(testProgramConfiguration, record, uutTConfiguration, uutBaseInfo, profile);
            calibrationInfo = InitializeCalibrationInfo(calibrationInfo, uutTConfiguration, uutBaseInfo);


            //构建CalibrationRecord对象的简单标量
            base.CalRecord = record;
            // Every new record from this view model is flagged as JJG calibration mode, whatever
            // the configuration's standard type.
            base.CalRecord.JJGCalibrationMode = true;
            record.CalibrationInfo = new CalibrationInfo();
            record.CalibrationInfo = calibrationInfo;

            base.CalRecord.TestConfiguration = new TestProgramConfiguration();
            base.CalRecord.TestConfiguration = testProgramConfiguration;

            base.CalRecord.UUTInfo = new UUTBaseInfo();
            base.CalRecord.UUTInfo = uutBaseInfo;

            // The commands are created only after CalRecord, CalibrationInfo, TestConfiguration
            // and UUTInfo are in place, because each one captures base.CalRecord.
            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, base.CalRecord, View, null);
            ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, base.CalRecord, View);
            ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, base.CalRecord, View);
            ManageTestDataCommand = new ManageTestDataCommandTM(this);

            // InitializeData needs a non-null data object to keep its DataType. With
            // initialAllInfo true it rebuilds the profile from the gauge info and replaces this
            // object with a new one built on that profile.
            base.CalRecord.AsFoundData = new Process_LOOP_SensorsTransmitters_TestData(base.CalRecord.UUTInfo,
                                               base.CalRecord.TestConfiguration.Profile,
                                               new AccuracyGradesSetting());
            base.CalRecord.AsFoundData = InitializeData(base.CalRecord.AsFoundData, true);
            base.CalRecord.AsLeftData = new Process_LOOP_SensorsTransmitters_TestData(base.CalRecord.UUTInfo,
                                                base.CalRecord.TestConfiguration.Profile,
                                                new AccuracyGradesSetting());
            base.CalRecord.AsLeftData = InitializeData(base.CalRecord.AsLeftData, true);
            // Both data sets are tagged AsFoundAndAsLeft before AsLeftData is cleared. A new
            // record therefore leaves here with only as-found data, and FormLoad will set
            // IsAsLeftDataHasValue to false.
            base.CalRecord.AsFoundData.DataType = base.CalRecord.AsLeftData.DataType = TestDataType.AsFoundAndAsLeft;
            (base.CalRecord.AsFoundData as Process_LOOP_SensorsTransmitters_TestData).IsAllValueCalculatedValid =
                            (base.CalRecord.AsFoundData as Process_LOOP_SensorsTransmitters_TestData).IsAllValueCalculatedValid = false;
            base.CalRecord.AsLeftData = null;

            // Only when a previous record was reused is TestData's profile pointed at the
            // configuration profile, so both refer to the same object.
            if (IsExistLast)
                if (base.CalRecord.TestData != null)
                    base.CalRecord.TestData.Profile = base.CalRecord.TestConfiguration.Profile;

            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PRO_NEWLOOPSENSORSTRANSMITTERSCALRECORD");
        }

        /// <summary>
        /// Edit path for a stored record. It fills in whatever the stored record lacks: a test
        /// configuration, a business type, the norm code and name, the service condition and the
        /// work medium. It then rebuilds the commands against the record.
        /// </summary>
        public override void CreateByCalibrationRecord(CalibrationRecord record)
        {
            IsNew = false;
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PRO_EDITLOOPSENSORSTRANSMITTERSCALRECORD");
            base.CalRecord = record;

            // A stored record without a test configuration gets a minimal one: this record as its
            // only calibration record, the record's UUT configuration and current UUT type, and an
            // empty base profile.
            if (base.CalRecord.TestConfiguration == null)
            {
                base.CalRecord.TestConfiguration = new TestProgramConfiguration();

                base.CalRecord.TestConfiguration.CalibrationRecords = new ObservableCollection<CalibrationRecord>() { base.CalRecord };
                base.CalRecord.TestConfiguration.Configuration = base.CalRecord.UUTConfiguration;
                base.CalRecord.TestConfiguration.UUTType = base.CalRecord.UUTConfiguration.CurrentUUTType;

                base.CalRecord.TestConfiguration.Profile = new CalibrationProfileBase();
            }
            // Stored records with an Unknow business type are treated as verification, while new
            // records from InitializeCalibrationInfo are set to Calibration.
            if (base.CalRecord.CalibrationInfo.BusinessType == BusinessType.Unknow)
                base.CalRecord.CalibrationInfo.BusinessType = BusinessType.Verification;

            // The first norm in the list supplies the displayed code and name, the same rule
            // InitializeCalibrationInfo applies to new records.
            if (base.CalRecord.CalibrationInfo.IndustryNormList != null && base.CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                base.CalRecord.CalibrationInfo.IndustryNormCode = base.CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                base.CalRecord.CalibrationInfo.IndustryNormName = base.CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }

            //UUT信息
            var uutInfo = base.CalRecord.UUTInfo as LOOPSensorsTransmittersGaugeInfo;
            //使用条件
            for (int i = 0; i < ServiceConditionList.Count; i++)
            {
                // The stored condition is swapped for the list instance with the same ID, so the
                // combo box bound to ServiceConditionList can show it as selected.
                if (uutInfo.ServiceCondition.ID == ServiceConditionList[i].ID)
                {
                    uutInfo.ServiceCondition = ServiceConditionList[i];
                    break;
                }
            }
            // When no list entry matched, or the stored value is Unknown, the condition falls back
            // to the list entry whose ID equals the global default. FirstOrDefault yields null if
            // no list entry has that ID.
            if (uutInfo.ServiceCondition == ServiceConditionType.Unknown)
                if (ServiceConditionList != null)
                    uutInfo.ServiceCondition = ServiceConditionList.Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault(); ;

            //工作介质
            if (string.IsNullOrEmpty(uutInfo.WorkMeidum))
                uutInfo.WorkMeidum = WorkMediumList[0];

            //已经生成检定结果数据的证书
            if (base.CalRecord.AsFoundData != null)
            {
                // Existing result data is pointed at the record's current UUT info object, so
                // later edits to the UUT reach the calculation.
                base.CalRecord.AsFoundData.UUTInfo = base.CalRecord.UUTInfo;
                //历史数据中默认值为false，为保证数据正确性，先强制改为true
                base.CalRecord.CalibrationInfo.IsCalculation = true;
            }
            if (base.CalRecord.AsLeftData != null)
            {
                base.CalRecord.AsLeftData.UUTInfo = base.CalRecord.UUTInfo;
                //历史数据中默认值为false，为保证数据正确性，先强制改为true
                base.CalRecord.CalibrationInfo.IsCalculation = true;
            }
            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, base.CalRecord, View, null);
            ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, base.CalRecord, View);
            ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, base.CalRecord, View);
            ManageTestDataCommand = new ManageTestDataCommandTM(this);
        }

        /// <summary>
        /// Runs on view activation. It stamps the global accuracy grades on the existing data,
        /// records which data sets exist, and resolves stored selections to list instances. Only
        /// after base.FormLoad does it re-filter test items and set cycle visibility.
        /// </summary>
        public override void FormLoad()
        {
            // The selection block below runs only when UUTInfo is a PressureSensorInfo; for any
            // other type the cast gives null and the block is skipped.
            var pressureSensorInfo = base.CalRecord.UUTInfo as PressureSensorInfo;

            if (base.CalRecord.AsFoundData != null)
            {
                base.CalRecord.AsFoundData.AccuracyGrades = GlobalParam.Instance.PressureSensor.Accuracy;
                base.IsAsFoundDataHasValue = true;
            }
            else
                base.IsAsFoundDataHasValue = false;

            if (base.CalRecord.AsLeftData != null)
            {
                base.CalRecord.AsLeftData.AccuracyGrades = GlobalParam.Instance.PressureSensor.Accuracy;
                base.IsAsLeftDataHasValue = true;
            }
            else
                base.IsAsLeftDataHasValue = false;

            // Each stored selection is replaced by the matching list entry: service condition by
            // ID, accuracy by FSPercent, sensor type by TypeID, output unit by name. A missing
            // output-unit match makes FirstOrDefault return null before .Name is read.
            if (pressureSensorInfo != null)
            {
                //使用条件
                pressureSensorInfo.ServiceCondition = ServiceConditionList.Where(t => t.ID == pressureSensorInfo.ServiceCondition.ID).FirstOrDefault();

                //级别
                pressureSensorInfo.Accuracy = AccuracyList.Where(t => t.FSPercent == pressureSensorInfo.Accuracy.FSPercent).FirstOrDefault();
                //传感器类型
                pressureSensorInfo.SensorType = PressureSensorTypeList.Where(t => t.TypeID == pressureSensorInfo.SensorType.TypeID).FirstOrDefault();
                //供电单位
                if (string.IsNullOrEmpty(pressureSensorInfo.PowerSupplyUnit))
                    pressureSensorInfo.PowerSupplyUnit = PowerSupplyUnitList.FirstOrDefault().Name;
                //输出电信号
                pressureSensorInfo.OutputSignalUnit = OutputSignalUnitList.Where(t => t.Name == pressureSensorInfo.OutputSignalUnit).FirstOrDefault().Name;
            }

            base.FormLoad();

            // Test items are filtered after base.FormLoad. InitialTestItem skips null data, so a
            // record without as-left data is fine here.
            InitialTestItem(base.CalRecord.AsFoundData);
            InitialTestItem(base.CalRecord.AsLeftData);

            // Here visibility follows TestData.Profile, while InitilizeProfile uses
            // TestConfiguration.Profile; both apply the same 3 / 2 / other rule.
            if (base.CalRecord.TestData.Profile.Cycles == 3)
            {
                IsShowCycle1Data = IsShowCycle2Data = IsShowCycle3Data = true;
            }
            else if (base.CalRecord.TestData.Profile.Cycles == 2)
            {
                IsShowCycle1Data = IsShowCycle2Data = true;
                IsShowCycle3Data = false;
            }
            else
            {
                IsShowCycle1Data = true;
                IsShowCycle2Data = IsShowCycle3Data = false;
            }
        }

        /// <summary>
        /// Calls the base calculation first. Only on success does it set IsShowDegrade, from
        /// whether the as-left data passes, or the as-found data when there is no as-left data.
        /// Degrade reads this flag after each retry.
        /// </summary>
        public override bool Calculate(bool isShowMessage)
        {
            bool IsSuccess = base.Calculate(isShowMessage);
            if (IsSuccess)
            {
                Process_LOOP_SensorsTransmitters_TestData data;
                if (base.CalRecord.AsLeftData != null)
                    data = base.CalRecord.AsLeftData as Process_LOOP_SensorsTransmitters_TestData;
                else
                    data = base.CalRecord.AsFoundData as Process_LOOP_SensorsTransmitters_TestData;

                // For example, as-left data present and failing gives IsShowDegrade true, which
                // offers the user a downgrade.
                base.IsShowDegrade = !data.GetIsDataCalcPass();
            }

            return IsSuccess;
        }

        /// <summary>
        /// Steps the UUT accuracy through AccuracyList and recalculates until the data passes. The
        /// starting accuracy is kept in OriginalAccuracy so CancelDegradeNotSave can restore it.
        /// </summary>
        public override void Degrade()
        {
            PressureSensorInfo pti = base.CalRecord.UUTInfo as PressureSensorInfo;
            pti.OriginalAccuracy = pti.Accuracy;
            // The loop stops at the second-to-last entry so that index i + 1 stays in range.
            // Suppose the list is [0.1, 0.2, 0.5] and the accuracy is 0.1. At i = 0 it moves to
            // 0.2 and recalculates. At i = 1 it equals list[1], so it moves to 0.5 and
            // recalculates. The search ends at the first pass.
            for (int i = 0; i < AccuracyList.Count - 1; i++)
            {
                if (pti.Accuracy == AccuracyList[i])
                {
                    pti.Accuracy = AccuracyList[i + 1];
                }

                // Calculate(false) runs on every iteration, even when the current accuracy did not
                // match AccuracyList[i], because the == test needs the same entry instance.
                Calculate(false);
                if (!base.IsShowDegrade)
                {
                    base.IsShowCancelDegrade = true;
                    // On a pass the user confirms the new accuracy class. Yes keeps it and hides
                    // the degrade option. No restores the original accuracy through
                    // CancelDegradeNotSave.
                    if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                        string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADESUCCESS"),
                        pti.Accuracy)) == MessageBoxResult.Yes)
                    {
                        base.IsShowDegrade = false;
                    }
                    else
                    {
                        base.IsShowCancelDegrade = false;
                        CancelDegradeNotSave();
                    }
                    return;
                }
            }

            // No class in the list gave a pass. The user is told the downgrade failed, and the
            // original accuracy is restored and recalculated.
            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADEFAILED"));
            CancelDegradeNotSave();
        }

        /// <summary>
        /// Restores the original accuracy and recalculates before the base class handles its own
        /// part of cancelling.
        /// </summary>
        public override void CancelDegrade()
        {
            CancelDegradeNotSave();
            base.CancelDegrade();
        }

        public override void NewCalibration()
        {
            base.NewCalibration();
        }

        /// <summary>
        /// Opens the profile editor on a clone of the current profile, so nothing changes unless
        /// the dialog returns OK. Both return checks run before anything is modified.
        /// </summary>
        public override void NewCalibrationProfile()
        {
            if (base.CalRecord.TestData == null)
                return;
            // The cast to LOOPSensorsTransmittersCalibrationProfile yields null when the clone is
            // of another profile type, and that null is handed to the helper.
            CalibrationProfileBase profile = base.CalRecord.TestData.Profile.Clone() as LOOPSensorsTransmittersCalibrationProfile;

            if (base.CalRecord.UUTInfo == null)
                return;
            UUT uut = base.CalRecord.UUTInfo.ConvertToUUT();

            // The editor opens read-only unless the record already has a decided result, either
            // Pass or UnPass.
            bool isReadOnly = true;

            if (base.CalRecord.CalibrationInfo != null)
                if (base.CalRecord.CalibrationInfo.CalibrationResult == Cal2.MetrologyBase.CalibrationRecordTestItemStatus.Pass
                    || base.CalRecord.CalibrationInfo.CalibrationResult == Cal2.MetrologyBase.CalibrationRecordTestItemStatus.UnPass)
                    isReadOnly = false;

            UUTCalProfileHelper helper = new UUTCalProfileHelper(uut, profile, true, isReadOnly, MyViewWindow, "");

            if (!helper.IsOK)
                return;

            // The accepted profile invalidates earlier results, so IsCalculation is cleared. Each
            // existing data set then takes the profile and is reinitialized. AsFoundData is
            // handled last, so TestConfiguration.Profile ends as its profile when both sets exist.
            profile = helper.Profile;
            base.CalRecord.CalibrationInfo.IsCalculation = false;
            if (base.CalRecord.AsLeftData != null)
            {
                base.CalRecord.AsLeftData.Profile = profile;
                InitilizeProfile(base.CalRecord.AsLeftData);//变更目标
            }
            if (base.CalRecord.AsFoundData != null)
            {
                base.CalRecord.AsFoundData.Profile = profile;
                InitilizeProfile(base.CalRecord.AsFoundData);//变更校前
            }
        }

        /// <summary>
        /// With initialAllInfo false, only the decimal digits, accuracy grades and result status of
        /// the given data are refreshed. With true, the profile is rebuilt from the gauge info and
        /// a new data object replaces the given one; only its DataType is carried over.
        /// </summary>
        public override TestDataBase InitializeData(TestDataBase data, bool initialAllInfo)
        {
            //获得数据后，给数据赋初始化值
            LOOPSensorsTransmittersGaugeInfo gaugeInfo = base.CalRecord.UUTInfo as LOOPSensorsTransmittersGaugeInfo;
            // The profile is rebuilt from the gauge info on a full rebuild, so range edits reach the
            // test data. Any manual point layout in the test program configuration is replaced.
            if (initialAllInfo)
                base.CalRecord.TestConfiguration.Profile = InitializeProfile(gaugeInfo);

            if (data != null)
            {
                // DataType is read before the object may be replaced, so the new object keeps the
                // as-found or as-left tag of the old one.
                TestDataType dataType = data.DataType;

                if (initialAllInfo)
                {
                    data = new Process_LOOP_SensorsTransmitters_TestData(base.CalRecord.UUTInfo,
                        base.CalRecord.TestConfiguration.Profile, GlobalParam.Instance.PressureSensor.Accuracy);
                }
                data.DataType = dataType;
                // The UUT digits come from the resolution, and the reference shows one more digit.
                // For example, if the UUT gets 2 digits, the reference gets 3.
                data.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(gaugeInfo.Resolution);
                data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;
                data.AccuracyGrades = GlobalParam.Instance.PressureSensor.Accuracy;
                // Any earlier result is reset to InCalibration, so a refresh always requires a new
                // calculation.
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
        /// Builds a new data set of the given type on a profile freshly derived from the gauge
        /// info. Unlike InitializeData, it does not set UUTDecimalDigits from the resolution, so
        /// the reference digits are one more than whatever the new object already holds.
        /// </summary>
        public override TestDataBase NewTestData(TestDataType dataType)
        {
            LOOPSensorsTransmittersGaugeInfo gaugeInfo = base.CalRecord.UUTInfo as LOOPSensorsTransmittersGaugeInfo;
            base.CalRecord.TestConfiguration.Profile = InitializeProfile(gaugeInfo);

            Process_LOOP_SensorsTransmitters_TestData testData = new Process_LOOP_SensorsTransmitters_TestData(base.CalRecord.UUTInfo,
                        base.CalRecord.TestConfiguration.Profile, GlobalParam.Instance.PressureSensor.Accuracy);
            testData.DataType = dataType;
            testData.ReferenceDecimalDigits = testData.UUTDecimalDigits + 1;
            testData.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            testData.Profile = base.CalRecord.TestConfiguration.Profile;

            InitilizeProfile(testData);
            InitialTestItem(testData);
            return testData;
        }

        /// <summary>
        /// Lets the test data regenerate its profile, copies that profile back into the test
        /// configuration, and resets cycle visibility from its Cycles count.
        /// </summary>
        protected override void InitilizeProfile(TestDataBase data)
        {
            if (data == null)
                return;
            Process_LOOP_SensorsTransmitters_TestData ptd = data as Process_LOOP_SensorsTransmitters_TestData;
            if (ptd != null)
            {
                ptd.InitilizeProfile(true);
            }

            // The test configuration is made to share the data's profile, so the configuration
            // always reflects the data set that was initialized last.
            base.CalRecord.TestConfiguration.Profile = ptd.Profile;

            if (base.CalRecord.TestConfiguration.Profile.Cycles == 3)
            {
                IsShowCycle1Data = IsShowCycle2Data = IsShowCycle3Data = true;
            }
            else if (base.CalRecord.TestConfiguration.Profile.Cycles == 2)
            {
                IsShowCycle1Data = IsShowCycle2Data = true;
                IsShowCycle3Data = false;
            }
            else
            {
                IsShowCycle1Data = true;
                IsShowCycle2Data = IsShowCycle3Data = false;
            }
        }

        /// <summary>
        /// Starts from the base validation and adds four checks. Each failure appends a localized
        /// message line and clears the result, so every problem is reported together rather than
        /// stopping at the first.
        /// </summary>
        public override bool ValidBaseInfo(ref string errorMessage)
        {
            bool isSucceed = true;
            isSucceed = base.ValidBaseInfo(ref errorMessage);
            LOOPSensorsTransmittersGaugeInfo uutBaseInfo = base.CalRecord.UUTInfo as LOOPSensorsTransmittersGaugeInfo;

            //校验UUT名称
            if (string.IsNullOrEmpty(uutBaseInfo.UUTName))
            {
                isSucceed = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_UUTNAME") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }

            //使用条件
            if (uutBaseInfo.ServiceCondition == ServiceConditionType.Unknown)
            {
                isSucceed = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_USECONDITION") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }

            //量程
            if (!(!double.IsNaN(uutBaseInfo.InputDownValue) && !double.IsNaN(uutBaseInfo.InputUpValue) && uutBaseInfo.InputUnitStr != null) ||
                ((uutBaseInfo.InputDownValue > 0 || uutBaseInfo.InputUpValue > 0) && uutBaseInfo.InputDownValue >= uutBaseInfo.InputUpValue))
            {
                isSucceed = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTYORWRONGFORMAT") + "\r\n";
            }

            //分辨率
            if (double.IsNaN(uutBaseInfo.Resolution) || uutBaseInfo.Resolution <= 0)
            {
                isSucceed = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_RESOLUTION") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }

            return isSucceed;
        }

        #region 方法


        /// <summary>
        /// 初始化校准记录部分信息
        /// </summary>
        /// <param name="x">待初始化的校准信息</param>
        /// <param name="uutTConfiguration">UUT配置</param>
        /// <param name="uutBaseInfo">UUT信息</param>
        /// <returns>CalibrationInfo</returns>
        private CalibrationInfo InitializeCalibrationInfo(CalibrationInfo x, UUTConfiguration uutTConfiguration, UUTBaseInfo uutBaseInfo)
        {
            // Reuses the given info object when there is one, keeping fields set earlier such as
            // the device list copied from the previous record, and then overwrites the fields
            // listed below.
            CalibrationInfo calibrationInfo = new CalibrationInfo();
            if (x != null)
            {
                calibrationInfo = x;
            }

            //规程
            calibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
            if (uutTConfiguration.IndustryNorms != null)
            {
                // Each norm of the UUT configuration is wrapped in a SerializableIndustryNorm in
                // configuration order; the first one becomes the displayed code and name.
                for (int i = 0; i < uutTConfiguration.IndustryNorms.Count; i++)
                {
                    SerializableIndustryNorm normCode = new SerializableIndustryNorm(uutTConfiguration.IndustryNorms.ToList()[i]);
                    calibrationInfo.IndustryNormList.Add(normCode);
                }

            }
            if (calibrationInfo.IndustryNormList != null && calibrationInfo.IndustryNormList.Count > 0)
            {
                calibrationInfo.IndustryNormCode = calibrationInfo.IndustryNormList[0].Code;
                calibrationInfo.IndustryNormName = calibrationInfo.IndustryNormList[0].Name;
            }

            //工作编号
            SetRecordNo(calibrationInfo, uutBaseInfo);
            //证书编号
            calibrationInfo.CertificateNo = "";
            //校准间隔
            InitializeCalibrationInterval(calibrationInfo, uutBaseInfo);
            //校准日期
            calibrationInfo.CalibrationDate = DateTime.Now;
            //校准间隔到期日期
            calibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
            // The due date is derived from today's calibration date and the interval set by
            // InitializeCalibrationInterval, read through CalIntervalValue.Value.
            calibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(calibrationInfo.CalibrationDate, calibrationInfo.CalIntervalValue.Value,calibrationInfo.CalIntervalDateTypeObject);
            //验证到期日期
            calibrationInfo.VerificationDate = null;
            //收表日期
            calibrationInfo.ReceivedDate = uutBaseInfo.ReceivedDate;
            //环境条件
            Cal2.DataAccess.GlobalDAO.GetEnvironmentInfo(calibrationInfo);
            //证书确认语
            calibrationInfo.WordsOfCertificate = GlobalParam.Instance.PressureSensor.WordsOfCertificate;
            //校验员
            calibrationInfo.Verifier = GlobalParam.Instance.LoginUser.FullName;
            //核验员
            calibrationInfo.Auditor = null;
            calibrationInfo.AuditStatus = null;
            //上传状态
            calibrationInfo.UploadStatus = null;
            calibrationInfo.UploadDate = null;
            // The laboratory defaults to the one linked to the logged-in user. Auditor, audit and
            // upload fields are cleared, since a new record has none of these yet.
            calibrationInfo.LabInfo = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);
            calibrationInfo.BusinessType = BusinessType.Calibration;
            return calibrationInfo;
        }

        /// <summary>
        /// 初始化试验程序配置
        /// </summary>
        /// <param name="x">待初始化的试验程序配置</param>
        /// <param name="calibrationRecord">校准记录</param>
        /// <param name="uutConfiguration">UUT配置信息</param>
        /// <param name="uutBaseInfo">UUT信息</param>
        /// <param name="profile">校准记录中的校准程序</param>
        /// <returns>TestProgramConfiguration</returns>
        private TestProgramConfiguration InitializeTestProgramConfiguration(TestProgramConfiguration x, CalibrationRecord calibrationRecord,
            UUTConfiguration uutConfiguration, UUTBaseInfo uutBaseInfo, CalibrationProfileBase profile)
        {
            // A non-null profile, such as one carried over from the previous record, replaces the
            // empty default. The configuration holds only this record and this UUT info.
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
            testProgramConfiguration.CalibrationRecords = new ObservableCollection<CalibrationRecord>() { calibrationRecord };
            testProgramConfiguration.Configuration = uutConfiguration;
            if (uutConfiguration.CurrentUUTType != null)
            {
                // The UUT type is copied only when the configuration has a current type; otherwise
                // the value already on the reused configuration object is kept.
                testProgramConfiguration.UUTType = uutConfiguration.CurrentUUTType;
            }
            testProgramConfiguration.CallEntry = TestProgramConfiguration.TestProgramCallEntry.DataCenter;
            testProgramConfiguration.UUTObjects = new ObservableCollection<UUTBaseInfo>() { uutBaseInfo };
            return testProgramConfiguration;
        }

        /// <summary>
        /// 初始化UUT信息
        /// </summary>
        /// <param name="x">待初始化的UUT信息</param>
        /// <param name="uutConfiguration">UUT配置信息</param>
        /// <param name="IsExistLast">是否存在该单位相同的UUT的检定记录 true：有 false：没有</param>
        /// <returns>UUTBaseInfo</returns>
        private UUTBaseInfo InitializeUUTBaseInfo(UUTBaseInfo x, UUTConfiguration uutConfiguration, bool IsExistLast)
        {
            // With no previous record, fresh gauge info is created with empty name and serial
            // number, the default service condition and the first work medium. Otherwise the
            // previous record's info is kept as is.
            UUTBaseInfo uutBaseInfo = new UUTBaseInfo();
            if (x != null)
            {
                uutBaseInfo = x;
            }

            if (!IsExistLast)
            {
                uutBaseInfo = new LOOPSensorsTransmittersGaugeInfo();
                uutBaseInfo.UUTType = uutConfiguration.CurrentUUTType;
                uutBaseInfo.UUTName = string.Empty;
                uutBaseInfo.FactoryNo = string.Empty;
                var gaugeInfo = uutBaseInfo as LOOPSensorsTransmittersGaugeInfo;
                if (ServiceConditionList != null && ServiceConditionList.Count > 0)
                {
                    gaugeInfo.ServiceCondition = ServiceConditionList.Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault();
                }

                if (WorkMediumList != null && WorkMediumList.Count > 0)
                {
                    gaugeInfo.WorkMeidum = WorkMediumList[0];
                }
            }

            // A missing sub-type gets the fixed sub-type ID; an existing one is reloaded through
            // UUTTypeHelper by its own ID.
            if (uutBaseInfo.SubUUTType == null)
                uutBaseInfo.SubUUTType = UUTTypeHelper.GetUUTSubType(30002010);//四线制变送器校准记录证书类型编号
            else
                uutBaseInfo.SubUUTType = UUTTypeHelper.GetUUTSubType(uutBaseInfo.SubUUTType.UUTTypeID);

            var pressureGaugeInfo = uutBaseInfo as LOOPSensorsTransmittersGaugeInfo;
            // Whatever was set above or carried over, the service condition always ends as the
            // global default instance. This cast assumes the info is
            // LOOPSensorsTransmittersGaugeInfo.
            pressureGaugeInfo.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;

            return uutBaseInfo;
        }

        /// <summary>
        /// 初始化级别类别
        /// </summary>
        private void InitializeAccuracyList()
        {
            // One PressureAccuracy is created per globally configured full-scale percentage, each
            // typed as a verification level and kept in configuration order.
            AccuracyList = new ObservableCollection<PressureAccuracy>();
            var list = GlobalParam.Instance.PressureSensor.Accuracy.AccuracyList.ToArray();
            for (int i = 0; i < list.Length; i++)
            {
                PressureAccuracy pa = new PressureAccuracy();
                pa.FSPercent = list[i];
                pa.Type = AccuracyType.VerificationLevel;
                AccuracyList.Add(pa);
            }
        }

        /// <summary>
        /// 初始化检定项目
        /// </summary>
        private void InitialTestItem(TestDataBase testdata)
        {
            // Gives the test data its calibration items, filtered by the UUT's service condition.
            // Null data is ignored, so callers may pass as-left data that does not exist.
            if (testdata == null)
                return;
            LOOPSensorsTransmittersGaugeInfo dialInfo = base.CalRecord.UUTInfo as LOOPSensorsTransmittersGaugeInfo;
            ObservableCollection<CalibrationItem> calItems = new ObservableCollection<CalibrationItem>();
            //若未初始化过检定项目，则复制量具的检定项目
            if (base.CalRecord.CalibrationInfo.CalibrationItemConfig == null)
            {
                // When the record has no item configuration yet, it gets an independent copy of an
                // empty list made by a binary round trip. calItems stays empty in that case, so
                // the data receives no items on this call.
                base.CalRecord.CalibrationInfo.CalibrationItemConfig
                    = SerializerFactory.BinaryDeserialize(null,
                    SerializerFactory.BinarySerialize(calItems))
                    as ObservableCollection<CalibrationItem>;
            }
            else
                calItems = new ObservableCollection<CalibrationItem>(
                               base.CalRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.ServiceCondition == dialInfo.ServiceCondition).ToList());

            Process_LOOP_SensorsTransmitters_TestData rtdl_pressuredata = testdata as Process_LOOP_SensorsTransmitters_TestData;
            if (rtdl_pressuredata != null)
            {
                rtdl_pressuredata.InitialCalibrationItems(calItems);
            }
        }

        /// <summary>
        /// 初始化试验程序
        /// </summary>
        /// <param name="pInfo"></param>
        /// <returns></returns>
        private LOOPSensorsTransmittersCalibrationProfile InitializeProfile(LOOPSensorsTransmittersGaugeInfo pInfo)
        {
            // An existing LOOPSensorsTransmittersCalibrationProfile on TestData is reused and
            // changed in place, so its other settings survive; otherwise a new profile is created.
            LOOPSensorsTransmittersCalibrationProfile profile = new LOOPSensorsTransmittersCalibrationProfile();
            if (base.CalRecord.TestData != null && base.CalRecord.TestData.Profile != null && base.CalRecord.TestData.Profile is LOOPSensorsTransmittersCalibrationProfile)
            {
                profile = base.CalRecord.TestData.Profile as LOOPSensorsTransmittersCalibrationProfile;
            }
            // The input range and unit are copied from the gauge info. The layout is always reset
            // to one cycle and five symmetrically divided points, and the points are divided anew
            // from the UUT configuration.
            profile.UpValue = pInfo.InputUpValue;
            profile.DownValue = pInfo.InputDownValue;
            profile.ValueUnit = pInfo.InputUnitStr;
            profile.Cycles = 1;
            profile.SetPointNumber = 5;
            profile.DivisionMethod = Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.Symmetric;
            profile.Points = profile.AutoDivideSetPoints(base.CalRecord.UUTConfiguration);
            return profile;
        }

        /// <summary>
        /// 量程、精度改变后重新初始化未带电数据
        /// </summary>
        private void RedoInitializeTestData(bool initialAllInfo)
        {
            // Runs InitializeData on each data set that exists and stores the returned object,
            // which is a new one when initialAllInfo is true.
            if (base.CalRecord.AsFoundData != null)
            {
                base.CalRecord.AsFoundData = InitializeData(base.CalRecord.AsFoundData, initialAllInfo);
            }
            if (base.CalRecord.AsLeftData != null)
            {
                base.CalRecord.AsLeftData = InitializeData(base.CalRecord.AsLeftData, initialAllInfo);
            }
        }

        /// <summary>
        /// 压力计类型改变事件
        /// </summary>
        private void PressureSensorTypeSelectionChanged()
        {
            // A sensor type change only refilters the calibration items; the test data itself is
            // not rebuilt.
            InitialTestItem(base.CalRecord.AsFoundData);
            InitialTestItem(base.CalRecord.AsLeftData);
        }

        /// <summary>
        /// 压力计精度改变事件
        /// </summary>
        private void ResolutionSelectionChanged()
        {
            if (base.CalRecord.UUTInfo == null)
                return;
            // A resolution change changes only the digit counts, so the light refresh is enough
            // and the points stay as they are.
            RedoInitializeTestData(false);
        }

        /// <summary>
        /// 使用条件改变事件
        /// </summary>
        private void ServiceConditionSelectionChanged()
        {
            InitialTestItem(base.CalRecord.AsFoundData);
            InitialTestItem(base.CalRecord.AsLeftData);
        }

        /// <summary>
        /// 最大量程改变事件
        /// </summary>
        private void RangeTextChanged()
        {
            // Range edits rebuild the profile and the data only for new records; on a stored
            // record a range edit leaves the test points as they were.
            if (IsNew)
            {
                RedoInitializeTestData(true);
            }
        }

        /// <summary>
        /// 量程单位改变事件
        /// </summary>
        private void RangeUnitSelectionChanged()
        {
            var uuTInfo = base.CalRecord.UUTInfo as PressureSensorInfo;
            // The range unit is taken from the unit of the lower bound, then the data is
            // refreshed. This assumes UUTInfo is a PressureSensorInfo with a Range set.
            uuTInfo.Range.Unit = MetrologyBase.Unit.GetUnit(uuTInfo.Range.Down.SUnit);
            RedoInitializeTestData(false);
        }

        /// <summary>
        /// 变送器的变差改变事件
        /// </summary>
        private void AccuracySelectionChanged()
        {
            RedoInitializeTestData(false);
        }

        /// <summary>
        /// 不保存记录 直接进行降级
        /// </summary>
        private void CancelDegradeNotSave()
        {
            // Restores the accuracy saved by Degrade, clears the saved copy, hides the cancel
            // option, and recalculates, which sets IsShowDegrade again from the restored accuracy.
            var pressureSensorInfo = base.CalRecord.UUTInfo as PressureSensorInfo;
            pressureSensorInfo.Accuracy = pressureSensorInfo.OriginalAccuracy;
            pressureSensorInfo.OriginalAccuracy = null;
            base.IsShowCancelDegrade = false;
            Calculate(false);
        }

        #region 自动设置合格线纵轴范围

        /// <summary>
        /// The chart's vertical limits are ±2.2 times the accuracy percentage. For up 20, down 4
        /// and 0.5: 16 × 0.5 × 0.01 = 0.08, then 0.08 / 16 × 100 = 0.5, giving ±1.1. The span
        /// cancels out, except that up equal to down gives 0/0, which is NaN.
        /// </summary>
        public void SetVerticalRangeByAccuracy(double up, double down, double resolution)
        {
            Double RelativeError = Math.Abs(up - down) * resolution * 0.01;//绝对误差
            Double RelativeErrorByDivision = Math.Abs(RelativeError / (up - down) * 100);//除以量程 再乘以100

            Microsoft.Research.DynamicDataDisplay.Charts.Range<Double> rang = new Microsoft.Research.DynamicDataDisplay.Charts.Range<Double>(-RelativeErrorByDivision, RelativeErrorByDivision);
            // The current, minimum and maximum vertical ranges are all set to the same bounds.
            VerticalRange = new Microsoft.Research.DynamicDataDisplay.Charts.Range<double>(rang.Min * 2.2, rang.Max * 2.2);
            MinVerticalRange = new Microsoft.Research.DynamicDataDisplay.Charts.Range<double>(rang.Min * 2.2, rang.Max * 2.2);
            MaxVerticalRange = new Microsoft.Research.DynamicDataDisplay.Charts.Range<double>(rang.Min * 2.2, rang.Max * 2.2);
        }

        #endregion

        #region 初始化图表位置范围

        /// <summary>
        /// 依量程设置水平范围
        /// </summary>
        public override void RefreshErrorLineData()
        {
            // The horizontal axis follows the input range. The vertical axis follows the output
            // range and the full-scale accuracy through SetVerticalRangeByAccuracy.
            IsShowErrorLineDataLable = GlobalParam.Instance.IsShowErrorLineDataLable;
            var uutInfo = base.CalRecord.UUTInfo as LOOPSensorsTransmittersGaugeInfo;
            SetHorizontalByRange(uutInfo.InputUpValue, uutInfo.InputDownValue);
            SetVerticalRangeByAccuracy(uutInfo.OutputRangeUp, uutInfo.OutputRangeDown, uutInfo.FullScaleAccuracy);

            if (base.CalRecord.AsFoundData != null)
            {
                // Titles and points are set only when the as-found result is decided as Pass or
                // UnPass. In every other case, including missing data, the chart points are
                // cleared.
                var status = base.CalRecord.AsFoundData.IsPass();
                if (status == Cal2.MetrologyBase.CalibrationRecordTestItemStatus.Pass ||
                       status == Cal2.MetrologyBase.CalibrationRecordTestItemStatus.UnPass)
                {
                    base.AsFoundChartTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_TITLE_WITHDATATYPE"),
                        LanguageHelper.Instance.GetString(Cal2.Wpf.ModuleBase.Configuration.UUTTypeHelper.GetUUTType(base.CalRecord.AsFoundData.UUTInfo.UUTType.UUTTypeID).ResxName),
                        LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ASFOUNDDATA"));
                    // The unit names passed to the axis titles are empty strings, so the titles
                    // carry no unit text.
                    string horValUnitName = "";
                    string horKPaValUnitName = "";
                    base.AsFoundChartHorTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_HORITIALHEADER"), horValUnitName);
                    base.AsFoundChartVerTitle = CombineVerticalHeader(horKPaValUnitName);
                    var chartpoint = Process_LOOP_SensorsTransmitters_TestData.GetChartPointList(base.CalRecord.AsFoundData as Process_LOOP_SensorsTransmitters_TestData);
                    // If every point has zero tolerance, no points are shown.
                    if (chartpoint.All(p => p.Tolerance == 0))//当校准数据为合格时，误差为0
                        base.AsFoundChartPoint = null;
                    else
                        base.AsFoundChartPoint = chartpoint;
                }
                else
                {
                    base.AsFoundChartPoint = null;
                }
            }
            else
            {
                base.AsFoundChartPoint = null;
            }

            if (base.CalRecord.AsLeftData != null)
            {
                // The as-left chart uses the same rules as the as-found chart, with its own titles
                // and points.
                var status = base.CalRecord.AsLeftData.IsPass();
                if (status == Cal2.MetrologyBase.CalibrationRecordTestItemStatus.Pass ||
                       status == Cal2.MetrologyBase.CalibrationRecordTestItemStatus.UnPass)
                {
                    base.AsLeftChartTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_TITLE_WITHDATATYPE"),
                        LanguageHelper.Instance.GetString(Cal2.Wpf.ModuleBase.Configuration.UUTTypeHelper.GetUUTType(base.CalRecord.AsLeftData.UUTInfo.UUTType.UUTTypeID).ResxName),
                        LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_AsLeftDATA"));
                    string horValUnitName = "";
                    string horKPaValUnitName = "";
                    base.AsLeftChartHorTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_HORITIALHEADER"), horValUnitName);
                    base.AsLeftChartVerTitle = CombineVerticalHeader(horKPaValUnitName);

                    var chartpoint = Process_LOOP_SensorsTransmitters_TestData.GetChartPointList(base.CalRecord.AsLeftData as Process_LOOP_SensorsTransmitters_TestData);
                    if (chartpoint.All(p => p.Tolerance == 0))//当校准数据为合格时，误差为0
                        base.AsLeftChartPoint = null;
                    else
                        base.AsLeftChartPoint = chartpoint;
                }
                else
                {
                    base.AsLeftChartPoint = null;
                }
            }
            else
            {
                base.AsLeftChartPoint = null;
            }
        }

        #endregion

        /// <summary>
        /// Overridden with an empty body, so calling it has no effect for this view model.
        /// </summary>
        public override void InitialBindingPressureData(TestDataBase testData)
        {
        }

        public override void SetDefaultValue(TestDataBase testData)
        {
            // Padding applies only to loop sensor/transmitter test data; any other data type is
            // left untouched.
            Process_LOOP_SensorsTransmitters_TestData pressuredata = testData as Process_LOOP_SensorsTransmitters_TestData;
            if (pressuredata != null)
            {
                pressuredata.PaddingTestData();
            }
        }

        #endregion
    }
}
