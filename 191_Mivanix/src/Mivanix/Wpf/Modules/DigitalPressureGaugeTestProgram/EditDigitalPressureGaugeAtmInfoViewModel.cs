/*
 * Lets the user edit the range, accuracy, resolution and tolerance of an
 * AtmInfoOfDigitalPressureGauge in a dialog. The constructor copies the object's values into
 * bindable properties and fills the choice lists. The user then edits only those properties. OK is
 * the only place that writes them back to the object, and it then requests a close with true.
 * Choosing an accuracy type switches which of the two accuracy inputs is visible.
 */
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;

namespace Cal2.Wpf.Modules.DigitalPressureGaugeTestProgram
{
    public class EditDigitalPressureGaugeAtmInfoViewModel : ViewModel
    {
        /// <summary>
        /// The object being edited. It is never null after the constructor, and only OK changes its
        /// contents.
        /// </summary>
        private AtmInfoOfDigitalPressureGauge _AtmInfo;
        private double _Resolution = default(double);
        private double _Tolerance = default(double);
        private double _InputSignalLRV = default(double);
        private double _InputSignalURV = default(double);
        private Unit _InputSignalUnitObject = default(Unit);
        /// <summary>
        /// Holds the accuracy value used when the type is VerificationLevel. ToleranceFullSpan
        /// holds the one used for FullSpan. Both start from the same stored FSPercent.
        /// </summary>
        private double _ToleranceLevelSelectedItem = default(double);
        private double _ToleranceFullSpan = default(double);
        /// <summary>
        /// 准确度类型
        /// </summary>
        private AccuracyType _SelectedToleranceType = default(AccuracyType);
        private List<double> _ResolutionList = default(List<double>);
        private List<AccuracyType> _AccuracyTypeList = default(List<AccuracyType>);
        private List<Unit> _PressureUnitList = default(List<Unit>);
        private ObservableCollection<double> _AccuracyGradeCN = default(ObservableCollection<double>);
        /// <summary>
        /// Both inputs start collapsed, so neither shows until an accuracy type is set.
        /// </summary>
        private Visibility _IsShowAccuracyLevelItem = Visibility.Collapsed;
        private Visibility _IsShowAccuracyFullSpanItem = Visibility.Collapsed;
        public AtmInfoOfDigitalPressureGauge AtmInfo
        {
            get { return _AtmInfo; }
            set { SetPropertyValue(ref _AtmInfo, value, () => AtmInfo); }
        }
        public double Resolution
        {
            get { return _Resolution; }
            set { SetPropertyValue(ref _Resolution, value, () => Resolution); }
        }
        public double Tolerance
        {
            get { return _Tolerance; }
            set { SetPropertyValue(ref _Tolerance, value, () => Tolerance); }
        }
        public double InputSignalLRV
        {
            get { return _InputSignalLRV; }
            set { SetPropertyValue(ref _InputSignalLRV, value, () => InputSignalLRV); }
        }
        public double InputSignalURV
        {
            get { return _InputSignalURV; }
            set { SetPropertyValue(ref _InputSignalURV, value, () => InputSignalURV); }
        }
        public Unit InputSignalUnitObject
        {
            get { return _InputSignalUnitObject; }
            set { SetPropertyValue(ref _InputSignalUnitObject, value, () => InputSignalUnitObject); }
        }
        public double ToleranceLevelSelectedItem
        {
            get { return _ToleranceLevelSelectedItem; }
            set { SetPropertyValue(ref _ToleranceLevelSelectedItem, value, () => ToleranceLevelSelectedItem); }
        }
        public double ToleranceFullSpan
        {
            get { return _ToleranceFullSpan; }
            set { SetPropertyValue(ref _ToleranceFullSpan, value, () => ToleranceFullSpan); }
        }

        /// <summary>
        /// 准确度类型
        /// </summary>
        public AccuracyType SelectedToleranceType
        {
            get { return _SelectedToleranceType; }
            set
            {
                // Both are collapsed before the new type is stored, so switching types hides the
                // previous input. A type other than VerificationLevel or FullSpan leaves both
                // hidden.
                IsShowAccuracyLevelItem = Visibility.Collapsed;
                IsShowAccuracyFullSpanItem = Visibility.Collapsed;
                SetPropertyValue(ref _SelectedToleranceType, value, () => SelectedToleranceType);
                if (value == AccuracyType.VerificationLevel)
                {
                    IsShowAccuracyLevelItem = Visibility.Visible;
                }
                else if (value == AccuracyType.FullSpan)
                {
                    IsShowAccuracyFullSpanItem = Visibility.Visible;
                }
            }
        }
        public List<double> ResolutionList
        {
            get { return _ResolutionList; }
            set { SetPropertyValue(ref _ResolutionList, value, "ResolutionList"); }
        }

