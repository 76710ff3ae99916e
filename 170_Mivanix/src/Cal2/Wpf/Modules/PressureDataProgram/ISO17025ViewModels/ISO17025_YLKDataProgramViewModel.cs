/*
 * Backs the ISO17025 pressure-switch calibration-record screen, which either builds a new record
 * through InitializeCalibrationRecord or loads a stored one through CreateByCalibrationRecord.
 * Both paths fill the CalRecord shared with the base class and then create the four Manage command
 * objects over it. FormLoad, run by ActivateCommand, rebinds the accuracy and switch types to the
 * instances in this view model's lists and validates the record. Test data come from
 * InitializeData or NewTestData: InitializeProfile supplies the set points and InitilizeProfile
 * adds one row per point per cycle. Range, resolution and accuracy edits rebuild the test data,
 * while Degrade and CancelDegradeNotSave step the accuracy and restore it from OriginalAccuracy.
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
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Uncertainty.EvaluationDatas;
using Cal2.MetrologyBase;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Business.Uncertainty;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.Wpf.Modules.PressureDataProgram.ISOSetDegradeList.ViewModels;
using Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels;
using Cal2.Wpf.Modules.UncertaintyCenter.ViewModels;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.DataProgramBase.DataStruct;
using Cal2.Util;



namespace Cal2.Wpf.Modules.PressureDataProgram.ISO17025ViewModels
{
    /// <summary>
    /// ViewModel for the ISO17025 Pressure Switch data program.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Cal2.Windows.Mvvm.ExportViewModel("Cal2DataProgram_ISO17025_YLKDataProgramViewModel")]
    public class ISO17025_YLKDataProgramViewModel : DataProgramViewModelBase
    {
        public override string View
        {
            get 
            {
                return _View;
            }
        }
        /// <summary>
        /// The view key is passed as View to the three Manage command objects that open dialogs.
        /// The constructor assigns the same value again.
        /// </summary>
        private string _View = "Cal2UI_PressureDataProgram_ISO17025_YLKDataProgramView";

        public string Title
        {
            get
            {
                return _Title;
            }
            set
            {
                SetPropertyValue(ref this._Title, value, "Title");
            }
        }
        /// <summary>
        /// Stays null until one of the two record paths sets the localized text for a new or an
        /// edited record.
        /// </summary>
        private string _Title = null;

        /// <summary>
        /// Created only after CalRecord is set, in InitializeCalibrationRecord or
        /// CreateByCalibrationRecord, so it is null before either has run.
        /// </summary>
        public ManageUUTInfoCommandTM ManageUUTInfoCommand
        {
            get
            {
                return _ManageUUTInfoCommand;
            }

            set
            {
                SetPropertyValue(ref this._ManageUUTInfoCommand, value, "ManageUUTInfoCommand");
            }
        }
        private ManageUUTInfoCommandTM _ManageUUTInfoCommand;

        public ManageStandardCommandTM ManageStandardCommand
        {
            get
            {
                return _ManageStandardCommand;
            }

            set
            {
                SetPropertyValue(ref this._ManageStandardCommand, value, "ManageStandardCommand");
            }
        }
        private ManageStandardCommandTM _ManageStandardCommand;

        public ManageLabInfoCommandTM ManageLabInfoCommand
        {
            get
            {
                return _ManageLabInfoCommand;
            }

            set
            {
                SetPropertyValue(ref this._ManageLabInfoCommand, value, "ManageLabInfoCommand");
            }
        }
        private ManageLabInfoCommandTM _ManageLabInfoCommand;

        public ManageTestDataCommandTM ManageTestDataCommand
        {
            get
            {
                return _ManageTestDataCommand;
            }

            set
            {
                SetPropertyValue(ref this._ManageTestDataCommand, value, "ManageTestDataCommand");
            }
        }
        private ManageTestDataCommandTM _ManageTestDataCommand;

        /// <summary>
        /// Filled once in the constructor from the pressure unit values and used as the source for
        /// the range unit drop-downs.
        /// </summary>
        public string[] UUTRangeUnit
        {
            get
            {
                return _UUTRangeUnit;
            }

            set
            {
                SetPropertyValue(ref this._UUTRangeUnit, value, "UUTRangeUnit");
            }
        }
        private string[] _UUTRangeUnit;

        /// <summary>
        /// 被检仪表精度类型列表
        /// </summary>
        public List<AccuracyType> AccuracyTypeList
        {
            get
            {
                return _AccuracyTypeList;
            }

            set
            {
                SetPropertyValue(ref this._AccuracyTypeList, value, "AccuracyTypeList");
            }
        }
        /// <summary>
        /// Depends on the record's UUTConfiguration, so it is set in InitializeCalibrationRecord or
        /// InitializeAccuracyList rather than in the constructor. FormLoad and
        /// AccuracySelectionChanged read it to rebind the accuracy type, so they need it to be set
        /// first.
        /// </summary>
        private List<AccuracyType> _AccuracyTypeList;

        public List<ASMEGradeType> AccuracyGradeList
        {
            get
            {
                return _AccuracyGradeList;
            }

            set
            {
                SetPropertyValue(ref this._AccuracyGradeList, value, "AccuracyGradeList");
            }
        }
        /// <summary>
        /// List order matters: Degrade moves a Grade accuracy to the entry that directly follows
        /// the current one in this list.
        /// </summary>
        private List<ASMEGradeType> _AccuracyGradeList;

        public ObservableCollection<string> WorkMediumList
        {
            get
            {
                return this._WorkMediumList;
            }
            set
            {
                base.SetPropertyValue(ref this._WorkMediumList, value, "WorkMediumList");
            }
        }
        private ObservableCollection<string> _WorkMediumList;

        /// <summary>
        /// 压力开关类型列表
        /// </summary>
        public List<PressureSwitchType> PressureSwitchTypeList
        {
            get
            {
                return this._PressureSwitchTypeList;
            }
            set
            {
                base.SetPropertyValue(ref this._PressureSwitchTypeList, value, "PressureSwitchTypeList");
            }
        }
        /// <summary>
        /// FormLoad swaps the record's SwitchType for the entry here that has the same ID, so the
        /// bound selection is an item of this list.
        /// </summary>
        private List<PressureSwitchType> _PressureSwitchTypeList;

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
                SetPropertyValue(ref this._ResolutionList, value, "ResolutionList");
            }
        }
        /// <summary>
        /// Fixed decade steps from 1 down to 0.00001, set in the constructor.
        /// </summary>
        private ObservableCollection<double> _ResolutionList;

        /// <summary>
        /// 只显示检前数据
        /// </summary>
        public bool IsOnlyShowOriginalData
        {
            get
            {
                return _IsOnlyShowOriginalData;
            }

            set
            {
                SetPropertyValue(ref this._IsOnlyShowOriginalData , value, "IsOnlyShowOriginalData");
            }
        }
        /// <summary>
        /// Seeded from the global pressure-switch setting when the view model is constructed.
        /// </summary>
        private bool _IsOnlyShowOriginalData;

        /// <summary>
        /// 精度选中第一个输入框
        /// </summary>
        public Visibility AccuracyOne
        {
            get
            {
                return _AccuracyOne;
            }                 

            set
            {
                SetPropertyValue(ref this._AccuracyOne, value, "AccuracyOne");
            }
        }
        /// <summary>
        /// AccuracySelectionChanged makes exactly one of the three flags visible for FullSpan,
        /// Grade and Custom. For any other accuracy type it leaves the flags as they were.
        /// </summary>
        private Visibility _AccuracyOne = Visibility.Collapsed;

        /// <summary>
        /// 精度选中带下拉框的
        /// </summary>
        public Visibility AccuracyTwo
        {
            get
            {
                return _AccuracyTwo;
            }

            set
            {
                SetPropertyValue(ref this._AccuracyTwo, value, "AccuracyTwo");
            }
        }
        private Visibility _AccuracyTwo = Visibility.Collapsed;

        /// <summary>
        /// 精度选中第三个输入框
        /// </summary>
        public Visibility AccuracyThree
        {
            get
            {
                return _AccuracyThree;
            }

            set
            {
                SetPropertyValue(ref this._AccuracyThree, value, "AccuracyThree");
            }
        }
        private Visibility _AccuracyThree = Visibility.Collapsed;

        /// <summary>
        /// 激活事件
        /// </summary>
        public IDelegateCommand ActivateCommand
        {
            get;
            // The command properties are assigned once in the constructor. The private setters
            // stop the view from replacing them.
            private set;
        }

        /// <summary>
        /// 分辨力选中更改
        /// </summary>
        public IDelegateCommand ResolutionSelectedChangedCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// 量程文本框修改事件
        /// </summary>
        public IDelegateCommand RangeTextChangedCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// 量程单位下拉框更改
        /// </summary>
        public IDelegateCommand RangeUnitSelectionChangedCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// 精度下拉框修改
        /// </summary>
        public IDelegateCommand AccuracySelectionChangedCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// 自定义精度
        /// </summary>
        public IDelegateCommand CustomAccuracyCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// MEF fills this import after the constructor has run, so the null assignment in the
        /// constructor does not clear it. It is first read when the Manage command objects are
        /// created and when dialogs are shown.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer;

        /// <summary>
        /// 构造函数
        /// </summary>
        public ISO17025_YLKDataProgramViewModel()
            : base()
        {
            _uiVisualizer = null;
            // Taken from the global pressure-switch setting when the view model is constructed.
            IsOnlyShowOriginalData = GlobalParam.Instance.PressureSwitch.IsOnlyShowOriginalData;
            this._View = "Cal2UI_PressureDataProgram_ISO17025_YLKDataProgramView";
            //绑定方法
            ActivateCommand = new DelegateCommand(FormLoad);
            // ActivateCommand runs FormLoad. The resolution, range and accuracy commands go
            // through RedoInitializeTestData, which rebuilds data only for new records.
            ResolutionSelectedChangedCommand = new DelegateCommand(ResolutionSelectedChanged);
            RangeTextChangedCommand = new DelegateCommand(RangeTextChanged);
            RangeUnitSelectionChangedCommand = new DelegateCommand(RangeUnitSelectionChanged);
            AccuracySelectionChangedCommand = new DelegateCommand(AccuracySelectionChanged);
            CustomAccuracyCommand = new DelegateCommand(CustomAccuracy);

            //带下拉框的压力单位赋值
            UUTRangeUnit = PressureUnit.GetPressureUnitValues();
            // 初始化分辨力框
            ResolutionList = new ObservableCollection<double>() { 1, 0.1, 0.01, 0.001, 0.0001, 0.00001 };

            //获取介质
            this.WorkMediumList = WorkMediumHelper.GetDefaultData();
            //获取压力开关类型
            this.PressureSwitchTypeList = PressureSwitchType.GetPressureSwitchTypeItmes();

            //精度等级
            this.AccuracyGradeList = ASMEGradeType.GetAllGradeTypes();

            // Customer
            this.CustomerList = CustomerDAO.GetData().ToList();

            //默认不显示设置降级列表
            this.IsShowSetDegradeList = false;
        }

        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            // Runs first so that base.CalRecord and its configuration exist before the lines below
            // read them.
            base.InitializeCalibrationRecord(record);

            //创建被检仪表
            base.CalRecord.UUTInfo = new PressureSwitchInfo();

            //初始压力开关校准数据            
            base.CalRecord.AsFoundData = new ISO17025_PressureSwitch_TestData(CalRecord.UUTInfo as PressureSwitchInfo,
                CalRecord.TestConfiguration.Profile as PressureSwitchCalibrationProfile, GlobalParam.Instance.PressureSwitch.Accuracy);
            // This as-found object is only provisional. Later in this method InitializeData
            // replaces it, after the UUT defaults, range and resolution have been set.
            base.CalRecord.AsFoundData.DataType = TestDataType.AsFound;

            //被检表精度类型列表
            AccuracyTypeList = base.CalRecord.UUTConfiguration.GetAccuracyTypeList();

            //获取新的校准记录中的被检设备
            if (!base.GetLastTimeCalibrationData(base.CalRecord.UUTConfiguration.UUTTypeID, base.CalRecord.UUTConfiguration.ID))
            {
                //清空标准器列表
                base.CalRecord.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<Cal2.DomainModel.TestConfiguration.LabDevice>();

                //创建被检仪表
                PressureSwitchInfo pti = this.CalRecord.UUTInfo as PressureSwitchInfo;
                // These defaults apply only when no earlier calibration was loaded for this UUT: a
                // 0 to 100 kPa range and a full-span accuracy of 0.1 percent.
                pti.UUTType = base.CalRecord.UUTConfiguration.CurrentUUTType;
                pti.WorkMeidum = WorkMediumList.FirstOrDefault();
                pti.Range.Down.P = 0;
                pti.Range.Down.Unit = PressureUnit.kPa;
                pti.Range.Up.P = 100;
                pti.Range.Up.Unit = PressureUnit.kPa;
                // The overall range unit follows the lower bound's unit. RangeUnitSelectionChanged
                // and CreateByCalibrationRecord keep the same rule.
                pti.Range.Unit = pti.Range.Down.Unit;
                //精度默认为0.1%
                pti.Accuracy = new PressureAccuracy();
                // FirstOrDefault yields null when the configuration offers no accuracy types.
                pti.Accuracy.Type = AccuracyTypeList.FirstOrDefault();
                pti.Accuracy.FSPercent = 0.1;
                pti.Accuracy.Grade = AccuracyGradeList.FirstOrDefault();

                //默认估读位
                pti.EstimatedAccuracy = Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.DialPressureGauge.DefaultEstimatedAccuracy;
            }

            var pti1 = CalRecord.UUTInfo as PressureSwitchInfo;
            //默认的原始精度为空，只有降级操作的时候可以被赋值
            pti1.OriginalAccuracy = null;

            //创建工业标准，默认其中的一个
            base.CalRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
            // Wraps each configured industry norm in a serializable copy, so the record keeps its
            // own list.
            for (int i = 0; i < base.CalRecord.UUTConfiguration.IndustryNorms.Count; i++)
            {
                SerializableIndustryNorm sin = new SerializableIndustryNorm(base.CalRecord.UUTConfiguration.IndustryNorms.ToList()[i]);
                base.CalRecord.CalibrationInfo.IndustryNormList.Add(sin);
            }
            //工业标准默认第一个
            if (base.CalRecord.CalibrationInfo.IndustryNormList != null && base.CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                // The first norm becomes the default. When the configuration has no norms, the
                // code and name keep whatever values they already held.
                base.CalRecord.CalibrationInfo.IndustryNormCode = base.CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                base.CalRecord.CalibrationInfo.IndustryNormName = base.CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }
            /********标准器不进行初始化******/

            //设置出厂编号后缀，以免产生同样的出厂编号
            SetRecordNo(base.CalRecord.CalibrationInfo, base.CalRecord.UUTInfo);

            // Cleared so that a new record does not carry a certificate number over from the data
            // loaded from the last calibration.
            base.CalRecord.CalibrationInfo.CertificateNo = "";
            // Must run before DueDate is computed, because that computation reads
            // CalIntervalValue.Value and the interval date type.
            base.InitializeCalibrationInterval();
            //校准日期 为当前日期
            base.CalRecord.CalibrationInfo.CalibrationDate = DateTime.Now;
            //初始化有效日期类型
            //校准记录中的有效期类型
            base.CalRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
            // 校准记录中的有效日期
            base.CalRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(base.CalRecord.CalibrationInfo.CalibrationDate,
                base.CalRecord.CalibrationInfo.CalIntervalValue.Value, base.CalRecord.CalibrationInfo.CalIntervalDateTypeObject);
            //日常检查日期
            base.CalRecord.CalibrationInfo.VerificationDate = null;
            //收表日期 为被检设备中的收表日期
            base.CalRecord.CalibrationInfo.ReceivedDate = base.CalRecord.UUTInfo.ReceivedDate;
            //天气湿度温度
            GlobalDAO.GetEnvironmentInfo(base.CalRecord.CalibrationInfo);
            //校验员
            base.CalRecord.CalibrationInfo.Verifier = GlobalParam.Instance.LoginUser.FullName;
            //核验员
            base.CalRecord.CalibrationInfo.Auditor = null;
            //是否已经核验
            base.CalRecord.CalibrationInfo.AuditStatus = null;
            //是否上传
            base.CalRecord.CalibrationInfo.UploadStatus = null;
            //上传时间
            base.CalRecord.CalibrationInfo.UploadDate = null;
            //校准实验室
            base.CalRecord.CalibrationInfo.LabInfo = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);
            //业务类型默认为校准
            base.CalRecord.CalibrationInfo.BusinessType = BusinessType.Calibration;
            // The fee is copied from the UUT info, which may come from the last calibration.
            base.CalRecord.CalibrationInfo.CalFee = base.CalRecord.UUTInfo.CalFee;

            //初始校准数据。
            base.CalRecord.AsFoundData = InitializeData(base.CalRecord.AsFoundData, true);

            //管理被检仪表界面
            this.ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, this.CalRecord, this.View);
            //管理标准器界面
            this.ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, this.CalRecord, View);
            //管理实验室界面
            this.ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, this.CalRecord, this.View);
            //管理检定数据
            this.ManageTestDataCommand = new ManageTestDataCommandTM(this);
            //设置标题
            this.Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ISO_NEWSWITCHGAUGECALRECORD");
            // The same object as pti above. These checks fill values that are still null, which
            // can happen when the last calibration's data was loaded instead of the defaults. In
            // that case the fallback full-span value is 1 rather than the 0.1 used above.
            var switchInfo = CalRecord.UUTInfo as PressureSwitchInfo;

            //压力开关精度赋初始值
            if (this.AccuracyTypeList != null && this.AccuracyTypeList.Count > 0 && switchInfo.Accuracy == null)
            {
                // A fresh accuracy object with the first type and 1 percent full span.
                switchInfo.Accuracy = new PressureAccuracy() { Type = AccuracyTypeList[0], FSPercent = 1 };
            }

            //压力开关类型
            if (this.PressureSwitchTypeList != null && this.PressureSwitchTypeList.Count > 0 && switchInfo.SwitchType == null)
            {
                switchInfo.SwitchType = this.PressureSwitchTypeList[0];
            }

            //工作介质给默认值
            if (this.WorkMediumList != null && this.WorkMediumList.Count > 0 && switchInfo.WorkMeidum == null)
                switchInfo.WorkMeidum = this.WorkMediumList[0];

            //获取分辨力
            switchInfo.GetResolution();

        }

        /// <summary>
        /// 根据检定记录更新视图模型
        /// </summary>
        /// <param name="record"></param>
        public override void CreateByCalibrationRecord(CalibrationRecord record)
        {
            // With IsNew false, RedoInitializeTestData does nothing, so edits to range, resolution
            // or accuracy on a loaded record keep its readings.
            this.IsNew = false;
            //设置标题
            this.Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ISO_EDITSWITCHGAUGECALRECORD");

            //精度列表
            InitializeAccuracyList(record);

            // InitializeAccuracyList reads from the record parameter, which is why it can run
            // before CalRecord is replaced here.
            base.CalRecord = record;
            //量程赋对应的单位

            PressureSwitchInfo ptInfo = CalRecord.UUTInfo as PressureSwitchInfo;
            // Unit objects are rebuilt from the stored unit strings (SUnit). The range unit then
            // follows the lower bound's unit.
            ptInfo.Range.Down.Unit = Unit.GetUnit(ptInfo.Range.Down.SUnit);
            ptInfo.Range.Up.Unit = Unit.GetUnit(ptInfo.Range.Up.SUnit);
            ptInfo.Range.Unit = ptInfo.Range.Down.Unit;
            // Stored records without a work medium get the first default medium.
            if (string.IsNullOrEmpty(ptInfo.WorkMeidum))
                ptInfo.WorkMeidum = WorkMediumList[0];

            // A stored failing result shows the Degrade button straight away.
            if (base.CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.UnPass)
            {
                base.IsShowDegrade = true;
            }
            //已降级时显示取消降级
            if (ptInfo.OriginalAccuracy != null)
            {
                // A non-null OriginalAccuracy means the record was degraded, so the Cancel Degrade
                // option is offered.
                base.IsShowCancelDegrade = true;
            }
            // Only full-span accuracy offers the degrade-list dialog.
            if (ptInfo.Accuracy.Type == AccuracyType.FullSpan)
            {
                IsShowSetDegradeList = true;
            }

            //压力开关类型
            if (ptInfo.SwitchType == DomainModel.PressureSwitchType.Unknow && this.PressureSwitchTypeList != null)
                ptInfo.SwitchType = PressureSwitchTypeList[0];

            //默认第一个工业标准
            if (base.CalRecord.CalibrationInfo.IndustryNormList != null && base.CalRecord.CalibrationInfo.IndustryNormList.Count > 0
                && !base.CalRecord.CalibrationInfo.IndustryNormList.Any(n => n.Code == base.CalRecord.CalibrationInfo.IndustryNormCode))
            {
                // If the stored norm code is missing from the record's list, the first norm is
                // used instead.
                base.CalRecord.CalibrationInfo.IndustryNormCode = base.CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                base.CalRecord.CalibrationInfo.IndustryNormName = base.CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }

            // Both data sets are pointed at the current UUT info and recalculated. When both
            // exist, the as-left result is written last and so becomes the record result: for
            // example, an as-found UnPass followed by an as-left Pass leaves Pass.
            if (this.CalRecord.AsFoundData != null)
            {
                base.CalRecord.AsFoundData.UUTInfo = base.CalRecord.UUTInfo;
                base.CalRecord.AsFoundData.Calculate();
                CalRecord.CalibrationInfo.CalibrationResult = base.CalRecord.AsFoundData.TestResult;
            }

            if (this.CalRecord.AsLeftData != null)
            {
                base.CalRecord.AsLeftData.UUTInfo = base.CalRecord.UUTInfo;
                base.CalRecord.AsLeftData.Calculate();
                CalRecord.CalibrationInfo.CalibrationResult = base.CalRecord.AsLeftData.TestResult;
            }

            //管理被检仪表界面
            this.ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, this.CalRecord, this.View);
            //管理实验室界面
            this.ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, this.CalRecord, this.View);
            //管理标准器界面
            this.ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, this.CalRecord, this.View);
            //管理检定数据
            this.ManageTestDataCommand = new ManageTestDataCommandTM(this);
        }
        /// <summary>
        /// 更新状态
        /// </summary>
        public override void FormLoad()
        {
            // Rebinding by TypeID and ID makes the bound values the same instances the drop-downs
            // hold. FirstOrDefault yields null when no list entry matches.
            var pti = CalRecord.UUTInfo as PressureSwitchInfo;
            if (pti != null)
            {
                //精度类型绑定
                pti.Accuracy.Type = AccuracyTypeList.Where(t => t.TypeID == pti.Accuracy.Type.TypeID).FirstOrDefault();
                //压力开关类型绑定
                pti.SwitchType = this.PressureSwitchTypeList.Where(t => t.ID == pti.SwitchType.ID).FirstOrDefault();
            }

            // The flags only tell whether each data set exists.
            if (this.CalRecord.AsFoundData == null)
            {
                base.IsAsFoundDataHasValue = false;
            }
            else
            {
                base.IsAsFoundDataHasValue = true;
            }

            if (this.CalRecord.AsLeftData == null)
            {
                base.IsAsLeftDataHasValue = false;
            }
            else
            {
                base.IsAsLeftDataHasValue = true;
            }

            //精度状态判断
            AccuracySelectionChanged(false);
            // The accuracy state is fixed with no data rebuild before the base load runs.
            base.FormLoad();
            // If either the base pre-calculation check or ValidBaseInfo fails, the result becomes
            // InCalibration, so the record shows as not yet judged.
            string errorMessage = string.Empty;
            //除去规程进行验证
            if (!base.ValidBeforeCalculation() || !ValidBaseInfo(ref errorMessage))
            {
                //未通过基本校验
                base.CalRecord.CalibrationInfo.CalibrationResult = CalibrationRecordTestItemStatus.InCalibration;
            }
        }

        /// <summary>
        /// 计算
        /// </summary>
        /// <param name="isShowMessage"></param>
        /// <returns></returns>
        public override bool Calculate(bool isShowMessage)
        {
            // Custom accuracy segments must span exactly the UUT range. For example, with a 0 to
            // 100 range, segments 0 to 60 and 60 to 100 pass, but a maximum of 80 returns false
            // before the base calculation runs.
            var pti = CalRecord.UUTInfo as PressureSwitchInfo;
            if (pti.Accuracy != null && pti.Accuracy.Type == AccuracyType.Custom)
            {
                if (pti.Range.Down.P != pti.Accuracy.SegmentAccuracy.AccuracyItems.Min(item => item.RangeMin) ||
                    pti.Range.Up.P != pti.Accuracy.SegmentAccuracy.AccuracyItems.Max(item => item.RangeMax))
                {
                    if (isShowMessage)
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_UUT_CUSTOMACCURACYNOTMATCHRANGE"));
                    return false;
                }
            }

            // The base calculation decides the return value. The block below only updates the
            // Degrade button.
            bool flag = base.Calculate(isShowMessage);
            if (pti.Accuracy.Type != AccuracyType.Custom)
            {
                ISO17025_PressureSwitch_TestData testData;
                // The as-left data is preferred for judging. The as-found data is used only when
                // there is no as-left data.
                if (CalRecord.AsLeftData != null)
                {
                    testData = CalRecord.AsLeftData as ISO17025_PressureSwitch_TestData;
                }
                else
                {
                    testData = CalRecord.AsFoundData as ISO17025_PressureSwitch_TestData;
                }
                // This method itself only sets the flag to true. Degrade reads it after each
                // recalculation to see whether the new accuracy passes.
                if (testData.TestResult == CalibrationRecordTestItemStatus.UnPass)
                {
                    //检定不合格显示降级按钮
                    IsShowDegrade = true;
                }
            }
            return flag;
        }

        /// <summary>
        /// 进行等级降级处理，并重新计算。
        /// </summary>
        public override void Degrade()
        {
            // Only Grade and FullSpan accuracies can be degraded. Any other type falls through to
            // the failure message and the restore at the end.
            PressureSwitchInfo autoCollectionPT = CalRecord.UUTInfo as PressureSwitchInfo;
            //等级降级类型
            if (autoCollectionPT.Accuracy.Type == AccuracyType.Grade)
            {
                //在没有降级之前保存当前的精度
                autoCollectionPT.OriginalAccuracy = new PressureAccuracy();
                // The grade is stored before it changes so that CancelDegradeNotSave can restore
                // it.
                autoCollectionPT.OriginalAccuracy.Grade = autoCollectionPT.Accuracy.Grade;
                // The loop stops one short of the end, so the last grade has no successor. With a
                // list A, B, C, grade B becomes C, while grade C, or a grade missing from the
                // list, stays unchanged before the recalculation.
                for (int i = 0; i < AccuracyGradeList.Count - 1; i++)
                {
                    if (autoCollectionPT.Accuracy.Grade == AccuracyGradeList[i])
                    {
                        autoCollectionPT.Accuracy.Grade = AccuracyGradeList[i + 1];
                        break;
                    }
                }
                // If the recalculation leaves the Degrade button hidden, the new grade passes. The
                // user then chooses: Yes keeps the new grade and calls the base cancel step, while
                // No restores the original grade through CancelDegradeNotSave.
                Calculate(false);
                if (!IsShowDegrade)
                {
                    IsShowCancelDegrade = true;
                    if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADESUCCESS"),
                        autoCollectionPT.Accuracy)) == MessageBoxResult.Yes)
                    {
                        IsShowDegrade = false;
                        base.CancelDegrade();
                    }
                    else
                    {
                        IsShowCancelDegrade = false;
                        CancelDegradeNotSave();
                    }
                    // Returning here skips the failure message and the restore below.
                    return;
                }
            }
            //满度百分比类型
            else if (autoCollectionPT.Accuracy.Type == AccuracyType.FullSpan)
            {
                // A fresh list view model is created only for its SwitchAccuracyList, the ordered
                // full-span percentages that can be tried.
                YLKSetDegradeListViewModel yLKSetDegradeListViewModel = new YLKSetDegradeListViewModel();
                //在没有降级之前保存当前的精度
                autoCollectionPT.OriginalAccuracy = new PressureAccuracy();
                autoCollectionPT.OriginalAccuracy.FSPercent = autoCollectionPT.Accuracy.FSPercent;
                // Each step moves to the next entry when the current percentage is at least the
                // current entry, recalculates, and stops at the first result that passes. For
                // example, with entries 0.5, 1 and 1.5 and a starting value of 0.5, step one tries
                // 1; if that still fails, step two tries 1.5.
                for (int i = 0; i < yLKSetDegradeListViewModel.SwitchAccuracyList.Count - 1; i++)
                {
                    if (autoCollectionPT.Accuracy.FSPercent >= yLKSetDegradeListViewModel.SwitchAccuracyList[i])
                        autoCollectionPT.Accuracy.FSPercent = yLKSetDegradeListViewModel.SwitchAccuracyList[i + 1];
                    Calculate(false);
                    if (!IsShowDegrade)
                    {
                        IsShowCancelDegrade = true;
                        if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADESUCCESS"),
                            autoCollectionPT.Accuracy.ToString().Replace("±(", "").Replace(")", ""))) == MessageBoxResult.Yes)
                        {
                            IsShowDegrade = false;
                            base.CancelDegrade();
                        }
                        else
                        {
                            IsShowCancelDegrade = false;
                            CancelDegradeNotSave();
                        }
                        return;
                    }
                }
            }
            //降级失败！您选择的标准器不支持降级检定，请重新选择标准器。
            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADEFAILED"));
            // Reached when no step passes or the type cannot be degraded. The original accuracy is
            // restored and the record is recalculated.
            CancelDegradeNotSave();
        }

        /// <summary>
        /// 取消降级
        /// </summary>
        public override void CancelDegrade()
        {
            // The local accuracy is restored before the base cancel step runs.
            CancelDegradeNotSave();
            base.CancelDegrade();
        }

        /// <summary>
        /// 不保存数据的取消降级处理
        /// </summary>
        private void CancelDegradeNotSave()
        {
            // Restores only the field that matches the current type: FSPercent for FullSpan, Grade
            // for Grade. It then clears OriginalAccuracy, hides Cancel Degrade and recalculates
            // without messages.
            PressureSwitchInfo autoCollectionPT = CalRecord.UUTInfo as PressureSwitchInfo;
            if (autoCollectionPT.Accuracy.Type == AccuracyType.FullSpan)
            {
                autoCollectionPT.Accuracy.FSPercent = autoCollectionPT.OriginalAccuracy.FSPercent;
            }
            if (autoCollectionPT.Accuracy.Type == AccuracyType.Grade)
            {
                autoCollectionPT.Accuracy.Grade = autoCollectionPT.OriginalAccuracy.Grade;
            }
            autoCollectionPT.OriginalAccuracy = null;
            IsShowCancelDegrade = false;
            Calculate(false);
        }

        /// <summary>
        /// 设置降级列表，弹出降级小窗口的方法
        /// </summary>
        public override void SetDegradeList()
        {
            // The dialog's result is not used here; any choice is stored through the dialog's own
            // view model.
            YLKSetDegradeListViewModel sdlViewModel = new YLKSetDegradeListViewModel();
            //不保存选择到的等级
            //用户通过确定来存储
            bool? result = _uiVisualizer.ShowDialog("Cal2UI_PressureDataProgram_ISO17025_YLKDataProgramSetDegradeListView", sdlViewModel);
        }

        /// <summary>
        /// 根据检定记录的测量点设置，新建校准规程
        /// </summary>
        public override void NewCalibrationProfile()
        {
            // The as-left profile is preferred. Working on a clone leaves the data sets' profiles
            // untouched unless the helper reports OK.
            CalibrationProfileBase profile = new PressureSwitchCalibrationProfile();
            //从现场数据中取校准规程
            if (CalRecord.AsLeftData != null)
            {
                profile = CalRecord.AsLeftData.Profile.Clone() as PressureSwitchCalibrationProfile;
            }
            else
            {
                //从检前数据中取校准规程
                profile = CalRecord.AsFoundData.Profile.Clone() as PressureSwitchCalibrationProfile;
            }
            if (CalRecord.UUTInfo == null) return;
            Cal2.DomainModel.UUT uut = CalRecord.UUTInfo.ConvertToUUT();
            // A record already judged Pass or UnPass passes false for profile updating to the
            // helper. Any other result, such as InCalibration, passes true.
            bool isUpdateProfile = true;
            if (CalRecord.CalibrationInfo != null && CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.Pass)
            {
                isUpdateProfile = false;
            }
            else if (CalRecord.CalibrationInfo != null && CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.UnPass)
            {
                isUpdateProfile = false;
            }

            UUTCalProfileHelper helper = new UUTCalProfileHelper(uut, profile, true, isUpdateProfile, MyViewWindow);
            // On OK, both data sets get the new profile, and InitilizeProfile replaces their point
            // rows, so any entered readings are discarded.
            if (helper.IsOK)
            {
                profile = helper.Profile;
                //更改规程了，将合格性改为不能判断。
                CalRecord.CalibrationInfo.IsCalculation = false;
                // 更新相关对象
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
        /// 通过实体中的数值确定精度列表
        /// </summary>
        /// <param name="record">校准记录</param>
        private void InitializeAccuracyList(CalibrationRecord record)
        {
            //被检表精度类型列表
            AccuracyTypeList = record.UUTConfiguration.GetAccuracyTypeList();
            // 精度等级列表。
            AccuracyGradeList = ASMEGradeType.GetAllGradeTypes();
        }

        /// <summary>
        /// 打开自定义精度界面
        /// </summary>
        private void CustomAccuracy()
        {
            string str = string.Empty;
            // The dialog title says new or edit depending on whether the UUT info is new.
            if (CalRecord.UUTInfo.IsNew)
                str = LanguageHelper.Instance.GetString("LANG_UUT_TESTCONFIGURATION_NEWCUSTOMACCURACY");
            else
                str = LanguageHelper.Instance.GetString("LANG_UUT_TESTCONFIGURATION_EDITCUSTOMACCURACY");

            PressureGaugeInfo gaugeInfo = CalRecord.UUTInfo as DigitalPressureGaugeInfo;
            var oldSegmentAccuracy = gaugeInfo.Accuracy.SegmentAccuracy;
            NewCustomAccuracyViewModel viewModel = new NewCustomAccuracyViewModel(gaugeInfo) { Title = str };
            bool? result = _uiVisualizer.ShowDialog("Cal2UI_TestConfiguration_NewCustomAccuracyView", viewModel);
            if (result != null && result.Value)
            {
                // Only the segment table is copied back from the dialog; cancelling the dialog
                // keeps the old segments.
                gaugeInfo.Accuracy.SegmentAccuracy = viewModel.UUT.Accuracy.SegmentAccuracy;
                // The data sets are pointed at the UUT info again so that later calculations use
                // the accepted segments.
                if (CalRecord.AsFoundData != null)
                    CalRecord.AsFoundData.UUTInfo = CalRecord.UUTInfo;
                if (CalRecord.AsLeftData != null)
                    CalRecord.AsLeftData.UUTInfo = CalRecord.UUTInfo;
            }
            else
            {
                gaugeInfo.Accuracy.SegmentAccuracy = oldSegmentAccuracy;
            }
        }

        /// <summary>
        /// 初始化ISO17025校准数据。
        /// </summary>
        /// <param name="data">数据，如果为空创建对象。</param>
        /// <param name="initialAllInfo">初始所有信息</param>
        /// <returns>新初始化的数据对象</returns>
        public override TestDataBase InitializeData(TestDataBase data, bool initialAllInfo)
        {
            // The profile is built from the current UUT range before any data object is created.
            PressureSwitchInfo pInfo = CalRecord.UUTInfo as PressureSwitchInfo;
            PressureSwitchCalibrationProfile profile = InitializeProfile(pInfo);
            bool isAsLeft = data == CalRecord.AsLeftData;
            // When initialAllInfo is false, the existing object is kept and only its type, digits,
            // grades and result are refreshed below. Its rows stay as they are.
            if (initialAllInfo)
            {
                //初始压力开关校准数据              
                data = new ISO17025_PressureSwitch_TestData(pInfo, profile, GlobalParam.Instance.PressureSwitch.Accuracy);
            }


            // The data type is decided by reference, before data may be replaced: only the object
            // held as AsLeftData is marked as-left.
            if (isAsLeft)
            {
                data.DataType = TestDataType.AsLeft;
            }
            else
            {
                data.DataType = TestDataType.AsFound;
            }
            // The UUT digits come from the resolution, and the reference gets one more digit. For
            // example, if the UUT gets 2 digits, the reference gets 3.
            data.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(pInfo.Resolution);
            data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;
            data.AccuracyGrades = GlobalParam.Instance.PressureSwitch.Accuracy;
            data.TestResult = CalibrationRecordTestItemStatus.InCalibration;

            if (initialAllInfo)
            {
                // Point rows are rebuilt only on a full initialization, because the data object
                // was replaced above.
                InitilizeProfile(data);
            }

            return data;
        }

        /// <summary>
        /// Always returns a new data object of the requested type with its point rows already
        /// created.
        /// </summary>
        public override TestDataBase NewTestData(TestDataType dataType)
        {
            PressureSwitchInfo pInfo = CalRecord.UUTInfo as PressureSwitchInfo;
            PressureSwitchCalibrationProfile profile = InitializeProfile(pInfo);

            TestDataBase data = new ISO17025_PressureSwitch_TestData(pInfo, profile, GlobalParam.Instance.PressureSwitch.Accuracy);
            data.DataType = dataType;
            data.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(pInfo.Resolution);
            data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;
            data.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            InitilizeProfile(data);

            return data;
        }

        /// <summary>
        /// 初始化规程
        /// </summary>
        /// <param name="pInfo">被检设备</param>
        /// <returns>规程</returns>
        private PressureSwitchCalibrationProfile InitializeProfile(PressureSwitchInfo pInfo)
        {
            // An existing pressure-switch profile on the record's TestData is reused, and that
            // same object is changed in place: it gets the new range and newly divided points.
            // Otherwise a default one-way profile with one set point and no negative points is
            // built.
            PressureSwitchCalibrationProfile profile = new PressureSwitchCalibrationProfile();
            if (CalRecord.TestData != null && CalRecord.TestData.Profile != null && CalRecord.TestData.Profile is PressureSwitchCalibrationProfile)
            {
                profile = CalRecord.TestData.Profile as PressureSwitchCalibrationProfile;
                profile.Range = pInfo.Range;
                profile.Points = profile.AutoDivideSetPoints();
            }
            else
            {
                profile.Range = pInfo.Range;
                profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                profile.SetPointNumber = 1;
                profile.NegativeSetPointNumber = 0;
                profile.Points = profile.AutoDivideSetPoints();
            }

            return profile;
        }

        /// <summary>
        /// 初始化规程力值
        /// </summary>
        /// <param name="data">数据</param>
        protected override void InitilizeProfile(TestDataBase data)
        {
            // Creates Cycles × Points rows. For example, 2 cycles and 1 point give two rows, both
            // with SequenceNumber 1, and with CycleIndex 1 and 2.
            data.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            var wfd = data as ISO17025_PressureSwitch_TestData;
            wfd.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            wfd.SourcePressureData = new ObservableCollection<ISO17025_PressureSwitchSetPointData>();

            //创建校准点P数据
            for (int cycle = 0; cycle < data.Profile.Cycles; cycle++)
            {
                for (int index = 0; index < data.Profile.Points.Count; index++)
                {
                    ISO17025_PressureSwitchSetPointData pointData = new ISO17025_PressureSwitchSetPointData(wfd, wfd.Profile.Points[index]);
                    // Sequence and cycle numbers start at 1. SequenceNumber is later the key that
                    // groups rows in InitialBindingPressureData.
                    pointData.SequenceNumber = index + 1;
                    pointData.CycleIndex = cycle + 1;
                    wfd.SourcePressureData.Add(pointData);
                }
            }

            //初始化ViewModel中需要绑定的检定数据
            InitialBindingPressureData(wfd);
        }

        /// <summary>
        /// 重做测试数据
        /// </summary>
        /// <param name="initialAllInfo">初始所有信息</param>
        private void RedoInitializeTestData(bool initialAllInfo)
        {
            // Only new records are rebuilt. Edited records keep their readings when the range,
            // resolution or accuracy changes.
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
        /// 基本信息校验
        /// </summary>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public override bool ValidBaseInfo(ref string errorMessage)
        {
            // Every failed check appends a localized "field must not be empty" line ending in CRLF
            // to errorMessage and clears the flag, so all problems are reported together. A
            // missing UUT info returns straight away.
            bool flag = true;
            flag = base.ValidBaseInfo(ref errorMessage);
            PressureSwitchInfo pInfo = CalRecord.UUTInfo as PressureSwitchInfo;

            if (pInfo == null)
            {
                errorMessage = errorMessage +
                    LanguageHelper.Instance.GetString("LANG_UUT_GAUGE") +
                    LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
                return false;
            }

            if (string.IsNullOrEmpty(pInfo.UUTName))
            {
                flag = false;
                errorMessage = errorMessage +
                    LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_UUTNAME") +
                    LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            // The accuracy object decides for itself whether it is complete.
            if (!pInfo.Accuracy.IsValidAccuracy())
            {
                flag = false;
                errorMessage = errorMessage +
                    LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY") +
                    LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }

            //由于力值数据为双精度的数值，不能是空值
            if (double.IsNaN(pInfo.Range.Down.P) || double.IsNaN(pInfo.Range.Up.P) || pInfo.Range.Down.Unit == null)
            {
                flag = false;
                errorMessage = errorMessage +
                    LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE") +
                    LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }

            // The resolution must be a number greater than zero. Zero or NaN both fail.
            if (double.IsNaN(pInfo.Resolution) || pInfo.Resolution <= 0)
            {
                flag = false;
                errorMessage = errorMessage +
                    LanguageHelper.Instance.GetString("LANG_UUT_RESOLUTION") +
                    LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }

            if (string.IsNullOrEmpty(pInfo.WorkMeidum))
            {
                flag = false;
                errorMessage = errorMessage +
                    LanguageHelper.Instance.GetString("LANG_MODULE_UUT_WORKMEDIUM") +
                    LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            // An Unknow switch type counts as missing.
            if (pInfo.SwitchType == PressureSwitchType.Unknow)
            {
                flag = false;
                errorMessage = errorMessage +
                    LanguageHelper.Instance.GetString("LANG_UUT_UUTTYPE") +
                    LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            return flag;
        }

        /// <summary>
        /// 分辨力选择改变
        /// </summary>
        private void ResolutionSelectedChanged()
        {
            //重新初始化
            RedoInitializeTestData(false);
        }

        /// <summary>
        /// 量程文本框修改
        /// </summary>
        private void RangeTextChanged()
        {
            // The resolution is derived again from the new range. A full rebuild follows because
            // the set points depend on the range.
            PressureSwitchInfo autoCollectionPT = CalRecord.UUTInfo as PressureSwitchInfo;
            //更新分辨率为相应压力下的分辨率
            autoCollectionPT.GetResolution();

            //重新初始化
            RedoInitializeTestData(true);
        }

        /// <summary>
        /// 下限单位下拉框更改事件
        ///  增加一个下限压力的单位重新赋值，
        ///  为量程压力的初始化做准备
        /// </summary>
        private void RangeUnitSelectionChanged()
        {
            PressureSwitchInfo ptInfo = base.CalRecord.UUTInfo as PressureSwitchInfo;
            // The range unit follows the lower bound's unit string. Assigning Resolution to itself
            // sends the value through the property setter again.
            ptInfo.Range.Unit = Unit.GetUnit(ptInfo.Range.Down.SUnit);
            ptInfo.Resolution = ptInfo.Resolution;
        }

        /// <summary>
        /// 精度修改事件
        /// </summary>
        private void AccuracySelectionChanged()
        {
            // The command path rebuilds test data. FormLoad calls the overload with false so that
            // loading keeps the existing data.
            AccuracySelectionChanged(true);
        }

        /// <summary>
        /// 精度修改事件 但未保存
        /// </summary>
        private void AccuracySelectionChanged(bool isReDoInitializeTestData)
        {
            PressureSwitchInfo pgi = CalRecord.UUTInfo as PressureSwitchInfo;
            // An Unknow type, or one that is not in the list, falls back to the first list entry.
            // Otherwise the type is replaced by the list entry with the same TypeID. Grades follow
            // the same rule below.
            if (pgi.Accuracy.Type == AccuracyType.Unknow || !AccuracyTypeList.Contains(pgi.Accuracy.Type))
                pgi.Accuracy.Type = AccuracyTypeList.FirstOrDefault();
            else pgi.Accuracy.Type = AccuracyTypeList.Where(t => t.TypeID == pgi.Accuracy.Type.TypeID).FirstOrDefault();

            // Full span shows the single input box and the degrade-list option.
            if (pgi.Accuracy.Type == AccuracyType.FullSpan)
            {
                AccuracyOne = Visibility.Visible;
                AccuracyTwo = AccuracyThree = Visibility.Collapsed;
                IsShowSetDegradeList = true;
            }
            else if (pgi.Accuracy.Type == AccuracyType.Grade)
            {
                if (pgi.Accuracy.Grade == ASMEGradeType.Unknow || !AccuracyGradeList.Contains(pgi.Accuracy.Grade))
                    pgi.Accuracy.Grade = AccuracyGradeList.FirstOrDefault();
                else pgi.Accuracy.Grade = AccuracyGradeList.Where(t => t.TypeID == pgi.Accuracy.Grade.TypeID).FirstOrDefault();

                // Grade shows the drop-down and hides the degrade-list option.
                AccuracyThree = AccuracyOne = Visibility.Collapsed;
                AccuracyTwo = Visibility.Visible;
                IsShowSetDegradeList = false;
            }
            else if (pgi.Accuracy.Type == AccuracyType.Custom)
            {
                // Custom shows the segment editor and hides both degrade options.
                AccuracyTwo = AccuracyOne = Visibility.Collapsed;
                AccuracyThree = Visibility.Visible;
                IsShowSetDegradeList = false;
                IsShowDegrade = false;
            }
            // The display text is refreshed after the type or grade may have changed.
            pgi.AccuracyStr = pgi.Accuracy.ToString();

            if (isReDoInitializeTestData)
            {
                //重新初始化
                RedoInitializeTestData(false);
            }

        }


        /// <summary>
        /// 初始化VieModel中绑定的ISO检定数据。
        /// </summary>
        /// <param name="testData"></param>
        public override void InitialBindingPressureData(TestDataBase testData)
        {
            if (testData == null)
                return;
            var data = testData as ISO17025_PressureSwitch_TestData;
            if (data != null && data.SourcePressureData != null)
            {
                // Rows are grouped by SequenceNumber, so all cycles of one set point fall in the
                // same group. The profile's set points are then rounded again from the rows'
                // calibration points.
                data.GroupedTestDataList = TestDataBase.CreateGroupedTestDataList(data.SourcePressureData, "SequenceNumber");
            }
            //这是一个反过程。测量点确定后，需要通过TestData中的数据对测量点进行调整。
            testData.Profile.RoundSetPoint(data.SourcePressureData.Select(t => t.CalibrationPoint));
        }

        /// <summary>
        /// 显示不确定度
        /// </summary>
        /// <param name="title"></param>
        public override void ShowUncertianty(string title = "")
        {
            // Set-point deviation and differential gap are each added only when a record with set
            // points is found. The dialog opens only when, after initialization, an item type is
            // selected and it has an evaluation record.
            UncertaintyEvaluationRecord record;

            //不确定度预览界面
            UncertaintyPreviewViewModel viewModel = new UncertaintyPreviewViewModel();

            //设定点偏差
            record = TemperatureMeasuringUncertaintyBAO.GetUncertaintyCalRecord(CalRecord, UncertaintyCalibrationItemType.SetPointDeviation);
            if (record != null && record.Profile.SetPoints.Count > 0)
            {
                viewModel.CalItemTypeList.Add(UncertaintyCalibrationItemType.SetPointDeviation);
                viewModel.UncertaintyEvaluationRecordDic.Add(UncertaintyCalibrationItemType.SetPointDeviation, record);
            }

            //切换差
            record = TemperatureMeasuringUncertaintyBAO.GetUncertaintyCalRecord(CalRecord, UncertaintyCalibrationItemType.DifferentialGap);
            if (record != null && record.Profile.SetPoints.Count > 0)
            {
                viewModel.CalItemTypeList.Add(UncertaintyCalibrationItemType.DifferentialGap);
                viewModel.UncertaintyEvaluationRecordDic.Add(UncertaintyCalibrationItemType.DifferentialGap, record);
            }

            viewModel.InitializeEvaluationRecord();
            if (viewModel.SelectedCalItemType != null)
            {
                if (viewModel.EvaluationRecord != null)
                {
                    _uiVisualizer.ShowDialog("CalUI_UncertaintyPreviewView", viewModel);
                }
            }
        }
    }
}
