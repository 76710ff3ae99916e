/*
 * Drives entry and editing of a pressure transmitter calibration record for the JJG882_2004 data
 * program. The constructor fills every selection list once. Then either
 * InitializeCalibrationRecord (new record) or CreateByCalibrationRecord (saved record) prepares
 * CalRecord, and FormLoad points the UUT info's selections at the matching list entries. Field
 * change handlers route edits of range, signal, accuracy, transmitter type and the like to
 * RedoInitializeTestData, which rebuilds as-found and as-left data through InitializeData only
 * while IsNew is true. Set point profiles come from InitializeProfile and are applied by
 * InitilizeProfile, and calibration items come from InitialTestItem. Calculate, Degrade and
 * CancelDegrade evaluate pass or fail and step the accuracy grade down or back.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;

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
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Business.ViewModels;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.Modules.DataProgramBase.DataStruct;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.Wpf.Modules.UUT.ViewModels.Profile;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.PressureDataProgram.ViewModels
{
    /// <summary>
    /// The NonShared creation policy makes MEF create a new instance for each import, so two open
    /// records never share their lists, flags, static pressure templates or CalRecord.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2DataProgram_JJG882_2004_YLBDataProgramViewModel")]
    public class JJG882_2004_YLBDataProgramViewModel : PressureDataProgramViewModel
    {
        /// <summary>
        /// Pressure unit names offered for the range, filled once from
        /// PressureUnit.GetPressureUnitValues in the constructor.
        /// </summary>
        private string[] _UUTRangeUnit;
        public string[] UUTRangeUnit
        {
            get { return _UUTRangeUnit; }
            set { SetPropertyValue(ref _UUTRangeUnit, value, "UUTRangeUnit"); }
        }

        /// <summary>
        /// Serves as the combo source and as the set of instances that the UUT info's
        /// ServiceCondition is swapped to by ID, in CreateByCalibrationRecord and FormLoad, so the
        /// selection refers to an entry of this list.
        /// </summary>
        private List<ServiceConditionType> _ServiceConditionList;
        public List<ServiceConditionType> ServiceConditionList
        {
            get { return _ServiceConditionList; }
            set { SetPropertyValue(ref _ServiceConditionList, value, "ServiceConditionList"); }
        }

        /// <summary>
        /// Rebuilt from the global accuracy setting by InitializeAccuracyList, and extended by
        /// CreateByCalibrationRecord with a saved grade that the setting lacks. Its order is the
        /// order in which Degrade steps down, one entry at a time.
        /// </summary>
        private ObservableCollection<PressureAccuracy> _AccuracyList;
        public ObservableCollection<PressureAccuracy> AccuracyList
        {
            get { return _AccuracyList; }
            set { SetPropertyValue(ref _AccuracyList, value, "AccuracyList"); }
        }

        /// <summary>
        /// Its first entry is the fallback wherever the UUT info has an empty work medium; those
        /// fallbacks index the first element directly, so the list is expected to hold at least one
        /// entry.
        /// </summary>
        private ObservableCollection<string> _WorkMediumList;
        public ObservableCollection<string> WorkMediumList
        {
            get { return _WorkMediumList; }
            set { SetPropertyValue(ref _WorkMediumList, value, "WorkMediumList"); }
        }

        /// <summary>
        /// Items of the current service condition only. InitialTestItem replaces this collection
        /// and hands it to the test data's InitialCalibrationItems, and EditCalibrationItemsProfile
        /// passes it to the item settings dialog.
        /// </summary>
        private ObservableCollection<Cal2.DomainModel.TestConfiguration.CalibrationItem> _CalibrationItemList = new ObservableCollection<Cal2.DomainModel.TestConfiguration.CalibrationItem>();
        public ObservableCollection<Cal2.DomainModel.TestConfiguration.CalibrationItem> CalibrationItemList
        {
            get { return _CalibrationItemList; }
            set { SetPropertyValue(ref _CalibrationItemList, value, "CalibrationItemList"); }
        }

        private List<PressureSensorType> _PressureSensorTypeList;
        public List<PressureSensorType> PressureSensorTypeList
        {
            get { return _PressureSensorTypeList; }
            set { SetPropertyValue(ref _PressureSensorTypeList, value, "PressureSensorTypeList"); }
        }

        /// <summary>
        /// Sub types of UUT type 100300 as returned by UUTTypeHelper.
        /// TransmitterTypeSelectionChanged and FormLoad swap the UUT info's transmitter type to the
        /// entry with the same UUTTypeID before the flags are decided.
        /// </summary>
        private ObservableCollection<UUTType> _TransmitterTypeList;
        public ObservableCollection<UUTType> TransmitterTypeList
        {
            get { return _TransmitterTypeList; }
            set { SetPropertyValue(ref _TransmitterTypeList, value, "TransmitterTypeList"); }
        }


        private List<SignalType> _SignalTypeList;
        public List<SignalType> SignalTypeList
        {
            get { return _SignalTypeList; }
            set { SetPropertyValue(ref _SignalTypeList, value, "SignalTypeList"); }
        }

        private List<ElectricSignalUnit> _ElectricSingalUnitList;
        public List<ElectricSignalUnit> ElectricSingalUnitList
        {
            get { return _ElectricSingalUnitList; }
            set { SetPropertyValue(ref _ElectricSingalUnitList, value, "ElectricSingalUnitList"); }
        }

        /// <summary>
        /// Names of ElectricSingalUnitList in the same order, built in the constructor; the first
        /// name becomes the output unit of a new record's default signal.
        /// </summary>
        private List<string> _ElectricSingalUnitStrList;
        public List<string> ElectricSingalUnitStrList
        {
            get { return _ElectricSingalUnitStrList; }
            set { SetPropertyValue(ref _ElectricSingalUnitStrList, value, "ElectricSingalUnitStrList"); }
        }

        private List<TransferFunction> _TransferFunctionList;
        public List<TransferFunction> TransferFunctionList
        {
            get { return _TransferFunctionList; }
            set { SetPropertyValue(ref _TransferFunctionList, value, "TransferFunctionList"); }
        }

        /// <summary>
        /// HART process items; FormLoad matches the UUT info's HART item to an entry by ID.
        /// </summary>
        private ObservableCollection<HART> _HARTProcessItemList;
        public ObservableCollection<HART> HARTProcessItemList
        {
            get { return _HARTProcessItemList; }
            set { SetPropertyValue(ref _HARTProcessItemList, value, "HARTProcessItemList"); }
        }

        /// <summary>
        /// Defaults to the first list entry; CreateByCalibrationRecord overwrites it with the
        /// SelectedHARTProcessItem stored in the loaded test data.
        /// </summary>
        private HART _HARTProcessItem;
        public HART HARTProcessItem
        {
            get { return _HARTProcessItem; }
            set { SetPropertyValue(ref _HARTProcessItem, value, "HARTProcessItem"); }
        }

        /// <summary>
        /// Fixed resolution choices, six values from 1 down to 0.00001, each a tenth of the
        /// previous one.
        /// </summary>
        private ObservableCollection<double> _ResolutionList;
        public ObservableCollection<double> ResolutionList
        {
            get { return _ResolutionList; }
            set { SetPropertyValue(ref _ResolutionList, value, "ResolutionList"); }
        }

        private List<StaticPressureType> _StaticPressureTypeList;
        public List<StaticPressureType> StaticPressureTypeList
        {
            get { return _StaticPressureTypeList; }
            set { SetPropertyValue(ref _StaticPressureTypeList, value, "StaticPressureTypeList"); }
        }

        /// <summary>
        /// Power supply choices. Only OutputSignalUnitSelectionChanged sets this list: the full
        /// list for an mA output, a list without the loop type otherwise. FormLoad therefore calls
        /// that method before it matches the saved supply type against this list.
        /// </summary>
        private List<PressureTransmitterSupplyType> _SupplyTypeList;
        public List<PressureTransmitterSupplyType> SupplyTypeList
        {
            get { return _SupplyTypeList; }
            set { SetPropertyValue(ref _SupplyTypeList, value, "SupplyTypeList"); }
        }

        private bool _IsShowNoPassContent = false;
        /// <summary>
        /// Turned on when a loaded record has no-pass text, and after each successful calculation
        /// it follows IsShowNoPassExpander.
        /// </summary>
        public bool IsShowNoPassContent
        {
            get { return _IsShowNoPassContent; }
            set { SetPropertyValue(ref _IsShowNoPassContent, value, "IsShowNoPassContent"); }
        }

        private bool _IsShowNoPassExpander = false;
        /// <summary>
        /// Set after a successful calculation when there is no-pass text or the user edited it;
        /// InitilizeProfile and NewCalibration clear it.
        /// </summary>
        public bool IsShowNoPassExpander
        {
            get { return _IsShowNoPassExpander; }
            set { SetPropertyValue(ref _IsShowNoPassExpander, value, "IsShowNoPassExpander"); }
        }

        private bool _IsElectricSingal = true;
        /// <summary>
        /// True when the output is an electric signal. It is set from the signal type, from the
        /// transmitter type and from the HART process item, where PV counts as not electric.
        /// </summary>
        public bool IsElectricSingal
        {
            get { return _IsElectricSingal; }
            set { SetPropertyValue(ref _IsElectricSingal, value, "IsElectricSingal"); }
        }

        private bool _IsCommonTransmitter = true;
        /// <summary>
        /// IsCommonTransmitter and IsHARTDevice are set together by
        /// TransmitterTypeSelectionChanged; after that method runs, at most one of them is true.
        /// </summary>
        public bool IsCommonTransmitter
        {
            get { return _IsCommonTransmitter; }
            set { SetPropertyValue(ref _IsCommonTransmitter, value, "IsCommonTransmitter"); }
        }
        
        private bool _IsHARTDevice = false;
        /// <summary>
        /// Gates HARTProcessItemSelectionChanged: the HART item handler does nothing unless this is
        /// true.
        /// </summary>
        public bool IsHARTDevice
        {
            get { return _IsHARTDevice; }
            set { SetPropertyValue(ref _IsHARTDevice, value, "IsHARTDevice"); }
        }
        
        private bool _IsShowAsFoundUpperRangeValue = false;
        /// <summary>
        /// True when the as-found static pressure change type is RangeValueChange; updated in
        /// FormLoad and by the as-found static pressure type handler.
        /// </summary>
        public bool IsShowAsFoundUpperRangeValue
        {
            get { return _IsShowAsFoundUpperRangeValue; }
            set { SetPropertyValue(ref _IsShowAsFoundUpperRangeValue, value, "IsShowAsFoundUpperRangeValue"); }
        }
        
        private bool _IsShowAsLeftUpperRangeValue = false;
        /// <summary>
        /// Same rule as the as-found flag, applied to the as-left data.
        /// </summary>
        public bool IsShowAsLeftUpperRangeValue
        {
            get { return _IsShowAsLeftUpperRangeValue; }
            set { SetPropertyValue(ref _IsShowAsLeftUpperRangeValue, value, "IsShowAsLeftUpperRangeValue"); }
        }

        /// <summary>
        /// Template for static pressure settings: InitilizeProfile copies its change type,
        /// LowerValueChange from the constructor, into a new StaticPressureSetPointData for each
        /// test data it prepares.
        /// </summary>
        private StaticPressureSetPointData TempStaticPressureData;
        /// <summary>
        /// Static pressure value, 1 MPa from the constructor, that InitilizeProfile assigns to each
        /// prepared test data's StaticPressure.
        /// </summary>
        private Pressure TempStaticPressure;
        private bool _IsEnabledChangePowerValue = false;
        /// <summary>
        /// False for the two two-wire supply types, whose supply value is fixed, and true for any
        /// other type; PressureTransimitterPowerSupplyTypeChanged sets it together with the value.
        /// </summary>
        public bool IsEnabledChangePowerValue
        {
            get { return _IsEnabledChangePowerValue; }
            set { SetPropertyValue(ref _IsEnabledChangePowerValue, value, "IsEnabledChangePowerValue"); }
        }

        /// <summary>
        /// Runs FormLoad.
        /// </summary>
        public IDelegateCommand ActivateCommand { get; private set; }

        public IDelegateCommand SignalTypeSelectionChangedCommand { get; private set; }

        public IDelegateCommand TransmitterTypeSelectionChangedCommand { get; private set; }

        public IDelegateCommand PressureSensorTypeSelectionChangedCommand { get; private set; }

        public IDelegateCommand ResolutionSelectionChangedCommand { get; private set; }

        public IDelegateCommand ServiceConditionSelectionChangedCommand { get; private set; }

        public IDelegateCommand HARTProcessItemSelectionChangedCommand { get; private set; }

        public IDelegateCommand RangeTextChangedCommand { get; private set; }

        public IDelegateCommand RangeUnitSelectionChangedCommand { get; private set; }

        public IDelegateCommand AccuracySelectionChangedCommand { get; private set; }

        public IDelegateCommand OutputSignalTextChangedCommand { get; private set; }

        public IDelegateCommand OutputSignalUnitSelectionChangedCommand { get; private set; }

        public IDelegateCommand AsFoundStaticPressureTypeSelectedChangedCommand { get; private set; }

        public IDelegateCommand AsFoundStaticPressureTextChangedCommand { get; private set; }

        public IDelegateCommand AsLeftStaticPressureTypeSelectedChangedCommand { get; private set; }

        public IDelegateCommand AsLeftStaticPressureTextChangedCommand { get; private set; }

        public IDelegateCommand AltitudeDifferenceCorrectionCommand { get; private set; }

        /// <summary>
        /// Executable only while IsEnableEdit is true, as given by the can-execute delegate in the
        /// constructor.
        /// </summary>
        public IDelegateCommand EditCalibrationItemsProfileCommand { get; private set; }

        public IDelegateCommand EditPressureTransimitterPowerSupplyTypeCommand { get; private set; }

        /// <summary>
        /// Sets the static pressure templates and the view key, wires each command to its handler
        /// and fills all selection lists, so the lists exist before any record is initialized,
        /// loaded or matched against them.
        /// </summary>
        public JJG882_2004_YLBDataProgramViewModel()
        {
            TempStaticPressureData = new StaticPressureSetPointData() { StaticPressureValueChangeType = StaticPressureType.LowerValueChange };
            TempStaticPressure = new Pressure(1, "MPa");
            // Off by default, so whether items are re-initialized is left to InitialTestItem's
            // IsNew and ID checks; only EditCalibrationItemsProfile turns it on, briefly.
            IsManualInitialTestItem = false;

            _View = "Cal2UI_PressureDataProgram_JJG882_2004_YLBDataProgramView";
            ActivateCommand = new DelegateCommand(this.FormLoad);
            SignalTypeSelectionChangedCommand = new DelegateCommand(SignalTypeSelectionChanged);
            TransmitterTypeSelectionChangedCommand = new DelegateCommand(TransmitterTypeSelectionChanged);
            PressureSensorTypeSelectionChangedCommand = new DelegateCommand(PressureSensorTypeSelectionChanged);
            ResolutionSelectionChangedCommand = new DelegateCommand(ResolutionSelectionChanged);
            ServiceConditionSelectionChangedCommand = new DelegateCommand(ServiceConditionSelectionChanged);
            HARTProcessItemSelectionChangedCommand = new DelegateCommand(HARTProcessItemSelectionChanged);
            RangeTextChangedCommand = new DelegateCommand(RangeTextChanged);
            RangeUnitSelectionChangedCommand = new DelegateCommand(RangeUnitSelectionChanged);
            AccuracySelectionChangedCommand = new DelegateCommand(AccuracySelectionChanged);
            OutputSignalTextChangedCommand = new DelegateCommand(OutputSignalTextChanged);
            OutputSignalUnitSelectionChangedCommand = new DelegateCommand(OutputSignalUnitSelectionChanged);
            AsFoundStaticPressureTypeSelectedChangedCommand = new DelegateCommand(AsFoundStaticPressureTypeSelectedChanged);
            AsFoundStaticPressureTextChangedCommand = new DelegateCommand(AsFoundStaticPressureTextChanged);
            AsLeftStaticPressureTypeSelectedChangedCommand = new DelegateCommand(AsLeftStaticPressureTypeSelectedChanged);
            AsLeftStaticPressureTextChangedCommand = new DelegateCommand(AsLeftStaticPressureTextChanged);
            AltitudeDifferenceCorrectionCommand = new DelegateCommand(NewAltitudeDifferenceCorrection);
            EditPressureTransimitterPowerSupplyTypeCommand = new DelegateCommand(EditPressureTransimitterPowerSupplyType);
            // The only command with a can-execute condition; the items dialog also receives
            // IsEnableEdit itself.
            EditCalibrationItemsProfileCommand = new DelegateCommand(EditCalibrationItemsProfile, () => IsEnableEdit);

            // The following lists come from static providers of the domain types and are not tied
            // to any record, which is why the constructor can fill them before CalRecord exists.
            UUTRangeUnit = PressureUnit.GetPressureUnitValues();
            ServiceConditionList = ServiceConditionType.GetServiceConditionType();
            ResolutionList = new ObservableCollection<double>() { 1, 0.1, 0.01, 0.001, 0.0001, 0.00001 };
            WorkMediumList = WorkMediumHelper.GetDefaultData();
            PressureSensorTypeList = PressureSensorType.GetAllSensorTypes();
            StaticPressureTypeList = StaticPressureType.GetStaticPressureTypeItems();

            TransmitterTypeList = UUTTypeHelper.GetUUTType(100300).SubUUTTypeList;
            SignalTypeList = SignalType.GetGeneralPressureTransmitterSignalTypes();
            ElectricSingalUnitList = ElectricSignalUnit.GetUnits();
            ElectricSingalUnitStrList = new List<string>();
            // Builds the name list index by index, keeping the same order as the unit objects.
            for (int i = 0; i < ElectricSingalUnitList.Count; i++)
            {
                ElectricSingalUnitStrList.Add(ElectricSingalUnitList[i].Name);
            }
            TransferFunctionList = TransferFunction.GetTransferFunctiontItems();
            HARTProcessItemList = HART.GetHARTProcessTypeItems();
            // Guards the default selection against a null or empty HART list.
            if (HARTProcessItemList != null && HARTProcessItemList.Count > 0)
            {
                HARTProcessItem = HARTProcessItemList[0];
            }

            // Builds AccuracyList here; InitializeCalibrationRecord rebuilds it again before it
            // matches the record's accuracy, so entries created here do not survive into a new
            // record.
            InitializeAccuracyList();
        }

        /// <summary>
        /// Prepares a new record. After the base set-up it installs pressure transmitter UUT info
        /// and profile, fills defaults only when no earlier data is found, then resets the degrade
        /// state, norms, accuracy, dates, people and audit fields. Finally it builds the as-found
        /// data and creates the manage commands bound to this CalRecord.
        /// </summary>
        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            base.InitializeCalibrationRecord(record);
            CalRecord.UUTInfo = new PressureTransmitterInfo();
            CalRecord.TestConfiguration.Profile = new PressureTransmitterCalibrationProfile();
            // When earlier calibration data for this UUT type and configuration is loaded, the
            // defaults below are skipped and the loaded UUT info is kept as the starting point.
            if (!GetLastTimeCalibrationData(CalRecord.UUTConfiguration.UUTTypeID, CalRecord.UUTConfiguration.ID))
            {
                CalRecord.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>();
                CalRecord.UUTInfo.UUTType = CalRecord.UUTConfiguration.CurrentUUTType;

                PressureTransmitterInfo pInfo = CalRecord.UUTInfo as PressureTransmitterInfo;
                CalRecord.UUTInfo.UUTName = string.Empty;
                CalRecord.UUTInfo.FactoryNo = string.Empty;
                if (ServiceConditionList != null && ServiceConditionList.Count > 0)
                {
                    // Picks the list instance whose ID equals the global default service
                    // condition; no match leaves null, and the service condition is overwritten
                    // with the global default further down anyway.
                    pInfo.ServiceCondition = ServiceConditionList.Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault();
                }
                if (AccuracyList != null && AccuracyList.Count > 0)
                {
                    pInfo.Accuracy = AccuracyList[0];
                }
                if (WorkMediumList != null && WorkMediumList.Count > 0)
                {
                    pInfo.WorkMeidum = WorkMediumList[0];
                }
                if (TransferFunctionList != null && TransferFunctionList.Count > 0)
                {
                    pInfo.TransferFunction = TransferFunctionList[0];
                }
                // A default output is only created when signal types exist: the first type with a
                // 4 to 20 range and, if available, the first electric unit name.
                if (SignalTypeList != null && SignalTypeList.Count > 0)
                {
                    pInfo.OutputSignal = new Signal();
                    pInfo.OutputSignal.Type = SignalTypeList[0];
                    pInfo.OutputSignal.LRV = 4;
                    pInfo.OutputSignal.URV = 20;
                    if (ElectricSingalUnitStrList != null && ElectricSingalUnitStrList.Count > 0)
                        pInfo.OutputSignal.Unit = ElectricSingalUnitStrList[0];
                }
                if (PressureSensorTypeList != null && PressureSensorTypeList.Count > 0)
                {
                    pInfo.SensorType = PressureSensorTypeList[0];
                }
                if (TransmitterTypeList != null && TransmitterTypeList.Count > 0)
                {
                    pInfo.TransmitterType = TransmitterTypeList[0];
                }
                // Default range is 0 to 100 kPa, and Range.Unit follows the lower bound's unit.
                pInfo.Range.Down.P = 0;
                pInfo.Range.Down.Unit = PressureUnit.kPa;
                pInfo.Range.Up.P = 100;
                pInfo.Range.Up.Unit = PressureUnit.kPa;
                pInfo.Range.Unit = pInfo.Range.Down.Unit;
                CalRecord.CalibrationInfo.MeasurementStandarList = new ObservableCollection<MeasurementStandardInfo>();
            }
            PressureTransmitterInfo pInfo1 = CalRecord.UUTInfo as PressureTransmitterInfo;
            // A new record starts undegraded, so no original accuracy is kept for CancelDegrade to
            // restore.
            pInfo1.OriginalAccuracy = null;
            CalRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
            // Copies each configured industry norm into a serializable entry, rebuilding the list
            // from scratch; the first entry then supplies the norm code and name stored on the
            // record.
            for (int i = 0; i < CalRecord.UUTConfiguration.IndustryNorms.Count; i++)
            {
                SerializableIndustryNorm industryitem = new SerializableIndustryNorm(CalRecord.UUTConfiguration.IndustryNorms.ToList()[i]);
                CalRecord.CalibrationInfo.IndustryNormList.Add(industryitem);
            }
            if (CalRecord.CalibrationInfo.IndustryNormList != null && CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                CalRecord.CalibrationInfo.IndustryNormCode = CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                CalRecord.CalibrationInfo.IndustryNormName = CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }

            PressureTransmitterInfo pti = CalRecord.UUTInfo as PressureTransmitterInfo;
            // AccuracyList is rebuilt here, so the accuracy object set above or taken from the
            // last record is not one of its entries and must be matched again by FSPercent.
            InitializeAccuracyList();
            if (string.IsNullOrEmpty(pti.WorkMeidum)) pti.WorkMeidum = WorkMediumList[0];
            if (pti.Accuracy != null)
            {
                // Example: a saved 0.5 with a list of 0.1, 0.2 and 0.5 becomes the list's own 0.5
                // entry; a saved 0.25 matches nothing, becomes null and is replaced by the first
                // entry in the next step.
                pti.Accuracy = (AccuracyList != null && AccuracyList.Count > 0) ? AccuracyList.Where(t => t.FSPercent == pti.Accuracy.FSPercent).FirstOrDefault() : AccuracyList[0];
            }
            if (pti.Accuracy == null)
            {
                pti.Accuracy = (AccuracyList != null && AccuracyList.Count > 0) ? AccuracyList[0] : pti.Accuracy;
            }
            // Resolution is derived only after range and accuracy have their final values.
            pti.GetResolution();
            // The service condition is reset to the global default in every case, including UUT
            // info taken over from the last calibration.
            pti.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition; ;

            SetRecordNo(CalRecord.CalibrationInfo, CalRecord.UUTInfo);
            // A new record starts without a certificate number.
            CalRecord.CalibrationInfo.CertificateNo = "";
            InitializeCalibrationInterval();
            CalRecord.CalibrationInfo.CalibrationDate = DateTime.Now;
            CalRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
            // Due date is computed from the calibration date just set, the interval value and the
            // interval type object; reading CalIntervalValue.Value requires the interval to have
            // been set up by InitializeCalibrationInterval beforehand.
            CalRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(CalRecord.CalibrationInfo.CalibrationDate, CalRecord.CalibrationInfo.CalIntervalValue.Value, CalRecord.CalibrationInfo.CalIntervalDateTypeObject); ;
            CalRecord.CalibrationInfo.VerificationDate = null;
            CalRecord.CalibrationInfo.ReceivedDate = CalRecord.UUTInfo.ReceivedDate;

            // Environment data is filled in by GlobalDAO on the calibration info itself.
            GlobalDAO.GetEnvironmentInfo(CalRecord.CalibrationInfo);
            CalRecord.CalibrationInfo.WordsOfCertificate = GlobalParam.Instance.PressureTransmitter.WordsOfCertificate;
            // The logged-in user becomes the verifier, and the audit and upload fields below are
            // cleared because the record has not been audited or uploaded.
            CalRecord.CalibrationInfo.Verifier = GlobalParam.Instance.LoginUser.FullName;
            CalRecord.CalibrationInfo.Auditor = null;
            CalRecord.CalibrationInfo.AuditStatus = null;
            CalRecord.CalibrationInfo.UploadStatus = null;
            CalRecord.CalibrationInfo.UploadDate = null;
            CalRecord.CalibrationInfo.LabInfo = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);
            // Item configuration starts as a new collection built from the UUT configuration's
            // items.
            CalRecord.CalibrationInfo.CalibrationItemConfig = new ObservableCollection<CalibrationItem>(CalRecord.UUTConfiguration.CalibrationItemList);
            // Calibration mode yields a calibration business type, otherwise the record is a
            // verification.
            CalRecord.CalibrationInfo.BusinessType = CalRecord.JJGCalibrationMode ? BusinessType.Calibration : BusinessType.Verification;
            CalRecord.CalibrationInfo.CalFee = CalRecord.UUTInfo.CalFee;

            // This first object only carries the AsFound type: InitializeData with initialAllInfo
            // true builds a fresh JJG882_2004_TestData, copies the DataType over and sets up its
            // profile and items.
            CalRecord.AsFoundData = new JJG882_2004_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, GlobalParam.Instance.PressureTransmitter.Accuracy);
            CalRecord.AsFoundData.DataType = Cal2.DomainModel.Calibration.TestData.TestDataType.AsFound;
            CalRecord.AsFoundData = InitializeData(CalRecord.AsFoundData, true);

            // The manage commands are created after CalRecord is complete, so each is given this
            // record and view.
            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, CalRecord, View);
            ManageTestDataCommand = new ManageTestDataCommandTM(this);
            ManageMeasurementStandarInfoCommand = new Cal2.Wpf.Modules.DataProgramBase.ViewModels.ManageMeasurementStandardInfoCommandTM(_uiVisualizer, CalRecord, View, CalRecord.UUTConfiguration.UUTTypeID);
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NEWTRANSMITTERGAUGECALRECORD");
        }

        /// <summary>
        /// Opens a saved record. It makes sure a test configuration exists and repairs missing
        /// defaults, then swaps the UUT info's accuracy, service condition, transfer function,
        /// signal type, sensor type and transmitter type for the matching list instances. Saved
        /// as-found and as-left data are converted through TransformTestDataProvider before the
        /// manage commands are created.
        /// </summary>
        public override void CreateByCalibrationRecord(CalibrationRecord record)
        {
            IsNew = false;
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_EDITTRANSMITTERGAUGECALRECORD");
            CalRecord = record;
            // A record without test configuration gets one that lists this record, uses its UUT
            // configuration and type, and holds a plain base profile.
            if (CalRecord.TestConfiguration == null)
            {
                CalRecord.TestConfiguration = new TestProgramConfiguration();
                CalRecord.TestConfiguration.CalibrationRecords = new ObservableCollection<CalibrationRecord>() { CalRecord };
                CalRecord.TestConfiguration.Configuration = CalRecord.UUTConfiguration;
                CalRecord.TestConfiguration.UUTType = CalRecord.UUTConfiguration.CurrentUUTType;
                CalRecord.TestConfiguration.Profile = new CalibrationProfileBase();
            }
            // An unknown business type is treated as verification.
            if (CalRecord.CalibrationInfo.BusinessType == BusinessType.Unknow)
                CalRecord.CalibrationInfo.BusinessType = BusinessType.Verification;
            if (CalRecord.CalibrationInfo.IndustryNormList != null && CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                CalRecord.CalibrationInfo.IndustryNormCode = CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                CalRecord.CalibrationInfo.IndustryNormName = CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }
            PressureTransmitterInfo pInfo = CalRecord.UUTInfo as PressureTransmitterInfo;
            // A saved original accuracy means the record was stored in a degraded state, so the
            // cancel-degrade option is offered again.
            if (pInfo.OriginalAccuracy != null)
            {
                IsShowCancelDegrade = true;
            }
            // Units are rebuilt from their stored SUnit strings, and Range.Unit follows the lower
            // bound.
            pInfo.Range.Down.Unit = Unit.GetUnit(pInfo.Range.Down.SUnit);
            pInfo.Range.Up.Unit = Unit.GetUnit(pInfo.Range.Up.SUnit);
            pInfo.Range.Unit = pInfo.Range.Down.Unit;

            // A saved grade that the global accuracy setting lacks is appended as a verification
            // level entry, so the loop below can find a list entry with the same FSPercent.
            if (!GlobalParam.Instance.PressureTransmitter.Accuracy.AccuracyList.Contains(pInfo.Accuracy.FSPercent))
            {
                PressureAccuracy a = new PressureAccuracy();
                a.FSPercent = pInfo.Accuracy.FSPercent;
                a.Type = AccuracyType.VerificationLevel;
                this.AccuracyList.Add(a);
            }
            // Each of these loops stops at the first entry with the same key; with no match the
            // saved object stays in place.
            for (int i = 0; i < AccuracyList.Count; i++)
            {
                if (pInfo.Accuracy.FSPercent == AccuracyList[i].FSPercent)
                {
                    pInfo.Accuracy = AccuracyList[i];
                    break;
                }
            }

            for (int i = 0; i < ServiceConditionList.Count; i++)
            {
                if (pInfo.ServiceCondition.ID == ServiceConditionList[i].ID)
                {
                    pInfo.ServiceCondition = ServiceConditionList[i];
                    break;
                }
            }

            // An Unknown service condition after matching falls back to the list entry of the
            // global default.
            if (pInfo.ServiceCondition == ServiceConditionType.Unknown && ServiceConditionList != null)
                pInfo.ServiceCondition = ServiceConditionList.Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault();



            // Records without a work medium get the first list entry.
            if (string.IsNullOrEmpty(pInfo.WorkMeidum)) pInfo.WorkMeidum = WorkMediumList[0];
            // A transfer function whose ID is not in the list falls back to Linear.
            TransferFunction temp = TransferFunctionList.FirstOrDefault(t => t.ID == pInfo.TransferFunction.ID);
            pInfo.TransferFunction = temp == null ? TransferFunction.Linear : temp;

            for (int i = 0; i < SignalTypeList.Count; i++)
            {
                if (pInfo.OutputSignal.Type.ID == SignalTypeList[i].ID)
                {
                    pInfo.OutputSignal.Type = SignalTypeList[i];
                    break;
                }
            }

            for (int i = 0; i < PressureSensorTypeList.Count; i++)
            {
                if (pInfo.SensorType.TypeID == PressureSensorTypeList[i].TypeID)
                {
                    pInfo.SensorType = PressureSensorTypeList[i];
                    break;
                }
            }
            for (int i = 0; i < TransmitterTypeList.Count; i++)
            {
                if (pInfo.TransmitterType.UUTTypeID == TransmitterTypeList[i].UUTTypeID)
                {
                    pInfo.TransmitterType = TransmitterTypeList[i];
                    break;
                }
            }
            // As-left is converted after as-found, so when both exist HARTProcessItem ends up with
            // the as-left data's selection. IsCalculation marks loaded data as already calculated.
            if (CalRecord.AsFoundData != null)
            {
                CalRecord.AsFoundData.UUTInfo = CalRecord.UUTInfo;
                string message = string.Empty;
                CalRecord.AsFoundData = TransformTestDataProvider.Instance.JJG882_2004_TransformTestData(CalRecord.AsFoundData, CalRecord.UUTConfiguration, out message);
                CalRecord.CalibrationInfo.IsCalculation = true;
                JJG882_2004_TestData testdata = CalRecord.AsFoundData as JJG882_2004_TestData;
                HARTProcessItem = testdata.SelectedHARTProcessItem;
            }
            if (CalRecord.AsLeftData != null)
            {
                CalRecord.AsLeftData.UUTInfo = CalRecord.UUTInfo;
                string message = string.Empty;
                CalRecord.AsLeftData = TransformTestDataProvider.Instance.JJG882_2004_TransformTestData(CalRecord.AsLeftData, CalRecord.UUTConfiguration, out message);
                CalRecord.CalibrationInfo.IsCalculation = true;
                JJG882_2004_TestData testdata = CalRecord.AsLeftData as JJG882_2004_TestData;
                HARTProcessItem = testdata.SelectedHARTProcessItem;
            }
            // Saved no-pass text makes its section visible right away.
            if (!string.IsNullOrEmpty(CalRecord.CalibrationInfo.NoPassContent)) IsShowNoPassContent = true;
            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, CalRecord, View);
            ManageTestDataCommand = new ManageTestDataCommandTM(this);
            ManageMeasurementStandarInfoCommand = new Cal2.Wpf.Modules.DataProgramBase.ViewModels.ManageMeasurementStandardInfoCommandTM(_uiVisualizer, CalRecord, View, CalRecord.UUTConfiguration.UUTTypeID);
        }


        /// <summary>
        /// Runs through ActivateCommand. After the base load it points each UUT info selection at a
        /// list entry, records which data sets exist and applies the transmitter type rules. It
        /// then picks calibration items for both data sets, restores the static pressure flags and
        /// settles the power supply type.
        /// </summary>
        public override void FormLoad()
        {
            base.FormLoad();
            PressureTransmitterInfo pti = CalRecord.UUTInfo as PressureTransmitterInfo;
            if (pti != null)
            {
                // Each selection is replaced by the list entry with the same ID or FSPercent; a
                // value with no match in its list becomes null.
                pti.ServiceCondition = ServiceConditionList.Where(t => t.ID == pti.ServiceCondition.ID).FirstOrDefault();
                pti.Accuracy = AccuracyList.Where(t => t.FSPercent == pti.Accuracy.FSPercent).FirstOrDefault();
                pti.SensorType = PressureSensorTypeList.Where(t => t.TypeID == pti.SensorType.TypeID).FirstOrDefault();
                pti.TransferFunction = TransferFunctionList.Where(t => t.ID == pti.TransferFunction.ID).FirstOrDefault();
                pti.TransmitterType = TransmitterTypeList.Where(t => t.UUTTypeID == pti.TransmitterType.UUTTypeID).FirstOrDefault();
                pti.HARTProcessItem = HARTProcessItemList.Where(t => t.ID == pti.HARTProcessItem.ID).FirstOrDefault();
                pti.OutputSignal.Type = SignalTypeList.Where(t => t.ID == pti.OutputSignal.Type.ID).FirstOrDefault();
            }
            if (CalRecord.AsFoundData != null)
            {
                // Existing data sets get the current global accuracy grades, and the HasValue
                // flags record which data sets exist.
                CalRecord.AsFoundData.AccuracyGrades = GlobalParam.Instance.PressureTransmitter.Accuracy;
                IsAsFoundDataHasValue = true;
            }
            else IsAsFoundDataHasValue = false;
            if (CalRecord.AsLeftData != null)
            {
                CalRecord.AsLeftData.AccuracyGrades = GlobalParam.Instance.PressureTransmitter.Accuracy;
                IsAsLeftDataHasValue = true;
            }
            else IsAsLeftDataHasValue = false;
            // Sets IsCommonTransmitter, IsHARTDevice and IsElectricSingal for the loaded record;
            // the test data rebuild inside it only takes effect for new records.
            TransmitterTypeSelectionChanged();
            // Both calls return at once for a data set that does not exist.
            InitialTestItem(CalRecord.AsFoundData);
            InitialTestItem(CalRecord.AsLeftData);
            if (string.IsNullOrEmpty((CalRecord.UUTInfo as PressureTransmitterInfo).WorkMeidum)) (CalRecord.UUTInfo as PressureTransmitterInfo).WorkMeidum = WorkMediumList[0];
            // The upper range value is shown only when the data exists, has a static pressure
            // entry and its change type is RangeValueChange.
            if (IsAsFoundDataHasValue && (CalRecord.AsFoundData as JJG882_2004_TestData).StaticPressureValue != null)
                IsShowAsFoundUpperRangeValue = ((CalRecord.AsFoundData as JJG882_2004_TestData).StaticPressureValue.StaticPressureValueChangeType == StaticPressureType.RangeValueChange);
            if (IsAsLeftDataHasValue && (CalRecord.AsLeftData as JJG882_2004_TestData).StaticPressureValue != null)
                IsShowAsLeftUpperRangeValue = ((CalRecord.AsLeftData as JJG882_2004_TestData).StaticPressureValue.StaticPressureValueChangeType == StaticPressureType.RangeValueChange);
            // Must run before the supply type is matched, because it is what fills SupplyTypeList
            // for the current output unit.
            OutputSignalUnitSelectionChanged();
            // A missing saved supply type, or one whose ID is not in SupplyTypeList, falls back to
            // the first entry of that list.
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
        /// Pushes the global calculation method into the test data before the base calculation
        /// runs.
        /// </summary>
        protected override void Calculate()
        {
            RefreshCalculationMethod();
            base.Calculate();
        }

        /// <summary>
        /// After a successful base calculation, shows the no-pass section when there is no-pass
        /// text or the user edited it. It offers degrading when the deciding data fails: the
        /// as-left data decides when present, otherwise the as-found data.
        /// </summary>
        public override bool Calculate(bool isShowMessage)
        {
            bool flag = base.Calculate(isShowMessage);
            if (flag)
            {
                IsShowNoPassExpander = !string.IsNullOrEmpty(this.CalRecord.CalibrationInfo.NoPassContent) || this.CalRecord.CalibrationInfo.IsUserEditNoPassContent;
                this.IsShowNoPassContent = this.IsShowNoPassExpander;
                JJG882_2004_TestData jJG882_2004_TestData;
                if (this.CalRecord.AsLeftData != null)
                {
                    jJG882_2004_TestData = (this.CalRecord.AsLeftData as JJG882_2004_TestData);
                }
                else
                {
                    jJG882_2004_TestData = (this.CalRecord.AsFoundData as JJG882_2004_TestData);
                }
                base.IsShowDegrade = !jJG882_2004_TestData.GetIsDataCalcPass();
            }
            return flag;
        }

        /// <summary>
        /// Applies the same global calculation method to each data set that exists and is
        /// JJG882_2004_TestData.
        /// </summary>
        private void RefreshCalculationMethod()
        {
            if (CalRecord.AsLeftData != null)
            {
                var data = CalRecord.AsLeftData as JJG882_2004_TestData;
                if (data != null) data.CalculationMethod = GlobalParam.Instance.PressureTransmitter.CalculationMethod;
            }
            if (CalRecord.AsFoundData != null)
            {
                var data = CalRecord.AsFoundData as JJG882_2004_TestData;
                if (data != null) data.CalculationMethod = GlobalParam.Instance.PressureTransmitter.CalculationMethod;
            }
        }

        /// <summary>
        /// Steps the accuracy down AccuracyList and recalculates after each pass of the loop until
        /// the data passes, then lets the user keep or revert the new grade. The pre-degrade
        /// accuracy is kept in OriginalAccuracy for CancelDegrade and CancelDegradeNotSave.
        /// </summary>
        public override void Degrade()
        {
            PressureTransmitterInfo pInfo = CalRecord.UUTInfo as PressureTransmitterInfo;
            pInfo.OriginalAccuracy = pInfo.Accuracy;
            // Example with grades 0.1, 0.2, 0.5 and current 0.1: i=0 matches and sets 0.2; if that
            // fails, i=1 matches 0.2 and sets 0.5; if that still fails the loop ends at Count - 1
            // and the failure message restores 0.1. The last entry is never stepped from, because
            // nothing follows it.
            for (int i = 0; i < AccuracyList.Count - 1; i++)
            {
                if (pInfo.Accuracy == AccuracyList[i])
                {
                    pInfo.Accuracy = AccuracyList[i + 1];
                }

                Calculate(false);
                // IsShowDegrade false after Calculate means the data now passes at the grade just
                // set.
                if (!IsShowDegrade)
                {
                    IsShowCancelDegrade = true;
                    // Declining restores the original grade and recalculates; accepting keeps the
                    // new grade, hides the degrade option and leaves cancel visible.
                    if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                        String.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADESUCCESS"), pInfo.Accuracy)) != MessageBoxResult.Yes)
                    {
                        IsShowCancelDegrade = false;
                        CancelDegradeNotSave();
                    }
                    else
                    {
                        IsShowDegrade = false;
                    }
                    return;
                }
            }
            // Reached when no grade down the list made the data pass; the original grade is
            // restored.
            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADEFAILED"));
            CancelDegradeNotSave();
        }

        /// <summary>
        /// Restores the grade and recalculates before the base cancel logic runs.
        /// </summary>
        public override void CancelDegrade()
        {
            CancelDegradeNotSave();
            base.CancelDegrade();
        }

        /// <summary>
        /// Puts back OriginalAccuracy and clears it so the record no longer counts as degraded,
        /// hides the cancel option and recalculates without messages.
        /// </summary>
        private void CancelDegradeNotSave()
        {
            PressureTransmitterInfo pInfo = CalRecord.UUTInfo as PressureTransmitterInfo;
            pInfo.Accuracy = pInfo.OriginalAccuracy;
            pInfo.OriginalAccuracy = null;
            IsShowCancelDegrade = false;
            Calculate(false);
        }

        /// <summary>
        /// After the base reset the no-pass section is hidden and the record takes the current
        /// global calibration mode.
        /// </summary>
        public override void NewCalibration()
        {
            base.NewCalibration();
            this.IsShowNoPassExpander = false;
            this.CalRecord.JJGCalibrationMode = GlobalParam.Instance.IsCalibrationMode;
        }

        /// <summary>
        /// Edits a clone of the current profile in UUTCalProfileHelper; nothing changes unless the
        /// editor reports OK. On OK both data sets get the edited profile and the calculated flag
        /// is cleared.
        /// </summary>
        public override void NewCalibrationProfile()
        {
            if (CalRecord.TestData == null) return;
            CalibrationProfileBase calibrationProfile = CalRecord.TestData.Profile.Clone() as PressureTransmitterCalibrationProfile;
            if (CalRecord.UUTInfo == null) return;
            Cal2.DomainModel.UUT uutModel = CalRecord.UUTInfo.ConvertToUUT();
            bool isDeleteSetPoints = true;
            // Existing set points are kept only for a calculated record whose result is Pass or
            // UnPass; in every other case the editor may delete them.
            if (CalRecord.CalibrationInfo!=null && (CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.Pass || CalRecord.CalibrationInfo.CalibrationResult ==CalibrationRecordTestItemStatus.UnPass) && CalRecord.CalibrationInfo.IsCalculation)
                isDeleteSetPoints = false;
            UUTCalProfileHelper editor = new UUTCalProfileHelper(uutModel, calibrationProfile,true, isDeleteSetPoints, this.MyViewWindow);
            if(!editor.IsOK) return;
            calibrationProfile = editor.Profile;

            // The record must be calculated again after a profile change.
            CalRecord.CalibrationInfo.IsCalculation = false;
            
            // As-left and as-found receive the same profile object and are each set up again
            // through InitilizeProfile.
            if (CalRecord.AsLeftData != null)
            {
                CalRecord.AsLeftData.Profile = calibrationProfile;
                InitilizeProfile(CalRecord.AsLeftData);
            }
            if (CalRecord.AsFoundData != null)
            {
                CalRecord.AsFoundData.Profile = calibrationProfile;
                InitilizeProfile(CalRecord.AsFoundData);
            }
        }

        /// <summary>
        /// Shows the item settings dialog for the current items; only a true dialog result triggers
        /// re-initialization.
        /// </summary>
        public void EditCalibrationItemsProfile()
        {
            EditCalibrationItemListViewModel viewmodel = new EditCalibrationItemListViewModel(CalibrationItemList, IsEnableEdit);
            bool? result = _uiVisualizer.ShowDialog("Cal2UI_CalibrationItemSettingsView", viewmodel, this.MyViewWindow);
            if (result.HasValue && result.Value)
            {
                // Turning IsManualInitialTestItem on around this call makes InitialTestItem
                // re-initialize items also for saved data that already have an ID; it is switched
                // off again right after.
                IsManualInitialTestItem = true;
                ServiceConditionSelectionChanged();
                IsManualInitialTestItem = false;
            }
        }

        /// <summary>
        /// Creates a new PressureAccuracy for each FSPercent in the global accuracy setting, all of
        /// type VerificationLevel. A replaced list means references held elsewhere to earlier
        /// entries no longer belong to AccuracyList.
        /// </summary>
        private void InitializeAccuracyList()
        {
            AccuracyList = new ObservableCollection<PressureAccuracy>();
            double[] accs = GlobalParam.Instance.PressureTransmitter.Accuracy.AccuracyList.ToArray();
            for (int i = 0; i < accs.Length; i++)
            {
                PressureAccuracy pa = new PressureAccuracy();
                pa.FSPercent = accs[i];
                pa.Type = Cal2.MetrologyBase.AccuracyType.VerificationLevel;
                AccuracyList.Add(pa);
            }
        }

        /// <summary>
        /// Forces InitialTestItem to re-initialize items even for saved data; set only inside
        /// EditCalibrationItemsProfile.
        /// </summary>
        private bool IsManualInitialTestItem = false;

        /// <summary>
        /// Rebuilds the record's profile from the UUT info, then sets decimal digits and accuracy
        /// grades on the data. With initialAllInfo true the data is replaced by a new
        /// JJG882_2004_TestData that keeps only the DataType, and it gets a fresh profile set-up
        /// and calibration items. With false the existing object and its readings stay. Null data
        /// returns null after the profile rebuild.
        /// </summary>
        public override TestDataBase InitializeData(TestDataBase data, bool initialAllInfo)
        {
            PressureTransmitterInfo di = CalRecord.UUTInfo as PressureTransmitterInfo;
            CalRecord.TestConfiguration.Profile = InitializeProfile(di);
            if (data != null)
            {
                TestDataType type = data.DataType;

                if (initialAllInfo)
                {
                    data = new JJG882_2004_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, GlobalParam.Instance.PressureTransmitter.Accuracy);
                }
                data.DataType = type;
                data.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(di.Resolution);
                List<int> digits = new List<int>();

                // Reference digits are the larger of the range's rounding digits and, for a
                // pressure output only, one more than the UUT digits. Example: range 3 and UUT
                // digits 3 with a pressure output gives candidates 3 and 4, so 4 is used; with an
                // electric output only 3 remains.
                int digit = di.Range.GetRoundDigits(6);
                digits.Add(digit);

                if (di.OutputSignal.Type == SignalType.Pressure)
                {
                    int refDigit = data.UUTDecimalDigits + 1;
                    digits.Add(refDigit);
                }

                data.ReferenceDecimalDigits = digits.Max();
                data.AccuracyGrades = GlobalParam.Instance.PressureTransmitter.Accuracy;
                if (initialAllInfo)
                {
                    InitilizeProfile(data);
                    InitialTestItem(data);
                }
            }
            return data;
        }

        /// <summary>
        /// Same digit rules as InitializeData, but always builds a new object of the requested
        /// type, marks it InCalibration and assigns the rebuilt profile before the profile set-up
        /// and item initialization.
        /// </summary>
        public override TestDataBase NewTestData(TestDataType dataType)
        {
            PressureTransmitterInfo di = CalRecord.UUTInfo as PressureTransmitterInfo;
            CalRecord.TestConfiguration.Profile = InitializeProfile(di);

            TestDataBase data = new JJG882_2004_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, GlobalParam.Instance.PressureTransmitter.Accuracy);
            data.DataType = dataType;
            data.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(di.Resolution);
            List<int> digits = new List<int>();

            int digit = di.Range.GetRoundDigits(6);
            digits.Add(digit);
            if (di.OutputSignal.Type == SignalType.Pressure)
            {
                int refDigit = data.UUTDecimalDigits + 1;
                digits.Add(refDigit);
            }
            data.ReferenceDecimalDigits = digits.Max();
            data.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            data.Profile = CalRecord.TestConfiguration.Profile;
            InitilizeProfile(data);
            InitialTestItem(data);
            return data;

        }
        /// <summary>
        /// Reuses the current test data's PressureCalibrationProfile when there is one, changing it
        /// in place so its other settings carry over; otherwise it starts from an empty profile. It
        /// then sets range, negative and positive point counts and the UUT configuration, and
        /// returns the profile produced by PressureCalibrationProfileViewModel.
        /// </summary>
        private PressureCalibrationProfile InitializeProfile(PressureTransmitterInfo pInfo)
        {
            PressureCalibrationProfile profile = new PressureCalibrationProfile();
            if (CalRecord.TestData != null && CalRecord.TestData.Profile != null && CalRecord.TestData.Profile is PressureCalibrationProfile)
            {
                profile = CalRecord.TestData.Profile as PressureCalibrationProfile;
            }
            profile.Range = pInfo.Range;

            //负压点个数固定为3个
            profile.NegativeSetPointNumber = 3;
            // Grades up to 0.1 percent FS use the ZeroPointOne set point count, anything above
            // uses the ZeroPointTwo count. For example, 0.075 and 0.1 take the first, and 0.2 and
            // 0.5 take the second.
            if (pInfo.Accuracy.FSPercent <= 0.1)
            {
                profile.SetPointNumber = GlobalParam.Instance.PressureTransmitter.ZeroPointOneAccuracySetPointNumber;
            }
            else
            {
                profile.SetPointNumber = GlobalParam.Instance.PressureTransmitter.ZeroPointTwoAccuracySetPointNumber;
            }
            
            profile.UUTConfiguration = this.CalRecord.UUTConfiguration;
            PressureCalibrationProfileViewModel singleProfile = new PressureCalibrationProfileViewModel(profile);
            profile = singleProfile.GetCalibrationProfile() as PressureCalibrationProfile;
            return profile;
        }

        /// <summary>
        /// Lets the test data set up its own profile and binds and rounds its pressure data. It
        /// then gives the data a new static pressure entry with the template change type and the
        /// template pressure, and hides the no-pass section.
        /// </summary>
        protected override void InitilizeProfile(TestDataBase data)
        {
            if (data == null) return;
            JJG882_2004_TestData testdata = data as JJG882_2004_TestData;
            if (testdata != null)
            {
                ((TestDataBase)testdata).InitilizeProfile(true);
            }

            InitialBindingPressureData(testdata);

            testdata.StaticPressureValue = new StaticPressureSetPointData()
            {
                StaticPressureValueChangeType = TempStaticPressureData.StaticPressureValueChangeType,
            };
            testdata.StaticPressure = TempStaticPressure;

            IsShowNoPassExpander = false;
        }

        /// <summary>
        /// Chooses the calibration items for the UUT info's service condition and, when allowed,
        /// passes them to the test data. Null data is ignored.
        /// </summary>
        private void InitialTestItem(TestDataBase testdata)
        {
            if (testdata == null)
                return;
            PressureTransmitterInfo dialInfo = CalRecord.UUTInfo as PressureTransmitterInfo;
            // Without stored item config the items come from the UUT configuration filtered by
            // service condition, and the stored config receives a binary serialize and deserialize
            // round trip of that list rather than the list object.
            if (CalRecord.CalibrationInfo.CalibrationItemConfig == null)
            {
                CalibrationItemList = new ObservableCollection<Cal2.DomainModel.TestConfiguration.CalibrationItem>(CalRecord.UUTConfiguration.CalibrationItemList.Where(t => t.ServiceCondition == dialInfo.ServiceCondition));
                CalRecord.CalibrationInfo.CalibrationItemConfig = (SerializerFactory.BinaryDeserialize(null, SerializerFactory.BinarySerialize(CalibrationItemList).GetBuffer())) as ObservableCollection<Cal2.DomainModel.TestConfiguration.CalibrationItem>;
            }
            else
                CalibrationItemList = new ObservableCollection<Cal2.DomainModel.TestConfiguration.CalibrationItem>(CalRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.ServiceCondition == dialInfo.ServiceCondition));
            // If the service condition filter leaves no items, the UUT configuration is filtered
            // again and its result overwrites the stored config.
            if (CalibrationItemList == null || CalibrationItemList.Count <= 0)
            {
                CalibrationItemList = new ObservableCollection<CalibrationItem>(CalRecord.UUTConfiguration.CalibrationItemList.Where(t => t.ServiceCondition == dialInfo.ServiceCondition));
                CalRecord.CalibrationInfo.CalibrationItemConfig = (SerializerFactory.BinaryDeserialize(null, SerializerFactory.BinarySerialize(CalibrationItemList).GetBuffer())) as ObservableCollection<Cal2.DomainModel.TestConfiguration.CalibrationItem>;
            }
            JJG882_2004_TestData jjgTestData = testdata as JJG882_2004_TestData;
            // Items are initialized only for a new record, a test data with an empty ID, or an
            // explicit request from EditCalibrationItemsProfile; otherwise the data's existing
            // items are left as they are.
            if (jjgTestData != null && (IsNew || string.IsNullOrEmpty(jjgTestData.ID) || IsManualInitialTestItem))
            {
                jjgTestData.InitialCalibrationItems(IsNew, CalibrationItemList);
            }
        }

        /// <summary>
        /// The field handlers that rebuild data go through here; for a saved record (IsNew false)
        /// nothing happens, so editing a loaded record never rebuilds its test data.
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
        /// Keeps the base result and adds one line to errorMessage for each missing field, formed
        /// from the field label, the not-empty message and a line break. The result is false if the
        /// base check or any field check fails.
        /// </summary>
        public override bool ValidBaseInfo(ref string errorMessage)
        {
            bool flag = true;
            flag = base.ValidBaseInfo(ref errorMessage);
            PressureTransmitterInfo pti = CalRecord.UUTInfo as PressureTransmitterInfo;
            if (string.IsNullOrEmpty(pti.UUTName))
            {
                flag = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_UUTNAME") +
                    LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            if (pti.ServiceCondition == ServiceConditionType.Unknown)
            {
                flag = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_USECONDITION") +
                    LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            if (!pti.Accuracy.IsValidAccuracy())
            {
                flag = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY") +
                    LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            // A range counts as missing when either bound is NaN or the lower bound has no unit.
            if (double.IsNaN(pti.Range.Down.P) || double.IsNaN(pti.Range.Up.P) || pti.Range.Down.Unit == null)
            {
                flag = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE") +
                    LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            // Resolution must be a positive number; zero, negative values and NaN are rejected.
            if (Double.IsNaN(pti.Resolution) || pti.Resolution <= 0)
            {
                flag = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_RESOLUTION") +
                    LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            if (pti.SensorType == PressureSensorType.Unknow)
            {
                flag = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_PRESSURETYPE") +
                    LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            if (pti.TransmitterType == null)
            {
                flag = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_PROFILE_TRANSMITTERTYPE") +
                    LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            if (pti.TransferFunction == TransferFunction.Unknow)
            {
                flag = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_UUT_TRANSFERFUNCTION") +
                    LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            if (pti.OutputSignal == null)
            {
                flag = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_OUTPUTSINGAL") +
                    LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            return flag;
        }

        /// <summary>
        /// An electric signal resets the output to 4 to 20 mA; any other type mirrors the pressure
        /// range, so a 0 to 100 kPa range gives LRV 0, URV 100 and unit kPa.
        /// </summary>
        private void SignalTypeSelectionChanged()
        {
            PressureTransmitterInfo pInfo = CalRecord.UUTInfo as PressureTransmitterInfo;
            if (pInfo == null) return;
            if (pInfo.OutputSignal.Type == null) return;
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
                pInfo.OutputSignal.Unit = pInfo.Range.Unit.ToString();
            }
        }

        /// <summary>
        /// Swaps the transmitter type for the list instance with the same UUTTypeID, sets the view
        /// flags and output rules by type, then rebuilds test data for new records.
        /// </summary>
        private void TransmitterTypeSelectionChanged()
        {
            if (CalRecord == null) return;
            PressureTransmitterInfo pInfo = CalRecord.UUTInfo as PressureTransmitterInfo;
            if (pInfo == null) return;
            if (pInfo.TransmitterType == null) return;
            pInfo.TransmitterType = TransmitterTypeList.Where(t => t.UUTTypeID == pInfo.TransmitterType.UUTTypeID).FirstOrDefault();
            // Type 10030010 keeps the chosen signal type, using the electric signal when none is
            // set, and IsElectricSingal follows that type.
            if (pInfo.TransmitterType.UUTTypeID == 10030010)
            {
                if (pInfo.OutputSignal.Type == null)
                {
                    pInfo.OutputSignal.Type = SignalType.ElectricSignal;
                }
                IsCommonTransmitter = true;
                IsHARTDevice = false;
                IsElectricSingal = (pInfo.OutputSignal.Type == SignalType.ElectricSignal);
            }
            else if (pInfo.TransmitterType.UUTTypeID == 10030020)
            {
                // For type 10030020 the HART process item is assigned to itself, which runs its
                // setter again. The transfer function is forced to linear, and a PV item counts as
                // a non-electric output.
                pInfo.HARTProcessItem = pInfo.HARTProcessItem;
                pInfo.TransferFunction = TransferFunction.Linear;
                IsCommonTransmitter = false;
                IsHARTDevice = true;
                if (pInfo.HARTProcessItem == HART.PV)
                    IsElectricSingal = false;
                else
                    IsElectricSingal = true;
            }
            else
            {
                // Any other type outputs pressure with a linear transfer function and clears all
                // three flags.
                pInfo.OutputSignal.Type = SignalType.Pressure;
                pInfo.TransferFunction = TransferFunction.Linear;
                IsCommonTransmitter = false;
                IsHARTDevice = false;
                IsElectricSingal = false;
            }
            RedoInitializeTestData(true);
        }

        /// <summary>
        /// Sensor type changes only select calibration items again for both data sets; the data
        /// themselves are not rebuilt.
        /// </summary>
        private void PressureSensorTypeSelectionChanged()
        {
            InitialTestItem(CalRecord.AsFoundData);
            InitialTestItem(CalRecord.AsLeftData);
        }

        /// <summary>
        /// Rebuilds test data only when the UUT info is a pressure transmitter info.
        /// </summary>
        private void ResolutionSelectionChanged()
        {
            PressureTransmitterInfo di = CalRecord.UUTInfo as PressureTransmitterInfo;
            if (di == null) return;
            RedoInitializeTestData(true);
        }

        private void RangeTextChanged()
        {
            // Test data are rebuilt before the resolution is derived again from the new range.
            RedoInitializeTestData(true);
            PressureTransmitterInfo di = CalRecord.UUTInfo as PressureTransmitterInfo;
            di.GetResolution();
        }

        private void RangeUnitSelectionChanged()
        {
            PressureTransmitterInfo di = CalRecord.UUTInfo as PressureTransmitterInfo;
            // Range.Unit follows the lower bound's unit string. Resolution is assigned to itself
            // so its setter runs with the new unit, and a non-electric output takes the range
            // unit.
            di.Range.Unit = Unit.GetUnit(di.Range.Down.SUnit);
            di.Resolution = di.Resolution;
            if (!di.IsElectricSignalData)
            {
                di.OutputSignal.Unit = di.Range.Unit.ToString();
            }
        }

        private void AccuracySelectionChanged()
        {
            // Keeps the existing data objects and their readings; only the record's profile, whose
            // set point count depends on the new grade, and the data's digits and grades are
            // refreshed.
            RedoInitializeTestData(false);
        }

        private void OutputSignalTextChanged()
        {
            // Rebuilds both data sets from scratch for new records.
            RedoInitializeTestData(true);
        }

        /// <summary>
        /// Chooses the power supply list from the output unit of the current test data's UUT info.
        /// It returns early when there is no record or no test data, and then SupplyTypeList is
        /// left unchanged.
        /// </summary>
        private void OutputSignalUnitSelectionChanged()
        {
            if (CalRecord == null || CalRecord.TestData == null) return;
            PressureTransmitterInfo di = CalRecord.TestData.UUTInfo as PressureTransmitterInfo;
            if (di.OutputSignal.Unit == "mA")
            {
                SupplyTypeList = PressureTransmitterSupplyType.GetAllType();
            }
            else
            {
                SupplyTypeList = PressureTransmitterSupplyType.GetAllTypeWithoutLoop();
                // With a non-mA output, a missing supply type or TwoWithPowerSuppluy is replaced
                // by the first entry of the reduced list.
                if (di.PressureTransimitterPowerSupplyType == null || di.PressureTransimitterPowerSupplyType == PressureTransmitterSupplyType.TwoWithPowerSuppluy)
                {
                    di.PressureTransimitterPowerSupplyType = SupplyTypeList.FirstOrDefault();
                }
            }
        }

        private void ServiceConditionSelectionChanged()
        {
            // Called directly when the service condition changes and from
            // EditCalibrationItemsProfile, to select the matching items for both data sets.
            InitialTestItem(CalRecord.AsFoundData);
            InitialTestItem(CalRecord.AsLeftData);
        }

        private void HARTProcessItemSelectionChanged()
        {
            // Does nothing unless the transmitter is a HART device; PV means a non-electric
            // output, any other item an electric one.
            if (!IsHARTDevice) return;
            PressureTransmitterInfo pInfo = CalRecord.UUTInfo as PressureTransmitterInfo;

            if (pInfo.HARTProcessItem == HART.PV)
                IsElectricSingal = false;
            else
                IsElectricSingal = true;
            RedoInitializeTestData(true);
            // Set on the data after the rebuild, since RedoInitializeTestData may have replaced
            // both data objects.
            if (CalRecord.AsFoundData != null)
            {
                JJG882_2004_TestData testData = CalRecord.AsFoundData as JJG882_2004_TestData;
                testData.SelectedHARTProcessItem = pInfo.HARTProcessItem;
            }
            if (CalRecord.AsLeftData != null)
            {
                JJG882_2004_TestData testData = CalRecord.AsLeftData as JJG882_2004_TestData;
                testData.SelectedHARTProcessItem = pInfo.HARTProcessItem;
            }
        }

        private void AsFoundStaticPressureTypeSelectedChanged()
        {
            // Acts only while the static pressure item is calibrated and the sensor type is D. It
            // makes sure the as-found data has a static pressure entry, then shows the upper range
            // value when its change type is RangeValueChange.
            if (CalRecord.TestData != null &&
                (CalRecord.TestData as JJG882_2004_TestData).TestItemOfStaticPressure != CalibrationRecordTestItemStatus.NotCalibration &&
                (CalRecord.TestData.UUTInfo as PressureTransmitterInfo).SensorType == PressureSensorType.D)
            {
                if (CalRecord.AsFoundData != null) StaticPressureTypeSelectionChanged(CalRecord.AsFoundData as JJG882_2004_TestData);
                IsShowAsFoundUpperRangeValue = ((CalRecord.AsFoundData as JJG882_2004_TestData).StaticPressureValue.StaticPressureValueChangeType == StaticPressureType.RangeValueChange);
            }
        }

        private void StaticPressureTypeSelectionChanged(JJG882_2004_TestData data)
        {
            // Creates a LowerValueChange entry when the data has none, and adopts the data's entry
            // as the template only when no template exists.
            if (data.StaticPressureValue == null) data.StaticPressureValue = new StaticPressureSetPointData() { StaticPressureValueChangeType = StaticPressureType.LowerValueChange };
            if (this.TempStaticPressureData == null) this.TempStaticPressureData = data.StaticPressureValue;
        }

        private void AsLeftStaticPressureTypeSelectedChanged()
        {
            // Same conditions as the as-found handler, applied to the as-left data and its upper
            // range flag.
            if ((CalRecord.TestData as JJG882_2004_TestData).TestItemOfStaticPressure != CalibrationRecordTestItemStatus.NotCalibration &&
                (CalRecord.TestData.UUTInfo as PressureTransmitterInfo).SensorType == PressureSensorType.D)
            {
                if (CalRecord.AsLeftData != null) StaticPressureTypeSelectionChanged(CalRecord.AsLeftData as JJG882_2004_TestData);
                IsShowAsLeftUpperRangeValue = ((CalRecord.AsLeftData as JJG882_2004_TestData).StaticPressureValue.StaticPressureValueChangeType == StaticPressureType.RangeValueChange);
            }
        }

        private void AsFoundStaticPressureTextChanged()
        {
            // Under the same static pressure and sensor type D conditions, makes sure the as-found
            // data holds a static pressure value.
            if ((CalRecord.TestData as JJG882_2004_TestData).TestItemOfStaticPressure != CalibrationRecordTestItemStatus.NotCalibration &&
                (CalRecord.TestData.UUTInfo as PressureTransmitterInfo).SensorType == PressureSensorType.D)
            {
                if (CalRecord.AsFoundData != null) StaticPressureTextChanged(CalRecord.AsFoundData as JJG882_2004_TestData);
            }
        }

        private void AsLeftStaticPressureTextChanged()
        {
            // Same as the as-found text handler, applied to the as-left data.
            if ((CalRecord.TestData as JJG882_2004_TestData).TestItemOfStaticPressure != CalibrationRecordTestItemStatus.NotCalibration &&
                (CalRecord.TestData.UUTInfo as PressureTransmitterInfo).SensorType == PressureSensorType.D)
            {
                if (CalRecord.AsLeftData != null) StaticPressureTextChanged(CalRecord.AsLeftData as JJG882_2004_TestData);
            }
        }

        private void StaticPressureTextChanged(JJG882_2004_TestData data)
        {
            // A missing static pressure becomes 1 MPa, and the data's value is adopted as the
            // template only when no template exists.
            if (data.StaticPressure == null)
            {
                data.StaticPressure = new Pressure(1, "MPa");
            }
            if (this.TempStaticPressure == null) this.TempStaticPressure = data.StaticPressure;
        }

        /// <summary>
        /// Opens the power supply dialog with the current type and SupplyTypeList; on OK it stores
        /// the chosen type and applies its supply value.
        /// </summary>
        private void EditPressureTransimitterPowerSupplyType()
        {
            PressureTransmitterInfo di = (CalRecord.TestData.UUTInfo as PressureTransmitterInfo);
            PressureTransimitterPowerSupplySelectionViewModel viewmodel = new PressureTransimitterPowerSupplySelectionViewModel(di.PressureTransimitterPowerSupplyType, SupplyTypeList);
            bool? dialogResult = _uiVisualizer.ShowDialog("Cal2UI_PowerSupplySelectionView", viewmodel);
            if (dialogResult.HasValue && dialogResult.Value)
            {
                di.PressureTransimitterPowerSupplyType = viewmodel.SelectedSupplyType;
                this.PressureTransimitterPowerSupplyTypeChanged();
            }
        }

        public void PressureTransimitterPowerSupplyTypeChanged()
        {
            // Matches by ID. TwoWithoutPowerSupply gives value 0 and TwoWithPowerSuppluy gives 24,
            // both locked; any other type gives 24 that the user may change.
            if (this.CalRecord == null || this.CalRecord.TestData == null) return;
            PressureTransmitterInfo di = this.CalRecord.TestData.UUTInfo as PressureTransmitterInfo;
            if (di.PressureTransimitterPowerSupplyType.ID == PressureTransmitterSupplyType.TwoWithoutPowerSupply.ID)
            {
                di.PowerSupplyValue = 0;
                this.IsEnabledChangePowerValue = false;
            }
            else if (di.PressureTransimitterPowerSupplyType.ID == PressureTransmitterSupplyType.TwoWithPowerSuppluy.ID)
            {
                di.PowerSupplyValue = 24;
                this.IsEnabledChangePowerValue = false;
            }
            else
            {
                di.PowerSupplyValue = 24;
                this.IsEnabledChangePowerValue = true;
            }
        }

        /// <summary>
        /// Groups the pressure data when it exists, then rounds the set points of its calibration
        /// points through the data's profile.
        /// </summary>
        public override void InitialBindingPressureData(TestDataBase testData)
        {
            if (testData == null) return;
            JJG882_2004_TestData testdata = testData as JJG882_2004_TestData;
            if (testdata != null && testdata.PressureData != null)
            {
                testdata.InitilizeGroupedTestDataList();
            }
            testdata.Profile.RoundSetPoint(testdata.PressureData.Select(t => t.CalibrationPoint), testdata);
        }

        /// <summary>
        /// Binds each of the four coded test items to the status of its plain counterpart; returns
        /// false when the data is not JJG882_2004_TestData.
        /// </summary>
        public override bool BindingTestItemWithCode(TestDataBase testDataBase)
        {
            JJG882_2004_TestData testData = testDataBase as JJG882_2004_TestData;
            if (testData == null) return false;

            testData.TestItemOfAppearanceCheckWithCode
                .TestItemStatusBinding(() => testData.TestItemOfAppearanceCheck);

            testData.TestItemOfTightnessWithCode
                .TestItemStatusBinding(() => testData.TestItemOfTightness);

            testData.TestItemOfInsulationResistanceWithCode
                .TestItemStatusBinding(() => testData.TestItemOfInsulationResistance);

            testData.TestItemOfInsulationStrengthWithCode
                .TestItemStatusBinding(() => testData.TestItemOfInsulationStrength);
            return true;
        }

        /// <summary>
        /// Releases the four bindings made by BindingTestItemWithCode; other data types are
        /// ignored.
        /// </summary>
        protected override void UnBindingTestItemStatus(TestDataBase testDataBase)
        {
            JJG882_2004_TestData testData = testDataBase as JJG882_2004_TestData;
            if (testData != null)
            {
                testData.TestItemOfAppearanceCheckWithCode.TestItemStatusUnBinding();
                testData.TestItemOfTightnessWithCode.TestItemStatusUnBinding();
                testData.TestItemOfInsulationResistanceWithCode.TestItemStatusUnBinding();
                testData.TestItemOfInsulationStrengthWithCode.TestItemStatusUnBinding();
            }
        }

        /// <summary>
        /// Default UUT readings copy the reference values in both directions, ascending and
        /// descending, for each pressure point.
        /// </summary>
        public override void SetDefaultValue(TestDataBase testData)
        {
            if (testData == null) return;
            JJG882_2004_TestData testdata = testData as JJG882_2004_TestData;
            if (testdata != null && testdata.PressureData != null)
            {
                foreach (var item in testdata.PressureData)
                {
                    item.AscUUTValue = item.AscRefEMF;
                    item.DescUUTValue = item.DescRefEMF;
                }
            }
        }

        /// <summary>
        /// Edits a clone of the profile, so cancelling the dialog leaves the data untouched. On OK
        /// the six correction settings are written to the clone, which becomes the profile of both
        /// data sets, and the record is recalculated without messages.
        /// </summary>
        private void NewAltitudeDifferenceCorrection(object obj)
        {
            if (this.CalRecord.TestData == null) return;
            PressureCalibrationProfile source = this.CalRecord.TestData.Profile.Clone() as PressureCalibrationProfile;
            AltitudeDifferenceCorrectionViewModel viewmodel = new AltitudeDifferenceCorrectionViewModel(source.IsEnableAltitudeCorrection, source.DeltaH, source.GravityAcceleration, source.MediumDensity, source.RelativeMolecularMass, source.IsGasMediume, true);
            bool? dialogResult = this._uiVisualizer.ShowDialog("Cal2UI_SoftwareBusiness_AltitudeDifferenceCorrectionView", viewmodel);
            if (dialogResult.HasValue && dialogResult.Value)
            {
                source.IsEnableAltitudeCorrection = viewmodel.IsEnableAltitudeCorrection;
                source.DeltaH = viewmodel.DeltaH;
                source.GravityAcceleration = viewmodel.GravityAcceleration;
                source.MediumDensity = viewmodel.MediumDensity;
                source.IsGasMediume = viewmodel.IsGasMediume;
                source.RelativeMolecularMass = viewmodel.RelativeMolecularMass;
                
                if(this.CalRecord.AsLeftData!=null)
                {
                    this.CalRecord.AsLeftData.Profile = source;
                }
                if(this.CalRecord.AsFoundData != null)
                {
                    this.CalRecord.AsFoundData.Profile = source;
                }
                Calculate(false);
            }
        }
    }
}
