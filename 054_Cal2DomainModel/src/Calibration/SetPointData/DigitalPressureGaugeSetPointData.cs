/*
 * Holds one set point's reading for a digital pressure gauge, as paired numeric and display-string
 * values for the reference, the unit under test, the tolerance and the deviation. Every setter
 * stores its value through the base SetPropertyValue with the property name. Each string twin is
 * set on its own, except DeviationPercentString, which the DeviationPercent setter rewrites.
 * Nothing here computes the values; callers fill them in.
 */
using System;
using Cal2.Util;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;

namespace Cal2.DomainModel.Calibration.SetPointData
{
    [Serializable]
    public class DigitalPressureGaugeSetPointData : SetPointDataBase
    {

        /// <summary>
        /// Passes both arguments straight to the base constructor and does nothing more.
        /// </summary>
        public DigitalPressureGaugeSetPointData(TestDataBase testData, CalibrationPointInfo calPoint)
            : base(testData, calPoint)
        {
        }

        double _RefValue;
        public double RefValue
        {
            get { return _RefValue; }
            set { SetPropertyValue(ref _RefValue, value, "RefValue"); }
        }

        string _RefValueString;
        public string RefValueString
        {
            get { return _RefValueString; }
            set { SetPropertyValue(ref _RefValueString, value, "RefValueString"); }
        }

        /// <summary>
        /// Starts as NaN so that a reading never entered can be told apart from zero; RefValue,
        /// Tolerance and Deviation start at 0.0 instead.
        /// </summary>
        double _UUTValue = double.NaN;
        public double UUTValue
        {
            get { return _UUTValue; }
            set { SetPropertyValue(ref _UUTValue, value, "UUTValue"); }
        }

        string _UUTValueString;
        public string UUTValueString
        {
            get { return _UUTValueString; }
            set { SetPropertyValue(ref _UUTValueString, value, "UUTValueString"); }
        }

        double _Tolerance;
        public double Tolerance
        {
            get { return _Tolerance; }
            set { SetPropertyValue(ref _Tolerance, value, "Tolerance"); }
        }


        string _ToleranceString;
        public string ToleranceString
        {
            get { return _ToleranceString; }
            set { SetPropertyValue(ref _ToleranceString, value, "ToleranceString"); }
        }

        double _Deviation;
        public double Deviation
        {
            get { return _Deviation; }
            set { SetPropertyValue(ref _Deviation, value, "Deviation"); }
        }

        string _DeviationString;
        public string DeviationString
        {
            get { return _DeviationString; }
            set { SetPropertyValue(ref _DeviationString, value, "DeviationString"); }
        }

        double _DeviationPercent;
        public double DeviationPercent
        {
            get { return _DeviationPercent; }
            // The display string is derived first and the number is stored after it. NaN clears
            // the string to "", and any other value goes through DecimalDigitsRound.Round with two
            // digits, so each assignment here overwrites whatever DeviationPercentString held.
            set
            {
                if (double.IsNaN(value))
                    DeviationPercentString = "";
                else
                    DeviationPercentString = DecimalDigitsRound.Round(value, 2);
                SetPropertyValue(ref _DeviationPercent, value, "DeviationPercent");
            }
        }

        string _DeviationPercentString;
        public string DeviationPercentString
        {
            get { return _DeviationPercentString; }
            set { SetPropertyValue(ref _DeviationPercentString, value, "DeviationPercentString"); }
        }
    }
}
