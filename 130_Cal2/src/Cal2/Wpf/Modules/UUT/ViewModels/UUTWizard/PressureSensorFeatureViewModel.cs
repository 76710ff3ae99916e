/*
 * Backs the pressure-sensor feature page of the UUT wizard: it loads the pick lists the page binds
 * to, fills defaults for a new UUT or reselects stored values for an existing one, and keeps the
 * UUT's tolerance settings and the visible accuracy panel in step. InitView loads every list first
 * and ends by calling AccuracySelectedIndexChange, which reads AccuracyTypeList, AccuracyGradeList
 * and AccuracyGradeCN. IsValid checks the entered range and tolerance and also writes derived
 * values back onto the UUT. The custom-accuracy command opens a dialog that edits the same UUT
 * object.
 */
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.UserPlugin;
using Cal2.Util;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
namespace Cal2.Wpf.Modules.UUT.ViewModels.UUTWizard
{
    public class PressureSensorFeatureViewModel : FeatureInfoPageViewModel
    {
        private double _CustomerLRV = 4;
        private double _CustomerURV = 20;

        /// <summary>
        /// Filled by MEF composition, not by the constructor; NewCustomAccuracyMethod calls it, so
        /// the command needs a composed instance.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;
        public PressureSensorFeatureViewModel(DomainModel.UUT uut)
            : base(uut)
        {
            CustomAccuracyCommand = new DelegateCommand(NewCustomAccuracyMethod);
            _UUTTypeID = 100600;
            // Six decade steps from 1 down to 0.00001; InitView gives a new UUT the first entry,
            // 1, as its resolution.
            ResolutionList = new ObservableCollection<double>()
            {
                1,
                0.1,
                0.01,
                0.001,
                0.0001,
                0.00001,
            };
        }

        public IDelegateCommand CustomAccuracyCommand { get; private set; }
        private List<Unit> _PressureUnitList;
        public List<Unit> PressureUnitList
        {
            get { return _PressureUnitList; }
            set { SetPropertyValue(ref _PressureUnitList, value, "PressureUnitList"); }
        }


        private List<ServiceConditionType> _ServiceConditionTypeList;
        public List<ServiceConditionType> ServiceConditionTypeList
        {
            get { return _ServiceConditionTypeList; }
            set { SetPropertyValue(ref _ServiceConditionTypeList, value, "ServiceConditionTypeList"); }
        }

        private List<ElectricSignalUnit> _OutputSignalUnitList;
        public List<ElectricSignalUnit> OutputSignalUnitList
        {
            get { return _OutputSignalUnitList; }
            set { SetPropertyValue(ref _OutputSignalUnitList, value, "OutputSignalUnitList"); }
        }

        private ElectricSignalUnit _OutputSignalUnitSelectedItem;
        public ElectricSignalUnit OutputSignalUnitSelectedItem
        {
            get
            {
                return _OutputSignalUnitSelectedItem;
            }
            set
            {
                SetPropertyValue(ref _OutputSignalUnitSelectedItem, value, "OutputSignalUnitSelectedItem");
                // The value must not be null, since its Name is read here; this keeps the
                // resolution unit label equal to the chosen output unit.
                ResolutionUnit = OutputSignalUnitSelectedItem.Name;
            }
        }

        private ObservableCollection<double> _ResolutionList;
        public ObservableCollection<double> ResolutionList
        {
            get { return _ResolutionList; }
            set { SetPropertyValue(ref _ResolutionList, value, "ResolutionList"); }
        }

        private string _ResolutionUnit;

        public string ResolutionUnit
        {
            get { return _ResolutionUnit; }
            set { SetPropertyValue(ref _ResolutionUnit, value, "ResolutionUnit"); }
        }


        public double CustomerLRV
        {
            get { return _CustomerLRV; }
            set { SetPropertyValue(ref _CustomerLRV, value, "CustomerLRV"); }
        }

        public double CustomerURV
        {
            get { return _CustomerURV; }
            set { SetPropertyValue(ref _CustomerURV, value, "CustomerURV"); }
        }


        private List<PressureSensorType> _PressureSensorTypeList;
        public List<PressureSensorType> PressureSensorTypeList
        {
            get { return _PressureSensorTypeList; }
            set { SetPropertyValue(ref _PressureSensorTypeList, value, "PressureSensorTypeList"); }
        }

        private List<SensorLinearType> _SensorLinearTypeList;
        public List<SensorLinearType> SensorLinearTypeList
        {
            get { return _SensorLinearTypeList; }
            set { SetPropertyValue(ref _SensorLinearTypeList, value, "SensorLinearTypeList"); }
        }

        private List<SensorWorkLine> _SensorWorkLineList;
        public List<SensorWorkLine> SensorWorkLineList
        {
            get { return _SensorWorkLineList; }
            set { SetPropertyValue(ref _SensorWorkLineList, value, "SensorWorkLineList"); }
        }

