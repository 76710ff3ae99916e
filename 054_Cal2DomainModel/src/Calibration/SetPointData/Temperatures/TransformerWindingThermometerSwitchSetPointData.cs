/*
 * Chooses the set-point tolerance for a transformer winding thermometer switch from the UUT
 * configuration ID in the test profile. One specific ID, and a missing ID, use a fixed range of
 * plus or minus 2 °C. Any other ID uses 1.5 times the UUT tolerance at the set point.
 */
using System;
using System.Xml.Serialization;

using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase.Accuracy;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Util;

using Selbera.Domain.Thermology;
using Cal2.MetrologyBase;

using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;
using TemperatureRange = Cal2.MetrologyBase.Temperatures.TemperatureRange;

namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    [Serializable]
    public class TransformerWindingThermometerSwitchSetPointData : TemperatureSwitchSetPointDataBase
    {
        public TransformerWindingThermometerSwitchSetPointData(GeneralTemperatureTaskCalPointInfo point, TestDataBase testdata)
            : base(point, testdata)
        {
        }

        public override TemperatureRange GetTemperatureRange()
        {
            // A missing Profile or UUTConfiguration gives null here, which falls through to the
            // fixed 2 °C rule.
            var id = TestData.Profile?.UUTConfiguration?.ID;
            if (!string.IsNullOrEmpty(id))
            {
                // Only this exact ID keeps the fixed rule when an ID is present, and every other
                // non-empty ID goes to the 1.5x rule.
                if (id == "D591592EDDD24CDF8DDB12A861FC48E2")
                    return GetSwitchSetPointToleranceOfJBT2005();
                return GetSwitchSetPointToleranceOfJBT2016();
            }
            return GetSwitchSetPointToleranceOfJBT2005();
        }

        /// <summary>
        /// 按照JBT 501-2005规范的定值偏差为±2°C
        /// </summary>
        /// <returns></returns>
        private TemperatureRange GetSwitchSetPointToleranceOfJBT2005()
        {
            // The 2 °C limit is converted into the calibration point's unit with ToUnit_Span
            // before the symmetric range is built, so the bounds match the unit that errors are
            // judged in.
            Temperature tempH1 = new Temperature(2, TemperatureUnit.C).ToUnit_Span(TemperatureUnit.Parse(CalibrationPoint.Unit));
            TemperatureRange tempRange = new TemperatureRange(-tempH1.Value, tempH1.Value, TemperatureUnit.Parse(CalibrationPoint.Unit));
            return tempRange;
        }

        /// <summary>
        /// 按照JBT 501-2016规范的定值偏差为1.5倍允许误差
        /// </summary>
        /// <returns></returns>
        private TemperatureRange GetSwitchSetPointToleranceOfJBT2016()
        {
            var uutInfo = TestData.UUTInfo as TemperatureUUTInfo;
            Temperature temp = new Temperature(CalibrationPoint.SetPoint, TemperatureUnit.Parse(CalibrationPoint.Unit));
            TemperatureRange tolerance = uutInfo.GetTolerance(temp);
            // Example: a UUT tolerance of -1.0 to +1.0 gives -1.5 to +1.5. The range is labelled
            // with the calibration point's unit rather than the tolerance's own unit.
            TemperatureRange tempRange = new TemperatureRange(tolerance.Lower.Value * 1.5, tolerance.Upper.Value * 1.5, TemperatureUnit.Parse(CalibrationPoint.Unit));
            return tempRange;
        }
    }
}
