/*
 * Editor view model for the digital-indicator UUT feature, registered with DUTFeatureViewModel
 * under "400010" and built on Pro_InstrumentFeatureViewModelData, whose constructor fills the
 * shared option lists before this constructor body runs. For a UUT that is new and not marked
 * latest, it fills in the unit, subtype, tolerance type, full-span tolerance and resolution
 * defaults. For any other UUT it syncs the two visibility properties to the UUT's stored
 * base-error calculation type. It also edits custom temperature tolerances through a dialog and
 * tells the base range handler whether the calibration profile must be rebuilt.
 */
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Business.Base.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration.Profiles.Process;

namespace Cal2.Wpf.Modules.UUT.ViewModels.ProcessInstrumentFeatureNew
{
    [DUTFeatureViewModel("400010")]
    public class Pro_Digital_IndicatorFeatureViewModel : Pro_InstrumentFeatureViewModelData
    {
        #region Properties
        #region Fields
        private Pro_BaseErrorCalType _SelectedBaseErrorCal = Pro_BaseErrorCalType.CalWithAccurate;
        private ObservableCollection<Pro_BaseErrorCalType> _CalTypeList;
        /// <summary>
        /// The initial values match the CalWithAccurate branch of CalTypeSelectionChanged: the
        /// fixed-value box is hidden and the accuracy input is shown.
        /// </summary>
        public Visibility _IsShowFixedValueBox = Visibility.Collapsed;
        public Visibility _IsAccurateEnabled = Visibility.Visible;
        #endregion Fields
        #region Commands
        public IDelegateCommand CustomIndicatorToleranceCommand { get; private set; }
        public IDelegateCommand CalTypeSelectionChangedCommand { get; private set; }

        #endregion
        public ObservableCollection<Pro_BaseErrorCalType> CalTypeList
        {
            get
            {
                return _CalTypeList;
            }
            set
            {
                SetPropertyValue(ref _CalTypeList, value, "CalTypeList");
            }
        }
        public Pro_BaseErrorCalType SelectedBaseErrorCalType
        {
            get
            {
                return _SelectedBaseErrorCal;
            }
            set
            {
                SetPropertyValue(ref _SelectedBaseErrorCal, value, "SelectedBaseErrorCalType");
            }
        }
        public Visibility IsShowFixedValueBox
        {
            get
            {
                return _IsShowFixedValueBox;
            }
            set
            {
                SetPropertyValue(ref _IsShowFixedValueBox, value, "IsShowFixedValueBox");
            }
        }
        public Visibility IsAccurateEnabled
        {
            get
            {
                return _IsAccurateEnabled;
            }
            set
            {
                SetPropertyValue(ref _IsAccurateEnabled, value, "IsAccurateEnabled");
            }
        }
        #endregion
        #region Constructor

        public Pro_Digital_IndicatorFeatureViewModel(EditUUTViewModel dutWindowVM, Cal2.DomainModel.UUT uut, UUTConfiguration configuration)
            : base(dutWindowVM, uut, configuration)
        {
            this.CustomIndicatorToleranceCommand = new DelegateCommand<Cal2.DomainModel.UUT>(this.CustomIndicatorTolerance);
            CalTypeSelectionChangedCommand = new DelegateCommand(CalTypeSelectionChanged);
            // Copies the shared Pro_BaseErrorCalType.CalTypeList into an observable collection so
            // the view can bind to it.
            CalTypeList = new ObservableCollection<Pro_BaseErrorCalType>(Pro_BaseErrorCalType.CalTypeList);
            // These are the full-span accuracy choices; the first one, 0.1, is the default applied
            // below.
            AccuracyList = new List<double>() { 0.1, 0.2, 0.3, 0.5, 1 };
            // Defaults are applied only to a UUT that is new and not the latest one; any other UUT
            // keeps its stored values and only has its visibility synced.
            if (UUT.IsNew && !UUT.IsLatestUUT)
            {
                // 根据地时物理量设置温度的单位；
                if (string.IsNullOrEmpty(UUT.InputSignalUnit))
                {
                    UUT.InputSignalUnit = GlobalParam.Instance.DefaultTemperatureUnit.Display;
                }
                // Takes the first subtype of the current UUT type, or the default value when that
                // list is empty.
                UUT.UUTSubType = UUT.CurrentUUTType.SubUUTTypeList.FirstOrDefault();

                if (UUT.SelectedToleranceType == AccuracyType.Unknow)
                {
                    UUT.SelectedToleranceType = AccuracyType.VerificationLevel;// JJG tolerance
                }

                // Both null and NaN count as unset, so in either case the tolerance gets the
                // default 0.1.
                if (UUT.ToleranceFullSpan == null || double.IsNaN(UUT.ToleranceFullSpan.Value))
                {
                    UUT.ToleranceFullSpan = AccuracyList.FirstOrDefault();
                }
                // With the base resolution list {1, 0.1, 0.01, 0.001, 0.0001, 0.00001} this picks
                // 0.1; a resolution that is already set is left alone.
                UUT.UUTResolution = UUT.UUTResolution == null ? ResolutionList.FirstOrDefault(t => t == 0.1) : UUT.UUTResolution;
            }
            else
            {
                // For an existing UUT, sets the fixed-value box and accuracy visibility from its
                // saved calculation type.
                CalTypeSelectionChanged();
            }
        }
        #endregion
        #region Methods


