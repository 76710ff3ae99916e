/*
 * Backs a wizard page that edits the pressure-transmitter features of a UUT. InitView fills the
 * lookup lists and then either seeds defaults for a new UUT or restores the selections of a saved
 * one. It ends by running AccuracySelectedIndexChange and then UUTSubTypeSelectedIndexChange,
 * which set the panel visibility and enablement. Those public handlers and RangeTextChange are
 * re-run when a selection or range changes, and all of them read and write the shared UUT object.
 * IsValid checks the ranges and accuracy and writes the output-signal values and display strings
 * back onto the UUT.
 */
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.UUT.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
namespace Cal2.Wpf.Modules.UUT.ViewModels.UUTWizard
{
    /// <summary>
    /// Builds on FeatureInfoPageViewModel, which supplies UUT, UUTProfile, IsConSTSoftware and
    /// _UUTTypeID, and overrides InitView and IsValid.
    /// </summary>
    public class PressureTransmitterFeatureViewModel : FeatureInfoPageViewModel
    {

        #region Properties

        /// <summary>
        /// MEF sets this after construction, so it is still null inside the constructor; only
        /// NewCustomAccuracyMethod uses it.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;

        private List<Unit> _PressureUnitList;
        private List<ElectricSignalUnit> _OutputSignalUnitList;
        private ElectricSignalUnit _OutputSignalUnitSelectedItem;
        private ObservableCollection<UUTType> _TransmitterTypeList;
        private ObservableCollection<double> _ResolutionList;
        private string _ResolutionUnit;
        private bool _IsEnable;
        private List<PressureSensorType> _PressureSensorTypeList;
        private List<ServiceConditionType> _ServiceConditionTypeList;
        /// <summary>
        /// The customer output range starts at 4 to 20. A saved UUT overwrites it in InitView, and
        /// sub-type 10030020 resets it to these values.
        /// </summary>
        private double _CustomerLRV = 4;
        private double _CustomerURV = 20;
        private List<SignalType> _GeneralPressureTransmitterTypeList;
        private SignalType _GeneralPressureTransmitterTypeSelectedItem;
        private List<TransferFunction> _TransferFunctionList;
        /// <summary>
        /// Output-range fields are visible only for two-parameter signal types under sub-type
        /// 10030010, for any non-zero parameter count after
        /// GeneralPressureTransmitterTypeSelectedIndexChange, and always for sub-type 10030020.
        /// </summary>
        private Visibility _IsOutputSignalVisibility;
        private List<AccuracyType> _AccuracyTypeList;
        private List<ASMEGradeType> _AccuracyGradeList;
        /// <summary>
        /// At most one of the four accuracy panels is made visible: One for FullSpan, Two for
        /// Grade, Three for Custom and CN for VerificationLevel.
        /// </summary>
        private Visibility _AccuracyCN;
        private Visibility _AccuracyOne;
        private Visibility _AccuracyTwo;
        private Visibility _AccuracyThree;
        public IDelegateCommand CustomAccuracyCommand
        {
            get;
            private set;
        }
        private bool _IsEnableCustom;
        private bool _OpenCustomFlyout;
        /// <summary>
        /// All six flags start true. Within this class only the two output flags are ever cleared,
        /// by IsValid.
        /// </summary>
        private bool _IsWaitingForDataInputLRV;
        private bool _IsWaitingForDataInputURV;
        private bool _IsWaitingForDataOutputLRV;
        private bool _IsWaitingForDataOutputURV;
        private bool _IsWaitingForDataAccuracy;
        private bool _IsWaitingForDataResolution;

        #endregion

        #region Constructor
        public PressureTransmitterFeatureViewModel(DomainModel.UUT uut) : base(uut)
        {
            CustomAccuracyCommand = new DelegateCommand(NewCustomAccuracyMethod);
            // Only IsValid updates IsWaitingForDataOutputURV and IsWaitingForDataOutputLRV; the
            // other four keep this value unless other code changes them.
            IsWaitingForDataAccuracy = IsWaitingForDataResolution = IsWaitingForDataOutputURV = IsWaitingForDataOutputLRV = IsWaitingForDataInputURV = IsWaitingForDataInputLRV = true;
            _UUTTypeID = 100300;

            // These six powers of ten, from 1 down to 0.00001, are the only resolutions InitView
            // keeps for a new UUT. Entry 0, which is 1, is the fallback.
            ResolutionList = new ObservableCollection<double>() { 1, 0.1, 0.01, 0.001, 0.0001, 0.00001 };
        }

