using System.Collections.Generic;
using Selbera.ACal.Dto;
using Selbera.ACal.Dto.Data;
using Selbera.ACal.Dto.Instruments.Pressures;
using Selbera.ACal.Dto.Reports;
using Selbera.ACal.Dto.Reports.Pressures;
using Selbera.Metrology.Calculators.Pressures;
using Xunit;

namespace Cal2.Tests.Metrology
{
    public class DigitalPressureGaugeCalculatorTests
    {
        [Fact]
        public void StabilityNotTestedStaysNotTestedAndDoesNotFailTheGauge()
        {
            // A 0..100 kPa gauge, 0.05 % of span; zero shift and stability are not tested.
            var gauge = new DigitalPressureGauge
            {
                Range = new PhysicalQuantityRange(0, 100, Unit.Parse("kPa")),
                Accuracy = new NumericLevel(0.05),
            };
            var data = new DigitalPressureGaugeTestData_JJG875_2019
            {
                RefDecimals = 3,
                UUTDecimals = 3,
                ErrorPercentDecimals = 4,
                TestItemOfZeroShift = TestItemState.NotTesting,
                PressureDataResult = new List<DigitalPressureGaugeSetPointFinalResult>
                {
                    new DigitalPressureGaugeSetPointFinalResult
                    {
                        SetPoint = 50,
                        ProcessData = new List<DigitalPressureGaugeSetPointData>
                        {
                            new DigitalPressureGaugeSetPointData { AscRefValue = 50, DescRefValue = 50, AscUUTValue = 50.01, DescUUTValue = 50.02 },
                        },
                    },
                },
            };
            var report = new TestReport { DUTInfo = gauge, TestDataList = new List<TestDataBase> { data } };

            Assert.True(new DigitalPressureGaugeCalculator_JJG875_2019().Calculate(data, report));

            Assert.Equal(TestItemState.Pass, data.TestItemOfReadingError);
            Assert.Equal(TestItemState.NotTesting, data.TestItemOfStability);
            Assert.Equal(TestItemState.Pass, data.Result);
        }
    }
}
