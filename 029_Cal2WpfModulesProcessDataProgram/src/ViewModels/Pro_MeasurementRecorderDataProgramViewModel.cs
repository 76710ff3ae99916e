/*
 * A view model for the measurement-recorder calibration data screen. It either builds a new record
 * (InitializeCalibrationRecord), seeding UUT info, profile and device list from the last stored
 * record for the same UUT type and configuration when one exists, or opens a stored one
 * (CreateByCalibrationRecord), re-resolving stored type and service-condition references against
 * current lookup lists. Both paths end by building the management commands around CalRecord. Test
 * data are Pro_JJG74_2005_TestData objects rebuilt through InitializeData or NewTestData, which
 * first rebuild the profile from the UUT's input-signal range and then load calibration items
 * filtered by service condition. Selection and text-change commands from the view re-run parts of
 * that pipeline, and the cycle flags follow the profile's counts.
 */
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
using Cal2.DomainModel.Calibration.UUTInfo.ProcessNew;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.MetrologyBase;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.DataProgramBase.DataStruct;
using Cal2.Wpf.Modules.UUT.ViewModels.Profile;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Util;
using Selbera.Domain;
using Selbera.Domain.Thermology;
using Unit = Selbera.Domain.Unit;

namespace Cal2.Wpf.Modules.ProcessDataProgram.ViewModels
{
    using UUT = Cal2.DomainModel.UUT;
    /// <summary>
    /// Measurement Recorder
    /// </summary>
    [Cal2.Windows.Mvvm.ExportViewModel("Cal2DataProgram_MeasurementRecorderVM")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class Pro_MeasurementRecorderDataProgramViewModel : DataProgramBase.ViewModels.DataProgramViewModelBase
    {
        /// <summary>
        /// Filled by MEF after construction and handed to the management commands, so those
        /// commands are only built once a record is initialized or opened, never in the
        /// constructor.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;

        /// <summary>
        /// Set once in the constructor; it names the view and is passed to every management command
        /// as well as returned by View.
        /// </summary>
        private string _View;
        public override string View
        {
            get { return _View; }
        }

        /// <summary>
        /// Set to a localized "new record" text by InitializeCalibrationRecord or an "edit record"
        /// text by CreateByCalibrationRecord.
        /// </summary>
        private string _Title;
        public string Title
        {
            get { return _Title; }
            set
            {
                SetPropertyValue<string>(ref _Title, value, "Title");
            }
        }

        /// <summary>
        /// Starts in channel view; SwitchDataView flips it on each call.
        /// </summary>
        private bool _IsChannelView = true;

        #region Command
        /// <summary>
        /// InitCommand builds the selection and activation commands once; ActivateCommand runs
        /// FormLoad.
        /// </summary>
        public IDelegateCommand ActivateCommand { get; private set; }
        public IDelegateCommand ResolutionSelectionChangedCommand { get; private set; }
        public IDelegateCommand ServiceConditionSelectionChangedCommand { get; private set; }
        public IDelegateCommand RangeTextChangedCommand { get; private set; }
        public IDelegateCommand InputSignalUnitSelectionChangedCommand { get; private set; }
        public IDelegateCommand AccuracySelectionChangedCommand { get; private set; }
        /// <summary>
        /// The four Manage commands stay null until InitializeCalibrationRecord or
        /// CreateByCalibrationRecord creates them around the current CalRecord; they are rebuilt on
        /// each of those calls because they capture the record.
        /// </summary>
        public ManageUUTInfoCommandTM ManageUUTInfoCommand { get; private set; }
        public ManageStandardCommandTM ManageStandardCommand { get; private set; }
        public ManageLabInfoCommandTM ManageLabInfoCommand { get; private set; }
        public ManageTestDataCommandTM ManageTestDataCommand { get; private set; }
        public IDelegateCommand SwitchDataViewCommand { get; private set; }
        public IDelegateCommand CalTypeSelectionChangedCommand { get; private set; }
        public IDelegateCommand RecordDataTypeSelectionChangedCommand { get; private set; }
        public IDelegateCommand UUTSubTypeSelectionChangedCommand { get; private set; }
        public IDelegateCommand ScaleTypeSelectionChangedCommand { get; private set; }
        #endregion

        #region Property
        /// <summary>
        /// CreateByCalibrationRecord swaps the stored service condition for the list entry with the
        /// same ID, so the UUT info points at an instance from this list.
        /// </summary>
        private List<ServiceConditionType> _ServiceConditionList;
        public List<ServiceConditionType> ServiceConditionList
        {
            get { return _ServiceConditionList; }
            set
            {
                SetPropertyValue<List<ServiceConditionType>>(ref _ServiceConditionList, value, "ServiceConditionList");
            }
        }

        private ObservableCollection<Pro_BaseErrorCalType> _CalTypeList;
        public ObservableCollection<Pro_BaseErrorCalType> CalTypeList
        {
            get { return _CalTypeList; }
            set
            {
                SetPropertyValue<ObservableCollection<Pro_BaseErrorCalType>>(ref _CalTypeList, value, "CalTypeList");
            }
        }

        /// <summary>
        /// Fixed powers of ten from 1 down to 0.00001.
        /// </summary>
        private List<double> _ResolutionList;
        public List<double> ResolutionList
        {
            get { return _ResolutionList; }
            set
            {
                SetPropertyValue<List<double>>(ref _ResolutionList, value, () => ResolutionList);
            }
        }

        /// <summary>
        /// Flattened sub-types of three temperature UUT types; its first entry is the default input
        /// signal for new UUT info.
        /// </summary>
        private List<UUTType> _InputSignalTypesList;
        public List<UUTType> InputSignalTypesList
        {
            get { return _InputSignalTypesList; }
            set
            {
                SetPropertyValue<List<UUTType>>(ref _InputSignalTypesList, value, () => InputSignalTypesList);
            }
        }

        /// <summary>
        /// A list copy of the temperature units in TemperatureUnitCollection.Units.UnitsArrayKCF.
        /// </summary>
        private List<Unit> _InputSignalUnitsList;
        public List<Unit> InputSignalUnitsList
        {
            get { return _InputSignalUnitsList; }
            set
            {
                SetPropertyValue<List<Unit>>(ref _InputSignalUnitsList, value, () => InputSignalUnitsList);
            }
        }

        private List<double> _AccuracyList;
        public List<double> AccuracyList
        {
            get { return _AccuracyList; }
            set
            {
                SetPropertyValue<List<double>>(ref _AccuracyList, value, () => AccuracyList);
            }
        }
        private List<ProcessRecordDataType> _RecordDataTypeList;
        public List<ProcessRecordDataType> RecordDataTypeList
        {
            get { return _RecordDataTypeList; }
            set
            {
                SetPropertyValue<List<ProcessRecordDataType>>(ref _RecordDataTypeList, value, () => RecordDataTypeList);
            }
        }

        /// <summary>
        /// True only while the UUT's base error calculation type is CalWithFixedValue; set by
        /// CalTypeSelectionChanged.
        /// </summary>
        private bool _IsShowFixedValueError;
        public bool IsShowFixedValueError
        {
            get { return _IsShowFixedValueError; }
            set
            {
                SetPropertyValue<bool>(ref _IsShowFixedValueError, value, "IsShowFixedValueError");
            }
        }

        /// <summary>
        /// Turned on when an opened record already has no-pass text, and after a successful
        /// Calculate it mirrors IsShowNoPassExpander.
        /// </summary>
        private bool _IsShowNoPassContent;
        public bool IsShowNoPassContent
        {
            get { return _IsShowNoPassContent; }
            set
            {
                SetPropertyValue<bool>(ref _IsShowNoPassContent, value, "IsShowNoPassContent");
            }
        }

        /// <summary>
        /// Hidden whenever a profile is (re)applied and on NewCalibration; shown after a successful
        /// Calculate only when no-pass text exists.
        /// </summary>
        private bool _IsShowNoPassExpander;
        public bool IsShowNoPassExpander
        {
            get { return _IsShowNoPassExpander; }
            set
            {
                SetPropertyValue<bool>(ref _IsShowNoPassExpander, value, "IsShowNoPassExpander");
            }
        }

        /// <summary>
        /// Cycle flags follow the profile's Cycles count: 3 shows all three, 2 shows cycles 1 and
        /// 2, and any other value (0, 1 or 4, say) shows only cycle 1.
        /// </summary>
        private bool _IsShowCycle1Data;
        public bool IsShowCycle1Data
        {
            get { return _IsShowCycle1Data; }
            set
            {
                SetPropertyValue<bool>(ref _IsShowCycle1Data, value, "IsShowCycle1Data");
            }
        }

        private bool _IsShowCycle2Data;
        public bool IsShowCycle2Data
        {
            get { return _IsShowCycle2Data; }
            set
            {
                SetPropertyValue<bool>(ref _IsShowCycle2Data, value, "IsShowCycle2Data");
            }
        }

        private bool _IsShowCycle3Data;
        public bool IsShowCycle3Data
        {
            get { return _IsShowCycle3Data; }
            set
            {
                SetPropertyValue<bool>(ref _IsShowCycle3Data, value, "IsShowCycle3Data");
            }
        }

        /// <summary>
        /// Switch-cycle flags follow SwitchCycle the same way: 3 shows all, 2 shows the first two,
        /// anything else shows only the first.
        /// </summary>
        private bool _IsShowSwitchCycle1Data;
        public bool IsShowSwitchCycle1Data
        {
            get { return _IsShowSwitchCycle1Data; }
            set
            {
                SetPropertyValue<bool>(ref _IsShowSwitchCycle1Data, value, "IsShowSwitchCycle1Data");
            }
        }

        private bool _IsShowSwitchCycle2Data;
        public bool IsShowSwitchCycle2Data
        {
            get { return _IsShowSwitchCycle2Data; }
            set
            {
                SetPropertyValue<bool>(ref _IsShowSwitchCycle2Data, value, "IsShowSwitchCycle2Data");
            }
        }

        private bool _IsShowSwitchCycle3Data;
        public bool IsShowSwitchCycle3Data
        {
            get { return _IsShowSwitchCycle3Data; }
            set
            {
                SetPropertyValue<bool>(ref _IsShowSwitchCycle3Data, value, "IsShowSwitchCycle3Data");
            }
        }

        public bool IsChannelView
        {
            get { return _IsChannelView; }
            set
            {
                SetPropertyValue<bool>(ref _IsChannelView, value, "IsChannelView");
            }
        }
        #endregion

        /// <summary>
        /// Initializes a new instance of the Pro_MeasurementRecorderDataProgramViewModel class.
        /// </summary>
        public Pro_MeasurementRecorderDataProgramViewModel()
            : base()
        {
            _View = "Cal2UI_ProcessDataProgram_MeasurementRecorder_DataProgramView";
            // Commands are created before the lookup lists; none of them run until the view
            // invokes them.
            this.InitCommand();
            this.ServiceConditionList = ServiceConditionType.GetServiceConditionType();
            // Works without a record, so it can be filled here before any CalRecord exists.
            this.InputSignalTypesList = this.GetSignalTypesList();
            this.ResolutionList = new List<double>() { 1, 0.1, 0.01, 0.001, 0.0001, 0.00001 };
            this.AccuracyList = new List<double>() { 0.1, 0.2, 0.3, 0.5, 1.0 };
            // Only these two error calculation types are offered; InitializeUUTBaseInfo defaults
            // to CalWithAccurate.
            this.CalTypeList = new ObservableCollection<Pro_BaseErrorCalType>() { Pro_BaseErrorCalType.CalWithAccurate, Pro_BaseErrorCalType.CalWithFixedValue };
            this.InputSignalUnitsList = new List<Unit>(from i in TemperatureUnitCollection.Units.UnitsArrayKCF select i);
            this.RecordDataTypeList = ProcessRecordDataType.Types;
        }

        private void InitCommand()
        {
            this.ActivateCommand = new DelegateCommand(this.FormLoad);
            this.ServiceConditionSelectionChangedCommand = new DelegateCommand(this.ServiceConditionSelectionChanged);
            this.CalTypeSelectionChangedCommand = new DelegateCommand(CalTypeSelectionChanged);
            this.ServiceConditionList = ServiceConditionType.GetServiceConditionType();
            this.ResolutionSelectionChangedCommand = new DelegateCommand(this.ResolutionSelectionChanged);
            this.RangeTextChangedCommand = new DelegateCommand(this.RangeTextChanged);
            this.SwitchDataViewCommand = new DelegateCommand(this.SwitchDataView);
            RecordDataTypeSelectionChangedCommand = new DelegateCommand(RecordDataTypeSelectionChanged);
            UUTSubTypeSelectionChangedCommand = new DelegateCommand(UUTSubTypeSelectionChanged);
            ScaleTypeSelectionChangedCommand = new DelegateCommand(this.ScaleTypeSelectionChanged);
        }

        /// <summary>
        /// 获取信号种类列表
        /// </summary>
        /// <returns>返回信号种类列表</returns>
        public List<UUTType> GetSignalTypesList()
        {
            // Collects the sub-types of three temperature UUT types into one list, in the order of
            // the IDs and then the order of each SubUUTTypeList.
            List<UUTType> allSignalTypes = new List<UUTType>();

            // All is used as a loop: each lambda returns true so iteration never stops early, and
            // the boolean result is ignored.
            new int[] { 200000, 200100, 200200 }.All(uutTypeID =>
                        {
                    Wpf.ModuleBase.Configuration.UUTTypeHelper.GetTemperatureUUTType(uutTypeID)
                            .SubUUTTypeList.All(graduationType =>
                                {
                                    allSignalTypes.Add(graduationType);
                                    return true;
                                });
                    return true;
                });
            return allSignalTypes;
        }
        /// <summary>
        /// 初始化校准结果
        /// </summary>
        /// <param name="record">校准结果</param>
        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            // The base class runs first; the rest reads record.UUTConfiguration to look up the
            // previous record and seed the new one.
            base.InitializeCalibrationRecord(record);
            var uutTConfiguration = record.UUTConfiguration;
            CalibrationInfo calibrationInfo = new CalibrationInfo();
            calibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>();
            calibrationInfo.MeasurementStandarList = new System.Collections.ObjectModel.ObservableCollection<MeasurementStandardInfo>();
            TestProgramConfiguration testProgramConfiguration = new TestProgramConfiguration();
            UUTBaseInfo uutBaseInfo = new Pro_MeasurementRecorderInfo();
            CalibrationProfileBase calibrationProfile = new Pro_MeasurementRecorderCalibrationProfile();

            // Tells InitializeUUTBaseInfo whether the UUT info taken from the last record should
            // be kept or replaced with blank info.
            bool IsExistLast = false;
            CalibrationRecord lastRecord = null;
            try
            {
                // Fetches the newest stored record for this UUT type and configuration ID, to
                // prefill the new one.
                lastRecord = CalibrationDataDAO.GetLastCalibrationDataByUUTTypeID(uutTConfiguration.UUTTypeID, uutTConfiguration.ID);
            }
            catch (Exception ex)
            {
                // A failed lookup is reported and swallowed; lastRecord stays null and the new
                // record starts from defaults.
                ExceptionHelper.HandleException(ex, false);
            }
            if (lastRecord != null)
            {
                // Reuses the last UUT info, re-resolving its UUT type by ID, and reuses its
                // profile with the current user as verifier and the current time as calibration
                // date; its device list is carried over too.
                uutBaseInfo = lastRecord.UUTInfo;
                uutBaseInfo.UUTType = UUTTypeHelper.GetUUTType(lastRecord.UUTInfo.UUTType.UUTTypeID);
                calibrationProfile = lastRecord.TestData.Profile;
                calibrationProfile.Verifier = GlobalParam.Instance.LoginUser.FullName;
                calibrationProfile.CalibrationDate = DateTime.Now;
                calibrationInfo.CalibrationDeviceList = lastRecord.CalibrationInfo.CalibrationDeviceList;
                IsExistLast = true;
            }
            // UUT info is prepared first because the test program configuration lists it and the
            // calibration info reads its received date and uses it for the record number and
            // interval.
            uutBaseInfo = InitializeUUTBaseInfo(uutBaseInfo, uutTConfiguration, IsExistLast);
            testProgramConfiguration = this.InitializeTestProgramConfiguration(testProgramConfiguration, record, uutTConfiguration, uutBaseInfo, calibrationProfile);
            calibrationInfo = InitializeCalibrationInfo(calibrationInfo, uutTConfiguration, uutBaseInfo);

            // The record is attached only after all three parts are built; the commands below
            // capture it.
            this.CalRecord = record;
            record.CalibrationInfo = new CalibrationInfo();
            record.CalibrationInfo = calibrationInfo;
            this.CalRecord.TestConfiguration = new TestProgramConfiguration();
            this.CalRecord.TestConfiguration = testProgramConfiguration;
            this.CalRecord.UUTInfo = new UUTBaseInfo();
            this.CalRecord.UUTInfo = uutBaseInfo;

            this.ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, this.CalRecord, View);
            this.ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, this.CalRecord, View);
            this.ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, this.CalRecord, View);
            this.ManageTestDataCommand = new ManageTestDataCommandTM(this);
            this.ManageMeasurementStandarInfoCommand = new DataProgramBase.ViewModels.ManageMeasurementStandardInfoCommandTM(_uiVisualizer, CalRecord, View, CalRecord.UUTConfiguration.UUTTypeID);
            // AsFound data is created and then immediately rebuilt by InitializeData with
            // initialAllInfo true, which re-derives the profile, replaces the object using the
            // global accuracy setting, keeps the AsFound type and loads the calibration items.
            this.CalRecord.AsFoundData = new Pro_JJG74_2005_TestData(this.CalRecord.UUTInfo, this.CalRecord.TestConfiguration.Profile, new AccuracyGradesSetting());
            this.CalRecord.AsFoundData.DataType = TestDataType.AsFound;
            this.CalRecord.AsFoundData = InitializeData(this.CalRecord.AsFoundData, true);
            (this.CalRecord.AsFoundData as Pro_JJG74_2005_TestData).IsAllValueCalculatedValid = false;

            // Marks the dialog as a new measurement-recorder record.
            this.Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PRO_NEWMEASUREMENTRECORDERRECORD");
        }

        /// <summary>
        /// Fills a calibration info for a new record: reuses the given object or a new one, always
        /// replaces its industry norm list from the configuration, and resets certificate, audit
        /// and upload fields.
        /// </summary>
        private CalibrationInfo InitializeCalibrationInfo(CalibrationInfo calibrationInfo, UUTConfiguration uutTConfiguration, UUTBaseInfo uutBaseInfo)
        {
            CalibrationInfo calibrationInfoReal = new CalibrationInfo();
            if (calibrationInfo != null)
            {
                calibrationInfoReal = calibrationInfo;
            }
            // Rebuilt from the configuration's norms in their order; with no norms the list stays
            // empty and the code and name fields are left as they were.
            calibrationInfoReal.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
            if (uutTConfiguration.IndustryNorms != null)
            {
                for (int i = 0; i < uutTConfiguration.IndustryNorms.Count; i++)
                {
                    SerializableIndustryNorm SerializableIndustryNorm = new SerializableIndustryNorm(uutTConfiguration.IndustryNorms.ToList()[i]);
                    calibrationInfoReal.IndustryNormList.Add(SerializableIndustryNorm);
                }
            }
            // The first norm becomes the record's displayed norm code and name.
            if (calibrationInfoReal.IndustryNormList != null && calibrationInfoReal.IndustryNormList.Count > 0)
            {
                calibrationInfoReal.IndustryNormCode = calibrationInfoReal.IndustryNormList[0].Code;
                calibrationInfoReal.IndustryNormName = calibrationInfoReal.IndustryNormList[0].Name;
            }
            // This runs against the new calibration info and UUT info: CalRecord still holds the
            // placeholders the base class set, which are replaced after this method returns.
            this.SetRecordNo(calibrationInfoReal, uutBaseInfo);
            // A new record starts with no certificate number, verification date, auditor, audit
            // status or upload data.
            calibrationInfoReal.CertificateNo = "";
            // The calibration interval has to be set here, because the due date below is computed
            // from CalIntervalValue and CalIntervalDateTypeObject.
            this.InitializeCalibrationInterval(calibrationInfoReal, uutBaseInfo);
            calibrationInfoReal.CalibrationDate = DateTime.Now;

            calibrationInfoReal.CalIntervalTypes = CalibrationIntervalDateType.GetData();
            // Due date is the calibration date advanced by the interval value in the chosen
            // interval unit.
            calibrationInfoReal.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(calibrationInfoReal.CalibrationDate, calibrationInfoReal.CalIntervalValue.Value, calibrationInfoReal.CalIntervalDateTypeObject);

            calibrationInfoReal.VerificationDate = null;
            calibrationInfoReal.ReceivedDate = uutBaseInfo.ReceivedDate;
            // Environment readings are filled into the calibration info by GlobalDAO.
            GlobalDAO.GetEnvironmentInfo(calibrationInfoReal);
            calibrationInfoReal.WordsOfCertificate = GlobalParam.Instance.PressureSensor.WordsOfCertificate;

            calibrationInfoReal.Verifier = GlobalParam.Instance.LoginUser.FullName;
            calibrationInfoReal.Auditor = null;
            calibrationInfoReal.AuditStatus = null;
            calibrationInfoReal.UploadStatus = null;
            calibrationInfoReal.UploadDate = null;
            // The lab defaults to the one linked to the logged-in user.
            calibrationInfoReal.LabInfo = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);
            // The configuration's calibration items are copied into the record; InitialTestItem
            // later filters them by service condition.
            if (this.CalRecord.UUTConfiguration.CalibrationItemList != null)
                calibrationInfoReal.CalibrationItemConfig = new ObservableCollection<CalibrationItem>(this.CalRecord.UUTConfiguration.CalibrationItemList);
            // JJGCalibrationMode true gives a Calibration business type, false gives Verification.
            calibrationInfoReal.BusinessType = (CalRecord.JJGCalibrationMode) ? BusinessType.Calibration : BusinessType.Verification;

            return calibrationInfoReal;
        }

        /// <summary>
        /// Links the record, its UUT configuration, UUT type and the single UUT into one test
        /// program configuration started from the data center; a null profile becomes a blank
        /// CalibrationProfileBase.
        /// </summary>
        private TestProgramConfiguration InitializeTestProgramConfiguration(TestProgramConfiguration testProgramConfiguration, CalibrationRecord calibrationRecord, UUTConfiguration uutConfiguration, UUTBaseInfo uutBaseInfo, CalibrationProfileBase profile)
        {
            TestProgramConfiguration testProgramConfigurationReal = new TestProgramConfiguration();
            if (testProgramConfiguration != null)
            {
                testProgramConfigurationReal = testProgramConfiguration;
            }
            testProgramConfigurationReal.Profile = new CalibrationProfileBase();
            if (profile != null)
            {
                testProgramConfigurationReal.Profile = profile;
            }
            testProgramConfigurationReal.CalibrationRecords = new ObservableCollection<CalibrationRecord> { calibrationRecord };
            testProgramConfigurationReal.Configuration = uutConfiguration;
            // Keeps the existing UUT type when the configuration has no current one.
            if (uutConfiguration.CurrentUUTType != null)
            {
                testProgramConfigurationReal.UUTType = uutConfiguration.CurrentUUTType;
            }
            testProgramConfigurationReal.CallEntry = TestProgramConfiguration.TestProgramCallEntry.DataCenter;
            testProgramConfigurationReal.UUTObjects = new ObservableCollection<UUTBaseInfo> { uutBaseInfo };

            return testProgramConfigurationReal;
        }

        /// <summary>
        /// Without a last record the given info is replaced by a blank Pro_MeasurementRecorderInfo
        /// with the configuration's current UUT type and empty name and factory number; in both
        /// cases sub-type, input signal and calculation type are then settled.
        /// </summary>
        private UUTBaseInfo InitializeUUTBaseInfo(UUTBaseInfo uutBaseInfo, UUTConfiguration uutConfiguration, bool IsExistLast)
        {
            UUTBaseInfo uutBaseInfoReal = new UUTBaseInfo();
            if (uutBaseInfo != null)
            {
                uutBaseInfoReal = uutBaseInfo;
            }
            if (!IsExistLast)
            {
                uutBaseInfoReal = new Pro_MeasurementRecorderInfo();
                uutBaseInfoReal.UUTType = uutConfiguration.CurrentUUTType;
                uutBaseInfoReal.UUTName = string.Empty;
                uutBaseInfoReal.FactoryNo = string.Empty;
            }

            // pInfo and uutBaseInfoReal are the same object, so the changes below land in the
            // returned info.
            Pro_MeasurementRecorderInfo pInfo = uutBaseInfoReal as Pro_MeasurementRecorderInfo;
            // A missing sub-type gets a fixed default sub-type ID; a present one is re-resolved by
            // its own ID through UUTTypeHelper.
            if (pInfo.SubUUTType == null)
                pInfo.SubUUTType = UUTTypeHelper.GetUUTSubType(40005010);
            else
                pInfo.SubUUTType = UUTTypeHelper.GetUUTSubType(uutBaseInfoReal.SubUUTType.UUTTypeID);
            // A missing input signal takes the first entry of InputSignalTypesList; a present one
            // is re-resolved by ID.
            if (pInfo.InputSignalType == null)
                pInfo.InputSignalType = InputSignalTypesList.FirstOrDefault();
            else
                pInfo.InputSignalType = UUTTypeHelper.GetTemperatureSubUUTType(pInfo.InputSignalType.UUTTypeID);

            if (pInfo.BaseErrorCalType == null)
            {
                pInfo.BaseErrorCalType = Pro_BaseErrorCalType.CalWithAccurate;
            }
            // The service condition is always reset to the global default, even when the info came
            // from the last record.
            pInfo.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;

            return uutBaseInfoReal;
        }

        /// <summary>
        /// Rebuilds whichever of AsFound and AsLeft exist; a null data set stays null.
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
        /// 通过校准结果创建数据方案
        /// </summary>
        /// <param name="record">校准结果</param>
        public override void CreateByCalibrationRecord(CalibrationRecord record)
        {
            // IsNew false stops RangeTextChanged from rebuilding test data for this stored record.
            this.IsNew = false;
            this.Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PRO_EDITMEASUREMENTRECORDERRECORD");
            this.CalRecord = record;
            // A record stored without a test configuration gets one linking itself, its
            // configuration and UUT type, with a blank profile.
            if (this.CalRecord.TestConfiguration == null)
            {
                this.CalRecord.TestConfiguration = new TestProgramConfiguration();
                this.CalRecord.TestConfiguration.CalibrationRecords = new ObservableCollection<CalibrationRecord>() { CalRecord };
                this.CalRecord.TestConfiguration.Configuration = CalRecord.UUTConfiguration;
                this.CalRecord.TestConfiguration.UUTType = CalRecord.UUTConfiguration.CurrentUUTType;
                this.CalRecord.TestConfiguration.Profile = new CalibrationProfileBase();
            }
            // An unknown business type is treated as Verification.
            if (this.CalRecord.CalibrationInfo.BusinessType == BusinessType.Unknow)
                this.CalRecord.CalibrationInfo.BusinessType = BusinessType.Verification;

            if (this.CalRecord.CalibrationInfo.IndustryNormList != null &&
                this.CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                this.CalRecord.CalibrationInfo.IndustryNormCode = this.CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                this.CalRecord.CalibrationInfo.IndustryNormName = this.CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }

            Pro_MeasurementRecorderInfo pInfo = this.CalRecord.UUTInfo as Pro_MeasurementRecorderInfo;

            // Replaces the stored service condition with the list instance of the same ID, if any.
            for (int i = 0; i < ServiceConditionList.Count; i++)
            {
                if (pInfo.ServiceCondition != null && pInfo.ServiceCondition.ID == ServiceConditionList[i].ID)
                {
                    pInfo.ServiceCondition = ServiceConditionList[i];
                    break;
                }
            }
            // && binds tighter than ||, so this reads "null, or Unknown with a list present": such
            // records take the global default condition by ID; others are looked up by their own
            // ID, which yields null if the ID is not in the list.
            if (pInfo.ServiceCondition == null ||
                pInfo.ServiceCondition == ServiceConditionType.Unknown &&
                ServiceConditionList != null)
            {
                pInfo.ServiceCondition = ServiceConditionList.Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault();
            }
            else
            {
                pInfo.ServiceCondition = ServiceConditionList.Where(t => t.ID == pInfo.ServiceCondition.ID).FirstOrDefault();
            }

            // A missing UUT type defaults to the measurement-recorder constant; a present one is
            // re-resolved by ID.
            if (pInfo.UUTType == null)
            {
                pInfo.UUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.PRO_MEASUREMENTRECORDER);
            }
            else
            {
                pInfo.UUTType = UUTTypeHelper.GetUUTType(pInfo.UUTType.UUTTypeID);
            }
            // The sub-type is taken from the resolved UUT type's own list: its first entry when
            // unset, otherwise the entry with the same ID, or null when none matches.
            if (pInfo.SubUUTType == null)
            {
                pInfo.SubUUTType = pInfo.UUTType.SubUUTTypeList.FirstOrDefault();
            }
            else
            {
                pInfo.SubUUTType = pInfo.UUTType.SubUUTTypeList.FirstOrDefault(t => t.UUTTypeID == pInfo.SubUUTType.UUTTypeID);
            }
            // An input signal whose ID appears in InputSignalTypesList is replaced by the helper's
            // temperature sub-type with that ID; others are left as stored. InputSignalType is
            // expected to be set on stored records.
            for (int i = 0; i < InputSignalTypesList.Count; i++)
            {
                if (pInfo.InputSignalType.UUTTypeID == InputSignalTypesList[i].UUTTypeID)
                {
                    pInfo.InputSignalType = UUTTypeHelper.GetTemperatureSubUUTType(pInfo.InputSignalType.UUTTypeID);
                }
            }
            // Stored data are restored through AssignmentData and rebound to the re-resolved UUT
            // info; IsCalculation is set so the record counts as already calculated.
            if (this.CalRecord.AsFoundData != null)
            {
                this.CalRecord.AsFoundData.AssignmentData();
                this.CalRecord.AsFoundData.UUTInfo = CalRecord.UUTInfo;
                this.CalRecord.CalibrationInfo.IsCalculation = true;
            }
            if (this.CalRecord.AsLeftData != null)
            {
                this.CalRecord.AsLeftData.AssignmentData();
                this.CalRecord.AsLeftData.UUTInfo = CalRecord.UUTInfo;
                this.CalRecord.CalibrationInfo.IsCalculation = true;
            }
            // Shows the no-pass section when the stored record has no-pass text.
            if (!string.IsNullOrEmpty(this.CalRecord.CalibrationInfo.NoPassContent))
                this.IsShowNoPassContent = true;

            // Commands are rebuilt around the opened record, replacing any built for an earlier
            // one.
            this.ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, CalRecord, View);
            this.ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, CalRecord, View);
            this.ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, CalRecord, View);
            this.ManageTestDataCommand = new ManageTestDataCommandTM(this);
            this.ManageMeasurementStandarInfoCommand = new DataProgramBase.ViewModels.ManageMeasurementStandardInfoCommandTM(_uiVisualizer, CalRecord, View, CalRecord.UUTConfiguration.UUTTypeID);
        }
        /// <summary>
        /// 窗口加载时调用（在加载校准数据时调用）
        /// </summary>
        public override void FormLoad()
        {
            // After the base load, both data sets get their calibration items (null sets are
            // skipped), then the cycle flags are set from the current test data profile.
            base.FormLoad();
            this.InitialTestItem(this.CalRecord.AsFoundData);
            this.InitialTestItem(this.CalRecord.AsLeftData);
            if (this.CalRecord.TestData.Profile.Cycles == 3)
            {
                this.IsShowCycle1Data = this.IsShowCycle2Data = this.IsShowCycle3Data = true;
            }
            else if (this.CalRecord.TestData.Profile.Cycles == 2)
            {
                this.IsShowCycle1Data = this.IsShowCycle2Data = true;
                this.IsShowCycle3Data = false;
            }
            else
            {
                this.IsShowCycle1Data = true;
                this.IsShowCycle2Data = this.IsShowCycle3Data = false;
            }
            // Switch-cycle flags change only for a measurement-recorder profile; for any other
            // profile type they keep their previous values.
            Pro_MeasurementRecorderCalibrationProfile defaultProfile = this.CalRecord.TestData.Profile as Pro_MeasurementRecorderCalibrationProfile;
            if (defaultProfile != null)
            {
                if (defaultProfile.SwitchCycle == 3)
                {
                    this.IsShowSwitchCycle1Data = this.IsShowSwitchCycle2Data = this.IsShowSwitchCycle3Data = true;
                }
                else if (defaultProfile.SwitchCycle == 2)
                {
                    this.IsShowSwitchCycle1Data = this.IsShowSwitchCycle2Data = true;
                    this.IsShowSwitchCycle3Data = false;
                }
                else
                {
                    this.IsShowSwitchCycle1Data = true;
                    this.IsShowSwitchCycle2Data = this.IsShowSwitchCycle3Data = false;
                }
            }
        }

        /// <summary>
        /// The profile is always rebuilt from the UUT info first, even for null data. With
        /// initialAllInfo true the data object is replaced by a new one using the global accuracy,
        /// keeping its DataType, and then gets the profile and calibration items; with false the
        /// same object is kept and only its result is reset to InCalibration.
        /// </summary>
        public override TestDataBase InitializeData(TestDataBase data, bool initialAllInfo)
        {
            Pro_MeasurementRecorderInfo cInfo = this.CalRecord.UUTInfo as Pro_MeasurementRecorderInfo;
            this.CalRecord.TestConfiguration.Profile = this.InitializeProfile(cInfo);
            if (data != null)
            {
                TestDataType dataType = data.DataType;
                if (initialAllInfo)
                {
                    data = new Pro_JJG74_2005_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, GlobalParam.Instance.PressureSensor.Accuracy);
                }
                data.DataType = dataType;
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
        /// Like InitializeData with all info, for a fresh data set of the given type; reference
        /// values get one more decimal digit than the UUT, so 2 UUT digits give 3.
        /// </summary>
        public override TestDataBase NewTestData(TestDataType dataType)
        {
            Pro_MeasurementRecorderInfo cInfo = this.CalRecord.UUTInfo as Pro_MeasurementRecorderInfo;
            this.CalRecord.TestConfiguration.Profile = this.InitializeProfile(cInfo);
            TestDataBase data = new Pro_JJG74_2005_TestData(this.CalRecord.UUTInfo, this.CalRecord.TestConfiguration.Profile, GlobalParam.Instance.PressureSensor.Accuracy);
            data.DataType = dataType;
            data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;
            data.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            data.Profile = this.CalRecord.TestConfiguration.Profile;
            this.InitilizeProfile(data);
            this.InitialTestItem(data);
            return data;
        }

        /// <summary>
        /// Loads calibration items matching the UUT's service condition into JJG74 test data; a
        /// null data set is ignored.
        /// </summary>
        private void InitialTestItem(TestDataBase testdata)
        {
            if (testdata == null)
                return;
            Pro_MeasurementRecorderInfo dialInfo = this.CalRecord.UUTInfo as Pro_MeasurementRecorderInfo;
            ObservableCollection<CalibrationItem> collection = new ObservableCollection<CalibrationItem>();
            // On the first call without a record snapshot, the configuration's matching items are
            // stored on the record as a deep copy made by a binary serialize and deserialize round
            // trip, so edits to the record's items don't reach the configuration's own list. That
            // snapshot holds only the items matching the service condition at that time.
            if (this.CalRecord.CalibrationInfo.CalibrationItemConfig == null)
            {
                if (this.CalRecord.UUTConfiguration.CalibrationItemList != null)
                {
                    collection = new ObservableCollection<CalibrationItem>(this.CalRecord.UUTConfiguration.CalibrationItemList.Where(t => (t.ServiceCondition == dialInfo.ServiceCondition)));
                    this.CalRecord.CalibrationInfo.CalibrationItemConfig = (ObservableCollection<CalibrationItem>)SerializerFactory.BinaryDeserialize(null, SerializerFactory.BinarySerialize(collection));
                }
            }
            else
                collection = new ObservableCollection<CalibrationItem>(this.CalRecord.CalibrationInfo.CalibrationItemConfig.Where(t => (t.ServiceCondition == dialInfo.ServiceCondition)));

            // Only Pro_JJG74_2005_TestData takes calibration items; other data types are left
            // alone.
            Pro_JJG74_2005_TestData pData = testdata as Pro_JJG74_2005_TestData;
            if (pData != null)
            {
                pData.InitialCalibrationItems(collection);
            }
        }

        /// <summary>
        /// Reuses and updates the current test data's measurement-recorder profile when there is
        /// one, otherwise a new profile; range, unit display text and configuration come from the
        /// UUT info, and the result is whatever the profile view model returns. InputSignalUnit
        /// must be set on the UUT info.
        /// </summary>
        private Pro_MeasurementRecorderCalibrationProfile InitializeProfile(Pro_MeasurementRecorderInfo pInfo)
        {
            Pro_MeasurementRecorderCalibrationProfile profile = new Pro_MeasurementRecorderCalibrationProfile();
            if (this.CalRecord.TestData != null &&
                this.CalRecord.TestData.Profile != null &&
                this.CalRecord.TestData.Profile is Pro_MeasurementRecorderCalibrationProfile)
            {
                profile = this.CalRecord.TestData.Profile as Pro_MeasurementRecorderCalibrationProfile;
            }
            profile.InputSignalURV = pInfo.InputSignalURV;
            profile.InputSignalLRV = pInfo.InputSignalLRV;
            profile.InputSignalUnit = pInfo.InputSignalUnit.Display;
            profile.UUTConfiguration = this.CalRecord.UUTConfiguration;
            Pro_MeasurementRecorderProfileViewModel vm = new Pro_MeasurementRecorderProfileViewModel(profile);
            profile = vm.GetCalibrationProfile() as Pro_MeasurementRecorderCalibrationProfile;
            return profile;
        }

        /// <summary>
        /// Lets JJG74 data rebuild its profile, makes that profile the configuration's profile,
        /// updates the cycle flags from it, hides the no-pass expander and rebuilds the grouped
        /// data list.
        /// </summary>
        protected override void InitilizeProfile(Cal2.DomainModel.Calibration.TestData.TestDataBase data)
        {
            if (data == null)
                return;
            var jj2005 = data as Pro_JJG74_2005_TestData;
            if (jj2005 != null)
            {
                data.InitilizeProfile(true);
            }
            this.CalRecord.TestConfiguration.Profile = data.Profile;
            if (this.CalRecord.TestConfiguration.Profile.Cycles == 3)
            {
                this.IsShowCycle1Data = this.IsShowCycle2Data = this.IsShowCycle3Data = true;
            }
            else if (this.CalRecord.TestConfiguration.Profile.Cycles == 2)
            {
                this.IsShowCycle1Data = this.IsShowCycle2Data = true;
                this.IsShowCycle3Data = false;
            }
            else
            {
                this.IsShowCycle1Data = true;
                this.IsShowCycle2Data = this.IsShowCycle3Data = false;
            }
            if ((this.CalRecord.TestConfiguration.Profile as Pro_MeasurementRecorderCalibrationProfile).SwitchCycle == 3)
            {
                this.IsShowSwitchCycle1Data = this.IsShowSwitchCycle2Data = this.IsShowSwitchCycle3Data = true;
            }
            else if ((this.CalRecord.TestConfiguration.Profile as Pro_MeasurementRecorderCalibrationProfile).SwitchCycle == 2)
            {
                this.IsShowSwitchCycle1Data = this.IsShowSwitchCycle2Data = true;
                this.IsShowSwitchCycle3Data = false;
            }
            else
            {
                this.IsShowSwitchCycle1Data = true;
                this.IsShowSwitchCycle2Data = this.IsShowSwitchCycle3Data = false;
            }
            this.IsShowNoPassExpander = false;
            jj2005.InitilizeGroupedTestDataList();
        }

        /// <summary>
        /// Collects every failing field instead of stopping at the first: each failure sets the
        /// result false and appends a localized "field must not be empty" line ending in CRLF; the
        /// base result stands only when all checks here pass.
        /// </summary>
        public override bool ValidBaseInfo(ref string errorMessage)
        {
            bool isValid = true;

            isValid = base.ValidBaseInfo(ref errorMessage);

            Pro_MeasurementRecorderInfo pInfo = this.CalRecord.UUTInfo as Pro_MeasurementRecorderInfo;

            if (string.IsNullOrEmpty(pInfo.UUTName))
            {
                isValid = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_UUTNAME") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }

            if (pInfo.ServiceCondition == null || pInfo.ServiceCondition == ServiceConditionType.Unknown)
            {
                isValid = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_USECONDITION") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            // Fails on a NaN bound, a missing unit, or when either bound is positive and LRV is
            // not below URV. LRV 100, URV 50 fails; LRV 0, URV 0 passes because neither is
            // positive; LRV -10, URV -50 also passes for the same reason.
            if (double.IsNaN(pInfo.InputSignalLRV) ||
                double.IsNaN(pInfo.InputSignalURV) ||
                pInfo.InputSignalUnit == null ||
                (pInfo.InputSignalLRV > 0 || pInfo.InputSignalURV > 0) && pInfo.InputSignalLRV >= pInfo.InputSignalURV)
            {
                isValid = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            // Resolution must be a positive number; NaN, 0 or a negative value fails.
            if (double.IsNaN(pInfo.Resolution) || pInfo.Resolution <= 0)
            {
                isValid = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_RESOLUTION") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }

            return isValid;
        }

        /// <summary>
        /// Only JJG74 data have a grouped list to rebuild for binding.
        /// </summary>
        public override void InitialBindingPressureData(Cal2.DomainModel.Calibration.TestData.TestDataBase testData)
        {
            if (testData is Pro_JJG74_2005_TestData)
            {
                (testData as Pro_JJG74_2005_TestData).InitilizeGroupedTestDataList();
            }
        }

        /// <summary>
        /// A new service condition re-filters calibration items for both data sets.
        /// </summary>
        private void ServiceConditionSelectionChanged()
        {
            this.InitialTestItem(this.CalRecord.AsFoundData);
            this.InitialTestItem(this.CalRecord.AsLeftData);
        }

        /// <summary>
        /// A resolution change rebuilds both data sets completely, replacing their data objects.
        /// </summary>
        private void ResolutionSelectionChanged()
        {
            if (this.CalRecord.UUTInfo == null)
                return;
            this.RedoInitializeTestData(true);
        }

        /// <summary>
        /// Range edits rebuild the test data only for new records; a stored record keeps its data.
        /// </summary>
        private void RangeTextChanged()
        {
            if (this.IsNew)
            {
                this.RedoInitializeTestData(true);
            }

        }

        /// <summary>
        /// 测量仪表子类型切换
        /// </summary>
        private void UUTSubTypeSelectionChanged()
        {
            Pro_MeasurementRecorderInfo pInfo = this.CalRecord.UUTInfo as Pro_MeasurementRecorderInfo;

            Pro_JJG74_2005_TestData testData = null;
            if (this.CalRecord.TestData != null)
            {
                testData = this.CalRecord.TestData as Pro_JJG74_2005_TestData;
            }

            if (testData != null)
            {
                InitialTestItem(testData);
                testData.InitializeDecimalDigits();
            }

            if (pInfo != null)
            {
                pInfo.RefreshUI();
            }
        }

        /// <summary>
        /// 记录数据类型切换
        /// </summary>
        private void RecordDataTypeSelectionChanged()
        {
            Pro_MeasurementRecorderInfo pInfo = this.CalRecord.UUTInfo as Pro_MeasurementRecorderInfo;

            Pro_JJG74_2005_TestData testData = null;
            if (this.CalRecord.TestData != null)
            {
                testData = this.CalRecord.TestData as Pro_JJG74_2005_TestData;
            }

            if (testData != null)
            {
                InitialTestItem(testData);
                testData.InitializeDecimalDigits();
            }

            if (pInfo != null)
            {
                pInfo.RefreshUI();
            }
        }

        /// <summary>
        /// 切换通道的数据视图
        /// </summary>
        private void SwitchDataView()
        {
            this.IsChannelView = !this.IsChannelView;
        }

        /// <summary>
        /// 误差类型切换
        /// </summary>
        private void CalTypeSelectionChanged()
        {
            IsShowFixedValueError = (this.CalRecord.UUTInfo as Pro_MeasurementRecorderInfo).BaseErrorCalType == Pro_BaseErrorCalType.CalWithFixedValue;
        }

        /// <summary>
        /// A scale type change only recomputes decimal digits; calibration items are kept.
        /// </summary>
        private void ScaleTypeSelectionChanged()
        {
            Pro_MeasurementRecorderInfo pInfo = this.CalRecord.UUTInfo as Pro_MeasurementRecorderInfo;

            Pro_JJG74_2005_TestData testData = null;
            if (this.CalRecord.TestData != null)
            {
                testData = this.CalRecord.TestData as Pro_JJG74_2005_TestData;
            }

            if (testData != null)
            {
                testData.InitializeDecimalDigits();
            }

            if (pInfo != null)
            {
                pInfo.RefreshUI();
            }
        }

        /// <summary>
        /// After a successful base calculation the no-pass expander and its content are shown
        /// exactly when the record has no-pass text; a failed calculation leaves them unchanged.
        /// </summary>
        public override bool Calculate(bool isShowMessage)
        {
            bool result = base.Calculate(isShowMessage);
            if (result)
            {
                this.IsShowNoPassExpander = !string.IsNullOrEmpty(CalRecord.CalibrationInfo.NoPassContent);
                this.IsShowNoPassContent = this.IsShowNoPassExpander;
                Pro_JJG74_2005_TestData data;
                if (this.CalRecord.AsLeftData != null)
                {
                    data = this.CalRecord.AsLeftData as Pro_JJG74_2005_TestData;
                }
                else
                {
                    data = this.CalRecord.AsFoundData as Pro_JJG74_2005_TestData;
                }
            }
            return result;
        }

        /// <summary>
        /// JJG-standard configurations follow the global calibration-mode setting; every other
        /// standard always uses calibration mode, which InitializeCalibrationInfo turns into a
        /// Calibration business type.
        /// </summary>
        public override void NewCalibration()
        {
            base.NewCalibration();
            this.IsShowNoPassExpander = false;
            this.CalRecord.JJGCalibrationMode = this.CalRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG ? GlobalParam.Instance.IsCalibrationMode : true;
        }

        /// <summary>
        /// Edits a clone of the current profile in UUTCalProfileHelper; cancelling leaves
        /// everything unchanged. Checking is turned off when the record already has a Pass or
        /// UnPass result. On OK the record is marked not calculated and both data sets share the
        /// new profile, AsFound last so its profile and flags end up in the test configuration.
        /// </summary>
        public override void NewCalibrationProfile()
        {
            if (this.CalRecord.TestData == null)
                return;
            CalibrationProfileBase newProfile = this.CalRecord.TestData.Profile.Clone() as Pro_MeasurementRecorderCalibrationProfile;
            if (this.CalRecord.UUTInfo == null)
                return;
            UUT uut = this.CalRecord.UUTInfo.ConvertToUUT();

            bool IsCheck = true;
            if (this.CalRecord.CalibrationInfo != null)
            {
                if (this.CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.Pass
                    || this.CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.UnPass)
                {
                    IsCheck = false;
                }
            }

            UUTCalProfileHelper helper = new UUTCalProfileHelper(uut, newProfile, true, IsCheck, this.MyViewWindow);
            if (!helper.IsOK)
                return;

            newProfile = helper.Profile;
            this.CalRecord.CalibrationInfo.IsCalculation = false;
            if (this.CalRecord.AsLeftData != null)
            {
                this.CalRecord.AsLeftData.Profile = newProfile;
                this.InitilizeProfile(this.CalRecord.AsLeftData);
            }
            if (this.CalRecord.AsFoundData != null)
            {
                this.CalRecord.AsFoundData.Profile = newProfile;
                this.InitilizeProfile(this.CalRecord.AsFoundData);
            }
        }

        /// <summary>
        /// 设置默认数据
        /// </summary>
        public override void SetDefaultValue(TestDataBase testData)
        {
            // Only Pro_TestDataBase data are padded with default values; other data types are left
            // as they are.
            if (testData as Pro_TestDataBase != null)
            {
                (testData as Pro_TestDataBase).PaddingTestData();
            }

        }
    }
}