        #endregion

        #region Properties

        public List<Unit> PressureUnitList
        {
            get { return _PressureUnitList; }
            set
            {
                SetPropertyValue(ref _PressureUnitList, value, () => PressureUnitList);
            }
        }

        public List<ElectricSignalUnit> OutputSignalUnitList
        {
            get { return _OutputSignalUnitList; }
            set { SetPropertyValue(ref _OutputSignalUnitList, value, () => OutputSignalUnitList); }
        }

        /// <summary>
        /// Callers must pass a non-null unit, because after the store the setter reads its Name to
        /// keep ResolutionUnit in step.
        /// </summary>
        public ElectricSignalUnit OutputSignalUnitSelectedItem
        {
            get { return _OutputSignalUnitSelectedItem; }
            set
            {
                SetPropertyValue(ref _OutputSignalUnitSelectedItem, value, () => OutputSignalUnitSelectedItem);

                ResolutionUnit = OutputSignalUnitSelectedItem.Name;
            }
        }

        public ObservableCollection<UUTType> TransmitterTypeList
        {
            get { return _TransmitterTypeList; }
            set { SetPropertyValue(ref _TransmitterTypeList, value, () => TransmitterTypeList); }
        }

        public ObservableCollection<double> ResolutionList
        {
            get { return _ResolutionList; }
            set { SetPropertyValue(ref _ResolutionList, value, () => ResolutionList); }
        }

        /// <summary>
        /// Holds the output unit name for sub-types 10030010 and 10030020, and the input pressure
        /// unit for sub-types 10030030 and 10030040.
        /// </summary>
        public string ResolutionUnit
        {
            get { return _ResolutionUnit; }
            set { SetPropertyValue(ref _ResolutionUnit, value, () => ResolutionUnit); }
        }

        /// <summary>
        /// Set true only by the 10030010 branch of UUTSubTypeSelectedIndexChange and false by the
        /// other two branches.
        /// </summary>
        public bool IsEnable
        {
            get { return _IsEnable; }
            set { SetPropertyValue(ref _IsEnable, value, () => IsEnable); }
        }

        public double CustomerLRV
        {
            get { return _CustomerLRV; }
            set { SetPropertyValue(ref _CustomerLRV, value, () => CustomerLRV); }
        }

        public double CustomerURV
        {
            get { return _CustomerURV; }
            set { SetPropertyValue(ref _CustomerURV, value, () => CustomerURV); }
        }

        public List<PressureSensorType> PressureSensorTypeList
        {
            get { return _PressureSensorTypeList; }
            set { SetPropertyValue(ref _PressureSensorTypeList, value, () => PressureSensorTypeList); }
        }

        public List<ServiceConditionType> ServiceConditionTypeList
        {
            get { return _ServiceConditionTypeList; }
            set { SetPropertyValue(ref _ServiceConditionTypeList, value, () => ServiceConditionTypeList); }
        }

        public List<SignalType> GeneralPressureTransmitterTypeList
        {
            get { return _GeneralPressureTransmitterTypeList; }
            set { SetPropertyValue(ref _GeneralPressureTransmitterTypeList, value, () => GeneralPressureTransmitterTypeList); }
        }

        public SignalType GeneralPressureTransmitterTypeSelectedItem
        {
            get { return _GeneralPressureTransmitterTypeSelectedItem; }
            set { SetPropertyValue(ref _GeneralPressureTransmitterTypeSelectedItem, value, () => GeneralPressureTransmitterTypeSelectedItem); }
        }

        public List<TransferFunction> TransferFunctionList
        {
            get { return _TransferFunctionList; }
            set { SetPropertyValue(ref _TransferFunctionList, value, () => TransferFunctionList); }
        }

        public Visibility IsOutputSignalVisibility
        {
            get { return _IsOutputSignalVisibility; }
            set { SetPropertyValue(ref _IsOutputSignalVisibility, value, () => this.IsOutputSignalVisibility); }
        }

        public List<AccuracyType> AccuracyTypeList
        {
            get { return _AccuracyTypeList; }
            set { SetPropertyValue(ref _AccuracyTypeList, value, () => AccuracyTypeList); }
        }

