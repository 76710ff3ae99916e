/*
 * Switch-point evaluation for a temperature indication controller. The set-point error is the
 * differential average gap minus the set point, rounded to 7 decimals and checked against
 * GetTemperatureRange. For the High & Low control type, separate high and low errors are taken
 * against the upper and lower set points. The one with the larger magnitude becomes the reported
 * error, and its tolerance is stored with it. When both tolerance ranges are non-empty, the point
 * passes only if both sides pass.
 */
using System;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Util;
using Selbera.Domain.Thermology;
using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;

namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    [Serializable]
    public class TemperatureIndicationControllerSwitchSetPointData : TemperatureSwitchSetPointDataBase
    {
        #region --Methods--
        public TemperatureIndicationControllerSwitchSetPointData(GeneralTemperatureTaskCalPointInfo point, TestDataBase testData)
            : base(point, testData)
        {
        }

        protected override void CalSetPointError() 
        {
            TemperatureUUTInfo uutInfo = this.TestData.UUTInfo as TemperatureUUTInfo;
            TemperatureSwitchCalPointInfo calPoint = this.CalibrationPoint as TemperatureSwitchCalPointInfo;

            // Example: a DifferentialAverageGap of 50.25 at a SetPoint of 50 gives an error of
            // 0.25.
            SetPointError = Math.Round((this.DifferentialAverageGap - CalibrationPoint.SetPoint), 7);
            IsSetPointErrorPassed = this.GetTemperatureRange().Contains_Span(new Temperature(SetPointError, TemperatureUnit.Parse(this.CalibrationPoint.Unit)));

            // 如果是：ControlType = 2 , 'High & Low' ，则高 & 低极端各自做判断
            if (calPoint.ControlType.TypeName == TemperatureSwitchControlType.HighAndLow.TypeName)
            {
                HighSwitchingSetPointError = Math.Round((this.HighSwitchingValueAverage - calPoint.UpperSetPoint), 7);
                LowSwitchingSetPointError = Math.Round((this.LowSwitchingValueAverage - calPoint.LowerSetPoint), 7);

                // Example: a high error of 0.3 and a low error of -0.5 select the low side,
                // because 0.5 > 0.3. Equal magnitudes also select the low side.
                if (Math.Abs(HighSwitchingSetPointError) > Math.Abs(LowSwitchingSetPointError))
                {
                    SetPointError = HighSwitchingSetPointError;
                    ToleranceOfSetPointError.SetToleranceValue(calPoint.UpperToleranceRange, TestData.UUTDecimalDigits);
                }
                else
                {
                    SetPointError = LowSwitchingSetPointError;
                    ToleranceOfSetPointError.SetToleranceValue(calPoint.LowerToleranceRange, TestData.UUTDecimalDigits);
                }

                // If either tolerance range is empty, IsSetPointErrorPassed keeps the
                // GetTemperatureRange result from above, and the high and low pass flags are not
                // set.
                if (!calPoint.UpperToleranceRange.IsEmpty() && !calPoint.LowerToleranceRange.IsEmpty())
                {
                    IsHighSetPointErrorPassed = calPoint.UpperToleranceRange.Contains_Span(new Temperature(HighSwitchingSetPointError, TemperatureUnit.Parse(this.CalibrationPoint.Unit)));
                    IsLowSetPointErrorPassed = calPoint.LowerToleranceRange.Contains_Span(new Temperature(LowSwitchingSetPointError, TemperatureUnit.Parse(this.CalibrationPoint.Unit)));

                    // The flags are cast from a nullable type, but both were assigned just above,
                    // so neither is null here.
                    IsSetPointErrorPassed = (bool)IsHighSetPointErrorPassed && (bool)IsLowSetPointErrorPassed;
                }
            }
        }

        #endregion
    }
}
