/*
 * Creates and edits calibration records for RTD switch gauges, and is exported under a string key
 * so a data-program host can resolve it and bind a WPF view to it. A new record goes through
 * InitializeCalibrationRecord, which seeds gauge info, profile and lab devices from the latest
 * record of the same UUT type when one exists. An existing record goes through
 * CreateByCalibrationRecord instead. FormLoad must follow either of them, since it reads
 * CalRecord. CalRecord is shared with the base class, and its AsFound and AsLeft test data are
 * built through InitializeData, InitializeProfile and InitialTestItem. The view's selection-change
 * commands rerun those steps so the data follows edits to range, resolution, accuracy and service
 * condition, while Calculate, Degrade and CancelDegrade step the accuracy grade through
 * AccuracyList until the data passes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ComponentModel.Composition;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel;
using Cal2.MetrologyBase;
using System.Collections.ObjectModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Modules.DataProgramBase.DataStruct;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.Wpf.Business.Helper;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Process;
using Cal2.DomainModel.Common;
using Cal2.Util;
using Cal2.DataAccess;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Windows;
using Cal2.Windows.Interfaces;
using Cal2.DataAccess.DataClass;
using System.Windows;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Selbera.Domain;
using UUTInfo = Cal2.DomainModel.Calibration.UUTInfo;


namespace Cal2.Wpf.Modules.Process31XDataProgram.ViewModels
{
    using UUT = Cal2.DomainModel.UUT;
    /// <summary>
    /// NonShared creation gives every import its own instance, so the lookup lists, command helpers
    /// and CalRecord held here belong to one open record only.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2DataProgram_RTDSwitchesVM")]
    public class RTDSwitchesDataProgramViewModel : DataProgramViewModelBase
    {
        /// <summary>
        /// Key of the bound view, set once in the constructor and passed to the UUT, lab and
        /// standard command helpers.
        /// </summary>
        private string _View;
        /// <summary>
        /// Window title, switched between the localized new-record and edit-record strings.
        /// </summary>
        private string _Title;
        /// <summary>
        /// Command helpers are rebuilt for each record in InitializeCalibrationRecord and
        /// CreateByCalibrationRecord. The UUT, standard and lab helpers take CalRecord, and the
        /// test data helper takes this view model.
        /// </summary>
        private ManageUUTInfoCommandTM _ManageUUTInfoCommand;
        private ManageStandardCommandTM _ManageStandardCommand;
        private ManageLabInfoCommandTM _ManageLabInfoCommand;
        private ManageTestDataCommandTM _ManageTestDataCommand;
        private string[] _UUTRangeUnit;
        private List<ServiceConditionType> _ServiceConditionList;
        /// <summary>
        /// Accuracy grades in the order of the global pressure sensor settings; Degrade walks this
        /// order, so each step moves to the next entry of the list.
        /// </summary>
        private ObservableCollection<PressureAccuracy> _AccuracyList;
        private ObservableCollection<string> _WorkMediumList;
        private List<PressureSensorType> _PressureSensorTypeList;
        /// <summary>
        /// Resolution choices shown in the view; the chosen resolution decides the decimal digits
        /// InitializeData gives to the test data.
        /// </summary>
        private ObservableCollection<double> _ResolutionList;
        private List<SensorLinearType> _SensorLinearTypeList;
        private List<SensorWorkLine> _SensorWorkLineList;
        private List<ElectricSignalUnit> _OutputSignalUnitList;
        private List<ElectricSignalUnit> _PowerSupplyUnitList;
        private bool _IsLinearSensor;
        /// <summary>
        /// Visibility flags for the three test cycles, derived from the profile's Cycles in
        /// FormLoad and InitilizeProfile.
        /// </summary>
        private bool _IsShowCycle1Data;
        private bool _IsShowCycle2Data;
        private bool _IsShowCycle3Data;
        /// <summary>
        /// Temperature units and RTD signal types for the RTD selectors, loaded once in the
        /// constructor.
        /// </summary>
        private List<Selbera.Domain.Unit> _TemperatureUnitList;
        private List<RTDSignalType> _RTDSensorTypeList;
        #region Binding Properties

        /// <summary>
        /// Read-only view key; only the constructor sets the backing field.
        /// </summary>
        public override string View
        {
            get
            {
                return _View;
            }
        }
        /// <summary>
        /// 标题
        /// </summary>
        public string Title
        {
            get
            {
                return _Title;
            }
            set
            {
                // Assigns through the base SetPropertyValue helper with the bound property name,
                // the same pattern every setter in this class uses.
                this.SetPropertyValue(ref _Title, value, "Title");
            }
        }
   
        /// <summary>
        /// 管理台体信息命令
        /// </summary>
        public ManageUUTInfoCommandTM ManageUUTInfoCommand
        {
            get
            {
                return _ManageUUTInfoCommand;
            }
            set
            {
                this.SetPropertyValue(ref _ManageUUTInfoCommand, value, "ManageUUTInfoCommand");
            }
        }

        /// <summary>
        /// 控制标准设备命令
        /// </summary>
        public ManageStandardCommandTM ManageStandardCommand
        {
            get
            {
                return _ManageStandardCommand;
            }
            set
            {
                this.SetPropertyValue(ref _ManageStandardCommand, value, "ManageStandardCommand");
            }
        }

        /// <summary>
        /// 管理实验室信息命令
        /// </summary>
        public ManageLabInfoCommandTM ManageLabInfoCommand
        {
            get
            {
                return _ManageLabInfoCommand;
            }
            set
            {
                this.SetPropertyValue(ref _ManageLabInfoCommand, value, "ManageLabInfoCommand");
            }
        }

        /// <summary>
        /// 控制测试数据命令
        /// </summary>
        public ManageTestDataCommandTM ManageTestDataCommand
        {
            get
            {
                return _ManageTestDataCommand;
            }
            set
            {
                this.SetPropertyValue(ref _ManageTestDataCommand, value, "ManageTestDataCommand");
            }
        }
        /// <summary>
        /// 待检表单位
        /// </summary>
        public string[] UUTRangeUnit
        {
            get
            {
                return _UUTRangeUnit;
            }
            set
            {
                this.SetPropertyValue(ref _UUTRangeUnit, value, "UUTRangeUnit");
            }
        }

        /// <summary>
        /// 工况条件列表
        /// </summary>
        public List<ServiceConditionType> ServiceConditionList
        {
            get
            {
                return _ServiceConditionList;
            }
            set
            {
                this.SetPropertyValue(ref _ServiceConditionList, value, "ServiceConditionList");
            }
        }
        /// <summary>
        /// 精度等级列表
        /// </summary>
        public ObservableCollection<PressureAccuracy> AccuracyList
        {
            get
            {
                return _AccuracyList;
            }
            set
            {
                this.SetPropertyValue(ref _AccuracyList, value, "AccuracyList");
            }
        }
        /// <summary>
        /// 工作介质列表
        /// </summary>
        public ObservableCollection<string> WorkMediumList
        {
            get
            {
                return _WorkMediumList;
            }
            set
            {
                this.SetPropertyValue(ref _WorkMediumList, value, "WorkMediumList");
            }
        }
        /// <summary>
        /// 压力传感器类型列表
        /// </summary>
        public List<PressureSensorType> PressureSensorTypeList
        {
            get
            {
                return _PressureSensorTypeList;
            }
            set
            {
                this.SetPropertyValue(ref _PressureSensorTypeList, value, "PressureSensorTypeList");
            }
        }
        /// <summary>
        /// 分辨力列表
        /// </summary>
        public ObservableCollection<double> ResolutionList
        {
            get
            {
                return _ResolutionList;
            }
            set
            {
                this.SetPropertyValue(ref _ResolutionList, value, "ResolutionList");
            }
        }
        /// <summary>
        /// 传感器线性类型列表
        /// </summary>
        public List<SensorLinearType> SensorLinearTypeList
        {
            get
            {
                return _SensorLinearTypeList;
            }
            set
            {
                this.SetPropertyValue(ref _SensorLinearTypeList, value, "SensorLinearTypeList");
            }
        }
        /// <summary>
        /// 传感器工作线列表
        /// </summary>
        public List<SensorWorkLine> SensorWorkLineList
        {
            get
            {
                return _SensorWorkLineList;
            }
            set
            {
                this.SetPropertyValue(ref _SensorWorkLineList, value, "SensorWorkLineList");
            }
        }
        /// <summary>
        /// 输出信号单位列表
        /// </summary>
        public List<ElectricSignalUnit> OutputSignalUnitList
        {
            get
            {
                return _OutputSignalUnitList;
            }
            set
            {
                this.SetPropertyValue(ref _OutputSignalUnitList, value, "OutputSignalUnitList");
            }
        }
        /// <summary>
        /// 供电方式列表
        /// </summary>
        public List<ElectricSignalUnit> PowerSupplyUnitList
        {
            get
            {
                return _PowerSupplyUnitList;
            }
            set
            {
                this.SetPropertyValue(ref _PowerSupplyUnitList, value, "PowerSupplyUnitList");
            }
        }
        /// <summary>
        /// 是否是线性传感器
        /// </summary>
        public bool IsLinearSensor
        {
            get
            {
                return _IsLinearSensor;
            }
            set
            {
                this.SetPropertyValue(ref _IsLinearSensor, value, "IsLinearSensor");
            }
        }

        /// <summary>
        /// 是否显示第一次测试数据
        /// </summary>
        public bool IsShowCycle1Data
        {
            get
            {
                return _IsShowCycle1Data;
            }
            set
            {
                this.SetPropertyValue(ref _IsShowCycle1Data, value, "IsShowCycle1Data");
            }
        }
        /// <summary>
        /// 是否显示第二次测试数据
        /// </summary>
        public bool IsShowCycle2Data
        {
            get
            {
                return _IsShowCycle2Data;
            }
            set
            {
                this.SetPropertyValue(ref _IsShowCycle2Data, value, "IsShowCycle2Data");
            }
        }
        /// <summary>
        /// 是否显示第三次测试数据
        /// </summary>
        public bool IsShowCycle3Data
        {
            get
            {
                return _IsShowCycle3Data;
            }
            set
            {
                this.SetPropertyValue(ref _IsShowCycle3Data, value, "IsShowCycle3Data");
            }
        }

        /// <summary>
        /// This property and the next three return literal guidance text for the appearance-check
        /// items, not localized resources.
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
        /// <summary>
        /// Literal tightness criterion text: the pressure drop or rise must stay within 1% of the
        /// test pressure.
        /// </summary>
        public string TightnessMsgItem
        {
            get
            {
                return "压力值下降(或上升)不得超过试验压力的1% ";
            }
        }
        /// <summary>
        /// The only message property here read through LanguageHelper, so it follows the current UI
        /// language.
        /// </summary>
        public string InsulationResistanceMsgItem
        {
            get
            {
                return LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INSULATIONRESISTANCEMSGITEM");
            }
        }

        #endregion

        #region ICommand
        /// <summary>
        /// 加载
        /// </summary>
        public IDelegateCommand ActivateCommand { get; private set; }
        /// <summary>
        /// 压力传感器类型选择改变命令
        /// </summary>
        public IDelegateCommand PressureSensorTypeSelectionChangedCommand { get; private set; }
        /// <summary>
        /// 分辨力选择改变命令
        /// </summary>
        public IDelegateCommand ResolutionSelectionChangedCommand { get; private set; }
        /// <summary>
        /// 工况条件选择改变命令
        /// </summary>
        public IDelegateCommand ServiceConditionSelectionChangedCommand { get; private set; }

        /// <summary>
        /// 量程文本框值改变命令
        /// </summary>
        public IDelegateCommand RangeTextChangedCommand { get; private set; }

        /// <summary>
        /// 量程单位改变命令
        /// </summary>
        public IDelegateCommand RangeUnitSelectionChangedCommand { get; private set; }
        /// <summary>
        /// 精度等级选择改变命令
        /// </summary>
        public IDelegateCommand AccuracySelectionChangedCommand { get; private set; }
        /// <summary>
        /// 传感器输出类型改变命令
        /// </summary>
        public IDelegateCommand SensorLinearTypeSelectionChangedCommand { get; private set; }

        #endregion
        /// <summary>
        /// Fills every lookup list before any record is loaded, because InitializeUUTBaseInfo,
        /// CreateByCalibrationRecord and FormLoad take defaults and matching instances from these
        /// lists.
        /// </summary>
        public RTDSwitchesDataProgramViewModel()
        {
            // The imported field is set by MEF composition after construction, so the command
            // helpers built later in the initialize methods receive the injected visualizer.
            _uiVisualizer = null;
            _View = "Cal2UI_PressureDataProgram_RTDSwitches_DataProgramView";
            // ActivateCommand runs FormLoad when the view activates it.
            ActivateCommand = new DelegateCommand(this.FormLoad);
            // Each selection-change command links a view event to a handler near the end of the
            // class that refreshes test data or rebuilds test items.
            PressureSensorTypeSelectionChangedCommand = new DelegateCommand(PressureSensorTypeSelectionChanged);
            ResolutionSelectionChangedCommand = new DelegateCommand(ResolutionSelectionChanged);
            ServiceConditionSelectionChangedCommand = new DelegateCommand(ServiceConditionSelectionChanged);
            RangeTextChangedCommand = new DelegateCommand(RangeTextChanged);
            RangeUnitSelectionChangedCommand = new DelegateCommand(RangeUnitSelectionChanged);
            AccuracySelectionChangedCommand = new DelegateCommand(AccuracySelectionChanged);
            //获取扩展的单位换算
            UUTRangeUnit = PressureUnit.GetPressureUnitValues();
            ServiceConditionList = ServiceConditionType.GetServiceConditionType();
            WorkMediumList = WorkMediumHelper.GetDefaultData();
            PressureSensorTypeList = PressureSensorType.GetAllSensorTypes();
            // Built from the global pressure sensor accuracy values; see InitializeAccuracyList.
            InitializeAccuracyList();
            SensorLinearTypeList = SensorLinearType.GetItems();
            SensorWorkLineList = SensorWorkLine.GetItems();
            OutputSignalUnitList = ElectricSignalUnit.GetPressureSensorUnits();
            PowerSupplyUnitList = ElectricSignalUnit.GetProUnits();
            ServiceConditionList = ServiceConditionType.GetServiceConditionType();
            ResolutionList = new ObservableCollection<double>() { 1, 0.1, 0.01, 0.001, 0.0001, 0.00001 };
            // RTD signal types and temperature units back the RTD-specific selectors of the view.
            RTDSensorTypeList = RTDSignalType.GetRTDSignals();
            TemperatureUnitList = RTDSignalType.GetTemperatureList();
        }
        /// <summary>
        /// Filled by MEF composition and null before it, so the command helpers must be created
        /// after import, which the initialize methods do.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer;

        /// <summary>
        /// 初始化压力校准记录
        /// </summary>
        /// <param name="record">校准记录</param>
        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            // Builds a new record in stages. It seeds from the last record, initializes gauge
            // info, test program configuration and calibration info, attaches them to CalRecord,
            // then creates AsFound and AsLeft data. record.UUTConfiguration must be set.
            UUTConfiguration uutConfiguration = record.UUTConfiguration;
            CalibrationInfo calibrationInfo = new CalibrationInfo();
            calibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>();
            TestProgramConfiguration testProgramConfiguration = new TestProgramConfiguration();
            // Defaults used when no earlier record exists; the last record's objects replace them
            // below.
            UUTBaseInfo uutBaseInfo = new RTDSwitchesGaugeInfo();
            CalibrationProfileBase testProfile = new CalibrationProfileBase();

            // Tells InitializeUUTBaseInfo whether to keep the reused gauge info or build fresh
            // defaults.
            bool IsExistLast = false;
            //加载上一条记录的信息
            CalibrationRecord lastCalibrationRecord = null;
            try
            {
               // Looks up the latest record for this UUT type and configuration ID. A failed
               // lookup is reported without rethrowing, and the record then starts from defaults.
               lastCalibrationRecord = CalibrationDataDAO.GetLastCalibrationDataByUUTTypeID(uutConfiguration.UUTTypeID, uutConfiguration.ID);
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex, false);
            }
            if (lastCalibrationRecord != null)
            {
                uutBaseInfo = lastCalibrationRecord.UUTInfo;
                uutBaseInfo.UUTType = UUTTypeHelper.GetUUTType(lastCalibrationRecord.UUTInfo.UUTType.UUTTypeID);//取当前最新数据，防止值不匹配

                // The previous profile is reused, but its verifier and date are reset to the
                // current user and now, so the new record does not carry the old ones.
                testProfile = lastCalibrationRecord.TestData.Profile;
                testProfile.Verifier = GlobalParam.Instance.LoginUser.FullName;
                testProfile.CalibrationDate = DateTime.Now;

                // Reuses the previous standard device list, so lab equipment need not be chosen
                // again.
                calibrationInfo.CalibrationDeviceList = lastCalibrationRecord.CalibrationInfo.CalibrationDeviceList;
                IsExistLast = true;
                
            }
            uutBaseInfo = InitializeUUTBaseInfo(uutBaseInfo, uutConfiguration,IsExistLast);
            // The as-cast gives null when the previous profile is not an RTD switches profile, and
            // InitializeTestProgramConfiguration then falls back to an empty base profile.
            testProgramConfiguration = InitializeTestProgramConfiguration(testProgramConfiguration, record, uutConfiguration, uutBaseInfo, testProfile as RTDSwitchesCalibrationProfile);
            calibrationInfo = InitializeCalibrationInfo(calibrationInfo, uutConfiguration, uutBaseInfo);
            // CalRecord and its UUTInfo and TestConfiguration must be assigned before
            // InitializeData below, which reads all three.
            CalRecord = record;
            CalRecord.JJGCalibrationMode = true;
            #region 设置AsFound,AsLeft，以及绑定相应数据
            record.CalibrationInfo = new CalibrationInfo();
            record.CalibrationInfo = calibrationInfo;
            CalRecord.TestConfiguration = new TestProgramConfiguration();
            CalRecord.TestConfiguration = testProgramConfiguration;
            CalRecord.UUTInfo = new UUTBaseInfo();
            CalRecord.UUTInfo = uutBaseInfo;
            // Each helper takes CalRecord at construction, which is why CreateByCalibrationRecord
            // builds them again for its own record.
            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, CalRecord, View, null);
            ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, CalRecord, View);
            ManageTestDataCommand = new ManageTestDataCommandTM(this);

            // Creates AsFound data with default accuracy settings. InitializeData with
            // initialAllInfo true then rebuilds the profile from the gauge range and returns a new
            // object built with the global pressure sensor accuracy.
            CalRecord.AsFoundData = new Process_RTD_Switches_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, new AccuracyGradesSetting());
            CalRecord.AsFoundData = InitializeData(CalRecord.AsFoundData, true);

            // AsLeft data is built the same way, on the same rebuilt profile.
            CalRecord.AsLeftData = new Process_RTD_Switches_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, new AccuracyGradesSetting());
            CalRecord.AsLeftData = InitializeData(CalRecord.AsLeftData, true);

            // Both data sets are marked as combined AsFound and AsLeft data.
            CalRecord.AsFoundData.DataType = CalRecord.AsLeftData.DataType = TestDataType.AsFoundAndAsLeft;//批量设置AsFoundData和AsLeftData的信号类型
            (CalRecord.AsFoundData as Process_RTD_Switches_TestData).IsAllValueCalculatedValid = (CalRecord.AsFoundData as Process_RTD_Switches_TestData).IsAllValueCalculatedValid = false;//批出量程检查的离散性都为False


            // The record keeps only AsFound data, so FormLoad later sets IsAsLeftDataHasValue to
            // false for new records.
            CalRecord.AsLeftData = null;
            
            // For a seeded record, the record's TestData, when present, is given the configuration
            // profile so both refer to the same profile object.
            if (IsExistLast)
            {
                if (CalRecord.TestData != null)
                    CalRecord.TestData.Profile = CalRecord.TestConfiguration.Profile;
            }
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PRO_NEWRTDSWITCHESCALRECORD");
            #endregion
        }
            /// <summary>
        /// 初始化校准记录信息
        /// </summary>
        /// <param name="calibrationInfo">校准记录信息</param>
        /// <param name="uutTConfiguration">待检台体配置信息</param>
        /// <param name="uutBaseInfo">待测台体信息</param>
        /// <returns>初始化后的校准记录信息</returns>
        private CalibrationInfo InitializeCalibrationInfo(CalibrationInfo calibrationInfo, UUTConfiguration uutTConfiguration, UUTBaseInfo uutBaseInfo)
        {
            // Fills calibration info for a new record: industry norms, record number, interval and
            // due date, environment, certificate wording, verifier and default lab. A null
            // argument gets a fresh object.
            CalibrationInfo  x = calibrationInfo;
            if (x == null)
            {
                x = new CalibrationInfo();
            }
            //行业规范
            x.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
            if (uutTConfiguration.IndustryNorms != null)
            {
                // Each configured norm is wrapped in a serializable copy, in the order the
                // configuration's collection enumerates them.
                for (int i = 0; i < uutTConfiguration.IndustryNorms.Count; i++)
                {
                    SerializableIndustryNorm normJJG = new SerializableIndustryNorm(uutTConfiguration.IndustryNorms.ToList()[i]);
                    x.IndustryNormList.Add(normJJG);
                }
            }
            // The first norm becomes the record's default code and name; with no norms both keep
            // their current values.
            if (x.IndustryNormList != null && x.IndustryNormList.Count > 0)
            {
                x.IndustryNormCode = x.IndustryNormList[0].Code;
                x.IndustryNormName = x.IndustryNormList[0].Name;
            }
            //证书编号
            SetRecordNo(x, uutBaseInfo);
            x.CertificateNo = "";
            //检定周期
            InitializeCalibrationInterval(x,uutBaseInfo);
            //校准|检定日期
            x.CalibrationDate = DateTime.Now;
            //检定周期类型及有效期
            x.CalIntervalTypes = CalibrationIntervalDateType.GetData();
            // CalIntervalValue must hold a value after InitializeCalibrationInterval, because
            // reading Value of an empty nullable throws. The due date is the calibration date
            // advanced by that interval in the selected date type.
            x.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(x.CalibrationDate, x.CalIntervalValue.Value, x.CalIntervalDateTypeObject);
            // Verification date starts empty; the received date is copied from the gauge info.
            x.VerificationDate = null;
            x.ReceivedDate = uutBaseInfo.ReceivedDate;
            // Fills environment values into x in place.
            GlobalDAO.GetEnvironmentInfo(x);
            //附加说明
            x.WordsOfCertificate = GlobalParam.Instance.PressureSensor.WordsOfCertificate;
            x.Verifier = GlobalParam.Instance.LoginUser.FullName;
            // Audit and upload state are cleared so a record seeded from an earlier one starts
            // unaudited and not uploaded.
            x.Auditor = null;
            x.AuditStatus = null;
            x.UploadStatus = null;
            x.UploadDate = null;
            // Default laboratory of the logged-in user, looked up by that user's ID.
            x.LabInfo = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);
            x.BusinessType = BusinessType.Calibration;
            return x;
        }

        /// <summary>
        /// 初始化试验程序配置信息
        /// </summary>
        /// <param name="testProgramConfiguration">试验程序配置信息</param>
        /// <param name="calibrationRecord">校准记录</param>
        /// <param name="uutConfiguration">待测台体配置信息</param>
        /// <param name="uutBaseInfo">待测台体信息</param>
        /// <param name="profile">试验数据配置文件</param>
        /// <returns>初始化后的试验程序配置信息</returns>
        private TestProgramConfiguration InitializeTestProgramConfiguration(TestProgramConfiguration testProgramConfiguration, CalibrationRecord calibrationRecord, UUTConfiguration uutConfiguration, UUTBaseInfo uutBaseInfo, CalibrationProfileBase profile)
        {
            // Links the configuration to this record, the UUT configuration and the gauge info. A
            // non-null profile is used; otherwise an empty base profile is used.
            TestProgramConfiguration x = testProgramConfiguration;
            if (x == null)
            {
                x = new TestProgramConfiguration();
            }

            x.Profile = new CalibrationProfileBase();
            if (profile != null)
            {
                x.Profile = profile;
            }

            // Each collection holds exactly one item: this record, and this gauge info.
            x.CalibrationRecords = new ObservableCollection<CalibrationRecord>() { calibrationRecord };
            x.Configuration = uutConfiguration;
            // UUTType is replaced only when the configuration has a current type.
            if (uutConfiguration.CurrentUUTType != null)
            {
                x.UUTType = uutConfiguration.CurrentUUTType;
            }
            // Marks the configuration as opened from the data center.
            x.CallEntry = TestProgramConfiguration.TestProgramCallEntry.DataCenter;
            x.UUTObjects = new ObservableCollection<UUTInfo.UUTBaseInfo>(){ uutBaseInfo};
            return x;
        }

        /// <summary>
        /// 初始化待检台体信息
        /// </summary>
        /// <param name="uutBaseInfo">台体信息</param>
        /// <param name="uutConfiguration">待检台体配置信息</param>
        /// <returns>初始化后的台体信息</returns>
        private UUTBaseInfo InitializeUUTBaseInfo(UUTBaseInfo uutBaseInfo, UUTConfiguration uutConfiguration, bool IsExistLast)
        {
            // Returns gauge info for a new record. Without a previous record it builds a blank RTD
            // switch gauge info with defaults; with one it keeps the reused info. Both paths then
            // refresh SubUUTType and set the service condition.
            UUTBaseInfo x = uutBaseInfo;
            if (x == null)
            {
                x = new UUTBaseInfo();
            }

            if (!IsExistLast)
            {
                // Replaces any passed-in info, so the null check above matters only when a
                // previous record exists.
                x = new UUTInfo.Process.RTDSwitchesGaugeInfo();

                UUTInfo.Process.RTDSwitchesGaugeInfo pg = x as UUTInfo.Process.RTDSwitchesGaugeInfo;
                x.UUTType = uutConfiguration.CurrentUUTType;
           
                x.SubUUTType = UUTTypeHelper.GetUUTSubType(10060010);
                // Name and factory number start empty; ValidBaseInfo later rejects an empty name.
                x.UUTName = string.Empty;
                x.FactoryNo = string.Empty;

                //台体信息
                UUTInfo.Process.RTDSwitchesGaugeInfo pGauge = x as UUTInfo.Process.RTDSwitchesGaugeInfo;
                if (ServiceConditionList != null && ServiceConditionList.Count > 0)
                {
                    // Picks the list item whose ID equals the global default; FirstOrDefault gives
                    // null when none matches.
                    pGauge.ServiceCondition = ServiceConditionList.Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault();
                }
                if (WorkMediumList != null && WorkMediumList.Count > 0)
                {
                    // First entry of the default work medium list.
                    pGauge.WorkMeidum = WorkMediumList[0];
                }
            }
            // A missing subtype gets a fixed fallback lookup; an existing one is looked up again
            // by ID to get the current object.
            if (x.SubUUTType == null)
                x.SubUUTType = UUTTypeHelper.GetUUTSubType(30002010);
            else
                x.SubUUTType = UUTTypeHelper.GetUUTSubType(x.SubUUTType.UUTTypeID);

            UUTInfo.Process.RTDSwitchesGaugeInfo pi = x as UUTInfo.Process.RTDSwitchesGaugeInfo;
            // Every path ends with the global default service condition, which replaces the list
            // item chosen above and any condition on the reused info.
            pi.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
            return x;
        }



        #region 编辑记录
        public override void CreateByCalibrationRecord(CalibrationRecord record)
        {
            // Edit path: takes an existing record, fills in missing configuration and defaults,
            // and rebuilds the command helpers. Existing test data is kept and only linked to the
            // record's gauge info.
            IsNew = false;
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PRO_EDITRTDSWITCHESCALRECORD");
            CalRecord = record;
            #region 初始化TestConfiguration 防止是日常送来数据而无校准信息
            // A record without test configuration gets one built from its UUT configuration with
            // an empty base profile, so later code can read and set
            // CalRecord.TestConfiguration.Profile.
            if (CalRecord.TestConfiguration == null)
            {
                CalRecord.TestConfiguration = new TestProgramConfiguration();
                CalRecord.TestConfiguration.CalibrationRecords = new ObservableCollection<CalibrationRecord>() { CalRecord };
                CalRecord.TestConfiguration.Configuration = CalRecord.UUTConfiguration;
                CalRecord.TestConfiguration.UUTType = CalRecord.UUTConfiguration.CurrentUUTType;
                CalRecord.TestConfiguration.Profile = new CalibrationProfileBase();
            }
            #endregion
            #region
            //业务类型
            if (CalRecord.CalibrationInfo.BusinessType == BusinessType.Unknow)
                CalRecord.CalibrationInfo.BusinessType = BusinessType.Verification;
            //行业规范
            if (CalRecord.CalibrationInfo.IndustryNormList != null && CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                // First norm becomes the default code and name, as for new records.
                CalRecord.CalibrationInfo.IndustryNormCode = CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                CalRecord.CalibrationInfo.IndustryNormName = CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }
            //工况条件
            UUTInfo.Process.RTDSwitchesGaugeInfo info = CalRecord.UUTInfo as UUTInfo.Process.RTDSwitchesGaugeInfo;
            // Replaces the stored service condition with the list instance that has the same ID,
            // so the view's selector finds it in ServiceConditionList.
            for (int i = 0; i < ServiceConditionList.Count; i++)
            {
                if (info.ServiceCondition.ID == ServiceConditionList[i].ID)
                {
                    info.ServiceCondition = ServiceConditionList[i];
                    break;
                }
            }
            // If the condition is still Unknown after matching, it falls back to the global
            // default. An empty work medium gets the first list entry.
            if (info.ServiceCondition == ServiceConditionType.Unknown && ServiceConditionList != null)
                info.ServiceCondition = ServiceConditionList.Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault();
            if (string.IsNullOrEmpty(info.WorkMeidum))
                info.WorkMeidum = WorkMediumList[0];
            #endregion

            #region 是否重算
            // Each existing data set is bound to the record's gauge info, and IsCalculation is set
            // whenever either data set exists.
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
            #endregion
            #region 设置AsFound,AsLeft，以及绑定相应数据

            // Rebuilt with this record, since each helper takes CalRecord at construction.
            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, CalRecord, View, null);
            ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, CalRecord, View);
            ManageTestDataCommand = new ManageTestDataCommandTM(this);

            #endregion
        }
        #endregion

        /// <summary>
        /// 初始化界面的数据绑定
        /// </summary>
        public override void FormLoad()
        {
            #region 初始化不在DataProgramViewModelBase类中初始化的下拉选项框
            // Needs CalRecord from InitializeCalibrationRecord or CreateByCalibrationRecord. The
            // cast gives null unless the gauge info is a PressureSensorInfo, and in that case the
            // selection matching below is skipped.
            PressureSensorInfo pressure = CalRecord.UUTInfo as PressureSensorInfo;
            if (CalRecord.AsFoundData != null)
            {
                // Each existing data set gets the global pressure sensor accuracy and its
                // has-value flag set; a null data set clears its flag.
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
            #endregion
            // Each stored selection is swapped for the list instance with the same ID, FSPercent,
            // TypeID or Name so bound selectors show it. An accuracy with no match in AccuracyList
            // becomes null. The output signal name must exist in OutputSignalUnitList, since Name
            // is read from the FirstOrDefault result.
            if (pressure != null)
            {
                //工况条件选择
                pressure.ServiceCondition = ServiceConditionList.Where(t => t.ID == pressure.ServiceCondition.ID).FirstOrDefault();
                //精度等级选择
                pressure.Accuracy = AccuracyList.Where(t => t.FSPercent == pressure.Accuracy.FSPercent).FirstOrDefault();
                //压力传感器类型
                pressure.SensorType = PressureSensorTypeList.Where(t => t.TypeID == pressure.SensorType.TypeID).FirstOrDefault();
                //供电方式
                if (string.IsNullOrEmpty(pressure.PowerSupplyUnit))
                    pressure.PowerSupplyUnit = PowerSupplyUnitList.FirstOrDefault().Name;
                //输出类型
                pressure.OutputSignalUnit = OutputSignalUnitList.Where(t => t.Name == pressure.OutputSignalUnit).FirstOrDefault().Name;
                //量程范围以及分辨力通过事件赋值

            }
            // Base FormLoad runs after the selections are matched, and test items are then rebuilt
            // from the record's service condition.
            base.FormLoad();
            //初始化试验数据
            InitialTestItem(CalRecord.AsFoundData);
            InitialTestItem(CalRecord.AsLeftData);

            //根据循环次数设置各次测试数据的显示
            if (CalRecord.TestData.Profile.Cycles==3)
            {
                 // Cycles of 3 shows all three cycles, 2 shows the first two, and any other value
                 // shows only the first. CalRecord.TestData must be set here.
                 IsShowCycle1Data = IsShowCycle2Data  = IsShowCycle3Data = true;
            }
            else if (CalRecord.TestData.Profile.Cycles==2)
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
        /// 计算，重写基类中的计算方法，增加初始化降级按钮
        /// </summary>
        /// <param name="isShowMessage">是否显示提示信息true是，false否</param>
        /// <returns>false=计算不通过，记录校准失败；true=计算通过记录校准通过</returns>
        public override bool Calculate(bool isShowMessage)
        {
            //调用基类方法
            bool b = base.Calculate(isShowMessage);
            //根据计算结果初始化降级按钮
            if (b)
            {
                // After a passing base calculation, the degrade button follows the data's own pass
                // check, using AsLeft data when present and AsFound otherwise. For example, the
                // base passes but GetIsDataCalcPass is false, so the button shows. The return
                // value is the base result alone.
                Process_RTD_Switches_TestData x;
                if (CalRecord.AsLeftData != null)
                {
                    x = CalRecord.AsLeftData as Process_RTD_Switches_TestData;
                }
                else
                {
                    x = CalRecord.AsFoundData as Process_RTD_Switches_TestData;
                }
                
                IsShowDegrade = !x.GetIsDataCalcPass();
            }
            return b;
        }

        /// <summary>
        /// 降级
        /// </summary>
        public override void Degrade()
        {
            // Keeps the grade before degrading so CancelDegradeNotSave can restore it.
            UUTInfo.PressureSensorInfo si = CalRecord.UUTInfo as UUTInfo.PressureSensorInfo;
            //降级前精度等级
            si.OriginalAccuracy = si.Accuracy;
            //选择下一个降级的精度
            for (int i = 0; i < AccuracyList.Count - 1; i++)
            {
                // Steps to the next entry only when the current grade is the item at i. Each step
                // moves to i+1, so the next iteration meets the new grade and may step again.
                // Example with grades 0.1, 0.2, 0.5 and current 0.1: i=0 moves to 0.2 and
                // recalculates; if that fails, i=1 moves to 0.5 and recalculates.
                if (si.Accuracy == AccuracyList[i])
                {
                    si.Accuracy = AccuracyList[i + 1];
                }
                // Recalculates on every iteration, including ones where no step was taken;
                // Calculate updates IsShowDegrade.
                Calculate(false);
                if (!IsShowDegrade)
                {
                    // A passing grade is offered to the user. Declining restores the original
                    // grade and recalculates; accepting hides the degrade button and leaves the
                    // cancel button shown.
                    IsShowCancelDegrade = true;

                    if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADESUCCESS"), si.Accuracy)) != MessageBoxResult.Yes)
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
            // Reached when no grade tried in the loop passes; the original grade is then restored
            // and recalculated.
            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADEFAILED"));
            CancelDegradeNotSave();
        }
        /// <summary>
        /// 撤销降级,并保存数据
        /// </summary>
        public override void CancelDegrade()
        {
            // Restores the grade and recalculates before base.CancelDegrade runs.
            CancelDegradeNotSave();
            base.CancelDegrade();
        }

        /// <summary>
        /// 撤销降级
        /// </summary>
        private void CancelDegradeNotSave()
        {
            // Restores the grade kept by Degrade and clears it, so OriginalAccuracy must have been
            // set by Degrade.
            PressureSensorInfo pi = CalRecord.UUTInfo as PressureSensorInfo;
            pi.Accuracy = pi.OriginalAccuracy;
            pi.OriginalAccuracy = null;
            IsShowCancelDegrade = false;
            Calculate(false);
        }

        /// <summary>
        /// 新建校准记录
        /// </summary>
        public override void NewCalibration()
        {
            // Adds nothing to the base behavior.
            base.NewCalibration();
        }

        /// <summary>
        /// 新建试验数据配置文件
        /// </summary>
        public override void NewCalibrationProfile()
        {
            // Returns without change when the record has no test data or no gauge info.
            if (CalRecord.TestData == null)
                return;
            //获取当前的试验数据配置文件
            CalibrationProfileBase profile = CalRecord.TestData.Profile.Clone() as RTDSwitchesCalibrationProfile;
            if (CalRecord.UUTInfo == null)
                return;
            // The UUT given to the profile helper takes its input range and unit from the gauge's
            // DownValue, UpValue and selected unit, so the helper works on the current range.
            UUT uuut = CalRecord.UUTInfo.ConvertToUUT();
            uuut.InputSignalLRV = (CalRecord.UUTInfo as RTDSwitchesGaugeInfo).DownValue;
            uuut.InputSignalURV = (CalRecord.UUTInfo as RTDSwitchesGaugeInfo).UpValue;
            uuut.InputSignalUnit = (CalRecord.UUTInfo as RTDSwitchesGaugeInfo).UnitSelected.Display;
            // b is false when the record already has a Pass or UnPass result. It stays true
            // otherwise, including when there is no calibration info.
            bool b = true;
            if (CalRecord.CalibrationInfo != null)
            {
                if (CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.Pass || CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.UnPass)
                    b = false;
            }
            // The helper gets the UUT, a clone of the current profile and b. If it does not report
            // IsOK, the record keeps its current profile.
            UUTCalProfileHelper helper = new UUTCalProfileHelper(uuut, profile, true, b, MyViewWindow, "");
            if (!helper.IsOK)
            {
                return;
            }
            else
            {
                profile = helper.Profile;
                CalRecord.CalibrationInfo.IsCalculation = false;//新建试验数据文件时，判断是否为已经检定的台体，提示用户是否重新计算
                // The edited profile goes to each existing data set, and each is reinitialized
                // through InitilizeProfile, which also updates the cycle visibility flags.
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

        }

        /// <summary>
        /// 初始化精度等级列表
        /// </summary>
        private void InitializeAccuracyList()
        {
            // Builds one verification-level grade per value in the global accuracy list, keeping
            // its order. For example, values 0.1, 0.2 and 0.5 give three grades in that order,
            // which Degrade walks.
            AccuracyList = new ObservableCollection<PressureAccuracy>();
            double[] accuracyList = GlobalParam.Instance.PressureSensor.Accuracy.AccuracyList.ToArray();
            for (int i = 0; i < accuracyList.Length; i++)
            {
                PressureAccuracy accuracy = new PressureAccuracy();
                accuracy.FSPercent = accuracyList[i];
                accuracy.Type = AccuracyType.VerificationLevel;
                AccuracyList.Add(accuracy);
            }
        }
        /// <summary>
        /// 初始化试验数据
        /// </summary>
        /// <param name="data">试验数据</param>
        public override TestDataBase InitializeData(Cal2.DomainModel.Calibration.TestData.TestDataBase data, bool initialAllInfo)
        {
            // With initialAllInfo true, the profile and the data object are rebuilt from the gauge
            // info. With false, only data type, digits, accuracy and result are refreshed on the
            // same object. Null data is returned as is, after any profile rebuild.
            UUTInfo.Process.RTDSwitchesGaugeInfo pInfo = CalRecord.UUTInfo as UUTInfo.Process.RTDSwitchesGaugeInfo;
            // A full rebuild rebuilds the configuration profile before any test data is created, so
            // the new data below is bound to the current range and unit of the gauge info.
            if (initialAllInfo)
                CalRecord.TestConfiguration.Profile = InitializeProfile(pInfo);
            if (data != null)
            {
                // The data type is saved first so a rebuilt object stays AsFound or AsLeft.
                TestDataType dataType = data.DataType;
                if (initialAllInfo)
                {
                    data = new Process_RTD_Switches_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, GlobalParam.Instance.PressureSensor.Accuracy);
                }
                data.DataType = dataType;
                // Reference readings carry one more decimal digit than UUT readings; for example,
                // if the resolution gives 2 digits, references use 3.
                data.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(pInfo.Resolution);
                data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;
                data.AccuracyGrades = GlobalParam.Instance.PressureSensor.Accuracy;
                // Every reinitialization resets the result to in-calibration, so an earlier pass
                // or fail no longer stands.
                data.TestResult = CalibrationRecordTestItemStatus.InCalibration;
                if (initialAllInfo)
                {
                    // Only a full rebuild reapplies the profile and the test items.
                    InitilizeProfile(data);
                    InitialTestItem(data);
                }
            }
            return data;
        }

        /// <summary>
        /// 创建新的测试数据
        /// </summary>
        /// <param name="dataType">数据类型</param>
        /// <returns>测试试验数据</returns>
        public override TestDataBase NewTestData(Cal2.DomainModel.Calibration.TestData.TestDataType dataType)
        {
            // Always rebuilds the profile from the gauge info and creates fresh data with it, then
            // applies the profile and test items as a full InitializeData does.
            UUTInfo.Process.RTDSwitchesGaugeInfo pInfo = CalRecord.UUTInfo as UUTInfo.Process.RTDSwitchesGaugeInfo;
            CalRecord.TestConfiguration.Profile = InitializeProfile(pInfo);
            TestDataBase x = new Process_RTD_Switches_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, GlobalParam.Instance.PressureSensor.Accuracy);
            x.DataType = dataType;
            // Reference digits are one more than whatever UUTDecimalDigits holds after
            // construction.
            x.ReferenceDecimalDigits = x.UUTDecimalDigits + 1;
            x.TestResult = Cal2.MetrologyBase.CalibrationRecordTestItemStatus.InCalibration;
            x.Profile = CalRecord.TestConfiguration.Profile;
            InitilizeProfile(x);
            InitialTestItem(x);
            return x;
        }

        /// <summary>
        /// 初始化试验测试项目
        /// </summary>
        private void InitialTestItem(TestDataBase testdata)
        {
            // Null data is ignored, so callers can pass AsLeftData even when it is absent.
            if (testdata == null) return;
            UUTInfo.Process.RTDSwitchesGaugeInfo dialInfo = CalRecord.UUTInfo as UUTInfo.Process.RTDSwitchesGaugeInfo;
            ObservableCollection<CalibrationItem> calItems = new ObservableCollection<CalibrationItem>();
            // With no item configuration, an empty one is stored and no items are passed.
            // Otherwise only items whose service condition equals the gauge's are used, so a
            // service condition change changes the item set.
            if (CalRecord.CalibrationInfo.CalibrationItemConfig == null)
            {
                CalRecord.CalibrationInfo.CalibrationItemConfig = new ObservableCollection<CalibrationItem>(calItems);
            }
            else
            {
                calItems = new ObservableCollection<CalibrationItem>(CalRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.ServiceCondition == dialInfo.ServiceCondition));
            }
            Process_RTD_Switches_TestData test = testdata as Process_RTD_Switches_TestData;
            // Data of any other type gets no items.
            if (test != null)
                test.InitialCalibrationItems(calItems);
        }

        /// <summary>
        /// 初始化试验数据配置文件
        /// </summary>
        /// <param name="pInfo">台体信息</param>
        /// <returns></returns>
        private RTDSwitchesCalibrationProfile InitializeProfile(UUTInfo.Process.RTDSwitchesGaugeInfo pInfo)
        {
            // Reuses the RTD switches profile of the record's TestData when there is one and
            // updates it in place, so data already holding that profile sees the changes;
            // otherwise a new profile is started.
            RTDSwitchesCalibrationProfile x = new RTDSwitchesCalibrationProfile();
            if (CalRecord.TestData != null && CalRecord.TestData.Profile != null)
            {
                if (CalRecord.TestData.Profile is RTDSwitchesCalibrationProfile)  //判断原有的Profile是不是RTDSwitchesCalibrationProfile
                {
                    x = CalRecord.TestData.Profile as RTDSwitchesCalibrationProfile;  //原有的RTDSwitchesCalibrationProfile存在把原来的赋值给后面的 
                }
            }
            // The range comes from the gauge's lower and upper values and the display text of its
            // selected unit, for example 0 to 100 in that unit.
            x.Range = new PressureRange(pInfo.DownValue, pInfo.UpValue, pInfo.UnitSelected.Display);
            // Every rebuilt profile starts with one cycle and one set point, so only cycle 1 is
            // shown unless Cycles is changed later.
            x.Cycles = 1;
            x.SetPointNumber = 1;//设置点数
            x.DivisionMethod = Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.Symmetric;  //设置方法为对称
            // Set points are divided symmetrically over the range using the UUT configuration,
            // which needs Range assigned first.
            x.Points = x.AutoDivideSetPoints(CalRecord.UUTConfiguration);//设置对称设定点
            return x;
        }

        /// <summary>
        /// 初始化试验数据配置文件——必须重载
        /// </summary>
        /// <param name="data">试验数据</param>
        protected override void InitilizeProfile(TestDataBase data)
        {
            // Lets the test data initialize its own profile, then makes that profile the
            // configuration profile. Expects Process_RTD_Switches_TestData, since t.Profile is
            // read after the cast.
            if (data == null) return;
            var t = data as Process_RTD_Switches_TestData;
            if (t != null)
            {
                t.InitilizeProfile(true);
            }

            CalRecord.TestConfiguration.Profile = t.Profile;
            // Same cycle mapping as FormLoad, read from the configuration profile: 3 shows all, 2
            // shows the first two, and anything else shows only the first.
            if (CalRecord.TestConfiguration.Profile.Cycles==3)
            {
                IsShowCycle1Data = IsShowCycle2Data = IsShowCycle3Data = true;
            }
            else if (CalRecord.TestConfiguration.Profile.Cycles==2)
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
        /// 从新初始化数据
        /// </summary>
        /// <param name="initialAllInfo">true初始化全部数据，false从新设置试验数据信息</param>
        private void RedoInitializeTestData(bool initialAllInfo)
        {
            // Only existing data sets are reinitialized. False refreshes them in place; true
            // rebuilds the profile and replaces them.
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
        /// 数据有效性验证
        /// </summary>
        /// <param name="errorMessage">验证出错信息变量</param>
        /// <returns>false=验证不通过,true=验证通过</returns>
        public override bool ValidBaseInfo(ref string errorMessage)
        {
            // Starts from the base result and appends one line per failed check to errorMessage,
            // so every problem is reported together.
            bool x = true;
            x = base.ValidBaseInfo(ref errorMessage);
            UUTInfo.Process.RTDSwitchesGaugeInfo pInfo = CalRecord.UUTInfo as UUTInfo.Process.RTDSwitchesGaugeInfo;
            if (string.IsNullOrEmpty(pInfo.UUTName))
            {
                x = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_UUTNAME") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            if (pInfo.ServiceCondition == ServiceConditionType.Unknown)
            {
                x = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_USECONDITION") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            // Fails on NaN bounds, or when either bound is positive and the lower bound is not
            // below the upper one. For example, 10 to 5 fails, 0 to 100 passes, and 0 to 0 passes
            // because neither bound is positive.
            if (double.IsNaN(pInfo.DownValue) || double.IsNaN(pInfo.UpValue) || ((pInfo.DownValue > 0 || pInfo.UpValue > 0) && pInfo.DownValue >= pInfo.UpValue))
            {
                x = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALSWITCHES_PRESSUREGAUGE_PRESSURERANGE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            // Resolution must be a positive number.
            if (double.IsNaN(pInfo.Resolution) || pInfo.Resolution <= 0)
            {
                x = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_RESOLUTION") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }

            return x;
        }

        /// <summary>
        ///初始化压力数据顺序
        /// </summary>
        /// <param name="testData">试验数据</param>
        public override void InitialBindingPressureData(TestDataBase testData)
        {
        }
        /// <summary>
        /// 传感器类型选择改变事件
        /// </summary>
        private void PressureSensorTypeSelectionChanged()
        {
            // A sensor type change only rebuilds the test items, keeping data and profile.
            InitialTestItem(CalRecord.AsFoundData);
            InitialTestItem(CalRecord.AsLeftData);
        }
        /// <summary>
        /// 分辨力选择改变命令
        /// </summary>
        private void ResolutionSelectionChanged()
        {
            // A resolution change refreshes decimal digits and accuracy on existing data without
            // rebuilding it.
            if (CalRecord.UUTInfo == null)
                return;
            RedoInitializeTestData(false);
        }
        /// <summary>
        /// 使用条件改变，重新初始化试验项目
        /// </summary>
        private void ServiceConditionSelectionChanged()
        {
            // The service condition filters the item configuration, so only the test items are
            // rebuilt.
            InitialTestItem(CalRecord.AsFoundData);
            InitialTestItem(CalRecord.AsLeftData);
        }
        /// <summary>
        /// 量程文本框值改变命令
        /// </summary>
        private void RangeTextChanged()
        {
            // Only new records rebuild profile and data on range edits; records opened for editing
            // keep their measured data.
            if (IsNew)
            {
                //新增记录的量程改变时候重新生成校准数据
                RedoInitializeTestData(true);
            }
        }
        /// <summary>
        /// 量程单位改变事件
        /// </summary>
        private void RangeUnitSelectionChanged()
        {
            // Expects PressureSensorInfo gauge info. The range unit follows the unit of the lower
            // value, then existing data is refreshed in place.
            PressureSensorInfo sensor = CalRecord.UUTInfo as PressureSensorInfo;
            //取出量程单位
            sensor.Range.Unit = Cal2.MetrologyBase.Unit.GetUnit(sensor.Range.Down.SUnit);

            RedoInitializeTestData(false);
        }

        /// <summary>
        /// 精度等级改变事件
        /// </summary>
        private void AccuracySelectionChanged()
        {
            // Refreshes accuracy grades and digits on existing data without rebuilding it.
            RedoInitializeTestData(false);
        }




        /// <summary>
        /// Bound to the temperature unit selector; filled in the constructor.
        /// </summary>
        public List<Selbera.Domain.Unit> TemperatureUnitList
        {
            get
            {
                return _TemperatureUnitList;
            }
            set
            {
                this.SetPropertyValue(ref _TemperatureUnitList, value, "TemperatureUnitList");
            }
        }

        /// <summary>
        /// Bound to the RTD signal type selector; filled in the constructor.
        /// </summary>
        public List<RTDSignalType> RTDSensorTypeList
        {
            get
            {
                return _RTDSensorTypeList;
            }
            set
            {
                this.SetPropertyValue(ref _RTDSensorTypeList, value, "RTDSensorTypeList");
            }
        }
    }
}