        public override void UUTSubTypeSelectionChanged()
        {
            base.UUTSubTypeSelectionChanged();
        }
        /// <summary>
        /// Opens the custom tolerance dialog on a view model built from the UUT's current
        /// tolerances. Only a true dialog result copies the edited list back and re-serializes it
        /// into ToleranceCustomData, so cancelling or closing the dialog leaves the UUT untouched.
        /// Any exception is passed to ExceptionHelper and is not rethrown.
        /// </summary>
        protected virtual void CustomIndicatorTolerance(Cal2.DomainModel.UUT uut)
        {
            try
            {
                var vm = new NewCustomTemperatureToleranceViewModel(uut.CustomTemperatureTolerance.Tolerances);
                var result = this._uiVisualizer.ShowDialog(
                    "Cal2UI_Temperature_NewCustomTemperatureToleranceView",
                    vm);
                if (result != null && result.Value)
                {
                    uut.CustomTemperatureTolerance.Tolerances = vm.Tolerances;
                    uut.ToleranceCustomData = uut.CustomTemperatureTolerance.WriteToBuffer();
                }
            }
            catch (System.Exception exception)
            {
                ExceptionHelper.HandleException(exception);
            }
        }

        public override void SetDataToUUT()
        {

        }
        /// <summary>
        /// Reports that a rebuild is needed only when the current profile is a
        /// Pro_Digital_IndicatorCalibrationProfile and its input range bounds or unit display
        /// differ from a Pro_TemperatureIndicatorGaugeInfo built from the UUT. For example, a
        /// profile for 0 to 100 checked against a UUT now set to 0 to 150 returns true. A null or
        /// differently typed profile returns false, so the base OnRangeTextChanged does not rebuild
        /// it.
        /// </summary>
        public override bool IsNeedUpdateCalibrationProfile()
        {
            var profile = this.DUTWindowVM.UUTProfile as Pro_Digital_IndicatorCalibrationProfile;
            var inputGaugeUUTInfo = new Pro_TemperatureIndicatorGaugeInfo(UUT);
            if (profile != null && (!(profile.InputSignalURV == inputGaugeUUTInfo.InputSignalURV && profile.InputSignalLRV == inputGaugeUUTInfo.InputSignalLRV)
                || profile.InputSignalUnit != inputGaugeUUTInfo.InputSignalUnit.Display))
            {
                return true;
            }

            else return false;
        }
        /// <summary>
        /// Maps the UUT's base-error calculation type to the two visibility properties.
        /// Accuracy-based types show the accuracy input and hide the fixed-value box,
        /// CalWithFixedValue does the reverse, and any other value leaves both unchanged.
        /// </summary>
        private void CalTypeSelectionChanged()
        {
            if (UUT.SelectedBaseErrorCalType == Pro_BaseErrorCalType.CalWithAccurate ||
                UUT.SelectedBaseErrorCalType == Pro_BaseErrorCalType.CalWithAccurateAndResolution)
            {
                IsShowFixedValueBox = Visibility.Collapsed;
                IsAccurateEnabled = Visibility.Visible;
            }
            else if (UUT.SelectedBaseErrorCalType == Pro_BaseErrorCalType.CalWithFixedValue)
            {
                IsShowFixedValueBox = Visibility.Visible;
                IsAccurateEnabled = Visibility.Collapsed;
            }
        }

        #endregion
    }
}
