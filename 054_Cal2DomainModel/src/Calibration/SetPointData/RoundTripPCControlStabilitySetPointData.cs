/*
 * Records the highest and lowest UUT readings of one set point on the ascending and the descending
 * stroke, and derives a control-stability figure from them. Calculate first checks through
 * ValidData that all four readings exist. It then takes half the max-minus-min spread on each
 * stroke and combines the two values into one overall result. Each stability setter also writes a
 * display string, using the reference digit count from TestData. The two ClearTestData methods
 * reset either everything or only what a re-run of the given stroke invalidates.
 */
using Cal2.MetrologyBase;
using Cal2.Util;
using System;
using System.Collections.Generic;

namespace Cal2.DomainModel.Calibration.SetPointData
{
    [Serializable]
    public class RoundTripPCControlStabilitySetPointData : SetPointDataBase
    {
        /// <summary>
        /// The four extremes start as NaN, so ValidData and Calculate report false until every one
        /// has been recorded.
        /// </summary>
        double _AscMaxUUTValue = double.NaN;
        double _AscMinUUTValue = double.NaN;
        double _DescMaxUUTValue = double.NaN;
        double _DescMinUUTValue = double.NaN;

        string _AscMaxUUTValueString;
        string _AscMinUUTValueString;
        string _DescMaxUUTValueString;
        string _DescMinUUTValueString;

        /// <summary>
        /// Unlike the extremes, the stability results start at 0, not NaN, until they are
        /// calculated or cleared.
        /// </summary>
        double _AscControlStability;
        double _DescControlStability;
        double _ControlStability;

        string _AscControlStabilityString;
        string _DescControlStabilityString;
        string _ControlStabilityString;

        public RoundTripPCControlStabilitySetPointData()
        {
        }

        public double AscMaxUUTValue
        {
            get
            {
                return _AscMaxUUTValue;
            }
            set
            {
                SetPropertyValue<double>(ref _AscMaxUUTValue, value, "AscMaxUUTValue");
            }
        }

        public double AscMinUUTValue
        {
            get
            {
                return _AscMinUUTValue;
            }
            set
            {
                SetPropertyValue<double>(ref _AscMinUUTValue, value, "AscMinUUTValue");
            }
        }

        public double DescMaxUUTValue
        {
            get
            {
                return _DescMaxUUTValue;
            }
            set
            {
                SetPropertyValue<double>(ref _DescMaxUUTValue, value, "DescMaxUUTValue");
            }
        }

        public double DescMinUUTValue
        {
            get
            {
                return _DescMinUUTValue;
            }
            set
            {
                SetPropertyValue<double>(ref _DescMinUUTValue, value, "DescMinUUTValue");
            }
        }

        public string AscMaxUUTValueString
        {
            get
            {
                return _AscMaxUUTValueString;
            }
            set
            {
                SetPropertyValue<string>(ref _AscMaxUUTValueString, value, "AscMaxUUTValueString");
            }
        }

        public string AscMinUUTValueString
        {
            get
            {
                return _AscMinUUTValueString;
            }
            set
            {
                SetPropertyValue<string>(ref _AscMinUUTValueString, value, "AscMinUUTValueString");
            }
        }

        public string DescMaxUUTValueString
        {
            get
            {
                return _DescMaxUUTValueString;
            }
            set
            {
                SetPropertyValue<string>(ref _DescMaxUUTValueString, value, "DescMaxUUTValueString");
            }
        }

        public string DescMinUUTValueString
        {
            get
            {
                return _DescMinUUTValueString;
            }
            set
            {
                SetPropertyValue<string>(ref _DescMinUUTValueString, value, "DescMinUUTValueString");
            }
        }

        public double AscControlStability
        {
            get
            {
                return _AscControlStability;
            }
            set
            {
                // The string is produced from the incoming value with
                // TestData.ReferenceDecimalDigits before the number is stored. The same order is
                // used in the two setters below.
                AscControlStabilityString = DecimalDigitsRound.GetBindingValue(value, TestData.ReferenceDecimalDigits);
                SetPropertyValue<double>(ref _AscControlStability, value, "AscControlStability");
            }
        }

        public double DescControlStability
        {
            get
            {
                return _DescControlStability;
            }
            set
            {
                DescControlStabilityString = DecimalDigitsRound.GetBindingValue(value, TestData.ReferenceDecimalDigits);
                SetPropertyValue<double>(ref _DescControlStability, value, "DescControlStability");
            }
        }

        public double ControlStability
        {
            get
            {
                return _ControlStability;
            }
            set
            {
                ControlStabilityString = DecimalDigitsRound.GetBindingValue(value, TestData.ReferenceDecimalDigits);
                SetPropertyValue<double>(ref _ControlStability, value, "ControlStability");
            }
        }

        public string AscControlStabilityString
        {
            get
            {
                return _AscControlStabilityString;
            }
            set
            {
                SetPropertyValue<string>(ref _AscControlStabilityString, value, "AscControlStabilityString");
            }
        }

        public string DescControlStabilityString
        {
            get
            {
                return _DescControlStabilityString;
            }
            set
            {
                SetPropertyValue<string>(ref _DescControlStabilityString, value, "DescControlStabilityString");
            }
        }

        public string ControlStabilityString
        {
            get
            {
                return _ControlStabilityString;
            }
            set
            {
                SetPropertyValue<string>(ref _ControlStabilityString, value, "ControlStabilityString");
            }
        }

        /// <summary>
        /// Returns false and leaves the previous results unchanged when any of the four extremes is
        /// NaN. Otherwise it sets all three stability values and returns true.
        /// </summary>
        public override bool Calculate()
        {
            if (!ValidData())
                return false;

            // Half of the spread on each stroke. Example: an ascending max of 10.4 and min of 10.0
            // give 0.2, and a descending max of 9.9 and min of 9.8 give 0.05.
            AscControlStability = (AscMaxUUTValue - AscMinUUTValue) / 2;
            DescControlStability = (DescMaxUUTValue - DescMinUUTValue) / 2;


            // The overall value is whatever PressureDataCalculator.GetAbsMaxValue returns for the
            // list holding the ascending and the descending stability.
            ControlStability = PressureDataCalculator.GetAbsMaxValue(new List<double>() { AscControlStability, DescControlStability });

            return true;
        }

        /// <summary>
        /// Calls the base reset, then sets all four extremes and the three results to NaN through
        /// their setters, so the result strings are regenerated from NaN.
        /// </summary>
        public override void ClearTestData()
        {
            base.ClearTestData();

            DescControlStability  = ControlStability = AscControlStability = DescMinUUTValue =
            DescMaxUUTValue = AscMinUUTValue = AscMaxUUTValue = double.NaN;
        }

        /// <summary>
        /// This overload does not call the base reset. It always drops the descending extremes and
        /// all results. The ascending extremes are dropped only when the stroke is Asc, so a
        /// descending re-run keeps the ascending readings.
        /// </summary>
        public void ClearTestData(TestStroke stroke)
        {
            DescControlStability = ControlStability = AscControlStability =
            DescMinUUTValue = DescMaxUUTValue = double.NaN;

            if (stroke == TestStroke.Asc)
            {
                 AscMinUUTValue = AscMaxUUTValue = double.NaN;
            }
        }

        /// <summary>
        /// True only when none of the four extremes is NaN; the results themselves are not checked.
        /// </summary>
        public override bool ValidData()
        {
            if (double.IsNaN(AscMaxUUTValue) || double.IsNaN(AscMinUUTValue)
               || double.IsNaN(DescMaxUUTValue) || double.IsNaN(DescMinUUTValue))
                return false;
            else
                return true;
        }
    }
}