        private List<AccuracyType> _AccuracyTypeList;
        public List<AccuracyType> AccuracyTypeList
        {
            get { return _AccuracyTypeList; }
            set { SetPropertyValue(ref _AccuracyTypeList, value, "AccuracyTypeList"); }
        }

        private List<ASMEGradeType> _AccuracyGradeList;
        public List<ASMEGradeType> AccuracyGradeList
        {
            get { return _AccuracyGradeList; }
            set { SetPropertyValue(ref _AccuracyGradeList, value, "AccuracyGradeList"); }
        }

        /// <summary>
        /// Levels offered in the VerificationLevel panel. Each use here checks it for null, but a
        /// non-null list is indexed at [0], so it must not be empty.
        /// </summary>
        public ObservableCollection<double> AccuracyGradeCN { get; set; }

        /// <summary>
        /// The four panel flags start as default(Visibility), which is Visible; after
        /// AccuracySelectedIndexChange exactly one of them is Visible for each of the four
        /// tolerance types it handles.
        /// </summary>
        private Visibility _AccuracyCN;
        public Visibility AccuracyCN
        {
            get { return _AccuracyCN; }
            set { SetPropertyValue(ref _AccuracyCN, value, "AccuracyCN"); }
        }
        private Visibility _AccuracyOne;
        public Visibility AccuracyOne
        {
            get { return _AccuracyOne; }
            set { SetPropertyValue(ref _AccuracyOne, value, "AccuracyOne"); }
        }
        private Visibility _AccuracyTwo;
        public Visibility AccuracyTwo
        {
            get { return _AccuracyTwo; }
            set { SetPropertyValue(ref _AccuracyTwo, value, "AccuracyTwo"); }
        }
        private Visibility _AccuracyThree;
        public Visibility AccuracyThree
        {
            get { return _AccuracyThree; }
            set { SetPropertyValue(ref _AccuracyThree, value, "AccuracyThree"); }
        }

        /// <summary>
        /// Set by IsValid: false while the range is missing or inverted, true once the range checks
        /// pass, even if IsValid later returns false.
        /// </summary>
        private bool _IsEnableCustom;
        public bool IsEnableCustom
        {
            get { return _IsEnableCustom; }
            set
            {
                SetPropertyValue(ref _IsEnableCustom, value, "IsEnableCustom");
            }
        }
        private bool _OpenCustomFlyout;
        public bool OpenCustomFlyout
        {
            get { return _OpenCustomFlyout; }
            set
            {
                SetPropertyValue(ref _OpenCustomFlyout, value, "OpenCustomFlyout");
            }
        }


        protected override void InitView()
        {
            base.InitView();
            SensorLinearTypeList = SensorLinearType.GetItems();
            SensorWorkLineList = SensorWorkLine.GetItems();

            PressureUnitList = Unit.GetPressureUnits();
            PressureSensorTypeList = PressureSensorType.GetAllSensorTypes();
            OutputSignalUnitList = ElectricSignalUnit.GetUnits();
            ServiceConditionTypeList = ServiceConditionType.GetServiceConditionType();
            if (UUTProfile != null)
            {
                AccuracyTypeList = UUTProfile.GetAccuracyTypeList();
            }
            else
            {
                AccuracyTypeList = GlobalDAO.GetAccuracyTypeListByUUTConfiguration(UUT);
            }
            // Whichever branch above ran, the list the page keeps holds VerificationLevel as its
            // one entry.
            AccuracyTypeList = new List<AccuracyType>()
            { 
                AccuracyType.VerificationLevel,
            };
            AccuracyGradeList = ASMEGradeType.GetAllGradeTypes();
            AccuracyGradeCN = GlobalParam.Instance.PressureSensor.Accuracy.AccuracyList;
            // A stored span is copied into the field of its tolerance type, so the matching panel
            // shows it.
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
                UUT.InputSignalUnit = GlobalParam.Instance.DefaultPressureUnit.Name;
                if (SensorLinearTypeList != null && SensorLinearTypeList.Count > 0)
                    UUT.SensorLinearTypeObject = SensorLinearTypeList[0];
                if (SensorWorkLineList != null && SensorWorkLineList.Count > 0)
                    UUT.SensorWorkLineObject = SensorWorkLineList[0];
                if (OutputSignalUnitList != null && OutputSignalUnitList.Count > 0)
                    OutputSignalUnitSelectedItem = OutputSignalUnitList[0];
                // Only the null case is guarded; an empty list would throw at [0].
                if (AccuracyGradeCN != null)
                    UUT.ToleranceSpan = AccuracyGradeCN[0];
                CalibratingPeriodDefinition calibratingPeriod = CalibratingPeriodDAO.GetData(UUT);
                if (calibratingPeriod != null)
                {
                    // CalInterval is a byte, so the stored period value is expected to lie within
                    // 0 to 255.
                    UUT.CalInterval = (byte)calibratingPeriod.Value;
                    UUT.CalIntervalDateTypeObject = calibratingPeriod.DateType;
                }
                UUT.Resolution = ResolutionList[0];
            }
            else
            {
                // Existing device: reselect the stored output unit. The second branch matches the
                // name ignoring case; a stored unit that matches none selects the first entry.
                foreach (ElectricSignalUnit sUnit in OutputSignalUnitList)
                {
                    if (!string.IsNullOrEmpty(UUT.OutputSignalUnit) && UUT.OutputSignalUnit.Equals(sUnit.Name))
                    {
                        OutputSignalUnitSelectedItem = sUnit;
                        break;
                    }
                    else if (!string.IsNullOrEmpty(UUT.OutputSignalUnit) && UUT.OutputSignalUnit.Equals(sUnit.Name, StringComparison.OrdinalIgnoreCase))
                    {
                        OutputSignalUnitSelectedItem = sUnit;
                        break;
                    }
                }

                // An empty stored unit name skips this fallback and leaves nothing selected.
                if (OutputSignalUnitSelectedItem == null && !string.IsNullOrEmpty(UUT.OutputSignalUnit) && OutputSignalUnitList.Count > 0)
                    OutputSignalUnitSelectedItem = OutputSignalUnitList[0];
            }
            // Runs last, because it reads the lists loaded above and the values just defaulted or
            // reselected.
            AccuracySelectedIndexChange();
        }

