/*
 * Builds and edits calibration records for a loop signal isolator/converter device, and exposes
 * the lookup lists, commands and chart ranges that its data-entry view binds to. A new record is
 * assembled by InitializeCalibrationRecord, which may reuse the UUT info, profile and lab devices
 * of the last stored record of the same UUT type. An existing record is prepared by
 * CreateByCalibrationRecord. FormLoad, run by ActivateCommand, then rebinds the UUT's selections
 * to the list instances. Field edits in the view route through the selection and text handlers to
 * InitialTestItem or InitializeData, which keep the test data, its profile and the configuration
 * profile in step. Calculate, Degrade and RefreshErrorLineData work on whichever of the as-found
 * and as-left data sets exist.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using System.Windows;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.DataProgramBase.DataStruct;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Microsoft.Research.DynamicDataDisplay.Charts;
using Cal2Chart.Helper;
using Cal2.Wpf.Business.Helper;
using Selbera.Domain;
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
using Cal2.MetrologyBase;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.Util;

namespace Cal2.Wpf.Modules.Process31XDataProgram.ViewModels
{
    using UUT = Cal2.DomainModel.UUT;
    /// <summary>
    /// Exported under this contract name for the view-model lookup. Because the creation policy is
    /// NonShared, MEF creates a new instance for each import rather than sharing one.
    /// </summary>
    [Cal2.Windows.Mvvm.ExportViewModelAttribute("Cal2DataProgram_LOOPSignalIsolatorConvertersVM"), PartCreationPolicy(CreationPolicy.NonShared)]
    public class LOOPSignalIsolatorConvertersDataProgramViewModel : DataProgramViewModelBase
    {
        #region Fileds
        private string _View;
        private string _Title;

        private ManageUUTInfoCommandTM _ManageUUTInfoCommand;
        private ManageStandardCommandTM _ManageStandardCommand;
        private ManageLabInfoCommandTM _ManageLabInfoCommand;
        private ManageTestDataCommandTM _ManageTestDataCommand;

        /// <summary>
        /// Pressure unit names for the range unit selector, filled once in the constructor.
        /// </summary>
        private string[] _UUTRangeUnit;
        private List<ServiceConditionType> _ServiceConditionList;
        /// <summary>
        /// Accuracy grades built from the global pressure-sensor settings, in their stored order.
        /// Degrade steps through this order, and FormLoad rebinds the UUT's accuracy to one of
        /// these instances.
        /// </summary>
        private ObservableCollection<PressureAccuracy> _AccuracyList;
        private ObservableCollection<string> _WorkMediumList;
        private List<PressureSensorType> _PressureSensorTypeList;
        private ObservableCollection<double> _ResolutionList;
        private List<SensorLinearType> _SensorLinearTypeList;
        private List<SensorWorkLine> _SensorWorkLineList;
        private List<ElectricSignalUnit> _OutputSignalUnitList;
        private List<ElectricSignalUnit> _PowerSupplyUnitList;
        private bool _IsLinearSensor;
        /// <summary>
        /// Visibility flags for the first, second and third test cycle. Both FormLoad and
        /// InitilizeProfile set them from the profile's Cycles value.
        /// </summary>
        private bool _IsShowCycle1Data;
        private bool _IsShowCycle2Data;
        private bool _IsShowCycle3Data;
        private List<Selbera.Domain.Unit> _TemperatureUnitList;
        private List<RTDSignalType> _LOOPSensorTypeList;
        #endregion Fileds

        #region Properties
        /// <summary>
        /// Key of the view this model drives. It is fixed in the constructor and passed to each
        /// Manage*CommandTM so that their dialogs open against this view.
        /// </summary>
        public override string View
        {
            get { return _View; }
        }

        public string Title
        {
            get { return _Title; }
            set { SetPropertyValue(ref _Title, value, () => this.Title); }
        }

        /// <summary>
        /// True only when the UUT configuration's standard type is JJG. It reads CalRecord, so it
        /// needs a record to be assigned first.
        /// </summary>
        public override bool IsJJGStandardType
        {
            get { return CalRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG; }
        }

        public ManageUUTInfoCommandTM ManageUUTInfoCommand
        {
            get { return _ManageUUTInfoCommand; }
            set { SetPropertyValue(ref _ManageUUTInfoCommand, value, () => this.ManageUUTInfoCommand); }
        }

        public ManageStandardCommandTM ManageStandardCommand
        {
            get { return _ManageStandardCommand; }
            set { SetPropertyValue(ref _ManageStandardCommand, value, () => this.ManageStandardCommand); }
        }

        public ManageLabInfoCommandTM ManageLabInfoCommand
        {
            get { return _ManageLabInfoCommand; }
            set { SetPropertyValue(ref _ManageLabInfoCommand, value, () => this.ManageLabInfoCommand); }
        }

        public ManageTestDataCommandTM ManageTestDataCommand
        {
            get { return _ManageTestDataCommand; }
            set { SetPropertyValue(ref _ManageTestDataCommand, value, () => this.ManageTestDataCommand); }
        }

        public string[] UUTRangeUnit
        {
            get { return _UUTRangeUnit; }
            set { SetPropertyValue(ref _UUTRangeUnit, value, () => this.UUTRangeUnit); }
        }

        public List<ServiceConditionType> ServiceConditionList
        {
            get { return _ServiceConditionList; }
            set { SetPropertyValue(ref _ServiceConditionList, value, () => this.ServiceConditionList); }
        }

        public ObservableCollection<PressureAccuracy> AccuracyList
        {
            get { return _AccuracyList; }
            set { SetPropertyValue(ref _AccuracyList, value, () => this.AccuracyList); }
        }

        public ObservableCollection<string> WorkMediumList
        {
            get { return _WorkMediumList; }
            set { SetPropertyValue(ref _WorkMediumList, value, () => this.WorkMediumList); }
        }

        public List<PressureSensorType> PressureSensorTypeList
        {
            get { return _PressureSensorTypeList; }
            set { SetPropertyValue(ref _PressureSensorTypeList, value, () => this.PressureSensorTypeList); }
        }

        public ObservableCollection<double> ResolutionList
        {
            get { return _ResolutionList; }
            set { SetPropertyValue(ref _ResolutionList, value, () => this.ResolutionList); }
        }

        public List<SensorLinearType> SensorLinearTypeList
        {
            get { return _SensorLinearTypeList; }
            set { SetPropertyValue(ref _SensorLinearTypeList, value, () => this.SensorLinearTypeList); }
        }

        public List<SensorWorkLine> SensorWorkLineList
        {
            get { return _SensorWorkLineList; }
            set { SetPropertyValue(ref _SensorWorkLineList, value, () => this.SensorWorkLineList); }
        }

        public List<ElectricSignalUnit> OutputSignalUnitList
        {
            get { return _OutputSignalUnitList; }
            set { SetPropertyValue(ref _OutputSignalUnitList, value, () => this.OutputSignalUnitList); }
        }

        public List<ElectricSignalUnit> PowerSupplyUnitList
        {
            get { return _PowerSupplyUnitList; }
            set { SetPropertyValue(ref _PowerSupplyUnitList, value, () => this.PowerSupplyUnitList); }
        }

        public bool IsLinearSensor
        {
            get { return _IsLinearSensor; }
            set { SetPropertyValue(ref _IsLinearSensor, value, () => this.IsLinearSensor); }
        }

        public bool IsShowCycle1Data
        {
            get { return _IsShowCycle1Data; }
            set { SetPropertyValue(ref _IsShowCycle1Data, value, () => this.IsShowCycle1Data); }
        }

        public bool IsShowCycle2Data
        {
            get { return _IsShowCycle2Data; }
            set { SetPropertyValue(ref _IsShowCycle2Data, value, () => this.IsShowCycle2Data); }
        }

        public bool IsShowCycle3Data
        {
            get { return _IsShowCycle3Data; }
            set { SetPropertyValue(ref _IsShowCycle3Data, value, () => this.IsShowCycle3Data); }
        }

        public List<Selbera.Domain.Unit> TemperatureUnitList
        {
            get { return _TemperatureUnitList; }
            set { SetPropertyValue(ref _TemperatureUnitList, value, () => this.TemperatureUnitList); }
        }

        public List<RTDSignalType> LOOPSensorTypeList
        {
            get { return _LOOPSensorTypeList; }
            set { SetPropertyValue(ref _LOOPSensorTypeList, value, () => this.LOOPSensorTypeList); }
        }

        /// <summary>
        /// Bound to the view's activation and runs FormLoad. The other commands below are wired to
        /// the private handlers that refresh test data when a UUT field changes.
        /// </summary>
        public IDelegateCommand ActivateCommand { get; private set; }

        public IDelegateCommand PressureSensorTypeSelectionChangedCommand { get; private set; }

        public IDelegateCommand ResolutionSelectionChangedCommand { get; private set; }

        public IDelegateCommand ServiceConditionSelectionChangedCommand { get; private set; }

        public IDelegateCommand RangeTextChangedCommand { get; private set; }

        public IDelegateCommand RangeUnitSelectionChangedCommand { get; private set; }

        public IDelegateCommand AccuracySelectionChangedCommand { get; private set; }

        public IDelegateCommand SensorLinearTypeSelectionChangedCommand { get; private set; }
        #endregion Properties

        #region Constructor
        /// <summary>
        /// Only sets up the view key, the command bindings and the lookup lists. No record exists
        /// yet, so every method that reads CalRecord has to wait for InitializeCalibrationRecord or
        /// CreateByCalibrationRecord.
        /// </summary>
        public LOOPSignalIsolatorConvertersDataProgramViewModel()
        {
            // MEF fills the imported field after the constructor returns, so this null only covers
            // the time before composition.
            this._uiVisualizer = null;

            this._View = "Cal2UI_PressureDataProgram_LOOPSignalIsolatorConverters_DataProgramView";
            this.ActivateCommand = new DelegateCommand(FormLoad);
            this.PressureSensorTypeSelectionChangedCommand = new DelegateCommand(PressureSensorTypeSelectionChanged);
            this.ResolutionSelectionChangedCommand = new DelegateCommand(ResolutionSelectionChanged);
            this.ServiceConditionSelectionChangedCommand = new DelegateCommand(ServiceConditionSelectionChanged);
            this.RangeTextChangedCommand = new DelegateCommand(RangeTextChanged);
            this.RangeUnitSelectionChangedCommand = new DelegateCommand(RangeUnitSelectionChanged);
            this.AccuracySelectionChangedCommand = new DelegateCommand(AccuracySelectionChanged);

            //准确度等级列表，UUT量程单位列表，工作介质列表，压力类型列表
            this.UUTRangeUnit = PressureUnit.GetPressureUnitValues();
            this.ServiceConditionList = ServiceConditionType.GetServiceConditionType();
            this.WorkMediumList = WorkMediumHelper.GetDefaultData();
            this.PressureSensorTypeList = PressureSensorType.GetAllSensorTypes();
            InitializeAccuracyList();
            this.SensorLinearTypeList = SensorLinearType.GetItems();
            this.SensorWorkLineList = SensorWorkLine.GetItems();
            this.OutputSignalUnitList = ElectricSignalUnit.GetPressureSensorUnits();
            this.PowerSupplyUnitList = ElectricSignalUnit.GetProUnits();
            this.ServiceConditionList = ServiceConditionType.GetServiceConditionType();
            // Resolution choices run from 1 down to 0.00001, one decade per step. InitializeData
            // turns the chosen resolution into the data's decimal digits.
            this.ResolutionList = new ObservableCollection<double>() { 1, 0.1, 0.01, 0.001, 0.0001, 0.00001 };
            this.LOOPSensorTypeList = RTDSignalType.GetRTDIndicatorSignals();
            this.TemperatureUnitList = RTDSignalType.GetTemperatureList();
        }
        #endregion Constructor

        #region [Common Method]
        /// <summary>
        /// Dialog service handed to the UUT, lab and standard command models. It is set by MEF
        /// composition, not by this class.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer;

        /// <summary>
        /// Sets up a brand-new record. It gathers UUT info, profile and lab devices, building each
        /// from scratch or taking it from the last record of this UUT type. It then assembles the
        /// calibration info and test program configuration, attaches them to the record, creates
        /// the command models and builds fresh as-found test data. The title is set to the "new
        /// record" text.
        /// </summary>
        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            UUTConfiguration calBaseInfo = record.UUTConfiguration;
            CalibrationInfo calInfo = new CalibrationInfo()
            {
                CalibrationDeviceList = new ObservableCollection<LabDevice>()
            };
            TestProgramConfiguration testprogram = new TestProgramConfiguration();
            UUTBaseInfo uutBaseInfo = new LOOPSignalIsolatorConvertersGaugeInfo();
            CalibrationProfileBase profile = new CalibrationProfileBase();
            bool IsExistLast = false;
            CalibrationRecord gauge = null;

            try
            {
                // Looks up the newest stored record for this UUT type. Any exception is handed to
                // the exception helper and swallowed, so a lookup failure is treated the same as
                // having no previous record.
                gauge = CalibrationDataDAO.GetLastCalibrationDataByUUTTypeID(calBaseInfo.UUTTypeID, calBaseInfo.ID);
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex, false);
            }

            // When an earlier record exists, its UUT info, its profile and its device list are
            // reused. The UUT type is re-fetched by ID from the helper, and the verifier and date
            // on the profile are reset to the current user and the current time.
            if (gauge != null)
            {
                uutBaseInfo = gauge.UUTInfo;
                uutBaseInfo.UUTType = UUTTypeHelper.GetUUTType(gauge.UUTInfo.UUTType.UUTTypeID);

                profile = gauge.TestData.Profile;
                profile.Verifier = GlobalParam.Instance.LoginUser.FullName;
                profile.CalibrationDate = DateTime.Now;

                calInfo.CalibrationDeviceList = gauge.CalibrationInfo.CalibrationDeviceList;
                IsExistLast = true;
            }
            // These three helpers run in this order because the test configuration and the
            // calibration info are both built from the UUT info that the first helper returns.
            uutBaseInfo = InitializeUUTBaseInfo(uutBaseInfo, calBaseInfo, IsExistLast);
            testprogram = InitializeTestProgramConfiguration(testprogram, record, calBaseInfo, uutBaseInfo, profile);
            calInfo = InitializeCalibrationInfo(calInfo, calBaseInfo, uutBaseInfo);

            // CalRecord must be assigned, and its TestConfiguration and UUTInfo filled, before
            // InitializeData runs below. InitializeData reads CalRecord.UUTInfo and writes
            // CalRecord.TestConfiguration.Profile.
            this.CalRecord = record;
            this.CalRecord.JJGCalibrationMode = true;

            record.CalibrationInfo = new CalibrationInfo();
            record.CalibrationInfo = calInfo;
            this.CalRecord.TestConfiguration = new TestProgramConfiguration();
            this.CalRecord.TestConfiguration = testprogram;
            this.CalRecord.UUTInfo = new UUTBaseInfo();
            this.CalRecord.UUTInfo = uutBaseInfo;

            // The command models are created only after CalRecord holds the new UUT info and
            // configuration, because each one takes the record.
            this.ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, this.CalRecord, View, null);
            this.ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, this.CalRecord, View);
            this.ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, this.CalRecord, View);
            this.ManageTestDataCommand = new ManageTestDataCommandTM(this);

            // InitializeData is called with a full rebuild, so it returns a brand-new data object.
            // Only the DataType of the object built here carries over.
            this.CalRecord.AsFoundData = new Process_LOOP_SignalIsolatorConverters_TestData(this.CalRecord.UUTInfo, this.CalRecord.TestConfiguration.Profile, new AccuracyGradesSetting());
            this.CalRecord.AsFoundData = InitializeData(this.CalRecord.AsFoundData, true);
            this.CalRecord.AsLeftData = new Process_LOOP_SignalIsolatorConverters_TestData(this.CalRecord.UUTInfo, this.CalRecord.TestConfiguration.Profile, new AccuracyGradesSetting());
            this.CalRecord.AsLeftData = InitializeData(this.CalRecord.AsLeftData, true);
            // Both data sets are marked AsFoundAndAsLeft, and the as-found data starts with its
            // calculated values flagged as not valid.
            this.CalRecord.AsFoundData.DataType = this.CalRecord.AsLeftData.DataType = TestDataType.AsFoundAndAsLeft;
            ((Process_LOOP_SignalIsolatorConverters_TestData)this.CalRecord.AsFoundData).IsAllValueCalculatedValid = ((Process_LOOP_SignalIsolatorConverters_TestData)this.CalRecord.AsFoundData).IsAllValueCalculatedValid = false;
            // The as-left data is dropped again, so a new record starts with only the as-found
            // set. FormLoad then reports IsAsLeftDataHasValue as false.
            this.CalRecord.AsLeftData = null;
            // When the last record was reused, the test data is pointed at the profile that now
            // sits in the configuration.
            if (IsExistLast)
            {
                if (this.CalRecord.TestData != null) this.CalRecord.TestData.Profile = this.CalRecord.TestConfiguration.Profile;
            }
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PRO_NEWLOOPSIGNALISOLATORCONVERTERSCALRECORD");
        }

        /// <summary>
        /// Prepares an existing record for editing. IsNew is cleared so that range text edits no
        /// longer rebuild the data. Missing parts are filled with defaults, and the command models
        /// are rebuilt against the record.
        /// </summary>
        public override void CreateByCalibrationRecord(CalibrationRecord record)
        {
            this.IsNew = false;
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PRO_EDITLOOPSIGNALISOLATORCONVERTERSCALRECORD");
            this.CalRecord = record;
            // Records saved without a test configuration get a minimal one that holds only this
            // record, its UUT configuration and type, and an empty profile.
            if (CalRecord.TestConfiguration == null)
            {
                CalRecord.TestConfiguration = new TestProgramConfiguration();
                CalRecord.TestConfiguration.CalibrationRecords = new ObservableCollection<CalibrationRecord>() { CalRecord };
                CalRecord.TestConfiguration.Configuration = CalRecord.UUTConfiguration;
                CalRecord.TestConfiguration.UUTType = CalRecord.UUTConfiguration.CurrentUUTType;
                CalRecord.TestConfiguration.Profile = new CalibrationProfileBase();
            }
            // An unknown business type defaults to Verification here. New records built by
            // InitializeCalibrationInfo get Calibration instead.
            if (CalRecord.CalibrationInfo.BusinessType == BusinessType.Unknow) CalRecord.CalibrationInfo.BusinessType = BusinessType.Verification;

            // The first industry norm in the list supplies the displayed norm code and name.
            if (CalRecord.CalibrationInfo.IndustryNormList != null && CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                CalRecord.CalibrationInfo.IndustryNormCode = CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                CalRecord.CalibrationInfo.IndustryNormName = CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }
            LOOPSignalIsolatorConvertersGaugeInfo dialInfo = CalRecord.UUTInfo as LOOPSignalIsolatorConvertersGaugeInfo;

            // Swaps the stored service condition for the list item with the same ID, so that the
            // selector's bound item is the same instance the list holds.
            for (int i = 0; i < ServiceConditionList.Count; i++)
            {
                if (dialInfo.ServiceCondition.ID == ServiceConditionList[i].ID)
                {
                    dialInfo.ServiceCondition = ServiceConditionList[i];
                    break;
                }
            }
            // Falls back to the list item whose ID matches the global default service condition.
            // FirstOrDefault gives null when no item matches.
            if (dialInfo.ServiceCondition == ServiceConditionType.Unknown && ServiceConditionList != null)
                dialInfo.ServiceCondition = ServiceConditionList.Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault();

            // An empty work medium takes the first entry of the default medium list.
            if (String.IsNullOrEmpty(dialInfo.WorkMeidum)) dialInfo.WorkMeidum = WorkMediumList[0];

            // Each data set present gets the record's current UUT info, and the record is flagged
            // as already calculated.
            if (this.CalRecord.AsFoundData != null)
            {
                this.CalRecord.AsFoundData.UUTInfo = this.CalRecord.UUTInfo;
                this.CalRecord.CalibrationInfo.IsCalculation = true;
            }
            if (this.CalRecord.AsLeftData != null)
            {
                this.CalRecord.AsLeftData.UUTInfo = this.CalRecord.UUTInfo;
                this.CalRecord.CalibrationInfo.IsCalculation = true;
            }
            // Rebuilt here as well, because these command models hold the record that was passed
            // to them.
            this.ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, this.CalRecord, View, null);
            this.ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, this.CalRecord, View);
            this.ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, this.CalRecord, View);
            this.ManageTestDataCommand = new ManageTestDataCommandTM(this);
        }

        /// <summary>
        /// Runs when the view activates. It refreshes the accuracy grades and presence flags of
        /// both data sets and rebinds the UUT's selected values to the lookup list instances. It
        /// then calls base.FormLoad, reloads the calibration items of both data sets and sets which
        /// cycle columns are visible.
        /// </summary>
        public override void FormLoad()
        {
            PressureSensorInfo gaugeInfo = this.CalRecord.UUTInfo as PressureSensorInfo;

            // Each data set present takes the current global accuracy grades, and its presence
            // flag drives what the view shows.
            if (this.CalRecord.AsFoundData != null)
            {
                this.CalRecord.AsFoundData.AccuracyGrades = GlobalParam.Instance.PressureSensor.Accuracy;
                this.IsAsFoundDataHasValue = true;
            }
            else
                this.IsAsFoundDataHasValue = false;
            if (this.CalRecord.AsLeftData != null)
            {
                this.CalRecord.AsLeftData.AccuracyGrades = GlobalParam.Instance.PressureSensor.Accuracy;
                this.IsAsLeftDataHasValue = true;
            }
            else
                this.IsAsLeftDataHasValue = false;

            // Applies only when UUTInfo is a PressureSensorInfo. Each selected value is replaced
            // by the matching list instance, so that the selectors show it as selected.
            if (gaugeInfo != null)
            {
                gaugeInfo.ServiceCondition = ServiceConditionList.Where(t => t.ID == gaugeInfo.ServiceCondition.ID).FirstOrDefault();
                // Matches on FSPercent. If no grade in AccuracyList has the same percentage,
                // Accuracy becomes null.
                gaugeInfo.Accuracy = AccuracyList.Where(t => t.FSPercent == gaugeInfo.Accuracy.FSPercent).FirstOrDefault();
                gaugeInfo.SensorType = PressureSensorTypeList.Where(t => t.TypeID == gaugeInfo.SensorType.TypeID).FirstOrDefault();

                // An empty power supply unit defaults to the name of the first unit in the list.
                if (String.IsNullOrEmpty(gaugeInfo.PowerSupplyUnit)) gaugeInfo.PowerSupplyUnit = PowerSupplyUnitList.FirstOrDefault().Name;
                // The output signal unit is re-read from the list entry with the same name.
                gaugeInfo.OutputSignalUnit = OutputSignalUnitList.Where(t => (t.Name == gaugeInfo.OutputSignalUnit)).FirstOrDefault().Name;
            }
            // The base load runs before the test items are reloaded, and both steps run before the
            // cycle flags are set from the profile.
            base.FormLoad();
            InitialTestItem(this.CalRecord.AsFoundData);
            InitialTestItem(this.CalRecord.AsLeftData);

            // Three cycles show all columns, and two cycles hide only the third. Any other count,
            // such as 1, 0 or 4, shows the first cycle only.
            if (CalRecord.TestData.Profile.Cycles == 3) IsShowCycle1Data = IsShowCycle2Data = IsShowCycle3Data = true;
            else if (CalRecord.TestData.Profile.Cycles == 2)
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
        /// 数据计算
        /// </summary>
        /// <returns></returns>
        public override bool Calculate(bool isShowMessage)
        {
            // Degrade is offered only when the base calculation succeeds.
            bool res = base.Calculate(isShowMessage);
            if (res)
            {
                Process_LOOP_SignalIsolatorConverters_TestData FormData;
                // The as-left data, when present, decides the result. Otherwise the as-found data
                // decides it. If the calculated data does not pass, IsShowDegrade is set so the
                // view can offer a lower accuracy grade.
                if (this.CalRecord.AsLeftData != null)
                {
                    FormData = (Process_LOOP_SignalIsolatorConverters_TestData)this.CalRecord.AsLeftData;
                }
                else
                {
                    FormData = (Process_LOOP_SignalIsolatorConverters_TestData)this.CalRecord.AsFoundData;
                }
                this.IsShowDegrade = !FormData.GetIsDataCalcPass();
            }
            return res;
        }

        /// <summary>
        /// Tries lower accuracy grades until the data passes. The starting grade is kept in
        /// OriginalAccuracy. On each step the code moves to the next grade in AccuracyList and
        /// recalculates silently. If the data then passes, the user confirms or rejects the new
        /// grade. If no grade passes, a failure message is shown and the original grade is
        /// restored.
        /// </summary>
        public override void Degrade()
        {
            PressureSensorInfo ptUUT = this.CalRecord.UUTInfo as PressureSensorInfo;
            ptUUT.OriginalAccuracy = ptUUT.Accuracy;

            // Example with grades [0.1, 0.2, 0.5] and a current grade of 0.1. When i is 0 the
            // grade moves to 0.2 and the data is recalculated. When i is 1 it moves to 0.5 and is
            // recalculated again. The loop stops before the last entry, because there is no grade
            // after it.
            for (int i = 0; i < AccuracyList.Count - 1; i++)
            {
                // The match is made against the list instances, which FormLoad has put into the
                // UUT's Accuracy. When nothing matches, the grade stays the same but the data is
                // still recalculated.
                if (ptUUT.Accuracy == AccuracyList[i])
                {
                    ptUUT.Accuracy = AccuracyList[i + 1];
                }

                Calculate(false);

                // Calculate clears IsShowDegrade when the data passes at the current grade.
                if (!this.IsShowDegrade)
                {
                    this.IsShowCancelDegrade = true;

                    // A "Yes" keeps the lowered grade and hides the degrade option. Any other
                    // answer restores the original grade through CancelDegradeNotSave.
                    if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADESUCCESS"), ptUUT.Accuracy)) != MessageBoxResult.Yes)
                    {
                        this.IsShowCancelDegrade = false;
                        CancelDegradeNotSave();
                    }
                    else
                    {
                        this.IsShowDegrade = false;
                    }
                    return;
                }
            }
            // Reached only when no grade in the list makes the data pass.
            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADEFAILED"));
            CancelDegradeNotSave();
        }

        /// <summary>
        /// The original grade is restored and recalculated before the base class finishes the
        /// cancel.
        /// </summary>
        public override void CancelDegrade()
        {
            CancelDegradeNotSave();
            base.CancelDegrade();
        }

        public override void NewCalibration()
        {
            base.NewCalibration();
        }

        /// <summary>
        /// 更改校准规范
        /// </summary>
        public override void NewCalibrationProfile()
        {
            // Lets the user choose a new calibration profile and applies it to both data sets.
            // Nothing happens when there is no test data or UUT info, or when the dialog is not
            // confirmed.
            if (this.CalRecord.TestData == null) return;

            // The clone is cast to the loop profile type, so any other profile type gives null
            // here.
            CalibrationProfileBase newProfile = this.CalRecord.TestData.Profile.Clone() as LOOPSignalIsolatorConvertersCalibrationProfile;
            if (this.CalRecord.UUTInfo == null) return;
            UUT uut = this.CalRecord.UUTInfo.ConvertToUUT();

            // Once the calibration has a Pass or UnPass result, the profile dialog opens with
            // scope editing turned off.
            bool enableScope = true;
            if (this.CalRecord.CalibrationInfo != null)
            {
                if (this.CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.Pass ||
                    this.CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.UnPass)
                {
                    enableScope = false;
                }
            }
            UUTCalProfileHelper helper = new UUTCalProfileHelper(uut, newProfile, true, enableScope, MyViewWindow, "");
            if (!helper.IsOK) return;

            newProfile = helper.Profile;
            // Results are marked as needing recalculation, and each data set present is given the
            // same profile object.
            this.CalRecord.CalibrationInfo.IsCalculation = false;
            if (this.CalRecord.AsLeftData != null)
            {
                this.CalRecord.AsLeftData.Profile = newProfile;
                InitilizeProfile(this.CalRecord.AsLeftData);
            }
            if (this.CalRecord.AsFoundData != null)
            {
                this.CalRecord.AsFoundData.Profile = newProfile;
                InitilizeProfile(this.CalRecord.AsFoundData);
            }
        }

        /// <summary>
        /// On a full rebuild, rebuilds the profile from the current UUT output range; then refreshes
        /// the data's digits, grades and status. With initialAllInfo true, a new data object replaces
        /// the one passed in and keeps only its DataType. With false, the same object is updated in
        /// place and the profile is kept. A null data is returned as null, but the profile is still
        /// rebuilt on a full rebuild.
        /// </summary>
        public override TestDataBase InitializeData(TestDataBase data, bool initialAllInfo)
        {
            // Rebuilds the profile first on a full rebuild, even when data is null. The new data
            // object is then built on that profile.
            LOOPSignalIsolatorConvertersGaugeInfo dialInfo = this.CalRecord.UUTInfo as LOOPSignalIsolatorConvertersGaugeInfo;
            if (initialAllInfo)
                this.CalRecord.TestConfiguration.Profile = InitializeProfile(dialInfo);
            if (data != null)
            {
                // The DataType is saved before the possible replacement, so that it can be
                // restored on the new object.
                TestDataType existedDataType = data.DataType;
                if (initialAllInfo)
                {
                    data = new Process_LOOP_SignalIsolatorConverters_TestData(this.CalRecord.UUTInfo, this.CalRecord.TestConfiguration.Profile, GlobalParam.Instance.PressureSensor.Accuracy);
                }
                data.DataType = existedDataType;
                // The number of UUT digits follows the chosen resolution, and the reference gets
                // one digit more. For example, if the resolution gives 2 UUT digits, the reference
                // gets 3.
                data.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(dialInfo.Resolution);
                data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;
                data.AccuracyGrades = GlobalParam.Instance.PressureSensor.Accuracy;
                // Any refresh puts the result back to "in calibration" until the data is
                // calculated again.
                data.TestResult = CalibrationRecordTestItemStatus.InCalibration;
                // The profile and the calibration items are set up only on a full rebuild. A
                // partial refresh keeps the existing points and items.
                if (initialAllInfo)
                {
                    InitilizeProfile(data);
                    InitialTestItem(data);
                }
            }
            return data;
        }

        /// <summary>
        /// Always builds a new data object of the given type on a freshly rebuilt profile. The
        /// profile and the calibration items are set up the same way as in a full InitializeData.
        /// </summary>
        public override TestDataBase NewTestData(TestDataType dataType)
        {
            LOOPSignalIsolatorConvertersGaugeInfo dialInfo = this.CalRecord.UUTInfo as LOOPSignalIsolatorConvertersGaugeInfo;
            this.CalRecord.TestConfiguration.Profile = InitializeProfile(dialInfo);
            TestDataBase data = new Process_LOOP_SignalIsolatorConverters_TestData(this.CalRecord.UUTInfo, this.CalRecord.TestConfiguration.Profile, GlobalParam.Instance.PressureSensor.Accuracy);
            data.DataType = dataType;
            // ReferenceDecimalDigits follows the UUTDecimalDigits value that the new object
            // already holds, because it is not set from the resolution here.
            data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;
            data.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            data.Profile = this.CalRecord.TestConfiguration.Profile;
            InitilizeProfile(data);
            InitialTestItem(data);
            return data;
        }

        /// <summary>
        /// Lets the test data set up its own profile. The data's profile then becomes the
        /// configuration profile, and the cycle columns shown are updated from its Cycles value.
        /// </summary>
        protected override void InitilizeProfile(TestDataBase data)
        {
            if (data == null) return;
            Process_LOOP_SignalIsolatorConverters_TestData gaugeData = data as Process_LOOP_SignalIsolatorConverters_TestData;
            if (gaugeData != null)
            {
                gaugeData.InitilizeProfile(true);
            }
            this.CalRecord.TestConfiguration.Profile = gaugeData.Profile;

            // The cycle rule is the same as in FormLoad. Three cycles show all columns, two hide
            // the third, and any other count shows only the first.
            if (this.CalRecord.TestConfiguration.Profile.Cycles == 3) IsShowCycle1Data = IsShowCycle2Data = IsShowCycle3Data = true;
            else if (this.CalRecord.TestConfiguration.Profile.Cycles == 2)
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
        /// Adds checks for this device to the base validation. Each failed check clears isValid and
        /// appends a localized field name, a rule text and a line break, so the user sees every
        /// problem at once.
        /// </summary>
        public override bool ValidBaseInfo(ref string errorMessage)
        {
            bool isValid = base.ValidBaseInfo(ref errorMessage);
            LOOPSignalIsolatorConvertersGaugeInfo gauge = this.CalRecord.UUTInfo as LOOPSignalIsolatorConvertersGaugeInfo;

            if (String.IsNullOrEmpty(gauge.UUTName))
            {
                isValid = false;
                errorMessage = errorMessage + LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_UUTNAME") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            if (gauge.ServiceCondition == ServiceConditionType.Unknown)
            {
                isValid = false;
                errorMessage = errorMessage + LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_USECONDITION") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            // The output range fails when either bound is NaN or the unit is null. It also fails
            // when a bound is positive and the lower bound is not below the upper bound. For
            // example, 4 to 20 passes and 20 to 4 fails. 0 to 0 passes because neither bound is
            // positive.
            if (double.IsNaN(gauge.OutputDownValue) || double.IsNaN(gauge.OutputUpValue) || (object)gauge.OutputUnitStr == null
                || ((gauge.OutputDownValue > 0 || gauge.OutputUpValue > 0) && gauge.OutputDownValue >= gauge.OutputUpValue))
            {
                isValid = false;
                errorMessage = errorMessage + LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTYORWRONGFORMAT") + "\r\n";
            }
            // The resolution must be a positive number. NaN, zero and negative values are
            // rejected.
            if (double.IsNaN(gauge.Resolution) || gauge.Resolution <= 0)
            {
                isValid = false;
                errorMessage = errorMessage + LanguageHelper.Instance.GetString("LANG_UUT_RESOLUTION") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            return isValid;
        }

        public override void InitialBindingPressureData(TestDataBase testData)
        {
        }

        /// <summary>
        /// 根据试验数据变动更新曲线图
        /// </summary>
        public override void RefreshErrorLineData()
        {
            // The horizontal axis follows the UUT's output range. The vertical axis follows its
            // full-scale accuracy.
            this.IsShowErrorLineDataLable = GlobalParam.Instance.IsShowErrorLineDataLable;
            //添加量程信息
            LOOPSignalIsolatorConvertersGaugeInfo gauge = this.CalRecord.UUTInfo as LOOPSignalIsolatorConvertersGaugeInfo;
            //计算误差线的纵坐标上下限值
            SetHorizontalByRange(gauge.OutputRangeUp, gauge.OutputRangeDown);
            SetVerticalRangeByAccuracy(gauge.OutputRangeUp, gauge.OutputRangeDown, gauge.FullScaleAccuracy);

            #region [AsFoundData]
            if (this.CalRecord.AsFoundData != null)
            {
                // A chart is built only once the as-found data has a Pass or UnPass status. Any
                // other status clears the chart.
                CalibrationRecordTestItemStatus status = this.CalRecord.AsFoundData.IsPass();
                if (status == CalibrationRecordTestItemStatus.Pass || status == CalibrationRecordTestItemStatus.UnPass)
                {
                    Process_LOOP_SignalIsolatorConverters_TestData gaugeData = this.CalRecord.AsFoundData as Process_LOOP_SignalIsolatorConverters_TestData;
                    AsFoundChartTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_TITLE_WITHDATATYPE"), LanguageHelper.Instance.GetString(UUTTypeHelper.GetUUTType(gaugeData.UUTInfo.UUTType.UUTTypeID).ResxName), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ASFOUNDDATA"));

                    // Both axis headers are empty strings, so the formatted titles carry no extra
                    // text.
                    string horizontalHeader = "";
                    string VerticalHeader = "";
                    AsFoundChartHorTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_HORITIALHEADER"), horizontalHeader);
                    this.AsFoundChartVerTitle = CombineVerticalHeader(VerticalHeader);

                    ObservableCollection<ChartPoint> chartPointList = Process_LOOP_SignalIsolatorConverters_TestData.GetChartPointList(gaugeData);
                    // When every point has a zero tolerance, no chart is shown.
                    if (chartPointList.All(p => p.Tolerance == 0)) AsFoundChartPoint = null;
                    else
                        AsFoundChartPoint = chartPointList;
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
            #region [AsLeftData]
            // The as-left chart follows the same rules as the as-found chart, using the as-left
            // title text.
            if (this.CalRecord.AsLeftData != null)
            {
                CalibrationRecordTestItemStatus status = this.CalRecord.AsLeftData.IsPass();
                if (status == CalibrationRecordTestItemStatus.Pass || status == CalibrationRecordTestItemStatus.UnPass)
                {
                    Process_LOOP_SignalIsolatorConverters_TestData gaugeData = this.CalRecord.AsLeftData as Process_LOOP_SignalIsolatorConverters_TestData;
                    AsLeftChartTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_TITLE_WITHDATATYPE"), LanguageHelper.Instance.GetString(UUTTypeHelper.GetUUTType(gaugeData.UUTInfo.UUTType.UUTTypeID).ResxName), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_AsLeftDATA"));
                    string horizontalHeader = "";
                    string VerticalHeader = "";
                    AsLeftChartHorTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_HORITIALHEADER"), horizontalHeader);
                    this.AsLeftChartVerTitle = CombineVerticalHeader(VerticalHeader);

                    ObservableCollection<ChartPoint> chartPointList = Process_LOOP_SignalIsolatorConverters_TestData.GetChartPointList(gaugeData);
                    if (chartPointList.All(p => p.Tolerance == 0)) AsLeftChartPoint = null;
                    else
                        AsLeftChartPoint = chartPointList;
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
        }

        /// <summary>
        /// Fills in default test values through the data's own padding routine. Data of any other
        /// type is left unchanged.
        /// </summary>
        public override void SetDefaultValue(TestDataBase testData)
        {
            Process_LOOP_SignalIsolatorConverters_TestData gaugeData = testData as Process_LOOP_SignalIsolatorConverters_TestData;
            if (gaugeData != null)
            {
                gaugeData.PaddingTestData();
            }
        }

        /// <summary>
        /// Picks the UUT info for a new record. When there is no previous record, it builds a blank
        /// one. Otherwise it keeps the one passed in. In both cases the sub-type is re-resolved and
        /// the service condition is set to the global default.
        /// </summary>
        private UUTBaseInfo InitializeUUTBaseInfo(UUTBaseInfo x, UUTConfiguration uutConfiguration, bool IsExistLast)
        {
            UUTBaseInfo uutBaseInfo = new UUTBaseInfo();
            if (x != null)
            {
                uutBaseInfo = x;
            }
            // A blank UUT gets the configuration's current type, a fixed sub-type, an empty name
            // and factory number, the list's default service condition and the first work medium.
            if (IsExistLast == false)
            {
                uutBaseInfo = new LOOPSignalIsolatorConvertersGaugeInfo();
                uutBaseInfo.UUTType = uutConfiguration.CurrentUUTType;
                uutBaseInfo.SubUUTType = UUTTypeHelper.GetUUTSubType(10060010);
                uutBaseInfo.UUTName = String.Empty;
                uutBaseInfo.FactoryNo = String.Empty;
                LOOPSignalIsolatorConvertersGaugeInfo uut = uutBaseInfo as LOOPSignalIsolatorConvertersGaugeInfo;

                if (ServiceConditionList != null && ServiceConditionList.Count > 0)
                {
                    uut.ServiceCondition = ServiceConditionList.Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault();
                }
                if (WorkMediumList != null && WorkMediumList.Count > 0)
                {
                    uut.WorkMeidum = WorkMediumList[0];
                }
            }
            // A missing sub-type falls back to a fixed sub-type ID. An existing one is re-fetched
            // by its own ID, so the helper's instance is used.
            if (uutBaseInfo.SubUUTType == null) uutBaseInfo.SubUUTType = UUTTypeHelper.GetUUTSubType(30002010); else uutBaseInfo.SubUUTType = UUTTypeHelper.GetUUTSubType(uutBaseInfo.SubUUTType.UUTTypeID);
            LOOPSignalIsolatorConvertersGaugeInfo valveUUT = uutBaseInfo as LOOPSignalIsolatorConvertersGaugeInfo;
            // The global default service condition is applied last. It overrides the value chosen
            // from the list above, and also the value on reused UUT info.
            valveUUT.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
            return uutBaseInfo;
        }

        /// <summary>
        /// Fills the calibration info of a new record. It copies the configuration's industry
        /// norms, assigns a record number and interval, and computes the due date from today. It
        /// sets environment, certificate wording, verifier and lab from global settings, and clears
        /// audit and upload state.
        /// </summary>
        private CalibrationInfo InitializeCalibrationInfo(CalibrationInfo x, UUTConfiguration uutTConfiguration, UUTBaseInfo uutBaseInfo)
        {
            CalibrationInfo calibrationInfo = new CalibrationInfo();
            if (x != null)
            {
                calibrationInfo = x;
            }
            // The norm list is always rebuilt from the UUT configuration, so norms from a reused
            // record do not carry over.
            calibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
            if (uutTConfiguration.IndustryNorms != null)
            {
                for (int i = 0; i < uutTConfiguration.IndustryNorms.Count; i++)
                {
                    SerializableIndustryNorm norm = new SerializableIndustryNorm(uutTConfiguration.IndustryNorms.ToList()[i]);
                    calibrationInfo.IndustryNormList.Add(norm);
                }
            }
            if (calibrationInfo.IndustryNormList != null && calibrationInfo.IndustryNormList.Count > 0)
            {
                calibrationInfo.IndustryNormCode = calibrationInfo.IndustryNormList[0].Code;
                calibrationInfo.IndustryNormName = calibrationInfo.IndustryNormList[0].Name;
            }

            // SetRecordNo and InitializeCalibrationInterval come from the base class and work from
            // the UUT info.
            this.SetRecordNo(calibrationInfo, uutBaseInfo);
            calibrationInfo.CertificateNo = "";
            this.InitializeCalibrationInterval(calibrationInfo, uutBaseInfo);
            calibrationInfo.CalibrationDate = DateTime.Now;
            calibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
            // The due date is calculated from today, the interval value and the interval type.
            // CalIntervalValue.Value requires InitializeCalibrationInterval to have set a value.
            calibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(calibrationInfo.CalibrationDate, calibrationInfo.CalIntervalValue.Value, calibrationInfo.CalIntervalDateTypeObject);
            calibrationInfo.VerificationDate = default(DateTime?);
            calibrationInfo.ReceivedDate = uutBaseInfo.ReceivedDate;
            // Fills the environment fields of the calibration info from stored data.
            GlobalDAO.GetEnvironmentInfo(calibrationInfo);
            calibrationInfo.WordsOfCertificate = GlobalParam.Instance.PressureSensor.WordsOfCertificate;
            calibrationInfo.Verifier = GlobalParam.Instance.LoginUser.FullName;
            calibrationInfo.Auditor = null;
            calibrationInfo.AuditStatus = null;
            calibrationInfo.UploadStatus = null;
            calibrationInfo.UploadDate = null;

            // The lab is the default lab of the logged-in verifier, and new records are always
            // marked as Calibration.
            calibrationInfo.LabInfo = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);
            calibrationInfo.BusinessType = BusinessType.Calibration;

            return calibrationInfo;
        }
        /// <summary>
        /// Ties the configuration to this record alone. It uses the given profile, or an empty one
        /// when the profile is null, and records the data center as the call entry.
        /// </summary>
        private TestProgramConfiguration InitializeTestProgramConfiguration(TestProgramConfiguration x, CalibrationRecord calibrationRecord, UUTConfiguration uutConfiguration, UUTBaseInfo uutBaseInfo, CalibrationProfileBase profile)
        {
            TestProgramConfiguration calTestConfiguration = new TestProgramConfiguration();
            if (x != null)
            {
                calTestConfiguration = x;
            }
            calTestConfiguration.Profile = new CalibrationProfileBase();
            if (profile != null)
            {
                calTestConfiguration.Profile = profile;
            }

            // The configuration lists exactly one record and one UUT object, both belonging to
            // this record.
            calTestConfiguration.CalibrationRecords = new ObservableCollection<CalibrationRecord>() { calibrationRecord };
            calTestConfiguration.Configuration = uutConfiguration;
            if (uutConfiguration.CurrentUUTType != null)
            {
                calTestConfiguration.UUTType = uutConfiguration.CurrentUUTType;
            }
            calTestConfiguration.CallEntry = TestProgramConfiguration.TestProgramCallEntry.DataCenter;
            calTestConfiguration.UUTObjects = new ObservableCollection<UUTBaseInfo>()
            {
                uutBaseInfo
            };
            return calTestConfiguration;
        }

        #region [AboutDegrade]
        /// <summary>
        /// Puts back the grade saved by Degrade, clears the saved copy, hides the cancel option and
        /// recalculates without messages.
        /// </summary>
        private void CancelDegradeNotSave()
        {
            PressureSensorInfo ptUUT = this.CalRecord.UUTInfo as PressureSensorInfo;
            ptUUT.Accuracy = ptUUT.OriginalAccuracy;
            ptUUT.OriginalAccuracy = null;
            this.IsShowCancelDegrade = false;
            Calculate(false);
        }
        #endregion


        /// <summary>
        /// Builds one verification-level accuracy grade per value in the global accuracy settings.
        /// The order of the settings is kept, and Degrade depends on that order.
        /// </summary>
        private void InitializeAccuracyList()
        {
            this.AccuracyList = new ObservableCollection<PressureAccuracy>();
            double[] data = GlobalParam.Instance.PressureSensor.Accuracy.AccuracyList.ToArray();

            for (int i = 0; i < data.Length; i++)
            {
                PressureAccuracy accuracy = new PressureAccuracy();
                accuracy.FSPercent = data[i];
                accuracy.Type = AccuracyType.VerificationLevel;
                this.AccuracyList.Add(accuracy);
            }
        }

        /// <summary>
        /// Loads the calibration items for one data set. Nothing happens when the data is null.
        /// </summary>
        private void InitialTestItem(TestDataBase testdata)
        {
            if (testdata == null) return;
            LOOPSignalIsolatorConvertersGaugeInfo dialInfo = this.CalRecord.UUTInfo as LOOPSignalIsolatorConvertersGaugeInfo;
            ObservableCollection<CalibrationItem> item = new ObservableCollection<CalibrationItem>();
            // When the record has no item configuration yet, it stores a deep copy of an empty
            // collection, made by a binary serialize and deserialize round trip, and passes no
            // items. Otherwise only the items for the UUT's current service condition are passed.
            if (this.CalRecord.CalibrationInfo.CalibrationItemConfig == null)
            {
                this.CalRecord.CalibrationInfo.CalibrationItemConfig = SerializerFactory.BinaryDeserialize(null, SerializerFactory.BinarySerialize(item)) as ObservableCollection<CalibrationItem>;
            }
            else
                item = new ObservableCollection<CalibrationItem>(this.CalRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.ServiceCondition == dialInfo.ServiceCondition));
            Process_LOOP_SignalIsolatorConverters_TestData gaugeData = testdata as Process_LOOP_SignalIsolatorConverters_TestData;
            if (gaugeData != null)
            {
                gaugeData.InitialCalibrationItems(item);
            }
        }

        /// <summary>
        /// Builds the profile from the UUT's output range. An existing loop profile on the test
        /// data is reused and overwritten in place. The settings are fixed at one cycle and five
        /// symmetrically divided set points.
        /// </summary>
        private LOOPSignalIsolatorConvertersCalibrationProfile InitializeProfile(LOOPSignalIsolatorConvertersGaugeInfo pInfo)
        {
            LOOPSignalIsolatorConvertersCalibrationProfile profile = new LOOPSignalIsolatorConvertersCalibrationProfile();
            if (this.CalRecord.TestData != null && this.CalRecord.TestData.Profile != null && this.CalRecord.TestData.Profile is LOOPSignalIsolatorConvertersCalibrationProfile)
            {
                profile = this.CalRecord.TestData.Profile as LOOPSignalIsolatorConvertersCalibrationProfile;
            }

            profile.UpValue = pInfo.OutputUpValue;
            profile.DownValue = pInfo.OutputDownValue;
            profile.ValueUnit = pInfo.OutputUnitStr;
            profile.Cycles = 1;
            profile.SetPointNumber = 5;
            profile.DivisionMethod = Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.Symmetric;

            // Set points are divided again from the updated bounds, so any points set earlier on a
            // reused profile are replaced.
            profile.Points = profile.AutoDivideSetPoints(this.CalRecord.UUTConfiguration);
            return profile;
        }

        /// <summary>
        /// Runs InitializeData on each data set that exists. With true, each set is replaced by a
        /// new object on a rebuilt profile. With false, only digits, grades and status are
        /// refreshed.
        /// </summary>
        private void RedoInitializeTestData(bool initialAllInfo)
        {
            if (this.CalRecord.AsFoundData != null)
            {
                this.CalRecord.AsFoundData = InitializeData(this.CalRecord.AsFoundData, initialAllInfo);
            }
            if (this.CalRecord.AsLeftData != null)
            {
                this.CalRecord.AsLeftData = InitializeData(this.CalRecord.AsLeftData, initialAllInfo);
            }
        }

        /// <summary>
        /// A change of sensor type only reloads the calibration items of both data sets.
        /// </summary>
        private void PressureSensorTypeSelectionChanged()
        {
            InitialTestItem(this.CalRecord.AsFoundData);
            InitialTestItem(this.CalRecord.AsLeftData);
        }

        /// <summary>
        /// A change of resolution changes the number of decimal digits, so both data sets are
        /// refreshed in place.
        /// </summary>
        private void ResolutionSelectionChanged()
        {
            if (this.CalRecord.UUTInfo == null) return;
            RedoInitializeTestData(false);
        }

        /// <summary>
        /// The items are filtered by service condition, so a new condition reloads them for both
        /// data sets.
        /// </summary>
        private void ServiceConditionSelectionChanged()
        {
            InitialTestItem(this.CalRecord.AsFoundData);
            InitialTestItem(this.CalRecord.AsLeftData);
        }

        /// <summary>
        /// Range edits rebuild the profile and the data only for new records. Data on a record
        /// being edited is kept.
        /// </summary>
        private void RangeTextChanged()
        {
            if (this.IsNew)
            {
                RedoInitializeTestData(true);
            }
        }

        /// <summary>
        /// The range unit is taken from the unit of the lower bound, and both data sets are then
        /// refreshed in place.
        /// </summary>
        private void RangeUnitSelectionChanged()
        {
            PressureSensorInfo gaugeInfo = this.CalRecord.UUTInfo as PressureSensorInfo;
            gaugeInfo.Range.Unit = Cal2.MetrologyBase.Unit.GetUnit(gaugeInfo.Range.Down.SUnit);
            RedoInitializeTestData(false);
        }

        /// <summary>
        /// A new grade only needs the data refreshed in place, and InitializeData copies the global
        /// grades again.
        /// </summary>
        private void AccuracySelectionChanged()
        {
            RedoInitializeTestData(false);
        }

        /// <summary>
        /// Sets all three vertical chart ranges to 2.2 times the tolerance band on each side.
        /// RefreshErrorLineData passes the full-scale accuracy as the third argument.
        /// </summary>
        public void SetVerticalRangeByAccuracy(double up, double down, double resolution)
        {
            // The band works out to the accuracy percentage itself. For up 20, down 4 and accuracy
            // 0.5: dValue = 16 × 0.5 × 0.01 = 0.08, and the tolerance is 0.08 / 16 × 100 = 0.5.
            // When up equals down, the division gives NaN.
            double dValue = (Math.Abs(up - down) * resolution * 0.01);
            double toleranceValue = Math.Abs(dValue / (up - down) * 100);
            Range<double> equipmentRange = new Range<double>(-toleranceValue, toleranceValue);

            // With the 0.5 example, the view range, the minimum range and the maximum range are
            // all −1.1 to 1.1.
            this.VerticalRange = new Range<double>(equipmentRange.Min * 2.2, equipmentRange.Max * 2.2);
            this.MinVerticalRange = new Range<double>(equipmentRange.Min * 2.2, equipmentRange.Max * 2.2);
            this.MaxVerticalRange = new Range<double>(equipmentRange.Min * 2.2, equipmentRange.Max * 2.2);
        }
        #endregion [Common Method]
    }
}
