/*
 * Final-result record for noble-metal thermocouple set points. It reports
 * NobleMetalTCRoundTripSetPointData as its reflection type and replaces the base tolerance for
 * differences with a three-step table keyed on the set point in °C.
 */
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.MetrologyBase.Temperatures;
using System;
namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    [Serializable]
    public class NobleMetalTCSetPointDataFinalResult : TCSetPointDataFinalResultBase
    {
        public override Type SetPointDataFinalResultReflectionType
        {
            get { return typeof(NobleMetalTCRoundTripSetPointData); }
        }

        public NobleMetalTCSetPointDataFinalResult(GeneralTemperatureTaskCalPointInfo point, TestDataBase testData)
            : base(point, testData)
        { }

        protected override double GetToleranceOfDifference()
        {
            Temperature temperature = new Temperature(CalibrationPoint.SetPoint, Selbera.Domain.Thermology.TemperatureUnit.Parse(CalibrationPoint.Unit));
            double setPointValue = temperature.ToOtherUnit(Selbera.Domain.Thermology.TemperatureUnit.C).Value;
            // The set point is converted to °C first, so 900 °C yields 0.005. Exactly 800 also
            // yields 0.005, and exactly 1100 yields 0.008.
            if (setPointValue < 800)
            {
                //数值：0.000～0.003
                return 0.003;
            }
            else if (setPointValue < 1100)
            {
                return 0.005;
            }
            else
                return 0.008;
        }

    }
}
