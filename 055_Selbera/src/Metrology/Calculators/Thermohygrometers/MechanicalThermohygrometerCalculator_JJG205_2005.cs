/*
 * Turns the raw readings of a calibration standard and of a mechanical thermohygrometer into
 * indication error, hysteresis and repeatability results, for both temperature and humidity.
 * Calculate runs six independent blocks, and each is skipped when its setpoint list is null. Each
 * block averages the standard's readings and the instrument's readings, adds the standard's
 * correction to get an actual value, and takes the instrument's average minus that actual value as
 * the error. Every intermediate average, actual value and error is written back onto the test data
 * objects. Indication errors are checked against a setpoint-dependent limit from GetTolerance,
 * while hysteresis and repeatability are checked against single tolerances stored on the DUT info.
 */
using System;
using System.Linq;
using Selbera.ACal.Dto.Base.Attributes;
using Selbera.ACal.Dto.Base.Rounds;
using Selbera.ACal.Dto.Data;
using Selbera.ACal.Dto.Instruments.Thermohygrometers;
using Selbera.ACal.Dto.Interfaces;
using Selbera.ACal.Dto.Reports;
using Selbera.ACal.Dto.Reports.TestItem;
using Selbera.ACal.Dto.Reports.Thermohygrometers;

namespace Selbera.Metrology.Calculators.Thermohygrometers
{
    /// <summary>
    /// The attribute ties the class to the Thermohygrometer_Mechanical_JJG205_2005 test data model.
    /// The class holds no fields, so nothing carries over between calls.
    /// </summary>
    [TestDataCalculator(TestDataModel.Thermohygrometer_Mechanical_JJG205_2005)]
    public class MechanicalThermohygrometerCalculator_JJG205_2005 : ITestDataCalculator
    {
        /// <summary>
        /// Works by mutating the test data in place; report is read only for its DUT info.
        /// Returning true means only that both inputs had the expected types, and pass or fail for
        /// each check lives in its own IsPass.
        /// </summary>
        public bool Calculate(TestDataBase testdata, TestReport report)
        {
            // Both casts use as, so DUT info for another instrument kind, or test data of another
            // model, yields null and the method returns false before anything is changed.
            MechanicalThermohygrometerInfo dut = report.DUTInfo as MechanicalThermohygrometerInfo;
            JJG205_2005_TestData td = testdata as JJG205_2005_TestData;
            if (dut == null || td == null) return false;
            
            // Calculate for TestItemOfIndication
            if (td.TestItemOfIndication?.TemperatureSetPointDatas != null)
            {
                // isPass starts true and is only ever cleared inside the loop, so an empty
                // setpoint list reports a pass.
                var isPass = true;
                foreach (var sp in td.TestItemOfIndication.TemperatureSetPointDatas)
                {
                    var p = sp.IndicationPoint;
                    p.StandardAverageReadingValue = new ThermohygrometerSetpointValue();
                    // LINQ Average throws InvalidOperationException on an empty sequence, so every
                    // point needs at least one standard reading and one UUT reading. Math.Round
                    // uses banker's rounding by default: with RefTemperatureDigits of 2, readings
                    // 20.12, 20.14 and 20.17 average 20.1433 and give 20.14, while 20.125 gives
                    // 20.12.
                    p.StandardAverageReadingValue.TemperatureValue = Math.Round(p.StandardReadingValues.Average(t => t.TemperatureValue.ToDoubleOrNaN()), td.RefTemperatureDigits);
                    p.UUTAverageReadingValue = new ThermohygrometerSetpointValue();
                    p.UUTAverageReadingValue.TemperatureValue = Math.Round(p.UUTReadingValues.Average(t => t.TemperatureValue.ToDoubleOrNaN()), td.TemperatureDigits);
                    p.StandardActualValue = new ThermohygrometerSetpointValue();
                    // The sum is not rounded again here; for example, an average of 20.14 plus a
                    // correction of -0.05 gives an actual value of 20.09.
                    p.StandardActualValue.TemperatureValue = p.StandardAverageReadingValue.TemperatureValue + p.StandardCorrectionValue.TemperatureValue;
                    // The error is rounded to the instrument's digits, not the reference's: a UUT
                    // average of 20.5 against an actual value of 20.09 gives 0.41 at two digits.
                    sp.IndicationError = Math.Round(p.UUTAverageReadingValue.TemperatureValue.ToDoubleOrNaN() - p.StandardActualValue.TemperatureValue.ToDoubleOrNaN(), td.TemperatureDigits);
                    // A point fails only when its error magnitude is strictly above the tolerance
                    // at its setpoint, so with a tolerance of 1.0 an error of -1.2 fails and 1.0
                    // passes. A NaN error makes the comparison false and leaves isPass unchanged.
                    if (GetTolerance(dut, dut.TemperatureAccuracy, p.TemperatureSetPoint.ToDoubleOrNaN()) < Math.Abs((sp.IndicationError).ToDoubleOrNaN())) isPass = false;
                }
                // A new result object replaces any earlier one, so running Calculate again on the
                // same data leaves no earlier verdict behind.
                td.TestItemOfIndication.TemperatureTestResult = new TestResultItemWithError();
                // ErrorStr holds the error with the largest magnitude, sign kept. An empty setpoint
                // list gives an empty string.
                td.TestItemOfIndication.TemperatureTestResult.ErrorStr = td.TestItemOfIndication.TemperatureSetPointDatas.Select(t => t.IndicationError).OrderByDescending(e => Math.Abs(e.ToDoubleOrNaN())).FirstOrDefault().ToString();
                td.TestItemOfIndication.TemperatureTestResult.IsPass = isPass;
            }

            // Calculate for TestItemOfIndication (Humidity)
            if (td.TestItemOfIndication?.HumiditySetPointDatas != null)
            {
                var isPass = true;
                foreach (var sp in td.TestItemOfIndication.HumiditySetPointDatas)
                {
                    // Same steps as the temperature block, but with the humidity readings,
                    // RefHumidityDigits and HumidityDigits. The error goes into
                    // HumidityIndicationError, a separate property from IndicationError.
                    var p = sp.IndicationPoint;
                    p.StandardAverageReadingValue = new ThermohygrometerSetpointValue();
                    p.StandardAverageReadingValue.HumidityValue = Math.Round(p.StandardReadingValues.Average(t => t.HumidityValue.ToDoubleOrNaN()), td.RefHumidityDigits);
                    p.UUTAverageReadingValue = new ThermohygrometerSetpointValue();
                    p.UUTAverageReadingValue.HumidityValue = Math.Round(p.UUTReadingValues.Average(t => t.HumidityValue.ToDoubleOrNaN()), td.HumidityDigits);
                    p.StandardActualValue = new ThermohygrometerSetpointValue();
                    p.StandardActualValue.HumidityValue = p.StandardAverageReadingValue.HumidityValue + p.StandardCorrectionValue.HumidityValue;
                    sp.HumidityIndicationError = Math.Round(p.UUTAverageReadingValue.HumidityValue.ToDoubleOrNaN() - p.StandardActualValue.HumidityValue.ToDoubleOrNaN(), td.HumidityDigits);
                    // The limit comes from HumidityAccuracy evaluated at HumiditySetPoint, with
                    // the same strict comparison as for temperature.
                    if (GetTolerance(dut, dut.HumidityAccuracy, p.HumiditySetPoint.ToDoubleOrNaN()) < Math.Abs((sp.HumidityIndicationError).ToDoubleOrNaN())) isPass = false;
                }
                td.TestItemOfIndication.HumidityTestResult = new TestResultItemWithError();
                // OrderByDescending is a stable sort, so among tied magnitudes the first in list
                // order is kept: errors 0.3, -0.5 and 0.5 report -0.5.
                td.TestItemOfIndication.HumidityTestResult.ErrorStr = td.TestItemOfIndication.HumiditySetPointDatas.Select(t => t.HumidityIndicationError).OrderByDescending(e => Math.Abs(e.ToDoubleOrNaN())).FirstOrDefault().ToString();
                td.TestItemOfIndication.HumidityTestResult.IsPass = isPass;
            }
            
            // Calculate for TestItemOfHysteresis
            if (td.TestItemOfHysteresis?.TemperatureSetPointDatas != null)
            {
                var isPass = true;
                // calculate hysteresis
                foreach (var sp in td.TestItemOfHysteresis.TemperatureSetPointDatas)
                {
                    // Each setpoint has an ascending point and a descending point. Each is reduced
                    // the same way as an indication point, and both must be reduced before the
                    // hysteresis line below reads them.
                    sp.AscPoint.StandardAverageReadingValue = new ThermohygrometerSetpointValue();
                    sp.AscPoint.StandardAverageReadingValue.TemperatureValue = Math.Round(sp.AscPoint.StandardReadingValues.Average(t => t.TemperatureValue.ToDoubleOrNaN()), td.RefTemperatureDigits);
                    sp.AscPoint.UUTAverageReadingValue = new ThermohygrometerSetpointValue();
                    sp.AscPoint.UUTAverageReadingValue.TemperatureValue = Math.Round(sp.AscPoint.UUTReadingValues.Average(t => t.TemperatureValue.ToDoubleOrNaN()), td.TemperatureDigits);
                    sp.AscPoint.StandardActualValue = new ThermohygrometerSetpointValue();
                    sp.AscPoint.StandardActualValue.TemperatureValue = sp.AscPoint.StandardAverageReadingValue.TemperatureValue + sp.AscPoint.StandardCorrectionValue.TemperatureValue;

                    sp.DescPoint.StandardAverageReadingValue = new ThermohygrometerSetpointValue();
                    sp.DescPoint.StandardAverageReadingValue.TemperatureValue = Math.Round(sp.DescPoint.StandardReadingValues.Average(t => t.TemperatureValue.ToDoubleOrNaN()), td.RefTemperatureDigits);
                    sp.DescPoint.UUTAverageReadingValue = new ThermohygrometerSetpointValue();
                    sp.DescPoint.UUTAverageReadingValue.TemperatureValue = Math.Round(sp.DescPoint.UUTReadingValues.Average(t => t.TemperatureValue.ToDoubleOrNaN()), td.TemperatureDigits);
                    sp.DescPoint.StandardActualValue = new ThermohygrometerSetpointValue();
                    sp.DescPoint.StandardActualValue.TemperatureValue = sp.DescPoint.StandardAverageReadingValue.TemperatureValue + sp.DescPoint.StandardCorrectionValue.TemperatureValue;

                    // Each side's error is rounded before the difference is taken. For example,
                    // ascending UUT 25.3 against actual 25.0 gives 0.3, descending UUT 24.9
                    // against actual 25.1 gives -0.2, and the hysteresis is |0.3 - (-0.2)| = 0.5.
                    sp.HysteresisError = Math.Abs(Math.Round(sp.AscPoint.UUTAverageReadingValue.TemperatureValue.ToDoubleOrNaN() - sp.AscPoint.StandardActualValue.TemperatureValue.ToDoubleOrNaN(), td.TemperatureDigits) - Math.Round(sp.DescPoint.UUTAverageReadingValue.TemperatureValue.ToDoubleOrNaN() - sp.DescPoint.StandardActualValue.TemperatureValue.ToDoubleOrNaN(), td.TemperatureDigits));
                    // Uses the DUT's fixed temperature hysteresis tolerance rather than
                    // GetTolerance; a value equal to the tolerance passes.
                    if (sp.HysteresisError > dut.TemperaturHystersisTolerance) isPass = false;
                }
                td.TestItemOfHysteresis.TemperatureTestResult = new TestResultItemWithError();
                // Hysteresis values are never negative because of Math.Abs, so Max gives the worst
                // setpoint directly.
                td.TestItemOfHysteresis.TemperatureTestResult.ErrorStr = td.TestItemOfHysteresis.TemperatureSetPointDatas.Max(t => t.HysteresisError).ToString();
                td.TestItemOfHysteresis.TemperatureTestResult.IsPass = isPass;
            }

            // Calculate for TestItemOfHysteresis (Humidity)
            if (td.TestItemOfHysteresis?.HumiditySetPointDatas != null)
            {
                var isPass = true;
                // calculate hysteresis
                foreach (var sp in td.TestItemOfHysteresis.HumiditySetPointDatas)
                {
                    // Mirrors the temperature hysteresis block, with humidity values and the
                    // humidity rounding digits.
                    sp.AscPoint.StandardAverageReadingValue = new ThermohygrometerSetpointValue();
                    sp.AscPoint.StandardAverageReadingValue.HumidityValue = Math.Round(sp.AscPoint.StandardReadingValues.Average(t => t.HumidityValue.ToDoubleOrNaN()), td.RefHumidityDigits);
                    sp.AscPoint.UUTAverageReadingValue = new ThermohygrometerSetpointValue();
                    sp.AscPoint.UUTAverageReadingValue.HumidityValue = Math.Round(sp.AscPoint.UUTReadingValues.Average(t => t.HumidityValue.ToDoubleOrNaN()), td.HumidityDigits);
                    sp.AscPoint.StandardActualValue = new ThermohygrometerSetpointValue();
                    sp.AscPoint.StandardActualValue.HumidityValue = sp.AscPoint.StandardAverageReadingValue.HumidityValue + sp.AscPoint.StandardCorrectionValue.HumidityValue;

                    sp.DescPoint.StandardAverageReadingValue = new ThermohygrometerSetpointValue();
                    sp.DescPoint.StandardAverageReadingValue.HumidityValue = Math.Round(sp.DescPoint.StandardReadingValues.Average(t => t.HumidityValue.ToDoubleOrNaN()), td.RefHumidityDigits);
                    sp.DescPoint.UUTAverageReadingValue = new ThermohygrometerSetpointValue();
                    sp.DescPoint.UUTAverageReadingValue.HumidityValue = Math.Round(sp.DescPoint.UUTReadingValues.Average(t => t.HumidityValue.ToDoubleOrNaN()), td.HumidityDigits);
                    sp.DescPoint.StandardActualValue = new ThermohygrometerSetpointValue();
                    sp.DescPoint.StandardActualValue.HumidityValue = sp.DescPoint.StandardAverageReadingValue.HumidityValue + sp.DescPoint.StandardCorrectionValue.HumidityValue;

                    // Same formula as for temperature: an ascending error of 1.2 %RH and a
                    // descending error of 0.4 give a hysteresis of 0.8.
                    sp.HysteresisError = Math.Abs(Math.Round(sp.AscPoint.UUTAverageReadingValue.HumidityValue.ToDoubleOrNaN() - sp.AscPoint.StandardActualValue.HumidityValue.ToDoubleOrNaN(), td.HumidityDigits) - Math.Round(sp.DescPoint.UUTAverageReadingValue.HumidityValue.ToDoubleOrNaN() - sp.DescPoint.StandardActualValue.HumidityValue.ToDoubleOrNaN(), td.HumidityDigits));
                    // A humidity hysteresis equal to HumidityHystersisTolerance still passes.
                    if (sp.HysteresisError > dut.HumidityHystersisTolerance) isPass = false;
                }
                td.TestItemOfHysteresis.HumidityTestResult = new TestResultItemWithError();
                td.TestItemOfHysteresis.HumidityTestResult.ErrorStr = td.TestItemOfHysteresis.HumiditySetPointDatas.Max(t => t.HysteresisError).ToString();
                td.TestItemOfHysteresis.HumidityTestResult.IsPass = isPass;
            }

            // Calculate for TestItemOfRepeatability
            if (td.TestItemOfRepeatability?.TemperatureSetPointDatas != null)
            {
                var isPass = true;
                // calculate repeatability
                foreach (var sp in td.TestItemOfRepeatability.TemperatureSetPointDatas)
                {
                    // Each setpoint holds several repeated points. All of them get their averages
                    // and actual values in the inner loop first, because the range calculation
                    // after it reads those values.
                    var points = sp.RepeatabilityPoints;
                    foreach (var p in points)
                    {
                        p.StandardAverageReadingValue = new ThermohygrometerSetpointValue();
                        p.StandardAverageReadingValue.TemperatureValue = Math.Round(p.StandardReadingValues.Average(t => t.TemperatureValue.ToDoubleOrNaN()), td.RefTemperatureDigits);
                        p.UUTAverageReadingValue = new ThermohygrometerSetpointValue();
                        p.UUTAverageReadingValue.TemperatureValue = Math.Round(p.UUTReadingValues.Average(t => t.TemperatureValue.ToDoubleOrNaN()), td.TemperatureDigits);
                        p.StandardActualValue = new ThermohygrometerSetpointValue();
                        p.StandardActualValue.TemperatureValue = p.StandardAverageReadingValue.TemperatureValue + p.StandardCorrectionValue.TemperatureValue;
                    }
                    // Repeatability is the spread of the rounded per-point errors, max minus min,
                    // so it is never negative. For example, errors 0.2, -0.1 and 0.3 give 0.3 -
                    // (-0.1) = 0.4. The per-point errors are computed here only and are not stored
                    // on the points.
                    sp.RepeatabilityError = points.Max(p => Math.Round(p.UUTAverageReadingValue.TemperatureValue.ToDoubleOrNaN() - p.StandardActualValue.TemperatureValue.ToDoubleOrNaN(), td.TemperatureDigits)) - points.Min(p => Math.Round(p.UUTAverageReadingValue.TemperatureValue.ToDoubleOrNaN() - p.StandardActualValue.TemperatureValue.ToDoubleOrNaN(), td.TemperatureDigits));
                    // Only a spread strictly above TemperaturRepeatTolerance fails the setpoint.
                    if (sp.RepeatabilityError > dut.TemperaturRepeatTolerance) isPass = false;
                }
                td.TestItemOfRepeatability.TemperatureTestResult = new TestResultItemWithError();
                // The reported value is the largest spread over all setpoints.
                td.TestItemOfRepeatability.TemperatureTestResult.ErrorStr = td.TestItemOfRepeatability.TemperatureSetPointDatas.Max(t => t.RepeatabilityError).ToString();
                td.TestItemOfRepeatability.TemperatureTestResult.IsPass = isPass;
            }

            // Calculate for TestItemOfRepeatability (Humidity)
            if (td.TestItemOfRepeatability?.HumiditySetPointDatas != null)
            {
                var isPass = true;
                // calculate repeatability
                foreach (var sp in td.TestItemOfRepeatability.HumiditySetPointDatas)
                {
                    // Mirrors the temperature repeatability block for humidity, including the
                    // order in which the points are prepared.
                    var points = sp.RepeatabilityPoints;
                    foreach (var p in points)
                    {
                        p.StandardAverageReadingValue = new ThermohygrometerSetpointValue();
                        p.StandardAverageReadingValue.HumidityValue = Math.Round(p.StandardReadingValues.Average(t => t.HumidityValue.ToDoubleOrNaN()), td.RefHumidityDigits);
                        p.UUTAverageReadingValue = new ThermohygrometerSetpointValue();
                        p.UUTAverageReadingValue.HumidityValue = Math.Round(p.UUTReadingValues.Average(t => t.HumidityValue.ToDoubleOrNaN()), td.HumidityDigits);
                        p.StandardActualValue = new ThermohygrometerSetpointValue();
                        p.StandardActualValue.HumidityValue = p.StandardAverageReadingValue.HumidityValue + p.StandardCorrectionValue.HumidityValue;
                    }
                    // For example, humidity errors of 1.5, 0.9 and 1.2 give a spread of 0.6.
                    sp.RepeatabilityError = points.Max(p => Math.Round(p.UUTAverageReadingValue.HumidityValue.ToDoubleOrNaN() - p.StandardActualValue.HumidityValue.ToDoubleOrNaN(), td.HumidityDigits)) - points.Min(p => Math.Round(p.UUTAverageReadingValue.HumidityValue.ToDoubleOrNaN() - p.StandardActualValue.HumidityValue.ToDoubleOrNaN(), td.HumidityDigits));
                    if (sp.RepeatabilityError > dut.HumidityRepeatTolerance) isPass = false;
                }
                td.TestItemOfRepeatability.HumidityTestResult = new TestResultItemWithError();
                // The humidity verdict and value do not depend on the temperature blocks; each
                // block reads only its own setpoint list.
                td.TestItemOfRepeatability.HumidityTestResult.ErrorStr = td.TestItemOfRepeatability.HumiditySetPointDatas.Max(t => t.RepeatabilityError).ToString();
                td.TestItemOfRepeatability.HumidityTestResult.IsPass = isPass;
            }

            // Reached whenever both casts succeeded, whatever the individual checks decided.
            return true;
        }

