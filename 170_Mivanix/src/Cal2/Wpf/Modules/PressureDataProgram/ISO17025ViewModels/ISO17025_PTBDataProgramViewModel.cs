using System;
using System.Linq;
using System.IO;
using System.Collections.Generic;
using System.Collections.ObjectModel;


using System.ComponentModel.Composition;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Modules.PressureDataProgram;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.Wpf.Modules.DataProgramBase.DataStruct;
using Cal2.Wpf.Modules.PressureDataProgram.ISOSetDegradeList.ViewModels;
using Cal2.Wpf.Business.Helper;

using Cal2.Wpf.Business.ViewModels;
using Cal2.Wpf.Business.Base.InstrumentRecognizer;

using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase.Configuration;

using Cal2.Wpf.Modules.UncertaintyCenter.ViewModels;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.Uncertainty.EvaluationDatas;

using Cal2.MetrologyBase;

using Cal2.Util;

using Cal2.Metro;

using Cal2.DataAccess.DataClass;
using Cal2.DataAccess;

using Cal2Chart.Helper;

namespace Cal2.Wpf.Modules.PressureDataProgram.ISO17025ViewModels
{
    /// <summary>
    /// 新建、编辑PTB种类型的Note界面的操作交互类(指示装置、电接点压力表、压力表)
    /// 1）送检单位信息设置，读取全局参数中的默认值，并给界面控件赋值
    /// 2）检测结果录入，对检测表格中的信息按照信息设置进行精确度判断
    /// </summary>    
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2DataProgram_ISO17025_PTBDataProgramViewModel")]
    public class ISO17025_PTBDataProgramViewModel : DataProgramViewModelBase
    {
        #region Property
        #region 本界面所需属性及方法
        /// <summary>
        /// Dialog service supplied by the composition container through this import; the
        /// constructor clears it, and the container fills it in after construction, so it is only
        /// usable from FormLoad and the later command handlers, not from the constructor itself.
        /// </summary>
        [Import]
        /// <summary>
        /// 界面显示器类实现导入
        /// 导入接口是：IUIVisualizer
        /// </summary>
        private IUIVisualizer _uiVisualizer = null;

        /// <summary>
        /// Holds the view key assigned in the constructor; the View override hands it back, and the
        /// Manage*CommandTM helpers receive it when they are built.
        /// </summary>
        private string _View = string.Empty;
        /// <summary>
        /// 该模块的View 显示界面必须重写实现
        /// </summary>
        public override string View
        {
            get { return _View; }
        }

        private string _title = string.Empty;
        /// <summary>
        /// 标题
        /// </summary>
        public string Title
        {
            get { return _title; }
            set { SetPropertyValue<string>(ref _title, value, "Title"); }
        }

        /// <summary>
        /// Starts from the global dial-gauge setting and is recomputed whenever IsShowElectricType
        /// is assigned, so an electric-contact gauge turns scale multiplier editing off even when
        /// the global option is on.
        /// </summary>
        private bool _EnableScaleMultiplier = false;

        public bool EnableScaleMultiplier
        {
            get { return _EnableScaleMultiplier; }
            set { SetPropertyValue<bool>(ref _EnableScaleMultiplier, value, "EnableScaleMultiplier"); }
        }

        /// <summary>
        /// Calibration items shown for the record, limited to the FirstCalibration service
        /// condition by InitialTestItem and edited in place through EditCalibrationItemsProfile;
        /// starts empty in the constructor.
        /// </summary>
        private ObservableCollection<CalibrationItem> _CalibrationItemList;
        public ObservableCollection<CalibrationItem> CalibrationItemList
        {
            get { return _CalibrationItemList; }
            set { SetPropertyValue(ref _CalibrationItemList, value, "CalibrationItemList"); }
        }

        /// <summary>
        /// Rebuilt each time a record is initialized or loaded, because it is constructed around
        /// the CalRecord instance current at that moment.
        /// </summary>
        private ManageUUTInfoCommandTM _ManageUUTInfoCommand;
        /// <summary>
        /// 送检单位信息设置编辑对象
        /// </summary>
        public ManageUUTInfoCommandTM ManageUUTInfoCommand
        {
            get { return _ManageUUTInfoCommand; }
            set { SetPropertyValue<ManageUUTInfoCommandTM>(ref _ManageUUTInfoCommand, value, "ManageUUTInfoCommand"); }
        }

        private ManageStandardCommandTM _ManageStandardCommand;
        /// <summary>
        /// 送检标准器信息设置编辑对象
        /// </summary>
        public ManageStandardCommandTM ManageStandardCommand
        {
            get { return _ManageStandardCommand; }
            set { SetPropertyValue<ManageStandardCommandTM>(ref _ManageStandardCommand, value, "ManageStandardCommand"); }
        }

        private ManageLabInfoCommandTM _ManageLabInfoCommand;
        /// <summary>
        /// 送检实验室编辑对象
        /// </summary>
        public ManageLabInfoCommandTM ManageLabInfoCommand
        {
            get { return _ManageLabInfoCommand; }
            set { SetPropertyValue<ManageLabInfoCommandTM>(ref _ManageLabInfoCommand, value, "ManageLabInfoCommand"); }
        }

        private ManageTestDataCommandTM _ManageTestDataCommand;
        /// <summary>
        /// 检测结果编辑对象
        /// </summary>
        public ManageTestDataCommandTM ManageTestDataCommand
        {
            get { return _ManageTestDataCommand; }
            set { SetPropertyValue<ManageTestDataCommandTM>(ref _ManageTestDataCommand, value, "ManageTestDataCommand"); }
        }

        /// <summary>
        /// Filled once in the constructor; its first entry is the default work medium for new
        /// records and for loaded records whose medium is empty.
        /// </summary>
        private ObservableCollection<string> _WorkMediumList;

        /// <summary>
        /// 工作介质
        /// </summary>
        public ObservableCollection<string> WorkMediumList
        {
            get { return _WorkMediumList; }
            set { SetPropertyValue<ObservableCollection<string>>(ref _WorkMediumList, value, "WorkMediumList"); }
        }

        //从压力单位表读取压力单位
        private string[] _UUTRangeUnit;
        /// <summary>
        /// 从压力单位表读取压力单位
        /// </summary>
        public string[] UUTRangeUnit
        {
            get { return _UUTRangeUnit; }
            set { SetPropertyValue<string[]>(ref _UUTRangeUnit, value, "UUTRangeUnit"); }
        }

        //精确度类型（精圈度等级、百分比）
        private List<AccuracyType> _AccuracyTypeList;
        /// <summary>
        /// 精确度类型（精圈度等级、百分比）
        /// </summary>
        public List<AccuracyType> AccuracyTypeList
        {
            get { return _AccuracyTypeList; }
            set { SetPropertyValue<List<AccuracyType>>(ref _AccuracyTypeList, value, "AccuracyTypeList"); }
        }

        //精度等级
        private List<ASMEGradeType> _AccuracyGradeList;
        /// <summary>
        /// 精度等级
        /// </summary>
        public List<ASMEGradeType> AccuracyGradeList
        {
            get { return _AccuracyGradeList; }
            set { SetPropertyValue<List<ASMEGradeType>>(ref _AccuracyGradeList, value, "AccuracyGradeList"); }
        }

        //传感器类型
        private List<PressureSensorType> _PressureSensorTypeList;
        /// <summary>
        /// 传感器类型
        /// </summary>
        public List<PressureSensorType> PressureSensorTypeList
        {
            get { return _PressureSensorTypeList; }
            set { SetPropertyValue<List<PressureSensorType>>(ref _PressureSensorTypeList, value, "PressureSensorTypeList"); }
        }
        #endregion

        #region 本界面所需属性及方法
        private bool _IsShowTappedError = false;
        public bool IsShowTappedError
        {
            get { return _IsShowTappedError; }
            set { SetPropertyValue(ref _IsShowTappedError, value, "IsShowTappedError"); }
        }        

        private bool _IsShowHysteresisError = false;
        public bool IsShowHysteresisError
        {
            get { return _IsShowHysteresisError; }
            set { SetPropertyValue(ref _IsShowHysteresisError, value, "IsShowHysteresisError"); }
        }

        //不同等级可见性
        private System.Windows.Visibility _AccuracyOne;
        public System.Windows.Visibility AccuracyOne
        {
            get { return _AccuracyOne; }
            set { SetPropertyValue<System.Windows.Visibility>(ref _AccuracyOne, value, "AccuracyOne"); }
        }

        //不同等级可见性
        private System.Windows.Visibility _AccuracyTwo;
        public System.Windows.Visibility AccuracyTwo
        {
            get { return _AccuracyTwo; }
            set { SetPropertyValue<System.Windows.Visibility>(ref _AccuracyTwo, value, "AccuracyTwo"); }
        }

        //不同等级可见性
        private System.Windows.Visibility _AccuracyThree;
        public System.Windows.Visibility AccuracyThree
        {
            get { return _AccuracyThree; }
            set { SetPropertyValue<System.Windows.Visibility>(ref _AccuracyThree, value, "AccuracyThree"); }
        }

        //电阻式电接点压力表型号选择列表
        private List<ElectricContactPressureGaugeType> _ElectricPressureGaugeTypeList;
        /// <summary>
        /// 压力表型号选项卡
        /// </summary>
        public List<ElectricContactPressureGaugeType> ElectricPressureGaugeTypeList
        {
            get { return _ElectricPressureGaugeTypeList; }
            set { SetPropertyValue<List<ElectricContactPressureGaugeType>>(ref _ElectricPressureGaugeTypeList, value, "ElectricPressureGaugeTypeList"); }
        }

        //电阻式电接点压力表量程测试类型选择列表
        private List<ElectricContactPressureGaugeAdjustType> _ElectricPressureGaugeAdjustTypeList;
        /// <summary>
        /// 电接点调整方式选项卡
        /// </summary>
        public List<ElectricContactPressureGaugeAdjustType> ElectricPressureGaugeAdjustTypeList
        {
            get { return _ElectricPressureGaugeAdjustTypeList; }
            set { SetPropertyValue<List<ElectricContactPressureGaugeAdjustType>>(ref _ElectricPressureGaugeAdjustTypeList, value, "ElectricPressureGaugeAdjustTypeList"); }
        }

        private bool _IsShowElectricType = false;
        public bool IsShowElectricType
        {
            get { return _IsShowElectricType; }
            // Recomputes EnableScaleMultiplier before storing the flag: with the global option on
            // and the value true, EnableScaleMultiplier becomes false; with the value false it
            // follows the global option.
            set 
            {
                //存在缩放限制
                EnableScaleMultiplier = GlobalParam.Instance.DialPressureGauge.EnableScaleMultiplier && !value;
                SetPropertyValue<bool>(ref _IsShowElectricType, value, "IsShowElectricType");                 
            }
        }

