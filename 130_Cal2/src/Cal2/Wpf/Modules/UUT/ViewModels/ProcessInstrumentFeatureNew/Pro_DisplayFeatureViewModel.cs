/*
 * Backs the display-instrument feature editor. The constructor sets the accuracy and
 * simulation-type lists and, for a new non-plugin UUT, fills an unset tolerance type, unit,
 * full-span tolerance and deviation bounds. It then works out which panels are visible for both
 * new and existing UUTs. Visibility is derived in one direction: the sub type decides whether the
 * simulation-type selector shows, and the deviation panel also needs the Deviation simulation
 * type. UUTSubTypeSelectionChanged and the simulation-type command rerun the matching part when
 * the user changes a choice. Range edits on a new UUT recompute a default resolution first.
 * IsNeedUpdateCalibrationProfile reports an input-signal mismatch and also sets two display flags
 * on the profile.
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
using Cal2.Wpf.Modules.UUT;
using Cal2.Wpf.Modules.Schedules;
using Cal2.Wpf.Modules.UUT.Views;

namespace Cal2.Wpf.Modules.UUT.ViewModels.ProcessInstrumentFeatureNew
{
    [DUTFeatureViewModel("400060")]
    public class Pro_DisplayFeatureViewModel
       : Pro_InstrumentFeatureViewModelData
    {
        public Pro_DisplayFeatureViewModel(EditUUTViewModel dutWindowVM, DomainModel.UUT uut, DomainModel.TestConfiguration.UUTConfiguration configuration)
            : base(dutWindowVM, uut, configuration)
        {
            this.SimulationTypeSelectionChangedCommand = new DelegateCommand(SimulationTypeSelectionChanged);
            // This list is wider than the other features' lists. Its first entry, 0.1, is the
            // default full-span tolerance for a new UUT.
            this.AccuracyList = new List<double>()
            {
                0.1,0.2,0.5,1.0,1.5,2.5,4
            };

            this.SimulationTypeList = SimulationType.GetSimulationTypeItems();

            // Defaults are skipped for plugin-supplied UUTs and for existing ones, so their stored
            // values stay untouched.
            if (this.UUT.IsNew && !this.UUT.IsUserPluinUUT)
            {
                if (this.UUT.SelectedToleranceType == AccuracyType.Unknow)
                {
                    // The tolerance type falls back to the first entry of the base class's
                    // AccuracyTypeList, not to a fixed type.
                    this.UUT.SelectedToleranceType = this.AccuracyTypeList.FirstOrDefault();
                }

                if (String.IsNullOrEmpty(this.UUT.InputSignalUnit))
                {
                    this.UUT.InputSignalUnit = GlobalParam.Instance.DefaultTemperatureUnit.Display;
                }
                if (this.UUT.ToleranceFullSpan == null || double.IsNaN((double)this.UUT.ToleranceFullSpan))
                {
                    this.UUT.ToleranceFullSpan = this.AccuracyList.FirstOrDefault();
                }
                // NaN marks an unset bound. Each NaN bound gets its own default of -50 or +50. A
                // bound already set, including 0, is kept.
                if (double.IsNaN(this.UUT.NegativeDeviationValue))
                {
                    this.UUT.NegativeDeviationValue = -50.0d;
                }

                if (double.IsNaN(this.UUT.PositiveDeviationValue))
                {
                    this.UUT.PositiveDeviationValue = 50.0d;
                }

            }

            // Runs for every UUT, new or existing, so both panels reflect the stored sub type and
            // simulation type on open.
            this.SetSimulationTypleVisibility();
        }

        public Cal2.Windows.Interfaces.IDelegateCommand SimulationTypeSelectionChangedCommand { get; private set; }

        private Visibility _IsSimulationTypeVisibility = Visibility.Collapsed;
        public Visibility IsSimulationTypeVisibility
        {
            get { return _IsSimulationTypeVisibility; }
            set
            {
                SetPropertyValue(ref _IsSimulationTypeVisibility, value, () => this.IsSimulationTypeVisibility);
            }
        }

        private Visibility _IsDeviationVisibility = Visibility.Collapsed;
        public Visibility IsDeviationVisibility
        {
            get { return _IsDeviationVisibility; }
            set
            {
                SetPropertyValue(ref _IsDeviationVisibility, value, () => this.IsDeviationVisibility);
            }
        }

        private List<SimulationType> _SimulationTypeList;
        public List<SimulationType> SimulationTypeList
        {
            get { return _SimulationTypeList; }
            set { SetPropertyValue(ref _SimulationTypeList, value, () => this.SimulationTypeList); }
        }

        /// <summary>
        /// The selector is visible only for the digital display sub type. Every other sub type
        /// collapses it.
        /// </summary>
        private void SetSimulationTypleVisibility()
        {
            if (this.UUT.UUTSubTypeID == SubUUTTypeConstant.PROCESS_TMPERATURE_DISPLAY_DIGITAL)
            {
                this.IsSimulationTypeVisibility = Visibility.Visible;
            }
            else
            {
                this.IsSimulationTypeVisibility = Visibility.Collapsed;
            }

            // Called last so the deviation panel is recomputed whenever the sub type changes, not
            // only when the simulation type does.
            this.SetDeviationVisibility();
        }

        /// <summary>
        /// Both conditions must hold. A digital sub type with the Deviation simulation type gives
        /// Visible. A digital sub type with any other simulation type, or any non-digital sub type,
        /// gives Collapsed.
        /// </summary>
        private void SetDeviationVisibility()
        {
            if (this.UUT.UUTSubTypeID == SubUUTTypeConstant.PROCESS_TMPERATURE_DISPLAY_DIGITAL)
            {
                if (this.UUT.SimulationType == DomainModel.SimulationType.Deviation)
                {
                    this.IsDeviationVisibility = Visibility.Visible;
                }
                else
                {
                    this.IsDeviationVisibility = Visibility.Collapsed;
                }
            }
            else
            {
                this.IsDeviationVisibility = Visibility.Collapsed;
            }
        }
        /// <summary>
        /// The sub type cannot change through this command, so only the deviation panel needs
        /// recomputing.
        /// </summary>
        private void SimulationTypeSelectionChanged()
        {
            this.SetDeviationVisibility();
        }

        public override void UUTSubTypeSelectionChanged()
        {
            this.SetSimulationTypleVisibility ();
        }

        /// <summary>
        /// Despite being a query, this sets the profile's collection-times and reverse-calibration
        /// flags whenever the profile is a display profile, whatever the result. A null or
        /// non-display profile gives false and changes nothing.
        /// </summary>
        public override bool IsNeedUpdateCalibrationProfile()
        {
            bool result = false;

            Pro_Display_CalibrationProfile caliProfile = this.DUTWindowVM.UUTProfile as Pro_Display_CalibrationProfile;

            if (caliProfile != null)
            {
                //判断当前规格中的输入信号与UUT中的输入信号是否匹配
                if (caliProfile.InputSignalString != null)
                {
                    // The range is compared only when the profile has an input-signal string. With
                    // no string, a differing range never sets the result to true.
                    if (caliProfile.InputSignalLRV != this.UUT.InputSignalLRV ||
                        caliProfile.InputSignalUnit != this.UUT.InputSignalUnit ||
                        caliProfile.InputSignalURV != this.UUT.InputSignalURV)
                    {
                        result = true;
                    }
                }

                // The simulation display sub type hides both options on the profile. Every other
                // sub type shows them.
                if (this.UUT.UUTSubTypeID == SubUUTTypeConstant.PROCESS_TMPERATURE_DISPLAY_SIMULATION)
                {
                    caliProfile.IsShowCollectionTimes = false;
                    caliProfile.IsShowConverselyCal = false;
                }
                else
                {
                    caliProfile.IsShowCollectionTimes = true;
                    caliProfile.IsShowConverselyCal = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Only a new non-plugin UUT gets a recomputed resolution, so a stored UUT keeps its saved
        /// resolution when its range text changes. The recomputation runs before the base handler.
        /// </summary>
        public override void OnRangeTextChanged(System.Windows.RoutedEventArgs e)
        {
            if (this.UUT.IsNew && !this.UUT.IsUserPluinUUT)
                this.GetUUTResulation();

            base.OnRangeTextChanged(e);
        }

        /// <summary>
        /// Sets a resolution only for the digital sub type, with valid accuracy and range, under
        /// the FullSpan tolerance type. In any other case the existing resolution is left as is.
        /// </summary>
        public override void GetUUTResulation()
        {

            if (this.UUT != null && this.UUT.UUTSubType != null && this.UUT.UUTSubType.UUTTypeID == SubUUTTypeConstant.PROCESS_TMPERATURE_DISPLAY_DIGITAL)
            {
                if (this.UUT.IsValialAccuracy() && this.UUT.IsValialRange())
                {
                    if (this.UUT.SelectedToleranceType == AccuracyType.FullSpan)
                    {
                        // The span is the absolute difference of the limits, so swapped limits
                        // give the same value. For example, LRV -50 and URV 100 give span 150,
                        // which is passed with the tolerance, say 0.5, to the helper.
                        this.UUT.UUTResolution = Cal2.DomainModel.DialPressureGaugeResolutionHelper.Instance.GetDefaultResolutionByRangeMaxAndAccuracy((double)Math.Abs(this.UUT.InputSignalURV.Value - this.UUT.InputSignalLRV.Value), (double)this.UUT.ToleranceFullSpan);
                    }

                }
            }
        }
    }
}
