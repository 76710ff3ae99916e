/*
 * Computes the single-cycle result for a measurement recorder's switch point. It averages the
 * rising and falling UUT readings and compares that average with the set point converted to EMF.
 * It divides both the set-point error and the switching difference by a base value that the UUT
 * info derives from the set point, then grades each against tolerances held on the test data.
 */
using System;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.MetrologyBase.Temperatures;
using Cal2.DomainModel.Calibration.TestData.ProcessNew;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
namespace Cal2.DomainModel.Calibration.SetPointData
{    
    [Serializable]
    public class ProSwitch_MeasurementRecorder_SingleCycleData : ProSwitch_SingleCyclePointData_Base
    {
        public ProSwitch_MeasurementRecorder_SingleCycleData(TestDataBase testData,
            CalibrationPointInfo calPoint)
            : base(testData, calPoint)
        {
            this.TestData = testData;
        }
        public ProSwitch_MeasurementRecorder_SingleCycleData(TestDataBase testData)
            : base(testData)
        {
            this.TestData = testData;
        }

        /// <summary>
        /// Example: readings 10.2 and 10.0, an EMF of 10.0 and a base of 50 give an average of
        /// 10.1, a set-point error of 0.1 / 50 = 0.002 and a switch error of 0.2 / 50 = 0.004.
        /// Passed needs both errors within tolerance, and the method returns true whatever the
        /// outcome.
        /// </summary>
        public override bool Calculate()
        {
            var pInfo = TestData.UUTInfo as Pro_MeasurementRecorderInfo;
            var uutBase = pInfo.GetDC(new Temperature(SetPoint, pInfo.InputSignalUnit));
            UUTAverageValue = Math.Round((AscUUTValue + DescUUTValue) / 2, TestData.ReferenceDecimalDigits);            
            SetPointError = (UUTAverageValue -
                Math.Round(pInfo.TemperatureToEMF(SetPoint), TestData.ReferenceDecimalDigits)) / uutBase;
            SetPointError = Math.Round(SetPointError, TestData.UUTDecimalDigits);
            SwitchError = Math.Abs(AscUUTValue - DescUUTValue) / uutBase;
            SwitchError = Math.Round(SwitchError, TestData.UUTDecimalDigits);
            IsSetPointErrorPassed = Math.Abs(SetPointError) <= (TestData as Pro_JJG74_2005_TestData).ToleranceOfSetPoint;
            IsSwitchErrorPassed = Math.Abs(SwitchError) <= (TestData as Pro_JJG74_2005_TestData).ToleranceOfSwitch;
            Passed = IsSwitchErrorPassed && IsSetPointErrorPassed;
            return true;
        }
    }

}
