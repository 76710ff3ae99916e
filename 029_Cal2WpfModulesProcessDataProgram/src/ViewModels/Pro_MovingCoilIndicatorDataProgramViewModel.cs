/*
 * Builds and maintains the calibration record behind a moving-coil indicator data-entry view. It
 * fills the record's UUT info, test program configuration and calibration info, and keeps the
 * as-found and as-left test data in step with the UUT settings. A new record goes through
 * InitializeCalibrationRecord, which seeds from the last stored record of the same UUT type when
 * one exists. A stored record goes through CreateByCalibrationRecord. FormLoad, wired to
 * ActivateCommand, reads CalRecord, so one of those two must run first. CalRecord is the state
 * every method shares; rebuilding test data runs InitializeProfile, then InitilizeProfile, then
 * InitialTestItem, and RefreshErrorLineData turns judged results into chart series.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Windows;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.Profiles.ProcessNew;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.ProcessNew;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.Calibration.UUTInfo.ProcessNew;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.Temperatures;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.MetrologyBase;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Modules.DataProgramBase.DataStruct;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.Wpf.Modules.UUT.ViewModels.Profile;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase.ViewModels;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using DelegateCommand = Cal2.Windows.Mvvm.DelegateCommand;
using Cal2.Util;
using Cal2Chart.Helper;
using Microsoft.Research.DynamicDataDisplay.Charts;
using Selbera.Domain;
using Unit=Selbera.Domain.Unit;

namespace Cal2.Wpf.Modules.ProcessDataProgram.ViewModels
{
    /// <summary>
    /// NonShared makes MEF create a separate instance for every import, so each opened record gets
    /// its own view model and its own CalRecord. The export string is the name this view model is
    /// registered under.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2DataProgram_ProcessMovingCoilIndicatorVM")]
    public class Pro_MovingCoilIndicatorDataProgramViewModel : DataProgramViewModelBase
    {
        // Fields
        [Import]
        private IUIVisualizer _uiVisualizer;
        /// <summary>
        /// Backing field of IsShowFixedValueBox; the constructor sets it to Collapsed. Because it
        /// is public, code that writes it directly bypasses the change notification raised by the
        /// property setter.
        /// </summary>
        public Visibility _IsShowFixedValueBox;
        /// <summary>
        /// Backing field of IsAccurateEnabled; the constructor sets it to Visible. Like the field
        /// above, direct writes raise no change notification.
        /// </summary>
        public Visibility _IsAccurateEnabled;
        /// <summary>
        /// View key set once in the constructor. It is exposed read-only through View and handed to
        /// every command wrapper built for the record.
        /// </summary>
        private string _View;
        private string _Title;
        /// <summary>
        /// Command wrappers are rebuilt each time a record is initialized or opened, so they always
        /// point at the current CalRecord.
        /// </summary>
        private ManageUUTInfoCommandTM _ManageUUTInfoCommand;
        private ManageStandardCommandTM _ManageStandardCommand;
        private ManageLabInfoCommandTM _ManageLabInfoCommand;
        private ManageTestDataCommandTM _ManageTestDataCommand;
        /// <summary>
        /// Service conditions shown in the selector. Record values are swapped for the entry with
        /// the same ID from this list, so the selected item is an instance the selector holds.
        /// </summary>
        private List<ServiceConditionType> _ServiceConditionList;
        /// <summary>
        /// Choices for the basic error level; the constructor fills it with 1 and 1.5.
        /// </summary>
        private List<double> _AccurateLevelList;
        /// <summary>
        /// Set after a successful Calculate to the same value as _IsShowNoPassExpander.
        /// </summary>
        private bool _IsShowNoPassContent;
        private bool _IsShowNoPassExpander;
        /// <summary>
        /// The three cycle flags and the three switch-cycle flags are written only by
        /// InitCycleDataVisibility, from the profile's Cycles and SwitchCycle values.
        /// </summary>
        private bool _IsShowCycle1Data;
        private bool _IsShowCycle2Data;
        private bool _IsShowCycle3Data;
        private bool _IsShowSwitchCycle1Data;
        private bool _IsShowSwitchCycle2Data;
        private bool _IsShowSwitchCycle3Data;
        /// <summary>
        /// Computed once in the constructor from the product's company; it does not change
        /// afterwards.
        /// </summary>
        private bool _IsConST;
        /// <summary>
        /// Temperature units from RTDSignalType, loaded in the constructor.
        /// </summary>
        private List<Unit> _InputSignalUnitsList;
        /// <summary>
        /// Flattened sub-types from GetSignalTypesList. It is also the fallback source for the
        /// UUT's input signal type.
        /// </summary>
        private List<UUTType> _InputSignalTypesList;
        private ObservableCollection<Pro_BaseErrorCalType> _CalTypeList;
       
        /// <summary>
        /// Returns the constant view key from the constructor. Overriding it lets the base class
        /// and the command wrappers find the matching view.
        /// </summary>
        public override string View
        {
            get
            {
                return this._View;
            }
        }

        /// <summary>
        /// Set to a localized "new record" string by InitializeCalibrationRecord and to an "edit
        /// record" string by CreateByCalibrationRecord.
        /// </summary>
        public string Title
        {
            get
            {
                return this._Title;
            }
            set
            {
                SetPropertyValue<string>(ref this._Title, value, "Title");
            }
        }

        /// <summary>
        /// Replaced whenever a record is loaded. Assigning through the setter raises a change
        /// notification, so bindings pick up the wrapper for the new record.
        /// </summary>
        public Cal2.Wpf.Modules.DataProgramBase.DataStruct.ManageUUTInfoCommandTM ManageUUTInfoCommand
        {
            get
            {
                return this._ManageUUTInfoCommand;
            }
            set
            {
                SetPropertyValue<Cal2.Wpf.Modules.DataProgramBase.DataStruct.ManageUUTInfoCommandTM>(ref this._ManageUUTInfoCommand, value, "ManageUUTInfoCommand");
            }
        }
        public Cal2.Wpf.Modules.DataProgramBase.DataStruct.ManageStandardCommandTM ManageStandardCommand
        {
            get
            {
                return this._ManageStandardCommand;
            }
            set
            {
                SetPropertyValue<Cal2.Wpf.Modules.DataProgramBase.DataStruct.ManageStandardCommandTM>(ref this._ManageStandardCommand, value, "ManageStandardCommand");
            }
        }
        public Cal2.Wpf.Modules.DataProgramBase.DataStruct.ManageLabInfoCommandTM ManageLabInfoCommand
        {
            get
            {
                return this._ManageLabInfoCommand;
            }
            set
            {
                SetPropertyValue<Cal2.Wpf.Modules.DataProgramBase.DataStruct.ManageLabInfoCommandTM>(ref this._ManageLabInfoCommand, value, "ManageLabInfoCommand");
            }
        }
		
		/// <summary>
		/// Unlike the other three wrappers, this one takes the whole view model rather than the
		/// visualizer, record and view key.
		/// </summary>
		public Cal2.Wpf.Modules.DataProgramBase.DataStruct.ManageTestDataCommandTM ManageTestDataCommand
        {
            get
            {
                return this._ManageTestDataCommand;
            }
            set
            {
                SetPropertyValue<Cal2.Wpf.Modules.DataProgramBase.DataStruct.ManageTestDataCommandTM>(ref this._ManageTestDataCommand, value, "ManageTestDataCommand");
            }
        }

        /// <summary>
        /// Loaded once in the constructor. CreateByCalibrationRecord and FormLoad look entries up
        /// by ID, and a missing ID yields a null service condition.
        /// </summary>
        public List<ServiceConditionType> ServiceConditionList
        {
            get
            {
                return this._ServiceConditionList;
            }
            set
            {
                SetPropertyValue<List<ServiceConditionType>>(ref this._ServiceConditionList, value, "ServiceConditionList");
            }
        }
        /// <summary>
        /// 基本误差列表
        /// </summary>
        public List<double> AccurateLevelList
        {
            // The setter uses the expression-based SetPropertyValue overload, which names the
            // property through a lambda rather than a string.
            get { return _AccurateLevelList; }
            set
            {
                SetPropertyValue(ref _AccurateLevelList, value, () => AccurateLevelList);
            }
        }

        /// <summary>
        /// Always equals IsShowNoPassExpander after Calculate. It is reset only indirectly, because
        /// NewCalibration and InitilizeProfile clear only the expander flag.
        /// </summary>
        public bool IsShowNoPassContent
        {
            get
            {
                return this._IsShowNoPassContent;
            }
            set
            {
                SetPropertyValue<bool>(ref this._IsShowNoPassContent, value, "IsShowNoPassContent");
            }
        }

        /// <summary>
        /// True only when the calibration info carries non-empty NoPassContent after a successful
        /// calculation. NewCalibration and InitilizeProfile set it back to false.
        /// </summary>
        public bool IsShowNoPassExpander
        {
            get
            {
                return this._IsShowNoPassExpander;
            }
            set
            {
                SetPropertyValue<bool>(ref this._IsShowNoPassExpander, value, "IsShowNoPassExpander");
            }
        }
        /// <summary>
        /// InitCycleDataVisibility always sets this flag to true, whatever the cycle count.
        /// </summary>
        public bool IsShowCycle1Data
        {
            get
            {
                return this._IsShowCycle1Data;
            }
            set
            {
                SetPropertyValue<bool>(ref this._IsShowCycle1Data, value, "IsShowCycle1Data");
            }
        }


        /// <summary>
        /// True when the profile has two or three cycles.
        /// </summary>
        public bool IsShowCycle2Data
        {
            get
            {
                return this._IsShowCycle2Data;
            }
            set
            {
                SetPropertyValue<bool>(ref this._IsShowCycle2Data, value, "IsShowCycle2Data");
            }
        }


        /// <summary>
        /// True only when the profile has exactly three cycles.
        /// </summary>
        public bool IsShowCycle3Data
        {
            get
            {
                return this._IsShowCycle3Data;
            }
            set
            {
                SetPropertyValue<bool>(ref this._IsShowCycle3Data, value, "IsShowCycle3Data");
            }
        }


        /// <summary>
        /// Always true after InitCycleDataVisibility, mirroring IsShowCycle1Data for switch cycles.
        /// </summary>
        public bool IsShowSwitchCycle1Data
        {
            get
            {
                return this._IsShowSwitchCycle1Data;
            }
            set
            {
                SetPropertyValue<bool>(ref this._IsShowSwitchCycle1Data, value, "IsShowSwitchCycle1Data");
            }
        }


        /// <summary>
        /// True when SwitchCycle is 2 or 3.
        /// </summary>
        public bool IsShowSwitchCycle2Data
        {
            get
            {
                return this._IsShowSwitchCycle2Data;
            }
            set
            {
                SetPropertyValue<bool>(ref this._IsShowSwitchCycle2Data, value, "IsShowSwitchCycle2Data");
            }
        }


        /// <summary>
        /// True only when SwitchCycle is exactly 3.
        /// </summary>
        public bool IsShowSwitchCycle3Data
        {
            get
            {
                return this._IsShowSwitchCycle3Data;
            }
            set
            {
                SetPropertyValue<bool>(ref this._IsShowSwitchCycle3Data, value, "IsShowSwitchCycle3Data");
            }
        }

       /// <summary>
       /// Lets the view branch on the product's company; it is fixed at construction.
       /// </summary>
       public bool IsConST
        {
            get { return _IsConST; }
            set { SetPropertyValue(ref _IsConST, value, () => IsConST); }
        }

        /// <summary>
        /// Bound to the view's activation and runs FormLoad.
        /// </summary>
        public IDelegateCommand ActivateCommand { get; private set; }
        public IDelegateCommand PressureSensorTypeSelectionChangedCommand { get; private set; }
        /// <summary>
        /// 分辨力选择改表使用的命令
        /// </summary>
        public IDelegateCommand ResolutionSelectionChangedCommand { get;private set; }
        
        /// <summary>
        /// 使用状态改变时使用的命令
        /// </summary>
        public IDelegateCommand ServiceConditionSelectionChangedCommand { get; private set; }
        
        /// <summary>
        /// 量程的起始点数值被改变使用的命令
        /// </summary>
        public IDelegateCommand RangeTextChangedCommand { get; private set; }

        /// <summary>
        /// 校准类错选择改表使用的命令
        /// </summary>
        public IDelegateCommand CalTypeSelectionChangedCommand { get;private set; }

        /// <summary>
        /// Sets defaults and wires the selection-changed commands to their handlers. It also loads
        /// the selector lists: service conditions, input signal types, calibration types,
        /// temperature units and the {1, 1.5} accuracy levels. No record is touched here; CalRecord
        /// is supplied later by InitializeCalibrationRecord or CreateByCalibrationRecord.
        /// </summary>
        public Pro_MovingCoilIndicatorDataProgramViewModel()
        {
            // MEF fills imported fields after the constructor returns, so the null written here is
            // replaced during composition. The command wrappers built later receive whatever value
            // is present by then.
            this._uiVisualizer = null;
            this._IsShowFixedValueBox = Visibility.Collapsed;
            this._IsAccurateEnabled = Visibility.Visible;
            // This key is what View returns and what each command wrapper receives.
            this._View = "Cal2UI_ProcessDataProgram_MovingCoilIndicator_DataProgramView";
            // FormLoad needs a populated CalRecord, so the view must not trigger this command
            // before a record has been initialized or opened.
            this.ActivateCommand = new Cal2.Windows.Mvvm.DelegateCommand(new Action(this.FormLoad));
          
            // Resolution, service condition and range changes each map to a private handler. The
            // handlers either rebuild the test data or re-filter its calibration items.
            this.ResolutionSelectionChangedCommand = new Cal2.Windows.Mvvm.DelegateCommand(new Action(this.ResolutionSelectionChanged));
            this.ServiceConditionSelectionChangedCommand = new Cal2.Windows.Mvvm.DelegateCommand(new Action(this.ServiceConditionSelectionChanged));
            this.RangeTextChangedCommand = new Cal2.Windows.Mvvm.DelegateCommand(new Action(this.RangeTextChanged));


            // Evaluated once, so later changes to the product info are not reflected in IsConST.
            IsConST = ACalProductInfo.Company == CompanyName.ConST;
            
            //测试项::根据不同产品决定变送器仪表测试项v
            ServiceConditionList = ServiceConditionType.GetServiceConditionType();
            //输入信号类型
            InputSignalTypesList = GetSignalTypesList();

            //校准类别
            CalTypeList = new ObservableCollection<Pro_BaseErrorCalType>(Pro_BaseErrorCalType.CalTypeList);

            //输入信号的单位
            InputSignalUnitsList = RTDSignalType.GetTemperatureList();
            //基本误差档次类别
            AccurateLevelList = new List<double>() { 1, 1.5 };
        }

        // Methods
        public override void InitializeCalibrationRecord(Cal2.DomainModel.Calibration.CalibrationRecord record)
        {
            // The base initialization runs first. Everything below overwrites the record's
            // calibration info, test configuration and UUT info with values prepared here.
            base.InitializeCalibrationRecord(record);
            // The UUT configuration supplies the type ID and configuration ID for the history
            // lookup, and the norms and items copied later.
            Cal2.DomainModel.TestConfiguration.UUTConfiguration uUTConfiguration = record.UUTConfiguration;
            Cal2.DomainModel.Calibration.CalibrationInfo calibrationInfo = new Cal2.DomainModel.Calibration.CalibrationInfo();
            calibrationInfo.CalibrationDeviceList = new ObservableCollection<Cal2.DomainModel.TestConfiguration.LabDevice>();
            calibrationInfo.MeasurementStandarList = new ObservableCollection<Cal2.DomainModel.MeasurementStandardInfo>();
            Cal2.DomainModel.TestConfiguration.TestProgram.TestProgramConfiguration testprogramconfiguration = new Cal2.DomainModel.TestConfiguration.TestProgram.TestProgramConfiguration();
            // Starts as a blank gauge info. InitializeUUTBaseInfo replaces it with a fresh one
            // anyway unless a previous record is found.
            UUTBaseInfo uUTInfo = new Pro_MovingCoilIndicatorGaugeInfo();
            Cal2.DomainModel.Calibration.Profiles.CalibrationProfileBase profile = new Cal2.DomainModel.Calibration.Profiles.CalibrationProfileBase();
            // True only when a previous record was loaded. It tells InitializeUUTBaseInfo to keep
            // the loaded UUT info instead of starting blank.
            bool IsExistLast = false;
            Cal2.DomainModel.Calibration.CalibrationRecord calRecord = null;
            try
            {
                // Fetches the most recent stored record for this UUT type and configuration, so a
                // new record can inherit its UUT details, profile and devices.
                calRecord = CalibrationDataDAO.GetLastCalibrationDataByUUTTypeID(uUTConfiguration.UUTTypeID, uUTConfiguration.ID);

            }
            catch (Exception ex)
            {
                // The exception is handed to the helper and not rethrown. A failed lookup
                // therefore leaves calRecord null, and the new record starts from blank defaults.
                ExceptionHelper.HandleException(ex, false);
            }
           
            // With a previous record, its UUT info, profile and device list are reused. Verifier
            // and date are reset so the copy reads as new work by the logged-in user.
            if (calRecord != null)
            {
                uUTInfo = calRecord.UUTInfo;
                // Replaces the stored UUT type with the one UUTTypeHelper returns for the same ID.
                // The SubUUTTypeList checked in InitializeUUTBaseInfo then comes from the helper.
                uUTInfo.UUTType= UUTTypeHelper.GetUUTType(calRecord.UUTInfo.UUTType.UUTTypeID);
                profile =  calRecord.TestData.Profile;
                profile.Verifier = GlobalParam.Instance.LoginUser.FullName;
                profile.CalibrationDate = DateTime.Now;
                // Only the device list is carried over from the previous calibration info.
                // Everything else in calibration info is rebuilt by InitializeCalibrationInfo.
                calibrationInfo.CalibrationDeviceList = calRecord.CalibrationInfo.CalibrationDeviceList;
                IsExistLast = true;
            }
            //InitializeUUTBaseInfo
            uUTInfo = InitializeUUTBaseInfo(uUTInfo, uUTConfiguration, IsExistLast);
            //InitializeTestProgramConfiguration
            testprogramconfiguration = InitializeTestProgramConfiguration(testprogramconfiguration, record, uUTConfiguration, uUTInfo, profile);
            //InitializeCalibrationInfo
            calibrationInfo = InitializeCalibrationInfo(calibrationInfo, uUTConfiguration, uUTInfo);

            // The record becomes CalRecord only after the three helper calls. Those helpers work
            // on local objects and return them for attachment here.
            this.CalRecord = record;
            // The calibration-or-verification mode comes from global settings.
            // InitializeCalibrationInfo derives BusinessType from this flag.
            this.CalRecord.JJGCalibrationMode = GlobalParam.Instance.IsCalibrationMode;
            record.CalibrationInfo = new Cal2.DomainModel.Calibration.CalibrationInfo();
            // The freshly built calibration info replaces the one created on the previous line.
            record.CalibrationInfo = calibrationInfo;
            this.CalRecord.TestConfiguration = new Cal2.DomainModel.TestConfiguration.TestProgram.TestProgramConfiguration();
            this.CalRecord.TestConfiguration = testprogramconfiguration;
            // Attached last so the test configuration and calibration info above were already
            // built from this same UUT info object.
            this.CalRecord.UUTInfo = uUTInfo;

            // The wrappers are created after CalRecord is fully assembled, because each one
            // captures the record it edits.
            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, this.CalRecord, View);
            ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, this.CalRecord, View);
            ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, this.CalRecord, View);
            ManageTestDataCommand = new ManageTestDataCommandTM(this); 
            // The measurement-standard wrapper also receives the configuration's UUT type ID.
            ManageMeasurementStandarInfoCommand = new ManageMeasurementStandardInfoCommandTM(_uiVisualizer, this.CalRecord, this.View, this.CalRecord.UUTConfiguration.UUTTypeID);
            // This placeholder only supplies a non-null data object whose DataType InitializeData
            // keeps. With initialAllInfo true, InitializeData replaces it with a new instance
            // using the global accuracy grades.
            this.CalRecord.AsFoundData = new Pro_JJG186_1997_TestData(this.CalRecord.UUTInfo, this.CalRecord.TestConfiguration.Profile, new AccuracyGradesSetting()); 
            // Runs the full rebuild: profile from UUT info, profile initialization, chart binding
            // and calibration items for the current service condition.
            this.CalRecord.AsFoundData = this.InitializeData(this.CalRecord.AsFoundData, true);
            (this.CalRecord.AsFoundData as Pro_JJG186_1997_TestData).IsAllValueCalculatedValid = false;

            // Localized title for a newly created record.
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PRO_NEWMOVINGCOILINDICATORSRECORD");
        }

        #region 方法---InitializeCalibrationInfo/InitializeTestProgramConfiguration/InitializeUUTBaseInfo

        /// <summary>
        /// 初始化Verifier,NewDate,NewNo
        /// </summary>
        private CalibrationInfo InitializeCalibrationInfo(CalibrationInfo x, UUTConfiguration uutTConfiguration, UUTBaseInfo uutBaseInfo)
        {
            // Uses x when it is given and otherwise a new object. Every field set below overwrites
            // what x held, except the device list and the members this method does not touch.
            CalibrationInfo _CalibrationInfo = new CalibrationInfo();
            if (x != null)
            {
                _CalibrationInfo = x;
            }

            // The norm list is always rebuilt from the UUT configuration. Norms from a previous
            // record never survive.
            _CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
            if (uutTConfiguration.IndustryNorms != null)
            {
                // Each configured norm is wrapped in a SerializableIndustryNorm, in the order
                // ToList yields them.
                for (int i = 0; i < uutTConfiguration.IndustryNorms.ToList().Count; i++)
                {
                    SerializableIndustryNorm serializableIndustryNorm = new SerializableIndustryNorm(uutTConfiguration.IndustryNorms.ToList()[i]);
                    _CalibrationInfo.IndustryNormList.Add(serializableIndustryNorm);
                }
            }

            // The first norm becomes the displayed code and name. With no configured norms, the
            // code and name keep whatever x already held.
            if (_CalibrationInfo.IndustryNormList != null && _CalibrationInfo.IndustryNormList.Count > 0)
            {
                _CalibrationInfo.IndustryNormCode = _CalibrationInfo.IndustryNormList[0].Code;
                _CalibrationInfo.IndustryNormName = _CalibrationInfo.IndustryNormList[0].Name;
            }

            // SetRecordNo receives the UUT info so the record number can be derived from it.
            SetRecordNo(_CalibrationInfo, uutBaseInfo);

            _CalibrationInfo.CertificateNo = "";
            // Must leave CalIntervalValue holding a value, because the due-date step reads
            // CalIntervalValue.Value, which throws on an empty nullable.
            InitializeCalibrationInterval(_CalibrationInfo, uutBaseInfo);
            // The calibration date is set before the due date, which is computed from it.
            _CalibrationInfo.CalibrationDate = System.DateTime.Now;
            _CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();

            // The due date is the calibration date advanced by the interval value in the interval
            // type's unit, as computed by GetCalRecordDueDatetime.
            _CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(_CalibrationInfo.CalibrationDate, _CalibrationInfo.CalIntervalValue.Value, _CalibrationInfo.CalIntervalDateTypeObject);

            // The verification, audit and upload fields are cleared so the new record does not
            // inherit any review or upload state.
            _CalibrationInfo.VerificationDate = null;
            // The received date comes from the UUT info, so a reused previous UUT info carries its
            // received date forward.
            _CalibrationInfo.ReceivedDate = uutBaseInfo.ReceivedDate;
            // The DAO fills the environment fields of this calibration info in place.
            GlobalDAO.GetEnvironmentInfo(_CalibrationInfo);
            _CalibrationInfo.WordsOfCertificate = GlobalParam.Instance.PressureSensor.WordsOfCertificate;
            _CalibrationInfo.Verifier = GlobalParam.Instance.LoginUser.FullName;
            _CalibrationInfo.Auditor = null;
            _CalibrationInfo.AuditStatus = null;
            _CalibrationInfo.UploadStatus = null;
            _CalibrationInfo.UploadDate = null;
            // The default laboratory is the one linked to the logged-in user's ID.
            _CalibrationInfo.LabInfo = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);

            // Without a configured item list, CalibrationItemConfig stays as it was.
            // InitialTestItem later creates it from the configuration on demand.
            if (this.CalRecord.UUTConfiguration.CalibrationItemList != null)
                _CalibrationInfo.CalibrationItemConfig = new ObservableCollection<CalibrationItem>(this.CalRecord.UUTConfiguration.CalibrationItemList);

            // JJGCalibrationMode true gives Calibration, false gives Verification.
            _CalibrationInfo.BusinessType = (CalRecord.JJGCalibrationMode ? BusinessType.Calibration : BusinessType.Verification);

            return _CalibrationInfo;
        }

        /// <summary>
        /// 初始化对应的produceInfo
        /// </summary>
        private TestProgramConfiguration InitializeTestProgramConfiguration(
            Cal2.DomainModel.TestConfiguration.TestProgram.TestProgramConfiguration x,
            Cal2.DomainModel.Calibration.CalibrationRecord calibrationRecord,
            Cal2.DomainModel.TestConfiguration.UUTConfiguration uutConfiguration,
            UUTBaseInfo uutBaseInfo,
            Cal2.DomainModel.Calibration.Profiles.CalibrationProfileBase profile)
        {
            // Reuses x when given, otherwise a new configuration. The fields below are always
            // overwritten.
            TestProgramConfiguration _TestProgramConfiguration = new TestProgramConfiguration(); ;
            if (x != null)
            {
                _TestProgramConfiguration = x;
            }
            // The blank profile is kept only when profile is null. InitializeCalibrationRecord
            // always passes an object, either a blank base profile or the previous record's
            // profile.
            _TestProgramConfiguration.Profile = new Cal2.DomainModel.Calibration.Profiles.CalibrationProfileBase();
            if (profile != null)
            {
                _TestProgramConfiguration.Profile = profile;
            }

            // The configuration lists exactly one record, the one being created.
            _TestProgramConfiguration.CalibrationRecords = new ObservableCollection<Cal2.DomainModel.Calibration.CalibrationRecord>();
            _TestProgramConfiguration.CalibrationRecords.Add(calibrationRecord);
            _TestProgramConfiguration.Configuration = uutConfiguration;
            // UUTType is left at its default when the configuration has no current UUT type.
            if (uutConfiguration.CurrentUUTType != null)
            {
                _TestProgramConfiguration.UUTType = uutConfiguration.CurrentUUTType;
            }
            // Marks the configuration as opened from the data center.
            _TestProgramConfiguration.CallEntry = TestProgramConfiguration.TestProgramCallEntry.DataCenter;
            // Holds exactly one UUT object, the info prepared for this record.
            _TestProgramConfiguration.UUTObjects = new ObservableCollection<Cal2.DomainModel.Calibration.UUTInfo.UUTBaseInfo>();
            _TestProgramConfiguration.UUTObjects.Add(uutBaseInfo);
            return _TestProgramConfiguration;
        }

        /// <summary>
        /// 初始化被校对象：生产厂商，出厂编号，出厂日期，检定校准单位，依据，证书封面上的文字，校准日期-1，校准员，检定单位，校准项目保存
        ///                   型号规格，信号输入方式，准确度等级，级别，UUT类型，分辨力、基本误差校准点与允许偏差，接收日期，超差原因
        /// 将用户选择的UUT信息保存到被检对象中
        /// </summary>
        private UUTBaseInfo InitializeUUTBaseInfo(UUTBaseInfo x, UUTConfiguration uutConfiguration, bool IsExistLast)
        {


            // Starts from x when given. The branch below discards it whenever no previous record
            // was found.
            UUTBaseInfo _Pro_MovingCoilIndicatorUUTInfo = new UUTBaseInfo();
            if (x != null)
            {                
                _Pro_MovingCoilIndicatorUUTInfo = x;
            }
            // No previous record means a blank gauge info with the configuration's current UUT
            // type, a fixed sub-type looked up by ID, and empty name and factory number.
            if (IsExistLast == false)
            {
                _Pro_MovingCoilIndicatorUUTInfo = new Pro_MovingCoilIndicatorGaugeInfo();
                Pro_MovingCoilIndicatorGaugeInfo info = _Pro_MovingCoilIndicatorUUTInfo as Pro_MovingCoilIndicatorGaugeInfo;
                _Pro_MovingCoilIndicatorUUTInfo.UUTType = uutConfiguration.CurrentUUTType;
                _Pro_MovingCoilIndicatorUUTInfo.SubUUTType = UUTTypeHelper.GetUUTSubType(10060010);
                _Pro_MovingCoilIndicatorUUTInfo.UUTName = string.Empty;
                _Pro_MovingCoilIndicatorUUTInfo.FactoryNo = string.Empty;
            }
            // When a previous record is reused, its UUTInfo must be a
            // Pro_MovingCoilIndicatorGaugeInfo. Otherwise temp is null and the next line throws a
            // NullReferenceException.
            Pro_MovingCoilIndicatorGaugeInfo temp = _Pro_MovingCoilIndicatorUUTInfo as Pro_MovingCoilIndicatorGaugeInfo;
            // The service condition is reset to the global default even on reused UUT info, so a
            // previous record's condition is never inherited.
            temp.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;

            // A missing input signal type falls back to the first entry of InputSignalTypesList,
            // or null if that list is empty. An existing one is re-resolved by its ID through the
            // helper.
            if (temp.InputSignalType == null)
                temp.InputSignalType = InputSignalTypesList.FirstOrDefault();
            else
                temp.InputSignalType = UUTTypeHelper.GetTemperatureSubUUTType(temp.InputSignalType.UUTTypeID);

            // Guarantees a UUT object, because the accuracy-type check below reads through it.
            if (temp.UUT == null)
            {
                temp.UUT = new Cal2.DomainModel.UUT();
            }
            
            // A sub-type that is missing or not in the UUT type's list is replaced by the list's
            // first entry. An empty list leaves it null.
            if (temp.SubUUTType == null || !temp.UUTType.SubUUTTypeList.Contains(temp.SubUUTType))
            {
                temp.SubUUTType = temp.UUTType.SubUUTTypeList.FirstOrDefault();
            }

            //默认值为固定值

            if (temp.UUT.SelectedTemperatureAccuracyType.IsUnknown())
            {
                // An unknown accuracy type becomes FixedValue. The tolerance then defaults to 1
                // when it is empty or NaN; for example, null becomes 1, while a stored 0.5 is
                // kept.
                temp.UUT.SelectedTemperatureAccuracyType = TemperatureAccuracyType.FixedValue;
                if (!temp.UUT.ToleranceFullSpan.HasValue || Double.IsNaN(_Pro_MovingCoilIndicatorUUTInfo.UUT.ToleranceFullSpan.Value))
                {
                    temp.UUT.ToleranceFullSpan = 1;
                }
            }

            // Returns the same object temp refers to, so all the adjustments above are included.
            return _Pro_MovingCoilIndicatorUUTInfo;
        }
        #endregion

        #region 方法--CreateByCalibrationRecord(打开历史记录),FormLoad(窗体最开始的执行),Calculate(计算),NewCalibration(新建),NewCalibrationProfile(新建校准曲线)

        /// <summary>
        /// 提供给打开历史记录使用
        /// </summary>
        public override void CreateByCalibrationRecord(CalibrationRecord record)
        {
            // Marks the record as existing. This makes RangeTextChanged skip its rebuild of the
            // test data.
            IsNew = false;
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PRO_EDITMOVINGCOILINDICATORSRECORD");
            // The stored record is used as-is and only patched where fields are missing or stale.
            this.CalRecord = record;
            #region 完善记录需要的信息
            // Older or incomplete records may lack a test configuration. A minimal one is built
            // around the record itself, with a blank base profile.
            if (this.CalRecord.TestConfiguration == null)
            {
                this.CalRecord.TestConfiguration = new TestProgramConfiguration();
                this.CalRecord.TestConfiguration.CalibrationRecords = new ObservableCollection<CalibrationRecord>() { CalRecord };
                this.CalRecord.TestConfiguration.Configuration = this.CalRecord.UUTConfiguration;
                this.CalRecord.TestConfiguration.UUTType = this.CalRecord.UUTConfiguration.CurrentUUTType;
                this.CalRecord.TestConfiguration.Profile = new CalibrationProfileBase();
            }

            //校准或检定
            if (CalRecord.CalibrationInfo.BusinessType == BusinessType.Unknow)
                CalRecord.CalibrationInfo.BusinessType = BusinessType.Verification;
            #endregion
            #region 初始化结果信息,保证数据源中有数据
            // Re-selects the first stored norm as the displayed code and name. An empty or null
            // list leaves them untouched.
            if (CalRecord.CalibrationInfo.IndustryNormList != null &&
                CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                CalRecord.CalibrationInfo.IndustryNormCode = CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                CalRecord.CalibrationInfo.IndustryNormName = CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }
            #endregion
            #region 初始化被校单位中的数据
            // The stored UUT info must be a Pro_MovingCoilIndicatorGaugeInfo with a non-null
            // ServiceCondition, since the loop below reads its ID.
            Pro_MovingCoilIndicatorGaugeInfo pritmInfo = CalRecord.UUTInfo as Pro_MovingCoilIndicatorGaugeInfo;
            //设置使用状况
            for (int i = 0; i < ServiceConditionList.Count; i++)
            {
                // Swaps the stored condition for the list entry with the same ID, so the selector
                // sees one of its own items.
                if (pritmInfo.ServiceCondition.ID == ServiceConditionList[i].ID)
                {
                    pritmInfo.ServiceCondition = ServiceConditionList[i];
                    break;
                }
            }
            // Unknown is replaced by the list entry whose ID matches the global default condition.
            // Any other value is re-resolved by ID, and an ID absent from the list yields null.
            if (pritmInfo.ServiceCondition == ServiceConditionType.Unknown && ServiceConditionList != null)
            {
                pritmInfo.ServiceCondition = ServiceConditionList.Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault();
            }
            else
            {
                pritmInfo.ServiceCondition =
                    ServiceConditionList.Where(t => t.ID == pritmInfo.ServiceCondition.ID).FirstOrDefault();
            }
            //如果没有记录或者不正常，那么就进行赋值
            if (pritmInfo.UUTType == null)
            {
                // A missing UUT type falls back to the type named by PRO_DIGITAL_INDICATOR. An
                // existing one is re-resolved by ID through the helper.
                pritmInfo.UUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.PRO_DIGITAL_INDICATOR);
            }
            else
            {
                pritmInfo.UUTType = UUTTypeHelper.GetUUTType(pritmInfo.UUTType.UUTTypeID);
            }
            // A sub-type that is missing or not in the type's list becomes the first entry.
            // Otherwise it is swapped for the list entry with the same UUTTypeID.
            if (pritmInfo.SubUUTType == null || !pritmInfo.UUTType.SubUUTTypeList.Contains(pritmInfo.SubUUTType))
            {
                pritmInfo.SubUUTType = pritmInfo.UUTType.SubUUTTypeList.FirstOrDefault();
            }
            else
            {
                pritmInfo.SubUUTType =
                    pritmInfo.UUTType.SubUUTTypeList.FirstOrDefault(t => t.UUTTypeID == pritmInfo.SubUUTType.UUTTypeID);
            }
            // The input signal type is re-resolved only when its ID appears in
            // InputSignalTypesList. An unlisted ID is left as stored. A null InputSignalType
            // throws here.
            for (int i = 0; i < InputSignalTypesList.Count; i++)
            {
                if (pritmInfo.InputSignalType.UUTTypeID == InputSignalTypesList[i].UUTTypeID)
                {
                    pritmInfo.InputSignalType = UUTTypeHelper.GetTemperatureSubUUTType(pritmInfo.InputSignalType.UUTTypeID);
                }
            }
            #endregion
            #region 初始化检测数据
            // Each existing data set is pointed at the record's UUT info. IsCalculation is set so
            // the stored results count as already calculated.
            if (this.CalRecord.AsFoundData != null)
            {
                CalRecord.AsFoundData.UUTInfo = CalRecord.UUTInfo;
                CalRecord.CalibrationInfo.IsCalculation = true;
            }
            if (this.CalRecord.AsLeftData != null)
            {
                CalRecord.AsLeftData.UUTInfo = CalRecord.UUTInfo;
                CalRecord.CalibrationInfo.IsCalculation = true;
            }
            #endregion
            // The wrappers are rebuilt for the opened record, the same way as in
            // InitializeCalibrationRecord.
            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, CalRecord, View);
            ManageTestDataCommand = new ManageTestDataCommandTM(this);
            ManageMeasurementStandarInfoCommand = new ManageMeasurementStandardInfoCommandTM(_uiVisualizer, this.CalRecord,
                View, this.CalRecord.UUTConfiguration.UUTTypeID);
        }

        /// <summary>
        /// 窗体开始初始化
        /// </summary>
        public override void FormLoad()
        {
            
            //初始化使用状况参数
            Pro_MovingCoilIndicatorGaugeInfo pInfo = this.CalRecord.UUTInfo as Pro_MovingCoilIndicatorGaugeInfo;
            #region 完善检测数据
            // Each existing data set takes the global accuracy grades. The HasValue flags tell the
            // base view which data panes to show.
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
            else this.IsAsLeftDataHasValue = false;
            #endregion
            #region 初始化被校单位UI中测试项的状态
            // Re-resolves the service condition against ServiceConditionList by ID. An ID not in
            // the list leaves it null.
            if (pInfo != null)
            {
                pInfo.ServiceCondition = ServiceConditionList.Where(t => t.ID == pInfo.ServiceCondition.ID).FirstOrDefault();
            }
            #endregion

            // The base load runs after this class has filled accuracy grades and visibility flags,
            // so it sees the prepared data.
            base.FormLoad();



            // Calibration items are set after the base load for both data sets. InitialTestItem
            // returns at once for a null data set.
            this.InitialTestItem(this.CalRecord.AsFoundData);
            this.InitialTestItem(this.CalRecord.AsLeftData);
            // Needs CalRecord.TestData with a profile, because InitCycleDataVisibility reads its
            // cycle counts.
            InitCycleDataVisibility();
        }

        /// <summary>
        /// Maps cycle counts to visibility. 3 shows three columns, 2 shows two, and any other value
        /// (1, 0 or 5) shows only the first. SwitchCycle follows the same rule, but the profile
        /// must be a Pro_MovingCoil_IndicatorCalibrationProfile or the cast yields null and the
        /// read throws.
        /// </summary>
        private void InitCycleDataVisibility()
        {
            //阻尼时间
            if (CalRecord.TestData.Profile.Cycles == 3)
            {
                IsShowCycle1Data = IsShowCycle2Data = IsShowCycle3Data = true;
            }
            else if (CalRecord.TestData.Profile.Cycles == 2)
            {
                IsShowCycle1Data = true;
                IsShowCycle2Data = true;
                IsShowCycle3Data = false;
            }
            else
            {
                IsShowCycle1Data = true;
                IsShowCycle2Data = false;
                IsShowCycle3Data = false;
            }
            //换向时间
            if ((CalRecord.TestData.Profile as Pro_MovingCoil_IndicatorCalibrationProfile).SwitchCycle == 3)
            {
                IsShowSwitchCycle1Data = IsShowSwitchCycle2Data = IsShowSwitchCycle3Data = true;
            }
            else if ((CalRecord.TestData.Profile as Pro_MovingCoil_IndicatorCalibrationProfile).SwitchCycle == 2)
            {
                IsShowSwitchCycle1Data = true;
                IsShowSwitchCycle2Data = true;
                IsShowSwitchCycle3Data = false;
            }
            else
            {
                IsShowSwitchCycle1Data = true;
                IsShowSwitchCycle2Data = false;
                IsShowSwitchCycle3Data = false;
            }
        }

        /// <summary>
        /// 计算,在计算之前将预览UI中的2部分视图重新绑定
        /// </summary>
        public override bool Calculate(bool isShowMessage)
        {
            // The base class performs the calculation. Only when it succeeds are the no-pass flags
            // updated.
            bool isCalculate = base.Calculate(isShowMessage);
            if (isCalculate)
            {
                // The no-pass expander and its content are shown only when the calculation
                // produced non-empty NoPassContent.
                IsShowNoPassExpander = !string.IsNullOrEmpty(CalRecord.CalibrationInfo.NoPassContent);
                IsShowNoPassContent = IsShowNoPassExpander;
                Pro_JJG186_1997_TestData testData;
                if (CalRecord.AsLeftData != null)
                {
                    testData = CalRecord.AsLeftData as Pro_JJG186_1997_TestData;
                }
                else
                {
                    testData = CalRecord.AsFoundData as Pro_JJG186_1997_TestData;
                }
            }
            // Returns the base result unchanged, so callers see the same success flag.
            return isCalculate;
        }
        

        /// <summary>
        /// User  New Test data.
        /// </summary>
        public override void NewCalibration()
        {
            // After the base resets the record, the no-pass expander is hidden because its content
            // belongs to the previous results.
            base.NewCalibration();
            IsShowNoPassExpander = false;

            // JJG standards use the global mode flag. Any other standard type forces
            // JJGCalibrationMode to true, which InitializeCalibrationInfo maps to Calibration.
            CalRecord.JJGCalibrationMode =
                (CalRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                    ? GlobalParam.Instance.IsCalibrationMode : true;
        }

        /// <summary>
        /// 新建校准曲线
        /// </summary>
        public override void NewCalibrationProfile()
        {
            // Without test data there is no profile to clone, so nothing happens.
            if (CalRecord.TestData == null) return;
            //深度克隆一个校准曲线
            CalibrationProfileBase profile = CalRecord.TestData.Profile.Clone() as Pro_MovingCoil_IndicatorCalibrationProfile;
            if (CalRecord.UUTInfo == null) return;
            // The profile helper works on a UUT object converted from the record's UUT info.
            Cal2.DomainModel.UUT _UUT = CalRecord.UUTInfo.ConvertToUUT();
            // The edit flag passed to the profile helper is false once the record has a Pass or
            // UnPass result. It stays true while the record is undecided or has no calibration
            // info.
            bool IsEdit = true;
            if (CalRecord.CalibrationInfo != null)
            {
                var testresult = CalRecord.CalibrationInfo.CalibrationResult;
                if (CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.Pass ||
                    CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.UnPass)
                {
                    IsEdit = false;
                }
            }
            var helper = new UUTCalProfileHelper(_UUT, profile, true, IsEdit, MyViewWindow, "");
            // A cancelled dialog leaves the record, its data and the visibility flags unchanged.
            // The edited clone is simply discarded.
            if (!helper.IsOK) return;

            profile = helper.Profile;
            // Results computed under the old profile are marked stale so they must be calculated
            // again.
            CalRecord.CalibrationInfo.IsCalculation = false;
            // Both data sets receive the same profile instance. InitilizeProfile runs on
            // AsFoundData last, so the test configuration ends up pointing at AsFoundData's
            // profile.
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
            // Refreshes the cycle columns, because the edited profile may have changed Cycles or
            // SwitchCycle.
            InitCycleDataVisibility();
        }
        #endregion

        #region 方法---重写父类InitializeData,重写父类InitilizeProfile
        /// <summary>
        /// 初始化检测数据
        /// </summary>
        public override TestDataBase InitializeData(TestDataBase data, bool initialAllInfo)
        {

            // The record's UUT info must be a Pro_MovingCoilIndicatorGaugeInfo, because
            // InitializeProfile reads its range and unit.
            Pro_MovingCoilIndicatorGaugeInfo pInfo = CalRecord.UUTInfo as Pro_MovingCoilIndicatorGaugeInfo;
            // The test configuration's profile is refreshed from the UUT info before data is
            // touched, so any new data object is built on current range values.
            CalRecord.TestConfiguration.Profile = InitializeProfile(pInfo);
            // A null data set is returned as null, but the profile refresh above still happens.
            if (data != null)
            {
                // DataType is saved first, because a full rebuild replaces data with a new object
                // that must keep the as-found or as-left role.
                TestDataType _datatype = data.DataType;
                // A full rebuild creates a new data object with the global accuracy grades.
                // Previously entered readings in the old object are not carried over.
                if (initialAllInfo)
                {
                    data = new Pro_JJG186_1997_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile,
                        GlobalParam.Instance.PressureSensor.Accuracy);
                }
                // Applied in both modes. The partial mode keeps the existing object and only
                // resets its type, decimal digits and in-calibration status.
                data.DataType = _datatype;
                //处理0.0004这类的数据
                data.ReferenceDecimalDigits = 3;
                //将检测数据设置为检测中.
                data.TestResult = CalibrationRecordTestItemStatus.InCalibration;
                // Only the full rebuild re-initializes the profile and the calibration items.
                if (initialAllInfo)
                {
                    //将检测数据绑定校准曲线
                    InitilizeProfile(data);
                    InitialTestItem(data);
                }
            }
            // Callers must store the returned object, because a full rebuild returns a different
            // instance from the one passed in.
            return data;
        }

      

        /// <summary>
        /// 创建一个新的检测数据
        /// </summary>
        public override TestDataBase NewTestData(TestDataType dataType)
        {

            // Same profile refresh as InitializeData, but always builds a new data object of the
            // requested type.
            Pro_MovingCoilIndicatorGaugeInfo pInfo = CalRecord.UUTInfo as Pro_MovingCoilIndicatorGaugeInfo;

            // The profile is rebuilt from the UUT info and then assigned to the new data before
            // InitilizeProfile runs.
            CalRecord.TestConfiguration.Profile = InitializeProfile(pInfo);
            TestDataBase data = new Pro_JJG186_1997_TestData(CalRecord.UUTInfo,
                CalRecord.TestConfiguration.Profile, GlobalParam.Instance.PressureSensor.Accuracy);
            data.DataType = dataType;
            //处理0.0004这类的数据
            data.ReferenceDecimalDigits = 3;
            //将检测数据设置为检测中.
            data.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            //将检测数据绑定校准曲线
            data.Profile = CalRecord.TestConfiguration.Profile;
            InitilizeProfile(data);
            InitialTestItem(data);
            // The returned data has its profile, chart binding and calibration items set up.
            return data;
        }

        /// <summary>
        /// Chooses the calibration items whose ServiceCondition equals the UUT info's, and hands
        /// them to the data set.
        /// </summary>
        private void InitialTestItem(TestDataBase testdata)
        {
            // Null data sets are skipped, so callers can pass AsLeftData without checking it.
            if (testdata == null) return;

            var dialInfo = CalRecord.UUTInfo as Pro_MovingCoilIndicatorGaugeInfo;
            ObservableCollection<CalibrationItem> calibrationitems = new ObservableCollection<CalibrationItem>();
            // When the record has no item config yet, it is created from the UUT configuration's
            // items filtered by service condition. Only those filtered items are stored.
            if (CalRecord.CalibrationInfo.CalibrationItemConfig == null)
            {
                if (CalRecord.UUTConfiguration.CalibrationItemList != null)
                {
                    calibrationitems =
                        new ObservableCollection<CalibrationItem>(
                            CalRecord.UUTConfiguration.CalibrationItemList.Where(
                                t => t.ServiceCondition == dialInfo.ServiceCondition));
                    // A binary serialize and deserialize round trip stores a separate copy in the
                    // calibration info. The local calibrationitems collection still holds the
                    // configuration's own objects.
                    CalRecord.CalibrationInfo.CalibrationItemConfig =
                    (ObservableCollection<CalibrationItem>)
                    SerializerFactory.BinaryDeserialize(null, SerializerFactory.BinarySerialize(calibrationitems));
                }
            }
            else
                calibrationitems =
                    new ObservableCollection<CalibrationItem>(
                        CalRecord.CalibrationInfo.CalibrationItemConfig.Where(
                            t => t.ServiceCondition == dialInfo.ServiceCondition));
            // Only Pro_JJG186_1997_TestData receives the items. Other data types are left as they
            // are.
            var entity = testdata as Pro_JJG186_1997_TestData;
            if (entity != null)
            {
                entity.InitialCalibrationItems(calibrationitems);
            }
        }

        /// <summary>
        /// 将Profile和UUTInfo重新绑定
        /// </summary>
        private Pro_MovingCoil_IndicatorCalibrationProfile InitializeProfile(Pro_MovingCoilIndicatorGaugeInfo pInfo)
        {
            // Reuses the current test data's profile when it has the right type, so settings such
            // as cycle counts survive. Otherwise it starts from a new profile.
            Pro_MovingCoil_IndicatorCalibrationProfile x = new Pro_MovingCoil_IndicatorCalibrationProfile();
            if (CalRecord.TestData != null && CalRecord.TestData.Profile != null && CalRecord.TestData.Profile is Pro_MovingCoil_IndicatorCalibrationProfile)
            {
                x = CalRecord.TestData.Profile as Pro_MovingCoil_IndicatorCalibrationProfile;
            }
            // Range and unit text are always copied from the UUT info. InputSignalUnit must not be
            // null, since its Display is read.
            x.InputSignalURV = pInfo.InputSignalURV;
            x.InputSignalLRV = pInfo.InputSignalLRV;
            x.InputSignalUnit = pInfo.InputSignalUnit.Display;
            x.UUTConfiguration = CalRecord.UUTConfiguration;
            //处理显示文字的问题
            Pro_MovingCoil_IndicatorProfileViewModel helper = new Pro_MovingCoil_IndicatorProfileViewModel(x);
            x = helper.GetCalibrationProfile() as Pro_MovingCoil_IndicatorCalibrationProfile;
            return x;
        }


        /// <summary>
        ///1  初始化检测数据的Profile和测试点的数目ACCalibrationPoints和ReferenceType
        /// </summary>
        protected override void InitilizeProfile(TestDataBase data)
        {
            // Null data is ignored, so none of the steps below run.
            if (data == null) return;
            Pro_JJG186_1997_TestData pProData = data as Pro_JJG186_1997_TestData;
            if (pProData != null)
            {
                // The test data initializes its own profile-dependent setup with the flag true.
                pProData.InitilizeProfile(true);
            }
            //将检测数据绑定校准曲线
            CalRecord.TestConfiguration.Profile = data.Profile;
            // Chart data binding is refreshed after the profile changes. The no-pass expander is
            // hidden because earlier results no longer match.
            InitialBindingPressureData(data);
            IsShowNoPassExpander = false;

        }
        /// <summary>
        /// Adds nothing of its own and delegates entirely to the base binding.
        /// </summary>
        public override void InitialBindingPressureData(TestDataBase testData)
        {

            
            base.InitialBindingPressureData(testData);
        }
        /// <summary>
        /// 重新对检测数据进行初始化
        /// </summary>
        private void RedoInitializeTestData(bool initialAllInfo)
        {
            //所有的数据都需要重新初始化
            if (CalRecord.AsFoundData != null)
            {
                // Each data set is replaced by the returned object. With initialAllInfo true, that
                // object is new, and readings entered earlier are lost.
                CalRecord.AsFoundData = InitializeData(CalRecord.AsFoundData, initialAllInfo);
            }
            if (CalRecord.AsLeftData != null)
            {
                // Processed after AsFoundData, so InitilizeProfile leaves the configuration
                // pointing at AsLeftData's profile.
                CalRecord.AsLeftData = InitializeData(CalRecord.AsLeftData, initialAllInfo);
            }
        }

        #endregion
        
        #region 信息的是否合格验证
        /// <summary>
        /// 基本信息的验证,验证:
        /// 1 被检对象信息
        /// 2 校准工作基本信息
        /// </summary>
        public override bool ValidBaseInfo(ref string errorMessage)
        {

            // Starts from the base validation. Each failed local check forces false and appends a
            // localized line, so an earlier false is never turned back to true.
            bool result = true;
            result = base.ValidBaseInfo(ref errorMessage);
            // The record's UUT info must be a Pro_MovingCoilIndicatorGaugeInfo, or the name check
            // below throws.
            Pro_MovingCoilIndicatorGaugeInfo pInfo = CalRecord.UUTInfo as Pro_MovingCoilIndicatorGaugeInfo;
            if (string.IsNullOrEmpty(pInfo.UUTName))
            {
                result = false;
                // Convert.ToChar(13) and Convert.ToChar(10) append CR LF, so each message lands on
                // its own line.
                errorMessage = errorMessage + LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_UUTNAME") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + Convert.ToChar(13) + Convert.ToChar(10);
            }
            // Compares against the Unknown instance. A null condition is not equal to it and so
            // passes this check.
            if (pInfo.ServiceCondition == ServiceConditionType.Unknown)
            {
                result = false;
                errorMessage = errorMessage + LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_USECONDITION") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + Convert.ToChar(13) + Convert.ToChar(10);
            }
            // NaN at either end fails. An inverted or empty range fails only when either bound is
            // positive. For example, 0 to 0 passes, 100 to 50 fails, and -50 to -100 passes.
            if (Double.IsNaN(pInfo.InputSignalLRV) || Double.IsNaN(pInfo.InputSignalURV) || ((pInfo.InputSignalLRV > 0 || pInfo.InputSignalURV > 0) && pInfo.InputSignalLRV >= pInfo.InputSignalURV))
            {
                result = false;
                errorMessage = errorMessage + LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + Convert.ToChar(13) + Convert.ToChar(10);

            }

            // errorMessage has accumulated every failure text from the base and local checks.
            return result;



        }

        #endregion
        /// <summary>
        /// 使用状况变更
        /// </summary>
        private void ServiceConditionSelectionChanged()
        { 
           // Only re-filters the calibration items for the new condition. Readings and profiles
           // are left as they are.
           InitialTestItem(this.CalRecord.AsFoundData);
            InitialTestItem(this.CalRecord.AsLeftData);
        }
        /// <summary>
        /// 分辨力变更
        /// </summary>
        private void ResolutionSelectionChanged()
        {
            // Without UUT info there is nothing to rebuild from. Otherwise both data sets are
            // rebuilt fully, which discards entered readings.
            if (CalRecord.UUTInfo == null) return;
            //重新对数据进行初始化
            RedoInitializeTestData(true);
        }
        /// <summary>
        /// 量程变更
        /// </summary>
        private void RangeTextChanged()
        {
            // Range edits rebuild the data only for new records. Opened records keep their stored
            // data when the range text changes.
            if (IsNew)
            {
               
                //重新对数据进行初始化
                RedoInitializeTestData(true);
            }
            
        }
        #region 输入信号类型的列表
        /// <summary>
        /// Collects every sub-type of the three temperature UUT types, in array order and then list
        /// order. Duplicates are not removed.
        /// </summary>
        public List<UUTType> GetSignalTypesList()
        {
            var allSignalTypes = new List<UUTType>();
            int[] uutTypeArry = new int[] { 200000, 200100, 200200 };
            // All is used as a loop. Each lambda returns true, so All visits every element instead
            // of stopping early.
            uutTypeArry.All(uutTypeID =>
            {
                // Each GetTemperatureUUTType result must be non-null with a non-null
                // SubUUTTypeList, or this line throws.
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
        /// 输入信号单位类型
        /// </summary>
        public List<Unit> InputSignalUnitsList
        {
            // Temperature units loaded once in the constructor.
            get
            {
                return this._InputSignalUnitsList;
            }
            set
            {
                SetPropertyValue<List<Unit>>(ref this._InputSignalUnitsList, value, "InputSignalUnitsList");
            }
        }





        /// <summary>
        /// 输入信号类型
        /// </summary>
        public List<UUTType> InputSignalTypesList
        {
            // Feeds the input signal selector and the fallback in InitializeUUTBaseInfo.
            get
            {
                return this._InputSignalTypesList;
            }
            set
            {
                SetPropertyValue<List<UUTType>>(ref this._InputSignalTypesList, value, () => InputSignalTypesList);
            }
        }
        #endregion

        #region 压力校准相关放入到pro中

        /// <summary>
        /// 校准类型
        /// </summary>
        public ObservableCollection<Pro_BaseErrorCalType> CalTypeList
        {
            // Copied from the static Pro_BaseErrorCalType.CalTypeList into a separate observable
            // collection.
            get { return _CalTypeList; }
            set { SetPropertyValue(ref _CalTypeList, value, "CalTypeList"); }
        }



        /// <summary>
        /// Collapsed from construction. Setting it through this property raises a change
        /// notification.
        /// </summary>
        public Visibility IsShowFixedValueBox
        {
            get
            {
                return _IsShowFixedValueBox;
            }
            set
            {
                this.SetPropertyValue<Visibility>(ref this._IsShowFixedValueBox, value, "IsShowFixedValueBox");
            }
        }

        /// <summary>
        /// Despite holding a Visibility, this controls whether the accuracy entry is shown. It
        /// starts Visible.
        /// </summary>
        public Visibility IsAccurateEnabled
        {
            get
            {
                return this._IsAccurateEnabled;
            }
            set
            {
                this.SetPropertyValue<Visibility>(ref this._IsAccurateEnabled, value, "IsAccurateEnabled");
            }
        }
        #endregion



        #region 曲线参数
        /// <summary>
        /// Sets chart axes from the UUT's input range and a fixed vertical span. Each data set gets
        /// a series only once it is judged Pass or UnPass, and its points are not all
        /// zero-tolerance.
        /// </summary>
        public override void RefreshErrorLineData()
        {
            
            // Whether point labels are shown comes from the global setting.
            IsShowErrorLineDataLable = GlobalParam.Instance.IsShowErrorLineDataLable;

            Pro_MovingCoilIndicatorGaugeInfo uutinfo = CalRecord.UUTInfo as Pro_MovingCoilIndicatorGaugeInfo;

            // The horizontal axis spans the UUT's input signal range, passed URV first and then
            // LRV.
            SetHorizontalByRange(uutinfo.InputSignalURV, uutinfo.InputSignalLRV);
            // With up 1, down 0 and resolution 1, d2 is 0.01 and d3 is 1, so every vertical range
            // becomes -2.2 to 2.2.
            SetVerticalRangeByAccuracy(1, 0, 1);

            if (CalRecord.AsFoundData != null)
            {
                // Undecided data, such as data still in calibration, clears the series instead of
                // plotting partial results.
                CalibrationRecordTestItemStatus testdatastatus = CalRecord.AsFoundData.IsPass();
                if (testdatastatus != CalibrationRecordTestItemStatus.Pass && testdatastatus != CalibrationRecordTestItemStatus.UnPass)
                {
                    AsFoundChartPoint = null;
                }
                else
                {
                    // The judged as-found data must be a Pro_JJG186_1997_TestData, since its UUT
                    // type is read for the title.
                    Pro_JJG186_1997_TestData testdata = CalRecord.AsFoundData as Pro_JJG186_1997_TestData;
                    AsFoundChartTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_TITLE_WITHDATATYPE"), LanguageHelper.Instance.GetString(UUTTypeHelper.GetUUTType(testdata.UUTInfo.UUTType.UUTTypeID).ResxName), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ASFOUNDDATA"));
                    string chartHorTitle = "";
                    string chartVerTitle = "";
                    // The axis header format is filled with an empty string.
                    AsFoundChartHorTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_HORITIALHEADER"), chartHorTitle);
                    AsFoundChartVerTitle = CombineVerticalHeader(chartVerTitle);

                    ObservableCollection<ChartPoint> LastPoints = Pro_JJG186_1997_TestData.GetChartPointList(testdata);
                    // A series whose points all have zero tolerance is dropped. An empty list also
                    // satisfies All, so it clears the series too.
                    if (LastPoints.All(p => p.Tolerance == 0))
                        AsFoundChartPoint = null;
                    else
                        AsFoundChartPoint = LastPoints;

                }
            }
            else { AsFoundChartPoint = null; }
            if (CalRecord.AsLeftData != null)
            {
                // The same judgement rule as for the as-found data.
                CalibrationRecordTestItemStatus testdatastatus = CalRecord.AsLeftData.IsPass();
                if (testdatastatus != CalibrationRecordTestItemStatus.Pass && testdatastatus != CalibrationRecordTestItemStatus.UnPass)
                {
                    AsLeftChartPoint = null;
                }
                else
                {
                    Pro_JJG186_1997_TestData testdata = CalRecord.AsLeftData as Pro_JJG186_1997_TestData;
                    AsLeftChartTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_TITLE_WITHDATATYPE"), LanguageHelper.Instance.GetString(UUTTypeHelper.GetUUTType(testdata.UUTInfo.UUTType.UUTTypeID).ResxName), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_AsLeftDATA"));
                    string chartHorTitle = "";
                    string chartVerTitle = "";
                    AsLeftChartHorTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_HORITIALHEADER"), chartHorTitle);
                    AsLeftChartVerTitle = CombineVerticalHeader(chartVerTitle);
                    // Built with the same point helper and dropped under the same zero-tolerance
                    // rule as the as-found series.
                    ObservableCollection<ChartPoint> LastPoints = Pro_JJG186_1997_TestData.GetChartPointList(testdata);
                    if (LastPoints.All(p => p.Tolerance == 0))
                        AsLeftChartPoint = null;
                    else
                        AsLeftChartPoint = LastPoints;

                }
            }
            else { AsLeftChartPoint = null; }
            
        }
        /// <summary>
        /// d3 works out to |resolution| whenever up differs from down, so the span is ±2.2 ×
        /// resolution. With up equal to down, the division gives NaN.
        /// </summary>
        public void SetVerticalRangeByAccuracy(double up, double down,double resolution)
        {
            double d2 = Math.Abs(up - down) * resolution * 0.01;
            double d3 = Math.Abs(d2 / (up - down) * 100);
            Range<double> testerror = new Range<double>(-d3, d3);
            // The visible, minimum and maximum vertical ranges are all given the identical ±2.2 ×
            // d3 span.
            VerticalRange = new Range<double>?(new Range<double>(testerror.Min * 2.2, testerror.Max * 2.2));
            MinVerticalRange = new Range<double>?(new Range<double>(testerror.Min * 2.2, testerror.Max * 2.2));
            MaxVerticalRange = new Range<double>?(new Range<double>(testerror.Min *2.2, testerror.Max * 2.2));
        }
        #endregion
        /// <summary>
        /// 设置缺省值的函数
        /// </summary>
        public override void SetDefaultValue(TestDataBase testData)
        {
            // Only Pro_JJG186_1997_TestData gets default padding. Any other data type, or null, is
            // ignored.
            Pro_JJG186_1997_TestData data = testData as Pro_JJG186_1997_TestData;
            if (data != null)
                data.PaddingTestData();

        }
    }
}
