/*
 * Drives the data-entry screen for one temperature switch calibration record and keeps its UUT
 * info, profile, calibration items and as-found/as-left test data consistent. There are two entry
 * paths. InitializeCalibrationRecord builds a new record, seeding it from the last saved record of
 * the same UUT type when one exists. CreateByCalibrationRecord opens a saved record and re-binds
 * its references to the lookup lists. FormLoad then sets accuracy grades, loads calibration items
 * filtered by service condition and decides which switch-cycle columns show. Resolution changes,
 * and range changes on new records, rebuild both test data sets through InitializeData, which
 * first rebuilds CalRecord.TestConfiguration.Profile from the UUT info.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using Cal2.DomainModel;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Modules.DataProgramBase.DataStruct;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Microsoft.Research.DynamicDataDisplay.Charts;
using Cal2Chart.Helper;
using Selbera.Domain;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.ProcessNew;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.ProcessNew;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.Wpf.Modules.UUT.ViewModels.Profile;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.DataAccess.DataClass;
using Unit = Selbera.Domain.Unit;

namespace Cal2.Wpf.Modules.ProcessDataProgram.ViewModels
{
    /// <summary>
    /// NonShared makes MEF create a separate instance for each import, so every opened record gets
    /// its own view model state; the export key is what the view side looks up.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2DataProgram_ProcessTemperatureSwitchVM")]
    public class Pro_TemperatureSwitchDataProgramViewModel: DataProgramViewModelBase
    {
        #region ===Fileds===

        /// <summary>
        /// _View is fixed in the constructor and passed to the Manage* command objects; _Title is
        /// set differently by the new-record and edit-record paths.
        /// </summary>
        private string _View, _Title;
        private ManageUUTInfoCommandTM _ManageUUTInfoCommand;
        private ManageStandardCommandTM _ManageStandardCommand;
        private ManageLabInfoCommandTM _ManageLabInfoCommand;
        private ManageTestDataCommandTM _ManageTestDataCommand;
        private List<ServiceConditionType> _ServiceConditionList;
        private ObservableCollection<double> _ResolutionList;
        /// <summary>
        /// Both no-pass flags are set from CalibrationInfo.NoPassContent after a successful
        /// Calculate, and the expander flag is cleared whenever a profile is re-initialized.
        /// </summary>
        private bool _IsShowNoPassContent, _IsShowNoPassExpander;
        private bool _IsShowCycle1Data, _IsShowCycle2Data, _IsShowCycle3Data;
        /// <summary>
        /// Derived from the profile's SwitchCycle in FormLoad and InitilizeProfile; cycle 1 is
        /// always shown, and cycles 2 and 3 only for two- or three-cycle profiles.
        /// </summary>
        private bool _IsShowSwitchCycle1Data, _IsShowSwitchCycle2Data, _IsShowSwitchCycle3Data;
        private bool _IsShowWaveError;
        private double _MaxWaveError;
        private string _MaxWaveErrorStr;
        private List<Unit> _InputSignalUnitsList;
        private List<UUTType> _InputSignalTypesList;
        private ObservableCollection<Pro_BaseErrorCalType> _CalTypeList;
        /// <summary>
        /// These two visibilities always flip together in CalTypeSelectionChanged; the constructor
        /// starts them in the state for CalWithAccurate, which is also the default BaseErrorCalType
        /// given to UUT info that has none.
        /// </summary>
        public Visibility _IsShowFixedValueBox, _IsAccurateEnabled;
        private List<double> _AccurateLevelList;

        #endregion

        #region ===Properties===

        /// <summary>
        /// Read-only key of the view bound to this model; the command objects receive it, so it
        /// must be set before either entry method builds them.
        /// </summary>
        public override string View { get { return this._View; } }
        public string Title { get { return this._Title; } set { SetPropertyValue(ref this._Title, value); } }
        /// <summary>
        /// Reads CalRecord.UUTConfiguration, so it is only valid after one of the entry methods has
        /// assigned CalRecord.
        /// </summary>
        public override bool IsJJGStandardType { get { return this.CalRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG; } }
        public ManageUUTInfoCommandTM ManageUUTInfoCommand { get { return this._ManageUUTInfoCommand; } set { SetPropertyValue(ref this._ManageUUTInfoCommand, value); } }
        public ManageStandardCommandTM ManageStandardCommand { get { return this._ManageStandardCommand; } set { SetPropertyValue(ref this._ManageStandardCommand, value); } }
        public ManageLabInfoCommandTM ManageLabInfoCommand { get { return this._ManageLabInfoCommand; } set { SetPropertyValue(ref this._ManageLabInfoCommand, value); } }
        public ManageTestDataCommandTM ManageTestDataCommand { get { return this._ManageTestDataCommand; } set { SetPropertyValue(ref this._ManageTestDataCommand, value); } }
        public List<ServiceConditionType> ServiceConditionList { get { return this._ServiceConditionList; } set { SetPropertyValue(ref this._ServiceConditionList, value); } }
        public ObservableCollection<double> ResolutionList { get { return this._ResolutionList; } set { SetPropertyValue(ref this._ResolutionList, value); } }
        /// <summary>
        /// Uses the expression-based SetPropertyValue overload, like the two signal list properties
        /// below, while the other setters use the plain overload.
        /// </summary>
        public List<double> AccurateLevelList { get { return this._AccurateLevelList; } set { base.SetPropertyValue<List<double>>(ref this._AccurateLevelList, value, () => this.AccurateLevelList); } }
        public bool IsShowNoPassContent { get { return this._IsShowNoPassContent; } set { SetPropertyValue(ref this._IsShowNoPassContent, value); } }
        public bool IsShowNoPassExpander { get { return this._IsShowNoPassExpander; } set { SetPropertyValue(ref this._IsShowNoPassExpander, value); } }
        public bool IsShowCycle1Data { get { return this._IsShowCycle1Data; } set { SetPropertyValue(ref this._IsShowCycle1Data, value); } }
        public bool IsShowCycle2Data { get { return this._IsShowCycle2Data; } set { SetPropertyValue(ref this._IsShowCycle2Data, value); } }
        public bool IsShowCycle3Data { get { return this._IsShowCycle3Data; } set { SetPropertyValue(ref this._IsShowCycle3Data, value); } }
        public bool IsShowSwitchCycle1Data { get { return this._IsShowSwitchCycle1Data; } set { SetPropertyValue(ref this._IsShowSwitchCycle1Data, value); } }
        public bool IsShowSwitchCycle2Data { get { return this._IsShowSwitchCycle2Data; } set { SetPropertyValue(ref this._IsShowSwitchCycle2Data, value); } }
        public bool IsShowSwitchCycle3Data { get { return this._IsShowSwitchCycle3Data; } set { SetPropertyValue(ref this._IsShowSwitchCycle3Data, value); } }
        public bool IsShowWaveError { get { return this._IsShowWaveError; } set { SetPropertyValue(ref this._IsShowWaveError, value); } }
        public double MaxWaveError { get { return this._MaxWaveError; } set { SetPropertyValue(ref this._MaxWaveError, value); } }
        public string MaxWaveErrorStr { get { return this._MaxWaveErrorStr; } set { SetPropertyValue(ref this._MaxWaveErrorStr, value); } }
        public List<Unit> InputSignalUnitsList { get { return this._InputSignalUnitsList; } set { base.SetPropertyValue<List<Unit>>(ref this._InputSignalUnitsList, value, () => this.InputSignalUnitsList); } }
        public List<UUTType> InputSignalTypesList { get { return this._InputSignalTypesList; } set { base.SetPropertyValue<List<UUTType>>(ref this._InputSignalTypesList, value, () => this.InputSignalTypesList); } }
        public ObservableCollection<Pro_BaseErrorCalType> CalTypeList { get { return this._CalTypeList; } set { SetPropertyValue(ref this._CalTypeList, value); } }
        public Visibility IsShowFixedValueBox { get { return this._IsShowFixedValueBox; } set { SetPropertyValue(ref this._IsShowFixedValueBox, value); } }
        public Visibility IsAccurateEnabled { get { return this._IsAccurateEnabled; } set { SetPropertyValue(ref this._IsAccurateEnabled, value); } }
        #endregion

        #region ==ICommand property==

        /// <summary>
        /// Bound to view activation and runs FormLoad, so the view must already have been given a
        /// record by one of the entry methods.
        /// </summary>
        public IDelegateCommand ActivateCommand { get; private set; }
        public IDelegateCommand PressureSensorTypeSelectionChangedCommand { get; private set; }
        public IDelegateCommand ResolutionSelectionChangedCommand { get; private set; }
        public IDelegateCommand ServiceConditionSelectionChangedCommand { get; private set; }
        public IDelegateCommand RangeTextChangedCommand { get; private set; }
        public IDelegateCommand CalTypeSelectionChangedCommand { get; private set; }

        #endregion

        #region ==Constructors==

        /// <summary>
        /// Fills every lookup list before any record arrives, because CreateByCalibrationRecord and
        /// InitializeUUTBaseInfo match record values against ServiceConditionList and
        /// InputSignalTypesList.
        /// </summary>
        public Pro_TemperatureSwitchDataProgramViewModel()
            : base()
        {
            // MEF satisfies field imports after the constructor runs, so the visualizer is only
            // usable from the entry methods onward, not here.
            this._uiVisualizer = null;
            this._IsShowWaveError = false;
            this._IsShowFixedValueBox = Visibility.Collapsed;
            this._IsAccurateEnabled = Visibility.Visible;
            this._View = "Cal2UI_ProcessDataProgram_TemperatureSwitch_DataProgramView";
            this.ActivateCommand = new DelegateCommand(this.FormLoad);
            this.ResolutionSelectionChangedCommand = new DelegateCommand(this.ResolutionSelectionChanged); //Modify by InputSignalURV change will initital testdata and clear data which input by user. So add this method.
            this.ServiceConditionSelectionChangedCommand = new DelegateCommand(this.ServiceConditionSelectionChanged);
            this.RangeTextChangedCommand = new DelegateCommand(this.RangeTextChanged);
            this.CalTypeSelectionChangedCommand = new DelegateCommand(this.CalTypeSelectionChanged); 

            this.ServiceConditionList = ServiceConditionType.GetServiceConditionType();
            this.InputSignalTypesList = this.GetSignalTypesList();
            this.CalTypeList = new ObservableCollection<Pro_BaseErrorCalType>(Pro_BaseErrorCalType.CalTypeList);
            // Six resolution choices, from 1 down to 0.00001, one decade per step.
            this.ResolutionList = new ObservableCollection<double> { 1E0, 1E-1, 1E-2, 1E-3, 1E-4, 1E-5 };
            this.InputSignalUnitsList = RTDSignalType.GetTemperatureList();
            this.AccurateLevelList = new List<double> { 0.1, 0.2, 0.3, 0.5, 1 };
        }

        #endregion

        #region ==Private Methods==
        /// <summary>
        /// Handed to the UUT-info, lab-info, standard and measurement-standard command objects,
        /// which use it to open their dialogs.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer;

        /// <summary>
        /// New-record path: builds CalibrationInfo, TestConfiguration and UUT info, seeding UUT
        /// info, profile and device list from the last saved record of the same UUT type, then
        /// creates commands and fresh as-found data.
        /// </summary>
        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            //Initialize some CalRecord common properties.
            base.InitializeCalibrationRecord(record);
            UUTConfiguration uutTConfiguration = record.UUTConfiguration;

            //Initialize CalibrationInfo
            CalibrationInfo calibrationInfo = new CalibrationInfo();
            calibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>();
            calibrationInfo.MeasurementStandarList = new ObservableCollection<MeasurementStandardInfo>();

            //Initialize TestProgramConfiguration
            TestProgramConfiguration testProConfiguration = new TestProgramConfiguration();

            //Initialize Pro_TemperatureSwitchGaugeInfo
            UUTBaseInfo pInfo = new Pro_TemperatureSwitchGaugeInfo();

            //Initialize calibration profile
            CalibrationProfileBase profile = new CalibrationProfileBase();

            //Judge whether exists last calrecord.
            bool isExistLast = false;

            // Stays null when the lookup finds nothing or throws, and the record is then built
            // from defaults alone.
            CalibrationRecord lastClRecord = null;

            try
            {
                lastClRecord = CalibrationDataDAO.GetLastCalibrationDataByUUTTypeID(uutTConfiguration.UUTTypeID, uutTConfiguration.ID);
            }
            catch (Exception ex)
            {
                // A failed lookup is reported but not rethrown, so creating a new record continues
                // as if no previous record existed.
                ExceptionHelper.HandleException(ex);
            }

            // A previous record supplies UUT info, profile and device list, while the verifier and
            // profile date are reset to the current user and now so the copied profile does not
            // carry the old values.
            if (lastClRecord != null)
            {
                pInfo = lastClRecord.UUTInfo;
                // Re-fetches the UUT type by ID so the reused info refers to the helper's current
                // type object rather than the one loaded with the old record.
                pInfo.UUTType = UUTTypeHelper.GetUUTType(lastClRecord.UUTInfo.UUTType.UUTTypeID);
                profile = lastClRecord.TestData.Profile;
                profile.Verifier = GlobalParam.Instance.LoginUser.FullName;
                profile.CalibrationDate = DateTime.Now;

                calibrationInfo.CalibrationDeviceList = lastClRecord.CalibrationInfo.CalibrationDeviceList;
                isExistLast = true;
            }

            //Initialize UUTBaseInfo
            pInfo = this.InitializeUUTBaseInfo(pInfo, uutTConfiguration, isExistLast);

            //Initialize TestProgramConfiguraion.
            testProConfiguration = this.InitializeTestProgramConfiguration(testProConfiguration, record, uutTConfiguration, pInfo, profile);

            //Initialize CalibrationInfo
            calibrationInfo = this.InitializeCalibrationInfo(calibrationInfo, uutTConfiguration, pInfo);

            //Update CalRecord
            this.CalRecord = record;
            record.CalibrationInfo = new CalibrationInfo();
            record.CalibrationInfo = calibrationInfo;

            this.CalRecord.TestConfiguration = new TestProgramConfiguration();
            this.CalRecord.TestConfiguration = testProConfiguration;

            this.CalRecord.UUTInfo = pInfo;

            // Command objects capture CalRecord, so they are built only after CalibrationInfo,
            // TestConfiguration and UUTInfo are in place.
            this.ManageUUTInfoCommand = new ManageUUTInfoCommandTM(this._uiVisualizer, this.CalRecord, this.View);
            this.ManageLabInfoCommand = new ManageLabInfoCommandTM(this._uiVisualizer, this.CalRecord, this.View);
            this.ManageStandardCommand = new ManageStandardCommandTM(this._uiVisualizer, this.CalRecord, this.View);
            this.ManageTestDataCommand = new ManageTestDataCommandTM(this);
            this.ManageMeasurementStandarInfoCommand = new ManageMeasurementStandardInfoCommandTM(this._uiVisualizer, this.CalRecord, this.View, this.CalRecord.UUTConfiguration.UUTTypeID);

            //Initial test data
            this.CalRecord.AsFoundData = new Pro_TemperatureSwitch_TestData(this.CalRecord.UUTInfo, this.CalRecord.TestConfiguration.Profile, new AccuracyGradesSetting());
            this.CalRecord.AsFoundData = this.InitializeData(this.CalRecord.AsFoundData, true);
            (this.CalRecord.AsFoundData as Pro_TemperatureSwitch_TestData).IsAllValueCalculatedValid = false;

            this.Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PRO_NEWTEMPERATURESWITCHCALRECORD");
        }

        /// <summary>
        /// Reuses the given CalibrationInfo when one is passed and returns it with norms,
        /// numbering, dates, environment, verifier and lab filled in for a new record.
        /// </summary>
        private CalibrationInfo InitializeCalibrationInfo(CalibrationInfo calibrationInfo, UUTConfiguration uutTConfiguration, UUTBaseInfo uutBaseInfo)
        {
            CalibrationInfo cInfo = new CalibrationInfo();
            if (calibrationInfo != null)
            {
                cInfo = calibrationInfo;
            }

            // The norm list is always rebuilt from the configuration, so norms from any earlier
            // content are dropped; a configuration without norms leaves it empty.
            cInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();

            if (uutTConfiguration.IndustryNorms != null)
            {
                for (int i = 0; i < uutTConfiguration.IndustryNorms.ToList().Count; i++)
                {
                    SerializableIndustryNorm serializableIndustryNorm = new SerializableIndustryNorm(uutTConfiguration.IndustryNorms.ToList()[i]);
                    cInfo.IndustryNormList.Add(serializableIndustryNorm);
                }
            }

            // The first configured norm becomes the record's norm code and name; with no norms
            // both stay as they were.
            if (cInfo.IndustryNormList != null && cInfo.IndustryNormList.Count > 0)
            {
                cInfo.IndustryNormCode = cInfo.IndustryNormList[0].Code;
                cInfo.IndustryNormName = cInfo.IndustryNormList[0].Name;
            }

            this.SetRecordNo(cInfo, uutBaseInfo);
            cInfo.CertificateNo = "";

            // Must run before the due date is computed, since that reads CalIntervalValue.Value,
            // and reading Value on an empty nullable throws InvalidOperationException.
            this.InitializeCalibrationInterval(cInfo, uutBaseInfo);
            cInfo.CalibrationDate = DateTime.Now;
            cInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
            cInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(cInfo.CalibrationDate, cInfo.CalIntervalValue.Value, cInfo.CalIntervalDateTypeObject);
            cInfo.VerificationDate = null;
            cInfo.ReceivedDate = uutBaseInfo.ReceivedDate;

            // The environment info is written into cInfo by the data access layer.
            Cal2.DataAccess.GlobalDAO.GetEnvironmentInfo(cInfo);

            cInfo.WordsOfCertificate = GlobalParam.Instance.PressureSensor.WordsOfCertificate;
            cInfo.Verifier = GlobalParam.Instance.LoginUser.FullName;

            // A new record starts with no auditor, audit status or upload state.
            cInfo.Auditor = null;
            cInfo.AuditStatus = null;
            cInfo.UploadStatus = null;
            cInfo.UploadDate = null;

            cInfo.LabInfo = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);
            
            if (this.CalRecord.UUTConfiguration.CalibrationItemList != null)
                cInfo.CalibrationItemConfig = new ObservableCollection<CalibrationItem>(this.CalRecord.UUTConfiguration.CalibrationItemList);
            // JJG calibration mode gives a Calibration business type; otherwise the record is a
            // Verification.
            cInfo.BusinessType = this.CalRecord.JJGCalibrationMode ? BusinessType.Calibration : BusinessType.Verification;

            return cInfo;
        }

        /// <summary>
        /// Reuses the given configuration and profile when they are non-null, otherwise makes fresh
        /// ones, then ties it to this single record, its UUT configuration and its UUT info.
        /// </summary>
        private TestProgramConfiguration InitializeTestProgramConfiguration(TestProgramConfiguration testProConfiguration, CalibrationRecord calibrationRecord, UUTConfiguration uutConfiguration, UUTBaseInfo uutBaseInfo, CalibrationProfileBase profile)
        {
            TestProgramConfiguration tPConfiguration = new TestProgramConfiguration();
            if (testProConfiguration != null)
            {
                tPConfiguration = testProConfiguration;
            }

            tPConfiguration.Profile = new CalibrationProfileBase();
            if (profile != null)
            {
                tPConfiguration.Profile = profile;
            }

            tPConfiguration.CalibrationRecords = new ObservableCollection<CalibrationRecord> { calibrationRecord };
            tPConfiguration.Configuration = uutConfiguration;

            // A configuration without a current UUT type leaves the UUTType already on the
            // configuration untouched.
            if (uutConfiguration.CurrentUUTType != null)
            {
                tPConfiguration.UUTType = uutConfiguration.CurrentUUTType;
            }

            // Marks the test program as started from the data center.
            tPConfiguration.CallEntry = TestProgramConfiguration.TestProgramCallEntry.DataCenter;
            tPConfiguration.UUTObjects = new ObservableCollection<UUTBaseInfo> { uutBaseInfo };

            return tPConfiguration;
        }

        /// <summary>
        /// Initlalize UUTBaseInfo by uutConfiguration. 
        /// </summary>
        /// <param name="uutBaseInfo"></param>
        /// <param name="uutConfiguration"></param>
        /// <param name="IsExistLast">判断是否存在上一次的检定记录</param>
        /// <returns></returns>
        private UUTBaseInfo InitializeUUTBaseInfo(UUTBaseInfo uutBaseInfo, UUTConfiguration uutConfiguration, bool IsExistLast)
        {
            // Without a previous record the passed info is replaced by a new gauge info with empty
            // name and factory number and a sub type fetched by a fixed ID; with one, the previous
            // record's info is updated in place.
            UUTBaseInfo uBaseInfo = new UUTBaseInfo();
            if (uutBaseInfo != null)
            {
                uBaseInfo = uutBaseInfo;
            }

            if (!IsExistLast)
            {
                uBaseInfo = new Pro_TemperatureSwitchGaugeInfo();
                uBaseInfo.UUTType = uutConfiguration.CurrentUUTType;
                uBaseInfo.SubUUTType = UUTTypeHelper.GetUUTSubType(10060010);

                uBaseInfo.UUTName = string.Empty;
                uBaseInfo.FactoryNo = string.Empty;
            }

            // Every line after this needs the info to be temperature switch gauge info; any other
            // type leaves tSInfo null.
            Pro_TemperatureSwitchGaugeInfo tSInfo = uBaseInfo as Pro_TemperatureSwitchGaugeInfo;

            // The service condition is always reset to the global default, even when the info was
            // copied from a previous record.
            tSInfo.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;

            // A missing input signal type takes the first entry of InputSignalTypesList; an
            // existing one is re-fetched by its ID so it matches the helper's object.
            if (tSInfo.InputSignalType == null)
                tSInfo.InputSignalType = this.InputSignalTypesList.FirstOrDefault();
            else
                tSInfo.InputSignalType = UUTTypeHelper.GetTemperatureSubUUTType(tSInfo.InputSignalType.UUTTypeID);

            if (tSInfo.UUT == null)
            {
                tSInfo.UUT = new DomainModel.UUT();
            }
            // A sub type that is missing or not in the UUT type's sub type list is replaced by the
            // first list entry, or null when the list is empty.
            if (tSInfo.SubUUTType == null || !tSInfo.UUTType.SubUUTTypeList.Contains(tSInfo.SubUUTType))
            {
                tSInfo.SubUUTType = tSInfo.UUTType.SubUUTTypeList.FirstOrDefault();
            }
            if (tSInfo.BaseErrorCalType == null)
            {
                tSInfo.BaseErrorCalType = Pro_BaseErrorCalType.CalWithAccurate;
            }
            // An unknown accuracy type becomes FixedValue with a full-span tolerance of 1 when
            // none is usable, e.g. null or NaN becomes 1 while a stored 0.5 is kept.
            if (tSInfo.UUT.SelectedTemperatureAccuracyType.IsUnknown())
            {
                tSInfo.UUT.SelectedTemperatureAccuracyType = DomainModel.Temperatures.TemperatureAccuracyType.FixedValue;
                if ((!(tSInfo.UUT.ToleranceFullSpan.HasValue)) || System.Double.IsNaN(uBaseInfo.UUT.ToleranceFullSpan.Value))
                {
                    tSInfo.UUT.ToleranceFullSpan = 1;
                }
            }

            return uBaseInfo;
        }

        /// <summary>
        /// Edit path for a saved record: rebuilds a missing TestConfiguration, normalizes business
        /// type and norm fields, re-binds lookup references by ID and builds the command objects.
        /// </summary>
        public override void CreateByCalibrationRecord(CalibrationRecord record)
        {
            // IsNew false stops range edits from rebuilding the saved test data, see
            // RangeTextChanged.
            this.IsNew = false;
            this.Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PRO_EDITTEMPERATURESWITCHCALRECORD");

            this.CalRecord = record;

            // A record saved without a test configuration gets one tied back to itself, and its
            // profile comes from as-found data first, then as-left data, then a new empty profile.
            if (this.CalRecord.TestConfiguration == null)
            {
                this.CalRecord.TestConfiguration = new TestProgramConfiguration();
                this.CalRecord.TestConfiguration.CalibrationRecords = new ObservableCollection<CalibrationRecord> { this.CalRecord };
                this.CalRecord.TestConfiguration.Configuration = this.CalRecord.UUTConfiguration;
                this.CalRecord.TestConfiguration.UUTType = this.CalRecord.UUTConfiguration.CurrentUUTType;

                if (record.AsFoundData != null && record.AsFoundData.Profile != null)
                {
                    this.CalRecord.TestConfiguration.Profile = record.AsFoundData.Profile;
                }
                else if (record.AsLeftData != null && record.AsLeftData.Profile != null)
                {
                    this.CalRecord.TestConfiguration.Profile = record.AsLeftData.Profile;
                }
                else
                {
                    this.CalRecord.TestConfiguration.Profile = new CalibrationProfileBase();
                }
            }

            //初始化已读取的数据库的业务类型字段信息
            if (this.CalRecord.CalibrationInfo.BusinessType == BusinessType.Unknow)
                this.CalRecord.CalibrationInfo.BusinessType = BusinessType.Verification;

            if (this.CalRecord.CalibrationInfo.IndustryNormList != null && this.CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                this.CalRecord.CalibrationInfo.IndustryNormCode = this.CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                this.CalRecord.CalibrationInfo.IndustryNormName = this.CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }

            Pro_TemperatureSwitchGaugeInfo pInfo = this.CalRecord.UUTInfo as Pro_TemperatureSwitchGaugeInfo;

            //Initialize ServiceConditionSelectionChanged.
            for (int i = 0; i < this.ServiceConditionList.Count; i++)
            {
                if (pInfo.ServiceCondition.ID == this.ServiceConditionList[i].ID)
                {
                    pInfo.ServiceCondition = this.ServiceConditionList[i];
                    break;
                }
            }

            // Unknown falls back to the list entry whose ID matches the global default; otherwise
            // the entry matching the record's own ID is chosen, and an ID missing from the list
            // gives null.
            if (pInfo.ServiceCondition == ServiceConditionType.Unknown && this.ServiceConditionList != null)
            {
                pInfo.ServiceCondition = this.ServiceConditionList.Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault();
            }
            else
            {
                pInfo.ServiceCondition = this.ServiceConditionList.Where(t => t.ID == pInfo.ServiceCondition.ID).FirstOrDefault();
            }

            if (pInfo.BaseErrorCalType == null)
            {
                pInfo.BaseErrorCalType = Pro_BaseErrorCalType.CalWithAccurate;
            }

            // A missing UUT type falls back to the temperature switch constant; otherwise it is
            // re-fetched by ID so the sub type checks below use the helper's list.
            if (pInfo.UUTType == null)
            {
                pInfo.UUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.PRO_TEMPERATURE_SWITCH);
            }
            else
            {
                pInfo.UUTType = UUTTypeHelper.GetUUTType(pInfo.UUTType.UUTTypeID);
            }

            // A valid sub type is replaced by the list entry with the same ID, so the selection
            // refers to an instance from the current list.
            if (pInfo.SubUUTType == null || !pInfo.UUTType.SubUUTTypeList.Contains(pInfo.SubUUTType))
            {
                pInfo.SubUUTType = pInfo.UUTType.SubUUTTypeList.FirstOrDefault();
            }
            else
            {
                pInfo.SubUUTType = pInfo.UUTType.SubUUTTypeList.Where(t => t.UUTTypeID == pInfo.SubUUTType.UUTTypeID).FirstOrDefault();
            }

            // Re-fetches the input signal type when its ID appears in the signal list; an ID not
            // in the list keeps the stored object.
            for (int i = 0; i < this.InputSignalTypesList.Count; i++)
            {
                if (pInfo.InputSignalType.UUTTypeID == this.InputSignalTypesList[i].UUTTypeID)
                {
                    pInfo.InputSignalType = UUTTypeHelper.GetTemperatureSubUUTType(pInfo.InputSignalType.UUTTypeID);
                }
            }

            // Both test data sets are pointed at the record's UUT info, and IsCalculation is set
            // because saved data already carries results.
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

            // The command objects are rebuilt so they capture the record now being edited.
            this.ManageUUTInfoCommand = new ManageUUTInfoCommandTM(this._uiVisualizer, this.CalRecord, this.View);
            this.ManageLabInfoCommand = new ManageLabInfoCommandTM(this._uiVisualizer, this.CalRecord, this.View);
            this.ManageStandardCommand = new ManageStandardCommandTM(this._uiVisualizer, this.CalRecord, this.View);
            this.ManageTestDataCommand = new ManageTestDataCommandTM(this);
            this.ManageMeasurementStandarInfoCommand = new ManageMeasurementStandardInfoCommandTM(this._uiVisualizer, this.CalRecord, this.View, this.CalRecord.UUTConfiguration.UUTTypeID);
        }

        /// <summary>
        /// Applies the global accuracy grades to each present test data set, records which sets
        /// exist, re-binds the service condition, calls the base load, then loads calibration items
        /// and sets the switch-cycle columns.
        /// </summary>
        public override void FormLoad()
        {
            if (this.CalRecord.AsFoundData != null)
            {
                this.CalRecord.AsFoundData.AccuracyGrades = GlobalParam.Instance.PressureSensor.Accuracy;
                this.IsAsFoundDataHasValue = true;
            }
            else this.IsAsFoundDataHasValue = false;

            if (this.CalRecord.AsLeftData != null)
            {
                this.CalRecord.AsLeftData.AccuracyGrades = GlobalParam.Instance.PressureSensor.Accuracy;
                this.IsAsLeftDataHasValue = true;
            }
            else
            {
                this.IsAsLeftDataHasValue = false;
            }

            if (this.CalRecord.UUTInfo != null)
            {
                // Yields null when the stored condition's ID is not in ServiceConditionList.
                this.CalRecord.UUTInfo.ServiceCondition = this.ServiceConditionList.Where(t => t.ID == this.CalRecord.UUTInfo.ServiceCondition.ID).FirstOrDefault();
            }

            base.FormLoad();

            // Items are loaded after base.FormLoad and are filtered by the service condition
            // re-bound above; null data sets are skipped inside InitialTestItem.
            this.InitialTestItem(this.CalRecord.AsFoundData);
            this.InitialTestItem(this.CalRecord.AsLeftData);

            // Default shows only cycle 1; SwitchCycle 3 shows all three, 2 shows cycles 1 and 2,
            // and any other value, or a profile of another type, keeps only cycle 1.
            this.IsShowSwitchCycle1Data = true;
            this.IsShowSwitchCycle2Data = this.IsShowSwitchCycle3Data = false;
            if (this.CalRecord.TestConfiguration.Profile is Pro_TemperatureSwitchCalibrationProfile)
            {
                if ((this.CalRecord.TestConfiguration.Profile as Pro_TemperatureSwitchCalibrationProfile).SwitchCycle == 3)
                {
                    this.IsShowSwitchCycle2Data = this.IsShowSwitchCycle3Data = this.IsShowSwitchCycle1Data = true;
                }
                else if ((this.CalRecord.TestConfiguration.Profile as Pro_TemperatureSwitchCalibrationProfile).SwitchCycle == 2)
                {
                    this.IsShowSwitchCycle3Data = false;
                    this.IsShowSwitchCycle2Data = this.IsShowSwitchCycle1Data = true;
                }
            }
        }

        /// <summary>
        /// The no-pass flags change only when the base calculation succeeds; a failed calculation
        /// leaves them as they were.
        /// </summary>
        public override bool Calculate(bool isShowMessage)
        {
            bool cal = base.Calculate(isShowMessage);

            if (cal == true)
            {
                this.IsShowNoPassExpander = !string.IsNullOrEmpty(this.CalRecord.CalibrationInfo.NoPassContent);
                this.IsShowNoPassContent = this.IsShowNoPassExpander;
            }

            return cal;
        }

        public override void NewCalibration()
        {
            base.NewCalibration();

            this.IsShowNoPassExpander = false;
            // For JJG standards the record follows the global calibration-mode setting; for every
            // other standard it is always in calibration mode.
            this.CalRecord.JJGCalibrationMode = this.CalRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG ? GlobalParam.Instance.IsCalibrationMode : true;
        }

        /// <summary>
        /// Opens the profile editor on a copy of the current profile and, if confirmed, gives the
        /// edited profile to both test data sets and re-initializes them; a null TestData or
        /// UUTInfo, or a cancelled dialog, changes nothing.
        /// </summary>
        public override void NewCalibrationProfile()
        {
            if (this.CalRecord.TestData == null) return;

            CalibrationProfileBase profile = this.CalRecord.TestData.Profile.Clone() as Pro_TemperatureSwitchCalibrationProfile;
            if (this.CalRecord.UUTInfo == null) return;

            DomainModel.UUT uut = this.CalRecord.UUTInfo.ConvertToUUT();

            bool isAllowEditStandardValue = true;
            if (this.CalRecord.CalibrationInfo != null)
            {
                // A record whose result is already Pass or UnPass may not have its standard values
                // edited in the dialog.
                if (this.CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.Pass || this.CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.UnPass)
                {
                    isAllowEditStandardValue = false;
                }
            }
            UUTCalProfileHelper h = new UUTCalProfileHelper(uut, profile, true, isAllowEditStandardValue, MyViewWindow, string.Empty);
            if (!h.IsOK) return;
            profile = h.Profile;

            // Clears the calculated flag because the new profile invalidates earlier results.
            this.CalRecord.CalibrationInfo.IsCalculation = false;

            if (this.CalRecord.AsLeftData != null)
            {
                // As-left and as-found data receive the same profile object, and each
                // InitilizeProfile call also copies it into TestConfiguration.Profile.
                this.CalRecord.AsLeftData.Profile = profile;
                this.InitilizeProfile(this.CalRecord.AsLeftData);
            }
            if (this.CalRecord.AsFoundData != null)
            {
                this.CalRecord.AsFoundData.Profile = profile;
                this.InitilizeProfile(this.CalRecord.AsFoundData);
            }
        }

        /// <summary>
        /// Calculation types based on accuracy show the accuracy selector and hide the fixed-value
        /// box, fixed value does the reverse, and any other type leaves both visibilities
        /// unchanged.
        /// </summary>
        private void CalTypeSelectionChanged()
        {
            if ((this.CalRecord.UUTInfo as Pro_TemperatureSwitchGaugeInfo).BaseErrorCalType == Pro_BaseErrorCalType.CalWithAccurate || (this.CalRecord.UUTInfo as Pro_TemperatureSwitchGaugeInfo).BaseErrorCalType == Pro_BaseErrorCalType.CalWithAccurateAndResolution)
            {
                this.IsShowFixedValueBox = Visibility.Collapsed;
                this.IsAccurateEnabled = Visibility.Visible;
            }
            else if ((this.CalRecord.UUTInfo as Pro_TemperatureSwitchGaugeInfo).BaseErrorCalType == Pro_BaseErrorCalType.CalWithFixedValue)
            {
                this.IsShowFixedValueBox = Visibility.Visible;
                this.IsAccurateEnabled = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Always rebuilds the configuration profile from the UUT info first, even for null data,
        /// which then returns null. With initialAllInfo true the data is replaced by a new object
        /// that keeps only the old DataType, and its profile and items are re-initialized.
        /// </summary>
        public override TestDataBase InitializeData(TestDataBase data, bool initialAllInfo)
        {
            Pro_TemperatureSwitchGaugeInfo pInfo = this.CalRecord.UUTInfo as Pro_TemperatureSwitchGaugeInfo;

            this.CalRecord.TestConfiguration.Profile = this.InitializeProfile(pInfo);
            if (data != null)
            {
                TestDataType dataType = data.DataType;
                if (initialAllInfo)
                {
                    data = new Pro_TemperatureSwitch_TestData(this.CalRecord.UUTInfo, this.CalRecord.TestConfiguration.Profile, GlobalParam.Instance.PressureSensor.Accuracy);
                }
                data.DataType = dataType;
                // Reference values always get one more decimal digit than the UUT digits derived
                // from the resolution.
                data.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(pInfo.Resolution);
                data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;
                // Rebuilt data is reset to in-calibration, so earlier pass or fail results do not
                // carry over.
                data.TestResult = CalibrationRecordTestItemStatus.InCalibration;
                if (initialAllInfo)
                {
                    this.InitilizeProfile(data);
                    this.InitialTestItem(data);
                }
            }

            return data;
        }

        /// <summary>
        /// Same steps as InitializeData with initialAllInfo true, but for a caller that has no
        /// existing data, and it sets the data's profile to the freshly built configuration
        /// profile.
        /// </summary>
        public override TestDataBase NewTestData(TestDataType dataType)
        {
            Pro_TemperatureSwitchGaugeInfo pInfo = this.CalRecord.UUTInfo as Pro_TemperatureSwitchGaugeInfo;

            this.CalRecord.TestConfiguration.Profile = this.InitializeProfile(pInfo);
            TestDataBase data = new Pro_TemperatureSwitch_TestData(this.CalRecord.UUTInfo, this.CalRecord.TestConfiguration.Profile, GlobalParam.Instance.PressureSensor.Accuracy);
            data.DataType = dataType;
            data.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(pInfo.Resolution);
            data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;
            data.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            data.Profile = this.CalRecord.TestConfiguration.Profile;

            this.InitilizeProfile(data);
            this.InitialTestItem(data);
            return data;
        }

        /// <summary>
        /// Initial test item.(No point have been initialize),such as the count of points which need to test.
        /// </summary>
        /// <param name="testdata"></param>
        private void InitialTestItem(TestDataBase testdata)
        {
            // Null data is ignored, so callers can pass as-found and as-left data without
            // checking.
            if (testdata == null) return;
            Pro_TemperatureSwitchGaugeInfo dialInfo = this.CalRecord.UUTInfo as Pro_TemperatureSwitchGaugeInfo;

            ObservableCollection<CalibrationItem> result = new ObservableCollection<CalibrationItem>();
            // Without stored items, the configuration's items for the current service condition
            // are used and a binary serialize-deserialize round trip of them is stored on the
            // record; later calls then filter that stored list. With neither list, an empty set is
            // used.
            if (this.CalRecord.CalibrationInfo.CalibrationItemConfig == null)
            {
                if (this.CalRecord.UUTConfiguration.CalibrationItemList != null)
                {
                    result = new ObservableCollection<CalibrationItem>(this.CalRecord.UUTConfiguration.CalibrationItemList.Where(t => t.ServiceCondition == dialInfo.ServiceCondition));
                    this.CalRecord.CalibrationInfo.CalibrationItemConfig = (ObservableCollection<CalibrationItem>)SerializerFactory.BinaryDeserialize(null, SerializerFactory.BinarySerialize(result));
                }
            }
            else
            {
                result = new ObservableCollection<CalibrationItem>(this.CalRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.ServiceCondition == dialInfo.ServiceCondition));
            }

            // Only temperature switch test data receives the items; other data types are left
            // unchanged.
            Pro_TemperatureSwitch_TestData pswitch = testdata as Pro_TemperatureSwitch_TestData;
            if (pswitch != null)
            {
                pswitch.InitialCalibrationItems(result);
            }
        }

        /// <summary>
        /// Reuses the current test data's profile when it is a temperature switch profile,
        /// otherwise starts a new one, copies in the UUT's input range, unit and configuration, and
        /// returns what the profile view model produces from it.
        /// </summary>
        private Pro_TemperatureSwitchCalibrationProfile InitializeProfile(Pro_TemperatureSwitchGaugeInfo pInfo)
        {
            Pro_TemperatureSwitchCalibrationProfile profile = new Pro_TemperatureSwitchCalibrationProfile();
            if (this.CalRecord.TestData != null && this.CalRecord.TestData.Profile != null && this.CalRecord.TestData.Profile is Pro_TemperatureSwitchCalibrationProfile)
            {
                profile = this.CalRecord.TestData.Profile as Pro_TemperatureSwitchCalibrationProfile;
            }

            profile.InputSignalURV = pInfo.InputSignalURV;
            profile.InputSignalLRV = pInfo.InputSignalLRV;
            // The UUT info's input signal unit must be set, since its Display text is read here.
            profile.InputSignalUnit = pInfo.InputSignalUnit.Display;
            profile.UUTConfiguration = this.CalRecord.UUTConfiguration;
            Pro_TemperatureSwitchesProfileViewModel pressureSwitchesProfileViewModel = new Pro_TemperatureSwitchesProfileViewModel(profile);
            profile = pressureSwitchesProfileViewModel.GetCalibrationProfile() as Pro_TemperatureSwitchCalibrationProfile;
            
            return profile;
        }

        /// <summary>
        /// Re-initializes the data's own profile when it is temperature switch data, makes that
        /// profile the configuration profile, then resets the switch-cycle columns and hides the
        /// no-pass expander.
        /// </summary>
        protected override void InitilizeProfile(TestDataBase data)
        {
            if (data == null) return;
            Pro_TemperatureSwitch_TestData pswitch = data as Pro_TemperatureSwitch_TestData;

            if (pswitch != null)
            {
                pswitch.InitilizeProfile(true);
            }
            this.CalRecord.TestConfiguration.Profile = data.Profile;

            this.IsShowSwitchCycle1Data = true;
            this.IsShowSwitchCycle2Data = this.IsShowSwitchCycle3Data = false;
            if (this.CalRecord.TestConfiguration.Profile is Pro_TemperatureSwitchCalibrationProfile)
            {
                // Same rule as FormLoad: 3 shows all cycles, 2 shows the first two, other values
                // show only cycle 1.
                if ((this.CalRecord.TestConfiguration.Profile as Pro_TemperatureSwitchCalibrationProfile).SwitchCycle == 3)
                {
                    this.IsShowSwitchCycle2Data = this.IsShowSwitchCycle3Data = this.IsShowSwitchCycle1Data = true;
                }
                else if ((this.CalRecord.TestConfiguration.Profile as Pro_TemperatureSwitchCalibrationProfile).SwitchCycle == 2)
                {
                    this.IsShowSwitchCycle3Data = false;
                    this.IsShowSwitchCycle2Data = this.IsShowSwitchCycle1Data = true;
                }
            }

            this.IsShowNoPassExpander = false;
        }

        /// <summary>
        /// Rebuilds whichever of the as-found and as-left data exist, leaving a missing set null.
        /// </summary>
        private void RedoInitializeTestData(bool initialAllInfo)
        {
            if (this.CalRecord.AsFoundData != null)
            {
                this.CalRecord.AsFoundData = this.InitializeData(this.CalRecord.AsFoundData, initialAllInfo);
            }

            if (this.CalRecord.AsLeftData != null)
            {
                this.CalRecord.AsLeftData = this.InitializeData(this.CalRecord.AsLeftData, initialAllInfo);
            }
        }

        /// <summary>
        /// Runs every check instead of stopping at the first, appending one line per problem to the
        /// base message and returning false if the base check or any check here fails.
        /// </summary>
        public override bool ValidBaseInfo(ref string errorMessage)
        {
            bool isPass = true;
            isPass = base.ValidBaseInfo(ref errorMessage);
            Pro_TemperatureSwitchGaugeInfo pInfo = this.CalRecord.UUTInfo as Pro_TemperatureSwitchGaugeInfo;

            if (string.IsNullOrEmpty(pInfo.UUTName))
            {
                isPass = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_UUTNAME") +
                                LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }

            if (pInfo.ServiceCondition == ServiceConditionType.Unknown)
            {
                isPass = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_USECONDITION") +
                LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }

            // Skipped when either bound is NaN. Otherwise it fails when both bounds are at or
            // below zero or the lower bound is not below the upper; e.g. -50..0 and 100..50 fail,
            // while -50..150 passes.
            if (!(double.IsNaN(pInfo.InputSignalLRV) || double.IsNaN(pInfo.InputSignalURV)) && ((pInfo.InputSignalLRV <= 0 && pInfo.InputSignalURV <= 0) || pInfo.InputSignalLRV >= pInfo.InputSignalURV))
            {
                isPass = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE") +
                LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }

            // Resolution must be a positive number; NaN, 0 and negatives each fail.
            if (double.IsNaN(pInfo.Resolution) || pInfo.Resolution <= 0)
            {
                isPass = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_RESOLUTION") +
                LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }

            return isPass;
        }

        /// <summary>
        /// A new service condition only reloads the calibration items; the test data itself is not
        /// rebuilt.
        /// </summary>
        private void ServiceConditionSelectionChanged()
        {
            this.InitialTestItem(this.CalRecord.AsFoundData);
            this.InitialTestItem(this.CalRecord.AsLeftData);
        }

        /// <summary>
        /// Rebuilds all test data for new and saved records alike, since the digit counts depend on
        /// the resolution.
        /// </summary>
        private void ResolutionSelectionChanged()
        {
            if (this.CalRecord.UUTInfo == null) return;

            RedoInitializeTestData(true);
        }

        private void RangeTextChanged()
        {
            // Only new records rebuild on range edits, so editing a saved record's range keeps its
            // entered data.
            if (this.IsNew)
            {
                this.RedoInitializeTestData(true);
            }
        }

        /// <summary>
        /// Get the validate types of signals.
        /// </summary>
        /// <returns></returns>
        public List<UUTType> GetSignalTypesList()
        {
            // All is used here only to iterate: both lambdas return true, so every sub type of the
            // three temperature UUT types is appended, in the order the IDs are listed.
            List<UUTType> allSignalTypes = new List<UUTType>();
            new uint[] { 200000, 200100, 200200 }.All(uutTypeID =>
            {
                UUTTypeHelper.GetTemperatureUUTType((int)uutTypeID).SubUUTTypeList.All(graduationType =>
                {
                    allSignalTypes.Add(graduationType);
                    return true;
                });
                return true;
            });
            return allSignalTypes;
        }

        /// <summary>
        /// Sets the horizontal axis from the input range and the vertical axis from fixed
        /// arguments, then fills each chart only when its data has a Pass or UnPass result and at
        /// least one point has a nonzero tolerance.
        /// </summary>
        public override void RefreshErrorLineData()
        {
            this.IsShowErrorLineDataLable = DomainModel.TestConfiguration.GlobalParam.Instance.IsShowErrorLineDataLable;
            var currentUUT = this.CalRecord.UUTInfo as Pro_TemperatureSwitchGaugeInfo;
            this.SetHorizontalByRange(currentUUT.InputSignalURV, currentUUT.InputSignalLRV);

            // With up 1, down 0 and resolution 1: tol is 0.01, per is 1, so the vertical range is
            // -2.2 to 2.2 whatever the UUT's range.
            this.SetVerticalRangeByAccuracy(1, 0, 1);

            if (this.CalRecord.AsFoundData != null)
            {
                var status = this.CalRecord.AsFoundData.IsPass();
                // Data still in calibration, or with any status other than Pass or UnPass, gets no
                // chart.
                if (status != CalibrationRecordTestItemStatus.Pass && status != CalibrationRecordTestItemStatus.UnPass)
                {
                    this.AsFoundChartPoint = null;
                }
                else
                {
                    var data = this.CalRecord.AsFoundData as Pro_TemperatureSwitch_TestData;
                    this.AsFoundChartTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_TITLE_WITHDATATYPE"), LanguageHelper.Instance.GetString(UUTTypeHelper.GetUUTType(data.UUTInfo.UUTType.UUTTypeID).ResxName), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ASFOUNDDATA"));

                    // Both unit strings stay empty, so the axis headers are built with a blank
                    // unit.
                    var unitStr = string.Empty;

                    var verticalHeaderUnitStr = string.Empty;

                    this.AsFoundChartHorTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_HORITIALHEADER"), unitStr);
                    this.AsFoundChartVerTitle = this.CombineVerticalHeader(verticalHeaderUnitStr);
                    var tempData = Pro_TemperatureSwitch_TestData.GetChartPointList(data);
                    // All returns true for an empty list, so an empty point list also clears the
                    // chart, as does one where every tolerance is zero.
                    if (tempData.All(p => p.Tolerance == 0)) this.AsFoundChartPoint = null;
                    else this.AsFoundChartPoint = tempData;
                }
            }
            else
            {
                this.AsFoundChartPoint = null;
            }

            if (this.CalRecord.AsLeftData != null)
            {
                var status = this.CalRecord.AsLeftData.IsPass();
                if (status != CalibrationRecordTestItemStatus.Pass && status != CalibrationRecordTestItemStatus.UnPass)
                {
                    this.AsLeftChartPoint = null;
                }
                else
                {
                    var data = this.CalRecord.AsLeftData as Pro_TemperatureSwitch_TestData;
                    // Same title scheme as as-found data, with the as-left label as the data type.
                    this.AsLeftChartTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_TITLE_WITHDATATYPE"), LanguageHelper.Instance.GetString(UUTTypeHelper.GetUUTType(data.UUTInfo.UUTType.UUTTypeID).ResxName), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_AsLeftDATA"));
                    var unitStr = string.Empty;
                    var verticalHeaderUnitStr = string.Empty;

                    this.AsLeftChartHorTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_HORITIALHEADER"), unitStr);
                    this.AsLeftChartVerTitle = this.CombineVerticalHeader(verticalHeaderUnitStr);
                    var tempData = Pro_TemperatureSwitch_TestData.GetChartPointList(data);
                    if (tempData.All(p => p.Tolerance == 0)) this.AsLeftChartPoint = null;
                    else this.AsLeftChartPoint = tempData;
                }
            }
            else
            {
                this.AsLeftChartPoint = null;
            }
        }

        /// <summary>
        /// Sets the current, minimum and maximum vertical ranges to the same bounds, symmetric
        /// about zero.
        /// </summary>
        public void SetVerticalRangeByAccuracy(double up, double down, double resolution)
        {
            // When up equals down, up - down is zero, so tol is 0 and tol / (up - down)
            // is 0 / 0, which is NaN; Math.Abs keeps NaN, so per and both range ends come out NaN.
            // With up 100, down 0 and resolution 1, tol is 1, per is 1, and the range is -2.2 to
            // 2.2.
            double tol = Math.Abs(up - down) * resolution * 0.01; //设定Chart最大和最小点的差距为0.01
            // Whenever up differs from down, this works out to the absolute value of resolution,
            // so the bounds end up at plus and minus 2.2 times the resolution.
            double per = Math.Abs(tol / (up - down) * 100);
            Range<double> tempRange = new Range<double>(0 - per, per);

            this.VerticalRange = new Range<double>(tempRange.Min * 2.2, tempRange.Max * 2.2);
            this.MinVerticalRange = new Range<double>(tempRange.Min * 2.2, tempRange.Max * 2.2);
            this.MaxVerticalRange = new Range<double>(tempRange.Min * 2.2, tempRange.Max * 2.2);
        }

        /// <summary>
        /// Only temperature switch test data is padded; any other data type is left unchanged.
        /// </summary>
        public override void SetDefaultValue(TestDataBase testData)
        {
            Pro_TemperatureSwitch_TestData data = testData as Pro_TemperatureSwitch_TestData;
            if (data != null)
            {
                data.PaddingTestData();
            }
        }

        #endregion
    }
}
