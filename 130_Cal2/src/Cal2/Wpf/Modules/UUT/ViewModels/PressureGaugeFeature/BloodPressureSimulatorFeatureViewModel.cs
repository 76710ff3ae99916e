/*
 * Prepares the edit view for one kind of pressure unit under test, with mmHg and kPa as its only
 * unit choices and a fixed-value tolerance on a gauge sensor. On a new, non-plugin unit, the
 * constructor fills each still-empty field with a default, and several defaults depend on which
 * unit is in effect. IsValidData, IsNeedUpdateCalibrationProfile and SetDataToUUT override base
 * hooks. The profile check can also build and store a profile on the shared DUTWindowVM before
 * comparing its range with the unit's current range.
 */
using Cal2.Core;
using Cal2.Core.Extensions;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.PressureRegulator;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.CommonResx;
using Cal2.Wpf.Modules.UUT;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Cal2.Wpf.Modules.UUT.ViewModels.PressureGaugeFeature
{
    [DUTFeatureViewModelAttribute("1001600")]
    public class BloodPressureSimulatorFeatureViewModel : PressureGaugeFeatureViewModelData
    {
        public BloodPressureSimulatorFeatureViewModel(EditUUTViewModel dutWindowVM, Cal2.DomainModel.UUT uut, UUTConfiguration configuration)
            : base(dutWindowVM, uut, configuration)
        {
            // The order matters: the unit default below takes the first entry, so a new unit with
            // no unit set starts in mmHg.
            PressureUnitList = new List<Unit> {
                PressureUnit.mmHg,
                PressureUnit.kPa
            };
            // These two assignments run for every unit, new or loaded, so any stored tolerance
            // type or sensor type is overwritten.
            UUT.SelectedToleranceType = AccuracyType.FixedValue;
            this.UUT.PressureSensorType = PressureSensorType.G;
            // Each default fills only a null field, so values already on the unit survive, and
            // loaded or plugin units get no defaults at all.
            if (UUT.IsNew && !this.UUT.IsUserPluinUUT)
            {
                //Resolution
                if (UUT.UUTResolution == null)
                    UUT.UUTResolution = 0.01;
                //Pressure Unit
                if (UUT.InputSignalUnitObject == null)
                    UUT.InputSignalUnitObject = PressureUnitList.FirstOrDefault();
                //Start
                if (UUT.InputSignalLRV == null)
                    UUT.InputSignalLRV = 0;

                //range end
                if (UUT.InputSignalURV == null)
                {
                    // The unit is settled above, so this picks by it: mmHg gives 400, and any
                    // other unit, such as kPa, gives 53.3.
                    UUT.InputSignalURV = UUT.InputSignalUnitObject == PressureUnit.mmHg ? 400 : 53.3;
                }
                // mmHg : ±0.75mmHg , kPa : ±0.1kPa
                if ((UUT.ToleranceFixedValue == null || double.IsNaN(UUT.ToleranceFixedValue.Value)))
                {
                    // NaN counts as empty here, so a NaN tolerance is replaced too: 0.75 for mmHg,
                    // otherwise 0.1.
                    UUT.ToleranceFixedValue= UUT.InputSignalUnitObject == PressureUnit.mmHg ? 0.75 : 0.1;
                }
                // The extend info has to exist before the defaults below read and set its fields.
                if (UUT.BloodPressureSimulatorExtendInfo == null)
                    UUT.BloodPressureSimulatorExtendInfo = new BloodPressureSimulatorExtendInfo();
                //Static Pressure
                if (UUT.BloodPressureSimulatorExtendInfo.RepetitiveTolerance == null)
                    UUT.BloodPressureSimulatorExtendInfo.RepetitiveTolerance = 10;
                //Pulse Rate Accuracy
                if (UUT.BloodPressureSimulatorExtendInfo.PulseRateErrorRD == null)
                    UUT.BloodPressureSimulatorExtendInfo.PulseRateErrorRD = 1;
                if (UUT.BloodPressureSimulatorExtendInfo.PulseRateErrorConst == null)
                    UUT.BloodPressureSimulatorExtendInfo.PulseRateErrorConst = 1;
                //Gas Tightness
                if (UUT.BloodPressureSimulatorExtendInfo.GasTightness == null)
                    UUT.BloodPressureSimulatorExtendInfo.GasTightness = UUT.InputSignalUnitObject == PressureUnit.mmHg ? 2.25:0.3;
            }
        }

        public override void Initialize()
        {
            base.Initialize();
        }

        public override bool IsValidData()
        {
            bool valid = UUT.IsValialRange();
            // Because of short-circuiting, the extend info is only checked when the range check
            // has passed.
            valid = valid && UUT.BloodPressureSimulatorExtendInfo.IsValid();
            return valid;
        }

        public override bool IsNeedUpdateCalibrationProfile()
        {
            bool update= false;
            BloodPressureSimulatorCalibrationProfile oldProfile = DUTWindowVM.UUTProfile as BloodPressureSimulatorCalibrationProfile;
            if (oldProfile == null)
            {
                // With either range end missing, no profile is built and the answer is false.
                if (UUT.InputSignalLRV == null || UUT.InputSignalURV == null)
                {
                    return false;
                }
                // This builds a profile from the unit's current data and stores it on the shared
                // window view model, so the check below then compares against that new profile.
                UUTCalProfileHelper helper = new UUTCalProfileHelper(UUT, null);
                DUTWindowVM.UUTProfile = helper.Profile;
                oldProfile = DUTWindowVM.UUTProfile as BloodPressureSimulatorCalibrationProfile;
            }
            // An update is reported only for a profile whose Range is set and differs (by !=) from
            // the unit's PressureRange; a profile with a null Range never triggers one.
            if (oldProfile != null && oldProfile.Range != null && oldProfile.Range != UUT.PressureRange)
            {
                update = true;
            }
            return update;
        }

        public override void SetDataToUUT()
        {
            this.UUT.SetBloodPressureSimulatorExtendInfo();
        }
    }
}
