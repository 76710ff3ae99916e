/*
 * Shared base for the process-instrument UUT feature editors: it builds the option lists the views
 * bind to, applies a few defaults to the UUT, rebuilds the calibration profile when the input
 * range changes, and validates the entered data. The constructor fills every list through virtual
 * Get methods before any derived constructor body runs, so derived classes can read ResolutionList
 * and the other lists and can override how each one is built. OnRangeTextChanged depends on
 * IsNeedUpdateCalibrationProfile, which returns false here and is overridden by derived classes
 * that track their profile. GetUUTResulation and UUTSubTypeSelectionChanged are empty hooks
 * reached through commands.
 */
using Cal2.DomainModel;
using Cal2.DomainModel.Temperatures;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Selbera.Domain;
using Selbera.Domain.Thermology;
using Unit = Selbera.Domain.Unit;

namespace Cal2.Wpf.Modules.UUT.ViewModels.ProcessInstrumentFeatureNew
{
    public class Pro_InstrumentFeatureViewModelData : FeatureDataViewModelBase
    {
        #region Properties
        #region Fields
        private List<double> _ResolutionList;
        private List<double> _AccuracyList;
        private List<AccuracyType> _AccuracyTypeList;
        private List<UUTType> _InputSignalTypesList;
        private List<Unit> _InputSignalUnitsList;
        private UUTType _SelectedInputSignalType;
        private List<TransferFunction> _TransferFunctionList;
        private List<ElectricSignalUnit> _OutputSignalUnitsList;

        private List<RTDWireType> _WireTypeList;

        #endregion

        #region Commands
        /// <summary>
        /// The views bind to these commands; the handlers are virtual so each instrument type can
        /// change how it reacts.
        /// </summary>
        public IDelegateCommand RangeTextChangedCommand { get; private set; }
        public IDelegateCommand UUTSubTypeSelectionChangedCommand { get; private set; }
        public IDelegateCommand GetUUTResulationCommand { get; private set; }
        #endregion

        #endregion

        #region Constructor

        public Pro_InstrumentFeatureViewModelData(EditUUTViewModel dutWindowVM, Cal2.DomainModel.UUT uut, UUTConfiguration configuration)
            : base(dutWindowVM, uut, configuration)
        {
            // Range text boxes raise this command; OnRangeTextChanged does not use the event args.
            RangeTextChangedCommand = new DelegateCommand<RoutedEventArgs>(OnRangeTextChanged);
            UUTSubTypeSelectionChangedCommand = new DelegateCommand(UUTSubTypeSelectionChanged);
            GetUUTResulationCommand = new DelegateCommand(GetUUTResulation);
            TransferFunctionList = TransferFunction.GetTransferFunctiontItems();
            ServiceConditionTypeList = ServiceConditionType.GetServiceConditionType();
            WireTypeList = RTDWireType.GetAllRTDWireTypes();
            // These calls are virtual, so any derived override runs here, before the derived
            // constructor body.
            GetInputSignalTypesList();
            GetResolutionList();
            GetAccuracyTypeList();
            GetInputUnitsList();
            GetOutputUnitsList();
            // The first input signal type becomes the default only when the list has entries and
            // the UUT is new, not latest, and has no sensor type ID yet.
            if (InputSignalTypesList.Count > 0)
            {
                if (UUT.IsNew && !UUT.IsLatestUUT && !UUT.TemperatureSensorTypeID.HasValue)
                {
                    UUT.Pro_InputSignalTypeObject = InputSignalTypesList.FirstOrDefault();
                }
            }
            // Sets a default second resolution of 3 when it is unset; existing values are kept.
            if (!UUT.Resolution2.HasValue)
                UUT.Resolution2 = 3;
            // A UUT without a wire type ID gets the two-wire type.
            if (!UUT.RTDWireTypeID.HasValue) UUT.RTDWireType = RTDWireType.Wire2;
        }

        #endregion
        #region property
        public List<double> ResolutionList
        {
            get
            {
                return _ResolutionList;
            }
            set
            {
                SetPropertyValue(ref _ResolutionList, value, () => ResolutionList);
            }
        }
        public List<double> AccuracyList
        {
            get
            {
                return _AccuracyList;
            }
            set
            {
                SetPropertyValue(ref _AccuracyList, value, () => AccuracyList);
            }
        }
        public List<AccuracyType> AccuracyTypeList
        {
            get
            {
                return _AccuracyTypeList;
            }
            set
            {
                SetPropertyValue(ref _AccuracyTypeList, value, "AccuracyTypeList");
            }
        }
        public List<UUTType> InputSignalTypesList
        {
            get
            {
                return _InputSignalTypesList;
            }
            set
            {
                SetPropertyValue(ref _InputSignalTypesList, value, () => InputSignalTypesList);
            }
        }
        public List<Unit> InputSignalUnitsList
        {
            get
            {
                return _InputSignalUnitsList;
            }
            set
            {
                SetPropertyValue(ref _InputSignalUnitsList, value, () => InputSignalUnitsList);
            }
        }
        /// <summary>
        /// Copies a non-null type's UUTTypeID into UUT.TemperatureSensorTypeID, but only when
        /// SetPropertyValue reports a change; setting null leaves the stored ID as it was.
        /// </summary>
        public UUTType SelectedInputSignalType
        {
            get
            {
                return _SelectedInputSignalType;
            }
            set
            {
                if (SetPropertyValue(ref _SelectedInputSignalType, value, () => SelectedInputSignalType))
                {
                    if (value != null)
                    {
                        UUT.TemperatureSensorTypeID = value.UUTTypeID;
                    }
                }
            }
        }
        public List<TransferFunction> TransferFunctionList
        {
            get
            {
                return _TransferFunctionList;
            }
            set
            {
                SetPropertyValue(ref _TransferFunctionList, value, () => TransferFunctionList);
            }
        }
        public List<ElectricSignalUnit> OutputSignalUnitsList
        {
            get
            {
                return _OutputSignalUnitsList;
            }
            set
            {
                SetPropertyValue(ref _OutputSignalUnitsList, value, () => OutputSignalUnitsList);
            }
        }
        public List<RTDWireType> WireTypeList
        {
            get
            {
                return _WireTypeList;
            }
            set
            {
                SetPropertyValue(ref _WireTypeList, value, "WireTypeList");
            }
        }
        #endregion
        #region Methods
        /// <summary>
        /// Six resolution steps from 1 down to 0.00001, each one a tenth of the step before;
        /// derived classes pick their default from this list.
        /// </summary>
        public virtual void GetResolutionList()
        {
            ResolutionList = new List<double> { 1, 0.1, 0.01, 0.001, 0.0001,0.00001 };
        }

