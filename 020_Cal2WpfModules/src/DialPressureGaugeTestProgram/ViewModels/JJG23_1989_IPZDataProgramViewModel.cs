/*
 * Runs a calibration record editor for IPConvertersInfo devices. The constructor loads lookup
 * lists once per instance: service conditions, work mediums, sensor types, units, transfer
 * functions and accuracy grades. InitializeCalibrationRecord fills a new record with defaults,
 * numbering, dates and lab data. CreateByCalibrationRecord opens a stored record and swaps its UUT
 * values for the matching lookup-list instances, and FormLoad repeats that matching when the view
 * loads. While IsNew is true, edits to the UUT fields rebuild the test data through
 * RedoInitializeTestData, InitializeData, InitializeProfile and InitilizeProfile, which creates
 * one row per cycle and set point and then groups the rows for display. Calculate, Degrade and
 * CancelDegrade move the record through the accuracy list and restore it from OriginalAccuracy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Data;
using System.ComponentModel.Composition;

using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;

using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.Wpf.Modules.DataCenter.DataStruct;
using Cal2.Wpf.Modules.BaseData.ViewModels;
using Cal2.Wpf.Modules.BaseData;
using Cal2.UserPlugin;

using Cal2.DomainModel;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.Wpf.Business.Helper;
using Cal2.DataAccess.DataClass;
using Cal2.Wpf.Modules.LabDevices.ViewModels;
using Cal2.Util;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DataAccess;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.DomainModel.Common;

namespace Cal2.Wpf.Modules.DialPressureGaugeTestProgram.ViewModels
{
    /// <summary>
    /// NonShared makes MEF create a separate instance for every import, so each open record gets
    /// its own lookup lists, flags and command objects.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2DataProgram_JJG23_1989_IPZDataProgramViewModel")]
    public class JJG23_1989_IPZDataProgramViewModel : DataProgramViewModelBase
    {
        #region 声明字段变量

        /// <summary>
        /// Set once in the constructor. View returns it, and it is passed with CalRecord to the
        /// UUT, lab and standard command objects.
        /// </summary>
        string _View;
        public override string View
        {
            get { return _View; }
        }

        /// <summary>
        /// The constructor sets this to null, and MEF fills the import after construction. The
        /// command objects built in InitializeCalibrationRecord and CreateByCalibrationRecord
        /// receive whatever value the field holds at that moment.
        /// </summary>
        [Import]
        IUIVisualizer _uiVisualizer;

        private string _Title;
        /// <summary>
        /// 获取或设置CalibrationRecordViewModel的标题。
        /// </summary>
        public string Title
        {
            get
            {
                return _Title;
            }
            // InitializeCalibrationRecord assigns a localized "new record" string and
            // CreateByCalibrationRecord an "edit record" string, both from LanguageHelper keys.
            set { SetPropertyValue(ref _Title, value, "Title"); }
        }

        /// <summary>
        /// UUT信息控件
        /// </summary>
        private ManageUUTInfoCommandTM _ManageUUTInfoCommand;
        /// <summary>
        /// InitializeCalibrationRecord and CreateByCalibrationRecord replace this object with one
        /// built for the current CalRecord. Bindings therefore pick up the new record through this
        /// setter and not through the old instance.
        /// </summary>
        public ManageUUTInfoCommandTM ManageUUTInfoCommand
        {
            get { return _ManageUUTInfoCommand; }
            set
            {
                SetPropertyValue(ref _ManageUUTInfoCommand, value, "ManageUUTInfoCommand");

            }
        }

        /// <summary>
        /// 标准器控件
        /// </summary>
        private ManageStandardCommandTM _ManageStandardCommand;
        public ManageStandardCommandTM ManageStandardCommand
        {
            get { return _ManageStandardCommand; }
            set
            {
                SetPropertyValue(ref _ManageStandardCommand, value, "ManageStandardCommand");

            }
        }

        /// <summary>
        /// 实验室信息控件
        /// </summary>
        private ManageLabInfoCommandTM _ManageLabInfoCommand;
        public ManageLabInfoCommandTM ManageLabInfoCommand
        {
            get { return _ManageLabInfoCommand; }
            set
            {
                SetPropertyValue(ref _ManageLabInfoCommand, value, "ManageLabInfoCommand");

            }
        }

        /// <summary>
        /// 测试数据控件
        /// </summary>
        private ManageTestDataCommandTM _ManageTestDataCommand;
        public ManageTestDataCommandTM ManageTestDataCommand
        {
            get { return _ManageTestDataCommand; }
            set
            {
                SetPropertyValue(ref _ManageTestDataCommand, value, "ManageTestDataCommand"); 
                
            }
        }

        /// <summary>
        /// 输入信号单位列表
        /// </summary>
        private List<ElectricSignalUnit> _ElectricInputUnitList;
        /// <summary>
        /// Loaded in the constructor and not reloaded afterwards.
        /// </summary>
        public List<ElectricSignalUnit> ElectricInputUnitList
        {
            get { return _ElectricInputUnitList; }
            set { SetPropertyValue(ref _ElectricInputUnitList, value, "ElectricInputUnitList"); }
        }

        /// <summary>
        /// 使用条件列表
        /// </summary>
        private List<ServiceConditionType> _ServiceConditionList;
        /// <summary>
        /// Record values are matched to these entries by ID. The matched entry replaces the
        /// record's own object, so the record and the list hold the same instances.
        /// </summary>
        public List<ServiceConditionType> ServiceConditionList
        {
            get { return _ServiceConditionList; }
            set { SetPropertyValue(ref _ServiceConditionList, value, "ServiceConditionList"); }
        }

        /// <summary>
        /// 准确度等级列表
        /// </summary>
        private ObservableCollection<PressureAccuracy> _AccuracyList;
        /// <summary>
        /// An ObservableCollection, because CreateByCalibrationRecord can append a grade that the
        /// global list lacks. InitializeAccuracyList replaces the whole collection, which drops any
        /// appended entry and every earlier instance. Degrade compares grades by reference against
        /// this list.
        /// </summary>
        public ObservableCollection<PressureAccuracy> AccuracyList
        {
            get { return _AccuracyList; }
            set { SetPropertyValue(ref _AccuracyList, value, "AccuracyList"); }
        }

        /// <summary>
        /// 工作介质列表
        /// </summary>
        private ObservableCollection<string> _WorkMediumList;
        /// <summary>
        /// Every fallback for an empty WorkMeidum takes entry 0, so those paths expect at least one
        /// entry.
        /// </summary>
        public ObservableCollection<string> WorkMediumList
        {
            get { return _WorkMediumList; }
            set { SetPropertyValue(ref _WorkMediumList, value, "WorkMediumList"); }
        }

        private ObservableCollection<TestItem> _CalibrationItemList;
        public ObservableCollection<TestItem> CalibrationItemList
        {
            get { return _CalibrationItemList; }
            set { SetPropertyValue(ref _CalibrationItemList, value, "CalibrationItemList"); }
        }

        /// <summary>
        /// 压力传感器种类列表
        /// </summary>
        private List<PressureSensorType> _PressureSensorTypeList;
        /// <summary>
        /// Matched to the record's sensor type by TypeID in CreateByCalibrationRecord and FormLoad.
        /// Entry 0 is the default for a new record.
        /// </summary>
        public List<PressureSensorType> PressureSensorTypeList
        {
            get { return _PressureSensorTypeList; }
            set { SetPropertyValue(ref _PressureSensorTypeList, value, "PressureSensorTypeList"); }
        }

        /// <summary>
        /// 输出压力单位列表
        /// </summary>
        private List<Unit> _PressureOutputUnitList;
        public List<Unit> PressureOutputUnitList
        {
            get { return _PressureOutputUnitList; }
            set { SetPropertyValue(ref _PressureOutputUnitList, value, "PressureOutputUnitList"); }
        }

        /// <summary>
        /// 可用来显示的压力单位的字符串列表
        /// </summary>
        private List<string> _PressureUnitStrList;
        public List<string> PressureUnitStrList
        {
            get { return _PressureUnitStrList; }
            set { SetPropertyValue(ref _PressureUnitStrList, value, "PressureUnitStrList"); }
        }

        private List<TransferFunction> _TransferFunctionList;
        /// <summary>
        /// Matched to the record's transfer function by ID. Entry 0 is the default when no earlier
        /// data exists.
        /// </summary>
        public List<TransferFunction> TransferFunctionList
        {
            get { return _TransferFunctionList; }
            set { SetPropertyValue(ref _TransferFunctionList, value, "TransferFunctionList"); }
        }

        /// <summary>
        /// 当检定记录有不合格信息时，编辑框显示的根据
        /// </summary>
        private bool _IsShowNoPassContent;
        /// <summary>
        /// Set true in CreateByCalibrationRecord when the record already holds NoPassContent.
        /// Calculate sets it equal to IsShowNoPassExpander.
        /// </summary>
        public bool IsShowNoPassContent
        {
            get { return _IsShowNoPassContent; }
            set { SetPropertyValue(ref _IsShowNoPassContent, value, "IsShowNoPassContent");}
        }

        /// <summary>
        /// 当检定记录有不合格信息时，Expander显示
        /// </summary>
        private bool _IsShowNoPassExpander;
        /// <summary>
        /// Calculate opens it when NoPassContent is not empty or IsEditNoPassContent is set.
        /// InitilizeProfile and NewCalibration close it again.
        /// </summary>
        public bool IsShowNoPassExpander
        {
            get { return _IsShowNoPassExpander; }
            set { SetPropertyValue(ref _IsShowNoPassExpander, value, "IsShowNoPassExpander");}
        }

        private bool _IsShowAsFoundUpperRangeValue;
        /// <summary>
        /// 活塞压力计上限计算显示
        /// </summary>
        public bool IsShowAsFoundUpperRangeValue
        {
            get { return _IsShowAsFoundUpperRangeValue; }
            set
            {
                SetPropertyValue(ref _IsShowAsFoundUpperRangeValue, value, "IsShowAsFoundUpperRangeValue"); 

            }
            
        }

        private bool _IsShowAsLeftUpperRangeValue;
        /// <summary>
        /// 活塞压力计上限计算显示
        /// </summary>
        public bool IsShowAsLeftUpperRangeValue
        {
            get { return _IsShowAsLeftUpperRangeValue; }
            set
            {
                SetPropertyValue(ref _IsShowAsLeftUpperRangeValue, value, "IsShowAsLeftUpperRangeValue"); 

            }

        }
        /// <summary>
        /// InitialTestItem sets this from the "AppearanceCheck" entry of the item configuration. It
        /// is Visible only while that entry's selected status is InCalibration.
        /// </summary>
        private Visibility _IsShowApperanceCheck;
        /// <summary>
        /// 外观检查显示
        /// </summary>
        public Visibility IsShowApperanceCheck
        {
            get { return _IsShowApperanceCheck; }
            set { SetPropertyValue(ref _IsShowApperanceCheck, value, "IsShowApperanceCheck"); }
        }

        /// <summary>
        /// A fixed text shown with the appearance check. It is returned as is and not looked up
        /// through LanguageHelper.
        /// </summary>
        public string ApperanceCheckMsgFirstItem
        {
            get { return "1.仪表外壳和零件表面的覆盖层以及铭牌不应有严重的剥落、锈蚀及伤痕等缺陷；\r\n" +
                         "2.仪表紧固件不得有松动、损伤、缺损等现象；\r\n" +
                         "3.仪表可动部件应灵活可靠"; }
        }

        /// <summary>
        /// InitialTestItem sets this from the "InsulationResistance" configuration entry, using the
        /// same rule as the appearance check.
        /// </summary>
        private Visibility _IsShowInsulationResistance;
        /// <summary>
        /// 电阻检查显示
        /// </summary>
        public Visibility IsShowInsulationResistance
        {
            get { return _IsShowInsulationResistance; }
            set { SetPropertyValue(ref _IsShowInsulationResistance, value, "IsShowInsulationResistance"); }
        }

        public string InsulationResistanceMsgItem
        {
            get { return "绝缘电阻应不小于20MΩ"; }
        }

        private bool _IsShowBaseError;
        /// <summary>
        /// 基本误差
        /// </summary>
        public bool IsShowBaseError
        {
            get { return _IsShowBaseError; }
            set { SetPropertyValue(ref _IsShowBaseError, value, "IsShowBaseError");  }
        }

        /// <summary>
        /// InitialTestItem sets this from the "HysteresisError" configuration entry. It is a bool,
        /// while the other item flags are of type Visibility.
        /// </summary>
        private bool _IsShowHysteresisError;
        /// <summary>
        /// 回程误差
        /// </summary>
        public bool IsShowHysteresisError
        {
            get { return _IsShowHysteresisError; }
            set { SetPropertyValue(ref _IsShowHysteresisError, value, "IsShowHysteresisError");  }
        }

        /// <summary>
        /// InitialTestItem sets this from the "Airpressurechange" entry, matched by that exact
        /// spelling.
        /// </summary>
        private Visibility _IsShowAirPressureChange;
        /// <summary>
        /// 气源压力变化
        /// </summary>
        public Visibility IsShowAirPressureChange
        {
            get { return _IsShowAirPressureChange; }
            set { SetPropertyValue(ref _IsShowAirPressureChange, value, "IsShowAirPressureChange");  }
        }

        public string AirPressureChangeMsgFirstItem
        {
            get { return "当气源压力从公称值变化±10%时，仪表的误差不得超过允许基本误差。"; }

        }

        #endregion

        #region 命令
        /// <summary>
        /// 分辨力TextChanged
        /// </summary>
        public IDelegateCommand ResolutionTextChangedCommand { get; private set; }
        /// <summary>
        /// 带载入值的窗口加载
        /// </summary>
        public IDelegateCommand ActivateCommand { get; private set; }
        /// <summary>
        /// 压力传感器种类改变
        /// </summary>
        public IDelegateCommand PressureSensorTypeSelectionChangedCommand { get; private set; }


        /// <summary>
        /// 使用条件改变
        /// </summary>
        public IDelegateCommand ServiceConditionSelectionChangedCommand { get; private set; }

        /// <summary>
        /// 输入信号量程改变
        /// </summary>
        public IDelegateCommand RangeTextChangedCommand { get; private set; }

        /// <summary>
        /// 输入信号单位改变
        /// </summary>
        public IDelegateCommand RangeUnitSelectionChangedCommand { get; private set; }

        /// <summary>
        /// 准确度等级改变
        /// </summary>
        public IDelegateCommand AccuracySelectionChangedCommand { get; private set; }

        /// <summary>
        /// 输出信号改变
        /// </summary>
        public IDelegateCommand OutputSignalTextChangedCommand { get; private set; }

        /// <summary>
        /// 输出信号单位改变
        /// </summary>
        public IDelegateCommand OutputSignalUnitSelectionChangedCommand { get; private set; }
        /// <summary>
        /// 活塞压力计上限计算压力类型改变
        /// </summary>
        public IDelegateCommand AsFoundStaticPressureTypeSelectedChangedCommand { get; private set; }

        /// <summary>
        /// 活塞压力计上限计算压力表压力值改变
        /// </summary>
        public IDelegateCommand AsFoundStaticPressureTextChangedCommand { get; private set; }

        /// <summary>
        /// Handled by TransferFunctionSelectionChanged, which rebuilds the test data only when the
        /// input and output ranges are both in ascending order.
        /// </summary>
        public IDelegateCommand TransferFunctionSelectionChangedCommand { get; private set; }
        #endregion

        #region 构造函数

        /// <summary>
        /// 初始化JJG23_1989_IPZDataProgramViewModel类的新实例。
        /// </summary>
        public JJG23_1989_IPZDataProgramViewModel()
        {
            // An explicit null before MEF injection. The import is only usable after composition
            // has completed.
            this._uiVisualizer = null;

            this._CalibrationItemList = new ObservableCollection<TestItem>();
            // This view key is returned by View and passed to the command objects.
            _View = "Cal2UI_PressureDataProgram_JJG23_1989_IPZDataProgramView";

            // Each assigned command is bound to one private handler below, and ActivateCommand is
            // bound to FormLoad.
            this.ActivateCommand = new DelegateCommand(FormLoad);
            this.ResolutionTextChangedCommand = new DelegateCommand(ResolutionTextChanged);
            this.PressureSensorTypeSelectionChangedCommand = new DelegateCommand(PressureSensorTypeSelectionChanged);
            this.ServiceConditionSelectionChangedCommand = new DelegateCommand(ServiceConditionSelectionChanged);
            this.RangeTextChangedCommand = new DelegateCommand(RangeTextChanged);
            this.AccuracySelectionChangedCommand = new DelegateCommand(AccuracySelectionChanged);
            this.OutputSignalTextChangedCommand = new DelegateCommand(OutputSignalTextChanged);
            this.OutputSignalUnitSelectionChangedCommand = new DelegateCommand(OutputSignalUnitSelectionChanged); 
            this.TransferFunctionSelectionChangedCommand = new DelegateCommand(TransferFunctionSelectionChanged);

            //加载基础数据表
            ServiceConditionList = ServiceConditionType.GetServiceConditionType();
            // The lookup lists come first, because InitializeAccuracyList and both record-setup
            // methods read them.
            WorkMediumList = WorkMediumHelper.GetDefaultData();
            PressureSensorTypeList = PressureSensorType.GetAllSensorTypes();
            ElectricInputUnitList = ElectricSignalUnit.GetUnits();
            PressureOutputUnitList = Unit.GetPressureUnits();
            TransferFunctionList = TransferFunction.GetTransferFunctiontItems();

            // Builds AccuracyList from the grade values in
            // GlobalParam.Instance.IPConverters.Accuracy.
            InitializeAccuracyList();
        }

        #endregion

        /// <summary>
        /// 初始化检定记录
        /// </summary>
        /// <param name="record"></param>
        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            // The base call runs first, because everything below reads and writes CalRecord and
            // its TestConfiguration and UUTConfiguration.
            base.InitializeCalibrationRecord(record);

            // Replaces any UUT info with a fresh IPConvertersInfo. The as-found data is built
            // against that object, the current profile and the global grades, and InitializeData
            // rebuilds it again further down.
            CalRecord.UUTInfo = new Cal2.DomainModel.Calibration.UUTInfo.IPConvertersInfo();
            CalRecord.AsFoundData = new JJG23_1989_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, GlobalParam.Instance.IPConverters.Accuracy);
            // When GetLastTimeCalibrationData returns false, the defaults below are applied. When
            // it returns true, the UUT info is kept as that call leaves it.
            if (!GetLastTimeCalibrationData(CalRecord.UUTConfiguration.UUTTypeID, CalRecord.UUTConfiguration.ID))
            {
                CalRecord.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>();
                CalRecord.UUTInfo.UUTType = CalRecord.UUTConfiguration.CurrentUUTType;
                //UUT信息
                Cal2.DomainModel.Calibration.UUTInfo.IPConvertersInfo defaultInfo = CalRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.IPConvertersInfo;
                CalRecord.UUTInfo.UUTName = string.Empty;           // UUT名称
                CalRecord.UUTInfo.FactoryNo = string.Empty;         // 出厂编号

                if (ServiceConditionList != null && ServiceConditionList.Count > 0)
                    defaultInfo.ServiceCondition = ServiceConditionList.Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault();    // 使用条件

                // The first grade and the first work medium become the defaults, and each is
                // skipped when its list is empty.
                if (AccuracyList != null && AccuracyList.Count > 0)
                    defaultInfo.Accuracy = AccuracyList[0];
                if (WorkMediumList != null && WorkMediumList.Count > 0)
                    defaultInfo.WorkMeidum = WorkMediumList[0];

                if(TransferFunctionList != null && TransferFunctionList.Count > 0)
                {
                    defaultInfo.TransferFunction = TransferFunctionList[0];
                }

                // Range and OutputSignal receive the same PressureRange instance, 20 to 100 kPa,
                // which is only created when the pressure unit list is not empty.
                if (PressureOutputUnitList != null && PressureOutputUnitList.Count > 0)
                    defaultInfo.OutputSignal = defaultInfo.Range = new PressureRange(20, 100, "kPa");

                if (PressureSensorTypeList != null && PressureSensorTypeList.Count > 0)
                    defaultInfo.SensorType = PressureSensorTypeList[0];

                // The default input is an electric signal from 4 to 20 mA. InitializeProfile later
                // copies it into the profile's ElectricRange.
                defaultInfo.InputSignal = new Signal { LRV = 4, URV = 20, Unit = "mA", Type = SignalType.ElectricSignal };
            }
            var pi = CalRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.IPConvertersInfo;
            // Clearing OriginalAccuracy starts the new record with no degrade state. A non-null
            // value is what turns on IsShowCancelDegrade in CreateByCalibrationRecord.
            pi.OriginalAccuracy = null;
            //计量器具
            CalRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
            // Each industry norm of the UUT configuration is wrapped in a
            // SerializableIndustryNorm. The first wrapped norm supplies the record's norm code and
            // name.
            for (int i = 0; i < CalRecord.UUTConfiguration.IndustryNorms.Count; i++)
            {
                SerializableIndustryNorm srializableIn = new SerializableIndustryNorm(CalRecord.UUTConfiguration.IndustryNorms.ToList()[i]);
                CalRecord.CalibrationInfo.IndustryNormList.Add(srializableIn);
            }
            if (CalRecord.CalibrationInfo.IndustryNormList != null && CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                CalRecord.CalibrationInfo.IndustryNormCode = CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                CalRecord.CalibrationInfo.IndustryNormName = CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }
            var info = CalRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.IPConvertersInfo;
            // The grade list is rebuilt before matching, so the comparisons below run against
            // fresh instances.
            InitializeAccuracyList();
            if (string.IsNullOrEmpty(info.WorkMeidum)) info.WorkMeidum = WorkMediumList[0];

            // An existing grade is replaced by the list entry with the same FSPercent, or by null
            // when none matches. For example, with a list of 0.5 and 1.0, a stored 0.5 maps to the
            // list's 0.5 object, while a stored 0.25 becomes null.
            if (info.Accuracy != null)
            {
                if (AccuracyList != null && AccuracyList.Count > 0)
                    info.Accuracy = AccuracyList.Where(t => t.FSPercent == info.Accuracy.FSPercent).FirstOrDefault();
                else
                    info.Accuracy = AccuracyList[0];
            }
            // A grade left null above falls back to the first list entry, so 0.25 in the example
            // ends up as 0.5.
            if (info.Accuracy == null)
                info.Accuracy = AccuracyList != null && AccuracyList.Count > 0 ? AccuracyList[0] : info.Accuracy;

            // The resolution is derived here because InitializeData, called further down, reads
            // info.Resolution to set the decimal digits.
            info.GetResolution();

            //检定信息
            info.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
            // 记录编号
            if (!UserPlugs.UserPlugsBase.UserPluginProfile.EnabledGetRecordNo)
            {
                // Without the plugin option, the record number comes from SerialNumberDAO for the
                // UUT class, type and name. A null result leaves RecordNo empty, and with the
                // option enabled the user plugin supplies the number.
                SerialNumber = SerialNumberDAO.GetUUTRecordNo(CalRecord.UUTConfiguration.CurrentUUTType.ClassID, CalRecord.UUTConfiguration.CurrentUUTType.UUTTypeID, CalRecord.UUTInfo.UUTName, true);
                if (SerialNumber != null)
                    CalRecord.CalibrationInfo.RecordNo = SerialNumber.CurrentSerialNumberString;
                else
                    CalRecord.CalibrationInfo.RecordNo = string.Empty;
            }
            else
            {
                CalRecord.CalibrationInfo.RecordNo = UserPluginHelper.GetRecordNo(CalRecord.UUTConfiguration.CurrentUUTType);
            }
            // 证书号
            CalRecord.CalibrationInfo.CertificateNo = "";
            //检定日期
            CalRecord.CalibrationInfo.CalibrationDate = DateTime.Now;              //检定日期
            // The interval value and interval type come from the DialPressureGauge settings, and
            // the due date is computed from the current date, the interval value and the interval
            // type object.
            CalRecord.CalibrationInfo.CalIntervalValue = GlobalParam.Instance.DialPressureGauge.CalIntervalValue;                //检定间隔值
            CalRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();            //检定间隔类型数据
            CalRecord.CalibrationInfo.CalIntervalDateType = GlobalParam.Instance.DialPressureGauge.CalIntervalDateTypeID;  //检定间隔类型编号

            // CalIntervalValue.Value requires a configured interval value at this point.
            CalRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(CalRecord.CalibrationInfo.CalibrationDate,
                                                                                                    CalRecord.CalibrationInfo.CalIntervalValue.Value,
                                                                                                    CalRecord.CalibrationInfo.CalIntervalDateTypeObject);   //有效期至

            // Clears the verification date and, below, the auditor, audit status and upload
            // fields, so a new record starts without any audit or upload state.
            CalRecord.CalibrationInfo.VerificationDate = null;               //复检日期
            CalRecord.CalibrationInfo.ReceivedDate = CalRecord.UUTInfo.ReceivedDate;                   //收表日期
            // 获取温湿度数据
            GlobalDAO.GetEnvironmentInfo(CalRecord.CalibrationInfo);
            // The certificate wording is taken from the IPConverters settings.
            CalRecord.CalibrationInfo.WordsOfCertificate = GlobalParam.Instance.IPConverters.WordsOfCertificate;  //证书论述
            //检定员
            CalRecord.CalibrationInfo.Verifier = GlobalParam.Instance.LoginUser.FullName;      //检定员
            CalRecord.CalibrationInfo.Auditor = null;                 //审核人
            CalRecord.CalibrationInfo.AuditStatus = null;                 //审核状态
            CalRecord.CalibrationInfo.UploadStatus = null;                //上传状态
            CalRecord.CalibrationInfo.UploadDate = null;                 //上传时间

            //实验室信息
            CalRecord.CalibrationInfo.LabInfo = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);

            //检定项目配置
            CalRecord.CalibrationInfo.CalibrationItemConfig = new ObservableCollection<CalibrationItem>(CalRecord.UUTConfiguration.CalibrationItemList);

            //业务类型
            CalRecord.CalibrationInfo.BusinessType = CalRecord.JJGCalibrationMode ? BusinessType.Calibration : BusinessType.Verification;

            //数据
            CalRecord.AsFoundData = InitializeData(CalRecord.AsFoundData, true);
            // Sets the data type to AsFound after InitializeData runs, because InitializeData
            // carries over whatever DataType the earlier object had.
            CalRecord.AsFoundData.DataType = TestDataType.AsFound;


            // The command objects are created last, once CalRecord and its data are complete, so
            // each one holds the final record. ManageTestDataCommandTM receives this view model
            // itself.
            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, CalRecord, View);
            ManageTestDataCommand = new ManageTestDataCommandTM(this);
            // The localized "new record" title.
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NEWIPCONVERTERSCALRECORD");
        }

        /// <summary>
        /// 编辑检定记录
        /// </summary>
        /// <param name="record"></param>
        public override void CreateByCalibrationRecord(CalibrationRecord record)
        {
            // With IsNew false, RedoInitializeTestData does nothing for this record, and
            // InitialTestItem keeps the stored Pass and UnPass statuses.
            IsNew = false;
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_EDITIPCONVERTERSCALRECORD");
            CalRecord = record;

            // A record without a test configuration gets a minimal one. It points back to this
            // record, its UUT configuration and UUT type, and it uses a plain
            // CalibrationProfileBase.
            if (CalRecord.TestConfiguration == null)
            {
                CalRecord.TestConfiguration = new TestProgramConfiguration();
                CalRecord.TestConfiguration.CalibrationRecords = new ObservableCollection<CalibrationRecord> { CalRecord };
                CalRecord.TestConfiguration.Configuration = CalRecord.UUTConfiguration;
                CalRecord.TestConfiguration.UUTType = CalRecord.UUTConfiguration.CurrentUUTType;
                CalRecord.TestConfiguration.Profile = new CalibrationProfileBase();
            }

            var businessType = CalRecord.CalibrationInfo.BusinessType;
            // An Unknow business type is treated as Verification.
            if (CalRecord.CalibrationInfo.BusinessType == BusinessType.Unknow)
                CalRecord.CalibrationInfo.BusinessType = BusinessType.Verification;

            //计量器具
            if (CalRecord.CalibrationInfo.IndustryNormList != null && CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                // The norm code and name are taken from the first stored industry norm.
                CalRecord.CalibrationInfo.IndustryNormCode = CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                CalRecord.CalibrationInfo.IndustryNormName = CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }
            //UUT信息
            var info = CalRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.IPConvertersInfo;
            // A stored OriginalAccuracy means the record was saved in a degraded state, so the
            // cancel-degrade option is offered.
            if (info.OriginalAccuracy != null)
            {
                IsShowCancelDegrade = true;
            }

            //反数据库后单位是“电流（mA）”错误“mA”；
            info.InputSignal.Unit = "mA";    
            //后添加的
            if (!GlobalParam.Instance.IPConverters.Accuracy.AccuracyList.Contains(info.Accuracy.FSPercent))
            {
                // Adds the stored grade to AccuracyList when its FSPercent is missing from the
                // global grades, so the loop below and FormLoad can find a list entry for it.
                var values = new PressureAccuracy();
                values.FSPercent = info.Accuracy.FSPercent;
                values.Type = AccuracyType.VerificationLevel;
                AccuracyList.Add(values);
            }
            // The record's grade is swapped for the first list entry with the same FSPercent.
            for (int i = 0; i < AccuracyList.Count; i++)
            {
                if (info.Accuracy.FSPercent == AccuracyList[i].FSPercent)
                {
                    info.Accuracy = AccuracyList[i];
                    break;
                }
            }
            // The service condition, transfer function and sensor type are matched by ID or TypeID
            // in the same way. When nothing matches, the stored object is kept.
            for (int i = 0; i < ServiceConditionList.Count; i++)
            {
                if (info.ServiceCondition.ID == ServiceConditionList[i].ID)
                {
                    info.ServiceCondition = ServiceConditionList[i];
                    break;
                }
            }
            // An Unknown service condition is replaced by the list entry that has the global
            // default ID.
            if (info.ServiceCondition == ServiceConditionType.Unknown && ServiceConditionList != null)
                info.ServiceCondition = ServiceConditionList.Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault(); // 使用条件
            // An empty work medium gets the first list entry.
            if (string.IsNullOrEmpty(info.WorkMeidum)) info.WorkMeidum = WorkMediumList[0];

            for (int i = 0; i < TransferFunctionList.Count; i++)
            {
                if (info.TransferFunction.ID == TransferFunctionList[i].ID)
                {
                    info.TransferFunction = TransferFunctionList[i];
                    break;
                }
            }
            for (int i = 0; i < PressureSensorTypeList.Count; i++)
            {
                if (info.SensorType.TypeID == PressureSensorTypeList[i].TypeID)
                {
                    info.SensorType = PressureSensorTypeList[i];
                    break;
                }
            }
            // The stored test data is re-linked to the current UUT info, then passed through
            // TransformTestDataProvider. The returned message is ignored, and IsCalculation is set
            // to true.
            if (CalRecord.AsFoundData != null)
            {
                CalRecord.AsFoundData.UUTInfo = CalRecord.UUTInfo; //设置数据的ElectricRange ，PressureRange  OutputResolution
                string AsfoundMesg = null;
                CalRecord.AsFoundData = TransformTestDataProvider.Instance.JJG882_2004_TransformTestData(CalRecord.AsFoundData, CalRecord.UUTConfiguration, ref AsfoundMesg);
                CalRecord.CalibrationInfo.IsCalculation = true;
                var jdata = CalRecord.AsFoundData as JJG23_1989_TestData;
            }
            // The as-left data, when present, gets the same re-linking and transform as the
            // as-found data.
            if (CalRecord.AsLeftData != null)
            {
                CalRecord.AsLeftData.UUTInfo = CalRecord.UUTInfo;
                string AsLeftMesg = null;
                CalRecord.AsLeftData = TransformTestDataProvider.Instance.JJG882_2004_TransformTestData(CalRecord.AsLeftData, CalRecord.UUTConfiguration, ref AsLeftMesg);
                CalRecord.CalibrationInfo.IsCalculation = true;
                var jdata1 = CalRecord.AsLeftData as JJG23_1989_TestData;
            }
            // The no-pass text box is shown when the record already holds no-pass text.
            if (!string.IsNullOrEmpty(CalRecord.CalibrationInfo.NoPassContent)) IsShowNoPassContent = true;
            // The command objects are rebuilt so they refer to the record that was just opened.
            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, CalRecord, View);
            ManageTestDataCommand = new ManageTestDataCommandTM(this);
        }


        /// <summary>
        /// 处理用户初始化操作
        /// </summary>
        public override void FormLoad()
        {
            // Runs the base load first. The UUT values are then re-matched to the list instances,
            // because earlier steps can leave objects that are not in the lists.
            base.FormLoad();
            var info = CalRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.IPConvertersInfo;

            // Each FirstOrDefault yields null when no entry matches. For example, a service
            // condition whose ID is missing from ServiceConditionList becomes null.
            if (info != null)
            {
                info.ServiceCondition = ServiceConditionList.Where(t => t.ID == info.ServiceCondition.ID).FirstOrDefault();    // 使用条件
                info.Accuracy = AccuracyList.Where(t => t.FSPercent == info.Accuracy.FSPercent).FirstOrDefault();
                info.SensorType = PressureSensorTypeList.Where(t => t.TypeID == info.SensorType.TypeID).FirstOrDefault();
                info.TransferFunction = TransferFunctionList.Where(t => t.ID == info.TransferFunction.ID).FirstOrDefault();
            }
            // Both data sets get the global grades, and the HasValue flags follow whether each
            // data set exists.
            if (CalRecord.AsFoundData != null)
            {
                CalRecord.AsFoundData.AccuracyGrades = GlobalParam.Instance.IPConverters.Accuracy;
                IsAsFoundDataHasValue = true;

            }
            else
                IsAsFoundDataHasValue = false;
            if (CalRecord.AsLeftData != null)
            {
                CalRecord.AsLeftData.AccuracyGrades = GlobalParam.Instance.IPConverters.Accuracy;
                IsAsLeftDataHasValue = true;

            }
            else
                IsAsLeftDataHasValue = false;
            // Visibility depends only on the item configuration and the service condition, so the
            // second call sets the same flags. That call still applies the status defaults to the
            // as-left data, and a null data set returns at once.
            InitialTestItem(CalRecord.AsFoundData);
            InitialTestItem(CalRecord.AsLeftData);
            // The same work medium fallback, for records that reach the load step without one.
            if (string.IsNullOrEmpty((CalRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.IPConvertersInfo).WorkMeidum)) (CalRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.IPConvertersInfo).WorkMeidum = WorkMediumList[0];
        }

        public override bool Calculate(bool isShowMessage)
        {
            // The no-pass and degrade flags are refreshed only when the base calculation succeeds.
            bool res = base.Calculate(isShowMessage);
            if (res)
            {
                // The expander opens when no-pass text exists or the user is editing it, and the
                // content box follows the expander.
                IsShowNoPassExpander = !string.IsNullOrEmpty(CalRecord.CalibrationInfo.NoPassContent) || IsEditNoPassContent;
                IsShowNoPassContent = IsShowNoPassExpander;
                // As-left data takes precedence over as-found data. Degrade is offered when the
                // chosen data set fails GetIsDataCalcPass.
                JJG23_1989_TestData data;
                if (CalRecord.AsLeftData != null)
                    data = CalRecord.AsLeftData as JJG23_1989_TestData;
                else
                    data = CalRecord.AsFoundData as JJG23_1989_TestData;
                IsShowDegrade = !data.GetIsDataCalcPass();
            }
            return res;
        }

        /// <summary>
        /// Saves the current grade in OriginalAccuracy, then walks AccuracyList in order. At index
        /// i, when the current grade is the same object as entry i, it moves to entry i+1, and it
        /// recalculates on every pass. With grades 0.5, 1.0 and 1.5 and a current grade of 0.5:
        /// index 0 moves to 1.0, and on failure index 1 moves to 1.5, after which the loop ends.
        /// </summary>
        public override void Degrade()
        {
            var info = CalRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.IPConvertersInfo;
            info.OriginalAccuracy = info.Accuracy;
            for (int i = 0; i < AccuracyList.Count - 1; i++)
            {
                if (info.Accuracy == AccuracyList[i])
                {
                    info.Accuracy = AccuracyList[i + 1];
                }
                Calculate(false);
                // The first grade that passes stops the search. The user then confirms it, and any
                // answer other than Yes restores the original grade.
                if (!IsShowDegrade)
                {
                    IsShowCancelDegrade = true;
                    if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADESUCCESS"), info.Accuracy)) != MessageBoxResult.Yes)
                    {
                        IsShowCancelDegrade = false;
                        CancelDegradeNotSave();
                    }
                    else
                    {
                        // Accepting hides the degrade option and keeps OriginalAccuracy, so
                        // cancel-degrade stays available.
                        IsShowDegrade = false;
                    }
                    return;
                }
            }
            // No grade passed, so a failure message is shown and the original grade is restored.
            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADEFAILED"));
            CancelDegradeNotSave();
        }

        public override void CancelDegrade()
        {
            // The grade is restored and recalculated before the base cancel runs.
            CancelDegradeNotSave();
            base.CancelDegrade();
        }
        /// <summary>
        /// Puts back OriginalAccuracy, clears it, hides the cancel option and recalculates without
        /// messages.
        /// </summary>
        private void CancelDegradeNotSave()
        {
            var info = CalRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.IPConvertersInfo;
            info.Accuracy = info.OriginalAccuracy;
            info.OriginalAccuracy = null;
            IsShowCancelDegrade = false;
            Calculate(false);
        }

        public override void NewCalibration()
        {
            // After the base reset, the expander is closed and the calibration mode is taken from
            // the global setting.
            base.NewCalibration();
            IsShowNoPassExpander = false;
            CalRecord.JJGCalibrationMode = GlobalParam.Instance.IsCalibrationMode;
        }

        /// <summary>
        /// Clones the profile of the current test data and passes it to UUTCalProfileHelper along
        /// with the UUT. If the helper reports IsOK, its profile is given to both data sets, and
        /// each set's rows are rebuilt. The as-left and as-found sets then share one profile
        /// object.
        /// </summary>
        public override void NewCalibrationProfile()
        {
            if (CalRecord.TestData == null) return;
            CalibrationProfileBase profile = CalRecord.TestData.Profile.Clone() as IPConvertersCalibrationProfile;
            if (CalRecord.UUTInfo == null) return;
            var uut = CalRecord.UUTInfo.ConvertToUUT();

            UUTCalProfileHelper profileHelper = new UUTCalProfileHelper(uut, profile, true);
            if (!profileHelper.IsOK) return;
            profile = profileHelper.Profile;

            // Rows are rebuilt, so IsCalculation is reset to false and the record must be
            // calculated again.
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

        #region 私有方法
        /// <summary>
        /// Replaces AccuracyList with new PressureAccuracy objects, one per global grade value,
        /// each typed VerificationLevel. Any grade reference held by the record stops matching
        /// until it is re-matched by FSPercent.
        /// </summary>
        private void InitializeAccuracyList()
        {
            AccuracyList = new ObservableCollection<PressureAccuracy>();
            var vals = GlobalParam.Instance.IPConverters.Accuracy.AccuracyList.ToArray();
            for (int i = 0; i < vals.Length; i++)
            {
                var values = new PressureAccuracy();
                values.FSPercent = vals[i];
                values.Type = AccuracyType.VerificationLevel;
                AccuracyList.Add(values);
            }
        }
        //初始化测试数据
        public override TestDataBase InitializeData(TestDataBase data, bool initialAllInfo)
        {
            Cal2.DomainModel.Calibration.UUTInfo.IPConvertersInfo info = CalRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.IPConvertersInfo;
            CalRecord.TestConfiguration.Profile = InitializeProfile(info);

            if (data != null)
            {
                var dataType = data.DataType;
                if (initialAllInfo)
                {
                    data = new JJG23_1989_TestData(CalRecord.UUTInfo,
                       CalRecord.TestConfiguration.Profile, GlobalParam.Instance.IPConverters.Accuracy);
                }
                data.DataType = dataType;
                // The UUT digits come from the resolution, and the reference values get one more
                // digit. For example, if GetDataDigits returns 2 for the resolution, the reference
                // uses 3.
                data.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(info.Resolution);
                data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;
                data.AccuracyGrades = GlobalParam.Instance.IPConverters.Accuracy;
                if (initialAllInfo)
                {
                    InitilizeProfile(data);
                    InitialTestItem(data);
                }
            }
            return data;
        }

        /// <summary>
        /// Always creates new data with status InCalibration and the freshly built profile, then
        /// generates its rows and item statuses.
        /// </summary>
        public override TestDataBase NewTestData(TestDataType dataType)
        {
            Cal2.DomainModel.Calibration.UUTInfo.IPConvertersInfo info = CalRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.IPConvertersInfo;
            CalRecord.TestConfiguration.Profile = InitializeProfile(info);

            TestDataBase data = new JJG23_1989_TestData(CalRecord.UUTInfo,
                       CalRecord.TestConfiguration.Profile, GlobalParam.Instance.IPConverters.Accuracy);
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
        /// 初始化检定特性
        /// </summary>
        private IPConvertersCalibrationProfile InitializeProfile(Cal2.DomainModel.Calibration.UUTInfo.IPConvertersInfo pInfo)
        {
            IPConvertersCalibrationProfile res = new IPConvertersCalibrationProfile();
            if (CalRecord.TestData != null && CalRecord.TestData.Profile != null && CalRecord.TestData.Profile is IPConvertersCalibrationProfile)
            {
                res = CalRecord.TestData.Profile as IPConvertersCalibrationProfile;
                res.ElectricRange = pInfo.InputSignal;
                res.Points = res.AutoDivideSetPoints(CalRecord.UUTConfiguration);
            }
            else
            {
                res.ElectricRange = pInfo.InputSignal;
                res.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                res.SetPointNumber = GlobalParam.Instance.IPConverters.SetPointNumber < 5 ? 5 : GlobalParam.Instance.IPConverters.SetPointNumber;
                res.Points = res.AutoDivideSetPoints(CalRecord.UUTConfiguration);
            }
            return res;
        }
        /// <summary>
        /// 初始化检定数据
        /// </summary>
        protected override void InitilizeProfile(TestDataBase data)
        {
            // Expects JJG23_1989_TestData. Rows are generated for each cycle and then each set
            // point, so 2 cycles of 5 points give 10 rows.
            JJG23_1989_TestData TestData = data as JJG23_1989_TestData;
            TestData.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            TestData.PressureData = new ObservableCollection<RoundTripIPConvertersSetPointData>();
            for (int j = 0; j < data.Profile.Cycles; j++)
            {
                for (int p = 0; p < data.Profile.Points.Count; p++)
                {
                    var setPointData = new RoundTripIPConvertersSetPointData();
                    setPointData.TestData = data;
                    // Each row uses the set point as both its ascending and descending reference.
                    // Its nominal value is the set point converted by EMFToPressure of the current
                    // UUT info.
                    setPointData.CalibrationPoint = new CalibrationPointInfo(TestData.Profile.Points[p].SetPoint);
                    setPointData.AscRefValue = TestData.Profile.Points[p].SetPoint;
                    setPointData.DescRefValue = TestData.Profile.Points[p].SetPoint;
                    setPointData.NominalValue = (CalRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.IPConvertersInfo).EMFToPressure(TestData.Profile.Points[p].SetPoint); ;
                    // SequenceNumber restarts at 1 in every cycle, and CycleIndex counts cycles
                    // from 0. The example yields sequence numbers 1 to 5 twice, with CycleIndex 0
                    // and 1.
                    setPointData.SequenceNumber = p + 1;
                    setPointData.CalibrationPoint.SequenceNumber = p + 1;
                    setPointData.CycleIndex = j;
                    TestData.PressureData.Add(setPointData);
                }
            }
	        //绑定
            InitialBindingPressureData(TestData);
            // New rows have no results yet, so the no-pass expander is closed.
            IsShowNoPassExpander = false;
        }

        /// <summary>
        /// Only configuration items whose ServiceCondition equals the UUT's current one are
        /// considered. Changing the service condition can therefore show or hide items.
        /// </summary>
        private void InitialTestItem(TestDataBase testdata)
        {
            if (testdata == null) return;
            var dialInfo = CalRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.IPConvertersInfo;
            ObservableCollection<CalibrationItem> l = new ObservableCollection<CalibrationItem>();
            // A record without an item configuration gets a deep copy made by a binary serialize
            // and deserialize round trip, so edits do not reach the UUT configuration. Only the
            // items filtered by the current service condition are stored.
            if (CalRecord.CalibrationInfo.CalibrationItemConfig == null)
            {
                l = new ObservableCollection<CalibrationItem>(CalRecord.UUTConfiguration.CalibrationItemList.Where(t => t.ServiceCondition == dialInfo.ServiceCondition));
                CalRecord.CalibrationInfo.CalibrationItemConfig = SerializerFactory.BinaryDeserialize(null, SerializerFactory.BinarySerialize(l)) as ObservableCollection<CalibrationItem>;
            }
            else l = new ObservableCollection<CalibrationItem>(CalRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.ServiceCondition == dialInfo.ServiceCondition));
            var data = testdata as JJG23_1989_TestData;
            CalibrationRecordTestItemStatus res = CalibrationRecordTestItemStatus.Unknown;
            CalibrationItem item = null;
            // An item whose selected status is InCalibration is shown. On a new record, or when
            // the data holds neither Pass nor UnPass, it defaults to Pass. A hidden item takes its
            // status from the configuration, and a missing item leaves the data unchanged.
            item = l.Where(t => t.Code == "AppearanceCheck").FirstOrDefault();
            if (item != null && item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
            {
                IsShowApperanceCheck = Visibility.Visible;
                if (IsNew || (data.TestItemOfAppearanceCheck != CalibrationRecordTestItemStatus.Pass && data.TestItemOfAppearanceCheck != CalibrationRecordTestItemStatus.UnPass))
                {
                    data.TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.Pass;
                    data.IsPassFirstItem = CalibrationRecordTestItemStatus.Pass;
                }
            }
            else
            {
                IsShowApperanceCheck = Visibility.Collapsed;
                if (item != null) data.TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID);
            }

            item = l.Where(t => t.Code == "InsulationResistance").FirstOrDefault();
            if (item != null && item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
            {
                IsShowInsulationResistance = Visibility.Visible;
                if (IsNew || (data.TestItemOfInsulationResistance != CalibrationRecordTestItemStatus.Pass && data.TestItemOfInsulationResistance != CalibrationRecordTestItemStatus.UnPass))
                {
                    data.IsPassInsulationResistanceItem = CalibrationRecordTestItemStatus.Pass;
                    data.TestItemOfInsulationResistance = CalibrationRecordTestItemStatus.Pass;
                }                   
            }
            else
            {
                IsShowInsulationResistance = Visibility.Collapsed;
                if (item != null) data.TestItemOfInsulationResistance = CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID);
            }


            // Hysteresis error follows the same rule, but its default is InCalibration rather than
            // Pass.
            item = l.Where(t => t.Code == "HysteresisError").FirstOrDefault();
            if (item != null && item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
            {
                IsShowHysteresisError = true;
                if (IsNew || (data.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.Pass && data.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.UnPass))
                {
                    data.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                }
            }
            else
            {
                IsShowHysteresisError = false;
                if (item != null) data.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID);
            }
         


            // Air pressure change follows the same rule. Its code must match "Airpressurechange"
            // exactly.
            item = l.Where(t => t.Code == "Airpressurechange").FirstOrDefault();
            if (item != null && item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
            {
                IsShowAirPressureChange = Visibility.Visible;
                if (IsNew || (data.TestItemOfAirPressureChange != CalibrationRecordTestItemStatus.Pass && data.TestItemOfAirPressureChange != CalibrationRecordTestItemStatus.UnPass))
                {
                    data.TestItemOfAirPressureChange = CalibrationRecordTestItemStatus.Pass;
                    data.IsPassAirPressureChange = CalibrationRecordTestItemStatus.Pass;
                }
                    
            }
            else
            {
                IsShowAirPressureChange = Visibility.Collapsed;
                if (item != null) data.TestItemOfAirPressureChange = CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID);
            }

        }

        /// <summary>
        /// Only new records are rebuilt. Edited records keep their stored rows whatever UUT field
        /// changes.
        /// </summary>
        private void RedoInitializeTestData(bool initialAllInfo)
        {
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
        /// Collects every failure into errorMessage instead of stopping at the first, so the user
        /// sees all missing fields at once. The base result counts, but any failed check below
        /// forces false.
        /// </summary>
        public override bool ValidBaseInfo(ref string errorMessage)
        {
            bool res = true;
            res = base.ValidBaseInfo(ref errorMessage);
            var info = CalRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.IPConvertersInfo;
            if (string.IsNullOrEmpty(info.UUTName))
            {
                res = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_UUTNAME") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n";
            }
            if (info.ServiceCondition == ServiceConditionType.Unknown)
            {
                res = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_USECONDITION") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n";
            }
            if (!info.Accuracy.IsValidAccuracy())
            {
                res = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n";
            }
            // The input range is rejected when a bound is NaN, the unit is null, LRV is not below
            // URV, or both bounds are at or below zero. For example, 4 to 20 passes, -5 to 0 fails
            // and -5 to 5 passes.
            if (double.IsNaN(info.InputSignal.LRV) || double.IsNaN(info.InputSignal.URV) || info.InputSignal.Unit == null || (info.InputSignal.LRV < 0 && info.InputSignal.URV <= 0) || info.InputSignal.LRV >= info.InputSignal.URV)
            {
                res = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n";
            }
            // The resolution must be a positive number.
            if (double.IsNaN(info.Resolution) || info.Resolution <= 0)
            {
                res = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_RESOLUTION") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n";
            }
            if (info.SensorType == PressureSensorType.Unknow)
            {
                res = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_PRESSURETYPE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n";

            }
            if (info.TransferFunction == TransferFunction.Unknow)
            {
                res = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_UUT_TRANSFERFUNCTION") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n";

            }
            if (info.OutputSignal == null)
            {
                res = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_OUTPUTSINGAL") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n";

            }
            return res;
        }

        #region 命令响应
        /// <summary>
        /// Resets EstimatedAccuracy to the global default, then refreshes the digits without
        /// rebuilding rows.
        /// </summary>
        private void ResolutionTextChanged()
        {
            var info = CalRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.IPConvertersInfo;
            if (info == null) return;
            info.EstimatedAccuracy = GlobalParam.Instance.IPConverters.DefaultEstimatedAccuracy;
            RedoInitializeTestData(false);
        }

        /// <summary>
        /// Only re-evaluates which test items show and their default statuses.
        /// </summary>
        private void PressureSensorTypeSelectionChanged()
        {
            InitialTestItem(CalRecord.AsFoundData);
            InitialTestItem(CalRecord.AsLeftData);
        }

        /// <summary>
        /// Rebuilds rows only while LRV is below URV, so set points are never divided from a range
        /// that is inverted or empty in the middle of typing.
        /// </summary>
        private void RangeTextChanged()
        {
            if ((CalRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.IPConvertersInfo).InputSignal.LRV < (CalRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.IPConvertersInfo).InputSignal.URV)
            {
                RedoInitializeTestData(true);
            }
        }

        /// <summary>
        /// Refreshes digits and grades without regenerating rows.
        /// </summary>
        private void AccuracySelectionChanged()
        {
            RedoInitializeTestData(false);
        }

        /// <summary>
        /// Rebuilds rows only while the output range's lower pressure is below its upper pressure.
        /// It then asks the UUT info to recompute its resolution.
        /// </summary>
        private void OutputSignalTextChanged()
        {
            if ((CalRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.IPConvertersInfo).OutputSignal.Down.P < (CalRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.IPConvertersInfo).OutputSignal.Up.P)
            {
                RedoInitializeTestData(true);
             
                var info = CalRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.IPConvertersInfo;
                info.GetResolution();  
            }
        }

        /// <summary>
        /// Changing the unit only refreshes digits and grades.
        /// </summary>
        private void OutputSignalUnitSelectionChanged()
        {

                RedoInitializeTestData(false);
        }
        /// <summary>
        /// Requires both the input range and the output range to be in ascending order before a
        /// full rebuild, because the nominal value of each row depends on both.
        /// </summary>
        private void TransferFunctionSelectionChanged()
        {
            if ((CalRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.IPConvertersInfo).InputSignal.LRV < (CalRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.IPConvertersInfo).InputSignal.URV && (CalRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.IPConvertersInfo).OutputSignal.Down.P < (CalRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.IPConvertersInfo).OutputSignal.Up.P)
            {
                RedoInitializeTestData(true);
            }
        }
        /// <summary>
        /// The item list is filtered by service condition, so a change here re-evaluates visibility
        /// and statuses.
        /// </summary>
        private void ServiceConditionSelectionChanged()
        {
            InitialTestItem(CalRecord.AsFoundData);
            InitialTestItem(CalRecord.AsLeftData);
        }

        #endregion

        /// <summary>
        /// 初始化压力点绑定数据集
        /// </summary>
        /// <param name="testData"></param>
        public override void InitialBindingPressureData(TestDataBase testData)
        {
            // Wraps the rows in a ListCollectionView grouped by CycleNumber. Any existing group
            // descriptions are cleared first, so repeated calls never stack groupings.
            if (testData == null) return;
            var jwtTestData = testData as JJG23_1989_TestData;
            if (jwtTestData != null && jwtTestData.PressureData != null)
            {
                // A new view is created on each call. The profile then rounds the calibration
                // point of every row.
                jwtTestData.GroupedTestDataList = new ListCollectionView(jwtTestData.PressureData);
                jwtTestData.GroupedTestDataList.GroupDescriptions.Clear();
                jwtTestData.GroupedTestDataList.GroupDescriptions.Add(new PropertyGroupDescription("CycleNumber"));
            }
            //进行取整。
            testData.Profile.RoundSetPoint(jwtTestData.PressureData.Select(t => t.CalibrationPoint));
          
        }

        #endregion
    }
}