        public List<ASMEGradeType> AccuracyGradeList
        {
            get { return _AccuracyGradeList; }
            set { SetPropertyValue(ref _AccuracyGradeList, value, () => AccuracyGradeList); }
        }

        /// <summary>
        /// A plain auto-property with no change notification, assigned once in InitView from
        /// GlobalParam. It supplies the allowed verification-level values.
        /// </summary>
        public ObservableCollection<double> AccuracyGradeCN
        {
            get;
            set;
        }

        public Visibility AccuracyCN
        {
            get { return _AccuracyCN; }
            set { SetPropertyValue(ref _AccuracyCN, value, () => AccuracyCN); }
        }

        public Visibility AccuracyOne
        {
            get { return _AccuracyOne; }
            set { SetPropertyValue(ref _AccuracyOne, value, () => AccuracyOne); }
        }

        public Visibility AccuracyTwo
        {
            get { return _AccuracyTwo; }
            set { SetPropertyValue(ref _AccuracyTwo, value, () => AccuracyTwo); }
        }

        public Visibility AccuracyThree
        {
            get { return _AccuracyThree; }
            set { SetPropertyValue(ref _AccuracyThree, value, () => AccuracyThree); }
        }

        public bool IsEnableCustom
        {
            get { return _IsEnableCustom; }
            set { SetPropertyValue(ref _IsEnableCustom, value, () => IsEnableCustom); }
        }

        public bool OpenCustomFlyout
        {
            get { return _OpenCustomFlyout; }
            set { SetPropertyValue(ref _OpenCustomFlyout, value, () => OpenCustomFlyout); }
        }

        public bool IsWaitingForDataInputLRV
        {
            get { return _IsWaitingForDataInputLRV; }
            set { SetPropertyValue(ref _IsWaitingForDataInputLRV, value, () => IsWaitingForDataInputLRV); }
        }

        public bool IsWaitingForDataInputURV
        {
            get { return _IsWaitingForDataInputURV; }
            set { SetPropertyValue(ref _IsWaitingForDataInputURV, value, () => IsWaitingForDataInputURV); }
        }

        public bool IsWaitingForDataOutputLRV
        {
            get { return _IsWaitingForDataOutputLRV; }
            set { SetPropertyValue(ref _IsWaitingForDataOutputLRV, value, () => IsWaitingForDataOutputLRV); }
        }

        public bool IsWaitingForDataOutputURV
        {
            get { return _IsWaitingForDataOutputURV; }
            set { SetPropertyValue(ref _IsWaitingForDataOutputURV, value, () => IsWaitingForDataOutputURV); }
        }

        public bool IsWaitingForDataAccuracy
        {
            get { return _IsWaitingForDataAccuracy; }
            set { SetPropertyValue(ref _IsWaitingForDataAccuracy, value, () => IsWaitingForDataAccuracy); }
        }

        public bool IsWaitingForDataResolution
        {
            get { return _IsWaitingForDataResolution; }
            set { SetPropertyValue(ref _IsWaitingForDataResolution, value, () => IsWaitingForDataResolution); }
        }


        #endregion

