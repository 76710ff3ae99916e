/*
 * Computes overshoot and undershoot for one round-trip pressure-controller set point. Inputs are
 * the ascending and descending average UUT readings, the ascending output maximum and the
 * descending output minimum. Calculate takes each direction's distance between extreme and average
 * and keeps the larger as MaxErrorValue. It also expresses that error as a percentage of SetPoint
 * and passes the point when it is within a tolerance of 1% of SetPoint. Each result setter
 * refreshes its display string before storing the number, so TestData must be set before
 * MaxErrorValue or ToleranceValue is assigned.
 */
using System;
using System.Collections.Generic;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.MetrologyBase;
using Cal2.Util;

namespace Cal2.DomainModel.Calibration.SetPointData
{
    [Serializable]
    public class RoundTripPCOverUnderShootSetPointData : SetPointDataBase
    {
        private double _AscAverageUUTValue = Double.NaN;
        private double _DescAverageUUTValue = Double.NaN;
        private double _AscOutputMaxValue = Double.NaN;
        private double _DescOutputMinValue = Double.NaN;
        private double _OverShoot = Double.NaN;
        private double _UnderShoot = Double.NaN;
        private double _MaxErrorValue = Double.NaN;
        private double _MaxPercent = Double.NaN;

        string _AscAverageUUTValueString;
        string _DescAverageUUTValueString;
        string _AscOutputMaxValueString;
        string _DescOutputMinValueString;
        string _OverShootString;
        string _UnderShootString;
        string _MaxPercentString;
        string _MaxErrorValueString;
        /// <summary>
        /// NaN until Calculate sets it from SetPoint.
        /// </summary>
        private double _ToleranceValue = Double.NaN;
        private string _ToleranceValueString = "";

        public RoundTripPCOverUnderShootSetPointData()
        {
        }

        public double AscAverageUUTValue
        {
            get { return _AscAverageUUTValue; }
            set { SetPropertyValue(ref _AscAverageUUTValue, value, "AscAverageUUTValue"); }
        }

        public double DescAverageUUTValue
        {
            get { return _DescAverageUUTValue; }
            set { SetPropertyValue(ref _DescAverageUUTValue, value, "DescAverageUUTValue"); }
        }

        public double AscOutputMaxValue
        {
            get { return _AscOutputMaxValue; }
            set { SetPropertyValue(ref _AscOutputMaxValue, value, "AscOutputMaxValue"); }
        }

        public double DescOutputMinValue
        {
            get { return _DescOutputMinValue; }
            set { SetPropertyValue(ref _DescOutputMinValue, value, "DescOutputMinValue"); }
        }

        public double OverShoot
        {
            get { return _OverShoot; }
            set
            {
                // The display string is refreshed with two decimals and a percent suffix before
                // the number is stored.
                OverShootString = DecimalDigitsRound.GetBindingValue(value, 2, "%");
                SetPropertyValue(ref _OverShoot, value, "OverShoot");
            }
        }

        public double UnderShoot
        {
            get { return _UnderShoot; }
            set
            {
                UnderShootString = DecimalDigitsRound.GetBindingValue(value, 2, "%");
                SetPropertyValue(ref _UnderShoot, value, "UnderShoot");
            }
        }

        public double MaxErrorValue
        {
            get { return _MaxErrorValue; }
            set
            {
                // Formatted with the reference instrument's decimal digits, while ToleranceValue
                // uses UUT digits.
                MaxErrorValueString = DecimalDigitsRound.GetBindingValue(value, TestData.ReferenceDecimalDigits);
                SetPropertyValue(ref _MaxErrorValue, value, "MaxErrorValue");
            }
        }

        public double MaxPercent
        {
            get { return _MaxPercent; }
            set
            {
                MaxPercentString = DecimalDigitsRound.GetBindingValue(value, 2, "%");
                SetPropertyValue(ref _MaxPercent, value, "MaxPercent");
            }
        }

