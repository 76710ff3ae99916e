/*
 * Backs the editing screen for one process-instrument feature. The constructor fills the
 * calibration-method and accuracy choice lists. If the UUT is new and not flagged IsLatestUUT, it
 * writes defaults into the shared UUT; otherwise it only matches the fixed-value and accuracy box
 * visibility to the UUT's stored calibration type. CalTypeSelectionChanged does that visibility
 * sync and is bound through CalTypeSelectionChangedCommand so the view can rerun it when the
 * choice changes. IsNeedUpdateCalibrationProfile compares the window's current profile with an
 * info object built from the UUT. IsValidData reports whether CircuitCycle is set. All edited
 * state lives on the UUT and on DUTWindowVM, both reached through the base class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Timers;
using System.Windows;

using Cal2.Device.Base;
using Cal2.Device.Interfaces;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.Calibration.UUTInfo.ProcessNew;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Wpf.Business.Base.ViewModels;
using Cal2.Wpf.Business.Base;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase.Views;

using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;

using Cal2;
using Cal2.Device;
using Cal2.SpreadSheet;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.Modules.Schedules;
using Cal2.Wpf.Modules.UUT.Views;
using System.Collections.ObjectModel;

namespace Cal2.Wpf.Modules.UUT.ViewModels.ProcessInstrumentFeatureNew
{
    [DUTFeatureViewModel("400040")]
    public class Pro_CircuitDetectorFeatureViewModel
        : Pro_InstrumentFeatureViewModelData
    {
        public Pro_CircuitDetectorFeatureViewModel(EditUUTViewModel dutWindowVM, DomainModel.UUT uut,  DomainModel.TestConfiguration.UUTConfiguration configuration)
            : base(dutWindowVM, uut, configuration)
        {
            // The view triggers the same visibility sync that the constructor runs for existing
            // UUTs.
            this.CalTypeSelectionChangedCommand = new DelegateCommand(CalTypeSelectionChanged);

            // Only two methods are offered here. CalTypeSelectionChanged also handles
            // CalWithAccurateAndResolution, so a UUT stored with that value still gets the
            // accuracy box shown.
            this.CalTypeList = new ObservableCollection<Pro_BaseErrorCalType>
            {
                Pro_BaseErrorCalType.CalWithAccurate,
                Pro_BaseErrorCalType.CalWithFixedValue,
            };

            // The first entry, 0.1, becomes the default ToleranceFullSpan for a new UUT below.
            this.AccuracyList = new List<double>()
            {
                0.1,0.2,0.3,0.5,1.0
            };

            // Defaults are applied only to a new UUT that is not marked latest. An existing UUT
            // keeps its stored values and goes to the else branch, which changes visibility only.
            if (this.UUT.IsNew && !this.UUT.IsLatestUUT)
            {
                if (String.IsNullOrEmpty(this.UUT.InputSignalUnit))
                {
                    this.UUT.InputSignalUnit = GlobalParam.Instance.DefaultTemperatureUnit.Display;
                }
                // The sub type is replaced unconditionally with the first sub type of the current
                // UUT type, or with null if that list is empty, even when a sub type was already
                // set.
                this.UUT.UUTSubType = this.UUT.CurrentUUTType.SubUUTTypeList.FirstOrDefault();
                if (this.UUT.SelectedToleranceType == AccuracyType.Unknow)
                {
                    this.UUT.SelectedToleranceType = AccuracyType.VerificationLevel;
                }
                // Null and NaN both count as unset. The cast to double is reached only for a
                // non-null value because || short-circuits.
                if (this.UUT.ToleranceFullSpan == null || double.IsNaN((double)this.UUT.ToleranceFullSpan))
                {
                    this.UUT.ToleranceFullSpan = this.AccuracyList.FirstOrDefault();
                }

                // An existing resolution is kept. Only a null one takes the first entry of the
                // base class's ResolutionList.
                this.UUT.UUTResolution = this.UUT.UUTResolution ?? this.ResolutionList.FirstOrDefault();
            }
            else
            {
                // This runs for existing UUTs so the boxes match the stored calibration type as
                // soon as the screen opens.
                this.CalTypeSelectionChanged();
            }
        }

        #region property

        public Cal2.Windows.Interfaces.IDelegateCommand CalTypeSelectionChangedCommand { get; private set; }

        private ObservableCollection<Pro_BaseErrorCalType> _CalTypeList;
        public ObservableCollection<Pro_BaseErrorCalType> CalTypeList
        {
            get { return _CalTypeList; }
            set { SetPropertyValue(ref _CalTypeList, value, "CalTypeList"); }

        }

        private Pro_BaseErrorCalType _SelectedBaseErrorCal = Pro_BaseErrorCalType.CalWithAccurate;
        public Pro_BaseErrorCalType SelectedBaseErrorCalType
        {
            get { return _SelectedBaseErrorCal; }
            set
            {
                SetPropertyValue(ref _SelectedBaseErrorCal, value, "SelectedBaseErrorCalType");
            }
        }

        public Visibility _IsShowFixedValueBox = Visibility.Collapsed;
        public Visibility IsShowFixedValueBox
        {
            get { return _IsShowFixedValueBox; }
            set { SetPropertyValue(ref _IsShowFixedValueBox, value, "IsShowFixedValueBox"); }
        }

        public Visibility _IsAccurateEnabled = Visibility.Visible;
        public Visibility IsAccurateEnabled
        {
            get { return _IsAccurateEnabled; }
            set { SetPropertyValue(ref _IsAccurateEnabled, value, "IsAccurateEnabled"); }
        }
        #endregion

        #region function

        /// <summary>
        /// The two checks are independent. Accurate types show the accuracy box and hide the
        /// fixed-value box, and CalWithFixedValue does the reverse. Any other value leaves both
        /// visibilities as they were, so the field initialisers (fixed box collapsed, accuracy
        /// visible) stay in effect.
        /// </summary>
        public void CalTypeSelectionChanged()
        {
            if (this.UUT.SelectedBaseErrorCalType == Pro_BaseErrorCalType.CalWithAccurate || this.UUT.SelectedBaseErrorCalType == Pro_BaseErrorCalType.CalWithAccurateAndResolution)
            {
                this.IsShowFixedValueBox = Visibility.Collapsed;
                this.IsAccurateEnabled = Visibility.Visible;
            }
            if (this.UUT.SelectedBaseErrorCalType == Pro_BaseErrorCalType.CalWithFixedValue)
            {
                this.IsShowFixedValueBox = Visibility.Visible;
                this.IsAccurateEnabled = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Returns true only when the current profile is a circuit-detector profile and its upper
        /// value, lower value or unit differs from the UUT. A null profile or a profile of any
        /// other type gives false.
        /// </summary>
        public override bool IsNeedUpdateCalibrationProfile()
        {
            Pro_CircuitDetectorCalibrationProfile caliProfile = this.DUTWindowVM.UUTProfile as Pro_CircuitDetectorCalibrationProfile;
            // Builds the info object from the UUT so the comparison uses its typed unit. The
            // profile's unit string is compared with that unit's Display text.
            Pro_CircuitDetectorInfo uutInfo = new Pro_CircuitDetectorInfo(this.UUT);

            //判断当前规格中的输入信号与UUT中的输入信号是否匹配
            if (caliProfile != null && (caliProfile.InputSignalURV != uutInfo.InputSignalURV || caliProfile.InputSignalLRV != uutInfo.InputSignalLRV
                || caliProfile.InputSignalUnit != uutInfo.InputSignalUnit.Display))
            {
                return true;
            }

            return false;
        }

        public override bool IsValidData()
        {
            bool result = true;
            // The initial true is overwritten, so validity depends only on CircuitCycle being
            // non-null.
            result = this.UUT.CircuitCycle != null;

            return result;
        }
        #endregion
    }
}
