/*
 * 流程仪表数据程序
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
using Cal2.Util;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Services;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.Modules.DataProgramBase.DataStruct;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.ComponentModel.Composition;
using Cal2.Wpf.Modules.Process31XDataProgram.Views;
using Cal2.MetrologyBase;
using System.Collections.ObjectModel;
using Microsoft.Research.DynamicDataDisplay.Charts;

using System.Diagnostics;
using Cal2Chart.Helper;
using Selbera.Domain;

namespace Cal2.Wpf.Modules.Process31XDataProgram.ViewModels
{
    using UUT = Cal2.DomainModel.UUT;
    /// <summary>
    /// View model for a thermocouple transmitter calibration record. It either builds a new record,
    /// using the last stored record of the same UUT type and configuration when one exists, or
    /// opens an existing one for editing. It then keeps the as-found and as-left test data, the
    /// calibration profile, the degrade workflow and the error chart in step with the UUT
    /// information. NonShared creation gives every importer its own instance, so the lists and
    /// flags below are never shared between open records.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2DataProgram_TCTransmittersVM")]
    public class TCTransmittersDataProgramViewModel : DataProgramViewModelBase
    {
        #region 成员定义
        /// <summary>
        /// Set only in the constructor and read-only afterwards. The same string is passed to every
        /// Manage*CommandTM object built for this record.
        /// </summary>
        private string _View;
        /// <summary>
        /// 获取或设置 流程仪表检定记录类型
        /// </summary>
        public override string View
        {
            get
            {
                return _View;
            }
        }
        /// <summary>
        /// 标题栏信息
        /// </summary>
        private string _Title;
        /// <summary>
        /// 获取或设置 标题栏信息
        /// </summary>
        public string Title
        {
            get
            {
                return _Title;
            }
            set
            {
                // The property name is passed to SetPropertyValue as a literal string, so renaming
                // a property means changing its string too; the same pattern holds for every
                // setter in this class.
                SetPropertyValue("Title", ref _Title, value);
            }
        }
        /// <summary>
        /// 被检表基础信息管理
        /// </summary>
        private ManageUUTInfoCommandTM _ManageUUTInfoCommand;
        /// <summary>
        /// 获取或设置 被检表基础信息管理
        /// </summary>
        public ManageUUTInfoCommandTM ManageUUTInfoCommand
        {
            get
            {
                return _ManageUUTInfoCommand;
            }
            set
            {
                // Replaced whenever InitializeCalibrationRecord or CreateByCalibrationRecord
                // assigns CalRecord, so that the command always refers to the current record.
                SetPropertyValue("ManageUUTInfoCommand", ref _ManageUUTInfoCommand, value);
            }
        }
        /// <summary>
        /// 标准装置信息
        /// </summary>
        private ManageStandardCommandTM _ManageStandardCommand;
        /// <summary>
        /// 获取或设置 标准装置信息
        /// </summary>
        public ManageStandardCommandTM ManageStandardCommand
        {
            get
            {
                return _ManageStandardCommand;
            }
            set
            {
                SetPropertyValue("ManageStandardCommand", ref _ManageStandardCommand, value);
            }
        }
        /// <summary>
        /// 实验室信息
        /// </summary>
        private ManageLabInfoCommandTM _ManageLabInfoCommand;
        /// <summary>
        /// 获取或设置 实验室信息
        /// </summary>
        public ManageLabInfoCommandTM ManageLabInfoCommand
        {
            get
            {
                return _ManageLabInfoCommand;
            }
            set
            {
                SetPropertyValue("ManageLabInfoCommand", ref _ManageLabInfoCommand, value);
            }
        }
        /// <summary>
        /// 检定数据信息
        /// </summary>
        private ManageTestDataCommandTM _ManageTestDataCommand;
        /// <summary>
        /// 获取或设置 检定数据信息
        /// </summary>
        public ManageTestDataCommandTM ManageTestDataCommand
        {
            get
            {
                return _ManageTestDataCommand;
            }
            set
            {
                SetPropertyValue("ManageTestDataCommand", ref _ManageTestDataCommand, value);
            }
        }
        /// <summary>
        /// Filled once in the constructor from PressureUnit.GetPressureUnitValues() and not changed
        /// afterwards in this class.
        /// </summary>
        private string[] _UUTRangeUnit;
        /// <summary>
        /// 获取或设置 压力量程单位
        /// </summary>
        public string[] UUTRangeUnit
        {
            get { return _UUTRangeUnit; }
            set { SetPropertyValue("UUTRangeUnit", ref _UUTRangeUnit, value); }
        }

        /// <summary>
        /// Several methods use this list to swap a record's ServiceCondition for the list's own
        /// object with the same ID. These are InitializeUUTBaseInfo, CreateByCalibrationRecord and
        /// FormLoad.
        /// </summary>
        private List<ServiceConditionType> _ServiceConditionList;
        /// <summary>
        /// 获取或设置 使用状态列表
        /// </summary>
        public List<ServiceConditionType> ServiceConditionList
        {
            get { return _ServiceConditionList; }
            set { SetPropertyValue("ServiceConditionList", ref _ServiceConditionList, value); }
        }
        /// <summary>
        /// Built by InitializeAccuracyList in the order of the global accuracy values. Degrade
        /// depends on that order, because it steps from an entry to the next one when it lowers the
        /// grade.
        /// </summary>
        private ObservableCollection<PressureAccuracy> _AccuracyList;
        /// <summary>
        /// 获取或设置 准确度等级集合
        /// </summary>
        public ObservableCollection<PressureAccuracy> AccuracyList
        {
            get { return _AccuracyList; }
            set { SetPropertyValue("AccuracyList", ref _AccuracyList, value); }
        }

        /// <summary>
        /// Its first entry is the default work medium when a new UUT info is created, and when an
        /// edited record has an empty medium.
        /// </summary>
        private ObservableCollection<string> _WorkMediumList;
        /// <summary>
        /// 获取或设置 介质列表
        /// </summary>
        public ObservableCollection<string> WorkMediumList
        {
            get { return _WorkMediumList; }
            set { SetPropertyValue("WorkMediumList", ref _WorkMediumList, value); }
        }

        /// <summary>
        /// FormLoad replaces the UUT info's sensor type with the entry of this list that has the
        /// same TypeID.
        /// </summary>
        private List<PressureSensorType> _PressureSensorTypeList;
        /// <summary>
        /// 获取或设置 压力传感器类型集合
        /// </summary>
        public List<PressureSensorType> PressureSensorTypeList
        {
            get { return _PressureSensorTypeList; }
            set { SetPropertyValue("PressureSensorTypeList", ref _PressureSensorTypeList, value); }
        }
        /// <summary>
        /// Fixed resolution choices, powers of ten from 1 down to 0.00001, set in the constructor.
        /// </summary>
        private ObservableCollection<double> _ResolutionList;
        /// <summary>
        /// 获取或设置 分辨力
        /// </summary>
        public ObservableCollection<double> ResolutionList
        {
            get { return _ResolutionList; }
            set { SetPropertyValue("ResolutionList", ref _ResolutionList, value); }
        }

        private List<SensorLinearType> _SensorLinearTypeList;
        /// <summary>
        /// 获取或设置 线性类型
        /// </summary>
        public List<SensorLinearType> SensorLinearTypeList
        {
            get { return _SensorLinearTypeList; }
            set { SetPropertyValue("SensorLinearTypeList", ref _SensorLinearTypeList, value); }
        }

        private List<SensorWorkLine> _SensorWorkLineList;
        /// <summary>
        /// 获取或设置 传感器工作制
        /// </summary>
        public List<SensorWorkLine> SensorWorkLineList
        {
            get { return _SensorWorkLineList; }
            set { SetPropertyValue("SensorWorkLineList", ref _SensorWorkLineList, value); }
        }

        /// <summary>
        /// FormLoad looks up the UUT info's output signal unit in this list by Name. A name with no
        /// match makes that lookup throw, because Name is read from the FirstOrDefault result.
        /// </summary>
        private List<ElectricSignalUnit> _OutputSignalUnitList;
        /// <summary>
        /// 获取或设置  输出信号单位集合
        /// </summary>
        public List<ElectricSignalUnit> OutputSignalUnitList
        {
            get { return _OutputSignalUnitList; }
            set { SetPropertyValue("OutputSignalUnitList", ref _OutputSignalUnitList, value); }
        }

        /// <summary>
        /// The Name of the first entry is the default power supply unit when the UUT info has none.
        /// </summary>
        private List<ElectricSignalUnit> _PowerSupplyUnitList;
        /// <summary>
        /// 获取或设置  电源单位集合
        /// </summary>
        public List<ElectricSignalUnit> PowerSupplyUnitList
        {
            get { return _PowerSupplyUnitList; }
            set { SetPropertyValue("PowerSupplyUnitList", ref _PowerSupplyUnitList, value); }
        }

        private bool _IsLinearSensor;
        /// <summary>
        /// 获取或设置  线性传感器
        /// </summary>
        public bool IsLinearSensor
        {
            get { return _IsLinearSensor; }
            set { SetPropertyValue("IsLinearSensor", ref _IsLinearSensor, value); }
        }
        /// <summary>
        /// The appearance, tightness and insulation texts are read by the view. The first five
        /// return fixed literals, while InsulationResistanceMsgItem is looked up through
        /// LanguageHelper on each read.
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
                // Looked up anew on every get, so it follows the language currently loaded in
                // LanguageHelper.
                return LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INSULATIONRESISTANCEMSGITEM");
            }
        }


        #region 命令
        /// <summary>
        /// 视图激活命令，当视图被显示出来后执行
        /// </summary>
        public IDelegateCommand ActivateCommand { get; private set; }
        /// <summary>
        /// The constructor binds these commands to private handlers that either rebuild the
        /// calibration items or reinitialize the test data when a field of the UUT info changes.
        /// </summary>
        public IDelegateCommand PressureSensorTypeSelectionChangedCommand { get; private set; }
        public IDelegateCommand ResolutionSelectionChangedCommand { get; private set; }
        public IDelegateCommand ServiceConditionSelectionChangedCommand { get; private set; }
        public IDelegateCommand RangeTextChangedCommand { get; private set; }
        public IDelegateCommand RangeUnitSelectionChangedCommand { get; private set; }
        public IDelegateCommand AccuracySelectionChangedCommand { get; private set; }
        public IDelegateCommand SensorLinearTypeSelectionChangedCommand { get; private set; }
        #endregion
        #endregion


        #region 构造、析构函数
        /// <summary>
        /// Sets up the commands and fills every selection list before any record is loaded. Both
        /// InitializeCalibrationRecord and CreateByCalibrationRecord read ServiceConditionList and
        /// WorkMediumList, so those lists must exist first.
        /// </summary>
        public TCTransmittersDataProgramViewModel()
        {
            // _uiVisualizer is an [Import] field. MEF fills imported fields only after
            // construction, so it stays null for the whole constructor and is used only later,
            // when the Manage*CommandTM objects are built.
            this._uiVisualizer = null;
            this._View = "Cal2UI_PressureDataProgram_TCTransmitters_DataProgramView";

            //命令加载
            this.ActivateCommand = new DelegateCommand(this.FormLoad);
            PressureSensorTypeSelectionChangedCommand = new DelegateCommand(PressureSensorTypeSelectionChanged);
            ResolutionSelectionChangedCommand = new DelegateCommand(ResolutionSelectionChanged);
            ServiceConditionSelectionChangedCommand = new DelegateCommand(ServiceConditionSelectionChanged);
            RangeTextChangedCommand = new DelegateCommand(RangeTextChanged);
            RangeUnitSelectionChangedCommand = new DelegateCommand(RangeUnitSelectionChanged);
            AccuracySelectionChangedCommand = new DelegateCommand(AccuracySelectionChanged);

            // Each list is loaded once per instance and is not refreshed when the global settings
            // change later.
            this.UUTRangeUnit = PressureUnit.GetPressureUnitValues();
            ServiceConditionList = ServiceConditionType.GetServiceConditionType();

            WorkMediumList = WorkMediumHelper.GetDefaultData();
            PressureSensorTypeList = PressureSensorType.GetAllSensorTypes();
            // Reads GlobalParam.Instance.PressureSensor.Accuracy, so that global setting must
            // already be loaded when this view model is created.
            InitializeAccuracyList();
            SensorLinearTypeList = SensorLinearType.GetItems();
            SensorWorkLineList = SensorWorkLine.GetItems();
            OutputSignalUnitList = ElectricSignalUnit.GetPressureSensorUnits();
            PowerSupplyUnitList = ElectricSignalUnit.GetProUnits();
            ServiceConditionList = ServiceConditionType.GetServiceConditionType();
            ResolutionList = new ObservableCollection<double> { 1, 0.1, 0.01, 0.001, 0.0001, 0.00001 };
            // Thermocouple signal types and temperature units for the selectors in the view.
            TCSensorTypeList = TCSignalType.GetTCSignals();
            TemperatureUnitList = RTDSignalType.GetTemperatureList();
        }


        #endregion


        #region 私有变量
        /// <summary>
        /// MEF supplies this dialog service and it is handed to the UUT info, lab info and standard
        /// commands. It is null until composition is complete.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer;
        #endregion

        #region 方法
        /// <summary>
        /// 通过公共信息初始化检定记录对象
        /// </summary>
        /// <param name="record"></param>
        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {

            // Local defaults for a new record. They are replaced by parts of the previous record
            // when one is found.
            UUTConfiguration currentUUTConfiguration = record.UUTConfiguration;
            CalibrationInfo currentCalInfo = new CalibrationInfo()
            {
                CalibrationDeviceList = new ObservableCollection<LabDevice>()
            };
            Cal2.DomainModel.TestConfiguration.TestProgram.TestProgramConfiguration currentTestConfiguration = new DomainModel.TestConfiguration.TestProgram.TestProgramConfiguration();
            Cal2.DomainModel.Calibration.UUTInfo.UUTBaseInfo currentUUTInfo = new Cal2.DomainModel.Calibration.UUTInfo.Process.TCTransmittersGaugeInfo();
            Cal2.DomainModel.Calibration.Profiles.CalibrationProfileBase profile = new Cal2.DomainModel.Calibration.Profiles.CalibrationProfileBase();
            bool isExistLast = false;
            DomainModel.Calibration.CalibrationRecord calrecordLast = null;

            try
            {
                // Fetches the most recent stored record for this UUT type and configuration ID. A
                // failure is passed to ExceptionHelper with false and then treated the same as
                // having no previous record.
                calrecordLast = CalibrationDataDAO.GetLastCalibrationDataByUUTTypeID(currentUUTConfiguration.UUTTypeID, currentUUTConfiguration.ID);
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex, false);
            }
            // When a previous record exists, its UUT info, profile and calibration device list
            // become the starting point. The profile's verifier and date are overwritten with the
            // logged-in user and the current time.
            if (calrecordLast != null)
            {
                isExistLast = true;
                currentUUTInfo = calrecordLast.UUTInfo;
                currentUUTInfo.UUTType = UUTTypeHelper.GetUUTType(calrecordLast.UUTInfo.UUTType.UUTTypeID);
                profile = calrecordLast.TestData.Profile;
                profile.Verifier = GlobalParam.Instance.LoginUser.FullName;
                profile.CalibrationDate = DateTime.Now;
                currentCalInfo.CalibrationDeviceList = calrecordLast.CalibrationInfo.CalibrationDeviceList;
            }
            // The order matters: the UUT info is finished first because both the test
            // configuration and the calibration info take it as an argument.
            currentUUTInfo = InitializeUUTBaseInfo(currentUUTInfo, currentUUTConfiguration, isExistLast);
            currentTestConfiguration = InitializeTestProgramConfiguration(currentTestConfiguration, record, currentUUTConfiguration, currentUUTInfo, profile);
            currentCalInfo = InitializeCalibrationInfo(currentCalInfo, currentUUTConfiguration, currentUUTInfo);

            // CalRecord must be assigned before InitializeData runs below, because InitializeData
            // reads CalRecord.UUTInfo, CalRecord.TestConfiguration and CalRecord.TestData.
            CalRecord = record;
            CalRecord.JJGCalibrationMode = true;
            // In each pair of assignments the second one wins. The record ends up with the
            // calibration info, test configuration and UUT info objects built above.
            record.CalibrationInfo = new CalibrationInfo();
            record.CalibrationInfo = currentCalInfo;
            CalRecord.TestConfiguration = new TestProgramConfiguration();
            CalRecord.TestConfiguration = currentTestConfiguration;
            CalRecord.UUTInfo = new UUTBaseInfo();
            CalRecord.UUTInfo = currentUUTInfo;

            // The commands take a reference to CalRecord, so they are created only after the
            // record's parts are in place.
            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(this._uiVisualizer, this.CalRecord, this.View);
            ManageLabInfoCommand = new ManageLabInfoCommandTM(this._uiVisualizer, this.CalRecord, this.View);
            ManageStandardCommand = new ManageStandardCommandTM(this._uiVisualizer, this.CalRecord, this.View);
            ManageTestDataCommand = new ManageTestDataCommandTM(this);

            // Each data set is created and then passed through InitializeData with a full rebuild.
            // That rebuild replaces it with a new object that uses the global accuracy grades,
            // rebuilds the configuration profile from the range, and sets up its calibration
            // items.
            CalRecord.AsFoundData = new Process_TC_Transmitters_TestData(CalRecord.UUTInfo, this.CalRecord.TestConfiguration.Profile, new AccuracyGradesSetting());
            CalRecord.AsFoundData = InitializeData(CalRecord.AsFoundData, true);
            CalRecord.AsLeftData = new Process_TC_Transmitters_TestData(CalRecord.UUTInfo, this.CalRecord.TestConfiguration.Profile, new AccuracyGradesSetting());
            CalRecord.AsLeftData = InitializeData(CalRecord.AsLeftData, true);
            // Both data sets share the AsFoundAndAsLeft type; the data type is kept when
            // InitializeData rebuilds an object.
            CalRecord.AsFoundData.DataType = CalRecord.AsLeftData.DataType = TestDataType.AsFoundAndAsLeft;
            (CalRecord.AsFoundData as Process_TC_Transmitters_TestData).IsAllValueCalculatedValid = (CalRecord.AsFoundData as Process_TC_Transmitters_TestData).IsAllValueCalculatedValid = false;
            // A new record keeps only as-found data. The as-left object is discarded, but the
            // profile that its initialization left in TestConfiguration remains.
            CalRecord.AsLeftData = null;
            // When a previous record was reused, any test data the record exposes is pointed at
            // the configuration's current profile.
            if (isExistLast)
            {
                if (CalRecord.TestData != null)
                    CalRecord.TestData.Profile = CalRecord.TestConfiguration.Profile;
            }

            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PRO_NEWTCTRANSMITTERSCALRECORD");
        }
        /// <summary>
        /// 初始化检定信息
        /// </summary>
        /// <param name="x"></param>
        /// <param name="uutTConfiguration"></param>
        /// <param name="uutBaseInfo"></param>
        /// <returns></returns>
        private CalibrationInfo InitializeCalibrationInfo(CalibrationInfo x, UUTConfiguration uutTConfiguration, UUTBaseInfo uutBaseInfo)
        {
            // Starts from x when it is given; otherwise a fresh CalibrationInfo is filled.
            CalibrationInfo retVal = new CalibrationInfo();
            if (x != null)
            {
                retVal = x;
            }

            // The industry norm list is always rebuilt from the UUT configuration, so any norms
            // carried over in x are dropped.
            retVal.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();

            if (uutTConfiguration.IndustryNorms != null)
            {
                for (int i = 0; i < uutTConfiguration.IndustryNorms.Count; i++)
                {
                    // The norm collection is converted to a list on every pass, and the index
                    // picks the matching element.
                    SerializableIndustryNorm sin = new SerializableIndustryNorm(uutTConfiguration.IndustryNorms.ToList()[i]);
                    retVal.IndustryNormList.Add(sin);
                }
            }
            // The first norm supplies the displayed code and name. With norms A and B, for
            // example, IndustryNormCode and IndustryNormName come from A. With no norms both keep
            // their earlier values.
            if (retVal.IndustryNormList != null && retVal.IndustryNormList.Count > 0)
            {
                retVal.IndustryNormCode = retVal.IndustryNormList[0].Code;
                retVal.IndustryNormName = retVal.IndustryNormList[0].Name;
            }

            // Receives x rather than retVal; when x is not null the two are the same object.
            SetRecordNo(x, uutBaseInfo);

            // A new record starts without a certificate number.
            retVal.CertificateNo = "";
            InitializeCalibrationInterval(retVal, uutBaseInfo);
            retVal.CalibrationDate = System.DateTime.Now;

            //系列检定间隔日期类型初始化
            retVal.CalIntervalTypes = CalibrationIntervalDateType.GetData();
            //计算规则:
            //核验：核验日期+检定间隔日期类型中的日期 
            //检定：检定日期+检定间隔日期类型中的日期 
            //校准：校准日期+检定间隔日期类型中的日期 
            retVal.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(retVal.CalibrationDate, retVal.CalIntervalValue.Value, retVal.CalIntervalDateTypeObject);
            // Verification, audit and upload fields are cleared because this record has not been
            // verified, audited or uploaded yet.
            retVal.VerificationDate = null;//核验日期;
            retVal.ReceivedDate = uutBaseInfo.ReceivedDate;
            // Fills the environment fields of retVal in place.
            GlobalDAO.GetEnvironmentInfo(retVal);
            retVal.WordsOfCertificate = GlobalParam.Instance.PressureSensor.WordsOfCertificate;
            retVal.Verifier = GlobalParam.Instance.LoginUser.FullName;
            retVal.Auditor = null;
            retVal.AuditStatus = null;
            retVal.UploadStatus = null;
            retVal.UploadDate = null;
            // Default laboratory for the logged-in user, looked up by NewUserID.
            retVal.LabInfo = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);//默认实验室
            // New records are Calibration business; CreateByCalibrationRecord instead turns an
            // Unknow business type into Verification.
            retVal.BusinessType = BusinessType.Calibration;

            return retVal;
        }
        /// <summary>
        /// 初始化测试程序基本信息对象
        /// </summary>
        /// <param name="x"></param>
        /// <param name="calibrationRecord"></param>
        /// <param name="uutConfiguration"></param>
        /// <param name="uutBaseInfo"></param>
        /// <returns></returns>
        private TestProgramConfiguration InitializeTestProgramConfiguration(TestProgramConfiguration x, CalibrationRecord calibrationRecord,
             UUTConfiguration uutConfiguration, UUTBaseInfo uutBaseInfo, CalibrationProfileBase profile)
        {
            // Starts from x when it is given and reuses the passed profile when there is one.
            // Otherwise a blank CalibrationProfileBase is used.
            TestProgramConfiguration retVal = new TestProgramConfiguration();
            if (x != null)
            {
                retVal = x;
            }

            retVal.Profile = new CalibrationProfileBase();
            if (profile != null)
            {
                retVal.Profile = profile;
            }
            // The configuration refers only to this one record and, further down, to this one UUT
            // info; earlier contents of either collection are replaced.
            retVal.CalibrationRecords = new ObservableCollection<CalibrationRecord>();
            retVal.CalibrationRecords.Add(calibrationRecord);

            retVal.Configuration = uutConfiguration;

            // UUTType is changed only when the configuration carries a current type; otherwise the
            // existing value stays.
            if (uutConfiguration.CurrentUUTType != null)
            {
                retVal.UUTType = uutConfiguration.CurrentUUTType;
            }

            retVal.CallEntry = TestProgramConfiguration.TestProgramCallEntry.DataCenter;
            retVal.UUTObjects = new ObservableCollection<UUTBaseInfo>();
            retVal.UUTObjects.Add(uutBaseInfo);

            return retVal;
        }
        /// <summary>
        /// 初始化被检表基础信息
        /// </summary>
        /// <param name="x"></param>
        /// <param name="uutConfiguration"></param>
        /// <returns></returns>
        private UUTBaseInfo InitializeUUTBaseInfo(UUTBaseInfo x, UUTConfiguration uutConfiguration, bool IsExistLast)
        {
            // x is used only when a previous record exists. Otherwise a fresh
            // TCTransmittersGaugeInfo with empty name and factory number replaces it.
            UUTBaseInfo retVal = new UUTBaseInfo();
            if (x != null)
            {
                retVal = x;
            }
            if (!IsExistLast)        //初始化
            {
                retVal = new TCTransmittersGaugeInfo();
                retVal.UUTType = uutConfiguration.CurrentUUTType;
                retVal.UUTName = string.Empty;
                retVal.FactoryNo = string.Empty;
                TCTransmittersGaugeInfo pTInfo = retVal as TCTransmittersGaugeInfo;
                if (ServiceConditionList != null && ServiceConditionList.Count > 0)
                {
                    // Picks the list entry whose ID matches the global default service condition.
                    // FirstOrDefault gives null when none matches.
                    pTInfo.ServiceCondition = ServiceConditionList.Where(t => t.ID == Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault();
                }
                if (WorkMediumList != null && WorkMediumList.Count > 0)
                {
                    // The first work medium is the default for a new UUT.
                    pTInfo.WorkMeidum = WorkMediumList[0];
                }
            }

            // A UUT info with no sub type gets the fixed sub type 31002010. An existing sub type
            // is reloaded through UUTTypeHelper by its own ID.
            if (retVal.SubUUTType == null)
                retVal.SubUUTType = UUTTypeHelper.GetUUTSubType(31002010);
            else
                retVal.SubUUTType = UUTTypeHelper.GetUUTSubType(retVal.SubUUTType.UUTTypeID);
            // Requires the UUT info to be a TCTransmittersGaugeInfo, including one taken from a
            // previous record. For both new and reused info, ServiceCondition ends up as the
            // global default object itself, replacing any value chosen above.
            TCTransmittersGaugeInfo pTInfo2 = retVal as TCTransmittersGaugeInfo;
            pTInfo2.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
            return retVal;
        }

        public override void CreateByCalibrationRecord(CalibrationRecord record)
        {
            // Puts the view model into edit mode, which also stops RangeTextChanged from
            // rebuilding the profile.
            IsNew = false;
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PRO_EDITTCTRANSMITTERSCALRECORD");
            CalRecord = record;
            // Records stored without a test configuration get a minimal one. It lists only this
            // record, uses the record's UUT configuration and type, and starts with a blank
            // profile.
            if (CalRecord.TestConfiguration == null)
            {
                CalRecord.TestConfiguration = new TestProgramConfiguration();
                CalRecord.TestConfiguration.CalibrationRecords = new ObservableCollection<CalibrationRecord> { CalRecord };
                CalRecord.TestConfiguration.Configuration = CalRecord.UUTConfiguration;
                CalRecord.TestConfiguration.UUTType = CalRecord.UUTConfiguration.CurrentUUTType;
                CalRecord.TestConfiguration.Profile = new CalibrationProfileBase();
            }
            // A stored Unknow business type is shown as Verification.
            if (CalRecord.CalibrationInfo.BusinessType == BusinessType.Unknow)
                CalRecord.CalibrationInfo.BusinessType = BusinessType.Verification;
            if (CalRecord.CalibrationInfo.IndustryNormList != null && CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                CalRecord.CalibrationInfo.IndustryNormCode = CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                CalRecord.CalibrationInfo.IndustryNormName = CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }
            // Replaces the stored service condition with the list entry that has the same ID, so
            // the UUT info refers to the list's own object. Requires the UUT info to be a
            // TCTransmittersGaugeInfo with a non-null ServiceCondition.
            var uutInfo = CalRecord.UUTInfo as TCTransmittersGaugeInfo;
            for (int k = 0; k < ServiceConditionList.Count; k++)
            {
                if (uutInfo.ServiceCondition.ID == ServiceConditionList[k].ID)
                {
                    uutInfo.ServiceCondition = ServiceConditionList[k];
                    break;
                }
            }
            // A condition that is still Unknown after the lookup falls back to the list entry
            // matching the global default ID, or to null when there is none.
            if (uutInfo.ServiceCondition == ServiceConditionType.Unknown)
                if (ServiceConditionList != null)
                    uutInfo.ServiceCondition = ServiceConditionList.Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault();
            if (string.IsNullOrEmpty(uutInfo.WorkMeidum))
                uutInfo.WorkMeidum = WorkMediumList[0];
            // Existing data sets are pointed at the record's UUT info, and IsCalculation is set to
            // true for a record that already holds data.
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

            // The commands are rebuilt for the record being edited, just as for a new one.
            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(this._uiVisualizer, this.CalRecord, this.View);
            ManageLabInfoCommand = new ManageLabInfoCommandTM(this._uiVisualizer, this.CalRecord, this.View);
            ManageStandardCommand = new ManageStandardCommandTM(this._uiVisualizer, this.CalRecord, this.View);
            ManageTestDataCommand = new ManageTestDataCommandTM(this);
        }
        /// <summary>
        /// Run by ActivateCommand once the view is shown. The block of lookups below runs only when
        /// the UUT info is a PressureSensorInfo.
        /// </summary>
        public override void FormLoad()
        {
            var uutInfo = CalRecord.UUTInfo as PressureSensorInfo;
            if (CalRecord.AsFoundData != null)
            {
                // Each data set that is present takes the global accuracy grades, and its
                // Has-Value flag records whether that data set exists.
                CalRecord.AsFoundData.AccuracyGrades = Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.PressureSensor.Accuracy;
                IsAsFoundDataHasValue = true;
            }
            else
                IsAsFoundDataHasValue = false;
            if (CalRecord.AsLeftData != null)
            {
                CalRecord.AsLeftData.AccuracyGrades = Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.PressureSensor.Accuracy;
                IsAsLeftDataHasValue = true;
            }
            else
                IsAsLeftDataHasValue = false;
            if (uutInfo != null)
            {
                // Each lookup swaps the UUT info's value for the matching object from the view
                // model's lists. A value with no match becomes null, except for OutputSignalUnit,
                // whose missing match throws. PowerSupplyUnitList must not be empty when the power
                // supply unit is empty.
                uutInfo.ServiceCondition = ServiceConditionList.Where(t => t.ID == uutInfo.ServiceCondition.ID).FirstOrDefault();
                uutInfo.Accuracy = AccuracyList.Where(t => t.FSPercent == uutInfo.Accuracy.FSPercent).FirstOrDefault();
                uutInfo.SensorType = PressureSensorTypeList.Where(t => t.TypeID == uutInfo.SensorType.TypeID).FirstOrDefault();
                if (string.IsNullOrEmpty(uutInfo.PowerSupplyUnit)) uutInfo.PowerSupplyUnit = PowerSupplyUnitList.FirstOrDefault().Name;
                uutInfo.OutputSignalUnit = OutputSignalUnitList.Where(t => t.Name == uutInfo.OutputSignalUnit).FirstOrDefault().Name;
            }
            // The base load runs before the calibration items are rebuilt for both data sets;
            // InitialTestItem skips a data set that is null.
            base.FormLoad();
            InitialTestItem(CalRecord.AsFoundData);
            InitialTestItem(CalRecord.AsLeftData);
            // Cycles 3 shows all three cycle columns and 2 shows the first two. Any other value,
            // for example 1 or 0, shows only the first. This reads CalRecord.TestData.Profile,
            // which must not be null.
            if (CalRecord.TestData.Profile.Cycles == 3)
            {
                IsShowCycle2Data = IsShowCycle3Data = IsShowCycle1Data = true;
            }
            else if (CalRecord.TestData.Profile.Cycles == 2)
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
        /// 计算
        /// </summary>
        public override bool Calculate(bool isShowMessage)
        {
            // The degrade check runs only after the base calculation succeeds. It uses the as-left
            // data when present and the as-found data otherwise, and that data must be a
            // Process_TC_Transmitters_TestData.
            bool retVal = base.Calculate(isShowMessage);
            if (retVal)
            {
                Process_TC_Transmitters_TestData testData;
                if (CalRecord.AsLeftData != null)
                {
                    testData = CalRecord.AsLeftData as Process_TC_Transmitters_TestData;
                }
                else
                {
                    testData = CalRecord.AsFoundData as Process_TC_Transmitters_TestData;
                }
                // Degrade is offered only when the calculated data fails.
                IsShowDegrade = !testData.GetIsDataCalcPass();
            }
            return retVal;
        }
        /// <summary>
        /// 降级
        /// </summary>
        public override void Degrade()
        {
            // Saves the current grade so that CancelDegradeNotSave can restore it. Requires the
            // UUT info to be a PressureSensorInfo.
            PressureSensorInfo uutInfo = CalRecord.UUTInfo as PressureSensorInfo;
            uutInfo.OriginalAccuracy = uutInfo.Accuracy;
            // Walks the grades in list order and recalculates after each step. Example with grades
            // 0.1, 0.2 and 0.5 and a current grade of 0.1: at i = 0 the grade becomes 0.2. If that
            // still fails, at i = 1 it becomes 0.5. The last entry is never stepped past. The
            // comparison matches only when the grade equals a list entry under PressureAccuracy's
            // ==; FormLoad sets it to the list object with the same FSPercent.
            for (int i = 0; i < AccuracyList.Count - 1; i++)
            {
                if (uutInfo.Accuracy == AccuracyList[i])
                {
                    uutInfo.Accuracy = AccuracyList[i + 1];
                }
                Calculate(false);
                // A pass at the lowered grade shows the cancel option and asks the user. Yes keeps
                // the new grade and hides degrade; No restores the original grade at once.
                if (!IsShowDegrade)
                {
                    IsShowCancelDegrade = true;
                    if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                                                         String.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADESUCCESS"), uutInfo.Accuracy)) == MessageBoxResult.Yes)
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
            // No grade in the list made the data pass, so the user is told, and the original grade
            // is restored and recalculated.
            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADEFAILED"));
            CancelDegradeNotSave();
        }
        /// <summary>
        /// 降级取消
        /// </summary>
        public override void CancelDegrade()
        {
            // Restores the original grade before the base class handles its own cancel work.
            CancelDegradeNotSave();
            base.CancelDegrade();
        }
        private void CancelDegradeNotSave()
        {
            // Requires a prior Degrade, since that is where OriginalAccuracy is set; without it
            // Accuracy becomes null. Recalculating afterwards refreshes IsShowDegrade for the
            // restored grade.
            var uutInfo = CalRecord.UUTInfo as PressureSensorInfo;
            uutInfo.Accuracy = uutInfo.OriginalAccuracy;
            uutInfo.OriginalAccuracy = null;
            IsShowCancelDegrade = false;
            Calculate(false);
        }
        /// <summary>
        /// 新建压力检定
        /// </summary>
        public override void NewCalibration()
        {
            // Adds nothing to the base behaviour.
            base.NewCalibration();
        }
        /// <summary>
        /// 新建点
        /// </summary>
        public override void NewCalibrationProfile()
        {
            // Returns without change when there is no test data or UUT info. The clone is null
            // when the current profile is not a TCTransmittersCalibrationProfile.
            if (CalRecord.TestData == null)
                return;
            CalibrationProfileBase profile = CalRecord.TestData.Profile.Clone() as TCTransmittersCalibrationProfile;
            if (CalRecord.UUTInfo == null)
                return;
            UUT uut = CalRecord.UUTInfo.ConvertToUUT();
            bool isedit = true;
            if (CalRecord.CalibrationInfo != null)
            {
                // A record whose result is already Pass or UnPass is passed to the profile helper
                // with isedit false.
                if (CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.Pass ||
                   CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.UnPass)
                    isedit = false;
            }
            UUTCalProfileHelper helper = new UUTCalProfileHelper(uut, profile, true, isedit, this.MyViewWindow);
            // A cancelled dialog leaves both data sets and their profiles unchanged.
            if (!helper.IsOK)
                return;
            profile = helper.Profile;

            // Both data sets receive the same profile object. The flag is reset before
            // InitilizeProfile rebuilds each of them.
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

        private void InitializeAccuracyList()
        {
            // One PressureAccuracy for each global value, in the same order and all of type
            // VerificationLevel; this order is the path Degrade follows.
            AccuracyList = new ObservableCollection<PressureAccuracy>();
            double[] data = GlobalParam.Instance.PressureSensor.Accuracy.AccuracyList.ToArray();
            for (int i = 0; i < data.Length; i++)
            {
                PressureAccuracy ac = new PressureAccuracy();
                ac.FSPercent = data[i];
                ac.Type = AccuracyType.VerificationLevel;
                AccuracyList.Add(ac);
            }
        }
        /// <summary>
        /// 初始化检定项目
        /// </summary>
        /// <param name="data"></param>
        /// <param name="initialAllInfo"></param>
        /// <returns></returns>
        public override TestDataBase InitializeData(TestDataBase data, bool initialAllInfo)
        {
            TCTransmittersGaugeInfo dialInfo = (CalRecord.UUTInfo as TCTransmittersGaugeInfo);
            // A full rebuild rebuilds the configuration profile from the current range and unit. It
            // resets the profile to 1 cycle and 5 symmetric points.
            if (initialAllInfo)
                CalRecord.TestConfiguration.Profile = InitializeProfile(dialInfo);
            // A null data set is returned as null, although a full rebuild has already replaced
            // the configuration profile above.
            if (data != null)
            {
                // The data type is saved because a full rebuild constructs a new object, which is
                // then given the same type.
                TestDataType dataType = data.DataType;
                if (initialAllInfo)
                {
                    data = new Process_TC_Transmitters_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.PressureSensor.Accuracy);
                }
                data.DataType = dataType;
                // The reference values get one more decimal than the UUT; for example 2 UUT digits
                // give 3 reference digits.
                data.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(dialInfo.Resolution);
                data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;
                data.AccuracyGrades = GlobalParam.Instance.PressureSensor.Accuracy;
                data.TestResult = CalibrationRecordTestItemStatus.InCalibration;
                // Only a full rebuild redoes the profile and calibration items. A partial one
                // refreshes just the digits, the accuracy grades and the in-calibration status.
                if (initialAllInfo)
                {

                    InitilizeProfile(data);
                    InitialTestItem(data);
                }
            }
            return data;
        }

        public override TestDataBase NewTestData(TestDataType dataType)
        {
            // Always builds from a fresh profile made from the current range. The reference digits
            // come from the UUTDecimalDigits the constructor leaves, because this method does not
            // set them from the resolution.
            TCTransmittersGaugeInfo dialInfo = (CalRecord.UUTInfo as TCTransmittersGaugeInfo);
            CalRecord.TestConfiguration.Profile = InitializeProfile(dialInfo);
            TestDataBase data = new Process_TC_Transmitters_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.PressureSensor.Accuracy);
            data.DataType = dataType;
            data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;
            data.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            data.Profile = CalRecord.TestConfiguration.Profile;
            InitilizeProfile(data);
            InitialTestItem(data);
            return data;
        }

        private void InitialTestItem(TestDataBase testdata)
        {
            // A missing data set is skipped, so callers can pass the as-left data even when it is
            // null.
            if (testdata == null) return;
            TCTransmittersGaugeInfo dialInfo = (CalRecord.UUTInfo as TCTransmittersGaugeInfo);
            ObservableCollection<CalibrationItem> items = new ObservableCollection<CalibrationItem>();
            // With no item configuration the record gets an empty one and the data receives no
            // items. Otherwise only the configured items whose ServiceCondition equals the UUT's
            // are passed on, which is why changing the service condition reruns this method.
            if (CalRecord.CalibrationInfo.CalibrationItemConfig == null)
                CalRecord.CalibrationInfo.CalibrationItemConfig = new ObservableCollection<CalibrationItem>(items);
            else
                items = new ObservableCollection<CalibrationItem>(CalRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.ServiceCondition == dialInfo.ServiceCondition));
            Process_TC_Transmitters_TestData testData = testdata as Process_TC_Transmitters_TestData;
            if (testData != null)
            {
                testData.InitialCalibrationItems(items);
            }
        }

        private TCTransmittersCalibrationProfile InitializeProfile(TCTransmittersGaugeInfo pInfo)
        {
            // When the test data already has a TC profile, that object is changed in place rather
            // than replaced, so every holder of it sees the new values.
            TCTransmittersCalibrationProfile profile = new TCTransmittersCalibrationProfile();
            if (CalRecord.TestData != null && CalRecord.TestData.Profile != null && CalRecord.TestData.Profile is TCTransmittersCalibrationProfile)
            {
                profile = CalRecord.TestData.Profile as TCTransmittersCalibrationProfile;
            }
            profile.UpValue = pInfo.UpValue;
            profile.DownValue = pInfo.DownValue;
            profile.ValueUnit = pInfo.UnitSelected.Display;
            // Any earlier cycle count or point count is overwritten: a rebuilt profile always has
            // 1 cycle and 5 symmetric set points between DownValue and UpValue.
            profile.Cycles = 1;
            profile.SetPointNumber = 5;
            profile.DivisionMethod = Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.Symmetric;
            // The set points are divided with the record's UUT configuration, so the range must be
            // set before this call.
            profile.Points = profile.AutoDivideSetPoints(CalRecord.UUTConfiguration);
            return profile;
        }

        protected override void InitilizeProfile(TestDataBase data)
        {
            // The data must be a Process_TC_Transmitters_TestData: for any other type testData is
            // null and reading its Profile throws.
            if (data == null) return;
            Process_TC_Transmitters_TestData testData = data as Process_TC_Transmitters_TestData;
            if (testData != null)
            {
                testData.InitilizeProfile(true);
            }
            // The configuration takes the data's profile, and the cycle columns follow its Cycles
            // value by the same 3, 2 or other rule used in FormLoad.
            CalRecord.TestConfiguration.Profile = testData.Profile;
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

        private void RedoInitializeTestData(bool initialAllInfo)
        {
            // Only data sets that exist are rebuilt. A full rebuild, passing true, also
            // regenerates the profile and the calibration items.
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
        /// 基本信息是否有效
        /// </summary>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public override bool ValidBaseInfo(ref string errorMessage)
        {
            bool retVal = true;
            // Starts from the base result. The checks below can only turn it to false, and each
            // failure appends its message and a CRLF to errorMessage.
            retVal = base.ValidBaseInfo(ref errorMessage);
            #region 验证压力仪表的基本信息
            TCTransmittersGaugeInfo pGaugeInfo = this.CalRecord.UUTInfo as TCTransmittersGaugeInfo;

            if (String.IsNullOrEmpty(pGaugeInfo.UUTName))
            {
                retVal = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_UUTNAME") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            if (pGaugeInfo.ServiceCondition == ServiceConditionType.Unknown)
            {
                retVal = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_USECONDITION") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            // The range is checked only when both limits are numbers and a unit is chosen. It
            // fails when both limits are at or below zero, or when the lower limit is not below
            // the upper. For example -10 to 0 fails, 50 to 50 fails, and 0 to 100 passes.
            if (((!double.IsNaN(pGaugeInfo.DownValue) && !double.IsNaN(pGaugeInfo.UpValue)) && pGaugeInfo.UnitSelected != null)
                && ((pGaugeInfo.DownValue <= 0 && pGaugeInfo.UpValue <= 0) || pGaugeInfo.DownValue >= pGaugeInfo.UpValue))
            {
                retVal = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALTransmitters_PRESSUREGAUGE_PRESSURERANGE")
                    + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            // A missing (NaN), zero or negative resolution is rejected.
            if (double.IsNaN(pGaugeInfo.Resolution) || pGaugeInfo.Resolution <= 0)
            {
                retVal = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_RESOLUTION")
                    + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            #endregion
            return retVal;
        }
        /// <summary>
        /// Does nothing for this record type.
        /// </summary>
        public override void InitialBindingPressureData(TestDataBase testData)
        {
        }

        private void PressureSensorTypeSelectionChanged()
        {
            // A sensor type change rebuilds the calibration items of both data sets without
            // touching the profile.
            InitialTestItem(this.CalRecord.AsFoundData);
            InitialTestItem(this.CalRecord.AsLeftData);
        }

        private void ResolutionSelectionChanged()
        {
            // A resolution change does a partial reinitialization, which recomputes the decimal
            // digits of both data sets.
            if (CalRecord.UUTInfo == null)
                return;
            RedoInitializeTestData(false);
        }

        private void ServiceConditionSelectionChanged()
        {
            InitialTestItem(this.CalRecord.AsFoundData);
            InitialTestItem(this.CalRecord.AsLeftData);
        }

        private void RangeTextChanged()
        {
            // Editing the range rebuilds the profile and points only for a new record; for an
            // edited record the existing points are kept.
            if (IsNew)
            {
                RedoInitializeTestData(true);
            }
        }

        private void RangeUnitSelectionChanged()
        {
            // The range unit is reset from the unit symbol of the lower limit before the partial
            // reinitialization. Requires the UUT info to be a PressureSensorInfo with a Range.
            var uutInfo = CalRecord.UUTInfo as PressureSensorInfo;
            uutInfo.Range.Unit = Cal2.MetrologyBase.Unit.GetUnit(uutInfo.Range.Down.SUnit);
            RedoInitializeTestData(false);
        }

        private void AccuracySelectionChanged()
        {
            // A new accuracy grade is applied by the partial reinitialization, which sets the
            // global accuracy grades on both data sets.
            RedoInitializeTestData(false);
        }
        /// <summary>
        /// Filled once in the constructor from RTDSignalType.GetTemperatureList().
        /// </summary>
        private List<Selbera.Domain.Unit> _TemperatureUnitList;
        /// <summary>
        /// 获取或设置温度单位列表
        /// </summary>
        public List<Selbera.Domain.Unit> TemperatureUnitList
        {
            get { return _TemperatureUnitList; }
            set { SetPropertyValue("TemperatureUnitList", ref _TemperatureUnitList, value); }
        }

        /// <summary>
        /// Filled once in the constructor from TCSignalType.GetTCSignals().
        /// </summary>
        private List<TCSignalType> _TCSensorTypeList;
        /// <summary>
        /// 获取或设置热电偶传感器类型集合
        /// </summary>
        public List<TCSignalType> TCSensorTypeList
        {
            get { return _TCSensorTypeList; }
            set { SetPropertyValue("TCSensorTypeList", ref _TCSensorTypeList, value); }
        }


        /// <summary>
        /// The three cycle flags are set together by FormLoad and InitilizeProfile from the
        /// profile's Cycles value.
        /// </summary>
        private bool _IsShowCycle1Data;
        /// <summary>
        /// 获取或设置 是否显示第1检定周期数据
        /// </summary>
        public bool IsShowCycle1Data
        {
            get { return _IsShowCycle1Data; }
            set
            {
                SetPropertyValue("IsShowCycle1Data", ref _IsShowCycle1Data, value);
            }
        }

        private bool _IsShowCycle2Data;
        /// <summary>
        /// 获取或设置 第2检定周期数据
        /// </summary>
        public bool IsShowCycle2Data
        {
            get { return _IsShowCycle2Data; }
            set
            {
                SetPropertyValue("IsShowCycle2Data", ref _IsShowCycle2Data, value);
            }
        }
        private bool _IsShowCycle3Data;
        /// <summary>
        /// 获取或设置 第3检定周期数据
        /// </summary>
        public bool IsShowCycle3Data
        {
            get { return _IsShowCycle3Data; }
            set
            {
                SetPropertyValue("IsShowCycle3Data", ref _IsShowCycle3Data, value);
            }
        }
        public override void RefreshErrorLineData()
        {
            // The horizontal axis follows the input range and the vertical axis follows the output
            // range and the full-scale accuracy.
            IsShowErrorLineDataLable = Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.IsShowErrorLineDataLable;
            var uutInfo = CalRecord.UUTInfo as TCTransmittersGaugeInfo;
            this.SetHorizontalByRange(uutInfo.UpValue, uutInfo.DownValue);
            this.SetVerticalRangeByAccuracy(uutInfo.OutputRangeUp, uutInfo.OutputRangeDown, uutInfo.FullScaleAccuracy);
            if (CalRecord.AsFoundData != null)
            {
                var status = CalRecord.AsFoundData.IsPass();
                // A chart is drawn only for data whose status is Pass or UnPass. Data still in
                // calibration, or with any other status, clears its chart.
                if (status != CalibrationRecordTestItemStatus.Pass && status != CalibrationRecordTestItemStatus.UnPass)
                {
                    this.AsFoundChartPoint = null;
                }
                else
                {
                    Process_TC_Transmitters_TestData pt = CalRecord.AsFoundData as Process_TC_Transmitters_TestData;
                    this.AsFoundChartTitle = String.Format(LanguageHelper.Instance.GetString("LANG_CHART_TITLE_WITHDATATYPE")
                        , LanguageHelper.Instance.GetString(UUTTypeHelper.GetUUTType(pt.UUTInfo.UUTType.UUTTypeID).ResxName),LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ASFOUNDDATA"));
                    // The unit and bias parts of the axis titles are left empty.
                    String units = "";
                    String bias = "";
                    this.AsFoundChartHorTitle = String.Format(LanguageHelper.Instance.GetString("LANG_CHART_HORITIALHEADER"), units);
                    this.AsFoundChartVerTitle = CombineVerticalHeader(bias);
                    ObservableCollection<ChartPoint> chartPointList = Process_TC_Transmitters_TestData.GetChartPointList(pt);
                    // All() returns true on an empty list, so an empty point list hides the chart
                    // in the same way as one where every tolerance is zero.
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
            if (CalRecord.AsLeftData != null)
            {
                var status = CalRecord.AsLeftData.IsPass();
                // The as-left chart follows the same rules as the as-found chart above.
                if (status != CalibrationRecordTestItemStatus.Pass && status != CalibrationRecordTestItemStatus.UnPass)
                {
                    this.AsLeftChartPoint = null;
                }
                else
                {

                    Process_TC_Transmitters_TestData pt = CalRecord.AsLeftData as Process_TC_Transmitters_TestData;
                    this.AsLeftChartTitle = String.Format(LanguageHelper.Instance.GetString("LANG_CHART_TITLE_WITHDATATYPE")
                        , LanguageHelper.Instance.GetString(UUTTypeHelper.GetUUTType(pt.UUTInfo.UUTType.UUTTypeID).ResxName), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_AsLeftDATA"));
                    String units = "";
                    String bias = "";
                    this.AsLeftChartHorTitle = String.Format(LanguageHelper.Instance.GetString("LANG_CHART_HORITIALHEADER"), units);
                    this.AsLeftChartVerTitle = CombineVerticalHeader(bias);
                    ObservableCollection<ChartPoint> chartPointList = Process_TC_Transmitters_TestData.GetChartPointList(pt);
                    // With no non-zero tolerance the as-left chart is hidden as well.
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

        public void SetVerticalRangeByAccuracy(double up, double down, double resolution)
        {
            // Converts a full-scale percentage into a symmetric error band. Example: up 20, down
            // 4, accuracy 0.5 gives absoluteError = 16 * 0.5 * 0.01 = 0.08 and errorPercent = |0.08 / 16 * 100| = 0.5,
            // so the band is -0.5 to 0.5 before scaling. When up equals down, the division is 0/0,
            // errorPercent is NaN and the range is NaN.
            var absoluteError = Math.Abs(up - down) * resolution * 0.01;
            // Dividing by up - down cancels the span, so errorPercent always equals the absolute
            // value of the accuracy argument. For example, 4 to 20 and 20 to 4 both give 0.5 for
            // an accuracy of 0.5.
            var errorPercent = Math.Abs((absoluteError / (up - down)) * 100);
            Range<double> verticalRangeTemp = new Microsoft.Research.DynamicDataDisplay.Charts.Range<double>(-errorPercent, errorPercent);

            // All three ranges get the same band widened by 2.2; for example -0.5 to 0.5 becomes
            // -1.1 to 1.1.
            this.VerticalRange = new Range<double>(verticalRangeTemp.Min * 2.2, verticalRangeTemp.Max * 2.2);
            this.MinVerticalRange = new Range<double>(verticalRangeTemp.Min * 2.2, verticalRangeTemp.Max * 2.2);
            this.MaxVerticalRange = new Range<double>(verticalRangeTemp.Min * 2.2, verticalRangeTemp.Max * 2.2);
        }

        #endregion



    }
}
