/*
 * Drives the edit screen for an atmospheric pressure sensor calibration record. It fills the pick
 * lists, builds or reloads the record held in the base class's CalRecord, and rebuilds the
 * as-found and as-left test data when the sensor's range, resolution, accuracy or output signal
 * changes. A new record goes through InitializeCalibrationRecord and an existing one through
 * CreateByCalibrationRecord. FormLoad then re-links the info's selections to the list instances
 * and attaches the calibration items. Calculate, Degrade and CancelDegrade step the accuracy and
 * recompute pass or fail, RefreshErrorLineData turns computed points into chart series, and UI
 * edits rebuild test data only while IsNew is true.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;

using Cal2.DataAccess;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Uncertainty;
using Cal2.DomainModel.Uncertainty.EvaluationDatas;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Business.Uncertainty;
using Cal2.Wpf.Business.ViewModels;
using Cal2.Wpf.Modules.DataProgramBase.DataStruct;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.Wpf.Modules.PressureDataProgram.ISOSetDegradeList.ViewModels;
using Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.UncertaintyCenter.ViewModels;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2Chart.Helper;

namespace Cal2.Wpf.Modules.PressureDataProgram.ViewModels
{
    /// <summary>
    /// NonShared makes MEF create a separate instance for each import, so the lists, flags and
    /// command wrappers held here are never shared between two open records.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2DataProgram_ISO17025_AtmosphericPressureSensorViewModel")]
    public class ISO17025_DQYDataProgramViewModel : DataProgramViewModelBase
    {
        #region 1. 业务 变量
        /// <summary>
        /// MEF fills this field after the constructor has run, so it is still null inside the
        /// constructor. It is first read when the command wrappers and dialogs are created.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;

        /// <summary>
        /// Key of the view, set once in the constructor. It is returned by View and handed to the
        /// three command wrappers that open dialogs.
        /// </summary>
        private string _View;
        private string _Title;

        /// <summary>
        /// Each wrapper is built around the CalRecord that is current when it is created, so every
        /// path that assigns a record creates them again. Their setters raise change notification,
        /// so bindings pick up the new instances.
        /// </summary>
        private ManageUUTInfoCommandTM _ManageUUTInfoCommand;
        private ManageStandardCommandTM _ManageStandardCommand;
        private ManageLabInfoCommandTM _ManageLabInfoCommand;
        private ManageTestDataCommandTM _ManageTestDataCommand;

        private ObservableCollection<string> _WorkMediumList;
        private string[] _UUTRangeUnit;
        /// <summary>
        /// Comes from the record's UUT configuration, not from a static list, and stays null until
        /// InitializeCalibrationRecord or InitializeAccuracyList runs. FormLoad and
        /// AccuracySelectionChanged look accuracy types up in it.
        /// </summary>
        private List<AccuracyType> _AccuracyTypeList;
        /// <summary>
        /// Order matters: Degrade treats the entry after the current grade as the next lower
        /// accuracy.
        /// </summary>
        private List<ASMEGradeType> _AccuracyGradeList;
        /// <summary>
        /// Holds only type A, so the sensor-type lookups in CreateByCalibrationRecord and FormLoad
        /// can only ever match that one entry.
        /// </summary>
        private List<PressureSensorType> _PressureSensorTypeList;

        private List<SignalType> _SignalTypeList;
        /// <summary>
        /// ElectricSingalUnitStrList holds the Name of each entry here in the same order; the
        /// constructor fills both.
        /// </summary>
        private List<ElectricSignalUnit> _ElectricSingalUnitList;
        private List<TransferFunction> _TransferFunctionList;
        /// <summary>
        /// Fixed choices from 1 down to 0.00001, set in the constructor.
        /// </summary>
        private ObservableCollection<double> _ResolutionList;
        /// <summary>
        /// Starts true and is recomputed in FormLoad from the output signal type. While it is
        /// false, RangeUnitSelectionChanged mirrors the range into the output signal.
        /// </summary>
        private bool _IsElectricSingal = true;
        private List<string> _ElectricSingalUnitStrList;

        /// <summary>
        /// Unit text shown for the output. OutputSignalUnitSelectionChanged sets it from the output
        /// signal unit, and RangeUnitSelectionChanged sets it from the range unit when the output
        /// is not electric.
        /// </summary>
        private string _UUTUnitString;
        /// <summary>
        /// AccuracySelectionChanged makes exactly one of the three editors visible: One for
        /// FullSpan, Two for Grade, Three for Custom. Any other type leaves all three as they were.
        /// </summary>
        private Visibility _AccuracyOne;
        private Visibility _AccuracyTwo;
        private Visibility _AccuracyThree;

        /// <summary>
        /// Filled by InitialTestItem with only the FirstCalibration items and applied to each test
        /// data set. The item-editing dialog works on this collection.
        /// </summary>
        private ObservableCollection<CalibrationItem> _CalibrationItemList = new ObservableCollection<CalibrationItem> { };
        #endregion

        #region 2. 界面绑定
        public override string View => _View;
        public string Title
        {
            get => _Title;
            set => SetPropertyValue(ref _Title, value, () => Title);
        }

        public ManageUUTInfoCommandTM ManageUUTInfoCommand
        {
            get => _ManageUUTInfoCommand;
            set => SetPropertyValue(ref _ManageUUTInfoCommand, value, nameof(ManageUUTInfoCommand));
        }

        public ManageStandardCommandTM ManageStandardCommand
        {
            get => _ManageStandardCommand;
            set => SetPropertyValue(ref _ManageStandardCommand, value, nameof(ManageStandardCommand));
        }

        public ManageLabInfoCommandTM ManageLabInfoCommand
        {
            get => _ManageLabInfoCommand;
            set => SetPropertyValue(ref _ManageLabInfoCommand, value, nameof(ManageLabInfoCommand));
        }


        public ManageTestDataCommandTM ManageTestDataCommand
        {
            get => _ManageTestDataCommand;
            set => SetPropertyValue(ref _ManageTestDataCommand, value, nameof(ManageTestDataCommand));
        }

        public ObservableCollection<string> WorkMediumList
        {
            get => _WorkMediumList;
            set => SetPropertyValue(ref _WorkMediumList, value, () => WorkMediumList);
        }

        public string[] UUTRangeUnit
        {
            get => _UUTRangeUnit;
            set => SetPropertyValue(ref _UUTRangeUnit, value, () => UUTRangeUnit);
        }

        public List<AccuracyType> AccuracyTypeList
        {
            get => _AccuracyTypeList;
            set => SetPropertyValue(ref _AccuracyTypeList, value, () => AccuracyTypeList);
        }

        public List<ASMEGradeType> AccuracyGradeList
        {
            get => _AccuracyGradeList;
            set => SetPropertyValue(ref _AccuracyGradeList, value, () => AccuracyGradeList);
        }

        public List<PressureSensorType> PressureSensorTypeList
        {
            get => _PressureSensorTypeList;
            set => SetPropertyValue(ref _PressureSensorTypeList, value, () => PressureSensorTypeList);
        }

        public List<SignalType> SignalTypeList
        {
            get => _SignalTypeList;
            set => SetPropertyValue(ref _SignalTypeList, value, () => SignalTypeList);
        }

        public List<ElectricSignalUnit> ElectricSingalUnitList
        {
            get => _ElectricSingalUnitList;
            set => SetPropertyValue(ref _ElectricSingalUnitList, value, () => ElectricSingalUnitList);
        }

        public List<string> ElectricSingalUnitStrList
        {
            get => _ElectricSingalUnitStrList;
            set => SetPropertyValue(ref _ElectricSingalUnitStrList, value, () => ElectricSingalUnitStrList);
        }

        public List<TransferFunction> TransferFunctionList
        {
            get => _TransferFunctionList;
            set => SetPropertyValue(ref _TransferFunctionList, value, () => TransferFunctionList);
        }

        public ObservableCollection<double> ResolutionList
        {
            get => _ResolutionList;
            set => SetPropertyValue(ref _ResolutionList, value, () => ResolutionList);
        }

        public bool IsElectricSingal
        {
            get => _IsElectricSingal;
            set => SetPropertyValue(ref _IsElectricSingal, value, () => IsElectricSingal);
        }

        public string UUTUnitString
        {
            get => _UUTUnitString;
            set => SetPropertyValue(ref _UUTUnitString, value, () => UUTUnitString);
        }
        public Visibility AccuracyOne
        {
            get => _AccuracyOne;
            set => SetPropertyValue(ref _AccuracyOne, value, () => AccuracyOne);
        }

        public Visibility AccuracyTwo
        {
            get => _AccuracyTwo;
            set => SetPropertyValue(ref _AccuracyTwo, value, () => AccuracyTwo);
        }
        public Visibility AccuracyThree
        {
            get => _AccuracyThree;
            set => SetPropertyValue(ref _AccuracyThree, value, () => AccuracyThree);
        }
        public ObservableCollection<CalibrationItem> CalibrationItemList
        {
            get => _CalibrationItemList;
            set => SetPropertyValue(ref _CalibrationItemList, value, () => CalibrationItemList);
        }
        #endregion

        #region 3. 构造函数
        /// <summary>
        /// Sets up everything that does not depend on a record: the commands, the fixed pick lists
        /// and the customer list. Record-dependent lists such as AccuracyTypeList are filled later,
        /// when a record is initialised or loaded.
        /// </summary>
        public ISO17025_DQYDataProgramViewModel()
        {
            _View = "Cal2UI_PressureDataProgram_ISO17025_DQYDataProgramView";

            ActivateCommand = new DelegateCommand(FormLoad);
            ResolutionSelectionChangedCommand = new DelegateCommand(ResolutionSelectionChanged);
            RangeTextChangedCommand = new DelegateCommand(RangeTextChanged);
            RangeUnitSelectionChangedCommand = new DelegateCommand(RangeUnitSelectionChanged);
            AccuracySelectionChangedCommand = new DelegateCommand(AccuracySelectionChanged);
            OutputSignalTextChangedCommand = new DelegateCommand(OutputSignalTextChanged);
            OutputSignalUnitSelectionChangedCommand = new DelegateCommand(OutputSignalUnitSelectionChanged);
            // The second delegate enables the command only while the base class's IsEnableEdit is
            // true at the moment the command is queried.
            EditCalibrationItemsProfileCommand = new DelegateCommand(EditCalibrationItemsProfile, () => IsEnableEdit);
            CustomAccuracyCommand = new DelegateCommand(CustomAccuracy);
            UUTRangeUnit = PressureUnit.GetPressureUnitValues();
            ResolutionList = new ObservableCollection<double>() { 1, 0.1, 0.01, 0.001, 0.0001, 0.00001 };
            WorkMediumList = WorkMediumHelper.GetDefaultData();
            PressureSensorTypeList = new List<PressureSensorType> { PressureSensorType.A };
            // The customer list is read through the data access layer each time an instance is
            // created.
            CustomerList = DataAccess.DataClass.CustomerDAO.GetData().ToList();
            AccuracyGradeList = ASMEGradeType.GetAllGradeTypes();

            SignalTypeList = SignalType.GetAtmosphericPressureSensorSignalTypes();
            ElectricSingalUnitList = ElectricSignalUnit.GetUnits();
            ElectricSingalUnitStrList = new List<string>();
            // Builds the name list index-aligned with ElectricSingalUnitList, so position i in
            // both refers to the same unit.
            for (int i = 0; i < ElectricSingalUnitList.Count; i++)
            {
                ElectricSingalUnitStrList.Add(ElectricSingalUnitList[i].Name);
            }
            TransferFunctionList = TransferFunction.GetTransferFunctiontItems();

            // Both buttons start hidden. CreateByCalibrationRecord and AccuracySelectionChanged
            // show the degrade-list button again for FullSpan accuracy.
            IsShowErrorGraphButton = false;
            IsShowSetDegradeList = false;
        }
        #endregion

        #region 4. 业务 方法
        #region 4.1 基本方法
        /// <summary>
        /// The record argument is not read again after the base call. Every step below works on
        /// CalRecord instead, so the base call must come first.
        /// </summary>
        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {

            base.InitializeCalibrationRecord(record);
            // A fresh info object replaces whatever the record held before the last-time lookup.
            // When GetLastTimeCalibrationData returns false, the block below fills defaults: a 500
            // to 1100 hPa range, 0.1 %FS, the first grade, 1 to 5 V output and a resolution of
            // 0.001.
            CalRecord.UUTInfo = new AtmosphericPressureSensorInfo();
            AccuracyTypeList = CalRecord.UUTConfiguration.GetAccuracyTypeList();
            if (!GetLastTimeCalibrationData(CalRecord.UUTConfiguration.UUTTypeID, CalRecord.UUTConfiguration.ID))
            {
                CalRecord.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>();
                var pti = CalRecord.UUTInfo as AtmosphericPressureSensorInfo;
                pti.UUTType = CalRecord.UUTConfiguration.CurrentUUTType;
                pti.WorkMeidum = WorkMediumList.FirstOrDefault();
                pti.Range.Down.P = 500;
                pti.Range.Down.Unit = PressureUnit.HPa;
                pti.Range.Up.P = 1100;
                pti.Range.Up.Unit = PressureUnit.HPa;
                // The range unit follows the lower bound's unit; CreateByCalibrationRecord and
                // RangeUnitSelectionChanged apply the same rule.
                pti.Range.Unit = pti.Range.Down.Unit;
                pti.Accuracy = new PressureAccuracy();
                pti.Accuracy.Type = AccuracyTypeList.FirstOrDefault();
                pti.Accuracy.FSPercent = 0.1;
                pti.Accuracy.Grade = AccuracyGradeList.FirstOrDefault();
                pti.EstimatedAccuracy = 1;
                pti.SensorType = PressureSensorType.A;
                pti.TransferFunction = TransferFunctionList.FirstOrDefault();
                pti.OutputSignal = new Signal();
                pti.OutputSignal.Type = SignalTypeList[0];
                pti.OutputSignal.LRV = 1;
                pti.OutputSignal.URV = 5;
                pti.OutputSignal.Unit = ElectricSignalUnit.Volts.Name;
                pti.Resolution = 0.001;
            }

            var ptim = CalRecord.UUTInfo as AtmosphericPressureSensorInfo;
            // Clearing the saved pre-degrade accuracy makes a new record start undegraded.
            // CancelDegradeNotSave and the cancel-degrade button both depend on this value.
            ptim.OriginalAccuracy = null;

            // Each configured norm is wrapped in the same order. The first one becomes the
            // record's norm code and name; with no norms, those two fields are left unchanged.
            CalRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
            for (int i = 0; i < CalRecord.UUTConfiguration.IndustryNorms.Count; i++)
            {
                SerializableIndustryNorm industryNorm = new SerializableIndustryNorm(CalRecord.UUTConfiguration.IndustryNorms.ToList()[i]);
                CalRecord.CalibrationInfo.IndustryNormList.Add(industryNorm);
            }
            if (CalRecord.CalibrationInfo.IndustryNormList != null && CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                CalRecord.CalibrationInfo.IndustryNormCode = CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                CalRecord.CalibrationInfo.IndustryNormName = CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }
            SetRecordNo(CalRecord.CalibrationInfo, CalRecord.UUTInfo);
            // The record number is generated from the calibration and UUT info, while the
            // certificate number starts empty.
            CalRecord.CalibrationInfo.CertificateNo = "";
            // The interval is initialised before the due date is computed from the current time,
            // the interval value and the interval type object, because the due-date call reads
            // both.
            InitializeCalibrationInterval();
            CalRecord.CalibrationInfo.CalibrationDate = DateTime.Now;
            CalRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
            CalRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(CalRecord.CalibrationInfo.CalibrationDate, CalRecord.CalibrationInfo.CalIntervalValue.Value, CalRecord.CalibrationInfo.CalIntervalDateTypeObject);
            // Verification date starts empty, and the received date is taken from the UUT info.
            CalRecord.CalibrationInfo.VerificationDate = null;
            CalRecord.CalibrationInfo.ReceivedDate = CalRecord.UUTInfo.ReceivedDate;
            // Environment readings are loaded into CalibrationInfo. The verifier and the default
            // laboratory both come from the logged-in user, and the audit and upload fields start
            // cleared.
            GlobalDAO.GetEnvironmentInfo(CalRecord.CalibrationInfo);
            CalRecord.CalibrationInfo.Verifier = GlobalParam.Instance.LoginUser.FullName;
            CalRecord.CalibrationInfo.Auditor = null;
            CalRecord.CalibrationInfo.AuditStatus = null;
            CalRecord.CalibrationInfo.UploadStatus = null;
            CalRecord.CalibrationInfo.UploadDate = null;
            CalRecord.CalibrationInfo.LabInfo = DataAccess.DataClass.LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);

            // A new collection is built from the configuration's items, so adding or removing
            // entries in the record's list does not change the configuration's list.
            CalRecord.CalibrationInfo.CalibrationItemConfig = new ObservableCollection<CalibrationItem>(CalRecord.UUTConfiguration.CalibrationItemList);
            CalRecord.CalibrationInfo.BusinessType = BusinessType.Calibration;
            CalRecord.CalibrationInfo.CalFee = CalRecord.UUTInfo.CalFee;
            // This first test data object is only needed as a non-null argument. InitializeData
            // rebuilds it because initialAllInfo is true. Its reference check against AsLeftData,
            // which cannot hold this new object, marks the result AsFound.
            CalRecord.AsFoundData = new JJG001_2015_TestData(CalRecord.UUTInfo as AtmosphericPressureSensorInfo, CalRecord.TestConfiguration.Profile as PressureCalibrationProfile, GlobalParam.Instance.AtmosphericPressureSensor.Accuracy);
            CalRecord.AsFoundData.DataType = TestDataType.AsFound;
            CalRecord.AsFoundData = InitializeData(CalRecord.AsFoundData, true);
            // The wrappers are created only once UUT info, lab info and test data are in place.
            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, CalRecord, View);
            ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageTestDataCommand = new ManageTestDataCommandTM(this);
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ISO_NEWATMSENSORRECORD");
            // This block runs whether or not last-time data was found. With a non-empty type list,
            // the accuracy becomes the first type at 1 %FS, so the 0.1 default set above ends as
            // 1. The work medium and sensor type likewise become the first list entries.
            var uutInfo = CalRecord.UUTInfo as AtmosphericPressureSensorInfo;
            if (AccuracyTypeList != null && AccuracyTypeList.Count > 0)
            {
                uutInfo.Accuracy = new PressureAccuracy() { Type = AccuracyTypeList[0], FSPercent = 1 };
            }
            if (WorkMediumList != null && WorkMediumList.Count > 0)
            {
                uutInfo.WorkMeidum = WorkMediumList[0];
            }
            if (PressureSensorTypeList != null && PressureSensorTypeList.Count > 0)
            {
                uutInfo.SensorType = PressureSensorTypeList[0];
            }
            // Refreshes the resolution from the current range; RangeTextChanged makes the same
            // call.
            uutInfo.GetResolution();
            // Transfer function and output signal are filled only when still null. On the default
            // path both are already set, so the 4 to 20 block applies only to loaded info that
            // lacks an output signal.
            if (TransferFunctionList != null && TransferFunctionList.Count > 0 && uutInfo.TransferFunction == null)
            {
                uutInfo.TransferFunction = TransferFunctionList[0];
            }
            if (SignalTypeList != null && SignalTypeList.Count > 0 && uutInfo.OutputSignal == null)
            {
                uutInfo.OutputSignal = new Signal();
                uutInfo.OutputSignal.Type = SignalTypeList[0];
                uutInfo.OutputSignal.LRV = 4;
                uutInfo.OutputSignal.URV = 20;
                if (ElectricSingalUnitStrList != null && ElectricSingalUnitStrList.Count > 0)
                    uutInfo.OutputSignal.Unit = ElectricSingalUnitStrList[0];
            }
        }

        /// <summary>
        /// Loads an existing record. RedoInitializeTestData does nothing once IsNew is false, so
        /// later UI edits on this record change the info without rebuilding its test data.
        /// </summary>
        public override void CreateByCalibrationRecord(CalibrationRecord record)
        {
            IsNew = false;
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ISO_EDITATMSENSORCALRECORD");
            // The accuracy lists are filled from the incoming record before it becomes CalRecord,
            // since the types are read from the argument's configuration.
            InitializeAccuracyList(record);
            this.CalRecord = record;
            var pti = CalRecord.UUTInfo as AtmosphericPressureSensorInfo;
            // Units are rebuilt from their SUnit text, and the range unit follows the lower
            // bound's.
            pti.Range.Down.Unit = Unit.GetUnit(pti.Range.Down.SUnit);
            pti.Range.Up.Unit = Unit.GetUnit(pti.Range.Up.SUnit);
            pti.Range.Unit = pti.Range.Down.Unit;
            // An empty work medium falls back to the first default medium.
            if (string.IsNullOrEmpty(pti.WorkMeidum))
                pti.WorkMeidum = WorkMediumList[0];
            //如果校准结论为不通过 则要显示降级按钮
            if (CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.UnPass)
            {
                IsShowDegrade = true;
            }
            // A non-null saved accuracy shows that a degrade is in effect, so the cancel button is
            // offered. CancelDegradeNotSave needs that value to restore from.
            if (pti.OriginalAccuracy != null)
            {
                IsShowCancelDegrade = true;
            }
            // FullSpan is the accuracy type whose degrade list can be edited;
            // AccuracySelectionChanged applies the same rule.
            if (pti.Accuracy.Type == AccuracyType.FullSpan)
            {
                IsShowSetDegradeList = true;
            }
            // Each of these loops swaps the loaded object for the list entry with the same ID, so
            // the selection is the very instance the bound list holds. With no match, the loaded
            // object is kept.
            for (int i = 0; i < TransferFunctionList.Count; i++)
            {
                if (pti.TransferFunction.ID == TransferFunctionList[i].ID)
                {
                    pti.TransferFunction = TransferFunctionList[i];
                    break;
                }
            }
            for (int i = 0; i < SignalTypeList.Count; i++)
            {
                if (pti.OutputSignal.Type.ID == SignalTypeList[i].ID)
                {
                    pti.OutputSignal.Type = SignalTypeList[i];
                    break;
                }
            }
            for (int i = 0; i < PressureSensorTypeList.Count; i++)
            {
                if (pti.SensorType.TypeID == PressureSensorTypeList[i].TypeID)
                {
                    pti.SensorType = PressureSensorTypeList[i];
                    break;
                }
            }

            if (CalRecord.CalibrationInfo.IndustryNormList != null && CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                CalRecord.CalibrationInfo.IndustryNormCode = CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                CalRecord.CalibrationInfo.IndustryNormName = CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }

            // Both sets are recalculated against the reloaded info. When both exist, the as-left
            // result is written last and becomes the record's result: as-found UnPass with as-left
            // Pass leaves Pass.
            if (CalRecord.AsFoundData != null)
            {
                CalRecord.AsFoundData.UUTInfo = CalRecord.UUTInfo;
                CalRecord.AsFoundData.Calculate();
                CalRecord.CalibrationInfo.CalibrationResult = CalRecord.AsFoundData.TestResult;
            }
            if (CalRecord.AsLeftData != null)
            {
                CalRecord.AsLeftData.UUTInfo = CalRecord.UUTInfo;
                CalRecord.AsLeftData.Calculate();
                CalRecord.CalibrationInfo.CalibrationResult = CalRecord.AsLeftData.TestResult;
            }
            // The wrappers are rebuilt around the newly assigned record.
            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, CalRecord, View);
            ManageTestDataCommand = new ManageTestDataCommandTM(this);
        }

        /// <summary>
        /// Runs when the view activates, through ActivateCommand.
        /// </summary>
        public override void FormLoad()
        {
            var pti = (CalRecord.UUTInfo as AtmosphericPressureSensorInfo);
            if (string.IsNullOrEmpty(pti.WorkMeidum))
                pti.WorkMeidum = WorkMediumList.FirstOrDefault();

            // The accuracy type, sensor type, transfer function and output signal type are
            // replaced by the matching list entries. Unlike the loops in
            // CreateByCalibrationRecord, a missing match here leaves null because of
            // FirstOrDefault.
            if (CalRecord.UUTInfo as AtmosphericPressureSensorInfo != null)
            {
                (CalRecord.UUTInfo as AtmosphericPressureSensorInfo).Accuracy.Type = AccuracyTypeList.Where(t => t.TypeID == (CalRecord.UUTInfo as AtmosphericPressureSensorInfo).Accuracy.Type.TypeID).FirstOrDefault();
                (CalRecord.UUTInfo as AtmosphericPressureSensorInfo).SensorType = PressureSensorTypeList.Where(t => t.TypeID == (CalRecord.UUTInfo as AtmosphericPressureSensorInfo).SensorType.TypeID).FirstOrDefault();
                (CalRecord.UUTInfo as AtmosphericPressureSensorInfo).TransferFunction = TransferFunctionList.Where(t => t.ID == pti.TransferFunction.ID).FirstOrDefault();
                (CalRecord.UUTInfo as AtmosphericPressureSensorInfo).OutputSignal.Type = SignalTypeList.Where(t => t.ID == pti.OutputSignal.Type.ID).FirstOrDefault();
            }

            // These flags tell the view which data sets exist, and each existing set gets its
            // FirstCalibration items reapplied.
            if (CalRecord.AsFoundData == null)
            {
                IsAsFoundDataHasValue = false;
            }
            else
            {
                IsAsFoundDataHasValue = true;
                InitialTestItem(CalRecord.AsFoundData);
            }
            if (CalRecord.AsLeftData == null)
            {
                IsAsLeftDataHasValue = false;
            }
            else
            {
                IsAsLeftDataHasValue = true;
                InitialTestItem(CalRecord.AsLeftData);
            }
            // The comparison runs after the signal type was re-linked to the list's entry with the
            // same ID.
            IsElectricSingal = (CalRecord.UUTInfo as AtmosphericPressureSensorInfo).OutputSignal.Type == SignalType.ElectricSignal;
            // Passing false normalises the accuracy, the editor visibility and the accuracy text
            // without touching the test data.
            AccuracySelectionChanged(false);
            base.FormLoad();

            //如果是读取一个没有计算结果的校准记录，则将状态设置为【未校准】     
            string message = string.Empty;
            // With ||, ValidBaseInfo runs only if ValidBeforeCalculation passes. Its message is
            // discarded here; only the status changes.
            if (!ValidBeforeCalculation() || !ValidBaseInfo(ref message))
            {
                CalRecord.CalibrationInfo.CalibrationResult = CalibrationRecordTestItemStatus.InCalibration;
            }
            // Called last, so the unit text reflects the loaded output signal. It returns early
            // while CalRecord has no test data.
            OutputSignalUnitSelectionChanged();
        }

        public override bool Calculate(bool isShowMessage)
        {
            AtmosphericPressureSensorInfo pgi = CalRecord.UUTInfo as AtmosphericPressureSensorInfo;
            if (pgi.Accuracy.Type == AccuracyType.Custom)
            {
                // For Custom accuracy the segments must cover the range exactly: the lowest
                // RangeMin must equal the lower bound and the highest RangeMax the upper bound,
                // compared as exact doubles. A 500 to 1100 range with segments 500–800 and
                // 800–1100 passes; segments starting at 600 return false and nothing is
                // calculated. Min and Max throw on an empty segment list.
                if (!(pgi.Range.Down.P == pgi.Accuracy.SegmentAccuracy.AccuracyItems.Min(item => item.RangeMin)
                && pgi.Range.Up.P == pgi.Accuracy.SegmentAccuracy.AccuracyItems.Max(item => item.RangeMax)))
                {
                    if (isShowMessage) ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_UUT_CUSTOMACCURACYNOTMATCHRANGE"));
                    return false;
                }
            }

            bool isOk = base.Calculate(isShowMessage);
            // The base result is what the method returns. For non-Custom accuracy, the degrade
            // button then follows the as-left data if present, otherwise the as-found data, and is
            // shown when that data does not pass.
            if (pgi.Accuracy.Type != AccuracyType.Custom)
            {

                JJG001_2015_TestData data = null;
                if (CalRecord.AsLeftData != null)
                {
                    data = CalRecord.AsLeftData as JJG001_2015_TestData;
                }
                else
                {
                    data = CalRecord.AsFoundData as JJG001_2015_TestData;
                }
                IsShowDegrade = !data.GetIsDataCalcPass();
            }
            return isOk;
        }

        /// <summary>
        /// Tries one accuracy step lower and recalculates, after saving the prior value in
        /// OriginalAccuracy so CancelDegradeNotSave can restore it. If the new accuracy passes, the
        /// user confirms. Declining restores the original. Accepting calls the base class's
        /// CancelDegrade directly, bypassing this class's override, which would restore the
        /// original.
        /// </summary>
        public override void Degrade()
        {
            var uutInfo = CalRecord.UUTInfo as AtmosphericPressureSensorInfo;
            if (uutInfo.Accuracy.Type == AccuracyType.Grade)
            {
                uutInfo.OriginalAccuracy = new PressureAccuracy();
                uutInfo.OriginalAccuracy.Grade = uutInfo.Accuracy.Grade;
                // The loop bound stops before the last grade. A sensor already at the last grade
                // is therefore recalculated unchanged and, if it still fails, gets the failure
                // message below.
                for (int i = 0; i < AccuracyGradeList.Count - 1; i++)
                {
                    if (uutInfo.Accuracy.Grade == AccuracyGradeList[i])
                    {
                        uutInfo.Accuracy.Grade = AccuracyGradeList[i + 1];
                        break;
                    }
                }
                // Calculate(false) refreshes IsShowDegrade, which is read here as the pass flag:
                // false means the lowered grade passes.
                Calculate(false);
                if (!IsShowDegrade)
                {
                    IsShowCancelDegrade = true;
                    if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                        string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADESUCCESS"), uutInfo.Accuracy)) != MessageBoxResult.Yes)
                    {
                        IsShowCancelDegrade = false;
                        CancelDegradeNotSave();
                        return;
                    }

                    IsShowDegrade = false;
                    base.CancelDegrade();
                    return;
                }
            }
            else if (uutInfo.Accuracy.Type == AccuracyType.FullSpan)
            {
                // The model is created only to read its TransmitterAccuracyList.
                ISOSetDegradeList.ViewModels.YLBSetDegradeListViewModel model = new ISOSetDegradeList.ViewModels.YLBSetDegradeListViewModel();
                uutInfo.OriginalAccuracy = new PressureAccuracy();
                uutInfo.OriginalAccuracy.FSPercent = uutInfo.Accuracy.FSPercent;
                // Each pass moves FSPercent to the next entry when it is at or above the current
                // one, recalculates, and stops at the first passing value. If the list held 0.1,
                // 0.2, 0.5 in that order and FSPercent was 0.1, i=0 sets 0.2; if that fails, i=1
                // sets 0.5. The loop ends before the last entry, and a value that still fails
                // leads to the failure message.
                for (int i = 0; i < model.TransmitterAccuracyList.Count - 1; i++)
                {
                    if (uutInfo.Accuracy.FSPercent >= model.TransmitterAccuracyList[i])
                    {
                        uutInfo.Accuracy.FSPercent = model.TransmitterAccuracyList[i + 1];
                    }
                    Calculate(false);
                    if (!IsShowDegrade)
                    {
                        IsShowCancelDegrade = true;
                        // The accuracy text is shown without its "±(" prefix and closing
                        // parenthesis.
                        if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                            string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADESUCCESS"), uutInfo.Accuracy.ToString().Replace("±(", "").Replace(")", ""))) != MessageBoxResult.Yes)
                        {
                            IsShowCancelDegrade = false;
                            CancelDegradeNotSave();
                            return;
                        }

                        IsShowDegrade = false;
                        base.CancelDegrade();
                        return;
                    }
                }
            }
            // Reached when no step passed or the type is neither Grade nor FullSpan. The message
            // is shown and the saved accuracy restored.
            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADEFAILED"));
            CancelDegradeNotSave();
        }

        /// <summary>
        /// Restores the accuracy and recalculates first, then lets the base class finish.
        /// </summary>
        public override void CancelDegrade()
        {
            CancelDegradeNotSave();
            base.CancelDegrade();
        }

        /// <summary>
        /// Needs OriginalAccuracy to be set whenever the type is FullSpan or Grade; Degrade sets it
        /// before changing anything. Afterwards it is cleared, the cancel button is hidden and the
        /// data recalculated, which also refreshes IsShowDegrade.
        /// </summary>
        private void CancelDegradeNotSave()
        {
            var uutInfo = CalRecord.UUTInfo as AtmosphericPressureSensorInfo;
            if (uutInfo.Accuracy.Type == AccuracyType.FullSpan)
            {
                uutInfo.Accuracy.FSPercent = uutInfo.OriginalAccuracy.FSPercent;
            }
            if (uutInfo.Accuracy.Type == AccuracyType.Grade)
            {
                uutInfo.Accuracy.Grade = uutInfo.OriginalAccuracy.Grade;
            }

            uutInfo.OriginalAccuracy = null;

            IsShowCancelDegrade = false;
            Calculate(false);
        }

        public override void SetDegradeList()
        {
            // Opens the degrade-list dialog over a new YLBSetDegradeListViewModel, the same model
            // type Degrade reads its FullSpan steps from.
            YLBSetDegradeListViewModel model = new YLBSetDegradeListViewModel();
            bool? result = _uiVisualizer.ShowDialog("Cal2UI_PressureDataProgram_ISO17025_YLBDataProgramSetDegradeListView", model);

        }

        public override void NewCalibration()
        {
            // After the base call, the FirstCalibration items are reapplied to both data sets and
            // both degrade buttons are hidden.
            base.NewCalibration();
            InitialTestItem(CalRecord.AsLeftData);
            InitialTestItem(CalRecord.AsFoundData);
            IsShowDegrade = false;
            IsShowCancelDegrade = false;
        }

        public override void NewCalibrationProfile()
        {
            // The dialog edits a clone of the as-left profile, or of the as-found profile when
            // there is no as-left data. The live profiles change only through the assignments
            // further down.
            CalibrationProfileBase CalibrationProfileBase = new PressureCalibrationProfile();
            if (CalRecord.AsLeftData != null)
            {
                CalibrationProfileBase = (CalRecord.AsLeftData.Profile.Clone()) as PressureCalibrationProfile;
            }
            else
            {
                CalibrationProfileBase = (CalRecord.AsFoundData.Profile.Clone()) as PressureCalibrationProfile;
            }
            if (CalRecord.UUTInfo == null) return;
            Cal2.DomainModel.UUT uut = CalRecord.UUTInfo.ConvertToUUT();
            // The helper's enable flag is false once the record has a Pass or UnPass result, and
            // true for any other status.
            bool isEnable = true;
            if (CalRecord.CalibrationInfo != null)
            {
                var result = CalRecord.CalibrationInfo.CalibrationResult;
                if (CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.Pass)
                {
                    isEnable = false;
                }
            }
            if (CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.UnPass) isEnable = false;
            UUTCalProfileHelper helper = new UUTCalProfileHelper(uut, CalibrationProfileBase, true, isEnable, MyViewWindow);
            // A cancelled dialog leaves both profiles as they were.
            if (!helper.IsOK) return;
            CalibrationProfileBase = helper.Profile;
            // The record is marked as not calculated. The same edited profile object is then
            // assigned to both data sets before each is re-initialised and the chart refreshed.
            CalRecord.CalibrationInfo.IsCalculation = false;
            if (CalRecord.AsLeftData != null)
            {
                CalRecord.AsLeftData.Profile = CalibrationProfileBase;
                InitilizeProfile(CalRecord.AsLeftData);
            }

            if (CalRecord.AsFoundData != null)
            {
                CalRecord.AsFoundData.Profile = CalibrationProfileBase;
                InitilizeProfile(CalRecord.AsFoundData);
            }

            RefreshErrorLineData();
        }

        public void EditCalibrationItemsProfile()
        {
            // The dialog gets the current FirstCalibration items and the edit flag. On OK both
            // data sets are re-initialised, and InitialTestItem rebuilds CalibrationItemList from
            // the stored config before applying it.
            EditCalibrationItemListViewModel model = new EditCalibrationItemListViewModel(CalibrationItemList, IsEnableEdit);
            bool? result = _uiVisualizer.ShowDialog("Cal2UI_CalibrationItemSettingsView", model, MyViewWindow);
            if (result.HasValue && result.Value)
            {
                InitialTestItem(CalRecord.AsLeftData);
                InitialTestItem(CalRecord.AsFoundData);
            }
        }

        /// <summary>
        /// Accepts only JJG001_2015_TestData; any other type or null gives false.
        /// </summary>
        public override bool BindingTestItemWithCode(TestDataBase testDataBase)
        {
            JJG001_2015_TestData pressureTestData = testDataBase as JJG001_2015_TestData;
            if (pressureTestData == null) { return false; }
            return true;
        }

        private void InitializeAccuracyList(CalibrationRecord record)
        {
            // Uses the same sources as InitializeCalibrationRecord, but reads the configuration
            // from the argument.
            AccuracyTypeList = record.UUTConfiguration.GetAccuracyTypeList();
            AccuracyGradeList = ASMEGradeType.GetAllGradeTypes();
        }

        private void CustomAccuracy()
        {
            // The segment accuracy is saved before the dialog because the dialog model receives
            // the info object itself. On OK the new segments are kept and both data sets are
            // pointed at the info again; on cancel the saved reference is put back.
            string title = string.Empty;
            if (CalRecord.UUTInfo.IsNew) title = LanguageHelper.Instance.GetString("LANG_UUT_TESTCONFIGURATION_NEWCUSTOMACCURACY");
            else title = LanguageHelper.Instance.GetString("LANG_UUT_TESTCONFIGURATION_EDITCUSTOMACCURACY");
            var oldSegmentAccuracy = (CalRecord.UUTInfo as PressureGaugeInfo).Accuracy.SegmentAccuracy;
            NewCustomAccuracyViewModel model = new NewCustomAccuracyViewModel(CalRecord.UUTInfo as AtmosphericPressureSensorInfo);
            model.Title = title;
            bool? result = _uiVisualizer.ShowDialog("Cal2UI_TestConfiguration_NewCustomAccuracyView", model);
            if (result.HasValue && result.Value)
            {
                (CalRecord.UUTInfo as PressureGaugeInfo).Accuracy.SegmentAccuracy = model.UUT.Accuracy.SegmentAccuracy;
                if (CalRecord.AsFoundData != null) CalRecord.AsFoundData.UUTInfo = CalRecord.UUTInfo;
                if (CalRecord.AsLeftData != null) CalRecord.AsLeftData.UUTInfo = CalRecord.UUTInfo;
            }
            else
            {
                (CalRecord.UUTInfo as PressureGaugeInfo).Accuracy.SegmentAccuracy = oldSegmentAccuracy;
            }

        }

        /// <summary>
        /// 初始化测试数据
        /// </summary>
        public override TestDataBase InitializeData(TestDataBase data, bool initialAllInfo)
        {
            var pInfo = CalRecord.UUTInfo as AtmosphericPressureSensorInfo;
            // The profile comes from InitializeProfile, which can reshape CalRecord.TestData's
            // profile in place. It is used only when a new object is built.
            var profile = InitializeProfile(pInfo);
            bool isAsLeft = data == CalRecord.AsLeftData;
            // With initialAllInfo true, a new data object replaces the one passed in. With false,
            // the same object is kept and only its type, digit counts, grades and result are
            // refreshed.
            if (initialAllInfo)
            {
                data = new JJG001_2015_TestData(pInfo, profile, GlobalParam.Instance.AtmosphericPressureSensor.Accuracy);
            }
            // This reference comparison, made before data may be replaced, picks the type. It
            // recognises as-left data when the object stored in the record is passed in.
            if (isAsLeft)
            {
                data.DataType = TestDataType.AsLeft;
            }
            else
            {
                data.DataType = TestDataType.AsFound;
            }
            (data as JJG001_2015_TestData).UUTEMFDecimalDigits = DecimalDigitsRound.GetDataDigits(pInfo.Resolution);

            // UUT readings use the resolution's digits for pressure output and the range's
            // rounding digits otherwise. Reference digits are the larger of the range digits and,
            // for pressure output only, the UUT digits plus one. If the range gives 2 and the
            // resolution 3, pressure output yields UUT 3 and reference 4, while electric output
            // yields 2 and 2.
            if (pInfo.OutputSignal.Type == SignalType.Pressure)
                data.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(pInfo.Resolution);
            else
                data.UUTDecimalDigits = pInfo.Range.GetRoundDigits(6);

            var outputs = new List<int>();
            var one = pInfo.Range.GetRoundDigits(6);
            outputs.Add(one);
            if (pInfo.OutputSignal.Type == SignalType.Pressure)
            {
                int one2 = data.UUTDecimalDigits + 1;
                outputs.Add(one2);
            }
            data.ReferenceDecimalDigits = outputs.Max();
            data.AccuracyGrades = GlobalParam.Instance.AtmosphericPressureSensor.Accuracy;
            // The result goes back to InCalibration even when the object is kept, so the data
            // reads as uncalculated until Calculate runs.
            data.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            if (initialAllInfo)
            {
                // Profile and calibration items are applied only to a newly built object.
                InitilizeProfile(data);
                InitialTestItem(data);
            }
            return data;
        }

        /// <summary>
        /// 新增测试数据
        /// </summary>
        public override TestDataBase NewTestData(TestDataType dataType)
        {
            // Builds a new set of the requested type using the same digit rules as InitializeData.
            // The grades go in through the constructor, and the profile and calibration items are
            // applied each time.
            var pInfo = CalRecord.UUTInfo as AtmosphericPressureSensorInfo;
            var profile = InitializeProfile(pInfo);
            TestDataBase data = new JJG001_2015_TestData(pInfo, profile, GlobalParam.Instance.AtmosphericPressureSensor.Accuracy);
            data.DataType = dataType;
            (data as JJG001_2015_TestData).UUTEMFDecimalDigits = DecimalDigitsRound.GetDataDigits(pInfo.Resolution);

            if (pInfo.OutputSignal.Type == SignalType.Pressure)
                data.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(pInfo.Resolution);
            else
                data.UUTDecimalDigits = pInfo.Range.GetRoundDigits(6);
            var outputs = new List<int>();
            var one = pInfo.Range.GetRoundDigits(6);
            outputs.Add(one);
            if (pInfo.OutputSignal.Type == SignalType.Pressure)
            {
                int one2 = data.UUTDecimalDigits + 1;
                outputs.Add(one2);
            }
            data.ReferenceDecimalDigits = outputs.Max();
            data.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            InitilizeProfile(data);
            InitialTestItem(data);
            return data;
        }

        private PressureCalibrationProfile InitializeProfile(AtmosphericPressureSensorInfo pInfo)
        {
            PressureCalibrationProfile profile = new PressureCalibrationProfile();
            // When CalRecord.TestData already has a pressure profile, that same object is returned
            // after its range is set to the info's range and its points are re-divided, so the new
            // data shares it. Otherwise a new symmetric profile gets the global set-point count
            // and no negative points.
            if (CalRecord.TestData != null && CalRecord.TestData.Profile != null && CalRecord.TestData.Profile is PressureCalibrationProfile)
            {
                profile = CalRecord.TestData.Profile as PressureCalibrationProfile;
                profile.Range = pInfo.Range;

                profile.Points = profile.AutoDivideSetPoints();
            }
            else
            {
                profile.Range = pInfo.Range;
                profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                profile.SetPointNumber = GlobalParam.Instance.AtmosphericPressureSensor.SetPointNumber;
                profile.NegativeSetPointNumber = 0;
                profile.Points = profile.AutoDivideSetPoints();
            }
            return profile;
        }

        protected override void InitilizeProfile(TestDataBase data)
        {
            if (data == null) return;

            // Data of any other type still reaches InitialBindingPressureData, as null, which
            // returns after its base calls and the chart refresh.
            var subData = data as JJG001_2015_TestData;
            if (subData != null)
            {
                subData.InitilizeProfile(true);
            }

            this.InitialBindingPressureData(subData);
        }
        /// <summary>
        /// 初始化校准项目到测试数据
        /// </summary>
        private void InitialTestItem(TestDataBase testdata)
        {
            // A null data set is skipped.
            if (testdata == null) return;
            AtmosphericPressureSensorInfo pressureInfo = CalRecord.UUTInfo as AtmosphericPressureSensorInfo;
            // When the record has no item config yet, the configuration's FirstCalibration items
            // become the list, and the config stores a serialized-then-deserialized copy of it.
            // List and config then hold different objects. Later calls build the list from the
            // config's own items.
            if (CalRecord.CalibrationInfo.CalibrationItemConfig == null)
            {
                CalibrationItemList = new ObservableCollection<CalibrationItem>(CalRecord.UUTConfiguration.CalibrationItemList.Where(t => t.ServiceCondition == ServiceConditionType.FirstCalibration));
                CalRecord.CalibrationInfo.CalibrationItemConfig = (ObservableCollection<CalibrationItem>)(SerializerFactory.BinaryDeserialize(null, SerializerFactory.BinarySerialize(CalibrationItemList).GetBuffer()));
            }
            else
                CalibrationItemList = new ObservableCollection<CalibrationItem>(CalRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.ServiceCondition == ServiceConditionType.FirstCalibration));
            // If filtering leaves no items, the list and the stored config are rebuilt from the
            // configuration. A stored config whose items are all for other service conditions is
            // replaced this way.
            if (CalibrationItemList == null || CalibrationItemList.Count <= 0)
            {
                CalibrationItemList = new ObservableCollection<CalibrationItem>(CalRecord.UUTConfiguration.CalibrationItemList.Where(t => t.ServiceCondition == ServiceConditionType.FirstCalibration));
                CalRecord.CalibrationInfo.CalibrationItemConfig = (ObservableCollection<CalibrationItem>)(SerializerFactory.BinaryDeserialize(null, SerializerFactory.BinarySerialize(CalibrationItemList).GetBuffer()));
            }
            var data = testdata as JJG001_2015_TestData;
            if (data != null)
            {
                // The data is pointed at the current info before the items are applied.
                data.UUTInfo = pressureInfo;
                data.InitialCalibrationItems(CalibrationItemList);
            }
        }

        private void RedoInitializeTestData(bool initialAllInfo)
        {
            // Only new records are rebuilt, and null data sets stay null.
            if (IsNew)
            {

                if (CalRecord.AsFoundData != null)
                {
                    this.CalRecord.AsFoundData = InitializeData(CalRecord.AsFoundData, initialAllInfo);
                }
                if (this.CalRecord.AsLeftData != null)
                {
                    this.CalRecord.AsLeftData = InitializeData(CalRecord.AsLeftData, initialAllInfo);
                }
            }
        }

        /// <summary>
        /// 检查仪表信息是否完整
        /// </summary>
        public override bool ValidBaseInfo(ref string errorMessage)
        {
            // Each failing check appends its own line ending in CRLF, so all problems are reported
            // at once. A false result from the base check is never turned back to true.
            var isOk = true;

            isOk = base.ValidBaseInfo(ref errorMessage);
            //设置需要验证的内容
            var utt = CalRecord.UUTInfo as AtmosphericPressureSensorInfo;
            if (string.IsNullOrEmpty(utt.UUTName))
            {
                isOk = false;
                errorMessage = errorMessage + LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_UUTNAME") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }

            if (!utt.Accuracy.IsValidAccuracy())
            {
                isOk = false;
                errorMessage = errorMessage + LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }

            // Only the lower bound's unit is checked; NaN in either bound fails.
            if (double.IsNaN(utt.Range.Down.P) ||
                double.IsNaN(utt.Range.Up.P) ||
                utt.Range.Down.Unit == null)
            {
                isOk = false;
                errorMessage = errorMessage + LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            // A resolution that is zero, negative or NaN fails.
            if (double.IsNaN(utt.Resolution) || utt.Resolution <= 0)
            {
                isOk = false;
                errorMessage = errorMessage + LanguageHelper.Instance.GetString("LANG_UUT_RESOLUTION") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }

            if (utt.SensorType == PressureSensorType.Unknow)
            {
                isOk = false;
                errorMessage = errorMessage + LanguageHelper.Instance.GetString("LANG_UUT_PRESSURETYPE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            if (utt.TransferFunction == TransferFunction.Unknow)
            {
                isOk = false;
                errorMessage = errorMessage + LanguageHelper.Instance.GetString("LANG_MODULE_UUT_TRANSFERFUNCTION") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            if (utt.OutputSignal == null)
            {
                isOk = false;
                errorMessage = errorMessage + LanguageHelper.Instance.GetString("LANG_UUT_OUTPUTSINGAL") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }

            return isOk;
        }
        #endregion
        #region 4.2 界面交互事件
        private void ResolutionSelectionChanged()
        {
            var pti = CalRecord.UUTInfo as AtmosphericPressureSensorInfo;
            // Ignored when the info is not an atmospheric sensor; otherwise both data sets are
            // rebuilt from scratch.
            if (pti == null) return;
            RedoInitializeTestData(true);
        }

        /// <summary>
        /// The resolution is derived from the new range before the data is rebuilt, so the
        /// rebuilt data uses the new resolution.
        /// </summary>
        private void RangeTextChanged()
        {
            var pti = CalRecord.UUTInfo as AtmosphericPressureSensorInfo;
            pti.GetResolution();
            RedoInitializeTestData(true);
        }

        private void RangeUnitSelectionChanged()
        {
            var pti = CalRecord.UUTInfo as AtmosphericPressureSensorInfo;
            // The range unit follows the lower bound's unit text. No test data is rebuilt here.
            pti.Range.Unit = Unit.GetUnit(pti.Range.Down.SUnit);
            pti.Resolution = pti.Resolution;

            // For a non-electric output, the output signal mirrors the range. A 500 to 1100 range
            // gives LRV 500 and URV 1100, and both the signal unit and the shown unit take the
            // range unit's name.
            if (!IsElectricSingal)
            {
                pti.OutputSignal.LRV = pti.Range.Down.P;
                pti.OutputSignal.URV = pti.Range.Up.P;
                pti.OutputSignal.Unit = pti.Range.Unit.Name;
                UUTUnitString = pti.Range.Unit.Name;
            }
        }

        private void AccuracySelectionChanged()
        {
            // The command path rebuilds the data, whereas FormLoad calls the overload with false.
            AccuracySelectionChanged(true);
        }

        private void AccuracySelectionChanged(bool isReDoInitializeTestData)
        {
            var pgi = CalRecord.UUTInfo as AtmosphericPressureSensorInfo;
            // The type is normalised to the list's instance: Unknow, or a type not in the list,
            // falls back to the first entry; otherwise the entry with the same TypeID is taken.
            // The result then passes through RefereshDescription, whose return value replaces it.
            if (pgi.Accuracy.Type == AccuracyType.Unknow || !AccuracyTypeList.Contains(pgi.Accuracy.Type)) pgi.Accuracy.Type = AccuracyTypeList.FirstOrDefault();
            else pgi.Accuracy.Type = AccuracyTypeList.Where(t => t.TypeID == pgi.Accuracy.Type.TypeID).FirstOrDefault();
            pgi.Accuracy.Type = AccuracyType.RefereshDescription(pgi.Accuracy.Type);

            if (pgi.Accuracy.Type == AccuracyType.FullSpan)
            {
                AccuracyOne = System.Windows.Visibility.Visible;
                AccuracyTwo = AccuracyThree = System.Windows.Visibility.Collapsed;

                IsShowSetDegradeList = true;
            }
            else if (pgi.Accuracy.Type == AccuracyType.Grade)
            {
                // The grade is normalised the same way against AccuracyGradeList.
                if (pgi.Accuracy.Grade == ASMEGradeType.Unknow || !AccuracyGradeList.Contains(pgi.Accuracy.Grade)) pgi.Accuracy.Grade = AccuracyGradeList.FirstOrDefault();
                else pgi.Accuracy.Grade = AccuracyGradeList.Where(t => t.TypeID == pgi.Accuracy.Grade.TypeID).FirstOrDefault();
                AccuracyOne = AccuracyThree = System.Windows.Visibility.Collapsed;
                AccuracyTwo = System.Windows.Visibility.Visible;
                IsShowSetDegradeList = false;
            }
            else if (pgi.Accuracy.Type == AccuracyType.Custom)
            {
                AccuracyOne = AccuracyTwo = System.Windows.Visibility.Collapsed;
                AccuracyThree = System.Windows.Visibility.Visible;
                IsShowSetDegradeList = false;
                // Custom accuracy hides the degrade button, and Degrade has no step for this type.
                IsShowDegrade = false;
            }
            // The display text is refreshed from the final accuracy.
            pgi.AccuracyStr = pgi.Accuracy.ToString();
            if (isReDoInitializeTestData)
            {
                // Passing false keeps the existing data objects and refreshes only their type,
                // digits and result.
                RedoInitializeTestData(false);
            }
        }

        private void OutputSignalTextChanged()
        {
            // Any output value edit rebuilds both data sets from scratch.
            RedoInitializeTestData(true);
        }
        private void OutputSignalUnitSelectionChanged()
        {
            // Does nothing until CalRecord has test data.
            if (CalRecord == null || CalRecord.TestData == null) return;
            var pgiInfo = CalRecord.UUTInfo as AtmosphericPressureSensorInfo;
            UUTUnitString = pgiInfo.OutputSignal.Unit;
            RedoInitializeTestData(false);
        }
        #endregion
        #region 4.3 数据表格处理及其他
        /// <summary>
        /// 压力数据的绑定，同时根据需要绑定一个标准数据
        /// </summary>
        public override void InitialBindingPressureData(TestDataBase testData)
        {
            // The base steps and the chart refresh run before the null check, so a null argument
            // still refreshes the chart. For JJG001 data, the grouped list is then built and the
            // profile's set points are rounded using the calibration points of its pressure data.
            base.InitReferenceAccuracy();
            base.SetAsFoundOrAsLeftTestData(testData);
            RefreshErrorLineData();

            if (testData == null) return;
            JJG001_2015_TestData jjg001Data = testData as JJG001_2015_TestData;
            if (jjg001Data != null)
            {
                jjg001Data.InitilizeGroupedTestDataList();
            }
            testData.Profile.RoundSetPoint(jjg001Data.PressureData.Select(t => t.CalibrationPoint));
        }
        #endregion
        #region 4.4 绘制图形
        /// <summary>
        /// Redraws both error charts. Each data set is charted only when IsPass reports Pass or
        /// UnPass. The titles name the UUT type and data kind, and the axes use the range and
        /// output units.
        /// </summary>
        public override void RefreshErrorLineData()
        {
            this.IsShowErrorLineDataLable = GlobalParam.Instance.IsShowErrorLineDataLable;
            // The horizontal axis is set from the info's pressure range before either series is
            // built.
            var gaugeInfo = CalRecord.UUTInfo as PressureGaugeInfo;
            SetHorizontalByPressureGaugeRange(gaugeInfo);
            if (CalRecord.AsFoundData != null)
            {
                var result = CalRecord.AsFoundData.IsPass();
                if (result == CalibrationRecordTestItemStatus.Pass || result == CalibrationRecordTestItemStatus.UnPass)
                {
                    JJG001_2015_TestData data = CalRecord.AsFoundData as JJG001_2015_TestData;

                    AsFoundChartTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_TITLE_WITHDATATYPE"), LanguageHelper.Instance.GetString(UUTTypeHelper.GetUUTType(data.UUTInfo.UUTType.UUTTypeID).ResxName), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ASFOUNDDATA"));
                    // Units come from the data's own UUT info, which InitialTestItem and
                    // CustomAccuracy keep pointed at CalRecord.UUTInfo.
                    string unit = (data.UUTInfo as AtmosphericPressureSensorInfo).Range.Unit.ToString();
                    string outputunit = (data.UUTInfo as AtmosphericPressureSensorInfo).OutputSignal.Unit.ToString();
                    AsFoundChartHorTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_HORITIALHEADER"), unit);
                    AsFoundChartVerTitle = CombineVerticalHeader(outputunit);
                    var list = JJG001_2015_TestData.GetChartPointList(data);
                    //只要偏差不为0就认为已经测试了
                    if (list.All(p => p.Tolerance == 0))
                        AsFoundChartPoint = null;
                    else
                        AsFoundChartPoint = list;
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
                var result = CalRecord.AsLeftData.IsPass();
                if (result == CalibrationRecordTestItemStatus.Pass || result == CalibrationRecordTestItemStatus.UnPass)
                {
                    JJG001_2015_TestData data = CalRecord.AsLeftData as JJG001_2015_TestData;

                    AsLeftChartTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_TITLE_WITHDATATYPE"), LanguageHelper.Instance.GetString(UUTTypeHelper.GetUUTType(data.UUTInfo.UUTType.UUTTypeID).ResxName), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ASLEFTDATA"));
                    string unit = (data.UUTInfo as AtmosphericPressureSensorInfo).Range.Unit.ToString();
                    string outputunit = (data.UUTInfo as AtmosphericPressureSensorInfo).OutputSignal.Unit.ToString();
                    AsLeftChartHorTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_HORITIALHEADER"), unit);
                    AsLeftChartVerTitle = CombineVerticalHeader(outputunit);
                    var list = JJG001_2015_TestData.GetChartPointList(data);
                    //只要偏差不为0就认为已经测试了
                    if (list.All(p => p.Tolerance == 0))
                        AsLeftChartPoint = null;
                    else
                        AsLeftChartPoint = list;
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
            // The vertical range is fitted to the largest absolute error percent across both
            // series. As-found errors of −0.3 and 0.1 with an as-left error of 0.2 give 0.3; with
            // no points it stays 0.
            double maxError = 0;
            if (AsFoundChartPoint != null && AsFoundChartPoint.Count > 0)
            {
                maxError = Math.Abs(AsFoundChartPoint.Max(i => Math.Abs(i.ErrorPercent)));
            }
            if (AsLeftChartPoint != null && AsLeftChartPoint.Count > 0)
            {
                double t = Math.Abs(AsLeftChartPoint.Max(i => Math.Abs(i.ErrorPercent)));
                if(t>  maxError )
                {
                    maxError = t;
                }

            }
            SetVerticalRangeByAccuracy(gaugeInfo, maxError);
        }
        #endregion
        #region 4.5 默认值
        public override void SetDefaultValue(TestDataBase testData)
        {
            // Each point's ascending and descending UUT values are copied from its reference EMF
            // values. Non-JJG001 data, or data without pressure points, is left alone.
            if (testData == null) { return; }
            JJG001_2015_TestData xjData = testData as JJG001_2015_TestData;
            if (xjData != null && xjData.PressureData != null)
            {
                foreach (var item in xjData.PressureData)
                {
                    item.AscUUTValue = item.AscRefEMF;
                    item.DescUUTValue = item.DescRefEMF;
                }
            }
        }

        #endregion
        #region 4.7 不确定度相关
        public override void ShowUncertianty(string title = "")
        {
            // Builds an uncertainty preview for the indication-error item only. The record is
            // added only when it has set points, and the dialog opens only if
            // InitializeEvaluationRecord leaves an evaluation record.
            UncertaintyPreviewViewModel viewModelUcPreViewModel = new UncertaintyPreviewViewModel();

            UncertaintyEvaluationRecord uncertaintyCalRecord = TemperatureMeasuringUncertaintyBAO.GetUncertaintyCalRecord(CalRecord, UncertaintyCalibrationItemType.IndicationError);


            if (uncertaintyCalRecord != null && uncertaintyCalRecord.Profile.SetPoints.Count > 0)
            {
                viewModelUcPreViewModel.CalItemTypeList.Add(UncertaintyCalibrationItemType.IndicationError);
                viewModelUcPreViewModel.UncertaintyEvaluationRecordDic.Add(UncertaintyCalibrationItemType.IndicationError, uncertaintyCalRecord);
            }

            viewModelUcPreViewModel.InitializeEvaluationRecord();
            UncertaintyCalibrationItemType type = viewModelUcPreViewModel.SelectedCalItemType;
            if (viewModelUcPreViewModel.EvaluationRecord != null)
            {
                bool? result = _uiVisualizer.ShowDialog("CalUI_UncertaintyPreviewView", viewModelUcPreViewModel);
            }
        }
        #endregion
        #endregion

        #region 5. DelegateCommand
        /// <summary>
        /// Each command is assigned once, in the constructor, and the private setters keep views
        /// from replacing them.
        /// </summary>
        public IDelegateCommand ActivateCommand { get; private set; }
        public IDelegateCommand ResolutionSelectionChangedCommand { get; private set; }
        public IDelegateCommand RangeTextChangedCommand { get; private set; }
        public IDelegateCommand RangeUnitSelectionChangedCommand { get; private set; }
        public IDelegateCommand AccuracySelectionChangedCommand { get; private set; }
        public IDelegateCommand CustomAccuracyCommand { get; private set; }
        public IDelegateCommand OutputSignalTextChangedCommand { get; private set; }
        public IDelegateCommand OutputSignalUnitSelectionChangedCommand { get; private set; }
        public IDelegateCommand EditCalibrationItemsProfileCommand { get; private set; }

        #endregion
    }
}
