/*
 * Sets up and edits a calibration record for a temperature display instrument whose UUT info is a
 * Pro_TemperatureDisplayGaugeInfo, with as-found and as-left data held as
 * Pro_JJF1664_2017_TestData. A new record goes through InitializeCalibrationRecord and an opened
 * record through CreateByCalibrationRecord. Both fill defaults into CalRecord, set IsSELVENOMode,
 * which also picks the view name, and then build the command objects from that view name. FormLoad
 * then loads calibration items and works out the visibility flags. Later UI commands rebuild the
 * profile and test data or recompute flags. Chart ranges and reading-image lists are derived from
 * the same CalRecord, and the two selected set-point fields are shared with the image-preparation
 * methods.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Cal2.Core;
using Cal2.Core.Extensions;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.ProcessNew.SetPointData.Temperature;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.ProcessNew;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.Calibration.UUTInfo.ProcessNew;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Business.Base.InstrumentRecognizer;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Modules.DataProgramBase.DataStruct;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.Wpf.Modules.UUT.ViewModels.Profile;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Microsoft.Research.DynamicDataDisplay.Charts;
using Cal2Chart.Helper;
using Selbera.Domain;
using UUTType = Cal2.Wpf.ModuleBase.UUTType;
using Unit = Selbera.Domain.Unit;

namespace Cal2.Wpf.Modules.ProcessDataProgram.ViewModels
{
    using UUT = Cal2.DomainModel.UUT;
    /// <summary>
    /// MEF gives each import a separate instance, so each record view works on its own CalRecord,
    /// flags and selected rows.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2DataProgram_TemperatureDisplay_DataProgramViewModel")]
    public class Pro_TemperatureDisplayDataProgramViewModel : DataProgramViewModelBase
    {
        /// <summary>
        /// MEF sets this field after construction, so it is still null inside the constructor. It
        /// is only read once a record is initialized or opened, when the command objects are built.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer;

        #region 字段

        /// <summary>
        /// This is the default view name. The IsSELVENOMode setter can replace it with the ISO view
        /// name, and the command objects receive whatever value it holds when they are constructed.
        /// </summary>
        private string _View = "Cal2UI_ProcessDataProgram_TemperatureDisplay_DataProgramView";
        private string _Title;
        /// <summary>
        /// These four are rebuilt each time a record is initialized or opened, so they always point
        /// at the current CalRecord.
        /// </summary>
        private ManageUUTInfoCommandTM _ManageUUTInfoCommand;
        private ManageStandardCommandTM _ManageStandardCommand;
        private ManageLabInfoCommandTM _ManageLabInfoCommand;
        private ManageTestDataCommandTM _ManageTestDataCommand;

        /// <summary>
        /// Filled once in the constructor. A record's service condition is swapped for the list
        /// entry with the same ID, so the selection refers to an item of this list.
        /// </summary>
        private List<ServiceConditionType> _ServiceConditionList;
        /// <summary>
        /// These are the fixed resolution choices offered in the view, from 1 down to 0.00001.
        /// </summary>
        private ObservableCollection<double> _ResolutionList;

        /// <summary>
        /// The first entry, 0.1, becomes FullScaleAccuracy for a new record that has no earlier
        /// data.
        /// </summary>
        private List<double> _AccurateLevelList;
        private List<SimulationType> _SimulationTypeList;
        /// <summary>
        /// This holds only FullSpan, and GetAccuracyTypeList writes that single entry into the
        /// UUT's accuracy type.
        /// </summary>
        private List<AccuracyType> _AccuracyTypeList;
        /// <summary>
        /// The first entry is the default power supply unit for a new record. Later defaults
        /// instead search this list for the unit named V.
        /// </summary>
        private List<ElectricSignalUnit> _PowerSupplyUnitList;

        private bool _IsSELVENOMode;
        private bool _IsShowNoPassContent;
        private bool _IsShowNoPassExpander;
        /// <summary>
        /// SetCycleDataVisibility sets these from the profile's cycle count. Cycle 1 is always
        /// shown once a profile exists.
        /// </summary>
        private bool _IsShowCycle1Data;
        private bool _IsShowCycle2Data;
        private bool _IsShowCycle3Data;

        /// <summary>
        /// Both start Collapsed and are only corrected when SetSimulationTypleVisibility runs from
        /// FormLoad or a subtype change.
        /// </summary>
        private Visibility _IsSimulationTypeVisibility = Visibility.Collapsed;
        private Visibility _IsDeviationVisibility = Visibility.Collapsed;

        /// <summary>
        /// SetCalDataVisibility clears all three and then sets exactly one of them.
        /// </summary>
        private bool _IsCheckDigitalData;
        private bool _IsCheckFullRangeData;
        private bool _IsCheckDeviationData;
        #endregion

        #region 属性
        /// <summary>
        /// The getter reads _View each time, so its result depends on whether IsSELVENOMode has
        /// already been set to false.
        /// </summary>
        public override string View
        {
            get { return _View; }
        }

        public string Title
        {
            get { return _Title; }
            set { SetPropertyValue(ref _Title, value, "Title"); }
        }

        public ManageUUTInfoCommandTM ManageUUTInfoCommand
        {
            get { return _ManageUUTInfoCommand; }
            set { SetPropertyValue(ref _ManageUUTInfoCommand, value, "ManageUUTInfoCommand"); }
        }

        public ManageStandardCommandTM ManageStandardCommand
        {
            get { return _ManageStandardCommand; }
            set { SetPropertyValue(ref _ManageStandardCommand, value, "ManageStandardCommand"); }
        }

        public ManageLabInfoCommandTM ManageLabInfoCommand
        {
            get { return _ManageLabInfoCommand; }
            set { SetPropertyValue(ref _ManageLabInfoCommand, value, "ManageLabInfoCommand"); }
        }

        public ManageTestDataCommandTM ManageTestDataCommand
        {
            get { return _ManageTestDataCommand; }
            set { SetPropertyValue(ref _ManageTestDataCommand, value, "ManageTestDataCommand"); }
        }

        public List<ServiceConditionType> ServiceConditionList
        {
            get { return _ServiceConditionList; }
            set { SetPropertyValue(ref _ServiceConditionList, value, "ServiceConditionList"); }
        }

        public ObservableCollection<double> ResolutionList
        {
            get { return _ResolutionList; }
            set { SetPropertyValue(ref _ResolutionList, value, "ResolutionList"); }
        }

        public List<double> AccurateLevelList
        {
            get { return _AccurateLevelList; }
            set { SetPropertyValue(ref _AccurateLevelList, value, () => AccurateLevelList); }
        }

        public List<SimulationType> SimulationTypeList
        {
            get { return _SimulationTypeList; }
            set { SetPropertyValue(ref _SimulationTypeList, value, () => SimulationTypeList); }
        }

        public List<AccuracyType> AccuracyTypeList
        {
            get { return _AccuracyTypeList; }
            set { SetPropertyValue(ref _AccuracyTypeList, value, "AccuracyTypeList"); }
        }

        /// <summary>
        /// 工作电源单位列表
        /// </summary>
        public List<ElectricSignalUnit> PowerSupplyUnitList
        {
            get { return _PowerSupplyUnitList; }
            set { SetPropertyValue(ref _PowerSupplyUnitList, value, "PowerSupplyUnitList"); }
        }

        /// <summary>
        /// 是否需要遵循《JJF1664》的模式，绘制相关图表与表格
        /// </summary>
        public bool IsSELVENOMode
        {
            get
            {
                return _IsSELVENOMode;
            }
            // The change notification is raised before the view switch. A false value points _View
            // at the ISO view name, and a true value leaves _View as it already is.
            set
            {
                SetPropertyValue(ref _IsSELVENOMode, value, () => IsSELVENOMode);
                if (!value)
                {
                    _View = "Cal2UI_ProcessDataProgram_ISO_TemperatureDisplay_DataProgramView";
                }
            }
        }

        public bool IsShowNoPassContent
        {
            get { return _IsShowNoPassContent; }
            set { SetPropertyValue(ref _IsShowNoPassContent, value, "IsShowNoPassContent"); }
        }

        public bool IsShowNoPassExpander
        {
            get { return _IsShowNoPassExpander; }
            set { SetPropertyValue(ref _IsShowNoPassExpander, value, "IsShowNoPassExpander"); }
        }

        public bool IsShowCycle1Data
        {
            get { return _IsShowCycle1Data; }
            set { SetPropertyValue(ref _IsShowCycle1Data, value, "IsShowCycle1Data"); }
        }

        public bool IsShowCycle2Data
        {
            get { return _IsShowCycle2Data; }
            set { SetPropertyValue(ref _IsShowCycle2Data, value, "IsShowCycle2Data"); }
        }

        public bool IsShowCycle3Data
        {
            get { return _IsShowCycle3Data; }
            set { SetPropertyValue(ref _IsShowCycle3Data, value, "IsShowCycle3Data"); }
        }

        /// <summary>
        /// 输入信号类型是数字信号时，故障模拟类型选择
        /// </summary>
        public Visibility IsSimulationTypeVisibility
        {
            get { return _IsSimulationTypeVisibility; }
            set { SetPropertyValue(ref _IsSimulationTypeVisibility, value, () => IsSimulationTypeVisibility); }
        }

        /// <summary>
        /// 输入信号类型是数字信号时，故障模拟类型选择偏差时，是否显示偏差文本框
        /// </summary>
        public Visibility IsDeviationVisibility
        {
            get { return _IsDeviationVisibility; }
            set { SetPropertyValue(ref _IsDeviationVisibility, value, () => IsDeviationVisibility); }
        }

        /// <summary>
        /// 数字输入信号是否选择需要检定的内容:数字
        /// </summary>
        public bool IsCheckDigitalData
        {
            get { return _IsCheckDigitalData; }
            set { SetPropertyValue(ref _IsCheckDigitalData, value, () => IsCheckDigitalData); }
        }

        /// <summary>
        /// 数字输入信号是否选择需要检定的内容：全输入
        /// </summary>
        public bool IsCheckFullRangeData
        {
            get { return _IsCheckFullRangeData; }
            set { SetPropertyValue(ref _IsCheckFullRangeData, value, () => IsCheckFullRangeData); }
        }

        /// <summary>
        /// 数字输入信号是否选择需要检定的内容:偏差
        /// </summary>
        public bool IsCheckDeviationData
        {
            get { return _IsCheckDeviationData; }
            set { SetPropertyValue(ref _IsCheckDeviationData, value, () => IsCheckDeviationData); }
        }

        /// <summary>
        /// 绝缘电阻要求
        /// </summary>
        public string InsulationResistanceMsg
        {
            get
            {
                // This is fixed text, not looked up through LanguageHelper, so it reads the same
                // in every UI language.
                return "绝缘电阻不小于20MΩ。";
            }
        }
        #endregion

        /// <summary>
        /// The constructor assigns each of these once, and the view binds to them.
        /// </summary>
        public IDelegateCommand ActivateCommand { get; private set; }
        public IDelegateCommand UUTSubTypeSelectionChangedCommand { get; private set; }
        public IDelegateCommand RedoInitializeTestDataCommand { get; private set; }
        public IDelegateCommand ServiceConditionSelectionChangedCommand { get; private set; }
        public IDelegateCommand RangeTextChangedCommand { get; private set; }
        public IDelegateCommand SimulationTypeSelectionChangedCommand { get; private set; }
        #region 参考点耗时测试结果--耗时试验显示控制
        /// <summary>
        /// Unlike the commands above, these two have public setters. The constructor gives them
        /// typed commands that receive the grid's SelectionChangedEventArgs.
        /// </summary>
        public IDelegateCommand OnAsFoundDataGridSelectionChangedCommand
        {
            get;
            set;
        }
        public IDelegateCommand OnAsLeftDataGridSelectionChangedCommand
        {
            get;
            set;
        }
        #endregion 参考点耗时测试结果--耗时试验显示控制
        /// <summary>
        /// The option lists must be filled here because both initialization paths call
        /// FirstOrDefault or search by ID on them. For example, InitializeCalibrationRecord takes
        /// the first InputSignalUnitsList entry as the default unit.
        /// </summary>
        public Pro_TemperatureDisplayDataProgramViewModel()
        {
            ActivateCommand = new DelegateCommand(this.FormLoad);
            UUTSubTypeSelectionChangedCommand = new DelegateCommand(UUTSubTypeSelectionChanged);
            RedoInitializeTestDataCommand = new DelegateCommand(RedoInitializeTestData);
            ServiceConditionSelectionChangedCommand = new DelegateCommand(ServiceConditionSelectionChanged);
            RangeTextChangedCommand = new DelegateCommand(RangeTextChanged);
            SimulationTypeSelectionChangedCommand = new DelegateCommand(SimulationTypeSelectionChanged);
            #region 参考点耗时测试结果--耗时试验显示控制
            // The grid's event args are passed through, so the handlers can read AddedItems to
            // find the newly selected row.
            OnAsFoundDataGridSelectionChangedCommand = new DelegateCommand<SelectionChangedEventArgs>(OnAsFoundDataGridSelectionChanged);
            OnAsLeftDataGridSelectionChangedCommand = new DelegateCommand<SelectionChangedEventArgs>(OnAsLeftDataGridSelectionChanged);
            #endregion 参考点耗时测试结果--耗时试验显示控制

            ServiceConditionList = ServiceConditionType.GetServiceConditionType();
            // This holds the subtypes of the three temperature UUT types, collected by
            // GetSignalTypesList in array order. Its first entry is the default input signal type.
            InputSignalTypesList = GetSignalTypesList();
            ResolutionList = new ObservableCollection<double>()
            {
                1, 0.1, 0.01, 0.001, 0.0001, 0.00001
            };
            // These are the temperature units from RTDSignalType. The first one is the default
            // InputSignalUnit for a new record.
            InputSignalUnitsList = RTDSignalType.GetTemperatureList();
            AccurateLevelList = new List<double>() { 0.1, 0.2, 0.5, 1.0, 1.5, 2.5, 4.0 };
            SimulationTypeList = SimulationType.GetSimulationTypeItems();
            AccuracyTypeList = new List<AccuracyType>() { AccuracyType.FullSpan };
            PowerSupplyUnitList = ElectricSignalUnit.GetUnits();
        }

        #region 方法
        /// <summary>
        /// Builds a new record. The base call runs first, then UUTInfo and the profile are replaced
        /// with new display objects, defaults are filled, IsSELVENOMode picks the view, and test
        /// data is created. The command objects come last so they see the final CalRecord and View.
        /// </summary>
        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            base.InitializeCalibrationRecord(record);
            // These fresh objects are in place before GetLastTimeCalibrationData runs. When that
            // call returns true, the default block below is skipped.
            CalRecord.UUTInfo = new Pro_TemperatureDisplayGaugeInfo();
            CalRecord.TestConfiguration.Profile = new Pro_Display_CalibrationProfile();

            if (!GetLastTimeCalibrationData(CalRecord.UUTConfiguration.UUTTypeID, CalRecord.UUTConfiguration.ID))
            {
                CalRecord.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>();
                CalRecord.UUTInfo.UUTType = CalRecord.UUTConfiguration.CurrentUUTType;
                Pro_TemperatureDisplayGaugeInfo pInfo = CalRecord.UUTInfo as Pro_TemperatureDisplayGaugeInfo;
                if (ServiceConditionList != null && ServiceConditionList.Count > 0)
                {
                    pInfo.ServiceCondition = ServiceConditionList.Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault();
                }

                if (AccurateLevelList != null && AccurateLevelList.Count > 0)
                {
                    // With the constructor's list this is 0.1.
                    pInfo.FullScaleAccuracy = AccurateLevelList[0];
                }

                if (PowerSupplyUnitList != null && PowerSupplyUnitList.Count > 0)
                    pInfo.PowerSupplyUnit = PowerSupplyUnitList[0].Name;
                
                // A new record defaults to an input range of 0 to 100 in the first temperature
                // unit.
                pInfo.InputSignalLRV = 0.0;
                pInfo.InputSignalURV = 100;
                pInfo.InputSignalUnit = InputSignalUnitsList.FirstOrDefault();

                // The deviation limits default to plus and minus 50.
                pInfo.PositiveDeviationValue = 50;
                pInfo.NegativeDeviationValue = -50;

                CalRecord.CalibrationInfo.MeasurementStandarList = new ObservableCollection<MeasurementStandardInfo>(); //放要在CalRecord.UUTConfiguration.UUTTypeID赋值完之后
            }

            // IsSELVENOMode is true only for the JJG standard type. Setting it to false also switches
            // View to the ISO view name, and the command objects below are built with that View.
            IsSELVENOMode = CalRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG;//标准类型是JJG,设置为是JJF1664默认为是

            // Each of UUTConfiguration's industry norms is wrapped in a SerializableIndustryNorm,
            // in enumeration order. The first one supplies the record's norm code and name below,
            // and an empty set leaves both untouched.
            CalRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();//行业标准赋值
            for (int i = 0; i < CalRecord.UUTConfiguration.IndustryNorms.Count; i++)
            {
                SerializableIndustryNorm isn = new SerializableIndustryNorm(CalRecord.UUTConfiguration.IndustryNorms.ToList()[i]);
                CalRecord.CalibrationInfo.IndustryNormList.Add(isn);
            }

            if (CalRecord.CalibrationInfo.IndustryNormList != null && CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                CalRecord.CalibrationInfo.IndustryNormCode = CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                CalRecord.CalibrationInfo.IndustryNormName = CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }

            var dialinfo = CalRecord.UUTInfo as Pro_TemperatureDisplayGaugeInfo;
            // A missing subtype gets the one for ID 40006010. An existing subtype is replaced by
            // the instance UUTTypeHelper returns for the same ID.
            if (dialinfo.SubUUTType == null)
                dialinfo.SubUUTType = UUTTypeHelper.GetUUTSubType(40006010);
            else
                dialinfo.SubUUTType = UUTTypeHelper.GetUUTSubType(dialinfo.SubUUTType.UUTTypeID);

            // A missing input signal type gets the first entry of InputSignalTypesList. An
            // existing one is reloaded by its ID through GetTemperatureSubUUTType.
            if (dialinfo.InputSignalType == null)
                dialinfo.InputSignalType = InputSignalTypesList.FirstOrDefault();
            else
                dialinfo.InputSignalType = UUTTypeHelper.GetTemperatureSubUUTType(dialinfo.InputSignalType.UUTTypeID);

            // Unknow means no simulation type was chosen, so the first item of SimulationTypeList
            // is used.
            if (dialinfo.SelectedSimulationType == SimulationType.Unknow)
                dialinfo.SelectedSimulationType = SimulationTypeList.FirstOrDefault();

            // This runs on every path. It replaces the list instance picked above, or any loaded
            // condition, with the global default object itself.
            dialinfo.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;

            // A missing supply voltage defaults to 220. A missing unit is taken from the list
            // entry named V, so GetUnits must contain such an entry.
            if (!dialinfo.PowerSupplyValue.HasValue)
                dialinfo.PowerSupplyValue = 220;

            if (string.IsNullOrEmpty(dialinfo.PowerSupplyUnit))
                dialinfo.PowerSupplyUnit = PowerSupplyUnitList.FirstOrDefault(t => t.Name == "V").Name;

            // The record number is set from the calibration info and the UUT info now filled in.
            SetRecordNo(CalRecord.CalibrationInfo, CalRecord.UUTInfo);

            CalRecord.CalibrationInfo.CertificateNo = "";

            // The base call must come first because the due date below reads
            // CalIntervalValue.Value and the interval type object that this call sets.
            base.InitializeCalibrationInterval();//设置下次校准日期，送检者
            CalRecord.CalibrationInfo.CalibrationDate = DateTime.Now;
            // The due date is computed from the calibration date just set to now, plus the
            // interval value in the interval date type.
            CalRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
            //calRecord.CalibrationInfo.CalIntervalDateType已经赋值
            CalRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(CalRecord.CalibrationInfo.CalibrationDate, CalRecord.CalibrationInfo.CalIntervalValue.Value, CalRecord.CalibrationInfo.CalIntervalDateTypeObject);

            // These reset a new record to an unverified, unaudited and unuploaded state, with the
            // logged-in user as verifier and that user's default laboratory.
            CalRecord.CalibrationInfo.VerificationDate = null;
            CalRecord.CalibrationInfo.ReceivedDate = CalRecord.UUTInfo.ReceivedDate;

            // Fills the environment fields of CalibrationInfo from the data layer.
            GlobalDAO.GetEnvironmentInfo(CalRecord.CalibrationInfo);
            // The certificate wording comes from the DialPressureGauge section of the global
            // settings.
            CalRecord.CalibrationInfo.WordsOfCertificate = GlobalParam.Instance.DialPressureGauge.WordsOfCertificate;
            CalRecord.CalibrationInfo.Verifier = GlobalParam.Instance.LoginUser.FullName;
            CalRecord.CalibrationInfo.Auditor = null;
            CalRecord.CalibrationInfo.AuditStatus = null;
            CalRecord.CalibrationInfo.UploadStatus = null;
            CalRecord.CalibrationInfo.UploadDate = null;
            CalRecord.CalibrationInfo.LabInfo = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);

            // This builds a new collection, so adding or removing items later does not change
            // UUTConfiguration's list. The items themselves are the same objects.
            if (CalRecord.UUTConfiguration.CalibrationItemList != null)
                CalRecord.CalibrationInfo.CalibrationItemConfig = new ObservableCollection<CalibrationItem>(CalRecord.UUTConfiguration.CalibrationItemList);

            // JJGCalibrationMode true gives a Calibration business type, and false gives
            // Verification.
            CalRecord.CalibrationInfo.BusinessType = CalRecord.JJGCalibrationMode ? BusinessType.Calibration : BusinessType.Verification;
            CalRecord.CalibrationInfo.CalFee = CalRecord.UUTInfo.CalFee;

            // This object only needs to be non-null. InitializeData is called with initialAllInfo
            // true, so it discards this object and returns a new one built with
            // PressureSensor.Accuracy.
            CalRecord.AsFoundData = new Pro_JJF1664_2017_TestData(CalRecord.UUTInfo,
                    CalRecord.TestConfiguration.Profile, new AccuracyGradesSetting()) { IsJJF1664 = IsSELVENOMode };
            CalRecord.AsFoundData = InitializeData(CalRecord.AsFoundData, true);

            (CalRecord.AsFoundData as Pro_JJF1664_2017_TestData).IsAllValueCalculatedValid = false;//重置数据是否有效

            //初始化CommandTM,不要放在后面，会报错
            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, CalRecord, View);
            // All of these are constructed after IsSELVENOMode has settled View, so each receives
            // the final view name. ManageTestDataCommand takes this view model instead.
            ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, CalRecord, View);
            ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageTestDataCommand = new ManageTestDataCommandTM(this);
            ManageMeasurementStandarInfoCommand = new ManageMeasurementStandardInfoCommandTM(_uiVisualizer, CalRecord, View, CalRecord.UUTConfiguration.UUTTypeID);

            // The title for a new record. CreateByCalibrationRecord uses the edit-record key
            // instead.
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PRO_NEWTEMPERATUREDISPLAYRECORD");

            //出厂确定是否有识别到读数图片
            Pro_JJF1664_2017_TestData tempTestData = CalRecord.AsFoundData as Pro_JJF1664_2017_TestData;
            // The flag is true when the global IsShowRecognizeImage setting is on and any as-found
            // set point has a channel with an image, as checked by HasImage.
            if (tempTestData != null)
            {
                IsShowAsFoundExportReadingImage = tempTestData == null ? false : tempTestData.SetPointDatas.Any(t => HasImage(t));
            }

            //离厂确定是否有识别到读数图片
            Pro_JJF1664_2017_TestData tempAsLeftData = CalRecord.AsLeftData as Pro_JJF1664_2017_TestData;
            // Same check for the as-left data. When AsLeftData is not Pro_JJF1664_2017_TestData,
            // the flag keeps its earlier value.
            if (tempAsLeftData != null)
            {
                IsShowAsLeftExportReadingImage = tempAsLeftData == null ? false : tempAsLeftData.SetPointDatas.Any(t => HasImage(t));
            }
        }

        /// <summary>
        /// Opens an existing record. The passed object itself becomes CalRecord. Its UUT info is
        /// then relinked to the instances held in this view model's lists and helpers, missing
        /// values are defaulted, and the command objects are rebuilt.
        /// </summary>
        public override void CreateByCalibrationRecord(CalibrationRecord record)
        {
            // With IsNew false, RangeTextChanged no longer rebuilds test data, so editing the
            // range keeps the stored readings.
            IsNew = false;
            this.CalRecord = record;

            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PRO_EDITTEMPERATUREDIPLAYRECORD");

            // This must be set before the command objects below, because a false value changes
            // View.
            IsSELVENOMode = CalRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG;

            // A record without a test configuration gets a minimal one that lists this record,
            // uses its UUT configuration and type, and has a base profile.
            if (CalRecord.TestConfiguration == null)
            {
                CalRecord.TestConfiguration = new TestProgramConfiguration();
                CalRecord.TestConfiguration.CalibrationRecords = new ObservableCollection<CalibrationRecord>() { CalRecord };
                CalRecord.TestConfiguration.Configuration = CalRecord.UUTConfiguration;
                CalRecord.TestConfiguration.UUTType = CalRecord.UUTConfiguration.CurrentUUTType;
                CalRecord.TestConfiguration.Profile = new CalibrationProfileBase();
            }

            // An Unknow business type is treated as Verification.
            if (CalRecord.CalibrationInfo.BusinessType == BusinessType.Unknow)
                CalRecord.CalibrationInfo.BusinessType = BusinessType.Verification;
            
            if (CalRecord.CalibrationInfo.IndustryNormList != null && CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                CalRecord.CalibrationInfo.IndustryNormCode = CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                CalRecord.CalibrationInfo.IndustryNormName = CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }

            var pInfo = CalRecord.UUTInfo as Pro_TemperatureDisplayGaugeInfo;
            // Replaces the stored condition with the list entry that has the same ID. This
            // dereferences pInfo.ServiceCondition, so it must not be null here.
            for (int i = 0; i < ServiceConditionList.Count; i++)
            {
                if (pInfo.ServiceCondition.ID == ServiceConditionList[i].ID)
                {
                    pInfo.ServiceCondition = ServiceConditionList[i];
                    break;
                }
            }

            // An Unknown condition is replaced by the global default's list entry. Any other
            // condition is looked up by ID again, and it becomes null if no entry matches.
            if (pInfo.ServiceCondition == ServiceConditionType.Unknown && ServiceConditionList != null)
            {
                pInfo.ServiceCondition = ServiceConditionList.Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault();
            }
            else//防止存在复制数据，因为环境数据并没有完全克隆，所以取不到对应对象
            {
                pInfo.ServiceCondition = ServiceConditionList.Where(t => t.ID == pInfo.ServiceCondition.ID).FirstOrDefault();
            }

            // A missing UUT type gets the PRO_TEMPERATURE_DISPLAY type. An existing one is
            // reloaded by its ID, so its SubUUTTypeList is the one used next.
            if (pInfo.UUTType == null)
            {
                pInfo.UUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.PRO_TEMPERATURE_DISPLAY);
            }
            else
            {
                pInfo.UUTType = UUTTypeHelper.GetUUTType(pInfo.UUTType.UUTTypeID);
            }

            // The subtype is taken from the reloaded type's own list. It becomes the first entry
            // when missing, or null when the stored ID is not in that list.
            if (pInfo.SubUUTType == null)
            {
                pInfo.SubUUTType = pInfo.UUTType.SubUUTTypeList.FirstOrDefault();
            }
            else
            {
                pInfo.SubUUTType = pInfo.UUTType.SubUUTTypeList.FirstOrDefault(t => t.UUTTypeID == pInfo.SubUUTType.UUTTypeID);
            }

            if (pInfo.InputSignalType == null)
            {
                pInfo.InputSignalType = InputSignalTypesList.FirstOrDefault();
            }
            else
            {
                pInfo.InputSignalType = UUTTypeHelper.GetTemperatureSubUUTType(pInfo.InputSignalType.UUTTypeID);
            }

            // These are the same supply voltage and unit defaults as for a new record.
            if (!pInfo.PowerSupplyValue.HasValue)
                pInfo.PowerSupplyValue = 220;
            if (string.IsNullOrEmpty(pInfo.PowerSupplyUnit))
                pInfo.PowerSupplyUnit = PowerSupplyUnitList.FirstOrDefault(t => t.Name == "V").Name;

            // The data now refers to the adjusted UUTInfo instance before AssignmentData runs.
            // IsCalculation is then marked true for the loaded results.
            if (CalRecord.AsFoundData != null)
            {
                CalRecord.AsFoundData.UUTInfo = CalRecord.UUTInfo;
                CalRecord.AsFoundData.AssignmentData();
                CalRecord.CalibrationInfo.IsCalculation = true;
            }

            if (CalRecord.AsLeftData != null)
            {
                CalRecord.AsLeftData.UUTInfo = CalRecord.UUTInfo;
                CalRecord.AsLeftData.AssignmentData();
                CalRecord.CalibrationInfo.IsCalculation = true;
            }

            // Rebuilt for this record with the View that IsSELVENOMode left.
            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, CalRecord, View);//初始化CommandTM
            ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, CalRecord, View);
            ManageTestDataCommand = new ManageTestDataCommandTM(this);
            ManageMeasurementStandarInfoCommand = new ManageMeasurementStandardInfoCommandTM(_uiVisualizer, CalRecord, View, CalRecord.UUTConfiguration.UUTTypeID);

            //出厂确定是否有识别到读数图片
            Pro_JJF1664_2017_TestData tempTestData = CalRecord.AsFoundData as Pro_JJF1664_2017_TestData;
            if (tempTestData != null)
            {
                IsShowAsFoundExportReadingImage = tempTestData == null ? false : tempTestData.SetPointDatas.Any(t => HasImage(t));
            }

            //离厂确定是否有识别到读数图片
            Pro_JJF1664_2017_TestData tempAsLeftData = CalRecord.AsLeftData as Pro_JJF1664_2017_TestData;
            if (tempAsLeftData != null)
            {
                IsShowAsLeftExportReadingImage = tempAsLeftData == null ? false : tempAsLeftData.SetPointDatas.Any(t => HasImage(t));
            }
        }

        /// <summary>
        /// Runs through ActivateCommand. In JJF1664 mode, calibration items are loaded into both
        /// data sets. The power unit falls back to the first list entry, and then the visibility
        /// chain and cycle flags are computed from CalRecord.
        /// </summary>
        public override void FormLoad()
        {
            base.FormLoad();
            if (IsSELVENOMode)
            {
                InitialTestItem(CalRecord.AsFoundData);
                InitialTestItem(CalRecord.AsLeftData);
            }

            // Unlike the initialization paths, this fallback takes the first unit rather than the
            // one named V.
            var pInfo = CalRecord.UUTInfo as Pro_TemperatureDisplayGaugeInfo;
            if (string.IsNullOrEmpty(pInfo.PowerSupplyUnit))
                pInfo.PowerSupplyUnit = PowerSupplyUnitList.FirstOrDefault().Name;

            // This call also runs SetDeviationVisibility and SetCalDataVisibility, so all five
            // simulation and data flags are refreshed together.
            SetSimulationTypleVisibility();
            GetAccuracyTypeList();
            SetCycleDataVisibility();
        }

        /// <summary>
        /// 计算功能：子类重写使用
        /// </summary>
        /// <param name="isShowMessage">是否显示消息，如果为false表示不显示消息</param>
        /// <returns>返回计算成功或失败</returns>
        public override bool Calculate(bool isShowMessage)
        {
            // The no-pass flags only change when the base calculation succeeds. On failure they
            // keep their earlier values.
            if (base.Calculate(isShowMessage))
            {
                // The expander and its content are shown only when the base calculation left a
                // non-empty NoPassContent.
                IsShowNoPassExpander = !string.IsNullOrEmpty(CalRecord.CalibrationInfo.NoPassContent);
                IsShowNoPassContent = IsShowNoPassExpander;
                return true;
            }
            else
            {
                return false;
            }
        }

        public override void NewCalibration()
        {
            base.NewCalibration();
            IsShowNoPassExpander = false;

            // JJG records follow the global calibration mode. Every other standard type forces
            // true, which InitializeCalibrationRecord maps to BusinessType.Calibration.
            CalRecord.JJGCalibrationMode = CalRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG ? GlobalParam.Instance.IsCalibrationMode : true;
        }

        /// <summary>
        /// 选择《JJF1664》试验曲线
        /// </summary>
        public override void NewCalibrationProfile()
        {
            // Without test data or UUT info there is nothing to edit, so the method returns before
            // any dialog is shown.
            if (CalRecord.TestData == null)
                return;

            // The helper works on a clone, so the record's profile only changes when helper.IsOK
            // is true.
            CalibrationProfileBase profile = CalRecord.TestData.Profile.Clone() as Pro_Display_CalibrationProfile;

            if (CalRecord.UUTInfo == null) return;

            UUT uut = CalRecord.UUTInfo.ConvertToUUT();

            // A record whose result is already Pass or UnPass is handed to the profile helper with
            // Isedit set to false.
            bool Isedit = true;
            if (CalRecord.CalibrationInfo != null && CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.Pass ||
                CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.UnPass)
            {
                Isedit = false;
            }

            UUTCalProfileHelper helper = new UUTCalProfileHelper(uut,
                profile, true, Isedit, this.MyViewWindow, "");

            if (helper.IsOK)
            {
                // The accepted profile replaces the profile of both data sets. IsCalculation is
                // cleared so the chart's standard values are recomputed.
                profile = helper.Profile;

                //chart上的标准值问题
                CalRecord.CalibrationInfo.IsCalculation = false;


                // Both data sets receive the same profile instance. Each InitilizeProfile call
                // also copies it into TestConfiguration.Profile.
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
        

                // Forces a layout pass on the window after the bound data changed.
                MyViewWindow.UpdateLayout();
            }
        }

        /// <summary>
        /// Always rebuilds TestConfiguration.Profile from the UUT info. A null data argument
        /// returns null. When initialAllInfo is false, the same object comes back untouched. When
        /// it is true, a new test data object replaces it, so earlier readings are dropped and the
        /// profile and items are loaded.
        /// </summary>
        public override TestDataBase InitializeData(TestDataBase data, bool initialAllInfo)
        {
            Pro_TemperatureDisplayGaugeInfo pInfo = CalRecord.UUTInfo as Pro_TemperatureDisplayGaugeInfo;
            CalRecord.TestConfiguration.Profile = InitializeProfile(pInfo);

            if (data != null)
            {
                if (initialAllInfo)
                {
                    data = new Pro_JJF1664_2017_TestData(CalRecord.UUTInfo,
                        CalRecord.TestConfiguration.Profile, GlobalParam.Instance.PressureSensor.Accuracy) { IsJJF1664 = IsSELVENOMode };//示值设为读数
                }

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
            Pro_TemperatureDisplayGaugeInfo pInfo = CalRecord.UUTInfo as Pro_TemperatureDisplayGaugeInfo;
            CalRecord.TestConfiguration.Profile = InitializeProfile(pInfo);

            // The new data is built on the profile just rebuilt from the UUT info, with JJF1664
            // mode taken from IsSELVENOMode.
            TestDataBase data = new Pro_JJF1664_2017_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, GlobalParam.Instance.PressureSensor.Accuracy) { IsJJF1664 = IsSELVENOMode };//示值设为读数

            data.DataType = dataType;
            // The reference uses one more decimal place than the UUT. For example, 2 UUT digits
            // give 3 reference digits.
            data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;
            data.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            data.Profile = CalRecord.TestConfiguration.Profile;
            InitilizeProfile(data);
            InitialTestItem(data);

            return data;
        }

        /// <summary>
        /// 新建时初始化检定项目
        /// </summary>
        /// <param name="testdata"></param>
        private void InitialTestItem(TestDataBase testdata)
        {
            // Loads the calibration items that match the UUT's service condition, compared with
            // ==. On the first call, the matching items from UUTConfiguration are stored into
            // CalibrationItemConfig as a copy made by a binary serialize and deserialize round
            // trip, so edits to the record's items leave the configuration alone. The test data
            // itself gets the filtered items from the configuration list. Later calls filter the
            // stored config instead. When neither list exists, an empty list is passed.
            if (testdata == null)
                return;

            //温度显示仪是一个服务条件
            Pro_TemperatureDisplayGaugeInfo dialInfo = CalRecord.UUTInfo as Pro_TemperatureDisplayGaugeInfo;
            ObservableCollection<CalibrationItem> ttItemList = new ObservableCollection<CalibrationItem>();
            if (CalRecord.CalibrationInfo.CalibrationItemConfig == null)
            {
                if (CalRecord.UUTConfiguration.CalibrationItemList != null)
                {
                    ttItemList = new ObservableCollection<CalibrationItem>(CalRecord.UUTConfiguration.CalibrationItemList.Where(t => t.ServiceCondition == dialInfo.ServiceCondition));
                    CalRecord.CalibrationInfo.CalibrationItemConfig = (ObservableCollection<CalibrationItem>)Cal2.Util.SerializerFactory.BinaryDeserialize(null, Cal2.Util.SerializerFactory.BinarySerialize(ttItemList));
                }
            }
            else
                ttItemList = new ObservableCollection<CalibrationItem>(CalRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.ServiceCondition == dialInfo.ServiceCondition));

            Pro_JJF1664_2017_TestData testData = testdata as Pro_JJF1664_2017_TestData;
            if (testData != null)
            {
                testData.InitialCalibrationItems(ttItemList);//新建时初始化检定项目
            }
        }

        /// <summary>
        /// Reuses the current test data's display profile when there is one, changing it in place,
        /// and otherwise starts a new one. The profile is then filled from the UUT info and
        /// returned in the form produced by Pro_Display_ProfileViewModel.
        /// </summary>
        private Pro_Display_CalibrationProfile InitializeProfile(Pro_TemperatureDisplayGaugeInfo pInfo)
        {
            var profile = new Pro_Display_CalibrationProfile();
            if (CalRecord.TestData != null && CalRecord.TestData.Profile != null && CalRecord.TestData.Profile is Pro_Display_CalibrationProfile)
            {
                profile = (Pro_Display_CalibrationProfile)CalRecord.TestData.Profile;//防止从规程SelectProfile切换到当前页面
            }

            profile.InputSignalURV = pInfo.InputSignalURV;
            profile.InputSignalLRV = pInfo.InputSignalLRV;
            // The unit is stored as its display text, so pInfo.InputSignalUnit must be set.
            profile.InputSignalUnit = pInfo.InputSignalUnit.Display;

            // A normal gauge gets 5 set points. A gauge with IsDeviationSimulationGauge true gets
            // a single set point.
            profile.SetPointNumber = 5;
            if (pInfo.IsDeviationSimulationGauge)
            {
                profile.SetPointNumber = 1;
            }

            profile.UUTConfiguration = CalRecord.UUTConfiguration;

            Pro_Display_ProfileViewModel viewModel = new Pro_Display_ProfileViewModel(profile);
            profile = viewModel.GetCalibrationProfile() as Pro_Display_CalibrationProfile;

            return profile;
        }

        protected override void InitilizeProfile(TestDataBase data)
        {
            if (data == null)
                return;

            Pro_JJF1664_2017_TestData tempdata = data as Pro_JJF1664_2017_TestData;
            if (tempdata != null)
            {
                tempdata.InitilizeProfile(true);
            }
            // TestConfiguration.Profile is taken from the data after its own
            // InitilizeProfile(true). This line reads tempdata, so data must be a
            // Pro_JJF1664_2017_TestData.
            CalRecord.TestConfiguration.Profile = tempdata.Profile;//防止检定数据中的 Profile已改变，录入检定数据时Profile又是原来的值，导致检定数据计算时用的依旧是原来的规程;并且不能放在下面，不然Test达不到View那边，绑定出问题
            InitialBindingPressureData(tempdata);

            SetCycleDataVisibility();
            // A changed profile invalidates earlier results, so the no-pass section is hidden
            // until the next successful Calculate.
            IsShowNoPassExpander = false;
        }

        /// <summary>
        /// 初始化绑定压力值，窗口显示的只有仪表有关的，绑定压力值 
        /// </summary>
        /// <param name="testData"></param>
        public override void InitialBindingPressureData(TestDataBase testData)
        {
            // Groups the readings, rounds the set points through the profile, and then recomputes
            // both image flags from the record's as-found and as-left data, whichever data set was
            // passed in.
            if (testData == null)
            {
                return;
            }
            Pro_JJF1664_2017_TestData data = testData as Pro_JJF1664_2017_TestData;
            if (data != null)
            {
                //确认读数数据初始化
                data.InitilizeGroupedTestDataList();
            }

            // The calibration points of every set point are passed to the profile for rounding.
            // This reads data.SetPointDatas, so testData must be a Pro_JJF1664_2017_TestData.
            testData.Profile.RoundSetPoint(data.SetPointDatas.Select(t => t.CalibrationPoint), testData);

            // Both flags are cleared first, so a data set that is missing or of another type
            // leaves its flag false.
            IsShowAsFoundExportReadingImage = IsShowAsLeftExportReadingImage = false;
            //出厂确定是否有识别到读数图片
            Pro_JJF1664_2017_TestData tempTestData = CalRecord.AsFoundData as Pro_JJF1664_2017_TestData;
            if (tempTestData != null)
            {
                IsShowAsFoundExportReadingImage = tempTestData == null ? false : tempTestData.SetPointDatas.Any(t => HasImage(t));
            }

            //离厂确定是否有识别到读数图片
            Pro_JJF1664_2017_TestData tempAsLeftData = CalRecord.AsLeftData as Pro_JJF1664_2017_TestData;
            if (tempAsLeftData != null)
            {
                IsShowAsLeftExportReadingImage = tempAsLeftData == null ? false : tempAsLeftData.SetPointDatas.Any(t => HasImage(t));
            }
        }

        /// <summary>
        /// Each existing data set is passed through InitializeData. A null data set stays null
        /// rather than being created.
        /// </summary>
        private void RedoInitializeTestData(bool initialAllInfo)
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

        /// <summary>
        /// Adds one line to errorMessage for each failed check, and any failure makes the result
        /// false. The base result is kept, so a base failure also gives false.
        /// </summary>
        public override bool ValidBaseInfo(ref string errorMessage)
        {
            bool result = base.ValidBaseInfo(ref errorMessage);

            Pro_TemperatureDisplayGaugeInfo dialgaugeinfo = CalRecord.UUTInfo as Pro_TemperatureDisplayGaugeInfo;

            if (string.IsNullOrEmpty(dialgaugeinfo.UUTName))
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_UUTNAME") +
                    LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            if (dialgaugeinfo.ServiceCondition == ServiceConditionType.Unknown)
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_USECONDITION") +
                    LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            // The range fails when either bound is NaN, or when a bound is above zero and LRV is
            // not below URV. For example, LRV 100 with URV 50 fails. LRV -50 with URV -100 passes
            // because neither bound is above zero, and so does LRV 0 with URV 0.
            if (double.IsNaN(dialgaugeinfo.InputSignalLRV) || double.IsNaN(dialgaugeinfo.InputSignalURV) ||
                ((dialgaugeinfo.InputSignalLRV > 0 || dialgaugeinfo.InputSignalURV > 0) &&
                dialgaugeinfo.InputSignalLRV >= dialgaugeinfo.InputSignalURV))
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE") +
                    LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            // The resolution must be a positive number. NaN, 0 and negative values fail.
            if (double.IsNaN(dialgaugeinfo.Resolution) || dialgaugeinfo.Resolution <= 0)
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_RESOLUTION") +
                    LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }

            return result;
        }

        /// <summary>
        /// The items depend on the service condition, so both data sets reload their calibration
        /// items after a new condition is chosen.
        /// </summary>
        private void ServiceConditionSelectionChanged()
        {
            InitialTestItem(CalRecord.AsFoundData);
            InitialTestItem(CalRecord.AsLeftData);
        }

        /// <summary>
        /// Bound to RedoInitializeTestDataCommand. It rebuilds both data sets from scratch, but
        /// only when UUT info exists.
        /// </summary>
        private void RedoInitializeTestData()
        {
            if (CalRecord.UUTInfo == null)
                return;
            RedoInitializeTestData(true);
        }

        /// <summary>
        /// Only a new record has its test data rebuilt when the range text changes. An opened
        /// record keeps its data.
        /// </summary>
        private void RangeTextChanged()
        {
            if (IsNew)
            {
                RedoInitializeTestData(true);
            }
        }

        private void UUTSubTypeSelectionChanged()
        {
            SetSimulationTypleVisibility();
        }

        private void SimulationTypeSelectionChanged()
        {
            SetDeviationVisibility();
        }

        #region Binding Temperature Info
        /// <summary>
        /// 获得温显仪所有待测数据类型列表
        /// </summary>
        /// <returns></returns>
        public List<UUTType> GetSignalTypesList()
        {
            // The calls to All are used as loops. Every lambda returns true, so All never stops
            // early and every subtype of every listed type is added, type by type in array order.
            List<UUTType> allSignalTypes = new List<UUTType>();

            int[] signalTypeList = { 200000, 200100, 200200 };

            signalTypeList.All(uutTypeID =>
            {
                UUTTypeHelper.GetTemperatureUUTType(uutTypeID).SubUUTTypeList.All(graduationType =>
                {
                    allSignalTypes.Add(graduationType);
                    return true;
                });
                return true;
            });


            return allSignalTypes;
        }

        private List<Unit> _InputSignalUnitsList;
        /// <summary>
        /// 数字量单位列表绑定值
        /// </summary>
        public List<Unit> InputSignalUnitsList
        {
            get
            {
                return _InputSignalUnitsList;
            }
            set
            {
                SetPropertyValue(ref _InputSignalUnitsList, value, "InputSignalUnitsList");
            }
        }

        private List<UUTType> _InputSignalTypesList;//待测信号类型表
        /// <summary>
        ///  待测信号类型表绑定值
        /// </summary>
        public List<UUTType> InputSignalTypesList
        {
            get
            {
                return _InputSignalTypesList;
            }
            set
            {
                SetPropertyValue(ref _InputSignalTypesList, value, () => InputSignalTypesList);
            }
        }
        #endregion

        #region  S1202-25 数字压力计的设置与弹簧压力表和差压变送器区分
        /// <summary>
        /// 输入信号类型是数字信号时，故障模拟类型选择
        /// </summary>
        private void SetSimulationTypleVisibility()
        {
            // The simulation type selector is visible only for subtype 40006020. SubUUTType must
            // be set. The deviation and data flags are then refreshed in turn.
            if (CalRecord.UUTInfo.SubUUTType.UUTTypeID == 40006020)
            {
                IsSimulationTypeVisibility = Visibility.Visible;
            }
            else
            {
                IsSimulationTypeVisibility = Visibility.Collapsed;
            }
            SetDeviationVisibility();
        }

        /// <summary>
        /// 根据条件显示试验数据差别配置
        /// </summary>
        private void SetCycleDataVisibility()
        {
            // Shows as many cycle columns as the profile has cycles. For example, 3 shows all
            // three, 2 shows cycles 1 and 2, and any other count, including 1 or 0, shows only
            // cycle 1. CalRecord.TestData must be non-null.
            if (CalRecord.TestData.Profile == null)
            {
                return;
            }

            if (CalRecord.TestData.Profile.Cycles == 3)
            {
                IsShowCycle1Data = IsShowCycle2Data = IsShowCycle3Data = true;
            }
            else if (CalRecord.TestData.Profile.Cycles == 2)
            {
                IsShowCycle3Data = false;
                IsShowCycle1Data = IsShowCycle2Data = true;
            }
            else
            {
                IsShowCycle1Data = true;
                IsShowCycle3Data = IsShowCycle2Data = false;
            }
        }

        /// <summary>
        /// 输入信号类型是数字信号时，故障模拟类型选择偏差时，设置偏差文本框显示情况
        /// </summary>
        private void SetDeviationVisibility()
        {
            Pro_TemperatureDisplayGaugeInfo dialInfo = CalRecord.UUTInfo as Pro_TemperatureDisplayGaugeInfo;
            if (dialInfo == null)
            {
                return;
            }

            // The deviation box is visible only for subtype 40006020 with the Deviation simulation
            // type. Every other case collapses it, and the data flags are then recomputed.
            if (dialInfo.SubUUTType.UUTTypeID == 40006020)
            {
                if (dialInfo.SelectedSimulationType == SimulationType.Deviation)
                {
                    IsDeviationVisibility = Visibility.Visible;
                }
                else
                {
                    IsDeviationVisibility = Visibility.Collapsed;
                }
            }
            else
            {
                IsDeviationVisibility = Visibility.Collapsed;
            }

            SetCalDataVisibility();
        }

        /// <summary>
        /// 设置数据，是单值还是全输入还是偏差
        /// </summary>
        private void SetCalDataVisibility()
        {
            // Chooses which data kind is checked. Subtype 40006020 with Deviation selects
            // deviation data, subtype 40006020 with any other simulation type selects full-range
            // data, and every other subtype selects digital data.
            Pro_TemperatureDisplayGaugeInfo dialInfo = CalRecord.UUTInfo as Pro_TemperatureDisplayGaugeInfo;
            if (dialInfo == null)
            {
                return;
            }

            //数字信号共3种试验数据类型
            IsCheckDigitalData = false;
            IsCheckDeviationData = false;
            IsCheckFullRangeData = false;
            if (dialInfo.SubUUTType.UUTTypeID == 40006020)
            {
                if (dialInfo.SelectedSimulationType == SimulationType.Deviation)
                {
                    IsCheckDeviationData = true;
                }
                else
                {
                    IsCheckFullRangeData = true;
                }
            }
            else
            {
                IsCheckDigitalData = true;
            }
        }
        #endregion

        #region 试验设置数据填充设置
        /// <summary>
        /// 设置数据填充类型选项，对于模拟量来说，没有所有输入信号类型
        /// </summary>
        public void GetAccuracyTypeList()
        {
            // Despite its name, this returns nothing. It writes the first accuracy type, which is
            // FullSpan, into the UUT's accuracy settings.
            var pInfo = CalRecord.UUTInfo as Pro_TemperatureDisplayGaugeInfo;
            pInfo.Accuracy.Type = AccuracyTypeList.FirstOrDefault();
        }

        /// <summary>
        /// 设置该待测器件基本误差的准确度等级，使用试验曲线对应的输入信号上限和下限作为量程。
        /// </summary>
        public void GetUUTResulation()
        {
            // Sets a default resolution only for subtype 40006020 with finite bounds and a
            // FullSpan accuracy type. The span is taken as an absolute value, so LRV 0 with URV
            // 100 gives 100, passed to the helper with FullScaleAccuracy.
            Pro_TemperatureDisplayGaugeInfo pInfo = CalRecord.UUTInfo as Pro_TemperatureDisplayGaugeInfo;
            if (CalRecord.UUTInfo.SubUUTType.UUTTypeID == 40006020)
            {
                if (!double.IsNaN(pInfo.InputSignalURV) && !double.IsNaN(pInfo.InputSignalLRV))
                {
                    if ((CalRecord.UUTInfo as Pro_TemperatureDisplayGaugeInfo).Accuracy.Type == AccuracyType.FullSpan)
                    {
                        pInfo.Resolution = DialPressureGaugeResolutionHelper.Instance.GetDefaultResolutionByRangeMaxAndAccuracy(Math.Abs(pInfo.InputSignalURV - pInfo.InputSignalLRV),
                        pInfo.FullScaleAccuracy);
                    }
                }
            }
        }
        #endregion

        #region 图表显示

        /// <summary>
        /// 刷新图表数据
        /// </summary>
        public override void RefreshErrorLineData()
        {
            // The horizontal axis follows the input range. Each data set gets a chart only when
            // IsPass reports Pass or UnPass, and otherwise its points are null. The vertical range
            // is computed last from whichever point sets remain.
            IsShowErrorLineDataLable=GlobalParam.Instance.IsShowErrorLineDataLable;
            Pro_TemperatureDisplayGaugeInfo pInfo = CalRecord.UUTInfo as Pro_TemperatureDisplayGaugeInfo;
            SetHorizontalByRange(pInfo.InputSignalURV, pInfo.InputSignalLRV);


            #region 出厂
            if (CalRecord.AsFoundData != null)
            {
                CalibrationRecordTestItemStatus iAsFound = CalRecord.AsFoundData.IsPass();
                if (iAsFound == CalibrationRecordTestItemStatus.Pass ||
                    iAsFound == CalibrationRecordTestItemStatus.UnPass)
                {
                    Pro_JJF1664_2017_TestData temp = CalRecord.AsFoundData as Pro_JJF1664_2017_TestData;

                    // The title combines the localized name of the UUT type, found by its ID, with
                    // the localized as-found label.
                    AsFoundChartTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_TITLE_WITHDATATYPE"),
                        LanguageHelper.Instance.GetString(UUTTypeHelper.GetUUTType(temp.UUTInfo.UUTType.UUTTypeID).ResxName),
                        LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ASFOUNDDATA"));
                    // Both unit strings are empty, so the axis headers are formatted without a
                    // unit.
                    string tempuint = "";
                    string tempuint1 = "";
                    AsFoundChartHorTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_HORITIALHEADER"), tempuint);
                    AsFoundChartVerTitle = CombineVerticalHeader(tempuint1);
                    ObservableCollection<ChartPoint> chartAsFound = Pro_JJF1664_2017_TestData.GetChartPointList(temp);
                    // A chart whose points all have zero tolerance is hidden. All returns true for
                    // an empty list, so an empty point list is hidden too.
                    if (chartAsFound.All(p => p.Tolerance == 0))
                        AsFoundChartPoint = null;
                    else
                        AsFoundChartPoint = chartAsFound;
                }
                else
                {
                    AsFoundChartPoint = null;
                }
            }
            else
            {
                AsFoundChartPoint = null;
            }
            #endregion

            #region 离厂
            if (CalRecord.AsLeftData != null)
            {
                // This repeats the as-found logic for the as-left data, with the as-left label and
                // chart properties.
                CalibrationRecordTestItemStatus iAsFound = CalRecord.AsLeftData.IsPass();
                if (iAsFound == CalibrationRecordTestItemStatus.Pass ||
                    iAsFound == CalibrationRecordTestItemStatus.UnPass)
                {
                    Pro_JJF1664_2017_TestData temp = CalRecord.AsLeftData as Pro_JJF1664_2017_TestData;

                    AsLeftChartTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_TITLE_WITHDATATYPE"),
                        LanguageHelper.Instance.GetString(UUTTypeHelper.GetUUTType(temp.UUTInfo.UUTType.UUTTypeID).ResxName),
                        LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_AsLeftDATA"));
                    string tempuint = "";
                    string tempuint1 = "";
                    AsLeftChartHorTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_HORITIALHEADER"), tempuint);
                    AsLeftChartVerTitle = CombineVerticalHeader(tempuint1);
                    ObservableCollection<ChartPoint> chartAsFound = Pro_JJF1664_2017_TestData.GetChartPointList(temp);
                    if (chartAsFound.All(p => p.Tolerance == 0))
                        AsLeftChartPoint = null;
                    else
                        AsLeftChartPoint = chartAsFound;
                }
                else
                {
                    AsLeftChartPoint = null;
                }
            }
            else
            {
                AsLeftChartPoint = null;
            }
            #endregion

            //按照准确度等级设置误差图纵轴范围
            SetVerticalRangeByAccuracy(AsFoundChartPoint, AsLeftChartPoint);
        }

        /// <summary>
        /// 按照准确度等级设置误差图纵轴范围
        /// </summary>
        /// <param name="asFount">出厂图例</param>
        /// <param name="asLeft">维护图例</param>
        public void SetVerticalRangeByAccuracy(ObservableCollection<ChartPoint> asFount, ObservableCollection<ChartPoint> asLeft)
        {
            // Takes the lowest and highest ErrorPercent across both point sets and widens them by
            // 10 percent away from zero. For example, -2 to 3 becomes -2.2 to 3.3, and 0.5 to 2
            // becomes about 0.4545 to 2.2. A zero minimum becomes -1 and a zero maximum becomes 1,
            // and the current, minimum and maximum ranges all get the same bounds.
            if (asFount == null && asLeft == null) return;

            ObservableCollection<ChartPoint> lstTotalCollection = new ObservableCollection<ChartPoint>();
            if (asFount != null)
            {
                lstTotalCollection.AddRange(asFount);
            }

            if (asLeft != null)
            {
                lstTotalCollection.AddRange(asLeft);
            }

            double topScale = 1.1;  // 默认上偏一点
            double bottomScale = 1.1;// 默认下偏一点

            double vMax = lstTotalCollection.Select(t => t.ErrorPercent).Max();
            double vMin = lstTotalCollection.Select(t => t.ErrorPercent).Min();

            // When every error is positive, dividing by 1.1 moves the minimum toward zero, so 0.5
            // becomes about 0.4545 and the range keeps some space below the lowest point.
            if (vMin == 0)
            {
                vMin = -1;
                bottomScale = 1;
            }
            else if (vMin > 0) //如果都是正，那么缩小vMin
            {
                bottomScale = 1 / bottomScale;
            }

            // When every error is negative, dividing by 1.1 moves the maximum toward zero. For
            // example, -0.5 becomes about -0.4545.
            if (vMax == 0)
            {
                vMax = 1;
                topScale = 1;
            }
            else if (vMax < 0)
            {
                topScale = 1 / topScale;
            }
            VerticalRange = new Range<double>(vMin * bottomScale, vMax * topScale);
            MinVerticalRange = new Range<double>(vMin * bottomScale, vMax * topScale);
            MaxVerticalRange = new Range<double>(vMin * bottomScale, vMax * topScale);
        }
        #endregion
        /// <summary>
        /// Padding is left to the test data object itself. Any data that is not
        /// Pro_JJF1664_2017_TestData is ignored.
        /// </summary>
        public override void SetDefaultValue(TestDataBase testData)
        {
            Pro_JJF1664_2017_TestData asdata = testData as Pro_JJF1664_2017_TestData;
            if (asdata != null)
            {
                asdata.PaddingTestData();
            }
        }
        #region 参考点耗时测试结果--耗时试验显示控制

        /// <summary>
        /// Returns false when the global IsShowRecognizeImage setting is off or the set point is
        /// null. Otherwise it is true when any channel of the set point reports an image.
        /// </summary>
        private bool HasImage(ProMultichannel_SetPointData_Base channelSetPointData)
        {
            if (GlobalParam.Instance.IsShowRecognizeImage && channelSetPointData != null)
                return channelSetPointData.ChannelDataList.Any(t => t.HasImage());
            else
                return false;
        }

        #region 识别读数相关（重写）

        /// <summary>
        /// These remember the last selected grid row for each data set, for the show-image methods.
        /// They stay null until a row is selected.
        /// </summary>
        private Pro_SetPointData_Base selectedAsFoundSetPointData = null;
        private Pro_SetPointData_Base selectedAsLeftSetPointData = null;
        /// <summary>
        /// A change with no added items, such as clearing the selection, keeps the previously
        /// remembered row and flag.
        /// </summary>
        private void OnAsFoundDataGridSelectionChanged(SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count == 0) return;

            selectedAsFoundSetPointData = e.AddedItems[0] as Pro_SetPointData_Base;

            IsShowAsFoundReadingImage = selectedAsFoundSetPointData.HasImage();
        }

        private void OnAsLeftDataGridSelectionChanged(SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count == 0) return;

            selectedAsLeftSetPointData = e.AddedItems[0] as Pro_SetPointData_Base;

            IsShowAsLeftReadingImage = selectedAsLeftSetPointData.HasImage();
        }


        /// <summary>
        /// Uses the row remembered from the as-found grid, so a row must have been selected first.
        /// </summary>
        public override List<ImageOfReading> PrepareAsFoundShowReadingImage()
        {
            return PrepareShowReadingImage(CalRecord, selectedAsFoundSetPointData);
        }

        public override List<ImageOfReading> PrepareAsLeftShowReadingImage()
        {
            return PrepareShowReadingImage(CalRecord, selectedAsLeftSetPointData);
        }

        /// <summary>
        /// 准备读数图片数据集合
        /// </summary>
        /// <returns></returns>
        public List<ImageOfReading> PrepareShowReadingImage(CalibrationRecord record, Pro_SetPointData_Base setPointData)
        {
            // Builds the list in order: cycle 1 to cycle 3, and within each cycle the ascending
            // image before the descending one. Names follow "ch{n}_{cycle}{value}", where n is
            // ChannelIndex plus 1, and the cycle prefix only appears when a second cycle exists.
            // For example, channel index 1 with two cycles and ascending value "25.0" gives
            // "ch2_cyc1_25.0". Readings with an empty image ID are skipped.
            List<ImageOfReading> images = new List<ImageOfReading>();

            string cycleSubStr = "";
            bool isShowCycle = setPointData.DataCycle2 != null;

            // The cast requires setPointData to be a Pro_Display_ChannelData.
            int index = (setPointData as Pro_Display_ChannelData).ChannelIndex + 1;

            if (setPointData.DataCycle1 != null)
            {
                if (isShowCycle)
                    cycleSubStr = "cyc1_";

                //添加上行
                if (!string.IsNullOrEmpty(setPointData.DataCycle1.AscImageFileID))
                {
                    images.Add(new ImageOfReading(record, setPointData.DataCycle1.AscImageFileID, string.Format("ch{0}_{1}{2}", index, cycleSubStr, setPointData.DataCycle1.AscUUTValueStr), TestStroke.Asc));
                }

                if (!string.IsNullOrEmpty(setPointData.DataCycle1.DescImageFileID))
                {
                    images.Add(new ImageOfReading(record, setPointData.DataCycle1.DescImageFileID, string.Format("ch{0}_{1}{2}", index, cycleSubStr, setPointData.DataCycle1.DescUUTValueStr), TestStroke.Desc));
                }
            }

            if (setPointData.DataCycle2 != null)
            {
                cycleSubStr = "cyc2_";
                //添加上行
                if (!string.IsNullOrEmpty(setPointData.DataCycle2.AscImageFileID))
                {
                    images.Add(new ImageOfReading(record, setPointData.DataCycle2.AscImageFileID, string.Format("ch{0}_{1}{2}", index, cycleSubStr, setPointData.DataCycle2.AscUUTValueStr), TestStroke.Asc));
                }

                if (!string.IsNullOrEmpty(setPointData.DataCycle2.DescImageFileID))
                {
                    images.Add(new ImageOfReading(record, setPointData.DataCycle2.DescImageFileID, string.Format("ch{0}_{1}{2}", index, cycleSubStr, setPointData.DataCycle2.DescUUTValueStr), TestStroke.Desc));
                }
            }

            if (setPointData.DataCycle3 != null)
            {
                cycleSubStr = "cyc3_";
                //添加上行
                if (!string.IsNullOrEmpty(setPointData.DataCycle3.AscImageFileID))
                {
                    images.Add(new ImageOfReading(record, setPointData.DataCycle3.AscImageFileID, string.Format("ch{0}_{1}{2}", index, cycleSubStr, setPointData.DataCycle3.AscUUTValueStr), TestStroke.Asc));
                }

                if (!string.IsNullOrEmpty(setPointData.DataCycle3.DescImageFileID))
                {
                    images.Add(new ImageOfReading(record, setPointData.DataCycle3.DescImageFileID, string.Format("ch{0}_{1}{2}", index, cycleSubStr, setPointData.DataCycle3.DescUUTValueStr), TestStroke.Desc));
                }
            }

            return images;
        }

        /// <summary>
        /// 执行生成读数图片
        /// </summary>
        /// <param name="dataSaveFolder"></param>
        /// <param name="testDataBase"></param>
        /// <returns></returns>
        protected override bool DoExportReadingImage(string dataSaveFolder, TestDataBase testDataBase)
        {
            // Walks every channel of every set point and exports each cycle's ascending and
            // descending image under "{BindingSetPoint}_ch{n}_{cycle}asc_{value}" or the desc
            // form. For example, the first channel at set point 50 with channel index 0, one cycle
            // and value "50.1" gives "50_ch1_asc_50.1". The result is the last Export call's
            // return value, or false when no export ran.
            bool result = false;

            Pro_JJF1664_2017_TestData testData = testDataBase as Pro_JJF1664_2017_TestData;
            if (testData != null)
            {
                // cycleSubStr is declared once for all channels and is only assigned when a cycle
                // is present.
                string cycleSubStr = "";
                foreach (var channelSetPointData in testData.SetPointDatas)
                {
                    foreach (var setPoint in channelSetPointData.ChannelDataList)
                    {
                        bool isShowCycle = setPoint.DataCycle2 != null;

                        int index = (setPoint as Pro_Display_ChannelData).ChannelIndex + 1;
                        if (setPoint.DataCycle1 != null)
                        {
                            if (isShowCycle)
                                cycleSubStr = "cyc1_";

                            result = ImageOfReading.Export(CalRecord, setPoint.DataCycle1.AscImageFileID, dataSaveFolder, string.Format("{0}_ch{1}_{2}asc_{3}", setPoint.CalibrationPoint.BindingSetPoint, index, cycleSubStr, setPoint.DataCycle1.AscUUTValueStr));
                            result = ImageOfReading.Export(CalRecord, setPoint.DataCycle1.DescImageFileID, dataSaveFolder, string.Format("{0}_ch{1}_{2}desc_{3}", setPoint.CalibrationPoint.BindingSetPoint, index, cycleSubStr, setPoint.DataCycle1.DescUUTValueStr));
                        }

                        if (setPoint.DataCycle2 != null)
                        {
                            cycleSubStr = "cyc2_";

                            result = ImageOfReading.Export(CalRecord, setPoint.DataCycle2.AscImageFileID, dataSaveFolder, string.Format("{0}_ch{1}_{2}asc_{3}", setPoint.CalibrationPoint.BindingSetPoint, index, cycleSubStr, setPoint.DataCycle2.AscUUTValueStr));
                            result = ImageOfReading.Export(CalRecord, setPoint.DataCycle2.DescImageFileID, dataSaveFolder, string.Format("{0}_ch{1}_{2}desc_{3}", setPoint.CalibrationPoint.BindingSetPoint, index, cycleSubStr, setPoint.DataCycle2.DescUUTValueStr));
                        }
                        if (setPoint.DataCycle3 != null)
                        {
                            cycleSubStr = "cyc3_";

                            result = ImageOfReading.Export(CalRecord, setPoint.DataCycle3.AscImageFileID, dataSaveFolder, string.Format("{0}_ch{1}_{2}asc_{3}", setPoint.CalibrationPoint.BindingSetPoint, index, cycleSubStr, setPoint.DataCycle3.AscUUTValueStr));
                            result = ImageOfReading.Export(CalRecord, setPoint.DataCycle3.DescImageFileID, dataSaveFolder, string.Format("{0}_ch{1}_{2}desc_{3}", setPoint.CalibrationPoint.BindingSetPoint, index, cycleSubStr, setPoint.DataCycle3.DescUUTValueStr));
                        }
                    }
                }
            }

            return result;
        }
        #endregion
        #endregion 参考点耗时测试结果--耗时试验显示控制
        #endregion
    }
}