        public List<AccuracyType> AccuracyTypeList
        {
            get { return _AccuracyTypeList; }
            set { SetPropertyValue(ref _AccuracyTypeList, value, "AccuracyTypeList"); }
        }

        /// <summary>
        /// 压力单位
        /// </summary>
        public List<Unit> PressureUnitList
        {
            get { return _PressureUnitList; }
            set { SetPropertyValue(ref _PressureUnitList, value, "PressureUnitList"); }
        }

        /// <summary>
        /// 中文标准
        /// </summary>
        public ObservableCollection<double> AccuracyGradeCN
        {
            get { return _AccuracyGradeCN; }
            set { SetPropertyValue(ref _AccuracyGradeCN, value, "AccuracyGradeCN"); }
        }

        public Visibility IsShowAccuracyLevelItem
        {
            get { return _IsShowAccuracyLevelItem; }
            set { SetPropertyValue(ref _IsShowAccuracyLevelItem, value, () => IsShowAccuracyLevelItem); }
        }

        public Visibility IsShowAccuracyFullSpanItem
        {
            get { return _IsShowAccuracyFullSpanItem; }
            set { SetPropertyValue(ref _IsShowAccuracyFullSpanItem, value, () => IsShowAccuracyFullSpanItem); }
        }

        public IDelegateCommand OKCommand { get; private set; }

        /// <summary>
        /// A null atmInfo is replaced by a new, empty object, so the dialog can also create info
        /// from nothing.
        /// </summary>
        public EditDigitalPressureGaugeAtmInfoViewModel(AtmInfoOfDigitalPressureGauge atmInfo)
            : base()
        {
            OKCommand = new DelegateCommand(OK);

            this.AtmInfo = atmInfo;
            if (AtmInfo == null)
                AtmInfo = new AtmInfoOfDigitalPressureGauge();
            Resolution = AtmInfo.Resolution;
            Tolerance = AtmInfo.Tolerance;
            // If PressureAccuracy is null, the type keeps its default and both accuracy values
            // stay 0.
            if (AtmInfo.PressureAccuracy != null)
            {
                // Going through the property setter here also sets the two visibility flags to
                // match the stored type.
                SelectedToleranceType = AtmInfo.PressureAccuracy.Type;
                // Both inputs get the stored FSPercent, so the value is already filled in
                // whichever type the user picks.
                ToleranceLevelSelectedItem = AtmInfo.PressureAccuracy.FSPercent;
                ToleranceFullSpan = AtmInfo.PressureAccuracy.FSPercent;
            }
            if (AtmInfo.PressureRange != null)
            {
                // The lower and upper limits are read from the P of Down and Up.
                InputSignalLRV = AtmInfo.PressureRange.Down.P;
                InputSignalURV = AtmInfo.PressureRange.Up.P;
                InputSignalUnitObject = AtmInfo.PressureRange.Unit;
            }


            // Six step sizes, each ten times smaller than the one before, from 1 down to 0.00001.
            ResolutionList = new List<double>() { 1, 0.1, 0.01, 0.001, 0.0001, 0.00001 };

            PressureUnitList = Unit.GetPressureUnits();

            // With CompanyName.中文 both accuracy types are offered; otherwise only FullSpan is.
            if (ACalProductInfo.Company == CompanyName.中文)
                AccuracyTypeList = new List<AccuracyType>() { AccuracyType.VerificationLevel, AccuracyType.FullSpan };
            else
                AccuracyTypeList = new List<AccuracyType>() { AccuracyType.FullSpan };
        }


        /// <summary>
        /// Writes the edited values into AtmInfo and closes the dialog.
        /// </summary>
        private void OK()
        {
            // PressureRange is always replaced with a new object built from the current limits and
            // unit, even if nothing changed.
            AtmInfo.PressureRange = new PressureRange(InputSignalLRV, InputSignalURV, InputSignalUnitObject);
            // The accuracy value stored comes from the input that matches the selected type. For
            // example, with FullSpan and ToleranceFullSpan 0.05, FSPercent becomes 0.05 and
            // ToleranceLevelSelectedItem is ignored. Any other type leaves PressureAccuracy
            // unchanged.
            if (SelectedToleranceType == AccuracyType.VerificationLevel)
            {
                AtmInfo.PressureAccuracy.Type = AccuracyType.VerificationLevel;
                AtmInfo.PressureAccuracy.FSPercent = ToleranceLevelSelectedItem;
            }
            else if (SelectedToleranceType == AccuracyType.FullSpan)
            {
                AtmInfo.PressureAccuracy.Type = AccuracyType.FullSpan;
                AtmInfo.PressureAccuracy.FSPercent = ToleranceFullSpan;
            }

            AtmInfo.Resolution = Resolution;
            AtmInfo.Tolerance = Tolerance;

            // Closing with true comes after all writes, so the caller sees the updated AtmInfo.
            RaiseCloseRequest(true);
        }
    }
}
