/*
 * Builds and edits calibration records for a temperature controller and backs the WPF data-entry
 * view for them. A new record starts in InitializeCalibrationRecord, which copies UUT info,
 * profile and devices from the last record of the same UUT type when one exists. It then builds
 * the UUT info, test program configuration, calibration info and as-found data, in that order. An
 * existing record goes through CreateByCalibrationRecord instead, which rebinds its stored values
 * to the lookup lists built in the constructor. Changes in the view, such as service condition,
 * resolution or range edits, rebuild the profile and test items through InitializeData,
 * InitilizeProfile and InitialTestItem. The view model also drives the error chart ranges and the
 * listing and export of images of readings attached to set points.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Collections.ObjectModel;
using Selbera.Domain;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.Util;
using Cal2.MetrologyBase;
using Cal2.DomainModel;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Business.Base;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.ProcessNew;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2Chart.Helper;
using Microsoft.Research.DynamicDataDisplay.Charts;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.UUT.ViewModels.Profile;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.Wpf.Modules.DataProgramBase.DataStruct;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Business.Base.InstrumentRecognizer;
using Unit = Selbera.Domain.Unit;

namespace Cal2.Wpf.Modules.ProcessDataProgram.ViewModels
{
    /// <summary>
    /// NonShared gives every importer its own instance, so the per-record state held here
    /// (CalRecord, the selected grid rows and the visibility flags) is never shared between two
    /// open views.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2DataProgram_ProcessTemperatureControllerVM")]
    public class Pro_TemperatureControllerDataProgramViewModel : DataProgramViewModelBase
    {
        #region Properties

        /// <summary>
        /// This view name is also passed to each Manage…CommandTM built in
        /// InitializeCalibrationRecord and CreateByCalibrationRecord.
        /// </summary>
        public override string View
        {
            get { return "Cal2UI_ProcessDataProgram_TemperaturenController_DataProgramView"; }
        }

        /// <summary>
        /// Window caption, set from a localized string: one text for a new record and another for
        /// editing an existing one.
        /// </summary>
        private string _Title;
        public string Title
        {
            get { return _Title; }
            set { this.SetPropertyValue<string>(ref this._Title, value, () => this.Title); }
        }

        /// <summary>
        /// The four Manage…CommandTM properties stay null until InitializeCalibrationRecord or
        /// CreateByCalibrationRecord runs, because each command is built from the CalRecord that
        /// those methods assign.
        /// </summary>
        private ManageUUTInfoCommandTM _ManageUUTInfoCommand;
        public ManageUUTInfoCommandTM ManageUUTInfoCommand
        {
            get { return _ManageUUTInfoCommand; }
            set { this.SetPropertyValue<ManageUUTInfoCommandTM>(ref this._ManageUUTInfoCommand, value, () => this.ManageUUTInfoCommand); }
        }

        private ManageStandardCommandTM _ManageStandardCommand;
        public ManageStandardCommandTM ManageStandardCommand
        {
            get { return _ManageStandardCommand; }
            set { this.SetPropertyValue<ManageStandardCommandTM>(ref this._ManageStandardCommand, value, () => this.ManageStandardCommand); }
        }

        private ManageLabInfoCommandTM _ManageLabInfoCommand;
        public ManageLabInfoCommandTM ManageLabInfoCommand
        {
            get { return _ManageLabInfoCommand; }
            set { this.SetPropertyValue<ManageLabInfoCommandTM>(ref this._ManageLabInfoCommand, value, () => this.ManageLabInfoCommand); }
        }

        private ManageTestDataCommandTM _ManageTestDataCommand;
        public ManageTestDataCommandTM ManageTestDataCommand
        {
            get { return _ManageTestDataCommand; }
            set { this.SetPropertyValue<ManageTestDataCommandTM>(ref this._ManageTestDataCommand, value, () => this.ManageTestDataCommand); }
        }

        /// <summary>
        /// Filled once in the constructor. The service condition on the UUT info is swapped for the
        /// matching instance from this list by ID, so the view's selection matches one of its
        /// items.
        /// </summary>
        private List<ServiceConditionType> _ServiceConditionList;
        public List<ServiceConditionType> ServiceConditionList
        {
            get { return _ServiceConditionList; }
            set { this.SetPropertyValue<List<ServiceConditionType>>(ref this._ServiceConditionList, value, () => this.ServiceConditionList); }
        }

        private List<Unit> _InputSignalUnitsList;
        public List<Unit> InputSignalUnitsList
        {
            get { return _InputSignalUnitsList; }
            set { this.SetPropertyValue<List<Unit>>(ref this._InputSignalUnitsList, value, () => this.InputSignalUnitsList); }
        }

        /// <summary>
        /// Every sub-type of the three temperature UUT types, built by GetSignalTypesList. Its
        /// first entry is the default input signal type of a new UUT.
        /// </summary>
        private List<UUTType> _InputSignalTypesList;
        public List<UUTType> InputSignalTypesList
        {
            get { return _InputSignalTypesList; }
            set { this.SetPropertyValue<List<UUTType>>(ref this._InputSignalTypesList, value, () => this.InputSignalTypesList); }
        }

        /// <summary>
        /// Resolution choices as powers of ten, from 1 down to 0.00001. Picking one runs
        /// ResolutionSelectionChanged, which rebuilds the test data.
        /// </summary>
        private ObservableCollection<double> _ResolutionList;
        public ObservableCollection<double> ResolutionList
        {
            get { return _ResolutionList; }
            set { this.SetPropertyValue<ObservableCollection<double>> (ref this._ResolutionList, value, () => this.ResolutionList); }
        }

        private List<double> _AccurateLevelList;
        public List<double> AccurateLevelList
        {
            get { return _AccurateLevelList; }
            set { this.SetPropertyValue<List<double>>(ref this._AccurateLevelList, value, () => this.AccurateLevelList); }
        }

        private ObservableCollection<AccuracyType> _AccuracyTypeList;
        public ObservableCollection<AccuracyType> AccuracyTypeList
        {
            get { return _AccuracyTypeList; }
            set { this.SetPropertyValue<ObservableCollection<AccuracyType>>(ref this._AccuracyTypeList, value, () => this.AccuracyTypeList); }
        }

        /// <summary>
        /// Set from NoPassContent after a successful Calculate, and cleared whenever the profile is
        /// reinitialized or a new calibration starts.
        /// </summary>
        private bool _IsShowNoPassContent;
        public bool IsShowNoPassContent
        {
            get { return _IsShowNoPassContent; }
            set { this.SetPropertyValue<bool>(ref this._IsShowNoPassContent, value, () => this.IsShowNoPassContent); }
        }

        private bool _IsShowNoPassExpander;
        public bool IsShowNoPassExpander
        {
            get { return _IsShowNoPassExpander; }
            set { this.SetPropertyValue<bool>(ref this._IsShowNoPassExpander, value, () => this.IsShowNoPassExpander); }
        }

        /// <summary>
        /// The three cycle flags follow Profile.Cycles: 3 shows all cycles, 2 shows cycles 1 and 2,
        /// and any other value, including 0, shows only cycle 1.
        /// </summary>
        private bool _IsShowCycle1Data;
        public bool IsShowCycle1Data
        {
            get { return _IsShowCycle1Data; }
            set { this.SetPropertyValue<bool>(ref this._IsShowCycle1Data, value, () => this.IsShowCycle1Data); }
        }

        private bool _IsShowCycle2Data;
        public bool IsShowCycle2Data
        {
            get { return _IsShowCycle2Data; }
            set { this.SetPropertyValue<bool>(ref this._IsShowCycle2Data, value, () => this.IsShowCycle2Data); }
        }

        private bool _IsShowCycle3Data;
        public bool IsShowCycle3Data
        {
            get { return _IsShowCycle3Data; }
            set { this.SetPropertyValue<bool>(ref this._IsShowCycle3Data, value, () => this.IsShowCycle3Data); }
        }

        /// <summary>
        /// ActivateCommand runs FormLoad when the view activates. The other commands route view
        /// selection and text events to the private handlers further down.
        /// </summary>
        public IDelegateCommand ActivateCommand { get; private set; }
        public IDelegateCommand PressureSensorTypeSelectionChangedCommand { get; private set; }
        public IDelegateCommand ResolutionSelectionChangedCommand { get; private set; }
        public IDelegateCommand ServiceConditionSelectionChangedCommand { get; private set; }
        public IDelegateCommand RangeTextChangedCommand { get; private set; }
        public IDelegateCommand CalTypeSelectionChangedCommand { get; private set; }
        /// <summary>
        /// These two take the grid's SelectionChangedEventArgs, so the handlers can read the newly
        /// selected row from AddedItems.
        /// </summary>
        public IDelegateCommand OnAsFoundDataGridSelectionChangedCommand { get; set; }
        public IDelegateCommand OnAsLeftDataGridSelectionChangedCommand { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Fills the lookup lists that later steps read, InitializeUUTBaseInfo and
        /// CreateByCalibrationRecord among them, so it has to finish before any record is loaded.
        /// </summary>
        public Pro_TemperatureControllerDataProgramViewModel()
        {
            // The MEF field import is satisfied after the constructor returns, so this null is
            // replaced once the part is composed. The commands built later get the imported
            // instance.
            this._uiVisualizer = null;
            this.selectedAsFoundSetPointData = default(Pro_SetPointData_Base);
            this.selectedAsLeftSetPointData = default(Pro_SetPointData_Base);

            this.ActivateCommand = new Windows.Mvvm.DelegateCommand(this.FormLoad);
            this.ResolutionSelectionChangedCommand = new Windows.Mvvm.DelegateCommand(this.ResolutionSelectionChanged);
            this.ServiceConditionSelectionChangedCommand = new Windows.Mvvm.DelegateCommand(this.ServiceConditionSelectionChanged);
            this.RangeTextChangedCommand = new Windows.Mvvm.DelegateCommand(this.RangeTextChanged);
            // Generic delegate commands, so the grid passes its event arguments straight through
            // to the handlers.
            this.OnAsFoundDataGridSelectionChangedCommand = new DelegateCommand<System.Windows.Controls.SelectionChangedEventArgs>(this.OnAsFoundDataGridSelectionChanged);
            this.OnAsLeftDataGridSelectionChangedCommand = new DelegateCommand<System.Windows.Controls.SelectionChangedEventArgs>(this.OnAsLeftDataGridSelectionChanged);

            this.ServiceConditionList = ServiceConditionType.GetServiceConditionType();
            this.InputSignalTypesList = this.GetSignalTypesList();
            // Six resolutions, each one tenth of the previous, starting at 1.
            this.ResolutionList = new ObservableCollection<double> { 1, 0.1, 0.01, 0.001, 0.0001, 0.00001 };
            this.InputSignalUnitsList = RTDSignalType.GetTemperatureList();
            this.AccurateLevelList = new List<double> { 0.1, 0.2, 0.3, 0.5, 1.0 };
            this.AccuracyTypeList = new ObservableCollection<AccuracyType> { AccuracyType.FullSpan, AccuracyType.FixedValue };
        }

        #endregion

        #region ICommand

        /// <summary>
        /// Injected by MEF. It is passed to every Manage…CommandTM, which presumably uses it to
        /// open dialogs.
        /// </summary>
        [Import]
        IUIVisualizer _uiVisualizer;

        #endregion

        /// <summary>
        /// Last row picked in the as-found and as-left grids. Both stay at the default until a grid
        /// selection adds an item, and PrepareAs…ShowReadingImage reads them.
        /// </summary>
        Pro_SetPointData_Base selectedAsFoundSetPointData;
        Pro_SetPointData_Base selectedAsLeftSetPointData;

        #region Method

        /// <summary>
        /// Sets up a new record. It prefers data from the last calibration of the same UUT type and
        /// falls back to fresh defaults. The order of the steps matters: UUT info first, then test
        /// configuration and calibration info built from it, then the record fields, then commands
        /// that capture the record, and last the as-found data, which reads the record's UUT info
        /// and configuration.
        /// </summary>
        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            this.Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PRO_NEWTEMPERATURECONTROLLERRECORD");

            // The localized title is set before the base initialization runs.
            base.InitializeCalibrationRecord(record);

            UUTConfiguration uutConfiguration = record.UUTConfiguration;

            CalibrationInfo calInfo = new CalibrationInfo();
            calInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>();
            calInfo.MeasurementStandarList = new ObservableCollection<MeasurementStandardInfo>();

            TestProgramConfiguration testProgramConfiguration = new TestProgramConfiguration();

            UUTBaseInfo uutBaseInfo = new Pro_TemperatureControllerInfo();
            CalibrationProfileBase profile = new CalibrationProfileBase();

            bool IsExistLast = false;
            CalibrationRecord lastCalRecord = null;
            // A failed lookup is handed to ExceptionHelper and is not rethrown, so setup goes on
            // as if no earlier record existed.
            try
            {
                lastCalRecord = CalibrationDataDAO.GetLastCalibrationDataByUUTTypeID(uutConfiguration.UUTTypeID, uutConfiguration.ID);
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e);
            }
            // Reuses the last record's UUT info, profile and device list. The UUT type is reloaded
            // by its ID, the verifier is set to the logged-in user and the calibration date to
            // now, so only the settings carry over and not who calibrated or when.
            if (lastCalRecord != null)
            {
                uutBaseInfo = lastCalRecord.UUTInfo;
                uutBaseInfo.UUTType = UUTTypeHelper.GetUUTType(lastCalRecord.UUTInfo.UUTType.UUTTypeID);

                profile = lastCalRecord.TestData.Profile;
                profile.Verifier = GlobalParam.Instance.LoginUser.FullName;
                profile.CalibrationDate = DateTime.Now;

                calInfo.CalibrationDeviceList = lastCalRecord.CalibrationInfo.CalibrationDeviceList;

                IsExistLast = true;
            }

            /* initialize uut info */
            uutBaseInfo = this.InitializeUUTBaseInfo(uutBaseInfo, uutConfiguration, IsExistLast);

            #region initialize testProgramConfiguration

            // Wraps the new record, its UUT configuration, the UUT info and the chosen profile
            // (copied or empty) into the test program configuration.
            testProgramConfiguration = this.InitializeTestProgramConfiguration(testProgramConfiguration, record, uutConfiguration, uutBaseInfo, profile);

            #endregion

            #region initialize calInfo

            // Builds the record numbers, norms, dates, environment and lab for this UUT info. The
            // dates are computed from the current time.
            calInfo = this.InitializeCalibrationInfo(calInfo, uutConfiguration, uutBaseInfo);

            #endregion

            #region initialize calRecord

            // Record-level fields are written only here, after each part has been built in local
            // variables.
            this.CalRecord = record;
            this.CalRecord.CalibrationInfo = new CalibrationInfo();
            this.CalRecord.CalibrationInfo = calInfo;
            this.CalRecord.TestConfiguration = new TestProgramConfiguration();
            this.CalRecord.TestConfiguration = testProgramConfiguration;

            // UUTInfo and TestConfiguration have to be on CalRecord before the test data below,
            // because InitializeData reads both from CalRecord.
            this.CalRecord.UUTInfo = uutBaseInfo;

            #endregion

            #region Manage Commands

            // Every command receives the same CalRecord reference, so edits made through their
            // dialogs change this record directly.
            this.ManageUUTInfoCommand = new ManageUUTInfoCommandTM(this._uiVisualizer, this.CalRecord, this.View);
            this.ManageLabInfoCommand = new ManageLabInfoCommandTM(this._uiVisualizer, this.CalRecord, this.View);
            this.ManageStandardCommand = new ManageStandardCommandTM(this._uiVisualizer, this.CalRecord, this.View);
            this.ManageTestDataCommand = new ManageTestDataCommandTM(this);

            // The measurement standard command is also given the UUT type ID from the record's UUT
            // configuration.
            this.ManageMeasurementStandarInfoCommand = new Modules.DataProgramBase.ViewModels.ManageMeasurementStandardInfoCommandTM(this._uiVisualizer, this.CalRecord, View, this.CalRecord.UUTConfiguration.UUTTypeID);

            #endregion

            #region Initilize TestData

            // The object built here only carries its DataType into InitializeData. With
            // initialAllInfo true, InitializeData rebuilds the profile and replaces the object,
            // keeping that DataType.
            this.CalRecord.AsFoundData = new Pro_TemperatureController_TestData(this.CalRecord.UUTInfo, this.CalRecord.TestConfiguration.Profile, new AccuracyGradesSetting());
            this.CalRecord.AsFoundData = InitializeData(this.CalRecord.AsFoundData, true);
            ((Pro_TemperatureController_TestData)this.CalRecord.AsFoundData).IsAllValueCalculatedValid = false;

            #endregion
        }

        /// <summary>
        /// Returns the UUT info for a new record. Without a last record it always starts from a
        /// freshly initialized Pro_TemperatureControllerInfo and ignores x. In every case it resets
        /// the service condition to the global default and resolves the input signal type.
        /// </summary>
        UUTBaseInfo InitializeUUTBaseInfo(UUTBaseInfo x, UUTConfiguration uutConfiguration, bool IsExistLast)
        {
            UUTBaseInfo uutBaseInfo = new UUTBaseInfo();
            if (x != null)
            {
                uutBaseInfo = x;
            }

            // When IsExistLast is false, any x passed in is dropped in favor of a fresh,
            // initialized object.
            if (IsExistLast == false)
            {
                uutBaseInfo = new Pro_TemperatureControllerInfo();

                ((Pro_TemperatureControllerInfo)uutBaseInfo).Initialization();
            }

            // An input signal type that is already set is reloaded through UUTTypeHelper by its
            // ID, so a type copied from the last record is replaced by the current definition. A
            // missing one takes the first entry of InputSignalTypesList, or null if that list is
            // empty.
            Pro_TemperatureControllerInfo temperatureControllerInfo = uutBaseInfo as Pro_TemperatureControllerInfo;
            temperatureControllerInfo.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
            if (temperatureControllerInfo.InputSignalType == null)
                temperatureControllerInfo.InputSignalType = this.InputSignalTypesList.FirstOrDefault();
            else
                temperatureControllerInfo.InputSignalType = UUTTypeHelper.GetTemperatureSubUUTType(temperatureControllerInfo.InputSignalType.UUTTypeID);

            /***********************************************
             * initialize configuration uut
             ***********************************************/

            if (temperatureControllerInfo.UUT == null)
            {
                // An empty UUT object is created so later code can read UUT members without a null
                // check.
                temperatureControllerInfo.UUT = new Cal2.DomainModel.UUT();
            }

            return uutBaseInfo;
        }

        /// <summary>
        /// Fills calibration info for a new record. Norms come from the UUT configuration, dates
        /// are computed from now, and the environment, verifier and default lab come from global
        /// state. Audit and upload fields are cleared.
        /// </summary>
        CalibrationInfo InitializeCalibrationInfo(CalibrationInfo x, UUTConfiguration uutTConfiguration, UUTBaseInfo uutBaseInfo)
        {
            CalibrationInfo calInfo = new CalibrationInfo();
            if (x != null)
            {
                calInfo = x;
            }

            // Each norm on the configuration is wrapped in a new SerializableIndustryNorm. The
            // list is always recreated, so norms on a reused CalibrationInfo are replaced.
            calInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
            if (uutTConfiguration.IndustryNorms != null)
            {
                for (int i = 0; i < uutTConfiguration.IndustryNorms.ToList().Count; i++)
                {
                    SerializableIndustryNorm temp = new SerializableIndustryNorm(uutTConfiguration.IndustryNorms.ToList()[i]);
                    calInfo.IndustryNormList.Add(temp);
                }
            }
            // The first norm becomes the record's code and name. With no norms, both keep whatever
            // values they had.
            if (calInfo.IndustryNormList != null && calInfo.IndustryNormList.Count > 0)
            {
                calInfo.IndustryNormCode = calInfo.IndustryNormList[0].Code;
                calInfo.IndustryNormName = calInfo.IndustryNormList[0].Name;
            }

            // The record number is set from the UUT info before the certificate number is blanked.
            SetRecordNo(calInfo, uutBaseInfo);

            calInfo.CertificateNo = "";

            // DueDate reads CalIntervalValue.Value, so the interval has to be filled by
            // InitializeCalibrationInterval first. The due date is the calibration date (now) plus
            // that interval in the chosen date unit.
            base.InitializeCalibrationInterval(calInfo, uutBaseInfo);
            calInfo.CalibrationDate = DateTime.Now;
            calInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
            calInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(calInfo.CalibrationDate, calInfo.CalIntervalValue.Value, calInfo.CalIntervalDateTypeObject);
            calInfo.VerificationDate = null;
            calInfo.ReceivedDate = uutBaseInfo.ReceivedDate;
            // The environment values are written into calInfo by the data access call.
            GlobalDAO.GetEnvironmentInfo(calInfo);

            calInfo.Verifier = GlobalParam.Instance.LoginUser.FullName;
            calInfo.Auditor = null;
            calInfo.AuditStatus = null;
            calInfo.UploadStatus = null;
            calInfo.UploadDate = null;

            // The lab is the default lab of the logged-in user as verifier.
            calInfo.LabInfo = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);

            // The whole item list of the configuration is copied here. InitialTestItem filters it
            // by service condition later.
            if (base.CalRecord.UUTConfiguration.CalibrationItemList != null)
                calInfo.CalibrationItemConfig = new ObservableCollection<CalibrationItem>(base.CalRecord.UUTConfiguration.CalibrationItemList);

            calInfo.BusinessType = BusinessType.Calibration;

            return calInfo;
        }

        /// <summary>
        /// Puts the record into a fresh test program configuration. The configuration's UUT type is
        /// replaced only when CurrentUUTType is set. A null profile leaves an empty
        /// CalibrationProfileBase.
        /// </summary>
        TestProgramConfiguration InitializeTestProgramConfiguration(TestProgramConfiguration x, CalibrationRecord calibrationRecord, UUTConfiguration uutConfiguration, UUTBaseInfo uutBaseInfo, CalibrationProfileBase profile)
        {
            TestProgramConfiguration _TestProgramConfiguration = new TestProgramConfiguration();
            if (x != null)
            {
                _TestProgramConfiguration = x;
            }

            /***********************************************
             *initialize testProgramConfiguration
             ***********************************************/
            _TestProgramConfiguration.Profile = new CalibrationProfileBase();
            if (profile != null)
            {
                _TestProgramConfiguration.Profile = profile;
            }
            // The configuration points back to the record being built as its only calibration
            // record and to the UUT info as its only UUT object.
            _TestProgramConfiguration.CalibrationRecords = new ObservableCollection<CalibrationRecord> { calibrationRecord };
            _TestProgramConfiguration.Configuration = uutConfiguration;
            if (uutConfiguration.CurrentUUTType != null)
            {
                _TestProgramConfiguration.UUTType = uutConfiguration.CurrentUUTType;
            }
            // Marks the program as opened from the data center.
            _TestProgramConfiguration.CallEntry = TestProgramConfiguration.TestProgramCallEntry.DataCenter;
            _TestProgramConfiguration.UUTObjects = new ObservableCollection<UUTBaseInfo> { uutBaseInfo };

            return _TestProgramConfiguration;
        }

        /// <summary>
        /// Loads an existing record for editing. It repairs a missing test configuration or
        /// business type, rebinds the service condition, UUT type and input signal type to the
        /// current lookups, links the test data to the record's UUT info, rebuilds the commands,
        /// and decides whether the reading-image export buttons are shown.
        /// </summary>
        public override void CreateByCalibrationRecord(CalibrationRecord record)
        {
            // With IsNew false, RangeTextChanged no longer rebuilds the test data, so stored
            // readings survive range edits.
            this.IsNew = false;

            this.Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PRO_EDITTEMPERATURECONTROLLERRECORD");

            this.CalRecord = record;

            /* initialize testData */
            if (this.CalRecord.TestConfiguration == null)
            {
                // A record saved without a configuration gets a minimal one that points back to
                // itself, with an empty profile.
                this.CalRecord.TestConfiguration = new TestProgramConfiguration();

                this.CalRecord.TestConfiguration.CalibrationRecords = new ObservableCollection<CalibrationRecord> { this.CalRecord };
                this.CalRecord.TestConfiguration.Configuration = this.CalRecord.UUTConfiguration;
                this.CalRecord.TestConfiguration.UUTType = this.CalRecord.UUTConfiguration.CurrentUUTType;
                this.CalRecord.TestConfiguration.Profile = new CalibrationProfileBase();
            }

            // A record with an Unknow business type is treated as a verification.
            if (this.CalRecord.CalibrationInfo.BusinessType == BusinessType.Unknow)
                this.CalRecord.CalibrationInfo.BusinessType = BusinessType.Verification;

            if (this.CalRecord.CalibrationInfo.IndustryNormList != null && this.CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                this.CalRecord.CalibrationInfo.IndustryNormCode = this.CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                this.CalRecord.CalibrationInfo.IndustryNormName = this.CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }

            Pro_TemperatureControllerInfo pInfo = this.CalRecord.UUTInfo as Pro_TemperatureControllerInfo;
            // Swaps the stored service condition for the list instance with the same ID, if one
            // exists.
            for (int i = 0; i < ServiceConditionList.Count; i++)
            {
                if (pInfo.ServiceCondition.ID == ServiceConditionList[i].ID)
                {
                    pInfo.ServiceCondition = ServiceConditionList[i];
                    break;
                }
            }
            // An Unknown condition falls back to the global default by ID. Otherwise it is looked
            // up by ID once more. Either lookup gives null when no list entry matches.
            if (pInfo.ServiceCondition == ServiceConditionType.Unknown && ServiceConditionList != null)
            {
                pInfo.ServiceCondition = ServiceConditionList.Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault();
            }
            else
            {
                pInfo.ServiceCondition = ServiceConditionList.Where(t => t.ID == pInfo.ServiceCondition.ID).FirstOrDefault();
            }

            // Without a stored UUT type, the record is given the temperature controller type.
            // Otherwise the type is reloaded by its ID.
            if (pInfo.UUTType == null)
            {
                pInfo.UUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.PRO_TEMPERATURE_CONTROLLER);
            }
            else
            {
                pInfo.UUTType = UUTTypeHelper.GetUUTType(pInfo.UUTType.UUTTypeID);
            }

            // Only an input signal type whose ID appears in InputSignalTypesList is reloaded
            // through UUTTypeHelper. Any other type stays as stored.
            for (int i = 0; i < InputSignalTypesList.Count; i++)
            {
                if (pInfo.InputSignalType.UUTTypeID == InputSignalTypesList[i].UUTTypeID)
                {
                    pInfo.InputSignalType = UUTTypeHelper.GetTemperatureSubUUTType(pInfo.InputSignalType.UUTTypeID);
                }
            }

            // Both data sets share the record's UUTInfo object. Having data also sets
            // IsCalculation, marking the record as calculated.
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


            #region Manage Commands

            this.ManageUUTInfoCommand = new ManageUUTInfoCommandTM(this._uiVisualizer, this.CalRecord, this.View);
            this.ManageLabInfoCommand = new ManageLabInfoCommandTM(this._uiVisualizer, this.CalRecord, this.View);
            this.ManageStandardCommand = new ManageStandardCommandTM(this._uiVisualizer, this.CalRecord, this.View);
            this.ManageTestDataCommand = new ManageTestDataCommandTM(this);

            this.ManageMeasurementStandarInfoCommand = new Modules.DataProgramBase.ViewModels.ManageMeasurementStandardInfoCommandTM(this._uiVisualizer, this.CalRecord, View, this.CalRecord.UUTConfiguration.UUTTypeID);

            #endregion

            #region 是否展示原始记录

            // The export-image button for each data set shows only when at least one source set
            // point has an image and the global image switch is on (see HasImage).
            Pro_TemperatureController_TestData asFoundData = this.CalRecord.AsFoundData as Pro_TemperatureController_TestData;
            if (asFoundData != null)
            {
                this.IsShowAsFoundExportReadingImage = asFoundData != null && asFoundData.SourceProcessData.Any(t => HasImage(t));
            }
            Pro_TemperatureController_TestData asLeftData = this.CalRecord.AsLeftData as Pro_TemperatureController_TestData;
            if (asLeftData != null)
            {
                this.IsShowAsLeftExportReadingImage = asLeftData != null && asLeftData.SourceProcessData.Any(t => HasImage(t));
            }
            #endregion
        }

        /// <summary>
        /// Runs on activation. It marks which data sets exist, sets their accuracy grades from the
        /// global setting, runs the base load, fills the test items for both data sets and sets the
        /// cycle column flags from the profile.
        /// </summary>
        public override void FormLoad()
        {
            // Only a UUTInfo that is a PressureSensorInfo gets its service condition rebound
            // below. For any other UUT info, ptInfo is null and that step is skipped.
            PressureSensorInfo ptInfo = this.CalRecord.UUTInfo as PressureSensorInfo;

            if (this.CalRecord.AsFoundData != null)
            {
                // Accuracy grades for both data sets come from the global PressureSensor setting.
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

            if (ptInfo != null)
            {
                ptInfo.ServiceCondition = ServiceConditionList.Where(t => t.ID == ptInfo.ServiceCondition.ID).FirstOrDefault();
            }
            // The base load runs after the data-presence flags are set and before the test items
            // are filled.
            base.FormLoad();

            InitialTestItem(base.CalRecord.AsFoundData);
            InitialTestItem(base.CalRecord.AsLeftData);

            // Same cycle rule as in InitilizeProfile. For example, Cycles = 2 shows cycles 1 and 2
            // and hides cycle 3.
            if (base.CalRecord.TestData.Profile.Cycles == 3)
            {
                this.IsShowCycle2Data = this.IsShowCycle3Data = this.IsShowCycle1Data = true;
            }
            else if (base.CalRecord.TestData.Profile.Cycles == 2)
            {
                this.IsShowCycle3Data = false;
                this.IsShowCycle2Data = this.IsShowCycle1Data = true;
            }
            else
            {
                this.IsShowCycle1Data = true;
                this.IsShowCycle2Data = this.IsShowCycle3Data = false;
            }

            //设置误差线展示按键
            this.IsShowErrorGraphButton = !this.IsJJGStandardType;
        }

        #region Calculate Methods

        /// <summary>
        /// Defers the calculation to the base class. On success, the no-pass expander and its
        /// content show only when NoPassContent is not empty. The result from the base class is
        /// returned unchanged.
        /// </summary>
        public override bool Calculate(bool isShowMessage)
        {
            bool isSuccessful = base.Calculate(isShowMessage);
            if (isSuccessful)
            {
                this.IsShowNoPassExpander = !String.IsNullOrEmpty(this.CalRecord.CalibrationInfo.NoPassContent);
                this.IsShowNoPassContent = this.IsShowNoPassExpander;

                Pro_TemperatureController_TestData testdata;
                if (this.CalRecord.AsLeftData != null)
                {
                    testdata = this.CalRecord.AsLeftData as Pro_TemperatureController_TestData;
                }
                else
                {
                    testdata = this.CalRecord.AsFoundData as Pro_TemperatureController_TestData;
                }
            }
            return isSuccessful;
        }

        #endregion

        /// <summary>
        /// After the base reset, JJG records take the global calibration-mode flag, and every other
        /// standard type always uses calibration mode.
        /// </summary>
        public override void NewCalibration()
        {
            base.NewCalibration();
            this.IsShowNoPassExpander = false;
            this.CalRecord.JJGCalibrationMode = this.CalRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG ? GlobalParam.Instance.IsCalibrationMode : true;
        }

        /// <summary>
        /// Lets the user edit a copy of the current profile. Cancelling changes nothing. On OK, the
        /// edited profile is given to both data sets, which are reinitialized, and the record is
        /// marked as needing recalculation.
        /// </summary>
        public override void NewCalibrationProfile()
        {
            if (this.CalRecord.TestData == null) return;

            // The profile is cloned, so cancelling the dialog leaves the record's profile
            // untouched.
            CalibrationProfileBase profile = this.CalRecord.TestData.Profile.Clone() as Pro_TemperatureControllerCalibrationProfile;
            if (this.CalRecord.UUTInfo == null) return;

            Cal2.DomainModel.UUT uut = this.CalRecord.UUTInfo.ConvertToUUT();

            // isDataUnPass stays true unless the stored result is Pass or UnPass, that is, unless
            // the data has already been judged. It is passed to the profile helper.
            bool isDataUnPass = true;
            if (this.CalRecord.CalibrationInfo != null)
            {
                if (this.CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.Pass
                    || this.CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.UnPass)
                    isDataUnPass = false;
            }

            // The helper is built from the UUT converted from UUTInfo and is owned by the view
            // window.
            UUTCalProfileHelper settingHelper = new UUTCalProfileHelper(uut, profile, true, isDataUnPass, this.MyViewWindow);
            // IsOK false means the user cancelled, so neither data set is touched.
            if (settingHelper.IsOK == false)
                return;

            profile = settingHelper.Profile;

            // IsCalculation is cleared because new profile settings make the earlier results
            // stale.
            this.CalRecord.CalibrationInfo.IsCalculation = false;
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
        }

        /// <summary>
        /// Rebuilds the profile from the current UUT info on every call, even when data is null.
        /// With initialAllInfo true it replaces data with a new object that keeps the old DataType
        /// and reinitializes its profile and test items. With false it only resets the digits and
        /// the result status on the same object.
        /// </summary>
        public override TestDataBase InitializeData(TestDataBase data, bool initialAllInfo)
        {
            Pro_TemperatureControllerInfo pti = this.CalRecord.UUTInfo as Pro_TemperatureControllerInfo;

            this.CalRecord.TestConfiguration.Profile = InitializeProfile(pti);

            if (data != null)
            {
                // DataType is read before data may be replaced, so as-found stays as-found and
                // as-left stays as-left.
                TestDataType dataType = data.DataType;

                if (initialAllInfo == true)
                {
                    data = new Pro_TemperatureController_TestData(this.CalRecord.UUTInfo, this.CalRecord.TestConfiguration.Profile, GlobalParam.Instance.PressureSensor.Accuracy);
                }

                data.DataType = dataType;
                // UUT digits follow the resolution chosen on the UUT info. Reference digits are
                // copied as they are.
                data.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(pti.Resolution);
                data.ReferenceDecimalDigits = pti.ReferenceDecimalDigits;
                // The result goes back to InCalibration, so earlier pass/fail states no longer
                // apply.
                data.TestResult = CalibrationRecordTestItemStatus.InCalibration; 

                if (initialAllInfo == true)
                {
                    InitilizeProfile(data);
                    InitialTestItem(data);
                }
            }

            return data;
        }

        /// <summary>
        /// Like InitializeData with initialAllInfo true, except that it always creates the data
        /// object and takes the requested DataType.
        /// </summary>
        public override TestDataBase NewTestData(TestDataType dataType)
        {
            Pro_TemperatureControllerInfo pInfo = this.CalRecord.UUTInfo as Pro_TemperatureControllerInfo;

            this.CalRecord.TestConfiguration.Profile = InitializeProfile(pInfo);

            TestDataBase data = new Pro_TemperatureController_TestData(this.CalRecord.UUTInfo, this.CalRecord.TestConfiguration.Profile, GlobalParam.Instance.PressureSensor.Accuracy);
            data.DataType = dataType;
            data.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(pInfo.Resolution);
            data.ReferenceDecimalDigits = pInfo.ReferenceDecimalDigits;
            data.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            // The new data shares the configuration's profile object, and InitilizeProfile then
            // initializes that shared profile.
            data.Profile = this.CalRecord.TestConfiguration.Profile;
            InitilizeProfile(data);

            InitialTestItem(data);

            return data;
        }

        /// <summary>
        /// Hands the calibration items that match the UUT's service condition to the test data. The
        /// first call copies the configuration's matching items into CalibrationInfo, and later
        /// calls filter that stored copy.
        /// </summary>
        void InitialTestItem(TestDataBase testdata)
        {
            if (testdata == null) return;

            Pro_TemperatureControllerInfo dialInfo = this.CalRecord.UUTInfo as Pro_TemperatureControllerInfo;
            ObservableCollection<CalibrationItem> calibrationItemConfig = new ObservableCollection<CalibrationItem>();

            // When CalibrationInfo has no item configuration and the UUT configuration has none
            // either, an empty collection is passed on.
            if (this.CalRecord.CalibrationInfo.CalibrationItemConfig == null)
            {
                if (this.CalRecord.UUTConfiguration.CalibrationItemList != null)
                {
                    calibrationItemConfig = new ObservableCollection<CalibrationItem>(this.CalRecord.UUTConfiguration.CalibrationItemList.Where(t => t.ServiceCondition == dialInfo.ServiceCondition));
                    // The binary serialize and deserialize round trip stores a copy, so later
                    // edits to CalibrationInfo's items do not reach the UUT configuration's list.
                    this.CalRecord.CalibrationInfo.CalibrationItemConfig = (ObservableCollection<CalibrationItem>)SerializerFactory.BinaryDeserialize(null, SerializerFactory.BinarySerialize(calibrationItemConfig));
                }
            }
            else
                calibrationItemConfig = new ObservableCollection<CalibrationItem>(this.CalRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.ServiceCondition == dialInfo.ServiceCondition));

            Pro_TemperatureController_TestData pro_Testdata = testdata as Pro_TemperatureController_TestData;
            if (pro_Testdata != null)
            {
                // Only Pro_TemperatureController_TestData takes the items. Other data types get
                // none.
                pro_Testdata.InitialCalibrationItems(calibrationItemConfig);
            }
        }

        /// <summary>
        /// Returns the profile for the given UUT info. It reuses the test data's profile when that
        /// is already a temperature controller profile and otherwise creates one. The input signal
        /// range and unit are copied from the UUT info, and the result of the profile view model is
        /// what is returned.
        /// </summary>
        Pro_TemperatureControllerCalibrationProfile InitializeProfile(Pro_TemperatureControllerInfo pInfo)
        {
            Pro_TemperatureControllerCalibrationProfile profile = new Pro_TemperatureControllerCalibrationProfile();
            // A profile of any other type is not converted. A fresh profile replaces it.
            if (this.CalRecord.TestData != null && this.CalRecord.TestData.Profile != null && this.CalRecord.TestData.Profile is Pro_TemperatureControllerCalibrationProfile)
            {
                profile = this.CalRecord.TestData.Profile as Pro_TemperatureControllerCalibrationProfile;
            }
            // The profile's input range and unit always follow the UUT info, so a range edit
            // reaches the profile on the next rebuild.
            profile.InputSignalURV = pInfo.InputSignalURV;
            profile.InputSignalLRV = pInfo.InputSignalLRV;
            profile.InputSignalUnit = pInfo.InputSignalUnit.Display;
            profile.UUTConfiguration = this.CalRecord.UUTConfiguration;
            // The profile goes through the profile view model and is read back from it, and that
            // returned profile becomes the result.
            Pro_TemperatureControllerProfileViewModel quiz = new Pro_TemperatureControllerProfileViewModel(profile);
            profile = quiz.GetCalibrationProfile() as Pro_TemperatureControllerCalibrationProfile;
            return profile;
        }

        /// <summary>
        /// Initializes the data's own profile, makes it the configuration's profile, updates the
        /// cycle flags to match, and hides the no-pass expander, since results from the earlier
        /// profile no longer apply.
        /// </summary>
        protected override void InitilizeProfile(TestDataBase data)
        {
            if (data == null) return;
            Pro_TemperatureController_TestData profile = data as Pro_TemperatureController_TestData;
            if (profile != null)
            {
                profile.InitilizeProfile(true);
            }
            // After this line the configuration and the data share one profile object, so later
            // changes to either show in both.
            this.CalRecord.TestConfiguration.Profile = profile.Profile;

            // Cycles = 3 shows all three cycle columns, 2 shows the first two, and anything else
            // shows only cycle 1.
            if (this.CalRecord.TestConfiguration.Profile.Cycles == 3)
            {
                this.IsShowCycle2Data = this.IsShowCycle3Data = this.IsShowCycle1Data = true;
            }
            else if (this.CalRecord.TestConfiguration.Profile.Cycles == 2)
            {
                this.IsShowCycle3Data = false;
                this.IsShowCycle2Data = this.IsShowCycle1Data = true;
            }
            else
            {
                this.IsShowCycle1Data = true;
                this.IsShowCycle2Data = this.IsShowCycle3Data = false;
            }

            this.IsShowNoPassExpander = false;
        }

        /// <summary>
        /// Runs InitializeData on each data set that exists and leaves a missing one null.
        /// </summary>
        void RedoInitializeTestData(bool initialAllInfo)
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

        #region Event Methods

        /// <summary>
        /// Adds checks for this UUT on top of the base validation. Each failure appends one
        /// localized line ending in CRLF to errorMessage and makes the result false, so every
        /// problem is reported at once. A failure from the base class still stands, because isValid
        /// is only ever set to false after it.
        /// </summary>
        public override bool ValidBaseInfo(ref string errorMessage)
        {
            bool isValid = true;
            isValid = base.ValidBaseInfo(ref errorMessage);
            Pro_TemperatureControllerInfo pti = this.CalRecord.UUTInfo as Pro_TemperatureControllerInfo;

            if (String.IsNullOrEmpty(pti.UUTName))
            {
                isValid = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_UUTNAME") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            if (pti.ServiceCondition == ServiceConditionType.Unknown)
            {
                isValid = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_USECONDITION") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            // The range fails on NaN, or when either bound is positive and the lower is not below
            // the upper. For example, LRV 100 with URV 50 fails. LRV 0 with URV 0 passes because
            // neither is above zero, and so does LRV -20 with URV -50.
            if (double.IsNaN(pti.InputSignalLRV) || double.IsNaN(pti.InputSignalURV) ||
                ((pti.InputSignalLRV > 0.00 || pti.InputSignalURV > 0.00) && (pti.InputSignalLRV >= pti.InputSignalURV)))
            {
                isValid = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            // The resolution must be a positive number. NaN, 0 and negative values are rejected.
            if (Double.IsNaN(pti.Resolution) || pti.Resolution <= 0.00)
            {
                isValid = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_RESOLUTION") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            return isValid;
        }

        /// <summary>
        /// Items are filtered by service condition, so a new condition refills the items of both
        /// data sets without rebuilding the data.
        /// </summary>
        void ServiceConditionSelectionChanged()
        {
            InitialTestItem(this.CalRecord.AsFoundData);
            InitialTestItem(CalRecord.AsLeftData);
        }

        /// <summary>
        /// A new resolution changes the digits and the profile, so both data sets are rebuilt in
        /// full.
        /// </summary>
        void ResolutionSelectionChanged()
        {
            if (this.CalRecord.UUTInfo == null) return;

            this.RedoInitializeTestData(true);
        }

        /// <summary>
        /// Only new records are rebuilt on a range change. In edit mode the stored readings are
        /// kept.
        /// </summary>
        void RangeTextChanged()
        {
            if (this.IsNew)
            {
                this.RedoInitializeTestData(true);
            }
        }

        #endregion

        #region Util

        /// <summary>
        /// Collects the sub-types of the three temperature UUT types, in ID order and then in each
        /// sub-type list's order. Duplicate sub-types are not removed.
        /// </summary>
        public List<UUTType> GetSignalTypesList()
        {
            var allSignalTypes = new List<UUTType>();
            var temperatureAllTypeIDs = new int[]
            {
                200000,
                200100,
                200200
            };
            // Each lambda returns true, so All never stops early and visits every ID and every
            // sub-type, using the calls only to append to allSignalTypes.
            temperatureAllTypeIDs.All(uutTypeID =>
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

        #endregion

        /// <summary>
        /// Sets the error chart axes from the UUT's input range and FullScaleAccuracy, then builds
        /// each data set's chart. Charts appear only for data judged Pass or UnPass. A data set
        /// that is missing or not yet judged gets a null point list, and so does one whose points
        /// all have zero tolerance.
        /// </summary>
        public override void RefreshErrorLineData()
        {
            //是否显示X轴Y轴的标签
            this.IsShowErrorLineDataLable = GlobalParam.Instance.IsShowErrorLineDataLable;
            //设置误差线X轴范围
            Pro_TemperatureControllerInfo info = this.CalRecord.UUTInfo as Pro_TemperatureControllerInfo;
            // The horizontal axis spans the input signal range from LRV to URV.
            this.SetHorizontalByRange(info.InputSignalURV, info.InputSignalLRV);
            //设置误差线Y轴范围
            this.SetVerticalRangeByAccuracy(info.InputSignalURV, info.InputSignalLRV, info.FullScaleAccuracy);

            if (this.CalRecord.AsFoundData != null)
            {
                // Data that is neither Pass nor UnPass, for example still InCalibration, has no
                // chart.
                CalibrationRecordTestItemStatus IsPass = this.CalRecord.AsFoundData.IsPass();
                if (IsPass != CalibrationRecordTestItemStatus.Pass && IsPass != CalibrationRecordTestItemStatus.UnPass)
                {
                    this.AsFoundChartPoint = null;
                }
                else
                {
                    Pro_TemperatureController_TestData testdata = this.CalRecord.AsFoundData as Pro_TemperatureController_TestData;
                    this.AsFoundChartTitle = String.Format(LanguageHelper.Instance.GetString("LANG_CHART_TITLE_WITHDATATYPE"), LanguageHelper.Instance.GetString(UUTTypeHelper.GetUUTType(testdata.UUTInfo.UUTType.UUTTypeID).ResxName), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ASFOUNDDATA"));
                    // The as-found horizontal axis header shows the input signal unit. The as-left
                    // chart below uses an empty header.
                    string horHeader = info.InputSignalUnit.ToString();
                    string verHeader = "";
                    this.AsFoundChartHorTitle = String.Format(LanguageHelper.Instance.GetString("LANG_CHART_HORITIALHEADER"), horHeader);
                    this.AsFoundChartVerTitle = this.CombineVerticalHeader(verHeader);

                    // Points come from the test data, and a list whose tolerances are all 0.0
                    // leaves the chart hidden.
                    ObservableCollection<ChartPoint> points = Pro_TemperatureController_TestData.GetChartPointList(testdata);
                    //全是0时难以绘图，需要将将图表给隐藏
                    if (points.All(p => p.Tolerance == 0.0d))
                        this.AsFoundChartPoint = null;
                    else
                        this.AsFoundChartPoint = points; 
                }
            }
            else
            {
                this.AsFoundChartPoint = null;
            }

            if (this.CalRecord.AsLeftData != null)
            {
                CalibrationRecordTestItemStatus IsPass = this.CalRecord.AsLeftData.IsPass();
                if (IsPass != CalibrationRecordTestItemStatus.Pass && IsPass != CalibrationRecordTestItemStatus.UnPass)
                {
                    this.AsLeftChartPoint = null;
                }
                else
                {
                    Pro_TemperatureController_TestData testdata = this.CalRecord.AsLeftData as Pro_TemperatureController_TestData;
                    this.AsLeftChartTitle = String.Format(LanguageHelper.Instance.GetString("LANG_CHART_TITLE_WITHDATATYPE"), LanguageHelper.Instance.GetString(UUTTypeHelper.GetUUTType(testdata.UUTInfo.UUTType.UUTTypeID).ResxName), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_AsLeftDATA"));
                    string horHeader = "";
                    string verHeader = "";
                    this.AsLeftChartHorTitle = String.Format(LanguageHelper.Instance.GetString("LANG_CHART_HORITIALHEADER"), horHeader);
                    this.AsLeftChartVerTitle = this.CombineVerticalHeader(verHeader);

                    ObservableCollection<ChartPoint> points = Pro_TemperatureController_TestData.GetChartPointList(testdata);
                    //全是0时难以绘图，需要将将图表给隐藏
                    if (points.All(p => p.Tolerance == 0.0d))
                        this.AsLeftChartPoint = null;
                    else
                        this.AsLeftChartPoint = points;
                }
            }
            else
            {
                this.AsLeftChartPoint = null;
            }
        }

        /// <summary>
        /// Sets all three vertical ranges to ±2.2 times a tolerance percentage. The third argument,
        /// passed as FullScaleAccuracy by RefreshErrorLineData, sets the value. Example: up 100,
        /// down 0, resolution 0.5 gives tolerance 100 × 0.5 × 0.01 = 0.5 and percentage 0.5 / 100 ×
        /// 100 = 0.5, so the range is -1.1 to 1.1. When up equals down, the ratio is 0/0, which
        /// gives NaN.
        /// </summary>
        public void SetVerticalRangeByAccuracy(double up, double down, double resolution)
        {
            double tolerance = Math.Abs(up - down) * resolution * 0.01;
            double tolerancePercent = Math.Abs(tolerance / (up - down) * 100); // 容差百分比
            Microsoft.Research.DynamicDataDisplay.Charts.Range<double> vRange = new Range<double>(-tolerancePercent, tolerancePercent);
            // The current, minimum and maximum vertical ranges are identical, which leaves no room
            // to zoom beyond them.
            this.VerticalRange = new Range<double>(vRange.Min * 2.2, vRange.Max * 2.2);
            this.MinVerticalRange = new Range<double>(vRange.Min * 2.2, vRange.Max * 2.2);
            this.MaxVerticalRange = new Range<double>(vRange.Min * 2.2, vRange.Max * 2.2);
            return;
        }

        /// <summary>
        /// Only Pro_TemperatureController_TestData is padded. Any other type or null is ignored.
        /// </summary>
        public override void SetDefaultValue(TestDataBase testData)
        {
            Pro_TemperatureController_TestData _testData = testData as Pro_TemperatureController_TestData;
            _testData?.PaddingTestData();
        }
        /// <summary>
        /// Returns true only when the global recognize-image switch is on and the set point reports
        /// an image.
        /// </summary>
        bool HasImage(Pro_SetPointData_Base setPointData)
        {
            if (GlobalParam.Instance.IsShowRecognizeImage && setPointData != null)
            {
                return setPointData.HasImage();
            }
            return false;
        }
        /// <summary>
        /// A selection change that adds nothing, such as a deselection, returns early and keeps the
        /// earlier row. Otherwise the first added row is stored for PrepareAsFoundShowReadingImage,
        /// and the image button follows whether that row has an image.
        /// </summary>
        void OnAsFoundDataGridSelectionChanged(System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count == 0) return;
            this.selectedAsFoundSetPointData = e.AddedItems[0] as Pro_SetPointData_Base;

            this.IsShowAsFoundReadingImage = this.selectedAsFoundSetPointData.HasImage();

        }
        /// <summary>
        /// Same as the as-found handler, for the as-left grid and its fields.
        /// </summary>
        void OnAsLeftDataGridSelectionChanged(System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count == 0) return;
            this.selectedAsLeftSetPointData = e.AddedItems[0] as Pro_SetPointData_Base;
            this.IsShowAsLeftReadingImage = this.selectedAsLeftSetPointData.HasImage();
        }
        /// <summary>
        /// Uses the row last picked in the as-found grid.
        /// </summary>
        public override List<ImageOfReading> PrepareAsFoundShowReadingImage()
        {
            return PrepareShowReadingImage(this.CalRecord, this.selectedAsFoundSetPointData);
        }


        public override List<ImageOfReading> PrepareAsLeftShowReadingImage()
        {
            return PrepareShowReadingImage(this.CalRecord, this.selectedAsLeftSetPointData);
        }
        /// <summary>
        /// Lists one ImageOfReading for each ascending and descending reading that has an image
        /// file ID, over cycles 1 to 3. Labels take a cycle prefix plus the reading string. A row
        /// with only cycle 1 gets no prefix; otherwise labels start with cyc1_, cyc2_ or cyc3_.
        /// Example: cycles 1 and 2, each with an ascending image of "20.1", give "cyc1_20.1" and
        /// "cyc2_20.1". The set point must be non-null.
        /// </summary>
        public List<ImageOfReading> PrepareShowReadingImage(CalibrationRecord record, Pro_SetPointData_Base setPointData)
        {
            List<ImageOfReading> result = new List<ImageOfReading>();
            string cycleTag = "";
            // Whether cycle 2 exists decides whether cycle-1 labels get a prefix.
            bool ismultiCycle = setPointData.DataCycle2 != null;

            if (setPointData.DataCycle1 != null)
            {
                if (ismultiCycle)
                    cycleTag = "cyc1_";
                if (!String.IsNullOrEmpty(setPointData.DataCycle1.AscImageFileID))
                {
                    result.Add(new ImageOfReading(record, setPointData.DataCycle1.AscImageFileID, cycleTag + setPointData.DataCycle1.AscUUTValueStr, TestStroke.Asc));
                }
                if (!String.IsNullOrEmpty(setPointData.DataCycle1.DescImageFileID))
                {
                    result.Add(new ImageOfReading(record, setPointData.DataCycle1.DescImageFileID, cycleTag + setPointData.DataCycle1.DescUUTValueStr, TestStroke.Desc));
                }
            }
            // Cycles 2 and 3 are always labelled with their prefix, since their presence already
            // means multiple cycles.
            if (setPointData.DataCycle2 != null)
            {
                cycleTag = "cyc2_";
                if (!String.IsNullOrEmpty(setPointData.DataCycle2.AscImageFileID))
                {
                    result.Add(new ImageOfReading(record, setPointData.DataCycle2.AscImageFileID, cycleTag + setPointData.DataCycle2.AscUUTValueStr, TestStroke.Asc));
                }
                if (!String.IsNullOrEmpty(setPointData.DataCycle2.DescImageFileID))
                {
                    result.Add(new ImageOfReading(record, setPointData.DataCycle2.DescImageFileID, cycleTag + setPointData.DataCycle2.DescUUTValueStr, TestStroke.Desc));
                }
            }
            if (setPointData.DataCycle3 != null)
            {
                cycleTag = "cyc3_";
                if (!String.IsNullOrEmpty(setPointData.DataCycle3.AscImageFileID))
                {
                    result.Add(new ImageOfReading(record, setPointData.DataCycle3.AscImageFileID, cycleTag + setPointData.DataCycle3.AscUUTValueStr, TestStroke.Asc));
                }
                if (!String.IsNullOrEmpty(setPointData.DataCycle3.DescImageFileID))
                {
                    result.Add(new ImageOfReading(record, setPointData.DataCycle3.DescImageFileID, cycleTag + setPointData.DataCycle3.DescUUTValueStr, TestStroke.Desc));
                }
            }

            return result;
        }

        /// <summary>
        /// Exports each cycle's ascending and descending image of every source set point into
        /// dataSaveFolder. Each file name is the bound set point, an underscore, the cycle prefix,
        /// Asc_ or Desc_, and the reading. Example: set point 100, one cycle, ascending reading
        /// "99.8" gives "100_Asc_99.8". The return value is the result of the last Export call
        /// made, and it is false when the data is of another type or has no set points.
        /// </summary>
        protected override bool DoExportReadingImage(string dataSaveFolder, TestDataBase testDataBase)
        {
            bool exportSucc = false;
            Pro_TemperatureController_TestData testdata = testDataBase as Pro_TemperatureController_TestData;
            if (testdata != null)
            {
                string cycleTag = "";
                // cycleTag is declared outside the loop, so it keeps the value from the previous
                // set point until a branch below sets it again.
                foreach (var setPointData in testdata.SourceProcessData)
                {
                    bool ismultiCycle = setPointData.DataCycle2 != null;
                    if (setPointData.DataCycle1 != null)
                    {
                        if (ismultiCycle)
                            cycleTag = "cyc1_";
                        ///导出数据
                        exportSucc = ImageOfReading.Export(this.CalRecord, setPointData.DataCycle1.AscImageFileID, dataSaveFolder, setPointData.CalibrationPoint.BindingSetPoint + "_" + cycleTag + "Asc_" + setPointData.DataCycle1.AscUUTValueStr);
                        // The export is attempted for every cycle that exists, whether or not its
                        // image file ID is filled.
                        exportSucc = ImageOfReading.Export(this.CalRecord, setPointData.DataCycle1.DescImageFileID, dataSaveFolder, setPointData.CalibrationPoint.BindingSetPoint + "_" + cycleTag + "Desc_" + setPointData.DataCycle1.DescUUTValueStr);
                    }
                    if (setPointData.DataCycle2 != null)
                    {
                        cycleTag = "cyc2_";
                        ///导出数据
                        exportSucc = ImageOfReading.Export(this.CalRecord, setPointData.DataCycle2.AscImageFileID, dataSaveFolder, setPointData.CalibrationPoint.BindingSetPoint + "_" + cycleTag + "Asc_" + setPointData.DataCycle2.AscUUTValueStr);
                        exportSucc = ImageOfReading.Export(this.CalRecord, setPointData.DataCycle2.DescImageFileID, dataSaveFolder, setPointData.CalibrationPoint.BindingSetPoint + "_" + cycleTag + "Desc_" + setPointData.DataCycle2.DescUUTValueStr);
                    }

                    if (setPointData.DataCycle3 != null)
                    {
                        cycleTag = "cyc3_";
                        ///导出数据
                        exportSucc = ImageOfReading.Export(this.CalRecord, setPointData.DataCycle3.AscImageFileID, dataSaveFolder, setPointData.CalibrationPoint.BindingSetPoint + "_" + cycleTag + "Asc_" + setPointData.DataCycle3.AscUUTValueStr);
                        exportSucc = ImageOfReading.Export(this.CalRecord, setPointData.DataCycle3.DescImageFileID, dataSaveFolder, setPointData.CalibrationPoint.BindingSetPoint + "_" + cycleTag + "Desc_" + setPointData.DataCycle3.DescUUTValueStr);
                    }
                }
            }

            // Each Export call overwrites exportSucc, so this reflects only the last export
            // attempted.
            return exportSucc;
        }

        #endregion
    }
}