        /// <summary>
        /// Lookup lists are loaded first, because every default chosen below is taken from them.
        /// The two selection handlers run last, so they see the final UUT state.
        /// </summary>
        protected override void InitView()
        {
            base.InitView();

            // Requires UUT.UUTTypeID to be set; the sub-type choices come from that type's
            // SubUUTTypeList.
            TransmitterTypeList = UUTTypeHelper.GetUUTType(UUT.UUTTypeID.Value).SubUUTTypeList;
            PressureUnitList = Unit.GetPressureUnits();
            PressureSensorTypeList = PressureSensorType.GetAllSensorTypes();
            GeneralPressureTransmitterTypeList = SignalType.GetGeneralPressureTransmitterSignalTypes();
            ServiceConditionTypeList = ServiceConditionType.GetServiceConditionType();
            OutputSignalUnitList = ElectricSignalUnit.GetUnits();
            // A profile's accuracy types take precedence; without a profile, the list comes from
            // the UUT configuration.
            if (UUTProfile != null)
            {
                AccuracyTypeList = UUTProfile.GetAccuracyTypeList();
            }
            else
            {
                AccuracyTypeList = GlobalDAO.GetAccuracyTypeListByUUTConfiguration(UUT);
            }
            AccuracyGradeList = ASMEGradeType.GetAllGradeTypes();
            AccuracyGradeCN = GlobalParam.Instance.PressureTransmitter.Accuracy.AccuracyList;
            TransferFunctionList = TransferFunction.GetTransferFunctiontItems();

            // Copies the stored span into the field for its tolerance kind.
            // AccuracySelectedIndexChange later copies that field back into ToleranceSpan, so the
            // saved value survives the round trip.
            if (UUT.ToleranceSpan.HasValue)
            {
                if (UUT.SelectedToleranceType == AccuracyType.VerificationLevel)
                {
                    UUT.ToleranceLevelSelectedItem = UUT.ToleranceSpan.Value;
                }
                else if (UUT.SelectedToleranceType == AccuracyType.FullSpan)
                {
                    UUT.ToleranceFullSpan = UUT.ToleranceSpan;
                }
            }

            if (UUT.IsNew)
            {
                // A scanned UUT keeps its scanned input unit, sub-type and transfer function;
                // otherwise the default pressure unit and the first list entries are used.
                if (!UUT.IsScanEdit)
                {
                    UUT.InputSignalUnit = GlobalParam.Instance.DefaultPressureUnit.Name;
                    if (TransmitterTypeList != null && TransmitterTypeList.Count > 0)
                        UUT.UUTSubType = TransmitterTypeList[0];

                    if (TransferFunctionList != null && TransferFunctionList.Count > 0)
                        UUT.TransferFuncation = (byte)TransferFunctionList[0].ID;
                }

                if (GeneralPressureTransmitterTypeList != null && GeneralPressureTransmitterTypeList.Count > 0)
                    GeneralPressureTransmitterTypeSelectedItem = GeneralPressureTransmitterTypeList[0];

                if (OutputSignalUnitList != null && OutputSignalUnitList.Count > 0)
                    OutputSignalUnitSelectedItem = OutputSignalUnitList[0];

                // A new UUT starts with the first verification level as its tolerance span
                // whenever that list exists.
                if (AccuracyGradeCN != null)
                    UUT.ToleranceSpan = AccuracyGradeCN[0];

                // When a calibration period is defined for this UUT, it seeds the interval and its
                // date type.
                CalibratingPeriodDefinition period = CalibratingPeriodDAO.GetData(UUT);

                if (period != null)
                {
                    UUT.CalInterval = (byte)period.Value;
                    UUT.CalIntervalDateTypeObject = period.DateType;
                }

                // A missing or NaN resolution becomes 1. Otherwise the value is turned into a
                // digit count and back into a resolution, which is kept only if it equals one of
                // the six list entries and otherwise replaced by 1.
                if (!UUT.Resolution.HasValue || double.IsNaN(UUT.Resolution.Value))
                {
                    UUT.Resolution = ResolutionList[0];
                }
                else
                {
                    double resolution = DataLengthRound.GetResolution(DecimalDigitsRound.GetDataDigits(UUT.Resolution.Value));
                    if (ResolutionList.Contains(resolution))
                    {
                        UUT.Resolution = resolution;
                    }
                    else
                    {
                        UUT.Resolution = ResolutionList[0];
                    }
                }
            }
            else
            {
                // A saved UUT restores its signal type by ID, and with it the customer output
                // range. Both OutputSignalLRV and OutputSignalURV must then have values.
                foreach (SignalType signalType in GeneralPressureTransmitterTypeList)
                {
                    if (UUT.OutputSignalTypeID.HasValue && signalType.ID == UUT.OutputSignalTypeID.Value)
                    {
                        GeneralPressureTransmitterTypeSelectedItem = signalType;

                        CustomerLRV = (double)UUT.OutputSignalLRV.Value;
                        CustomerURV = (double)UUT.OutputSignalURV.Value;

                        break;
                    }
                }

                // The list is walked in order, and the first unit matching either exactly or
                // ignoring case wins. An earlier case-insensitive match therefore beats a later
                // exact one.
                foreach (ElectricSignalUnit unit in OutputSignalUnitList)
                {
                    if (!String.IsNullOrEmpty(UUT.OutputSignalUnit) && UUT.OutputSignalUnit.Equals(unit.Name))
                    {
                        OutputSignalUnitSelectedItem = unit;
                        break;
                    }
                    else if (!String.IsNullOrEmpty(UUT.OutputSignalUnit) && !String.IsNullOrEmpty(unit.Name) && UUT.OutputSignalUnit.Equals(unit.Name, StringComparison.OrdinalIgnoreCase))
                    {
                        OutputSignalUnitSelectedItem = unit;
                        break;
                    }
                }

                // Falls back to the first unit only when a stored unit name exists but matched
                // nothing. An empty stored name leaves the selection unset.
                if (OutputSignalUnitSelectedItem == null && !String.IsNullOrEmpty(UUT.OutputSignalUnit) && OutputSignalUnitList.Count > 0)
                    OutputSignalUnitSelectedItem = OutputSignalUnitList[0];
            }

            // Accuracy is normalised before the sub-type branch sets signal type and visibility.
            AccuracySelectedIndexChange();
            UUTSubTypeSelectedIndexChange();
        }