        #region ICommand
        /// <summary>
        /// 界面初始化处理Command
        /// </summary>
        public IDelegateCommand ActivateCommand { get; private set; }

        /// <summary>
        /// 分辨力TextChanged事件
        /// </summary>
        public IDelegateCommand ResolutionTextChangedCommand { get; private set; }

        /// <summary>
        /// 表盘刻度倍率的 ScaleResolutionTextChangedCommand 效果与 ResolutionTextChangedCommand 效果相同
        /// </summary>
        public IDelegateCommand ScaleResolutionTextChangedCommand { get; private set; }

        /// <summary>
        /// 量程 TextChanged
        /// </summary>
        public IDelegateCommand RangeTextChangedCommand { get; private set; }

        /// <summary>
        /// 量程 TextChanged
        /// </summary>
        public IDelegateCommand ScaleRangeTextChangedCommand { get; private set; }

        /// <summary>
        /// 仪表信息 - 量程上下限单位 SelectionChangedCommand
        /// </summary>
        public IDelegateCommand RangeUnitSelectionChangedCommand { get; private set; }

        /// <summary>
        /// 仪表信息 - 准确度 SelectionChangedCommand
        /// </summary>
        public IDelegateCommand AccuracySelectionChangedCommand { get; private set; }

        /// <summary>
        /// 电接点调整方式 SelectionChangedCommand
        /// </summary>
        public IDelegateCommand AdjustTypeChangedCommand { get; private set; }

        /// <summary>
        /// 准确度自定义 命令
        /// </summary>
        public IDelegateCommand CustomAccuracyCommand { get; private set; }

        /// <summary>
        /// Unlike the other commands this one has a public setter; it receives the grid's
        /// SelectionChangedEventArgs so the handler can read the newly added row.
        /// </summary>
        public IDelegateCommand OnAsFoundDataGridSelectionChangedCommand { get; set; }

        public IDelegateCommand OnAsLeftDataGridSelectionChangedCommand { get; set; }

        /// <summary>
        /// 配置校准项目 命令
        /// </summary>
        public IDelegateCommand EditCalibrationItemsProfileCommand { get; private set; }

        #endregion

        #endregion
        #endregion
        #region 构造函数
        /// <summary>
        ///    类的构造函数 初始化ViewModel实例对象
        /// </summary>
        public ISO17025_PTBDataProgramViewModel()
        {
            // Field resets run before the composition container injects imports, so _uiVisualizer
            // stays null until the container sets it after construction.
            _uiVisualizer = null;
            _View = string.Empty;
            _title = string.Empty;
            _EnableScaleMultiplier = false;
            _CalibrationItemList = new ObservableCollection<CalibrationItem>();
            selectedAsFoundSpData = null;
            selectedAsLeftSpData = null;


            // View key that the base class resolves to the visual for this view model.
            _View = "Cal2UI_PressureDataProgram_ISO17025_PTBDataProgramView";

            // FormLoad is what runs when the view raises its activate command, after the record
            // has been set up by one of the two initialization methods.
            ActivateCommand = new DelegateCommand(FormLoad);

            ResolutionTextChangedCommand = new DelegateCommand(ResolutionTextChanged);

            // Scale resolution edits rebuild test data without regenerating profiles, just like
            // plain resolution edits, but skip clearing ResolutionNoMultiplier.
            ScaleResolutionTextChangedCommand = new DelegateCommand(ScaleResolutionTextChanged);

            RangeTextChangedCommand = new DelegateCommand(RangeTextChanged);

            ScaleRangeTextChangedCommand = new DelegateCommand(ScaleRangeTextChanged);

            RangeUnitSelectionChangedCommand = new DelegateCommand(RangeUnitSelectionChanged);

            AccuracySelectionChangedCommand = new DelegateCommand(AccuracySelectionChanged);

            AdjustTypeChangedCommand = new DelegateCommand(AdjustTypeChanged);

            CustomAccuracyCommand = new DelegateCommand(CustomAccuracy);

            // Both grid handlers are typed commands so they get the SelectionChangedEventArgs and
            // can take the first added row as the selected set point.
            OnAsFoundDataGridSelectionChangedCommand = new DelegateCommand<System.Windows.Controls.SelectionChangedEventArgs>(OnAsFoundDataGridSelectionChanged);

            OnAsLeftDataGridSelectionChangedCommand = new DelegateCommand<System.Windows.Controls.SelectionChangedEventArgs>(OnAsLeftDataGridSelectionChanged);
            // CanExecute is tied to IsEnableEdit, so the calibration item editor is unavailable
            // when the record is read-only.
            EditCalibrationItemsProfileCommand = new DelegateCommand(EditCalibrationItemsProfile, ()=>IsEnableEdit);

            #region Read from Instrument File
            // Lookup lists are loaded once per instance here, before any record is attached,
            // because InitializeCalibrationRecord and CreateByCalibrationRecord read their first
            // entries as defaults.
            UUTRangeUnit = PressureUnit.GetPressureUnitValues();

            //工作介质
            WorkMediumList = WorkMediumHelper.GetDialPressurePressureGaugeData();

            //电阻式电接点压力表型号选择列表
            ElectricPressureGaugeTypeList = ElectricContactPressureGaugeType.GetElectricContactPressureGaugeTypeItems();

            //电阻式电接点压力表量程测试类型选择列表
            ElectricPressureGaugeAdjustTypeList = ElectricContactPressureGaugeAdjustType.GetElectricContactPressureGaugeAdjustTypeItems();

            //传感器类型
            PressureSensorTypeList = PressureSensorType.GetAllSensorTypes();

            AccuracyGradeList = ASMEGradeType.GetAllGradeTypes();

            // Customer list comes straight from the data access layer and is materialized with
            // ToList so later reads do not query again.
            CustomerList = CustomerDAO.GetData().ToList();

            #endregion

            #region Default Value, Assignment Once Only

            // Initial value only; IsShowElectricType later overrides it for electric-contact
            // gauges.
            EnableScaleMultiplier = GlobalParam.Instance.DialPressureGauge.EnableScaleMultiplier;

            // The error graph button is shown and the degrade-list option hidden until an accuracy
            // of type FullSpan turns it on.
            IsShowErrorGraphButton = true;
            IsShowSetDegradeList = false;

            #endregion
           

        }
        #endregion 构造函数
        #region 业务逻辑方法

            #region 实例化Note实体对象
                /// <summary>
                /// 新建校准记录(此方法只做实例化Record实体对象)
                /// </summary>
                /// <param name="record">CalibrationRecord</param>
        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            // The base call creates CalRecord from the record; the UUTInfo set just after is
            // replaced again in the electric-contact branch below.
            base.InitializeCalibrationRecord(record);
            CalRecord.UUTInfo = new DialPressureGaugeInfo();

            // The accuracy types come from the record's UUT configuration, so the type choices
            // differ per configuration, and the list must be ready before the defaults below take
            // its first entry.
            AccuracyTypeList = record.UUTConfiguration.GetAccuracyTypeList();

            // When last-time calibration data for this UUT type and configuration is loaded, the
            // defaults in this block are skipped and only multiplier fields may be reset.
            if (!GetLastTimeCalibrationData(CalRecord.UUTConfiguration.UUTTypeID, CalRecord.UUTConfiguration.ID))
            {
                CalRecord.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>();

                #region 压力表
                // Ordinary dial gauges keep the DialPressureGaugeInfo created above; defaults are
                // a 0–100 kPa range, the first work medium, first accuracy type at 0.1 FSPercent,
                // first grade and first sensor type.
                if (CalRecord.UUTConfiguration.CurrentUUTType.UUTTypeID != UUTTypeConstant.P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE)
                {
                    var pinfo = CalRecord.UUTInfo as DialPressureGaugeInfo;
                    pinfo.UUTType = CalRecord.UUTConfiguration.CurrentUUTType;

                    pinfo.WorkMeidum = WorkMediumList.FirstOrDefault();
                    pinfo.Range.Down.P = 0;
                    pinfo.Range.Down.Unit = PressureUnit.kPa;
                    pinfo.Range.Up.P = 100;
                    pinfo.Range.Up.Unit = PressureUnit.kPa;

                    // The overall range unit follows the lower limit's unit, here kPa.
                    pinfo.Range.Unit = pinfo.Range.Down.Unit;

                    pinfo.Accuracy = new PressureAccuracy();
                    pinfo.Accuracy.Type = AccuracyTypeList.FirstOrDefault();
                    pinfo.Accuracy.FSPercent = 0.1;
                    pinfo.Accuracy.Grade = AccuracyGradeList.FirstOrDefault();

                    pinfo.EstimatedAccuracy = GlobalParam.Instance.DialPressureGauge.DefaultEstimatedAccuracy;
                    pinfo.SensorType = PressureSensorTypeList.FirstOrDefault();
                }
                #endregion
                #region 电阻式电接点压力表
                else
                {
                    // Electric-contact gauges get their own info object, so anything set on the
                    // earlier DialPressureGaugeInfo is discarded; each list default is guarded
                    // against a null or empty list.
                    CalRecord.UUTInfo = new ElectricContactPressureGaugeInfo();

                    CalRecord.UUTInfo.UUTType = CalRecord.UUTConfiguration.CurrentUUTType;
                    var pinfo = CalRecord.UUTInfo as ElectricContactPressureGaugeInfo;

                    if (ElectricPressureGaugeTypeList != null && ElectricPressureGaugeTypeList.Count > 0)
                    {
                        pinfo.InstrumentType = ElectricPressureGaugeTypeList[0];
                    }
                    if (ElectricPressureGaugeAdjustTypeList != null && ElectricPressureGaugeAdjustTypeList.Count > 0)
                    {
                        pinfo.ElectricContactAdjustType = ElectricPressureGaugeAdjustTypeList[0];
                    }
                    if (WorkMediumList != null && WorkMediumList.Count > 0)
                        pinfo.WorkMeidum = WorkMediumList[0];

                    pinfo.Range.Down.P = 0;
                    pinfo.Range.Down.Unit = PressureUnit.kPa;
                    pinfo.Range.Up.P = 100;
                    pinfo.Range.Up.Unit = PressureUnit.kPa;

                    pinfo.Range.Unit = pinfo.Range.Down.Unit;
                    // Called after the range is set so the derived resolution is based on the
                    // 0–100 kPa default range.
                    pinfo.GetResolution();

                    pinfo.EstimatedAccuracy = GlobalParam.Instance.DialPressureGauge.DefaultEstimatedAccuracy;
                }
                #endregion
            }
            else
            {
                // With the global multiplier option off, values carried from the previous record
                // that were stored before a multiplier are dropped and the multiplier set to 1, so
                // the range and resolution shown are used directly.
                if (!GlobalParam.Instance.DialPressureGauge.EnableScaleMultiplier
                    && CalRecord.UUTInfo is DialPressureGaugeInfo)
                {
                    //当没有开启倍率功能时，清空原先的倍率前的量程等信息
                    var uutInfo = (CalRecord.UUTInfo as DialPressureGaugeInfo);
                    uutInfo.RangeDownNoMultiplier = null;
                    uutInfo.RangeUpNoMultiplier = null;
                    uutInfo.ResolutionNoMultiplier = null;
                    uutInfo.ScaleMultiplier = 1;
                }
            }

