/*
 * Feature view model for "100800" that sets the range, unit and resolution from the subtype type
 * ID and the pressure unit. Initialize gives new, non-plugin UUTs a 0-38 kPa default range. The
 * subtype and unit handlers then set the upper limit from a fixed table of ID and unit, and the
 * unit handler also sets the resolution. IsValidData replaces the base validation entirely and
 * also writes InputSignalString.
 */
using System;
using System.Linq;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.DomainModel;
using Cal2.Wpf.ModuleBase;

namespace Cal2.Wpf.Modules.UUT.ViewModels.PressureGaugeFeature
{
    using UUT = Cal2.DomainModel.UUT;
    [DUTFeatureViewModelAttribute("100800")]
    public class SphygmomanometerFeatureViewModel : PressureGaugeFeatureViewModelData
    {
        public SphygmomanometerFeatureViewModel(EditUUTViewModel dutWindowVM, UUT uut, UUTConfiguration configuration)
            : base(dutWindowVM, uut, configuration)
        {
            AccuracyGradeCN = GlobalParam.Instance.Sphygmomanometer.Accuracy.AccuracyList;
        }
        public override void Initialize()
        {
            base.Initialize();

            // Stored UUTs are left alone. Here only missing bounds are filled, and the unit is
            // forced to kPa.
            if (UUT.IsNew && !UUT.IsUserPluinUUT)
            {
                if (null == UUT.InputSignalLRV) UUT.InputSignalLRV = 0;
                if (null == UUT.UUTInputSignalURV) UUT.UUTInputSignalURV = 38;
                if (UUT.UUTSubTypeID == SubUUTTypeConstant.P_SPHYGMOMANOMETER_GAUGE)
                {
                    if (null == UUT.UUTInputSignalURV) UUT.UUTInputSignalURV = 40;
                }
                UUT.InputSignalUnitObject = PressureUnit.kPa;
            }

        }

        public override bool IsValidData()
        {
            bool isValid = false;
            // Validation fails on missing or NaN bounds, a missing or empty unit, or LRV equal to
            // or above URV, or below zero. So 0 to 38 passes, while 38 to 38 and -1 to 38 fail.
            if (null == UUT.InputSignalLRV || null == UUT.UUTInputSignalURV)
            {
                return isValid;
            }
            if (double.IsNaN(UUT.InputSignalLRV.Value) || double.IsNaN(UUT.UUTInputSignalURV.Value)
                || UUT.InputSignalUnitObject == null || UUT.InputSignalUnitObject == Unit.Empty)
            {
                return isValid;
            }
            if (UUT.InputSignalLRV == UUT.UUTInputSignalURV || UUT.InputSignalLRV > UUT.UUTInputSignalURV || UUT.InputSignalLRV < 0d)
            {
                return isValid;
            }
            isValid = true;
            if (isValid)
            {
                // The string is written before the sensor type and service condition checks, so it
                // changes even if those checks fail later. For example, 0, 38 and unit text "kPa"
                // give "(0~38)kPa".
                UUT.InputSignalString = string.Format("({0}~{1}){2}", UUT.InputSignalLRV.Value, UUT.UUTInputSignalURV.Value, UUT.InputSignalUnit);
            }
            if (isValid)
            {
                _ = UUT.PressureSensorType;
                // The pressure sensor type must be known.
                isValid = !UUT.PressureSensorType.IsUnknown();
            }

            if (IsShowUseCondition)
                isValid = isValid && this.ServiceConditionTypeList.Where(t => t.ID == UUT.ServiceConditionID).FirstOrDefault() != null;

            isValid = isValid && UUT.CurrentUUTType.SubUUTTypeList.Contains(UUT.UUTSubType);

            return isValid;
        }

        public override void GetUUTResulation()
        {
            // The resolution is 0.5, or 2.0 for mmHg, whatever the range or subtype.
            UUT.UUTResolution = 0.5;

            if (UUT.InputSignalUnitObject == PressureUnit.mmHg) UUT.UUTResolution = 2.0;
        }

        /// <summary>
        /// Only the upper limit is set here. ID 10080001 gives 38 kPa or 285 mmHg, and 10080002
        /// gives 40 kPa or 300 mmHg. Any other pair leaves it unchanged, and the resolution is not
        /// touched.
        /// </summary>
        public void UUTSubTypeSelectionChanged()
        {
            if (UUT.InputSignalUnitObject == null || UUT.UUTSubType == null) return;

            if (this.UUT.InputSignalUnitObject == PressureUnit.kPa && this.UUT.UUTSubType.UUTTypeID == 10080001)
            {
                this.UUT.UUTInputSignalURV = 38;
            }

            if (this.UUT.InputSignalUnitObject == PressureUnit.kPa && this.UUT.UUTSubType.UUTTypeID == 10080002)
            {
                this.UUT.UUTInputSignalURV = 40;
            }

            if (this.UUT.InputSignalUnitObject == PressureUnit.mmHg && this.UUT.UUTSubType.UUTTypeID == 10080001)
            {
                this.UUT.UUTInputSignalURV = 285;
            }

            if (this.UUT.InputSignalUnitObject == PressureUnit.mmHg && this.UUT.UUTSubType.UUTTypeID == 10080002)
            {
                this.UUT.UUTInputSignalURV = 300;
            }
        }

        /// <summary>
        /// Uses the same table as UUTSubTypeSelectionChanged and also sets the resolution: 0.5 for
        /// kPa and 2 for mmHg, matching GetUUTResulation. A unit and ID pair outside the table
        /// changes nothing.
        /// </summary>
        public void UnitSelectionChanged()
        {
            if (UUT.InputSignalUnitObject == null || UUT.UUTSubType == null) return;

            if (this.UUT.InputSignalUnitObject == PressureUnit.kPa && this.UUT.UUTSubType.UUTTypeID == 10080001)
            {
                this.UUT.UUTResolution = 0.5;
                this.UUT.UUTInputSignalURV = 38;
            }

            if (this.UUT.InputSignalUnitObject == PressureUnit.kPa && this.UUT.UUTSubType.UUTTypeID == 10080002)
            {
                this.UUT.UUTResolution = 0.5;
                this.UUT.UUTInputSignalURV = 40;
            }

            if (this.UUT.InputSignalUnitObject == PressureUnit.mmHg && this.UUT.UUTSubType.UUTTypeID == 10080001)
            {
                this.UUT.UUTResolution = 2;
                this.UUT.UUTInputSignalURV = 285;
            }

            if (this.UUT.InputSignalUnitObject == PressureUnit.mmHg && this.UUT.UUTSubType.UUTTypeID == 10080002)
            {
                this.UUT.UUTResolution = 2;
                this.UUT.UUTInputSignalURV = 300;

            }
        }

    }
}
