/*
 * Sets up the editing form for one kind of process instrument, keyed by the attribute value. For a
 * new UUT that does not come from a user plugin, the constructor fills in defaults: the subtype,
 * the input unit, the tolerance type, the full-span accuracy and deviation limits of -50 and 50.
 * Two visibility flags depend only on whether the subtype ID equals 40008020, and they are
 * recalculated at construction and on each subtype or simulation-type change. A subtype change
 * also runs IsNeedUpdateCalibrationProfile. That method compares the window's
 * Pro_Analogue_IndicatorCalibrationProfile with the UUT's input range and unit, and it also sets
 * two display flags on that profile. Editing the range text can reset the UUT's default resolution
 * before the base handler runs.
 */
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.CommonResx;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Cal2.Wpf.Modules.UUT.ViewModels.ProcessInstrumentFeatureNew
{
    [DUTFeatureViewModelAttribute("400080")]
    public class Pro_Analog_IndicatorFeatureViewModel : Pro_InstrumentFeatureViewModelData
    {
        /// <summary>
        /// Bound to the simulation-type selector. It refreshes only the deviation visibility,
        /// because the simulation-type visibility depends on the subtype alone.
        /// </summary>
        public IDelegateCommand SimulationTypeSelectionChangedCommand { get; private set; }

        /// <summary>
        /// Filled once in the constructor from GetElectricSignalProcessingTypeItems and not changed
        /// afterwards by this class.
        /// </summary>
        private List<ElectricSignalProcessingType> _ElectricSignalProcessingTypeList;
        public List<ElectricSignalProcessingType> ElectricSignalProcessingTypeList
        {
            get { return _ElectricSignalProcessingTypeList; }
            set
            {
                SetPropertyValue(ref _ElectricSignalProcessingTypeList, value, () => ElectricSignalProcessingTypeList);
            }
        }

        /// <summary>
        /// Starts Collapsed and becomes Visible only when the subtype ID is 40008020. It is
        /// recalculated on both subtype and simulation-type changes.
        /// </summary>
        private Visibility _IsDeviationVisibility = Visibility.Collapsed;
        public Visibility IsDeviationVisibility
        {
            get { return _IsDeviationVisibility; }
            set
            {
                SetPropertyValue(ref _IsDeviationVisibility, value, () => this.IsDeviationVisibility);
            }
        }

        /// <summary>
        /// Starts Collapsed and is recalculated only through SetSimulationTypleVisibility, which
        /// runs at construction and on subtype change.
        /// </summary>
        private Visibility _IsSimulationTypeVisibility = Visibility.Collapsed;
        public Visibility IsSimulationTypeVisibility
        {
            get { return _IsSimulationTypeVisibility; }
            set
            {
                SetPropertyValue(ref _IsSimulationTypeVisibility, value, () => this.IsSimulationTypeVisibility);
            }
        }


        #region 方法
        public Pro_Analog_IndicatorFeatureViewModel(EditUUTViewModel dutWindowVM, DomainModel.UUT uut, UUTConfiguration configuration)
            : base(dutWindowVM, uut, configuration)
        {
            SimulationTypeSelectionChangedCommand = new DelegateCommand(SimulationTypeSelectionChanged);

            // Must be assigned before the ToleranceFullSpan default below. That default takes the
            // first entry, so a new UUT starts at 0.5.
            AccuracyList = new List<double> { 0.5, 1, 1.5, 2.0, 2.5,4.0 };

            ElectricSignalProcessingTypeList = ElectricSignalProcessingType.GetElectricSignalProcessingTypeItems();

            // Saved or plugin UUTs keep their stored values. Only a new, non-plugin UUT receives
            // these defaults.
            if (this.UUT.IsNew && !this.UUT.IsUserPluinUUT)
            {
                // Always replaces the subtype with the first subtype of the current type. If that
                // list is empty, FirstOrDefault yields the default value.
                this.UUT.UUTSubType = this.UUT.CurrentUUTType.SubUUTTypeList.FirstOrDefault();

                if (string.IsNullOrEmpty(this.UUT.InputSignalUnit))
                {
                    this.UUT.InputSignalUnit = DomainModel.TestConfiguration.GlobalParam.Instance.DefaultTemperatureUnit.Display;
                }

                if (this.UUT.SelectedToleranceType == AccuracyType.Unknow)
                {
                    this.UUT.SelectedToleranceType = AccuracyType.VerificationLevel;
                }

                // A null value and a NaN value both count as unset.
                if (!this.UUT.ToleranceFullSpan.HasValue || double.IsNaN(this.UUT.ToleranceFullSpan.Value))
                {
                    this.UUT.ToleranceFullSpan = AccuracyList.FirstOrDefault();
                }

                // NaN marks an unset limit. The negative and positive limits are filled
                // separately, so one that is already set is kept.
                if (double.IsNaN(this.UUT.NegativeDeviationValue))
                {
                    this.UUT.NegativeDeviationValue = -50;
                }
                if (double.IsNaN(this.UUT.PositiveDeviationValue))
                {
                    this.UUT.PositiveDeviationValue = 50;
                }

            }
            // Runs for every UUT, new or loaded, so the visibility flags match the subtype the
            // form opens with.
            SetSimulationTypleVisibility();
        }

        /// <summary>
        /// Sets the simulation-type flag and then the deviation flag. Both use the same subtype
        /// test, so after this call the two flags are equal.
        /// </summary>
        private void SetSimulationTypleVisibility()
        {
            if (this.UUT.UUTSubTypeID.GetValueOrDefault() == 40008020)
            {
                this.IsSimulationTypeVisibility = Visibility.Visible;
            }
            else
            {
                this.IsSimulationTypeVisibility = Visibility.Collapsed;
            }
            SetDeviationVisibility();
        }

        /// <summary>
        /// 设置上下极限偏差显示
        /// </summary>
        private void SetDeviationVisibility()
        {
            // GetValueOrDefault turns a null subtype ID into 0, which keeps the field collapsed.
            if (this.UUT.UUTSubTypeID.GetValueOrDefault() == 40008020)
            {
                this.IsDeviationVisibility = Visibility.Visible;
            }
            else
            {
                this.IsDeviationVisibility = Visibility.Collapsed;
            }
        }

        private void SimulationTypeSelectionChanged()
        {
            SetDeviationVisibility();
        }
        #endregion

        /// <summary>
        /// Refreshes the visibility first. It then refills NaN limits with -50 and 50 for any UUT,
        /// not only a new one, and finally runs the profile check so the profile's display flags
        /// follow the new subtype.
        /// </summary>
        public override void UUTSubTypeSelectionChanged()
        {
            SetSimulationTypleVisibility();
            if (double.IsNaN(this.UUT.NegativeDeviationValue))
            {
                this.UUT.NegativeDeviationValue = -50;
            }
            if (double.IsNaN(this.UUT.PositiveDeviationValue))
            {
                this.UUT.PositiveDeviationValue = 50;
            }
            bool flag = IsNeedUpdateCalibrationProfile();

        }

        /// <summary>
        /// Returns false when the window's profile is not a
        /// Pro_Analogue_IndicatorCalibrationProfile; in that case no flags are touched. Otherwise
        /// it returns true only if the profile has a non-null InputSignalString and its LRV, URV or
        /// unit differs from the UUT's, or the UUT's LRV or URV is null. Example: a profile LRV of
        /// 0 and a null UUT LRV compare as equal through GetValueOrDefault, but the explicit null
        /// test still yields true.
        /// </summary>
        public override bool IsNeedUpdateCalibrationProfile()
        {
            bool isNeedUpdateProfile = false;

            if (this.DUTWindowVM.UUTProfile is Pro_Analogue_IndicatorCalibrationProfile profile)
            {
                if (profile.InputSignalString != null
                    &&
                    (profile.InputSignalLRV != this.UUT.InputSignalLRV.GetValueOrDefault()
                    || this.UUT.InputSignalLRV == null
                    || profile.InputSignalUnit != this.UUT.InputSignalUnit
                    || profile.InputSignalURV != this.UUT.InputSignalURV.GetValueOrDefault()
                    || this.UUT.InputSignalURV == null))
                {
                    isNeedUpdateProfile = true;
                }

                // Subtype 40008010 hides the collection-times and reverse-calibration options.
                // Every other subtype shows them, including a null ID read as 0. These flags are
                // set whether or not an update is reported.
                if (this.UUT.UUTSubTypeID.GetValueOrDefault() == 40008010)
                {
                    profile.IsShowCollectionTimes = false;
                    profile.IsShowConverselyCal = false;
                }
                else
                {
                    profile.IsShowCollectionTimes = true;
                    profile.IsShowConverselyCal = true;
                }
            }

            return isNeedUpdateProfile;
        }

        public override void OnRangeTextChanged(RoutedEventArgs e)
        {
            // Resets the resolution only for a new, non-plugin UUT, and does so before the base
            // range handling runs.
            if (this.UUT.IsNew && !this.UUT.IsUserPluinUUT)
            {
                GetUUTResulation();
            }
            base.OnRangeTextChanged(e);
        }

        /// <summary>
        /// Acts only when the subtype's UUTTypeID is 40008020, both validity checks pass and
        /// full-span tolerance is selected. In every other case UUTResolution is left unchanged.
        /// </summary>
        public override void GetUUTResulation()
        {
            if (this.UUT.UUTSubType.UUTTypeID == 40008020)
            {
                if (this.UUT.IsValialAccuracy() && this.UUT.IsValialRange())
                {
                    if (this.UUT.SelectedToleranceType == AccuracyType.FullSpan)
                    {
                        // The span is the absolute difference, so a reversed range gives the same
                        // value. For example, LRV 100 and URV 0 give a span of 100, which is
                        // passed to the helper together with ToleranceFullSpan.
                        this.UUT.UUTResolution = DomainModel.DialPressureGaugeResolutionHelper.Instance.GetDefaultResolutionByRangeMaxAndAccuracy(Math.Abs(this.UUT.InputSignalURV.Value - this.UUT.InputSignalLRV.Value), this.UUT.ToleranceFullSpan.Value);
                    }
                }
            }
        }
    }

}