        /// <summary>
        /// Offers FullSpan as the only tolerance type and replaces an Unknow type on the UUT with
        /// it.
        /// </summary>
        public virtual void GetAccuracyTypeList()
        {
            AccuracyTypeList = new List<AccuracyType> { Cal2.MetrologyBase.AccuracyType.FullSpan };
            var temp = UUT.SelectedToleranceType;
            if (UUT.SelectedToleranceType == AccuracyType.Unknow)
            {
                UUT.SelectedToleranceType = AccuracyTypeList.FirstOrDefault();
            }
        }

        /// <summary>
        /// Flattens the subtypes of three temperature UUT types into one list, ordered first by the
        /// order of the IDs and then by each type's SubUUTTypeList.
        /// </summary>
        public virtual void GetInputSignalTypesList()
        {
            InputSignalTypesList = new List<UUTType>();
            var temperatureUUTTypeIDs = new int[] { 200000, 200100, 200200 };
            foreach (var uutTypeID in temperatureUUTTypeIDs)
            {
                var uutType = UUTTypeHelper.GetTemperatureUUTType(uutTypeID);
                foreach (var graduationType in uutType.SubUUTTypeList)
                {
                    InputSignalTypesList.Add(graduationType);
                }

            }
        }

        /// <summary>
        /// Copies the unit array into a new list, so the bound list does not share storage with the
        /// collection's array.
        /// </summary>
        public virtual void GetInputUnitsList()
        {
            InputSignalUnitsList = new List<Unit>(TemperatureUnitCollection.Units.UnitsArrayKCF);
        }

        public virtual void GetOutputUnitsList()
        {
            OutputSignalUnitsList = ElectricSignalUnit.GetProUnits();
        }

        /// <summary>
        /// There is no profile tracking at this level, so OnRangeTextChanged never rebuilds the
        /// profile unless a derived class overrides this.
        /// </summary>
        public override bool IsNeedUpdateCalibrationProfile()
        {
            return false;
        }

        public virtual void GetUUTResulation()
        {

        }

        /// <summary>
        /// Runs only when the range is valid and the derived class reports that the profile is out
        /// of date. It clears the window's profile and the UUT's stored profile data first. It then
        /// builds a new profile with UUTCalProfileHelper, using no parent window and an empty
        /// title, and puts that profile on the window.
        /// </summary>
        public virtual void OnRangeTextChanged(RoutedEventArgs e)
        {
            if (UUT.Pro_IsValialInputRange() && IsNeedUpdateCalibrationProfile())
            {
                IndustryStandardType selectedstandard = IndustryStandardType.JJG;
                var temp = UUT.SelectedToleranceType;
                if (UUT.SelectedToleranceType.TypeID != AccuracyType.VerificationLevel.TypeID)
                {
                    selectedstandard = IndustryStandardType.ISO17025;
                }
                DUTWindowVM.UUTProfile = null;
                UUT.CalProfileData = null;
                var profileHelper = new UUTCalProfileHelper(UUT, null, false, true, parentWindow: null, title: "");
                DUTWindowVM.UUTProfile = profileHelper.Profile;
            }
        }
        public virtual void UUTSubTypeSelectionChanged()
        {

        }
        /// <summary>
        /// Data is valid only with a valid input range, a tolerance span and a resolution; only
        /// then is InputSignalString rebuilt. For example, LRV 0, URV 100 and unit "℃" give
        /// "(0~100)℃". Invalid data leaves the string as it was.
        /// </summary>
        public override bool IsValidData()
        {
            bool valid = UUT.Pro_IsValialInputRange();
            valid = valid && UUT.ToleranceSpan.HasValue;
            valid = valid && UUT.UUTResolution.HasValue;
            if (valid)
            {
                UUT.InputSignalString = string.Format("({0}~{1}){2}", UUT.InputSignalLRV.Value, UUT.InputSignalURV.Value, UUT.InputSignalUnit);
            }
            return valid;
        }
        #endregion
    }
}
