/*
 * Computes the ascending and descending reading errors, their percent of the input span, the
 * hysteresis and the pass verdict for one set point of a digital temperature indicator. Calculate
 * needs the base class data to validate, and the test data and UUT info to be the digital
 * indicator types; otherwise it returns false. The profile may add a thermocouple
 * compensation-wire temperature, reverse the error sign, and turn off the resolution term.
 */
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.ProcessNew;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.MetrologyBase;
using System;

namespace Cal2.DomainModel.Calibration.SetPointData
{
    /// <summary>
    /// 数显单循环
    /// </summary>
    [Serializable]
    public class Pro_DigitalIndicator_SingleCyclePointData : Pro_SingleCyclePointData_Base
    {
        public Pro_DigitalIndicator_SingleCyclePointData(TestDataBase testData, CalibrationPointInfo calPoint)
            : base(testData, calPoint)
        {
            this.TestData = testData;
        }

        public Pro_DigitalIndicator_SingleCyclePointData(TestDataBase testData)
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
            if (!ValidData())
                return false;

            var td = this.TestData as Pro_DigitalIndicator_TestData;
            if (td == null)
                return false;
            var uutInfo = td.UUTInfo as Pro_TemperatureIndicatorGaugeInfo;
            if (uutInfo == null)
                return false;

            // Resolution enters only in JJG mode, and, when a digital indicator profile is
            // present, only if that profile sets IsCalculatedWithResolution.
            double res = uutInfo.Resolution;
            if (!td.IsJJGMode)
            {
                res = 0;
            }

            double range = Math.Abs(uutInfo.InputSignalURV - uutInfo.InputSignalLRV);
            double compentWire = 0;
            Pro_Digital_IndicatorCalibrationProfile profile = td.Profile as Pro_Digital_IndicatorCalibrationProfile;
            if (profile != null && profile.CompenstationWire != 0)
            {
                // The profile's compensation value is converted from EMF to temperature only for
                // thermocouple types, and the result is added to the set point.
                if (uutInfo.IsTCType)
                {
                    compentWire = uutInfo.EMFToTemperautre(profile.CompenstationWire);
                }
            }
            /*计算上行示值误差*/
            if (profile != null && !profile.IsCalculatedWithResolution)
            {
                res = 0;
            }
            double ascError = AscUUTValue - (SetPoint + compentWire);
            double descError = DescUUTValue - (SetPoint + compentWire);
            // Reverse calibration applies only when a digital indicator profile requests it.
            if (profile != null && profile.IsConverselyCalibration)
            {
                ascError = SetPoint - (AscUUTValue + compentWire);
                descError = SetPoint - (DescUUTValue + compentWire);
            }
            // Resolution widens the error away from zero: 0.3 with resolution 0.1 becomes 0.4,
            // −0.3 becomes −0.4, and an exact 0 becomes −0.1.
            AscReadingError = ascError > 0 ? ascError + res : ascError - res;
            AscReadingErrorPercent = AscReadingError / range * 100;

            double asOrDescError = AscReadingError;

            DescReadingError = descError > 0 ? descError + res : descError - res;
            DescReadingErrorPencent = DescReadingError / range * 100;

            // Takes whichever of the ascending and descending errors has the larger magnitude; on
            // a tie the ascending one is kept.
            if (Math.Abs(asOrDescError) < Math.Abs(DescReadingError))
                asOrDescError = DescReadingError;

            /*示值回差*/
            HysteresisError = Math.Abs(ascError - descError);
            
            // The hysteresis above uses the raw errors without the resolution term. Both it and
            // the larger reading error must be within the test data tolerances for the point to
            // pass.
            bool ascOrDescPass = Math.Abs(asOrDescError) <= td.ToleranceOfReading;
            bool hysteresisPass = HysteresisError <= td.ToleranceOfHysteresis;
            Passed = ascOrDescPass && hysteresisPass;

            return true;
        }
    }
}
