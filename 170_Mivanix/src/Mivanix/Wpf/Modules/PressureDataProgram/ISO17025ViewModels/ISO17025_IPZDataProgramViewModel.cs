/*
 * Drives the screen for creating or editing a calibration record of a converter whose electric
 * input signal (4 to 20 mA by default) maps to a pressure output range. The shared state is the
 * base class's CalRecord: InitializeCalibrationRecord fills a new record with defaults, and
 * CreateByCalibrationRecord adopts a stored one. FormLoad then resolves the record's lookup
 * objects against this view model's lists and prepares test items, so one of those two methods
 * must run first. Edits to resolution, range, output signal or accuracy rebuild the as-found and
 * as-left ISO17025_IPConverter_TestData through InitializeData, and only while the record is new.
 * Calculate, Degrade and CancelDegrade judge that data and may step the accuracy down.
 * RefreshErrorLineData turns the results into chart points and axis ranges.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using System.Windows;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Business.Uncertainty;
using Cal2.Wpf.Business.ViewModels;
using Cal2.Wpf.Modules.DataProgramBase.DataStruct;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.Wpf.Modules.PressureDataProgram.ISOSetDegradeList.ViewModels;
using Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels;
using Cal2.Wpf.Modules.UncertaintyCenter.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2Chart.Helper;
using Microsoft.Research.DynamicDataDisplay.Charts;

namespace Cal2.Wpf.Modules.PressureDataProgram.ISO17025ViewModels
{
    /// <summary>
    /// NonShared makes each import of this exported view model get its own instance, so the lookup
    /// lists and CalRecord are never shared between open screens.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2DataProgram_ISO17025_IPZDataProgramViewModel")]
    public class ISO17025_IPZDataProgramViewModel : DataProgramViewModelBase
    {
        #region Field

        /// <summary>
        /// Filled by MEF through the Import attribute; MEF sets field imports after the constructor
        /// finishes, so the null written in the constructor does not remain once composition is
        /// done.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer;
        /// <summary>
        /// Fixed view name set in the constructor; it is handed to each Manage*CommandTM so their
        /// dialogs know which view opened them.
        /// </summary>
        private string _View;
        private string _Title;
        /// <summary>
        /// Each of the four Manage* command objects holds the CalRecord it was built with, so they
        /// are rebuilt whenever a record is initialized or loaded.
        /// </summary>
        private ManageUUTInfoCommandTM _ManageUUTInfoCommand;
        private ManageStandardCommandTM _ManageStandardCommand;
        private ManageLabInfoCommandTM _ManageLabInfoCommand;
        private ManageTestDataCommandTM _ManageTestDataCommand;
        /// <summary>
        /// The lookup lists below are filled once in the constructor, except AccuracyTypeList,
        /// which depends on the record's UUT configuration and is reloaded per record.
        /// </summary>
        private List<ElectricSignalUnit> _ElectricInputUnitList;
        private ObservableCollection<string> _WorkMediumList;
        private List<AccuracyType> _AccuracyTypeList;
        private List<ASMEGradeType> _AccuracyGradeList;
        private List<PressureSensorType> _PressureSensorTypeList;
        private List<TransferFunction> _TransferFunctionList;
        private ObservableCollection<double> _ResolutionList;
        private List<Unit> _PressureOutputUnitList;
        /// <summary>
        /// AccuracyOne, AccuracyTwo and AccuracyThree act as a trio: AccuracySelectionChanged makes
        /// one of them Visible, for FullSpan, Grade or Custom accuracy, and collapses the other
        /// two.
        /// </summary>
        private Visibility _AccuracyOne;
        private Visibility _AccuracyTwo;
        private Visibility _AccuracyThree;
        /// <summary>
        /// Holds the FirstCalibration items currently applied to the test data; InitialTestItem
        /// replaces it, and the edit dialog edits it in place.
        /// </summary>
        private ObservableCollection<CalibrationItem> _CalibrationItemList;
        #endregion

        #region Property

        /// <summary>
        /// 显示界面的视图名称
        /// </summary>
        public override string View
        {
            // Read-only; set only in the constructor.
            get { return _View; }
        }

        /// <summary>
        /// 界面显示标题
        /// </summary>
        public string Title
        {
            get { return _Title; }
            set 
            {
                SetPropertyValue(ref _Title,value,"Title");
            }
        }

        /// <summary>
        /// 送检单位命令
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
        /// 管理标准命令
        /// </summary>
        public ManageStandardCommandTM ManageStandardCommand
        {
            get { return _ManageStandardCommand; }
            set
            {
                SetPropertyValue(ref _ManageStandardCommand, value, "ManageStandardCommand");
            }
        }

        /// <summary>
        /// 实验室条件命令
        /// </summary>
        public ManageLabInfoCommandTM ManageLabInfoCommand
        {
            get { return _ManageLabInfoCommand; }
            set
            {
                SetPropertyValue(ref _ManageLabInfoCommand, value, "ManageLabInfoCommand");
            }
        }

        /// <summary>
        /// 管理测试数据命令
        /// </summary>
        public ManageTestDataCommandTM ManageTestDataCommand
        {
            get { return _ManageTestDataCommand; }
            set
            {
                SetPropertyValue(ref _ManageTestDataCommand, value, "ManageTestDataCommand");
            }
        }

        /// <summary>
        /// 电输入单位列表
        /// </summary>
        public List<ElectricSignalUnit> ElectricInputUnitList
        {
            get { return _ElectricInputUnitList; }
            set
            {
                SetPropertyValue(ref _ElectricInputUnitList, value, "ElectricInputUnitList");
            }
        }

        /// <summary>
        /// 工作介质列表
        /// </summary>
        public ObservableCollection<string> WorkMediumList
        {
            get { return _WorkMediumList; }
            set 
            {
                SetPropertyValue(ref _WorkMediumList, value, "WorkMediumList");
            }
        }

        /// <summary>
        /// 精度类型列表
        /// </summary>
        public List<AccuracyType> AccuracyTypeList
        {
            get { return _AccuracyTypeList; }
            set 
            {
                SetPropertyValue(ref _AccuracyTypeList, value, "AccuracyTypeList");
            }
        }

        /// <summary>
        /// 精度等级列表
        /// </summary>
        public List<ASMEGradeType> AccuracyGradeList
        {
            get { return _AccuracyGradeList; }
            set
            {
                SetPropertyValue(ref _AccuracyGradeList, value, "AccuracyGradeList");
            }
        }

        /// <summary>
        /// 压力传感器类型列表
        /// </summary>
        public List<PressureSensorType> PressureSensorTypeList
        {
            get { return _PressureSensorTypeList; }
            set 
            { 
                SetPropertyValue(ref _PressureSensorTypeList, value, "PressureSensorTypeList");
            }
        }

        /// <summary>
        /// 传递函数列表
        /// </summary>
        public List<TransferFunction> TransferFunctionList
        {
            get { return _TransferFunctionList; }
            set
            {
                SetPropertyValue(ref _TransferFunctionList, value, "TransferFunctionList");
            }
        }

        /// <summary>
        /// 分辨力类型
        /// </summary>
        public ObservableCollection<double> ResolutionList
        {
            get { return _ResolutionList; }
            set
            {
                SetPropertyValue(ref _ResolutionList, value, "ResolutionList");
            }
        }

        /// <summary>
        /// 压力输出单位列表
        /// </summary>
        public List<Unit> PressureOutputUnitList
        {
            get { return _PressureOutputUnitList; }
            set
            {
                SetPropertyValue(ref _PressureOutputUnitList, value, "PressureOutputUnitList");
            }
        }

        /// <summary>
        /// 精度第一种控件
        /// </summary>
        public Visibility AccuracyOne
        {
            get { return _AccuracyOne; }
            set
            {
                SetPropertyValue(ref _AccuracyOne, value, "AccuracyOne");
            }
        }

        /// <summary>
        /// 精度第二种控件
        /// </summary>
        public Visibility AccuracyTwo
        {
            get { return _AccuracyTwo; }
            set
            {
                SetPropertyValue(ref _AccuracyTwo, value, "AccuracyTwo");
            }
        }

        /// <summary>
        /// 精度第三种控件
        /// </summary>
        public Visibility AccuracyThree
        {
            get { return _AccuracyThree; }
            set
            {
                SetPropertyValue(ref _AccuracyThree, value, "AccuracyThree");
            }
        }

        /// <summary>
        /// 校准项
        /// </summary>
        public ObservableCollection<CalibrationItem> CalibrationItemList
        {
            get { return _CalibrationItemList; }
            set
            {
                SetPropertyValue(ref _CalibrationItemList, value, "CalibrationItemList");
            }
        }

        #endregion

        #region Command

        /// <summary>
        /// 窗体加载
        /// </summary>
        public IDelegateCommand ActivateCommand { get; private set; }

        /// <summary>
        /// 压力传感器类型绑定
        /// </summary>
        public IDelegateCommand PressureSensorTypeSelectionChangedCommand { get; private set; }

        /// <summary>
        /// 分辨力
        /// </summary>
        public IDelegateCommand ResolutionSelectionChangedCommand { get; private set; }

        /// <summary>
        /// 量程上下限
        /// </summary>
        public IDelegateCommand RangeTextChangedCommand { get; private set; }

        /// <summary>
        /// 量程单位
        /// </summary>
        public IDelegateCommand RangeUnitSelectionChangedCommand { get; private set; }

        /// <summary>
        /// 准确度等级
        /// </summary>
        public IDelegateCommand AccuracySelectionChangedCommand { get; private set; }

        /// <summary>
        /// 输出信号上下限
        /// </summary>
        public IDelegateCommand OutputSignalTextChangedCommand { get; private set; }

        /// <summary>
        /// 输出信号单位
        /// </summary>
        public IDelegateCommand OutputSignalUnitSelectionChangedCommand { get; private set; }


        /// <summary>
        /// 自定义精度
        /// </summary>
        public IDelegateCommand CustomAccuracyCommand { get; private set; }

        /// <summary>
        /// 修改校准项和方案命令
        /// </summary>
        public IDelegateCommand EditCalibrationItemsProfileCommand { get; private set; }
        #endregion

        #region Construct

        /// <summary>
        /// 空的构造函数
        /// </summary>
        public ISO17025_IPZDataProgramViewModel()
            : base()
        {
            _uiVisualizer = null;
            // Created up front so the edit dialog and bindings have a non-null collection before
            // InitialTestItem first fills it.
            _CalibrationItemList = new ObservableCollection<CalibrationItem>();
            _View = "Cal2UI_PressureDataProgram_ISO17025_IPZDataProgramView";
            // The view fires ActivateCommand on load, which is what calls FormLoad.
            ActivateCommand = new DelegateCommand(FormLoad);
            PressureSensorTypeSelectionChangedCommand = new DelegateCommand(PressureSensorTypeSelectionChanged);
            ResolutionSelectionChangedCommand = new DelegateCommand(ResolutionSelectionChanged);
            RangeTextChangedCommand = new DelegateCommand(RangeTextChanged);
            RangeUnitSelectionChangedCommand = new DelegateCommand(RangeUnitSelectionChanged);
            AccuracySelectionChangedCommand = new DelegateCommand(AccuracySelectionChanged);
            OutputSignalTextChangedCommand = new DelegateCommand(OutputSignalTextChanged);
            OutputSignalUnitSelectionChangedCommand = new DelegateCommand(OutputSignalUnitSelectionChanged);
            CustomAccuracyCommand = new DelegateCommand(CustomAccuracy);
            // Resolution choices are decade steps from 1 down to 0.00001; the chosen value later
            // sets the decimal digits of the test data in InitializeData.
            ResolutionList = new ObservableCollection<double> { 1, 0.1, 0.01, 0.001, 0.0001, 0.00001 };
            // The second lambda is the can-execute check, so editing calibration items is only
            // offered while IsEnableEdit is true.
            EditCalibrationItemsProfileCommand = new DelegateCommand(EditCalibrationItemsProfile, ()=> { return IsEnableEdit; });

            // These lists are loaded before any record exists because both record entry points and
            // FormLoad pick defaults from them with FirstOrDefault or index 0.
            AccuracyGradeList = ASMEGradeType.GetAllGradeTypes();
            CustomerList = CustomerDAO.GetData().ToList();
            WorkMediumList = WorkMediumHelper.GetDefaultData();
            PressureSensorTypeList = PressureSensorType.GetAllSensorTypes();
            ElectricInputUnitList = ElectricSignalUnit.GetUnits();
            PressureOutputUnitList = Unit.GetPressureUnits();
            TransferFunctionList = TransferFunction.GetTransferFunctiontItems(); ;
            // The error graph button starts visible; the degrade list button stays hidden until
            // AccuracySelectionChanged or CreateByCalibrationRecord finds FullSpan accuracy.
            IsShowErrorGraphButton = true;
            IsShowSetDegradeList = false;
        }
        #endregion

        #region Method
        /// <summary>
        /// 初始化校准记录
        /// </summary>
        /// <param name="record"></param>
        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            base.InitializeCalibrationRecord(record);
            // Replaces whatever UUTInfo the base set with a fresh IPConvertersInfo; every later
            // cast to IPConvertersInfo in this class relies on this type.
            CalRecord.UUTInfo = new IPConvertersInfo();
            // Must run before the default block below, which reads AccuracyTypeList.
            AccuracyTypeList = CalRecord.UUTConfiguration.GetAccuracyTypeList();
            // Defaults are written only when this call returns false; when it returns true, the
            // branch is empty and the UUTInfo state from that call is kept.
            if (GetLastTimeCalibrationData(CalRecord.UUTConfiguration.UUTTypeID, CalRecord.UUTConfiguration.ID))
            {

            }
            else
            {
                CalRecord.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>();
                IPConvertersInfo ipConverters = CalRecord.UUTInfo as IPConvertersInfo;
                ipConverters.UUTType = CalRecord.UUTConfiguration.CurrentUUTType;
                ipConverters.UUTName = string.Empty;
                ipConverters.FactoryNo = string.Empty;
                ipConverters.WorkMeidum = WorkMediumList.FirstOrDefault();
                // Default pressure range is 0 to 100 kPa, with the range's own unit taken from its
                // lower end.
                ipConverters.Range.Down.P = 0;
                ipConverters.Range.Down.Unit = PressureUnit.kPa;
                ipConverters.Range.Up.P = 100;
                ipConverters.Range.Up.Unit = PressureUnit.kPa;
                ipConverters.Range.Unit = ipConverters.Range.Down.Unit;
                ipConverters.Accuracy = new PressureAccuracy();
                ipConverters.Accuracy.Type = AccuracyTypeList.FirstOrDefault();
                // This 0.1 percent FS and the grade are provisional: when AccuracyTypeList has
                // entries, the Accuracy object is replaced later in this method with FSPercent 1.
                ipConverters.Accuracy.FSPercent = 0.1;
                ipConverters.Accuracy.Grade = AccuracyGradeList.FirstOrDefault();
                ipConverters.EstimatedAccuracy = 1;
                ipConverters.SensorType = PressureSensorTypeList.FirstOrDefault();
                ipConverters.TransferFunction = TransferFunctionList.FirstOrDefault();
                if (PressureOutputUnitList != null && PressureOutputUnitList.Count > 0)
                {
                    // The chained assignment makes OutputSignal and Range one shared PressureRange
                    // of 20 to 100 kPa, replacing the 0 to 100 kPa set above.
                    ipConverters.OutputSignal = ipConverters.Range = new PressureRange(20, 100, "kPa");
                }
                // Default input is an electric 4 to 20 mA signal; Calculate and the chart's
                // horizontal axis both work in this input range.
                ipConverters.InputSignal = new Signal { LRV = 4, URV = 20, Unit = "mA", Type = SignalType.ElectricSignal };
            }
            IPConvertersInfo ipConvertersInfo = CalRecord.UUTInfo as IPConvertersInfo;
            // In both branches Range ends up as the same object as OutputSignal, so edits to one
            // are seen through the other.
            ipConvertersInfo.Range = ipConvertersInfo.OutputSignal;
            // No degrade is pending on a new record; Degrade fills OriginalAccuracy and
            // CancelDegradeNotSave clears it.
            ipConvertersInfo.OriginalAccuracy = null;
            CalRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
            // Each configured industry norm is wrapped in a SerializableIndustryNorm so the list
            // can be stored with the record.
            for (int i = 0; i < CalRecord.UUTConfiguration.IndustryNorms.Count; ++i)
            {
                SerializableIndustryNorm industryNorm = new SerializableIndustryNorm(CalRecord.UUTConfiguration.IndustryNorms.ToList()[i]);
                CalRecord.CalibrationInfo.IndustryNormList.Add(industryNorm);
            }

            // The first norm becomes the record's displayed norm code and name; with no norms,
            // both fields keep their previous values.
            if (CalRecord.CalibrationInfo.IndustryNormList != null && CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                CalRecord.CalibrationInfo.IndustryNormCode = CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                CalRecord.CalibrationInfo.IndustryNormName = CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }

            // Record numbering receives UUTInfo, so it has to follow the UUT defaults above.
            SetRecordNo(CalRecord.CalibrationInfo, CalRecord.UUTInfo);
            CalRecord.CalibrationInfo.CertificateNo = string.Empty;
            // InitializeCalibrationInterval must run first because the due date below reads
            // CalIntervalValue.Value, the value of a nullable.
            InitializeCalibrationInterval();
            CalRecord.CalibrationInfo.CalibrationDate = DateTime.Now;
            CalRecord.CalibrationInfo.CalIntervalTypes = DomainModel.Common.CalibrationIntervalDateType.GetData();
            // Due date is the calibration date (now) advanced by the interval value in the unit
            // held by CalIntervalDateTypeObject.
            CalRecord.CalibrationInfo.DueDate = DomainModel.Common.CalibrationIntervalDateType.GetCalRecordDueDatetime(
                CalRecord.CalibrationInfo.CalibrationDate,
                CalRecord.CalibrationInfo.CalIntervalValue.Value, CalRecord.CalibrationInfo.CalIntervalDateTypeObject); ;
            CalRecord.CalibrationInfo.VerificationDate = null;
            CalRecord.CalibrationInfo.ReceivedDate = CalRecord.UUTInfo.ReceivedDate;
            // Environment readings are filled into CalibrationInfo by the data layer.
            GlobalDAO.GetEnvironmentInfo(CalRecord.CalibrationInfo);
            CalRecord.CalibrationInfo.Verifier = GlobalParam.Instance.LoginUser.FullName;
            CalRecord.CalibrationInfo.Auditor = null;
            CalRecord.CalibrationInfo.AuditStatus = null;
            CalRecord.CalibrationInfo.UploadStatus = null;
            CalRecord.CalibrationInfo.UploadDate = null;
            // The lab info defaults to the lab tied to the logged-in user, who is also written as
            // verifier.
            CalRecord.CalibrationInfo.LabInfo = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);
            // A copy of the configured calibration items; InitialTestItem later filters it to
            // FirstCalibration items.
            CalRecord.CalibrationInfo.CalibrationItemConfig = new ObservableCollection<CalibrationItem>(CalRecord.UUTConfiguration.CalibrationItemList);
            CalRecord.CalibrationInfo.BusinessType = BusinessType.Calibration;
            CalRecord.CalibrationInfo.CalFee = CalRecord.UUTInfo.CalFee;
            // Builds as-found data from the UUT, the configured profile and the global converter
            // accuracy setting, then marks it AsFound so InitializeData keeps that type.
            CalRecord.AsFoundData = new ISO17025_IPConverter_TestData(CalRecord.UUTInfo as IPConvertersInfo, CalRecord.TestConfiguration.Profile as IPConvertersCalibrationProfile, GlobalParam.Instance.IPConverters.Accuracy);
            CalRecord.AsFoundData.DataType = TestDataType.AsFound;
            // With initialAllInfo true, InitializeData replaces this object with one built on a
            // freshly computed profile, so the result must be stored back.
            CalRecord.AsFoundData = InitializeData(CalRecord.AsFoundData, true);
            // Command objects are built only now that CalRecord holds its final UUT info and test
            // data.
            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, CalRecord, View);
            ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageTestDataCommand = new ManageTestDataCommandTM(this);
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ISO_NEWIPCONVERTERSCALRECORD");
            IPConvertersInfo pti = CalRecord.UUTInfo as IPConvertersInfo;
            // These assignments run in both branches, so work medium, sensor type and accuracy
            // always start from the first list entries, with 1 percent FS accuracy.
            if (WorkMediumList != null && WorkMediumList.Count > 0)
            {
                pti.WorkMeidum = WorkMediumList[0];
            }
            if (PressureSensorTypeList != null && PressureSensorTypeList.Count > 0)
            {
                pti.SensorType = PressureSensorTypeList[0];
            }
            if (AccuracyTypeList != null && AccuracyTypeList.Count > 0)
            {
                pti.Accuracy = new PressureAccuracy() { Type = AccuracyTypeList[0], FSPercent = 1 };
            }
            pti.GetResolution();
            // The transfer function is only filled when still null, so one chosen in the default
            // branch is kept.
            if (TransferFunctionList != null && TransferFunctionList.Count > 0 && pti.TransferFunction == null)
            {
                pti.TransferFunction = TransferFunctionList[0];
            }
        }

        /// <summary>
        /// 由校准记录创建ViewModel
        /// </summary>
        /// <param name="record"></param>
        public override void CreateByCalibrationRecord(CalibrationRecord record)
        {
            IsNew = false;
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ISO_EDITIPCONVERTERSCALRECORD");
            // Uses the incoming record, because CalRecord is assigned only on the next line.
            InitializeAccuracyList(record);
            CalRecord = record;
            IPConvertersInfo pti = CalRecord.UUTInfo as IPConvertersInfo;
            // Button state is restored from stored data: an UnPass result offers Degrade, a saved
            // OriginalAccuracy means a degrade was applied and can be cancelled, and FullSpan
            // accuracy offers the degrade list.
            if (CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.UnPass)
            {
                IsShowDegrade = true;
            }
            if (pti.OriginalAccuracy != null)
            {
                IsShowCancelDegrade = true;
            }
            if (pti.Accuracy.Type == AccuracyType.FullSpan)
            {
                IsShowSetDegradeList = true;
            }
            // The input unit is forced to mA regardless of what was stored.
            pti.InputSignal.Unit = "mA";
            if (string.IsNullOrEmpty(pti.WorkMeidum))
                pti.WorkMeidum = WorkMediumList[0];
            // Swaps the loaded transfer function for the list instance with the same ID, so the
            // record holds the same object the list holds; with no match, the loaded object stays.
            for (int i = 0; i < TransferFunctionList.Count; i++)
            {
                if (pti.TransferFunction.ID == TransferFunctionList[i].ID)
                {
                    pti.TransferFunction = TransferFunctionList[i];
                    break;
                }
            }
            // Same swap for the sensor type, matched by TypeID.
            for (int i = 0; i < PressureSensorTypeList.Count; i++)
            {
                if (pti.SensorType.TypeID == PressureSensorTypeList[i].TypeID)
                {
                    pti.SensorType = PressureSensorTypeList[i];
                    break;
                }
            }

            if (CalRecord.CalibrationInfo.IndustryNormList != null && CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                CalRecord.CalibrationInfo.IndustryNormCode = CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                CalRecord.CalibrationInfo.IndustryNormName = CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }

            // Both data sets are recalculated against the current UUT info; because as-left runs
            // second, its result wins. For example, as-found UnPass and as-left Pass leave the
            // record Pass.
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
            // Rebuilt so the command objects hold this loaded record rather than any earlier one.
            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, CalRecord, View);
            ManageTestDataCommand = new ManageTestDataCommandTM(this);
        }

        /// <summary>
        /// 窗体加载
        /// </summary>
        public override void FormLoad()
        {
            IPConvertersInfo pti = CalRecord.UUTInfo as IPConvertersInfo;
            // An empty stored work medium falls back to the first list entry.
            if (string.IsNullOrEmpty(pti.WorkMeidum))
                pti.WorkMeidum = WorkMediumList.FirstOrDefault();
            if (pti != null)
            {
                // Lookup objects are re-resolved by ID against the lists; FirstOrDefault yields
                // null when an ID has no match.
                pti.Accuracy.Type = AccuracyTypeList.Where(t => t.TypeID == pti.Accuracy.Type.TypeID).FirstOrDefault();
                pti.SensorType = PressureSensorTypeList.Where(t => t.TypeID == pti.SensorType.TypeID).FirstOrDefault();
                pti.TransferFunction = TransferFunctionList.Where(t => t.ID == pti.TransferFunction.ID).FirstOrDefault();
            }
            // A missing accuracy gets the first type with 1 percent FS; otherwise the type is
            // matched to the list instance again.
            if (AccuracyTypeList != null && AccuracyTypeList.Count > 0)
            {
                if (pti.Accuracy == null)
                    pti.Accuracy = new PressureAccuracy { Type = AccuracyTypeList[0], FSPercent = 1 };
                else
                    pti.Accuracy.Type = AccuracyTypeList.Where(t => t.TypeID == pti.Accuracy.Type.TypeID).FirstOrDefault();
            }
            // A null sensor type takes the first list entry; otherwise it is matched by TypeID.
            if (PressureSensorTypeList != null && PressureSensorTypeList.Count > 0)
            {
                if (pti.SensorType == null)
                    pti.SensorType = PressureSensorTypeList[0];
                else
                    pti.SensorType = PressureSensorTypeList.Where(t => t.TypeID == pti.SensorType.TypeID).FirstOrDefault();
            }

            // These flags tell the base class which data sets exist; only existing sets get their
            // calibration items applied.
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
            // Passing false leaves the existing test data objects in place rather than rebuilding
            // them.
            AccuracySelectionChanged(false);   //如果界面上的准确度等级是不可用的, 那么第一次加载的时候需要进行计算, 由于本方法最后一行用到了CalRecord.AsLeftData中的数据, 所以要将此行代码放到InitialTestItem(CalRecord.AsLeftData);的后面
            base.FormLoad();
            string s = string.Empty;
            // ValidBaseInfo is only reached when ValidBeforeCalculation passes; either failure
            // puts the result back to InCalibration. The collected message in s is not shown here.
            if (!ValidBeforeCalculation() || !ValidBaseInfo(ref s))
            {
                CalRecord.CalibrationInfo.CalibrationResult = CalibrationRecordTestItemStatus.InCalibration;
            }
        }

        /// <summary>
        /// 计算方法
        /// </summary>
        /// <param name="isShowMessage"></param>
        /// <returns></returns>
        public override bool Calculate(bool isShowMessage)
        {
            IPConvertersInfo info = CalRecord.UUTInfo as IPConvertersInfo;

            //检查自定义精度指标的有效性
            if (info.Accuracy.Type == AccuracyType.Custom)
            {
                // Custom accuracy segments must cover exactly the input span. With input 4 to 20
                // mA, segments 4 to 12 and 12 to 20 pass, but 4 to 18 returns false. Min and Max
                // need at least one segment.
                if (info.InputSignal.LRV != info.Accuracy.SegmentAccuracy.AccuracyItems.Min(item => item.RangeMin)
                    || info.InputSignal.URV != info.Accuracy.SegmentAccuracy.AccuracyItems.Max(item => item.RangeMax))
                {
                    if (isShowMessage)
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_UUT_CUSTOMACCURACYNOTMATCHRANGE"));
                    return false;
                }
            }

            // The base calculation's result is what this method returns; the lines below only
            // update the Degrade button.
            bool flag = base.Calculate(isShowMessage);

            // For non-custom accuracy, the Degrade button shows when the latest data (as-left if
            // present, else as-found) fails; custom accuracy leaves the button as it is.
            if (info.Accuracy.Type != AccuracyType.Custom)
            {
                ISO17025_IPConverter_TestData testData;

                if (CalRecord.AsLeftData != null)
                {
                    testData = CalRecord.AsLeftData as ISO17025_IPConverter_TestData;
                }
                else
                {
                    testData = CalRecord.AsFoundData as ISO17025_IPConverter_TestData;
                }

                IsShowDegrade = !testData.GetIsDataCalcPass();
            }

            return flag;
        }

        /// <summary>
        /// 降级计算
        /// </summary>
        public override void Degrade()
        {
            IPConvertersInfo info = CalRecord.UUTInfo as IPConvertersInfo;

            // Grade degrade remembers the original grade, then moves one step to the next entry of
            // AccuracyGradeList. The last grade has no successor and stays unchanged, so the
            // recalculation repeats the failure.
            if (info.Accuracy.Type == AccuracyType.Grade)
            {
                info.OriginalAccuracy = new PressureAccuracy();
                info.OriginalAccuracy.Grade = info.Accuracy.Grade;
                for (int i = 0; i < AccuracyGradeList.Count - 1; i++)
                {
                    if (info.Accuracy.Grade == AccuracyGradeList[i])
                    {
                        info.Accuracy.Grade = AccuracyGradeList[i + 1];
                        break;
                    }
                }
                // Silent recalculation; it sets IsShowDegrade to whether the data still fails at
                // the new grade.
                Calculate(false);
                if (!IsShowDegrade)
                {
                    IsShowCancelDegrade = true;
                    // On a pass the user confirms the degraded accuracy. Answering no restores the
                    // original through CancelDegradeNotSave; answering yes hides Degrade and calls
                    // the base CancelDegrade.
                    if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADESUCCESS"), info.Accuracy)) != MessageBoxResult.Yes)
                    {
                        IsShowCancelDegrade = false;
                        CancelDegradeNotSave();
                    }
                    else
                    {
                        IsShowDegrade = false;
                        base.CancelDegrade();
                    }
                    return;
                }
            }
            else if (info.Accuracy.Type == AccuracyType.FullSpan)
            {
                // Full-span degrade takes its candidate percentages from a new
                // IPZSetDegradeListViewModel, the same type the degrade list dialog edits.
                IPZSetDegradeListViewModel setDegradeList = new IPZSetDegradeListViewModel();
                info.OriginalAccuracy = new PressureAccuracy();
                info.OriginalAccuracy.FSPercent = info.Accuracy.FSPercent;
                // Walks the list once, recalculating after each index and stopping at the first
                // pass. For example, with a list of 0.1, 0.2, 0.5, 1.0 and FSPercent 0.2: index 0
                // gives 0.2, index 1 gives 0.5, index 2 gives 1.0.
                for (int i = 0; i < setDegradeList.IPConverterAccuracyList.Count - 1; i++)
                {
                    if (info.Accuracy.FSPercent >= setDegradeList.IPConverterAccuracyList[i])
                    {
                        info.Accuracy.FSPercent = setDegradeList.IPConverterAccuracyList[i + 1];
                    }
                    Calculate(false);
                    if (!IsShowDegrade)
                    {
                        IsShowCancelDegrade = true;
                        // The accuracy text in the prompt has its surrounding plus-minus bracket
                        // removed.
                        if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADESUCCESS"), info.Accuracy.ToString().Replace("±(", "").Replace(")", ""))) != MessageBoxResult.Yes)
                        {
                            IsShowCancelDegrade = false;
                            CancelDegradeNotSave();
                        }
                        else
                        {
                            IsShowDegrade = false;
                            base.CancelDegrade();
                        }
                        return;
                    }
                }
            }
            // Reached when no step passed or when the accuracy type is neither Grade nor FullSpan;
            // the failure is reported and the original accuracy restored.
            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADEFAILED"));
            CancelDegradeNotSave();
        }

        /// <summary>
        /// 取消降级
        /// </summary>
        public override void CancelDegrade()
        {
            // Restores the accuracy locally before the base class runs its own cancel handling.
            CancelDegradeNotSave();
            base.CancelDegrade();
        }

        /// <summary>
        /// 取消自动降级不保存
        /// </summary>
        private void CancelDegradeNotSave()
        {
            // Puts back only the field that matches the current type (FS percent or grade) from
            // OriginalAccuracy, then clears it and recalculates silently so the result matches the
            // restored accuracy.
            IPConvertersInfo info = CalRecord.UUTInfo as IPConvertersInfo;

            if (info.Accuracy.Type == AccuracyType.FullSpan)
            {
                info.Accuracy.FSPercent = info.OriginalAccuracy.FSPercent;
            }

            if (info.Accuracy.Type == AccuracyType.Grade)
            {
                info.Accuracy.Grade = info.OriginalAccuracy.Grade;
            }

            info.OriginalAccuracy = null;
            IsShowCancelDegrade = false;
            Calculate(false);
        }
     

        /// <summary>
        /// 降级列表
        /// </summary>
        public override void SetDegradeList()
        {
            // Opens the degrade list dialog on a fresh view model; Degrade later builds its own
            // instance to read the percentages.
            IPZSetDegradeListViewModel setDegradeList = new IPZSetDegradeListViewModel();
            bool? flag = _uiVisualizer.ShowDialog("Cal2UI_PressureDataProgram_ISO17025_IPZDataProgramSetDegradeListView", setDegradeList); //降级列表
        }

        /// <summary>
        /// 返回顶部新建
        /// </summary>
        public override void NewCalibration()
        {
            // The base creates the new record first; items and degrade buttons are then reset
            // against it.
            base.NewCalibration();
            PressureSensorTypeSelectionChanged();
            InitialTestItem(CalRecord.AsLeftData);
            InitialTestItem(CalRecord.AsFoundData);
            IsShowDegrade = false;
            IsShowCancelDegrade = false;
        }

        /// <summary>
        /// 新建校准方案
        /// </summary>
        public override void NewCalibrationProfile()
        {
            // Returns early without test data; otherwise the profile is cloned from as-left data
            // when present, else from as-found, so the helper edits a copy.
            CalibrationProfileBase profile = new IPConvertersCalibrationProfile();
            if (CalRecord.TestData == null)
                return;
            if (CalRecord.AsLeftData != null)
            {
                profile = CalRecord.AsLeftData.Profile.Clone() as IPConvertersCalibrationProfile;
            }
            else
            {
                profile = CalRecord.AsFoundData.Profile.Clone() as IPConvertersCalibrationProfile;
            }
            if (CalRecord.UUTInfo == null)
                return;
            Cal2.DomainModel.UUT uut = CalRecord.UUTInfo.ConvertToUUT();
            bool showClearMessage = true;
            // Because && binds tighter than ||, this reads as (CalibrationInfo set and Pass) or
            // UnPass; either way a record with a Pass or UnPass result gets no clear-data message.
            if (CalRecord.CalibrationInfo != null && CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.Pass || CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.UnPass)
                showClearMessage = false;
            UUTCalProfileHelper helper = new UUTCalProfileHelper(uut, profile, true, showClearMessage, MyViewWindow);
            // A cancelled profile dialog leaves the data untouched.
            if (!helper.IsOK)
                return;
            profile = helper.Profile;
            // The record is marked as not calculated, since the set points are about to change.
            CalRecord.CalibrationInfo.IsCalculation = false;
            // Both data sets receive the same profile instance and are re-initialized from it
            // before the chart is refreshed.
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
            RefreshErrorLineData();
        }

        /// <summary>
        /// 修改校准项
        /// </summary>
        public void EditCalibrationItemsProfile()
        {
            // The dialog works on CalibrationItemList directly, and IsEnableEdit is passed so it
            // can be opened read-only.
            EditCalibrationItemListViewModel vm = new EditCalibrationItemListViewModel(CalibrationItemList, IsEnableEdit);

            //打开修改校准项界面
            bool? flag = _uiVisualizer.ShowDialog("Cal2UI_CalibrationItemSettingsView", vm, MyViewWindow);
            // Only an explicit OK reapplies the edited items to both data sets.
            if (flag != null && (bool)flag)
            {
                InitialTestItem(CalRecord.AsLeftData);
                InitialTestItem(CalRecord.AsFoundData);
            }
        }

        /// <summary>
        /// 检查测试数据类型
        /// </summary>
        /// <param name="testDataBase">测试数据</param>
        public override bool BindingTestItemWithCode(TestDataBase testDataBase)
        {
            // Accepts only this converter's ISO17025 test data; any other type, or null, yields
            // false.
            ISO17025_IPConverter_TestData testData = testDataBase as ISO17025_IPConverter_TestData;

            if (testData == null)
            {
                return false;
            }

            return true;
        }

        #endregion

        #region Helper
        /// <summary>
        /// 初始化精度列表
        /// </summary>
        /// <param name="record">校准记录</param>
        private void InitializeAccuracyList(CalibrationRecord record)
        {
            // The accuracy types come from the record's UUT configuration, while the grade list is
            // the full ASME set.
            AccuracyTypeList = record.UUTConfiguration.GetAccuracyTypeList();
            AccuracyGradeList = ASMEGradeType.GetAllGradeTypes();
        }

        /// <summary>
        /// 自定义精度
        /// </summary>
        private void CustomAccuracy()
        {
            string title = string.Empty;
            // The dialog title depends on whether the UUT info is new.
            if (CalRecord.UUTInfo.IsNew)
                title = LanguageHelper.Instance.GetString("LANG_UUT_TESTCONFIGURATION_NEWCUSTOMACCURACY");
            else
                title = LanguageHelper.Instance.GetString("LANG_UUT_TESTCONFIGURATION_EDITCUSTOMACCURACY");
            // The current segments are kept so a cancelled dialog can put them back.
            var oldSegmentAccuracy = (CalRecord.UUTInfo as IPConvertersInfo).Accuracy.SegmentAccuracy;
            // The dialog receives the same IPConvertersInfo object, so its changes land in the
            // record directly.
            NewCustomAccuracyViewModel viewModel = new NewCustomAccuracyViewModel(CalRecord.UUTInfo as IPConvertersInfo) { Title = title };
            bool? flag = _uiVisualizer.ShowDialog("Cal2UI_TestConfiguration_NewCustomAccuracyView", viewModel);
            // Cancelling the custom accuracy dialog keeps the earlier segment accuracy.
            if (flag == null || ((bool)!flag))
            {
                (CalRecord.UUTInfo as IPConvertersInfo).Accuracy.SegmentAccuracy = oldSegmentAccuracy;
                return;
            }
            (CalRecord.UUTInfo as IPConvertersInfo).Accuracy.SegmentAccuracy = viewModel.UUT.Accuracy.SegmentAccuracy;
            // Each existing data set is pointed at the record's UUT info so later calculations see
            // the new segments.
            if (CalRecord.AsFoundData != null)
                CalRecord.AsFoundData.UUTInfo = CalRecord.UUTInfo;
            if (CalRecord.AsLeftData != null)
                CalRecord.AsLeftData.UUTInfo = CalRecord.UUTInfo;
        }

        /// <summary>
        ///初始化测试数据
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public override TestDataBase InitializeData(TestDataBase data, bool initialAllInfo)
        {
            // The profile is computed even when data is null; a null data argument is returned
            // unchanged.
            IPConvertersInfo info = CalRecord.UUTInfo as IPConvertersInfo;
            IPConvertersCalibrationProfile profile = InitializeProfile(info);
            if (data != null)
            {
                TestDataType dataType = data.DataType;
                // When rebuilding, the new object keeps the old DataType, read into dataType
                // before the replacement.
                if (initialAllInfo)//如果有必要，重新构建data对象
                {
                    data = new ISO17025_IPConverter_TestData(info, profile, GlobalParam.Instance.IPConverters.Accuracy);
                }
                data.DataType = dataType;
                // Reference values carry one more decimal than UUT values; for example, if the
                // resolution yields 2 UUT digits, reference values get 3.
                data.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(info.Resolution);
                data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;
                data.AccuracyGrades = GlobalParam.Instance.IPConverters.Accuracy;
                // Any earlier result is reset, so rebuilt data must be calculated again.
                data.TestResult = CalibrationRecordTestItemStatus.InCalibration;
                if (initialAllInfo)
                {
                    InitilizeProfile(data);
                }
            }
            // May be a new object, so callers store the return value back into CalRecord.
            return data;
        }

        /// <summary>
        /// 新建测试数据
        /// </summary>
        /// <param name="dataType">数据类型</param>
        /// <returns>新建的数据</returns>
        public override TestDataBase NewTestData(TestDataType dataType)
        {
            // Like InitializeData with a full rebuild, plus calibration items applied, for data
            // created from scratch.
            IPConvertersInfo info = CalRecord.UUTInfo as IPConvertersInfo;
            IPConvertersCalibrationProfile profile = InitializeProfile(info);
            TestDataBase data = new ISO17025_IPConverter_TestData(info, profile, GlobalParam.Instance.IPConverters.Accuracy);
            data.DataType = dataType;
            data.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(info.Resolution);
            data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;
            data.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            InitilizeProfile(data);
            InitialTestItem(data);
            return data;
        }

        /// <summary>
        /// 初始化方案
        /// </summary>
        /// <param name="pInfo"></param>
        /// <returns></returns>
        private IPConvertersCalibrationProfile InitializeProfile(IPConvertersInfo pInfo)
        {
            // An existing converter profile on the record is reused and changed in place: its
            // ranges follow the UUT signals and its points are divided again.
            IPConvertersCalibrationProfile profile = new IPConvertersCalibrationProfile();
            if (CalRecord.TestData != null && CalRecord.TestData.Profile != null && CalRecord.TestData.Profile is IPConvertersCalibrationProfile)
            {
                profile = CalRecord.TestData.Profile as IPConvertersCalibrationProfile;
                profile.ElectricRange = pInfo.InputSignal;
                profile.Range = pInfo.OutputSignal;
                profile.Points = profile.AutoDivideSetPoints();
            }
            else
            {
                profile.ElectricRange = pInfo.InputSignal;
                profile.Range = pInfo.OutputSignal;
                profile.DivisionMethod = DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.Symmetric;
                // Otherwise a symmetric profile is built with at least 5 set points: a global
                // setting of 3 gives 5, and 8 stays 8.
                profile.SetPointNumber = GlobalParam.Instance.IPConverters.SetPointNumber < 5 ? 5 : GlobalParam.Instance.IPConverters.SetPointNumber;
                profile.Points = profile.AutoDivideSetPoints();
            }

            return profile;
        }

        /// <summary>
        /// 初始化方案
        /// </summary>
        /// <param name="data"></param>
        protected override void InitilizeProfile(TestDataBase data)
        {
            if (data == null)
                return;
            // The data object rebuilds its own profile state before the binding data is prepared.
            ISO17025_IPConverter_TestData ipConverter_TestData = data as ISO17025_IPConverter_TestData;
            if (ipConverter_TestData != null)
            {
                ipConverter_TestData.InitilizeProfile(true);
            }
            InitialBindingPressureData(ipConverter_TestData);
        }

        /// <summary>
        /// 重新初始化测试数据
        /// </summary>
        private void RedoInitializeTestData(bool initialAllInfo)
        {
            // Test data is rebuilt only on new records; edits on a stored record leave its data as
            // saved.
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
        /// 初始化检定项信息
        /// </summary>
        /// <param name="testdata"></param>
        private void InitialTestItem(TestDataBase testdata)
        {
            if (testdata == null)
                return;
            #region 获得校准项 从记录 SerialiabeleIndustryNorm 或 从送检单位
            // When the record has no item config, items come from the UUT configuration, and the
            // record stores a deep copy made by a binary serialize and deserialize round trip, so
            // it shares no instances with the configuration.
            if (CalRecord.CalibrationInfo.CalibrationItemConfig == null)
            {
                CalibrationItemList = new ObservableCollection<CalibrationItem>(CalRecord.UUTConfiguration.CalibrationItemList.Where(t => t.ServiceCondition == ServiceConditionType.FirstCalibration));
                CalRecord.CalibrationInfo.CalibrationItemConfig = SerializerFactory.BinaryDeserialize(null, SerializerFactory.BinarySerialize(CalibrationItemList).GetBuffer()) as ObservableCollection<CalibrationItem>;
            }
            else
                CalibrationItemList = new ObservableCollection<CalibrationItem>(CalRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.ServiceCondition == ServiceConditionType.FirstCalibration));

            // If filtering left no FirstCalibration items, the items are taken again from the UUT
            // configuration and the record's config is replaced with a fresh copy.
            if (CalibrationItemList == null || !(CalibrationItemList.Count > 0))
            {
                CalibrationItemList = new ObservableCollection<CalibrationItem>(CalRecord.UUTConfiguration.CalibrationItemList.Where(t => t.ServiceCondition == ServiceConditionType.FirstCalibration));
                CalRecord.CalibrationInfo.CalibrationItemConfig = SerializerFactory.BinaryDeserialize(null, SerializerFactory.BinarySerialize(CalibrationItemList).GetBuffer()) as ObservableCollection<CalibrationItem>;
            }
                
            #endregion
            ISO17025_IPConverter_TestData pttd = testdata as ISO17025_IPConverter_TestData;
            if (pttd != null)
            {
                // The chosen items are applied only to ISO17025 converter data; other types are
                // skipped.
                pttd.InitialCalibrationItems(CalibrationItemList);
            }
        }
        /// <summary>
        /// 验证送检单位信息是否满足要求复写父类方法
        /// </summary>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public override bool ValidBaseInfo(ref string errorMessage)
        {
            // Every failed check appends its own line to errorMessage instead of stopping, so the
            // user sees all problems at once; the base result is the starting point.
            bool flag = true;
            flag = base.ValidBaseInfo(ref errorMessage);
            IPConvertersInfo ipConverters = CalRecord.UUTInfo as IPConvertersInfo;
            if (string.IsNullOrEmpty(ipConverters.UUTName))
            {
                flag = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_UUTNAME") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            if (!ipConverters.Accuracy.IsValidAccuracy())
            {
                flag = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            if (double.IsNaN(ipConverters.InputSignal.LRV) || double.IsNaN(ipConverters.InputSignal.URV) || ipConverters.InputSignal.Unit == null)
            {
                flag = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            // Zero resolution passes; only NaN or negative values fail.
            if (double.IsNaN(ipConverters.Resolution) || ipConverters.Resolution < 0)
            {
                flag = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_RESOLUTION") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            if (ipConverters.SensorType == PressureSensorType.Unknow)
            {
                flag = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_PRESSURETYPE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }

            if (ipConverters.TransferFunction == TransferFunction.Unknow)
            {
                flag = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_UUT_TRANSFERFUNCTION") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            if (ipConverters.OutputSignal == null)
            {
                flag = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_OUTPUTSINGAL") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            return flag;
        }

        #endregion

        #region CommandMethod

        /// <summary>
        /// 压力传感器类型选择改变
        /// </summary>
        private void PressureSensorTypeSelectionChanged()
        {
        }

        /// <summary>
        /// 分辨力改变
        /// </summary>
        private void ResolutionSelectionChanged()
        {
            // Resolution only changes digit counts, so the data is re-initialized without
            // rebuilding the objects.
            IPConvertersInfo info = CalRecord.UUTInfo as IPConvertersInfo;
            if (info == null)
                return;
            RedoInitializeTestData(false);
        }

        /// <summary>
        /// 量程文本框改变
        /// </summary>
        private void RangeTextChanged()
        {
            // Rebuilds only for an ascending input span: 4 and 20 rebuild, while 20 and 4 or 4 and
            // 4 leave the data as it is.
            if ((CalRecord.UUTInfo as IPConvertersInfo).InputSignal.LRV < (CalRecord.UUTInfo as IPConvertersInfo).InputSignal.URV)
            {
                RedoInitializeTestData(true);
            }
        }

        /// <summary>
        /// 量程单位改变
        /// </summary>
        private void RangeUnitSelectionChanged()
        {
        }

        /// <summary>
        /// 准确度等级改变
        /// </summary>
        private void AccuracySelectionChanged()
        {
            // The command path always re-initializes the test data; FormLoad calls the overload
            // with false instead.
            AccuracySelectionChanged(true);
        }

        /// <summary>
        /// 精度等级改变
        /// </summary>
        /// <param name="isReDoInitializeTestData"></param>
        private void AccuracySelectionChanged(bool isReDoInitializeTestData)
        {
            IPConvertersInfo pgi = CalRecord.UUTInfo as IPConvertersInfo;
            // An unknown type, or one not in this UUT's list, falls back to the first allowed
            // type; otherwise it is replaced by the list instance with the same TypeID.
            if (pgi.Accuracy.Type == AccuracyType.Unknow || !AccuracyTypeList.Contains(pgi.Accuracy.Type))
                pgi.Accuracy.Type = AccuracyTypeList.FirstOrDefault();
            else pgi.Accuracy.Type = AccuracyTypeList.Where(t => t.TypeID == pgi.Accuracy.Type.TypeID).FirstOrDefault();
            // FullSpan shows the first accuracy control and the degrade list; Grade shows the
            // second; Custom shows the third and also hides Degrade.
            if (pgi.Accuracy.Type == AccuracyType.FullSpan)
            {
                AccuracyOne = Visibility.Visible;
                AccuracyTwo = AccuracyThree = Visibility.Collapsed;
                IsShowSetDegradeList = true;
            }
            else if (pgi.Accuracy.Type == AccuracyType.Grade)
            {
                // Grade is normalized the same way as the type, falling back to the first ASME
                // grade.
                if (pgi.Accuracy.Grade == ASMEGradeType.Unknow || !AccuracyGradeList.Contains(pgi.Accuracy.Grade))
                    pgi.Accuracy.Grade = AccuracyGradeList.FirstOrDefault();
                else pgi.Accuracy.Grade = AccuracyGradeList.Where(t => t.TypeID == pgi.Accuracy.Grade.TypeID).FirstOrDefault();
                AccuracyOne = AccuracyThree = Visibility.Collapsed;
                AccuracyTwo = Visibility.Visible;
                IsShowSetDegradeList = false;
            }
            else if (pgi.Accuracy.Type == AccuracyType.Custom)
            {
                AccuracyOne = AccuracyTwo = Visibility.Collapsed;
                AccuracyThree = Visibility.Visible;
                IsShowSetDegradeList = false;
                IsShowDegrade = false;
            }
            // The display text is refreshed after normalization so it shows the accuracy actually
            // in use.
            pgi.AccuracyStr = pgi.Accuracy.ToString();
            if (isReDoInitializeTestData)
            {
                RedoInitializeTestData(false);
            }
        }

        /// <summary>
        /// 事件 - 输出信号文本框改变
        /// </summary>
        private void OutputSignalTextChanged()
        {
            // Only an output range whose lower end is below its upper end triggers a full rebuild
            // of the test data.
            if ((CalRecord.UUTInfo as IPConvertersInfo).OutputSignal.Down.P < (CalRecord.UUTInfo as IPConvertersInfo).OutputSignal.Up.P)
            {
                RedoInitializeTestData(true);
            }
        }

        /// <summary>
        /// 输出信号单位
        /// </summary>
        private void OutputSignalUnitSelectionChanged()
        {
            // A unit change keeps the data objects and only re-initializes them.
            RedoInitializeTestData(false);
        }

        /// <summary>
        /// 传递函数
        /// </summary>
        private void TransferFunctionSelectionChanged()
        {
            // Requires both the input span and the output range to be ascending before rebuilding.
            if ((CalRecord.UUTInfo as IPConvertersInfo).InputSignal.LRV < (CalRecord.UUTInfo as IPConvertersInfo).InputSignal.URV && (CalRecord.UUTInfo as IPConvertersInfo).OutputSignal.Down.P < (CalRecord.UUTInfo as IPConvertersInfo).OutputSignal.Up.P)
            {
                RedoInitializeTestData(true);
            }
        }

        #endregion

        #region 数据绑定相关方法
        /// <summary>
        /// 初始化压力绑定数据
        /// </summary>
        /// <param name="testData">测试数据</param>
        public override void InitialBindingPressureData(TestDataBase testData)
        {

            // The reference accuracy and the as-found or as-left data are set before the chart
            // refresh, which reads CalRecord's data sets.
            InitReferenceAccuracy();
            //设置AsFoundTestData和AsLeftData
            SetAsFoundOrAsLeftTestData(testData);
            RefreshErrorLineData();
            if (testData == null)
                return;
            ISO17025_IPConverter_TestData asfoundData = testData as ISO17025_IPConverter_TestData;
            if (asfoundData != null)
            {
                // Grouped rows are built only for ISO17025 converter data.
                asfoundData.InitilizeGroupedTestDataList();
            }
            // Set points of the profile are rounded according to the calibration points of the
            // data's pressure rows.
            testData.Profile.RoundSetPoint(from t in asfoundData.PressureData select t.CalibrationPoint);
        }
        #endregion

        #region 错误线数据
        public override void RefreshErrorLineData()
        {
            // The label switch follows the global setting on every refresh.
            IsShowErrorLineDataLable = GlobalParam.Instance.IsShowErrorLineDataLable;
            //设置横坐标范围
            PressureGaugeInfo pressureGaugeInfo = CalRecord.UUTInfo as PressureGaugeInfo;
            // The UUT info is passed as PressureGaugeInfo; the override below casts it back to
            // IPConvertersInfo to read the input signal.
            SetHorizontalByPressureGaugeRange(pressureGaugeInfo);
            //获取AsFound数据的错误线上的点
            if (CalRecord.AsFoundData != null)
            {
                // Only data with a Pass or UnPass verdict is charted; any other status clears the
                // as-found points.
                CalibrationRecordTestItemStatus status = CalRecord.AsFoundData.IsPass();
                if (status != CalibrationRecordTestItemStatus.Pass && status != CalibrationRecordTestItemStatus.UnPass)
                {
                    AsFoundChartPoint = null;
                }
                else
                {
                    ISO17025_IPConverter_TestData asFoundTestData = CalRecord.AsFoundData as ISO17025_IPConverter_TestData;
                    AsFoundChartTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_TITLE_WITHDATATYPE"), LanguageHelper.Instance.GetString(UUTTypeHelper.GetUUTType(asFoundTestData.UUTInfo.UUTType.UUTTypeID).ResxName), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ASFOUNDDATA"));
                    // The horizontal axis is in the electric input unit and the vertical axis in
                    // the pressure output unit.
                    string horTitle = (asFoundTestData.UUTInfo as IPConvertersInfo).InputSignal.Unit;
                    string verTitle = (asFoundTestData.UUTInfo as IPConvertersInfo).OutputSignal.Unit.ToString();
                    AsFoundChartHorTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_HORITIALHEADER"), horTitle);
                    AsFoundChartVerTitle = CombineVerticalHeader(verTitle);
                    ObservableCollection<ChartPoint> cp = ISO17025_IPConverter_TestData.GetChartPointList(asFoundTestData);
                    // If every point has zero tolerance, there is nothing to plot against, so the
                    // series is cleared.
                    if (cp.All(p=>p.Tolerance==0))
                        AsFoundChartPoint = null;
                    else
                        AsFoundChartPoint = cp;
                }
            }
            else
            {
                AsFoundChartPoint = null;
            }
            //获取AsLeft数据的错误线上的点
            if (CalRecord.AsLeftData != null)
            {
                // Same rules as for as-found data, applied to the as-left set.
                CalibrationRecordTestItemStatus status = CalRecord.AsLeftData.IsPass();
                if (status != CalibrationRecordTestItemStatus.Pass && status != CalibrationRecordTestItemStatus.UnPass)
                {
                    AsLeftChartPoint = null;
                }
                else
                {
                    ISO17025_IPConverter_TestData asLeftTestData = CalRecord.AsLeftData as ISO17025_IPConverter_TestData;
                    AsLeftChartTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_TITLE_WITHDATATYPE"), LanguageHelper.Instance.GetString(UUTTypeHelper.GetUUTType(asLeftTestData.UUTInfo.UUTType.UUTTypeID).ResxName), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ASLEFTDATA"));
                    string horTitle = (asLeftTestData.UUTInfo as IPConvertersInfo).InputSignal.Unit;
                    string verTitle = (asLeftTestData.UUTInfo as IPConvertersInfo).OutputSignal.Unit.ToString();
                    AsLeftChartHorTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_HORITIALHEADER"), horTitle);
                    AsLeftChartVerTitle = CombineVerticalHeader(verTitle);
                    var cp = ISO17025_IPConverter_TestData.GetChartPointList(asLeftTestData);
                    if (cp.All(p => p.Tolerance == 0))
                        AsLeftChartPoint = null;
                    else
                        AsLeftChartPoint = cp;
                }
            }
            else
            {
                AsLeftChartPoint = null;
            }

            //计算两个点集中的要素数据点的最大值，设置纵坐标的范围
            double maxVerData = 0;
            // The vertical range follows the largest absolute error percent across both series;
            // for example, as-found errors -0.3 and 0.2 with as-left 0.1 give 0.3.
            if (AsFoundChartPoint != null && AsFoundChartPoint.Count > 0)
            {
                maxVerData = Math.Abs(AsFoundChartPoint.Max(i => Math.Abs(i.ErrorPercent)));
            }
            if (AsLeftChartPoint != null && AsLeftChartPoint.Count > 0)
            {
                double errorPercentData = Math.Abs(AsLeftChartPoint.Max(i => Math.Abs(i.ErrorPercent)));
                if(errorPercentData > maxVerData)
                {
                    maxVerData = errorPercentData;
                }
            }
            SetVerticalRangeByAccuracy(pressureGaugeInfo, maxVerData);
        }

        /// <summary>
        /// 设置错误线图中的压力的横坐标，代表显示的数据的最大值和最小值
        /// </summary>
        /// <param name="pressureGaugeInfo"></param>
        public override void SetHorizontalByPressureGaugeRange(PressureGaugeInfo pressureGaugeInfo)
        {
            IPConvertersInfo ipConvertersInfo = pressureGaugeInfo as IPConvertersInfo;
            // Adds a 10 percent margin on each side of the input span; for 4 to 20 mA the margin
            // is 1.6, giving an axis from 2.4 to 21.6.
            double tem = Math.Abs((ipConvertersInfo.InputSignal.LRV - ipConvertersInfo.InputSignal.URV) * 0.1);
            // A reversed span (LRV above URV) still yields an ascending axis by swapping its ends.
            if (ipConvertersInfo.InputSignal.LRV <= ipConvertersInfo.InputSignal.URV)
            {
                HorizontalRange = new Range<double>(ipConvertersInfo.InputSignal.LRV - tem, ipConvertersInfo.InputSignal.URV + tem);
            }
            else
            {
                HorizontalRange = new Range<double>(ipConvertersInfo.InputSignal.URV - tem, ipConvertersInfo.InputSignal.LRV + tem);
            }
        }
        #endregion

        #region 获取数据时使用
        /// <summary>
        /// 清空UUT值，将设备值赋值给UUT值中
        /// </summary>
        /// <param name="testData">测试数据</param>
        public override void SetDefaultValue(TestDataBase testData)
        {
            if (testData == null)
                return;
            ISO17025_IPConverter_TestData testData2 = testData as ISO17025_IPConverter_TestData;
            // Each set point's UUT values, rising and falling, are overwritten with the reference
            // readings of the same direction.
            if (testData2 != null && testData2.PressureData != null)
            {
                foreach (RoundTripIPConvertersSetPointData setPointData in testData2.PressureData)
                {
                    setPointData.AscUUTValue = setPointData.AscRefEMF;
                    setPointData.DescUUTValue = setPointData.DescRefEMF;
                }
            }
        }
        #endregion

        #region 不确定度相关方法
        /// <summary>
        /// 实例化不确定度预览的ViewModel
        /// </summary>
        /// <param name="title">计量等级</param>
        public override void ShowUncertianty(string title = "")
        {
            UncertaintyPreviewViewModel vm = new UncertaintyPreviewViewModel();
            // Only the indication-error item is offered, and only when its uncertainty record has
            // at least one set point.
            var eRecord = TemperatureMeasuringUncertaintyBAO.GetUncertaintyCalRecord(this.CalRecord, UncertaintyCalibrationItemType.IndicationError);
            if (eRecord != null && eRecord.Profile.SetPoints.Count > 0)
            {
                vm.CalItemTypeList.Add(UncertaintyCalibrationItemType.IndicationError);
                vm.UncertaintyEvaluationRecordDic.Add(UncertaintyCalibrationItemType.IndicationError, eRecord);
            }
            // With no item added, no item ends up selected and the method returns without opening
            // a dialog.
            vm.InitializeEvaluationRecord();
            if (vm.SelectedCalItemType == null)//如果没有选中的校准项，就直接返回不操作
            {
                return;
            }
            // The preview dialog opens only when an evaluation record was built.
            if (vm.EvaluationRecord != null)
            {
                bool? isok = _uiVisualizer.ShowDialog("CalUI_UncertaintyPreviewView", vm);
            }
        }
        #endregion
    }
}
