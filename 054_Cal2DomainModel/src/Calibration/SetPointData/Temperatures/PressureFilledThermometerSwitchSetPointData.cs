using System;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.IocConfig;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Util;
using Selbera.Domain.Thermology;
using Cal2.Metrology;
using System.Xml.Serialization;
using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;
using TemperatureRange = Cal2.MetrologyBase.Temperatures.TemperatureRange;

namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    /// <summary>
    /// Switch point for a filled-system thermometer, judged against 1.5 times the device tolerance.
    /// </summary>
    [Serializable]
    public class PressureFilledThermometerSwitchSetPointData : TemperatureSwitchSetPointDataBase
    {
        public PressureFilledThermometerSwitchSetPointData(GeneralTemperatureTaskCalPointInfo point,
        TestData.TestDataBase testdata)
            : base(point, testdata)
        {

        }

        protected override void CalSetPointError()
        {
            TemperatureUUTInfo uutInfo = TestData.UUTInfo as TemperatureUUTInfo;
            TemperatureSwitchCalPointInfo calPointInfo = CalibrationPoint as TemperatureSwitchCalPointInfo;

            // Rounding to 7 digits removes floating noise from the subtraction.
            SetPointError = DecimalDigitsRound.RoundDouble(DifferentialAverageGap - CalibrationPoint.SetPoint, 7);
            IsSetPointErrorPassed = GetTemperatureRange().Contains_Span(new Temperature(SetPointError, TemperatureUnit.Parse(this.CalibrationPoint.Unit)));
            // For high-and-low control, the reported error becomes the larger of the two switching
            // errors, and the tolerance follows the matching side.
            if (calPointInfo.ControlType.TypeName == TemperatureSwitchControlType.HighAndLow.TypeName)
            {
                HighSwitchingSetPointError = DecimalDigitsRound.RoundDouble(HighSwitchingValueAverage - calPointInfo.UpperSetPoint, 7);
                LowSwitchingSetPointError = DecimalDigitsRound.RoundDouble(LowSwitchingValueAverage - calPointInfo.LowerSetPoint, 7);
                // When the two errors are equal in size, the low side wins.
                if (Math.Abs(HighSwitchingSetPointError) > Math.Abs(LowSwitchingSetPointError))
                {
                    SetPointError = HighSwitchingSetPointError;
                    ToleranceOfSetPointError.SetToleranceValue(calPointInfo.UpperToleranceRange, TestData.UUTDecimalDigits);
                }
                else
                {
                    SetPointError = LowSwitchingSetPointError;
                    ToleranceOfSetPointError.SetToleranceValue(calPointInfo.LowerToleranceRange, TestData.UUTDecimalDigits);
                }
                // The combined result is recomputed only when both side ranges exist; otherwise
                // the nominal check above stands.
                if (!calPointInfo.UpperToleranceRange.IsEmpty() && !calPointInfo.LowerToleranceRange.IsEmpty())
                {
                    IsHighSetPointErrorPassed = calPointInfo.UpperToleranceRange.Contains_Span(
                    new Temperature(HighSwitchingSetPointError, TemperatureUnit.Parse(this.CalibrationPoint.Unit)));
                    IsLowSetPointErrorPassed = calPointInfo.LowerToleranceRange.Contains_Span(
                    new Temperature(LowSwitchingSetPointError, TemperatureUnit.Parse(this.CalibrationPoint.Unit)));
                    IsSetPointErrorPassed = IsHighSetPointErrorPassed.Value && IsLowSetPointErrorPassed.Value;
                }
            }

        }

        public override TemperatureRange GetTemperatureRange()
        {
            TemperatureUUTInfo uutInfo = TestData.UUTInfo as TemperatureUUTInfo;
            Temperature nominalTemperature = new Temperature(CalibrationPoint.SetPoint, TemperatureUnit.Parse(CalibrationPoint.Unit));
            TemperatureRange tolerance = uutInfo.GetTolerance(nominalTemperature);
            // Both limits are scaled by 1.5. For example, ±2 becomes ±3.
            TemperatureRange tempRange = new TemperatureRange(tolerance.Lower.Value * 1.5, tolerance.Upper.Value * 1.5, tolerance.Unit);
            return tempRange;
        }

        /// <summary>
        /// The second range is the same as the first.
        /// </summary>
        public override TemperatureRange GetTemperatureRange2()
        {
            return GetTemperatureRange();
        }
    }
}