        /// <summary>
        /// Returns the allowed indication error at setpoint sp from an accuracy spec. Only
        /// FixedValue and SegmentFullSpanAndReadingAndConstant produce a limit. Any other type, a
        /// null spec, or a segment spec that does not cast to SegmentFullSpanAndReadingAccuracy
        /// gives 0.
        /// </summary>
        private double GetTolerance(ThermohygrometerDUTInfo dut, Accuracy acc, double sp)
        {
            if (acc != null)
            {
                if (acc.Type == AccuracyType.FixedValue)
                {
                    // A fixed-value spec ignores the setpoint and applies one limit across the
                    // whole range.
                    return (double)acc.Value;
                }
                if (acc.Type == AccuracyType.SegmentFullSpanAndReadingAndConstant)
                {
                    var segmentAccuracy = acc as SegmentFullSpanAndReadingAccuracy;
                    if (segmentAccuracy != null)
                    {
                        // Items are checked in list order. With items [0, 50] at 0.5 and [50, 100]
                        // at 1.0, a setpoint of 50 gets 0.5 and a setpoint of 60 gets 1.0.
                        foreach (var item in segmentAccuracy.Items)
                        {
                            // Both bounds are inclusive, so a setpoint lying exactly on a breakpoint
                            // matches the first such item. If no item matches, the method
                            // falls through to 0.
                            if (item.Range.Upper.Value >= sp && item.Range.Lower.Value <= sp)
                            {
                                // The matching item's Constant is the limit for every setpoint
                                // inside that item's range.
                                return item.Constant;
                            }
                        }
                    }
                }
            }
            // A tolerance of 0 makes the indication check in Calculate fail on any non-zero error.
            return 0d;
        }
    }
}
