/*
 * Computes the ascending and descending reading errors and their percent of the input span for one
 * set point of a temperature controller. The point passes when the larger error magnitude is
 * within the reading tolerance. Unlike the digital indicator calculation, it applies no resolution
 * term, no reversed sign and no hysteresis check. A thermocouple compensation-wire value from a
 * process profile shifts the set point.
 */
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.ProcessNew;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using System;
using System.Collections.Generic;

namespace Cal2.DomainModel.Calibration.SetPointData
{
    /// <summary>
    /// 测温控制仪表 单循环数据类
    /// </summary>
    [Serializable]
    public class Pro_TemperatureController_SingleCyclePointData : Pro_SingleCyclePointData_Base
    {
        public Pro_TemperatureController_SingleCyclePointData(TestDataBase testData, CalibrationPointInfo calPoint)
            : base(testData, calPoint)
        {
            this.TestData = testData;
        }

        public Pro_TemperatureController_SingleCyclePointData(TestDataBase testData)
            : base(testData)
        {
            this.TestData = testData;
        }

        public override bool ValidData()
        {
            return base.ValidData();
        }

        public override bool Calculate()
        {
            // Returns false and leaves Passed unchanged when the base data are invalid or when the
            // test data or UUT info are of another type.
            if (!ValidData())
            {
                return false;
            }
            var td = this.TestData as Pro_TemperatureController_TestData;
            if (td == null)
            {
                return false;
            }
            var uutInfo = td.UUTInfo as Pro_TemperatureControllerInfo;
            if (uutInfo == null)
            {
                return false;
            }

            double range = Math.Abs(uutInfo.InputSignalURV - uutInfo.InputSignalLRV);
            double compentWire = 0;
            ProcessCalibrationProfile profile = td.Profile as ProcessCalibrationProfile;
            if (profile != null && profile.CompenstationWire != 0)
            {
                if (uutInfo.IsTCType)
                {
                    // Only thermocouple inputs convert the profile's compensation EMF to a
                    // temperature, which is added to the set point before subtracting.
                    compentWire = uutInfo.EMFToTemperautre(profile.CompenstationWire);
                }
            }
            /*计算上行示值误差*/
            double ascerror = (AscUUTValue - (SetPoint + compentWire));
            double descerror = (DescUUTValue - (SetPoint + compentWire));
          
            AscReadingError = ascerror;
            // Percent of span: an error of 0.5 over a 0–100 input range gives 0.5%.
            AscReadingErrorPercent = AscReadingError / range * 100;
           
            DescReadingError = descerror;
            DescReadingErrorPencent = DescReadingError / range * 100;

            // The two errors go to GetMaxAbsValue, and the absolute value of its result is checked
            // against ToleranceOfReading.
            var maxabs = PressureDataCalculator.GetMaxAbsValue(new List<double>() { AscReadingError, DescReadingError });
            Passed = Math.Abs(maxabs) <= td.ToleranceOfReading;

            return true;
        }
    }
}