        #region Event

        /// <summary>
        /// Branches on three sub-type groups: 10030010, 10030020, and 10030030 or 10030040. Any
        /// other ID leaves every property unchanged.
        /// </summary>
        public void UUTSubTypeSelectedIndexChange()
        {
            if (UUT.UUTSubType.UUTTypeID == 10030010)
            {
                // For a new UUT, each call resets the signal type to the first entry in the list.
                if (UUT.IsNew && GeneralPressureTransmitterTypeList != null && GeneralPressureTransmitterTypeList.Count > 0)
                    GeneralPressureTransmitterTypeSelectedItem = GeneralPressureTransmitterTypeList[0];

                // For this sub-type, the output range fields are shown only when the signal type
                // takes exactly two parameters.
                if (GeneralPressureTransmitterTypeSelectedItem != null && GeneralPressureTransmitterTypeSelectedItem.ParameterCount == 2)
                    IsOutputSignalVisibility = Visibility.Visible;
                else
                    IsOutputSignalVisibility = Visibility.Hidden;

                ResolutionUnit = OutputSignalUnitSelectedItem.Name;

                IsEnable = true;
            }
            else if (UUT.UUTSubType.UUTTypeID == 10030020)
            {
                // This sub-type fixes the output to an electric signal of 4 to 20 in the first
                // output unit. The fields are shown but locked because IsEnable is false.
                GeneralPressureTransmitterTypeSelectedItem = SignalType.ElectricSignal;
                CustomerLRV = 4;
                CustomerURV = 20;
                OutputSignalUnitSelectedItem = OutputSignalUnitList.Count > 0 ? OutputSignalUnitList[0] : null;

                IsOutputSignalVisibility = Visibility.Visible;
                IsEnable = false;
                ResolutionUnit = OutputSignalUnitSelectedItem.Name;
            }
            else if (UUT.UUTSubType.UUTTypeID == 10030040 || UUT.UUTSubType.UUTTypeID == 10030030)
            {
                // These sub-types output pressure, so the output fields are hidden and the
                // resolution is expressed in the input pressure unit.
                GeneralPressureTransmitterTypeSelectedItem = SignalType.Pressure;
                IsOutputSignalVisibility = Visibility.Hidden;
                IsEnable = false;
                ResolutionUnit = UUT.InputSignalUnit;
            }
        }