            // Clearing OriginalAccuracy means a new record starts with no pending degrade to
            // cancel.
            var uutinfo = CalRecord.UUTInfo as DialPressureGaugeInfo;
            uutinfo.OriginalAccuracy = null;

            #region Initial IndustryNormList
            // Industry norms are copied from the UUT configuration into serializable form; the
            // first one, if any, becomes the record's norm code and name.
            CalRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
            for (int i = 0; i < CalRecord.UUTConfiguration.IndustryNorms.Count; i++)
            {
                SerializableIndustryNorm info = new SerializableIndustryNorm(CalRecord.UUTConfiguration.IndustryNorms.ToList()[i]);
                CalRecord.CalibrationInfo.IndustryNormList.Add(info);
            }

            if(CalRecord.CalibrationInfo.IndustryNormList != null && CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                this.CalRecord.CalibrationInfo.IndustryNormCode = this.CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                this.CalRecord.CalibrationInfo.IndustryNormName = this.CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }

            #endregion
            // The record number is generated from calibration and UUT info; the certificate number
            // starts empty for a new record.
            SetRecordNo(CalRecord.CalibrationInfo, CalRecord.UUTInfo);
            CalRecord.CalibrationInfo.CertificateNo = "";

            // Must run before the due date below, which reads CalIntervalValue.Value and the
            // interval date type that this call prepares.
            InitializeCalibrationInterval();


            CalRecord.CalibrationInfo.CalibrationDate = DateTime.Now;
            CalRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
            // Due date is derived from today's calibration date plus the interval; for example an
            // interval value of 12 with a month-based date type would land one year after today.
            CalRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(
                CalRecord.CalibrationInfo.CalibrationDate,
                CalRecord.CalibrationInfo.CalIntervalValue.Value,
                CalRecord.CalibrationInfo.CalIntervalDateTypeObject);
            CalRecord.CalibrationInfo.VerificationDate = null;
            CalRecord.CalibrationInfo.ReceivedDate = CalRecord.UUTInfo.ReceivedDate;
            // Environment info is loaded into CalibrationInfo, the logged-in user becomes the
            // verifier, and audit and upload state are cleared so the new record starts unaudited.
            GlobalDAO.GetEnvironmentInfo(CalRecord.CalibrationInfo);
            CalRecord.CalibrationInfo.Verifier = GlobalParam.Instance.LoginUser.FullName;
            CalRecord.CalibrationInfo.Auditor = null;
            CalRecord.CalibrationInfo.AuditStatus = null;
            CalRecord.CalibrationInfo.UploadStatus = null;
            CalRecord.CalibrationInfo.UploadDate = null;
            CalRecord.CalibrationInfo.LabInfo = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);

            // The new collection holds the same item objects as the configuration list, so the
            // record gets its own list while the items themselves are shared.
            CalRecord.CalibrationInfo.CalibrationItemConfig = new ObservableCollection<CalibrationItem>(CalRecord.UUTConfiguration.CalibrationItemList);
            CalRecord.CalibrationInfo.BusinessType = BusinessType.Calibration;
            CalRecord.CalibrationInfo.CalFee = CalRecord.UUTInfo.CalFee;

            // Assigning this also sets EnableScaleMultiplier through the property setter.
            IsShowElectricType = (CalRecord.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE);

