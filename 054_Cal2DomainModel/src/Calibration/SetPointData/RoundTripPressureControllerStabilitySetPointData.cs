/*
 * Extends the pressure-controller set point with UUT readings from the latest cycle, and derives a
 * stability deviation DeltaW from them. Calculate needs all six readings to be present, checked
 * through the overridden ValidData, and test data of the JJG1107_2015_TestData type. DeltaW is the
 * larger of the ascending and descending differences, and Passed compares it with the stability
 * tolerance. ClearTestData extends the base reset to the added fields.
 */
using Cal2.DomainModel.Calibration.TestData;
using Cal2.MetrologyBase;
using Cal2.Util;
using System;
using System.Linq;

namespace Cal2.DomainModel.Calibration.SetPointData
{
    [Serializable]
    public class RoundTripPressureControllerStabilitySetPointData : RoundTripPressureControllerSetPointData
    {
        /// <summary>
        /// Latest-cycle readings and DeltaW start as NaN, so Calculate returns false until both
        /// latest readings are set.
        /// </summary>
        double _LatestCycleAscUUTValue = double.NaN;
        double _LatestCycleDescUUTValue = double.NaN;
        string _LatestCycleAscUUTValueString;
        string _LatestCycleDescUUTValueString;

        double _DeltaW = double.NaN;
        string _DeltaWString;

        public RoundTripPressureControllerStabilitySetPointData()
        {
        }

        /// <summary>
        /// The base copy constructor copies only the reference and UUT readings; latest-cycle
        /// values and DeltaW stay NaN.
        /// </summary>
        public RoundTripPressureControllerStabilitySetPointData(RoundTripPressureControllerSetPointData data)
            : base(data)
        { 
        }

        public double LatestCycleAscUUTValue
        {
            get
            {
                return _LatestCycleAscUUTValue;
            }
            set
            {
                SetPropertyValue<double>(ref _LatestCycleAscUUTValue, value, "LatestCycleAscUUTValue");
            }
        }

        public string LatestCycleAscUUTValueString
        {
            get
            {
                return _LatestCycleAscUUTValueString;
            }
            set
            {
                SetPropertyValue<string>(ref _LatestCycleAscUUTValueString, value, "LatestCycleAscUUTValueString");
            }
        }

        public double LatestCycleDescUUTValue
        {
            get
            {
                return _LatestCycleDescUUTValue;
            }
            set
            {
                SetPropertyValue<double>(ref _LatestCycleDescUUTValue, value, "LatestCycleDescUUTValue");
            }
        }

        public string LatestCycleDescUUTValueString
        {
            get
            {
                return _LatestCycleDescUUTValueString;
            }
            set
            {
                SetPropertyValue<string>(ref _LatestCycleDescUUTValueString, value, "LatestCycleDescUUTValueString");
            }
        }

        public double DeltaW
        {
            get
            {
                return _DeltaW;
            }
            set
            {
                // The display string is built with the UUT digit count before the number is
                // stored.
                DeltaWString = DecimalDigitsRound.GetBindingValue(value, TestData.UUTDecimalDigits);
                SetPropertyValue<double>(ref _DeltaW, value, "DeltaW");
            }
        }

        public string DeltaWString
        {
            get
            {
                return _DeltaWString;
            }
            set
            {
                SetPropertyValue<string>(ref _DeltaWString, value, "DeltaWString");
            }
        }

        public override void ClearTestData()
        {
            base.ClearTestData();

            LatestCycleDescUUTValue = LatestCycleAscUUTValue = DeltaW = double.NaN;
            LatestCycleDescUUTValueString = LatestCycleAscUUTValueString = DeltaWString = "";
        }

        /// <summary>
        /// Returns false when a reading is missing or the test data is of another type; in that
        /// case DeltaW and Passed are not changed.
        /// </summary>
        public override bool Calculate()
        {
            if (!ValidData())
                return false;


            JJG1107_2015_TestData pcTestData = TestData as JJG1107_2015_TestData;
            if (pcTestData == null)
                return false;

            bool calculationMethod_b = pcTestData.CalculationMethod
                == DomainModel.CalculationMethod.Method_b;

            // Method_b measures against the nominal set point; any other method measures against
            // the stroke's reference reading.
            double stdAscValue = calculationMethod_b ? CalibrationPoint.SetPoint : AscRefValue;
            double stdDescValue = calculationMethod_b ? CalibrationPoint.SetPoint : DescRefValue;

            // The standard value cancels algebraically, so each term equals the absolute value of
            // UUT minus latest-cycle UUT, up to floating-point rounding. Example: 100.02 against
            // 100.05 gives 0.03.
            double deltaWAsc = Math.Abs(AscUUTValue - stdAscValue - (LatestCycleAscUUTValue - stdAscValue));
            double deltaWDesc = Math.Abs(DescUUTValue - stdDescValue - (LatestCycleDescUUTValue - stdDescValue));

            DeltaW = Math.Max(deltaWAsc, deltaWDesc);

            // Rounding to 7 decimals stops floating-point noise, such as 0.030000000000001, from
            // failing a tolerance of 0.03.
            Passed = Math.Abs(Math.Round(DeltaW, 7)) <= pcTestData.ToleranceOfStability;

            return true;
        }

        /// <summary>
        /// Adds the two latest-cycle readings to the four checks of the base ValidData.
        /// </summary>
        public override bool ValidData()
        {
            if (double.IsNaN(AscRefValue) || double.IsNaN(DescRefValue)
                || double.IsNaN(AscUUTValue) || double.IsNaN(DescUUTValue)
                || double.IsNaN(LatestCycleAscUUTValue) || double.IsNaN(LatestCycleDescUUTValue))
                return false;
            else
                return true;
        }
    }
}