        /// <summary>
        /// The new modifier hides the base class ToleranceValue, so code holding a SetPointDataBase
        /// reference reads the base member, not this one.
        /// </summary>
        public new double ToleranceValue
        {
            get { return _ToleranceValue; }
            set
            {
                ToleranceValueString = DecimalDigitsRound.GetBindingValue(value, TestData.UUTDecimalDigits);
                SetPropertyValue(ref _ToleranceValue, value, "ToleranceValue");
            }
        }

        public string ToleranceValueString
        {
            get { return _ToleranceValueString; }
            set { SetPropertyValue(ref _ToleranceValueString, value, "ToleranceValueString"); }

        }

        public string AscAverageUUTValueString
        {
            get { return _AscAverageUUTValueString; }
            set { SetPropertyValue(ref _AscAverageUUTValueString, value, "AscAverageUUTValueString"); }
        }

        public string DescAverageUUTValueString
        {
            get { return _DescAverageUUTValueString; }
            set { SetPropertyValue(ref _DescAverageUUTValueString, value, "DescAverageUUTValueString"); }
        }

        public string AscOutputMaxValueString
        {
            get { return _AscOutputMaxValueString; }
            set { SetPropertyValue(ref _AscOutputMaxValueString, value, "AscOutputMaxValueString"); }
        }

        public string DescOutputMinValueString
        {
            get { return _DescOutputMinValueString; }
            set { SetPropertyValue(ref _DescOutputMinValueString, value, "DescOutputMinValueString"); }
        }

        public string OverShootString
        {
            get { return _OverShootString; }
            set { SetPropertyValue(ref _OverShootString, value, "OverShootString"); }
        }

        public string UnderShootString
        {
            get { return _UnderShootString; }
            set { SetPropertyValue(ref _UnderShootString, value, "UnderShootString"); }
        }

        public string MaxPercentString
        {
            get { return _MaxPercentString; }
            set { SetPropertyValue(ref _MaxPercentString, value, "MaxPercentString"); }
        }

        public string MaxErrorValueString
        {
            get { return _MaxErrorValueString; }
            set { SetPropertyValue(ref _MaxErrorValueString, value, "MaxErrorValueString"); }
        }

        public override bool Calculate()
        {
            if (!ValidData()) return false;
            // A zero SetPoint is rejected because MaxPercent divides by it.
            if(SetPoint==0)return false;

            // Both differences are absolute, so MaxErrorValue is simply the larger of the two.
            OverShoot = Math.Abs(AscOutputMaxValue - AscAverageUUTValue);
            UnderShoot = Math.Abs(DescOutputMinValue - DescAverageUUTValue);
            // Example: SetPoint 100 gives a tolerance of 1.0.
            ToleranceValue = SetPoint*0.01;

            MaxErrorValue = PressureDataCalculator.GetAbsMaxValue(new List<double>() { OverShoot, UnderShoot });
            // Continuing the example: an output maximum of 100.6 over an average of 100.0 and an
            // undershoot of 0.3 give MaxErrorValue 0.6 and MaxPercent 0.6.
            MaxPercent=Math.Abs(MaxErrorValue/SetPoint)*100;


            // Both sides are rounded to 7 decimals and taken as absolute values. A negative
            // SetPoint still yields a positive tolerance, and tiny floating-point residues do not
            // decide a tie.
            Passed = Math.Abs(Math.Round(MaxErrorValue,7)) <= Math.Abs(Math.Round(ToleranceValue,7));
            return true;
        }

        public override void ClearTestData()
        {
            // Inputs and results return to NaN; ToleranceValue is left until the next Calculate.
            base.ClearTestData();
            AscAverageUUTValue = DescAverageUUTValue =
                AscOutputMaxValue = DescOutputMinValue =
                    OverShoot = UnderShoot= Double.NaN;

            MaxPercent = MaxErrorValue = Double.NaN;
        }

        public override bool ValidData()
        {
            // All four inputs must be present before Calculate does anything.
            if (double.IsNaN(AscAverageUUTValue)
                || double.IsNaN(DescAverageUUTValue)
                || double.IsNaN(AscOutputMaxValue)
                || double.IsNaN(DescOutputMinValue))
                return false;

            return true;
        }
    }
}