        /// <summary>
        /// Ensures SelectedToleranceType is an entry from AccuracyTypeList, picks the panel for it,
        /// and syncs ToleranceSpan from the field for that kind.
        /// </summary>
        public void AccuracySelectedIndexChange()
        {
            // A null, Unknow or unlisted type falls back to the first list entry. Otherwise it is
            // replaced by the list entry with the same TypeID.
            if (UUT.SelectedToleranceType == null || UUT.SelectedToleranceType == AccuracyType.Unknow || !AccuracyTypeList.Contains(UUT.SelectedToleranceType))
            {
                UUT.SelectedToleranceType = AccuracyTypeList[0];
            }
            else
            {
                UUT.SelectedToleranceType = AccuracyTypeList.Where(t => t.TypeID == UUT.SelectedToleranceType.TypeID).FirstOrDefault();
            }

            if (UUT.SelectedToleranceType == AccuracyType.FullSpan)
            {
                // Full span takes its value from ToleranceFullSpan, which InitView seeded from the
                // stored span.
                UUT.ToleranceSpan = UUT.ToleranceFullSpan;
                AccuracyOne = Visibility.Visible;
                AccuracyThree = AccuracyTwo = AccuracyCN = Visibility.Hidden;
            }
            else if (UUT.SelectedToleranceType == AccuracyType.Grade)
            {
                // A new UUT is always set to grade A4. Any grade that is null, Unknow or not in
                // the list also becomes the A4 list entry; a valid one is swapped for the list
                // entry with its TypeID.
                if (UUT.IsNew)
                    UUT.ASMEGrade = ASMEGradeType.A4;

                if (UUT.ASMEGrade == null || UUT.ASMEGrade == ASMEGradeType.Unknow || !AccuracyGradeList.Contains(UUT.ASMEGrade))
                {
                    UUT.ASMEGrade = AccuracyGradeList.Where(t => t.TypeID == ASMEGradeType.A4.TypeID).FirstOrDefault();
                }
                else
                {
                    UUT.ASMEGrade = AccuracyGradeList.Where(t => t.TypeID == UUT.ASMEGrade.TypeID).FirstOrDefault();
                }

                AccuracyThree = AccuracyOne = AccuracyCN = Visibility.Hidden;
                AccuracyTwo = Visibility.Visible;
            }
            else if (UUT.SelectedToleranceType == AccuracyType.Custom)
            {
                // Custom accuracy leaves ToleranceSpan untouched; its values are edited through
                // CustomAccuracyCommand.
                AccuracyTwo = AccuracyOne = AccuracyCN = Visibility.Hidden;
                AccuracyThree = Visibility.Visible;
            }
            else if (UUT.SelectedToleranceType == AccuracyType.VerificationLevel)
            {
                // The selected level must be one of AccuracyGradeCN, else it becomes the first
                // entry, and ToleranceSpan then mirrors the level.
                if (AccuracyGradeCN != null && !AccuracyGradeCN.Contains(UUT.ToleranceLevelSelectedItem))
                    UUT.ToleranceLevelSelectedItem = AccuracyGradeCN[0];
                UUT.ToleranceSpan = UUT.ToleranceLevelSelectedItem;
                AccuracyTwo = AccuracyOne = AccuracyThree = Visibility.Hidden;
                AccuracyCN = Visibility.Visible;
            }
        }

        /// <summary>
        /// Only for sub-types 10030030 and 10030040 with a valid range, derives UUTResolution from
        /// the endpoint of larger magnitude.
        /// </summary>
        public void RangeTextChange()
        {
            if ((UUT.UUTSubType.UUTTypeID == 10030040 || UUT.UUTSubType.UUTTypeID == 10030030) && UUT.IsValialRange())
            {
                // URV is used when its magnitude is strictly larger, otherwise LRV. For LRV -100
                // and URV 60 this picks -100, and ties pick LRV.
                int digits = DataLengthRound.GetDigits(Math.Abs(UUT.InputSignalLRV.Value) < Math.Abs(UUT.InputSignalURV.Value) ? UUT.InputSignalURV.Value : UUT.InputSignalLRV.Value, 5);

                // The digit count becomes a power-of-ten step; for example, 3 digits gives 1 /
                // 10^3 = 0.001.
                UUT.UUTResolution = (1.0 / (Math.Pow(10, digits)));
            }
        }

        /// <summary>
        /// Shows the output fields for any non-zero parameter count, unlike the 10030010 branch,
        /// which shows them only for exactly two.
        /// </summary>
        public void GeneralPressureTransmitterTypeSelectedIndexChange()
        {
            if (GeneralPressureTransmitterTypeSelectedItem.ParameterCount == 0)
                IsOutputSignalVisibility = Visibility.Hidden;
            else
                IsOutputSignalVisibility = Visibility.Visible;
        }

        /// <summary>
        /// Opens the custom-accuracy dialog on the same UUT, titled for creating or editing
        /// according to UUT.IsNew.
        /// </summary>
        private void NewCustomAccuracyMethod()
        {
            string strTitle = string.Empty;

            if (UUT.IsNew)
                strTitle = LanguageHelper.Instance.GetString("LANG_UUT_TESTCONFIGURATION_NEWCUSTOMACCURACY");
            else
                strTitle = LanguageHelper.Instance.GetString("LANG_UUT_TESTCONFIGURATION_EDITCUSTOMACCURACY");


            // Custom segments belong to one input range. If the stored min, max or unit differ
            // from the current input range, the segments are dropped so the dialog starts empty.
            if (UUT.CustomAccuracyRangeMin != UUT.InputSignalLRV.Value || UUT.CustomAccuracyRangeMax != UUT.InputSignalURV.Value || UUT.CustomAccuracyRangeUnit != UUT.InputSignalUnit)
            {
                UUT.SegmentAccuracy = null;
            }

            NewCustomAccuracyViewModel viewModel = new NewCustomAccuracyViewModel(UUT)
            {
                Title = strTitle,
            };
            // The dialog is found by the view name string and edits UUT through the new view
            // model.
            bool? ret = _uiVisualizer.ShowDialog("Cal2UI_BaseData_NewCustomAccuracyView", viewModel);
        }

