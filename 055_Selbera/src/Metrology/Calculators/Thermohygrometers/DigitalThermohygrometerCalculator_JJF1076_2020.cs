/*
 * Computes the indication errors of a digital thermohygrometer. For each humidity set point it
 * averages the reference and instrument readings of humidity and temperature, and takes instrument
 * minus reference as the error. It checks each error's magnitude against a tolerance from the
 * matching accuracy. Two pass flags start true and are cleared by any point outside tolerance.
 * After the loop, each quantity's result records its largest-magnitude error and its flag.
 */
using System;
using System.Linq;
using Selbera.ACal.Dto.Base;
using Selbera.ACal.Dto.Instruments;
using Selbera.ACal.Dto.Instruments.Pressures;
using Selbera.ACal.Dto.Instruments.Thermohygrometers;
using Selbera.ACal.Dto.Reports;
using Selbera.ACal.Dto.Reports.Pressures;
using Selbera.ACal.Dto.Base.Rounds;
using Selbera.ACal.Dto.Reports.TestItem;
using Selbera.ACal.Dto.Base.Attributes;
using Selbera.ACal.Dto.Data;
using Selbera.ACal.Dto.Interfaces;
using Selbera.ACal.Dto.Reports.Thermohygrometers;

namespace Selbera.Metrology.Calculators.Thermohygrometers
{
    [TestDataCalculator(TestDataModel.Thermohygrometer_Digital_JJF1076_2020)]
    public class DigitalThermohygrometerCalculator_JJF1076_2020 : ITestDataCalculator
    {
        /// <summary>
        /// 计算方法
        /// </summary>
        /// <param name="testdata"></param>
        public bool Calculate(TestDataBase testdata, TestReport report)
        {

            var dut = report.DUTInfo as DigitalThermohygrometerInfo;
            var data = testdata as JJF1076_2020_TestData;
            // A wrong-typed instrument or wrong-typed data is the only case that returns false.
            if (dut == null || data == null)
                return false;

            // Without set point data nothing is computed and the method still returns true.
            if (data.TestItemOfIndication?.HumiditySetPointDatas != null)
            {
                // The flags are only ever cleared, so one out-of-tolerance point fails its
                // quantity for the whole test.
                var isPassRH = true;
                var isPassT = true;
                foreach (var item in data.TestItemOfIndication.HumiditySetPointDatas)
                {
                    var ip = item.IndicationPoint;
                    ip.StandardAverageReadingValue = new ThermohygrometerSetpointValue();
                    // Averages are rounded to the reference digits here and to the instrument
                    // digits below. Readings of 50.12 and 50.16 average 50.14, which becomes 50.1
                    // at one digit. A reading that does not parse makes the average NaN, and an
                    // empty reading list throws.
                    ip.StandardAverageReadingValue.HumidityValue = Math.Round(ip.StandardReadingValues.Average(t => t.HumidityValue.ToDoubleOrNaN()), data.RefHumidityDigits);
                    ip.StandardAverageReadingValue.TemperatureValue = Math.Round(ip.StandardReadingValues.Average(t => t.TemperatureValue.ToDoubleOrNaN()), data.RefTemperatureDigits);

                    ip.UUTAverageReadingValue = new ThermohygrometerSetpointValue();
                    ip.UUTAverageReadingValue.HumidityValue = Math.Round(ip.UUTReadingValues.Average(t => t.HumidityValue.ToDoubleOrNaN()), data.HumidityDigits);
                    ip.UUTAverageReadingValue.TemperatureValue = Math.Round(ip.UUTReadingValues.Average(t => t.TemperatureValue.ToDoubleOrNaN()), data.TemperatureDigits);

                    // The error is the instrument average minus the reference average, both
                    // already rounded, then rounded again to the instrument digits: 50.1 minus
                    // 49.92 gives 0.18, stored as 0.2.
                    item.HumidityIndicationError = Math.Round(ip.UUTAverageReadingValue.HumidityValue.ToDoubleOrNaN() - ip.StandardAverageReadingValue.HumidityValue.ToDoubleOrNaN(), data.HumidityDigits);
                    // A point fails only when its tolerance is strictly less than the error
                    // magnitude. A NaN error compares false and leaves the flag set.
                    if (GetTolerance(dut, dut.HumidityAccuracy, ip.HumiditySetPoint.ToDoubleOrNaN()) < Math.Abs(item.HumidityIndicationError.ToDoubleOrNaN()))
                        isPassRH = false;

                    item.IndicationError = Math.Round(ip.UUTAverageReadingValue.TemperatureValue.ToDoubleOrNaN() - ip.StandardAverageReadingValue.TemperatureValue.ToDoubleOrNaN(), data.TemperatureDigits);
                    if (GetTolerance(dut, dut.TemperatureAccuracy, ip.TemperatureSetPoint.ToDoubleOrNaN()) < Math.Abs(item.IndicationError.ToDoubleOrNaN()))
                        isPassT = false;
                }

                // The count check keeps First below from throwing on an empty list.
                if (data.TestItemOfIndication?.HumiditySetPointDatas.Count > 0)
                {
                    data.TestItemOfIndication.HumidityTestResult = new TestResultItemWithError();
                    // The reported error is the one with the largest magnitude, sign kept: errors
                    // -0.8 and 0.3 report -0.8.
                    data.TestItemOfIndication.HumidityTestResult.ErrorStr = data.TestItemOfIndication.HumiditySetPointDatas.OrderByDescending(t => Math.Abs(t.HumidityIndicationError.ToDoubleOrNaN())).First().HumidityIndicationError.ToString();
                    data.TestItemOfIndication.HumidityTestResult.IsPass = isPassRH;
                    data.TestItemOfIndication.TemperatureTestResult = new TestResultItemWithError();
                    data.TestItemOfIndication.TemperatureTestResult.ErrorStr = data.TestItemOfIndication.HumiditySetPointDatas.OrderByDescending(t => Math.Abs(t.IndicationError.ToDoubleOrNaN())).First().IndicationError.ToString();
                    data.TestItemOfIndication.TemperatureTestResult.IsPass = isPassT;
                }
            }
            return true;
        }

        /// <summary>
        /// The tolerance is the accuracy's value only for a fixed-value accuracy. A null accuracy
        /// or any other type falls through to double.MaxValue, which no finite error exceeds, so
        /// such a point cannot clear its flag.
        /// </summary>
        private double GetTolerance(ThermohygrometerDUTInfo dut, Accuracy acc, double sp)
        {
            if (acc != null)
            {
                if (acc.Type == AccuracyType.FixedValue)
                    return (double)acc.Value;
            }

            return double.MaxValue;
        }

        
    }
}
