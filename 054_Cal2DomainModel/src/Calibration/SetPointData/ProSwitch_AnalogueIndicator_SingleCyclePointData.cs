/*
 * Holds the unit-under-test EMF readings taken on the ascending and descending pass of one switch
 * cycle, each kept both as a number and as display text. Setting either number rounds it to
 * TestData.UUTDecimalDigits before storing it, then refreshes the matching string property so the
 * pair stays in step. NaN, the starting value, clears the string to empty.
 */
using System;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.Util;

namespace Cal2.DomainModel.Calibration.SetPointData
{
    [Serializable]
    public class ProSwitch_AnalogueIndicator_SingleCyclePointData : ProSwitch_SingleCyclePointData_Base
    {
        private double _AscUUTEMFValue = double.NaN;
        private string _AscUUTEMFValueStr = string.Empty;
        private double _DescUUTEMFValue = double.NaN;
        private string _DescUUTEMFValueStr = string.Empty;

        public ProSwitch_AnalogueIndicator_SingleCyclePointData(TestDataBase testData, CalibrationPointInfo calPoint)
            : base(testData, calPoint)
        {
            // The value setters read TestData.UUTDecimalDigits, so TestData must be in place
            // before either EMF value is assigned.
            this.TestData = testData;
        }
        public ProSwitch_AnalogueIndicator_SingleCyclePointData(TestDataBase testData)
            : base(testData)
        {
            this.TestData = testData;
        }
        public double AscUUTEMFValue
        {
            get { return _AscUUTEMFValue; }
            set
            {
                // The stored number is the rounded one, but the NaN test below looks at the raw
                // input. The text is formatted from the raw value with the same digit count.
                SetPropertyValue<double>(ref _AscUUTEMFValue, DecimalDigitsRound.RoundDouble(value, TestData.UUTDecimalDigits), "AscUUTEMFValue");
                if (double.IsNaN(value))
                    AscUUTEMFValueStr = "";
                else
                    AscUUTEMFValueStr = Cal2.Util.DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
            }
        }

        public string AscUUTEMFValueStr
        {
            get { return _AscUUTEMFValueStr; }
            set
            {
                SetPropertyValue<string>(ref _AscUUTEMFValueStr, value, "AscUUTEMFValueStr");
            }
        }
        public double DescUUTEMFValue
        {
            get { return _DescUUTEMFValue; }
            set
            {
                SetPropertyValue<double>(ref _DescUUTEMFValue, DecimalDigitsRound.RoundDouble(value, TestData.UUTDecimalDigits), "DescUUTEMFValue");
                if (double.IsNaN(value))
                    DescUUTEMFValueStr = "";
                else
                    DescUUTEMFValueStr = Cal2.Util.DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
            }
        }

        public string DescUUTEMFValueStr
        {
            get { return _DescUUTEMFValueStr; }
            set
            {
                SetPropertyValue<string>(ref _DescUUTEMFValueStr, value, "DescUUTEMFValueStr");
            }
        }
    }
}