        /// <summary>
        /// Normalizes the tolerance type to an entry of AccuracyTypeList, then sets the UUT value
        /// that type needs and shows its panel; the Custom branch changes only visibility.
        /// </summary>
        public void AccuracySelectedIndexChange()
        {
            if (UUT.SelectedToleranceType == AccuracyType.Unknow || !AccuracyTypeList.Contains(UUT.SelectedToleranceType))
                UUT.SelectedToleranceType = AccuracyTypeList[0];
            else
                UUT.SelectedToleranceType = AccuracyTypeList.Where(t => t.TypeID == UUT.SelectedToleranceType.TypeID).FirstOrDefault();

            if (UUT.SelectedToleranceType == AccuracyType.FullSpan)
            {
                // The full-span box value becomes the effective span.
                UUT.ToleranceSpan = UUT.ToleranceFullSpan;
                AccuracyOne = Visibility.Visible;
                AccuracyCN = AccuracyTwo = AccuracyThree = Visibility.Hidden;
            }
            else if (UUT.SelectedToleranceType == AccuracyType.Grade)
            {
                // A new UUT always starts at grade A4; an existing one keeps its grade if the list
                // contains it, else falls back to A4.
                if (UUT.IsNew)
                    UUT.ASMEGrade = ASMEGradeType.A4;
                if (UUT.ASMEGrade == ASMEGradeType.Unknow || !AccuracyGradeList.Contains(UUT.ASMEGrade))
                    UUT.ASMEGrade = AccuracyGradeList.Where(t => t.TypeID == ASMEGradeType.A4.TypeID).FirstOrDefault();
                else
                    UUT.ASMEGrade = AccuracyGradeList.Where(t => t.TypeID == UUT.ASMEGrade.TypeID).FirstOrDefault();
                AccuracyOne = AccuracyCN = AccuracyThree = Visibility.Hidden;
                AccuracyTwo = Visibility.Visible;
            }
            else if (UUT.SelectedToleranceType == AccuracyType.Custom)
            {
                AccuracyTwo = AccuracyCN = AccuracyOne = Visibility.Hidden;
                AccuracyThree = Visibility.Visible;
            }
            else if (UUT.SelectedToleranceType == AccuracyType.VerificationLevel)
            {
                // A stored level missing from the list is replaced by the first entry: with levels
                // 0.1 and 0.25 and a stored 0.5, the level becomes 0.1, and ToleranceSpan follows
                // it.
                if (AccuracyGradeCN != null && !AccuracyGradeCN.Contains(UUT.ToleranceLevelSelectedItem))
                    UUT.ToleranceLevelSelectedItem = AccuracyGradeCN[0];
                UUT.ToleranceSpan = UUT.ToleranceLevelSelectedItem;
                AccuracyTwo = AccuracyOne = AccuracyThree = Visibility.Hidden;
                AccuracyCN = Visibility.Visible;
            }
        }
        /// <summary>
        /// Derives UUTResolution from the range, only for the two subtype IDs checked here and only
        /// when IsValialRange accepts the range.
        /// </summary>
        public void RangeTextChange()
        {
            if ((UUT.UUTSubType.UUTTypeID == 10030040 || UUT.UUTSubType.UUTTypeID == 10030030) && UUT.IsValialRange())
            {
                // Uses the bound with the larger absolute value, and LRV on a tie: with LRV -200
                // and URV 100, -200 is passed with a limit of 5.
                int digi = DataLengthRound.GetDigits((Math.Abs((double)UUT.InputSignalLRV)) < Math.Abs((double)UUT.InputSignalURV) ? (double)UUT.InputSignalURV : (double)UUT.InputSignalLRV, 5);
                // Turns the digit count into a step: 3 digits give 1/10^3 = 0.001.
                UUT.UUTResolution = (double)(1.0 / Math.Pow(10, digi));
            }
        }
        private void NewCustomAccuracyMethod()
        {
            string title = string.Empty;
            if (UUT.IsNew)
                title = LanguageHelper.Instance.GetString("LANG_UUT_TESTCONFIGURATION_NEWCUSTOMACCURACY");
            else
                title = LanguageHelper.Instance.GetString("LANG_UUT_TESTCONFIGURATION_EDITCUSTOMACCURACY");

            // If the stored custom-accuracy range no longer matches the input range in min, max or
            // unit, the old segments are dropped, so the dialog does not show segments for a
            // different range.
            if (UUT.CustomAccuracyRangeMin != (double)UUT.InputSignalLRV || UUT.CustomAccuracyRangeMax != (double)UUT.InputSignalURV || UUT.CustomAccuracyRangeUnit != UUT.InputSignalUnit)
            {
                UUT.SegmentAccuracy = null;
            }
            NewCustomAccuracyViewModel ncVM = new NewCustomAccuracyViewModel(UUT)
            {
                Title = title,
            };
            // The dialog edits the UUT passed to its view model; the returned result is not read
            // here.
            bool? dr = _uiVisualizer.ShowDialog("Cal2UI_BaseData_NewCustomAccuracyView", ncVM);
        }

