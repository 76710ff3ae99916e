/*
 * Evaluates a digital thermometer's switching point on top of TemperatureSwitchSetPointDataBase
 * and adds a repeatability check. Both switching tolerance ranges are the UUT tolerance at the set
 * point widened by 1.5, while repeatability is allowed half that tolerance. Calculate validates
 * the data and runs the base calculation. It then takes the larger of the high and low switching
 * spreads and tests it against the halved range.
 */
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase.Accuracy;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Util;
using System;
using System.Linq;
using Selbera.Domain.Thermology;
using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;
using TemperatureRange = Cal2.MetrologyBase.Temperatures.TemperatureRange;

namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    [Serializable]
    public class DigitalThermometerSwitchSetPointData : TemperatureSwitchSetPointDataBase
    {
        #region 重复性
        private bool? _IsRepeatabilityErrorPassed;
        public bool? IsRepeatabilityErrorPassed
        {
            get
            {
                return _IsRepeatabilityErrorPassed;
            }
            set
            {
                SetPropertyValue(ref _IsRepeatabilityErrorPassed, value, "IsRepeatabilityErrorPassed");
            }
        }

        private double _RepeatabilityError;
        public double RepeatabilityError
        {
            get
            {
                return _RepeatabilityError;
            }
            set
            {
                // NaN is shown as an empty string rather than as a rounded number.
                if (Double.IsNaN(value))
                    RepeatabilityErrorString = "";
                else
                    RepeatabilityErrorString = DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
                SetPropertyValue(ref _RepeatabilityError, value, "RepeatabilityError");
            }
        }

        private string _RepeatabilityErrorString;
        public string RepeatabilityErrorString
        {
            get
            {
                return _RepeatabilityErrorString;
            }
            set
            {
                SetPropertyValue(ref _RepeatabilityErrorString, value, "RepeatabilityErrorString");
            }
        }

        public ToleranceValue ToleranceOfRepeatabilityError
        {
            get
            {
                return _ToleranceOfRepeatabilityError;
            }
            set
            {
                SetPropertyValue(ref _ToleranceOfRepeatabilityError, value, "ToleranceOfRepeatabilityError");
            }
        }

        /// <summary>
        /// Created eagerly, so ToleranceOfRepeatabilityError is not null unless a caller assigns
        /// null.
        /// </summary>
        private ToleranceValue _ToleranceOfRepeatabilityError = new ToleranceValue();
        #endregion

        public DigitalThermometerSwitchSetPointData(GeneralTemperatureTaskCalPointInfo point, TestDataBase testdata)
            : base(point, testdata)
        {
        }


        public override void ClearResultData()
        {
            base.ClearResultData();

            // Setting NaN also clears the display string through the setter.
            this.RepeatabilityError = Double.NaN;
            this.ToleranceOfRepeatabilityError.ClearValue();
        }

        public override bool Calculate()
        {
            if (!ValidData())
                return false;

            if (!base.Calculate())
                return false;

            // The tolerance is halved; e.g. a ±1.0 UUT tolerance gives ±0.5, at the UUT decimal
            // digits.
            var toleranceRange = GetRepeatabilityTemperatureRange();
            ToleranceOfRepeatabilityError.SetSingleToleranceValue(toleranceRange, TestData.UUTDecimalDigits);

            //重复性

            if (HighSwitchingValue != null && HighSwitchingValue.Count > 0
                && LowSwitchingValue != null && LowSwitchingValue.Count > 0)
            {
                // Each spread is max minus min of its list: high values 50.1, 50.3 and 50.2 give
                // 0.2, low values 48.0 and 48.4 give 0.4, so RepeatabilityError is 0.4. If either
                // list is null or empty, RepeatabilityError keeps its previous value.
                var highSwitchingRepeatability = HighSwitchingValue.Max(t => t.Value) - HighSwitchingValue.Min(t => t.Value);
                var lowSwitchingRepeatability = LowSwitchingValue.Max(t => t.Value) - LowSwitchingValue.Min(t => t.Value);
                RepeatabilityError = Math.Max(highSwitchingRepeatability, lowSwitchingRepeatability);
            }

            // The verdict tests the halved range directly, with the error taken in the set point's
            // unit.
            var temperature = new Temperature(RepeatabilityError, TemperatureUnit.Parse(CalibrationPoint.Unit));
            IsRepeatabilityErrorPassed = toleranceRange.Contains_Span(temperature);

            return true;
        }

        public override TemperatureRange GetTemperatureRange()
        {
            var uutInfo = TestData.UUTInfo as TemperatureUUTInfo;

            var sourceTemperature = new Temperature(CalibrationPoint.SetPoint, TemperatureUnit.Parse(CalibrationPoint.Unit));
            var tolerance = uutInfo.GetTolerance(sourceTemperature);

            // Widens both limits by 1.5; e.g. a ±1.0 tolerance becomes ±1.5 in the tolerance's
            // unit.
            return new TemperatureRange(tolerance.Lower.Value * 1.5, tolerance.Upper.Value * 1.5, tolerance.Unit);
        }

        /// <summary>
        /// The second range is the same as the first.
        /// </summary>
        public override TemperatureRange GetTemperatureRange2()
        {
            return GetTemperatureRange();
        }

        /// <summary>
        /// Virtual, so a subclass may replace the halved allowance.
        /// </summary>
        public virtual TemperatureRange GetRepeatabilityTemperatureRange()
        {
            var uutInfo = TestData.UUTInfo as TemperatureUUTInfo;

            var sourceTemperature = new Temperature(CalibrationPoint.SetPoint, TemperatureUnit.Parse(CalibrationPoint.Unit));
            var tolerance = uutInfo.GetTolerance(sourceTemperature);

            return new TemperatureRange(tolerance.Lower.Value / 2, tolerance.Upper.Value / 2, tolerance.Unit);
        }
    }
}
