/*
 * Drives the editing screen for an ISO 17025 calibration record of a pressure sensor. It either
 * builds a new record with default sensor data or loads an existing one, then keeps the as-found
 * and as-left test data in step with the sensor's range, resolution and accuracy, and prepares
 * chart, validation and degrade results. InitializeCalibrationRecord (new record) or
 * CreateByCalibrationRecord (existing record) is expected to fill CalRecord before FormLoad,
 * because FormLoad and the selection handlers all read it. Range, unit, resolution and accuracy
 * handlers go through RedoInitializeTestData, InitializeData, InitializeProfile and
 * InitialTestItem to rebuild profiles and calibration items. Degrade lowers the accuracy and
 * relies on Calculate to set IsShowDegrade, and CancelDegradeNotSave restores the accuracy saved
 * in OriginalAccuracy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.Util;
using Cal2.MetrologyBase;
using System.Windows;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Common;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Uncertainty.EvaluationDatas;
using Cal2.Wpf.Modules.UncertaintyCenter.ViewModels;
using Cal2.DataAccess.DataClass;
using Cal2.Wpf.Modules.PressureDataProgram.ISOSetDegradeList.ViewModels;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.Wpf.Business.ViewModels;
using Cal2.DataAccess;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.DataProgramBase.DataStruct;
using Cal2.Wpf.Modules.PressureDataProgram.Views;
using Cal2.Wpf.Business.Helper;
using Cal2.Metro;

namespace Cal2.Wpf.Modules.PressureDataProgram.ViewModels
{
    /// <summary>
    /// NonShared makes the composition container hand out a new instance for every import, so each
    /// open record gets its own view model and state. The export name is the key under which this
    /// view model is requested.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2DataProgram_ISO17025_CGQDataProgramViewModel")]
    public class ISO17025_CGQDataProgramViewModel : DataProgramViewModelBase
    {
        /// <summary>
        /// Returns the fixed view key assigned in the constructor. The UUT, lab and standard
        /// command objects also receive it, and it is the only value that ever backs this property.
        /// </summary>
        public override string View
        {
            get { return _View; }
        }
        string _View;
        #region Property
        /// <summary>
        /// The window caption. It is set to the "new record" text in InitializeCalibrationRecord
        /// and to the "edit record" text in CreateByCalibrationRecord.
        /// </summary>
        public string Title
        {
            get { return _Title; }
            set { SetPropertyValue(ref _Title, value, "Title"); }
        }
        string _Title;

        /// <summary>
        /// Command wrappers built from the current CalRecord. They are rebuilt at the end of both
        /// InitializeCalibrationRecord and CreateByCalibrationRecord, so they always point at the
        /// record being edited, not at an earlier one.
        /// </summary>
        public ManageUUTInfoCommandTM ManageUUTInfoCommand
        {
            get { return _ManageUUTInfoCommand; }
            set { SetPropertyValue(ref _ManageUUTInfoCommand, value, "ManageUUTInfoCommand"); }
        }
        ManageUUTInfoCommandTM _ManageUUTInfoCommand;

        public ManageStandardCommandTM ManageStandardCommand
        {
            get { return _ManageStandardCommand; }
            set { SetPropertyValue(ref _ManageStandardCommand, value, "ManageStandardCommand"); }
        }
        ManageStandardCommandTM _ManageStandardCommand;

        public ManageLabInfoCommandTM ManageLabInfoCommand
        {
            get { return _ManageLabInfoCommand; }
            set { SetPropertyValue(ref _ManageLabInfoCommand, value, "ManageLabInfoCommand"); }
        }
        ManageLabInfoCommandTM _ManageLabInfoCommand;

        public ManageTestDataCommandTM ManageTestDataCommand
        {
            get { return _ManageTestDataCommand; }
            set { SetPropertyValue(ref _ManageTestDataCommand, value, "ManageTestDataCommand"); }
        }
        ManageTestDataCommandTM _ManageTestDataCommand;

        /// <summary>
        /// The pressure unit values offered for the range unit, filled once in the constructor from
        /// PressureUnit.
        /// </summary>
        public string[] UUTRangeUnit
        {
            get { return _UUTRangeUnit; }
            set { SetPropertyValue(ref _UUTRangeUnit, value, "UUTRangeUnit"); }
        }
        string[] _UUTRangeUnit;

        /// <summary>
        /// The accuracy types offered to the user. In this class it is only ever set to a list
        /// holding FullSpan alone, and AccuracySelectionChanged maps any type not in this list to
        /// its first entry.
        /// </summary>
        public List<AccuracyType> AccuracyTypeList
        {
            get { return _AccuracyTypeList; }
            set { SetPropertyValue(ref _AccuracyTypeList, value, "AccuracyTypeList"); }
        }
        List<AccuracyType> _AccuracyTypeList;

        /// <summary>
        /// Ordered accuracy grades. Degrade depends on this order, because it moves the grade from
        /// entry i to entry i + 1.
        /// </summary>
        public List<ASMEGradeType> AccuracyGradeList
        {
            get { return _AccuracyGradeList; }
            set { SetPropertyValue(ref _AccuracyGradeList, value, "AccuracyGradeList"); }
        }
        List<ASMEGradeType> _AccuracyGradeList;

        public ObservableCollection<string> WorkMediumList
        {
            get { return _WorkMediumList; }
            set { SetPropertyValue(ref _WorkMediumList, value, "WorkMediumList"); }
        }
        ObservableCollection<string> _WorkMediumList;

        public List<PressureSensorType> PressureSensorTypeList
        {
            get { return _PressureSensorTypeList; }
            set { SetPropertyValue(ref _PressureSensorTypeList, value, "PressureSensorTypeList"); }
        }
        List<PressureSensorType> _PressureSensorTypeList;

        /// <summary>
        /// The resolution choices, from 1 down to 0.00001. The chosen resolution sets the UUT
        /// decimal digits of the test data through DecimalDigitsRound.GetDataDigits.
        /// </summary>
        public ObservableCollection<double> ResolutionList
        {
            get { return _ResolutionList; }
            set { SetPropertyValue(ref _ResolutionList, value, "ResolutionList"); }
        }
        ObservableCollection<double> _ResolutionList;

        public List<SensorLinearType> SensorLinearTypeList
        {
            get { return _SensorLinearTypeList; }
            set { SetPropertyValue(ref _SensorLinearTypeList, value, "SensorLinearTypeList"); }
        }
        List<SensorLinearType> _SensorLinearTypeList;

        public List<SensorWorkLine> SensorWorkLineList
        {
            get { return _SensorWorkLineList; }
            set { SetPropertyValue(ref _SensorWorkLineList, value, "SensorWorkLineList"); }
        }
        List<SensorWorkLine> _SensorWorkLineList;

        public List<ElectricSignalUnit> OutputSignalUnitList
        {
            get { return _OutputSignalUnitList; }
            set { SetPropertyValue(ref _OutputSignalUnitList, value, "OutputSignalUnitList"); }
        }
        List<ElectricSignalUnit> _OutputSignalUnitList;

        /// <summary>
        /// Filled from ElectricSignalUnit.GetUnits, with Disable appended at the end, so the first
        /// entry used as a default is never Disable unless GetUnits returns an empty list.
        /// </summary>
        public List<ElectricSignalUnit> PowerSupplyUnitList
        {
            get { return _PowerSupplyUnitList; }
            set { SetPropertyValue(ref _PowerSupplyUnitList, value, "PowerSupplyUnitList"); }
        }
        List<ElectricSignalUnit> _PowerSupplyUnitList;

        public List<TransferFunction> TransferFunctionList
        {
            get { return _TransferFunctionList; }
            set { SetPropertyValue(ref _TransferFunctionList, value, "TransferFunctionList"); }
        }
        List<TransferFunction> _TransferFunctionList;

        /// <summary>
        /// IsShowNoPassContent and IsShowNoPassExpander are switched together by Calculate from the
        /// record's no-pass text. InitilizeProfile hides the expander again whenever a profile is
        /// rebuilt.
        /// </summary>
        public bool IsShowNoPassContent
        {
            get { return _IsShowNoPassContent; }
            set { SetPropertyValue(ref _IsShowNoPassContent, value, "IsShowNoPassContent"); }
        }
        bool _IsShowNoPassContent;

        public bool IsShowNoPassExpander
        {
            get { return _IsShowNoPassExpander; }
            set { SetPropertyValue(ref _IsShowNoPassExpander, value, "IsShowNoPassExpander"); }
        }
        bool _IsShowNoPassExpander;

        /// <summary>
        /// Set by SensorLinearTypeSelectionChanged, and true only when the sensor's linear type is
        /// SensorLinearType.Linear.
        /// </summary>
        public bool IsLinearSensor
        {
            get { return _IsLinearSensor; }
            set { SetPropertyValue(ref _IsLinearSensor, value, "IsLinearSensor"); }
        }
        bool _IsLinearSensor;

        /// <summary>
        /// AccuracyOne, AccuracyTwo and AccuracyThree show the input panel for FullSpan, Grade and
        /// Custom accuracy. AccuracySelectionChanged makes exactly one of them visible for those
        /// three types.
        /// </summary>
        public Visibility AccuracyOne
        {
            get { return _AccuracyOne; }
            set { SetPropertyValue(ref _AccuracyOne, value, "AccuracyOne"); }
        }
        Visibility _AccuracyOne;

        public Visibility AccuracyTwo
        {
            get { return _AccuracyTwo; }
            set { SetPropertyValue(ref _AccuracyTwo, value, "AccuracyTwo"); }
        }
        Visibility _AccuracyTwo;

        public Visibility AccuracyThree
        {
            get { return _AccuracyThree; }
            set { SetPropertyValue(ref _AccuracyThree, value, "AccuracyThree"); }
        }
        Visibility _AccuracyThree;

        /// <summary>
        /// The calibration items shown for the test data. InitialTestItem replaces the whole
        /// collection each time it runs, so bindings receive a change notification for the new
        /// collection.
        /// </summary>
        public ObservableCollection<CalibrationItem> CalibrationItemList
        {
            get { return _CalibrationItemList; }
            set { SetPropertyValue(ref _CalibrationItemList, value, "CalibrationItemList"); }
        }
        #endregion

        #region Command
        /// <summary>
        /// ActivateCommand runs FormLoad. The other commands are raised by view selection or text
        /// changes and rebuild test items or test data as each handler describes.
        /// </summary>
        public IDelegateCommand ActivateCommand { get; private set; }
        public IDelegateCommand PressureSensorTypeSelectionChangedCommand { get; private set; }
        public IDelegateCommand ResolutionSelectionChangedCommand { get; private set; }
        public IDelegateCommand ServiceConditionSelectionChangedCommand { get; private set; }
        public IDelegateCommand RangeTextChangedCommand { get; private set; }
        public IDelegateCommand RangeUnitSelectionChangedCommand { get; private set; }
        public IDelegateCommand AccuracySelectionChangedCommand { get; private set; }
        public IDelegateCommand SensorLinearTypeSelectionChangedCommand { get; private set; }
        /// <summary>
        /// Can execute only while IsEnableEdit is true, as set up in the constructor.
        /// </summary>
        public IDelegateCommand EditCalibrationItemsProfileCommand { get; private set; }
        #endregion

        #region constructors
        /// <summary>
        /// MEF fills this import after the constructor has finished, so it is still null inside the
        /// constructor and is used only by later calls such as dialogs and command wrappers.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer;

        private ObservableCollection<CalibrationItem> _CalibrationItemList;
        /// <summary>
        /// Sets up the commands and all fixed lookup lists. No CalRecord exists yet, so the
        /// record-dependent commands are created later by InitializeCalibrationRecord or
        /// CreateByCalibrationRecord.
        /// </summary>
        public ISO17025_CGQDataProgramViewModel()
        {

            _uiVisualizer = null;
            _CalibrationItemList = new ObservableCollection<CalibrationItem>();
            _View = "Cal2UI_PressureDataProgram_ISO17025_CGQDataProgramView";
            ActivateCommand = new DelegateCommand(FormLoad);
            PressureSensorTypeSelectionChangedCommand = new DelegateCommand(PressureSensorTypeSelectionChanged);
            ResolutionSelectionChangedCommand = new DelegateCommand(ResolutionSelectionChanged);
            ServiceConditionSelectionChangedCommand = new DelegateCommand(ServiceConditionSelectionChanged);
            RangeTextChangedCommand = new DelegateCommand(RangeTextChanged);
            RangeUnitSelectionChangedCommand = new DelegateCommand(RangeUnitSelectionChanged);
            AccuracySelectionChangedCommand = new DelegateCommand(AccuracySelectionChanged);
            SensorLinearTypeSelectionChangedCommand = new DelegateCommand(SensorLinearTypeSelectionChanged);
            EditCalibrationItemsProfileCommand = new DelegateCommand(EditCalibrationItemsProfile, () => IsEnableEdit);
            UUTRangeUnit = PressureUnit.GetPressureUnitValues();
            ResolutionList = new ObservableCollection<double>()
            {
                1,
                0.1,
                0.01,
                0.001,
                0.0001,
                0.00001             
            };
            WorkMediumList = WorkMediumHelper.GetDefaultData();
            PressureSensorTypeList = PressureSensorType.GetAllSensorTypes();
            AccuracyGradeList = ASMEGradeType.GetAllGradeTypes();
            SensorLinearTypeList = SensorLinearType.GetItems();
            SensorWorkLineList = SensorWorkLine.GetItems();
            OutputSignalUnitList = ElectricSignalUnit.GetPressureSensorUnits();
            PowerSupplyUnitList = ElectricSignalUnit.GetUnits();
            // Disable is appended after the standard units, so it appears last in the power supply
            // choices.
            PowerSupplyUnitList.Add(ElectricSignalUnit.Disable);
            TransferFunctionList = TransferFunction.GetTransferFunctiontItems();

            // The error graph button is shown from the start. The degrade-list button stays hidden
            // until a FullSpan accuracy is detected in CreateByCalibrationRecord or
            // AccuracySelectionChanged.
            IsShowErrorGraphButton = true;
            IsShowSetDegradeList = false;
        }
        #endregion
        /// <summary>
        /// Builds a new record. After the base setup, the UUT info is replaced with a
        /// PressureSensorInfo. Defaults are filled only when GetLastTimeCalibrationData returns
        /// false; either way, norms, numbering, dates, environment, lab, calibration items and the
        /// as-found data are then set for a fresh calibration.
        /// </summary>
        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            base.InitializeCalibrationRecord(record);

            CalRecord.UUTInfo = new PressureSensorInfo();

            AccuracyTypeList = new List<AccuracyType>()
            {              
                AccuracyType.FullSpan
            };
            PressureSensorInfo pti;

            // When earlier data for this UUT type and configuration is not found, the sensor gets
            // defaults: range 0 to 100 kPa, resolution 0.0001, full-span accuracy of 0.1 percent,
            // a linear transfer function, a 4 to 20 output signal and an empty standards list.
            if (!GetLastTimeCalibrationData(CalRecord.UUTConfiguration.UUTTypeID, CalRecord.UUTConfiguration.ID))
            {
                CalRecord.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>();

                pti = CalRecord.UUTInfo as PressureSensorInfo;
                pti.UUTType = CalRecord.UUTConfiguration.CurrentUUTType;
                // The same fixed sub-type id is used again further down when the record has no
                // sub-type.
                pti.SubUUTType = Wpf.ModuleBase.Configuration.UUTTypeHelper.GetUUTSubType(10060010);
                pti.Resolution = 0.0001;

                pti.Range.Down.P = 0;
                pti.Range.Down.Unit = PressureUnit.kPa;
                pti.Range.Up.P = 100;
                pti.Range.Up.Unit = PressureUnit.kPa;
                // The range unit follows the lower bound's unit, which is kPa here.
                pti.Range.Unit = pti.Range.Down.Unit;

                pti.WorkMeidum = WorkMediumList.FirstOrDefault();
                pti.SensorType = PressureSensorTypeList.FirstOrDefault();
                //LINEAR
                pti.SensorLinearType = SensorLinearTypeList.FirstOrDefault();
                pti.SensorWorkLine = SensorWorkLineList.FirstOrDefault();
                pti.Accuracy = new PressureAccuracy();
                pti.Accuracy.Type = AccuracyTypeList.FirstOrDefault();
                pti.Accuracy.FSPercent = 0.1;
                pti.Accuracy.Grade = AccuracyGradeList.FirstOrDefault();


               
                pti.TransferFunction = TransferFunction.Linear;

                if (OutputSignalUnitList != null && OutputSignalUnitList.Count > 0)
                    pti.OutputSignalUnit = OutputSignalUnitList[0].Name;
                if (PowerSupplyUnitList != null && PowerSupplyUnitList.Count > 0)
                    pti.PowerSupplyUnit = PowerSupplyUnitList[0].Name;
                pti.OutputSignalLRV = 4;
                pti.OutputSignalURV = 20;
                pti.PowerSupplyValue = 0;
                
                CalRecord.CalibrationInfo.MeasurementStandarList = new ObservableCollection<MeasurementStandardInfo>();
                
            }

            // UUTInfo is read again here so that both paths, with or without earlier data,
            // continue from the same PressureSensorInfo. Clearing OriginalAccuracy means a new
            // record never starts in a degraded state.
            pti = CalRecord.UUTInfo as PressureSensorInfo;
            pti.OriginalAccuracy = null;

            CalRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<DomainModel.Calibration.SerializableIndustryNorm>();
            // Each norm of the UUT configuration is wrapped in a SerializableIndustryNorm. The
            // first one, if any, supplies the record's norm code and name; with no norms both stay
            // untouched.
            for (int i = 0; i < CalRecord.UUTConfiguration.IndustryNorms.Count;i++)
            {
                SerializableIndustryNorm industryNorm = new SerializableIndustryNorm(CalRecord.UUTConfiguration.IndustryNorms.ToList()[i]);
                CalRecord.CalibrationInfo.IndustryNormList.Add(industryNorm);
            }
            if (CalRecord.CalibrationInfo.IndustryNormList!=null &&CalRecord.CalibrationInfo.IndustryNormList.Count>0 )
            {
                CalRecord.CalibrationInfo.IndustryNormCode = CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                CalRecord.CalibrationInfo.IndustryNormName = CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }
            // A missing sub-type gets the default id. An existing one is looked up again by its
            // own UUTTypeID so the record holds the helper's current object.
            if (CalRecord.UUTInfo.SubUUTType == null)
                CalRecord.UUTInfo.SubUUTType = Wpf.ModuleBase.Configuration.UUTTypeHelper.GetUUTSubType(10060010);
            else
                CalRecord.UUTInfo.SubUUTType = Wpf.ModuleBase.Configuration.UUTTypeHelper.GetUUTSubType(CalRecord.UUTInfo.SubUUTType.UUTTypeID);
            if (string.IsNullOrEmpty(pti.WorkMeidum))
                pti.WorkMeidum = WorkMediumList[0];

            pti.ServiceCondition = DomainModel.TestConfiguration.GlobalParam.Instance.DefaultServiceCondition;

            // The record number is generated before the certificate number is cleared and the
            // interval is set up.
            SetRecordNo(CalRecord.CalibrationInfo, CalRecord.UUTInfo);
            CalRecord.CalibrationInfo.CertificateNo = "";
            InitializeCalibrationInterval();
            CalRecord.CalibrationInfo.CalibrationDate = DateTime.Now;
            
            CalRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
            // The due date is derived from today's calibration date plus the interval value and
            // interval type set by InitializeCalibrationInterval, which therefore has to run
            // first.
            CalRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(CalRecord.CalibrationInfo.CalibrationDate, CalRecord.CalibrationInfo.CalIntervalValue.Value, CalRecord.CalibrationInfo.CalIntervalDateTypeObject);
            CalRecord.CalibrationInfo.VerificationDate = null;
            CalRecord.CalibrationInfo.ReceivedDate = CalRecord.UUTInfo.ReceivedDate;

            GlobalDAO.GetEnvironmentInfo(CalRecord.CalibrationInfo);
            CalRecord.CalibrationInfo.WordsOfCertificate = DomainModel.TestConfiguration.GlobalParam.Instance.PressureSensor.WordsOfCertificate;
            CalRecord.CalibrationInfo.Verifier = GlobalParam.Instance.LoginUser.FullName;
            CalRecord.CalibrationInfo.Auditor = null;
            CalRecord.CalibrationInfo.AuditStatus = null;
            CalRecord.CalibrationInfo.UploadStatus = null;
            CalRecord.CalibrationInfo.UploadDate = null;
            CalRecord.CalibrationInfo.LabInfo = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);
            CalRecord.CalibrationInfo.CalibrationItemConfig = new ObservableCollection<CalibrationItem>(CalRecord.UUTConfiguration.CalibrationItemList);
            // JJGCalibrationMode true gives Calibration, false gives Verification.
            CalRecord.CalibrationInfo.BusinessType = CalRecord.JJGCalibrationMode ? BusinessType.Calibration : BusinessType.Verification;
            CalRecord.CalibrationInfo.CalFee = CalRecord.UUTInfo.CalFee;

            // The as-found data is created here and then passed to InitializeData with
            // initialAllInfo true. That call replaces it with a fresh object built on the rebuilt
            // profile and keeps only the AsFound data type.
            CalRecord.AsFoundData = new ISO17025_PressureSensor_TestData((CalRecord.UUTInfo as PressureSensorInfo), (CalRecord.TestConfiguration.Profile as PressureCalibrationProfile), DomainModel.TestConfiguration.GlobalParam.Instance.PressureSensor.Accuracy);
            CalRecord.AsFoundData.DataType = TestDataType.AsFound;
            CalRecord.AsFoundData = InitializeData(CalRecord.AsFoundData, true);
            
            // The command wrappers are created only now, after CalRecord is complete, because they
            // take the record as constructor input.
            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, CalRecord, View, null);
            ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, CalRecord, View);
            ManageTestDataCommand = new ManageTestDataCommandTM(this);

            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ISO_NEWPRESSURESENSORCALRECORD");
        }

        /// <summary>
        /// Opens an existing record for editing. It fills in a minimal test configuration when none
        /// is stored, restores unit objects from their stored strings, sets the degrade and no-pass
        /// flags from the stored results, and links both test data sets to the record's UUT info.
        /// </summary>
        public override void CreateByCalibrationRecord(CalibrationRecord record)
        {
            IsNew = false;
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ISO_EDITPRESSURESENSORCALRECORD");
            CalRecord = record;

            // A stored record may carry no test configuration. A new one is built around it,
            // holding only this record, the record's UUT configuration and type, and an empty base
            // profile.
            if (CalRecord.TestConfiguration == null)
            {
                CalRecord.TestConfiguration = new DomainModel.TestConfiguration.TestProgram.TestProgramConfiguration();
                CalRecord.TestConfiguration.CalibrationRecords = new ObservableCollection<DomainModel.Calibration.CalibrationRecord> { CalRecord };
                CalRecord.TestConfiguration.Configuration = CalRecord.UUTConfiguration;
                CalRecord.TestConfiguration.UUTType = CalRecord.UUTConfiguration.CurrentUUTType;
                CalRecord.TestConfiguration.Profile = new CalibrationProfileBase();
            }

            if (CalRecord.CalibrationInfo.BusinessType == BusinessType.Unknow)
                CalRecord.CalibrationInfo.BusinessType = BusinessType.Verification;
            if (CalRecord.CalibrationInfo.IndustryNormList!=null && CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                CalRecord.CalibrationInfo.IndustryNormCode = CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                CalRecord.CalibrationInfo.IndustryNormName = CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }

            PressureSensorInfo pti = CalRecord.UUTInfo as PressureSensorInfo;
            InitializeAccuracyList(record);

            // Unit objects are rebuilt from their stored SUnit strings, and the range unit again
            // follows the lower bound.
            pti.Range.Down.Unit = Unit.GetUnit(pti.Range.Down.SUnit);
            pti.Range.Up.Unit = Unit.GetUnit(pti.Range.Up.SUnit);
            pti.Range.Unit = pti.Range.Down.Unit;
            if (string.IsNullOrEmpty(pti.WorkMeidum))
                pti.WorkMeidum = WorkMediumList[0];
            // A stored UnPass result shows the degrade button. A saved OriginalAccuracy means a
            // degrade was kept, so the cancel button is offered too.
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
            // Replaces the stored sensor type with the matching instance from
            // PressureSensorTypeList, matched by TypeID, so the record holds the same object as
            // the list bound to the view. Without a match the stored type is kept.
            for (int i = 0; i < PressureSensorTypeList.Count;i++)
            {
                if (pti.SensorType.TypeID == PressureSensorTypeList[i].TypeID)
                {
                    pti.SensorType = PressureSensorTypeList[i];
                    break;
                }
            }

            // Existing test data is pointed at the record's current UUT info and the record is
            // flagged as calculated.
            if (CalRecord.AsFoundData != null)
            {
                CalRecord.AsFoundData.UUTInfo = CalRecord.UUTInfo;
                CalRecord.CalibrationInfo.IsCalculation = true;
            }
            if (CalRecord.AsLeftData != null)
            {
                CalRecord.AsLeftData.UUTInfo = CalRecord.UUTInfo;
                CalRecord.CalibrationInfo.IsCalculation = true;
            }

            if (!string.IsNullOrEmpty(CalRecord.CalibrationInfo.NoPassContent))
                IsShowNoPassContent = true;

            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, CalRecord, View, null);
            ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, CalRecord, View);
            ManageTestDataCommand = new ManageTestDataCommandTM(this);
        }

        /// <summary>
        /// Runs when the view activates. It refreshes the accuracy grades and data flags of both
        /// test data sets and maps the sensor type and signal units onto the list instances. It
        /// then normalises the accuracy without rebuilding data, sets JJGCalibrationMode before the
        /// base load, and finally refreshes the calibration items of both data sets.
        /// </summary>
        public override void FormLoad()
        {
            PressureSensorInfo pti = CalRecord.UUTInfo as PressureSensorInfo;

            if (CalRecord.AsFoundData != null)
            {
                CalRecord.AsFoundData.AccuracyGrades = GlobalParam.Instance.PressureSensor.Accuracy;
                IsAsFoundDataHasValue = true;
            }
            else
                IsAsFoundDataHasValue = false;
            if (CalRecord.AsLeftData != null)
            {
                CalRecord.AsLeftData.AccuracyGrades = GlobalParam.Instance.PressureSensor.Accuracy;
                IsAsLeftDataHasValue = true;
            }
            else
                IsAsLeftDataHasValue = false;

            if (pti != null)
            {
                // The sensor type is matched by TypeID. FirstOrDefault gives null when the list
                // has no such type.
                pti.SensorType = PressureSensorTypeList.Where(t => t.TypeID == pti.SensorType.TypeID).FirstOrDefault();
                if (string.IsNullOrEmpty(pti.PowerSupplyUnit))
                    pti.PowerSupplyUnit = PowerSupplyUnitList.FirstOrDefault().Name;
                // The output unit name is replaced with the name of the matching list entry, so it
                // relies on the stored name being present in OutputSignalUnitList.
                pti.OutputSignalUnit = OutputSignalUnitList.Where(t => t.Name == pti.OutputSignalUnit).FirstOrDefault().Name;
               
            }
            // Passing false only normalises the accuracy type and panel visibility; the test data
            // is not rebuilt on load.
            AccuracySelectionChanged(false);
            CalRecord.JJGCalibrationMode = true;
            base.FormLoad();
            InitialTestItem(CalRecord.AsFoundData);
            InitialTestItem(CalRecord.AsLeftData);


        }

        /// <summary>
        /// Adds view state to the base calculation. It runs only when the base returns true, and
        /// the same value is returned unchanged.
        /// </summary>
        public override bool Calculate(bool isShowMessage)
        {
            bool isCalculation = base.Calculate(isShowMessage);

            if (isCalculation)
            {
                // The no-pass area is shown when there is no-pass text, or when the user has
                // edited it even if it is now empty.
                if (!string.IsNullOrEmpty(CalRecord.CalibrationInfo.NoPassContent) || CalRecord.CalibrationInfo.IsUserEditNoPassContent)
                {
                    IsShowNoPassExpander = true;
                    IsShowNoPassContent = true;
                }
                else
                {
                    IsShowNoPassExpander = false;
                    IsShowNoPassContent = false;
                }

                // As-left data wins over as-found data when both exist. The degrade button is
                // shown only when that data does not pass, which Degrade reads back after each
                // Calculate.
                ISO17025_PressureSensor_TestData testData;
                if (CalRecord.AsLeftData != null)
                    testData = CalRecord.AsLeftData as ISO17025_PressureSensor_TestData;
                else
                    testData = CalRecord.AsFoundData as ISO17025_PressureSensor_TestData;

                if (testData != null)
                {
                    IsShowDegrade = !testData.GetIsDataCalcPass();
                }
            }

            return isCalculation;
            
        }

        /// <summary>
        /// Lowers the accuracy step by step and recalculates each time. The first passing step asks
        /// the user whether to keep it; if no step passes, a failure message is shown and the
        /// original accuracy is restored.
        /// </summary>
        public override void Degrade()
        {
            //精度等级从当前等级降级到下一个等级，直到计算结果合格或到达最低等级为止
            PressureSensorInfo psi = CalRecord.UUTInfo as PressureSensorInfo;
            // Grade accuracy is saved in OriginalAccuracy and moved one place down
            // AccuracyGradeList, from entry i to i + 1, at most once. The last grade has no next
            // entry and stays unchanged, and Calculate then decides pass or fail.
            if (psi.Accuracy.Type == AccuracyType.Grade)
            {
                psi.OriginalAccuracy = new PressureAccuracy();
                psi.OriginalAccuracy.Grade = psi.Accuracy.Grade;
                for (int i = 0; i < AccuracyGradeList.Count - 1; i++)
                {
                    if (psi.Accuracy.Grade == AccuracyGradeList[i])
                    {
                        psi.Accuracy.Grade = AccuracyGradeList[i + 1];
                        break;
                    }
                }
                Calculate(false);
                if (IsShowDegrade == false)
                {
                    IsShowCancelDegrade = true;

                    // The message shows the new accuracy. Yes calls the base CancelDegrade with
                    // IsShowDegrade cleared; No restores the original accuracy through
                    // CancelDegradeNotSave.
                    if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADESUCCESS"), psi.Accuracy))== System.Windows.MessageBoxResult.Yes)
                    {
                        IsShowDegrade = false;
                        base.CancelDegrade();
                    }
                    else
                    {
                        IsShowCancelDegrade = false;
                        CancelDegradeNotSave();
                    }
                    return;
                }
            }
            else if (psi.Accuracy.Type == AccuracyType.FullSpan)
            {
                // For FullSpan, the steps come from
                // CGQSetDegradeListViewModel.PressureSensorAccuracyList, and the original
                // percentage is saved first.
                CGQSetDegradeListViewModel cgq = new CGQSetDegradeListViewModel();
                psi.OriginalAccuracy = new PressureAccuracy();
                psi.OriginalAccuracy.FSPercent = psi.Accuracy.FSPercent;
                // Each pass moves the percentage to entry i + 1 when it is at least entry i, then
                // recalculates. Example with entries 0.1, 0.2, 0.5 and a start of 0.1: at i = 0,
                // 0.1 >= 0.1 gives 0.2; at i = 1, 0.2 >= 0.2 gives 0.5. The loop stops at Count -
                // 1, or earlier on a pass.
                for (int i = 0; i < cgq.PressureSensorAccuracyList.Count - 1; i++)
                {
                    if (psi.Accuracy.FSPercent >= cgq.PressureSensorAccuracyList[i])
                    {
                        psi.Accuracy.FSPercent = cgq.PressureSensorAccuracyList[i + 1];
                        
                    }
                    Calculate(false);
                    if (IsShowDegrade == false)
                    {
                        IsShowCancelDegrade = true;
                        // The accuracy text has its "±(" prefix and ")" removed before it goes
                        // into the success message.
                        if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADESUCCESS"), psi.Accuracy.ToString().Replace("±(","").Replace(")","")))==MessageBoxResult.Yes)
                        {
                            IsShowDegrade = false;
                            base.CancelDegrade();
                        }
                        else
                        {
                            IsShowCancelDegrade = false;
                            CancelDegradeNotSave();
                        }
                        return;
                    }
                }
 
            }

            // Reached when Grade or FullSpan never passed, or when the type is neither of them.
            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADEFAILED"));
            CancelDegradeNotSave();
        }

        /// <summary>
        /// Restores the original accuracy and recalculates, then lets the base class finish the
        /// cancel.
        /// </summary>
        public override void CancelDegrade()
        {
            CancelDegradeNotSave();
            base.CancelDegrade();
        }

        /// <summary>
        /// Puts back the FullSpan percentage or the grade saved by Degrade, clears
        /// OriginalAccuracy, hides the cancel button and recalculates. For those two types it
        /// expects OriginalAccuracy to have been set before.
        /// </summary>
        private void CancelDegradeNotSave()
        {
            PressureSensorInfo psi = CalRecord.UUTInfo as PressureSensorInfo;
            if (psi.Accuracy.Type == AccuracyType.FullSpan)
            {
                psi.Accuracy.FSPercent = psi.OriginalAccuracy.FSPercent;
            }
            if (psi.Accuracy.Type == AccuracyType.Grade)
            {
                psi.Accuracy.Grade = psi.OriginalAccuracy.Grade;
            }
            psi.OriginalAccuracy = null;
            IsShowCancelDegrade = false;
            Calculate(false);
        }

        /// <summary>
        /// Opens the degrade-list dialog with a new CGQSetDegradeListViewModel.
        /// </summary>
        public override void SetDegradeList()
        {
            CGQSetDegradeListViewModel vm = new CGQSetDegradeListViewModel();
            bool? isOk = _uiVisualizer.ShowDialog("Cal2UI_PressureDataProgram_ISO17025_CGQDataProgramSetDegradeListView", vm);
        }

        /// <summary>
        /// After the base starts a new calibration, the calibration items of both data sets are
        /// rebuilt and both degrade buttons are hidden.
        /// </summary>
        public override void NewCalibration()
        {
            base.NewCalibration();
            InitialTestItem(CalRecord.AsLeftData);
            InitialTestItem(CalRecord.AsFoundData);
            IsShowDegrade = false;
            IsShowCancelDegrade = false;
        }

        /// <summary>
        /// Lets the user edit the calibration profile through UUTCalProfileHelper, working on a
        /// clone of the current test data profile. Nothing changes when there is no test data or
        /// UUT info, or when the helper is not confirmed.
        /// </summary>
        public override void NewCalibrationProfile()
        {
            if (CalRecord.TestData == null)
                return;
            // The clone is cast to PressureCalibrationProfile, so a profile of another type
            // becomes null here.
            CalibrationProfileBase profile = CalRecord.TestData.Profile.Clone() as PressureCalibrationProfile;

            if (CalRecord.UUTInfo == null)
                return;
            Cal2.DomainModel.UUT uut = CalRecord.UUTInfo.ConvertToUUT();

            bool isCheckUUTInfoSame = true;
            // A record already calculated with a Pass or UnPass result turns off the helper's
            // check that the UUT info is unchanged.
            if (CalRecord.CalibrationInfo != null
                && (CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.Pass
                || CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.UnPass)
                && CalRecord.CalibrationInfo.IsCalculation)
            {
                isCheckUUTInfoSame = false;
            }
            UUTCalProfileHelper helper = new UUTCalProfileHelper(uut, profile, true, isCheckUUTInfoSame, MyViewWindow, "");

            if (!helper.IsOK)
                return;

            profile = helper.Profile;
            // A new profile makes earlier results stale. The record is marked uncalculated, and
            // both data sets take the new profile and rebuild their point layout.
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
        /// Opens the calibration item editor on the current item list. Only when the dialog returns
        /// true are both data sets refreshed from that list.
        /// </summary>
        public void EditCalibrationItemsProfile()
        {
            EditCalibrationItemListViewModel editCalibrationItemsVM = new EditCalibrationItemListViewModel(CalibrationItemList, IsEnableEdit);
            bool? isOk = _uiVisualizer.ShowDialog("Cal2UI_CalibrationItemSettingsView", editCalibrationItemsVM, MyViewWindow);
            if (isOk.HasValue && isOk.Value)
            {
                InitialTestItem(CalRecord.AsLeftData);
                InitialTestItem(CalRecord.AsFoundData);
            }
        }

        /// <summary>
        /// Accepts only ISO17025 pressure sensor test data. Any other type, or null, returns false.
        /// </summary>
        public override bool BindingTestItemWithCode(TestDataBase testDataBase)
        {
            ISO17025_PressureSensor_TestData isoTestData = testDataBase as ISO17025_PressureSensor_TestData;

            if (isoTestData == null)
            {
                return false;
            }

            return true;
        }
        #region 初始化和重置计量器具信息
       
        /// <summary>
        /// Resets the accuracy choices to FullSpan only and reloads all grades. The record argument
        /// is not read.
        /// </summary>
        void InitializeAccuracyList(CalibrationRecord record)
        {
            AccuracyTypeList = new List<AccuracyType>()
            {
                AccuracyType.FullSpan
            };
            AccuracyGradeList = ASMEGradeType.GetAllGradeTypes();
        }

        /// <summary>
        /// Brings test data in line with the current sensor info. The test configuration profile is
        /// always rebuilt first. With initialAllInfo the passed object is replaced by a new one, so
        /// callers must use the returned value. For example, if GetDataDigits gives 4 for the
        /// resolution, the UUT digits are 4 and the reference digits 5.
        /// </summary>
        public override TestDataBase InitializeData(TestDataBase data, bool initialAllInfo)
        {
            PressureSensorInfo psi = CalRecord.UUTInfo as PressureSensorInfo;
            CalRecord.TestConfiguration.Profile = InitializeProfile(psi);
            if (data != null)
            {
                // The data type is read before the object may be replaced, so the new object keeps
                // AsFound or AsLeft.
                TestDataType testDataType = data.DataType;
                if (initialAllInfo)
                {
                    data = new ISO17025_PressureSensor_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, GlobalParam.Instance.PressureSensor.Accuracy);
                }

                data.DataType = testDataType;
                data.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(psi.Resolution);
                data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;
                data.AccuracyGrades = GlobalParam.Instance.PressureSensor.Accuracy;
                data.TestResult = CalibrationRecordTestItemStatus.InCalibration;
                // Only a full rebuild also lays out the profile points and the calibration items.
                // A partial rebuild updates digits, grades and status only.
                if (initialAllInfo)
                {
                    InitilizeProfile(data);
                    InitialTestItem(data);
                }
            }
            return data;
        }

        

        /// <summary>
        /// Builds a fresh test data object of the given type. Unlike InitializeData it always runs
        /// the full setup: new profile, digits, points and calibration items.
        /// </summary>
        public override TestDataBase NewTestData(TestDataType dataType)
        {
            PressureSensorInfo psi = CalRecord.UUTInfo as PressureSensorInfo;
            CalRecord.TestConfiguration.Profile = InitializeProfile(psi);
            TestDataBase result = new ISO17025_PressureSensor_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, GlobalParam.Instance.PressureSensor.Accuracy);
            result.DataType = dataType;

            result.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(psi.Resolution);
            result.ReferenceDecimalDigits = result.UUTDecimalDigits + 1;
            result.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            result.Profile = CalRecord.TestConfiguration.Profile;
            InitilizeProfile(result);
            InitialTestItem(result);
            return result;
        }

        /// <summary>
        /// Chooses the calibration items for the record and hands them to the test data; null data
        /// is ignored. Only items with ServiceCondition FirstCalibration are taken. They come from
        /// the record's stored item configuration, or from the UUT configuration when nothing is
        /// stored or the stored filter gives no items.
        /// </summary>
        private void InitialTestItem(TestDataBase testdata)
        {
            if (testdata == null)
                return;
            PressureSensorInfo psi = CalRecord.UUTInfo as PressureSensorInfo;

            if (CalRecord.CalibrationInfo.CalibrationItemConfig == null)
            {
                CalibrationItemList = new ObservableCollection<CalibrationItem>(CalRecord.UUTConfiguration.CalibrationItemList.Where(t => t.ServiceCondition == ServiceConditionType.FirstCalibration));
                // The stored configuration is filled through a binary serialize and deserialize
                // round trip, so the record gets its own item objects, separate from those in the
                // UUT configuration and CalibrationItemList.
                CalRecord.CalibrationInfo.CalibrationItemConfig = (ObservableCollection<CalibrationItem>)SerializerFactory.BinaryDeserialize(null,SerializerFactory.BinarySerialize(CalibrationItemList).GetBuffer());
            }
            else
            {
                // In this path CalibrationItemList holds the stored item objects themselves, so
                // edits made through EditCalibrationItemsProfile change the stored configuration
                // directly.
                CalibrationItemList = new ObservableCollection<CalibrationItem>(CalRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.ServiceCondition == ServiceConditionType.FirstCalibration));
                if (CalibrationItemList == null || CalibrationItemList.Count <= 0)
                {
                    CalibrationItemList = new ObservableCollection<CalibrationItem>(CalRecord.UUTConfiguration.CalibrationItemList.Where(t => t.ServiceCondition == ServiceConditionType.FirstCalibration));
                    CalRecord.CalibrationInfo.CalibrationItemConfig = (ObservableCollection<CalibrationItem>)SerializerFactory.BinaryDeserialize(null, SerializerFactory.BinarySerialize(CalibrationItemList).GetBuffer());
                }
            }

            ISO17025_PressureSensor_TestData ptd = testdata as ISO17025_PressureSensor_TestData;

            if (ptd != null)
            {
                ptd.InitialCalibrationItems(CalibrationItemList);
            }
        }
        /// <summary>
        /// Returns the profile for the sensor's range. An existing PressureCalibrationProfile is
        /// reused and changed in place: its range is replaced and its points are divided again.
        /// Otherwise a new symmetric profile is made with the point count from the global
        /// PressureTransmitter setting and no negative points.
        /// </summary>
        PressureCalibrationProfile InitializeProfile(PressureSensorInfo pInfo)
        {
            PressureCalibrationProfile profile = new PressureCalibrationProfile();

            if (CalRecord.TestData != null && CalRecord.TestData.Profile != null
                && CalRecord.TestData.Profile is PressureCalibrationProfile)
            {
                profile = CalRecord.TestData.Profile as PressureCalibrationProfile;
                profile.Range = pInfo.Range;
                profile.Points = profile.AutoDivideSetPoints();
            }
            else
            {
                profile.Range = pInfo.Range;
                profile.DivisionMethod = Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.Symmetric;
                profile.SetPointNumber = GlobalParam.Instance.PressureTransmitter.ZeroPointOneAccuracySetPointNumber;
                profile.NegativeSetPointNumber = 0;
                profile.Points = profile.AutoDivideSetPoints();
            }

            return profile;
        }

        /// <summary>
        /// Lays out the profile of ISO17025 pressure data and makes it the test configuration's
        /// profile. It also hides the no-pass expander, because results made with the old profile
        /// no longer apply.
        /// </summary>
        protected override void InitilizeProfile(TestDataBase data)
        {
            if (data == null)
                return;

            ISO17025_PressureSensor_TestData isodata = data as ISO17025_PressureSensor_TestData;
            if (isodata != null)
            {
                isodata.InitilizeProfile(true);
            }
            CalRecord.TestConfiguration.Profile = isodata.Profile;
           
            IsShowNoPassExpander = false;
        }
        
        /// <summary>
        /// Rebuilds test data after a sensor setting changes, but only for new records. Existing
        /// records keep their measured data. Each data set present is replaced by the result of
        /// InitializeData.
        /// </summary>
        private void RedoInitializeTestData(bool initialAllInfo)
        {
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

        #endregion 初始化和重置计量器具信息

        #region 验证

        /// <summary>
        /// Adds sensor checks to the base validation. The result starts from the base result, and
        /// every failed check sets it to false and appends a localized "field must not be empty"
        /// line ending in CRLF. Several failures therefore give several lines in one message.
        /// </summary>
        public override bool ValidBaseInfo(ref string errorMessage)
        {
            bool result = true;
            result = base.ValidBaseInfo(ref errorMessage);

            PressureSensorInfo psi = CalRecord.UUTInfo as PressureSensorInfo;

            if (string.IsNullOrEmpty(psi.UUTName))
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_UUTNAME")
                    + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }

            if (psi.ServiceCondition == ServiceConditionType.Unknown)
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_USECONDITION")
                    + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }

            if (!psi.Accuracy.IsValidAccuracy())
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY")
                    + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            
            // The range is rejected when either bound is NaN or the lower bound has no unit.
            if (double.IsNaN(psi.Range.Down.P) || double.IsNaN(psi.Range.Up.P) || psi.Range.Down.Unit == null )
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE")
                    + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }

            // A resolution of NaN, zero or below fails. Valid values match the constructor's list,
            // from 1 down to 0.00001.
            if (double.IsNaN(psi.Resolution) || psi.Resolution <= 0)
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_RESOLUTION")
                           + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            if (psi.SensorType == PressureSensorType.Unknow)
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_PRESSURETYPE")
                    + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            return result;
        }
        #endregion 验证

     

        #region Show Calibration Result
        
        /// <summary>
        /// Prepares a data set for display. The order is reference accuracy, then the current data
        /// set, then charts; null data stops there. For ISO17025 data, grouped rows are built and
        /// the set points are rounded afterwards.
        /// </summary>
        public override void InitialBindingPressureData(TestDataBase testData)
        {
            base.InitReferenceAccuracy();
            base.SetAsFoundOrAsLeftTestData(testData);
            RefreshErrorLineData();
            if (testData == null)
                return;

            ISO17025_PressureSensor_TestData iSO17025TestData = testData as ISO17025_PressureSensor_TestData;

            if (iSO17025TestData != null)
            {
                iSO17025TestData.InitilizeGroupedTestDataList();
            }
            iSO17025TestData.Profile.RoundSetPoint(iSO17025TestData.SetPointResult.Select(t => t.CalibrationPoint));
        }
        

        /// <summary>
        /// Rebuilds the error charts. Each of as-found and as-left gets a chart only when its
        /// result is Pass or UnPass; otherwise its points are null. The vertical scale is then
        /// sized from the largest absolute error percentage in either chart.
        /// </summary>
        public override void RefreshErrorLineData()
        {
            IsShowErrorLineDataLable = GlobalParam.Instance.IsShowErrorLineDataLable;
            PressureGaugeInfo psi = CalRecord.UUTInfo as PressureGaugeInfo;
            SetHorizontalByPressureGaugeRange(psi);

            if (CalRecord.AsFoundData != null)
            {
                CalibrationRecordTestItemStatus isPass = CalRecord.AsFoundData.IsPass();
                if (isPass == CalibrationRecordTestItemStatus.Pass
                    || isPass == CalibrationRecordTestItemStatus.UnPass)
                {
                    ISO17025_PressureSensor_TestData pressureCalRecord = CalRecord.AsFoundData as ISO17025_PressureSensor_TestData;

                    // The chart title combines the localized UUT type name with the "as found"
                    // label. The horizontal axis shows the range unit and the vertical axis the
                    // output signal unit.
                    AsFoundChartTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_TITLE_WITHDATATYPE"), LanguageHelper.Instance.GetString(Wpf.ModuleBase.Configuration.UUTTypeHelper.GetUUTType(pressureCalRecord.UUTInfo.UUTType.UUTTypeID).ResxName), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ASFOUNDDATA"));
                    string horstring = (pressureCalRecord.UUTInfo as PressureSensorInfo).Range.Unit.ToString();
                    string verUnit = (pressureCalRecord.UUTInfo as PressureSensorInfo).OutputSignalUnit;

                    AsFoundChartHorTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_HORITIALHEADER"), horstring);
                    AsFoundChartVerTitle = CombineVerticalHeader(verUnit);
                    ObservableCollection<Cal2Chart.Helper.ChartPoint> asFoundChartPointTemp = ISO17025_PressureSensor_TestData.GetChartPointList(pressureCalRecord);
                    // Points whose tolerances are all zero give no chart. All() is true for an
                    // empty list, so an empty point list also gives null.
                    if (asFoundChartPointTemp.All(p => p.Tolerance == 0))
                        AsFoundChartPoint = null;
                    else
                        AsFoundChartPoint = asFoundChartPointTemp;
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

            if (CalRecord.AsLeftData != null)
            {
                CalibrationRecordTestItemStatus isPass = CalRecord.AsLeftData.IsPass();
                if (isPass == CalibrationRecordTestItemStatus.Pass
                    || isPass == CalibrationRecordTestItemStatus.UnPass)
                {
                    ISO17025_PressureSensor_TestData pressureCalRecord = CalRecord.AsLeftData as ISO17025_PressureSensor_TestData;

                    AsLeftChartTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_TITLE_WITHDATATYPE"), LanguageHelper.Instance.GetString(Wpf.ModuleBase.Configuration.UUTTypeHelper.GetUUTType(pressureCalRecord.UUTInfo.UUTType.UUTTypeID).ResxName), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ASLEFTDATA"));
                    string horstring = (pressureCalRecord.UUTInfo as PressureSensorInfo).Range.Unit.ToString();
                    string verUnit = (pressureCalRecord.UUTInfo as PressureSensorInfo).OutputSignalUnit;
                    AsLeftChartHorTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_HORITIALHEADER"), horstring);
                    AsLeftChartVerTitle = CombineVerticalHeader(verUnit);
                    ObservableCollection<Cal2Chart.Helper.ChartPoint> asLeftChartPointTemp = ISO17025_PressureSensor_TestData.GetChartPointList(pressureCalRecord);
                    if (asLeftChartPointTemp.All(p => p.Tolerance == 0))
                        AsLeftChartPoint = null;
                    else
                        AsLeftChartPoint = asLeftChartPointTemp;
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
            // Example: as-found errors of at most 0.3 and as-left errors of at most 0.5 give 0.5.
            // With no points the value stays 0 before it is passed to SetVerticalRangeByAccuracy.
            double VerticalStartEnd = 0;

            if (AsFoundChartPoint != null && AsFoundChartPoint.Count > 0)
            {
                VerticalStartEnd = Math.Abs(AsFoundChartPoint.Max(i => Math.Abs(i.ErrorPercent)));
            }
            if (AsLeftChartPoint != null && AsLeftChartPoint.Count > 0)
            {
                double rightmax = Math.Abs(AsLeftChartPoint.Max(i => Math.Abs(i.ErrorPercent)));
                if (rightmax > VerticalStartEnd)
                {
                    VerticalStartEnd = rightmax;
                }
            }
            SetVerticalRangeByAccuracy(psi,VerticalStartEnd);
        }

        #endregion Show Calibration Result

        
        #region set default to the text boxs at profile page
        /// <summary>
        /// set some default values when data collecting
        /// </summary>
        /// <param name="testData"></param>
        public override void SetDefaultValue(TestDataBase testData)
        {
            // Prefills the readings of each set point. Ascending and descending reference values
            // both get the set point rounded to the reference digits. Both UUT values get the set
            // point converted by PressureToEMF and rounded to the UUT digits.
            if (testData == null)
                return ;
            ISO17025_PressureSensor_TestData pressureTestData = testData as ISO17025_PressureSensor_TestData;
            PressureSensorInfo pInfo = testData.UUTInfo as PressureSensorInfo;
            if (pressureTestData == null || pInfo==null|| pressureTestData.SetPointResult==null)
                return;
            foreach (var calpItem in pressureTestData.SetPointResult)
            {
                if (calpItem.SetPointDataList!=null && calpItem.SetPointDataList.Count>0)
                {
                    // Each entry must be a RoundTripPressureSensorSetPointData, since the foreach
                    // cast throws InvalidCastException for any other type.
                    foreach (RoundTripPressureSensorSetPointData item in calpItem.SetPointDataList)
                    {
                        item.DescRefValueString = item.AscRefValueString = DecimalDigitsRound.Round(calpItem.SetPoint, calpItem.TestData.ReferenceDecimalDigits);
                        item.DescUUTValueString = item.AscUUTValueString = DecimalDigitsRound.Round(pInfo.PressureToEMF(calpItem.SetPoint), calpItem.TestData.UUTDecimalDigits);
                    }
                }
                
            }
        }
        #endregion

        /// <summary>
        /// A new sensor type only refreshes the calibration items of both data sets; profiles and
        /// data stay as they are.
        /// </summary>
        private void PressureSensorTypeSelectionChanged()
        {
            
            InitialTestItem(CalRecord.AsFoundData);
            InitialTestItem(CalRecord.AsLeftData);
        }

        /// <summary>
        /// A new resolution changes decimal digits only, so the data is refreshed without a full
        /// rebuild. Nothing happens when the UUT info is not a PressureSensorInfo.
        /// </summary>
        private void ResolutionSelectionChanged()
        {
            PressureSensorInfo pType = CalRecord.UUTInfo as PressureSensorInfo; 
            if (pType == null)
                return;
            RedoInitializeTestData(false);
        }

        /// <summary>
        /// The item filter in InitialTestItem is fixed to FirstCalibration, so this refresh reloads
        /// the same filtered items from the current configuration.
        /// </summary>
        private void ServiceConditionSelectionChanged()
        {
            InitialTestItem(CalRecord.AsFoundData);
            InitialTestItem(CalRecord.AsLeftData);
        }

        /// <summary>
        /// Range changes move the set points, so the data is rebuilt in full with a new profile and
        /// new items.
        /// </summary>
        private void RangeTextChanged()
        {
            RedoInitializeTestData(true);
        }

        /// <summary>
        /// The range unit is taken from the lower bound's stored unit string before the data is
        /// refreshed.
        /// </summary>
        private void RangeUnitSelectionChanged()
        {
            PressureSensorInfo pType = CalRecord.UUTInfo as PressureSensorInfo;
            pType.Range.Unit = Unit.GetUnit(pType.Range.Down.SUnit);
            RedoInitializeTestData(false);
        }

        private void AccuracySelectionChanged()
        {
            AccuracySelectionChanged(true);
        }
        /// <summary>
        /// Normalises the accuracy type and shows the matching input panel. A type that is Unknow
        /// or not offered becomes the first offered type; with the list holding only FullSpan, that
        /// is FullSpan. A Grade is mapped the same way against AccuracyGradeList. AccuracyStr is
        /// refreshed last, and the data is refreshed only when asked.
        /// </summary>
        private void AccuracySelectionChanged(bool isReDoInitializeTestData)
        {
            PressureSensorInfo pgi = CalRecord.UUTInfo as PressureSensorInfo;
            if (pgi.Accuracy.Type == AccuracyType.Unknow || !AccuracyTypeList.Contains(pgi.Accuracy.Type))
                pgi.Accuracy.Type = AccuracyTypeList.FirstOrDefault();
            else
                pgi.Accuracy.Type = AccuracyTypeList.Where(t => t.TypeID == pgi.Accuracy.Type.TypeID).FirstOrDefault();
            if (pgi.Accuracy.Type == AccuracyType.FullSpan)
            {
                AccuracyOne = Visibility.Visible;
                AccuracyTwo = AccuracyThree = Visibility.Collapsed;
                IsShowSetDegradeList = true;

            }
            else if (pgi.Accuracy.Type == AccuracyType.Grade)
            {
                if (pgi.Accuracy.Grade == ASMEGradeType.Unknow || !AccuracyGradeList.Contains(pgi.Accuracy.Grade))
                    pgi.Accuracy.Grade = AccuracyGradeList.FirstOrDefault();
                else
                    pgi.Accuracy.Grade = AccuracyGradeList.Where(t => t.TypeID == pgi.Accuracy.Grade.TypeID).FirstOrDefault();
                AccuracyTwo = Visibility.Visible;
                AccuracyOne = AccuracyThree = Visibility.Collapsed;
                IsShowSetDegradeList = false;
            }
            else if (pgi.Accuracy.Type == AccuracyType.Custom)
            {
                AccuracyThree = Visibility.Visible;
                AccuracyOne = AccuracyTwo = Visibility.Collapsed;
                IsShowSetDegradeList = false;
                // Custom accuracy also hides the degrade button, since Degrade steps only Grade
                // and FullSpan.
                IsShowDegrade = false;
            }
            pgi.AccuracyStr = pgi.Accuracy.ToString();
            if (isReDoInitializeTestData)
            {
                RedoInitializeTestData(false);
            }
        }

        private void SensorLinearTypeSelectionChanged()
        {
            if ((CalRecord.UUTInfo as PressureSensorInfo).SensorLinearType == SensorLinearType.Linear)
            {
                IsLinearSensor = true;
            }
            else
            {
                IsLinearSensor = false;
            }
        }

        /// <summary>
        /// Shows the uncertainty preview for indication error. That item is added only when its
        /// evaluation record exists and has set points, and the dialog opens only when the preview
        /// produces an evaluation record.
        /// </summary>
        public override void ShowUncertianty(string title = "")
        {
            UncertaintyPreviewViewModel previewVm = new UncertaintyPreviewViewModel();

            UncertaintyEvaluationRecord indicationErrorUncertaintyCalRecord = Cal2.Wpf.Business.Uncertainty.TemperatureMeasuringUncertaintyBAO.GetUncertaintyCalRecord(this.CalRecord, UncertaintyCalibrationItemType.IndicationError, null);

            if (indicationErrorUncertaintyCalRecord != null && indicationErrorUncertaintyCalRecord.Profile.SetPoints.Count > 0)
            {
                previewVm.CalItemTypeList.Add(UncertaintyCalibrationItemType.IndicationError);
                previewVm.UncertaintyEvaluationRecordDic.Add(UncertaintyCalibrationItemType.IndicationError, indicationErrorUncertaintyCalRecord);
            }

            previewVm.InitializeEvaluationRecord();
            if (previewVm.EvaluationRecord != null)
            {
                _uiVisualizer.ShowDialog("CalUI_UncertaintyPreviewView", previewVm);
            }
        }
    }
}
