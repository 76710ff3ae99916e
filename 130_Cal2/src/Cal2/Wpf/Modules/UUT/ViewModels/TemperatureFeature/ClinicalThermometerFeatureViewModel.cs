/*
 * Specializes the temperature feature editor for clinical thermometers by limiting accuracy
 * choices to fixed value, range and custom, and by filling in default tolerances chosen by the
 * selected sub-type. Defaults come from both this constructor and the sub-type change hook. The
 * base constructor already selects a sub-type, so the hook can run through this override before
 * this constructor's body does.
 */
using System;
using System.Linq;
using System.Windows;

using Cal2.Util;
using Cal2.Windows;
using Cal2.Windows.Mvvm;

using Selbera.Domain;
using Selbera.Domain.Thermology;

using Cal2.DomainModel;
using Cal2.DomainModel.Temperatures;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DataAccess.DataClass;
using Cal2.Wpf.Business.Base.ViewModels;
using Cal2.Metro;
using Cal2.Wpf.ModuleBase;

namespace Cal2.Wpf.Modules.UUT.ViewModels.TemperatureFeature
{
    [DUTFeatureViewModelAttribute("210050")]
    public class ClinicalThermometerFeatureViewModel : TemperatureFeatureViewModel
    {
        public ClinicalThermometerFeatureViewModel(EditUUTViewModel dutWindowVM, Cal2.DomainModel.UUT uut, UUTConfiguration configuration)
            : base(dutWindowVM, uut, configuration)
        {
            this.SupportAccuracyTypeList.Add(TemperatureAccuracyType.FixedValue);
            this.SupportAccuracyTypeList.Add(TemperatureAccuracyType.Range);
            this.SupportAccuracyTypeList.Add(TemperatureAccuracyType.Custom);

            // Defaults apply to a new UUT not flagged as latest, or to any UUT whose accuracy type
            // is still unknown, so an existing record with a chosen type keeps its tolerances.
            if ((this.UUT.IsNew && !this.UUT.IsLatestUUT) || this.UUT.SelectedTemperatureAccuracyType.IsUnknown())
            {
                SetDefaultTolerance();
            }


            // Fallback for sub-types the switch skips: an empty or NaN full-span tolerance becomes
            // 0.15, but a value SetDefaultTolerance already set (such as -0.15) is kept. A missing
            // resolution takes ResolutionList's first entry, 10.
            if (this.UUT.IsNew && !this.UUT.IsLatestUUT)
            {
                if (this.UUT.ToleranceFullSpan == null || double.IsNaN(this.UUT.ToleranceFullSpan.Value))
                    this.UUT.ToleranceFullSpan = 0.15;
                this.UUT.UUTResolution = this.UUT.UUTResolution == null ? this.ResolutionList.FirstOrDefault() : this.UUT.UUTResolution;
            }
        }

        /// <summary>
        /// Defaults are re-applied on each actual sub-type change, but only for a new UUT, so
        /// editing an existing UUT never overwrites its tolerances.
        /// </summary>
        protected override void GraurationTypeChanged()
        {
            if (this.UUT.IsNew)
            {
                SetDefaultTolerance();
            }
        }

        private void SetDefaultTolerance()
        {
            if (GraurationType != null)
            {
                // Sub-type IDs 21005010 and 21005030 get a range accuracy with both full-span and
                // reading tolerances, and 21005020 gets a fixed value of 0.15. Any other ID, or no
                // sub-type, leaves the UUT unchanged.
                switch (GraurationType.UUTTypeID)
                {
                    case 21005010:
                    case 21005030:
                        this.UUT.SelectedTemperatureAccuracyType = TemperatureAccuracyType.Range;
                        this.UUT.ToleranceFullSpan = -0.15;
                        this.UUT.ToleranceReading = 0.1;
                        break;
                    case 21005020:
                        this.UUT.SelectedTemperatureAccuracyType = TemperatureAccuracyType.FixedValue;
                        this.UUT.ToleranceFullSpan = 0.15;
                        break;
                }
            }
        }
    }
}
