/*
 * Drives the screen for editing a dial pressure gauge calibration record. It sets up a new record
 * or takes over a saved one, keeps the as-found and as-left test data in step with the gauge's
 * range, resolution and accuracy, validates and calculates them, and feeds the error charts. New
 * records go through InitializeCalibrationRecord and saved ones through CreateByCalibrationRecord;
 * FormLoad then rebinds list selections, groups the grids and either refreshes the charts or marks
 * the result as still in calibration. Both data sets share the UUT info object and are rebuilt
 * through InitializeData, InitializeProfile and InitilizeProfile, which reuse an existing profile
 * when there is one. Degrade lowers the accuracy one step at a time, recalculating after each
 * step, and keeps the previous value in OriginalAccuracy so CancelDegradeNotSave can restore it.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Cal2.Wpf.Modules.PressureDataProgram.ISOSetDegradeList.ViewModels;

namespace Cal2.Wpf.Modules.DialPressureGaugeTestProgram.ISO17025ViewModels
{
    using System;
    using Cal2.DataAccess.DataClass;
    using Cal2.DomainModel;
    using Cal2.DomainModel.Calibration;
    using Cal2.DomainModel.Calibration.Profiles;
    using Cal2.DomainModel.Common;
    using Cal2.DomainModel.TestConfiguration;
    using Cal2.MetrologyBase;
    using Cal2.Util;
    using Cal2.Wpf.Business.Helper;
    using Cal2.Wpf.Helpers;
    using Cal2.Wpf.Modules.DataCenter.DataStruct;
    using Cal2.Wpf.Modules.DataCenter.ISOSetDegradeList.ViewModels;
    using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
    using Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels;
    using Cal2.Wpf.ModuleBase;
    using Cal2.Wpf.ModuleBase.Configuration;
    using Cal2.Wpf.ModuleBase.Localization;
    using Cal2.Wpf.Modules.DataProgramBase.Views;
    using Cal2.Windows.Mvvm;
    using Cal2.Windows.Interfaces;
    using Cal2.DataAccess;
    using Cal2.DomainModel.Calibration.UUTInfo;
    using Cal2.DomainModel.Calibration.TestData;
    using Cal2.DomainModel.Calibration.SetPointData;
    using System.Collections.ObjectModel;

    /// <summary>
    /// MEF creates a separate instance for every import because of the NonShared creation policy,
    /// so each opened record gets its own view model state and its own lists.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2DataProgram_ISO17025_PTBDataProgramViewModel")]
    public class ISO17025_PTBDataProgramViewModel : DataProgramViewModelBase
    {
        #region Constructor

        /// <summary>
        /// Fills the selection lists before any record is loaded, because
        /// InitializeCalibrationRecord, CreateByCalibrationRecord and FormLoad read their first
        /// entries or look up items in them. MEF sets the [Import] field _uiVisualizer only after
        /// this constructor returns, so it is null here and can be used only once a record is set
        /// up.
        /// </summary>
        public ISO17025_PTBDataProgramViewModel()
        {
            this._uiVisualizer = null;
            this._View = string.Empty;
            this._title = string.Empty;

            // The view key is returned by View and handed to the Manage*CommandTM objects that are
            // created when a record is set up.
            this._View = "Cal2UI_PressureDataProgram_ISO17025_PTBDataProgramView";

            // Each command maps one view event to one private handler; most of the text and
            // selection handlers re-prepare the test data of new records through
            // RedoInitializeTestData.
            this.ActivateCommand = new DelegateCommand(this.FormLoad);
            this.ResolutionTextChangedCommand = new DelegateCommand(this.ResolutionTextChanged);
            this.RangeTextChangedCommand = new DelegateCommand(this.RangeTextChanged);
            this.RangeUnitSelectionChangedCommand = new DelegateCommand(this.RangeUnitSelectionChanged);
            this.AccuracySelectionChangedCommand = new DelegateCommand(this.AccuracySelectionChanged);
            this.CustomAccuracyCommand = new DelegateCommand(this.CustomAccuracy);

            UUTRangeUnit = PressureUnit.GetPressureUnitValues();

            WorkMediumList = WorkMediumHelper.GetDialPressurePressureGaugeData();
            PressureSensorTypeList = PressureSensorType.GetAllSensorTypes();
            AccuracyGradeList = ASMEGradeType.GetAllGradeTypes();

            // The customer list is read into a list once per instance, so later changes in the
            // data store appear only in a newly created view model.
            this.CustomerList = CustomerDAO.GetData().ToList();

            // The error graph button starts visible and the set-degrade-list button hidden;
            // AccuracySelectionChanged and CreateByCalibrationRecord switch the latter on for
            // full-span accuracy.
            this.IsShowErrorGraphButton = true;
            this.IsShowSetDegradeList = false;
        }
        #endregion

        #region	Fields

        /// <summary>
        /// Dialog service injected by MEF after construction; it opens the custom accuracy editor
        /// and the degrade list dialog and is passed to the command helpers.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer;
        private ManageUUTInfoCommandTM _ManageUUTInfoCommand;
        private ManageStandardCommandTM _ManageStandardCommand;
        private ManageLabInfoCommandTM _ManageLabInfoCommand;
        private ManageTestDataCommandTM _ManageTestDataCommand;
        private ObservableCollection<string> _WorkMediumList;
        private string[] _UUTRangeUnit;
        private List<AccuracyType> _AccuracyTypeList;
        private List<ASMEGradeType> _AccuracyGradeList;
        private List<PressureSensorType> _PressureSensorTypeList;
        /// <summary>
        /// Show flags for tapping-change and hysteresis errors; FormLoad sets them from the stored
        /// test data, with as-left overriding as-found, and NewCalibrationProfile sets them from
        /// the chosen profile.
        /// </summary>
        private bool _IsShowTappedError;
        private bool _IsShowHysteresisError;
        /// <summary>
        /// Visibility of the three accuracy input panels; AccuracySelectionChanged shows one of
        /// them for each type it handles: AccuracyOne for full span, AccuracyTwo for grade,
        /// AccuracyThree for custom.
        /// </summary>
        private Visibility _AccuracyOne;
        private Visibility _AccuracyTwo;
        private Visibility _AccuracyThree;
        #endregion

        #region	Properties

        private string _View;
        public override string View
        {
            get { return this._View; }
        }

        private string _title;
        public string Title
        {
            get { return this._title; }
            set { SetPropertyValue(ref this._title, value, "Title"); }
        }
       

        /// <summary>
        /// Helpers for the UUT, standard, lab and test data dialogs; they are replaced each time a
        /// record is initialized or loaded, so they hold the current CalRecord.
        /// </summary>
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


        public ObservableCollection<string> WorkMediumList
        {
            get { return _WorkMediumList; }
            set { SetPropertyValue(ref _WorkMediumList, value, "WorkMediumList"); }
        }

        public string[] UUTRangeUnit
        {
            get { return _UUTRangeUnit; }
            set { SetPropertyValue(ref _UUTRangeUnit, value, "UUTRangeUnit"); }
        }

        /// <summary>
        /// 在UUT中补充有关下拉列表的逻辑判断，因为选择AccuracyType不同，显示内容会发生变化
        /// </summary>
        public List<AccuracyType> AccuracyTypeList
        {
            get { return _AccuracyTypeList; }
            set { SetPropertyValue(ref _AccuracyTypeList, value, "AccuracyTypeList"); }
        }

        /// <summary>
        /// Degrade relies on the order of this list: degrading a grade moves it to the entry right
        /// after the current one.
        /// </summary>
        public List<ASMEGradeType> AccuracyGradeList
        {
            get { return _AccuracyGradeList; }
            set { SetPropertyValue(ref _AccuracyGradeList, value, "AccuracyGradeList"); }
        }

        public List<PressureSensorType> PressureSensorTypeList
        {
            get { return _PressureSensorTypeList; }
            set { SetPropertyValue(ref _PressureSensorTypeList, value, "PressureSensorTypeList"); }
        }

        public bool IsShowTappedError
        {
            get { return _IsShowTappedError; }
            set { SetPropertyValue(ref _IsShowTappedError, value, "IsShowTappedError"); }
        }

        public bool IsShowHysteresisError
        {
            get { return _IsShowHysteresisError; }
            set { SetPropertyValue(ref _IsShowHysteresisError, value, "IsShowHysteresisError"); }
        }

        public Visibility AccuracyOne
        {
            get { return _AccuracyOne; }
            set { SetPropertyValue(ref _AccuracyOne, value, "AccuracyOne"); }
        }

        public Visibility AccuracyTwo
        {
            get { return _AccuracyTwo; }
            set { SetPropertyValue(ref _AccuracyTwo, value, "AccuracyTwo"); }
        }

        public Visibility AccuracyThree
        {
            get { return _AccuracyThree; }
            set { SetPropertyValue(ref _AccuracyThree, value, "AccuracyThree"); }
        }

        #endregion

        #region	Commands

        /// <summary>
        /// Bound to view activation and runs FormLoad.
        /// </summary>
        public IDelegateCommand ActivateCommand { get; private set; }

        public IDelegateCommand ResolutionTextChangedCommand { get; private set; }

        public IDelegateCommand RangeTextChangedCommand { get; private set; }

        public IDelegateCommand RangeUnitSelectionChangedCommand { get; private set; }

        public IDelegateCommand AccuracySelectionChangedCommand { get; private set; }

        public IDelegateCommand CustomAccuracyCommand { get; private set; }

        #endregion

        #region        Methods
        /// <summary>
        /// Prepares a new record. After the base setup it creates empty gauge info and an as-found
        /// data set, fills default UUT values only when GetLastTimeCalibrationData finds nothing to
        /// copy, and then sets norms, record number, dates, environment, verifier and lab. The
        /// order matters: InitializeData near the end needs the UUT info and range in place, and
        /// the command helpers are created only after CalRecord holds its final data.
        /// </summary>
        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            base.InitializeCalibrationRecord(record);
            this.CalRecord.UUTInfo = new DialPressureGaugeInfo();
            // The as-found set starts from the UUT info, the configuration's pressure profile and
            // the global dial gauge accuracy; InitializeData rebuilds it further down.
            this.CalRecord.AsFoundData = new DialPressureGauge_TestData(this.CalRecord.UUTInfo as DialPressureGaugeInfo, this.CalRecord.TestConfiguration.Profile as PressureCalibrationProfile, GlobalParam.Instance.DialPressureGauge.Accuracy);
            this.CalRecord.AsFoundData.DataType = TestDataType.AsFound;
            // The accuracy type list depends on the UUT configuration, so it is loaded for each
            // record and not in the constructor.
            AccuracyTypeList = record.UUTConfiguration.GetAccuracyTypeList();
            // The defaults below apply only when there is no earlier calibration of this UUT type
            // and configuration to take values from: a range of 0 to 100 kPa, the first work
            // medium, accuracy type, grade and sensor type, and 0.1 %FS.
            if (!this.GetLastTimeCalibrationData(CalRecord.UUTConfiguration.UUTTypeID, CalRecord.UUTConfiguration.ID))
            {
                this.CalRecord.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<DomainModel.TestConfiguration.LabDevice>();

                DialPressureGaugeInfo dpgInfo = this.CalRecord.UUTInfo as DialPressureGaugeInfo;
                dpgInfo.UUTType = this.CalRecord.UUTConfiguration.CurrentUUTType;
                // FirstOrDefault leaves the medium null when the list is empty; ValidBaseInfo then
                // reports it.
                dpgInfo.WorkMeidum = WorkMediumList.FirstOrDefault();
                dpgInfo.Range.Down.P = 0;
                dpgInfo.Range.Down.Unit = PressureUnit.kPa;                
                dpgInfo.Range.Up.P = 100;
                dpgInfo.Range.Up.Unit = PressureUnit.kPa;
                // The range unit follows the unit of the lower bound; ValidBaseInfo rejects a null
                // Range.Unit.
                dpgInfo.Range.Unit = dpgInfo.Range.Down.Unit;

                dpgInfo.Accuracy = new PressureAccuracy();
                dpgInfo.Accuracy.Type = AccuracyTypeList.FirstOrDefault();
                dpgInfo.Accuracy.FSPercent = 0.1;
                dpgInfo.Accuracy.Grade = AccuracyGradeList.FirstOrDefault();
                dpgInfo.EstimatedAccuracy = GlobalParam.Instance.DialPressureGauge.DefaultEstimatedAccuracy;
                dpgInfo.SensorType = PressureSensorTypeList.FirstOrDefault();
            }
            var pgi = this.CalRecord.UUTInfo as DialPressureGaugeInfo;
            // A new record starts without a pending degrade, so no earlier original accuracy is
            // carried over.
            pgi.OriginalAccuracy = null;
            // Each industry norm of the configuration is wrapped in a SerializableIndustryNorm,
            // and the first one, if any, supplies the code and name shown on the record. With no
            // norms the list stays empty and the code and name keep their values.
            this.CalRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
            for (int i = 0; i < this.CalRecord.UUTConfiguration.IndustryNorms.Count; i++)
            {
                SerializableIndustryNorm industryNorm = new SerializableIndustryNorm(this.CalRecord.UUTConfiguration.IndustryNorms.ToList()[i]);
                this.CalRecord.CalibrationInfo.IndustryNormList.Add(industryNorm);
            }
            if (this.CalRecord.CalibrationInfo.IndustryNormList != null && this.CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                CalRecord.CalibrationInfo.IndustryNormCode = this.CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                CalRecord.CalibrationInfo.IndustryNormName = this.CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }

            // The record number comes from the serial number store unless a user plugin handles
            // numbering; when no serial number is found the number is left empty.
            if (!UserPlugs.UserPlugsBase.UserPluginProfile.EnabledGetRecordNo)
            {
                SerialNumber = SerialNumberDAO.GetUUTRecordNo(this.CalRecord.UUTConfiguration.CurrentUUTType.ClassID, this.CalRecord.UUTConfiguration.CurrentUUTType.UUTTypeID, this.CalRecord.UUTInfo.UUTName, true);
                if (SerialNumber != null)
                    this.CalRecord.CalibrationInfo.RecordNo = SerialNumber.CurrentSerialNumberString;
                else
                    this.CalRecord.CalibrationInfo.RecordNo = string.Empty;
            }
            else
            {
                this.CalRecord.CalibrationInfo.RecordNo = UserPlugin.UserPluginHelper.GetRecordNo(this.CalRecord.UUTConfiguration.CurrentUUTType);
            }
            this.CalRecord.CalibrationInfo.CertificateNo = "";
            // The calibration date is the moment of creation and feeds the due date computed
            // below.
            this.CalRecord.CalibrationInfo.CalibrationDate = DateTime.Now;
            this.CalRecord.CalibrationInfo.CalIntervalValue = GlobalParam.Instance.DialPressureGauge.CalIntervalValue;
            this.CalRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
            this.CalRecord.CalibrationInfo.CalIntervalDateType = GlobalParam.Instance.DialPressureGauge.CalIntervalDateTypeID;
            // The due date is derived from the calibration date, the configured interval and its
            // date type; reading CalIntervalValue.Value requires a configured interval value.
            this.CalRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(this.CalRecord.CalibrationInfo.CalibrationDate,
                                                            this.CalRecord.CalibrationInfo.CalIntervalValue.Value, this.CalRecord.CalibrationInfo.CalIntervalDateTypeObject);
            this.CalRecord.CalibrationInfo.VerificationDate = null;
            this.CalRecord.CalibrationInfo.ReceivedDate = this.CalRecord.UUTInfo.ReceivedDate;

            // Fills the environment fields of the calibration info in place.
            GlobalDAO.GetEnvironmentInfo(this.CalRecord.CalibrationInfo);

            this.CalRecord.CalibrationInfo.Verifier = GlobalParam.Instance.LoginUser.FullName;
            this.CalRecord.CalibrationInfo.Auditor = null;
            this.CalRecord.CalibrationInfo.AuditStatus = null;
            this.CalRecord.CalibrationInfo.UploadStatus = null;
            this.CalRecord.CalibrationInfo.UploadDate = null;
            // The lab defaults to the one assigned to the logged-in verifier.
            this.CalRecord.CalibrationInfo.LabInfo = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);                                                         
            this.CalRecord.CalibrationInfo.BusinessType = BusinessType.Calibration;
            // Now that range and UUT info are final, the as-found set is rebuilt with a full
            // profile and new grid rows; passing true replaces the object created above.
            this.CalRecord.AsFoundData = InitializeData(this.CalRecord.AsFoundData, true);

            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, this.CalRecord, this.View);
            ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, this.CalRecord, this.View);
            ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, this.CalRecord, this.View);
            // The test data helper receives the whole view model, while the other helpers receive
            // the visualizer, the record and the view key.
            ManageTestDataCommand = new ManageTestDataCommandTM(this);
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ISO_NEWDIALGAUGECALRECORD");

            // These steps run after the defaults and after any values taken from the last
            // calibration. A new record therefore always starts with the first accuracy type at 1
            // %FS, the first sensor type and the first work medium, whenever those lists are not
            // empty.
            var pi = this.CalRecord.UUTInfo as DialPressureGaugeInfo;
            if (AccuracyTypeList != null && AccuracyTypeList.Count > 0)
            {
                pi.Accuracy = new PressureAccuracy()
                {
                    Type = AccuracyTypeList[0],
                    FSPercent = 1,
                };
            }
            if (PressureSensorTypeList != null && PressureSensorTypeList.Count > 0)
            {
                pi.SensorType = PressureSensorTypeList[0];
            }
            if (WorkMediumList != null && WorkMediumList.Count > 0)
                pi.WorkMeidum = WorkMediumList[0];
            // GetResolution is called only after every UUT field above has its final value.
            pi.GetResolution();
        }

        /// <summary>
        /// Takes over a saved record for editing. It turns stored unit strings back into unit
        /// objects, restores the degrade buttons from the stored result and OriginalAccuracy,
        /// recalculates the stored test data against the current UUT info and recreates the command
        /// helpers. The accuracy lists are loaded before the record is assigned because later steps
        /// and FormLoad look items up in them.
        /// </summary>
        public override void CreateByCalibrationRecord(CalibrationRecord record)
        {
            this.IsNew = false;
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ISO_EDITDIALGAUGECALRECORD");
            InitializeAccuracyList(record);
            this.CalRecord = record;

            DialPressureGaugeInfo pinfo = this.CalRecord.UUTInfo as DialPressureGaugeInfo;
            // Units are saved as strings (SUnit) and resolved into unit objects here; the range
            // unit again follows the lower bound.
            pinfo.Range.Down.Unit = Unit.GetUnit(pinfo.Range.Down.SUnit);
            pinfo.Range.Up.Unit = Unit.GetUnit(pinfo.Range.Up.SUnit);
            pinfo.Range.Unit = pinfo.Range.Down.Unit;

            // A record saved without a work medium gets the first one; the list is indexed
            // directly, so it must not be empty.
            if (string.IsNullOrEmpty(pinfo.WorkMeidum))
                pinfo.WorkMeidum = WorkMediumList[0];
            // A failed result offers degrading, and a stored OriginalAccuracy means a degrade was
            // applied earlier and can still be cancelled.
            if (this.CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.UnPass)
            {
                this.IsShowDegrade = true;
            }

            if (pinfo.OriginalAccuracy != null)
            {
                this.IsShowCancelDegrade = true;
            }
            if (pinfo.Accuracy.Type == AccuracyType.FullSpan)
            {
                this.IsShowSetDegradeList = true;
            }
            if (this.CalRecord.CalibrationInfo.IndustryNormList != null && this.CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                CalRecord.CalibrationInfo.IndustryNormCode = this.CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                CalRecord.CalibrationInfo.IndustryNormName = this.CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }
            // Swaps the stored sensor type for the list instance with the same TypeID, so the
            // value matches an entry of PressureSensorTypeList; when nothing matches, it becomes
            // null.
            pinfo.SensorType = PressureSensorTypeList.Where(t => t.TypeID == pinfo.SensorType.TypeID).FirstOrDefault();
            // Both sets receive the edited record's UUT info before recalculating. As-left is
            // calculated second, so when both sets exist CalibrationResult keeps the as-left
            // result.
            if (this.CalRecord.AsFoundData != null)
            {
                this.CalRecord.AsFoundData.UUTInfo = this.CalRecord.UUTInfo;
                this.CalRecord.AsFoundData.Calculate();
                this.CalRecord.CalibrationInfo.CalibrationResult = this.CalRecord.AsFoundData.TestResult;
            }
            if (this.CalRecord.AsLeftData != null)
            {
                this.CalRecord.AsLeftData.UUTInfo = this.CalRecord.UUTInfo;
                this.CalRecord.AsLeftData.Calculate();
                this.CalRecord.CalibrationInfo.CalibrationResult = this.CalRecord.AsLeftData.TestResult;
            }
            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, this.CalRecord, this.View);
            ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, this.CalRecord, this.View);
            ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, this.CalRecord, this.View);
            ManageTestDataCommand = new ManageTestDataCommandTM(this);
        }

        /// <summary>
        /// Runs when the view activates. Stored accuracy type and sensor type are replaced by the
        /// list instances with matching TypeID, the grids of both data sets are grouped, the show
        /// flags are set from the data, and the accuracy panels are updated without rebuilding any
        /// data.
        /// </summary>
        public override void FormLoad()
        {
            DialPressureGaugeInfo pti = this.CalRecord.UUTInfo as DialPressureGaugeInfo;
            if (pti != null)
            {
                pti.Accuracy.Type = AccuracyTypeList.Where(t => t.TypeID == pti.Accuracy.Type.TypeID).FirstOrDefault();
                pti.SensorType = PressureSensorTypeList.Where(t => t.TypeID == pti.SensorType.TypeID).FirstOrDefault();
            }
            InitialBindingPressureData(this.CalRecord.AsFoundData as DialPressureGauge_TestData);
            InitialBindingPressureData(this.CalRecord.AsLeftData as DialPressureGauge_TestData);

            if (this.CalRecord.AsFoundData == null)
            {
                this.IsAsFoundDataHasValue = false;
            }
            else
            {
                this.IsAsFoundDataHasValue = true;
                // Tapping errors show when that test item was part of the calibration, and
                // hysteresis errors when the points are divided symmetrically. The as-left block
                // below runs after this one and overrides both flags when as-left data exists.
                IsShowTappedError = (this.CalRecord.AsFoundData as DialPressureGauge_TestData).TestItemOfTappingChanges != CalibrationRecordTestItemStatus.NotCalibration;
                IsShowHysteresisError = (this.CalRecord.AsFoundData as DialPressureGauge_TestData).Profile.DivisionMethod == CalibrationPoint.CalibrationPointDivisionMethod.Symmetric;
            }
            if (this.CalRecord.AsLeftData == null)
            {
                this.IsAsLeftDataHasValue = false;
            }
            else
            {
                this.IsAsLeftDataHasValue = true;
                IsShowTappedError = (this.CalRecord.AsLeftData as DialPressureGauge_TestData).TestItemOfTappingChanges != CalibrationRecordTestItemStatus.NotCalibration;
                IsShowHysteresisError = (this.CalRecord.AsLeftData as DialPressureGauge_TestData).Profile.DivisionMethod == CalibrationPoint.CalibrationPointDivisionMethod.Symmetric;
            }

            // Passing false keeps the test data as it is; only list selection, panel visibility
            // and AccuracyStr are refreshed.
            AccuracySelectionChanged(false);

            // set calculation mode to JJG
            this.CalRecord.JJGCalibrationMode = true;
            string errorMessage = string.Empty;
            // ValidBaseInfo runs only when ValidBeforeCalculation passes. If either check fails,
            // the record is marked as still in calibration and the charts are not refreshed.
            if (!ValidBeforeCalculation() || !ValidBaseInfo(ref errorMessage))
            {
                CalRecord.CalibrationInfo.CalibrationResult = CalibrationRecordTestItemStatus.InCalibration;
            }
            else
            {
                RefreshErrorLineData();
            }
        }

        /// <summary>
        /// For custom accuracy the segment table must cover exactly the UUT range before anything
        /// is calculated. With a range of 0 to 100, segments 0–40 and 40–100 pass, while segments
        /// ending at 90 return false without calling the base calculation. For the other types, the
        /// degrade button follows whether the data passes, using the as-left set or the as-found
        /// set when there is no as-left.
        /// </summary>
        public override bool Calculate(bool isShowMessage)
        {
            var pgInfo = this.CalRecord.UUTInfo as DialPressureGaugeInfo;
            if (pgInfo.Accuracy.Type == AccuracyType.Custom)
            {
                if (pgInfo.Range.Down.P != pgInfo.Accuracy.SegmentAccuracy.AccuracyItems.Min(item => item.RangeMin)
                    || pgInfo.Range.Up.P != pgInfo.Accuracy.SegmentAccuracy.AccuracyItems.Max(item => item.RangeMax))
                {
                    if(isShowMessage)
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_UUT_CUSTOMACCURACYNOTMATCHRANGE"));
                    return false;
                }
            }

            bool result = base.Calculate(isShowMessage);
            if (pgInfo.Accuracy.Type != AccuracyType.Custom)
            {
                TestDataBase testData;
                if (this.CalRecord.AsLeftData != null)
                {
                    testData = this.CalRecord.AsLeftData as DialPressureGauge_TestData;
                }
                else
                {
                    testData = this.CalRecord.AsFoundData as DialPressureGauge_TestData;
                }
                // Degrade reads IsShowDegrade after each recalculation to tell whether a step was
                // enough.
                IsShowDegrade = !testData.GetIsDataCalcPass();
            }
            return result;
        }

        /// <summary>
        /// Lowers the accuracy step by step until the data passes. Grade accuracy moves one entry
        /// forward in AccuracyGradeList, and full-span accuracy walks DialAccuracyList from a new
        /// DialSetDegradeListViewModel. The value before degrading is kept in OriginalAccuracy. On
        /// success the user confirms the new value or the old one is restored; if no step passes,
        /// or the type is neither grade nor full span, a failure message is shown and
        /// CancelDegradeNotSave runs.
        /// </summary>
        public override void Degrade()
        {
            var pgInfo = this.CalRecord.UUTInfo as DialPressureGaugeInfo;
            if (pgInfo.Accuracy.Type == AccuracyType.Grade)
            {
                pgInfo.OriginalAccuracy = new PressureAccuracy();
                pgInfo.OriginalAccuracy.Grade = pgInfo.Accuracy.Grade;
                // The search goes only up to the second-to-last entry, since the grade after a
                // match is taken. With grades A, B, C and current B, i=1 matches and the grade
                // becomes C. If the current grade is the last one or not in the list, it stays
                // unchanged and the recalculation below decides the outcome.
                for (int i = 0; i < AccuracyGradeList.Count - 1; i++)
                {
                    if (pgInfo.Accuracy.Grade == AccuracyGradeList[i])
                    {
                        pgInfo.Accuracy.Grade = AccuracyGradeList[i + 1];
                        break;
                    }
                }

                // Recalculating updates IsShowDegrade, which tells whether the new grade passes.
                Calculate(false);
                if (IsShowDegrade == false)
                {
                    IsShowCancelDegrade = true;
                    // Answering Yes keeps the degraded grade and hides the degrade button; any
                    // other answer restores the original grade through CancelDegradeNotSave.
                    if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADESUCCESS"), pgInfo.Accuracy)) != MessageBoxResult.Yes)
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

            else if (pgInfo.Accuracy.Type == AccuracyType.FullSpan)
            {
                DialSetDegradeListViewModel dialSetDegradeModel = new DialSetDegradeListViewModel();
                pgInfo.OriginalAccuracy = new PressureAccuracy();
                pgInfo.OriginalAccuracy.FSPercent = pgInfo.Accuracy.FSPercent;
                // Each pass checks one list entry and recalculates; FSPercent moves to entry i+1
                // whenever it is at least entry i. With entries 1.0, 1.6, 2.5 and a start of 1.0,
                // i=0 sets 1.6 and recalculates; if that still fails, i=1 sets 2.5 and
                // recalculates again. The loop returns on the first passing calculation; otherwise
                // it ends and the failure message follows.
                for (int i = 0; i < dialSetDegradeModel.DialAccuracyList.Count - 1; i++)
                {
                    if (pgInfo.Accuracy.FSPercent >= dialSetDegradeModel.DialAccuracyList[i])
                    {
                        pgInfo.Accuracy.FSPercent = dialSetDegradeModel.DialAccuracyList[i + 1];
                    }
                    Calculate(false);
                    if (IsShowDegrade == false)
                    {
                        IsShowCancelDegrade = true;
                        // The prompt shows the accuracy text without the leading "±(" and the
                        // closing ")".
                        if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADESUCCESS"), pgInfo.Accuracy.ToString().Replace("±(", "").Replace(")", ""))) != MessageBoxResult.Yes)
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

            //不能降级
            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADEFAILED"));
            // Reached when no step passed or the type has no degrade rule; the previous accuracy
            // is put back and recalculated.
            CancelDegradeNotSave();
        }

        /// <summary>
        /// Restores the pre-degrade accuracy and recalculates, then lets the base class run its own
        /// cancel handling.
        /// </summary>
        public override void CancelDegrade()
        {
            CancelDegradeNotSave();
            base.CancelDegrade();
        }

        /// <summary>
        /// Puts back only the field the current type uses: FSPercent for full span, Grade for
        /// grade. For those two types OriginalAccuracy must be set, since it is read without a null
        /// check. It is cleared afterwards, and the recalculation makes IsShowDegrade reflect the
        /// restored value.
        /// </summary>
        private void CancelDegradeNotSave()
        {
            var pgInfo = this.CalRecord.UUTInfo as DialPressureGaugeInfo;

            if (pgInfo.Accuracy.Type == AccuracyType.FullSpan)
            {
                pgInfo.Accuracy.FSPercent = pgInfo.OriginalAccuracy.FSPercent;
            }
            if (pgInfo.Accuracy.Type == AccuracyType.Grade)
            {
                pgInfo.Accuracy.Grade = pgInfo.OriginalAccuracy.Grade;
            }
            // With OriginalAccuracy cleared, no degrade is pending; CreateByCalibrationRecord
            // shows the cancel button only when it is set.
            pgInfo.OriginalAccuracy = null;

            IsShowCancelDegrade = false;
            Calculate(false);
        }

        /// <summary>
        /// Opens the dialog for editing the full-span degrade list with a new
        /// DialSetDegradeListViewModel.
        /// </summary>
        public override void SetDegradeList()
        {
            var view = new DialSetDegradeListViewModel();
            bool? result = _uiVisualizer.ShowDialog("Cal2UI_PressureDataProgram_ISO17025_PTBDataProgramSetDegradeListView", view);


        }

        /// <summary>
        /// After the base resets the record, the degrade and cancel buttons are hidden for the new
        /// calibration.
        /// </summary>
        public override void NewCalibration()
        {
            base.NewCalibration();
            IsShowDegrade = false;
            IsShowCancelDegrade = false;
        }

        /// <summary>
        /// Rebuilds the calibration profile from the current one. The profile of the as-left set,
        /// or of the as-found set when there is no as-left, is cloned and handed with the UUT to
        /// UUTCalProfileHelper. If there is no UUT info or the helper is not OK, nothing changes.
        /// Otherwise both data sets get the same new profile object, their grids get new rows and
        /// the charts are refreshed.
        /// </summary>
        public override void NewCalibrationProfile()
        {
            CalibrationProfileBase profile = new PressureCalibrationProfile();
            bool isShowTappedError = false;
            if (this.CalRecord.AsLeftData != null)
            {
                profile = this.CalRecord.AsLeftData.Profile.Clone() as PressureCalibrationProfile;
                isShowTappedError = (this.CalRecord.AsLeftData as DialPressureGauge_TestData).TestItemOfTappingChanges != CalibrationRecordTestItemStatus.NotCalibration;
            }
            else
            {
                profile = this.CalRecord.AsFoundData.Profile.Clone() as PressureCalibrationProfile;
                isShowTappedError = (this.CalRecord.AsFoundData as DialPressureGauge_TestData).TestItemOfTappingChanges != CalibrationRecordTestItemStatus.NotCalibration;
            }
            if (this.CalRecord.UUTInfo == null)
                return;
            // The helper works on a UUT converted from the record's info together with the cloned
            // profile; its Profile is used only when IsOK is set.
            UUT uut = this.CalRecord.UUTInfo.ConvertToUUT();
            UUTCalProfileHelper uutProfileHelper = new UUTCalProfileHelper(uut, profile, true);
            if (!uutProfileHelper.IsOK)
                return;
            profile = uutProfileHelper.Profile;
            this.CalRecord.CalibrationInfo.IsCalculation = false;
            IsShowTappedError = (profile as PressureCalibrationProfile).IsTapping;
            IsShowHysteresisError = profile.DivisionMethod == CalibrationPoint.CalibrationPointDivisionMethod.Symmetric;
            if (this.CalRecord.AsLeftData != null)
            {
                // Both sets are reset to in calibration and take the new profile, and the
                // tapping-change item follows the profile's IsTapping flag.
                this.CalRecord.AsLeftData.TestResult = CalibrationRecordTestItemStatus.InCalibration;
                this.CalRecord.AsLeftData.Profile = profile;
                (this.CalRecord.AsLeftData as DialPressureGauge_TestData).TestItemOfTappingChanges = IsShowTappedError ? CalibrationRecordTestItemStatus.InCalibration : CalibrationRecordTestItemStatus.NotCalibration;
                InitilizeProfile(CalRecord.AsLeftData);
            }
            if (this.CalRecord.AsFoundData != null)
            {
                this.CalRecord.AsFoundData.TestResult = CalibrationRecordTestItemStatus.InCalibration;
                this.CalRecord.AsFoundData.Profile = profile;
                (this.CalRecord.AsFoundData as DialPressureGauge_TestData).TestItemOfTappingChanges = IsShowTappedError ? CalibrationRecordTestItemStatus.InCalibration : CalibrationRecordTestItemStatus.NotCalibration;
                InitilizeProfile(CalRecord.AsFoundData);
            }
            RefreshErrorLineData();
        }

        /// <summary>
        /// Reloads both accuracy lists for a saved record; the type list depends on the record's
        /// UUT configuration.
        /// </summary>
        private void InitializeAccuracyList(CalibrationRecord record)
        {
            AccuracyTypeList = record.UUTConfiguration.GetAccuracyTypeList();
            AccuracyGradeList = ASMEGradeType.GetAllGradeTypes();
        }

        /// <summary>
        /// Opens the custom accuracy editor. Cancelling keeps the segment table the record had
        /// before the editor was opened.
        /// </summary>
        private void CustomAccuracy()
        {
            string title = string.Empty;
            if (this.CalRecord.UUTInfo.IsNew)
                title = LanguageHelper.Instance.GetString("LANG_UUT_TESTCONFIGURATION_NEWCUSTOMACCURACY");
            else
                title = LanguageHelper.Instance.GetString("LANG_UUT_TESTCONFIGURATION_EDITCUSTOMACCURACY");
            // The editor receives the shared UUT info itself, so the current table is kept to be
            // put back if the dialog is cancelled.
            var originalSegmentAccuracy = (this.CalRecord.UUTInfo as DialPressureGaugeInfo).Accuracy.SegmentAccuracy;
            var customAccuracyVM = new NewCustomAccuracyViewModel(this.CalRecord.UUTInfo as DialPressureGaugeInfo)
            {
                Title = title
            };
            bool? result = _uiVisualizer.ShowDialog("Cal2UI_TestConfiguration_NewCustomAccuracyView", customAccuracyVM);
            // A dialog closed without a true result counts as cancelled.
            if (!result.HasValue || !result.Value)
            {
                (this.CalRecord.UUTInfo as DialPressureGaugeInfo).Accuracy.SegmentAccuracy = originalSegmentAccuracy;
            }
            else
            {
                (this.CalRecord.UUTInfo as DialPressureGaugeInfo).Accuracy.SegmentAccuracy = customAccuracyVM.UUT.Accuracy.SegmentAccuracy;
                // Both test data sets are pointed at the UUT info again, so their next calculation
                // uses the new segments.
                if (this.CalRecord.AsFoundData != null)
                    this.CalRecord.AsFoundData.UUTInfo = this.CalRecord.UUTInfo;
                if (this.CalRecord.AsLeftData != null)
                    this.CalRecord.AsLeftData.UUTInfo = this.CalRecord.UUTInfo;
            }
        }

        /// <summary>
        /// Prepares one test data set from the current UUT info. With initialAllInfo true, a new
        /// DialPressureGauge_TestData replaces the passed object and gets new grid rows; with
        /// false, the passed object is kept and only its type, digit counts, accuracy grades and
        /// result are reset. The profile is built first in both cases, so an existing as-left or
        /// as-found profile object is updated in place even when initialAllInfo is false.
        /// </summary>
        public override TestDataBase InitializeData(TestDataBase data, bool initialAllInfo)
        {
            DialPressureGaugeInfo dpgInfo = this.CalRecord.UUTInfo as DialPressureGaugeInfo;

            PressureCalibrationProfile profile = InitializeProfile(dpgInfo);
            bool isAsLeft = data == this.CalRecord.AsLeftData;

            if (initialAllInfo)
            {
                data = new DialPressureGauge_TestData(dpgInfo, profile, GlobalParam.Instance.DialPressureGauge.Accuracy);
            }
            // The data type is decided by the identity of the passed object, taken before it is
            // replaced, so a rebuilt as-left set stays as-left.
            if (isAsLeft)
            {
                data.DataType = TestDataType.AsLeft;
            }
            else
            {
                data.DataType = TestDataType.AsFound;
            }
            // UUT digits come from resolution times the default estimated accuracy, rounded to 7
            // places so a product like 0.30000000000000004 counts as 0.3. Reference values get one
            // digit more: 2 UUT digits give 3 for the reference.
            data.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(Math.Round(dpgInfo.Resolution * GlobalParam.Instance.DialPressureGauge.DefaultEstimatedAccuracy, 7));
            data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;
            data.AccuracyGrades = GlobalParam.Instance.DialPressureGauge.Accuracy;
            data.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            if (initialAllInfo)
            {
                // Rows are created only for a newly built set; with false the existing rows and
                // readings stay.
                InitilizeProfile(data);
            }
            return data;
        }

        /// <summary>
        /// Builds a new data set of the requested type from the current UUT info and profile, with
        /// the same digit rules as InitializeData and new grid rows.
        /// </summary>
        public override TestDataBase NewTestData(TestDataType dataType)
        {
            DialPressureGaugeInfo dpgInfo = this.CalRecord.UUTInfo as DialPressureGaugeInfo;
            PressureCalibrationProfile profile = InitializeProfile(dpgInfo);
            TestDataBase testData = new DialPressureGauge_TestData(dpgInfo, profile, GlobalParam.Instance.DialPressureGauge.Accuracy);
            testData.DataType = dataType;
            testData.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(Math.Round(dpgInfo.Resolution * GlobalParam.Instance.DialPressureGauge.DefaultEstimatedAccuracy, 7));
            testData.ReferenceDecimalDigits = testData.UUTDecimalDigits + 1;
            testData.TestResult = CalibrationRecordTestItemStatus.InCalibration;

            InitilizeProfile(testData);
            return testData;
        }

        /// <summary>
        /// Returns the profile for new or rebuilt test data. The as-left profile is preferred, then
        /// the as-found one; either is the same object the data holds, so setting the range and
        /// re-dividing the points changes that data's profile directly. Without existing data, a
        /// new profile with tapping is made.
        /// </summary>
        private PressureCalibrationProfile InitializeProfile(DialPressureGaugeInfo pInfo)
        {
            PressureCalibrationProfile profile = new PressureCalibrationProfile()
            {
                IsTapping = true
            };
            if (this.CalRecord.AsLeftData != null && this.CalRecord.AsLeftData.Profile != null)
            {
                profile = this.CalRecord.AsLeftData.Profile as PressureCalibrationProfile;
                profile.Range = pInfo.Range;
                profile.Points = profile.AutoDivideSetPoints();
            }
            else if (this.CalRecord.AsFoundData != null && this.CalRecord.AsFoundData.Profile != null)
            {
                profile = this.CalRecord.AsFoundData.Profile as PressureCalibrationProfile;
                profile.Range = pInfo.Range;
                profile.Points = profile.AutoDivideSetPoints();
            }
            else
            {

                profile.Range = pInfo.Range;
                // Defaults for a first profile: round-trip division, the configured number of set
                // points and 3 negative set points.
                profile.DivisionMethod = CalibrationPoint.CalibrationPointDivisionMethod.RoundTrip;
                profile.SetPointNumber = GlobalParam.Instance.DialPressureGauge.SetPointNumber;
                profile.NegativeSetPointNumber = 3;
                profile.Points = profile.AutoDivideSetPoints();
            }
            return profile;
        }

        /// <summary>
        /// Initilize the empty items and frist column text box of grid.
        /// </summary>
        protected override void InitilizeProfile(TestDataBase data)
        {
            DialPressureGauge_TestData tqData = data as DialPressureGauge_TestData;
            // Replacing SourcePressureData discards any earlier rows and readings.
            tqData.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            tqData.SourcePressureData = new ObservableCollection<DialPressureGaugeSetPointData>();


            // Creates one row per test point for each cycle, in cycle order. With 2 cycles and 6
            // points there are 12 rows, with SequenceNumber 1 to 6 in each cycle and CycleIndex 1
            // or 2. RefreshErrorLineData relies on this numbering to match rows across cycles.
            for (int i = 0; i < data.Profile.Cycles; i++)
            {
                for (int j = 0; j < data.Profile.TestProgramPoints.Count; j++)
                {
                    DialPressureGaugeSetPointData setPointData = new DialPressureGaugeSetPointData(tqData, tqData.Profile.TestProgramPoints[j]);

                    setPointData.RefValue = tqData.Profile.TestProgramPoints[j].SetPoint;
                    // The reference text is rounded to ReferenceDecimalDigits, so the digits must
                    // be set before this runs, as InitializeData and NewTestData do.
                    setPointData.RefValueString = DecimalDigitsRound.Round(setPointData.RefValue, tqData.ReferenceDecimalDigits);

                    setPointData.SequenceNumber = j + 1;
                    setPointData.CycleIndex = i + 1;

                    tqData.SourcePressureData.Add(setPointData);
                }
            }

            InitialBindingPressureData(tqData);
        }

        /// <summary>
        /// Only new records have their test data re-prepared when UUT values change; the stored
        /// data of an edited record is left untouched. Each existing set is replaced by what
        /// InitializeData returns.
        /// </summary>
        private void RedoInitializeTestData(bool initialAllInfo)
        {
            if (this.IsNew)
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
        }

        /// <summary>
        /// Adds one localized line to errorMessage for each failed check rather than stopping at
        /// the first. The result starts from the base check, so a base failure stays false even
        /// when every gauge check passes. Missing UUT info is the one case that returns at once.
        /// </summary>
        public override bool ValidBaseInfo(ref string errorMessage)
        {
            bool valid = true;

            //检查一般信息：客户信息，实验室，授权人信息
            valid = base.ValidBaseInfo(ref errorMessage);

            PressureGaugeInfo pi = this.CalRecord.UUTInfo as PressureGaugeInfo;
            if (pi == null)
            {
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_GAUGE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n";
                return false;
            }
            if (string.IsNullOrEmpty(pi.UUTName))
            {
                valid = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_UUTNAME") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n";
            }
            // The accuracy object itself decides whether it is valid, whatever its type.
            if (!pi.Accuracy.IsValidAccuracy())
            {
                valid = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n";
            }

            // The range fails when a bound is NaN, when the unit is missing, or when either bound
            // is above zero and the lower bound is not below the upper one. 0 to 0 passes because
            // neither bound is above zero, 100 to 50 and 50 to 50 fail, and 0 to 100 passes.
            if (double.IsNaN(pi.Range.Down.P) || double.IsNaN(pi.Range.Up.P) || pi.Range.Unit == null
                       || ((pi.Range.Down.P > 0 || pi.Range.Up.P > 0) && pi.Range.Down.P >= pi.Range.Up.P))
            {
                valid = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n";
            }
            // Resolution must be a positive number; NaN and zero both fail.
            if (double.IsNaN(pi.Resolution) || pi.Resolution <= 0)
            {
                valid = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_DIVISION") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n";
            }
            if (string.IsNullOrEmpty(pi.WorkMeidum))
            {
                valid = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_UUT_WORKMEDIUM") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n";
            }

            return valid;
        }

        #region	Commands Methods

        /// <summary>
        /// A resolution change keeps the grid rows of new records and only recomputes digit counts
        /// and the related settings.
        /// </summary>
        private void ResolutionTextChanged()
        {
            RedoInitializeTestData(false);
        }

        /// <summary>
        /// A range change rebuilds the data and rows of new records in full, with set points
        /// re-divided over the new range; GetResolution runs afterwards.
        /// </summary>
        private void RangeTextChanged()
        {
            RedoInitializeTestData(true);

            var dpgInfo = this.CalRecord.UUTInfo as DialPressureGaugeInfo;
            dpgInfo.GetResolution();
        }

        /// <summary>
        /// The range unit is taken from the stored unit string of the lower bound. Assigning
        /// Resolution to itself runs its setter again with the same value.
        /// </summary>
        private void RangeUnitSelectionChanged()
        {
            var pgInfo=this.CalRecord.UUTInfo as PressureGaugeInfo;
            pgInfo.Range.Unit = Unit.GetUnit(pgInfo.Range.Down.SUnit);
            pgInfo.Resolution = pgInfo.Resolution;
        }

        /// <summary>
        /// Command entry point; an accuracy change made by the user also re-prepares the test data
        /// of new records.
        /// </summary>
        private void AccuracySelectionChanged()
        {
            AccuracySelectionChanged(true);
        }

        /// <summary>
        /// Normalizes the selected accuracy type to an instance from AccuracyTypeList. Unknow or a
        /// type not in the list becomes the first entry, or null if the list is empty; any other
        /// type becomes the list entry with the same TypeID. It then shows the input panel for that
        /// type and sets the degrade-list button.
        /// </summary>
        private void AccuracySelectionChanged(bool isReDoInitializeTestData)
        {
            var pgi = this.CalRecord.UUTInfo as DialPressureGaugeInfo;

            if (pgi.Accuracy.Type == AccuracyType.Unknow || !AccuracyTypeList.Contains(pgi.Accuracy.Type))
                pgi.Accuracy.Type = AccuracyTypeList.FirstOrDefault();
            else
                pgi.Accuracy.Type = AccuracyTypeList.Where(t => t.TypeID == pgi.Accuracy.Type.TypeID).FirstOrDefault();

            // Each handled type shows one panel, and FullSpan is the only type with a degrade
            // list.
            if (pgi.Accuracy.Type == AccuracyType.FullSpan)
            {
                AccuracyOne = Visibility.Visible;
                AccuracyTwo = AccuracyThree = Visibility.Collapsed;
                IsShowSetDegradeList = true;
            }
            else if (pgi.Accuracy.Type == AccuracyType.Grade)
            {
                // Grade is normalized the same way against AccuracyGradeList, so Degrade compares
                // list entries with list entries.
                if (pgi.Accuracy.Grade == ASMEGradeType.Unknow || !AccuracyGradeList.Contains(pgi.Accuracy.Grade))
                    pgi.Accuracy.Grade = AccuracyGradeList.FirstOrDefault();
                else
                    pgi.Accuracy.Grade = AccuracyGradeList.Where(t => t.TypeID == pgi.Accuracy.Grade.TypeID).FirstOrDefault();
                AccuracyOne = AccuracyThree = Visibility.Collapsed;
                AccuracyTwo = Visibility.Visible;
                IsShowSetDegradeList = false;
            }
            else if (pgi.Accuracy.Type == AccuracyType.Custom)
            {
                AccuracyOne = AccuracyTwo = Visibility.Collapsed;
                AccuracyThree = Visibility.Visible;
                IsShowSetDegradeList = false;
                // Degrade has no step for custom accuracy, so the degrade button is hidden.
                this.IsShowDegrade = false;
            }
            // AccuracyStr is refreshed only after the type, and the grade, have been normalized.
            pgi.AccuracyStr = pgi.Accuracy.ToString(); 

            if (isReDoInitializeTestData)
            {
                RedoInitializeTestData(false);
            }
        }

        #endregion

        #region Chart
        /// <summary>
        /// Refreshes the charts first and returns there for null data. For a set with rows, it
        /// wraps SourcePressureData in a ListCollectionView grouped by CycleIndex, so the grid
        /// shows one group per cycle, and it rounds the profile's set points for those rows.
        /// </summary>
        public override void InitialBindingPressureData(TestDataBase testData)
        {
            RefreshErrorLineData();
            if (testData == null)
            {
                return;
            }

            DialPressureGauge_TestData pressureSensorTestData = testData as DialPressureGauge_TestData;
            if (pressureSensorTestData != null && pressureSensorTestData.SourcePressureData != null)
            {
                // A new view is built on each call and replaces any earlier grouping; clearing
                // before adding keeps exactly one group description.
                pressureSensorTestData.GroupedTestDataList = new ListCollectionView(pressureSensorTestData.SourcePressureData);
                pressureSensorTestData.GroupedTestDataList.GroupDescriptions.Clear();
                pressureSensorTestData.GroupedTestDataList.GroupDescriptions.Add
                    (new PropertyGroupDescription("CycleIndex"));
            }

            // Set points are rounded for the calibration points of all rows after grouping.
            testData.Profile.RoundSetPoint(pressureSensorTestData.SourcePressureData.Select(t => t.CalibrationPoint));

        }

        /// <summary>
        /// 图标分布, 通过属性监控重新生成误差线图标数据
        /// </summary>
        public override void RefreshErrorLineData()
        {
            CalibrationRecordTestItemStatus result;
            if (this.CalRecord.AsFoundData != null)
            {
                result = this.CalRecord.AsFoundData.IsPass();
                // Results other than pass and unpass, such as in calibration, leave nothing to
                // plot.
                if (!(result == CalibrationRecordTestItemStatus.Pass ||
                    result == CalibrationRecordTestItemStatus.UnPass))
                {
                    this.AsFoundChartPoint = null;
                }
                else
                {
                    ObservableCollection<Cal2Chart.Helper.ChartPoint> pointData = new ObservableCollection<Cal2Chart.Helper.ChartPoint>();
                    var asFoundData = this.CalRecord.AsFoundData as DialPressureGauge_TestData;
                    AsFoundChartTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_TITLE_WITHDATATYPE"), LanguageHelper.Instance.GetString(UUTTypeHelper.GetUUTType(asFoundData.UUTInfo.UUTType.UUTTypeID).ResxName), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ASFOUNDDATA"));
                    // Axis titles show the range unit of the gauge info attached to the data set.
                    string unit = (asFoundData.UUTInfo as DialPressureGaugeInfo).Range.Unit.ToString();
                    AsFoundChartHorTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_HORITIALHEADER"), unit);
                    AsFoundChartVerTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_VERTICALHEADER"), unit);
                    // The count of sequence numbers is taken from cycle 1, because every cycle
                    // repeats the same numbering as InitilizeProfile builds it.
                    int totalPoints = asFoundData.SourcePressureData.Where(t => t.CycleIndex == 1).ToList().Count;
                    for (int i = 1; i <= totalPoints; i++)
                    {
                        var errorList = asFoundData.SourcePressureData.Where(t => t.SequenceNumber == i).ToList();

                        for (int index = 0; index < errorList.Count; index++)
                        {
                            // Rows without valid readings are skipped and add nothing to the
                            // series.
                            if (errorList[index].ValidData())
                            {
                                Cal2Chart.Helper.ChartPoint point = new Cal2Chart.Helper.ChartPoint();
                                point.SetPoint = errorList[index].CalibrationPoint.SetPoint;
                                point.Error = errorList[index].ReadingError;
                                point.Tolerance = errorList[index].ToleranceOfReading;
                                if (asFoundData.Profile.DivisionMethod == CalibrationPoint.CalibrationPointDivisionMethod.OneWay)//单向
                                    point.Stroke = Cal2Chart.Helper.Stroke.Up;
                                else if (asFoundData.Profile.DivisionMethod == CalibrationPoint.CalibrationPointDivisionMethod.Symmetric ||
                                    asFoundData.Profile.DivisionMethod == CalibrationPoint.CalibrationPointDivisionMethod.RoundTrip)
                                {
                                    // For two-way divisions, the first half of the sequence is the
                                    // upstroke and the rest the downstroke. With 10 points,
                                    // numbers 1 to 5 are Up and 6 to 10 Down; with 11, 11/2 is 5,
                                    // so 1 to 5 are Up and 6 to 11 Down.
                                    if (i - 1 < totalPoints / 2)
                                        point.Stroke = Cal2Chart.Helper.Stroke.Up;
                                    else
                                        point.Stroke = Cal2Chart.Helper.Stroke.Down;
                                }
                                else
                                    point.Stroke = Cal2Chart.Helper.Stroke.NA;

                                if (pointData.Count < i)
                                {
                                    pointData.Add(point);
                                }
                                else
                                {
                                    // Across cycles, the reading with the larger absolute error
                                    // wins: errors of −0.3 in cycle 1 and 0.2 in cycle 2 keep
                                    // −0.3.
                                    if (Math.Abs(point.Error) > Math.Abs(pointData[i - 1].Error))
                                        pointData[i - 1] = point;
                                }
                            }
                        }
                    }

                    // All returns true for an empty series, so a set with no valid reading also
                    // clears the chart.
                    if (pointData.All(p => p.Tolerance == 0.0))
                        this.AsFoundChartPoint = null;
                    else
                        this.AsFoundChartPoint = pointData;
                }
            }
            else
            {
                this.AsFoundChartPoint = null;
            }

            // The as-left set follows the same procedure, with its own titles and chart points.
            if (this.CalRecord.AsLeftData != null)
            {
                result = this.CalRecord.AsLeftData.IsPass();
                if (!(result == CalibrationRecordTestItemStatus.Pass ||
                    result == CalibrationRecordTestItemStatus.UnPass))
                {
                    this.AsLeftChartPoint = null;
                }
                else
                {
                    ObservableCollection<Cal2Chart.Helper.ChartPoint> pointData = new ObservableCollection<Cal2Chart.Helper.ChartPoint>();
                    var asLeftData = this.CalRecord.AsLeftData as DialPressureGauge_TestData;
                    AsLeftChartTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_TITLE_WITHDATATYPE"), LanguageHelper.Instance.GetString(UUTTypeHelper.GetUUTType(asLeftData.UUTInfo.UUTType.UUTTypeID).ResxName), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ASLEFTDATA"));
                    string unit = (asLeftData.UUTInfo as DialPressureGaugeInfo).Range.Unit.ToString();
                    AsLeftChartHorTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_HORITIALHEADER"), unit);
                    AsLeftChartVerTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_VERTICALHEADER"), unit);
                    int totalPoints = asLeftData.SourcePressureData.Where(t => t.CycleIndex == 1).ToList().Count;
                    for (int i = 1; i <= totalPoints; i++)
                    {
                        var errorList = asLeftData.SourcePressureData.Where(t => t.SequenceNumber == i).ToList();

                        for (int index = 0; index < errorList.Count; index++)
                        {
                            if (errorList[index].ValidData())
                            {
                                Cal2Chart.Helper.ChartPoint point = new Cal2Chart.Helper.ChartPoint();
                                point.SetPoint = errorList[index].CalibrationPoint.SetPoint;
                                point.Error = errorList[index].ReadingError;
                                point.Tolerance = errorList[index].ToleranceOfReading;
                                if (asLeftData.Profile.DivisionMethod == CalibrationPoint.CalibrationPointDivisionMethod.OneWay)//单向
                                    point.Stroke = Cal2Chart.Helper.Stroke.Up;
                                else if (asLeftData.Profile.DivisionMethod == CalibrationPoint.CalibrationPointDivisionMethod.Symmetric ||
                                    asLeftData.Profile.DivisionMethod == CalibrationPoint.CalibrationPointDivisionMethod.RoundTrip)
                                {
                                    if (i - 1 < totalPoints / 2)
                                        point.Stroke = Cal2Chart.Helper.Stroke.Up;
                                    else
                                        point.Stroke = Cal2Chart.Helper.Stroke.Down;
                                }
                                else
                                    point.Stroke = Cal2Chart.Helper.Stroke.NA;

                                if (pointData.Count < i)
                                {
                                    pointData.Add(point);
                                }
                                else
                                {
                                    if (Math.Abs(point.Error) > Math.Abs(pointData[i - 1].Error))
                                        pointData[i - 1] = point;
                                }
                            }
                        }
                    }

                    if (pointData.All(p => p.Tolerance == 0.0))
                        this.AsLeftChartPoint = null;
                    else
                        this.AsLeftChartPoint = pointData;
                }
            }
            else
            {
                this.AsLeftChartPoint = null;
            }
        }

        #endregion
        #endregion
    }
}