        /// <summary>
        /// Checks run in order and the first failure returns false; values written before that
        /// point stay on the UUT.
        /// </summary>
        internal override bool IsValid()
        {
            if (!UUT.InputSignalURV.HasValue)
            {
                IsEnableCustom = false;
                return false;
            }
            // Inversion counts only when a bound is above zero: LRV 10 with URV 5 fails, while LRV
            // -50 with URV -100 passes.
            if (!UUT.InputSignalLRV.HasValue || ((UUT.InputSignalLRV.Value > 0 || UUT.InputSignalURV.Value > 0) && UUT.InputSignalLRV.Value >= UUT.InputSignalURV.Value))
            {
                IsEnableCustom = false;
                return false;
            }

            // Type A rejects a negative LRV; the other types reject an LRV below -105 kPa,
            // compared as Pressure values in the entered unit.
            if (UUT.PressureSensorType == PressureSensorType.A)
            {
                if (UUT.InputSignalLRV.Value < 0)
                    return false;
            }
            else
            {
                if (new Pressure(UUT.InputSignalLRV.Value, UUT.InputSignalUnit) < new Pressure(-105, "kPa"))
                    return false;
            }
            IsEnableCustom = true;

            // Range checks are done, so the custom button is already enabled even if this check
            // fails.
            if (!IsConSTSoftware || !UUT.ServiceConditionID.HasValue)
                return false;
            if (UUT.SelectedToleranceType == AccuracyType.FullSpan)
            {
                // The unit is written before the span check, so it is set even when the span is
                // rejected; a FullSpan span must lie strictly between 0 and 100.
                UUT.ToleranceUnit = "%FS";
                if (!UUT.ToleranceSpan.HasValue || UUT.ToleranceSpan.Value <= 0 || UUT.ToleranceSpan.Value >= 100)
                {
                    return false;
                }
            }
            else
            {
                UUT.ToleranceUnit = string.Empty;
            }
            // Reads the selected item's Name, so an output unit must be selected by now.
            UUT.OutputSignalUnit = OutputSignalUnitSelectedItem.Name;
            if (UUT.InputSignalLRV.HasValue && UUT.InputSignalURV.HasValue && !string.IsNullOrEmpty(UUT.InputSignalUnit))
            {
                // Builds the range text: LRV 0, URV 100 and unit kPa give "(0~100)kPa"; the output
                // string below uses the same pattern.
                UUT.InputSignalString = string.Format("({0}~{1}){2}", UUT.InputSignalLRV.Value, UUT.InputSignalURV.Value, UUT.InputSignalUnit);
            }
            if (UUT.OutputSignalLRV.HasValue && UUT.OutputSignalURV.HasValue && !string.IsNullOrEmpty(UUT.OutputSignalUnit))
            {
                UUT.OutputSignalString = string.Format("({0}~{1}){2}", UUT.OutputSignalLRV.Value, UUT.OutputSignalURV.Value, UUT.OutputSignalUnit);
            }
            return true;
        }

    }
}