            // The as-found set is built here, but InitializeData with initialAllInfo true replaces
            // it with a fresh instance and a regenerated profile. AsLeftData is not the same
            // reference at this point, so the rebuilt set is typed AsFound.
            CalRecord.AsFoundData = new ISO17025_DialPressureGauge_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, GlobalParam.Instance.DialPressureGauge.Accuracy);
            CalRecord.AsFoundData.DataType = TestDataType.AsFound;
            CalRecord.AsFoundData = InitializeData(CalRecord.AsFoundData, true);

            // The command helpers capture CalRecord, so they are created only after UUTInfo and
            // the test data are final.
            this.ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, CalRecord, this.View);
            this.ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, CalRecord, this.View);
            this.ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, CalRecord, this.View);
            this.ManageTestDataCommand = new ManageTestDataCommandTM(this);

            if (CalRecord.UUTConfiguration.CurrentUUTType.UUTTypeID != UUTTypeConstant.P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE)
                Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ISO_NEWDIALGAUGECALRECORD");
            else Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ISO_NEWELECTRICCONTACTDIALGAUGECALRECORD");

            #region Initial UUT Info
            // Runs on every path, including when last-time data was loaded. It resets accuracy to
            // the first type with FSPercent 1.0, sets sensor type and medium to their first
            // entries, and derives the resolution again.
            var pgi = CalRecord.UUTInfo as DialPressureGaugeInfo;
            if (AccuracyTypeList != null && AccuracyTypeList.Count > 0)
            {

                pgi.Accuracy = new PressureAccuracy() { Type = AccuracyTypeList[0], FSPercent = 1.0 };
            }
            if (PressureSensorTypeList != null && PressureSensorTypeList.Count > 0)
            {
                pgi.SensorType = PressureSensorTypeList[0];
            }
            if (WorkMediumList != null && WorkMediumList.Count > 0)
                pgi.WorkMeidum = WorkMediumList[0];

            pgi.GetResolution();
            #endregion
        }

        /// <summary>
        ///  使用现有记录初始化一个 CalibrationRecord
        /// </summary>
        /// <param name="record"></param>
        public override void CreateByCalibrationRecord(CalibrationRecord record)
        {
            // Marks the record as existing, which makes RedoInitializeTestData skip later rebuilds
            // on text and selection changes.
            IsNew = false;

            CalRecord = record;

            // The title resource depends on whether the configured UUT type is the
            // electric-contact gauge.
            if (CalRecord.UUTConfiguration.CurrentUUTType.UUTTypeID != UUTTypeConstant.P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE)
            {
                Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ISO_EDITDIALGAUGECALRECORD");
            }
            else
            {
                var einfo = CalRecord.UUTInfo as ElectricContactPressureGaugeInfo;
                Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_EDITELECTRICCONTACTDIALGAUGECALRECORD");

                // Stored gauge and adjust types are swapped for the matching list instances by ID
                // so the selectors show them selected; if no ID matches, the stored object is
                // kept.
                for (int i = 0; i < ElectricPressureGaugeTypeList.Count; i++)
                {
                    if (einfo.InstrumentType.ID == ElectricPressureGaugeTypeList[i].ID)
                    {
                        einfo.InstrumentType = ElectricPressureGaugeTypeList[i];
                        break;
                    }
                }

                for (int i = 0; i < ElectricPressureGaugeAdjustTypeList.Count; i++)
                {
                    if (einfo.ElectricContactAdjustType.ID == ElectricPressureGaugeAdjustTypeList[i].ID)
                    {
                        einfo.ElectricContactAdjustType = ElectricPressureGaugeAdjustTypeList[i];
                        break;
                    }
                }
            }

            // Accuracy lists are reloaded for this record's configuration before accuracy values
            // are normalized later in FormLoad.
            InitializeAccuracyList(record);

            if (record.AsFoundData != null || record.AsFoundData is DialPressureGauge_TestData)
            {
                // The stored as-found set is replaced by the helper's transformed result; later
                // steps read it through ISO17025_DialPressureGauge_TestData casts.
                record.AsFoundData = TestDataToISODataTransferHelper.GetTransformTestData(record.AsFoundData);
            }
            if (record.AsLeftData != null || record.AsLeftData is DialPressureGauge_TestData)
            {
                record.AsLeftData = TestDataToISODataTransferHelper.GetTransformTestData(record.AsLeftData);
            }

            // CalRecord is assigned again after the test data sets on the record were swapped.
            CalRecord = record;

            var pinfo = CalRecord.UUTInfo as DialPressureGaugeInfo;

            // Units are rebuilt from their stored string form SUnit, and the range unit follows
            // the lower limit.
            pinfo.Range.Down.Unit = Unit.GetUnit(pinfo.Range.Down.SUnit);
            pinfo.Range.Up.Unit = Unit.GetUnit(pinfo.Range.Up.SUnit);
            pinfo.Range.Unit = pinfo.Range.Down.Unit;

            // An empty stored medium falls back to the first entry of WorkMediumList.
            if (string.IsNullOrEmpty(pinfo.WorkMeidum))
                pinfo.WorkMeidum = WorkMediumList[0];

            // A failed stored result shows the degrade action; a stored OriginalAccuracy means a
            // degrade is in effect and can be cancelled; FullSpan accuracy enables the degrade
            // list.
            if (CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.UnPass)
            {
                this.IsShowDegrade = true;
            }

            if(pinfo.OriginalAccuracy != null)
            {
                this.IsShowCancelDegrade = true;
            }

            if(pinfo.Accuracy.Type == AccuracyType.FullSpan)
            {
                this.IsShowSetDegradeList = true;
            }

            if (this.CalRecord.CalibrationInfo.IndustryNormList != null && this.CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                this.CalRecord.CalibrationInfo.IndustryNormCode = this.CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                this.CalRecord.CalibrationInfo.IndustryNormName = this.CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }

            #region Initial SensorType
            // The sensor type is re-linked to the list instance with the same TypeID; with no
            // match it becomes null.
            pinfo.SensorType = PressureSensorTypeList.Where(t => t.TypeID == pinfo.SensorType.TypeID).FirstOrDefault();
            #endregion


            #region Initial Test Item Binding
            // Each set is linked to the current UUTInfo and recalculated; the as-left block runs
            // second, so when both exist the as-left result is the one left in CalibrationResult.
            if (CalRecord.AsFoundData != null)
            {
                CalRecord.AsFoundData.UUTInfo = CalRecord.UUTInfo;
                CalRecord.AsFoundData.Calculate();

                CalRecord.CalibrationInfo.CalibrationResult = CalRecord.AsFoundData.TestResult;
            }
            if (CalRecord.AsLeftData != null)
            {
                CalRecord.AsLeftData.UUTInfo = CalRecord.UUTInfo;
                CalRecord.AsLeftData.Calculate();

                CalRecord.CalibrationInfo.CalibrationResult = CalRecord.AsLeftData.TestResult;
            }
            #endregion

            (CalRecord.AsFoundData as ISO17025_DialPressureGauge_TestData)?.FillOutNotTapppedDataWithTappedData();
            (CalRecord.AsLeftData as ISO17025_DialPressureGauge_TestData)?.FillOutNotTapppedDataWithTappedData();

            // Command helpers are recreated around the final CalRecord instance.
            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, CalRecord, View);
            ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageTestDataCommand = new ManageTestDataCommandTM(this);

            // Each export flag is true when at least one set point in that set has an image and
            // the global image option is on, as decided by HasImage.
            if (CalRecord.AsFoundData as ISO17025_DialPressureGauge_TestData != null)
            {
                IsShowAsFoundExportReadingImage = ((CalRecord.AsFoundData as ISO17025_DialPressureGauge_TestData != null) ? (CalRecord.AsFoundData as ISO17025_DialPressureGauge_TestData).PressureData.Any(t => HasImage(t)) : false);
            }
            if (CalRecord.AsLeftData as ISO17025_DialPressureGauge_TestData != null)
            {
                IsShowAsLeftExportReadingImage = ((CalRecord.AsLeftData as ISO17025_DialPressureGauge_TestData != null) ? (CalRecord.AsLeftData as ISO17025_DialPressureGauge_TestData).PressureData.Any(t => HasImage(t)) : false);
            }
            // The feedback option shows when either set has reading images.
            IsShowRecordDataFeedback = IsShowAsFoundExportReadingImage || IsShowAsLeftExportReadingImage;
        }

        /// <summary>
        /// 窗口初始化
        /// </summary>
        public override void FormLoad()
        {
            // Accuracy type and sensor type are re-linked to the list instances by TypeID so the
            // selectors match; a missing match yields null.
            var pti = CalRecord.UUTInfo as DialPressureGaugeInfo;
            if (pti != null)
            {
                pti.Accuracy.Type = AccuracyTypeList.Where(t => t.TypeID == pti.Accuracy.Type.TypeID).FirstOrDefault();
                pti.SensorType = PressureSensorTypeList.Where(t => t.TypeID == pti.SensorType.TypeID).FirstOrDefault();
            }

            // The HasValue flags follow whether each set exists, and existing sets get their
            // calibration items initialized.
            if (CalRecord.AsFoundData == null)
            {
                IsAsFoundDataHasValue = false;
            }
            else
            {
                IsAsFoundDataHasValue = true;

                InitialTestItem(CalRecord.AsFoundData);
            }

            if (CalRecord.AsLeftData == null)
            {
                IsAsLeftDataHasValue = false;
            }
            else
            {
                IsAsLeftDataHasValue = true;

                InitialTestItem(CalRecord.AsLeftData);
            }

            // For electric-contact gauges the electric section follows the profile's
            // EnableElectricContactPointTestItem flag.
            if (pti is ElectricContactPressureGaugeInfo && CalRecord != null && CalRecord.TestData != null && CalRecord.TestData.Profile != null)
                IsShowElectricType = ((CalRecord.TestData.Profile) as ElectricContactPressureGaugeCalibrationProfile).EnableElectricContactPointTestItem;

            // Passing false normalizes accuracy and visibility without rebuilding the test data.
            AccuracySelectionChanged(false);
            CalRecord.JJGCalibrationMode = true;
            base.FormLoad();
            string tempstr = string.Empty;

            // If pre-calculation checks or base info validation fail, the record is reset to
            // InCalibration and no chart is drawn; the collected error text is discarded here.
            if (!ValidBeforeCalculation() || !ValidBaseInfo(ref tempstr))
            {
                CalRecord.CalibrationInfo.CalibrationResult = CalibrationRecordTestItemStatus.InCalibration;
            }
            else
            {
                RefreshErrorLineData();
            }

        }

        /// <summary>
        /// 自动计算
        /// </summary>
        /// <returns></returns>
        public override bool Calculate(bool isShowMessage)
        {
            // Custom accuracy must cover exactly the range: Range.Down.P has to equal the smallest
            // RangeMin and Range.Up.P the largest RangeMax of the segments. For example, range
            // 0–100 with segments 0–50 and 50–100 passes, while segments 0–50 and 50–80 stop here
            // with false and the base calculation does not run.
            var pinfo = CalRecord.UUTInfo as DialPressureGaugeInfo;

            if (pinfo.Accuracy.Type == AccuracyType.Custom)
            {
                if (pinfo.Range.Down.P != pinfo.Accuracy.SegmentAccuracy.AccuracyItems.Min(item => item.RangeMin)
                    || pinfo.Range.Up.P != pinfo.Accuracy.SegmentAccuracy.AccuracyItems.Max(item => item.RangeMax))
                {
                    if (isShowMessage)
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_UUT_CUSTOMACCURACYNOTMATCHRANGE"));
                    return false;
                }
            }

            var ret = base.Calculate(isShowMessage);

            // For non-custom accuracy the degrade button follows the pass state of the as-left set
            // when present, otherwise the as-found set; a failing set shows it.
            if (pinfo.Accuracy.Type != AccuracyType.Custom)
            {
                TestDataBase testdata;
                if (CalRecord.AsLeftData != null)
                {
                    testdata = CalRecord.AsLeftData as ISO17025_DialPressureGauge_TestData;
                }
                else
                {
                    testdata = CalRecord.AsFoundData as ISO17025_DialPressureGauge_TestData;
                }
                this.IsShowDegrade = !testdata.GetIsDataCalcPass();
            }            

            return ret;
        }

        public override void Degrade()
        {
            // Saves the current accuracy into OriginalAccuracy, lowers it one step, recalculates,
            // and asks the user to keep the result if it now passes. Yes keeps it through the base
            // cancel path; No restores it. A Grade accuracy gets one step: the grade after the
            // current one in AccuracyGradeList, and no change when it is already last.
            var pinfo = CalRecord.UUTInfo as DialPressureGaugeInfo;

            if (pinfo.Accuracy.Type == AccuracyType.Grade)
            {
                pinfo.OriginalAccuracy = new PressureAccuracy();
                pinfo.OriginalAccuracy.Grade = pinfo.Accuracy.Grade;


                for (int i = 0; i < AccuracyGradeList.Count - 1; i++)
                {
                    if (pinfo.Accuracy.Grade == AccuracyGradeList[i])
                    {
                        pinfo.Accuracy.Grade = AccuracyGradeList[i + 1];
                        break;
                    }
                }

                Calculate(false);

                if (!this.IsShowDegrade)
                {
                    this.IsShowCancelDegrade = true;
                    if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADESUCCESS"), pinfo.Accuracy)) == System.Windows.MessageBoxResult.Yes)
                    {
                        this.IsShowDegrade = false;
                        base.CancelDegrade();
                    }                        
                    else
                    {
                        this.IsShowCancelDegrade = false;
                        CancelDegradeNotSave();
                    }                       
                    return;
                }
            }
            else if (pinfo.Accuracy.Type == AccuracyType.FullSpan)
            {
                DialSetDegradeListViewModel dialDegradeVM = new DialSetDegradeListViewModel();
                pinfo.OriginalAccuracy = new PressureAccuracy();
                pinfo.OriginalAccuracy.FSPercent = pinfo.Accuracy.FSPercent;

                for (int i = 0; i < dialDegradeVM.DialAccuracyList.Count - 1; i++)
                {
                    if (pinfo.Accuracy.FSPercent >= dialDegradeVM.DialAccuracyList[i])
                    {
                        pinfo.Accuracy.FSPercent = dialDegradeVM.DialAccuracyList[i + 1];
                    }

                    Calculate(false);

                    if (!this.IsShowDegrade)
                    {
                        this.IsShowCancelDegrade = true;
                        // The accuracy text for the prompt drops the "±(" prefix and ")" so only
                        // the percentage wording is shown.
                        if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADESUCCESS"), pinfo.Accuracy.ToString().Replace("±(", "").Replace(")", ""))) == System.Windows.MessageBoxResult.Yes)
                        {
                            this.IsShowDegrade = false;
                            base.CancelDegrade();
                        }                        
                        else
                        {
                            this.IsShowCancelDegrade = false;
                            CancelDegradeNotSave();
                        }                        
                        return;
                    }
                }
            }

            //降准提示信息
            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADEFAILED"));
            CancelDegradeNotSave();

        }

        /// <summary>
        /// Restores the original accuracy first, then lets the base class complete the cancel.
        /// </summary>
        public override void CancelDegrade()
        {
            CancelDegradeNotSave();
            base.CancelDegrade();
        }

        /// <summary>
        /// Restores FSPercent or Grade from OriginalAccuracy, so it expects OriginalAccuracy to be
        /// set for those two types. It then clears OriginalAccuracy, hides the cancel action and
        /// recalculates, which resets IsShowDegrade for non-custom accuracy.
        /// </summary>
        private void CancelDegradeNotSave()
        {
            var pinfo = CalRecord.UUTInfo as DialPressureGaugeInfo;

            if (pinfo.Accuracy.Type == AccuracyType.FullSpan)
            {
                pinfo.Accuracy.FSPercent = pinfo.OriginalAccuracy.FSPercent;
            }

            if (pinfo.Accuracy.Type == AccuracyType.Grade)
            {
                pinfo.Accuracy.Grade = pinfo.OriginalAccuracy.Grade;
            }
            pinfo.OriginalAccuracy = null;
            this.IsShowCancelDegrade = false;
            Calculate(false);

        }

        /// <summary>
        /// Opens the degrade-list dialog with a fresh view model; its result is not used here.
        /// </summary>
        public override void SetDegradeList()
        {
            DialSetDegradeListViewModel viewModel = new DialSetDegradeListViewModel();
            _uiVisualizer.ShowDialog("Cal2UI_PressureDataProgram_ISO17025_PTBDataProgramSetDegradeListView", viewModel);
        }
        /// <summary>
        /// After the base resets the calibration, degrade actions are hidden and both sets get
        /// their calibration items set up again.
        /// </summary>
        public override void NewCalibration()
        {
            base.NewCalibration();

            this.IsShowDegrade = false;
            this.IsShowCancelDegrade = false; 
            InitialTestItem(CalRecord.AsLeftData);
            InitialTestItem(CalRecord.AsFoundData);
        }

        public override void NewCalibrationProfile()
        {
            // Nothing happens without test data or UUT info; the profile is cloned so the editor
            // does not change the live profile until it is accepted.
            if (CalRecord.TestData == null)
                return;

            CalibrationProfileBase profile = CalRecord.TestData.Profile.Clone() as PressureCalibrationProfile;

            if (CalRecord.UUTInfo == null)
                return;

            var uut = CalRecord.UUTInfo.ConvertToUUT();
            var enableClearOldResult = true;

            // Old results may be cleared only when the record is not already Pass or UnPass.
            if (this.CalRecord.CalibrationInfo != null
                && (this.CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.Pass
                || this.CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.UnPass))
                enableClearOldResult = false;

            // The helper runs the profile editor; when the user does not confirm, IsOK is false
            // and nothing is applied.
            var uutCalProfileHelper = new Cal2.Wpf.Business.Helper.UUTCalProfileHelper(uut, profile, true, enableClearOldResult, MyViewWindow);
            if (!uutCalProfileHelper.IsOK)
                return;
            profile = uutCalProfileHelper.Profile;

            if (profile is ElectricContactPressureGaugeCalibrationProfile)
                IsShowElectricType = (profile as ElectricContactPressureGaugeCalibrationProfile).EnableElectricContactPointTestItem;

            // Both sets receive the same edited profile object, go back to InCalibration, and get
            // the electric reading error item enabled or marked NotCalibration to match the
            // electric section. Their set points are then rebuilt, and the chart is refreshed
            // afterwards.
            CalRecord.CalibrationInfo.IsCalculation = false;
            if (CalRecord.AsLeftData != null)
            {
                CalRecord.AsLeftData.TestResult = CalibrationRecordTestItemStatus.InCalibration;
                CalRecord.AsLeftData.Profile = profile;

                var tdata = CalRecord.AsLeftData as ISO17025_DialPressureGauge_TestData;

                tdata.TestItemOfElectricContactReadingError = IsShowElectricType ? CalibrationRecordTestItemStatus.InCalibration : CalibrationRecordTestItemStatus.NotCalibration;
                tdata.IsCheckElectricContactReadingError = IsShowElectricType;
                InitilizeProfile(CalRecord.AsLeftData);
            }
            if (CalRecord.AsFoundData != null)
            {
                CalRecord.AsFoundData.TestResult = CalibrationRecordTestItemStatus.InCalibration;
                CalRecord.AsFoundData.Profile = profile;

                var tdata = CalRecord.AsFoundData as ISO17025_DialPressureGauge_TestData;
                
                tdata.TestItemOfElectricContactReadingError = IsShowElectricType ? CalibrationRecordTestItemStatus.InCalibration : CalibrationRecordTestItemStatus.NotCalibration;
                tdata.IsCheckElectricContactReadingError = IsShowElectricType;
                InitilizeProfile(CalRecord.AsFoundData);
            }
            RefreshErrorLineData();
        }

        /// <summary>
        /// Opens the item editor on CalibrationItemList; after OK, both sets get their items
        /// reapplied from the edited list.
        /// </summary>
        public void EditCalibrationItemsProfile()
        {
            EditCalibrationItemListViewModel viewModel = new Cal2.Wpf.Business.ViewModels.EditCalibrationItemListViewModel(this.CalibrationItemList, this.IsEnableEdit);

            var result = _uiVisualizer.ShowDialog("Cal2UI_CalibrationItemSettingsView", viewModel,MyViewWindow);
            if (result.HasValue && result.Value)
            {
                InitialTestItem(CalRecord.AsLeftData);
                InitialTestItem(CalRecord.AsFoundData);
            }
        }

        #region Binding TestItemStatus with TestItemCode
        #region Binding May By Invoked At Some Events
        /// <summary>
        /// Binding Test Item With Code Based on TestData in TestStroke
        /// </summary>
        /// <param name="testDataBase"></param>
        /// <returns>Binding Success</returns>
        public override bool BindingTestItemWithCode(TestDataBase testDataBase)
        {
            // Links each test item's WithCode status to the matching status property through a
            // lambda; returns false for sets of any other type so the caller knows nothing was
            // bound.
            var testData = (testDataBase as ISO17025_DialPressureGauge_TestData);

            if (testData == null)
            {
                return false;
            }


            #region 
            testData.TestItemOfReadingErrorWithCode.TestItemStatusBinding(() => testData.TestItemOfReadingError);
            testData.TestItemOfTappedChangesWithCode.TestItemStatusBinding(() => testData.TestItemOfTappedChanges);
            testData.TestItemOfHysteresisErrorWithCode.TestItemStatusBinding(() => testData.TestItemOfHysteresisError);
            testData.TestItemOfElectricContactReadingErrorWithCode.TestItemStatusBinding(() => testData.TestItemOfElectricContactReadingError);
            testData.TestItemOfElectricContactDifferentialGapErrorWithCode.TestItemStatusBinding(() => testData.TestItemOfElectricContactDifferentialGapError);
            #endregion
            return true;
        }
        /// <summary>
        /// Undoes the five status bindings made by BindingTestItemWithCode; other set types are
        /// ignored.
        /// </summary>
        protected override void UnBindingTestItemStatus(TestDataBase testDataBase)
        {
            var testData = (testDataBase as ISO17025_DialPressureGauge_TestData);
            if (testData != null)
            {
                testData.TestItemOfReadingErrorWithCode.TestItemStatusUnBinding();
                testData.TestItemOfTappedChangesWithCode.TestItemStatusUnBinding();
                testData.TestItemOfHysteresisErrorWithCode.TestItemStatusUnBinding();
                testData.TestItemOfElectricContactReadingErrorWithCode.TestItemStatusUnBinding();
                testData.TestItemOfElectricContactDifferentialGapErrorWithCode.TestItemStatusUnBinding();
            }
        }
        #endregion
        #endregion
        /// <summary>
        /// Reloads the accuracy type list for the record's configuration and the full grade list.
        /// </summary>
        private void InitializeAccuracyList(CalibrationRecord record)
        {
            AccuracyTypeList = record.UUTConfiguration.GetAccuracyTypeList();
            AccuracyGradeList = ASMEGradeType.GetAllGradeTypes();
        }

        /// <summary>
        /// The dialog title depends on whether the UUT info is new. The current segment accuracy is
        /// kept so a cancelled dialog restores it, while OK copies the edited segments and relinks
        /// both test sets to the UUT info.
        /// </summary>
        private void CustomAccuracy()
        {
            string title = string.Empty;
            if (CalRecord.UUTInfo.IsNew)
                title = LanguageHelper.Instance.GetString("LANG_UUT_TESTCONFIGURATION_NEWCUSTOMACCURACY");
            else
                title = LanguageHelper.Instance.GetString("LANG_UUT_TESTCONFIGURATION_EDITCUSTOMACCURACY");
            var oldSegmentAccuracy = (CalRecord.UUTInfo as DialPressureGaugeInfo).Accuracy.SegmentAccuracy;
            var viewModel = new Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels.NewCustomAccuracyViewModel(CalRecord.UUTInfo as DialPressureGaugeInfo) { Title = title };

            //Transform.CalInfo.SegmentAccuracy 为 null 的处理
            var result = _uiVisualizer.ShowDialog("Cal2UI_TestConfiguration_NewCustomAccuracyView", viewModel);
            if (!result.HasValue || !result.Value)
            {
                (CalRecord.UUTInfo as DialPressureGaugeInfo).Accuracy.SegmentAccuracy = oldSegmentAccuracy;
            }
            else
            {
                (CalRecord.UUTInfo as DialPressureGaugeInfo).Accuracy.SegmentAccuracy = viewModel.UUT.Accuracy.SegmentAccuracy;
                if (CalRecord.AsFoundData != null) CalRecord.AsFoundData.UUTInfo = CalRecord.UUTInfo;
                if (CalRecord.AsLeftData != null) CalRecord.AsLeftData.UUTInfo = CalRecord.UUTInfo;
            }

        }



        /// <summary>
        /// Builds or refreshes one test set from the current UUT info. A profile is prepared first;
        /// with initialAllInfo true the set is replaced by a new instance and its set points and,
        /// for electric profiles, contact points are rebuilt; with false only digits, grades and
        /// status are updated on the existing set.
        /// </summary>
        public override TestDataBase InitializeData(TestDataBase data, bool initialAllInfo)
        {
            DialPressureGaugeInfo pInfo = CalRecord.UUTInfo as DialPressureGaugeInfo;

            PressureCalibrationProfile profile = InitializeProfile(pInfo);
            bool isAsLeft = data == CalRecord.AsLeftData;

            if (initialAllInfo)
            {
                data = new ISO17025_DialPressureGauge_TestData(pInfo, profile, GlobalParam.Instance.DialPressureGauge.Accuracy);
            }

            // The data type is decided by reference identity with AsLeftData, taken before
            // initialAllInfo may replace data, so a rebuilt as-left set stays as-left.
            if (isAsLeft)
            {
                data.DataType = TestDataType.AsLeft;
            }
            else
            {
                data.DataType = TestDataType.AsFound;
            }

            // Display digits come from resolution times the default estimated accuracy, rounded to
            // 7 places to drop float noise: 0.2 × 0.1 gives 0.020000000000000004 in double and
            // becomes 0.02. Reference values show one digit more.
            data.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(Math.Round((pInfo.Resolution * GlobalParam.Instance.DialPressureGauge.DefaultEstimatedAccuracy), 7));
            data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;
            data.AccuracyGrades = GlobalParam.Instance.DialPressureGauge.Accuracy;
            data.TestResult = CalibrationRecordTestItemStatus.InCalibration;

            if (initialAllInfo)
            {
                InitilizeProfile(data);

                if (profile is ElectricContactPressureGaugeCalibrationProfile)
                    InitilizeEProfile(data);
            }

            return data;
        }

        /// <summary>
        /// Same setup as InitializeData with all info, but the data type is chosen by the caller
        /// and calibration items are applied straight away.
        /// </summary>
        public override TestDataBase NewTestData(TestDataType dataType)
        {
            DialPressureGaugeInfo pInfo = CalRecord.UUTInfo as DialPressureGaugeInfo;

            PressureCalibrationProfile profile = InitializeProfile(pInfo);

            TestDataBase data = new ISO17025_DialPressureGauge_TestData(pInfo, profile, GlobalParam.Instance.DialPressureGauge.Accuracy);

            data.DataType = dataType;

            data.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(Math.Round((pInfo.Resolution * GlobalParam.Instance.DialPressureGauge.DefaultEstimatedAccuracy), 7));
            data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;
            data.TestResult = CalibrationRecordTestItemStatus.InCalibration;

            InitilizeProfile(data);

            if (profile is ElectricContactPressureGaugeCalibrationProfile)
                InitilizeEProfile(data);

            this.InitialTestItem(data);

            return data;
        }

        /// <summary>
        /// Electric-contact gauges get an electric profile and others a plain pressure profile,
        /// both with tapping on. An existing profile of the right type on the record's test data is
        /// reused and changed in place, taking the new range and re-divided set points. Otherwise a
        /// symmetric profile is built with the global set point count and 3 negative points.
        /// </summary>
        private PressureCalibrationProfile InitializeProfile(DialPressureGaugeInfo pInfo)
        {
            if (pInfo is ElectricContactPressureGaugeInfo)
            {
                var profile = new ElectricContactPressureGaugeCalibrationProfile { IsTapping = true };
                if (CalRecord.TestData != null && CalRecord.TestData.Profile != null
                    && CalRecord.TestData.Profile is ElectricContactPressureGaugeCalibrationProfile)
                {
                    // The reused profile is the same object the current test data holds, so
                    // re-dividing here also changes that set's profile.
                    profile = CalRecord.TestData.Profile as ElectricContactPressureGaugeCalibrationProfile;
                    profile.Range = pInfo.Range;
                    profile.Points = profile.AutoDivideSetPoints();
                    if (pInfo is ElectricContactPressureGaugeInfo)
                    {
                        profile.ElectricContactAdjustType = (pInfo as ElectricContactPressureGaugeInfo).ElectricContactAdjustType;
                    }
                    profile.AutoDivideElectricContactSetPoints();
                }
                else
                {
                    profile.Range = pInfo.Range;
                    profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                    profile.SetPointNumber = GlobalParam.Instance.DialPressureGauge.SetPointNumber;
                    profile.NegativeSetPointNumber = 3;
                    profile.Points = profile.AutoDivideSetPoints();
                    if (pInfo is ElectricContactPressureGaugeInfo)
                    {
                        profile.ElectricContactAdjustType = (pInfo as ElectricContactPressureGaugeInfo).ElectricContactAdjustType;
                    }
                    profile.AutoDivideElectricContactSetPoints();
                }

                return profile;
            }
            else
            {
                var profile = new PressureCalibrationProfile { IsTapping = true };
                if (CalRecord.TestData != null && CalRecord.TestData.Profile != null
                    && CalRecord.TestData.Profile is PressureCalibrationProfile)
                {
                    profile = CalRecord.TestData.Profile as PressureCalibrationProfile;
                    profile.Range = pInfo.Range;
                    profile.Points = profile.AutoDivideSetPoints();
                }
                else
                {
                    profile.Range = pInfo.Range;
                    profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                    profile.SetPointNumber = GlobalParam.Instance.DialPressureGauge.SetPointNumber;
                    profile.NegativeSetPointNumber = 3;
                    profile.Points = profile.AutoDivideSetPoints();
                }
                return profile;
            }
        }

        /// <summary>
        /// Regenerates the set points of an ISO17025 set and rebinds its pressure data; any other
        /// set type skips regeneration and passes null on to the binding step.
        /// </summary>
        protected override void InitilizeProfile(TestDataBase data)
        {
            if (data == null) return;

            ISO17025_DialPressureGauge_TestData testData = data as ISO17025_DialPressureGauge_TestData;
            if (testData != null)
            {
                testData.InitilizeProfile(true);
            }

            this.InitialBindingPressureData(testData);
        }

        /// <summary>
        /// Rebuilds the contact-point rows from scratch, dropping earlier readings. For each index
        /// it adds the lower point if present and, for ThreeAdjustment, the upper point, numbering
        /// rows in that order. With two points and ThreeAdjustment: lower[0]=1, upper[0]=2,
        /// lower[1]=3, upper[1]=4.
        /// </summary>
        private void InitilizeEProfile(TestDataBase data)
        {
            if (data == null) return;

            ISO17025_DialPressureGauge_TestData testData = data as ISO17025_DialPressureGauge_TestData;

            ElectricContactPressureGaugeCalibrationProfile profile = testData.Profile as ElectricContactPressureGaugeCalibrationProfile;

            // Upper and lower limits are kept apart only for ThreeAdjustment.
            if (profile != null) testData.IsDifferentiatedUpperOrLowerLimit = (profile.ElectricContactAdjustType == ElectricContactPressureGaugeAdjustType.ThreeAdjustment);

            testData.ElectricContactPressureData = new ObservableCollection<ElectricContactPressureGaugeSetPointData>();

            int index = 1;

            for (int i = 0; i < profile.ElectricContactSetPointNumber; i++)
            {
                // Equivalent to i being a valid index of ElectricContactSetPoints, so a point
                // count larger than the list adds no row for the missing points.
                if (!(profile.ElectricContactSetPoints.Count - 1 < i))
                {
                    ElectricContactPressureGaugeSetPointData setpointdata = new ElectricContactPressureGaugeSetPointData();
                    setpointdata.TestData = data;
                    setpointdata.CalibrationPoint = profile.ElectricContactSetPoints[i];
                    setpointdata.SequenceNumber = index++;
                    setpointdata.IsUpperLimitSetPoint = false;

                    testData.ElectricContactPressureData.Add(setpointdata);
                }

                if (profile.ElectricContactAdjustType == ElectricContactPressureGaugeAdjustType.ThreeAdjustment)
                {

                    if (!(profile.ElectricContactUpperLimitSetPoints.Count - 1 < i))
                    {
                        ElectricContactPressureGaugeSetPointData setpointdata = new ElectricContactPressureGaugeSetPointData();
                        setpointdata.TestData = data;
                        setpointdata.CalibrationPoint = profile.ElectricContactUpperLimitSetPoints[i];
                        setpointdata.SequenceNumber = index++;
                        setpointdata.IsUpperLimitSetPoint = true;

                        testData.ElectricContactPressureData.Add(setpointdata);
                    }

                }
            }
        }

        /// <summary>
        /// Rebuilds only for new records; an existing record being edited keeps its test data when
        /// fields change.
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
        /// Loads the FirstCalibration items for a set. When the record has no item config, the UUT
        /// configuration's list is used and a copy is stored through binary serialize and
        /// deserialize, so later edits to CalibrationItemList leave the stored config alone. An
        /// empty filtered result falls back to the UUT configuration the same way.
        /// </summary>
        private void InitialTestItem(TestDataBase testdata)
        {
            if (testdata == null)
                return;
            var pinfo = CalRecord.UUTInfo as DialPressureGaugeInfo;
            if (CalRecord.CalibrationInfo.CalibrationItemConfig == null)
            {
                CalibrationItemList = new ObservableCollection<CalibrationItem>(CalRecord.UUTConfiguration.CalibrationItemList
                    .Where(t => t.ServiceCondition == ServiceConditionType.FirstCalibration)
                    .ToList());
                CalRecord.CalibrationInfo.CalibrationItemConfig = (ObservableCollection<CalibrationItem>)SerializerFactory.BinaryDeserialize(null, SerializerFactory.BinarySerialize(CalibrationItemList).GetBuffer());
            }
            else
                CalibrationItemList = new ObservableCollection<CalibrationItem>(
                    CalRecord.CalibrationInfo.CalibrationItemConfig
                    .Where(t => t.ServiceCondition == ServiceConditionType.FirstCalibration)
                    .ToList());

            if (CalibrationItemList == null || CalibrationItemList.Count <= 0)
            {
                CalibrationItemList = new ObservableCollection<CalibrationItem>(CalRecord.UUTConfiguration.CalibrationItemList
                    .Where(t => t.ServiceCondition == ServiceConditionType.FirstCalibration)
                    .ToList());
                CalRecord.CalibrationInfo.CalibrationItemConfig = (ObservableCollection<CalibrationItem>)SerializerFactory.BinaryDeserialize(null, SerializerFactory.BinarySerialize(CalibrationItemList).GetBuffer());
            }

            var testData = testdata as ISO17025_DialPressureGauge_TestData;
            if (testData != null)
            {
                testData.InitialCalibrationItems(CalibrationItemList);
            }

            // For electric-contact gauges whose profile disables contact-point testing, the
            // electric reading error item is marked NotCalibration.
            if (pinfo is ElectricContactPressureGaugeInfo)
            {
                if (testdata.Profile != null && testdata.Profile is ElectricContactPressureGaugeCalibrationProfile)
                {
                    if (!(testdata.Profile as ElectricContactPressureGaugeCalibrationProfile).EnableElectricContactPointTestItem)
                    {
                        testData.TestItemOfElectricContactReadingError = CalibrationRecordTestItemStatus.NotCalibration;
                    }
                }
            }
        }

        /// <summary>
        /// Starts from the base result and adds one line per failed check, each ending in "\r\n";
        /// any failure returns false. Missing pressure gauge info returns false at once.
        /// </summary>
        public override bool ValidBaseInfo(ref string errorMessage)
        {
            bool flag = true;

            flag = base.ValidBaseInfo(ref errorMessage);

            var pinfo = CalRecord.UUTInfo as PressureGaugeInfo;

            if (pinfo == null)
            {
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_GAUGE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
                return false;
            }

            if (string.IsNullOrEmpty(pinfo.UUTName))
            {
                flag = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_UUTNAME") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }

            if (!pinfo.Accuracy.IsValidAccuracy())
            {
                flag = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }


            if (double.IsNaN(pinfo.Range.Down.P) || double.IsNaN(pinfo.Range.Up.P) || pinfo.Range.Unit == null)
            {
                flag = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }

            // A resolution of zero, a negative value or NaN is rejected.
            if (double.IsNaN(pinfo.Resolution) || pinfo.Resolution <= 0)
            {
                flag = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_DIVISION") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }

            if (string.IsNullOrEmpty(pinfo.WorkMeidum))
            {
                flag = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_UUT_WORKMEDIUM") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }

            return flag;
        }

        /// <summary>
        /// 表盘刻度倍率 ResolutionTextChanged 效果与 ResolutionTextChangedCommand 效果相同
        /// </summary>
        private void ScaleResolutionTextChanged()
        {
            RedoInitializeTestData(false);
        }

        /// <summary>
        /// 分辨力 TextChanged
        /// </summary>
        private void ResolutionTextChanged()
        {
            // With the global multiplier option off, the pre-multiplier resolution is dropped
            // before test data is rebuilt without profile regeneration.
            if (!GlobalParam.Instance.DialPressureGauge.EnableScaleMultiplier
                && CalRecord.UUTInfo is DialPressureGaugeInfo)
            {
                var uutInfo = (CalRecord.UUTInfo as DialPressureGaugeInfo);

                uutInfo.ResolutionNoMultiplier = null;
            }

            RedoInitializeTestData(false);
        }

        /// <summary>
        /// 量程 上下限 TextChanged
        /// </summary>
        private void ScaleRangeTextChanged()
        {
            // Rebuilds new-record test data including profiles first. When the range has a
            // positive upper limit, both the screen and the UUT use the multiplier, and FSPercent
            // is set and nonzero, a default pre-multiplier resolution is derived from the
            // pre-multiplier span and FSPercent.
            RedoInitializeTestData(true);

            var pinfo = CalRecord.UUTInfo as DialPressureGaugeInfo;
            var info = CalRecord.UUTInfo as PressureGaugeInfo;

            //在使用分辨力倍率后 的情况
            if (info.Range != null && !info.Range.IsEmpty() && info.Range.Up.P > 0
                && (EnableScaleMultiplier && pinfo is DialPressureGaugeInfo && pinfo.EnableScaleMultiplier)
                && info.Accuracy != null
                && !double.IsNaN(info.Accuracy.FSPercent) && info.Accuracy.FSPercent != 0)
            {
                // Expects both pre-multiplier limits to have values; for example 0 and 1.6 give a
                // span of 1.6 passed with FSPercent to the helper, and a NaN result leaves the
                // stored resolution unchanged.
                var resolutionWithMultiplier = DialPressureGaugeResolutionHelper.Instance.GetDefaultResolutionByRangeMaxAndAccuracy(
                    Math.Abs(pinfo.RangeUpNoMultiplier.Value - pinfo.RangeDownNoMultiplier.Value),
                    pinfo.Accuracy.FSPercent);

                if (!double.IsNaN(resolutionWithMultiplier))
                    pinfo.ResolutionNoMultiplier = resolutionWithMultiplier;
            }
        }

        /// <summary>
        /// 量程 TextChanged
        /// </summary>
        private void RangeTextChanged()
        {
            // With the multiplier option off all pre-multiplier range and resolution values are
            // cleared. The resolution is then derived from the new range and the test data rebuilt
            // with new profiles.
            if (!GlobalParam.Instance.DialPressureGauge.EnableScaleMultiplier
                && CalRecord.UUTInfo is DialPressureGaugeInfo)
            {
                var uutInfo = (CalRecord.UUTInfo as DialPressureGaugeInfo);

                uutInfo.RangeDownNoMultiplier = null;
                uutInfo.RangeUpNoMultiplier = null;
                uutInfo.ResolutionNoMultiplier = null;
            }

            var pinfo = CalRecord.UUTInfo as DialPressureGaugeInfo;

            // The resolution is derived from the new range before the test data is rebuilt.
            pinfo.GetResolution();

            RedoInitializeTestData(true);
        }

        /// <summary>
        /// 仪表信息 - 量程上下限单位 SelectionChangedCommand
        /// </summary>
        private void RangeUnitSelectionChanged()
        {
            // The overall range unit is taken from the lower limit's string unit.
            var pinfo = CalRecord.UUTInfo as PressureGaugeInfo;
            pinfo.Range.Unit = Unit.GetUnit(pinfo.Range.Down.SUnit);
            pinfo.Resolution = pinfo.Resolution;
        }

        /// <summary>
        /// 仪表信息 - 准确度 SelectionChangedCommand
        /// </summary>
        private void AccuracySelectionChanged()
        {
            AccuracySelectionChanged(true);
        }

        /// <summary>
        /// 仪表信息 - 准确度 SelectionChangedCommand
        /// </summary>
        private void AccuracySelectionChanged(bool isReDoInitializeTestData)
        {
            // The accuracy type is re-linked to the list instance with the same TypeID; Unknow or
            // a type missing from the list falls back to the first entry. Then visibility and
            // degrade options are set for FullSpan, Grade or Custom, and the display string is
            // refreshed.
            var pgi = CalRecord.UUTInfo as DialPressureGaugeInfo;
            pgi.Accuracy.Type = (pgi.Accuracy.Type != AccuracyType.Unknow && AccuracyTypeList.Contains(pgi.Accuracy.Type))
                ? AccuracyTypeList.Where(t => t.TypeID == pgi.Accuracy.Type.TypeID).FirstOrDefault() : AccuracyTypeList.FirstOrDefault();
            //根据精度类型，设置显示格式
            if (pgi.Accuracy.Type == AccuracyType.FullSpan)
            {
                AccuracyOne = System.Windows.Visibility.Visible;
                AccuracyThree = AccuracyTwo = System.Windows.Visibility.Collapsed;
                IsShowSetDegradeList = true;
            }
            if (pgi.Accuracy.Type == AccuracyType.Grade)
            {
                //处理空值问题，当为空是赋值默认等级（目前系统默认）
                if (pgi.Accuracy.Grade == ASMEGradeType.Unknow || !(AccuracyGradeList.Contains(pgi.Accuracy.Grade)))
                {
                    pgi.Accuracy.Grade = AccuracyGradeList.FirstOrDefault();
                }
                else
                    pgi.Accuracy.Grade = AccuracyGradeList.Where(t => t.TypeID == pgi.Accuracy.Grade.TypeID).FirstOrDefault();

                AccuracyOne = AccuracyThree = System.Windows.Visibility.Collapsed;
                AccuracyTwo = System.Windows.Visibility.Visible;
                IsShowSetDegradeList = false;
            }
            if (pgi.Accuracy.Type == AccuracyType.Custom)
            {
                AccuracyTwo = AccuracyOne = System.Windows.Visibility.Collapsed;
                AccuracyThree = System.Windows.Visibility.Visible;
                IsShowSetDegradeList = false;
                // Custom accuracy hides the degrade action, as Degrade has no step for it.
                IsShowDegrade = false;
            }
            pgi.AccuracyStr = pgi.Accuracy.ToString();
            // Only the command path rebuilds test data; FormLoad passes false to normalize without
            // rebuilding.
            if (isReDoInitializeTestData)
            {
                RedoInitializeTestData(false);
            }
        }

        /// <summary>
        /// Copies the UUT's adjust type into each set's electric profile. A count of zero gets a
        /// default: 3 points, or 2 for ThreeAdjustment, which adds upper limit rows. Contact points
        /// are then divided again and the contact rows rebuilt for both sets.
        /// </summary>
        private void AdjustTypeChanged()
        {
            if (CalRecord.AsFoundData != null)
            {
                var profile = CalRecord.AsFoundData.Profile as ElectricContactPressureGaugeCalibrationProfile;

                profile.ElectricContactAdjustType = (CalRecord.UUTInfo as ElectricContactPressureGaugeInfo).ElectricContactAdjustType;

                if (profile.ElectricContactSetPointNumber == 0)
                {
                    profile.ElectricContactSetPointNumber = 3;
                    if (profile.ElectricContactAdjustType == ElectricContactPressureGaugeAdjustType.ThreeAdjustment)
                        profile.ElectricContactSetPointNumber = 2;
                }
                profile.AutoDivideElectricContactSetPoints();
            }

            if(CalRecord.AsLeftData != null)
            {
                var profile = CalRecord.AsLeftData.Profile as ElectricContactPressureGaugeCalibrationProfile;

                profile.ElectricContactAdjustType = (CalRecord.UUTInfo as ElectricContactPressureGaugeInfo).ElectricContactAdjustType;

                if (profile.ElectricContactSetPointNumber == 0)
                {
                    profile.ElectricContactSetPointNumber =  3;
                    if (profile.ElectricContactAdjustType == ElectricContactPressureGaugeAdjustType.ThreeAdjustment)
                        profile.ElectricContactSetPointNumber = 2;
                }
                profile.AutoDivideElectricContactSetPoints();
            }
            this.InitilizeEProfile(CalRecord.AsFoundData);
            this.InitilizeEProfile(CalRecord.AsLeftData);
        }
        #region snip Fill

        /// <summary>
        /// Refreshes reference accuracy, attaches the set and redraws the chart before the null
        /// check, so these run even for null. Then the grouped list is built and the set points
        /// rounded.
        /// </summary>
        public override void InitialBindingPressureData(TestDataBase testData)
        {
            InitReferenceAccuracy();

            SetAsFoundOrAsLeftTestData(testData);
            RefreshErrorLineData();

            //If testData is Null
            if (testData == null)
                return;

            var data = testData as ISO17025_DialPressureGauge_TestData;
            if (data != null)
            {
                data.InitilizeGroupedTestDataList();
            }

            data.Profile.RoundSetPoint(data.PressureData.Select(t => t.CalibrationPoint));
        }

        /// <summary>
        /// A chart is built only for a set whose IsPass result is Pass or UnPass; otherwise, or
        /// when every point has zero tolerance, the chart is cleared.
        /// </summary>
        public override void RefreshErrorLineData()
        {
            IsShowErrorLineDataLable = GlobalParam.Instance.IsShowErrorLineDataLable;
            var pinfo = CalRecord.UUTInfo as PressureGaugeInfo;

            SetHorizontalByPressureGaugeRange(pinfo);

            #region As Found Data
            double max;
            if (CalRecord.AsFoundData != null)
            {
                var r = CalRecord.AsFoundData.IsPass();

                if (r != CalibrationRecordTestItemStatus.Pass && r != CalibrationRecordTestItemStatus.UnPass)
                {
                    AsFoundChartPoint = null;
                }
                else
                {
                    var unit = string.Empty;
                    var uutresult = (CalRecord.AsFoundData as ISO17025_DialPressureGauge_TestData);
                    //标题
                    AsFoundChartTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_TITLE_WITHDATATYPE"),
                        LanguageHelper.Instance.GetString(UUTTypeHelper.GetUUTType(uutresult.UUTInfo.UUTType.UUTTypeID).ResxName),
                        LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ASFOUNDDATA"));

                    //横坐标标题
                    unit = ((uutresult.UUTInfo as DialPressureGaugeInfo).Range.Unit).ToString();
                    AsFoundChartHorTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_HORITIALHEADER"), unit);

                    //纵坐标标志
                    AsFoundChartVerTitle = CombineVerticalHeader(unit);

                    var list = ISO17025_DialPressureGauge_TestData.GetChartPointList(uutresult);
                    if (list.All(p => p.Tolerance == 0)) AsFoundChartPoint = null;
                    else AsFoundChartPoint = list;
                }
            }
            else
            {
                AsFoundChartPoint = null;
            }
            #endregion
            #region As Left Data
            if (CalRecord.AsLeftData != null)
            {
                var r = CalRecord.AsLeftData.IsPass();

                if (r != CalibrationRecordTestItemStatus.Pass && r != CalibrationRecordTestItemStatus.UnPass)
                {
                    AsLeftChartPoint = null;
                }
                else
                {
                    var unit = string.Empty;
                    var uutresult = (CalRecord.AsLeftData as ISO17025_DialPressureGauge_TestData);
                    //标题
                    AsLeftChartTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_TITLE_WITHDATATYPE"),
                        LanguageHelper.Instance.GetString(UUTTypeHelper.GetUUTType(uutresult.UUTInfo.UUTType.UUTTypeID).ResxName),
                        LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ASLEFTDATA"));

                    //横坐标标题
                    unit = ((uutresult.UUTInfo as DialPressureGaugeInfo).Range.Unit).ToString();
                    AsLeftChartHorTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_HORITIALHEADER"), unit);

                    //纵坐标标志
                    AsLeftChartVerTitle = CombineVerticalHeader(unit);


                    var list = ISO17025_DialPressureGauge_TestData.GetChartPointList(uutresult);
                    if (list.All(p => p.Tolerance == 0)) AsLeftChartPoint = null;
                    else AsLeftChartPoint = list;
                }
            }
            else
            {
                AsLeftChartPoint = null;
            }
            #endregion

            // The vertical scale uses the larger absolute error percent of both charts; as-found
            // −0.8 and as-left 0.5 give 0.8, and no charts give 0.
            max = 0;

            if (AsFoundChartPoint != null && AsFoundChartPoint.Count > 0)
            {
                max = Math.Abs(AsFoundChartPoint.Max(i => Math.Abs(i.ErrorPercent)));
            }

            if (AsLeftChartPoint != null && AsLeftChartPoint.Count > 0)
            {
                var max2 = Math.Abs(AsLeftChartPoint.Max(i => Math.Abs(i.ErrorPercent)));
                if (max2 > max)
                {
                    max = max2;
                }
            }

            SetVerticalRangeByAccuracy(pinfo, max);
        }

        /// <summary>
        /// Fills every reading with the reference value: ascending tapped and not-tapped get
        /// AscRefValue, descending ones DescRefValue. Electric rows, when shown, get their set
        /// point as both switching values.
        /// </summary>
        public override void SetDefaultValue(TestDataBase testData)
        {
            if (testData == null)
                return;
            var fdata = testData as ISO17025_DialPressureGauge_TestData;
            if (fdata != null && fdata.PressureData != null)
            {
                foreach (RoundTripDialPressureGaugeSetPointData data in fdata.PressureData)
                {
                    double val;
                    data.AscTappedValue = val = data.AscRefValue; data.AscNotTappedValue = val;
                    data.DescTappedValue = val = data.DescRefValue; data.DescNotTappedValue = val;
                }
                if (IsShowElectricType)
                {
                    foreach (ElectricContactPressureGaugeSetPointData data in fdata.ElectricContactPressureData)
                    {
                        double val;
                        data.DescSwitchingValue = val = data.CalibrationPoint.SetPoint; data.AscSwitchingValue = val;
                    }
                }
            }
        }
        #endregion
        #endregion
        #region Event Handler for IDataGrid SelectionChanged
        /// <summary>
        /// Get PressureData & Event Handler for Change current Data To ReadImage
        /// </summary>
        private RoundTripDialPressureGaugeSetPointData selectedAsFoundSpData;

        /// <summary>
        /// Event Handler for iDataGrid SelectionChanged
        /// </summary>
        /// <param name="e"></param>
        private void OnAsFoundDataGridSelectionChanged(System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Ignores deselection-only changes; the first added row becomes the selection used for
            // image preview, and a row of another type leaves it null.
            if (e.AddedItems.Count == 0)
                return;

            selectedAsFoundSpData = e.AddedItems[0] as RoundTripDialPressureGaugeSetPointData;

            IsShowAsFoundReadingImage = HasImage(selectedAsFoundSpData);
        }

        /// <summary>
        /// Get PressureData & Event Handler for Change current Data To ReadImage
        /// </summary>
        private RoundTripDialPressureGaugeSetPointData selectedAsLeftSpData;

        /// <summary>
        /// Event Handler for iDataGrid SelectionChanged
        /// </summary>
        /// <param name="e"></param>
        private void OnAsLeftDataGridSelectionChanged(System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count == 0)
                return;

            selectedAsLeftSpData = e.AddedItems[0] as RoundTripDialPressureGaugeSetPointData;

            IsShowAsLeftReadingImage = HasImage(selectedAsLeftSpData);
        }

        /// <summary>
        /// True only when the global image option is on, the set point exists, and at least one of
        /// its four reading images has an ID.
        /// </summary>
        private bool HasImage(RoundTripDialPressureGaugeSetPointData setPointData)
        {
            return GlobalParam.Instance.IsShowRecognizeImage &&
                setPointData != null &&
                (!string.IsNullOrEmpty(setPointData.AscNotTappedImageFileID)
                || !string.IsNullOrEmpty(setPointData.AscTappedImageFileID)
                || !string.IsNullOrEmpty(setPointData.DescNotTappedImageFileID)
                || !string.IsNullOrEmpty(setPointData.DescTappedImageFileID));
        }

        public override List<ImageOfReading> PrepareAsFoundShowReadingImage()
        {
            return PrepareShowReadingImage(CalRecord, selectedAsFoundSpData);
        }

        public override List<ImageOfReading> PrepareAsLeftShowReadingImage()
        {
            return PrepareShowReadingImage(CalRecord, selectedAsLeftSpData);
        }

        /// <summary>
        /// Expects a non-null set point. Images are listed as ascending not-tapped, ascending
        /// tapped, descending not-tapped, descending tapped; the last argument marks tapped
        /// readings.
        /// </summary>
        public List<ImageOfReading> PrepareShowReadingImage(CalibrationRecord record, RoundTripDialPressureGaugeSetPointData setPointData)
        {
            List<ImageOfReading> imageOfReading = new List<ImageOfReading>();

            if (!string.IsNullOrEmpty(setPointData.AscNotTappedImageFileID))
            {
                imageOfReading.Add(new ImageOfDialPressureGaugeReading(record, setPointData.AscNotTappedImageFileID, setPointData.AscNotTappedValueString, TestStroke.Asc, false));
            }
            if (!string.IsNullOrEmpty(setPointData.AscTappedImageFileID))
            {
                imageOfReading.Add(new ImageOfDialPressureGaugeReading(record, setPointData.AscTappedImageFileID, setPointData.AscTappedValueString, TestStroke.Asc, true));
            }
            if (!string.IsNullOrEmpty(setPointData.DescNotTappedImageFileID))
            {
                imageOfReading.Add(new ImageOfDialPressureGaugeReading(record, setPointData.DescNotTappedImageFileID, setPointData.DescNotTappedValueString, TestStroke.Desc, false));
            }
            if (!string.IsNullOrEmpty(setPointData.DescTappedImageFileID))
            {
                imageOfReading.Add(new ImageOfDialPressureGaugeReading(record, setPointData.DescTappedImageFileID, setPointData.DescTappedValueString, TestStroke.Desc, true));
            }

            return imageOfReading;
        }

        /// <summary>
        /// Exports the four images of every set point under names like "10_Asc_nottapped_10.02" for
        /// set point 10 and reading 10.02. The returned value is that of the last Export call, and
        /// false when there is no ISO17025 set or no points.
        /// </summary>
        protected override bool DoExportReadingImage(string dataSaveFolder, TestDataBase testDataBase)
        {
            bool result = false;

            ISO17025_DialPressureGauge_TestData testdata = testDataBase as ISO17025_DialPressureGauge_TestData;

            if (testdata != null)
            {
                foreach (RoundTripDialPressureGaugeSetPointData setpointdata in testdata.PressureData)
                {
                    result = ImageOfReading.Export(CalRecord, setpointdata.AscNotTappedImageFileID, dataSaveFolder, string.Format("{0}_Asc_nottapped_{1}", setpointdata.CalibrationPoint.BindingSetPoint, setpointdata.AscNotTappedValue));
                    result = ImageOfReading.Export(CalRecord, setpointdata.AscTappedImageFileID, dataSaveFolder, string.Format("{0}_Asc_tapped_{1}", setpointdata.CalibrationPoint.BindingSetPoint, setpointdata.AscTappedValue));
                    result = ImageOfReading.Export(CalRecord, setpointdata.DescNotTappedImageFileID, dataSaveFolder, string.Format("{0}_Desc_nottapped_{1}", setpointdata.CalibrationPoint.BindingSetPoint, setpointdata.DescNotTappedValue));
                    result = ImageOfReading.Export(CalRecord, setpointdata.DescTappedImageFileID, dataSaveFolder, string.Format("{0}_Desc_tapped_{1}", setpointdata.CalibrationPoint.BindingSetPoint, setpointdata.DescTappedValue));
                }
            }

            return result;
        }
        #endregion
        /// <summary>
        /// Indication error is always attempted, and electric-contact gauges add set point
        /// deviation and differential gap. Each item is included only when its record exists and
        /// has at least one set point, and the preview opens only when an evaluation record
        /// results.
        /// </summary>
        public override void ShowUncertianty(string title = "")
        {
            #region 不确定度
            Cal2.Wpf.Modules.UncertaintyCenter.ViewModels.UncertaintyPreviewViewModel item = new Cal2.Wpf.Modules.UncertaintyCenter.ViewModels.UncertaintyPreviewViewModel();

            var indicationError = Cal2.Wpf.Business.Uncertainty.TemperatureMeasuringUncertaintyBAO.GetUncertaintyCalRecord(CalRecord, UncertaintyCalibrationItemType.IndicationError);
            if(indicationError != null && indicationError.Profile.SetPoints.Count > 0)
            {
                item.CalItemTypeList.Add(UncertaintyCalibrationItemType.IndicationError);
                item.UncertaintyEvaluationRecordDic.Add(UncertaintyCalibrationItemType.IndicationError, indicationError);
            }

            if (CalRecord.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE)
            {
                var setpointdeviation = Cal2.Wpf.Business.Uncertainty.TemperatureMeasuringUncertaintyBAO.GetUncertaintyCalRecord(CalRecord, UncertaintyCalibrationItemType.SetPointDeviation);
                if (setpointdeviation != null && setpointdeviation.Profile.SetPoints.Count > 0)
                {
                    item.CalItemTypeList.Add(UncertaintyCalibrationItemType.SetPointDeviation);
                    item.UncertaintyEvaluationRecordDic.Add(UncertaintyCalibrationItemType.SetPointDeviation, setpointdeviation);
                }


                var differentialgap = Cal2.Wpf.Business.Uncertainty.TemperatureMeasuringUncertaintyBAO.GetUncertaintyCalRecord(CalRecord, UncertaintyCalibrationItemType.DifferentialGap);
                if (differentialgap != null && differentialgap.Profile.SetPoints.Count > 0)
                {
                    item.CalItemTypeList.Add(UncertaintyCalibrationItemType.DifferentialGap);
                    item.UncertaintyEvaluationRecordDic.Add(UncertaintyCalibrationItemType.DifferentialGap, differentialgap);
                }
            }

            item.InitializeEvaluationRecord();

            if (item.EvaluationRecord != null)
            {
                var result = _uiVisualizer.ShowDialog("CalUI_UncertaintyPreviewView", item);
                if (result.HasValue)
                { 
                    if (item.HaveSaved)
                    {
                    }
                }
            }

            return;
            #endregion
        }
        #endregion
    }
}
