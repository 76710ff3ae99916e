/*
 * Edits a pressure scanner sub-range calibration profile. The constructor normalizes the incoming
 * profile, picks the set-point count and cycle count from global pressure scanner settings based
 * on the tolerance level, and attaches the unit-under-test configuration.
 * InitNewCalibrationProfileViewModel then installs the profile and generates points only when a
 * range exists and no points are present. Save parses and range-checks every point before handing
 * the list to PointProfileVM.
 */
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Core.Services;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.UUT.ViewModels.Profile
{
    public class PressureScannerSubRangeCalibrationProfileViewModel :CalibrationProfileBaseViewModel
    {
        private UUTConfiguration Configuration { get; set; }

        public PressureScannerSubRangeCalibrationProfileViewModel(CalibrationProfileBase profile, bool isCanSave, UUTConfiguration configuration)
        {
            base.IsEnableSave = isCanSave;

            // A profile of any other type is replaced by a fresh sub-range profile, so later casts
            // to the sub-range type cannot yield null here. Otherwise the view model works on the
            // result of Clone rather than on the passed instance.
            if ((profile as PressureScannerSubRangeCalibrationProfile) == null)
            {
                profile = new PressureScannerSubRangeCalibrationProfile();
                if (profile.DivisionMethod == null || profile.DivisionMethod.ID == 0)
                    profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
            }
            else
            {
                profile = profile.Clone() as PressureScannerSubRangeCalibrationProfile;
            }

            // Tolerance 0.1 or above uses the 0.1 accuracy settings. For example, 0.05 falls to
            // the else branch and uses the 0.05 settings.
            if ((profile as PressureScannerSubRangeCalibrationProfile).ToleranceLevelSelectedItem >= 0.1)
            {
                profile.SetPointNumber = GlobalParam.Instance.PressureScanner.ZeroPointOneAccuracySetPointNumber;
                
                // Cycles are overwritten only for one company value; for any other company the
                // profile keeps its existing cycle count.
                if (ACalProductInfo.Company == CompanyName.Elite)
                {
                    profile.Cycles = GlobalParam.Instance.PressureScanner.ZeroPointOneAccuracyCycles;
                }
            }
            else
            {
                profile.SetPointNumber = GlobalParam.Instance.PressureScanner.ZeroPointZeroFiveAccuracySetPointNumber;
                
                if (ACalProductInfo.Company == CompanyName.Elite)
                {
                    profile.Cycles = GlobalParam.Instance.PressureScanner.ZeroPointZeroFiveAccuracyCycles;
                }
            }

            profile.UUTConfiguration = configuration;

            InitNewCalibrationProfileViewModel(profile as PressureCalibrationProfile);
        }

        public void InitNewCalibrationProfileViewModel(PressureCalibrationProfile profile)
        {
            Configuration = profile.UUTConfiguration;
            // A missing configuration or the JJG standard forces symmetric division, overriding
            // whatever the profile carried.
            if (Configuration == null
                || Configuration.StandardType == MetrologyBase.IndustryStandardType.JJG)
            {
                profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
            }
            base.Profile = profile;


            // Points are generated only for a non-empty range and only when none exist, so
            // previously defined points survive reopening.
            if (profile.Range != null
                && !profile.Range.IsEmpty())
            {
                if (base.Profile.Points == null
                   || base.Profile.Points.Count == 0)
                    OnSetPointModeChanged();
            }
        }

        public override void OnSetPointModeChanged()
        {
            // Points are regenerated from scratch using the stored Configuration, discarding any
            // manual edits. SetCollectionSequence then numbers the new list.
            var the_points = base.Profile.AutoDivideSetPoints(Configuration);
            
            base.Profile.Points = the_points;
            
            SequencingService.SetCollectionSequence<CalibrationPointInfo>(base.Profile.Points);
        }

        public override void OnSetPointNumberChanged()
        {
            if (Profile != null)
            {
                var the_points = base.Profile.AutoDivideSetPoints(Configuration);
                base.Profile.Points = the_points;
                
                SequencingService.SetCollectionSequence<CalibrationPointInfo>(base.Profile.Points);
            }
        }

        public override void Save()
        {
            var pressure_profile = this.Profile as PressureCalibrationProfile;
            if (pressure_profile != null
                && pressure_profile.Range != null
                && !pressure_profile.Range.IsEmpty())
            {

                var pressures_out_range = new System.Collections.Generic.List<string>();
                // Each point's text is parsed and written back to SetPoint before the range check.
                // A parse failure aborts the save at the first bad entry, although earlier items
                // have already been updated.
                foreach (var item in this.Profile.Points)
                {
                    double d = double.NaN;
                    if (!double.TryParse(item.BindingSetPoint, out d)
                        || double.IsNaN(d))
                    {
                        ACalMessageBox.ShowError((pressure_profile.Range)?.ToString() + "--" + string.Format(LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINTERROR"), item.BindingSetPoint));
                        return;
                    }
                    item.SetPoint = d;

                    var u = (this.Profile as PressureCalibrationProfile).Range.Unit.ToString();
                    // Out-of-range values are collected rather than rejected one by one, so a
                    // single message lists them all. For example, with a 0–100 range, entries "50"
                    // and "120" report only "120".
                    if (!(this.Profile as PressureCalibrationProfile).Range.Contains(new MetrologyBase.Pressure(item.SetPoint, u)))
                        pressures_out_range.Add(item.BindingSetPoint);
                }
                if (pressures_out_range.Count > 0)
                {
                    ACalMessageBox.ShowError((pressure_profile.Range)?.ToString() + "--" + LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINTLISTOUTRANGE") + System.Environment.NewLine + string.Join(",", pressures_out_range));
                    return;
                }

            }

            // This is reached directly when the range is null or empty, skipping all validation.
            PointProfileVM.UpdateBindingSetPoint(this.Profile.Points);

        }
    }
}
