/*
 * Drives the data-entry screen for one process analogue-indicator calibration record, either newly
 * built or reopened for editing. InitializeCalibrationRecord (new) or CreateByCalibrationRecord
 * (existing) prepares the shared CalRecord. Both fill in default or re-resolved UUT info, rebuild
 * the helper command objects and attach test data built on a
 * Pro_Analogue_IndicatorCalibrationProfile. FormLoad then runs when the window activates: it sets
 * accuracy grades, builds calibration items for JJG records and works out the visibility flags
 * that the view binds to. Later, range, service-condition and sub-type changes rebuild test data
 * or items through the commands set in the constructor. RefreshErrorLineData turns the as-found
 * and as-left results into chart points and axis ranges.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.ComponentModel.Composition;
using System.Linq;
using System.Linq.Expressions;

using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.Wpf.ModuleBase;
using Cal2.DomainModel;
using Cal2.Wpf.Modules.DataProgramBase.DataStruct;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Common;
using Cal2.DataAccess;
using Cal2.Util;
using Cal2.DataAccess.DataClass;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.Wpf.Modules.UUT.ViewModels.Profile;
using Cal2.DomainModel.TestConfiguration;

using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.TestData.Process;
using Selbera.Domain;
using Cal2.DomainModel.Calibration.TestData.ProcessNew;
using Cal2Chart.Helper;

namespace Cal2.Wpf.Modules.ProcessDataProgram.ViewModels
{
    /// <summary>
    /// NonShared makes MEF create a new instance for every import, so each open record gets its own
    /// view model; the export name is how the module finds this view model.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2DataProgram_ProcessAnalogueIndicatorVM")]
    public class Pro_AnalogueIndicatorDataProgramViewModel : 
        DataProgramViewModelBase
    {
        /// <summary>
        /// Filled by MEF composition after the constructor has set it to null; the command helper
        /// objects receive this field when a record is initialized or loaded, so they get whatever
        /// value composition has set by then.
        /// </summary>
        [Import]
        IUIVisualizer _uiVisualizer;

        /// <summary>
        /// Creates the commands and the lookup lists. InitializeCalibrationRecord and
        /// CreateByCalibrationRecord read these lists for defaults, so they have to be filled here,
        /// before any record is attached.
        /// </summary>
        public Pro_AnalogueIndicatorDataProgramViewModel()
        {
            _uiVisualizer = null;
            _IsSimulationTypeVisibility = Visibility.Collapsed;
            _IsDeviationVisibility = Visibility.Collapsed;
            this._View = "Cal2UI_ProcessDataProgram_AnalogueIndicator_DataProgramView";
            ActivateCommand = new DelegateCommand(FormLoad);
            RedoInitializeTestDataCommand = new DelegateCommand(this.RedoInitializeTestData);
            ServiceConditionSelectionChangedCommand = new DelegateCommand(() => { this.ServiceConditionSelectionChanged(); });
            RangeTextChangedCommand = new DelegateCommand(RangeTextChanged);
            UUTSubTypeSelectionChangedCommand = new DelegateCommand(UUTSubTypeSelectionChanged);

            // Service conditions come from ServiceConditionType. Records match their stored
            // condition to an entry in this list by ID.
            ServiceConditionList = ServiceConditionType.GetServiceConditionType();
            InputSignalTypesList = GetSignalTypesList();
            // Resolutions run from coarse to fine. A new record whose resolution is not one of
            // these values falls back to the first entry, 1.
            ResolutionList = new ObservableCollection<double>() { 1, 0.1, 0.01, 0.001, 0.0001, 0.00001 };
          
            // Units are the temperature list from RTDSignalType; a new record without earlier data
            // takes the first one as its input signal unit.
            InputSignalUnitsList = RTDSignalType.GetTemperatureList();
            // The first entry, 0.1, becomes FullScaleAccuracy for a new record when no earlier
            // calibration data is found.
            AccurateLevelList = new List<double> { 0.1, 0.2, 0.5, 1, 1.5, 2.5, 4.0 };
            // Holds only FullSpan, so GetAccuracyTypeList always sets the UUT accuracy type to
            // FullSpan.
            AccuracyTypeList = new List<AccuracyType>() { AccuracyType.FullSpan };

            // When a record has ElectricSignalProcessingType.Unknow, InitializeCalibrationRecord
            // replaces it with the first item of this list.
            ElectricSignalProcessingTypeList = Cal2.DomainModel.ElectricSignalProcessingType.GetElectricSignalProcessingTypeItems();
        }

        /// <summary>
        /// View name returned by the View override and passed to every command helper constructed
        /// for the record.
        /// </summary>
        private string _View;
        public override string View { get { return _View; } }

        /// <summary>
        /// Set to a localized "new" or "edit" caption, depending on which initialization path ran.
        /// </summary>
        private string _Title;
        public string Title
        {
            get { return _Title; }
            set { SetPropertyValue(ref _Title, value, "Title"); }
        }

        /// <summary>
        /// The four Manage*Command helpers are rebuilt every time a record is initialized or
        /// loaded, because each one holds the CalRecord it was constructed with.
        /// </summary>
        private ManageUUTInfoCommandTM _ManageUUTInfoCommand;
        public ManageUUTInfoCommandTM ManageUUTInfoCommand
        {
            get { return _ManageUUTInfoCommand; }
            set { SetPropertyValue(ref _ManageUUTInfoCommand, value, "ManageUUTInfoCommand"); }
        }

        private ManageStandardCommandTM _ManageStandardCommand;
        public ManageStandardCommandTM ManageStandardCommand
        {
            get { return _ManageStandardCommand; }
            set { SetPropertyValue(ref _ManageStandardCommand, value, "ManageStandardCommand"); }
        }

        private ManageLabInfoCommandTM _ManageLabInfoCommand;
        public ManageLabInfoCommandTM ManageLabInfoCommand
        {
            get { return _ManageLabInfoCommand; }
            set { SetPropertyValue(ref _ManageLabInfoCommand, value, "ManageLabInfoCommand"); }
        }

        private ManageTestDataCommandTM _ManageTestDataCommand;
        public ManageTestDataCommandTM ManageTestDataCommand
        {
            get { return _ManageTestDataCommand; }
            set { SetPropertyValue(ref _ManageTestDataCommand, value, "ManageTestDataCommand"); }
        }

        /// <summary>
        /// The other list-backed properties follow the same pattern: a backing field plus
        /// SetPropertyValue, which raises change notification for the named property.
        /// </summary>
        private List<ServiceConditionType> _ServiceConditionList;
        public List<ServiceConditionType> ServiceConditionList
        {
            get { return _ServiceConditionList; }
            set { SetPropertyValue(ref _ServiceConditionList, value, "ServiceConditionList"); }
        }

        /// <summary>
        /// Bound to the resolution selector; InitializeCalibrationRecord checks membership in this
        /// collection before keeping a record's resolution.
        /// </summary>
        private ObservableCollection<Double> _ResolutionList;
        public ObservableCollection<Double> ResolutionList
        {
            get { return _ResolutionList; }
            set { SetPropertyValue(ref _ResolutionList, value, "ResolutionList"); }
        }

        /// <summary>
        /// Listed candidate accuracy levels for the UUT; only the first item is used in code, as a
        /// default.
        /// </summary>
        private List<double> _AccurateLevelList;
        public List<double> AccurateLevelList
        {
            get { return _AccurateLevelList; }
            set { SetPropertyValue(ref _AccurateLevelList, value, () => AccurateLevelList); }
        }

        private List<AccuracyType> _AccuracyTypeList;
        public List<AccuracyType> AccuracyTypeList
        {
            get { return _AccuracyTypeList; }
            set { SetPropertyValue(ref _AccuracyTypeList, value, "AccuracyTypeList"); }
        }

        private List<Cal2.DomainModel.ElectricSignalProcessingType> _ElectricSignalProcessingTypeList;
        public List<Cal2.DomainModel.ElectricSignalProcessingType> ElectricSignalProcessingTypeList
        {
            get { return _ElectricSignalProcessingTypeList; }
            set { SetPropertyValue(ref _ElectricSignalProcessingTypeList, value, "ElectricSignalProcessingTypeList"); }
        }

        /// <summary>
        /// True only when the UUT configuration's standard type is JJG. FormLoad then builds
        /// calibration items for both data sets and calls InitCycleDataVisibility.
        /// </summary>
        private bool _IsSELVENOMode;
        public bool IsSELVENOMode
        {
            get { return _IsSELVENOMode; }
            set
            {
                SetPropertyValue(ref _IsSELVENOMode, value, () => this.IsSELVENOMode);
            }
        }

        /// <summary>
        /// 不合格信息
        /// </summary>
        private bool _IsShowNoPassContent;
        /// <summary>
        /// Set together with IsShowNoPassExpander after a successful Calculate, so both are true
        /// exactly when NoPassContent is non-empty.
        /// </summary>
        public bool IsShowNoPassContent
        {
            get { return _IsShowNoPassContent; }
            set { SetPropertyValue(ref _IsShowNoPassContent, value, "IsShowNoPassContent"); }
        }

        /// <summary>
        /// Reset to false by NewCalibration and by every InitilizeProfile call, so a changed
        /// profile hides stale failure text until the next Calculate.
        /// </summary>
        private bool _IsShowNoPassExpander;
        public bool IsShowNoPassExpander
        {
            get { return _IsShowNoPassExpander; }
            set { SetPropertyValue(ref _IsShowNoPassExpander, value, "IsShowNoPassExpander"); }
        }

        /// <summary>
        /// The three IsShowCycleNData flags follow Profile.Cycles. For 3 all are true, for 2 the
        /// first two are true, and any other value shows only cycle 1.
        /// </summary>
        private bool _IsShowCycle1Data;
        public bool IsShowCycle1Data
        {
            get { return _IsShowCycle1Data; }
            set { SetPropertyValue(ref _IsShowCycle1Data, value, "IsShowCycle1Data"); }
        }

        private bool _IsShowCycle2Data;
        public bool IsShowCycle2Data
        {
            get { return _IsShowCycle2Data; }
            set { SetPropertyValue(ref _IsShowCycle2Data, value, "IsShowCycle2Data"); }
        }

        private bool _IsShowCycle3Data;
        public bool IsShowCycle3Data
        {
            get { return _IsShowCycle3Data; }
            set { SetPropertyValue(ref _IsShowCycle3Data, value, "IsShowCycle3Data"); }
        }

        /// <summary>
        /// The three switch-cycle flags follow the profile's SwitchCycle in the same way as the
        /// cycle flags.
        /// </summary>
        private bool _IsShowSwitchCycle1Data;
        public bool IsShowSwitchCycle1Data
        {
            get { return _IsShowSwitchCycle1Data; }
            set { SetPropertyValue(ref _IsShowSwitchCycle1Data, value, "IsShowSwitchCycle1Data"); }
        }

        private bool _IsShowSwitchCycle2Data;
        public bool IsShowSwitchCycle2Data
        {
            get { return _IsShowSwitchCycle2Data; }
            set { SetPropertyValue(ref _IsShowSwitchCycle2Data, value, "IsShowSwitchCycle2Data"); }
        }

        private bool _IsShowSwitchCycle3Data;
        public bool IsShowSwitchCycle3Data
        {
            get { return _IsShowSwitchCycle3Data; }
            set { SetPropertyValue(ref _IsShowSwitchCycle3Data, value, "IsShowSwitchCycle3Data"); }
        }

        /// <summary>
        /// These come from the UUT info's IsDeviationSimulationGauge and are the opposite of
        /// IsFullRangeSimulationGauge. The numbered variants show per-cycle columns, and
        /// InitCycleDataVisibility sets them.
        /// </summary>
        private bool _IsDeviationSimulationGauge;
        public bool IsDeviationSimulationGauge
        {
            get { return _IsDeviationSimulationGauge; }
            set { SetPropertyValue(ref _IsDeviationSimulationGauge, value, () => this.IsDeviationSimulationGauge); }
        }

        private bool _IsDeviationSimulationGauge1;
        public bool IsDeviationSimulationGauge1
        {
            get { return _IsDeviationSimulationGauge1; }
            set { SetPropertyValue(ref _IsDeviationSimulationGauge1, value, () => this.IsDeviationSimulationGauge1); }
        }

        private bool _IsDeviationSimulationGauge2;
        public bool IsDeviationSimulationGauge2
        {
            get { return _IsDeviationSimulationGauge2; }
            set { SetPropertyValue(ref _IsDeviationSimulationGauge2, value, () => this.IsDeviationSimulationGauge2); }
        }

        private bool _IsDeviationSimulationGauge3;
        public bool IsDeviationSimulationGauge3
        {
            get { return _IsDeviationSimulationGauge3; }
            set { SetPropertyValue(ref _IsDeviationSimulationGauge3, value, () => this.IsDeviationSimulationGauge3); }
        }

        /// <summary>
        /// Complement of IsDeviationSimulationGauge. When it is true, InitCycleDataVisibility
        /// clears all the numbered deviation flags.
        /// </summary>
        private bool _IsFullRangeSimulationGauge;
        public bool IsFullRangeSimulationGauge
        {
            get { return _IsFullRangeSimulationGauge; }
            set { SetPropertyValue(ref _IsFullRangeSimulationGauge, value, () => this.IsFullRangeSimulationGauge); }
        }

        private bool _IsFullRangeSimulationGauge1;
        public bool IsFullRangeSimulationGauge1
        {
            get { return _IsFullRangeSimulationGauge1; }
            set { SetPropertyValue(ref _IsFullRangeSimulationGauge1, value, () => this.IsFullRangeSimulationGauge1); }
        }

        private bool _IsFullRangeSimulationGauge2;
        public bool IsFullRangeSimulationGauge2
        {
            get { return _IsFullRangeSimulationGauge2; }
            set { SetPropertyValue(ref _IsFullRangeSimulationGauge2, value, () => this.IsFullRangeSimulationGauge2); }
        }

        private bool _IsFullRangeSimulationGauge3;
        public bool IsFullRangeSimulationGauge3
        {
            get { return _IsFullRangeSimulationGauge3; }
            set { SetPropertyValue(ref _IsFullRangeSimulationGauge3, value, () => this.IsFullRangeSimulationGauge3); }
        }


        /// <summary>
        /// Visible only when the UUT sub-type ID is 40008020; set by SetSimulationTypleVisibility,
        /// which then chains into the deviation and data-panel flags.
        /// </summary>
        private Visibility _IsSimulationTypeVisibility;
        public Visibility IsSimulationTypeVisibility
        {
            get { return _IsSimulationTypeVisibility; }
            set { SetPropertyValue(ref _IsSimulationTypeVisibility, value, () => this.IsSimulationTypeVisibility); }
        }

        /// <summary>
        /// Visible only for sub-type 40008020 with SimulationType.Deviation selected; collapsed in
        /// every other case.
        /// </summary>
        private Visibility _IsDeviationVisibility;
        public Visibility IsDeviationVisibility
        {
            get { return _IsDeviationVisibility; }
            set { SetPropertyValue(ref _IsDeviationVisibility, value, () => this.IsDeviationVisibility); }
        }

        /// <summary>
        /// SetCalDataVisibility first clears all three IsCheck flags and then sets exactly one of
        /// them to true. For that to happen the UUT info has to be a Pro_AnalogIndicatorGaugeInfo;
        /// otherwise none of the flags is touched.
        /// </summary>
        private bool _IsCheckDigitalData;
        public bool IsCheckDigitalData
        {
            get { return _IsCheckDigitalData; }
            set { SetPropertyValue(ref _IsCheckDigitalData, value, () => this.IsCheckDigitalData); }
        }

        private bool _IsCheckFullRangeData;
        public bool IsCheckFullRangeData
        {
            get { return _IsCheckFullRangeData; }
            set { SetPropertyValue(ref _IsCheckFullRangeData, value, () => this.IsCheckFullRangeData); }
        }

        private bool _IsCheckDeviationData;
        public bool IsCheckDeviationData
        {
            get { return _IsCheckDeviationData; }
            set { SetPropertyValue(ref _IsCheckDeviationData, value, () => this.IsCheckDeviationData); }
        }

        /// <summary>
        /// 激活窗口时的响应命令
        /// </summary>
        public IDelegateCommand ActivateCommand { get; private set; }
      

        /// <summary>
        /// 重新初始化测试数据命令
        /// </summary>
        public IDelegateCommand RedoInitializeTestDataCommand { get; private set; }

        /// <summary>
        /// 当使用条件发生改变时，系统将重新的进行判断，进行可以的判断项目
        /// </summary>
        public IDelegateCommand ServiceConditionSelectionChangedCommand { get; private set; }

        /// <summary>
        /// 测量范围，LRV、URV值的变化
        /// </summary>
        public IDelegateCommand RangeTextChangedCommand { get; private set; }

        /// <summary>
        /// UUT子类型发生变化时，系统响应的命令
        /// </summary>
        public IDelegateCommand UUTSubTypeSelectionChangedCommand { get; private set; }
      

        /// <summary>
        /// Builds a new record. After the base initialization it replaces UUTInfo and the profile
        /// with this module's types. If no earlier calibration is found, it seeds defaults. It then
        /// resolves the sub-type, signal type and resolution, and resets the certificate, dates,
        /// audit and upload fields. Finally it creates the as-found data and the command helpers.
        /// The helpers must be created after CalRecord is fully set up, because each one captures
        /// the record.
        /// </summary>
        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            base.InitializeCalibrationRecord(record);

            // A fresh Pro_AnalogIndicatorGaugeInfo is installed before looking up earlier data, so
            // the default branch below always works on this type.
            this.CalRecord.UUTInfo = new Pro_AnalogIndicatorGaugeInfo();
            this.CalRecord.TestConfiguration.Profile = new Pro_Analogue_IndicatorCalibrationProfile();

            Pro_AnalogIndicatorGaugeInfo pInfo;

            // The defaults run only when the base lookup returns false, that is, when no earlier
            // calibration data for this UUT type and configuration ID is used.
            if (base.GetLastTimeCalibrationData(this.CalRecord.UUTConfiguration.UUTTypeID, this.CalRecord.UUTConfiguration.ID) == false)
            {
                this.CalRecord.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>();
                this.CalRecord.UUTInfo.UUTType = this.CalRecord.UUTConfiguration.CurrentUUTType;
                pInfo = this.CalRecord.UUTInfo as Pro_AnalogIndicatorGaugeInfo;


                // The condition with the global default ID is chosen; FirstOrDefault gives null if
                // no list entry has that ID.
                if (ServiceConditionList != null && ServiceConditionList.Count > 0)
                {
                    pInfo.ServiceCondition = ServiceConditionList.Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault();
                }

                // Guarded so an empty accuracy list leaves FullScaleAccuracy unchanged instead of
                // throwing on index 0.
                if (AccurateLevelList != null && AccurateLevelList.Count > 0)
                {
                    pInfo.FullScaleAccuracy = AccurateLevelList[0];
                }

                // Default range 0 to 100 with deviation limits of +50 and -50; InitializeProfile
                // copies these range values into the profile.
                pInfo.InputSignalLRV = 0;
                pInfo.InputSignalURV = 100;
                // FirstOrDefault gives null when the unit list is empty, and InitializeProfile
                // later reads InputSignalUnit.Display.
                pInfo.InputSignalUnit = InputSignalUnitsList.FirstOrDefault();
                pInfo.PositiveDeviationValue = 50;
                pInfo.NegativeDeviationValue = -50;

                // New records start with an empty measurement standard list, filled later through
                // ManageMeasurementStandarInfoCommand.
                this.CalRecord.CalibrationInfo.MeasurementStandarList = new ObservableCollection<MeasurementStandardInfo>();
            }

            // Decides whether FormLoad does the JJG-only item and cycle setup.
            this.IsSELVENOMode = (this.CalRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG) ? true : false;

            // The norm list is rebuilt from the configuration's IndustryNorms on every
            // initialization; each norm is wrapped in a SerializableIndustryNorm, in the
            // configuration's order.
            this.CalRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
            for (int i = 0; i < this.CalRecord.UUTConfiguration.IndustryNorms.Count; i++)
            {
                SerializableIndustryNorm newNorm = new SerializableIndustryNorm(this.CalRecord.UUTConfiguration.IndustryNorms.ToList()[i]);

                this.CalRecord.CalibrationInfo.IndustryNormList.Add(newNorm);
            }

            // The first norm, if there is one, supplies the code and name shown on the record;
            // with no norms both fields keep their previous values.
            if (this.CalRecord.CalibrationInfo.IndustryNormList != null && this.CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                this.CalRecord.CalibrationInfo.IndustryNormCode = this.CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                this.CalRecord.CalibrationInfo.IndustryNormName = this.CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }

            // Read again because pInfo is assigned only inside the default branch above, and both
            // later paths need it.
            pInfo = this.CalRecord.UUTInfo as Pro_AnalogIndicatorGaugeInfo;
            // With no sub-type the record gets sub-type 40006010; otherwise the stored sub-type is
            // replaced by the helper's object with the same ID.
            if (pInfo.SubUUTType == null)
                pInfo.SubUUTType = UUTTypeHelper.GetUUTSubType(40006010);
            else
                pInfo.SubUUTType = UUTTypeHelper.GetUUTSubType(pInfo.SubUUTType.UUTTypeID);

            // With no input signal type, the first entry from GetSignalTypesList is used;
            // otherwise it is looked up again by ID among the temperature sub-types.
            if (pInfo.InputSignalType == null)
                pInfo.InputSignalType = InputSignalTypesList.FirstOrDefault();
            else
                pInfo.InputSignalType = UUTTypeHelper.GetTemperatureSubUUTType(pInfo.InputSignalType.UUTTypeID);

            // Whatever the branches above picked, the service condition ends up as the global
            // default instance.
            pInfo.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
            // Unknow is treated as unset and replaced by the first processing type from the
            // constructor-built list.
            if (pInfo.ElectricSignalProcessingType == ElectricSignalProcessingType.Unknow)
            {
                pInfo.ElectricSignalProcessingType = ElectricSignalProcessingTypeList.FirstOrDefault();
            }


            // Example: a stored resolution of 0.5 is not in the list, so it becomes 1; 0.01 is in
            // the list and stays.
            if (!ResolutionList.Contains(pInfo.Resolution))
            {
                pInfo.Resolution = ResolutionList.FirstOrDefault();
            }

            // Record numbering depends on both the calibration info and the UUT info, so it runs
            // after the UUT fields above are settled.
            SetRecordNo(this.CalRecord.CalibrationInfo, this.CalRecord.UUTInfo);
            this.CalRecord.CalibrationInfo.CertificateNo = "";
            // Must run before the due-date calculation: CalIntervalValue is a nullable read
            // through .Value, which throws InvalidOperationException when it has no value.
            base.InitializeCalibrationInterval();
            this.CalRecord.CalibrationInfo.CalibrationDate = System.DateTime.Now;
            this.CalRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
            // The due date is derived from the current date, the interval value and the interval
            // date type object.
            this.CalRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(
                this.CalRecord.CalibrationInfo.CalibrationDate,
                this.CalRecord.CalibrationInfo.CalIntervalValue.Value,
                this.CalRecord.CalibrationInfo.CalIntervalDateTypeObject);
            // Verification date, auditor, audit status and upload fields are cleared so that a new
            // record starts without any review or upload state.
            this.CalRecord.CalibrationInfo.VerificationDate = null;
            this.CalRecord.CalibrationInfo.ReceivedDate = this.CalRecord.UUTInfo.ReceivedDate;
            GlobalDAO.GetEnvironmentInfo(this.CalRecord.CalibrationInfo);
            this.CalRecord.CalibrationInfo.WordsOfCertificate = GlobalParam.Instance.DialPressureGauge.WordsOfCertificate;

            this.CalRecord.CalibrationInfo.Verifier = GlobalParam.Instance.LoginUser.FullName;

            // Verifier has already been set to the logged-in user's full name; the lab below is
            // the default laboratory for that user's ID.
            this.CalRecord.CalibrationInfo.Auditor = null;
            this.CalRecord.CalibrationInfo.AuditStatus = null;
            this.CalRecord.CalibrationInfo.UploadStatus = null;
            this.CalRecord.CalibrationInfo.UploadDate = null;

            // Filled from the data access layer by the login user's NewUserID.
            this.CalRecord.CalibrationInfo.LabInfo = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);

            // Without a configured item list, CalibrationItemConfig keeps its current value.
            // InitialTestItem treats a null value as "take a snapshot from the configuration
            // later".
            if (this.CalRecord.UUTConfiguration.CalibrationItemList != null)
                this.CalRecord.CalibrationInfo.CalibrationItemConfig = new ObservableCollection<CalibrationItem>(this.CalRecord.UUTConfiguration.CalibrationItemList);

            // A record in JJG calibration mode is a Calibration business type; otherwise it is a
            // Verification.
            this.CalRecord.CalibrationInfo.BusinessType = this.CalRecord.JJGCalibrationMode == true ?
                BusinessType.Calibration : BusinessType.Verification;

            // The fee is copied from the UUT info as it stands after the earlier-data lookup.
            this.CalRecord.CalibrationInfo.CalFee = this.CalRecord.UUTInfo.CalFee;

            //初始化Sample数据
            this.CalRecord.AsFoundData = new Pro_JJG951_2000_TestData(this.CalRecord.UUTInfo, this.CalRecord.TestConfiguration.Profile, new AccuracyGradesSetting());

            // With initialAllInfo true, InitializeData replaces the object just created with a new
            // Pro_JJG951_2000_TestData. It builds that from the rebuilt profile and the global
            // pressure-sensor accuracy, then runs profile and item initialization on it.
            this.CalRecord.AsFoundData = InitializeData(this.CalRecord.AsFoundData, true);

            (CalRecord.AsFoundData as Pro_JJG951_2000_TestData).IsAllValueCalculatedValid = false;

            // Each helper captures this record and view name, so it must be created after
            // CalRecord is complete.
            this.ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, this.CalRecord, this.View);
            this.ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, this.CalRecord, this.View);
            this.ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, this.CalRecord, this.View);
            this.ManageTestDataCommand = new ManageTestDataCommandTM(this);
            this.ManageMeasurementStandarInfoCommand =
                new ManageMeasurementStandardInfoCommandTM(_uiVisualizer, this.CalRecord, this.View, this.CalRecord.UUTConfiguration.UUTTypeID);

            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PRO_NEWANALOGINDICATORRECORD");
        }

        /// <summary>
        /// Opens an existing record for editing. It keeps the record as given but re-resolves its
        /// lookup references against this view model's lists and helpers. It reattaches both data
        /// sets to the UUT info, marks the record as calculated and rebuilds the command helpers.
        /// </summary>
        public override void CreateByCalibrationRecord(CalibrationRecord record)
        {
            // Clearing IsNew stops RangeTextChanged from rebuilding test data when range text is
            // edited on an existing record.
            this.IsNew = false;
            this.CalRecord = record;
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PRO_EDITANALOGINDICATORRECORD");

            // Records saved without a test configuration get a minimal one that points back to
            // this record, its configuration and UUT type, with a base profile.
            if (this.CalRecord.TestConfiguration == null)
            {
                this.CalRecord.TestConfiguration = new Cal2.DomainModel.TestConfiguration.TestProgram.TestProgramConfiguration();
                this.CalRecord.TestConfiguration.CalibrationRecords = new ObservableCollection<CalibrationRecord>() { this.CalRecord };
                this.CalRecord.TestConfiguration.Configuration = this.CalRecord.UUTConfiguration;
                this.CalRecord.TestConfiguration.UUTType = this.CalRecord.UUTConfiguration.CurrentUUTType;
                this.CalRecord.TestConfiguration.Profile = new CalibrationProfileBase();
            }

            // Unknow business type defaults to Verification.
            if (this.CalRecord.CalibrationInfo.BusinessType == BusinessType.Unknow)
                this.CalRecord.CalibrationInfo.BusinessType = BusinessType.Verification;

            // Code and name are taken from the stored norm list here instead of being rebuilt from
            // the configuration as for new records.
            if (this.CalRecord.CalibrationInfo.IndustryNormList != null && this.CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                this.CalRecord.CalibrationInfo.IndustryNormCode = this.CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                this.CalRecord.CalibrationInfo.IndustryNormName = this.CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }

            // This path assumes UUTInfo is a Pro_AnalogIndicatorGaugeInfo and reads its members
            // without a null check.
            Pro_AnalogIndicatorGaugeInfo pInfo = this.CalRecord.UUTInfo as Pro_AnalogIndicatorGaugeInfo;
            // Replaces the stored condition with the list entry that has the same ID, stopping at
            // the first match.
            for (int i = 0; i < ServiceConditionList.Count; i++)
            {
                if (pInfo.ServiceCondition.ID == ServiceConditionList[i].ID)
                {
                    pInfo.ServiceCondition = ServiceConditionList[i];
                    break;
                }
            }

            // An Unknown condition falls back to the global default; any other condition is looked
            // up by ID again, giving null if no entry matches.
            if (pInfo.ServiceCondition == ServiceConditionType.Unknown && ServiceConditionList != null)
            {
                pInfo.ServiceCondition = ServiceConditionList.Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault();
            }
            else
            {
                pInfo.ServiceCondition = ServiceConditionList.Where(t => t.ID == pInfo.ServiceCondition.ID).FirstOrDefault();
            }

            // With no UUT type the record gets PRO_TEMPERATURE_DISPLAY; otherwise the type is
            // re-fetched by its ID.
            if (pInfo.UUTType == null)
            {
                pInfo.UUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.PRO_TEMPERATURE_DISPLAY);
            }
            else
                pInfo.UUTType = UUTTypeHelper.GetUUTType(pInfo.UUTType.UUTTypeID);

            // The sub-type is chosen from the resolved UUT type's own sub-type list: the first one
            // if none is stored, otherwise the one with the same ID, or null if that ID is no
            // longer listed.
            if (pInfo.SubUUTType == null)
            {
                pInfo.SubUUTType = pInfo.UUTType.SubUUTTypeList.FirstOrDefault();
            }
            else
                pInfo.SubUUTType = pInfo.UUTType.SubUUTTypeList.FirstOrDefault(t => t.UUTTypeID == pInfo.SubUUTType.UUTTypeID);


            // Same signal-type rule as for new records: first list entry when unset, otherwise a
            // lookup by ID among the temperature sub-types.
            if (pInfo.InputSignalType == null)
            {
                pInfo.InputSignalType = InputSignalTypesList.FirstOrDefault();
            }
            else
            {
                pInfo.InputSignalType = UUTTypeHelper.GetTemperatureSubUUTType(pInfo.InputSignalType.UUTTypeID);
            }

            // Parsing by ID gives the processing-type instance that the type itself owns for that
            // ID, in place of the deserialized copy.
            pInfo.ElectricSignalProcessingType = ElectricSignalProcessingType.Parse(pInfo.ElectricSignalProcessingType.ID);
             
            // Both data sets point at the re-resolved UUT info before AssignmentData runs;
            // IsCalculation is then set to true for whichever set exists.
            if (this.CalRecord.AsFoundData != null)
            {
                this.CalRecord.AsFoundData.UUTInfo = this.CalRecord.UUTInfo;
                this.CalRecord.AsFoundData.AssignmentData();
                this.CalRecord.CalibrationInfo.IsCalculation = true;
            }
            if (this.CalRecord.AsLeftData != null)
            {
                this.CalRecord.AsLeftData.UUTInfo = this.CalRecord.UUTInfo;
                this.CalRecord.AsLeftData.AssignmentData();
                this.CalRecord.CalibrationInfo.IsCalculation = true;
            }

            // Helpers are rebuilt last so they capture the record after all references above have
            // been re-resolved.
            this.ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, this.CalRecord, this.View);
            this.ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, this.CalRecord, this.View);
            this.ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, this.CalRecord, this.View);
            this.ManageTestDataCommand = new ManageTestDataCommandTM(this);
            this.ManageMeasurementStandarInfoCommand =
                new ManageMeasurementStandardInfoCommandTM(_uiVisualizer, this.CalRecord, this.View, this.CalRecord.UUTConfiguration.UUTTypeID);
        }

        /// <summary>
        /// Runs when the window activates (ActivateCommand). It sets accuracy grades and the
        /// has-value flags, then runs the base load. For JJG records it builds calibration items
        /// and cycle columns. Finally it recomputes simulation visibility, forces the accuracy type
        /// to FullSpan and refreshes cycle and sub-type flags.
        /// </summary>
        public override void FormLoad()
        {
            // Both data sets take their accuracy grades from the global pressure-sensor setting;
            // the has-value flags track which sets exist.
            if (this.CalRecord.AsFoundData != null)
            {
                this.CalRecord.AsFoundData.AccuracyGrades = GlobalParam.Instance.PressureSensor.Accuracy;
                IsAsFoundDataHasValue = true;
            }
            else
                IsAsFoundDataHasValue = false;

            if (this.CalRecord.AsLeftData != null)
            {
                this.CalRecord.AsLeftData.AccuracyGrades = GlobalParam.Instance.PressureSensor.Accuracy;
                IsAsLeftDataHasValue = true;
            }
            else
            {
                IsAsLeftDataHasValue = false;
            }

            // Only applies when UUTInfo is a PressureSensorInfo; otherwise the cast gives null and
            // the condition is left as it is.
            PressureSensorInfo pti = this.CalRecord.UUTInfo as PressureSensorInfo;
            if (pti != null)
            {
                pti.ServiceCondition = this.ServiceConditionList.Where(t => t.ID == pti.ServiceCondition.ID).FirstOrDefault();
            }

            // The base load runs after the accuracy grades and flags are set, and before the
            // JJG-only setup below.
            base.FormLoad();

            // Non-JJG records skip item building and InitCycleDataVisibility here, but the
            // UUTSubTypeSelectionChanged call below still runs InitCycleDataVisibility.
            if (IsSELVENOMode == true)
            {
                InitialTestItem(this.CalRecord.AsFoundData);
                InitialTestItem(this.CalRecord.AsLeftData);
                InitCycleDataVisibility();
            }

            // Starts the visibility chain: the simulation type, then deviation, then which data
            // panel is checked.
            SetSimulationTypleVisibility();

            // Always sets the accuracy type to FullSpan, the only entry in AccuracyTypeList.
            GetAccuracyTypeList();
            SetCycleDataVisibility();
            // Recomputes the full-range and deviation flags from the UUT info and refreshes every
            // cycle column.
            UUTSubTypeSelectionChanged();

           
        }

        /// <summary>
        /// Sets all cycle, switch-cycle and per-cycle simulation columns from the UUT info and the
        /// current profile. Example: Cycles 2, SwitchCycle 3 and a deviation gauge give cycle
        /// columns 1–2 shown and 3 hidden, all three switch columns shown, deviation columns 1–2
        /// shown and 3 hidden, and every full-range column cleared.
        /// </summary>
        private void InitCycleDataVisibility()
        {
            // With non-matching UUT info the two simulation flags keep their previous values.
            Pro_AnalogIndicatorGaugeInfo aniInfo = this.CalRecord.UUTInfo as Pro_AnalogIndicatorGaugeInfo;
            if (aniInfo != null)
            {
                this.IsFullRangeSimulationGauge = !aniInfo.IsDeviationSimulationGauge;
                this.IsDeviationSimulationGauge = aniInfo.IsDeviationSimulationGauge;
            }
            // Same Cycles mapping as SetCycleDataVisibility; any value other than 2 or 3,
            // including 0, shows only cycle 1.
            if (this.CalRecord.TestData.Profile.Cycles == 3)
            {
                IsShowCycle3Data = IsShowCycle2Data = IsShowCycle1Data = true;
            }
            else if (this.CalRecord.TestData.Profile.Cycles == 2)
            {
                IsShowCycle3Data = false;
                IsShowCycle2Data = IsShowCycle1Data = true;
            }
            else
            {
                IsShowCycle1Data = true;
                IsShowCycle2Data = IsShowCycle3Data = false;
            }

            // Per-cycle deviation columns are set only while deviation mode is on; in full-range
            // mode the final block below clears them.
            if (this.CalRecord.TestData.Profile.Cycles == 3 && IsDeviationSimulationGauge)
            {
                IsDeviationSimulationGauge3 = IsDeviationSimulationGauge2 = IsDeviationSimulationGauge1 = true;
            }
            else if (this.CalRecord.TestData.Profile.Cycles == 2 && IsDeviationSimulationGauge)
            {
                IsDeviationSimulationGauge3 = false;
                IsDeviationSimulationGauge2 = IsDeviationSimulationGauge1 = true;
            }
            else if (IsDeviationSimulationGauge)
            {
                IsDeviationSimulationGauge1 = true;
                IsDeviationSimulationGauge3 = IsDeviationSimulationGauge2 = false;
            }

            // Mirrors the deviation block for full-range mode.
            if (this.CalRecord.TestData.Profile.Cycles == 3 && IsFullRangeSimulationGauge)
            {
                IsFullRangeSimulationGauge3 = IsFullRangeSimulationGauge2 = IsFullRangeSimulationGauge1 = true;
            }
            else if (this.CalRecord.TestData.Profile.Cycles == 2 && IsFullRangeSimulationGauge)
            {
                IsFullRangeSimulationGauge3 = false;
                IsFullRangeSimulationGauge2 = IsFullRangeSimulationGauge1 = true;
            }
            else if (IsFullRangeSimulationGauge)
            {
                IsFullRangeSimulationGauge1 = true;
                IsFullRangeSimulationGauge3 = IsFullRangeSimulationGauge2 = false;
            }

            // The profile is cast to the module's profile type to read SwitchCycle; 2 and 3 show
            // that many switch columns, anything else shows one.
            if ((this.CalRecord.TestData.Profile as Pro_Analogue_IndicatorCalibrationProfile).SwitchCycle == 3)
            {
                IsShowSwitchCycle3Data = IsShowSwitchCycle2Data = IsShowSwitchCycle1Data = true;
            }
            else if ((this.CalRecord.TestData.Profile as Pro_Analogue_IndicatorCalibrationProfile).SwitchCycle == 2)
            {
                IsShowSwitchCycle3Data = false;
                IsShowSwitchCycle2Data = IsShowSwitchCycle1Data = true;
            }
            else
            {
                IsShowSwitchCycle1Data = true;
                IsShowSwitchCycle2Data = IsShowSwitchCycle3Data = false;
            }

            // Makes sure the per-cycle columns of the inactive simulation mode are all false,
            // whatever state the cycle blocks left them in.
            if (IsFullRangeSimulationGauge)
            {
                IsDeviationSimulationGauge3 = IsDeviationSimulationGauge2 = IsDeviationSimulationGauge1 = false;
            }
            else if (IsDeviationSimulationGauge)
            {
                IsFullRangeSimulationGauge3 = IsFullRangeSimulationGauge2 = IsFullRangeSimulationGauge1 = false;
            }

      
        }


        /// <summary>
        /// Runs the base calculation and, only when it succeeds, shows the no-pass section if
        /// failure text was produced; on failure both flags keep their earlier state.
        /// </summary>
        public override bool Calculate(bool isShowMessage)
        {
            bool calulateOK = base.Calculate(isShowMessage);
            if (calulateOK)
            {
                // Empty or null NoPassContent hides the expander and its content together.
                IsShowNoPassExpander = !string.IsNullOrEmpty(this.CalRecord.CalibrationInfo.NoPassContent) ? true : false;
                IsShowNoPassContent = IsShowNoPassExpander;
            }

            return calulateOK;
        }

        /// <summary>
        /// After the base reset, the failure section is hidden and the calibration mode is
        /// recomputed.
        /// </summary>
        public override void NewCalibration()
        {
            base.NewCalibration();

            this.IsShowNoPassExpander = false;

            // For JJG configurations the mode follows the global IsCalibrationMode setting; for
            // every other standard it is always true.
            this.CalRecord.JJGCalibrationMode = this.CalRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG ?
                GlobalParam.Instance.IsCalibrationMode : true;
        }

        /// <summary>
        /// Lets the user edit the calibration profile in a dialog. If the user confirms, the edited
        /// profile goes to both data sets, which are then reinitialized and the cycle columns
        /// refreshed. If the dialog is not confirmed, nothing on the record changes.
        /// </summary>
        public override void NewCalibrationProfile()
        {
            // With no test data there is no profile to start from, so the method returns before
            // the dialog opens.
            if (CalRecord.TestData == null) return;
            // The dialog works on the result of Clone; the live data sets get a profile only after
            // the helper reports IsOK.
            CalibrationProfileBase profile = CalRecord.TestData.Profile.Clone() as Pro_Analogue_IndicatorCalibrationProfile;

            if (this.CalRecord.UUTInfo == null)
                return;

            Cal2.DomainModel.UUT uut = this.CalRecord.UUTInfo.ConvertToUUT();

            bool isEditable = true;
            // A record already judged Pass or UnPass opens the profile dialog read-only.
            if (this.CalRecord.CalibrationInfo != null)
            {
                if (this.CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.Pass || 
                    this.CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.UnPass)
                isEditable = false;
            }

            // Passed the UUT converted from the record's UUT info, the cloned profile and the
            // owning window.
            Business.Helper.UUTCalProfileHelper helper = new Business.Helper.UUTCalProfileHelper(uut, profile, 
                true, isEditable, MyViewWindow, "");

            // Cancelled or failed dialog leaves the record and data untouched.
            if (!helper.IsOK)
                return;

            profile = helper.Profile;

            // The record is marked as not calculated because its results no longer match the new
            // profile.
            this.CalRecord.CalibrationInfo.IsCalculation = false;

            // Both data sets receive the same profile instance, and each is reinitialized with
            // InitilizeProfile, which regroups set points and refreshes cycle visibility.
            if (this.CalRecord.AsLeftData != null)
            {
                this.CalRecord.AsLeftData.Profile = profile;
                InitilizeProfile(this.CalRecord.AsLeftData);
            }

            if (this.CalRecord.AsFoundData != null)
            {
                this.CalRecord.AsFoundData.Profile = profile;
                InitilizeProfile(this.CalRecord.AsFoundData);
            }

            // The layout is updated before InitCycleDataVisibility recomputes the column flags for
            // the new cycle counts.
            MyViewWindow.UpdateLayout();

            // Runs after both data sets are reinitialized, so the per-cycle simulation columns
            // reflect the new profile.
            InitCycleDataVisibility();
        }

        /// <summary>
        /// Rebuilds the configuration profile from the UUT info on every call. Only when
        /// initialAllInfo is true and data is non-null is the data set replaced by a new
        /// Pro_JJG951_2000_TestData, with its profile and items set up. Otherwise the same object
        /// is returned, and null in gives null out.
        /// </summary>
        public override TestDataBase InitializeData(TestDataBase data, bool initialAllInfo)
        {
            Pro_AnalogIndicatorGaugeInfo pInfo = (Pro_AnalogIndicatorGaugeInfo)this.CalRecord.UUTInfo;

            // The profile is updated even when data is null or initialAllInfo is false, so range
            // changes always reach the configuration profile.
            this.CalRecord.TestConfiguration.Profile = InitializeProfile(pInfo);

            // The new data object is built from the just-rebuilt profile and the global
            // pressure-sensor accuracy.
            if (data != null)
            {
                if (initialAllInfo)
                {
                    data = new Pro_JJG951_2000_TestData(this.CalRecord.UUTInfo, this.CalRecord.TestConfiguration.Profile,
                        GlobalParam.Instance.PressureSensor.Accuracy);
                }

                if (initialAllInfo)
                {
                    InitilizeProfile(data);
                    InitialTestItem(data);
                }
            }

            // Callers assign the returned object back to AsFoundData or AsLeftData, because it can
            // be a new instance.
            return data;
        }

        /// <summary>
        /// Creates a fresh data set of the requested type on a rebuilt profile, ready for entry in
        /// InCalibration status, with set points and items initialized.
        /// </summary>
        public override TestDataBase NewTestData(TestDataType dataType)
        {
            Pro_AnalogIndicatorGaugeInfo pInfo = (Pro_AnalogIndicatorGaugeInfo)this.CalRecord.UUTInfo;
            this.CalRecord.TestConfiguration.Profile = InitializeProfile(pInfo);

            TestDataBase testData = new Pro_JJG951_2000_TestData(this.CalRecord.UUTInfo, this.CalRecord.TestConfiguration.Profile,
                GlobalParam.Instance.PressureSensor.Accuracy);


            testData.DataType = dataType;
            // Example: a UUT with 2 decimal digits gets reference values shown to 3 digits.
            testData.ReferenceDecimalDigits = testData.UUTDecimalDigits + 1;
            // New data starts as InCalibration so it is not treated as passed or failed until
            // calculated.
            testData.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            testData.Profile = this.CalRecord.TestConfiguration.Profile;

            // Profile initialization runs before item initialization, the same order
            // InitializeData uses.
            InitilizeProfile(testData);

            InitialTestItem(testData);

            return testData;
        }

        /// <summary>
        /// Builds the calibration items for one data set, keeping only the items whose service
        /// condition equals the UUT's current condition. A null data set, or one that is not
        /// Pro_JJG951_2000_TestData, is skipped.
        /// </summary>
        private void InitialTestItem(TestDataBase testdata)
        {
            if (testdata == null)
                return;
            Pro_AnalogIndicatorGaugeInfo dialInfo = this.CalRecord.UUTInfo as Pro_AnalogIndicatorGaugeInfo;
            ObservableCollection<CalibrationItem> cis = new ObservableCollection<CalibrationItem>();
            
            // On first use, the filtered configuration items are stored on the record as a binary
            // serialize/deserialize round trip, and later calls filter that stored list. If both
            // sources are null, an empty collection is passed on.
            if (this.CalRecord.CalibrationInfo.CalibrationItemConfig == null)
            {
                if (this.CalRecord.UUTConfiguration.CalibrationItemList != null)
                {
                    cis = new ObservableCollection<CalibrationItem>(this.CalRecord.UUTConfiguration.CalibrationItemList.Where(t =>
                                        t.ServiceCondition == dialInfo.ServiceCondition));
                    // Only the items matching the current condition at this moment are stored, so
                    // later filters draw from that subset.
                    this.CalRecord.CalibrationInfo.CalibrationItemConfig  = (ObservableCollection<CalibrationItem>)SerializerFactory.BinaryDeserialize(null,SerializerFactory.BinarySerialize(cis));
                }
            }
            else
                cis = new ObservableCollection<CalibrationItem>(this.CalRecord.CalibrationInfo.CalibrationItemConfig.Where(t =>
                                        t.ServiceCondition == dialInfo.ServiceCondition));

            // Items are handed over only if the data set is the module's own type.
            Pro_JJG951_2000_TestData _testData = testdata as Pro_JJG951_2000_TestData;
            if (_testData != null)
            {
                _testData.InitialCalibrationItems(cis);
            }
        }

        /// <summary>
        /// Returns the profile for the UUT info. It reuses the current test data's profile when
        /// that already has the module's type (and changes it in place), and otherwise starts a new
        /// one. It then copies the range and unit, sets the set-point count and runs the profile
        /// through Pro_Display_ProfileViewModel.
        /// </summary>
        Pro_Analogue_IndicatorCalibrationProfile InitializeProfile(Pro_AnalogIndicatorGaugeInfo pInfo)
        {
            Pro_Analogue_IndicatorCalibrationProfile profile = new Pro_Analogue_IndicatorCalibrationProfile();
            // Reuse keeps user-set values such as Cycles and SwitchCycle while the range fields
            // are overwritten below.
            if (this.CalRecord.TestData != null && this.CalRecord.TestData.Profile != null && this.CalRecord.TestData.Profile is Pro_Analogue_IndicatorCalibrationProfile)
            {
                profile = this.CalRecord.TestData.Profile as Pro_Analogue_IndicatorCalibrationProfile;
            }

            // Example: a new record with 0–100 gives a profile with LRV 0 and URV 100, plus the
            // unit's display text.
            profile.InputSignalURV = pInfo.InputSignalURV;
            profile.InputSignalLRV = pInfo.InputSignalLRV;
            profile.InputSignalUnit =pInfo.InputSignalUnit.Display;

            // Five set points by default; a deviation simulation gauge uses a single set point.
            profile.SetPointNumber = 5;

            if (pInfo.IsDeviationSimulationGauge)
            {
                profile.SetPointNumber = 1;
            }


            // The profile gets the record's UUT configuration before it goes through the profile
            // view model.
            profile.UUTConfiguration = this.CalRecord.UUTConfiguration;




            // The profile view model may return its own profile object; the result is cast to the
            // module's profile type, which gives null if the returned object has another type.
            Pro_Display_ProfileViewModel viewModel = new Pro_Display_ProfileViewModel(profile);

            profile = viewModel.GetCalibrationProfile() as Pro_Analogue_IndicatorCalibrationProfile;

            return profile;
        }

        /// <summary>
        /// Reinitializes one data set's profile, copies that profile back to the test
        /// configuration, regroups set-point data and refreshes cycle visibility and the failure
        /// section.
        /// </summary>
        protected override void InitilizeProfile(TestDataBase data)
        {
            if (data == null)
            {
                return;
            }

            // InitilizeProfile(true) runs only for the module's own data type.
            Pro_JJG951_2000_TestData testData = data as Pro_JJG951_2000_TestData;
            if (testData != null)
            {
                testData.InitilizeProfile(true);
            }

            // The configuration profile is kept identical to the data set's profile so the two
            // stay in step.
            this.CalRecord.TestConfiguration.Profile = testData.Profile;


            // Set points are grouped and rounded after the profile is initialized, because
            // grouping uses the profile's points.
            InitialBindingPressureData(testData);
            SetCycleDataVisibility();
            // Hides the failure section because earlier results no longer match the regrouped
            // data.
            this.IsShowNoPassExpander = false;
        }

        /// <summary>
        /// 生成设定值数据
        /// </summary>
        /// <param name="testData">测试数据</param>
        public override void InitialBindingPressureData(TestDataBase testData)
        {
            // Null data returns before any grouping or rounding.
            if (testData == null)
            {
                return;
            }

            Pro_JJG951_2000_TestData data = testData as Pro_JJG951_2000_TestData;
            // Grouping runs only when the data is the module's type and already has source process
            // data.
            if (data != null && data.SourceProcessData != null)
            {
                data.InitilizeGroupedTestDataList();
            }

            // Set points are rounded from the calibration point of each source process data entry,
            // in list order.
            testData.Profile.RoundSetPoint(data.SourceProcessData.Select(t => t.CalibrationPoint), testData);
        }

        /// <summary>
        /// Rebuilds whichever of the as-found and as-left data sets exist, storing the object
        /// InitializeData returns.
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
        /// Adds this module's checks to the base validation. Each failed check sets the result to
        /// false and appends a localized field name, the "not empty" text and a CRLF, so all
        /// failures are reported together rather than only the first.
        /// </summary>
        public override bool ValidBaseInfo(ref string errorMessage)
        {
            //开始验证基本信息区域的数据内容
            bool validResult = base.ValidBaseInfo(ref errorMessage);

            Pro_AnalogIndicatorGaugeInfo pInfo = this.CalRecord.UUTInfo as Pro_AnalogIndicatorGaugeInfo;

            // A null or empty UUT name fails.
            if (String.IsNullOrEmpty(pInfo.UUTName))
            {
                validResult &= false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_UUTNAME") +
                    LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }

            // A service condition equal to ServiceConditionType.Unknown fails.
            if (pInfo.ServiceCondition == ServiceConditionType.Unknown)
            {
                validResult &= false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_USECONDITION") +
                    LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }

            // Either bound being NaN fails. Otherwise the order is checked only when at least one
            // bound is positive. Example: LRV 0 and URV 100 pass, LRV 100 and URV 50 fail, and LRV
            // 0 and URV 0 pass because neither is positive.
            if (Double.IsNaN(pInfo.InputSignalLRV) || Double.IsNaN(pInfo.InputSignalURV) ||
                ((pInfo.InputSignalLRV > 0 || pInfo.InputSignalURV > 0) && pInfo.InputSignalLRV >= pInfo.InputSignalURV))
            {
                validResult &= false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE") +
                    LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }

            // NaN, zero and negative resolutions all fail.
            if (Double.IsNaN(pInfo.Resolution) || pInfo.Resolution <= 0)
            {
                validResult &= false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_RESOLUTION") +
                    LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }

            // The base result counts too, because each check above only ANDs false into it.
            return validResult;
        }

        /// <summary>
        /// A service-condition change rebuilds the items for both data sets, so only items for the
        /// new condition remain.
        /// </summary>
        private void ServiceConditionSelectionChanged()
        {
            InitialTestItem(this.CalRecord.AsFoundData);
            InitialTestItem(this.CalRecord.AsLeftData);
        }
        /// <summary>
        /// Without UUT info there is nothing to build a profile from, so the command does nothing.
        /// </summary>
        private void RedoInitializeTestData()
        {
            if (this.CalRecord.UUTInfo == null)
                return;

            RedoInitializeTestData(true);
        }

        /// <summary>
        /// Range edits rebuild test data only for new records; existing records opened for edit
        /// keep their data.
        /// </summary>
        private void RangeTextChanged()
        {
            if (this.IsNew)
            {
                RedoInitializeTestData(true);
            }
        }

        /// <summary>
        /// Reads the simulation mode from the UUT info, sets the two complementary flags and
        /// recomputes all cycle columns; non-matching UUT info leaves everything unchanged.
        /// </summary>
        private void UUTSubTypeSelectionChanged()
        {
            Pro_AnalogIndicatorGaugeInfo aniInfo = this.CalRecord.UUTInfo as Pro_AnalogIndicatorGaugeInfo;
            if (aniInfo != null)
            {
                this.IsFullRangeSimulationGauge = !aniInfo.IsDeviationSimulationGauge;
                this.IsDeviationSimulationGauge = aniInfo.IsDeviationSimulationGauge;
                InitCycleDataVisibility();

            }
        }

        /// <summary>
        /// Collects the sub-types of three temperature UUT types into one flat list, in ID order
        /// and each type's own sub-type order; the first entry is the default input signal type.
        /// </summary>
        public List<UUTType> GetSignalTypesList()
        {
            List<UUTType> allSignalTypes = new List<UUTType>();

            // Each ID is looked up with UUTTypeHelper.GetTemperatureUUTType.
            int[] uutTypeIDs = new[]
            {
                200000, 200100,
                200200
            };

            // All is used as a loop here: each lambda returns true, so every ID and every sub-type
            // is visited.
            uutTypeIDs.All(uutTypeID =>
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

        /// <summary>
        /// Holds the temperature units for the input signal unit selector.
        /// </summary>
        private List<Selbera.Domain.Unit> _InputSignalUnitsList;
        public List<Selbera.Domain.Unit> InputSignalUnitsList
        {
            get { return _InputSignalUnitsList; }
            set { SetPropertyValue(ref _InputSignalUnitsList, value, "InputSignalUnitsList"); }
        }

        /// <summary>
        /// Built once in the constructor by GetSignalTypesList.
        /// </summary>
        private List<UUTType> _InputSignalTypesList;
        public List<UUTType> InputSignalTypesList
        {
            get { return _InputSignalTypesList; }
            set { SetPropertyValue(ref _InputSignalTypesList, value, () => InputSignalTypesList); }
        }

        /// <summary>
        /// Sets only the cycle and switch-cycle flags from the current profile, leaving the
        /// simulation flags as they are; used after profile initialization and on load.
        /// </summary>
        private void SetCycleDataVisibility()
        {            
            // A missing profile leaves all flags at their previous values.
            if (this.CalRecord.TestData.Profile == null)
            {
                return;
            }
            
            if (this.CalRecord.TestData.Profile.Cycles == 3)
            {
                IsShowCycle3Data = IsShowCycle2Data = IsShowCycle1Data = true;
            }
            else if (this.CalRecord.TestData.Profile.Cycles == 2)
            {
                IsShowCycle3Data = false;
                IsShowCycle2Data = IsShowCycle1Data = true;
            }
            else
            {
                IsShowCycle1Data = true;
                IsShowCycle2Data = IsShowCycle3Data = false;
            }

            // Same SwitchCycle mapping as in InitCycleDataVisibility: 3 shows three columns, 2
            // shows two, and anything else shows one.
            if ((this.CalRecord.TestData.Profile as Pro_Analogue_IndicatorCalibrationProfile).SwitchCycle == 3)
            {
                IsShowSwitchCycle3Data = IsShowSwitchCycle2Data = IsShowSwitchCycle1Data = true;
            }
            else if ((this.CalRecord.TestData.Profile as Pro_Analogue_IndicatorCalibrationProfile).SwitchCycle == 2)
            {
                IsShowSwitchCycle3Data = false;
                IsShowSwitchCycle2Data = IsShowSwitchCycle1Data = true;
            }
            else
            {
                IsShowSwitchCycle1Data = true;
                IsShowSwitchCycle2Data = IsShowSwitchCycle3Data = false;
            }
        }

        /// <summary>
        /// Sets the UUT's accuracy type to the first entry of AccuracyTypeList, which is FullSpan.
        /// </summary>
        public void GetAccuracyTypeList()
        {
            (this.CalRecord.UUTInfo as Pro_AnalogIndicatorGaugeInfo).Accuracy.Type = AccuracyTypeList.FirstOrDefault();
        }

        /// <summary>
        /// Derives a default resolution from the range span and full-scale accuracy. This applies
        /// only to sub-type 40008020 with both bounds set and a FullSpan accuracy type; in every
        /// other case the resolution stays unchanged.
        /// </summary>
        public void GetUUTResulation()
        {
            Pro_AnalogIndicatorGaugeInfo aniInfo = this.CalRecord.UUTInfo as Pro_AnalogIndicatorGaugeInfo;
            // Reads the sub-type from the record's UUT info; any other sub-type ID skips the
            // derivation.
            if (this.CalRecord.UUTInfo.SubUUTType.UUTTypeID == 40008020)
            {
                if (!Double.IsNaN(aniInfo.InputSignalURV) && !Double.IsNaN(aniInfo.InputSignalLRV))
                {
                    if ((this.CalRecord.UUTInfo as Pro_AnalogIndicatorGaugeInfo).Accuracy.Type == AccuracyType.FullSpan)
                    {
                        // The span is the absolute difference of the bounds, so LRV 0 and URV 100,
                        // or the reverse, both pass 100 along with FullScaleAccuracy.
                        aniInfo.Resolution = DialPressureGaugeResolutionHelper.Instance.GetDefaultResolutionByRangeMaxAndAccuracy(Math.Abs(aniInfo.InputSignalURV - aniInfo.InputSignalLRV), aniInfo.FullScaleAccuracy);
                    }
                }
            }

        }


        /// <summary>
        /// Rebuilds the error-chart data. It sets the horizontal range from the input signal bounds
        /// and a fixed vertical range. For each data set that exists and is judged Pass or UnPass,
        /// it fills in the titles and points; everything else clears that chart's points.
        /// </summary>
        public override void RefreshErrorLineData()
        {
            // The label option comes from the global setting on every refresh.
            base.IsShowErrorLineDataLable = GlobalParam.Instance.IsShowErrorLineDataLable;

            Pro_AnalogIndicatorGaugeInfo commInfo = this.CalRecord.UUTInfo as Pro_AnalogIndicatorGaugeInfo;


            // The horizontal axis spans the input signal range, for example 0 to 100 for a default
            // new record.
            SetHorizontalByRange(commInfo.InputSignalURV, commInfo.InputSignalLRV);
            // The fixed arguments 1, 0, 1 give a vertical range of -2.2 to 2.2; the trace is on
            // SetVerticalRangeByAccuracy.
            SetVerticalRangeByAccuracy(1, 0, 1);

            if (this.CalRecord.AsFoundData != null)
            {
                // Only a Pass or UnPass result draws a chart; any other status clears the points.
                CalibrationRecordTestItemStatus statusResult = this.CalRecord.AsFoundData.IsPass();


                // The title combines the localized name of the UUT type, looked up by its ID, with
                // the as-found label.
                if (statusResult == CalibrationRecordTestItemStatus.Pass || statusResult == CalibrationRecordTestItemStatus.UnPass)
                {
                    Pro_JJG951_2000_TestData testData = this.CalRecord.AsFoundData as Pro_JJG951_2000_TestData;

                    AsFoundChartTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_TITLE_WITHDATATYPE"),
                        LanguageHelper.Instance.GetString(UUTTypeHelper.GetUUTType(testData.UUTInfo.UUTType.UUTTypeID).ResxName), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ASFOUNDDATA"));


                    // Both header parts are empty strings, so the horizontal title is the
                    // localized header with an empty argument, and the vertical title is whatever
                    // CombineVerticalHeader builds from an empty string.
                    string hor = "";
                    string ver = "";

                    AsFoundChartHorTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_HORITIALHEADER"), hor);
                    AsFoundChartVerTitle = CombineVerticalHeader(ver);

                    // Points come from the static helper on the data type.
                    ObservableCollection<ChartPoint> points = Pro_JJG951_2000_TestData.GetChartPointList(testData);

                    // If every point has zero tolerance, nothing is plotted; one non-zero
                    // tolerance is enough to show the whole list.
                    if (points.All(p => p.Tolerance == 0))
                        AsFoundChartPoint = null;
                    else
                        AsFoundChartPoint = points;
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

            // The as-left chart follows the same rules as the as-found chart, with the as-left
            // label.
            if (this.CalRecord.AsLeftData != null)
            {
                CalibrationRecordTestItemStatus statusResult = this.CalRecord.AsLeftData.IsPass();

                if (statusResult == CalibrationRecordTestItemStatus.Pass || statusResult == CalibrationRecordTestItemStatus.UnPass)
                {
                    Pro_JJG951_2000_TestData testData = this.CalRecord.AsLeftData as Pro_JJG951_2000_TestData;

                    AsLeftChartTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_TITLE_WITHDATATYPE"),
                        LanguageHelper.Instance.GetString(UUTTypeHelper.GetUUTType(testData.UUTInfo.UUTType.UUTTypeID).ResxName), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_AsLeftDATA"));


                    string hor = "";
                    string ver = "";                

                    AsLeftChartHorTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_HORITIALHEADER"), hor);
                    AsLeftChartVerTitle = CombineVerticalHeader(ver);

                    ObservableCollection<ChartPoint> points = Pro_JJG951_2000_TestData.GetChartPointList(testData);

                    if (points.All(p => p.Tolerance == 0))
                        AsLeftChartPoint = null;
                    else
                        AsLeftChartPoint = points;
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
        }

        /// <summary>
        /// Sets the vertical, minimum and maximum vertical ranges to ±2.2 times the computed
        /// tolerance. The span cancels out, so the tolerance equals the absolute resolution
        /// whenever up and down differ.
        /// </summary>
        public void SetVerticalRangeByAccuracy(double up, double down, double resolution)
        {
            // Trace with the values used by RefreshErrorLineData, up 1, down 0, resolution 1:
            // detail is 1 × 1 × 0.01 = 0.01, then tolerance is |0.01 / 1 × 100| = 1.
            double detail = Math.Abs(up - down) * resolution * 0.01;

            double tolerance = Math.Abs(detail / (up - down) * 100);
            Microsoft.Research.DynamicDataDisplay.Charts.Range<double> verticalRange = new Microsoft.Research.DynamicDataDisplay.Charts.Range<double>(-tolerance, tolerance);

            // With tolerance 1 all three ranges become -2.2 to 2.2, so the current, minimum and
            // maximum vertical ranges are the same.
            VerticalRange = new Microsoft.Research.DynamicDataDisplay.Charts.Range<double>(verticalRange.Min * 2.2, verticalRange.Max * 2.2);
            MinVerticalRange = new Microsoft.Research.DynamicDataDisplay.Charts.Range<double>(verticalRange.Min * 2.2, verticalRange.Max * 2.2);
            MaxVerticalRange = new Microsoft.Research.DynamicDataDisplay.Charts.Range<double>(verticalRange.Min * 2.2, verticalRange.Max * 2.2);
        }

        /// <summary>
        /// Padding is delegated to the data set and runs only for the module's own data type.
        /// </summary>
        public override void SetDefaultValue(TestDataBase testData)
        {
            Pro_JJG951_2000_TestData testData1 = testData as Pro_JJG951_2000_TestData;
            if (testData1 != null)
            {
                testData1.PaddingTestData();
            }
        }        
        
        /// <summary>
        /// Shows the simulation type selector only for sub-type 40008020, then recomputes the
        /// deviation panel, which in turn recomputes which data panel is checked.
        /// </summary>
        private void SetSimulationTypleVisibility()
        {
            if (this.CalRecord.UUTInfo.SubUUTType.UUTTypeID == 40008020)
            {
                IsSimulationTypeVisibility = Visibility.Visible;
            }
            else
                IsSimulationTypeVisibility = Visibility.Collapsed;

            SetDeviationVisibility();
        }

        /// <summary>
        /// Returns early, without touching the data-panel flags, when the UUT info is not the
        /// module's type.
        /// </summary>
        private void SetDeviationVisibility()
        {
            Pro_AnalogIndicatorGaugeInfo pInfo = this.CalRecord.UUTInfo as Pro_AnalogIndicatorGaugeInfo;
            if (pInfo == null)
                return;

            // Deviation fields appear only for sub-type 40008020 with Deviation selected.
            if (this.CalRecord.UUTInfo.SubUUTType.UUTTypeID == 40008020)
            {
                if (pInfo.SelectedSimulationType == SimulationType.Deviation)
                {
                    IsDeviationVisibility = Visibility.Visible;
                }
                else
                    IsDeviationVisibility = Visibility.Collapsed;
            }
            else
                IsDeviationVisibility = Visibility.Collapsed;

            SetCalDataVisibility();
        }


        /// <summary>
        /// Chooses which data panel is checked. Sub-type 40008020 gets deviation or full-range by
        /// the selected simulation type, and every other sub-type gets the digital panel.
        /// </summary>
        private void SetCalDataVisibility()
        {
            Pro_AnalogIndicatorGaugeInfo pInfo = this.CalRecord.UUTInfo as Pro_AnalogIndicatorGaugeInfo;

            if (pInfo == null)
                return;

            // All three are cleared first, so exactly one is true when the method finishes.
            IsCheckDigitalData = false;
            IsCheckDeviationData = false;
            IsCheckFullRangeData = false;

            // For sub-type 40008020, any simulation type other than Deviation checks the
            // full-range panel.
            if (this.CalRecord.UUTInfo.SubUUTType.UUTTypeID == 40008020)
            {
                if (pInfo.SelectedSimulationType == SimulationType.Deviation)
                {
                    IsCheckDeviationData = true;
                }
                else
                    IsCheckFullRangeData = true;
            }
            else
                IsCheckDigitalData = true;
        }
    }
}
