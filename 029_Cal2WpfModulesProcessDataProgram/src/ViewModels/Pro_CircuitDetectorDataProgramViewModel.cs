/*
 * Backs an editor for one calibration record of a temperature-input indicating instrument, whether
 * the record is new or already exists. InitializeCalibrationRecord builds a new record, and it
 * seeds that record from the last stored record for the same UUT type when one exists.
 * CreateByCalibrationRecord instead adopts an existing record and re-links its lookup values to
 * the instances held in this view model's option lists. Both paths leave the shared CalRecord set
 * and the management commands built. FormLoad, the selection-changed handlers and the test-data
 * methods then read and rewrite CalRecord's UUT info, profile and as-found/as-left data. Profile
 * changes always flow from the UUT info into a Pro_CircuitDetectorCalibrationProfile, then into a
 * Pro_JJF1171_2007_TestData, and then into the cycle-visibility flags.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.ProcessNew;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Metro;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.Modules.DataProgramBase.DataStruct;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.Wpf.Modules.UUT.ViewModels.Profile;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using UUTType = Cal2.Wpf.ModuleBase.UUTType;

#endregion

namespace Cal2.Wpf.Modules.ProcessDataProgram.ViewModels
{
    using UUT = Cal2.DomainModel.UUT;
    /// <summary>
    ///     温度数显表信息ViewModel
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2DataProgram_CircuitDetectorIndicatorVM")]
    public class Pro_CircuitDetectorDataProgramViewModel : DataProgramViewModelBase
    {
        /// <summary>
        /// View name that this view model reports through View. It is also handed to every
        /// Manage*CommandTM built for the record.
        /// </summary>
        private string _View;
        /// <summary>
        /// MEF fills this import after the constructor has run, so only the record-initialization
        /// methods use it, never the constructor. Those methods pass it into the management
        /// commands.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer;
        private string _Title;

        /// <summary>
        /// Each composition gets its own instance (NonShared), so the option lists below are built
        /// once per editor. The commands are wired here too, before any record is attached.
        /// </summary>
        public Pro_CircuitDetectorDataProgramViewModel()
        {
            _View = "Cal2UI_ProcessDataProgram_CircuitDetector_DataProgramView";

            InitCommand();
            ServiceConditionList = ServiceConditionType.GetServiceConditionType();
            // This list must be filled before InitializeUUTBaseInfo or CreateByCalibrationRecord
            // runs. Both of them pick a default input signal type, or match an existing one,
            // against its entries.
            InputSignalTypesList = GetSignalTypesList();

            // Resolution choices in decimal steps. The selected value is stored on the UUT info,
            // and InitializeData turns it into UUTDecimalDigits via
            // DecimalDigitsRound.GetDataDigits.
            ResolutionList = new List<double> { 1, 0.1, 0.01, 0.001, 0.0001, 0.00001 };
            AccuracyList = new List<double> { 0.1, 0.2, 0.3, 0.5, 1 };
            // Only two calculation modes are offered. CalTypeSelectionChanged shows the
            // fixed-value error input only when CalWithFixedValue is chosen.
            CalTypeList = new ObservableCollection<Pro_BaseErrorCalType>
            {
                Pro_BaseErrorCalType.CalWithAccurate,
                Pro_BaseErrorCalType.CalWithFixedValue
            };

            // The unit array is wrapped in a new List, so the bound list is a separate collection
            // from the array it was filled from.
            InputSignalUnitsList = new List<Selbera.Domain.Unit>(Selbera.Domain.Thermology.TemperatureUnitCollection.Units.UnitsArrayKCF);
        }

        public override string View
        {
            get { return _View; }
        }

        /// <summary>
        /// Holds a localized caption. InitializeCalibrationRecord sets it to the new-record text,
        /// and CreateByCalibrationRecord sets it to the edit-record text.
        /// </summary>
        public string Title
        {
            get { return _Title; }
            set { SetPropertyValue(ref _Title, value, "Title"); }
        }

        /// <summary>
        /// Bound to the view's activation. It runs FormLoad, which needs CalRecord to be set
        /// already.
        /// </summary>
        public IDelegateCommand ActivateCommand { get; private set; }

        public IDelegateCommand ResolutionSelectionChangedCommand { get; private set; }

        public IDelegateCommand ServiceConditionSelectionChangedCommand { get; private set; }

        public IDelegateCommand RangeTextChangedCommand { get; private set; }

        public IDelegateCommand InputSignalUnitSelectionChangedCommand { get; private set; }

        public IDelegateCommand AccuracySelectionChangedCommand { get; private set; }

        public IDelegateCommand WireTypeSelectionChangedCommand { get; private set; }

        /// <summary>
        /// These four commands, together with ManageMeasurementStandarInfoCommand, are rebuilt in
        /// each record-initialization path because every one of them is constructed with the
        /// current CalRecord.
        /// </summary>
        public ManageUUTInfoCommandTM ManageUUTInfoCommand { get; private set; }

        public ManageStandardCommandTM ManageStandardCommand { get; private set; }

        public ManageLabInfoCommandTM ManageLabInfoCommand { get; private set; }

        public ManageTestDataCommandTM ManageTestDataCommand { get; private set; }
        /// <summary>
        /// Flips IsChannelView between its two layouts.
        /// </summary>
        public IDelegateCommand SwitchDataViewCommand { get; private set; }
        /// <summary>
        /// Recomputes IsShowFixedValueError from the UUT info's BaseErrorCalType.
        /// </summary>
        public IDelegateCommand CalTypeSelectionChangedCommand { get; private set; }

        /// <summary>
        /// Service conditions offered to the user. CreateByCalibrationRecord matches the record's
        /// stored condition against this list by ID.
        /// </summary>
        public List<ServiceConditionType> ServiceConditionList
        {
            get { return _ServiceConditionList; }
            set { SetPropertyValue(ref _ServiceConditionList, value, "ServiceConditionList"); }
        }

        public ObservableCollection<Pro_BaseErrorCalType> CalTypeList
        {
            get { return _CalTypeList; }
            set { SetPropertyValue(ref _CalTypeList, value, "CalTypeList"); }
        }

        public List<double> ResolutionList
        {
            get { return _ResolutionList; }
            set { SetPropertyValue(ref _ResolutionList, value, () => ResolutionList); }
        }

        /// <summary>
        ///     输入制式(输入类型)列表
        /// </summary>
        public List<UUTType> InputSignalTypesList
        {
            get { return _InputSignalTypesList; }
            set { SetPropertyValue(ref _InputSignalTypesList, value, () => InputSignalTypesList); }
        }

        /// <summary>
        ///     输入信号单位列表
        /// </summary>
        public List<Selbera.Domain.Unit> InputSignalUnitsList
        {
            get { return _InputSignalUnitsList; }
            set { SetPropertyValue(ref _InputSignalUnitsList, value, () => InputSignalUnitsList); }
        }

        /// <summary>
        ///     准确度列表
        /// </summary>
        public List<double> AccuracyList
        {
            get { return _AccuracyList; }
            set { SetPropertyValue(ref _AccuracyList, value, () => AccuracyList); }
        }

        /// <summary>
        /// True only while the UUT's base error calculation type is CalWithFixedValue.
        /// </summary>
        public bool IsShowFixedValueError
        {
            get { return _IsShowFixedValueError; }
            set { SetPropertyValue(ref _IsShowFixedValueError, value, "IsShowFixedValueError"); }
        }

        /// <summary>
        /// Set to true in the edit path when the record already carries no-pass text. After a
        /// successful Calculate it follows IsShowNoPassExpander.
        /// </summary>
        public bool IsShowNoPassContent
        {
            get { return _IsShowNoPassContent; }
            set { SetPropertyValue(ref _IsShowNoPassContent, value, "IsShowNoPassContent"); }
        }

        /// <summary>
        /// Reset to false whenever a profile is initialized or a new calibration starts. After a
        /// successful Calculate it becomes true exactly when NoPassContent is non-empty.
        /// </summary>
        public bool IsShowNoPassExpander
        {
            get { return _IsShowNoPassExpander; }
            set { SetPropertyValue(ref _IsShowNoPassExpander, value, "IsShowNoPassExpander"); }
        }

        /// <summary>
        /// The three cycle flags are driven by Profile.Cycles. A value of 3 shows all three cycles
        /// and 2 shows the first two. Any other value, 0 and 1 included, shows only the first.
        /// </summary>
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
        /// Starts as true through its field initializer, so the channel layout is the first one
        /// shown.
        /// </summary>
        public bool IsChannelView
        {
            get { return _IsChannelView; }
            set { SetPropertyValue(ref _IsChannelView, value, "IsChannelView"); }
        }

        private List<ServiceConditionType> _ServiceConditionList;
        private ObservableCollection<Pro_BaseErrorCalType> _CalTypeList;
        private List<double> _ResolutionList;

        /// <summary>
        ///     输入制式(输入类型)列表
        /// </summary>
        private List<UUTType> _InputSignalTypesList;

        /// <summary>
        ///     输入信号单位列表
        /// </summary>
        private List<Selbera.Domain.Unit> _InputSignalUnitsList;

        /// <summary>
        ///     准确度列表
        /// </summary>
        private List<double> _AccuracyList;

        private bool _IsShowFixedValueError;
        private bool _IsShowNoPassContent;
        private bool _IsShowNoPassExpander;
        private bool _IsShowCycle1Data;
        private bool _IsShowCycle2Data;
        private bool _IsShowCycle3Data;
        private bool _IsChannelView = true;

        /// <summary>
        /// Wires only the handlers listed below. It also fills ServiceConditionList, which the
        /// constructor then assigns again.
        /// </summary>
        private void InitCommand()
        {
            ActivateCommand = new DelegateCommand(FormLoad);

            ServiceConditionSelectionChangedCommand = new DelegateCommand(ServiceConditionSelectionChanged);
            CalTypeSelectionChangedCommand = new DelegateCommand(CalTypeSelectionChanged);

            ServiceConditionList = ServiceConditionType.GetServiceConditionType();

            ResolutionSelectionChangedCommand = new DelegateCommand(ResolutionSelectionChanged);

            RangeTextChangedCommand = new DelegateCommand(RangeTextChanged);

            SwitchDataViewCommand = new DelegateCommand(SwitchDataView);
        }

        /// <summary>
        /// Flattens the sub-types of three temperature UUT types into one list. The sub-types of
        /// the first ID come first, then those of the second and third, and duplicates are kept.
        /// </summary>
        public List<UUTType> GetSignalTypesList()
        {
            var allSignalTypes = new List<UUTType>();
            // Enumerable.All stops at the first false. Each lambda returns true, so every ID and
            // every sub-type is visited, and All works here as a plain loop.
            new[] { 200000, 200100, 200200 }.All(uutTypeID =>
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
        ///     初始化一个新数据记录
        /// </summary>
        /// <param name="record">数据记录</param>
        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            //初始化基本信息
            base.InitializeCalibrationRecord(record);

            #region 初始化一个新数据记录

            // Defaults are created for each part of the record. The block below replaces the UUT
            // info, profile and device list with values from a previous record when one is found.
            UUTConfiguration uutTConfiguration = record.UUTConfiguration;
            CalibrationInfo calibrationInfo = new CalibrationInfo
                                              {
                                                  CalibrationDeviceList = new ObservableCollection<LabDevice>(),
                                                  MeasurementStandarList = new ObservableCollection<MeasurementStandardInfo>()
                                              };
            TestProgramConfiguration testProgramConfiguration = new TestProgramConfiguration();
            UUTBaseInfo uutBaseInfo = new Pro_CircuitDetectorInfo();
            CalibrationProfileBase profile = new Pro_CircuitDetectorCalibrationProfile();

            // Tells InitializeUUTBaseInfo whether to keep the loaded UUT info or replace it with a
            // blank one.
            bool IsExistLast = false;
            CalibrationRecord calRecord = null;
            try
            {
                // The lookup uses both the UUT type ID and the configuration ID. If it throws, the
                // exception is handled without stopping this method, calRecord stays null, and the
                // record is built from the blank defaults.
                calRecord = CalibrationDataDAO.GetLastCalibrationDataByUUTTypeID(uutTConfiguration.UUTTypeID, uutTConfiguration.ID);
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex, false);
            }
            if (calRecord != null)
            {
                // The previous record's UUT info and profile are carried over. The UUT type is
                // re-fetched by ID, the verifier becomes the logged-in user, and the calibration
                // date becomes now, so the new record does not keep the old record's user or date.
                uutBaseInfo = calRecord.UUTInfo;
                uutBaseInfo.UUTType = UUTTypeHelper.GetUUTType(calRecord.UUTInfo.UUTType.UUTTypeID);
                profile = calRecord.TestData.Profile;
                profile.Verifier = GlobalParam.Instance.LoginUser.FullName;
                profile.CalibrationDate = DateTime.Now;
                calibrationInfo.CalibrationDeviceList = calRecord.CalibrationInfo.CalibrationDeviceList;
                IsExistLast = true;
            }
            // UUT info is prepared first because both the test program configuration and the
            // calibration info take it as an input. ReceivedDate and the record number, for
            // example, come from it.
            uutBaseInfo = InitializeUUTBaseInfo(uutBaseInfo, uutTConfiguration, IsExistLast);

            testProgramConfiguration = InitializeTestProgramConfiguration(
                testProgramConfiguration, record, uutTConfiguration, uutBaseInfo, profile);

            calibrationInfo = InitializeCalibrationInfo(calibrationInfo, uutTConfiguration, uutBaseInfo);

            // From here on, CalRecord is the record being built. The parts prepared above are
            // attached to it, and then the commands below capture it.
            CalRecord = record;

            record.CalibrationInfo = new CalibrationInfo();
            record.CalibrationInfo = calibrationInfo;
            CalRecord.TestConfiguration = new TestProgramConfiguration();
            CalRecord.TestConfiguration = testProgramConfiguration;
            CalRecord.UUTInfo = new UUTBaseInfo();
            CalRecord.UUTInfo = uutBaseInfo;

            #endregion

            // The commands are created only after UUTInfo, CalibrationInfo and TestConfiguration
            // have been attached, because they are constructed with the finished CalRecord.
            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, CalRecord, View);

            ManageTestDataCommand = new ManageTestDataCommandTM(this);
            ManageMeasurementStandarInfoCommand =
                new ManageMeasurementStandardInfoCommandTM(_uiVisualizer, CalRecord, View,
                                                           CalRecord.UUTConfiguration.UUTTypeID);

            // A first as-found data object is built here and its DataType is set before
            // InitializeData runs. With initialAllInfo true, InitializeData replaces the object
            // entirely but copies this DataType onto the replacement.
            CalRecord.AsFoundData = new Pro_JJF1171_2007_TestData(
                CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, new AccuracyGradesSetting());
            CalRecord.AsFoundData.DataType = TestDataType.AsFound;
            CalRecord.AsFoundData = InitializeData(CalRecord.AsFoundData, true);
            (CalRecord.AsFoundData as Pro_JJF1171_2007_TestData).IsAllValueCalculatedValid = false;

            // Caption for the new-record path.
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PRO_NEWTEMPERATURECIRCUITDETECTORRECORD");
        }

        /// <summary>
        /// Fills the given calibration info, or a new one when null is passed, with the defaults
        /// for a new record. The interval must be set before the due date is computed, and the
        /// calibration date must be set to now first.
        /// </summary>
        private CalibrationInfo InitializeCalibrationInfo(CalibrationInfo calibrationInfo, UUTConfiguration uutTConfiguration, UUTBaseInfo uutBaseInfo)
        {
            CalibrationInfo dialInfo = new CalibrationInfo();
            if (calibrationInfo != null)
            {
                dialInfo = calibrationInfo;
            }
            dialInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
            if (uutTConfiguration.IndustryNorms != null)
            {
                for (int j = 0; j < uutTConfiguration.IndustryNorms.Count; j++)
                {
                    // Each configured industry norm is wrapped in a SerializableIndustryNorm in
                    // source order. A null IndustryNorms leaves the list empty.
                    SerializableIndustryNorm industryNorm = new SerializableIndustryNorm(uutTConfiguration.IndustryNorms.ToList()[j]);
                    dialInfo.IndustryNormList.Add(industryNorm);
                }
            }
            // The first norm becomes the default code and name. When the list is empty, the code
            // and name are left as they were.
            if (dialInfo.IndustryNormList != null && dialInfo.IndustryNormList.Count > 0)
            {
                dialInfo.IndustryNormCode = dialInfo.IndustryNormList[0].Code;
                dialInfo.IndustryNormName = dialInfo.IndustryNormList[0].Name;
            }
            SetRecordNo(dialInfo, uutBaseInfo);

            dialInfo.CertificateNo = "";
            InitializeCalibrationInterval(dialInfo, uutBaseInfo);
            dialInfo.CalibrationDate = DateTime.Now;
            dialInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
            // The due date is derived from the calibration date just set, the interval value, and
            // the interval date type that InitializeCalibrationInterval prepared. Moving this
            // above those lines would compute it from stale values.
            dialInfo.DueDate =
                CalibrationIntervalDateType.GetCalRecordDueDatetime(
                    dialInfo.CalibrationDate, dialInfo.CalIntervalValue.Value, dialInfo.CalIntervalDateTypeObject);
            // Verification date, audit state and upload state start empty on a new record.
            dialInfo.VerificationDate = null;
            dialInfo.ReceivedDate = uutBaseInfo.ReceivedDate;
            // Fills the environment fields of dialInfo in place.
            GlobalDAO.GetEnvironmentInfo(dialInfo);

            dialInfo.WordsOfCertificate = GlobalParam.Instance.PressureSensor.WordsOfCertificate;

            dialInfo.Verifier = GlobalParam.Instance.LoginUser.FullName;
            dialInfo.Auditor = null;
            dialInfo.AuditStatus = null;
            dialInfo.UploadStatus = null;
            dialInfo.UploadDate = null;
            // The laboratory defaults to the one linked to the logged-in user.
            dialInfo.LabInfo = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);

            // The item configuration is copied into a new collection only when the UUT
            // configuration defines one. Otherwise it stays unset, and InitialTestItem later
            // builds it from the configuration.
            if (CalRecord.UUTConfiguration.CalibrationItemList != null)
                dialInfo.CalibrationItemConfig = new ObservableCollection<CalibrationItem>(this.CalRecord.UUTConfiguration.CalibrationItemList);

            // A JJGCalibrationMode of true maps to Calibration, and false maps to Verification.
            dialInfo.BusinessType = CalRecord.JJGCalibrationMode ? BusinessType.Calibration : BusinessType.Verification;
            return dialInfo;
        }

        /// <summary>
        /// Fills the given configuration, or a new one when null is passed. Its record list and UUT
        /// object list each hold exactly the single record and UUT passed in.
        /// </summary>
        private TestProgramConfiguration InitializeTestProgramConfiguration(
            TestProgramConfiguration testProgramConfiguration,
            CalibrationRecord calibrationRecord,
            UUTConfiguration uutConfiguration,
            UUTBaseInfo uutBaseInfo,
            CalibrationProfileBase profile)
        {
            TestProgramConfiguration dialInfo = new TestProgramConfiguration();
            if (testProgramConfiguration != null)
            {
                dialInfo = testProgramConfiguration;
            }
            // A null profile falls back to a plain CalibrationProfileBase, so Profile is never
            // null after this call.
            dialInfo.Profile = new CalibrationProfileBase();
            if (profile != null)
            {
                dialInfo.Profile = profile;
            }

            dialInfo.CalibrationRecords = new ObservableCollection<CalibrationRecord>
                                          { calibrationRecord };
            dialInfo.Configuration = uutConfiguration;

            // The configuration's UUT type is overwritten only when the UUT configuration has a
            // current type.
            if (uutConfiguration.CurrentUUTType != null)
            {
                dialInfo.UUTType = uutConfiguration.CurrentUUTType;
            }
            dialInfo.CallEntry = TestProgramConfiguration.TestProgramCallEntry.DataCenter;
            dialInfo.UUTObjects = new ObservableCollection<UUTBaseInfo>()
                                  { uutBaseInfo };
            return dialInfo;
        }

        /// <summary>
        /// Returns the UUT info to use for a new record. Without a previous record, the passed info
        /// is discarded and replaced by a blank Pro_CircuitDetectorInfo that has the configured
        /// type and an empty name and factory number.
        /// </summary>
        private UUTBaseInfo InitializeUUTBaseInfo(UUTBaseInfo uutInfo, UUTConfiguration uutConfiguration, bool IsExistLast)
        {
            UUTBaseInfo dialInfo = new UUTBaseInfo();
            if (uutInfo != null)
            {
                dialInfo = uutInfo;
            }
            if (!IsExistLast)
            {
                dialInfo = new Pro_CircuitDetectorInfo();
                dialInfo.UUTType = uutConfiguration.CurrentUUTType;
                dialInfo.UUTName = string.Empty;
                dialInfo.FactoryNo = string.Empty;
            }

            // This path requires a Pro_CircuitDetectorInfo. Any other UUT info type makes the cast
            // yield null, and the next line then throws.
            Pro_CircuitDetectorInfo pInfo = dialInfo as Pro_CircuitDetectorInfo;
            // A missing input signal type defaults to the first list entry, or to null if the list
            // is empty. An existing one is replaced by the sub-type the helper returns for its ID.
            if (pInfo.InputSignalType == null)
                pInfo.InputSignalType = InputSignalTypesList.FirstOrDefault();
            else
                pInfo.InputSignalType = UUTTypeHelper.GetTemperatureSubUUTType(pInfo.InputSignalType.UUTTypeID);
            if (pInfo.BaseErrorCalType == null)
            {
                pInfo.BaseErrorCalType = Pro_BaseErrorCalType.CalWithAccurate;
            }
            // The service condition is always reset to the global default, even when the UUT info
            // was carried over from a previous record.
            pInfo.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
            return dialInfo;
        }

        /// <summary>
        /// Opens a stored record for editing. With IsNew false, changes to the range text no longer
        /// rebuild the test data.
        /// </summary>
        public override void CreateByCalibrationRecord(CalibrationRecord record)
        {
            IsNew = false;
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PRO_EDITTEMPERATURECIRCUITDETECTORRECORD");
            CalRecord = record;
            // A record saved without a test configuration gets a minimal one. That configuration
            // holds this record, its UUT configuration, the current UUT type and a plain base
            // profile.
            if (CalRecord.TestConfiguration == null)
            {
                CalRecord.TestConfiguration = new TestProgramConfiguration();
                CalRecord.TestConfiguration.CalibrationRecords =
                    new ObservableCollection<CalibrationRecord> { CalRecord };
                CalRecord.TestConfiguration.Configuration = CalRecord.UUTConfiguration;
                CalRecord.TestConfiguration.UUTType = CalRecord.UUTConfiguration.CurrentUUTType;
                CalRecord.TestConfiguration.Profile = new CalibrationProfileBase();
            }
            #region

            // A stored Unknow business type is treated as Verification.
            if (CalRecord.CalibrationInfo.BusinessType == BusinessType.Unknow) CalRecord.CalibrationInfo.BusinessType = BusinessType.Verification;
            if (CalRecord.CalibrationInfo.IndustryNormList != null && CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                CalRecord.CalibrationInfo.IndustryNormCode = CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                CalRecord.CalibrationInfo.IndustryNormName = CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }

            // The record's service condition is swapped for the list entry with the same ID.
            // FirstOrDefault yields null when no entry matches.
            Pro_CircuitDetectorInfo pInfo = CalRecord.UUTInfo as Pro_CircuitDetectorInfo;
            for (int i = 0; i < ServiceConditionList.Count; i++)
            {
                if (pInfo.ServiceCondition.ID == ServiceConditionList[i].ID)
                {
                    pInfo.ServiceCondition = ServiceConditionList[i];
                    break;
                }
            }
            // An Unknown condition is replaced by the list entry matching the global default
            // condition's ID. Otherwise the condition is looked up by its own ID again.
            if (pInfo.ServiceCondition == ServiceConditionType.Unknown && ServiceConditionList != null)
            {
                pInfo.ServiceCondition =
                    ServiceConditionList.Where(
                                               t => t.ID == DomainModel.TestConfiguration.GlobalParam.Instance.DefaultServiceCondition.ID)
                                        .FirstOrDefault();
            }
            else
            {
                pInfo.ServiceCondition =
                    ServiceConditionList.Where(
                                               t => t.ID == pInfo.ServiceCondition.ID)
                                        .FirstOrDefault();
            }

            // A missing UUT type becomes PRO_TRANSMITTER. An existing one is re-fetched by its ID.
            if (pInfo.UUTType == null)
            {
                pInfo.UUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.PRO_TRANSMITTER);
            }
            else
            {
                pInfo.UUTType = UUTTypeHelper.GetUUTType(pInfo.UUTType.UUTTypeID);
            }
            // If the stored input signal type's ID appears in the list, it is replaced by the
            // helper's sub-type for that ID. An unmatched ID keeps the stored object.
            for (int i = 0; i < InputSignalTypesList.Count; i++)
            {
                if (pInfo.InputSignalType.UUTTypeID == InputSignalTypesList[i].UUTTypeID)
                {
                    pInfo.InputSignalType = UUTTypeHelper.GetTemperatureSubUUTType(pInfo.InputSignalType.UUTTypeID);
                }
            }

            #endregion

            // Existing as-found and as-left data are re-populated and pointed at the current
            // UUTInfo. IsCalculation is set to true for whichever of them exists.
            if (CalRecord.AsFoundData != null)
            {
                CalRecord.AsFoundData.AssignmentData();
                CalRecord.AsFoundData.UUTInfo = CalRecord.UUTInfo;
                CalRecord.CalibrationInfo.IsCalculation = true;
            }
            if (CalRecord.AsLeftData != null)
            {
                CalRecord.AsLeftData.AssignmentData();
                CalRecord.AsLeftData.UUTInfo = CalRecord.UUTInfo;
                CalRecord.CalibrationInfo.IsCalculation = true;
            }

            // The no-pass section is shown only when text is present. An empty value leaves the
            // flag unchanged.
            if (!string.IsNullOrEmpty(CalRecord.CalibrationInfo.NoPassContent)) IsShowNoPassContent = true;

            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, CalRecord, View);

            ManageTestDataCommand = new ManageTestDataCommandTM(this);
            ManageMeasurementStandarInfoCommand =
                new ManageMeasurementStandardInfoCommandTM(_uiVisualizer, CalRecord, View,
                                                           CalRecord.UUTConfiguration.UUTTypeID);
        }

        /// <summary>
        /// Runs after a record is attached. Test items are loaded for both data sets, and
        /// InitialTestItem skips a null set. The cycle flags are then set, so a profile with Cycles
        /// == 2 shows cycles 1 and 2 and hides cycle 3.
        /// </summary>
        public override void FormLoad()
        {
            base.FormLoad();
            InitialTestItem(CalRecord.AsFoundData);
            InitialTestItem(CalRecord.AsLeftData);

            if (CalRecord.TestData.Profile.Cycles == 3)
            {
                IsShowCycle2Data = IsShowCycle3Data = IsShowCycle1Data = true;
            }
            else if (CalRecord.TestData.Profile.Cycles == 2)
            {
                IsShowCycle3Data = false;
                IsShowCycle2Data = IsShowCycle1Data = true;
            }
            else
            {
                IsShowCycle1Data = true;
                IsShowCycle2Data = IsShowCycle3Data = false;
            }
        }

        /// <summary>
        /// Always rebuilds the profile from the UUT info first and stores it on the test
        /// configuration. With initialAllInfo true, the data is replaced by a new
        /// Pro_JJF1171_2007_TestData that keeps only the old DataType, so entered values are
        /// discarded. A null data returns null after only the profile has been rebuilt.
        /// </summary>
        public override TestDataBase InitializeData(TestDataBase data, bool initialAllInfo)
        {
            Pro_CircuitDetectorInfo pInfo = CalRecord.UUTInfo as Pro_CircuitDetectorInfo;
            CalRecord.TestConfiguration.Profile = InitializeProfile(pInfo);

            if (data != null)
            {
                TestDataType dataType = data.DataType;
                if (initialAllInfo)
                {
                    data = new Pro_JJF1171_2007_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile,
                                                                              GlobalParam.Instance.PressureSensor.Accuracy);
                }
                data.DataType = dataType;
                // Reference digits are always one more than the UUT digits, so a resolution that
                // yields 2 digits gives 3 for reference values.
                data.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(pInfo.Resolution);
                data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;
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
        /// Builds a fresh data set of the given type on a newly initialized profile.
        /// ReferenceDecimalDigits comes from the digits the new object already holds, and the
        /// result goes through the same profile and item initialization as a full InitializeData.
        /// </summary>
        public override TestDataBase NewTestData(TestDataType dataType)
        {
            Pro_CircuitDetectorInfo pInfo = CalRecord.UUTInfo as Pro_CircuitDetectorInfo;
            CalRecord.TestConfiguration.Profile = InitializeProfile(pInfo);
            TestDataBase data = new Pro_JJF1171_2007_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, GlobalParam.Instance.PressureSensor.Accuracy);
            data.DataType = dataType;
            data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;
            data.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            data.Profile = CalRecord.TestConfiguration.Profile;
            InitilizeProfile(data);
            InitialTestItem(data);
            return data;
        }

        /// <summary>
        /// Loads the calibration items that match the UUT's current service condition into the test
        /// data. Only Pro_JJF1171_2007_TestData receives them, and a null test data is ignored.
        /// </summary>
        private void InitialTestItem(TestDataBase testdata)
        {
            if (testdata != null)
            {
                Pro_CircuitDetectorInfo dialInfo = CalRecord.UUTInfo as Pro_CircuitDetectorInfo;

                ObservableCollection<CalibrationItem> para = new ObservableCollection<CalibrationItem>();
                // When the record has no item configuration yet, the configuration's items for
                // this service condition are used. The record's stored configuration then holds
                // only that filtered subset.
                if (CalRecord.CalibrationInfo.CalibrationItemConfig == null)
                {
                    if (CalRecord.UUTConfiguration.CalibrationItemList != null)
                    {
                        para =
                            new ObservableCollection<CalibrationItem>(
                                                                      CalRecord.UUTConfiguration.CalibrationItemList.Where(
                                                                                                                           t =>
                                                                                                                           t.ServiceCondition == dialInfo.ServiceCondition));
                        // The record receives the result of a serialize and deserialize round trip
                        // of the filtered items rather than the para collection itself.
                        CalRecord.CalibrationInfo.CalibrationItemConfig =
                            (ObservableCollection<CalibrationItem>)SerializerFactory.BinaryDeserialize(null,SerializerFactory.BinarySerialize(para));
                    }
                }
                else
                    para =
                        new ObservableCollection<CalibrationItem>(
                                                                  CalRecord.CalibrationInfo.CalibrationItemConfig.Where(
                                                                                                                        t =>
                                                                                                                        t.ServiceCondition ==
                                                                                                                        dialInfo.ServiceCondition));

                Pro_JJF1171_2007_TestData tData = testdata as Pro_JJF1171_2007_TestData;
                if (tData != null)
                {
                    tData.InitialCalibrationItems(para);
                }
            }
        }

        /// <summary>
        ///     初始化校准规范规程信息
        /// </summary>
        /// <param name="pInfo">被检仪表信息</param>
        /// <returns>校准规程扩展信息</returns>
        private Pro_CircuitDetectorCalibrationProfile InitializeProfile(
            Pro_CircuitDetectorInfo pInfo)
        {
            // The existing test data's profile is reused when it is a circuit detector profile.
            // Otherwise a new one is created.
            Pro_CircuitDetectorCalibrationProfile profile = new Pro_CircuitDetectorCalibrationProfile();
            if (CalRecord.TestData != null
                && CalRecord.TestData.Profile != null
                && CalRecord.TestData.Profile is Pro_CircuitDetectorCalibrationProfile)
            {
                profile = CalRecord.TestData.Profile as Pro_CircuitDetectorCalibrationProfile;
            }

            // The UUT's input range and unit display text are copied into the profile, so
            // InputSignalUnit must be non-null here.
            profile.InputSignalURV = pInfo.InputSignalURV;
            profile.InputSignalLRV = pInfo.InputSignalLRV;
            profile.InputSignalUnit = pInfo.InputSignalUnit.Display;

            profile.UUTConfiguration = CalRecord.UUTConfiguration;
            // The profile is passed through its profile view model, and whatever
            // GetCalibrationProfile returns becomes the result. If it returns another profile
            // type, the cast yields null.
            Pro_CircuitDetectorProfileViewModel viewModel = new Pro_CircuitDetectorProfileViewModel(profile);
            profile = viewModel.GetCalibrationProfile() as Pro_CircuitDetectorCalibrationProfile;
            return profile;
        }

        /// <summary>
        ///     初始化校准规程中的各现场值
        /// </summary>
        /// <param name="data">测试数据</param>
        protected override void InitilizeProfile(TestDataBase data)
        {
            // Nothing is done for null data.
            if (data == null)
                return;
            Pro_JJF1171_2007_TestData pdata = data as Pro_JJF1171_2007_TestData;
            if (pdata != null)
            {
                pdata.InitilizeProfile(true);
            }
            // The test configuration adopts the profile that the data set now holds, and the cycle
            // flags below are read from it.
            CalRecord.TestConfiguration.Profile = pdata.Profile;
            
            if (CalRecord.TestConfiguration.Profile.Cycles == 3)
            {
                IsShowCycle2Data = IsShowCycle3Data = IsShowCycle1Data = true;
            }
            else if (CalRecord.TestConfiguration.Profile.Cycles == 2)
            {
                IsShowCycle3Data = false;
                IsShowCycle2Data = IsShowCycle1Data = true;
            }
            else
            {
                IsShowCycle1Data = true;
                IsShowCycle2Data = IsShowCycle3Data = false;
            }

            // Hides the no-pass section, since a new profile invalidates any earlier result.
            IsShowNoPassExpander = false;

            //重新初始化ItemDatetable
            pdata.InitilizeGroupedTestDataList();
        }

        /// <summary>
        /// Runs the base checks and then adds circuit-detector rules. All failures are collected,
        /// one per line, instead of stopping at the first, and a false result from the base check
        /// is never reset to true.
        /// </summary>
        public override bool ValidBaseInfo(ref string errorMessage)
        {
            bool isValid = true;
            isValid = base.ValidBaseInfo(ref errorMessage);
            Pro_CircuitDetectorInfo pInfo = CalRecord.UUTInfo as Pro_CircuitDetectorInfo;
            if (string.IsNullOrEmpty(pInfo.UUTName))
            {
                isValid = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_UUTNAME") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            if (pInfo.ServiceCondition == ServiceConditionType.Unknown)
            {
                isValid = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_USECONDITION") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            // Range rule: NaN in either bound fails. An inverted or equal range fails only when at
            // least one bound is above 0. For example, LRV 100 and URV 50 fails, while LRV 0 and
            // URV 0 passes.
            if (double.IsNaN(pInfo.InputSignalLRV) || double.IsNaN(pInfo.InputSignalURV) || ((pInfo.InputSignalLRV > 0 || pInfo.InputSignalURV > 0) && pInfo.InputSignalLRV >= pInfo.InputSignalURV))
            {
                isValid = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            // Resolution must be a positive number, so NaN, 0 and negative values fail.
            if (double.IsNaN(pInfo.Resolution) || pInfo.Resolution <= 0)
            {
                isValid = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_RESOLUTION") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            return isValid;
        }

        /// <summary>
        /// Rebuilds the grouped rows only for Pro_JJF1171_2007_TestData and ignores other types.
        /// </summary>
        public override void InitialBindingPressureData(TestDataBase testData)
        {
            if (testData is Pro_JJF1171_2007_TestData)
            {
                (testData as Pro_JJF1171_2007_TestData).InitilizeGroupedTestDataList();
            }
        }

        /// <summary>
        /// 根据使用条件变化刷新项目信息
        /// </summary>
        private void ServiceConditionSelectionChanged()
        {
            
            // Both data sets are re-filtered against the newly selected condition, and
            // InitialTestItem skips a set that is null.
            InitialTestItem(CalRecord.AsFoundData);
            InitialTestItem(CalRecord.AsLeftData);
        }

        /// <summary>
        /// 分辨力选择改变时刷新数据相关参数
        /// </summary>
        private void ResolutionSelectionChanged()
        {
            // Without UUT info nothing happens. Otherwise both data sets are fully rebuilt, so
            // values already entered are discarded along with the old digit settings.
            if (this.CalRecord.UUTInfo == null) return;
            RedoInitializeTestData(true);
        }

        /// <summary>
        /// 仪表量程改变时重新初始化数据
        /// </summary>
        private void RangeTextChanged()
        {
            // Only a new record is rebuilt. When an existing record is edited, its measured data
            // is kept even if the range text changes.
            if (IsNew)
            {
                RedoInitializeTestData(true);
            }
        }

        private void SwitchDataView()
        {
            IsChannelView = !IsChannelView;
        }

        private void CalTypeSelectionChanged()
        {
            // The UUT info must be a Pro_CircuitDetectorInfo, otherwise the cast yields null and
            // the property access throws.
            IsShowFixedValueError = (CalRecord.UUTInfo as Pro_CircuitDetectorInfo).BaseErrorCalType == Pro_BaseErrorCalType.CalWithFixedValue;
        }

        /// <summary>
        /// Re-runs InitializeData on each data set that exists. A set that is null stays null.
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
        /// After a successful base calculation, both no-pass flags follow whether NoPassContent has
        /// text. On failure the flags are left untouched.
        /// </summary>
        public override bool Calculate(bool isShowMessage)
        {
            bool isOk = base.Calculate(isShowMessage);
            if (isOk)
            {
                IsShowNoPassExpander = !string.IsNullOrEmpty(CalRecord.CalibrationInfo.NoPassContent);
                IsShowNoPassContent = IsShowNoPassExpander;
                Pro_JJF1171_2007_TestData tdata;
                if (CalRecord.AsLeftData != null)
                {
                    tdata = CalRecord.AsLeftData as Pro_JJF1171_2007_TestData;
                    
                }
                else
                {
                    
                    tdata = CalRecord.AsFoundData as Pro_JJF1171_2007_TestData;
                }

            }
            return isOk;
        }

        /// <summary>
        /// Records under a JJG standard take the global calibration-mode setting. Records under any
        /// other standard are always put in calibration mode.
        /// </summary>
        public override void NewCalibration()
        {
            base.NewCalibration();
            IsShowNoPassExpander = false;
            CalRecord.JJGCalibrationMode = CalRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG ? GlobalParam.Instance.IsCalibrationMode : true;
        }

        /// <summary>
        /// Lets the user edit a clone of the current profile in a dialog. Cancelling changes
        /// nothing. Without test data or UUT info the method returns before any dialog opens.
        /// </summary>
        public override void NewCalibrationProfile()
        {
            if (CalRecord.TestData == null) return;

            CalibrationProfileBase profile = CalRecord.TestData.Profile.Clone() as Pro_CircuitDetectorCalibrationProfile;
            if (CalRecord.UUTInfo == null) return;
            UUT uut = CalRecord.UUTInfo.ConvertToUUT();
            bool isEnableAgainCalibration = true;
            // Re-calibration is offered in the dialog only while the result is neither Pass nor
            // UnPass.
            if (CalRecord.CalibrationInfo != null && CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.Pass
                || CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.UnPass)
            {
                isEnableAgainCalibration = false;
            }
            UUTCalProfileHelper helper =
                new UUTCalProfileHelper(uut, profile, true, isEnableAgainCalibration, this.MyViewWindow, "");
            if (!helper.IsOK) return;
            profile = helper.Profile;
            // Marks the record as needing recalculation. Both data sets then receive the edited
            // profile; AsLeft is re-initialized first and AsFound last, so the cycle flags end up
            // matching the as-found data's profile.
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

        /// <summary>
        /// 通道滑行，补充满校准点数据
        /// </summary>
        /// <param name="testData"></param>
        public override void SetDefaultValue(TestDataBase testData)
        {
            // Only Pro_TestDataBase data is padded, and other test data types are left as they
            // are.
            if (testData is Pro_TestDataBase)
                (testData as Pro_TestDataBase).PaddingTestData();
        }
    }
}
