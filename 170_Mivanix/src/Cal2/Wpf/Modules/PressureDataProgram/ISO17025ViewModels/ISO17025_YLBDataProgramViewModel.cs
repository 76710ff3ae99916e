/*
 * Runs the editor for one pressure-transmitter calibration record in the ISO 17025 workflow. It
 * fills the selection lists, builds a new record or loads a saved one, keeps the output signal,
 * accuracy and power supply consistent with the user's choices, and rebuilds the as-found and
 * as-left test data when those inputs change. A new record goes through
 * InitializeCalibrationRecord and a saved one through CreateByCalibrationRecord; FormLoad then
 * rebinds stored choices to the list items and sets view flags. Degrade and CancelDegradeNotSave
 * share state through OriginalAccuracy and the IsShowDegrade and IsShowCancelDegrade flags, and
 * RefreshErrorLineData feeds the error charts.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Metro;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Business.Base;
using Cal2.Wpf.Business.Base.InstrumentRecognizer;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Business.Uncertainty;
using Cal2.Wpf.Business.ViewModels;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.Modules.DataProgramBase.DataStruct;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.Wpf.Modules.PressureDataProgram.ISOSetDegradeList.ViewModels;
using Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels;
using Cal2.Wpf.Modules.UncertaintyCenter.ViewModels;
using Cal2.Wpf.Modules.UUT;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.PressureDataProgram.ISO17025ViewModels
{
    /// <summary>
    /// Registered under this key with a non-shared creation policy, so each request for the view
    /// model gets a new instance with its own CalRecord and flags.
    /// </summary>
    [Cal2.Windows.Mvvm.ExportViewModel("Cal2DataProgram_ISO17025_YLBDataProgramViewModel")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ISO17025_YLBDataProgramViewModel : DataProgramViewModelBase
    {
        /// <summary>
        /// Dialog service for every modal window opened here. MEF fills it after the constructor
        /// has run, so it cannot be used inside the constructor; the Manage*CommandTM helpers
        /// receive it only when a record is initialized or loaded.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer;

        /// <summary>
        /// Key of the view bound to this model, set once in the constructor and passed to the
        /// Manage*CommandTM helpers together with the dialog service and record.
        /// </summary>
        private string _View;
        public override string View
        {
            get { return _View; }
        }

        private string _Title;
        public string Title
        {
            get { return _Title; }
            set { SetPropertyValue(ref _Title, value, "Title"); }
        }

        /// <summary>
        /// The four helper commands are rebuilt in InitializeCalibrationRecord and
        /// CreateByCalibrationRecord because each is given the CalRecord instance current at that
        /// moment; replacing CalRecord without rebuilding them leaves them on the old record.
        /// </summary>
        private ManageUUTInfoCommandTM _ManageUUTInfoCommand;
        public ManageUUTInfoCommandTM ManageUUTInfoCommand
        {
            get { return _ManageUUTInfoCommand; }
            set
            {
                SetPropertyValue<ManageUUTInfoCommandTM>(ref _ManageUUTInfoCommand, value, "ManageUUTInfoCommand");
            }
        }

        private ManageStandardCommandTM _ManageStandardCommand;
        public ManageStandardCommandTM ManageStandardCommand
        {
            get { return _ManageStandardCommand; }
            set { SetPropertyValue<ManageStandardCommandTM>(ref _ManageStandardCommand, value, "ManageStandardCommand"); }
        }

        private ManageLabInfoCommandTM _ManageLabInfoCommand;
        public ManageLabInfoCommandTM ManageLabInfoCommand
        {
            get { return _ManageLabInfoCommand; }
            set
            {
                SetPropertyValue<ManageLabInfoCommandTM>(ref _ManageLabInfoCommand, value, "ManageLabInfoCommand");
            }
        }

        private ManageTestDataCommandTM _ManageTestDataCommand;
        public ManageTestDataCommandTM ManageTestDataCommand
        {
            get { return _ManageTestDataCommand; }
            set { SetPropertyValue<ManageTestDataCommandTM>(ref _ManageTestDataCommand, value, "ManageTestDataCommand"); }
        }

        /// <summary>
        /// Names of the work media; its first entry is the default whenever a record has no medium.
        /// </summary>
        private ObservableCollection<string> _WorkMediumList;
        public ObservableCollection<string> WorkMediumList
        {
            get { return _WorkMediumList; }
            set { SetPropertyValue<ObservableCollection<string>>(ref _WorkMediumList, value, "WorkMediumList"); }
        }

        /// <summary>
        /// Pressure unit values offered for the range bounds; RangeUnitSelectionChanged reads the
        /// chosen lower-bound unit string back from the range.
        /// </summary>
        private string[] _UUTRangeUnit;
        public string[] UUTRangeUnit
        {
            get { return _UUTRangeUnit; }
            set { SetPropertyValue<string[]>(ref _UUTRangeUnit, value, "UUTRangeUnit"); }
        }

        /// <summary>
        /// Filled from the record's UUT configuration, so it stays null until a record is
        /// initialized or loaded. FormLoad and AccuracySelectionChanged map the stored accuracy
        /// type onto these instances by TypeID, and later equality checks depend on that mapping.
        /// </summary>
        private List<AccuracyType> _AccuracyTypeList;
        public List<AccuracyType> AccuracyTypeList
        {
            get { return _AccuracyTypeList; }
            set { SetPropertyValue<List<AccuracyType>>(ref _AccuracyTypeList, value, "AccuracyTypeList"); }
        }

        /// <summary>
        /// Grade choices in order; Degrade moves a grade-type accuracy to the entry after the
        /// current one, so the list order is the order in which grades are relaxed.
        /// </summary>
        private List<ASMEGradeType> _AccuracyGradeList;
        public List<ASMEGradeType> AccuracyGradeList
        {
            get { return _AccuracyGradeList; }
            set { SetPropertyValue<List<ASMEGradeType>>(ref _AccuracyGradeList, value, "AccuracyGradeList"); }
        }

        /// <summary>
        /// Sensor type choices; the stored sensor type is replaced by the list item with the same
        /// TypeID when a record is loaded or activated.
        /// </summary>
        private List<PressureSensorType> _PressureSensorTypeList;
        public List<PressureSensorType> PressureSensorTypeList
        {
            get { return _PressureSensorTypeList; }
            set { SetPropertyValue<List<PressureSensorType>>(ref _PressureSensorTypeList, value, "PressureSensorTypeList"); }
        }

        /// <summary>
        /// Sub-types of the transmitter UUT type. CreateByCalibrationRecord replaces it with the
        /// sub-types of the loaded record's own UUT type before matching the stored transmitter
        /// type against it.
        /// </summary>
        private ObservableCollection<UUTType> _TransmitterTypeList;
        public ObservableCollection<UUTType> TransmitterTypeList
        {
            get { return _TransmitterTypeList; }
            set { SetPropertyValue<ObservableCollection<UUTType>>(ref _TransmitterTypeList, value, "TransmitterTypeList"); }
        }

        /// <summary>
        /// Output signal types offered; InitializeCalibrationRecord takes the first entry as the
        /// default output type.
        /// </summary>
        private List<SignalType> _SignalTypeList;
        public List<SignalType> SignalTypeList
        {
            get { return _SignalTypeList; }
            set { SetPropertyValue<List<SignalType>>(ref _SignalTypeList, value, "SignalTypeList"); }
        }

        /// <summary>
        /// Electric unit objects and, in the next field, their names in the same order, so index i
        /// refers to the same unit in both lists.
        /// </summary>
        private List<ElectricSignalUnit> _ElectricSingalUnitList;
        public List<ElectricSignalUnit> ElectricSingalUnitList
        {
            get { return _ElectricSingalUnitList; }
            set { SetPropertyValue<List<ElectricSignalUnit>>(ref _ElectricSingalUnitList, value, "ElectricSingalUnitList"); }
        }
        private List<string> _ElectricSingalUnitStrList;
        public List<string> ElectricSingalUnitStrList
        {
            get { return _ElectricSingalUnitStrList; }
            set { SetPropertyValue<List<string>>(ref _ElectricSingalUnitStrList, value, "ElectricSingalUnitStrList"); }
        }
        /// <summary>
        /// True while the output signal is electric. RangeTextChanged and RangeUnitSelectionChanged
        /// copy the pressure range into the output signal only while this is false.
        /// </summary>
        private bool _IsElectricSingal = true;
        public bool IsElectricSingal
        {
            get { return _IsElectricSingal; }
            set { SetPropertyValue<bool>(ref _IsElectricSingal, value, "IsElectricSingal"); }
        }

        /// <summary>
        /// Transfer function choices; stored functions are matched to these items by ID on load and
        /// activation.
        /// </summary>
        private List<TransferFunction> _TransferFunctionList;
        public List<TransferFunction> TransferFunctionList
        {
            get { return _TransferFunctionList; }
            set { SetPropertyValue<List<TransferFunction>>(ref _TransferFunctionList, value, "TransferFunctionList"); }
        }

        /// <summary>
        /// Set together with IsHARTDevice by TransmitterTypeSelectionChanged; at most one of the
        /// two is true after that method runs.
        /// </summary>
        private bool _IsCommonTransmitter = true;
        public bool IsCommonTransmitter
        {
            get { return _IsCommonTransmitter; }
            set { SetPropertyValue<bool>(ref _IsCommonTransmitter, value, "IsCommonTransmitter"); }
        }

        /// <summary>
        /// HART process items; a loaded record without one gets the item whose ID equals
        /// HART.LOOP.ID.
        /// </summary>
        private ObservableCollection<HART> _HARTProcessItemList;
        public ObservableCollection<HART> HARTProcessItemList
        {
            get { return _HARTProcessItemList; }
            set { SetPropertyValue<ObservableCollection<HART>>(ref _HARTProcessItemList, value, "HARTProcessItemList"); }
        }

        /// <summary>
        /// Display resolutions in decimal steps from 1 down to 0.00001, filled in the constructor.
        /// </summary>
        private ObservableCollection<double> _ResolutionList;
        public ObservableCollection<double> ResolutionList
        {
            get { return _ResolutionList; }
            set { SetPropertyValue<ObservableCollection<double>>(ref this._ResolutionList, value, "ResolutionList"); }
        }

        /// <summary>
        /// Power supply choices, replaced by OutputSignalUnitSelectionChanged: the full list when
        /// the output unit is "mA", otherwise the list from GetAllTypeWithoutLoop. FormLoad and
        /// EditPressureTransimitterPowerSupplyType pick from whichever list is current.
        /// </summary>
        private List<PressureTransmitterSupplyType> _SupplyTypeList;
        public List<PressureTransmitterSupplyType> SupplyTypeList
        {
            get { return _SupplyTypeList; }
            set { SetPropertyValue<List<PressureTransmitterSupplyType>>(ref _SupplyTypeList, value, "SupplyTypeList"); }
        }

        /// <summary>
        /// True only when TransmitterTypeSelectionChanged has matched type 10030020;
        /// HARTProcessItemSelectionChanged returns at once while it is false.
        /// </summary>
        private bool _IsHARTDevice = false;
        public bool IsHARTDevice
        {
            get { return _IsHARTDevice; }
            set { SetPropertyValue<bool>(ref _IsHARTDevice, value, "IsHARTDevice"); }
        }

        /// <summary>
        /// Unit text shown beside the output signal; every branch that changes the output signal
        /// also updates it to the output or range unit.
        /// </summary>
        private string _UUTUnitString;
        public string UUTUnitString
        {
            get { return _UUTUnitString; }
            set { SetPropertyValue<string>(ref _UUTUnitString, value, "UUTUnitString"); }
        }

        /// <summary>
        /// Visibility of the three accuracy input panels: AccuracyOne for full span, AccuracyTwo
        /// for grade and AccuracyThree for custom; AccuracySelectionChanged shows one and hides the
        /// other two for each of those types.
        /// </summary>
        private Visibility _AccuracyOne;
        public Visibility AccuracyOne
        {
            get { return _AccuracyOne; }
            set { SetPropertyValue<Visibility>(ref _AccuracyOne, value, "AccuracyOne"); }
        }

        private Visibility _AccuracyTwo;
        public Visibility AccuracyTwo
        {
            get { return _AccuracyTwo; }
            set { SetPropertyValue<Visibility>(ref _AccuracyTwo, value, "AccuracyTwo"); }
        }

        private Visibility _AccuracyThree;
        public Visibility AccuracyThree
        {
            get { return _AccuracyThree; }
            set { SetPropertyValue<Visibility>(ref _AccuracyThree, value, "AccuracyThree"); }
        }

        /// <summary>
        /// Calibration items with the FirstCalibration service condition, rebuilt by
        /// InitialTestItem and passed to each test data set and to the item editor dialog.
        /// </summary>
        private ObservableCollection<CalibrationItem> _CalibrationItemList = new ObservableCollection<CalibrationItem>();
        public ObservableCollection<CalibrationItem> CalibrationItemList
        {
            get { return _CalibrationItemList; }
            set { SetPropertyValue<ObservableCollection<CalibrationItem>>(ref this._CalibrationItemList, value, "CalibrationItemList"); }
        }
        /// <summary>
        /// Whether the power supply value may be edited; PressureTransimitterPowerSupplyTypeChanged
        /// turns it off for the two supply types whose value it fixes at 0 or 24.
        /// </summary>
        private bool _IsEnabledChangePowerValue;
        public bool IsEnabledChangePowerValue
        {
            get { return _IsEnabledChangePowerValue; }
            set { SetPropertyValue<bool>(ref _IsEnabledChangePowerValue, value, "IsEnabledChangePowerValue"); }
        }


        /// <summary>
        /// Commands the view binds to; FormLoad is wired to ActivateCommand so it runs when the
        /// view is activated.
        /// </summary>
        public IDelegateCommand ActivateCommand { get; private set; }
        public IDelegateCommand SignalTypeSelectionChangedCommand { get; private set; }
        public IDelegateCommand TransmitterTypeSelectionChangedCommand { get; private set; }
        public IDelegateCommand PressureSensorTypeSelectionChangedCommand { get; private set; }
        public IDelegateCommand ResolutionSelectionChangedCommand { get; private set; }
        public IDelegateCommand HARTProcessItemSelectionChangedCommand { get; private set; }
		public IDelegateCommand RangeTextChangedCommand { get; private set; }
		public IDelegateCommand RangeUnitSelectionChangedCommand { get; private set; }
		public IDelegateCommand AccuracySelectionChangedCommand { get; private set; }
		public IDelegateCommand OutputSignalTextChangedCommand { get; private set; }
		public IDelegateCommand OutputSignalUnitSelectionChangedCommand { get; private set; }
        /// <summary>
        /// The two grid selection commands take SelectionChangedEventArgs and, unlike the others,
        /// have public setters.
        /// </summary>
        public IDelegateCommand OnAsFoundDataGridSelectionChangedCommand { get; set; }
        public IDelegateCommand OnAsLeftDataGridSelectionChangedCommand { get; set; }
        public IDelegateCommand CustomAccuracyCommand { get; private set; }
        public IDelegateCommand EditPressureTransimitterPowerSupplyTypeCommand { get; private set; }
        public IDelegateCommand EditCalibrationItemsProfileCommand { get; private set; }

        /// <summary>
        /// Fills only lists that do not depend on a record; anything that needs CalRecord waits for
        /// InitializeCalibrationRecord or CreateByCalibrationRecord.
        /// </summary>
        public ISO17025_YLBDataProgramViewModel()
            : base()
        {
            // The imported field is cleared here and later assigned by MEF; the selected-point
            // fields start empty so the reading image commands have nothing to show until a grid
            // row is chosen.
            _uiVisualizer = null;
            selectedAsFoundSpData = null;
            selectedAsLeftSpData = null;

            //依据View的命名规则，填写View的网址
            _View = "Cal2UI_PressureDataProgram_ISO17025_YLBDataProgramView";
            ActivateCommand = new DelegateCommand(FormLoad);
            SignalTypeSelectionChangedCommand = new DelegateCommand(SignalTypeSelectionChanged);
            TransmitterTypeSelectionChangedCommand = new DelegateCommand(TransmitterTypeSelectionChanged);
            PressureSensorTypeSelectionChangedCommand = new DelegateCommand(PressureSensorTypeSelectionChanged);
            ResolutionSelectionChangedCommand = new DelegateCommand(ResolutionSelectionChanged);
            HARTProcessItemSelectionChangedCommand = new DelegateCommand(HARTProcessItemSelectionChanged);
            RangeTextChangedCommand = new DelegateCommand(RangeTextChanged);
            RangeUnitSelectionChangedCommand = new DelegateCommand(RangeUnitSelectionChanged);
            AccuracySelectionChangedCommand = new DelegateCommand(AccuracySelectionChanged);
            OutputSignalTextChangedCommand = new DelegateCommand(OutputSignalTextChanged);
            OutputSignalUnitSelectionChangedCommand = new DelegateCommand(OutputSignalUnitSelectionChanged);
            OnAsFoundDataGridSelectionChangedCommand = new DelegateCommand<SelectionChangedEventArgs>(OnAsFoundDataGridSelectionChanged);
            OnAsLeftDataGridSelectionChangedCommand = new DelegateCommand<SelectionChangedEventArgs>(OnAsLeftDataGridSelectionChanged);
            CustomAccuracyCommand = new DelegateCommand(CustomAccuracy);
            EditPressureTransimitterPowerSupplyTypeCommand = new DelegateCommand(EditPressureTransimitterPowerSupplyType);
            // The edit-items command can execute only while IsEnableEdit is true.
            EditCalibrationItemsProfileCommand = new DelegateCommand(EditCalibrationItemsProfile, () => IsEnableEdit);

            UUTRangeUnit = PressureUnit.GetPressureUnitValues();
            // Resolution values 1.0 through 0.00001 in tenfold steps.
            ResolutionList = new ObservableCollection<double>() { 1.0, 0.1, 0.01, 0.001, 0.0001, 0.00001 };
            WorkMediumList = WorkMediumHelper.GetDefaultData();
            PressureSensorTypeList = PressureSensorType.GetAllSensorTypes();
            AccuracyGradeList = ASMEGradeType.GetAllGradeTypes();
            // Customer list is loaded once per instance from the data access layer.
            CustomerList = CustomerDAO.GetData().ToList();

            SignalTypeList = SignalType.GetGeneralPressureTransmitterSignalTypes();
            ElectricSingalUnitList = ElectricSignalUnit.GetUnits();
            ElectricSingalUnitStrList = new List<string>();
            // Names are copied in list order so ElectricSingalUnitStrList[i] is the name of
            // ElectricSingalUnitList[i].
            for (int i = 0; i < ElectricSingalUnitList.Count; i++)
            {
                ElectricSingalUnitStrList.Add(ElectricSingalUnitList[i].Name);
            }
            // Sub-types are read from the transmitter UUT type constant; CreateByCalibrationRecord
            // later swaps in the loaded record's own sub-types.
            TransmitterTypeList = UUTTypeHelper.GetUUTType(UUTTypeConstant.P_TRANSMITTER).SubUUTTypeList;
            TransferFunctionList = TransferFunction.GetTransferFunctiontItems();
            HARTProcessItemList = HART.GetHARTProcessTypeItems();

            // The error graph button is shown from the start, while the degrade list button waits
            // until a full-span accuracy is selected.
            IsShowErrorGraphButton = true;
            IsShowSetDegradeList = false;
        }

        /// <summary>
        /// Builds a new record in a fixed order: base setup, new transmitter info,
        /// AccuracyTypeList, defaults or last-time data, norms, numbers, dates, environment,
        /// people, lab, items, and finally the as-found data and helper commands. AccuracyTypeList
        /// must be filled before the defaults read it, and UUTInfo must exist before InitializeData
        /// reads its range and resolution.
        /// </summary>
        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            base.InitializeCalibrationRecord(record);

            CalRecord.UUTInfo = new PressureTransmitterInfo();

            AccuracyTypeList = CalRecord.UUTConfiguration.GetAccuracyTypeList();

            // Defaults are written only when no earlier calibration data was found for this UUT
            // type and configuration: a 0 to 100 kPa range, first entries of each list, and a 4 to
            // 20 output on the first electric unit.
            if (GetLastTimeCalibrationData(CalRecord.UUTConfiguration.UUTTypeID, CalRecord.UUTConfiguration.ID) == false)
            {
                CalRecord.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>();

                var pInfo = CalRecord.UUTInfo as PressureTransmitterInfo;
                pInfo.UUTType = CalRecord.UUTConfiguration.CurrentUUTType;
                pInfo.WorkMeidum = WorkMediumList.FirstOrDefault();
                pInfo.Range.Down.P = 0;
                pInfo.Range.Down.Unit = PressureUnit.kPa;
                pInfo.Range.Up.P = 100;
                pInfo.Range.Up.Unit = PressureUnit.kPa;
                pInfo.Range.Unit = pInfo.Range.Down.Unit;
                pInfo.Accuracy = new PressureAccuracy();
                pInfo.Accuracy.Type = AccuracyTypeList.FirstOrDefault();

                pInfo.Accuracy.FSPercent = 0.1;

                pInfo.Accuracy.Grade = AccuracyGradeList.FirstOrDefault();
                pInfo.EstimatedAccuracy = 1;
                pInfo.SensorType = PressureSensorTypeList.FirstOrDefault();
                pInfo.TransmitterType = TransmitterTypeList.FirstOrDefault();
                pInfo.TransferFunction = TransferFunctionList.FirstOrDefault();

                pInfo.OutputSignal = new Signal();
                pInfo.OutputSignal.Type = SignalTypeList[0];
                pInfo.OutputSignal.LRV = 4;
                pInfo.OutputSignal.URV = 20;
                pInfo.OutputSignal.Unit = ElectricSingalUnitStrList.FirstOrDefault();
            }
            // A new record starts with no degrade applied, so there is no original accuracy for
            // Cancel Degrade to restore.
            var p = CalRecord.UUTInfo as PressureTransmitterInfo;
            p.OriginalAccuracy = null;

            // Industry norms are copied from the UUT configuration into serializable form; the
            // first one, when any exist, supplies the record's norm code and name.
            CalRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
            for (int i = 0; i < CalRecord.UUTConfiguration.IndustryNorms.Count; i++)
            {
                SerializableIndustryNorm sbasei = new SerializableIndustryNorm(CalRecord.UUTConfiguration.IndustryNorms.ToList()[i]);
                CalRecord.CalibrationInfo.IndustryNormList.Add(sbasei);
            }


            if (CalRecord.CalibrationInfo.IndustryNormList != null && CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                CalRecord.CalibrationInfo.IndustryNormCode = CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                CalRecord.CalibrationInfo.IndustryNormName = CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }

            // The record number is derived from the calibration and UUT info, so it runs after the
            // norm fields are set.
            SetRecordNo(CalRecord.CalibrationInfo, CalRecord.UUTInfo);

            // A new record starts with an empty certificate number.
            CalRecord.CalibrationInfo.CertificateNo = "";

            //预设现场校准周期功能
            InitializeCalibrationInterval();


            CalRecord.CalibrationInfo.CalibrationDate = DateTime.Now;
            CalRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();

            // The due date is computed from today's calibration date, the interval value cast to
            // int (so 12.9 becomes 12) and the interval type object, after
            // InitializeCalibrationInterval has set both.
            CalRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime
                (CalRecord.CalibrationInfo.CalibrationDate,
                (int)CalRecord.CalibrationInfo.CalIntervalValue,
                CalRecord.CalibrationInfo.CalIntervalDateTypeObject);

            // Verification, audit and upload fields are reset so a new record carries no workflow
            // state from any data loaded above.
            CalRecord.CalibrationInfo.VerificationDate = null;

            CalRecord.CalibrationInfo.ReceivedDate = CalRecord.UUTInfo.ReceivedDate;

            GlobalDAO.GetEnvironmentInfo(CalRecord.CalibrationInfo);

            // The logged-in user becomes the verifier, and the default laboratory below is looked
            // up for that same user.
            CalRecord.CalibrationInfo.Verifier = GlobalParam.Instance.LoginUser.FullName;

            CalRecord.CalibrationInfo.Auditor = null;
            CalRecord.CalibrationInfo.AuditStatus = null;
            CalRecord.CalibrationInfo.UploadStatus = null;
            CalRecord.CalibrationInfo.UploadDate = null;

            CalRecord.CalibrationInfo.LabInfo = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);
            // The item configuration is a new collection holding the UUT configuration's items, so
            // adding or removing items in it leaves the configuration's own list unchanged.
            CalRecord.CalibrationInfo.CalibrationItemConfig = new ObservableCollection<CalibrationItem>(CalRecord.UUTConfiguration.CalibrationItemList);

            CalRecord.CalibrationInfo.BusinessType = BusinessType.Calibration;
            CalRecord.CalibrationInfo.CalFee = CalRecord.UUTInfo.CalFee;

            // The first instance is replaced at once by InitializeData with initialAllInfo true,
            // which builds another one from a freshly computed profile and sets the decimal
            // digits. Only the as-found set is created here.
            CalRecord.AsFoundData = new ISO17025_PressureTransmitter_TestData(CalRecord.UUTInfo as PressureTransmitterInfo, CalRecord.TestConfiguration.Profile as PressureCalibrationProfile, GlobalParam.Instance.PressureTransmitter.Accuracy);
            CalRecord.AsFoundData.DataType = TestDataType.AsFound;

            CalRecord.AsFoundData = InitializeData(CalRecord.AsFoundData, true);

            // Helper commands get the record as it now stands, including the new as-found data.
            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, CalRecord, View);
            ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageTestDataCommand = new ManageTestDataCommandTM(this);
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ISO_NEWTRANSMITTERGAUGECALRECORD");

            // Whether or not last-time data was loaded, medium, sensor type and accuracy are set
            // to the first list entries here; the accuracy becomes the first type at 1 % FS,
            // replacing the 0.1 value written above.
            var pti = CalRecord.UUTInfo as PressureTransmitterInfo;
            if (WorkMediumList != null && WorkMediumList.Count > 0)
            {
                pti.WorkMeidum = WorkMediumList[0];
            }
            if (PressureSensorTypeList != null && PressureSensorTypeList.Count > 0)
            {
                pti.SensorType = PressureSensorTypeList[0];
            }
            if (AccuracyTypeList != null && AccuracyTypeList.Count > 0)
            {
                pti.Accuracy = new PressureAccuracy() { Type = AccuracyTypeList[0], FSPercent = 1 };
            }

            // Resolution is recomputed from the range after the range and accuracy are final.
            pti.GetResolution();

            // Transmitter type, transfer function and output signal are filled only when still
            // null, so values loaded from last-time data are kept; the output default is 4 to 20
            // with the first electric unit.
            if (TransmitterTypeList != null && TransmitterTypeList.Count > 0)
            {
                if (pti.TransmitterType == null)
                    pti.TransmitterType = TransmitterTypeList[0];
            }
            if (TransferFunctionList != null && TransferFunctionList.Count > 0)
            {
                if (pti.TransferFunction == null)
                {
                    pti.TransferFunction = TransferFunctionList[0];
                }
            }
            if (SignalTypeList != null && SignalTypeList.Count > 0)
            {
                if (pti.OutputSignal == null)
                {
                    pti.OutputSignal = new Signal();
                    pti.OutputSignal.Type = SignalTypeList[0];
                    pti.OutputSignal.LRV = 4;
                    pti.OutputSignal.URV = 20;
                    if (ElectricSingalUnitStrList != null && ElectricSingalUnitStrList.Count > 0)
                        pti.OutputSignal.Unit = ElectricSingalUnitStrList[0];
                }
            }
        }

        /// <summary>
        /// Reads from the record argument because it runs before CalRecord is replaced;
        /// AccuracyTypeList depends on that record's UUT configuration.
        /// </summary>
        private void InitializeAccuracyList(CalibrationRecord record)
        {
            AccuracyTypeList = record.UUTConfiguration.GetAccuracyTypeList();

            AccuracyGradeList = ASMEGradeType.GetAllGradeTypes();
        }

        /// <summary>
        /// Opens a saved record for editing. Older test data is converted to the ISO form, units
        /// are restored from their stored strings, stored choices are matched to list items by ID,
        /// both data sets are recalculated, and the helper commands are rebuilt. IsNew becomes
        /// false, so later selection changes do not rebuild the test data.
        /// </summary>
        public override void CreateByCalibrationRecord(CalibrationRecord record)
        {
            IsNew = false;
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ISO_EDITTRANSMITTERGAUGECALRECORD");

            // The condition is true whenever the data is non-null, so any existing data set goes
            // through the transform helper.
            if (record.AsFoundData != null || record.AsFoundData is PressureTransmitter_TestData)
            {
                record.AsFoundData = TestDataToISODataTransferHelper.GetTransformTestData(record.AsFoundData);
            }
            if (record.AsLeftData != null || record.AsLeftData is PressureTransmitter_TestData)
            {
                record.AsLeftData = TestDataToISODataTransferHelper.GetTransformTestData(record.AsLeftData);
            }

            InitializeAccuracyList(record);
            base.CalRecord = record;

            var pInfo = CalRecord.UUTInfo as PressureTransmitterInfo;
            // Range units are rebuilt from their SUnit strings, and the range's own unit follows
            // the lower bound, so a 0 kPa to 1 MPa pair reports kPa.
            pInfo.Range.Down.Unit = Unit.GetUnit(pInfo.Range.Down.SUnit);
            pInfo.Range.Up.Unit = Unit.GetUnit(pInfo.Range.Up.SUnit);
            pInfo.Range.Unit = pInfo.Range.Down.Unit;

            if (string.IsNullOrEmpty(pInfo.WorkMeidum))
                pInfo.WorkMeidum = WorkMediumList[0];

            // A stored UnPass result shows the degrade button, and a stored original accuracy
            // means a degrade was kept earlier, so its cancel button is shown too.
            if (CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.UnPass)
            {
                IsShowDegrade = true;
            }
            if (pInfo.OriginalAccuracy != null)
            {
                IsShowCancelDegrade = true;
            }
            // Full-span accuracy enables the degrade list editor, matching what
            // AccuracySelectionChanged does for that type.
            if (pInfo.Accuracy.Type == AccuracyType.FullSpan)
            {
                IsShowSetDegradeList = true;
            }

            // Each loop swaps the stored object for the list item with the same ID so later
            // comparisons against list items match; when nothing matches, the stored object stays
            // as it is.
            for (int i = 0; i < TransferFunctionList.Count; i++)
            {
                if (pInfo.TransferFunction.ID == TransferFunctionList[i].ID)
                {
                    pInfo.TransferFunction = TransferFunctionList[i];
                    break;
                }
            }
            for (int j = 0; j < SignalTypeList.Count; j++)
            {
                if (pInfo.OutputSignal.Type.ID == SignalTypeList[j].ID)
                {
                    pInfo.OutputSignal.Type = SignalTypeList[j];
                    break;
                }
            }
            // A record saved without a HART process item defaults to the loop item.
            if (pInfo.HARTProcessItem == null)
            {
                pInfo.HARTProcessItem = HARTProcessItemList.Where(t => t.ID == HART.LOOP.ID).FirstOrDefault();
            }
            for (int k = 0; k < PressureSensorTypeList.Count; k++)
            {
                if (pInfo.SensorType.TypeID == PressureSensorTypeList[k].TypeID)
                {
                    pInfo.SensorType = PressureSensorTypeList[k];
                    break;
                }
            }

            // The transmitter type list is rebuilt from the record's UUT type before the stored
            // transmitter type is matched against it.
            TransmitterTypeList = UUTTypeHelper.GetUUTType(CalRecord.UUTInfo.UUTType.UUTTypeID).SubUUTTypeList;
            for (int h = 0; h < TransmitterTypeList.Count; h++)
            {
                if (pInfo.TransmitterType.UUTTypeID == TransmitterTypeList[h].UUTTypeID)
                {
                    pInfo.TransmitterType = TransmitterTypeList[h];
                    break;
                }
            }

            if (CalRecord.CalibrationInfo.IndustryNormList != null && CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                CalRecord.CalibrationInfo.IndustryNormCode = CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                CalRecord.CalibrationInfo.IndustryNormName = CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }

            // Each data set gets the current UUT info before recalculating; as-left runs second,
            // so when both exist its result is the one left in CalibrationResult.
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

            // Commands are rebuilt because CalRecord was replaced above.
            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, CalRecord, View);
            ManageTestDataCommand = new ManageTestDataCommandTM(this);

            // The export image option is shown when at least one point has an image and the global
            // image flag is on, checked through HasImage.
            ISO17025_PressureTransmitter_TestData testdataAF = CalRecord.AsFoundData as ISO17025_PressureTransmitter_TestData;
            if (testdataAF != null)
            {
                IsShowAsFoundExportReadingImage = testdataAF == null ? false : testdataAF.PressureData.Any(t => HasImage(t));
            }

            ISO17025_PressureTransmitter_TestData testdataAL = CalRecord.AsLeftData as ISO17025_PressureTransmitter_TestData;
            if (testdataAL != null)
            {
                IsShowAsLeftExportReadingImage = testdataAL == null ? false : testdataAL.PressureData.Any(t => HasImage(t));
            }
        }

        /// <summary>
        /// Runs on activation for new and loaded records alike. Stored choices are rebound to list
        /// items by ID through FirstOrDefault, so an ID missing from a list leaves that choice
        /// null. Views for accuracy, transmitter and HART are refreshed without rebuilding data,
        /// then the base load, a validation check, the supply list and the supply type follow.
        /// </summary>
        public override void FormLoad()
        {
            var pInfo = CalRecord.UUTInfo as PressureTransmitterInfo;
            if (string.IsNullOrEmpty(pInfo.WorkMeidum))
                pInfo.WorkMeidum = WorkMediumList.FirstOrDefault();
            var pti = CalRecord.UUTInfo as PressureTransmitterInfo;
            if (pti != null)
            {
                pti.Accuracy.Type = AccuracyTypeList.Where(t => t.TypeID == pti.Accuracy.Type.TypeID).FirstOrDefault();
                pti.SensorType = PressureSensorTypeList.Where(t => t.TypeID == pti.SensorType.TypeID).FirstOrDefault();
                pti.TransferFunction = TransferFunctionList.Where(t => t.ID == pti.TransferFunction.ID).FirstOrDefault();
                pti.TransmitterType = TransmitterTypeList.Where(t => t.UUTTypeID == pti.TransmitterType.UUTTypeID).FirstOrDefault();
                pti.HARTProcessItem = HARTProcessItemList.Where(t => t.ID == pti.HARTProcessItem.ID).FirstOrDefault();
                pti.OutputSignal.Type = SignalTypeList.Where(t => t.ID == pti.OutputSignal.Type.ID).FirstOrDefault();
            }

            // A missing accuracy is created as the first type at 1 % FS; an existing one keeps its
            // percent and only has its type rebound.
            if (AccuracyTypeList != null && AccuracyTypeList.Count > 0)
            {
                if (pInfo.Accuracy == null)
                    pInfo.Accuracy = new PressureAccuracy() { Type = AccuracyTypeList[0], FSPercent = 1 };
                else
                    pInfo.Accuracy.Type = AccuracyTypeList.Where(t => t.TypeID == pInfo.Accuracy.Type.TypeID).FirstOrDefault();
            }

            if (PressureSensorTypeList != null && PressureSensorTypeList.Count > 0)
            {
                if (pInfo.SensorType == null)
                    pInfo.SensorType = PressureSensorTypeList[0];
                else
                    pInfo.SensorType = PressureSensorTypeList.Where(t => t.TypeID == pInfo.SensorType.TypeID).FirstOrDefault();
            }

            // The has-value flags follow whether each data set exists, and each existing set
            // receives the current calibration items.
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
            // Passing false keeps these refreshes from rebuilding test data while a record is
            // merely being shown.
            AccuracySelectionChanged(false);
            TransmitterTypeSelectionChanged(false);
            HARTProcessItemSelectionChanged(false);


            base.FormLoad();

            string errorMessage = string.Empty;
            // When the inputs fail either check, the result is reset to InCalibration instead of
            // keeping a stored pass or fail.
            if (!ValidBeforeCalculation() || !this.ValidBaseInfo(ref errorMessage))
            {
                CalRecord.CalibrationInfo.CalibrationResult = CalibrationRecordTestItemStatus.InCalibration;
            }

            // Runs before the supply type is mapped because it decides which supply list is
            // current.
            OutputSignalUnitSelectionChanged();

            // The stored supply type is matched by ID in the current list; if it is not present
            // there, or was null, the first entry is used.
            if (pti.PressureTransimitterPowerSupplyType == null)
                pti.PressureTransimitterPowerSupplyType = SupplyTypeList.FirstOrDefault();
            else
            {
                pti.PressureTransimitterPowerSupplyType = SupplyTypeList.FirstOrDefault(t => t.ID == pti.PressureTransimitterPowerSupplyType.ID);
                if (pti.PressureTransimitterPowerSupplyType == null)
                {
                    pti.PressureTransimitterPowerSupplyType = SupplyTypeList.FirstOrDefault();
                }
            }
        }

        /// <summary>
        /// For custom accuracy the segments must cover exactly the range: with a 0 to 100 range,
        /// segments 0 to 40 and 40 to 100 pass, while 10 to 100 returns false before any
        /// calculation. For other types IsShowDegrade is set from the as-left data when present,
        /// otherwise from the as-found data.
        /// </summary>
        public override bool Calculate(bool isShowMessage)
        {
            var pInfo = CalRecord.UUTInfo as PressureTransmitterInfo;
            if (pInfo.Accuracy.Type == AccuracyType.Custom)
            {
                if (pInfo.Range.Down.P != pInfo.Accuracy.SegmentAccuracy.AccuracyItems.Min(item => item.RangeMin)
                    || pInfo.Range.Up.P != pInfo.Accuracy.SegmentAccuracy.AccuracyItems.Max(item => item.RangeMax))
                {
                    if (isShowMessage)
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_UUT_CUSTOMACCURACYNOTMATCHRANGE"));

                    return false;
                }
            }

            // The base calculation runs first because GetIsDataCalcPass reads the values it
            // computes.
            bool result = base.Calculate(isShowMessage);

            // Custom accuracy leaves IsShowDegrade unchanged here; AccuracySelectionChanged turns
            // it off for that type.
            if (pInfo.Accuracy.Type != AccuracyType.Custom)
            {
                ISO17025_PressureTransmitter_TestData pptd;
                if (CalRecord.AsLeftData != null)
                {
                    pptd = CalRecord.AsLeftData as ISO17025_PressureTransmitter_TestData;
                }
                else
                {
                    pptd = CalRecord.AsFoundData as ISO17025_PressureTransmitter_TestData;
                }
                IsShowDegrade = !pptd.GetIsDataCalcPass();
            }

            return result;
        }

        /// <summary>
        /// Relaxes the accuracy until the data passes, saving the original into OriginalAccuracy
        /// first so CancelDegradeNotSave can restore it. For grade type, one step is tried: with
        /// grades [G1, G2, G3] and G2 current, the grade becomes G3; when the grade is already last
        /// or not in the list, it is unchanged and only recalculated.
        /// </summary>
        public override void Degrade()
        {
            var pInfo = CalRecord.UUTInfo as PressureTransmitterInfo;
            if (pInfo.Accuracy.Type == AccuracyType.Grade)
            {
                pInfo.OriginalAccuracy = new PressureAccuracy();
                pInfo.OriginalAccuracy.Grade = pInfo.Accuracy.Grade;
                for (int i = 0; i < AccuracyGradeList.Count - 1; i++)
                {
                    if (pInfo.Accuracy.Grade == AccuracyGradeList[i])
                    {
                        pInfo.Accuracy.Grade = AccuracyGradeList[i + 1];
                        break;
                    }
                }
                // Calculate(false) sets IsShowDegrade; false means the data now passes with the
                // relaxed accuracy.
                Calculate(false);
                if (!IsShowDegrade)
                {
                    IsShowCancelDegrade = true;
                    // The user confirms the new accuracy. Any answer other than Yes restores the
                    // original and returns; Yes keeps the relaxed accuracy and OriginalAccuracy,
                    // clears IsShowDegrade and runs the base CancelDegrade.
                    if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                        string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADESUCCESS"), pInfo.Accuracy)) != MessageBoxResult.Yes)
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

            // Full-span percentages come from a new YLBSetDegradeListViewModel, and each pass
            // recalculates and stops at the first result that passes.
            if (pInfo.Accuracy.Type == AccuracyType.FullSpan)
            {
                YLBSetDegradeListViewModel YSDLvm = new YLBSetDegradeListViewModel();
                pInfo.OriginalAccuracy = new PressureAccuracy();
                pInfo.OriginalAccuracy.FSPercent = pInfo.Accuracy.FSPercent;
                // Example with steps [0.05, 0.1, 0.25, 0.5] and FS 0.1: i=0 sets 0.1, i=1 sets
                // 0.25, i=2 sets 0.5, and the loop ends at Count-1. A step whose entry exceeds the
                // current percent leaves it unchanged but still recalculates.
                for (int i = 0; i < YSDLvm.TransmitterAccuracyList.Count - 1; i++)
                {
                    if (pInfo.Accuracy.FSPercent >= YSDLvm.TransmitterAccuracyList[i])
                    {
                        pInfo.Accuracy.FSPercent = YSDLvm.TransmitterAccuracyList[i + 1];
                    }
                    Calculate(false);
                    if (!IsShowDegrade)
                    {
                        IsShowCancelDegrade = true;
                        // The accuracy text has "±(" and ")" removed before it is put into the
                        // success message.
                        if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                            string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADESUCCESS"), pInfo.Accuracy.ToString().Replace("±(", "").Replace(")", ""))) != MessageBoxResult.Yes)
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

            // Reached when no step passes or the type is neither grade nor full span; the failure
            // message is shown and the accuracy restored.
            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADEFAILED"));
            CancelDegradeNotSave();
        }

        /// <summary>
        /// Restores and recalculates here first, then runs the base cancel handling.
        /// </summary>
        public override void CancelDegrade()
        {
            CancelDegradeNotSave();
            base.CancelDegrade();
        }

        /// <summary>
        /// Puts back the full-span percent or grade from OriginalAccuracy, clears it, hides the
        /// cancel button and recalculates. For those two types OriginalAccuracy must be set when
        /// this runs, as Degrade does before changing anything.
        /// </summary>
        private void CancelDegradeNotSave()
        {
            var pInfo = CalRecord.UUTInfo as PressureTransmitterInfo;
            if (pInfo.Accuracy.Type == AccuracyType.FullSpan)
            {
                pInfo.Accuracy.FSPercent = pInfo.OriginalAccuracy.FSPercent;
            }
            if (pInfo.Accuracy.Type == AccuracyType.Grade)
            {
                pInfo.Accuracy.Grade = pInfo.OriginalAccuracy.Grade;
            }
            pInfo.OriginalAccuracy = null;
            IsShowCancelDegrade = false;
            Calculate(false);
        }

        /// <summary>
        /// Opens the editor for the full-span steps that Degrade reads through its own
        /// YLBSetDegradeListViewModel.
        /// </summary>
        public override void SetDegradeList()
        {
            YLBSetDegradeListViewModel YSDLvm = new YLBSetDegradeListViewModel();
            var dialog = _uiVisualizer.ShowDialog("Cal2UI_PressureDataProgram_ISO17025_YLBDataProgramSetDegradeListView", YSDLvm);
        }

        /// <summary>
        /// After the base reset, the transmitter type is reapplied with a full rebuild, calibration
        /// items are pushed into both data sets, and both degrade buttons are hidden.
        /// </summary>
        public override void NewCalibration()
        {
            base.NewCalibration();

            PressureSensorTypeSelectionChanged();
            TransmitterTypeSelectionChanged(true);

            InitialTestItem(CalRecord.AsLeftData);
            InitialTestItem(CalRecord.AsFoundData);

            IsShowDegrade = false;
            IsShowCancelDegrade = false;
        }


        /// <summary>
        /// The dialog edits a clone of the as-left profile, or of the as-found profile when there
        /// is no as-left data, so cancelling leaves the stored profiles untouched; at least one
        /// data set must exist.
        /// </summary>
        public override void NewCalibrationProfile()
        {
            CalibrationProfileBase p = new PressureTransmitterCalibrationProfile();
            if (CalRecord.AsLeftData != null)
            {
                p = CalRecord.AsLeftData.Profile.Clone() as PressureTransmitterCalibrationProfile;
            }
            else
            {
                p = CalRecord.AsFoundData.Profile.Clone() as PressureTransmitterCalibrationProfile;
            }

            if (CalRecord.UUTInfo == null)
                return;
            var u = CalRecord.UUTInfo.ConvertToUUT();
            bool isEnableSelect = true;
            // Point selection in the profile dialog is disabled once the record has a Pass or
            // UnPass result.
            if (CalRecord.CalibrationInfo != null && CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.Pass
                || CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.UnPass)
                isEnableSelect = false;

            UUTCalProfileHelper helper = new UUTCalProfileHelper(u, p, true, isEnableSelect, MyViewWindow);
            // A cancelled dialog returns without changing any profile.
            if (!helper.IsOK)
                return;
            p = helper.Profile;
            // Changing the profile marks the record as not yet calculated.
            CalRecord.CalibrationInfo.IsCalculation = false;
            // Both data sets receive the same profile object and are bound again, then the chart
            // is refreshed.
            if (CalRecord.AsLeftData != null)
            {
                CalRecord.AsLeftData.Profile = p;
                InitilizeProfile(CalRecord.AsLeftData);
            }
            if (CalRecord.AsFoundData != null)
            {
                CalRecord.AsFoundData.Profile = p;
                InitilizeProfile(CalRecord.AsFoundData);

            }

            RefreshErrorLineData();
        }

        /// <summary>
        /// The dialog edits CalibrationItemList with the current edit permission; on OK,
        /// InitialTestItem rebuilds the list from the record's item config and hands it to both
        /// data sets.
        /// </summary>
        public void EditCalibrationItemsProfile()
        {
            EditCalibrationItemListViewModel p = new EditCalibrationItemListViewModel(CalibrationItemList, IsEnableEdit);

            bool? dialogReuslt = _uiVisualizer.ShowDialog("Cal2UI_CalibrationItemSettingsView", p, MyViewWindow);

            if (dialogReuslt.HasValue && dialogReuslt.Value == true)
            {
                InitialTestItem(CalRecord.AsLeftData);
                InitialTestItem(CalRecord.AsFoundData);
            }
        }

        /// <summary>
        /// Succeeds only for ISO 17025 transmitter test data; other test data types give false.
        /// </summary>
        public override bool BindingTestItemWithCode(TestDataBase testDataBase)
        {
            ISO17025_PressureTransmitter_TestData testData = testDataBase as ISO17025_PressureTransmitter_TestData;
            if (testData == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The dialog title depends on whether the UUT info is new.
        /// </summary>
        private void CustomAccuracy()
        {
            string title = string.Empty;
            if (CalRecord.UUTInfo.IsNew)
                title = LanguageHelper.Instance.GetString("LANG_UUT_TESTCONFIGURATION_NEWCUSTOMACCURACY");
            else
                title = LanguageHelper.Instance.GetString("LANG_UUT_TESTCONFIGURATION_EDITCUSTOMACCURACY");

            var pInfo = CalRecord.UUTInfo as PressureTransmitterInfo;
            // The current segments are kept so a cancelled dialog can put them back.
            var oldSegmentAccuracy = pInfo.Accuracy.SegmentAccuracy;
            NewCustomAccuracyViewModel vm = new NewCustomAccuracyViewModel(pInfo) { Title = title };

            bool? dialogReuslt = _uiVisualizer.ShowDialog("Cal2UI_TestConfiguration_NewCustomAccuracyView", vm);

            // When the dialog result is not accepted, the old segmented accuracy is kept. When
            // accepted, the dialog's segments are copied and the UUT info is handed again to each
            // data set.
            if (!dialogReuslt.HasValue || !dialogReuslt.Value)
            {
                pInfo.Accuracy.SegmentAccuracy = oldSegmentAccuracy;
            }
            else
            {
                pInfo.Accuracy.SegmentAccuracy = vm.UUT.Accuracy.SegmentAccuracy;
                if (CalRecord.AsFoundData != null)
                    CalRecord.AsFoundData.UUTInfo = CalRecord.UUTInfo;
                if (CalRecord.AsLeftData != null)
                    CalRecord.AsLeftData.UUTInfo = CalRecord.UUTInfo;
            }
        }

        /// <summary>
        /// An electric output is fixed to 4 to 20 mA; any other type mirrors the range, so 0 to 1.6
        /// MPa gives LRV 0, URV 1.6 and the range unit's name. The test data is not rebuilt here.
        /// </summary>
        private void SignalTypeSelectionChanged()
        {
            var pInfo = CalRecord.UUTInfo as PressureTransmitterInfo;
            if (pInfo == null)
                return;
            if (pInfo.OutputSignal.Type == null)
                return;
            if (pInfo.OutputSignal.Type.ID == SignalType.ElectricSignal.ID)
            {
                IsElectricSingal = true;
                pInfo.OutputSignal.LRV = 4;
                pInfo.OutputSignal.URV = 20;
                pInfo.OutputSignal.Unit = "mA";
            }
            else
            {
                IsElectricSingal = false;
                pInfo.OutputSignal.LRV = pInfo.Range.Down.P;
                pInfo.OutputSignal.URV = pInfo.Range.Up.P;
                pInfo.OutputSignal.Unit = pInfo.Range.Unit.Name;
            }
            UUTUnitString = pInfo.OutputSignal.Unit;
        }

        /// <summary>
        /// The command form always rebuilds the test data with full info.
        /// </summary>
        private void TransmitterTypeSelectionChanged()
        {
            TransmitterTypeSelectionChanged(true);
        }

        /// <summary>
        /// Chooses the flags and output signal by transmitter type ID and, when asked, rebuilds the
        /// test data with full info.
        /// </summary>
        private void TransmitterTypeSelectionChanged(bool isReDoInitializeTestData)
        {
            if (CalRecord == null)
                return;
            var pInfo = CalRecord.UUTInfo as PressureTransmitterInfo;
            if (pInfo == null)
                return;
            if (pInfo.TransmitterType == null)
                return;
            // The stored type is rebound to the list item with the same UUTTypeID before its ID is
            // compared.
            pInfo.TransmitterType = TransmitterTypeList.Where(t => t.UUTTypeID == pInfo.TransmitterType.UUTTypeID).FirstOrDefault();
            // For type 10030010 the output signal keeps its values and defaults to electric when
            // unset; IsElectricSingal is true only when the type is the SignalType.ElectricSignal
            // object itself.
            if (pInfo.TransmitterType.UUTTypeID == 10030010)
            {
                IsCommonTransmitter = true;
                IsHARTDevice = false;
                if (pInfo.OutputSignal.Type == null)
                {
                    pInfo.OutputSignal.Type = SignalType.ElectricSignal;
                }
                UUTUnitString = pInfo.OutputSignal.Unit;
                IsElectricSingal = pInfo.OutputSignal.Type == SignalType.ElectricSignal ? true : false;
            }
            else if (pInfo.TransmitterType.UUTTypeID == 10030020)
            {
                // For type 10030020 the HART flags are set and the HART process item then decides
                // the output signal.
                IsCommonTransmitter = false;
                IsHARTDevice = true;
                HARTProcessItemSelectionChanged(isReDoInitializeTestData);
            }
            else
            {
                // Every other type gets a pressure output that mirrors the range and its unit.
                IsCommonTransmitter = false;
                IsHARTDevice = false;
                pInfo.OutputSignal.Type = SignalType.Pressure;
                pInfo.OutputSignal.LRV = pInfo.Range.Down.P;
                pInfo.OutputSignal.URV = pInfo.Range.Up.P;
                pInfo.OutputSignal.Unit = pInfo.Range.Unit.Name;
                UUTUnitString = pInfo.Range.Unit.Name;
                IsElectricSingal = false;
                UUTUnitString = pInfo.Range.Unit.Name;
            }

            if (isReDoInitializeTestData)
            {
                RedoInitializeTestData(true);
            }
        }

        /// <summary>
        /// Called from NewCalibration.
        /// </summary>
        private void PressureSensorTypeSelectionChanged()
        {
        }

        /// <summary>
        /// A resolution change keeps the existing readings: InitializeData with false only updates
        /// data type, digits, accuracy grades and result.
        /// </summary>
        private void ResolutionSelectionChanged()
        {
            RedoInitializeTestData(false);
        }

        /// <summary>
        /// Resolution is recomputed from the new range, a non-electric output follows the range,
        /// and the test data is rebuilt in full because set points depend on the range.
        /// </summary>
        private void RangeTextChanged()
        {
            var pInfo = CalRecord.UUTInfo as PressureTransmitterInfo;

            pInfo.GetResolution();
            if (IsElectricSingal == false)
            {
                pInfo.OutputSignal.LRV = pInfo.Range.Down.P;
                pInfo.OutputSignal.URV = pInfo.Range.Up.P;
                pInfo.OutputSignal.Unit = pInfo.Range.Unit.Name;
                UUTUnitString = pInfo.Range.Unit.Name;
            }
            RedoInitializeTestData(true);
        }

        /// <summary>
        /// The range unit follows the lower bound's unit string, Resolution is assigned its own
        /// value so its setter runs again, and a non-electric output follows the range. No test
        /// data is rebuilt here.
        /// </summary>
        private void RangeUnitSelectionChanged()
        {
            var pInfo = CalRecord.UUTInfo as PressureTransmitterInfo;
            pInfo.Range.Unit = Unit.GetUnit(pInfo.Range.Down.SUnit);
            pInfo.Resolution = pInfo.Resolution;
            if (IsElectricSingal == false)
            {
                pInfo.OutputSignal.LRV = pInfo.Range.Down.P;
                pInfo.OutputSignal.URV = pInfo.Range.Up.P;
                pInfo.OutputSignal.Unit = pInfo.Range.Unit.Name;
                UUTUnitString = pInfo.Range.Unit.Name;
            }
        }

        /// <summary>
        /// The command form always rebuilds the test data afterwards.
        /// </summary>
        private void AccuracySelectionChanged()
        {
            AccuracySelectionChanged(true);
        }

        /// <summary>
        /// An Unknow type, or one not in AccuracyTypeList, falls back to the first entry; otherwise
        /// the type is rebound to the list item with the same TypeID.
        /// </summary>
        private void AccuracySelectionChanged(bool isReDoInitializeTestData)
        {
            var pgi = CalRecord.UUTInfo as PressureTransmitterInfo;
            if (pgi.Accuracy.Type == AccuracyType.Unknow || !AccuracyTypeList.Contains(pgi.Accuracy.Type))
                pgi.Accuracy.Type = AccuracyTypeList.FirstOrDefault();
            else
                pgi.Accuracy.Type = AccuracyTypeList.Where(t => t.TypeID == pgi.Accuracy.Type.TypeID).FirstOrDefault();

            if (pgi.Accuracy.Type == AccuracyType.FullSpan)
            {
                AccuracyOne = Visibility.Visible;
                AccuracyThree = AccuracyTwo = Visibility.Hidden;
                IsShowSetDegradeList = true;
            }
            else if (pgi.Accuracy.Type == AccuracyType.Grade)
            {
                // A grade is normalised the same way against AccuracyGradeList.
                if (pgi.Accuracy.Grade == ASMEGradeType.Unknow || !AccuracyGradeList.Contains(pgi.Accuracy.Grade))
                    pgi.Accuracy.Grade = AccuracyGradeList.FirstOrDefault();
                else
                    pgi.Accuracy.Grade = AccuracyGradeList.Where(t => t.TypeID == pgi.Accuracy.Grade.TypeID).FirstOrDefault();

                AccuracyThree = AccuracyOne = Visibility.Hidden;
                AccuracyTwo = Visibility.Visible;
                IsShowSetDegradeList = false;
            }
            else if (pgi.Accuracy.Type == AccuracyType.Custom)
            {
                // Custom accuracy hides the degrade button because Degrade has no custom branch.
                AccuracyTwo = AccuracyOne = Visibility.Hidden;
                AccuracyThree = Visibility.Visible;
                IsShowSetDegradeList = false;
                IsShowDegrade = false;
            }

            // The display text is refreshed after type and grade may have changed.
            pgi.AccuracyStr = pgi.Accuracy.ToString();

            // Only digits, grades and status are refreshed here; the readings are kept.
            if (isReDoInitializeTestData)
            {
                RedoInitializeTestData(false);
            }
        }

        /// <summary>
        /// Output signal bounds feed the test data, so they trigger a full rebuild.
        /// </summary>
        private void OutputSignalTextChanged()
        {
            RedoInitializeTestData(true);
        }

        /// <summary>
        /// Does nothing until the record has test data; then sets the unit text and picks the
        /// supply list for the output unit.
        /// </summary>
        private void OutputSignalUnitSelectionChanged()
        {
            if (CalRecord == null || CalRecord.TestData == null)
                return;
            var pInfo = CalRecord.UUTInfo as PressureTransmitterInfo;
            UUTUnitString = pInfo.OutputSignal.Unit;
            // The unit is compared with "mA" exactly, so other spellings take the non-mA branch.
            if (pInfo.OutputSignal.Unit == "mA")
            {
                SupplyTypeList = PressureTransmitterSupplyType.GetAllType();
            }
            else
            {
                SupplyTypeList = PressureTransmitterSupplyType.GetAllTypeWithoutLoop();
                // Outside mA, a missing supply type or TwoWithPowerSuppluy is replaced by the
                // first entry of the smaller list.
                if (pInfo.PressureTransimitterPowerSupplyType == null
                    || pInfo.PressureTransimitterPowerSupplyType == PressureTransmitterSupplyType.TwoWithPowerSuppluy)
                {
                    pInfo.PressureTransimitterPowerSupplyType = SupplyTypeList.FirstOrDefault();
                }
            }

            RedoInitializeTestData(false);
        }

        private void HARTProcessItemSelectionChanged()
        {
            HARTProcessItemSelectionChanged(true);
        }

        /// <summary>
        /// AO and LOOP give a 4 to 20 mA output, PV mirrors the pressure range, and Percent gives 0
        /// to 100 with the unit "%" under the electric type; any other item leaves the output
        /// unchanged.
        /// </summary>
        private void HARTProcessItemSelectionChanged(bool isReDoInitializeTestData)
        {
            if (!IsHARTDevice)
                return;
            var pInfo = CalRecord.UUTInfo as PressureTransmitterInfo;
            if (pInfo.HARTProcessItem == HART.AO || pInfo.HARTProcessItem == HART.LOOP)
            {
                pInfo.OutputSignal.Type = SignalType.ElectricSignal;
                pInfo.OutputSignal.LRV = 4;
                pInfo.OutputSignal.URV = 20;
                pInfo.OutputSignal.Unit = ElectricSignalUnit.mA.Name;
                IsElectricSingal = true;
                UUTUnitString = ElectricSignalUnit.mA.Name;
            }
            else if (pInfo.HARTProcessItem == HART.PV)
            {
                pInfo.OutputSignal.Type = SignalType.Pressure;
                IsElectricSingal = false;
                pInfo.OutputSignal.LRV = pInfo.Range.Down.P;
                pInfo.OutputSignal.URV = pInfo.Range.Up.P;
                pInfo.OutputSignal.Unit = pInfo.Range.Unit.Name;
                UUTUnitString = pInfo.Range.Unit.Name;
            }
            else if (pInfo.HARTProcessItem == HART.Percent)
            {
                pInfo.OutputSignal.Type = SignalType.ElectricSignal;
                IsElectricSingal = true;
                pInfo.OutputSignal.LRV = 0;
                pInfo.OutputSignal.URV = 100;
                pInfo.OutputSignal.Unit = "%";
                UUTUnitString = "%";
            }
            if (isReDoInitializeTestData)
                RedoInitializeTestData(true);
        }

        /// <summary>
        /// Reads the UUT info through CalRecord.TestData, offers the current supply list, and on OK
        /// stores the chosen type and applies its supply value.
        /// </summary>
        private void EditPressureTransimitterPowerSupplyType()
        {
            var pInfo = CalRecord.TestData.UUTInfo as PressureTransmitterInfo;
            PressureTransimitterPowerSupplySelectionViewModel vm = new PressureTransimitterPowerSupplySelectionViewModel(pInfo.PressureTransimitterPowerSupplyType, SupplyTypeList);

            bool? dialogReuslt = _uiVisualizer.ShowDialog("Cal2UI_PowerSupplySelectionView", vm);

            if (dialogReuslt.HasValue && dialogReuslt.Value == true)
            {
                pInfo.PressureTransimitterPowerSupplyType = vm.SelectedSupplyType;
                PressureTransimitterPowerSupplyTypeChanged();
            }
        }
        /// <summary>
        /// TwoWithoutPowerSupply sets 0 V and locks the value, TwoWithPowerSuppluy sets 24 and
        /// locks it, and any other type sets 24 but leaves it editable.
        /// </summary>
        public void PressureTransimitterPowerSupplyTypeChanged()
        {
            if (CalRecord == null || CalRecord.TestData == null)
                return;
            var pInfo = CalRecord.TestData.UUTInfo as PressureTransmitterInfo;
            if (pInfo.PressureTransimitterPowerSupplyType.ID == PressureTransmitterSupplyType.TwoWithoutPowerSupply.ID)
            {
                pInfo.PowerSupplyValue = 0;
                IsEnabledChangePowerValue = false;
            }
            else if (pInfo.PressureTransimitterPowerSupplyType.ID == PressureTransmitterSupplyType.TwoWithPowerSuppluy.ID)
            {
                pInfo.PowerSupplyValue = 24;
                IsEnabledChangePowerValue = false;
            }
            else
            {
                pInfo.PowerSupplyValue = 24;
                IsEnabledChangePowerValue = true;
            }
        }

        /// <summary>
        /// Sets the data type, decimal digits, accuracy grades and result of one test data set;
        /// with initialAllInfo it first replaces the set with a new object, so existing readings
        /// are dropped, and binds the new profile afterwards.
        /// </summary>
        public override TestDataBase InitializeData(TestDataBase data, bool initialAllInfo)
        {
            var pInfo = CalRecord.UUTInfo as PressureTransmitterInfo;
            PressureCalibrationProfile profile = InitializeProfile(pInfo);
            // Must be decided before data is replaced, since the new object is not
            // CalRecord.AsLeftData.
            bool isAsLeftData = data == CalRecord.AsLeftData;

            if (initialAllInfo)
            {
                data = new ISO17025_PressureTransmitter_TestData(pInfo, profile, GlobalParam.Instance.PressureTransmitter.Accuracy);
            }

            if (isAsLeftData)
            {
                data.DataType = TestDataType.AsLeft;
            }
            else
            {
                data.DataType = TestDataType.AsFound;
            }

            data.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(pInfo.Resolution);

            List<int> digitsList = new List<int>();
            // Reference digits are the larger of the range digits and, for a pressure output, the
            // UUT digits plus one: range 2 and UUT 3 give max(2, 4) = 4; an electric output uses
            // the range digits alone.
            int rangeDigits = pInfo.Range.GetRoundDigits(6);
            digitsList.Add(rangeDigits);
            if (pInfo.OutputSignal.Type == SignalType.Pressure)
            {
                int uutDigits = data.UUTDecimalDigits + 1;
                digitsList.Add(uutDigits);
            }
            data.ReferenceDecimalDigits = digitsList.Max();
            data.AccuracyGrades = GlobalParam.Instance.PressureTransmitter.Accuracy;
            data.TestResult = CalibrationRecordTestItemStatus.InCalibration;

            // The profile is bound only after a full rebuild, because a kept set already holds its
            // points.
            if (initialAllInfo)
            {
                InitilizeProfile(data);
            }
            return data;
        }

        /// <summary>
        /// Builds a fresh set of the requested type with the same digit rules as InitializeData,
        /// then binds the profile and the calibration items; accuracy grades are only passed in
        /// through the constructor.
        /// </summary>
        public override TestDataBase NewTestData(TestDataType dataType)
        {
            var pInfo = CalRecord.UUTInfo as PressureTransmitterInfo;
            PressureCalibrationProfile profile = InitializeProfile(pInfo);

            TestDataBase data = new ISO17025_PressureTransmitter_TestData(pInfo, profile, GlobalParam.Instance.PressureTransmitter.Accuracy);
            data.DataType = dataType;
            data.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(pInfo.Resolution);

            List<int> digitsList = new List<int>();
            int rangeDigits = pInfo.Range.GetRoundDigits(6);
            digitsList.Add(rangeDigits);
            if (pInfo.OutputSignal.Type == SignalType.Pressure)
            {
                int uutDigits = data.UUTDecimalDigits + 1;
                digitsList.Add(uutDigits);
            }
            data.ReferenceDecimalDigits = digitsList.Max();
            data.TestResult = CalibrationRecordTestItemStatus.InCalibration;

            InitilizeProfile(data);
            InitialTestItem(data);
            return data;
        }

        /// <summary>
        /// When the record's test data already has a pressure profile, that same object is reused
        /// and its range and points are replaced; otherwise a new symmetric profile is built from
        /// the range.
        /// </summary>
        private PressureCalibrationProfile InitializeProfile(PressureTransmitterInfo pInfo)
        {
            PressureCalibrationProfile profile = new PressureCalibrationProfile();

            if (CalRecord.TestData != null && CalRecord.TestData.Profile != null && CalRecord.TestData.Profile is PressureCalibrationProfile)
            {
                profile = CalRecord.TestData.Profile as PressureCalibrationProfile;
                profile.Range = pInfo.Range;
                profile.Points = profile.AutoDivideSetPoints();
            }
            else
            {
                profile.Range = pInfo.Range;
                profile.DivisionMethod = Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.Symmetric;
                // The number of set points comes from the global transmitter setting, with no
                // negative points.
                profile.SetPointNumber = GlobalParam.Instance.PressureTransmitter.ZeroPointOneAccuracySetPointNumber;
                profile.NegativeSetPointNumber = 0;
                profile.Points = profile.AutoDivideSetPoints();
            }
            return profile;
        }

        protected override void InitilizeProfile(TestDataBase data)
        {
            if (data == null)
                return;

            // Only ISO transmitter data has its profile initialised; the binding step runs in
            // either case.
            ISO17025_PressureTransmitter_TestData testData = data as ISO17025_PressureTransmitter_TestData;
            if (testData != null)
            {
                testData.InitilizeProfile(true);
            }

            InitialBindingPressureData(testData);
        }

        private void InitialTestItem(TestDataBase testdata)
        {
            if (testdata == null) return;

            PressureTransmitterInfo uut = CalRecord.UUTInfo as PressureTransmitterInfo;
            // With no item config, the list is taken from the UUT configuration and the config is
            // stored as a binary serialize and deserialize copy, so the record holds its own item
            // objects.
            if (CalRecord.CalibrationInfo.CalibrationItemConfig == null)
            {
                CalibrationItemList = new ObservableCollection<CalibrationItem>(CalRecord.UUTConfiguration.CalibrationItemList.
                    Where(t => t.ServiceCondition == ServiceConditionType.FirstCalibration));
                CalRecord.CalibrationInfo.CalibrationItemConfig = (ObservableCollection<CalibrationItem>)SerializerFactory.BinaryDeserialize(null, SerializerFactory.BinarySerialize(CalibrationItemList).GetBuffer());
            }
            else
                CalibrationItemList = new ObservableCollection<CalibrationItem>(CalRecord.CalibrationInfo.CalibrationItemConfig.
                    Where(t => t.ServiceCondition == ServiceConditionType.FirstCalibration));

            // An empty result falls back to the UUT configuration and stores a fresh copy as the
            // config.
            if (CalibrationItemList == null || CalibrationItemList.Count <= 0)
            {
                CalibrationItemList = new ObservableCollection<CalibrationItem>(CalRecord.UUTConfiguration.CalibrationItemList.
                    Where(t => t.ServiceCondition == ServiceConditionType.FirstCalibration));
                CalRecord.CalibrationInfo.CalibrationItemConfig = (ObservableCollection<CalibrationItem>)SerializerFactory.BinaryDeserialize(null, SerializerFactory.BinarySerialize(CalibrationItemList).GetBuffer());
            }
            ISO17025_PressureTransmitter_TestData pressuretestdata = testdata as ISO17025_PressureTransmitter_TestData;
            if (pressuretestdata != null)
            {
                // The current UUT info is set on the data before the items are handed over.
                pressuretestdata.UUTInfo = uut;
                pressuretestdata.InitialCalibrationItems(CalibrationItemList);
            }
        }

        /// <summary>
        /// Only a new record is rebuilt; saved records keep their data when selections change.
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

        /// <summary>
        /// Starts from the base result and appends one line for each empty or invalid field; an
        /// empty name plus a NaN range bound adds two lines and returns false.
        /// </summary>
        public override bool ValidBaseInfo(ref string errorMessage)
        {
            bool result = true;

            result = base.ValidBaseInfo(ref errorMessage);
            var pInfo = CalRecord.UUTInfo as PressureTransmitterInfo;
            if (string.IsNullOrEmpty(pInfo.UUTName))
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_UUTNAME") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            if (!pInfo.Accuracy.IsValidAccuracy())
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            if (double.IsNaN(pInfo.Range.Down.P) || double.IsNaN(pInfo.Range.Up.P) || pInfo.Range.Down.Unit == null)
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            // Resolution must be a number greater than zero.
            if (double.IsNaN(pInfo.Resolution) || pInfo.Resolution <= 0)
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_RESOLUTION") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            // Sensor type and transfer function are compared with their Unknow instances, and
            // transmitter type and output signal with null.
            if (pInfo.SensorType == PressureSensorType.Unknow)
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_PRESSURETYPE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            if (pInfo.TransmitterType == null)
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_PROFILE_TRANSMITTERTYPE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            if (pInfo.TransferFunction == TransferFunction.Unknow)
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_UUT_TRANSFERFUNCTION") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            if (pInfo.OutputSignal == null)
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_OUTPUTSINGAL") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }

            return result;
        }

        /// <summary>
        /// Builds the as-found and as-left error charts and sets the vertical axis from the largest
        /// error shown.
        /// </summary>
        public override void RefreshErrorLineData()
        {
            IsShowErrorLineDataLable = GlobalParam.Instance.IsShowErrorLineDataLable;

            PressureGaugeInfo pInfo = CalRecord.UUTInfo as PressureGaugeInfo;
            // The horizontal axis is set from the UUT info before either data set is read.
            SetHorizontalByPressureGaugeRange(pInfo);

            if (CalRecord.AsFoundData != null)
            {
                var data = CalRecord.AsFoundData;
                // A chart is built only when IsPass gives Pass or UnPass; any other status clears
                // that chart.
                var result = data.IsPass();
                if (result == CalibrationRecordTestItemStatus.Pass || result == CalibrationRecordTestItemStatus.UnPass)
                {
                    ISO17025_PressureTransmitter_TestData ptd = CalRecord.AsFoundData as ISO17025_PressureTransmitter_TestData;

                    AsFoundChartTitle = string.Format(
                        LanguageHelper.Instance.GetString("LANG_CHART_TITLE_WITHDATATYPE"),
                        LanguageHelper.Instance.GetString(UUTTypeHelper.GetUUTType(ptd.UUTInfo.UUTType.UUTTypeID).ResxName),
                        LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ASFOUNDDATA"));

                    string hUnit = (ptd.UUTInfo as PressureTransmitterInfo).Range.Unit.ToString();
                    string vUnit = (ptd.UUTInfo as PressureTransmitterInfo).OutputSignal.Unit.ToString();
                    AsFoundChartHorTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_HORITIALHEADER"), hUnit);
                    AsFoundChartVerTitle = CombineVerticalHeader(vUnit);

                    var chartPointList = ISO17025_PressureTransmitter_TestData.GetChartPointList(ptd);
                    // When every point has zero tolerance, no chart is shown.
                    if (chartPointList.All<Cal2Chart.Helper.ChartPoint>(p => p.Tolerance == 0))
                        AsFoundChartPoint = null;
                    else
                        AsFoundChartPoint = chartPointList;
                }
                else
                    AsFoundChartPoint = null;
            }
            else
            {
                AsFoundChartPoint = null;
            }
            if (CalRecord.AsLeftData != null)
            {
                var data = CalRecord.AsLeftData;
                var result = data.IsPass();
                if (result == CalibrationRecordTestItemStatus.Pass || result == CalibrationRecordTestItemStatus.UnPass)
                {
                    ISO17025_PressureTransmitter_TestData ptd = CalRecord.AsLeftData as ISO17025_PressureTransmitter_TestData;

                    AsLeftChartTitle = string.Format(
                        LanguageHelper.Instance.GetString("LANG_CHART_TITLE_WITHDATATYPE"),
                        LanguageHelper.Instance.GetString(UUTTypeHelper.GetUUTType((ptd.UUTInfo).UUTType.UUTTypeID).ResxName),
                        LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ASLEFTDATA"));

                    string hUnit = (ptd.UUTInfo as PressureTransmitterInfo).Range.Unit.ToString();
                    string vUnit = (ptd.UUTInfo as PressureTransmitterInfo).OutputSignal.Unit.ToString();
                    AsLeftChartHorTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_HORITIALHEADER"), hUnit);
                    AsLeftChartVerTitle = CombineVerticalHeader(vUnit);

                    var chartPointList = ISO17025_PressureTransmitter_TestData.GetChartPointList(ptd);
                    if (chartPointList.All<Cal2Chart.Helper.ChartPoint>(p => p.Tolerance == 0))
                        AsLeftChartPoint = null;
                    else
                        AsLeftChartPoint = chartPointList;
                }
                else
                    AsLeftChartPoint = null;
            }
            else
            {
                AsLeftChartPoint = null;
            }


            // The tolerance is the largest absolute error percent over both charts: as-found
            // errors -0.3 and 0.2 with an as-left error of 0.1 give 0.3, and it stays 0 when
            // neither chart is shown.
            double tolerance = 0;
            if (AsFoundChartPoint != null && AsFoundChartPoint.Count > 0)
            {
                tolerance = Math.Abs(AsFoundChartPoint.Max(i => Math.Abs(i.ErrorPercent)));
            }

            if (AsLeftChartPoint != null && AsLeftChartPoint.Count > 0)
            {
                var tempTolerance = Math.Abs(AsLeftChartPoint.Max(i => Math.Abs(i.ErrorPercent)));
                if (tempTolerance > tolerance)
                {
                    tolerance = tempTolerance;
                }
            }

            SetVerticalRangeByAccuracy(pInfo, tolerance);
        }

        /// <summary>
        /// Fills each point's UUT readings from the reference EMF values, for the ascending and
        /// descending strokes alike.
        /// </summary>
        public override void SetDefaultValue(TestDataBase testData)
        {
            if (testData == null)
                return;
            ISO17025_PressureTransmitter_TestData pressuretestdata = testData as ISO17025_PressureTransmitter_TestData;
            if (pressuretestdata != null && pressuretestdata.PressureData != null)
            {
                foreach (RoundTripPressureTransmitterSetPointData point in pressuretestdata.PressureData)
                {
                    point.AscUUTValue = point.AscRefEMF;
                    point.DescUUTValue = point.DescRefEMF;
                }
            }
        }

        public override void InitialBindingPressureData(TestDataBase testData)
        {
            // Initial Reference accuracy text box text.
            InitReferenceAccuracy();

            // The data is set on the view before the chart refresh, so the chart reads the data
            // just bound.
            SetAsFoundOrAsLeftTestData(testData);

            // Prepare Show Error Graph
            RefreshErrorLineData();

            if (testData == null)
                return;
            ISO17025_PressureTransmitter_TestData pressuretestdata = testData as ISO17025_PressureTransmitter_TestData;

            if (pressuretestdata != null)
            {
                // The grouped list is rebuilt after binding, and the profile then rounds the set
                // points of every point.
                pressuretestdata.InitilizeGroupedTestDataList();
            }

            pressuretestdata.Profile.RoundSetPoint((from t in pressuretestdata.PressureData select t.CalibrationPoint));
        }

        // User selected a calibration point.
        private RoundTripPressureTransmitterSetPointData selectedAsFoundSpData = null;

        /// <summary>
        /// Events that only remove items are ignored, so the previous selection stays; an item of
        /// another type sets the selection to null and hides the image.
        /// </summary>
        private void OnAsFoundDataGridSelectionChanged(SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count == 0)
                return;

            selectedAsFoundSpData = e.AddedItems[0] as RoundTripPressureTransmitterSetPointData;
            IsShowAsFoundReadingImage = this.HasImage(selectedAsFoundSpData);
        }

        // User selected a calibration point.
        private RoundTripPressureTransmitterSetPointData selectedAsLeftSpData = null;

        private void OnAsLeftDataGridSelectionChanged(SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count == 0)
                return;

            selectedAsLeftSpData = e.AddedItems[0] as RoundTripPressureTransmitterSetPointData;
            IsShowAsLeftReadingImage = this.HasImage(selectedAsLeftSpData);
        }

        /// <summary>
        /// True when the global image flag is on and the point has an image ID for either stroke.
        /// </summary>
        private bool HasImage(RoundTripPressureTransmitterSetPointData setPointData)
        {
            return GlobalParam.Instance.IsShowRecognizeImage &&
                   setPointData != null &&
                   (!string.IsNullOrEmpty(setPointData.AscImageFileID) ||
                    !string.IsNullOrEmpty(setPointData.DescImageFileID));
        }

        /// <summary>
        /// Uses the as-found point last selected in the grid.
        /// </summary>
        public override List<ImageOfReading> PrepareAsFoundShowReadingImage()
        {
            return PrepareShowReadingImage(this.CalRecord, this.selectedAsFoundSpData);
        }

        public override List<ImageOfReading> PrepareAsLeftShowReadingImage()
        {
            return PrepareShowReadingImage(this.CalRecord, this.selectedAsLeftSpData);
        }

        /// <summary>
        /// Returns up to two entries, ascending first then descending, each with the point's
        /// reading text; setPointData must not be null.
        /// </summary>
        public List<ImageOfReading> PrepareShowReadingImage(CalibrationRecord record, RoundTripPressureTransmitterSetPointData setPointData)
        {
            List<ImageOfReading> readingImageInfos = new List<ImageOfReading>();

            if (!String.IsNullOrEmpty(setPointData.AscImageFileID))
            {
                readingImageInfos.Add(new ImageOfReading(record, setPointData.AscImageFileID, setPointData.AscUUTValueString, TestStroke.Asc));
            }

            if (!String.IsNullOrEmpty(setPointData.DescImageFileID))
            {
                readingImageInfos.Add(new ImageOfReading(record, setPointData.DescImageFileID, setPointData.DescUUTValueString, TestStroke.Desc));
            }

            return readingImageInfos;
        }

        /// <summary>
        /// Exports both stroke images of every point, naming each file by set point, stroke and
        /// reading, for example "50_Asc_12"; the return value is the result of the last export
        /// call, and false for other data types or no points.
        /// </summary>
        protected override bool DoExportReadingImage(string dataSaveFolder, TestDataBase testDataBase)
        {
            bool ret = false;
            ISO17025_PressureTransmitter_TestData testData = testDataBase as ISO17025_PressureTransmitter_TestData;
            if (testData == null)
            {
                return ret;
            }
            else
            {
                foreach (RoundTripPressureTransmitterSetPointData setPointData in testData.PressureData)
                {
                    ret = ImageOfReading.Export(CalRecord, setPointData.AscImageFileID,
                        dataSaveFolder, string.Format("{0}_Asc_{1}", setPointData.CalibrationPoint.BindingSetPoint, setPointData.AscUUTValue));
                    ret = ImageOfReading.Export(CalRecord, setPointData.DescImageFileID,
                         dataSaveFolder, string.Format("{0}_Desc_{1}", setPointData.CalibrationPoint.BindingSetPoint, setPointData.DescUUTValue));
                }
            }
            return ret;
        }

        /// <summary>
        /// Previews only the indication error item, added when its evaluation record has set
        /// points; no dialog opens if no evaluation record is produced.
        /// </summary>
        public override void ShowUncertianty(string title = "")
        {
            UncertaintyPreviewViewModel vm = new UncertaintyPreviewViewModel();

            var evar = TemperatureMeasuringUncertaintyBAO.GetUncertaintyCalRecord(this.CalRecord, UncertaintyCalibrationItemType.IndicationError);

            if (evar != null && evar.Profile.SetPoints.Count > 0)
            {
                vm.CalItemTypeList.Add(UncertaintyCalibrationItemType.IndicationError);
                vm.UncertaintyEvaluationRecordDic.Add(UncertaintyCalibrationItemType.IndicationError, evar);
            }

            vm.InitializeEvaluationRecord();

            if (vm.EvaluationRecord != null)
            {
                _uiVisualizer.ShowDialog("CalUI_UncertaintyPreviewView", vm);
            }
        }
    }
}
