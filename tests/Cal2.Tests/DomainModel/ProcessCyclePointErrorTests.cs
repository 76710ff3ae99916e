using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData.Process;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Xunit;

namespace Cal2.Tests.DomainModel
{
    /// <summary>
    /// Reading errors of one cycle of a process instrument (054's single-cycle point data), as the
    /// process test programs and record imports fill them.
    /// </summary>
    public class ProcessCyclePointErrorTests
    {
        [Fact]
        public void AFlowmeterReferenceEnteredAfterTheReadingGivesTheSignedError()
        {
            // Reading 11.9 mA against an expected 12.0 mA: the error is -0.1, not 0.1.
            var data = new FLOWDeltaPressureFlowmeters_SingleCyclePointData(new Process_FLOW_DeltaPressureFlowmeters_TestData());
            data.AscUUTValue = 11.9;
            data.DescUUTValue = 12.05;
            data.AscRefEMFValue = 12.0;
            data.DescRefEMFValue = 12.0;

            Assert.Equal(-0.1, data.AscReadingError, 6);
            Assert.Equal(0.05, data.DescReadingError, 6);
            Assert.Equal(-0.1, data.ReadingError, 6);
            Assert.Equal(0.15, data.HysterisisError, 6);
        }

        [Fact]
        public void ALoopIndicatorShowsItsCalculatedErrors()
        {
            // 4.02 and 4.01 read against 4 on a 4~20 mA loop: both errors are shown.
            var testData = new Process_LOOP_Indicators_TestData() { UUTDecimalDigits = 2 };
            testData.UUTInfo = new LOOPIndicatorsGaugeInfo() { OutputDownValue = 4, OutputUpValue = 20 };
            var data = new LOOPIndicators_SingleCyclePointData() { TestData = testData };
            data.AscRefValue = data.DescRefValue = 4;
            data.AscUUTValue = 4.02;
            data.DescUUTValue = 4.01;

            Assert.True(data.Calculate());
            Assert.Equal("0.02", data.AscReadingErrorStr);
            Assert.Equal("0.01", data.DescReadingErrorStr);
        }

        [Fact]
        public void ASquareRootLoopIndicatorMapsAnOutputBelowItsLowerValueBackToItsInput()
        {
            // 4~20 mA in, 0~100 out, square root: 3 mA gives -25, and -25 must give 3 mA again.
            var uut = new LOOPIndicatorsGaugeInfo() { InputDownValue = 4, InputUpValue = 20, OutputDownValue = 0, OutputUpValue = 100, TransferFunctionSeletedItem = TransferFunction.SquareRoot };

            Assert.Equal(-25, uut.InputToOutput(3), 9);
            Assert.Equal(3, uut.OutputToInput(-25), 9);
        }
    }
}
