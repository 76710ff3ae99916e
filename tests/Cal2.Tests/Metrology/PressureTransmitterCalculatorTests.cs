/*
 * Runs PressureTransmitterCalculator on one 50 kPa point of a linear 0 to 100 kPa transmitter with
 * a 4 to 20 mA output. It checks the derived values: reference output, reading error, that error
 * as a percent of span, hysteresis and the span tolerance. The transmitter and the test data are
 * joined in a TestReport, which the calculator takes alongside the data. The attribute check ties
 * this calculator to the data's type, the same link TestReport.Calculate would use.
 */
using System.Collections.Generic;
using Selbera.ACal.Dto;
using Selbera.ACal.Dto.Base.Attributes;
using Selbera.ACal.Dto.Data;
using Selbera.ACal.Dto.Instruments.Pressures;
using Selbera.ACal.Dto.Reports;
using Selbera.ACal.Dto.Reports.Pressures;
using Selbera.Metrology.Calculators.Pressures;
using Xunit;

namespace Cal2.Tests.Metrology
{
    public class PressureTransmitterCalculatorTests
    {
        [Fact]
        public void TransmitterErrorsAreJudgedAgainstTheFullSpanTolerance()
        {
            // A 0..100 kPa transmitter with a 4..20 mA output, accurate to 0.5 % of span.
            var transmitter = new PressureTransmitter
            {
                Range = new PhysicalQuantityRange(0, 100, Unit.Parse("kPa")),
                OutputSignalType = SignalType.Electricity,
                OutputSignalRange = new PhysicalQuantityRange(4, 20, Unit.Parse("mA")),
                Function = TransferFunction.Linear,
                Accuracy = new FullSpanAccuracy(0.5),
                Condition = ServiceCondition.SubsequentVerfication,
            };
            // At 50 kPa the reference output is 12 mA; the transmitter reads 12.03 up, 11.99 down.
            var point = new TransmitterPressureGaugeSetPointData
            {
                AscRefValue = 50,
                DescRefValue = 50,
                AscUUTValue = 12.03,
                DescUUTValue = 11.99,
            };
            var data = new TransmitterPressureTestData
            {
                RefDecimals = 3,
                UUTDecimals = 3,
                ErrorPercentDecimals = 4,
                PressureDataResult = new List<TransmitterPressureGaugeSetPointResult>
                {
                    new TransmitterPressureGaugeSetPointResult
                    {
                        // The set point is in the input unit, kPa, while the readings on the point
                        // are in mA.
                        SetPoint = 50,
                        ProcessData = new List<TransmitterPressureGaugeSetPointData> { point },
                    },
                },
            };
            var report = new TestReport
            {
                DUTInfo = transmitter,
                TestDataList = new List<TestDataBase> { data },
            };

            // TestReport.Calculate picks the calculator by this attribute; it scans every type of
            // the library, which needs WPF, so under Mono the calculator is called directly.
            var attribute = (TestDataCalculatorAttribute)typeof(PressureTransmitterCalculator)
                .GetCustomAttributes(typeof(TestDataCalculatorAttribute), false)[0];
            // If the data's Type differed from the attribute's, TestReport.Calculate would not
            // pick this calculator for it.
            Assert.Equal(data.Type, attribute.Type);

            Assert.True(new PressureTransmitterCalculator().Calculate(data, report));

            // 4 + 50 / 100 × 16 = 12 mA.
            Assert.Equal(12, point.AscRefOutputValue.Value, 6);
            // The up reading is 12.03 − 12 = 0.03 and the down reading is 11.99 − 12 = −0.01; 0.03
            // is the larger.
            Assert.Equal(0.03, point.ReadingError.Value, 6);
            // 0.03 / 16 × 100 = 0.1875 %.
            Assert.Equal(0.1875, point.ReadingErrorPercent.Value, 6);
            // The gap between up and down readings is 12.03 − 11.99 = 0.04 mA.
            Assert.Equal(0.04, point.HysteresisError.Value, 6);
            // 0.5 % of the 16 mA output span is 0.08 mA.
            Assert.Equal(0.08, data.ToleranceOfReading.Value, 6);
            Assert.Equal(TestItemState.Pass, data.TestItemOfReadingError);
            // With these numbers both the reading item and the hysteresis item pass.
            Assert.Equal(TestItemState.Pass, data.TestItemOfHysteresisError);
        }
    }
}
