/*
 * Builds, loads and edits one calibration record for a dial pressure gauge (the electric-contact
 * variant when the UUT type ID is 100105). It keeps the gauge info, calibration profile and
 * as-found / as-left test data in CalRecord in step with what the user enters on the form. A new
 * record goes through InitializeCalibrationRecord and a saved record through
 * CreateByCalibrationRecord. FormLoad then maps the record's selections onto the instances in this
 * view model's lookup lists and sets up the test items. Form edits arrive through the commands and
 * go to RedoInitializeTestData, InitialTestItem, RangeHighChange or the electric-contact set point
 * builder. Calculate, Degrade and CancelDegrade judge the data and can step the accuracy grade
 * down and back.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Collections.ObjectModel;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.MetrologyBase;
using Cal2.DomainModel;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Modules.UncertaintyCenter.ViewModels;
using Cal2.Wpf.Modules.UUT.ViewModels.Profile;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.DataProgramBase.DataStruct;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.Wpf.Business.Base.InstrumentRecognizer;
using Cal2.Util;
using Cal2.Wpf.Business.ViewModels;
using System.Linq.Expressions;
using Cal2.Wpf.Business.Base;
using System.Windows.Forms;
using System.Windows;

namespace Cal2.Wpf.Modules.PressureDataProgram.ViewModels
{
    /// <summary>
    /// SJ标准装置ViewModel
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2DataProgram_JJG52_2013_PTBDataProgramViewModel")]
    public class JJG52_2013_PTBDataProgramViewModel : PressureDataProgramViewModel
    {
        #region 属性

        /// <summary>
        /// Unit choices for the range, loaded once in the constructor; each property here passes
        /// its own name as a string literal to SetPropertyValue, so a rename must change that
        /// literal too.
        /// </summary>
        private string[] _UUTRangeUnit;
        /// <summary>
        /// 被校量程单位集合属性
        /// </summary>
        public string[] UUTRangeUnit
        {
            get { return _UUTRangeUnit; }
            set { SetPropertyValue(ref _UUTRangeUnit, value, "UUTRangeUnit"); }
        }

        /// <summary>
        /// Service condition choices; record values are matched against this list by ID so a bound
        /// selection refers to an element of this list and not to a separate instance.
        /// </summary>
        private List<ServiceConditionType> _ServiceConditionList;
        /// <summary>
        /// 被校仪器使用条件集合属性
        /// </summary>
        public List<ServiceConditionType> ServiceConditionList
        {
            get { return _ServiceConditionList; }
            set { SetPropertyValue(ref _ServiceConditionList, value, "ServiceConditionList"); }
        }

        /// <summary>
        /// Accuracy grades in the order given by the global dial gauge setting.
        /// InitializeAccuracyList replaces the whole collection, CreateByCalibrationRecord may
        /// append a saved grade that the setting lacks, and Degrade walks the list by index, so
        /// order matters.
        /// </summary>
        private ObservableCollection<PressureAccuracy> _AccuracyList;
        /// <summary>
        /// 被校压力表精度等级集合属性
        /// </summary>
        public ObservableCollection<PressureAccuracy> AccuracyList
        {
            get { return _AccuracyList; }
            set { SetPropertyValue(ref _AccuracyList, value, "AccuracyList"); }
        }

        /// <summary>
        /// Work medium choices; element 0 is the default whenever a record has no medium. Lines
        /// that take element 0 without checking the count need this list to hold at least one
        /// entry.
        /// </summary>
        private ObservableCollection<string> _WorkMediumList;
        /// <summary>
        /// 工作介质集合属性
        /// </summary>
        public ObservableCollection<string> WorkMediumList
        {
            get { return _WorkMediumList; }
            set { SetPropertyValue(ref _WorkMediumList, value, "WorkMediumList"); }
        }

        /// <summary>
        /// Sensor type choices; FormLoad maps the gauge's sensor type onto this list by TypeID, or
        /// picks the first entry when the gauge has none.
        /// </summary>
        private List<PressureSensorType> _PressureSensorTypeList = null;
        /// <summary>
        /// 传感器类型集
        /// </summary>
        public List<PressureSensorType> PressureSensorTypeList
        {
            get { return _PressureSensorTypeList; }
            set { SetPropertyValue(ref _PressureSensorTypeList, value, "PressureSensorTypeList"); }
        }

        /// <summary>
        /// Electric-contact instrument types; element 0 is the default for a new record of type
        /// 100105, and saved records are mapped onto this list by ID.
        /// </summary>
        private List<ElectricContactPressureGaugeType> _ElectricPressureGaugeTypeList;
        /// <summary>
        /// 耐震压力表类型列表属性
        /// </summary>
        public List<ElectricContactPressureGaugeType> ElectricPressureGaugeTypeList
        {
            get { return _ElectricPressureGaugeTypeList; }
            set { SetPropertyValue(ref _ElectricPressureGaugeTypeList, value, "ElectricPressureGaugeTypeList"); }
        }

        /// <summary>
        /// Calibration items that InitialTestItem filters by the gauge's service condition; the
        /// same collection is handed to the item editing dialog.
        /// </summary>
        private ObservableCollection<CalibrationItem> _CalibrationItemList = new ObservableCollection<CalibrationItem>();
        /// <summary>
        /// 校验项目列表属性（测试项目）
        /// </summary>
        public ObservableCollection<CalibrationItem> CalibrationItemList
        {
            get { return _CalibrationItemList; }
            set { SetPropertyValue(ref _CalibrationItemList, value, "CalibrationItemList"); }
        }

        /// <summary>
        /// Set after a successful calculation to match IsShowNoPassExpander, and on load when the
        /// record already has a no-pass text.
        /// </summary>
        private bool _IsShowNoPassContent;
        /// <summary>
        /// 不合格原因可否编辑属性
        /// </summary>
        public bool IsShowNoPassContent
        {
            get { return _IsShowNoPassContent; }
            set { SetPropertyValue(ref _IsShowNoPassContent, value, "IsShowNoPassContent"); }
        }

        /// <summary>
        /// True after a successful calculation when there is no-pass text or the user edited it;
        /// InitilizeProfile and NewCalibration reset it to false.
        /// </summary>
        private bool _IsShowNoPassExpander;
        /// <summary>
        /// 不合格原因区域显示与否属性
        /// </summary>
        public bool IsShowNoPassExpander
        {
            get { return _IsShowNoPassExpander; }
            set { SetPropertyValue(ref _IsShowNoPassExpander, value, "IsShowNoPassExpander"); }
        }

        /// <summary>
        /// Adjustment type choices for electric-contact gauges; element 0 is the default for a new
        /// record and saved values are mapped by ID.
        /// </summary>
        private List<ElectricContactPressureGaugeAdjustType> _ElectricPressureGaugeAdjustTypeList;
        /// <summary>
        /// 耐震压力表调整方式类型列表属性
        /// </summary>
        public List<ElectricContactPressureGaugeAdjustType> ElectricPressureGaugeAdjustTypeList
        {
            get { return _ElectricPressureGaugeAdjustTypeList; }
            set { SetPropertyValue(ref _ElectricPressureGaugeAdjustTypeList, value, "ElectricPressureGaugeAdjustTypeList"); }
        }

        /// <summary>
        /// True only for UUT type 100105; it also turns on the electric-contact branches in
        /// NewCalibrationProfile and SetDefaultValue.
        /// </summary>
        private bool _IsShowElectricType;
        /// <summary>
        /// 耐震压力表属性显示与否属性
        /// </summary>
        public bool IsShowElectricType
        {
            get { return _IsShowElectricType; }
            set
            {
                // The multiplier flag is recomputed before the new value is stored: it is on only
                // when the global setting allows it and the gauge is not electric-contact. For
                // example, global setting true with value true gives false.
                EnableScaleMultiplier = GlobalParam.Instance.DialPressureGauge.EnableScaleMultiplier && !value;

                SetPropertyValue(ref _IsShowElectricType, value, "IsShowElectricType");
            }
        }

        #region IsEnableScale
        /// <summary>
        /// Starts false; the constructor copies the global setting and the IsShowElectricType
        /// setter can turn it off. RangeHighChange reads it to choose which range and resolution to
        /// use.
        /// </summary>
        private bool _EnableScaleMultiplier = false;
        public bool EnableScaleMultiplier
        {
            get { return _EnableScaleMultiplier; }
            set
            {
                SetPropertyValue(ref _EnableScaleMultiplier, value, "EnableScaleMultiplier");
            }
        }
        #endregion

        #endregion

        #region Command

        /// <summary>
        /// 页面Load命令属性
        /// </summary>
        public IDelegateCommand ActivateCommand { get; private set; }
        /// <summary>
        /// 限止钉改变命令属性
        /// </summary>
        public IDelegateCommand IsStopPinChangedCommand { get; private set; }
        /// <summary>
        /// 分辨力改变命令属性
        /// </summary>
        public IDelegateCommand ResolutionTextChangedCommand { get; private set; }
        /// <summary>
        /// 分辨力改变命令属性
        /// </summary>
        public IDelegateCommand ScaleResolutionTextChangedCommand { get; private set; }
        /// <summary>
        /// 使用条件改变命令属性
        /// </summary>
        public IDelegateCommand ServiceConditionSelectionChangedCommand { get; private set; }
        /// <summary>
        /// 量程上限值改变命令属性
        /// </summary>
        public IDelegateCommand RangeTextChangedCommand { get; private set; }
        /// <summary>
        /// 量程上限值改变命令属性
        /// </summary>
        public IDelegateCommand ScaleRangeTextChangedCommand { get; private set; }
        /// <summary>
        /// 量程单位发生改变时命令属性
        /// </summary>
        public IDelegateCommand RangeUnitSelectionChangedCommand { get; private set; }
        /// <summary>
        /// 精度等级改变命令属性
        /// </summary>
        public IDelegateCommand AccuracySelectionChangedCommand { get; private set; }
        /// <summary>
        /// 调整方式类型改变命令属性
        /// </summary>
        public IDelegateCommand AdjustTypeChangedCommand { get; private set; }
        /// <summary>
        /// 高度差校正命令属性
        /// </summary>
        public IDelegateCommand AltitudeDifferenceCorrectionCommand { get; private set; }
        /// <summary>
        /// 校准项目：零示值误差数据改变命令属性
        /// </summary>
        public IDelegateCommand TestItemOfIsPassZeroErrorChangedCommand { get; private set; }
        /// <summary>
        /// These two selection commands have public setters, unlike the other commands, and are
        /// built as generic commands that receive the grid's SelectionChangedEventArgs.
        /// </summary>
        public IDelegateCommand OnAsFoundDataGridSelectionChangedCommand { get; set; }
        public IDelegateCommand OnAsLeftDataGridSelectionChangedCommand { get; set; }
        /// <summary>
        /// 编辑校验项目命令属性
        /// </summary>
        public IDelegateCommand EditCalibrationItemsProfileCommand { get; private set; }
        #endregion


        /// <summary>
        /// Wires every command to its handler and loads the lookup lists. CalRecord is not touched
        /// here; it is filled later by InitializeCalibrationRecord or CreateByCalibrationRecord.
        /// </summary>
        public JJG52_2013_PTBDataProgramViewModel()
        {
            // The selected set point rows start empty, so no reading image is shown until a grid
            // row is selected.
            selectedAsFoundSpData = null;
            selectedAsLeftSpData = null;

            // View key under which the matching view for this view model is registered.
            _View = "Cal2UI_PressureDataProgram_JJG52_2013_PTBDataProgramView";
            ActivateCommand = new DelegateCommand(new Action(this.FormLoad));
            IsStopPinChangedCommand = new DelegateCommand(new Action(IsStopPinChanged));
            ResolutionTextChangedCommand = new DelegateCommand(new Action(ResolutionTextChanged));
            ScaleResolutionTextChangedCommand = new DelegateCommand(new Action(ScaleResolutionTextChanged));
            ServiceConditionSelectionChangedCommand = new DelegateCommand(new Action(ServiceConditionSelectionChanged));
            RangeTextChangedCommand = new DelegateCommand(new Action(RangeTextChanged));
            ScaleRangeTextChangedCommand = new DelegateCommand(new Action(ScaleRangeTextChanged));
            RangeUnitSelectionChangedCommand = new DelegateCommand(new Action(RangeUnitSelectionChanged));
            AccuracySelectionChangedCommand = new DelegateCommand(new Action(AccuracySelectionChanged));
            AdjustTypeChangedCommand = new DelegateCommand(new Action(AdjustTypeChanged));
            // Built with Action<object>; the command parameter reaches
            // NewAltitudeDifferenceCorrection but the method does not read it.
            AltitudeDifferenceCorrectionCommand = new DelegateCommand(new Action<object>(NewAltitudeDifferenceCorrection));
            TestItemOfIsPassZeroErrorChangedCommand = new DelegateCommand(new Action(TestItemOfIsPassZeroErrorChanged));
            OnAsFoundDataGridSelectionChangedCommand = new DelegateCommand<SelectionChangedEventArgs>(OnAsFoundDataGridSelectionChanged);
            OnAsLeftDataGridSelectionChangedCommand = new DelegateCommand<SelectionChangedEventArgs>(OnAsLeftDataGridSelectionChanged);

            // The second argument is the can-execute check, so editing calibration items is
            // offered only while IsEnableEdit is true.
            EditCalibrationItemsProfileCommand = new DelegateCommand(EditCalibrationItemsProfile, () => IsEnableEdit);


            // The lookup lists have to exist before either record-setup method runs, because both
            // choose defaults from them or match values against them.
            UUTRangeUnit = PressureUnit.GetPressureUnitValues();
            ServiceConditionList = ServiceConditionType.GetServiceConditionType();
            WorkMediumList = WorkMediumHelper.GetDialPressurePressureGaugeData();
            ElectricPressureGaugeTypeList = ElectricContactPressureGaugeType.GetElectricContactPressureGaugeTypeItems();
            ElectricPressureGaugeAdjustTypeList = ElectricContactPressureGaugeAdjustType.GetElectricContactPressureGaugeAdjustTypeItems();
            PressureSensorTypeList = PressureSensorType.GetAllSensorTypes();
            // Starting value only; the IsShowElectricType setter recomputes it once the record's
            // UUT type is known.
            EnableScaleMultiplier = GlobalParam.Instance.DialPressureGauge.EnableScaleMultiplier;
            //准确度等级
            InitializeAccuracyList();
        }
        /// <summary>
        /// True only while EditCalibrationItemsProfile runs its refresh, so InitialTestItem
        /// rebuilds items for saved data too, and not only for new data.
        /// </summary>
        private bool IsManualInitialTestItem = false;
        #region 重写辅助方法

        /// <summary>
        /// 初始化标准装置数据
        /// </summary>
        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            // The base class sets up CalRecord first; everything below reads and overwrites its
            // members.
            base.InitializeCalibrationRecord(record);

            // Placeholder instances so bindings have a target; they are replaced below whether or
            // not earlier data is found.
            CalRecord.UUTInfo = new DialPressureGaugeInfo();   //布局存储UUT信息的实例，以便实现绑定
            CalRecord.TestConfiguration.Profile = new PressureCalibrationProfile();  //布局存储原始数据的实例，以便实现绑定


            //获得该UUT最近一次校验信息
            if (GetLastTimeCalibrationData(CalRecord.UUTConfiguration.UUTTypeID, CalRecord.UUTConfiguration.ID) == false)
            {
                //创建校验人员使用设备列表实例
                CalRecord.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>();

                // When no earlier calibration of this UUT is found, a fresh gauge info is created
                // and given defaults. Type 100105 takes the electric-contact branch, every other
                // type takes the dial gauge branch.
                if (CalRecord.UUTConfiguration.CurrentUUTType.UUTTypeID != 100105)
                {
                    //每次new一个被校压力表实例，以防止配置界面用户编辑UUT基本信息，而使实例为新建记录
                    CalRecord.UUTInfo = new DialPressureGaugeInfo();
                    //为被校压力表实例赋初值
                    CalRecord.UUTInfo.UUTType = CalRecord.UUTConfiguration.CurrentUUTType;
                    DialPressureGaugeInfo pInfo = CalRecord.UUTInfo as DialPressureGaugeInfo;
                    if (ServiceConditionList != null && ServiceConditionList.Count > 0)
                        pInfo.ServiceCondition = ServiceConditionList.Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault();
                    if (AccuracyList != null && AccuracyList.Count > 0)
                        pInfo.Accuracy = AccuracyList[0];
                    if (WorkMediumList != null && WorkMediumList.Count > 0)
                        pInfo.WorkMeidum = WorkMediumList[0];
                    // A fresh gauge defaults to a 0 to 100 kPa range, and the range unit copies
                    // the lower bound's unit.
                    pInfo.Range.Down.P = 0;
                    pInfo.Range.Down.Unit = PressureUnit.kPa;
                    pInfo.Range.Up.P = 100;
                    pInfo.Range.Up.Unit = PressureUnit.kPa;
                    pInfo.Range.Unit = pInfo.Range.Down.Unit;

                    pInfo.EstimatedAccuracy = GlobalParam.Instance.DialPressureGauge.DefaultEstimatedAccuracy;
                }
                else
                {
                    CalRecord.UUTInfo = new ElectricContactPressureGaugeInfo();
                    //为被校压力表实例赋初值
                    CalRecord.UUTInfo.UUTType = CalRecord.UUTConfiguration.CurrentUUTType;
                    ElectricContactPressureGaugeInfo pInfo = CalRecord.UUTInfo as ElectricContactPressureGaugeInfo;
                    if (ServiceConditionList != null && ServiceConditionList.Count > 0)
                        pInfo.ServiceCondition = ServiceConditionList.Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault();
                    if (AccuracyList != null && AccuracyList.Count > 0)
                        pInfo.Accuracy = AccuracyList[0];
                    if (ElectricPressureGaugeTypeList != null && ElectricPressureGaugeTypeList.Count > 0)
                    {
                        pInfo.InstrumentType = ElectricPressureGaugeTypeList[0];
                    }
                    if (ElectricPressureGaugeAdjustTypeList != null && ElectricPressureGaugeAdjustTypeList.Count > 0)
                    {
                        pInfo.ElectricContactAdjustType = ElectricPressureGaugeAdjustTypeList[0];
                    }

                    if (WorkMediumList != null && WorkMediumList.Count > 0)
                        pInfo.WorkMeidum = WorkMediumList[0];
                    pInfo.Range.Down.P = 0;
                    pInfo.Range.Down.Unit = PressureUnit.kPa;
                    pInfo.Range.Up.P = 100;
                    pInfo.Range.Up.Unit = PressureUnit.kPa;
                    pInfo.Range.Unit = pInfo.Range.Down.Unit;

                    pInfo.GetResolution();

                    pInfo.EstimatedAccuracy = GlobalParam.Instance.DialPressureGauge.DefaultEstimatedAccuracy;
                }
                // A new, empty standards list, so the record starts without measurement standards.
                CalRecord.CalibrationInfo.MeasurementStandarList = new ObservableCollection<MeasurementStandardInfo>();
            }
            else
            {
                // When earlier data was loaded but the multiplier option is off globally, the
                // no-multiplier range and resolution values are cleared and the multiplier reset
                // to 1, so the saved values take no part.
                if (false == GlobalParam.Instance.DialPressureGauge.EnableScaleMultiplier
                    && CalRecord.UUTInfo as DialPressureGaugeInfo is DialPressureGaugeInfo pInfo)
                {
                    pInfo.RangeDownNoMultiplier = null;
                    pInfo.RangeUpNoMultiplier = null;
                    pInfo.ResolutionNoMultiplier = null;
                    pInfo.ScaleMultiplier = 1;
                }
            }

            // OriginalAccuracy is cleared so a new record has no degrade to undo;
            // CancelDegradeNotSave restores the accuracy from this field.
            DialPressureGaugeInfo temppInfo = CalRecord.UUTInfo as DialPressureGaugeInfo;
            temppInfo.OriginalAccuracy = null;

            // Each industry norm of the UUT configuration is wrapped as a
            // SerializableIndustryNorm, and the first one supplies the record's norm code and
            // name.
            CalRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
            for (int i = 0; i < CalRecord.UUTConfiguration.IndustryNorms.Count; i++)
            {
                SerializableIndustryNorm temp = new SerializableIndustryNorm(CalRecord.UUTConfiguration.IndustryNorms.ToList()[i]);
                CalRecord.CalibrationInfo.IndustryNormList.Add(temp);
            }

            if (CalRecord.CalibrationInfo.IndustryNormList != null && CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                CalRecord.CalibrationInfo.IndustryNormCode = CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                CalRecord.CalibrationInfo.IndustryNormName = CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }

            DialPressureGaugeInfo pInfo1 = CalRecord.UUTInfo as DialPressureGaugeInfo;
            InitializeAccuracyList();
            if (string.IsNullOrEmpty(pInfo1.WorkMeidum)) pInfo1.WorkMeidum = WorkMediumList[0];
            if (pInfo1.Accuracy != null)
            {
                pInfo1.Accuracy = (AccuracyList != null && AccuracyList.Count > 0) ? AccuracyList.Where(t => t.FSPercent == pInfo1.Accuracy.FSPercent).FirstOrDefault() : AccuracyList[0];
            }
            if (pInfo1.Accuracy == null)
            {
                pInfo1.Accuracy = (AccuracyList != null && AccuracyList.Count > 0) ? AccuracyList[0] : pInfo1.Accuracy;
            }
            // Resolution is computed after the accuracy is settled, since it depends on range and
            // grade.
            pInfo1.GetResolution();
            // The global default condition object is assigned directly; FormLoad later swaps it
            // for the list element with the same ID.
            pInfo1.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
           
            // A new record gets a new record number, an empty certificate number and today's
            // calibration date, even when the UUT data came from an earlier calibration.
            SetRecordNo(CalRecord.CalibrationInfo, CalRecord.UUTInfo);
            CalRecord.CalibrationInfo.CertificateNo = "";
            // This must run before the due date line, which reads CalIntervalValue.Value and so
            // needs the interval to hold a value.
            InitializeCalibrationInterval();
            CalRecord.CalibrationInfo.CalibrationDate = DateTime.Now;
            CalRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
            CalRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(CalRecord.CalibrationInfo.CalibrationDate, CalRecord.CalibrationInfo.CalIntervalValue.Value, CalRecord.CalibrationInfo.CalIntervalDateTypeObject);
            // The verification, audit and upload fields are cleared so the new record does not
            // inherit them from the earlier one.
            CalRecord.CalibrationInfo.VerificationDate = null;
            CalRecord.CalibrationInfo.ReceivedDate = CalRecord.UUTInfo.ReceivedDate;
            GlobalDAO.GetEnvironmentInfo(CalRecord.CalibrationInfo);

            CalRecord.CalibrationInfo.WordsOfCertificate = GlobalParam.Instance.DialPressureGauge.WordsOfCertificate;
            CalRecord.CalibrationInfo.Verifier = GlobalParam.Instance.LoginUser.FullName;
            CalRecord.CalibrationInfo.Auditor = null;
            CalRecord.CalibrationInfo.AuditStatus = null;
            CalRecord.CalibrationInfo.UploadStatus = null;
            CalRecord.CalibrationInfo.UploadDate = null;

            // The laboratory is the default one for the logged-in verifier, who is also written as
            // the verifier above.
            CalRecord.CalibrationInfo.LabInfo = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);
            // The record gets its own collection of the configured items; InitialTestItem filters
            // this collection by service condition.
            CalRecord.CalibrationInfo.CalibrationItemConfig = new ObservableCollection<CalibrationItem>(CalRecord.UUTConfiguration.CalibrationItemList);

            // JJGCalibrationMode picks between the Calibration and Verification business types.
            CalRecord.CalibrationInfo.BusinessType = CalRecord.JJGCalibrationMode ? BusinessType.Calibration : BusinessType.Verification;

            CalRecord.CalibrationInfo.CalFee = CalRecord.UUTInfo.CalFee;

            // Set here so the multiplier flag and the electric-contact branches follow the
            // record's UUT type.
            IsShowElectricType = CalRecord.UUTInfo.UUTType.UUTTypeID == 100105;

            //为原始数据布局实例，以便实现绑定
            CalRecord.AsFoundData = new JJG52_2013_TestIemData(this.CalRecord.UUTInfo, this.CalRecord.TestConfiguration.Profile, GlobalParam.Instance.DialPressureGauge.Accuracy);
            CalRecord.AsFoundData.DataType = TestDataType.AsFound;
            // The instance built just above supplies only its DataType here: InitializeData with
            // initialAllInfo true builds a new data object, copies that DataType onto it, and sets
            // up its profile and test items.
            CalRecord.AsFoundData = InitializeData(CalRecord.AsFoundData, true);

            // The management commands take the current CalRecord and View, so they are created
            // only after the record is fully set up.
            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, CalRecord, View, null);
            ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, CalRecord, View);
            ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageTestDataCommand = new ManageTestDataCommandTM(this);
            ManageMeasurementStandarInfoCommand = new ManageMeasurementStandardInfoCommandTM(_uiVisualizer, CalRecord, View, CalRecord.UUTConfiguration.UUTTypeID);

            // The window title text depends on whether the UUT is type 100105.
            if (CalRecord.UUTConfiguration.CurrentUUTType.UUTTypeID != 100105)
                Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NEWDIALGAUGECALRECORD");
            else
                Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NEWELECTRICCONTACTDIALGAUGECALRECORD");
        }



        /// <summary>
        /// 根据校验记录号选中记录加载标准装置数据
        /// </summary>
        public override void CreateByCalibrationRecord(CalibrationRecord record)
        {
            // Loads a saved record: marks it as not new, fills missing structure, and maps stored
            // values onto the instances in this view model's lists so the bound selectors show
            // them.
            IsNew = false;
            CalRecord = record;

            //针对1.6（不存在测试配置信息）而言
            if (CalRecord.TestConfiguration == null)
            {
                // A record saved without a test configuration gets one that points back to the
                // record itself, to its UUT configuration and type, and to an empty base profile.
                CalRecord.TestConfiguration = new TestProgramConfiguration();
                CalRecord.TestConfiguration.CalibrationRecords = new ObservableCollection<CalibrationRecord>() { CalRecord };
                CalRecord.TestConfiguration.Configuration = CalRecord.UUTConfiguration;
                CalRecord.TestConfiguration.UUTType = CalRecord.UUTConfiguration.CurrentUUTType;
                CalRecord.TestConfiguration.Profile = new CalibrationProfileBase();
            }


            // An Unknow business type is read as Verification.
            if (CalRecord.CalibrationInfo.BusinessType == BusinessType.Unknow)
                CalRecord.CalibrationInfo.BusinessType = BusinessType.Verification;

            if (CalRecord.CalibrationInfo.IndustryNormList != null && CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                CalRecord.CalibrationInfo.IndustryNormCode = CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                CalRecord.CalibrationInfo.IndustryNormName = CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }

            DialPressureGaugeInfo pInfo = CalRecord.UUTInfo as DialPressureGaugeInfo;
            // A saved grade that the global setting lacks is appended to the end of AccuracyList
            // so it can still be selected. For example, a saved 1.0 with global grades {1.6, 2.5}
            // gives {1.6, 2.5, 1.0}; Degrade would then treat 1.0 as the lowest grade.
            if (!GlobalParam.Instance.DialPressureGauge.Accuracy.AccuracyList.Contains(pInfo.Accuracy.FSPercent))
            {
                PressureAccuracy accu = new PressureAccuracy();
                accu.FSPercent = pInfo.Accuracy.FSPercent;
                accu.Type = AccuracyType.VerificationLevel;
                AccuracyList.Add(accu);
            }
            // Range units are rebuilt from their stored unit strings, and the range unit copies
            // the lower bound's.
            pInfo.Range.Down.Unit = Unit.GetUnit(pInfo.Range.Down.SUnit);
            pInfo.Range.Up.Unit = Unit.GetUnit(pInfo.Range.Up.SUnit);
            pInfo.Range.Unit = pInfo.Range.Down.Unit;
            // The loops below swap the stored accuracy and service condition for the equal list
            // elements (by FSPercent and by ID) and stop at the first match; without a match the
            // stored instance stays.
            for (int i = 0; i < AccuracyList.Count; i++)
            {
                if (pInfo.Accuracy.FSPercent == AccuracyList[i].FSPercent)
                {
                    pInfo.Accuracy = AccuracyList[i];
                    break;
                }
            }
            for (int i = 0; i < ServiceConditionList.Count; i++)
            {
                if (pInfo.ServiceCondition.ID == ServiceConditionList[i].ID)
                {
                    pInfo.ServiceCondition = ServiceConditionList[i];
                    break;
                }
            }
            // A record whose condition is still Unknown gets the global default from the list,
            // which is null if that default is missing.
            if (pInfo.ServiceCondition == ServiceConditionType.Unknown && ServiceConditionList != null)
                pInfo.ServiceCondition = ServiceConditionList.Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault();

            if (string.IsNullOrEmpty(pInfo.WorkMeidum)) pInfo.WorkMeidum = WorkMediumList[0];

            // A saved OriginalAccuracy means the record was degraded, so the cancel-degrade option
            // is shown.
            if (pInfo.OriginalAccuracy != null)
            {
                IsShowCancelDegrade = true;
            }

            if (CalRecord.UUTConfiguration.CurrentUUTType.UUTTypeID != 100105)
            {
                Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_EDITDIALGAUGECALRECORD");
                IsShowElectricType = false;
            }
            else
            {
                // The electric-contact instrument and adjustment types are mapped onto the list
                // elements by ID, as was done for accuracy above.
                ElectricContactPressureGaugeInfo eInfo = CalRecord.UUTInfo as ElectricContactPressureGaugeInfo;

                Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_EDITELECTRICCONTACTDIALGAUGECALRECORD");
                for (int i = 0; i < ElectricPressureGaugeTypeList.Count; i++)
                {
                    if (eInfo.InstrumentType.ID == ElectricPressureGaugeTypeList[i].ID)
                    {
                        eInfo.InstrumentType = ElectricPressureGaugeTypeList[i];
                        break;
                    }
                }

                for (int i = 0; i < ElectricPressureGaugeAdjustTypeList.Count; i++)
                {
                    if (eInfo.ElectricContactAdjustType.ID == ElectricPressureGaugeAdjustTypeList[i].ID)
                    {
                        eInfo.ElectricContactAdjustType = ElectricPressureGaugeAdjustTypeList[i];
                        break;
                    }
                }
                IsShowElectricType = true;
            }

            //为原始数据布局实例，以便实现绑定
            if (CalRecord.AsFoundData != null)
            {
                // Each data set is pointed at the current gauge info before it is transformed; the
                // transformed object replaces the stored one and the record is flagged as
                // calculated.
                CalRecord.AsFoundData.UUTInfo = CalRecord.UUTInfo;
                CalRecord.AsFoundData = TransformTestDataProvider.Instance.JJG52_2013_TransformTestData(CalRecord.AsFoundData, CalRecord.UUTConfiguration, out string errorMessage);
                CalRecord.CalibrationInfo.IsCalculation = true;
            }
            if (CalRecord.AsLeftData != null)
            {
                CalRecord.AsLeftData.UUTInfo = CalRecord.UUTInfo;
                CalRecord.AsLeftData = TransformTestDataProvider.Instance.JJG52_2013_TransformTestData(CalRecord.AsLeftData, CalRecord.UUTConfiguration, out string errorMessage2);
                CalRecord.CalibrationInfo.IsCalculation = true;
            }

            // Existing no-pass text makes that text editable right away.
            if (!string.IsNullOrEmpty(CalRecord.CalibrationInfo.NoPassContent))
                IsShowNoPassContent = true;

            // The management commands are rebuilt against the loaded record, as in
            // InitializeCalibrationRecord.
            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, CalRecord, View, null);
            ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, CalRecord, View);
            ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageTestDataCommand = new ManageTestDataCommandTM(this);
            ManageMeasurementStandarInfoCommand = new ManageMeasurementStandardInfoCommandTM(_uiVisualizer, CalRecord, View, CalRecord.UUTConfiguration.UUTTypeID);


            //通过判断原始数据是否有复现性图片ID来判断是否显示复现性生成
            JJG52_2013_TestIemData fData = CalRecord.AsFoundData as JJG52_2013_TestIemData;
            // Export of reading images is offered when any pressure row of that data set has an
            // image, as judged by HasImage; the feedback flag is set when either data set has one.
            if (fData != null)
            {
                IsShowAsFoundExportReadingImage = (fData != null) ? fData.PressureData.Any(t => HasImage(t)) : false;
            }
            JJG52_2013_TestIemData lData = CalRecord.AsLeftData as JJG52_2013_TestIemData;
            if (lData != null)
            {
                IsShowAsLeftExportReadingImage = (lData != null) ? lData.PressureData.Any(t => HasImage(t)) : false;
            }
            IsShowRecordDataFeedback = IsShowAsFoundExportReadingImage || IsShowAsLeftExportReadingImage;
        }

        /// <summary>
        /// 当页面加载单独进行的

        /// </summary>
        public override void FormLoad()
        {
            // Runs when the page loads. It matches the service condition, accuracy and sensor type
            // to list elements again so the combo boxes can show them. Each lookup yields null
            // when nothing matches.
            DialPressureGaugeInfo pInfo = CalRecord.UUTInfo as DialPressureGaugeInfo;
            if (pInfo != null)
            {
                pInfo.ServiceCondition = ServiceConditionList.Where(t => t.ID == pInfo.ServiceCondition.ID).FirstOrDefault();
                pInfo.Accuracy = AccuracyList.Where(t => t.FSPercent == pInfo.Accuracy.FSPercent).FirstOrDefault();
                // A gauge without a sensor type gets the first sensor type in the list.
                PressureSensorType enumsensorType = pInfo.SensorType;
                if (enumsensorType != null)
                    pInfo.SensorType = PressureSensorTypeList.Where(t => t.TypeID == pInfo.SensorType.TypeID).FirstOrDefault();
                else
                    pInfo.SensorType = PressureSensorTypeList.FirstOrDefault();
            }
            //为原始数据布局实例
            if (CalRecord.AsFoundData != null)
            {
                // Both data sets take the global accuracy grade settings, and the flags record
                // which data sets exist.
                CalRecord.AsFoundData.AccuracyGrades = GlobalParam.Instance.DialPressureGauge.Accuracy;
                IsAsFoundDataHasValue = true;
            }
            else IsAsFoundDataHasValue = false;

            if (CalRecord.AsLeftData != null)
            {
                CalRecord.AsLeftData.AccuracyGrades = GlobalParam.Instance.DialPressureGauge.Accuracy;
                IsAsLeftDataHasValue = true;
            }
            else IsAsLeftDataHasValue = false;

            // The base load runs before the test items are set up for each data set;
            // InitialTestItem returns at once for a data set that is null.
            base.FormLoad();

            InitialTestItem(CalRecord.AsFoundData);
            InitialTestItem(CalRecord.AsLeftData);
        }

        /// <summary>
        /// 计算数据按钮
        /// </summary>
        protected override void Calculate()
        {
            // The calculation methods are copied from the global settings onto both data sets
            // before the base calculation, so a change of setting applies the next time the user
            // calculates.
            RefreshCalculationMethod();

            base.Calculate();
        }

        /// <summary>
        /// 计算数据按钮
        /// </summary>
        /// <param name="isShowMessage">是否提示</param>
        public override bool Calculate(bool isShowMessage)
        {
            // The no-pass area and the degrade option are updated only when the base calculation
            // returns true; otherwise they keep their earlier values.
            bool result = base.Calculate(isShowMessage);

            if (result)
            {
                IsShowNoPassExpander = !string.IsNullOrEmpty(CalRecord.CalibrationInfo.NoPassContent) || CalRecord.CalibrationInfo.IsUserEditNoPassContent;
                IsShowNoPassContent = IsShowNoPassExpander;

                // As-left data is judged when it exists, otherwise as-found data. IsShowDegrade
                // becomes true when that data fails, which is how Degrade tells a pass from a
                // fail.
                JJG52_2013_TestIemData temp = null;
                if (CalRecord.AsLeftData != null)
                {
                    temp = CalRecord.AsLeftData as JJG52_2013_TestIemData;
                }
                else
                {
                    temp = CalRecord.AsFoundData as JJG52_2013_TestIemData;
                }

                this.IsShowDegrade = !temp.GetIsDataCalcPass();
            }

            return result;
        }

        /// <summary>
        /// 保存操作完成后执行的方法
        /// </summary>
        protected override void OnSaving()
        {
            // After the base save step, each data set has its numeric display settings applied;
            // the comments below tie the kept decimal places to the instrument resolution.
            base.OnSaving();

            // 对表示误差数值进行修正。保留小数位数按照“仪器数据分辨力”修正
            if (CalRecord.AsFoundData != null)
            {
                JJG52_2013_TestIemData data = CalRecord.AsFoundData as JJG52_2013_TestIemData;
                data.ApplyNumericalSymbolSettings();
            }

            // 对表示误差数值进行修正。保留小数位数按照“仪器数据分辨力”修正
            if (CalRecord.AsLeftData != null)
            {
                JJG52_2013_TestIemData data = CalRecord.AsLeftData as JJG52_2013_TestIemData;
                data.ApplyNumericalSymbolSettings();
            }
        }
        /// <summary>
        /// 刷新计算方法
        /// </summary>
        private void RefreshCalculationMethod()
        {
            // Data sets of another type are left alone; both JJG data sets get the same two method
            // settings.
            if (CalRecord.AsLeftData != null)
            {
                JJG52_2013_TestIemData data = CalRecord.AsLeftData as JJG52_2013_TestIemData;
                if (data != null)
                {
                    data.CalculationMethod = GlobalParam.Instance.DialPressureGauge.CalculationMethod;
                    data.CalculationMethodAboutNotTappedValue = GlobalParam.Instance.DialPressureGauge.CalculationMethodAboutNotTappedValue;
                }
            }

            if (CalRecord.AsFoundData != null)
            {
                JJG52_2013_TestIemData data = CalRecord.AsFoundData as JJG52_2013_TestIemData;
                if (data != null)
                {
                    data.CalculationMethod = GlobalParam.Instance.DialPressureGauge.CalculationMethod;
                    data.CalculationMethodAboutNotTappedValue = GlobalParam.Instance.DialPressureGauge.CalculationMethodAboutNotTappedValue;
                }
            }
        }
        /// <summary>
        /// 检测降档
        /// </summary>
        public override void Degrade()
        {
            // Steps the accuracy grade down until the data passes. Each loop pass recalculates;
            // when the current grade sits at index i it moves to i+1, or to i+2 when i+1 is the
            // 1.5 grade and a later one exists. For grades {1.0, 1.5, 1.6, 2.5} starting at 1.0,
            // failing data goes to 1.6 and then 2.5. The last grade is never stepped past.
            DialPressureGaugeInfo pInfo = CalRecord.UUTInfo as DialPressureGaugeInfo;

            // The grade before degrading is kept so CancelDegradeNotSave can restore it.
            pInfo.OriginalAccuracy = pInfo.Accuracy;
            // Null when no grade has FSPercent 1.5, in which case no grade is skipped.
            PressureAccuracy level6 = AccuracyList.FirstOrDefault(a => a.FSPercent == 1.5);
            for (int i = 0; i < AccuracyList.Count - 1; i++)
            {
                if (pInfo.Accuracy == AccuracyList[i])
                {
                    pInfo.Accuracy = AccuracyList[i + 1];
                    if (pInfo.Accuracy == level6 && i < AccuracyList.Count - 2)
                    {
                        pInfo.Accuracy = AccuracyList[i + 2];
                    }
                }

                // Calculate(false) runs on every loop pass, including passes whose index does not
                // match the current grade.
                Calculate(false);
                if (!IsShowDegrade)
                {
                    // 1.当计算结果不合格时，且还有降档的空间时触发降档，主要是当计算出来的级别低于校验员配置的级别，此时会先设置该级别，但如果该级别还是不合格，则需要降档，
                    // 如：校验员选择1.5级，但检测数据合格级别为2.5级，而2.5级不合格则需要再次降档，降低至4级等
                    // 2.使用倍率选项时也会出现降档之后取消时会出现的重新计算的这种情况，此时此处的Calculate(false)会将数据状态设置为合格
                    IsShowCancelDegrade = true;
                    // The user is asked to accept the new grade. A No answer restores the earlier
                    // grade and recalculates; a Yes answer keeps it, hides the degrade option and
                    // runs the base cancel step.
                    var messageBoxResult = ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADESUCCESS"), pInfo.Accuracy));
                    if (messageBoxResult != MessageBoxResult.Yes)
                    {
                        IsShowCancelDegrade = false;
                        CancelDegradeNotSave();
                    }
                    else
                    {
                        // 已经合格，需要手动清空一些数据
                        IsShowDegrade = false;
                        base.CancelDegrade();
                    }
                    return;
                }
            }

            // Reached when no grade in the list passes; the user is told and the earlier grade is
            // restored.
            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADEFAILED"));
            CancelDegradeNotSave();
        }

        /// <summary>
        /// 取消降档验证
        /// </summary>
        public override void CancelDegrade()
        {
            // Restores the earlier grade and recalculates before the base cancel step.
            CancelDegradeNotSave();
            base.CancelDegrade();
        }

        /// <summary>
        /// Restores the grade saved by Degrade, clears the saved value and recalculates without a
        /// message. If nothing was saved, Accuracy becomes null.
        /// </summary>
        private void CancelDegradeNotSave()
        {
            DialPressureGaugeInfo pInfo = CalRecord.UUTInfo as DialPressureGaugeInfo;

            pInfo.Accuracy = pInfo.OriginalAccuracy;
            pInfo.OriginalAccuracy = null;

            IsShowCancelDegrade = false;
            Calculate(false);
        }

        /// <summary>
        /// 新建校验操作
        /// </summary>
        public override void NewCalibration()
        {
            // After the base step, the no-pass area and the degrade option are hidden and the mode
            // follows the global calibration-mode setting.
            base.NewCalibration();

            IsShowNoPassExpander = false;  //每次新建时，将没通过原因区域置为不可见状态

            CalRecord.JJGCalibrationMode = (GlobalParam.Instance.IsCalibrationMode);

            IsShowDegrade = false;   //每次新建时，将降档验证button置为不可见状态
        }

        /// <summary>
        /// 引用UUT类型配置档案
        /// </summary>
        public override void NewCalibrationProfile()
        {
            // Lets the user edit the profile for the UUT type. The current profile is cloned, so
            // changes reach the data only when the dialog returns OK. Without test data or gauge
            // info, nothing happens.
            if (CalRecord.TestData == null)
                return;

            CalibrationProfileBase oldProfile = null;
            oldProfile = CalRecord.TestData.Profile.Clone() as PressureCalibrationProfile;

            if (CalRecord.UUTInfo == null)
                return;

            Cal2.DomainModel.UUT uut = CalRecord.UUTInfo.ConvertToUUT();

            bool isTappedTest = true;

            // True only when the record already has a Pass or UnPass result and is flagged as
            // calculated; in that case the dialog gets false for the tapped-test flag.
            bool isNotTappedTest = (CalRecord.CalibrationInfo?.CalibrationResult == CalibrationRecordTestItemStatus.Pass || CalRecord.CalibrationInfo?.CalibrationResult == CalibrationRecordTestItemStatus.UnPass) ? CalRecord.CalibrationInfo.IsCalculation : false;

            if (isNotTappedTest) isTappedTest = false;

            Cal2.Wpf.Business.Helper.UUTCalProfileHelper profileHelper = new Cal2.Wpf.Business.Helper.UUTCalProfileHelper(uut, oldProfile, true, isTappedTest, this.MyViewWindow, "");

            if (!profileHelper.IsOK)
                return;


            // The edited profile from the dialog replaces the clone and is used for both data sets
            // below.
            oldProfile = profileHelper.Profile;
            // isChecked is true here, so the TappedChanges item, when configured, is set to
            // JoinCalibration, and both data sets mark the tapped-change test as in calibration.
            bool isChecked = true;


            CalibrationItem tappedChangesItem = CalRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "TappedChanges").FirstOrDefault();
            if (isChecked && tappedChangesItem != null)
                tappedChangesItem.SelectedStatus = CalibrationItemConfig.JoinCalibration;
            else if (tappedChangesItem != null)
                tappedChangesItem.SelectedStatus = CalibrationItemConfig.NeverCalibration;

            // For electric-contact gauges, the electric-contact reading-error item follows the
            // profile's EnableElectricContactPointTestItem; for other gauges isDiallectricOK stays
            // false.
            CalibrationItem electricItem = CalRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "ElectricContactReadingError").FirstOrDefault();
            bool isDiallectricOK = IsShowElectricType;
            if (IsShowElectricType)
            {
                if ((profileHelper.Profile as ElectricContactPressureGaugeCalibrationProfile).EnableElectricContactPointTestItem == true)
                {
                    isDiallectricOK = true;
                    if (electricItem != null)
                        electricItem.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                }
                else
                {
                    isDiallectricOK = false;
                    if (electricItem != null)
                        electricItem.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                }
            }

            // The record is flagged as not calculated, because the profile change makes earlier
            // results stale.
            CalRecord.CalibrationInfo.IsCalculation = false;

            if (CalRecord.AsLeftData != null)
            {
                // The same profile object is given to both data sets, and each one is
                // reinitialized from it.
                CalRecord.AsLeftData.Profile = oldProfile;
                JJG52_2013_TestIemData data = CalRecord.AsLeftData as JJG52_2013_TestIemData;
                data.TestItemOfTappedChanges = isChecked ? CalibrationRecordTestItemStatus.InCalibration : CalibrationRecordTestItemStatus.NotCalibration;
                if (IsShowElectricType)
                    (CalRecord.AsLeftData as JJG52_2013_TestIemData).TestItemOfElectricContactReadingError = isDiallectricOK ? CalibrationRecordTestItemStatus.InCalibration : CalibrationRecordTestItemStatus.NotCalibration;
                data.IsCheckTappedError = isChecked;
                data.IsCheckElectricContactReadingError = isDiallectricOK;

                InitilizeProfile(CalRecord.AsLeftData);
            }

            if (CalRecord.AsFoundData != null)
            {
                CalRecord.AsFoundData.Profile = oldProfile;
                JJG52_2013_TestIemData data = CalRecord.AsFoundData as JJG52_2013_TestIemData;
                data.TestItemOfTappedChanges = isChecked ? CalibrationRecordTestItemStatus.InCalibration : CalibrationRecordTestItemStatus.NotCalibration;
                if (IsShowElectricType)
                    (CalRecord.AsFoundData as JJG52_2013_TestIemData).TestItemOfElectricContactReadingError = isDiallectricOK ? CalibrationRecordTestItemStatus.InCalibration : CalibrationRecordTestItemStatus.NotCalibration;
                data.IsCheckTappedError = isChecked;
                data.IsCheckElectricContactReadingError = isDiallectricOK;

                InitilizeProfile(CalRecord.AsFoundData);
            }
        }

        /// <summary>
        /// Opens the item settings dialog on CalibrationItemList. On OK the items are applied again
        /// with IsManualInitialTestItem set, so saved data sets are refreshed too; the flag is
        /// cleared right after.
        /// </summary>
        public void EditCalibrationItemsProfile()
        {
            EditCalibrationItemListViewModel vm = new EditCalibrationItemListViewModel(CalibrationItemList, IsEnableEdit);
            var result = _uiVisualizer.ShowDialog("Cal2UI_CalibrationItemSettingsView", vm, MyViewWindow);
            if (result.HasValue && result.Value)
            {
                IsManualInitialTestItem = true;
                ServiceConditionSelectionChanged();
                IsManualInitialTestItem = false;
            }
        }

        /// <summary>
        /// 初始化精度等级列表
        /// </summary>

        private void InitializeAccuracyList()
        {
            // A new collection replaces the old one, so stored grades must be remapped by
            // FSPercent afterward, as the record-setup methods and FormLoad do. Every grade gets
            // the VerificationLevel type.
            AccuracyList = new ObservableCollection<PressureAccuracy>();
            double[] levels = GlobalParam.Instance.DialPressureGauge.Accuracy.AccuracyList.ToArray();
            for (int i = 0; i < levels.Length; i++)
            {
                PressureAccuracy paccuracy = new PressureAccuracy();
                paccuracy.FSPercent = levels[i];
                paccuracy.Type = AccuracyType.VerificationLevel;
                AccuracyList.Add(paccuracy);
            }
        }

        /// <summary>
        /// 初始化测试数据
        /// </summary>
        public override TestDataBase InitializeData(TestDataBase data, bool initialAllInfo)
        {
            // Rebuilds the profile from the gauge info and refreshes a data set. With
            // initialAllInfo true the data is replaced by a new object with the same DataType, and
            // its profile and test items are set up. With false the same object keeps its readings
            // and only its digits, grades and result are reset.
            DialPressureGaugeInfo pInfo = CalRecord.UUTInfo as DialPressureGaugeInfo;

            CalRecord.TestConfiguration.Profile = InitializeProfile(pInfo);

            if (data != null)
            {
                // DataType is read before the object may be replaced, so the new object keeps it.
                TestDataType dataType = data.DataType;

                if (initialAllInfo)
                {
                    data = new JJG52_2013_TestIemData(this.CalRecord.UUTInfo, this.CalRecord.TestConfiguration.Profile, GlobalParam.Instance.DialPressureGauge.Accuracy);
                }

                data.DataType = dataType;

                // UUT digits come from resolution times the default estimated accuracy, rounded to
                // 7 places; reference values get one more digit. If the UUT has 2 digits,
                // reference values get 3.
                data.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(Math.Round(pInfo.Resolution * GlobalParam.Instance.DialPressureGauge.DefaultEstimatedAccuracy, 7));
                data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;
                data.AccuracyGrades = GlobalParam.Instance.DialPressureGauge.Accuracy;
                // Each refreshed data set starts as InCalibration, whatever result it had before.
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
        /// Creates a data set of the given type from a newly built profile. Digits are set as in
        /// InitializeData, and the profile and test items are set up before it is returned.
        /// </summary>
        public override TestDataBase NewTestData(TestDataType dataType)
        {
            DialPressureGaugeInfo pInfo = CalRecord.UUTInfo as DialPressureGaugeInfo;

            CalRecord.TestConfiguration.Profile = InitializeProfile(pInfo);

            TestDataBase data = new JJG52_2013_TestIemData(this.CalRecord.UUTInfo, this.CalRecord.TestConfiguration.Profile, GlobalParam.Instance.DialPressureGauge.Accuracy);
            data.DataType = dataType;
            data.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(Math.Round(pInfo.Resolution * GlobalParam.Instance.DialPressureGauge.DefaultEstimatedAccuracy, 7));
            data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;
            data.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            data.Profile = CalRecord.TestConfiguration.Profile;

            InitilizeProfile(data);
            InitialTestItem(data);

            return data;
        }

        /// <summary>
        /// Reuses the record's current profile when it already has the right type, so earlier
        /// settings survive; otherwise a new one is made. Either way range, 3 negative set points,
        /// the global set point count and the UUT configuration are set, and the result is the
        /// profile returned by the matching profile view model.
        /// </summary>
        private PressureCalibrationProfile InitializeProfile(DialPressureGaugeInfo pInfo)
        {
            // Type 100105 gets an electric-contact profile; every other type gets a dial gauge
            // profile.
            if (pInfo.UUTType.UUTTypeID != 100105)
            {
                // A new dial gauge profile starts with tapping turned on.
                var profile = new DialPressureGaugeCalibrationProfile()
                {
                    IsTapping = true,
                };
                if (CalRecord.TestData != null && CalRecord.TestData.Profile != null &&
                    CalRecord.TestData.Profile is DialPressureGaugeCalibrationProfile)
                {
                    profile = CalRecord.TestData.Profile as DialPressureGaugeCalibrationProfile;
                }
                profile.Range = pInfo.Range;
                profile.NegativeSetPointNumber = 3;
                profile.SetPointNumber = GlobalParam.Instance.DialPressureGauge.SetPointNumber;
                profile.UUTConfiguration = CalRecord.UUTConfiguration;

                DialPressureGaugeCalibrationProfileViewModel vm = new DialPressureGaugeCalibrationProfileViewModel(profile);
                profile = vm.GetCalibrationProfile() as DialPressureGaugeCalibrationProfile;
                return profile;
            }
            else
            {
                var profile = new ElectricContactPressureGaugeCalibrationProfile();
                if (CalRecord.TestData != null && CalRecord.TestData.Profile != null &&
                    CalRecord.TestData.Profile is ElectricContactPressureGaugeCalibrationProfile)
                {
                    profile = CalRecord.TestData.Profile as ElectricContactPressureGaugeCalibrationProfile;
                }
                profile.Range = pInfo.Range;
                profile.NegativeSetPointNumber = 3;
                profile.SetPointNumber = GlobalParam.Instance.DialPressureGauge.SetPointNumber;
                profile.UUTConfiguration = CalRecord.UUTConfiguration;

                ElectricContactPressureGaugeCalibrationProfileViewModel vm = new ElectricContactPressureGaugeCalibrationProfileViewModel(profile);
                profile = vm.GetCalibrationProfile() as ElectricContactPressureGaugeCalibrationProfile;
                // The electric-contact profile takes the gauge's adjustment type before its
                // contact set points are divided.
                if (pInfo is ElectricContactPressureGaugeInfo)
                {
                    profile.ElectricContactAdjustType = (pInfo as ElectricContactPressureGaugeInfo).ElectricContactAdjustType;
                }
                profile.AutoDivideElectricContactSetPoints();

                return profile;
            }
        }

        /// <summary>
        /// Only new records are reinitialized; a loaded record keeps its data when range,
        /// resolution or accuracy change. The flag is handed to InitializeData to choose a full
        /// rebuild or a refresh.
        /// </summary>
        void RedoInitializeTestData(bool initialAllInfo)
        {
            if (IsNew && CalRecord.AsFoundData != null)
            {
                CalRecord.AsFoundData = InitializeData(CalRecord.AsFoundData, initialAllInfo);
            }

            if (IsNew && CalRecord.AsLeftData != null)
            {
                CalRecord.AsLeftData = InitializeData(CalRecord.AsLeftData, initialAllInfo);
            }
        }

        /// <summary>
        /// Chooses the calibration items that match the gauge's service condition and applies them
        /// to a data set. The record keeps its own item configuration, copied from the UUT
        /// configuration the first time and whenever the filter leaves nothing.
        /// </summary>
        private void InitialTestItem(TestDataBase testdata)
        {
            if (testdata == null)
                return;

            DialPressureGaugeInfo dialInfo = CalRecord.UUTInfo as DialPressureGaugeInfo;

            if (CalRecord.CalibrationInfo.CalibrationItemConfig == null)
            {
                // The items are round-tripped through binary serialization, so the record stores
                // its own objects and not those of the UUT configuration.
                CalibrationItemList = new ObservableCollection<CalibrationItem>(CalRecord.UUTConfiguration.CalibrationItemList.Where(t => t.ServiceCondition == dialInfo.ServiceCondition));
                CalRecord.CalibrationInfo.CalibrationItemConfig = SerializerFactory.BinaryDeserialize(null, SerializerFactory.BinarySerialize(CalibrationItemList).GetBuffer()) as ObservableCollection<CalibrationItem>;
            }
            else
                CalibrationItemList = new ObservableCollection<CalibrationItem>(CalRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.ServiceCondition == dialInfo.ServiceCondition));

            // For example, when the record's items all belong to another service condition, the
            // filter is empty and both the list and the record configuration are rebuilt from the
            // UUT configuration.
            if (CalibrationItemList == null || CalibrationItemList.Count <= 0)
            {
                CalibrationItemList = new ObservableCollection<CalibrationItem>(CalRecord.UUTConfiguration.CalibrationItemList.Where(t => t.ServiceCondition == dialInfo.ServiceCondition));
                CalRecord.CalibrationInfo.CalibrationItemConfig = SerializerFactory.BinaryDeserialize(null, SerializerFactory.BinarySerialize(CalibrationItemList).GetBuffer()) as ObservableCollection<CalibrationItem>;
            }

            JJG52_2013_TestIemData newdata = testdata as JJG52_2013_TestIemData;
            // Items are applied only to new records, to data that has not been saved (empty ID),
            // or during a manual item edit, so saved item states are kept.
            if (newdata != null && (IsNew || string.IsNullOrEmpty(newdata.ID) || IsManualInitialTestItem))
            {
                //绑定JJG52_2013_TestIemData
                newdata.InitialCalibrationItems(IsNew, CalibrationItemList);
            }

            // For electric-contact gauges whose profile turns off the contact-point test, that
            // item is marked NotCalibration.
            if (dialInfo is ElectricContactPressureGaugeInfo && (IsNew || string.IsNullOrEmpty(newdata.ID) || IsManualInitialTestItem))
            {
                if (testdata.Profile != null && testdata.Profile is ElectricContactPressureGaugeCalibrationProfile)
                {
                    if (!(testdata.Profile as ElectricContactPressureGaugeCalibrationProfile).EnableElectricContactPointTestItem)
                    {
                        newdata.TestItemOfElectricContactReadingError = CalibrationRecordTestItemStatus.NotCalibration;
                    }
                }
            }


        }

        /// <summary>
        /// Runs the base check and then adds one line per missing field to errorMessage, returning
        /// false if any check fails. For type 100105 an Unknow instrument or adjustment type
        /// returns false at once without a message; null gauge info also returns early.
        /// </summary>
        public override bool ValidBaseInfo(ref string errorMessage)
        {
            bool result = true;

            result = base.ValidBaseInfo(ref errorMessage);

            PressureGaugeInfo pInfo = CalRecord.UUTInfo as PressureGaugeInfo;

            if (CalRecord.UUTInfo.UUTType.UUTTypeID == 100105)
            {
                ElectricContactPressureGaugeInfo eInfo = CalRecord.UUTInfo as ElectricContactPressureGaugeInfo;
                if (eInfo.InstrumentType == ElectricContactPressureGaugeType.Unknow)
                    return false;
                if (eInfo.ElectricContactAdjustType == ElectricContactPressureGaugeAdjustType.Unknow)
                    return false;
            }

            if (pInfo == null)
            {
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_GAUGE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
                return false;
            }

            if (string.IsNullOrEmpty(pInfo.UUTName))
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_UUTNAME") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }

            if (pInfo.ServiceCondition == ServiceConditionType.Unknown)
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_USECONDITION") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }

            if (!pInfo.Accuracy.IsValidAccuracy())
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }

            // The range needs both bounds as numbers and a unit.
            if (double.IsNaN(pInfo.Range.Down.P) || double.IsNaN(pInfo.Range.Up.P) || pInfo.Range.Unit == null)
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }

            // Resolution must be a number greater than zero; 0 or a negative value fails.
            if (double.IsNaN(pInfo.Resolution) || pInfo.Resolution <= 0)
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_DIVISION") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }

            return result;
        }

        /// <summary>
        /// Lets the data set up its own profile, then binds its pressure rows, and hides the
        /// no-pass area because earlier results no longer apply.
        /// </summary>
        protected override void InitilizeProfile(TestDataBase data)
        {
            if (data == null)
                return;

            JJG52_2013_TestIemData testData = data as JJG52_2013_TestIemData;
            if (testData != null)
            {
                testData.InitilizeProfile(true);
            }

            InitialBindingPressureData(testData);

            IsShowNoPassExpander = false;
        }

        /// <summary>
        /// Builds the electric-contact rows from the profile. For each index it adds the
        /// lower-limit point when one exists and, for ThreeAdjustment, the upper-limit point too,
        /// numbering rows in that order. With 2 lower and 2 upper points the order is L1=1, U1=2,
        /// L2=3, U2=4.
        /// </summary>
        private void InitilizeEProfile(TestDataBase data)
        {
            if (data == null)
                return;

            JJG52_2013_TestIemData testData = data as JJG52_2013_TestIemData;
            ElectricContactPressureGaugeCalibrationProfile eProfile = testData.Profile as ElectricContactPressureGaugeCalibrationProfile;
            // Upper and lower limits are told apart only for the ThreeAdjustment type.
            if (eProfile != null)
                testData.IsDifferentiatedUpperOrLowerLimit = eProfile.ElectricContactAdjustType == ElectricContactPressureGaugeAdjustType.ThreeAdjustment;
            // The earlier contact rows are dropped and rebuilt from scratch.
            testData.ElectricContactPressureData = new ObservableCollection<ElectricContactPressureGaugeSetPointData>();
            int sn = 1;
            for (int i = 0; i < eProfile.ElectricContactSetPointNumber; i++)
            {
                // This check skips indexes beyond the set point list when the configured count is
                // larger than the list.
                if (eProfile.ElectricContactSetPoints.Count - 1 >= i)
                {
                    ElectricContactPressureGaugeSetPointData spData = new ElectricContactPressureGaugeSetPointData();
                    spData.TestData = data;
                    spData.CalibrationPoint = eProfile.ElectricContactSetPoints[i];
                    spData.SequenceNumber = sn++;
                    spData.IsUpperLimitSetPoint = false;

                    testData.ElectricContactPressureData.Add(spData);
                }

                if (eProfile.ElectricContactAdjustType == ElectricContactPressureGaugeAdjustType.ThreeAdjustment)
                {
                    if (eProfile.ElectricContactUpperLimitSetPoints.Count - 1 >= i)
                    {
                        ElectricContactPressureGaugeSetPointData spData = new ElectricContactPressureGaugeSetPointData();
                        spData.TestData = data;
                        spData.CalibrationPoint = eProfile.ElectricContactUpperLimitSetPoints[i];
                        spData.SequenceNumber = sn++;
                        spData.IsUpperLimitSetPoint = true;

                        testData.ElectricContactPressureData.Add(spData);
                    }
                }
            }
        }

        /// <summary>
        /// 量程上限改变方法
        /// </summary>
        public void RangeHighChange()
        {
            // While the degrade option is shown, range edits do not change the resolution.
            if (IsShowDegrade)
                return;

            PressureGaugeInfo pInfo = CalRecord.UUTInfo as PressureGaugeInfo;
            // Nothing is done for an empty range or an upper bound of zero or below.
            if (pInfo.Range == null || pInfo.Range.IsEmpty() || pInfo.Range.Up.P <= 0)
                return;

            // A default resolution is derived only when the gauge has an accuracy grade that is a
            // number and not zero.
            if (pInfo.Accuracy != null && !double.IsNaN(pInfo.Accuracy.FSPercent) && pInfo.Accuracy.FSPercent != 0)
            {
                // In multiplier mode the resolution comes from the span of the range entered
                // before the multiplier and is written to ResolutionNoMultiplier. The span is the
                // absolute difference, so -0.1 to 0.9 gives 1.0; both no-multiplier bounds need
                // values here.
                if (EnableScaleMultiplier
                    && pInfo as DialPressureGaugeInfo is DialPressureGaugeInfo pPGInfo
                    && pPGInfo.EnableScaleMultiplier == true)
                {
                    // 标尺读数模式，需要设置为分辨力不勾选数据
                    var resolution = DialPressureGaugeResolutionHelper.Instance.GetDefaultResolutionByRangeMaxAndAccuracy(
                        Math.Abs(pPGInfo.RangeUpNoMultiplier.Value - pPGInfo.RangeDownNoMultiplier.Value),
                        pPGInfo.Accuracy.FSPercent);
                    // A NaN from the helper leaves the resolution as it was.
                    if (!double.IsNaN(resolution))
                        pPGInfo.ResolutionNoMultiplier = resolution;
                }
                else
                {
                    var resolution = DialPressureGaugeResolutionHelper.Instance.GetDefaultResolutionByRangeMaxAndAccuracy(
                       Math.Abs(pInfo.Range.Up.P - pInfo.Range.Down.P),
                       pInfo.Accuracy.FSPercent);
                    // In the other case the span of the range is used and the result goes to
                    // Resolution.
                    if (!double.IsNaN(resolution))
                        pInfo.Resolution = resolution;
                }
            }
        }


        /// <summary>
        /// 解析表示误差数据的方法
        /// </summary>
        /// <param name="testData">原始数据实例</param>
        public override void InitialBindingPressureData(TestDataBase testData)
        {
            // Groups the pressure rows and passes their set points to the profile's RoundSetPoint;
            // the comments mark this as matching the pressure source.
            if (testData == null)
                return;

            JJG52_2013_TestIemData dataTest = testData as JJG52_2013_TestIemData;

            if (dataTest != null)
            {
                //分组
                dataTest.InitilizeGroupedTestDataList();
            }

            //压力源匹配
            testData.Profile.RoundSetPoint(dataTest.PressureData.Select(t => t.CalibrationPoint), testData);
            // For type 100105 the contact-point set points are rounded the same way when there are
            // any.
            if (CalRecord.UUTInfo.UUTType.UUTTypeID == 100105)
            {
                if (dataTest.ElectricContactPressureData != null && dataTest.ElectricContactPressureData.Count > 0)
                {
                    //压力源匹配
                    testData.Profile.RoundSetPoint(dataTest.ElectricContactPressureData.Select(t => t.CalibrationPoint), testData);
                }
            }
        }


        #endregion

        #region 绑定校验项目状态

        /// <summary>
        /// 绑定校验项目
        /// </summary>
        public override bool BindingTestItemWithCode(TestDataBase testDataBase)
        {
            // Links each item-with-code status to a getter on the data, so code-based items read
            // the live status. Data of another type returns false and nothing is bound.
            JJG52_2013_TestIemData testData = testDataBase as JJG52_2013_TestIemData;
            if (testData == null)
            {
                return false;
            }

            testData.TestItemOfAppearanceCheckWithCode.TestItemStatusBinding(() => testData.TestItemOfAppearanceCheck);
            testData.TestItemOfIndicatorSmothnessWithCode.TestItemStatusBinding(() => testData.TestItemOfIndicatorSmothness);
            testData.TestItemOfIsPassZeroErrorWithCode.TestItemStatusBinding(() => testData.TestItemOfIsPassZeroError);
            testData.TestItemOfReadingErrorWithCode.TestItemStatusBinding(() => testData.TestItemOfReadingError);
            testData.TestItemOfTappedChangesWithCode.TestItemStatusBinding(() => testData.TestItemOfTappedChanges);
            testData.TestItemOfHysteresisErrorWithCode.TestItemStatusBinding(() => testData.TestItemOfHysteresisError);
            testData.TestItemOfOtherCheckWithCode.TestItemStatusBinding(() => testData.TestItemOfOtherCheck);
            // These three items link to the IsPass properties rather than to TestItemOf
            // properties.
            testData.TestItemOfOxygenPressureGaugeWithCode.TestItemStatusBinding(() => testData.IsPassOxygenPressureGaugeItem);
            testData.TestItemOfTestIndicatorGaugeWithCode.TestItemStatusBinding(() => testData.IsPassTestIndicatorGaugeItem);
            testData.TestItemOfDoubleIndicatorWithCode.TestItemStatusBinding(() => testData.IsPassDoubleIndicatorItem);
            testData.TestItemOfElectricContactReadingErrorWithCode.TestItemStatusBinding(() => testData.TestItemOfElectricContactReadingError);
            testData.TestItemOfElectricContactDifferentialGapErrorWithCode.TestItemStatusBinding(() => testData.TestItemOfElectricContactDifferentialGapError);
            testData.TestItemOfInsulationResistanceWithCode.TestItemStatusBinding(() => testData.TestItemOfInsulationResistance);
            testData.TestItemOfInsulationStrengthWithCode.TestItemStatusBinding(() => testData.TestItemOfInsulationStrength);
            return true;
        }

        /// <summary>
        ///解除绑定校验项目状态
        /// </summary>
        protected override void UnBindingTestItemStatus(TestDataBase testDataBase)
        {
            // Removes the links made by BindingTestItemWithCode; nothing is unbound when
            // IsTestProgramEntry is true.
            JJG52_2013_TestIemData testData = testDataBase as JJG52_2013_TestIemData;

            if (testData != null && !this.IsTestProgramEntry)
            {
                testData.TestItemOfAppearanceCheckWithCode.TestItemStatusUnBinding();
                testData.TestItemOfIndicatorSmothnessWithCode.TestItemStatusUnBinding();
                testData.TestItemOfIsPassZeroErrorWithCode.TestItemStatusUnBinding();
                testData.TestItemOfReadingErrorWithCode.TestItemStatusUnBinding();
                testData.TestItemOfTappedChangesWithCode.TestItemStatusUnBinding();
                testData.TestItemOfHysteresisErrorWithCode.TestItemStatusUnBinding();
                testData.TestItemOfOtherCheckWithCode.TestItemStatusUnBinding();

                testData.TestItemOfOxygenPressureGaugeWithCode.TestItemStatusUnBinding();
                testData.TestItemOfTestIndicatorGaugeWithCode.TestItemStatusUnBinding();
                testData.TestItemOfDoubleIndicatorWithCode.TestItemStatusUnBinding();

                testData.TestItemOfElectricContactReadingErrorWithCode.TestItemStatusUnBinding();
                testData.TestItemOfElectricContactDifferentialGapErrorWithCode.TestItemStatusUnBinding();
                testData.TestItemOfInsulationResistanceWithCode.TestItemStatusUnBinding();
                testData.TestItemOfInsulationStrengthWithCode.TestItemStatusUnBinding();
            }
        }

        #endregion
        #region 私有方法

        /// <summary>
        /// 设置示值误差允许值
        /// </summary>
        public override void SetDefaultValue(TestDataBase testData)
        {
            // Fills every reading with its reference value, for both strokes and for tapped and
            // not-tapped readings. For electric-contact gauges both switching values are set to
            // the contact point's set point.
            if (testData == null)
            {
                return;
            }

            JJG52_2013_TestIemData testIemData = testData as JJG52_2013_TestIemData;

            if (testIemData != null && testIemData.PressureData != null)
            {
                foreach (RoundTripDialPressureGaugeSetPointData setPointData in testIemData.PressureData)
                {
                    RoundTripDialPressureGaugeSetPointData t = setPointData;
                    // Chained assignment: the reference value goes to the not-tapped reading and
                    // then to the tapped reading.
                    setPointData.AscTappedValue = setPointData.AscNotTappedValue = setPointData.AscRefValue;
                    t.DescTappedValue = t.DescNotTappedValue = t.DescRefValue;
                }
                if (IsShowElectricType)
                {
                    foreach (ElectricContactPressureGaugeSetPointData setPointData in testIemData.ElectricContactPressureData)
                    {
                        ElectricContactPressureGaugeSetPointData t = setPointData;
                        setPointData.DescSwitchingValue = setPointData.AscSwitchingValue = setPointData.CalibrationPoint.SetPoint;
                        t.AscSwitchingValue = setPointData.CalibrationPoint.SetPoint;
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// 分辨力改变方法
        /// </summary>
        private void ScaleResolutionTextChanged()
        {
            // After a resolution edit in scale mode, the estimated accuracy is reset to the global
            // default and a new record's data is refreshed in place, without a rebuild.
            PressureGaugeInfo pInfo = CalRecord.UUTInfo as PressureGaugeInfo;
            if (pInfo == null)
                return;

            pInfo.EstimatedAccuracy = GlobalParam.Instance.DialPressureGauge.DefaultEstimatedAccuracy;

            RedoInitializeTestData(false);
        }

        /// <summary>
        /// 分辨力改变方法
        /// </summary>
        private void ResolutionTextChanged()
        {
            PressureGaugeInfo pInfo = CalRecord.UUTInfo as PressureGaugeInfo;
            if (pInfo == null)
                return;

            // When the multiplier option is off globally, the no-multiplier resolution is cleared
            // so only the directly entered resolution applies.
            if (false == GlobalParam.Instance.DialPressureGauge.EnableScaleMultiplier
                && CalRecord.UUTInfo as DialPressureGaugeInfo is DialPressureGaugeInfo pPGInfo)
            {
                pPGInfo.ResolutionNoMultiplier = null;
            }

            // The estimated accuracy is reset and a new record's data is refreshed in place,
            // keeping its readings.
            pInfo.EstimatedAccuracy = GlobalParam.Instance.DialPressureGauge.DefaultEstimatedAccuracy;

            RedoInitializeTestData(false);
        }

        /// <summary>
        /// 限止钉改变方法
        /// </summary>
        private void IsStopPinChanged()
        {
            SetTestItemOfIsPassZeroErrorText();
        }

        /// <summary>
        /// 使用条件改变方法
        /// </summary>
        private void ServiceConditionSelectionChanged()
        {
            // A service condition change applies the matching items to as-left data first and then
            // to as-found data.
            InitialTestItem(CalRecord.AsLeftData);
            InitialTestItem(CalRecord.AsFoundData);
        }

        /// <summary>
        /// 量程上限改变方法
        /// </summary>
        private void ScaleRangeTextChanged()
        {
            // Range changes move the set points, so a new record's data is fully rebuilt before a
            // default resolution is derived.
            RedoInitializeTestData(true);
            RangeHighChange();
        }

        /// <summary>
        /// 量程上限改变方法
        /// </summary>
        private void RangeTextChanged()
        {
            // When the multiplier option is off globally, the no-multiplier range and resolution
            // are cleared before the rebuild.
            if (false == GlobalParam.Instance.DialPressureGauge.EnableScaleMultiplier
                && CalRecord.UUTInfo as DialPressureGaugeInfo is DialPressureGaugeInfo pInfo)
            {
                pInfo.RangeDownNoMultiplier = null;
                pInfo.RangeUpNoMultiplier = null;
                pInfo.ResolutionNoMultiplier = null;
            }

            RedoInitializeTestData(true);
            RangeHighChange();
        }

        /// <summary>
        /// 量程单位改变方法
        /// </summary>
        private void RangeUnitSelectionChanged()
        {
            // The range unit follows the lower bound's unit string.
            PressureGaugeInfo pInfo = CalRecord.UUTInfo as PressureGaugeInfo;
            pInfo.Range.Unit = Unit.GetUnit(pInfo.Range.Down.SUnit);
            // Assigning Resolution its own value runs its setter again after the unit change.
            pInfo.Resolution = pInfo.Resolution;
        }

        /// <summary>
        /// 精度等级改变方法
        /// </summary>
        private void AccuracySelectionChanged()
        {
            // An accuracy change refreshes a new record's data without a rebuild and then derives
            // a default resolution.
            RedoInitializeTestData(false);
            RangeHighChange();
        }

        /// <summary>
        /// 调整方式改变方法
        /// </summary>
        private void AdjustTypeChanged()
        {
            // Both data profiles and the gauge info are cast to their electric-contact types. A
            // set point count of 0 becomes 3, or 2 for ThreeAdjustment, before the contact points
            // are divided again.
            ElectricContactPressureGaugeCalibrationProfile eProfile;
            if (CalRecord.AsFoundData != null)
            {
                eProfile = CalRecord.AsFoundData.Profile as ElectricContactPressureGaugeCalibrationProfile;
                eProfile.ElectricContactAdjustType = (CalRecord.UUTInfo as ElectricContactPressureGaugeInfo).ElectricContactAdjustType;
                if (eProfile.ElectricContactSetPointNumber == 0)
                {
                    eProfile.ElectricContactSetPointNumber = 3;
                    if (eProfile.ElectricContactAdjustType == ElectricContactPressureGaugeAdjustType.ThreeAdjustment)
                        eProfile.ElectricContactSetPointNumber = 2;
                }
                eProfile.AutoDivideElectricContactSetPoints();
            }

            if (CalRecord.AsLeftData != null)
            {
                eProfile = CalRecord.AsLeftData.Profile as ElectricContactPressureGaugeCalibrationProfile;
                eProfile.ElectricContactAdjustType = (CalRecord.UUTInfo as ElectricContactPressureGaugeInfo).ElectricContactAdjustType;
                if (eProfile.ElectricContactSetPointNumber == 0)
                {
                    eProfile.ElectricContactSetPointNumber = 3;
                    if (eProfile.ElectricContactAdjustType == ElectricContactPressureGaugeAdjustType.ThreeAdjustment)
                        eProfile.ElectricContactSetPointNumber = 2;
                }
                eProfile.AutoDivideElectricContactSetPoints();
            }

            // The contact rows of both data sets are rebuilt from the updated profiles.
            InitilizeEProfile(CalRecord.AsFoundData);
            InitilizeEProfile(CalRecord.AsLeftData);
        }

        /// <summary>
        /// 更换零偏测是项改变方法
        /// </summary>
        private void TestItemOfIsPassZeroErrorChanged()
        {
            SetTestItemOfIsPassZeroErrorText();
        }

        private void SetTestItemOfIsPassZeroErrorText()
        {
        }

        /// <summary>
        /// Edits the altitude correction on a clone of the current profile, so Cancel leaves the
        /// data as it was. On OK the clone gets the dialog values, is given to both data sets and
        /// the data is recalculated.
        /// </summary>
        private void NewAltitudeDifferenceCorrection(object obj)
        {
            if (CalRecord.TestData == null)
            {
                return;
            }

            PressureCalibrationProfile originalProfile = CalRecord.TestData.Profile.Clone() as PressureCalibrationProfile;

            AltitudeDifferenceCorrectionViewModel vm = new AltitudeDifferenceCorrectionViewModel(originalProfile.IsEnableAltitudeCorrection, originalProfile.DeltaH, originalProfile.GravityAcceleration, originalProfile.MediumDensity, originalProfile.RelativeMolecularMass, originalProfile.IsGasMediume, true);
            var result = _uiVisualizer.ShowDialog("Cal2UI_SoftwareBusiness_AltitudeDifferenceCorrectionView", vm);
            // Comparing the nullable dialog result to true treats null or false as Cancel.
            if (result == true)
            {
                originalProfile.IsEnableAltitudeCorrection = vm.IsEnableAltitudeCorrection;
                originalProfile.DeltaH = vm.DeltaH;
                originalProfile.GravityAcceleration = vm.GravityAcceleration;
                originalProfile.MediumDensity = vm.MediumDensity;
                originalProfile.IsGasMediume = vm.IsGasMediume;
                originalProfile.RelativeMolecularMass = vm.RelativeMolecularMass;
                if (CalRecord.AsLeftData != null)
                {
                    CalRecord.AsLeftData.Profile = originalProfile;
                }
                if (CalRecord.AsFoundData != null)
                {
                    CalRecord.AsFoundData.Profile = originalProfile;
                }

                Calculate(false);
            }
        }

        /// <summary>
        /// The last selected rows of the two grids, used when preparing reading images.
        /// </summary>
        RoundTripDialPressureGaugeSetPointData selectedAsFoundSpData = null;
        RoundTripDialPressureGaugeSetPointData selectedAsLeftSpData = null;
        private void OnAsFoundDataGridSelectionChanged(SelectionChangedEventArgs e)
        {
            // A selection event that adds no row keeps the earlier selection.
            if (e.AddedItems.Count == 0) return;
            // A row of another type casts to null, and HasImage then reports no image.
            selectedAsFoundSpData = e.AddedItems[0] as RoundTripDialPressureGaugeSetPointData;
            IsShowAsFoundReadingImage = HasImage(selectedAsFoundSpData);
        }
        private void OnAsLeftDataGridSelectionChanged(SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count == 0) return;
            selectedAsLeftSpData = e.AddedItems[0] as RoundTripDialPressureGaugeSetPointData;
            IsShowAsLeftReadingImage = HasImage(selectedAsLeftSpData);
        }

        /// <summary>
        /// True when the global image switch is on, the row exists and at least one of its four
        /// reading images has an ID.
        /// </summary>
        bool HasImage(RoundTripDialPressureGaugeSetPointData setPointData)
        {
            return GlobalParam.Instance.IsShowRecognizeImage
                && setPointData != null
                && !(string.IsNullOrEmpty(setPointData.AscNotTappedImageFileID)
                && string.IsNullOrEmpty(setPointData.AscTappedImageFileID)
                && string.IsNullOrEmpty(setPointData.DescNotTappedImageFileID)
                && string.IsNullOrEmpty(setPointData.DescTappedImageFileID));
        }

        /// <summary>
        /// The as-found and as-left versions pass the row last selected in their own grid.
        /// </summary>
        public override List<ImageOfReading> PrepareAsFoundShowReadingImage()
        {
            return PrepareShowReadingImage(CalRecord, selectedAsFoundSpData);
        }
        public override List<ImageOfReading> PrepareAsLeftShowReadingImage()
        {
            return PrepareShowReadingImage(CalRecord, selectedAsLeftSpData);
        }
        /// <summary>
        /// Collects an image entry for each reading with an image ID, in this order: ascending not
        /// tapped, ascending tapped, descending not tapped, descending tapped. Readings without an
        /// ID are left out, and the row must not be null.
        /// </summary>
        public List<ImageOfReading> PrepareShowReadingImage(CalibrationRecord record, RoundTripDialPressureGaugeSetPointData setPointData)
        {
            List<ImageOfReading> imageList = new List<ImageOfReading>();

            if (!string.IsNullOrEmpty(setPointData.AscNotTappedImageFileID))
            {
                imageList.Add(new ImageOfDialPressureGaugeReading(record,
                    setPointData.AscNotTappedImageFileID,
                    setPointData.AscNotTappedValueString,
                    TestStroke.Asc,
                    false));
            }
            if (!string.IsNullOrEmpty(setPointData.AscTappedImageFileID))
            {
                imageList.Add(new ImageOfDialPressureGaugeReading(record,
                    setPointData.AscTappedImageFileID,
                    setPointData.AscTappedValueString,
                    TestStroke.Asc,
                    true));
            }
            if (!string.IsNullOrEmpty(setPointData.DescNotTappedImageFileID))
            {
                imageList.Add(new ImageOfDialPressureGaugeReading(record,
                    setPointData.DescNotTappedImageFileID,
                    setPointData.DescNotTappedValueString,
                    TestStroke.Desc,
                    false));
            }
            if (!string.IsNullOrEmpty(setPointData.DescTappedImageFileID))
            {
                imageList.Add(new ImageOfDialPressureGaugeReading(record,
                    setPointData.DescTappedImageFileID,
                    setPointData.DescTappedValueString,
                    TestStroke.Desc,
                    true));
            }
            return imageList;
        }

        /// <summary>
        /// Exports the four reading images of every pressure row, naming each file from set point,
        /// stroke, tapping and reading. For set point 10 with ascending not-tapped reading 10.02
        /// the name is 10_Asc_nottapped_10.02. The result of each call replaces the one before, so
        /// the return value is that of the last export, or false for other data types and empty
        /// data.
        /// </summary>
        protected override bool DoExportReadingImage(string dataSaveFolder, TestDataBase testDataBase)
        {
            bool result = false;
            JJG52_2013_TestIemData testData = testDataBase as JJG52_2013_TestIemData;

            if (testData != null)
            {
                foreach (RoundTripDialPressureGaugeSetPointData sp in testData.PressureData)
                {
                    result = ImageOfReading.Export(CalRecord, sp.AscNotTappedImageFileID, dataSaveFolder, $"{sp.CalibrationPoint.BindingSetPoint}_Asc_nottapped_{sp.AscNotTappedValue}");
                    result = ImageOfReading.Export(CalRecord, sp.AscTappedImageFileID, dataSaveFolder, $"{sp.CalibrationPoint.BindingSetPoint}_Asc_tapped_{sp.AscTappedValue}");
                    result = ImageOfReading.Export(CalRecord, sp.DescNotTappedImageFileID, dataSaveFolder, $"{sp.CalibrationPoint.BindingSetPoint}_Desc_nottapped_{sp.DescNotTappedValue}");
                    result = ImageOfReading.Export(CalRecord, sp.DescTappedImageFileID, dataSaveFolder, $"{sp.CalibrationPoint.BindingSetPoint}_Desc_tapped_{sp.DescTappedValue}");
                }
            }

            return result;
        }
    }
}
