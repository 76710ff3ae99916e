/*
 * Backs the data-entry form for an aneroid barometer calibration record. It either starts a fresh
 * record with default UUT info, norms, dates and as-found data (InitializeCalibrationRecord) or
 * adopts a saved record (CreateByCalibrationRecord), and FormLoad then re-links lookups and test
 * items. CalRecord is the shared state that every method reads and rewrites: its UUT info, its
 * profile and its as-found and as-left test data. UI commands for the subtype, service condition,
 * range and unit, altitude correction and item editing all feed back into InitializeProfile,
 * InitializeData and InitialTestItem. Those commands rebuild the profile, digits and calibration
 * items, and for new records they also rebuild the test data.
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
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.SubDUTType;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Metro;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.Business;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Business.ViewModels;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.Modules.DataProgramBase.DataStruct;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase.ViewModels;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;


namespace Cal2.Wpf.Modules.PressureDataProgram.ViewModels
{
    /// <summary>
    /// Exported under a view-model key with the NonShared creation policy, so each composition
    /// request gets its own instance with its own record and lookup lists.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2DataProgram_JJG272_2024_AneroidBarometerVM")]
    public class JJG272_2024_AneroidBarometerDataProgramViewModel : PressureDataProgramViewModel
    {
        #region Property
        /// <summary>
        /// Holds the subtype choices loaded once in the constructor. The UUT info's subtype is
        /// later re-pointed by ID to one of these entries, so the info and this list hold the same
        /// object.
        /// </summary>
        private List<AneroidBarometerType> _AneroidBarometerTypeList;
        /// <summary>
        /// 被校表子类型列表
        /// </summary>
        public List<AneroidBarometerType> AneroidBarometerTypeList
        {
            get { return _AneroidBarometerTypeList; }
            set { SetPropertyValue(ref _AneroidBarometerTypeList, value, () => AneroidBarometerTypeList); }
        }

        /// <summary>
        /// 现场工况
        /// </summary>
        private List<ServiceConditionType> _ServiceConditionList;

        /// <summary>
        /// Serves as the lookup for ServiceCondition by ID when a record is initialised, adopted or
        /// loaded. InitialTestItem then filters calibration items by the selected condition.
        /// </summary>
        public List<ServiceConditionType> ServiceConditionList
        {
            get { return _ServiceConditionList; }
            set { SetPropertyValue(ref _ServiceConditionList, value, () => ServiceConditionList); }
        }

        /// <summary>
        /// Holds the pressure unit choices from PressureUnit.GetPressureUnitValues, filled once in
        /// the constructor.
        /// </summary>
        private String[] _UUTRangeUnit;
        public String[] UUTRangeUnit
        {
            get { return _UUTRangeUnit; }
            set { SetPropertyValue(ref _UUTRangeUnit, value, () => UUTRangeUnit); }
        }

        /// <summary>
        /// Holds fixed decade steps from 1 down to 0.00001, set in the constructor.
        /// </summary>
        private ObservableCollection<double> _ResolutionList;
        /// <summary>
        /// 分辨力 
        /// </summary>
        public ObservableCollection<double> ResolutionList
        {
            get { return _ResolutionList; }
            set { SetPropertyValue(ref _ResolutionList, value, () => ResolutionList); }
        }

        /// <summary>
        /// The first entry is the fallback value whenever the UUT's work medium is empty on
        /// initialise or load.
        /// </summary>
        private ObservableCollection<String> _WorkMediumList;
        /// <summary>
        /// 工作介质
        /// </summary>
        public ObservableCollection<String> WorkMediumList
        {
            get { return _WorkMediumList; }
            set { SetPropertyValue(ref _WorkMediumList, value, () => WorkMediumList); }
        }

        /// <summary>
        /// 检定项目 2020-03-13
        /// </summary>
        private ObservableCollection<CalibrationItem> _CalibrationItemList = new ObservableCollection<CalibrationItem>();

        /// <summary>
        /// Holds the working set of calibration items for the current service condition.
        /// InitialTestItem rebuilds it from the record's item config, and the item-editing dialog
        /// edits it in place.
        /// </summary>
        public ObservableCollection<CalibrationItem> CalibrationItemList
        {
            get { return _CalibrationItemList; }
            set { SetPropertyValue(ref _CalibrationItemList, value, "CalibrationItemList"); }
        }
        /// <summary>
        /// 是否手动刷新测试项
        /// </summary>
        private Boolean IsManualInitialTestItem = false;
        /// <summary>
        /// 是否显示不合格项内容
        /// </summary>
        private Boolean _IsShowNoPassContent;
        /// <summary>
        /// Set true on load when the record already carries NoPassContent. After each successful
        /// Calculate(bool) it mirrors IsShowNoPassExpander.
        /// </summary>
        public Boolean IsShowNoPassContent
        {
            get { return _IsShowNoPassContent; }
            set { SetPropertyValue(ref _IsShowNoPassContent, value, () => IsShowNoPassContent); }
        }

        /// <summary>
        /// 是否显示 不合格项展开标签及内容
        /// </summary>
        private Boolean _IsShowNoPassExpander;
        /// <summary>
        /// Recomputed after each successful calculation. It is reset to false whenever a profile is
        /// reinitialised or a new calibration starts.
        /// </summary>
        public Boolean IsShowNoPassExpander
        {
            get { return _IsShowNoPassExpander; }
            set { SetPropertyValue(ref _IsShowNoPassExpander, value, () => IsShowNoPassExpander); }
        }
        #endregion
        #region Command
        /// <summary>
        /// Runs FormLoad, so the view's activation is what binds lookups and test items to the
        /// record.
        /// </summary>
        public IDelegateCommand ActivateCommand { get; private set; }
        /// <summary>
        /// 被检表子项被选中
        /// </summary>

        public IDelegateCommand UUTSubTypeSelectionChangedCommand { get; private set; }
        /// <summary>
        /// 使用条件子项被选中 
        /// </summary>

        public IDelegateCommand ServiceConditionSelectionChangedCommand { get; private set; }
        /// <summary>
        /// Editing the range numbers rebuilds test data completely, including set-point division.
        /// This only takes effect for new records.
        /// </summary>
        public IDelegateCommand RangeTextChangedCommand { get; private set; }
        /// <summary>
        /// A unit change syncs Range.Unit and refreshes digits and profile without replacing the
        /// test data objects.
        /// </summary>
        public IDelegateCommand RangeUnitSelectionChangedCommand { get; private set; }
        /// <summary>
        /// 修改高度差修正 2021-10-11
        /// </summary>
        public IDelegateCommand AltitudeDifferenceCorrectionCommand { get; private set; }
        /// <summary>
        /// 手动调整检定项目2020-03-16
        /// </summary>
        public IDelegateCommand EditCalibrationItemsProfileCommand { get; private set; }
        #endregion
        /// <summary>
        /// 构造函数
        /// </summary>
        public JJG272_2024_AneroidBarometerDataProgramViewModel()
        {
            // Starts false, so InitialTestItem only pushes items into new or unsaved data until
            // the item-editing dialog raises the flag.
            IsManualInitialTestItem = false;
            _View = "Cal2UI_PressureDataProgram_JJG272_2024_AneroidBarometerDataProgramView";
            ActivateCommand = new DelegateCommand(FormLoad);
            UUTSubTypeSelectionChangedCommand = new DelegateCommand(UUTSubTypeSelectionChanged);
            ServiceConditionSelectionChangedCommand = new DelegateCommand(ServiceConditionSelectionChanged);
            RangeTextChangedCommand = new DelegateCommand(RangeTextChanged);
            RangeUnitSelectionChangedCommand = new DelegateCommand(RangeUnitSelectionChanged);
            AltitudeDifferenceCorrectionCommand = new DelegateCommand(NewAltitudeDifferenceCorrection);
            // The command's enabling predicate follows IsEnableEdit, so item editing is offered
            // only while the form is editable.
            EditCalibrationItemsProfileCommand = new DelegateCommand(EditCalibrationItemsProfile, () => IsEnableEdit);

            // The lookup lists are filled before any record is attached, because both record entry
            // points read them for defaults and ID matching.
            AneroidBarometerTypeList = AneroidBarometerType.GetAneroidBarometerTypeItems();
            ServiceConditionList = ServiceConditionType.GetServiceConditionType();
            UUTRangeUnit = PressureUnit.GetPressureUnitValues();
            ResolutionList = new ObservableCollection<double> { 1, 0.1, 0.01, 0.001, 0.0001, 0.00001 };
            WorkMediumList = WorkMediumHelper.GetAneroidBarometerData();
        }

        #region public Method
        /// <summary>
        /// 初始化校准记录
        /// </summary>
        /// <param name="record"></param>
        /// <remarks>
        /// 由于校准记录经常发生变化，无法像formload一样在构造是初始化，
        /// 在调用此方法之后调用formload
        /// </remarks>
        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            // Nothing below assigns CalRecord itself, so every following line depends on the base
            // call having set it up from the record.
            base.InitializeCalibrationRecord(record);
            // The UUT info is always replaced with a fresh aneroid instance. When
            // GetLastTimeCalibrationData returns false, the block below fills it with defaults;
            // otherwise it keeps whatever that call supplied.
            CalRecord.UUTInfo = new AneroidBarometerInfo();
            if (!GetLastTimeCalibrationData(CalRecord.UUTConfiguration.UUTTypeID, CalRecord.UUTConfiguration.ID))
            {
                CalRecord.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>();
                CalRecord.UUTInfo.UUTType = CalRecord.UUTConfiguration.CurrentUUTType;
                CalRecord.UUTInfo.UUTName = string.Empty;
                CalRecord.UUTInfo.FactoryNo = string.Empty;
                AneroidBarometerInfo pInfo = CalRecord.UUTInfo as AneroidBarometerInfo;
                if (AneroidBarometerTypeList != null && AneroidBarometerTypeList.Count > 0)
                {
                    pInfo.AneroidBarometerType = AneroidBarometerTypeList[0];
                }
                if (ServiceConditionList != null && ServiceConditionList.Count > 0)
                {
                    // Chooses the entry whose ID equals the global default; FirstOrDefault yields
                    // null if no entry matches.
                    pInfo.ServiceCondition = ServiceConditionList.Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault();
                }
                if (WorkMediumList != null && WorkMediumList.Count > 0)
                {
                    pInfo.WorkMeidum = WorkMediumList[0];
                }
                // Defaults are a resolution of 0.1 and a range of 800–1060 hPa. The lower, upper
                // and range units all take the same hPa value so the three never disagree.
                pInfo.Resolution = 0.1;
                pInfo.Range.Down.P = 800;
                pInfo.Range.Down.Unit = PressureUnit.HPa;
                pInfo.Range.Up.P = 1060;
                pInfo.Range.Up.Unit = pInfo.Range.Down.Unit;
                pInfo.Range.Unit = pInfo.Range.Down.Unit;
                pInfo.EstimatedAccuracy = GlobalParam.Instance.AneroidBarometer.DefaultEstimatedAccuracy;
                CalRecord.CalibrationInfo.MeasurementStandarList = new ObservableCollection<MeasurementStandardInfo>();
            }

            AneroidBarometerInfo info = CalRecord.UUTInfo as AneroidBarometerInfo;
            // Clearing OriginalAccuracy keeps a new record from showing the cancel-degrade button,
            // which CreateByCalibrationRecord shows only when this is non-null.
            info.OriginalAccuracy = null;
            // Industry norms are rebuilt from the UUT configuration on every initialisation, each
            // wrapped as a SerializableIndustryNorm. The first norm supplies the record's norm
            // code and name.
            CalRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
            //行业规范
            for (int i = 0; i < CalRecord.UUTConfiguration.IndustryNorms.Count; i++)
            {
                SerializableIndustryNorm sin = new SerializableIndustryNorm(CalRecord.UUTConfiguration.IndustryNorms.ToList()[i]);
                CalRecord.CalibrationInfo.IndustryNormList.Add(sin);
            }
            if (CalRecord.CalibrationInfo.IndustryNormList != null && CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                CalRecord.CalibrationInfo.IndustryNormCode = CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                CalRecord.CalibrationInfo.IndustryNormName = CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }
            AneroidBarometerInfo pInfo1 = CalRecord.UUTInfo as AneroidBarometerInfo;

            //精度
            InitializeAccuracyList();
            // The medium fallback runs again here because a history-loaded info may still carry an
            // empty medium.
            if (string.IsNullOrEmpty(pInfo1.WorkMeidum))
                pInfo1.WorkMeidum = WorkMediumList[0];

            // The service condition is always forced to the global default, overriding whatever
            // the history or default block chose above.
            pInfo1.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;

            // The record number is derived from the calibration and UUT info, while the
            // certificate number starts empty.
            SetRecordNo(CalRecord.CalibrationInfo, CalRecord.UUTInfo);
            CalRecord.CalibrationInfo.CertificateNo = "";
            //检定周期
            InitializeCalibrationInterval();
            CalRecord.CalibrationInfo.CalibrationDate = DateTime.Now;
            CalRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
            CalRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(CalRecord.CalibrationInfo.CalibrationDate, CalRecord.CalibrationInfo.CalIntervalValue.Value, CalRecord.CalibrationInfo.CalIntervalDateTypeObject);
            CalRecord.CalibrationInfo.VerificationDate = null;
            CalRecord.CalibrationInfo.ReceivedDate = CalRecord.UUTInfo.ReceivedDate;
            //环境信息
            GlobalDAO.GetEnvironmentInfo(CalRecord.CalibrationInfo);
            //证书用语
            CalRecord.CalibrationInfo.WordsOfCertificate = GlobalParam.Instance.AneroidBarometer.WordsOfCertificate;
            //验证员
            CalRecord.CalibrationInfo.Verifier = GlobalParam.Instance.LoginUser.FullName;
            //核验员
            CalRecord.CalibrationInfo.Auditor = null;
            //核验
            CalRecord.CalibrationInfo.AuditStatus = null;
            //上传
            CalRecord.CalibrationInfo.UploadStatus = null;
            //上传日期
            CalRecord.CalibrationInfo.UploadDate = null;
            // The default laboratory is looked up by the verifier's user ID.
            CalRecord.CalibrationInfo.LabInfo = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);
            // Copies the configured items into a new collection, which holds the same item
            // objects. InitialTestItem later finds this config non-null and filters it by service
            // condition.
            CalRecord.CalibrationInfo.CalibrationItemConfig = new ObservableCollection<CalibrationItem>(CalRecord.UUTConfiguration.CalibrationItemList);
            // JJGCalibrationMode true maps to Calibration and false maps to Verification.
            CalRecord.CalibrationInfo.BusinessType = CalRecord.JJGCalibrationMode ? BusinessType.Calibration : BusinessType.Verification;
            CalRecord.CalibrationInfo.CalFee = CalRecord.UUTInfo.CalFee;
            // The first object only carries DataType = AsFound into InitializeData. With
            // initialAllInfo true, InitializeData replaces it with a new instance that keeps that
            // type and gets a fresh profile, digits and items.
            CalRecord.AsFoundData = new JJG272_2024_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile);
            CalRecord.AsFoundData.DataType = TestDataType.AsFound;
            CalRecord.AsFoundData = InitializeData(CalRecord.AsFoundData, true);
            #region 所有按钮
            // These command objects take CalRecord and the view at construction, so they are
            // recreated here to act on the record just built.
            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, CalRecord, View, null);
            //管理实验室信息
            ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, CalRecord, View);
            ManageTestDataCommand = new ManageTestDataCommandTM(this);
            ManageMeasurementStandarInfoCommand = new ManageMeasurementStandardInfoCommandTM(_uiVisualizer, CalRecord, this.View, CalRecord.UUTConfiguration.UUTTypeID);
            #endregion
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_EDITANEROIDBAROMETERCALRECORD");
        }

        /// <summary>
        /// 创建校准记录
        /// </summary>
        /// <param name="record"></param>
        public override void CreateByCalibrationRecord(CalibrationRecord record)
        {
            // With IsNew false, RedoInitializeTestData does nothing. InitialTestItem also leaves
            // saved test data's items alone unless the data has no ID or the manual flag is set.
            IsNew = false;
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NEWANEROIDBAROMETERCALRECORD");
            CalRecord = record;
            // A record without a test configuration gets a minimal one that links back to this
            // record and its UUT configuration and carries an empty base profile.
            if (CalRecord.TestConfiguration == null)
            {
                CalRecord.TestConfiguration = new TestProgramConfiguration();
                CalRecord.TestConfiguration.CalibrationRecords = new ObservableCollection<CalibrationRecord>() { CalRecord };
                CalRecord.TestConfiguration.Configuration = CalRecord.UUTConfiguration;
                CalRecord.TestConfiguration.UUTType = CalRecord.UUTConfiguration.CurrentUUTType;
                CalRecord.TestConfiguration.Profile = new CalibrationProfileBase();
            }

            // An Unknow business type is read as Verification.
            if (CalRecord.CalibrationInfo.BusinessType == BusinessType.Unknow)
                CalRecord.CalibrationInfo.BusinessType = BusinessType.Verification;

            //行业规范
            if (CalRecord.CalibrationInfo.IndustryNormList != null && CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                CalRecord.CalibrationInfo.IndustryNormCode = CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                CalRecord.CalibrationInfo.IndustryNormName = CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }
            AneroidBarometerInfo pInfo = CalRecord.UUTInfo as AneroidBarometerInfo;
            //被检表子类型
            if (AneroidBarometerTypeList != null && AneroidBarometerTypeList.Count > 0)
            {
                if (pInfo.AneroidBarometerType != null)
                {
                    pInfo.AneroidBarometerType = AneroidBarometerTypeList.Where(t => t.ID == pInfo.AneroidBarometerType.ID).FirstOrDefault();
                }
                else
                {
                    pInfo.AneroidBarometerType = AneroidBarometerTypeList[0];
                }
            }
            //压力单位
            pInfo.Range.Down.Unit = Unit.GetUnit(pInfo.Range.Down.SUnit);
            pInfo.Range.Up.Unit = Unit.GetUnit(pInfo.Range.Up.SUnit);
            pInfo.Range.Unit = pInfo.Range.Down.Unit;
            //使用条件
            for (int i = 0; i < ServiceConditionList.Count; i++)
            {
                if (pInfo.ServiceCondition.ID == ServiceConditionList[i].ID)
                {
                    pInfo.ServiceCondition = ServiceConditionList[i];
                    break;
                }
            }
            if (pInfo.ServiceCondition == ServiceConditionType.Unknown && ServiceConditionList != null)
                pInfo.ServiceCondition = ServiceConditionList.Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault();
            //工作介质
            if (string.IsNullOrEmpty(pInfo.WorkMeidum))
                pInfo.WorkMeidum = WorkMediumList[0];
            //添加"取消降级"按钮。
            if (pInfo.OriginalAccuracy != null)
            {
                // A stored OriginalAccuracy marks a degraded record, so the cancel-degrade button
                // is shown.
                IsShowCancelDegrade = true;
            }


            #region 数据
            if (CalRecord.AsFoundData != null)
            {
                // Saved test data is re-linked to this record's UUT info object so edits to the
                // info reach both data sets. IsCalculation true marks the data as already
                // calculated, which NewCalibrationProfile uses to decide whether time points are
                // kept.
                CalRecord.AsFoundData.UUTInfo = CalRecord.UUTInfo;
                CalRecord.CalibrationInfo.IsCalculation = true;
            }
            if (CalRecord.AsLeftData != null)
            {
                CalRecord.AsLeftData.UUTInfo = CalRecord.UUTInfo;
                CalRecord.CalibrationInfo.IsCalculation = true;
            }
            #endregion
            #region 所有按钮
            // The no-pass section opens on load only when the saved record already has no-pass
            // text.
            if (!string.IsNullOrEmpty(CalRecord.CalibrationInfo.NoPassContent))
                IsShowNoPassContent = true;
            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, CalRecord, View, null);
            //管理实验室信息
            ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, CalRecord, View);
            ManageTestDataCommand = new ManageTestDataCommandTM(this);
            ManageMeasurementStandarInfoCommand = new ManageMeasurementStandardInfoCommandTM(_uiVisualizer, CalRecord, this.View, CalRecord.UUTConfiguration.UUTTypeID);
            #endregion
        }

        /// <summary>
        /// 数据单绑定执行方法
        /// </summary>
        public override void FormLoad()
        {
            // Both data sets receive the global accuracy grades, and the two flags record which
            // data sets exist for the view.
            AneroidBarometerInfo info = CalRecord.UUTInfo as AneroidBarometerInfo;
            if (CalRecord.AsFoundData != null)
            {
                CalRecord.AsFoundData.AccuracyGrades = GlobalParam.Instance.AneroidBarometer.Accuracy;
                IsAsFoundDataHasValue = true;
            }
            else
                IsAsFoundDataHasValue = false;
            if (CalRecord.AsLeftData != null)
            {
                CalRecord.AsLeftData.AccuracyGrades = GlobalParam.Instance.AneroidBarometer.Accuracy;
                IsAsLeftDataHasValue = true;
            }
            else
                IsAsLeftDataHasValue = false;

            if (info != null)
            {
                // Subtype and service condition are re-pointed by ID to the lookup list instances;
                // either becomes null when its ID is not in the list.
                info.AneroidBarometerType = AneroidBarometerTypeList.Where(t => t.ID == info.AneroidBarometerType.ID).FirstOrDefault();
                info.ServiceCondition = ServiceConditionList.Where(t => t.ID == info.ServiceCondition.ID).FirstOrDefault();
            }
            // Test items are initialised after the base load, as-found first and then as-left;
            // InitialTestItem skips a null data set.
            base.FormLoad();
            InitialTestItem(CalRecord.AsFoundData);
            InitialTestItem(CalRecord.AsLeftData);
        }
        /// <summary>
        /// 计算方法
        /// </summary>
        protected override void Calculate()
        {
            // Both data sets take the globally configured calculation method before the base
            // calculation runs; a null data set is ignored.
            RefreshCalculationMethod(CalRecord.AsFoundData as JJG272_2024_TestData);
            RefreshCalculationMethod(CalRecord.AsLeftData as JJG272_2024_TestData);
            base.Calculate();
        }
        /// <summary>
        /// 重载计算方法_检定结果闪烁不对
        /// </summary>
        /// <param name="isShowMessage"></param>
        /// <returns></returns>
        public override Boolean Calculate(Boolean isShowMessage)
        {
            // Manually entered temperature coefficients are parsed before the base calculation so
            // it sees the numeric value.
            ParseTemperatureCoefficient(CalRecord.AsFoundData as JJG272_2024_TestData);
            ParseTemperatureCoefficient(CalRecord.AsLeftData as JJG272_2024_TestData);
            Boolean result = base.Calculate(isShowMessage);
            if (result)
            {
                // The expander opens when there is no-pass text or the user edited it, and the
                // content visibility follows it.
                IsShowNoPassExpander = !string.IsNullOrEmpty(CalRecord.CalibrationInfo.NoPassContent) || CalRecord.CalibrationInfo.IsUserEditNoPassContent;
                IsShowNoPassContent = IsShowNoPassExpander;
                // As-left data is preferred over as-found for the degrade decision, and the
                // degrade button shows when that data set does not pass.
                var testData = CalRecord.AsLeftData != null ? CalRecord.AsLeftData as JJG272_2024_TestData : CalRecord.AsFoundData as JJG272_2024_TestData;
                IsShowDegrade = !testData.GetIsDataCalcPass();
            }
            return result;
        }
        /// <summary>
        /// 解析温度系数
        /// </summary>
        /// <param name="testData"></param>
        private void ParseTemperatureCoefficient(JJG272_2024_TestData testData)
        {
            // Parsing happens only when the profile marks the coefficient as manually entered. It
            // uses double.TryParse with the current culture: "0.02" sets 0.02, while "abc" leaves
            // the previous coefficient unchanged.
            if (testData != null)
            {
                AneroidBarometerCalibrationProfile profile = testData.Profile as AneroidBarometerCalibrationProfile;
                if (profile != null && profile.IsManualInputTemperatureCoefficient)
                {
                    double temp;
                    if (double.TryParse(testData.TemperatureCoefficientString, out temp))
                    {
                        testData.TemperatureCoefficient = temp;
                    }
                }
            }
        }
        /// <summary>
        /// 刷新计算方法
        /// </summary>
        private void RefreshCalculationMethod(JJG272_2024_TestData testData)
        {
            // A null or non-JJG272_2024 data set is skipped.
            if (testData != null)
            {
                if (testData != null)
                    testData.CalculationMethod = GlobalParam.Instance.AneroidBarometer.CalculationMethod;
            }
        }
        /// <summary>
        /// 新检
        /// </summary>
        public override void NewCalibration()
        {
            // The base reset runs first, then the no-pass expander is hidden and the calibration
            // mode is taken from the global setting.
            base.NewCalibration();
            IsShowNoPassExpander = false;
            CalRecord.JJGCalibrationMode = GlobalParam.Instance.IsCalibrationMode;
        }
        /// <summary>
        /// 新建检定项目
        /// </summary>
        public override void NewCalibrationProfile()
        {
            // Returns without action when there is no test data or UUT info. The dialog edits a
            // clone of the current profile, so cancelling leaves the record's profile untouched.
            if (CalRecord.TestData == null)
                return;
            CalibrationProfileBase profile = CalRecord.TestData.Profile.Clone() as AneroidBarometerCalibrationProfile;
            if (CalRecord.UUTInfo == null)
                return;
            Cal2.DomainModel.UUT uut = CalRecord.UUTInfo.ConvertToUUT();
            bool isKeepTimePoints = true;
            bool isCalculated = false;
            if (CalRecord.CalibrationInfo != null)
            {
                // Time points are kept unless the result is Pass or UnPass and the data was
                // already marked as calculated. For example, a saved Pass record with
                // IsCalculation true opens the dialog with isKeepTimePoints false.
                if (CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.Pass || CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.UnPass)
                {
                    isCalculated = CalRecord.CalibrationInfo.IsCalculation;
                }
            }
            if (isCalculated)
                isKeepTimePoints = false;
            UUTCalProfileHelper helper = new UUTCalProfileHelper(uut, profile, true, isKeepTimePoints, MyViewWindow, "");
            //窗体取消编辑则返回
            if (!helper.IsOK)
                return;

            // On OK, the calculated flag is cleared and both data sets share the edited profile
            // object. Each data set is then reinitialised, as-left first and then as-found.
            profile = helper.Profile;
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

        #endregion
        #region private Method 

        /// <summary>
        /// 手动调整检定项目2020-03-16
        /// </summary>
        public void EditCalibrationItemsProfile()
        {
            // On OK, the flag is raised only for the duration of the refresh. This lets
            // InitialTestItem push the item list even into saved data, and later refreshes go back
            // to the normal rule.
            EditCalibrationItemListViewModel editVm = new EditCalibrationItemListViewModel(CalibrationItemList, IsEnableEdit);
            bool? diaResult = _uiVisualizer.ShowDialog("Cal2UI_CalibrationItemSettingsView", editVm, MyViewWindow);
            if (diaResult.HasValue && diaResult.Value)
            {
                IsManualInitialTestItem = true;
                ServiceConditionSelectionChanged();
                IsManualInitialTestItem = false;
            }
        }
        /// <summary>
        /// 高度修正
        /// </summary>
        public void NewAltitudeDifferenceCorrection()
        {
            // Edits the live profile of the record's test data rather than a copy, so OK writes
            // the six altitude-correction values straight into it.
            if (CalRecord.TestData == null)
                return;
            AneroidBarometerCalibrationProfile profile = CalRecord.TestData.Profile as AneroidBarometerCalibrationProfile;
            Cal2.DomainModel.UUT uut = CalRecord.UUTInfo.ConvertToUUT();
            bool isUserMediumDensity = true;
            if (CalRecord.CalibrationInfo != null)
            {
                // A record whose result is already Pass or UnPass keeps its test data: the profile
                // is reassigned but InitilizeProfile is skipped. Other records have their data
                // reinitialised.
                if (CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.Pass || CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.UnPass)
                {
                    isUserMediumDensity = false;
                }
            }
            AltitudeDifferenceCorrectionViewModel vm = new AltitudeDifferenceCorrectionViewModel(profile.IsEnableAltitudeCorrection, profile.DeltaH, profile.GravityAcceleration, profile.RelativeMolecularMass, true);
            // The dialog is seeded with the current enable flag, height difference, gravity and
            // molecular mass.
            bool? diaResult = _uiVisualizer.ShowDialog("Cal2UI_SoftwareBusiness_AltitudeDifferenceCorrectionView", vm);
            if (diaResult.HasValue && diaResult.Value)
            {
                profile.IsEnableAltitudeCorrection = vm.IsEnableAltitudeCorrection;
                profile.DeltaH = vm.DeltaH;
                profile.GravityAcceleration = vm.GravityAcceleration;
                profile.MediumDensity = vm.MediumDensity;
                profile.IsGasMediume = vm.IsGasMediume;
                profile.RelativeMolecularMass = vm.RelativeMolecularMass;
                if (CalRecord.AsLeftData != null)
                {
                    //刷新计算，确保原始值可以第一时间刷新
                    CalRecord.AsLeftData.Profile = profile;
                    if (isUserMediumDensity)
                        InitilizeProfile(CalRecord.AsLeftData);
                }
                if (CalRecord.AsFoundData != null)
                {
                    //刷新计算，确保原始值可以第一时间刷新
                    CalRecord.AsFoundData.Profile = profile;
                    if (isUserMediumDensity)
                        InitilizeProfile(CalRecord.AsFoundData);
                }
                // Recalculates after every accepted change, without showing a message, so derived
                // values refresh at once.
                Calculate(false);
            }
        }
        /// <summary>
        /// 精度等级根据产品宇数转换
        /// </summary>
        private void InitializeAccuracyList()
        {

        }

        /// <summary>
        /// 初始化测试数据
        /// </summary>
        /// <param name="data"></param>
        /// <param name="initialAllInfo">初始化测试数据，包括子类径向误差，判定限等信息</param>
        /// <returns></returns>
        public override TestDataBase InitializeData(TestDataBase data, Boolean initialAllInfo)
        {
            // The shared profile is rebuilt first, and set points are redivided only when
            // initialAllInfo is true. A null data set returns null, but the profile has still been
            // rebuilt.
            AneroidBarometerInfo pcInfo = CalRecord.UUTInfo as AneroidBarometerInfo;
            CalRecord.TestConfiguration.Profile = InitializeProfile(pcInfo, initialAllInfo);
            if (data != null)
            {
                TestDataType dataType = data.DataType;
                if (initialAllInfo)
                {
                    // A full initialisation replaces the data object and keeps only its DataType.
                    // A partial one keeps the object and refreshes only digits and status.
                    data = new JJG272_2024_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile);
                }
                data.DataType = dataType;
                // UUT digits come from resolution times the default estimated accuracy, rounded to
                // 7 places. For example, 0.1 × 0.5 gives 0.05 before GetDataDigits, and reference
                // values carry one more digit.
                data.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(Math.Round(pcInfo.Resolution * GlobalParam.Instance.AneroidBarometer.DefaultEstimatedAccuracy, 7));
                data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;
                data.TestResult = CalibrationRecordTestItemStatus.InCalibration;
                if (initialAllInfo)
                {
                    data.Profile = CalRecord.TestConfiguration.Profile;
                    InitilizeProfile(data);
                    InitialTestItem(data);
                }
            }
            return data;
        }

        /// <summary>
        /// Works like a full InitializeData but never redivides set points, since InitializeProfile
        /// is called with false.
        /// </summary>
        public override TestDataBase NewTestData(TestDataType dataType)
        {
            AneroidBarometerInfo pcInfo = CalRecord.UUTInfo as AneroidBarometerInfo;
            CalRecord.TestConfiguration.Profile = InitializeProfile(pcInfo, false);
            TestDataBase data = new JJG272_2024_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile);
            data.DataType = dataType;
            data.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(Math.Round(pcInfo.Resolution * GlobalParam.Instance.AneroidBarometer.DefaultEstimatedAccuracy, 7));
            data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;
            data.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            data.Profile = CalRecord.TestConfiguration.Profile;
            InitilizeProfile(data);
            InitialTestItem(data);
            return data;
        }

        /// <summary>
        /// 初始化测试项
        /// </summary>
        private void InitialTestItem(TestDataBase testdata)
        {
            // Builds CalibrationItemList from the record's own item config when present, otherwise
            // from the UUT configuration, always filtered to the UUT's service condition.
            if (testdata == null)
                return;
            JJG272_2024_TestData testData = testdata as JJG272_2024_TestData;
            AneroidBarometerInfo pcInfo = CalRecord.UUTInfo as AneroidBarometerInfo;
            if (CalRecord.CalibrationInfo.CalibrationItemConfig == null)
            {
                CalibrationItemList = new ObservableCollection<CalibrationItem>(CalRecord.UUTConfiguration.CalibrationItemList.Where(t => t.ServiceCondition == pcInfo.ServiceCondition));
                // A binary serialise/deserialise round trip stores a separate copy in the record,
                // so the record's config does not share item objects with CalibrationItemList.
                CalRecord.CalibrationInfo.CalibrationItemConfig = (ObservableCollection<CalibrationItem>)SerializerFactory.BinaryDeserialize(null, SerializerFactory.BinarySerialize(CalibrationItemList).GetBuffer());
            }
            else
                CalibrationItemList = new ObservableCollection<CalibrationItem>(CalRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.ServiceCondition == pcInfo.ServiceCondition));
            // If filtering the record's config yields nothing, the config is replaced. For
            // example, a config holding only condition-A items with the UUT switched to B is
            // reloaded from the UUT configuration and then holds only B items.
            if (CalibrationItemList == null || !(CalibrationItemList.Count > 0))
            {
                CalibrationItemList = new ObservableCollection<CalibrationItem>(CalRecord.UUTConfiguration.CalibrationItemList.Where(t => t.ServiceCondition == pcInfo.ServiceCondition));
                CalRecord.CalibrationInfo.CalibrationItemConfig = (ObservableCollection<CalibrationItem>)SerializerFactory.BinaryDeserialize(null, SerializerFactory.BinarySerialize(CalibrationItemList).GetBuffer());
            }
            if (testData != null)
            {
                // Items are pushed into the data only for a new record, for data without an ID, or
                // during a manual refresh.
                if ((IsNew || string.IsNullOrEmpty(testData.ID)) || IsManualInitialTestItem == true)
                {
                    testData.InitialCalibrationItems(IsNew, CalibrationItemList);
                }
            }
        }
        /// <summary>
        /// 初始化检定方案
        /// </summary>
        private AneroidBarometerCalibrationProfile InitializeProfile(AneroidBarometerInfo pInfo, Boolean isRedefiningDivideSetPoints)
        {
            // Starts from a new symmetric-division profile with the UUT range. If the record's
            // test data already has an aneroid profile, that object is reused instead and the new
            // one is discarded.
            AneroidBarometerCalibrationProfile profile = new AneroidBarometerCalibrationProfile();
            profile.Range = pInfo.Range;
            profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;

            if (CalRecord.TestData != null && CalRecord.TestData.Profile != null && CalRecord.TestData.Profile is AneroidBarometerCalibrationProfile)
            {
                profile = CalRecord.TestData.Profile as AneroidBarometerCalibrationProfile;
                profile.Range = pInfo.Range;
                // Redividing set points from the configuration happens only on request, so routine
                // refreshes keep the user's points.
                if (isRedefiningDivideSetPoints)
                {
                    profile.AutoDivideSetPoints(CalRecord.UUTConfiguration);
                }
            }
            // Test-item settings are initialised from the configuration and UUT info in both
            // cases.
            profile.InitializeTestItemProfile(CalRecord.UUTConfiguration, pInfo);
            return profile;
        }
        /// <summary>
        /// Resets the status to InCalibration and reinitialises the typed data's profile. It then
        /// sets up the pressure binding data and hides the no-pass expander, because the earlier
        /// results no longer apply.
        /// </summary>
        protected override void InitilizeProfile(TestDataBase data)
        {
            if (data == null)
                return;
            JJG272_2024_TestData jjg1033Data = data as JJG272_2024_TestData;
            data.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            if (jjg1033Data != null)
            {
                jjg1033Data.InitilizeProfile(true);
            }
            //绑定压力的数据初始化
            InitialBindingPressureData(jjg1033Data);
            IsShowNoPassExpander = false;
        }
        /// <summary>
        /// 重新初始化检定数据。仅新检时有效。
        /// </summary>
        private void RedoInitializeTestData(Boolean initialAllInfo)
        {
            // Only new records are rebuilt. Each existing data set is replaced by the
            // InitializeData result, and an absent one stays absent.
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

        #endregion
        #region 验证方法 主要判定信息部分
        /// <summary>
        /// 基本信息验证
        /// </summary>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public override Boolean ValidBaseInfo(ref String errorMessage)
        {
            // Collects every failure rather than stopping at the first, adding one "name + not
            // empty" line each with a CRLF. The base check's result can only be turned false here,
            // never back to true.
            Boolean isValid = true;
            //检查产品信息
            isValid = base.ValidBaseInfo(ref errorMessage);
            AneroidBarometerInfo info = CalRecord.UUTInfo as AneroidBarometerInfo;
            //UUT名称
            if (string.IsNullOrEmpty(info.UUTName))
            {
                isValid = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_UUTNAME") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            //被检表子类型
            if (info.AneroidBarometerType == null || info.AneroidBarometerType == AneroidBarometerType.Unknow)
            {
                isValid = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_UUTSUBTYPE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            //使用条件
            if (info.ServiceCondition == null || info.ServiceCondition == ServiceConditionType.Unknown)
            {
                isValid = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_USECONDITION") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            //压力范围
            if ((double.IsNaN(info.Range.Down.P) || double.IsNaN(info.Range.Up.P)) || info.Range.Down.Unit == null)
            {
                isValid = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            //分辨力
            if (double.IsNaN(info.Resolution) || info.Resolution <= 0)
            {
                isValid = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_RESOLUTION") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            //工作介质
            if (string.IsNullOrEmpty(info.WorkMeidum))
            {
                isValid = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_UUT_WORKMEDIUM") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            return isValid;
        }
        /// <summary>
        /// 检测项目绑定
        /// </summary>
        /// <param name="testDataBase"></param>
        /// <returns></returns>
        public override bool BindingTestItemWithCode(TestDataBase testDataBase)
        {
            // Binds the status of the coded appearance and other-check items to their plain
            // counterparts. It returns false when the data is not JJG272_2024_TestData.
            JJG272_2024_TestData testData = testDataBase as JJG272_2024_TestData;
            if (testData == null)
            {
                return false;
            }
            testData.TestItemOfAppearanceCheckWithCode.TestItemStatusBinding(() => testData.TestItemOfAppearanceCheck);
            testData.TestItemOfOtherCheckWithCode.TestItemStatusBinding(() => testData.TestItemOfOtherCheck);
            return true;
        }
        /// <summary>
        /// 解除检测项目绑定
        /// </summary>
        /// <param name="testDataBase"></param>
        protected override void UnBindingTestItemStatus(TestDataBase testDataBase)
        {
            // Reverses both bindings, silently skipping data of another type.
            JJG272_2024_TestData testData = testDataBase as JJG272_2024_TestData;
            if (testData != null)
            {
                testData.TestItemOfAppearanceCheckWithCode.TestItemStatusUnBinding();
                testData.TestItemOfOtherCheckWithCode.TestItemStatusUnBinding();
            }
        }
        #endregion
        #region 过程方法 
        /// <summary>
        /// 当UUT子类型变化时的处理
        /// </summary>
        private void UUTSubTypeSelectionChanged()
        {
            // Default ranges and resolutions by subtype: general 800–1060 with 1, precise 800–1060
            // with 0.5, highland 500–1030 with 2, diary or weekly barograph 870–1050 with 1, and
            // anything else 800–1060 with 1.
            AneroidBarometerInfo pcInfo = CalRecord.UUTInfo as AneroidBarometerInfo;
            if (pcInfo.AneroidBarometerType.ID == AneroidBarometerType.GeneralAneroidBarometer.ID)
            {
                pcInfo.Range.Down.P = 800;
                pcInfo.Range.Up.P = 1060;
                pcInfo.Resolution = 1;
            }
            else if (pcInfo.AneroidBarometerType.ID == AneroidBarometerType.PreciseAneroidBarometer.ID)
            {
                pcInfo.Range.Down.P = 800;
                pcInfo.Range.Up.P = 1060;
                pcInfo.Resolution = 0.5;
            }
            else if (pcInfo.AneroidBarometerType.ID == AneroidBarometerType.HighlandAneroidBarometer.ID)
            {
                pcInfo.Range.Down.P = 500;
                pcInfo.Range.Up.P = 1030;
                pcInfo.Resolution = 2;
            }
            else if (pcInfo.AneroidBarometerType.ID == AneroidBarometerType.DiaryAneroidBarograph.ID || pcInfo.AneroidBarometerType.ID == AneroidBarometerType.WeeklyAneroidBarograph.ID)
            {
                pcInfo.Range.Down.P = 870;
                pcInfo.Range.Up.P = 1050;
                pcInfo.Resolution = 1;
            }
            else
            {
                pcInfo.Range.Down.P = 800;
                pcInfo.Range.Up.P = 1060;
                pcInfo.Resolution = 1;
            }
            // Only the lower bound's unit is reset to hPa.
            pcInfo.Range.Down.Unit = PressureUnit.HPa;
            // A UUT object is built from the info when missing, because the default interval is
            // written onto it.
            if (pcInfo.UUT == null)
            {
                pcInfo.UUT = pcInfo.ConvertToUUT();
            }
            SetDefaultCalInterval(pcInfo.UUT);
            // New records are then fully rebuilt with redivided set points.
            RedoInitializeTestData(true);
        }

        /// <summary>
        /// 设置默认检定周期
        /// </summary>
        public virtual void SetDefaultCalInterval(Cal2.DomainModel.UUT uut)
        {
            // Uses the stored calibrating-period definition for this UUT when one exists, and
            // otherwise falls back to 12 months.
            CalibratingPeriodDefinition cp = CalibratingPeriodDAO.GetData(uut);
            if (cp != null)
            {
                uut.CalIntervalObject = cp.Value;
                uut.CalIntervalDateTypeObject = cp.DateType;
            }
            else
            {
                uut.CalIntervalObject = 12;
                uut.CalIntervalDateTypeObject = CalibrationIntervalDateType.Months;
            }
        }
        /// <summary>
        /// 使用条件方法
        /// </summary>
        private void ServiceConditionSelectionChanged()
        {
            // Rebuilds the item list for both data sets. The items reach the data only under
            // InitialTestItem's new, unsaved or manual conditions.
            InitialTestItem(CalRecord.AsFoundData);
            InitialTestItem(CalRecord.AsLeftData);
        }

        private void RangeTextChanged()
        {
            // Redivides set points and rebuilds both data sets, but only for new records.
            RedoInitializeTestData(true);

        }

        private void RangeUnitSelectionChanged()
        {
            AneroidBarometerInfo pcInfo = CalRecord.UUTInfo as AneroidBarometerInfo;
            // Range.Unit follows the lower bound's stored SUnit. The data objects are then kept,
            // while their profile and digits are refreshed without redividing set points.
            pcInfo.Range.Unit = Unit.GetUnit(pcInfo.Range.Down.SUnit);
            RedoInitializeTestData(false);
        }
        #endregion
    }
}
