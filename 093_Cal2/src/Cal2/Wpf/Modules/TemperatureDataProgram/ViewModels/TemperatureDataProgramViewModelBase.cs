/*
 * View-model base for a temperature calibration data screen that edits a group of calibration
 * records side by side, one per unit under test, with CalRecord (the first record) as the source
 * of the calibration info they all share. Records come from a calibration task, from one saved
 * record or from a saved group, and each path fills CalibrationRecords and then calls
 * InitializeBindingItem. That call picks CalRecord, the profile, the set-point view models and the
 * table titles, in that order. Calculate and Save first copy CalRecord's shared info onto every
 * record; the preview, print, export, certificate and upload commands call one of them before
 * producing output. Titles shown in the UI map back to record positions through DUTInfoTitles, and
 * subclasses fill the empty virtual hooks.
 */
namespace Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Text;
    using System.Linq;
    using System.Windows;
    using System.Windows.Data;
    using System.Windows.Forms;
    using System.Windows.Threading;
    using System.Data.SqlTypes;

    using System.ComponentModel.Composition;


    using Cal2.Core.Services;
    using Cal2.Core.Extensions;
    using Cal2.Util;
    
    using Cal2.MetrologyBase;
    using Cal2.MetrologyBase.Temperatures;
    using Cal2.UserPlugs.UserPlugsBase;
    using Cal2.Windows.Interfaces;
    using Cal2.DataAccess;
    using Cal2.DataAccess.Config;
    using Cal2.DataAccess.DataClass;
    using Cal2.Device.Base;
    using Cal2.DomainModel;
    using Cal2.DomainModel.Common;
    using Cal2.DomainModel.Uncertainty.EvaluationDatas;
    using Cal2.DomainModel.Uncertainty;

    using Cal2.DomainModel.TestConfiguration;
    using Cal2.DomainModel.TestConfiguration.TestProgram;
    using Cal2.DomainModel.Calibration;
    using Cal2.DomainModel.Calibration.UUTInfo;
    using Cal2.DomainModel.Calibration.Profiles;
    using Cal2.DomainModel.Calibration.Profiles.Temperature;
    using Cal2.DomainModel.Calibration.TestData;
    using Cal2.DomainModel.Calibration.TestData.Temperatures;
    using Cal2.DomainModel.Calibration.SetPointData;
    using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
    using Cal2.DomainModel.Calibration.CalibrationPoint;
    using Cal2.DomainModel.Temperatures;
    
    using Cal2.Wpf.ModuleBase;
    using Cal2.Wpf.ModuleBase.Localization;
    using Cal2.Wpf.ModuleBase.Configuration;
    using Cal2.Windows.Mvvm;
    using Cal2.Wpf.Business;
    using Cal2.Wpf.Modules.LabDevices.ViewModels;
    using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
    using Cal2.Wpf.Modules.DataProgramBase.DataStruct;
    using Cal2.Wpf.Modules.DataProgramBase.Controls;
    using Cal2.Wpf.Modules.DataCenter.ViewModels;
    using Cal2.Wpf.Modules.UUT.ViewModels;
    using Cal2.Wpf.Modules.UncertaintyCenter.ViewModels;
    using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels;
    using Cal2.Wpf.Business;
    using Cal2.Wpf.Business.Helper;
    using Cal2.Wpf.Business.ViewModels;
    using Cal2.Wpf.Business.Base.DataClass;

    using Cal2.Wpf.Business.Uncertainty;
    using Selbera.Domain;
    using Selbera.Domain.Thermology;
    using Cal2.Wpf.Business.Base.ViewModels;
    using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;
    using Unit = Selbera.Domain.Unit;
    using OfficeHelper = Cal2.Wpf.Business.OfficeHelper;


    /// <summary>
    /// Derived screens plug in through the empty virtual hooks (set-point data, test data sync, UUT
    /// defaults, test-data status) and can override TestDataViewModelList, RefreshCalInfoDeviceList
    /// and Calculate-related behaviour inherited from DataProgramViewModelBase.
    /// </summary>
    public abstract class TemperatureDataProgramViewModelBase : DataProgramViewModelBase
    {
        #region ============== 构造函数 ==============

        /// <summary>
        /// Starts in report mode, showing AsFound data and the first UUT (UUTIndex counts from 1).
        /// Every command property of this class is assigned here and only here, because their
        /// setters are private.
        /// </summary>
        public TemperatureDataProgramViewModelBase()
        {
            // The field carries the Import attribute, so composition fills it after construction;
            // every dialog in this class is opened through it.
            _uiVisualizer = null;
            _title = string.Empty;
            _IsAsLeftMode = false;
            _IsReportMode = true;
            _IsShowCalculationProcess = false;
            _IsSupportExportCalculationProcess = false;
            _UUTIndex = 1;
            _IsRoundTrip = false;

            // Each command forwards its parameter to a private or virtual handler below; the typed
            // commands expect the bound item (a set-point view model or a UUT title string).
            SelectTemperatureReferenceCommand = new DelegateCommand<TemperatureSetPointDataViewModel>(SelectTemperatureReference);
            SelectElectricityReferenceCommand = new DelegateCommand<TemperatureSetPointDataViewModel>(SelectElectricityReference);
            RefreshExUncertaintyCommand = new DelegateCommand<TemperatureSetPointDataViewModel>(RefreshExUncertainty);
            RefreshSwitchExUncertaintyCommand = new DelegateCommand<TemperatureSetPointDataViewModel>(RefershSwitchExUncertainty);
            SelectOtherCalibrationDeviceCommand = new DelegateCommand(SelectOtherCalibrationDevice);
            OpenConversionCommand = new DelegateCommand<object>(OpenConversion);
            EditUUTCommand = new DelegateCommand<string>(EditUUT);
            DeleteCalRecordCommand = new DelegateCommand<string>(DeleteCalRecord);
            PreviewRecordCommand = new DelegateCommand<string>(PreviewRecord);
            PrintRecordCommand = new DelegateCommand<string>(PrintRecord);
            ExportRecordCommand = new DelegateCommand<string>(ExportRecord);
            PreviewCertCommand = new DelegateCommand<string>(PreviewCert);
            BuildCertCommand = new DelegateCommand<string>(BuildCert);
            ManageTestDataCommand = new DelegateCommand(ManageTestData);
            ActivateCommand = new DelegateCommand(FormLoad);
            SwitchDataModeCommand = new DelegateCommand(SwitchDataMode);
            ManageLabInfoCommand = new DelegateCommand(ManageLabInfo);
            ExportCalculationProcessCommand = new DelegateCommand<object>(ExportCalculationProcess);
            ShowCalculationProcessCommand = new DelegateCommand(ShowCalculationProcess);
            // The parameter is an object whose ToString must be "Last" or "Next" for
            // ModifyUUTIndex to move; any other value only refreshes the error line.
            ModifyUUTIndexCommand = new DelegateCommand(new Action<object>(ModifyUUTIndex));
            ShowHistoryLogCommand = new DelegateCommand(ShowHistoryLog);
            OpenUncertaintyManagementCommand = new DelegateCommand<object>(OpenUncertaintyManagement);
            SetDefaultValueCommand = new DelegateCommand(SetDefaultValue);

            // Both collections start empty and are filled in place by the Create and Initialize
            // methods, so bindings keep the same instances.
            DUTInfoTitles = new ObservableCollection<DUTInfoTitle>();
            CalibrationRecords = new ObservableCollection<CalibrationRecord>();
            // Copies the shared unit array into a new list, so changes made through this property
            // leave the static array unchanged.
            TemperatureUnitList = new List<Unit>(TemperatureUnitCollection.Units.UnitsArrayKCF);
            // Reads the global option once; later changes to GlobalParam do not reach this
            // property unless it is set again.
            IsEnableTemperatureRecordResetDefault = GlobalParam.Instance.IsEnableTemperatureRecordResetDefault;
        }
        #endregion ===========================================

        #region ============== 命令定义 ===============
        public IDelegateCommand SelectTemperatureReferenceCommand { get; private set; }

        public IDelegateCommand SelectElectricityReferenceCommand { get; private set; }

        public IDelegateCommand RefreshExUncertaintyCommand { get; private set; }

        public IDelegateCommand RefreshSwitchExUncertaintyCommand { get; private set; }

        public IDelegateCommand SelectOtherCalibrationDeviceCommand { get; private set; }

        public IDelegateCommand OpenConversionCommand { get; private set; }

        /// <summary>
        /// 编辑DUT
        /// </summary>
        public IDelegateCommand EditUUTCommand { get; private set; }


        /// <summary>
        /// 删除记录
        /// </summary>
        public IDelegateCommand DeleteCalRecordCommand { get; private set; }
        /// <summary>
        /// 对记录生成的证书进行预览
        /// </summary>
        public IDelegateCommand PreviewCertCommand { get; private set; }
        /// <summary>
        /// 对当前证书生成证书
        /// </summary>
        public IDelegateCommand BuildCertCommand { get; private set; }
        /// <summary>
        /// 预览记录
        /// </summary>
        public IDelegateCommand PreviewRecordCommand { get; private set; }
        /// <summary>
        /// 打印记录
        /// </summary>
        public IDelegateCommand PrintRecordCommand { get; private set; }
        /// <summary>
        /// 导出记录
        /// </summary>
        public IDelegateCommand ExportRecordCommand { get; private set; }

        /// <summary>
        /// 管理测试数据
        /// </summary>
        public IDelegateCommand ManageTestDataCommand { get; private set; }

        public IDelegateCommand ActivateCommand { get; private set; }

        public IDelegateCommand SwitchDataModeCommand { get; private set; }


        /// <summary>
        /// 管理实验室信息
        /// </summary>
        public IDelegateCommand ManageLabInfoCommand { get; private set; }


        /// <summary>
        /// 导出不确定度及不确定度计算过程
        /// </summary>
        public IDelegateCommand ExportCalculationProcessCommand { get; private set; }

        /// <summary>
        /// 展示计算过程
        /// </summary>
        public IDelegateCommand ShowCalculationProcessCommand { get; private set; }

        /// <summary>
        ///  修改UUT
        /// </summary>
        public IDelegateCommand ModifyUUTIndexCommand { get; private set; }

        public IDelegateCommand ShowHistoryLogCommand { get; private set; }

        /// <summary>
        /// 打开不确定度管理
        /// </summary>
        public IDelegateCommand OpenUncertaintyManagementCommand { get; private set; }
        public IDelegateCommand SetDefaultValueCommand { get; private set; }
        #endregion ===========================================

        #region ============== 属性定义 ===============
        /// <summary>
        /// A public field rather than a property, so the composition container writes it directly;
        /// bindings do not get change notification for it.
        /// </summary>
        [Import]
        public IUIVisualizer _uiVisualizer;

        //  界面标题
        string _title;
        /// <summary>
        /// Bound window title; set by the screen that derives from this class.
        /// </summary>
        public string Title
        {
            get { return _title; }
            set { SetPropertyValue(ref _title, value, "Title"); }
        }

        ObservableCollection<DUTInfoTitle> _DUTInfoTitles;
        /// <summary>
        /// One entry per record, in the same order as CalibrationRecords, built by InitializeTable;
        /// GetUUTTileIndex relies on that shared order.
        /// </summary>
        public ObservableCollection<DUTInfoTitle> DUTInfoTitles
        {
            get { return _DUTInfoTitles; }
            set { SetPropertyValue(ref _DUTInfoTitles, value, "DUTInfoTitles"); }
        }

        bool _IsAsLeftMode;
        /// <summary>
        /// 是否是AsLeft模式
        /// </summary>
        public bool IsAsLeftMode
        {
            // Chooses which data set the chart, ClearTestData, CopyTestData and SetDefaultValue
            // work on: true means AsLeft, false means AsFound.
            get { return _IsAsLeftMode; }
            set { SetPropertyValue(ref _IsAsLeftMode, value, "IsAsLeftMode"); }
        }

        bool _IsReportMode;
        /// <summary>
        /// 工作模式
        /// 检定/校准模式、报告模式
        /// </summary>
        public bool IsReportMode
        {
            // Defaults to true in the constructor; task creation and SetDefaultValue force it to
            // false, and SwitchDataMode toggles it.
            get { return _IsReportMode; }
            set { SetPropertyValue(ref _IsReportMode, value, "IsReportMode"); }
        }

        bool _IsShowCalculationProcess;
        /// <summary>
        /// 显示计算过程
        /// </summary>
        public bool IsShowCalculationProcess
        {
            get { return _IsShowCalculationProcess; }
            // Uses the expression overload of SetPropertyValue, so the property name comes from
            // the lambda instead of a string.
            set { base.SetPropertyValue(ref _IsShowCalculationProcess, value, () => IsShowCalculationProcess); }
        }
        /// <summary>
        /// 是否支持导出不确定度计算过程
        /// </summary>
        bool _IsSupportExportCalculationProcess;
        /// <summary>
        /// 是否支持导出不确定度计算过程
        /// </summary>
        public bool IsSupportExportCalculationProcess
        {
            // Flag for subclasses; nothing in this class sets it past the constructor's false.
            get { return _IsSupportExportCalculationProcess; }
            set { base.SetPropertyValue(ref _IsSupportExportCalculationProcess, value, () => IsSupportExportCalculationProcess); }
        }

        bool _IsEnableTemperatureRecordResetDefault = false;
        public bool IsEnableTemperatureRecordResetDefault
        {
            // Initialised from the global option in the constructor; the field initialiser's false
            // is overwritten there.
            get { return _IsEnableTemperatureRecordResetDefault; }
            set { base.SetPropertyValue(ref _IsEnableTemperatureRecordResetDefault, value, () => IsEnableTemperatureRecordResetDefault); }
        }
        public override bool CanBuildCertificate
        {
            get
            {
                // True when at least one record has been calculated and is past InCalibration.
                // Example: one record calculated with Pass and another still InCalibration gives
                // true; all records InCalibration, or a null collection, gives false.
                return (CalibrationRecords != null) ? CalibrationRecords.Any(r => r.CalibrationInfo.IsCalculation
                                                   && r.CalibrationInfo.CalibrationResult != CalibrationRecordTestItemStatus.InCalibration) : false;
            }
        }

        public virtual bool IsEnableCoefficient
        {
            // Reads the global option on every access, so it tracks live changes to GlobalParam.
            get { return GlobalParam.Instance.IsEnableCoefficient; }
        }

        public bool IsConSTSoftware
        {
            // Compares the product info's company with one CompanyName member; evaluated on each
            // read.
            get { return ACalProductInfo.Company == CompanyName.ConST; }
        }
        public int UUTIndex
        {
            // 1-based position of the UUT whose error line is shown; ModifyUUTIndex keeps it
            // between 1 and CalibrationRecords.Count, but the setter itself does not clamp.
            get { return _UUTIndex; }
            set { SetPropertyValue(ref _UUTIndex, value, "UUTIndex"); }
        }
        int _UUTIndex;

        TemperatureTestDataViewModel _AsFoundTestDataViewModel;
        /// <summary>
        /// AsFound测试数据集合 
        /// </summary>
        public TemperatureTestDataViewModel AsFoundTestDataViewModel
        {
            // Either test-data view model may be null; every loop over TestDataViewModelList
            // checks each entry before use.
            get { return _AsFoundTestDataViewModel; }
            set { SetPropertyValue(ref _AsFoundTestDataViewModel, value, "AsFoundTestDataViewModel"); }
        }

        TemperatureTestDataViewModel _AsLeftTestDataViewModel;
        /// <summary>
        ///  AsLeft测试数据集合
        /// </summary>
        public TemperatureTestDataViewModel AsLeftTestDataViewModel
        {
            get { return _AsLeftTestDataViewModel; }
            set { SetPropertyValue(ref _AsLeftTestDataViewModel, value, "AsLeftTestDataViewModel"); }
        }

        // 测试数据集合
        public virtual List<TemperatureTestDataViewModel> TestDataViewModelList
        {
            get
            {
                // Builds a new list on every read, always with two entries, AsFound first and
                // AsLeft second; entries can be null, so callers must test each one.
                return new List<TemperatureTestDataViewModel>() { AsFoundTestDataViewModel, AsLeftTestDataViewModel };
            }
        }

        /// <summary>
        /// 校准记录集合
        /// </summary>
        ObservableCollection<CalibrationRecord> _CalibrationRecords;
        public ObservableCollection<CalibrationRecord> CalibrationRecords
        {
            // Position 0 becomes CalRecord in InitializeCalRecord, so its calibration info is what
            // SynchronousCalibrationInfo copies to all other records.
            get { return _CalibrationRecords; }
            set { SetPropertyValue(ref _CalibrationRecords, value, "CalibrationRecords"); }
        }

        bool _IsRoundTrip;
        public bool IsRoundTrip
        {
            // Derived from the profile's point division method in the Profile setter; true means
            // symmetric (round-trip) points.
            get { return _IsRoundTrip; }
            set { SetPropertyValue(ref _IsRoundTrip, value, "IsRoundTrip"); }
        }

        CalibrationProfileBase _Profile;
        /// <summary>
        /// 校准方案
        /// </summary>
        public CalibrationProfileBase Profile
        {
            get { return _Profile; }
            // Assigning a new profile also updates the set-point unit and the round-trip flag;
            // assigning the same profile again changes nothing.
            set
            {
                // The block runs only when SetPropertyValue reports a change. IsRoundTrip becomes
                // true only when the profile's PointDivisionMethod is Symmetric; the cast expects
                // a TemperatureCalibrationProfile.
                if (SetPropertyValue(ref _Profile, value, "Profile"))
                {
                    SetPointUnit = TemperatureTestData.GetSetPointUnit(value);
                    IsRoundTrip = (Profile as TemperatureCalibrationProfile).PointDivisionMethod == CalibrationPointDivisionMethod.Symmetric;
                }
            }
        }

        List<Unit> _TemperatureUnitList;
        public List<Unit> TemperatureUnitList
        {
            // List of temperature units offered to the view, copied once in the constructor.
            get { return _TemperatureUnitList; }
            set { SetPropertyValue(ref _TemperatureUnitList, value, "TemperatureUnitList"); }
        }

        string _SetPointUnit;
        /// <summary>
        /// 设定点单位
        /// </summary>
        public string SetPointUnit
        {
            // Set from the profile in the Profile setter through
            // TemperatureTestData.GetSetPointUnit.
            get { return _SetPointUnit; }
            set { SetPropertyValue(ref _SetPointUnit, value, "SetPointUnit"); }
        }

        public string TaskID
        {
            get
            {
                // The task ID comes from the first record only; records built from one task all
                // receive the same ID in InitializeCalibrationRecordByCalTask. An empty collection
                // gives an empty string, which is what RefreshTaskStatus then receives.
                if (CalibrationRecords != null && CalibrationRecords.Count > 0)
                    return CalibrationRecords[0].TemperatureTaskID;
                return string.Empty;
            }
        }
        ObservableCollection<CalibrationDeviceInfo> _CalibrationDeviceList;
        /// <summary>
        /// 校准记录表中，校准设备信息列表
        /// </summary>
        public ObservableCollection<CalibrationDeviceInfo> CalibrationDeviceList
        {
            // RefreshCalInfoDeviceList replaces this collection with a new one on each run instead
            // of editing it.
            get { return _CalibrationDeviceList; }
            set { SetPropertyValue(ref _CalibrationDeviceList, value, () => CalibrationDeviceList); }
        }

        ListCollectionView _GroupedCalibrationDeviceList;
        public ListCollectionView GroupedCalibrationDeviceList
        {
            // Grouping view over CalibrationDeviceList by DeviceTypeStr, so temperature
            // references, electrical references and peripheral devices show as separate groups.
            get { return _GroupedCalibrationDeviceList; }
            set { SetPropertyValue(ref _GroupedCalibrationDeviceList, value, () => GroupedCalibrationDeviceList); }
        }
        /// <summary>
        /// 新的溯源体系是否可用
        /// </summary>
        public bool IsShowNewUncertaintySystem
        {
            // Both conditions must hold: the new uncertainty system is enabled globally and
            // GetTrialUncertaintyLevel returns 1.
            get { return GlobalParam.Instance.IsEnableNewUncertaintySystem && GlobalParam.GetTrialUncertaintyLevel() == 1; }
        }
        #endregion ===========================================


        #region ============== 公共方法 ===============
        /// <summary>
        /// Fills CalRecord's calibration info with defaults for a new record: norms from the UUT
        /// configuration, environment from the database, the logged-in user as verifier, no auditor
        /// and the verifier's default lab.
        /// </summary>
        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            base.InitializeCalibrationRecord(record);

            //设置默认环境信息
            CalRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
            // Wraps each configured norm in a SerializableIndustryNorm; the source collection is
            // read by position through ToList on each pass.
            for (int i = 0; i < CalRecord.UUTConfiguration.IndustryNorms.Count; i++)
            {
                SerializableIndustryNorm norm = new SerializableIndustryNorm(CalRecord.UUTConfiguration.IndustryNorms.ToList()[i]);
                CalRecord.CalibrationInfo.IndustryNormList.Add(norm);
            }
            // Selects the first norm as the default code and name; with no norms configured the
            // code and name keep whatever they held.
            if (CalRecord.CalibrationInfo.IndustryNormList != null && CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                CalRecord.CalibrationInfo.IndustryNormCode = CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                CalRecord.CalibrationInfo.IndustryNormName = CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }
            GlobalDAO.GetEnvironmentInfo(CalRecord.CalibrationInfo);
            CalRecord.CalibrationInfo.CertificateNo = "";
            CalRecord.CalibrationInfo.Verifier = GlobalParam.Instance.LoginUser.FullName;
            CalRecord.CalibrationInfo.Auditor = null;
            // The lab is looked up by the logged-in user's NewUserID, so a user without a default
            // lab leaves LabInfo as the lookup returns it.
            CalRecord.CalibrationInfo.LabInfo = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);
            // Copies the configured items into a new collection, so editing the record's item list
            // does not change the UUT configuration's list; a null list gives an empty collection.
            CalRecord.CalibrationInfo.CalibrationItemConfig = (CalRecord.UUTConfiguration.CalibrationItemList != null) ? new ObservableCollection<CalibrationItem>(CalRecord.UUTConfiguration.CalibrationItemList) : new ObservableCollection<CalibrationItem>();
        }

        /// <summary>
        /// A single record opens as a group of that one record
        /// </summary>
        public override void CreateByCalibrationRecord(CalibrationRecord record)
        {
            // Routes the single-record case through the group overload so both share one setup
            // path.
            CreateByCalibrationRecord(new ObservableCollection<CalibrationRecord> { record });
        }

        /// <summary>
        /// 记录集合
        /// </summary>
        public override void CreateByCalibrationRecord(ObservableCollection<CalibrationRecord> records)
        {
            // A null group leaves the screen and IsNew untouched.
            if (records == null)
                return;
            // Marks the records as already stored, so FormLoad takes the start date from the
            // record and Save logs an edit instead of a creation.
            IsNew = false;
            //1、初始化基本信息
            var recordList = records.OrderBy(t => t.UUTInfo.SequenceNumber);
            foreach (var record in recordList)
            {
                // Older records without a test configuration get one built from their UUT
                // configuration with an empty base profile, so later code can read
                // TestConfiguration without null checks.
                if (record.TestConfiguration == null)
                {
                    record.TestConfiguration = new TestProgramConfiguration();
                    record.TestConfiguration.Configuration = record.UUTConfiguration;
                    record.TestConfiguration.UUTType = record.UUTConfiguration.CurrentUUTType;
                    record.TestConfiguration.Profile = new CalibrationProfileBase();
                }
                // An Unknow business type is treated as Verification, matching CreateCalRecord.
                if (record.CalibrationInfo.BusinessType == BusinessType.Unknow)
                    record.CalibrationInfo.BusinessType = BusinessType.Verification;

                if (record.CalibrationInfo.IndustryNormList != null && record.CalibrationInfo.IndustryNormList.Count > 0)
                {
                    record.CalibrationInfo.IndustryNormCode = record.CalibrationInfo.IndustryNormList[0].Code;
                    record.CalibrationInfo.IndustryNormName = record.CalibrationInfo.IndustryNormList[0].Name;
                } 

                // Any stored AsFound or AsLeft data marks the record as calculated, which
                // CanBuildCertificate and the certificate commands require.
                if (record.AsFoundData != null || record.AsLeftData != null)
                        record.CalibrationInfo.IsCalculation = true;
                CalibrationRecords.Add(record);
            }
            //2、显示各记录的信息到窗口，基本信息、校准设备、测量标准信息。
            InitializeBindingItem();
            RefreshCalInfoDeviceList();
            IsAsLeftMode = false;            
            // Recreated after binding so the command targets the CalRecord chosen by
            // InitializeCalRecord.
            ManageMeasurementStandarInfoCommand = new ManageMeasurementStandardInfoCommandTM(_uiVisualizer, CalRecord, View, CalRecord.UUTConfiguration.UUTTypeID);
        }

        /// <summary>
        /// 根据校准任务，生成记录。
        /// </summary>
        /// <param name="record">校准记录生成后存放记录的地方</param>
        /// <param name="task">校准任务</param>
        /// <returns>成功返回true。失败返回false</returns>
        public override bool InitializeCalibrationRecordByCalTask(CalibrationRecord record, TemperatureCalTask task)
        {
            // Returns false without changing anything when the task has no profile or no UUTs.
            if (record == null || task == null || task.CalProfile == null || task.UUTList == null || task.UUTList.Count == 0)
                return false;
            //初始化环境状态等信息、不同仪器不相同，使用流程相似。
            record.UUTInfo = task.UUTList.FirstOrDefault();
            InitializeCalibrationRecord(record);
            //传递送检日期到各部份有些传递到校准记录、有些传递到数据里
            InitializeCalibrationRecordDate(task);

            //进入记录
            //设置校准方案
            Profile = task.CalProfile;
            //添加校准记录。单只流程生成，直接用record
            foreach (var uut in task.UUTList)
            {
                CalibrationRecord createRecord = CreateCalRecord(uut, task);
                // A null UUT yields no record, so the group can hold fewer records than
                // task.UUTList.
                if (createRecord != null)
                {
                    createRecord.TemperatureTaskID = task.TaskID;
                    CalibrationRecords.Add(createRecord);
                }
            }

            // InitializeBindingItem makes the first newly created record the CalRecord.
            InitializeBindingItem();
            RefreshCalInfoDeviceList();
            IsAsLeftMode = false;
            // All records of this task share one batch number, so they stay grouped together.
            InitializeRecordTestBatchNo();
            RefreshCalInfoMeasurementStandardList();
            // Switches the screen into data entry instead of report view.
            IsReportMode = false;
            // The result is the save result, so a failed validation or database write makes the
            // whole task setup return false although the records stay in the collection.
            return Save(false);
        }

        /// <summary>
        /// Builds one unsaved record for a UUT of the task; returns null when either argument is
        /// null.
        /// </summary>
        private CalibrationRecord CreateCalRecord(UUTBaseInfo uutInfo, TemperatureCalTask task)
        {
            if (uutInfo == null || task == null)
                return null;

            CalibrationRecord createRecord = new CalibrationRecord();
            // The subclass hook runs before the UUT is attached, so defaults it writes land in the
            // same object the record then holds.
            InitializeUUTInfoFromTask(uutInfo, task);
            createRecord.UUTInfo = uutInfo;
            createRecord.CalibrationInfo = new CalibrationInfo();
            createRecord.CalibrationInfo.CertificateNo = "";
            // Task business type wins unless it is Unknow, which maps to Verification.
            createRecord.CalibrationInfo.BusinessType = (task.BusinessType == BusinessType.Unknow) ? BusinessType.Verification : task.BusinessType;
            createRecord.CalibrationInfo.AuditStatus = null;
            createRecord.CalibrationInfo.UploadStatus = null;
            createRecord.CalibrationInfo.UploadDate = null;
            createRecord.CalibrationInfo.ReceivedDate = uutInfo.ReceivedDate;

            // The test solution comes from the first point of the first test item; a profile with
            // no items or points leaves the code and name unset.
            var firstTestItem = (Profile as TemperatureCalibrationProfile).TestItems.FirstOrDefault();
            if (firstTestItem != null && firstTestItem.Points != null)
            {
                var calPoint = firstTestItem.Points.FirstOrDefault();
                if (calPoint != null && calPoint.SelectedTestSolution != null)
                {
                    createRecord.CalibrationInfo.TestSolutionCode = calPoint.SelectedTestSolution.Code;
                    createRecord.CalibrationInfo.TestSolutionName = calPoint.SelectedTestSolution.Name;
                }
            }

            createRecord.CalibrationInfo.CalFee = uutInfo.CalFee;
            createRecord.TestConfiguration = new TestProgramConfiguration();
            createRecord.TestConfiguration.Profile = Profile;

            // Copies CalRecord's norms, environment, dates, interval, people, lab, device and
            // standard lists into the new record, so CalRecord must already be initialised.
            SynchronousCalibrationInfo(createRecord);
            // The task profile's calibration place overrides the lab's place only when it is not
            // empty and a lab is set.
            if (createRecord.CalibrationInfo.LabInfo != null && !string.IsNullOrEmpty(task.CalProfile.CalPlace))
                createRecord.CalibrationInfo.LabInfo.CalPlace = task.CalProfile.CalPlace;

            // Only AsFound data is created; AsLeftData stays null, so Calculate takes the result
            // from AsFound.
            createRecord.AsFoundData = GetNewTestData(uutInfo);

            //更新编号
            SnHelper.SetRecordNo(createRecord, null);
            // When the number service assigns nothing, the record number becomes "?" so it is
            // never empty.
            if (string.IsNullOrEmpty(createRecord.CalibrationInfo.RecordNo))
            {
                createRecord.CalibrationInfo.RecordNo = "?";
            }
            return createRecord;
        }

        /// <summary>
        /// 根据校准任务传递的数据、初始化UUT信息的默认值。
        /// </summary>
        protected virtual void InitializeUUTInfoFromTask(UUTBaseInfo uutInfo, TemperatureCalTask task)
        {
        }

        /// <summary>
        /// 根据校准任务，
        /// 每个描述的日期跟校准任务表传递的日期要统一，这样才好生成任务的周期计划。
        /// 检定日期可能为空！
        /// </summary>
        /// <param name="task"></param>
        private void InitializeCalibrationRecordDate(TemperatureCalTask task)
        {
            // Without a current record or its info there is nothing to date, and the method
            // returns.
            if (CalRecord == null || CalRecord.CalibrationInfo == null)
                return;

            // Interval data is set first because the due-date calculation below reads
            // CalIntervalValue and CalIntervalDateTypeObject.
            InitializeCalibrationInterval();

            // Uses the task's date when given, otherwise now; a null task also falls back to now.
            CalRecord.CalibrationInfo.CalibrationDate = (task != null) ? (task.CalDate ?? DateTime.Now) : DateTime.Now;
            // The verification date starts empty and is filled later, for example from the stored
            // info reloaded in PreviewRecod.
            CalRecord.CalibrationInfo.VerificationDate = null;
            
            //送检日期还是保留默认值为当前时间、需要在去具体程序中获取任务传递的数据

            CalRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();

            // DueDate is computed from the calibration date, the interval value and the interval
            // date type; CalIntervalValue must hold a value here because .Value is read.
            CalRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(
                CalRecord.CalibrationInfo.CalibrationDate,
                CalRecord.CalibrationInfo.CalIntervalValue.Value,
                CalRecord.CalibrationInfo.CalIntervalDateTypeObject);
        }

        /// <summary>
        /// 初始化记录
        /// </summary>
        protected virtual void InitializeCalRecord()
        {
            // The first record becomes CalRecord; an empty collection leaves CalRecord as it was.
            if (CalibrationRecords != null && CalibrationRecords.Count > 0)
            {
                CalRecord = CalibrationRecords[0];
            }
        }
        /// <summary>
        /// 初始化当前Profile.
        /// </summary>
        protected void InitilizePorfile()
        {
            // AsLeft data's profile takes precedence over AsFound's; when the record has neither,
            // Profile keeps its current value.
            if (CalRecord.AsLeftData != null)
            {
                Profile = CalRecord.AsLeftData.Profile;
            }
            else if (CalRecord.AsFoundData != null)
            {
                Profile = CalRecord.AsFoundData.Profile;
            }
            // A non-null profile is cast to TemperatureCalibrationProfile and its reference and
            // measurement-standard settings are pushed to its task set points.
            if (Profile!=null)
            {
                (Profile as TemperatureCalibrationProfile).UpdateReferenceToTaskSetPoint();
                (Profile as TemperatureCalibrationProfile).UpdateMeasurementStandardToTaskSetPoint();
            }
        }

        /// <summary>
        /// 更新测试数据中的方案信息
        /// </summary>
        /// <param name="profile"></param>
        protected void RefreshTestDataPorfile(CalibrationProfileBase profile)
        {
            // Setting Profile also updates SetPointUnit and IsRoundTrip before the profile is
            // pushed into the test data.
            Profile = profile;
            RefreshTestDataPorfile();
        }


        /// <summary>
        /// 更新测试数据中的方案信息
        /// </summary>
        protected void RefreshTestDataPorfile()
        {
            // Points every record's AsFound and AsLeft data at the current Profile, so
            // calculations after a reference change use the same profile object.
            if (CalibrationRecords == null || CalibrationRecords.Count == 0)
                return;

            foreach (CalibrationRecord record in CalibrationRecords)
            {
                if (record.AsFoundData != null)
                {
                    record.AsFoundData.Profile = Profile;
                }
                if (record.AsLeftData != null)
                {
                    record.AsLeftData.Profile = Profile;
                }
            }
        }

        /// <summary>
        /// 初始化各个设定点的信息
        /// </summary>
        protected virtual void InitializeSetPointDatas()
        {
        }

        /// <summary>
        /// 初始化记录的批号
        /// </summary>
        private void InitializeRecordTestBatchNo()
        {
            // Nothing to stamp when there are no records.
            if (CalibrationRecords == null || CalibrationRecords.Count == 0)
                return;

            // One local timestamp to the second is taken once, so every record gets the same batch
            // number even if the loop crosses a second boundary.
            var batchno = DateTime.Now.ToString("yyyyMMddHHmmss");
            foreach (var record in CalibrationRecords)
            {
                record.TestBatchNo = batchno;
            }
        }


        /// <summary>
        /// 初始化表格
        /// </summary>
        protected void InitializeTable()
        {
            // Cleared first, so an empty record set leaves an empty table instead of stale titles.
            DUTInfoTitles.Clear();

            if (CalibrationRecords == null || CalibrationRecords.Count == 0)
                return;

            for (int i = 0; i < CalibrationRecords.Count; i++)
            {
                // The task's own index is preferred; otherwise the 1-based position is used.
                // Example: the second record with no task index gets the title prefix followed by
                // "2".
                string indexInTask;
                //这个是用来定位显示的身份证率先的时候一定要、更改所有的UUTTitle的生成地方的代码
                if (!string.IsNullOrEmpty(CalibrationRecords[i].IndexInTemperatureTask))
                    indexInTask = CalibrationRecords[i].IndexInTemperatureTask;
                else
                    indexInTask = (i + 1).ToString();


                // Records whose TestData is not temperature data get an empty unit and their own
                // UUT info in the title.
                TemperatureTestData temperature = CalibrationRecords[i].TestData as TemperatureTestData;
                DUTInfoTitles.Add(new DUTInfoTitle
                {
                    Title = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_UUT") + indexInTask,
                    DUTOutputSingalUnit = temperature == null ? "" : temperature.DUTOutputSingalUnitString,
                    UUTInfo = temperature == null ? CalibrationRecords[i].UUTInfo : temperature.UUTInfo
                });
            }
            // Sequence numbers are assigned over the UUT infos in title order.
            SequencingService.SetCollectionSequence(new ObservableCollection<UUTBaseInfo>(DUTInfoTitles.Select(t => t.UUTInfo))); //给数据设置好顺序（通道号）
        }
        /// <summary>
        /// 初始化绑定元素
        /// </summary>
        public void InitializeBindingItem()
        {
            // Order matters: CalRecord must be chosen before the profile is read from it, and
            // set-point data must exist before the table titles.
            InitializeCalRecord();
            InitilizePorfile();
            InitializeSetPointDatas();
            InitializeTable();
        }

        /// <summary>
        /// Applies CalRecord's configured calibration items to every record's AsFound and AsLeft
        /// data, so CalRecord must be set.
        /// </summary>
        protected void InitializeCalibrationItem()
        {
            if (CalibrationRecords == null || CalibrationRecords.Count == 0)
                return;

            foreach (var record in CalibrationRecords)
            {
                if (record.AsFoundData != null)
                    record.AsFoundData.InitialCalibrationItems(CalRecord.UUTConfiguration.CalibrationItemList);
                if (record.AsLeftData != null)
                    record.AsLeftData.InitialCalibrationItems(CalRecord.UUTConfiguration.CalibrationItemList);
            }
        }

        /// <summary>
        /// Creates test data through reflection with three constructor arguments: the UUT info, the
        /// profile and CalRecord's calibration item list. Returns null when no reflection type is
        /// set or the created object is not TemperatureTestData.
        /// </summary>
        protected TestDataBase GetNewTestData(UUTBaseInfo uutInfo)
        {
            if (TestDataReflectionType != null)
            {
                // The profile is given CalRecord's UUT configuration before the data object is
                // built from it.
                if (Profile != null)
                    Profile.UUTConfiguration = CalRecord.UUTConfiguration;
                return Activator.CreateInstance(TestDataReflectionType, uutInfo, Profile, CalRecord.UUTConfiguration.CalibrationItemList) as TemperatureTestData;
            }

            return null;
        }

        /// <summary>
        /// 同步校准信息
        /// </summary>
        private void SynchronousCalibrationInfo()
        {
            // Copies CalRecord's shared info into every record, CalRecord included; nothing
            // happens without a CalRecord or records.
            if (CalRecord == null || CalibrationRecords == null || CalibrationRecords.Count == 0)
                return;

            foreach (var record in CalibrationRecords)
            {
                SynchronousCalibrationInfo(record);
            }
        }

        /// <summary>
        /// 同步校准信息
        /// </summary>
        public void SynchronousCalibrationInfo(CalibrationRecord record)
        {
            // Both the record and CalRecord are needed; with either null no field is copied.
            if (record == null || CalRecord == null)
                return;

            if (record.CalibrationInfo != null && CalRecord.CalibrationInfo != null)
            {
                // Collections such as IndustryNormList, CalibrationDeviceList and
                // MeasurementStandarList are assigned by reference, so all records end up sharing
                // CalRecord's collection instances.
                record.CalibrationInfo.IndustryNormList = CalRecord.CalibrationInfo.IndustryNormList;
                record.CalibrationInfo.IndustryNormCode = CalRecord.CalibrationInfo.IndustryNormCode;
                record.CalibrationInfo.IndustryNormName = CalRecord.CalibrationInfo.IndustryNormName;
                record.CalibrationInfo.Temperature = CalRecord.CalibrationInfo.Temperature;
                record.CalibrationInfo.TemperatureUnit = CalRecord.CalibrationInfo.TemperatureUnit;
                record.CalibrationInfo.Humidity = CalRecord.CalibrationInfo.Humidity;
                record.CalibrationInfo.Atmosphere = CalRecord.CalibrationInfo.Atmosphere;
                record.CalibrationInfo.AtmosphereUnit = CalRecord.CalibrationInfo.AtmosphereUnit;
                record.CalibrationInfo.EnvitonmentTemperatureRange = CalRecord.CalibrationInfo.EnvitonmentTemperatureRange;
                record.CalibrationInfo.EnvitonmentHumidityRange = CalRecord.CalibrationInfo.EnvitonmentHumidityRange;
                record.CalibrationInfo.EnvitonmentAtmosphereRange = CalRecord.CalibrationInfo.EnvitonmentAtmosphereRange;
                record.CalibrationInfo.IsEnvironmentRange = CalRecord.CalibrationInfo.IsEnvironmentRange;
                record.CalibrationInfo.CalibrationDate = CalRecord.CalibrationInfo.CalibrationDate;
                record.CalibrationInfo.VerificationDate = CalRecord.CalibrationInfo.VerificationDate;

                record.CalibrationInfo.CalIntervalValue = CalRecord.CalibrationInfo.CalIntervalValue;
                record.CalibrationInfo.CalIntervalTypes = CalRecord.CalibrationInfo.CalIntervalTypes;
                record.CalibrationInfo.CalIntervalDateType = CalRecord.CalibrationInfo.CalIntervalDateType;
                record.CalibrationInfo.ApproveDate = CalRecord.CalibrationInfo.ApproveDate;
                record.CalibrationInfo.DueDate = CalRecord.CalibrationInfo.DueDate;
                record.CalibrationInfo.Verifier = CalRecord.CalibrationInfo.Verifier;
                record.CalibrationInfo.Auditor = CalRecord.CalibrationInfo.Auditor;
                record.CalibrationInfo.Approver = CalRecord.CalibrationInfo.Approver;

                record.CalibrationInfo.LabInfo = CalRecord.CalibrationInfo.LabInfo;
                record.CalibrationInfo.CalibrationDeviceList = CalRecord.CalibrationInfo.CalibrationDeviceList;
                record.CalibrationInfo.CalibrationItemConfig = CalRecord.CalibrationInfo.CalibrationItemConfig;
                record.CalibrationInfo.MeasurementStandarList = CalRecord.CalibrationInfo.MeasurementStandarList;
            }



            // UUT configuration is shared only when the record has a test configuration and
            // CalRecord has a UUT configuration.
            if (record.TestConfiguration != null && CalRecord.UUTConfiguration != null)
            {
                record.UUTConfiguration = CalRecord.UUTConfiguration;
                record.TestConfiguration.Configuration = CalRecord.UUTConfiguration;
                record.TestConfiguration.UUTType = CalRecord.UUTConfiguration.CurrentUUTType;
            }
            // The calibration mode is copied even when the info blocks above were skipped.
            record.JJGCalibrationMode = CalRecord.JJGCalibrationMode;

        }

        /// <summary>
        /// 同步测试数据信息
        /// </summary>
        protected virtual void SynchronousTestData()
        {
        }

        /// <summary>
        /// 同步基本信息和测试数据信息
        /// </summary>
        private void SynchronousData()
        {
            // Shared info is copied before the subclass syncs test data, so the hook sees the
            // updated records.
            SynchronousCalibrationInfo();
            SynchronousTestData();
        }
        #endregion ===========================================

        #region ============== 加载录入界面 =============
        /// <summary>
        /// Runs when the view activates: sets up items for new records, limits the calibration
        /// start date, locks editing when data is complete and loads permissions.
        /// </summary>
        public override void FormLoad()
        {
            // Saved records keep their stored calibration items; only new records get items from
            // the configuration.
            if (IsNew)
                InitializeCalibrationItem();

            //1、初始化时间范围
            if (GlobalParam.Instance.CalDateOnlyToadyOrLater)
            {
                // When only today or later is allowed, a new record starts from now and a saved
                // one from its own calibration date.
                if (IsNew)
                    CalDateStartSelect = DateTime.Now;
                else
                    CalDateStartSelect = CalRecord.CalibrationInfo.CalibrationDate;
            }

            // Editing is disabled when every record calculates completely. Example: one record
            // with invalid AsFound and no AsLeft makes Calculate return false, so editing stays
            // on.
            if (Calculate(false))
            {
                IsEnableEdit = false;
            }
            else
            {
                IsEnableEdit = true;
            }

            InitializeAuthoritys();
            // Marks loading done after permissions, so handlers that check IsFormLoaded ignore
            // changes made during loading.
            IsFormLoaded = true;
        }
        #endregion ===========================================

        #region ============== 用户操作 ===============
        /// <summary>
        /// After the base handling, every record takes CalRecord's due date, keeping the group
        /// consistent because the records are saved together.
        /// </summary>
        protected override void CalibrationDataChanged()
        {
            base.CalibrationDataChanged();

            //让校准日期得到统一，因为这是一起保存、如果需要分开保存的时候、这儿就去掉
            if (CalibrationRecords != null && CalibrationRecords.Count > 0)
            {
                foreach (var item in CalibrationRecords)
                {
                    item.CalibrationInfo.DueDate = CalRecord.CalibrationInfo.DueDate;
                }
            }
        }

        /// <summary>
        /// 上传体系数据
        /// </summary>
        protected override void UploadRecord()
        {
            // Exceptions from any step are passed to ExceptionHelper, so a failed upload does not
            // leave the screen.
            try
            {
                // Upload starts only after a successful save, so validation errors stop it.
                if (!Save(false))
                    return;

                // && binds tighter than ||, so this branch runs for the other upload path, or when
                // the user plugin is enabled together with its upload-record option.
                if (IsXCal || UserPluginProfile.Enabled && UserPluginProfile.EnabledUploadRecord) //xcal,另一种上传
                {
                    bool istrue = true;
                    //生成记录文件
                    if (!IsXCal && UserPluginProfile.EnabledUploadExcelRecordFile)
                    {
                        // In free-page mode the helper uploads the record files itself; success
                        // means it reports more than zero uploads.
                        if (UserPluginProfile.RecordFileUploadModel == ExcelFileUploadMode.FreePage)
                        {
                            istrue = CalibrationRecordHelper.UploadRecordFile(CalibrationRecords) > 0;
                            CalRecord.RecordFilePath = CalibrationRecords[0].RecordFilePath; //暂时支持
                        }
                        else
                        {
                            //生成文件，确定文件路径
                            CertificateFileHelper helper = new CertificateFileHelper();
                            // One generated file per record is expected, matched by position with
                            // CalibrationRecords.
                            List<string> filePaths = CalibrationRecordHelper.GenerateExcel(CalibrationRecords, helper, true);
                            if (filePaths != null && filePaths.Count > 0)
                            {
                                for (int i = 0; i < filePaths.Count; i++)
                                {
                                    // When RecordBackupFormatIndex is 1 each file is converted to
                                    // PDF and the PDF path is stored; a failed conversion leaves
                                    // that record's path unchanged.
                                    if (GlobalParam.Instance.RecordBackupFormatIndex == 1)
                                    {
                                        string pdfPath = "";
                                        if (OfficeHelper.ConvertToPDF(filePaths[i], ref pdfPath))
                                        {
                                            CalibrationRecords[i].RecordFilePath = pdfPath;
                                        }
                                    }
                                    else
                                    {
                                        CalibrationRecords[i].RecordFilePath = filePaths[i];
                                    }
                                }
                                // Reached only when at least one file was generated; with no files
                                // istrue keeps its starting value of true.
                                istrue = true;
                            }
                        }

                    }
                    //上传至服务
                    if (IsXCal || istrue)
                    {
                        // The progress dialog gets a new collection holding the same record
                        // objects, so paths it writes back reach these records.
                        var dataModel = new BackupFileProgressViewModel(new ObservableCollection<CalibrationRecord>(CalibrationRecords));
                        bool? result = _uiVisualizer.ShowDialog("Cal2UI_SoftwareBusiness_BackupFileProgressView", dataModel);

                        if (result != null && (bool)result)
                        {
                            int SuccessCount = dataModel.BackupSuccessCount;
                            // A negative success count is shown as zero, so the failed count in
                            // the message is never larger than the record count.
                            if (SuccessCount < 0)
                                SuccessCount = 0;

                            if (UserPluginProfile.PopupAfterFinishUploadRecord)
                            {
                                ACalMessageBox.ShowInfoWithCountDown(
                                    LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                                    string.Format(
                                    LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_BACKUP_FINISH"),
                                    SuccessCount,
                                    CalibrationRecords.Count - SuccessCount),
                                    3);
                            }

                            //记录日志
                            CalibrationRecordHelper.AddCalRecordLog(CalibrationRecords, "LANG_MODULE_CERTIFICATE_UPLOADRECORD");
                        }
                        else
                        {
                            // A BackupSuccessCount of -1 suppresses the error box when the dialog
                            // does not report success.
                            if (dataModel.BackupSuccessCount != -1)
                                ACalMessageBox.ShowResxError("LANG_MODULE_CERTIFICATE_UPLOADERROR");
                        }
                    }
                }
                else
                {
                    // For the default upload, an existing backup path on the first record asks
                    // before uploading again.
                    if (!string.IsNullOrEmpty(CalibrationRecords[0].RecordBackupPath))
                    {
                        if (ACalMessageBox.ShowQuestion(
                            LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                            LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_BACKUPALREADYEXISTS")) != MessageBoxResult.Yes)
                        {
                            return;
                        }
                    }
                    // Logs, informs and closes the screen only when at least one record file was
                    // uploaded.
                    if (CalibrationRecordHelper.UploadRecordFile(CalibrationRecords) > 0)
                    {
                        //记录日志
                        CalibrationRecordHelper.AddCalRecordLog(CalibrationRecords, "LANG_MODULE_CERTIFICATE_UPLOADRECORD");
                        ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_CERTIFICATE_UPLOADSUCCESS");

                        RaiseCloseRequest(true);
                    }

                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Syncs shared info, assigns missing record numbers, validates, recalculates, then writes
        /// all records in one call; returns false at the first failing step.
        /// </summary>
        protected override bool Save(bool isShowMessage)
        {
            if (CalibrationRecords == null || CalibrationRecords.Count == 0)
                return false;

            SynchronousCalibrationInfo();
            // Only records with an empty number get one, so existing numbers are kept.
            CalibrationRecords.ForEach(t =>
            {
                if (string.IsNullOrEmpty(t.CalibrationInfo.RecordNo))
                {
                    SnHelper.SetRecordNo(t, null);
                }
            });
            // Validation runs per record; on failure the message is already shown and nothing is
            // written.
            if (!ValidRecordInfo())
                return false;


            //在保存数据之前、重新计算一遍
            Calculate(false);

            try
            {
                // Captured before IsNew flips below, so AddSaveLog can tell an edit of a stored
                // record from a first save.
                bool isExit = !IsNew;
                if (CalibrationDataBAO.Save(CalibrationRecords))
                {
                    //保存以后只能修改、没有特殊情况只执行一次.
                    IsNew = false;

                    // Task status is refreshed from the first record's task ID after every
                    // successful save.
                    CalibrationTaskDataDAO.RefreshTaskStatus(TaskID);

                    if (isShowMessage)
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SAVESUCCESSFULLY"));

                    AddSaveLog(isExit);
                    // Adds new manufacturers and install locations to the lookup lists used by the
                    // input fields.
                    UpdateDictionaryCache();

                    // Tells the record list to refresh when this module closes.
                    IsSavedOperation = true;// 记录操作，当退出模块时，通知记录列表刷新数据。
                    return true;

                }
                else
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SAVEFAILED"));
                    return false;
                }
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e);
                return false;
            }
        }

        /// <summary>
        /// For each record, a trimmed manufacturer or install location that is non-empty and not
        /// yet listed is added. Example: " ACME " is added as "ACME"; a null or blank value is
        /// skipped.
        /// </summary>
        private void UpdateDictionaryCache()
        {
            foreach (var item in CalibrationRecords)
            {
                if (!UUTManufacturerNameList.Contains(item.UUTInfo.Manufacturer?.Trim()))
                {
                    if (!string.IsNullOrEmpty(item.UUTInfo.Manufacturer?.Trim()))
                    {
                        UUTManufacturerNameList.Add(item.UUTInfo.Manufacturer.Trim());
                        // Assigning a new list instance gives the property a new reference instead
                        // of the same mutated list.
                        UUTManufacturerNameList = new List<string>(UUTManufacturerNameList);
                    }
                }
                if (!UUTInstallLocationList.Contains(item.UUTInfo.InstallLocation?.Trim()))
                {
                    if (!string.IsNullOrEmpty(item.UUTInfo.InstallLocation?.Trim()))
                    {
                        UUTInstallLocationList.Add(item.UUTInfo.InstallLocation.Trim());
                        UUTInstallLocationList = new List<string>(UUTInstallLocationList);
                    }
                }
            }
        }

        /// <summary>
        /// Validates each record by making it CalRecord, because ValidBaseInfo reads CalRecord;
        /// stops at the first invalid record.
        /// </summary>
        private bool ValidRecordInfo()
        {
            if (CalibrationRecords == null || CalibrationRecords.Count == 0)
                return false;

            foreach (var record in CalibrationRecords)
            {
                CalRecord = record;

                string errorMessage = string.Empty;

                if (!ValidBaseInfo(ref errorMessage))
                {
                    ACalMessageBox.ShowInfo(
                        LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                        LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INTERFACEINFORMATIONERRORPLEASEALTER") + "\r\n" + errorMessage);

                    // CalRecord is restored to the first record on both the failure and success
                    // paths, so validation does not leave another record current.
                    InitializeCalRecord();
                    return false;
                }
            }

            InitializeCalRecord();
            return true;

        }
        /// <summary>
        /// Adds UUT checks to the base checks and appends one message line per failure; a base
        /// failure is kept because result only ever changes to false after it.
        /// </summary>
        public override bool ValidBaseInfo(ref string errorMessage)
        {
            bool result = true;

            result = base.ValidBaseInfo(ref errorMessage);

            TemperatureUUTInfo uut = CalRecord.UUTInfo as TemperatureUUTInfo;
            // A UUT that is not a TemperatureUUTInfo fails at once; the name and service-condition
            // checks are skipped.
            if (uut == null)
            {
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_GAUGE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
                return false;
            }
            if (string.IsNullOrEmpty(uut.UUTName))
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_UUTNAME") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            if (uut.ServiceCondition == ServiceConditionType.Unknown)
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_USECONDITION") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            return result;
        }

        /// <summary>
        /// Calibration devices are not checked for temperature records; this always passes.
        /// </summary>
        protected override bool ValidCalibrationDevice(ref string errorMessage)
        {
            return true;
        }

        /// <summary>
        /// Returns true only when every record has complete valid data; records with invalid data
        /// have their results cleared but are still recalculated per set point.
        /// </summary>
        public override bool Calculate(bool isShowMessage)
        {
            if (CalibrationRecords == null || CalibrationRecords.Count == 0)
                return false;

            // Shared info and subclass test data are synced first, so every record calculates with
            // CalRecord's dates, interval and configuration.
            SynchronousData();
            bool result = true;

            
            foreach (CalibrationRecord record in CalibrationRecords)
            {                
                // Input values are assigned into the data before the validity checks below read
                // them.
                if (record.AsFoundData != null)
                    record.AsFoundData.AssignmentData();
                if (record.AsLeftData != null)
                    record.AsLeftData.AssignmentData();
                CalibrationRecordCalculateHelper.CalculateUnKnownLevel(record);

                if (record.AsFoundData != null)
                {
                    // Valid data gets the full calculation; invalid data has its results cleared
                    // and each set point recalculated on its own.
                    if (record.AsFoundData.IsValidData())
                    {
                        record.AsFoundData.Calculate();
                    }
                    else
                    {
                        (record.AsFoundData as TemperatureTestData).ClearResultData();
                        (record.AsFoundData as TemperatureTestData).CalculateAllSetpoints();
                        // Invalid AsFound fails the run only when there is no AsLeft data.
                        // Example: invalid AsFound with valid AsLeft keeps result true and takes
                        // the record's result from AsLeft.
                        if (record.AsLeftData == null)
                            result = false;
                    }

                }
                if (record.AsLeftData != null)
                {
                    if (record.AsLeftData.IsValidData())
                    {
                        record.AsLeftData.Calculate();
                    }
                    else
                    {
                        (record.AsLeftData as TemperatureTestData).ClearResultData();
                        (record.AsLeftData as TemperatureTestData).CalculateAllSetpoints();
                        result = false;
                    }
                    // AsLeft data, when present, decides the record's result even if AsFound also
                    // exists.
                    record.CalibrationInfo.CalibrationResult = record.AsLeftData.TestResult;
                }
                else if (record.AsFoundData != null)
                {
                    record.CalibrationInfo.CalibrationResult = record.AsFoundData.TestResult;
                }
                else
                {
                    // A record with no data at all stays InCalibration and fails the run.
                    record.CalibrationInfo.CalibrationResult = CalibrationRecordTestItemStatus.InCalibration;
                    result = false;
                }

                // A passing record without a due date gets one from its calibration date and
                // interval; a failing record loses its due date. Other results keep the due date
                // as it is.
                if (record.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.Pass && record.CalibrationInfo.DueDate == null)
                    record.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(
                                record.CalibrationInfo.CalibrationDate,
                                record.CalibrationInfo.CalIntervalValue.Value,
                                record.CalibrationInfo.CalIntervalDateTypeObject);
                else if (record.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.UnPass && record.CalibrationInfo.DueDate != null)
                    record.CalibrationInfo.DueDate = null;
            }

            // After all records are calculated, every set-point view model re-reads its data so
            // the grid shows the new results.
            foreach (var vm in TestDataViewModelList)
            {
                if (vm != null && vm.SetPointDatas != null)
                {
                    foreach (TemperatureSetPointDataViewModel item in vm.SetPointDatas)
                    {
                        item.InitializeSetPointDataViewModel();
                    }
                }
                
            }
            //新的不确定度批量计算
            if (IsNeedCalclulateUncertainty || string.IsNullOrEmpty(CalRecord.RecordID))
            {
                // Uncertainty is recalculated when the inherited flag asks for it or CalRecord has
                // no RecordID yet; the global option chooses the old or the new uncertainty
                // calculation.
                if (!GlobalParam.Instance.IsEnableNewUncertaintySystem)
                    TemperatureMeasuringUncertaintyBAO.CalculateTestDataUncertainty(CalibrationRecords);
                else
                    TemperatureMeasuringUncertaintyBAO.AutoCalculateTestDataUncertainty(CalibrationRecords);
            }

            if (isShowMessage)
            {
                if (result)
                {
                    // With complete data the message depends on whether every record passed;
                    // incomplete data shows the incomplete-data message instead.
                    bool isPass = CalibrationRecords.All(t => t.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.Pass);
                    if (isPass)
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ALL_DUT_TEST_PASSED"));
                    else
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_UNQUALIFIED_DUT_EXIST"));
                }
                else
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INCOMPLETE_DATA"));
                } 
            }
            // The error line for the current UUTIndex is redrawn after every calculation.
            RefreshErrorLineData();
            return result;
        }
        #endregion ===========================================

        #region ============== 调用透明关键字 ==============

        /// <summary>
        /// 选择测试通用参考
        /// </summary>
        /// <param name="spData">设定点数据</param>
        private void SelectTemperatureReference(TemperatureSetPointDataViewModel spData)
        {
            // Parses the set point with its unit; an empty temperature stops before any dialog
            // opens.
            Temperature setPoint = Temperature.Parse(spData.SetPointSummaryInfo.CalibrationPoint.SetPoint, spData.SetPointSummaryInfo.CalibrationPoint.Unit);
            if (setPoint.IsEmpty())
                return;

            // The browser is seeded with the set point so it can offer references suited to that
            // temperature.
            TemperatureReferenceBrowserViewModel model = new TemperatureReferenceBrowserViewModel(setPoint, false, false);

            bool? result = _uiVisualizer.ShowDialog("Cal2UI_Modules_ReferenceTemperatureSensorBrowserView", model, MyViewWindow);
            if (result.HasValue && result.Value)
            {
                string title = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                string message = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_REFERENCE_CHANGE_MSG");
                bool isSure = ACalMessageBox.ShowQuestion(title, message) == MessageBoxResult.Yes;
                if (!isSure)
                    return;

                // The device is reloaded by ID, so the stored device data is used rather than the
                // browser's copy.
                var device = LabDeviceDAO.GetLabDeviceByDeviceID(model.SelectedLabDevice.DeviceID);

                var tspData = spData.SetPointSummaryInfo as TemperatureSetPointDataBase;
                if (tspData != null)
                {
                    // Only this set point gets the new temperature reference; the following calls
                    // refresh other set points and the profile entries that already point to the
                    // same device ID.
                    tspData.SetReference_T(device);
                }

                // Order: set-point references, then profile references, then the device list built
                // from the set points, then profile into test data, and finally recalculation with
                // the new reference.
                RefreshSetPointDatasReference(device);
                RefreshProfileReference(device);
                RefreshCalInfoDeviceList();
                RefreshTestDataPorfile();
                Calculate(false);
            }
        }

        /// <summary>
        /// 选择电参考
        /// </summary>
        /// <param name="spData">设定点数据</param>
        private void SelectElectricityReference(TemperatureSetPointDataViewModel spData)

        {
            // Offers only multimeters, multi-channel collectors, temperature calibrators and
            // process calibrators as electrical references.
            TemperatureReferenceBrowserViewModel model = new TemperatureReferenceBrowserViewModel(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SELECT_ELECTRICAL_REFERENCE"),
                new List<DeviceType>() { DeviceType.Multimeter, DeviceType.MultiChannelTemperatureCollector, DeviceType.TemperatureCalibrator,DeviceType.ProcessCalibrator }, false);

            bool? result = _uiVisualizer.ShowDialog("Cal2UI_Modules_ReferenceTemperatureSensorBrowserView", model, MyViewWindow);
            if (result.HasValue && result.Value)
            {
                string title = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                string message = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_REFERENCE_CHANGE_MSG");
                bool isSure = ACalMessageBox.ShowQuestion(title, message) == MessageBoxResult.Yes;
                if (!isSure)
                    return;

                var device = LabDeviceDAO.GetLabDeviceByDeviceID(model.SelectedLabDevice.DeviceID);

                var tspData = spData.SetPointSummaryInfo as TemperatureSetPointDataBase;
                if (tspData != null)
                {
                    // Assigns the electrical reference to this set point; the remaining steps
                    // mirror SelectTemperatureReference.
                    tspData.SetReference_E(device);
                }

                RefreshSetPointDatasReference(device);
                RefreshProfileReference(device);
                RefreshCalInfoDeviceList();
                RefreshTestDataPorfile();
                Calculate(false);
            }
        }


        /// <summary>
        /// 选择其他校准设备
        /// </summary>
        private void SelectOtherCalibrationDevice()
        {
            // Adds peripheral devices to CalRecord through the configurable-device dialog and
            // pushes the new list to every set point and test data.
            try
            {
                //checklist控件的列表对象
                if (CalRecord.CalibrationInfo.CalibrationDeviceList == null)
                    CalRecord.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>();

                //先添加不可配置的外围设备到列表、为了显示CheckListControl
                foreach (var item in CalibrationDeviceList)
                {
                    // Peripheral entries already shown in the device table but missing from the
                    // record's list are added first, so the dialog starts with them checked.
                    if (!CalRecord.CalibrationInfo.CalibrationDeviceList.Any(t => t.DeviceID == item.DeviceID))
                    {
                        if (item.DeviceType == TemperatureCalibrationDeviceType.OtherDevice)
                        {
                            CalRecord.CalibrationInfo.CalibrationDeviceList.Add(item.Device);
                        }
                    }
                }

                //获取可配置列表
                var configurableDevices = LabDeviceDAO.GetConfigurableDevices(CalRecord.CalibrationInfo.CalibrationDeviceList);

                //弹出对话框
                TesSolutionLabDeviceViewModel viewModel = new TesSolutionLabDeviceViewModel(configurableDevices, TestSolutionType.Temperature.ID, LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PERIPHERAL_EQUIPMENT"));
                // After the dialog closes, the record's list is rebuilt from the configurable
                // devices, each reloaded by ID.
                bool? result = _uiVisualizer.ShowDialog("Cal2UI_SystemConfiguration_TesSolutionLabDeviceView", viewModel, MyViewWindow);

                //获取可配置的设备
                CalRecord.CalibrationInfo.CalibrationDeviceList = GetLabDevicesByConfigurableDevices(configurableDevices);


                // 刷新参考源
                RefreshSetPointDatasOtherDevices(CalRecord.CalibrationInfo.CalibrationDeviceList.ToList());
                // Every record in both test-data view models copies the updated set-point
                // references into its test data.
                foreach (var vm in TestDataViewModelList)
                {
                    if (vm != null && vm.CalibrationRecords != null)
                    {
                        foreach (var record in vm.CalibrationRecords)
                        {
                            if (record?.TestData != null)
                                (record.TestData as TemperatureTestData).UpdateAllSetPointDataReferenceToTestData();
                        }
                    }
                }
                // Rebuilt last so the table reflects the devices just written to the record and
                // set points.
                RefreshCalInfoDeviceList();
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }


        /// <summary>
        /// 更新方案信息项给定的参考源
        /// </summary>
        /// <param name="device">设备</param>
        protected void RefreshProfileReference(LabDevice device)
        {
            // Only a TemperatureCalibrationProfile is updated; anything else returns without
            // change.
            TemperatureCalibrationProfile p = Profile as TemperatureCalibrationProfile;
            if (p == null)
                return;

            // Only the indicator test item's points are checked; other test items keep their
            // references.
            var item = p.GetTestItem(TemperatureCalibrationItemType.Indicator);

            if (item == null || item.Points == null)
                return;

            foreach (GeneralTemperatureTaskCalPointInfo calPoint in item.Points)
            {
                // A point whose temperature or electrical reference has the same DeviceID receives
                // the reloaded device object; points with other references are untouched.
                if (calPoint.Reference != null && calPoint.Reference.DeviceID == device.DeviceID)
                    calPoint.Reference = device;

                if (calPoint.EReference != null && calPoint.EReference.DeviceID == device.DeviceID)
                    calPoint.EReference = device;
            }
        }

        /// <summary>
        /// 刷新设定点数据参考源
        /// </summary>
        /// <param name="device">选择的参考源</param>
        public void RefreshSetPointDatasReference(LabDevice device)
        {
            // A null device changes nothing; otherwise each set-point view model in both data sets
            // decides which of its references match.
            if (device == null)
                return;

            foreach (var vm in TestDataViewModelList)
            {
                if (vm != null && vm.SetPointDatas != null)
                {
                    foreach (TemperatureSetPointDataViewModel item in vm.SetPointDatas)
                    {
                        item.RefreshSetPointDatasReference(device);
                    }
                }
            }
        }

        /// <summary>
        /// 刷新设定点数据辅助参考源
        /// </summary>
        /// <param name="devices">选择的参考源</param>
        public void RefreshSetPointDatasOtherDevices(List<LabDevice> devices)
        {
            // Pushes the same peripheral list to every set-point view model in both data sets.
            foreach (var vm in TestDataViewModelList)
            {
                if (vm != null && vm.SetPointDatas != null)
                {
                    foreach (TemperatureSetPointDataViewModel item in vm.SetPointDatas)
                    {
                        item.RefreshSetPointDatasOtherDevices(devices);
                    }
                }
            }
        }

        /// <summary>
        /// 刷新校准记录中设备列表
        /// </summary>
        public virtual void RefreshCalInfoDeviceList()
        {
            // Rebuilds the device table from the set points' references and peripherals plus
            // CalRecord's own device list; without CalRecord the old table stays.
            if (CalRecord == null || CalRecord.CalibrationInfo == null)
                return;

            // A new collection is built each time, so removed devices drop out of the table.
            CalibrationDeviceList = new ObservableCollection<CalibrationDeviceInfo>();
            foreach (var vm in TestDataViewModelList)
            {
                if (vm != null && vm.SetPointDatas != null)
                {
                    foreach (TemperatureSetPointDataViewModel item in vm.SetPointDatas)
                    {
                        List<LabDevice> references = new List<LabDevice>();
                        List<LabDevice> eReferences = new List<LabDevice>();
                        // Each set point reports its temperature and electrical references and its
                        // peripheral devices through out lists.
                        item.GetReferences(out references, out eReferences);

                        List<LabDevice> otherDevices = new List<LabDevice>();
                        List<LabDevice> otherEDevices = new List<LabDevice>();
                        item.GetOtherDevices(out otherDevices, out otherEDevices);

                        List<LabDevice> otherAllDevices = new List<LabDevice>(otherDevices);
                        otherAllDevices.AddRange(otherEDevices);


                        foreach (LabDevice device in references)
                        {
                            // Entries are unique per DeviceID and role. Example: a device used as
                            // temperature reference at three set points appears once; if it is
                            // also an electrical reference it appears a second time under that
                            // group.
                            if (!CalibrationDeviceList.Any(t => t.DeviceID == device.DeviceID && t.DeviceType == TemperatureCalibrationDeviceType.T_Reference))
                            {
                                CalibrationDeviceInfo calibrationDeviceInfo = new CalibrationDeviceInfo();
                                calibrationDeviceInfo.Device = device;
                                calibrationDeviceInfo.DeviceType = TemperatureCalibrationDeviceType.T_Reference;
                                calibrationDeviceInfo.DeviceTypeStr = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TEMPERATURE_REFERENCE");
                                CalibrationDeviceList.Add(calibrationDeviceInfo);
                            }
                        }
                        foreach (LabDevice device in eReferences)
                        {
                            if (!CalibrationDeviceList.Any(t => t.DeviceID == device.DeviceID && t.DeviceType == TemperatureCalibrationDeviceType.E_Reference))
                            {
                                CalibrationDeviceInfo calibrationDeviceInfo = new CalibrationDeviceInfo();
                                calibrationDeviceInfo.Device = device;
                                calibrationDeviceInfo.DeviceType = TemperatureCalibrationDeviceType.E_Reference;
                                calibrationDeviceInfo.DeviceTypeStr = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ELECTRICAL_REFERENCE");
                                CalibrationDeviceList.Add(calibrationDeviceInfo);
                            }
                        }

                        foreach (LabDevice otherDevice in otherAllDevices)
                        {
                            if (!CalibrationDeviceList.Any(t => t.DeviceID == otherDevice.DeviceID && t.DeviceType == TemperatureCalibrationDeviceType.OtherDevice))
                            {
                                CalibrationDeviceInfo calibrationDeviceInfo = new CalibrationDeviceInfo();
                                calibrationDeviceInfo.Device = otherDevice;
                                calibrationDeviceInfo.DeviceType = TemperatureCalibrationDeviceType.OtherDevice;
                                calibrationDeviceInfo.DeviceTypeStr = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PERIPHERAL_EQUIPMENT");
                                CalibrationDeviceList.Add(calibrationDeviceInfo);
                            }
                        }
                    }
                }
            }

            // Devices stored on the record are merged as peripherals; an existing peripheral entry
            // with the same ID takes the record's device object.
            if (CalRecord.CalibrationInfo.CalibrationDeviceList != null)
            {
                foreach (LabDevice device in CalRecord.CalibrationInfo.CalibrationDeviceList)
                {
                    // Only peripheral entries are matched, so a reference entry with the same ID
                    // does not block adding the device as a peripheral.
                    var otherdeviceInfo = CalibrationDeviceList.Where(t => t.DeviceID == device.DeviceID && t.DeviceType == TemperatureCalibrationDeviceType.OtherDevice).FirstOrDefault();

                    if (otherdeviceInfo == null)
                    {
                        CalibrationDeviceInfo calibrationDeviceInfo = new CalibrationDeviceInfo();
                        calibrationDeviceInfo.Device = device;
                        calibrationDeviceInfo.DeviceType = TemperatureCalibrationDeviceType.OtherDevice;
                        calibrationDeviceInfo.DeviceTypeStr = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PERIPHERAL_EQUIPMENT");
                        CalibrationDeviceList.Add(calibrationDeviceInfo);
                    }
                    else
                    {
                        otherdeviceInfo.Device = device;

                    }
                }

                //由于该方法特别为表格初始化使用。执行不频繁
                RefreshSetPointDatasOtherDevices(CalRecord.CalibrationInfo.CalibrationDeviceList.ToList());
            }

            // Regrouped by DeviceTypeStr after every rebuild so the grouped view follows the new
            // collection.
            GroupedCalibrationDeviceList = TestDataBase.CreateGroupedTestDataList(CalibrationDeviceList, "DeviceTypeStr");
        }

        /// <summary>
        /// 刷新校准记录中测量标准列表
        /// </summary>
        public virtual void RefreshCalInfoMeasurementStandardList()
        {
            // Without CalRecord or its info the standard list is left as is.
            if (CalRecord == null || CalRecord.CalibrationInfo == null)
                return;

            // Standards are kept only when their UUTTypeID string contains CalRecord's UUT type
            // ID; a non-temperature profile or a null list gives an empty collection.
            if (Profile is TemperatureCalibrationProfile && (Profile as TemperatureCalibrationProfile).MeasurementStandardList != null)
                CalRecord.CalibrationInfo.MeasurementStandarList = new ObservableCollection<MeasurementStandardInfo>(
                    ((Profile as TemperatureCalibrationProfile).MeasurementStandardList).Where(t => t.UUTTypeID.Contains(CalRecord.UUTInfo.UUTType.UUTTypeID.ToString())));
            else
                CalRecord.CalibrationInfo.MeasurementStandarList = new ObservableCollection<MeasurementStandardInfo>();

            // The command is recreated so it works on the current CalRecord and its standard list.
            ManageMeasurementStandarInfoCommand = new ManageMeasurementStandardInfoCommandTM(_uiVisualizer, CalRecord, View, CalRecord.UUTConfiguration.UUTTypeID);
        }

        /// <summary>
        /// Only peripheral entries in the device table can be edited here; reference entries are
        /// ignored.
        /// </summary>
        protected override void DoubleEditCalibrationReference(object device)
        {
            CalibrationDeviceInfo calDeviceInfo = device as CalibrationDeviceInfo;
            if (calDeviceInfo != null && calDeviceInfo.Device != null && calDeviceInfo.DeviceType == TemperatureCalibrationDeviceType.OtherDevice)
            {
                if (CalRecord.CalibrationInfo.CalibrationDeviceList != null && CalRecord.CalibrationInfo.CalibrationDeviceList.Count > 0 && device != null)
                {
                    try
                    {
                        // The device is loaded by ID for the editor, then loaded again after
                        // saving so the record gets the stored version.
                        var extDevice = LabDeviceDAO.GetLabDeviceByDeviceID(calDeviceInfo.DeviceID);

                        NewLabDeviceViewModelV2 model = new Cal2.Wpf.Modules.LabDevices.ViewModels.NewLabDeviceViewModelV2(extDevice);
                        model.Title = LanguageHelper.Instance.GetString("LANG_MODULE_RDEVICE_EDITCALIBRATORDEVICE");//"编辑校准器具";
                        model.IsShowEditRecordButton = true;

                        bool? result = _uiVisualizer.ShowDialog("Cal2UI_SystemConfiguration_V2NewLabDeviceView", model);
                        if (result.HasValue && result.Value)
                        {
                            // Replaces the old device object in CalRecord's list, saves all
                            // records and rebuilds the table.
                            CalRecord.CalibrationInfo.CalibrationDeviceList.Remove(calDeviceInfo.Device);
                            extDevice = LabDeviceDAO.GetLabDeviceByDeviceID(calDeviceInfo.DeviceID);
                            CalRecord.CalibrationInfo.CalibrationDeviceList.Add(extDevice);
                            Save(false);
                            RefreshCalInfoDeviceList();
                        }
                    }
                    catch (Exception ex)
                    {
                        ExceptionHelper.HandleException(ex);
                    }
                }
            }

        }
        /// <summary>
        /// Loads each configurable device's lab device by ID; null entries and entries without lab
        /// info are skipped, and a null collection gives an empty result.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<LabDevice> GetLabDevicesByConfigurableDevices(ObservableCollection<ConfigurableDevice> devices)
        {
            ObservableCollection<LabDevice> labDevices = new ObservableCollection<LabDevice>();
            if (devices != null)
            {
                foreach (ConfigurableDevice device in devices)
                {
                    if (device != null && device.LabDeviceInfo != null)
                    {
                        labDevices.Add(LabDeviceDAO.GetLabDeviceByDeviceID(device.LabDeviceInfo.DeviceID));
                    }
                }
            }

            return labDevices;
        }

        /// <summary>
        /// 判断是否拥有可用的参考源
        /// </summary>
        /// <returns></returns>
        public bool IsValidReference()
        {
            // False without records; otherwise true only when every set point in both data sets
            // reports a valid reference.
            if (CalibrationRecords == null || CalibrationRecords.Count == 0)
                return false;

            if (TestDataViewModelList != null)
            {
                foreach (var vm in TestDataViewModelList)
                {
                    if (vm != null && vm.SetPointDatas != null)
                    {
                        foreach (TemperatureSetPointDataViewModel item in vm.SetPointDatas)
                        {
                            if (!item.IsValidReference())
                                return false;
                        }
                    }
                }

                return true;
            }

            return false;
        }
        /// <summary>
        /// Opens the conversion tool for a temperature set point or a thermostatic bath set point;
        /// other parameters do nothing.
        /// </summary>
        protected void OpenConversion(object spData)
        {
            if (spData is TemperatureSetPointDataViewModel)//温度设定点
            {
                TemperatureSetPointDataViewModel sp = spData as TemperatureSetPointDataViewModel;
                // A plain DUT set point opens directly; a final-result set point uses its first
                // round-trip entry.
                if(sp.SetPointSummaryInfo is TemperatureDUTSetPointDataBase)
                {
                    TemperatureSensorConversionToolHelper.OpenConversion(sp.SetPointSummaryInfo as TemperatureDUTSetPointDataBase);
                }                
                else if(sp.SetPointSummaryInfo is TemperatureDUTSetPointDataFinalResultBase)
                {
                    TemperatureDUTSetPointDataFinalResultBase uutDescSP = sp.SetPointSummaryInfo as TemperatureDUTSetPointDataFinalResultBase;
                    if (uutDescSP == null)
                        return;
                    if(uutDescSP.RoundTripSetPointData!=null&&uutDescSP.RoundTripSetPointData.Count>0)
                    {
                        TemperatureDUTRoundTripSetPointDataBase roundSP = uutDescSP.RoundTripSetPointData.FirstOrDefault();
                        if(roundSP!=null)
                        {
                            // From the round-trip entry, descending data is preferred and
                            // ascending is used only when descending is null.
                            if (roundSP.DescSetPointData != null)
                                TemperatureSensorConversionToolHelper.OpenConversion(roundSP.DescSetPointData);
                            else if (roundSP.AscSetPointData != null)
                                TemperatureSensorConversionToolHelper.OpenConversion(roundSP.AscSetPointData);
                        }

                    }                   
                }
            }
            else if (spData is ThermostaicBathSetPointData)//温箱均匀度
            {
                // Bath uniformity data is passed straight to the tool.
                ThermostaicBathSetPointData sp = spData as ThermostaicBathSetPointData;
                TemperatureSensorConversionToolHelper.OpenConversion(sp);
            }
        }

        /// <summary>
        /// Edits the UUT of the record whose title matches; changes take effect only after the
        /// dialog succeeds and the user confirms.
        /// </summary>
        public virtual void EditUUT(string uutTile)
        {
            try
            {
                int index = GetUUTTileIndex(uutTile);
                if (index > -1 && index < CalibrationRecords.Count)
                {
                    // The UUT is cloned so cancelling the editor leaves the record's UUT
                    // untouched.
                    var historyUUTBaseInfo = CloneHelper.CloneSerialiableObject(CalibrationRecords[index].UUTInfo);
                    var uut = historyUUTBaseInfo.ConvertToUUT();
                    uut.IsTemporaryUUT = true;
                    uut.IsEditUUTInDataCenter = true;
                    // Saving in the editor is allowed only when this screen allows editing.
                    EditUUTViewModel vm = new EditUUTViewModel(uut) { Title = LanguageHelper.Instance.GetString("LANG_UUT_EDITUUT"), IsCanSave = IsEnableEdit };

                    bool? result = _uiVisualizer.ShowDialog("EditUUTView", vm, MyViewWindow);
                    if (result.HasValue && result.Value)
                    {
                        string title = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                        string message = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DUT_CHANGE_MSG");
                        bool isSure = ACalMessageBox.ShowQuestion(title, message) == MessageBoxResult.Yes;
                        if (!isSure)
                            return;

                        // The edited UUT replaces the record's UUT info, then sequence numbers are
                        // reassigned over all records.
                        CalibrationRecords[index].UUTInfo = UUTBaseInfo.CreateInstance(vm.UUT);
                        // Order after replacement: decimal digits, level for all records sharing
                        // it, calibration items, set-point data and finally recalculation.
                        SequencingService.SetCollectionSequence(new ObservableCollection<UUTBaseInfo>(CalibrationRecords.Select(t => t.UUTInfo))); //给数据设置好顺序（通道号）
                        UUTInfoChange(CalibrationRecords[index]);
                        RefreshUUTCalLevel((CalibrationRecords[index].UUTInfo as TemperatureUUTInfo).Level);
                        InitializeCalibrationItem();
                        InitializeSetPointDatas();
                        Calculate(false);
                    }
                }

            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }
        /// <summary>
        /// UUT被修改以后执行的方法，动能到额に方法执行，不同产品不一样
        /// </summary>
        protected virtual void UUTInfoChange(CalibrationRecord calRecord)
        {
            // Resets decimal digits of both data sets to match the changed UUT; a null record or
            // missing data set is skipped.
            if (calRecord == null)
                return;

            if (calRecord.AsFoundData != null)
            {
                (calRecord.AsFoundData as TemperatureTestData).InitializeDecimalDigits();
            }
            if (calRecord.AsLeftData != null)
            {
                (calRecord.AsLeftData as TemperatureTestData).InitializeDecimalDigits();
            }
        }
        /// <summary>
        /// 同步修改界面上显示的校准等级到校准证书与校准记录上
        /// </summary>
        public void RefreshUUTCalLevel(TemperatureUUTCalibrationLevel level)
        {
            // A null level or empty record set changes nothing.
            if (level == null || CalibrationRecords == null || CalibrationRecords.Count == 0)
                return;

            // Matches by LevelID, so every record with that level, not only the edited one, gets
            // the new level object in its UUT info and in both data sets.
            var records = CalibrationRecords.Where(t => (t.UUTInfo as TemperatureUUTInfo).Level != null && (t.UUTInfo as TemperatureUUTInfo).Level.LevelID == level.LevelID);
            if (records != null && records.Count() > 0)
            {
                foreach (var record in records)
                {
                    (record.UUTInfo as TemperatureUUTInfo).Level = level;
                    if (record.AsFoundData != null)
                        (record.AsFoundData.UUTInfo as TemperatureUUTInfo).Level = level;
                    if (record.AsLeftData != null)
                        (record.AsLeftData.UUTInfo as TemperatureUUTInfo).Level = level;
                }
            }
        }

        /// <summary>
        /// Lets the user pick test items to reset; after confirmation the subclass rebuilds the
        /// data and the screen recalculates.
        /// </summary>
        protected virtual void ManageTestData()
        {
            if (CalibrationRecords == null || CalibrationRecords.Count == 0)
                return;

            ManageTestDataViewModel model = new ManageTestDataViewModel(DUTInfoTitles, CalibrationRecords);
            bool? result = _uiVisualizer.ShowDialog("Cal2UI_ManageTestData_View", model, MyViewWindow);
            if (result.HasValue && result.Value)
            {
                // A dialog success with no chosen status returns without asking for confirmation.
                if (model.TestDataStatus == null || model.TestDataStatus.Count == 0)
                    return;

                //本质就是清除测试项数据
                string title = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                string message = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_MODIFIED_DATA_MSGINCOMPLETE_DATA");
                bool isSure = ACalMessageBox.ShowQuestion(title, message) == MessageBoxResult.Yes;
                if (!isSure)
                    return;

                InitializeTestDataByTestDataStatus(model.TestDataStatus);
                InitializeSetPointDatas();
                Calculate(false);
            }
        }

        /// <summary>
        /// Subclass hook for rebuilding test data from the chosen statuses; empty here.
        /// </summary>
        protected virtual void InitializeTestDataByTestDataStatus(ObservableCollection<TestDataStatus> testDataStatus)
        {

        }

        /// <summary>
        /// 将原始数据重新初始化一套不带任何结果信息的测试数据对象
        /// </summary>
        private void ClearTestData()
        {
            // Clears only the data set of the current mode: AsLeft data in AsLeft mode, otherwise
            // AsFound data.
            if (CalibrationRecords == null || CalibrationRecords.Count == 0)
                return;

            if (IsAsLeftMode)
            {
                foreach (var record in CalibrationRecords)
                {
                    if (record.AsLeftData != null)
                        record.AsLeftData.Clear();
                }
            }
            else
            {
                foreach (var record in CalibrationRecords)
                {
                    if (record.AsFoundData != null)
                        record.AsFoundData.Clear();
                }
            }
        }
        /// <summary>
        /// 将原始数据重新初始化一套带任何结果信息的测试数据对象
        /// </summary>
        private void CopyTestData()
        {
            // Copies the other data set into the current mode's data set for every record that has
            // a source: AsFound becomes AsLeft in AsLeft mode, and the reverse otherwise.
            if (CalibrationRecords == null || CalibrationRecords.Count == 0)
                return;

            // 为了保证源数据不会发生变化，对其进行拷贝给复制数据。
            if (IsAsLeftMode)
            {
                foreach (var record in CalibrationRecords)
                {
                    if (record.AsFoundData != null)
                    {
                        // BuildData then LoadData makes the copy from serialized data, and
                        // DataMapping runs on the loaded copy only when it is not null.
                        var buffer = record.AsFoundData.BuildData();
                        record.AsLeftData = TestDataBase.LoadData(buffer);
                        if (record.AsLeftData != null) record.AsLeftData.DataMapping();
                    }
                }
            }
            else
            {
                foreach (var record in CalibrationRecords)
                {
                    if (record.AsLeftData != null)
                    {
                        var buffer = record.AsLeftData.BuildData();
                        record.AsFoundData = TestDataBase.LoadData(buffer);
                        if (record.AsFoundData != null) record.AsFoundData.DataMapping();
                    }
                }
            }

            //强制把该复制的类型表格加载
            InitializeBindingItem();
            // Bindings are rebuilt before recalculation so the copied data set gets its table.
            Calculate(false);
        }

        private void SwitchDataMode()
        {
            // Toggles between report view and data entry.
            IsReportMode = !IsReportMode;
        }

        private void ShowCalculationProcess()
        {
            // Toggles display of the calculation process.
            IsShowCalculationProcess = !IsShowCalculationProcess;
        }

        private void ModifyUUTIndex(object info)
        {
            string para = info.ToString();
            // Moves one UUT back or forward within 1..Count. Example: with 3 records and UUTIndex
            // 3, "Next" leaves it at 3 and "Last" sets it to 2.
            if (para == "Last" && UUTIndex > 1)
            {
                UUTIndex = UUTIndex - 1;
            }
            else if (para == "Next" && UUTIndex < CalibrationRecords.Count)
            {
                UUTIndex = UUTIndex + 1;
            }
            RefreshErrorLineData();
        }

        /// <summary>
        /// Deletes a record after confirmation; a stored record is removed from the database first,
        /// and a failed database delete stops the removal.
        /// </summary>
        private void DeleteCalRecord(string uutTile)
        {
            try
            {
                if (string.IsNullOrEmpty(uutTile))
                    return;

                string title = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                string message = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DELETE_DATA_MSG"), uutTile);
                bool isSure = ACalMessageBox.ShowQuestion(title, message) == MessageBoxResult.Yes;
                if (!isSure)
                    return;

                int index = GetUUTTileIndex(uutTile);
                if (index > -1 && index < CalibrationRecords.Count)
                {
                    // Records never saved have no source data, so they are only removed from the
                    // screen.
                    CalibrationData sourceData = CalibrationRecords[index].SourceCalData;
                    if (sourceData != null && !string.IsNullOrEmpty(sourceData.DataID))
                    {
                        if (CalibrationDataDAO.Delete(sourceData.DataID))
                        {
                            IsSavedOperation = true;

                            //记录日志
                            if (GlobalParam.Instance.IsRecordSystemLog)
                            {
                                // A system log entry is written only when system logging is
                                // enabled; it lists the data number and data ID.
                                SystemLog log = new SystemLog();
                                string moduleType = LanguageHelper.Instance.GetString("MODULE_CLASS_DATACENTER");
                                string productType = CalibrationRecords[index].UUTInfo.UUTType.Name;

                                string operationText = LanguageHelper.Instance.GetString("MODULE_SYSTEM_SYSTEMLOG_DELETERECORD");
                                List<string> contentList = new List<string>();
                                List<string> dbGUIDList = new List<string>();
                                List<string> filePathList = new List<string>();
                                contentList.Add(sourceData.DataNumber);
                                dbGUIDList.Add(sourceData.DataID);
                                log = SystemLog.CreateLog(moduleType, productType, operationText, contentList, filePathList, dbGUIDList);

                                //保存日志
                                SystemLogDAO systemLogDAO = new SystemLogDAO();
                                bool b = systemLogDAO.AddLog(log);
                            }
                        }
                        else
                        {
                            return;
                        }
                    }

                    // Deleting the last record also calls Exit before the removal below.
                    if (CalibrationRecords.Count == 1)
                    {
                        Exit();
                    }
                    // When the first record goes, its shared info is copied to every record first,
                    // so the next record keeps it when InitializeCalRecord makes it the new
                    // CalRecord.
                    if(index==0)
                    {
                        SynchronousData();
                    }
                    // Removal is followed by InitializeBindingItem, which rebuilds the titles and
                    // picks the new CalRecord.
                    CalibrationRecords.RemoveAt(index);
                    InitializeBindingItem();

                    // Task status is refreshed from the new first record's task ID, or an empty ID
                    // when none remain.
                    CalibrationTaskDataDAO.RefreshTaskStatus(TaskID);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Previews records chosen in a selection dialog; nothing happens without records or with
        /// an empty choice.
        /// </summary>
        protected override void Preview()
        {
            if (CalibrationRecords == null || CalibrationRecords.Count == 0)
                return;

            //弹出界面选择
            SelectCalRecordsViewModel vm = new SelectCalRecordsViewModel(CalibrationRecords, false, LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_PREVIEWRECORD"), LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_PREVIEW"));
            bool? result = _uiVisualizer.ShowDialog("Cal2UI_SelectCalRecords_View", vm, MyViewWindow);
            if (result.HasValue && result.Value)
            {
                if (vm.SelectedCalibrationRecordList == null || vm.SelectedCalibrationRecordList.Count == 0)
                    return;

                Calculate(false);
                // Recalculated before preview so the output matches the current data; ReloadRecord
                // is passed as the callback.
                RecordPreviewHelper.PreviewRecord(vm.SelectedCalibrationRecordList, ReloadRecord);
            }
        }


        /// <summary>
        /// Previews one record by title and reloads its audit fields afterwards.
        /// </summary>
        private void PreviewRecord(string uutTile)
        {
            if (string.IsNullOrEmpty(uutTile))
                return;

            int index = GetUUTTileIndex(uutTile);
            if (index > -1 && index < CalibrationRecords.Count)
                PreviewRecod(true, CalibrationRecords[index]);
        }

        /// <summary>
        /// Recalculates, previews, then, when reload is true, refreshes auditor, verification date
        /// and audit status from the stored info.
        /// </summary>
        private void PreviewRecod(bool reload, CalibrationRecord record)
        {
            if (record == null)
                return;

            Calculate(false);
            RecordPreviewHelper.PreviewRecord(record, true, ReloadRecord);

            if (reload)
            {
                using (Cal2Context context = Cal2Context.CreateInstance(false))
                {
                    // The stored row is found by the record's RecordID; a record with no stored
                    // row keeps its current audit fields.
                    var calData = context.CalibrationDatas.FirstOrDefault(t => t.DataID.Equals(record.RecordID));
                    if (calData != null)
                    {
                        var triInfo = CalibrationInfo.LoadInfo(calData.CalInfo);
                        record.CalibrationInfo.Auditor = triInfo.Auditor;
                        record.CalibrationInfo.VerificationDate = triInfo.VerificationDate;
                        record.CalibrationInfo.AuditStatus = triInfo.AuditStatus;
                    }

                }
            }
        }

        /// <summary>
        /// Prints the records chosen in the selection dialog after recalculation.
        /// </summary>
        protected override void Print()
        {
            if (CalibrationRecords == null || CalibrationRecords.Count == 0)
                return;

            SelectCalRecordsViewModel vm = new SelectCalRecordsViewModel(CalibrationRecords, false, LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_PRINTRECORD"), LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_PRINT"));
            bool? result = _uiVisualizer.ShowDialog("Cal2UI_SelectCalRecords_View", vm, MyViewWindow);
            if (result.HasValue && result.Value)
            {
                if (vm.SelectedCalibrationRecordList == null || vm.SelectedCalibrationRecordList.Count == 0)
                    return;

                Calculate(false);
                CalibrationRecordHelper.PrintRecord(vm.SelectedCalibrationRecordList.ToList());
            }
        }

        private void PrintRecord(string uutTile)
        {
            if (string.IsNullOrEmpty(uutTile))
                return;

            // Recalculates before resolving the title, so the printed record has fresh results.
            Calculate(false);
            int index = GetUUTTileIndex(uutTile);
            if (index > -1 && index < CalibrationRecords.Count)
                CalibrationRecordHelper.PrintRecord(CalibrationRecords[index]);
        }

        /// <summary>
        /// Exports the chosen records either merged into one file picked by the user or through the
        /// helper's own export.
        /// </summary>
        protected override void Export()
        {
            if (CalibrationRecords == null || CalibrationRecords.Count == 0)
                return;

            SelectCalRecordsViewModel vm = new SelectCalRecordsViewModel(CalibrationRecords, false, LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_EXPORTRECORD"), LanguageHelper.Instance.GetString("LANG_BUTTON_EXPORT"),true);
            bool? result = _uiVisualizer.ShowDialog("Cal2UI_SelectCalRecords_View", vm, MyViewWindow);
            if (result.HasValue && result.Value)
            {
                if (vm.SelectedCalibrationRecordList == null || vm.SelectedCalibrationRecordList.Count == 0)
                    return;

                Calculate(false);
                if(vm.IsMergeSingleFile)
                {
                    //文件对象
                    SaveFileDialog dialog = new System.Windows.Forms.SaveFileDialog();
                    // Any extension is accepted; the chosen name goes straight to BuildAndSave.
                    dialog.Filter = "All Files|*.*";
                    if (dialog.ShowDialog() == DialogResult.OK)
                    {
                        string fileName = dialog.FileName;

                        CertificateExcelBuilder.BuildAndSave(vm.SelectedCalibrationRecordList, fileName);
                        ACalMessageBox.ShowInfo(
                            LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                            LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_EXPORTFILESUCCESS"));
                    }
                    
                }
                else
                {
                    CalibrationRecordHelper.ExportRecord(vm.SelectedCalibrationRecordList.ToList(), null);
                }
            }
        }

        private void ExportRecord(string uutTile)
        {
            if (string.IsNullOrEmpty(uutTile))
                return;

            // Recalculates before exporting the record that matches the title.
            Calculate(false);
            int index = GetUUTTileIndex(uutTile);
            if (index > -1 && index < CalibrationRecords.Count)
                CalibrationRecordHelper.ExportRecord(CalibrationRecords[index], null);
        }

        /// <summary>
        /// Subclass hook for exporting uncertainty and its calculation process; empty here.
        /// </summary>
        public virtual void ExportCalculationProcess(object SelectionDataInfo)
        {
            
        }

        /// <summary>
        /// Previews certificates for chosen records; the dialog allows only records that have
        /// results.
        /// </summary>
        protected override void PreviewCert()
        {
            if (CalibrationRecords == null || CalibrationRecords.Count == 0)
                return;

            SelectCalRecordsViewModel vm = new SelectCalRecordsViewModel(CalibrationRecords, false, LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_PREVIEWCERTIFICATE"), LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_PREVIEW"));
            vm.IsNeedSelectedRecordsHaveResults = true;
            bool? result = _uiVisualizer.ShowDialog("Cal2UI_SelectCalRecords_View", vm, MyViewWindow);
            if (result.HasValue && result.Value)
            {
                if (vm.SelectedCalibrationRecordList == null || vm.SelectedCalibrationRecordList.Count == 0)
                    return;

                Calculate(false);
                List<Certificate> certificates = new List<Certificate>();
                foreach (var record in vm.SelectedCalibrationRecordList)
                    certificates.Add(CertificateFileHelper.CreateCertificate(record));

                // All certificates are built first and then previewed together, with ReloadRecord
                // as the callback.
                CertificatePreviewHelper.BatchPreviewCert(certificates, true, true, ReloadRecord);

            }
        }

        /// <summary>
        /// Previews one record's certificate after recalculation; uncalculated or InCalibration
        /// records show a message instead.
        /// </summary>
        private void PreviewCert(string uutTile)
        {
            if (string.IsNullOrEmpty(uutTile))
                return;

            Calculate(false);
            int index = GetUUTTileIndex(uutTile);
            if (index > -1 && index < CalibrationRecords.Count)
            {
                CalibrationRecord record = CalibrationRecords[index];
                // Same guard as CanBuildCertificate, applied to one record: calculated and past
                // InCalibration.
                if (record.CalibrationInfo.IsCalculation == false || record.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.InCalibration)
                {
                    ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_CERTIFICATE_INCALIBRATINGRECORDSCANNOTGENERATECERT");
                    return;
                }
                Certificate cert = CertificateFileHelper.CreateCertificate(record);
                CertificatePreviewHelper.PreviewCert(cert,true, true, ReloadRecord);
            }
        }

        /// <summary>
        /// Saves, then builds certificates for the chosen records with results; a failed save
        /// builds nothing.
        /// </summary>
        protected override void BuildCert()
        {
            if (CalibrationRecords == null || CalibrationRecords.Count == 0)
                return;

            SelectCalRecordsViewModel vm = new SelectCalRecordsViewModel(CalibrationRecords, false, LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_BUILDCERTRECORD"), LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_BUILD"));
            vm.IsNeedSelectedRecordsHaveResults = true;
            bool? result = _uiVisualizer.ShowDialog("Cal2UI_SelectCalRecords_View", vm, MyViewWindow);
            if (result.HasValue && result.Value)
            {
                try
                {
                    if (vm.SelectedCalibrationRecordList == null || vm.SelectedCalibrationRecordList.Count == 0)
                        return;
                    if (!Save(false))
                        return;
                    List<Certificate> certs = new List<Certificate>();
                    foreach (CalibrationRecord record in vm.SelectedCalibrationRecordList)
                    {
                        Certificate cert = CertificateFileHelper.CreateCertificate(record);
                        certs.Add(cert);
                    }


                    // The success message appears only when the helper reports that building
                    // succeeded.
                    if (CertificateFileHelper.BuildCertificate(certs, ModuleManager.Instance.MainWindow))
                    {
                        ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_CERTIFICATE_GENERATESUCCESS");
                    }
                }                
                catch (Exception ex)
                {
                    ExceptionHelper.HandleException(ex);
                } 
            }
        }

        /// <summary>
        /// Saves all records, then builds and previews the certificate of the record matching the
        /// title.
        /// </summary>
        private void BuildCert(string uutTile)
        {
            if (string.IsNullOrEmpty(uutTile))
                return;
            // Saving happens before the title lookup, so all records are saved even if the title
            // matches none.
            if (!Save(false))
                return;
            int index = GetUUTTileIndex(uutTile);
            if (index > -1 && index < CalibrationRecords.Count)
            {
                try
                {
                    CalibrationRecord record = CalibrationRecords[index];
                    if (record.CalibrationInfo.IsCalculation == false || record.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.InCalibration)
                    {
                        ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_CERTIFICATE_INCALIBRATINGRECORDSCANNOTGENERATECERT");
                        return;
                    }
                    Certificate cert = CertificateFileHelper.CreateCertificate(record);
                    if (CertificateFileHelper.BuildCertificate(cert, ModuleManager.Instance.MainWindow))
                    {
                        // The built certificate is previewed only after a successful build.
                        CertificatePreviewHelper.PreviewCert(cert, false, true, null);
                    }  
                }
                catch (Exception ex)
                {
                    ExceptionHelper.HandleException(ex);
                }               
            }
        }
        /// <summary>
        /// Returns the title's position in DUTInfoTitles, which matches the record's index in
        /// CalibrationRecords; an empty title, empty table or unknown title gives -1.
        /// </summary>
        protected int GetUUTTileIndex(string uutTile)
        {
            if (!string.IsNullOrEmpty(uutTile) && DUTInfoTitles != null && DUTInfoTitles.Count > 0)
            {
                var list = DUTInfoTitles.Select(t => t.Title).ToList();
                if (list != null)
                    return list.IndexOf(uutTile);
            }

            return -1;
        }
        #endregion ===========================================
        #region=================不确定度=================================
        /// <summary>
        /// After confirmation, recalculates the uncertainty of each final-result set point in the
        /// view model and decides whether uncertainty info is shown.
        /// </summary>
        private void RefreshExUncertainty(TemperatureSetPointDataViewModel spData)
        {
            string title = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
            string message =string.Format( LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_REFRESH_EXUNCERTAINTY_MSG"));
            bool isSure = ACalMessageBox.ShowQuestion(title, message) == MessageBoxResult.Yes;
            if (!isSure)
                return;
            // Cast is lazy, so every list entry must be a final-result set point when the loop
            // reads it.
            var Spdatas = spData.UUTSetPointDataList.Cast<TemperatureDUTSetPointDataFinalResultBase>();
            if (Spdatas != null)
            {
                foreach (var sp in Spdatas)
                {
                    // Each final result's first non-null DUT set point is passed with it to the
                    // uncertainty calculation for CalRecord's UUT configuration.
                    var setpointDataBase = sp.Select<TemperatureDUTSetPointDataBase, TemperatureDUTSetPointDataBase>(t => t).FirstOrDefault(t => t != null);
                    TemperatureMeasuringUncertaintyBAO.CalculateTemperatureTestDataUncertainty(sp, setpointDataBase, CalRecord.UUTConfiguration.ID);
                }
                // Uncertainty info shows when at least one set point has both an uncertainty and a
                // reading-error pass value.
                spData.IsShowSetPointUncertaintInfo = Spdatas.Any(spfrData => spfrData != null && spfrData.Uncertainty != null && spfrData.IsReadingErrorPassed != null);
            }
        }
        /// <summary>
        /// Opens the uncertainty editor for a temperature set point, then refreshes its uncertainty
        /// when the editor closes with success.
        /// </summary>
        private void OpenUncertaintyManagement(object spData)
        {
            try
            {
                try
                {
                    if (spData is TemperatureSetPointDataViewModel)//温度设定点
                    {
                        MeasuringUncertainty measuringUncertainty = null;
                        TemperatureSetPointDataViewModel sp = spData as TemperatureSetPointDataViewModel;
                        var muList = MeasuringUncertaintyDAO.GetMeasuringUncertaintys(CalRecord.UUTConfiguration.ID);
                        if (muList != null)
                        {
                            try
                            {
                                // The uncertainty linked to the first final result is preferred;
                                // otherwise, or when reading it throws, the first one of the
                                // configuration is used.
                                var spfrData = sp.UUTSetPointDataList.Cast<TemperatureDUTSetPointDataFinalResultBase>().FirstOrDefault();
                                if (spfrData != null && spfrData.Uncertainty != null)
                                    measuringUncertainty = muList.Where(t => t.ID == spfrData.Uncertainty.UncertaintyID).FirstOrDefault();
                                else
                                    measuringUncertainty = muList.FirstOrDefault();
                            }
                            catch
                            {
                                measuringUncertainty = muList.FirstOrDefault();
                            }
                        }
                        // With nothing stored, a new enabled uncertainty is prepared with
                        // CalRecord's class, configuration and type IDs.
                        if (measuringUncertainty == null)
                        {
                            measuringUncertainty = new MeasuringUncertainty();
                            measuringUncertainty.UUTClassID = CalRecord.UUTConfiguration.UUTClassID;
                            measuringUncertainty.UUTConfigurationID = CalRecord.UUTConfiguration.ID;
                            measuringUncertainty.UUTTypeID = CalRecord.UUTConfiguration.UUTTypeID;
                            measuringUncertainty.IsEnable = true;
                        }

                        NewTemperatureMeasuringUncertaintyViewModel model = new NewTemperatureMeasuringUncertaintyViewModel(measuringUncertainty);
                        bool? result = _uiVisualizer.ShowDialog("Cal2UI_Temperature_Uncertainty_Edit_View", model, MyViewWindow);

                        // After success, final-result data refreshes through RefreshExUncertainty
                        // and any other set-point type through the switch version.
                        if (result.HasValue && result.GetValueOrDefault())

                            if (sp.UUTSetPointDataList.FirstOrDefault() is TemperatureDUTSetPointDataFinalResultBase)
                                RefreshExUncertainty(sp);
                            else
                                RefershSwitchExUncertainty(sp);
                    }

                }
                catch (Exception ex)
                {
                    ExceptionHelper.HandleException(ex);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }
        /// <summary>
        /// Switch counterpart of RefreshExUncertainty: recalculates each switch set point's
        /// uncertainty after confirmation.
        /// </summary>
        private void RefershSwitchExUncertainty(TemperatureSetPointDataViewModel spData)
        {
            string title = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
            string message = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_REFRESH_EXUNCERTAINTY_MSG"));
            bool isSure = ACalMessageBox.ShowQuestion(title, message) == MessageBoxResult.Yes;
            if (!isSure)
                return;
            var Spdatas = spData.UUTSetPointDataList.Cast<TemperatureSwitchSetPointDataBase>();
            if (Spdatas != null)
            {
                foreach (var sp in Spdatas)
                {
                    TemperatureMeasuringUncertaintyBAO.CalculateTemperatureSwitchTestDataUncertainty(sp, CalRecord.UUTConfiguration.ID);
                }
                // Uncertainty info shows when at least one switch set point has both the set-point
                // error and the differential-gap uncertainty.
                spData.IsShowSetPointUncertaintInfo = Spdatas.Any(spfrData => spfrData != null && spfrData.SetPointErrorUncertainty != null && spfrData.DifferentialGapUncertainty != null);
            }
        }
        /// <summary>
        /// 修改单个setPoint不确定度
        /// </summary>
        /// <param name="spData"></param>
        public void EditSetPointUncertaintyRecord(TemperatureDUTSetPointDataFinalResultBase spData)
        {

        }
        /// <summary>
        /// 修改单个DUT的不确定度值
        /// </summary>
        /// <param name="title"></param>
        public void EditUncertaintyRecord(string title)
        {

        }
        /// <summary>
        /// Collects uncertainty evaluation records for the titled UUT by calibration item and opens
        /// the preview when at least one is built; an unknown title returns.
        /// </summary>
        public override void ShowUncertianty(string title = "")
        {
            int index = GetUUTTileIndex(title);
            if (index < 0)
                return;

            UncertaintyPreviewViewModel vm = new UncertaintyPreviewViewModel();

            // Indication error applies to every UUT type except switches, and is added only when
            // its record has set points.
            if (CalibrationRecords[index].UUTInfo.UUTType.UUTTypeID != UUTTypeConstant.T_SWITCHES)
            {
                UncertaintyEvaluationRecord detESR = TemperatureMeasuringUncertaintyBAO.GetUncertaintyCalRecord(CalibrationRecords[index], UncertaintyCalibrationItemType.IndicationError);
                if (detESR != null && detESR.Profile.SetPoints.Count > 0)
                {
                    vm.CalItemTypeList.Add(UncertaintyCalibrationItemType.IndicationError);
                    vm.UncertaintyEvaluationRecordDic.Add(UncertaintyCalibrationItemType.IndicationError, detESR);
                }
            }
            // Set-point deviation and differential gap apply to the five listed types and to
            // indicators. Example: a switch gets only these two; a digital thermometer gets these
            // two plus indication error.
            if (!(CalibrationRecords[index].UUTInfo.UUTType.UUTTypeID != UUTTypeConstant.T_SWITCHES &&
                CalibrationRecords[index].UUTInfo.UUTType.UUTTypeID != UUTTypeConstant.T_PRESSURE_FILLED_THERMOMETER &&
                CalibrationRecords[index].UUTInfo.UUTType.UUTTypeID != UUTTypeConstant.T_BIMETAL_THERMOMETER &&
                CalibrationRecords[index].UUTInfo.UUTType.UUTTypeID != UUTTypeConstant.T_DIGITAL_THERMOMETER &&
                CalibrationRecords[index].UUTInfo.UUTType.UUTTypeID != UUTTypeConstant.T_TRANSFORMER_WINDING_THERMOMETER) ||
                CalibrationRecords[index].UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.T_INDICATOR)
            {
                UncertaintyEvaluationRecord setESR = TemperatureMeasuringUncertaintyBAO.GetUncertaintyCalRecord(CalibrationRecords[index], UncertaintyCalibrationItemType.SetPointDeviation);
                if (setESR != null && setESR.Profile.SetPoints.Count > 0)
                {
                    vm.CalItemTypeList.Add(UncertaintyCalibrationItemType.SetPointDeviation);
                    vm.UncertaintyEvaluationRecordDic.Add(UncertaintyCalibrationItemType.SetPointDeviation, setESR);
                }
                UncertaintyEvaluationRecord dgESR = TemperatureMeasuringUncertaintyBAO.GetUncertaintyCalRecord(CalibrationRecords[index], UncertaintyCalibrationItemType.DifferentialGap);
                if (dgESR != null && dgESR.Profile.SetPoints.Count > 0)
                {
                    vm.CalItemTypeList.Add(UncertaintyCalibrationItemType.DifferentialGap);
                    vm.UncertaintyEvaluationRecordDic.Add(UncertaintyCalibrationItemType.DifferentialGap, dgESR);
                }
            }

            // Picks the evaluation record to show from the collected items; with none collected no
            // dialog opens.
            vm.InitializeEvaluationRecord();

            if (vm.EvaluationRecord != null)
            {
                bool? result = _uiVisualizer.ShowDialog("CalUI_UncertaintyPreviewView", vm, View);
                if (result.HasValue && vm.HaveSaved)
                {
                }
            }
        }
        #endregion
        #region ===================工具包分割线==========================

        /// <summary>
        /// 管理实验室信息
        /// </summary>
        public void ManageLabInfo()
        {

            // The chosen lab is written to CalRecord only after the dialog succeeds; other records
            // receive it on the next sync.
            ManageLabInfoViewModel vm = new ManageLabInfoViewModel();
            bool? result = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_SystemConfiguration_DataCenter_ManageLabInfoView", vm, View);
            if (result.HasValue && result.Value)
            {
                if (CalRecord != null)
                    CalRecord.CalibrationInfo.LabInfo = vm.SelectedItem;
            }
        }
        #region 记录窗口显示的曲线绘制相关方法

        /// <summary>
        /// Fills the chart titles and points from AsFound or AsLeft data depending on the mode;
        /// both modes write the AsFound chart properties.
        /// </summary>
        public virtual void GetTemperatureErrorChartParameter(CalibrationRecord calrecord)
        {
            if (calrecord == null)
                return;

            if (!IsAsLeftMode)
            {
                AsFoundChartTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_TITLE_WITHDATATYPE"),
                    LanguageHelper.Instance.GetString(UUTTypeHelper.GetUUTType(calrecord.UUTInfo.UUTType.UUTTypeID).ResxName),
                    LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ASFOUNDDATA")
                    );

                if (calrecord.AsFoundData != null)
                {
                    TemperatureTestData testData = calrecord.AsFoundData as TemperatureTestData;
                    // Both the horizontal and vertical titles use the set-point unit string, so
                    // the axes share one unit.
                    string DUTOutputSingleUnit = testData.SetPointUnitString;
                    string SetPointUnit = testData.SetPointUnitString;    //统一为表体头显示

                    AsFoundChartVerTitle = CombineVerticalHeader(SetPointUnit);
                    AsFoundChartHorTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_HORITIALHEADER"), DUTOutputSingleUnit);
                    var charpoints = testData.GetChartPointList();
                    // The chart is hidden when every point has zero tolerance; records without
                    // data of the current mode also hide it.
                    if (charpoints.All(p => p.Tolerance == 0))
                        AsFoundChartPoint = null;
                    else
                        AsFoundChartPoint = charpoints;
                }
                else
                {
                    AsFoundChartPoint = null;
                }
            }
            else if (IsAsLeftMode)
            {
                AsFoundChartTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_TITLE_WITHDATATYPE"),
                    LanguageHelper.Instance.GetString(UUTTypeHelper.GetUUTType(calrecord.UUTInfo.UUTType.UUTTypeID).ResxName),
                    LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ASLEFTDATA")
                    );
                if (calrecord.AsLeftData != null)
                {
                    TemperatureTestData testData = calrecord.AsLeftData as TemperatureTestData;
                    string DUTOutputSingleUnit = testData.SetPointUnitString;
                    string SetPointUnit = testData.SetPointUnitString;   //统一为表体头显示

                    AsFoundChartHorTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_HORITIALHEADER"), DUTOutputSingleUnit);
                    AsFoundChartVerTitle = CombineVerticalHeader(SetPointUnit);
                    var charpoints = testData.GetChartPointList();
                    if (charpoints.All(p => p.Tolerance == 0))
                        AsFoundChartPoint = null;
                    else
                        AsFoundChartPoint = charpoints;
                }
                else
                {
                    AsFoundChartPoint = null;
                }
            }


        }
        #endregion

        protected void ShowHistoryLog()
        {
            // The history log is loaded for the first record's task ID; no log or no process
            // entries shows an info message instead.
            CalibrationRecord record = CalibrationRecords.FirstOrDefault();
            var tTaskLogHeader = TemperatureTaskLogHeaderDataDAO.GetTaskLogByTaskID(record.TemperatureTaskID, true);
            if (tTaskLogHeader == null || tTaskLogHeader.TempTaskProcessInfos == null || tTaskLogHeader.TempTaskProcessInfos.Count == 0)
            {
                //历史记录空提示
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MODULT_TESTCENTER_HISTORYLOG_NOCALLOG"));
            }
            else
            {
                TemperatureTaskHistoryLogsViewModel vm = new TemperatureTaskHistoryLogsViewModel(tTaskLogHeader);
                bool? result = _uiVisualizer.ShowDialog("Cal2UITemperatureTaskHistoryLogsView", vm, this);
                if (result.HasValue && result.Value)
                {
                }
            }
        }

        #region 重置默认值

        /// <summary>
        /// 重置默认值
        /// </summary>
        protected void SetDefaultValue()
        {
            // Confirmation is asked only when some record already has results in the data set of
            // the current mode.
            bool needConfrim = false;
            //任何一个数据有结果数据，则提示需要确认是否重置
            if (IsAsLeftMode)
                needConfrim = CalibrationRecords.Any(t => t.AsLeftData != null && t.AsLeftData.TestResult!=null &&t.AsLeftData.TestResult.HasResult);
            else
                needConfrim = CalibrationRecords.Any(t => t.AsFoundData!=null&&t.AsFoundData.TestResult!=null&&t.AsFoundData.TestResult.HasResult);

            if (needConfrim )
            {
                // No is the default button; answering No or cancelling keeps the current values.
                var dialogResult = ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION")
                    , LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_RECORD_SET_DEFAULTVALUE_MSG"), MessageBoxResult.No);
                if (dialogResult == MessageBoxResult.No||dialogResult==MessageBoxResult.Cancel)
                {
                    return;
                }
            }
            //强制设置成非复测数据模式
            IsReportMode = false;
            // The tool works on AsLeft or AsFound data according to the mode and recalculates only
            // when it reports success.
            TestToolViewModel vm = new TestToolViewModel(IsAsLeftMode);
            if ( vm.SetDefaultValue(this))
                Calculate(false);
        }
        #endregion 
        #endregion
    }
}
