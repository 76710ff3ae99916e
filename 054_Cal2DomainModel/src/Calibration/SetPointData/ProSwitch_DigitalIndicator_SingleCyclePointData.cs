/*
 * Checks one switching set point of a digital indicator from its rising and falling readings.
 * Calculate adds a cold-junction EMF correction when the input signal is a thermocouple type. It
 * then compares the mean corrected reading with the rounded nominal EMF of SetPoint and divides
 * both the set-point error and the switching difference by the GetDC result. Finally it sets the
 * two pass flags from the tolerances held in the test data.
 */
namespace Cal2.DomainModel.Calibration.SetPointData
{
    using System;
    using Cal2.DomainModel.Calibration.CalibrationPoint;
    using Cal2.DomainModel.Calibration.TestData;
    using Cal2.DomainModel.Calibration.TestData.ProcessNew;
    using Cal2.DomainModel.Calibration.UUTInfo.Process;
    using Cal2.MetrologyBase;
    using Cal2.MetrologyBase.Temperatures;
    using Cal2.MetrologyBase.Temperatures.Conversions;
    using Cal2.Wpf.ModuleBase;
    

    [System.Serializable]
    public class ProSwitch_DigitalIndicator_SingleCyclePointData : ProSwitch_SingleCyclePointData_Base
    {
        public ProSwitch_DigitalIndicator_SingleCyclePointData(TestDataBase testData)
            : base(testData)
        {
            TestData = testData;
        }
        public ProSwitch_DigitalIndicator_SingleCyclePointData(TestDataBase testData, CalibrationPointInfo calPoint)
            : base(testData, calPoint)
        {
            TestData = testData;
        }

        public override bool Calculate()
        {
            //根据冷端温度的值修正电动势输出值。
            double ascCJC = 0;
            double descCJC = 0;
            // Calculate requires TestData.UUTInfo to be a Pro_TemperatureIndicatorGaugeInfo and
            // TestData to be a Pro_DigitalIndicator_TestData.
            Pro_TemperatureIndicatorGaugeInfo uut = TestData.UUTInfo as Pro_TemperatureIndicatorGaugeInfo;
            if (SubUUTTypeConstant.IsTc(uut.InputSignalType.UUTTypeID))
            {
                // Both cold-junction temperatures must be present; if either is NaN, both
                // corrections stay zero, so one side is never corrected alone.
                if (!double.IsNaN(AscCJCValue) && !double.IsNaN(DescCJCValue))
                {
                    ascCJC = TSensorConverterHelper.GetTCConversion(uut.InputSignalType.UUTTypeID).TtoE(AscCJCValue);
                    descCJC = TSensorConverterHelper.GetTCConversion(uut.InputSignalType.UUTTypeID).TtoE(DescCJCValue);
                }
            }
            //计算设定点误差
            double dc = uut.GetDC(new Temperature(SetPoint, uut.InputSignalUnit));
            // The nominal EMF is rounded to ReferenceDecimalDigits before it is subtracted.
            // Example with no correction: readings 10.0 and 10.2 average 10.1; with a nominal of
            // 10.0 and dc of 0.05 this gives 2, and the switch error below gives 0.2 / 0.05 = 4.
            SetPointError = ((AscUUTValue + ascCJC + DescUUTValue + descCJC) / 2 - Math.Round(uut.TemperatureToEMF(SetPoint), TestData.ReferenceDecimalDigits)) / dc;
            //计算回差
            SwitchError = Math.Abs(AscUUTValue + ascCJC - DescUUTValue - descCJC) / dc;

            IsSetPointErrorPassed = Math.Abs(SetPointError) <= (TestData as Pro_DigitalIndicator_TestData).ToleranceOfSetPoint;
            IsSwitchErrorPassed = Math.Abs(SwitchError) <= (TestData as Pro_DigitalIndicator_TestData).ToleranceOfSwitch;
            return true;
        }
    }
}
