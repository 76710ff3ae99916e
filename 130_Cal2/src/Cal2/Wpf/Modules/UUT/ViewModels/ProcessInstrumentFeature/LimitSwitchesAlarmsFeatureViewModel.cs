/*
 * Provides the edit view model for limit switches and alarms, built on the loop-instrument base
 * chain. The constructor fills the alarm-type and accuracy lists. For a new UUT that is not
 * flagged as latest, it fills in unit, subtype, tolerance type, full-span tolerance and resolution
 * defaults. Every other UUT instead has its visibility flags synced to its stored calculation
 * type. CalTypeSelectionChanged keeps two Visibility properties in step with the selected
 * calculation type, so the view shows either a fixed value box or the accuracy and resolution
 * controls. A command lets the user edit a custom temperature tolerance list, which is written
 * back onto the UUT.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Wpf.Business.Base.ViewModels;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.ViewModels;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Selbera.Domain;

namespace Cal2.Wpf.Modules.UUT.ViewModels.ProcessInstrumentFeature
{
    /// <summary>
    /// 开关及报警器
    /// </summary>
    [DUTFeatureViewModel("330040")]
    public class LimitSwitchesAlarmsFeatureViewModel : LoopInstrumentsFeatureViewModel
    {
        #region Private variables
        /// <summary>
        /// Starts hidden, which matches the state CalTypeSelectionChanged sets for the
        /// accuracy-based types; a new, non-latest UUT never calls that method, so it keeps this
        /// initial state.
        /// </summary>
        public Visibility _IsShowFixedValueBox = Visibility.Collapsed;
        /// <summary>
        /// Starts visible, paired with the hidden fixed value box above.
        /// </summary>
        public Visibility _IsAccurateEnabled = Visibility.Visible;
        private ObservableCollection<Pro_BaseErrorCalType> _CalTypeList;
        /// <summary>
        /// 精确度列表
        /// </summary>
        private List<double> _AccuracyList;
        #endregion
        #region Properties

        /// <summary>
        /// 报警方式列表,开关精度列表
        /// </summary>
        public ObservableCollection<Pro_BaseErrorCalType> CalTypeList
        {
            get { return _CalTypeList; }
            set { SetPropertyValue(ref _CalTypeList, value, "CalTypeList"); }
        }

        /// <summary>
        /// 精确度列表
        /// </summary>
        public List<double> AccuracyList
        {
            get { return _AccuracyList; }
            set
            {
                SetPropertyValue(ref _AccuracyList, value, () => AccuracyList);
            }
        }

        /// <summary>
        /// 控制指定值控件是否显示
        /// </summary>
        public Visibility IsShowFixedValueBox
        {
            get { return _IsShowFixedValueBox; }
            set { SetPropertyValue(ref _IsShowFixedValueBox, value, "IsShowFixedValueBox"); }
        }

        /// <summary>
        /// 控制精确度分辨率控件是否显示
        /// </summary>
        public Visibility IsAccurateEnabled
        {
            get { return _IsAccurateEnabled; }
            set { SetPropertyValue(ref _IsAccurateEnabled, value, "IsAccurateEnabled"); }
        }

        /// <summary>
        /// 自定义指示误差限命令
        /// </summary>
        public IDelegateCommand CustomIndicatorToleranceCommand { get; private set; }

        /// <summary>
        /// 报警方式切换事件
        /// </summary>
        public IDelegateCommand CalTypeSelectionChangedCommand { get; private set; }
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="LimitSwitchesAlarmsFeatureViewModel" /> class.
        /// 构造函数 开关及报警器
        /// </summary>
        /// <param name="dutWindowVM">The dut window VM.</param>
        /// <param name="uut">The uut.</param>
        /// <param name="configuration">The configuration.</param>
        public LimitSwitchesAlarmsFeatureViewModel(EditUUTViewModel dutWindowVM, DomainModel.UUT uut, UUTConfiguration configuration)
            : base(dutWindowVM, uut, configuration)
        {
            CustomIndicatorToleranceCommand = new DelegateCommand<DomainModel.UUT>(CustomIndicatorTolerance);
            CalTypeSelectionChangedCommand = new DelegateCommand(CalTypeSelectionChanged);

            // Copies the shared static list into a new collection owned by this view model.
            CalTypeList = new ObservableCollection<Pro_BaseErrorCalType>(MetrologyBase.Pro_BaseErrorCalType.CalTypeList);

            // The first entry, 0.1, is the default full-span tolerance given to new UUTs below.
            AccuracyList = new List<double> { 0.1, 0.2, 0.3, 0.5, 1 };

            // Only a new UUT that is not flagged as latest gets defaults; any other UUT keeps its
            // stored values and only has the visibility flags synced.
            if (UUT.IsNew && !UUT.IsLatestUUT)
            {
                if (string.IsNullOrEmpty(UUT.InputSignalUnit))
                {
                    // Only an empty unit is replaced, so a unit already set on the new UUT is
                    // kept.
                    UUT.InputSignalUnit = GlobalParam.Instance.DefaultTemperatureUnit.Display;
                }

                // The subtype is reset to the first subtype of the current UUT type, or null if
                // that type has none.
                UUT.UUTSubType = UUT.CurrentUUTType.SubUUTTypeList.FirstOrDefault();

                if (UUT.SelectedToleranceType == AccuracyType.Unknow)
                {
                    UUT.SelectedToleranceType = AccuracyType.VerificationLevel;
                }

                // A missing and a NaN tolerance both count as unset; either one becomes 0.1.
                if (UUT.ToleranceFullSpan == null || double.IsNaN((Double)UUT.ToleranceFullSpan))
                {
                    UUT.ToleranceFullSpan = AccuracyList.FirstOrDefault();
                }
                // The base constructor has already replaced a missing or NaN resolution with 1, so
                // this fallback only acts if the value is still null.
                UUT.UUTResolution = UUT.UUTResolution ?? ResolutionList.FirstOrDefault();
            }
            else
            {
                CalTypeSelectionChanged();
            }
        }

        public override void GetInputLoopTypeList()
        {
            InputLoopTypeList = ElectricSignalUnit.GetLoopSignalTypeWithoutConvertor();
        }

        /// <summary>
        /// Opens the custom tolerance dialog on the UUT's current tolerance list; any exception is
        /// passed to ExceptionHelper rather than thrown to the command.
        /// </summary>
        protected virtual void CustomIndicatorTolerance(DomainModel.UUT uut)
        {
            try
            {
                NewCustomTemperatureToleranceViewModel newCustomToleranceViewModel = new NewCustomTemperatureToleranceViewModel(uut.CustomTemperatureTolerance.Tolerances);
                bool? isValid = _uiVisualizer.ShowDialog("Cal2UI_Temperature_NewCustomTemperatureToleranceView", newCustomToleranceViewModel);
                // A null or false dialog result leaves the UUT untouched; only true copies the
                // edited list back and re-serializes it into ToleranceCustomData so both stay in
                // step.
                if (isValid != null && isValid.Value)
                {
                    uut.CustomTemperatureTolerance.Tolerances = newCustomToleranceViewModel.Tolerances;
                    uut.ToleranceCustomData = uut.CustomTemperatureTolerance.WriteToBuffer();
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        public override bool IsNeedUpdateCalibrationProfile()
        {
            LOOPLimitSwitchesAlarmsCalibrationProfile profile = DUTWindowVM.UUTProfile as LOOPLimitSwitchesAlarmsCalibrationProfile;
            // True only when the window holds a profile of this type whose range or unit differs
            // from the UUT input; e.g. a profile of 0 to 100 with URV changed to 150 gives true,
            // so OnRangeTextChanged rebuilds it. No profile, or another type, gives false.
            if (profile != null && (profile.ProRangeUp != (double)UUT.InputSignalURV || profile.ProRangeDown != (double)UUT.InputSignalLRV || profile.ProRangeUnit != UUT.InputSignalUnit))
            {
                return true;
            }
            return false;
        }

        public override void SetDataToUUT()
        {
            base.SetDataToUUT();
        }

        public override bool IsValidData()
        {
            // Input range is checked first and the tolerance span only if that passes; the display
            // string is set only on success, e.g. LRV 4, URV 20, unit mA gives "(4~20)mA".
            bool validate = UUT.Pro_IsValialInputRange();
            validate = validate && UUT.ToleranceSpan.HasValue;

            if (validate)
            {

                UUT.InputSignalString = string.Format("({0}~{1}){2}", UUT.InputSignalLRV.Value, UUT.InputSignalURV.Value, UUT.InputSignalUnit);

            }

            return validate;
        }

        private void CalTypeSelectionChanged()
        {
            // Both accuracy types show the accuracy and resolution controls and hide the fixed
            // value box, the fixed value type does the reverse, and any other type leaves both
            // flags as they were.
            if (UUT.SelectedBaseErrorCalType == MetrologyBase.Pro_BaseErrorCalType.CalWithAccurate ||
                UUT.SelectedBaseErrorCalType == MetrologyBase.Pro_BaseErrorCalType.CalWithAccurateAndResolution)
            {
                IsShowFixedValueBox = Visibility.Collapsed;
                IsAccurateEnabled = Visibility.Visible;
            }
            else if (UUT.SelectedBaseErrorCalType == MetrologyBase.Pro_BaseErrorCalType.CalWithFixedValue)
            {
                IsShowFixedValueBox = Visibility.Visible;
                IsAccurateEnabled = Visibility.Collapsed;
            }
        }
    }
}
