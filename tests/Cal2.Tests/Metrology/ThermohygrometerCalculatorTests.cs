/*
 * Runs the thermohygrometer calculators on points holding one reading each. One case is a
 * mechanical JJG 205-2005 instrument with segmented temperature accuracy; the other is a digital
 * JJF 1076-2020 instrument with fixed accuracies. Each test puts the instrument info in a
 * TestReport as DUTInfo and fills the indication item's point lists. It then calls Calculate and
 * checks a point error, the reported error with its sign, and the pass verdict.
 */
using System.Collections.Generic;
using Selbera.ACal.Dto;
using Selbera.ACal.Dto.Data;
using Selbera.ACal.Dto.Instruments.Thermohygrometers;
using Selbera.ACal.Dto.Reports;
using Selbera.ACal.Dto.Reports.Thermohygrometers;
using Selbera.Metrology.Calculators.Thermohygrometers;
using Xunit;

namespace Cal2.Tests.Metrology
{
    public class ThermohygrometerCalculatorTests
    {
        /// <summary>
        /// One value serves as both the temperature and the humidity set point. Each point has one
        /// standard and one UUT reading and a zero correction, so every error is simply UUT minus
        /// standard.
        /// </summary>
        private static IndicationPointData Point(double setPoint, double standardT, double uutT, double standardRH, double uutRH)
        {
            return new IndicationPointData
            {
                IndicationPoint = new ThermohygrometerSetPointData
                {
                    TemperatureSetPoint = setPoint,
                    HumiditySetPoint = setPoint,
                    StandardReadingValues = new List<ThermohygrometerSetpointValue> { new ThermohygrometerSetpointValue(standardT, standardRH, 0) },
                    UUTReadingValues = new List<ThermohygrometerSetpointValue> { new ThermohygrometerSetpointValue(uutT, uutRH, 0) },
                    StandardCorrectionValue = new ThermohygrometerSetpointValue(0, 0, 0),
                },
            };
        }

        [Fact]
        public void MechanicalSetPointOnASegmentBoundaryIsJudgedAgainstThatSegment()
        {
            // Segments -20..20 °C (±1 °C) and 20..60 °C (±0.5 °C); 20 °C lies on the boundary.
            var dut = new MechanicalThermohygrometerInfo
            {
                TemperatureAccuracy = new SegmentFullSpanAndReadingAccuracy(new List<FullSpanAndReadingTolerance>
                {
                    new FullSpanAndReadingTolerance { Range = new PhysicalQuantityRange(-20, 20, Unit.unknown), Constant = 1.0 },
                    new FullSpanAndReadingTolerance { Range = new PhysicalQuantityRange(20, 60, Unit.unknown), Constant = 0.5 },
                }),
            };
            var data = new JJG205_2005_TestData
            {
                TemperatureDigits = 1,
                RefTemperatureDigits = 2,
                TestItemOfIndication = new IndicationTestItemBase
                {
                    TemperatureSetPointDatas = new List<IndicationPointData> { Point(20, 20.0, 20.3, 50, 50) },
                },
            };

            Assert.True(new MechanicalThermohygrometerCalculator_JJG205_2005().Calculate(data, new TestReport { DUTInfo = dut }));

            // 20.3 − 20.0 = 0.3 °C.
            Assert.Equal(0.3, data.TestItemOfIndication.TemperatureSetPointDatas[0].IndicationError.Value, 6);
            // The 0.3 °C error passes at the boundary point.
            Assert.True(data.TestItemOfIndication.TemperatureTestResult.IsPass);
        }

        [Fact]
        public void DigitalReportedErrorIsTheLargestDeviationWithItsSign()
        {
            // Fixed limits of ±1.0 °C for temperature and ±3.0 %RH for humidity.
            var dut = new DigitalThermohygrometerInfo
            {
                TemperatureAccuracy = new FixedValueAccuracy(1.0),
                HumidityAccuracy = new FixedValueAccuracy(3.0),
            };
            // Humidity errors -2.5 and +1.0 %RH, temperature errors +0.2 and -0.6 °C.
            var data = new JJF1076_2020_TestData
            {
                TemperatureDigits = 1,
                RefTemperatureDigits = 1,
                HumidityDigits = 1,
                RefHumidityDigits = 1,
                TestItemOfIndication = new IndicationTestItemBase
                {
                    HumiditySetPointDatas = new List<IndicationPointData>
                    {
                        Point(30, 20.0, 20.2, 30.0, 27.5),
                        Point(70, 20.0, 19.4, 70.0, 71.0),
                    },
                },
            };

            // Only the humidity list is filled, yet the temperature result below is taken from the
            // temperature readings of those same points.
            Assert.True(new DigitalThermohygrometerCalculator_JJF1076_2020().Calculate(data, new TestReport { DUTInfo = dut }));

            // Of 27.5 − 30.0 = −2.5 and 71.0 − 70.0 = +1.0, the larger magnitude is −2.5, and it
            // keeps its sign.
            Assert.Equal(-2.5, data.TestItemOfIndication.HumidityTestResult.Error.Value, 6);
            // The temperature errors are 20.2 − 20.0 = +0.2 and 19.4 − 20.0 = −0.6, so −0.6 is
            // reported.
            Assert.Equal(-0.6, data.TestItemOfIndication.TemperatureTestResult.Error.Value, 6);
            // 2.5 %RH lies within the fixed 3.0 %RH.
            Assert.True(data.TestItemOfIndication.HumidityTestResult.IsPass);
        }
    }
}