        #endregion

        #region Invalid

        /// <summary>
        /// Checks the range first, then the output range (only for 10030010 with two parameters),
        /// then accuracy and service condition. It writes output values and display strings as side
        /// effects.
        /// </summary>
        internal override bool IsValid()
        {
            bool isValid = UUT.IsValialRange();

            // The custom-accuracy command is enabled only while the input range itself is valid.
            IsEnableCustom = isValid;

            if (UUT.UUTSubType.UUTTypeID == 10030010 && GeneralPressureTransmitterTypeSelectedItem.ParameterCount == 2)
            {
                if (Double.IsNaN(CustomerURV))
                {
                    IsWaitingForDataOutputURV = true;
                    return false;
                }
                else
                {
                    IsWaitingForDataOutputURV = false;
                }

                // The output LRV must be a number strictly below URV. For example, LRV 20 and URV
                // 4 flag OutputLRV and return false before any output field is written.
                if (Double.IsNaN(CustomerLRV) || CustomerLRV >= CustomerURV)
                {
                    IsWaitingForDataOutputLRV = true;
                    return false;
                }
                else
                {
                    IsWaitingForDataOutputLRV = false;
                }
            }
            else
            {
                IsWaitingForDataOutputURV = false;
                IsWaitingForDataOutputLRV = false;
            }

            isValid = isValid && UUT.IsValialAccuracy();

            // This term is false whenever IsConSTSoftware is false or no service condition is
            // chosen, so the page is valid only when both hold.
            isValid = isValid && (IsConSTSoftware && UUT.ServiceConditionID.HasValue);

            // These fields are written even when the page is invalid, as long as both customer
            // values are numbers. A zero-parameter signal copies the input range and unit as the
            // output.
            if (!Double.IsNaN(CustomerLRV) && !Double.IsNaN(CustomerURV))
            {
                if (GeneralPressureTransmitterTypeSelectedItem.ParameterCount == 0)
                {
                    UUT.OutputSignalLRV = UUT.InputSignalLRV;
                    UUT.OutputSignalURV = UUT.InputSignalURV;
                    UUT.OutputSignalUnit = UUT.InputSignalUnit;
                }
                else
                {
                    UUT.OutputSignalLRV = CustomerLRV;
                    UUT.OutputSignalURV = CustomerURV;
                    UUT.OutputSignalUnit = OutputSignalUnitSelectedItem.Name;
                }

                UUT.OutputSignalTypeID = GeneralPressureTransmitterTypeSelectedItem.ID;

            }

            if (isValid)
            {
                // The input string is built only for a valid page. LRV 0, URV 100 and unit kPa
                // give "(0~100)kPa".
                UUT.InputSignalString = string.Format("({0}~{1}){2}", UUT.InputSignalLRV.Value, UUT.InputSignalURV.Value, UUT.InputSignalUnit);
            }

            // The output string is refreshed whenever all three output fields are set, whether or
            // not the page is valid.
            if (UUT.OutputSignalLRV.HasValue && UUT.OutputSignalURV.HasValue && !string.IsNullOrEmpty(UUT.OutputSignalUnit))
            {
                UUT.OutputSignalString = string.Format("({0}~{1}){2}", UUT.OutputSignalLRV.Value, UUT.OutputSignalURV.Value, UUT.OutputSignalUnit);
            }

            return isValid;
        }
        #endregion

        /// <summary>
        /// Keeps ResolutionUnit equal to the input pressure unit when that unit changes, but only
        /// for sub-types 10030030 and 10030040, whose resolution is in pressure.
        /// </summary>
        public void PressureTransmitterPressureUnitSelectedIndexChange()
        {
            if (UUT.UUTSubType.UUTTypeID == 10030040 || UUT.UUTSubType.UUTTypeID == 10030030)
            {
                ResolutionUnit = UUT.InputSignalUnit;
            }
        }
    }
}
